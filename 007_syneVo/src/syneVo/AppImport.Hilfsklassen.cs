using System;
using System.Windows.Forms;

namespace syneVo
{
    // ***********************************************************************************
    // Klasse AppImport
    //
    // Import-Funktion für UDV-Daten
    // ***********************************************************************************
    // Übergabegrößen über Eigenschaften:
    //  - Progressbar
    //  - Tabellen-Label
    // ***********************************************************************************
        
    public partial class AppImport : IDisposable
    {
        // Definieren der Klasse FeldWert
        public class FeldWert
        {
            /// <summary>
            /// m_TabellenId identifies which of the UDV, UDS, UDT, UDA or UDN tables the value
            /// belongs to.
            /// </summary>
            public string m_TabellenId;             // UDV/UDS/UDT/UDA/UDN
            public string m_ObjektId;               // ID für die Datenbank
            public string m_ObjektName;             // Name für's Logging
            public string Textzusatz;               // VOR dem Wert
            public string m_ObjektBezeichner;
            public string m_FeldName;
            public string m_FeldWert;
            public string m_FeldTyp;
            public string m_Steuerelement;
            public string m_Werteliste;
            public string m_Referenzwerte;

            // Konstruktor der Klasse FeldWert
            public FeldWert()
            {
                
            }
        }

        // Definieren der Klasse Tabelle
        public class Tabelle
        {
            public string m_TabellenId;         // ID
            public string m_GruppenName;        // Gruppenname
            public string m_ObjektBezeichnung;  // Bezeichnung UDV/UDS/UDT/UDA/UDN
            public string m_FormularName;       // Formularname UDV/UDS/UDT/UDA/UDN
            public string m_ObjektFeld;         // Name des Objektfelds in der Tabelle UDVS
            public string m_ObjektTyp;          // Prefix für das Textfeld in der DB
            public string m_IdFeld;             // Name des Primärschlüssel-Felds
            public string m_ZielTabelle;        // Name der Tabelle, in die geschrieben werden soll
            public string m_Datenquelle;        // Herkunft der Daten: Datenbank/Excel
            public string m_SQLnachImport;      // SQL für Operationen nach dem Import
            public string m_FunktionNachImport; // FUnktion nach dem Import (z.B. Suche nach einem Bild, Zusammenlegen von zwei Spalten, ...)
            public string m_SQLnachFunktion;    // SQL nach der Funktion
            public string m_BezeichnerSQL;
            public string m_WerteSQL;
            public string m_Herkunft;
            public string m_HerkunftFeld;
            /// <summary>
            /// If an embedded document is imported, this decides whether a PDF is made from it
            /// afterwards.
            /// </summary>
            public bool m_PDFErzeugen;          // Wird ein Dokument eingebettet, soll dann danach ein PDF erzeugt werden?
            
            // Konstruktor der Klasse Tabelle
            public Tabelle()
            {
              
            }
        }
        
        // Definieren der Klasse TabellenImport, wird zum Speichern des Status, für das Eintragen im Datenblatt benötigt.
        public class TabellenImport
        {
            public string m_IdGuid;                 // ID der Import-Aktion
            public DateTime m_Start;                // Zeitpunkt des Starts des Imports
            public DateTime m_Ende;                 // Zeitpunkt des Endes des Imports
            public string m_Bereich;                // Tabellenname
            public string m_Art;                    // Art = "Import"
            public string m_Benutzer;               // Aktueller Benutzername
            public string m_Objekt;                 // Objektbezeichnung
            public int m_AnzahlDatensaetze;         // Wieviele Datensätze wurden importiert?
            public string m_Status;                 // OK/Warnung/Fehler
            public string m_Protokoll;              // Sonstige Anmerkungen
            public bool m_fgVorhandeneDatensaetze;  // Die zu importierende Tabelle enthält bereits Datensätze
            public bool m_fgFehlerBeiWerteEinlesen;
            public bool m_fgFehlerBeiSQLsErzeugen;
            public bool m_fgFehlerBeiSQLsAusfuehren;
            public bool m_fgFehlerBeiPDFErzeugung;
            /// <summary>
            /// This holds the level that SetzeStatus uses to escalate. m_Status is only its display
            /// text.
            /// </summary>
            SYVELIO.Log.Wichtigkeit m_AktuellerStatus;

            // Konstruktor der Klasse TabellenImport
            public TabellenImport(Tabelle UDVTabelle)
            {
                // A new GUID is created for every TabellenImport, so each import run gets its own
                // ID, even when the same table is imported twice.
                m_IdGuid = Guid.NewGuid().ToString();       // Ermitteln einer GUID und umwandeln in einen String
                m_Start = DateTime.Now;                     // Zeitpunkt des Starts des Imports
                // DateTime.MaxValue marks an import that has not finished yet.
                m_Ende = DateTime.MaxValue;                 // Zeitpunkt des Endes des Imports
                m_Bereich = UDVTabelle.m_FormularName;      // Formularname der Tabelle
                m_Art = "Import";                           // Art der Aktion
                m_Benutzer = "";                            // Aktueller Benutzername
                // Trim removes the joining space when the group name or the object name is empty,
                // for example "" + " " + "Kunde" gives "Kunde".
                m_Objekt = (UDVTabelle.m_GruppenName + " " + UDVTabelle.m_ObjektBezeichnung).Trim();        // Objektbezeichnung
                m_AnzahlDatensaetze = 0;                    // Anzahl der Datensätze, die importiert wurden
                // This text stays until SetzeStatus is called at least once.
                m_Status = "nicht beendet";                 // Status, noch nicht beendet
                m_Protokoll = "";                           // Protkoll
                m_fgVorhandeneDatensaetze = false;          // Die zu importierende Tabelle enthält keine Datensätze
                m_fgFehlerBeiWerteEinlesen = false;
                m_fgFehlerBeiSQLsErzeugen = false;
                m_fgFehlerBeiSQLsAusfuehren = false;
                m_fgFehlerBeiPDFErzeugung = false;
                // The level starts at OK, so the first Warnung or Fehler reported will raise it.
                m_AktuellerStatus = SYVELIO.Log.Wichtigkeit.OK;
            }
            
            // Setzen des Status. Eine andere Meldung überschreibt immer eine vorige OK-Meldung
            public void SetzeStatus(SYVELIO.Log.Wichtigkeit w)
            {
                // Status only escalates: Fehler always wins, Warnung replaces only OK, and any
                // other value, OK included, leaves the current level unchanged. After Fehler, a
                // later Warnung or OK cannot bring the status back down.
                if (w == SYVELIO.Log.Wichtigkeit.Fehler)
                {
                    m_AktuellerStatus = w;
                }
                else if (w == SYVELIO.Log.Wichtigkeit.Warnung)
                {
                    if (m_AktuellerStatus == SYVELIO.Log.Wichtigkeit.OK)
                        m_AktuellerStatus = w;
                }

                // m_Status is rebuilt from the level on every call, so even SetzeStatus(OK) turns
                // the initial "nicht beendet" into "OK". Any level other than OK or Warnung is
                // shown as "Fehler!".
                if (m_AktuellerStatus == SYVELIO.Log.Wichtigkeit.OK)
                    m_Status = "OK";
                else if (m_AktuellerStatus == SYVELIO.Log.Wichtigkeit.Warnung)
                    m_Status = "Warnung";
                else
                    m_Status = "Fehler!";
            }
            
            // Setzen des Status mit Protokoll
            public void SetzeStatus(SYVELIO.Log.Wichtigkeit w, string s)
            {
                // The level is updated before the text is added, and an empty or whitespace text
                // still changes the status. Texts are joined with "; ", for example "A" then "B"
                // gives "A; B".
                SetzeStatus(w);
                if (!String.IsNullOrWhiteSpace(s))
                {
                    // The first non-empty text is stored without a separator, so the log never
                    // starts with "; ".
                    if (string.IsNullOrWhiteSpace(m_Protokoll) == true)
                        m_Protokoll = s;
                    else
                        m_Protokoll = m_Protokoll + "; " + s;
                }
            }
        }
        
        // Definieren der Klasse DokuDatei, wird zum Umkopieren und Umbenennen von Dokumenten in das Zielverzeichnis verwendet.
        public class DokuDatei
        {
            public string m_QuellPfad;              // Pfad im Import-Verzeichnis
            /// <summary>
            /// The file is copied from m_QuellPfad to this path, which can also give it a new name.
            /// </summary>
            public string m_ZielPfad;               // Pfad im Daten-Verzeichnis

            // Konstruktor der Klasse DokuDatei
            public DokuDatei(string QuellPfad, string ZielPfad)
            {
                m_QuellPfad = QuellPfad;
                m_ZielPfad = ZielPfad;
            }
        }
        
        // Definieren der Klasse DokuErsetzung, enthält die Ersetzungsparameter für die UDVS-KD-Dokumentendatei
        public class DokuErsetzung
        {
            public string m_ExcelSpalte;        // Excel-Spalte beinhaltet z.B. Bildnummer
            public string m_ExcelWertEin;       // Wert in der Excel-Spalte, der ersetzt werden soll
            public string m_ExcelWertAus;       // Wert, durch den ersetzt werden soll
            /// <summary>
            /// When true, the whole Excel field is replaced. When false, only matching parts are
            /// replaced, ignoring upper and lower case and spaces.
            /// </summary>
            public bool m_KomplettesFeld;       // true - das Excel-Feld soll komplett ersetzt werden / false - nur Bestandteile in Gross-/Klein- und Leerzeichen ersetzen
            // Konstruktor der Klasse DokuErsetzung
           public DokuErsetzung(string ExcelSpalte, string ExcelWertEin, string ExcelWertAus, bool KomplettesFeld)
           {
                m_ExcelSpalte = ExcelSpalte;
                m_ExcelWertEin = ExcelWertEin;
                m_ExcelWertAus = ExcelWertAus;
                m_KomplettesFeld = KomplettesFeld;
           }
        }

        // Definieren der Klasse WertErsetzung, enthält Bezeichner des Textfelds, der ersetzt werden soll und die ersetzenden Daten
        public class WertErsetzung
        {
            public string m_Bezeichnung;
            public string m_Wert;

            // Konstruktor der Klasse WertErsetzung
            public WertErsetzung()
            {
            }
        }

        // Definieren der Klasse Benutzer
        public class Benutzer
        {
            public string BenutzerName = "";
            public string Passwort = "";
            public string PasswortAenderungsdatum = "";
        }

        #region Interne Funktionen

        // Entschlüsseln, wenn die Entschlüsselung aktiv ist.
        private string Entschluesseln(string s)
        {
            // Null, empty and whitespace-only input always comes back as "", so callers never get
            // null. A blank value is never passed to Decrypt, even when m_fgVerschluesseln is set.
            if (String.IsNullOrWhiteSpace(s))   // Ist der String leer/null?
                s = "";
            else if (m_fgVerschluesseln == true)    // Soll der String entschlüsselt werden?
                s = StringCipher.Decrypt(s); 
            // When m_fgVerschluesseln is not true, a non-blank input is returned unchanged,
            // including its surrounding whitespace.
            return s;
        }
       
        // Funktion initialisiert die Fortschrittsanzeige in der ProgressBar
        private void FortschrittInit(int anzahlSchritte)
        {
            // Gibt es eine progressbar?
            if (EinToolStripProgressBar != null)
            {
                // Wert in der Progressbar auf sichtbar, min und max setzen, Ausgangswert setzen
                EinToolStripProgressBar.Visible = true;
                EinToolStripProgressBar.Minimum = 0;
                // The maximum must be at least the number of later FortschrittSetzen calls,
                // because each call increments Value by 1 and Value must not exceed Maximum.
                EinToolStripProgressBar.Maximum = anzahlSchritte;
                EinToolStripProgressBar.Value = 0;
            }

            // Gibt es eine progressbar?
            if (EinProgressBar != null)
            {
                // Wert in der Progressbar auf sichtbar, min und max setzen, Ausgangswert setzen
                EinProgressBar.Visible = true;
                // This bar is set to the same range as the tool strip bar, so both stay in step.
                EinProgressBar.Minimum = 0;
                EinProgressBar.Maximum = anzahlSchritte;
                EinProgressBar.Value = 0;
            }
        }
        
        // Funktion ändert die Beschriftung des Tabellennamen-Labels
        private void FortschrittSetzen(string Text)
        {
            // Gibt es ein Tabellenlabel?
            if (EinTabellenLabel != null)
            {
                // Text in den Label setzen
                    EinTabellenLabel.Text = Text;
            }

            // Gibt es ein Tabellen-ToolLabel?
            if (EinToolStripLabel != null)
            {
                // Text in den Label setzen
                EinToolStripLabel.Text = Text;
            }


            // Windows-Nachrichten verarbeiten und Progressbar erhöhen
            Application.DoEvents();

            // Gibt es eine Progress-Bar?
            if (EinToolStripProgressBar != null)
                EinToolStripProgressBar.Value++;            // Progressbar um 1 erhöhen
            
            // Gibt es eine Progress-Bar?
            if (EinProgressBar != null)
                EinProgressBar.Value++;            // Progressbar um 1 erhöhen



        }

        // Funktion ändert die Beschriftung des Tabellennamen-Labels
        private void LabelTextSetzen(string Text)
        {
            // Gibt es ein Tabellenlabel?
            if (EinTabellenLabel != null)
                EinTabellenLabel.Text = Text;

            // Gibt es ein ToolLabel?
            if (EinToolStripLabel != null)
                EinToolStripLabel.Text = Text;
        }

        // SQL ausführen
        private bool SQLAusfuehrenPara(string SQL)
        {
            // Each call runs one statement in its own transaction, and a failed statement is
            // rolled back before false is returned. Statements that must succeed or fail together
            // cannot be grouped through this method.
            m_DBPara.TransaktionBeginnen();
            if (!m_DBPara.SQLAktion(SQL))
            {
                m_DBPara.TransaktionAbbrechen();
                return false;
            }
            m_DBPara.TransaktionBeenden();
            return true;
        }

        // SQL ausführen
        private bool SQLAusfuehrenParaKunde(string SQL)
        {
            // This does the same as SQLAusfuehrenPara, but on m_DBParaKunde, so a rollback here
            // leaves m_DBPara untouched.
            m_DBParaKunde.TransaktionBeginnen();
            if (!m_DBParaKunde.SQLAktion(SQL))
            {
                m_DBParaKunde.TransaktionAbbrechen();
                return false;
            }
            m_DBParaKunde.TransaktionBeenden();
            return true;
        }
        #endregion
    }
}
