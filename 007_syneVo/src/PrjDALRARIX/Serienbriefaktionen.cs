/*
 * Creates a mail-merge campaign ("Serienbriefaktion") from buildings and parcels the user picks in
 * a dialog, and writes the campaign, its letters, contact records and history rows to Oracle in
 * one transaction. ErstelleSerienbriefaktion drives the whole flow. It opens a local parameter
 * database and an Oracle connection, then fills the dialog's municipality lists via
 * Oracle_Adressen and LeseFlstFuerAuswahl. After the dialog closes it turns the chosen ranges into
 * object IDs via HoleGebäudeIds and HoleFlstIds. All of these share the connection fields and the
 * ObjektIds list, so this call order is required.
 */
using SYVELIO;
using static SYVELIO.Datenbankfunktionen;
using log4net;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PrjDALRARIX
{
    /// <summary>
    /// Holds the connections, the open transaction, the selection dialog and the collected object
    /// IDs for one run of ErstelleSerienbriefaktion; an instance is meant to be used for one call,
    /// since ObjektIds keeps growing.
    /// </summary>
    public class Serienbriefaktionen
    {
        #region Private Variablen
        
        /// <summary>
        /// Local parameter database; it supplies the Oracle connection string, the stored query
        /// texts and the post-commit script.
        /// </summary>
        private SYVELIO.Datenbankfunktionen.mdb MDB;
        /// <summary>
        /// Oracle connection whose named result sets (Abfragen, AbfragenDict) are shared between
        /// the loader methods, the ID lookup methods and the main flow.
        /// </summary>
        public SYVELIO.Datenbankfunktionen.Orcl ORCL;
        /// <summary>
        /// Transaction opened on the Oracle connection before the dialog is shown;
        /// AbbruchUndRollback rolls it back and the main flow commits it after all five statements
        /// succeed.
        /// </summary>
        private Oracle.ManagedDataAccess.Client.OracleTransaction transe1;

        #endregion

        #region Öffentl Variablen
        /// <summary>
        /// Selection dialog; the loader methods write its lookup dictionaries, and after ShowDialog
        /// its chosen municipality, street, Gemarkung, number ranges and flags drive the queries.
        /// </summary>
        public FormPrjDALRARIX_SerienbriefaktionObjekte Form_Objekteholen;
        
        /// <summary>
        /// IDs of the selected buildings and parcels, as strings; HoleGebäudeIds and HoleFlstIds
        /// both append to this same list and de-duplicate it, and its values are pasted directly
        /// into SQL text.
        /// </summary>
        public List<string> ObjektIds = new List<string>();
        #endregion

        /// <summary>
        /// Pairs an SQL statement with the message shown if executing it fails.
        /// </summary>
        private class ScriptUndFehlermeldung
        {

            private string _script;
            private string _fehlermeldung;

            public string Script { get => _script; set => _script = value; }
            public string Fehlermeldung { get => _fehlermeldung; set => _fehlermeldung = value; }

            public ScriptUndFehlermeldung(string Script, string Fehlermeldung)
            {
                _script = Script;
                // The script text is appended to the error message so the failing SQL is visible
                // in the message box shown by AbbruchUndRollback.
                _fehlermeldung = Fehlermeldung + "\r\n-------Script --------\r\n" + Script;
            }
        }

        /// <summary>
        /// One row of the object query: campaign ID, object ID, addressed person and the
        /// precomputed contact ID, plus location text.
        /// </summary>
        private struct Felder
        {
            public string id_serienbrief { get; set; }
            public string id_flstogeb { get; set; }
            public string id_person { get; set; }
            public string id_kontaktaufnahme { get; set; }
            public string geb_gemeinde { get; set; }
            public string geb_gemarkung { get; set; }
            public string geb_strasse { get; set; }
        }


        /// <summary>
        /// Returns true only when the campaign and all its rows were committed; every cancel or
        /// error path closes both connections and returns false.
        /// </summary>
        public bool ErstelleSerienbriefaktion(string oracle_Datenbank)
        {
            bool myFunctionReturnValue = true;
            string SQL;
            string mdbQuelle = "LORBEVEL";

            // The parameter database source name is fixed; the Oracle connection string is looked
            // up in it by the passed database name.
            MDB = new SYVELIO.Datenbankfunktionen.mdb(mdbQuelle);
            ORCL = new SYVELIO.Datenbankfunktionen.Orcl(MDB.HoleVerbindungsstring(oracle_Datenbank));

            // Every statement run through orclCmd after this point belongs to this transaction
            // until Commit or Rollback.
            transe1 = ORCL.connOra.BeginTransaction();
            Oracle.ManagedDataAccess.Client.OracleCommand orclCmd = ORCL.connOra.CreateCommand();
            SYVELIO.xlsZellnavi zn = new xlsZellnavi();
            Hausanschlussangebote.Adresse_Angebote_neu adr = new Hausanschlussangebote.Adresse_Angebote_neu();
            // Captured before the dialog opens, so the history rows carry the time the dialog was
            // started, not the time of the commit.
            DateTime jetzt = DateTime.Now;
            Form_Objekteholen = new FormPrjDALRARIX_SerienbriefaktionObjekte();
            // Both loaders must run before ShowDialog, because they fill the dialog's municipality
            // lists and also load the "Gebäude" and "Flurstücke" result sets that HoleGebäudeIds
            // and HoleFlstIds filter later.
            Oracle_Adressen(ORCL, MDB);
            LeseFlstFuerAuswahl(ORCL, MDB);

            Application.EnableVisualStyles();

            Form_Objekteholen.ShowDialog();

            // Cancelling closes both connections and disposes the dialog; no data has been written
            // yet at this point.
            if (Form_Objekteholen.Abbruch)
            {
                ORCL.VerbSchliessen();
                MDB.VerbSchliessen();
                Form_Objekteholen.Dispose();
                return false;
            }

            //Gebäudenaufteilung
            Console.WriteLine("Gebäude:\n" + Form_Objekteholen.Ausgewaehlte_Geb_Gemeinde + "," + Form_Objekteholen.Ausgewaehlte_Geb_Straße + ", HNr:" + Form_Objekteholen.Eingetragene_Geb_HNrs);
            //Flstaufteilung
            Console.WriteLine("Flurstücke:\n" + Form_Objekteholen.Ausgewaehlte_Flst_Gemeinde + "," + Form_Objekteholen.Ausgewaehlte_Flst_Gemarkung + ", FlstNummern:" + Form_Objekteholen.Eingetragene_Flst_FlstNummern);
            // Both calls append to ObjektIds, so buildings and parcels end up in one combined,
            // distinct ID list used for all later SQL.
            HoleGebäudeIds(Form_Objekteholen.Ausgewaehlte_Geb_Gemeinde, Form_Objekteholen.Ausgewaehlte_Geb_Straße, Form_Objekteholen.Eingetragene_Geb_HNrs);
            HoleFlstIds(Form_Objekteholen.Ausgewaehlte_Flst_Gemeinde, Form_Objekteholen.Ausgewaehlte_Flst_Gemarkung, Form_Objekteholen.Eingetragene_Flst_FlstNummern);

            

            // Outer query numbers each result row. ID_KONTAKTAUFNAHME and ID_KOMBI are the current
            // table maximum plus ROWNUM; with a maximum of 40 and three rows, they become 41, 42
            // and 43. The inner query gives every row the same ID_SERIENBRIEF, the maximum plus
            // one. It picks the person from the EIG join if one exists, else from the BEW join,
            // else 0.
            SQL = "    SELECT  \n" +
                   "    A.*, \n" +
                   "      (SELECT NVL(MAX(ID),0) FROM T_DALRARIX_HA_KONTAKTAUFNAHMEN) + ROWNUM AS ID_KONTAKTAUFNAHME, \n" +
                   "      (SELECT NVL(MAX(ID_KOMBI),0) FROM T_DALRARIX_HA_FLSTUGEB_SERIENBRIEFE) + ROWNUM AS ID_KOMBI  \n" +
                   "    FROM \n" +
                   "       ( \n" +
                   "             SELECT DISTINCT \n" +
                   "             (SELECT NVL(MAX(ID_SERIENBRIEF),0)+1 FROM T_DALRARIX_HA_FLSTUGEB_SERIENBRIEFE) AS ID_SERIENBRIEF, \n" +
                   "              GEB.ID_FLSTOGEB, \n" +
                   "              CASE \n" +
                   "              WHEN NVL(MAX(EIG.ID),0) > 0 THEN MAX(EIG.ID)  \n" +
                   "              WHEN NVL(MAX(BEW.ID),0) > 0 THEN MAX(BEW.ID) \n" +
                   "              ELSE 0    \n" +
                   "              END ID_PERSON, \n" +
                   "              GEB.STRASSE AS GEB_STRASSE, GEB.GEMEINDE AS GEB_GEMEINDE, GEB.HNR AS GEB_HNR,  \n" +
                   "              NVL(cyraria_ha.BEZEICHNER,'x') AS CV_HA" +
                   "               FROM \n" +
                   "               ( \n";

            StringBuilder sb = new StringBuilder();
            sb.Append(SQL);

            // Builds the GEB derived table as one single-row SELECT per ID, each followed by
            // UNION; a missing house number becomes 'xxx'.
            StringBuilder inner = new StringBuilder("");
            foreach (string gebaeude_Id in ObjektIds)
            {
                inner.Append("SELECT " + gebaeude_Id +" AS ID_FLSTOGEB, STRASSE, GEMEINDE, NVL(HNR,'xxx') AS HNR FROM T_DALRARIX_HA_FLST_UND_GEBAEUDE WHERE ID_FLSTOGEB = " + gebaeude_Id + "\n UNION \n");
            }

            // An empty ID list would leave only the dummy row below, so the run stops here with a
            // message instead of building an empty query.
            if (inner.Length == 0)
            {
                SYVELIO.MeldungsFenster.Zeigen("Keine Objekte gefunden!\r\nProgramm wird abgebrochen.");
                MDB.VerbSchliessen();
                ORCL.VerbSchliessen();
                return false;
            }


            sb.Append(inner);
            // Dummy row that closes the trailing UNION left by the loop; its NULL ID is removed
            // again by WHERE GEB.ID_FLSTOGEB IS NOT NULL.
            sb.Append("\nSELECT NULL, NULL, NULL, 'xxx' FROM DUAL\n");

            // The house-connection join key is GEMEINDE;STRASSE;HNR with spaces removed from HNR,
            // so HNR "12 a" looks up "…;…;12a"; CV_HA becomes 'x' when no connection row matches.
            sb.Append("      ) GEB \n" +//Ende der Subabfrage
                         "                   LEFT JOIN \n" +
                         "                   T_DALRARIX_HA_PERSONEN EIG \n" +
                         "                     ON GEB.ID_FLSTOGEB = EIG.ID_FLSTOGEB \n" +
                         "                     AND EIG.EIGENSCHAFT = 22 \n" +
                         "                     AND EIG.HISTORIE = 1 \n" +
                         "                     LEFT JOIN  \n" +
                         "                         T_DALRARIX_HA_PERSONEN BEW \n" +
                         "                         ON GEB.ID_FLSTOGEB = BEW.ID_FLSTOGEB \n" +
                         "                         AND BEW.EIGENSCHAFT = 21 \n" +
                         "                         AND BEW.HISTORIE = 1  \n" +
                         "                         LEFT JOIN \n" +
                         "                         mv_gas_hausanschluesse cyraria_ha \n" +
                         "                         ON cyraria_ha.bezeichner = GEB.GEMEINDE||';'||GEB.STRASSE||';'||REGEXP_REPLACE(GEB.HNR,' ','') \n" +
                         "             WHERE GEB.ID_FLSTOGEB IS NOT NULL \n" +
                         "             GROUP BY GEB.ID_FLSTOGEB, GEB.STRASSE, GEB.GEMEINDE, GEB.HNR, NVL(cyraria_ha.BEZEICHNER,'x') \n" +
                         "             ORDER BY GEB.ID_FLSTOGEB \n" +
                         "         ) A ");
            // With this option only objects whose CV_HA is 'x' remain, which are those with no
            // matching row in mv_gas_hausanschluesse.
            if (Form_Objekteholen.nurGebaeudeOhneHA)
            {
                sb.Append("\r\n WHERE CV_HA = 'x'");

            }

            // Result rows are keyed by ID_KOMBI, which is unique per row because of ROWNUM.
            ORCL.Abfrage("Objekte", sb.ToString(), "ID_KOMBI");
            List<Felder> Objektausprägungen = new List<Felder>();

            try
            {
                foreach (KeyValuePair<string, Dictionary<string, string>> objekt in ORCL.AbfragenDict["Objekte"])
                {
                    Felder gfld = default(Felder);
                    gfld.id_serienbrief = objekt.Value["ID_SERIENBRIEF"];
                    gfld.id_flstogeb = objekt.Value["ID_FLSTOGEB"];
                    gfld.id_person = objekt.Value["ID_PERSON"];
                    // The person falls back to "0" after the warning, so the letter and contact
                    // rows are still created for this object.
                    if (gfld.id_person == null)
                    {
                        SYVELIO.MeldungsFenster.Zeigen("Beim Flurstück/dem Gebäude mit der ID \n" + gfld.id_flstogeb + "\n ist keine Kontaktperson vorhanden, an die der Brief adressiert werden kann!\n Bitte nachträglich beim Flurstück/ beim Gebäude anlegen und VOR dem Erstellen der Serienbriefe auswählen!");
                        gfld.id_person = "0";
                    }
                    gfld.id_kontaktaufnahme = objekt.Value["ID_KONTAKTAUFNAHME"];
                    gfld.geb_gemeinde = objekt.Value["GEB_GEMEINDE"];
                    gfld.geb_strasse = objekt.Value["GEB_STRASSE"];
                    Objektausprägungen.Add(gfld);

                }
            }
            catch (Exception ex)
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Einlesen der Daten \n\n" + ex?.ToString() + "\n\n" + sb.ToString());
                ORCL.VerbSchliessen();
                MDB.VerbSchliessen();
                return false;
            }


            // An empty result, for example when every object already has a house connection and
            // the filter is active, rolls back and closes everything.
            if (Objektausprägungen.Count == 0)
            {
                AbbruchUndRollback("Es wurden keine Gebäude oder Flurstücke gefunden\nBefragung wird NICHT erstellt.");
                return false;
            }

            // -----------------Anlegen der Daten in der Datenbank---------------

            Dictionary<string, ScriptUndFehlermeldung> Datensatzabschnitt2 = new Dictionary<string, ScriptUndFehlermeldung>();

            // The project number is set on every collected ID, including objects the CV_HA filter
            // dropped from Objektausprägungen.
            Datensatzabschnitt2.Add("UPDATE_ProjektNr_FlstUndGebäude", new ScriptUndFehlermeldung("UPDATE T_DALRARIX_HA_FLST_UND_GEBAEUDE SET KOO_PROJEKT_NR = '" + SqlText(Form_Objekteholen.Koordinierungsnummer) + "' WHERE ID_FLSTOGEB IN (" + string.Join(",", ObjektIds) + ")", "Fehler 0-b beim Aktualisieren der Projektnummern"));

            // Campaign header row. All rows share one ID_SERIENBRIEF, so Last() returns that
            // value. GEMEINDE falls back from the building municipality to the parcel
            // municipality, and STRASSE from the street to the Gemarkung.
            Datensatzabschnitt2.Add("INSERT_Serienbriefaktion", new ScriptUndFehlermeldung(
                    "INSERT INTO T_DALRARIX_HA_SERIENBRIEFE (ID_SERIENBRIEF, BEFRAGUNG_ABGESCHLOSSEN, SERIENBRIEF_DATUM, GEBAEUDE, FLURSTUECKE, GEMEINDE, STRASSE, KOO_PROJEKT_NR)" +
                    "          VALUES (  " +
                    Objektausprägungen.Last().id_serienbrief +
                    ", 0, TO_CHAR(SYSDATE, 'DD.MM.YYYY') ,'" +
                    SqlText(Form_Objekteholen.Ausgewaehlte_Geb_Gemeinde) + " " +
                    SqlText(Form_Objekteholen.Ausgewaehlte_Geb_Straße) + " " +
                    SqlText(Form_Objekteholen.Eingetragene_Geb_HNrs) + "', '" +
                    SqlText(Form_Objekteholen.Ausgewaehlte_Flst_Gemeinde) + " " +
                    SqlText(Form_Objekteholen.Ausgewaehlte_Flst_Gemarkung) + " " +
                    SqlText(Form_Objekteholen.Eingetragene_Flst_FlstNummern) + "', '" +
                    SqlText(SYVELIO.Allgemein.NVL(Form_Objekteholen.Ausgewaehlte_Geb_Gemeinde, Form_Objekteholen.Ausgewaehlte_Flst_Gemeinde)) + "', '" +
                    SqlText(SYVELIO.Allgemein.NVL(Form_Objekteholen.Ausgewaehlte_Geb_Straße, Form_Objekteholen.Ausgewaehlte_Flst_Gemarkung)) + "', '" +
                    SqlText(Form_Objekteholen.Koordinierungsnummer) +
                    "' ) ",
                    "Fehler 2 - b beim Erstellen der Serienbriefaktion"));

            // Replacing A.* narrows the reused object query to exactly the five columns named in
            // the INSERT below, in the same order as the outer SELECT: ID_SERIENBRIEF,
            // ID_FLSTOGEB, ID_PERSON, then ID_KONTAKTAUFNAHME and ID_KOMBI.
            string sqlSB = sb.ToString();
            sqlSB = Regex.Replace(sqlSB, @"A\.\*", @"A.ID_SERIENBRIEF, A.ID_FLSTOGEB, A.ID_PERSON");
            sb.Clear();
            sb.Append(sqlSB);

            // The letter rows are inserted by running the object query again, so the
            // max-plus-ROWNUM IDs are recomputed at execution time. They equal the values already
            // read only while the underlying table maxima are unchanged.
            Datensatzabschnitt2.Add("INSERT_Serienbriefe", new ScriptUndFehlermeldung(
                "    INSERT INTO T_DALRARIX_HA_FLSTUGEB_SERIENBRIEFE \n" +
                "    (ID_SERIENBRIEF, ID_FLSTOGEB, ID_PERSON, ID_KONTAKTAUFNAHME, ID_KOMBI) \n" +
                sb.ToString(),
                "Fehler beim Anlegen der Serienbriefe"));

            StringBuilder kontAufnahme = new StringBuilder();
            // Day and month are not zero-padded here, unlike the DD.MM.YYYY format used for
            // SERIENBRIEF_DATUM in the header row.
            string jetzt_string = jetzt.Day.ToString() + "." + jetzt.Month.ToString() + "." + jetzt.Year.ToString();

            // One contact row per object, with KONTAKTAUFNAHME_ART 3, using the contact IDs read
            // from the object query.
            kontAufnahme.Append(
                "INSERT INTO T_DALRARIX_HA_KONTAKTAUFNAHMEN (ID, ID_PERSON, ID_FLSTOGEB, KONTAKTAUFNAHME_ART) \n" +
                " SELECT * FROM \n(\n"
                );
            foreach (Felder objektausprägung in Objektausprägungen)
            {
                kontAufnahme.Append(" SELECT " + objektausprägung.id_kontaktaufnahme + " AS id_kontaktaufnahme, " + objektausprägung.id_person + ", " + objektausprägung.id_flstogeb + " , 3 FROM DUAL \n UNION \n");
            }

            // The same NULL-row trick closes the trailing UNION, and the outer WHERE removes that
            // row before insertion.
            kontAufnahme.Append("\nSELECT null,null,null,null FROM DUAL\n) B \nWHERE\n B.id_kontaktaufnahme IS NOT NULL");

            Datensatzabschnitt2.Add("INSERT_Kontaktaufnahmen", new ScriptUndFehlermeldung(
                kontAufnahme.ToString(),
                  "Fehler 3 beim Einfügen der SB-Aktion in die Kontaktaufnahme-Tabelle"
                ));


            StringBuilder änderungsverfolgung = new StringBuilder();

            // History rows record the user name and the time captured before the dialog, one per
            // new contact ID, for table T_DALRARIX_HA_KONTAKTAUFNAHMEN.
            änderungsverfolgung.Append(
                "INSERT INTO T_DALRARIX_HA_HISTORIE (GEAENDERT_DATUM,GEAENDERT_VON,TABELLE,ID) \n" +
                " SELECT * FROM \n(\n"
                );
            foreach (Felder objektausprägung in Objektausprägungen)
            {
                änderungsverfolgung.Append(" SELECT '" + jetzt_string + "', '" + SqlText(Environment.UserName) + "','T_DALRARIX_HA_KONTAKTAUFNAHMEN', " + objektausprägung.id_kontaktaufnahme + " AS id_kontaktaufnahme FROM DUAL \n UNION \n");
            }

            änderungsverfolgung.Append("\nSELECT null,null,null,null FROM DUAL\n) B \nWHERE\n B.id_kontaktaufnahme IS NOT NULL");



            Datensatzabschnitt2.Add("INSERT_Änderungsverfolgung", new ScriptUndFehlermeldung(
                änderungsverfolgung.ToString(),
                  "Fehler 4 beim Einfügen der Protokolldaten in die Protokolltabelle"
                ));


            // The statements run on the shared command inside transe1 in the dictionary's
            // enumeration order; the first failure shows its message with the exception, rolls
            // everything back and returns false.
            foreach (var datensatz in Datensatzabschnitt2)
            {
                try
                {
                    orclCmd.CommandText = datensatz.Value.Script;
                    orclCmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    AbbruchUndRollback(datensatz.Value.Fehlermeldung + "\n\n" + ex?.ToString());
                    return false;
                }
            }

            // Only after this commit does the follow-up script run, so a failure below does not
            // undo the campaign rows.
            transe1.Commit();

            // The parameter row with this exact Name must exist; First() throws on an empty
            // result.
            MDB.Abfrage("getscript_updatekontaktaufnahme", "SELECT Wert, Name FROM T_Allgemeine_Parameter WHERE " +
                                                            " Name = 'DALRARIX > Angebote HA > Befragungen > Interessenstatus übernehmen'", "Name");
            string sql_script = MDB.AbfragenDict["getscript_updatekontaktaufnahme"].Values.First()["Wert"];
            // The stored query contains the placeholder PH_ID_SERIENBRIEF, which is replaced by
            // the new campaign ID before it runs.
            sql_script = sql_script.Replace("PH_ID_SERIENBRIEF", Objektausprägungen.Last().id_serienbrief);
            ORCL.Abfrage("updatesKont", sql_script, "ID");
            List<string> sql_scripte = new List<string>();
            // The query yields rows whose SCRIPT column holds SQL statements; these are collected
            // and executed together outside the committed transaction.
            if (ORCL.AbfragenDict.ContainsKey("updatesKont"))
            {
                foreach (var script in ORCL.AbfragenDict["updatesKont"].Values)
                {
                    System.Console.WriteLine(script["SCRIPT"]);
                    sql_scripte.Add(script["SCRIPT"]);
                }

                ORCL.ScripteAusführen(sql_scripte);
            }
            SYVELIO.MeldungsFenster.Zeigen("Die Befragung wurde erfolgreich angelegt.\n\nVor dem Erstellen von Serienbriefen ergänzen Sie bitte noch \n den Datensatz in der Tabelle \n  \"Wärmeatlas > Befragungen\"");

            MDB.VerbSchliessen();
            ORCL.VerbSchliessen();

            return myFunctionReturnValue;
        }

        /// <summary>
        /// Shared error exit once the transaction is open: show the message, roll back, close both
        /// connections. Callers return false right after it.
        /// </summary>
        private void AbbruchUndRollback(string meldung)
        {
            SYVELIO.MeldungsFenster.Zeigen(meldung);
            transe1.Rollback();
            ORCL.VerbSchliessen();
            MDB.VerbSchliessen();
        }

        /// <summary>
        /// Doubles single quotes for use inside SQL string literals, so O'Brien becomes O''Brien;
        /// null stays null.
        /// </summary>
        private static string SqlText(string wert)
        {
            return wert?.Replace("'", "''");
        }


        /// <summary>
        /// Adds to ObjektIds the IDs of buildings in the given municipality and street, read from
        /// the "Gebäude" result set that Oracle_Adressen loaded. An empty or null range selects the
        /// whole street. Otherwise the input is a ';'-separated list of single house numbers and
        /// from-to ranges. The method returns the shared, de-duplicated list.
        /// </summary>
        public List<string> HoleGebäudeIds(string Gemeinde, string Straße, string Hausnummernbereich)
        {
            int von_Hausnummer;
            int bis_Hausnummer;

            // Filters the preloaded DataTable in memory; both values are inserted into the filter
            // expression unescaped.
            DataRow[] Gebäudeids = ORCL.Abfragen["Gebäude"].Select("GEMEINDE = '" + Gemeinde + "' AND STRASSE = '" + Straße + "' ");
            if (SYVELIO.Allgemein.NVL(Hausnummernbereich, "") == "")
            {
                //wenn Hnr nicht vorhanden alles zurückgeben
                var z = Gebäudeids.Select(sub => new { gebäudeids = sub["ID_FLSTOGEB"], gemd = sub["GEMEINDE"], str = sub["STRASSE"], hnr = sub["HNR"] });
                Console.WriteLine("------------------------------------------------");
                Console.WriteLine("Alle Gebäude in Straße " + Straße + ":");
                Console.WriteLine("------------------------------------------------");

                foreach (var el in z)
                {
                    Console.WriteLine("Straße '" + Straße + "': " + el.gemd?.ToString() + " " + el.str?.ToString() + " " + el.hnr?.ToString() + " (" + el.gebäudeids?.ToString() + ")");
                    ObjektIds.Add(el.gebäudeids.ToString());
                }
            }
            else
            {
                //entfernt sämtliche Leerstellen aus string im Falle einer Eingabe von Hnr
                string Hausnummernbereich_leerraum_entfernt = Regex.Replace(Hausnummernbereich, @" ", "");
                string extraktion;
                List<string> extrahierte_Hausnummernbereiche = new List<string>();

                // Splits off the text before the first ';' on each pass. "1-5;7;9a" yields "1-5"
                // and then "7", and the loop ends with "9a" left over.
                while (Hausnummernbereich_leerraum_entfernt != "" && Hausnummernbereich_leerraum_entfernt.Contains(";"))
                {
                    extraktion = Regex.Replace(Hausnummernbereich_leerraum_entfernt, @"^(.*?);(.*)$", match =>
                    {
                        return match.Groups[1].Value;
                    });

                    Hausnummernbereich_leerraum_entfernt = Regex.Replace(Hausnummernbereich_leerraum_entfernt, @"^(.*?);(.*)$", match =>
                    {
                        return match.Groups[2].Value;
                    });

                    Console.WriteLine("rausgeholt: " + extraktion);
                    Console.WriteLine("machleer: " + Hausnummernbereich_leerraum_entfernt);
                    extrahierte_Hausnummernbereiche.Add(extraktion);
                }

                // The remainder after the last ';' is added here; a trailing ';' therefore adds an
                // empty group, which matches only rows whose HNR text is empty.
                extrahierte_Hausnummernbereiche.Add(Hausnummernbereich_leerraum_entfernt);

                foreach (string hnrgruppe in extrahierte_Hausnummernbereiche)
                {
                    if (hnrgruppe.Contains("-")) // Bereiche die Bindestrich enthalten 
                    {
                        // Splits at the first '-'; both sides must be plain integers, or
                        // Convert.ToInt32 throws.
                        von_Hausnummer = Convert.ToInt32(Regex.Replace(hnrgruppe, @"^(.*?)-(.*)$", match =>
                        {
                            return match.Groups[1].Value;
                        }));

                        bis_Hausnummer = Convert.ToInt32(Regex.Replace(hnrgruppe, @"^(.*?)-(.*)$", match =>
                        {
                            return match.Groups[2].Value;
                        }));

                        // Compares the leading digits of each HNR with the inclusive range. With
                        // range "10-20", "12a" gives 12 and is kept, and "7/1" gives 7 and is
                        // dropped. The NVL fallback "-1" is meant for house numbers without
                        // leading digits.
                        var z = Gebäudeids.Where(sub => Convert.ToInt32(SYVELIO.Allgemein.NVL(Regex.Replace(sub["HNR"].ToString(), @"^(\d*)?(/|-| |a|b|c|d|e|f|g|h){0,1}(.*)$", "$1"), "-1")) >= von_Hausnummer && !(Convert.ToInt32(SYVELIO.Allgemein.NVL(Regex.Replace(sub["HNR"].ToString(), @"^(\d*)?(/|-| |a|b|c|d|e|f|g|h){0,1}(.*)$", "$1"), "-1")) > bis_Hausnummer)).
                                            Select(sub => new { gebäudeids = sub["ID_FLSTOGEB"], gemd = sub["GEMEINDE"], str = sub["STRASSE"], hnr = sub["HNR"] });
                        Console.WriteLine("------------------------------------------------");
                        Console.WriteLine("Alle Gebäude im HNr-Bereich " + hnrgruppe + ":");
                        Console.WriteLine("------------------------------------------------");
                        foreach (var el in z)
                        {
                            Console.WriteLine("Gruppe '" + hnrgruppe + "': " + el.gemd?.ToString() + " " + el.str?.ToString() + " " + el.hnr?.ToString() + " (" + el.gebäudeids?.ToString() + ")");
                            ObjektIds.Add(el.gebäudeids.ToString());
                        }

                        continue;
                    }

                    // für Einzelwerte ohne Bindestrich
                    var abn = Gebäudeids.Where(sub => sub["HNR"].ToString() == hnrgruppe).
                                Select(sub => new { gebäudeids = sub["ID_FLSTOGEB"], gemd = sub["GEMEINDE"], str = sub["STRASSE"], hnr = sub["HNR"] });

                    Console.WriteLine("------------------------------------------------");
                    Console.WriteLine("Einzelnes Gebäude mit HNr " + hnrgruppe + ":");
                    Console.WriteLine("------------------------------------------------");

                    foreach (var el in abn)
                    {
                        Console.WriteLine("Einzelgebäude '" + hnrgruppe + "': " + el.gemd?.ToString() + " " + el.str?.ToString() + " " + el.hnr?.ToString() + " (" + el.gebäudeids?.ToString() + ")");
                        ObjektIds.Add(el.gebäudeids.ToString());
                    }
                }
            }

            // Distinct removes IDs added twice by overlapping groups or by both lookup methods.
            ObjektIds = ObjektIds.Distinct().ToList();
            return ObjektIds;
        }

        /// <summary>
        /// Same selection logic as HoleGebäudeIds, applied to parcels of one municipality and
        /// Gemarkung using FLURSTUECKSNUMMER. Matches are appended to the shared ObjektIds list.
        /// </summary>
        public List<string> HoleFlstIds(string Gemeinde, string Gemarkung, string Flstnummernbereich)
        {
            int von_FlstNummer;
            int bis_FlstNmmer;

            // Uses the "Flurstücke" result set loaded by LeseFlstFuerAuswahl, already limited to
            // objects with exactly one parcel row.
            DataRow[] Flstids = ORCL.Abfragen["Flurstücke"].Select("GEMEINDE = '" + Gemeinde + "' AND GEMARKUNG = '" + Gemarkung + "' ");
            if (SYVELIO.Allgemein.NVL(Flstnummernbereich, "") == "")
            {
                //wenn Flstnr nicht vorhanden alles zurückgeben
                var z = Flstids.Select(sub => new { flurstücksids = sub["ID_FLSTOGEB"], gemd = sub["GEMEINDE"], gemk = sub["GEMARKUNG"], flstnr = sub["FLURSTUECKSNUMMER"] });
                Console.WriteLine("------------------------------------------------");
                Console.WriteLine("Alle Flurstücke in Gemarkung " + Gemarkung + ":");
                Console.WriteLine("------------------------------------------------");

                foreach (var el in z)
                {
                    Console.WriteLine("Gemarkung '" + Gemarkung + "': " + el.gemd?.ToString() + " " + el.gemk?.ToString() + " " + el.flstnr?.ToString() + " (" + el.flurstücksids?.ToString() + ")");
                    ObjektIds.Add(el.flurstücksids.ToString());
                }
            }
            else
            {
                //entfernt sämtliche Leerstellen aus string im Falle einer Eingabe von Flstnr
                string Flstnummernbereich_leerraum_entfernt = Regex.Replace(Flstnummernbereich, @" ", "");
                string extraktion;
                List<string> extrahierte_Flstnummernbereiche = new List<string>();

                // Splits the ';'-separated list as in HoleGebäudeIds; "3-8;12" yields "3-8" and
                // then "12".
                while (Flstnummernbereich_leerraum_entfernt != "" && Flstnummernbereich_leerraum_entfernt.Contains(";"))
                {
                    extraktion = Regex.Replace(Flstnummernbereich_leerraum_entfernt, @"^(.*?);(.*)$", match =>
                    {
                        return match.Groups[1].Value;
                    });

                    Flstnummernbereich_leerraum_entfernt = Regex.Replace(Flstnummernbereich_leerraum_entfernt, @"^(.*?);(.*)$", match =>
                    {
                        return match.Groups[2].Value;
                    });

                    Console.WriteLine("rausgeholt: " + extraktion);
                    Console.WriteLine("machleer: " + Flstnummernbereich_leerraum_entfernt);
                    extrahierte_Flstnummernbereiche.Add(extraktion);
                }

                extrahierte_Flstnummernbereiche.Add(Flstnummernbereich_leerraum_entfernt);

                foreach (string flstnrgruppe in extrahierte_Flstnummernbereiche)
                {
                    if (flstnrgruppe.Contains("-")) // Bereiche die Bindestrich enthalten 
                    {
                        // Both bounds must be plain integers; "3a-8" makes Convert.ToInt32 throw.
                        von_FlstNummer = Convert.ToInt32(Regex.Replace(flstnrgruppe, @"^(.*?)-(.*)$", match =>
                        {
                            return match.Groups[1].Value;
                        }));

                        bis_FlstNmmer = Convert.ToInt32(Regex.Replace(flstnrgruppe, @"^(.*?)-(.*)$", match =>
                        {
                            return match.Groups[2].Value;
                        }));

                        // Keeps parcels whose leading digits lie within the inclusive range, so
                        // "5/2" counts as 5.
                        var z = Flstids.Where(sub => Convert.ToInt32(SYVELIO.Allgemein.NVL(Regex.Replace(sub["FLURSTUECKSNUMMER"].ToString(), @"^(\d*)?(/|-| |a|b|c|d|e|f|g|h){0,1}(.*)$", "$1"), "-1")) >= von_FlstNummer && !(Convert.ToInt32(SYVELIO.Allgemein.NVL(Regex.Replace(sub["FLURSTUECKSNUMMER"].ToString(), @"^(\d*)?(/|-| |a|b|c|d|e|f|g|h){0,1}(.*)$", "$1"), "-1")) > bis_FlstNmmer)).
                                            Select(sub => new { flurstücksids = sub["ID_FLSTOGEB"], gemd = sub["GEMEINDE"], gemk = sub["GEMARKUNG"], flstnr = sub["FLURSTUECKSNUMMER"] });
                        Console.WriteLine("------------------------------------------------");
                        Console.WriteLine("Alle Flurstücke im Flurstücksnummernbereich " + flstnrgruppe + ":");
                        Console.WriteLine("------------------------------------------------");
                        foreach (var el in z)
                        {
                            Console.WriteLine("Gruppe '" + flstnrgruppe + "': " + el.gemd?.ToString() + " " + el.gemk?.ToString() + " " + el.flstnr?.ToString() + " (" + el.flurstücksids?.ToString() + ")");
                            ObjektIds.Add(el.flurstücksids.ToString());
                        }

                        continue;
                    }

                    // für Einzelwerte ohne Bindestrich
                    var abn = Flstids.Where(sub => sub["FLURSTUECKSNUMMER"].ToString() == flstnrgruppe).
                                Select(sub => new { flurstücksids = sub["ID_FLSTOGEB"], gemd = sub["GEMEINDE"], gemk = sub["GEMARKUNG"], flstnr = sub["FLURSTUECKSNUMMER"] });

                    Console.WriteLine("------------------------------------------------");
                    Console.WriteLine("Einzelnes Flurstücke mit HNr " + flstnrgruppe + ":");
                    Console.WriteLine("------------------------------------------------");

                    foreach (var el in abn)
                    {
                        Console.WriteLine("EinzelFlurstücke '" + flstnrgruppe + "': " + el.gemd?.ToString() + " " + el.gemk?.ToString() + " " + el.flstnr?.ToString() + " (" + el.flurstücksids?.ToString() + ")");
                        ObjektIds.Add(el.flurstücksids.ToString());
                    }
                }
            }

            // Removes duplicates across both ID lookups and overlapping groups.
            ObjektIds = ObjektIds.Distinct().ToList();
            return ObjektIds;
        }


        /// <summary>
        /// Loads all buildings into the shared "Gebäude" result set and builds a sorted
        /// municipality-to-streets map for the dialog. The parameters shadow the ORCL and MDB
        /// fields, so the passed connections are used here.
        /// </summary>
        public Dictionary<string, List<string>> Oracle_Adressen(SYVELIO.Datenbankfunktionen.Orcl ORCL, SYVELIO.Datenbankfunktionen.mdb MDB)
        {
            List<String> Strassen;
            Dictionary<string, List<string>> Dict_Gemd_Strassen = new Dictionary<string, List<string>>();

            MDB.Abfrage("Gebäude", "SELECT [SQL], Id FROM T_Sachdaten_Tabellen WHERE ID = 'Gas > DALRARIX > Gebäude' ", "Id");
            // The query text itself is stored in the local parameter database under the id 'Gas >
            // DALRARIX > Gebäude'.
            ORCL.Abfrage("Gebäude", MDB.AbfragenDict["Gebäude"].Values.First()["SQL"], "ID_FLSTOGEB");

            // Municipalities are de-duplicated and sorted, so each becomes exactly one dictionary
            // key and Add cannot hit a duplicate.
            List<string> Gemeinden = (ORCL.Abfragen["Gebäude"].Select().AsEnumerable().Select(x => x["GEMEINDE"].ToString()).Distinct().ToList());
            Gemeinden.Sort();
            foreach (var gemd in Gemeinden)
            {
                // Each municipality gets its own list, filled from a DataTable filter on that
                // municipality and then de-duplicated and sorted.
                Strassen = new List<string>();
                Strassen.Clear();
                foreach (DataRow dr in ORCL.Abfragen["Gebäude"].Select("GEMEINDE = '" + gemd + "'"))
                {
                    Strassen.Add(dr["STRASSE"].ToString());
                }

                Strassen = Strassen.Distinct().ToList();
                Strassen.Sort();

                Console.WriteLine(gemd + " hat " + Strassen.Count() + " Straßen.");
                Dict_Gemd_Strassen.Add(gemd, Strassen);
            }

            // The dialog assignment is wrapped so that any exception it raises is ignored and the
            // map is still returned.
            try
            {
                Form_Objekteholen.Geb_Gemd_Straßen = Dict_Gemd_Strassen;
            }
            catch { }
            return Dict_Gemd_Strassen;
        }


        /// <summary>
        /// Loads parcels into the shared "Flurstücke" result set and builds a
        /// municipality-to-Gemarkungen map for the dialog; unlike the street map, the municipality
        /// keys are not sorted.
        /// </summary>
        public Dictionary<string, List<string>> LeseFlstFuerAuswahl(SYVELIO.Datenbankfunktionen.Orcl ORCL, SYVELIO.Datenbankfunktionen.mdb MDB)
        {
            List<String> gemarkung;
            Dictionary<string, List<string>> Dict_Gemd_Gemarkungen = new Dictionary<string, List<string>>();

            MDB.Abfrage("Flurstücke", "SELECT [SQL], Id FROM T_Sachdaten_Tabellen WHERE ID = 'Gas > DALRARIX > Flurstücke' ", "Id");

            //diese where bedingung sorgt dafür, dass nur Flstnr angezeigt werden, die pro Flstobj nur die Flstnr einfügen  
            string ergänzung = " AND FLST.ID_FLSTOGEB IN" +                   
                                                     "(SELECT ID_FLSTOGEB FROM MV_DALRARIX_ALKIS_FLURSTUECKE GROUP BY ID_FLSTOGEB HAVING count(*) = 1)";
            
            // The stored query text is read from the parameter database by its fixed ID and
            // extended before it runs on Oracle.
            string sql =  MDB.AbfragenDict["Flurstücke"].Values.First()["SQL"] + ergänzung;
            
            ORCL.Abfrage("Flurstücke", sql, "ID_FLSTOGEB");

            List<string> Gemeinden = ((ORCL.Abfragen["Flurstücke"].Select().AsEnumerable().Select(x => x["GEMEINDE"].ToString()).Distinct().ToList()));
            foreach (var gemd in Gemeinden)
            {
                // Each municipality gets its own Gemarkung list, filled from a DataTable filter on
                // that municipality.
                gemarkung = new List<string>();
                gemarkung.Clear();
                foreach (DataRow dr in ORCL.Abfragen["Flurstücke"].Select("GEMEINDE = '" + gemd + "'"))
                {
                    gemarkung.Add(dr["GEMARKUNG"].ToString());
                }

                // Gemarkungen are de-duplicated and sorted per municipality.
                gemarkung = gemarkung.Distinct().ToList();
                gemarkung.Sort();
                Console.WriteLine(gemd + " hat " + gemarkung.Count() + " Gemarkungen.");
                Dict_Gemd_Gemarkungen.Add(gemd, gemarkung);

                // The same dictionary object is assigned on each pass, so the dialog sees the
                // complete map once the loop has finished; any exception from the assignment is
                // ignored.
                try
                {
                    Form_Objekteholen.Flst_Gemd_Gemarkungen = Dict_Gemd_Gemarkungen;
                }
                catch { }


            }





            // Returns the map of municipalities to their Gemarkungen.
            return Dict_Gemd_Gemarkungen;
        }

    }
    
}
