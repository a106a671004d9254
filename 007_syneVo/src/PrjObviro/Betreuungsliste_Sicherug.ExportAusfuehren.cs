/*
 * Prepares and runs an export of the rows in T_GEBAEUDE_BETREUUNG, each with its assigned persons
 * grouped by qualification. The constructor sets up a timestamped log file and a provider string.
 * Three methods supply SQL texts, taken from a general parameter when one is set and from built-in
 * defaults otherwise, and two loaders read edit entries and versions into lists.
 * ExportAusfuehrenExtern opens its own parameter and data-source connections and then calls
 * ExportAusfuehren, while the form path reuses the main form's connections. ExportAusfuehren picks
 * the export folder, loads edits and versions, runs Export, and records any failure in
 * m_fgFehlerVorhanden, which decides whether the log is shown and what is returned.
 */
using System;
using System.IO;
using Microsoft.Office.Interop.Word;
using System.Collections.Generic;
using static SYVELIO.SYVELIO;
using static syneVo.cvUDV;
using System.Reflection;
using System.Windows.Forms;

namespace PrjObviro
{
    public partial class Betreuungsliste_Sicherug
    {
        // Betreuungsliste_Sicherung
        // -------------------------
        // Konstruktor
        public Betreuungsliste_Sicherug()
        {
            // The flag is reset before the marker-file check, so a new instance starts from false
            // whatever an earlier object found.
            m_fgSYVELIO = false;
            // m_fgSYVELIO is true only if one of these two marker files exists. Otherwise it stays
            // false.
            if (File.Exists("X:\\CyraRia\\_Verwaltung\\[-CyraRia Identifikation SYVELIO-].txt") ||
                File.Exists("X:\\SYVELIO Systemhaus\\CyraRia\\Verwaltung\\[-CyraRia Identifikation SYVELIO-].txt"))
                m_fgSYVELIO = true;

            // The log file goes to the user's temp folder, and its name carries the current date
            // and time. The {1:00} style formats pad each part to two digits, so month 3 and
            // minute 7 become "03" and "07", and the names sort by time.
            m_LogDatei = Path.Combine(Path.GetTempPath(), string.Format("Betreuungsliste_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
            // The log object is created here, so it exists for every method below. Those methods
            // still test m_Log for null before each entry.
            m_Log       = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Protokoll);
            // Both display flags start false. ExportAusfuehren sets m_fgZeigeLog only when an
            // error was recorded.
            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;

            // Connection-Strings
            m_JetProvider = "Provider=Microsoft.Jet.OLEDB.4.0";
            // Because the parameter is passed as out, the called method must assign m_JetProvider,
            // and its result replaces the default text set just above.
            SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

            Directory.GetCurrentDirectory();

            // OS Pfade
            m_ProgPfad = Assembly.GetExecutingAssembly().Location;

        }

        // SQL
        // ---
        private string SQL()
        {
            string SQL = "";

            // SQL wird aus Paradatei geholt

            // SQL aus Paradatei holen
            string SQLPara = "";
            // The parameter path names an entry in the general parameters. When GibParAllg finds
            // it, that text replaces the whole built-in query, so a configured query must return
            // the same column names that Export expects.
            string ParameterPfad = "Betreuungsliste > Excel-Export > SQL";
            if (GibParAllg(ParameterPfad, ref SQLPara, false) == false) // wenn SQL nicht aus Paradatei geholt werden kann
            {
                // The string is both verbatim and interpolated. Double quotes inside it must be
                // doubled, as in ""CLUSTER"", and a literal curly brace would also have to be
                // doubled. The first CTE splits BETREUER: the text after the last semicolon
                // becomes ID_PERSON and the text before the first becomes QUALIFIKATION. For
                // "SM_ETE;abc" that gives QUALIFIKATION "SM_ETE" and ID_PERSON "abc".
                // V_BETREUER_GES joins all names for one row and qualification with " / ". The
                // regex then collapses a run of identical comma-separated items into one item.
                SQL = $@"
WITH
V_GEBAEUDE_BETREUUNG_BETREUER AS
(
SELECT
  ID_GUID,
  ID_BETREUUNG,
  substr(BETREUER, instr(BETREUER,';', - 1) + 1) AS ID_PERSON,
  substr(BETREUER, 1, instr(BETREUER, ';') - 1) AS QUALIFIKATION,
  ZUGEHOERIGKEIT,
  ZUSATZINFO_PRAE,
  ZUSATZINFO_POST,
  BEMERKUNGEN
FROM
  T_GEBAEUDE_BETREUUNG_BETREUER
),

V_BETREUER AS
(
SELECT
  betr.ID_BETREUUNG,
  betr.QUALIFIKATION,
  TRIM(betr.ZUSATZINFO_PRAE || CASE WHEN p.ANREDE IS NOT NULL THEN ' ' || p.ANREDE END || CASE WHEN p.TITEL IS NOT NULL THEN ' ' || p.TITEL END || CASE WHEN p.VORNAME IS NOT NULL THEN ' ' || p.VORNAME END || ' ' || p.NACHNAME || CASE WHEN betr.ZUGEHOERIGKEIT IS NOT NULL AND betr.ZUGEHOERIGKEIT <> 'TS Einheiten' THEN ' (' || betr.ZUGEHOERIGKEIT || ')' END || ' ' || betr.ZUSATZINFO_POST) AS BETREUER
FROM
  V_GEBAEUDE_BETREUUNG_BETREUER betr
  LEFT JOIN T_GEBAEUDE_PERSONEN p ON p.ID_GUID = betr.ID_PERSON
),

V_BETREUER_GES AS
(
SELECT
  ID_BETREUUNG,
  QUALIFIKATION,
  REGEXP_REPLACE((LISTAGG(BETREUER, ' / ') WITHIN GROUP (ORDER BY BETREUER)), '([^,]*)(,\1)+($|,)', '\1\3') AS BETREUER
FROM
  V_BETREUER
GROUP BY
  ID_BETREUUNG,
  QUALIFIKATION
)



SELECT
  b.LIEGENSCHAFT,
  g.gebaeudenr AS ID_GEBAEUDE,
  b.GEBAEUDETEIL,
  CASE WHEN b.HAUPTGEBAEUDETEIL = 1 THEN 'Ja' ELSE 'Nein' END AS HAUPTGEBAEUDETEIL,
  b.GEBAEUDE_BETREUUNGSSCHWERPUNKT,
  b.BETRIEB_BEZ,
  b.BETRIEB_BEZ_BEMERKUNG,
  b.GEBAEUDE_BETREIBER,
  BetriebLeiter.BETREUER AS BETRIEB_LEITER,
  BetriebIng.BETREUER AS BETRIEB_ING,
  b.SORTIER,
  b.BETRIEB_PLANGRUPPE_IH,
  b.T3_MELDUNG_ANLEGEN,
  b.STATUS,
  SmEte.BETREUER AS SM_ETE,
  SmEap.BETREUER AS SM_EAP,
  SmEapVertr.BETREUER AS SM_EAP_VERTR,
  SmEaa.BETREUER AS SM_EAA,
  SmEaaVertr.BETREUER AS SM_EAA_VERTR,
  b.EMR_WERK,
  EmsrFlk.BETREUER AS EMSR_FLK,
  b.SAP_GEW,
  SmEa.BETREUER AS SM_EA,
  ElektrAnlagVerantw.BETREUER AS ELEKTR_ANLAG_VERANTW,
  Ebs.BETREUER AS EBS,
  Ebh.BETREUER AS EBH,
  EbaE.BETREUER AS EBA_E,
  b.ENERGIERAUM_PATEN,
  b.EUB_W,
  EltEng.BETREUER AS ELT_ENG,
  b.KST,
  PortfolioManager.BETREUER AS PORTFOLIO_MANAGER,
  ObjectManager.BETREUER AS OBJECT_MANAGER,
  SmSpb.BETREUER AS SM_SPB,
  b.SAP_KNOTEN,
  b.""CLUSTER"",
  b.GEBAEUDEART,
  b.KOMMENTAR1,
  AppMan.BETREUER AS APP_MAN,
  b.KOMMENTAR2,
  BrandschutzIng.BETREUER AS BRANDSCHUTZ_ING,
  b.EINTEILUNG_WERK,
  b.T1_RELEVANT,
  DokuVtApa.BETREUER AS DOKU_VT_APA,
  DokuVtVertr.BETREUER AS DOKU_VT_VERTR,
  DokuVtAnlag.BETREUER AS DOKU_VT_ANLAG,
  DokuElektroApa.BETREUER AS DOKU_ELEKTRO_APA,
  DokuTgaApa.BETREUER AS DOKU_TGA_APA,
  MreKoord.BETREUER AS MRE_KOORD,
  b.VIP_RAEUME
FROM
  T_GEBAEUDE_BETREUUNG b
  LEFT JOIN T_GEBAEUDE g ON g.ID = b.ID_GEBAEUDE
  LEFT JOIN V_BETREUER_GES BetriebLeiter ON BetriebLeiter.ID_BETREUUNG = b.ID_GUID AND BetriebLeiter.QUALIFIKATION = 'BETRIEB_LEITER'
  LEFT JOIN V_BETREUER_GES BetriebIng ON BetriebIng.ID_BETREUUNG = b.ID_GUID AND BetriebIng.QUALIFIKATION = 'BETRIEB_ING'
  LEFT JOIN V_BETREUER_GES SmEte ON SmEte.ID_BETREUUNG = b.ID_GUID AND SmEte.QUALIFIKATION = 'SM_ETE'
  LEFT JOIN V_BETREUER_GES SmEap ON SmEap.ID_BETREUUNG = b.ID_GUID AND SmEap.QUALIFIKATION = 'SM_EAP'
  LEFT JOIN V_BETREUER_GES SmEapVertr ON SmEapVertr.ID_BETREUUNG = b.ID_GUID AND SmEapVertr.QUALIFIKATION = 'SM_EAP_VERTR'
  LEFT JOIN V_BETREUER_GES SmEaa ON SmEaa.ID_BETREUUNG = b.ID_GUID AND SmEaa.QUALIFIKATION = 'SM_EAA'
  LEFT JOIN V_BETREUER_GES SmEaaVertr ON SmEaaVertr.ID_BETREUUNG = b.ID_GUID AND SmEaaVertr.QUALIFIKATION = 'SM_EAA_VERTR'
  LEFT JOIN V_BETREUER_GES EmsrFlk ON EmsrFlk.ID_BETREUUNG = b.ID_GUID AND EmsrFlk.QUALIFIKATION = 'EMSR_FLK'
  LEFT JOIN V_BETREUER_GES SmEa ON SmEa.ID_BETREUUNG = b.ID_GUID AND SmEa.QUALIFIKATION = 'SM_EA'
  LEFT JOIN V_BETREUER_GES ElektrAnlagVerantw ON ElektrAnlagVerantw.ID_BETREUUNG = b.ID_GUID AND ElektrAnlagVerantw.QUALIFIKATION = 'ELEKTR_ANLAG_VERANTW'
  LEFT JOIN V_BETREUER_GES Ebs ON Ebs.ID_BETREUUNG = b.ID_GUID AND Ebs.QUALIFIKATION = 'EBS'
  LEFT JOIN V_BETREUER_GES Ebh ON Ebh.ID_BETREUUNG = b.ID_GUID AND Ebh.QUALIFIKATION = 'EBH'
  LEFT JOIN V_BETREUER_GES EbaE ON EbaE.ID_BETREUUNG = b.ID_GUID AND EbaE.QUALIFIKATION = 'EBA_E'
  LEFT JOIN V_BETREUER_GES EltEng ON EltEng.ID_BETREUUNG = b.ID_GUID AND EltEng.QUALIFIKATION = 'ELT_ENG'
  LEFT JOIN V_BETREUER_GES PortfolioManager ON PortfolioManager.ID_BETREUUNG = b.ID_GUID AND PortfolioManager.QUALIFIKATION = 'PORTFOLIO_MANAGER'
  LEFT JOIN V_BETREUER_GES ObjectManager ON ObjectManager.ID_BETREUUNG = b.ID_GUID AND ObjectManager.QUALIFIKATION = 'OBJECT_MANAGER'
  LEFT JOIN V_BETREUER_GES SmSpb ON SmSpb.ID_BETREUUNG = b.ID_GUID AND SmSpb.QUALIFIKATION = 'SM_SPB'
  LEFT JOIN V_BETREUER_GES AppMan ON AppMan.ID_BETREUUNG = b.ID_GUID AND AppMan.QUALIFIKATION = 'APP_MAN'
  LEFT JOIN V_BETREUER_GES BrandschutzIng ON BrandschutzIng.ID_BETREUUNG = b.ID_GUID AND BrandschutzIng.QUALIFIKATION = 'BRANDSCHUTZ_ING'
  LEFT JOIN V_BETREUER_GES DokuVtApa ON DokuVtApa.ID_BETREUUNG = b.ID_GUID AND DokuVtApa.QUALIFIKATION = 'DOKU_VT_APA'
  LEFT JOIN V_BETREUER_GES DokuVtVertr ON DokuVtVertr.ID_BETREUUNG = b.ID_GUID AND DokuVtVertr.QUALIFIKATION = 'DOKU_VT_VERTR'
  LEFT JOIN V_BETREUER_GES DokuVtAnlag ON DokuVtAnlag.ID_BETREUUNG = b.ID_GUID AND DokuVtAnlag.QUALIFIKATION = 'DOKU_VT_ANLAG'
  LEFT JOIN V_BETREUER_GES DokuElektroApa ON DokuElektroApa.ID_BETREUUNG = b.ID_GUID AND DokuElektroApa.QUALIFIKATION = 'DOKU_ELEKTRO_APA'
  LEFT JOIN V_BETREUER_GES DokuTgaApa ON DokuTgaApa.ID_BETREUUNG = b.ID_GUID AND DokuTgaApa.QUALIFIKATION = 'DOKU_TGA_APA'
  LEFT JOIN V_BETREUER_GES MreKoord ON MreKoord.ID_BETREUUNG = b.ID_GUID AND MreKoord.QUALIFIKATION = 'MRE_KOORD'
ORDER BY
  regexp_substr(g.gebaeudenr,'[A-Z]+'),
  to_number(regexp_substr(g.gebaeudenr,'\d+') ),
  g.gebaeudenr,
  CASE
    WHEN b.GEBAEUDETEIL IS NULL THEN 1
    WHEN UPPER(b.GEBAEUDETEIL) = 'REST' THEN 2
    ELSE 3
  END,
  b.GEBAEUDETEIL NULLS FIRST
";
            }
            else
                SQL = SQLPara;
            // The returned text is passed unchanged to the database query by the caller. No check
            // is made on a configured text.
            return SQL;
        }

        /// <summary>
        /// Returns the query that lists, for each SPALTE value, the persons who edited it and the
        /// latest edit date. The configured-parameter override works the same way as in SQL().
        /// </summary>
        private string SQLBearbeitung()
        {
            string SQL = "";

            // SQL wird aus Paradatei geholt

            // SQL aus Paradatei holen
            string SQLPara = "";
            string ParameterPfad = "Betreuungsliste > Excel-Export > SQL Bearbeitung";
            if (GibParAllg(ParameterPfad, ref SQLPara, false) == false) // wenn SQL nicht aus Paradatei geholt werden kann
            {
                // V_BEARBEITUNG builds "Nachname, Vorname (Zusatzkennung)" for each person and
                // joins the names of one SPALTE with " / ". V_DATUM numbers the distinct dates of
                // each SPALTE from newest to oldest, and the join keeps only RN = 1. If a SPALTE
                // has dates 01.02. and 15.03., only 15.03. is shown. The date comes back as
                // DD.MM.YYYY text.
                SQL = $@"
WITH V_BEARBEITUNG AS
(
SELECT DISTINCT
  b.SPALTE,
  REGEXP_REPLACE((LISTAGG((p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN ', ' || p.VORNAME END || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END), ' / ') WITHIN GROUP (ORDER BY (p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN ', ' || p.VORNAME END || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END))), '([^,]*)(,\1)+($|,)', '\1\3') AS PERSON
FROM
  T_GEBAEUDE_BEARBEITUNG b
  LEFT JOIN T_GEBAEUDE_PERSONEN p ON p.ID_GUID = b.ID_PERSON
GROUP BY
  b.SPALTE
),

V_BEARBEITUNG_DATUM AS
(
SELECT DISTINCT
  SPALTE,
  DATUM
FROM
  T_GEBAEUDE_BEARBEITUNG
),

V_DATUM AS
(
SELECT DISTINCT
  SPALTE,
  DATUM,
  ROW_NUMBER() OVER (PARTITION BY SPALTE ORDER BY DATUM DESC) AS RN
FROM
  V_BEARBEITUNG_DATUM
ORDER BY
  SPALTE,
  DATUM DESC
)

SELECT
  b.SPALTE,
  b.PERSON,
  TO_CHAR(d.DATUM, 'DD.MM.YYYY') AS DATUM
FROM
  V_BEARBEITUNG b
  LEFT JOIN V_DATUM d ON d.SPALTE = b.SPALTE AND d.RN = 1
ORDER BY
  b.SPALTE,
  d.DATUM DESC
";
            }
            else
                SQL = SQLPara;
            // HoleBearbeitungen reads the columns SPALTE, PERSON and DATUM by name, so a
            // configured replacement query must keep those aliases.
            return SQL;
        }

        /// <summary>
        /// Returns the version-history query, with the same parameter override as the two methods
        /// above.
        /// </summary>
        private string SQLVersion()
        {
            string SQL = "";

            // SQL wird aus Paradatei geholt

            // SQL aus Paradatei holen
            string SQLPara = "";
            string ParameterPfad = "Betreuungsliste > Excel-Export > SQL Version";
            if (GibParAllg(ParameterPfad, ref SQLPara, false) == false) // wenn SQL nicht aus Paradatei geholt werden kann
            {
                // Each version row resolves two person IDs into display names through separate
                // joins with T_GEBAEUDE_PERSONEN. A missing person yields NULL in that column.
                // Rows come newest NUMMER first, and HoleVersionen keeps that order in
                // m_Versionen.
                SQL = $@"
SELECT
  v.NUMMER,
  v.VERSION,
  TO_CHAR(v.DATUM, 'DD.MM.YYYY') AS DATUM,
  p_aenderung.NACHNAME || CASE WHEN p_aenderung.VORNAME IS NOT NULL THEN ', ' || p_aenderung.VORNAME END || CASE WHEN p_aenderung.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p_aenderung.ZUSATZKENNUNG || ')' END AS PERSON_AENDERUNG,
  v.AENDERUNGEN,
  p_absprache.NACHNAME || CASE WHEN p_absprache.VORNAME IS NOT NULL THEN ', ' || p_absprache.VORNAME END || CASE WHEN p_absprache.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p_absprache.ZUSATZKENNUNG || ')' END AS PERSON_ABSPRACHE,

  v.ID_GUID,
  v.NUMMER AS BEZEICHNER

FROM
  T_GEBAEUDE_BEARBEITUNG_VERSION v
  LEFT JOIN T_GEBAEUDE_PERSONEN p_aenderung ON p_aenderung.ID_GUID = v.ID_PERSON_AENDERUNG
  LEFT JOIN T_GEBAEUDE_PERSONEN p_absprache ON p_absprache.ID_GUID = v.ID_PERSON_ABSPRACHE

ORDER BY
  v.NUMMER DESC
";
            }
            else
                SQL = SQLPara;
            // HoleVersionen reads VERSION, DATUM, PERSON_AENDERUNG, AENDERUNGEN and
            // PERSON_ABSPRACHE by name. A configured query must provide those aliases.
            return SQL;
        }

        // Betreuungsliste_Sicherung
        // -------------------------
        private string GibExportPfad()
        {
            // The parameter value is first tried relative to the folder of m_MDBParaPfad and then
            // as given. Path.Combine returns the second part unchanged when it is rooted, so an
            // absolute parameter works in both checks.
            string ExportPfad = "";

            // wenn kein Doku-Import
            if (m_fgDokuImport == false)
            {
                // Prüfen, ob Parameter aus Paradatei geholt werden kann
                if (GibParAllg("Betreuungsliste > Excel-Export > Pfad", ref ExportPfad, false) == false)
                {
                    // Without document import, a missing parameter is reported to the user and the
                    // export falls back to the desktop instead of failing.
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Der Exportpfad existiert nicht, der Export wird auf dem Desktop gespeichert!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", "Betreuungsliste > Excel-Export > Pfad"));
                    return Environment.GetFolderPath(Environment.SpecialFolder.Desktop); // Desktop
                }

                // Pfad mit relativem Pfad versehen
                string rPfad = Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), ExportPfad);

                // Wenn leer dann zurück
                if (string.IsNullOrEmpty(ExportPfad) == true)
                    return "";

                // The relative form is checked first. A folder that exists under both
                // interpretations therefore resolves next to the parameter database.
                if (Directory.Exists(rPfad) == true)
                    return rPfad;
                else if (Directory.Exists(ExportPfad) == true)
                    return ExportPfad;
                else
                {
                    // The parameter exists but names no existing folder, so the user is warned and
                    // the desktop is used.
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Der angegebene Exportpfad existiert nicht, der Export wird auf dem Desktop gespeichert!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", "Betreuungsliste > Excel-Export > Pfad"));
                    return Environment.GetFolderPath(Environment.SpecialFolder.Desktop); // Desktop
                }
            }
            else // wenn Doku-Import
            {
                // With document import, every failure returns "" silently. The result never falls
                // back to the desktop and no message box is shown.
                if (GibParAllg("Betreuungsliste > Excel-Export > Pfad", ref ExportPfad, false) == false)
                    return "";
                
                // setze relativen Pfad zusammen
                string rPfad = Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), ExportPfad);

                // Wenn leer dann zurück
                if (string.IsNullOrEmpty(ExportPfad) == true)
                    return "";

                // Same lookup order as the other branch: the path relative to the parameter
                // database first, then the value as given.
                if (Directory.Exists(rPfad) == true)
                    return rPfad;
                else if (Directory.Exists(ExportPfad) == true)
                    return ExportPfad;
                else
                    return "";
            }
        }

        /// <summary>
        /// die Bearbeitungen werden aus T_GEBAEUDE_BEARBEITUNG geholt
        /// </summary>
        /// <returns></returns>
        private bool HoleBearbeitungen()
        {
            // A fresh list is created on every call, so entries from an earlier run are dropped
            // even when the query fails.
            m_Bearbeitungen = new List<Bearbeitung>();

            // The SQL text is kept in a field so the failure log can include it.
            m_SQLBearbeitung = SQLBearbeitung();

            // m_DB is shared with other queries. Every return path below closes its reader so the
            // next query on the same connection can open one.
            if (m_DB.SQLAbfrage(m_SQLBearbeitung) == false) // Fehler
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format($"      \t  Bearbeitungen einlesen fehlgeschlagen! SQL: {m_SQLBearbeitung}"));
                if (m_DB.Reader != null) m_DB.Reader.Close(); // DB-Reader schließen
                return false;
            }
            else
            {
                // An empty result counts as success with an empty list. Only a failed query
                // returns false.
                if (m_DB.Reader.HasRows == false) // kein Datensatz
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Keine Bearbeitungen vorhanden."));
                    if (m_DB.Reader != null) m_DB.Reader.Close(); // DB-Reader schließen
                    return true;
                }
                else
                {
                    while (m_DB.Reader.Read() == true) // Datensätze durchgehen
                    {
                        Bearbeitung b = new Bearbeitung();

                        // Trim removes padding from fixed-width columns. A NULL column yields an
                        // empty string, because DBNull.ToString returns "".
                        b.SPALTE = m_DB.Reader["SPALTE"].ToString().Trim();
                        b.DATUM = m_DB.Reader["DATUM"].ToString().Trim();
                        // ID_PERSON receives the joined display names from the PERSON column of
                        // the query, not a person key.
                        b.ID_PERSON = m_DB.Reader["PERSON"].ToString().Trim();

                        // Entries stay in query order, which is SPALTE ascending.
                        m_Bearbeitungen.Add(b);
                    }

                    if (m_DB.Reader != null) m_DB.Reader.Close(); // DB-Reader schließen
                    return true;
                }
            }
        }

        /// <summary>
        /// die Versionen werden aus T_GEBAEUDE_BEARBEITUNG_VERSION geholt
        /// </summary>
        /// <returns></returns>
        private bool HoleVersionen()
        {
            // Like HoleBearbeitungen, the list is replaced on each call and stays empty on failure
            // or when there are no rows.
            m_Versionen = new List<Version>();

            m_SQLVersion = SQLVersion();

            // The same reader-closing rule applies here because the query also runs on the shared
            // m_DB connection.
            if (m_DB.SQLAbfrage(m_SQLVersion) == false) // Fehler
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format($"      \t  Versionen einlesen fehlgeschlagen! SQL: {m_SQLVersion}"));
                if (m_DB.Reader != null) m_DB.Reader.Close(); // DB-Reader schließen
                return false;
            }
            else
            {
                // No versions is treated as success, so ExportAusfuehren does not flag an error
                // for an empty table.
                if (m_DB.Reader.HasRows == false) // kein Datensatz
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Keine Versionen vorhanden."));
                    if (m_DB.Reader != null) m_DB.Reader.Close(); // DB-Reader schließen
                    return true;
                }
                else
                {
                    while (m_DB.Reader.Read() == true) // Datensätze durchgehen
                    {
                        // Version here is the nested type filled by this class. It is not
                        // System.Version, which is also in scope through the using directives.
                        Version v = new Version();

                        v.VERSION = m_DB.Reader["VERSION"].ToString().Trim();
                        v.DATUM = m_DB.Reader["DATUM"].ToString().Trim();
                        // Both person fields hold formatted names from the query, or "" when the
                        // join found no person.
                        v.ID_PERSON_AENDERUNG = m_DB.Reader["PERSON_AENDERUNG"].ToString().Trim();
                        v.AENDERUNGEN = m_DB.Reader["AENDERUNGEN"].ToString().Trim();
                        v.ID_PERSON_ABSPRACHE = m_DB.Reader["PERSON_ABSPRACHE"].ToString().Trim();

                        // Order follows the query, which puts the highest NUMMER first.
                        m_Versionen.Add(v);
                    }

                    if (m_DB.Reader != null) m_DB.Reader.Close(); // DB-Reader schließen
                    return true;
                }
            }
        }   

        /// <summary>
        /// Übertragung der Excel-Datei in DokuVwg, falls vorgesehen
        /// </summary>
        /// <param name="Dateiname"></param>
        /// <param name="DateinamePDF"></param>
        /// <param name="Id"></param>
        /// <param name="Bezeichnerpfad"></param>
        /// <returns></returns>
        private bool InDokuVwgUebertragen(string Dateiname, string DateinamePDF, string Id, string Bezeichnerpfad)
        {
            // Auslesen von Tabellenparameter
            string TabId = m_FormHaupt.m_TabellenInfo.Id;

            // The date in the description is taken at call time in dd.MM.yyyy form. Repeated runs
            // on the same day give identical descriptions.
            string bezeichnung = string.Format("Betreuungsliste vom {0}", DateTime.Now.ToString("dd.MM.yyyy"));
            // The note keeps its earlier text: entries written before are found by it below.
            string bemerkung = "Automatisch erzeugte Spleissübersicht";

            // All statements are collected and handed over together to DokuDBSQLsAusfuehren. The
            // order matters: the DELETE is queued before the INSERTs, so the new rows survive it.
            List<string> SQLs = new List<string>();
            // Stays null when old files are kept, which also skips the file deletion below.
            List<string> dateinamen = null;

            // Prüfen welche Dateien schon vorhanden sind
            if (m_fgDateienBehalten == false) // Wenn vorhandene Dateien gelöscht werden sollen
            {
                // The file names must be read before the DELETE runs, because afterwards the rows
                // that name them are gone. The filter matches the DELETE exactly, so only files of
                // the removed rows are collected.
                dateinamen = HoleDateinamen(Id, TabId, bemerkung); // Dateinamen aller vorhandenen Eintragungen holen 

                // Einträge löschen
                SQLs.Add($@"DELETE FROM T_Dokumente WHERE UDVSchluesselWert = '{SqlText(Id)}' AND UDVTabId = '{SqlText(TabId)}' AND Bemerkung = '{SqlText(bemerkung)}'");
            }

            // Excel and PDF each get their own row with the same description and key. If neither
            // flag is set, only the DELETE, if any, is executed.
            if(m_fgExcel == true)
                SQLs.Add($@"INSERT INTO T_Dokumente (Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Bemerkung,ErstelltAm) VALUES ('{SqlText(bezeichnung)}','{SqlText(Dateiname)}','ID_GUID', '{SqlText(Id)}','{SqlText(TabId)}','{SqlText(Bezeichnerpfad)}','{SqlText(bemerkung)}',{AccessSQLAusDateTime(DateTime.Now)})");
            // Every text value passes through SqlText so that embedded single quotes do not end
            // the SQL literal.
            if(m_fgPDF == true)
                SQLs.Add($@"INSERT INTO T_Dokumente (Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Bemerkung,ErstelltAm) VALUES ('{SqlText(bezeichnung)}','{SqlText(DateinamePDF)}','ID_GUID', '{SqlText(Id)}','{SqlText(TabId)}','{SqlText(Bezeichnerpfad)}','{SqlText(bemerkung)}',{AccessSQLAusDateTime(DateTime.Now)})");

            // Eintragen der Daten und Speicherung der Dateien im DokuVwg-Ordner
            if (DokuDBSQLsAusfuehren(SQLs) == false)
            {
                // On failure the old files are left on disk, because the file-deletion step is
                // never reached.
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Bericht konnte nicht in DokuVwg eingetragen werden!"));
                return false;
            }

            // null means the lookup failed. In that case no files are deleted, although the DELETE
            // of the rows above has run.
            if (dateinamen != null) // Wenn Dateinamen holen auch nicht fehlgeschlagen ist
            {
                // Paths are built from m_DokuVwgOrdner and the stored name, so the stored names
                // are treated as relative to that folder.
                foreach(string d in dateinamen) // Dateinamen durchlaufen
                {
                    // Each file is deleted in its own try block, so one locked file does not stop
                    // the others. File.Delete raises no error for a file that does not exist.
                    try // Dateien löschen
                    {
                        File.Delete(Path.Combine(m_DokuVwgOrdner, d));
                    }
                    catch (Exception)
                    {
                        // The warning is logged once for each failed file, and the loop continues.
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Alte Dateien konnten nicht vollständig gelöscht werden!"));
                    }
                }
            }

            // Success here reflects the database step only. Failed file deletions are logged but
            // do not change the result.
            return true;
        }

        /// <summary>
        /// Maskiert Hochkommas für SQL-Textwerte
        /// </summary>
        private static string SqlText(string wert)
        {
            // Doubles every single quote, so O'Neil becomes O''Neil inside a quoted SQL literal. A
            // null input returns null, which string interpolation inserts as an empty string.
            return wert?.Replace("'", "''");
        }

        /// <summary>
        /// Holt die Dateinamen aller vorhandenen Eintragungen zum aktuellen Datensatz (Id)
        /// </summary>
        /// <param name="Id"></param>
        private List<string> HoleDateinamen(string Id, string TabId, string Bemerkung)
        {
            // Uses the document database connection m_DBDoku, not m_DB, so it relies on
            // DokuDBVerbindungHerstellen having run earlier in ExportAusfuehren.
            List<string> dateinamen = new List<string>(); // Dateinamen

            // Id, table id and note together identify the documents created by earlier runs for
            // the same record.
            string SQL = $@"SELECT DateiName FROM T_Dokumente WHERE UDVSchluesselWert = '{SqlText(Id)}' AND UDVTabId = '{SqlText(TabId)}' AND Bemerkung = '{SqlText(Bemerkung)}'";

            // Returning null, not an empty list, tells InDokuVwgUebertragen that the lookup itself
            // failed, so it deletes no files.
            if (m_DBDoku.SQLAbfrage(SQL) == false) // Fehler
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format($"      \t  Daten einlesen fehlgeschlagen! SQL: {SQL}"));
                if (m_DBDoku.Reader != null) m_DBDoku.Reader.Close(); // DB-Reader schließen
                return null;
            }
            else
            {
                // No matching rows gives an empty list. The caller then loops zero times and
                // deletes nothing.
                if (m_DBDoku.Reader.HasRows == false) // kein Datensatz
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Keine Dateien zum Löschen vorhanden."));
                    if (m_DBDoku.Reader != null) m_DBDoku.Reader.Close(); // DB-Reader schließen
                    return dateinamen;
                }

                while (m_DBDoku.Reader.Read() == true) // Datensätze durchgehen
                {
                    // File names are trimmed so that Path.Combine in the caller does not get
                    // trailing spaces.
                    dateinamen.Add(m_DBDoku.Reader["DateiName"].ToString().Trim());
                }

                // The reader is closed on each path so m_DBDoku can run the following statements.
                if (m_DBDoku.Reader != null) m_DBDoku.Reader.Close(); // DB-Reader schließen
            }

            return dateinamen;
        }

        /// <summary>
        /// Excel-Export erstellen wird hier erstellt, wenn es aus der cvUDV heraus kommt!
        /// </summary>
        /// <param name="MDBParaPfad"></param>
        /// <returns></returns>
        public bool ExportAusfuehrenExtern(string MDBParaPfad)
        {
            // The parameter path must be set first. GibExportPfad later builds its relative export
            // folder from the directory of this path.
            m_MDBParaPfad = MDBParaPfad;

            // A new parameter-database connection is created here because no main form supplies
            // one on this path. Error messages are turned off so failures go only to the log.
            m_DBPara = new SYVELIO.DB();
            m_DBPara.FehlerMeldungAusgeben = false;

            // The connection string is built from the program location set in the constructor and
            // the given parameter file.
            m_VerbStr = GibVerbindungsStringParameterMdb(m_ProgPfad, m_MDBParaPfad);

            // Verbinden
            if (m_DBPara.Verbinden(m_VerbStr) == false)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Verbindung mit cvUDV.mdb fehlgeschlagen!"));
                return false;
            }

            // Connection-Strings
            m_DB = new SYVELIO.DBFactory();
            // The data connection is also created with error messages off, for the same log-only
            // reporting.
            m_DB.FehlerMeldungAusgeben = false;

            // Datenquelle auslesen,p_fgReader=False
            if (DatenQuelleVerbinden(@"OBVIRO_SACHINFO.NET", ref m_DB, false) == false) // wenn Fehler beim Verbinden der Datenquelle
            {
                // A failed data-source connection ends the run before any export or log display
                // happens. The caller only receives false.
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Verbindung mit Datenquelle fehlgeschlagen: OBVIRO_SACHINFO.NET"));
                return false;
            }

            // Export ausführen
            if (ExportAusfuehren(true) == false)
            {
                // ExportAusfuehren(true) has already set the error flag and handled the log. This
                // entry adds a summary line only.
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Excel Export erstellen fehlgeschlagen!"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// diese Funktion wird immer aufgerufen, je nachdem was als Formular übergeben wird
        /// </summary>
        /// <param name="fgExtern"></param>
        /// <returns></returns>
        public bool ExportAusfuehren(bool fgExtern)
        {
            // The flag chooses where connections and UI come from. With false, m_FormHaupt must be
            // set, because its connections, grid and progress controls are used.
            m_fgExtern = fgExtern; // Extern: Export als exe oder vom UDV-Formhaupt

            if (m_fgExtern == false) // wenn vom FormHaupt gestartet wird
            {
                // On the form path, the form's open connections are shared instead of new ones
                // being created. ExportAusfuehrenExtern creates its own before calling this
                // method.
                m_DB = m_FormHaupt.m_DB;
                m_DBPara = m_FormHaupt.m_DBPara;
            }

            // Wenn extern, sollen keine Dokus ausgelesen werden.
            // Wird auch nur in der exe deaktviert
            if (m_fgExtern == true)
                m_fgDokuImport = false;

            // Prüfen, wo das Programm ausgeführt wird => wenn extern, dann Excel-Export in externe Pfade (Pfad liegt in cvUDV)
            bool fgSYVELIO = true;
            // The local flag is simply the inverse of m_fgExtern and is passed to Export. The
            // m_fgSYVELIO field from the constructor is not consulted here.
            if (m_fgExtern == true)
                fgSYVELIO = false;

            // Wenn Doku-Import aktiviert ist
            if (m_fgDokuImport == true)
            {
                // Document import needs the field that holds the descriptor path. Without it, the
                // method stops with a message and returns false before anything is exported.
                if (string.IsNullOrWhiteSpace(m_FormHaupt.m_TabellenInfo.BezeichnerPfadFeld) == true) // Prüfen ob Bezeichnerpfad gesetzt ist
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format($@"Bezeichnerpfad nicht gesetzt!"));
                    return false;
                }
                else // Prüfen ob Feld aus Bezeichnerpfad in SQL enthalten ist
                {
                    // SpaltenIndex returning -1 means the grid's result set lacks that column, so
                    // the value could not be read later.
                    if (SpaltenIndex(m_FormHaupt.m_DataGrid, m_FormHaupt.m_TabellenInfo.BezeichnerPfadFeld, true) == -1)
                    {
                        SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", m_FormHaupt.m_TabellenInfo.BezeichnerPfadFeld));
                        return false;
                    }
                }

                // The document database connection is opened here, before any export.
                // HoleDateinamen and InDokuVwgUebertragen depend on it.
                if (DokuDBVerbindungHerstellen() == false) // Prüfen Verbindung zu Doku-DB
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format($@"Verbindung zur Dokumentendatenbank fehlgeschlagen!"));
                    return false;
                }
            }

            // Pfade für den Export-Pfad holen und falls nicht vorhanden, wird auf den Desktop gespeichert
            m_ExcelPfadNeu = GibExportPfad();

            // Wenn es aus der cvUDV heraus kommt, soll kein ProgressBar ausgegeben werden, weil es noch zu viel Arbeit ist, es von der exe aus aufzurufen!
            ToolStripProgressBar progressbar = m_fgExtern ? null : m_FormHaupt.pbSQLite;
            // The bar is set to the range 0 to 1. It shows only start and finish: a single
            // increment at the end moves it from 0 to 1.
            if (progressbar != null)
            {
                progressbar.Visible = true;
                progressbar.Minimum = 0;
                progressbar.Maximum = 1;
                progressbar.Value = 0;
            }

            // Anzeige ProgressBar-Info festlegen
            ToolStripLabel pbInfo = m_fgExtern ? null : m_FormHaupt.lbProgressBar;
            // The label appears only on the form path, because pbInfo is null for external runs.
            if (pbInfo != null)
            {
                pbInfo.Text = "Betreuungsliste erstellen";
                pbInfo.Visible = true;
            }

            // Bearbeitungen holen, aber nicht abbrechen, wenn Fehler!
            if (HoleBearbeitungen() == false)
                m_fgFehlerVorhanden = true;

            // Versionen holen, aber nicht abbrechen, wenn Fehler!
            if (HoleVersionen() == false)
                m_fgFehlerVorhanden = true;

            // Export ausführen
            if (Export(fgSYVELIO) == false)
                m_fgFehlerVorhanden = true;
            
            // Anzeige ProgressBar beenden
            if (progressbar != null && pbInfo != null)
            {
                // The value is raised to 1, and DoEvents lets the form repaint the full bar before
                // both controls are hidden.
                progressbar.Value++;
                System.Windows.Forms.Application.DoEvents();
                progressbar.Visible = false;
                pbInfo.Visible = false;
            }

            // bei Fehler => LogDatei öffnen
            #region LogDatei öffnen

            if (m_fgFehlerVorhanden == true)
            {
                // Only the display request is set here. OeffneLog acts on it after the connections
                // are closed.
                m_fgZeigeLog = true;
            }
            #endregion // LogDatei öffnen

            // Datagrid neu füllen, wenn es vom FormHaupt gestartet wurde
            if (m_fgExtern == false)
                m_FormHaupt.DataGridFuellen("", true);

            // Verbindungen schließen
            VerbindungenExternSchliessen();

            // Log öffne, wenn ein Problem vorhanden ist
            OeffneLog();

            if (m_fgExtern == false)
            {
                // Mitteilung ausgeben
                if (m_fgFehlerVorhanden == false)
                {
                    // Messages are shown only on the form path, so an external run reports only
                    // through its return value and the log.
                    SYVELIO.MeldungsFenster.Zeigen("Betreuungsliste erstellt.");
                }
                else
                {
                    SYVELIO.MeldungsFenster.Zeigen("Fehler beim Erstellen der Betreuungsliste!");
                }
            }

            // The result mirrors m_fgFehlerVorhanden. This method only ever sets that flag to
            // true, so a failure while reading edits, versions or exporting all lead to false,
            // even though the export still ran to the end.
            if (m_fgFehlerVorhanden == false)
                return true; // Rückgabewert
            else
                return false; // Rückgabewert
        }
    }
}
