/*
 * Imports scanned documents from a folder the user picks and files each one by address in a
 * tracking table and a separate document database. Ausfuehren runs the steps in a fixed order:
 * read parameters, turn file names into descriptors, compare them with existing tracking rows,
 * check them against an address list and a house-connection list, build SQL, then copy files and
 * run the SQL. Every step reads and flags the same m_Dokumente list, so each step relies on the
 * flags the earlier ones set. All database work goes through the shared m_DB and m_DBDoku objects
 * of the main form, and every step logs to one temp log file that is opened in Notepad when the
 * run fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace QuataNia
{
    /// <summary>
    /// One run of the import, meant to be started once through Ausfuehren; the fields keep the
    /// state that is passed from one step to the next.
    /// </summary>
    public class AllgemeinerHADokuImport
    {
        private syneVo.FormHaupt m_FormHaupt;
        private SYVELIO.Log m_Log;
        /// <summary>
        /// Full path of the log in the temp folder, built once in the constructor from m_Zeitpunkt,
        /// so each instance writes its own file.
        /// </summary>
        private string m_LogDatei;
        /// <summary>
        /// Set to true by every failure or warning path in Ausfuehren just before OeffneLog, which
        /// then opens the log for the user.
        /// </summary>
        private bool m_fgZeigeLog;
        /// <summary>
        /// Guards against a second Notepad window when OeffneLog is called more than once.
        /// </summary>
        private bool m_fgLogAngezeigt;
        /// <summary>
        /// Time stamp of construction, year-month-day_hour-minute-second with two-digit parts; it
        /// names both the log file and the backup subfolder inside m_Ordner.
        /// </summary>
        private string m_Zeitpunkt;
        private string m_Ordner;
        /// <summary>
        /// One entry per descriptor, not per file: a file whose house number part contains '+' adds
        /// several entries that share the same source, target and backup paths.
        /// </summary>
        private List<Dokumentendatei> m_Dokumente;
        /// <summary>
        /// Rows already in the tracking table m_DBTabelle; BestimmeImportDateien uses them to skip
        /// or update entries.
        /// </summary>
        private List<Dokumentendatei> m_VorhandeneDokumente;
        /// <summary>
        /// ADRESSE values from the configured address query; AbgleichAdressen compares them to
        /// descriptors by exact string equality.
        /// </summary>
        private List<string> m_Adressen;
        /// <summary>
        /// ADRESSE values from the configured house-connection query, compared the same way as
        /// m_Adressen.
        /// </summary>
        private List<string> m_HA;

        /// <summary>
        /// Filled by HoleParameter; the empty defaults stay in place for the optional prefix and
        /// folder parameters when they are not configured.
        /// </summary>
        private string m_DateiPraefix = "";
        private string m_Gemeinde = "";
        private string m_DBTabelle = "";
        private string m_UDVTabId = "";
        private string m_DokuOrdner = "";
        private string m_UDVBezeichner = "";
        private string m_SQLAdressen = "";
        private string m_SQLHA = "";

        /// <summary>
        /// Address check is on by default and house-connection check off by default; HoleParameter
        /// can only switch each to the other state, never back.
        /// </summary>
        private bool m_fgPruefeAdressen = true;
        private bool m_fgPruefeHA = false;

        public AllgemeinerHADokuImport(syneVo.FormHaupt FormHauptEin)
        {
            // Each part reads DateTime.Now separately, so a run that crosses a second or minute
            // boundary during these reads can mix values from two moments.
            m_Zeitpunkt = string.Format("{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}",
                                        System.DateTime.Now.Year,
                                        System.DateTime.Now.Month,
                                        System.DateTime.Now.Day,
                                        System.DateTime.Now.Hour,
                                        System.DateTime.Now.Minute,
                                        System.DateTime.Now.Second);
            m_LogDatei = Path.Combine(Path.GetTempPath(), string.Format("SkizzenImport_LOG_{0}.log", m_Zeitpunkt));
            // The log is opened at Trace level at construction, before Ausfuehren writes anything,
            // and is closed only by OeffneLog.
            m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Trace);
            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;
            m_FormHaupt = FormHauptEin;
        }

        /// <summary>
        /// Returns false when the user cancels, when a step fails or when any document fails to
        /// import; returns true after a refusal outside write mode, when the folder has no files,
        /// and on success. Each failing step leaves the rest unrun, and the main table is reloaded
        /// only after Importieren succeeds.
        /// </summary>
        public bool Ausfuehren()
        {
            // The import writes to both databases, so it is refused outside write mode; returning
            // true here means the caller does not treat the refusal as an error.
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }

            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("  ------\t------------------"));
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("  START:\t- SKIZZEN IMPORT -"));

            FolderBrowserDialog fdbOrdner = new FolderBrowserDialog();
            // Starts the dialog in the folder of m_MDBParaPfad when that folder exists; otherwise
            // the dialog keeps its default start folder.
            if (!string.IsNullOrWhiteSpace(m_FormHaupt.m_MDBParaPfad)
                && Directory.Exists(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad)))
            {
                fdbOrdner.SelectedPath = Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad);
            }
            if (fdbOrdner.ShowDialog() == DialogResult.OK)
            {
                m_Ordner = fdbOrdner.SelectedPath;
            }
            else
            {
                return false;
            }
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("        \t  Skizzenordner: '{0}'", m_Ordner));

            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("  START:\t- HOLE PARAMETER -"));
            // HoleParameter must run first: every later step reads the table name, the prefix, the
            // municipality and the two queries it stores.
            if (!HoleParameter())
            {
                m_fgZeigeLog = true;
                OeffneLog();
                return false;
            }
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("  ENDE: \t- HOLE PARAMETER -"));

            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("  START:\t- HOLE DATEIEN -"));
            if (!HoleImportDateien())
            {
                m_fgZeigeLog = true;
                OeffneLog();
                return false;
            }
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("  ENDE: \t- HOLE DATEIEN -"));

            // An empty folder is not an error, but the log is still shown so the user sees the
            // warning.
            if (m_Dokumente.Count < 1)
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  Keine Skizzen zum Importieren gefunden!"));
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("  ENDE: \t- SKIZZEN IMPORT -"));
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("  ------\t------------------"));
                m_fgZeigeLog = true;
                OeffneLog();
                return true;
            }

            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("  START:\t- HOLE VORHANDENE DATEIEN -"));
            // HoleVorhandeneDateien only loads rows; BestimmeImportDateien then flags entries
            // against them and must run before the address checks, because it can set the
            // alternative descriptor those checks compare.
            if (!HoleVorhandeneDateien())
            {
                m_fgZeigeLog = true;
                OeffneLog();
                return false;
            }
            BestimmeImportDateien();
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("  ENDE: \t- HOLE VORHANDENE DATEIEN -"));

            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("  START:\t- HOLE ADRESSEN -"));
            // Each list is loaded and then compared at once; the comparison step itself cannot
            // fail.
            if (!HoleAdressen())
            {
                m_fgZeigeLog = true;
                OeffneLog();
                return false;
            }
            AbgleichAdressen();
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("  ENDE: \t- HOLE ADRESSEN -"));

            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("  START:\t- HOLE WASSER HA -"));
            if (!HoleHA())
            {
                m_fgZeigeLog = true;
                OeffneLog();
                return false;
            }
            AbgleichHA();
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("  ENDE: \t- HOLE WASSER HA -"));

            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("  START:\t- ERSTELLE SQLS -"));
            // ErstelleImportSQLs needs every flag set by the three comparison steps, because it
            // picks the statement from them.
            if (!ErstelleImportSQLs())
            {
                m_fgZeigeLog = true;
                OeffneLog();
                return false;
            }
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("  ENDE: \t- ERSTELLE SQLS -"));

            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("  START:\t- IMPORTIEREN -"));
            // Importieren goes on after a failed document and reports false at the end, so a
            // partial import still reaches this branch and shows the log.
            if (!Importieren())
            {
                m_fgZeigeLog = true;
                OeffneLog();
                return false;
            }
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("  ENDE: \t- IMPORTIEREN -"));

            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("  ENDE: \t- SKIZZEN IMPORT -"));
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("  ------\t------------------"));
            // The main form's table is reloaded with null sender and arguments so the new or
            // changed tracking rows appear.
            m_FormHaupt.cmTabelleNeuLaden(null, null);

            // On this path m_fgZeigeLog is still false, because every branch that sets it returns
            // first, so OeffneLog only closes the log and the success message below is always
            // shown.
            OeffneLog();

            if (!m_fgZeigeLog)
            {
                SYVELIO.MeldungsFenster.Zeigen("Skizzen importieren durchgeführt.");
            }

            return true;
        }

        /// <summary>
        /// Reads all settings under the key prefix of the current table Id, each key formed as Id +
        /// " &gt; " + name. The prefix and the target folder are optional and their lookup result
        /// is ignored, while the municipality, the UDV name and both SQL queries must exist and be
        /// non-blank, or the method logs which key is at fault and returns false. The lookup's last
        /// argument is false in every call.
        /// </summary>
        private bool HoleParameter()
        {
            // The UDV table Id is the current table Id without the trailing " > Verwaltung >
            // Dokumentenimport"; an Id made only of that text leaves an empty string and stops the
            // import.
            m_UDVTabId = m_FormHaupt.m_TabellenInfo.Id.Replace(" > Verwaltung > Dokumentenimport", "");
            if (string.IsNullOrWhiteSpace(m_UDVTabId))
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  UDV Tabellen Id konnte nicht bestimmt werden!"));
                return false;
            }

            //Parameter Prüfe Adressen
            string PruefeAdressen = "1";
            // The defaults are passed by ref, so a missing parameter keeps the value on; only "0",
            // "NEIN" or "FALSE", in any case and with surrounding spaces, switches the check off.
            if (m_FormHaupt.GibParAllg(m_FormHaupt.m_TabellenInfo.Id + " > Prüfe Adressen", ref PruefeAdressen, false))
            {
                if (PruefeAdressen.ToUpper().Trim() == "0" ||
                    PruefeAdressen.ToUpper().Trim() == "NEIN" ||
                    PruefeAdressen.ToUpper().Trim() == "FALSE")
                {
                    m_fgPruefeAdressen = false;
                }
            }

            //Parameter Prüfe Hausanschluss
            string PruefeHA = "0";
            // Works the other way round from the address check: off by default, on only for "1",
            // "JA" or "TRUE".
            if (m_FormHaupt.GibParAllg(m_FormHaupt.m_TabellenInfo.Id + " > Prüfe Hausanschluss", ref PruefeHA, false))
            {
                if (PruefeHA.ToUpper().Trim() == "1" ||
                    PruefeHA.ToUpper().Trim() == "JA" ||
                    PruefeHA.ToUpper().Trim() == "TRUE")
                {
                    m_fgPruefeHA = true;
                }
            }

            //Parameter Datei Präfix
            m_FormHaupt.GibParAllg(m_FormHaupt.m_TabellenInfo.Id + " > Datei Präfix", ref m_DateiPraefix, false);

            //Parameter Ordner
            m_FormHaupt.GibParAllg(m_FormHaupt.m_TabellenInfo.Id + " > Ordner", ref m_DokuOrdner, false);

            //Parameter Gemeinde
            if (!m_FormHaupt.GibParAllg(m_FormHaupt.m_TabellenInfo.Id + " > Gemeinde", ref m_Gemeinde, false))
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter nicht vorhanden: {0}", m_FormHaupt.m_TabellenInfo.Id + " > Gemeinde"));
                return false;
            }
            if (string.IsNullOrWhiteSpace(m_Gemeinde))
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter nicht gesetzt: {0}", m_FormHaupt.m_TabellenInfo.Id + " > Gemeinde"));
                return false;
            }

            //Tabelle
            m_DBTabelle = m_FormHaupt.m_TabellenInfo.Tabelle;
            // The tracking table name comes from the table info, not from a parameter, and is put
            // straight into every tracking SQL.
            if (string.IsNullOrWhiteSpace(m_DBTabelle))
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Tabelle nicht gesetzt!"));
                return false;
            }

            //Parameter UDV Bezeichner
            if (!m_FormHaupt.GibParAllg(m_FormHaupt.m_TabellenInfo.Id + " > UDV Bezeichner", ref m_UDVBezeichner, false))
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter nicht vorhanden: {0}", m_FormHaupt.m_TabellenInfo.Id + " > UDV Bezeichner"));
                return false;
            }
            if (string.IsNullOrWhiteSpace(m_UDVBezeichner))
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter nicht gesetzt: {0}", m_FormHaupt.m_TabellenInfo.Id + " > UDV Bezeichner"));
                return false;
            }

            //Parameter Adressen SQL
            if (!m_FormHaupt.GibParAllg(m_FormHaupt.m_TabellenInfo.Id + " > Adressen SQL", ref m_SQLAdressen, false))
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter nicht vorhanden: {0}", m_FormHaupt.m_TabellenInfo.Id + " > Adressen SQL"));
                return false;
            }
            if (string.IsNullOrWhiteSpace(m_SQLAdressen))
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter nicht gesetzt: {0}", m_FormHaupt.m_TabellenInfo.Id + " > Adressen SQL"));
                return false;
            }

            //Parameter Hausanschluss SQL
            if (!m_FormHaupt.GibParAllg(m_FormHaupt.m_TabellenInfo.Id + " > Hausanschluss SQL", ref m_SQLHA, false))
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter nicht vorhanden: {0}", m_FormHaupt.m_TabellenInfo.Id + " > Hausanschluss SQL"));
                return false;
            }
            if (string.IsNullOrWhiteSpace(m_SQLHA))
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter nicht gesetzt: {0}", m_FormHaupt.m_TabellenInfo.Id + " > Hausanschluss SQL"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds one or more Dokumentendatei entries per file directly in the chosen folder
        /// (subfolders are ignored) by cleaning the file name into street and house number. All
        /// paths are fixed here: a new GUID-based name in the document store, and a backup path in
        /// the time-stamped subfolder. Always returns true; a file system error is thrown to the
        /// caller.
        /// </summary>
        private bool HoleImportDateien()
        {
            m_Dokumente = new List<Dokumentendatei>();

            foreach (string pDateiPfad in Directory.GetFiles(m_Ordner, "*.*", SearchOption.TopDirectoryOnly))
            {
                FileInfo pDatei = new FileInfo(pDateiPfad);
                string pDateiName = pDatei.Name;
                // A new upper-case GUID plus the original extension gives each file a unique name
                // in the document store; BestimmeImportDateien may replace it with the name stored
                // in an earlier row.
                string pDateiNameDokuVwg = Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "") + pDatei.Extension;
                string pQuellpfad = pDatei.FullName;
                // Path.GetDirectoryName drops the last element of m_DokuVwgOrdner, so the file
                // goes into a "Dokumente" folder beside that element, for example
                // "X\Doku\Verwaltung.mdb" gives "X\Doku\Dokumente\<GUID>.pdf".
                string pZielpfad = Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_DokuVwgOrdner), "Dokumente", pDateiNameDokuVwg);
                // Despite its name this is the full backup file path: chosen folder, then the
                // time-stamp subfolder, then the original file name.
                string pSicherungsordner = Path.Combine(m_Ordner, m_Zeitpunkt, pDateiName);
                DateTime pDateiAenderungsdatum = pDatei.LastWriteTime;
                DateTime pDateiErstelldatum = pDatei.CreationTime;
                // Replace removes every occurrence of the extension text from the name, not only
                // the one at the end.
                string pDateiNameBereinigt = string.IsNullOrEmpty(pDatei.Extension) ? pDateiName : pDateiName.Replace(pDatei.Extension, "");

                // The prefix is removed wherever it occurs in the name, not only at the start.
                if (!string.IsNullOrWhiteSpace(m_DateiPraefix))
                {
                    pDateiNameBereinigt = pDateiNameBereinigt.Replace(m_DateiPraefix, "");
                }

                // Removes copy markers such as "_(2)"; for example "Hauptstr_12_(2)" becomes
                // "Hauptstr_12". The later shorter patterns also remove any remaining "digit)"
                // pairs and loose brackets anywhere in the name.
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("_(1)", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("_(2)", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("_(3)", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("_(4)", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("_(5)", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("_(6)", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("_(7)", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("_(8)", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("_(9)", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("_(1", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("_(2", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("_(3", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("_(4", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("_(5", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("_(6", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("_(7", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("_(8", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("_(9", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("1)", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("2)", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("3)", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("4)", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("5)", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("6)", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("7)", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("8)", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("9)", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("0)", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace("_(", "");
                pDateiNameBereinigt = pDateiNameBereinigt.Replace(")", "");

                // A name with an underscore is split into street and house number; a name without
                // one becomes a street-only descriptor in the else branch.
                if (pDateiNameBereinigt.Contains('_'))
                {
                    // Contains('_') guarantees at least two parts, so index 1 always exists; the
                    // first part is the street and the second the base house number.
                    string[] fgDateiNameSplit = pDateiNameBereinigt.Split('_');
                    string pDateiNameBereinigtStrasse = fgDateiNameSplit[0];
                    string pDateiNameBereinigtNummer = fgDateiNameSplit[1];
                    // Extra parts are added to the house number only if they contain a letter or
                    // '.', '/' or '-'; "Hauptstr_12_a" gives "12a", while "Hauptstr_12_3" keeps
                    // "12" because "3" has none of these characters.
                    if (fgDateiNameSplit.Length > 2)
                    {
                        for (int fgTestElement = 2; fgTestElement < fgDateiNameSplit.Length; fgTestElement++)
                        {
                            bool fgVorhanden = false;
                            string fgChars = "abcdefghijklmnopqrstuvwxyz./-";
                            for (int fgCharo = 0; fgCharo < fgChars.Length; fgCharo++)
                            {
                                char fgChar = fgChars[fgCharo];
                                if (fgDateiNameSplit[fgTestElement].ToLower().Trim().Contains(fgChar))
                                {
                                    fgVorhanden = true;
                                    break;
                                }
                            }
                            // Appended parts are lower-cased and trimmed, with no separator, while
                            // the base number from part 1 keeps its case.
                            if (fgVorhanden)
                            {
                                pDateiNameBereinigtNummer += fgDateiNameSplit[fgTestElement].ToLower().Trim();
                            }
                        }
                    }

                    //auch + als Trenner prüfen
                    if (pDateiNameBereinigtNummer.Contains('+'))
                    {
                        // Each '+'-separated house number becomes its own entry; "Hauptstr_12+14"
                        // gives descriptors "<Gemeinde>;Hauptstr;12" and "<Gemeinde>;Hauptstr;14",
                        // both pointing at the same source file and GUID target.
                        foreach (string fgTeilDat in pDateiNameBereinigtNummer.Split('+'))
                        {
                            string pDateiNameBereinigtNummerTeilDat = fgTeilDat.Replace("(1)", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("(2)", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("(3)", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("(4)", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("(5)", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("(6)", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("(7)", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("(8)", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("(9)", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("(1", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("(2", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("(3", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("(4", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("(5", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("(6", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("(7", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("(8", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("(9", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("1)", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("2)", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("3)", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("4)", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("5)", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("6)", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("7)", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("8)", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("9)", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("0)", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace("(", "");
                            pDateiNameBereinigtNummerTeilDat = pDateiNameBereinigtNummerTeilDat.Replace(")", "");

                            // The descriptor "Gemeinde;Strasse;Hausnummer" is the key that the
                            // existing rows, the address list and the house-connection list are
                            // all compared to.
                            Dokumentendatei pDokDat = new Dokumentendatei();
                            pDokDat.m_Quellpfad = pQuellpfad;
                            pDokDat.m_Zielpfad = pZielpfad;
                            pDokDat.m_Sicherungspfad = pSicherungsordner;
                            pDokDat.m_Dateiname = pDateiName;
                            pDokDat.m_DateinameDokuVwg = pDateiNameDokuVwg;
                            pDokDat.m_Gemeinde = m_Gemeinde;
                            pDokDat.m_Strasse = pDateiNameBereinigtStrasse.Trim();
                            pDokDat.m_Hausnummer = pDateiNameBereinigtNummerTeilDat.Trim();
                            pDokDat.m_Deskriptor = pDokDat.m_Gemeinde + ";" + pDokDat.m_Strasse + ";" + pDokDat.m_Hausnummer;
                            pDokDat.m_Aenderungsdatum = pDateiAenderungsdatum;
                            pDokDat.m_Erstelldatum = pDateiErstelldatum;
                            m_Dokumente.Add(pDokDat);
                        }
                    }
                    else
                    {
                        // Same bracket cleanup as for each '+' part, applied to the single house
                        // number.
                        string pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummer.Replace("(1)", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("(2)", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("(3)", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("(4)", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("(5)", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("(6)", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("(7)", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("(8)", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("(9)", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("(1", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("(2", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("(3", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("(4", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("(5", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("(6", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("(7", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("(8", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("(9", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("1)", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("2)", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("3)", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("4)", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("5)", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("6)", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("7)", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("8)", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("9)", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("0)", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace("(", "");
                        pDateiNameBereinigtNummerRest = pDateiNameBereinigtNummerRest.Replace(")", "");

                        Dokumentendatei pDokDat = new Dokumentendatei();
                        pDokDat.m_Quellpfad = pQuellpfad;
                        pDokDat.m_Zielpfad = pZielpfad;
                        pDokDat.m_Sicherungspfad = pSicherungsordner;
                        pDokDat.m_Dateiname = pDateiName;
                        pDokDat.m_DateinameDokuVwg = pDateiNameDokuVwg;
                        pDokDat.m_Gemeinde = m_Gemeinde;
                        pDokDat.m_Strasse = pDateiNameBereinigtStrasse.Trim();
                        pDokDat.m_Hausnummer = pDateiNameBereinigtNummerRest.Trim();
                        pDokDat.m_Deskriptor = pDokDat.m_Gemeinde + ";" + pDokDat.m_Strasse + ";" + pDokDat.m_Hausnummer;
                        pDokDat.m_Aenderungsdatum = pDateiAenderungsdatum;
                        pDokDat.m_Erstelldatum = pDateiErstelldatum;
                        m_Dokumente.Add(pDokDat);
                    }
                }
                else
                {
                    // Without an underscore the descriptor has no house number part:
                    // "<Gemeinde>;Hauptstr", with no trailing separator.
                    Dokumentendatei pDokDat = new Dokumentendatei();
                    pDokDat.m_Quellpfad = pQuellpfad;
                    pDokDat.m_Zielpfad = pZielpfad;
                    pDokDat.m_Sicherungspfad = pSicherungsordner;
                    pDokDat.m_Dateiname = pDateiName;
                    pDokDat.m_DateinameDokuVwg = pDateiNameDokuVwg;
                    pDokDat.m_Gemeinde = m_Gemeinde;
                    pDokDat.m_Strasse = pDateiNameBereinigt.Trim();
                    pDokDat.m_Deskriptor = pDokDat.m_Gemeinde + ";" + pDokDat.m_Strasse;
                    pDokDat.m_Aenderungsdatum = pDateiAenderungsdatum;
                    pDokDat.m_Erstelldatum = pDateiErstelldatum;
                    m_Dokumente.Add(pDokDat);
                }
            }

            return true;
        }

        /// <summary>
        /// Loads the filename, stored GUID name, status and both descriptors of every row in the
        /// tracking table, trimmed, into m_VorhandeneDokumente. An empty table gives an empty list
        /// and true; a failed query is logged and gives false.
        /// </summary>
        private bool HoleVorhandeneDateien()
        {
            m_VorhandeneDokumente = new List<Dokumentendatei>();

            string pSQL = string.Format(
            @"
SELECT
  DATEI,
  DATEI_DOKUVWG,
  STATUS,
  DESKRIPTOR,
  DESKRIPTOR_ALTERNATIV,
  DATUM,
  BEMERKUNGEN,
  ID_GUID
FROM
  {0}
ORDER BY
  DATEI", m_DBTabelle);

            // SQLAbfrage leaves its result in the shared m_DB.Reader; every exit path below closes
            // it, because the next query in HoleAdressen reuses the same connection object.
            if (!m_FormHaupt.m_DB.SQLAbfrage(pSQL))
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", pSQL));
                if (m_FormHaupt.m_DB.Reader != null && !m_FormHaupt.m_DB.Reader.IsClosed)
                {
                    m_FormHaupt.m_DB.Reader.Close();
                }
                return false;
            }

            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                if (m_FormHaupt.m_DB.Reader != null && !m_FormHaupt.m_DB.Reader.IsClosed)
                {
                    m_FormHaupt.m_DB.Reader.Close();
                }
                return true;
            }

            // ToString on each column turns database nulls into empty strings, so later
            // comparisons and IsNullOrWhiteSpace checks need no null handling.
            while (m_FormHaupt.m_DB.Reader.Read())
            {
                Dokumentendatei pVorhandenesDokument = new Dokumentendatei();
                pVorhandenesDokument.m_Dateiname = m_FormHaupt.m_DB.Reader["DATEI"].ToString().Trim();
                pVorhandenesDokument.m_DateinameDokuVwg = m_FormHaupt.m_DB.Reader["DATEI_DOKUVWG"].ToString().Trim();
                pVorhandenesDokument.m_Status = m_FormHaupt.m_DB.Reader["STATUS"].ToString().Trim();
                pVorhandenesDokument.m_Deskriptor = m_FormHaupt.m_DB.Reader["DESKRIPTOR"].ToString().Trim();
                pVorhandenesDokument.m_DeskriptorAlternativ = m_FormHaupt.m_DB.Reader["DESKRIPTOR_ALTERNATIV"].ToString().Trim();
                m_VorhandeneDokumente.Add(pVorhandenesDokument);
            }

            if (m_FormHaupt.m_DB.Reader != null && !m_FormHaupt.m_DB.Reader.IsClosed)
            {
                m_FormHaupt.m_DB.Reader.Close();
            }
            return true;
        }

        /// <summary>
        /// Links each new entry to a tracking row with the same descriptor and the same original
        /// file name; the first match decides. A row with status "OK" stops the entry from being
        /// imported again, while any other row turns the import into an update of that row.
        /// </summary>
        private void BestimmeImportDateien()
        {
            foreach (Dokumentendatei pDokument in m_Dokumente)
            {
                foreach (Dokumentendatei pDokumentVorhanden in m_VorhandeneDokumente)
                {
                    // Both descriptor and file name must match, so the same file under a new
                    // descriptor, or a new file under an old descriptor, counts as a new row.
                    if (pDokument.m_Deskriptor != pDokumentVorhanden.m_Deskriptor)
                    {
                        continue;
                    }
                    if (pDokument.m_Dateiname != pDokumentVorhanden.m_Dateiname)
                    {
                        continue;
                    }
                    // Set before the status check, so an "OK" row is also marked as present even
                    // though it is skipped.
                    pDokument.m_fgDatensatzVorhanden = true;
                    // The status comparison is exact and case-sensitive; "ok" or "OK " would not
                    // skip the entry, although values were trimmed on reading.
                    if (pDokumentVorhanden.m_Status == "OK")
                    {
                        pDokument.m_fgImportieren = false;
                        break;
                    }
                    // A manually set alternative descriptor in the row replaces the file-name
                    // descriptor in the address and house-connection checks and in the document
                    // record.
                    if (!string.IsNullOrWhiteSpace(pDokumentVorhanden.m_DeskriptorAlternativ))
                    {
                        pDokument.m_DeskriptorAlternativ = pDokumentVorhanden.m_DeskriptorAlternativ;
                    }
                    // With no stored GUID name the entry keeps the new GUID name made in
                    // HoleImportDateien.
                    if (string.IsNullOrWhiteSpace(pDokumentVorhanden.m_DateinameDokuVwg))
                    {
                        break;
                    }
                    // Reusing the stored name makes a repeated import overwrite the same file in
                    // the document store instead of adding another copy.
                    pDokument.m_DateinameDokuVwg = pDokumentVorhanden.m_DateinameDokuVwg;
                    pDokument.m_Zielpfad = Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_DokuVwgOrdner), "Dokumente", pDokumentVorhanden.m_DateinameDokuVwg);
                    break;
                }
            }
        }

        /// <summary>
        /// Runs the configured address query as it stands; the result must have a column named
        /// ADRESSE holding strings in the same format as the descriptors, or no entry will ever
        /// match. An empty result gives an empty list, which makes every entry fail the check when
        /// it is on.
        /// </summary>
        private bool HoleAdressen()
        {
            m_Adressen = new List<string>();

            string pSQL = m_SQLAdressen;

            if (!m_FormHaupt.m_DB.SQLAbfrage(pSQL))
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", pSQL));
                if (m_FormHaupt.m_DB.Reader != null && !m_FormHaupt.m_DB.Reader.IsClosed)
                {
                    m_FormHaupt.m_DB.Reader.Close();
                }
                return false;
            }

            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                if (m_FormHaupt.m_DB.Reader != null && !m_FormHaupt.m_DB.Reader.IsClosed)
                {
                    m_FormHaupt.m_DB.Reader.Close();
                }
                return true;
            }

            while (m_FormHaupt.m_DB.Reader.Read())
            {
                m_Adressen.Add(m_FormHaupt.m_DB.Reader["ADRESSE"].ToString().Trim());
            }

            if (m_FormHaupt.m_DB.Reader != null && !m_FormHaupt.m_DB.Reader.IsClosed)
            {
                m_FormHaupt.m_DB.Reader.Close();
            }
            return true;
        }

        /// <summary>
        /// Same as HoleAdressen but for the house-connection query, which must also return its
        /// values in a column named ADRESSE.
        /// </summary>
        private bool HoleHA()
        {
            m_HA = new List<string>();

            string pSQL = m_SQLHA;

            if (!m_FormHaupt.m_DB.SQLAbfrage(pSQL))
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", pSQL));
                if (m_FormHaupt.m_DB.Reader != null && !m_FormHaupt.m_DB.Reader.IsClosed)
                {
                    m_FormHaupt.m_DB.Reader.Close();
                }
                return false;
            }

            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                if (m_FormHaupt.m_DB.Reader != null && !m_FormHaupt.m_DB.Reader.IsClosed)
                {
                    m_FormHaupt.m_DB.Reader.Close();
                }
                return true;
            }

            while (m_FormHaupt.m_DB.Reader.Read())
            {
                m_HA.Add(m_FormHaupt.m_DB.Reader["ADRESSE"].ToString().Trim());
            }

            if (m_FormHaupt.m_DB.Reader != null && !m_FormHaupt.m_DB.Reader.IsClosed)
            {
                m_FormHaupt.m_DB.Reader.Close();
            }
            return true;
        }

        /// <summary>
        /// Sets m_fgAdresseVorhanden for each entry: always true when the check is off, otherwise
        /// true only if some ADRESSE equals the alternative descriptor when one is set, else the
        /// normal descriptor. The comparison is exact and case-sensitive, and nothing sets the flag
        /// back to false.
        /// </summary>
        private void AbgleichAdressen()
        {
            foreach (Dokumentendatei pDokument in m_Dokumente)
            {
                //Adressprüfung ausgeschaltet?
                if (!m_fgPruefeAdressen)
                {
                    pDokument.m_fgAdresseVorhanden = true;
                    continue;
                }

                foreach (string pAdresse in m_Adressen)
                {
                    if (!string.IsNullOrWhiteSpace(pDokument.m_DeskriptorAlternativ))
                    {
                        if (pDokument.m_DeskriptorAlternativ != pAdresse)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (pDokument.m_Deskriptor != pAdresse)
                        {
                            continue;
                        }
                    }
                    pDokument.m_fgAdresseVorhanden = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Works like AbgleichAdressen, but against m_HA and the house-connection switch, and sets
        /// m_fgWasserHAVorhanden.
        /// </summary>
        private void AbgleichHA()
        {
            foreach (Dokumentendatei pDokument in m_Dokumente)
            {
                //Hausanschlussprüfung ausgeschaltet?
                if (!m_fgPruefeHA)
                {
                    pDokument.m_fgWasserHAVorhanden = true;
                    continue;
                }

                foreach (string pHA in m_HA)
                {
                    if (!string.IsNullOrWhiteSpace(pDokument.m_DeskriptorAlternativ))
                    {
                        if (pDokument.m_DeskriptorAlternativ != pHA)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (pDokument.m_Deskriptor != pHA)
                        {
                            continue;
                        }
                    }
                    pDokument.m_fgWasserHAVorhanden = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, for example
        /// "O'Neil" becomes "O''Neil"; null becomes an empty string.
        /// </summary>
        private static string SQLText(string Wert)
        {
            return Wert == null ? "" : Wert.Replace("'", "''");
        }

        /// <summary>
        /// Picks the statement for each entry still marked for import: an UPDATE when a tracking
        /// row exists, otherwise an INSERT, with status "OK" when both checks passed and "Fehler"
        /// with a remark otherwise. Only an entry that passed both checks also gets a T_Dokumente
        /// INSERT for the document database. Always returns true.
        /// </summary>
        private bool ErstelleImportSQLs()
        {
            foreach (Dokumentendatei pDokument in m_Dokumente)
            {
                if (!pDokument.m_fgImportieren)
                {
                    continue;
                }

                // An existing row is found by file name and original descriptor, so the WHERE
                // clause uses the file-name descriptor, not the alternative one.
                if (pDokument.m_fgDatensatzVorhanden)
                {
                    if (pDokument.m_fgAdresseVorhanden && pDokument.m_fgWasserHAVorhanden)
                    {
                        // The tracking table uses SYSDATE for the current time, while the
                        // T_Dokumente statement uses CDATE, FORMAT and NOW, because the two
                        // statements run on different connections.
                        pDokument.m_SQL = string.Format("UPDATE {0} SET BEMERKUNGEN = '', STATUS = 'OK', DATUM = SYSDATE, DATEI_DOKUVWG = '{1}' WHERE DATEI = '{2}' AND DESKRIPTOR = '{3}'", m_DBTabelle, SQLText(pDokument.m_DateinameDokuVwg), SQLText(pDokument.m_Dateiname), SQLText(pDokument.m_Deskriptor));

                        // The label in UDVBezeichnerPfad is "[<UDV name>: <descriptor>]", using
                        // the alternative descriptor when set; the creation date comes from
                        // ToShortDateString and the modification date from ToString, both in the
                        // current culture.
                        pDokument.m_SQLDokuDB = string.Format("INSERT INTO T_Dokumente (Bezeichnung, Ordner, DateiName, ErstelltAm, ErfasstAm, ErfasstVon, DateiPfadOri, UDVTabId, UDVBezeichnerPfad, Aufnahmedatum) VALUES({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9})",
                                       "''",
                                       "'" + SQLText(m_DokuOrdner) + "'",
                                       "'" + SQLText(pDokument.m_DateinameDokuVwg) + "'",
                                       "CDATE('" + pDokument.m_Erstelldatum.ToShortDateString() + "')",
                                       "CDATE(FORMAT(NOW, 'Short Date'))",
                                       "''",
                                       "'" + SQLText(pDokument.m_Quellpfad) + "'",
                                       "'" + SQLText(m_UDVTabId) + "'",
                                       "'[" + SQLText(m_UDVBezeichner + ": " + (!string.IsNullOrWhiteSpace(pDokument.m_DeskriptorAlternativ) ? pDokument.m_DeskriptorAlternativ : pDokument.m_Deskriptor)) + "]'",
                                       "CDATE('" + pDokument.m_Aenderungsdatum.ToString() + "')");
                    }
                    else
                    {
                        // When both checks fail, the address message is assigned last and
                        // overwrites the house-connection message, so only "Adresse nicht
                        // vorhanden!" is stored.
                        if (!pDokument.m_fgWasserHAVorhanden)
                        {
                            pDokument.m_SQL = string.Format("UPDATE {0} SET BEMERKUNGEN = 'Hausanschluss nicht vorhanden!', STATUS = 'Fehler', DATUM = SYSDATE, DATEI_DOKUVWG = '{1}' WHERE DATEI = '{2}' AND DESKRIPTOR = '{3}'", m_DBTabelle, SQLText(pDokument.m_DateinameDokuVwg), SQLText(pDokument.m_Dateiname), SQLText(pDokument.m_Deskriptor));
                        }
                        if (!pDokument.m_fgAdresseVorhanden)
                        {
                            pDokument.m_SQL = string.Format("UPDATE {0} SET BEMERKUNGEN = 'Adresse nicht vorhanden!', STATUS = 'Fehler', DATUM = SYSDATE, DATEI_DOKUVWG = '{1}' WHERE DATEI = '{2}' AND DESKRIPTOR = '{3}'", m_DBTabelle, SQLText(pDokument.m_DateinameDokuVwg), SQLText(pDokument.m_Dateiname), SQLText(pDokument.m_Deskriptor));
                        }
                    }
                }
                else
                {
                    // A new row stores the alternative descriptor as well, which is always empty
                    // here, because only a matched existing row can supply one.
                    if (pDokument.m_fgAdresseVorhanden && pDokument.m_fgWasserHAVorhanden)
                    {
                        pDokument.m_SQL = string.Format("INSERT INTO {0} (DATEI,DATEI_DOKUVWG,STATUS,DESKRIPTOR,DESKRIPTOR_ALTERNATIV,DATUM,BEMERKUNGEN) VALUES({1},{2},{3},{4},{5},{6},{7})",
                                                            m_DBTabelle,
                                                            "'" + SQLText(pDokument.m_Dateiname) + "'",
                                                            "'" + SQLText(pDokument.m_DateinameDokuVwg) + "'",
                                                            "'OK'",
                                                            "'" + SQLText(pDokument.m_Deskriptor) + "'",
                                                            "'" + SQLText(pDokument.m_DeskriptorAlternativ) + "'",
                                                            "SYSDATE",
                                                            "''");


                        pDokument.m_SQLDokuDB = string.Format("INSERT INTO T_Dokumente (Bezeichnung, Ordner, DateiName, ErstelltAm, ErfasstAm, ErfasstVon, DateiPfadOri, UDVTabId, UDVBezeichnerPfad, Aufnahmedatum) VALUES({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9})",
                                       "''",
                                       "'" + SQLText(m_DokuOrdner) + "'",
                                       "'" + SQLText(pDokument.m_DateinameDokuVwg) + "'",
                                       "CDATE('" + pDokument.m_Erstelldatum.ToShortDateString() + "')",
                                       "CDATE(FORMAT(NOW, 'Short Date'))",
                                       "''",
                                       "'" + SQLText(pDokument.m_Quellpfad) + "'",
                                       "'" + SQLText(m_UDVTabId) + "'",
                                       "'[" + SQLText(m_UDVBezeichner + ": " + (!string.IsNullOrWhiteSpace(pDokument.m_DeskriptorAlternativ) ? pDokument.m_DeskriptorAlternativ : pDokument.m_Deskriptor)) + "]'",
                                       "CDATE('" + pDokument.m_Aenderungsdatum.ToString() + "')");
                    }
                    else
                    {
                        // As in the update branch, a failed address check overwrites the
                        // house-connection error when both fail.
                        if (!pDokument.m_fgWasserHAVorhanden)
                        {
                            pDokument.m_SQL = string.Format("INSERT INTO {0} (DATEI,DATEI_DOKUVWG,STATUS,DESKRIPTOR,DESKRIPTOR_ALTERNATIV,DATUM,BEMERKUNGEN) VALUES({1},{2},{3},{4},{5},{6},{7})",
                                                            m_DBTabelle,
                                                            "'" + SQLText(pDokument.m_Dateiname) + "'",
                                                            "'" + SQLText(pDokument.m_DateinameDokuVwg) + "'",
                                                            "'Fehler'",
                                                            "'" + SQLText(pDokument.m_Deskriptor) + "'",
                                                            "'" + SQLText(pDokument.m_DeskriptorAlternativ) + "'",
                                                            "SYSDATE",
                                                            "'Hausanschluss nicht vorhanden!'");
                        }
                        if (!pDokument.m_fgAdresseVorhanden)
                        {
                            pDokument.m_SQL = string.Format("INSERT INTO {0} (DATEI,DATEI_DOKUVWG,STATUS,DESKRIPTOR,DESKRIPTOR_ALTERNATIV,DATUM,BEMERKUNGEN) VALUES({1},{2},{3},{4},{5},{6},{7})",
                                                            m_DBTabelle,
                                                            "'" + SQLText(pDokument.m_Dateiname) + "'",
                                                            "'" + SQLText(pDokument.m_DateinameDokuVwg) + "'",
                                                            "'Fehler'",
                                                            "'" + SQLText(pDokument.m_Deskriptor) + "'",
                                                            "'" + SQLText(pDokument.m_DeskriptorAlternativ) + "'",
                                                            "SYSDATE",
                                                            "'Adresse nicht vorhanden!'");
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Handles each marked entry in its own pair of transactions on m_DBDoku and m_DB. For
        /// entries that passed both checks it inserts the document record and copies the file to
        /// the document store and the backup folder before writing the tracking row; failed entries
        /// get only their error row. A failing entry rolls back both transactions and the loop goes
        /// on, and the return value is false if any entry failed.
        /// </summary>
        private bool Importieren()
        {
            bool fgErfolgreich = true;

            //Sicherungsordner anlegen
            string pOrdnerSicherung = Path.Combine(m_Ordner, m_Zeitpunkt);
            // The time-stamped backup folder is created once up front, because the backup paths
            // built in HoleImportDateien point into it.
            if (!Directory.Exists(pOrdnerSicherung))
            {
                Directory.CreateDirectory(pOrdnerSicherung);
            }

            // Turns off the connections' own error messages so failures are only logged and the
            // loop is not stopped by dialogs; they are turned on again after the loop.
            m_FormHaupt.m_DB.FehlerMeldungAusgeben = false;
            m_FormHaupt.m_DBDoku.FehlerMeldungAusgeben = false;

            foreach (Dokumentendatei pDokument in m_Dokumente)
            {
                if (!pDokument.m_fgImportieren)
                {
                    continue;
                }

                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("        \t  {0}", pDokument.m_Deskriptor));

                //SQLs
                m_FormHaupt.m_DBDoku.TransaktionBeginnen();
                // Both transactions are started for every entry, including error-only entries that
                // never touch m_DBDoku, so that every path below can abort or commit both alike.
                m_FormHaupt.m_DB.TransaktionBeginnen();

                // Only an entry that passed both checks has an m_SQLDokuDB statement and a file to
                // place; the others skip straight to their tracking row.
                if (pDokument.m_fgWasserHAVorhanden && pDokument.m_fgAdresseVorhanden)
                {
                    // The document record is inserted before any file copy, so a failed insert
                    // leaves no copied file behind.
                    if (!m_FormHaupt.m_DBDoku.SQLAktion(pDokument.m_SQLDokuDB))
                    {
                        m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", pDokument.m_SQLDokuDB));
                        fgErfolgreich = false;
                        m_FormHaupt.m_DBDoku.TransaktionAbbrechen();
                        m_FormHaupt.m_DB.TransaktionAbbrechen();
                        continue;
                    }

                    //Datei auf Zielordner kopieren
                    try
                    {
                        // Overwrites the target; for a split file several entries share one
                        // target, so the same file is copied once per entry.
                        if (File.Exists(pDokument.m_Quellpfad))
                        {
                            File.Copy(pDokument.m_Quellpfad, pDokument.m_Zielpfad, true);
                        }
                        //Datei in Sicherungsordner kopieren
                        if (File.Exists(pDokument.m_Quellpfad))
                        {
                            // The backup keeps the original file name, so a file already in this
                            // run's backup folder is replaced.
                            if (File.Exists(pDokument.m_Sicherungspfad))
                            {
                                File.Delete(pDokument.m_Sicherungspfad);
                            }
                            File.Copy(pDokument.m_Quellpfad, pDokument.m_Sicherungspfad, true);
                        }
                    }
                    catch (Exception)
                    {
                        // Only a log line is written; the exception detail is dropped.
                        m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Dateien kopieren fehlgeschlagen!"));
                        fgErfolgreich = false;
                        m_FormHaupt.m_DBDoku.TransaktionAbbrechen();
                        m_FormHaupt.m_DB.TransaktionAbbrechen();
                        continue;
                    }
                }

                // Runs for every marked entry: the "OK" row after a successful copy, or the
                // "Fehler" row for entries that failed a check.
                if (!m_FormHaupt.m_DB.SQLAktion(pDokument.m_SQL))
                {
                    m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", pDokument.m_SQL));
                    fgErfolgreich = false;
                    m_FormHaupt.m_DB.TransaktionAbbrechen();
                    m_FormHaupt.m_DBDoku.TransaktionAbbrechen();
                    continue;
                }

                // The main transaction is committed before the document one; the tracking row is
                // final only after both calls.
                m_FormHaupt.m_DB.TransaktionBeenden();
                m_FormHaupt.m_DBDoku.TransaktionBeenden();
            }

            m_FormHaupt.m_DB.FehlerMeldungAusgeben = true;
            m_FormHaupt.m_DBDoku.FehlerMeldungAusgeben = true;

            return fgErfolgreich;
        }

        /// <summary>
        /// Closes the log on every call and opens it in Notepad only once, and only when
        /// m_fgZeigeLog is set; it writes nothing after closing, so it is called only at the ends
        /// of Ausfuehren.
        /// </summary>
        private void OeffneLog()
        {
            if (m_Log != null)
            {
                m_Log.Schliessen();
                if (m_fgZeigeLog && !m_fgLogAngezeigt)
                {
                    m_fgLogAngezeigt = true;
                    System.Diagnostics.Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
                }
            }
        }

        /// <summary>
        /// One import entry, either built from a file name or read from a tracking row; its flags
        /// pass the results from one step to the next until Importieren uses them.
        /// </summary>
        public class Dokumentendatei
        {
            public string m_Quellpfad;
            /// <summary>
            /// Target in the document store; BestimmeImportDateien may switch it to the stored GUID
            /// name of an earlier import.
            /// </summary>
            public string m_Zielpfad;
            public string m_Sicherungspfad;
            public string m_Dateiname;
            /// <summary>
            /// GUID-based name in the document store; written to DATEI_DOKUVWG and to
            /// T_Dokumente.DateiName.
            /// </summary>
            public string m_DateinameDokuVwg;
            public string m_Gemeinde;
            public string m_Strasse;
            public string m_Hausnummer;
            /// <summary>
            /// "Gemeinde;Strasse;Hausnummer", or "Gemeinde;Strasse" for names without an
            /// underscore.
            /// </summary>
            public string m_Deskriptor;
            /// <summary>
            /// Set only from an existing tracking row; when non-blank it replaces m_Deskriptor in
            /// the checks and in the document label.
            /// </summary>
            public string m_DeskriptorAlternativ;
            /// <summary>
            /// Filled only for rows read from the tracking table; "OK" means the entry is not
            /// imported again.
            /// </summary>
            public string m_Status;
            public DateTime m_Aenderungsdatum;
            public DateTime m_Erstelldatum;
            /// <summary>
            /// True when a tracking row with the same descriptor and file name exists, which turns
            /// the INSERT into an UPDATE.
            /// </summary>
            public bool m_fgDatensatzVorhanden;
            public bool m_fgImportieren;
            public bool m_fgAdresseVorhanden;
            public bool m_fgWasserHAVorhanden;
            /// <summary>
            /// Statement for the tracking table; an entry that is not imported keeps the empty
            /// default.
            /// </summary>
            public string m_SQL;
            /// <summary>
            /// Set only when both checks passed; Importieren runs it only in that case.
            /// </summary>
            public string m_SQLDokuDB;

            /// <summary>
            /// Strings start empty rather than null, so comparisons and SQLText work on every
            /// field; the two dates are not set here and stay DateTime.MinValue until assigned.
            /// </summary>
            public Dokumentendatei()
            {
                this.m_Quellpfad = "";
                this.m_Zielpfad = "";
                this.m_Sicherungspfad = "";
                this.m_Dateiname = "";
                this.m_DateinameDokuVwg = "";
                this.m_Gemeinde = "";
                this.m_Strasse = "";
                this.m_Hausnummer = "";
                this.m_Deskriptor = "";
                this.m_DeskriptorAlternativ = "";
                this.m_Status = "";
                // Every entry starts marked for import; only a matching tracking row with status
                // "OK" clears this.
                this.m_fgImportieren = true;
                this.m_fgAdresseVorhanden = false;
                this.m_fgWasserHAVorhanden = false;
                this.m_fgDatensatzVorhanden = false;
                this.m_SQL = "";
                this.m_SQLDokuDB = "";
            }
        }
    }
}
