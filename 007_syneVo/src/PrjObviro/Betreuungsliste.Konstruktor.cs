/*
 * Sets up a care-list instance: it checks two marker files for SYVELIO mode, takes the target
 * database from the main form, prepares the Excel database factory, the Jet provider string and a
 * debug log in the temp folder, locates cvUDV.mdb, and reduces the main form's rights for the care
 * table to three flags.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
using SYVELIO;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Data.OleDb;
using System.Data.Odbc;

namespace PrjObviro
{
    public partial class Betreuungsliste
    {
        #region Konstruktor

        public Betreuungsliste(syneVo.FormHaupt FormHaupt)
        {
            // SYVELIO-System prüfen
            m_fgSYVELIO = false;
            // SYVELIO mode depends only on whether either marker file exists. File.Exists returns
            // false instead of throwing when the drive is missing or access is denied, so without
            // drive X: SYVELIO mode stays off.
            if (System.IO.File.Exists(@"X:\CyraRia\_Verwaltung\[-CyraRia Identifikation SYVELIO-].txt") ||
                System.IO.File.Exists(@"X:\SYVELIO Systemhaus\CyraRia\Verwaltung\[-CyraRia Identifikation SYVELIO-].txt"))
            {
                m_fgSYVELIO = true;
            }

            // m_ZielDB copies the main form's m_DB once, so reassigning m_FormHaupt.m_DB later
            // does not change it.
            m_FormHaupt = FormHaupt;
            m_ZielDB = m_FormHaupt.m_DB;

            m_ExcelDB = new SYVELIO.DBFactory();
            m_JetProvider = "Provider=Microsoft.Jet.OLEDB.4.0";
            // m_JetProvider is written through an out parameter, so whenever this call returns,
            // the literal set just above has been replaced.
            SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

            // Log-Datei
            m_LogDatei = System.IO.Path.Combine(System.IO.Path.GetTempPath(), string.Format("Betreuungsliste_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
            // Month, day and time fields in the name are zero-padded, so a run at 9:05:07 ends the
            // name with _09-05-07.
            m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.DEBUG);
            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;

            // cvUDV-Pfad und ProgPfad ermitteln
            string Pfad = System.IO.Directory.GetCurrentDirectory();
            // Location is the full path of the assembly file, file name included, not its folder.
            m_ProgPfad = System.Reflection.Assembly.GetExecutingAssembly().Location;
            // A working directory C:\App gives C:\App\cvUDV\cvUDV.mdb, while a path that already
            // contains cvUDV (case-sensitive) gets cvUDV.mdb directly inside it.
            m_MDBParaPfad = Pfad.Contains("cvUDV") ? System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "cvUDV.mdb") : System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "cvUDV", "cvUDV.mdb");

            m_fgWerteGekuerzt = false;

            // Überprüfung: Schreibrechte des Nutzers
            m_fgExcelDB = false;
            // These defaults (create allowed, full rights) stay when no rights entry names the
            // care table.
            m_fgDatensaetzeAnlegen = true;
            m_fgKeineRechte = false;
            m_fgAlleRechte = true;
            m_FormHaupt.HoleTabellenRechte();
            foreach (syneVo.FormHaupt.TabellenRecht TabRecht in m_FormHaupt.m_TabellenRechte)
            {
                // Only the first entry for this table counts, because each branch below ends the
                // loop.
                if (TabRecht.m_TabellenId == "Gebäudeverwaltung > Gebäude > Betreuung")
                {
                    m_fgDatensaetzeAnlegen = TabRecht.m_fgDatensatzAnlegen;
                    // Full rights need both create and delete permission and two empty field
                    // lists.
                    if (TabRecht.m_fgDatensatzAnlegen && TabRecht.m_fgDatensatzLoeschen && (TabRecht.m_FelderEditierbar.Count == 0) && (TabRecht.m_FelderNichtEditierbar.Count == 0))
                    {
                        m_fgKeineRechte = false;
                        m_fgAlleRechte = true;
                        break;
                    }
                    else if (!(TabRecht.m_fgDatensatzAnlegen) && !(TabRecht.m_fgDatensatzLoeschen) && (TabRecht.m_FelderEditierbar.Count == 0) && (TabRecht.m_FelderNichtEditierbar.Count == 0))
                    {
                        m_fgKeineRechte = true;
                        m_fgAlleRechte = false;
                        break;
                    }
                    else
                    {
                        // Any other mix, such as create without delete or a non-empty field list,
                        // leaves both flags false.
                        m_fgKeineRechte = false;
                        m_fgAlleRechte = false;
                        break;
                    }
                }
            }

            m_fgAktualisieren = false;
        }

        #endregion
    }
}
