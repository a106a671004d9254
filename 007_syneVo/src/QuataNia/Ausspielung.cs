/*
 * Provides three actions on the main window's grid: running an external export tool for a selected
 * configuration, and assigning users to a topic through a modal checkbox dialog. Every public
 * entry point first requires write mode on the main form. The export path runs
 * KonfigurationAusspielen, then HoleKonfig to look up the configuration's name by its Id, then
 * AusspielungStarten, which starts the tool with that name and waits for it. The assignment path
 * runs ThemenBenutzerZuordnen, then HoleNichtZugewieseneBenutzer to fill the user lists, then
 * FormThemenBenutzerZuordnenAufbauen to build the dialog. On OK, AusgewaehlteBenutzerUebernehmen
 * and SQLsAusfuehren write one insert per checked row inside a single transaction. State such as
 * the topic Id, the database handle, the user lists and the dialog controls is shared through
 * fields set earlier in each path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace QuataNia
{
    /// <summary>
    /// Instances hold the state of one run, so a later call overwrites the configuration, topic and
    /// user fields left by an earlier one.
    /// </summary>
    public class Ausspielung
    {
        /// <summary>
        /// Path of the parameter database file, copied from the main form; AusspielungStarten takes
        /// its working directory from this path.
        /// </summary>
        private string m_MDBParaPfad;
        private syneVo.FormHaupt m_FormHaupt;
        private string m_JetProvider;
        /// <summary>
        /// Database of the main form. It is assigned only in ThemenBenutzerZuordnen, which must run
        /// before HoleNichtZugewieseneBenutzer and SQLsAusfuehren use it.
        /// </summary>
        private SYVELIO.DBFactory m_DB;

        private string m_ThemenId;
        private string m_KonfigId;
        /// <summary>
        /// Configuration name (BEZEICHNUNG) found by HoleKonfig and passed to the export tool as
        /// its single argument.
        /// </summary>
        private string m_Konfig;

        private List<Benutzer> m_AlleBenutzer;
        /// <summary>
        /// Subset of m_AlleBenutzer whose login names have no row for the current topic; each entry
        /// becomes one grid row in the dialog.
        /// </summary>
        private List<Benutzer> m_NichtZugewieseneBenutzer;

        private Form m_frmThemenBenutzerZuordnen;

        private Button m_btnBenutzerZuordnenOK;
        private Button m_btnBenutzerZuordnenAbbrechen;

        private DataGridView m_dgBenutzer;

        /// <summary>
        /// Insert statements collected from the checked rows, rebuilt on every OK click.
        /// </summary>
        private List<string> m_SQLs;

        /// <summary>
        /// Reads two general parameters. For the first, only "SYVELIO" (trimmed, any case) selects
        /// Quelle.SYVELIO, and any other text, including the default "KUNDE", gives Quelle.Kunde.
        /// For the second, only "0", "FALSE" or "NEIN" switch it off; anything else, such as "ja"
        /// or an empty string, leaves it on.
        /// </summary>
        public Ausspielung(syneVo.FormHaupt FormHaupt)
        {
            m_FormHaupt = FormHaupt;
            m_MDBParaPfad = FormHaupt.m_MDBParaPfad;

            m_JetProvider = "Provider=Microsoft.Jet.OLEDB.4.0";
            // The provider is an out parameter, so this call always assigns m_JetProvider.
            SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

            string fgQuelle = "KUNDE";
            FormHaupt.GibParAllg("Ausspielung > Quelle", ref fgQuelle, false);
            if (fgQuelle.ToUpper().Trim() == "SYVELIO")
            {
                m_Quelle = Quelle.SYVELIO;
            }
            else
            {
                m_Quelle = Quelle.Kunde;
            }

            string fgQuelleBeiSYVELIO = "1";
            FormHaupt.GibParAllg("Ausspielung > Quelle bei SYVELIO aktiv", ref fgQuelleBeiSYVELIO, false);
            if (fgQuelleBeiSYVELIO.ToUpper().Trim() == "0" || fgQuelleBeiSYVELIO.ToUpper().Trim() == "FALSE" || fgQuelleBeiSYVELIO.ToUpper().Trim() == "NEIN")
            {
                m_fgQuelleBeiSYVELIOAktiv = false;
            }
            else
            {
                m_fgQuelleBeiSYVELIOAktiv = true;
            }
        }

        public enum Quelle
        {
            Kunde,
            SYVELIO
        }

        private Quelle m_Quelle;
        private bool m_fgQuelleBeiSYVELIOAktiv;

        /// <summary>
        /// Exports the configuration of the single selected grid row. Each failing step shows a
        /// message and returns false. Outside write mode it returns true, so callers treat that
        /// case as handled rather than failed.
        /// </summary>
        public bool KonfigurationAusspielen()
        {
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }

            DataGridViewSelectedRowCollection RowCollection = m_FormHaupt.m_DataGrid.SelectedRows;
            if (RowCollection.Count != 1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie genau einen Datensatz!"));
                return false;
            }

            // Looks up the grid column named "Id"; -1 means the column is absent, and without it
            // no configuration can be identified.
            int Spalten = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Id", true);
            if (Spalten == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte 'Id' nicht finden!"));
                return false;
            }
            // The selected row's Id is stored for HoleKonfig, which quotes it into its query.
            m_KonfigId = RowCollection[0].Cells[Spalten].Value.ToString().Trim();
            if (!HoleKonfig())
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("konnte Konfiguration nicht bestimmen!"));
                return false;
            }

            if (!AusspielungStarten())
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Ausspielen der Konfiguration!"));
                return false;
            }

            m_FormHaupt.cmTabelleNeuLaden(null, null);
            return true;
        }

        /// <summary>
        /// Starts the export tool for m_Konfig. It can also be called directly, in which case the
        /// name from the last HoleKonfig call, or none, is used.
        /// </summary>
        public bool AusspielungStarten()
        {
            #region testen ob Modus aktiv
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }
            #endregion

            FileInfo ZFile = new FileInfo(Assembly.GetEntryAssembly().Location);
            // The tool is expected in the same directory as the running program's entry assembly.
            string BatPfad = Path.Combine(ZFile.Directory.FullName,"cvAusspielung.exe");
            FileInfo XFile = new FileInfo(m_MDBParaPfad);
            // Working directory is the parent of the folder holding the parameter database; for
            // example, C:\app\para\p.mdb gives C:\app.
            string directoryName = XFile.Directory.Parent.FullName;

            ProcessStartInfo ProStart = new ProcessStartInfo(BatPfad);
            ProStart.WorkingDirectory = directoryName;
            ProStart.WindowStyle = ProcessWindowStyle.Normal;
            if (!string.IsNullOrWhiteSpace(m_Konfig))
            {
                // Wraps the name in double quotes and escapes inner quotes with a backslash, so
                // Konfig A"B is passed as "A\"B". An empty or blank name passes no argument at
                // all.
                ProStart.Arguments = "\"" + m_Konfig.Replace("\"", "\\\"") + "\"";
            }
            

            Process p = new Process { StartInfo = ProStart };
            p.Start();
            // Blocks the calling thread until the tool exits, so the grid reload below shows what
            // the tool wrote.
            p.WaitForExit();

            m_FormHaupt.cmTabelleNeuLaden(null, null);
            return true;
        }

        /// <summary>
        /// Opens the user-assignment dialog for one topic. With fgMuttertabelle the topic Id comes
        /// from the single selected row. Otherwise the main grid shows a child table, and the
        /// parent's Id from the table info is used.
        /// </summary>
        public bool ThemenBenutzerZuordnen(bool fgMuttertabelle)
        {
            #region testen ob Modus aktiv
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }
            #endregion

            if (fgMuttertabelle)
            {
                DataGridViewSelectedRowCollection RowCollection = m_FormHaupt.m_DataGrid.SelectedRows;
                if (RowCollection.Count != 1)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie genau einen Datensatz!"));
                    return false;
                }

                int Spalten = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Id", true);
                if (Spalten == -1)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte 'Id' nicht finden!"));
                    return false;
                }
                m_ThemenId = RowCollection[0].Cells[Spalten].Value.ToString().Trim();
            }
            else
            {
                m_ThemenId = m_FormHaupt.m_TabellenInfo.MutterIdWert;
            }

            // Must be set before HoleNichtZugewieseneBenutzer, which queries assigned users
            // through m_DB, and before the OK handler writes through it.
            m_DB = m_FormHaupt.m_DB;

            if (!HoleNichtZugewieseneBenutzer())
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Holen der bereits zugewiesenen Benutzer!");
                return false;
            }

            // No rows in the rights table gives an empty list and a true result from
            // HoleNichtZugewieseneBenutzer, so this case is reported here and not as an error.
            if (m_AlleBenutzer.Count < 1)
            {
                SYVELIO.MeldungsFenster.Zeigen("Keine Benutzer vorhanden!");
                return true;
            }

            // All known users already belong to the topic, so an empty dialog is not shown.
            if (m_NichtZugewieseneBenutzer.Count < 1)
            {
                SYVELIO.MeldungsFenster.Zeigen("Es können diesem Thema keine weiteren Benutzer zugewiesen werden.");
                return true;
            }

            if (!FormThemenBenutzerZuordnenAufbauen())
            {
                SYVELIO.MeldungsFenster.Zeigen("Beim Aufbauen der Form ist ein Fehler aufgetreten!");
            }
            else
            {
                // FormThemenBenutzerZuordnenAufbauen has already shown the form to restore its
                // position, and ShowDialog cannot be called on a form that is already visible, so
                // it is hidden first.
                m_frmThemenBenutzerZuordnen.Visible = false;
                // Mono sperrt beim ShowDialog alle offenen Fenster, auch dieses schon einmal gezeigte: beim Anzeigen freigeben
                m_frmThemenBenutzerZuordnen.VisibleChanged += (s, e) => { if (m_frmThemenBenutzerZuordnen.Visible) m_frmThemenBenutzerZuordnen.Enabled = true; };


                // The dialog starts with a Cancel result; only the OK button changes it, to OK on
                // success or Abort on a failed write. Cancel, from the Abbrechen button or the
                // window's close box, does nothing here.
                DialogResult result = m_frmThemenBenutzerZuordnen.ShowDialog();

                if (result == DialogResult.OK)
                {
                    m_FormHaupt.cmTabelleNeuLaden(null, null);
                }
                else if (result == DialogResult.Abort)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Beim zuordnen der Benutzer ist ein Fehler aufgetreten!");
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the dialog: one checkbox column followed by three read-only text columns for
        /// login name, clear name and area, with OK and Abbrechen buttons below. The grid is
        /// 50+150+150+150 = 500 plus 20 = 520 wide, and the form is 520 + 40 = 560 wide and 1000
        /// high. The method returns true on every path.
        /// </summary>
        private bool FormThemenBenutzerZuordnenAufbauen()
        {
            int formHoehe = 1000;
            int formBreite = 1300;

            int vorgabeSpalteWert = 20;
            int vorgabeZeileWert = 20;
            int vorgabeSpalteAbstand = 5;
            int vorgabeZeileAbstand = 5;

            int spalte1 = 50;

            int zeileBreite = 30;



            int Spalte3 = 150;
            int Spalte4 = 150;
            int Spalte5 = 150;


            int breite = 0;

            m_frmThemenBenutzerZuordnen = new Form();

            // Saves the window position on every close, whichever button or action closed it.
            m_frmThemenBenutzerZuordnen.FormClosing += (S, FE) =>
            {
                syneVo.DiensteAllgemein.FormPositionSchreiben(m_frmThemenBenutzerZuordnen, m_FormHaupt.m_DBParaKunde);
            };

            m_frmThemenBenutzerZuordnen.DialogResult = DialogResult.Cancel;

            m_frmThemenBenutzerZuordnen.Name = "FormAusspielungBenutzerZuordnen";
            m_frmThemenBenutzerZuordnen.ShowIcon = false;
            m_frmThemenBenutzerZuordnen.MinimizeBox = false;
            m_frmThemenBenutzerZuordnen.MaximizeBox = false;
            m_frmThemenBenutzerZuordnen.StartPosition = FormStartPosition.CenterScreen;
            m_frmThemenBenutzerZuordnen.FormBorderStyle = FormBorderStyle.FixedSingle;
            m_frmThemenBenutzerZuordnen.SizeGripStyle = SizeGripStyle.Hide;

            m_frmThemenBenutzerZuordnen.Text = "Benutzer zuordnen";
            // The form is kept at 5x5 and shown so that the saved position can be applied before
            // the final size is known.
            m_frmThemenBenutzerZuordnen.MaximumSize = new System.Drawing.Size(5, 5);
            m_frmThemenBenutzerZuordnen.MinimumSize = new System.Drawing.Size(5, 5);
            m_frmThemenBenutzerZuordnen.ClientSize = new System.Drawing.Size(5, 5);
            m_frmThemenBenutzerZuordnen.Show();

            syneVo.DiensteAllgemein.FormPositionLesen(m_frmThemenBenutzerZuordnen, m_FormHaupt.m_DBParaKunde);

            m_dgBenutzer = new DataGridView();
            m_dgBenutzer.AllowUserToAddRows = false;
            m_dgBenutzer.AllowUserToDeleteRows = false;
            m_dgBenutzer.CellContentClick += new DataGridViewCellEventHandler(dgBenutzer_CellContentClick);
            m_dgBenutzer.CellBeginEdit += new DataGridViewCellCancelEventHandler(dgBenutzer_CellBeginEdit);
            m_dgBenutzer.CellEndEdit += new DataGridViewCellEventHandler(dgBenutzer_CellEndEdit);
            m_dgBenutzer.RowHeadersVisible = false;


            DataGridViewCheckBoxColumn chkColumn = new DataGridViewCheckBoxColumn();
            chkColumn.Name = "UEBERNEHMEN";
            chkColumn.ValueType = System.Type.GetType("System.Boolean");
            chkColumn.HeaderText = "";
            chkColumn.ToolTipText = "";
            chkColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            chkColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            chkColumn.Width = spalte1;
            m_dgBenutzer.Columns.Add(chkColumn);
            breite = breite + spalte1;





            DataGridViewTextBoxColumn tbColumnBenutzer = new DataGridViewTextBoxColumn();
            chkColumn.Name = "BENUTZER";
            tbColumnBenutzer.ReadOnly = true;
            tbColumnBenutzer.ValueType = System.Type.GetType("System.String");
            tbColumnBenutzer.HeaderText = "Benutzername";
            tbColumnBenutzer.ToolTipText = "";
            tbColumnBenutzer.SortMode = DataGridViewColumnSortMode.NotSortable;
            tbColumnBenutzer.Width = Spalte3;
            m_dgBenutzer.Columns.Add(tbColumnBenutzer);
            breite = breite + Spalte3;

            DataGridViewTextBoxColumn tbColumnKlarname = new DataGridViewTextBoxColumn();
            tbColumnKlarname.ReadOnly = true;
            tbColumnKlarname.ValueType = System.Type.GetType("System.String");
            tbColumnKlarname.HeaderText = "Klarname";
            tbColumnKlarname.ToolTipText = "";
            tbColumnKlarname.SortMode = DataGridViewColumnSortMode.NotSortable;
            tbColumnKlarname.Width = Spalte4;
            m_dgBenutzer.Columns.Add(tbColumnKlarname);
            breite = breite + Spalte4;

            DataGridViewTextBoxColumn tbColumnBereich = new DataGridViewTextBoxColumn();
            tbColumnBereich.ReadOnly = true;
            tbColumnBereich.ValueType = System.Type.GetType("System.String");
            tbColumnBereich.HeaderText = "Bereich";
            tbColumnBereich.ToolTipText = "";
            tbColumnBereich.SortMode = DataGridViewColumnSortMode.NotSortable;
            tbColumnBereich.Width = Spalte5;
            m_dgBenutzer.Columns.Add(tbColumnBereich);
            breite = breite + Spalte5;




            foreach (Benutzer benutzer in m_NichtZugewieseneBenutzer)
            {
                // The checkbox starts as 0. AusgewaehlteBenutzerUebernehmen treats "0" as
                // unchecked, so untouched rows are skipped; the login name in cell 1 is what gets
                // inserted.
                m_dgBenutzer.Rows.Add(new object[] { 0, benutzer.m_AnmeldeName, benutzer.m_BenutzerKlarname, benutzer.m_Bereich });
            }

            foreach (DataGridViewRow row in m_dgBenutzer.Rows)
            {
                // Beige marks a row as not selected, and dgBenutzer_CellContentClick switches a
                // row to white once it is checked.
                row.DefaultCellStyle.BackColor = System.Drawing.Color.Beige;
            }


            m_dgBenutzer.Location = new System.Drawing.Point(vorgabeSpalteWert, vorgabeZeileWert);
            m_dgBenutzer.Width = breite + vorgabeSpalteWert;
            // Leaves room for margins, gaps and the button row: 1000 - 3*20 - 30 - 2*5 = 900.
            m_dgBenutzer.Height = formHoehe - 3 * vorgabeZeileWert - zeileBreite - 2 * vorgabeZeileAbstand;
            m_frmThemenBenutzerZuordnen.Controls.Add(m_dgBenutzer);


            formBreite = m_dgBenutzer.Width + 2 * vorgabeSpalteWert;

            // Equal minimum and maximum sizes, together with the fixed border, keep the user from
            // resizing the dialog.
            m_frmThemenBenutzerZuordnen.MaximumSize = new Size(formBreite, formHoehe);
            m_frmThemenBenutzerZuordnen.MinimumSize = new Size(formBreite, formHoehe);
            m_frmThemenBenutzerZuordnen.ClientSize = new Size(formBreite, formHoehe);

            m_btnBenutzerZuordnenOK = new Button();
            m_btnBenutzerZuordnenOK.Text = "OK";
            // Two buttons split the grid width; with integer division 5/2 is 2, so each button is
            // 520/2 - 2 = 258 wide.
            m_btnBenutzerZuordnenOK.Width = m_dgBenutzer.Width / 2 - vorgabeSpalteAbstand / 2;
            m_btnBenutzerZuordnenOK.Height = zeileBreite;
            m_btnBenutzerZuordnenOK.Location = new System.Drawing.Point(m_dgBenutzer.Location.X,
                m_dgBenutzer.Location.Y + m_dgBenutzer.Height + vorgabeZeileAbstand);
            // Writes the checked rows and then closes the dialog. The result is OK when every
            // insert succeeded and Abort otherwise, and the caller reacts to that result.
            m_btnBenutzerZuordnenOK.Click += (S, EA) =>
            {
                if (!AusgewaehlteBenutzerUebernehmen())
                {
                    m_frmThemenBenutzerZuordnen.DialogResult = DialogResult.Abort;
                }
                else
                {
                    m_frmThemenBenutzerZuordnen.DialogResult = DialogResult.OK;
                }

                m_frmThemenBenutzerZuordnen.Close();
            };

            m_frmThemenBenutzerZuordnen.Controls.Add(m_btnBenutzerZuordnenOK);




            m_btnBenutzerZuordnenAbbrechen = new Button();
            m_btnBenutzerZuordnenAbbrechen.Text = "Abbrechen";
            m_btnBenutzerZuordnenAbbrechen.Width = m_btnBenutzerZuordnenOK.Width;
            m_btnBenutzerZuordnenAbbrechen.Height = m_btnBenutzerZuordnenOK.Height;
            // Placed right of OK with a 5-pixel gap: x = 20 + 258 + 5 = 283, on the same row (y =
            // 20 + 900 + 5 = 925).
            m_btnBenutzerZuordnenAbbrechen.Location = new System.Drawing.Point(m_btnBenutzerZuordnenOK.Location.X + m_btnBenutzerZuordnenOK.Width + vorgabeSpalteAbstand,
                m_btnBenutzerZuordnenOK.Location.Y);
            m_btnBenutzerZuordnenAbbrechen.Click += (S, EA) =>
            {
                m_frmThemenBenutzerZuordnen.Close();
            };

            m_frmThemenBenutzerZuordnen.Controls.Add(m_btnBenutzerZuordnenAbbrechen);


            // Applied again now that the final size is set, so the stored position is reapplied to
            // the full-size form.
            syneVo.DiensteAllgemein.FormPositionLesen(m_frmThemenBenutzerZuordnen, m_FormHaupt.m_DBParaKunde);

            return true;
        }

        /// <summary>
        /// Recolors a row when its checkbox in column 0 is clicked: white when checked, beige when
        /// cleared.
        /// </summary>
        private void dgBenutzer_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            int selectedColumnIdx = e.ColumnIndex;
            int selectedRowIdx = e.RowIndex;

            if (selectedColumnIdx == 0)
            {
                // Commits the pending checkbox toggle so that Value already holds the new state
                // when it is read below.
                m_dgBenutzer.EndEdit();

                if (((bool)m_dgBenutzer.Rows[selectedRowIdx].Cells[0].Value) == false)
                {
                    m_dgBenutzer.Rows[selectedRowIdx].DefaultCellStyle.BackColor = System.Drawing.Color.Beige;
                }
                else
                {
                    m_dgBenutzer.Rows[selectedRowIdx].DefaultCellStyle.BackColor = System.Drawing.Color.White;
                }
            }
        }

        private void dgBenutzer_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            return;
        }

        private void dgBenutzer_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            return;
        }

        /// <summary>
        /// Doubles single quotes so that a value fits inside a quoted SQL literal; "O'Neil" becomes
        /// "O''Neil", and null stays null.
        /// </summary>
        private static string SQLText(string wert)
        {
            return wert == null ? null : wert.Replace("'", "''");
        }

        /// <summary>
        /// Reads BEZEICHNUNG for m_KonfigId into m_Konfig. Returns false if the query fails or
        /// finds no rows; with several matches only the first is used. The reader is closed on
        /// every path, so the shared connection can run the next query.
        /// </summary>
        private bool HoleKonfig()
        {
            #region Konfig bestimmen
            string xSQL = string.Format("SELECT BEZEICHNUNG FROM T_Vwg_Ausspielung_Konfigurationen " +
                "WHERE ID_GUID = '{0}'", SQLText(m_KonfigId));
            if (!m_FormHaupt.m_DB.SQLAbfrage(xSQL))
            {
                m_FormHaupt.m_DB.Reader.Close();
                return false;
            }
            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                m_FormHaupt.m_DB.Reader.Close();
                return false;
            }
            if (m_FormHaupt.m_DB.Reader.Read())
            {
                m_Konfig = m_FormHaupt.m_DB.Reader["BEZEICHNUNG"].ToString().Trim();
            }



            m_FormHaupt.m_DB.Reader.Close();
            #endregion

            return true;
        }

        /// <summary>
        /// Fills m_AlleBenutzer from the rights table in the parameter database, sorted by login
        /// name. It then reads the login names already linked to m_ThemenId from m_DB and keeps the
        /// users not among them. Both lists are cleared on every call, so repeated dialogs do not
        /// pile up entries.
        /// </summary>
        private bool HoleNichtZugewieseneBenutzer()
        {
            if (m_AlleBenutzer != null)
            {
                m_AlleBenutzer.Clear();
            }
            else
            {
                m_AlleBenutzer = new List<Benutzer>();
            }
            if (m_NichtZugewieseneBenutzer != null)
            {
                m_NichtZugewieseneBenutzer.Clear();
            }
            else
            {
                m_NichtZugewieseneBenutzer = new List<Benutzer>();
            }

            string xSQL = string.Format("SELECT AnmeldeName, BenutzerKlarname, Bereich, Bemerkung " +
                "FROM T_Vwg_Rechte " +
                "ORDER BY AnmeldeName");

            if (!m_FormHaupt.m_DBPara.SQLAbfrage(xSQL))
            {
                m_FormHaupt.m_DBPara.Reader.Close();
                return false;
            }
            // An empty rights table is not an error: both lists stay empty and the caller reports
            // that no users exist.
            if (!m_FormHaupt.m_DBPara.Reader.HasRows)
            {
                m_FormHaupt.m_DBPara.Reader.Close();
                return true;
            }

            while (m_FormHaupt.m_DBPara.Reader.Read())
            {
                Benutzer B = new Benutzer();
                B.m_AnmeldeName = m_FormHaupt.m_DBPara.Reader["AnmeldeName"].ToString().Trim();
                B.m_BenutzerKlarname = m_FormHaupt.m_DBPara.Reader["BenutzerKlarname"].ToString().Trim();
                B.m_Bereich = m_FormHaupt.m_DBPara.Reader["Bereich"].ToString().Trim();
                B.m_Bemerkung = m_FormHaupt.m_DBPara.Reader["Bemerkung"].ToString().Trim();
                m_AlleBenutzer.Add(B);
            }
            m_FormHaupt.m_DBPara.Reader.Close();

            xSQL = string.Format("SELECT AnmeldeName " +
                "FROM T_Vwg_Ausspielung_Themen_Benutzer " +
                "WHERE ID_THEMA = '{0}'", SQLText(m_ThemenId));
            if (!m_DB.SQLAbfrage(xSQL))
            {
                m_DB.Reader.Close();
                return false;
            }

            List<string> BereitsZugewiesen = new List<string>();
            if (m_DB.Reader.HasRows)
            {
                while (m_DB.Reader.Read())
                {
                    BereitsZugewiesen.Add(m_DB.Reader["AnmeldeName"].ToString().Trim());
                }
            }
            m_DB.Reader.Close();


            foreach (Benutzer benutzer in m_AlleBenutzer)
            {
                // Matching is exact on the trimmed login name, so names that differ only in case
                // count as different users.
                if (!BereitsZugewiesen.Contains(benutzer.m_AnmeldeName))
                {
                    m_NichtZugewieseneBenutzer.Add(benutzer);
                }
            }

            return true;
        }

        /// <summary>
        /// Turns every checked row into an insert with a fresh GUID, the current topic and the
        /// row's login name. A cell counts as checked when its text is "TRUE" or "1" in any case.
        /// With nothing checked, the empty batch still succeeds.
        /// </summary>
        private bool AusgewaehlteBenutzerUebernehmen()
        {
            m_SQLs = new List<string>();
            foreach (DataGridViewRow row in m_dgBenutzer.Rows)
            {
                if ((row.Cells[0].Value.ToString().ToUpper().Trim() == "TRUE") || (row.Cells[0].Value.ToString().ToUpper().Trim() == "1"))
                {

                    m_SQLs.Add(string.Format("INSERT INTO T_Vwg_Ausspielung_Themen_Benutzer " +
                        "(ID_GUID, ID_THEMA, AnmeldeName) " +
                        "VALUES('{0}', '{1}', '{2}')", Guid.NewGuid().ToString(), SQLText(m_ThemenId), SQLText(row.Cells[1].Value.ToString())));
                }
            }

            if (!SQLsAusfuehren())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs m_SQLs inside one transaction. The first failing statement calls
        /// TransaktionAbbrechen and returns false without running the rest, so a batch is committed
        /// only when every insert succeeded.
        /// </summary>
        private bool SQLsAusfuehren()
        {
            m_DB.TransaktionBeginnen();

            foreach (string sql in m_SQLs)
            {
                if (!m_DB.SQLAktion(sql))
                {
                    m_DB.TransaktionAbbrechen();
                    return false;
                }
            }
            m_DB.TransaktionBeenden();
            return true;
        }

        /// <summary>
        /// One row of the rights table; HoleNichtZugewieseneBenutzer fills the login name, clear
        /// name, area and remark, and the dialog shows the first three.
        /// </summary>
        public class Benutzer
        {
            public string m_BenutzerId;
            public string m_AnmeldeName;
            public string m_BenutzerKlarname;
            public string m_Bereich;
            public string m_Bemerkung;
            public CheckBox m_Uebernehmen;

        }


    }
}
