/*
 * Exports the rows of a data grid to an Excel workbook, together with the records of their
 * configured sub-tables, which are nested below each row and grouped by outline level. The
 * constructor reads the table tree from the parameter database, copies the grid and opens a window
 * whose check-box tree picks which sub-tables go out. In the other case it only recolours, groups
 * and shows the workbook the XML writer wrote earlier. Export and counting run on worker tasks:
 * the tree choice is copied into the ExportTabelle list, and a DataSet is filled level by level,
 * each table queried with the keys collected for its parent. The sheet is then filled by walking
 * the grid rows and recursing down the tables. m_fgExport and m_fgAbbrechen are shared between
 * worker and window: clearing m_fgExport stops the loading and writing loops at their next check,
 * and the window refuses to close while m_fgAbbrechen is false.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Linq;
using Range = Microsoft.Office.Interop.Excel.Range;
using DataTable = System.Data.DataTable;
using Button = System.Windows.Forms.Button;
using Label = System.Windows.Forms.Label;

namespace syneVo
{
    public class ErweiterterExcelExport
    {
        /// <summary>
        /// Settings of one configured table as read by TabellenInfoLesen: its query text with the
        /// ^MutterIdKlausel and ^MutterId placeholders, the key and mother-id fields with their
        /// types, the quoted names and the DBMS of its data source.
        /// </summary>
        public class TabellenInfo
        {
            public string Id;
            /// <summary>
            /// Falls back to Id while ObjBezeichner still holds its initial empty value.
            /// </summary>
            public string ObjektBezeichner { get { if (ObjBezeichner == "") { return Id; } else return ObjBezeichner; } }
            public string Bemerkung;
            public string MutterId;
            public string MutterIdFeld;
            /// <summary>
            /// Type name of the mother-id field; MutterIdKlauselErsetzen checks it to choose
            /// between quoting the key, the Guid list helper and inserting the key as it is.
            /// GibMapFeldInfo can overwrite it from the field list.
            /// </summary>
            public string MutterIdFeld_Typ;
            /// <summary>
            /// Number of sub-tables, counted by TabellenInfoLesen over both the direct children and
            /// the reference table.
            /// </summary>
            public int nUTab;
            public string Bezeichner;
            public string ObjBezeichner = "";
            public string BezeichnerMz;
            public string DeskriptorFeld = "";
            public string BezeichnerFeld;
            public string BezeichnerLangFeld;
            public string BezeichnerPfadFeld;
            public string Titel;
            public string StartFilter = "";
            public string Tabelle;
            /// <summary>
            /// Table name wrapped in the quote character of its DBMS, e.g. schema.tab becomes
            /// "schema"."tab" outside Jet.
            /// </summary>
            public string TabelleMitTrenner;
            /// <summary>
            /// Query text of the table. For one parent, ^MutterIdKlausel is replaced by
            /// SQL_MutterIdKlausel and then ^MutterId by a key. To read only the column layout, the
            /// placeholder is removed instead.
            /// </summary>
            public string SQL;
            public string SQL_MutterIdKlausel;
            public string SQL_Neu;
            public string SQL_Neu_Nachbereitung;
            public bool NurLesen;
            public string SQLiteTabellenName;
            public string SchluesselFeld;
            public string SchluesselFeld_Typ;
            /// <summary>
            /// Key field name in the DBMS quote character, e.g. "ID" for most sources or the name
            /// between backticks for Jet.
            /// </summary>
            public string SchluesselFeldMitTrenner;
            public string DALSAREX_SDFName = "";
            public string DALSAREX_FeatureClass = "";
            public string DALSAREX_ENumFeld = "";
            public string DALSAREX_ENum2Feld = "";
            public string DALSAREX_RechtswertFeld = "";
            public string DALSAREX_HochwertFeld = "";
            public string DALSAREX_ToolTipFeld = "";
            public string DALSAREX_LabelFeld = "";
            public string DALSAREX_LayernameFeld = "";
            public bool AlsUntertabelleLoeschen = true;
            public string DatenQuelle;
            /// <summary>
            /// Set by TabellenInfoLesen from the provider of the table's data source; it decides
            /// the quote character used for names.
            /// </summary>
            public ErweiterterExcelExport.DBMS dbms;
            public int Stufe;
            public string MutterIdWert = "";
            public string SchluesselWert = "";
            public string BezeichnerWert = "";
            public string BezeichnerLangWert = "";
            public string DeskriptorWert = "";
            public bool fgDatensatzNeu;
            /// <summary>
            /// Counts only the direct children in T_Sachdaten_Tabellen, unlike nUTab, which also
            /// adds referenced sub-tables.
            /// </summary>
            public int nUnterTabellen;
            public string SQLVorLadenDerTabelle;

            public TabellenInfo()
            {
            }

            /// <summary>
            /// Copies the members listed here one by one. Members not listed, such as NurLesen,
            /// DeskriptorFeld, AlsUntertabelleLoeschen and the DALSAREX_ fields, keep their initial
            /// values in the new instance.
            /// </summary>
            public TabellenInfo(TabellenInfo Quelle)
            {
                Id = Quelle.Id;
                Bemerkung = Quelle.Bemerkung;
                MutterId = Quelle.MutterId;
                MutterIdFeld = Quelle.MutterIdFeld;
                MutterIdFeld_Typ = Quelle.MutterIdFeld_Typ;
                MutterIdWert = Quelle.MutterIdWert;
                nUTab = Quelle.nUTab;
                Bezeichner = Quelle.Bezeichner;
                BezeichnerMz = Quelle.BezeichnerMz;
                ObjBezeichner = Quelle.ObjBezeichner;
                BezeichnerFeld = Quelle.BezeichnerFeld;
                BezeichnerLangFeld = Quelle.BezeichnerLangFeld;
                BezeichnerPfadFeld = Quelle.BezeichnerPfadFeld;
                BezeichnerWert = Quelle.BezeichnerWert;
                Titel = Quelle.Titel;
                Tabelle = Quelle.Tabelle;
                TabelleMitTrenner = Quelle.TabelleMitTrenner;
                SQL = Quelle.SQL;
                SQL_MutterIdKlausel = Quelle.SQL_MutterIdKlausel;
                SQL_Neu = Quelle.SQL_Neu;
                SQL_Neu_Nachbereitung = Quelle.SQL_Neu_Nachbereitung;
                StartFilter = Quelle.StartFilter;
                SchluesselFeld = Quelle.SchluesselFeld;
                SchluesselFeld_Typ = Quelle.SchluesselFeld_Typ;
                SchluesselFeldMitTrenner = Quelle.SchluesselFeldMitTrenner;
                SchluesselWert = Quelle.SchluesselWert;
                DatenQuelle = Quelle.DatenQuelle;
                dbms = Quelle.dbms;
                Stufe = Quelle.Stufe;
                fgDatensatzNeu = Quelle.fgDatensatzNeu;
                nUnterTabellen = Quelle.nUnterTabellen;
                SQLVorLadenDerTabelle = Quelle.SQLVorLadenDerTabelle;
            }
        }

        /// <summary>
        /// Settings of one field from T_Sachdaten_Felder plus its optional hierarchy row.
        /// GibMapFeldInfo builds one per field and keys them by FeldName, and the export writes
        /// only fields marked sichtbar.
        /// </summary>
        public class FeldInfo
        {
            public long Id;
            public string TabellenId;
            public string FeldName;
            public string FeldAlias;
            /// <summary>
            /// The alias when one is set, otherwise the plain field name.
            /// </summary>
            public string Name { get { if (FeldAlias != "") { return FeldAlias; } else { return FeldName; } } }
            public string FeldBeschreibung;
            public string FeldWert;
            public string FeldGruppe;
            public int FeldIndex;
            public string FeldTyp;
            public string AbweichendeDatenquelle = "";
            public string Format;
            public bool fixiert;
            public bool editierbar;
            public bool sichtbar;
            public bool UnsichtbarBasisversion;
            public bool nichtLeer;
            public bool AutoRefresh;
            public bool gruppierbar;
            public string AggregatFunktion;
            public string Steuerelement;
            public string Auswahl_SQL = "";
            public string Auswahl_MutterIdKlausel = "";
            /// <summary>
            /// When set, DatenEinfuegen replaces the raw value by the WERT column of the matching
            /// row of this query, looked up in HoleReferenzWert.
            /// </summary>
            public string Referenz_SQL = "";
            public string Referenz_MutterIdKlausel = "";
            public string Update_SQL = "";
            public string Valid_SQL = "";
            public string Valid_Meldung = "";
            public string Vorschlag_SQL = "";
            public string HierName = "";
            public int HierStufe;
            public string HierSQL = "";
            /// <summary>
            /// For hierarchy levels other than 1, GibMapFeldInfo overwrites this with the level-1
            /// reference query of the same hierarchy name.
            /// </summary>
            public string HierSQLRef = "";

            public FeldInfo()
            {
            }
        }

        /// <summary>
        /// One entry of the flat sub-table list built by HoleAlleUntertabellenIds: the table, the
        /// mother it hangs under at this place in the tree, whether it is picked for export, and
        /// the keys of its rows loaded so far.
        /// </summary>
        public class ExportTabelle
        {
            public string m_TabId;
            public string m_MutterId;
            public string m_Bezeichner;
            /// <summary>
            /// AuswahlUebernehmen copies this from the tree check boxes; only flagged tables are
            /// loaded and written.
            /// </summary>
            public bool m_fgExport;
            /// <summary>
            /// Trimmed key values of the rows LadeTabelle has loaded for this table. Child tables
            /// are queried once per key in this list, and DataSetZuruecksetzen empties it.
            /// </summary>
            public List<string> m_Schluessel;

            /// <summary>
            /// Starts with an empty id and a cleared export flag. The other constructors set the
            /// flag to true unless it is passed in.
            /// </summary>
            public ExportTabelle()
            {
                m_TabId = "";
                m_fgExport = false;
                m_Schluessel = new List<string>();
            }

            public ExportTabelle(string TabId)
            {
                m_TabId = TabId;
                m_fgExport = true;
                m_Schluessel = new List<string>();
            }

            public ExportTabelle(string TabId, string MutterId)
            {
                m_TabId = TabId;
                m_MutterId = MutterId;
                m_fgExport = true;
                m_Schluessel = new List<string>();
            }

            public ExportTabelle(string TabId, string MutterId, string Bezeichner)
            {
                m_TabId = TabId;
                m_MutterId = MutterId;
                m_Bezeichner = Bezeichner;
                m_fgExport = true;
                m_Schluessel = new List<string>();
            }


            public ExportTabelle(string TabId, bool fgExport)
            {
                m_TabId = TabId;
                m_fgExport = fgExport;
                m_Schluessel = new List<string>();
            }
        }

        /// <summary>
        /// Header and data fill colours of one nesting level; HoleDatenUntertabellen cycles through
        /// a list of these by depth.
        /// </summary>
        public class FuellFarben
        {
            public Color m_Ueberschrift;
            public Color m_Daten;

            public FuellFarben(Color Ueberschrift, Color Daten)
            {
                m_Ueberschrift = Ueberschrift;
                m_Daten = Daten;
            }
        }

        /// <summary>
        /// Holds the settings of one database connection as plain fields. The one-argument
        /// constructor sets only the name, which leaves the strings null and m_dbms at Oracle, the
        /// first enum member.
        /// </summary>
        public class DBVerbindungseigenschaften
        {
            public string m_DatenquellenName;
            public string m_Provider;
            public string m_VerbindungsString;
            public DBMS m_dbms;
            public string m_Datenquelle;
            public string m_Anmeldename;
            public string m_Kennwort;
            public string m_SQLNachVerbindung;

            public DBVerbindungseigenschaften(string DatenquellenName)
            {
                m_DatenquellenName = DatenquellenName;
            }

            public DBVerbindungseigenschaften(string DatenquellenName, string Provider, string VerbindungsString,
                                              DBMS dbms, string Datenquelle, string Anmeldename, string Kennwort, string SQLNachVerbindung)
            {
                m_DatenquellenName = DatenquellenName;
                m_Provider = Provider;
                m_VerbindungsString = VerbindungsString;
                m_dbms = dbms;
                m_Datenquelle = Datenquelle;
                m_Anmeldename = Anmeldename;
                m_Kennwort = Kennwort;
                m_SQLNachVerbindung = SQLNachVerbindung;
            }
        }

        private FormHaupt m_FormHaupt;
        private SYVELIO.ExcelXMLSchreiben m_ExcelXmlSchreiber;
        private List<string> m_Gruppen;
        private DataGridView m_DataGridView;
        private SYVELIO.DBFactory m_DB;
        private SYVELIO.DB m_DBPara;
        private string m_MDBParaPfad;
        private TabellenInfo m_MutterTabelle;
        /// <summary>
        /// Field settings of the mother table, keyed by field name with case ignored; the
        /// constructor uses them to find the key column of the grid.
        /// </summary>
        private Hashtable m_MapFeldInfo;
        private bool m_fgSYVELIO;
        /// <summary>
        /// Grid column indices that carry a colour scheme, copied from the main form into a list of
        /// their own so later changes there do not reach this export.
        /// </summary>
        private List<int> m_SchemaIndices = null;
        /// <summary>
        /// Filled in pairs by FarbschemaAnwenden: entry j of the grid list and entry j of the Excel
        /// list name the same column, matched by header text.
        /// </summary>
        private List<int> m_SchemaIndicesGrid = null;
        private List<int> m_SchemaIndicesExcel = null;
        /// <summary>
        /// When true, FarbschemaAnwenden also copies whole-row background colours before the cell
        /// colours.
        /// </summary>
        private bool m_fgZeilenSchemaVorhanden;

        private string m_AusExcelPfad;
        /// <summary>
        /// Sheet row of the column headers written by the XML writer; grid rows start one below it.
        /// </summary>
        private int m_ZeileKopf;
        /// <summary>
        /// Upper limit for the counted records; BestimmeAnzahlDaten refuses the export when the
        /// total is larger.
        /// </summary>
        private int m_MaxAnzahlZeilen;
        private int m_AnzahlNachkommaStellen;
        /// <summary>
        /// Depth-first list of all sub-tables below the mother table. Each entry follows the entry
        /// of its parent, and DataSetLaden relies on that order when it looks up the parent's keys.
        /// </summary>
        private List<ExportTabelle> m_AlleIds = null;
        private SYVELIO.Log m_Log = null;
        /// <summary>
        /// True once DataSetLaden has finished. A change of a tree check box or a call to
        /// DataSetZuruecksetzen clears it, so the next count or export loads again.
        /// </summary>
        private bool m_fgDataSetGeladen;
        /// <summary>
        /// Holds one DataTable per flagged sub-table, named by the table id, with the rows for all
        /// exported keys; it is null between resets.
        /// </summary>
        private DataSet m_ds = null;
        /// <summary>
        /// Grid column holding the mother table's key; -1 when the key column could not be found.
        /// </summary>
        private int m_iSpalteId;
        /// <summary>
        /// Estimated record total, the sum of all DataSet rows plus the selected grid rows; it is
        /// the divisor of the progress percentage.
        /// </summary>
        private int m_AnzahlDSGesamt;
        /// <summary>
        /// Records written so far, counting both grid rows and sub-table rows.
        /// </summary>
        private int m_AnzahlDSAktuell;
        private int m_AusgewaehltGesamt;
        private int m_ExportiertGesamt;
        /// <summary>
        /// Index of the last selected grid row, or of the last row when none is selected.
        /// </summary>
        private int m_LetzterSelectedIndex;
        /// <summary>
        /// Keys of the selected grid rows, or of all rows when none is selected; the queries of the
        /// first sub-table level use them as mother keys.
        /// </summary>
        private List<string> m_ExportSchluessel;
        private string m_AktSchluessel;
        private bool m_fgExportAktivieren;
        private bool m_fgGruppierung;
        private bool m_fgFarbschema;
        private bool m_fgFarben;
        /// <summary>
        /// Set by the buttons before a worker task starts and cleared by Abbrechen or when the task
        /// ends; the loading and writing loops stop when they see it false.
        /// </summary>
        private bool m_fgExport;
        /// <summary>
        /// False while a worker task runs; frmExport_FormClosing refuses to close the window then.
        /// </summary>
        private bool m_fgAbbrechen;
        private bool m_fgSelectedRows;
        /// <summary>
        /// With this set, a null main form keeps the export from starting and stops the row loop.
        /// </summary>
        private bool m_fgAbbruchBeiSchliessen;
        private double m_FaktorAusgewaehlt;

        private NoClickTree m_tvStruktur;
        private Color m_StdHintergrund;
        /// <summary>
        /// Start time of the row loop, read by ExportZeitUpdate for the elapsed and estimated
        /// times.
        /// </summary>
        private DateTime m_ExportBeginn;
        /// <summary>
        /// Last progress percentage from ExportFortschrittUpdate; ExportZeitUpdate divides by it
        /// for the estimate.
        /// </summary>
        private double m_ExportProzent;

        private Form m_frmExport;
        private Button m_btnOK;
        private Button m_btnDSBestimmen;
        private Button m_btnAbbrechen;
        private PictureBox m_Logo;
        private Label m_lblStatus;
        private Label m_lblAnzDS;
        private Label m_lblImpDS;
        private Label m_lblFortschritt;
        private Label m_lblZeit;
        private Label m_lblZeitGeschaetzt;
        /// <summary>
        /// Excel objects of the running export, kept in fields so btnAbbrechen_Click can reach the
        /// application from the window's thread.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Application xla;
        private Microsoft.Office.Interop.Excel.Workbook xlwb;
        private Microsoft.Office.Interop.Excel.Worksheet ws;
        private Microsoft.Office.Interop.Excel.Range range;

        /// <summary>
        /// Database kinds. TabellenInfoLesen maps the provider's DBMS text to these and treats any
        /// unknown text as Oracle.
        /// </summary>
        public enum DBMS
        {
            Oracle,
            Jet,
            Postgres,
            SQLite,
            SQLServer
        }

        /// <summary>
        /// Whether SetzeText replaces the label text or adds to it; Append puts one dot per table
        /// on the status line while loading.
        /// </summary>
        private enum TextMode
        {
            Set,
            Append
        }

        /// <summary>
        /// Tree view used for the table choice; it drops double clicks before TreeView handles
        /// them.
        /// </summary>
        public class NoClickTree : TreeView
        {
            protected override void WndProc(ref System.Windows.Forms.Message m)
            {
                if (m.Msg == 0x203)  // Trap WM_LBUTTONDBLCLK
                {
                    // Setting the result without calling the base handler consumes the message, so
                    // the TreeView never processes the double click.
                    m.Result = IntPtr.Zero;
                }
                else
                    base.WndProc(ref m);
            }
        }


        #region Public Functions
        /// <summary>
        /// Copies the grid when an export or a colour scheme needs it, then takes one of two paths.
        /// With export enabled, a selection in the grid and a top-level table (empty MutterId), it
        /// connects to both databases, reads the table tree and builds the export window. Otherwise
        /// it opens the workbook the XML writer wrote, applies colours and grouping, and shows it.
        /// </summary>
        public ErweiterterExcelExport(FormHaupt frmHaupt, DataGridView dgv, SYVELIO.ExcelXMLSchreiben excelXmlSchreiber, string MutterTabelleId, bool fgFarben, Color StdHintergrund, bool fgAbbruchBeiSchliessen, List<string> Gruppen, bool fgExportAktivieren, bool fgGruppierung)
        {
            m_FormHaupt = frmHaupt;
            m_Gruppen = Gruppen;
            m_fgExportAktivieren = fgExportAktivieren;
            m_fgGruppierung = fgGruppierung;

            m_SchemaIndices = new List<int>();
            m_fgZeilenSchemaVorhanden = false;
            // A colour scheme counts as present as soon as the main form has applied schemata; its
            // column indices are copied one by one so this list stays separate from the main
            // form's.
            if (m_FormHaupt.m_AngewandteSchemata != null)
            {
                m_fgFarbschema = true;
                m_fgZeilenSchemaVorhanden = m_FormHaupt.m_fgZeilenSchemaVorhanden;
                if (m_FormHaupt.m_SchemaIndices != null)
                {
                    foreach (var index in m_FormHaupt.m_SchemaIndices)
                    {
                        m_SchemaIndices.Add(index);
                    }
                }
            }

            // The copy exists whenever m_fgFarbschema is true, which FarbschemaAnwenden needs in
            // the else path below; without either flag m_DataGridView stays null.
            if (m_fgExportAktivieren || m_fgFarbschema) { m_DataGridView = KopiereDataGridView(dgv); }

            m_ExcelXmlSchreiber = excelXmlSchreiber;
            m_ZeileKopf = m_ExcelXmlSchreiber.ZeileKopf;
            m_AusExcelPfad = m_ExcelXmlSchreiber.AusExcelPfad;
            m_MaxAnzahlZeilen = m_ExcelXmlSchreiber.MaxAnzahlZeilen;
            m_AnzahlNachkommaStellen = m_ExcelXmlSchreiber.AnzahlNachkommaStellen;

            // The selection is tested on dgv, the passed grid; the copy carries the same selected
            // rows. The export window opens only for a table whose MutterId is empty.
            if ((m_fgExportAktivieren) && (dgv.SelectedRows.Count > 0) && (string.IsNullOrWhiteSpace(m_FormHaupt.m_TabellenInfo.MutterId)))
            {
                m_Log = null;

                // New connection objects built from the main form's connection strings, so the
                // queries of the worker task run on connections of their own.
                m_DB = new SYVELIO.DBFactory();
                m_DB.VerbindungsString = m_FormHaupt.m_DB.VerbindungsString;
                m_DB.Provider = m_FormHaupt.m_DB.Provider;
                m_DB.Verbinden(m_DB.Provider, m_DB.VerbindungsString);

                m_DBPara = new SYVELIO.DB();
                m_DBPara.VerbindungsString = m_FormHaupt.m_DBPara.VerbindungsString;
                m_DBPara.Verbinden(m_DBPara.VerbindungsString);

                m_MDBParaPfad = m_FormHaupt.m_MDBParaPfad;

                // m_MutterTabelle.Id is read right after these calls, so reading the table
                // settings and the field list must succeed here.
                m_MutterTabelle = TabellenInfoLesen(MutterTabelleId);
                m_MapFeldInfo = GibMapFeldInfo(m_MutterTabelle.Id, ref m_MutterTabelle);

                m_fgSYVELIO = m_FormHaupt.m_fgSYVELIO;
                m_fgFarben = fgFarben;
                m_StdHintergrund = StdHintergrund;
                // The three-argument ExportTabelle constructor flags every entry for export, so
                // every box in the tree starts ticked.
                m_AlleIds = HoleAlleUntertabellenIds(m_MutterTabelle.Id);
                m_fgDataSetGeladen = false;
                m_AnzahlDSGesamt = m_DataGridView.RowCount;
                m_fgExport = false;
                // m_fgAbbrechen true lets the window close until a button starts a task.
                m_fgAbbrechen = true;
                m_fgAbbruchBeiSchliessen = fgAbbruchBeiSchliessen;

                m_AusgewaehltGesamt = m_DataGridView.SelectedRows.Count;
                if (m_AusgewaehltGesamt > 0) { m_fgSelectedRows = true; } else { m_fgSelectedRows = false; }
                m_FaktorAusgewaehlt = (double)m_DataGridView.SelectedRows.Count / (double)m_DataGridView.Rows.Count;
                m_FaktorAusgewaehlt = 1;
                // With no rows this ends at -1.
                m_LetzterSelectedIndex = m_DataGridView.Rows.Count - 1;
                for (int i = 0; i < m_DataGridView.Rows.Count; i++)
                {
                    if (m_DataGridView.Rows[i].Selected) { m_LetzterSelectedIndex = i; }
                }

                // Ermittle die Spalte für den Schlüssel beim obersten Element!
                m_iSpalteId = -1;
                string FeldName = "";
                // The header is matched against the field alias when one is set, otherwise against
                // the field name; e.g. key field OBJ_ID with alias Nummer is searched as the
                // header Nummer.
                if (m_MapFeldInfo.ContainsKey(m_MutterTabelle.SchluesselFeld))
                {
                    FeldInfo feldInfo = (FeldInfo)m_MapFeldInfo[m_MutterTabelle.SchluesselFeld];
                    FeldName = string.IsNullOrEmpty(feldInfo.FeldAlias.Trim()) ? m_MutterTabelle.SchluesselFeld : feldInfo.FeldAlias;
                    m_iSpalteId = SpaltenIndex(FeldName, true);
                }

                // Without the key column no grid row can be tied to its sub-table records, so the
                // constructor returns before building the window.
                if (m_iSpalteId == -1)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", FeldName));
                    return;
                }

                m_ExportSchluessel = new List<string>();
                // Collects the keys DataSetLaden uses for the first level of sub-tables, in grid
                // order: only the selected rows when there is a selection, otherwise every row.
                foreach (DataGridViewRow row in m_DataGridView.Rows)
                {
                    string Schluessel = row.Cells[m_iSpalteId].Value.ToString();
                    if (m_fgSelectedRows)
                    {
                        if (row.Selected)
                        {
                            m_ExportSchluessel.Add(Schluessel);
                            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "Oberster Schluessel: " + Schluessel); }
                        }
                    }
                    else
                    {
                        m_ExportSchluessel.Add(Schluessel);
                        if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "Oberster Schluessel: " + Schluessel); }
                    }
                }

                // Builds and shows the window; the export itself starts from its buttons.
                TabellenTreeView();
            }
            else
            {
                // Post-processing path: the workbook the XML writer already wrote is opened,
                // coloured, grouped and shown, and no export window is created.
                Microsoft.Office.Interop.Excel.Application xla = new Microsoft.Office.Interop.Excel.Application();
                xla.DisplayAlerts = false;
                string AusExcelPfad = m_ExcelXmlSchreiber.AusExcelPfad;
                xla.Workbooks.Open(AusExcelPfad, 0, false, 5, "", "", false, XlPlatform.xlWindows, "", true, false, 0, true, false, false);
                Microsoft.Office.Interop.Excel.Worksheet ws = xla.ActiveSheet as Microsoft.Office.Interop.Excel.Worksheet;

                // Colouring comes before grouping. GruppierungEinfuegen inserts a row above the
                // header, and FarbschemaAnwenden maps grid row i to sheet row m_ZeileKopf + 1 + i,
                // which would be off by one afterwards.
                if (m_fgFarbschema) { FarbschemaAnwenden(ws); }
                if (m_fgGruppierung) { GruppierungEinfuegen(ws); }

                Microsoft.Office.Interop.Excel.Range range = ws.UsedRange;
                // Column widths are fitted once the content and the group row are in place.
                range.Columns.AutoFit();

                // Only the range and sheet references are released; xla is not, and Excel stays
                // open for the user.
                ExcelObjektFreigeben(range);
                ExcelObjektFreigeben(ws);

                xla.Visible = true;
                xla.ActiveWindow.WindowState = XlWindowState.xlMinimized;
                xla.ActiveWindow.WindowState = XlWindowState.xlMaximized;
            }
        }

        /// <summary>
        /// Same steps as the constructor above, except that on the export path a log is opened at
        /// LogPfad.
        /// </summary>
        public ErweiterterExcelExport(FormHaupt frmHaupt, DataGridView dgv, SYVELIO.ExcelXMLSchreiben excelXmlSchreiber, string MutterTabelleId, bool fgFarben, Color StdHintergrund, bool fgAbbruchBeiSchliessen, List<string> Gruppen, bool fgExportAktivieren, bool fgGruppierung, string LogPfad)
        {
            m_FormHaupt = frmHaupt;
            m_Gruppen = Gruppen;
            m_fgExportAktivieren = fgExportAktivieren;
            m_fgGruppierung = fgGruppierung;

            m_SchemaIndices = new List<int>();
            m_fgZeilenSchemaVorhanden = false;
            if (m_FormHaupt.m_AngewandteSchemata != null)
            {
                m_fgFarbschema = true;
                m_fgZeilenSchemaVorhanden = m_FormHaupt.m_fgZeilenSchemaVorhanden;
                if (m_FormHaupt.m_SchemaIndices != null)
                {
                    foreach (var index in m_FormHaupt.m_SchemaIndices)
                    {
                        m_SchemaIndices.Add(index);
                    }
                }
            }

            if (m_fgExportAktivieren || m_fgFarbschema) { m_DataGridView = KopiereDataGridView(dgv); }

            m_ExcelXmlSchreiber = excelXmlSchreiber;
            m_ZeileKopf = m_ExcelXmlSchreiber.ZeileKopf;
            m_AusExcelPfad = m_ExcelXmlSchreiber.AusExcelPfad;
            m_MaxAnzahlZeilen = m_ExcelXmlSchreiber.MaxAnzahlZeilen;
            m_AnzahlNachkommaStellen = m_ExcelXmlSchreiber.AnzahlNachkommaStellen;

            if ((m_fgExportAktivieren) && (dgv.SelectedRows.Count > 0) && (string.IsNullOrWhiteSpace(m_FormHaupt.m_TabellenInfo.MutterId)))
            {
                // Every log write in this class is guarded by a null test on m_Log, so with the
                // other constructor no log is written.
                m_Log = new SYVELIO.Log(LogPfad);

                m_DB = new SYVELIO.DBFactory();
                m_DB.VerbindungsString = m_FormHaupt.m_DB.VerbindungsString;
                m_DB.Provider = m_FormHaupt.m_DB.Provider;
                m_DB.Verbinden(m_DB.Provider, m_DB.VerbindungsString);

                m_DBPara = new SYVELIO.DB();
                m_DBPara.VerbindungsString = m_FormHaupt.m_DBPara.VerbindungsString;
                m_DBPara.Verbinden(m_DBPara.VerbindungsString);

                m_MDBParaPfad = m_FormHaupt.m_MDBParaPfad;

                m_MutterTabelle = TabellenInfoLesen(MutterTabelleId);
                m_MapFeldInfo = GibMapFeldInfo(m_MutterTabelle.Id, ref m_MutterTabelle);

                m_fgSYVELIO = m_FormHaupt.m_fgSYVELIO;
                m_fgFarben = fgFarben;
                m_StdHintergrund = StdHintergrund;
                m_AlleIds = HoleAlleUntertabellenIds(m_MutterTabelle.Id);
                m_fgDataSetGeladen = false;
                m_AnzahlDSGesamt = m_DataGridView.RowCount;
                m_fgExport = false;
                m_fgAbbrechen = true;
                m_fgAbbruchBeiSchliessen = fgAbbruchBeiSchliessen;

                m_AusgewaehltGesamt = m_DataGridView.SelectedRows.Count;
                if (m_AusgewaehltGesamt > 0) { m_fgSelectedRows = true; } else { m_fgSelectedRows = false; }
                m_FaktorAusgewaehlt = (double)m_DataGridView.SelectedRows.Count / (double)m_DataGridView.Rows.Count;
                m_FaktorAusgewaehlt = 1;
                m_LetzterSelectedIndex = m_DataGridView.Rows.Count - 1;
                for (int i = 0; i < m_DataGridView.Rows.Count; i++)
                {
                    if (m_DataGridView.Rows[i].Selected) { m_LetzterSelectedIndex = i; }
                }

                // Ermittle die Spalte für den Schlüssel beim obersten Element!
                m_iSpalteId = -1;
                string FeldName = "";
                if (m_MapFeldInfo.ContainsKey(m_MutterTabelle.SchluesselFeld))
                {
                    FeldInfo feldInfo = (FeldInfo)m_MapFeldInfo[m_MutterTabelle.SchluesselFeld];
                    FeldName = string.IsNullOrEmpty(feldInfo.FeldAlias.Trim()) ? m_MutterTabelle.SchluesselFeld : feldInfo.FeldAlias;
                    m_iSpalteId = SpaltenIndex(FeldName, true);
                }

                if (m_iSpalteId == -1)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", FeldName));
                    return;
                }

                m_ExportSchluessel = new List<string>();
                foreach (DataGridViewRow row in m_DataGridView.Rows)
                {
                    string Schluessel = row.Cells[m_iSpalteId].Value.ToString();
                    if (m_fgSelectedRows)
                    {
                        if (row.Selected)
                        {
                            m_ExportSchluessel.Add(Schluessel);
                            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "Oberster Schluessel: " + Schluessel); }
                        }
                    }
                    else
                    {
                        m_ExportSchluessel.Add(Schluessel);
                        if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "Oberster Schluessel: " + Schluessel); }
                    }
                }

                TabellenTreeView();
            }
            else
            {
                Microsoft.Office.Interop.Excel.Application xla = new Microsoft.Office.Interop.Excel.Application();
                xla.DisplayAlerts = false;
                string AusExcelPfad = m_ExcelXmlSchreiber.AusExcelPfad;
                xla.Workbooks.Open(AusExcelPfad, 0, false, 5, "", "", false, XlPlatform.xlWindows, "", true, false, 0, true, false, false);
                Microsoft.Office.Interop.Excel.Worksheet ws = xla.ActiveSheet as Microsoft.Office.Interop.Excel.Worksheet;

                if (m_fgFarbschema) { FarbschemaAnwenden(ws); }
                if (m_fgGruppierung) { GruppierungEinfuegen(ws); }

                Microsoft.Office.Interop.Excel.Range range = ws.UsedRange;
                range.Columns.AutoFit();

                ExcelObjektFreigeben(range);
                ExcelObjektFreigeben(ws);

                xla.Visible = true;
                xla.ActiveWindow.WindowState = XlWindowState.xlMinimized;
                xla.ActiveWindow.WindowState = XlWindowState.xlMaximized;
            }
        }

        /// <summary>
        /// Runs on a worker task started by btnOK_Click. It counts and loads the data and stops
        /// when the total exceeds m_MaxAnzahlZeilen or the user cancelled. Otherwise it opens the
        /// workbook in a hidden Excel, nests the sub-table records below each exported grid row,
        /// deletes the rows of unselected or unreached grid rows, then shows Excel and closes the
        /// window.
        /// </summary>
        public void ErweitertenExportAusfuehren()
        {
            // A null main form stops the export when m_fgAbbruchBeiSchliessen is set; the message
            // reports the application as closed.
            if (m_FormHaupt == null && m_fgAbbruchBeiSchliessen)
            {
                SYVELIO.MeldungsFenster.Zeigen("Die Anwendung wurde geschlossen!");
                return;
            }

            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "Beginne Export"); }

            // The counter on the main form is shared across all open export windows. It is
            // incremented here and must be decremented on every return path so the window titles
            // stay accurate. This runs on a worker task, so the form's controls and the counter are
            // changed on the form's thread.
            m_frmExport.Invoke(new MethodInvoker(() =>
            {
                m_FormHaupt.m_AnzahlExcelExports++;
                if (m_FormHaupt.m_AnzahlExcelExports != 0)
                {
                    m_frmExport.Text = (string.Format("Erweiterter Excel-Export ({0})", m_FormHaupt.m_AnzahlExcelExports));
                }
                else
                {
                    m_frmExport.Text = (string.Format("Erweiterter Excel-Export"));
                }
            }));

            // BestimmeAnzahlDaten returns false for a failed load or for a total above
            // m_MaxAnzahlZeilen. m_fgExport still true here means one of these (both reported as
            // too much data); false means the user cancelled.
            if (!BestimmeAnzahlDaten())
            {
                // Dropping the DataSet and the collected keys forces a full reload on the next
                // attempt.
                DataSetZuruecksetzen();
                if (m_fgExport)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Die Datenmenge ist zu groß! Reduzieren Sie die zu exportierenden Untertabellen, oder starten Sie den Export erneut mit weniger ausgewählten Elementen");
                    SetzeText(m_lblStatus, "Status: Zuviele Daten!", TextMode.Set);
                }
                else
                {
                    SetzeText(m_lblStatus, "Status:", TextMode.Set);
                }
                // Re-enables the controls, releases the counter slot taken above and clears both
                // flags, so the window can close again.
                m_frmExport.Invoke(new MethodInvoker(() =>
                {
                    m_btnOK.Enabled = true;
                    m_btnDSBestimmen.Enabled = true;
                    m_tvStruktur.Enabled = true;
                    m_FormHaupt.m_AnzahlExcelExports--;
                    if (m_FormHaupt.m_AnzahlExcelExports != 0)
                    {
                        m_frmExport.Text = (string.Format("Erweiterter Excel-Export ({0})", m_FormHaupt.m_AnzahlExcelExports));
                    }
                    else
                    {
                        m_frmExport.Text = (string.Format("Erweiterter Excel-Export"));
                    }
                    m_fgExport = false;
                    m_fgAbbrechen = true;
                }));
                if (m_Log != null) { m_Log.Schliessen(); }
                if (m_Log != null) { m_Log = null; }
                return;
            }

            // Reached when the data fitted but Abbrechen cleared m_fgExport in the meantime; the
            // same clean-up runs without the size message.
            if (!m_fgExport)
            {
                DataSetZuruecksetzen();
                SetzeText(m_lblStatus, "Status:", TextMode.Set);
                m_frmExport.Invoke(new MethodInvoker(() =>
                {
                    m_btnOK.Enabled = true;
                    m_btnDSBestimmen.Enabled = true;
                    m_tvStruktur.Enabled = true;
                    m_FormHaupt.m_AnzahlExcelExports--;
                    if (m_FormHaupt.m_AnzahlExcelExports != 0)
                    {
                        m_frmExport.Text = (string.Format("Erweiterter Excel-Export ({0})", m_FormHaupt.m_AnzahlExcelExports));
                    }
                    else
                    {
                        m_frmExport.Text = (string.Format("Erweiterter Excel-Export"));
                    }
                    m_fgAbbrechen = true;
                }));
                if (m_Log != null) { m_Log.Schliessen(); }
                if (m_Log != null) { m_Log = null; }
                return;
            }

            // A separate Excel instance with alerts off. IgnoreRemoteRequests makes it ignore
            // remote (DDE) requests from other applications while it is filled; btnAbbrechen_Click
            // and the end of the export switch this back.
            xla = new Microsoft.Office.Interop.Excel.Application();
            xla.DisplayAlerts = false;
            xla.IgnoreRemoteRequests = true;

            string s_Excel = m_AusExcelPfad;
            xlwb = xla.Workbooks.Open(s_Excel, 0, false, 5, "", "", false, XlPlatform.xlWindows, "", true, false, 0, true, false, false);
            ws = xla.ActiveSheet as Microsoft.Office.Interop.Excel.Worksheet;

            // Freezes the panes below the header row, so the headers stay visible while scrolling.
            xla.ActiveWindow.SplitRow = m_ZeileKopf;
            xla.ActiveWindow.FreezePanes = true;

            // The loop treats sheet row m_ZeileKopf + 1 as the first grid row and the following
            // rows in grid order. Sub-table data start at column 3, and the table label goes one
            // column to the left, in column 2.
            int Zeile = m_ZeileKopf + 1;
            int Spalte = 3;

            // Data area from the first row under the header to the last used row and column,
            // filled with the standard background when colours are on.
            range = ws.Range[SYVELIO.Excel.ZellenName(m_ZeileKopf + 1, 1),
                       SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, ws.UsedRange.Columns.Count)];
            if (m_fgFarben) { range.Interior.Color = ColorTranslator.ToOle(m_StdHintergrund); }

            // One header/data colour pair per nesting level; level 5 starts again with the first
            // pair.
            List<FuellFarben> Farben = new List<FuellFarben>();
            Farben.Add(new FuellFarben(Color.DarkGreen, Color.LightGreen));
            Farben.Add(new FuellFarben(Color.DarkMagenta, Color.Magenta));
            Farben.Add(new FuellFarben(Color.Goldenrod, Color.Yellow));
            Farben.Add(new FuellFarben(Color.Brown, Color.Chocolate));

            m_ExportBeginn = DateTime.Now;
            m_ExportiertGesamt = 0;
            m_AnzahlDSAktuell = 0;
            m_ExportProzent = 0;
            int iRow = 0;

            SetzeText(m_lblStatus, "Status: Starte Export", TextMode.Set);
            foreach (DataGridViewRow row in m_DataGridView.Rows)
            {
                // Stops on cancel, or when the main form is gone and m_fgAbbruchBeiSchliessen is
                // set; && binds before ||, so the second test is the pair.
                if (!m_fgExport || m_FormHaupt == null && m_fgAbbruchBeiSchliessen) { break; }
                SetzeText(m_lblStatus, "Status: Verarbeite Zeile " + (iRow + 1).ToString(), TextMode.Set);
                ExportFortschrittUpdate();
                string Schluessel = row.Cells[m_iSpalteId].Value.ToString();
                m_AktSchluessel = Schluessel;
                // First sheet row the sub-table records of this grid row will take, directly under
                // it.
                int GruppierungVon = Zeile + 1;
                if (m_fgSelectedRows)
                {
                    if (row.Selected)
                    {
                        m_ExportiertGesamt++;
                        // Inserts the sub-table records of this key below Zeile, starting at
                        // nesting level 1, and moves Zeile to the last inserted row.
                        HoleDatenUntertabellen(m_fgFarben, m_StdHintergrund, Farben, 1, ws, ref Zeile, Spalte, m_AlleIds, m_MutterTabelle.Id, Schluessel, m_ds);
                    }
                }
                else
                {
                    HoleDatenUntertabellen(m_fgFarben, m_StdHintergrund, Farben, 1, ws, ref Zeile, Spalte, m_AlleIds, m_MutterTabelle.Id, Schluessel, m_ds);
                }

                range = ws.Rows[Zeile] as Microsoft.Office.Interop.Excel.Range;
                int GruppierungBis = Zeile;
                // Groups the inserted rows under the grid row when any were inserted, puts the
                // summary row above them and collapses them with ShowLevels(1). E.g. a grid row at
                // 5 with 3 inserted rows moves Zeile to 8, and rows 6:8 are grouped.
                if (GruppierungVon <= GruppierungBis)
                {
                    range = ws.Range[SYVELIO.Excel.ZellenName(GruppierungVon, Spalte), SYVELIO.Excel.ZellenName(GruppierungBis, Spalte)];
                    range = ws.Rows[string.Format("{0}:{1}", GruppierungVon, GruppierungBis)] as Microsoft.Office.Interop.Excel.Range;
                    range.Group();
                    ws.Outline.SummaryRow = Microsoft.Office.Interop.Excel.XlSummaryRow.xlSummaryAbove;
                    ws.Outline.ShowLevels(1);
                }

                iRow++;
                ExportFortschrittUpdate();
                ExportZeitUpdate();

                // In selection mode an unselected row is deleted and Zeile stays put, so the next
                // grid row moves up into it; a selected row moves Zeile past its group. Example
                // with the header in row 1, five rows and indices 1 and 2 selected: sheet row 2
                // (index 0) is deleted, indices 1 and 2 get their records, and index 3 ends the
                // loop.
                if (m_fgSelectedRows)
                {
                    if (!row.Selected)
                    {
                        if (m_ExportiertGesamt >= m_AusgewaehltGesamt)
                        {
                            m_fgExport = false;
                            break;
                        }
                        range = ws.Range[SYVELIO.Excel.ZellenName(Zeile, 1), SYVELIO.Excel.ZellenName(Zeile, 1)];
                        range.EntireRow.Delete(XlDeleteShiftDirection.xlShiftUp);
                    }
                    else
                    {
                        Zeile++;
                        m_AnzahlDSAktuell++;
                        ExportFortschrittUpdate();
                    }
                }
                else
                {
                    Zeile++;
                    m_AnzahlDSAktuell++;
                    ExportFortschrittUpdate();
                }
            }

            // After a cancel or an early stop, the sheet rows from the current position to the
            // last used row are deleted, which removes the grid rows the loop did not reach.
            if (!m_fgExport)
            {
                range = ws.Range[SYVELIO.Excel.ZellenName(Zeile, 1), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, 1)];
                range.EntireRow.Delete(XlDeleteShiftDirection.xlShiftUp);
            }
            // m_fgAbbrechen must be true before the Close below, or frmExport_FormClosing would
            // refuse to close the window.
            m_fgExport = false;
            m_fgAbbrechen = true;

            // The group-name row is added only now, after all row positions based on m_ZeileKopf
            // are done, because it inserts a row above the header.
            if (m_fgGruppierung) { GruppierungEinfuegen(ws); }

            range = ws.UsedRange;
            range.Columns.AutoFit();

            // Excel accepts remote requests again before it is shown to the user.
            xla.IgnoreRemoteRequests = false;
            xla.Visible = true;
            // The export window's state is read on the window's thread. A minimised export window
            // leaves Excel minimised as well; otherwise Excel ends maximised.
            if ((FormWindowState)m_frmExport.Invoke(new Func<FormWindowState>(() => m_frmExport.WindowState)) == FormWindowState.Minimized)
            {
                xla.ActiveWindow.WindowState = XlWindowState.xlMinimized;
            }
            else
            {
                xla.ActiveWindow.WindowState = XlWindowState.xlMinimized;
                xla.ActiveWindow.WindowState = XlWindowState.xlMaximized;
            }

            // Releases the counter slot taken at the start of the export.
            m_frmExport.Invoke(new MethodInvoker(() =>
            {
                m_FormHaupt.m_AnzahlExcelExports--;
                if (m_FormHaupt.m_AnzahlExcelExports != 0)
                {
                    m_frmExport.Text = (string.Format("Erweiterter Excel-Export ({0})", m_FormHaupt.m_AnzahlExcelExports));
                }
                else
                {
                    m_frmExport.Text = (string.Format("Erweiterter Excel-Export"));
                }
            }));

            // Only the range and sheet references are released; the workbook and Excel stay open
            // for the user.
            ExcelObjektFreigeben(range);
            ExcelObjektFreigeben(ws);

            // Closing runs on the window's thread. On an error it is logged and the log closed,
            // and the log lines after the catch then do nothing because m_Log is null.
            try
            {
                m_frmExport.Invoke(new MethodInvoker(m_frmExport.Close));
                m_frmExport = null;
            }
            catch (Exception Ex)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("Fehler beim Schliessen der Export-Form! Ausnahme:\r\n\r\n{0}\r\n", Ex.ToString()));
                }
                if (m_Log != null) { m_Log.Schliessen(); }
                if (m_Log != null) { m_Log = null; }
            }
            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "Export beendet"); }
            if (m_Log != null) { m_Log.Schliessen(); }
            if (m_Log != null) { m_Log = null; }
        }
        #endregion 

        #region Control Events
        /// <summary>
        /// Locks the tree and the start buttons, sets both flags for a running task and starts the
        /// export on a worker task. The wait cursor covers only the start, since StartNew returns
        /// at once.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            using (new SYVELIO.WarteMausZeiger(m_frmExport))
            {
                m_btnOK.Enabled = false;
                m_btnDSBestimmen.Enabled = false;
                m_btnAbbrechen.Enabled = true;
                m_tvStruktur.Enabled = false;
                m_fgExport = true;
                m_fgAbbrechen = false;

                System.Threading.Tasks.Task.Factory.StartNew(() => ErweitertenExportAusfuehren());
            }
        }

        /// <summary>
        /// Same set-up as btnOK_Click, but the task only loads and counts the data in AnzahlDaten.
        /// </summary>
        private void btnDSBestimmen_Click(object sender, EventArgs e)
        {
            using (new SYVELIO.WarteMausZeiger(m_frmExport))
            {
                m_btnOK.Enabled = false;
                m_btnDSBestimmen.Enabled = false;
                m_btnAbbrechen.Enabled = true;
                m_tvStruktur.Enabled = false;
                m_fgExport = true;
                m_fgAbbrechen = false;

                System.Threading.Tasks.Task.Factory.StartNew(() => AnzahlDaten());
            }
        }

        /// <summary>
        /// While a task runs, clearing m_fgExport asks it to stop, and the task finishes its own
        /// clean-up. With no task running, the button closes the window.
        /// </summary>
        private void btnAbbrechen_Click(object sender, EventArgs e)
        {
            if (m_fgExport)
            {
                SetzeText(m_lblStatus, "Status: Export wird abgebrochen... bitte warten!", TextMode.Set);
                m_fgExport = false;
                m_btnOK.Enabled = false;
                m_btnDSBestimmen.Enabled = false;
                m_btnAbbrechen.Enabled = false;
                // Lets Excel take remote requests again at once, since the export resets this only
                // at its end.
                if (xla != null) { xla.IgnoreRemoteRequests = false; }
            }
            else
            {
                try
                {
                    if (xla != null) { xla.IgnoreRemoteRequests = false; }
                    m_frmExport.Close();
                    m_frmExport = null;
                }
                catch (Exception Ex)
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("Fehler beim Schliessen der Export-Form! Ausnahme:\r\n\r\n{0}\r\n", Ex.ToString()));
                    }
                }
                if (m_Log != null) { m_Log.Schliessen(); }
                if (m_Log != null) { m_Log = null; }
            }
        }

        /// <summary>
        /// Refuses to close while a task runs (m_fgAbbrechen false); otherwise saves the window
        /// position through m_DBParaKunde.
        /// </summary>
        private void frmExport_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_fgAbbrechen == false)
            {
                e.Cancel = true;
                SYVELIO.MeldungsFenster.Zeigen("Nicht möglich während eines laufenden Exports!");
                return;
            }

            DiensteAllgemein.FormPositionSchreiben(m_frmExport, m_FormHaupt.m_DBParaKunde);
        }
        #endregion

        #region Calculations
        /// <summary>
        /// Worker-task counterpart of the export for the Daten bestimmen button: it loads and
        /// counts, shows Zuviele Daten when the total is too large, and resets the window. A
        /// successful load stays in m_ds, so a following export with an unchanged tree reuses it.
        /// </summary>
        private void AnzahlDaten()
        {
            // Counting also takes a slot in the shared export counter while it runs, and releases
            // it before returning. Like the export it runs on a worker task, so the form's controls
            // and the counter are changed on the form's thread.
            m_frmExport.Invoke(new MethodInvoker(() =>
            {
                m_FormHaupt.m_AnzahlExcelExports++;
                if (m_FormHaupt.m_AnzahlExcelExports != 0)
                {
                    m_frmExport.Text = (string.Format("Erweiterter Excel-Export ({0})", m_FormHaupt.m_AnzahlExcelExports));
                }
                else
                {
                    m_frmExport.Text = (string.Format("Erweiterter Excel-Export"));
                }
            }));
            if (!BestimmeAnzahlDaten())
            {
                SetzeText(m_lblStatus, "Status: Zuviele Daten!", TextMode.Set);
                DataSetZuruecksetzen();
            }

            // A cancel during loading clears m_fgExport; what was loaded is then discarded as
            // well.
            if (!m_fgExport)
            {
                SetzeText(m_lblStatus, "Status:", TextMode.Set);
                DataSetZuruecksetzen();
            }
            m_frmExport.Invoke(new MethodInvoker(() =>
            {
                m_btnOK.Enabled = true;
                m_btnDSBestimmen.Enabled = true;
                m_btnAbbrechen.Enabled = false;
                m_tvStruktur.Enabled = true;
                m_fgExport = false;
                m_fgAbbrechen = true;
                m_FormHaupt.m_AnzahlExcelExports--;
                if (m_FormHaupt.m_AnzahlExcelExports != 0)
                {
                    m_frmExport.Text = (string.Format("Erweiterter Excel-Export ({0})", m_FormHaupt.m_AnzahlExcelExports));
                }
                else
                {
                    m_frmExport.Text = (string.Format("Erweiterter Excel-Export"));
                }
            }));
            return;
        }

        /// <summary>
        /// Loads only when no valid DataSet exists; otherwise it checks the earlier total again.
        /// E.g. 1,200 sub-table rows and 30 selected rows give 1,230, which passes a limit of
        /// 65,000 but fails a limit of 1,000.
        /// </summary>
        private bool BestimmeAnzahlDaten()
        {
            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "Bestimme Anzahl Daten"); }
            bool Erfolg = true;

            if (!m_fgDataSetGeladen || m_ds == null)
            {
                SetzeText(m_lblStatus, "Status: Übernehme Auswahl", TextMode.Set);
                // Copies the tree's check boxes into m_AlleIds before loading, so only ticked
                // tables are queried.
                foreach (TreeNode node in m_tvStruktur.Nodes)
                {
                    Erfolg = AuswahlUebernehmen(node);
                }

                m_AnzahlDSGesamt = 0;
                m_ds = new System.Data.DataSet("Untertabellen");
                Erfolg = DataSetLaden();
                foreach (DataTable TmpTab in m_ds.Tables)
                {
                    m_AnzahlDSGesamt += TmpTab.Rows.Count;
                }
                // Adds the selected rows of the grid copy, which are written to the sheet as well.
                m_AnzahlDSGesamt += m_DataGridView.SelectedRows.Count;
                if (m_fgExport) { SetzeText(m_lblAnzDS, "Anzahl Daten: " + m_AnzahlDSGesamt.ToString(), TextMode.Set); }
            }

            // A total equal to the limit still passes; a failed load fails whatever the count.
            if (Erfolg && m_MaxAnzahlZeilen >= m_AnzahlDSGesamt)
            {
                Erfolg = true;
            }
            else
            {
                Erfolg = false;
            }
            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "Anzahl Daten: " + m_AnzahlDSGesamt.ToString()); }
            return Erfolg;
        }

        /// <summary>
        /// Walks the tree depth-first and sets the export flag of each list entry whose table id
        /// matches the node name. A table listed under two mothers has a node with the same name
        /// under each, so the node visited last sets the flag for both entries. Returns true in
        /// every case.
        /// </summary>
        private bool AuswahlUebernehmen(TreeNode node)
        {
            foreach (ExportTabelle ExTab in m_AlleIds)
            {
                if (node.Name == ExTab.m_TabId)
                {
                    if (node.Checked)
                    {
                        ExTab.m_fgExport = true;
                    }
                    else
                    {
                        ExTab.m_fgExport = false;
                    }
                }
            }

            foreach (TreeNode tmpNode in node.Nodes)
            {
                AuswahlUebernehmen(tmpNode);
            }

            return true;
        }

        /// <summary>
        /// Doubles single quotes for use inside a quoted SQL or DataTable filter literal, e.g. a'b
        /// becomes a''b; null becomes an empty string.
        /// </summary>
        private static string SQLText(string Wert)
        {
            return Wert == null ? "" : Wert.Replace("'", "''");
        }

        /// <summary>
        /// Builds the sub-table list below MutterId depth-first: each child the query finds is
        /// added and followed directly by its own descendants. Returns null when the parameter
        /// database cannot be opened or queried; a recursive call that returns null adds nothing.
        /// </summary>
        private List<ExportTabelle> HoleAlleUntertabellenIds(string MutterId)
        {
            List<ExportTabelle> alleIds = new List<ExportTabelle>();

            // Achtung globale T_Auswahllisten können mehrfach in einer Tabelle auftreten!
            string SQL = string.Format(@"
SELECT DISTINCT
  t.Id,
  t.MutterId,
  t.Bezeichner,
  t.UTab_SortierIndex
FROM
  T_Sachdaten_Tabellen t
WHERE
  t.MutterId = '{0}'

UNION

SELECT DISTINCT
  r.Id_Untertabelle as Id,
  r.Id_Muttertabelle as MutterId,
  t.Bezeichner,
  r.UTab_SortierIndex
FROM
  T_Untertabellen_Referenzen r
  LEFT JOIN T_Sachdaten_Tabellen t ON t.Id = r.Id_Untertabelle
WHERE
  r.Id_Muttertabelle = '{0}'

ORDER BY
 4,
 1
", SQLText(MutterId));

            // The query joins the direct children (by MutterId) with the referenced sub-tables and
            // sorts them by sort index, then by id (ORDER BY 4, 1). UNION removes only rows equal
            // in all four columns, so the same table can appear twice with different sort indices.
            SYVELIO.DB dbTmp = new SYVELIO.DB();
            dbTmp.VerbindungsString = m_DBPara.VerbindungsString;
            if (!dbTmp.Verbinden(dbTmp.VerbindungsString)) { return null; }
            if (!dbTmp.SQLAbfrage(SQL))
            {
                dbTmp.Reader.Close();
                return null;
            }
            if (dbTmp.Reader.HasRows)
            {
                while (dbTmp.Reader.Read())
                {
                    alleIds.Add(new ExportTabelle(dbTmp.Reader["Id"].ToString(),
                                                  dbTmp.Reader["MutterId"].ToString(),
                                                  dbTmp.Reader["Bezeichner"].ToString()));

                    // The recursion runs inside the read loop on a connection of its own, so one
                    // open connection per tree level exists at the same time.
                    List<ExportTabelle> UAlleIds = HoleAlleUntertabellenIds(dbTmp.Reader["Id"].ToString());
                    if (UAlleIds != null) { alleIds.AddRange(UAlleIds); }
                }
            }
            dbTmp.Reader.Close();
            return alleIds;
        }

        /// <summary>
        /// The column header is matched by regular expression against the field name or its
        /// translated label, case-insensitively. The whole header text must match.
        /// </summary>
        private int SpaltenIndex(string SpaltenName, bool fgFlrMdg)
        {
            // An empty name never matches; -1 is returned without a message.
            if (string.IsNullOrEmpty(SpaltenName))
            {
                return -1;
            }
            int iSpalte = -1;
            foreach (DataGridViewColumn column in m_DataGridView.Columns)
            {
                // The first matching column in grid order wins.
                if (Regex.IsMatch(column.HeaderText, "^(?:" + SpaltenName + "|" + m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName) + ")$", RegexOptions.IgnoreCase))
                {
                    iSpalte = column.Index;
                    break;
                }
            }
            // fgFlrMdg decides whether a missing column is also reported to the user, with the
            // name translated.
            if (iSpalte == -1)
            {
                if (fgFlrMdg)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format(m_FormHaupt.m_Dol.Ueb("UDV", "kann Spalte '{0}' nicht finden!"), m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName)));
                }
                return -1;
            }
            return iSpalte;
        }

        /// <summary>
        /// Writes the records of every flagged table whose mother in the list is MutterTabId and
        /// whose mother field matches Id below sheet row Zeile. Each table gets a label and header
        /// row followed by its data rows, and deeper tables are written recursively one column
        /// further right. Zeile is moved to the last row written. The return value adds this
        /// level's data rows to the count from the last recursive call.
        /// </summary>
        private int HoleDatenUntertabellen(bool fgFarben, Color StdHintergrund, List<FuellFarben> Farben, int Ebene,
                                   Microsoft.Office.Interop.Excel.Worksheet ws, ref int Zeile, int Spalte, List<ExportTabelle> AlleIds, string MutterTabId,
                                   string Id, DataSet ds)
        {
            List<string> TmpTabIds = new List<string>();
            int UntereEbenen = 0;
            int UnterZeilen = 0;

            if (m_fgExport)
            {
                int Farbanz = Farben.Count;
                // Maps the nesting depth onto the colour list: with four pairs, level 5 uses index
                // 0 and level 6 index 1.
                if (Ebene > Farbanz) { do { Ebene -= Farbanz; } while (Ebene > Farbanz); }
                int FarbIndex = Ebene - 1;

                foreach (ExportTabelle ExTab in AlleIds)
                {
                    if (ExTab.m_fgExport)
                    {
                        TabellenInfo TmpTabInfo = TabellenInfoLesen(ExTab.m_TabId);
                        // A table whose settings cannot be read ends this level early and returns
                        // the rows written so far.
                        if (TmpTabInfo == null) { return UnterZeilen; }
                        // The mother id comes from the list entry, not from the table settings,
                        // because a referenced table hangs under a mother other than the one
                        // stored with the table.
                        TmpTabInfo.MutterId = ExTab.m_MutterId;

                        bool fgTabEinfuegen = false;
                        // TmpTabIds keeps a table listed twice under the same mother from being
                        // written twice for this key.
                        if (TmpTabInfo.MutterId == MutterTabId)
                        {
                            fgTabEinfuegen = true;
                            if (!TmpTabIds.Contains(TmpTabInfo.Id))
                            {
                                TmpTabIds.Add(TmpTabInfo.Id);
                            }
                            else
                            {
                                fgTabEinfuegen = false;
                            }
                        }
                        if (fgTabEinfuegen)
                        {
                            SetzeText(m_lblStatus, "Status: Tabelle: " + TmpTabInfo.Bezeichner, TextMode.Set);
                            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, m_AktSchluessel + ":\t" + "Hole Daten aus Tabelle: " + TmpTabInfo.Id); }
                            bool fgUnterTabellen = fgWeitereUntertabellen(AlleIds, TmpTabInfo.Id);

                            DataTable Tabelle = null;
                            // DataSetLaden stored each table under its table id, so the table is
                            // found by name.
                            foreach (DataTable TmpTab in ds.Tables)
                            {
                                if (TmpTab.TableName == ExTab.m_TabId)
                                {
                                    Tabelle = TmpTab;
                                    break;
                                }
                            }
                            if (Tabelle != null)
                            {
                                foreach (DataColumn tmpCol in Tabelle.Columns)
                                {
                                    if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, m_AktSchluessel + ":\t" + "Tabellenspalte: " + tmpCol.ColumnName); }
                                }

                                // Builds a filter on the rows already loaded, e.g. mother field FK
                                // and key 7 give FK IN ( '7' ) for a text type and FK IN ( 7 ) for
                                // a number type.
                                string Filter = @"^MutterId";
                                Filter = MutterIdKlauselErsetzen(TmpTabInfo, Filter, Id);
                                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, m_AktSchluessel + ":\t" + "Klausel: " + Filter); }

                                DataRow[] matchingRows = null;
                                try
                                {
                                    // A filter the DataTable cannot parse is logged and treated as
                                    // no match.
                                    matchingRows = Tabelle.Select(Filter);
                                }
                                catch (Exception Ex)
                                {
                                    if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, m_AktSchluessel + ":\t" + "Ausnahme:\r\n\r\n" + Ex.ToString() + "\r\n"); }
                                }

                                if (matchingRows != null)
                                {
                                    if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, m_AktSchluessel + ":\t" + "Anzahl Datensaetze: " + matchingRows.Length.ToString()); }
                                    if (matchingRows.Length >= 1)
                                    {
                                        // Collects the matches in the order of the table's rows,
                                        // comparing them by reference; the cost grows with the
                                        // number of table rows times the number of matches.
                                        List<DataRow> rows = new List<DataRow>();
                                        foreach (var dataRow in Tabelle.Rows)
                                        {
                                            foreach (var tmpRow in matchingRows)
                                            {
                                                if (dataRow == tmpRow)
                                                {
                                                    rows.Add((DataRow)dataRow);
                                                }
                                            }
                                        }
                                        // Key column of the table. Its value in each row becomes
                                        // the mother key of the next level; -1 makes that key NA.
                                        int IDIndex = IndexPrimaerSchluesselSpalte(Tabelle, TmpTabInfo);
                                        if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, m_AktSchluessel + ":\t" + "ID Index: " + IDIndex.ToString()); }

                                        // Row for the table label and column headers, directly
                                        // under the current position.
                                        Zeile = Zeile + 1;
                                        System.Collections.Hashtable MapFeldInfo = GibMapFeldInfo(ExTab.m_TabId, ref TmpTabInfo);

                                        // The inserted row is fetched again at the same index,
                                        // then its outline level is removed and its formats
                                        // cleared, so it does not carry the grouping or formats of
                                        // the rows around it.
                                        Range zeilenRange = ws.Rows[Zeile] as Range;
                                        zeilenRange.Insert(XlInsertShiftDirection.xlShiftDown);
                                        zeilenRange = ws.Rows[Zeile] as Range;
                                        GruppierungAufheben(zeilenRange);
                                        zeilenRange.ClearFormats();

                                        // Hintergrundfarbe setzen
                                        range = ws.Range[SYVELIO.Excel.ZellenName(Zeile, 1),
                                               SYVELIO.Excel.ZellenName(Zeile, ws.UsedRange.Columns.Count)];
                                        if (fgFarben) { range.Interior.Color = ColorTranslator.ToOle(StdHintergrund); }


                                        // The label goes one column left of Spalte and the headers
                                        // from Spalte on, in this level's header colour.
                                        UeberschriftEinfuegen(TmpTabInfo.Bezeichner, Farben[FarbIndex].m_Ueberschrift, Tabelle, MapFeldInfo, ws, Zeile, Spalte);

                                        foreach (DataRow row in rows)
                                        {
                                            // A cancel stops after the current record; rows
                                            // already inserted remain in the sheet.
                                            if (!m_fgExport) { break; }
                                            Zeile = Zeile + 1;

                                            UnterZeilen++;

                                            // First row that child records of this record would
                                            // take.
                                            int ZeileVon = Zeile + 1;

                                            string result = IDIndex >= 0 ? row[IDIndex].ToString() : "NA";
                                            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, m_AktSchluessel + ":\t" + "ID Datensatz: " + result); }

                                            zeilenRange = ws.Rows[Zeile] as Range;
                                            zeilenRange.Insert(XlInsertShiftDirection.xlShiftDown);
                                            zeilenRange = ws.Rows[Zeile] as Range;
                                            GruppierungAufheben(zeilenRange);
                                            zeilenRange.ClearFormats();

                                            // Hintergrundfarbe setzen
                                            range = ws.Range[SYVELIO.Excel.ZellenName(Zeile, 1),
                                                   SYVELIO.Excel.ZellenName(Zeile, ws.UsedRange.Columns.Count)];
                                            if (fgFarben) { range.Interior.Color = ColorTranslator.ToOle(StdHintergrund); }

                                            DatenEinfuegen(fgFarben, Farben[FarbIndex].m_Daten, Tabelle, row, MapFeldInfo, ws, Zeile, Spalte);

                                            // Children are written one column further right and
                                            // one colour level deeper, filtered by this record's
                                            // key.
                                            if (fgUnterTabellen)
                                            {
                                                UntereEbenen = HoleDatenUntertabellen(fgFarben, StdHintergrund, Farben, Ebene + 1, ws, ref Zeile, Spalte + 1, AlleIds, TmpTabInfo.Id, result, ds);
                                            }
                                            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, m_AktSchluessel + ":\t" + "Untergeordnete Datensaetze: " + UntereEbenen.ToString()); }
                                            int ZeileBis = Zeile;
                                            // UntereEbenen is not reset per record, so the test
                                            // also needs ZeileVon <= ZeileBis. A record without
                                            // children leaves Zeile unchanged, which puts ZeileVon
                                            // one past ZeileBis and groups nothing. E.g. a record
                                            // at row 10 with children in rows 11 to 14 groups
                                            // 11:14 under it.
                                            if ((UntereEbenen > 0) && (ZeileVon <= ZeileBis))
                                            {
                                                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, m_AktSchluessel + ":\t" + "Gruppierung Anfang: " + ZeileVon.ToString()); }
                                                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, m_AktSchluessel + ":\t" + "Gruppierung Ende: " + ZeileBis.ToString()); }

                                                try
                                                {
                                                    range = ws.Range[SYVELIO.Excel.ZellenName(ZeileVon, Spalte), SYVELIO.Excel.ZellenName(ZeileBis, Spalte)];
                                                    range = ws.Rows[string.Format("{0}:{1}", ZeileVon, ZeileBis)] as Range;
                                                    range.Group();
                                                    ws.Outline.SummaryRow = Microsoft.Office.Interop.Excel.XlSummaryRow.xlSummaryAbove;
                                                }
                                                catch (Exception Ex)
                                                {
                                                    if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, m_AktSchluessel + ":\t" + "Fehler beim setzen der Gruppierung!"); }
                                                    if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, m_AktSchluessel + ":\t" + "Ausnahme:\r\n\r\n" + Ex.ToString() + "\r\n"); }
                                                }
                                            }
                                            // Each written record counts toward the progress and
                                            // the time estimate.
                                            m_AnzahlDSAktuell++;
                                            ExportZeitUpdate();
                                            ExportFortschrittUpdate();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return UnterZeilen + UntereEbenen;
        }

        /// <summary>
        /// Turns a filter containing ^MutterId into an IN expression on the table's mother field
        /// for DataTable.Select. Text-like types get the key quoted with doubled quotes, Guid types
        /// go through SQLGuidListe, and other types get the key as it is. An empty key becomes
        /// NULL.
        /// </summary>
        private string MutterIdKlauselErsetzen(TabellenInfo tmpTabelle, string Klausel, string Id)
        {
            if (!string.IsNullOrEmpty(Id))
            {
                if (Regex.IsMatch(tmpTabelle.MutterIdFeld_Typ, @"String|Object|Uri", RegexOptions.IgnoreCase))
                {
                    // Optional quotes around the placeholder are consumed, so a placeholder
                    // already written as '^MutterId' does not end up quoted twice.
                    Klausel = Regex.Replace(Klausel, @"'?\^MutterId'?", "'" + SQLText(Id) + "'");
                }
                else if (Regex.IsMatch(tmpTabelle.MutterIdFeld_Typ, @"Guid", RegexOptions.IgnoreCase))
                {
                    Klausel = Klausel.Replace("^MutterId", SYVELIO.Allgemein.SQLGuidListe(Id));
                }
                else
                {
                    Klausel = Klausel.Replace("^MutterId", Id);
                }
            }
            else
            {
                Klausel = Regex.Replace(Klausel, @"'?\^MutterId'?", "NULL");
            }
            // E.g. field FK, type String and key a'b give FK IN ( 'a''b' ).
            Klausel = tmpTabelle.MutterIdFeld + " IN ( " + Klausel + " )";
            return Klausel;
        }

        /// <summary>
        /// Builds the full query for one mother key. The table's SQL gets ^MutterIdKlausel replaced
        /// by SQL_MutterIdKlausel, and then ^MutterId replaced by the key in the same three ways as
        /// in the filter overload.
        /// </summary>
        private string MutterIdKlauselErsetzen(TabellenInfo tmpTabelle, string Id)
        {
            string Klausel = "";

            if (!string.IsNullOrEmpty(Id))
            {
                // E.g. a clause AND FK = ^MutterId with a number type and key 42 ends up as AND FK
                // = 42 in the query.
                Klausel = tmpTabelle.SQL.Replace("^MutterIdKlausel", tmpTabelle.SQL_MutterIdKlausel);

                if (Regex.IsMatch(tmpTabelle.MutterIdFeld_Typ, @"String|Object|Uri", RegexOptions.IgnoreCase))
                {
                    Klausel = Regex.Replace(Klausel, @"'?\^MutterId'?", "'" + SQLText(Id) + "'");
                }
                else if (Regex.IsMatch(tmpTabelle.MutterIdFeld_Typ, @"Guid", RegexOptions.IgnoreCase))
                {
                    Klausel = Klausel.Replace("^MutterId", SYVELIO.Allgemein.SQLGuidListe(Id));
                }
                else
                {
                    Klausel = Klausel.Replace("^MutterId", Id);
                }
            }
            else
            {
                Klausel = Regex.Replace(Klausel, @"'?\^MutterId'?", "NULL");
            }
            return Klausel;
        }

        /// <summary>
        /// True when any list entry names TabId as its mother, that is, the table has sub-tables in
        /// the export tree, whether they are flagged or not.
        /// </summary>
        private bool fgWeitereUntertabellen(List<ErweiterterExcelExport.ExportTabelle> AlleIds, string TabId)
        {
            bool fgResult = false;
            foreach (ExportTabelle ExTab in AlleIds)
            {
                if (ExTab.m_MutterId == TabId) { fgResult = true; }
            }
            return fgResult;
        }

        /// <summary>
        /// Fills m_ds in two passes over m_AlleIds. The first creates an empty DataTable with the
        /// column layout for each flagged table. The second loads the rows, querying each table
        /// with the grid keys (first level) or the keys collected for its mother, and merges them
        /// without duplicate keys. Returns false when table settings or the layout cannot be read.
        /// </summary>
        private bool DataSetLaden()
        {
            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "Lege Tabellen an"); }
            if (m_fgExport) { SetzeText(m_lblStatus, "Status: Tabellen anlegen", TextMode.Set); }
            foreach (ExportTabelle ExTab in m_AlleIds)
            {
                // A cancel ends the loops and the method still returns true with what was loaded;
                // callers check m_fgExport afterwards.
                if (!m_fgExport) { break; }
                if (ExTab.m_fgExport)
                {
                    if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "Tabelle anlegen: " + ExTab.m_TabId); }
                    SetzeText(m_lblStatus, ".", TextMode.Append);
                    TabellenInfo TmpTabInfo = TabellenInfoLesen(ExTab.m_TabId);
                    if (TmpTabInfo == null) { return false; }
                    TmpTabInfo.MutterId = ExTab.m_MutterId;
                    // A table listed twice gets only one DataTable.
                    bool fgTabelleVorhanden = false;
                    foreach (DataTable TmpTab in m_ds.Tables)
                    {
                        if (TmpTab.TableName == ExTab.m_TabId) { fgTabelleVorhanden = true; }
                    }
                    if (!fgTabelleVorhanden)
                    {
                        if (TmpTabInfo == null) { return false; }

                        // The placeholder is removed and the query wrapped in WHERE 1 = 2, so the
                        // database returns the column layout but no rows. FillSchema also takes
                        // over the key and column settings.
                        string SQL = TmpTabInfo.SQL.Replace("^MutterIdKlausel", "");
                        SQL = "SELECT * FROM (" + SQL + ") WHERE 1 = 2";
                        DataTable Tabelle = new DataTable(ExTab.m_TabId);
                        DbDataAdapter DataAda = m_DB.m_DbFactory.CreateDataAdapter();
                        DataAda.SelectCommand = m_DB.m_DbFactory.CreateCommand();
                        DataAda.SelectCommand.CommandText = SQL;
                        DataAda.SelectCommand.Connection = m_DB.Verbindung;
                        try
                        {
                            DataAda.FillSchema(Tabelle, SchemaType.Source);
                            DataAda.Fill(Tabelle);
                        }
                        catch (OutOfMemoryException Ex)
                        {
                            SYVELIO.MeldungsFenster.Zeigen("Zu wenig Speicher verfügbar! Reduzieren Sie die zu exportierende Datenmenge.");
                            if (m_Log != null)
                            {
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, "Ausnahme:\r\n\r\n" + Ex.ToString() + "\r\n");
                            }
                            return false;
                        }
                        catch (Exception Ex)
                        {
                            if (m_Log != null)
                            {
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("Fehler beim Laden der Daten!"));
                            }
                            if (m_Log != null)
                            {
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, "Ausnahme:\r\n\r\n" + Ex.ToString() + "\r\n");
                            }
                            return false;
                        }
                        m_ds.Tables.Add(Tabelle);
                    }
                }
            }

            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "Daten laden"); }
            if (m_fgExport) { SetzeText(m_lblStatus, "Status: Lade Daten", TextMode.Set); }
            foreach (ExportTabelle ExTab in m_AlleIds)
            {
                if (!m_fgExport) { break; }
                if (ExTab.m_fgExport)
                {
                    if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "Tabelle laden: " + ExTab.m_TabId); }
                    SetzeText(m_lblStatus, ".", TextMode.Append);
                    TabellenInfo TmpTabInfo = TabellenInfoLesen(ExTab.m_TabId);
                    if (TmpTabInfo == null) { return false; }
                    TmpTabInfo.MutterId = ExTab.m_MutterId;
                    DataTable Tabelle = new DataTable();

                    // Direct children of the mother table use the grid keys. Deeper tables take
                    // the m_Schluessel list of their mother's entry, which LadeTabelle filled
                    // earlier because the mother comes first in m_AlleIds.
                    if (ExTab.m_MutterId == m_MutterTabelle.Id)
                    {
                        Tabelle = LadeTabelle(m_ExportSchluessel, TmpTabInfo, ExTab);
                    }
                    else
                    {
                        foreach (ExportTabelle ExTab2 in m_AlleIds)
                        {
                            if (!m_fgExport) { break; }
                            if (ExTab2.m_TabId == ExTab.m_MutterId)
                            {
                                Tabelle = LadeTabelle(ExTab2.m_Schluessel, TmpTabInfo, ExTab);
                                break;
                            }
                        }
                    }

                    foreach (DataTable TmpTab in m_ds.Tables)
                    {
                        if (!m_fgExport) { break; }
                        if (TmpTab.TableName == ExTab.m_TabId)
                        {
                            // Merges the loaded rows into the DataSet table and skips rows whose
                            // key text is already there, so a table listed under two mothers is
                            // loaded twice but each key is stored once.
                            int IDIndex = IndexPrimaerSchluesselSpalte(TmpTab, TmpTabInfo);
                            foreach (DataRow row in Tabelle.Rows)
                            {
                                bool fgDSVorhanden = false;
                                foreach (DataRow TmpRow in TmpTab.Rows)
                                {
                                    if (row[IDIndex].ToString() == TmpRow[IDIndex].ToString())
                                    {
                                        fgDSVorhanden = true;
                                        break;
                                    }
                                }
                                if (!fgDSVorhanden) { TmpTab.Rows.Add(row.ItemArray); }
                            }
                        }
                    }
                }
            }
            // Marks the DataSet as valid until the tree changes or DataSetZuruecksetzen runs.
            m_fgDataSetGeladen = true;
            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "Daten geladen"); }
            return true;
        }

        /// <summary>
        /// Empties and drops the DataSet and the keys collected per table, so the next count or
        /// export loads from scratch. Returns true in every case.
        /// </summary>
        private bool DataSetZuruecksetzen()
        {
            if (m_ds != null)
            {
                m_ds.Clear();
            }
            if (m_ds != null)
            {
                m_ds.Tables.Clear();
            }
            m_ds = null;
            m_fgDataSetGeladen = false;
            foreach (ExportTabelle ExTab in m_AlleIds)
            {
                ExTab.m_Schluessel.Clear();
            }
            return true;
        }

        /// <summary>
        /// Loads one table's rows for a list of mother keys with one query per key. A row is kept
        /// only when its trimmed key is not yet in Tab.m_Schluessel, which also receives the new
        /// keys. After a load error or lack of memory it returns the rows gathered so far; a null
        /// TabInfo returns null.
        /// </summary>
        private DataTable LadeTabelle(List<string> MutterSchluessel, TabellenInfo TabInfo, ExportTabelle Tab)
        {
            if (TabInfo == null) { return null; }

            // Same empty layout query as in DataSetLaden, so rows of the per-key queries can be
            // added by their item arrays.
            string SQL = TabInfo.SQL.Replace("^MutterIdKlausel", "");
            SQL = "SELECT * FROM (" + SQL + ") WHERE 1 = 2";
            DataTable Tabelle = new DataTable(TabInfo.Id);
            DbDataAdapter DataAda = m_DB.m_DbFactory.CreateDataAdapter();
            DataAda.SelectCommand = m_DB.m_DbFactory.CreateCommand();
            DataAda.SelectCommand.CommandText = SQL;
            DataAda.SelectCommand.Connection = m_DB.Verbindung;
            try
            {
                DataAda.FillSchema(Tabelle, SchemaType.Source);
                DataAda.Fill(Tabelle);
            }
            catch (OutOfMemoryException Ex)
            {
                SYVELIO.MeldungsFenster.Zeigen("Zu wenig Speicher verfügbar! Reduzieren Sie die zu exportierende Datenmenge.");
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, "Ausnahme:\r\n\r\n" + Ex.ToString() + "\r\n");
                }
                return Tabelle;
            }
            catch (Exception Ex)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("Fehler beim Laden der Daten!"));
                }
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, "Ausnahme:\r\n\r\n" + Ex.ToString() + "\r\n");
                }
                return Tabelle;
            }

            foreach (string Schluessel in MutterSchluessel)
            {
                if (!m_fgExport) { break; }

                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, TabInfo.Id + "\tMutterschluessel: " + Schluessel); }
                // One database round trip per mother key; 500 keys mean 500 queries.
                string Klausel = MutterIdKlauselErsetzen(TabInfo, Schluessel);
                DataTable TmpTable = new DataTable(TabInfo.Id);

                DataAda = m_DB.m_DbFactory.CreateDataAdapter();
                DataAda.SelectCommand = m_DB.m_DbFactory.CreateCommand();
                DataAda.SelectCommand.CommandText = Klausel;
                DataAda.SelectCommand.Connection = m_DB.Verbindung;
                try
                {
                    DataAda.FillSchema(TmpTable, SchemaType.Source);
                    DataAda.Fill(TmpTable);
                }
                catch (OutOfMemoryException Ex)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Zu wenig Speicher verfügbar! Reduzieren Sie die zu exportierende Datenmenge.");
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, "Ausnahme:\r\n\r\n" + Ex.ToString() + "\r\n");
                    }
                    return Tabelle;
                }
                catch (Exception Ex)
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("Fehler beim Laden der Daten!"));
                    }
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, "Ausnahme:\r\n\r\n" + Ex.ToString() + "\r\n");
                    }
                    return Tabelle;
                }

                int IDIndex = IndexPrimaerSchluesselSpalte(TmpTable, TabInfo);
                foreach (DataRow row in TmpTable.Rows)
                {
                    // Keys are compared after Trim, so ' 7' and '7' count as one record.
                    if (!Tab.m_Schluessel.Contains(row[IDIndex].ToString().Trim()))
                    {
                        if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, TabInfo.Id + "\tSchluessel hinzufuegen: " + row[IDIndex].ToString().Trim()); }

                        Tab.m_Schluessel.Add(row[IDIndex].ToString().Trim());
                        Tabelle.Rows.Add(row.ItemArray);
                    }
                }
            }
            return Tabelle;
        }

        /// <summary>
        /// Gets the key column's index in two steps. IndexOf gives a first result, and the loop
        /// replaces it with the first column whose name equals the trimmed key field exactly, case
        /// included. Returns -1 when neither finds it.
        /// </summary>
        private int IndexPrimaerSchluesselSpalte(DataTable Tabelle, TabellenInfo TabInfo)
        {
            string Spaltenname = TabInfo.SchluesselFeld.Trim();

            if (!string.IsNullOrWhiteSpace(m_AktSchluessel))
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, m_AktSchluessel + ":\t" + "Primaerschluessel-Spalte: " + Spaltenname); }
            }

            int Spaltenindex = Tabelle.Columns.IndexOf(Spaltenname);
            for (int i = 0; i < Tabelle.Columns.Count; i++)
            {
                if (Tabelle.Columns[i].ColumnName == Spaltenname)
                {
                    Spaltenindex = i;
                    break;
                }
            }
            return Spaltenindex;
        }

        /// <summary>
        /// Reads the row's outline level and calls Ungroup while the parsed level is above 1; a
        /// level that cannot be parsed stays 0, and nothing is ungrouped. An exception from Ungroup
        /// is logged, and the method returns false.
        /// </summary>
        private bool GruppierungAufheben(Microsoft.Office.Interop.Excel.Range range)
        {
            bool Erfolg = true;

            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, m_AktSchluessel + ":\t" + "Outline Level: " + range.OutlineLevel.ToString()); }

            int iOutlineLevel = 0;
            if (!int.TryParse(range.OutlineLevel.ToString(), out iOutlineLevel))
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, m_AktSchluessel + ":\t" + "Fehler beim ermitteln des Outline Levels!"); }
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, m_AktSchluessel + ":\t" + "Outline Level Objekt: " + range.OutlineLevel.ToString()); }
            }

            try
            {
                while (iOutlineLevel > 1)
                {
                    range.Ungroup();
                }
            }
            catch (Exception Ex)
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, m_AktSchluessel + ":\t" + "Fehler beim aufheben der Gruppierung!"); }
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, m_AktSchluessel + ":\t" + "Ausnahme:\r\n\r\n" + Ex.ToString() + "\r\n"); }
                Erfolg = false;
            }
            return Erfolg;
        }

        /// <summary>
        /// Reads one table's settings from the parameter database and adds derived values: the
        /// number of sub-tables, the DBMS of its data source, the quoted table and key names, and
        /// the types of the key and mother-id fields. On a failed query it returns null; on an
        /// exception it shows the exception and returns null.
        /// </summary>
        private TabellenInfo TabellenInfoLesen(string TabId)
        {
            TabellenInfo TmpTabInfo = new TabellenInfo();
            try
            {
                SYVELIO.DB dbTmp = new SYVELIO.DB();
                dbTmp.VerbindungsString = m_DBPara.VerbindungsString;
                dbTmp.Verbinden(dbTmp.VerbindungsString);
                string SQL = string.Format("SELECT * FROM T_Sachdaten_Tabellen WHERE Id = '{0}'", SQLText(TabId));
                if (!dbTmp.SQLAbfrage(SQL)) { return null; }
                // Only the first matching row is read; without a row the members stay unset, and
                // the queries below run with an empty id.
                if (dbTmp.Reader.Read())
                {
                    TmpTabInfo.Id = (dbTmp.Reader["Id"].ToString()).Trim();
                    TmpTabInfo.DatenQuelle = (dbTmp.Reader["DatenQuelle"].ToString()).Trim();
                    TmpTabInfo.Bemerkung = dbTmp.Reader["Bemerkung"].ToString().Trim();
                    TmpTabInfo.MutterId = (dbTmp.Reader["MutterId"].ToString()).Trim();
                    TmpTabInfo.MutterIdFeld = dbTmp.Reader["MutterIdFeld"].ToString().Trim();
                    TmpTabInfo.SchluesselFeld = dbTmp.Reader["SchlüsselFeld"].ToString().Trim();
                    TmpTabInfo.Tabelle = dbTmp.Reader["Tabelle"].ToString().Trim();
                    TmpTabInfo.SQL = (dbTmp.Reader["SQL"].ToString()).Trim();
                    TmpTabInfo.SQL_MutterIdKlausel = (dbTmp.Reader["SQL_MutterIdKlausel"].ToString()).Trim();
                    TmpTabInfo.SQL_Neu = dbTmp.Reader["SQL_Neu"].ToString().Trim();
                    TmpTabInfo.SQL_Neu_Nachbereitung = dbTmp.Reader["SQL_Neu_Nachbereitung"].ToString().Trim();
                    TmpTabInfo.Titel = (dbTmp.Reader["Titel"].ToString()).Trim();
                    TmpTabInfo.Bezeichner = dbTmp.Reader["Bezeichner"].ToString().Trim();
                    TmpTabInfo.BezeichnerMz = (dbTmp.Reader["Bezeichner_Mz"].ToString()).Trim();
                    TmpTabInfo.ObjBezeichner = dbTmp.Reader["ObjektBezeichner"].ToString().Trim();
                    TmpTabInfo.BezeichnerFeld = dbTmp.Reader["BezeichnerFeld"].ToString().Trim();
                    TmpTabInfo.BezeichnerLangFeld = dbTmp.Reader["BezeichnerLangFeld"].ToString().Trim();
                    // A table without a long-name field of its own uses the short one.
                    if (TmpTabInfo.BezeichnerLangFeld == "") { TmpTabInfo.BezeichnerLangFeld = TmpTabInfo.BezeichnerFeld; }
                    TmpTabInfo.BezeichnerPfadFeld = (dbTmp.Reader["BezeichnerPfadFeld"].ToString()).Trim();
                    TmpTabInfo.DeskriptorFeld = (dbTmp.Reader["DeskriptorFeld"].ToString()).Trim();
                    TmpTabInfo.NurLesen = Convert.ToBoolean(dbTmp.Reader["NurLesen"]);
                    TmpTabInfo.StartFilter = (dbTmp.Reader["StartFilter"].ToString()).Trim();
                    TmpTabInfo.DALSAREX_RechtswertFeld = (dbTmp.Reader["DALSAREX_RechtswertFeld"].ToString()).Trim();
                    TmpTabInfo.DALSAREX_HochwertFeld = (dbTmp.Reader["DALSAREX_HochwertFeld"].ToString()).Trim();
                    TmpTabInfo.SQLVorLadenDerTabelle = dbTmp.Reader["SQLVorLadenDerTabelle"].ToString().Trim();

                    // DALSAREX_LayernameFeld kann bei Tabellen von Version bis cvUDV 3.0-339 fehlen!
                    int FldIndex = -1;
                    // Optional columns: GetOrdinal throws IndexOutOfRangeException when a column
                    // is missing, and the member keeps its initial value.
                    try
                    {
                        FldIndex = dbTmp.Reader.GetOrdinal("DALSAREX_LayernameFeld");
                        if (!dbTmp.Reader.IsDBNull(FldIndex))
                        {
                            TmpTabInfo.DALSAREX_LayernameFeld = dbTmp.Reader[FldIndex].ToString();
                        }
                    }
                    catch (IndexOutOfRangeException) { }

                    // AlsUntertabelleLoeschen
                    try
                    {
                        FldIndex = dbTmp.Reader.GetOrdinal("alsUnterTabelleLoeschen");
                        TmpTabInfo.AlsUntertabelleLoeschen = Convert.ToBoolean(dbTmp.Reader[FldIndex]);
                    }
                    catch (IndexOutOfRangeException) { }
                } dbTmp.Reader.Close();

                // Anzahl Untertabellen ermitteln
                SQL = string.Format("SELECT count(*) as Anzahl FROM T_Sachdaten_Tabellen WHERE MutterId = '{0}'", SQLText(TmpTabInfo.Id));
                // nUTab counts the direct children plus the referenced sub-tables, e.g. 2 + 1 = 3.
                TmpTabInfo.nUTab = Convert.ToInt32(GibTabInfo(m_DBPara.VerbindungsString, "Anzahl", SQL));

                SQL = string.Format("SELECT count(*) as Anzahl FROM T_Untertabellen_Referenzen WHERE Id_MutterTabelle = '{0}'", SQLText(TmpTabInfo.Id));
                TmpTabInfo.nUTab += Convert.ToInt32(GibTabInfo(m_DBPara.VerbindungsString, "Anzahl", SQL));

                SQL = string.Format("SELECT DBMS FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'", SQLText(TmpTabInfo.DatenQuelle));
                string Provider = GibTabInfo(m_DBPara.VerbindungsString, "DBMS", SQL);
                // Maps the provider text to a DBMS; any other text, an empty result included, maps
                // to Oracle.
                if (Provider == "Jet") { TmpTabInfo.dbms = DBMS.Jet; }
                else if (Provider == "Postgres") { TmpTabInfo.dbms = DBMS.Postgres; }
                else if (Provider == "SQLite") { TmpTabInfo.dbms = DBMS.SQLite; }
                else if (Provider == "SQL Server") { TmpTabInfo.dbms = DBMS.SQLServer; }
                else { TmpTabInfo.dbms = DBMS.Oracle; }

                // Quote character for names: a backtick for Jet, a double quote for the others.
                char TableTrenner = '"';
                if (TmpTabInfo.dbms == DBMS.Jet)
                {
                    TableTrenner = '`';
                }

                // Names already in square brackets are kept as they are; a dotted name is quoted
                // part by part, e.g. schema.tab becomes "schema"."tab".
                try
                {
                    if (Regex.IsMatch(TmpTabInfo.Tabelle, @"^\[.+\]$"))                                                 // Für SQLite, Jet, SQLServer und Access
                    {
                        TmpTabInfo.TabelleMitTrenner = TmpTabInfo.Tabelle;
                    }
                    else if (!TmpTabInfo.Tabelle.Contains("."))
                    {
                        TmpTabInfo.TabelleMitTrenner = TableTrenner + TmpTabInfo.Tabelle + TableTrenner;
                    }
                    else
                        TmpTabInfo.TabelleMitTrenner = TableTrenner + TmpTabInfo.Tabelle.Replace(".", TableTrenner + "." + TableTrenner) + TableTrenner;
                }
                catch (Exception) { }

                // The key field is quoted without the bracket and dotted-name handling used for
                // the table.
                TmpTabInfo.SchluesselFeldMitTrenner = TableTrenner + TmpTabInfo.SchluesselFeld + TableTrenner;

                SQL = string.Format("SELECT FeldTyp FROM `T_Sachdaten_Felder` WHERE TabellenId = '{0}' AND FeldName = '{1}'", SQLText(TmpTabInfo.Id), SQLText(TmpTabInfo.SchluesselFeld));
                TmpTabInfo.SchluesselFeld_Typ = GibTabInfo(m_DBPara.VerbindungsString, "FeldTyp", SQL);

                // The mother-id field type is looked up only for tables with a mother;
                // GibMapFeldInfo also sets it from the field list.
                if (TmpTabInfo.MutterId != "")
                {
                    SQL = string.Format("SELECT FeldTyp FROM `T_Sachdaten_Felder` WHERE TabellenId = '{0}' AND FeldName = '{1}'", SQLText(TmpTabInfo.Id), SQLText(TmpTabInfo.MutterIdFeld));
                    TmpTabInfo.MutterIdFeld_Typ = GibTabInfo(m_DBPara.VerbindungsString, "FeldTyp", SQL);
                }

                SQL = string.Format("SELECT count(*) as Anzahl FROM `T_Sachdaten_Tabellen` WHERE MutterId = '{0}' ", SQLText(TmpTabInfo.Id));
                TmpTabInfo.nUnterTabellen = Convert.ToInt32(GibTabInfo(m_DBPara.VerbindungsString, "Anzahl", SQL));

                dbTmp.Schliessen();
                dbTmp = null;
            }
            catch (System.Exception ex)
            {
                SYVELIO.MeldungsFenster.Zeigen(ex);
                return null;
            }
            return TmpTabInfo;
        }

        /// <summary>
        /// Runs a one-value query on a connection of its own and returns the named column of the
        /// first row as text: null when the query fails, an empty string when there is no row.
        /// Convert.ToInt32 of a null result gives 0.
        /// </summary>
        private string GibTabInfo(string VerbStr, string InfoName, string SQL)
        {
            string Wert = "";
            SYVELIO.DB dbTmp = new SYVELIO.DB();
            dbTmp.VerbindungsString = VerbStr;
            dbTmp.Verbinden(dbTmp.VerbindungsString);
            if (!dbTmp.SQLAbfrage(SQL)) { return null; }
            if (dbTmp.Reader.Read())
            {
                Wert = dbTmp.Reader[InfoName].ToString();
            }

            dbTmp.Reader.Close();
            dbTmp.Schliessen();
            dbTmp = null;

            return Wert;
        }

        /// <summary>
        /// Reads all field settings of a table, each joined with its hierarchy row, into a
        /// Hashtable keyed by FeldName with case ignored. Along the way it sets
        /// TabInfo.MutterIdFeld_Typ from the mother-id field. Any exception returns null, and a
        /// field name that occurs twice is one, because Hashtable.Add rejects duplicate keys.
        /// </summary>
        private Hashtable GibMapFeldInfo(string TabId, ref TabellenInfo TabInfo)
        {
            string SQL;

            // Holen der Feldinfos
            Dictionary<string, string> HierSQLRefs = new Dictionary<string, string>();

            Hashtable MapFeldInfo = new Hashtable(StringComparer.CurrentCultureIgnoreCase); // Eigenschaften der Felder
            SYVELIO.DB dbTmp;

            try
            {
                dbTmp = new SYVELIO.DB();
                dbTmp.VerbindungsString = m_DBPara.VerbindungsString;
                dbTmp.Verbinden(dbTmp.VerbindungsString);
                SQL = string.Format(@"SELECT
                                        T_Sachdaten_Felder.*,
                                        T_Sachdaten_Felder_Hierarchie.Name as HierName,
                                        T_Sachdaten_Felder_Hierarchie.Stufe as HierStufe,
                                        T_Sachdaten_Felder_Hierarchie.SQL_Auswahl as HierSQL,
                                        T_Sachdaten_Felder_Hierarchie.SQL_Referenz as HierSQLRef
                                      FROM
                                        T_Sachdaten_Felder
                                        LEFT JOIN T_Sachdaten_Felder_Hierarchie ON (T_Sachdaten_Felder.TabellenId = T_Sachdaten_Felder_Hierarchie.TabellenId
                                                                                    AND T_Sachdaten_Felder.FeldName = T_Sachdaten_Felder_Hierarchie.FeldName)
                                      WHERE
                                        T_Sachdaten_Felder.TabellenId = '{0}'", SQLText(TabId));
                if (!dbTmp.SQLAbfrage(SQL)) { return null; }
                while (dbTmp.Reader.Read() == true)
                {
                    FeldInfo Info = new FeldInfo();
                    Info.Auswahl_SQL = dbTmp.Reader["Auswahl_SQL"].ToString().Trim();
                    Info.Referenz_SQL = dbTmp.Reader["Referenz_SQL"].ToString().Trim();
                    Info.Auswahl_MutterIdKlausel = dbTmp.Reader["Auswahl_MutterIdKlausel"].ToString().Trim();
                    Info.Referenz_MutterIdKlausel = dbTmp.Reader["Referenz_MutterIdKlausel"].ToString().Trim();
                    Info.Format = dbTmp.Reader["Format"].ToString().Trim();
                    Info.fixiert = Convert.ToBoolean(dbTmp.Reader["fixiert"]);
                    Info.editierbar = Convert.ToBoolean(dbTmp.Reader["editierbar"]);
                    Info.sichtbar = Convert.ToBoolean(dbTmp.Reader["sichtbar"]);
                    Info.UnsichtbarBasisversion = Convert.ToBoolean(dbTmp.Reader["UnsichtbarBasisversion"]);
                    Info.nichtLeer = Convert.ToBoolean(dbTmp.Reader["NichtLeer"]);
                    Info.AutoRefresh = Convert.ToBoolean(dbTmp.Reader["AutoRefresh"]);
                    Info.gruppierbar = Convert.ToBoolean(dbTmp.Reader["gruppierbar"]);
                    Info.AggregatFunktion = dbTmp.Reader["AggregatFunktion"].ToString().Trim();
                    Info.FeldBeschreibung = dbTmp.Reader["FeldBeschreibung"].ToString().Trim();
                    Info.FeldAlias = dbTmp.Reader["FeldAlias"].ToString().Trim();
                    Info.FeldGruppe = dbTmp.Reader["FeldGruppe"].ToString().Trim();
                    Info.FeldIndex = Convert.ToInt16(dbTmp.Reader["FeldIndex"].ToString().Trim());
                    Info.FeldName = dbTmp.Reader["FeldName"].ToString().Trim();
                    Info.FeldTyp = dbTmp.Reader["FeldTyp"].ToString().Trim();
                    Info.Id = Convert.ToInt32(dbTmp.Reader["Id"].ToString().Trim());
                    Info.Steuerelement = dbTmp.Reader["Steuerelement"].ToString().Trim();
                    Info.TabellenId = dbTmp.Reader["TabellenId"].ToString().Trim();
                    Info.Update_SQL = dbTmp.Reader["Update_SQL"].ToString().Trim();
                    Info.Valid_SQL = dbTmp.Reader["Valid_SQL"].ToString().Trim();
                    Info.Referenz_SQL = dbTmp.Reader["Referenz_SQL"].ToString().Trim();
                    Info.Valid_Meldung = dbTmp.Reader["Valid_Meldung"].ToString().Trim();
                    Info.HierName = dbTmp.Reader["HierName"].ToString().Trim();
                    // Hierarchy values are read only for fields that belong to a hierarchy;
                    // level-1 fields with a reference query are noted for the pass below.
                    if (Info.HierName != "")
                    {
                        Info.HierStufe = Convert.ToInt16(dbTmp.Reader["HierStufe"]);
                        Info.HierSQL = dbTmp.Reader["HierSQL"].ToString().Trim();
                        Info.HierSQLRef = dbTmp.Reader["HierSQLRef"].ToString().Trim();

                        if ((Info.HierStufe == 1) && (Info.HierSQLRef != ""))
                        {
                            HierSQLRefs[Info.HierName] = Info.HierSQLRef;
                        }
                    }

                    if (Info.FeldName == TabInfo.MutterIdFeld)
                    {
                        TabInfo.MutterIdFeld_Typ = Info.FeldTyp;  // Ist halt irgendwie sch .. aber bei Flurstû¥cken gibt es einen alleinstehenden 
                    }                                       // Feldtypen für MutterId bei Bodengeometrien und Objektgruppen. Ugly!


                    MapFeldInfo.Add(Info.FeldName, Info);
                }
                dbTmp.Reader.Close();
                dbTmp.Schliessen();
                dbTmp = null;
            }
            catch (System.Exception ex)
            {
                SYVELIO.MeldungsFenster.Zeigen(ex);
                return null;
            }

            // Überschreibe SQLs bei Hierarchien mit abweichendem Source Field!
            foreach (KeyValuePair<string, string> kvp in HierSQLRefs)
            {
                // Each field of a hierarchy level other than 1 takes the level-1 reference query
                // of the same hierarchy name. E.g. in hierarchy H with levels 1 to 3, where level
                // 1 has query Q, levels 2 and 3 get Q.
                string tmpHierName = kvp.Key;
                foreach (FeldInfo Info in MapFeldInfo.Values)
                {
                    if (Info.HierName == tmpHierName && Info.HierStufe != 1)
                    {
                        Info.HierSQLRef = kvp.Value;
                    }
                }
            }

            return MapFeldInfo;
        }

        /// <summary>
        /// Writes the table label one column left of Spalte and then, from Spalte on, the alias or
        /// name of each column that has field settings and is visible, in DataTable column order.
        /// DatenEinfuegen skips the same columns in the same order, which keeps each header above
        /// its values.
        /// </summary>
        private bool UeberschriftEinfuegen(string Name, Color Farbe, DataTable dt, System.Collections.Hashtable MapFeldInfo, Microsoft.Office.Interop.Excel.Worksheet ws, int Zeile, int Spalte)
        {
            range = ws.Range[SYVELIO.Excel.ZellenName(Zeile, Spalte - 1),
                          SYVELIO.Excel.ZellenName(Zeile, Spalte - 1)];
            range.Font.Bold = true;
            range.Font.Name = "Arial";
            range.Font.Size = 11;
            range.Font.Color = ColorTranslator.ToOle(Color.White);
            range.Interior.Color = ColorTranslator.ToOle(Farbe);
            range.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            range.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignBottom;
            range.NumberFormat = "@";
            range.Value2 = Name;

            string ColumnName = "";
            FeldInfo feldInfo;
            foreach (DataColumn Column in dt.Columns)
            {
                ColumnName = Column.ColumnName;
                if (MapFeldInfo.ContainsKey(ColumnName))
                {
                    feldInfo = (FeldInfo)MapFeldInfo[ColumnName];
                    if (feldInfo.sichtbar)
                    {
                        range = ws.Range[SYVELIO.Excel.ZellenName(Zeile, Spalte),
                                      SYVELIO.Excel.ZellenName(Zeile, Spalte)];
                        range.Font.Bold = true;
                        range.Font.Name = "Arial";
                        range.Font.Size = 11;
                        range.Font.Color = ColorTranslator.ToOle(Color.White);
                        range.Interior.Color = ColorTranslator.ToOle(Farbe);
                        range.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                        range.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignBottom;
                        range.NumberFormat = "@";
                        if (!string.IsNullOrWhiteSpace(feldInfo.FeldAlias))
                        {
                            range.Value2 = feldInfo.FeldAlias;
                        }
                        else
                        {
                            range.Value2 = feldInfo.FeldName;
                        }

                        // Spalte is a copy, so moving it here does not change the caller's column.
                        Spalte++;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Writes one record into row Zeile, one cell per visible column with field settings,
        /// starting at Spalte. Referenced values are looked up first; the number format and the
        /// rounding follow the field type.
        /// </summary>
        private bool DatenEinfuegen(bool fgFarben, Color Farbe, System.Data.DataTable dt, System.Data.DataRow row,
                            System.Collections.Hashtable MapFeldInfo, Microsoft.Office.Interop.Excel.Worksheet ws, int Zeile, int Spalte)
        {
            Range zeilenRange = ws.Rows[Zeile] as Range;
            string cln = "";
            FeldInfo feldInfo;
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                cln = dt.Columns[i].ColumnName;
                if (MapFeldInfo.ContainsKey(cln))
                {
                    feldInfo = (FeldInfo)MapFeldInfo[cln];
                    if (feldInfo.sichtbar)
                    {
                        string Wert = row.ItemArray[i].ToString();
                        if (!string.IsNullOrEmpty(feldInfo.Referenz_SQL.Trim()))
                        {
                            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, m_AktSchluessel + ":\t" + "Hole Referenzwert. Feld: " + feldInfo.FeldName); }
                            // The reference query runs without its mother clause, so it reads the
                            // whole lookup result again for every such cell.
                            Wert = HoleReferenzWert(Wert, feldInfo.Referenz_SQL.Replace("^MutterIdKlausel", ""));
                        }

                        range = ws.Range[SYVELIO.Excel.ZellenName(Zeile, Spalte),
                                   SYVELIO.Excel.ZellenName(Zeile, Spalte)];


                        if (fgFarben) { range.Interior.Color = ColorTranslator.ToOle(Farbe); }
                        range.NumberFormat = "@";
                        // Integer types get format 0. Floating types also get format 0, with the
                        // text rounded to two places. DateTime gets Short Date, and any other type
                        // stays text (@).
                        if (feldInfo.FeldTyp == "Int16" || feldInfo.FeldTyp == "Int32" || feldInfo.FeldTyp == "Int64")
                        {
                            range.NumberFormat = "0";
                        }
                        else if (feldInfo.FeldTyp == "Single" || feldInfo.FeldTyp == "Double" || feldInfo.FeldTyp == "Decimal")
                        {
                            range.NumberFormat = "0";
                            decimal dcmTmp;
                            if (decimal.TryParse(Wert, out dcmTmp))
                            {
                                // Math.Round on a decimal rounds halves to even: 3.14159 gives
                                // 3.14 and 2.345 gives 2.34. TryParse uses the current culture, so
                                // the decimal separator must match it.
                                dcmTmp = Math.Round(dcmTmp, 2);
                                Wert = dcmTmp.ToString();
                            }
                        }
                        else if (feldInfo.FeldTyp == "DateTime")
                        {
                            range.NumberFormat = "Short Date";
                        }
                        range.Value2 = Wert;
                        Spalte++;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Runs the reference query, picks the row whose SCHLUESSEL equals the raw value and
        /// returns its WERT column; e.g. raw 3 with rows (3, forest) and (4, lake) gives forest.
        /// With no match or several matches, or when the filter fails, the miss is logged and the
        /// raw value is returned.
        /// </summary>
        private string HoleReferenzWert(string RohWert, string SQL)
        {
            string Wert = RohWert;

            DbDataAdapter DataAda = m_DB.m_DbFactory.CreateDataAdapter();
            DataAda = m_DB.m_DbFactory.CreateDataAdapter();
            DataAda.SelectCommand = m_DB.m_DbFactory.CreateCommand();
            DataAda.SelectCommand.CommandText = SQL;
            DataAda.SelectCommand.Connection = m_DB.Verbindung;

            DataTable Tabelle = new DataTable("Tabelle");

            try
            {
                DataAda.FillSchema(Tabelle, SchemaType.Source);
                DataAda.Fill(Tabelle);
            }
            catch (OutOfMemoryException Ex)
            {
                SYVELIO.MeldungsFenster.Zeigen("Zu wenig Speicher verfügbar!");
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, m_AktSchluessel + ":\tAusnahme:\r\n\r\n" + Ex.ToString() + "\r\n"); }
            }
            catch (Exception Ex)
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, m_AktSchluessel + ":\t" + "Fehler beim Holen des Referenzwertes! Rohwert: " + RohWert); }
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, m_AktSchluessel + ":\tAusnahme:\r\n\r\n" + Ex.ToString() + "\r\n"); }
            }

            // Wert-Spalte bestimmen
            int WertIndex = -1;
            for (int i = 0; i < Tabelle.Columns.Count; i++)
            {
                // The WERT column is found by name with case ignored, and the last match wins.
                if (Tabelle.Columns[i].ColumnName.ToUpper().Trim() == "WERT") { WertIndex = i; }
            }

            string Filter = "";
            // An empty raw value also matches rows whose SCHLUESSEL is NULL.
            if (string.IsNullOrEmpty(RohWert))
            {
                Filter = "(SCHLUESSEL IN('" + SQLText(RohWert) + "') OR SCHLUESSEL IS NULL)";
            }
            else
            {
                Filter = "SCHLUESSEL IN ('" + SQLText(RohWert) + "')";
            }

            DataRow[] matchingRows = null;
            try
            {
                matchingRows = Tabelle.Select(Filter);
            }
            catch (Exception Ex)
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, m_AktSchluessel + ":\tAusnahme:\r\n\r\n" + Ex.ToString() + "\r\n"); }
            }

            if (matchingRows != null)
            {
                if (matchingRows.Length == 1)
                {
                    Wert = matchingRows[0].ItemArray[WertIndex].ToString();
                }
                else
                {
                    if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, m_AktSchluessel + ":\t" + "Fehler beim Holen des Referenzwertes! Rohwert: " + RohWert); }
                }
            }
            else
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, m_AktSchluessel + ":\t" + "Fehler beim Holen des Referenzwertes! Rohwert: " + RohWert); }
            }

            Tabelle.Clear();
            Tabelle = null;
            DataAda.Dispose();
            return Wert;
        }
        #endregion Helper functions

        #region Visuals
        /// <summary>
        /// Builds and shows the export window: a check-box tree of the table structure, status and
        /// progress labels, and three buttons with the logo beside them. The tree and labels are
        /// 410 wide (450 minus 2 × 20) and the buttons 300 (450 minus 100 minus 40 minus 10). The
        /// 100-pixel logo starts at x = 330 and ends 20 pixels from the right edge.
        /// </summary>
        private bool TabellenTreeView()
        {
            int Breite = 450;
            int Hoehe = 670;
            int Abstand = 20;
            int AbstandT = Abstand / 4;
            int Y = 20;
            int LabelHoehe = 20;
            int fTrvHoehe = 300;
            int fBtnHoehe = 30;
            int BtnAb = 5;
            int fBtnBreite = Breite - 2 * Abstand;
            int fLblBreite = Breite - (3 * fBtnHoehe + 2 * BtnAb) - 2 * Abstand - 2 * AbstandT;

            m_frmExport = new Form();
            m_frmExport.Name = "frmErweiterterExcelExport";
            // FormClosing is attached before Show, so closing during a running task is checked
            // from the start.
            m_frmExport.FormClosing += frmExport_FormClosing;
            if (m_FormHaupt.m_AnzahlExcelExports != 0)
            {
                m_frmExport.Text = (string.Format("Erweiterter Excel-Export ({0})", m_FormHaupt.m_AnzahlExcelExports));
            }
            else
            {
                m_frmExport.Text = (string.Format("Erweiterter Excel-Export"));
            }
            m_frmExport.Icon = Properties.Resources.Excel16x16_neu;
            m_frmExport.MaximizeBox = false;
            m_frmExport.FormBorderStyle = FormBorderStyle.FixedSingle;
            m_frmExport.StartPosition = FormStartPosition.CenterScreen;
            // The window is shown before its saved position is read and before its client size is
            // set.
            m_frmExport.Show();
            DiensteAllgemein.FormPositionLesen(m_frmExport, m_FormHaupt.m_DBParaKunde);
            m_frmExport.ClientSize = new System.Drawing.Size(Breite, Hoehe);

            Label LabelStruktur = new Label();
            LabelStruktur.Text = "UDV Strukturbaum: ";
            LabelStruktur.Width = fBtnBreite;
            LabelStruktur.Location = new Point(Abstand, Y);
            m_frmExport.Controls.Add(LabelStruktur);

            m_tvStruktur = new NoClickTree();
            m_tvStruktur.CheckBoxes = true;
            m_tvStruktur.Height = fTrvHoehe;
            m_tvStruktur.Width = fBtnBreite;

            m_tvStruktur.Location = new Point(Abstand, LabelStruktur.Location.Y + LabelStruktur.Height);
            // AfterCheck keeps parent and child ticks consistent and invalidates the loaded data.
            m_tvStruktur.AfterCheck += node_AfterCheck;
            m_tvStruktur.Scrollable = true;
            m_frmExport.Controls.Add(m_tvStruktur);

            // The root node is the mother table, ticked. Node names hold table ids, which
            // AuswahlUebernehmen matches against m_AlleIds.
            TreeNode MutterNode = new TreeNode(m_MutterTabelle.Bezeichner);
            MutterNode.Name = m_MutterTabelle.Id;
            MutterNode.Checked = true;
            TreeNode UNodes = UnterKnotenHolen(MutterNode, m_AlleIds, m_MutterTabelle.Id);

            m_tvStruktur.Nodes.Add(UNodes);
            m_tvStruktur.ExpandAll();

            m_lblStatus = new Label();
            m_lblStatus.Text = "Status: ";
            m_lblStatus.Width = fBtnBreite;
            m_lblStatus.Location = new Point(Abstand, m_tvStruktur.Location.Y + m_tvStruktur.Height + LabelHoehe);
            m_frmExport.Controls.Add(m_lblStatus);

            Label lblMaxZeilen = new Label();
            lblMaxZeilen.Text = "Maximale Anzahl Daten: " + m_MaxAnzahlZeilen.ToString();
            lblMaxZeilen.Width = fBtnBreite;
            lblMaxZeilen.Location = new Point(Abstand, m_lblStatus.Location.Y + m_lblStatus.Height);
            m_frmExport.Controls.Add(lblMaxZeilen);

            m_lblAnzDS = new Label();
            m_lblAnzDS.Text = "";
            m_lblAnzDS.Width = fBtnBreite;
            m_lblAnzDS.Location = new Point(Abstand, lblMaxZeilen.Location.Y + lblMaxZeilen.Height);
            m_frmExport.Controls.Add(m_lblAnzDS);

            m_lblImpDS = new Label();
            m_lblImpDS.Text = "";
            m_lblImpDS.Width = fBtnBreite;
            m_lblImpDS.Location = new Point(Abstand, m_lblAnzDS.Location.Y + m_lblAnzDS.Height);
            m_frmExport.Controls.Add(m_lblImpDS);

            m_lblFortschritt = new Label();
            m_lblFortschritt.Text = "";
            m_lblFortschritt.Width = fBtnBreite;
            m_lblFortschritt.Location = new Point(Abstand, m_lblImpDS.Location.Y + m_lblImpDS.Height);
            m_frmExport.Controls.Add(m_lblFortschritt);

            m_lblZeit = new Label();
            m_lblZeit.Text = "";
            m_lblZeit.Width = fBtnBreite;
            m_lblZeit.Location = new Point(Abstand, m_lblFortschritt.Location.Y + m_lblFortschritt.Height);
            m_frmExport.Controls.Add(m_lblZeit);

            m_lblZeitGeschaetzt = new Label();
            m_lblZeitGeschaetzt.Text = "";
            m_lblZeitGeschaetzt.Width = fBtnBreite;
            m_lblZeitGeschaetzt.Location = new Point(Abstand, m_lblZeit.Location.Y + m_lblZeit.Height);
            m_frmExport.Controls.Add(m_lblZeitGeschaetzt);

            m_btnOK = new Button();
            m_btnOK.Text = "Export";
            m_btnOK.Height = fBtnHoehe;
            m_btnOK.Width = fLblBreite;
            m_btnOK.Location = new Point(Abstand, m_lblZeitGeschaetzt.Location.Y + m_lblZeitGeschaetzt.Height + LabelHoehe);
            m_btnOK.Click += btnOK_Click;
            m_frmExport.Controls.Add(m_btnOK);

            m_btnDSBestimmen = new Button();
            m_btnDSBestimmen.Text = "Daten bestimmen";
            m_btnDSBestimmen.Height = fBtnHoehe;
            m_btnDSBestimmen.Width = fLblBreite;
            m_btnDSBestimmen.Location = new Point(m_btnOK.Location.X, m_btnOK.Location.Y + m_btnOK.Height + BtnAb);
            m_btnDSBestimmen.Click += btnDSBestimmen_Click;
            m_frmExport.Controls.Add(m_btnDSBestimmen);

            m_btnAbbrechen = new Button();
            m_btnAbbrechen.Text = "Abbrechen";
            m_btnAbbrechen.Height = fBtnHoehe;
            m_btnAbbrechen.Width = fLblBreite;
            m_btnAbbrechen.Location = new Point(m_btnDSBestimmen.Location.X, m_btnDSBestimmen.Location.Y + m_btnDSBestimmen.Height + BtnAb);
            m_btnAbbrechen.Click += btnAbbrechen_Click;
            m_frmExport.Controls.Add(m_btnAbbrechen);

            m_Logo = new PictureBox();
            m_Logo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_Logo.Image = Properties.Resources.Cosl_Sys3;
            m_Logo.Location = new System.Drawing.Point(m_btnOK.Location.X + m_btnOK.Width + 2 * AbstandT, m_btnOK.Location.Y);
            m_Logo.Name = "pictureBox";
            m_Logo.Size = new System.Drawing.Size(3 * fBtnHoehe + 2 * BtnAb, 3 * fBtnHoehe + 2 * BtnAb);
            m_Logo.SizeMode = PictureBoxSizeMode.CenterImage;
            m_Logo.TabIndex = 3;
            m_Logo.TabStop = false;
            m_Logo.SizeMode = PictureBoxSizeMode.StretchImage;
            m_frmExport.Controls.Add(m_Logo);

            return true;
        }


        /// <summary>
        /// Adds one child to node for each list entry whose mother is MutterTabId, each with its
        /// own subtree and ticked as the entry's export flag. A child whose name is already under
        /// node is not added again, so a table listed twice under one mother shows only once.
        /// </summary>
        private TreeNode UnterKnotenHolen(TreeNode node, List<ExportTabelle> AlleIds, string MutterTabId)
        {
            foreach (ExportTabelle ExTab in AlleIds)
            {
                if (ExTab.m_MutterId == MutterTabId)
                {
                    bool fgHinzufuegen = true;
                    TreeNode UTreeNode = new TreeNode(ExTab.m_Bezeichner);
                    UTreeNode.Name = ExTab.m_TabId;
                    if (ExTab.m_fgExport)
                    {
                        UTreeNode.Checked = true;
                    }
                    else
                    {
                        UTreeNode.Checked = false;
                    }

                    TreeNode AllgUNode = UnterKnotenHolen(UTreeNode, AlleIds, ExTab.m_TabId);

                    foreach (TreeNode tmpNode in node.Nodes)
                    {
                        if (tmpNode.Name == AllgUNode.Name)
                        {
                            fgHinzufuegen = false;
                        }
                    }

                    if (fgHinzufuegen)
                    {
                        node.Nodes.Add(AllgUNode);
                    }
                }
            }

            return node;
        }

        /// <summary>
        /// Reacts only to user actions: the Checked changes made here raise AfterCheck with action
        /// Unknown and are ignored, so they do not re-enter this handler. The root cannot be
        /// unticked, ticking a node under an unticked parent is undone, and a node's state passes
        /// down to all its descendants. Any change invalidates the loaded DataSet.
        /// </summary>
        private void node_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (e.Action != TreeViewAction.Unknown)
            {
                if (e.Node.Parent != null)
                {
                    if (e.Node.Parent.Checked == false)
                    {
                        CheckAllChildNodes(e.Node.Parent, e.Node.Parent.Checked);
                    }
                }
                else
                {
                    e.Node.Checked = true;
                }

                if (e.Node.Nodes.Count > 0)
                {
                    this.CheckAllChildNodes(e.Node, e.Node.Checked);
                }

                m_fgDataSetGeladen = false;
            }
        }

        /// <summary>
        /// Sets every descendant to the given state, depth-first.
        /// </summary>
        private void CheckAllChildNodes(TreeNode treeNode, bool nodeChecked)
        {
            foreach (TreeNode node in treeNode.Nodes)
            {
                node.Checked = nodeChecked;
                if (node.Nodes.Count > 0)
                {
                    // If the current node has child nodes, call the CheckAllChildsNodes method recursively.
                    this.CheckAllChildNodes(node, nodeChecked);
                }
            }
        }

        /// <summary>
        /// Sets or appends a label's text. Called from the worker task, the change is passed to
        /// the label's own thread.
        /// </summary>
        private void SetzeText(Label Label, string Text, TextMode Modus)
        {
            // From another thread the call is sent to the label's thread and runs again there,
            // where InvokeRequired is false.
            if (Label.InvokeRequired) { Label.Invoke(new MethodInvoker(() => SetzeText(Label, Text, Modus))); return; }
            if (Modus == TextMode.Set) { Label.Text = Text; }
            else if (Modus == TextMode.Append) { Label.Text += Text; }
        }

        /// <summary>
        /// Builds a grid not placed on any form, with cloned columns, cloned rows carrying their
        /// cell values, and the same selected rows; later work reads this copy, which the main form
        /// does not change. Errors are logged, and the copy filled so far is returned.
        /// </summary>
        private DataGridView KopiereDataGridView(DataGridView dgv_org)
        {
            DataGridView dgv_copy = new DataGridView();

            try
            {
                if (dgv_copy.Columns.Count == 0) // cloning the columns setting only if specific dgv doesn't have any columns
                {
                    foreach (DataGridViewColumn column in dgv_org.Columns)
                    {
                        dgv_copy.Columns.Add(column.Clone() as DataGridViewColumn); // using Clone as no reason to reinvent the wheel
                    }
                }

                DataGridViewRow row_copy = new DataGridViewRow();
                for (int i = 0; i < dgv_org.Rows.Count; i++)
                {
                    row_copy = (DataGridViewRow)dgv_org.Rows[i].Clone(); // cloning the reference row in order to save time on setting same stuff repeatedly

                    for (int cell_i = 0; cell_i < dgv_org.Rows[i].Cells.Count; cell_i++)
                    {
                        row_copy.Cells[cell_i].Value = dgv_org.Rows[i].Cells[cell_i].Value; // copy all the values to the cloned
                    }

                    dgv_copy.Rows.Add(row_copy); // clone the row back to the target dgv
                }

                for (int r = 0; r < dgv_org.Rows.Count; r++)
                {
                    // Selection is copied by index once all rows are in place.
                    if (dgv_org.Rows[r].Selected) { dgv_copy.Rows[r].Selected = true; }
                }
                // With the new-row placeholder removed, Rows.Count counts only the copied rows.
                dgv_copy.AllowUserToAddRows = false;
                dgv_copy.Refresh();
            }
            catch (Exception Ex)
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, "Fehler beim Kopieren des Datagrids!"); }
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, "Ausgeloeste Ausnahme:\r\n\r\n" + Ex.ToString() + "\r\n"); }
            }

            return dgv_copy;
        }

        /// <summary>
        /// Releases the COM reference until its count reaches 0, then collects garbage and waits
        /// for finalizers; errors are ignored. The caller's variable is not changed, since the
        /// parameter is a copy.
        /// </summary>
        private void ExcelObjektFreigeben(Microsoft.Office.Interop.Excel.Range range)
        {
            if (range != null)
            {
                try
                {
                    while (Marshal.ReleaseComObject(range) != 0) { };
                    range = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Same release steps for a worksheet reference.
        /// </summary>
        private void ExcelObjektFreigeben(Microsoft.Office.Interop.Excel.Worksheet sheet)
        {
            if (sheet != null)
            {
                try
                {
                    while (Marshal.ReleaseComObject(sheet) != 0) { };
                    sheet = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Inserts a row at m_ZeileKopf, which pushes the header down, and writes each column's
        /// group name from m_Gruppen into it. Runs of equal neighbouring names are merged into one
        /// framed, centred cell. E.g. names A, A, B over five used columns: columns 1 to 2 become
        /// one cell, and column 3 is closed once column 4, which is empty, differs from B.
        /// </summary>
        private void GruppierungEinfuegen(Microsoft.Office.Interop.Excel.Worksheet ws)
        {
            Range Bereich = ws.Rows[m_ZeileKopf] as Range;
            Bereich.Insert();
            int Zeile = m_ZeileKopf;

            Bereich = ws.Range[SYVELIO.Excel.ZellenName(Zeile, 1), SYVELIO.Excel.ZellenName(Zeile, m_Gruppen.Count)];
            Bereich.Cells.Font.Name = "Arial";
            Bereich.Font.Bold = true;
            Bereich.Cells.Font.Size = 12;
            Bereich.Interior.Color = ColorTranslator.ToOle(Color.MediumBlue);
            Bereich.Font.Color = ColorTranslator.ToOle(ColorTranslator.FromHtml("#FFFFFF"));

            for (int Spalte = 1; Spalte <= ws.UsedRange.Columns.Count && Spalte <= m_Gruppen.Count; Spalte++)
            {
                Bereich = ws.Range[SYVELIO.Excel.ZellenName(Zeile, Spalte)];
                Bereich.Value2 = m_Gruppen[Spalte - 1];
            }

            int GruppeVon = 1;
            // The loop runs one column past the names, so the empty cell after the last name
            // closes the last run; the test on the last used column closes a run that reaches it.
            for (int Spalte = 2; Spalte <= ws.UsedRange.Columns.Count && Spalte <= m_Gruppen.Count + 1; Spalte++)
            {
                Bereich = ws.Range[SYVELIO.Excel.ZellenName(Zeile, Spalte)];
                string TextAktuell = "";
                if (Bereich.Value2 != null) { TextAktuell = Bereich.Value2.ToString(); }

                Bereich = ws.Range[SYVELIO.Excel.ZellenName(Zeile, GruppeVon)];
                string TextGruppe = "";
                if (Bereich.Value2 != null) { TextGruppe = Bereich.Value2.ToString(); }

                if (TextAktuell != TextGruppe)
                {
                    Bereich = ws.Range[SYVELIO.Excel.ZellenName(Zeile, GruppeVon), SYVELIO.Excel.ZellenName(Zeile, Spalte - 1)];
                    Bereich.Merge();
                    Bereich.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    Bereich.VerticalAlignment = XlVAlign.xlVAlignCenter;
                    Bereich.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlThin, XlColorIndex.xlColorIndexAutomatic);
                    GruppeVon = Spalte;
                }

                if (Spalte == ws.UsedRange.Columns.Count)
                {
                    Bereich = ws.Range[SYVELIO.Excel.ZellenName(Zeile, GruppeVon), SYVELIO.Excel.ZellenName(Zeile, Spalte)];
                    Bereich.Merge();
                    Bereich.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    Bereich.VerticalAlignment = XlVAlign.xlVAlignCenter;
                    Bereich.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlThin, XlColorIndex.xlColorIndexAutomatic);
                }
            }
        }

        /// <summary>
        /// Copies background colours from the grid copy to the sheet. Grid row i maps to sheet row
        /// m_ZeileKopf + 1 + i; e.g. with the header in row 1, row index 0 goes to sheet row 2.
        /// Whole-row colours come first when a row schema exists, then the cell colours of the
        /// scheme columns; white and empty colours are skipped.
        /// </summary>
        private void FarbschemaAnwenden(Microsoft.Office.Interop.Excel.Worksheet ws)
        {
            Range Bereich = ws.Range[SYVELIO.Excel.ZellenName(m_ZeileKopf + 1, 1),
                                     SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, ws.UsedRange.Columns.Count)];

            if (m_fgZeilenSchemaVorhanden)
            {
                for (int i = 0; i < m_DataGridView.Rows.Count; i++)
                {
                    Color ZeilenFarbe = m_DataGridView.Rows[i].DefaultCellStyle.BackColor;
                    if (ZeilenFarbe != Color.White && ZeilenFarbe != Color.Empty)
                    {
                        Bereich = ws.Range[SYVELIO.Excel.ZellenName(i + m_ZeileKopf + 1, 1),
                                           SYVELIO.Excel.ZellenName(i + m_ZeileKopf + 1, ws.UsedRange.Columns.Count)];
                        Bereich.Interior.Color = ColorTranslator.ToOle(ZeilenFarbe);
                    }
                }
            }

            m_SchemaIndicesExcel = new List<int>();
            m_SchemaIndicesGrid = new List<int>();
            // Each scheme column is matched to the first sheet column with the same header text,
            // trimmed and in upper case; a column without a match is left out of both lists.
            foreach (int Index in m_SchemaIndices)
            {
                string SpaltenKopf = m_DataGridView.Columns[Index].HeaderText.Trim().ToUpper();
                for (int Spalte = 1; Spalte <= ws.UsedRange.Columns.Count; Spalte++)
                {
                    string ZellenKopf = Zellentext(ws, m_ZeileKopf, Spalte).Trim().ToUpper();
                    if (SpaltenKopf == ZellenKopf)
                    {
                        m_SchemaIndicesGrid.Add(Index);
                        m_SchemaIndicesExcel.Add(Spalte);
                        break;
                    }
                }
            }

            for (int i = 0; i < m_DataGridView.Rows.Count; i++)
            {
                for (int j = 0; j < m_SchemaIndicesGrid.Count; j++)
                {
                    // Hidden cells are skipped.
                    if (m_DataGridView.Rows[i].Cells[m_SchemaIndicesGrid[j]].Visible)
                    {
                        Color ZellenFarbe = m_DataGridView.Rows[i].Cells[m_SchemaIndicesGrid[j]].Style.BackColor;
                        if (ZellenFarbe != Color.White && ZellenFarbe != Color.Empty)
                        {
                            Bereich = ws.Range[SYVELIO.Excel.ZellenName(i + m_ZeileKopf + 1, m_SchemaIndicesExcel[j]),
                                               SYVELIO.Excel.ZellenName(i + m_ZeileKopf + 1, m_SchemaIndicesExcel[j])];
                            Bereich.Interior.Color = ColorTranslator.ToOle(ZellenFarbe);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the cell's text, or an empty string when reading fails, which includes an empty
        /// cell whose Value2 is null.
        /// </summary>
        private string Zellentext(Microsoft.Office.Interop.Excel.Worksheet ws, int zeile, int spalte)
        {
            try
            {
                Range Zelle = ws.Range[SYVELIO.Excel.ZellenName(zeile, spalte)];
                return Zelle.Value2.ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }
        #endregion

        #region Control Events
        /// <summary>
        /// Shows the elapsed time and the estimated total. Parts that are zero are left out, and
        /// Trim drops the trailing space.
        /// </summary>
        private void ExportZeitUpdate()
        {
            if (m_fgExport)
            {
                TimeSpan tsverstrichen = DateTime.Now - m_ExportBeginn;
                SetzeText(m_lblZeit, ("Verstrichene Export-Zeit: " +
                                 (tsverstrichen.Hours > 0 ? tsverstrichen.Hours.ToString() + " Stunden " : "") +
                                 (tsverstrichen.Minutes > 0 ? tsverstrichen.Minutes.ToString() + " Minuten " : "") +
                                 (tsverstrichen.Seconds > 0 ? tsverstrichen.Seconds.ToString() + " Sekunden" : "")).Trim(), TextMode.Set);

                // Estimated total duration, not the time left: elapsed × 100 / progress percent
                // rounded to one place. E.g. 30 seconds at 25.0 % give 120 seconds, shown as 2
                // Minuten.
                int ZahlSekunden = (int)(100 * tsverstrichen.TotalSeconds / Math.Round(m_ExportProzent, 1));
                TimeSpan tsgesamt = new TimeSpan(0, 0, ZahlSekunden);
                SetzeText(m_lblZeitGeschaetzt, ("Geschätzte Export-Zeit: " +
                                 (tsgesamt.Hours > 0 ? tsgesamt.Hours.ToString() + " Stunden " : "") +
                                 (tsgesamt.Minutes > 0 ? tsgesamt.Minutes.ToString() + " Minuten " : "") +
                                 (tsgesamt.Seconds > 0 ? tsgesamt.Seconds.ToString() + " Sekunden" : "")).Trim(), TextMode.Set);
            }
        }

        /// <summary>
        /// Progress is the written records over the estimated total, e.g. 50 of 200 give 25 %.
        /// Values of 100 or more are held at 99.9, which also caps the divisor of the time
        /// estimate.
        /// </summary>
        private void ExportFortschrittUpdate()
        {
            if (m_fgExport)
            {
                SetzeText(m_lblImpDS, "Exportierte Daten: " + m_AnzahlDSAktuell.ToString(), TextMode.Set);
                m_ExportProzent = 100.0 * ((double)m_AnzahlDSAktuell / (double)m_AnzahlDSGesamt);
                if (m_ExportProzent >= 100) { m_ExportProzent = 99.9; }
                SetzeText(m_lblFortschritt, "Export-Forschritt: " + Math.Round(m_ExportProzent, 1).ToString() + " %", TextMode.Set);
            }
        }
        #endregion
    }
}
