using System.Text;


namespace MoRE.KKM_Rechenkern
{
    /// <summary>
    /// Protokoll-Details für einen Rechenschritt.
    /// Im Status ist vermerkt ob es Fehler oder nur Warnung gab.
    /// </summary>
    public class ProtokollDetail
    {
        /// <summary>
        /// Status des Eintrag: reiner Protokolleintrag, Warnung oder Fehler
        /// Siehe MoRE.KKM_Rechenkern.ProtokollStatus
        /// </summary>
        public ProtokollStatus Status;

        /// <summary>
        /// id_objekt
        /// </summary>
        public int ObjektId;

        /// <summary>
        /// Objektart (vorerst nur Kanten bzw Knoten)
        /// </summary>
        public ObjektTyp ObjTyp;

        /// <summary>
        /// id_Zeitraum
        /// </summary>
        public int ZeitRaum;

        /// <summary>
        /// Rechenstapelname
        /// </summary>
        public string RechenStapel;

        /// <summary>
        /// Szenario 
        /// </summary>
        public string Szenario;

        /// <summary>
        /// Thema des Rechenweg-Schritts (rechenweg.thema)
        /// </summary>
        public string Rechenweg_Thema;

        /// <summary>
        /// Variante des Rechenweg-Schritts (rechenweg.variante)
        /// </summary>
        public string Rechenweg_Variante;

        /// <summary>
        /// Stoffgruppe des Rechenweg-Schritts (rechenweg.stoffgruppe)
        /// </summary>
        public string Rechenweg_Stoffgruppe;

        /// <summary>
        /// Id des Formel-Schritts (formel.id)
        /// </summary>
        public long FormelId;

        /// <summary>
        /// Formelname des Formel-Schritts (formel.name)
        /// </summary>
        public string FormelName;

        /// <summary>
        /// Formelvariante des Formel-Schritts (formel.variante)
        /// </summary>
        public string FormelVariante;

        /// <summary>
        /// Formatierte Formel des Formel-Schritts (rechenschritt.schritt)
        /// Variablen sind nicht enthalten.
        ///
        /// Bsp: das simple Schritt-Beispiel 'Q' = '%e%A*%alpha%h' ergibt 'Q = A*h'
        /// Z.Z. wird eine HTML-Subscript Ersetzung vorgenommen (alpha --> &amp;alpha;)
        /// </summary>
        public string FormelInhaltFormatiert;

        /// <summary>
        /// Stoffgruppe-des Formel-Schritts (formel.stoffgruppe).
        /// Zur Zeit nicht gefüllt.
        /// Sollte über die Ergebnisvariable befüllt werden.
        /// </summary>
        public string FormelStoff;

        /// <summary>
        /// Variablen-Ersetzung wie sie in der Formel eingesetzt wurden.
        /// Beispiel Q = 10 * 2
        /// </summary>
        public StringBuilder FormelVariablen;

        /// <summary>
        /// Variablen-Ersetzung wie sie in der Formel durch das Rechenergebnis eingesetzt wurde.
        /// Beispiel Q = 10 * 2 = 20.00
        /// </summary>
        public string Ergebnis_Variable;
        
        /// <summary>
        /// Berechnetes Ergebnis des Formel-Schritts mit Formatierung (z.Z. 2 Nachkomma), da Bildung des Formel-Ergebnises Typ double ist.
        /// Da ist möglich, wenn die beteiligten Variablen nicht alles Integer sind.
        /// </summary>
        public double Ergebnis_Wert;

        /// <summary>
        /// Einheit des Formel-Schritts, gemäß Stoffgruppe-Einstellungen zb. [kg/Monat] bzw. [kg/Jahr].
        /// </summary>
        public string Ergebnis_Einheit;

        /// <summary>
        /// Optionaler Text, der zb. eine Zusatz-Information zur Variablenersetzung enthalten könnte.
        /// </summary>
        public string StatusText;

        /// <summary>
        /// Member des Protokoll-Detail-Objekts werden für neue Verwendung initialisiert (incl. String-Length = 0)
        /// </summary>
        public void Init()
        {
            // ObjektId, ObjTyp, ZeitRaum and Ergebnis_Einheit are not reset here, so they keep
            // their previous values unless the caller sets them again.
            RechenStapel = "";
            Szenario = "";
            Rechenweg_Thema = "";
            Rechenweg_Variante = "";
            Rechenweg_Stoffgruppe = "";
            FormelId = 0;
            FormelName = "";
            FormelVariante = "";
            FormelInhaltFormatiert = "";
            FormelStoff = "";
            // A new StringBuilder rather than clearing the old one, so any reference still held to
            // the previous text remains unchanged.
            FormelVariablen = new StringBuilder();
            Ergebnis_Variable = "";
            Ergebnis_Wert = 0;
            // Resetting to ok is required, because StatusAktualisieren only ever raises the
            // status; otherwise a reused entry would carry an old warning or error forward.
            Status = ProtokollStatus.ok;
            StatusText = "";
        }

        /// <summary>
        /// Status only rises in severity, ok then Warnungen then Fehler. Example: Warnungen
        /// followed by ok stays Warnungen; Fehler is never lowered.
        /// </summary>
        public void StatusAktualisieren(ProtokollStatus StatusNeu)
        {
            // wenn bisher nichts protokolliert wurde ok
            if (Status == ProtokollStatus.ok) {
                // From ok any new value is taken, including ok itself.
                Status = StatusNeu;
                return;
            }
            if (Status == ProtokollStatus.Warnungen) {
                // überschreiben
                if (StatusNeu == ProtokollStatus.Fehler) {
                    // Only Fehler replaces Warnungen; once at Fehler, no call changes the status.
                    Status = StatusNeu;
                }
            }
        }
    }
}
