/*
 * Applies the manual database permissions to the tables selected in the main form's grid.
 * Ausfuehren requires write mode and at least one selected row, then collects the trimmed 'Id'
 * cell of each selected row. It passes these Ids, with the form's parameter database path, to
 * DBRechteManuell. Finally it reloads the table and reports the outcome in a message window.
 */
using QuataNia;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuataNia
{
    public class DBRechteSetzen
    {
        #region Felder

        private syneVo.FormHaupt m_FormHaupt;
        private DataGridViewSelectedRowCollection m_zeilen;
        private int m_iSpalteId;
        private List<string> m_Ids;

        private SYVELIO.Log m_Log;
        private string m_LogDatei;

        #endregion


        public DBRechteSetzen(syneVo.FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
        }


        /// <summary>
        /// Returns false only when no row is selected or the Id column is missing. Outside write
        /// mode, and after a failed run, it still returns true, and the outcome is shown only as a
        /// message.
        /// </summary>
        public bool Ausfuehren()
        {
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }

            // Ids holen
            m_zeilen = m_FormHaupt.m_DataGrid.SelectedRows;
            if (m_zeilen.Count < 1)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie mindestens eine Tabelle!");
                return false;
            }

            m_iSpalteId = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Id", true);
            // -1 means no column named Id was found in the grid.
            if (m_iSpalteId == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen("kann Spalte 'Id' nicht finden!");
                return false;
            }

            m_Ids = new List<string>();
            foreach (DataGridViewRow zeile in m_zeilen)
            {
                // Each selected row needs a value in the Id column, because ToString is called on
                // it directly.
                m_Ids.Add(zeile.Cells[m_iSpalteId].Value.ToString().Trim());
            }

            // manuelle Rechte setzen
            DBRechteManuell dbPol = new DBRechteManuell(m_FormHaupt.m_MDBParaPfad, m_Ids);
            if (!dbPol.Ausfuehren())
            {
                m_FormHaupt.cmTabelleNeuLaden(null, null);
                SYVELIO.MeldungsFenster.Zeigen("Rechte setzen fehlgeschlagen!");
            }
            else
            {
                m_FormHaupt.cmTabelleNeuLaden(null, null);
                SYVELIO.MeldungsFenster.Zeigen("Rechte setzen durchgeführt.");
            }

            m_FormHaupt.cmTabelleNeuLaden(null, null);

            return true;
        }
    }
}
