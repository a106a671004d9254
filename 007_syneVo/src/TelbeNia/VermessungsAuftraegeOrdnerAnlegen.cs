/*
 * Creates one document folder for each selected row of the main form's grid. Ausfuehren checks
 * write mode, the selection and the Id column, then reads the target path and the SQL from the
 * general parameters through HolePfad and HoleSQL. For each row, HoleDaten runs the SQL with that
 * row's Id and fills m_Auftrag, and its fields make up the folder name under m_Pfad. Results are
 * written to a log in the temp folder. If any row failed, the closed log is opened in Notepad;
 * otherwise a success message is shown.
 */
namespace TelbeNia;
using syneVo;
using SYVELIO;
using ClosedXML.Excel;
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;


/// <summary>
/// Legt für die ausgewählten Aufträge im Vermessungsauftrags-Register die Ordner für die Bearbeitungs-Dokumente an.
/// Pfad und SQL kommen aus den allgemeinen Parametern. Das SQL muss die Felder AUFTRAG, GEMARKUNG, GEWERK,
/// PROJEKT_NAME, PROJEKT_NUMMER und SACHBEARBEITER liefern, ^Id wird durch die Id des Auftrags ersetzt.
/// Im Pfad können verwendeten werden:
///   ^Jahr$ = aktuelles Jahr
/// </summary>
public class VermessungsAuftraegeOrdnerAnlegen
{
    FormHaupt m_FormHaupt;
    string? m_Id;
    /// <summary>
    /// HoleDaten replaces this with a new object for each row, so values never carry over from the
    /// previous order.
    /// </summary>
    VermessungsAuftrag m_Auftrag;
    string? m_SQL;
    string m_Pfad;
    SYVELIO.Log m_Log;
    string m_LogDatei;
    /// <summary>
    /// Any failing row sets this. Existing folders do not set it, so a run that only skipped
    /// existing folders still ends with the success message.
    /// </summary>
    bool m_fgZeigeLog;
    /// <summary>
    /// Keeps Notepad from opening the log more than once for this instance.
    /// </summary>
    bool m_fgLogAngezeigt;

    public VermessungsAuftraegeOrdnerAnlegen(FormHaupt FormHauptEin)
    {
        m_FormHaupt = FormHauptEin;
        // The zero-padded time parts give names ending in, for example, _14-05-09.log, so each run
        // in a new second writes its own file.
        m_LogDatei = Path.Combine(Path.GetTempPath(),
            $"VermessungsAuftragOrdnerAnlegen_{DateTime.Now.Year}-{DateTime.Now.Month:00}-{DateTime.Now.Day:00}_{DateTime.Now.Hour:00}-{DateTime.Now.Minute:00}-{DateTime.Now.Second:00}.log");
        m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.gp1);
        m_fgZeigeLog = false; m_fgLogAngezeigt = false;
    }

    public bool Ausfuehren()
    {
        if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
        {
            SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
            return true;
        }
        var lstSelectZeilen = m_FormHaupt.m_DataGrid.SelectedRows;
        if (lstSelectZeilen.Count < 1)
        {
            SYVELIO.MeldungsFenster.Zeigen("Kein Datensatz gewählt!");
            return false;
        }

        int isp = Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Id", true);  // überschreibbar = true
        if (isp == -1)
        {
            SYVELIO.MeldungsFenster.Zeigen("kann Spalte 'Id' nicht finden!");
            return false;
        }

        if (!HolePfad())
            return false;

        if (string.IsNullOrWhiteSpace(m_Pfad))
        {
            SYVELIO.MeldungsFenster.Zeigen("Pfad nicht angegeben!");
            return false;
        }

        // Only the parent of the configured path must exist, because CreateDirectory later creates
        // the last level too. With a path ending in ^Jahr$, the year folder is created together
        // with the first order's folder.
        DirectoryInfo di = new DirectoryInfo(m_Pfad);
        if (!Directory.Exists(di.Parent.FullName))
        {
            SYVELIO.MeldungsFenster.Zeigen($"Pfad {di.Parent.FullName} existiert nicht!");
            return false;
        }

        if (!HoleSQL())
            return false;


        foreach (DataGridViewRow row in lstSelectZeilen)
        {
            // The Id is read as trimmed text because HoleDaten puts it into the SQL text.
            m_Id = row.Cells[isp].Value.ToString().Trim();

            if (!HoleDaten())
            {
                m_fgZeigeLog = true;
                continue;
            }

            

            // For example, Auftrag A17, Gewerk Tief, Gemarkung Nord and project Ring give the
            // folder "A17 (Tief) Nord, Ring".
            string folder = $"{m_Auftrag.m_Auftrag} ({m_Auftrag.m_Gewerk}) {m_Auftrag.m_Gemarkung}, {m_Auftrag.m_ProjektName}";
            string pfad = Path.Combine(m_Pfad, folder);
            
            // An existing folder is only logged as information and left unchanged.
            if ( Directory.Exists(pfad))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.g0, $"Ordner \"{pfad}\" existiert bereits!");
                continue;
            }

            try
            {
                Directory.CreateDirectory(pfad);
            }
            catch(Exception ex)
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.gf, $"Ordner \"{pfad}\" konnte nicht angelegt werden!\r\nAusgelöste Ausnahme:\r\n\r\n{ex.ToString()}\r\n");
                m_fgZeigeLog = true;
                continue;
            }


            // The existence check runs again after CreateDirectory, so a folder that still does
            // not appear is logged as a failure.
            if (Directory.Exists(pfad))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.g0, $"Ordner \"{pfad}\" erfolgreich angelegt.");
                continue;
            }

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gf, $"Ordner \"{pfad}\" konnte nicht angelegt werden!");

            m_fgZeigeLog = true;



        }


        // The log is closed before Notepad opens the file, so the file holds all entries written
        // during the loop.
        if (m_Log != null)
            m_Log.Schliessen();

        if (m_Log != null)
        {
            if (m_fgZeigeLog && !m_fgLogAngezeigt)
            {
                m_fgLogAngezeigt = true;
                System.Diagnostics.Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
            }
        }

        if ( m_fgZeigeLog == false)
            MeldungsFenster.Zeigen($"Ordner erfolgreich angelegt.");



        return true;
    }

    private bool HolePfad()
    {
        string par = "Vermessungsauftrag > Ordner anlegen > Pfad";
        // If GibParAllg returns false, the run stops with a message that names the parameter to
        // check.
        if (!m_FormHaupt.GibParAllg(par, ref m_Pfad, false))
        {
            SYVELIO.MeldungsFenster.Zeigen($"Parameter für den Pfad nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{par}");
            return false;
        }

        const string jahr = "^Jahr$";
        var jahrAkt = DateTime.Now.Year.ToString();
        // Every ^Jahr$ in the parameter becomes the current four-digit year, so a path such as
        // Auftraege\^Jahr$ points to that year's folder.
        m_Pfad = m_Pfad.Replace(jahr, jahrAkt);

        return true;
    }

    private bool HoleSQL()
    {
        string par = "Vermessungsauftrag > Ordner anlegen > SQL";
        // The SQL is stored with ^Id still in it; HoleDaten replaces it separately for each row.
        if (!m_FormHaupt.GibParAllg(par, ref m_SQL, false))
        {
            SYVELIO.MeldungsFenster.Zeigen($"Parameter für den SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{par}");
            return false;
        }

        return true;
    }



    /// <summary>
    /// Holt die Daten des Auftrags aus der Datenbank
    /// </summary>
    private bool HoleDaten()
    {
        if (m_Auftrag != null)
        {
            m_Auftrag = null;
        }
        m_Auftrag = new VermessungsAuftrag();

        // Single quotes in the Id are doubled so that it stays one string literal where ^Id is
        // quoted; Id 7 turns WHERE ID='^Id' into WHERE ID='7'.
        var sql = m_SQL.Replace("^Id", m_Id.Replace("'", "''"));

        // If the query fails or returns nothing, the full SQL is logged and false is returned, so
        // Ausfuehren skips the row and later shows the log.
        if (!m_FormHaupt.m_DB.SQLAbfrage(sql))
        {
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gf, $"Fehler beim Ausfuehren des SQL:\r\n\r\n{sql}\r\n");

            return false;
        }

        if (!m_FormHaupt.m_DB.Reader.HasRows)
        {
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gf, $"SQL liefert keine Werte:\r\n\r\n{sql}\r\n");

            return false;
        }

        // Only the first returned row is read; any further rows are ignored.
        if (m_FormHaupt.m_DB.Reader.Read())
        {
            string auftrag = m_FormHaupt.m_DB.Reader["AUFTRAG"].ToString();
            string gemarkung = m_FormHaupt.m_DB.Reader["GEMARKUNG"].ToString();
            string gewerk = m_FormHaupt.m_DB.Reader["GEWERK"].ToString();
            string projektName = m_FormHaupt.m_DB.Reader["PROJEKT_NAME"].ToString();
            string projektNummer = m_FormHaupt.m_DB.Reader["PROJEKT_NUMMER"].ToString();
            string sb = m_FormHaupt.m_DB.Reader["SACHBEARBEITER"].ToString();

            m_Auftrag.m_Id = m_Id;
            m_Auftrag.m_Auftrag = auftrag;
            m_Auftrag.m_Gemarkung = gemarkung;
            m_Auftrag.m_Gewerk = gewerk;
            m_Auftrag.m_ProjektName = projektName;
            m_Auftrag.m_ProjekNummer = projektNummer;
            m_Auftrag.m_Sachbearbeiter = sb;
        }

        m_FormHaupt.m_DB.Reader.Close();

        return true;
    }




    /// <summary>
    /// Holds the values read for one order. Ausfuehren uses Auftrag, Gewerk, Gemarkung and
    /// ProjektName to build the folder name.
    /// </summary>
    public class VermessungsAuftrag
    {
        public string? m_Id;
        public string? m_Auftrag;
        public string? m_Gemarkung;
        public string? m_Gewerk;
        public string? m_ProjektName;
        public string? m_ProjekNummer;
        public string? m_Sachbearbeiter;
    }

}
