/*
 * Collects a year range and a result-set name for an SQLite export of MoRE results. The caller may
 * set EinFormHaupt before showing the dialog and reads AusJahrVon, AusJahrBis and AusErgebnisSatz
 * after an OK result. Both years start at the current year and are limited to 1900..2200.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace syneVo
{
    /// <summary>
    /// Auswahl für den SQLite-Export der MoRE-Ergebnisse: Jahre von/bis und Ergebnissatz
    /// </summary>
    public class FormPrjMoRESQLiteExport : Form
    {
        public FormHaupt EinFormHaupt { get; set; }
        public int AusJahrVon { get { return (int)nudVon.Value; } }
        public int AusJahrBis { get { return (int)nudBis.Value; } }
        /// <summary>
        /// Trimmed, and possibly empty, since OK does not check it.
        /// </summary>
        public string AusErgebnisSatz { get { return tbErgebnisSatz.Text.Trim(); } }

        /// <summary>
        /// Value is set after Minimum and Maximum in the initializer, so the current year is
        /// checked against the 1900..2200 range.
        /// </summary>
        private readonly NumericUpDown nudVon = new NumericUpDown { Minimum = 1900, Maximum = 2200, Value = DateTime.Now.Year, Width = 80, Name = "nudVon" };
        private readonly NumericUpDown nudBis = new NumericUpDown { Minimum = 1900, Maximum = 2200, Value = DateTime.Now.Year, Width = 80, Name = "nudBis" };
        private readonly TextBox tbErgebnisSatz = new TextBox { Width = 200, Name = "tbErgebnisSatz" };

        public FormPrjMoRESQLiteExport()
        {
            Text = "SQLite-Export";
            var tabelle = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 3, Padding = new Padding(8) };
            tabelle.Controls.Add(new Label { Text = "Jahr von", AutoSize = true }, 0, 0);
            tabelle.Controls.Add(nudVon, 1, 0);
            tabelle.Controls.Add(new Label { Text = "Jahr bis", AutoSize = true }, 0, 1);
            tabelle.Controls.Add(nudBis, 1, 1);
            tabelle.Controls.Add(new Label { Text = "Ergebnissatz", AutoSize = true }, 0, 2);
            tabelle.Controls.Add(tbErgebnisSatz, 1, 2);
            var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var bnAbbrechen = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel };
            var bnOk = new Button { Text = "OK", Name = "bnOk" };
            bnOk.Click += (s, e) =>
            {
                // An end year before the start year keeps the dialog open without a message: von
                // 2024 and bis 2020 does nothing, while equal years pass.
                if (AusJahrBis < AusJahrVon) return;
                DialogResult = DialogResult.OK;
                Close();
            };
            panel.Controls.Add(bnAbbrechen);
            panel.Controls.Add(bnOk);
            Controls.Add(tabelle);
            Controls.Add(panel);
            CancelButton = bnAbbrechen;
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(340, 190);
            ShowInTaskbar = false;
            // The title is translated only at Load and only when a main form was assigned.
            // Otherwise the German text stays.
            Load += (s, e) =>
            {
                if (EinFormHaupt == null) return;
                Text = EinFormHaupt.m_Dol.Ueb("UDV", Text);
            };
        }
    }
}
