using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Windows.Forms;
using SYVELIO;

namespace PrjObviro
{
    /// <summary>
    /// Bilder dem gewählten Datensatz zuordnen (Sonderfunktion "Bild zuordnen", Tastenkürzel aus dem
    /// Parameter "Sonderfunktion Bild aufnehmen"): die Bilddateien werden in den Ordner der
    /// Dokumentenverwaltung kopiert und in T_Dokumente mit dem Bezeichnerpfad des Datensatzes eingetragen
    /// </summary>
    public class Bilder
    {
        private syneVo.FormHaupt m_FormHaupt;                                   // Eine Referenz auf die MDI-Mutterform (Datensatz, DokuVwg)

        /// <summary>
        /// Ordner in der Dokumentenverwaltung, unter dem die Bilder erscheinen
        /// </summary>
        private const string m_Ordner = "Fotos";

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="FormHauptEin">MDI-Mutterform</param>
        public Bilder(syneVo.FormHaupt FormHauptEin)
        {
            // MDI-Mutterform merken
            m_FormHaupt = FormHauptEin;
        }

        /// <summary>
        /// Bilder aufnehmen: Bilddateien wählen und dem gewählten Datensatz in der DokuVwg zuordnen
        /// </summary>
        /// <returns>true, false im Fehlerfall oder bei Abbruch</returns>
        public bool BildAufnehmen()
        {
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                // Nur wenn Schreibmodus
                MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return false;
            }

            // Bezeichnerpfad und Schlüssel kommen aus dem aktuellen Datensatz, daher genau eine Zeile
            if (m_FormHaupt.m_DataGrid.SelectedRows.Count != 1)
            {
                MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
                return false;
            }

            string dokuOrdner = m_FormHaupt.m_DokuVwgOrdner;
            if (string.IsNullOrEmpty(dokuOrdner) || !Directory.Exists(dokuOrdner))
            {
                MeldungsFenster.Zeigen(string.Format("Ordner für Dokumente: '{0}' nicht gefunden!", dokuOrdner));
                return false;
            }

            //
            // Bilder wählen
            string[] dateien;
            using (OpenFileDialog openFileDialog1 = new OpenFileDialog())
            {
                openFileDialog1.CheckFileExists = true;
                openFileDialog1.Filter = "Bilder (*.jpg;*.jpeg;*.tif;*.tiff;*.png;*.bmp)|*.jpg;*.jpeg;*.tif;*.tiff;*.png;*.bmp";
                openFileDialog1.Multiselect = true;
                openFileDialog1.RestoreDirectory = true;
                openFileDialog1.Title = "Wählen Sie die Bilder für den Datensatz";
                if (openFileDialog1.ShowDialog() != DialogResult.OK)
                    return false;
                dateien = openFileDialog1.FileNames;
            }

            string bezeichnerPfad = m_FormHaupt.BezeichnerPfadErmitteln();
            if (string.IsNullOrEmpty(bezeichnerPfad))
            {
                MeldungsFenster.Zeigen("Bezeichner des Datensatzes konnte nicht ermittelt werden!");
                return false;
            }

            DbConnection verbindung = m_FormHaupt.m_fgDokuAlternativ ? m_FormHaupt.m_DBDokuAlternativ.Verbindung : m_FormHaupt.m_DBDoku.Verbindung;
            int anzahl = 0;
            foreach (string quellDatei in dateien)
            {
                // Nur unterstützte Bildformate (jpg, tif, png, bmp)
                if (!BildHelfer.IstDateiEinBild(quellDatei))
                {
                    MeldungsFenster.Zeigen(string.Format("'{0}' ist kein Bild und wird nicht übernommen!", Path.GetFileName(quellDatei)));
                    continue;
                }

                // Der Anhang macht den Dateinamen im Ordner eindeutig, so wird kein vorhandenes Dokument überschrieben
                string zielDatei = Path.Combine(dokuOrdner, Path.GetFileNameWithoutExtension(quellDatei).Replace(" ", "_") + "__" + Guid.NewGuid().ToString() + Path.GetExtension(quellDatei));

                // Bezeichnung aus der IPTC-Bildunterschrift, sonst der Dateiname; Aufnahmedatum aus den EXIF-Daten
                string bezeichnung = BildHelfer.GibIptcBemerkung(quellDatei);
                if (string.IsNullOrWhiteSpace(bezeichnung))
                    bezeichnung = Path.GetFileNameWithoutExtension(quellDatei);
                DateTime aufnahmedatum = BildHelfer.GibExifDatum(quellDatei);

                try
                {
                    File.Copy(quellDatei, zielDatei, false);
                }
                catch (Exception ex)
                {
                    MeldungsFenster.Zeigen(string.Format("Bild '{0}' konnte nicht in die DokuVwg kopiert werden!\r\n\r\n{1}", quellDatei, ex.Message));
                    return false;
                }

                //
                // Datensatz in T_Dokumente anlegen
                using (DbCommand befehl = verbindung.CreateCommand())
                {
                    befehl.CommandText = "INSERT INTO T_Dokumente (Ordner, Bezeichnung, DateiName, ErstelltAm, ErfasstAm, ErfasstVon, DateiPfadOri, UDVTabId, UDVSchluesselFeld, UDVSchluesselWert, ObjektBezeichner, UDVBezeichnerPfad, Aufnahmedatum"
                                       + (m_FormHaupt.m_fgDokuAlternativ ? ", verschluesselt" : "")
                                       + ") VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?"
                                       + (m_FormHaupt.m_fgDokuAlternativ ? ", 0" : "") + ")";
                    List<object> werte = new List<object>
                    {
                        m_Ordner,
                        bezeichnung,
                        Path.GetFileName(zielDatei),
                        aufnahmedatum > DateTime.MinValue ? (object)aufnahmedatum : DBNull.Value,
                        DateTime.Now,
                        Environment.UserName,
                        quellDatei,
                        m_FormHaupt.m_TabellenInfo.Id,
                        m_FormHaupt.m_TabellenInfo.SchluesselFeld,
                        m_FormHaupt.m_TabellenInfo.SchluesselWert,
                        string.Format("{0}: {1}", m_FormHaupt.m_TabellenInfo.Bezeichner, m_FormHaupt.m_TabellenInfo.BezeichnerWert),
                        bezeichnerPfad,
                        aufnahmedatum > DateTime.MinValue ? (object)aufnahmedatum : DBNull.Value
                    };
                    foreach (object wert in werte)
                    {
                        DbParameter parameter = befehl.CreateParameter();
                        parameter.Value = wert ?? DBNull.Value;
                        befehl.Parameters.Add(parameter);
                    }
                    try
                    {
                        befehl.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        // Ohne Eintrag bleibt keine verwaiste Datei im Ordner
                        File.Delete(zielDatei);
                        MeldungsFenster.Zeigen(string.Format("Bild '{0}' konnte nicht in die DokuVwg eingetragen werden!\r\n\r\n{1}", quellDatei, ex.Message));
                        return false;
                    }
                }
                anzahl++;
            }

            MessageBox.Show(string.Format("{0} Bild{1} dem Datensatz zugeordnet.", anzahl, anzahl == 1 ? "" : "er"), "Bild zuordnen", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return anzahl > 0;
        }
    }
}
