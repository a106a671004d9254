/*
 * Imports track-installation measurement workbooks into Oracle. Importiere reads the import folder
 * from a parameter table and walks each file in every direct subfolder. For each file it reads the
 * Info, measuring-point, cross-level and, for names without letters, switch-blade sheets into
 * memory. It then resolves lookup keys, creates or updates the installation row and writes the
 * measurement and detail rows through stored procedures in separate transactions. Ids come from
 * HoleMaxId, each named query is removed from the shared Orcl object after reading, and false
 * means the import stopped.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SYVELIO;
using Oracle.ManagedDataAccess.Client;
using static SYVELIO.Datenbankfunktionen;

#endregion

namespace ImpGleisanlagen
{
    public class ExNOr
    {
        #region Properties

        public string[] XlsOrdnerListe { get; set; }

        public string cvUDVmdbPfad { get; set; }

        public string access_Datenquelle { get; set; }

        public string access_UserId { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns true after all folders are processed. It returns false when the import folder
        /// cannot be listed, when a file has no switch-blade data, when measuring-point or
        /// switch-blade writes fail, or when any other error escapes a file. Folder-level errors
        /// are only logged, and the next folder is tried.
        /// </summary>
        public bool Importiere()
        {
            // Importiert die Exceldateien aus den Unterordnern des Importverzeichnisses und schreibt die Daten nach Oracle

            var standort = "Obviro Darmstadt";

            // Fehlermeldungen des XLS-Einlesens als Output in Textdatei schreiben

            var sw = new StreamWriter(new FileInfo(("Gleise_Einlesen_Protokoll.txt")).FullName);

            // Konstanten
            const int zeileMP = 2; // Zeile MP-Daten
            // Row arguments passed to the sheet readers below, together with the file name,
            // Meldungsliste and the protocol writer.
            const int zeileQH = 1; // Zeile QH-Daten
            const int zeileZUP = 1; // Zeile ZUP-Daten

            var mdb  = new mdb(standort);
            // This second instance only holds the folder list. Id lookups, key lookups and
            // Meldungsliste come from the current instance.
            var ExNOr = new ExNOr();


            // Verbindung zu den Oracle DBs

            var ORCL = new Orcl(mdb.HoleVerbindungsstring("OBVIRO_SACHINFO"));


            // Welche Verzeichnisse werden importiert

            mdb.Abfrage("xlspfad", "SELECT Wert FROM T_ALLGEMEINE_PARAMETER WHERE NAME = 'Gleisanlagen > ExcelImport > Verzeichnis'", "Wert");


            // Takes the first row of the stored 'xlspfad' query. If the parameter row is missing,
            // First throws before the try below and the exception leaves Importiere.
            var VerzPfad = mdb.AbfragenDict["xlspfad"].First().Value["Wert"].ToString();


            try
            {
                // Only direct subfolders are imported, so files lying in the import folder itself
                // are never read. A missing folder shows the hint below and the method returns
                // false.
                ExNOr.XlsOrdnerListe = Directory.GetDirectories(VerzPfad);


                Console.WriteLine("\nAnzahl der Ordner: {0}.\n", ExNOr.XlsOrdnerListe.Length);
            }
            catch (Exception e)
            {
                MeldungsFenster.Zeigen("\nDer angegebene Datenordner \n" + VerzPfad + "\n existiert nicht.\n Evtl. fehlt der Backslash am Pfadende.\n\n (Ändern unter Verwaltung\\allgemeine Parameter\\Gleisanlagen > ExcelImport > Verzeichnis\n\nDetails:\n" + e);
                sw.Close();
                return false;
            }


            foreach (var l in ExNOr.XlsOrdnerListe)
            {
                Console.WriteLine("\n******************************" + " \n " + l + " \n" +
                                  "******************************\n");

                // Errors here that are not caught per file, such as those from GetFiles or the id
                // lookups, are only printed to the console. The loop then moves on to the next
                // folder.
                try
                {
                    var DirI  = new DirectoryInfo(l);
                    var fileI = DirI.GetFiles();


                    // id für einzufügende Datensätze based on Max-Id aus T_Gleise_Messungen bzw. T_Gleise_Anlagen

                    var newIdWMes = this.HoleMaxId("OBVIRO_SACHINFO.T_GLEISE_MESSUNGEN", "ID", ORCL) + 1;
                    // Ids are read once per folder and raised by one after each file. With an
                    // empty table HoleMaxId gives 1, so the first id used is 2.
                    var newIdWa   = this.HoleMaxId("OBVIRO_SACHINFO.T_GLEISE_ANLAGEN", "ID", ORCL)   + 1;


                    // alle Dateien im Ordner lesen

                    foreach (var fitem in fileI)
                    {
                        // Any exception not handled inside this block ends the whole import, not
                        // just this file.
                        try
                        {
                            // Connect (using OleDB) with the newFileXls
                            // Without a header row the sheets are addressed by the provider's
                            // default column names F1, F2 and so on.
                            var conn         = VerbExcelDS(fitem, "No");

                            Console.WriteLine("------ " + fitem + " ------");

                            #region Infoblatt Einlesen

                            var XLS_Info = new DS_Info();

                            sw.WriteLine("------------------\nInfoblatt\n-------------------");
                            // The same open connection is reused for every sheet of the file, and
                            // each Info row is also written to the protocol.
                            var XLSDatInfo = XLS_Info.LeseInfoDaten(conn, sw);

                            #endregion

                            #region Messpunkte Einlesen

                            var XLS_Mp   = new DS_MP();
                            sw.WriteLine("------------------\nMesspunkte\n-------------------");
                            // Meldungsliste of this instance is handed to every reader for every
                            // file.
                            var XLSDatMP = XLS_Mp.LeseMPDaten(conn, zeileMP, fitem.Name, Meldungsliste, sw);

                            #endregion

                            #region Querhöhen Einlesen

                            var XLS_QH   = new DS_QH();
                            sw.WriteLine("------------------\nQuerhöhen\n-------------------");
                            var XLSDatQH = XLS_QH.LeseQHDaten(conn, zeileQH, fitem.Name, Meldungsliste, sw);

                            #endregion

                            #region Zungenprüfung Einlesen

                            var XLS_ZUP   = new DS_ZUP();
                            // Files skipped by the name test below keep this empty instance, and
                            // the switch-blade write further down skips them by the same test.
                            var XLSDatZUP = XLS_ZUP;

                            // Switch-blade checks are read only when the file name, after removing
                            // ".XLS", holds no letter, e.g. "1234.XLS" gives "1234" and is read,
                            // "1234a.XLS" is skipped. The replace ignores case and its dot
                            // matches any character.
                            if (!Regex.IsMatch(Regex.Replace(fitem.Name, ".XLS", "", RegexOptions.IgnoreCase), "[a-zA-Z]"))
                            {
                                sw.WriteLine("------------------\nZungenprüfungen\n-------------------");
                                XLSDatZUP = XLS_ZUP.LeseZUPDaten(conn, zeileZUP, fitem.Name, Meldungsliste, sw);

                                // A null result ends the whole import, not only the processing of
                                // this file.
                                if (XLSDatZUP == null)
                                {
                                    MeldungsFenster.Zeigen("Zu Datei\n" + fitem.Name + "\ngibt es keine Zungenprüfungspunkte.\nProgrammabbruch.");
                                    sw.Close();
                                    return false;
                                }
                            }

                            #endregion

                            // All sheets are held in memory at this point, so the workbook is
                            // released before the Oracle writes.
                            conn.Close();
                            conn.Dispose();

                            #region Schreibe Voliegende Messungsdaten nach Oracle

                            // Bereich

                            var auswTab = "OBVIRO_SACHINFO.T_GLEISE_AUSWAHLFELDER";

                            // Quotes are doubled because these values are pasted into SQL text
                            // literals below.
                            var bezirkName   = SqlText(XLSDatInfo.Bezirk_Name);
                            var weicheNummer = SqlText(XLSDatInfo.Weiche_Nummer);
                            var weicheTyp    = SqlText(XLSDatInfo.Weiche_Typ);

                            // The CASE tests are tried in order and the first hit wins. For
                            // example, 'Rangierbereich II' contains ANGIERBER but fails the second
                            // test because of the II, so the third test yields 'Rangierbereich
                            // II'. An unmatched name yields the fallback text, which
                            // HoleSchlAusAuswtabelle then stores as a new district value.
                            var Bereich = " SELECT  (  CASE " +
                                          "    WHEN  UPPER('" + bezirkName + "') LIKE '%INFAHR%' THEN 'Einfahrbereich'" +
                                          "    WHEN      UPPER('" + bezirkName + "') LIKE '%ANGIERBER%'" +
                                          "         AND      UPPER('" + bezirkName + "') NOT LIKE '%II%' THEN 'Rangierbereich I'" +
                                          "    WHEN      UPPER('" + bezirkName + "') LIKE '%II%'" +
                                          "         OR       UPPER('" + bezirkName + "') LIKE '%2%' THEN 'Rangierbereich II' " +
                                          "    WHEN  UPPER('" + bezirkName + "') LIKE '%LNER%' THEN 'Kölner Straße' " +
                                          "    WHEN  UPPER('" + bezirkName + "') LIKE '%LENZ%' THEN 'Koblenzer Straße' " +
                                          "    WHEN  UPPER('" + bezirkName + "') LIKE '%AINZ%' THEN 'Mainzer Straße' " +
                                          "    WHEN  UPPER('" + bezirkName + "') LIKE '%ORM%' THEN 'Wormser Straße' " +
                                          "    WHEN  UPPER('" + bezirkName + "') LIKE '%ANNHEI%' THEN 'Mannheimer Straße' " +
                                          "    WHEN  UPPER('" + bezirkName + "') LIKE '%PEY%' THEN 'Speyerer Straße' " +
                                          "    ELSE " +
                                          "      'KEINE BEREICHSZUORDNUNG MÖGLICH!!!!!!!!!'" +
                                          "    END" +
                                          "     ) BEZIRK" +
                                          "     FROM DUAL ";


                            // Both entries under this query name are removed right after reading,
                            // as after every query in this class.
                            ORCL.Abfrage("Bezirke", Bereich, "BEZIRK");
                            var bezirkOrt = ORCL.AbfragenDict["Bezirke"].First().Value["BEZIRK"].ToString();
                            ORCL.AbfragenDict.Remove("Bezirke");
                            ORCL.Abfragen.Remove("Bezirke");


                            // Creates the district entry in the lookup table if it is new and
                            // returns its key as text. That key is pasted unquoted into the insert
                            // below.
                            var SchlBezirk = HoleSchlAusAuswtabelle(auswTab, "Gleise > Bezirke", bezirkOrt, ORCL);


                            // Inserts the installation only if its number is not stored yet. An
                            // existing installation keeps its id and district, and newIdWa then
                            // stays unused.
                            var AnlageIns = "INSERT INTO " +
                                            " OBVIRO_SACHINFO.T_GLEISE_ANLAGEN " +
                                            " (ID, NUMMER, TYP, SCHL_BEZIRK) " +
                                            " SELECT " +
                                            " " + newIdWa + ", " +
                                            "'" + weicheNummer + "' ," +
                                            "'" + weicheTyp + "', " +
                                            SchlBezirk +
                                            " FROM DUAL " +
                                            " WHERE NOT EXISTS " +
                                            " (SELECT NUMMER FROM OBVIRO_SACHINFO.T_GLEISE_ANLAGEN WHERE NUMMER = '" + weicheNummer + "')";

                            // führe den InsertStatement für Gleisanlage aus
                            var OraOdpV = new OracleODPVerwaltungskrempel();
                            // Runs in its own committed transaction. A failure is reported by the
                            // message, and processing of the file goes on.
                            OraOdpV.OracleODPFuehreKommandoAusUndRäumeAuf(ORCL, AnlageIns, "Es kann nicht in Tabelle T_Gleise_Anlagen geschrieben werden:\nPROGRAMM-ABBRUCH\n");

                            // falls Gleisanlage schon in Datenbank, updatet Weichentyp

                            var AnlageUpdate = "UPDATE " +
                                               " OBVIRO_SACHINFO.T_GLEISE_ANLAGEN " +
                                               " SET TYP =  " +
                                               "'" + weicheTyp + "' " +
                                               " WHERE NUMMER = '" + weicheNummer + "'";


                            // Runs for new and existing installations alike, so a stored
                            // installation takes the type from the sheet just read.
                            var OraOdpV2 = new OracleODPVerwaltungskrempel();
                            OraOdpV2.OracleODPFuehreKommandoAusUndRäumeAuf(ORCL, AnlageUpdate, "Anlagentyp in Tabelle T_Gleise_Anlagen kann nicht aktualisiert werden:\nPROGRAMM-ABBRUCH\n");


                            // WeiPrüfdaten

                            var uebergabeDatum = XLSDatInfo.Uebergabe_DatumZeit;


                            // Each name is looked up under its own topic and added with a fresh
                            // key if unknown. All three keys are passed on as text.
                            var PruefenderSchlssl = HoleSchlAusAuswtabelle(auswTab, "Gleise > Pruefer", XLSDatInfo.Pruefer_Name, ORCL);

                            var MessenderSchlssl = HoleSchlAusAuswtabelle(auswTab, "Gleise > Messender", XLSDatInfo.Messender_Name, ORCL);

                            var MessgeraetSchlssl = HoleSchlAusAuswtabelle(auswTab, "Gleise > Messgerät", XLSDatInfo.Messgeraet_Name, ORCL);

                            // Read after the insert, so it returns the id of either the new
                            // installation or the already stored one with this number.
                            var AnlagenId = "SELECT ID FROM T_GLEISE_ANLAGEN WHERE NUMMER = '" + weicheNummer + "' ";


                            ORCL.Abfrage("ID Anlagentabelle", AnlagenId, "ID");
                            var AnlagenIdInt = Convert.ToInt32(ORCL.AbfragenDict["ID Anlagentabelle"].First().Value["ID"]);
                            ORCL.AbfragenDict.Remove("ID Anlagentabelle");
                            ORCL.Abfragen.Remove("ID Anlagentabelle");


                            // OracleCommand binds parameters by position unless BindByName is set.
                            // The Add order must therefore follow the stored procedure's parameter
                            // order, and the names do not decide the binding. The same applies to
                            // the detail procedures below.
                            using (var InsMesskommand = ORCL.connOra.CreateCommand())
                            {
                                using (var transaction = ORCL.connOra.BeginTransaction(IsolationLevel.ReadCommitted))
                                {
                                    var rowIndex = 0;
                                    try
                                    {
                                        InsMesskommand.Transaction = transaction;
                                        InsMesskommand.CommandText = "EINFUEGE_MESSUNG";
                                        InsMesskommand.CommandType = CommandType.StoredProcedure;
                                        InsMesskommand.Parameters.Add("INS_MESS_ID", newIdWMes);
                                        InsMesskommand.Parameters.Add("INS_MESS_PRUEFBLATTBEZEICHNUNG",  XLSDatInfo.Pruefblatt_Bezeichnung);
                                        InsMesskommand.Parameters.Add("INS_MESS_ID_ANLAGE",  AnlagenIdInt);
                                        InsMesskommand.Parameters.Add("INS_MESS_MESSENDER", MessenderSchlssl);
                                        InsMesskommand.Parameters.Add("INS_MESS_PRUEFENDER",  PruefenderSchlssl);
                                        InsMesskommand.Parameters.Add("INS_MESS_MESSGERAET",  MessgeraetSchlssl);
                                        InsMesskommand.Parameters.Add("INS_MESS_DATUM_UEBERGABE",  uebergabeDatum); // datetime

                                        // A failed call is shown and rolled back, and processing
                                        // of the file then continues with the id lookup below.
                                        try
                                        {
                                            InsMesskommand.ExecuteNonQuery();

                                            // Wenn alles OK, COMMIT
                                            transaction.Commit();
                                        }
                                        catch (Exception ex)
                                        {
                                            MeldungsFenster.Zeigen(ex);

                                            // andernfalls zurückrollen
                                            transaction.Rollback();
                                        }
                                    }
                                    catch (Exception eMes)
                                    {
                                        // Reached when setting up the command or the rollback
                                        // itself throws. rowIndex is never changed, so the message
                                        // always shows 0.
                                        MeldungsFenster.Zeigen("T_GLEISE_MESSUNGEN: Fehler bei Zeile " + rowIndex + " Werte schreiben in Tabelle T_GLEISE_MESSUNGEN\n" + InsMesskommand.CommandText + "\n\n" + eMes);
                                    }
                                }
                            }


                            // Hole Id des Messungs-Datensatzes


                            var MessIdSQL = " " +
                                            " SELECT MAX(m.ID) AS ID FROM " +
                                            " OBVIRO_SACHINFO.T_GLEISE_ANLAGEN w " +
                                            " LEFT JOIN " +
                                            " OBVIRO_SACHINFO.T_GLEISE_MESSUNGEN m ON m.ID_ANLAGE=w.id " +
                                            " WHERE " +
                                            " w.NUMMER = '" + weicheNummer + "' " +
                                            " AND " +
                                            " m.DATUM_UEBERNAHME = TO_TIMESTAMP('" + XLSDatInfo.Uebergabe_DatumZeit + "','DD.MM.YYYY HH24:MI:SS')";

                            // Finds the measurement by installation number and handover time, so a
                            // re-import of the same sheet can match more than one row; the highest
                            // id is taken.
                            ORCL.Abfrage("MessId", MessIdSQL, "ID");

                            // The handover time was turned into text by the current culture when
                            // MessIdSQL was built. It only fits the 'DD.MM.YYYY HH24:MI:SS' mask
                            // in a form like 13.12.2010 12:12:22. The first key of the result
                            // becomes the measurement id used by all detail rows below.
                            var messIds = ORCL.AbfragenDict["MessId"].Keys;
                            var messId = Convert.ToInt32(messIds.First());
                            ORCL.AbfragenDict.Remove("MessId");
                            ORCL.Abfragen.Remove("MessId");


                            // Schreibe Messpunkt nach Tabelle MESSPUNKTE

                            var InsMesspunkt = ORCL.connOra.CreateCommand();
                            // One transaction covers all measuring points of the file. Any error
                            // rolls all of them back and ends the whole import.
                            using (var transaction = ORCL.connOra.BeginTransaction(IsolationLevel.ReadCommitted))
                            {
                                try
                                {
                                    // Count minus one: with 5 entries reihen is 4, and the loop
                                    // runs i = 0 to 3. The last array entry is therefore not
                                    // written, while the console shows 4.
                                    var reihen = XLSDatMP.MP_BEZEICHNUNG.GetLength(0) - 1;
                                    Console.WriteLine("Anzahl Messpunkte=" + reihen);
                                    InsMesspunkt.Transaction = transaction;
                                    InsMesspunkt.CommandText = "EINFUEGE_MP";
                                    InsMesspunkt.CommandType = CommandType.StoredProcedure;

                                    Console.WriteLine("Messpunkt-Id  | Nummer  | Bezeichnung  | Messungs-Id  | MP Soll  | GW1M  | GW2M  | MP_UEBERSCHREITUNG | ");


                                    for (var i = 0; i <= reihen - 1; i++)
                                    {
                                        // A fresh id is read before every row, after the previous
                                        // row has been inserted.
                                        var newIdWMpkt = this.HoleMaxId("OBVIRO_SACHINFO.T_GLEISE_MESSPUNKTE", "ID", ORCL) + 1;

                                        // The same command object is reused for every row, so the
                                        // previous row's parameters must be cleared first.
                                        InsMesspunkt.Parameters.Clear();
                                        InsMesspunkt.Parameters.Add("INS_MP_ID", newIdWMpkt);
                                        // The label fills both the number parameter and the
                                        // description parameter.
                                        InsMesspunkt.Parameters.Add("INS_MP_NUMMER", XLSDatMP.MP_BEZEICHNUNG[i]);
                                        InsMesspunkt.Parameters.Add("INS_MP_BEZEICHNUNG", XLSDatMP.MP_BEZEICHNUNG[i]);
                                        InsMesspunkt.Parameters.Add("INS_MP_ID_MESS", messId);
                                        InsMesspunkt.Parameters.Add("INS_MP_SOLL", XLSDatMP.MP_SOLL[i]);
                                        InsMesspunkt.Parameters.Add("INS_MP_GW1M", XLSDatMP.MP_GW1M[i]);
                                        InsMesspunkt.Parameters.Add("INS_MP_GW1P", XLSDatMP.MP_GW1P[i]);
                                        InsMesspunkt.Parameters.Add("INS_MP_GW2M", XLSDatMP.MP_GW2M[i]);
                                        InsMesspunkt.Parameters.Add("INS_MP_GW2P", XLSDatMP.MP_GW2P[i]);
                                        InsMesspunkt.Parameters.Add("INS_MP_UEBERSCHREITUNG", XLSDatMP.MP_UEBERSCHREITUNG[i]);
                                        InsMesspunkt.Parameters.Add("INS_MP_MESSWERT", XLSDatMP.MP_MESSWERT[i]);
                                        InsMesspunkt.Parameters.Add("INS_MP_DELTA_VORIGE", XLSDatMP.MP_DELTAVORIGE[i]);


                                        InsMesspunkt.ExecuteNonQuery(); // damit Schreiben
                                        Console.WriteLine(newIdWMpkt + " | " +
                                                          XLSDatMP.MP_BEZEICHNUNG[i] + " | " +
                                                          XLSDatMP.MP_BEZEICHNUNG[i] + " | " +
                                                          messId + " | " +
                                                          XLSDatMP.MP_SOLL[i] + " | " +
                                                          XLSDatMP.MP_GW1P[i] + " | " +
                                                          XLSDatMP.MP_GW2M[i] + " | " +
                                                          XLSDatMP.MP_UEBERSCHREITUNG[i] + " | "
                                                         );
                                    }

                                    transaction.Commit();
                                    Console.WriteLine("comiited .... ");
                                }
                                catch (Exception e)
                                {
                                    MeldungsFenster.Zeigen("FEHLER - PROGRAMM-ABBRUCH!\n" +
                                                           "Daten aus Datenblatt Messpunkte konnten nicht nach Oracle geschrieben werden. \n\n " + e);
                                    sw.WriteLine("FEHLERMELDUNG - PROGRAMM-ABBRUCH!\n" +
                                                 "Daten aus Datenblatt Messpunkte, Datei\n" + fitem.FullName + "\nkonnten nicht nach Oracle geschrieben werden. \n\n " + e);
                                    // Rolls back all points of this file and ends the import with
                                    // false. The finally block still disposes the command.
                                    transaction.Rollback();
                                    sw.Close();
                                    return false;
                                }
                                finally
                                {
                                    InsMesspunkt.Dispose();
                                }
                            }


                            // Schreibe Querhöhe nach Tabelle QUERHOEHE

                            var InsQHkommand = ORCL.connOra.CreateCommand();

                            // Follows the same pattern as the measuring points. A failure here,
                            // however, only rolls back the cross-level rows, and the file goes on
                            // to the switch-blade step.
                            using (var transaction = ORCL.connOra.BeginTransaction(IsolationLevel.ReadCommitted))
                            {
                                try
                                {
                                    // Same count minus one as for the measuring points, so the
                                    // last entry is not written.
                                    var reihen = XLSDatQH.QH_BEZEICHNUNG.GetLength(0) - 1;

                                    InsQHkommand.Transaction = transaction;
                                    InsQHkommand.CommandText = "EINFUEGE_QH";
                                    InsQHkommand.CommandType = CommandType.StoredProcedure;


                                    for (var i = 0; i <= reihen - 1; i++)
                                    {
                                        var newIdWQh = this.HoleMaxId("OBVIRO_SACHINFO.T_GLEISE_QH", "ID", ORCL) + 1;


                                        InsQHkommand.Parameters.Clear();
                                        InsQHkommand.Parameters.Add("INS_QH_ID", newIdWQh);
                                        InsQHkommand.Parameters.Add("INS_QH_LFD", XLSDatQH.QH_LFDNR[i]);
                                        InsQHkommand.Parameters.Add("INS_QH_NUMMER", XLSDatQH.QH_BEZEICHNUNG[i]);
                                        InsQHkommand.Parameters.Add("INS_QH_BEZEICHNUNG", XLSDatQH.QH_BEZEICHNUNG[i]);
                                        InsQHkommand.Parameters.Add("INS_QH_ID_MESS", messId);
                                        InsQHkommand.Parameters.Add("INS_QH_SOLL", XLSDatQH.QH_SOLL[i]);
                                        InsQHkommand.Parameters.Add("INS_QH_GW1M", XLSDatQH.QH_GW1M[i]);
                                        InsQHkommand.Parameters.Add("INS_QH_GW1P", XLSDatQH.QH_GW1P[i]);
                                        InsQHkommand.Parameters.Add("INS_QH_GW2M", XLSDatQH.QH_GW2M[i]);
                                        InsQHkommand.Parameters.Add("INS_QH_GW2P", XLSDatQH.QH_GW2P[i]);
                                        InsQHkommand.Parameters.Add("INS_QH_UEBERSCHREITUNG", XLSDatQH.QH_UEBERSCHREITUNG[i]);
                                        InsQHkommand.Parameters.Add("INS_QH_MESSWERT", XLSDatQH.QH_MESSWERT[i]);

                                        InsQHkommand.ExecuteNonQuery(); // damit Schreiben
                                    }
                                    transaction.Commit();
                                }
                                catch (Exception E)
                                {
                                    MeldungsFenster.Zeigen("Daten Querhöhen konnten nicht nach Oracle geschrieben werden. . \n\n " + E.ToString());
                                    transaction.Rollback();
                                }
                                finally
                                {
                                    InsQHkommand.Dispose();
                                }
                            }


                            //Schreibe Zungenprüfung nach Tabelle Zungenprüfung


                            if (!Regex.IsMatch(Regex.Replace(fitem.Name, ".XLS", "", RegexOptions.IgnoreCase), "[a-zA-Z]"))
                            {
                                var InsZUPkommand = ORCL.connOra.CreateCommand();

                                // This transaction is not in a using block; the finally below
                                // disposes it together with the command.
                                var transaction = ORCL.connOra.BeginTransaction(IsolationLevel.ReadCommitted);
                                try
                                {
                                    var reihen = XLSDatZUP.ZUP_BEZEICHNUNG.GetLength(0) - 1;
                                    Console.WriteLine("Anzahl Zungenprüfungspunkte=" + reihen);
                                    // With one entry or none, reihen is 0 or less. Nothing is
                                    // written, and the transaction is disposed without a commit.
                                    if (reihen > 0)
                                    {
                                        InsZUPkommand.Transaction = transaction;
                                        InsZUPkommand.CommandText = "EINFUEGE_ZUP";
                                        InsZUPkommand.CommandType = CommandType.StoredProcedure;


                                        for (var i = 0; i <= reihen - 1; i++)
                                        {
                                            var newIdWZup = this.HoleMaxId("OBVIRO_SACHINFO.T_GLEISE_ZUP", "ID", ORCL) + 1;


                                            InsZUPkommand.Parameters.Clear();
                                            InsZUPkommand.Parameters.Add("INS_ZUP_NUMMER", XLSDatZUP.ZUP_BEZEICHNUNG[i]);
                                            InsZUPkommand.Parameters.Add("INS_ZUP_LFDNR", XLSDatZUP.ZUP_LFDNR[i]);
                                            InsZUPkommand.Parameters.Add("INS_ZUP_BEZEICHNUNG", XLSDatZUP.ZUP_BEZEICHNUNG[i]);
                                            InsZUPkommand.Parameters.Add("INS_ZUP_RELATION", XLSDatZUP.ZUP_RELATION[i]);
                                            InsZUPkommand.Parameters.Add("INS_ZUP_SOLL", XLSDatZUP.ZUP_SOLL[i]);
                                            InsZUPkommand.Parameters.Add("INS_ZUP_GW1", XLSDatZUP.ZUP_GW1[i]);
                                            InsZUPkommand.Parameters.Add("INS_ZUP_GW2", XLSDatZUP.ZUP_GW2[i]);
                                            InsZUPkommand.Parameters.Add("INS_ZUP_INFO", XLSDatZUP.ZUP_INFO[i]);
                                            InsZUPkommand.Parameters.Add("INS_ZUP_UEBERSCHREITUNG", XLSDatZUP.ZUP_UEBERSCHREITUNG[i]);
                                            // The id is added in tenth position. With positional
                                            // binding this position, not the name, must match the
                                            // procedure.
                                            InsZUPkommand.Parameters.Add("INS_ZUP_ID", newIdWZup);
                                            InsZUPkommand.Parameters.Add("INS_ZUP_MESSWERT", XLSDatZUP.ZUP_MESSWERT[i]);
                                            InsZUPkommand.Parameters.Add("INS_ZUP_ID_MESS", messId);


                                            InsZUPkommand.ExecuteNonQuery(); // damit Schreiben
                                        }
                                        transaction.Commit();
                                    }
                                }
                                catch (Exception e)
                                {
                                    // Rolls back this file's switch-blade rows and ends the import
                                    // with false. The measurement and the other detail rows of the
                                    // file stay committed.
                                    MeldungsFenster.Zeigen("Daten Zungenprüfung konnten nicht nach Oracle geschrieben werden. \n\n - " + e);
                                    transaction.Rollback();
                                    sw.Close();
                                    return false;
                                }
                                finally
                                {
                                    InsZUPkommand.Dispose();
                                    transaction.Dispose();
                                }
                            }
                            #endregion
                            // Prepares the ids for the next file in this folder. The next folder
                            // reads them again from the tables.
                            newIdWMes++;
                            newIdWa++;
                        }
                        catch (Exception e3)
                        {
                            // Ends the whole import. Rows already committed for this file and for
                            // earlier files stay in Oracle.
                            MeldungsFenster.Zeigen(" Lesen der XLS-Datei " + fitem
                                                   + " oder Schreiben nach Oracle funktioniert nicht.\n\n" + e3);
                            sw.Close();
                            return false;
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("Öffnen der Ordner funktioniert nicht - {0}", e.ToString());
                }
            }


            // Reached only after every folder has been processed without an early return.
            ORCL.VerbSchliessen();

            sw.Close();

            return true;
        }

        /// <summary>
        /// Returns the highest value of the column, or 1 for an empty table. For example, ids 1 to
        /// 41 give 41, and the callers add one. Table and column names are pasted into the SQL text
        /// as given.
        /// </summary>
        public int HoleMaxId(string tabelle, string spalte, Orcl ORCL)
        {
            var maxSQL = "SELECT COALESCE(MAX(" + spalte + "),1) AS MAXID FROM " + tabelle;


            ORCL.Abfrage("MaxId", maxSQL, "MAXID");
            var maxIdStrg = ORCL.AbfragenDict["MaxId"].First().Value["MAXID"];
            ORCL.AbfragenDict.Remove("MaxId");
            ORCL.Abfragen.Remove("MaxId");
            return Convert.ToInt32(maxIdStrg);
        }

        /// <summary>
        /// Returns the lookup key for a value under a topic, creating the entry first when the pair
        /// is new. A new row gets Id = highest Id in the whole table + 1, and SCHLUESSEL = highest
        /// numeric key of that topic + 1, or 1 for an empty topic. For example, keys 1, 2, 3 under
        /// 'Gleise &gt; Pruefer' give 4 for a new checker. An existing pair inserts nothing, and
        /// its stored key is returned. On any error a message is shown and an empty string is
        /// returned.
        /// </summary>
        public string HoleSchlAusAuswtabelle(string AuswTabName, string thema, string wert, Orcl ORCL)
        {
            var Schluessel = "";

            thema = SqlText(thema);
            wert  = SqlText(wert);

            try
            {
                // Neuer Eintrag in der Auswahltabelle im gegebenen Kontext

                var auswInsSQL = "INSERT INTO" +
                                 "  " + AuswTabName + "" +
                                 "  (Thema, Wert, Id, SCHLUESSEL) " +
                                 "SELECT " +
                                 "  '" + thema + "', " +
                                 "  '" + wert + "', " +
                                 "    (SELECT COALESCE(MAX(ID)+1,1) FROM " + AuswTabName + ")," +
                                 "    (SELECT COALESCE(MAX(TO_NUMBER(SCHLUESSEL))+1,1) FROM " + AuswTabName + " WHERE Thema='" + thema + "')" +
                                 " FROM DUAL" +
                                 " WHERE  " +
                                 "  NOT EXISTS (SELECT Wert FROM " + AuswTabName + " WHERE Wert = '" + wert + "' AND Thema = '" + thema + "') ";

                ORCL.ScriptAusführen(auswInsSQL);

                var holeSchlSQL = "SELECT SCHLUESSEL " +
                                  " FROM " + AuswTabName + "" +
                                  " WHERE Thema ='" + thema + "' AND WERT ='" + wert + "'";

                // The same query name is used for every topic, and it is removed right after
                // reading, as in the other lookups.
                ORCL.Abfrage("Id Messender", holeSchlSQL, "SCHLUESSEL");
                var SchlWert = ORCL.AbfragenDict["Id Messender"].First().Value["SCHLUESSEL"];
                ORCL.AbfragenDict.Remove("Id Messender");
                ORCL.Abfragen.Remove("Id Messender");
                Schluessel = SchlWert.ToString();
            }
            catch (Exception eOdpFehler)
            {
                MeldungsFenster.Zeigen("Fehler beim Einfügen neuer Referenzfelder in " + AuswTabName + "!\n\n " + eOdpFehler);
            }


            return Schluessel;
        }

        /// <summary>
        /// Opens an .xls workbook with the Jet 4.0 provider, which handles the Excel 97–2003 format
        /// and is available only to 32-bit processes. HDRprop goes into the HDR setting as given,
        /// and IMEX=1 reads mixed-type columns as text. The connection is returned open, and the
        /// caller must close it. On failure a message is shown and null is returned.
        /// </summary>
        public OleDbConnection VerbExcelDS(FileInfo EinzelDatInf, string HDRprop)
        {
            var dateiName = EinzelDatInf.FullName;

            var conn = new OleDbConnection();
            // [HDR=YES;] bedeutet, dass die erste Zeile bereits Spaltennamen enthält
            conn.ConnectionString =
                "Provider=Microsoft.Jet.OLEDB.4.0;" +
                "Data Source=" + dateiName + ";" +
                "Extended Properties= \"" +
                "Excel 8.0;" +
                "HDR=" + HDRprop + ";" +
                "IMEX=1\";";


            try
            {
                conn.Open();
                return conn;
            }
            catch (Exception E)
            {
                MeldungsFenster.Zeigen("\nFehler beim Verbinden mit der Excel-Datei \n"
                                       + EinzelDatInf.Name +
                                       " !!\n" + E);
                return null;
            }
        }

        /// <summary>
        /// For example, a'b becomes a''b. Null stays null, and it later concatenates into the SQL
        /// as empty text.
        /// </summary>
        private static string SqlText(string wert)
        {
            // Hochkommas für SQL-Textliterale verdoppeln
            return wert == null ? null : wert.Replace("'", "''");
        }


        #endregion

        #region Fields

        /// <summary>
        /// Handed to each sheet reader for every file; this class only passes it on.
        /// </summary>
        public List<string> Meldungsliste = new List<string>();

        #endregion
    }
}
