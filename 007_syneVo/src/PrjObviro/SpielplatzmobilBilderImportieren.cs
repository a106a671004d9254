/*
 * Imports tree photos listed in the Baum_Bilder table of a user-chosen Access file into the
 * document management. Each listed image found in a chosen folder is copied into m_DokuVwgOrdner
 * under a unique suffix, and a T_Dokumente row is inserted for it inside a transaction on a
 * separate connection to the document database. Images whose upper-cased name already appears as
 * DateiPfadOri of a tree document are counted and skipped, and names with no file in the folder
 * are skipped silently. After all copies the user confirms: Yes commits, No rolls back and deletes
 * the copied files. The progress bar and label properties must be set before Ausfuehren, which
 * writes to them directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PrjObviro
{
    public class SpielplatzmobilBilderImportieren
    {
        /// <summary>
        /// Supplies the document folder, the Jet provider and the document database connection
        /// string.
        /// </summary>
        public syneVo.FormHaupt EinFormHaupt { get; set; }
        /// <summary>
        /// Must be assigned before Ausfuehren whenever at least one image is to be copied.
        /// </summary>
        public ToolStripProgressBar EinToolStripProgressBar { get; set; }
        public ToolStripLabel EinToolStripLabel { get; set; }

        public SpielplatzmobilBilderImportieren(syneVo.FormHaupt frmHauptEin)
        {
            EinFormHaupt = frmHauptEin;
        }

        //
        // Text für ein SQL-Literal aufbereiten
        private static string SqlText(string wert)
        {
            // Doubles every single quote for use inside a '...' SQL literal; null stays null and
            // interpolates as empty text.
            return wert == null ? null : wert.Replace("'", "''");
        }

        /// <summary>
        /// Returns false on a missing folder or table, a cancelled dialog or a failed query or
        /// insert; returns true when nothing was copied or after the confirmation, whichever answer
        /// is given.
        /// </summary>
        public bool Ausfuehren()
        {
            string _mdbPfad;
            string _sql;

            string _mdbDokuPfad = EinFormHaupt.m_DokuVwgOrdner;
            // The target folder is checked before any dialog is shown.
            if (!Directory.Exists(_mdbDokuPfad))
            {
                SYVELIO.MeldungsFenster.Zeigen($@"Ordner für Dokumente: '{_mdbDokuPfad}' nicht gefunden!");
                return false;
            }

            //
            // Name der Datenbank berechnen
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.AddExtension = true;
            openFileDialog1.CheckFileExists = true;
            openFileDialog1.DefaultExt = "xls";
            openFileDialog1.Filter = "Access-Datenbank (*.mdb,*.accdb)|*.mdb;*.accdb";
            openFileDialog1.Multiselect = false;
            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.Title = "Wählen Sie die Access-Datenbank mit den Sachinformationen";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                _mdbPfad = openFileDialog1.FileName;
            }
            else
            {
                return false;

            }

            string _connectString = String.Format("{0};Data Source={1};Persist Security Info=False", EinFormHaupt.m_JetProvider, _mdbPfad);
            SYVELIO.DB _db = new SYVELIO.DB();
            if (!_db.Verbinden(_connectString)) return false;

            bool _fgGefunden = false;
            foreach( string _tabelle in _db.Tabellen )
            {
                // The table name must match Baum_Bilder as a whole, ignoring case.
                if (Regex.IsMatch(_tabelle, @"^Baum_Bilder$", RegexOptions.IgnoreCase) )
                {
                    _fgGefunden = true;
                    break;
                }
            }
            if( !_fgGefunden )
            {
                SYVELIO.MeldungsFenster.Zeigen("Tabelle 'Baum_Bilder' nicht in Datenbank gefunden!");
                return false;
            }

            FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog();
            folderBrowserDialog1.Description = @"Wählen Sie auf dem Datenträger den Ordner 'Bilder'";
            folderBrowserDialog1.SelectedPath = @"C:\";
            string _pfadPicsEin;
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                _pfadPicsEin = folderBrowserDialog1.SelectedPath;
            }
            else
            {
                return false;
            }

            /*
             * Ermittele die in DokuVwg vorhandenen Bilder
             */
            HashSet<string> _hsBilder = new HashSet<string>();
            SYVELIO.DB _dbDoku = new SYVELIO.DB();
            // A separate connection built from the form's document connection string, so the
            // transaction below is held on this connection.
            if (!_dbDoku.Verbinden(EinFormHaupt.m_DBDoku.VerbindungsString)) return false;
            _sql = $@"
SELECT
 DateiPfadOri
FROM 
 T_Dokumente
WHERE
 UDVBezeichnerPfad LIKE '_Baum: %'";
            if (_dbDoku.SQLAbfrage(_sql))
            {
                while (_dbDoku.Reader.Read())
                {
                    // Names are stored upper-cased and compared with the upper-cased BildName, so
                    // the check ignores case.
                    string _imgName = _dbDoku.Reader[0].ToString().ToUpper();
                    if( !_hsBilder.Contains(_imgName) ) _hsBilder.Add(_imgName);
                }
                _dbDoku.Reader.Close();
            }   //  if (_dbDoku.SQLAbfrage(_sql))
            else
            {
                return false;
            }

            List<string> _quellPfade = new List<string>();
            List<string> _zielPfade = new List<string>();
            string _mdbBaum_Bilder = "Baum_Bilder";
            // One random suffix per run is appended to every target name, e.g. "AB12 3.JPG"
            // becomes "AB12_3__<guid>.JPG", so copies do not replace existing files with the same
            // base name.
            string _tmpAnhang = "__" + Guid.NewGuid().ToString();
            // All T_Dokumente inserts run in this transaction and are committed only after the
            // user confirms.
            _dbDoku.TransaktionBeginnen();
            int _anzBereitsVerhanden = 0;
            _sql = $@"SELECT * FROM {_mdbBaum_Bilder}";
            if (_db.SQLAbfrage(_sql))
            {
                while (_db.Reader.Read())
                {
                    /*
                     * Die Inhalte des aktuellen Datensatzes übernehmen
                     */
                    string _baumNr = _db.Reader["BaumNr"].ToString();
                    string _bildName = _db.Reader["BildName"].ToString().ToUpper();
                    string _kurzTitel = _db.Reader["KurzTitel"].ToString();
                    // The first four characters of the image name choose the subfolder in Ordner;
                    // Substring throws for names shorter than four.
                    string _baumBereich = _bildName.Substring(0, 4);

                    /*
                     * Prüfe, ob das Bild schon in DokuVwg aufgenommen wurde
                     */
                    if (_hsBilder.Contains(_bildName))
                    {
                        _anzBereitsVerhanden++;
                    }
                    else
                    {
                        /*
                         * Gib die Quell- und die Ziel-Datei an
                         */
                        string _quellDatei = Path.Combine(_pfadPicsEin, _bildName);
                        // Listed images with no file in the chosen folder are neither counted nor
                        // copied.
                        if (File.Exists(_quellDatei))
                        {
                            _quellPfade.Add(_quellDatei);

                            string _zielDatei = Path.Combine(_mdbDokuPfad, Path.GetFileNameWithoutExtension(_quellDatei).Replace(" ", "_") + _tmpAnhang + Path.GetExtension(_quellDatei));
                            _zielPfade.Add(_zielDatei);

                            //
                            // Inhalte für t_Dokumente berechnen
                            string _ordner = $@"Fotos\{_baumBereich}\Spielplatzmobil";
                            string _bezeichnung = _kurzTitel;
                            string _udvBezeichnerPfad = $@"[Baum: {_baumNr}]";
                            string _erstelltAm = "NULL";
                            // A KurzTitel of the form "Datum - yyyy.MM.dd" is reordered to
                            // dd.MM.yyyy from positions 16–17, 13–14 and 8–11 for CDATE; any other
                            // title leaves NULL, and the same value fills both ErstelltAm and
                            // ErfasstAm.
                            if (Regex.IsMatch(_kurzTitel, @"^Datum - \d{4}\.\d{2}\.\d{2}$"))
                            {
                                _erstelltAm = $@"CDATE( '{_kurzTitel.Substring(16, 2)}.{_kurzTitel.Substring(13, 2)}.{_kurzTitel.Substring(8, 4)}' )";
                            }

                            //
                            // Datensatz in Relation dokuverwg anlegen
                            _sql = $@"
INSERT INTO `T_Dokumente`
(       `Ordner`, `Bezeichnung`, `DateiName`, `ErstelltAm`, `ErfasstAm`, `ErfasstVon`,      `DateiPfadOri`, `UDVBezeichnerPfad` )
VALUES( '{SqlText(_ordner)}',    '{SqlText(_bezeichnung)}',         '{SqlText(Path.GetFileName(_zielDatei))}',       {_erstelltAm},           {_erstelltAm},        'Spielplatzmobil', '{SqlText(_bildName)}',          '{SqlText(_udvBezeichnerPfad)}' )";
                            // DateiName stores the suffixed target name, while DateiPfadOri stores
                            // the original upper-cased name used for the duplicate check.
                            if (!_dbDoku.SQLAktion(_sql))
                            {
                                return false;
                            }
                        }   //        if (File.Exists(_quellDatei))
                    }   //  if (_hsBilder.Contains(_bildName))
                }
                _db.Reader.Close();

                /*
                 * Kontrolliere, ob mindestens ein Bild gefunden wurde
                 */
                if (_quellPfade.Count == 0)
                {
                    // With nothing to copy, the message depends on whether any listed image was
                    // already present; the transaction is rolled back and true returned.
                    if (_anzBereitsVerhanden == 0)
                        MessageBox.Show($"keine Bilder gefunden!", "Mitteilung", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    else
                    {
                        MessageBox.Show($"keine Bilder übertragen!\n\n{_anzBereitsVerhanden} Bilder bereits in DokuVwg verhanden!", "Mitteilung", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    _dbDoku.TransaktionAbbrechen();
                    return true;
                }

                /*
                 * Kopiere die Bilder in diesem Ordner
                 */
                EinToolStripProgressBar.Visible = true;
                EinToolStripProgressBar.Minimum = 0;
                // The progress bar counts one step per file to copy.
                EinToolStripProgressBar.Maximum = _quellPfade.Count();
                EinToolStripProgressBar.Value = 0;
                EinToolStripLabel.Visible = true;
                for (int i = 0; i < _quellPfade.Count; i++)
                {
                    string _quellDatei = _quellPfade[i];
                    string _zielDatei = _zielPfade[i];
                    EinToolStripLabel.Text = System.IO.Path.GetFileName(_quellDatei);
                    EinToolStripProgressBar.Value++;
                    // DoEvents lets the status strip repaint between copies; Copy overwrites an
                    // existing target file.
                    Application.DoEvents();
                    System.IO.File.Copy( _quellDatei, _zielDatei, true);
                }
                EinToolStripProgressBar.Visible = false;
                EinToolStripLabel.Visible = false;

                //
                // Nachfragen, ob der Datenstatz übernommen werden soll
                if (MessageBox.Show($"Sie beabsichtigend {_quellPfade.Count} Bilder in die Dokumentenverwaltung zu übernehmen\n\nMöchten Sie dies wirklich tun?",
                    "Dokumentenverwaltung", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                {
                    // Rolling back removes the inserted rows; the copied files are then deleted
                    // one by one to match.
                    _dbDoku.TransaktionAbbrechen();
                    EinToolStripProgressBar.Visible = true;
                    EinToolStripProgressBar.Minimum = 0;
                    EinToolStripProgressBar.Maximum = _quellPfade.Count();
                    EinToolStripProgressBar.Value = 0;
                    EinToolStripLabel.Visible = true;
                    EinToolStripLabel.Text = "Löschen aus der DokuVwg";

                    foreach (string _zielDatei in _zielPfade)
                    {
                        System.IO.File.Delete(_zielDatei);
                        EinToolStripProgressBar.Value++;
                        Application.DoEvents();
                    }
                    EinToolStripProgressBar.Visible = false;
                    EinToolStripLabel.Visible = false;
                }
                else
                {
                    // Commits all inserted document rows at once.
                    _dbDoku.TransaktionBeenden();
                }
                return true;
            }   //  if( _db.SQLAbfrage( _sql))
            else
            {
                // Reached when the Baum_Bilder table cannot be queried.
                return false;
            }
        }
    }
}
