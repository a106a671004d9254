/*
 * Builds an Excel export for a calendar week, driven by settings that FormHaupt reads from its
 * "Baustellen > Export > …" general parameters. The constructor picks the Excel file format from
 * the registry and turns seven yes/no parameters into the fg… flags. The helpers read SQL
 * templates and image or folder paths from those parameters and resolve relative paths against the
 * folder of m_MDBParaPfad. When the week dialog's OK button is clicked, the handler stores the
 * chosen date and its Monday and Sunday in fields. It then optionally loads the numbers with a
 * mismatched status and calls Export. SQL() and SQLStatus() read those date fields, so they give
 * meaningful dates only after the handler has set them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using syneVo;

using Microsoft.Office.Core;

using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.CSharp;
using iGreen.Controls.uControls.uLabelX;

namespace PrjObviro
{
    public partial class BaustellenExcelExport
    {

        /// <summary>
        /// Supplies every parameter through GibParAllg, the database connection (m_DB) and
        /// m_MDBParaPfad, whose folder is the base for all relative paths.
        /// </summary>
        FormHaupt m_FormHaupt = null;
        String m_SQL;
        String m_Sprache;
        /// <summary>
        /// Holds "xls" or "xlsx"; if ExcelVersionBestimmen fails, the constructor falls back to
        /// "xls".
        /// </summary>
        String m_ExcelType;

        /// <summary>
        /// Week selection dialog; the OK handler reads m_mcKW.SelectionStart and then hides
        /// m_FormKW.
        /// </summary>
        Form m_FormKW;
        MonthCalendar m_mcKW;
        Button m_btnOK;

        // verwendet bei der Datumsbeschränkung
        List<String> FalscherStatus;
        /// <summary>
        /// Date picked in m_mcKW; it fills the ^Datum placeholder only while fgDatum is set.
        /// </summary>
        DateTime m_Datum;
        /// <summary>
        /// Monday and Sunday of the picked date's week, which fill ^ErstesDatum and ^LetztesDatum;
        /// they keep their default value until the OK handler runs.
        /// </summary>
        DateTime m_ErstesDatum;
        DateTime m_LetztesDatum;

        //Datum beschränken
        bool fgDatum;

        //Neue Baustellen anzeigen
        bool fgNeueBaustellen;

        //Neue Baustellen Symbol anzeigen
        bool fgNeueBaustellenSymbol;

        //Falschen Status anzeigen
        bool fgFalscherStatus;

        //Kopfzeile Datum anzeigen
        bool fgKopfzeileDatum;
        
        //Fußzeile Seiten anzeigen
        bool fgFusszeileSeiten;

        //Obviro Logo anzeigen
        bool fgFusszeileObviroLogo;

        
        /// <summary>
        /// Each flag becomes true only when its parameter, trimmed and upper-cased, equals "1",
        /// "JA" or "TRUE". For example " ja " becomes "JA" and counts as true, while "yes", "0" or
        /// an empty text leave the flag false.
        /// </summary>
        public BaustellenExcelExport(FormHaupt FormHaupt, String Sprache)
        {
            m_FormHaupt = FormHaupt;
            m_Sprache = Sprache;
            
            // Cleared first because ExcelVersionBestimmen returns false without assigning the
            // field when the registry key or version is unusable.
            m_ExcelType = "";
            if (!ExcelVersionBestimmen())
                m_ExcelType = "xls";

            // Datum beschränken
            fgDatum = false;
            String Text = GibParameterDatumBeschraenken();
            if (Text.Trim().ToUpper() == "1" || Text.Trim().ToUpper() == "JA" || Text.Trim().ToUpper() == "TRUE")
            {
                fgDatum = true;
            }

            // Neue Baustellen anzeigen
            fgNeueBaustellen = false;
            Text = GibParameterNeueBaustellen();
            if (Text.Trim().ToUpper() == "1" || Text.Trim().ToUpper() == "JA" || Text.Trim().ToUpper() == "TRUE")
            {
                fgNeueBaustellen = true;
            }

            // Neue Baustellen Symbol anzeigen
            fgNeueBaustellenSymbol = false;
            Text = GibParameterNeueBaustellenSymbol();
            if (Text.Trim().ToUpper() == "1" || Text.Trim().ToUpper() == "JA" || Text.Trim().ToUpper() == "TRUE")
            {
                fgNeueBaustellenSymbol = true;
            }

            // Falschen Status anzeigen
            fgFalscherStatus = false;
            Text = GibParameterFalschenStatus();
            if (Text.Trim().ToUpper() == "1" || Text.Trim().ToUpper() == "JA" || Text.Trim().ToUpper() == "TRUE")
            {
                fgFalscherStatus = true;
            }

            // Kopfzeile Datum anzeigen
            fgKopfzeileDatum = false;
            Text = GibParameterKopfzeileDatum();
            if (Text.Trim().ToUpper() == "1" || Text.Trim().ToUpper() == "JA" || Text.Trim().ToUpper() == "TRUE")
            {
                fgKopfzeileDatum = true;
            }

            // Fusszeile Seiten anzeigen
            fgFusszeileSeiten = false;
            Text = GibParameterFusszeileSeiten();
            if (Text.Trim().ToUpper() == "1" || Text.Trim().ToUpper() == "JA" || Text.Trim().ToUpper() == "TRUE")
            {
                fgFusszeileSeiten = true;
            }

            // Fusszeile Obviro Logo anzeigen
            fgFusszeileObviroLogo = false;
            Text = GibParameterFusszeileObviroLogo();
            if (Text.Trim().ToUpper() == "1" || Text.Trim().ToUpper() == "JA" || Text.Trim().ToUpper() == "TRUE")
            {
                fgFusszeileObviroLogo = true;
            }

        }

        /// <summary>
        /// Returns "" when the SQL template parameter does not exist. ^Datum is replaced before the
        /// other placeholders, and "^Datum" is not a substring of "^ErstesDatum" or
        /// "^LetztesDatum", so the order does not mangle them. All dates are written with
        /// ToShortDateString, so their format follows the current culture.
        /// </summary>
        String SQL()
        {
            String SQL = "";

            if (!m_FormHaupt.GibParAllg("Baustellen > Export > SQL", ref SQL))
                return "";
            
            // Without date restriction the placeholder is still filled, with the short form of
            // DateTime.MaxValue, so the SQL never keeps a literal ^Datum.
            if (fgDatum)
                SQL = SQL.Replace("^Datum", m_Datum.ToShortDateString());
            else
                SQL = SQL.Replace("^Datum", DateTime.MaxValue.ToShortDateString());

            SQL = SQL.Replace("^ErstesDatum", m_ErstesDatum.ToShortDateString());
            SQL = SQL.Replace("^LetztesDatum", m_LetztesDatum.ToShortDateString());

            return SQL;
        }
        
        /// <summary>
        /// Same ^Datum substitution as SQL(), applied to the separate status template; it returns
        /// "" when that parameter is missing.
        /// </summary>
        String SQLStatus()
        {
            String SQL = "";
            
            if (!m_FormHaupt.GibParAllg("Baustellen > Export > SQL für falschen Status", ref SQL))
                return "";
            
            if (fgDatum)
                return SQL.Replace("^Datum", m_Datum.ToShortDateString());
            else
                return SQL.Replace("^Datum", DateTime.MaxValue.ToShortDateString());
        }
       
        /// <summary>
        /// Path.Combine keeps a parameter that is already rooted unchanged; a relative one is
        /// appended to the parameter database's folder, e.g. folder C:\Daten plus "Bilder\logo.png"
        /// gives C:\Daten\Bilder\logo.png.
        /// </summary>
        String GibObviroLogoPfad()
        {
            string Pfad = "";

            if (!m_FormHaupt.GibParAllg("Baustellen > Export > ObviroLogo Pfad", ref Pfad))
                return "";

            return Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), Pfad);
        }

        /// <summary>
        /// Resolves its path the same way as GibObviroLogoPfad; every image path getter below
        /// follows this pattern and returns "" when its parameter is missing.
        /// </summary>
        String GibBaustellenLogoPfad()
        {
            string Pfad = "";

            if (!m_FormHaupt.GibParAllg("Baustellen > Export > BaustellenLogo Pfad", ref Pfad))
                return "";

            return Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), Pfad);
        }

        String GibBaustellenLogoTeil1Pfad()
        {
            string Pfad = "";

            if (!m_FormHaupt.GibParAllg("Baustellen > Export > BaustellenLogo Teil1 Pfad", ref Pfad))
                return "";

            return Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), Pfad);
        }

        String GibBaustellenLogoTeil2Pfad()
        {
            string Pfad = "";

            if (!m_FormHaupt.GibParAllg("Baustellen > Export > BaustellenLogo Teil2 Pfad", ref Pfad))
                return "";

            return Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), Pfad);
        }

        String GibBaustellenSymbolPfad()
        {
            string Pfad = "";

            if (!m_FormHaupt.GibParAllg("Baustellen > Export > BaustellenSymbol Pfad", ref Pfad))
                return "";

            return Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), Pfad);
        }

        String GibDatenexportSymbolPfad()
        {
            string Pfad = "";

            if (!m_FormHaupt.GibParAllg("Baustellen > Export > DatenexportSymbol Pfad", ref Pfad))
                return "";

            return Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), Pfad);
        }

        /// <summary>
        /// The three traffic-light symbols (red, yellow, green) and their shaded variants each have
        /// their own parameter key.
        /// </summary>
        String GibAmpelRotSymbolPfad()
        {
            string Pfad = "";

            if (!m_FormHaupt.GibParAllg("Baustellen > Export > AmpelRotSymbol Pfad", ref Pfad))
                return "";

            return Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), Pfad);
        }
        String GibAmpelGelbSymbolPfad()
        {
            string Pfad = "";

            if (!m_FormHaupt.GibParAllg("Baustellen > Export > AmpelGelbSymbol Pfad", ref Pfad))
                return "";

            return Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), Pfad);
        }
        String GibAmpelGruenSymbolPfad()
        {
            string Pfad = "";

            if (!m_FormHaupt.GibParAllg("Baustellen > Export > AmpelGrünSymbol Pfad", ref Pfad))
                return "";

            return Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), Pfad);
        }
        String GibAmpelRotSchattiertSymbolPfad()
        {
            string Pfad = "";

            if (!m_FormHaupt.GibParAllg("Baustellen > Export > AmpelRotSchattiertSymbol Pfad", ref Pfad))
                return "";

            return Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), Pfad);
        }
        String GibAmpelGelbSchattiertSymbolPfad()
        {
            string Pfad = "";

            if (!m_FormHaupt.GibParAllg("Baustellen > Export > AmpelGelbSchattiertSymbol Pfad", ref Pfad))
                return "";

            return Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), Pfad);
        }
        String GibAmpelGruenSchattiertSymbolPfad()
        {
            string Pfad = "";

            if (!m_FormHaupt.GibParAllg("Baustellen > Export > AmpelGrünSchattiertSymbol Pfad", ref Pfad))
                return "";

            return Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), Pfad);
        }
        String GibLegendePfad()
        {
            string Pfad = "";

            if (!m_FormHaupt.GibParAllg("Baustellen > Export > Legende Pfad", ref Pfad))
                return "";

            return Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), Pfad);
        }

        /// <summary>
        /// The boolean result of GibParAllg is ignored, so whatever text it leaves in Text is
        /// returned; the constructor treats anything other than 1/JA/TRUE as false.
        /// </summary>
        String GibParameterNeueBaustellen()
        {
            String Text = "";

            m_FormHaupt.GibParAllg("Baustellen > Export > Neue Baustellen anzeigen", ref Text);

            return Text;
        }
        String GibParameterFalschenStatus()
        {
            String Text = "";

            m_FormHaupt.GibParAllg( "Baustellen > Export > Falschen Status anzeigen", ref Text);
                        
            return Text;
        }
        String GibParameterDatumBeschraenken()
        {
            String Text = "";

            m_FormHaupt.GibParAllg("Baustellen > Export > Datum beschränken", ref Text);

            return Text;
        }
        String GibParameterKopfzeileDatum()
        {
            String Text = "";

            m_FormHaupt.GibParAllg("Baustellen > Export > Kopfzeile Datum", ref Text);

            return Text;
        }
        String GibParameterFusszeileSeiten()
        {
            String Text = "";

            m_FormHaupt.GibParAllg("Baustellen > Export > Fusszeile Seiten", ref Text);

            return Text;
        }
        String GibParameterFusszeileObviroLogo()
        {
            String Text = "";

            m_FormHaupt.GibParAllg("Baustellen > Export > Fusszeile Obviro Logo", ref Text);

            return Text;
        }
        String GibParameterNeueBaustellenSymbol()
        {
            String Text = "";

            m_FormHaupt.GibParAllg("Baustellen > Export > Neue Baustellen Symbol anzeigen", ref Text);

            return Text;
        }


        /// <summary>
        /// Returns the raw header text parameter without trimming or checking it.
        /// </summary>
        String GibKopfzeileText()
        {
            String Text = "";

            m_FormHaupt.GibParAllg("Baustellen > Export > Kopfzeile Text", ref Text);

            return Text;
        }

        /// <summary>
        /// Resolution order: first the parameter relative to the parameter database's folder, then
        /// the parameter as given, and finally the desktop, with a message box that names the
        /// parameter.
        /// </summary>
        String GibExportPfad()
        {
            string Pfad = "";
            if (!m_FormHaupt.GibParAllg("Baustellen > Export > Pfad", ref Pfad))
                return "";

            string LaufwerkPfad = Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), Pfad);
            // The empty check comes after the combine, so an empty parameter returns "" instead of
            // the bare parameter folder being accepted as an existing directory.
            if (string.IsNullOrEmpty(Pfad))
                return "";

            if ( Directory.Exists(LaufwerkPfad) )
                return LaufwerkPfad;            
            else if ( Directory.Exists(Pfad) )
                return Pfad;
            else
            {
                SYVELIO.MeldungsFenster.Zeigen($"Der angegebene Exportpfad existiert nicht, der Export wird auf dem Desktop gespeichert!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{"Baustellen > Export > Pfad"}");
                return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }
        }

        /// <summary>
        /// Week number follows the current culture's CalendarWeekRule and FirstDayOfWeek, whereas
        /// ErsterKWTag and LetzterKWTag always use a Monday to Sunday week.
        /// </summary>
        int Kalenderwoche(DateTime Datum)
        {
            CultureInfo ciCurr = CultureInfo.CurrentCulture;

            return ciCurr.Calendar.GetWeekOfYear(
                                Datum,
                                ciCurr.DateTimeFormat.CalendarWeekRule,
                                ciCurr.DateTimeFormat.FirstDayOfWeek);
        }

        /// <summary>
        /// Steps back to the Monday of the same week and keeps the time of day; for example a
        /// Thursday moves back 3 days, and a Monday is returned unchanged.
        /// </summary>
        DateTime ErsterKWTag(DateTime Datum)
        {
            // Montag ist der erste Tag der KW
            if (Datum.DayOfWeek == DayOfWeek.Tuesday)
                return Datum.AddDays(-1);
            if (Datum.DayOfWeek == DayOfWeek.Wednesday)
                return Datum.AddDays(-2);
            if (Datum.DayOfWeek == DayOfWeek.Thursday)
                return Datum.AddDays(-3);
            if (Datum.DayOfWeek == DayOfWeek.Friday)
                return Datum.AddDays(-4);
            if (Datum.DayOfWeek == DayOfWeek.Saturday)
                return Datum.AddDays(-5);
            if (Datum.DayOfWeek == DayOfWeek.Sunday)
                return Datum.AddDays(-6);

            return Datum;
        }

        /// <summary>
        /// Steps forward to the Sunday of the same week; for example a Saturday moves 1 day ahead,
        /// and a Sunday is returned unchanged.
        /// </summary>
        DateTime LetzterKWTag(DateTime Datum)
        {
            // Sonntag ist der letzte Tag der KW
            if (Datum.DayOfWeek == DayOfWeek.Monday)
                return Datum.AddDays(6);
            if (Datum.DayOfWeek == DayOfWeek.Tuesday)
                return Datum.AddDays(5);
            if (Datum.DayOfWeek == DayOfWeek.Wednesday)
                return Datum.AddDays(4);
            if (Datum.DayOfWeek == DayOfWeek.Thursday)
                return Datum.AddDays(3);
            if (Datum.DayOfWeek == DayOfWeek.Friday)
                return Datum.AddDays(2);
            if (Datum.DayOfWeek == DayOfWeek.Saturday)
                return Datum.AddDays(1);

            return Datum;
        }

        /// <summary>
        /// Returns the cell's Value2 as text. For an empty cell Value2 is null, so ToString throws
        /// and the catch returns "", as it does for any other failure.
        /// </summary>
        String Zellentext(Excel.Worksheet ws, int i, int j)
        {
            try
            {
                Excel.Range rng = ws.get_Range(SYVELIO.Excel.ZellenName(i, j));
                return rng.Value2.ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Rebuilds FalscherStatus on every call. If the query fails, the method returns false and
        /// leaves the list empty, not null, so callers can still check Count. Numbers come from the
        /// NUMMER column, trimmed, and duplicates are kept.
        /// </summary>
        bool FalschenStatusHolen()
        {
            String SQL = SQLStatus();

            // falscher Status
            if (FalscherStatus != null)
                FalscherStatus = null;

            FalscherStatus = new List<String>();
            DBFactory DB = m_FormHaupt.m_DB;

            if (!DB.SQLAbfrage(SQL))
                return false;

            if (DB.Reader.HasRows)
            {
                while (DB.Reader.Read())
                {
                    String Nummer = DB.Reader["NUMMER"].ToString().Trim();
                    FalscherStatus.Add(Nummer);
                }
            }

            // The reader is closed only on the path where the query succeeded.
            DB.Reader.Close();

            return true;
        }

        /// <summary>
        /// Reads the default value of HKEY_CLASSES_ROOT\Excel.Application\CurVer, such as
        /// "Excel.Application.16", and strips it to 16. Versions below 12 give "xls", and 12 and
        /// above give "xlsx". It returns false when the key is missing or any step throws.
        /// </summary>
        bool ExcelVersionBestimmen()
        {
            try
            {
                Microsoft.Win32.RegistryKey clsid = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"Excel.Application\CurVer");
                if (clsid == null)
                    return false;

                int Versionsnummer = IntAusString((clsid.GetValue("")).ToString().Replace("Excel.Application.", "").Trim());
                if (Versionsnummer == int.MinValue)
                    return false;

                if (Versionsnummer < 12)
                    m_ExcelType = "xls";
                else
                    m_ExcelType = "xlsx";
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }        

        /// <summary>
        /// Converts s with int.TryParse and returns the resulting value of i.
        /// </summary>
        private int IntAusString(String s)
        {
            int i = int.MinValue;

            int.TryParse(s, out i);

            return i;
        }
        /// <summary>
        /// Runs under a wait cursor for the whole export. The date fields are set first because
        /// SQLStatus and SQL read them, and the dialog is hidden before the slow database and Excel
        /// work starts.
        /// </summary>
        void m_btnOK_Click(object sender, EventArgs e)
        {
            using (new SYVELIO.WarteMausZeiger((Form)m_FormHaupt))
            {
                m_Datum = m_mcKW.SelectionStart;
                int kw = Kalenderwoche(m_Datum);
                // The calendar year of the picked date, passed to Export together with the
                // culture-based week number.
                int Jahr = m_Datum.Year;
                m_ErstesDatum = ErsterKWTag(m_Datum);
                m_LetztesDatum = LetzterKWTag(m_Datum);

                m_FormKW.Hide();

                if (fgFalscherStatus)
                {
                    // Its boolean result is ignored; after a failed query the list is empty, so no
                    // message is shown and nothing is marked.
                    FalschenStatusHolen();
                    if (FalscherStatus != null && FalscherStatus.Count > 0)
                        SYVELIO.MeldungsFenster.Zeigen("Es existieren Baustellen, bei denen der gewählte Status nicht zu den Terminen passt (rot markiert)!");
                }

                // Runs whether or not the status check was done; the filled FalscherStatus list,
                // if any, is left for the export to use.
                Export(Jahr, kw, m_Datum);
            }
        }

    }
}
