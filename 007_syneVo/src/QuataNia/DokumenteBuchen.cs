/*
 * Attaches files to the one selected record. AusfuehrenDokumenteBuchen checks the selection and
 * its identifier path, then asks for files. Buchen then copies each file into the document folder
 * under a free name and inserts one T_Dokumente row per file, all inside one transaction. If any
 * step throws, leaving the using block rolls the inserts back, and the files copied so far in this
 * call are deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using SYVELIO;
using syneVo;

namespace QuataNia
{
    /// <summary>
    /// Bucht Dateien als Dokumente auf den gewählten Datensatz: die Dateien werden in den Ordner der
    /// Dokumentenverwaltung kopiert und in T_Dokumente mit Tabelle, Schlüssel und Bezeichnerpfad des
    /// Datensatzes eingetragen.
    /// </summary>
    public class DokumenteBuchen
    {
        private FormHaupt m_FormHaupt;

        public DokumenteBuchen(FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
        }

        public bool AusfuehrenDokumenteBuchen()
        {
            if (m_FormHaupt.m_DataGrid.SelectedRows.Count != 1)
            {
                MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
                return false;
            }
            string Pfad = m_FormHaupt.BezeichnerPfadErmitteln();
            if (string.IsNullOrWhiteSpace(Pfad))
            {
                MeldungsFenster.Zeigen("Der Bezeichnerpfad des Datensatzes konnte nicht ermittelt werden!");
                return false;
            }

            string[] Dateien;
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Multiselect = true;
                dlg.Title = "Dokumente buchen: " + Pfad;
                if (dlg.ShowDialog(m_FormHaupt) != DialogResult.OK || dlg.FileNames.Length == 0)
                    return false;
                Dateien = dlg.FileNames;
            }
            return Buchen(Dateien, Pfad);
        }

        /// <summary>
        /// Kopiert die Dateien (bei gleichem Namen mit angehängter Nummer) und trägt sie ein; bei einem
        /// Fehler werden die Einträge zurückgenommen und die schon kopierten Dateien dieses Aufrufs wieder entfernt.
        /// </summary>
        internal bool Buchen(IEnumerable<string> Dateien, string Pfad)
        {
            string Ordner = m_FormHaupt.m_DokuVwgOrdner;
            if (string.IsNullOrWhiteSpace(Ordner) || !Directory.Exists(Ordner))
            {
                MeldungsFenster.Zeigen(string.Format("Der Ordner der Dokumentenverwaltung ist nicht vorhanden: {0}", Ordner));
                return false;
            }

            // Holds every target copied in this call, so the catch block can remove exactly those
            // files.
            List<string> Kopiert = new List<string>();
            try
            {
                using (DatenbankZugriff Doku = new DatenbankZugriff(m_FormHaupt))
                {
                    Doku.TransaktionBeginnen();
                    foreach (string Datei in Dateien)
                    {
                        string Name = Path.GetFileName(Datei);
                        string Ziel = Path.Combine(Ordner, Name);
                        // Appends a rising number to the source name until the target is free, for
                        // example Bericht.pdf, then Bericht_1.pdf, then Bericht_2.pdf.
                        for (int i = 1; File.Exists(Ziel); i++)
                        {
                            Name = string.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(Datei), i, Path.GetExtension(Datei));
                            Ziel = Path.Combine(Ordner, Name);
                        }
                        // Copy does not overwrite, so a file that appears in the meantime throws
                        // and triggers the cleanup.
                        File.Copy(Datei, Ziel);
                        Kopiert.Add(Ziel);

                        // Falls back to the Windows user name when nobody is signed in.
                        string Benutzer = string.IsNullOrEmpty(m_FormHaupt.m_AngemeldeterAnwender) ? Environment.UserName : m_FormHaupt.m_AngemeldeterAnwender;
                        // The values follow @p0 to @p9 in order, as the positional OleDb marker
                        // requires. The title comes from the source name, while the stored name
                        // may carry the number suffix; key, table id and path are taken from the
                        // current record.
                        Doku.Ausfuehren("INSERT INTO T_Dokumente (Bezeichnung, DateiName, ErstelltAm, ErfasstAm, ErfasstVon, DateiPfadOri, UDVSchluesselFeld, UDVSchluesselWert, UDVTabId, UDVBezeichnerPfad) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
                            Path.GetFileNameWithoutExtension(Datei), Name, File.GetLastWriteTime(Datei), DateTime.Now, Benutzer, Datei,
                            m_FormHaupt.m_TabellenInfo.SchluesselFeld, m_FormHaupt.m_TabellenInfo.SchluesselWert, m_FormHaupt.m_TabellenInfo.Id, Pfad);
                    }
                    // Committed only after all files succeed. With an empty file list, it commits
                    // nothing and still reports zero documents.
                    Doku.TransaktionBeenden();
                }
            }
            catch (Exception ex)
            {
                // By this point Dispose has already rolled back the inserts. Delete failures with
                // IOException are ignored so the remaining files are still removed.
                foreach (string k in Kopiert)
                {
                    try { File.Delete(k); }
                    catch (IOException) { }
                }
                MeldungsFenster.Zeigen(string.Format("Die Dokumente konnten nicht gebucht werden!\r\n\r\n{0}", ex.Message));
                return false;
            }

            MeldungsFenster.Zeigen(string.Format("{0} Dokument(e) gebucht.", Kopiert.Count));
            return true;
        }
    }
}
