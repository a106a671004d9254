/*
 * Part of the main window that writes single field values, keeps the change history, runs quick
 * filters and deletions, and manages favourites and the table cache. FeldUpdate is the central
 * write path. It turns the text into an SQL literal with GibSQLFeldwert, runs the update and the
 * rule checks in one transaction on m_DB, and optionally writes history records through m_DBHist;
 * these records share one transaction Id and count up in m_NrTransaktionHist. Favourites live as
 * child nodes of the favourites root in the tree, are saved as tab-separated lines in
 * t_vwg_favoriten, and image index 2 marks the start table. Many handlers expect m_TabellenInfo,
 * m_MapFeldInfo and the open databases to be already set up.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using cvBRIDETEC;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using SYVELIO;

namespace syneVo
{
    /// <summary>
    /// Fehlende Teile des Hauptdialogs: Ereignisbehandlungen, die InitializeComponent verdrahtet, und die von den
    /// übrigen Teilen aufgerufenen Funktionen (Feld-Update, Historisierung, Schnellfilter, Favoriten, ...)
    /// </summary>
    public partial class FormHaupt : Form
    {
        #region Version

        /// <summary>
        /// Programmversion (RÜV / Rückbau-DIG): Basis- oder Vollversion
        /// </summary>
        private enum Version
        {
            Basis,
            Voll
        }

        #endregion

        #region Pfad zum Updater

        /// <summary>
        /// Pfad der Updater-Kennungsdatei im Programmordner
        /// </summary>
        public string BitteUpdaterStartenPfad
        {
            get
            {
                // The file is expected next to the program file named by Program.ProgPfad.
                return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Program.ProgPfad), "BitteUpdaterStarten.txt");
            }
        }

        #endregion

        #region Parameterversion

        /// <summary>
        /// Prüft die Version der Parameter-Datenbank ('Parameter > Version' in T_Allgemeine_Parameter) gegen die
        /// Version des Programms.
        /// </summary>
        private bool ParameterVersionProgrammPruefen()
        {
            // Returns true only when the stored version equals m_ParameterVersionProgramm; a
            // version that cannot be read or parsed and any newer or older version return false
            // with a message. For example, a stored " 12 " against program version 13 counts as
            // older.
            string sVersion = "";
            if (!GibParAllg("Parameter > Version", ref sVersion, false))
            {
                MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Die Version der Parameter-Datenbank konnte nicht gelesen werden!"));
                return false;
            }
            int nVersion;
            if (!int.TryParse(sVersion.Trim(), out nVersion))
            {
                MeldungsFenster.Zeigen(string.Format(m_Dol.Ueb("UDV", "Ungültige Version der Parameter-Datenbank: '{0}'"), sVersion));
                return false;
            }
            if (nVersion == m_ParameterVersionProgramm)
            {
                return true;
            }
            if (nVersion > m_ParameterVersionProgramm)
            {
                MeldungsFenster.Zeigen(string.Format(m_Dol.Ueb("UDV", "Die Parameter-Datenbank (Version {0}) ist neuer als das Programm (Version {1})!"), nVersion, m_ParameterVersionProgramm));
            }
            else
            {
                MeldungsFenster.Zeigen(string.Format(m_Dol.Ueb("UDV", "Die Parameter-Datenbank (Version {0}) ist älter als das Programm (Version {1})!"), nVersion, m_ParameterVersionProgramm));
            }
            return false;
        }

        #endregion

        #region Feldwerte

        /// <summary>
        /// Bereitet einen Feldwert entsprechend Datentyp und DBMS als SQL-Ausdruck auf. Ein leerer Wert wird NULL.
        /// </summary>
        public bool GibSQLFeldwert(ref string FeldWert, DBMS dbms, string FeldTyp)
        {
            // Empty text always becomes an unquoted NULL, whatever the type.
            if (string.IsNullOrEmpty(FeldWert))
            {
                FeldWert = "NULL";
                return true;
            }
            switch (FeldTyp)
            {
                case "Boolean":
                    // Accepted as true: ja, the translated "ja", true, wahr, 1 and -1, ignoring
                    // case and surrounding spaces; anything else, such as "nein" or "2", gives 0.
                    FeldWert = Regex.IsMatch(FeldWert.Trim(), @"^(ja|" + Regex.Escape(m_Dol.Ueb("UDV", "ja")) + @"|true|wahr|1|-1)$", RegexOptions.IgnoreCase) ? "1" : "0";
                    if (dbms == DBMS.Postgres)
                    {
                        FeldWert = "'" + FeldWert + "'";
                    }
                    return true;

                case "DateTime":
                    // The fixed form dd.MM.yyyy is tried first, so "03.04.2024" always means 3
                    // April, even under a culture that would read it as 4 March.
                    DateTime datum;
                    // Die Historisierung übergibt das Datum fest als dd.MM.yyyy, Grid, Eigenschaftsfenster und Kalender in der
                    // aktuellen Kultur (ToShortDateString)
                    if (!DateTime.TryParseExact(FeldWert, "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out datum)
                        && !DateTime.TryParse(FeldWert, CultureInfo.CurrentCulture, DateTimeStyles.None, out datum)
                        && !DateTime.TryParse(FeldWert, CultureInfo.InvariantCulture, DateTimeStyles.None, out datum))
                    {
                        MeldungsFenster.Zeigen(string.Format(m_Dol.Ueb("UDV", "Konnte {0} nicht als Datum interpretieren"), FeldWert));
                        return false;
                    }
                    // Example for 3 April 2024: Jet and Access get CDATE('2024-04-03 00:00:00'),
                    // SQLite '2024-04-03 00:00:00', SQL Server CONVERT(DATETIME,'2024-04-03
                    // 00:00:00',120), and MySQL, Oracle and Postgres fall into to_date with the
                    // day first.
                    switch (dbms)
                    {
                        case DBMS.Jet:
                        case DBMS.MSAccess:
                            FeldWert = "CDATE('" + datum.ToString("yyyy-MM-dd HH:mm:ss") + "')";
                            break;
                        case DBMS.SQLite:
                            FeldWert = "'" + datum.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                            break;
                        case DBMS.SQLServer:
                            FeldWert = "CONVERT(DATETIME,'" + datum.ToString("yyyy-MM-dd HH:mm:ss") + "',120)";
                            break;
                        default:
                            FeldWert = "to_date('" + datum.ToString("dd.MM.yyyy HH:mm:ss") + "', 'DD.MM.YYYY HH24:MI:SS')";
                            break;
                    }
                    return true;

                case "Guid":
                    FeldWert = Allgemein.SQLGuidListe(FeldWert);
                    return true;

                case "Int16":
                case "Int32":
                case "Int64":
                case "Byte":
                case "Double":
                case "Single":
                case "Decimal":
                    // A comma is treated as the decimal separator: "1,5" becomes 1.5, but
                    // "1.234,5" becomes "1.234.5" and is rejected. Every numeric type, integer
                    // ones included, is checked as a floating-point number.
                    string zahl = FeldWert.Trim().Replace(",", ".");
                    double dummy;
                    if (!double.TryParse(zahl, NumberStyles.Float, CultureInfo.InvariantCulture, out dummy))
                    {
                        MeldungsFenster.Zeigen(string.Format(m_Dol.Ueb("UDV", "'{0}' ist keine Zahl!"), FeldWert));
                        return false;
                    }
                    FeldWert = zahl;
                    return true;

                case "Byte[]":
                    // Hyphens are removed from the hex text: "0A-FF" becomes x'0AFF' for SQLite
                    // and '\X0AFF' for every other DBMS.
                    FeldWert = (dbms == DBMS.SQLite) ? "x'" + FeldWert.Replace("-", string.Empty) + "'" : "'\\X" + FeldWert.Replace("-", string.Empty) + "'";
                    return true;

                default:
                    // Every other type is escaped and quoted as text.
                    FeldWert = "'" + Erweiterungen.AlsTextFuerSql(FeldWert) + "'";
                    return true;
            }
        }

        /// <summary>
        /// Sucht die Feldinfo zu einem Spaltennamen (Alias oder Feldname)
        /// </summary>
        private FeldInfo GibFeldInfoZuAlias(string FeldAlias)
        {
            // The alias is first tried as a direct key; only then are all entries scanned for a
            // matching FeldAlias or Name. Null means unknown.
            if (string.IsNullOrEmpty(FeldAlias)) return null;
            FeldInfo fi = m_MapFeldInfo[FeldAlias] as FeldInfo;
            if (fi != null) return fi;
            return m_MapFeldInfo.Values.Cast<FeldInfo>().FirstOrDefault(f => f.FeldAlias == FeldAlias || f.Name == FeldAlias);
        }

        /// <summary>
        /// Schlüsselwert für eine WHERE-Klausel aufbereiten (Texte in Hochkommata, Guids als Guid-Liste)
        /// </summary>
        private string SchluesselWertFuerSql(string SchluesselFeldWert)
        {
            if (string.IsNullOrEmpty(SchluesselFeldWert)) return SchluesselFeldWert;
            // Quotes are added only when the value does not already start with one, so calling
            // this twice does no harm; FeldUpdate relies on that, because it passes an already
            // prepared key on to HoleFeldWert. Example: A1 becomes 'A1', and 'A1' stays unchanged.
            // Numeric keys are passed through as they are.
            if (Regex.IsMatch(m_TabellenInfo.SchluesselFeld_Typ, "String|Object|Uri", RegexOptions.IgnoreCase))
            {
                if (SchluesselFeldWert.Substring(0, 1) != "'")
                    SchluesselFeldWert = "'" + Erweiterungen.AlsTextFuerSql(SchluesselFeldWert) + "'";
            }
            else if (Regex.IsMatch(m_TabellenInfo.SchluesselFeld_Typ, "Guid", RegexOptions.IgnoreCase))
            {
                SchluesselFeldWert = Allgemein.SQLGuidListe(SchluesselFeldWert);
            }
            return SchluesselFeldWert;
        }

        /// <summary>
        /// Prüft einen Feldwert vor dem Speichern: Pflichtfeld, Datentyp und das Validierungs-SQL des Feldes
        /// (liefert es keine Zeile, ist der Wert ungültig und Valid_Meldung wird angezeigt).
        /// </summary>
        private bool FeldWertValidieren(string FeldAlias, string FeldWert)
        {
            FeldInfo fi = GibFeldInfoZuAlias(FeldAlias);
            // Fields without a FeldInfo are not checked and always count as valid.
            if (fi == null) return true;

            if (fi.nichtLeer && string.IsNullOrWhiteSpace(FeldWert))
            {
                MeldungsFenster.Zeigen(string.Format(m_Dol.Ueb("UDV", "Das Feld '{0}' darf nicht leer sein!"), fi.Name));
                return false;
            }

            // The conversion only checks the type and shows its own message on failure; the
            // converted value is not used further.
            if (!string.IsNullOrWhiteSpace(FeldWert))
            {
                string wertSql = FeldWert;
                if (!GibSQLFeldwert(ref wertSql, m_DBMS, fi.FeldTyp))
                {
                    return false;
                }
            }

            if (string.IsNullOrWhiteSpace(fi.Valid_SQL)) return true;

            // ^FeldWert is replaced by the escaped value without quotes, so the validation SQL
            // must put the quotes around the placeholder itself.
            string sql = fi.Valid_SQL.Replace("^FeldWert", Erweiterungen.AlsTextFuerSql(FeldWert ?? ""));
            sql = PlatzhalterErsetzen(sql);
            // If the query itself fails, the value counts as invalid, with no message added here.
            if (!m_DB.SQLAbfrage(sql))
            {
                return false;
            }
            // Any returned row makes the value valid; the content of the row does not matter.
            bool gueltig = m_DB.Reader.Read();
            m_DB.Reader.Close();
            if (!gueltig)
            {
                string meldung = string.IsNullOrWhiteSpace(fi.Valid_Meldung) ? string.Format(m_Dol.Ueb("UDV", "Ungültiger Wert für '{0}'!"), fi.Name) : m_Dol.Ueb("UDV", fi.Valid_Meldung);
                MeldungsFenster.Zeigen(meldung);
            }
            return gueltig;
        }

        /// <summary>
        /// Schreibt einen Feldwert des aktuellen Datensatzes in die Datenquelle (mit Prüfvorschriften und ggf.
        /// Historisierung).
        /// </summary>
        /// <param name="FeldAlias">Spaltenname (Alias oder Feldname)</param>
        /// <param name="FeldWert">neuer Wert als Text, leer = NULL</param>
        /// <param name="SchluesselFeldWert">Schlüsselwert des Datensatzes</param>
        /// <param name="fgHistorisieren">Änderung historisieren, falls die Tabelle historisiert wird</param>
        /// <param name="warnungUnterdruecken">Warnungen der Prüfvorschriften unterdrücken</param>
        /// <param name="kontext">Kontext der Prüfvorschriften</param>
        public bool FeldUpdate(string FeldAlias, string FeldWert, string SchluesselFeldWert, bool fgHistorisieren, bool warnungUnterdruecken = false, Kontext kontext = null)
        {
            FeldInfo fi = GibFeldInfoZuAlias(FeldAlias);
            string FeldName = "";
            // A field name that cannot be resolved stops the update before any transaction is
            // started.
            if (!FeldNameAusAlias(FeldAlias, ref FeldName))
            {
                MeldungsFenster.Zeigen(string.Format(m_Dol.Ueb("UDV", "Feld '{0}' nicht gefunden!"), FeldAlias));
                return false;
            }
            // Without a FeldInfo the value is treated as text.
            string FeldTyp = fi != null ? fi.FeldTyp : "String";

            string sWert = FeldWert;
            if (!GibSQLFeldwert(ref sWert, m_DBMS, FeldTyp))
            {
                return false;
            }

            SchluesselFeldWert = SchluesselWertFuerSql(SchluesselFeldWert);

            // History is written only when the caller asks for it and the table has history
            // switched on.
            bool fgHist = fgHistorisieren && m_TabellenInfo.Historisierung_aktiv;
            string HistorisierungSql = "";

            // From here on, every return with false has to abort this transaction first.
            m_DB.TransaktionBeginnen();

            if (fgHist)
            {
                // The transaction Id is the GUID as 32 upper-case hex digits without braces or
                // hyphens; every history record of this update carries it.
                m_IdTransaktionHist = Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "").Replace("-", "");
                // Ist das Feld noch nicht historisiert, zuerst den Ur-Wert ablegen
                if (!PruefeHistorisierung(m_TabellenInfo.Tabelle_Historisierung, m_TabellenInfo.DatenQuelle, m_TabellenInfo.Tabelle, FeldAlias, SchluesselFeldWert))
                {
                    string sFeldWert = "";
                    // If the field has no history yet and the record exists, its current value is
                    // stored as "Initialisierung" in a history transaction of its own that is
                    // committed at once. A failed insert is rolled back, and the update goes on
                    // without it.
                    if (HoleFeldWert(ref sFeldWert, FeldAlias, SchluesselFeldWert))
                    {
                        // The counter numbers the records of one transaction: starting from 0, the
                        // initial record gets 1 and the update record 2; when the field already
                        // has history, the update record gets 1.
                        m_NrTransaktionHist++;
                        string sVersion = GibHistorisierungsSQL(m_TabellenInfo.DatenQuelle, m_TabellenInfo.Tabelle, m_TabellenInfo.Id, FeldName, FeldAlias,
                            sFeldWert, FeldTyp, SchluesselFeldWert, m_TabellenInfo.Bezeichner + ": " + m_TabellenInfo.BezeichnerWert, "Initialisierung", "automatisch");
                        if (string.IsNullOrWhiteSpace(sVersion))
                        {
                            m_DB.TransaktionAbbrechen();
                            MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Historisierungs SQL fehlerhaft!"));
                            return false;
                        }
                        m_DBHist.TransaktionBeginnen();
                        if (!m_DBHist.SQLAktion(sVersion))
                        {
                            m_DBHist.TransaktionAbbrechen();
                        }
                        else
                        {
                            m_DBHist.TransaktionBeenden();
                        }
                    }
                }
                m_NrTransaktionHist++;
                // The update record is built now with the raw new text but is executed only after
                // the update and the rule checks have succeeded. An empty result, for example when
                // the table has no history table, aborts the whole update.
                HistorisierungSql = GibHistorisierungsSQL(m_TabellenInfo.DatenQuelle, m_TabellenInfo.Tabelle, m_TabellenInfo.Id, FeldName, FeldAlias,
                    FeldWert, FeldTyp, SchluesselFeldWert, m_TabellenInfo.Bezeichner + ": " + m_TabellenInfo.BezeichnerWert, "Aktualisierung", "manuell");
                if (string.IsNullOrWhiteSpace(HistorisierungSql))
                {
                    m_DB.TransaktionAbbrechen();
                    MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Historisierungs SQL fehlerhaft!"));
                    return false;
                }
                m_SchluesselFeldWertHist = SchluesselFeldWert;
            }

            string sql;
            if (fi != null && !string.IsNullOrWhiteSpace(fi.Update_SQL))
            {
                // Feldeigenes Update-SQL mit Platzhaltern ^FeldWert und ^Id
                sql = fi.Update_SQL.Replace("^FeldWert", sWert);
                // The pattern also takes quotes around ^Id, so "'^Id'" becomes 'A1' and not
                // ''A1'', because the key is already quoted. A null key becomes NULL.
                sql = Regex.Replace(sql, "'?\\^Id'?", SchluesselFeldWert ?? "NULL");
                sql = PlatzhalterErsetzen(sql);
            }
            else
            {
                // Example: UPDATE T SET F = 'x' WHERE ID = 'A1'; with an empty key the condition
                // becomes IS NULL.
                sql = string.Format("UPDATE {0} SET {1} = {2} WHERE {3} {4}",
                    m_TabellenInfo.TabelleMitTrenner,
                    FeldNameMitTrenner(FeldName),
                    sWert,
                    m_TabellenInfo.SchluesselFeldMitTrenner,
                    string.IsNullOrEmpty(SchluesselFeldWert) ? "IS NULL" : "= " + SchluesselFeldWert);
            }

            // With UpdateMehrereSQLs the text is split at lines that contain only "#", and each
            // part is run on its own. Any failure rolls back all parts, and each successful part
            // is audited.
            foreach (string einzelSql in (fi != null && fi.UpdateMehrereSQLs) ? Regex.Split(sql, @"^\s*#\s*$", RegexOptions.Multiline) : new[] { sql })
            {
                if (string.IsNullOrWhiteSpace(einzelSql)) continue;
                if (!m_DB.SQLAktion(einzelSql))
                {
                    m_DB.TransaktionAbbrechen();
                    return false;
                }
                UDV_Auditing(einzelSql, m_TabellenInfo);
            }

            // Prüfvorschriften
            if (!SachdatenPruefen(DBAktion.Update, SchluesselFeldWert, warnungUnterdruecken, kontext))
            {
                // The rule checks run inside the open transaction, so a rejected change is rolled
                // back completely.
                m_DB.TransaktionAbbrechen();
                return false;
            }

            if (fgHist)
            {
                // The update record is written before the main transaction is committed; if it
                // fails, both transactions are rolled back and the history state is reset.
                m_DBHist.TransaktionBeginnen();
                if (!m_DBHist.SQLAktion(HistorisierungSql))
                {
                    m_SchluesselFeldWertHist = "";
                    m_IdTransaktionHist = "";
                    m_NrTransaktionHist = 0;
                    m_DBHist.TransaktionAbbrechen();
                    m_DB.TransaktionAbbrechen();
                    MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Historisierung fehlgeschlagen!"));
                    return false;
                }
            }

            // The main data is committed first and the history transaction right after it.
            m_DB.TransaktionBeenden();

            if (fgHist)
            {
                m_DBHist.TransaktionBeenden();
                if (!string.IsNullOrWhiteSpace(m_TabellenInfo.SonderfunktionenNachHistorisierung))
                {
                    SonderfunktionenAusfuehren(m_TabellenInfo.SonderfunktionenNachHistorisierung);
                }
                m_SchluesselFeldWertHist = "";
                m_IdTransaktionHist = "";
                m_NrTransaktionHist = 0;
            }

            // Tabelle aus dem Zwischenspeicher nehmen, damit sie neu gelesen wird
            m_tabellenCache.Remove(m_TabellenInfo.Id);
            // Returning true means the value was saved; the grid itself is not refreshed here.
            return true;
        }

        /// <summary>
        /// Liest den gespeicherten Wert eines Feldes des Datensatzes mit dem Schlüsselwert.
        /// </summary>
        private bool HoleFeldWert(ref string FeldWert, string FeldAlias, string SchluesselFeldWert)
        {
            string FeldName = "";
            if (!FeldNameAusAlias(FeldAlias, ref FeldName)) return false;

            // The key goes through SchluesselWertFuerSql again; this is harmless for keys that are
            // already quoted.
            string sql = string.Format("SELECT {0} FROM {1} WHERE {2} {3}",
                FeldNameMitTrenner(FeldName),
                m_TabellenInfo.TabelleMitTrenner,
                m_TabellenInfo.SchluesselFeldMitTrenner,
                string.IsNullOrEmpty(SchluesselFeldWert) ? "IS NULL" : "= " + SchluesselWertFuerSql(SchluesselFeldWert));
            if (!m_DB.SQLAbfrage(sql)) return false;
            bool gefunden = m_DB.Reader.Read();
            if (gefunden)
            {
                // NULL in the database is returned as an empty string, so NULL and empty text look
                // the same to the caller.
                FeldWert = m_DB.Reader.IsDBNull(0) ? "" : m_DB.Reader[0].ToString();
            }
            m_DB.Reader.Close();
            // False when no row exists, and FeldUpdate then writes no initial record.
            return gefunden;
        }

        #endregion

        #region Historisierung

        /// <summary>
        /// Erzeugt das INSERT in die Historisierungstabelle der aktuellen Tabelle.
        /// </summary>
        public string GibHistorisierungsSQL(string Datenquelle, string Tabelle, string TabellenId, string FeldName, string FeldAlias, string FeldWert,
            string FeldTyp, string SchluesselWert, string Bezeichner, string Aktion, string Art)
        {
            // Without a history table an empty string is returned, and every caller treats that as
            // an error.
            if (m_TabellenInfo == null || string.IsNullOrWhiteSpace(m_TabellenInfo.Tabelle_Historisierung)) return "";

            string sDatenquelle = Datenquelle;
            string sTabelle = Tabelle;
            string sTabellenId = TabellenId;
            string sFeld = FeldName;
            string sFeldAlias = FeldAlias;
            string sWert = FeldWert;
            string sBezeichner = Bezeichner;
            string sAktion = Aktion;
            string sArt = Art;
            // The date is written as dd.MM.yyyy, which is the first format GibSQLFeldwert tries,
            // so the value is read back the same way under any culture.
            string sDatum = DateTime.Now.ToString("dd.MM.yyyy");
            // The time stays text; with m_fgHistMitMillisec it gets four fractional digits, e.g.
            // 14:03:07.1234.
            string sUhrzeit = m_fgHistMitMillisec ? DateTime.Now.ToString("HH:mm:ss.ffff") : DateTime.Now.ToString("HH:mm:ss");
            string sBenutzer = string.IsNullOrEmpty(m_AngemeldeterAnwender) ? Environment.UserName : m_AngemeldeterAnwender;
            string sIdTransaktion = m_IdTransaktionHist;
            // Quotes added by SchluesselWertFuerSql are removed again, so 'A1' is stored as A1.
            string sId = (SchluesselWert ?? "").Trim('\'');

            // Each value is converted for the DBMS of the history database, not for that of the
            // data; empty parts become NULL.
            if (!GibSQLFeldwert(ref sDatenquelle, m_DBMSHist, "String")) return "";
            if (!GibSQLFeldwert(ref sTabelle, m_DBMSHist, "String")) return "";
            if (!GibSQLFeldwert(ref sTabellenId, m_DBMSHist, "String")) return "";
            if (!GibSQLFeldwert(ref sFeld, m_DBMSHist, "String")) return "";
            if (!GibSQLFeldwert(ref sFeldAlias, m_DBMSHist, "String")) return "";
            if (!GibSQLFeldwert(ref sWert, m_DBMSHist, "String")) return "";
            if (!GibSQLFeldwert(ref sBezeichner, m_DBMSHist, "String")) return "";
            if (!GibSQLFeldwert(ref sAktion, m_DBMSHist, "String")) return "";
            if (!GibSQLFeldwert(ref sArt, m_DBMSHist, "String")) return "";
            if (!GibSQLFeldwert(ref sDatum, m_DBMSHist, "DateTime")) return "";
            if (!GibSQLFeldwert(ref sUhrzeit, m_DBMSHist, "String")) return "";
            if (!GibSQLFeldwert(ref sBenutzer, m_DBMSHist, "String")) return "";
            if (!GibSQLFeldwert(ref sIdTransaktion, m_DBMSHist, "String")) return "";
            if (!GibSQLFeldwert(ref sId, m_DBMSHist, "String")) return "";

            // NR_TRANSAKTION is inserted as a plain number; every other value is already an SQL
            // literal.
            string sql = string.Format(@"
INSERT INTO {0} (`DATENQUELLE`,`TABELLE`,`ID_UDV_TABELLE`,`ID_DATENSATZ`,`BEZEICHNER_DATENSATZ`,`FELD`,`FELD_ALIAS`,`WERT`,`AKTION`,`ART`,`DATUM`,`UHRZEIT`,`BENUTZER`,`ID_TRANSAKTION`,`NR_TRANSAKTION`)
VALUES ({1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12},{13},{14},{15})",
                m_TabellenInfo.Tabelle_Historisierung, sDatenquelle, sTabelle, sTabellenId, sId, sBezeichner, sFeld, sFeldAlias, sWert, sAktion, sArt,
                sDatum, sUhrzeit, sBenutzer, sIdTransaktion, m_NrTransaktionHist);
            // Backticks suit Jet and Access; every other DBMS gets standard double-quoted
            // identifiers.
            if (m_DBMSHist != DBMS.Jet && m_DBMSHist != DBMS.MSAccess)
            {
                sql = sql.Replace("`", "\"");
            }
            return sql;
        }

        /// <summary>
        /// Prüft, ob es in der Historisierungstabelle schon einen Eintrag für Feld und Datensatz gibt.
        /// </summary>
        private bool PruefeHistorisierung(string TabelleHistorisierung, string Datenquelle, string Tabelle, string FeldAlias, string SchluesselWert)
        {
            string FeldName = FeldAlias;
            // FeldName starts out as the alias, so the alias is used when it cannot be resolved.
            FeldNameAusAlias(FeldAlias, ref FeldName);
            string sql = string.Format("SELECT COUNT(*) FROM {0} WHERE `DATENQUELLE` = '{1}' AND `TABELLE` = '{2}' AND `FELD` = '{3}' AND `ID_DATENSATZ` = '{4}'",
                TabelleHistorisierung, Erweiterungen.AlsTextFuerSql(Datenquelle), Erweiterungen.AlsTextFuerSql(Tabelle), Erweiterungen.AlsTextFuerSql(FeldName),
                Erweiterungen.AlsTextFuerSql((SchluesselWert ?? "").Trim('\'')));
            if (m_DBMSHist != DBMS.Jet && m_DBMSHist != DBMS.MSAccess)
            {
                sql = sql.Replace("`", "\"");
            }
            // A failed query counts as "no history yet", so FeldUpdate then writes an initial
            // record.
            if (!m_DBHist.SQLAbfrage(sql)) return false;
            bool vorhanden = m_DBHist.Reader.Read() && Convert.ToInt64(m_DBHist.Reader[0]) > 0;
            m_DBHist.Reader.Close();
            return vorhanden;
        }

        #endregion

        #region Auswahl im Datagrid

        /// <summary>
        /// Schlüsselwerte der ausgewählten Zeilen, mit Trenner verbunden (für DataGridFuellen/DataGridSelektieren)
        /// </summary>
        private string DataGridSchluesselWerteSelektiert()
        {
            if (m_TabellenInfo == null || string.IsNullOrEmpty(m_TabellenInfo.SchluesselFeld)) return "";
            FeldInfo schluesselfeldInfo = m_MapFeldInfo[m_TabellenInfo.SchluesselFeld] as FeldInfo;
            if (schluesselfeldInfo == null) return "";

            // The key column is found by the display name of the key field; if it is not shown,
            // the result is empty.
            DataGridViewColumn spalte = dataGridView1.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.HeaderText == schluesselfeldInfo.Name);
            if (spalte == null) return "";

            // The HashSet merges fully selected rows with the rows of single selected cells, so
            // each row counts only once.
            var zeilen = new HashSet<DataGridViewRow>(dataGridView1.SelectedRows.Cast<DataGridViewRow>());
            foreach (DataGridViewCell zelle in dataGridView1.SelectedCells)
            {
                zeilen.Add(zelle.OwningRow);
            }
            // Without any selection the current row is used.
            if (zeilen.Count == 0 && dataGridView1.CurrentRow != null)
            {
                zeilen.Add(dataGridView1.CurrentRow);
            }
            // Keys are joined in row order, and the new-row placeholder is skipped. Example: rows
            // 3 and 1 with keys B and A give A, Trenner, B.
            return string.Join(Trenner, zeilen.Where(z => !z.IsNewRow).OrderBy(z => z.Index).Select(z => Convert.ToString(z.Cells[spalte.Index].Value)));
        }

        /// <summary>
        /// Setzt den Fokus auf die nächste Zeile (nach unten/oben), deren Wert in der aktuellen Spalte dem der
        /// aktuellen Zelle gleicht. Startzeile -1: ab der aktuellen Zeile.
        /// </summary>
        private void NaechstenGleichenWertFokussieren(Suchrichtung richtung, int startZeile)
        {
            DataGridViewCell zelle = dataGridView1.CurrentCell;
            if (zelle == null) return;

            // Values are compared as displayed text, so equal formatting counts as equal.
            string wert = Convert.ToString(zelle.FormattedValue);
            int spalte = zelle.ColumnIndex;
            int zeile = startZeile < 0 ? zelle.RowIndex : startZeile;
            int schritt = richtung == Suchrichtung.NachUnten ? 1 : -1;

            // The search starts one row beyond the starting row and stops at the first or last row
            // without wrapping around; if nothing is found, a beep is played.
            for (int i = zeile + schritt; i >= 0 && i < dataGridView1.RowCount; i += schritt)
            {
                if (dataGridView1.Rows[i].IsNewRow) continue;
                if (Convert.ToString(dataGridView1.Rows[i].Cells[spalte].FormattedValue) == wert)
                {
                    dataGridView1.CurrentCell = dataGridView1.Rows[i].Cells[spalte];
                    return;
                }
            }
            System.Media.SystemSounds.Beep.Play();
        }

        #endregion

        #region Schnellfilter

        private void bnFilterAuswahl_Click(object sender, EventArgs e)
        {
            bool negativ = false;
            if (sender is ToolStripItem item && item.Tag != null)
            {
                // A Tag of "True" makes the filter negative; a Tag that cannot be parsed leaves it
                // positive.
                bool.TryParse(item.Tag.ToString(), out negativ);
            }
            SetzeSchnellfilter(negativ);
        }

        /// <summary>
        /// Filtert die Tabelle nach dem Wert der aktuellen Zelle (negativ: ungleich dem Wert) und ergänzt die
        /// Bedingung zum Filter der Tabelle.
        /// </summary>
        private void SetzeSchnellfilter(bool negativ)
        {
            // Without a context-menu position stored in m_DataGrid.Tag, the current cell is used.
            DataGridViewCell zelle = dataGridView1.CurrentCell;
            // Aus dem Kontextmenü: die Zelle unter der Maus
            if (m_DataGrid.Tag is DataGridViewCellMouseEventArgs mausInfo && mausInfo.RowIndex >= 0 && mausInfo.ColumnIndex >= 0 && mausInfo.RowIndex < m_DataGrid.RowCount)
            {
                zelle = m_DataGrid.Rows[mausInfo.RowIndex].Cells[mausInfo.ColumnIndex];
            }
            if (zelle == null || m_TabellenInfo == null) return;

            // The displayed value is used, so the condition compares text as shown in the grid.
            string wert = Convert.ToString(zelle.FormattedValue);
            var bedingung = new FilterBedingung
            {
                FeldName = zelle.OwningColumn.HeaderText,
                Operator = string.IsNullOrEmpty(wert) ? (negativ ? "ist nicht leer" : "ist leer") : (negativ ? "ungleich" : "gleich"),
                Wert = wert
            };

            FilterDefinition fd;
            // An inactive definition is first cleared of its predefined filter and its conditions,
            // so the quick filter does not bring old conditions back; an active one keeps them and
            // gets the new condition added.
            if (m_MapFilterDefinitionen.ContainsKey(m_TabellenInfo.Id))
            {
                fd = (FilterDefinition)m_MapFilterDefinitionen[m_TabellenInfo.Id];
                if (!fd.m_aktiv)
                {
                    fd.m_FilterVordefId = "";
                    fd.m_FilterBedingungen.Clear();
                    fd.m_aktiv = true;
                }
                fd.m_FilterBedingungen.Add(bedingung);
            }
            else
            {
                fd = new FilterDefinition { m_aktiv = true, m_TabellenId = m_TabellenInfo.Id };
                fd.m_FilterBedingungen.Add(bedingung);
                m_MapFilterDefinitionen[m_TabellenInfo.Id] = fd;
            }

            // The grid is refilled with the filter that now applies.
            DataGridFuellen("", false);
        }

        #endregion

        #region Datensätze löschen

        private void bnLoeschen_Click(object sender, EventArgs e)
        {
            // Deleting works only in write mode.
            if (m_ModusAktuell != Modus.Schreiben) return;

            string schluesselWerte = DataGridSchluesselWerteSelektiert();
            // Empty entries are dropped, so the count is the number of selected keys.
            int anzahl = schluesselWerte.Split(new[] { Trenner }, StringSplitOptions.RemoveEmptyEntries).Length;
            if (anzahl == 0) return;

            // The default button is No, so pressing Enter by accident deletes nothing.
            if (MessageBox.Show(string.Format(m_Dol.Ueb("UDV", "Sollen {0} Datensätze gelöscht werden?"), anzahl), m_Dol.Ueb("UDV", "Löschen"),
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }

            // Schlüssel für die IN-Liste aufbereiten
            string[] schluessel = schluesselWerte.Split(new[] { Trenner }, StringSplitOptions.RemoveEmptyEntries)
                .Select(w => Regex.IsMatch(m_TabellenInfo.SchluesselFeld_Typ, "String|Object|Uri", RegexOptions.IgnoreCase) ? Allgemein.SQLStringListe(w)
                    : Regex.IsMatch(m_TabellenInfo.SchluesselFeld_Typ, "Guid", RegexOptions.IgnoreCase) ? Allgemein.SQLGuidListe(w) : w)
                .ToArray();

            // Löschanweisungen der Tabelle und ihrer abhängigen Tabellen sammeln (m_LoeInfoFeld)
            var archiv = new List<DatensaetzeArchiv>();
            // Before this step, each key is formatted for an IN list by the type of the key field:
            // text as a string list, Guid as a Guid list, anything else unchanged.
            // DatensaetzeLoeschen collects the statements and archive entries; if it returns
            // false, nothing is deleted.
            if (!DatensaetzeLoeschen(1, m_TabellenInfo.Id, schluessel, ref archiv)) return;
            // With history active, the main table's keys are also archived.
            if (m_TabellenInfo.Historisierung_aktiv)
            {
                var da = new DatensaetzeArchiv { m_TabInfo = m_TabellenInfo };
                da.m_Schluessel.AddRange(schluessel);
                archiv.Add(da);
            }

            // Zuerst die tiefsten Stufen löschen
            m_DB.TransaktionBeginnen();
            // Sorting by level in descending order deletes dependent rows before the rows they
            // refer to; the first failure rolls everything back.
            foreach (LoeInfo loeInfo in m_LoeInfoFeld.OrderByDescending(l => l.Stufe))
            {
                if (!m_DB.SQLAktion(loeInfo.SQL))
                {
                    m_DB.TransaktionAbbrechen();
                    return;
                }
                UDV_Auditing(loeInfo.SQL, m_TabellenInfo);
            }
            m_DB.TransaktionBeenden();

            // Archiving runs only after the deletion has been committed.
            foreach (DatensaetzeArchiv da in archiv)
            {
                ArchivierungDurchfuehren(da);
            }

            m_tabellenCache.Remove(m_TabellenInfo.Id);
            DataGridFuellen("", true);
        }

        #endregion

        #region Schließen

        /// <summary>
        /// Speichert Lage und Einstellungen des Fensters, die Favoriten und schließt die Datenbanken.
        /// </summary>
        private void UDVSchliessen(CloseReason grund)
        {
            // Errors while saving settings are only logged, so that closing the window always goes
            // on.
            try
            {
                // Nur mit offener Verbindung: schlug schon das Öffnen der Parameter-Datenbank fehl (gemeldet), gibt es nichts zu speichern
                if (m_DBParaKunde != null && m_DBParaKunde.Verbindung != null && m_DBParaKunde.Verbindung.State == System.Data.ConnectionState.Open)
                {
                    DiensteAllgemein.FormPositionSchreiben(this, m_DBParaKunde);
                    DiensteAllgemein.FormParaSchreiben(this, m_DBParaKunde, "splitContainer1.SplitterDistance", splitContainer1.SplitterPosition.ToString());
                    DiensteAllgemein.FormParaSchreiben(this, m_DBParaKunde, "splitContainer2.SplitterDistance", splitContainer2.SplitterPosition.ToString());
                    DiensteAllgemein.FormParaSchreiben(this, m_DBParaKunde, "splitContainer3.SplitterDistance", splitContainer3.SplitterPosition.ToString());
                    DiensteAllgemein.FormParaSchreiben(this, m_DBParaKunde, "splitContainerFavoriten.SplitterDistance", splitContainerFavoriten.SplitterPosition.ToString());
                    foreach (var ausrichtung in m_Spaltenkopfausrichtungen)
                    {
                        DiensteAllgemein.FormParaSchreiben(this, m_DBParaKunde, string.Format("Spaltenkopfausrichtung {0}", ausrichtung.Key), ausrichtung.Value.ToString());
                    }
                    FavoritenSpeichern();
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Einstellungen konnten nicht gespeichert werden", ex);
            }

            // The link to other instances is ended separately, so a failure there does not stop
            // the databases from being closed.
            try
            {
                _mittlerVerknuepfterUdvInstanzen?.CancelAsync();
                _subscriberSocket?.Dispose();
                _publisherSocket?.Dispose();
            }
            catch (Exception ex)
            {
                _logger.Error("Verbindung zu verknüpften Instanzen konnte nicht beendet werden", ex);
            }

            // The databases are closed on every path, including after failures logged above.
            m_DB?.Schliessen();
            m_DBHist?.Schliessen();
            m_DBParaKunde?.Schliessen();
            m_DBPara?.Schliessen();
        }

        #endregion

        #region Statusleiste

        private void StatusStripItems_MouseHover(object sender, EventArgs e)
        {
            var item = sender as ToolStripItem;
            if (item == null || item.Tag == null) return;

            // A string array in the Tag is shown as several lines.
            string text = item.Tag is string[] teile ? string.Join(Environment.NewLine, teile) : item.Tag.ToString();
            if (string.IsNullOrEmpty(text)) return;

            Point position = statusStrip1.PointToClient(Cursor.Position);
            // The tooltip is moved up by 20 pixels plus 15 per line, so three lines appear 65
            // pixels above the cursor.
            _toolTipStatusStripItems.Show(text, statusStrip1, position.X, position.Y - 20 - 15 * text.Split('\n').Length);
        }

        private void StatusStripItems_MouseLeave(object sender, EventArgs e)
        {
            _toolTipStatusStripItems.Hide(statusStrip1);
        }

        #endregion

        #region Tabellen-Cache

        /// <summary>
        /// The colour is set elsewhere; this handler only keeps the text in line with it.
        /// </summary>
        private void StatusTabellenCache_BackColorChanged(object sender, EventArgs e)
        {
            // Grün: aus der Datenquelle geladen, Rot: aus dem Zwischenspeicher
            StatusTabellenCache.Text = StatusTabellenCache.BackColor == Color.LightCoral
                ? m_Dol.Ueb("UDV", "Tabellen-Cache")
                : m_Dol.Ueb("UDV", "Tabelle geladen");
        }

        private void StatusTabellenCache_MouseUp(object sender, MouseEventArgs e)
        {
            // Only a right click opens the menu.
            if (e.Button != MouseButtons.Right) return;
            contextMenuTabellenCache.Show(Cursor.Position);
        }

        private void contextMenuTabellenCache_Opening(object sender, CancelEventArgs e)
        {
            // Without a current table the menu does not open.
            if (m_TabellenInfo == null || string.IsNullOrEmpty(m_TabellenInfo.Id))
            {
                e.Cancel = true;
                return;
            }
            // Only a stored "nein" turns caching off; a missing entry counts as cached. Reload is
            // enabled only while the table is in the cache.
            bool nichtCachen = DiensteAllgemein.FormParaLesen(this, m_DBParaKunde, "Tabelle cachen > " + m_TabellenInfo.Id.AlsTextFuerSql(), (string)null) == "nein";
            _tabellenCacheTabelleNeuLaden.Enabled = m_tabellenCache.ContainsKey(m_TabellenInfo.Id);
            _tabellenCacheTabelleCachen.Enabled = nichtCachen;
            _tabellenCacheTabelleNichtCachen.Enabled = !nichtCachen;
        }

        private void TabellenCacheTabelleAktualisieren_Click(object sender, EventArgs e)
        {
            // The table is dropped from the cache and reloaded, keeping the current selection.
            m_tabellenCache.Remove(m_TabellenInfo.Id);
            DataGridFuellen(DataGridSchluesselWerteSelektiert(), true);
        }

        private void TabellenCacheTabelleCachen_Click(object sender, EventArgs e)
        {
            DiensteAllgemein.FormParaSchreiben(this, m_DBParaKunde, "Tabelle cachen > " + m_TabellenInfo.Id.AlsTextFuerSql(), "ja");
        }

        private void TabellenCacheTabelleNichtCachen_Click(object sender, EventArgs e)
        {
            DiensteAllgemein.FormParaSchreiben(this, m_DBParaKunde, "Tabelle cachen > " + m_TabellenInfo.Id.AlsTextFuerSql(), "nein");
            // The cached copy is dropped right away, so the next load reads from the data source.
            m_tabellenCache.Remove(m_TabellenInfo.Id);
        }

        #endregion

        #region Suche im Tabellenbaum

        /// <summary>
        /// Eintrag der Suchliste: Tabellentitel mit Pfad im Tabellenbaum
        /// </summary>
        private class TabellenbaumSuchEintrag
        {
            public string Pfad { get; set; }
            internal TreeNode Knoten;
        }

        private void SucheInTabellenbaumFuellen()
        {
            // The list is built only once, on the first Enter or Popup; after that DataSource is
            // set and the method returns at once.
            if (sleSucheInTabellenbaum.Properties.DataSource != null) return;

            var eintraege = new List<TabellenbaumSuchEintrag>();
            foreach (TreeNode knoten in GibAlleUnterknoten(BaumTabellen.Nodes))
            {
                if (knoten.Tag is BaumKnotenInfo info && !string.IsNullOrWhiteSpace(info.Tabelle))
                {
                    // Only nodes with a table are listed, and their tree path is shown with the
                    // separator of the search field.
                    eintraege.Add(new TabellenbaumSuchEintrag { Pfad = knoten.FullPath.Replace(BaumTabellen.PathSeparator, _pfadTrennerInBaumtabellenSuchFeld), Knoten = knoten });
                }
            }
            sleSucheInTabellenbaum.Properties.DisplayMember = "Pfad";
            sleSucheInTabellenbaum.Properties.ValueMember = "Pfad";
            sleSucheInTabellenbaum.Properties.DataSource = eintraege;
        }

        private void sleSucheInTabellenbaum_Enter(object sender, EventArgs e)
        {
            SucheInTabellenbaumFuellen();
        }

        private void sleSucheInTabellenbaum_Popup(object sender, EventArgs e)
        {
            SucheInTabellenbaumFuellen();
        }

        private void sleSucheInTabellenbaumView_RowClick(object sender, RowClickEventArgs e)
        {
            var eintrag = sleSucheInTabellenbaumView.GetRow(e.RowHandle) as TabellenbaumSuchEintrag;
            if (eintrag == null) return;
            sleSucheInTabellenbaum.ClosePopup();
            // Selecting the node runs the table tree's own selection handling, which opens the
            // table.
            BaumTabellen.SelectedNode = eintrag.Knoten;
            eintrag.Knoten.EnsureVisible();
        }

        private void splitContainerBaumtabellen_SplitGroupPanelCollapsed(object sender, SplitGroupPanelCollapsedEventArgs e)
        {
            // When the panel is expanded again, the search field gets the focus.
            if (!e.Collapsed)
            {
                sleSucheInTabellenbaum.Focus();
            }
        }

        #endregion

        #region Favoriten

        /// <summary>
        /// Alle Knoten einer Knotenliste mit ihren Unterknoten (Tiefensuche, Elternknoten zuerst)
        /// </summary>
        private IEnumerable<TreeNode> GibAlleUnterknoten(TreeNodeCollection knoten)
        {
            // Lazy pre-order walk: each node is returned before its children.
            foreach (TreeNode k in knoten)
            {
                yield return k;
                foreach (TreeNode u in GibAlleUnterknoten(k.Nodes))
                {
                    yield return u;
                }
            }
        }

        private TreeNode FavoritenWurzel
        {
            get
            {
                // The node keyed "Root" is used if present, otherwise the first node, so the
                // favourites tree must have at least one node.
                return treeViewFavoriten.Nodes["Root"] ?? treeViewFavoriten.Nodes[0];
            }
        }

        /// <summary>
        /// Favoriten aus der Einstellungsdatenbank: je Zeile Tabellen-Id und angezeigter Name, durch Tabulator getrennt
        /// </summary>
        private void DeSerialisiereFavoriten(string favoriten)
        {
            // Existing favourites are removed first. Each line is "tableId<TAB>title"; a line
            // without a tab uses the table Id as its title.
            TreeNode wurzel = FavoritenWurzel;
            wurzel.Nodes.Clear();
            foreach (string zeile in favoriten.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] teile = zeile.Split('\t');
                string tabelle = teile[0];
                string titel = teile.Length > 1 ? teile[1] : teile[0];
                FavoritHinzufuegen(tabelle, titel);
            }
        }

        private string SerialisiereFavoriten()
        {
            // Only direct children of the root are saved, one "tableId<TAB>title" line each, which
            // is the format DeSerialisiereFavoriten reads.
            return string.Join("\n", FavoritenWurzel.Nodes.Cast<TreeNode>()
                .Where(k => k.Tag is BaumKnotenInfo)
                .Select(k => ((BaumKnotenInfo)k.Tag).Tabelle + "\t" + k.Text));
        }

        private TreeNode FavoritHinzufuegen(string tabelle, string titel)
        {
            // Beim Laden (FormHaupt_Load) kommen die Favoriten vor dem Tabellenbaum, die Schreibrechte stehen dann noch nicht fest
            var info = new BaumKnotenInfo { Stufe = 2, Tabelle = tabelle, NurLesen = m_MapTabSchreiben != null && !m_MapTabSchreiben.ContainsKey(tabelle) };
            // Image index 1 marks a normal favourite; index 2 marks the start table. The title
            // also serves as the node name, so two favourites may share a name.
            var knoten = new TreeNode(titel) { Name = titel, Tag = info, ImageIndex = 1, SelectedImageIndex = 1 };
            FavoritenWurzel.Nodes.Add(knoten);
            FavoritenWurzel.Expand();
            return knoten;
        }

        /// <summary>
        /// Speichert Favoriten und Starttabelle des Anwenders in t_vwg_favoriten der Einstellungsdatenbank.
        /// </summary>
        private void FavoritenSpeichern()
        {
            string anmeldename = string.IsNullOrEmpty(m_AngemeldeterAnwender) ? Environment.UserName : m_AngemeldeterAnwender;
            // The start table is the first favourite with image index 2; without one, NULL is
            // stored.
            TreeNode start = FavoritenWurzel.Nodes.Cast<TreeNode>().FirstOrDefault(k => k.ImageIndex == 2);

            // The user's row is deleted and written again; the OleDb parameters are bound by
            // position in the order they are added.
            using (var loeschen = new OleDbCommand("DELETE FROM t_vwg_favoriten WHERE anmeldename = ?", m_DBParaKunde.Verbindung))
            using (var einfuegen = new OleDbCommand("INSERT INTO t_vwg_favoriten (anmeldename, favoriten, starttabelle) VALUES (?, ?, ?)", m_DBParaKunde.Verbindung))
            {
                loeschen.Parameters.AddWithValue("anmeldename", anmeldename);
                einfuegen.Parameters.AddWithValue("anmeldename", anmeldename);
                einfuegen.Parameters.AddWithValue("favoriten", SerialisiereFavoriten());
                einfuegen.Parameters.AddWithValue("starttabelle", start != null ? (object)((BaumKnotenInfo)start.Tag).Tabelle : DBNull.Value);
                loeschen.ExecuteNonQuery();
                einfuegen.ExecuteNonQuery();
            }
        }

        private void BaumTabellen_MouseDown(object sender, MouseEventArgs e)
        {
            // Remembers the node under the mouse for the table tree's context menu.
            m_GewaehlteTabelle = BaumTabellen.GetNodeAt(e.X, e.Y);
        }

        private void ZuFavoritenHinzufuegenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!(m_GewaehlteTabelle?.Tag is BaumKnotenInfo info) || string.IsNullOrEmpty(info.Tabelle)) return;
            // A table that is already among the favourites is not added a second time.
            if (GibAlleUnterknoten(FavoritenWurzel.Nodes).Any(k => (k.Tag as BaumKnotenInfo)?.Tabelle == info.Tabelle)) return;
            FavoritHinzufuegen(info.Tabelle, m_GewaehlteTabelle.Text);
            FavoritenSpeichern();
        }

        private void treeViewFavoriten_MouseDown(object sender, MouseEventArgs e)
        {
            _letzterGeklickterFavorit = treeViewFavoriten.GetNodeAt(e.X, e.Y);
            // A right click selects the node so that the menu acts on it; this also runs
            // AfterSelect and opens the table.
            if (e.Button == MouseButtons.Right && _letzterGeklickterFavorit != null)
            {
                treeViewFavoriten.SelectedNode = _letzterGeklickterFavorit;
            }
        }

        private void treeViewFavoriten_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (!(e.Node?.Tag is BaumKnotenInfo info) || string.IsNullOrEmpty(info.Tabelle)) return;
            // The favourite is matched to the table tree by table Id, not by title.
            TreeNode tabellenKnoten = GibAlleUnterknoten(BaumTabellen.Nodes).FirstOrDefault(k => (k.Tag as BaumKnotenInfo)?.Tabelle == info.Tabelle);
            if (tabellenKnoten == null)
            {
                MeldungsFenster.Zeigen(string.Format(m_Dol.Ueb("UDV", "Die Tabelle '{0}' ist im Tabellenbaum nicht vorhanden."), e.Node.Text));
                return;
            }
            // Setting the node that is already selected raises no event, so the handler is called
            // directly to reload the table.
            if (BaumTabellen.SelectedNode == tabellenKnoten)
            {
                BaumTabellen_AfterSelect(BaumTabellen, new TreeViewEventArgs(tabellenKnoten));
            }
            else
            {
                BaumTabellen.SelectedNode = tabellenKnoten;
            }
        }

        private void treeViewFavoriten_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Nur Tabellen, nicht der Wurzelknoten
            if (!(e.Node.Tag is BaumKnotenInfo)) e.CancelEdit = true;
        }

        private void treeViewFavoriten_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // A blank name is rejected, and the old name stays.
            if (string.IsNullOrWhiteSpace(e.Label))
            {
                e.CancelEdit = true;
                return;
            }
            e.Node.Text = e.Label;
            // The node name follows the title, as in FavoritHinzufuegen.
            e.Node.Name = e.Label;
            FavoritenSpeichern();
        }

        private void treeViewFavoriten_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Only favourites with a table can be dragged; the root cannot.
            if (e.Item is TreeNode knoten && knoten.Tag is BaumKnotenInfo info && !string.IsNullOrEmpty(info.Tabelle))
            {
                DoDragDrop(knoten, DragDropEffects.Copy | DragDropEffects.Move);
            }
        }

        private void treeViewFavoriten_DragEnter(object sender, DragEventArgs e)
        {
            // DragEnter allows a copy at first; DragOver then picks Move or Copy by where the node
            // comes from.
            e.Effect = e.Data.GetDataPresent(typeof(TreeNode)) && sender == treeViewFavoriten ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void treeViewFavoriten_DragOver(object sender, DragEventArgs e)
        {
            if (sender != treeViewFavoriten || !e.Data.GetDataPresent(typeof(TreeNode)))
            {
                e.Effect = DragDropEffects.None;
                return;
            }
            var knoten = (TreeNode)e.Data.GetData(typeof(TreeNode));
            e.Effect = knoten.TreeView == treeViewFavoriten ? DragDropEffects.Move : DragDropEffects.Copy;
        }

        private void treeViewFavoriten_DragDrop(object sender, DragEventArgs e)
        {
            if (sender != treeViewFavoriten || !e.Data.GetDataPresent(typeof(TreeNode))) return;
            var knoten = (TreeNode)e.Data.GetData(typeof(TreeNode));
            var info = knoten.Tag as BaumKnotenInfo;
            if (info == null || string.IsNullOrEmpty(info.Tabelle)) return;

            Point punkt = treeViewFavoriten.PointToClient(new Point(e.X, e.Y));
            TreeNode ziel = treeViewFavoriten.GetNodeAt(punkt);
            // Dropping on a favourite inserts at its position; anywhere else appends at the end.
            int index = (ziel != null && ziel.Parent == FavoritenWurzel) ? ziel.Index : FavoritenWurzel.Nodes.Count;

            if (knoten.TreeView == treeViewFavoriten)
            {
                // Favoriten umsortieren
                if (knoten == ziel) return;
                // Dropping a favourite on itself changes nothing.
                knoten.Remove();
                // Math.Min keeps the index valid, because removing the node can lower the count.
                FavoritenWurzel.Nodes.Insert(Math.Min(index, FavoritenWurzel.Nodes.Count), knoten);
            }
            else
            {
                // Tabelle aus dem Tabellenbaum übernehmen
                if (GibAlleUnterknoten(FavoritenWurzel.Nodes).Any(k => (k.Tag as BaumKnotenInfo)?.Tabelle == info.Tabelle)) return;
                // FavoritHinzufuegen appends the node at the end, so it is removed again and
                // inserted at the drop position.
                TreeNode neu = FavoritHinzufuegen(info.Tabelle, knoten.Text);
                neu.Remove();
                FavoritenWurzel.Nodes.Insert(Math.Min(index, FavoritenWurzel.Nodes.Count), neu);
            }
            FavoritenWurzel.Expand();
            FavoritenSpeichern();
        }

        private void contextMenuFavoriten_Opening(object sender, CancelEventArgs e)
        {
            TreeNode knoten = _letzterGeklickterFavorit;
            if (knoten == null || !(knoten.Tag is BaumKnotenInfo))
            {
                e.Cancel = true;
                return;
            }
            // Only one of the two start-table entries is shown, depending on whether the node
            // already is the start table.
            contextMenuStripFavoritenAlsStarttabelleTsmi.Visible = knoten.ImageIndex != 2;
            contextMenuStripFavoritenNichtMehrAlsStarttabelleTsmi.Visible = knoten.ImageIndex == 2;
        }

        private void AusFavoritenEntfernenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!(_letzterGeklickterFavorit?.Tag is BaumKnotenInfo)) return;
            _letzterGeklickterFavorit.Remove();
            _letzterGeklickterFavorit = null;
            FavoritenSpeichern();
        }

        private void FavoritenUmbennenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!(_letzterGeklickterFavorit?.Tag is BaumKnotenInfo)) return;
            _letzterGeklickterFavorit.BeginEdit();
        }

        private void AlsStarttabelleSetzenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!(_letzterGeklickterFavorit?.Tag is BaumKnotenInfo)) return;
            // All favourites are reset first, so that only one favourite is marked as the start
            // table.
            foreach (TreeNode k in FavoritenWurzel.Nodes)
            {
                k.ImageIndex = k.SelectedImageIndex = 1;
            }
            _letzterGeklickterFavorit.ImageIndex = _letzterGeklickterFavorit.SelectedImageIndex = 2;
            FavoritenSpeichern();
        }

        private void NichtMehrAlsStarttabelleSetzenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!(_letzterGeklickterFavorit?.Tag is BaumKnotenInfo)) return;
            _letzterGeklickterFavorit.ImageIndex = _letzterGeklickterFavorit.SelectedImageIndex = 1;
            FavoritenSpeichern();
        }

        #endregion
    }
}
