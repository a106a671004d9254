/*
 * Offers values in a two-column list view and returns the chosen keys. The caller fills
 * m_WerteListe and sets the options before showing the dialog. On Load the columns are built
 * either from m_SpaltenNamenListe or from default headings, and each dictionary entry becomes a
 * row with its key and value. OK or a double-click joins the selected keys with commas into
 * m_WerteAus and closes the dialog. With nothing selected, neither does anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace syneVo
{
    /// <summary>
    /// Auswahl eines Wertes aus einer Liste (Schlüssel → Anzahl oder Bezeichnung), z. B. die vorhandenen Inhalte eines
    /// Feldes oder Eingabevorschläge
    /// </summary>
    public class FormWerteAuswahl : Form
    {
        private readonly FormHaupt m_FormHaupt;
        /// <summary>
        /// The default SortedList shows entries in key order, unless the caller assigns another
        /// dictionary.
        /// </summary>
        public IDictionary m_WerteListe = new SortedList();
        /// <summary>
        /// Only the first two names are used as column headings.
        /// </summary>
        public List<string> m_SpaltenNamenListe = null;
        public bool m_MultiSelect = false;
        public bool m_fgEingabeVorschlaege = false;
        /// <summary>
        /// Auch leere Werte als Eintrag anbieten
        /// </summary>
        public bool m_LeereElementeAnzeigen = false;
        /// <summary>
        /// Kommas in gewählten Werten verdoppeln (die Werte werden danach an Kommas getrennt)
        /// </summary>
        public bool m_fgKommaVerdoppeln = false;
        /// <summary>
        /// Gewählte Werte (bei Mehrfachauswahl durch Komma getrennt)
        /// </summary>
        public string m_WerteAus = "";

        private ListView listView;

        public FormWerteAuswahl(FormHaupt formHaupt)
        {
            m_FormHaupt = formHaupt;
            listView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, Name = "listView" };
            var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var bnAbbrechen = new Button { Text = formHaupt.m_Dol.Ueb("UDV", "Abbrechen"), DialogResult = DialogResult.Cancel };
            var bnOk = new Button { Text = formHaupt.m_Dol.Ueb("UDV", "OK"), Name = "bnOk" };
            bnOk.Click += (s, e) => Uebernehmen();
            listView.DoubleClick += (s, e) => Uebernehmen();
            panel.Controls.Add(bnAbbrechen);
            panel.Controls.Add(bnOk);
            Controls.Add(listView);
            Controls.Add(panel);
            CancelButton = bnAbbrechen;
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(450, 450);
            ShowInTaskbar = false;
            Load += FormWerteAuswahl_Load;
        }

        private void FormWerteAuswahl_Load(object sender, EventArgs e)
        {
            listView.MultiSelect = m_MultiSelect;
            if (m_SpaltenNamenListe != null && m_SpaltenNamenListe.Count > 0)
            {
                foreach (string spalte in m_SpaltenNamenListe.Take(2)) listView.Columns.Add(spalte, 200);
                // A single given name still gets a second, untitled column, so each entry's value
                // has a place.
                if (listView.Columns.Count < 2) listView.Columns.Add("", 200);
            }
            else
            {
                listView.Columns.Add(m_FormHaupt.m_Dol.Ueb("UDV", "Wert"), 280);
                // The second heading depends on the mode: descriptions for input suggestions,
                // counts otherwise.
                listView.Columns.Add(m_FormHaupt.m_Dol.Ueb("UDV", m_fgEingabeVorschlaege ? "Bezeichnung" : "Anzahl"), 100);
            }
            foreach (DictionaryEntry eintrag in m_WerteListe)
            {
                // Keys whose text is null or empty are skipped unless m_LeereElementeAnzeigen is
                // set.
                if (!m_LeereElementeAnzeigen && string.IsNullOrEmpty(Convert.ToString(eintrag.Key))) continue;
                // The key object itself is kept in Tag, and the result is built from it rather
                // than from the shown text.
                var item = new ListViewItem(Convert.ToString(eintrag.Key)) { Tag = eintrag.Key };
                item.SubItems.Add(Convert.ToString(eintrag.Value));
                listView.Items.Add(item);
            }
        }

        private void Uebernehmen()
        {
            // With no selection the dialog stays open and m_WerteAus is unchanged.
            if (listView.SelectedItems.Count == 0) return;
            // With doubling, selected "a,b" and "c" give "a,,b,c". Without it they give "a,b,c",
            // where the inner comma can no longer be told apart.
            m_WerteAus = string.Join(",", listView.SelectedItems.Cast<ListViewItem>().Select(i => m_fgKommaVerdoppeln ? Convert.ToString(i.Tag).Replace(",", ",,") : Convert.ToString(i.Tag)));
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
