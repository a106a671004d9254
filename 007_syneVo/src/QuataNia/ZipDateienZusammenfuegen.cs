/*
 * Lets the user pick a folder and hands its path to syneVo.ZipDateien to merge the files,
 * reporting the outcome in a message box. The m_fgSYVELIO check on the main form comes first and
 * blocks the whole step. On failure the helper's log file is opened in Notepad if one was written.
 */
using System;
using SYVELIO;


namespace QuataNia
{
    public class ZipDateienZusammenfuegen
    {
        private syneVo.FormHaupt m_FormHaupt;

        public ZipDateienZusammenfuegen(syneVo.FormHaupt FormHauptEin)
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

            string path = "";

            System.Windows.Forms.FolderBrowserDialog folderDlg = new System.Windows.Forms.FolderBrowserDialog();
            folderDlg.Description = "Wählen Sie den Ordner";
            if (folderDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                path = folderDlg.SelectedPath;
            }
            else
            {
                MeldungsFenster.Zeigen(string.Format("Kein Ordner gewählt!"));
                return false;
            }

            syneVo.ZipDateien zipDateien = new syneVo.ZipDateien(path);

            bool erfolg;
            erfolg = zipDateien.Ausfuehren();

            if (!erfolg)
            {
                MeldungsFenster.Zeigen("Fehler beim Zusammenfügen!");
                // Notepad opens only when m_LogDatei is non-blank and the file exists, so a
                // failure without a log shows just the message.
                if (!string.IsNullOrWhiteSpace(zipDateien.m_LogDatei) && System.IO.File.Exists(zipDateien.m_LogDatei))
                    System.Diagnostics.Process.Start("notepad.exe", zipDateien.m_LogDatei);
            }
            else
            {
                MeldungsFenster.Zeigen("Zusammenfügen erfolgreich.");
            }

            // False comes only from the SYVELIO check or a cancelled folder dialog; once a folder
            // was chosen the result is true whatever the merge did, and the user learns the
            // outcome from the message box.
            return true;
        }
    }
}
