/*
 * Searches a read-only SQLite export of the UDV catalog and turns matching rows into NavInfo
 * entries, each holding a key text and a point built from the Rechtswert and Hochwert columns.
 * TabellenAusgeben lists the navigable tables that the rights pattern allows. Suchen then runs for
 * one table id and a free-text term. Suchen first loads the search fields, then splits the term
 * into words, then builds the SQL from both lists, so these steps must run in that order. Each
 * step opens the shared SYVELIO.DBSQLite connection on demand when it is closed, and failures
 * return false or null with a message in AusStatus.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Win32;
using System.Data;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace syvaVio {
    /// <summary>
    /// Parameter, Methoden und Ablauf für die Suche und Navigation in der UDV-DB.
    /// </summary>
    public class UDVNavigation : IDisposable {
        #region Oeffentlich #####################################################

        /// <summary>
        /// Selects which column of [_UDV:T_Sachdaten_Tabellen] FeldInfoErmitteln reads:
        /// BezeichnerFeld, DALSAREX_RechtswertFeld or DALSAREX_HochwertFeld.
        /// </summary>
        public enum FeldDef {
            Bezeichner,
            Rechtswert,
            Hochwert
        }

        /// <summary>
        /// Der verwendete SQLite-Pfad.
        /// </summary>
        public string EinSQLitePfad {
            get;
            set;
        }

        /// <summary>
        /// Tabellen in der SQLite-DB kann auf eine bestimme Tabellen-Id positioniert werden. Für die
        /// Suche und Darstellung werden die Felder dieses Datensatzes im Navigationskatalog benutzt.
        /// Für den Ladevorgang gibt es ein Regular-Expression-Pattern zur Auswahl der Tabellen (Id).
        /// Dieses Pattern berücksichtigt, ob der Benutzer die Tabelle sehen und laden darf.
        /// </summary>
        public string EinUDVTabIdMusterRecht {
            // The pattern is matched against each table Id in TabellenAusgeben without case and
            // without anchors, so a partial match is enough to let a table through; null or empty
            // is replaced there by ".", which accepts every non-empty Id.
            get;
            set;
        }

        /// <summary>
        /// Der Projektname, der im AKS (Aktensystem) als Feldname in der Datei-Tabelle verwendet wird.
        /// </summary>
        public string EinAKSProjekt {
            get;
            set;
        }

        /// <summary>
        /// Der AKS-Benutzername.
        /// </summary>
        public string EinAKSBenutzer {
            get;
            set;
        }

        /// <summary>
        /// Ausgabe: Bei einem Fehler wird eine Schlüsselwort zurückgemeldet.
        /// </summary>
        public string AusStatus {
            // Set to "ok" by the constructor and assigned only on failure paths and when Suchen
            // stops at its hit limit, so it must be read together with the bool or null result of
            // the call.
            get;
            set;
        }

        /// <summary>
        /// Die gefundenen Navigationsdaten.
        /// </summary>
        public List<NavInfo> AusNavInfo {
            // Replaced by a new list on each Suchen call that gets as far as running the query; it
            // keeps its previous value, null before the first search, when an earlier step fails.
            get;
            set;
        }



        /// <summary>
        /// Die bei der Suche angezeigten Felder.
        /// 
        /// Wichtig: Diese hier abrufbaren Namen müssen für die eigene Darstellung benutzt werden!
        /// </summary>
        public List<string> AusSuchFelder {
            get {
                // Returns the internal list itself, which SuchSQLErmitteln clears on every search
                // and fills with aliases only when several search fields are concatenated; for a
                // single-field search it stays empty.
                return m_SuchFelder;
            }
        }

        #endregion ########################################################################

        #region Intern ##########################################################

        /// <summary>
        /// One connection and one Reader are shared by all methods; each method connects only when
        /// the state is Closed, using EinSQLitePfad as it is set at that moment.
        /// </summary>
        SYVELIO.DBSQLite m_DBSQLite = new SYVELIO.DBSQLite();		//Datenbankfunktionen: allgemein!
        List<string> m_SuchFelder = new List<string>();		//Alias für anzuzeigende Felder


        //Für die Suche ->
        List<SuchFeldInfo> m_SuchFeldInfos = new List<SuchFeldInfo>();		//Such-Felder mit Typ
        /// <summary>
        /// Both lists are refilled per search by SuchFeldInfosErmitteln and SuchBegriffZerlegen and
        /// are then read by SuchSQLErmitteln, which is why Suchen calls them in this order.
        /// </summary>
        List<SuchBegriffInfo> m_SuchBegriffInfos = new List<SuchBegriffInfo>();	//Suchbegriffe mit Typ
        //<-

        public UDVNavigation() {
            AusStatus = "ok";
        }

        /// <summary>
        /// Rückgabe: Tabellen lesen. Berücksichtigt EinUDVTabIdMusterRecht.
        /// </summary>
        public List<TabInfo> TabellenAusgeben() {
            TabInfo TabInfoVar;
            string SQL;
            List<TabInfo> TabInfosAus = new List<TabInfo>();

            // Writes the default back into the property, so later calls also see ".".
            if (EinUDVTabIdMusterRecht == null || EinUDVTabIdMusterRecht == "") EinUDVTabIdMusterRecht = ".";

            string ConnectionString;

            // FailIfMissing makes a wrong path fail to connect instead of opening a new empty
            // database; Read Only keeps the export unchanged.
            if (m_DBSQLite.Verbindung.State == System.Data.ConnectionState.Closed) {
                ConnectionString = String.Format("Data Source={0};FailIfMissing=true;Read Only=True",
                                                 EinSQLitePfad);
                m_DBSQLite.FehlerMeldungAusgeben = false;
                if (!m_DBSQLite.Verbinden(ConnectionString)) {
                    AusStatus = m_DBSQLite.AusStatus;
                    return null;
                }
            }

            // Only tables with non-blank Rechtswert and Hochwert field names that are flagged both
            // for SQLite export and as navigable are returned, sorted by Titel; the rights pattern
            // is applied afterwards in code.
            SQL = "SELECT * FROM [_UDV:T_Sachdaten_Tabellen] WHERE NOT( [DALSAREX_RechtswertFeld] is null  OR  TRIM( [DALSAREX_RechtswertFeld] ) = '' ) AND NOT( [DALSAREX_HochwertFeld] is null  OR  TRIM( [DALSAREX_HochwertFeld] ) = '' ) AND [DALSAREX_SQLiteExport] = 1 AND [DALSAREX_Navigierbar] = 1 ORDER BY Titel";	//'Einzigartige-Kennung' und anderen Mist ausfiltern.
            if (!m_DBSQLite.SQLAbfrage(SQL)) {
                AusStatus = m_DBSQLite.AusStatus;
                return null;
            }

            while (m_DBSQLite.Reader.Read()) {
                TabInfoVar = new TabInfo();
                // The Id is checked against the pattern; the same value, passed as TabIdEin, is
                // both the catalog key and the data table name in SuchSQLErmitteln.
                TabInfoVar.Id = m_DBSQLite.Reader["Id"].ToString().Trim();
                TabInfoVar.Titel = m_DBSQLite.Reader["Titel"].ToString().Trim();
                TabInfoVar.Bezeichner = m_DBSQLite.Reader["Bezeichner"].ToString().Trim();

                // Example: with the pattern "^a", an Id "Adressen" matches because of IgnoreCase;
                // with "." every row with a non-empty Id is kept.
                if (Regex.IsMatch(TabInfoVar.Id, EinUDVTabIdMusterRecht, RegexOptions.IgnoreCase)) {
                    TabInfosAus.Add(TabInfoVar);
                }
            }
            m_DBSQLite.Reader.Close();

            return TabInfosAus;
        }

        /// <summary>
        /// Die eigentliche Suche.
        /// </summary>
        /// <returns>true ist ok.</returns>
        public bool Suchen(
                            string TabIdEin,
                            string Suchbegriff
                            ) {
            string ConnectionString;

            // The field list and the term list filled here are both consumed by SuchSQLErmitteln;
            // if any step fails, AusNavInfo is left as it was.
            if (!SuchFeldInfosErmitteln(TabIdEin)) {
                return false;
            }

            if (!SuchBegriffZerlegen(Suchbegriff)) {
                return false;
            }

            string SQL = "";
            if (!SuchSQLErmitteln(
                                    TabIdEin,
                                    out SQL)) {
                return false;
            }

            // The connection is normally already open from the preparation steps, which connect in
            // the same way.
            if (m_DBSQLite.Verbindung.State == System.Data.ConnectionState.Closed) {
                ConnectionString = String.Format("Data Source={0};FailIfMissing=true;Read Only=True",
                                                 EinSQLitePfad);
                m_DBSQLite.FehlerMeldungAusgeben = false;
                if (!m_DBSQLite.Verbinden(ConnectionString)) {
                    AusStatus = m_DBSQLite.AusStatus;
                    return false;
                }
            }

            if (!m_DBSQLite.SQLAbfrage(SQL)) {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }

            // A fresh list is created for each query, so hits from an earlier search are not mixed
            // in.
            AusNavInfo = new List<NavInfo>();
            while (m_DBSQLite.Reader.Read()) {
                NavInfo NavInfoVar = new NavInfo();

                //GetOrdinal ist case-insensitive: 
                NavInfoVar.ObjektKennung = m_DBSQLite.Reader["ObjektKennung"].ToString().Trim();
                // Rows whose combined key text is empty are dropped and get no point.
                if (NavInfoVar.ObjektKennung != "") {
                    double RechtsWert;
                    double HochWert;
                    // Commas are turned into dots and the text is parsed with a new
                    // NumberFormatInfo, whose decimal separator is ".", so "3512345,67" and
                    // "3512345.67" both give 3512345.67; a value that still fails to parse, such
                    // as an empty one, makes the row be skipped.
                    try {
                        RechtsWert = Convert.ToDouble(m_DBSQLite.Reader["Rechtswert"].ToString().Replace(",", "."), 
                                                      new System.Globalization.NumberFormatInfo()
                                                     );
                        HochWert = Convert.ToDouble(m_DBSQLite.Reader["Hochwert"].ToString().Replace(",", "."), 
                                                    new System.Globalization.NumberFormatInfo()
                                                   );
                    }
                    catch (Exception) {
                        continue;
                    }

                    NavInfoVar.Punkt = new SYVELIO.Komplex(RechtsWert, HochWert);

                    AusNavInfo.Add(NavInfoVar);
                    // The check follows the Add, so the list ends with 1001 entries when the limit
                    // is hit; the extra entry shows the caller that more than 1000 rows matched,
                    // and the method still returns true.
                    if (AusNavInfo.Count == 1001) {
                        AusStatus = "mehr als 1000 Treffer gefunden!";
                        break;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Loads the fields of the table that carry a SuchIndex, in SuchIndex order, with FeldAlias
        /// falling back to FeldName when it is blank; single quotes in the table id are doubled for
        /// the literal.
        /// </summary>
        bool SuchFeldInfosErmitteln(string TabIdEin
            ) {
            string ConnectionString;

            if (m_DBSQLite.Verbindung.State == System.Data.ConnectionState.Closed) {
                ConnectionString = String.Format("Data Source={0};FailIfMissing=true;Read Only=True",
                                                 EinSQLitePfad);
                m_DBSQLite.FehlerMeldungAusgeben = false;
                if (!m_DBSQLite.Verbinden(ConnectionString)) {
                    AusStatus = m_DBSQLite.AusStatus;
                    return false;
                }
            }


            string SQL = String.Format("SELECT FeldName, " +
                                            "CASE " +
                                            "    WHEN FeldAlias is null " +
                                            "    OR  trim(FeldAlias) = '' " +
                                            "    THEN FeldName " +
                                            "    ELSE FeldAlias END FeldAlias, " +
                                            "FeldTyp FROM [_UDV:T_Sachdaten_Felder] WHERE TabellenId = '{0}' AND SuchIndex is not null ORDER BY SuchIndex",
                                            (TabIdEin ?? "").Replace("'", "''"));
            if (!m_DBSQLite.SQLAbfrage(SQL)) {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }

            // The list is cleared only after the query succeeded, so a failed query leaves the
            // previous search's fields in place.
            m_SuchFeldInfos.Clear();
            while (m_DBSQLite.Reader.Read()) {
                SuchFeldInfo SuchFeldInfoVar = new SuchFeldInfo();
                SuchFeldInfoVar.FeldName = m_DBSQLite.Reader["FeldName"].ToString().Trim();
                SuchFeldInfoVar.FeldAlias = m_DBSQLite.Reader["FeldAlias"].ToString().Trim();
                SuchFeldInfoVar.FeldTyp = m_DBSQLite.Reader["FeldTyp"].ToString().Trim();

                m_SuchFeldInfos.Add(SuchFeldInfoVar);
            }
            m_DBSQLite.Reader.Close();

            //Alternative, wenn keine Suchfelder definiert sind.
            if (m_SuchFeldInfos.Count == 0) {
                // When no field is flagged, the table's Bezeichner field becomes the only search
                // field; it is looked up through the catalog in the same way as the coordinate
                // fields.
                SuchFeldInfo BezeichnerFeldInfoVar;
                if (!FeldInfoErmitteln(TabIdEin, FeldDef.Bezeichner,
                                        out BezeichnerFeldInfoVar)) {
                    return false;
                }

                m_SuchFeldInfos.Add(BezeichnerFeldInfoVar);
            }



            if (m_SuchFeldInfos.Count == 0) {
                AusStatus = "keine Suchfelder in UDV definiert!";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Splits the term on runs of whitespace; an empty term clears the list, which makes
        /// SuchSQLErmitteln leave out the WHERE clause so that every row of the table is returned.
        /// </summary>
        bool SuchBegriffZerlegen(string SuchBegriffEin
            ) {
            string ConnectionString;

            if (SuchBegriffEin == "") {
                m_SuchBegriffInfos.Clear();
                return true;
            }

            if (m_DBSQLite.Verbindung.State == System.Data.ConnectionState.Closed) {
                ConnectionString = String.Format("Data Source={0};FailIfMissing=true;Read Only=True",
                                                 EinSQLitePfad);
                m_DBSQLite.FehlerMeldungAusgeben = false;
                if (!m_DBSQLite.Verbinden(ConnectionString)) {
                    AusStatus = m_DBSQLite.AusStatus;
                    return false;
                }
            }


            //Den String SuchBegriffEin zerlegen:
            string[] Werte;
            // Example: " Haupt  12 " splits into "", "Haupt", "12", ""; the empty pieces are
            // skipped, which leaves the two terms "Haupt" and "12".
            Werte = Regex.Split(SuchBegriffEin, @"\s+");
            m_SuchBegriffInfos.Clear();
            if (Werte.Length == 0) {
                SuchBegriffInfo SuchBegriffInfoVar = new SuchBegriffInfo();
                SuchBegriffInfoVar.Wert = SuchBegriffEin;

                m_SuchBegriffInfos.Add(SuchBegriffInfoVar);
            }
            else {
                foreach (string Wert in Werte) {
                    if (Wert == "") {
                        continue;
                    }

                    SuchBegriffInfo SuchBegriffInfoVar = new SuchBegriffInfo();
                    SuchBegriffInfoVar.Wert = Wert;

                    m_SuchBegriffInfos.Add(SuchBegriffInfoVar);
                }
            }

            return true;
        }

        /// <summary>
        /// Builds one SELECT that returns ObjektKennung, RechtsWert and HochWert from table
        /// TabIdEin, with a WHERE built from the field and term lists and ORDER BY
        /// [_UDVSortierIndex], so every searched table needs that column.
        /// </summary>
        bool SuchSQLErmitteln(string TabIdEin,
                                out string SuchSQLAus
            ) {
            string where = "";

            StringBuilder SQLSB = new StringBuilder();
            List<string> wheres = new List<string>();
            SuchSQLAus = "";
            m_SuchFelder.Clear();

            SQLSB.Append(String.Format("SELECT\n"));


            SuchFeldInfo FeldInfoVar;

            //Welche Felder. ->
            if (m_SuchFeldInfos.Count > 1 && !Regex.IsMatch(TabIdEin, "ALKIS > Flurstücke", RegexOptions.IgnoreCase)) {
                // With several search fields, except for tables matching "ALKIS > Flurstücke",
                // each value is cast to text with NULL turned into '' and the values are joined;
                // for fields A, B and C with the values x, null and z the key reads "x, B: , C:
                // z", and the first field has no label.
                for (int i = 0; i < m_SuchFeldInfos.Count; ++i) {
                    SuchFeldInfo SuchFeldInfoVar = m_SuchFeldInfos[i];

                    if (i != 0) {
                        SQLSB.Append(String.Format("  || ', ' ||  "));
                    }

                    if (i != 0) {
                        SQLSB.Append(String.Format("'{0}: '  ||  ",
                                                    SuchFeldInfoVar.FeldAlias));
                    }

                    // Columns are addressed by FeldAlias in brackets, so the exported table must
                    // have a column named after the alias.
                    string Feld = "[" + SuchFeldInfoVar.FeldAlias + "]";
                    SQLSB.AppendFormat("CASE WHEN CAST( {0} as TEXT ) IS NULL THEN '' ELSE CAST( {0} as TEXT ) END",
                                        Feld);

                    m_SuchFelder.Add(SuchFeldInfoVar.FeldAlias);
                }
            }
            else {
                // Otherwise the key is only the Bezeichner field, so a single search field or the
                // Flurstücke table shows just that column, and m_SuchFelder stays empty.
                if (!FeldInfoErmitteln(TabIdEin, FeldDef.Bezeichner,
                                        out FeldInfoVar)) {
                    return false;
                }
                SQLSB.Append(String.Format("[{0}]",
                                            FeldInfoVar.FeldAlias));
            }

            SQLSB.Append(String.Format(" as ObjektKennung "));
            // Both coordinate columns are resolved through the catalog, and Suchen reads them back
            // by the names given here.
            if (!FeldInfoErmitteln(TabIdEin, FeldDef.Rechtswert,
                                    out FeldInfoVar)) {
                return false;
            }
            SQLSB.Append(String.Format(", [{0}] as RechtsWert",
                                        FeldInfoVar.FeldAlias));
            if (!FeldInfoErmitteln(TabIdEin, FeldDef.Hochwert,
                                    out FeldInfoVar)) {
                return false;
            }
            SQLSB.Append(String.Format(", [{0}] as HochWert",
                                        FeldInfoVar.FeldAlias));
            //Welche Felder. <-


            //Tabelle UDV-Tabelle
            SQLSB.Append(String.Format("\n\n"
                                        + "FROM [{0}]\n",
                                        TabIdEin.Replace("]", "]]")));

            //where
            if (m_SuchBegriffInfos.Count != 0) {
                // The constant 1 = 1 lets every clause after it start with AND.
                SQLSB.Append("\n\n"
                            + "WHERE\n"
                            + "1 = 1\n");

                foreach (SuchFeldInfo SuchFeldInfoVar in m_SuchFeldInfos) {
                    foreach (SuchBegriffInfo SuchBegriffVar in m_SuchBegriffInfos) {
                        // A numeric field and a numeric term give an equality test, and a numeric
                        // field with a non-numeric term adds no condition; every other pair gives
                        // a LIKE on the value as text. Example: fields Name (text) and Nr (Int32)
                        // with the terms "Haupt" and "12" yield Name LIKE haupt, Name LIKE 12 and
                        // Nr = 12, in field-then-term order.
                        if (SuchFeldInfoVar.IstZahl) {
                            if (SuchBegriffVar.IstZahl) {
                                where = String.Format("[{0}] = {1}",
                                                        SuchFeldInfoVar.FeldAlias,
                                                        SuchBegriffVar.Wert);
                                wheres.Add(where);

                                continue;
                            }
                            else {
                                if (m_SuchFelder.Count == 1) {	//Nur ein Suchfeld.
                                    AusStatus = "Geben Sie bitte eine Zahl ein!";
                                    if (m_SuchFeldInfos.Count == 1) {	//Nur ein Suchfeld.
                                        return false;
                                    }
                                }

                                continue;
                            }
                        }

                        //Der Rest ist eigentlich nur für Strings:
                        where = String.Format("( LOWER( CAST( [{0}] AS TEXT ) ) LIKE '%{1}%'"
                                              + "  OR  UPPER( CAST( [{0}] AS TEXT ) ) LIKE '%{2}%' )",
                                                SuchFeldInfoVar.FeldAlias,
                                                SuchBegriffVar.Wert.ToLower().Replace("'", "''"),
                                                SuchBegriffVar.Wert.ToUpper().Replace("'", "''")
                                                );
                        // Single quotes in the term are doubled so it stays inside the literal;
                        // the lowered term is compared with LOWER of the column and the uppered
                        // term with UPPER of the column.
                        wheres.Add(where);
                    }
                }

                //und die Spezialanpassungen für Adressenverzeichnis und Flurstückverzeichnis:
                if (Regex.IsMatch(TabIdEin, "ALKIS > Flurstücke")
                            && m_SuchFeldInfos.Count == 2 && m_SuchBegriffInfos.Count == 2
                            && m_SuchBegriffInfos[0].IstZahl && m_SuchBegriffInfos[1].IstZahl
                    ) {
                    // For Flurstücke with exactly two fields and two numeric terms, the terms are
                    // crossed: the first field is compared with the second term and the second
                    // field with the first, and the collected conditions are not used. Example:
                    // "45 123" gives field0 = 123 AND field1 = 45.
                    SQLSB.Append("\nAND\n");
                    SQLSB.Append(String.Format("[{0}] = {1}\n",
                                        m_SuchFeldInfos[0].FeldAlias,
                                        m_SuchBegriffInfos[1].Wert));
                    SQLSB.Append("\nAND\n");
                    SQLSB.Append(String.Format("[{0}] = {1}\n",
                                        m_SuchFeldInfos[1].FeldAlias,
                                        m_SuchBegriffInfos[0].Wert));
                }
                else {
                    // The conditions go into one parenthesised group after AND. They are joined
                    // with AND for ids matching "Adresse" or "ALKIS > Gebäude", where all must
                    // hold, and with OR otherwise; with the three conditions above, OR finds rows
                    // whose Name contains either word or whose Nr is 12.
                    for (int i = 0; i < wheres.Count; ++i) {
                        if (i == 0) {
                            SQLSB.Append("\nAND\n(\n");
                        }
                        else {
                            if (Regex.IsMatch(TabIdEin, "Adresse|ALKIS > Gebäude", RegexOptions.IgnoreCase)) {
                                SQLSB.Append("\nAND\n");
                            }
                            else {
                                SQLSB.Append("\nOR\n");
                            }
                        }

                        where = wheres[i];

                        SQLSB.Append(where);
                    }

                    // With no collected conditions, for example only non-numeric terms on numeric
                    // fields, no group is opened and the WHERE stays at 1 = 1.
                    if (wheres.Count > 0) {
                        SQLSB.Append(")\n");
                    }
                }
            }

            SQLSB.Append("\n\nORDER BY\n");


            SQLSB.Append("[_UDVSortierIndex]");

            SuchSQLAus = SQLSB.ToString();

            return true;
        }

        /// <summary>
        /// Es wird mit Hilfe der DB-SQL-Abfrage auf die im UDV definierte Bezeichner-Definition zu greifen versucht.
        /// </summary>
        bool FeldInfoErmitteln(
                                string TabIdEin,
                                FeldDef FeldDef,
                                out SuchFeldInfo FeldInfoAus
                ) {
            string ConnectionString;

            string FeldDefTxt = "";
            FeldInfoAus = new SuchFeldInfo();

            if (m_DBSQLite.Verbindung.State == System.Data.ConnectionState.Closed) {
                ConnectionString = String.Format("Data Source={0};FailIfMissing=true;Read Only=True",
                                                 EinSQLitePfad);
                m_DBSQLite.FehlerMeldungAusgeben = false;
                if (!m_DBSQLite.Verbinden(ConnectionString)) {
                    AusStatus = m_DBSQLite.AusStatus;
                    return false;
                }
            }


            //Name des Feldnamens für den Bezeichner im UDV-KAtalog ermitteln:
            switch (FeldDef) {
            case FeldDef.Bezeichner:
                FeldDefTxt = "BezeichnerFeld";
                break;
            case FeldDef.Rechtswert:
                FeldDefTxt = "DALSAREX_RechtswertFeld";
                break;
            case FeldDef.Hochwert:
                FeldDefTxt = "DALSAREX_HochwertFeld";
                break;
            default:
                AusStatus = String.Format("Felddefinition '{0}' unbekannt!",
                                            FeldDef.ToString());
                return false;
            }
                                            

            // The first query reads the catalog column chosen by the switch from the table's row;
            // FeldDefTxt can only hold one of the three names from the switch and is inserted as a
            // column name.
            string SQL;
            SQL = String.Format("SELECT {0} as FeldName FROM [_UDV:T_Sachdaten_Tabellen] WHERE Id = '{1}'",
                                FeldDefTxt,
                                (TabIdEin ?? "").Replace("'", "''"));
            if (!m_DBSQLite.SQLAbfrage(SQL)) {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }

            //Feldinformationen holen:
            if (m_DBSQLite.Reader.Read()) {
                FeldInfoAus.FeldName = m_DBSQLite.Reader["FeldName"].ToString().Trim();
                m_DBSQLite.Reader.Close();
            }
            // A missing row, a NULL and a blank entry all end here, with AusStatus naming the
            // catalog column, for example "DALSAREX_HochwertFeld" ist leer.
            if (FeldInfoAus.FeldName == "") {
                    AusStatus = "\"" + FeldDefTxt + "\" ist leer";
                    return false;
            }

            // The second query resolves the alias and type from the field catalog; if no row
            // matches, FeldAlias and FeldTyp stay empty and the method still returns true.
            SQL = String.Format("SELECT " +
                                    "CASE " +
                                    "    WHEN FeldAlias is null " +
                                    "    OR  trim(FeldAlias) = '' " +
                                    "    THEN FeldName " +
                                    "    ELSE FeldAlias END FeldAlias, FeldTyp " +
                                    "FROM [_UDV:T_Sachdaten_Felder] WHERE TabellenId = '{0}' AND FeldName = '{1}'",
                                (TabIdEin ?? "").Replace("'", "''"),
                                FeldInfoAus.FeldName.Replace("'", "''"));
            if (!m_DBSQLite.SQLAbfrage(SQL)) {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }
            if (m_DBSQLite.Reader.Read()) {
                FeldInfoAus.FeldAlias = m_DBSQLite.Reader["FeldAlias"].ToString().Trim();
                FeldInfoAus.FeldTyp = m_DBSQLite.Reader["FeldTyp"].ToString().Trim();
                m_DBSQLite.Reader.Close();
            }

            return true;
        }

        #endregion ########################################################################


        /// <summary>
        /// Schließt den DB-Zugriff.
        /// </summary>
        void Schliessen() {
            // Exceptions from disposing the DB object are caught and dropped, so neither Dispose
            // nor the finalizer throws from here.
            try {
                m_DBSQLite.Dispose();
            }
            catch (Exception) {
            }
        }

        #region Interfaces ######################################################

        #region IDisposable Member

        public void Dispose() {
            Schliessen();
        }

        /// <summary>
        /// The finalizer also calls Dispose, so the connection is released when the object is
        /// collected as well.
        /// </summary>
        ~UDVNavigation() {
            Dispose();
        }

        #endregion
        #endregion ########################################################################

    }
}
