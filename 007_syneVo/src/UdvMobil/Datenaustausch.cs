/*
 * Connects the main form's grid to server export and client import. Export stops with a message if
 * no rows are selected, if the 'Name' or 'ausgespielt am' column is missing, or if any selected
 * row already has an 'ausgespielt am' value. Otherwise it collects the selected names and hands
 * them to ServerExport. Import runs ClientImport without any checks.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using log4net;
using SYVELIO;

namespace UdvMobil
{
    /// <summary>
    /// Klasse zum Datenaustausch
    /// </summary>
    public class Datenaustausch
    {
        /// <summary>
        /// Main form that supplies the grid and is passed on to both workers.
        /// </summary>
        private syneVo.FormHaupt m_FormHaupt;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="FormHauptEin">Hauptformular</param>
        public Datenaustausch(syneVo.FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
        }

        /// <summary>
        /// Returns false after the first failed check, true once the export has run.
        /// </summary>
        public bool Export_Server()
        {
            DataGridViewSelectedRowCollection markierteZeilen = m_FormHaupt.m_DataGrid.SelectedRows;
            if (markierteZeilen.Count == 0)
            {
                MeldungsFenster.Zeigen("Bitte wählen Sie die zu exportierenden Themen aus!");
                return false;
            }

            int spalteName = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Name", true);
            if (spalteName == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'Name' nicht finden!");
                return false;
            }

            int spalteAusgespielt = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ausgespielt am", true);
            if (spalteAusgespielt == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'ausgespielt am' nicht finden!");
                return false;
            }

            foreach (DataGridViewRow Zeile in markierteZeilen)
            {
                // A non-empty cell, such as a date, marks the row as already 'ausgespielt' and
                // cancels the whole export.
                if (Zeile.Cells[spalteAusgespielt].Value.ToString() != string.Empty)
                {
                    MeldungsFenster.Zeigen("bitte wählen Sie nur Themen, die noch nicht ausgespielt wurden!");
                    return false;
                }
            }

            // Names are collected only after every selected row passed the check, so the export
            // gets all of them or none.
            List<string> themen = new List<string>();
            foreach (DataGridViewRow Zeile in markierteZeilen)
            {
                string strThema = Zeile.Cells[spalteName].Value.ToString();
                themen.Add(strThema);
            }

            // The using block disposes the exporter even if Ausfuehren throws.
            using (ServerExport se = new ServerExport(m_FormHaupt, themen))
            {
                se.Ausfuehren();
            }
            return true;
        }

        public bool Import_Server()
        {
            using (ClientImport ci = new ClientImport(m_FormHaupt))
            {
                ci.Ausfuehren();
            }
            // Returns true whenever Ausfuehren returns, since nothing from the import is checked.
            return true;
        }
    }
}
