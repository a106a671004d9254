/*
 * Search-and-replace dialog for one editable column of the main grid. Load fills the column list
 * from the grid that the caller passes in m_DataGrid; Ersetzen then goes through all rows or only
 * the selected ones, replaces the text and saves each changed cell through FormHaupt.FeldUpdate.
 * The record is identified by the value in the column whose header equals the key field's display
 * name. A failed save stops the run, and the number of values replaced so far is reported.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace syneVo
{
    /// <summary>
    /// Suchen und Ersetzen in einer Spalte der Tabelle; jede geänderte Zelle wird über FormHaupt.FeldUpdate gespeichert.
    /// </summary>
    public class FormErsetzen : Form
    {
        private readonly FormHaupt m_FormHaupt;
        /// <summary>
        /// Header text to preselect; if it is not among the listed columns, the first column is
        /// selected.
        /// </summary>
        public string m_FeldNameVorwahl = "";
        /// <summary>
        /// Must be set before the dialog is shown, because Load reads its columns and selection.
        /// </summary>
        public DataGridView m_DataGrid = null;

        private ComboBox cbFeld;
        private TextBox tbSuchen;
        private TextBox tbErsetzen;
        private CheckBox cbNurAuswahl;

        public FormErsetzen(FormHaupt formHaupt)
        {
            m_FormHaupt = formHaupt;
            Text = formHaupt.m_Dol.Ueb("UDV", "Ersetzen");
            var tabelle = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 5 };
            cbFeld = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 250, Name = "cbFeld" };
            tbSuchen = new TextBox { Width = 250, Name = "tbSuchen" };
            tbErsetzen = new TextBox { Width = 250, Name = "tbErsetzen" };
            cbNurAuswahl = new CheckBox { Text = formHaupt.m_Dol.Ueb("UDV", "nur ausgewählte Zeilen"), AutoSize = true, Name = "cbNurAuswahl" };
            tabelle.Controls.Add(new Label { Text = formHaupt.m_Dol.Ueb("UDV", "Feld"), AutoSize = true }, 0, 0);
            tabelle.Controls.Add(cbFeld, 1, 0);
            tabelle.Controls.Add(new Label { Text = formHaupt.m_Dol.Ueb("UDV", "Suchen nach"), AutoSize = true }, 0, 1);
            tabelle.Controls.Add(tbSuchen, 1, 1);
            tabelle.Controls.Add(new Label { Text = formHaupt.m_Dol.Ueb("UDV", "Ersetzen durch"), AutoSize = true }, 0, 2);
            tabelle.Controls.Add(tbErsetzen, 1, 2);
            tabelle.Controls.Add(cbNurAuswahl, 1, 3);
            var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var bnSchliessen = new Button { Text = formHaupt.m_Dol.Ueb("UDV", "Schließen"), DialogResult = DialogResult.Cancel };
            var bnErsetzen = new Button { Text = formHaupt.m_Dol.Ueb("UDV", "Alle ersetzen"), Width = 100, Name = "bnErsetzen" };
            bnErsetzen.Click += (s, e) => Ersetzen();
            panel.Controls.Add(bnSchliessen);
            panel.Controls.Add(bnErsetzen);
            Controls.Add(tabelle);
            Controls.Add(panel);
            CancelButton = bnSchliessen;
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(420, 220);
            ShowInTaskbar = false;
            Load += (s, e) =>
            {
                // Only visible columns that are not read-only are offered, in their displayed
                // order, with the header text as the item.
                foreach (DataGridViewColumn spalte in m_DataGrid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible && !c.ReadOnly).OrderBy(c => c.DisplayIndex))
                    cbFeld.Items.Add(spalte.HeaderText);
                cbFeld.SelectedItem = m_FeldNameVorwahl;
                if (cbFeld.SelectedIndex < 0 && cbFeld.Items.Count > 0) cbFeld.SelectedIndex = 0;
                // "Only selected rows" starts checked only when more than one row is selected.
                cbNurAuswahl.Checked = m_DataGrid.SelectedRows.Count > 1;
            };
        }

        private void Ersetzen()
        {
            string spaltenAlias = cbFeld.SelectedItem as string;
            // An empty search text does nothing, because an empty string would be found in every
            // value.
            if (spaltenAlias == null || tbSuchen.Text == "") return;

            DataGridViewColumn spalte = m_DataGrid.Columns.Cast<DataGridViewColumn>().First(c => c.HeaderText == spaltenAlias);
            FeldInfo schluesselInfo = (FeldInfo)m_FormHaupt.m_MapFeldInfo[m_FormHaupt.m_TabellenInfo.SchluesselFeld];
            // The key column is found by header text; if the key field is not displayed, the
            // method returns without a message.
            DataGridViewColumn schluesselSpalte = m_DataGrid.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.HeaderText == schluesselInfo.Name);
            if (schluesselSpalte == null) return;

            // Selected cells are reduced to their distinct rows, so a row with several selected
            // cells is processed only once.
            var zeilen = cbNurAuswahl.Checked
                ? m_DataGrid.SelectedCells.Cast<DataGridViewCell>().Select(z => z.OwningRow).Distinct()
                : m_DataGrid.Rows.Cast<DataGridViewRow>();
            int anzahl = 0;
            // ToList takes a fixed snapshot before cells change, and the new-row placeholder is
            // skipped.
            foreach (DataGridViewRow zeile in zeilen.Where(z => !z.IsNewRow).ToList())
            {
                DataGridViewCell zelle = zeile.Cells[spalte.Index];
                string alt = Convert.ToString(zelle.Value);
                // The match is case-sensitive, and Replace changes every occurrence: "A-1-A" with
                // "A" replaced by "B" becomes "B-1-B".
                if (!alt.Contains(tbSuchen.Text)) continue;
                string neu = alt.Replace(tbSuchen.Text, tbErsetzen.Text);
                var fe = new FeldErsetzen { dgvZelle = zelle, WertAlt = alt, WertNeu = neu, SchluesselWert = Convert.ToString(zeile.Cells[schluesselSpalte.Index].Value) };
                m_FormHaupt.SetzeDataGridZeile(fe);
                // The first failed save stops the run; rows saved before it stay changed and are
                // included in the count.
                if (!m_FormHaupt.FeldUpdate(spaltenAlias, fe.WertNeu, fe.SchluesselWert, true)) break;
                // The grid cell is updated only after the database accepted the new value.
                zelle.Value = fe.WertNeu;
                anzahl++;
            }
            MessageBox.Show(string.Format(m_FormHaupt.m_Dol.Ueb("UDV", "{0} Werte ersetzt."), anzahl), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
