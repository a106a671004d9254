// Ersatz für DevExpress.XtraGrid: Tabellenansicht (GridView) mit gebundenen Zeilen, fokussierter Zeile und
// Zeilenklick; als Ansicht eines Auswahlfelds (SearchLookUpEdit.Properties.PopupView) oder eines GridControl.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using DevExpress.Data;

namespace DevExpress.XtraGrid
{
    /// <summary>Tabelle über einem DataGridView; die Hauptansicht (MainView) kennt Zeilen und Fokus.</summary>
    public class GridControl : DataGridView, ISupportInitialize
    {
        private DevExpress.XtraGrid.Views.Base.BaseView _mainView;

        public GridControl()
        {
            // Rows are always read-only in this stub. The DevExpress grid is editable by default
            // and follows OptionsBehavior.Editable, which nothing here reads.
            ReadOnly = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            RowHeadersVisible = false;
            CurrentCellChanged += (s, e) => (MainView as DevExpress.XtraGrid.Views.Grid.GridView)?.FokusAusTabelle(CurrentCell?.RowIndex ?? -1);
            CellClick += (s, e) => { if (e.RowIndex >= 0) (MainView as DevExpress.XtraGrid.Views.Grid.GridView)?.ZeileGeklickt(e.RowIndex); };
        }

        public DevExpress.XtraGrid.Views.Base.BaseView MainView
        {
            get
            {
                if (_mainView == null)
                    MainView = new DevExpress.XtraGrid.Views.Grid.GridView();
                return _mainView;
            }
            set
            {
                _mainView = value;
                if (value != null)
                {
                    value.GridControl = this;
                    value.DataSource = DataSource;
                }
            }
        }

        /// <summary>
        /// Starts empty, and MainView is never added to it here. In DevExpress, the main view is
        /// part of ViewCollection.
        /// </summary>
        public List<DevExpress.XtraGrid.Views.Base.BaseView> ViewCollection { get; } = new List<DevExpress.XtraGrid.Views.Base.BaseView>();
        public DevExpress.XtraGrid.Views.Base.BaseView FocusedView => MainView;
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();
        /// <summary>
        /// Only stored; no navigator appears, unlike DevExpress, where true shows the embedded
        /// navigator under the grid.
        /// </summary>
        public bool UseEmbeddedNavigator { get; set; }

        protected override void OnDataSourceChanged(EventArgs e)
        {
            base.OnDataSourceChanged(e);
            if (_mainView != null)
                _mainView.DataSource = DataSource;
        }

        public void BeginInit() { }
        public void EndInit() { }
        public void RefreshDataSource() => Refresh();
        /// <summary>
        /// Writes the same semicolon-separated UTF-8 text as ExportToCsv, taken from the
        /// DataGridView's header texts and formatted cell values. The library writes an Excel
        /// workbook here.
        /// </summary>
        public void ExportToXlsx(string path) => ExportToCsvText(path);
        public void ExportToCsv(string path) => ExportToCsvText(path);

        private void ExportToCsvText(string path)
        {
            using (var schreiber = new System.IO.StreamWriter(path, false, System.Text.Encoding.UTF8))
            {
                var kopf = new List<string>();
                foreach (DataGridViewColumn spalte in Columns)
                    kopf.Add(spalte.HeaderText);
                schreiber.WriteLine(string.Join(";", kopf));
                foreach (DataGridViewRow zeile in Rows)
                {
                    var werte = new List<string>();
                    foreach (DataGridViewCell zelle in zeile.Cells)
                        werte.Add(Convert.ToString(zelle.FormattedValue));
                    schreiber.WriteLine(string.Join(";", werte));
                }
            }
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class GridColumn
    {
        public string Name { get; set; }
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public bool Visible { get; set; } = true;
        public int VisibleIndex { get; set; } = -1;
        public int Width { get; set; } = 75;
        public int AbsoluteIndex { get; internal set; }
        public DevExpress.Utils.FormatInfo DisplayFormat { get; } = new DevExpress.Utils.FormatInfo();
        public DevExpress.Utils.AppearanceObject AppearanceCell { get; } = new DevExpress.Utils.AppearanceObject();
        public DevExpress.Utils.AppearanceObject AppearanceHeader { get; } = new DevExpress.Utils.AppearanceObject();
        public GridColumnOptions OptionsColumn { get; } = new GridColumnOptions();
        public DevExpress.XtraEditors.Repository.RepositoryItem ColumnEdit { get; set; }
        public string ToolTip { get; set; }
        public object Tag { get; set; }
    }

    public class GridColumnOptions
    {
        public bool AllowEdit { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool AllowSort { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
    }

    public class GridColumnCollection : List<GridColumn>
    {
        /// <summary>
        /// Also matches a column's Name, not just its FieldName. The DevExpress indexer looks a
        /// column up by the field it is bound to.
        /// </summary>
        public GridColumn this[string fieldName] => Find(s => s.FieldName == fieldName || s.Name == fieldName);

        public GridColumn ColumnByFieldName(string fieldName) => this[fieldName];
        public GridColumn ColumnByName(string name) => Find(s => s.Name == name);

        public GridColumn AddField(string fieldName)
        {
            var spalte = new GridColumn { FieldName = fieldName, Name = "col" + fieldName, Caption = fieldName, VisibleIndex = Count, AbsoluteIndex = Count };
            Add(spalte);
            return spalte;
        }

        public GridColumn AddVisible(string fieldName) => AddField(fieldName);

        public GridColumn AddVisible(string fieldName, string caption)
        {
            var spalte = AddField(fieldName);
            spalte.Caption = caption;
            return spalte;
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>Ansicht gebundener Zeilen.</summary>
    public class BaseView : Component, ISupportInitialize
    {
        private object _dataSource;

        public event EventHandler DataSourceChanged;

        public string Name { get; set; }
        public GridControl GridControl { get; set; }
        public DevExpress.Utils.AppearanceObject Appearance { get; } = new DevExpress.Utils.AppearanceObject();

        public object DataSource
        {
            get { return _dataSource; }
            set { _dataSource = value; DataSourceChanged?.Invoke(this, EventArgs.Empty); }
        }

        /// <summary>Die Zeilen der Datenquelle in ihrer Reihenfolge.</summary>
        protected IList<object> Zeilen => DatenListe.Zeilen(_dataSource);

        public int DataRowCount => Zeilen.Count;
        public int RowCount => Zeilen.Count;

        public object GetRow(int rowHandle)
        {
            var zeilen = Zeilen;
            return rowHandle >= 0 && rowHandle < zeilen.Count ? zeilen[rowHandle] : null;
        }

        public DataRow GetDataRow(int rowHandle)
        {
            var zeile = GetRow(rowHandle);
            return (zeile as DataRowView)?.Row ?? zeile as DataRow;
        }

        public bool IsValidRowHandle(int rowHandle) => rowHandle >= 0 && rowHandle < Zeilen.Count;

        public void BeginInit() { }
        public void EndInit() { }
        /// <summary>
        /// BeginUpdate, EndUpdate, BeginDataUpdate and EndDataUpdate do nothing in this stub. The
        /// library holds back repainting or data processing until the matching End call.
        /// </summary>
        public void BeginUpdate() { }
        public void EndUpdate() { }
        public void BeginDataUpdate() { }
        public void EndDataUpdate() { }
        public void RefreshData() { GridControl?.Refresh(); }
    }

    public class ColumnView : BaseView
    {
        /// <summary>
        /// Not linked to the DataGridView's own columns. Adding, hiding or renaming a GridColumn
        /// therefore changes nothing that is shown or exported here. In the library, the view's
        /// columns are what the grid displays.
        /// </summary>
        public DevExpress.XtraGrid.Columns.GridColumnCollection Columns { get; } = new DevExpress.XtraGrid.Columns.GridColumnCollection();

        public object GetRowCellValue(int rowHandle, string fieldName) => DatenListe.Feld(GetRow(rowHandle), fieldName);

        public object GetRowCellValue(int rowHandle, DevExpress.XtraGrid.Columns.GridColumn column) => GetRowCellValue(rowHandle, column.FieldName);

        public string GetRowCellDisplayText(int rowHandle, string fieldName) => Convert.ToString(GetRowCellValue(rowHandle, fieldName));

        public void PopulateColumns()
        {
            Columns.Clear();
            foreach (var feld in DatenListe.Felder(DataSource))
                Columns.AddField(feld);
        }
    }

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle)
        {
            PrevFocusedRowHandle = prevFocusedRowHandle;
            FocusedRowHandle = focusedRowHandle;
        }

        public int PrevFocusedRowHandle { get; }
        public int FocusedRowHandle { get; }
    }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum DrawFocusRectStyle
    {
        None,
        CellFocus,
        RowFocus,
        RowFullFocus
    }

    public class RowClickEventArgs : MouseEventArgs
    {
        public RowClickEventArgs(MouseEventArgs e, int rowHandle)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            RowHandle = rowHandle;
        }

        public int RowHandle { get; }
        public bool Handled { get; set; }
    }

    public delegate void RowClickEventHandler(object sender, RowClickEventArgs e);

    public class GridOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool AutoPopulateColumns { get; set; } = true;
    }

    public class GridOptionsFind
    {
        public bool AllowFindPanel { get; set; } = true;
        public int FindDelay { get; set; } = 1000;
        public bool ShowClearButton { get; set; } = true;
        public bool ShowFindButton { get; set; } = true;
        public bool AlwaysVisible { get; set; }
    }

    public class GridOptionsMenu
    {
        public bool ShowAutoFilterRowItem { get; set; } = true;
        public bool EnableColumnMenu { get; set; } = true;
    }

    public class GridOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool EnableAppearanceFocusedRow { get; set; } = true;
        public bool MultiSelect { get; set; }
    }

    public class GridOptionsView
    {
        public bool EnableAppearanceEvenRow { get; set; }
        public bool EnableAppearanceOddRow { get; set; }
        public bool ShowColumnHeaders { get; set; } = true;
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
        public bool ColumnAutoWidth { get; set; } = true;
        public bool ShowAutoFilterRow { get; set; }
    }

    /// <summary>Tabellenansicht: Zeilen aus der Datenquelle, fokussierte Zeile, Zeilenklick.</summary>
    public class GridView : DevExpress.XtraGrid.Views.Base.ColumnView
    {
        /// <summary>
        /// -1 means no focused row, and any negative handle counts as no row in this stub. The
        /// library also uses negative handles for group rows and special rows.
        /// </summary>
        private int _focusedRowHandle = -1;

        public event RowClickEventHandler RowClick;
        public event DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler FocusedRowChanged;

        public GridView() { }

        public GridView(IContainer container) : this()
        {
            container?.Add(this);
        }

        /// <summary>
        /// FocusRectStyle and the Options objects below are only stored; no code in this stub reads
        /// them. The library applies them to the view's behaviour and look.
        /// </summary>
        public DrawFocusRectStyle FocusRectStyle { get; set; } = DrawFocusRectStyle.CellFocus;
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsFind OptionsFind { get; } = new GridOptionsFind();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();

        public int FocusedRowHandle
        {
            get { return _focusedRowHandle; }
            set
            {
                if (_focusedRowHandle == value)
                    return;
                int vorher = _focusedRowHandle;
                _focusedRowHandle = value;
                if (GridControl != null && value >= 0 && value < GridControl.Rows.Count && GridControl.Columns.Count > 0)
                {
                    var zelle = GridControl.Rows[value].Cells[0];
                    if (GridControl.CurrentCell != zelle)
                        GridControl.CurrentCell = zelle;
                }
                FocusedRowChanged?.Invoke(this, new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs(vorher, value));
            }
        }

        public DataRow GetFocusedDataRow() => GetDataRow(_focusedRowHandle);
        public object GetFocusedRow() => GetRow(_focusedRowHandle);
        public object GetFocusedRowCellValue(string fieldName) => GetRowCellValue(_focusedRowHandle, fieldName);

        public int[] GetSelectedRows()
        {
            if (GridControl == null)
                return _focusedRowHandle >= 0 ? new[] { _focusedRowHandle } : new int[0];
            var auswahl = new List<int>();
            foreach (DataGridViewRow zeile in GridControl.SelectedRows)
                auswahl.Add(zeile.Index);
            auswahl.Sort();
            return auswahl.ToArray();
        }

        internal void FokusAusTabelle(int zeile) => FocusedRowHandle = zeile;

        /// <summary>Meldet den Klick auf eine Zeile (aus der Tabelle oder der Auswahl eines Felds).</summary>
        internal void ZeileGeklickt(int zeile)
        {
            FocusedRowHandle = zeile;
            // Always reports one left click at point (0, 0), whatever button or position caused
            // it; the library passes the real mouse data.
            RowClick?.Invoke(this, new RowClickEventArgs(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0), zeile));
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public class GridHitInfo
    {
        public int RowHandle { get; set; } = -1;
        public bool InRow => RowHandle >= 0;
        public DevExpress.XtraGrid.Columns.GridColumn Column { get; set; }
    }
}
