/*
 * Lets the user pick the grid columns by which the main form's table statistic is grouped. The
 * constructor lists the header of each visible column of the main grid in display order and ticks
 * the column of the current cell. OK copies the ticked headers into m_AusFeldAliase and refuses to
 * close while none is ticked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace syneVo
{
    /// <summary>
    /// Auswahl der Felder, nach denen die Statistik der Tabelle gruppiert wird
    /// </summary>
    public class FormStatistik : Form
    {
        private readonly FormHaupt m_FormHaupt;
        /// <summary>
        /// Gewählte Feldaliase (Spaltenüberschriften) in der Reihenfolge der Tabelle
        /// </summary>
        public List<string> m_AusFeldAliase = new List<string>();

        private CheckedListBox liste;

        public FormStatistik(FormHaupt formHaupt)
        {
            m_FormHaupt = formHaupt;
            Text = formHaupt.m_Dol.Ueb("UDV", "Statistik: Felder für die Gruppierung");
            liste = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, Name = "liste" };
            var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var bnAbbrechen = new Button { Text = formHaupt.m_Dol.Ueb("UDV", "Abbrechen"), DialogResult = DialogResult.Cancel };
            var bnOk = new Button { Text = formHaupt.m_Dol.Ueb("UDV", "OK"), Name = "bnOk" };
            bnOk.Click += (s, e) =>
            {
                // Ticked items come back in list order, which is the grid's display order, not the
                // click order.
                m_AusFeldAliase = liste.CheckedItems.Cast<string>().ToList();
                // With no column ticked the dialog stays open, so Cancel is the only other way
                // out.
                if (m_AusFeldAliase.Count == 0) return;
                DialogResult = DialogResult.OK;
                Close();
            };
            panel.Controls.Add(bnAbbrechen);
            panel.Controls.Add(bnOk);
            Controls.Add(liste);
            Controls.Add(panel);
            CancelButton = bnAbbrechen;
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(350, 450);
            ShowInTaskbar = false;

            // Hidden columns are not offered. Ordering by DisplayIndex follows what the user sees,
            // which can differ from the column index after columns were moved.
            foreach (DataGridViewColumn spalte in formHaupt.m_DataGrid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex))
            {
                // At most one entry starts ticked, and none when the grid has no current cell.
                liste.Items.Add(spalte.HeaderText, formHaupt.m_DataGrid.CurrentCell != null && formHaupt.m_DataGrid.CurrentCell.ColumnIndex == spalte.Index);
            }
        }
    }
}
