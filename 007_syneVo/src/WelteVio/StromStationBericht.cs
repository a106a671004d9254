/*
 * Builds a Word-based inspection report for one or more electrical substations and files each
 * report as a PDF in a document store. Ausfuehren first reads every SQL text and setting from
 * general parameters under m_AllgemeinerParameter. BerichtErzeugen then loads each station's
 * records into the private holder classes through the *Einlesen methods, which must run in the
 * fixed order given there. BerichtFuellen turns those holders into headed Word tables, and
 * PDFUebertragen registers the saved PDF in the document database and copies it there. A non-empty
 * m_IdStation marks batch mode: messages then go to the log instead of message boxes.
 */
using SYVELIO;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Word = Microsoft.Office.Interop.Word;
using DevExpress.XtraReports.UI;
using syneVo;
using DBFactory = syneVo.DBFactory;
using System.Text.RegularExpressions;
using System.IO;
using System.Diagnostics.Eventing.Reader;
using System.Security.Cryptography;

namespace WelteVio {
    /// <summary>
    /// One instance holds the state for a single run. Every *Einlesen call replaces the data of the
    /// previous station, so the holder fields always describe the station currently being written.
    /// </summary>
    public class StromStationBericht {
        /// <summary>
        /// Optional progress output of the interactive constructor; each finished report appends
        /// one line here, and null means nothing is written.
        /// </summary>
        private TextBox m_Ausgabe;
        /// <summary>
        /// Set only by the batch constructor; each log call checks it for null, so without it batch
        /// messages are dropped.
        /// </summary>
        private Log m_Log;
        private FormHaupt m_FormHaupt;
        /// <summary>
        /// Path prefix of the general parameters; every parameter name is built as "&lt;prefix&gt;
        /// &gt; &lt;name&gt;", e.g. "Parameter &gt; Bericht &gt; SQL Trafos".
        /// </summary>
        private string m_AllgemeinerParameter;
        /// <summary>
        /// SQL texts read from the parameters; the *Einlesen methods replace the placeholder tokens
        /// (^Id, ^IdStation, ^IdPruefung) in them before running the query.
        /// </summary>
        private string m_SQLStation;
        private string m_SQLTrafos;
        private string m_SQLMSAnlage;
        private string m_SQLMSFelder;
        private string m_SQLNSAnlage;
        private string m_SQLSchalter;
        private string m_SQLMaengel;
        private string m_SQLMessen;
        /// <summary>
        /// Defaults to "Strom-Stationen-Bericht" and is overwritten by the "Templatename"
        /// parameter; Ausfuehren appends ".dotx" when the name has no extension.
        /// </summary>
        private string m_TemplateName;
        /// <summary>
        /// Becomes true only when the "Datum eintragen" parameter is "1"; it decides whether the
        /// test date is printed or left blank in the "Prüfung" table.
        /// </summary>
        private bool m_DatumEintragen;
        /// <summary>
        /// Image inserted into the signature cell; an empty path or a file that does not exist
        /// leaves the cell empty.
        /// </summary>
        private string m_UnterschriftPfad = "";
        private float m_MinUnterschriftenHoehe;
        /// <summary>
        /// Upper limit for the signature width, in Word points, since InlineShape sizes are in
        /// points; wider images are scaled down keeping the aspect ratio.
        /// </summary>
        private float m_MaxUnterschriftenWeite = 175;
        /// <summary>
        /// Data of the station currently being processed, replaced on each call of the matching
        /// *Einlesen method.
        /// </summary>
        private Station m_Station;
        private List<Trafo> m_Trafos;
        private MSAnlage m_MSAnlage;
        private List<MSFeld> m_MSFelder;
        private List<NSAnlage> m_NSAnlagen;
        private List<Schalter> m_Schalter;
        private List<Mangel> m_Maengel;
        private Messwerte m_Messwerte;
        private List<Maengelbemerkung> m_Maengelbemerkungen;
        /// <summary>
        /// Characters written into check-box cells when m_fgKaestchen is set; KaestchenSchrift
        /// switches those cells to Wingdings so they render as boxes.
        /// </summary>
        private string m_Angekreuzt;
        private string m_Leer;
        /// <summary>
        /// True in every constructor, so Kaestchen returns box characters rather than "X" or an
        /// empty string.
        /// </summary>
        private bool m_fgKaestchen;
        /// <summary>
        /// Controls both whether Word stays hidden and whether documents and Word itself are closed
        /// after the run; set by GibWordSchliessen.
        /// </summary>
        private bool m_fgWordSchliessen;
        private DateTime m_Pruefung;
        /// <summary>
        /// Non-empty means batch mode for one given station: the grid selection is ignored and
        /// messages go to m_Log instead of message boxes.
        /// </summary>
        private string m_IdStation;
        /// <summary>
        /// When set, the Mängel and Messen queries use the "Prüfung" parameter variants and get
        /// this id in place of ^IdPruefung.
        /// </summary>
        private string m_IdPruefung;
        private string m_Pruefer;
        private string m_Art;
        /// <summary>
        /// Set by BerichtErzeugen to the PDF in the temp folder; PDFUebertragen copies from it.
        /// </summary>
        private string m_PDFTempPfad;
        /// <summary>
        /// Target of the copy into the document folder; set by PDFUebertragen and shown in the
        /// progress output.
        /// </summary>
        private string m_PDFDokuPfad;        
        private object m_EndOfDoc = "\\endofdoc";
        /// <summary>
        /// Unit appended to resistance and impedance values in the "Messungen" table.
        /// </summary>
        private string m_Ohm = "Ω";
        /// <summary>
        /// Passed for every optional COM argument of the Word interop calls so Word uses its
        /// defaults.
        /// </summary>
        private object m_objMissing = System.Reflection.Missing.Value;







        /// <summary>
        /// Returns the index of the first column of m_FormHaupt.m_DataGrid whose header matches the
        /// name or its translation, or -1; fgFlrMdg chooses whether a miss is also shown to the
        /// user.
        /// </summary>
        private int SpaltenIndex(DataGridView dgv, string SpaltenName, bool fgFlrMdg) {
            //
            // liefert den Index aus der Gesamtliste der Spalten 
            // oder bei Fehler -1
            // der evt. übersetzte Name wird berücksichtigt
            //
            if (string.IsNullOrEmpty(SpaltenName)) {
                return -1;
            }
            else {
                int i = -1;
                foreach (DataGridViewColumn col in m_FormHaupt.m_DataGrid.Columns) {
                    // The pattern is "Name|Translation", matched case-insensitively and without
                    // anchors, so a header only has to contain either text; for "ID_GUID" a header
                    // like "ID_GUID" or "Station ID_GUID" both match, and the first matching
                    // column wins.
                    if (Regex.IsMatch(col.HeaderText, SpaltenName + "|" + m_FormHaupt.m_Dol.Ueb("UDV",SpaltenName), RegexOptions.IgnoreCase)) {
                        i = col.Index;
                        break;
                    }
                }
                if (i == -1) {
                    // Only this caller-controlled flag decides between a visible message and a
                    // silent -1; Ausfuehren passes true.
                    if (fgFlrMdg) {
                        SYVELIO.MeldungsFenster.Zeigen(string.Format(m_FormHaupt.m_Dol.Ueb("UDV", "kann Spalte '{0}' nicht finden!"), m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName)));
                    }
                    return -1;
                }
                else {
                    return i;
                }
            }
        }




        /// <summary>
        /// Reads the station SQL into m_SQLStation; the result decides whether Ausfuehren may go
        /// on. The other Gib*SQL methods follow the same pattern for their own parameter and field.
        /// </summary>
        private bool GibStationSQL() {
            if (!m_FormHaupt.GibParAllg(string.Format("{0} > SQL Station", m_AllgemeinerParameter), ref m_SQLStation, false)) {
                // Interactive runs (no station id) show the missing parameter in a message box,
                // while batch runs only log it so no dialog blocks unattended processing.
                if (string.IsNullOrEmpty(m_IdStation)) {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Parameter für den Stations-SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > SQL Station"));
                }
                else {
                    if (m_Log != null) {
                        m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Parameter für den Stations-SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > SQL Station"));
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same pattern as GibStationSQL for the transformer query stored in m_SQLTrafos.
        /// </summary>
        private bool GibTrafosSQL() {
            if (!m_FormHaupt.GibParAllg(string.Format("{0} > SQL Trafos", m_AllgemeinerParameter), ref m_SQLTrafos, false)) {
                if (string.IsNullOrEmpty(m_IdStation)) {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Parameter für den Trafos-SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > SQL Trafos"));
                }
                else {
                    if (m_Log != null) {
                        m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Parameter für den Trafos-SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > SQL Trafos"));
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same pattern for the MS switchgear query; that query's ID_GUID later feeds the MS bay
        /// query.
        /// </summary>
        private bool GibMSAnlageSQL() {
            if (!m_FormHaupt.GibParAllg(string.Format("{0} > SQL MS-Anlage", m_AllgemeinerParameter), ref m_SQLMSAnlage, false)) {
                if (string.IsNullOrEmpty(m_IdStation)) {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Parameter für den MS-Anlagen-SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > SQL MS-Anlage"));
                }
                else {
                    if (m_Log != null) {
                        m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Parameter für den MS-Anlagen-SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > SQL MS-Anlage"));
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same pattern for the MS bay query, whose ^Id is filled with the MS switchgear id, not
        /// the station id.
        /// </summary>
        private bool GibMSFelderSQL() {
            if (!m_FormHaupt.GibParAllg(string.Format("{0} > SQL MS-Felder", m_AllgemeinerParameter), ref m_SQLMSFelder, false)) {
                if (string.IsNullOrEmpty(m_IdStation)) {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Parameter für den MS-Felder-SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > SQL MS-Felder"));
                }
                else {
                    if (m_Log != null) {
                        m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Parameter für den MS-Felder-SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > SQL MS-Felder"));
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same pattern for the low-voltage switchgear query stored in m_SQLNSAnlage.
        /// </summary>
        private bool GibNSAnlageSQL() {
            if (!m_FormHaupt.GibParAllg(string.Format("{0} > SQL NS-Anlage", m_AllgemeinerParameter), ref m_SQLNSAnlage, false)) {
                if (string.IsNullOrEmpty(m_IdStation)) {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Parameter für den NS-Anlagen-SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > SQL NS-Anlage"));
                }
                else {
                    if (m_Log != null) {
                        m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Parameter für den NS-Anlagen-SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > SQL NS-Anlage"));
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same pattern for the circuit-breaker query, read from the "SQL Leistungsschalter"
        /// parameter.
        /// </summary>
        private bool GibSchalterSQL() {
            if (!m_FormHaupt.GibParAllg(string.Format("{0} > SQL Leistungsschalter", m_AllgemeinerParameter), ref m_SQLSchalter, false)) {
                if (string.IsNullOrEmpty(m_IdStation)) {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Parameter für den Leistungsschalter-SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > SQL Leistungsschalter"));
                }
                else {
                    if (m_Log != null) {
                        m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Parameter für den Leistungsschalter-SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > SQL Leistungsschalter"));
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Picks one of three parameter names by precedence: a test id beats a station id, which
        /// beats neither. With both ids set, "SQL Mängel Prüfung" is read; with only a station id,
        /// "SQL Mängel Übernahme"; with neither, "SQL Mängel Station".
        /// </summary>
        private bool GibMaengelSQL() {
            string maengel = m_AllgemeinerParameter + " > SQL Mängel Station"; ;
            if (!string.IsNullOrWhiteSpace(m_IdStation)) {
                maengel = m_AllgemeinerParameter + " > SQL Mängel Übernahme";
            }
            // Checked after the station-id branch so that it overrides it when both ids are
            // present.
            if (!string.IsNullOrWhiteSpace(m_IdPruefung)) {
                maengel = m_AllgemeinerParameter + " > SQL Mängel Prüfung";
            }

            if (!m_FormHaupt.GibParAllg(maengel, ref m_SQLMaengel, false)) {
                if (string.IsNullOrEmpty(m_IdStation)) {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Parameter für den Mängel-SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", maengel));
                }
                else {
                    if (m_Log != null) {
                        m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Parameter für den Maengel-SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", maengel));
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Chooses the measurement query with the same precedence as GibMaengelSQL: Prüfung over
        /// Übernahme over Station.
        /// </summary>
        private bool GibMessenSQL() {
            string messen = m_AllgemeinerParameter + " > SQL Messen Station"; ;

            if (!string.IsNullOrWhiteSpace(m_IdStation)) {
                messen = m_AllgemeinerParameter + " > SQL Messen Übernahme";
            }
            if (!string.IsNullOrWhiteSpace(m_IdPruefung)) {
                messen = m_AllgemeinerParameter + " > SQL Messen Prüfung";
            }



            if (!m_FormHaupt.GibParAllg(messen, ref m_SQLMessen, false)) {
                if (string.IsNullOrEmpty(m_IdStation)) {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Parameter für den Messen-SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", messen));
                }
                else {
                    if (m_Log != null) {
                        m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Parameter für den Messen-SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", messen));
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Unlike the SQL parameters, m_TemplateName already holds a default, but a missing
        /// parameter still makes Ausfuehren stop.
        /// </summary>
        private bool GibTemplateName() {
            if (!m_FormHaupt.GibParAllg(string.Format("{0} > Templatename", m_AllgemeinerParameter), ref m_TemplateName, false)) {
                if (string.IsNullOrEmpty(m_IdStation)) {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Parameter für den Templatenamen SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > Templatename"));
                }
                else {
                    if (m_Log != null) {
                        m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Parameter für den Templatenamen SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > Templatename"));
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Always returns true, so this setting can never stop Ausfuehren. wsWert starts at "1",
        /// and only a value that trims to "0", "nein" or "false" (any case) turns closing off; any
        /// other text, e.g. "ja" or "2", keeps it on.
        /// </summary>
        private bool GibWordSchliessen() {
            string wsParam = "Word schliessen";
            string wsWert = "1";

            m_FormHaupt.GibParAllg(string.Format("{0} > {1}", m_AllgemeinerParameter, wsParam), ref wsWert, false);
            // The comparison uses trimmed, upper-cased text, so " False " also counts as false.
            if (wsWert.Trim() == "0" || wsWert.Trim().ToUpper() == "NEIN" || wsWert.Trim().ToUpper() == "FALSE") {
                m_fgWordSchliessen = false;
            }
            else {
                m_fgWordSchliessen = true;
            }

            return true;
        }

        /// <summary>
        /// A missing "Datum eintragen" parameter stops the run, while its value only ever switches
        /// m_DatumEintragen on.
        /// </summary>
        private bool GibDatumParameter() {
            string DatumParameter = "";
            if (!m_FormHaupt.GibParAllg(string.Format("{0} > Datum eintragen", m_AllgemeinerParameter), ref DatumParameter, false)) {
                if (string.IsNullOrEmpty(m_IdStation)) {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Parameter 'Datum eintragen' nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > Datum eintragen"));
                }
                else {
                    if (m_Log != null) {
                        m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Parameter 'Datum eintragen' nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > Datum eintragen"));
                    }
                }
                return false;
            }
            // Only exactly "1" after trimming enables the date; "ja" or "true" leave
            // m_DatumEintragen as the constructor set it (false).
            if (DatumParameter.Trim() == "1") {
                m_DatumEintragen = true;
            }
            return true;
        }

        /// <summary>
        /// Loads the single station record. It returns false only when the query fails; no matching
        /// row still returns true and leaves every field empty except nothing, since m_Id is set
        /// only inside the row branch.
        /// </summary>
        private bool StationEinlesen(string StationId) {
            if (m_Station != null) {
                m_Station = null;
            }
            m_Station = new Station();
            // The id has its quotes doubled by SqlText before it replaces every "^Id" in the
            // configured SQL, so the parameter text must contain that token.
            string sql = m_SQLStation.Replace("^Id", SqlText(StationId));
            DBFactory dataBase = m_FormHaupt.m_DB;
            if (!dataBase.SQLAbfrage(sql)) {
                return false;
            }
            // Only the first row is read; further rows of the result are ignored.
            if (dataBase.Reader.Read()) {

                string Station_Typ = dataBase.Reader["TYP"].ToString();
                string Station_Nummer = dataBase.Reader["STATIONSNR"].ToString();
                string Station_Name = dataBase.Reader["STATIONSNAME"].ToString();
                string Station_Strasse = dataBase.Reader["STRASSE"].ToString();
                string Station_HausNr = dataBase.Reader["HAUSNUMMER"].ToString();
                string Station_Datum = dataBase.Reader["DATUM"].ToString();
                string Station_Auftrag = dataBase.Reader["AUFTRAG"].ToString();
                string Station_Herstellnummer = dataBase.Reader["HERSTELLNUMMER"].ToString();
                string Station_Kompensation = dataBase.Reader["KOMPENSATION"].ToString();
                string Station_Tetrafunk = dataBase.Reader["TETRAFUNK"].ToString();
                string Station_Batterieanlagen = dataBase.Reader["BATTERIEANLAGEN"].ToString();
                string Station_Zugang = dataBase.Reader["ZUGANG"].ToString();
                string Station_SonstigerZugang = dataBase.Reader["SONSTIGER_ZUGANG"].ToString(); ;
                string Station_Eigentuemer = dataBase.Reader["EIGENTUEMER"].ToString();

                m_Station.m_Id = StationId;
                m_Station.m_Typ = Station_Typ;
                m_Station.m_Nummer = Station_Nummer;
                m_Station.m_Name = Station_Name;
                // Street and house number are joined with a space, so a record without a number
                // yields a trailing space, e.g. "Hauptweg ".
                m_Station.m_Strasse = Station_Strasse + " " + Station_HausNr;
                m_Station.m_Datum = Station_Datum;
                m_Station.m_Auftrag = Station_Auftrag;
                m_Station.m_HerstellNr = Station_Herstellnummer;
                m_Station.m_Kompensation = Station_Kompensation;
                m_Station.m_Tetrafunk = Station_Tetrafunk;
                m_Station.m_Batterieanlagen = Station_Batterieanlagen;
                m_Station.m_Zugang = Station_Zugang;
                m_Station.m_sonstigerZugang = Station_SonstigerZugang;                
                m_Station.m_Eigentuemer = Station_Eigentuemer;
            }
            // The reader is closed on the success path so the shared DBFactory can run the next
            // query of the same station.
            dataBase.Reader.Close();
            return true;
        }

        /// <summary>
        /// Station header values, all kept as text exactly as the reader's ToString returned them;
        /// every field starts empty so a missing row prints blank cells.
        /// </summary>
        class Station {
            public string m_Id;
            public string m_Typ;
            public string m_Name;
            public string m_Nummer;
            public string m_Strasse;
            public string m_Datum;
            public string m_Auftrag;
            public string m_HerstellNr;
            public string m_Kompensation;
            public string m_Tetrafunk;
            public string m_Batterieanlagen;
            public string m_Zugang;
            public string m_sonstigerZugang;
            public string m_Eigentuemer;
            public Station() {
                m_Id = "";
                m_Typ = "";
                m_Name = "";
                m_Nummer = "";
                m_Strasse = "";
                m_Datum = "";
                m_Auftrag = "";
                m_HerstellNr = "";
                m_Kompensation = "";
                m_Tetrafunk = "";
                m_Batterieanlagen = "";
                m_Zugang = "";
                m_sonstigerZugang = "";
                m_Eigentuemer = "";
            }
        }

        /// <summary>
        /// Loads every transformer row of the station into a fresh list; zero rows give an empty
        /// list and an empty table with only the header.
        /// </summary>
        private bool TrafosEinlesen(string StationId) {
            if (m_Trafos != null) {
                m_Trafos = null;
            }
            m_Trafos = new List<Trafo>();
            string sql = m_SQLTrafos.Replace("^Id", SqlText(StationId));
            DBFactory dataBase = m_FormHaupt.m_DB;
            if (!dataBase.SQLAbfrage(sql)) {
                return false;
            }
            // One Trafo per result row, in the order the configured SQL returns them, which is
            // also the row order in the report.
            while (dataBase.Reader.Read()) {

                string t_Nummer = dataBase.Reader["TRAFONR"].ToString();
                string t_Hersteller = dataBase.Reader["HERSTELLER"].ToString();
                string t_Baujahr = dataBase.Reader["BAUJAHR"].ToString();
                string t_Seriennummer = dataBase.Reader["NUMMER"].ToString();
                string t_Uk = dataBase.Reader["UK_WERT"].ToString();
                string t_Leistung = dataBase.Reader["LEISTUNG"].ToString();
                string t_Isoliermedium = dataBase.Reader["ISOLIERMEDIUM"].ToString();
                string t_Oelauffangwanne = dataBase.Reader["OELAUFFANGWANNE"].ToString();
                string t_SchalterartTrafoabgang = dataBase.Reader["SCHALTERART_TRAFOABGANG"].ToString();

                Trafo newTrafo = new Trafo();
                newTrafo.m_Nummer = t_Nummer;
                newTrafo.m_Hersteller = t_Hersteller;
                newTrafo.m_Baujahr = t_Baujahr;
                newTrafo.m_Seriennummer = t_Seriennummer;
                newTrafo.m_Uk = t_Uk;
                newTrafo.m_Leistung = t_Leistung;
                newTrafo.m_Isoliermedium = t_Isoliermedium;
                newTrafo.m_Oelauffangwanne = t_Oelauffangwanne;
                newTrafo.m_SchalterartTrafoabgang = t_SchalterartTrafoabgang;
                m_Trafos.Add(newTrafo);

            }
            dataBase.Reader.Close();
            return true;
        }

        /// <summary>
        /// One transformer row of the report; the field order matches the column order used in
        /// BerichtFuellen.
        /// </summary>
        class Trafo {
            public string m_Nummer;
            public string m_Hersteller;
            public string m_Baujahr;
            public string m_Seriennummer;
            public string m_Uk;
            public string m_Leistung;
            public string m_Isoliermedium;
            public string m_Oelauffangwanne;
            public string m_SchalterartTrafoabgang;
            public Trafo() {
                m_Nummer = "";
                m_Hersteller = "";
                m_Baujahr = "";
                m_Seriennummer = "";
                m_Uk = "";
                m_Leistung = "";
                m_Isoliermedium = "";
                m_Oelauffangwanne = "";
                m_SchalterartTrafoabgang = "";
            }
        }

        /// <summary>
        /// Loads the first MS switchgear row. Its ID_GUID must be read here because
        /// MSFelderEinlesen queries the bays by it.
        /// </summary>
        private bool MSAnlageEinlesen(string StationId) {
            if (m_MSAnlage != null) {
                m_MSAnlage = null;
            }
            m_MSAnlage = new MSAnlage();
            string sql = m_SQLMSAnlage.Replace("^Id", SqlText(StationId));
            DBFactory dataBase = m_FormHaupt.m_DB;
            if (!dataBase.SQLAbfrage(sql)) {
                return false;
            }
            if (dataBase.Reader.Read()) {

                // This id, not the station id, is the key of the bay query; without a row it stays
                // empty.
                string ms_id = dataBase.Reader["ID_GUID"].ToString();
                string ms_Hersteller = dataBase.Reader["HERSTELLER"].ToString();
                string ms_Baujahr = dataBase.Reader["BAUJAHR"].ToString();
                string ms_Seriennummer = dataBase.Reader["FABRIKATIONSNUMMER"].ToString();
                string ms_Isoliermedium = dataBase.Reader["ISOLIERUNGSART"].ToString();
                string ms_IsoliermediumLS = dataBase.Reader["ISOLIERUNGSART_SCHALTER"].ToString();

                m_MSAnlage.m_Id = ms_id;
                m_MSAnlage.m_Hersteller = ms_Hersteller;
                m_MSAnlage.m_Baujahr = ms_Baujahr;
                m_MSAnlage.m_Seriennummer = ms_Seriennummer;
                m_MSAnlage.m_Isoliermedium = ms_Isoliermedium;
                m_MSAnlage.m_IsoliermediumLeistungsschalter = ms_IsoliermediumLS;
            }
            dataBase.Reader.Close();
            return true;
        }

        class MSAnlage {
            public string m_Id;
            public string m_Hersteller;
            public string m_Baujahr;
            public string m_Seriennummer;
            public string m_Isoliermedium;
            public string m_IsoliermediumLeistungsschalter;
            public MSAnlage() {
                m_Id = "";
                m_Hersteller = "";
                m_Baujahr = "";
                m_Seriennummer = "";
                m_Isoliermedium = "";
                m_IsoliermediumLeistungsschalter = "";
            }
        }

        /// <summary>
        /// Must run after MSAnlageEinlesen because it uses m_MSAnlage.m_Id for ^Id; if no
        /// switchgear row was found, the query runs with an empty id.
        /// </summary>
        private bool MSFelderEinlesen() {
            if (m_MSFelder != null) {
                m_MSFelder = null;
            }
            m_MSFelder = new List<MSFeld>();
            // Returns false only before any MSAnlageEinlesen call in this instance, since that
            // method always leaves a fresh object behind.
            if (m_MSAnlage == null) {
                return false;
            }
            // The list was already replaced above, so a failure below still leaves an empty bay
            // list rather than the previous station's bays.
            string sql = m_SQLMSFelder.Replace("^Id", SqlText(m_MSAnlage.m_Id));
            DBFactory dataBase = m_FormHaupt.m_DB;
            if (!dataBase.SQLAbfrage(sql)) {
                return false;
            }
            while (dataBase.Reader.Read()) {

                string ms_Nummer = dataBase.Reader["NUMMER"].ToString();
                string ms_Bezeichnung = dataBase.Reader["BEZEICHNUNG"].ToString();
                string ms_Funktion = dataBase.Reader["FUNKTION"].ToString();
                // Device flags are read as numbers through IntAusString: empty gives int.MinValue,
                // non-numeric text gives 0, e.g. "1" → 1. BerichtFuellen checks each with "> 0",
                // so both empty and 0 print an unticked box.
                int ms_Erdungsschalter = IntAusString(dataBase.Reader["ERDUNGSSCHALTER"].ToString().Trim());

                int ms_Lasttrennschalter = IntAusString(dataBase.Reader["LASTTRENNSCHALTER"].ToString().Trim());

                int ms_LasttrennerSicherung = IntAusString(dataBase.Reader["LASTTRENNERSICHERUNG"].ToString().Trim());

                int ms_Leistungsschalter = IntAusString(dataBase.Reader["LEISTUNGSSCHALTER"].ToString().Trim());                
                
                string ms_Zustand = dataBase.Reader["ZUSTAND"].ToString().Trim();
                
                int ms_KurzschlussAnzeiger = IntAusString(dataBase.Reader["KURZSCHLUSSANZEIGER"].ToString().Trim());
                
                int ms_Fernuebertragen = IntAusString(dataBase.Reader["FERNUEBERTRAGEN"].ToString().Trim());
                
                int ms_Spannungsanzeige = IntAusString(dataBase.Reader["SPANNUNGSANZEIGE"].ToString().Trim());
                
                // The measuring-bay flag is derived from the function text, not from a column:
                // "messfeld" or " MessFeld " give 1, anything else 0.
                int ms_Messfeld = 0;
                if (ms_Funktion.ToUpper().Trim() == "MESSFELD") {
                    ms_Messfeld = 1;
                }
               
                
                
                MSFeld newFeld = new MSFeld();
                newFeld.m_Nummer = ms_Nummer;
                newFeld.m_Bezeichnung = ms_Bezeichnung;
                newFeld.m_Funktion = ms_Funktion;
                newFeld.m_Erdungsschalter = ms_Erdungsschalter;
                newFeld.m_Lasttrennschalter = ms_Lasttrennschalter;
                newFeld.m_LasttrennerSicherung = ms_LasttrennerSicherung;
                newFeld.m_Leistungsschalter = ms_Leistungsschalter;
                newFeld.m_KurzschlussAnzeiger = ms_KurzschlussAnzeiger;
                newFeld.m_Fernuebertragen = ms_Fernuebertragen;
                newFeld.m_Spannungsanzeige = ms_Spannungsanzeige;
                newFeld.m_Messfeld = ms_Messfeld;
                newFeld.m_Zustand = ms_Zustand;
                m_MSFelder.Add(newFeld);
            }
            dataBase.Reader.Close();
            return true;
        }
        /// <summary>
        /// One MS bay; the int members hold the IntAusString results and become check boxes in the
        /// report.
        /// </summary>
        class MSFeld {
            public string m_Nummer;
            public string m_Bezeichnung;
            public string m_Funktion;
            public int m_Erdungsschalter;
            public int m_Lasttrennschalter;
            public int m_LasttrennerSicherung;
            public int m_Leistungsschalter;
            public string m_Zustand;
            public int m_KurzschlussAnzeiger;
            public int m_Fernuebertragen;
            public int m_Spannungsanzeige;
            public int m_Messfeld;
            
            public MSFeld() {
                m_Nummer = "";
                m_Bezeichnung = "";
                m_Funktion = "";
                m_Erdungsschalter = 0;
                m_Lasttrennschalter = 0;
                m_LasttrennerSicherung = 0;
                m_Leistungsschalter = 0;
                m_KurzschlussAnzeiger = 0;
                m_Fernuebertragen = 0;
                m_Spannungsanzeige = 0;
                m_Messfeld = 0;
            }
        }

        /// <summary>
        /// Loads all low-voltage switchgear rows of the station; each row becomes one line of the
        /// "Niederspannungsanlagen" table.
        /// </summary>
        private bool NSAnlageEinlesen(string StationId) {
            if (m_NSAnlagen != null) {
                m_NSAnlagen = null;
            }
            m_NSAnlagen = new List<NSAnlage>();

            string sql = m_SQLNSAnlage.Replace("^Id", SqlText(StationId));
            DBFactory dataBase = m_FormHaupt.m_DB;
            if (!dataBase.SQLAbfrage(sql)) {
                return false;
            }
            while (dataBase.Reader.Read()) {

                string ns_id = dataBase.Reader["ID_GUID"].ToString();
                string ns_Hersteller = dataBase.Reader["HERSTELLER"].ToString();
                string ns_Typ = dataBase.Reader["TYP"].ToString();
                string ns_Seriennummer = dataBase.Reader["FABRIKATIONSNUMMER"].ToString();
                string ns_Baujahr = dataBase.Reader["BAUJAHR"].ToString();
                // Fuse counts per NH size go through IntAusString, so a blank cell prints empty
                // via Anzahl, while "?" would print "0".
                int ns_NH0 = IntAusString(dataBase.Reader["ANZAHL_NH0"].ToString().Trim());
                int ns_NH00 = IntAusString(dataBase.Reader["ANZAHL_NH00"].ToString().Trim());
                int ns_NH000 = IntAusString(dataBase.Reader["ANZAHL_NH000"].ToString().Trim());
                int ns_NH1 = IntAusString(dataBase.Reader["ANZAHL_NH1"].ToString().Trim());
                int ns_NH2 = IntAusString(dataBase.Reader["ANZAHL_NH2"].ToString().Trim());
                string ns_kupplung = dataBase.Reader["KUPPLUNGSFELD"].ToString();
                string ns_vsam = dataBase.Reader["VERLAENGERTE_SAMMELSCHIENE"].ToString();
                // Unlike the other counts, this value is not trimmed before parsing.
                int ns_Anzahl = IntAusString(dataBase.Reader["ANZAHL_ABGAENGE"].ToString());

                NSAnlage newNSAnlage = new NSAnlage();
                
                newNSAnlage.m_Id = ns_id;
                newNSAnlage.m_Hersteller = ns_Hersteller;
                newNSAnlage.m_Typ = ns_Typ;
                newNSAnlage.m_Seriennummer = ns_Seriennummer;
                newNSAnlage.m_Baujahr = ns_Baujahr;
                newNSAnlage.m_AnzahlNH0 = ns_NH0;
                newNSAnlage.m_AnzahlNH00 = ns_NH00;
                newNSAnlage.m_AnzahlNH000 = ns_NH000;
                newNSAnlage.m_AnzahlNH1 = ns_NH1;
                newNSAnlage.m_AnzahlNH2 = ns_NH2;
                newNSAnlage.m_Kupplungsfeld = ns_kupplung;
                newNSAnlage.m_VerlaengerteSammelschiene = ns_vsam;
                newNSAnlage.m_AnzahlAbgaenge = ns_Anzahl;
                m_NSAnlagen.Add(newNSAnlage);
                
            }
            dataBase.Reader.Close();
            return true;
        }
        /// <summary>
        /// One low-voltage switchgear; the counts start at 0 but are always overwritten from the
        /// row.
        /// </summary>
        class NSAnlage {
            public string m_Id;
            public string m_Hersteller;
            public string m_Typ;
            public string m_Seriennummer;
            public string m_Baujahr;
            public int m_AnzahlNH0;
            public int m_AnzahlNH00;
            public int m_AnzahlNH000;
            public int m_AnzahlNH1;
            public int m_AnzahlNH2;
            public string m_Kupplungsfeld;
            public string m_VerlaengerteSammelschiene;
            public int m_AnzahlAbgaenge;
            public NSAnlage() {
                m_Id = "";
                m_Hersteller = "";
                m_Typ = "";
                m_Seriennummer = "";
                m_Baujahr = "";
                m_AnzahlNH0 = 0;
                m_AnzahlNH00 = 0;
                m_AnzahlNH000 = 0;
                m_AnzahlNH1 = 0;
                m_AnzahlNH2 = 0;
                m_Kupplungsfeld = "";
                m_VerlaengerteSammelschiene = "";
                m_AnzahlAbgaenge = 0;
            }
        }

        /// <summary>
        /// Loads the circuit breakers of the station by the station id.
        /// </summary>
        private bool SchalterEinlesen(string StationId) {
            if (m_Schalter != null) {
                m_Schalter = null;
            }
            m_Schalter = new List<Schalter>();
                // The check only passes after NSAnlageEinlesen has run, which ties this call to
                // that order in BerichtErzeugen.
                if (m_NSAnlagen == null) {
                return false;
            }     

            string sql = m_SQLSchalter.Replace("^Id", SqlText(StationId));
            DBFactory dataBase = m_FormHaupt.m_DB;
            if (!dataBase.SQLAbfrage(sql)) {
                return false;
            }
            while (dataBase.Reader.Read()) {

                string schalter_Hersteller = dataBase.Reader["HERSTELLER"].ToString();
                string schalter_Typ = dataBase.Reader["TYP"].ToString();

                Schalter newSchalter = new Schalter();
                newSchalter.m_Hersteller = schalter_Hersteller;
                newSchalter.m_Typ = schalter_Typ;
                m_Schalter.Add(newSchalter);
            }
            dataBase.Reader.Close();
            return true;
        }
        class Schalter {
            public string m_Hersteller;
            public string m_Typ;
            public Schalter() {
                m_Hersteller = "";
                m_Typ = "";
            }
        }

        /// <summary>
        /// Builds a fixed grid of defect entries per topic and fills it from the first row of the
        /// defect query. The grid has 13 + 9 + 14 + 8 + 8 + 4 + 4 = 60 entries and 7 remark
        /// entries, and exists even when the query returns no row, so the report always shows every
        /// position.
        /// </summary>
        private bool MaengelEinlesen(string StationId) {
            if (m_Maengel != null) {
                m_Maengel = null;
            }
            m_Maengel = new List<Mangel>();
            if (m_Maengelbemerkungen != null) {
                m_Maengelbemerkungen = null;
            }
            m_Maengelbemerkungen = new List<Maengelbemerkung>();

            // Both tokens are replaced even when an id is empty. A null id comes back as null from
            // SqlText, and string.Replace with a null new value removes the token.
            string sql = m_SQLMaengel.Replace("^IdStation", SqlText(StationId));

            // m_IdPruefung is filled only in batch mode; otherwise "" replaces the token.
            sql = sql.Replace("^IdPruefung", SqlText(m_IdPruefung));
            

            DBFactory dataBase = m_FormHaupt.m_DB;
            if (!dataBase.SQLAbfrage(sql)) {
                return false;
            }
            
            //Initialisierung der Einträge

            //Türen
            string thema = "Türen";
            // The position counts per topic must match the column names the query delivers, since
            // each position reads three columns by name below.
            int maxPos = 13;
            for (int i = 1; i <= maxPos; i++) {
                Mangel newMangel = new Mangel();
                newMangel.m_Thema = thema;
                newMangel.m_Pos = i;
                newMangel.m_InOrdnung = "";
                newMangel.m_BehebungDurch = "";
                newMangel.m_BehebungBis = "";
                m_Maengel.Add(newMangel);
            }
            Maengelbemerkung newMaengelbemerkungTueren = new Maengelbemerkung();
            newMaengelbemerkungTueren.m_Thema = thema;
            newMaengelbemerkungTueren.m_Bemerkungen = "";
            m_Maengelbemerkungen.Add(newMaengelbemerkungTueren);

            //Gebäude
            thema = "Gebäude";
            maxPos = 9;
            for (int i = 1; i <= maxPos; i++) {
                Mangel newMangel = new Mangel();
                newMangel.m_Thema = thema;
                newMangel.m_Pos = i;
                newMangel.m_InOrdnung = "";
                newMangel.m_BehebungDurch = "";
                newMangel.m_BehebungBis = "";
                m_Maengel.Add(newMangel);
            }
            Maengelbemerkung newMaengelbemerkungGeb = new Maengelbemerkung();
            newMaengelbemerkungGeb.m_Thema = thema;
            newMaengelbemerkungGeb.m_Bemerkungen = "";
            m_Maengelbemerkungen.Add(newMaengelbemerkungGeb);

            //Mittelspannung
            thema = "Mittelspannung";
            maxPos = 14;
            for (int i = 1; i <= maxPos; i++) {
                Mangel newMangel = new Mangel();
                newMangel.m_Thema = thema;
                newMangel.m_Pos = i;
                newMangel.m_InOrdnung = "";
                newMangel.m_BehebungDurch = "";
                newMangel.m_BehebungBis = "";
                m_Maengel.Add(newMangel);
            }
            Maengelbemerkung newMaengelbemerkungMS = new Maengelbemerkung();
            newMaengelbemerkungMS.m_Thema = thema;
            newMaengelbemerkungMS.m_Bemerkungen = "";
            m_Maengelbemerkungen.Add(newMaengelbemerkungMS);


            //Trafo
            thema = "Trafo";
            maxPos = 8;
            for (int i = 1; i <= maxPos; i++) {
                Mangel newMangel = new Mangel();
                newMangel.m_Thema = thema;
                newMangel.m_Pos = i;
                newMangel.m_InOrdnung = "";
                newMangel.m_BehebungDurch = "";
                newMangel.m_BehebungBis = "";
                m_Maengel.Add(newMangel);
            }
            Maengelbemerkung newMaengelbemerkungTrafo = new Maengelbemerkung();
            newMaengelbemerkungTrafo.m_Thema = thema;
            newMaengelbemerkungTrafo.m_Bemerkungen = "";
            m_Maengelbemerkungen.Add(newMaengelbemerkungTrafo);


            //Niederspannung
            thema = "Niederspannung";
            maxPos = 8;
            for (int i = 1; i <= maxPos; i++) {
                Mangel newMangel = new Mangel();
                newMangel.m_Thema = thema;
                newMangel.m_Pos = i;
                newMangel.m_InOrdnung = "";
                newMangel.m_BehebungDurch = "";
                newMangel.m_BehebungBis = "";
                m_Maengel.Add(newMangel);
            }
            Maengelbemerkung newMaengelbemerkungNS = new Maengelbemerkung();
            newMaengelbemerkungNS.m_Thema = thema;
            newMaengelbemerkungNS.m_Bemerkungen = "";
            m_Maengelbemerkungen.Add(newMaengelbemerkungNS);

            //Dokumentation
            thema = "Dokumentation";
            maxPos = 4;
            for (int i = 1; i <= maxPos; i++) {
                Mangel newMangel = new Mangel();
                newMangel.m_Thema = thema;
                newMangel.m_Pos = i;
                newMangel.m_InOrdnung = "";
                newMangel.m_BehebungDurch = "";
                newMangel.m_BehebungBis = "";
                m_Maengel.Add(newMangel);
            }
            Maengelbemerkung newMaengelbemerkungDoku = new Maengelbemerkung();
            newMaengelbemerkungDoku.m_Thema = thema;
            newMaengelbemerkungDoku.m_Bemerkungen = "";
            m_Maengelbemerkungen.Add(newMaengelbemerkungDoku);


            //Tests
            thema = "Test";
            maxPos = 4;
            for (int i = 1; i <= maxPos; i++) {
                Mangel newMangel = new Mangel();
                newMangel.m_Thema = thema;
                newMangel.m_Pos = i;
                newMangel.m_InOrdnung = "";
                newMangel.m_BehebungDurch = "";
                newMangel.m_BehebungBis = "";
                m_Maengel.Add(newMangel);
            }
            Maengelbemerkung newMaengelbemerkungTest = new Maengelbemerkung();
            newMaengelbemerkungTest.m_Thema = thema;
            newMaengelbemerkungTest.m_Bemerkungen = "";
            m_Maengelbemerkungen.Add(newMaengelbemerkungTest);



            
            
            //Einlesen
            if (dataBase.Reader.Read()) {

                //Türen, Gebäude, MS, Trafo, NS, Doku, Tests
                foreach (Mangel mangel in m_Maengel) {
                    // Positions are padded to two digits to build column names: position 7 gives
                    // "07" and reads MAENGEL_TUEREN_07, MAENGEL_TUEREN_07_BEHEBUNG_VON and
                    // MAENGEL_TUEREN_07_BEHEBUNG_BIS; position 13 stays "13".
                    string pos = "";
                    // Padding to one leading zero only covers positions below 100, which the fixed
                    // counts (at most 14) keep.
                    if (mangel.m_Pos < 10) {
                        pos = "0";
                    }
                    pos = pos + mangel.m_Pos.ToString();

                    // Each entry matches exactly one of these topic checks, and the topic text
                    // picks the column prefix: Türen→TUEREN, Gebäude→GEB, Mittelspannung→MS,
                    // Trafo→TRAFO, Niederspannung→NS, Dokumentation→DOKU, Test→TEST.
                    if (mangel.m_Thema == "Türen") {
                        mangel.m_InOrdnung = dataBase.Reader["MAENGEL_TUEREN_" + pos].ToString();
                        mangel.m_BehebungDurch = dataBase.Reader["MAENGEL_TUEREN_" + pos + "_BEHEBUNG_VON"].ToString();
                        mangel.m_BehebungBis = dataBase.Reader["MAENGEL_TUEREN_" + pos + "_BEHEBUNG_BIS"].ToString();
                    }
                    if (mangel.m_Thema == "Gebäude") {
                        mangel.m_InOrdnung = dataBase.Reader["MAENGEL_GEB_" + pos].ToString();
                        mangel.m_BehebungDurch = dataBase.Reader["MAENGEL_GEB_" + pos + "_BEHEBUNG_VON"].ToString();
                        mangel.m_BehebungBis = dataBase.Reader["MAENGEL_GEB_" + pos + "_BEHEBUNG_BIS"].ToString();
                    }
                    if (mangel.m_Thema == "Mittelspannung") {
                        mangel.m_InOrdnung = dataBase.Reader["MAENGEL_MS_" + pos].ToString();
                        mangel.m_BehebungDurch = dataBase.Reader["MAENGEL_MS_" + pos + "_BEHEBUNG_VON"].ToString();
                        mangel.m_BehebungBis = dataBase.Reader["MAENGEL_MS_" + pos + "_BEHEBUNG_BIS"].ToString();
                    }
                    if (mangel.m_Thema == "Trafo") {
                        mangel.m_InOrdnung = dataBase.Reader["MAENGEL_TRAFO_" + pos].ToString();
                        mangel.m_BehebungDurch = dataBase.Reader["MAENGEL_TRAFO_" + pos + "_BEHEBUNG_VON"].ToString();
                        mangel.m_BehebungBis = dataBase.Reader["MAENGEL_TRAFO_" + pos + "_BEHEBUNG_BIS"].ToString();
                    }
                    if (mangel.m_Thema == "Niederspannung") {
                        mangel.m_InOrdnung = dataBase.Reader["MAENGEL_NS_" + pos].ToString();
                        mangel.m_BehebungDurch = dataBase.Reader["MAENGEL_NS_" + pos + "_BEHEBUNG_VON"].ToString();
                        mangel.m_BehebungBis = dataBase.Reader["MAENGEL_NS_" + pos + "_BEHEBUNG_BIS"].ToString();
                    }
                    if (mangel.m_Thema == "Dokumentation") {
                        mangel.m_InOrdnung = dataBase.Reader["MAENGEL_DOKU_" + pos].ToString();
                        mangel.m_BehebungDurch = dataBase.Reader["MAENGEL_DOKU_" + pos + "_BEHEBUNG_VON"].ToString();
                        mangel.m_BehebungBis = dataBase.Reader["MAENGEL_DOKU_" + pos + "_BEHEBUNG_BIS"].ToString();
                    }
                    if (mangel.m_Thema == "Test") {
                        mangel.m_InOrdnung = dataBase.Reader["MAENGEL_TEST_" + pos].ToString();
                        mangel.m_BehebungDurch = dataBase.Reader["MAENGEL_TEST_" + pos + "_BEHEBUNG_VON"].ToString();
                        mangel.m_BehebungBis = dataBase.Reader["MAENGEL_TEST_" + pos + "_BEHEBUNG_BIS"].ToString();
                    }
                }


                // Each topic's free-text remark comes from a single column <PREFIX>_BEMERKUNGEN of
                // the same row.
                foreach (Maengelbemerkung maengelbem in m_Maengelbemerkungen) {
                    if (maengelbem.m_Thema == "Türen") {
                        maengelbem.m_Bemerkungen = dataBase.Reader["MAENGEL_TUEREN_BEMERKUNGEN"].ToString();
                    }
                    if (maengelbem.m_Thema == "Gebäude") {
                        maengelbem.m_Bemerkungen = dataBase.Reader["MAENGEL_GEB_BEMERKUNGEN"].ToString();
                    }
                    if (maengelbem.m_Thema == "Mittelspannung") {
                        maengelbem.m_Bemerkungen = dataBase.Reader["MAENGEL_MS_BEMERKUNGEN"].ToString();
                    }
                    if (maengelbem.m_Thema == "Trafo") {
                        maengelbem.m_Bemerkungen = dataBase.Reader["MAENGEL_TRAFO_BEMERKUNGEN"].ToString();
                    }
                    if (maengelbem.m_Thema == "Niederspannung") {
                        maengelbem.m_Bemerkungen = dataBase.Reader["MAENGEL_NS_BEMERKUNGEN"].ToString();
                    }
                    if (maengelbem.m_Thema == "Dokumentation") {
                        maengelbem.m_Bemerkungen = dataBase.Reader["MAENGEL_DOKU_BEMERKUNGEN"].ToString();
                    }
                    if (maengelbem.m_Thema == "Test") {
                        maengelbem.m_Bemerkungen = dataBase.Reader["MAENGEL_TEST_BEMERKUNGEN"].ToString();
                    }
                }

                    

            }

            dataBase.Reader.Close();
            return true;
        }

        /// <summary>
        /// One checklist position of a topic: its state text and who fixes it by when, all taken as
        /// text from the query.
        /// </summary>
        class Mangel {
            public string m_Thema;
            public int m_Pos;            
            public string m_InOrdnung;
            public string m_BehebungDurch;            
            public string m_BehebungBis;            
            public Mangel() {
                m_Thema = "";
                m_Pos = 0;
                m_InOrdnung = "";
                m_BehebungDurch = "";
                m_BehebungBis = "";
            }
        }

        /// <summary>
        /// The free-text remark of one topic; BerichtFuellen uses these entries to drive one table
        /// per topic, in the order they were added.
        /// </summary>
        class Maengelbemerkung {
            public string m_Thema;
            public string m_Bemerkungen;
        public Maengelbemerkung() {
                m_Thema = "";
                m_Bemerkungen = "";
            }
        }

        /// <summary>
        /// Reads the measurements of the first row of the measuring query; with no row, every value
        /// stays empty and prints as an empty cell.
        /// </summary>
        private bool MessenEinlesen(string StationId) {
            if (m_Messwerte != null) {
                m_Messwerte = null;
            }
            m_Messwerte = new Messwerte();

            string sql = m_SQLMessen.Replace("^IdStation", SqlText(StationId));

            sql = sql.Replace("^IdPruefung", SqlText(m_IdPruefung));


            DBFactory dataBase = m_FormHaupt.m_DB;
            if (!dataBase.SQLAbfrage(sql)) {
                return false;
            }
            //Einlesen
            if (dataBase.Reader.Read()) {

                // All values stay text; Einheit adds the unit only when printing, so the query
                // must deliver the plain number.
                m_Messwerte.m_RE = dataBase.Reader["MESSEN_RE_WERT"].ToString();

                m_Messwerte.m_ZSchl_L1 = dataBase.Reader["MESSEN_ZSCHL_L1_WERT"].ToString();
                m_Messwerte.m_ZSchl_L2 = dataBase.Reader["MESSEN_ZSCHL_L2_WERT"].ToString();
                m_Messwerte.m_ZSchl_L3 = dataBase.Reader["MESSEN_ZSCHL_L3_WERT"].ToString();

                m_Messwerte.m_Ik_L1 = dataBase.Reader["MESSEN_IK_L1_WERT"].ToString();
                m_Messwerte.m_Ik_L2 = dataBase.Reader["MESSEN_IK_L2_WERT"].ToString();
                m_Messwerte.m_Ik_L3 = dataBase.Reader["MESSEN_IK_L3_WERT"].ToString();

                m_Messwerte.m_U_L1 = dataBase.Reader["MESSEN_SPANNUNGEN_L1_PEN_WERT"].ToString();
                m_Messwerte.m_U_L2 = dataBase.Reader["MESSEN_SPANNUNGEN_L2_PEN_WERT"].ToString();
                m_Messwerte.m_U_L3 = dataBase.Reader["MESSEN_SPANNUNGEN_L3_PEN_WERT"].ToString();

                m_Messwerte.m_I_L1 = dataBase.Reader["MESSEN_STROEME_L1_WERT"].ToString();
                m_Messwerte.m_I_L2 = dataBase.Reader["MESSEN_STROEME_L2_WERT"].ToString();
                m_Messwerte.m_I_L3 = dataBase.Reader["MESSEN_STROEME_L3_WERT"].ToString();

                m_Messwerte.m_Bemerkungen = dataBase.Reader["MESSEN_BEMERKUNGEN"].ToString();
            }

            dataBase.Reader.Close();
            return true;
        }

        /// <summary>
        /// Earth resistance, loop impedance, short-circuit current, voltage and current per phase
        /// L1 to L3, plus a remark; all start empty.
        /// </summary>
        class Messwerte {
            public string m_RE;

            public string m_ZSchl_L1;
            public string m_ZSchl_L2;
            public string m_ZSchl_L3;

            public string m_Ik_L1;
            public string m_Ik_L2;
            public string m_Ik_L3;

            public string m_U_L1;
            public string m_U_L2;
            public string m_U_L3;

            public string m_I_L1;
            public string m_I_L2;
            public string m_I_L3;

            public string m_Bemerkungen;
            public Messwerte() {
                m_RE = "";

                m_ZSchl_L1 = "";
                m_ZSchl_L2 = "";
                m_ZSchl_L3 = "";

                m_Ik_L1 = "";
                m_Ik_L2 = "";
                m_Ik_L3 = "";

                m_U_L1 = "";
                m_U_L2 = "";
                m_U_L3 = "";

                m_I_L1 = "";
                m_I_L2 = "";
                m_I_L3 = "";

                m_Bemerkungen = "";
            }
        }



        /// <summary>
        /// Interactive constructor without progress output; the test date is the current time and
        /// no log is attached.
        /// </summary>
        public StromStationBericht(FormHaupt FormHaupt, string AllgemeinerParameter) {

            // On an empty path the constructor returns before m_FormHaupt is set, which Ausfuehren
            // detects and then does nothing.
            if (string.IsNullOrEmpty(AllgemeinerParameter.Trim())) {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte geben Sie einen Pfad für die Allgemeinen Parameter an (z.B. Parameter > Bericht)!", new object[] {}));
                return;
            }

            m_AllgemeinerParameter = AllgemeinerParameter;
            m_FormHaupt = FormHaupt;
            m_Ausgabe = null;
            m_Trafos = new List<Trafo>();

            m_SQLStation = "";
            m_SQLTrafos = "";
            m_TemplateName = "Strom-Stationen-Bericht";
            m_DatumEintragen = false;
            m_Angekreuzt = "þ";
            m_Angekreuzt = "ý";
            m_Leer = "o";
            m_fgKaestchen = true;
            m_fgWordSchliessen = true;
            // Interactive runs date the report with the current time; it ends up in the file name
            // and, if enabled, in the Prüfung table.
            m_Pruefung = DateTime.Now;
            m_Pruefer = "";
            m_Art = "";
            m_IdStation = "";
            m_IdPruefung = "";
                        m_UnterschriftPfad = "";
            m_PDFTempPfad = "";
            m_PDFDokuPfad = "";
        }

        /// <summary>
        /// Batch constructor: takes the station, test data, signature image and log from the caller
        /// and does no check on the parameter path.
        /// </summary>
        public StromStationBericht(FormHaupt FormHaupt, string AllgemeinerParameter, DateTime Pruefung, string Pruefer, string Art, string IdStation, string IdPruefung, string UnterschriftPfad, Log log) {
            m_AllgemeinerParameter = AllgemeinerParameter;
            m_FormHaupt = FormHaupt;
            m_Ausgabe = null;
            m_Trafos = new List<Trafo>();

            m_SQLStation = "";
            m_SQLTrafos = "";
            m_TemplateName = "Strom-Stationen-Bericht";
            m_DatumEintragen = false;
            m_Angekreuzt = "þ";
            m_Angekreuzt = "ý";
            m_Leer = "o";
            m_fgKaestchen = true;
            m_fgWordSchliessen = true;
            m_Pruefung = Pruefung;
            m_Pruefer = Pruefer;
            m_Art = Art;
            m_IdStation = IdStation;
            m_IdPruefung = IdPruefung;
            m_Log = log;
            m_UnterschriftPfad = UnterschriftPfad;
            m_PDFTempPfad = "";
            m_PDFDokuPfad = "";
        }

        /// <summary>
        /// Interactive constructor that also reports each finished report into the given TextBox.
        /// </summary>
        public StromStationBericht(FormHaupt FormHaupt, string AllgemeinerParameter, TextBox Ausgabe) {
            if (string.IsNullOrEmpty(AllgemeinerParameter.Trim())) {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte geben Sie einen Pfad für die Allgemeinen Parameter an (z.B. Parameter > Bericht)!",new object[] { }));
                return;
            }

            m_AllgemeinerParameter = AllgemeinerParameter;
            m_Ausgabe = Ausgabe;
            m_FormHaupt = FormHaupt;
            m_Trafos = new List<Trafo>();

            m_SQLStation = "";
            m_SQLTrafos = "";
            m_TemplateName = "Strom-Stationen-Bericht";
            m_DatumEintragen = false;
            m_Angekreuzt = "þ";
            m_Angekreuzt = "ý";
            m_Leer = "o";
            m_fgKaestchen = true;
            m_fgWordSchliessen = true;
            m_Pruefung = DateTime.Now;
            m_Pruefer = "";
            m_Art = "";
            m_IdStation = "";
            m_IdPruefung = "";
            m_UnterschriftPfad = "";
            m_PDFTempPfad = "";
            m_PDFDokuPfad = "";
        }

        /// <summary>
        /// Registers the temporary PDF in the document database and copies it into the document
        /// folder. It needs m_Station and m_PDFTempPfad from the current BerichtErzeugen call.
        /// </summary>
        private bool PDFUebertragen() {

            string tableName = "Strom > Mittelspannung > Stationen";
            string udvBezeichner = string.Format("[Strom-Station: {0}]", m_Station.m_Nummer);
            // The file name depends only on station number and test day, e.g. number "4711" gives
            // "StromStationenBericht_4711_<yyyy-MM-dd>.pdf", so a second report of the same day
            // replaces the first.
            string dateiname = string.Format("StromStationenBericht_{0}_{1}.pdf", m_Station.m_Nummer, m_Pruefung.ToString("yyyy-MM-dd"));
            string dokuBezeichnung = string.Format("Stationsbericht vom {0}", m_Pruefung.ToString("dd.MM.yyyy"));

            // The target lies directly in the document folder of the main form, under the same
            // file name that the database entry records.
            m_PDFDokuPfad = Path.Combine(m_FormHaupt.m_DokuVwgOrdner, dateiname);

            //SQLs vorbereiten
            List<string> dokuSQLs = new List<string>();
            //Eintrag löschen, falls schon vorhanden
            dokuSQLs.Add(string.Format("DELETE FROM T_Dokumente WHERE DateiName = '{0}' AND UDVSchluesselFeld = 'ID_GUID' AND UDVSchluesselWert = '{1}' AND UDVTabId = '{2}' AND UDVBezeichnerPfad = '{3}'", SqlText(dateiname), SqlText(m_Station.m_Id), SqlText(tableName), SqlText(udvBezeichner)));
            //Eintrag neu erstellen
            dokuSQLs.Add(string.Format("INSERT INTO T_Dokumente (Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,ErstelltAm) VALUES ('{0}','{1}','ID_GUID', '{2}','{3}','{4}',{5})", SqlText(dokuBezeichnung), SqlText(dateiname), SqlText(m_Station.m_Id), SqlText(tableName), SqlText(udvBezeichner), AccessSQLAusDateTime(DateTime.Now)));

            //SQLs ausführen
            if (!DokuDBSQLsAusfuehren(dokuSQLs)) {
                // Deleting any entry with the same file name and key before inserting keeps one
                // entry per station and day; both statements run in one transaction in
                // DokuDBSQLsAusfuehren.
                if (m_Log != null) {
                    m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Bericht konnte nicht in DokuVwg eingetragen werden!", new object[] { }));
                }
                return false;
            }

            try {
                // Runs only after the database transaction was committed; overwrite is true so an
                // existing file of the same name is replaced.
                File.Copy(m_PDFTempPfad, m_PDFDokuPfad, true);
            } catch (Exception ex) {
                if (m_Log != null) {
                    m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Datei konnte nicht in DokuVwg kopiert werden! Ausnahme:\r\n\r\n{0}\r\n", ex.ToString()));
                }
                return false;
            }

            return true;
        }


        /// <summary>
        /// Same rule as IntAusString for doubles: empty or blank text gives Double.MinValue,
        /// non-numeric text gives 0 because TryParse sets its out value to 0 on failure.
        /// </summary>
        private double DoubleAusString(string s) {
            double v = Double.MinValue;
            if (!string.IsNullOrEmpty(s.Trim())) {
                Double.TryParse(s, out v);
            }
            return v;
        }
        /// <summary>
        /// Empty or blank text gives int.MinValue, which Anzahl prints as an empty cell; "abc"
        /// gives 0 and "12" gives 12.
        /// </summary>
        private int IntAusString(string s) {
            int v = int.MinValue;
            if (!string.IsNullOrEmpty(s.Trim())) {
                int.TryParse(s, out v);
            }
            return v;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside '...' in SQL text, e.g. "Nord'1" becomes
        /// "Nord''1"; null stays null.
        /// </summary>
        private string SqlText(string s) {
            if (s == null) {
                return null;
            }
            return s.Replace("'", "''");
        }

        /// <summary>
        /// Runs the statements in order within one transaction of the document database. The first
        /// failing statement is logged with its text, the transaction is rolled back and false
        /// returned; otherwise it is committed.
        /// </summary>
        private bool DokuDBSQLsAusfuehren(List<string> SQLs) {

            m_FormHaupt.m_DBDoku.TransaktionBeginnen();
            foreach (string sql in SQLs) {
                if (!m_FormHaupt.m_DBDoku.SQLAktion(sql)) {
                    if (m_Log != null) {
                        m_Log.Eintrag(Log.Wichtigkeit.Mittel, "      \t  Bericht konnte nicht in die DokuVwg geschrieben werden! SQL:\r\n\r\n" + sql + "\r\n");
                    }
                    m_FormHaupt.m_DBDoku.TransaktionAbbrechen();
                    return false;
                }
            }
            m_FormHaupt.m_DBDoku.TransaktionBeenden();
            return true;
        }

        /// <summary>
        /// Produces an Access date literal with the date part only, e.g. CDATE('yyyy-MM-dd');
        /// DateTime.MinValue is written as NULL.
        /// </summary>
        private string AccessSQLAusDateTime(DateTime dt) {
            if (dt != DateTime.MinValue) {
                return "CDATE('" + dt.ToString("yyyy-MM-dd") + "')";
            }
            else {
                return "NULL";
            }
        }

        /// <summary>
        /// Erzeugt den Stationsbericht: liest die Parameter (SQLs, Vorlage, Word schliessen, Datum eintragen), dann je
        /// Station (Stapelbetrieb: m_IdStation; sonst die markierten Stationen im Hauptfenster, Spalte ID_GUID) ihre Daten,
        /// füllt ein Dokument aus der Word-Vorlage, speichert es als PDF und legt es in der Dokumentenverwaltung ab.
        /// </summary>
        public bool Ausfuehren() {
            // Der Konstruktor kehrt bei leerem Parameterpfad vor jeder Zuweisung zurück.
            if (m_FormHaupt == null) {
                return false;
            }

            // Parameter
            if (!GibStationSQL() || !GibTrafosSQL() || !GibMSAnlageSQL() || !GibMSFelderSQL() || !GibNSAnlageSQL() || !GibSchalterSQL()
                || !GibMaengelSQL() || !GibMessenSQL() || !GibTemplateName() || !GibWordSchliessen() || !GibDatumParameter()) {
                // The checks short-circuit, so the first missing parameter stops the run and later
                // parameters are not read.
                return false;
            }

            // Stationen
            List<string> stationIds = new List<string>();
            // In batch mode exactly one station is processed and the grid is not consulted.
            if (!string.IsNullOrEmpty(m_IdStation)) {
                stationIds.Add(m_IdStation);
            }
            else {
                // Station ids come from the ID_GUID column of the selected grid rows; without that
                // column the run ends after the message from SpaltenIndex.
                int spalte = SpaltenIndex(m_FormHaupt.m_DataGrid, "ID_GUID", true);
                if (spalte == -1) {
                    return false;
                }
                foreach (DataGridViewRow zeile in m_FormHaupt.m_DataGrid.SelectedRows) {
                    // Empty cells are skipped rather than counted, so a selection with only blank
                    // ids ends in the "mark at least one station" message.
                    string id = Convert.ToString(zeile.Cells[spalte].Value).Trim();
                    if (id != "") {
                        stationIds.Add(id);
                    }
                }
                if (stationIds.Count == 0) {
                    SYVELIO.MeldungsFenster.Zeigen("Bitte markieren Sie mindestens eine Station!");
                    return false;
                }
            }

            // Vorlage: Name aus dem Parameter, ohne Endung als .dotx, ohne Pfad im Ordner der Parameter-Datenbank
            string vorlage = m_TemplateName.Trim();
            // A name such as "Strom-Stationen-Bericht" becomes "Strom-Stationen-Bericht.dotx"; a
            // name with any extension is left as it is.
            if (!Path.HasExtension(vorlage)) {
                vorlage += ".dotx";
            }
            // If the name is not found as given, it is looked up in the folder of the parameter
            // database; Path.Combine returns the name unchanged if it is already rooted.
            if (!File.Exists(vorlage) && !string.IsNullOrEmpty(m_FormHaupt.m_MDBParaPfad)) {
                vorlage = Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), vorlage);
            }
            if (!File.Exists(vorlage)) {
                Melden(string.Format("Vorlage für den Stationsbericht nicht gefunden: {0}", vorlage));
                return false;
            }

            bool erfolg = true;
            Word.Application wordApp = null;
            try {
                wordApp = new Word.ApplicationClass();
                // Word is shown only when it is meant to stay open, so the user can see the
                // documents left behind.
                wordApp.Visible = !m_fgWordSchliessen;
                foreach (string stationId in stationIds) {
                    // One failing station marks the run as failed but the loop goes on; an
                    // exception instead ends the loop for all remaining stations.
                    if (!BerichtErzeugen(wordApp, vorlage, stationId)) {
                        erfolg = false;
                    }
                }
            }
            catch (Exception ex) {
                Melden(string.Format("Fehler beim Erstellen des Stationsberichts! Ausnahme:\r\n\r\n{0}\r\n", ex.ToString()));
                erfolg = false;
            }
            finally {
                // Runs also after an exception, closing Word without saving when closing is
                // enabled; otherwise Word stays open with its documents.
                if (wordApp != null && m_fgWordSchliessen) {
                    object speichern = false;
                    wordApp.Quit(ref speichern, ref m_objMissing, ref m_objMissing);
                }
            }
            return erfolg;
        }

        /// <summary>
        /// Ein Bericht: Daten der Station lesen, Dokument aus der Vorlage füllen, als PDF (temporär) speichern und in die
        /// Dokumentenverwaltung übertragen
        /// </summary>
        private bool BerichtErzeugen(Word.Application wordApp, string vorlage, string stationId) {
            // The order matters: MSFelderEinlesen needs the switchgear id from MSAnlageEinlesen,
            // and SchalterEinlesen needs the list made by NSAnlageEinlesen; the first failure
            // stops the rest.
            if (!StationEinlesen(stationId) || !TrafosEinlesen(stationId) || !MSAnlageEinlesen(stationId) || !MSFelderEinlesen()
                || !NSAnlageEinlesen(stationId) || !SchalterEinlesen(stationId) || !MaengelEinlesen(stationId) || !MessenEinlesen(stationId)) {
                Melden(string.Format("Daten der Station {0} konnten nicht gelesen werden!", stationId));
                return false;
            }

            object vorlageDatei = vorlage;
            // Creates a new document based on the template, so the template file itself is never
            // changed; tables are appended after its content.
            Word.Document doc = wordApp.Documents.Add(ref vorlageDatei, ref m_objMissing, ref m_objMissing, ref m_objMissing);
            try {
                BerichtFuellen(doc);

                // The temporary PDF has the same name as the filed copy and is overwritten by the
                // next report of the same station and day.
                m_PDFTempPfad = Path.Combine(Path.GetTempPath(), string.Format("StromStationenBericht_{0}_{1}.pdf", m_Station.m_Nummer, m_Pruefung.ToString("yyyy-MM-dd")));
                object pdfDatei = m_PDFTempPfad;
                object format = Word.WdSaveFormat.wdFormatPDF;
                doc.SaveAs(ref pdfDatei, ref format, ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing,
                           ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing,
                           ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing);
            }
            finally {
                // With closing disabled the filled document stays open in the visible Word window
                // after the PDF is saved.
                if (m_fgWordSchliessen) {
                    object speichern = false;
                    doc.Close(ref speichern, ref m_objMissing, ref m_objMissing);
                }
            }

            // Filing happens only when filling and saving went through; an exception in the try
            // block propagates to Ausfuehren without reaching this step.
            if (!PDFUebertragen()) {
                Melden(string.Format("Bericht der Station {0} konnte nicht in die Dokumentenverwaltung übertragen werden!", m_Station.m_Nummer));
                return false;
            }
            if (m_Ausgabe != null) {
                m_Ausgabe.AppendText(string.Format("Station {0}: Bericht erstellt ({1})\r\n", m_Station.m_Nummer, m_PDFDokuPfad));
            }
            return true;
        }

        /// <summary>
        /// Füllt das Dokument am Ende der Vorlage: Station, Trafos, MS-Anlage mit Feldern, NS-Anlagen, Schalter, Mängel je
        /// Thema, Messwerte, Prüfung mit Unterschrift
        /// </summary>
        private void BerichtFuellen(Word.Document doc) {
            // Single-record blocks use the vertical layout (label | value per row); lists such as
            // transformers use one header row and one row per record.
            TabelleEinfuegen(doc, "Station", new string[] { "Typ", "Nummer", "Name", "Straße", "Datum", "Auftrag", "Herstellnummer", "Kompensation", "Tetrafunk", "Batterieanlagen", "Zugang", "sonstiger Zugang", "Eigentümer" },
                new List<string[]> { new string[] { m_Station.m_Typ, m_Station.m_Nummer, m_Station.m_Name, m_Station.m_Strasse, m_Station.m_Datum, m_Station.m_Auftrag, m_Station.m_HerstellNr,
                    m_Station.m_Kompensation, m_Station.m_Tetrafunk, m_Station.m_Batterieanlagen, m_Station.m_Zugang, m_Station.m_sonstigerZugang, m_Station.m_Eigentuemer } }, true);

            // Each array must list its values in the same order as the header names passed with
            // it, since TabelleEinfuegen pairs them by index.
            List<string[]> trafos = new List<string[]>();
            foreach (Trafo t in m_Trafos) {
                trafos.Add(new string[] { t.m_Nummer, t.m_Hersteller, t.m_Baujahr, t.m_Seriennummer, t.m_Uk, t.m_Leistung, t.m_Isoliermedium, t.m_Oelauffangwanne, t.m_SchalterartTrafoabgang });
            }
            TabelleEinfuegen(doc, "Transformatoren", new string[] { "Nr.", "Hersteller", "Baujahr", "Seriennummer", "uk", "Leistung", "Isoliermedium", "Ölauffangwanne", "Schalterart Trafoabgang" }, trafos, false);

            TabelleEinfuegen(doc, "Mittelspannungsanlage", new string[] { "Hersteller", "Baujahr", "Seriennummer", "Isoliermedium", "Isoliermedium Leistungsschalter" },
                new List<string[]> { new string[] { m_MSAnlage.m_Hersteller, m_MSAnlage.m_Baujahr, m_MSAnlage.m_Seriennummer, m_MSAnlage.m_Isoliermedium, m_MSAnlage.m_IsoliermediumLeistungsschalter } }, true);

            List<string[]> felder = new List<string[]>();
            foreach (MSFeld f in m_MSFelder) {
                felder.Add(new string[] { f.m_Nummer, f.m_Bezeichnung, f.m_Funktion, Kaestchen(f.m_Erdungsschalter > 0), Kaestchen(f.m_Lasttrennschalter > 0), Kaestchen(f.m_LasttrennerSicherung > 0),
                    Kaestchen(f.m_Leistungsschalter > 0), Kaestchen(f.m_KurzschlussAnzeiger > 0), Kaestchen(f.m_Fernuebertragen > 0), Kaestchen(f.m_Spannungsanzeige > 0), Kaestchen(f.m_Messfeld > 0), f.m_Zustand });
            }
            // The table is kept so the check-box columns can get their font after filling.
            Word.Table tabFelder = TabelleEinfuegen(doc, "Mittelspannungsfelder", new string[] { "Nr.", "Bezeichnung", "Funktion", "Erdungs- schalter", "Lasttrenn- schalter", "Lasttrenner Sicherung",
                "Leistungs- schalter", "Kurzschluss- anzeiger", "fern- übertragen", "Spannungs- anzeige", "Messfeld", "Zustand" }, felder, false);
            // Columns 4 to 11 are the eight flags from Erdungsschalter to Messfeld; columns 1–3
            // and 12 stay in the normal font.
            KaestchenSchrift(tabFelder, 4, 11, felder.Count);

            List<string[]> nsAnlagen = new List<string[]>();
            foreach (NSAnlage ns in m_NSAnlagen) {
                nsAnlagen.Add(new string[] { ns.m_Hersteller, ns.m_Typ, ns.m_Seriennummer, ns.m_Baujahr, Anzahl(ns.m_AnzahlNH000), Anzahl(ns.m_AnzahlNH00), Anzahl(ns.m_AnzahlNH0),
                    Anzahl(ns.m_AnzahlNH1), Anzahl(ns.m_AnzahlNH2), ns.m_Kupplungsfeld, ns.m_VerlaengerteSammelschiene, Anzahl(ns.m_AnzahlAbgaenge) });
            }
            TabelleEinfuegen(doc, "Niederspannungsanlagen", new string[] { "Hersteller", "Typ", "Seriennummer", "Baujahr", "NH000", "NH00", "NH0", "NH1", "NH2", "Kupplungsfeld",
                "verl. Sammelschiene", "Abgänge" }, nsAnlagen, false);

            List<string[]> schalter = new List<string[]>();
            foreach (Schalter s in m_Schalter) {
                schalter.Add(new string[] { s.m_Hersteller, s.m_Typ });
            }
            TabelleEinfuegen(doc, "Schalter", new string[] { "Hersteller", "Typ" }, schalter, false);

            // One table per topic in the order of m_Maengelbemerkungen, each holding only the
            // positions of that topic.
            foreach (Maengelbemerkung bemerkung in m_Maengelbemerkungen) {
                List<string[]> maengel = new List<string[]>();
                foreach (Mangel m in m_Maengel) {
                    if (m.m_Thema == bemerkung.m_Thema) {
                        maengel.Add(new string[] { m.m_Pos.ToString(), m.m_InOrdnung, m.m_BehebungDurch, m.m_BehebungBis });
                    }
                }
                // The remark is appended as a last row, so Türen gives 13 position rows plus 1
                // remark row plus the header, 15 rows in all.
                maengel.Add(new string[] { "Bemerkungen", bemerkung.m_Bemerkungen, "", "" });
                TabelleEinfuegen(doc, "Mängel " + bemerkung.m_Thema, new string[] { "Pos.", "in Ordnung", "Behebung durch", "Behebung bis" }, maengel, false);
            }

            // Einheit leaves empty values empty, so a missing measurement does not print a lone
            // unit.
            TabelleEinfuegen(doc, "Messungen", new string[] { "Erdungswiderstand RE", "Zschl L1", "Zschl L2", "Zschl L3", "Ik L1", "Ik L2", "Ik L3", "U L1-PEN", "U L2-PEN", "U L3-PEN",
                "I L1", "I L2", "I L3", "Bemerkungen" },
                new List<string[]> { new string[] { Einheit(m_Messwerte.m_RE, m_Ohm), Einheit(m_Messwerte.m_ZSchl_L1, m_Ohm), Einheit(m_Messwerte.m_ZSchl_L2, m_Ohm), Einheit(m_Messwerte.m_ZSchl_L3, m_Ohm),
                    Einheit(m_Messwerte.m_Ik_L1, "A"), Einheit(m_Messwerte.m_Ik_L2, "A"), Einheit(m_Messwerte.m_Ik_L3, "A"), Einheit(m_Messwerte.m_U_L1, "V"), Einheit(m_Messwerte.m_U_L2, "V"),
                    Einheit(m_Messwerte.m_U_L3, "V"), Einheit(m_Messwerte.m_I_L1, "A"), Einheit(m_Messwerte.m_I_L2, "A"), Einheit(m_Messwerte.m_I_L3, "A"), m_Messwerte.m_Bemerkungen } }, true);

            // Prüfung: das Datum nur mit Parameter "Datum eintragen", sonst bleibt es zum Ausfüllen leer
            Word.Table tabPruefung = TabelleEinfuegen(doc, "Prüfung", new string[] { "Art", "Prüfer", "Datum", "Unterschrift" },
                new List<string[]> { new string[] { m_Art, m_Pruefer, m_DatumEintragen ? m_Pruefung.ToString("dd.MM.yyyy") : "", "" } }, true);
            // The image is only inserted when the file exists; otherwise the signature cell stays
            // blank for signing by hand.
            if (!string.IsNullOrEmpty(m_UnterschriftPfad) && File.Exists(m_UnterschriftPfad)) {
                object falsch = false;
                object wahr = true;
                // Row 4, cell 2 is the value cell of "Unterschrift", the fourth label in the
                // vertical Prüfung table.
                Word.InlineShape bild = tabPruefung.Rows[4].Cells[2].Range.InlineShapes.AddPicture(m_UnterschriftPfad, ref falsch, ref wahr, ref m_objMissing);
                if (bild.Width > m_MaxUnterschriftenWeite) {
                    // Height is scaled before width is changed because it uses the old width: 350
                    // × 100 points gives height 100 × 175 / 350 = 50 and width 175.
                    bild.Height = bild.Height * m_MaxUnterschriftenWeite / bild.Width;
                    bild.Width = m_MaxUnterschriftenWeite;
                }
                // After the width cap, a too low image is scaled up in the same ratio, with width
                // computed from the old height before the height is set.
                if (bild.Height < m_MinUnterschriftenHoehe) {
                    bild.Width = bild.Width * m_MinUnterschriftenHoehe / bild.Height;
                    bild.Height = m_MinUnterschriftenHoehe;
                }
            }
        }

        /// <summary>
        /// Überschrift und Tabelle am Ende des Dokuments: senkrecht je Spalte eine Zeile "Bezeichnung | Wert" (ein
        /// Datensatz) oder waagerecht eine Kopfzeile und je Datensatz eine Zeile
        /// </summary>
        private Word.Table TabelleEinfuegen(Word.Document doc, string ueberschrift, string[] spalten, List<string[]> zeilen, bool senkrecht) {
            // The heading goes into its own new paragraph in bold; the second paragraph is reset
            // to normal weight and receives the table.
            Word.Paragraph absatz = doc.Paragraphs.Add(ref m_objMissing);
            absatz.Range.Text = ueberschrift;
            absatz.Range.Font.Bold = 1;
            absatz.Range.ParagraphFormat.SpaceBefore = 6;
            // The table replaces this paragraph's range; its font is set to non-bold first so the
            // cell text does not inherit the heading's bold.
            absatz = doc.Paragraphs.Add(ref m_objMissing);
            absatz.Range.Font.Bold = 0;

            Word.Table tabelle;
            if (senkrecht) {
                // With no record, an array of nulls is used so every value cell is written as
                // empty; a record must have at least as many values as labels.
                string[] werte = zeilen.Count > 0 ? zeilen[0] : new string[spalten.Length];
                tabelle = doc.Tables.Add(absatz.Range, spalten.Length, 2, ref m_objMissing, ref m_objMissing);
                for (int i = 0; i < spalten.Length; i++) {
                    tabelle.Cell(i + 1, 1).Range.Text = spalten[i];
                    tabelle.Cell(i + 1, 2).Range.Text = werte[i] ?? "";
                }
            }
            else {
                // Word tables are 1-based: row 1 is the header and record z goes to row z + 2,
                // e.g. three transformers give a 4-row table.
                tabelle = doc.Tables.Add(absatz.Range, zeilen.Count + 1, spalten.Length, ref m_objMissing, ref m_objMissing);
                for (int s = 0; s < spalten.Length; s++) {
                    tabelle.Cell(1, s + 1).Range.Text = spalten[s];
                    tabelle.Cell(1, s + 1).Range.Font.Bold = 1;
                }
                for (int z = 0; z < zeilen.Count; z++) {
                    for (int s = 0; s < spalten.Length; s++) {
                        // A null value is written as an empty cell.
                        tabelle.Cell(z + 2, s + 1).Range.Text = zeilen[z][s] ?? "";
                    }
                }
            }
            return tabelle;
        }

        /// <summary>
        /// Ein Kästchen (Wingdings: angekreuzt oder leer) oder ohne Kästchen "X" bzw. nichts
        /// </summary>
        private string Kaestchen(bool angekreuzt) {
            // The box characters only show as boxes in cells that KaestchenSchrift has switched to
            // Wingdings.
            if (m_fgKaestchen) {
                return angekreuzt ? m_Angekreuzt : m_Leer;
            }
            // Without boxes, a ticked flag prints "X" and an unticked one prints nothing.
            return angekreuzt ? "X" : "";
        }

        /// <summary>
        /// Die Spalten von-bis der Datenzeilen in Wingdings, damit die Kästchenzeichen als Kästchen erscheinen
        /// </summary>
        private void KaestchenSchrift(Word.Table tabelle, int vonSpalte, int bisSpalte, int anzahlZeilen) {
            if (!m_fgKaestchen) {
                return;
            }
            // Row 1 is the header and is skipped so its text stays readable; three bays set rows 2
            // to 4.
            for (int z = 2; z <= anzahlZeilen + 1; z++) {
                for (int s = vonSpalte; s <= bisSpalte; s++) {
                    tabelle.Cell(z, s).Range.Font.Name = "Wingdings";
                }
            }
        }

        /// <summary>
        /// A non-numeric source value was parsed to 0 and therefore prints "0", unlike an empty
        /// one.
        /// </summary>
        private string Anzahl(int wert) {
            // int.MinValue steht für einen leeren Wert (IntAusString)
            return wert == int.MinValue ? "" : wert.ToString();
        }

        /// <summary>
        /// Blank values give an empty cell; otherwise the trimmed value plus a space and the unit,
        /// e.g. " 2.5" and "Ω" give "2.5 Ω".
        /// </summary>
        private string Einheit(string wert, string einheit) {
            return string.IsNullOrWhiteSpace(wert) ? "" : wert.Trim() + " " + einheit;
        }

        /// <summary>
        /// Meldung: mit Station (Stapelbetrieb) ins Protokoll, sonst als Meldungsfenster
        /// </summary>
        private void Melden(string text) {
            // Interactive runs show a message box; batch runs write to the log with the same
            // indent as the other log entries, and without a log nothing is reported.
            if (string.IsNullOrEmpty(m_IdStation)) {
                SYVELIO.MeldungsFenster.Zeigen(text);
            }
            else if (m_Log != null) {
                m_Log.Eintrag(Log.Wichtigkeit.Mittel, "      \t  " + text);
            }
        }

    }
}
