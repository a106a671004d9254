/*
 * Works on records of the reference-document table selected in the main grid. DokumentHinterlegen
 * copies a chosen file into the reference folder under a free name and inserts a new row into the
 * reference database. It then renames the document-management links of the previous version to the
 * new file name. DokumentReferenzieren lets the user tick UDV tables and adds or removes one link
 * per table. Both record every link change in T_Vwg_Referenzdokumente_Verknuepfungen of the
 * parameter database through Vormerken, and both run only after Pruefen has passed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SYVELIO;
using syneVo;

namespace QuataNia
{
    /// <summary>
    /// Referenzdokumente (Anleitungen, Vorlagen) der Tabelle der Referenzdokumente: eine neue Version
    /// eines Dokuments hinterlegen (Referenz-Dokumentenverwaltung "ReferenzDokuVwg > ...") und ein
    /// Dokument an UDV-Tabellen referenzieren (je Tabelle ein Eintrag "Referenzdokument:&lt;Datei&gt;" unter
    /// "[Tabelle: &lt;Id&gt;]" in der Dokumentenverwaltung; dieselbe Änderung mit Aktion "Einfügen"/"Löschen" in
    /// T_Vwg_Referenzdokumente_Verknuepfungen, die der Start in die Dokumentenverwaltung des Arbeitsplatzes übernimmt).
    /// </summary>
    public class ReferenzDokumente
    {
        private FormHaupt m_FormHaupt;
        /// <summary>
        /// Id of the table these functions are bound to; Pruefen compares the current table against
        /// it, and new versions store it as UDVTabId.
        /// </summary>
        private string m_TabellenId;

        public ReferenzDokumente(FormHaupt FormHauptEin, string TabellenIdReferenzdokumente)
        {
            m_FormHaupt = FormHauptEin;
            m_TabellenId = TabellenIdReferenzdokumente;
        }

        private bool Pruefen()
        {
            if (m_FormHaupt.m_TabellenInfo.Id != m_TabellenId)
            {
                MeldungsFenster.Zeigen(string.Format("Diese Funktion ist nur in der Tabelle '{0}' ausführbar!", m_TabellenId));
                return false;
            }
            // Exactly one row is required, because both public methods read the identifier path of
            // the selected record right after this check.
            if (m_FormHaupt.m_DataGrid.SelectedRows.Count != 1)
            {
                MeldungsFenster.Zeigen("Bitte wählen Sie genau ein Referenzdokument!");
                return false;
            }
            if (string.IsNullOrWhiteSpace(m_FormHaupt.m_ReferenzDokuVwgMdb))
            {
                MeldungsFenster.Zeigen("Es ist keine Referenz-Dokumentenverwaltung eingetragen (ReferenzDokuVwg > MdbPfad)!");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Die jüngste Version (höchste DokuId) unter dem Pfad des gewählten Datensatzes; null, wenn keine.
        /// </summary>
        private DataRow AktuelleVersion(DatenbankZugriff Referenz, string Pfad)
        {
            // Sorted descending, so row 0 has the highest DokuId; no rows gives null.
            DataTable t = Referenz.Abfrage("SELECT DokuId, DateiName FROM T_Dokumente WHERE UDVBezeichnerPfad = @p0 ORDER BY DokuId DESC", Pfad);
            return t.Rows.Count > 0 ? t.Rows[0] : null;
        }

        /// <summary>
        /// Kopiert eine gewählte Datei in den Ordner der Referenzdokumente, trägt sie als neue Version
        /// ein und stellt die bestehenden Verknüpfungen der alten Version auf die neue um.
        /// </summary>
        public bool DokumentHinterlegen()
        {
            if (!Pruefen())
                return false;
            // Every version row of one document shares this path, which is how AktuelleVersion
            // finds the versions.
            string Pfad = m_FormHaupt.BezeichnerPfadErmitteln();

            string Datei;
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Title = "Neue Version hinterlegen: " + Pfad;
                if (dlg.ShowDialog(m_FormHaupt) != DialogResult.OK)
                    return false;
                Datei = dlg.FileName;
            }

            string Ordner = m_FormHaupt.m_ReferenzDokuVwgOrdner;
            string Name = Path.GetFileName(Datei);
            string Ziel = Path.Combine(Ordner, Name);
            // Finds the first free name: if "Plan.pdf" exists it tries "Plan_1.pdf", then
            // "Plan_2.pdf"; the suffix is always built from the chosen name, so suffixes never
            // stack.
            for (int i = 1; File.Exists(Ziel); i++)
            {
                Name = string.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(Datei), i, Path.GetExtension(Datei));
                Ziel = Path.Combine(Ordner, Name);
            }

            try
            {
                // Any exception from the copy or the database steps below reaches the catch and
                // returns false.
                File.Copy(Datei, Ziel);
                using (DatenbankZugriff Referenz = new DatenbankZugriff(m_FormHaupt.m_DBReferenzDoku.VerbindungsString))
                using (DatenbankZugriff Para = new DatenbankZugriff(m_FormHaupt.m_DBPara.VerbindungsString))
                {
                    // Read before the insert, so Alt is the previous version; Neu, read the same
                    // way after it, is used only as a non-null check.
                    DataRow Alt = AktuelleVersion(Referenz, Pfad);

                    Referenz.TransaktionBeginnen();
                    Referenz.Ausfuehren("INSERT INTO T_Dokumente (Bezeichnung, DateiName, ErstelltAm, ErfasstAm, ErfasstVon, DateiPfadOri, UDVTabId, UDVBezeichnerPfad) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                        Path.GetFileNameWithoutExtension(Datei), Name, File.GetLastWriteTime(Datei), DateTime.Now, Environment.UserName, Datei, m_TabellenId, Pfad);
                    Referenz.TransaktionBeenden();
                    DataRow Neu = AktuelleVersion(Referenz, Pfad);

                    // die Verknüpfungen der alten Version stehen in der Dokumentenverwaltung (ohne sie gibt es keine)
                    if (Alt != null && Neu != null && (m_FormHaupt.m_fgDokuAlternativ || m_FormHaupt.m_DokuVwgMdb != ""))
                    {
                        // This connection is opened from the main form, not from a connection
                        // string; the links are kept in its T_Dokumente.
                        using (DatenbankZugriff Doku = new DatenbankZugriff(m_FormHaupt))
                        {
                            // Links are stored under "Referenzdokument:" plus the file name, so
                            // all links of the old version are found by that name.
                            string AltName = "Referenzdokument:" + Alt["DateiName"];
                            foreach (DataRow v in Doku.Abfrage("SELECT UDVBezeichnerPfad FROM T_Dokumente WHERE DateiName = @p0", AltName).Rows)
                            {
                                // For each linked path, a delete of the old name and an insert of
                                // the new one are queued, so the start-up sync swaps them.
                                Vormerken(Para, AltName, Convert.ToString(v[0]), "Löschen");
                                Vormerken(Para, "Referenzdokument:" + Name, Convert.ToString(v[0]), "Einfügen");
                            }
                            // One UPDATE renames all links of the old version at once and keeps
                            // their other columns.
                            Doku.Ausfuehren("UPDATE T_Dokumente SET DateiName = @p0 WHERE DateiName = @p1", "Referenzdokument:" + Name, AltName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen(string.Format("Das Referenzdokument konnte nicht hinterlegt werden!\r\n\r\n{0}", ex.Message));
                return false;
            }

            MeldungsFenster.Zeigen(string.Format("Neue Version hinterlegt: {0}", Name));
            return true;
        }

        /// <summary>
        /// Merkt eine Verknüpfung für den Abgleich beim Start vor (eine frühere zum selben Eintrag entfällt).
        /// </summary>
        private static void Vormerken(DatenbankZugriff Para, string DateiName, string Pfad, string Aktion)
        {
            // Delete then insert keeps one pending action per file name and path; e.g. queueing
            // "Einfügen" and then "Löschen" leaves only "Löschen".
            Para.Ausfuehren("DELETE FROM T_Vwg_Referenzdokumente_Verknuepfungen WHERE DateiName = @p0 AND UDVBezeichnerPfad = @p1", DateiName, Pfad);
            Para.Ausfuehren("INSERT INTO T_Vwg_Referenzdokumente_Verknuepfungen (DateiName, UDVBezeichnerPfad, Aktion) VALUES (@p0, @p1, @p2)", DateiName, Pfad, Aktion);
        }

        /// <summary>
        /// Verknüpft die aktuelle Version des gewählten Referenzdokuments mit den gewählten UDV-Tabellen.
        /// </summary>
        public bool DokumentReferenzieren()
        {
            if (!Pruefen())
                return false;
            string Pfad = m_FormHaupt.BezeichnerPfadErmitteln();

            try
            {
                using (DatenbankZugriff Referenz = new DatenbankZugriff(m_FormHaupt.m_DBReferenzDoku.VerbindungsString))
                using (DatenbankZugriff Para = new DatenbankZugriff(m_FormHaupt.m_DBPara.VerbindungsString))
                {
                    // With no version row yet, the message below appears and nothing is changed.
                    DataRow Dokument = AktuelleVersion(Referenz, Pfad);
                    if (Dokument == null)
                    {
                        MeldungsFenster.Zeigen("Zu diesem Referenzdokument ist noch keine Datei hinterlegt!");
                        return false;
                    }

                    string DateiName = "Referenzdokument:" + Dokument["DateiName"];
                    using (DatenbankZugriff Doku = new DatenbankZugriff(m_FormHaupt))
                    {
                        // Paths already linked to this file name in the document management.
                        HashSet<string> Pfade = new HashSet<string>();
                        foreach (DataRow row in Doku.Abfrage("SELECT UDVBezeichnerPfad FROM T_Dokumente WHERE DateiName = @p0", DateiName).Rows)
                            Pfade.Add(Convert.ToString(row[0]));
                        List<string> Tabellen = new List<string>();
                        HashSet<string> Verknuepft = new HashSet<string>();
                        // A table counts as linked when a path "[Tabelle: <Id>]" exists for it,
                        // e.g. Id 12 matches "[Tabelle: 12]".
                        foreach (DataRow row in Para.Abfrage("SELECT Id FROM T_Sachdaten_Tabellen ORDER BY Id").Rows)
                        {
                            Tabellen.Add(Convert.ToString(row[0]));
                            if (Pfade.Contains("[Tabelle: " + row[0] + "]"))
                                Verknuepft.Add(Convert.ToString(row[0]));
                        }

                        // The dialog title gets the file name without the "Referenzdokument:"
                        // prefix.
                        List<string> Gewaehlt = TabellenWaehlen(Tabellen, Verknuepft, Convert.ToString(Dokument["DateiName"]));
                        if (Gewaehlt == null)
                            return false;

                        // Only newly ticked tables are added; already linked ones are skipped, so
                        // no second link row is created.
                        foreach (string TabId in Gewaehlt)
                        {
                            if (Verknuepft.Contains(TabId))
                                continue;
                            Vormerken(Para, DateiName, "[Tabelle: " + TabId + "]", "Einfügen");
                            // The link row takes the reference document's own path as its
                            // Bezeichnung.
                            Doku.Ausfuehren("INSERT INTO T_Dokumente (Bezeichnung, DateiName, ErfasstAm, ErfasstVon, UDVTabId, UDVBezeichnerPfad) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                                Pfad, DateiName, DateTime.Now, Environment.UserName, TabId, "[Tabelle: " + TabId + "]");
                        }
                        // Removes the links whose tables were unticked in the dialog.
                        foreach (string TabId in Verknuepft)
                        {
                            if (Gewaehlt.Contains(TabId))
                                continue;
                            Vormerken(Para, DateiName, "[Tabelle: " + TabId + "]", "Löschen");
                            // Matching both path and file name keeps links of other documents to
                            // the same table.
                            Doku.Ausfuehren("DELETE FROM T_Dokumente WHERE UDVBezeichnerPfad = @p0 AND DateiName = @p1", "[Tabelle: " + TabId + "]", DateiName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen(string.Format("Das Referenzdokument konnte nicht verknüpft werden!\r\n\r\n{0}", ex.Message));
                return false;
            }
            // Also returns true when the ticks were left unchanged and nothing was written.
            return true;
        }

        /// <summary>
        /// Liste aller UDV-Tabellen zum Anhaken; die schon verknüpften sind angehakt. null bei Abbruch.
        /// </summary>
        private List<string> TabellenWaehlen(List<string> Tabellen, HashSet<string> Verknuepft, string Dokument)
        {
            using (Form frm = new Form())
            {
                frm.Text = "Referenzdokument verknüpfen: " + Dokument;
                frm.StartPosition = FormStartPosition.CenterParent;
                frm.Size = new Size(500, 600);
                CheckedListBox lb = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
                // Items follow the Id order of Tabellen, with the linked ones pre-ticked.
                foreach (string t in Tabellen)
                    lb.Items.Add(t, Verknuepft.Contains(t));
                Button OK = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                frm.Controls.Add(lb);
                frm.Controls.Add(OK);
                frm.AcceptButton = OK;
                // There is no cancel button, so closing the window any other way counts as cancel
                // and returns null.
                if (frm.ShowDialog(m_FormHaupt) != DialogResult.OK)
                    return null;
                List<string> Gewaehlt = new List<string>();
                foreach (object o in lb.CheckedItems)
                    Gewaehlt.Add((string)o);
                return Gewaehlt;
            }
        }
    }
}
