/*
 * Window that runs named check queries against the RÜV database. The caller fills Abfragen (label
 * to SQL text) and ConnectionStringRuev. The list shows the labels, and each selection runs its
 * query over OleDb and shows the rows read-only in the grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace PrjRÜV
{
    /// <summary>
    /// Zeigt die Prüfabfragen (Bezeichner) links und das Ergebnis der gewählten Abfrage in der Tabelle rechts.
    /// </summary>
    public class FormPrjRÜVKontrollen : Form
    {
        public string ConnectionStringRuev { get; set; }
        public Dictionary<string, string> Abfragen { get; set; }

        private ListBox lbAbfragen;
        private DataGridView dgvErgebnis;
        private SplitContainer splitContainer;

        public FormPrjRÜVKontrollen()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            splitContainer = new SplitContainer();
            lbAbfragen = new ListBox();
            dgvErgebnis = new DataGridView();

            splitContainer.Dock = DockStyle.Fill;
            splitContainer.SplitterDistance = 250;
            splitContainer.Panel1.Controls.Add(lbAbfragen);
            splitContainer.Panel2.Controls.Add(dgvErgebnis);

            lbAbfragen.Dock = DockStyle.Fill;
            lbAbfragen.Name = "lbAbfragen";
            lbAbfragen.SelectedIndexChanged += new EventHandler(lbAbfragen_SelectedIndexChanged);

            dgvErgebnis.Dock = DockStyle.Fill;
            dgvErgebnis.Name = "dgvErgebnis";
            dgvErgebnis.ReadOnly = true;
            dgvErgebnis.AllowUserToAddRows = false;
            dgvErgebnis.AllowUserToDeleteRows = false;

            ClientSize = new System.Drawing.Size(900, 500);
            Controls.Add(splitContainer);
            Name = "FormPrjRÜVKontrollen";
            Text = "RÜV-Kontrollen";
            Load += new EventHandler(FormPrjRÜVKontrollen_Load);
        }

        private void FormPrjRÜVKontrollen_Load(object sender, EventArgs e)
        {
            // Without Abfragen the list stays empty and no query runs.
            if (Abfragen == null)
                return;

            foreach (string bezeichner in Abfragen.Keys)
            {
                lbAbfragen.Items.Add(bezeichner);
            }

            // Selecting the first entry runs its query right away through SelectedIndexChanged.
            if (lbAbfragen.Items.Count > 0)
                lbAbfragen.SelectedIndex = 0;
        }

        /// <summary>
        /// Führt die gewählte Prüfabfrage aus und zeigt die gefundenen Datensätze
        /// </summary>
        private void lbAbfragen_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lbAbfragen.SelectedItem == null)
                return;

            string sAbfrage = Abfragen[lbAbfragen.SelectedItem.ToString()];
            try
            {
                // Each selection opens its own connection; Fill opens and closes it, and the using
                // blocks release it.
                using (OleDbConnection oleCon = new OleDbConnection(ConnectionStringRuev))
                using (OleDbDataAdapter adapter = new OleDbDataAdapter(sAbfrage, oleCon))
                {
                    DataTable ergebnis = new DataTable();
                    adapter.Fill(ergebnis);
                    dgvErgebnis.DataSource = ergebnis;
                }
            }
            catch (Exception ex)
            {
                // On any error the grid is emptied, so no rows from an earlier query stay visible.
                dgvErgebnis.DataSource = null;
                SYVELIO.MeldungsFenster.Zeigen(ex.Message);
            }
        }
    }
}
