/*
 * Runs a document operation on the rows selected in the main form's grid. It requires write mode,
 * collects each selected row's Id cell value, and hands those ids with the main form's parameter
 * database path to Dokumentenfunktionen. Then it reports the outcome and reloads the table.
 */
using SYVELIO;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using System.Windows.Forms;
using System.Xml.XPath;

namespace QuataNia
{
    public class DokumenteManuell
    {
        private syneVo.FormHaupt m_FormHaupt;
        private DataGridViewSelectedRowCollection m_zeilen;
        private int m_iSpalteId;
        private List<string> m_Ids;

        public DokumenteManuell(syneVo.FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
        }
        public bool Ausfuehren(string Art)
        {

            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                // Returns true although nothing ran; only an empty selection or a missing Id
                // column returns false.
                return true;
            }

            m_zeilen = m_FormHaupt.m_DataGrid.SelectedRows;
            if (m_zeilen.Count < 1)
            {
                MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
                return false;
            }
            // Yields -1 when no column named Id is found.
            m_iSpalteId = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Id", true);
            if (m_iSpalteId == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'Id' nicht finden!");
                return false;
            }
            m_Ids = new List<string>();
            foreach (DataGridViewRow z in m_zeilen)
                m_Ids.Add(z.Cells[m_iSpalteId].Value.ToString());
            Dokumentenfunktionen dokf = new Dokumentenfunktionen(m_FormHaupt.m_MDBParaPfad, m_Ids);
            // Both outcomes reload the table before showing their message, so the grid reflects
            // any changes made.
            if (dokf.Ausfuehren(Art) == false)
            {
                m_FormHaupt.cmTabelleNeuLaden(null, null);
                MeldungsFenster.Zeigen("Dokumentenfunktionen ausführen fehlgeschlagen!");
            }
            else
            {
                m_FormHaupt.cmTabelleNeuLaden(null, null);
                MeldungsFenster.Zeigen("Dokumentenfunktionen ausgeführt.");
            }

            m_FormHaupt.cmTabelleNeuLaden(null, null);
            return true;
        }


    }
}
