/*
 * Loads the master data an import needs. From m_DBPara it reads an origin's project folder and
 * data-source mappings and the app users; from m_SQLiteDB it reads the app users and single
 * parameter values, which are only logged. HoleBenutzerApp and HoleBenutzerUDV must run before
 * PasswoerterAbgleichen, because it iterates the lists they create. PasswoerterAbgleichen then
 * writes newer passwords from the SQLite users back into T_Vwg_AppBenutzer of m_DBPara and, if
 * enabled, m_DBParaKunde. The methods share the Reader of each database, so each closes it before
 * the next query on that database. Each returns false when a query fails and logs through m_Log
 * only when it is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;


namespace syneVo
{
    public partial class AppImport : IDisposable
    {
        #region --> HoleHerkunft

        /// <summary>
        /// Fills the given herkunft in two steps: its project folder from T_Vwg_AppHerkunft, then
        /// its data-source mappings from T_Vwg_AppHerkunft_Datenquellen. Returns false if either
        /// query fails or finds no rows. A missing folder only causes a warning.
        /// </summary>
        private bool HoleHerkunft(ObjektHerkunft herkunft)
        {
            // Doubling single quotes lets the name sit inside the SQL string literals below, e.g.
            // A'B becomes A''B. The unescaped m_Name is still used in the log texts.
            string herkunftName = herkunft.m_Name?.Replace("'", "''");

            // T_Vwg_AppHerkunft
            string SQL = $@"SELECT
                                           ProjektOrdner,
                                           ProjektOrdnerSYVELIO
                                         FROM
                                           T_Vwg_AppHerkunft
                                         WHERE
                                           Herkunft = '{herkunftName}'";

            // On a failed query nothing on herkunft has been changed yet.
            if (!m_DBPara.SQLAbfrage(SQL))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Herkunft einlesen fehlgeschlagen! Herkunft: {herkunft.m_Name}");
                return false;
            }

            // An origin with no row in the table counts as an error, not as an empty result.
            if (!m_DBPara.Reader.HasRows)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Herkunft hat keine Daten! Herkunft: {herkunft.m_Name}");
                return false;
            }

            // Only the first row is used; further rows for the same Herkunft are ignored.
            if (m_DBPara.Reader.Read())
            {
                // m_fgSYVELIO picks which of the two folder columns applies; both are trimmed because
                // stored values may carry padding.
                if (m_fgSYVELIO)
                    herkunft.m_ProjektVerzeichnis = m_DBPara.Reader["ProjektOrdnerSYVELIO"].ToString().Trim();
                else
                    herkunft.m_ProjektVerzeichnis = m_DBPara.Reader["ProjektOrdner"].ToString().Trim();
            }

            // The reader has to be closed here because the second query below reuses m_DBPara.
            m_DBPara.Reader.Close();

            // A folder that does not exist as stored is tried relative to the directory of
            // m_MDBParaPfad. For example, m_MDBParaPfad C:\Para\x.mdb and folder Projekte\A give
            // C:\Para\Projekte\A. If the stored folder is already absolute, Path.Combine returns
            // it unchanged.
            if (!Directory.Exists(herkunft.m_ProjektVerzeichnis))
            {
                string pfad = Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), herkunft.m_ProjektVerzeichnis);
                if (Directory.Exists(pfad))
                    herkunft.m_ProjektVerzeichnis = pfad;
                else
                {
                    // When neither path exists, m_ProjektVerzeichnis keeps the stored value and
                    // the method continues. m_fgWarnungenAufgetreten is set only when a log is
                    // present.
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, $"      \t  Pfad '{herkunft.m_ProjektVerzeichnis}' existiert nicht! Herkunft: {herkunft.m_Name}");
                        m_fgWarnungenAufgetreten = true;
                    }
                }
            }

            // T_Vwg_AppHerkunft_Datenquellen
            SQL = $@"SELECT
                                    Datenquelle,
                                    DatenquelleHerkunft
                                  FROM
                                    T_Vwg_AppHerkunft_Datenquellen
                                  WHERE
                                    Herkunft = '{herkunftName}'";

            // A failure from here on returns false even though m_ProjektVerzeichnis has already
            // been set on herkunft.
            if (!m_DBPara.SQLAbfrage(SQL))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Datenquellenzuordnungen der Herkunft einlesen fehlgeschlagen! Herkunft: {herkunft.m_Name}");
                return false;
            }

            // An origin without any data-source mapping is treated as an error.
            if (!m_DBPara.Reader.HasRows)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Herkunft hat keine Datenquellenzuordnungen! Herkunft: {herkunft.m_Name}");
                return false;
            }

            // Mappings are appended to the existing m_DatenquellenZuordnungen without clearing it,
            // so a second call on the same object adds the rows again.
            while (m_DBPara.Reader.Read())
            {
                DatenquellenZuordnung dqZuordnung = new DatenquellenZuordnung();

                dqZuordnung.m_Datenquelle = m_DBPara.Reader["Datenquelle"].ToString().Trim();
                dqZuordnung.m_DatenquelleHerkunft = m_DBPara.Reader["DatenquelleHerkunft"].ToString().Trim();

                herkunft.m_DatenquellenZuordnungen.Add(dqZuordnung);
            }

            m_DBPara.Reader.Close();

            return true;
        }
        #endregion
        #region --> HoleAlleEingetragenenBenutzer
        /// <summary>
        /// Reads the single user entry stored in UDVParameter of m_SQLiteDB under the encrypted key
        /// name. It puts the decrypted value into m_AppBenutzer and logs it.
        /// </summary>
        private bool HoleAlleEingetragenenBenutzer()
        {
            // m_fgVerschluesseln is forced on for the key lookup and restored on each return path,
            // so the caller's setting is unchanged afterwards.
            bool fgVerschluesselnSave = m_fgVerschluesseln;
            m_fgVerschluesseln = true;
            string verschluesselt = Verschluesseln("UDV Apps > Benutzer");

            string SQL = $@"
                    SELECT
                      p.ParameterWert
                    FROM
                      UDVParameter p
                    WHERE
                      p.ParameterName = '{verschluesselt}'";

            if (!m_SQLiteDB.SQLAbfrage(SQL))
            {
                m_fgVerschluesseln = fgVerschluesselnSave;
                return false;
            }

            // A missing entry is not an error. The method returns true and leaves m_AppBenutzer at
            // its previous value.
            if (!m_SQLiteDB.Reader.HasRows)
            {
                // kein Benutzer eingetragen
                m_fgVerschluesseln = fgVerschluesselnSave;

                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"  BENUTZER:\t  {"kein Benutzer eingetragen"}");

                return true;
            }

            // If several rows match the key, only the first is taken.
            if (m_SQLiteDB.Reader.Read())
            {
                // Benutzer eingetragen
                m_AppBenutzer = m_SQLiteDB.Reader["ParameterWert"].ToString().Trim();

                #region --> global in der UDV App eingetragenen Benutzer

                // ggf. entschlüsseln
                m_AppBenutzer = Entschluesseln(m_AppBenutzer);

                // ins Log eintragen
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"  BENUTZER:\t  {m_AppBenutzer}");

                #endregion
            }

            m_SQLiteDB.Reader.Close();
            m_fgVerschluesseln = fgVerschluesselnSave;

            return true;
        }
        #endregion
        #region --> HoleBenutzerApp

        /// <summary>
        /// Rebuilds m_BenutzerApp from every row of UDVBenutzer in m_SQLiteDB. This list is the
        /// source side of PasswoerterAbgleichen.
        /// </summary>
        private bool HoleBenutzerApp()
        {
            bool fgVerschluesselnSave = m_fgVerschluesseln;
            m_fgVerschluesseln = true;

            // The list is replaced on every call, so on an empty table or a failed query it stays
            // empty rather than holding older users.
            m_BenutzerApp = new List<Benutzer>();
            
            string SQL = $@"
                    SELECT
                      BenutzerName,
                      Passwort,
                      PasswortAenderungDatum
                    FROM
                      UDVBenutzer";

            if (!m_SQLiteDB.SQLAbfrage(SQL))
            {
                m_fgVerschluesseln = fgVerschluesselnSave;
                return false;
            }

            // No users is not an error; the method returns true with an empty list, and
            // PasswoerterAbgleichen then has nothing to compare.
            if (!m_SQLiteDB.Reader.HasRows)
            {
                // keine vorhanden
                m_fgVerschluesseln = fgVerschluesselnSave;

                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"  BENUTZER:\t  {"keine Benutzer vorhanden!"}");

                return true;
            }

            while (m_SQLiteDB.Reader.Read())
            {
                Benutzer benutzer = new Benutzer();

                // Name and change date go through Entschluesseln, while the password is kept as
                // stored. PasswoerterAbgleichen later writes that stored password text unchanged
                // into the parameter databases.
                benutzer.BenutzerName = Entschluesseln(m_SQLiteDB.Reader["BenutzerName"].ToString().Trim());
                benutzer.PasswortAenderungsdatum = Entschluesseln(m_SQLiteDB.Reader["PasswortAenderungDatum"].ToString().Trim());
                benutzer.Passwort = m_SQLiteDB.Reader["Passwort"].ToString().Trim();

                m_BenutzerApp.Add(benutzer);
            }

            m_SQLiteDB.Reader.Close();
            m_fgVerschluesseln = fgVerschluesselnSave;

            return true;
        }
        #endregion
        #region --> HoleBenutzerUDV

        /// <summary>
        /// 1) holt alle BenutzerDaten aus den beiden Para-Datenbanken und sortiert sie in jeweils eigene Listen<br></br> 
        /// 2) später: vergleicht die Änderungsdatümer und überträgt, wenn nötig
        /// </summary>
        private bool HoleBenutzerUDV()
        {
            // Both target lists are recreated. m_BenutzerUDVKunde stays empty when
            // m_fgBenutzerKunde is false. Values are taken without Entschluesseln and are compared
            // as stored text in PasswoerterAbgleichen.
            m_BenutzerUDV = new List<Benutzer>();
            m_BenutzerUDVKunde = new List<Benutzer>();

            string SQL = $@"SELECT BenutzerName, Passwort, PasswortAenderungDatum FROM T_Vwg_AppBenutzer ORDER BY BenutzerName";

            // There is no HasRows check, so an empty table simply yields an empty list and true.
            if (!m_DBPara.SQLAbfrage(SQL)) return false;
            while (m_DBPara.Reader.Read())
            {
                Benutzer benutzer = new Benutzer();

                string benutzerName = m_DBPara.Reader["BenutzerName"].ToString().Trim();
                string passwort = m_DBPara.Reader["Passwort"].ToString().Trim();
                string passwortAenderungsdatum = m_DBPara.Reader["PasswortAenderungDatum"].ToString().Trim();

                benutzer.BenutzerName = benutzerName;
                benutzer.Passwort = passwort;
                benutzer.PasswortAenderungsdatum = passwortAenderungsdatum;

                m_BenutzerUDV.Add(benutzer);
            }

            m_DBPara.Reader.Close();

            // The same query runs against m_DBParaKunde. If it fails, the method returns false
            // while m_BenutzerUDV is already filled.
            if (m_fgBenutzerKunde)
            {
                if (!m_DBParaKunde.SQLAbfrage(SQL)) return false;
                while (m_DBParaKunde.Reader.Read())
                {
                    Benutzer benutzer = new Benutzer();

                    string benutzerName = m_DBParaKunde.Reader["BenutzerName"].ToString().Trim();
                    string passwort = m_DBParaKunde.Reader["Passwort"].ToString().Trim();
                    string passwortAenderungsdatum = m_DBParaKunde.Reader["PasswortAenderungDatum"].ToString().Trim();

                    benutzer.BenutzerName = benutzerName;
                    benutzer.Passwort = passwort;
                    benutzer.PasswortAenderungsdatum = passwortAenderungsdatum;

                    m_BenutzerUDVKunde.Add(benutzer);
                }

                m_DBParaKunde.Reader.Close();
            }

            return true;
        }
        #endregion
        #region --> PasswoerterAbgleichen

        /// <summary>
        /// For each app user, updates the matching users in m_BenutzerUDV and, if enabled, in
        /// m_BenutzerUDVKunde when the app's password change date is newer. Requires the lists from
        /// HoleBenutzerApp and HoleBenutzerUDV.
        /// </summary>
        private bool PasswoerterAbgleichen()
        {
            // Starts true and becomes false when any UPDATE fails. Later users are still
            // processed, so true means every attempted update succeeded.
            bool fgError = true;

            foreach (Benutzer benutzerApp in m_BenutzerApp)
            {
                foreach (Benutzer benutzerUDV in m_BenutzerUDV)
                {
                    // Names must match exactly with ordinal, case-sensitive string equality. An
                    // app user without a change date never triggers an update. Every entry with
                    // that name in the target list is handled, not just the first.
                    if (benutzerApp.BenutzerName == benutzerUDV.BenutzerName && !string.IsNullOrWhiteSpace(benutzerApp.PasswortAenderungsdatum))
                    {
                        // es wurde ein User gefunden, der aktualisiert werden muss

                        bool fgPasswortAenderungUeberpruefen = false;

                        // A target with no change date is always overwritten.
                        if (string.IsNullOrWhiteSpace(benutzerUDV.PasswortAenderungsdatum))
                            fgPasswortAenderungUeberpruefen = true;
                        else
                        {
                            // Identical date strings mean no change, so parsing is skipped.
                            if (benutzerApp.PasswortAenderungsdatum != benutzerUDV.PasswortAenderungsdatum)
                            {
                                DateTime appDatum = DateTime.MinValue;
                                // Dates must match dd.MM.yyyy HH:mm:ss exactly; anything else
                                // counts as DateTime.MinValue. An unparsable app date therefore
                                // never wins, while an unparsable target date loses to any valid
                                // app date.
                                if (!DateTime.TryParseExact(benutzerApp.PasswortAenderungsdatum, "dd.MM.yyyy HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out appDatum))
                                    appDatum = DateTime.MinValue;

                                DateTime udvDatum = DateTime.MinValue;
                                if (!DateTime.TryParseExact(benutzerUDV.PasswortAenderungsdatum, "dd.MM.yyyy HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out udvDatum))
                                    udvDatum = DateTime.MinValue;

                                // The comparison is strictly later. For example, app 10:00:00
                                // against target 09:00:00 on the same day updates; equal parsed
                                // times do not.
                                if (appDatum > udvDatum)
                                    fgPasswortAenderungUeberpruefen = true;
                            }
                        }

                        if (fgPasswortAenderungUeberpruefen)
                        {
                            // The flag is set before the write, so it stays true even when the
                            // UPDATE below fails.
                            m_fgPasswortAenderungVorhanden = true;
                            if (m_Log != null)
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"  BENUTZER:\t  Passwortänderung vorhanden für UDV App-Benutzer: {benutzerUDV.BenutzerName}");

                            // All three values have their quotes doubled for the SQL literals.
                            // BenutzerName in the WHERE clause updates every row with that name.
                            string SQL = $@"UPDATE T_Vwg_AppBenutzer SET Passwort = '{benutzerApp.Passwort.Replace("'", "''")}', PasswortAenderungDatum = '{benutzerApp.PasswortAenderungsdatum.Replace("'", "''")}' WHERE BenutzerName = '{benutzerUDV.BenutzerName.Replace("'", "''")}'";

                            if (!SQLAusfuehrenPara(SQL))
                            {
                                if (m_Log != null)
                                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Passwort konnte nicht uebernommen werden!");

                                // The logged statement masks the password with asterisks but shows
                                // the date and name.
                                if (m_Log != null)
                                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  SQL: UPDATE T_Vwg_AppBenutzer SET Passwort = '*****', PasswortAenderungDatum = '{benutzerApp.PasswortAenderungsdatum}' WHERE BenutzerName = '{benutzerUDV.BenutzerName}'");

                                // Execution continues with the next candidate after a failed
                                // write.
                                fgError = false;
                            }
                        }
                    }
                }

                // The customer pass uses the same matching and date rules for the same app user
                // after the main list has been handled.
                if (m_fgBenutzerKunde)
                {
                    foreach (Benutzer benutzerUDVKunde in m_BenutzerUDVKunde)
                    {
                        if (benutzerApp.BenutzerName == benutzerUDVKunde.BenutzerName && !string.IsNullOrWhiteSpace(benutzerApp.PasswortAenderungsdatum))
                        {
                            // es wurde ein User gefunden, der aktualisiert werden muss

                            bool fgPasswortAenderungUeberpruefen = false;

                            if (string.IsNullOrWhiteSpace(benutzerUDVKunde.PasswortAenderungsdatum))
                                fgPasswortAenderungUeberpruefen = true;
                            else
                            {
                                if (benutzerApp.PasswortAenderungsdatum != benutzerUDVKunde.PasswortAenderungsdatum)
                                {
                                    DateTime appDatum = DateTime.MinValue;
                                    if (!DateTime.TryParseExact(benutzerApp.PasswortAenderungsdatum, "dd.MM.yyyy HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out appDatum))
                                        appDatum = DateTime.MinValue;

                                    DateTime udvDatum = DateTime.MinValue;
                                    if (!DateTime.TryParseExact(benutzerUDVKunde.PasswortAenderungsdatum, "dd.MM.yyyy HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out udvDatum))
                                        udvDatum = DateTime.MinValue;

                                    if (appDatum > udvDatum)
                                        fgPasswortAenderungUeberpruefen = true;
                                }
                            }

                            if (fgPasswortAenderungUeberpruefen)
                            {
                                m_fgPasswortAenderungVorhanden = true;
                                if (m_Log != null)
                                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"  BENUTZER:\t  Passwortänderung vorhanden für UDV Kunde App-Benutzer: {benutzerUDVKunde.BenutzerName}");

                                string SQL = $@"UPDATE T_Vwg_AppBenutzer SET Passwort = '{benutzerApp.Passwort.Replace("'", "''")}', PasswortAenderungDatum = '{benutzerApp.PasswortAenderungsdatum.Replace("'", "''")}' WHERE BenutzerName = '{benutzerUDVKunde.BenutzerName.Replace("'", "''")}'";

                                // Writes through SQLAusfuehrenParaKunde, so the change lands in
                                // the customer parameter database, not in m_DBPara.
                                if (!SQLAusfuehrenParaKunde(SQL))
                                {
                                    if (m_Log != null)
                                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Passwort konnte nicht uebernommen werden!");

                                    if (m_Log != null)
                                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  SQL: UPDATE T_Vwg_AppBenutzer SET Passwort = '*****', PasswortAenderungDatum = '{benutzerApp.PasswortAenderungsdatum}' WHERE BenutzerName = '{benutzerUDVKunde.BenutzerName}'");

                                    fgError = false;
                                }
                            }
                        }
                    }
                }
            }

            return fgError;
        }
        #endregion

        /// <summary>
        /// Looks up the program version in UDVParameter under the encrypted key and logs the
        /// decrypted value. The value is kept only in a local, so logging is its only effect.
        /// </summary>
        private bool HoleProgrammversion()
        {
            bool fgVerschluesselnSave = m_fgVerschluesseln;
            m_fgVerschluesseln = true;

            string programmversion = string.Empty;

            // The key is encrypted while m_fgVerschluesseln is forced on, so the stored
            // ParameterName is compared in its encrypted form.
            string verschluesselt = Verschluesseln("Programmversion");

            string SQL = $@"
                    SELECT
                      p.ParameterWert
                    FROM
                      UDVParameter p
                    WHERE
                      p.ParameterName = '{verschluesselt}'";

            if (!m_SQLiteDB.SQLAbfrage(SQL))
            {
                m_fgVerschluesseln = fgVerschluesselnSave;
                return false;
            }

            // A missing entry is logged as info and returns true; only a failed query returns
            // false.
            if (!m_SQLiteDB.Reader.HasRows)
            {
                // keine Programmversion eingetragen
                m_fgVerschluesseln = fgVerschluesselnSave;

                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"  PROGVER: \t  {"keine Programmversion eingetragen"}");

                return true;
            }

            if (m_SQLiteDB.Reader.Read())
            {
                // Programmversion eingetragen
                programmversion = m_SQLiteDB.Reader["ParameterWert"].ToString().Trim();
                #region --> global in der UDV App eingetragene Programmversion

                // ggf. entschlüsseln
                programmversion = Entschluesseln(programmversion);
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"  PROGVER: \t  {programmversion}");

                #endregion
            }

            m_SQLiteDB.Reader.Close();
            m_fgVerschluesseln = fgVerschluesselnSave;

            return true;
        }
        /// <summary>
        /// Same lookup as HoleProgrammversion for the Datenbankversion key, logged under DBVER; the
        /// value stays local.
        /// </summary>
        private bool HoleDBversion()
        {
            bool fgVerschluesselnSave = m_fgVerschluesseln;
            m_fgVerschluesseln = true;

            string dbVersion = string.Empty;

            string verschluesselt = Verschluesseln("Datenbankversion");

            string SQL = $@"
                    SELECT
                      p.ParameterWert
                    FROM
                      UDVParameter p
                    WHERE
                      p.ParameterName = '{verschluesselt}'";

            if (!m_SQLiteDB.SQLAbfrage(SQL))
            {
                m_fgVerschluesseln = fgVerschluesselnSave;
                return false;
            }

            if (!m_SQLiteDB.Reader.HasRows)
            {
                // keine Datenbankversion eingetragen
                m_fgVerschluesseln = fgVerschluesselnSave;

                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"  DBVER:   \t  {"keine Datenbankversion eingetragen"}");

                return true;
            }

            if (m_SQLiteDB.Reader.Read())
            {
                // Datenbankversion eingetragen
                dbVersion = m_SQLiteDB.Reader["ParameterWert"].ToString().Trim();
                #region --> global in der UDV App eingetragene Datenbankversion

                // ggf. entschlüsseln
                dbVersion = Entschluesseln(dbVersion);
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"  DBVER:   \t  {dbVersion}");

                #endregion
            }

            m_SQLiteDB.Reader.Close();
            m_fgVerschluesseln = fgVerschluesselnSave;

            return true;
        }
        /// <summary>
        /// Same lookup pattern for the Exportdatum key, logged under DBSTAND; the value stays
        /// local.
        /// </summary>
        private bool HoleDBstand()
        {
            bool fgVerschluesselnSave = m_fgVerschluesseln;
            m_fgVerschluesseln = true;

            string dbStand = string.Empty;

            string verschluesselt = Verschluesseln("Exportdatum");

            string SQL = $@"
                    SELECT
                      p.ParameterWert
                    FROM
                      UDVParameter p
                    WHERE
                      p.ParameterName = '{verschluesselt}'";

            if (!m_SQLiteDB.SQLAbfrage(SQL))
            {
                m_fgVerschluesseln = fgVerschluesselnSave;
                return false;
            }

            if (!m_SQLiteDB.Reader.HasRows)
            {
                // kein Exportdatum eingetragen
                m_fgVerschluesseln = fgVerschluesselnSave;

                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"  DBSTAND: \t  {"kein Exportdatum eingetragen"}");

                return true;
            }

            if (m_SQLiteDB.Reader.Read())
            {
                // Exportdatum eingetragen
                dbStand = m_SQLiteDB.Reader["ParameterWert"].ToString().Trim();
                #region --> global in der UDV App eingetragenes Exportdatum

                // ggf. entschlüsseln
                dbStand = Entschluesseln(dbStand);
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"  DBSTAND: \t  {dbStand}");

                #endregion
            }

            m_SQLiteDB.Reader.Close();
            m_fgVerschluesseln = fgVerschluesselnSave;

            return true;
        }
        /// <summary>
        /// Same lookup pattern for the Exportbereich key, logged under BEREICH; the value stays
        /// local.
        /// </summary>
        private bool HoleDBbereich()
        {
            bool fgVerschluesselnSave = m_fgVerschluesseln;
            m_fgVerschluesseln = true;

            string dbBereich = string.Empty;

            string verschluesselt = Verschluesseln("Exportbereich");

            string SQL = $@"
                    SELECT
                      p.ParameterWert
                    FROM
                      UDVParameter p
                    WHERE
                      p.ParameterName = '{verschluesselt}'";

            if (!m_SQLiteDB.SQLAbfrage(SQL))
            {
                m_fgVerschluesseln = fgVerschluesselnSave;
                return false;
            }

            if (!m_SQLiteDB.Reader.HasRows)
            {
                // kein Exportbereich eingetragen
                m_fgVerschluesseln = fgVerschluesselnSave;

                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"  BEREICH: \t  {"kein Exportbereich eingetragen"}");

                return true;
            }

            if (m_SQLiteDB.Reader.Read())
            {
                // Exportbereich eingetragen
                dbBereich = m_SQLiteDB.Reader["ParameterWert"].ToString().Trim();
                #region --> global in der UDV App eingetragen Exportbereich

                // ggf. entschlüsseln
                dbBereich = Entschluesseln(dbBereich);
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"  BEREICH: \t  {dbBereich}");

                #endregion
            }

            m_SQLiteDB.Reader.Close();
            m_fgVerschluesseln = fgVerschluesselnSave;

            return true;
        }
        /// <summary>
        /// Same lookup pattern for the device serial number key, logged under SERIAL; the value
        /// stays local.
        /// </summary>
        private bool HoleSeriennummer()
        {
            bool fgVerschluesselnSave = m_fgVerschluesseln;
            m_fgVerschluesseln = true;

            string verschluesselt = Verschluesseln("Gerät > Seriennummer");

            string SQL = $@"
                    SELECT
                      p.ParameterWert
                    FROM
                      UDVParameter p
                    WHERE
                      p.ParameterName = '{verschluesselt}'";

            if (!m_SQLiteDB.SQLAbfrage(SQL))
            {
                m_fgVerschluesseln = fgVerschluesselnSave;
                return false;
            }

            if (!m_SQLiteDB.Reader.HasRows)
            {
                // keine Seriennumer eingetragen
                m_fgVerschluesseln = fgVerschluesselnSave;

                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"  SERIAL:  \t  {"keine Seriennumer eingetragen"}");

                return true;
            }

            if (m_SQLiteDB.Reader.Read())
            {
                // Seriennumer eingetragen
                string serienNummer = m_SQLiteDB.Reader["ParameterWert"].ToString().Trim();
                #region --> global in der UDV App eingetragene Seriennummer
                
                // ggf. entschlüsseln
                serienNummer = Entschluesseln(serienNummer);
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"  SERIAL:  \t  {serienNummer}");

                #endregion
            }

            m_SQLiteDB.Reader.Close();
            m_fgVerschluesseln = fgVerschluesselnSave;

            return true;
        }

        /// <summary>
        /// Rebuilds m_Tabellen with one entry per distinct form-value table and field combination
        /// found in m_SQLiteDB. Each entry carries table id, object field and id field.
        /// </summary>
        private bool HoleTabellenNamen()
        {
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"  START:\t- TABELLENNAMEN HOLEN -");

            // An existing list is cleared rather than replaced, so other holders of the same list
            // instance see the new contents.
            if (m_Tabellen != null)
                m_Tabellen.Clear();
            else
                m_Tabellen = new List<Tabelle>();

            // The LEFT JOIN keeps value tables without a form definition, which still produce an
            // entry with empty field values. ImportIndex is selected only for ordering and
            // distinctness. ORDER BY 1, 2, 3 sorts by ImportIndex, ObjektFeld and TabellenId in
            // their stored form, before any decryption.
            string SQL = @"
                    SELECT DISTINCT
                      f.ImportIndex,
                      f.ObjektFeld,
                      w.TabellenId,
                      f.IdFeld
                    FROM
                      UDVFormularWerte w
                      LEFT JOIN UDVFormulare f ON f.TabellenId = w.TabellenId
                    ORDER BY
                      1, 2, 3";

            // On failure the whole SQL text is logged so the query can be checked, and m_Tabellen
            // stays empty.
            if (!m_SQLiteDB.SQLAbfrage(SQL))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Abfrage fehlgeschlagen! SQL:\r\n\r\n{SQL}\r\n");

                return false;
            }

            if (m_SQLiteDB.Reader.HasRows)
            {
                while (m_SQLiteDB.Reader.Read())
                {
                    #region --> SQLite

                    string tab = m_SQLiteDB.Reader["TabellenId"].ToString().Trim();
                    string obj = m_SQLiteDB.Reader["ObjektFeld"].ToString().Trim();
                    string id = m_SQLiteDB.Reader["IdFeld"].ToString().Trim();

                    // Unlike the parameter lookups, decryption here follows the caller's
                    // m_fgVerschluesseln setting instead of forcing it on.
                    if (m_fgVerschluesseln)
                    {
                        tab = Entschluesseln(tab);
                        obj = Entschluesseln(obj);
                        id = Entschluesseln(id);
                    }

                    Tabelle tabelle = new Tabelle();

                    tabelle.m_TabellenId = tab;
                    tabelle.m_ObjektFeld = obj;
                    tabelle.m_IdFeld = id;

                    m_Tabellen.Add(tabelle);

                    #endregion
                }
            }

            // Zero rows is not an error; m_Tabellen is left empty and the method returns true.
            m_SQLiteDB.Reader.Close();

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"  ENDE: \t- TABELLENNAMEN HOLEN -");

            return true;
        }

    }
}
