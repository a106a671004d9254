using System;
using System.Data.Common;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SYVELIO;

namespace syneVo
{
    /// <summary>
    /// Dokumentenverwaltung: die Dokumente (T_Dokumente) des aktuellen Datensatzes anzeigen, öffnen und hinzufügen
    /// </summary>
    public class FormDokuVwg : Form
    {
        private readonly FormHaupt m_FormHaupt;
        private readonly DokumentenEbene m_Ebene;
        /// <summary>
        /// Solange das Fenster offen ist (FormHaupt öffnet nur eines)
        /// </summary>
        public bool m_fgFormGeoeffnet = false;
        /// <summary>
        /// Bezeichnerpfad und Bezeichner, deren Dokumente gezeigt werden (leer: die des aktuellen Datensatzes)
        /// </summary>
        public string m_UDVBezeichnerPfad;
        public string m_UDVBezeichner;

        private ListView liste;

        public FormDokuVwg(FormHaupt formHaupt) : this(formHaupt, DokumentenEbene.Tabelle)
        {
        }

        public FormDokuVwg(FormHaupt formHaupt, DokumentenEbene ebene)
        {
            m_FormHaupt = formHaupt;
            m_Ebene = ebene;
            Text = formHaupt.m_Dol.Ueb("UDV", "Dokumente");
            liste = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, Name = "liste" };
            liste.Columns.Add(formHaupt.m_Dol.Ueb("UDV", "Bezeichnung"), 200);
            liste.Columns.Add(formHaupt.m_Dol.Ueb("UDV", "Datei"), 250);
            liste.Columns.Add(formHaupt.m_Dol.Ueb("UDV", "Erfasst am"), 120);
            liste.DoubleClick += (s, e) => Oeffnen();
            var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var bnSchliessen = new Button { Text = formHaupt.m_Dol.Ueb("UDV", "Schließen") };
            bnSchliessen.Click += (s, e) => Close();
            var bnHinzufuegen = new Button { Text = formHaupt.m_Dol.Ueb("UDV", "Hinzufügen..."), Width = 100, Name = "bnHinzufuegen" };
            bnHinzufuegen.Click += (s, e) => Hinzufuegen();
            panel.Controls.Add(bnSchliessen);
            panel.Controls.Add(bnHinzufuegen);
            Controls.Add(liste);
            Controls.Add(panel);
            Size = new Size(620, 350);
            Load += (s, e) => { m_fgFormGeoeffnet = true; Fuellen(); };
            FormClosed += (s, e) => m_fgFormGeoeffnet = false;
        }

        private DbDataReader Abfrage(string sql)
        {
            if (m_FormHaupt.m_fgDokuAlternativ)
                return m_FormHaupt.m_DBDokuAlternativ.SQLAbfrage(sql) ? m_FormHaupt.m_DBDokuAlternativ.Reader : null;
            return m_FormHaupt.m_DBDoku.SQLAbfrage(sql) ? m_FormHaupt.m_DBDoku.Reader : null;
        }

        private string Ordner
        {
            get { return m_Ebene == DokumentenEbene.Tabelle && m_FormHaupt.m_ReferenzDokuVwgOrdner != "" && m_FormHaupt.m_TabellenInfo.Tabelle == "T_Vwg_Referenzdokumente" ? m_FormHaupt.m_ReferenzDokuVwgOrdner : m_FormHaupt.m_DokuVwgOrdner; }
        }

        /// <summary>
        /// Zeigt die Dokumente des aktuellen Datensatzes (nach einem Datensatzwechsel im Hauptfenster)
        /// </summary>
        public void DokumenteAnzeigen()
        {
            Fuellen();
        }

        private void Fuellen()
        {
            liste.Items.Clear();
            string pfad = string.IsNullOrEmpty(m_UDVBezeichnerPfad) ? m_FormHaupt.BezeichnerPfadErmitteln() : m_UDVBezeichnerPfad;
            Text = m_FormHaupt.m_Dol.Ueb("UDV", "Dokumente") + ": " + (string.IsNullOrEmpty(m_UDVBezeichner) ? pfad : m_UDVBezeichner);
            var reader = Abfrage(string.Format("SELECT Ordner, Bezeichnung, DateiName, ErfasstAm FROM T_Dokumente WHERE UDVBezeichnerPfad = '{0}' ORDER BY Bezeichnung", pfad.AlsTextFuerSql()));
            if (reader == null) return;
            while (reader.Read())
            {
                var item = new ListViewItem(reader["Bezeichnung"].ToString()) { Tag = Path.Combine(Ordner, reader["Ordner"].ToString(), reader["DateiName"].ToString()) };
                item.SubItems.Add(reader["DateiName"].ToString());
                item.SubItems.Add(reader["ErfasstAm"].ToString());
                liste.Items.Add(item);
            }
            reader.Close();
        }

        private void Oeffnen()
        {
            if (liste.SelectedItems.Count == 0) return;
            try
            {
                Process.Start((string)liste.SelectedItems[0].Tag);
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen(ex.Message);
            }
        }

        private void Hinzufuegen()
        {
            using (var dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                string pfad = string.IsNullOrEmpty(m_UDVBezeichnerPfad) ? m_FormHaupt.BezeichnerPfadErmitteln() : m_UDVBezeichnerPfad;
                string unterordner = m_FormHaupt.m_TabellenInfo.Id;
                string zielOrdner = Path.Combine(Ordner, unterordner);
                Directory.CreateDirectory(zielOrdner);
                string dateiName = Path.GetFileName(dialog.FileName);
                File.Copy(dialog.FileName, Path.Combine(zielOrdner, dateiName), true);
                DbConnection verbindung = m_FormHaupt.m_fgDokuAlternativ ? m_FormHaupt.m_DBDokuAlternativ.Verbindung : m_FormHaupt.m_DBDoku.Verbindung;
                using (DbCommand befehl = verbindung.CreateCommand())
                {
                    befehl.CommandText = "INSERT INTO T_Dokumente (Ordner, Bezeichnung, DateiName, ErfasstAm, ErfasstVon, DateiPfadOri, UDVTabId, UDVBezeichnerPfad) VALUES (?, ?, ?, ?, ?, ?, ?, ?)";
                    foreach (object wert in new object[] { unterordner, Path.GetFileNameWithoutExtension(dateiName), dateiName, DateTime.Now, Environment.UserName, dialog.FileName, m_FormHaupt.m_TabellenInfo.Id, pfad })
                    {
                        DbParameter parameter = befehl.CreateParameter();
                        parameter.Value = wert;
                        befehl.Parameters.Add(parameter);
                    }
                    befehl.ExecuteNonQuery();
                }
                Fuellen();
            }
        }
    }
}
