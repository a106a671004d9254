/*
 * Links image and document files to records in the document database. BilderEintragen sorts the
 * images of a chosen folder by EXIF date and assigns ranges of them, by photo number, to the rows
 * selected in the main grid, copying each into the document folder under a new DokuId.
 * DokuListeErstellen writes the names of brace-marked files in the document folder to a text file.
 * BilderExifDatumAktualisieren fills missing recording dates from the stored files. All three take
 * paths and connections from the FormHaupt given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Windows.Forms;
using SYVELIO;
using syneVo;
using System.Data.OleDb;


namespace PrjRÜV
{
    public class Dokumente
    {
        FormHaupt m_FormHaupt;
        /// <summary>
        /// Static, so later instances in the same process offer the last chosen image folder again.
        /// </summary>
        static string m_OrdnerAuswahl;


        public Dokumente(FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
        }

        /// <summary>
        /// Doubles single quotes for use inside quoted literals of the built SQL; null gives an
        /// empty string.
        /// </summary>
        private static string SqlText(object wert)
        {
            return Convert.ToString(wert).Replace("'", "''");
        }

        /// <summary>
        /// Returns false when nothing is selected, the dialog is cancelled, the Id or Bezeichner
        /// column is missing, or a database or copy step fails; rows whose photo range cannot be
        /// read are only skipped with a message.
        /// </summary>
        public bool BilderEintragen()
        {
            //1. Schritt --- Auffälligkeiten prüfen ---
            DataGridViewSelectedRowCollection auffaelligkeitsZeilen = m_FormHaupt.m_DataGrid.SelectedRows;
            if (auffaelligkeitsZeilen.Count <= 0)
            {
                MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Rechenlauf aus");
                return false;
            }

            //2. Schritt --Verzeichnis zum Import wählen--
            FolderBrowserDialog fd = new FolderBrowserDialog();
            if (m_OrdnerAuswahl == "")
            {
                fd.RootFolder = Environment.SpecialFolder.MyComputer;
            }
            else
            {
                fd.SelectedPath = m_OrdnerAuswahl;
            }
            fd.Description = "Verzeichnis mit den Bildern wählen..";
            fd.ShowNewFolderButton = false;
            if (fd.ShowDialog() != DialogResult.OK)
            {
                return false;
            }
            m_OrdnerAuswahl = fd.SelectedPath;

            //3. Schritt --- Dateiliste lesen ---
            SortedDictionary<DateTime?, string> bildListe = new SortedDictionary<DateTime?, string>();
            DirectoryInfo d = new DirectoryInfo(fd.SelectedPath);

            FileInfo[] allExportFiles = d.GetFiles();
            foreach (FileInfo dateiInfo in allExportFiles)
            {
                string bildPfad = dateiInfo.FullName;

                // The pattern is not anchored and matches anywhere in the extension, e.g. .jpg,
                // .JPEG, .tif and .tiff.
                if (Regex.IsMatch(Path.GetExtension(bildPfad), "jpg|jpeg|tif+", RegexOptions.IgnoreCase))
                {
                    DateTime? datum = null;
                    try
                    {
                        // Files whose EXIF date cannot be read are skipped.
                        datum = BildHelfer.GibExifDatum(dateiInfo.FullName);
                    }
                    catch (Exception)
                    {
                        continue;
                    }

                    // Images with no date, with DateTime.MinValue, or with a date already taken
                    // are left out, so of two images shot in the same second only the first one
                    // found is kept.
                    if (datum != null && datum != DateTime.MinValue && !bildListe.ContainsKey(datum))
                    {
                        bildListe.Add(datum, bildPfad);
                    }
                }
            }
            //4. Schritt Dateien mit Auffälligkeiten verknüpfen ---

            int bildAnzahl = 0;
            foreach (DataGridViewRow zeile in auffaelligkeitsZeilen)
            {
                // Columns are found by header text on every row; a missing Id or Bezeichner column
                // aborts the whole run, while a missing or non-numeric photo number column skips
                // only this row.
                int iIdIndex = Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Id", true);
                if (iIdIndex == -1)
                {
                    MessageBox.Show("Konnte Id der Auffälligkeit nicht bestimmen. \nBitte ordnen Sie die Bilder per Hand zu.");
                    return false;
                }
                int auffaelligkeitId = (int)zeile.Cells[iIdIndex].Value;

                int colBeareitetBeschrIndex = Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Bezeichner", true);
                if (colBeareitetBeschrIndex == -1)
                {
                    MessageBox.Show("Konnte Bezeichner der Auffälligkeit nicht bestimmen. \nBitte ordnen Sie die Bilder per Hand zu.");
                    return false;
                }
                string bezeichner = (string)zeile.Cells[colBeareitetBeschrIndex].Value;


                int von = 0;
                int iColVonIndex = Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Fotonummer von", true);
                if (iColVonIndex == -1)
                {
                    MessageBox.Show(string.Format("Konnte 'Fotonummer von' der Auffälligkeit Id{0} nicht bestimmen. \nBitte ordnen Sie diese Bilder per Hand zu.", auffaelligkeitId));
                    continue;
                }
                else if (!Int32.TryParse(zeile.Cells[iColVonIndex].Value.ToString(), out von))
                {
                    MessageBox.Show(string.Format("Konnte 'Fotonummer von' der Auffälligkeit Id{0} nicht in eine Zahl wandeln. \nBitte ordnen Sie diese Bilder per Hand zu.", auffaelligkeitId));
                    continue;
                }


                int bis = 0;
                int iColBisIndex = Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Fotonummer bis", true);
                if (iColBisIndex == -1)
                {
                    MessageBox.Show(string.Format("Konnte 'Fotonummer bis' der Auffälligkeit Id{0} nicht bestimmen. \nBitte ordnen Sie diese Bilder per Hand zu.", auffaelligkeitId));
                    continue;
                }
                else if (!Int32.TryParse(zeile.Cells[iColBisIndex].Value.ToString(), out bis))
                {
                    MessageBox.Show(string.Format("Konnte 'Fotonummer bis' der Auffälligkeit Id{0} nicht in eine Zahl wandeln. \nBitte ordnen Sie diese Bilder per Hand zu.", auffaelligkeitId));
                    continue;
                }


                // Photo numbers are 1-based and inclusive: von 3 and bis 5 skip 2 and take 3,
                // giving the 3rd to 5th image; bis below von takes nothing, and a range past the
                // end yields fewer images.
                string[] pfadLoseBilder = bildListe.Values.Skip(von - 1).Take(bis - (von - 1)).ToArray();
                // Stored in UDVVerweis as (table id)(Bezeichner).
                string verweis = string.Format("({0})({1})", m_FormHaupt.m_TabellenInfo.Id, bezeichner);
                foreach (string pfadLoseBild in pfadLoseBilder)
                {
                    FileInfo dateiInfo = new FileInfo(pfadLoseBild);
                    DateTime dateiErstellum = dateiInfo.CreationTime;

                    // The next DokuId is the current maximum plus one, or 1 for an empty table; a
                    // maximum of 41 gives 42.
                    string sql = "SELECT IIF(MAX(DokuId) IS NOT NULL, MAX(DokuId) + 1, 1) " + Environment.NewLine +
                        "FROM T_Dokumente ";

                    if (!m_FormHaupt.m_DBDoku.SQLAbfrage(sql))
                    {
                        return false;
                    }

                    int nextId = 0;
                    try
                    {
                        if (m_FormHaupt.m_DBDoku.Reader.Read())
                        {
                            nextId = (int)m_FormHaupt.m_DBDoku.Reader[0];
                            m_FormHaupt.m_DBDoku.Reader.Close();
                        }
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Konnte nächste freie Bildnummer nicht ermitteln. \nBitte ordnen Sie die Bilder per Hand zu.");
                        return false;
                    }
                    // The file is stored under the new id with its original extension, e.g. 42 and
                    // .JPG give 42.JPG in the document folder.
                    string zielPfad = m_FormHaupt.m_DokuVwgOrdner;
                    zielPfad = Path.Combine(zielPfad, nextId.ToString());
                    zielPfad = Path.ChangeExtension(zielPfad, Path.GetExtension(pfadLoseBild));

                    // ErstelltAm takes the file's creation time on disk, not the EXIF date.
                    sql = "INSERT INTO T_Dokumente " + Environment.NewLine +
                            "(DokuId, DateiName, UDVVerweis, ErstelltAm, ErfasstAm, ErfasstVon, DateiPfadOri, UDVSchluesselFeld, UDVSchluesselWert, ObjektBezeichner ) " + Environment.NewLine +
                            "VALUES({0}, '{1}', '{2}', CDATE('{3}'), CDATE('{4}'), '{5}', '{6}', '{7}', '{8}', '{9}' ) ";
                    sql = string.Format(sql,
                        nextId,
                        SqlText(Path.GetFileName(zielPfad)),
                        SqlText(verweis),
                        dateiErstellum.ToString(),
                        DateTime.Now.ToString(),
                        SqlText(Environment.UserName),
                        SqlText(pfadLoseBild),
                        SqlText(m_FormHaupt.m_TabellenInfo.SchluesselFeld),
                        SqlText(m_FormHaupt.m_TabellenInfo.SchluesselWert),
                        SqlText(string.Format("{0}: {1}", m_FormHaupt.m_TabellenInfo.Bezeichner, m_FormHaupt.m_TabellenInfo.BezeichnerWert))
                        );

                    // Insert and copy form one unit: if the copy fails, for example because a file
                    // of that name already exists (this File.Copy does not overwrite), the row is
                    // rolled back and the method returns false; images handled earlier stay
                    // committed.
                    m_FormHaupt.m_DBDoku.TransaktionBeginnen();
                    if (!m_FormHaupt.m_DBDoku.SQLAktion(sql))
                    {
                        m_FormHaupt.m_DBDoku.TransaktionAbbrechen();
                        MessageBox.Show("Konnte Bilder nicht automatisiert zuweisen. \nBitte ordnen Sie die Bilder per Hand zu.");
                        return false;
                    }


                    try
                    {
                        File.Copy(pfadLoseBild, zielPfad);
                    }
                    catch (Exception ex)
                    {
                        m_FormHaupt.m_DBDoku.TransaktionAbbrechen();
                        MessageBox.Show(ex.Message, string.Format("Konnte Bild {0} nicht kopieren", pfadLoseBild));
                        return false;
                    }
                    m_FormHaupt.m_DBDoku.TransaktionBeenden();

                    bildAnzahl++;
                }  // foreach (string pfadLoseBild in pfadLoseBilder)  die Bilder an einer Auffälligkeit

                // The takeover date goes to the main database even when the range yielded no
                // images; a failure is only reported, and the next row continues.
                string sqlUpdate = string.Format(@"UPDATE T_AUFFAELLIGKEITEN " + Environment.NewLine +
                   @"SET    FOTO_UEBERNAHME = '{0}' " + Environment.NewLine +
                   @"WHERE  ID = {1} ", DateTime.Now, auffaelligkeitId);
                if (!m_FormHaupt.m_DB.SQLAktion(sqlUpdate))
                {
                    MessageBox.Show(string.Format("Konnte Übernahmedatum für Auffälligkeit Id{0} nicht setzen", auffaelligkeitId));
                }


            } // foreach (DataGridViewRow zeile in auffaelligkeitsZeilen ) die markierten auffälligkeiten im Datagrid

            MessageBox.Show(string.Format("{0} Bilder übernommen", bildAnzahl));

            return true;
        }

        /// <summary>
        /// Overwrites RÜVDIG_Dokumente.txt beside the document database with one name per line, in
        /// Encoding.Default, the encoding the export reads its list with. Only names with a braced
        /// part followed later by a dot count: {A1}bild.jpg is listed, 42.jpg is not. Returns true
        /// whenever it finishes; I/O errors propagate.
        /// </summary>
        public bool DokuListeErstellen()
        {
            int nZaehler = 0;

            string FilePath = Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_DokuVwgMdb), "RÜVDIG_Dokumente.txt");

            using (new WarteMausZeiger(m_FormHaupt))
            {
                using (StreamWriter swExport = new StreamWriter(FilePath, false, Encoding.Default))
                {

                    DirectoryInfo d = new DirectoryInfo(m_FormHaupt.m_DokuVwgOrdner);
                    FileInfo[] allExportFiles = d.GetFiles();
                    foreach (FileInfo dateiInfo in allExportFiles)
                    {
                        if (Regex.IsMatch(dateiInfo.Name, @"\{.+\}.*\.", RegexOptions.IgnoreCase))
                        {
                            swExport.WriteLine(dateiInfo.Name);
                            nZaehler++;
                        }
                    }
                } // using (StreamWriter swExport = new StreamWriter(FilePath, false, Encoding.Default))
            } // using (new WarteMausZeiger(m_FormHaupt))

            MessageBox.Show(string.Format("{0} Dokumente in {1} gelistet", nZaehler, FilePath), "RÜVDig", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return true;
        }

        /// <summary>
        /// Uses its own OleDbConnection built from the document database's connection string; all
        /// dates are collected and the reader closed before the same command is reused for the
        /// updates.
        /// </summary>
        public bool BilderExifDatumAktualisieren()
        {
            string sql = @"
SELECT 
  dateiname 
FROM 
  t_dokumente 
WHERE 
  aufnahmedatum IS NULL";

            OleDbTransaction OleTransaktion = null;
            try
            {
                using (OleDbConnection oleCon = new OleDbConnection(m_FormHaupt.m_DBDoku.Verbindung.ConnectionString))
                {
                    using (OleDbCommand oleCom = oleCon.CreateCommand())
                    {
                        Dictionary<string, DateTime> datenListe = new Dictionary<string, DateTime>();

                        oleCon.Open();
                        oleCom.CommandText = sql;
                        using (OleDbDataReader rdrBildDaten = oleCom.ExecuteReader())
                        {
                            while (rdrBildDaten.Read())
                            {
                                string bildPfad = rdrBildDaten["dateiname"].ToString();
                                // An unreadable EXIF date or a file name appearing twice throws
                                // here, before any update, and ends the method through the catch.
                                datenListe.Add(bildPfad, BildHelfer.GibExifDatum(Path.Combine(m_FormHaupt.m_DokuVwgOrdner, bildPfad)));
                            }
                        }

                        // OleDb binds parameters by position, not by name, so they are added in
                        // the order they appear in the UPDATE: date first, file name second.
                        oleCom.Parameters.Add("@Aufnahmedatum", OleDbType.Date);
                        oleCom.Parameters.Add("@DateiName", OleDbType.VarChar);

                        sql = @"
UPDATE t_dokumente 
SET aufnahmedatum = @Aufnahmedatum 
WHERE dateiname = @DateiName ";
                        // Entries with DateTime.MinValue are skipped and keep their NULL date.
                        var values = datenListe.Where(d => d.Value != DateTime.MinValue).Select(d => new KeyValuePair<string, DateTime>(d.Key, d.Value));

                        // All updates run in one transaction and are committed together; lUpdated
                        // sums the affected rows, so a name stored in several rows counts each
                        // one.
                        OleTransaktion = oleCon.BeginTransaction();
                        oleCom.CommandText = sql;
                        oleCom.Transaction = OleTransaktion;
                        var lUpdated = 0;
                        foreach (var keyValuePair in values)
                        {
                            oleCom.Parameters[1].Value = keyValuePair.Key;
                            oleCom.Parameters[0].Value = keyValuePair.Value;
                            lUpdated += oleCom.ExecuteNonQuery();
                        }
                        OleTransaktion.Commit();
                        MessageBox.Show(string.Format("{0} {1} aktualisiert", lUpdated, lUpdated == 1 ? "Datensatz" : "Datensätze"));
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // If the failure came before the transaction started, OleTransaktion is null and
                // the exception from Rollback is swallowed.
                try
                {
                    OleTransaktion.Rollback();
                }
                catch (Exception)
                {
                }
                MeldungsFenster.Zeigen(ex);
                return false;
            }
        }
    }
}
