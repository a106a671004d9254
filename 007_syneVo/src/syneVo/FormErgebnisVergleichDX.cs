/*
 * Plain window that shows a comparison table in a read-only DataGridView filling the whole form.
 * The caller sets EinDol, IstMethodeFuerKkm and DataSet and fills the grid through
 * DgvErgebnisVergleich.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace syneVo
{
    /// <summary>
    /// Ergebnisvergleich von Rechenläufen (MoRE): zeigt die Vergleichstabelle in einem Raster
    /// </summary>
    public class FormErgebnisVergleichDX : Form
    {
        public SYVELIO.Dolmetscher EinDol { get; set; }
        public bool IstMethodeFuerKkm { get; set; }
        public DataSet DataSet { get; set; }
        /// <summary>
        /// The grid is created once together with the form and does not allow adding or deleting
        /// rows, so it only displays data.
        /// </summary>
        public DataGridView DgvErgebnisVergleich { get; } = new DataGridView
        {
            Dock = DockStyle.Fill,
            ReadOnly = true,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells,
            Name = "DgvErgebnisVergleich"
        };

        public FormErgebnisVergleichDX()
        {
            Controls.Add(DgvErgebnisVergleich);
            Size = new Size(900, 600);
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
