namespace MoRE
{
    /// <summary>
    /// Die unterstützten Datenbanktypen
    /// </summary>
    public enum DBMS
    {
        /// <summary>
        /// Das aktuelle PostGreSQL / PostGIS
        /// </summary>
        Postgres = 0,
        
        /// <summary>
        /// Das alte SQLITE / SPATIALITE
        /// </summary>
        SQLite = 1,

        /// <summary>
        /// Weitere Namen, unter denen die Importteile die Datenbanktypen abfragen
        /// </summary>
        PostgreSQL = Postgres,

        MySQL = 2,

        Firebird = 3,

        MOSS_Archiv = 4
    }
    
    /// <summary>
    /// Variablenarten
    /// </summary>
    public enum VariablenArt
    {
        /// <summary>
        /// Nichts spezifiziert
        /// </summary>
        Keine = 0,

        /// <summary>
        /// Modellkonstante
        /// Entspricht Gewässermodul: <see cref="ModellkonstanteGewaessermodul"/>
        /// </summary>
        Modellkonstante = 1,
        
        /// <summary>
        /// Values 2 to 5 keep their gaps to the Gewässermodul range starting at 11; the numbers are
        /// likely stored, so existing values must not be renumbered.
        /// </summary>
        Raumbezogen = 2,

        /// <summary>
        /// Time-based kinds sit one above their spatial counterpart, for example Raumbezogen 2 and
        /// RaumZeitbezogen 3, Kantenbezogen 12 and KantenZeitbezogen 13.
        /// </summary>
        RaumZeitbezogen = 3,

        Punktbezogen = 4,

        PunktZeitbezogen = 5,

        /// <summary>
        /// Modellkonstante (Gewässermodul)
        /// </summary>
        ModellkonstanteGewaessermodul = 11,

        /// <summary>
        /// Kantenbezogen
        /// </summary>
        Kantenbezogen = 12,

        /// <summary>
        /// KantenZeitbezogen
        /// </summary>
        KantenZeitbezogen = 13,

        /// <summary>
        /// Knotenbezogen
        /// </summary>
        Knotenbezogen = 14,

        /// <summary>
        /// KnotenZeitbezogen
        /// </summary>
        KnotenZeitbezogen = 15,

        /// <summary>
        /// Weitere Namen derselben Arten (Import und syneVo-Sonderfunktionen)
        /// </summary>
        Undefiniert = Keine,
        Modellkonstanten = Modellkonstante,
        Konstanten = Modellkonstante,
        ModellkonstanteKKM = ModellkonstanteGewaessermodul,
        ModellkonstantenKKM = ModellkonstanteGewaessermodul,
        kkmMetadaten = ModellkonstanteGewaessermodul,
        kkmmModellkonstante = ModellkonstanteGewaessermodul,
        Flaeche = Raumbezogen,
        Flaechenvariable = Raumbezogen,
        EingangsdatenFlaeche = Raumbezogen,
        FlaecheZeit = RaumZeitbezogen,
        FlaechenvariableJahr = RaumZeitbezogen,
        EingangsdatenFlaecheZeit = RaumZeitbezogen,
        PunktquelleH = Punktbezogen,
        Punktquellenvariable = Punktbezogen,
        EingangsdatenPunktQuelle = Punktbezogen,
        PunktquelleHZeit = PunktZeitbezogen,
        PunktquellenvariableJahr = PunktZeitbezogen,
        EingangsdatenPunktQuelleZeit = PunktZeitbezogen,
        KanteTJ = Kantenbezogen,
        KKm_KantenVariable = Kantenbezogen,
        EingangsdatenKante = Kantenbezogen,
        KanteTJZeit = KantenZeitbezogen,
        kkmmVarJahrKante = KantenZeitbezogen,
        EingangsdatenKanteZeit = KantenZeitbezogen,
        KnotenTJ = Knotenbezogen,
        KKm_KnotenVariable = Knotenbezogen,
        EingangsdatenKnoten = Knotenbezogen,
        KnotenTJZeit = KnotenZeitbezogen,
        kkmmVarJahrKnoten = KnotenZeitbezogen,
        EingangsdatenKnotenZeit = KnotenZeitbezogen
        }
}
