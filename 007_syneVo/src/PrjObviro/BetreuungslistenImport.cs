/*
 * Compares a workbook read through OLE DB with the rows of the configured UDV table
 * "Gebäudeverwaltung > Gebäude > Betreuung" and writes the differences back to the main database.
 * Ausfuehren opens the workbook, Init prepares the log file, and FormAufbauen shows a dialog. In
 * that dialog DatenHolen loads the configuration, the grid rows and the workbook rows, pairs the
 * rows by building and building part, and lists every difference in the protocol box. The Import
 * button turns the changed cells into UPDATE, DELETE and INSERT statements that run in one
 * transaction. Closing the dialog goes through OeffneLog unless the user cancels, and OeffneLog
 * records an import protocol, archives the log and reloads the main table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using SYVELIO;

using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Diagnostics;




namespace PrjObviro
{
    /// <summary>
    /// All state lives in instance fields, and the steps read them in a fixed order.
    /// KonfigurationHolen fills m_SpaltenUDV, m_Personen and m_Betreuungen. DataGridView_Aufbauen
    /// fills m_SpaltenGrid and the grid indexes. ExcelDatenHolenNoHDR needs m_SpaltenGrid to find
    /// the header row. DataGridDatenHolen needs both the workbook and the grid index sets. If a
    /// step runs without the ones before it, the lists it reads are still null.
    /// </summary>
    public class BetreuungslistenImport
    {
        private bool m_fgSYVELIO = false;
        private bool m_fgDebug;
        /// <summary>
        /// Set when a query fails, and forced on by OeffneLog when m_fgFehlerAufgetreten is set.
        /// OeffneLog opens the log file in Notepad only while this is true.
        /// </summary>
        private bool m_fgZeigeLog;
        /// <summary>
        /// Keeps Notepad to a single start, because OeffneLog can run more than once: after a
        /// failed loading step and again when the form closes.
        /// </summary>
        private bool m_fgLogAngezeigt;
        /// <summary>
        /// Any error found during loading or import. It keeps the Import button disabled, skips the
        /// closing question and makes SchreibeProtokoll record the status "Fehler".
        /// </summary>
        private bool m_fgFehlerAufgetreten;
        /// <summary>
        /// Warnings, such as unmatched rows, missing workbook columns or persons that are not
        /// unique, do not block the import. They only change the recorded status to "OK (Hinweis)".
        /// </summary>
        private bool m_fgWarnungenAufgetreten;

        private StreamWriter m_SQLSchreiben;
        private SYVELIO.Log m_Log;
        private string m_LogDatei;

        private syneVo.FormHaupt m_FormHaupt;
        private syneVo.TabellenInfo m_TabellenInfo;
        /// <summary>
        /// Keyed by data column name, with a syneVo.FeldInfo as value; filled by FeldInfoLesen and
        /// used to decide which DataSet columns get a grid column.
        /// </summary>
        private Hashtable m_MapFeldInfo;

        private DataGridView m_DataGridView;
        private Form m_Form;
        private TextBox m_tbProtokoll;
        private Button m_btnImport;
        private Button m_btnSchliessen;


        /// <summary>
        /// OLE DB connection string for the chosen workbook, built by VerbindungsStringHolen.
        /// </summary>
        private string m_ExcelDBVerbStr;

        /// <summary>
        /// Connection that holds the field configuration table T_Sachdaten_Felder; it is taken from
        /// the main form in Init.
        /// </summary>
        private SYVELIO.DB m_DBPara;
        /// <summary>
        /// Connection to the workbook; it is opened in Ausfuehren and closed in OeffneLog.
        /// </summary>
        private SYVELIO.DBFactory m_ExcelDB;
        /// <summary>
        /// Main database connection taken from the main form. It serves the person, care-record and
        /// reference queries, and all update statements run in its transactions.
        /// </summary>
        private SYVELIO.DBFactory m_ZielDB;

        /// <summary>
        /// Every row of T_GEBAEUDE_PERSONEN, each with the count of persons sharing the same full
        /// name; ErmittleDaten resolves workbook names against this list.
        /// </summary>
        private List<Person> m_Personen;
        /// <summary>
        /// Care records with id, building id, building number and part; GibBetreuung searches them
        /// to turn a grid row into the ID_GUID used in the WHERE clauses.
        /// </summary>
        private List<Gebaeudebetreuung> m_Betreuungen;
        /// <summary>
        /// Configured fields of the table, in FeldGruppe/FeldIndex order, with exclusion and
        /// alternative names already applied.
        /// </summary>
        private List<UDVSpalte> m_SpaltenUDV;
        /// <summary>
        /// One entry per grid column in grid order, so list index and grid column index agree.
        /// </summary>
        private List<UDVSpalte> m_SpaltenGrid;
        /// <summary>
        /// One entry per workbook column in sheet order, built from the header row; every column
        /// gets an entry, matched or not.
        /// </summary>
        private List<UDVSpalte> m_SpaltenExcel;
        /// <summary>
        /// Data rows found below the header row, one ExcelZeile each.
        /// </summary>
        private List<ExcelZeile> m_Zeilen;
        /// <summary>
        /// Copy of the grid rows. DataGridDatenHolen removes each matched row from this copy so
        /// that no grid row pairs with two workbook rows; the grid itself keeps all its rows.
        /// </summary>
        private List<DataGridViewRow> m_DataGridViewRows;
        /// <summary>
        /// FeldName values to leave out of the import, split from the '#'-separated parameter.
        /// </summary>
        private List<string> m_SpaltenNichtImportieren;
        /// <summary>
        /// Raw "Alias|Alternative" entries split from the '#'-separated parameter; they are
        /// resolved per field in KonfigurationHolen.
        /// </summary>
        private List<string> m_SpaltenNamenAlternativ;

        private string m_spaltenNichtImportieren;
        private string m_spaltenNamenAlternativ;
        /// <summary>
        /// Raw text of the version parameter, "0" until GibParAllg supplies a value.
        /// </summary>
        private string m_versionSchreiben;

        
        /// <summary>
        /// Statements built by SQLsErstellen and run in list order by SQLsAusfuehren.
        /// </summary>
        private List<string> m_SQLs;

        /// <summary>
        /// Set by ErmittleDaten when any cell differs. It enables the Import button and triggers
        /// the question before closing.
        /// </summary>
        private bool m_fgAenderungenVorhanden;
        /// <summary>
        /// Set by Import after the transaction succeeds. It skips the closing question and lets
        /// SchreibeProtokoll write the detail rows.
        /// </summary>
        private bool m_fgImportDurchgefuehrt;


        /// <summary>
        /// When true, SchreibeProtokoll also writes one row per change into
        /// T_GEBAEUDE_BEARBEITUNG_VERSION.
        /// </summary>
        private bool m_fgVersionSchreiben;


        /// <summary>
        /// Workbook column positions of the key columns, found from the header row; -1 means the
        /// title was not found.
        /// </summary>
        private int m_IndexLiegenschaftExcel = -1;
        private int m_IndexGebaeudeExcel = -1;
        private int m_IndexGebaeudeteilExcel = -1;

        /// <summary>
        /// Grid column positions of the same key columns, found from the column aliases; -1 means
        /// no grid column has that alias.
        /// </summary>
        private int m_IndexLiegenschaftGrid = -1;
        private int m_IndexGebaeudeGrid = -1;
        private int m_IndexGebaeudeteilGrid = -1;

        /// <summary>
        /// Table id used both as TabellenId in the field query and to read TabellenInfo from the
        /// main form.
        /// </summary>
        private string m_IdBetreuungen = @"Gebäudeverwaltung > Gebäude > Betreuung";
        /// <summary>
        /// Parameter keys passed to GibParAllg in KonfigurationHolen.
        /// </summary>
        private string m_ParameterSpaltenNichtImportieren = @"Betreuungsliste > Excel-Import > Spalten nicht importieren";
        private string m_ParameterSpaltenNamenAlternativ = @"Betreuungsliste > Excel-Import > Spaltennamen alternativ";
        private string m_ParameterVersionSchreiben = @"Betreuungsliste > Excel-Import > Version schreiben";

        /// <summary>
        /// Layout numbers in pixels; FormAufbauen derives every control size and position from
        /// them.
        /// </summary>
        private int FormWeite = 1800;
        private int FormHoehe = 500;

        private int xRand = 10;
        private int yRand = 10;
        private int xAbstand = 10;
        private int yAbstand = 10;

        private int ButtonHoehe = 30;

        /// <summary>
        /// Only prepares the parameter holders. Both lists start empty and the version text starts
        /// at "0", so when GibParAllg finds nothing, KonfigurationHolen runs with no exclusions and
        /// no alternative names, and no version rows are written. Connections, log and form are
        /// created later by Ausfuehren.
        /// </summary>
        public BetreuungslistenImport(syneVo.FormHaupt FormHaupt)
        {
          
          if (File.Exists(@"X:\BeispielProdukt\_Verwaltung\[-BeispielProdukt Identifikation Beispielfirma-].txt")
            || File.Exists(@"X:\Beispielfirma\BeispielProdukt\Verwaltung\[-BeispielProdukt Identifikation Beispielfirma-].txt"))
          {
            m_fgSYVELIO = true;
          }
          


      m_FormHaupt = FormHaupt;
            m_spaltenNichtImportieren = "";
            m_SpaltenNichtImportieren = new List<string>();
            m_spaltenNamenAlternativ = "";
            m_SpaltenNamenAlternativ = new List<string>();
            m_versionSchreiben = "0";

        }

        /// <summary>
        /// Entry point. It refuses to run outside write mode, asks for a workbook, connects to it
        /// through OLE DB, runs Init under a wait cursor, then builds and shows the dialog. It
        /// returns false when the user cancels the file dialog or any step fails. When the mode is
        /// wrong it shows a message and returns true.
        /// </summary>
        public bool Ausfuehren()
        {
            // Im Datenmodus die Funktion nicht zulassen
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }

            string ExcelPfad;
            OpenFileDialog OpenFileDialogExcelImport = new OpenFileDialog();
            OpenFileDialogExcelImport.AddExtension = true;
            OpenFileDialogExcelImport.CheckFileExists = true;
            OpenFileDialogExcelImport.DefaultExt = "xls";
            // Only .xls and .xlsx are offered; VerbindungsStringHolen picks the OLE DB provider by
            // extension.
            OpenFileDialogExcelImport.Filter = "Excel-Dateien (*.xls,*.xlsx)|*.xls;*.xlsx";
            OpenFileDialogExcelImport.Multiselect = false;
            OpenFileDialogExcelImport.RestoreDirectory = true;

            if (OpenFileDialogExcelImport.ShowDialog() == DialogResult.OK)
            {
                ExcelPfad = OpenFileDialogExcelImport.FileName;
            }
            else
            {
                return false;
            }


            // Verbindungsstring erstellen
            m_ExcelDBVerbStr = VerbindungsStringHolen(ExcelPfad);


            if (string.IsNullOrEmpty(m_ExcelDBVerbStr))
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Kann Dateien mit Erweiterung '{0}' nicht importieren", Path.GetExtension(ExcelPfad)));
                return false;
            }

            m_ExcelDB = new SYVELIO.DBFactory();
            // "System.Data.OleDb" is the invariant name of the OLE DB provider factory, so the
            // workbook is queried like a database whose tables are its sheets.
            if (!m_ExcelDB.Verbinden("System.Data.OleDb", m_ExcelDBVerbStr))
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann '{0}' nicht öffnen", ExcelPfad));
                return false;
            }

            // The using block restores the cursor also when Init fails and the method returns
            // early.
            using (WarteMausZeiger warte = new SYVELIO.WarteMausZeiger(m_FormHaupt))
            {
                // Init aufrufen
                if (!Init())
                {
                    SYVELIO.MeldungsFenster.Zeigen(@"Init fehlgeschlagen!");
                    return false;
                }
            }

            // Alles klar, nun die Form abhandeln
            if (!FormAufbauen())
            {
                SYVELIO.MeldungsFenster.Zeigen(@"Beim Aufbauen der Form ist ein Fehler aufgetreten!");
                return false;
            }

            // FormAufbauen has already called m_Form.Show(). WinForms throws an
            // InvalidOperationException when ShowDialog is called on a visible form, so the form
            // is hidden first and then shown again as a modal dialog. The call blocks until the
            // form closes.
            m_Form.Visible = false;
            m_Form.ShowDialog();


            return true;
        }

        /// <summary>
        /// Creates a new log in the temp folder, named after the current time. Month, day, hour,
        /// minute and second are padded to two digits, so the file names sort by time. Any
        /// exception there makes Init return false. It then takes the parameter and main
        /// connections from the main form and resets the flags that FormClosing and OeffneLog read.
        /// </summary>
        private bool Init()
        {
            try
            {
                m_LogDatei = Path.Combine(System.IO.Path.GetTempPath(), string.Format("Betreuungsliste_Import_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.txt", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
                m_Log = new SYVELIO.Log(m_LogDatei);
            }
            catch (Exception)
            {
                return false;
            }


            // Start and end entries at Normal level mark each phase in the log, so a failure can
            // be placed between them.
            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Normal, string.Format("  START:\t- INIT -")); }


            // Wenn nicht definiert wird die Tabelle Stammdaten verwendet
            m_DBPara = m_FormHaupt.m_DBPara;
            m_ZielDB = m_FormHaupt.m_DB;

            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;
            m_fgFehlerAufgetreten = false;
            m_fgWarnungenAufgetreten = false;
            m_SQLSchreiben = null;
            m_fgImportDurchgefuehrt = false;

            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Normal, string.Format("  ENDE: \t- INIT -")); }

            return true;
        }

        /// <summary>
        /// Builds the dialog in code: the protocol TextBox on the left, the two buttons under it,
        /// and the grid to its right, which DataGridView_Aufbauen adds later. It then shows the
        /// form without blocking and loads all data while the form is visible.
        /// </summary>
        private bool FormAufbauen()
        {
            // Die Form erstellen
            m_Form = new System.Windows.Forms.Form();

            // Event handling
            m_Form.FormClosing += new FormClosingEventHandler(Form_FormClosing);

            // Auftrag erteilen
            m_Form.Name = @"FormImportBetreuungsliste";
            m_Form.ShowIcon = false;
            m_Form.MinimizeBox = false;
            m_Form.MaximizeBox = false;
            m_Form.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            m_Form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            m_Form.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            m_Form.Text = string.Format(@"Import Betreuungsliste");
            m_Form.MinimumSize = new System.Drawing.Size(xRand, yRand);
            m_Form.ClientSize = new System.Drawing.Size(FormWeite, FormHoehe);



            // TextBox für Protokoll
            m_tbProtokoll = new TextBox();
            m_tbProtokoll.Multiline = true;
            m_tbProtokoll.ReadOnly = true;
            m_tbProtokoll.BackColor = System.Drawing.Color.White;
            // With the default numbers the width is 1800/2 - 2*10 - 10 = 870 and the height is 500
            // - 2*10 - 10 - 30 = 440.
            m_tbProtokoll.Width = FormWeite / 2 - 2 * xRand - xAbstand;
            m_tbProtokoll.Height = FormHoehe - 2 * yRand - yAbstand - ButtonHoehe;
            m_tbProtokoll.Text = @"";
            m_tbProtokoll.Location = new System.Drawing.Point(xRand, yRand);
            m_tbProtokoll.ScrollBars = ScrollBars.Both;
            m_Form.Controls.Add(m_tbProtokoll);

            System.Windows.Forms.ToolStripMenuItem miKopieren = new System.Windows.Forms.ToolStripMenuItem();
            miKopieren.Name = "miKopieren";
            miKopieren.ShortcutKeys = System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control;
            miKopieren.Size = new System.Drawing.Size(229, 26);
            miKopieren.Text = "Kopieren";
            miKopieren.Click += new System.EventHandler(Kopieren_Click);

            
            // Buttons
            m_btnImport = new System.Windows.Forms.Button();
            m_btnImport.Height = ButtonHoehe;
            // Each button is 870/2 - 10 = 425 wide. The Import button sits at y = 10 + 440 + 10 =
            // 460, and the Schliessen button at x = 10 + 425 + 10 = 445.
            m_btnImport.Width = m_tbProtokoll.Width / 2 - xAbstand;
            m_btnImport.Text = "Import ausführen";
            m_btnImport.Location = new System.Drawing.Point(m_tbProtokoll.Location.X, m_tbProtokoll.Location.Y + m_tbProtokoll.Height + yAbstand);
            m_Form.Controls.Add(m_btnImport);

            m_btnSchliessen = new System.Windows.Forms.Button();
            m_btnSchliessen.Height = m_btnImport.Height;
            m_btnSchliessen.Width = m_btnImport.Width;
            m_btnSchliessen.Text = "Schliessen";
            m_btnSchliessen.Location = new System.Drawing.Point(m_btnImport.Location.X + m_btnImport.Width + xAbstand, m_btnImport.Location.Y);
            m_Form.Controls.Add(m_btnSchliessen);

            // This replaces the MinimumSize set above. Width is fixed at 870 + 30 = 900 by both
            // limits, and height may range from 440/2 = 220 to 2*440 = 880.
            m_Form.MinimumSize = new System.Drawing.Size(m_tbProtokoll.Width + 3 * xRand, m_tbProtokoll.Height / 2);
            m_Form.MaximumSize = new System.Drawing.Size(m_tbProtokoll.Width + 3 * xRand, 2 * m_tbProtokoll.Height);

            // Anker setzen
            m_tbProtokoll.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left);
            m_btnImport.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            m_btnSchliessen.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);


            // Event handling
            m_btnImport.Click += (b, c) =>
            {
                Import();
            };
            m_btnSchliessen.Click += (b, c) =>
            {
                m_Form.Close();
            };


            // Die Form anzeigen
            m_Form.Show();

            // A failed load sets the error flag, so FormClosing does not ask before closing and
            // SchreibeProtokoll records "Fehler".
            if (!DatenHolen())
            {
                m_fgFehlerAufgetreten = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs on every close, including the Schliessen button and m_Form.Close() in Import. It
        /// asks only when changes exist, no error occurred and the import has not run. Button2 (No)
        /// is the default, so pressing Enter keeps the dialog open through e.Cancel. Every close
        /// that goes ahead calls OeffneLog, which writes the import protocol and reloads the table.
        /// </summary>
        private void Form_FormClosing(object sender, FormClosingEventArgs e)
        {
            
                if (!m_fgFehlerAufgetreten && !m_fgImportDurchgefuehrt && m_fgAenderungenVorhanden)
                {
                    if (System.Windows.Forms.MessageBox.Show(string.Format("Der Import wurde noch nicht durchgeführt. Wollen Sie wirklich abbrechen?"), "Import", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2) != System.Windows.Forms.DialogResult.Yes)
                    {
                    e.Cancel = true;
                    }
                    else
                    {
                        // Log öffnen
                        OeffneLog();
                    }

                }
                else
                {
                    // Log öffnen
                    OeffneLog();
                }
           
        
      }

        /// <summary>
        /// Copies the selected text of the focused TextBox to the clipboard; with no selection, or
        /// with another control focused, nothing happens.
        /// </summary>
        private void Kopieren_Click(object sender, System.EventArgs e)
        {
            Control c = m_Form.ActiveControl;
            if (c is System.Windows.Forms.TextBox)
            {
                System.Windows.Forms.TextBox tb = (TextBox)c;
                if (tb.SelectionLength > 0)
                {
                    tb.Copy();
                }
            }
        }

        /// <summary>
        /// Runs six loading steps strictly in order, each needing the results of the one before:
        /// configuration, grid, workbook rows, pairing of workbook rows with grid rows, comparison,
        /// and listing of changes. The first step that fails shows a message, sets the error flag,
        /// runs OeffneLog and returns false. Both buttons stay disabled until the steps finish.
        /// </summary>
        private bool DatenHolen()
        {
            m_btnImport.Enabled = false;
            m_btnSchliessen.Enabled = false;

            using (SYVELIO.WarteMausZeiger warte = new SYVELIO.WarteMausZeiger(m_Form))
            {
                // Tabellenkonfiguration holen
                if (!KonfigurationHolen())
                {
                    SYVELIO.MeldungsFenster.Zeigen(@"Tabellenkonfiguration holen fehlgeschlagen!");
                    m_fgFehlerAufgetreten = true;
                    OeffneLog();                        
                    return false;
                }

                // Aufbau Datagrid
                if (!DataGridView_Aufbauen())
                {
                    SYVELIO.MeldungsFenster.Zeigen(@"Datagrid aufbauen fehlgeschlagen!");
                    m_fgFehlerAufgetreten = true;
                    OeffneLog();
                    return false;
                }

                // Daten aus Excel holen
                if (!ExcelDatenHolenNoHDR())
                {
                    SYVELIO.MeldungsFenster.Zeigen(@"Daten aus Excel holen fehlgeschlagen!");
                    m_fgFehlerAufgetreten = true;
                    OeffneLog();
                    return false;
                }

                // Daten aus dem Datagrid holen
                if (!DataGridDatenHolen())
                {
                    SYVELIO.MeldungsFenster.Zeigen(@"Daten aus UDV holen fehlgeschlagen!");
                    m_fgFehlerAufgetreten = true;
                    OeffneLog();
                    return false;
                }

                // Daten ermitteln
                if (!ErmittleDaten())
                {
                    SYVELIO.MeldungsFenster.Zeigen(@"Daten anzeigen fehlgeschlagen!");
                    m_fgFehlerAufgetreten = true;
                    OeffneLog();
                    return false;
                }

                // Änderungen ermitteln
                if (!m_fgFehlerAufgetreten || m_fgDebug)
                {
                    if (!ErmittleAenderungen())
                    {
                        SYVELIO.MeldungsFenster.Zeigen(@"Änderungen anzeigen fehlgeschlagen!");
                        m_fgFehlerAufgetreten = true;
                        OeffneLog();
                        return false;
                    }
                }



            }


            

            // Import becomes possible only when there is something to write and no error occurred.
            // Schliessen is re-enabled in every case that reaches this point.
            if (m_fgAenderungenVorhanden)
            {
                if (!m_fgFehlerAufgetreten || m_fgDebug) { m_btnImport.Enabled = true; }
            }
            m_btnSchliessen.Enabled = true;



            return true;

        }

        /// <summary>
        /// Gathers three things: the GibParAllg parameters, the field definitions from
        /// T_Sachdaten_Felder, and the persons and care records from the main database. Each reader
        /// is closed before the next query on the same connection. A failing query logs its SQL at
        /// Schwer level, asks for the log to be shown and returns false. A query with no rows logs
        /// a warning and returns true at once, without running the queries after it.
        /// </summary>
        private bool KonfigurationHolen()
        {
            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Normal, string.Format("  START:\t- KONFIGURATION HOLEN -")); }


            // Protokoll
            m_tbProtokoll.AppendText(@"Hole Konfiguration aus der UDV...");

            // Parameter holen
            if (m_FormHaupt.GibParAllg(m_ParameterSpaltenNichtImportieren, ref m_spaltenNichtImportieren, false))
            {
                // "FELD_A # FELD_B" becomes "FELD_A" and "FELD_B". These are compared with
                // FeldName, the database column, not with the alias shown in the workbook.
                string[] st1 = m_spaltenNichtImportieren.Split('#');
                foreach (string s in st1)
                {
                    m_SpaltenNichtImportieren.Add(s.Trim());
                }
            }

            if (m_FormHaupt.GibParAllg(m_ParameterSpaltenNamenAlternativ, ref m_spaltenNamenAlternativ, false))
            {
                // Each entry has the form "Alias|Alternative". The same alias can appear in
                // several entries to add several alternatives. Entries without exactly one '|' are
                // ignored by the length check further down.
                string[] st1 = m_spaltenNamenAlternativ.Split('#');
                foreach (string s in st1)
                {
                    m_SpaltenNamenAlternativ.Add(s.Trim());
                }
            }

            if (m_FormHaupt.GibParAllg(m_ParameterVersionSchreiben, ref m_versionSchreiben, false))
            {
                // ToUpper lets "ja", "Ja" and "true" count as well. Any other value leaves
                // m_fgVersionSchreiben false.
                if (m_versionSchreiben.ToUpper() == "1" || m_versionSchreiben.ToUpper() == "JA" || m_versionSchreiben.ToUpper() == "TRUE")
                {
                    m_fgVersionSchreiben = true;
                }
            }


       
            m_SpaltenUDV = new List<UDVSpalte>();

            // m_IdBetreuungen is written into the statement as a literal, and the ORDER BY fixes
            // the order of m_SpaltenUDV.
            string sql = $@"
SELECT
  [FeldAlias],
  [FeldName],
  [FeldTyp],
  [FeldGruppe],
  [FeldIndex],
  [editierbar],
  [sichtbar],
  [Auswahl_SQL],
  [Referenz_SQL]
FROM
  [T_Sachdaten_Felder]
WHERE
  [TabellenId] = '{m_IdBetreuungen}'
ORDER BY
  [FeldGruppe],
  [FeldIndex]
";
            if (!m_DBPara.SQLAbfrage(sql))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, string.Format("      \t  SQL fehlgeschlagen:" + "\r\n\r\n{0}\r\n", sql));
                }

                // The reader is closed on failure too, so the shared connection can run the next
                // query.
                if (m_DBPara.Reader != null) { if (!m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); } }
                m_fgZeigeLog = true;
                return false;
            }

            if (!m_DBPara.Reader.HasRows)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  SQL liefert keine Werte:" + "\r\n\r\n{0}\r\n", sql));
                }

                if (m_DBPara.Reader != null) { if (!m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); } }
                return true;
            }

            while (m_DBPara.Reader.Read())
            {
                UDVSpalte udvNeu = new UDVSpalte();
                // Control characters such as line breaks inside a title are removed. Workbook
                // titles are cleaned the same way in ExcelDatenHolenNoHDR, so "Gebäude" plus a
                // line break plus "teil" on either side becomes "Gebäudeteil" and both sides
                // compare equal.
                udvNeu.FeldAlias = new string(m_DBPara.Reader[@"FeldAlias"].ToString().Trim().Where(c => !Char.IsControl(c)).ToArray());
                udvNeu.FeldName = m_DBPara.Reader[@"FeldName"].ToString().Trim();
                udvNeu.FeldTyp = m_DBPara.Reader[@"FeldTyp"].ToString().Trim();
                udvNeu.FeldGruppe = m_DBPara.Reader[@"FeldGruppe"].ToString().Trim();
                udvNeu.FeldIndex = System.Convert.ToInt64(m_DBPara.Reader[@"FeldIndex"]);
                udvNeu.editierbar = System.Convert.ToBoolean(m_DBPara.Reader[@"editierbar"]);
                udvNeu.sichtbar = System.Convert.ToBoolean(m_DBPara.Reader[@"sichtbar"]);
                udvNeu.Auswahl_SQL = m_DBPara.Reader[@"Auswahl_SQL"].ToString().Trim();
                udvNeu.Referenz_SQL = m_DBPara.Reader[@"Referenz_SQL"].ToString().Trim();

                // Exclusion compares FeldName exactly and is case-sensitive.
                foreach(string s in m_SpaltenNichtImportieren)
                {
                    if (udvNeu.FeldName == s)
                    {
                        udvNeu.fgNichtImportieren = true;
                        break;
                    }
                }

                foreach (string s in m_SpaltenNamenAlternativ)
                {
                    string[] st1 = s.Split('|');
                    // The alias side is matched after control characters have been removed, and
                    // the alternative is cleaned the same way before it is stored.
                    if (st1.Length == 2 && st1[0].Trim() == udvNeu.FeldAlias)
                    {
                        udvNeu.FeldAliasAlternativ.Add(new string(st1[1].Trim().Where(c => !Char.IsControl(c)).ToArray()));
                    }
                }

                // A field without an alias can never match a workbook title, so it is excluded; it
                // then raises no "not found in workbook" warning.
                if (string.IsNullOrWhiteSpace(udvNeu.FeldAlias))
                {
                    udvNeu.fgNichtImportieren = true;
                }

                m_SpaltenUDV.Add(udvNeu);
            }

            // DB Reader schließen
            if (m_DBPara.Reader != null) { if (!m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); } }



            m_Personen = new List<Person>();

            // Oracle SQL. The full name is "Vorname Nachname", and TRIM drops the blank when one
            // part is empty. V_PERSONEN_ANZAHL counts persons per full name; two persons with the
            // same full name both get ANZAHL 2, which ErmittleDaten reports as not unique. For a
            // person with neither name, Oracle treats the trimmed blank as NULL, the join finds
            // nothing and NVL yields 0.
            string sql2 = $@"
WITH V_PERSONEN AS
(
SELECT
  TRIM(p.VORNAME || ' ' || p.NACHNAME) AS NAME,
  p.NACHNAME,
  p.VORNAME,
  p.ID_GUID,
  p.BENUTZERKENNUNG
FROM
  T_GEBAEUDE_PERSONEN p
),

V_PERSONEN_ANZAHL AS
(
SELECT
  NAME,
  COUNT(*) AS ANZAHL
FROM
  V_PERSONEN
GROUP BY
  NAME
)



SELECT
  p.NAME,
  p.NACHNAME,
  p.VORNAME,
  p.ID_GUID,
  p.BENUTZERKENNUNG,
  NVL(anz.ANZAHL, 0) AS ANZAHL
FROM
  V_PERSONEN p
  LEFT JOIN V_PERSONEN_ANZAHL anz ON anz.NAME = p.NAME
ORDER BY
  p.NACHNAME,
  p.VORNAME
";

            if (!m_ZielDB.SQLAbfrage(sql2))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, string.Format("      \t  SQL fehlgeschlagen:" + "\r\n\r\n{0}\r\n", sql2));
                }

                if (m_ZielDB.Reader != null) { if (!m_ZielDB.Reader.IsClosed) { m_ZielDB.Reader.Close(); } }
                m_fgZeigeLog = true;
                return false;
            }

            if (!m_ZielDB.Reader.HasRows)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  SQL liefert keine Werte:" + "\r\n\r\n{0}\r\n", sql2));
                }

                if (m_ZielDB.Reader != null) { if (!m_ZielDB.Reader.IsClosed) { m_ZielDB.Reader.Close(); } }
                return true;
            }

            while (m_ZielDB.Reader.Read())
            {
                Person personNeu = new Person();
                personNeu.Name = m_ZielDB.Reader[@"NAME"].ToString().Trim();
                personNeu.Nachname = m_ZielDB.Reader[@"NACHNAME"].ToString().Trim();
                personNeu.Vorname = m_ZielDB.Reader[@"VORNAME"].ToString().Trim();
                personNeu.Id = m_ZielDB.Reader[@"ID_GUID"].ToString().Trim();
                personNeu.Kennung = m_ZielDB.Reader[@"BENUTZERKENNUNG"].ToString().Trim();
                // A count of 0 or 1 is treated as a unique name when persons are resolved.
                personNeu.Anzahl = System.Convert.ToInt32(m_ZielDB.Reader[@"ANZAHL"]);
                
                m_Personen.Add(personNeu);
            }

            // DB Reader schließen
            if (m_ZielDB.Reader != null) { if (!m_ZielDB.Reader.IsClosed) { m_ZielDB.Reader.Close(); } }



            

            m_Betreuungen = new List<Gebaeudebetreuung>();

            // TO_CHAR turns the building id into text, because GibBetreuung compares it with the
            // grid cell's Value.ToString(). Rows sort by Liegenschaft, then by the letter prefix
            // and the numeric part of the building number, so "B2" comes before "B10". Within a
            // building an empty part comes first, then 'REST' in any case, then the rest
            // alphabetically. GibBetreuung searches linearly, so this order only decides which of
            // two identical records is found first.
            string sql3 = $@"
SELECT
  b.LIEGENSCHAFT,
  TO_CHAR(b.ID_GEBAEUDE) AS ID_GEBAEUDE,
  g.GEBAEUDENR,
  b.GEBAEUDETEIL,
  b.ID_GUID
FROM
  T_GEBAEUDE_BETREUUNG b
  LEFT JOIN T_GEBAEUDE g ON g.ID = b.ID_GEBAEUDE
ORDER BY
  b.LIEGENSCHAFT,
  REGEXP_SUBSTR(g.GEBAEUDENR,'[A-Z]+'),
  TO_NUMBER(REGEXP_SUBSTR(g.GEBAEUDENR,'\d+') ),
  g.GEBAEUDENR,
  CASE
    WHEN b.GEBAEUDETEIL IS NULL THEN 1
    WHEN UPPER(b.GEBAEUDETEIL) = 'REST' THEN 2
    ELSE 3
  END,
  b.GEBAEUDETEIL NULLS FIRST
";

            if (!m_ZielDB.SQLAbfrage(sql3))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, string.Format("      \t  SQL fehlgeschlagen:" + "\r\n\r\n{0}\r\n", sql3));
                }

                if (m_ZielDB.Reader != null) { if (!m_ZielDB.Reader.IsClosed) { m_ZielDB.Reader.Close(); } }
                m_fgZeigeLog = true;
                return false;
            }

            if (!m_ZielDB.Reader.HasRows)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  SQL liefert keine Werte:" + "\r\n\r\n{0}\r\n", sql3));
                }

                if (m_ZielDB.Reader != null) { if (!m_ZielDB.Reader.IsClosed) { m_ZielDB.Reader.Close(); } }
                return true;
            }

            while (m_ZielDB.Reader.Read())
            {
                Gebaeudebetreuung gbNeu = new Gebaeudebetreuung();
                gbNeu.IdBetreuung = m_ZielDB.Reader[@"ID_GUID"].ToString().Trim();
                gbNeu.GebaeudeId = m_ZielDB.Reader[@"ID_GEBAEUDE"].ToString().Trim();
                // A NULL building number from the LEFT JOIN or a NULL part gives an empty string
                // through DBNull.ToString(), so it matches an empty grid cell in GibBetreuung.
                gbNeu.Gebaeude = m_ZielDB.Reader[@"GEBAEUDENR"].ToString().Trim();
                gbNeu.Gebaeudeteil = m_ZielDB.Reader[@"GEBAEUDETEIL"].ToString().Trim();

                m_Betreuungen.Add(gbNeu);
            }

            // DB Reader schließen
            if (m_ZielDB.Reader != null) { if (!m_ZielDB.Reader.IsClosed) { m_ZielDB.Reader.Close(); } }










            // Protokoll
            m_tbProtokoll.AppendText(@"erledigt!" + Environment.NewLine);

            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Normal, string.Format("  ENDE: \t- KONFIGURATION HOLEN -")); }


            return true;
        }
        /// <summary>
        /// Reads the table and field definitions from the main form and loads the table rows with
        /// TabellenInfo.SQL into the DataSet table "SachdatenTabelle". It creates one grid column
        /// for each data column that has field info, choosing the column kind from FeldTyp; data
        /// columns without field info get no grid column. It then builds m_SpaltenGrid, notes the
        /// key column positions, places the grid on the form and copies its rows. It returns false
        /// when the definitions cannot be read or a query throws.
        /// </summary>
        private bool DataGridView_Aufbauen()
        {
            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Normal, string.Format("  START:\t- DATAGRID FUELLEN -")); }

            // Protokoll
            m_tbProtokoll.AppendText(@"Hole Daten aus der UDV...");

            using (SYVELIO.WarteMausZeiger warte = new SYVELIO.WarteMausZeiger(m_FormHaupt))
            {

                // Tabellendefinition in der UDV holen
                m_TabellenInfo = new syneVo.TabellenInfo();
                if (!m_FormHaupt.TabellenInfoLesen(m_IdBetreuungen, ref m_TabellenInfo))
                {
                    return false;
                }


                // Felddefinition in der UDV holen
                m_MapFeldInfo = new Hashtable();
                if (!m_FormHaupt.FeldInfoLesen(m_TabellenInfo, ref m_MapFeldInfo))
                {
                    return false;
                }



                // DataGridView anlegen
                m_DataGridView = new DataGridView();

                // Eigenschaften setzen
                m_DataGridView.AllowUserToAddRows = false;
                m_DataGridView.AllowUserToDeleteRows = false;
                m_DataGridView.RowHeadersVisible = true;
                m_DataGridView.AllowUserToResizeColumns = true;
                m_DataGridView.DataSource = null;


                // Daten erstellen (Datasource setzen)
                try
                {
                    string sql = m_TabellenInfo.SQL;

                    DataSet dataSet = new DataSet();
                    // Adapter and command come from the main database's factory and use its
                    // current connection, which the reference branch below may switch and switch
                    // back.
                    DbDataAdapter da = m_FormHaupt.m_DB.m_DbFactory.CreateDataAdapter();
                    da.SelectCommand = m_FormHaupt.m_DB.m_DbFactory.CreateCommand();
                    da.SelectCommand.CommandText = sql;
                    da.SelectCommand.Connection = m_FormHaupt.m_DB.Verbindung;

                    try
                    {
                        da.Fill(dataSet, @"SachdatenTabelle");
                        m_DataGridView.DataSource = dataSet.Tables[@"SachdatenTabelle"].DefaultView;
                    }
                    catch (Exception ex)
                    {
                        SYVELIO.MeldungsFenster.Zeigen(ex);
                        SYVELIO.MeldungsFenster.Zeigen(sql);
                        return false;
                    }

                    // Spalteninformation erstellen
                    m_DataGridView.AutoGenerateColumns = false;
                    m_DataGridView.Columns.Clear();
                    syneVo.FeldInfo feldInfo;
                    string fn = @"";
                    foreach (DataColumn dataCol in dataSet.Tables[0].Columns)
                    {
                        fn = dataCol.ColumnName;
                        if (m_MapFeldInfo.ContainsKey(fn))
                        {
                            feldInfo = (syneVo.FeldInfo)m_MapFeldInfo[fn];

                            // Referenz-Spalte Zusammenstellen
                            if (feldInfo.Referenz_SQL != @"")
                            {
                                string Referenz_SQL = feldInfo.Referenz_SQL;
                                string DatenQuelle = m_TabellenInfo.DatenQuelle;
                                // The main form's connection is shared, so a different source is
                                // connected for the reference query and the table's own source is
                                // connected again right after.
                                if (!string.IsNullOrWhiteSpace(feldInfo.AbweichendeDatenquelle))
                                {
                                    m_FormHaupt.DatenQuelleVerbinden(feldInfo.AbweichendeDatenquelle);
                                }

                                // Combobox befüllen die zum Referenzwert passen
                                da = m_FormHaupt.m_DB.m_DbFactory.CreateDataAdapter();
                                da.SelectCommand = m_FormHaupt.m_DB.m_DbFactory.CreateCommand();

                                // Gibt es eine Mutter klausel ?
                                string MutterIdKlausel = "";
                                if (!string.IsNullOrEmpty(feldInfo.Referenz_MutterIdKlausel))
                                {
                                    // ^MutterIdKlausel becomes the clause built by
                                    // ErsetzeMutterId, or nothing when the field has no such
                                    // clause; ^IdKlausel is always removed, so the list holds all
                                    // entries.
                                    MutterIdKlausel = ErsetzeMutterId(feldInfo.Referenz_MutterIdKlausel, m_TabellenInfo.MutterIdWert, m_TabellenInfo.MutterIdFeld_Typ);
                                }

                                // Ersetze Platzhalter
                                Referenz_SQL = Referenz_SQL.Replace(@"^MutterIdKlausel", MutterIdKlausel);
                                Referenz_SQL = Referenz_SQL.Replace(@"^IdKlausel", string.Empty);

                                // Befülle die neue ComboBox für den Referenzwert
                                da.SelectCommand.CommandText = Referenz_SQL;
                                da.SelectCommand.Connection = m_FormHaupt.m_DB.Verbindung;
                                da.Fill(dataSet, feldInfo.FeldName);

                                if (!string.IsNullOrWhiteSpace(feldInfo.AbweichendeDatenquelle))
                                {
                                    m_FormHaupt.DatenQuelleVerbinden(DatenQuelle);
                                }



                                DataGridViewComboBoxColumn dataColRef = new DataGridViewComboBoxColumn();
                                // The type name is built from FeldTyp, for example "Int32" gives
                                // System.Int32; Type.GetType returns null for a name it does not
                                // know.
                                dataColRef.ValueType = System.Type.GetType("System." + feldInfo.FeldTyp);
                                dataColRef.HeaderText = feldInfo.Name;
                                dataColRef.ToolTipText = feldInfo.FeldBeschreibung;
                                dataColRef.DataPropertyName = feldInfo.FeldName;
                                dataColRef.ValueMember = "Schluessel";
                                dataColRef.DisplayMember = "Wert";
                                dataColRef.DataSource = dataSet.Tables[feldInfo.FeldName];
                                // With DisplayStyle Nothing the cell is drawn as plain text, and
                                // DisplayStyleForCurrentCellOnly shows the dropdown only in the
                                // current cell.
                                dataColRef.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
                                dataColRef.DisplayStyleForCurrentCellOnly = true;
                                dataColRef.SortMode = DataGridViewColumnSortMode.Automatic;
                                if (!feldInfo.editierbar || true)
                                {
                                    dataColRef.ReadOnly = true;
                                }
                                if (feldInfo.fixiert) { dataColRef.Frozen = true; }
                                if (!feldInfo.sichtbar) { dataColRef.Visible = false; }
                                if (feldInfo.Format != "") { dataColRef.DefaultCellStyle.Format = feldInfo.Format; }
                                // Fields that cannot be edited are drawn in gray while the main
                                // form is in write mode.
                                if (!feldInfo.editierbar && m_FormHaupt.m_ModusAktuell == syneVo.Modus.Schreiben) { dataColRef.DefaultCellStyle.ForeColor = System.Drawing.Color.DimGray; }
                                m_DataGridView.Columns.Add(dataColRef);

                            }
                            else if (Regex.IsMatch(feldInfo.FeldTyp, "String|Object", RegexOptions.IgnoreCase))
                            {
                                DataGridViewTextBoxColumn dataColText = new DataGridViewTextBoxColumn();
                                dataColText.ValueType = System.Type.GetType("System." + feldInfo.FeldTyp);
                                dataColText.HeaderText = feldInfo.Name;
                                dataColText.ToolTipText = feldInfo.FeldBeschreibung;
                                dataColText.DataPropertyName = feldInfo.FeldName;
                                if (!feldInfo.editierbar || true)
                                {
                                    dataColText.ReadOnly = true;
                                }
                                if (feldInfo.fixiert) { dataColText.Frozen = true; }
                                if (!feldInfo.sichtbar) { dataColText.Visible = false; }
                                if (feldInfo.Format != "") { dataColText.DefaultCellStyle.Format = feldInfo.Format; }
                                if (!feldInfo.editierbar && m_FormHaupt.m_ModusAktuell == syneVo.Modus.Schreiben) { dataColText.DefaultCellStyle.ForeColor = System.Drawing.Color.DimGray; }
                                m_DataGridView.Columns.Add(dataColText);
                            }
                            else if (Regex.IsMatch(feldInfo.FeldTyp, "Guid", RegexOptions.IgnoreCase))
                            {
                                DataGridViewTextBoxColumn dataColText = new DataGridViewTextBoxColumn();
                                dataColText.ValueType = System.Type.GetType("System." + feldInfo.FeldTyp);
                                dataColText.HeaderText = feldInfo.Name;
                                dataColText.ToolTipText = feldInfo.FeldBeschreibung;
                                dataColText.DataPropertyName = feldInfo.FeldName;
                                dataColText.ReadOnly = true;
                                dataColText.Visible = false;
                                if (!feldInfo.editierbar && m_FormHaupt.m_ModusAktuell == syneVo.Modus.Schreiben) { dataColText.DefaultCellStyle.ForeColor = System.Drawing.Color.DimGray; }
                                m_DataGridView.Columns.Add(dataColText);
                            }
                            else if (SYVELIO.Allgemein.IstTypZahl(feldInfo.FeldTyp))
                            {
                                // TextBox mit gleichem Namen wie Feld erstellen
                                DataGridViewTextBoxColumn dataColNum = new DataGridViewTextBoxColumn();
                                dataColNum.ValueType = System.Type.GetType("System." + feldInfo.FeldTyp);
                                dataColNum.HeaderText = feldInfo.Name;
                                dataColNum.ToolTipText = feldInfo.FeldBeschreibung;
                                dataColNum.DataPropertyName = feldInfo.FeldName;
                                if (!feldInfo.editierbar || true)
                                {
                                    dataColNum.ReadOnly = true;
                                }
                                if (feldInfo.fixiert) { dataColNum.Frozen = true; }
                                if (!feldInfo.sichtbar) { dataColNum.Visible = false; }
                                if (feldInfo.Format != "") { dataColNum.DefaultCellStyle.Format = feldInfo.Format; }
                                if (!feldInfo.editierbar && m_FormHaupt.m_ModusAktuell == syneVo.Modus.Schreiben) { dataColNum.DefaultCellStyle.ForeColor = System.Drawing.Color.DimGray; }

                                m_DataGridView.Columns.Add(dataColNum);
                                // Numbers line up on the right in both the cells and the header.
                                m_DataGridView.Columns[m_DataGridView.Columns.Count - 1].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                                m_DataGridView.Columns[m_DataGridView.Columns.Count - 1].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                            }
                            else if (feldInfo.FeldTyp == @"Boolean")
                            {
                                DataGridViewCheckBoxColumn dataColCheck = new DataGridViewCheckBoxColumn();
                                dataColCheck.ValueType = System.Type.GetType("System." + feldInfo.FeldTyp);
                                dataColCheck.HeaderText = feldInfo.Name;
                                dataColCheck.ToolTipText = feldInfo.FeldBeschreibung;
                                dataColCheck.DataPropertyName = feldInfo.FeldName;
                                dataColCheck.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                                dataColCheck.SortMode = DataGridViewColumnSortMode.Automatic;
                                if (!feldInfo.editierbar || true)
                                {
                                    dataColCheck.ReadOnly = true;
                                }
                                if (feldInfo.fixiert) { dataColCheck.Frozen = true; }
                                if (!feldInfo.sichtbar) { dataColCheck.Visible = false; }
                                if (feldInfo.Format != "") { dataColCheck.DefaultCellStyle.Format = feldInfo.Format; }
                                if (!feldInfo.editierbar && m_FormHaupt.m_ModusAktuell == syneVo.Modus.Schreiben) { dataColCheck.DefaultCellStyle.ForeColor = System.Drawing.Color.DimGray; }
                                m_DataGridView.Columns.Add(dataColCheck);
                            }
                            else if (feldInfo.FeldTyp == @"DateTime")
                            {
                                DataGridViewTextBoxColumn dataColDate = new DataGridViewTextBoxColumn();
                                dataColDate.ValueType = System.Type.GetType("System." + feldInfo.FeldTyp);
                                dataColDate.HeaderText = feldInfo.Name;
                                dataColDate.ToolTipText = feldInfo.FeldBeschreibung;
                                dataColDate.DataPropertyName = feldInfo.FeldName;
                                dataColDate.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                                if (!feldInfo.editierbar || true)
                                {
                                    dataColDate.ReadOnly = true;
                                }
                                if (feldInfo.fixiert) { dataColDate.Frozen = true; }
                                if (!feldInfo.sichtbar) { dataColDate.Visible = false; }
                                if (feldInfo.Format != "") { dataColDate.DefaultCellStyle.Format = feldInfo.Format; }
                                if (!feldInfo.editierbar && m_FormHaupt.m_ModusAktuell == syneVo.Modus.Schreiben) { dataColDate.DefaultCellStyle.ForeColor = System.Drawing.Color.DimGray; }
                                m_DataGridView.Columns.Add(dataColDate);
                            }
                            else if (feldInfo.FeldTyp == @"Byte[]")
                            {
                                // Removing the handler before adding it keeps exactly one
                                // subscription, even when several Byte[] columns pass through
                                // here.
                                m_DataGridView.CellFormatting -= new DataGridViewCellFormattingEventHandler(DataGridView_CellFormatting);
                                m_DataGridView.CellFormatting += new DataGridViewCellFormattingEventHandler(DataGridView_CellFormatting);

                                DataGridViewTextBoxColumn dataColByt = new DataGridViewTextBoxColumn();
                                dataColByt.ValueType = System.Type.GetType("System." + feldInfo.FeldTyp);
                                dataColByt.HeaderText = feldInfo.Name;
                                dataColByt.ToolTipText = feldInfo.FeldBeschreibung;
                                dataColByt.DataPropertyName = feldInfo.FeldName;
                                dataColByt.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                                if (!feldInfo.editierbar || true)
                                {
                                    dataColByt.ReadOnly = true;
                                }
                                if (feldInfo.fixiert) { dataColByt.Frozen = true; }
                                if (!feldInfo.sichtbar) { dataColByt.Visible = false; }
                                if (feldInfo.Format != "") { dataColByt.DefaultCellStyle.Format = feldInfo.Format; }
                                if (!feldInfo.editierbar && m_FormHaupt.m_ModusAktuell == syneVo.Modus.Schreiben) { dataColByt.DefaultCellStyle.ForeColor = System.Drawing.Color.DimGray; }
                                m_DataGridView.Columns.Add(dataColByt);
                            }
                            else
                            {
                                SYVELIO.MeldungsFenster.Zeigen(string.Format(@"Feldtyp: {0} nicht definiert", feldInfo.FeldTyp));
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    SYVELIO.MeldungsFenster.Zeigen(ex);
                    return false;
                }


                // Daten aus dem Grid holen
                if (m_fgDebug) { if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Normal, string.Format(@"        " + "\t" + @"  Spalten im Datagrid ermitteln.")); } }
                // Each entry copies the configuration of the UDV field with the same FeldName.
                // FeldAliasAlternativ is assigned by reference, so both entries share one list. A
                // grid column without a matching field keeps a null alias.
                m_SpaltenGrid = new List<UDVSpalte>();

                for (int ii = 0; ii < m_DataGridView.Columns.Count; ii++)
                {
                    UDVSpalte s = new UDVSpalte();
                    s.FeldName = m_DataGridView.Columns[ii].DataPropertyName;

                    foreach (UDVSpalte spalte in m_SpaltenUDV)
                    {
                        if (s.FeldName == spalte.FeldName)
                        {
                            s.FeldAlias = spalte.FeldAlias;
                            s.FeldTyp = spalte.FeldTyp;
                            s.FeldGruppe = spalte.FeldGruppe;
                            s.FeldIndex = spalte.FeldIndex;
                            s.editierbar = spalte.editierbar;
                            s.sichtbar = spalte.sichtbar;
                            s.Auswahl_SQL = spalte.Auswahl_SQL;
                            s.Referenz_SQL = spalte.Referenz_SQL;
                            s.fgNichtImportieren = spalte.fgNichtImportieren;
                            s.FeldAliasAlternativ = spalte.FeldAliasAlternativ;

                            // The key columns are recognised by their alias text alone; pairing
                            // later needs the Gebäude and Gebäudeteil positions.
                            if (s.FeldAlias == @"Liegenschaft")
                            {
                                m_IndexLiegenschaftGrid = ii;
                            }
                            else if (s.FeldAlias == @"Gebäude")
                            {
                                m_IndexGebaeudeGrid = ii;
                            }
                            else if (s.FeldAlias == @"Gebäudeteil")
                            {
                                m_IndexGebaeudeteilGrid = ii;
                            }

                            break;
                        }
                    }

                    m_SpaltenGrid.Add(s);
                }

                if (m_IndexLiegenschaftGrid != -1) { if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Normal, string.Format(@"        " + "\t" + @"  Index Liegenschaft UDV: {0}", m_IndexLiegenschaftGrid)); } }
                if (m_IndexGebaeudeGrid != -1) { if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Normal, string.Format(@"        " + "\t" + @"  Index Gebäude UDV: {0}", m_IndexGebaeudeGrid)); } }
                if (m_IndexGebaeudeteilGrid != -1) { if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Normal, string.Format(@"        " + "\t" + @"  Index Gebäudeteil UDV: {0}", m_IndexGebaeudeteilGrid)); } }



                // Anker
                m_DataGridView.Size = new System.Drawing.Size(m_tbProtokoll.Width, m_tbProtokoll.Height);
                m_DataGridView.Location = new System.Drawing.Point(m_tbProtokoll.Location.X + m_tbProtokoll.Width + xAbstand, m_tbProtokoll.Location.Y);
                m_Form.Controls.Add(m_DataGridView);
                m_DataGridView.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left | AnchorStyles.Right);
                m_DataGridView.Visible = true;


                // The rows are collected only after the grid sits on the form, where it gets the
                // binding context it needs to create rows from its data source.
                m_DataGridViewRows = new List<DataGridViewRow>();
                foreach (DataGridViewRow dvr in m_DataGridView.Rows)
                {
                    m_DataGridViewRows.Add(dvr);
                }



            }



            

            // Protokoll
            m_tbProtokoll.AppendText(@"erledigt!" + Environment.NewLine);


            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Normal, string.Format("  ENDE: \t- DATAGRID FUELLEN -")); }


            return true;
        }

        /// <summary>
        /// Byte arrays are shown as hex without dashes: bytes 0x1F and 0xA0 give "1F-A0" from
        /// BitConverter and then "1FA0". Header cells (RowIndex -1) and null values keep the
        /// default formatting.
        /// </summary>
        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex > -1 && m_DataGridView.Columns[e.ColumnIndex].ValueType == typeof(byte[]))
            {
                if (e.Value != null)
                {
                    byte[] datafield = (byte[])e.Value;
                    e.Value = BitConverter.ToString(datafield).Replace("-", string.Empty);
                    e.FormattingApplied = true;
                }
                else
                {
                    e.FormattingApplied = false;
                }
            }
        }


    /// <summary>
    /// The connection string says HDR=NO, so every sheet row arrives as data, the title row
    /// included. The first table of the workbook is read, and rows are scanned until the first cell
    /// of a row equals a grid alias or one of its alternatives. That row's cells define
    /// m_SpaltenExcel, and every later row becomes an ExcelZeile. Rows above the title row, such as
    /// a heading, are skipped.
    /// </summary>
    private bool ExcelDatenHolenNoHDR()
        {
            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Normal, string.Format("  START:\t- DATEN AUS EXCEL LESEN -")); }

            if (m_ExcelDB is null)
            {
                return false;
            }

            // Protokoll
            m_tbProtokoll.AppendText(@"Hole Daten aus Excel...");


            // Single quotes are stripped from the table name and the name is wrapped in backticks;
            // for example 'Tabelle 1$' becomes `Tabelle 1$`.
            string sql = string.Format("SELECT * FROM `{0}`", m_ExcelDB.Tabellen[0].Replace(@"'", ""));

            if (!m_ExcelDB.SQLAbfrage(sql))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, string.Format("      \t  Daten konnten nicht gelesen werden! SQL: {0}", sql));
                }
                return false;
            }


            m_Zeilen = new List<ExcelZeile>();

            // Schauen ob die Überschriften der Spalten bereits vorhanden sind
            bool fgUeberschriften = false;
            int zeileMitUeberschriften = 0;
            int zeilennummer = 0;
            while (m_ExcelDB.Reader.Read())
            {
                zeilennummer += 1;

                if (!fgUeberschriften)
                {
                    // Only the first cell is tested, so the title row must start with a known
                    // column title in column A, for example "Liegenschaft".
                    if (!string.IsNullOrWhiteSpace(m_ExcelDB.Reader[0].ToString().Trim()))
                    {
                        foreach (UDVSpalte s in m_SpaltenGrid)
                        {
                            if (m_ExcelDB.Reader[0].ToString().Trim() == s.FeldAlias.Trim())
                            {
                                fgUeberschriften = true;
                                break;
                            }

                            if (!fgUeberschriften)
                            {
                                foreach (string s2 in s.FeldAliasAlternativ)
                                {
                                    if (m_ExcelDB.Reader[0].ToString().Trim() == s2.Trim())
                                    {
                                        fgUeberschriften = true;
                                        break;
                                    }
                                }
                            }

                        }

                        if (fgUeberschriften)
                        {
                            zeileMitUeberschriften = zeilennummer;

                            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Normal, string.Format(@"        " + "\t" + @"  Zeilenüberschriften stehen in Zeile: {0}", zeileMitUeberschriften)); }


                            // Spaltennamen ermitteln
                            m_SpaltenExcel = new List<UDVSpalte>();
                            // Every workbook column gets an entry. A title that matches no grid
                            // alias keeps fgGefunden false, and ErmittleDaten reports that column
                            // as an error.
                            for (int ii = 0; ii < m_ExcelDB.Reader.FieldCount; ii++)
                            {
                                UDVSpalte s = new UDVSpalte();
                                s.FeldAlias = new string(m_ExcelDB.Reader[ii].ToString().Trim().Where(c => !Char.IsControl(c)).ToArray());

                                for (int jj = 0; jj < m_SpaltenGrid.Count; jj++)
                                {
                                    // For each grid column the direct alias is tried first, then
                                    // its alternatives, before moving on to the next grid column.
                                    // A match copies the configuration and writes both indexes on
                                    // both entries, which links workbook column ii with grid
                                    // column jj.
                                    if (s.FeldAlias.Trim() == m_SpaltenGrid[jj].FeldAlias.Trim())
                                    {
                                        s.FeldName = m_SpaltenGrid[jj].FeldName;
                                        s.FeldTyp = m_SpaltenGrid[jj].FeldTyp;
                                        s.FeldGruppe= m_SpaltenGrid[jj].FeldGruppe;
                                        s.FeldIndex = m_SpaltenGrid[jj].FeldIndex;
                                        s.editierbar = m_SpaltenGrid[jj].editierbar;
                                        s.sichtbar = m_SpaltenGrid[jj].sichtbar;
                                        s.Auswahl_SQL = m_SpaltenGrid[jj].Auswahl_SQL;
                                        s.Referenz_SQL = m_SpaltenGrid[jj].Referenz_SQL;
                                        s.fgNichtImportieren = m_SpaltenGrid[jj].fgNichtImportieren;
                                        s.FeldAliasAlternativ = m_SpaltenGrid[jj].FeldAliasAlternativ;

                                        s.fgGefunden = true;
                                        m_SpaltenGrid[jj].fgGefunden = true;
                                        if (s.FeldAlias == @"Liegenschaft")
                                        {
                                            m_IndexLiegenschaftExcel = ii;
                                        }
                                        else if (s.FeldAlias == @"Gebäude")
                                        {
                                            m_IndexGebaeudeExcel = ii;
                                        }
                                        else if (s.FeldAlias == @"Gebäudeteil")
                                        {
                                            m_IndexGebaeudeteilExcel = ii;
                                        }
                                        s.SpaltenindexExcel = ii;
                                        s.SpaltenindexDataGrid = jj;
                                        m_SpaltenGrid[jj].SpaltenindexExcel = ii;
                                        m_SpaltenGrid[jj].SpaltenindexDataGrid = jj;

                                        break;
                                    }
                                    else
                                    {
                                        foreach(string s2 in m_SpaltenGrid[jj].FeldAliasAlternativ)
                                        {
                                            if (s.FeldAlias.Trim() == s2.Trim())
                                            {
                                                s.FeldName = m_SpaltenGrid[jj].FeldName;
                                                s.FeldTyp = m_SpaltenGrid[jj].FeldTyp;
                                                s.FeldGruppe = m_SpaltenGrid[jj].FeldGruppe;
                                                s.FeldIndex = m_SpaltenGrid[jj].FeldIndex;
                                                s.editierbar = m_SpaltenGrid[jj].editierbar;
                                                s.sichtbar = m_SpaltenGrid[jj].sichtbar;
                                                s.Auswahl_SQL = m_SpaltenGrid[jj].Auswahl_SQL;
                                                s.Referenz_SQL = m_SpaltenGrid[jj].Referenz_SQL;
                                                s.fgNichtImportieren = m_SpaltenGrid[jj].fgNichtImportieren;
                                                s.FeldAliasAlternativ = m_SpaltenGrid[jj].FeldAliasAlternativ;

                                                s.fgGefunden = true;
                                                m_SpaltenGrid[jj].fgGefunden = true;
                                                // In the alternative branch the key column is
                                                // identified by the grid alias, since the workbook
                                                // title is the alternative text.
                                                if (m_SpaltenGrid[jj].FeldAlias == @"Liegenschaft")
                                                {
                                                    m_IndexLiegenschaftExcel = ii;
                                                }
                                                else if (m_SpaltenGrid[jj].FeldAlias == @"Gebäude")
                                                {
                                                    m_IndexGebaeudeExcel = ii;
                                                }
                                                else if (m_SpaltenGrid[jj].FeldAlias == @"Gebäudeteil")
                                                {
                                                    m_IndexGebaeudeteilExcel = ii;
                                                }
                                                s.SpaltenindexExcel = ii;
                                                s.SpaltenindexDataGrid = jj;
                                                m_SpaltenGrid[jj].SpaltenindexExcel = ii;
                                                m_SpaltenGrid[jj].SpaltenindexDataGrid = jj;

                                                break;
                                            }
                                        }

                                        if (s.fgGefunden)
                                        {
                                            break;
                                        }

                                    }

                                }

                                m_SpaltenExcel.Add(s);
                            }
                            
                        }
                        
                    }
                }




                // The title row itself is left out, because only rows numbered above it count as
                // data.
                if (fgUeberschriften && zeilennummer > zeileMitUeberschriften)
                {
                    ExcelZeile z = new ExcelZeile();
                    for (int ii = 0; ii < m_ExcelDB.Reader.FieldCount; ii++)
                    {
                        ExcelZelle e = new ExcelZelle();
                        e.PersonenExcel = new List<Person>();
                        e.PersonenUDV = new List<Person>();

                        // All cells of one column share the same UDVSpalte object, so
                        // NichtVorhandenePersonen collects unknown persons per column, not per
                        // cell.
                        e.Spalte = m_SpaltenExcel[ii];
                        e.ZellenwertExcel = new string(m_ExcelDB.Reader[ii].ToString().Trim().Where(c => !Char.IsControl(c)).ToArray());

                        // Only columns that are imported and not editable hold person lists. "A /
                        // B" gives the persons "A" and "B", and an empty cell gives a single
                        // person with an empty name, which later checks skip.
                        if (!e.Spalte.fgNichtImportieren && !e.Spalte.editierbar)
                        {
                            if (e.ZellenwertExcel.Contains('/'))
                            {
                                string[] st1 = e.ZellenwertExcel.Split('/');
                                foreach (string s in st1)
                                {
                                    e.PersonenExcel.Add(new Person(s.Trim()));
                                }
                            }
                            else
                            {
                                e.PersonenExcel.Add(new Person(e.ZellenwertExcel.Trim()));
                            }
                        }

                        z.Zellen.Add(e);
                    }
                    m_Zeilen.Add(z);
                }



            }



            // Protokoll
            m_tbProtokoll.AppendText(@"erledigt!" + Environment.NewLine);


            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Normal, @"ENDE:" + "\t" + @"- DATEN AUS EXCEL LESEN -"); }


            return true;
        }

        /// <summary>
        /// For each workbook row, searches the remaining grid rows for the first row whose
        /// displayed building and part texts are equal. On a match it copies the UDV values, keys
        /// and person lists into the row's cells. A progress line is written per row, and the
        /// protocol box is cleared at the end.
        /// </summary>
        private bool DataGridDatenHolen()
        {
            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Normal, string.Format("  START:\t- DATEN AUS UDV LESEN -")); }
            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Normal, string.Format(@"        " + "\t" + @"  Zeilen Excel:    {0}", m_Zeilen.Count)); }
            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Normal, string.Format(@"        " + "\t" + @"- Zeilen Datagrid: {0}", m_DataGridViewRows.Count)); }

            int zaehler = 0;
            int removeZahl = -1;

            // Suche Betreuung
            foreach (ExcelZeile r in m_Zeilen)
            {
                zaehler += 1;

                m_tbProtokoll.AppendText(string.Format("Verarbeite Excel Zeile {0} von {1}", zaehler, m_Zeilen.Count) + Environment.NewLine);
                // The grid row matched in the previous pass is removed now. A second workbook row
                // with the same building and part therefore finds no grid row and is reported as
                // not present.
                if (removeZahl > -1)
                {
                    m_DataGridViewRows.RemoveAt(removeZahl);
                }

                removeZahl = -1;

                r.GebaeudeExcel = new string(r.Zellen[m_IndexGebaeudeExcel].ZellenwertExcel.Trim().Where(c => !Char.IsControl(c)).ToArray());
                r.GebaeudeteilExcel = new string(r.Zellen[m_IndexGebaeudeteilExcel].ZellenwertExcel.Trim().Where(c => !Char.IsControl(c)).ToArray());

                for (int jj = 0; jj < m_DataGridViewRows.Count; jj++)
                {
                    // For the Gebäude column, Value gives the stored id and FormattedValue the
                    // displayed number; GibBetreuung needs both plus the part.
                    string gebaeudeIdUDV = new string(m_DataGridViewRows[jj].Cells[m_IndexGebaeudeGrid].Value.ToString().Trim().Where(c => !Char.IsControl(c)).ToArray());
                    string gebaeudeUDV = new string(m_DataGridViewRows[jj].Cells[m_IndexGebaeudeGrid].FormattedValue.ToString().Trim().Where(c => !Char.IsControl(c)).ToArray());
                    string gebaeudeteilUDV = new string(m_DataGridViewRows[jj].Cells[m_IndexGebaeudeteilGrid].FormattedValue.ToString().Trim().Where(c => !Char.IsControl(c)).ToArray());

                    Gebaeudebetreuung gb = GibBetreuung(gebaeudeIdUDV, gebaeudeUDV, gebaeudeteilUDV);


                    // The comparison is exact and case-sensitive on the displayed texts, so "b12"
                    // does not match "B12".
                    if (r.GebaeudeExcel == gebaeudeUDV && r.GebaeudeteilExcel == gebaeudeteilUDV)
                    {
                        // A row counts as found only when a care record matches as well. If the
                        // grid row matches but no record does, the row is still treated as not
                        // found, although the grid row is used up.
                        r.Betreuung = gb;
                        if(r.Betreuung != null)
                        {
                            r.fgGebaeudeGefunden = true;
                        }


                        foreach (ExcelZelle e in r.Zellen)
                        {
                            e.GebaeudeId = gebaeudeIdUDV;
                            e.Gebaeude = gebaeudeUDV;
                            e.Gebaeudeteil = gebaeudeteilUDV;
                            e.Betreuung = gb;

                            // UDV values are read only for matched columns that are imported.
                            if (r.fgGebaeudeGefunden && e.Spalte.fgGefunden && !e.Spalte.fgNichtImportieren)
                            {
                                e.ZellenwertUDV = new string(m_DataGridViewRows[jj].Cells[e.Spalte.SpaltenindexDataGrid].FormattedValue.ToString().Trim().Where(c => !Char.IsControl(c)).ToArray());
                                // For reference columns, ReferenzwertUDV is the stored key, and
                                // ReferenzwertExcel is the key found for the workbook text by
                                // GibReferenzWert, or null when the text is unknown.
                                if (!string.IsNullOrWhiteSpace(e.Spalte.Referenz_SQL))
                                {
                                    e.ReferenzwertUDV = new string(m_DataGridViewRows[jj].Cells[e.Spalte.SpaltenindexDataGrid].Value.ToString().Trim().Where(c => !Char.IsControl(c)).ToArray());
                                }
                                if (!string.IsNullOrWhiteSpace(e.Spalte.Referenz_SQL))
                                {
                                    e.ReferenzwertExcel = GibReferenzWert(e.Spalte.Referenz_SQL, e.ZellenwertExcel.Trim());
                                }
                                // Both sides map "True"/"WAHR" to "Ja" and "False"/"FALSCH" to
                                // "Nein", so "WAHR" in the workbook equals a checked box. Other
                                // texts are left as they are.
                                if (e.Spalte.FeldTyp == "Boolean")
                                {
                                    if (e.ZellenwertUDV.ToUpper() == "TRUE" || e.ZellenwertUDV.ToUpper() == "WAHR") { e.ZellenwertUDV = @"Ja"; }
                                    else if (e.ZellenwertUDV.ToUpper() == "FALSE" || e.ZellenwertUDV.ToUpper() == "FALSCH") { e.ZellenwertUDV = @"Nein"; }
                                    if (e.ZellenwertExcel.ToUpper() == "TRUE" || e.ZellenwertExcel.ToUpper() == "WAHR") { e.ZellenwertExcel = @"Ja"; }
                                    else if (e.ZellenwertExcel.ToUpper() == "FALSE" || e.ZellenwertExcel.ToUpper() == "FALSCH") { e.ZellenwertExcel = @"Nein"; }
                                }

                                    // The UDV value is split on '/' like the workbook value; the
                                    // lists matter only for columns that are not editable.
                                    if (e.ZellenwertUDV.Contains('/'))
                                    {
                                        string[] st1 = e.ZellenwertUDV.Split('/');
                                        foreach (string s in st1)
                                        {
                                            e.PersonenUDV.Add(new Person(s.Trim()));
                                        }
                                    }
                                    else
                                    {
                                        e.PersonenUDV.Add(new Person(e.ZellenwertUDV.Trim()));
                                    }

                            }
                        }

                        removeZahl = jj;

                        break;
                    }


                }

                // An unmatched row only raises a warning; ErmittleDaten and ErmittleAenderungen
                // list it.
                if (!r.fgGebaeudeGefunden)
                {
                    m_fgWarnungenAufgetreten = true;
                }


            }


            // Protokoll
            m_tbProtokoll.Text = "";


            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Normal, @"ENDE:" + "\t" + @"- DATEN AUS UDV LESEN -"); }


            return true;
        }

        /// <summary>
        /// Checks the columns, compares the cells, resolves person names and reports problems.
        /// Problems are signalled through the error and warning flags, and the method always
        /// returns true. A workbook column unknown to the UDV is an error; a UDV column missing
        /// from the workbook is a warning.
        /// </summary>
        private bool ErmittleDaten()
        {

            // Test
            if (m_fgDebug)
            {
                if (m_Zeilen.Count> 0)
                {
                    foreach (ExcelZelle e in m_Zeilen[0].Zellen)
                    {
                        if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Normal, string.Format(@"        " + "\t" + @"  GebaeudeId: {0}, Gebaeude: {1}, Gebaeudeteil: {2}, Feld: {3}, Excel: {4}, UDV: {5}", e.GebaeudeId, e.Gebaeude, e.Gebaeudeteil, e.Spalte.FeldAlias, e.ZellenwertExcel, e.ZellenwertUDV)); }
                    }
                }
                
            }


            if (m_IndexLiegenschaftExcel != -1 ) { if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Normal, string.Format(@"        " + "\t" + @"  Index Liegenschaft: {0}", m_IndexLiegenschaftExcel)); } }
            if (m_IndexGebaeudeExcel != -1) { if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Normal, string.Format(@"        " + "\t" + @"  Index Gebäude: {0}", m_IndexGebaeudeExcel)); } }
            if (m_IndexGebaeudeteilExcel != -1) { if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Normal, string.Format(@"        " + "\t" + @"  Index Gebäudeteil: {0}", m_IndexGebaeudeteilExcel)); } }



            // Prüfen ob alle in Excel vorhandenen Spalten in der UDV gefunden wurden
            foreach (UDVSpalte u in m_SpaltenExcel)
            {
                if(!u.fgGefunden && !u.fgNichtImportieren)
                {
                    if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, string.Format(@"      " + "\t" + @"  Spalte '{0}' in Excel konnte nicht in der UDV Konfiguration gefunden werden!", u.FeldAlias)); }
                    m_tbProtokoll.AppendText(string.Format(@"Spalte '{0}' in Excel konnte nicht in der UDV Konfiguration gefunden werden!", u.FeldAlias) + Environment.NewLine);
                    m_fgFehlerAufgetreten = true;
                }
            }

            // Prüfen ob alle in UDV vorhandenen Spalten in Excel gefunden wurden
            foreach (UDVSpalte u in m_SpaltenGrid)
            {
                if (!u.fgGefunden && !u.fgNichtImportieren)
                {
                    if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format(@"        " + "\t" + @"  Spalte '{0}' aus der UDV konnte nicht in Excel gefunden werden!", u.FeldAlias)); }
                    m_fgWarnungenAufgetreten = true;
                }
            }




            // Änderungen ermitteln
            foreach (ExcelZeile r in m_Zeilen)
            {
                if (r.fgGebaeudeGefunden)
                {
                    foreach (ExcelZelle z in r.Zellen)
                    {
                        if (z.Spalte.fgGefunden && !z.Spalte.fgNichtImportieren)
                        {
                            // Blanks, case and umlaut spelling are ignored. "Müller Str." loses
                            // its blank, becomes "MÜLLERSTR." and then "MUELLERSTR.", which equals
                            // "Muellerstr." as well.
                            string vergleichWertExcel = z.ZellenwertExcel.Replace(" ", "").ToUpper().Replace("Ä", "AE").Replace("Ö", "OE").Replace("Ü", "UE").Replace("ß", "SS").Replace("É", "E").Replace("Á", "A").Replace("Ó", "O");
                            string vergleichWertUDV = z.ZellenwertUDV.Replace(" ", "").ToUpper().Replace("Ä", "AE").Replace("Ö", "OE").Replace("Ü", "UE").Replace("ß", "SS").Replace("É", "E").Replace("Á", "A").Replace("Ó", "O");
                            if (  vergleichWertExcel != vergleichWertUDV)
                            {
                                // An editable cell that differs is a change. For a reference
                                // column, a workbook text without a known key is an error and
                                // blocks the import.
                                if (z.Spalte.editierbar)
                                {
                                    z.fgAenderungVorhanden = true;
                                    m_fgAenderungenVorhanden = true;

                                    if (!string.IsNullOrWhiteSpace(z.Spalte.Referenz_SQL) && z.ReferenzwertExcel is null)
                                    {
                                        if (m_Log != null)
                                        {
                                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, string.Format(@"      " + "\t" + @"  Schlüssel zu Referenzwert in UDV nicht vorhanden! Gebaeudebetreuung {0}{1}: Referenzwert '{2}' in Spalte '{3}'", r.GebaeudeExcel, !string.IsNullOrWhiteSpace(r.GebaeudeteilExcel) ? " " + r.GebaeudeteilExcel : "", z.ZellenwertExcel, z.Spalte.FeldAlias));
                                        }
                                        m_tbProtokoll.AppendText(string.Format(@"Schlüssel zu Referenzwert in UDV nicht vorhanden! Gebäudebetreuung {0}{1}: Referenzwert '{2}' in Spalte '{3}'", r.GebaeudeExcel, !string.IsNullOrWhiteSpace(r.GebaeudeteilExcel) ? " " + r.GebaeudeteilExcel : "", z.ZellenwertExcel, z.Spalte.FeldAlias) + Environment.NewLine);
                                        m_fgFehlerAufgetreten = true;
                                    }
                                }
                                    else if (z.PersonenUDV.Count != z.PersonenExcel.Count)
                                    {
                                        z.fgAenderungVorhanden = true;
                                        m_fgAenderungenVorhanden = true;
                                    }
                                    else
                                    {
                                        foreach (Person p in z.PersonenUDV)
                                        {
                                            string namePersonUDV = p.Name.Replace(" ", "").ToUpper().Replace("Ä", "AE").Replace("Ö", "OE").Replace("Ü", "UE").Replace("ß", "SS").Replace("É", "E").Replace("Á", "A").Replace("Ó", "O");
                                            bool gefunden = true;
                                            foreach (Person p2 in z.PersonenExcel)
                                            {
                                                if (p2.Name.Replace(" ", "").ToUpper().Replace("Ä", "AE").Replace("Ö", "OE").Replace("Ü", "UE").Replace("ß", "SS").Replace("É", "E").Replace("Á", "A").Replace("Ó", "O") == namePersonUDV)
                                                {
                                                    gefunden = false;
                                                    break;
                                                }
                                            }
                                            if (gefunden)
                                            {
                                                z.fgAenderungVorhanden = true;
                                                m_fgAenderungenVorhanden = true;
                                            }
                                        }
                                    }

                            }
                        }
                    }
                }
            }


            // Prüfen, ob die Person einwandfrei zugeordnet werden kann
            foreach (ExcelZeile r in m_Zeilen)
            {
                if (r.fgGebaeudeGefunden)
                {
                    foreach (ExcelZelle z in r.Zellen)
                    {
                        // Names are resolved only in person columns that changed, because only
                        // those get new rows from SQLsErstellen.
                        if (z.Spalte.fgGefunden && !z.Spalte.fgNichtImportieren && !z.Spalte.editierbar && z.fgAenderungVorhanden)
                        {
                                foreach (Person p in z.PersonenExcel)
                                {
                                    if (!string.IsNullOrWhiteSpace(p.Name))
                                    {
                                        bool gefunden = false;
                                        bool einzel = true;
                                        foreach (Person p2 in m_Personen)
                                        {
                                            // The first test is the full name ignoring case, or an
                                            // exact match on Kennung. A match copies the id and
                                            // all data into the workbook person, and a count above
                                            // 1 marks the name as not unique.
                                            if (p.Name.ToUpper() == p2.Name.ToUpper()
                                                || (!string.IsNullOrWhiteSpace(p2.Kennung) && p.Name == p2.Kennung))
                                            {
                                                p.Name = p2.Name;
                                                p.Nachname = p2.Nachname;
                                                p.Vorname = p2.Vorname;
                                                p.Id = p2.Id;
                                                p.Kennung = p2.Kennung;
                                                p.Anzahl = p2.Anzahl;
                                                gefunden = true;
                                                if (p2.Anzahl <= 1)
                                                {
                                                    break;
                                                }
                                                else
                                                {
                                                    einzel = false;
                                                    break;
                                                }

                                            }
                                            // Vielleicht ist ein Vor-/Nachname dazwischen geschrieben
                                            else if (
                                                p.Name.ToUpper().Replace(@"Ä", @"AE").Replace(@"Ö", @"OE").Replace(@"Ü", @"UE").Replace(@"ß", @"SS").Replace("É", "E").Replace("Á", "A").Replace("Ó", "O")
                                                .Contains(p2.Name.ToUpper().Replace(@"Ä", @"AE").Replace(@"Ö", @"OE").Replace(@"Ü", @"UE").Replace(@"ß", @"SS").Replace("É", "E").Replace("Á", "A").Replace("Ó", "O")) 
                                                || (!string.IsNullOrWhiteSpace(p2.Kennung) && p.Name.ToUpper().Contains(p2.Kennung.ToUpper()))

                                               )
                                            {
                                                string zusatz = p.Name;

                                                p.Name = p2.Name;
                                                p.Nachname = p2.Nachname;
                                                p.Vorname = p2.Vorname;
                                                p.Id = p2.Id;
                                                p.Kennung = p2.Kennung;
                                                p.Anzahl = p2.Anzahl;


                                                // Zusatzinfo herausformatieren
                                                string zusatzTrenner = "";
                                                if (!zusatz.Contains('#'))
                                                {
                                                    zusatzTrenner = "#";
                                                }
                                                else if (!zusatz.Contains('|'))
                                                {
                                                    zusatzTrenner = "|";
                                                }
                                                else if (!zusatz.Contains('<'))
                                                {
                                                    zusatzTrenner = "<";
                                                }
                                                else if (!zusatz.Contains('>'))
                                                {
                                                    zusatzTrenner = ">";
                                                }
                                                else if (!zusatz.Contains('+'))
                                                {
                                                    zusatzTrenner = "+";
                                                }
                                                else if (!zusatz.Contains('*'))
                                                {
                                                    zusatzTrenner = "*";
                                                }
                                                else if (!zusatz.Contains('/'))
                                                {
                                                    zusatzTrenner = "/";
                                                }
                                                else if (!zusatz.Contains('!'))
                                                {
                                                    zusatzTrenner = "!";
                                                }
                                                else if (!zusatz.Contains('%'))
                                                {
                                                    zusatzTrenner = "%";
                                                }
                                                else if (!zusatz.Contains('$'))
                                                {
                                                    zusatzTrenner = "$";
                                                }
                                                else if (!zusatz.Contains('§'))
                                                {
                                                    zusatzTrenner = "§";
                                                }
                                                else if (!zusatz.Contains('?'))
                                                {
                                                    zusatzTrenner = "?";
                                                }

                                                if (!string.IsNullOrWhiteSpace(zusatzTrenner))
                                                {
                                                    bool fgAbschliessend = false;
                                                    bool fgBeginnend = false;

                                                    string perName = p2.Name;
                                                    // The name is replaced by the separator, so "vorm.
                                                    // NAME" with '#' becomes "vorm. #".
                                                    string zusatz2 = zusatz.Replace(perName, zusatzTrenner).Trim();
                                                    // If the normalised remainder still contains the
                                                    // name, the workbook spelled umlauts out, for
                                                    // example "ue" for "ü". The name is then replaced in
                                                    // its transliterated spelling.
                                                    if (zusatz2.ToUpper().Replace(@"Ä", @"AE").Replace(@"Ö", @"OE").Replace(@"Ü", @"UE").Replace(@"ß", @"SS").Replace("É", "E").Replace("Á", "A").Replace("Ó", "O")
                                                    .Contains(p2.Name.ToUpper().Replace(@"Ä", @"AE").Replace(@"Ö", @"OE").Replace(@"Ü", @"UE").Replace(@"ß", @"SS").Replace("É", "E").Replace("Á", "A").Replace("Ó", "O")))
                                                    {
                                                        zusatz2 = zusatz2.Replace("Ä", "Ae").Replace("ä", "ae").Replace("Ö", "Oe").Replace("ö", "oe").Replace("Ü", "Ue").Replace("ü", "ue").Replace("ß", "SS").Replace("É", "E").Replace("é", "e").Replace("Á", "A").Replace("á", "a").Replace("Ó", "O").Replace("ó", "o");
                                                        perName = perName.Replace("Ä", "Ae").Replace("ä", "ae").Replace("Ö", "Oe").Replace("ö", "oe").Replace("Ü", "Ue").Replace("ü", "ue").Replace("ß", "SS").Replace("É", "E").Replace("é", "e").Replace("Á", "A").Replace("á", "a").Replace("Ó", "O").Replace("ó", "o");
                                                        zusatz2 = zusatz2.Replace(perName, zusatzTrenner).Trim();
                                                    }


                                                    if (!string.IsNullOrWhiteSpace(p2.Kennung))
                                                    {
                                                        zusatz2 = zusatz2.Replace(p2.Kennung, zusatzTrenner).Trim();
                                                    }

                                                    // Prüfen, ob eine andere Person enthalten ist
                                                    foreach (Person p3 in m_Personen)
                                                    {
                                                        if (!string.IsNullOrWhiteSpace(p3.Name) && !string.IsNullOrWhiteSpace(p3.Kennung) && p3.Name.Trim() != "-")
                                                        {
                                                                if (zusatz2.Contains(p3.Name) || zusatz2.Contains(p3.Kennung))
                                                                {
                                                                    if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, string.Format(@"      " + "\t" + @"  Fehlerhafte Personenzuordnung! Gebaeudebetreuung {0}{1}: '{2}' in Spalte '{3}'", r.GebaeudeExcel, !string.IsNullOrWhiteSpace(r.GebaeudeteilExcel) ? " " + r.GebaeudeteilExcel : "", zusatz, z.Spalte.FeldAlias)); }
                                                                    m_tbProtokoll.AppendText(string.Format(@"Fehlerhafte Personenzuordnung! Gebäudebetreuung {0}{1}: '{2}' in Spalte '{3}'", r.GebaeudeExcel, !string.IsNullOrWhiteSpace(r.GebaeudeteilExcel) ? " " + r.GebaeudeteilExcel : "", zusatz, z.Spalte.FeldAlias) + Environment.NewLine);
                                                                    m_fgFehlerAufgetreten = true;
                                                                    break;
                                                                }
                                                                // Wenn in der Zuordnung enthaltene Sonderzeichen Umgeändert wurden, wurde jedoch von der Funktion Replace die ursprüngliche
                                                                // Bedeutung nicht ersetzt
                                                                else
                                                                {
                                                                    // Umlaute umwandeln
                                                                    string p3NameUml = p3.Name.Replace(@"Ä", @"Ae").Replace(@"ä", @"ae").Replace(@"Ö", @"Oe").Replace(@"ö", @"oe").Replace(@"Ü", @"Ue").Replace(@"ü", @"ue").Replace(@"ß", @"SS").Replace("É", "E")
                                                                    .Replace("é", "e").Replace("Á", "A").Replace("á", "a").Replace("Ó", "O").Replace("ó", "o");
                                                                    if (zusatz2.Contains(p3NameUml))
                                                                    {
                                                                        if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, string.Format(@"      " + "\t" + @"  Fehlerhafte Personenzuordnung! Gebaeudebetreuung {0}{1}: '{2}' in Spalte '{3}'", r.GebaeudeExcel, !string.IsNullOrWhiteSpace(r.GebaeudeteilExcel) ? " " + r.GebaeudeteilExcel : "", zusatz, z.Spalte.FeldAlias)); }
                                                                        m_tbProtokoll.AppendText(string.Format(@"Fehlerhafte Personenzuordnung! Gebäudebetreuung {0}{1}: '{2}' in Spalte '{3}'", r.GebaeudeExcel, !string.IsNullOrWhiteSpace(r.GebaeudeteilExcel) ? " " + r.GebaeudeteilExcel : "", zusatz, z.Spalte.FeldAlias) + Environment.NewLine);
                                                                        m_fgFehlerAufgetreten = true;
                                                                        break;
                                                                    }
                                                                }
                                                        }
                                                    }


                                                    // The separator's place decides the split. At the
                                                    // end, the text before it is Prae; at the start, the
                                                    // text after it is Post; inside, both are set.
                                                    // "vorm. #" gives Prae "vorm.", "# (Vertr.)" gives
                                                    // Post "(Vertr.)", and "a # b" gives Prae "a" and
                                                    // Post "b".
                                                    if (zusatz2.Length > 1)
                                                    {
                                                        if (zusatz2[0] == zusatzTrenner[0])
                                                        {
                                                            fgBeginnend = true;
                                                        }
                                                        if (zusatz2[zusatz2.Length - 1] == zusatzTrenner[0])
                                                        {
                                                            fgAbschliessend = true;
                                                        }
                                                    }

                                                    string[] st3 = zusatz2.Split(zusatzTrenner.ToCharArray());
                                                    if (fgAbschliessend)
                                                    {
                                                        if (st3.Length >= 1)
                                                        {
                                                            p.ZusatzInfoPrae = st3[0].Trim();
                                                        }
                                                    }
                                                    else if (fgBeginnend)
                                                    {
                                                        if (st3.Length >= 1)
                                                        {
                                                            p.ZusatzInfoPost = st3[st3.Length - 1].Trim();
                                                        }
                                                    }
                                                    else if (st3.Length > 1)
                                                    {
                                                        p.ZusatzInfoPrae = st3[0].Trim();
                                                        p.ZusatzInfoPost = st3[st3.Length - 1].Trim();
                                                    }
                                                }

                                                gefunden = true;
                                                if (p2.Anzahl <= 1)
                                                {
                                                    break;
                                                }
                                                else
                                                {
                                                    einzel = false;
                                                    break;
                                                }



                                            }

                                            
                                        }

                                        // Unknown names are kept once per name in the column's
                                        // list and count as an error, so the import stays blocked.
                                        if (!gefunden)
                                        {
                                            bool fgDrinnen = false;
                                            foreach (Person p3 in z.Spalte.NichtVorhandenePersonen)
                                            {
                                                if (p3.Name == p.Name)
                                                {
                                                    fgDrinnen = true;
                                                    break;
                                                }
                                            }

                                            if (!fgDrinnen)
                                            {
                                                z.Spalte.NichtVorhandenePersonen.Add(p);
                                            }

                                            m_fgFehlerAufgetreten = true;
                                        }
                                        else if (!einzel)
                                        {
                                            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, string.Format(@"      " + "\t" + @"  Person ist nicht eindeutig! Gebaeudebetreuung {0}{1}: '{2}' in Spalte '{3}'", r.GebaeudeExcel, !string.IsNullOrWhiteSpace(r.GebaeudeteilExcel) ? " " + r.GebaeudeteilExcel : "", p.Name, z.Spalte.FeldAlias)); }
                                            m_tbProtokoll.AppendText(string.Format(@"Person ist nicht eindeutig! Gebäudebetreuung {0}{1}: '{2}' in Spalte '{3}'", r.GebaeudeExcel, !string.IsNullOrWhiteSpace(r.GebaeudeteilExcel) ? " " + r.GebaeudeteilExcel : "", p.Name, z.Spalte.FeldAlias) + Environment.NewLine);
                                            m_fgWarnungenAufgetreten = true;
                                        }
                                    }
                                }
                        }
                    }
                }
            }


            // Nicht vorhandene Personen suchen
                    foreach (UDVSpalte u in m_SpaltenExcel)
                    {
                        if (u.NichtVorhandenePersonen != null)
                        {
                            foreach (Person p in u.NichtVorhandenePersonen)
                            {
                                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, string.Format(@"      " + "\t" + @"  Person wurde nicht gefunden! Excel Spalte {0}: '{1}'", u.FeldAlias, p.Name)); }
                                m_tbProtokoll.AppendText(string.Format(@"Person wurde nicht gefunden! Excel Spalte {0}: '{1}'", u.FeldAlias, p.Name) + Environment.NewLine);
                            }
                        }
                    }


            // Unmatched rows are listed here only when an error occurred, because
            // ErmittleAenderungen, which lists them otherwise, is skipped in that case.
            if (m_fgFehlerAufgetreten)
            {
                foreach (ExcelZeile r in m_Zeilen)
                {
                    if (!r.fgGebaeudeGefunden)
                    {
                        if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format(@"        " + "\t" + @"  Gebaeudebetreuung nicht in UDV vorhanden: {0}{1}", r.GebaeudeExcel, !string.IsNullOrWhiteSpace(r.GebaeudeteilExcel) ? " " + r.GebaeudeteilExcel : "")); }
                        m_tbProtokoll.AppendText(string.Format(@"Gebäudebetreuung nicht in UDV vorhanden: {0}{1}", r.GebaeudeExcel, !string.IsNullOrWhiteSpace(r.GebaeudeteilExcel) ? " " + r.GebaeudeteilExcel : "") + Environment.NewLine);
                    }
                }
            }






            return true;
        }

        /// <summary>
        /// Writes one line per changed cell in one of three wordings: from empty to a value, from a
        /// value to empty, or from one value to another. SchreibeProtokoll uses the same wording.
        /// It then adds a divider and a warning line for every workbook row without a care record.
        /// </summary>
        private bool ErmittleAenderungen()
        {
            // Alle Änderungen holen
            foreach (ExcelZeile r in m_Zeilen)
            {
                if (r.fgGebaeudeGefunden)
                {
                    foreach (ExcelZelle z in r.Zellen)
                    {
                        if (z.Spalte.fgGefunden && !z.Spalte.fgNichtImportieren && z.fgAenderungVorhanden)
                        {
                            if (string.IsNullOrWhiteSpace(z.ZellenwertUDV) && !string.IsNullOrWhiteSpace(z.ZellenwertExcel))
                            {
                                m_tbProtokoll.AppendText(string.Format(@"Bei Gebäude {0}{1} wurde der Wert in Spalte '{2}' von leer auf '{3}' geändert.", z.Gebaeude, !string.IsNullOrWhiteSpace(z.Gebaeudeteil) ? " " + z.Gebaeudeteil : "", z.Spalte.FeldAlias, z.ZellenwertExcel) + Environment.NewLine);
                            }
                            else if (!string.IsNullOrWhiteSpace(z.ZellenwertUDV) && string.IsNullOrWhiteSpace(z.ZellenwertExcel))
                            {
                                m_tbProtokoll.AppendText(string.Format(@"Bei Gebäude {0}{1} wurde der Wert in Spalte '{2}' von '{3}' auf leer geändert.", z.Gebaeude, !string.IsNullOrWhiteSpace(z.Gebaeudeteil) ? " " + z.Gebaeudeteil : "", z.Spalte.FeldAlias, z.ZellenwertUDV) + Environment.NewLine);
                            }
                            else
                            {
                                m_tbProtokoll.AppendText(string.Format(@"Bei Gebäude {0}{1} hat sich in Spalte '{2}' der Wert von '{3}' auf '{4}' geändert.", z.Gebaeude, !string.IsNullOrWhiteSpace(z.Gebaeudeteil) ? " " + z.Gebaeudeteil : "", z.Spalte.FeldAlias, z.ZellenwertUDV, z.ZellenwertExcel) + Environment.NewLine);
                            }
                        }
                    }
                }
            }

            if (!m_fgAenderungenVorhanden)
            {
                m_tbProtokoll.AppendText(string.Format(@"Keine Änderungen gefunden!") + Environment.NewLine);
            }

            m_tbProtokoll.AppendText(Environment.NewLine + string.Format(@"------------------------------------------------------------------------------------------------------------------------------------------------------") + Environment.NewLine + Environment.NewLine);



            foreach (ExcelZeile r in m_Zeilen)
            {
                if (!r.fgGebaeudeGefunden)
                {
                    if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format(@"        " + "\t" + @"  Gebaeudebetreuung nicht in UDV vorhanden: {0}{1}", r.GebaeudeExcel, !string.IsNullOrWhiteSpace(r.GebaeudeteilExcel) ? " " + r.GebaeudeteilExcel : "")); }
                    m_tbProtokoll.AppendText(string.Format(@"Gebäudebetreuung nicht in UDV vorhanden: {0}{1}", r.GebaeudeExcel, !string.IsNullOrWhiteSpace(r.GebaeudeteilExcel) ? " " + r.GebaeudeteilExcel : "") + Environment.NewLine);
                }
            }





            return true;
        }


        /// <summary>
        /// Linear search on trimmed id, building number and part, all exact; returns null when no
        /// record matches. An empty part matches a record whose part is NULL, since that was read
        /// as an empty string.
        /// </summary>
        private Gebaeudebetreuung GibBetreuung(string GebaeudeId, string Gebaeude, string Gebaeudeteil)
        {
            foreach(Gebaeudebetreuung g in m_Betreuungen)
            {
                if (g.GebaeudeId.Trim() == GebaeudeId.Trim() && g.Gebaeude.Trim() == Gebaeude.Trim() && g.Gebaeudeteil.Trim() == Gebaeudeteil.Trim())
                {
                    return g;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the statements, prints them in debug mode and runs them in one transaction. A
        /// failing step shows a message, sets the error flag, runs OeffneLog and returns false. On
        /// success the form is closed, and FormClosing then calls OeffneLog to write the protocol.
        /// </summary>
        private bool Import()
        {
            m_btnImport.Enabled = false;
            m_btnSchliessen.Enabled = false;


            using (SYVELIO.WarteMausZeiger warte = new SYVELIO.WarteMausZeiger(m_Form))
            {
                // SQLs erstellen
                if (!SQLsErstellen())
                {
                    SYVELIO.MeldungsFenster.Zeigen(@"SQLs erstellen fehlgeschlagen!");
                    m_fgFehlerAufgetreten = true;
                    OeffneLog();
                    return false;
                }

                // SQLs ggf. ausgeben
                if (m_fgDebug)
                {
                    if (!SQLsAusgeben())
                    {
                        SYVELIO.MeldungsFenster.Zeigen(@"SQLs ausgeben fehlgeschlagen!");
                        m_fgFehlerAufgetreten = true;
                        OeffneLog();
                        return false;
                    }
                }

                // SQLs ausführen
                if (!SQLsAusfuehren())
                {
                    SYVELIO.MeldungsFenster.Zeigen(@"SQLs ausfuehren fehlgeschlagen!");
                    m_fgFehlerAufgetreten = true;
                    OeffneLog();
                    return false;
                }

            }


            // Set before Close, so FormClosing skips its question and SchreibeProtokoll writes the
            // detail rows.
            m_fgImportDurchgefuehrt = true;

            if (!m_fgFehlerAufgetreten)
            {
                SYVELIO.MeldungsFenster.Zeigen("Import durchgeführt.");
                m_Form.Close();
                return true;
            }
            else
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Import aufgetreten!");
                m_Form.Close();
                return false;
            }

        }

        /// <summary>
        /// Turns every changed cell of a found row into statements, in row and column order. An
        /// editable column gives one UPDATE of that column on T_GEBAEUDE_BETREUUNG, keyed by the
        /// record's ID_GUID. A person column gives a DELETE of that column's carers followed by one
        /// INSERT per resolved person. It always returns true.
        /// </summary>
        private bool SQLsErstellen()
        {
            m_SQLs = new List<string>();
            foreach(ExcelZeile z in m_Zeilen)
            {
                if (z.fgGebaeudeGefunden)
                {
                    foreach(ExcelZelle e in z.Zellen)
                    {
                        if(e.Spalte.fgGefunden && !e.Spalte.fgNichtImportieren && e.fgAenderungVorhanden)
                        {
                            if (e.Spalte.editierbar)
                            {
                                // The literal depends on FeldTyp. "String" is quoted and escaped,
                                // numbers go through SQLStringAusDecimal, and Boolean "Ja", "Yes",
                                // "Wahr" or "True" gives 1 while anything else, empty included,
                                // gives 0. Other types are quoted.
                                string wert = e.ZellenwertExcel.Trim();
                                if (e.Spalte.FeldTyp == "String")
                                {
                                    wert = "'" + SQLStringAusString(e.ZellenwertExcel.Trim()) + "'";
                                }
                                else if (e.Spalte.FeldTyp == "Decimal" || e.Spalte.FeldTyp == "Double" || e.Spalte.FeldTyp == "Single" || SYVELIO.Allgemein.IstTypZahl(e.Spalte.FeldTyp))
                                {
                                    wert = SQLStringAusDecimal(e.ZellenwertExcel.Trim());
                                }
                                else if (e.Spalte.FeldTyp == "Boolean")
                                {
                                    if (wert.ToUpper() == "JA" || wert.ToUpper() == "YES" || wert.ToUpper() == "WAHR" || wert.ToUpper() == "TRUE")
                                    {
                                        wert = "1";
                                    }
                                    else
                                    {
                                        wert = "0";
                                    }
                                }
                                else
                                {
                                    wert = "'" + SQLStringAusString(e.ZellenwertExcel.Trim()) + "'";
                                }

                                // For reference columns the key found by GibReferenzWert replaces
                                // the literal and is inserted without quotes; ErmittleDaten has
                                // already blocked the import where no key was found.
                                if (!string.IsNullOrWhiteSpace(e.Spalte.Referenz_SQL))
                                {
                                    wert = e.ReferenzwertExcel;
                                }

                                // The column name is in double quotes, so Oracle takes it as a
                                // quoted identifier that must match FeldName exactly, including
                                // case.
                                string sql = string.Format(@"UPDATE T_GEBAEUDE_BETREUUNG SET ""{0}"" = {1} WHERE ID_GUID = '{2}'",
                                    e.Spalte.FeldName, wert, e.Betreuung.IdBetreuung);
                                m_SQLs.Add(sql);
                            }
                            else
                            {
                                // Löschen
                                string sql = string.Format(@"DELETE FROM T_GEBAEUDE_BETREUUNG_BETREUER WHERE ID_BETREUUNG = '{0}' AND BETREUER LIKE '{1};%'",
                                    e.Betreuung.IdBetreuung, e.Spalte.FeldName);
                                m_SQLs.Add(sql);

                                // Hinzufügen
                                foreach (Person p in e.PersonenExcel)
                                {
                                    if (!string.IsNullOrWhiteSpace(p.Id))
                                    {
                                        string sqlPerson = string.Format(@"INSERT INTO T_GEBAEUDE_BETREUUNG_BETREUER (ID_BETREUUNG,BETREUER,ZUSATZINFO_PRAE,ZUSATZINFO_POST) VALUES('{0}','{1};{2}','{3}','{4}')",
                                            e.Betreuung.IdBetreuung, e.Spalte.FeldName,
                                            p.Id,
                                            SQLStringAusString(p.ZusatzInfoPrae ?? ""), SQLStringAusString(p.ZusatzInfoPost ?? ""));
                                        m_SQLs.Add(sqlPerson);
                                    }
                                }
                            }
                            

                        }
                    }
                }
            }
            

            return true;
        }

        /// <summary>
        /// Writes each statement with a trailing ';' to the log and to the protocol box.
        /// </summary>
        private bool SQLsAusgeben()
        {
            foreach (string s in m_SQLs)
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, string.Format(@"      " + "\t" + @"  SQL: {0};", s)); }
                m_tbProtokoll.AppendText(string.Format(@"{0};", s) + Environment.NewLine);
            }

            return true;
        }

        /// <summary>
        /// All statements share one transaction. The first failure rolls everything back, logs that
        /// statement, sets the error flag and returns false, so the table is never left half
        /// updated. An empty list commits an empty transaction.
        /// </summary>
        private bool SQLsAusfuehren()
        {
            m_ZielDB.TransaktionBeginnen();
            foreach (string s in m_SQLs)
            {
                if (!m_ZielDB.SQLAktion(s))
                {
                    m_ZielDB.TransaktionAbbrechen();
                    if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, string.Format(@"      " + "\t" + @"  SQL:" + "\r\n\r\n{0}\r\n", s)); }
                    m_tbProtokoll.AppendText(string.Format(@"Fehler bei SQL: {0}", s) + Environment.NewLine);
                    m_fgFehlerAufgetreten = true;
                    return false;
                }
            }
            m_ZielDB.TransaktionBeenden();

            

            return true;
        }

        /// <summary>
        /// Runs one statement in its own transaction on the main database; SchreibeProtokoll passes
        /// fgLog false and notes failures only in the protocol box.
        /// </summary>
        private bool SQLAusfuehren(string sql, bool fgLog)
        {
            m_ZielDB.TransaktionBeginnen();
            if (!m_ZielDB.SQLAktion(sql))
            {
                m_ZielDB.TransaktionAbbrechen();
                if (m_Log != null && fgLog) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, string.Format(@"      " + "\t" + @"  SQL:" + "\r\n\r\n{0}\r\n", sql)); }
                m_fgFehlerAufgetreten = true;
                return false;
            }
            m_ZielDB.TransaktionBeenden();



            return true;
        }

        /// <summary>
        /// Same as SQLAusfuehren, but against the main form's m_DBDoku connection, where the
        /// document entries are kept.
        /// </summary>
        private bool DokuSQLAusfuehren(string sql, bool fgLog)
        {
            m_FormHaupt.m_DBDoku.TransaktionBeginnen();
            if (!m_FormHaupt.m_DBDoku.SQLAktion(sql))
            {
                m_FormHaupt.m_DBDoku.TransaktionAbbrechen();
                if (m_Log != null && fgLog) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, string.Format(@"      " + "\t" + @"  SQL:" + "\r\n\r\n{0}\r\n", sql)); }
                m_fgFehlerAufgetreten = true;
                return false;
            }
            m_FormHaupt.m_DBDoku.TransaktionBeenden();



            return true;
        }




        /// <summary>
        /// Fills the ^MutterId placeholder with the value converted by AlsTextFuerSql. For String
        /// or Object types the placeholder, with or without quotes around it, becomes a quoted
        /// value: "X = '^MutterId'" and "X = ^MutterId" both give "X = 'v'". Guid uses the result
        /// of Allgemein.SQLGuidListe, and other types get the value as it is. An empty value gives
        /// NULL with the quotes removed, for example "X = NULL".
        /// </summary>
        private string ErsetzeMutterId(string sql, string mutterIdWert, string mutterIdFeldTyp)
        {
            mutterIdWert = mutterIdWert.AlsTextFuerSql();

            if (!string.IsNullOrEmpty(mutterIdWert))
            {
                if (Regex.IsMatch(mutterIdFeldTyp, "String|Object", RegexOptions.IgnoreCase))
                {
                    sql = Regex.Replace(sql, @"'?\^MutterId'?", "'" + mutterIdWert + "'");
                }
                else if (mutterIdFeldTyp == "Guid")
                {
                    sql = sql.Replace(@"^MutterId", Allgemein.SQLGuidListe(mutterIdWert));
                }
                else
                {
                    sql = sql.Replace(@"^MutterId", mutterIdWert);
                }
            }
            else
            {
                sql = Regex.Replace(sql, @"'?\^MutterId'?", "NULL");
            }

            return sql;
        }


        /// <summary>
        /// .xls files use the Jet provider given by OleDbDienste with "Excel 8.0"; .xlsx in any
        /// case (".XlsX" becomes "XLSX") uses ACE 12.0 with "Excel 12.0". HDR=NO returns the title
        /// row as data for ExcelDatenHolenNoHDR to find. IMEX=1 with ImportMixedTypes=Text reads
        /// mixed columns as text, so numbers and names arrive as strings.
        /// </summary>
        private string VerbindungsStringHolen(string ExcelPfad)
        {
            // Verbindungsstring erstellen
            string jetProvider = "";
            OleDbDienste.GibJetOleDbProvider(out jetProvider);

            string dbVerbindung = string.Format("{0};Data Source={1};Extended Properties=\"Excel 8.0;IMEX=1;HDR=NO;TypeGuessRows=0;ImportMixedTypes=Text\"", jetProvider, ExcelPfad);



            System.IO.FileInfo fi = new System.IO.FileInfo(ExcelPfad);
            if (fi.Extension.Replace(".", "").ToUpper() == "XLSX")
            {
                dbVerbindung = string.Format(@"Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Extended Properties=""Excel 12.0;IMEX=1;HDR=NO;TypeGuessRows=0;ImportMixedTypes=Text""", ExcelPfad);
            }

            return dbVerbindung;
        }

        /// <summary>
        /// Runs the reference SQL on the main database, which must return WERT and SCHLUESSEL
        /// columns. It returns the key of the first row whose trimmed WERT equals Wert exactly,
        /// case included. It returns null when the query fails, returns no rows or has no match. It
        /// is called once per paired cell of a reference column, so the query repeats for every
        /// row.
        /// </summary>
        private string GibReferenzWert(string ReferenzSQL, string Wert)
        {
            if (!m_ZielDB.SQLAbfrage(ReferenzSQL))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, string.Format("      \t  SQL fehlgeschlagen:" + "\r\n\r\n{0}\r\n", ReferenzSQL));
                }

                if (m_ZielDB.Reader != null) { if (!m_ZielDB.Reader.IsClosed) { m_ZielDB.Reader.Close(); } }
                m_fgZeigeLog = true;
                return null;
            }

            if (!m_ZielDB.Reader.HasRows)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  SQL liefert keine Werte:" + "\r\n\r\n{0}\r\n", ReferenzSQL));
                }

                if (m_ZielDB.Reader != null) { if (!m_ZielDB.Reader.IsClosed) { m_ZielDB.Reader.Close(); } }
                return null;
            }

            while (m_ZielDB.Reader.Read())
            {
                string dbWert = m_ZielDB.Reader[@"WERT"].ToString().Trim();
                string schluessel = m_ZielDB.Reader[@"SCHLUESSEL"].ToString().Trim();

                if (dbWert == Wert)
                {
                    return schluessel;
                }
            }

            // DB Reader schließen
            if (m_ZielDB.Reader != null) { if (!m_ZielDB.Reader.IsClosed) { m_ZielDB.Reader.Close(); } }
            return null;
        }

        private string SQLStringAusString(string s)
        {
            // Single quotes are doubled first, then each & is replaced by an Oracle CHR(38)
            // concatenation. Doing it in this order keeps the quotes added for CHR(38) from being
            // doubled. "A&B's" becomes A' || CHR(38) ||'B''s, which the caller wraps in quotes.
            return s.Trim().Replace(@"'", @"''").Replace(@"&", @"' || CHR(38) ||'");
        }

        private string SQLStringAusDecimal(string s)
        {
            // A comma becomes a dot and the text is parsed with the invariant culture: "12,5"
            // gives 12.5. "1.234,5" becomes "1.234.5", fails to parse and is returned as a quoted
            // string instead.
            string text = s.Trim().Replace(@",", @".");
            decimal zahl;
            if (decimal.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out zahl))
            {
                return zahl.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            return "'" + SQLStringAusString(text) + "'";
        }

        private double DoubleAusString(string s)
        {
            double wert = double.MinValue;
            double.TryParse(s, out wert);
            return wert;
        }

        private int IntAusString(string s)
        {
            int wert = int.MinValue;
            int.TryParse(s, out wert);
            return wert;
        }

        private DateTime DateTimeAusString(string s)
        {
            DateTime dt = DateTime.MinValue;
            DateTime.TryParse(s, out dt);

            return dt;
        }

        private string SQLAusString(string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                return @"'" + s + @"'";
            }

            return @"NULL";
        }
        private string SQLAusDouble(double d)
        {
            System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
            if (d != double.MinValue)
            {
                return Convert.ToString(d, nfi).Replace(",", ".");
            }

            return @"NULL";
        }
        private string SQLAusDateTime(DateTime dt)
        {
            if (dt != DateTime.MinValue)
            {
                return @"TO_DATE('" + dt.ToString(@"dd.MM.yyyy") + @"', 'dd.mm.yyyy')";
            }

            return @"NULL";
        }

        /// <summary>
        /// Records one row in T_GEBAEUDE_BETREUUNG_IMP with date, time and status. After a
        /// successful import it adds one detail row per change, and version rows when the parameter
        /// asks for them. It then registers the log file as a document and copies it to the
        /// documents folder. Failures are only noted in the protocol box.
        /// </summary>
        private void SchreibeProtokoll()
        {
            string status = "Nicht durchgeführt";
            // Later checks override earlier ones: an error gives "Fehler" even after an import,
            // and a warning gives "OK (Hinweis)". With no changes the status is "OK" even though
            // nothing was imported.
            if (m_fgImportDurchgefuehrt || !m_fgAenderungenVorhanden) { status = "OK"; }
            if (m_fgWarnungenAufgetreten) { status = "OK (Hinweis)"; }
            if (m_fgFehlerAufgetreten) { status = "Fehler"; }

            // The default GUID text has dashes and no braces, so after the replacements the id is
            // 32 uppercase hex digits; detail rows use it as ID_IMP.
            string newGuid = System.Guid.NewGuid().ToString().Replace("{", "").Replace("}", "").Replace("-", "").ToUpper();
            string date = DateTime.Now.ToString("dd.MM.yyyy");
            string time = DateTime.Now.ToString("HH:mm:ss");
            string sql = string.Format(@"INSERT INTO T_GEBAEUDE_BETREUUNG_IMP (ID_GUID,DATUM,UHRZEIT,STATUS) VALUES({0}, {1}, {2}, {3})",
                "'" + newGuid + "'",
                                    string.Format(@"TO_DATE('{0}', 'DD.MM.YYYY')", date),
                                    "'" + time + "'",
                                    "'" + status + "'");

            if (!SQLAusfuehren(sql, false))
            {
                m_tbProtokoll.AppendText(string.Format("Fehler beim Schreiben des Protokoll! SQL: {0}", sql) + Environment.NewLine);
            }
            else if (m_fgAenderungenVorhanden && m_fgImportDurchgefuehrt)
            {
                int zaehler = 0;
                foreach (ExcelZeile r in m_Zeilen)
                {
                    if (r.fgGebaeudeGefunden)
                    {
                        foreach (ExcelZelle z in r.Zellen)
                        {
                            if (z.Spalte.fgGefunden && !z.Spalte.fgNichtImportieren && z.fgAenderungVorhanden)
                            {
                                zaehler += 1;
                                string aenderung = string.Format(@"Bei Gebäude {0}{1} hat sich in Spalte '{2}' der Wert von '{3}' auf '{4}' geändert.", z.Gebaeude, !string.IsNullOrWhiteSpace(z.Gebaeudeteil) ? " " + z.Gebaeudeteil : "", z.Spalte.FeldAlias, z.ZellenwertUDV, z.ZellenwertExcel);
                                if (string.IsNullOrWhiteSpace(z.ZellenwertUDV) && !string.IsNullOrWhiteSpace(z.ZellenwertExcel))
                                {
                                    aenderung = string.Format(@"Bei Gebäude {0}{1} wurde der Wert in Spalte '{2}' von leer auf '{3}' geändert.", z.Gebaeude, !string.IsNullOrWhiteSpace(z.Gebaeudeteil) ? " " + z.Gebaeudeteil : "", z.Spalte.FeldAlias, z.ZellenwertExcel);
                                }
                                else if (!string.IsNullOrWhiteSpace(z.ZellenwertUDV) && string.IsNullOrWhiteSpace(z.ZellenwertExcel))
                                {
                                    aenderung = string.Format(@"Bei Gebäude {0}{1} wurde der Wert in Spalte '{2}' von '{3}' auf leer geändert.", z.Gebaeude, !string.IsNullOrWhiteSpace(z.Gebaeudeteil) ? " " + z.Gebaeudeteil : "", z.Spalte.FeldAlias, z.ZellenwertUDV);
                                }

                                // The text is cut to 3500 characters before it is escaped, so
                                // doubled quotes can make the stored text a little longer.
                                if (aenderung.Length > 3500)
                                {
                                    aenderung = aenderung.Substring(0, 3500);
                                }

                                string sql2 = string.Format(@"INSERT INTO T_GEBAEUDE_BETREUUNG_IMP_LOG (ID_IMP,NUMMER,AENDERUNGEN) VALUES({0}, {1}, {2})",
                                    "'" + newGuid + "'", zaehler, "'" + SQLStringAusString(aenderung) + "'");
                                if (!SQLAusfuehren(sql2, false))
                                {
                                    m_tbProtokoll.AppendText(string.Format("Fehler beim Schreiben der Änderung! SQL: {0}", sql2) + Environment.NewLine);
                                }

                                if (m_fgVersionSchreiben)
                                {
                                    // NUMMER comes from a subquery as the highest number plus one,
                                    // starting at 1, and ID_PERSON_AENDERUNG is the literal
                                    // 'IMPORT'.
                                    string sql3 = string.Format(@"INSERT INTO T_GEBAEUDE_BEARBEITUNG_VERSION (NUMMER,DATUM,AENDERUNGEN,ID_PERSON_AENDERUNG,BEMERKUNGEN) VALUES((SELECT COALESCE(MAX(NUMMER) + 1, 1) AS NUMMER FROM T_GEBAEUDE_BEARBEITUNG_VERSION), {0}, {1}, '{2}', {3})",
                                        string.Format(@"TO_DATE('{0}', 'DD.MM.YYYY')", date),
                                        "'" + SQLStringAusString(aenderung) + "'",
                                        "IMPORT",
                                        "'Automatisch durch Import eingefügt!'");
                                    if (!SQLAusfuehren(sql3, false))
                                    {
                                        m_tbProtokoll.AppendText(string.Format("Fehler beim Schreiben der Version! SQL: {0}", sql3) + Environment.NewLine);
                                    }
                                }



                            }
                        }
                    }
                }
            }

        




            // Dokumenteneintrag hinzufügen
            if (File.Exists(m_LogDatei))
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(m_LogDatei);

                string sqlDoku = string.Format(@"INSERT INTO T_Dokumente (DateiName,UDVTabId,UDVBezeichnerPfad) VALUES({0},{1},{2})",
                    "'" + SQLStringAusString(fi.Name) + "'", "'Gebäudeverwaltung > Gebäude > Betreuung > Import'", 
                    "'" + @"[Gebäudebetreuung-Import: " + date + ";" + time + "]" + "'");
                if (!DokuSQLAusfuehren(sqlDoku, false))
                {
                    m_tbProtokoll.AppendText(string.Format("Fehler beim Schreiben des Dokumenteneintrags! SQL: {0}", sqlDoku) + Environment.NewLine);
                    return;
                }

                // LogDatei kopieren
                string quelle = m_LogDatei;
                string ziel = Path.Combine(m_FormHaupt.m_DokuVwgOrdner, fi.Name);
                try
                {
                    System.IO.File.Copy(quelle, ziel, true);
                }
                catch (Exception ex)
                {
                    m_tbProtokoll.AppendText(string.Format("Fehler beim Kopieren der Logdatei! Ausnahme:" + "\r\n\r\n{0}\r\n", ex.ToString()) + Environment.NewLine);
                    return;
                }


            }

        }


        /// <summary>
        /// Closes the workbook connection and asks for the log to be shown when an error occurred.
        /// The log is closed before SchreibeProtokoll copies its file. Notepad opens at most once
        /// per run, and the main form reloads its table so imported values become visible.
        /// </summary>
        private void OeffneLog()
        {
            if (!(m_ExcelDB is null))
            {
                m_ExcelDB.Schliessen();
            }

            if (m_fgFehlerAufgetreten)
            {
                m_fgZeigeLog = true;
            }

            if (!(m_Log is null))
            {
                m_Log.Schliessen();
            }

            SchreibeProtokoll();

            if (!(m_Log is null) && m_fgZeigeLog && !m_fgLogAngezeigt)
            {
                m_fgLogAngezeigt = true;
                Process.Start("notepad.exe", m_LogDatei);
            }

            // Tabelle neu einlesen
            m_FormHaupt.cmTabelleNeuLaden(null, null);
        }

        /// <summary>
        /// One column description is used three ways: as a configured UDV field, as a grid column
        /// and as a workbook column. SpaltenindexExcel and SpaltenindexDataGrid link a workbook
        /// column with a grid column and stay -1 until a title matches. FeldAliasAlternativ may be
        /// a list shared with other entries.
        /// </summary>
        public class UDVSpalte
        {
            public string FeldAlias;
            public string FeldName;
            public string FeldTyp;
            public string FeldGruppe;
            public Int64 FeldIndex;
            public bool editierbar;
            public bool sichtbar;
            public string Auswahl_SQL;
            public string Referenz_SQL;
            public List<string> FeldAliasAlternativ;
            public bool fgGefunden;
            public bool fgNichtImportieren;
            public int SpaltenindexExcel;
            public int SpaltenindexDataGrid;
            public List<Person> NichtVorhandenePersonen;
            

            public UDVSpalte()
            {
                FeldAliasAlternativ = new List<string>();
                fgGefunden = false;
                fgNichtImportieren = false;
                SpaltenindexExcel = -1;
                SpaltenindexDataGrid = -1;
                NichtVorhandenePersonen = new List<Person>();
            }
        }

        /// <summary>
        /// Name holds the raw cell text until resolution replaces it with the full name from
        /// m_Personen. An empty Id means the person was not resolved, and SQLsErstellen writes no
        /// row for it. Anzahl is the number of persons with the same full name.
        /// </summary>
        public class Person
        {
            public string Name;
            public string Vorname;
            public string Nachname;
            public string Id;
            public string Kennung;
            public string ZusatzInfoPrae;
            public string ZusatzInfoPost;
            public int Anzahl;

            /// <summary>
            /// All strings start empty rather than null, because the comparisons and Replace calls
            /// in ErmittleDaten work on them directly.
            /// </summary>
            public Person()
            {
                Name = "";
                Vorname = "";
                Nachname = "";
                Id = "";
                Kennung = "";
                ZusatzInfoPrae = "";
                ZusatzInfoPost = "";
                Anzahl = 0;
            }

            public Person(string name)
            {
                Name = name;
                Vorname = "";
                Nachname = "";
                Id = "";
                Kennung = "";
                ZusatzInfoPrae = "";
                ZusatzInfoPost = "";
                Anzahl = 0;
            }
        }

        /// <summary>
        /// IdBetreuung is the record's ID_GUID that every UPDATE, DELETE and INSERT refers to; the
        /// other three fields are what GibBetreuung matches on.
        /// </summary>
        public class Gebaeudebetreuung
        {
            public string IdBetreuung;
            public string GebaeudeId;
            public string Gebaeude;
            public string Gebaeudeteil;
            

            public Gebaeudebetreuung()
            {
            }
        }

        /// <summary>
        /// Holds one workbook value next to the matching UDV value of the paired grid row. The
        /// Referenzwert fields hold keys for reference columns, and the person lists hold the names
        /// split on '/'. ZellenwertUDV stays null unless the row and the column were both matched.
        /// </summary>
        public class ExcelZelle
        {
            public UDVSpalte Spalte;
            public Gebaeudebetreuung Betreuung;
            public string ZellenwertExcel;
            public string ZellenwertUDV;
            public string ReferenzwertExcel;
            public string ReferenzwertUDV;

            public string GebaeudeId;
            public string Gebaeude;
            public string Gebaeudeteil;

            public bool fgAenderungVorhanden;

            public List<Person> PersonenExcel;
            public List<Person> PersonenUDV;
            

            public ExcelZelle()
            {
            }
        }

        /// <summary>
        /// GebaeudeExcel and GebaeudeteilExcel are the cleaned key texts used for pairing and in
        /// messages. fgGebaeudeGefunden is true only when a grid row and a care record were both
        /// found.
        /// </summary>
        public class ExcelZeile
        {
            public string GebaeudeExcel;
            public string GebaeudeteilExcel;
            public Gebaeudebetreuung Betreuung;
            public bool fgGebaeudeGefunden;
            public List<ExcelZelle> Zellen;

            public ExcelZeile()
            {
                GebaeudeExcel = "";
                GebaeudeteilExcel = "";
                fgGebaeudeGefunden = false;
                Zellen = new List<ExcelZelle>();
            }
        }




    }
}
