/*
 * Runs fibre planning for the planning rows selected in the main form's grid and writes the
 * results to the database as one batch of SQL statements. PlanungenDurchfuehren checks write mode,
 * the selection and the ID_GUID column, then calls PlanungDurchfuehren once for each selected row.
 * PlanungDurchfuehren loads the customers (Abnehmer) and resolves each customer's distribution
 * area (Verteilbereich), then each area's POP, and works out the cables between them. The
 * statements it collects are run and the materialized views are refreshed. The current planning
 * ID, the node and cable dictionaries and the SQL list are instance state that each planning
 * overwrites, so plannings must run one after another on the same instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Oracle.ManagedDataAccess.Client;

namespace PrjLWLMP
{
    public partial class Faserplanung
    {
        /// <summary>
        /// Main form supplying the current mode, the data grid with the selection, the table reload
        /// command and the parameter path for the materialized view refresh.
        /// </summary>
        private syneVo.FormHaupt m_FormHaupt;

        // Grundlegendes
        private SYVELIO.Log m_Log;
        /// <summary>
        /// Full path of the log file in the user's temp directory; the timestamp in the name gives
        /// each instance its own file.
        /// </summary>
        private string m_LogDatei;
        /// <summary>
        /// Set whenever a planning fails or the view refresh reports a warning.
        /// </summary>
        private bool m_fgZeigeLog;
        private bool m_fgLogAngezeigt;
        /// <summary>
        /// Creation time as year-month-day_hour-minute-second with two-digit fields, e.g. month 3
        /// becomes "03".
        /// </summary>
        private string m_Zeitpunkt;
        /// <summary>
        /// True only when one of the two marker files checked in the constructor exists.
        /// </summary>
        private bool m_fgSYVELIO;
        private bool m_fgDebug;
        /// <summary>
        /// Accumulates over all selected rows, so one failed planning makes the whole run report
        /// failure.
        /// </summary>
        private bool m_fgFehlerAufgetreten;
        private bool m_fgWarnungAufgetreten;

        /// <summary>
        /// Filled by HoleAbnehmerNummern and walked by PlanungDurchfuehren only after that call
        /// returns true.
        /// </summary>
        private List<string> m_AbnehmerNummern;
        private List<string> m_VerteilbereichIds;
        private List<string> m_POPIds;

        // enthaltende Knoten
        private Dictionary<string, Knoten> m_Abnehmer;
        /// <summary>
        /// Both the distribution area and POP lookups scan the values and compare m_MasterplanId;
        /// they do not look up by key.
        /// </summary>
        private Dictionary<string, Knoten> m_Verteilbereiche;
        private Dictionary<string, Knoten> m_POPs;
        /// <summary>
        /// Cleared at the start of each planning together with the three node dictionaries.
        /// </summary>
        private Dictionary<string, Kabel> m_Kabel;
        private List<KabelTyp> m_KabelTypen;

        private List<KundenPatchfeldTyp> m_KundenPatchfeldTypen;

        /// <summary>
        /// Whether existing cables are connected at the POP, distribution area and customer ends;
        /// the constructor sets true, false and true.
        /// </summary>
        private bool m_fgBestandPOPKabelAuflegen;
        private bool m_fgBestandVerteilbereichKabelAuflegen;
        private bool m_fgBestandKundeKabelAuflegen;

        /// <summary>
        /// One planning's batch in execution order: the DELETE of old customer rows, one INSERT per
        /// customer, the statements added by ErzeugeSQLs, then the timestamp UPDATE.
        /// </summary>
        private List<string> m_SQLs;

        // globale Konstanten
        private string m_IdPlanung = "";
        private string m_KundenKuerzel = "LORBEVEL";          // Kunde Kürzel LORBEVEL
        private string m_ProjektName = "Stadtwerke Mellenor";
        private string m_ProjektId = "";
        private string m_Eigentuemer = "Stadtwerke Mellenor";

        private string m_KundePatchfeldHersteller = "Genexis";
        private string m_KundePatchfeldModell = "FiberTwist-FTU-110";
        private string m_KundePatchfeldSteckplatz = "SC/APC";
        private string m_VerteilerHersteller = "Sichert";
        private string m_VerteilerSpleissmodulHersteller = "Commscope";
        private string m_VerteilerSplitterHersteller = "Commscope";
        private string m_MuffeHersteller = "EKU";
        /// <summary>
        /// Already written as comma-separated quoted SQL literals, so it can be placed inside an
        /// SQL list as it stands.
        /// </summary>
        private string m_ObjektTypenAusschliessen = "'Neubaugebiet','Baulücke'";

        /// <summary>
        /// Both public entry points set this to m_StatusPlanung before processing any row.
        /// </summary>
        private string m_Status = "Planung";
        private string m_StatusPlanung = "Planung";
        private string m_StatusBestand = "Bestand";

        /// <summary>
        /// 24 comma-separated colours: twelve plain ones, then the same twelve combined with
        /// "/schwarz".
        /// </summary>
        private string m_KabelFarbcode = "rot,grün,blau,gelb,weiss,grau,braun,violett,türkis,schwarz,orange,rosa,rot/schwarz,grün/schwarz,blau/schwarz,gelb/schwarz,weiß/schwarz,grau/schwarz,braun/schwarz,violett/schwarz,türkis/schwarz,natur/schwarz,orange/schwarz,pink/schwarz";

        /// <summary>
        /// Comma-separated "fibre count:type name" pairs; "12:A-D(ZN)B2Y 12E" stands for a cable
        /// with 12 fibres.
        /// </summary>
        private string m_KabelTypenGesamt = "12:A-D(ZN)B2Y 12E,24:A-D(ZN)B2Y 2x12E,48:A-D(ZN)B2Y 4x12E,96:A-DQ(ZN)B2Y 8x12E,144:A-DF(ZN)(L)2Y 12x12 Minikabel,288:A-DF(ZN)(L)2Y 24x12 Minikabel";

        /// <summary>
        /// Comma-separated entries of four colon-separated fields: port count, manufacturer, model
        /// and connector type.
        /// </summary>
        private string m_KundenPatchfeldTypenGesamt = "1:Genexis:FiberTwist-FTU-110:SC/APC,3:Genexis:FiberTwist-FTU-611:SC/APC,12:Huber+Suhner:OptiBox6:LC/APC,24:Huber+Suhner:OptiBox12:E2000/APC";

        /// <summary>
        /// Schema prefixes for table names; the statements in this file use m_BenutzerLWLMPPlanung,
        /// e.g. "{0}.T_SI_FASERPLANUNGEN".
        /// </summary>
        private string m_BenutzerSachinfo = "LORBEVEL_SACHINFO";
        private string m_BenutzerLWLMPPlanung = "LORBEVEL_LWLMP_PLANUNG";
        private string m_BenutzerFachschalenPara = "LORBEVEL_FACHSCHALEN_PARA";
        private string m_BenutzerALKIS = "LORBEVEL_ALKIS";
        private string m_KabelBuchstaben = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        /// <summary>
        /// Name template whose placeholders are marked with a leading caret.
        /// </summary>
        private string m_POPVerteilbereichKabelSchema = "K-A-FI-^POPNummer-^KabelNummer-^Verteilbereichsnummer";

        /// <summary>
        /// Theme handed to MaterialisierteSichtenAktualisieren to select the views refreshed after
        /// each planning.
        /// </summary>
        private string m_PlanungenSichtenThema = "Faserplanung";

        // Datensätze
        private string m_SQLAbnehmer = "";
        private string m_SQLAbnehmerInfrastruktur = "";
        private string m_SQLAbnehmerPlanung = "";
        private string m_SQLStatusPlanung = "";
        private string m_SQLVerteilbereich = "";
        private string m_SQLVerteilbereichInfrastruktur = "";
        private string m_SQLPOP = "";
        private string m_SQLPOP_Backbone = "";
        private string m_SQLPOP_Verteiler = "";
        private string m_SQLPOPInfrastruktur = "";
        private string m_SQLPatchfeld = "";
        private string m_SQLPatchfeldSteckplaetze = "";
        private string m_SQLSpleissmodul = "";
        private string m_SQLSpleissmodulSteckplaetze = "";
        private string m_SQLSplitterkassetten = "";
        private string m_SQLSplitterkassettenAusgaenge = "";
        private string m_SQLKnotenKabel = "";
        private string m_SQLKnotenKabelfasern = "";

        // Konstante: Anzahl Faserplanung Defaults
        private int m_SteckplaetzeProKassette = 12; // Patchfeld
        private int m_SteckplaetzeProSCKassette = 4; // Patchfeld
        private int m_SteckplaetzeProSEKassette = 12; // Splice Muffe
        private int m_AnzahlSEKassetten = 10; // Splice Muffe
        private int m_AnzahlSCKassetten = 64; // Splice Muffe
        private int m_AnzahlSESplitter = 2; // Splice Muffe
        private int m_AnzahlSESplitterAusgaenge = 32; // Splice Muffe
        private int m_HoeheSESplitter = 1; // Splice Muffe
        private int m_AnzahlPOPPatchfeldSteckplaetze = 48; // POP
        private int m_AnzahlKassettenFrei = 12;
        private int m_AnzahlBuendelFasern = 12;

        /// <summary>
        /// Only initialises state: no database access and no user prompts happen here.
        /// </summary>
        public Faserplanung(syneVo.FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;

            m_fgSYVELIO = false;
            // Either marker path is enough to set the flag.
            if (File.Exists(@"X:\CyraRia\_Verwaltung\[-CyraRia Identifikation SYVELIO-].txt") || File.Exists(@"X:\SYVELIO Systemhaus\CyraRia\Verwaltung\[-CyraRia Identifikation SYVELIO-].txt"))
            {
                m_fgSYVELIO = true;
            }
           
            m_Zeitpunkt = String.Format("{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
            m_LogDatei = Path.Combine(Path.GetTempPath(), String.Format("LWL_Faserplanung_LOG_{0}.log", m_Zeitpunkt));
            // Detailed log level, so the info entries written at each planning's start and end are
            // recorded.
            m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.detailliert);
            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;
            m_fgFehlerAufgetreten = false;
            m_fgWarnungAufgetreten = false;

            m_Abnehmer = new Dictionary<string, Knoten>();  // Abnehmer Nummern
            m_Verteilbereiche = new Dictionary<string, Knoten>(); // Verteilbereich IDs
            m_POPs = new Dictionary<string, Knoten>(); // POP IDs
            m_Kabel = new Dictionary<string, Kabel>(); // Kabel Nummern
            m_SQLs = new List<string>();

            // Defaults for connecting existing cables; nothing in this class changes them later.
            m_fgBestandPOPKabelAuflegen = true;
            m_fgBestandVerteilbereichKabelAuflegen = false;
            m_fgBestandKundeKabelAuflegen = true;

            m_fgDebug = false;
        }

        /// <summary>
        /// Checks write mode, then a non-empty selection, then the ID_GUID column, in that order,
        /// and returns false with a message at the first one that fails. Only then does the
        /// one-time cleanup run.
        /// </summary>
        public bool PlanungenDurchfuehren()
        {
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return false;
            }

            DataGridViewSelectedRowCollection Zeilen = m_FormHaupt.m_DataGrid.SelectedRows;
            if (Zeilen.Count < 1)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
                return false;
            }

            // ID GUID ermitteln
            string DBSpalte = "ID_GUID";
            // A return of -1 means the grid has no column for ID_GUID, so no planning ID can be
            // read from the rows.
            int IndexSpalte = SpaltenIndex(m_FormHaupt.m_DataGrid, DBSpalte, true);
            if (IndexSpalte == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(String.Format("kann Spalte '{0}' nicht finden!", DBSpalte));
                return false;
            }

            // Runs once before any row; if it fails, no planning is attempted at all.
            if (!BereinigeFaserplanungen())
            {
                SYVELIO.MeldungsFenster.Zeigen(String.Format("Faserplanungen konnten nicht bereinigt werden!", DBSpalte));
                return false;
            }

            m_Status = m_StatusPlanung;
            // A failed planning only sets the flags and the loop goes on, so the other selected
            // plannings are still executed.
            for (int AuswahlIndex = 0; AuswahlIndex < Zeilen.Count; AuswahlIndex++)
            {
                // Every cell value goes through ToString, so the planning ID is whatever text the
                // grid shows in that column.
                m_IdPlanung = Zeilen[AuswahlIndex].Cells[IndexSpalte].Value.ToString();
                if (!PlanungDurchfuehren())
                {
                    m_fgFehlerAufgetreten = true;
                    m_fgZeigeLog = true;
                }
            }

            // The grid is reloaded before the result message, so the user already sees the new
            // data state.
            m_FormHaupt.cmTabelleNeuLaden(null, null);
            if (m_fgFehlerAufgetreten == true)
            {
                SYVELIO.MeldungsFenster.Zeigen("Nicht alle Planungen konnten durchgeführt werden!");
                m_FormHaupt.cmTabelleNeuLaden(null, null);
                // The log is opened on the failure path and on the success path alike.
                OeffneLog();
                return false;
            }
            else
            {
                SYVELIO.MeldungsFenster.Zeigen("Planungen durchgeführt.");
                m_FormHaupt.cmTabelleNeuLaden(null, null);
                OeffneLog();
                return true;
            }
        }

        /// <summary>
        /// Same guards and per-row loop as PlanungenDurchfuehren but with no cleanup step
        /// beforehand; each selected ID is passed to PlanungAufheben.
        /// </summary>
        public bool PlanungenAufheben()
        {
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return false;
            }

            DataGridViewSelectedRowCollection Zeilen = m_FormHaupt.m_DataGrid.SelectedRows;
            if (Zeilen.Count < 1)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
                return false;
            }

            // ID GUID ermitteln
            string DBSpalte = "ID_GUID";
            int IndexSpalte = SpaltenIndex(m_FormHaupt.m_DataGrid, DBSpalte, true);
            if (IndexSpalte == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(String.Format("kann Spalte '{0}' nicht finden!", DBSpalte));
                return false;
            }

            m_Status = m_StatusPlanung;
            for (int AuswahlIndex = 0; AuswahlIndex < Zeilen.Count; AuswahlIndex++)
            {
                m_IdPlanung = Zeilen[AuswahlIndex].Cells[IndexSpalte].Value.ToString();
                // As in the execute loop, a failure only sets the flags and the remaining rows are
                // still processed.
                if (!PlanungAufheben())
                {
                    m_fgFehlerAufgetreten = true;
                    m_fgZeigeLog = true;
                }
            }

            m_FormHaupt.cmTabelleNeuLaden(null, null);
            if (m_fgFehlerAufgetreten == true)
            {
                SYVELIO.MeldungsFenster.Zeigen("Nicht alle Planungen konnten aufgehoben werden!");
                m_FormHaupt.cmTabelleNeuLaden(null, null);
                OeffneLog();
                return false;
            }
            else
            {
                SYVELIO.MeldungsFenster.Zeigen("Planungen aufgehoben.");
                m_FormHaupt.cmTabelleNeuLaden(null, null);
                OeffneLog();
                return true;
            }
        }

        /// <summary>
        /// durchzuführende Planung einer GUID 
        /// </summary>
        private bool PlanungDurchfuehren()
        {
            // Every log call checks m_Log for null first, so logging is skipped when there is no
            // log.
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  START:\t- PLANUNG DURCHFUEHREN (ID: {0}) -", m_IdPlanung));

            // Clears the per-planning state so that nodes, cables or statements from the previous
            // planning cannot leak into this one; a null collection is replaced by a new one.
            if (m_Abnehmer != null)
                m_Abnehmer.Clear();
            else
                m_Abnehmer = new Dictionary<string, Knoten>();

            if (m_Verteilbereiche != null)
                m_Verteilbereiche.Clear();
            else
                m_Verteilbereiche = new Dictionary<string, Knoten>();

            if (m_POPs != null)
                m_POPs.Clear();
            else
                m_POPs = new Dictionary<string, Knoten>();

            if (m_Kabel != null)
                m_Kabel.Clear();
            else
                m_Kabel = new Dictionary<string, Kabel>();

            if (m_SQLs != null)
                m_SQLs.Clear();
            else
                m_SQLs = new List<string>();


            bool fgDurchgefuehrt = false;

            // Planung wurde schon durchgeführt?
            if (!HoleDurchgefuehrt(ref fgDurchgefuehrt))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Datum der Durchfuehrung konnte nicht ermittelt werden!"));
                return false;
            }
            // An already executed planning is refused, so each planning can be executed only once
            // through this path.
            if (fgDurchgefuehrt == true)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Planung wurde schon durchgefuehrt!"));
                return false;
            }


            bool fgFixiert = false;

            // Planung ist fixiert?
            if (!HoleFixiert(ref fgFixiert))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Eigenschaft 'fixiert' konnte nicht ermittelt werden!"));
                return false;
            }
            // A fixed planning is refused even if it has not been executed yet.
            if (fgFixiert == true)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Planung ist fixiert! Sie kann daher nicht durchgefuehrt werden!"));
                return false;
            }


            bool fgCheckResults = HoleAbnehmerNummern();
            if (!fgCheckResults)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Abnehmer Nummern konnten nicht ermittelt werden!"));
                return false;
            }


            // Each customer must load and must have a master plan number; a single bad customer
            // aborts the whole planning before any SQL is built.
            foreach (string aktAbnehmerNummer in m_AbnehmerNummern)
            {
                Knoten tmpAbnehmer;
                // The returned object is only checked here; the later loop walks m_Abnehmer, not
                // these return values.
                tmpAbnehmer = HoleAbnehmer(aktAbnehmerNummer, true);
                if (tmpAbnehmer == null)
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Fehler beim Ermitteln der Abnehmer Daten! Nr: {0}", aktAbnehmerNummer));
                    m_fgZeigeLog = true;
                    return false;
                }
                if (String.IsNullOrWhiteSpace(tmpAbnehmer.m_MasterplanNummer))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Fehler beim Ermitteln der Abnehmer Daten! Nr: {0}", aktAbnehmerNummer));
                    m_fgZeigeLog = true;
                    return false;
                }
            }


            // Starts the batch with an empty list so that only this planning's statements are run.
            if (m_SQLs == null)
                m_SQLs = new List<string>();
            else
                m_SQLs.Clear();

            // Deleting the planning's customer rows first lets the INSERTs below rebuild the
            // assignment without duplicates.
            m_SQLs.Add(String.Format("DELETE FROM {0}.T_SI_FASERPLANUNGEN_ABNEHMER WHERE ID_PLANUNG = '{1}'", m_BenutzerLWLMPPlanung, SQLText(m_IdPlanung)));


            // je Abnehmer auf einem Kabel angeschlossen
            foreach (KeyValuePair<string, Knoten> aktAbnehmer in m_Abnehmer)
            {
                Knoten aktVerteilbereich = null;

                bool fgGefunden = false;
                // Several customers can share a distribution area; the area is fetched from the
                // database only when no loaded area has a matching master plan ID.
                foreach (KeyValuePair<string, Knoten> aktVerteilbereichIntern in m_Verteilbereiche)
                {
                    // VB in interner Liste vorhanden?
                    if (aktVerteilbereichIntern.Value.m_MasterplanId == aktAbnehmer.Value.m_MasterplanVerteilbereichId)
                    {
                        aktVerteilbereich = aktVerteilbereichIntern.Value;
                        fgGefunden = true;
                        break;
                    }
                }

                // wenn nicht, dann holen
                if (fgGefunden == false)
                {
                    aktVerteilbereich = HoleVerteilbereich(aktAbnehmer.Value.m_MasterplanVerteilbereichId, true);
                    if (aktVerteilbereich == null)
                    {
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Fehler beim Ermitteln der Verteilbereich Daten! Abnehmer Nummer: {0}", aktAbnehmer.Value.m_MasterplanNummer));
                        m_fgZeigeLog = true;
                        return false;
                    }
                    // An area without an ID_GUID counts as a failed load.
                    if (String.IsNullOrWhiteSpace(aktVerteilbereich.m_ID_GUID))
                    {
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Fehler beim Ermitteln der Verteilbereich Daten! Abnehmer Nummer: {0}", aktAbnehmer.Value.m_MasterplanNummer));
                        m_fgZeigeLog = true;
                        return false;
                    }
                }

                if (aktVerteilbereich != null)
                {
                    // Works out and connects the cables between this area and this customer; a
                    // failure aborts the planning before anything is executed.
                    if (KabelVerteilbereichKundeErmitteln(aktVerteilbereich, aktAbnehmer.Value) == false)
                    {
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Fehler beim Ermitteln und Auflegen der Kabel! Abnehmer Nummer: {0}, Verteilbereich Nummer: {1}", aktAbnehmer.Value.m_MasterplanNummer, aktVerteilbereich.m_MasterplanNummer));
                        m_fgZeigeLog = true;
                        return false;
                    }
                }
                else
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Fehler beim Ermitteln der Verteilbereich Daten! Abnehmer Nummer: {0}", aktAbnehmer.Value.m_MasterplanNummer));
                    m_fgZeigeLog = true;
                    return false;
                }


                // The customer's dictionary key is used as ID_ABNEHMER.
                m_SQLs.Add(String.Format("INSERT INTO {0}.T_SI_FASERPLANUNGEN_ABNEHMER (ID_PLANUNG,ID_ABNEHMER) VALUES('{1}','{2}')", m_BenutzerLWLMPPlanung, SQLText(m_IdPlanung), SQLText(aktAbnehmer.Key)));
            }


            // je Verteilbereich auf einem Kabel angeschlossen
            foreach (KeyValuePair<string, Knoten> aktVerteilbereich in m_Verteilbereiche)
            {
                Knoten aktPOP = null;

                bool fgGefunden = false;
                foreach (KeyValuePair<string, Knoten> aktPOPIntern in m_POPs)
                {
                    // POP in interner Liste vorhanden?
                    if (aktPOPIntern.Value.m_MasterplanId == aktVerteilbereich.Value.m_MasterplanPOPId)
                    {
                        aktPOP = aktPOPIntern.Value;
                        fgGefunden = true;
                        break;
                    }
                }

                // wenn nicht, dann holen
                if (fgGefunden == false)
                {
                    aktPOP = HolePOP(aktVerteilbereich.Value.m_MasterplanPOPId, true);
                    if (aktPOP == null)
                    {
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Fehler beim Ermitteln der POP Daten! Verteilbereich Nummer: {0}", aktVerteilbereich.Value.m_MasterplanNummer));
                        m_fgZeigeLog = true;
                        return false;
                    }
                    // A POP without an ID_GUID counts as a failed load, just as for distribution
                    // areas.
                    if (String.IsNullOrWhiteSpace(aktPOP.m_ID_GUID))
                    {
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Fehler beim Ermitteln der POP Daten! Verteilbereich Nummer: {0}", aktVerteilbereich.Value.m_MasterplanNummer));
                        m_fgZeigeLog = true;
                        return false;
                    }
                }

                if (aktPOP != null)
                {
                    // Cables between POP and distribution area; failure aborts the planning with
                    // nothing executed.
                    if (KabelPOPVerteilbereichErmitteln(aktPOP, aktVerteilbereich.Value) == false)
                    {
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Fehler beim Ermitteln und Auflegen der Kabel! Verteilbereich Nummer: {0}, POP Nummer: {1}", aktVerteilbereich.Value.m_MasterplanNummer, aktPOP.m_MasterplanNummer));
                        m_fgZeigeLog = true;
                        return false;
                    }
                }
                else
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Fehler beim Ermitteln der POP Daten! Verteilbereich Nummer: {0}", aktVerteilbereich.Value.m_MasterplanNummer));
                    m_fgZeigeLog = true;
                    return false;
                }
            }


            // Adds the statements built from the collected nodes and cables after the customer
            // INSERTs.
            if (ErzeugeSQLs() == false)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Fehler beim Erzeugen der SQLs!"));
                m_fgZeigeLog = true;
                return false;
            }
            // Added last, so the timestamp is only written in the same batch as the planning data.
            m_SQLs.Add(String.Format("UPDATE {0}.T_SI_FASERPLANUNGEN SET LETZTE_ABNEHMER_ERMITTLUNG = SYSDATE WHERE ID_GUID = '{1}'", m_BenutzerLWLMPPlanung, SQLText(m_IdPlanung)));

            // Nothing reaches the database before this point; every earlier failure returns with
            // the batch never run.
            if (SQLsAusfuehren(m_SQLs) == false)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Fehler beim Ausfuehren der SQLs!"));
                m_fgZeigeLog = true;
                return false;
            }


            // Materialisierte Sichten
            QuataNia.MaterialisierteSichtenAktualisieren MatSichten = new QuataNia.MaterialisierteSichtenAktualisieren(m_FormHaupt.m_MDBParaPfad, m_PlanungenSichtenThema);
            // A failed view refresh is only a warning: the data is already written, so the
            // planning still returns true.
            if (MatSichten.Ausfuehren() == false)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, String.Format("        \t  Materialisierte Sichten konnten nicht aktualisiert werden!"));
                m_fgWarnungAufgetreten = true;
                m_fgZeigeLog = true;
            }

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  ENDE: \t- PLANUNG DURCHFUEHREN (ID: {0}) -", m_IdPlanung));
            return true;
        }

        /// <summary>
        /// Text für SQL-Literal maskieren
        /// </summary>
        private static string SQLText(string Wert)
        {
            if (Wert == null)
                return null;
            return Wert.Replace("'", "''");
        }
    }
}
