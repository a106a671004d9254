/*
 * Moves the selected grid rows under a different parent record by rewriting their parent key
 * column, after checking for write mode, a configured parent table and a non-empty selection. The
 * user picks the new parent from a list dialog filled from the parent table's data source. The key
 * update runs in one transaction on the main connection and is committed before the document paths
 * are touched, because the new identifier paths are then read back through the table's query.
 * Changed paths are rewritten in T_Dokumente in a second transaction, and the grid is reloaded on
 * success.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using SYVELIO;
using syneVo;

namespace QuataNia
{
    /// <summary>
    /// Bucht die gewählten Datensätze auf einen anderen übergeordneten Datensatz um (Mutter-Id-Feld)
    /// und führt die Bezeichnerpfade ihrer Dokumente (und der Dokumente ihrer Untersätze) nach.
    /// </summary>
    public class DatensatzUmbuchen
    {
        private FormHaupt m_FormHaupt;

        public DatensatzUmbuchen(FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
        }

        public bool Ausfuehren()
        {
            TabellenInfo TI = m_FormHaupt.m_TabellenInfo;
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return false;
            }
            if (string.IsNullOrWhiteSpace(TI.MutterId) || string.IsNullOrWhiteSpace(TI.MutterIdFeld))
            {
                MeldungsFenster.Zeigen("Die Tabelle hat keine übergeordnete Tabelle; die Datensätze können nicht umgebucht werden!");
                return false;
            }
            if (m_FormHaupt.m_DataGrid.SelectedRows.Count < 1)
            {
                MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
                return false;
            }
            // A result of -1 means the key column could not be resolved, and the action ends.
            int IndexSchluessel = Sonderfunktionen.SpaltenIndex(m_FormHaupt, TI.SchluesselFeld, true);
            if (IndexSchluessel == -1)
                return false;
            // Without a path column, every old path is recorded as empty and the document step is
            // skipped.
            int IndexPfad = string.IsNullOrWhiteSpace(TI.BezeichnerPfadFeld) ? -1 : Sonderfunktionen.SpaltenIndex(m_FormHaupt, TI.BezeichnerPfadFeld, false);

            // Ziel wählen
            TabellenInfo TIMutter = new TabellenInfo();
            if (!m_FormHaupt.TabellenInfoLesen(TI.MutterId, ref TIMutter))
                return false;
            string NeueMutterId = ZielWaehlen(TIMutter);
            if (NeueMutterId == null)
                return false;

            List<string> Schluessel = new List<string>();
            List<string> PfadeAlt = new List<string>();
            // Keys and old paths are captured before any change so the two lists stay aligned by
            // index. A null or DBNull cell becomes an empty string.
            foreach (DataGridViewRow row in m_FormHaupt.m_DataGrid.SelectedRows)
            {
                Schluessel.Add(Convert.ToString(row.Cells[IndexSchluessel].Value));
                PfadeAlt.Add(IndexPfad == -1 ? "" : Convert.ToString(row.Cells[IndexPfad].Value).Trim());
            }

            try
            {
                using (new WarteMausZeiger(m_FormHaupt))
                using (DatenbankZugriff DB = new DatenbankZugriff(m_FormHaupt.m_DB.Verbindung, m_FormHaupt.m_DBMS))
                {
                    DB.TransaktionBeginnen();
                    // Table and column names are formatted into the text and only the values are
                    // bound; each key is updated by its own statement.
                    foreach (string s in Schluessel)
                        DB.Ausfuehren(string.Format("UPDATE {0} SET {1} = @p0 WHERE {2} = @p1", TI.Tabelle, TI.MutterIdFeld, TI.SchluesselFeld), NeueMutterId, s);
                    DB.TransaktionBeenden();

                    // neue Bezeichnerpfade lesen und die Dokumente nachführen
                    if (IndexPfad != -1 && (m_FormHaupt.m_fgDokuAlternativ || !string.IsNullOrWhiteSpace(m_FormHaupt.m_DokuVwgMdb)))
                    {
                        using (DatenbankZugriff Doku = new DatenbankZugriff(m_FormHaupt))
                        {
                            Doku.TransaktionBeginnen();
                            for (int i = 0; i < Schluessel.Count; i++)
                            {
                                if (PfadeAlt[i] == "")
                                    continue;
                                // der Bezeichnerpfad ist eine Spalte der Abfrage der Tabelle (nicht unbedingt der Tabelle selbst)
                                DataTable t = DB.Abfrage(string.Format("SELECT {0} FROM ({1}) t_Pfad WHERE {2} = @p0", TI.BezeichnerPfadFeld, TI.SQL, TI.SchluesselFeld), Schluessel[i]);
                                // Anything other than exactly one row is treated as no new path,
                                // and the record is skipped.
                                string PfadNeu = t.Rows.Count == 1 ? Convert.ToString(t.Rows[0][0]).Trim() : "";
                                if (PfadNeu == "" || PfadNeu == PfadeAlt[i])
                                    continue;
                                PfadeUmbuchen(Doku, PfadeAlt[i], PfadNeu);
                            }
                            Doku.TransaktionBeenden();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen(string.Format("Die Datensätze konnten nicht umgebucht werden!\r\n\r\n{0}", ex.Message));
                return false;
            }

            m_FormHaupt.cmTabelleNeuLaden(null, null);
            return true;
        }

        /// <summary>
        /// Setzt in T_Dokumente den Pfad Alt (und alle Pfade darunter, "Alt &gt; ...") auf Neu.
        /// </summary>
        internal static void PfadeUmbuchen(DatenbankZugriff Doku, string Alt, string Neu)
        {
            // ohne LIKE, weil '[' in Access ein Sonderzeichen ist, in anderen DBMS nicht
            DataTable t = Doku.Abfrage("SELECT DokuId, UDVBezeichnerPfad FROM T_Dokumente");
            // All rows are loaded into memory first, so the updates below run on the connection
            // after the reader is closed. They join the caller's transaction when one is open.
            foreach (DataRow row in t.Rows)
            {
                string Pfad = Convert.ToString(row["UDVBezeichnerPfad"]);
                // Matches ordinally on the whole path, or on the path followed by the separator,
                // so with Alt "A > B" the path "A > BC" is left alone.
                if (Pfad != Alt && !Pfad.StartsWith(Alt + " > ", StringComparison.Ordinal))
                    continue;
                // The new path is Neu plus the remainder after Alt: "A > B > X" with Neu "C > B"
                // becomes "C > B > X".
                Doku.Ausfuehren("UPDATE T_Dokumente SET UDVBezeichnerPfad = @p0 WHERE DokuId = @p1", Neu + Pfad.Substring(Alt.Length), row["DokuId"]);
            }
        }

        /// <summary>
        /// Liste der Datensätze der übergeordneten Tabelle; gibt den Schlüssel des gewählten zurück
        /// (null bei Abbruch).
        /// </summary>
        private string ZielWaehlen(TabellenInfo TIMutter)
        {
            syneVo.DBFactory DBMutter = new syneVo.DBFactory();
            DBMS DbmsMutter = DBMS.Oracle;
            string Name = ""; // leer: DatenQuelleVerbinden verbindet nur, wenn der Name abweicht
            if (!m_FormHaupt.DatenQuelleVerbinden(TIMutter.DatenQuelle, ref DBMutter, ref DbmsMutter, ref Name))
                return null;

            // Without a label field, the key itself is shown in the list.
            string Feld = string.IsNullOrWhiteSpace(TIMutter.BezeichnerFeld) ? TIMutter.SchluesselFeld : TIMutter.BezeichnerFeld;
            List<KeyValuePair<string, string>> Eintraege = new List<KeyValuePair<string, string>>();
            // ORDER BY 2 sorts by the displayed column. A failed query closes the connection and
            // counts as a cancel.
            if (!DBMutter.SQLAbfrage(string.Format("SELECT {0}, {1} FROM {2} ORDER BY 2", TIMutter.SchluesselFeld, Feld, TIMutter.Tabelle)))
            {
                DBMutter.Schliessen();
                return null;
            }
            while (DBMutter.Reader.Read())
                Eintraege.Add(new KeyValuePair<string, string>(Convert.ToString(DBMutter.Reader[0]), Convert.ToString(DBMutter.Reader[1])));
            // All entries are read and the connection is closed before the modal dialog opens.
            DBMutter.Reader.Close();
            DBMutter.Schliessen();

            using (Form frm = new Form())
            {
                frm.Text = "Datensatz umbuchen: neuer Eintrag in " + TIMutter.Bezeichner;
                frm.StartPosition = FormStartPosition.CenterParent;
                frm.Size = new Size(450, 500);
                // Each item is the key/label pair; only the label is shown, and the key is
                // returned.
                ListBox lb = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Value" };
                foreach (KeyValuePair<string, string> e in Eintraege)
                    lb.Items.Add(e);
                Button OK = new Button { Text = "Umbuchen", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                frm.Controls.Add(lb);
                frm.Controls.Add(OK);
                frm.AcceptButton = OK;
                // Closing the window and confirming without a selection both yield null, which
                // Ausfuehren treats as a cancel.
                if (frm.ShowDialog(m_FormHaupt) != DialogResult.OK || lb.SelectedItem == null)
                    return null;
                return ((KeyValuePair<string, string>)lb.SelectedItem).Key;
            }
        }
    }
}
