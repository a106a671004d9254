/*
 * Moves care measures recorded in an app table into the care history of green-area surfaces, for
 * one of two origins chosen at construction. Ausfuehren runs a fixed chain: Init opens the
 * parameter mdb and resolves the origin, then DatenQuelleVerbinden opens the data source and
 * PflegebereichsmassnahmenHolen reads the app rows. FlaechenmassnahmenErmitteln expands each row
 * into surfaces and matching measures, MassnahmenPruefen drops measures already stored, and
 * MassnahmenImportieren writes the rest in one transaction. The steps share the two connections
 * m_DBPara and m_DB and the two lists, so each step needs the ones before it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using SYVELIO;
using syneVo;
using DBFactory = syneVo.DBFactory;
using StringVerschluesselung;

namespace PrjObviro
{
    public class Gruenflaechenpflege
    {

        /// <summary>
        /// Kontorollvariablen
        /// </summary>

        private string m_DatensatzTrenner = "#";
        /// <summary>
        /// Joins a growth type and a measure into one key such as "Rasen|Mähen", the form an entry
        /// of MASSNAHMEN_DURCHGEFUEHRT must have to match in FlaechenmassnahmenErmitteln; the "#"
        /// of m_DatensatzTrenner separates those entries.
        /// </summary>
        private string m_BewuchsartMassnahmenTrenner = "|";
        /// <summary>
        /// While true, a done-list entry only matches when both growth type and measure agree; with
        /// false only the bare measure name would be compared.
        /// </summary>
        private bool m_fgMitBewuchsart = true;

        /// <summary>
        /// allgemeine Variableninitialisierung
        /// </summary>

        private FormHaupt m_FormHaupt;
        /// <summary>
        /// Written at level Mittel to m_LogDatei; VerbindungenSchliessen and OeffneLog both close
        /// it at the end of Ausfuehren.
        /// </summary>
        private SYVELIO.Log m_Log;
        private string m_LogDatei;
        /// <summary>
        /// Set on any error and on each app row skipped for a missing date; OeffneLog shows the log
        /// only when it is true.
        /// </summary>
        private bool m_fgZeigeLog;
        /// <summary>
        /// Keeps OeffneLog from starting the viewer a second time for the same instance.
        /// </summary>
        private bool m_fgLogAngezeigt;
        /// <summary>
        /// Connection to the data source named in the table info, created in DatenQuelleVerbinden;
        /// every query on the green-area tables goes through it, so those steps need a successful
        /// connect first.
        /// </summary>
        private DBFactory m_DB;
        /// <summary>
        /// Connection to the parameter mdb opened in Init; HoleHerkunft and DatenQuelleVerbinden
        /// read origin, provider and data source rows through it.
        /// </summary>
        private SYVELIO.DB m_DBPara;
        /// <summary>
        /// Path of cvUDV.mdb; its folder is also the base for relative project folders and for Jet
        /// data source files given without a folder.
        /// </summary>
        private string m_MDBParaPfad;
        private string m_ProgPfad;
        /// <summary>
        /// Filled by GibVerbindungsStringParameterMdb during Init and later substituted for the
        /// ^JetProvider token of OleDb connection strings, so Init must run before
        /// DatenQuelleVerbinden.
        /// </summary>
        private string m_JetProvider;
        /// <summary>
        /// True where one of the marker files exists; switches the project folder column and the
        /// "_SYVELIO" data source variant.
        /// </summary>
        private bool m_fgSYVELIO;
        /// <summary>
        /// Statements built by MassnahmenImportieren and run as one transaction by the
        /// parameterless SQLsAusfuehren.
        /// </summary>
        private List<string> m_SQLs;

        /// <summary>
        /// hier Variableninitialisierung
        /// </summary>

        private string m_TabId;
        /// <summary>
        /// Filled by FormHaupt.TabellenInfoLesen for m_TabId; its DatenQuelle names the data source
        /// Ausfuehren connects to.
        /// </summary>
        private TabellenInfo m_TabInfo;
        private Herkunft m_Herkunft;
        /// <summary>
        /// Origin named "Obviro" or "SELVILIN"; HoleHerkunft adds its project folder and data
        /// source mappings.
        /// </summary>
        private ObjektHerkunft m_ObjHerkunft;
        /// <summary>
        /// One entry per usable app row; its m_Id values are also used to mark the rows as
        /// processed after import.
        /// </summary>
        private List<Pflegebereichsmassnahmen> m_Pflegebereichsmassnahmen;
        /// <summary>
        /// One entry per surface found for each app row, holding the measures still to insert once
        /// MassnahmenPruefen has run.
        /// </summary>
        private List<Flaechenmassnahmen> m_Flaechenmassnahmen;

        /// <summary>
        /// One row of T_GRUEN_FLAECHEN_PFLEGE_APP: a care area, its planned and done measure lists
        /// split at "#", the date and the MASS_DURCH value.
        /// </summary>
        private class Pflegebereichsmassnahmen
        {
            public string m_Pflegebereich;
            /// <summary>
            /// Entries of PFLEGEBEREICHMASSNAHMEN; an empty text still yields one empty entry,
            /// because Split returns one element for "".
            /// </summary>
            public List<string> m_MassnahmenGesamt;
            public DateTime m_MassnahmenAm;
            public string m_MassnahmenVon;
            /// <summary>
            /// Entries of MASSNAHMEN_DURCHGEFUEHRT, compared with "Bewuchsart|Massnahme" keys;
            /// "Rasen|Mähen#Hecke|Schnitt" gives two entries.
            /// </summary>
            public List<string> m_MassnahmenDurchgefuehrt;
            /// <summary>
            /// ID_GUID of the app row; used to reset its PFLEGEBEREICHMASSNAHMEN after the import.
            /// </summary>
            public string m_Id;
        }

        /// <summary>
        /// One surface of a care area, carrying the area row's date and MASS_DURCH value and the
        /// measures to record for it.
        /// </summary>
        private class Flaechenmassnahmen
        {
            public string m_ObjektNr;
            public string m_Bewuchsart;
            /// <summary>
            /// ID_GUID of the surface, written as ID_GRUENFLAECHE.
            /// </summary>
            public string m_Id;
            public DateTime m_Datum;
            public string m_Bearbeiter;
            /// <summary>
            /// Starts as the measures matched for the surface and is replaced by MassnahmenPruefen
            /// with only those not yet stored for that day.
            /// </summary>
            public List<string> m_DurchgefuehrteMassnahmen;
            /// <summary>
            /// Same list instance as the area row's m_MassnahmenGesamt, not a copy.
            /// </summary>
            public List<string> m_Bereichsmassnahmen;
        }

        /// <summary>
        /// Herkunft der Daten
        /// </summary>

        public enum Herkunft
        {
            /// <summary>
            /// Each value selects a table-info id and an origin name in the constructor.
            /// </summary>
            Obviro = 0,
            SELVILIN = 1
        }

        /// <summary>
        /// ******************************************************************
        /// Routine: Gruenflaechenpflege
        /// 
        /// Zweck: Variablen initialisieren
        /// </summary>

        public Gruenflaechenpflege(FormHaupt FormHauptEin, Herkunft herkunft)
        {

            m_Herkunft = herkunft;
            m_FormHaupt = FormHauptEin;

            // The origin decides both the table-info id read in Init and the origin name whose
            // folders and data sources HoleHerkunft loads.
            if (m_Herkunft == Herkunft.Obviro)
            {
                m_TabId = "Grünanlagen > App > Flächen > Pflegemaßnahmen";
                m_ObjHerkunft = new ObjektHerkunft("Obviro");
            }
            else if (m_Herkunft == Herkunft.SELVILIN)
            {
                m_TabId = "Grünanlagen > App > Flächen SELVILIN > Pflegemaßnahmen";
                m_ObjHerkunft = new ObjektHerkunft("SELVILIN");
            }

            m_fgSYVELIO = false;
            // The m_fgSYVELIO flag depends only on whether one of these marker files exists; it
            // selects ProjektOrdnerSYVELIO and the "_SYVELIO" data sources.
            if (File.Exists(@"X:\CyraRia\_Verwaltung\[-CyraRia Identifikation SYVELIO-].txt") || File.Exists(@"X:\SYVELIO Systemhaus\CyraRia\Verwaltung\[-CyraRia Identifikation SYVELIO-].txt"))
            {
                m_fgSYVELIO = true;
            }

            // Log file in the temp folder named after the start time; the {n:00} formats pad to
            // two digits, so month 3 gives "03", and runs started in different seconds get
            // separate files.
            m_LogDatei = Path.Combine(Path.GetTempPath(), String.Format("Gruenflaechenpflege_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
            m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Mittel);
            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;

            string AktuellerPfad = Directory.GetCurrentDirectory();
            // This location is used to open the program's config file in
            // GibVerbindungsStringParameterMdb.
            m_ProgPfad = Assembly.GetExecutingAssembly().Location;
            // If the current directory path contains "cvUDV" anywhere (case-sensitive), the mdb is
            // expected directly in it, otherwise in a cvUDV subfolder; a directory ending in
            // \Daten gives \Daten\cvUDV\cvUDV.mdb.
            m_MDBParaPfad = AktuellerPfad.Contains("cvUDV") ? Path.Combine(Directory.GetCurrentDirectory(), "cvUDV.mdb") : Path.Combine(Directory.GetCurrentDirectory(), "cvUDV", "cvUDV.mdb");
        }

        /// <summary>
        /// *****************************************************************
        /// Routine: Ausfuehren
        /// 
        /// Zweck: Pflegemassnahmen aus der App uebernehmen
        /// </summary>

        public bool Ausfuehren() {

            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  ------\t---------------------------------"));
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  START:\t- GRUENANLAGEN PFLEGEMASSNAHMEN -"));

            // Each failing step logs a reason, forces the log to be shown, closes the connections
            // and returns false, so no later step runs.
            if (!Init())
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Initialisierung fehlgeschlagen!"));
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }

            // Connects m_DB; this needs m_TabInfo and the data source mappings that Init filled.
            if (!DatenQuelleVerbinden(m_TabInfo.DatenQuelle, m_ObjHerkunft))
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Es konnte keine Verbindung mit der Datenquelle hergestellt werden! Datenquelle: {0}", m_TabInfo.DatenQuelle));
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }

            // welche Bereiche wurden betreut
            if (!PflegebereichsmassnahmenHolen())
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Die neuen Massnahmen konnten nicht geholt werden!"));
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }

            // No usable app rows counts as success: nothing is written, and the log only opens if
            // a row was skipped for a missing date.
            if (m_Pflegebereichsmassnahmen.Count < 1)
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("        \t  Keine neuen Bereichsmassnahmen vorhanden."));
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  ENDE: \t- GRUENANLAGEN PFLEGEMASSNAHMEN -"));
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  ------\t---------------------------------"));

                VerbindungenSchliessen();
                OeffneLog();
                return true;
            }

            // These three steps run in this order because each reads the list the previous one
            // built or filtered.
            if (!FlaechenmassnahmenErmitteln())
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Die Flaechen konnten nicht geholt werden!"));
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }

            if (!MassnahmenPruefen())
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Die Massnahmen konnten nicht geprueft werden!"));
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }

            if (!MassnahmenImportieren())
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Die Massnahmen konnten nicht importiert werden!"));
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }

            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  ENDE: \t- GRUENANLAGEN PFLEGEMASSNAHMEN -"));
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  ------\t---------------------------------"));
            // Success ends like the failure paths; the log is shown only if m_fgZeigeLog was set
            // along the way, for example by a skipped row.
            VerbindungenSchliessen();
            OeffneLog();
            return true;
        }

        /// <summary>
        /// *****************************************************************
        /// Routine: Init
        /// 
        /// Zweck: Initialisierung
        /// </summary>

        private bool Init() {

            // The connection string carries the password decrypted from the program config;
            // FehlerMeldungAusgeben is off, and failures are reported through the log.
            m_DBPara = new DB {
                FehlerMeldungAusgeben = false,
                VerbindungsString = GibVerbindungsStringParameterMdb(m_ProgPfad, m_MDBParaPfad)
            };
            if (!m_DBPara.Verbinden(m_DBPara.VerbindungsString)) {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Es konnte keine Verbindung mit der cvUDV mdb hergestellt werden! Pfad: {0}", m_MDBParaPfad));
                return false;
            }

            // FormHaupt gets its own connection object with the same string and the mdb path, set
            // before the form's TabellenInfoLesen is called.
            m_FormHaupt.m_MDBParaPfad = m_MDBParaPfad;
            m_FormHaupt.m_DBPara = new SYVELIO.DB {
                FehlerMeldungAusgeben = false,
                VerbindungsString = m_DBPara.VerbindungsString
            };
            if (!m_FormHaupt.m_DBPara.Verbinden(m_FormHaupt.m_DBPara.VerbindungsString)) {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Es konnte keine Verbindung mit der cvUDV mdb hergestellt werden! Pfad: {0}", m_MDBParaPfad));
                return false;
            }

            // m_TabInfo is passed by ref so the form fills this fresh instance; m_TabId comes from
            // the origin chosen in the constructor.
            m_TabInfo = new TabellenInfo();
            m_FormHaupt.TabellenInfoLesen(m_TabId, ref m_TabInfo);

            // HoleHerkunft needs m_DBPara open and m_fgSYVELIO set, both done above or in the
            // constructor.
            if (!HoleHerkunft(m_ObjHerkunft)) {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Herkunft konnte nicht ermittelt werden! Herkunft: {0}", m_ObjHerkunft.m_Name));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads app rows that still have an area, a planned list and a done list; a row whose
        /// PFLEGEBEREICHMASSNAHMEN a previous import set to NULL no longer matches, so each row is
        /// imported once.
        /// </summary>
        private bool PflegebereichsmassnahmenHolen() {

            m_Pflegebereichsmassnahmen = new List<Pflegebereichsmassnahmen>();

            string sql = String.Format(@"
SELECT
  PFLEGEBEREICH,
  PFLEGEBEREICHMASSNAHMEN,
  MASS_AM,
  MASS_DURCH,
  MASSNAHMEN_DURCHGEFUEHRT,
  ID_GUID
FROM
  T_GRUEN_FLAECHEN_PFLEGE_APP
WHERE
  PFLEGEBEREICH IS NOT NULL
  AND PFLEGEBEREICHMASSNAHMEN IS NOT NULL
  AND MASSNAHMEN_DURCHGEFUEHRT IS NOT NULL
ORDER BY
  PFLEGEBEREICH");
            // The reader is closed here because the method leaves early.
            if (!m_DB.SQLAbfrage(sql)) {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed) {
                    m_DB.Reader.Close();
                }
                return false;
            }

            // An empty result leaves the list empty and still counts as success; Ausfuehren then
            // stops without writing.
            if (!m_DB.Reader.HasRows) {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, String.Format("        \t  SQL liefert keine Werte:\r\n\r\n{0}\r\n", sql));
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed) {
                    m_DB.Reader.Close();
                }
                return true;
            }

            while (m_DB.Reader.Read()) {
                // A row without MASS_AM is logged, makes the log show and is skipped; because it
                // never enters the list it is not reset and comes back on the next run.
                if (m_DB.Reader["MASS_AM"] is DBNull) {
                    m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Eintrag ohne Datum wird uebersprungen! Pflegebereich: {0}, ID: {1}", m_DB.Reader["PFLEGEBEREICH"].ToString().Trim(), m_DB.Reader["ID_GUID"].ToString().Trim()));
                    m_fgZeigeLog = true;
                    continue;
                }
                Pflegebereichsmassnahmen pb = new Pflegebereichsmassnahmen {
                    m_Pflegebereich = m_DB.Reader["PFLEGEBEREICH"].ToString().Trim(),
                    m_MassnahmenGesamt = m_DB.Reader["PFLEGEBEREICHMASSNAHMEN"].ToString().Trim().Split(m_DatensatzTrenner.ToCharArray()).ToList(),
                    m_MassnahmenAm = Convert.ToDateTime(m_DB.Reader["MASS_AM"]),
                    m_MassnahmenVon = m_DB.Reader["MASS_DURCH"].ToString().Trim(),
                    m_MassnahmenDurchgefuehrt = m_DB.Reader["MASSNAHMEN_DURCHGEFUEHRT"].ToString().Trim().Split(m_DatensatzTrenner.ToCharArray()).ToList(),
                    m_Id = m_DB.Reader["ID_GUID"].ToString().Trim()
                };
                m_Pflegebereichsmassnahmen.Add(pb);
            }

            if (m_DB.Reader != null && !m_DB.Reader.IsClosed) {
                m_DB.Reader.Close();
            }
           
            return true;
        }

        /// <summary>
        /// Two query stages run for each app row: first the surfaces of the area, then, for each
        /// surface, its growth-type measures, which are kept when their combined key appears in the
        /// row's done list.
        /// </summary>
        private bool FlaechenmassnahmenErmitteln() {

            m_Flaechenmassnahmen = new List<Flaechenmassnahmen>();

            foreach (Pflegebereichsmassnahmen pfbm in m_Pflegebereichsmassnahmen) {
                // The UNION joins surfaces assigned directly through g.PFLEGEBEREICH with those
                // assigned through T_GRUEN_FLAECHEN_BEREICHE and drops rows found both ways; the
                // LEFT JOINs keep surfaces without interval or growth type, whose BEWUCHSART then
                // reads as empty text.
                string sql = String.Format(@"
/* Kann entfernt werden sobald umgestellt ist */
SELECT DISTINCT
  g.OBJEKTNR,
  b.BEWUCHSART,
  g.ID_GUID
FROM
  T_GRUEN_FLAECHEN g
  LEFT JOIN T_GRUEN_BWART_PFLEGEINTERVALLE p ON p.ID_GUID = g.ID_BEWUCHSART_PFLEGEINTERVALL
  LEFT JOIN T_GRUEN_BEWUCHSART b ON b.ID_GUID = p.ID_BEWUCHSART
WHERE
  g.PFLEGEBEREICH = '{0}'

UNION

SELECT DISTINCT
  g.OBJEKTNR,
  b.BEWUCHSART,
  g.ID_GUID
FROM
  T_GRUEN_FLAECHEN g
  LEFT JOIN T_GRUEN_FLAECHEN_BEREICHE pb ON pb.ID_GRUENFLAECHE = g.ID_GUID
  LEFT JOIN T_GRUEN_BWART_PFLEGEINTERVALLE p ON p.ID_GUID = g.ID_BEWUCHSART_PFLEGEINTERVALL
  LEFT JOIN T_GRUEN_BEWUCHSART b ON b.ID_GUID = p.ID_BEWUCHSART
WHERE
  pb.PFLEGEBEREICH = '{0}'

ORDER BY
  1", SQLText(pfbm.m_Pflegebereich));

                if (!m_DB.SQLAbfrage(sql)) {
                    m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                    if (m_DB.Reader != null && !m_DB.Reader.IsClosed) {
                        m_DB.Reader.Close();
                    }
                    return false;
                }

                // Collected in a local list so this reader is closed before the per-surface
                // queries reuse m_DB.
                List<Flaechenmassnahmen> flaechenmassnahmen = new List<Flaechenmassnahmen>();
                if (m_DB.Reader.HasRows) {
                    while (m_DB.Reader.Read()) {
                        // Every surface of one area row gets the same date, MASS_DURCH value and
                        // planned list.
                        Flaechenmassnahmen fm = new Flaechenmassnahmen {
                            m_ObjektNr = m_DB.Reader["OBJEKTNR"].ToString().Trim(),
                            m_Bewuchsart = m_DB.Reader["BEWUCHSART"].ToString().Trim(),
                            m_Id = m_DB.Reader["ID_GUID"].ToString().Trim(),
                            m_Bearbeiter = pfbm.m_MassnahmenVon,
                            m_Datum = pfbm.m_MassnahmenAm,
                            m_Bereichsmassnahmen = pfbm.m_MassnahmenGesamt
                        };
                        flaechenmassnahmen.Add(fm);
                    }
                }

                if (m_DB.Reader != null && !m_DB.Reader.IsClosed) {
                    m_DB.Reader.Close();
                }

                foreach (Flaechenmassnahmen fm in flaechenmassnahmen) {
                    // Lists the measures defined for the surface's growth type; a surface without
                    // growth type or measures yields nulls, which read as empty text.
                    sql = String.Format(@"
SELECT DISTINCT
  b.BEWUCHSART,
  m.MASSNAHME
FROM
  T_GRUEN_FLAECHEN g
  LEFT JOIN T_GRUEN_BWART_PFLEGEINTERVALLE p ON p.ID_GUID = g.ID_BEWUCHSART_PFLEGEINTERVALL
  LEFT JOIN T_GRUEN_BEWUCHSART b ON b.ID_GUID = p.ID_BEWUCHSART
  LEFT JOIN T_GRUEN_BEWUCHSART_MASSNAHME m ON m.ID_BEWUCHSART = b.ID_GUID
WHERE
  g.ID_GUID = '{0}'
ORDER BY
  1", SQLText(fm.m_Id));

                    if (!m_DB.SQLAbfrage(sql)) {
                        m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                        if (m_DB.Reader != null && !m_DB.Reader.IsClosed) {
                            m_DB.Reader.Close();
                        }
                        return false;
                    }

                    if (m_DB.Reader.HasRows) {
                        // A new list for each surface; only measures confirmed by the done list go
                        // in.
                        fm.m_DurchgefuehrteMassnahmen = new List<string>();
                        while (m_DB.Reader.Read()) {
                            string bewuchsart = m_DB.Reader["BEWUCHSART"].ToString().Trim();
                            string massnahme = m_DB.Reader["MASSNAHME"].ToString().Trim();
                            // Growth type "Rasen" and measure "Mähen" give "Rasen|Mähen", which
                            // matches only when the done list contains exactly that entry;
                            // List.Contains compares exactly and case-sensitively.
                            string bwm = m_fgMitBewuchsart ? bewuchsart + m_BewuchsartMassnahmenTrenner + massnahme : massnahme;
                            if (pfbm.m_MassnahmenDurchgefuehrt.Contains(bwm)) {
                                // Only the measure name is stored, because it is what goes into
                                // PFLEGEMASSNAHME.
                                fm.m_DurchgefuehrteMassnahmen.Add(massnahme);
                            }
                        }

                        if (m_DB.Reader != null && !m_DB.Reader.IsClosed) {
                            m_DB.Reader.Close();
                        }
                    }
                }

                // Surfaces from all app rows end up in one list; a surface reached from two app
                // rows appears twice, each time with that row's date.
                m_Flaechenmassnahmen.AddRange(flaechenmassnahmen);
            }

            return true;
        }

        /// <summary>
        /// For each surface, keeps only measures that have no T_GRUEN_FLAECHEN_PFLEGE record for
        /// the same surface, day and measure, so a repeated run does not insert an existing record
        /// again.
        /// </summary>
        private bool MassnahmenPruefen() {

            foreach (Flaechenmassnahmen fm in m_Flaechenmassnahmen) {

                List<string> dm = new List<string>();

                foreach (string durchgefuehrt in fm.m_DurchgefuehrteMassnahmen) {
                    // The day goes in as "dd.MM.yyyy" text through TO_DATE with the format
                    // 'dd.mm.yyyy', so the record's date must equal that day without a time part.
                    string sql = String.Format(@"
SELECT
  1
FROM
  T_GRUEN_FLAECHEN_PFLEGE
WHERE
  ID_GRUENFLAECHE = '{0}'
  AND MASS_AM = TO_DATE('{1}', 'dd.mm.yyyy')
  AND PFLEGEMASSNAHME = '{2}'
", SQLText(fm.m_Id), fm.m_Datum.ToString("dd.MM.yyyy"), SQLText(durchgefuehrt));

                    if (!m_DB.SQLAbfrage(sql)) {
                        m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                        if (m_DB.Reader != null && !m_DB.Reader.IsClosed) {
                            m_DB.Reader.Close();
                        }
                        return false;
                    }

                    // Any row found means the measure is already stored; otherwise it is kept.
                    if (!m_DB.Reader.HasRows) {
                        dm.Add(durchgefuehrt);
                    }
                }

                // A surface whose measures all exist ends with an empty list and gets no INSERT.
                fm.m_DurchgefuehrteMassnahmen = dm;
            }

            return true;
        }

        private bool MassnahmenImportieren() {

            m_SQLs = new List<string>();

            foreach (Flaechenmassnahmen fm in m_Flaechenmassnahmen) {
                foreach (string durchgefuehrt in fm.m_DurchgefuehrteMassnahmen) {

                    // One INSERT per surface and remaining measure, with text values quoted
                    // through SQLText; measure "Mähen" on surface id g1 gives
                    // VALUES('g1','<MASS_DURCH>',TO_DATE('<day>', 'DD.MM.YYYY'),'Mähen').
                    m_SQLs.Add(String.Format("INSERT INTO T_GRUEN_FLAECHEN_PFLEGE (ID_GRUENFLAECHE,MASS_DURCH,MASS_AM,PFLEGEMASSNAHME) VALUES({0},{1},{2},{3})",
                        "'" + SQLText(fm.m_Id) + "'",
                        "'" + SQLText(fm.m_Bearbeiter) + "'",
                        "TO_DATE('" + fm.m_Datum.ToString("dd.MM.yyyy") + "', 'DD.MM.YYYY')",
                        "'" + SQLText(durchgefuehrt) + "'"));
                }
            }

            // Every app row read is reset, even when none of its measures led to an INSERT; the
            // reset runs in the same transaction as the INSERTs, so on failure both are rolled
            // back and the rows are read again next time.
            foreach (Pflegebereichsmassnahmen pb in m_Pflegebereichsmassnahmen) {
                m_SQLs.Add(String.Format("UPDATE T_GRUEN_FLAECHEN_PFLEGE_APP SET PFLEGEBEREICHMASSNAHMEN = NULL WHERE ID_GUID = '{0}'", SQLText(pb.m_Id)));
            }

            // Every statement is logged before it runs, so the log shows what was attempted even
            // if the transaction fails.
            foreach (string sql in m_SQLs) {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("        \t  {0}", sql));
            }

            if (!SQLsAusfuehren()) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// *****************************************************************
        /// Routine: SQLText
        /// 
        /// Zweck: Hochkommata eines Textwertes fuer SQL verdoppeln
        /// </summary>

        private static string SQLText(string wert)
        {
            // Doubling quotes keeps a value inside its '...' literal, so a'b becomes a''b; null
            // stays null, and String.Format renders it as empty text.
            return wert == null ? null : wert.Replace("'", "''");
        }

        /// <summary>
        /// ******************************************************************
        /// Routine: HoleHerkunft
        /// 
        /// Zweck: Ermitteln welche Herkunft
        /// </summary>

        private bool HoleHerkunft(ObjektHerkunft herkunft)
        {
            // Reads the origin's project folder and its data source mappings from the parameter
            // mdb; if either query fails or returns no rows, the method returns false.
            String sql;
            sql = String.Format(@"SELECT
                                           ProjektOrdner,
                                           ProjektOrdnerSYVELIO
                                         FROM
                                           T_Vwg_AppHerkunft
                                         WHERE
                                           Herkunft = '{0}'", SQLText(herkunft.m_Name));

            if (!m_DBPara.SQLAbfrage(sql))
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Herkunft einlesen fehlgeschlagen! Herkunft: {0}", herkunft.m_Name));
                return false;
            }

            if (!m_DBPara.Reader.HasRows)
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Herkunft hat keine Daten! Herkunft: {0}", herkunft.m_Name));
                return false;
            }

            // If several rows match, only the first is used.
            if (m_DBPara.Reader.Read())
            {
                if (m_fgSYVELIO)
                {
                    herkunft.m_ProjektVerzeichnis = m_DBPara.Reader["ProjektOrdnerSYVELIO"].ToString().Trim();
                }
                else
                {
                    herkunft.m_ProjektVerzeichnis = m_DBPara.Reader["ProjektOrdner"].ToString().Trim();
                }
            }
            m_DBPara.Reader.Close();

            // A folder that does not exist as given is tried relative to the parameter mdb folder,
            // so "Projekte" with the mdb in D:\A\cvUDV gives D:\A\cvUDV\Projekte; if neither
            // exists, only a warning is logged and the method continues.
            if (!Directory.Exists(herkunft.m_ProjektVerzeichnis))
            {
                string absolutPfad = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(m_MDBParaPfad), herkunft.m_ProjektVerzeichnis);
                if (Directory.Exists(absolutPfad))
                {
                    herkunft.m_ProjektVerzeichnis = absolutPfad;
                }
                else
                {
                    m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, String.Format("      \t  Pfad '{0}' existiert nicht! Herkunft: {1}", herkunft.m_ProjektVerzeichnis, herkunft.m_Name));
                }
            }

            sql = String.Format(@"SELECT
                                    Datenquelle,
                                    DatenquelleHerkunft
                                  FROM
                                    T_Vwg_AppHerkunft_Datenquellen
                                  WHERE
                                    Herkunft = '{0}'", SQLText(herkunft.m_Name));

            if (!m_DBPara.SQLAbfrage(sql))
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Datenquellenzuordnungen der Herkunft einlesen fehlgeschlagen! Herkunft: {0}", herkunft.m_Name));
                return false;
            }

            if (!m_DBPara.Reader.HasRows)
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Herkunft hat keine Datenquellenzuordnungen! Herkunft: {0}", herkunft.m_Name));
                return false;
            }

            // Each row maps a data source name to the name used for this origin;
            // DatenQuelleVerbinden looks names up in this list.
            while (m_DBPara.Reader.Read())
            {
                syneVo.DatenquellenZuordnung dqZ = new DatenquellenZuordnung();
                dqZ.m_Datenquelle = m_DBPara.Reader["Datenquelle"].ToString().Trim();
                dqZ.m_DatenquelleHerkunft = m_DBPara.Reader["DatenquelleHerkunft"].ToString().Trim();
                herkunft.m_DatenquellenZuordnungen.Add(dqZ);
            }
            m_DBPara.Reader.Close();

            return true;
        }

        /// <summary>
        /// *****************************************************************
        /// Routine: GibVerbindungsStringParameterMdb
        /// 
        /// Zweck: Verbindungsstring der cvUDV.mdb ermitteln
        /// </summary>

        private string GibVerbindungsStringParameterMdb(string progPfad, string mdbPfad)
        {
            // Opens the config of the program at progPfad and decrypts its PasswortParameterMdb
            // setting with TripleDes.Decrypt before it goes into the connection string.
            Configuration config = ConfigurationManager.OpenExeConfiguration(progPfad);
            string parameterMdbPasswort = config.AppSettings.Settings["PasswortParameterMdb"].Value;
            parameterMdbPasswort = TripleDes.Decrypt(parameterMdbPasswort);
            m_JetProvider = "Provider=Microsoft.Jet.OLEDB.4.0";
            // The provider part comes from OleDbDienste.GibJetOleDbProvider and stays in
            // m_JetProvider for DatenQuelleVerbinden.
            OleDbDienste.GibJetOleDbProvider(out m_JetProvider);
            return String.Format("{0};Data Source={1};Persist Security Info=False;Jet OLEDB:Database Password={2}", m_JetProvider, mdbPfad, parameterMdbPasswort);
        }

        /// <summary>
        /// *****************************************************************
        /// Routine: DatenQuelleVerbinden
        /// 
        /// Zweck: Datenbankzugriff fuer die Datenquelle herstellen
        /// </summary>
        /// <param name="DatenQuellenName">Name der verbunden werden soll</param>
        /// <param name="ObjHerkunft">Herkunft mit den Datenquellenzuordnungen</param>
        /// <returns>true wenn bestanden</returns>


        private bool DatenQuelleVerbinden(string DatenQuellenName, ObjektHerkunft ObjHerkunft)
        {
            // All parts start empty; if no provider row matches below, they stay empty and are
            // used as they are.
            string fuProvider = "";
            string fuVerbindungsString = "";
            string fuDBMS = "";
            string fuDatenquelleQ = "";
            string fuAnmeldename = "";
            string fuKennwort = "";
            string fuSQLNachVerbindung = "";

            // Translates the name into this origin's name: the first mapping whose Datenquelle
            // equals the name exactly wins, and without a match the name is kept.
            foreach (syneVo.DatenquellenZuordnung dqZ in ObjHerkunft.m_DatenquellenZuordnungen)
            {
                if (dqZ.m_Datenquelle == DatenQuellenName)
                {
                    DatenQuellenName = dqZ.m_DatenquelleHerkunft;
                    break;
                }
            }

            try
            {
                string sql = "";
                // In the m_fgSYVELIO environment a data source with the suffix "_SYVELIO" is used instead
                // when one exists; otherwise the plain name stays.
                if (m_fgSYVELIO)
                {
                    sql = String.Format(@"SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", SQLText(DatenQuellenName + "_SYVELIO"));
                    if (m_DBPara.SQLAbfrage(sql))
                    {
                        if (m_DBPara.Reader.Read())
                        {
                            DatenQuellenName += "_SYVELIO";
                            m_DBPara.Reader.Close();
                        }
                    }
                }

                // The provider row supplies a template connection string, and the data source row
                // supplies the values for its ^Datenquelle, ^Anmeldename and ^Kennwort tokens.
                sql = String.Format(@"SELECT
                                        p.Provider,
                                        p.VerbindungsString,
                                        p.DBMS,
                                        q.Datenquelle,
                                        q.Anmeldename,
                                        q.Kennwort,
                                        q.SQLNachVerbindung 
                                      FROM
                                        T_Daten_Provider p,
                                        T_Daten_Quellen q
                                      WHERE
                                        p.Name = q.Provider
                                        AND q.Name = '{0}'", SQLText(DatenQuellenName));

                if (!m_DBPara.SQLAbfrage(sql))
                {
                    return false;
                }

                if (m_DBPara.Reader.Read())
                {
                    fuProvider = m_DBPara.Reader["Provider"].ToString();
                    fuVerbindungsString = m_DBPara.Reader["VerbindungsString"].ToString();
                    fuDBMS = m_DBPara.Reader["DBMS"].ToString();
                    fuDatenquelleQ = m_DBPara.Reader["DatenQuelle"].ToString();
                    fuAnmeldename = m_DBPara.Reader["Anmeldename"].ToString();
                    fuKennwort = m_DBPara.Reader["Kennwort"].ToString();
                    fuSQLNachVerbindung = m_DBPara.Reader["SQLNachVerbindung"].ToString();

                    // Only providers whose name starts with System.Data.OleDb get ^JetProvider
                    // replaced, with the value from GibVerbindungsStringParameterMdb.
                    if (System.Text.RegularExpressions.Regex.IsMatch(fuProvider, "^System\\.Data\\.OleDb", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                    {
                        fuVerbindungsString = fuVerbindungsString.Replace("^JetProvider", m_JetProvider);
                    }
                }

                m_DBPara.Reader.Close();

                // A Jet data source given as a bare file name such as "daten.mdb" has no directory
                // part and is placed next to the parameter mdb.
                if (fuDBMS == "Jet" && System.IO.Path.GetDirectoryName(fuDatenquelleQ) == "")
                {
                    fuDatenquelleQ = System.IO.Path.GetDirectoryName(m_MDBParaPfad) + "\\" + fuDatenquelleQ;
                }

                // An empty password becomes "Admin" before the tokens are replaced.
                if (fuKennwort == "")
                {
                    fuKennwort = "Admin";
                }

                // Template "Data Source=^Datenquelle;User ID=^Anmeldename" with data source db1
                // and login u becomes "Data Source=db1;User ID=u".
                fuVerbindungsString = fuVerbindungsString.Replace("^Datenquelle", fuDatenquelleQ);
                fuVerbindungsString = fuVerbindungsString.Replace("^Anmeldename", fuAnmeldename);
                fuVerbindungsString = fuVerbindungsString.Replace("^Kennwort", fuKennwort);


                // bei U-MDB Quelle eigene Verbindung reinsetzen (wird von Jet-READ benutzt) aber
                // in der T_OLE_DBDatenquellen steht noch nichts drin
                if (DatenQuellenName.ToUpper() == "CVUDV")
                {
                    fuVerbindungsString = m_DBPara.VerbindungsString;
                }

                // Each call creates a new m_DB instance.
                m_DB = new DBFactory();

                if (!m_DB.Verbinden(fuProvider, fuVerbindungsString))
                {
                    m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("Verbindung mit Datenquelle {0} konnte nicht hergestellt werden", DatenQuellenName));
                    return false;
                }

                // bei Bedarf einen optionalen SQL-Aufruf starten um weiter bestehende Verbindungen umzustellen
                if (!String.IsNullOrEmpty(fuSQLNachVerbindung.Trim()))
                {

                    // SQLNachVerbindung may hold several statements, separated by lines that
                    // contain only "#" (spaces allowed); Multiline makes ^ and $ match each line.
                    // The pieces run in order, and the first failure ends the connect with false.
                    foreach (string sql1 in System.Text.RegularExpressions.Regex.Split(fuSQLNachVerbindung, "^\\s*#\\s*$", System.Text.RegularExpressions.RegexOptions.Multiline))
                    {
                        if (!m_DB.SQLAktion(sql1))
                        {
                            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{0}\r\n", sql1));
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during the lookup or the connect is logged with its details and
                // turned into false.
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("Beim Verbinden mit der Datenquelle {0} ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{1}\r\n", DatenQuellenName, ex.ToString()));
                return false;
            }
            return true;
        }

        /// <summary>
        /// *****************************************************************
        /// Routine: SQLsAusfuehren
        /// 
        /// Zweck: Die Liste der SQLs mit einer Transaktion ausfuehren.
        ///        Bei Fehler wird die Transaktion rueckgaengig gemacht.
        /// </summary>

        private bool SQLsAusfuehren()
        {
            // Runs m_SQLs on m_DB in one transaction; blank entries are skipped, the first failing
            // statement is logged, the transaction is rolled back and the rest do not run, and
            // only full success commits.
            m_DB.TransaktionBeginnen();
            foreach (string sql in m_SQLs)
            {
                if (!String.IsNullOrWhiteSpace(sql))
                {
                    if (!m_DB.SQLAktion(sql))
                    {
                        m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                        m_DB.TransaktionAbbrechen();
                        return false;
                    }
                }
            }

            m_DB.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// *****************************************************************
        /// Routine: SQLAusfuehren
        /// 
        /// Zweck: Das SQL mit einer Transaktion ausfuehren.
        ///        Bei Fehler wird die Transaktion rueckgaengig gemacht.
        /// </summary>

        private bool SQLAusfuehren(String sql, DB db)
        {
            // Same transaction handling for a single statement on the given connection.
            db.TransaktionBeginnen();

            if (!db.SQLAktion(sql))
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                db.TransaktionAbbrechen();
                return false;
            }
            db.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// *****************************************************************
        /// Routine: SQLsAusfuehren
        /// 
        /// Zweck: Die Liste der SQLs mit einer Transaktion ausfuehren.
        ///        Bei Fehler wird die Transaktion rueckgaengig gemacht.
        /// </summary>

        private bool SQLsAusfuehren(List<String> sqls, DB db)
        {
            // Same handling as the parameterless overload, but for the given list and connection.
            db.TransaktionBeginnen();
            foreach (string sql in sqls)
            {
                if (!String.IsNullOrWhiteSpace(sql))
                {
                    if (!db.SQLAktion(sql))
                    {
                        m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                        db.TransaktionAbbrechen();
                        return false;
                    }
                }
            }
            db.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// *****************************************************************
        /// Routine: VerbindungenSchliessen
        /// 
        /// Zweck: Verbindungen schliessen
        /// </summary>

        private void VerbindungenSchliessen()
        {
            // Each field is checked for null because Ausfuehren also calls this after failures
            // that happen before m_DB or the connections exist.
            if (m_DB != null)
            {
                m_DB.Schliessen();
            }
            if (m_DBPara != null)
            {
                m_DBPara.Schliessen();
            }
            if (m_Log != null)
            {
                m_Log.Schliessen();
            }
        }

        /// <summary>
        /// *****************************************************************
        /// Routine: OeffneLog
        /// 
        /// Zweck: Log Datei anzeigen
        /// </summary>

        private void OeffneLog()
        {
            // The log is closed before Notepad opens the file, and the file is opened only when
            // m_fgZeigeLog was set and it has not been shown yet.
            if (m_Log != null)
            {
                m_Log.Schliessen();
                if (m_fgZeigeLog && !m_fgLogAngezeigt)
                {
                    m_fgLogAngezeigt = true;
                    Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
                }
            }
        }
    }
}
