/*
 * Modal dialog for choosing one table id from a list the caller supplies. The caller fills
 * m_EinUDVTabIds before showing the form. The Load handler lists the ids and preselects the first.
 * OK, or a double-click on an entry, stores the selected id in ObjektTypGewaehlt and closes with
 * OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CyraRia
{
    /// <summary>
    /// Auswahl der UDV-Tabelle, wenn die gewählten Elemente auf mehrere Tabellen verweisen
    /// </summary>
    public class FormUDVVerweise : Form
    {
        /// <summary>
        /// Eingabe: Ids der UDV-Tabellen zur Auswahl
        /// </summary>
        public List<string> m_EinUDVTabIds = new List<string>();

        /// <summary>
        /// Ausgabe: gewählte Tabellen-Id
        /// </summary>
        public string ObjektTypGewaehlt { get; private set; }

        private ListBox lbTabellen = new ListBox();
        private Button bnOk = new Button();
        private Button bnAbbrechen = new Button();

        public FormUDVVerweise()
        {
            // Stays empty if the dialog is cancelled.
            ObjektTypGewaehlt = "";

            Text = "UDV-Tabelle wählen";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(300, 260);

            lbTabellen.SetBounds(10, 10, 280, 200);
            // The double-click goes through the OK button, so one handler sets the result.
            lbTabellen.DoubleClick += (s, e) => { if (lbTabellen.SelectedItem != null) bnOk.PerformClick(); };

            bnOk.Text = "OK";
            bnOk.SetBounds(130, 220, 75, 28);
            bnOk.Click += bnOk_Click;

            bnAbbrechen.Text = "Abbrechen";
            // Cancel closes the dialog without touching ObjektTypGewaehlt.
            bnAbbrechen.DialogResult = DialogResult.Cancel;
            bnAbbrechen.SetBounds(215, 220, 75, 28);

            Controls.Add(lbTabellen);
            Controls.Add(bnOk);
            Controls.Add(bnAbbrechen);
            AcceptButton = bnOk;
            CancelButton = bnAbbrechen;

            Load += FormUDVVerweise_Load;
        }

        private void FormUDVVerweise_Load(object sender, EventArgs e)
        {
            lbTabellen.Items.Clear();
            foreach (string TabId in m_EinUDVTabIds)
            {
                lbTabellen.Items.Add(TabId);
            }
            if (lbTabellen.Items.Count > 0)
            {
                // Preselecting the first id lets OK work at once. With an empty list nothing is
                // selected, and OK then does nothing.
                lbTabellen.SelectedIndex = 0;
            }
        }

        private void bnOk_Click(object sender, EventArgs e)
        {
            // With no selection the dialog stays open instead of returning an empty id.
            if (lbTabellen.SelectedItem == null)
            {
                return;
            }
            ObjektTypGewaehlt = lbTabellen.SelectedItem.ToString();
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
