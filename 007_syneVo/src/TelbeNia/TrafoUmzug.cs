/*
 * Opens the transformer move dialog for the transformer row selected in the main form's grid.
 * First it checks that the form is in write mode, that exactly one row is selected, that an "Id"
 * column exists and that its cell parses as an integer. Any failed check shows a message and
 * returns early. Otherwise FormTelbeNiaTrafoUmzug is shown modally with the id.
 */
using syneVo;
using System.Windows.Forms;

namespace TelbeNia
{
    public class TrafoUmzug
    {
        FormHaupt m_FormHaupt;

        public TrafoUmzug(syneVo.FormHaupt FormHauptEin)
        {
            this.m_FormHaupt = FormHauptEin;
        }

        public bool Ausfuehren()
        {
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                // Reports true for the write-mode refusal, unlike the false returns of the later
                // checks.
                return true;
            }

            //Selektiertes Element holen
            DataGridViewSelectedRowCollection SelekterteZeilen = m_FormHaupt.m_DataGrid.SelectedRows;
            if (SelekterteZeilen.Count != 1)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Trafo!");
                return false;
            }

            //Id holen
            int SpalteID = Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Id", true);
            if (SpalteID == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen("kann Spalte 'Id' nicht finden!");
                return false;
            }
            int Id = 0;
            // Text such as "17" passes and becomes 17, while non-numeric or empty text is rejected
            // with a message.
            if (int.TryParse(SelekterteZeilen[0].Cells[SpalteID].Value.ToString(), out Id) == false)
            {
                SYVELIO.MeldungsFenster.Zeigen("kann Id des Trafos nicht erkennen!");
                return false;
            }

            //Formular aufrufen
            FormTelbeNiaTrafoUmzug frmTrafoUmzug = new FormTelbeNiaTrafoUmzug();
            frmTrafoUmzug.m_FormHaupt = m_FormHaupt;
            // The form expects the id as text, so the number is converted back to a string.
            frmTrafoUmzug.EinTrafoId = Id.ToString();
            // The call is modal and its dialog result is not read, so the method returns true
            // however the form closes.
            frmTrafoUmzug.ShowDialog();
            return true;
        }
    }
}
