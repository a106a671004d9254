using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace MoRE.Rechenkern {
    public partial class Rechenkern {
        /// <summary>
        /// Bilanzzeitraumdaten für Einzugsgebiete aufbereiten und in BilanzzeitraumDaten-Liste einfügen.
        /// </summary>
        /// <returns></returns>
        private bool InitBilanzZeitRaumDaten() {
            if (m_logDebugEnabled) m_logger.Debug("In InitBilanzZeitRaumDaten()");

            // resultierende SQL-Anweisungen
            string lSQL = "";
            // The variable-name subquery is built once and reused inside the IN clause for every
            // balance period.
            string lBilZeitSQL = "";

            // Bilanzzeiträume aus DB lesen
            // -------
            // iterate through all Bilanzzeitraums and create a SQL statement for each one to select all relevant data, the combine it
            // additionally create a SQL statement to select the realted constant values - there are no Bilanzzeitraume for constants, time/area independent constants will still be selected and added with a given Bilanzzreitraum = ""
            m_BilanzzeitraumDaten = new List<BilanzzeitraumDatum>(m_Bilanzzeitraeume.Count * m_BilanzzeitraumVariablen.Count * EinEinzugsgebiete.Count + 100);

            // build SQL that gets all variables that are covered by the given bilanz zeitraums
            foreach (string bilZeitRaumVarLike in m_BilanzzeitraumVariablen) {
                // Each entry is a name prefix matched with LIKE. For example, "n_" selects every
                // variable whose name starts with n_.
                string bilZeitSQLSub = $"\r\nSELECT \r\n  name \r\nFROM \r\n  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_variablen_gesamt{((m_DBMS == DBMS.SQLite ? "\"" : string.Empty))} \r\nWHERE \r\n  name LIKE '{bilZeitRaumVarLike.Trim()}%' ";
                // add union sign between the first and each following SQL
                if (lBilZeitSQL != "") {
                    // UNION ALL keeps duplicates. Overlapping prefixes therefore give repeated
                    // names, which does no harm inside IN.
                    lBilZeitSQL += "\n\nUNION ALL\n\n";
                }

                lBilZeitSQL += bilZeitSQLSub;
            }

            // create one SQL statement selecting all variables of one rechenlauf grouped by area for each selected bilanzzeitram
            foreach (string bilanzZeitRaumName in m_Zeiten) {
                // Every name in m_Zeiten must exist in m_Bilanzzeitraeume, otherwise the
                // dictionary lookup throws.
                Bilanzzeitraum lBZ = m_Bilanzzeitraeume[bilanzZeitRaumName];

                // create SQL statement for avearge,... values grouped by Einzugsgebiet depending on ergebnis which was selected in the benutzeroberfläche
                if (EinBilanzzeitraumErgebnissatz < 1) {
                    // if no ergebnissatz was selected, just create average values over all ergebnisse in an rechenlauf - works only if not more than one ergebnissatz belongs to an rechenlauf
                    lSQL = $"\r\nSELECT \r\n  '{lBZ.Name}' AS BilanzZeitraum, \r\n  flaechen_id, \r\n  var_name, \r\n  avg(var_wert) AS var_wert, \r\n  count(*) as nWerte \r\nFROM \r\n  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}ergebnisse.t_rechenlauf_ergebnisse{((m_DBMS == DBMS.SQLite ? "\"" : string.Empty))} \r\nWHERE \r\n      id_rechenlauf IN ({EinBilanzzeitraumRechenlauf}) \r\n  AND jahr BETWEEN {lBZ.JahrVon} AND {lBZ.JahrBis} \r\n  AND var_name IN( {lBilZeitSQL} ) \r\nGROUP BY \r\n  1, 2, 3 ";
                } else {
                    // if an ergebnissatz was selected, only get the ergebnisse from m_EinBilanzzreitraumErgebnissatz - much slower - only needed in special cases
                    lSQL = $"\r\nSELECT \r\n  '{lBZ.Name}' AS BilanzZeitraum, \r\n  id_flaeche AS flaechen_id, \r\n  mvg.name AS var_name, \r\n  avg(wert) AS var_wert, \r\n  count(*) AS nWerte \r\nFROM \r\n  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}ergebnisse.t_ergebnisse{((m_DBMS == DBMS.SQLite ? "\"" : string.Empty))} erg, \r\n  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_variablen_gesamt{((m_DBMS == DBMS.SQLite ? "\"" : string.Empty))} mvg \r\nWHERE \r\n      erg.id_var = mvg.id \r\n  AND id_ergebnissatz = {EinBilanzzeitraumErgebnissatz}\r\n  AND jahr BETWEEN {lBZ.JahrVon} AND {lBZ.JahrBis}\r\n  AND mvg.name IN ( {lBilZeitSQL} )\r\nGROUP BY \r\n  1, 2, 3 ";
                }

                // execute SQL
                if (!m_DB.SQLAbfrage(lSQL)) {
                    AusStatus = m_DB.AusStatus;
                    return false;
                }

                // iterate through all results and create a new BilanzzeitraumDatum for each one and add them to the BilanzzeitraumDaten-list
                while (m_DB.Reader.Read()) {
                    BilanzzeitraumDatum lBZD = new BilanzzeitraumDatum();
                    lBZD.Name = lBZ.Name;
                    lBZD.FlaechenId = Convert.ToInt32(m_DB.Reader["flaechen_id"]);
                    lBZD.Variablenname = m_DB.Reader["var_name"].ToString();
                    lBZD.Variablenwert = Convert.ToDouble(m_DB.Reader["var_wert"]);
                    // store how many single values are in the average
                    lBZD.AnzahlWerte = Convert.ToInt32(m_DB.Reader["nWerte"]);
                    m_BilanzzeitraumDaten.Add(lBZD);
                }

                m_DB.Reader.Close();
            }

            // now add the constants to the bilanzzeitraumsdaten list - validity field will be an empty string -> do the same here as above
            lSQL = $"\r\nSELECT \r\n  vg.Name, \r\n  mk.Wert \r\nFROM \r\n  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}Eingangsdaten.T_Modellkonstanten{((m_DBMS == DBMS.SQLite ? "\"" : string.Empty))} mk, \r\n  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}Metadaten.T_Variablen_Gesamt{((m_DBMS == DBMS.SQLite ? "\"" : string.Empty))} vg \r\nWHERE \r\n      vg.id = mk.id_var \r\n  AND mk.Wert IS NOT NULL";

            if (!m_DB.SQLAbfrage(lSQL)) {
                AusStatus = m_DB.AusStatus;
                return false;
            }

            // add modellkonstanten to results as double values with bilanzzeitraum "" and flaechenid 0
            while (m_DB.Reader.Read()) {
                BilanzzeitraumDatum BZD = new BilanzzeitraumDatum();
                // An empty period name with area 0 marks a constant. EingangsDatenFlaecheLesen
                // selects constants by the empty name alone.
                BZD.Name = "";
                BZD.FlaechenId = 0;
                BZD.Variablenname = m_DB.Reader["name"].ToString();
                BZD.Variablenwert = Convert.ToDouble(m_DB.Reader["wert"]);
                m_BilanzzeitraumDaten.Add(BZD);
            }

            m_DB.Reader.Close();

            return true;
        }

        /// <summary>
        /// Punktquellen aus Datenbank mit Punktquelle-Datentype aufbereiten und in m_PunktQuellenZuFlaechen-Dictionary abspeichern.
        /// </summary>
        /// <returns></returns>
        private bool InitPunktQuellen() {
            if (m_logDebugEnabled) m_logger.Debug("In InitPunktQuellen()");

            string lSQL = "";

            if (!GibParSQL("Punktquellen > lesen", ref lSQL)) {
                AusStatus = m_DB.AusStatus;
                return false;
            }

            // The stored statement must contain the placeholder ^EzgIds, which is replaced with
            // the comma-separated area id list.
            lSQL = lSQL.Replace("^EzgIds", m_Einzugsgebiete);

            if (!m_DB.SQLAbfrage(lSQL)) {
                AusStatus = m_DB.AusStatus;
                return false;
            }

            // Alle Punktquellen suchen
            while (m_DB.Reader.Read()) {
                PunktQuelle lLauf = new PunktQuelle();
                lLauf.FlaechenId = Convert.ToInt32(m_DB.Reader["id_analysegebiet"]);
                lLauf.PunktquellenId = Convert.ToInt32(m_DB.Reader["id_punktquelle"]);
                // Unknown or unparseable type strings fall back to KeinePunktQuelle instead of
                // failing the load.
                if (!Enum.TryParse(m_DB.Reader["typ"].ToString(), out lLauf.Typ)) lLauf.Typ = PunktquellenTyp.KeinePunktQuelle;
                lLauf.Gueltigkeit = m_DB.Reader["gueltigkeit"].ToString();
                // if flaeche is already in dictionary, add new punktquelle to the list
                if (m_PunktQuellenZuFlaechen.ContainsKey(lLauf.FlaechenId)) m_PunktQuellenZuFlaechen[lLauf.FlaechenId].Add(lLauf);
                else {
                    // otherwise first create new list with only the new punktquelle and add to dictionary
                    List<PunktQuelle> lPunktQuellen = new List<PunktQuelle>();
                    lPunktQuellen.Add(lLauf);
                    m_PunktQuellenZuFlaechen[lLauf.FlaechenId] = lPunktQuellen;
                }
            }

            m_DB.Reader.Close();

            return true;
        }

        /// <summary>
        /// Varianten und Wirkungen aus DB lesen und in m_VariablenVarianten Dictionary aufbereiten.
        /// </summary>
        /// <returns></returns>
        private bool InitVarianten() {
            if (m_logDebugEnabled) m_logger.Debug("In InitVarianten()");

            // if no scenarios are selected/called return true
            if (EinSzenarioName == "") return true;

            string lSQL = "";

            // get all variants and effects of the selected scenario
            lSQL = $"\r\nSELECT \r\n  * \r\nFROM \r\n  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}szenarien.v_szenarien{((m_DBMS == DBMS.SQLite ? "\"" : string.Empty))} \r\nWHERE \r\n      szenario_art = {EinSzenarioArt} \r\n  AND szenario_name = '{(EinSzenarioName ?? string.Empty).Replace("'", "''")}'";

            // execute SQL
            if (!m_DB.SQLAbfrage(lSQL)) {
                AusStatus = m_DB.AusStatus;
                return false;
            }

            // iterate through all results and create a new Variante for each one
            while (m_DB.Reader.Read()) {
                Variante lV = new Variante();
                lV.Wirkungsname = m_DB.Reader["wirkung_name"].ToString();
                lV.Variablenname = m_DB.Reader["var_name"].ToString();
                lV.VariablenId = Convert.ToInt32(m_DB.Reader["var_id"]);
                lV.Variablenart = Convert.ToInt32(m_DB.Reader["var_art"]);
                lV.Nummer = Convert.ToInt32(m_DB.Reader["variante_nummer"].ToString());
                lV.Beschreibung = m_DB.Reader["variante_beschreibung"].ToString();
                // add Variante to list if it has no Metadatum
                if (!m_MetadatenZuVariablen.ContainsKey(lV.Variablenname)) m_VariablenVarianten[lV.Variablenname] = lV;
            }

            m_DB.Reader.Close();

            // get all variables that start with the given variant ids to make sure each one is covered by one variant
            Dictionary<string, Variante> lTMPVarianten = new Dictionary<string, Variante>();

            // Each remaining entry is treated as a family name. All member variables of that
            // family in the matching metadata table inherit its variant number and effect.
            foreach (var kv in m_VariablenVarianten) {
                Variante lV = kv.Value;

                string lTAlias = string.Empty;
                // Variablenart selects the metadata table: 1 constants, 2 area, 3 area/time, 4
                // point, 5 point/time. Any other value aborts the initialisation.
                switch (lV.Variablenart) {
                    case 1:
                        lTAlias = $"metadaten.t_modellkonstanten";
                        break;
                    case 2:
                        lTAlias = $"metadaten.t_variablen_flaeche";
                        break;
                    case 3:
                        lTAlias = $"metadaten.t_variablen_flaeche_zeit";
                        break;
                    case 4:
                        lTAlias = $"metadaten.t_variablen_punkt";
                        break;
                    case 5:
                        lTAlias = $"metadaten.t_variablen_punkt_zeit";
                        break;
                    default:
                        AusStatus = $"Fehler beim Bestimmen der Variablenart in InitVarianten()";
                        return false;
                }

                lSQL = $"\r\nSELECT \r\n  vg.id, \r\n  vg.name \r\nFROM \r\n  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}{lTAlias}{((m_DBMS == DBMS.SQLite ? "\"" : string.Empty))} v JOIN {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_variablen_gesamt{((m_DBMS == DBMS.SQLite ? "\"" : string.Empty))} vg \r\n              ON   v.id_var = vg.id \r\nWHERE \r\n  familie = '{lV.Variablenname}' ";

                if (!m_DB.SQLAbfrage(lSQL)) {
                    AusStatus = m_DB.AusStatus;
                    return false;
                }

                // iterate through all results
                while (m_DB.Reader.Read()) {
                    Variante lUV = new Variante();
                    lUV.Variablenart = lV.Variablenart;
                    lUV.Beschreibung = lV.Beschreibung;
                    lUV.Nummer = lV.Nummer;
                    lUV.Wirkungsname = lV.Wirkungsname;
                    lUV.VariablenId = Convert.ToInt32(m_DB.Reader["id"]);
                    lUV.Variablenname = m_DB.Reader["name"].ToString();
                    // and add to temporary dictionary if variant ist not already in dictionary
                    if (!lTMPVarianten.ContainsKey(lUV.Variablenname)) lTMPVarianten[lUV.Variablenname] = lUV;
                }

                m_DB.Reader.Close();
            }

            // add all variables to m_VariablenVarianten dictionary to have full info for all variants (getting them all earlier would just have generated a hughe amount of unnecessary code)
            foreach (var kv in lTMPVarianten) {
                Variante lV = kv.Value;
                // only add if they are not already in list
                if (!m_VariablenVarianten.ContainsKey(lV.Variablenname)) m_VariablenVarianten[lV.Variablenname] = lV;
            }

            return true;
        }

        /// <summary>
        /// Modellgebiete des Gewässertransfers ggf. hinzufügen.
        /// </summary>
        /// <returns></returns>
        private bool InitGWTransferModellgebiete() {
            if (m_logDebugEnabled) m_logger.Debug("In InitGWTransferModellgebiete()");

            // This method has to run before anything that builds SQL from m_Einzugsgebiete, so
            // that added transfer areas are included.
            if (!m_fgGWTransfer) return true;

            string lSQL = "";

            HashSet<int> lChosenEzgs = new HashSet<int>();

            // Ids are narrowed from long to int, so this hash set matches the int ids read from
            // the topology table.
            foreach (long Ezgs in EinEinzugsgebiete) lChosenEzgs.Add((int)Ezgs);

            // get groundwater transfer topology of the chosen areas
            lSQL = $"\r\nSELECT \r\n  id_flaeche_von, \r\n  id_flaeche_nach\r\nFROM \r\n  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_gw_trans_topologie{((m_DBMS == DBMS.SQLite ? "\"" : string.Empty))}\r\nWHERE \r\n     id_flaeche_von IN ( {m_Einzugsgebiete} ) \r\n  OR id_flaeche_nach IN ( {m_Einzugsgebiete} )";

            // execute SQL
            if (!m_DB.SQLAbfrage(lSQL)) {
                AusStatus = m_DB.AusStatus;
                return false;
            }

            while (m_DB.Reader.Read()) {
                int lEzgId = Convert.ToInt32(m_DB.Reader["id_flaeche_von"]);
                // Both ends of each transfer link are recorded in m_GWTrans_EzgMap, including
                // areas that were already chosen.
                if (!m_GWTrans_EzgMap.Contains(lEzgId)) m_GWTrans_EzgMap.Add(lEzgId);

                // Areas reached only through transfer are added to EinEinzugsgebiete and to the
                // comma-separated id string. Later queries that use m_Einzugsgebiete therefore
                // include them. Only one level of links is followed, because the query ran with
                // the original id list.
                if (!lChosenEzgs.Contains(lEzgId)) {
                    lChosenEzgs.Add(lEzgId);
                    EinEinzugsgebiete.Add(lEzgId);
                    m_Einzugsgebiete += "," + lEzgId.ToString();
                }

                lEzgId = Convert.ToInt32(m_DB.Reader["id_flaeche_nach"]);
                if (!m_GWTrans_EzgMap.Contains(lEzgId)) m_GWTrans_EzgMap.Add(lEzgId);
                if (!lChosenEzgs.Contains(lEzgId)) {
                    lChosenEzgs.Add(lEzgId);
                    EinEinzugsgebiete.Add(lEzgId);
                    m_Einzugsgebiete += "," + lEzgId.ToString();
                }
            }

            m_DB.Reader.Close();

            return true;
        }

        /// <summary>
        /// Holt einen SQL-String unter Verwendung des übergebenen Namens eines SQL-Statements und gibt diesen zurück. 
        /// </summary>
        /// <param name="ParaName">Name des SQL-Statements, welches geholt werden soll in der Tabelle T_SQL.</param>
        /// <param name="ParSQL">Referenz auf SQL-String in dem das geholte SQL-Statement zurückgegeben wird.</param>
        /// <returns>True: Erfolg, False: Es ist ein Fehler aufgetreten.</returns>
        /// <remarks>Bei Fehlern im Status des Rechenkerns steht eine Fehlermeldung.</remarks>
        private bool GibParSQL(string ParaName, ref string ParSQL) {

            if (m_logDebugEnabled) m_logger.Debug("In GibParSQL()");
            string params_sql;

            params_sql = $"SELECT `SQL` FROM T_SQL WHERE Name = '{ ParaName?.Replace("'", "''") }'";

            // For SQLite the separate SQL_SQLite column is aliased to SQL, so reading the result
            // is the same for both database systems.
            if (m_DBMS == DBMS.SQLite) params_sql = $"SELECT `SQL_SQLite` as `SQL` FROM T_SQL WHERE Name = '{ ParaName?.Replace("'", "''") }'";


            if (!m_DBPara.SQLAbfrage(params_sql))
                return false;
            if (m_DBPara.Reader.Read()) {
                // Only the first row is used if the name occurs more than once. The reader is
                // closed only on this path.
                ParSQL = m_DBPara.Reader["SQL"].ToString().Trim();
                m_DBPara.Reader.Close();
                return true;
            } else {
                AusStatus = string.Format(EinDol.Ueb("UDV", "kann Name '{0}' nicht in T_SQL finden!"), ParaName);
                return false;
            }
        }

        /// <summary>
        /// Parsen eines Formeln-Strings und suche nach Variablennamen.
        /// </summary>
        /// <param name="Formel">Formelstring in Feld "t_formeln"."fme_formel_bal" oder Feld "t_formeln"."fme_formel_f_n".</param>
        /// <returns>Liste von gefundenen VariablenInfo-Objekten.</returns>
        private List<VariablenInfo> FormelParsen(string Formel) {
            if (m_logDebugEnabled) m_logger.Debug("In FormelParsen()");

            List<VariablenInfo> ParsedVariablen = new List<VariablenInfo>();

            foreach (System.Text.RegularExpressions.Match m in m_RegExFormel.Matches(Formel)) {
                // Keywords are excluded before the metadata check, so functions or operators
                // matched by the regex are not reported as undefined variables.
                if (m.Success && !m_SchluesselWorte.Contains(m.Value)) {
                    // cut away "more_'raum'_" strings
                    string lVarName = m.Value;
                    // Only these prefixes are removed, and every occurrence in the name is
                    // replaced, not just the leading one. The unstripped m.Value is still stored
                    // in VI.Name, so positions match the formula text.
                    if (lVarName.StartsWith("more_", StringComparison.OrdinalIgnoreCase)) lVarName = lVarName.Replace("more_psaggrau_", "").Replace("more_gwtrans_", "").Replace("more_variant_", "").Replace("more_fne_upstr_", "").Replace("more_fne_all_", "").Replace("more_fne_tot_", "").Replace("more_rl_upstr_", "");

                    // if variable is hot found in metadata return null
                    if (!m_SaemtlicheVariablen.Contains(lVarName)) {
                        AusStatus = string.Format(EinDol.Ueb("UDV", "Variable \"{0}\" in der Formel \"{1}\" nicht in den Metadaten definiert!"), lVarName, Formel);
                        return null;
                    }

                    // create variable info object and save to list
                    VariablenInfo VI = new VariablenInfo();
                    VI.Name = m.Value;
                    VI.StartIndex = m.Index;
                    // EndIndex is inclusive. For example, a 5-character match at index 10 gives
                    // StartIndex 10 and EndIndex 14.
                    VI.EndIndex = m.Index + m.Length - 1;
                    ParsedVariablen.Add(VI);
                }
            }
            return ParsedVariablen;
        }

        /// <summary>
        /// Variantenwerte der Flächenvariablen für gegebenes Jahr einlesen und in m_VariantenWerteZuFlaechen speichern.
        /// </summary>
        /// <param name="Jahr">Jahr für welches die Variantenwerte geholt werden sollen.</param>
        /// <returns></returns>
        private bool EingangsDatenVariantenFlaechenJahrLesen(int Jahr) {
            if (m_logDebugEnabled) m_logger.Debug("In EingangsDatenVariantenFlaechenJahrLesen()");

            m_VariantenWerteZuFlaechen.Clear();

            string lSQL;

            try {
                // The savepoint wraps the temp-table work. It is released in finally even when a
                // step fails, but it is never rolled back.
                lSQL = "SAVEPOINT eingangsdatenvariantenflaechenjahrlesen";
                if (!m_DB.SQLAktion(lSQL)) {
                    AusStatus = m_DB.AusStatus ?? string.Empty;
                    return false;
                }

                // The temp table is dropped first so values from a previous year or call never mix
                // with this year's values.
                lSQL = "DROP TABLE IF EXISTS t_tmp_varianten_flaechenwerte";
                if (!m_DB.SQLAktion(lSQL)) {
                    AusStatus = m_DB.AusStatus ?? string.Empty;
                    return false;
                }

                lSQL = "CREATE TEMPORARY TABLE IF NOT EXISTS t_tmp_varianten_flaechenwerte(id_flaeche INTEGER, varname TEXT, wert DOUBLE PRECISION) ";
                if (!m_DB.SQLAktion(lSQL)) {
                    AusStatus = m_DB.AusStatus ?? string.Empty;
                    return false;
                }

                // collect variant values of area variables
                foreach (var kv in m_VariablenVarianten.Where(lLauf => lLauf.Value.Variablenart == 2)) {
                    Variante lV = kv.Value;
                    lSQL = $"\r\nINSERT INTO \r\n  t_tmp_varianten_flaechenwerte\r\nSELECT\r\n  id_flaeche, \r\n  '{lV.Variablenname}', \r\n  wert\r\nFROM\r\n  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}eingangsdaten.t_variablen_flaeche{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} \r\nWHERE \r\n      id_var = {lV.VariablenId} \r\n  AND id_variante = {lV.Nummer}";
                    if (!m_DB.SQLAktion(lSQL)) {
                        AusStatus = m_DB.AusStatus ?? string.Empty;
                        return false;
                    }
                }

                // collect variant values of area/time variables for the given year
                foreach (var kv in m_VariablenVarianten.Where(lLauf => lLauf.Value.Variablenart == 3)) {
                    Variante lV = kv.Value;
                    lSQL = $"\r\nINSERT INTO \r\n  t_tmp_varianten_flaechenwerte\r\nSELECT\r\n  id_flaeche, \r\n  '{lV.Variablenname}', \r\n  wert\r\nFROM \r\n  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}eingangsdaten.t_variablen_flaeche_zeit{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} \r\nWHERE \r\n      id_var = {lV.VariablenId} \r\n  AND id_variante = {lV.Nummer} \r\n  AND jahr = {Jahr} ";
                    if (!m_DB.SQLAktion(lSQL)) {
                        AusStatus = m_DB.AusStatus ?? string.Empty;
                        return false;
                    }
                }

                lSQL = "\r\nSELECT\r\n  id_flaeche, \r\n  varname, \r\n  wert\r\nFROM\r\n  t_tmp_varianten_flaechenwerte \r\nORDER BY\r\n  id_flaeche, \r\n  varname ";
                if (!m_DB.SQLAbfrage(lSQL)) {
                    AusStatus = m_DB.AusStatus ?? string.Empty;
                    return false;
                }

                // group variant values by area
                while (m_DB.Reader.Read()) {
                    int lFlaechenId = m_DB.Reader.GetInt32(0);
                    string lVarName = m_DB.Reader.GetString(1);
                    double lWert = m_DB.Reader.GetDouble(2);

                    Dictionary<string, double> lWerte;
                    if (m_VariantenWerteZuFlaechen.ContainsKey(lFlaechenId)) {
                        lWerte = m_VariantenWerteZuFlaechen[lFlaechenId];
                    } else {
                        lWerte = new Dictionary<string, double>();
                        m_VariantenWerteZuFlaechen[lFlaechenId] = lWerte;
                    }
                    // If one variable is inserted twice for an area, the row sorted last
                    // overwrites the earlier one.
                    lWerte[lVarName] = lWert;
                }

                m_DB.Reader.Close();

                return true;
            } finally {
                m_DB.SQLAktion("RELEASE SAVEPOINT eingangsdatenvariantenflaechenjahrlesen");
            }
        }

        /// <summary>
        /// Variantenwerte der Punktquellenvariablen für gegebenes Jahr einlesen und in m_PunktquellenVariantenwerte speichern.
        /// </summary>
        /// <param name="Jahr">Jahr für welches die Variantenwerte geholt werden sollen.</param>
        /// <returns></returns>
        private bool EingangsDatenVariantenPQJahrLesen(int Jahr) {
            if (m_logDebugEnabled) m_logger.Debug("In EingangsDatenVariantenPQJahrLesen()");

            // The dictionary is cleared even when the read later fails, so a failed call leaves no
            // point source variants.
            m_PunktquellenVariantenwerte.Clear();

            string lSQL;

            try {
                lSQL = "SAVEPOINT eingangsdatenvariantenpqjahrlesen";
                if (!m_DB.SQLAktion(lSQL)) {
                    AusStatus = m_DB.AusStatus ?? string.Empty;
                    return false;
                }

                lSQL = "DROP TABLE IF EXISTS t_tmp_varianten_punktquellenwerte";
                if (!m_DB.SQLAktion(lSQL)) {
                    AusStatus = m_DB.AusStatus ?? string.Empty;
                    return false;
                }

                lSQL = "CREATE TEMPORARY TABLE IF NOT EXISTS t_tmp_varianten_punktquellenwerte(id_punktquelle INTEGER, varname TEXT, wert DOUBLE PRECISION) ";
                if (!m_DB.SQLAktion(lSQL)) {
                    AusStatus = m_DB.AusStatus ?? string.Empty;
                    return false;
                }

                // collect variant values of point source variables
                foreach (var kv in m_VariablenVarianten.Where(lLauf => lLauf.Value.Variablenart == 4)) {
                    Variante lV = kv.Value;
                    lSQL = $"\r\nINSERT INTO \r\n  t_tmp_varianten_punktquellenwerte\r\nSELECT\r\n  id_punktquelle, \r\n  '{lV.Variablenname}', \r\n  wert\r\nFROM\r\n  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}eingangsdaten.t_variablen_punktquelle{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} \r\nWHERE \r\n      id_var = {lV.VariablenId} \r\n  AND id_variante = {lV.Nummer}";
                    if (!m_DB.SQLAktion(lSQL)) {
                        AusStatus = m_DB.AusStatus ?? string.Empty;
                        return false;
                    }
                }

                // collect variant values of point source/time variables for the given year
                foreach (var kv in m_VariablenVarianten.Where(lLauf => lLauf.Value.Variablenart == 5)) {
                    Variante lV = kv.Value;
                    lSQL = $"\r\nINSERT INTO \r\n  t_tmp_varianten_punktquellenwerte\r\nSELECT \r\n  id_punktquelle, \r\n  '{lV.Variablenname}', \r\n  wert \r\nFROM \r\n  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}eingangsdaten.t_variablen_punktquelle_zeit{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} \r\nWHERE \r\n      id_var = {lV.VariablenId} \r\n  AND id_variante = {lV.Nummer} \r\n  AND jahr = {Jahr} ";
                    if (!m_DB.SQLAktion(lSQL)) {
                        AusStatus = m_DB.AusStatus ?? string.Empty;
                        return false;
                    }
                }

                lSQL = "\r\nSELECT\r\n  id_punktquelle, \r\n  varname, \r\n  wert\r\nFROM\r\n  t_tmp_varianten_punktquellenwerte \r\nORDER BY\r\n  id_punktquelle, \r\n  varname ";
                if (!m_DB.SQLAbfrage(lSQL)) {
                    AusStatus = m_DB.AusStatus ?? string.Empty;
                    return false;
                }

                // group variant values by point source
                while (m_DB.Reader.Read()) {
                    int lPunktquellenId = m_DB.Reader.GetInt32(0);
                    string lVarName = m_DB.Reader.GetString(1);
                    double lWert = m_DB.Reader.GetDouble(2);

                    Dictionary<string, double> lWerte;
                    // A missing point source gets a fresh dictionary. All values for the same id
                    // share it.
                    if (!m_PunktquellenVariantenwerte.TryGetValue(lPunktquellenId, out lWerte)) {
                        lWerte = new Dictionary<string, double>();
                        m_PunktquellenVariantenwerte[lPunktquellenId] = lWerte;
                    }
                    lWerte[lVarName] = lWert;
                }

                m_DB.Reader.Close();

                return true;
            } finally {
                m_DB.SQLAktion("RELEASE SAVEPOINT eingangsdatenvariantenpqjahrlesen");
            }
        }

        /// <summary>
        /// Eingangsdaten für alle Flächen für gegebenes Jahr einlesen.
        /// </summary>
        /// <param name="Jahr">Jahr für welches die Eingangsdaten geholt werden sollen.</param>
        /// <returns></returns>
        private bool EingangsDatenFlaechenJahrLesen(int Jahr) {
            if (m_logDebugEnabled) m_logger.Debug("In EingangsDatenFlaechenJahrLesen()");

            //
            // Eingangsdaten der Einzugsgebiete in ein Dictionary einlesen (Variablenname als Key)
            //
            int lAktuelleEzgId, lEzgIdAlt = -1; string lSQL = "";
            List<EingangsDatum> lEingangsDaten = null;
            Dictionary<string, double> lVariantenWerte = null;

            // find variant values for scenario for variables of art 2 (variablen für fläche) and save til dictionary m_VariantenWerteZuFlaechen
            if (EinSzenarioName != "") { if (!EingangsDatenVariantenFlaechenJahrLesen(Jahr)) return false; }

            // clear EingangsDatenZuFlaechen list
            m_EingangsDatenZuFlaechen.Clear();
            // get Eingangsdaten image data
            // if fewer than 1800 Einzugsgebiete or SQLite, insert the flaechen_ids into the SQL, otherwise use the SQL without them
            if (EinEinzugsgebiete.Count < 1800 || m_DBMS == DBMS.SQLite) {
                // set Jahr
                m_CmdEingangsDatenFlaechenJahrLesen.Parameters["jahr"].Value = Jahr;
                // Parameter values are inlined into the command text as well as set on the
                // parameter. The text is then run through SQLAbfrage rather than through the
                // command object.
                lSQL = m_CmdEingangsDatenFlaechenJahrLesen.CommandText.Replace(":jahr", Jahr.ToString());
                lSQL = lSQL.Replace(":flaechen_ids", m_Einzugsgebiete); // insert flaechen_ids
                // The variant id is fixed to 1 for the base data. Scenario variants are applied
                // afterwards from m_VariantenWerteZuFlaechen.
                lSQL = lSQL.Replace(":id_variante", "1");
            } else {
                lSQL = m_SQLEingangsDatenFlaechenJahr.Replace(":jahr", Jahr.ToString());
                lSQL = lSQL.Replace(":id_variante", "1");
            }

            if (!m_DB.SQLAbfrage(lSQL)) {
                AusStatus = m_DB.AusStatus ?? string.Empty;
                return false;
            }

            while (m_DB.Reader.Read()) {
                lAktuelleEzgId = Convert.ToInt32(m_DB.Reader["id_flaeche"]);

                // if a new flaeche starts all following variables belong to the flaeche
                if (lAktuelleEzgId != lEzgIdAlt) {
                    lEingangsDaten = new List<EingangsDatum>(1000);
                    m_EingangsDatenZuFlaechen[lAktuelleEzgId] = lEingangsDaten;
                    lEzgIdAlt = lAktuelleEzgId;

                    // find out if there scenario values for the area
                    if (EinSzenarioName == "") lVariantenWerte = null;
                    else m_VariantenWerteZuFlaechen.TryGetValue(lAktuelleEzgId, out lVariantenWerte);
                }

                // create new Eingangsdatum                    
                EingangsDatum lEDat = new EingangsDatum();
                lEDat.Variablenname = m_DB.Reader["Name"].ToString();
                lEDat.Variablenwert = Convert.ToDouble(m_DB.Reader["Wert"]);

                // if scenario variant existst for this variablen and flaeche, write variantvalue to "value" field and set istvariante to true
                if (lVariantenWerte != null && lVariantenWerte.ContainsKey(lEDat.Variablenname)) {
                    lEDat.Variablenwert = lVariantenWerte[lEDat.Variablenname];
                    lEDat.IstVariante = true;
                }

                // add datasatz to list - inserting at the beginning of the list is not possible - would have to do some resorting of modellkonstanten which are stored with the nummer -1 at the beginning of the list
                lEingangsDaten.Add(lEDat);
            }

            m_DB.Reader.Close();

            return true;
        }

        /// <summary>
        /// Alle Variablen für einen bestimmten Rechenlauf holen und gruppiert nach Einzugsgebiet im Member m_alleVariablen speichern.
        /// </summary>
        private bool EingangsDatenFlaecheLesen(string ZeitRaum, long EzgId)
        {
            if (m_logDebugEnabled) m_logger.Debug("In EingangsDatenFlaecheLesen()");

            m_alleVariablen.Clear();
            m_VariantenInEingangsdaten.Clear();

            // if `Bilanzzeiträume` are wanted grab them from the pre-calculated list, otherwise use real eingangsdaten
            if (m_fgBilanzzeitraum)
            {
                // store number of entrys for specific Variables (to be able to calculate average values correct)
                m_BilanzzeitraumVariablenMitAnzahl.Clear();

                Bilanzzeitraum lBZ = m_Bilanzzeitraeume[ZeitRaum];

                // Constants are stored with an empty period name, so they are added after the
                // period rows and overwrite any period value of the same variable name.
                foreach (BilanzzeitraumDatum lBZD in m_BilanzzeitraumDaten.Where(lLauf => lLauf.Name == ZeitRaum && lLauf.FlaechenId == EzgId))
                {
                    // store value in value dic, conver to double.. to get average values when needed.
                    m_alleVariablen[lBZD.Variablenname] = lBZD.Variablenwert;

                    // store number of entrys for specific Variables (to be able to calculate average values correct)
                    if (lBZD.AnzahlWerte !=lBZ.JahrBis - lBZ.JahrVon + 1) m_BilanzzeitraumVariablenMitAnzahl[lBZD.Variablenname]=lBZD.AnzahlWerte;
                }
                // add values which are  constant in the given time period
                foreach (BilanzzeitraumDatum lBZD in m_BilanzzeitraumDaten.Where(lLauf => lLauf.Name == "")) m_alleVariablen[lBZD.Variablenname] = lBZD.Variablenwert;
            }
            else
            {
                // am Anfang Modellkonstanten abrufen
                List<EingangsDatum> lEDats;
                // Areas with no rows in the yearly input query have no entry in the dictionary.
                // This counts as an error and increments m_nFehler.
                if (!m_EingangsDatenZuFlaechen.TryGetValue((int)EzgId, out lEDats)) { AusStatus = string.Format(EinDol.Ueb("Keine Eingangsdaten für Fläche mit Id {0} gefunden"), EzgId); m_nFehler++; return false; }

                // append modellkonstanten an eingangsdaten - have to be added at the end of the list since they have number -1, the calculation anyway works with a hash set
                lEDats.AddRange(m_EingangsDatenModellkonstanten);

                for (int i = 0; i < lEDats.Count; i++)
                {
                    EingangsDatum E = lEDats[i];
                    m_alleVariablen[E.Variablenname] = E.Variablenwert;
                    // store all variables which have variantenvalues into a hashset to be able to check that if e.g. a more_note:private variable is used - no variant variables are involved..
                    if ((E.IstVariante) && (!m_VariantenInEingangsdaten.Contains(E.Variablenname))) m_VariantenInEingangsdaten.Add(E.Variablenname);
                }
            }
            return true;
        }
    }
}
