// Ersatz für DataGridViewColumnSelector: Rechtsklick ins DataGridView. Die linke obere Ecke zeigt die Liste der Spalten zum
// Ein- und Ausblenden, die Kopfzeile das Kontextmenü der Kopfzeile, eine Zelle das Kontextmenü der Tabelle. Die Mausinfo
// (DataGridViewCellMouseEventArgs) steht danach im Tag des DataGridView.
using System.Drawing;
using System.Windows.Forms;

namespace DGVColumnSelector
{
    public class DataGridViewColumnSelector
    {
        private DataGridView _grid;
        private readonly CheckedListBox _spaltenListe = new CheckedListBox { CheckOnClick = true };
        private readonly ToolStripDropDown _popup = new ToolStripDropDown { Padding = Padding.Empty };

        public int MaxHeight = 300;
        public int Width = 200;
        public ContextMenuStrip m_ContextMenuTabelle;
        public ContextMenuStrip m_ContextMenuKopfzeile;

        public DataGridViewColumnSelector(DataGridView grid)
        {
            _spaltenListe.ItemCheck += (s, e) =>
            {
                var spalte = _spaltenListe.Items[e.Index] as SpaltenEintrag;
                if (spalte != null) spalte.Spalte.Visible = e.NewValue == CheckState.Checked;
            };
            _popup.Items.Add(new ToolStripControlHost(_spaltenListe) { Padding = Padding.Empty, Margin = Padding.Empty, AutoSize = false });
            DataGridView = grid;
        }

        private class SpaltenEintrag
        {
            public DataGridViewColumn Spalte;
            public override string ToString() { return Spalte.HeaderText; }
        }

        public DataGridView DataGridView
        {
            get { return _grid; }
            set
            {
                if (_grid != null)
                {
                    _grid.CellMouseClick -= Grid_CellMouseClick;
                    _grid.ColumnHeaderMouseClick -= Grid_CellMouseClick;
                    _grid.MouseDown -= Grid_MouseDown;
                    _grid.MouseUp -= Grid_MouseUp;
                }
                _grid = value;
                if (_grid != null)
                {
                    _grid.CellMouseClick += Grid_CellMouseClick;
                    _grid.ColumnHeaderMouseClick += Grid_CellMouseClick;
                    _grid.MouseDown += Grid_MouseDown;
                    _grid.MouseUp += Grid_MouseUp;
                }
            }
        }

        // Mono meldet einen Klick auf die Kopfzeile nicht als CellMouseClick, nur als ColumnHeaderMouseClick, und sortiert
        // die Spalte davor bei jeder Maustaste; unter .NET sortiert nur die linke. Für die rechte ist das Sortieren der
        // Spalte bis zum Loslassen ausgesetzt.
        private DataGridViewColumn _spalteOhneSortieren;
        private DataGridViewColumnSortMode _sortierart;

        private void Grid_MouseDown(object sender, MouseEventArgs e)
        {
            DataGridView.HitTestInfo treffer = _grid.HitTest(e.X, e.Y);
            if (e.Button != MouseButtons.Right || treffer.Type != DataGridViewHitTestType.ColumnHeader) return;
            _spalteOhneSortieren = _grid.Columns[treffer.ColumnIndex];
            _sortierart = _spalteOhneSortieren.SortMode;
            _spalteOhneSortieren.SortMode = DataGridViewColumnSortMode.NotSortable;
        }

        // Die linke obere Ecke meldet Mono weder als CellMouseClick noch als ColumnHeaderMouseClick: der Rechtsklick dort
        // öffnet die Spaltenliste beim Loslassen.
        private void Grid_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && _grid.HitTest(e.X, e.Y).Type == DataGridViewHitTestType.TopLeftHeader)
                Grid_CellMouseClick(_grid, new DataGridViewCellMouseEventArgs(-1, -1, e.X, e.Y, e));
            if (_spalteOhneSortieren == null) return;
            _spalteOhneSortieren.SortMode = _sortierart;
            _spalteOhneSortieren = null;
        }

        private void Grid_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;
            _grid.Tag = e;
            Point punkt = _grid.PointToClient(Cursor.Position);

            if (e.RowIndex == -1 && e.ColumnIndex == -1)
            {
                _spaltenListe.Items.Clear();
                foreach (DataGridViewColumn spalte in _grid.Columns)
                    _spaltenListe.Items.Add(new SpaltenEintrag { Spalte = spalte }, spalte.Visible);
                int hoehe = _spaltenListe.Items.Count * (_spaltenListe.ItemHeight + 2) + 7;
                _spaltenListe.Height = hoehe < MaxHeight ? hoehe : MaxHeight;
                _spaltenListe.Width = Width;
                _popup.Items[0].Size = _spaltenListe.Size;
                _popup.Show(_grid, punkt);
            }
            else if (e.RowIndex == -1)
            {
                m_ContextMenuKopfzeile?.Show(_grid, punkt);
            }
            else
            {
                if (e.ColumnIndex >= 0 && !_grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected)
                    _grid.CurrentCell = _grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
                m_ContextMenuTabelle?.Show(_grid, punkt);
            }
        }
    }
}
