/*
 * Copies the definition of one or several tables from the main form's parameter database into the
 * same database or into an external Access file. Ausfuehren checks the mode and the grid selection
 * and picks the target connection. For a single table it then loads every source row that carries
 * the table id through HoleAccessTabellen, and it opens a non-modal dialog. The OK handler runs
 * TabelleKopieren for each table: the main table row goes first, then the checked sub-tables, then
 * the field conditions, which are re-linked by field name to the new field ids in the target.
 * Every stage turns its rows into INSERT statements in the shared m_SQLs buffer, and
 * SQLsAusfuehren runs them in one transaction on m_ZielDB. However the dialog closes, the window
 * position is written, the log is closed and shown in Notepad if a problem was flagged, and an
 * external target is closed.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SYVELIO;
using syneVo;
using syneVo.Properties;
using StringVerschluesselung;

namespace QuataNia
{
    /// <summary>
    /// Keeps the whole copy run in instance fields. Ausfuehren fills the selection, the source rows
    /// and the target, and the button handlers of the dialog read them later. Ausfuehren therefore
    /// has to run before the dialog can do anything.
    /// </summary>
    public class TabellendefinitionKopieren
    {
        /// <summary>
        /// Per-table counter for generated integer keys. m_MaxId holds the last id handed out for
        /// m_Tabelle in the target, and AktuelleId raises it by one for each further row of that
        /// table.
        /// </summary>
        public class MaxTabellenId
        {
            public string m_Tabelle;
            public int m_MaxId;

            public MaxTabellenId(string Tabelle, int MaxId)
            {
                m_Tabelle = Tabelle;
                m_MaxId = MaxId;
            }
        }

        /// <summary>
        /// Names, for one table, the column that carries the table id when that column is not
        /// called TabellenId. HoleAccessTabellen uses these entries to pick tables and build their
        /// WHERE clauses. InsertSQLsErstellen uses them to find the column whose value becomes the
        /// new id.
        /// </summary>
        public class AccessTabelleIdFeld
        {
            public string m_AccessTabelle;
            public string m_UDVTabellenIdFeld;

            public AccessTabelleIdFeld(string AccessTabelle, string UDVTabellenIdFeld)
            {
                m_AccessTabelle = AccessTabelle;
                m_UDVTabellenIdFeld = UDVTabellenIdFeld;
            }
        }

        /// <summary>
        /// One field condition read from the source. The two field names come from the source
        /// database. The two ids are filled later by ErmittleFeldIds with the ids of the copied
        /// fields in the target. Every member starts as an empty string, so a value that is never
        /// set stays empty.
        /// </summary>
        public class Feldbedingung
        {
            public string m_FeldName;
            public string m_FeldId;
            public string m_ZielFeldName;
            public string m_ZielFeldId;
            public string m_BedingungId;
            public string m_Art;
            public string m_Beschreibung;
            public string m_Bemerkungen;

            public Feldbedingung()
            {
                m_FeldName = "";
                m_FeldId = "";
                m_ZielFeldName = "";
                m_ZielFeldId = "";
                m_BedingungId = "";
                m_Art = "";
                m_Beschreibung = "";
                m_Bemerkungen = "";
            }
        }

        /// <summary>
        /// A field name of the copied table and, after HoleZielFeldIds, its id in the target
        /// database; the id stays empty when no match was found.
        /// </summary>
        public class Feld
        {
            public string m_FeldName;
            public string m_FeldId;

            public Feld()
            {
                m_FeldName = "";
                m_FeldId = "";
            }
        }

        private FormHaupt m_FormHaupt;
        private Log m_Log;
        /// <summary>
        /// Log path in the temp folder. The start time down to the second, with each part padded to
        /// two digits, is part of the name, so each run writes its own file.
        /// </summary>
        private string m_LogDatei;
        /// <summary>
        /// Set by every step that logs a warning or an error; when it is set, the log is opened in
        /// Notepad at the end.
        /// </summary>
        private bool m_fgZeigeLog;
        /// <summary>
        /// Stops Notepad from opening twice. Closing the form runs FormTabelleKopieren_Close, and
        /// its log tail is repeated by Beenden and btnOK_Click.
        /// </summary>
        private bool m_fgLogAngezeigt;
        /// <summary>
        /// Id of the table being copied in the source. In multi-table mode btnOK_Click overwrites
        /// it for each selected row.
        /// </summary>
        private string m_TabellenId;
        /// <summary>
        /// Id the copy gets in the target. The user types it when one table is copied; with several
        /// tables it equals m_TabellenId.
        /// </summary>
        private string m_TabellenIdNeu;
        /// <summary>
        /// Source tables holding rows for the current table id; T_Sachdaten_Tabellen is always the
        /// first entry.
        /// </summary>
        private List<string> m_AccessTabellen;
        /// <summary>
        /// Source rows per table, kept only for tables where the filter found at least one row;
        /// each DataTable is named after its source table.
        /// </summary>
        private DataSet m_ds;
        /// <summary>
        /// Index of the grid column 'Id'. Ausfuehren finds it once, and every selected row is read
        /// with it.
        /// </summary>
        private int m_iSpalteId;
        private DataGridViewSelectedRowCollection m_zeilen;
        /// <summary>
        /// Comes from the general parameter 'UDV Tabelle kopieren &gt; Ids erzeugen'. When true,
        /// InsertSQLsErstellen always writes generated key values for sub-tables.
        /// </summary>
        private bool m_fgIdsErzeugen;
        /// <summary>
        /// True when the target is a separately opened .mdb. Then MutterId and Datenquelle are
        /// checked against the target, and m_ZielDB is closed at the end.
        /// </summary>
        private bool m_fgExterneDB;
        /// <summary>
        /// Set when more than one row is selected and never cleared. It forces an external target
        /// and a dialog without an id field or checkboxes.
        /// </summary>
        private bool m_fgMehrereTabellen;
        private string m_ErsetzungVon;
        private string m_ErsetzungMit;
        /// <summary>
        /// Target connection. It is the main form's parameter database unless Ausfuehren opened an
        /// external .mdb.
        /// </summary>
        private DB m_ZielDB;
        /// <summary>
        /// Statement buffer shared by InsertSQLsErstellen, FeldbedingungenSQLsErstellen and
        /// SQLsAusfuehren. Each builder clears it first, so the statements of one table must run
        /// before the next table is built.
        /// </summary>
        private List<string> m_SQLs;
        /// <summary>
        /// Cache for AktuelleId, emptied at the start of every TabelleKopieren call.
        /// </summary>
        private List<MaxTabellenId> m_MaxTabellenIds;
        private List<AccessTabelleIdFeld> m_IdFeldnamen;
        private List<Feldbedingung> m_Feldbedingungen;
        private List<Feld> m_Felder;
        private Form m_FormTabelleKopieren;
        private GroupBox m_Parameter;
        private Label m_lblTabellenId;
        private TextBox m_tbTabellenId;
        private Label m_lblErsetzungVon;
        private TextBox m_tbErsetzungVon;
        private Label m_lblErsetzungMit;
        private TextBox m_tbErsetzungMit;
        private GroupBox m_Einrichtung;
        /// <summary>
        /// Checkboxes of the optional sub-tables, in the order of m_AccessTabellen; TabelleKopieren
        /// copies only the checked ones.
        /// </summary>
        private List<CheckBox> m_Struktur;
        /// <summary>
        /// Created on every HoleAccessTabellen run, so TabelleKopieren can always read it. It is
        /// shown and checked only when the table has field conditions.
        /// </summary>
        private CheckBox m_cbFeldbedingungen;
        private Button m_btnOK;
        private Button m_btnAbbrechen;
        private PictureBox m_Logo;

        #region Initialisierung

        public TabellendefinitionKopieren(FormHaupt FormHauptEin)
        {
            m_LogDatei = Path.Combine(Path.GetTempPath(), String.Format("TabellendefinitionKopieren_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
            m_Log = new Log(m_LogDatei, Log.Stufe.Info);
            m_FormHaupt = FormHauptEin;
            // The target defaults to the source connection; Ausfuehren replaces it when an
            // external database is chosen.
            m_ZielDB = m_FormHaupt.m_DBPara;
            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;

            m_fgExterneDB = false;
            m_fgMehrereTabellen = false;

            m_fgIdsErzeugen = false;
            // m_Log and m_FormHaupt are assigned above because GibParaIdsErzeugen uses both; its
            // result is not checked.
            GibParaIdsErzeugen();

            // Only these two tables name their table-id column differently; every other table is
            // matched through a column called TabellenId.
            m_IdFeldnamen = new List<AccessTabelleIdFeld>();
            m_IdFeldnamen.Add(new AccessTabelleIdFeld("T_Sachdaten_Tabellen", "Id"));
            m_IdFeldnamen.Add(new AccessTabelleIdFeld("T_Untertabellen_Referenzen", "Id_Muttertabelle"));
        }

        #endregion Initialisierung

        public bool Ausfuehren()
        {
            // Outside write mode only the message is shown, and true is returned although nothing
            // is done.
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }
            // Only selected grid rows count; each one stands for one table definition.
            m_zeilen = m_FormHaupt.m_DataGrid.SelectedRows;
            if (m_zeilen.Count < 1)
            {
                MeldungsFenster.Zeigen("Bitte wählen Sie mindestens eine Tabelle!");
                return false;
            }
            if (m_zeilen.Count > 1)
            {
                m_fgMehrereTabellen = true;
            }
            // A single table may go to the same database under a new id or to an external file;
            // the question's default button is No.
            if (!m_fgMehrereTabellen)
            {
                if (MessageBox.Show(String.Format("Soll die Tabelle in eine externe Datenbank kopiert werden"), "Tabelle kopieren", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    m_fgExterneDB = true;
                }
            }
            else
            {
                // Several tables keep their ids in btnOK_Click, so they can only be copied into
                // another database.
                m_fgExterneDB = true;
            }
            if (m_fgExterneDB)
            {
                string sMdbPfad = "";
                // Only an existing .mdb can be picked. Program builds its connection string from
                // the program path and the chosen file, and a failed connection ends the run with
                // false.
                OpenFileDialog dlg_OpenFile = new OpenFileDialog();
                dlg_OpenFile.CheckFileExists = true;
                dlg_OpenFile.Multiselect = false;
                dlg_OpenFile.Title = "Wählen Sie die externe Datenbank";
                dlg_OpenFile.Filter = "Access-Dateien (*.mdb)|*.mdb";
                if (dlg_OpenFile.ShowDialog() == DialogResult.OK)
                {
                    sMdbPfad = dlg_OpenFile.FileName;
                    m_ZielDB = new DB();
                    // Turned off for the external connection; SQLsAusfuehren switches it again
                    // around its transactions.
                    m_ZielDB.FehlerMeldungAusgeben = false;
                    string sVerbindungsString = Program.GibVerbindungsStringParameterMdb(Program.ProgPfad, sMdbPfad);
                    if (!m_ZielDB.Verbinden(sVerbindungsString))
                    {
                        MeldungsFenster.Zeigen("Verbindung zu externer Datenbank fehlgeschlagen!");
                        return false;
                    }
                }
                else
                {
                    MeldungsFenster.Zeigen("Keine Datei gewählt!");
                    return false;
                }
            }

            m_iSpalteId = Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Id", true);
            // -1 means the grid has no 'Id' column, so no table id can be read from the selected
            // rows.
            if (m_iSpalteId == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'Id' nicht finden!");
                return false;
            }
            // For one table the source rows are loaded now, because the dialog needs their
            // checkboxes. For several tables btnOK_Click loads each table in turn, and the dialog
            // shows no checkboxes.
            if (!m_fgMehrereTabellen)
            {
                // This branch has exactly one selected row; its Id cell is trimmed before it is
                // used in SQL filters.
                m_TabellenId = m_zeilen[0].Cells[m_iSpalteId].Value.ToString().Trim();
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Eintrag, String.Format("Tabelle '{0}'", m_TabellenId));
                }
                if (!HoleAccessTabellen())
                {
                    MeldungsFenster.Zeigen("Fehler beim Lesen der Access Tabellen!");
                    return false;
                }
                if (!FormKopierenAufbauen())
                {
                    MeldungsFenster.Zeigen("Fehler beim Aufbauen der Form!");
                    return false;
                }
            }
            else
            {
                if (!FormKopierenAufbauen())
                {
                    MeldungsFenster.Zeigen("Fehler beim Aufbauen der Form!");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Liest allgemeine Parameter
        /// </summary>
        private bool GibParaIdsErzeugen()
        {
            // The full parameter name is 'UDV Tabelle kopieren > Ids erzeugen'. A missing
            // parameter is only logged as a warning and does not stop the copy.
            string sParameter = "Ids erzeugen";
            string sParameterWert = "";
            if (!m_FormHaupt.GibParAllg("UDV Tabelle kopieren > " + sParameter, ref sParameterWert, false))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Warnung, String.Format("Der folgende allgemeinen Parameter existiert nicht:\t{0}", "UDV Tabelle kopieren > " + sParameter));
                }
            }
            // Accepted as true after trimming: '1', and 'ja' or 'true' in any case. Any other
            // value leaves m_fgIdsErzeugen as it was.
            if (sParameterWert.Trim() == "1" || sParameterWert.Trim().ToUpper() == "JA" || sParameterWert.Trim().ToUpper() == "TRUE")
            {
                m_fgIdsErzeugen = true;
            }

            // Always returns true.
            return true;
        }

        /// <summary>
        /// Holt die Access Tabellen aus der Datenbank
        /// </summary>
        /// <returns></returns>
        private bool HoleAccessTabellen()
        {

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Eintrag, String.Format("Tabelle '{0}': Beginne ACCESS Tabellen holen.", m_TabellenId));
            }

            // All three collections are rebuilt here, so in multi-table mode each table starts
            // with its own lists and checkboxes.
            m_ds = new DataSet("AccessTabellen");
            m_AccessTabellen = new List<string>();
            m_Struktur = new List<CheckBox>();

            // Reads the table list of the source connection; in the OLE DB 'Tables' schema, column
            // 2 is TABLE_NAME.
            DataTable dtTabellenBeschreibung = m_FormHaupt.m_DBPara.Verbindung.GetSchema("Tables");
            // Added first so that the main table leads the list; the Contains check below keeps it
            // from being added a second time.
            m_AccessTabellen.Add("T_Sachdaten_Tabellen");

            foreach (DataRow row in dtTabellenBeschreibung.Rows)
            {
                string sTableName = row[2].ToString();
                // 'where 1 = 2' returns no rows, only the result schema, so the columns of every
                // table can be listed without reading data.
                string sSQL = String.Format("select * from `{0}` where 1 = 2", sTableName);
                try
                {
                    OleDbCommand cmd = new OleDbCommand(sSQL, m_FormHaupt.m_DBPara.Verbindung);
                    OleDbDataReader rdr = cmd.ExecuteReader();
                    DataTable dt = rdr.GetSchemaTable();
                    rdr.Close();
                    cmd.Dispose();

                    foreach (DataRow column in dt.Rows)
                    {
                        // Column 0 of the schema table holds the column name.
                        string sColumnName = column[0].ToString();

                        foreach (AccessTabelleIdFeld atif in m_IdFeldnamen)
                        {
                            // A table qualifies through its mapped id column, for example
                            // T_Untertabellen_Referenzen through Id_Muttertabelle, or through any
                            // column named TabellenId. The first match ends the inner loop.
                            if ((sTableName == atif.m_AccessTabelle && sColumnName == atif.m_UDVTabellenIdFeld) || sColumnName == "TabellenId")
                            {
                                if (m_AccessTabellen.Contains(sTableName))
                                {
                                    break;
                                }
                                m_AccessTabellen.Add(sTableName);
                                break;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    //Access Sonderfelder können nicht abgefragt werden
                    if (sTableName != "MSysACEs" && sTableName != "MSysNavPaneGroupCategories" && sTableName != "MSysNavPaneGroups" && sTableName != "MSysNavPaneGroupToObjects" && sTableName != "MSysNavPaneObjectIDs" && sTableName != "MSysObjects" && sTableName != "MSysQueries" && sTableName != "MSysRelationships")
                    {
                        // Other tables that cannot be read are logged and flag the log for
                        // display, and the scan continues with the next table.
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("Tabelle '{0}': Auf folgende Tabelle konnte nicht zugegriffen werden: {1}", m_TabellenId, sTableName));
                        }
                        m_fgZeigeLog = true;
                    }
                }
            }

            // Tables are read in the order of m_AccessTabellen, which is also the order of their
            // checkboxes and of their copying.
            foreach (string sTable in m_AccessTabellen)
            {
                // The default filter is TabellenId; the loop below switches to the mapped column
                // for the two listed tables. Single quotes in the id are doubled for the SQL
                // literal.
                string sSQL = String.Format("select * from `{0}` where `TabellenId` = '{1}'", sTable, m_TabellenId.Replace("'", "''"));
                foreach (AccessTabelleIdFeld atif in m_IdFeldnamen)
                {
                    if (atif.m_AccessTabelle == sTable)
                    {
                        sSQL = String.Format("select * from `{0}` where `{1}` = '{2}'", sTable, atif.m_UDVTabellenIdFeld, m_TabellenId.Replace("'", "''"));
                        break;
                    }
                }

                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Eintrag, String.Format("Tabelle '{0}': SQL: {1}", m_TabellenId, sSQL));
                }
                DataTable dt = new DataTable(sTable);
                OleDbDataAdapter oleDA = new OleDbDataAdapter(new OleDbCommand(sSQL, m_FormHaupt.m_DBPara.Verbindung));
                try
                {
                    // FillSchema with SchemaType.Source brings in the primary key and
                    // AutoIncrement settings of the source. InsertSQLsErstellen needs them to
                    // decide whether key values are written.
                    oleDA.FillSchema(dt, SchemaType.Source);
                    oleDA.Fill(dt);
                }
                catch (Exception ex)
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("Tabelle '{0}': Tabellen konnten nicht geladen werden!\r\n\r\nAusnahme:\r\n\r\n{1}", m_TabellenId, ex.ToString()));
                    }
                    // After a failure dt holds only what was read before it, and an empty dt is
                    // skipped below.
                    m_fgZeigeLog = true;
                }

                // Tables without rows for this id are neither copied nor offered as options.
                if (dt.Rows.Count > 0)
                {
                    m_ds.Tables.Add(dt);

                    // The main table is always copied, so it gets no checkbox.
                    if (dt.TableName != "T_Sachdaten_Tabellen")
                    {
                        CheckBox cb = new CheckBox();
                        cb.Name = "cb" + dt.TableName;
                        cb.Text = dt.TableName;
                        cb.Checked = true;
                        m_Struktur.Add(cb);
                    }
                }
            }

            m_cbFeldbedingungen = new CheckBox();
            m_cbFeldbedingungen.Name = "cbT_Vwg_App_Feldbedingungen_Zuordnung";
            m_cbFeldbedingungen.Text = "T_Vwg_App_Feldbedingungen_Zuordnung";
            m_cbFeldbedingungen.Checked = false;

            // The count decides whether the option appears. With no conditions the box stays
            // unchecked, and TabelleKopieren skips that stage.
            if (HoleAnzahlFeldbedingungen(m_TabellenId) > 0)
            {
                m_cbFeldbedingungen.Checked = true;
                m_Struktur.Add(m_cbFeldbedingungen);
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Eintrag, String.Format("Tabelle '{0}': Ende ACCESS Tabellen holen.", m_TabellenId));
            }

            return true;
        }

        /// <summary>
        /// Kopiere Tabellendefinition
        /// </summary>
        /// <returns></returns>
        private bool TabelleKopieren()
        {
            // Cleared on every call, so AktuelleId reads a fresh maximum from the target for each
            // table copy, including rows that earlier copies committed.
            if (m_MaxTabellenIds != null)
            {
                m_MaxTabellenIds.Clear();
            }
            else
            {
                m_MaxTabellenIds = new List<MaxTabellenId>();
            }
            // The main table row goes first in its own transaction. Sub-tables and field
            // conditions follow in further transactions, so a later failure leaves everything
            // committed before it in place.
            foreach (DataTable dt in m_ds.Tables)
            {
                if (dt.TableName == "T_Sachdaten_Tabellen")
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Eintrag, String.Format("Tabelle '{0}': {1}", m_TabellenId, dt.TableName));
                    }
                    if (!InsertSQLsErstellen(dt))
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("Tabelle '{0}': {1}: Fehler beim Erstellen der Insert SQLs!", m_TabellenId, dt.TableName));
                        }
                        m_fgZeigeLog = true;
                        break;
                    }
                    if (!SQLsAusfuehren())
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("Tabelle '{0}': {1}: Fehler beim Ausführen der Insert SQLs!", m_TabellenId, dt.TableName));
                        }
                        m_fgZeigeLog = true;
                        // Only a failed insert of the main table makes the method return false.
                        // Failures further down are logged, and the method still returns true.
                        return false;
                    }
                    break;
                }
            }
            // Each checked box is matched to its DataTable through the 'cb' name prefix. When a
            // table fails, it is logged and the loop moves on to the next box.
            foreach (CheckBox cb in m_Struktur)
            {
                if (cb.Checked)
                {
                    foreach (DataTable dt in m_ds.Tables)
                    {
                        if (dt.TableName != "T_Sachdaten_Tabellen")
                        {
                            if (cb.Name == "cb" + dt.TableName)
                            {
                                if (m_Log != null)
                                {
                                    m_Log.Eintrag(Log.Wichtigkeit.Eintrag, String.Format("Tabelle '{0}': {1}", m_TabellenId, dt.TableName));
                                }
                                if (!InsertSQLsErstellen(dt))
                                {
                                    if (m_Log != null)
                                    {
                                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("Tabelle '{0}': {1}: Fehler beim Erstellen der Insert SQLs!", m_TabellenId, dt.TableName));
                                    }
                                    m_fgZeigeLog = true;
                                    break;
                                }
                                if (!SQLsAusfuehren())
                                {
                                    if (m_Log != null)
                                    {
                                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("Tabelle '{0}': {1}: Fehler beim Ausführen der Insert SQLs!", m_TabellenId, dt.TableName));
                                    }
                                    m_fgZeigeLog = true;
                                    break;
                                }
                                break;
                            }
                        }
                    }
                }
            }
            //Feldbedingungen
            if (m_cbFeldbedingungen.Checked)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Eintrag, String.Format("Tabelle '{0}': {1}", m_TabellenId, "T_Vwg_App_Feldbedingungen_Zuordnung"));
                }
                // Runs after the sub-tables because HoleZielFeldIds looks up the copied
                // T_Sachdaten_Felder rows in the target by name and new table id. In the else-if
                // chain each step runs only when the previous one succeeded, so any failure skips
                // the insert.
                if (!HoleFeldbedingungen())
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("Tabelle '{0}': {1}: Fehler beim Holen der Feldbedingungen!", m_TabellenId, "T_Vwg_App_Feldbedingungen_Zuordnung"));
                    }
                    m_fgZeigeLog = true;
                }
                else if (!HoleQuellFelder())
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("Tabelle '{0}': {1}: Fehler beim Holen der Felder!", m_TabellenId, "T_Vwg_App_Feldbedingungen_Zuordnung"));
                    }
                    m_fgZeigeLog = true;
                }
                else if (!HoleZielFeldIds())
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("Tabelle '{0}': {1}: Fehler beim Holen der FeldIds!", m_TabellenId, "T_Vwg_App_Feldbedingungen_Zuordnung"));
                    }
                    m_fgZeigeLog = true;
                }
                else if (!ErmittleFeldIds())
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("Tabelle '{0}': {1}: Es konnten nicht alle FeldIds ermittelt werden!", m_TabellenId, "T_Vwg_App_Feldbedingungen_Zuordnung"));
                    }
                    m_fgZeigeLog = true;
                }
                else if (!FeldbedingungenSQLsErstellen())
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("Tabelle '{0}': {1}: Es konnten nicht alle FeldIds ermittelt werden!", m_TabellenId, "T_Vwg_App_Feldbedingungen_Zuordnung"));
                    }
                    m_fgZeigeLog = true;
                }
                else if (!SQLsAusfuehren())
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("Tabelle '{0}': {1}: Fehler beim Ausführen der Insert SQLs!", m_TabellenId, "T_Vwg_App_Feldbedingungen_Zuordnung"));
                    }
                    m_fgZeigeLog = true;
                }
            }

            return true;
        }


        /// <summary>
        /// Holt die Feldbedingungen aus der Quelldatenbank
        /// </summary>
        /// <returns></returns>
        private bool HoleFeldbedingungen()
        {


            // The WHERE on f.TabellenId keeps only conditions whose source field belongs to this
            // table; the target field of a condition may belong to any table.
            m_Feldbedingungen = new List<Feldbedingung>();

            //Select
            string sSQL = String.Format(@"
SELECT
f.FeldName,
f_ziel.FeldName AS ZielFeldName,
z.BedingungId,
z.Art,
z.Beschreibung,
z.Bemerkungen
FROM
((T_Vwg_App_Feldbedingungen_Zuordnung z
LEFT JOIN T_Sachdaten_Felder f ON f.Id = z.FeldId)
LEFT JOIN T_Sachdaten_Felder f_ziel ON f_ziel.Id = z.ZielFeldId)
WHERE
f.TabellenId = '{0}'
ORDER BY
1, 2
", m_TabellenId.Replace("'", "''"));

            //SQL abschicken
            if (!m_FormHaupt.m_DBPara.SQLAbfrage(sSQL))
            {
                // A failed query closes the reader and returns false. A result without rows
                // returns true with an empty list, which later produces no statements.
                m_FormHaupt.m_DBPara.Reader.Close();
                return false;
            }
            if (!m_FormHaupt.m_DBPara.Reader.HasRows)
            {
                m_FormHaupt.m_DBPara.Reader.Close();
                return true;
            }

            //Leere Tabelle befüllen
            while (m_FormHaupt.m_DBPara.Reader.Read())
            {
                Feldbedingung fb = new Feldbedingung();

                // Nulls from the LEFT JOINs, such as a target field without a matching row, become
                // empty strings through ToString.
                fb.m_FeldName = m_FormHaupt.m_DBPara.Reader["FeldName"].ToString();
                fb.m_ZielFeldName = m_FormHaupt.m_DBPara.Reader["ZielFeldName"].ToString();
                fb.m_BedingungId = m_FormHaupt.m_DBPara.Reader["BedingungId"].ToString();
                fb.m_Art = m_FormHaupt.m_DBPara.Reader["Art"].ToString();
                fb.m_Beschreibung = m_FormHaupt.m_DBPara.Reader["Beschreibung"].ToString();
                fb.m_Bemerkungen = m_FormHaupt.m_DBPara.Reader["Bemerkungen"].ToString();

                m_Feldbedingungen.Add(fb);
            }

            //Reader freigeben
            m_FormHaupt.m_DBPara.Reader.Close();

            return true;

        }

        /// <summary>
        /// Holt die Felder aus der Quelldatenbank
        /// </summary>
        /// <returns></returns>
        private bool HoleQuellFelder()
        {


            // Collects every field name of this table that appears as the source or the target of
            // a condition. Both halves filter on f.TabellenId, so a target field of another table
            // is not collected, and UNION drops duplicates.
            m_Felder = new List<Feld>();

            //Select
            string sSQL = String.Format(@"
SELECT DISTINCT
f.FeldName
FROM
T_Vwg_App_Feldbedingungen_Zuordnung z
LEFT JOIN T_Sachdaten_Felder f ON f.Id = z.FeldId
WHERE
f.TabellenId = '{0}'

UNION

SELECT DISTINCT
f.FeldName
FROM
T_Vwg_App_Feldbedingungen_Zuordnung z
LEFT JOIN T_Sachdaten_Felder f ON f.Id = z.ZielFeldId
WHERE
f.TabellenId = '{0}'

ORDER BY
1
", m_TabellenId.Replace("'", "''"));

            //SQL abschicken
            if (!m_FormHaupt.m_DBPara.SQLAbfrage(sSQL))
            {
                m_FormHaupt.m_DBPara.Reader.Close();
                return false;
            }
            if (!m_FormHaupt.m_DBPara.Reader.HasRows)
            {
                m_FormHaupt.m_DBPara.Reader.Close();
                return true;
            }

            //Leere Tabelle befüllen
            while (m_FormHaupt.m_DBPara.Reader.Read())
            {
                Feld f = new Feld();

                f.m_FeldName = m_FormHaupt.m_DBPara.Reader["FeldName"].ToString();

                m_Felder.Add(f);
            }

            //Reader freigeben
            m_FormHaupt.m_DBPara.Reader.Close();

            return true;

        }

        /// <summary>
        /// Holt die Ids der Felder aus der Zieldatenbank
        /// </summary>
        /// <returns></returns>
        private bool HoleZielFeldIds()
        {
            // Needs m_TabellenIdNeu and the already copied T_Sachdaten_Felder rows in m_ZielDB;
            // the names come from HoleQuellFelder.
            foreach (Feld f in m_Felder)
            {
                //Select
                string sSQL = String.Format(@"SELECT Id FROM T_Sachdaten_Felder WHERE FeldName = '{0}' AND TabellenId = '{1}'", f.m_FeldName.Replace("'", "''"), m_TabellenIdNeu.Replace("'", "''"));

                //SQL abschicken
                if (!m_ZielDB.SQLAbfrage(sSQL))
                {
                    m_ZielDB.Reader.Close();
                    return false;
                }
                if (!m_ZielDB.Reader.HasRows)
                {
                    m_ZielDB.Reader.Close();
                    return true;
                }

                while (m_ZielDB.Reader.Read())
                {
                    f.m_FeldId = m_ZielDB.Reader["Id"].ToString();
                }

                //Reader freigeben
                m_ZielDB.Reader.Close();
            }

            return true;

        }

        /// <summary>
        /// Ordnet den Feldbedingungen die Ids der Felder zu
        /// </summary>
        /// <returns></returns>
        private bool ErmittleFeldIds()
        {
            // Example: a condition from field A to field B, with m_Felder A→12 and B→15, gets
            // FeldId 12 and ZielFeldId 15. If B belongs to another table it is missing from
            // m_Felder, the condition stays incomplete and false is returned, which skips the
            // whole insert.
            bool fgVollstaendig = true;
            foreach (Feldbedingung fb in m_Feldbedingungen)
            {
                bool fgFeldNameGefunden = false;
                bool fgZielFeldNameGefunden = false;
                foreach (Feld f in m_Felder)
                {
                    if (fb.m_FeldName == f.m_FeldName)
                    {
                        fb.m_FeldId = f.m_FeldId;
                        fgFeldNameGefunden = true;
                    }
                    if (fb.m_ZielFeldName == f.m_FeldName)
                    {
                        fb.m_ZielFeldId = f.m_FeldId;
                        fgZielFeldNameGefunden = true;
                    }
                    if (fgFeldNameGefunden && fgZielFeldNameGefunden)
                    {
                        break;
                    }
                }
                // Ids are still stored for the names that were found; one incomplete condition is
                // enough to return false.
                if (!fgFeldNameGefunden || !fgZielFeldNameGefunden)
                {
                    fgVollstaendig = false;
                }
            }

            return fgVollstaendig;

        }

        /// <summary>
        /// Erstellt die Insert SQLs für die Feldbedingungen
        /// </summary>
        /// <returns></returns>
        private bool FeldbedingungenSQLsErstellen()
        {
            // Reuses the shared buffer, so the statements from the previous table must already
            // have been executed; this method always returns true.
            if (m_SQLs != null)
            {
                m_SQLs.Clear();
            }
            else
            {
                m_SQLs = new List<string>();
            }

            foreach (Feldbedingung fb in m_Feldbedingungen)
            {
                // FeldId and ZielFeldId go in unquoted as numbers, and the four texts are quoted
                // with single quotes doubled. Example: ids 12 and 15 with Art x'y give
                // VALUES(12,15,…,'x''y',…).
                string sSQL = String.Format("INSERT INTO `T_Vwg_App_Feldbedingungen_Zuordnung` (`FeldId`,`ZielFeldId`,`BedingungId`,`Art`,`Beschreibung`,`Bemerkungen`) VALUES({0},{1},'{2}','{3}','{4}','{5}')"
                    , fb.m_FeldId
                    , fb.m_ZielFeldId
                    , fb.m_BedingungId.Replace("'", "''")
                    , fb.m_Art.Replace("'", "''")
                    , fb.m_Beschreibung.Replace("'", "''")
                    , fb.m_Bemerkungen.Replace("'", "''"));

                m_SQLs.Add(sSQL);
            }

            return true;

        }

        /// <summary>
        /// Erstellt die Insert SQLs für eine Tabelle
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private bool InsertSQLsErstellen(DataTable dt)
        {
            // Clearing the buffer drops the statements of the previous table, so SQLsAusfuehren
            // has to run between two calls.
            if (m_SQLs != null)
            {
                m_SQLs.Clear();
            }
            else
            {
                m_SQLs = new List<string>();
            }

            // For sub-tables, fgAutoincrement becomes true as soon as one key column is not
            // auto-increment; every key column then gets a generated value below. The main table
            // skips this because its Id column is replaced with m_TabellenIdNeu.
            bool fgAutoincrement = false;
            if (dt.TableName != "T_Sachdaten_Tabellen")
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Eintrag, String.Format("Tabelle: {0}", dt.TableName));
                }
                foreach (DataColumn dc in dt.PrimaryKey)
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Eintrag, String.Format("Schlüsselspalte: {0}", dc.ColumnName));
                    }
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Eintrag, String.Format("Autoincrement: {0}", dc.AutoIncrement));
                    }
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Eintrag, String.Format("DataType: {0}", dc.DataType));
                    }

                    if (!dc.AutoIncrement)
                    {
                        fgAutoincrement = true;
                    }
                }
            }

            // One INSERT per row. The column list and the value list are built side by side, each
            // entry followed by ', ', and the trailing separator is cut off at the end.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string sSQLStart = String.Format("INSERT INTO `{0}` (", dt.TableName);
                string sSQLEnde = String.Format("VALUES(", "");


                for (int j =0; j < dt.Columns.Count; j ++)
                {
                    // Null and empty values are left out of the statement altogether, so the
                    // target's default applies to those columns.
                    string sValue = dt.Rows[i].ItemArray[j].ToString();
                    // The type name, such as 'System.String', decides quoting in SQLWert and
                    // whether Ersetzung touches the value.
                    string sValueType = dt.Columns[j].DataType.ToString();
                    string sColumnName = dt.Columns[j].ColumnName;

                    if (!String.IsNullOrEmpty(sValue))
                    {

                        if (dt.TableName == "T_Sachdaten_Tabellen")
                        {
                            sSQLStart += String.Format("`{0}`, ", sColumnName);

                            // For T_Sachdaten_Tabellen this resolves to 'Id' through
                            // m_IdFeldnamen.
                            string sTableIdFeld = "Id";
                            foreach (AccessTabelleIdFeld atif in m_IdFeldnamen)
                            {
                                if (atif.m_AccessTabelle == dt.TableName)
                                {
                                    sTableIdFeld = atif.m_UDVTabellenIdFeld;
                                    break;
                                }
                            }

                            if (sColumnName == sTableIdFeld)
                            {
                                // The table's own id becomes the new id, written as a quoted text
                                // literal whatever the column type.
                                sSQLEnde += String.Format("{0}, ", String.Format("'{0}'", m_TabellenIdNeu.Replace("'", "''")));
                            }
                            else if (sColumnName == "MutterId" && m_fgExterneDB)
                            {
                                // In an external target a MutterId is kept only if that table id
                                // already exists there; otherwise NULL is written and a warning is
                                // logged. Within the same database the value is copied unchanged
                                // by the last branch.
                                if (IdVorhanden(sValue))
                                {
                                    sSQLEnde += String.Format("{0}, ", SQLWert(sValue, sValueType));
                                }
                                else
                                {
                                    sSQLEnde += String.Format("{0}, ", "NULL");
                                    if (m_Log != null)
                                    {
                                        m_Log.Eintrag(Log.Wichtigkeit.Warnung, String.Format("Tabelle '{0}': MutterId wurde entfernt!", m_TabellenId));
                                    }
                                    m_fgZeigeLog = true;
                                }
                            }
                            else if (sColumnName == "Datenquelle" && m_fgExterneDB)
                            {
                                // The replacement runs before the lookup, so the renamed data
                                // source is the one that must exist in the target's
                                // T_Daten_Quellen.
                                sValue = Ersetzung(sValue, m_ErsetzungVon, m_ErsetzungMit, sValueType);
                                if (DatenquelleVorhanden(sValue))
                                {
                                    sSQLEnde += String.Format("{0}, ", SQLWert(sValue, sValueType));
                                }
                                else
                                {
                                    sSQLEnde += String.Format("{0}, ", "NULL");
                                    if (m_Log != null)
                                    {
                                        m_Log.Eintrag(Log.Wichtigkeit.Warnung, String.Format("Tabelle '{0}': Datenquelle wurde entfernt!", m_TabellenId));
                                    }
                                    m_fgZeigeLog = true;
                                }
                            }
                            else
                            {
                                sValue = Ersetzung(sValue, m_ErsetzungVon, m_ErsetzungMit, sValueType);
                                sSQLEnde += String.Format("{0}, ", SQLWert(sValue, sValueType));
                            }

                        }
                        else
                        {
                            // Key columns are recognised by name in the PrimaryKey array that
                            // FillSchema filled.
                            bool fgIstPrimaryKey = false;
                            foreach (DataColumn dc in dt.PrimaryKey)
                            {
                                if (sColumnName == dc.ColumnName)
                                {
                                    fgIstPrimaryKey = true;
                                }
                            }
                            if (fgIstPrimaryKey)
                            {
                                // Otherwise every key column is auto-increment; it is left out,
                                // and the target numbers the row itself.
                                if (fgAutoincrement || m_fgIdsErzeugen)
                                {
                                    if (m_Log != null)
                                    {
                                        m_Log.Eintrag(Log.Wichtigkeit.Eintrag, String.Format("Tabelle '{0}': {1}: Id wird manuell ermittelt!", m_TabellenId, dt.TableName));
                                    }
                                    sSQLStart += String.Format("`{0}`, ", sColumnName);
                                    // Example: integer key and target maximum 41 → this row gets
                                    // 42, and the next row of the same table gets 43; non-integer
                                    // keys get a new GUID.
                                    sSQLEnde += String.Format("{0}, ", SQLWert(AktuelleId(dt.TableName, sValueType), sValueType));
                                }
                            }
                            else
                            {
                                sSQLStart += String.Format("`{0}`, ", sColumnName);

                                // Sub-tables carry the table id in TabellenId, except
                                // T_Untertabellen_Referenzen, which uses Id_Muttertabelle.
                                string sTableIdFeld = "TabellenId";
                                foreach (AccessTabelleIdFeld atif in m_IdFeldnamen)
                                {
                                    if (atif.m_AccessTabelle == dt.TableName)
                                    {
                                        sTableIdFeld = atif.m_UDVTabellenIdFeld;
                                        break;
                                    }
                                }

                                if (sColumnName == sTableIdFeld)
                                {
                                    sSQLEnde += String.Format("{0}, ", String.Format("'{0}'", m_TabellenIdNeu.Replace("'", "''")));
                                }
                                else
                                {
                                    sValue = Ersetzung(sValue, m_ErsetzungVon, m_ErsetzungMit, sValueType);

                                    sSQLEnde += String.Format("{0}, ", SQLWert(sValue, sValueType));
                                }
                            }
                        }
                    }
                }

                // Cuts the trailing ', ' from both parts. Example: columns Name and TabellenId
                // give INSERT INTO `T` (`Name`, `TabellenId`) VALUES('x', 'neu').
                m_SQLs.Add(String.Format("{0}{1}", sSQLStart.Substring(0, sSQLStart.Length - 2) + ") ", sSQLEnde.Substring(0, sSQLEnde.Length - 2) + ")"));
            }

            // Always returns true.
            return true;
        }


        /// <summary>
        /// Stellt den Wert als String für eine SQL-Anweisung dar
        /// </summary>
        /// <param name="Wert"></param>
        /// <param name="SpaltenTyp"></param>
        /// <returns></returns>
        private string SQLWert(string Wert, string SpaltenTyp)
        {
            // Strings are quoted with single quotes doubled, for example It's → 'It''s'. DateTime
            // values are wrapped in the Access function CDATE around their text. Every other type,
            // numbers and GUIDs included, goes in as plain text.
            string sRueck = Wert;
            if (SpaltenTyp == "System.String")
            {
                sRueck = String.Format("'{0}'", Wert.Replace("'", "''"));
            }
            else if (SpaltenTyp == "System.DateTime")
            {
                sRueck = String.Format("CDATE('{0}')", Wert);
            }

            return sRueck;
        }


        /// <summary>
        /// Gibt einen string wo eine Ersetzung durchgeführt wurde
        /// </summary>
        /// <param name="Wert"></param>
        /// <param name="SpaltenTyp"></param>
        /// <returns></returns>
        private string Ersetzung(string Wert, string ErsetzenVon, string ErsetzenMit, string SpaltenTyp)
        {
            // Example: Wert 'Alt_Tab' with search text 'alt' and replacement 'Neu' gives
            // 'Neu_Tab'. A search text that is empty or blank returns Wert unchanged.
            string sRueck = Wert;
            // This checks the field m_ErsetzungVon, not the parameter. The search text is taken
            // literally, ignores case and applies only to string columns.
            if (SpaltenTyp == "System.String" && !String.IsNullOrWhiteSpace(m_ErsetzungVon))
            {
                // Escaping keeps characters such as "." or "(" in the search text and "$" in the
                // replacement as typed.
                sRueck = System.Text.RegularExpressions.Regex.Replace(Wert, System.Text.RegularExpressions.Regex.Escape(ErsetzenVon), ErsetzenMit.Replace("$", "$$"), System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            }

            return sRueck;
        }

        #region Form

        /// <summary>
        /// Form aufbauen
        /// </summary>
        private bool FormKopierenAufbauen()
        {
            try
            {
                int DistanzOben = 50;  //Ist im Minimum immer der Platz für den Kopf
                // Start height before the groups are added: 30 for one table, or 100 for several,
                // whose form has no checkbox group.
                int FormHoehe = (m_fgMehrereTabellen ? 100 : 30);
                int FormBreite = 580;
                int DistanzRand = 20;
                int DistanzLinks = 20;
                int DistanzEinZwei = 10;
                int DistanzZweiDrei = 10;
                int ParameterBreite = 250;
                int ParameterLinks = 400;
                int ParameterHoehe = (m_fgMehrereTabellen ? 200 : 120);
                int EinrichtungLinks = ParameterLinks;
                // Base height of the checkbox group, two margins of 20; each shown checkbox adds
                // to it further down.
                int EinrichtungHoehe = 2 * DistanzLinks;  //wird ggf. bei jeden Checkbox erhöht um eine Distanz
                int ButtonHoehe = 30;

                m_FormTabelleKopieren = new Form();
                m_FormTabelleKopieren.Name = "FormTabelleKopieren";
                m_FormTabelleKopieren.MaximizeBox = false;
                m_FormTabelleKopieren.MinimizeBox = false;
                m_FormTabelleKopieren.SizeGripStyle = SizeGripStyle.Hide;
                m_FormTabelleKopieren.Text = "Tabelle kopieren";
                m_FormTabelleKopieren.Icon = Resources.Home;
                m_FormTabelleKopieren.FormClosing += new FormClosingEventHandler(FormTabelleKopieren_Close);
                // Shown non-modally before it is filled, so the call returns at once. Equal
                // minimum and maximum sizes fix the size, and they are set again once the real
                // height is known.
                m_FormTabelleKopieren.Show();

                m_FormTabelleKopieren.MaximumSize = new Size(FormBreite, FormHoehe);
                m_FormTabelleKopieren.MinimumSize = new Size(FormBreite, FormHoehe);
                m_FormTabelleKopieren.Size = new Size(FormBreite, FormHoehe);

                m_Parameter = new GroupBox();
                m_Parameter.Text = "Parameter";
                m_Parameter.Location = new Point(DistanzRand, DistanzLinks);
                m_Parameter.Width = ParameterLinks;
                m_Parameter.Height = ParameterHoehe;
                m_FormTabelleKopieren.Controls.Add(m_Parameter);

                // One table: new id field, replacement fields and checkbox group. The label's
                // width after AutoSize places each text box to its right.
                if (!m_fgMehrereTabellen)
                {
                    m_lblTabellenId = new Label();
                    m_lblTabellenId.Location = new Point(DistanzRand, DistanzLinks);
                    m_lblTabellenId.Text = "Neue Tabellen Id*:";
                    m_lblTabellenId.AutoSize = true;

                    m_Parameter.Controls.Add(m_lblTabellenId);

                    m_tbTabellenId = new TextBox();
                    m_tbTabellenId.ReadOnly = false;
                    m_tbTabellenId.Location = new Point(m_lblTabellenId.Location.X + m_lblTabellenId.Width + DistanzEinZwei, m_lblTabellenId.Location.Y);
                    m_tbTabellenId.Width = ParameterBreite;
                    m_tbTabellenId.Text = m_TabellenId;
                    m_Parameter.Controls.Add(m_tbTabellenId);

                    m_lblErsetzungVon = new Label();
                    m_lblErsetzungVon.Location = new Point(m_lblTabellenId.Location.X, m_tbTabellenId.Location.Y + m_tbTabellenId.Height + DistanzEinZwei);
                    m_lblErsetzungVon.Text = "Ersetzung von:";
                    m_lblErsetzungVon.AutoSize = true;

                    m_Parameter.Controls.Add(m_lblErsetzungVon);

                    m_tbErsetzungVon = new TextBox();
                    m_tbErsetzungVon.ReadOnly = false;
                    m_tbErsetzungVon.Location = new Point(m_tbTabellenId.Location.X, m_lblErsetzungVon.Location.Y);
                    m_tbErsetzungVon.Width = ParameterBreite;
                    m_tbErsetzungVon.Text = "";
                    m_Parameter.Controls.Add(m_tbErsetzungVon);

                    m_lblErsetzungMit = new Label();
                    m_lblErsetzungMit.Location = new Point(m_lblErsetzungVon.Location.X, m_tbErsetzungVon.Location.Y + m_tbErsetzungVon.Height + DistanzEinZwei);
                    m_lblErsetzungMit.Text = "Ersetzung mit:";
                    m_lblErsetzungMit.AutoSize = true;

                    m_Parameter.Controls.Add(m_lblErsetzungMit);

                    m_tbErsetzungMit = new TextBox();
                    m_tbErsetzungMit.ReadOnly = false;
                    m_tbErsetzungMit.Location = new Point(m_tbTabellenId.Location.X, m_lblErsetzungMit.Location.Y);
                    m_tbErsetzungMit.Width = ParameterBreite;
                    m_tbErsetzungMit.Text = "";
                    m_Parameter.Controls.Add(m_tbErsetzungMit);

                    m_Einrichtung = new GroupBox();
                    m_Einrichtung.Text = "Struktur";
                    m_Einrichtung.Location = new Point(DistanzRand, m_Parameter.Location.Y + m_Parameter.Height + DistanzEinZwei);
                    m_Einrichtung.Width = m_Parameter.Width;
                    m_Einrichtung.Height = EinrichtungHoehe;
                    m_FormTabelleKopieren.Controls.Add(m_Einrichtung);
                    int CheckboksTop = DistanzLinks;
                    // Height of the last shown checkbox; it stays 1 when no box is shown.
                    int RejectCheckboxTop = 1;
                    foreach (CheckBox cb in m_Struktur)
                    {
                        if (cb.Name != "cbT_Sachdaten_Tabellen")
                        {
                            cb.Location = new Point(m_lblTabellenId.Location.X, CheckboksTop);
                            // Every shown box is checked again here, so the field-condition box is
                            // checked whenever it appears.
                            cb.Checked = true;
                            cb.AutoSize = true;
                            m_Einrichtung.Controls.Add(cb);
                            CheckboksTop += cb.Height + DistanzEinZwei;
                            EinrichtungHoehe += cb.Height + DistanzEinZwei;
                            RejectCheckboxTop = cb.Height;
                        }
                    }
                    // Swaps the spacing after the last box for the bottom margin. Example: three
                    // boxes 24 high give 40 + 3 × 34 = 142, then 142 + 20 − 24 − 10 = 128.
                    EinrichtungHoehe += DistanzLinks - RejectCheckboxTop - DistanzEinZwei;

                    // Example with that group: 30 + 20 + 120 + 10 + 128 + 20 = 328.
                    FormHoehe += DistanzLinks + ParameterHoehe + DistanzEinZwei + EinrichtungHoehe + DistanzLinks;
                }
                else
                {
                    // Several tables: only the replacement fields are offered, since each copy
                    // keeps its id and all sub-tables with rows are copied.
                    m_lblErsetzungVon = new Label();
                    m_lblErsetzungVon.Location = new Point(DistanzRand, DistanzLinks);
                    m_lblErsetzungVon.Text = "Ersetzung von:";
                    m_lblErsetzungVon.AutoSize = true;

                    m_Parameter.Controls.Add(m_lblErsetzungVon);

                    m_tbErsetzungVon = new TextBox();
                    m_tbErsetzungVon.ReadOnly = false;
                    m_tbErsetzungVon.Location = new Point(m_lblErsetzungVon.Location.X + m_lblErsetzungVon.Width + DistanzEinZwei, m_lblErsetzungVon.Location.Y);
                    m_tbErsetzungVon.Width = ParameterBreite;
                    m_tbErsetzungVon.Text = "";
                    m_Parameter.Controls.Add(m_tbErsetzungVon);

                    m_lblErsetzungMit = new Label();
                    m_lblErsetzungMit.Location = new Point(m_lblErsetzungVon.Location.X, m_tbErsetzungVon.Location.Y + m_tbErsetzungVon.Height + DistanzEinZwei);
                    m_lblErsetzungMit.Text = "Ersetzung mit:";
                    m_lblErsetzungMit.AutoSize = true;

                    m_Parameter.Controls.Add(m_lblErsetzungMit);

                    m_tbErsetzungMit = new TextBox();
                    m_tbErsetzungMit.ReadOnly = false;
                    m_tbErsetzungMit.Location = new Point(m_tbErsetzungVon.Location.X, m_lblErsetzungMit.Location.Y);
                    m_tbErsetzungMit.Width = ParameterBreite;
                    m_tbErsetzungMit.Text = "";
                    m_Parameter.Controls.Add(m_tbErsetzungMit);
                }

                m_btnOK = new Button();
                m_btnOK.Location = new Point(m_Parameter.Location.X + m_Parameter.Width + DistanzEinZwei, DistanzLinks + (DistanzEinZwei / 2));
                m_btnOK.Click += new System.EventHandler(btnOK_Click);
                // The buttons fill the space to the right of the parameter group. Example: a
                // client width of 564 gives 564 − 400 − 40 − 10 = 114.
                m_btnOK.Width = m_FormTabelleKopieren.ClientSize.Width - m_Parameter.Width - 2 * DistanzRand - DistanzEinZwei;
                m_btnOK.Height = ButtonHoehe;
                m_btnOK.Text = "OK";
                m_FormTabelleKopieren.Controls.Add(m_btnOK);

                m_btnAbbrechen = new Button();
                m_btnAbbrechen.Location = new Point(m_btnOK.Location.X, m_btnOK.Location.Y + m_btnOK.Height + DistanzEinZwei);
                m_btnAbbrechen.Click += new System.EventHandler(btnAbbrechen_Click);
                m_btnAbbrechen.Width = m_btnOK.Width;
                m_btnAbbrechen.Height = ButtonHoehe;
                m_btnAbbrechen.Text = "Abbrechen";
                m_FormTabelleKopieren.Controls.Add(m_btnAbbrechen);

                m_Logo = new PictureBox();
                m_Logo.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
                m_Logo.Image = Resources.Cosl_Sys3;
                // The logo is a square with the button's width, placed from the current client
                // height. The bottom-right anchor moves it along when the form is resized below.
                m_Logo.Location = new Point(m_btnOK.Location.X, m_FormTabelleKopieren.ClientSize.Height - m_btnOK.Width - DistanzLinks);
                m_Logo.Name = "pictureBox";
                m_Logo.Size = new Size(m_btnOK.Width, m_btnOK.Width);
                m_Logo.SizeMode = PictureBoxSizeMode.CenterImage;
                m_Logo.TabIndex = 3;
                m_Logo.TabStop = false;
                m_Logo.SizeMode = PictureBoxSizeMode.StretchImage;
                m_FormTabelleKopieren.Controls.Add(m_Logo);

                // Raises the height so that buttons and logo fit. Example with a logo 114 high: 50
                // + 30 + 30 + 114 + 20 + 40 = 284, so the 100 of the multi-table form grows to 284
                // while 328 stays.
                if (FormHoehe < DistanzOben + m_btnOK.Height + m_btnAbbrechen.Height + m_Logo.Height + 2 * DistanzEinZwei + 2 * DistanzLinks)
                {
                    FormHoehe = DistanzOben + m_btnOK.Height + m_btnAbbrechen.Height + m_Logo.Height + 2 * DistanzEinZwei + 2 * DistanzLinks;
                }

                m_FormTabelleKopieren.MaximumSize = new Size(FormBreite, FormHoehe);
                m_FormTabelleKopieren.MinimumSize = new Size(FormBreite, FormHoehe);
                m_FormTabelleKopieren.Size = new Size(FormBreite, FormHoehe);
                if (!m_fgMehrereTabellen)
                {
                    // Applies the final group height; the group was created with the base height
                    // before the boxes were counted.
                    m_Einrichtung.Height = EinrichtungHoehe;
                }

                // Restores the stored window position through the m_DBParaKunde connection after
                // the size is fixed.
                DiensteAllgemein.FormPositionLesen(m_FormTabelleKopieren,
                        m_FormHaupt.m_DBParaKunde);

            }
            catch (Exception ex)
            {
                // Any exception while building is logged and reported as false; the form may
                // already be visible at that point.
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("Fehler beim Aufbauen der Form! Ausnahme:\r\n\r\n{0}\r\n", ex.ToString()));
                }
                m_fgZeigeLog = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Form schließen
        /// </summary>
        private bool FormSchliessen()
        {
            try
            {
                // Close raises FormClosing, whose handler writes the position again and closes the
                // log and any external target. The field is cleared only afterwards because that
                // handler still reads it.
                DiensteAllgemein.FormPositionSchreiben(m_FormTabelleKopieren,
                        m_FormHaupt.m_DBParaKunde);

                m_FormTabelleKopieren.Close();
                m_FormTabelleKopieren = null;
            }
            catch (Exception)
            {
                // Exceptions are swallowed and reported only through the return value.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Schließt die Benutzerform und gibt ein eventuelles Log aus
        /// </summary>
        private void Beenden()
        {
            // By the time the lines below run, the closing handler has already finished its own
            // log tail; m_fgLogAngezeigt keeps Notepad from opening a second time.
            if (!FormSchliessen())
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("Beim Schliessen der Form ist ein Fehler aufgetreten!"));
                }
                m_fgZeigeLog = true;
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Eintrag, String.Format("--- Ende Tabellendefinition kopieren ---"));
            }
            if (m_Log != null)
            {
                m_Log.Schliessen();
            }
            if (m_Log != null && m_fgZeigeLog && !m_fgLogAngezeigt)
            {
                m_fgLogAngezeigt = true;
                // Notepad is started only after the log has been closed, with the path the Log
                // object reports.
                System.Diagnostics.Process ProzessHandle = System.Diagnostics.Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
            }
            if (m_fgExterneDB)
            {
                m_ZielDB.Schliessen();
            }
        }

        /// <summary>
        /// Prüft ob die Pflichtfelder gefüllt sind
        /// </summary>
        /// <returns></returns>
        private bool PflichtFelderGefuellt()
        {
            // Only the new table id is required, and whitespace counts as empty. This check runs
            // only for one table, because m_tbTabellenId exists only in that layout.
            if (String.IsNullOrWhiteSpace(m_tbTabellenId.Text))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prüft ob die Tabellen Id in der Zieldatenbank existiert
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        private bool IdVorhanden(string Id)
        {
            // Reads every Id of T_Sachdaten_Tabellen in the target and compares trimmed values,
            // with case. A failed query or an empty table gives false, as if the id were free.
            bool fgGefunden = false;

            //Select
            string sSQL = String.Format(@"SELECT Id FROM `T_Sachdaten_Tabellen`");

            //SQL abschicken

            if (!m_ZielDB.SQLAbfrage(sSQL))
            {
                m_ZielDB.Reader.Close();
                return fgGefunden;
            }
            if (!m_ZielDB.Reader.HasRows)
            {
                m_ZielDB.Reader.Close();
                return fgGefunden;
            }

            while (m_ZielDB.Reader.Read())
            {
                if (m_ZielDB.Reader["Id"].ToString().Trim() == Id.Trim())
                {
                    fgGefunden = true;
                    break;
                }
            }

            //Reader freigeben
            m_ZielDB.Reader.Close();

            return fgGefunden;
        }

        /// <summary>
        /// Prüft ob die Datenquelle in der Zieldatenbank existiert
        /// </summary>
        /// <param name="Datenquelle"></param>
        /// <returns></returns>
        private bool DatenquelleVorhanden(string Datenquelle)
        {
            // Compares data source names trimmed and without regard to case, so ' Quelle1 '
            // matches 'QUELLE1'. A failed query or an empty table gives false.
            bool fgGefunden = false;

            //Select
            string sSQL = String.Format(@"SELECT Name FROM `T_Daten_Quellen`");

            //SQL abschicken

            if (!m_ZielDB.SQLAbfrage(sSQL))
            {
                m_ZielDB.Reader.Close();
                return fgGefunden;
            }
            if (!m_ZielDB.Reader.HasRows)
            {
                m_ZielDB.Reader.Close();
                return fgGefunden;
            }

            while (m_ZielDB.Reader.Read())
            {
                if (m_ZielDB.Reader["Name"].ToString().Trim().ToUpper() == Datenquelle.Trim().ToUpper())
                {
                    fgGefunden = true;
                    break;
                }
            }

            //Reader freigeben
            m_ZielDB.Reader.Close();

            return fgGefunden;
        }

        #endregion Form

        #region Ereignisroutinen

        /// <summary>
        /// Ereignis, wenn der User auf OKbtn Button klickt
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The wait cursor lasts until the using block ends, which covers copying, closing and
            // logging.
            using (new WarteMausZeiger(m_FormHaupt))
            {
                if (!m_fgMehrereTabellen)
                {
                    if (!PflichtFelderGefuellt())
                    {
                        MeldungsFenster.Zeigen("Bitte füllen Sie die mit * gekennzeichneten Felder!");
                        return;
                    }

                    // The dialog values are read only now, so edits made up to the click count.
                    m_TabellenIdNeu = m_tbTabellenId.Text;
                    m_ErsetzungVon = m_tbErsetzungVon.Text;
                    m_ErsetzungMit = m_tbErsetzungMit.Text;
                    // Checked against the target, which is the same database unless an external
                    // one was chosen.
                    if (IdVorhanden(m_TabellenIdNeu))
                    {
                        MeldungsFenster.Zeigen("Die gewählte Id existiert schon! Wählen Sie eine andere!");
                        return;
                    }

                    // Bitte etwas warten ...
                    using (new WarteMausZeiger(this.m_FormHaupt))
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(Log.Wichtigkeit.Eintrag, String.Format("Tabelle '{0}': Kopiere nach '{1}'", m_TabellenId, m_TabellenIdNeu));
                        }

                        #region Tabelle kopieren
                        if (!TabelleKopieren())
                        {
                            if (m_Log != null)
                            {
                                m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("Tabelle '{0}': Beim Kopieren der Tabelle ist ein Fehler aufgetreten!", m_TabellenId));
                            }
                            m_fgZeigeLog = true;
                        }
                        #endregion Tabelle kopieren

                        if (m_Log != null)
                        {
                            m_Log.Eintrag(Log.Wichtigkeit.Eintrag, String.Format("Tabelle '{0}': Ende Tabelle kopieren", m_TabellenId));
                        }
                    }
                }
                else
                {
                    // In multi-table mode one replacement pair applies to every table.
                    m_ErsetzungVon = m_tbErsetzungVon.Text;
                    m_ErsetzungMit = m_tbErsetzungMit.Text;
                    for (int i = 0; i < m_zeilen.Count; i++)
                    {
                        // Each row reloads its own source rows and checkboxes. All of them stay
                        // checked because this dialog has no checkbox group.
                        m_TabellenId = m_zeilen[i].Cells[m_iSpalteId].Value.ToString().Trim();
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(Log.Wichtigkeit.Eintrag, String.Format("Tabelle '{0}'", m_TabellenId));
                        }
                        if (!HoleAccessTabellen())
                        {
                            if (m_Log != null)
                            {
                                m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("Tabelle '{0}': Fehler beim Lesen der Access Tabellen!", m_TabellenId));
                            }
                            m_fgZeigeLog = true;
                        }
                        else
                        {
                            // Copies keep their id; a table whose id already exists in the target
                            // is skipped with a warning.
                            m_TabellenIdNeu = m_TabellenId;
                            if (IdVorhanden(m_TabellenIdNeu))
                            {
                                if (m_Log != null)
                                {
                                    m_Log.Eintrag(Log.Wichtigkeit.Warnung, String.Format("Tabelle '{0}': Tabelle existiert schon!", m_TabellenId));
                                }
                                m_fgZeigeLog = true;
                            }
                            else
                            {
                                // Bitte etwas warten ...
                                using (new WarteMausZeiger(this.m_FormHaupt))
                                {
                                    if (m_Log != null)
                                    {
                                        m_Log.Eintrag(Log.Wichtigkeit.Eintrag, String.Format("Tabelle '{0}': Kopiere nach '{1}'", m_TabellenId, m_TabellenIdNeu));
                                    }

                                    #region Tabelle kopieren
                                    if (!TabelleKopieren())
                                    {
                                        if (m_Log != null)
                                        {
                                            m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("Tabelle '{0}': Beim Kopieren der Tabelle ist ein Fehler aufgetreten!", m_TabellenId));
                                        }
                                        m_fgZeigeLog = true;
                                        // Moves on to the next selected table.
                                        continue;
                                    }
                                    #endregion Tabelle kopieren

                                    if (m_Log != null)
                                    {
                                        m_Log.Eintrag(Log.Wichtigkeit.Eintrag, String.Format("Tabelle '{0}': Ende Tabelle kopieren", m_TabellenId));
                                    }
                                }
                            }
                        }
                    }
                }

                // Closing runs the FormClosing handler, which already closes the log and the
                // external target; the lines below repeat that tail, and m_fgLogAngezeigt guards
                // the Notepad start.
                if (!FormSchliessen())
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("Beim Schliessen der Form ist ein Fehler aufgetreten!"));
                    }
                    m_fgZeigeLog = true;
                    MeldungsFenster.Zeigen("Beim Schliessen der Form ist ein Fehler aufgetreten!");
                }

                if (m_Log != null)
                {
                    m_Log.Schliessen();
                }
                if (m_Log != null && m_fgZeigeLog && !m_fgLogAngezeigt)
                {
                    m_fgLogAngezeigt = true;
                    System.Diagnostics.Process ProzessHandle = System.Diagnostics.Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
                }

                if (m_fgExterneDB)
                {
                    m_ZielDB.Schliessen();
                }
            }

            // Reloads the main grid; an early return above skips this.
            m_FormHaupt.cmTabelleNeuLaden(null, null);
        }

        /// <summary>
        /// Ereignis, wenn der User auf Abbrechen Button klickt
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAbbrechen_Click(object sender, EventArgs e)
        {
            Beenden();
        }

        /// <summary>
        /// Ereignis, wenn der User Fenster schliesst
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormTabelleKopieren_Close(object sender, FormClosingEventArgs e)
        {
            // Runs for every close of the dialog, including the close from FormSchliessen and the
            // window's own close button, so the log and the external target are closed however the
            // dialog ends.
            DiensteAllgemein.FormPositionSchreiben(m_FormTabelleKopieren,
                    m_FormHaupt.m_DBParaKunde);
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Eintrag, String.Format("--- Ende Tabellendefinition kopieren ---"));
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Eintrag, String.Format("    Form wird geschlossen"));
            }
            if (m_Log != null)
            {
                m_Log.Schliessen();
            }
            if (m_Log != null && m_fgZeigeLog && !m_fgLogAngezeigt)
            {
                m_fgLogAngezeigt = true;
                System.Diagnostics.Process ProzessHandle = System.Diagnostics.Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
            }
            if (m_fgExterneDB)
            {
                m_ZielDB.Schliessen();
            }
        }

        /// <summary>
        /// Führt die gesammelten SQLs in einer Transaktion auf der Zieldatenbank aus
        /// </summary>
        /// <returns></returns>
        private bool SQLsAusfuehren()
        {
            // One transaction per call. The first failing statement aborts the transaction, logs
            // its SQL and returns false; blank entries are skipped.
            m_ZielDB.FehlerMeldungAusgeben = false;

            m_ZielDB.TransaktionBeginnen();

            foreach (string s in m_SQLs)
            {
                if (!String.IsNullOrWhiteSpace(s))
                {
                    if (!m_ZielDB.SQLAktion(s))
                    {
                        //Transaktion stoppen
                        m_ZielDB.TransaktionAbbrechen();
                        // Message output is switched back on both after a failure and after a
                        // commit.
                        m_ZielDB.FehlerMeldungAusgeben = true;
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("SQL konnte nicht ausgeführt werden!\r\n\r\nSQL:\r\n\r\n{0}", s));
                        }

                        return false;
                    }
                }
            }

            m_ZielDB.TransaktionBeenden();

            m_ZielDB.FehlerMeldungAusgeben = true;

            return true;
        }

        /// <summary>
        /// Gibt die höchste Id einer Tabelle der Zieldatenbank
        /// </summary>
        /// <param name="Tabelle"></param>
        /// <returns></returns>
        private int HoleMaxId(string Tabelle)
        {
            // Expects an 'Id' column. MAX over an empty table is NULL, which reads as empty and
            // becomes '0', so the first generated id is 1; a failed query also gives 0.
            int iMax = 0;
            //Select
            string sSQL = String.Format(@"SELECT MAX(Id) AS MaxId FROM `{0}`", Tabelle);

            //SQL abschicken
            if (!m_ZielDB.SQLAbfrage(sSQL))
            {
                m_ZielDB.Reader.Close();
                return iMax;
            }
            if (!m_ZielDB.Reader.HasRows)
            {
                m_ZielDB.Reader.Close();
                return iMax;
            }

            if (m_ZielDB.Reader.Read())
            {
                iMax = IntAusString(String.IsNullOrWhiteSpace(m_ZielDB.Reader["MaxId"].ToString().Trim()) ? "0" : m_ZielDB.Reader["MaxId"].ToString().Trim());
            }

            //Reader freigeben
            m_ZielDB.Reader.Close();

            return iMax;
        }

        private int HoleAnzahlFeldbedingungen(string TabellenId)
        {
            // Counts, in the source database, the conditions whose source field belongs to the
            // given table; a failed query or no row gives 0.
            int iAnzahl = 0;

            //Select
            string sSQL = String.Format(@"
SELECT
  COUNT(*) AS ANZAHL
FROM
  T_Vwg_App_Feldbedingungen_Zuordnung z
  LEFT JOIN T_Sachdaten_Felder f ON f.Id = z.FeldId
WHERE
  f.TabellenId = '{0}'
", TabellenId.Replace("'", "''"));

            //SQL abschicken
            if (!m_FormHaupt.m_DBPara.SQLAbfrage(sSQL))
            {
                m_FormHaupt.m_DBPara.Reader.Close();
                return iAnzahl;
            }
            if (!m_FormHaupt.m_DBPara.Reader.HasRows)
            {
                m_FormHaupt.m_DBPara.Reader.Close();
                return iAnzahl;
            }

            if (m_FormHaupt.m_DBPara.Reader.Read())
            {
                iAnzahl = IntAusString(String.IsNullOrWhiteSpace(m_FormHaupt.m_DBPara.Reader["ANZAHL"].ToString().Trim()) ? "0" : m_FormHaupt.m_DBPara.Reader["ANZAHL"].ToString().Trim());
            }

            //Reader freigeben
            m_FormHaupt.m_DBPara.Reader.Close();

            return iAnzahl;
        }

        /// <summary>
        /// Wandelt einen String in ein Int wenn möglich 
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private int IntAusString(string s)
        {
            // Empty or blank input returns int.MinValue. Text that doesn't parse returns 0,
            // because TryParse sets its out value to 0 on failure. Example: '42' → 42, 'x' → 0, '
            // ' → int.MinValue.
            int i = int.MinValue;
            if (!String.IsNullOrEmpty(s.Trim()))
            {
                int.TryParse(s, out i);
            }
            return i;
        }

        /// <summary>
        /// Gibt bei ganzzahligen Spalten die nächste freie Id, sonst eine neue GUID
        /// </summary>
        /// <param name="Tabelle"></param>
        /// <param name="SpaltenTyp"></param>
        /// <returns></returns>
        private string AktuelleId(string Tabelle, string SpaltenTyp)
        {
            // Integer key types use the per-table counter, and every other type gets a new GUID in
            // string form.
            if (SpaltenTyp == "System.Int16" || SpaltenTyp == "System.Int32" || SpaltenTyp == "System.Int64")
            {
                int iMax = 0;

                foreach (MaxTabellenId mti in m_MaxTabellenIds)
                {
                    if (mti.m_Tabelle == Tabelle)
                    {
                        mti.m_MaxId++;
                        return mti.m_MaxId.ToString();
                    }
                }
                // The first call for a table within one copy stores the target maximum plus one;
                // later calls raise the cached value instead of querying again.
                iMax = HoleMaxId(Tabelle) + 1;
                m_MaxTabellenIds.Add(new MaxTabellenId(Tabelle, iMax));
                return iMax.ToString();
            }
            else
            {
                return Guid.NewGuid().ToString();
            }
        }


        #endregion Ereignisroutinen

        #region Passwort

        /// <summary>
        /// Gibt das Passwort des Access-Systems so zurück, wie es von der
        /// Access-Datenbank erwartet wird
        /// </summary>
        /// <returns>das Passwort</returns>
        private string GibMdbPasswort()
        {
            // Opens the configuration that belongs to the executing assembly's file and takes the
            // 'PasswortParameterMdb' entry of its app settings. The stored value is returned after
            // TripleDes.Decrypt.
            Configuration myConfig = ConfigurationManager.OpenExeConfiguration(System.Reflection.Assembly.GetExecutingAssembly().Location);
            KeyValueConfigurationCollection mySettings = myConfig.AppSettings.Settings;

            return TripleDes.Decrypt(mySettings["PasswortParameterMdb"].Value);
        }

        #endregion Passwort

    }
}
