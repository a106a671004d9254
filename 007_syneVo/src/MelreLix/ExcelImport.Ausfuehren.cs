/*
 * Runs one interactive Excel import from start to finish. It loads the general and history
 * settings, lets the user pick zip, xls or xlsx files, unpacks zips into the temp folder and turns
 * each workbook into a path through ConvertiereXLSX. Each resulting workbook then goes through a
 * fixed chain: open it over OleDb, resolve the target table, load the import, document, column,
 * replacement and check settings, and read the rows. The rows are then written inside one
 * target-database transaction, optionally post-processed, confirmed and committed. Fields of the
 * partial class carry the state between these steps. History entries are produced per workbook and
 * written in one call at the end.
 */
using SYVELIO;
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using static System.Net.Mime.MediaTypeNames;
using Wichtigkeit = SYVELIO.Log.Wichtigkeit;

namespace MelreLix
{
    public partial class ExcelImport
    {
        /// <summary>
        /// Angestossen vom Benutzer oder von einem andern Programm. Führt den Import aus
        /// </summary>
        public bool Ausfuehren()
        {
            // m_Log is optional. Every log call in this method checks it for null first, so the
            // import runs the same way with logging switched off. These lines open the run's block
            // in the log, including the general parameter.
            if (m_Log != null)
                m_Log.Eintrag(Wichtigkeit.Information, "  ------\t------------");
            if (m_Log != null)
                m_Log.Eintrag(Wichtigkeit.Information, "  START:\t-- IMPORT --");
            if (m_Log != null)
                m_Log.Eintrag(Wichtigkeit.Information, "        \t   " + m_AllgemeinerParameter);

            // Both lists are replaced by empty ones on every call, so nothing collected by an
            // earlier run on the same instance is carried into this one.
            if (m_TempDateien != null)
                m_TempDateien = null;
            m_TempDateien = new List<string>();

            if (m_StilleMeldungen != null)
                m_StilleMeldungen = null;
            m_StilleMeldungen = new List<string>();


            // One DBFactory serves as the Excel-side connection for every workbook of this run,
            // and Verbinden is called on it again for each workbook below. The using block
            // disposes it on every exit from the block, including the early return false paths.
            using (m_ExcelDB = new DBFactory())
            {
                // Cleared so that any message written before the first workbook is reached carries
                // an empty file name rather than one left from a previous run.
                m_AktuelleExcelDatei = "";

                // Zip contents are unpacked straight into the user's temp folder, not into a
                // subfolder of it.
                string sTempPath = System.IO.Path.GetTempPath();
                string sExcelDatei = "";

                //Allgemeine Parameter holen/prüfen
                if (!HoleParameter())
                {
                    // If the general parameters cannot be read, the run ends at once: the log is
                    // closed and false is returned. No file dialog appears, and nothing after the
                    // using block runs (temp cleanup, final message, grid refresh).
                    if (m_Log != null)
                        m_Log.Eintrag(Wichtigkeit.WichtigeInformation, String.Format("      \t   Fehler beim Holen der Parameter!"));
                    MeldungsFenster.Zeigen(String.Format("Fehler beim Holen der Parameter!"));
                    if (m_Log != null)
                        m_Log.Schliessen();
                    return false;
                }

                //Konfiguration der Historisierung holen
                if (!HoleHistoriekonfiguration())
                {
                    // Same early exit for the history configuration. It has to succeed before any
                    // file is chosen, because the history fields are filled per workbook below.
                    if (m_Log != null)
                        m_Log.Eintrag(Wichtigkeit.WichtigeInformation, String.Format("      \t   Fehler beim Holen der Historisierungskonfiguration!"));
                    MeldungsFenster.Zeigen(String.Format("Fehler beim Holen der Historisierungskonfiguration!"));
                    if (m_Log != null)
                        m_Log.Schliessen();
                    return false;
                }

                // Parameter zwischenspeichern
                string sZielBenutzer = m_ZielBenutzer;
                // Snapshot of the configured target and SQL settings. They are written back at the
                // start of every workbook, so a target looked up through the mapping for one
                // workbook is not reused for the next.
                string sZielTabelle = m_ZielTabelle;
                string sZuordnungSQL = m_ZuordnungSQL;
                string sKonfigurationSQL = m_KonfigurationSQL;


                // The optional general remark is shown once per run, before the file dialog. A
                // text made only of blanks counts as empty.
                if (!string.IsNullOrEmpty(m_BemerkungAllgemein.Trim()))
                    SYVELIO.MeldungsFenster.Zeigen(m_BemerkungAllgemein);

                if (m_GewaehlteImportDateien != null)
                    m_GewaehlteImportDateien = null;
                // The chosen paths stay in this list for the rest of the run.
                m_GewaehlteImportDateien = new List<string>();

                string sImportDatei = "";

                // Multiselect allows several archives and workbooks in one run. The filter offers
                // only .zip, .xls and .xlsx, and CheckFileExists rejects typed names of files that
                // do not exist.
                OpenFileDialog ofd = new OpenFileDialog();

                ofd.CheckFileExists = true;
                ofd.Multiselect = true;
                ofd.Title = "Wählen Sie die zu importierenden Dateien";
                ofd.Filter = "Import-Dateien (*.zip,*.xls,*.xlsx)|*.zip;*.xls;*.xlsx";

                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    foreach (String sDatei in ofd.FileNames)
                    {
                        m_GewaehlteImportDateien.Add(sDatei);
                    }
                }
                else
                {
                    // Cancelling the dialog ends the run with false before any file is read.
                    // Leaving the using block still disposes m_ExcelDB.
                    return false;
                }

                //alle Importdateien durchwandern die zip, xls oder xlsx Dateien sind
                foreach (String sDatei in m_GewaehlteImportDateien)
                {
                    // Each selected file is handled on its own. A failed check inside a workbook
                    // breaks only the inner workbook loop further down, and this outer loop then
                    // goes on with the next selected file.
                    sImportDatei = sDatei;


                    if (m_Log != null)
                        m_Log.Eintrag(Wichtigkeit.Information, "  ------\t---------");
                    if (m_Log != null)
                        m_Log.Eintrag(Wichtigkeit.Information, "  START:\t   Datei:       " + sImportDatei);

                    if (m_ImportDateien != null)
                        m_ImportDateien = null;
                    // Both per-file lists start empty for every selected file. m_ImportDateien
                    // receives the unpacked or neighbouring files, and m_ExcelDateien receives the
                    // converted workbook paths that the inner loop walks.
                    m_ImportDateien = new List<string>();

                    if (m_ExcelDateien != null)
                        m_ExcelDateien = null;
                    m_ExcelDateien = new List<string>();

                    FileInfo FiImportDatei = new FileInfo(sImportDatei);

                    // The extension test is case-sensitive. "Daten.zip" takes the zip branch,
                    // while "Daten.ZIP" falls through to the branch that treats the file as a
                    // workbook.
                    if (FiImportDatei.Extension == ".zip")
                    {
                        try
                        {
                            using (ZipFile ZipDatei = ZipFile.Read(sImportDatei))
                            {
                                //xls und xlxs Datein aus ZIP-Datei entpacken falls in der ZIP noch Verzeichnisse vorhanden sind werden sie übergangen
                                string sTempBasis = Path.GetFullPath(sTempPath);
                                // The trailing separator matters for the prefix test below. With
                                // the base C:\Temp\ a target C:\TempX\a.xls no longer counts as
                                // inside, while against the bare C:\Temp it would.
                                if (!sTempBasis.EndsWith(Path.DirectorySeparatorChar.ToString()))
                                    sTempBasis += Path.DirectorySeparatorChar;

                                foreach (ZipEntry ZipEnthaltDateien in ZipDatei.Entries)
                                {
                                    // nur Einträge entpacken, deren Ziel innerhalb des Temp-Verzeichnisses liegt
                                    string sZielPfad = Path.GetFullPath(Path.Combine(sTempPath, ZipEnthaltDateien.FileName.Replace("/", "\\")));
                                    // The entry name is turned into a Windows path, joined with
                                    // the temp folder and normalised by GetFullPath. An entry such
                                    // as "..\x.xls" therefore resolves outside the base and is
                                    // skipped without being extracted. The comparison ignores
                                    // case, as Windows paths do.
                                    if (!sZielPfad.StartsWith(sTempBasis, StringComparison.OrdinalIgnoreCase))
                                        continue;

                                    // Extraction keeps the entry's folder structure below the temp
                                    // folder and overwrites any file already there without asking.
                                    // Only non-directory entries are recorded, under the same
                                    // joined path that was checked above.
                                    ZipEnthaltDateien.Extract(sTempPath, ExtractExistingFileAction.OverwriteSilently);
                                    if (!ZipEnthaltDateien.IsDirectory)
                                        m_ImportDateien.Add(Path.Combine(sTempPath, ZipEnthaltDateien.FileName.Replace("/", "\\")));
                                }

                                // alle xlsx Dateien in xls konvertieren und die Pfade in m_ExcelDateien ablegen
                                foreach (String sExcelFile in m_ImportDateien)
                                {
                                    FileInfo fiExcelFile = new FileInfo(sExcelFile);

                                    // This test is case-sensitive as well. "liste.xls" and
                                    // "liste.xlsx" go to ConvertiereXLSX, while "liste.XLS" and
                                    // every other unpacked file stay only in m_ImportDateien. Each
                                    // result is stored even when it is null, and the inner loop
                                    // skips those.
                                    if (fiExcelFile.Extension == ".xls" || fiExcelFile.Extension == ".xlsx")
                                        m_ExcelDateien.Add(ConvertiereXLSX(sExcelFile));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The exception is shown in a message window only; nothing is written
                            // to the log for it here.
                            MeldungsFenster.Zeigen(ex);
                            // Only this archive is skipped. An error while reading, unpacking or
                            // converting one zip leaves the files chosen after it to be imported.
                            continue;
                        }
                    }
                    else // nicht zip files die xls/xlsx files direkt übergeben
                    {
                        // Any file that is not a .zip is handed to ConvertiereXLSX as it is, with
                        // no extension check on this path. VerbindungsStringHolen below turns away
                        // extensions it has no connection string for.
                        m_ExcelDateien.Add(ConvertiereXLSX(sImportDatei));

                        //zugehörige Dokumente aus dem Importverzeichnis übernehmen
                        FileInfo FiSelectedFile = new FileInfo(sImportDatei);

                        string[] sImportFiles;

                        // Every file in the selected workbook's folder is collected, the workbook
                        // itself included. With m_fgDokuImportUnterverzeichnisse set, the search
                        // also descends into all subfolders.
                        if (m_fgDokuImportUnterverzeichnisse)
                            sImportFiles = Directory.GetFiles(FiSelectedFile.DirectoryName, "*.*", SearchOption.AllDirectories);
                        else
                            sImportFiles = Directory.GetFiles(FiSelectedFile.DirectoryName, "*.*", SearchOption.TopDirectoryOnly);

                        // The folder listing goes into m_ImportDateien, the same list the zip
                        // branch fills with unpacked entries. Either branch thus leaves the files
                        // belonging to the selected file in one list.
                        foreach (String sDateiAusImport in sImportFiles)
                        {
                            m_ImportDateien.Add(sDateiAusImport);
                        }
                    }


                    // alle konvertierten .xls Excelfiles durchwandern
                    foreach (String sExcelDateiPfad in m_ExcelDateien)
                    {
                        // ConvertiereXLSX gives null when the conversion failed; it has reported
                        // the error already.
                        if (sExcelDateiPfad == null)
                            continue;

                        // Local guard, false at the start of every workbook.
                        // SQLErzeugenHistorisierung is called only while it is false, and every
                        // path that calls it sets it, so at most one history entry is produced per
                        // workbook.
                        bool fgHistorisierung = false;

                        FileInfo FiExcelDatei = new FileInfo(sExcelDateiPfad);
                        // Only the file name, without its folder, is kept. It appears in messages
                        // and in the history record, while sExcelDatei keeps the full path for
                        // connecting.
                        m_AktuelleExcelDatei = FiExcelDatei.Name;

                        // Marks the start of a new workbook in the error and warning output.
                        FehlerUndWarnmeldungAusgeben(String.Format("--NEUE IMPORTDATEI--"));

                        // Restores the snapshot taken before the file dialog, so every workbook
                        // starts from the configured target and SQL settings.
                        m_ZielBenutzer = sZielBenutzer;
                        m_ZielTabelle = sZielTabelle;
                        m_ZuordnungSQL = sZuordnungSQL;
                        m_KonfigurationSQL = sKonfigurationSQL;

                        // Per-workbook state is reset here. The history values for import
                        // parameter, file and time are filled only after
                        // HistorisierungZurucksetzen has run.
                        ParameterZuruecksetzen();

                        HistorisierungZurucksetzen();
                        if (m_fgHistorisierung)
                            m_HistImport.m_DBSpaltenWert = m_AllgemeinerParameter;
                        if (m_fgHistorisierung)
                            m_HistDatei.m_DBSpaltenWert = m_AktuelleExcelDatei;
                        // The timestamp comes from DateTime.Now.ToString(), so its text follows
                        // the current culture's date and time format.
                        if (m_fgHistorisierung)
                            m_HistDatum.m_DBSpaltenWert = System.DateTime.Now.ToString();

                        sExcelDatei = sExcelDateiPfad;


                        if (m_Log != null)
                            m_Log.Eintrag(Wichtigkeit.Information, "  ------\t---------------");
                        if (m_Log != null)
                            m_Log.Eintrag(Wichtigkeit.Information, "  START:\t   Excel-Datei: " + sExcelDatei);

                        //allgemeine Prüfungen für die Excel-Datei
                        m_ExcelDBVerbStr = VerbindungsStringHolen(sExcelDatei);

                        // An empty connection string means the extension is not supported. From
                        // here on, each failed check uses break, which leaves the loop over
                        // m_ExcelDateien. The remaining workbooks of the same zip are skipped, but
                        // the next selected file is still processed. These early exits produce no
                        // history entry.
                        if (string.IsNullOrEmpty(m_ExcelDBVerbStr))
                        {
                            if (m_Log != null)
                                m_Log.Eintrag(Wichtigkeit.WichtigeInformation, String.Format("      \t   Kann Dateien mit Erweiterung '{0}' nicht importieren", Path.GetExtension(sExcelDatei)));
                            MeldungsFenster.Zeigen(String.Format("Kann Dateien mit Erweiterung '{0}' nicht importieren", Path.GetExtension(sExcelDatei)));
                            break;
                        }

                        // The workbook is opened through the OleDb provider with the string built
                        // above. Failing to open it skips the rest of this selected file in the
                        // same way.
                        if (!m_ExcelDB.Verbinden("System.Data.OleDb", m_ExcelDBVerbStr))
                        {
                            if (m_Log != null)
                                m_Log.Eintrag(Wichtigkeit.WichtigeInformation, String.Format("      \t   kann '{0}' nicht öffnen", sExcelDatei));
                            MeldungsFenster.Zeigen(String.Format("kann '{0}' nicht öffnen", sExcelDatei));
                            break;
                        }

                        // When either the target table or the target user is blank,
                        // HoleZielTabelleAusZuordnung is asked to resolve them from the workbook's
                        // file name. The check after it catches the case where the lookup succeeds
                        // but still leaves one of them empty.
                        if (string.IsNullOrEmpty(m_ZielTabelle.Trim()) || string.IsNullOrEmpty(m_ZielBenutzer.Trim()))
                        {
                            FileInfo FiAktuelleDatei = new FileInfo(sExcelDatei);

                            if (!HoleZielTabelleAusZuordnung(FiAktuelleDatei.Name))
                            {
                                if (m_Log != null)
                                    m_Log.Eintrag(Wichtigkeit.WichtigeInformation, String.Format("      \t   Fehler beim Einlesen der Tabellenzuordnung!"));
                                MeldungsFenster.Zeigen(String.Format("Fehler beim Einlesen der Tabellenzuordnung!\r\n\r\nExceldatei: " + sExcelDatei));
                                break;
                            }
                        }

                        // Both values must be non-blank before the field list and any
                        // target-dependent configuration are loaded.
                        if (string.IsNullOrEmpty(m_ZielTabelle.Trim()) || string.IsNullOrEmpty(m_ZielBenutzer.Trim()))
                        {
                            if (m_Log != null)
                                m_Log.Eintrag(Wichtigkeit.WichtigeInformation, String.Format("      \t   Zieltabelle konnte nicht ermittelt werden!"));
                            MeldungsFenster.Zeigen(String.Format("Zieltabelle konnte nicht ermittelt werden!\r\n\r\nExceldatei: " + sExcelDatei));
                            break;
                        }

                        if (m_Log != null)
                            m_Log.Eintrag(Wichtigkeit.Information, "        \t   Zielbenutzer: " + m_ZielBenutzer);
                        if (m_Log != null)
                            m_Log.Eintrag(Wichtigkeit.Information, "        \t   Zieltabelle: " + m_ZielTabelle);

                        // The target is recorded in the history only now, because it may have come
                        // from the mapping lookup above.
                        if (m_fgHistorisierung)
                            m_HistBenutzer.m_DBSpaltenWert = m_ZielBenutzer;
                        if (m_fgHistorisierung)
                            m_HistTabelle.m_DBSpaltenWert = m_ZielTabelle;

                        // The field list is read for the table just resolved, before the
                        // configuration steps that follow.
                        m_Felder = m_ZielDB.Felder(m_ZielTabelle);

                        // The fields are printed only when an output target is set.
                        if (m_Ausgabe != null)
                            DBFelderAusgeben();

                        // The configuration is loaded in a fixed order. It starts with the import
                        // settings, then the document settings and document replacements when
                        // documents are imported, then the column settings and the optional text
                        // conversion. Import replacements and checks come last. The first step
                        // that fails stops this selected file.
                        if (!HoleImportkonfiguration())
                        {
                            if (m_Log != null)
                                m_Log.Eintrag(Wichtigkeit.WichtigeInformation, String.Format("      \t   Importkonfiguration fehlerhaft!"));
                            MeldungsFenster.Zeigen(String.Format("Importkonfiguration fehlerhaft!\r\n\r\nExceldatei: " + sExcelDatei));
                            break;
                        }

                        //Importkonfiguration für das Importieren von Dokumenten holen
                        if (m_fgDokuImport)
                        {
                            if (!HoleDokuImportkonfiguration())
                            {
                                if (m_Log != null)
                                    m_Log.Eintrag(Wichtigkeit.WichtigeInformation, String.Format("      \t   Dokumenten-Importkonfiguration fehlerhaft!"));
                                MeldungsFenster.Zeigen(String.Format("Dokumenten-Importkonfiguration fehlerhaft!\r\n\r\nExceldatei: " + sExcelDatei));
                                break;
                            }

                            if (!HoleDokuErsetzungen())
                            {
                                if (m_Log != null)
                                    m_Log.Eintrag(Wichtigkeit.WichtigeInformation, String.Format("      \t   Doku Ersetzungen fehlerhaft!"));
                                MeldungsFenster.Zeigen(String.Format("Doku Ersetzungen fehlerhaft!\r\n\r\nExceldatei: " + sExcelDatei));
                                break;
                            }
                        }

                        if (!HoleSpaltenkonfiguration())
                        {
                            if (m_Log != null)
                                m_Log.Eintrag(Wichtigkeit.WichtigeInformation, String.Format("      \t   Spaltenkonfiguration fehlerhaft!"));
                            MeldungsFenster.Zeigen(String.Format("Spaltenkonfiguration fehlerhaft!\r\n\r\nExceldatei: " + sExcelDatei));
                            break;
                        }

                        //Spalten die als Zahl formatiert sind und auch entsprechende Werte enthalten als Text umwandeln
                        if (m_fgKonvertiereZuText)
                        {
                            // The text conversion works on the converted workbook and runs only
                            // after the column configuration has been loaded.
                            if (!ConvertiereZuText(FiExcelDatei))
                            {
                                if (m_Log != null)
                                    m_Log.Eintrag(Wichtigkeit.WichtigeInformation, String.Format("      \t   Zahlen-Spalten in der Datei konnten nicht in Text umgewandelt werden!"));
                                MeldungsFenster.Zeigen(String.Format("Zahlen-Spalten in der Datei konnten nicht in Text umgewandelt werden!\r\n\r\nExceldatei: " + sExcelDatei));
                                break;
                            }
                        }

                        if (!HoleImportErsetzungen())
                        {
                            if (m_Log != null)
                                m_Log.Eintrag(Wichtigkeit.WichtigeInformation, String.Format("      \t   Import Ersetzungen fehlerhaft!"));
                            MeldungsFenster.Zeigen(String.Format("Import Ersetzungen fehlerhaft!\r\n\r\nExceldatei: " + sExcelDatei));
                            break;
                        }

                        if (!HoleImportPruefungen())
                        {
                            if (m_Log != null)
                                m_Log.Eintrag(Wichtigkeit.WichtigeInformation, String.Format("      \t   Pruefungen fehlerhaft!"));
                            MeldungsFenster.Zeigen(String.Format("Pruefungen fehlerhaft!\r\n\r\nExceldatei: " + sExcelDatei));
                            break;
                        }

                        // Generating IDs requires a named ID column. This is checked before
                        // PruefeIDerzeugen, so it holds whatever that method returns.
                        if (string.IsNullOrEmpty(m_IDSpalte.Trim()) && m_fgIDerzeugen)
                        {
                            if (m_Log != null)
                                m_Log.Eintrag(Wichtigkeit.WichtigeInformation, String.Format("      \t   Importkonfiguration fehlerhaft! Wenn IDs erzeugt werden sollen muss die ID Spalte angegeben werden!"));
                            MeldungsFenster.Zeigen(String.Format("Importkonfiguration fehlerhaft! Wenn IDs erzeugt werden sollen muss die ID Spalte angegeben werden!\r\n\r\nExceldatei: " + sExcelDatei));
                            break;
                        }

                        // PruefeIDerzeugen's result replaces the flag. When it returns false, no
                        // IDs are generated for this workbook and the type check below is skipped
                        // as well.
                        if (m_fgIDerzeugen) //wenn IDs erzeugt werden sollen...
                            m_fgIDerzeugen = PruefeIDerzeugen(); //anhand der Spaltenkonfiguration prüfen ob ein echter Update oder ein Insert ausgeführt wird

                        //wenn IDs erzeugt werden sollen muss die Spaltenart guid oder number sein
                        if (m_fgIDerzeugen && m_IDArt == IDSpaltenTyp.String)
                        {
                            if (m_Log != null)
                                m_Log.Eintrag(Wichtigkeit.WichtigeInformation, String.Format("      \t   Importkonfiguration fehlerhaft! IDs koennen nur fuer den Typ Guid oder Number erzeugt werden!"));
                            MeldungsFenster.Zeigen(String.Format("Importkonfiguration fehlerhaft! IDs können nur fuer den Typ Guid oder Number erzeugt werden!\r\n\r\nExceldatei: " + sExcelDatei));
                            break;
                        }

                        // Updating existing records by description needs the description column.
                        // With m_fgBezeichnungUpdate off, an empty column name is allowed.
                        if (string.IsNullOrEmpty(m_BezeichnungSpalte.Trim()) && m_fgBezeichnungUpdate)
                        {
                            if (m_Log != null)
                                m_Log.Eintrag(Wichtigkeit.WichtigeInformation, String.Format("      \t   Importkonfiguration fehlerhaft! Ein Update vorhandener Datensaetze kann nur ausgefuehrt werden wenn die Spalte der Bezeichnung angegeben wird!"));
                            MeldungsFenster.Zeigen(String.Format("Importkonfiguration fehlerhaft! Ein Update vorhandener Datensätze kann nur ausgeführt werden wenn die Spalte der Bezeichnung angegeben wird!\r\n\r\nExceldatei: " + sExcelDatei));
                            break;
                        }


                        // Dr is assigned in every branch that reaches the check against
                        // DialogResult.Yes further down. The truncation or post-processing prompts
                        // may set it inside the block, and the confirmation step after the block
                        // always does.
                        DialogResult Dr;

                        // The wait cursor on the main form covers reading the rows, writing them
                        // and the post-processing. The confirmation dialogs come after this block.
                        using (new WarteMausZeiger(m_FormHaupt))
                        {


                            // A read failure happens before the transaction begins, so the message
                            // that no data were changed holds. The failure is still recorded:
                            // status text, Durchgefuehrt "0" and one history entry for this
                            // workbook.
                            if (!ExcelDatenHolenNoHDR())
                            {
                                if (m_Log != null)
                                    m_Log.Eintrag(Wichtigkeit.WichtigeInformation, "      \t   Beim Lesen der Quelldaten aus Excel ist ein Fehler aufgetreten!");
                                // In a silent import no message window is shown. The text goes
                                // only to the log and the error and warning output, and the
                                // failure paths below follow the same pattern.
                                if (!m_fgStillerImport)
                                    MeldungsFenster.Zeigen(String.Format("Beim Lesen der Quelldaten aus Excel ist ein Fehler aufgetreten! Der aktuelle Import wurde abgebrochen. Es wurden keine Daten verändert.\r\n\r\nExceldatei: " + sExcelDatei));
                                FehlerUndWarnmeldungAusgeben(String.Format("Excel-Datei: {0}. Beim Lesen der Quelldaten aus Excel ist ein Fehler aufgetreten! Der aktuelle Import wurde abgebrochen. Es wurden keine Daten verändert!", m_AktuelleExcelDatei));

                                if (m_fgHistorisierung)
                                    m_HistStatus.m_DBSpaltenWert = "Fehler beim Einlesen der Quelldaten.";
                                if (m_fgHistorisierung)
                                    m_HistDurchgefuehrt.m_DBSpaltenWert = "0";
                                if (m_fgHistorisierung && !fgHistorisierung)
                                    SQLErzeugenHistorisierung();
                                fgHistorisierung = true;

                                break;
                            }
                            else // nur wenn ExcelDatenHolenNoHDR erfolgreich dann  m_StatusDaten beachten
                            {

                                //vorhandene Datensätze ausgeben falls weder Bezeichnung Update noch Löschen ausgewählt wurde
                                if (!m_fgBezeichnungUpdate && !m_fgLoeschen)
                                {
                                    // Listing the existing records is a side step. A failure is
                                    // logged but does not stop the import.
                                    if (!GibVorhandeneDSaus())
                                        if (m_Log != null)
                                            m_Log.Eintrag(Wichtigkeit.WichtigeInformation, "      \t   Fehler beim Ausgeben der vorhandenen Datensaetze!");
                                }

                                // m_StatusDaten is appended to the history status rather than
                                // replacing it.
                                if (m_fgHistorisierung)
                                    m_HistStatus.m_DBSpaltenWert += m_StatusDaten;
                            }

                            // An empty m_SQLs stops the workbook only when documents are not
                            // imported. With m_fgDokuImport set the run goes on, so documents
                            // alone can be imported. A null m_SQLs also passes this check.
                            if (m_SQLs != null && !m_fgDokuImport && (m_SQLs.Count < 1))
                            {
                                if (m_Log != null)
                                    m_Log.Eintrag(Wichtigkeit.Warnung, "        \t   Es wurden keine Daten zum Importieren gefunden!");
                                if (!m_fgStillerImport)
                                    MeldungsFenster.Zeigen(String.Format("Keine Daten zum Importieren gefunden!\r\n\r\nExceldatei: " + sExcelDatei));
                                FehlerUndWarnmeldungAusgeben(String.Format("Excel-Datei: {0}. Es wurden keine Daten zum Importieren gefunden!", m_AktuelleExcelDatei));

                                if (m_fgHistorisierung)
                                    m_HistStatus.m_DBSpaltenWert = "Keine Daten zum Importieren.";
                                if (m_fgHistorisierung)
                                    m_HistDurchgefuehrt.m_DBSpaltenWert = "0";
                                if (m_fgHistorisierung && !fgHistorisierung)
                                    SQLErzeugenHistorisierung();
                                fgHistorisierung = true;

                                break;
                            }

                            // Some values were cut to the database field length. Interactively,
                            // the user decides whether to go on, with Yes as the default button.
                            // In a silent import the run always goes on and a warning is kept
                            // instead.
                            if (m_fgWerteGekuerzt)
                            {
                                if (!m_fgStillerImport)
                                {
                                    Dr = MessageBox.Show(String.Format("Bei einigen Feldern mussten die Werte abgeschnitten werden, da die Länge des entsprechenden Datenbankfeldes zu kurz ist!\r\n\r\nMöchten Sie den aktuellen Import dennoch fortsetzen?", m_SQLs.Count), "Excel einlesen",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);

                                    if (Dr == DialogResult.No)
                                    {
                                        if (m_Log != null)
                                            m_Log.Eintrag(Wichtigkeit.Warnung, "        \t   Abbruch durch Benutzer!");
                                        if (!m_fgStillerImport)
                                            MeldungsFenster.Zeigen(String.Format("Die Änderungen wurden zurückgesetzt.\r\n\r\nExceldatei: " + sExcelDatei));
                                        FehlerUndWarnmeldungAusgeben(String.Format("Excel-Datei: {0}. Abbruch durch Benutzer!", m_AktuelleExcelDatei));

                                        if (m_fgHistorisierung)
                                            m_HistStatus.m_DBSpaltenWert = "Abbruch durch Benutzer.";
                                        if (m_fgHistorisierung)
                                            m_HistDurchgefuehrt.m_DBSpaltenWert = "0";
                                        if (m_fgHistorisierung && !fgHistorisierung)
                                            SQLErzeugenHistorisierung();
                                        fgHistorisierung = true;

                                        break;
                                    }
                                }
                                else
                                {
                                    FehlerUndWarnmeldungAusgeben(String.Format("Excel-Datei: {0}. Bei einigen Feldern mussten die Werte abgeschnitten werden, da die Länge des entsprechenden Datenbankfeldes zu kurz ist!", m_AktuelleExcelDatei));

                                    if (m_fgHistorisierung)
                                    {
                                        // The "Warnung. " prefix is added only once, however many
                                        // warnings occur, and its presence later keeps "OK. " out
                                        // of the status. Example: an empty status becomes
                                        // "Warnung. ".
                                        if (!m_HistStatus.m_DBSpaltenWert.Contains("Warnung."))
                                            m_HistStatus.m_DBSpaltenWert = "Warnung. " + m_HistStatus.m_DBSpaltenWert;
                                        m_HistProtokoll.m_DBSpaltenWert += String.Format("Bei einigen Feldern mussten die Werte abgeschnitten werden, da die Länge des entsprechenden Datenbankfeldes zu kurz ist!");
                                    }
                                }
                            }

                            // When an SQL output target is set, the generated statements are
                            // written out before the transaction begins.
                            if (m_SQLSchreiben != null)
                                SQLsSchreiben();

                            // Everything from here to the commit runs in one target-database
                            // transaction. Each failure path below calls TransaktionAbbrechen,
                            // sets m_fgImportFehler, records the history and breaks.
                            m_ZielDB.TransaktionBeginnen();

                            // The table is emptied only in pure insert mode (no updates) with
                            // m_fgLoeschen set. Because of the else-if, ZielDBDatenSchreiben runs
                            // after a successful emptying or whenever emptying is not asked for.
                            // Example: m_AnzUpdates 0 with m_fgLoeschen true empties and then
                            // writes, while m_AnzUpdates 3 only writes. A failed emptying never
                            // reaches the write.
                            if ((m_AnzUpdates < 1) && m_fgLoeschen && !ZielDBDatenLoeschen(m_ZielBenutzer, m_ZielTabelle))
                            {
                                m_ZielDB.TransaktionAbbrechen();
                                m_fgImportFehler = true;
                                if (m_Log != null)
                                    m_Log.Eintrag(Wichtigkeit.WichtigeInformation, "      \t   Beim Leeren der Zieltabelle ist ein Fehler aufgetreten!");
                                if (m_Log != null)
                                    m_Log.Eintrag(Wichtigkeit.Information, "        \t-- AENDERUNGEN ZURUECKGESETZT --");
                                if (!m_fgStillerImport)
                                    MeldungsFenster.Zeigen(String.Format("Beim Leeren der Zieltabelle ist ein Fehler aufgetreten! Die Änderungen wurden zurückgesetzt.\r\n\r\nExceldatei: " + sExcelDatei));
                                FehlerUndWarnmeldungAusgeben(String.Format("Excel-Datei: {0}. Beim Leeren der Zieltabelle ist ein Fehler aufgetreten! Die Änderungen wurden zurückgesetzt!", m_AktuelleExcelDatei));

                                if (m_fgHistorisierung)
                                    m_HistStatus.m_DBSpaltenWert = "Fehler beim Leeren der Zieltabelle.";
                                if (m_fgHistorisierung)
                                    m_HistDurchgefuehrt.m_DBSpaltenWert = "0";
                                if (m_fgHistorisierung && !fgHistorisierung)
                                    SQLErzeugenHistorisierung();
                                fgHistorisierung = true;

                                break;
                            }
                            else if (!ZielDBDatenSchreiben())
                            {
                                m_ZielDB.TransaktionAbbrechen();
                                m_fgImportFehler = true;
                                if (m_Log != null)
                                    m_Log.Eintrag(Wichtigkeit.WichtigeInformation, "      \t   Beim Schreiben der Zieldaten ist ein Fehler aufgetreten!");
                                if (m_Log != null)
                                    m_Log.Eintrag(Wichtigkeit.Information, "        \t-- AENDERUNGEN ZURUECKGESETZT --");
                                if (!m_fgStillerImport)
                                    MeldungsFenster.Zeigen(String.Format("Beim Schreiben der Zieldaten ist ein Fehler aufgetreten! Die Änderungen wurden zurückgesetzt.\r\n\r\nExceldatei: " + sExcelDatei));
                                FehlerUndWarnmeldungAusgeben(String.Format("Excel-Datei: {0}. Beim Schreiben der Zieldaten ist ein Fehler aufgetreten! Die Änderungen wurden zurückgesetzt!", m_AktuelleExcelDatei));

                                if (m_fgHistorisierung)
                                    m_HistStatus.m_DBSpaltenWert = "Fehler beim Schreiben der Zieldaten.";
                                if (m_fgHistorisierung)
                                    m_HistDurchgefuehrt.m_DBSpaltenWert = "0";
                                if (m_fgHistorisierung && !fgHistorisierung)
                                    SQLErzeugenHistorisierung();
                                fgHistorisierung = true;

                                break;
                            }

                            // Post-processing needs both the flag and non-blank SQL. It runs in
                            // the same open transaction, after the rows are written and before the
                            // confirmation.
                            if (m_fgNachbearbeitung && !string.IsNullOrEmpty(m_NachbearbeitungSQL.Trim()))
                            {
                                if (m_Log != null)
                                    m_Log.Eintrag(Wichtigkeit.Information, "  ------\t---------------------");
                                if (m_Log != null)
                                    m_Log.Eintrag(Wichtigkeit.Information, "  START:\t-- NACHBEARBEITUNG --");

                                // A silent import answers yes without asking.
                                if (!m_fgStillerImport)
                                    Dr = MessageBox.Show(String.Format("Möchten Sie die Nachbearbeitung durchführen?\r\n\r\n" + m_BemerkungNachbearbeitung), "Nachbearbeitung",
                                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                                else
                                    Dr = DialogResult.Yes;

                                if (Dr == DialogResult.Yes)
                                {
                                    // A post-processing failure aborts the whole open transaction
                                    // and leaves the workbook loop like the other errors.
                                    if (!NachbearbeitungAusfuehren())
                                    {
                                        m_ZielDB.TransaktionAbbrechen();
                                        m_fgImportFehler = true;
                                        if (m_Log != null)
                                            m_Log.Eintrag(Wichtigkeit.WichtigeInformation, "      \t   Beim Ausfuehren der Nachbearbeitung ist ein Fehler aufgetreten!");
                                        if (m_Log != null)
                                            m_Log.Eintrag(Wichtigkeit.Information, "        \t   -- AENDERUNGEN DER NACHBEARBEITUNG ZURUECKGESETZT --");
                                        if (!m_fgStillerImport)
                                            MeldungsFenster.Zeigen(String.Format("Beim Ausführen der Nachbearbeitung ist ein Fehler aufgetreten! Die Änderungen der Nachbearbeitung wurden zurückgesetzt.\r\n\r\nExceldatei: " + sExcelDatei));
                                        FehlerUndWarnmeldungAusgeben(String.Format("Excel-Datei: {0}. Beim Ausführen der Nachbearbeitung ist ein Fehler aufgetreten! Die Änderungen der Nachbearbeitung wurden zurückgesetzt!", m_AktuelleExcelDatei));

                                        if (m_fgHistorisierung)
                                            m_HistStatus.m_DBSpaltenWert = "Fehler bei der Nachbearbeitung.";
                                        if (m_fgHistorisierung)
                                            m_HistDurchgefuehrt.m_DBSpaltenWert = "1";
                                        if (m_fgHistorisierung && !fgHistorisierung)
                                            SQLErzeugenHistorisierung();
                                        fgHistorisierung = true;

                                        break;
                                    }
                                }
                                else
                                {
                                    // Declining the post-processing does not abort anything. It is
                                    // only noted in the log, the warning output and the history
                                    // protocol, and the written rows still go on to the
                                    // confirmation step.
                                    if (m_Log != null)
                                        m_Log.Eintrag(Wichtigkeit.Warnung, "        \t   Abbruch durch Benutzer!");
                                    if (m_Log != null)
                                        m_Log.Eintrag(Wichtigkeit.Information, "        \t   -- AENDERUNGEN DER NACHBEARBEITUNG ZURUECKGESETZT --");

                                    FehlerUndWarnmeldungAusgeben(String.Format("Excel-Datei: {0}. Nachbearbeitung durch Benutzer abgebrochen!", m_AktuelleExcelDatei));

                                    if (m_fgHistorisierung)
                                        m_HistProtokoll.m_DBSpaltenWert += "Nachbearbeitung durch Benutzer abgebrochen!\r\n";
                                }

                                if (m_Log != null)
                                    m_Log.Eintrag(Wichtigkeit.Information, "  ENDE: \t-- NACHBEARBEITUNG --");
                                if (m_Log != null)
                                    m_Log.Eintrag(Wichtigkeit.Information, "  ------\t---------------------");
                            }
                        }

                        // Bestätigungsmeldung
                        if (!m_fgStillerImport)
                        {
                            // Meldung Datensatz/Datensätze in aktueller Datei
                            string sDatensatzMsg = "Datensatz";
                            // The words start in the singular accusative forms the question needs
                            // and switch to plural whenever the count is not exactly one. Example:
                            // m_AnzInserts 1 keeps "neuen Datensatz", while 0 or 7 gives "neue
                            // Datensätze".
                            string sAktNeueDSMsg = "neuen Datensatz";
                            string sAktAlteDSMsg = "alten Datensatz";
                            string sDokuMsg = "Dokument";

                            // No updates means pure insert mode. The question then counts m_SQLs
                            // rather than m_AnzInserts for the inserted rows, and mentions the
                            // emptying of the table when m_fgLoeschen is set.
                            if (m_AnzUpdates < 1)
                            {
                                if (m_AnzInserts != 1)
                                    sAktNeueDSMsg = "neue Datensätze";
                                if (m_DokuSQLs != null && m_DokuSQLs.Count != 1)
                                    sDokuMsg = "Dokumente";

                                // The question is asked while the transaction is still open. The
                                // rows are already written but are committed only if the answer is
                                // yes.
                                if (m_fgLoeschen)
                                    Dr = MessageBox.Show(String.Format("Sie beabsichtigen\r\n{0} {1} in " + m_ZielBenutzer + "." + m_ZielTabelle + " einzufügen, wobei die Zieltabelle dabei vorher geleert wird, und\r\n{2} {3} zu importieren.\r\n\r\nMöchten Sie dies wirklich tun?",
                                        m_SQLs.Count, sAktNeueDSMsg, m_DokuSQLs.Count, sDokuMsg), "Excel einlesen",
                                          MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                else
                                    Dr = MessageBox.Show(String.Format("Sie beabsichtigen\r\n{0} {1} in " + m_ZielBenutzer + "." + m_ZielTabelle + " einzufügen und\r\n{2} {3} zu importieren.\r\n\r\nMöchten Sie dies wirklich tun?",
                                        m_SQLs.Count, sAktNeueDSMsg, m_DokuSQLs.Count, sDokuMsg), "Excel einlesen",
                                          MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            }
                            else
                            {
                                // With updates, the question lists updates, inserts and, when
                                // m_fgLoeschen is set, deletes separately, each with its own
                                // singular or plural word.
                                if (m_AnzUpdates != 1)
                                    sDatensatzMsg = "Datensätze";
                                if (m_AnzInserts != 1)
                                    sAktNeueDSMsg = "neue Datensätze";
                                if (m_AnzDeletes != 1)
                                    sAktAlteDSMsg = "alte Datensätze";
                                if (m_DokuSQLs != null && m_DokuSQLs.Count != 1)
                                    sDokuMsg = "Dokumente";

                                if (m_fgLoeschen)
                                    Dr = MessageBox.Show(String.Format("Sie beabsichtigen\r\n{0} {1} zu updaten,\r\n{2} {3} einzufügen,\r\n{4} {5} aus " + m_ZielBenutzer + "." + m_ZielTabelle + " zu löschen und\r\n{6} {7} zu importieren.\r\n\r\nMöchten Sie dies wirklich tun?",
                                        m_AnzUpdates, sDatensatzMsg, m_AnzInserts, sAktNeueDSMsg, m_AnzDeletes, sAktAlteDSMsg, m_DokuSQLs.Count, sDokuMsg), "Excel einlesen",
                                          MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                else
                                    Dr = MessageBox.Show(String.Format("Sie beabsichtigen\r\n{0} {1} zu updaten,\r\n{2} {3} in " + m_ZielBenutzer + "." + m_ZielTabelle + " einzufügen und\r\n{4} {5} zu importieren.\r\n\r\nMöchten Sie dies wirklich tun?",
                                        m_AnzUpdates, sDatensatzMsg, m_AnzInserts, sAktNeueDSMsg, m_DokuSQLs.Count, sDokuMsg), "Excel einlesen",
                                          MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            }
                        }
                        else //ohne Meldung die Historie schreiben
                        {
                            // A silent import counts as confirmed. Instead of a question, the same
                            // counts are written as an overview to the error and warning output
                            // and, with history on, to the history protocol. The nominative forms
                            // here fit the sentence "Es wurden ... eingefuegt".
                            Dr = DialogResult.Yes;

                            // Meldung Datensatz/Datensätze in aktueller Datei
                            string sDatensatzMsg = "Datensatz";
                            string sAktNeueDSMsg = "neuer Datensatz";
                            string sAktAlteDSMsg = "alter Datensatz";
                            string sDokuMsg = "Dokument";

                            if (m_AnzUpdates < 1)
                            {
                                if (m_AnzInserts != 1)
                                    sAktNeueDSMsg = "neue Datensätze";
                                if (m_DokuSQLs != null && m_DokuSQLs.Count != 1)
                                    sDokuMsg = "Dokumente";

                                if (m_fgLoeschen)
                                    FehlerUndWarnmeldungAusgeben(String.Format("--UEBERSICHT--\r\nExcel-Datei: {0}. Es wurden {1} {2} in " + m_ZielBenutzer + "." + m_ZielTabelle + " eingefuegt, wobei die Zieltabelle vorher geloescht wurde und {3} {4} importiert.\r\n", m_AktuelleExcelDatei, m_SQLs.Count, sAktNeueDSMsg, m_DokuSQLs.Count, sDokuMsg));
                                else
                                    FehlerUndWarnmeldungAusgeben(String.Format("--UEBERSICHT--\r\nExcel-Datei: {0}. Es wurden {1} {2} in " + m_ZielBenutzer + "." + m_ZielTabelle + " eingefuegt und {3} {4} importiert.\r\n", m_AktuelleExcelDatei, m_SQLs.Count, sAktNeueDSMsg, m_DokuSQLs.Count, sDokuMsg));

                                if (m_fgHistorisierung)
                                {
                                    if (m_fgLoeschen)
                                        m_HistProtokoll.m_DBSpaltenWert += String.Format("Es wurden {0} {1} in " + m_ZielBenutzer + "." + m_ZielTabelle + " eingefuegt, wobei die Zieltabelle vorher geloescht wurde und {2} {3} importiert.\r\n", m_SQLs.Count, sAktNeueDSMsg, m_DokuSQLs.Count, sDokuMsg);
                                    else
                                        m_HistProtokoll.m_DBSpaltenWert += String.Format("Es wurden {0} {1} in " + m_ZielBenutzer + "." + m_ZielTabelle + " eingefuegt und {2} {3} importiert.\r\n", m_SQLs.Count, sAktNeueDSMsg, m_DokuSQLs.Count, sDokuMsg);
                                }
                            }
                            else
                            {
                                if (m_AnzUpdates != 1)
                                    sDatensatzMsg = "Datensätze";
                                if (m_AnzInserts != 1)
                                    sAktNeueDSMsg = "neue Datensätze";
                                if (m_AnzDeletes != 1)
                                    sAktAlteDSMsg = "alte Datensätze";
                                if (m_DokuSQLs != null && m_DokuSQLs.Count != 1)
                                    sDokuMsg = "Dokumente";

                                if (m_fgLoeschen)
                                    FehlerUndWarnmeldungAusgeben(String.Format("--UEBERSICHT--\r\nExcel-Datei: {0}. Es wurden {1} {2} geupdatet, {3} {4} eingefuegt, {5} {6} aus " + m_ZielBenutzer + "." + m_ZielTabelle + " geloescht und {7} {8} importiert.\r\n", m_AktuelleExcelDatei, m_AnzUpdates, sDatensatzMsg, m_AnzInserts, sAktNeueDSMsg, m_AnzDeletes, sAktAlteDSMsg, m_DokuSQLs.Count, sDokuMsg));
                                else
                                    FehlerUndWarnmeldungAusgeben(String.Format("--UEBERSICHT--\r\nExcel-Datei: {0}. Es wurden {1} {2} geupdatet, {3} {4} in " + m_ZielBenutzer + "." + m_ZielTabelle + " eingefuegt und {5} {6} importiert.\r\n", m_AktuelleExcelDatei, m_AnzUpdates, sDatensatzMsg, m_AnzInserts, sAktNeueDSMsg, m_DokuSQLs.Count, sDokuMsg));

                                if (m_fgHistorisierung)
                                {
                                    if (m_fgLoeschen)
                                        m_HistProtokoll.m_DBSpaltenWert += String.Format("Es wurden {0} {1} geupdatet, {2} {3} eingefuegt, {4} {5} aus " + m_ZielBenutzer + "." + m_ZielTabelle + " geloescht und {6} {7} importiert.\r\n", m_AnzUpdates, sDatensatzMsg, m_AnzInserts, sAktNeueDSMsg, m_AnzDeletes, sAktAlteDSMsg, m_DokuSQLs.Count, sDokuMsg);
                                    else
                                        m_HistProtokoll.m_DBSpaltenWert += String.Format("Es wurden {0} {1} geupdatet, {2} {3} in " + m_ZielBenutzer + "." + m_ZielTabelle + " eingefuegt und {4} {5} importiert.\r\n", m_AnzUpdates, sDatensatzMsg, m_AnzInserts, sAktNeueDSMsg, m_DokuSQLs.Count, sDokuMsg);
                                }
                            }
                        }


                        if (Dr == DialogResult.Yes)
                        {
                            // Documents are written last, still inside the transaction, so a
                            // failure here also aborts the transaction that holds the rows written
                            // above.
                            if (!DokuDBDatenSchreiben())
                            {
                                m_ZielDB.TransaktionAbbrechen();
                                m_fgImportFehler = true;
                                if (m_Log != null)
                                    m_Log.Eintrag(Wichtigkeit.WichtigeInformation, "      \t   Beim Schreiben der Daten in die Dokumentenverwaltung ist ein Fehler aufgetreten!");
                                if (m_Log != null)
                                    m_Log.Eintrag(Wichtigkeit.Information, "        \t-- AENDERUNGEN ZURUECKGESETZT --");
                                if (!m_fgStillerImport)
                                    MeldungsFenster.Zeigen(String.Format("Beim Schreiben der Daten in die Dokumentenverwaltung ist ein Fehler aufgetreten! Die Änderungen wurden zurückgesetzt.\r\n\r\nExceldatei: " + sExcelDatei));
                                FehlerUndWarnmeldungAusgeben(String.Format("Excel-Datei: {0}. Beim Schreiben der Daten in die Dokumentenverwaltung ist ein Fehler aufgetreten! Die Änderungen wurden zurückgesetzt!", m_AktuelleExcelDatei));

                                if (m_fgHistorisierung)
                                    m_HistStatus.m_DBSpaltenWert = "Fehler beim Übernehmen der Dokumente.";
                                if (m_fgHistorisierung)
                                    m_HistDurchgefuehrt.m_DBSpaltenWert = "0";
                                if (m_fgHistorisierung && !fgHistorisierung)
                                    SQLErzeugenHistorisierung();
                                fgHistorisierung = true;

                                break;
                            }

                            // Commit point: only here do the workbook's rows, post-processing and
                            // documents become final. m_fgImportDurchgefuehrt then records that at
                            // least one workbook was committed in this run.
                            m_ZielDB.TransaktionBeenden();
                            m_fgImportDurchgefuehrt = true;

                            if (m_Log != null)
                                m_Log.Eintrag(Wichtigkeit.Information, "        \t-- AENDERUNGEN FESTGESCHRIEBEN --");

                            // "OK. " is appended only when history is on, the status holds no
                            // "Warnung." and something was changed. Example: 0 updates, 5 inserts
                            // and an empty status give "OK. ". With 0 updates, 0 inserts and 0
                            // documents, the status stays as it was.
                            string sStatus = "";
                            if (m_fgHistorisierung)
                            {
                                if (!m_HistStatus.m_DBSpaltenWert.Contains("Warnung."))
                                {
                                    if ((m_AnzUpdates > 0) || (m_AnzInserts > 0) || (m_DokuSQLs.Count > 0))
                                        sStatus += "OK. ";
                                }
                            }

                            if (m_fgHistorisierung)
                                m_HistStatus.m_DBSpaltenWert += sStatus;
                            if (m_fgHistorisierung)
                                m_HistDurchgefuehrt.m_DBSpaltenWert = "1";
                        }
                        else
                        {
                            // Answering no aborts the transaction, so nothing from this workbook
                            // is kept, and ends this selected file.
                            m_ZielDB.TransaktionAbbrechen();

                            if (m_Log != null)
                                m_Log.Eintrag(Wichtigkeit.Warnung, "        \t   Abbruch durch Benutzer!");
                            if (m_Log != null)
                                m_Log.Eintrag(Wichtigkeit.Information, "        \t-- AENDERUNGEN ZURUECKGESETZT --");

                            FehlerUndWarnmeldungAusgeben(String.Format("Excel-Datei: {0}. Abbruch durch Benutzer!", m_AktuelleExcelDatei));

                            if (m_fgHistorisierung)
                                m_HistStatus.m_DBSpaltenWert = "Abbruch durch Benutzer.";
                            if (m_fgHistorisierung)
                                m_HistDurchgefuehrt.m_DBSpaltenWert = "0";
                            if (m_fgHistorisierung && !fgHistorisierung)
                                SQLErzeugenHistorisierung();
                            fgHistorisierung = true;

                            break;
                        }

                        if (m_Log != null)
                            m_Log.Eintrag(Wichtigkeit.Information, "  ENDE: \t   Excel-Datei: " + sExcelDatei);
                        if (m_Log != null)
                            m_Log.Eintrag(Wichtigkeit.Information, "  ------\t---------------");

                        // On the success path, this is the call that produces the workbook's
                        // history entry.
                        if (m_fgHistorisierung && !fgHistorisierung)
                            SQLErzeugenHistorisierung();
                        fgHistorisierung = true;
                    }

                    if (m_Log != null)
                        m_Log.Eintrag(Wichtigkeit.Information, "  ENDE: \t   Datei:       " + sImportDatei);
                    if (m_Log != null)
                        m_Log.Eintrag(Wichtigkeit.Information, "  ------\t---------");
                }

                // The history data are written in one call after every selected file has been
                // handled. This line is reached only when the file loop runs to its end, not on
                // the early returns above.
                if (m_fgHistorisierung)
                    HistorisierungDatenSchreiben();
            }

            // A forced collection followed by WaitForPendingFinalizers lets finalizers of
            // unreferenced objects run before Schliessen is called and the field is cleared.
            if (m_ExcelDB != null)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                m_ExcelDB.Schliessen();
                m_ExcelDB = null;
            }

            // Temporary files are removed only when m_fgLoescheTempDateien is set.
            if (m_fgLoescheTempDateien)
                LoescheTempDateien();


            // m_fgImportDurchgefuehrt becomes true once any workbook is committed, and
            // m_fgImportFehler once any transaction is aborted for an error. A single run can
            // therefore report that it was done but had errors.
            if (m_fgImportDurchgefuehrt)
            {
                if (m_Log != null)
                {
                    // With m_fgLogAnzeigen set, the user may open the log file in Notepad;
                    // otherwise only a message is shown.
                    if (m_fgLogAnzeigen)
                    {
                        String sMeldung = "Der Import wurde durchgeführt. Möchten Sie das Logfile anzeigen?";

                        if (m_fgImportFehler)
                            sMeldung = "Während des Imports sind Fehler aufgetreten! Möchten Sie das Logfile anzeigen?";

                        if (MessageBox.Show(String.Format(sMeldung), "Import",
                                              MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                            System.Diagnostics.Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
                    }
                    else
                    {
                        String sMeldung = "Der Import wurde durchgeführt.";

                        if (m_fgImportFehler)
                            sMeldung = "Während des Imports sind Fehler aufgetreten!";

                        MeldungsFenster.Zeigen(String.Format(sMeldung));
                    }
                }
                else
                {
                    String sMeldung = "Der Import wurde durchgeführt.";

                    if (m_fgImportFehler)
                        sMeldung = "Während des Imports sind Fehler aufgetreten!";

                    MeldungsFenster.Zeigen(String.Format(sMeldung));
                }
            }
            else
            {
                // Nothing was committed. The same choice between offering the log and showing a
                // plain message applies.
                if (m_Log != null)
                {
                    if (m_fgLogAnzeigen)
                    {
                        if (MessageBox.Show(String.Format("Es wurde kein Import durchgeführt! Möchten Sie das Logfile anzeigen?"), "Import",MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                            System.Diagnostics.Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
                    }
                    else
                        MeldungsFenster.Zeigen(String.Format("Es wurde kein Import durchgeführt!"));
                }
                else
                    MeldungsFenster.Zeigen(String.Format("Es wurde kein Import durchgeführt!"));
            }

            // The main form's grid is refilled after every run that gets this far, whether or not
            // anything was committed.
            m_FormHaupt.DataGridFuellen(String.Empty, true);

            // When an error and warning output was opened during the run, it is closed first and
            // its file is then opened in Notepad.
            if (m_FehlerUndWarnMeldungen != null)
            {
                m_FehlerUndWarnMeldungen.Close();

                System.Diagnostics.Process.Start("notepad.exe", m_FehlerUndWarnMeldungenDatei);
            }

            // The log gets its closing lines and is closed last. The method returns true here even
            // when every workbook failed, because the outcome is reported through the messages,
            // not through the return value.
            if (m_Log != null)
                m_Log.Eintrag(Wichtigkeit.Information, "  ENDE: \t-- IMPORT --");
            if (m_Log != null)
                m_Log.Eintrag(Wichtigkeit.Information, "  ------\t------------");
            if (m_Log != null)
                m_Log.Eintrag(Wichtigkeit.Information, "        \t-- FERTIG --");
            if (m_Log != null)
                m_Log.Schliessen();
            return true;
        }
    }
}
