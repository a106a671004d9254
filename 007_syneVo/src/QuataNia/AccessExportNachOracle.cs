/*
 * Exports the data source selected in the main form's grid through AccessExport. It first requires
 * write mode and exactly one selected row, and reports every outcome in a message window.
 * Ausfuehren returns false only when the selection or the Name column check fails.
 */
using System;

namespace QuataNia
{
    public class AccessExportNachOracle
    {
        private syneVo.FormHaupt m_FormHaupt;
        /// <summary>
        /// Set from the selected row's Name cell and handed to AccessExport.
        /// </summary>
        private string m_Datenquelle;
        public AccessExportNachOracle(syneVo.FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;                 
        }

        public bool Ausfuehren()
        {
            // Prüfen ob im Schreibmodus
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                // Wrong mode returns true, so the caller does not see it as a failure.
                return true;
            }

            // Mit der Datenquelle arbeiten
            System.Windows.Forms.DataGridViewSelectedRowCollection SelektierteDatenquellen = m_FormHaupt.m_DataGrid.SelectedRows;

            // Nur eine Datenquelle?
            if (SelektierteDatenquellen.Count != 1)
            {
                // Both an empty selection and several selected rows land here.
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie genau eine Datenquelle!"));
                return false;
            }

            // Datenquelle holen
            int NameIndex = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Name", true);
            if (NameIndex == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte 'Name' nicht finden!"));
                return false;
            }
            // Surrounding blanks in the name cell are trimmed before use.
            m_Datenquelle = SelektierteDatenquellen[0].Cells[NameIndex].Value.ToString().Trim();

            // Export durchführen
            AccessExport AccessExp = new AccessExport(m_FormHaupt.m_MDBParaPfad, m_Datenquelle) 
            { 
                EinToolStripProgressBar = m_FormHaupt.pbSQLite,
                EinToolStripLabel = m_FormHaupt.lbProgressBar                
            };
            bool Gelungen = AccessExp.Ausfuehren(""); 
            if (Gelungen == false)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Access-Export fehlgeschlagen!"));
                // A failed export still returns true; only the message differs from success.
                return true;
            }

            SYVELIO.MeldungsFenster.Zeigen(string.Format("Access-Export erfolgreich."));
            return true;
        }
    }
}
