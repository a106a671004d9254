/*
 * Holds the helper types and private helpers used by the export. They include plain holders for
 * export runs, areas, parameters, users, field conditions, selection fields and hierarchies, plus
 * methods that write parameter and user rows, store the run's log file as a protocol row, read
 * general or area parameters, parse numbers and load a query into a DataSet. SchreibeUDVParameter
 * and SchreibeAppBenutzer both set the shared m_fgVerschluesseln flag, which Verschluesseln reads,
 * to m_fgBenutzerUndParameterVerschluesseln and set it back before returning true. GibParBereich
 * checks the area's own list first and falls back to GibParAllg, which queries
 * T_Allgemeine_Parameter through m_DBPara. GeoTrans inspects a reader's column names once and then
 * turns each row's direct, Gauss-Krüger or UTM columns into longitude and latitude.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;

using SYVELIO;
using syvaVio;

namespace syneVo
{
    public partial class AppExport : IDisposable
    {
        /// <summary>
        /// Hilfsklasse für Export
        /// </summary>
        public class TabellenExport
        {
            /// <summary>
            /// A fresh GUID string is created per instance, so every export run gets its own
            /// identifier.
            /// </summary>
            public string m_IdGuid;

            public DateTime m_Start;

            /// <summary>
            /// The constructor sets this to DateTime.MaxValue as the value for a run that has no
            /// end time yet.
            /// </summary>
            public DateTime m_Ende;

            public string m_Bereich;

            public string m_Art;

            /// <summary>
            /// Starts as "nicht beendet" and becomes "OK", "Warnung" or "Fehler!" on the first
            /// SetzeStatus call.
            /// </summary>
            public string m_Status;

            /// <summary>
            /// Collects messages passed to SetzeStatus, joined with "; ".
            /// </summary>
            public string m_Protokoll;
            /// <summary>
            /// Worst severity seen so far. SetzeStatus only raises it and never lowers it.
            /// </summary>
            private Log.Wichtigkeit m_AktuellerStatus;

            public TabellenExport(string Bereich)
            {
                m_IdGuid = Guid.NewGuid().ToString();
                m_Start = DateTime.Now;
                m_Ende = DateTime.MaxValue;
                m_Bereich = Bereich;
                m_Art = "Export";
                m_Status = "nicht beendet";
                m_Protokoll = "";
                m_AktuellerStatus = Log.Wichtigkeit.OK;
            }

            //  Setzt den Status je nach Bedeutung

            public void SetzeStatus(Log.Wichtigkeit w)
            {

                // Severity ladder: Fehler always replaces the stored value, Warnung replaces only
                // OK, and OK never changes it. For example, calls with Warnung, then Fehler, then
                // OK leave Fehler stored and the text "Fehler!".
                if (w == Log.Wichtigkeit.Fehler)
                {
                    m_AktuellerStatus = w;
                }
                else if (w == Log.Wichtigkeit.Warnung && m_AktuellerStatus == Log.Wichtigkeit.OK)
                {
                    m_AktuellerStatus = w;
                }

                // The text is rebuilt from the stored worst severity, not from w. An OK call after
                // a warning therefore still writes "Warnung", and any stored value other than OK
                // or Warnung maps to "Fehler!".
                if (m_AktuellerStatus == Log.Wichtigkeit.OK)
                    m_Status = "OK";
                else if (m_AktuellerStatus == Log.Wichtigkeit.Warnung)
                    m_Status = "Warnung";
                else
                    m_Status = "Fehler!";
            }

            // Setzt den Status und ggf. den Protokolleintrag

            public void SetzeStatus(Log.Wichtigkeit w, string s)
            {
                SetzeStatus(w);
                // A blank message only updates the status. The first real message is stored
                // without a separator, and later ones are appended, so "A" then "B" gives "A; B".
                if (!string.IsNullOrWhiteSpace(s))
                {
                    if (string.IsNullOrWhiteSpace(m_Protokoll))
                        m_Protokoll = s;
                    else
                        m_Protokoll = m_Protokoll + "; " + s;
                }
            }
        }

        /// <summary>
        /// Export Bereich
        /// </summary>
        public class ExportBereich
        {
            public string m_Name;
            /// <summary>
            /// Names of tables belonging to this area. Nothing in this file reads the list.
            /// </summary>
            public List<string> m_Tabellen;
            /// <summary>
            /// Area-specific overrides, matched by exact, case-sensitive name in
            /// SchreibeUDVParameter and GibParBereich.
            /// </summary>
            public List<UDVParameter> m_Parameter;
            public bool m_fgNichtAusspielen;

            /// <summary>
            /// Both constructors start with empty, non-null lists, so callers can add entries
            /// without checks. GibParBereich still handles a null m_Parameter.
            /// </summary>
            public ExportBereich()
            {
                m_Name = "";
                m_Tabellen = new List<string>();
                m_Parameter = new List<UDVParameter>();
                m_fgNichtAusspielen = false;
            }

            public ExportBereich(string name)
            {
                m_Name = name;
                m_Tabellen = new List<string>();
                m_Parameter = new List<UDVParameter>();
                m_fgNichtAusspielen = false;
            }
        }

        /// <summary>
        /// Name, value and description of one parameter. Used both for entries of m_ParameterListe
        /// and for area overrides.
        /// </summary>
        public class UDVParameter
        {
            public string m_ParameterName;
            public string m_ParameterWert;
            public string m_ParameterBeschreibung;

            public UDVParameter()
            {
                m_ParameterName = "";
                m_ParameterWert = "";
                m_ParameterBeschreibung = "";
            }

            /// <summary>
            /// Stores the arguments as given. Null is not replaced here, but Verschluesseln turns
            /// null into empty text when the row is written.
            /// </summary>
            public UDVParameter(string ParameterName, string ParameterWert, string ParameterBeschreibung)
            {
                m_ParameterName = ParameterName;
                m_ParameterWert = ParameterWert;
                m_ParameterBeschreibung = ParameterBeschreibung;
            }
        }

        /// <summary>
        /// Reads the parameter list for the area through UDVParameterLesen and inserts one
        /// UDVParameter row per entry of m_ParameterListe. Returns false if reading fails, the list
        /// is null, or any insert fails.
        /// </summary>
        private bool SchreibeUDVParameter(ExportBereich Bereich)
        {
            m_Log?.Eintrag(Log.Wichtigkeit.OK, "  ------\t-------------");
            m_Log?.Eintrag(Log.Wichtigkeit.OK, "  START:\t- PARAMETER -");

            if (!UDVParameterLesen(Bereich))
                return false;

            if (m_ParameterListe == null)
                return false;

            string SQL = "";

            bool fgVerschluesseln_alt = m_fgVerschluesseln;

            m_fgVerschluesseln = true;

            if (!m_fgBenutzerUndParameterVerschluesseln)
                m_fgVerschluesseln = false;

            foreach (UDVParameter para_all in m_ParameterListe)
            {
                string ParameterName = para_all.m_ParameterName;
                string ParameterWert = para_all.m_ParameterWert;
                string ParameterBeschreibung = para_all.m_ParameterBeschreibung;
                // The first area entry with the same exact name supplies the value, and its
                // description only when that is not blank. For example, global ("Farbe", "rot",
                // "Grundfarbe") with area ("Farbe", "blau", "") writes "blau" and "Grundfarbe".
                // Area entries whose name is not in m_ParameterListe are not written.
                foreach (UDVParameter para_be in Bereich.m_Parameter)
                {
                    if (para_be.m_ParameterName == ParameterName)
                    {
                        ParameterWert = para_be.m_ParameterWert;
                        if (!string.IsNullOrWhiteSpace(para_be.m_ParameterBeschreibung))
                            ParameterBeschreibung = para_be.m_ParameterBeschreibung;
                        break;
                    }
                }
                // Each field goes through Verschluesseln, which turns blank into empty text,
                // encrypts while the flag is set, and doubles single quotes before the value is
                // wrapped in quotes.
                SQL = string.Format("INSERT INTO [UDVParameter] (ParameterName, ParameterWert, ParameterBeschreibung) VALUES( {0}, {1}, {2} )", "'" + Verschluesseln(ParameterName) + "'", "'" + Verschluesseln(ParameterWert) + "'", "'" + Verschluesseln(ParameterBeschreibung) + "'");

                // The loop stops at the first failing insert. Rows inserted before it are not
                // removed here.
                if (!SQLAusfuehren(SQL))
                {
                    m_Log?.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausfuehren des SQL:\r\n\r\n{0}\r\n", SQL));
                    return false;
                }
            }

            m_fgVerschluesseln = fgVerschluesseln_alt;

            m_Log?.Eintrag(Log.Wichtigkeit.OK, "  ENDE: \t- PARAMETER -");
            m_Log?.Eintrag(Log.Wichtigkeit.OK, "  ------\t-------------");
            return true;
        }


        /// <summary>
        /// Collects into m_BereichsBenutzer every user from m_Benutzer whose area list contains the
        /// given area. It then inserts each collected user that has a password into UDVBenutzer.
        /// </summary>
        private bool SchreibeAppBenutzer(string Bereich)
        {
            m_Log?.Eintrag(Log.Wichtigkeit.OK, "  ------\t----------------");
            m_Log?.Eintrag(Log.Wichtigkeit.OK, "  START:\t- APP BENUTZER -");

            foreach (AppBenutzer b in m_Benutzer)
            {
                // Both sides are trimmed and compared case-sensitively. The break adds a user once
                // even if the area is listed twice. m_BereichsBenutzer is appended to and not
                // cleared in this method.
                foreach (string be in b.m_Bereiche)
                {
                    if (be.Trim() == Bereich.Trim())
                    {
                        m_BereichsBenutzer.Add(b);
                        break;
                    }
                }
            }

            string SQL = "";

            bool fgVerschluesseln_alt = m_fgVerschluesseln;

            m_fgVerschluesseln = true;

            if (!m_fgBenutzerUndParameterVerschluesseln)
                m_fgVerschluesseln = false;

            foreach (AppBenutzer b in m_BereichsBenutzer)
            {
                // A user with a blank password is not written. Instead a warning is logged and
                // m_fgWarnungenAufgetreten is set, which later makes ExportProtokollSchreiben
                // record "Warnung" unless an error also occurred.
                if (!string.IsNullOrWhiteSpace(b.m_Passwort))
                {
                    // The counter is incremented before use, so with a counter of 0, three users
                    // with passwords get ids 1, 2 and 3. The password skips Verschluesseln: while
                    // encryption is on it is written as stored, otherwise Entschluesseln decrypts
                    // it first.
                    m_UDVBenutzerId++;
                    // The two flags are written as 1 or 0. All other text fields go through
                    // Verschluesseln, which doubles single quotes; the password doubles them itself.
                    SQL = string.Format("INSERT INTO [UDVBenutzer] (Id, BenutzerName, Passwort, Textzusatz, Ablaufdatum, SpeichernUndUpload, AbgleichImHintergrund, AppAusblenden, PasswortAenderungDatum) VALUES( {0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8} )",
                                       m_UDVBenutzerId,
                                       "'" + Verschluesseln(b.m_Benutzer) + "'",
                                       "'" + (m_fgVerschluesseln ? b.m_Passwort : Entschluesseln(b.m_Passwort)).Replace("'", "''") + "'",
                                       "'" + Verschluesseln(b.m_Textzusatz) + "'",
                                       "'" + Verschluesseln(b.m_Ablaufdatum) + "'",
                                       b.m_SpeichernUndUpload ? 1 : 0,
                                       b.m_AbgleichImHintergrund ? 1 : 0,
                                       "'" + Verschluesseln(b.m_AppsAusblenden) + "'",
                                       "'" + Verschluesseln(b.m_PasswortAenderungDatum) + "'");

                    // A failed insert ends the whole user export with false. Only the user name is
                    // logged, not the SQL, so the password does not reach the log.
                    if (!SQLAusfuehren(SQL))
                    {
                        m_Log?.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausfuehren des SQL fuer Benutzer: {0}\r\n", b.m_Benutzer));
                        return false;
                    }
                }
                else
                {
                    m_Log?.Eintrag(Log.Wichtigkeit.Warnung, string.Format("      \t  Benutzer hat kein Passwort und wird daher nicht exportiert! Benutzer: {0}", b.m_Benutzer));
                    m_fgWarnungenAufgetreten = true;
                }
            }

            m_fgVerschluesseln = fgVerschluesseln_alt;

            m_Log?.Eintrag(Log.Wichtigkeit.OK, "  ENDE: \t- APP BENUTZER -");
            m_Log?.Eintrag(Log.Wichtigkeit.OK, "  ------\t----------------");
            return true;
        }

        /// <summary>
        /// Reads the whole log file at m_LogDatei and stores it as one row in
        /// T_Vwg_AppExporteImporte with today's date, the type 'Export' and an overall status.
        /// </summary>
        private bool ExportProtokollSchreiben()
        {
            // The file must exist and be readable here, because StreamReader throws otherwise and
            // nothing in this method catches it.
            StreamReader LogDatei = new StreamReader(m_LogDatei);
            string Protokoll = LogDatei.ReadToEnd();
            LogDatei.Close();

            // The date text follows the current culture's short date format inside CDATE. For the
            // status, an error outranks a warning: with m_fgFehlerAufgetreten false and
            // m_fgWarnungenAufgetreten true, 'Warnung' is written. Quotes in the log text are
            // doubled.
            string SQL = string.Format("INSERT INTO T_Vwg_AppExporteImporte (Datum, Art, Status, Protokoll) VALUES({0}, {1}, {2}, {3})",
                                        // Datum
                                       "CDATE('" + DateTime.Now.ToShortDateString() + "')",
                                        // Art
                                       "'Export'",
                                        // Status
                                       "'" + (m_fgFehlerAufgetreten ? "Fehler" : (m_fgWarnungenAufgetreten ? "Warnung" : "OK")) + "'",
                                        // Protokoll
                                       "'" + Protokoll.Replace("'", "''") + "'");

            // Im SYVELIO Client-Modus kann der Export nicht erfasst werden, da im Quellverzeichnis kein Schreibzugriff existiert
            if (!m_fgImportExportKunde)
            {
                // Without an open parameter connection the method returns false and writes
                // nothing.
                if (m_DBPara == null)
                    return false;

                if (m_DBPara.Verbindung.State != ConnectionState.Open)
                    return false;

                // The single insert runs in its own transaction, which is aborted if SQLAktion
                // fails and committed otherwise.
                m_DBPara.TransaktionBeginnen();

                // Protokoll schreiben
                if (!m_DBPara.SQLAktion(SQL))
                {
                    m_DBPara.TransaktionAbbrechen();
                    return false;
                }

                m_DBPara.TransaktionBeenden();
            }
            else
            {
                // Same steps as above, but on the customer parameter connection m_DBParaKunde.
                if (m_DBParaKunde == null)
                    return false;

                if (m_DBParaKunde.Verbindung.State != ConnectionState.Open)
                    return false;

                m_DBParaKunde.TransaktionBeginnen();

                // Protokoll schreiben
                if (!m_DBParaKunde.SQLAktion(SQL))
                {
                    m_DBParaKunde.TransaktionAbbrechen();
                    return false;
                }

                m_DBParaKunde.TransaktionBeenden();
            }

            return true;
        }

        /// <summary>
        /// Closes each of the four connections that is not null. The result is true in every case.
        /// </summary>
        private bool VerbindungenSchliessen()
        {
            if (m_DB != null)
                m_DB.Schliessen();

            if (m_DBPara != null)
                m_DBPara.Schliessen();

            if (m_DBParaKunde != null)
                m_DBParaKunde.Schliessen();

            if (m_DBProtokoll != null)
                m_DBProtokoll.Schliessen();

            return true;
        }

        /// <summary>
        /// Plain field holder. Every value is text except m_Index, and this file has no logic for
        /// it.
        /// </summary>
        public class UDVFeldbedingung
        {
            public string m_TabellenId;
            public string m_Zielfeld;
            public string m_Quellenfeld;
            public string m_BedingungArt;
            public int m_Index;
            public string m_WertArt;
            public string m_WertUnten;
            public string m_WertUntenEinschliessen;
            public string m_WertOben;
            public string m_WertObenEinschliessen;
            public string m_Farbe;
        }

        /// <summary>
        /// Plain holder of five text fields, with no logic in this file.
        /// </summary>
        public class UDVAuswahlfeld
        {
            public string m_TabellenId;
            public string m_FeldName;
            public string m_Wert;
            public string m_Schluessel;
            public string m_Textzusatz;
        }

        /// <summary>
        /// Plain holder of five text fields, with no logic in this file.
        /// </summary>
        public class UDVHierarchieEintrag
        {
            public string m_Name;
            public string m_Stufe;
            public string m_FeldName;
            public string m_SQL_Auswahl;
            public string m_SQL_Referenz;
        }

        /// <summary>
        /// Plain holder of six text fields, with no logic in this file.
        /// </summary>
        public class UDVHierarchie
        {
            public string m_TabellenId;
            public string m_Name;
            public string m_HierarchieFelder;
            public string m_HierarchieWerte;
            public string m_Laengengrad;
            public string m_Breitengrad;
        }

        /// <summary>
        /// Plain holder of three text fields, with no logic in this file.
        /// </summary>
        public class UDVHierarchieObjekt
        {
            public string m_HierarchieWerte;
            public string m_Laengengrad;
            public string m_Breitengrad;
        }

        /// <summary>
        /// One app user. SchreibeAppBenutzer matches m_Bereiche against the area name, writes the
        /// two bools as 1 or 0, and passes the other text fields through Verschluesseln.
        /// </summary>
        public class AppBenutzer
        {
            public string m_Benutzer;
            public string m_Passwort;
            public string m_Textzusatz;
            public string m_Ablaufdatum;
            public bool m_SpeichernUndUpload;
            public bool m_AbgleichImHintergrund;
            public string m_AppsAusblenden;
            public string m_PasswortAenderungDatum;
            /// <summary>
            /// Must not be null for any user in m_Benutzer, because SchreibeAppBenutzer loops over
            /// it without a check.
            /// </summary>
            public string[] m_Bereiche;
        }

        /// <summary>
        /// Looks up Wert by name in T_Allgemeine_Parameter through m_DBPara and writes it, trimmed,
        /// into ParaWert. Returns false if the query fails or finds no row, and ParaWert then stays
        /// as it was.
        /// </summary>
        private bool GibParAllg(string ParaName, ref string ParaWert, bool fgFlrMdg)
        {
            string SQL;
            // Die Parameter mit _SYVELIO gelten speziell für SYVELIO
            if (m_fgSYVELIO)
            {
                // With m_fgSYVELIO set, the name with "_SYVELIO" appended is tried first. For example,
                // "Pfad" is looked up as "Pfad_SYVELIO" before "Pfad". If no such row exists, the
                // plain name is used.
                SQL = string.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", (ParaName + "_SYVELIO").Replace("'", "''"));

                // If this query fails or finds no row, the code falls through to the lookup by the
                // plain name.
                if (m_DBPara.SQLAbfrage(SQL))
                {
                    if (m_DBPara.Reader.Read())
                    {
                        ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();

                        m_DBPara.Reader.Close();
                        return true;

                    }
                }
            }

            // A null name becomes empty text, and single quotes are doubled so the name fits
            // between the SQL quotes.
            SQL = string.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", (ParaName ?? "").Replace("'", "''"));

            if (!m_DBPara.SQLAbfrage(SQL))
                return false;

            if (m_DBPara.Reader.Read())
            {
                ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();

                m_DBPara.Reader.Close();
                return true;
            }

            // The message box appears only when fgFlrMdg is true. GibParBereich always passes
            // false, so a lookup made through it shows no message.
            if (fgFlrMdg)
            {
                MeldungsFenster.Zeigen(string.Format("UDV", "kann Parameter '{0}' nicht in T_Allgemeine_Parameter finden!", ParaName));
            }
            return false;
        }

        /// <summary>
        /// Returns the area's own value if the area lists the name, otherwise the general parameter
        /// from GibParAllg. A null area or a null parameter list goes straight to GibParAllg.
        /// </summary>
        private bool GibParBereich(string ParaName, ref string ParaWert, bool fgFlrMdg, ExportBereich Bereich)
        {
            //  Keine Bereichsspezifische Unterscheidung
            if (Bereich == null)
                return GibParAllg(ParaName, ref ParaWert, false);

            if (Bereich.m_Parameter == null)
                return GibParAllg(ParaName, ref ParaWert, false);

            bool ret = true;

            bool fgExistiert_be = false;
            // The first exact, case-sensitive match wins. Its value is used as stored, even when
            // blank and without the trimming GibParAllg applies, and ret stays true.
            foreach (UDVParameter para in Bereich.m_Parameter)
            {
                if (para.m_ParameterName == ParaName)
                {
                    ParaWert = para.m_ParameterWert;
                    fgExistiert_be = true;
                    break;
                }
            }

            if (!fgExistiert_be)
            {
                ret = GibParAllg(ParaName, ref ParaWert, false);
            }

            return ret;
        }

        /// <summary>
        /// Blank SQL returns false without touching m_DBProtokoll. Otherwise the result of
        /// SQLAktion is passed through.
        /// </summary>
        private bool ProtokollSQLAusfuehren(string SQL)
        {
            if (string.IsNullOrWhiteSpace(SQL))
                return false;

            if (!m_DBProtokoll.SQLAktion(SQL))
                return false;

            return true;
        }

        /// <summary>
        /// Returns 0 for blank or non-numeric text, because TryParse leaves i at 0 on failure. For
        /// example, " 7 " gives 7 and "12a" gives 0. s must not be null, since Trim is called on
        /// it.
        /// </summary>
        private int IntAusString(string s)
        {
            int i = 0;
            if (!string.IsNullOrEmpty(s.Trim()))
            {
                int.TryParse(s, out i);
            }
            return i;
        }

        /// <summary>
        /// Same rules as IntAusString for doubles. Parsing follows the current culture, so the
        /// expected decimal separator depends on it, and text that cannot be parsed gives 0.
        /// </summary>
        private double DoubleAusString(string s)
        {
            double d = 0;
            if (!string.IsNullOrEmpty(s.Trim()))
            {
                double.TryParse(s, out d);
            }
            return d;
        }

        /// <summary>
        /// Blank or null input becomes empty text. StringCipher.Encrypt is applied only while
        /// m_fgVerschluesseln is set, and even empty text is encrypted then. Single quotes are
        /// doubled in every case, so the result can be placed directly between SQL quotes.
        /// </summary>
        private string Verschluesseln(string s)
        {
            if (string.IsNullOrWhiteSpace(s))
                s = "";

            if (m_fgVerschluesseln)
            {
                s = StringCipher.Encrypt(s);
            }
            return s.Replace("'", "''");
        }

        /// <summary>
        /// Blank or null input gives empty text, and anything else goes through
        /// StringCipher.Decrypt. Quotes are not doubled, so callers building SQL must do that
        /// themselves, as the password field in SchreibeAppBenutzer does.
        /// </summary>
        private string Entschluesseln(string s)
        {
            if (string.IsNullOrWhiteSpace(s))
                s = "";
            else
                s = StringCipher.Decrypt(s);

            return s;
        }

        /// <summary>
        /// Runs SQL on m_DB.Verbindung through an adapter from m_DB's factory and returns a DataSet
        /// holding one table named Tabelle. Any exception is logged and null is returned, so
        /// callers must check for null.
        /// </summary>
        private DataSet GibDataSet(string Tabelle, string SQL)
        {
            DataSet ds = new DataSet();
            DataTable dataTable = new DataTable(Tabelle);

            System.Data.Common.DbDataAdapter da = m_DB.m_DbFactory.CreateDataAdapter();
            da.SelectCommand = m_DB.m_DbFactory.CreateCommand();
            da.SelectCommand.CommandText = SQL;
            da.SelectCommand.Connection = m_DB.Verbindung;

            try
            {
                // FillSchema runs before Fill so the table takes the source's column types and
                // keys before the rows are loaded.
                da.FillSchema(dataTable, SchemaType.Source);
                da.Fill(dataTable);
            }
            catch (Exception ex)
            {
                m_Log?.Eintrag(Log.Wichtigkeit.Fehler, "Fehler beim Laden der Daten!");
                m_Log?.Eintrag(Log.Wichtigkeit.Fehler, "Ausnahme:\r\n\r\n" + ex.ToString() + "\r\n");
                return null;
            }

            ds.Tables.Add(dataTable);

            return ds;
        }

        public class GeoTrans
        {
            private SYVELIO.Log m_Log;
            private bool m_LaengengradVorhanden;
            private bool m_BreitengradVorhanden;
            private bool m_RechtswertVorhanden;
            private bool m_HochwertVorhanden;
            private bool m_UTMRechtswertVorhanden;
            private bool m_UTMHochwertVorhanden;
            /// <summary>
            /// The reader whose current row supplies the coordinates. It is never advanced here, so
            /// the caller positions it with Read before each BestimmeLaengeBreite call.
            /// </summary>
            private System.Data.Common.DbDataReader m_Reader;

            /// <summary>
            /// Proj4 definition strings set by the caller. Which of them are blank decides the
            /// transformation path in BestimmeLaengeBreite.
            /// </summary>
            public string m_proj4_wgs84 = "";

            public string m_proj4_gk = "";

            public string m_proj4_utm = "";

            /// <summary>
            /// Number of leading characters cut off the UTMRechtswert text before parsing. With 2,
            /// "32512345" becomes "512345"; 0 or less keeps the text whole.
            /// </summary>
            public int m_AnzahlStellenUTMZoneEnthalten;

            /// <summary>
            /// Records which of the six coordinate columns the reader has, comparing names
            /// case-insensitively through ToUpper. A null reader leaves every flag false. This
            /// constructor leaves m_Log null, so later messages are dropped.
            /// </summary>
            public GeoTrans(System.Data.Common.DbDataReader rdr)
            {
                m_Reader = rdr;
                m_Log = null;
                if (m_Reader != null)
                {
                    for (int i = 0; i < m_Reader.FieldCount; i++)
                    {
                        if (m_Reader.GetName(i).ToUpper() == "LAENGENGRAD")
                        {
                            m_LaengengradVorhanden = true;
                            continue;
                        }
                        if (m_Reader.GetName(i).ToUpper() == "BREITENGRAD")
                        {
                            m_BreitengradVorhanden = true;
                            continue;
                        }
                        if (m_Reader.GetName(i).ToUpper() == "RECHTSWERT")
                        {
                            m_RechtswertVorhanden = true;
                            continue;
                        }
                        if (m_Reader.GetName(i).ToUpper() == "HOCHWERT")
                        {
                            m_HochwertVorhanden = true;
                            continue;
                        }
                        if (m_Reader.GetName(i).ToUpper() == "UTMRECHTSWERT")
                        {
                            m_UTMRechtswertVorhanden = true;
                            continue;
                        }
                        if (m_Reader.GetName(i).ToUpper() == "UTMHOCHWERT")
                        {
                            m_UTMHochwertVorhanden = true;
                            continue;
                        }
                    }
                }
            }

            // Mit Log

            public GeoTrans(System.Data.Common.DbDataReader rdr, SYVELIO.Log log)
            {
                // Same column scan as the other constructor, but with a log that receives the
                // error messages of BestimmeLaengeBreite.
                m_Reader = rdr;
                m_Log = log;
                if (m_Reader != null)
                {
                    for (int i = 0; i < m_Reader.FieldCount; i++)
                    {
                        if (m_Reader.GetName(i).ToUpper() == "LAENGENGRAD")
                        {
                            m_LaengengradVorhanden = true;
                            continue;
                        }
                        if (m_Reader.GetName(i).ToUpper() == "BREITENGRAD")
                        {
                            m_BreitengradVorhanden = true;
                            continue;
                        }
                        if (m_Reader.GetName(i).ToUpper() == "RECHTSWERT")
                        {
                            m_RechtswertVorhanden = true;
                            continue;
                        }
                        if (m_Reader.GetName(i).ToUpper() == "HOCHWERT")
                        {
                            m_HochwertVorhanden = true;
                            continue;
                        }
                        if (m_Reader.GetName(i).ToUpper() == "UTMRECHTSWERT")
                        {
                            m_UTMRechtswertVorhanden = true;
                            continue;
                        }
                        if (m_Reader.GetName(i).ToUpper() == "UTMHOCHWERT")
                        {
                            m_UTMHochwertVorhanden = true;
                            continue;
                        }
                    }
                }
            }

            /// <summary>
            /// Fills longitude and latitude from the current row. Direct columns take precedence
            /// over Gauss-Krüger ones, and the UTM block then runs as well when both UTM columns
            /// exist, overwriting earlier results. If no column pair exists, it returns true and
            /// leaves both values unchanged.
            /// </summary>
            public bool BestimmeLaengeBreite(ref double Laengengrad, ref double Breitengrad)
            {
                if (m_Reader != null)
                {
                    try
                    {
                        // Direkt vorhandene Koordinaten
                        if (m_LaengengradVorhanden && m_BreitengradVorhanden)
                        {
                            Laengengrad = DoubleAusString(m_Reader["Laengengrad"].ToString().Trim());
                            Breitengrad = DoubleAusString(m_Reader["Breitengrad"].ToString().Trim());
                        }
                        // Gauß-Krüger-Koordinaten
                        else if (m_RechtswertVorhanden && m_HochwertVorhanden)
                        {
                            double RechtsWert = DoubleAusString(m_Reader["Rechtswert"].ToString().Trim());
                            double HochWert = DoubleAusString(m_Reader["Hochwert"].ToString().Trim());

                            // A 0/0 Gauss-Krüger pair gives 0/0 and returns at once, which also
                            // skips the UTM block.
                            if (RechtsWert == 0.0 && HochWert == 0.0)
                            {
                                Laengengrad = 0.0;
                                Breitengrad = 0.0;
                                return true;
                            }
                            else if (string.IsNullOrWhiteSpace(m_proj4_gk))
                            {
                                // Without a GK Proj4 string, diTransGK_Geo is used, taking
                                // Hochwert first and Rechtswert second.
                                if (!syvaVio.GPS.GPS.diTransGK_Geo(HochWert, RechtsWert, out Laengengrad, out Breitengrad))
                                {
                                    m_Log?.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Transformation von GK nach WGS84 mittel GPSApi fehlgeschlagen!"));
                                    return false;
                                }
                            }
                            else
                            {
                                // DotSpatial's ReprojectPoints expects interleaved x,y values and
                                // a z array, so the single point becomes xy = {Rechtswert,
                                // Hochwert} with z = 0. The results replace these values in place:
                                // xy[0] is longitude and xy[1] is latitude.
                                double[] x = { RechtsWert };
                                double[] y = { HochWert };
                                double[] z = new double[x.Length]; ;
                                double[] xy = new double[2 * x.Length];
                                
                                for (int i = 0, xyIndex = 0; i < x.Length; i++, xyIndex += 2)
                                {
                                    xy[xyIndex] = x[i];
                                    xy[xyIndex + 1] = y[i];
                                    z[i] = 0;
                                }

                                DotSpatial.Projections.ProjectionInfo pSourceGK = DotSpatial.Projections.ProjectionInfo.FromProj4String(m_proj4_gk);
                                DotSpatial.Projections.ProjectionInfo pDestWGS84 = DotSpatial.Projections.ProjectionInfo.FromProj4String(m_proj4_wgs84);

                                DotSpatial.Projections.Reproject.ReprojectPoints(xy, z, pSourceGK, pDestWGS84, 0, x.Length);

                                if (xy.Length >= 2)
                                {
                                    Laengengrad = xy[0];
                                    Breitengrad = xy[1];
                                }
                                else
                                {
                                    m_Log?.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Transformation von GK nach WGS84 mittels Proj4 fehlgeschlagen!"));
                                    return false;
                                }
                            }

                        }
                        // Ggf. zusätzlich zu GK vorhandene spezielle UTM-Koordinaten werden für Suchzwecke verwendet
                        if (m_UTMRechtswertVorhanden && m_UTMHochwertVorhanden)
                        {
                            // UTM columns require m_proj4_utm. Without it the method returns
                            // false, even if the Gauss-Krüger step already succeeded.
                            if (string.IsNullOrWhiteSpace(m_proj4_utm))
                            {
                                m_Log?.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Transformation kann nicht durchgefuehrt werden! Parameter fuer UTM fehlt!"));
                                return false;
                            }

                            // von GK-Rechts ist hier eigtentlich die North Gitterkomponente in UTM 
                            // von GK-Hoch ist hier eigentlich die East Gitterkomponente in UTM

                            string sUTMRECHTSWERT = m_Reader["UTMRechtswert"].ToString().Trim();
                            string sUTMHOCHWERT = m_Reader["UTMHochwert"].ToString().Trim();

                            double UTMRechtsWert;
                            double UTMHochWert = 0;

                            UTMHochWert = DoubleAusString(sUTMHOCHWERT);

                            // Cuts the zone digits off the UTM easting text. Example with 2: "32"
                            // gives 0, "5" is parsed whole as 5, and "32512345" gives 512345.
                            // Blank text gives 0.
                            if (m_AnzahlStellenUTMZoneEnthalten < 1)
                                UTMRechtsWert = DoubleAusString(sUTMRECHTSWERT);
                            else if (string.IsNullOrWhiteSpace(sUTMRECHTSWERT))
                                UTMRechtsWert = 0;
                            else if (sUTMRECHTSWERT.Length < m_AnzahlStellenUTMZoneEnthalten)
                                UTMRechtsWert = DoubleAusString(sUTMRECHTSWERT);
                            else if (sUTMRECHTSWERT.Length == m_AnzahlStellenUTMZoneEnthalten)
                                UTMRechtsWert = 0;
                            else
                            {
                                sUTMRECHTSWERT = sUTMRECHTSWERT.Substring(m_AnzahlStellenUTMZoneEnthalten);
                                UTMRechtsWert = DoubleAusString(sUTMRECHTSWERT);
                            }

                            // A 0/0 UTM pair gives 0/0 and returns true, replacing any result from
                            // the Gauss-Krüger step.
                            if (UTMRechtsWert == 0 && UTMHochWert == 0)
                            {
                                Laengengrad = 0.0;
                                Breitengrad = 0.0;
                                return true;
                            }
                            else if (string.IsNullOrWhiteSpace(m_proj4_wgs84))
                            {
                                if (string.IsNullOrWhiteSpace(m_proj4_gk))
                                {
                                    m_Log?.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Transformation kann nicht durchgefuehrt werden! Parameter fuer GK fehlt!"));
                                    return false;
                                }

                                double[] x = { UTMRechtsWert };
                                double[] y = { UTMHochWert };
                                double[] z = new double[x.Length]; ;
                                double[] xy = new double[2 * x.Length];

                                for (int i = 0, xyIndex = 0; i < x.Length; i++, xyIndex += 2)
                                {
                                    xy[xyIndex] = x[i];
                                    xy[xyIndex + 1] = y[i];
                                    z[i] = 0;
                                }

                                DotSpatial.Projections.ProjectionInfo sourceProj = DotSpatial.Projections.ProjectionInfo.FromProj4String(m_proj4_utm);
                                DotSpatial.Projections.ProjectionInfo destProj = DotSpatial.Projections.ProjectionInfo.FromProj4String(m_proj4_gk);

                                DotSpatial.Projections.Reproject.ReprojectPoints(xy, z, sourceProj, destProj, 0, x.Length);

                                if (xy.Length >= 2)
                                {
                                    if (!syvaVio.GPS.GPS.diTransGK_Geo(xy[1], xy[0], out Laengengrad, out Breitengrad))
                                    {
                                        m_Log?.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Transformation von GK nach WGS84 mittels GPSApi fehlgeschlagen!"));
                                        return false;
                                    }
                                }
                                else
                                {
                                    m_Log?.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Transformation von UTM nach GK mittels Proj4 fehlgeschlagen!"));
                                    return false;
                                }
                            }
                            else
                            {
                                // With a WGS84 Proj4 string, the point is projected directly from
                                // UTM to WGS84.
                                double[] x = { UTMRechtsWert };
                                double[] y = { UTMHochWert };
                                double[] z = new double[x.Length]; ;
                                double[] xy = new double[2 * x.Length];

                                for (int i = 0, xyIndex = 0; i < x.Length; i++, xyIndex += 2)
                                {
                                    xy[xyIndex] = x[i];
                                    xy[xyIndex + 1] = y[i];
                                    z[i] = 0;
                                }

                                DotSpatial.Projections.ProjectionInfo sourceProj = DotSpatial.Projections.ProjectionInfo.FromProj4String(m_proj4_utm);
                                DotSpatial.Projections.ProjectionInfo destProj = DotSpatial.Projections.ProjectionInfo.FromProj4String(m_proj4_wgs84);

                                DotSpatial.Projections.Reproject.ReprojectPoints(xy, z, sourceProj, destProj, 0, x.Length);

                                if (xy.Length >= 2)
                                {
                                    Laengengrad = xy[0];
                                    Breitengrad = xy[1];
                                }
                                else
                                {
                                    m_Log?.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Transformation von UTM nach WGS84 mittels Proj4 fehlgeschlagen!"));
                                    return false;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        m_Log?.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Transformation fehlgeschlagen! Ausnahme:\r\n\r\n{0}\r\n", ex.ToString()));
                        return false;
                    }
                }
                else
                {
                    // Without a reader no coordinates can be read, so the method logs an error and
                    // returns false.
                    m_Log?.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Transformation kann nicht durchgefuehrt werden! Keine Datenbankverbindung!"));
                    return false;
                }
                return true;
            }

            /// <summary>
            /// The outer DoubleAusString is an instance method of AppExport, and GeoTrans holds no
            /// AppExport reference. It therefore keeps its own copy with the same rules: blank or
            /// unparsable text gives 0, and null input throws.
            /// </summary>
            private double DoubleAusString(string s)
            {
                double d = 0;
                if (!string.IsNullOrEmpty(s.Trim()))
                {
                    double.TryParse(s, out d);
                }
                return d;
            }
        }
    }
}
