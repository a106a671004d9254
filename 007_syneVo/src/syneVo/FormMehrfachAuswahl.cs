/*
 * Lets the user tick several keys for one field and returns them as one string. The caller sets
 * m_FormHaupt, m_FeldInfoEin and m_WertEin before showing the dialog. On Load, the main form
 * prepares the field's selection SQL and runs it over its database connection. Each result row
 * becomes a checkable entry, ticked in advance when its key appears in m_WertEin. OK joins the
 * ticked keys into m_WertAus, while Cancel leaves m_WertAus as it was.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace syneVo
{
    /// <summary>
    /// Mehrfachauswahl für ein Feld: die Zeilen des Auswahl-SQL des Feldes (Spalte 0 Schlüssel, Spalte 1 Bezeichnung)
    /// zum Ankreuzen; das Ergebnis sind die gewählten Schlüssel, durch "; " getrennt wie im Mehrfachauswahl-Feld des Grids.
    /// </summary>
    public class FormMehrfachAuswahl : Form
    {
        /// <summary>
        /// Must be set before Load, which uses its table info, database and placeholder methods.
        /// </summary>
        public FormHaupt m_FormHaupt = null;
        public FeldInfo m_FeldInfoEin = null;
        /// <summary>
        /// Previous value as keys separated by ';'. Spaces around each key are ignored when
        /// matching.
        /// </summary>
        public string m_WertEin = "";
        public string m_WertAus = "";

        private CheckedListBox liste;

        /// <summary>
        /// Pairs a key with its shown text. ToString lets the CheckedListBox display the label
        /// while the key is kept for the result.
        /// </summary>
        private class Eintrag
        {
            public string Schluessel;
            public string Bezeichnung;
            public override string ToString() { return Bezeichnung; }
        }

        public FormMehrfachAuswahl()
        {
            liste = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, Name = "liste" };
            var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var bnAbbrechen = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel };
            var bnOk = new Button { Text = "OK", Name = "bnOk" };
            bnOk.Click += (s, e) =>
            {
                // Keys are joined in list order, not click order: ticking C and then A gives "A;
                // C". With nothing ticked the result is an empty string.
                m_WertAus = string.Join("; ", liste.CheckedItems.Cast<Eintrag>().Select(i => i.Schluessel));
                DialogResult = DialogResult.OK;
                Close();
            };
            panel.Controls.Add(bnAbbrechen);
            panel.Controls.Add(bnOk);
            Controls.Add(liste);
            Controls.Add(panel);
            CancelButton = bnAbbrechen;
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(400, 450);
            ShowInTaskbar = false;
            Load += FormMehrfachAuswahl_Load;
        }

        private void FormMehrfachAuswahl_Load(object sender, EventArgs e)
        {
            // "A; B ;;C" gives {A, B, C} because empty pieces are dropped. Keys are compared
            // case-sensitively.
            var gewaehlt = new HashSet<string>((m_WertEin ?? "").Split(';').Select(w => w.Trim()).Where(w => w != ""));
            string sql = m_FeldInfoEin.Auswahl_SQL;
            // The mother id is replaced only when the table has one, and before the general
            // placeholders.
            if (!string.IsNullOrEmpty(m_FormHaupt.m_TabellenInfo.MutterId))
                sql = m_FormHaupt.ErsetzeMutterId(sql, m_FormHaupt.m_TabellenInfo.MutterIdWert, m_FormHaupt.m_TabellenInfo.MutterIdFeld_Typ);
            sql = m_FormHaupt.PlatzhalterErsetzen(sql);
            // If the query fails, the list stays empty and the dialog still opens.
            if (!m_FormHaupt.m_DB.SQLAbfrage(sql)) return;
            var reader = m_FormHaupt.m_DB.Reader;
            while (reader.Read())
            {
                var eintrag = new Eintrag { Schluessel = reader[0].ToString().Trim() };
                // With a single result column the key also serves as its label.
                eintrag.Bezeichnung = reader.FieldCount > 1 ? reader[1].ToString() : eintrag.Schluessel;
                liste.Items.Add(eintrag, gewaehlt.Contains(eintrag.Schluessel));
            }
            reader.Close();
        }
    }
}
