/*
 * Lets the user pick one .db3 file and hands its path to syneVo.DBEntschluesseln for decryption,
 * reporting the outcome in a message box. The m_fgSYVELIO check on the main form comes first and
 * blocks the whole step. On failure the helper's log file is opened in Notepad if one was written.
 */
using System;
using SYVELIO;


namespace QuataNia
{
    public class DatenbankEntschluesseln
    {
        private syneVo.FormHaupt m_FormHaupt;

        public DatenbankEntschluesseln(syneVo.FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
        }

        public bool Ausfuehren()
        {
            if (m_FormHaupt.m_fgSYVELIO == false)
            {
                MeldungsFenster.Zeigen(String.Format("Diese Funktion kann nur von SYVELIO ausgeführt werden!"));
                return false;
            }

            string dbDatei = "";

            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.CheckFileExists = true;
            openFileDialog.Multiselect = false;
            openFileDialog.Title = "Wählen Sie die Datenbank";
            openFileDialog.Filter = "db3-Dateien (*.db3)|*.db3";
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                dbDatei = openFileDialog.FileName;
            }
            else
            {
                MeldungsFenster.Zeigen(string.Format("Keine Datei gewählt!"));
                return false;
            }

            syneVo.DBEntschluesseln dbEntschluesseln = new syneVo.DBEntschluesseln(dbDatei);

            bool erfolg;
            erfolg = dbEntschluesseln.Ausfuehren();

            if (!erfolg)
            {
                MeldungsFenster.Zeigen("Fehler beim Entschlüsseln!");
                // Notepad opens only when m_LogDatei is non-blank and the file exists, so a
                // failure without a log shows just the message.
                if (!string.IsNullOrWhiteSpace(dbEntschluesseln.m_LogDatei) && System.IO.File.Exists(dbEntschluesseln.m_LogDatei))
                    System.Diagnostics.Process.Start("notepad.exe", dbEntschluesseln.m_LogDatei);
            }
            else
            {
                MeldungsFenster.Zeigen("Entschlüsseln erfolgreich.");
            }

            // False comes only from the SYVELIO check or a cancelled dialog; once a file was
            // chosen the result is true whatever decryption did, and the outcome reaches the user
            // only through the message box.
            return true;
        }
    }
}
