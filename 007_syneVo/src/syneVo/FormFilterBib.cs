/*
 * Picks a predefined filter of the current table from T_Vwg_Filter and activates it. The list is
 * loaded in Load with the table Id as a parameter; on OK or double click the chosen filter is
 * stored as the table's active FilterDefinition in FormHaupt.m_MapFilterDefinitionen, and the
 * dialog closes with OK so that the caller can apply it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace syneVo
{
    /// <summary>
    /// Filterbibliothek: Auswahl eines vordefinierten Filters der Tabelle (T_Vwg_Filter)
    /// </summary>
    public class FormFilterBib : Form
    {
        private readonly FormHaupt m_FormHaupt;
        private ListBox liste;

        /// <summary>
        /// List entry that keeps the Id for the filter definition; ToString makes the ListBox show
        /// the translated name.
        /// </summary>
        private class Filter
        {
            public string Id;
            public string Name;
            public override string ToString() { return Name; }
        }

        public FormFilterBib(FormHaupt formHaupt)
        {
            m_FormHaupt = formHaupt;
            Text = formHaupt.m_Dol.Ueb("UDV", "Filterbibliothek");
            liste = new ListBox { Dock = DockStyle.Fill, Name = "liste" };
            var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var bnAbbrechen = new Button { Text = formHaupt.m_Dol.Ueb("UDV", "Abbrechen"), DialogResult = DialogResult.Cancel };
            var bnOk = new Button { Text = formHaupt.m_Dol.Ueb("UDV", "OK"), Name = "bnOk" };
            bnOk.Click += (s, e) => Uebernehmen();
            liste.DoubleClick += (s, e) => Uebernehmen();
            panel.Controls.Add(bnAbbrechen);
            panel.Controls.Add(bnOk);
            Controls.Add(liste);
            Controls.Add(panel);
            CancelButton = bnAbbrechen;
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(450, 400);
            ShowInTaskbar = false;
            Load += FormFilterBib_Load;
        }

        private void FormFilterBib_Load(object sender, EventArgs e)
        {
            // The table Id is passed as a positional parameter, so the query needs no quoting.
            using (var befehl = new OleDbCommand("SELECT Id, Name FROM T_Vwg_Filter WHERE TabellenId = ? ORDER BY Name", m_FormHaupt.m_DBPara.Verbindung))
            {
                befehl.Parameters.AddWithValue("TabellenId", m_FormHaupt.m_TabellenInfo.Id);
                using (var reader = befehl.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Name ohne vorangestellte Reihenfolge ("3 > Altlasten" → "Altlasten"), wie FilterVordefInfo
                        string[] teile = System.Text.RegularExpressions.Regex.Split(reader["Name"].ToString().Trim(), " > ");
                        // Only the last " > " segment is translated and shown: "3 > Altlasten"
                        // shows "Altlasten", and a name without a separator is shown whole.
                        liste.Items.Add(new Filter { Id = reader["Id"].ToString(), Name = m_FormHaupt.m_Dol.Ueb("UDV", teile[teile.Length - 1]) });
                    }
                }
            }
        }

        private void Uebernehmen()
        {
            // Without a selection, OK and double click do nothing and the dialog stays open.
            var filter = liste.SelectedItem as Filter;
            if (filter == null) return;
            // The new definition refers only to the predefined filter and has no conditions of its
            // own, and it replaces any definition the table already had.
            var fd = new FilterDefinition { m_aktiv = true, m_TabellenId = m_FormHaupt.m_TabellenInfo.Id, m_FilterVordefId = filter.Id };
            m_FormHaupt.m_MapFilterDefinitionen[m_FormHaupt.m_TabellenInfo.Id] = fd;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
