using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PrjObviro
{
    /// <summary>
    /// Klasse für Obviro-Störstellenbereicht
    /// </summary>
    public class StoerstellenBericht
    {
        private syneVo.FormHaupt m_FormHaupt;                                   // Eine Referenz auf die MDI-Mutterform um Zugriff auf MDBPara zu haben

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="FormHauptEin">MDI-Mutterform</param>
        public StoerstellenBericht(syneVo.FormHaupt FormHauptEin)
        {
            // MDI-Mutterform merken
            m_FormHaupt = FormHauptEin;
        }

        /// <summary>
        /// Erzeugt den Bericht
        /// </summary>
        /// <returns >true, false im Fehlerfall</returns>
        public bool Ausfuehren()
        {
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                // Nur wenn Schreibmodus
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                // As with the copy, refusing outside write mode still returns true.
                return true;
            }

            DataGridViewSelectedRowCollection ausgewaehlt = m_FormHaupt.m_DataGrid.SelectedRows;

            // Check ob mindestens 1 Zeile der DataGridView selektiert ist
            if (ausgewaehlt.Count < 1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie mindestens einen Datensatz!"));
                return false;
            }

            // nach der Spalte 'Id' suchen
            int spId = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Id", true);
            if (spId == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte 'Id' nicht finden!"));
                return false;
            }

            // Ids der selektierten Datensätze merken
            List<string> ids = new List<string>();
            // One id is collected per selected row. A row whose Id cell is null would throw here.
            foreach (DataGridViewRow d in ausgewaehlt)
            {
                ids.Add(d.Cells[spId].Value.ToString().Trim());
            }

            // PDF erzeugen und anzeigen
            StoerstellenPDFErzeugung pdf = new StoerstellenPDFErzeugung(m_FormHaupt, ids);
            if (pdf.Ausfuehren())
            {
                SYVELIO.MeldungsFenster.Zeigen("Bereicht erstellt");
                return true;
            }

            SYVELIO.MeldungsFenster.Zeigen("Fehler beim Erstellen des Bereichtes!");
            return false;
        }
    }
}
