/*
 * Helpers of the AppExport class that read export settings from the parameter database in m_DBPara
 * and open the database connections the export works with. HoleObjekttypen fills m_ObjektTypen
 * with the object types selected for an export area. UDVDatenQuelleVerbinden and
 * ProtokollDatenQuelleVerbinden resolve a named data source through T_Daten_Quellen and
 * T_Daten_Provider into a connection string and connect m_DB or m_DBProtokoll.
 * UDVTabellenInfoLesen loads one table's settings into an AppTabellenInfo. All lookups read their
 * rows through the single m_DBPara.Reader, while SQLAusfuehren writes to m_SQLite and the progress
 * helpers update whichever optional UI controls are set.
 */
using SYVELIO;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.OleDb;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace syneVo
{
    public partial class AppExport : IDisposable
    {
        /// <summary>
        /// Escapes a value for use inside a single-quoted SQL literal by doubling each apostrophe,
        /// so it's becomes it''s. Null passes through as null, which string.Format then renders as
        /// an empty string in the queries below.
        /// </summary>
        private static string SQLText(string Wert)
        {
            return Wert == null ? null : Wert.Replace("'", "''");
        }

        /// <summary>
        /// Rebuilds m_ObjektTypen from the distinct App_ObjektTyp values of all tables flagged for
        /// app export in the given area. It returns false when the query fails and true otherwise,
        /// even if no rows match, in which case the list is left empty. Start and end are bracketed
        /// by log lines when m_Log is set.
        /// </summary>
        private bool HoleObjekttypen(string Bereich)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t----------------------");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  START:\t- OBJEKT TYPEN HOLEN -");
            }

            // The list object is reused when it already exists, so any reference a caller holds to
            // m_ObjektTypen sees the new contents; stale entries from an earlier area are dropped
            // first.
            if (m_ObjektTypen != null)
            {
                m_ObjektTypen.Clear();
            }
            else
            {
                m_ObjektTypen = new List<string>();
            }


            string SQL = "";

            // Without an area, only tables whose App_ExportBereiche is NULL or ends in a comma are
            // taken; a list such as "Nord," matches the LIKE '%,' pattern, while "Nord" does not.
            if (String.IsNullOrWhiteSpace(Bereich))
            {
                SQL = string.Format(
                    "SELECT DISTINCT App_ObjektTyp From T_Sachdaten_Tabellen WHERE App_Export = true AND (App_ExportBereiche IS NULL OR App_ExportBereiche LIKE '%,') ORDER BY 1"
                );
            }
            else
            {
                // With an area, the match is a plain substring test, so Bereich "Nord" matches
                // App_ExportBereiche "Nord,Sued" and also any longer entry that contains "Nord".
                SQL = string.Format(
                    "SELECT DISTINCT App_ObjektTyp From T_Sachdaten_Tabellen WHERE App_Export = true AND App_ExportBereiche LIKE '%{0}%' ORDER BY 1",
                    SQLText(Bereich)
                );
            }

            // On a failed query the log is closed, not just written to, so later log entries from
            // the caller depend on how Log behaves after Schliessen.
            if (m_DBPara.SQLAbfrage(SQL) == false)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format(
                        "      \t  Objekt Typen ermitteln fehlgeschlagen!"
                    ));
                }

                if (m_Log != null)
                {
                    m_Log.Schliessen();
                }
                return false;
            }


            // Each value is trimmed before it is added. The query's ORDER BY 1 means the list
            // comes out in the database's sort order for the column.
            while (m_DBPara.Reader.Read())
            {
                String ObjektTyp = m_DBPara.Reader["App_ObjektTyp"].ToString().Trim();


                m_ObjektTypen.Add(ObjektTyp);
            }
            m_DBPara.Reader.Close();



            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  ENDE: \t- OBJEKT TYPEN HOLEN -");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t----------------------");
            }

            return true;
        }

        /// <summary>
        /// Runs one non-query statement against the SQLite connection m_SQLite and reports success
        /// as a bool instead of throwing. Any exception is caught, logged together with the full
        /// statement text and the exception message, and turned into false.
        /// </summary>
        private bool SQLAusfuehren(string SQL)
        {
            // The using block disposes the command on both the success and the failure path; the
            // connection itself stays open and belongs to the class.
            using (var cmd = new SQLiteCommand(m_SQLite))
            {
                try
                {
                    cmd.CommandText = SQL;
                    cmd.ExecuteNonQuery();
                }
                catch (Exception e)
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format(
                            "      \t  Fehler beim Ausfuehren des SQL: {0}\r\n\r\nAusnahme:\r\n\r\n{1}\r\n",
                            SQL,
                            e.Message.ToString()
                        ));
                    }
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs a single action statement on the parameter database inside its own transaction.
        /// When SQLAktion reports failure the transaction is rolled back and false is returned;
        /// otherwise it is committed and true is returned. Callers must not already hold an open
        /// transaction on m_DBPara if TransaktionBeginnen does not nest.
        /// </summary>
        private bool SQLAusfuehrenPara(string SQL)
        {
            m_DBPara.TransaktionBeginnen();

            if (m_DBPara.SQLAktion(SQL) == false)
            {
                m_DBPara.TransaktionAbbrechen();
                return false;
            }

            m_DBPara.TransaktionBeenden();
            return true;
        }

        /// <summary>
        /// Resets both progress bars, each of which may be null, to run from 0 to anzahlSchritte
        /// and makes them visible. It must be called before FortschrittSetzen so that Maximum
        /// matches the number of steps that will follow.
        /// </summary>
        private void FortschrittInit(int anzahlSchritte)
        {
            if (EinToolStripProgressBar != null)
            {
                EinToolStripProgressBar.Visible = true;
                EinToolStripProgressBar.Minimum = 0;
                EinToolStripProgressBar.Maximum = anzahlSchritte;
                EinToolStripProgressBar.Value = 0;
            }
            if (EinProgressBar != null)
            {
                EinProgressBar.Visible = true;
                EinProgressBar.Minimum = 0;
                EinProgressBar.Maximum = anzahlSchritte;
                EinProgressBar.Value = 0;
            }
        }

        /// <summary>
        /// Shows the current table id in both optional labels, lets the UI repaint, and advances
        /// both progress bars by one step.
        /// </summary>
        private void FortschrittSetzen(string TabId)
        {
            if (EinTabellenLabel != null)
            {
                EinTabellenLabel.Text = TabId;
            }
            if (EinToolStripLabel != null)
            {
                EinToolStripLabel.Text = TabId;
            }

            // DoEvents processes pending window messages here, so the new label text is painted
            // before the long-running export continues; it also means user input can be handled in
            // the middle of this call.
            Application.DoEvents();

            // Each call adds one to Value, so after FortschrittInit(n) at most n calls may follow;
            // a WinForms ProgressBar or ToolStripProgressBar throws ArgumentOutOfRangeException
            // when Value goes past Maximum.
            if (EinToolStripProgressBar != null)
            {
                EinToolStripProgressBar.Value++;
            }
            if (EinProgressBar != null)
            {
                EinProgressBar.Value++;
            }
        }

        /// <summary>
        /// Builds an OLE DB connection string for a Jet database file at MDBPfad, using the
        /// password stored encrypted under the appSettings key PasswortParameterMdb in the
        /// executing assembly's own .config file.
        /// </summary>
        private string GibVerbindungsString(string MDBPfad)
        {
            try
            {
                // OpenExeConfiguration reads the config belonging to the assembly's location.
                // Settings[...] returns null for a missing key, so a missing entry surfaces as a
                // NullReferenceException on .Value, which the catch below handles.
                string PasswortParameterMdb = StringVerschluesselung.TripleDes.Decrypt(
                    ConfigurationManager.OpenExeConfiguration(
                        Assembly
                            .GetExecutingAssembly()
                            .Location
                    ).AppSettings.Settings["PasswortParameterMdb"].Value);

                // m_JetProvider is placed first as is, so it must already carry the provider part
                // of the string. For example, with MDBPfad C:\App\para.mdb the result contains
                // Data Source=C:\App\para.mdb followed by the decrypted password.
                return String.Format("{0};Data Source={1};Persist Security Info=False;Jet OLEDB:Database Password={2}",
                    m_JetProvider,
                    MDBPfad,
                    PasswortParameterMdb
                );
            }
            catch (System.NullReferenceException)
            {
                // Only a NullReferenceException is intercepted; it is logged with a hint about the
                // missing config entry and then rethrown, so the caller still sees the exception.
                // Decryption errors and other exceptions pass through without a log entry.
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format(
                        "      \t  App-Export wird beendet. Gibt es in der app.config einen Eintrag \"PasswortParameterMdb\"?"
                    ));
                }
                throw;
            }
        }

        /// <summary>
        /// Returns true when m_DB is connected to the requested source, or already was, and false
        /// when the lookup or the connect fails or an exception occurs.
        /// </summary>
        private bool UDVDatenQuelleVerbinden(string DatenQuellenName)
        {   
            // Datenverbindung verwalten; diese Funktion
            // - vergleicht DatenQuellenName (Parameter) mit m_DatenQuellenName aus dem letzten Aufruf ... keine Änderung, return TRUE ... sonst:
            // - OSipi zum Datenserver umleiten, wenn Zugriff nach X: erfolgen kann
            // - schließt offene Datenbankverbindungen über m_DB.Schließen()
            // - öffnet neue Datenbankverbindung und initialisiert m_DB

            string SQL;
            //---------------------------------------
            // Sonderbehandlung OSipi
            // wenn Zugriff nach X: erlaubt ist,
            // dann alternative Datenquelle verwenden
            if (File.Exists("X:\\CyraRia\\_Verwaltung\\[-CyraRia Identifikation SYVELIO-].txt")
                || File.Exists("X:\\SYVELIO Systemhaus\\CyraRia\\Verwaltung\\[-CyraRia Identifikation SYVELIO-].txt")
            ) 
            {
                // If the marker file exists and a data source with the suffix _SYVELIO is defined,
                // that alternative source is used in place of the requested one.
                SQL = string.Format(
                       "SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'",
                       SQLText(DatenQuellenName + "_SYVELIO")
                );
                // The marker-file check runs before the cache comparison below, so when the
                // suffixed source exists, the redirected name is the one compared with and stored
                // in m_DatenQuellenName.
                if (m_DBPara.SQLAbfrage(SQL) && m_DBPara.Reader.Read())
                {
                    DatenQuellenName += "_SYVELIO";
                }
            }
            //---------------------------------------





            if ((string.Compare(m_DatenQuellenName, DatenQuellenName, true) == 0))
            {
                // string.Compare with ignoreCase true treats "Daten" and "DATEN" as the same
                // source, so a repeated call with different casing keeps the existing connection.
                return true;
            }

            // m_DB must already hold an object here, because it is closed before being replaced.
            // Clearing the cached name straight away means any failure below leaves no stale name
            // that would make the next call wrongly report success.
            m_DB.Schliessen();
            m_DatenQuellenName = "";

            string Provider = "";
            string VerbindungsString = "";
            string DBMS = "";
            string DatenQuelle = "";
            string Anmeldename = "";
            string Kennwort = "";

            try
            {
                // The data source row supplies the target and credentials, and its provider row
                // supplies the ADO.NET provider, a connection string template and the DBMS name.
                // These are matched on q.Provider = p.Name.
                SQL = string.Format(
                    "SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'",
                    SQLText(DatenQuellenName)
                );
                if (m_DBPara.SQLAbfrage(SQL) == false)
                {
                    return false;
                }

                OleDbDataReader RS = m_DBPara.Reader;
                // With no matching row every value stays empty, and the connect attempt below
                // still goes ahead with those empty values.
                if (RS.Read())
                {
                    Provider = RS["Provider"].ToString();
                    VerbindungsString = RS["VerbindungsString"].ToString();
                    DBMS = RS["DBMS"].ToString();
                    DatenQuelle = RS["DatenQuelle"].ToString();
                    Anmeldename = RS["Anmeldename"].ToString();
                    Kennwort = RS["Kennwort"].ToString();

                    // Only for providers whose name starts with System.Data.OleDb, ignoring case,
                    // is the ^JetProvider placeholder in the template replaced by the Jet provider
                    // setting of this class.
                    if (Regex.IsMatch(Provider, "^System\\.Data\\.OleDb", RegexOptions.IgnoreCase))
                    {
                        VerbindungsString = VerbindungsString.Replace("^JetProvider", m_JetProvider);
                    }
                }
                // m_DatenQuellenName is updated only after a successful connect, so a missing row
                // or a failed connect is retried on the next call with the same name.
                RS.Close();

                // The alias is reset on every new connection, so it ends up set only when the new
                // source is Postgres or SQL Server and stays empty for Jet and every other DBMS.
                m_SubSQLAlias = "";


                if (DBMS == "Jet")
                {
                    // A bare file name is placed next to the parameter database: DatenQuelle
                    // daten.mdb with m_MDBParaPfad C:\App\para.mdb becomes C:\App\daten.mdb.
                    if (Path.GetDirectoryName(DatenQuelle) == "")
                    {
                        DatenQuelle = Path.GetDirectoryName(m_MDBParaPfad) + "\\" + DatenQuelle;
                    }
                    else if (!Regex.IsMatch(DatenQuelle, @"^\\|:"))
                    {
                        // A path with a directory part that neither starts with a backslash nor
                        // contains a colon is treated as relative to the parameter database's
                        // folder and normalized: ..\Daten\x.mdb with C:\App\para.mdb becomes
                        // C:\Daten\x.mdb. UNC paths and drive paths are kept unchanged.
                        DatenQuelle = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), DatenQuelle));
                    }
                }

                else if (DBMS == "Postgres")
                {
                    // Postgres and SQL Server both get the same alias text, with surrounding
                    // spaces so it can be appended directly after a subquery.
                    m_SubSQLAlias = " as SubSQLAlias ";
                }

                else if (DBMS == "SQL Server")
                {
                    m_SubSQLAlias = " as SubSQLAlias ";
                }

                // An empty password is replaced by Admin before substitution, so a template with
                // ^Kennwort never receives an empty value.
                if (Kennwort == "")
                {
                    Kennwort = "Admin";
                }

                // The template placeholders are filled in plain text. For example, Data
                // Source=^Datenquelle;User Id=^Anmeldename becomes Data
                // Source=C:\App\daten.mdb;User Id=admin. Replace is case-sensitive, so
                // placeholders must match exactly.
                VerbindungsString = VerbindungsString.Replace("^Datenquelle", DatenQuelle);
                VerbindungsString = VerbindungsString.Replace("^Anmeldename", Anmeldename);
                VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);

                // A fresh DBFactory replaces the closed one, and its own error dialogs are
                // switched off so failures are reported only through the return value and the log.
                m_DB = new DBFactory();
                m_DB.FehlerMeldungAusgeben = false;
                if (m_DB.Verbinden(Provider, VerbindungsString) == false)
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format(
                            "        \t  Verbinden fehlgeschlagen!\r\n\r\nProvider: {0}",
                            Provider
                        ));
                    }
                    return false;
                }
                // The name is stored only here, after Verbinden succeeded, which makes it the
                // marker that the next call with the same name can skip reconnecting.
                m_DatenQuellenName = DatenQuellenName;
            }
            catch (Exception ex)
            {
                // Any exception, such as a bad path in the Path calls or a reader error, is logged
                // with its full ToString and turned into false. m_DatenQuellenName stays empty in
                // that case.
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Ausgeloeste Ausnahme:\r\n\r\n" + ex.ToString() + "\r\n");
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Connects m_DBProtokoll to a named data source in the same way as
        /// UDVDatenQuelleVerbinden, but without caching and without closing an earlier connection.
        /// It also sets m_DBMS from the provider's DBMS name. It returns false on a failed lookup
        /// or connect, in which case it writes no log entry, and also on an exception, which it
        /// logs.
        /// </summary>
        private bool ProtokollDatenQuelleVerbinden(string DatenQuellenName)
        {

            string SQL;
            //---------------------------------------
            // OSipi zum Datenserver umleiten, wenn Zugriff nach X: erfolgen kann
            if (m_fgSYVELIO)
            {
                // Here the switch to the suffixed source depends on the m_fgSYVELIO flag instead
                // of the marker files, and the name changes only when such a data source row
                // exists.
                SQL = string.Format(
                       "SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'",
                       SQLText(DatenQuellenName + "_SYVELIO")
                );
                if (m_DBPara.SQLAbfrage(SQL) && m_DBPara.Reader.Read())
                {
                    DatenQuellenName += "_SYVELIO";
                }
            }
            //---------------------------------------


            string Provider = "";
            string VerbindungsString = "";
            string DBMSName = "";
            string DatenQuelle = "";
            string Anmeldename = "";
            string Kennwort = "";

            try
            {
                SQL = string.Format(
                    "SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'",
                    SQLText(DatenQuellenName)
                );
                if (m_DBPara.SQLAbfrage(SQL) == false)
                {
                    return false;
                }
                // If no row matches, the fields stay empty; an empty DBMS name then falls through
                // to the Oracle branch below.
                if (m_DBPara.Reader.Read())
                {
                    Provider = m_DBPara.Reader["Provider"].ToString();
                    VerbindungsString = m_DBPara.Reader["VerbindungsString"].ToString();
                    DBMSName = m_DBPara.Reader["DBMS"].ToString();
                    DatenQuelle = m_DBPara.Reader["DatenQuelle"].ToString();
                    Anmeldename = m_DBPara.Reader["Anmeldename"].ToString();
                    Kennwort = m_DBPara.Reader["Kennwort"].ToString();
                }
                m_DBPara.Reader.Close();

                // The DBMS name is compared exactly, with case and spacing as written: "Jet",
                // "Postgres", "SQLite" and "SQL Server". Anything else, including an empty value,
                // is classified as Oracle.
                if (DBMSName == "Jet")
                {
                    m_DBMS = DBMS.Jet;

                    // Only a bare file name is resolved here, next to the parameter database:
                    // daten.mdb becomes C:\App\daten.mdb for C:\App\para.mdb. Relative paths with
                    // folders are passed on unchanged.
                    if (Path.GetDirectoryName(DatenQuelle) == "")
                    {
                        DatenQuelle = Path.GetDirectoryName(m_MDBParaPfad) + "\\" + DatenQuelle;
                    }
                }
                
                else if (DBMSName == "Postgres")
                {
                    m_DBMS = DBMS.Postgres;
                }
                
                else if (DBMSName == "SQLite")
                {
                    m_DBMS = DBMS.SQLite;
                }
                
                else if (DBMSName == "SQL Server")
                {
                    m_DBMS = DBMS.SQLServer;
                }
                
                else
                {
                    // This fallback also sets m_DBMS to Oracle when the lookup found no row.
                    m_DBMS = DBMS.Oracle;
                }

                if (Kennwort == "")
                {
                    Kennwort = "Admin";
                }

                VerbindungsString = VerbindungsString.Replace("^Datenquelle", DatenQuelle);
                VerbindungsString = VerbindungsString.Replace("^Anmeldename", Anmeldename);
                VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);

                // Every call creates a new DBFactory, so repeated calls replace m_DBProtokoll each
                // time; nothing here closes the previous instance.
                m_DBProtokoll = new DBFactory();
                m_DBProtokoll.FehlerMeldungAusgeben = false;
                if (m_DBProtokoll.Verbinden(Provider, VerbindungsString) == false)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format(
                        "      \t  Ausnahme:\r\n\r\n{0}\r\n",
                        ex.ToString()
                    ));
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills TabInfo from the T_Sachdaten_Tabellen row with the given Id. It then determines
        /// the table's DBMS from its data source, builds quoted table and key names, and looks up
        /// the field types of the key and parent-id fields. It returns false on any failed query or
        /// exception. TabInfo is passed by ref, so fields not reached keep the caller's values.
        /// </summary>
        private bool UDVTabellenInfoLesen(string TabId, ref AppTabellenInfo TabInfo)
        {
            try
            {
                // SELECT * is used so that optional columns present only in some parameter
                // databases can be detected from the result's schema below.
                string SQL = string.Format(
                    "SELECT * FROM T_Sachdaten_Tabellen WHERE Id = '{0}'",
                    SQLText(TabId)
                );
                if (m_DBPara.SQLAbfrage(SQL) == false)
                {
                    return false;
                }

                Boolean HatApp_Unterformular = false;
                Boolean HatApp_UnterformularFelder = false;
                Boolean HatApp_ObjektFeldAlternativ = false;
                Boolean HatApp_ObjektStrukturEinstieg = false;
                Boolean HatApp_BeendenImmerAnzeigen = false;
                Boolean HatApp_Bemerkungen = false;
                Boolean HatApp_GruppierungszahlenEntfernen = false;
                Boolean HatApp_NFCFunktionenAktivieren = false;
                Boolean HatApp_NFCIdBenutzen = false;
                Boolean HatApp_NFCIdFeld = false;
                Boolean HatApp_GruppenHintergrundfarbe = false;
                Boolean HatApp_GruppenSchriftfarbe = false;
                Boolean HatApp_GruppenSchriftformat = false;
                Boolean HatApp_GruppenSchriftgroesse = false;
                Boolean HatApp_GruppenButtonsSichtbarAmAnfang = false;
                Boolean HatApp_GruppenButtonsSichtbarAmEnde = false;
                Boolean HatApp_FormularHintergrundfarbe = false;
                Boolean HatApp_FormularFeldFarbeNichtWeiss = false;
                Boolean HatApp_ButtonsHintergrundfarbe = false;
                Boolean HatApp_ButtonsSchriftfarbe = false;
                Boolean HatApp_ButtonsNichtAbrunden = false;
                Boolean HatApp_ButtonfelderHintergrundfarbe = false;
                Boolean HatApp_ButtonfelderAktiviertfarbe = false;
                Boolean HatApp_ButtonfelderSchriftfarbe = false;
                Boolean HatApp_ButtonfelderHoehe = false;
                Boolean HatApp_PlatzhaltertexteAusblenden = false;

                string HatDBMS = "";

                // Column names are compared in upper case, so the detection ignores how each
                // column is spelled in the database. Each flag records whether an optional column
                // exists, because reading a missing column from the reader would throw.
                for (int i = 0; i < m_DBPara.Reader.FieldCount; i++)
                {
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "APP_UNTERFORMULAR")
                    {
                        HatApp_Unterformular = true;
                    }
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "APP_UNTERFORMULARFELDER")
                    {
                        HatApp_UnterformularFelder = true;
                    }
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "APP_OBJEKTFELDALTERNATIV")
                    {
                        HatApp_ObjektFeldAlternativ = true;
                    }
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_ObjektStrukturEinstieg".ToUpper())
                    {
                        HatApp_ObjektStrukturEinstieg = true;
                    }
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_BeendenImmerAnzeigen".ToUpper())
                    {
                        HatApp_BeendenImmerAnzeigen = true;
                    }
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_Bemerkungen".ToUpper())
                    {
                        HatApp_Bemerkungen = true;
                    }
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_GruppierungszahlenEntfernen".ToUpper())
                    {
                        HatApp_GruppierungszahlenEntfernen = true;
                    }
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_NFCFunktionenAktivieren".ToUpper())
                    {
                        HatApp_NFCFunktionenAktivieren = true;
                    }
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_NFCIdBenutzen".ToUpper())
                    {
                        HatApp_NFCIdBenutzen = true;
                    }
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_NFCIdFeld".ToUpper())
                    {
                        HatApp_NFCIdFeld = true;
                    }
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_GruppenHintergrundfarbe".ToUpper())
                    {
                        HatApp_GruppenHintergrundfarbe = true;
                    }
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_GruppenSchriftfarbe".ToUpper())
                    {
                        HatApp_GruppenSchriftfarbe = true;
                    }
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_GruppenSchriftformat".ToUpper())
                    {
                        HatApp_GruppenSchriftformat = true;
                    }
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_GruppenSchriftgroesse".ToUpper())
                    {
                        HatApp_GruppenSchriftgroesse = true;
                    }
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_GruppenButtonsSichtbarAmAnfang".ToUpper())
                    {
                        HatApp_GruppenButtonsSichtbarAmAnfang = true;
                    }
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_GruppenButtonsSichtbarAmEnde".ToUpper())
                    {
                        HatApp_GruppenButtonsSichtbarAmEnde = true;
                    }
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_FormularHintergrundfarbe".ToUpper())
                    {
                        HatApp_FormularHintergrundfarbe = true;
                    }
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_FormularFeldFarbeNichtWeiss".ToUpper())
                    {
                        HatApp_FormularFeldFarbeNichtWeiss = true;
                    }
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_ButtonsHintergrundfarbe".ToUpper())
                    {
                        HatApp_ButtonsHintergrundfarbe = true;
                    }
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_ButtonsSchriftfarbe".ToUpper())
                    {
                        HatApp_ButtonsSchriftfarbe = true;
                    }
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_ButtonsNichtAbrunden".ToUpper())
                    {
                        HatApp_ButtonsNichtAbrunden = true;
                    }
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_ButtonfelderHintergrundfarbe".ToUpper())
                    {
                        HatApp_ButtonfelderHintergrundfarbe = true;
                    }
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_ButtonfelderAktiviertfarbe".ToUpper())
                    {
                        HatApp_ButtonfelderAktiviertfarbe = true;
                    }
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_ButtonfelderSchriftfarbe".ToUpper())
                    {
                        HatApp_ButtonfelderSchriftfarbe = true;
                    }
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_ButtonfelderHoehe".ToUpper())
                    {
                        HatApp_ButtonfelderHoehe = true;
                    }
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_PlatzhaltertexteAusblenden".ToUpper())
                    {
                        HatApp_PlatzhaltertexteAusblenden = true;
                    }
                }


                // Only the first row is used. If no row matches TabId, none of these fields are
                // set and the DBMS and field-type lookups below run with the DatenQuelle, Id and
                // key field already in TabInfo.
                if (m_DBPara.Reader.Read())
                {
                    // Most text values are trimmed, so padded text columns from Jet come back
                    // without trailing blanks.
                    TabInfo.Id = m_DBPara.Reader["Id"].ToString().Trim();
                    TabInfo.DatenQuelle = m_DBPara.Reader["DatenQuelle"].ToString().Trim();
                    TabInfo.MutterId = m_DBPara.Reader["MutterId"].ToString().Trim();
                    TabInfo.MutterIdFeld = m_DBPara.Reader["MutterIdFeld"].ToString().Trim();
                    // The key field column is read under its name with an umlaut, SchlüsselFeld,
                    // while the property uses ue.
                    TabInfo.SchluesselFeld = m_DBPara.Reader["SchlüsselFeld"].ToString().Trim();
                    TabInfo.Tabelle = m_DBPara.Reader["Tabelle"].ToString().Trim();
                    TabInfo.SQL = m_DBPara.Reader["SQL"].ToString().Trim();
                    TabInfo.SQL_MutterIdKlausel = m_DBPara.Reader["SQL_MutterIdKlausel"].ToString().Trim();
                    TabInfo.SQL_Neu = m_DBPara.Reader["SQL_Neu"].ToString().Trim();
                    TabInfo.Titel = m_DBPara.Reader["Titel"].ToString().Trim();
                    // SQLiteTabellenName and Bemerkung are taken without Trim, so any surrounding
                    // whitespace is kept.
                    TabInfo.SQLiteTabellenName = m_DBPara.Reader["SQLiteTabellenName"].ToString();
                    TabInfo.Bemerkung = m_DBPara.Reader["Bemerkung"].ToString();
                    TabInfo.Bezeichner = m_DBPara.Reader["Bezeichner"].ToString().Trim();
                    TabInfo.BezeichnerFeld = m_DBPara.Reader["BezeichnerFeld"].ToString().Trim();
                    TabInfo.BezeichnerPfadFeld = m_DBPara.Reader["BezeichnerPfadFeld"].ToString().Trim();
                    TabInfo.DeskriptorFeld = m_DBPara.Reader["DeskriptorFeld"].ToString().Trim();
                    TabInfo.DALSAREX_ENumFeld = m_DBPara.Reader["DALSAREX_ENumFeld"].ToString().Trim();
                    TabInfo.DALSAREX_ENum2Feld = m_DBPara.Reader["DALSAREX_ENum2Feld"].ToString().Trim();
                    TabInfo.DALSAREX_SDFName = m_DBPara.Reader["DALSAREX_SDFName"].ToString().Trim();
                    TabInfo.DALSAREX_LabelFeld = m_DBPara.Reader["DALSAREX_LabelFeld"].ToString().Trim();
                    TabInfo.DALSAREX_ToolTipFeld = m_DBPara.Reader["DALSAREX_ToolTipFeld"].ToString().Trim();
                    TabInfo.DALSAREX_RechtswertFeld = m_DBPara.Reader["DALSAREX_RechtswertFeld"].ToString().Trim();
                    TabInfo.DALSAREX_HochwertFeld = m_DBPara.Reader["DALSAREX_HochwertFeld"].ToString().Trim();
                    TabInfo.DALSAREX_LayernameFeld = m_DBPara.Reader["DALSAREX_LayernameFeld"].ToString().Trim();
                    // App_ImportIndex is converted by IntAusString from its trimmed text form
                    // instead of Convert.ToInt32.
                    TabInfo.App_ImportIndex = IntAusString(m_DBPara.Reader["App_ImportIndex"].ToString().Trim());
                    TabInfo.App_GruppenName = m_DBPara.Reader["App_GruppenName"].ToString().Trim();
                    TabInfo.App_FormularName = m_DBPara.Reader["App_FormularName"].ToString().Trim();
                    TabInfo.App_ObjektBezeichnung = m_DBPara.Reader["App_ObjektBezeichnung"].ToString().Trim();
                    TabInfo.App_ObjektTyp = m_DBPara.Reader["App_ObjektTyp"].ToString().Trim();
                    TabInfo.App_ObjektStruktur = m_DBPara.Reader["App_ObjektStruktur"].ToString().Trim();
                    TabInfo.App_ObjektTrenner = m_DBPara.Reader["App_ObjektTrenner"].ToString().Trim();
                    TabInfo.App_ObjektFeld = m_DBPara.Reader["App_ObjektFeld"].ToString().Trim();
                    TabInfo.App_ObjektBezeichnungFeld = m_DBPara.Reader["App_ObjektBezeichnungFeld"].ToString().Trim();
                    TabInfo.App_IdFeld = m_DBPara.Reader["App_IdFeld"].ToString().Trim();
                    // Convert.ToBoolean raises an exception on a DBNull value, so a NULL in
                    // NurLesen ends the method through the catch with false.
                    TabInfo.NurLesen = Convert.ToBoolean(m_DBPara.Reader["NurLesen"]);
                    TabInfo.StartFilter = m_DBPara.Reader["StartFilter"].ToString().Trim();
                    // Each optional setting first gets its default and is then overwritten only
                    // when its column exists. A column that exists but holds NULL in a boolean
                    // field still throws in Convert.ToBoolean and makes the whole method return
                    // false.
                    TabInfo.App_Unterformular = false;
                    if (HatApp_Unterformular)
                    {
                        TabInfo.App_Unterformular = Convert.ToBoolean(m_DBPara.Reader["App_Unterformular"]);
                    }
                    TabInfo.App_GruppierungszahlenEntfernen = false;
                    if (HatApp_GruppierungszahlenEntfernen)
                    {
                        TabInfo.App_GruppierungszahlenEntfernen = Convert.ToBoolean(m_DBPara.Reader["App_GruppierungszahlenEntfernen"]);
                    }
                    TabInfo.App_NFCFunktionenAktivieren = false;
                    if (HatApp_NFCFunktionenAktivieren)
                    {
                        TabInfo.App_NFCFunktionenAktivieren = Convert.ToBoolean(m_DBPara.Reader["App_NFCFunktionenAktivieren"]);
                    }
                    TabInfo.App_NFCIdBenutzen = false;
                    if (HatApp_NFCIdBenutzen)
                    {
                        TabInfo.App_NFCIdBenutzen = Convert.ToBoolean(m_DBPara.Reader["App_NFCIdBenutzen"]);
                    }
                    TabInfo.App_NFCIdFeld = "";
                    if (HatApp_NFCIdFeld)
                    {
                        TabInfo.App_NFCIdFeld = m_DBPara.Reader["App_NFCIdFeld"].ToString().Trim();
                    }
                    TabInfo.App_FormularHintergrundfarbe = "";
                    if (HatApp_FormularHintergrundfarbe)
                    {
                        TabInfo.App_FormularHintergrundfarbe = m_DBPara.Reader["App_FormularHintergrundfarbe"].ToString().Trim();
                    }
                    TabInfo.App_FormularFeldFarbeNichtWeiss = false;
                    if (HatApp_FormularFeldFarbeNichtWeiss)
                    {
                        TabInfo.App_FormularFeldFarbeNichtWeiss = Convert.ToBoolean(m_DBPara.Reader["App_FormularFeldFarbeNichtWeiss"]);
                    }
                    TabInfo.App_ButtonsHintergrundfarbe = "";
                    if (HatApp_ButtonsHintergrundfarbe)
                    {
                        TabInfo.App_ButtonsHintergrundfarbe = m_DBPara.Reader["App_ButtonsHintergrundfarbe"].ToString().Trim();
                    }
                    TabInfo.App_ButtonsSchriftfarbe = "";
                    if (HatApp_ButtonsSchriftfarbe)
                    {
                        TabInfo.App_ButtonsSchriftfarbe = m_DBPara.Reader["App_ButtonsSchriftfarbe"].ToString().Trim();
                    }
                    TabInfo.App_ButtonsNichtAbrunden = false;
                    if (HatApp_ButtonsNichtAbrunden)
                    {
                        TabInfo.App_ButtonsNichtAbrunden = Convert.ToBoolean(m_DBPara.Reader["App_ButtonsNichtAbrunden"]);
                    }
                    TabInfo.App_GruppenHintergrundfarbe = "";
                    if (HatApp_GruppenHintergrundfarbe)
                    {
                        TabInfo.App_GruppenHintergrundfarbe = m_DBPara.Reader["App_GruppenHintergrundfarbe"].ToString().Trim();
                    }
                    TabInfo.App_GruppenSchriftfarbe = "";
                    if (HatApp_GruppenSchriftfarbe)
                    {
                        TabInfo.App_GruppenSchriftfarbe = m_DBPara.Reader["App_GruppenSchriftfarbe"].ToString().Trim();
                    }
                    TabInfo.App_GruppenSchriftformat = "";
                    if (HatApp_GruppenSchriftformat)
                    {
                        TabInfo.App_GruppenSchriftformat = m_DBPara.Reader["App_GruppenSchriftformat"].ToString().Trim();
                    }
                    TabInfo.App_GruppenSchriftgroesse = 0;
                    if (HatApp_GruppenSchriftgroesse)
                    {
                        // An empty or whitespace value keeps the size at 0; otherwise the trimmed
                        // text is parsed, so "12 " gives 12, and non-numeric text throws and ends
                        // the method with false.
                        if (String.IsNullOrWhiteSpace(m_DBPara.Reader["App_GruppenSchriftgroesse"].ToString()) == false)
                        {
                            TabInfo.App_GruppenSchriftgroesse = Convert.ToInt32(m_DBPara.Reader["App_GruppenSchriftgroesse"].ToString().Trim());
                        }
                    }
                    TabInfo.App_GruppenButtonsSichtbarAmAnfang = false;
                    if (HatApp_GruppenButtonsSichtbarAmAnfang)
                    {
                        TabInfo.App_GruppenButtonsSichtbarAmAnfang = Convert.ToBoolean(m_DBPara.Reader["App_GruppenButtonsSichtbarAmAnfang"]);
                    }
                    // Unlike most of the optional flags, this one defaults to true, so buttons at
                    // the end of a group stay on when the column is absent.
                    TabInfo.App_GruppenButtonsSichtbarAmEnde = true;
                    if (HatApp_GruppenButtonsSichtbarAmEnde)
                    {
                        TabInfo.App_GruppenButtonsSichtbarAmEnde = Convert.ToBoolean(m_DBPara.Reader["App_GruppenButtonsSichtbarAmEnde"]);
                    }
                    TabInfo.App_ButtonfelderHintergrundfarbe = "";
                    if (HatApp_ButtonfelderHintergrundfarbe)
                    {
                        TabInfo.App_ButtonfelderHintergrundfarbe = m_DBPara.Reader["App_ButtonfelderHintergrundfarbe"].ToString().Trim();
                    }
                    TabInfo.App_ButtonfelderAktiviertfarbe = "";
                    if (HatApp_ButtonfelderAktiviertfarbe)
                    {
                        TabInfo.App_ButtonfelderAktiviertfarbe = m_DBPara.Reader["App_ButtonfelderAktiviertfarbe"].ToString().Trim();
                    }
                    TabInfo.App_ButtonfelderSchriftfarbe = "";
                    if (HatApp_ButtonfelderSchriftfarbe)
                    {
                        TabInfo.App_ButtonfelderSchriftfarbe = m_DBPara.Reader["App_ButtonfelderSchriftfarbe"].ToString().Trim();
                    }
                    TabInfo.App_ButtonfelderHoehe = 0;
                    if (HatApp_ButtonfelderHoehe)
                    {
                        // Same handling as the group font size: blank text leaves 0, and "40"
                        // gives 40.
                        if (String.IsNullOrWhiteSpace(m_DBPara.Reader["App_ButtonfelderHoehe"].ToString()) == false)
                        {
                            TabInfo.App_ButtonfelderHoehe = Convert.ToInt32(m_DBPara.Reader["App_ButtonfelderHoehe"].ToString().Trim());
                        }
                    }
                    // This setting also defaults to true when the column is absent.
                    TabInfo.App_PlatzhaltertexteAusblenden = true;
                    if (HatApp_PlatzhaltertexteAusblenden)
                    {
                        TabInfo.App_PlatzhaltertexteAusblenden = Convert.ToBoolean(m_DBPara.Reader["App_PlatzhaltertexteAusblenden"]);
                    }
                    TabInfo.App_UnterformularFelder = "";
                    if (HatApp_UnterformularFelder)
                    {
                        TabInfo.App_UnterformularFelder = m_DBPara.Reader["App_UnterformularFelder"].ToString().Trim();
                    }
                    TabInfo.App_ObjektFeldAlternativ = "";
                    if (HatApp_ObjektFeldAlternativ)
                    {
                        TabInfo.App_ObjektFeldAlternativ = m_DBPara.Reader["App_ObjektFeldAlternativ"].ToString().Trim();
                    }
                    TabInfo.App_ObjektStrukturEinstieg = "";
                    if (HatApp_ObjektStrukturEinstieg)
                    {
                        TabInfo.App_ObjektStrukturEinstieg = m_DBPara.Reader["App_ObjektStrukturEinstieg"].ToString().Trim();
                    }
                    TabInfo.App_BeendenImmerAnzeigen = false;
                    if (HatApp_BeendenImmerAnzeigen)
                    {
                        TabInfo.App_BeendenImmerAnzeigen = Convert.ToBoolean(m_DBPara.Reader["App_BeendenImmerAnzeigen"]);
                    }
                    // These remaining optional columns are read without a presence check; any
                    // exception, whether from a missing column or a NULL or non-convertible value,
                    // silently yields the default instead of failing the method.
                    try
                    {
                        TabInfo.App_BezeichnerPruefen = Convert.ToBoolean(m_DBPara.Reader["App_BezeichnerPruefen"]);
                    }
                    catch (Exception)
                    {
                        TabInfo.App_BezeichnerPruefen = false;
                    }
                    try
                    {
                        TabInfo.App_ObjektNeueListeVerwenden = Convert.ToBoolean(m_DBPara.Reader["App_ObjektNeueListeVerwenden"]);
                    }
                    catch (Exception)
                    {
                        TabInfo.App_ObjektNeueListeVerwenden = false;
                    }
                    try
                    {
                        // Convert.ToInt32 on the raw value accepts numeric column types directly;
                        // a missing column or NULL gives 0.
                        TabInfo.App_UeberschriftenDivisor = Convert.ToInt32(m_DBPara.Reader["App_UeberschriftenDivisor"]);
                    }
                    catch (Exception)
                    {
                        TabInfo.App_UeberschriftenDivisor = 0;
                    }
                    try
                    {
                        TabInfo.App_ObjekteNachEntfernung = Convert.ToBoolean(m_DBPara.Reader["App_ObjekteNachEntfernung"]);
                    }
                    catch (Exception)
                    {
                        TabInfo.App_ObjekteNachEntfernung = false;
                    }
                    try
                    {
                        TabInfo.App_Startfilter = m_DBPara.Reader["App_Startfilter"].ToString().Trim();
                    }
                    catch (Exception)
                    {
                        TabInfo.App_Startfilter = "";
                    }
                    // App_Bemerkungen starts as a copy of Bemerkung and is replaced only when the
                    // column exists. Any error while reading it keeps the copy, because the catch
                    // is empty.
                    TabInfo.App_Bemerkungen = TabInfo.Bemerkung;
                    try
                    {
                        if (HatApp_Bemerkungen)
                        {
                            TabInfo.App_Bemerkungen = m_DBPara.Reader["App_Bemerkungen"].ToString().Trim();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                // The reader is closed before the next query so the following lookups on m_DBPara
                // start from a clean result.
                m_DBPara.Reader.Close();

                HatDBMS = "";

                // The DBMS is found by joining the table's DatenQuelle to its provider, the same
                // join the connect methods use, but only the DBMS column is read.
                SQL = string.Format(
                    @"SELECT
                                        DBMS
                                      FROM
                                        T_Daten_Provider p,
                                        T_Daten_Quellen q
                                      WHERE
                                        p.Name = q.Provider
                                        AND q.Name = '{0}'",
                    SQLText(TabInfo.DatenQuelle)
                );
                if (m_DBPara.SQLAbfrage(SQL) == false)
                {
                    return false;
                }
                if (m_DBPara.Reader.Read())
                {
                    HatDBMS = m_DBPara.Reader["DBMS"].ToString();
                }
                m_DBPara.Reader.Close();



                // The same exact-name mapping as in ProtokollDatenQuelleVerbinden applies, so a
                // missing data source row or an unknown name gives DBMS.Oracle.
                if (HatDBMS == "Jet")
                {
                    TabInfo.dbms = DBMS.Jet;
                }

                else if (HatDBMS == "Postgres")
                {
                    TabInfo.dbms = DBMS.Postgres;
                }

                else if (HatDBMS == "SQLite")
                {
                    TabInfo.dbms = DBMS.SQLite;
                }

                else if (HatDBMS == "SQL Server")
                {
                    TabInfo.dbms = DBMS.SQLServer;
                }

                else
                {
                    TabInfo.dbms = DBMS.Oracle;
                }


                // Identifiers are quoted with backticks for Jet and with double quotes otherwise:
                // table Kunden becomes `Kunden` for Jet and "Kunden" for every other DBMS. The key
                // field is quoted the same way.
                char Trenner = '\"';
                if (TabInfo.dbms == DBMS.Jet)
                {
                    Trenner = '`';
                }

                TabInfo.TabelleMitTrenner = string.Concat(Trenner.ToString(), TabInfo.Tabelle, Trenner.ToString());
                TabInfo.SchluesselFeldMitTrenner = string.Concat(Trenner.ToString(), TabInfo.SchluesselFeld, Trenner.ToString());

                // The key field's type comes from the field catalog T_Sachdaten_Felder, matched on
                // table id and field name; when no entry exists, SchluesselFeld_Typ keeps its
                // previous value.
                SQL = string.Format(
                    @"SELECT
                                        FeldTyp 
                                      FROM
                                        `T_Sachdaten_Felder`
                                      WHERE
                                        TabellenId = '{0}'
                                        AND FeldName = '{1}'",
                    SQLText(TabInfo.Id),
                    SQLText(TabInfo.SchluesselFeld)
                );
                if (m_DBPara.SQLAbfrage(SQL) == false)
                {
                    return false;
                }
                if (m_DBPara.Reader.Read())
                {
                    TabInfo.SchluesselFeld_Typ = m_DBPara.Reader["FeldTyp"].ToString();
                    m_DBPara.Reader.Close();
                }


                // The parent-id field type is looked up only for tables that have a MutterId, that
                // is, subtables; top-level tables leave MutterIdFeld_Typ untouched.
                if (TabInfo.MutterId != "")
                {
                    SQL = string.Format(
                        @"SELECT
                                            FeldTyp
                                          FROM
                                            `T_Sachdaten_Felder`
                                          WHERE
                                            TabellenId = '{0}'
                                            AND FeldName = '{1}'",
                        SQLText(TabInfo.Id),
                        SQLText(TabInfo.MutterIdFeld)
                    );
                    if (m_DBPara.SQLAbfrage(SQL) == false)
                    {
                        return false;
                    }
                    if (m_DBPara.Reader.Read())
                    {
                        TabInfo.MutterIdFeld_Typ = m_DBPara.Reader["FeldTyp"].ToString();
                        m_DBPara.Reader.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message, not the stack trace, is logged here, and the method
                // reports failure with false; any TabInfo fields set before the error stay set.
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format(
                        "      \t  Fehler beim Lesen der Tabelleninfo! Ausnahme:\r\n\r\n{0}\r\n",
                        ex.Message.ToString()
                    ));
                }
                return false;
            }

            return true;
        }
    }
}
