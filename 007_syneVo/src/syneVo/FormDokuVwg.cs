/*
 * Document manager window that lists the entries in T_Dokumente for one identifier path, opens
 * them and adds new files or links. The identifier path is chosen in Pfad: an explicitly set path
 * wins, otherwise the table level gives "[Tabelle: <Id>]" and the record level asks FormHaupt for
 * the current record. Queries go to the alternative or the regular document database depending on
 * FormHaupt.m_fgDokuAlternativ. Files are copied into a storage folder (Ordner) and stored by file
 * name; links are stored unchanged. FormHaupt also reads m_fgFormGeoeffnet and may call
 * DokumenteHinzufuegen and IstHyperlinkAnObjektVorhanden directly.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SYVELIO;

namespace syneVo
{
    /// <summary>
    /// Dokumentenverwaltung: die Dokumente (T_Dokumente) des aktuellen Datensatzes oder der Tabelle anzeigen, öffnen und
    /// hinzufügen
    /// </summary>
    public class FormDokuVwg : Form
    {
        /// <summary>
        /// Owner that provides the databases, storage folders, current table and translation; it is
        /// used throughout and never replaced.
        /// </summary>
        private readonly FormHaupt m_FormHaupt;
        private readonly DokumentenEbene m_Ebene;
        /// <summary>
        /// Solange das Fenster offen ist (FormHaupt öffnet nur eines)
        /// </summary>
        public bool m_fgFormGeoeffnet = false;
        /// <summary>
        /// Bezeichnerpfad und Bezeichner, deren Dokumente gezeigt werden (leer: die des aktuellen Datensatzes bzw. der Tabelle)
        /// </summary>
        public string m_UDVBezeichnerPfad;
        public string m_UDVBezeichner;

        private ListView liste;
        private const string Referenz = "Referenzdokument:";

        /// <summary>
        /// Without an explicit level the window shows the documents of the current record.
        /// </summary>
        public FormDokuVwg(FormHaupt formHaupt) : this(formHaupt, DokumentenEbene.Datensatz)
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
            // The flag is set in Load rather than in the constructor, so it is true only while the
            // window is actually shown; FormClosed clears it again.
            Load += (s, e) => { m_fgFormGeoeffnet = true; Fuellen(); };
            FormClosed += (s, e) => m_fgFormGeoeffnet = false;
        }

        /// <summary>
        /// Returns the open reader of the chosen database, or null when the query fails; callers
        /// must check for null and close the reader themselves.
        /// </summary>
        private DbDataReader Abfrage(string sql)
        {
            if (m_FormHaupt.m_fgDokuAlternativ)
                return m_FormHaupt.m_DBDokuAlternativ.SQLAbfrage(sql) ? m_FormHaupt.m_DBDokuAlternativ.Reader : null;
            return m_FormHaupt.m_DBDoku.SQLAbfrage(sql) ? m_FormHaupt.m_DBDoku.Reader : null;
        }

        private string Ordner
        {
            // The folder for reference documents is used only at record level, only when it is
            // configured and only while the main window shows T_Vwg_Referenzdokumente; in every
            // other case the general document folder applies.
            get { return m_Ebene == DokumentenEbene.Datensatz && m_FormHaupt.m_ReferenzDokuVwgOrdner != "" && m_FormHaupt.m_TabellenInfo.Tabelle == "T_Vwg_Referenzdokumente" ? m_FormHaupt.m_ReferenzDokuVwgOrdner : m_FormHaupt.m_DokuVwgOrdner; }
        }

        /// <summary>
        /// Bezeichnerpfad der gezeigten Dokumente: der gesetzte, sonst der der Tabelle bzw. des aktuellen Datensatzes
        /// </summary>
        private string Pfad
        {
            // Priority order: an explicitly set path first, then "[Tabelle: <Id>]" at table level,
            // otherwise the path of the current record as determined by FormHaupt.
            get { return !string.IsNullOrEmpty(m_UDVBezeichnerPfad) ? m_UDVBezeichnerPfad : m_Ebene == DokumentenEbene.Tabelle ? "[Tabelle: " + m_FormHaupt.m_TabellenInfo.Id + "]" : m_FormHaupt.BezeichnerPfadErmitteln(); }
        }

        /// <summary>
        /// Zeigt die Dokumente des aktuellen Datensatzes bzw. der Tabelle (nach einem Wechsel im Hauptfenster)
        /// </summary>
        public void DokumenteAnzeigen()
        {
            Fuellen();
        }

        /// <summary>
        /// Rebuilds the whole list, so it can be called again after every change in the main window
        /// or after adding a document.
        /// </summary>
        private void Fuellen()
        {
            liste.Items.Clear();
            string pfad = Pfad;
            Text = m_FormHaupt.m_Dol.Ueb("UDV", "Dokumente") + ": " + (string.IsNullOrEmpty(m_UDVBezeichner) ? pfad : m_UDVBezeichner);
            // The path is escaped with AlsTextFuerSql because it is placed inside the quoted
            // literal of the query.
            var reader = Abfrage(string.Format("SELECT Ordner, Bezeichnung, DateiName, ErfasstAm FROM T_Dokumente WHERE UDVBezeichnerPfad = '{0}' ORDER BY Bezeichnung", pfad.AlsTextFuerSql()));
            // If the query fails, the list simply stays empty and no message is shown.
            if (reader == null) return;
            while (reader.Read())
            {
                string dateiName = reader["DateiName"].ToString();
                // ein Tabellendokument "Referenzdokument:<Datei>" liegt im Ordner der Referenz-Dokumentenverwaltung
                string datei = dateiName.StartsWith(Referenz) ? Path.Combine(m_FormHaupt.m_ReferenzDokuVwgOrdner, dateiName.Substring(Referenz.Length))
                    : IstLink(dateiName) ? dateiName : Path.Combine(Ordner, dateiName);
                // The Tag holds the resolved full path or link, which is what Oeffnen later passes
                // to the operating system.
                var item = new ListViewItem(reader["Bezeichnung"].ToString()) { Tag = datei };
                item.SubItems.Add(reader["DateiName"].ToString());
                item.SubItems.Add(reader["ErfasstAm"].ToString());
                liste.Items.Add(item);
            }
            reader.Close();
        }

        private void Oeffnen()
        {
            // Only the first selected item is opened.
            if (liste.SelectedItems.Count == 0) return;
            try
            {
                // Mono 6.8 sucht für ein Dokument den Dateiöffner des Desktops (xdg-open) im PATH, startet ihn aber nicht
                // ("Access denied"): unter Unix wird er selbst aufgerufen
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                    Process.Start("xdg-open", "\"" + liste.SelectedItems[0].Tag + "\"");
                else
                    Process.Start((string)liste.SelectedItems[0].Tag);
            }
            catch (Exception ex)
            {
                // Any failure to start the program, such as a missing file or no associated
                // application, is only shown as a message.
                MeldungsFenster.Zeigen(ex.Message);
            }
        }

        private static bool IstLink(string dateiName)
        {
            return Regex.IsMatch(dateiName ?? "", @"^[a-z][a-z0-9+.-]+://", RegexOptions.IgnoreCase);
        }

        private void Hinzufuegen()
        {
            using (var dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                // One chosen file is added under the current path, with its file name without
                // extension as the description.
                DokumenteHinzufuegen(new[] { dialog.FileName }, new List<string> { Path.GetFileNameWithoutExtension(dialog.FileName) }, Pfad, null, null);
                // The error list is cleared at the start of every DokumenteHinzufuegen call, so it
                // describes only this single file.
                if (FehlerhafteDokumente.Count > 0)
                {
                    MeldungsFenster.Zeigen(string.Format(m_FormHaupt.m_Dol.Ueb("UDV", "Das Dokument '{0}' konnte nicht hinzugefügt werden!"), dialog.FileName));
                }
                Fuellen();
            }
        }

        /// <summary>
        /// Dateien, die DokumenteHinzufuegen nicht eintragen konnte
        /// </summary>
        public List<string> FehlerhafteDokumente { get; } = new List<string>();

        /// <summary>
        /// Trägt Dateien (in den Dokumentenordner kopiert) oder Links (http://…) als Dokumente am Objekt importPfad
        /// (Bezeichnerpfad, z. B. "[Haltung: 1234]") ein; strQuelle wird als Herkunft in der Bemerkung vermerkt.
        /// </summary>
        public void DokumenteHinzufuegen(IEnumerable<string> dateien, List<string> beschreibungen, string importPfad = null,
                                         string unterordner = null, List<string> kategorien = null, string strQuelle = null)
        {
            // importPfad null means the path currently shown in the window.
            string udvBezeichner = importPfad ?? Pfad;
            FehlerhafteDokumente.Clear();
            // The subfolder is created inside the storage folder, so imported files can be grouped
            // below it.
            string zielOrdner = string.IsNullOrEmpty(unterordner) ? Ordner : Path.Combine(Ordner, unterordner);
            int i = 0;
            foreach (string datei in dateien)
            {
                // Descriptions and categories are matched to files by position; a missing or too
                // short list falls back to the file name without extension and to no category.
                string beschreibung = beschreibungen != null && i < beschreibungen.Count ? beschreibungen[i] : Path.GetFileNameWithoutExtension(datei);
                string kategorie = kategorien != null && i < kategorien.Count ? kategorien[i] : null;
                // Empty parts are left out: category "Plan" with source "Import" gives "Plan,
                // Import", source only gives "Import", and nothing at all gives "", which is
                // stored as NULL.
                string bemerkung = string.Join(", ", new[] { kategorie, strQuelle }.Where(t => !string.IsNullOrEmpty(t)));
                // The counter is advanced before the try block, so a failed file does not shift
                // the descriptions of the files that follow.
                i++;
                try
                {
                    string dateiName = datei;
                    // Links are not copied; the link text itself becomes DateiName.
                    if (!IstLink(datei))
                    {
                        Directory.CreateDirectory(zielOrdner);
                        // With a subfolder the stored name is relative, e.g. "Sub\a.pdf", so
                        // Fuellen can later combine it with Ordner again. An existing file of the
                        // same name is overwritten.
                        dateiName = string.IsNullOrEmpty(unterordner) ? Path.GetFileName(datei) : Path.Combine(unterordner, Path.GetFileName(datei));
                        File.Copy(datei, Path.Combine(Ordner, dateiName), true);
                    }
                    // The insert uses parameters in the order of the column list; Ordner is
                    // written as an empty string and DateiPfadOri keeps the original source path.
                    using (QuataNia.DatenbankZugriff doku = new QuataNia.DatenbankZugriff(m_FormHaupt))
                        doku.Ausfuehren("INSERT INTO T_Dokumente (Ordner, Bezeichnung, DateiName, ErfasstAm, ErfasstVon, DateiPfadOri, UDVTabId, UDVBezeichnerPfad, Bemerkung) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)",
                                        "", beschreibung, dateiName, DateTime.Now, Environment.UserName, datei, m_FormHaupt.m_TabellenInfo.Id, udvBezeichner, bemerkung == "" ? null : bemerkung);
                }
                catch (Exception)
                {
                    // A failing copy or insert is recorded and the loop goes on with the next
                    // file; nothing is rolled back for earlier files.
                    FehlerhafteDokumente.Add(datei);
                }
            }
        }

        /// <summary>
        /// Ist der Link (oder die Datei) schon am Objekt udvBezeichner eingetragen?
        /// </summary>
        public bool IstHyperlinkAnObjektVorhanden(string hyperlink, string udvBezeichner)
        {
            // The same database is chosen as in Abfrage, so the check and the list always look at
            // the same table.
            DbConnection verbindung = m_FormHaupt.m_fgDokuAlternativ ? m_FormHaupt.m_DBDokuAlternativ.Verbindung : m_FormHaupt.m_DBDoku.Verbindung;
            using (DbCommand befehl = verbindung.CreateCommand())
            {
                // The two unnamed ? parameters are bound by position, in the order file name, then
                // identifier path.
                befehl.CommandText = "SELECT COUNT(*) FROM T_Dokumente WHERE DateiName = ? AND UDVBezeichnerPfad = ?";
                foreach (object wert in new object[] { hyperlink, udvBezeichner })
                {
                    DbParameter parameter = befehl.CreateParameter();
                    parameter.Value = wert;
                    befehl.Parameters.Add(parameter);
                }
                // Convert.ToInt64 accepts whatever integer type the provider returns for COUNT(*).
                return Convert.ToInt64(befehl.ExecuteScalar()) > 0;
            }
        }
    }
}
