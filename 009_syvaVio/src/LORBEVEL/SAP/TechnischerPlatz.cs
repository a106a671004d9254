/*
 * Validates SAP technical places and moves them between Oracle tables. Each TechnischerPlatz
 * carries one record, and Datenprüfung checks its fields against the column limits, appending a
 * Meldung for each problem. DatenLesen.TPsLesen connects and fetches SQL clause fragments through
 * LetzterExport.Lesen with mode "EX_TP". It then runs two SELECTs on T_SAP_GUE_TP and maps the
 * rows with ReaderTPs into one list. SAPDaten.SendeTPs runs Datenprüfung in mode "S" over a
 * received list. Only when no message at all comes back does SAPTPsNachOracle insert every record
 * into T_SAP_WEBSERVICEIMP_TPS within one transaction, write a text protocol and log the outcome
 * in T_SAP_WEBSERVICEIMPMELDUNGEN.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Data.Common;
using System.IO;
using System.Linq;

using SYVELIO;
using Oracle.ManagedDataAccess.Client;
using StringVerschluesselung;
using static syvaVio.LORBEVEL.SAP.TechnischerPlatz;

/* Klasse:      TechnischerPlatz (SAP-Schnittstelle)
 * Beschreibung:Methoden/Eigenschaften für das Lesen, Prüfen, ins Oracle-Schema bringen, exportieren in Schema WEBSERVICE,
 *              prüfen auf Löschung und aktualisieren der TP-Daten
 * */

namespace syvaVio.LORBEVEL.SAP
{
    /// <summary>
    /// All field values are kept as strings, including the coordinates and FLST_GEMEINDE, so number
    /// formats are handled by the checks and by the insert code rather than by the types.
    /// </summary>
    public class TechnischerPlatz : Technisches_Objekt
    {
        #region Felder (tragen die Daten aus der Web-Service-Message )
        // Technischer Platz
        public string TPLNR { get; set; }                   //       VARCHAR2(30)           => Zielwert für Equipment-ID
        public string SUPER_TPLNR { get; set; }             //       VARCHAR2(30)
        public string TPLNR_TEXT { get; set; }              //       VARCHAR2(40)
        public string METERING_LOCATION { get; set; }       //       VARCHAR2(33)   'sonst. H_BAUTEIL'-Tabelle (Nummer-Bezogen)
        public string COMMUNITY { get; set; }               //       VARCHAR2(4)    sonst. H_BAUTEIL => LORBEVEL_KKZ
        public string STREET { get; set; }                  //       VARCHAR2(60)   sonst. H_BAUTEIL
        public string HOUSE_NUM { get; set; }               //       VARCHAR2(10)   sonst. H_BAUTEIL
        public string POST_CODE { get; set; }               //       VARCHAR2(5)    sonst. H_BAUTEIL
        /// <summary>
        /// Datenprüfung checks this for an exact length of 8 after PrüfeAufZahlUndLeereWenn0 has
        /// rewritten it.
        /// </summary>
        public string FLST_GEMEINDE { get; set; }           //       NUMBER(8,0)    sonst. H_BAUTEIL_F (Nummer-bezogen) => ALKIS_GEMEINDE
        public string AREA { get; set; }                    //       VARCHAR2(30)   sonst. H_BAUTEIL_F => ALKIS_GEMARKUNG
        public string FIELD_SECTION { get; set; }           //       VARCHAR2(20)   sonst. H_BAUTEIL_F => ALKIS_FLURST_NR
        /// <summary>
        /// Read and received with a decimal comma, e.g. "40,55"; SAPTPsNachOracle turns the comma
        /// into a point before inserting.
        /// </summary>
        public string EASTING { get; set; }                 //       NUMBER(10,1)   sonst. H_BAUTEIL  => IM FORMAT 40,55
        public string NORTHING { get; set; }                //       NUMBER(10,1)   sonst. H_BAUTEIL  => IM FORMAT 40,55
        public string Fehler { get; set; }
        public string OracleFeldName { get; set; }

        // erweiterte Schnittstelle
        public string TP_BEZEICHNER { get; set; }
        /// <summary>
        /// Like TP_BEZEICHNER, GEWERK and the two CV_ fields are filled by ReaderTPs but are
        /// neither checked in Datenprüfung nor written by SAPTPsNachOracle.
        /// </summary>
        public string GEWERK { get; set; }
        public string CV_OBJEKTTYP_TP { get; set; }
        public string CV_BEZEICHNER_TP { get; set; }

        #endregion Felder

        #region Datenprüfung

        /// <summary>
        ///  Datenprüfung: Die Werte des Technischen Platzes werden auf Konsistenz zu den Vorgaben der DB-Struktur geprüft 
        /// </summary>
        /// <param name="Meldungen"></param>
        /// <param name="_S_APoder_C_OSZalvaren"></param>
        /// <returns></returns>
        public List<Meldung> Datenprüfung(List<Meldung> Meldungen, string _S_APoder_C_OSZalvaren)
        {
            // Every message added directly here uses the TP number as ID, "TP" as object kind and
            // "E" as type; the mode argument is "S" when SendeTPs calls, and "C" enables the text
            // truncation below.
            string objektart = "TP";
            string typ = "E";
            // A null number gives an error whose ID is itself null; an empty string is not caught
            // here and goes on to the length check instead.
            if (TPLNR != null)
            {
                this.PrüfeMaximallänge_CyraRiaFelder(TPLNR, "TP-Nummer", this.TPLNR, objektart, 30, _S_APoder_C_OSZalvaren, Meldungen, out Meldungen, "F");
            }
            else
            {
                Meldungen.Add(new Meldung(TPLNR, "Technische-Platz-Nummer darf nicht leer sein", typ, objektart));
            }
            // Only in mode "C" is an over-long text shortened instead of reported, e.g. a
            // 45-character text keeps its first 40 characters; in mode "S" it is left as it is.
            if ((TPLNR_TEXT != null) && (_S_APoder_C_OSZalvaren == "C"))
            {
                if (TPLNR_TEXT.Length > 40)
                {
                    TPLNR_TEXT = TPLNR_TEXT.Substring(0, 40);
                }
            }
            // For the "F" calls the returned value is dropped and only Meldungen is taken back, so
            // the field keeps its original value.
            this.PrüfeMaximallänge_CyraRiaFelder(TPLNR, "GIS-Id", this.GIS_ID, objektart, 40, _S_APoder_C_OSZalvaren, Meldungen, out Meldungen, "F");
            this.PrüfeMaximallänge_CyraRiaFelder(TPLNR, "MeLo", this.METERING_LOCATION, objektart, 33, _S_APoder_C_OSZalvaren, Meldungen, out Meldungen, "F");
            // The mode is fixed to "C" here rather than taken from the caller, the same as for
            // SUPER_TPLNR further down.
            this.PrüfeMaximallänge_CyraRiaFelder(TPLNR, "Straße", this.STREET, objektart, 60, "C", Meldungen, out Meldungen, "F"); // Für S_AP nicht abgefragt
            // With "K" the result is assigned back, so HOUSE_NUM takes whatever value the check
            // returns; MANUFACTURER is handled the same way.
            this.HOUSE_NUM = PrüfeMaximallänge_CyraRiaFelder(TPLNR, "Hausnummer", this.HOUSE_NUM, objektart, 10, _S_APoder_C_OSZalvaren, Meldungen, out Meldungen, "K");
            this.PrüfeMaximallänge_CyraRiaFelder(TPLNR, "Postleitzahl", this.POST_CODE, objektart, 5, _S_APoder_C_OSZalvaren, Meldungen, out Meldungen, "F");
            // The number check runs first and its result replaces the field, so the exact-length
            // check of 8 sees the rewritten value rather than the raw input.
            this.FLST_GEMEINDE = PrüfeAufZahlUndLeereWenn0(TPLNR, "FLST_GEMEINDE", this.FLST_GEMEINDE, objektart, Meldungen, out Meldungen);
            this.PrüfeExakteLänge(TPLNR, "FLST_GEMEINDE", this.FLST_GEMEINDE, objektart, 8, Meldungen, out Meldungen);
            // The parcel number is checked only when present; a number with null or empty AREA
            // adds an error, e.g. FIELD_SECTION "12/3" without AREA gives "Die Flurstücksnummer
            // 12/3 ist ohne Angabe eine Gemarkung nicht eindeutig."
            if (FIELD_SECTION != null && FIELD_SECTION != "")
            {
                this.PrüfeMaximallänge_CyraRiaFelder(TPLNR, "Flurstücksnummer", this.FIELD_SECTION, objektart, 20, _S_APoder_C_OSZalvaren, Meldungen, out Meldungen, "F");
                if (AREA == null || (AREA == ""))
                {
                    Meldungen.Add(new Meldung(TPLNR, "Die Flurstücksnummer " + FIELD_SECTION + " ist ohne Angabe eine Gemarkung nicht eindeutig.", typ, objektart));
                }
            }
            // Both coordinates are replaced by the value the number check returns, and
            // SAPTPsNachOracle later inserts that value after the comma conversion.
            this.NORTHING = PrüfeAufZahlUndLeereWenn0(TPLNR, "Northing", this.NORTHING, objektart, Meldungen, out Meldungen);
            this.EASTING = PrüfeAufZahlUndLeereWenn0(TPLNR, "Easting", this.EASTING, objektart, Meldungen, out Meldungen);
            this.MANUFACTURER = PrüfeMaximallänge_CyraRiaFelder(TPLNR, "Hersteller", this.MANUFACTURER, objektart, 30, _S_APoder_C_OSZalvaren, Meldungen, out Meldungen, "K");

            // The flags are checked only in mode "S"; null, "" and "X" pass, and anything else,
            // such as lower-case "x", adds an error.
            if (_S_APoder_C_OSZalvaren == "S")
            {
                if ((DELETE_FLAG != null && DELETE_FLAG != "") && DELETE_FLAG != "X")
                {
                    Meldungen.Add(new Meldung(TPLNR, "Löschkennzeichen darf nur leer sein oder den Wert 'X' enthalten", typ, objektart));
                }
                if ((ACTIVE_FLAG != null && ACTIVE_FLAG != "") && ACTIVE_FLAG != "X")
                {
                    Meldungen.Add(new Meldung(TPLNR, "Status_deaktiviert darf nur leer sein oder den Wert 'X' enthalten", typ, objektart));
                }
            }

            // SUPER_TPLNR is checked in mode "C" whatever the caller's mode is, while the
            // technical ident number uses the caller's mode.
            this.PrüfeMaximallänge_CyraRiaFelder(TPLNR, "Übergeordnete Technische-Platz-Nummer", this.SUPER_TPLNR, objektart, 30, "C", Meldungen, out Meldungen, "F");
            this.PrüfeMaximallänge_CyraRiaFelder(TPLNR, "Technische Identnummer", this.TI_NR, objektart, 30, _S_APoder_C_OSZalvaren, Meldungen, out Meldungen, "F");

            // Returns the list as last handed back through the out arguments, so the caller
            // continues with this return value, as SendeTPs does.
            return Meldungen;
        }

        #endregion Datenprüfung

        #region TechnischerPlatz.DatenLesen (Klasse)

        /// <summary>
        /// Reads technical places from Oracle; AusStatus holds "ok" after a successful TPsLesen and
        /// an error text after a failed one.
        /// </summary>
        public class DatenLesen : IDisposable
        {
            private string _ausstatus;
            public string AusStatus { set { _ausstatus = value; } get { return _ausstatus; } }

            #region TPsLesen (von Oracle)
            /// <summary>
            /// Technische Plätze von Oracle lesen und in Objektliste abbilden
            /// </summary>
            /// <param name="DataSourceEin"></param>
            /// <param name="tpAusGesamt"></param>
            /// <param name="maxnum"></param>
            /// <param name="TPslesenProtokoll"></param>
            /// <returns></returns>
            public bool TPsLesen(string DataSourceEin,
                out List<TechnischerPlatz> tpAusGesamt, out short maxnum, out string TPslesenProtokoll)
            {

                // Collects protocol text across both queries and is returned through
                // TPslesenProtokoll on every path.
                StringBuilder tpslesenProtokoll = new StringBuilder("");
                // Provider name handed to Verbinden; _connectionString below is the template whose
                // ^ placeholders are filled with the data source, the user and the decrypted
                // password.
                string connectionString = "Oracle.ManagedDataAccess.Client";
                string _connectionString = "Data Source=^Datenquelle;User Id=^Anmeldename;Password=^Kennwort;Validate Connection=True";
                string sDataSource = DataSourceEin;
                string sUserId = "LORBEVEL_SACHINFO";
                // Kept encrypted in the code; TripleDes.Decrypt is called when building the
                // connection string and again when hiding the password in error texts.
                string sPwdid = "ENCRYPTED_PASSWORD_PLACEHOLDER";

                List<TechnischerPlatz> tps = new List<TechnischerPlatz>();
                // Assigned up front because it is an out parameter and several early returns leave
                // it as this empty list.
                tpAusGesamt = new List<TechnischerPlatz>();

                // The using block disposes DbOra on every return path, including the early ones.
                using (DBFactory DbOra = new DBFactory())
                {
                    DbOra.FehlerMeldungAusgeben = false;
                    _connectionString = _connectionString.Replace("^Datenquelle", sDataSource).Replace("^Anmeldename",
                        sUserId).Replace("^Kennwort", TripleDes.Decrypt(sPwdid));
                    if (DbOra.Verbinden(connectionString, _connectionString))
                    {
                        #region WHAT und WHERE Klausel vorbereiten
                        LetzterExport le = new LetzterExport();

                        // Mode "EX_TP" selects which clause set the procedure returns; maxnum is
                        // taken before the success check, so the caller receives Nummer even when
                        // Lesen fails.
                        bool gelesen = le.Lesen(DbOra, sPwdid, "EX_TP");
                        maxnum = le.Nummer;
                        if (!gelesen)
                        {
                            AusStatus = "Fehler beim Ermitteln der letzten Transaktion.";
                            // On a failed Lesen the procedure's error text goes into the protocol
                            // and no SELECT is run.
                            TPslesenProtokoll = tpslesenProtokoll.Append(le.Fehler).ToString();
                            return false;
                        }
                        else
                        {
                            tpslesenProtokoll.Append(le.Meldung);
                        }
                        #endregion WHAT und WHERE Klausel vorbereiten

                        // The statement is assembled from procedure output, e.g. What "obj.TPLNR,
                        // ..." and Where "WHERE ..." give "SELECT obj.TPLNR, ... FROM T_SAP_GUE_TP
                        // obj WHERE ..."; the selected columns must include every name ReaderTPs
                        // reads.
                        string sql = "SELECT " + le.What_Klausel_TP +
                            " FROM T_SAP_GUE_TP obj " + le.Where_Klausel_TP;

                        if (!DbOra.SQLAbfrage(sql))
                        {
                            // Any occurrence of the decrypted password in DbOra.AusStatus is
                            // replaced with xxxxx before the text is copied to AusStatus.
                            AusStatus = DbOra.AusStatus.Replace(TripleDes.Decrypt(sPwdid), "xxxxx");
                            TPslesenProtokoll = tpslesenProtokoll.ToString();
                            return false;
                        }
                        // ReaderTPs returns null after an exception, having already appended the
                        // exception to this same protocol builder.
                        tps = ReaderTPs(DbOra.Reader, tpslesenProtokoll, out tpslesenProtokoll);
                        if (tps == null)
                        {
                            AusStatus = "Fehler beim Lesen der Technischen Plätze.";
                            TPslesenProtokoll = tpslesenProtokoll.ToString();
                            return false;
                        }
                        // An empty result is not an error: the SQL is logged and the method goes
                        // on to the second query.
                        if (tps.Count == 0)
                        {
                            tpslesenProtokoll.AppendLine("Lesen der Technischen Plätze:" +
                                "\r\nkeine Datensätze gefunden mit " +
                                "\r\n--------------------------" +
                                "\r\n" + sql + "\r\n--------------------------\r\n");
                        }

                        // OK, jetzt noch die Messlokationen
                        string sql2 = "SELECT " + le.What_Klausel_TPII +
                            " FROM T_SAP_GUE_TP obj " + le.Where_Klausel_TPII;

                        if (!DbOra.SQLAbfrage(sql2))
                        {
                            AusStatus = DbOra.AusStatus.Replace(TripleDes.Decrypt(sPwdid), "xxxxx");
                            TPslesenProtokoll = tpslesenProtokoll.ToString();
                            return false;
                        }
                        List<TechnischerPlatz> tpsII = ReaderTPs(DbOra.Reader, tpslesenProtokoll, out tpslesenProtokoll);
                        if (tpsII == null)
                        {
                            AusStatus = "Fehler beim Lesen der Technischen Plätze II (Messlokationen).";
                            TPslesenProtokoll = tpslesenProtokoll.ToString();
                            return false;
                        }
                        if (tpsII.Count == 0)
                        {
                            tpslesenProtokoll.AppendLine("Lesen der Technischen Plätze II (Messlokationen):" +
                                "\r\nkeine Datensätze gefunden mit " +
                                "\r\n--------------------------" +
                                "\r\n" + sql2 + "\r\n--------------------------\r\n");
                        }
                        // tps itself becomes the result and is extended, e.g. 3 rows from the
                        // first query and 2 from the second give 5 entries, with the first-query
                        // rows first.
                        tpAusGesamt = tps;
                        tpAusGesamt.AddRange(tpsII);

                        AusStatus = "ok";
                        TPslesenProtokoll = tpslesenProtokoll.ToString();
                        return true;
                    }
                    else
                    {
                        // On connection failure the text "Password=" plus the decrypted password
                        // is masked, and maxnum is -1 because LetzterExport was never called.
                        AusStatus = DbOra.AusStatus.Replace("Password=" + TripleDes.Decrypt(sPwdid), "Password=xxxxx");
                        maxnum = -1;
                        TPslesenProtokoll = tpslesenProtokoll.ToString();
                        return false;
                    }
                }
            }

            /// <summary>
            /// Maps each row of the open reader to a new TechnischerPlatz by column name; the out
            /// builder is the same instance as the one passed in, so appended error text shows up
            /// in the caller's protocol.
            /// </summary>
            public List<TechnischerPlatz> ReaderTPs(DbDataReader reader, StringBuilder TPslesenProtokoll, out StringBuilder _tpslesenProtokoll)
            {
                List<TechnischerPlatz> l = new List<TechnischerPlatz>();
                _tpslesenProtokoll = TPslesenProtokoll;
                try
                {
                    // Reads until the reader is exhausted; zero rows yield an empty list, not
                    // null, which TPsLesen logs but treats as valid.
                    while (reader.Read())
                    {
                        var x = new TechnischerPlatz();

                        // ToString on a database NULL gives an empty string, so NULL values arrive
                        // as "" rather than null; CV_ID is stored as GIS_ID and GEAENDERT as
                        // GEÄNDERT.
                        x.GIS_ID = reader["CV_ID"].ToString();
                        x.TPLNR = reader["TPLNR"].ToString();
                        x.TPLNR_TEXT = reader["TPLNR_TEXT"].ToString();
                        x.YEAR_OF_MANUFACTURE = reader["YEAR_OF_MANUFACTURE"].ToString();
                        x.EASTING = reader["EASTING"].ToString();               // => IM FORMAT 40,55 !!
                        x.NORTHING = reader["NORTHING"].ToString();             // => IM FORMAT 40,55 !!
                        x.STREET = reader["STREET"].ToString();
                        x.COMMUNITY = reader["COMMUNITY"].ToString();
                        x.TI_NR = reader["TI_NR"].ToString();
                        x.STRK_NR = reader["STRK_NR"].ToString();
                        x.HOUSE_NUM = reader["HOUSE_NUM"].ToString();
                        x.FLST_GEMEINDE = reader["FLST_GEMEINDE"].ToString();
                        x.CHANGE_INDICATOR = reader["CHANGE_INDICATOR"].ToString();
                        x.MANUFACTURER = reader["MANUFACTURER"].ToString();
                        x.AREA = reader["AREA"].ToString();
                        x.FIELD_SECTION = reader["FIELD_SECTION"].ToString();
                        x.POST_CODE = reader["POST_CODE"].ToString();

                        x.TP_BEZEICHNER = reader["TP_BEZEICHNER"].ToString();
                        x.GEWERK = reader["GEWERK"].ToString();
                        x.CV_OBJEKTTYP_TP = reader["CV_OBJEKTTYP_TP"].ToString();
                        x.CV_BEZEICHNER_TP = reader["CV_BEZEICHNER_TP"].ToString();
                        x.METERING_LOCATION = reader["METERING_LOCATION"].ToString();
                        x.GEÄNDERT = reader["GEAENDERT"].ToString();

                        l.Add(x);
                    }
                    reader.Close();
                    return l;
                }
                catch (Exception ex)
                {
                    // Any exception, e.g. a column absent from the SELECT list, ends the loop;
                    // rows read so far are dropped and null is returned.
                    _tpslesenProtokoll.Append("\r\nFehler in TPsLesen > ReaderTPs\r\n---------------------------\r\n");
                    _tpslesenProtokoll.Append(ex);
                    return null;
                }
            }
            #endregion TPsLesen

            /// <summary>
            /// Holds no resources; Dispose and the finalizer do nothing.
            /// </summary>
            public void Dispose() { }
            ~DatenLesen() { Dispose(); }

        }
        #endregion  TechnischerPlatz.DatenLesen (Klasse)

        #region TechnischerPlatz.SAPDaten (Klasse)
        /// <summary>
        ///  Klasse 'SAPDaten': 
        ///  Daten von SAP in die Oracle-Tabellen der Schnittstelle 'WEBSERVICE' hochladen. 
        ///  Der Datenbank-Trigger 'T_SAP_WEBSERVICEIMP_TPSEQS_IU' schreibt dann die Daten ins 
        ///  Facility/Equipment-Datenmodell der FACHSCHALE = syvaVio.LORBEVEL.Technisches_Objekt
        ///  Weitere Oracle-Trigger (insbesondere: 'T_H_BAUTEIL_F_U') aktualisieren anschließend die 
        ///  1:n-Beziehungen der Facility-Equipment-Zuordnungen (z.B. welche Hauskoppeldose befindet sich im
        ///  Katasterflurstück mit der Nummer X ...) und setzen die Xtra-Felder entsprechend
        /// </summary>
        public class SAPDaten : IDisposable
        {
            public StringBuilder _ausstatus = new StringBuilder("");
            public  StringBuilder AusStatus { set { _ausstatus = value; } get { return _ausstatus; } }

            #region SendeTPs
            /// <summary>
            /// Methode um Technische Plätze in die _WEBSERVICE Schnittstellentabellen zu schreiben
            /// </summary>
            /// <param name="DataSourceEin">Datenbankverbindung für die Aufzeichnung des Transaktionsverlaufs in WEBSERVICEIMPMELDUNGEN</param>
            /// <param name="SAP_TPs"></param>
            /// <param name="Meldungen"></param>
            /// <returns></returns>
            public bool SendeTPs(string DataSourceEin, List<TechnischerPlatz> SAP_TPs,
            out List<Meldung> Meldungen)
            {
                DateTime anfangzeitpunkt = DateTime.Now;

                // Liste der TP-Datenfehlermeldungen
                Meldungen = new List<Meldung>();

                // Every record is checked in mode "S" and all messages pile into one list, so one
                // bad record blocks the whole batch.
                foreach (TechnischerPlatz tp in SAP_TPs)
                {
                    Meldungen = tp.Datenprüfung(Meldungen, "S");
                }

                // Any message, whatever its type, counts as a failure; the validation messages are
                // then returned unchanged together with false.
                if (Meldungen.Count == 0)
                {
                    Meldungen.Clear();
                    // One new GUID per call ties the inserted rows and the log row in
                    // T_SAP_WEBSERVICEIMPMELDUNGEN together.
                    string Transaktions_ID = Guid.NewGuid().ToString();

                    // The success message is added before writing, e.g. "12 Technische Plätze
                    // erfolgreich von SAP nach CyraRia übertragen" for 12 records, and is replaced
                    // by an error message if the write fails.
                    Meldungen.Add(new Meldung(Transaktions_ID, SAP_TPs.Count.ToString() +
                        " Technische Plätze erfolgreich von SAP nach CyraRia übertragen", "S", "TR"));

                    // Daten ins _WEBSERVICE-Schema schreiben: Basis für Equipment-Objektklasse
                    if (!SAPTPsNachOracle(DataSourceEin, SAP_TPs, Transaktions_ID))
                    {
                        Meldungen.Clear();
                        Meldungen.Add(new Meldung(Transaktions_ID,
                            "Fehler beim Schreiben der SAP-Daten", "E", "TR"));
                        // false here means validation passed but the write failed; Meldungen then
                        // holds only the TR error.
                        return false;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }

            #endregion SendeTPs

            #region SAPTPsNachOracle   
            /// <summary>
            /// Synchronisationsabschnitt 2: 
            /// Schreiben der von durch die SAP-Webservice-Message aufbereiteten Datenstruktur in die _WEBSERVICE-Struktur
            /// 
            /// Vorgaben: Die Objektklasse Technische Plätze wird als Instanz von Anlagengruppe => Equipment 
            ///           in die CV_AUSSTATTUNG-Struktur der FACHSCHALE geschrieben.
            /// 
            /// Datenhaltung in den Oracle-"Arbeits"-Tabellen der SchnittstelleSAP
            /// 1.1 T_SAP_WEBSERVICEIMP_TPS
            /// </summary>
            /// <param name="DataSourceEin">Datenbankverbindung für die Aufzeichnung des Transaktionsverlaufs in WEBSERVICEIMPMELDUNGEN</param>
            /// <param name="geprüfteSAP_TPs">WebService-Datensätze mit abgeprüften Daten</param>
            /// <param name="Transaktions_ID"></param>
            private bool SAPTPsNachOracle(string DataSourceEin,
            List<TechnischerPlatz> geprüfteSAP_TPs, string Transaktions_ID)
            {
                List<Meldung> Meldungen = new List<Meldung>();
                string sql = "";
                bool fehler = false;

                #region Initialisierung des File-Writers
                var Protokoll = new Protokoll();
                var heute = DateTime.Now;

                // The file name is built from the current time down to the second, with parts not
                // zero-padded, followed by the method name.
                var fName = heute.Year + "_" +
                            heute.Month + "_" +
                            heute.Day + "_" +
                            heute.Hour + "_" +
                            heute.Minute + "_" +
                            heute.Second +
                            "_SAPTPsNachOracle.txt";

                // The protocol file goes to the temp folder of the running account.
                Protokoll.Datei = new FileInfo(Path.GetTempPath() + "\\" + fName);

                Protokoll.SB = new StringBuilder("\r\nTPs nach Oracle\r\n");
                Protokoll.SB.Append("----------------------------------------------\r\n");
                #endregion Initialisierung des File-Writers

                string connectionString = "Oracle.ManagedDataAccess.Client";
                string _connectionString = "Data Source=^Datenquelle;User Id=^Anmeldename;Password=^Kennwort;Validate Connection=True";

                string sDataSource = DataSourceEin;
                string sUserId = "LORBEVEL_SACHINFO";
                string sPwdid = "ENCRYPTED_PASSWORD_PLACEHOLDER";

                List<Meldung> Fehlermeldungen = new List<Meldung>();

                using (DBFactory DbOra = new DBFactory())
                {
                    DbOra.FehlerMeldungAusgeben = false;
                    _connectionString = _connectionString.Replace("^Datenquelle", sDataSource).Replace("^Anmeldename",
                        sUserId).Replace("^Kennwort", TripleDes.Decrypt(sPwdid));


                    if (DbOra.Verbinden(connectionString, _connectionString))
                    {
                        // All inserts run inside one transaction, so a single failing record
                        // undoes the whole batch.
                        DbOra.TransaktionBeginnen();

                        foreach (TechnischerPlatz tp in geprüfteSAP_TPs)
                        {
                            // Turns the decimal comma into a point, e.g. "40,55" becomes "40.55";
                            // this changes the caller's objects themselves.
                            if (tp.EASTING != null && tp.EASTING != null)
                                tp.EASTING = Regex.Replace(tp.EASTING.ToString(), ",", ".");
                            if (tp.NORTHING != null)
                                tp.NORTHING = Regex.Replace(tp.NORTHING.ToString(), ",", ".");

                            //In die SAP-Schnittstellentabelle für TPs schreiben

                            try
                            {
                                // Import der Sachdatensätze auf die WE_TP-Tabelle
                                sql =
                                    "INSERT INTO T_SAP_WEBSERVICEIMP_TPS " +
                                    " (TPLNR," +              // 1	VARCHAR2(30 CHAR)   // Technischer Platz
                                    "CV_ID, " +               // 1a   VARCHAR2(30 CHAR)	
                                    "SUPER_TPLNR," +          // 2	VARCHAR2(30 CHAR)
                                    "ID," +                   // 3	VARCHAR2(30 CHAR)
                                    "EASTING," +              // 4	VARCHAR2(30 CHAR)
                                    "NORTHING," +             // 5	VARCHAR2(30 CHAR)
                                    "STREET," +               // 6	VARCHAR2(30 CHAR)
                                    "COMMUNITY," +            // 7	VARCHAR2(30 CHAR)
                                    "POST_CODE," +            // 8	VARCHAR2(30 CHAR)
                                    "TI_NR," +                // 9	VARCHAR2(30 CHAR)
                                    "STRK_NR," +              // 10	VARCHAR2(30 CHAR)
                                    "HOUSE_NUM," +            // 11	VARCHAR2(30 CHAR)
                                    "FLST_GEMEINDE," +        // 12	VARCHAR2(30 CHAR)
                                    "AREA," +                 // 13   VARCHAR2(30 CHAR)
                                    "FIELD_SECTION," +        // 14	VARCHAR2(30 CHAR)
                                    "METERING_LOCATION," +    // 16	VARCHAR2(30 CHAR)
                                    "MANUFACTURER," +         // 17	VARCHAR2(30 CHAR)

                                    "ZEITSTEMPEL," +          // 18	DATE DEFAULT SYSDATE
                                    "ID_TRANSAKTION," +       // 19	VARCHAR2(40 CHAR)

                                    "TPLNR_TEXT," +           // 20	VARCHAR2(30 CHAR)
                                    "YEAR_OF_MANUFACTURE," +  // 21	VARCHAR2(30 CHAR)

                                    "DELETE_FLAG, " +         // 22	VARCHAR2(1 CHAR)
                                    "ACTIVE_FLAG," +          // 23   VARCHAR2(1 CHAR)
                                    "CHANGE_INDICATOR)" +     // 24	VARCHAR2(1 CHAR)


                                    "   SELECT \r\n" +
                                    "'" + SqlText(tp.TPLNR) + "',\r\n" +
                                    "'" + SqlText(tp.GIS_ID) + "',\r\n" +
                                    "'" + SqlText(tp.SUPER_TPLNR) + "',\r\n" +
                                    "'" + SqlText(tp.ID) + "',\r\n" +
                                    "'" + SqlText(tp.EASTING) + "',\r\n" +
                                    "'" + SqlText(tp.NORTHING) + "',\r\n" +
                                    "'" + SqlText(tp.STREET) + "',\r\n" +
                                    "'" + SqlText(tp.COMMUNITY) + "',\r\n" +
                                    "'" + SqlText(tp.POST_CODE) + "',\r\n" +
                                    "'" + SqlText(tp.TI_NR) + "',\r\n" +
                                    "'" + SqlText(tp.STRK_NR) + "',\r\n" +
                                    "'" + SqlText(tp.HOUSE_NUM) + "',\r\n" +
                                    "'" + SqlText(tp.FLST_GEMEINDE) + "',\r\n" +
                                    "'" + SqlText(tp.AREA) + "',\r\n" +
                                    "'" + SqlText(tp.FIELD_SECTION) + "',\r\n" +
                                    "'" + SqlText(tp.METERING_LOCATION) + "',\r\n" +
                                    "'" + SqlText(tp.MANUFACTURER) + "',\r\n" +

                                    "     SYSDATE ,\r\n" +
                                    "'" + SqlText(Transaktions_ID) + "',\r\n" +

                                    "'" + SqlText(tp.TPLNR_TEXT) + "',\r\n" +
                                    "'" + SqlText(tp.YEAR_OF_MANUFACTURE) + "',\r\n" +

                                    "'" + SqlText(tp.DELETE_FLAG) + "',\r\n" +
                                    "'" + SqlText(tp.ACTIVE_FLAG) + "',\r\n" +
                                    "'" + SqlText(tp.CHANGE_INDICATOR) + "'\r\n" +

                                    " FROM DUAL ";

                                // Values are embedded as quoted literals through SqlText; a null
                                // field becomes '' which Oracle stores as NULL, and ZEITSTEMPEL
                                // comes from SYSDATE. Each statement enters the protocol before it
                                // runs, so a failing one can be found there.
                                Protokoll.SB.Append(sql + ";");
                                Protokoll.SB.Append("\r\n----------------------------------------------\r\n");
                                // A failed insert only sets fehler; the loop goes on, so every
                                // remaining record is still attempted and logged.
                                if (!DbOra.SQLAktion(sql))
                                {
                                    fehler = true;
                                }
                            }
                            catch (OracleException ex)
                            {
                                // Only OracleException is caught here; it is logged with its full
                                // text and counts as a failed record, like a false SQLAktion.
                                Protokoll.SB.Append("\r\n----------------------------------------------\r\n");
                                Protokoll.SB.Append("FEHLER beim Versuch, den obigen EQ-INSERT-Befehl auszuführen !!!!!");
                                Protokoll.SB.Append("\r\n----------------Oracle-Exception!------------------------------\r\n");
                                Protokoll.SB.Append(ex);
                                Protokoll.SB.Append("\r\n----------------------------------------------\r\n");
                                fehler = true;
                            }
                        }
                        // On the error path the protocol, closed with DbOra.AusStatus, is written
                        // to the file before anything else.
                        if (fehler)
                        {
                            Protokoll.SB.Append("\r\n------------- DbOra.AusStatus: -------------------------\r\n");
                            Protokoll.SB.Append(DbOra.AusStatus);
                            Protokoll.SB.Append("\r\n----------------------------------------------\r\n");

                            Protokoll.SB.Append("\r\n !!!!!!!!!!! PROGRAMM MIT FEHLERN BEENDET !!!!!!!!!!! ");
                            File.WriteAllText(Protokoll.Datei.FullName, Protokoll.SB.ToString());
                            Fehlermeldungen.Add(new Meldung(Transaktions_ID,
                                "Fehler beim Schreiben der SAP-Daten", "E", "TR"));

                            // The rollback comes before the log insert, which then runs in its own
                            // transaction, so the error row stays in T_SAP_WEBSERVICEIMPMELDUNGEN
                            // while the TP rows are undone.
                            DbOra.TransaktionAbbrechen();
                            #region Fehler auf WEBSERVICEIMPMELDUNGEN schreiben
                            // The log row points to the protocol file and records machine and user
                            // name as its origin.
                            string _sql =
                                "INSERT INTO T_SAP_WEBSERVICEIMPMELDUNGEN " +
                                "(ID_TRANSAKTION, MELDUNG, ZEITSTEMPEL,HERKUNFT) VALUES " +
                                "('" + SqlText(Transaktions_ID) + "'," +
                                "'Fehler!! Protokoll siehe " + SqlText(Protokoll.Datei.FullName) + "', " +
                                " SYSDATE  ,'" +
                                SqlText(Environment.MachineName + "/" + Environment.UserName) + "')";
                            DbOra.TransaktionBeginnen();
                            DbOra.SQLAktion(_sql);
                            DbOra.TransaktionBeenden();
                            #endregion Import in die Web-Schnittstellen Tabelle
                            return false;
                        }
                        else
                        {
                            // On success the buffer is cleared first, so the file holds only the
                            // closing line and none of the INSERT statements.
                            Protokoll.SB.Clear();
                            Protokoll.SB.Append("\r\n PROGRAMM OHNE FEHLER BEENDET  ");
                            File.WriteAllText(Protokoll.Datei.FullName, Protokoll.SB.ToString());
                            #region Erfolg auf WEBSERVICEIMPMELDUNGEN schreiben
                            // The log row states the record count, e.g. "12 Technische Plätze
                            // erfolgreich von SAP nach Oracle importiert".
                            string _sql =
                                "INSERT INTO T_SAP_WEBSERVICEIMPMELDUNGEN " +
                                "(ID_TRANSAKTION, MELDUNG, ZEITSTEMPEL,HERKUNFT) VALUES " +
                                "('" + SqlText(Transaktions_ID) + "'," +
                                "'" + geprüfteSAP_TPs.Count + " Technische Plätze erfolgreich von SAP nach Oracle importiert', " +
                                " SYSDATE  ,'" +
                                SqlText(Environment.MachineName + "/" + Environment.UserName) + "')";
                            DbOra.TransaktionBeginnen();
                            DbOra.SQLAktion(_sql);
                            DbOra.TransaktionBeenden();
                            #endregion Import in die Web-Schnittstellen Tabelle
                        }
                    }
                    else
                    {
                        // A connection failure returns false with no protocol file and no log row.
                        return false;
                    }
                    // Reached only when every insert succeeded; the error branch has already
                    // returned.
                    DbOra.TransaktionBeenden();
                    return true;
                }

            }

            /// <summary>
            /// Maskiert einfache Hochkommata für die Verwendung in Oracle-Zeichenkettenliteralen
            /// </summary>
            private static string SqlText(string wert)
            {
                // Doubles each single quote so the value stays inside its literal, e.g. A'B
                // becomes A''B; null stays null and concatenates as an empty literal.
                return wert == null ? null : wert.Replace("'", "''");
            }
            #endregion SAPTPsNachOracle
            private void Schliessen() { }
            /// <summary>
            /// Dispose only calls Schliessen, which has nothing to release.
            /// </summary>
            public void Dispose()
            {
                Schliessen();
            }

            ~SAPDaten() { Dispose(); }
        }
        #endregion TechnischerPlatz.SAPDaten
    }
}
