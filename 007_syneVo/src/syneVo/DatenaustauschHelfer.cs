/*
 * Resolves the folders for import input, import output and export by reading named values from
 * T_Allgemeine_Parameter and checking them against the file system. Each public method runs the
 * same chain per folder: GibParAllg reads the configured value, a name ending in SYVELIO is tried
 * first when the flag is set, and a missing or blank value falls back to the plain name. A value
 * naming no existing folder is replaced by the first existing folder found in a directory table
 * for that purpose, and a second Directory.Exists check decides the outcome. Failures are written
 * to the optional log and returned as false, and the caller's ref for that folder is left as it
 * was. All queries go through the passed DB object and are read through its Reader one after
 * another.
 */
using System;
using System.IO;
using SYVELIO;

namespace syneVo
{
    public static class DatenaustauschHelfer
    {
        /// <summary>
        /// Resolves the import input and output folders. For SYVELIO, the "SYVELIO" parameter is tried
        /// first and the plain parameter is used if it fails or is empty. If the folder does not
        /// exist, the first existing folder from the directory table is used. The output refs are
        /// written only once both lookups succeed for that folder.
        /// </summary>
        public static bool HoleImportPfade(bool fgSYVELIO, ref DB DBPara, Log log, ref string EingangsPfad, ref string AusgangsPfad)
        {
            // Pfad holds the parameter name that the log messages report, while PfadTmp carries
            // the folder value through every fallback step for both folders.
            string Pfad = "";
            string PfadTmp = "";

            if (fgSYVELIO)
            {
                Pfad = "UDV Apps > Import > Eingangspfad SYVELIO";
                // GibParAllg appends "_SYVELIO" itself when fgSYVELIO is set, so this first lookup queries
                // the name "... Eingangspfad SYVELIO_SYVELIO" before "... Eingangspfad SYVELIO".
                if (!DatenaustauschHelfer.GibParAllg(fgSYVELIO, ref DBPara, Pfad, ref PfadTmp, false))
                {
                    // Reached when neither 'Eingangspfad SYVELIO_SYVELIO' nor 'Eingangspfad
                    // SYVELIO' has a row. The flag is still set, so this call tries
                    // 'Eingangspfad_SYVELIO' and then 'Eingangspfad', which means up to four names
                    // are queried before the failure is logged.
                    Pfad = "UDV Apps > Import > Eingangspfad";
                    if (!DatenaustauschHelfer.GibParAllg(fgSYVELIO, ref DBPara, Pfad, ref PfadTmp, false))
                    {
                        if (log != null) log.Eintrag(Log.Wichtigkeit.FehlerGering, string.Format("      \t  {0}", "Import Eingangspfad konnte nicht ermittelt werden! Parameter: " + Pfad));
                        return false;
                    }
                }
                else
                {
                    // GibParAllg reports success for a row whose value is blank, so that case is
                    // caught here and sent down the same plain-name fallback. A non-blank value is
                    // kept even if the folder it names is missing.
                    if (string.IsNullOrWhiteSpace(PfadTmp))
                    {
                        Pfad = "UDV Apps > Import > Eingangspfad";
                        if (!DatenaustauschHelfer.GibParAllg(fgSYVELIO, ref DBPara, Pfad, ref PfadTmp, false))
                        {
                            if (log != null) log.Eintrag(Log.Wichtigkeit.FehlerGering, string.Format("      \t  {0}", "Import Eingangspfad konnte nicht ermittelt werden! Parameter: " + Pfad));
                            return false;
                        }
                    }
                }
            }
            else
            {
                // Without the flag GibParAllg skips the suffixed query, so only the plain name is
                // read and a missing row fails at once.
                Pfad = "UDV Apps > Import > Eingangspfad";
                if (!DatenaustauschHelfer.GibParAllg(fgSYVELIO, ref DBPara, Pfad, ref PfadTmp, false))
                {
                    if (log != null) log.Eintrag(Log.Wichtigkeit.FehlerGering, string.Format("      \t  {0}", "Import Eingangspfad konnte nicht ermittelt werden! Parameter: " + Pfad));
                    return false;
                }
            }

            // A blank or missing folder is not yet an error here, since the directory table may
            // name one. Directory.Exists gives false for an empty string, so a blank value takes
            // this path too.
            if (!Directory.Exists(PfadTmp))
            {
                if (!DatenaustauschHelfer.HoleImportEingangsPfadAusTabelle(ref DBPara, log, ref PfadTmp))
                {
                    if (log != null) log.Eintrag(Log.Wichtigkeit.FehlerGering, string.Format("      \t  {0}", "Import Eingangspfad nicht vorhanden!"));
                    return false;
                }
                // The table helper also returns true when the table is empty or lists no existing
                // folder, and it leaves PfadTmp unchanged in those cases. This second check is
                // what turns them into a failure.
                if (!Directory.Exists(PfadTmp))
                {
                    if (log != null) log.Eintrag(Log.Wichtigkeit.FehlerGering, string.Format("      \t  {0}", "Import Eingangspfad nicht vorhanden!"));
                    return false;
                }
            }

            // The input folder reaches the caller as soon as it is resolved, so a later failure on
            // the output folder returns false with EingangsPfad already set.
            EingangsPfad = PfadTmp;

            // The output folder goes through the same name fallback. PfadTmp still holds the input
            // folder at this point, but every branch that continues has overwritten it, because a
            // lookup that finds no row returns false.
            if (fgSYVELIO)
            {
                Pfad = "UDV Apps > Import > Ausgangspfad SYVELIO";
                if (!DatenaustauschHelfer.GibParAllg(fgSYVELIO, ref DBPara, Pfad, ref PfadTmp, false))
                {
                    Pfad = "UDV Apps > Import > Ausgangspfad";
                    if (!DatenaustauschHelfer.GibParAllg(fgSYVELIO, ref DBPara, Pfad, ref PfadTmp, false))
                    {
                        if (log != null) log.Eintrag(Log.Wichtigkeit.FehlerGering, string.Format("      \t  {0}", "Import Ausgangspfad konnte nicht ermittelt werden! Parameter: " + Pfad));
                        return false;
                    }
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(PfadTmp))
                    {
                        Pfad = "UDV Apps > Import > Ausgangspfad";
                        if (!DatenaustauschHelfer.GibParAllg(fgSYVELIO, ref DBPara, Pfad, ref PfadTmp, false))
                        {
                            if (log != null) log.Eintrag(Log.Wichtigkeit.FehlerGering, string.Format("      \t  {0}", "Import Ausgangspfad konnte nicht ermittelt werden! Parameter: " + Pfad));
                            return false;
                        }
                    }
                }
            }
            else
            {
                Pfad = "UDV Apps > Import > Ausgangspfad";
                if (!DatenaustauschHelfer.GibParAllg(fgSYVELIO, ref DBPara, Pfad, ref PfadTmp, false))
                {
                    if (log != null) log.Eintrag(Log.Wichtigkeit.FehlerGering, string.Format("      \t  {0}", "Import Ausgangspfad konnte nicht ermittelt werden! Parameter: " + Pfad));
                    return false;
                }
            }

            if (!Directory.Exists(PfadTmp))
            {
                // The output rescue reads T_Vwg_AppVerzeichnisse_Import, whereas the input folder
                // is rescued from T_Vwg_AppVerzeichnisse_Upload.
                if (!DatenaustauschHelfer.HoleImportAusgangsPfadAusTabelle(ref DBPara, log, ref PfadTmp))
                {
                    if (log != null) log.Eintrag(Log.Wichtigkeit.FehlerGering, string.Format("      \t  {0}", "Import Ausgangspfad nicht vorhanden!"));
                    return false;
                }
                if (!Directory.Exists(PfadTmp))
                {
                    if (log != null) log.Eintrag(Log.Wichtigkeit.FehlerGering, string.Format("      \t  {0}", "Import Ausgangspfad nicht vorhanden!"));
                    return false;
                }
            }

            AusgangsPfad = PfadTmp;

            return true;
        }

        /// <summary>
        /// Scans T_Vwg_AppVerzeichnisse_Upload and copies the first trimmed Verzeichnis value that
        /// exists on disk into the ref, so row order decides between several existing folders.
        /// False means only that the query failed. An empty table, or one with no existing folder,
        /// still gives true and leaves the ref untouched.
        /// </summary>
        private static bool HoleImportEingangsPfadAusTabelle(ref DB DBPara, Log log, ref string ImportEingangsPfad)
        {
            string SQL = String.Format("SELECT Verzeichnis FROM T_Vwg_AppVerzeichnisse_Upload");
            if (!DBPara.SQLAbfrage(SQL))
            {
                if (log != null) log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("      \t  {0}", "SQL kann nicht ausgefuehrt werden:\r\n\r\n" + SQL + "\r\n"));
                return false;
            }

            if (!DBPara.Reader.HasRows)
            {
                if (log != null) log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("      \t  {0}", "SQL liefert keine Werte:\r\n\r\n" + SQL + "\r\n"));
                return true;
            }

            while (DBPara.Reader.Read())
            {
                // Trimming before the existence check lets a value stored with leading or trailing
                // blanks still match its folder.
                string sTmp = DBPara.Reader["Verzeichnis"].ToString().Trim();
                if (Directory.Exists(sTmp))
                {
                    ImportEingangsPfad = sTmp;
                    break;
                }
            }
            DBPara.Reader.Close();

            return true;
        }

        /// <summary>
        /// Same scan as HoleImportEingangsPfadAusTabelle, but over T_Vwg_AppVerzeichnisse_Import,
        /// with the same meaning of true and false.
        /// </summary>
        private static bool HoleImportAusgangsPfadAusTabelle(ref DB DBPara, Log log, ref string ImportAusgangsPfad)
        {
            string SQL = String.Format("SELECT Verzeichnis FROM T_Vwg_AppVerzeichnisse_Import");
            if (!DBPara.SQLAbfrage(SQL))
            {
                if (log != null) log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("      \t  {0}", "SQL kann nicht ausgefuehrt werden:\r\n\r\n" + SQL + "\r\n"));
                return false;
            }

            if (!DBPara.Reader.HasRows)
            {
                if (log != null) log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("      \t  {0}", "SQL liefert keine Werte:\r\n\r\n" + SQL + "\r\n"));
                return true;
            }

            while (DBPara.Reader.Read())
            {
                string sTmp = DBPara.Reader["Verzeichnis"].ToString().Trim();
                if (Directory.Exists(sTmp))
                {
                    ImportAusgangsPfad = sTmp;
                    break;
                }
            }
            DBPara.Reader.Close();

            return true;
        }

        /// <summary>
        /// Resolves the export folder with the same SYVELIO-first fallback and the same directory-table
        /// rescue as the import folders.
        /// </summary>
        public static bool HoleExportPfad(bool fgSYVELIO, ref DB DBPara, Log log, ref string Pfad)
        {
            // ExportPfad holds the parameter name that the log messages report. The folder value
            // travels in PfadTmp and is copied to the ref only after it passes the existence
            // checks.
            string ExportPfad = "";
            string PfadTmp = "";

            if (fgSYVELIO)
            {
                ExportPfad = "UDV Apps > Export > Pfad SYVELIO";
                // With the flag set, up to four names are tried in turn under 'UDV Apps > Export
                // >': 'Pfad SYVELIO_SYVELIO', 'Pfad SYVELIO', then 'Pfad_SYVELIO' and 'Pfad'.
                if (!DatenaustauschHelfer.GibParAllg(fgSYVELIO, ref DBPara, ExportPfad, ref PfadTmp, false))
                {
                    ExportPfad = "UDV Apps > Export > Pfad";
                    if (!DatenaustauschHelfer.GibParAllg(fgSYVELIO, ref DBPara, ExportPfad, ref PfadTmp, false))
                    {
                        if (log != null) log.Eintrag(Log.Wichtigkeit.FehlerGering, string.Format("      \t  {0}", "Exportpfad konnte nicht ermittelt werden! Parameter: " + ExportPfad));
                        return false;
                    }
                }
                else
                {
                    // A value that is found but blank is treated like a missing one and retried
                    // under the plain name.
                    if (string.IsNullOrWhiteSpace(PfadTmp))
                    {
                        ExportPfad = "UDV Apps > Export > Pfad";
                        if (!DatenaustauschHelfer.GibParAllg(fgSYVELIO, ref DBPara, ExportPfad, ref PfadTmp, false))
                        {
                            if (log != null) log.Eintrag(Log.Wichtigkeit.FehlerGering, string.Format("      \t  {0}", "Exportpfad konnte nicht ermittelt werden! Parameter: " + ExportPfad));
                            return false;
                        }
                    }
                }
            }
            else
            {
                ExportPfad = "UDV Apps > Export > Pfad";
                if (!DatenaustauschHelfer.GibParAllg(fgSYVELIO, ref DBPara, ExportPfad, ref PfadTmp, false))
                {
                    if (log != null) log.Eintrag(Log.Wichtigkeit.FehlerGering, string.Format("      \t  {0}", "Exportpfad konnte nicht ermittelt werden! Parameter: " + ExportPfad));
                    return false;
                }
            }

            if (!Directory.Exists(PfadTmp))
            {
                // The two failures log different texts: one for a query that could not run, and
                // one for a table that was empty or named no existing folder.
                if (!DatenaustauschHelfer.HoleExportPfadAusTabelle(ref DBPara, log, ref PfadTmp))
                {
                    if (log != null) log.Eintrag(Log.Wichtigkeit.FehlerGering, string.Format("      \t  {0}", "Exportpfad konnte nicht aus Tabelle ermittelt werden!"));
                    return false;
                }
                if (!Directory.Exists(PfadTmp))
                {
                    if (log != null) log.Eintrag(Log.Wichtigkeit.FehlerGering, string.Format("      \t  {0}", "Exportpfad nicht vorhanden!"));
                    return false;
                }
            }

            Pfad = PfadTmp;

            return true;
        }

        /// <summary>
        /// Rescue scan for the export folder over T_Vwg_AppVerzeichnisse_Download. It returns true
        /// for an empty table or one with no existing folder, so the second Directory.Exists check
        /// in HoleExportPfad is what rejects those cases.
        /// </summary>
        private static bool HoleExportPfadAusTabelle(ref DB DBPara, Log log, ref string Exportpfad)
        {
            string SQL = String.Format("SELECT Verzeichnis FROM T_Vwg_AppVerzeichnisse_Download");
            if (!DBPara.SQLAbfrage(SQL))
            {
                if (log != null) log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("      \t  {0}", "SQL kann nicht ausgefuehrt werden:\r\n\r\n" + SQL + "\r\n"));
                return false;
            }

            if (!DBPara.Reader.HasRows)
            {
                if (log != null) log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("      \t  {0}", "SQL liefert keine Werte:\r\n\r\n" + SQL + "\r\n"));
                return true;
            }

            while (DBPara.Reader.Read())
            {
                string sTmp = DBPara.Reader["Verzeichnis"].ToString().Trim();
                if (Directory.Exists(sTmp))
                {
                    Exportpfad = sTmp;
                    break;
                }
            }
            DBPara.Reader.Close();

            return true;
        }

        /// <summary>
        /// Reads a value from T_Allgemeine_Parameter by name. With fgSYVELIO set, the name plus "_SYVELIO"
        /// is tried first. The value is trimmed, and the first row wins if a name has duplicates.
        /// fgFlrMdg shows a message box when nothing is found.
        /// </summary>
        private static bool GibParAllg(bool fgSYVELIO, ref DB DBPara, String ParaName, ref String ParaWert, bool fgFlrMdg)
        {
            // Single quotes are doubled so the name can sit inside a quoted SQL literal; for
            // example, Pfad 'A' becomes Pfad ''A''. A null name is treated as empty.
            string ParaNameSQL = (ParaName ?? "").Replace("'", "''");

            // SYVELIO
            if (fgSYVELIO)
            {
                string SQLCOS = String.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", ParaNameSQL + "_SYVELIO");
                // If this query fails or finds no row, the method goes on quietly to the plain
                // name. Only the plain lookup can return false or show the message.
                if (DBPara.SQLAbfrage(SQLCOS))
                {
                    if (DBPara.Reader.Read())
                    {
                        ParaWert = DBPara.Reader["Wert"].ToString().Trim();
                        DBPara.Reader.Close();
                        return true;
                    }
                }
            }

            // Normal
            string SQL = String.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", ParaNameSQL);
            // When the SYVELIO query returns no row, its reader is not closed before this second query
            // runs on the same connection.
            if (!DBPara.SQLAbfrage(SQL)) return false;

            // Wert gefunden
            if (DBPara.Reader.Read())
            {
                // A row whose Wert is blank still returns true with an empty string. When the
                // method returns false, ParaWert keeps its previous content.
                ParaWert = DBPara.Reader["Wert"].ToString().Trim();
                DBPara.Reader.Close();
                return true;
            }
            // Kein Wert gefunden 
            else
            {
                // Every call in this class passes false here, so their lookups never show the
                // message box.
                if (fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(String.Format("UDV: kann Parameter '{0}' nicht in T_Allgemeine_Parameter finden!", ParaName));
                }
                return false;
            }
        }
    }
}
