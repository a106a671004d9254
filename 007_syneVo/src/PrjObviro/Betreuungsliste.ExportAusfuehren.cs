/*
 * Builds the care list export: it takes its SQL from general parameters or falls back to built-in
 * Oracle queries, loads edit and version records into lists and then hands off to Export.
 * ExportAusfuehren is the entry point. In the app it borrows the main form's connections and
 * progress bar. ExportAusfuehrenExtern first opens its own parameter and data source connections
 * and then runs without any window. The edit and version loaders share the m_DB connection and
 * close its reader on every path before the next query runs. InDokuVwgUebertragen records exported
 * files in the document database and, unless files are to be kept, removes the rows and files of
 * earlier entries that have the same key and note.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using SYVELIO;
using syneVo;
using log4net;
using ClosedXML.Excel;
using System.Diagnostics.Eventing.Reader;
using DevExpress.XtraEditors;

namespace PrjObviro
{
    public partial class Betreuungsliste
    {
        #region Konstruktor

        /// <summary>
        /// Sets the flags, creates a protocol-level log for a timestamped file in the temp folder,
        /// gets the Jet provider string and stores the program path; no database connection is made
        /// here.
        /// </summary>
        public Betreuungsliste()
        {
            m_fgSYVELIO = false;
            // The SYVELIO flag is set only when one of these two marker files exists.
            if (File.Exists(@"X:\CyraRia\_Verwaltung\[-CyraRia Identifikation Beispiel-].txt") || File.Exists(@"X:\Beispiel Software\CyraRia\Verwaltung\[-CyraRia Identifikation Beispiel-].txt"))
            {
                m_fgSYVELIO = true;
            }

            // Each part after the year is padded to two digits by the 00 format, so month 3 and
            // the time 9:07:03 produce -03- and _09-07-03 in the file name.
            m_LogDatei = Path.Combine(Path.GetTempPath(), string.Format("Betreuungsliste_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
                                                                           DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
                                                                           DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
            m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Protokoll);
            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;

            m_JetProvider = "Provider=Microsoft.Jet.OLEDB.4.0";
            SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);
            Directory.GetCurrentDirectory();
            // Full path of the running assembly; ExportAusfuehrenExtern passes it to
            // GibVerbindungsStringParameterMdb when it builds the parameter MDB connection string.
            m_ProgPfad = System.Reflection.Assembly.GetExecutingAssembly().Location;
        }

        #endregion // Konstruktor

        #region Methoden

        /// <summary>
        /// Returns the main export query: the text of the general parameter if GibParAllg finds it,
        /// otherwise the built-in query. The built-in query sorts rows by the letter prefix of the
        /// building number, then by its first digit run as a number, so A2 comes before A10. Within
        /// a building, parts with no name come first, then 'REST' in any letter case, then all
        /// other parts alphabetically.
        /// </summary>
        private string SQL()
        {
            string strSQL = "";
            string Para = "Betreuungsliste > Excel-Export > SQL";

            // A parameter text is returned as it is and never passes through string.Format, so a
            // {0} in it stays literal.
            if (GibParAllg(Para, ref strSQL, false))
                return strSQL;

            // The first CTE splits BETREUER at its semicolons: the text before the first one
            // becomes the qualification and the text after the last one becomes the person id, so
            // 'SM_ETE;4711' gives SM_ETE and 4711. Without a semicolon the whole text becomes the
            // id and the qualification is NULL. V_BETREUER builds one display name per entry and
            // adds the affiliation in brackets unless it is 'TS Einheiten'. V_BETREUER_GES joins
            // all names of one care record and qualification with ' / ' in name order.
            strSQL = @"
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
  b.{0},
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
            // The placeholder becomes the quoted identifier "CLUSTER", so b."CLUSTER" is selected.
            // V_BETREUER_GES is grouped by care record and qualification, so each qualification
            // LEFT JOIN adds one column without multiplying rows and yields NULL where nobody is
            // assigned.
            return string.Format(strSQL, "\"CLUSTER\"");

        }

        /// <summary>
        /// Query for the edit records: one row per SPALTE, with all persons of that column as
        /// 'Nachname, Vorname (Zusatzkennung)' joined by ' / ' in name order, plus a single date
        /// formatted DD.MM.YYYY.
        /// </summary>
        private string SQLBearbeitung()
        {
            string strSQL = "";
            string Para = "Betreuungsliste > Excel-Export > SQL Bearbeitung";

            // A parameter text replaces the whole query. HoleBearbeitungen still reads SPALTE,
            // DATUM and PERSON, so a replacement query must return these columns.
            if (GibParAllg(Para, ref strSQL, false))
                return strSQL;

            // V_BEARBEITUNG_DATUM removes repeated dates per column, and ROW_NUMBER numbers the
            // rest from newest to oldest. The final join keeps only RN = 1, so each column yields
            // one row even if it was edited on many days.
            strSQL = @"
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
            return strSQL;

        }

        /// <summary>
        /// Query for the version history, highest NUMMER first, with the change person and the
        /// agreement person resolved to display names. HoleVersionen reads VERSION, DATUM,
        /// PERSON_AENDERUNG, AENDERUNGEN and PERSON_ABSPRACHE, so a query taken from the parameter
        /// must supply these columns.
        /// </summary>
        private string SQLVersion()
        {
            string strSQL = "";
            string Para = "Betreuungsliste > Excel-Export > SQL Version";

            if (GibParAllg(Para, ref strSQL, false))
                return strSQL;

            strSQL = @"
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
            return strSQL;
        }

        /// <summary>
        /// Resolves the export folder from the general parameter. The value is first tried under
        /// the folder of the parameter MDB and then as given; Path.Combine returns the value itself
        /// when it is rooted. Example: with the MDB in C:\Daten and the value Export,
        /// C:\Daten\Export is checked first.
        /// </summary>
        private string GibExportPfad()
        {
            string Pfad = "";
            string PfadenGes = "";

            //Es muss unterschieden werden ob das Dokument in der Doku eingelesen wird oder als normaler Excel Export.
            if (!m_fgDokuImport)
            {
                // Plain export: a missing parameter or a folder that does not exist falls back to
                // the desktop with a notice, but an empty parameter value returns an empty path
                // with no notice.
                if (!GibParAllg("Betreuungsliste > Excel-Export > Pfad", ref Pfad, false))
                {
                    MeldungsFenster.Zeigen(string.Format("Der Exportpfad existiert nicht, der Export wird auf dem Desktop gespeichert!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", "Betreuungsliste > Excel-Export > Pfad"));

                    return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }

                // This path is built before the empty check. With an empty value it is only the
                // MDB folder, and the next check keeps it from being returned.
                PfadenGes = Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), Pfad);

                if (string.IsNullOrEmpty(Pfad))
                    return "";

                if (Directory.Exists(PfadenGes))
                    return PfadenGes;


                if (Directory.Exists(Pfad))
                    return Pfad;


                //Existiert der Pfad nicht, wird der Export auf dem Desktop gespeichert.
                MeldungsFenster.Zeigen(string.Format("Der angegebene Exportpfad existiert nicht, der Export wird auf dem Desktop gespeichert!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", "Betreuungsliste > Excel-Export > Pfad"));

                return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            }
            else
            {
                // Document import mode: every failure returns an empty path and shows no dialog;
                // there is no desktop fallback.
                if (!GibParAllg("Betreuungsliste > Excel-Export > Pfad", ref Pfad, false))
                {
                    return "";
                }

                PfadenGes = Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), Pfad);

                if (string.IsNullOrEmpty(Pfad))
                    return "";

                if (Directory.Exists(PfadenGes))
                    return PfadenGes;

                if (Directory.Exists(Pfad))
                    return Pfad;

                return "";
            }
        }

        /// <summary>
        /// Loads all edit records into a fresh m_Bearbeitungen through the shared m_DB reader. It
        /// returns false only if the query fails; an empty result is logged and counts as success.
        /// </summary>
        private bool HoleBearbeitungen()
        {
            // A new list is made on each call, so a rerun does not append to an earlier result,
            // and a failed query leaves the list empty.
            m_Bearbeitungen = new List<Bearbeitung>();

            //SQL holen
            m_SQLBearbeitung = SQLBearbeitung();

            //SQL als Datenreader holen
            if (!m_DB.SQLAbfrage(m_SQLBearbeitung))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Bearbeitungen einlesen fehlgeschlagen! SQL: " + m_SQLBearbeitung));
                }
                // The reader is closed on every exit, so m_DB has no open reader when
                // HoleVersionen runs its query next.
                if (m_DB.Reader != null) m_DB.Reader.Close();
                return false;
            }

            if (m_DB.Reader.HasRows)
            {
                while (m_DB.Reader.Read())
                {
                    Bearbeitung Bearbeitung = new Bearbeitung();
                    Bearbeitung.SPALTE = m_DB.Reader["SPALTE"].ToString().Trim();
                    Bearbeitung.DATUM = m_DB.Reader["DATUM"].ToString().Trim();
                    // Receives the joined display names from the PERSON column.
                    Bearbeitung.ID_PERSON = m_DB.Reader["PERSON"].ToString().Trim();
                    m_Bearbeitungen.Add(Bearbeitung);
                }
            }
            else
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, string.Format("        \t  Keine Bearbeitungen vorhanden."));
                }
            }

            if (m_DB.Reader != null) m_DB.Reader.Close();

            return true;
        }

        /// <summary>
        /// Same pattern as HoleBearbeitungen, for the version rows: a fresh m_Versionen each call,
        /// false only when the query fails, an empty result logged as success, and the reader
        /// closed on every path.
        /// </summary>
        private bool HoleVersionen()
        {
            m_Versionen = new List<Version>();

            //SQL holen
            m_SQLVersion = SQLVersion();

            //SQL als Datenreader holen
            if (!m_DB.SQLAbfrage(m_SQLVersion))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Versionen einlesen fehlgeschlagen! SQL: " + m_SQLVersion));
                }
                if (m_DB.Reader != null) m_DB.Reader.Close();
                return false;
            }

            if (m_DB.Reader.HasRows)
            {
                while (m_DB.Reader.Read())
                {
                    // Only these five columns are copied; ID_GUID and BEZEICHNER from the query
                    // are not read here.
                    Version Version = new Version();
                    Version.VERSION = m_DB.Reader["VERSION"].ToString().Trim();
                    Version.DATUM = m_DB.Reader["DATUM"].ToString().Trim();
                    Version.ID_PERSON_AENDERUNG = m_DB.Reader["PERSON_AENDERUNG"].ToString().Trim();
                    Version.AENDERUNGEN = m_DB.Reader["AENDERUNGEN"].ToString().Trim();
                    Version.ID_PERSON_ABSPRACHE = m_DB.Reader["PERSON_ABSPRACHE"].ToString().Trim();
                    m_Versionen.Add(Version);
                }
            }
            else
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, string.Format("        \t  Keine Versionen vorhanden."));
                }
            }

            if (m_DB.Reader != null) m_DB.Reader.Close();

            return true;
        }

        /// <summary>
        /// Doubles single quotes so a value fits inside a quoted SQL literal: O'Brien becomes
        /// O''Brien, and null becomes an empty string. Nothing else is changed, so it only serves
        /// values placed between quotes.
        /// </summary>
        private static string SQLTextMaskieren(string Wert)
        {
            return Wert == null ? "" : Wert.Replace("'", "''");
        }

        /// <summary>
        /// Records the exported Excel and/or PDF file in T_Dokumente of the document database,
        /// keyed by the row id, the table id of the main form and the fixed note. The delete and
        /// the inserts go to DokuDBSQLsAusfuehren as one list.
        /// </summary>
        private bool InDokuVwgUebertragen(string Dateiname, string DateinamePDF, string Id, string Bezeichnerpfad)
        {
            string Tabelle = m_FormHaupt.m_TabellenInfo.Id;
            string Bezeichnung = string.Format("Betreuungsliste vom {0}", DateTime.Now.ToString("dd.MM.yyyy"));
            // The note keeps its earlier text: entries written before are found by it below.
            string Bemerkung = "Automatisch erzeugte Spleissübersicht";
            List<string> SQLs = new List<string>();
            // Stays null when old files are kept, which also skips the file deletion loop below.
            List<string> Dateinamen = null;

            //Alte Datei löschen
            if (!m_fgDateienBehalten)
            {
                //Alte Dateinamen holen
                Dateinamen = HoleDateinamen(Id, Tabelle, Bemerkung);

                // The old file names are read before this DELETE joins the batch, because once the
                // batch has run, the rows that name those files are gone.
                SQLs.Add(string.Format("DELETE FROM T_Dokumente WHERE UDVSchluesselWert = '{0}' AND UDVTabId = '{1}' AND Bemerkung = '{2}'", SQLTextMaskieren(Id), SQLTextMaskieren(Tabelle), SQLTextMaskieren(Bemerkung)));
            }

            //SQL Excel
            if (m_fgExcel)
            {
                // One row is added per chosen format, and the Excel and PDF rows differ only in
                // the file name. ErstelltAm goes in unquoted, in the form AccessSQLAusDateTime
                // returns.
                SQLs.Add(string.Format("INSERT INTO T_Dokumente (Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Bemerkung,ErstelltAm) VALUES ('{0}','{1}','{2}', '{3}','{4}','{5}','{6}',{7})",
                                        SQLTextMaskieren(Bezeichnung), SQLTextMaskieren(Dateiname), "ID_GUID", SQLTextMaskieren(Id), SQLTextMaskieren(Tabelle), SQLTextMaskieren(Bezeichnerpfad), SQLTextMaskieren(Bemerkung), AccessSQLAusDateTime(DateTime.Now)));
            }

            //SQL PDF
            if (m_fgPDF)
            {
                SQLs.Add(string.Format("INSERT INTO T_Dokumente (Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Bemerkung,ErstelltAm) VALUES ('{0}','{1}','{2}', '{3}','{4}','{5}','{6}',{7})",
                                        SQLTextMaskieren(Bezeichnung), SQLTextMaskieren(DateinamePDF), "ID_GUID", SQLTextMaskieren(Id), SQLTextMaskieren(Tabelle), SQLTextMaskieren(Bezeichnerpfad), SQLTextMaskieren(Bemerkung), AccessSQLAusDateTime(DateTime.Now)));
            }


            // If the batch fails, no rows are written and the old files stay on disk.
            if (!DokuDBSQLsAusfuehren(SQLs))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Bericht konnte nicht in DokuVwg eingetragen werden!"));
                }
                return false;
            }

            // A null list means the filename query failed. The files are then left on disk,
            // although the DELETE of their rows above has run.
            if (Dateinamen != null)
            {
                // Files are deleted only after the batch has succeeded, by name inside
                // m_DokuVwgOrdner.
                foreach (string dateiname in Dateinamen)
                {
                    // Each file has its own try, so a failure is logged and the remaining files
                    // are still deleted; the method returns true either way.
                    try
                    {
                        //Datei löschen
                        File.Delete(Path.Combine(m_DokuVwgOrdner, dateiname));
                    }
                    catch (Exception)
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Alte Dateien konnten nicht vollständig gelöscht werden!"));
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the file names of all T_Dokumente rows with the given key from m_DBDoku. It
        /// returns null when the query fails and an empty list when no row matches, so a caller can
        /// tell the two cases apart.
        /// </summary>
        private List<string> HoleDateinamen(string Id, string TabId, string Bemerkung)
        {
            List<string> Dateinamen = new List<string>();

            //SQL zusammenstellen
            string SQL = string.Format("SELECT DateiName FROM T_Dokumente WHERE UDVSchluesselWert = '{0}' AND UDVTabId = '{1}' AND Bemerkung = '{2}'",
                                        SQLTextMaskieren(Id), SQLTextMaskieren(TabId), SQLTextMaskieren(Bemerkung));

            //SQL als Datenreader holen
            if (!m_DBDoku.SQLAbfrage(SQL))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Daten einlesen fehlgeschlagen! SQL: " + SQL));
                }
                if (m_DBDoku.Reader != null) m_DBDoku.Reader.Close();
                return null;
            }

            if (m_DBDoku.Reader.HasRows)
            {
                while (m_DBDoku.Reader.Read())
                {
                    Dateinamen.Add(m_DBDoku.Reader["DateiName"].ToString().Trim());
                }
            }
            else
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, string.Format("        \t  Keine Dateien zum Löschen vorhanden."));
                }
            }

            if (m_DBDoku.Reader != null) m_DBDoku.Reader.Close();

            return Dateinamen;
        }

        /// <summary>
        /// Entry point for runs without the main form. It opens the parameter MDB and the
        /// OBVIRO_SACHINFO.NET data source itself and then runs ExportAusfuehren(true), which calls
        /// VerbindungenExternSchliessen near its end. The early returns here leave any connection
        /// that was already opened as it is.
        /// </summary>
        public bool ExportAusfuehrenExtern(string MDBParaPfad)
        {
            // Must be set first: GibVerbindungsStringParameterMdb receives it here, and
            // GibExportPfad later builds the export folder from its directory.
            m_MDBParaPfad = MDBParaPfad;

            m_DBPara = new SYVELIO.DB();
            m_DBPara.FehlerMeldungAusgeben = false;
            m_VerbStr = GibVerbindungsStringParameterMdb(m_ProgPfad, m_MDBParaPfad);

            if (!m_DBPara.Verbinden(m_VerbStr))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Verbindung mit cvUDV.mdb fehlgeschlagen!"));
                }
                return false;
            }

            // In this mode m_DB gets a new DBFactory, whereas the in-app path takes the main
            // form's m_DB.
            m_DB = new SYVELIO.DBFactory();
            m_DB.FehlerMeldungAusgeben = false;
            if (!DatenQuelleVerbinden("OBVIRO_SACHINFO.NET", ref m_DB, false))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Verbindung mit Datenquelle fehlgeschlagen: OBVIRO_SACHINFO.NET"));
                }
                return false;
            }

            if (!ExportAusfuehren(true))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Excel Export erstellen fehlgeschlagen!"));
                }
                return false;
            }


            return true;
        }

        /// <summary>
        /// Runs the whole export. fgExtern true means no main form: no dialog, no progress bar, no
        /// grid refresh and no document import. The loading and export stages all run even after an
        /// earlier one has failed. Any failure sets m_fgFehlerVorhanden, which forces the log to be
        /// shown and makes the method return false.
        /// </summary>
        public bool ExportAusfuehren(bool fgExtern)
        {
            m_fgExtern = fgExtern;

            if (!m_fgExtern)
            {
                // In-app mode borrows both connections from the main form; they are not opened
                // here.
                m_DB = m_FormHaupt.m_DB;
                m_DBPara = m_FormHaupt.m_DBPara;
            }

            //extern wird nie eine Doku übertragen
            if (m_fgExtern)
                m_fgDokuImport = false;

            //extern wird nie ein Popup-Fenster gezeigt
            bool fgZeigeFenster = true;
            // fgZeigeFenster is passed to Export, while the dialogs of this method check
            // m_fgExtern directly.
            if (m_fgExtern)
                fgZeigeFenster = false;

            // Document import needs a non-empty BezeichnerPfadFeld, a grid column of that name and
            // a working document database connection. Each failed check shows a message and
            // returns false before the export path is read or the progress bar is touched.
            if (m_fgDokuImport)
            {
                //Bezeichnerpfadfeld soll in DokuVwg gelegt werden, das Feld muss also gefüllt sein
                if (String.IsNullOrWhiteSpace(m_FormHaupt.m_TabellenInfo.BezeichnerPfadFeld))
                {
                    MeldungsFenster.Zeigen(string.Format("Bezeichnerpfad nicht gesetzt!"));
                    return false;
                }

                //Prüfen ob Spalte vorhanden ist
                if (SpaltenIndex(m_FormHaupt.m_DataGrid, m_FormHaupt.m_TabellenInfo.BezeichnerPfadFeld, true) == -1)
                {
                    MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", m_FormHaupt.m_TabellenInfo.BezeichnerPfadFeld));
                    return false;
                }

                //Verbindung mit Dokumentendatenbank herstellen
                if (!DokuDBVerbindungHerstellen())
                {
                    MeldungsFenster.Zeigen(string.Format("Verbindung zur Dokumentendatenbank fehlgeschlagen!"));
                    return false;
                }
            }

            //Exportpfad
            m_ExcelPfadNeu = GibExportPfad();

            //Falls Zeigefenster Statusprogressbar holen
            ToolStripProgressBar tsPBar = m_fgExtern ? null : m_FormHaupt.pbSQLite;
            // The bar has a single step from 0 to 1 and is filled once all stages have finished.
            if (tsPBar != null)
            {
                tsPBar.Visible = true;
                tsPBar.Minimum = 0;
                tsPBar.Maximum = 1;
                tsPBar.Value = 0;
            }

            //Falls Zeigefenster Label neben der Statusprogressbar holen
            ToolStripLabel lbPBar = m_fgExtern ? null : m_FormHaupt.lbProgressBar;
            if (lbPBar != null)
            {
                lbPBar.Text = "Betreuungsliste erstellen";
                lbPBar.Visible = true;
            }

            //Bearbeitungen holen
            if (!HoleBearbeitungen())
            {
                // A failed load does not stop the export: Export still runs with whatever the list
                // holds, which is empty after a failed query.
                m_fgFehlerVorhanden = true;
            }


            //Versionen holen
            if (!HoleVersionen())
            {
                m_fgFehlerVorhanden = true;
            }


            //Export erstellen
            if (!Export(fgZeigeFenster))
            {
                m_fgFehlerVorhanden = true;
            }

            //ProgressBar zurücksetzen falls Fenster gezeigt wird
            if (tsPBar != null && lbPBar != null)
            {
                // The reset needs both the bar and the label. DoEvents lets the full bar paint
                // before it is hidden.
                tsPBar.Value++;
                Application.DoEvents();
                tsPBar.Visible = false;
                lbPBar.Visible = false;
            }

            //Falls Fehler Vorhanden, Log immer auf dem Bildschirm zeigen
            if (m_fgFehlerVorhanden)
            {
                // m_fgFehlerVorhanden is only ever set to true in this method, so if any stage
                // failed, the log is shown and the result is false.
                m_fgZeigeLog = true;
            }

            //Datagrid mit Ergebnissen laden falls Fenster gezeigt wird

            if (!m_fgExtern)
            {
                m_FormHaupt.DataGridFuellen("", true);
            }

            //DB und DBPara schließen
            VerbindungenExternSchliessen();

            //Log öffnen
            OeffneLog();

            // The closing notice is shown only in the app, after the connections have been handled
            // and OeffneLog has run.
            if (!m_fgExtern)
            {
                if (!m_fgFehlerVorhanden)
                {
                    MeldungsFenster.Zeigen("Betreuungsliste erstellt.");
                }
                else
                {
                    MeldungsFenster.Zeigen("Fehler beim Erstellen der Betreuungsliste!");
                }
            }
            return (!m_fgFehlerVorhanden);
        }

        #endregion // Methoden
    }
}
