/*
 * Copies one column value of a conduit in T_TK_LEERROHRE onto the rows whose ID_LEERROHR points at
 * it, and optionally onto every row further down that chain. Both Ausfuehren overloads read the
 * source value with HoleEigenschaft, collect one UPDATE per child in m_SQLs through HoleIds, and
 * run them in one transaction in SQLsAusfuehren. That order matters because the UPDATE text is
 * built from m_EigenschaftWert. Each instance opens its own database connection from the main
 * form's provider and connection string. Built without a log, it owns its log and asks the user
 * before committing; built with a log, it is external, logs errors instead of showing them, and
 * commits directly.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuataNia
{
    public class LeerrohrEigenschaftVererben
    {
        private syneVo.FormHaupt m_FormHaupt;
        private SYVELIO.Log m_Log;
        private string m_LogDatei;
        private bool m_fgZeigeLog;
        private bool m_fgLogAngezeigt;

        /// <summary>
        /// Opened in both constructors and closed in VerbindungenSchliessen; every query in this
        /// class reads its result through m_DB.Reader.
        /// </summary>
        private SYVELIO.DBFactory m_DB;

        private string m_IdLeerrohr;
        /// <summary>
        /// Read from the source row by HoleEigenschaft and written into every UPDATE that HoleIds
        /// builds.
        /// </summary>
        private string m_EigenschaftWert;
        private string m_EigenschaftName;
        private string m_EigenschaftSpalte;

        private bool m_fgGesamteStruktur;

        /// <summary>
        /// UPDATE statements gathered by HoleIds, one per sub-conduit found, then executed in list
        /// order by SQLsAusfuehren.
        /// </summary>
        private List<string> m_SQLs;

        /// <summary>
        /// True only for the constructor that receives a log. It switches error reporting from
        /// message boxes to log entries and skips the commit dialog. It also leaves closing and
        /// opening the log and reloading the grid to the caller.
        /// </summary>
        private bool m_fgExtern;


        public LeerrohrEigenschaftVererben(syneVo.FormHaupt FormHauptEin, string EigenschaftName, string EigenschaftSpalte, bool fgGesamteStruktur)
        {

            m_FormHaupt = FormHauptEin;
            m_EigenschaftName = EigenschaftName;
            m_EigenschaftSpalte = EigenschaftSpalte;
            m_fgGesamteStruktur = fgGesamteStruktur;

            m_DB = new SYVELIO.DBFactory();
            m_DB.Verbinden(m_FormHaupt.m_DB.Provider, m_FormHaupt.m_DB.VerbindungsString);

            // The log name includes the property name and the time to the second, so separate
            // properties or separate runs get separate files.
            m_LogDatei = System.IO.Path.Combine(System.IO.Path.GetTempPath(),
                string.Format("LeerrohrVwg_" + EigenschaftName + "_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year,
                    DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
            m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Alles);

            m_fgExtern = false;
            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;

            m_IdLeerrohr = "";
            m_EigenschaftWert = "";
            m_SQLs = new List<string>();
        }


        /// <summary>
        /// m_LogDatei stays unset here; the caller's log is used, and its file path is the one
        /// OeffneLog would show.
        /// </summary>
        public LeerrohrEigenschaftVererben(syneVo.FormHaupt FormHauptEin, string EigenschaftName, string EigenschaftSpalte, bool fgGesamteStruktur, SYVELIO.Log log)
        {

            m_FormHaupt = FormHauptEin;
            m_EigenschaftName = EigenschaftName;
            m_EigenschaftSpalte = EigenschaftSpalte;
            m_fgGesamteStruktur = fgGesamteStruktur;

            m_DB = new SYVELIO.DBFactory();
            m_DB.Verbinden(m_FormHaupt.m_DB.Provider, m_FormHaupt.m_DB.VerbindungsString);

            m_Log = log;

            m_fgExtern = true;
            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;

            m_IdLeerrohr = "";
            m_EigenschaftWert = "";
            m_SQLs = new List<string>();
        }


        /// <summary>
        /// Interactive variant that takes the Id from the single selected grid row. When the form
        /// is not in write mode it returns true after the message; the other checks return false.
        /// </summary>
        public bool Ausfuehren()
        {

            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {

                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }

            DataGridViewSelectedRowCollection selRows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (selRows.Count != 1)
            {

                SYVELIO.MeldungsFenster.Zeigen(String.Format("Bitte wählen Sie genau einen Datensatz!"));
                return false;
            }

            int spalteId = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Id Guid", true);
            if (spalteId == -1)
            {

                SYVELIO.MeldungsFenster.Zeigen(String.Format("kann Spalte 'Id Guid' nicht finden!"));
                return false;
            }

            m_IdLeerrohr = selRows[0].Cells[spalteId].Value.ToString().Trim();
            if (String.IsNullOrWhiteSpace(m_IdLeerrohr))
            {

                SYVELIO.MeldungsFenster.Zeigen(String.Format("Id konnte nicht bestimmt werden!"));
                return false;
            }

            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  ------\t----------------"));
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  START:\t- {0} vererben -", m_EigenschaftName));
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("        \t  Id Leerrohr: {0}", m_IdLeerrohr));

            // The value is read first because HoleIds builds each UPDATE text from it.
            if (!HoleEigenschaft())
            {

                SYVELIO.MeldungsFenster.Zeigen(String.Format("{0} konnte nicht bestimmt werden!", m_EigenschaftName));
                return false;
            }

            if (!HoleIds(m_IdLeerrohr))
            {

                SYVELIO.MeldungsFenster.Zeigen(String.Format("Ids der Unterrohre konnten nicht bestimmt werden!"));
                return false;
            }

            if (!SQLsAusfuehren())
            {

                SYVELIO.MeldungsFenster.Zeigen(String.Format("Attribut konnte nicht gesetzt werden!"));
                return false;
            }

            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  ENDE: \t- {0} vererben -", m_EigenschaftName));
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  ------\t----------------"));

            VerbindungenSchliessen();

            if (!m_fgExtern)
            {

                OeffneLog();
                m_FormHaupt.cmTabelleNeuLaden(null, null);
            }
            return true;
        }


        /// <summary>
        /// Variant for a given Id, as called per attribute by AlleLeerrohrEigenschaftVererben. Each
        /// failure is logged when external and shown in a message otherwise, and returns false
        /// before VerbindungenSchliessen runs.
        /// </summary>
        public bool Ausfuehren(string IdLeerrohr)
        {

            m_IdLeerrohr = IdLeerrohr;
            if (String.IsNullOrWhiteSpace(m_IdLeerrohr))
            {

                if (m_fgExtern)
                {

                    m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Id konnte nicht bestimmt werden!"));
                }
                else
                {

                    SYVELIO.MeldungsFenster.Zeigen(String.Format("Id konnte nicht bestimmt werden!"));
                }
                return false;
            }

            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  ------\t----------------"));
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  START:\t- {0} vererben -", m_EigenschaftName));
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("        \t  Id Leerrohr: {0}", m_IdLeerrohr));

            if (!HoleEigenschaft())
            {

                if (m_fgExtern)
                {

                    m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  {0} konnte nicht bestimmt werden!", m_EigenschaftName));
                }
                else
                {

                    SYVELIO.MeldungsFenster.Zeigen(String.Format("{0} konnte nicht bestimmt werden!", m_EigenschaftName));
                }
                return false;
            }

            if (!HoleIds(m_IdLeerrohr))
            {

                if (m_fgExtern)
                {

                    m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Ids der Unterrohre konnten nicht bestimmt werden!"));
                }
                else
                {

                    SYVELIO.MeldungsFenster.Zeigen(String.Format("Ids der Unterrohre konnten nicht bestimmt werden!"));
                }
                return false;
            }

            if (!SQLsAusfuehren())
            {

                if (m_fgExtern)
                {

                    m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Attribut konnte nicht gesetzt werden!"));
                }
                else
                {

                    SYVELIO.MeldungsFenster.Zeigen(String.Format("Attribut konnte nicht gesetzt werden!"));
                }
                return false;
            }

            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  ENDE: \t- {0} vererben -", m_EigenschaftName));
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  ------\t----------------"));

            VerbindungenSchliessen();

            if (!m_fgExtern)
            {

                OeffneLog();
                m_FormHaupt.cmTabelleNeuLaden(null, null);
            }
            return true;
        }


        /// <summary>
        /// Reads m_EigenschaftSpalte from the row whose ID_GUID equals the Id, doubling single
        /// quotes in the Id for the SQL literal. Returns false only when the query fails. No row
        /// still counts as success and leaves m_EigenschaftWert as it was; with several rows only
        /// the first is read.
        /// </summary>
        private bool HoleEigenschaft()
        {

            string sql = String.Format("\r\nSELECT\r\n  {0}\r\nFROM\r\n  T_TK_LEERROHRE\r\nWHERE\r\n  ID_GUID = '{1}'",
                m_EigenschaftSpalte, m_IdLeerrohr.Replace("'", "''"));

            if (!m_DB.SQLAbfrage(sql))
            {

                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                {

                    m_DB.Reader.Close();
                }
                return false;
            }

            if (!m_DB.Reader.HasRows)
            {

                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, String.Format("        \t  SQL liefert keine Werte:\r\n\r\n{0}\r\n", sql));
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                {

                    m_DB.Reader.Close();
                }
                return true;
            }

            if (m_DB.Reader.Read())
            {

                // Reading by column name works because the SELECT lists exactly this one column.
                m_EigenschaftWert = m_DB.Reader[m_EigenschaftSpalte].ToString().Trim();
            }

            if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
            {

                m_DB.Reader.Close();
            }

            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("        \t  {0}: {1}", m_EigenschaftName, m_EigenschaftWert));
            return true;
        }


        /// <summary>
        /// Finds the rows whose ID_LEERROHR equals Id and queues an UPDATE for each. Example:
        /// source A has children B and C, and B has child D. Without the whole structure, m_SQLs
        /// holds updates for B and C. With it, the recursion on B adds D and the one on C adds
        /// nothing, giving B, C, D. No matching rows returns true with nothing added.
        /// </summary>
        private bool HoleIds(string Id)
        {

            List<string> ids = new List<string>();

            string sql = String.Format("\r\nSELECT\r\n  ID_GUID\r\nFROM\r\n  T_TK_LEERROHRE\r\nWHERE\r\n  ID_LEERROHR = '{0}'",
                Id.Replace("'", "''"));

            if (!m_DB.SQLAbfrage(sql))
            {

                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                {

                    m_DB.Reader.Close();
                }
                return false;
            }

            if (!m_DB.Reader.HasRows)
            {

                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, String.Format("        \t  SQL liefert keine Werte:\r\n\r\n{0}\r\n", sql));
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                {

                    m_DB.Reader.Close();
                }
                return true;
            }

            while (m_DB.Reader.Read())
            {

                string idUnterrohr = m_DB.Reader["ID_GUID"].ToString().Trim();
                ids.Add(idUnterrohr);

                // Single quotes in the value and the Id are doubled so both stay inside their
                // string literals.
                string sqlUpdate = String.Format("UPDATE T_TK_LEERROHRE SET {0} = '{1}' WHERE ID_GUID = '{2}'",
                    m_EigenschaftSpalte, m_EigenschaftWert.Replace("'", "''"), idUnterrohr.Replace("'", "''"));
                m_SQLs.Add(sqlUpdate);

                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("        \t  Update SQL: {0}", sqlUpdate));
            }

            // Closed before the recursion, because each nested HoleIds call runs its own query
            // through m_DB.Reader. The child Ids were copied into a list, so the walk below does
            // not need this result any more.
            if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
            {

                m_DB.Reader.Close();
            }

            if (m_fgGesamteStruktur)
            {

                foreach (string idUnterrohr in ids)
                {

                    // A failure anywhere below stops the walk and returns false; updates already
                    // queued stay in m_SQLs, but none of them has run yet.
                    if (!HoleIds(idUnterrohr))
                    {

                        m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Ids konnten nicht ermittelt werden!"));
                        if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                        {

                            m_DB.Reader.Close();
                        }
                        return false;
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Runs all queued UPDATEs inside one transaction, and the first failing statement rolls
        /// back everything and returns false. When interactive, the changes are committed only if
        /// the user answers Yes to a dialog showing the count, property and value. Answering No
        /// rolls back but still returns true. External runs commit straight away.
        /// </summary>
        private bool SQLsAusfuehren()
        {

            m_DB.TransaktionBeginnen();

            foreach (string sql in m_SQLs)
            {

                if (!m_DB.SQLAktion(sql))
                {

                    m_DB.TransaktionAbbrechen();
                    return false;
                }
            }

            if (!m_fgExtern)
            {

                string datensatzText = "Datensätzen";
                // Singular wording only for exactly one record; zero and more use the plural form.
                if (m_SQLs.Count == 1)
                {

                    datensatzText = "Datensatz";
                }

                if (MessageBox.Show(
                        String.Format("Sie beabsichtigen bei {0} {1} die Eigenschaft '{2}' auf den Wert '{3}' zu vererben. Möchten Sie dies wirklich tun?",
                            m_SQLs.Count.ToString(), datensatzText, m_EigenschaftName, m_EigenschaftWert),
                        String.Format("{0} vererben", m_EigenschaftName),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {

                    m_DB.TransaktionBeenden();
                }
                else
                {

                    m_DB.TransaktionAbbrechen();
                }
            }
            else
            {

                m_DB.TransaktionBeenden();
            }

            return true;
        }


        /// <summary>
        /// The database connection is always closed, but the log only when this instance created
        /// it, since an external log still belongs to the caller.
        /// </summary>
        private void VerbindungenSchliessen()
        {

            if (m_DB != null)
            {

                m_DB.Schliessen();
            }

            if (!m_fgExtern && m_Log != null)
            {

                m_Log.Schliessen();
            }
        }

        /// <summary>
        /// Closes the log and opens its file in Notepad at most once per instance, only if
        /// m_fgZeigeLog was set.
        /// </summary>
        private void OeffneLog()
        {

            if (m_Log != null)
            {

                m_Log.Schliessen();

                if (m_fgZeigeLog && !m_fgLogAngezeigt)
                {

                    m_fgLogAngezeigt = true;
                    System.Diagnostics.Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
                }
            }
        }
    }
}
