/*
 * Dialog that selects a table containing markers and a field of the current table, so that the
 * caller can filter by the markers of that other table. Load lists only tables for which
 * FormHaupt._tagManager reports markers, and all fields of the current table sorted by display
 * name. FilterReferenz returns the chosen table Id and database field name as a pair.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace syneVo
{
    /// <summary>
    /// Übernahme der Marker einer anderen Tabelle als Filter: Referenztabelle (mit markierten Datensätzen) und das Feld
    /// der aktuellen Tabelle, das deren Schlüssel enthält
    /// </summary>
    public class FormFilterUebernehmen : Form
    {
        /// <summary>
        /// Must be set before the dialog is shown, because Load uses it without a null check.
        /// </summary>
        public FormHaupt m_FormHaupt = null;
        private ComboBox cbTabelle;
        private ComboBox cbFeld;

        /// <summary>
        /// Combo box entry holding an Id and a translated title; ToString makes the combo box show
        /// the title.
        /// </summary>
        private class Eintrag
        {
            public string Id;
            public string Titel;
            public override string ToString() { return Titel; }
        }

        /// <summary>
        /// Gewählte Referenztabelle (Id) und Feld (Name) der aktuellen Tabelle
        /// </summary>
        public (string, string) FilterReferenz
        {
            get
            {
                // Either part is null when nothing is chosen; the table part can be null even
                // after OK, when no table has markers.
                return ((cbTabelle.SelectedItem as Eintrag)?.Id, (cbFeld.SelectedItem as Eintrag)?.Id);
            }
        }

        public FormFilterUebernehmen()
        {
            Text = "Marker als Filter übernehmen";
            var tabelle = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2, Padding = new Padding(8) };
            cbTabelle = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 260, Name = "cbTabelle" };
            cbFeld = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 260, Name = "cbFeld" };
            tabelle.Controls.Add(new Label { Text = "Tabelle mit Markern", AutoSize = true }, 0, 0);
            tabelle.Controls.Add(cbTabelle, 1, 0);
            tabelle.Controls.Add(new Label { Text = "Feld", AutoSize = true }, 0, 1);
            tabelle.Controls.Add(cbFeld, 1, 1);
            var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var bnAbbrechen = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel };
            var bnOk = new Button { Text = "OK", Name = "bnOk" };
            // ohne gewähltes Feld bleibt die Auswahl offen
            bnOk.Click += (s, e) =>
            {
                if (cbFeld.SelectedItem == null) return;
                // Setting DialogResult closes the modal dialog; the Cancel button closes it
                // through its own DialogResult.
                DialogResult = DialogResult.OK;
            };
            panel.Controls.Add(bnAbbrechen);
            panel.Controls.Add(bnOk);
            Controls.Add(tabelle);
            Controls.Add(panel);
            CancelButton = bnAbbrechen;
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(440, 160);
            ShowInTaskbar = false;
            Load += FormFilterUebernehmen_Load;
        }

        private void FormFilterUebernehmen_Load(object sender, EventArgs e)
        {
            // The title set in the constructor is the German translation key.
            Text = m_FormHaupt.m_Dol.Ueb("UDV", Text);
            if (m_FormHaupt.m_DBPara.SQLAbfrage("SELECT Id, Titel FROM T_Sachdaten_Tabellen ORDER BY Titel"))
            {
                var reader = m_FormHaupt.m_DBPara.Reader;
                while (reader.Read())
                {
                    string id = reader["Id"].ToString();
                    // Tables without markers are left out, so the list can be empty.
                    if (m_FormHaupt._tagManager.HatTabelleMarker(id))
                        cbTabelle.Items.Add(new Eintrag { Id = id, Titel = m_FormHaupt.m_Dol.Ueb("UDV", reader["Titel"].ToString()) });
                }
                reader.Close();
            }
            // The shown title is the display name, while the Id returned in FilterReferenz is the
            // database field name.
            foreach (FeldInfo fi in m_FormHaupt.m_MapFeldInfo.Values.Cast<FeldInfo>().OrderBy(f => f.Name))
            {
                cbFeld.Items.Add(new Eintrag { Id = fi.FeldName, Titel = fi.Name });
            }
            // Only the table is preselected; the field must be chosen explicitly, because OK
            // ignores clicks without one.
            if (cbTabelle.Items.Count > 0) cbTabelle.SelectedIndex = 0;
        }
    }
}
