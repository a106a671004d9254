/*
 * Translates German UI terms into a target language using the table T_Dolmetscher in a
 * password-protected Access database reached through OLE DB, and keeps every answer in a
 * dictionary cache. Init must run first: it sets the target language, builds the connection string
 * and checks that the table can be read. The Ueb overloads and SQLAliaseUebersetzen all go through
 * the same cache and connection, and German terms with no row in the table are inserted as new
 * rows. ZwischenspeicherLeeren empties the cache, and Schliessen or Dispose closes the connection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SYVELIO
{
    public class Dolmetscher : IDisposable
    {
        public enum Sprache
        {
            Deutsch,
            Englisch
        }

        /// <summary>
        /// Cache keyed by the German term, or by "Kontext|term" for the context overload;
        /// untranslated results are stored as well, so a repeated miss never goes back to the
        /// database.
        /// </summary>
        Dictionary<string, string> m_Map = new Dictionary<string, string>(5000);
        DB m_DB;
        Sprache m_Sprache;
        public string m_JetProvider;

        public Sprache AusSprache { get { return m_Sprache; } }
        public Dolmetscher()
        {
            m_DB = new DB();
            m_DB.FehlerMeldungAusgeben = false;
        }

        /// <summary>
        /// Returns the literal "ok" on success and an error text otherwise, so callers must compare
        /// the returned string; the ACE provider is searched before the older Jet one.
        /// </summary>
        public string Init(string MdbPfad, Sprache Sprache)
        {
            m_Sprache = Sprache;
            string fehler = string.Empty;
            if (!OleDbDienste.GibOleDbProvider("^Microsoft.ACE.OLEDB.", out m_JetProvider) && !OleDbDienste.GibOleDbProvider("^Microsoft.Jet.OLEDB.", out m_JetProvider))
            {
                fehler = "kann JetProvider nicht finden!";
                return fehler;
            }
            string PfadMeinProgramm = string.Empty;
            try
            {
                // Under ASP.NET the calling assembly is loaded from the "Temporary ASP.NET Files"
                // copy, so the executing assembly's location is used instead to find the right
                // config file.
                PfadMeinProgramm = new Uri(System.Reflection.Assembly.GetCallingAssembly().GetName().CodeBase).LocalPath;
                if (PfadMeinProgramm.Contains("Temporary ASP.NET Files"))
                {
                    PfadMeinProgramm = new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath;
                }
                var cfgMeinProgramm = System.Configuration.ConfigurationManager.OpenExeConfiguration(PfadMeinProgramm);
                // If the key PasswortParameterMdb is missing, the settings indexer yields null and
                // .Value throws the NullReferenceException handled below.
                string passwortDbMitParametern = StringVerschluesselung.TripleDes.Decrypt(cfgMeinProgramm.AppSettings.Settings["PasswortParameterMdb"].Value);
                // The connection string below is built from the provider returned by this call.
                OleDbDienste.GibJetOleDbProvider(out m_JetProvider);
                var cs = string.Format("{0};Data Source={1};Persist Security Info=False;Jet OLEDB:Database Password={2}", m_JetProvider, MdbPfad, passwortDbMitParametern);
                if (!m_DB.Verbinden(cs))
                {
                    fehler = m_DB.AusStatus;
                    return fehler;
                }
                // The condition 1=2 returns no rows, so this only proves that T_Dolmetscher exists
                // and is readable; the reader is closed before reporting "ok".
                string SQL = string.Format("SELECT * FROM T_Dolmetscher WHERE 1=2");
                if (!m_DB.SQLAbfrage(SQL))
                {
                    fehler = m_DB.AusStatus;
                    return fehler;
                }
                m_DB.Reader.Close();
                fehler = "ok";
            }
            catch (NullReferenceException)
            {
                fehler = string.Format("Fehler beim Ermitteln des Kennworts der Parameter-Datenbank. \r\nGibt es in der app.config des Programms \"{0}\" einen Eintrag \"PasswortParameterMdb\"?", PfadMeinProgramm);
            }
            catch (Exception)
            {
                // Any other exception, including one thrown while connecting, yields this same
                // general message.
                fehler = string.Format("Fehler beim Ermitteln des Kennworts der Parameter-Datenbank.");
            }
            return fehler;
        }

        /// <summary>
        /// Lookup order: cache, closed connection, German as target, numbers and dates, database
        /// row, and finally inserting the unknown term; each path except a failed query caches its
        /// result.
        /// </summary>
        public string Ueb(string DeutscherBegriff)
        {
            string strSQL;
            string strSpalte = "";
            if (m_Map.ContainsKey(DeutscherBegriff))
            {
                return m_Map[DeutscherBegriff];
            }
            if (m_DB.Verbindung.State != System.Data.ConnectionState.Open)
            {
                m_Map[DeutscherBegriff] = DeutscherBegriff;
                return DeutscherBegriff;
            }
            if (m_Sprache == Sprache.Deutsch)
            {
                m_Map[DeutscherBegriff] = DeutscherBegriff;
                return DeutscherBegriff;
            }
            double DeutscheZahl;
            DateTime DeutschesDatum;
            long DeutscheLongZahl;
            // Values that parse as numbers or dates, such as "42", are returned unchanged and
            // never looked up or inserted.
            if(double.TryParse(DeutscherBegriff, out DeutscheZahl)||
                DateTime.TryParse(DeutscherBegriff, out DeutschesDatum)||
                long.TryParse(DeutscherBegriff, out DeutscheLongZahl))
            {
                m_Map[DeutscherBegriff] = DeutscherBegriff;
                return DeutscherBegriff;
            }
            if (m_Sprache == Sprache.Englisch)
            {
                // Only Englisch can reach this point because Deutsch returned earlier, so the
                // column name comes from the enum and not from caller input.
                strSpalte = "Englisch";
            }
            strSQL = string.Format("SELECT `{0}` FROM T_Dolmetscher WHERE Deutsch = '{1}'", strSpalte, Erweiterungen.AlsTextFuerSql(DeutscherBegriff));
            if(!m_DB.SQLAbfrage(strSQL))
            {
                // A failed query returns an empty string and caches nothing, so the next call for
                // the same term tries the database again.
                return "";
            }
            if (m_DB.Reader.Read())
            {
                string Ausgabe = m_DB.Reader[0].ToString().Trim();
                m_DB.Reader.Close();
                // An empty translation cell falls back to the German term.
                if (Ausgabe != "")
                {
                    m_Map[DeutscherBegriff] = Ausgabe;
                    return Ausgabe;
                }
                else
                {
                    m_Map[DeutscherBegriff] = DeutscherBegriff;
                    return DeutscherBegriff;
                }
            }
            m_DB.Reader.Close();
            // The new row fills only Deutsch, leaving the translation column empty; the identity
            // result cached below hides any later translation until ZwischenspeicherLeeren is
            // called.
            strSQL = string.Format("INSERT INTO T_Dolmetscher ( Deutsch ) VALUES( '{0}' )", Erweiterungen.AlsTextFuerSql(DeutscherBegriff));
            m_DB.SQLAktion(strSQL);
            m_Map[DeutscherBegriff] = DeutscherBegriff;
            return DeutscherBegriff;
        }

        public string Ueb(string Kontext, string DeutscherBegriff)
        {
            string strSQL;
            string strSpalte = "";
            // Context and term share one cache key, e.g. Kontext "Menue" and term "Datei" give
            // "Menue|Datei", kept apart from the plain "Datei" entry.
            string strKey = Kontext + "|" + DeutscherBegriff;
            if (m_Map.ContainsKey(strKey))
            {
                return m_Map[strKey];
            }
            if (m_DB.Verbindung.State != System.Data.ConnectionState.Open)
            {
                m_Map[strKey] = DeutscherBegriff;
                return DeutscherBegriff;
            }
            if (m_Sprache == Sprache.Deutsch)
            {
                m_Map[strKey] = DeutscherBegriff;
                return DeutscherBegriff;
            }
            double DeutscheZahl;
            DateTime DeutschesDatum;
            long DeutscheLangeZahl;
            if(double.TryParse(DeutscherBegriff, out DeutscheZahl)||
                DateTime.TryParse(DeutscherBegriff, out DeutschesDatum)||
                long.TryParse(DeutscherBegriff, out DeutscheLangeZahl))
            {
                m_Map[strKey] = DeutscherBegriff;
                return DeutscherBegriff;
            }
            if (m_Sprache == Sprache.Englisch)
            {
                strSpalte = "Englisch";
            }
            strSQL = string.Format("SELECT `{0}` FROM T_Dolmetscher WHERE Kontext = '{1}' AND Deutsch = '{2}'", strSpalte, Erweiterungen.AlsTextFuerSql(Kontext), Erweiterungen.AlsTextFuerSql(DeutscherBegriff));
            if (!m_DB.SQLAbfrage(strSQL))
            {
                return "";
            }
            if (m_DB.Reader.Read())
            {
                string strAusSpracheSql = m_DB.Reader[0].ToString().Trim();
                m_DB.Reader.Close();
                if (strAusSpracheSql == "")
                {
                    m_Map[strKey] = DeutscherBegriff;
                    return DeutscherBegriff;
                }
                m_Map[strKey] = strAusSpracheSql;
                return strAusSpracheSql;
            }
            m_DB.Reader.Close();
            strSQL = string.Format("INSERT INTO T_Dolmetscher ( Kontext, Deutsch ) VALUES( '{0}', '{1}' )", Erweiterungen.AlsTextFuerSql(Kontext), Erweiterungen.AlsTextFuerSql(DeutscherBegriff));
            m_DB.SQLAktion(strSQL);
            m_Map[strKey] = DeutscherBegriff;
            return DeutscherBegriff;
        }

        public List<string> Ueb(List<string> StrFeldDeutsch)
        {
            // With a closed connection the caller's own list instance is returned; otherwise every
            // entry is translated into a new list of the same length and order.
            if (m_DB.Verbindung.State != System.Data.ConnectionState.Open)
            {
                return StrFeldDeutsch;
            }
            List<string> StrFeldZiel = new List<string>();
            foreach (string strDeutsch in StrFeldDeutsch)
            {
                StrFeldZiel.Add(Ueb(strDeutsch));
            }
            return StrFeldZiel;
        }
        public string SQLAliaseUebersetzen(string SQLEin)
        {
            if (m_DB.Verbindung.State != System.Data.ConnectionState.Open)
            {
                return SQLEin;
            }
            // Matches the text inside backticks after a lowercase "as", e.g. "SELECT Name as
            // `Kunde`" has "Kunde" replaced by Ueb("Kunde"); "AS" in uppercase is not matched
            // because no IgnoreCase option is set.
            string Pattern = @"\b(?<=as\s+`).+?(?=`)";
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(Pattern);
            string sqlZeilenende = SQLEin;
            string sqlAusgabe = r.Replace(sqlZeilenende, match => Ueb(match.Value));
            return sqlAusgabe;
        }
        /// <summary>
        /// Clearing the cache makes the next calls read translations added to the table since they
        /// were first cached.
        /// </summary>
        public void ZwischenspeicherLeeren()
        {
            m_Map.Clear();
        }
        public void Schliessen()
        {
            m_DB.Schliessen();
        }

        bool _disposed = false;
        /// <summary>
        /// The _disposed flag makes repeated calls do nothing, so the connection is closed at most
        /// once through this path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                //GC-managed ressourcen freigeben
                Schliessen();
            }
            _disposed = true;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
