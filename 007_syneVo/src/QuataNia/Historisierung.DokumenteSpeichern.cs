/*
 * Lets the user pick a target folder, reads every document whose UDVBezeichnerPfad starts with
 * m_SQLBezeichnerPfad, and either copies each file into a folder tree built from that path or
 * gathers the files into one ZIP file with a timestamp in its name, depending on m_fgZIPErstellen.
 * m_FormHaupt.m_fgDokuAlternativ picks one of two database connections, and every reader access
 * makes the same choice again, so the query, loop and close all use one reader. Any failure inside
 * the loop runs the local function Abbrechen, which closes that reader, disposes the ZIP object
 * and ends the whole export with false.
 */
namespace QuataNia
{
    using System;
    using syneVo;
    using SYVELIO;

    public partial class Historisierung
    {
        /// <summary>
        /// Dokumente speichern
        /// Mit diesem Button wird ein gewähltes Zielverzeichnis und die Dokumente in 
        /// der Dokumentenverwaltung entsprechend ihrer Ordnerlage von dieser in das 
        /// Zielverzeichnis kopiert.
        /// </summary>
        private bool DokumenteStrukturSpeichern()
        {
            // An empty database name skips the export entirely and ends in the else branch with a
            // message and false.
            if (m_FormHaupt.m_DokuVwgMdb != "")
            {
                System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
                folderBrowserDialog.ShowDialog();
                // The dialog's result is not checked; cancelling a new dialog leaves SelectedPath
                // empty, Directory.Exists returns false for it, and the export stops here with the
                // message.
                if (!System.IO.Directory.Exists(folderBrowserDialog.SelectedPath))
                {
                    MeldungsFenster.Zeigen("Ungültiger Pfad!");
                    return false;
                }

                // The trailing % makes this a prefix match, so the chosen branch and every path
                // below it are selected: 'A>B' matches both 'A>B' and 'A>B>C'.
                string sql = string.Format("SELECT DokuId, DateiName, UDVBezeichnerPfad FROM T_Dokumente WHERE UDVBezeichnerPfad LIKE '{0}%'",
                    m_SQLBezeichnerPfad);
                // A failed query or an empty result returns false without a message; both branches
                // behave the same.
                if (m_FormHaupt.m_fgDokuAlternativ)
                {
                    if (!m_FormHaupt.m_DBDokuAlternativ.SQLAbfrage(sql))
                    {
                        m_FormHaupt.m_DBDokuAlternativ.Reader.Close();
                        return false;
                    }
                    if (!m_FormHaupt.m_DBDokuAlternativ.Reader.HasRows)
                    {
                        m_FormHaupt.m_DBDokuAlternativ.Reader.Close();
                        return false;
                    }
                }
                else
                {
                    if (!m_FormHaupt.m_DBDoku.SQLAbfrage(sql))
                    {
                        m_FormHaupt.m_DBDoku.Reader.Close();
                        return false;
                    }
                    if (!m_FormHaupt.m_DBDoku.Reader.HasRows)
                    {
                        m_FormHaupt.m_DBDoku.Reader.Close();
                        return false;
                    }
                }//if-else

                // ZIP-Datei vorbereiten
                string sZIP_kompl_Pfad = folderBrowserDialog.SelectedPath;
                // Month through second are padded to two digits, giving names of the form
                // Dokumente_YYYY-MM-DD_hh-mm-ss.zip, which sort by time of creation.
                string sZIP_kompl_Dateiname = System.IO.Path.Combine(sZIP_kompl_Pfad, string.Format(@"Dokumente_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.zip", 
                    DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
                // The ZIP object is created in copy mode too, so every exit path disposes it.
                Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile();    

                // Bricht der Export ab, wird der Reader geschlossen und das ZIP-Objekt freigegeben
                bool Abbrechen()
                {
                    if (m_FormHaupt.m_fgDokuAlternativ)
                        m_FormHaupt.m_DBDokuAlternativ.Reader.Close();
                    else
                        m_FormHaupt.m_DBDoku.Reader.Close();
                    zip.Dispose();
                    return false;
                }

                // Schleife über alle zu speichernden Dokumente
                while (m_FormHaupt.m_fgDokuAlternativ ? m_FormHaupt.m_DBDokuAlternativ.Reader.Read() : m_FormHaupt.m_DBDoku.Reader.Read())
                {
                    string udvPfad;
                    string dateiname;
                    if (m_FormHaupt.m_fgDokuAlternativ)
                    {
                        udvPfad = m_FormHaupt.m_DBDokuAlternativ.Reader["UDVBezeichnerPfad"].ToString();
                        dateiname = m_FormHaupt.m_DBDokuAlternativ.Reader["DateiName"].ToString();
                    }
                    else
                    {
                        udvPfad = m_FormHaupt.m_DBDoku.Reader["UDVBezeichnerPfad"].ToString();
                        dateiname = m_FormHaupt.m_DBDoku.Reader["DateiName"].ToString();
                    }

                    // The stored path uses '>' between levels, so "Projekt > [Pläne] > Bau" yields
                    // three segments.
                    string[] t_aVerzStruktur = udvPfad.Split(new char[] { '>' });

                    // Ziel (Datei und Verzeichnis)
                    string fullPath = folderBrowserDialog.SelectedPath;
                    string zipFullPath = "";
                    foreach(string t_VerzName in t_aVerzStruktur)
                    {
                        string t_VerzNameNeu = t_VerzName.Trim();
                        // After trimming, characters that Windows forbids in folder names, plus
                        // square brackets, are removed; " [Pläne] " becomes "Pläne".
                        t_VerzNameNeu = t_VerzNameNeu.Replace("[", "").Replace("]", "").Replace("\\", "").Replace("/", "").Replace(":", "").Replace("*", "").Replace("?", "").Replace("\"", "").Replace("<", "").Replace("|", "");

                        // fullPath starts at the chosen folder while zipFullPath starts empty, so
                        // with folder C:\Ziel and path "A>B" they become C:\Ziel\A\B and A\B. A
                        // segment that is empty after stripping adds no level, because
                        // Path.Combine returns the first path unchanged when the second is empty.
                        fullPath = string.IsNullOrWhiteSpace(fullPath) ? t_VerzNameNeu : System.IO.Path.Combine(fullPath, t_VerzNameNeu);
                        zipFullPath = string.IsNullOrWhiteSpace(zipFullPath) ? t_VerzNameNeu : System.IO.Path.Combine(zipFullPath, t_VerzNameNeu);
                    }
                    
                    // DateiName is first tried as stored; only if no file exists there is it
                    // resolved against m_DokuVwgOrdner. If DateiName is already absolute,
                    // Path.Combine returns it unchanged, so both checks test the same file.
                    string sourceFile = dateiname;

                    // Dateiname der Originaldatei (ggf. Pfad wurde geändert)
                    if (!System.IO.File.Exists(sourceFile))
                        sourceFile = System.IO.Path.Combine(m_FormHaupt.m_DokuVwgOrdner, dateiname);

                    // Quelle vorhanden? Fehler in Log-Datei schreiben.
                    if (!System.IO.File.Exists(sourceFile))
                    {
                        if (m_Log != null)
                            m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Datei konnte nicht gefunden werden:\r\n\r\n{0}\r\n", dateiname));
                        // The first missing file ends the whole export. The reader is closed and
                        // the ZIP object is disposed on this path.
                        return Abbrechen();
                    }

                    // Datei kopieren
                    if (!m_fgZIPErstellen)
                    {
                        // Prüfung Zielverzeichnis
                        if (!System.IO.Directory.Exists(fullPath))
                        {
                            // CreateDirectory creates every missing level of fullPath in one call;
                            // an exception is logged and ends the export.
                            try
                            {
                                System.IO.Directory.CreateDirectory(fullPath);
                            }
                            catch (Exception e)
                            {
                                if (m_Log != null)
                                    m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Verzeichnis konnte nicht erstellt werden: {0}", fullPath));
                                if (m_Log != null)
                                    m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Ausnahme: \r\n\r\n{0}\r\n", e.ToString()));
                                return Abbrechen();
                            }
                        }

                        // Zieldateiname
                        System.IO.FileInfo fi = new System.IO.FileInfo(sourceFile);
                        // Only the file name of the source is kept, so any folder part of
                        // DateiName does not appear below fullPath.
                        string destinationFile = System.IO.Path.Combine(fullPath, fi.Name);

                        try
                        {
                            // An existing target is overwritten, for example when a branch is
                            // exported twice or two documents share a name in one folder.
                            System.IO.File.Copy(sourceFile, destinationFile, true);
                        }
                        catch (Exception e)
                        {
                            if (m_Log != null)
                                m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Datei konnte nicht kopiert werden: {0}", fi.Name));
                            if (m_Log != null)
                                m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Ausnahme: \r\n\r\n{0}\r\n", e.ToString()));
                            return Abbrechen();
                        }
                    } //if (!m_fgZIPErstellen)
                    else
                    {
                        // The entry keeps the source file name inside the zipFullPath folder.
                        // UpdateFile replaces an entry of the same name instead of throwing.
                        try
                        {
                            zip.UpdateFile(sourceFile, zipFullPath);
                        }
                        catch (Exception e)
                        {
                            if (m_Log != null)
                                m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Ausnahme: \r\n\r\n{0}\r\n", e.ToString()));
                            return Abbrechen();
                        }
                    }
                } //while

                // Reached only when the loop ran through every row, so the reader is closed here
                // exactly once.
                if (m_FormHaupt.m_fgDokuAlternativ)
                    m_FormHaupt.m_DBDokuAlternativ.Reader.Close();
                else
                    m_FormHaupt.m_DBDoku.Reader.Close();

                // ZIP-Datei speichern
                if (m_fgZIPErstellen)
                    zip.Save(sZIP_kompl_Dateiname);
                // In copy mode the ZIP object was never filled or saved, so disposing it writes
                // nothing.
                zip.Dispose();

                // The success message appears for both modes, only after every document was copied
                // or added.
                System.Windows.Forms.MessageBox.Show("Dokumente gespeichert.",
                    "Speichern", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);

                return true;
            } //if (m_FormHaupt.m_DokuVwgMdb != "")
            else
            {
                MeldungsFenster.Zeigen("Dokumentenverwaltung nicht gefunden!");
                return false;
            }
        } //DokumenteStrukturSpeichern
    }
}
