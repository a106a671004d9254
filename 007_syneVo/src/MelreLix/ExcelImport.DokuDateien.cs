/*
 * Writes the document-management data and files of one import, runs follow-up SQL on the target
 * database, and prepares Excel workbooks for reading through OleDb. DokuDBDatenSchreiben runs
 * delete and then insert statements in one transaction on m_FormHaupt.m_DBDoku and calls
 * DokuDateienkopieren before committing, so a failed file swap also rolls the database back. The
 * file swap moves each existing target aside to a '.old' name, copies the new source over, and
 * then deletes the '.old' files, or moves them back on failure. The conversion methods drive Excel
 * through COM, save workbooks in the .xls format and record converted copies in m_TempDateien for
 * LoescheTempDateien. Errors go to m_Log when it is set and through FehlerUndWarnmeldungAusgeben
 * to the shared message writer.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Data.OleDb;
using Microsoft.Office.Interop.Excel;
using syneVo;
using MelreLix;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
namespace MelreLix
{
    public partial class ExcelImport
    {
        #region Dokumenten Methoden

        /// <summary>
        /// 
        /// Aktuelle Daten in die Dokuverwaltung schreiben
        /// </summary>
        /// <returns>Erfolg</returns>
        bool DokuDBDatenSchreiben()
        {
            //wenn nicht importiert werden soll:raus
            if (m_fgDokuImport == false)
                return true;

            // A null statement list counts as failure, while an empty one counts as success with
            // nothing written. In both cases m_DokuLoeschenSQLs is not run either, so deletions
            // happen only together with at least one write statement.
            if (m_DokuSQLs != null)
            {
                // gibts überhaupt was zu schreiben?
                if (m_DokuSQLs.Count > 0)
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t---------------------------------------------");
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  START:\t-- DATEN IN DOKUMENTENVERWALTUNG SCHREIBEN --");

                    // Verbindung der Dokuverwaltung holen
                    OleDbConnection conn = m_FormHaupt.m_DBDoku.Verbindung;

                    // ist die Datenbank geöffnet?
                    bool fgwarGeoeffnet = true;
                    // The connection is opened here only when it was closed. fgwarGeoeffnet then
                    // holds false, so every exit path below closes it again, and a connection the
                    // caller had open stays open.
                    if (conn.State == System.Data.ConnectionState.Closed)
                    {
                        // Verbindung herstellen
                        if (m_FormHaupt.m_DBDoku.Verbinden(m_FormHaupt.m_DBDoku.VerbindungsString) == false)
                            return false;
                        fgwarGeoeffnet = false;
                    }

                    // jetzt eine Transaktion starten
                    m_FormHaupt.m_DBDoku.TransaktionBeginnen();

                    // zuerst das Loeschen der Daten in Doku-DB machen
                    foreach (string sql in m_DokuLoeschenSQLs)
                    {
                        // Deletes run before the inserts in the same transaction, so rows that
                        // m_DokuSQLs writes again are removed first. m_DokuLoeschenSQLs must not
                        // be null here, since foreach over null throws.
                        if (m_FormHaupt.m_DBDoku.SQLAktion(sql) == false)
                        {
                            if (m_Log != null)
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t   Daten konnten nicht geloescht werden! SQL:\r\n\r\n" + sql + "\r\n");
                            FehlerUndWarnmeldungAusgeben(string.Format("Excel-Datei: {0}. Dokumenten-Daten konnten nicht geloescht werden!", m_AktuelleExcelDatei));

                            // The rollback also undoes the deletes already run in this call, so
                            // the document database is left as it was before the call.
                            m_FormHaupt.m_DBDoku.TransaktionAbbrechen();

                            if (fgwarGeoeffnet == false)
                                m_FormHaupt.m_DBDoku.Schliessen();
                            return false;
                        }
                    }

                    // Write statements start only after every delete succeeded. The loop stops at
                    // the first failing statement and rolls back everything, deletes included.
                    foreach (string sql in m_DokuSQLs)
                    {
                        if (m_FormHaupt.m_DBDoku.SQLAktion(sql) == false)
                        {
                            if (m_Log != null)
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t   Daten konnten nicht geschrieben werden! SQL:\r\n\r\n" + sql + "\r\n");
                            FehlerUndWarnmeldungAusgeben(string.Format("Excel-Datei: {0}. Dokumenten-Daten konnten nicht geschrieben werden!", m_AktuelleExcelDatei));

                            m_FormHaupt.m_DBDoku.TransaktionAbbrechen();

                            if (fgwarGeoeffnet == false)
                                m_FormHaupt.m_DBDoku.Schliessen();
                            return false;
                        }
                    }

                    // Dateien kopieren
                    if (DokuDateienkopieren() == false)
                    {
                        // The files are swapped while the transaction is still open, so a failed
                        // copy can still be undone in the database. By this point
                        // DokuDateienkopieren has already moved back the '.old' files it could.
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t   Dateien konnten nicht in den Dokumentenordner kopiert werden!");
                        FehlerUndWarnmeldungAusgeben(string.Format("Excel-Datei: {0}. Dokumenten-Dateien konnten nicht in den Dokumentenordner kopiert werden!", m_AktuelleExcelDatei));

                        m_FormHaupt.m_DBDoku.TransaktionAbbrechen();

                        if (fgwarGeoeffnet == false)
                            m_FormHaupt.m_DBDoku.Schliessen();
                        return false;
                    }

                    // Transaktion beenden ( commiten)
                    m_FormHaupt.m_DBDoku.TransaktionBeenden();

                    // The commit above is reached only after both SQL lists and the file swap
                    // succeeded. Closing only when this method opened the connection keeps the
                    // caller's connection state unchanged.
                    if (fgwarGeoeffnet == false)
                        m_FormHaupt.m_DBDoku.Schliessen();

                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ENDE: \t-- DATEN IN DOKUMENTENVERWALTUNG SCHREIBEN --");
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t---------------------------------------------");
                    return true;
                }
                else
                    return true;
            }
            else
                return false;
        }
        #region Dokumenten Dateien kopieren

        /// <summary>
        /// 
        /// Dateien der Dokuverwaltung kopieren
        /// </summary>
        /// <returns>Erfolg</returns>
        bool DokuDateienkopieren()
        {
            // The swap has three phases. Existing targets are moved to '<target>.old', the sources
            // are copied to the targets, and only after every copy succeeded are the '.old' files
            // deleted. Example: target 'Plan.pdf' becomes 'Plan.pdf.old' during the copy and is
            // deleted at the end, or is renamed back to 'Plan.pdf' on an error.
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t---------------------------------");
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  START:\t-- DOKUMENTEN DATEIEN KOPIEREN --");
            // alte dateien umbenennen
            if (AlteDateienUmbenennen() == false)
            {
                // bereits umbenannte Dateien zurückbenennen
                AlteDateienZurueckbenennen();
                // The rename failed part way. Files renamed before the failure are restored, and
                // targets with no '.old' file are left alone by AlteDateienZurueckbenennen.
                return false;
            }

            // neue Dateien kopieren
            if (NeueDateienKopieren() == false)
            {
                // alte dateien zurückbenennen
                AlteDateienZurueckbenennen();
                // The copy failed. Each target that had an earlier version gets it back, and any
                // new copy at that path is deleted first. Targets without an earlier version keep
                // whatever was copied to them.
                return false;
            }

            // alte dateien loeschen
            AlteDateienLoeschen();

            // The result of AlteDateienLoeschen is not checked. A '.old' file that cannot be
            // deleted is only reported, and the swap still counts as successful.
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ENDE: \t-- DOKUMENTEN DATEIEN KOPIEREN --");
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t---------------------------------");
            return true;
        }

        /// <summary>
        /// 
        /// alle Dokudateien im Dateisystem umbenennen
        ///  damit sie beim speichern - bei Fehler - zurück benannt werden können
        /// </summary>
        /// <returns>Erfolg</returns>
        bool AlteDateienUmbenennen()
        {
            // gibt es Dokudateien?
            if (m_DokuDateien == null)
                return false;

            // A null m_DokuDateien returns false, which makes DokuDateienkopieren and so the whole
            // database write fail. An empty list returns true. zielpfad is declared outside the
            // loop so the catch block can report the entry that failed.
            string zielpfad = "";
            string zielpfad_alt = "";

            foreach (DokuDatei dokudatei in m_DokuDateien)
            {
                try
                {
                    // zielpfade zuammbauen dokudatei
                    zielpfad = dokudatei.m_ZielPfad;
                    // Example: target 'A.pdf' gives 'A.pdf.old'. Targets that do not exist yet are
                    // skipped, so only files that really get replaced have a backup to restore.
                    zielpfad_alt = zielpfad + ".old";

                    // existiert die Datei?
                    if (File.Exists(zielpfad))
                    {
                        // gibts schon alte Datei -> löschen
                        if (File.Exists(zielpfad_alt) == true)
                        {
                            // A leftover '.old' file from an earlier run is removed first, because
                            // File.Move throws when the destination already exists.
                            File.Delete(zielpfad_alt);
                        }
                        File.Move(zielpfad, zielpfad_alt);
                    }

                }
                catch (Exception ex)
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t   Fehler beim Umbenennen der alten Dateien!");
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t   Zieldatei: " + zielpfad);
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t   Ausgeloeste Ausnahme:\r\n\r\n" + ex.ToString() + "\r\n");

                    FehlerUndWarnmeldungAusgeben(string.Format("Excel-Datei: {0}. Fehler beim Umbenennen der alten Dateien! Zieldatei: {1}", m_AktuelleExcelDatei, zielpfad));
                    // Stops at the first failure. The caller renames files renamed before it back,
                    // and the copy step is not reached.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 
        /// alle Dokudateien im Dateisystem kopieren 
        /// </summary>
        /// <returns>Erfolg</returns>
        bool NeueDateienKopieren()
        {
            // gibt es Dokudateien?
            if (m_DokuDateien == null)
                return false;

            // A null m_DokuDateien returns false. quellpfad and zielpfad live outside the loop so
            // the catch block can report the pair that failed.
            string quellpfad = "";
            string zielpfad = "";

            foreach (DokuDatei dokudatei in m_DokuDateien)
            {
                try
                {
                    // zielpfade zuammbauen dokudatei
                    quellpfad = dokudatei.m_QuellPfad;
                    zielpfad = dokudatei.m_ZielPfad;

                    // Overwrite is allowed, so a file present at the target path does not make the
                    // copy fail.
                    File.Copy(quellpfad, zielpfad, true);

                }
                catch (Exception ex)
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t   Fehler beim Kopieren der Dateien!");
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t   Quelldatei: " + quellpfad);
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t   Zieldatei: " + zielpfad);
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t   Ausgeloeste Ausnahme:\r\n\r\n" + ex.ToString() + "\r\n");

                    FehlerUndWarnmeldungAusgeben(string.Format("Excel-Datei: {0}. Fehler beim Kopieren der Dateien! Quelldatei: {1}, Zieldatei: {2}", m_AktuelleExcelDatei, quellpfad, zielpfad));
                    // The loop stops at the first failing copy. Files copied before it stay in
                    // place until the caller's rollback deals with them.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 
        /// alle Dateien im Dateisystem wieder zurückbenennen 
        ///  da der speichervorgang fehlgeschlagen ist
        /// </summary>
        /// <returns>Erfolg</returns>
        bool AlteDateienZurueckbenennen()
        {
            // gibt es Dokudateien?
            if (m_DokuDateien == null)
                return false;

            // Every target that has a '.old' backup is restored, whether or not a new copy already
            // reached it. Errors are logged and the loop goes on, so as many files as possible
            // come back. The method returns true for any non-null list.
            string zielpfad = "";
            string zielpfad_alt = "";

            foreach (DokuDatei dokudatei in m_DokuDateien)
            {
                try
                {
                    // zielpfade zuammbauen dokudatei
                    zielpfad = dokudatei.m_ZielPfad;
                    zielpfad_alt = zielpfad + ".old";

                    // existiert die Datei?
                    if (File.Exists(zielpfad_alt) == true)
                    {
                        // gibts schon eine neue datei im ziel -> löschen
                        if (File.Exists(zielpfad) == true)
                        {
                            // A new copy at the target is deleted first, since File.Move does not
                            // overwrite.
                            File.Delete(zielpfad);
                        }
                        File.Move(zielpfad_alt, zielpfad);
                    }

                }
                catch (Exception ex)
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t   Fehler beim Zuruecksetzen der Dateien!");
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t   Zieldatei: " + zielpfad);
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t   Ausgeloeste Ausnahme:\r\n\r\n" + ex.ToString() + "\r\n");

                    FehlerUndWarnmeldungAusgeben(string.Format("Excel-Datei: {0}. Fehler beim Zuruecksetzen der Dateien! Zieldatei: {1}", m_AktuelleExcelDatei, zielpfad));
                }
            }

            return true;
        }

        /// <summary>
        /// 
        /// alle Dateien im Dateisystem wieder löschen
        ///  da der speichervorgang erfolgreich war
        /// </summary>
        /// <returns>Erfolg</returns>
        bool AlteDateienLoeschen()
        {
            // gibt es Dokudateien?
            if (m_DokuDateien == null)
                return false;

            // This runs only after all copies succeeded. Each '.old' backup is deleted, and
            // failures are reported and skipped. The method returns true for any non-null list.
            string zielpfad_alt = "";

            foreach (DokuDatei dokudatei in m_DokuDateien)
            {
                try
                {
                    // zielpfade zuammbauen dokudatei
                    zielpfad_alt = dokudatei.m_ZielPfad + ".old";

                    // existiert die Datei?
                    if (File.Exists(zielpfad_alt) == true)
                    {
                        File.Delete(zielpfad_alt);
                    }

                }
                catch (Exception ex)
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t   Fehler beim Loeschen der alten Dateien!");
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t   Alte Zieldatei: " + zielpfad_alt);
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t   Ausgeloeste Ausnahme:\r\n\r\n" + ex.ToString() + "\r\n");

                    FehlerUndWarnmeldungAusgeben(string.Format("Excel-Datei: {0}. Fehler beim Loeschen der alten Dateien! Alte Zieldatei: {1}", m_AktuelleExcelDatei, zielpfad_alt));
                }
            }

            return true;
        }
        #endregion Dokumenten Dateien kopieren

        #endregion Dokumenten Methoden

        bool NachbearbeitungAusfuehren()
        {
            // m_NachbearbeitungSQL is a ';'-separated list that runs in order on m_ZielDB, and it
            // must not be null, since Split on null throws. Example: 'UPDATE a; ;DELETE b;' splits
            // into 'UPDATE a', ' ', 'DELETE b' and '', and only the first and third run. A ';'
            // inside a string literal splits too, so the statements must not contain one.
            string[] ns = m_NachbearbeitungSQL.Split(';');
            if (ns != null)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t-------------------------------");
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  START:\t-- NACHBEARBEITUNG SCHREIBEN --");

                foreach (string s in ns)
                {
                    // Blank pieces from doubled or trailing semicolons are skipped. The piece that
                    // runs is passed untrimmed.
                    if (string.IsNullOrEmpty(s.Trim()) == false)
                    {
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "        \t   Fuehre SQL aus:\r\n\r\n" + s + "\r\n");

                        // Nachbearb-SQL in der Zieldatenbank ausführen
                        if (m_ZielDB.SQLAktion(s) == false)
                        {
                            // fehler
                            if (m_Log != null)
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t   SQL konnte nicht ausgefuehrt werden! SQL:\r\n\r\n" + s + "\r\n");

                            FehlerUndWarnmeldungAusgeben(string.Format("Excel-Datei: {0}. Nachbearbeitung-SQL konnte nicht ausgefuehrt werden!", m_AktuelleExcelDatei));
                            // The loop stops at the first failing statement. Statements before it
                            // have already run on m_ZielDB, and this method opens no transaction
                            // around them.
                            return false;
                        }
                    }
                }

                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ENDE: \t-- NACHBEARBEITUNG SCHREIBEN --");
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t-------------------------------");
                return true;
            }
            else
                return false;
        }

        #region Excelbehandlung



        /// <summary>
        /// '.xls' paths come back unchanged, '.xlsx' is saved as a sibling '.xls' that is recorded
        /// in m_TempDateien, and any other extension gives null. The COM objects are closed and
        /// released directly here, not through ExcelObjektFreigeben, and the workbook is closed
        /// with SaveChanges true.
        /// </summary>
        string ConvertiereXLSX_Alt(string Pfad)
        {
            FileInfo f = new FileInfo(Pfad);
            if (f.Extension == ".xls")
                return Pfad;
            else if (f.Extension == ".xlsx")
            {
                string newfile = Path.Combine(f.DirectoryName, Path.GetFileNameWithoutExtension(Pfad) + ".xls");
                if (File.Exists(newfile))
                {
                    try
                    {
                        // alte Datei löschen
                        File.Delete(newfile);
                    }
                    catch (Exception ex)
                    {
                        // fehler
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t   Fehler beim Loeschen der alten Excel-Datei!"));
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t   Pfad: " + newfile));
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t   Ausgeloeste Ausnahme:\r\n\r\n" + ex.ToString() + "\r\n"));

                        FehlerUndWarnmeldungAusgeben(string.Format("Fehler beim Loeschen der alten Excel-Datei! Pfad: {0}", newfile));
                    }
                }

                object oMissing = System.Reflection.Missing.Value;
                //Start Excel and open the workbook
                Microsoft.Office.Interop.Excel.Application app = new Microsoft.Office.Interop.Excel.Application();
                // Alerts are off so that Excel does not wait on dialogs, such as an overwrite
                // prompt, during the unattended run.
                app.DisplayAlerts = false;
                Workbook doc = app.Workbooks.Open(Pfad, oMissing, oMissing, oMissing, oMissing, oMissing,
                                          oMissing, oMissing, oMissing, oMissing, oMissing,
                                          oMissing, oMissing, oMissing, oMissing);
                try
                {
                    doc.SaveAs(newfile, Microsoft.Office.Interop.Excel.XlFileFormat.xlExcel8,
                      Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                      Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                }
                catch (Exception ex)
                {
                    // fehler
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t   Fehler beim Konvertieren der Excel-Datei!"));
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t   Pfad: " + newfile));
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t   Ausgeloeste Ausnahme:\r\n\r\n" + ex.ToString() + "\r\n"));

                    FehlerUndWarnmeldungAusgeben(string.Format("Fehler beim Konvertieren der Excel-Datei! Pfad: {0}", newfile));

                    // The collection and the wait for finalizers come first, so runtime wrappers
                    // left from temporary COM references are released before Excel is told to
                    // quit.
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                    doc.Close(true, Type.Missing, Type.Missing);
                    Marshal.ReleaseComObject(doc);
                    app.Quit();
                    Marshal.ReleaseComObject(app);
                    return null;
                }

                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                doc.Close(true, Type.Missing, Type.Missing);
                Marshal.ReleaseComObject(doc);
                app.Quit();
                Marshal.ReleaseComObject(app);

                // Only a successful conversion is recorded as a temporary file. LoescheTempDateien
                // later deletes this copy and never the source workbook.
                m_TempDateien.Add(newfile);

                return newfile;
            }
            return null;
        }

        /// <summary>
        /// Returns the path to read. This is the input for '.xls', a new '.xls' made by Excel for
        /// '.xlsx', and null for any other extension or a failed save, so callers must check for
        /// null.
        /// </summary>
        string ConvertiereXLSX(string Pfad)
        {
            FileInfo f = new FileInfo(Pfad);
            // The extension is compared exactly, so 'Daten.XLSX' matches neither branch and the
            // method returns null.
            if (f.Extension == ".xls")
                return Pfad;
            else if (f.Extension == ".xlsx")
            {
                // Example: 'Daten.xlsx' gives 'Daten.xls' in the same folder. An existing file of
                // that name is deleted first.
                string newfile = Path.Combine(f.DirectoryName, Path.GetFileNameWithoutExtension(Pfad) + ".xls");
                if (File.Exists(newfile))
                {
                    // A failed delete is only reported. The conversion still runs, and SaveAs then
                    // meets the existing file.
                    try
                    {
                        // alte Datei löschen
                        File.Delete(newfile);
                    }
                    catch (Exception ex)
                    {
                        // fehler
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t   Fehler beim Loeschen der alten Excel-Datei!"));
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t   Pfad: " + newfile));
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t   Ausgeloeste Ausnahme:\r\n\r\n" + ex.ToString() + "\r\n"));

                        FehlerUndWarnmeldungAusgeben(string.Format("Fehler beim Loeschen der alten Excel-Datei! Pfad: {0}", newfile));
                    }
                }

                object oMissing = System.Reflection.Missing.Value;
                //Start Excel and open the workbook
                Microsoft.Office.Interop.Excel.Application app = new Microsoft.Office.Interop.Excel.Application();
                // Alerts are off so that Excel does not wait on dialogs during the unattended run.
                app.DisplayAlerts = false;
                Workbook doc = app.Workbooks.Open(Pfad, oMissing, oMissing, oMissing, oMissing, oMissing,
                                          oMissing, oMissing, oMissing, oMissing, oMissing,
                                          oMissing, oMissing, oMissing, oMissing);

                try
                {
                    // xlExcel8 is the Excel 97-2003 .xls format, so the caller gets an .xls
                    // workbook in place of the .xlsx one.
                    doc.SaveAs(newfile, Microsoft.Office.Interop.Excel.XlFileFormat.xlExcel8,
                      Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                      Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                }
                catch (Exception ex)
                {
                    // fehler
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t   Fehler beim Konvertieren der Excel-Datei!"));
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t   Pfad: " + newfile));
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t   Ausgeloeste Ausnahme:\r\n\r\n" + ex.ToString() + "\r\n"));

                    FehlerUndWarnmeldungAusgeben(string.Format("Fehler beim Konvertieren der Excel-Datei! Pfad: {0}", newfile));


                    // The workbook and the application are released before null is returned, so
                    // the Excel instance started above is shut down on this path too.
                    ExcelObjektFreigeben(app, doc, null, null);
                    return null;
                }

                ExcelObjektFreigeben(app, doc, null, null);

                // Only a successful conversion is recorded as a temporary file, so
                // LoescheTempDateien never deletes the source workbook.
                m_TempDateien.Add(newfile);

                return newfile;
            }
            return null;
        }
        /// <summary>
        /// eine Datei wird mit Textspalten gespeichert und auch wieder geöffnet
        /// </summary>
        /// <param name="Datei">Dateiname</param>
        /// <returns>Erfolg</returns>
        bool ConvertiereZuText(FileInfo Datei)
        {
            // Dateinamen sichern
            string alterName = Datei.FullName;
            // Example: 'Liste.xls' is saved as 'Liste_Konvertiert.xls' in the same folder and then
            // moved back over 'Liste.xls'. The OleDb connection is rebuilt afterwards for the
            // replaced file.
            string neuerName = Path.Combine(Datei.DirectoryName, Path.GetFileNameWithoutExtension(Datei.FullName) + "_Konvertiert.xls");

            // die Datei muss existieren
            if (File.Exists(Datei.FullName) == false)
            {
                // fehler
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t   Fehler beim Konvertieren der Excel-Datei!"));
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t   Datei nicht vorhanden: " + Datei.FullName));

                FehlerUndWarnmeldungAusgeben(string.Format("Fehler beim Konvertieren der Excel-Datei! Datei nicht vorhanden: {0}", Datei.FullName));
                return false;
            }

            //Start Excel and open the workbook
            object oMissing = System.Reflection.Missing.Value;
            Microsoft.Office.Interop.Excel.Application app = new Microsoft.Office.Interop.Excel.Application();
            app.DisplayAlerts = false;
            Workbook doc = app.Workbooks.Open(Datei.FullName, oMissing, oMissing, oMissing, oMissing, oMissing,
                                                        oMissing, oMissing, oMissing, oMissing, oMissing,
                                                        oMissing, oMissing, oMissing, oMissing);
            // Only the active sheet is processed. Other sheets are saved unchanged.
            Microsoft.Office.Interop.Excel.Worksheet ws = doc.ActiveSheet as Microsoft.Office.Interop.Excel.Worksheet;
            Microsoft.Office.Interop.Excel.Range range = ws.UsedRange;

            // Spalten in Text umwandeln
            for (int i = 1; i <= ws.UsedRange.Columns.Count; i++)
            {
                // Columns are 1-based. For each used column, the header cell in row
                // m_ExcelZeileUeberschrift is compared with every import column's Excel name,
                // exactly and case-sensitively.
                foreach (ImportSpalte s in m_Spalten)
                {
                    if (s.m_ExcelSpaltenName == Zellentext(ws, m_ExcelZeileUeberschrift, i))
                    {
                        // Only columns mapped to Number or Autowert change. Example: header
                        // 'Menge' in column 3 mapped to Number gets column 3, from row 1 down to
                        // the used row count, set to text format.
                        if ((s.m_DBSpaltenTyp == ImportSpaltenTyp.Number) || (s.m_DBSpaltenTyp == ImportSpaltenTyp.Autowert))
                        {
                            range = ws[SYVELIO.Excel.ZellenName(1, i), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, i)];
                            // '@' is Excel's Text number format. The header row is included, since
                            // the range starts at row 1.
                            range.NumberFormat = "@";
                        }
                    }
                }
            }


            // speichern
            try
            {
                // The workbook is saved under a new name because the open workbook still holds the
                // original file.
                doc.SaveAs(neuerName, Microsoft.Office.Interop.Excel.XlFileFormat.xlExcel8,
                          Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                          Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            }
            catch (Exception e)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t   Fehler beim Konvertieren der Excel-Datei!"));
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t   Pfad: " + Datei.FullName));
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t   Ausgeloeste Ausnahme:\r\n\r\n" + e.ToString() + "\r\n"));

                FehlerUndWarnmeldungAusgeben(string.Format("Fehler beim Speichern der Excel-Datei! Pfad: {0}", Datei.FullName));

                // On failure all four COM objects are released. range is whatever the loop set
                // last, or the UsedRange when no column matched.
                ExcelObjektFreigeben(app, doc, ws, range);
                return false;
            }

            // Excel must be released and the OleDb connection closed before the original file can
            // be deleted and replaced below.
            ExcelObjektFreigeben(app, doc, ws, range);

            // Stream-Exceltabelle schliessen
            m_ExcelDB.Schliessen();


            // Datei verschieben & Name wiederherstellen
            Datei = null;
            // A failed delete or move is only shown in a message box. The method continues and
            // reconnects to whatever file is at alterName.
            try
            {
                // alte Datei löschen
                File.Delete(alterName);

                // Datei verschieben
                File.Move(neuerName, alterName);
            }
            catch (Exception e)
            {
                SYVELIO.MeldungsFenster.Zeigen(e.ToString());
            }
            // Datei is a by-value parameter, so this new FileInfo does not reach the caller. The
            // new name reaches other methods only through m_AktuelleExcelDatei and
            // m_ExcelDBVerbStr.
            Datei = new FileInfo(alterName);

            // auch der aktuelle Dateiname muss verändert werden
            m_AktuelleExcelDatei = Datei.Name;
            // OleDb-Connectionstring anpassen
            m_ExcelDBVerbStr = VerbindungsStringHolen(alterName);
            // An empty connection string from VerbindungsStringHolen is treated as an unsupported
            // file extension.
            if (string.IsNullOrEmpty(m_ExcelDBVerbStr))
            {
                // fehler
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t   Kann Dateien mit Erweiterung '{0}' nicht importieren", Path.GetExtension(alterName)));
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Kann Dateien mit Erweiterung '{0}' nicht importieren", Path.GetExtension(alterName)));
                return false;
            }
            // Verbindung
            if (m_ExcelDB.Verbinden("System.Data.OleDb", m_ExcelDBVerbStr) == false)
            {
                // fehler
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t   kann '{0}' nicht öffnen", alterName));
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann '{0}' nicht öffnen", alterName));
                return false;
            }


            return true;
        }

        /// <summary>
        /// Inhalt einer Excelzelle holen
        /// </summary>
        /// <param name="ws">Worksheet Klasse</param>
        /// <param name="zeile">Zeile</param>
        /// <param name="spalte">Spalte</param>
        /// <returns>Zellentext</returns>
        string Zellentext(Microsoft.Office.Interop.Excel.Worksheet ws, int zeile, int spalte)
        {
            try
            {
                // An empty cell has a null Value2, so ToString throws and the catch returns an
                // empty string. Any other failure also returns an empty string.
                Microsoft.Office.Interop.Excel.Range range = ws[SYVELIO.Excel.ZellenName(zeile, spalte), System.Type.Missing];
                return range.Value2.ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Excel freigeben
        /// </summary>
        void ExcelObjektFreigeben(Microsoft.Office.Interop.Excel.Application app, Microsoft.Office.Interop.Excel.Workbook workbook, Microsoft.Office.Interop.Excel.Worksheet sheet, Microsoft.Office.Interop.Excel.Range range)
        {
            // Releases children before parents: range, sheet, workbook, then application. Null
            // arguments are skipped. The collection first clears runtime wrappers that are only
            // waiting for finalization.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            if (range != null)
            {
                ExcelObjektFreigeben(range);
            }
            if (sheet != null)
            {
                ExcelObjektFreigeben(sheet);
            }
            if (workbook != null)
            {
                ExcelObjektFreigeben(workbook);
            }
            if (app != null)
            {
                ExcelObjektFreigeben(app);
            }
        }

        /// <summary>
        /// Excel freigeben
        /// </summary>
        void ExcelObjektFreigeben(Microsoft.Office.Interop.Excel.Range range)
        {
            if (range != null)
            {
                try
                {
                    int anzahl = 0;
                    do
                    {
                        // ReleaseComObject returns the remaining reference count, so the loop
                        // keeps releasing until it reaches 0. Any exception is swallowed, so
                        // cleanup never throws to the caller.
                        anzahl = Marshal.ReleaseComObject(range);
                    } while (anzahl > 0);
                    range = null;
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Excel freigeben
        /// </summary>
        void ExcelObjektFreigeben(Microsoft.Office.Interop.Excel.Worksheet sheet)
        {
            if (sheet != null)
            {
                try
                {
                    int anzahl = 0;
                    do
                    {
                        anzahl = Marshal.ReleaseComObject(sheet);
                    } while (anzahl > 0);
                    sheet = null;
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Excel freigeben
        /// </summary>
        void ExcelObjektFreigeben(Microsoft.Office.Interop.Excel.Workbook workbook)
        {
            if (workbook != null)
            {
                try
                {
                    // The workbook is closed, passing 0 for SaveChanges, before its wrapper is
                    // released.
                    workbook.Close(0);
                    int anzahl = 0;
                    do
                    {
                        anzahl = Marshal.ReleaseComObject(workbook);
                    } while (anzahl > 0);
                    workbook = null;
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Excel freigeben
        /// </summary>
        void ExcelObjektFreigeben(Microsoft.Office.Interop.Excel.Application app)
        {
            if (app != null)
            {
                try
                {
                    // IgnoreRemoteRequests is reset before Quit. As in the other overloads, a
                    // failure anywhere is swallowed.
                    app.IgnoreRemoteRequests = false;
                    app.Quit();
                    int anzahl = 0;
                    do
                    {
                        anzahl = Marshal.ReleaseComObject(app);
                    } while (anzahl > 0);
                    app = null;
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                }
                catch
                {
                }
            }
        }
        #endregion Excelbehandlung

        #region Datein löschen
        /// <summary>
        /// 
        /// Lösche alle Temporären Dateien
        /// </summary>
        /// <returns>Erfolg</returns>
        bool LoescheTempDateien()
        {
            // The method refuses while m_ExcelDB refers to any object, whatever its connection
            // state. A null list gives false, and an empty list gives true.
            if (m_ExcelDB != null)
            {
                // fehler
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t   Temporäre Dateien konnten nicht gelöscht werden, da Excel noch geöffnet ist!"));

                FehlerUndWarnmeldungAusgeben(string.Format("Temporäre Dateien konnten nicht gelöscht werden, da Excel noch geöffnet ist!"));
                return false;
            }

            // gibts überhaupt was zu löschen?
            if (m_TempDateien == null)
                return false;

            if (m_TempDateien.Count < 1)
                return true;

            bool fgok = true;
            // Every file is tried even after a failure. fgok turns false on the first error and is
            // returned at the end, and paths that no longer exist are skipped.
            foreach (string d in m_TempDateien)
            {
                // existiert die Datei?
                if (File.Exists(d) == true)
                {
                    try
                    {
                        File.Delete(d);
                    }
                    catch (Exception ex)
                    {
                        // fehler
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t   Fehler beim Loeschen der temporaeren Dateien!"));
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t   Datei: " + d));
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t   Ausgeloeste Ausnahme:\r\n\r\n" + ex.ToString() + "\r\n"));

                        FehlerUndWarnmeldungAusgeben(string.Format("Fehler beim Loeschen der temporaeren Dateien! Datei: {0}", d));
                        fgok = false;
                    }

                }
            }

            return fgok;
        }

        #endregion Datein löschen

        /// <summary>
        /// Appends one line to m_FehlerUndWarnMeldungen and flushes at once, so each message is
        /// passed on immediately. The method returns false when no writer is set, and the callers
        /// in this document ignore the result.
        /// </summary>
        bool FehlerUndWarnmeldungAusgeben(string s)
        {
            if (m_FehlerUndWarnMeldungen != null)
            {
                m_FehlerUndWarnMeldungen.WriteLine(s);
                m_FehlerUndWarnMeldungen.Flush();
                return true;
            }
            return false;
        }
    }
}
