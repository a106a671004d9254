namespace MoRE.Rechenkern
{
    /// <summary>
    /// Aufsummierungsfunktionen, kommen vorerst in Kernel nicht zum Tragen.
    /// Hier zu Demonstration mit vollständigen Namen.
    /// </summary>
    internal enum Aufsummierungsfunktion
    {
        /// <summary>
        /// Default with value 0, meaning no summation step follows; the other members follow in
        /// declaration order, so inserting a member shifts their numeric values.
        /// </summary>
        keine,
        /// <summary>
        /// Von der Gewässermodulkonstante "aufsummierung='more_fne_all'" zugeordnete Rechenschritte.
        /// Nach diesen Rechenschritten werden abschließend für Kanten OHNE aufgelaufene FNe (abflußbildend) in Modellgebiet
        /// die Konzentrationen mit der FN/gesamt-Zeitreihen belegt.
        /// Ziel: Gewässer mit unvollständiger Anbindung an Gewässersystem erhalten die FNe-Serien aus dem betrachteen Zeitschritt. 
        /// Casestudies Bilbao, Wien
        /// </summary>
        more_fne_all,
        /// <summary>
        /// Von der Gewässermodulkonstante "aufsummierung='more_fne_tot'" zugeordnete Rechenschritte.
        /// Nach diesen Rechenschritten werden für Kanten vom Status abflußlos  die Konzentrationen mit
        /// der FN/gesamt-Zeitreihe belegt.
        /// Ziel: solche Gewässer erhalten die FNe-Serien aus dem betrachteen Zeitschritt. 
        /// Casestudies Bilbao, Wien 
        /// </summary>
        more_fne_tot,
        /// <summary>
        /// Von der Gewässermodulkonstante "aufsummierung='more_fne_upstr'" zugeordnete Rechenschritte.
        /// Nach diesen Rechenschritten werden für Kanten vom Status bebaut = true  die Konzentrationen mit
        /// der FN/gesamt-Zeitreihe belegt.
        /// Ziel: Gewässersystem kann mit der Summe Emissionenserie aus dem betrachteen Zeitschritt aufaddiert werden. 
        /// Casestudies Bilbao, Wien 
        /// </summary>
        more_fne_upstr,
        /// <summary>
        /// Von der Gewässermodulkonstante "aufsummierung='more_rl_upstr'" zugeordnete Rechenschritte.
        /// Nach diesen Rechenschritten werden für Kanten vom Status bebaut = true  die Konzentrationen mit
        /// der Retentionsfilter-Zeitreihe belegt.
        /// Ziel: Gewässersystem kann mit der Summe Retentionsfilterserie aus dem betrachteen Zeitschritt aufaddiert werden. 
        /// Casestudies Bilbao, Wien 
        /// </summary>
        more_rl_upstr
    }
}
