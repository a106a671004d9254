/*
 * Holds a source path and a target path as settable properties; EntferneAuswahlfeld returns true
 * without touching either.
 */
using System.Data.OleDb;
using System.Windows;
using Excel = Microsoft.Office.Interop.Excel;


namespace PRJ_MoRE_Uebersetzung_Developer
{
    public class AuswahlfEntfernen
    {
        public string QuellPfad { get; set; }
        public string Zielpfad { get; set; }
        public bool EntferneAuswahlfeld()
        {
            return true;
        }
    }
}
