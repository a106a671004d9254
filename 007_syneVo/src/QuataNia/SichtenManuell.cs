/*
 * Refreshes the materialized views picked by the rows selected in the main form's grid. After
 * checking write mode and a non-empty selection, it reads each row's "Id" cell into a list and
 * passes it, with the main form's MDB parameter path, to MaterialisierteSichtenAktualisieren. The
 * result is shown in a message box and the grid table is reloaded.
 */
#region using

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SYVELIO;
using syneVo;

#endregion using

namespace QuataNia
{
    public class SichtenManuell
    {
        private FormHaupt m_FormHaupt;

        /// <summary>
        /// Refilled on every Ausfuehren call, so one instance can run repeatedly.
        /// </summary>
        private DataGridViewSelectedRowCollection m_zeilen;
        private int m_iSpalteId;
        private List<int> m_Ids;

        public SichtenManuell(FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
        }

        public bool Ausfuehren()
        {
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }

            // Markierte Zeilen holen (entspricht den gewählten Sichten)
            m_zeilen = m_FormHaupt.m_DataGrid.SelectedRows;

            // An empty selection and a missing Id column both return false with a message.
            if (m_zeilen.Count < 1)
            {
                MeldungsFenster.Zeigen("Bitte wählen Sie mindestens eine Sicht!");
                return false;
            }

            // Spalte Id holen
            m_iSpalteId = Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Id", true);
            if (m_iSpalteId == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'Id' nicht finden!");
                return false;
            }

            // Ids der Sichten holen
            m_Ids = new List<int>();
            foreach (DataGridViewRow zeile in m_zeilen)
            {
                // A null cell value converts to 0 with Convert.ToInt32, while a non-numeric value
                // throws.
                m_Ids.Add(Convert.ToInt32(zeile.Cells[m_iSpalteId].Value));
            }

            // Sichten aktualisieren
            var sichtenaktualisieren = new MaterialisierteSichtenAktualisieren(
                m_FormHaupt.m_MDBParaPfad, m_Ids);

            // Both outcomes reload the table before the message box is shown.
            if (!sichtenaktualisieren.Ausfuehren())
            {
                m_FormHaupt.cmTabelleNeuLaden(null, null);
                MeldungsFenster.Zeigen("Sichten aktualisieren fehlgeschlagen!");
            }
            else
            {
                m_FormHaupt.cmTabelleNeuLaden(null, null);
                MeldungsFenster.Zeigen("Sichten aktualisieren durchgeführt.");
            }
            
            m_FormHaupt.cmTabelleNeuLaden(null, null);
            return true;
        }
    }
}
