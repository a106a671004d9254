/*
 * Validates equipment records and moves them between callers and an Oracle database.
 * Technisches_Objekt holds the shared fields and check helpers, and each helper appends Meldung
 * entries to one message list that is handed back unchanged through its out parameter.
 * Equipment.Datenprüfung runs those checks in a fixed order, switched by the mode letter in
 * _S_APoder_C_OSZalvaren. DatenLesen uses LetzterExport to build a query, then reads equipment
 * rows and maps them. SAPDaten validates incoming equipments in mode "S" and inserts them in one
 * transaction only when no message was raised, then logs the outcome to a result table and a temp
 * file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MelleLor;
using Oracle.ManagedDataAccess.Client;
using System.Data.Common;
using System.Text.RegularExpressions;
using System.IO;


namespace syvaVio.LORBEVEL.SAP
{
  /// <summary>
  /// Base type with the fields every technical object carries. Each Prüfe method only adds to the
  /// list it receives and never clears it, so callers can chain the checks over one list.
  /// </summary>
  public class Technisches_Objekt
    {
        public string ID { get; set; }
        public string GIS_ID { get; set; }
        public string TI_NR { get; set; }
        public string STRK_NR { get; set; } // ist im Wesentlichen eigne Plan_Referenz
        public string YEAR_OF_MANUFACTURE { get; set; }
        public string MANUFACTURER { get; set; }
        public string NENNGROESSE { get; set; }
        public string CHANGE_INDICATOR { get; set; }

        public string GEÄNDERT { get; set; }
        public string DELETE_FLAG { get; set; } // hier normalerweise nur null oder X
        public string ACTIVE_FLAG { get; set; } // hier normalerweise nur null oder X

        /// <summary>
        /// Null or empty input is skipped, so a missing value never counts as too short. The value
        /// is trimmed before it is measured, and only the local copy changes. For example, " abc "
        /// with Mindestlänge 32 is measured as 3 and gives an "E" message quoting "abc".
        /// </summary>
        public void PrüfeMinimallänge(string objektnummer, string Feld, string zuprüfen, string Objektart, int Mindestlänge, List<Meldung> Meldungsliste, out List<Meldung> meldliste)
        {
            meldliste = Meldungsliste;
            if (zuprüfen != null && zuprüfen != "")
            {
                zuprüfen = zuprüfen.Trim();
                if (zuprüfen.Length < Mindestlänge)
                { meldliste.Add(new Meldung(objektnummer, Feld + " hat nur eine Länge von " + zuprüfen.Length.ToString() + " Zeichen. Steht hier der korrekte Wert? (" + zuprüfen + ")", "E", Objektart)); }
            }
        }

        /// <summary>
        /// The value must be one three-character block of digits or capitals, then an optional
        /// two-character block, up to three more three-character blocks, another optional
        /// two-character block and an optional 5 to 8 digit number, all joined by hyphens. The
        /// value is not trimmed, and lowercase letters fail. "ABC-12-XYZ-12345" matches, while
        /// "AB-12" fails because the first block is too short.
        /// </summary>
        public void PrüfeTPStrukturkennzeichen(string objektnummer, string Feld, string zuprüfen, string Objektart, List<Meldung> Meldungsliste, out List<Meldung> meldliste)
        {
            meldliste = Meldungsliste;
            if (zuprüfen != null && zuprüfen != "" )
            {

                if (!Regex.IsMatch(zuprüfen, "^([\\dA-Z]{3})(-([\\dA-Z]{2}))?(-([\\dA-Z]{3})){0,3}(-([\\dA-Z]{2}))?(-(\\d{5,8}))?$"))
                    // also 123-12-123-123-FB-DBA-DBA-F-123456 ist max-wobei man auch 123-12-123-123-123-123-FB-DBA-DBA-DB-123456 haben kann....
                { meldliste.Add(new Meldung(objektnummer, Feld + " hat eine fehlerhafte Struktur (Wert ist " + zuprüfen + ")", "E", Objektart)); }
            }
        }

        /// <summary>
        /// Length limits apply only in mode "C". In any other mode the input comes back untouched
        /// and untrimmed. In mode "C" the value is trimmed and compared with Maxlänge. "F" keeps
        /// the full value and adds an "E" message. "K" cuts the value and adds an "S" message. Any
        /// other letter returns the trimmed value silently. The caller must assign the return
        /// value, or both the trim and the cut are lost.
        /// </summary>
        public string PrüfeMaximallänge_CyraRiaFelder(string objektnummer, string Feld, string zuprüfen, string Objektart, int Maxlänge, string _S_APoder_C_OSZalvaren, List<Meldung> Meldungsliste, out List<Meldung> meldliste, string BeiÜberschreitungFehlerOderKürzen)
        {
            meldliste = Meldungsliste;
            if (_S_APoder_C_OSZalvaren == "C" && zuprüfen != null && zuprüfen != "")
            {
                zuprüfen = zuprüfen.Trim();
                if (zuprüfen.Length > Maxlänge)
                {
                    switch (BeiÜberschreitungFehlerOderKürzen)
                    {
                        case "F":
                            {
                                meldliste.Add(new Meldung(objektnummer, Feld + " hat den Wert '" + zuprüfen + "' und eine Länge von " + zuprüfen.Length.ToString() + " Zeichen."
                             + "Zulässig ist eine Länge von max. " + Maxlänge.ToString() + " Zeichen.", "E", Objektart));
                                break;
                            }
                        case "K":
                            {
                                // The message below is built after the cut, so it reports the
                                // shortened text and a length equal to Maxlänge. For example, a
                                // 35-character value with Maxlänge 30 is reported as 30
                                // characters.
                                zuprüfen = zuprüfen.Substring(0, Maxlänge);
                                meldliste.Add(new Meldung(objektnummer, Feld + " hat den Wert '" + zuprüfen + "' und eine Länge von " + zuprüfen.Length.ToString() + " Zeichen."
                                                                     + "Zulässig ist eine Länge von max. " + Maxlänge.ToString() + " Zeichen.", "S", Objektart));
                                break;
                            }
                    }
                }

            }
            return zuprüfen;
        }
        /// <summary>
        /// Null or empty input is skipped. Otherwise the trimmed length must equal Solllänge
        /// exactly, and both a shorter and a longer value raise the same "E" message.
        /// </summary>
        public void PrüfeExakteLänge(string objektnummer, string Feld, string zuprüfen, string Objektart, int Solllänge, List<Meldung> Meldungsliste, out List<Meldung> meldliste)
        {
            meldliste = Meldungsliste;
            if (zuprüfen != null && zuprüfen != "")
            {
                zuprüfen = zuprüfen.Trim();
                if (zuprüfen.Length != Solllänge)
                {
                    meldliste.Add(new Meldung(objektnummer, Feld + " hat den Wert '" + zuprüfen + "' und eine Länge von " + zuprüfen.Length.ToString() + " Zeichen. "
                                  + "Zulässig ist eine Länge von " + Solllänge.ToString() + " Zeichen.", "E", Objektart));
                }
            }
        }
        public string PrüfeAufZahlUndLeereWenn0(string objektnummer, string Feld, string zuprüfen, string Objektart, List<Meldung> Meldungsliste, out List<Meldung> meldliste)
        {
            meldliste = Meldungsliste;
            if (zuprüfen != null && zuprüfen != "")
            {
                zuprüfen = zuprüfen.Trim();
                try
                {
                    if (Convert.ToDouble(zuprüfen) == 0)
                    {
                        return null;
                    }
                    else
                        return zuprüfen;
                }
                catch
                {
                    // A parse failure does not stop validation: it adds an "E" message and still
                    // returns the trimmed text, so the caller keeps the raw value.
                    meldliste.Add(new Meldung(objektnummer, ": Feld " + Feld + " ist keine Zahl!" + zuprüfen, "E", Objektart));
                    return zuprüfen;
                }
            }
            else
                return zuprüfen;
        }
    }


    /// <summary>
    /// Equipment record with the extra fields for equipment numbers and texts, plus its own
    /// validation and the nested reader and writer classes.
    /// </summary>
    public class Equipment : Technisches_Objekt
       {

        #region Eigenschaften

        // hier einige SAP-Felder
        public string EQUNR { get; set; } // = Equipmentnummer, ist die LORBEVEL-ID bzw. die SYVELIO-ID und wird hier übertragen !!!!!
        public string POSNR { get; set; } // = Kaufmännische Objektnummer, früher verwendet , kommt vllt wieder
       
        //hier einige SYVELIO-Felder
        public string EQUNR_TEXT { get; set; } //enthält die Betriebsnummer bzw COSIDInMEldungen
        public string DEVICE_NO { get; set; } // enthält die Registriernummer (=57201 * Kaufm. Objktnr) (die spätere PtntierungsNr (7-stellig))

      
        #endregion

        /// <summary>
        /// Object type "EQ" labels every message. All messages raised directly here use severity
        /// "E". Only "K" truncations in mode "C" add "S" entries. A missing EQUNR is reported with
        /// a null object number, while later messages use EQUNR even when it is empty.
        /// </summary>
        public List<Meldung> Datenprüfung(List<Meldung> Meldungen, string _S_APoder_C_OSZalvaren)
        {
            string Objektart = "EQ";
            string Meldungsart = "E";
            if (EQUNR == null || EQUNR == "")
            {Meldungen.Add(new Meldung(null, "Equipment-Nummer darf nicht leer sein", Meldungsart, Objektart)); }
            else
            { PrüfeMaximallänge_CyraRiaFelder(EQUNR, "Equipment-Nummer", EQUNR, Objektart, 9, _S_APoder_C_OSZalvaren, Meldungen, out Meldungen,"F"); }

            // In mode "C" the text is cut to 40 characters silently, with no message, unlike the
            // fields checked through PrüfeMaximallänge_CyraRiaFelder.
            if (EQUNR_TEXT!=null && _S_APoder_C_OSZalvaren=="C" && EQUNR_TEXT.Length > 40) EQUNR_TEXT = EQUNR_TEXT.Substring(0, 40);

            // The change indicator is required in every mode and may only be "C" or "U". Any other
            // value, including lowercase, is reported together with the value.
            if (CHANGE_INDICATOR == null || CHANGE_INDICATOR == "")
            {Meldungen.Add(new Meldung(EQUNR, "Change Indicator darf nicht leer sein", Meldungsart, Objektart)); }
            else if(CHANGE_INDICATOR!="C" && CHANGE_INDICATOR !="U")
            { Meldungen.Add(new Meldung(EQUNR, "Change Indicator darf nur die Werte 'C' oder 'U' enthalten: " + CHANGE_INDICATOR, Meldungsart, Objektart)); }

            // The minimum of 32 applies in every mode, but the maximum of 40 below applies only in
            // mode "C". So in mode "C" a non-empty GIS-Id must have 32 to 40 characters after
            // trimming.
            PrüfeMinimallänge(EQUNR, "GIS-Id", GIS_ID, Objektart, 32, Meldungen, out Meldungen);

            #region Prüfe max Längen für  CVegafelder
            PrüfeMaximallänge_CyraRiaFelder(EQUNR, "GIS-Id", GIS_ID, Objektart, 40, _S_APoder_C_OSZalvaren,Meldungen, out Meldungen,"F");
            // These two results are assigned back, so truncation to 30 or 50 characters sticks. In
            // mode "C" the fields also end up trimmed even when they were within the limit.
            MANUFACTURER = PrüfeMaximallänge_CyraRiaFelder(EQUNR, "Hersteller", MANUFACTURER, Objektart, 30, _S_APoder_C_OSZalvaren, Meldungen, out Meldungen,"K");
            NENNGROESSE = PrüfeMaximallänge_CyraRiaFelder(EQUNR, "Nenngröße", NENNGROESSE, Objektart, 50, _S_APoder_C_OSZalvaren, Meldungen, out Meldungen, "K");
            // Device number and POSNR use "F", so an overlong value is only reported and the
            // property keeps its original text.
            PrüfeMaximallänge_CyraRiaFelder(EQUNR, "Device Number", DEVICE_NO, Objektart, 30, _S_APoder_C_OSZalvaren, Meldungen, out Meldungen,"F");
            PrüfeMaximallänge_CyraRiaFelder(EQUNR, "Übergeordnete TP-Nummer", POSNR, Objektart, 30, _S_APoder_C_OSZalvaren, Meldungen, out Meldungen, "F");
            #endregion

            // Flag checks run only in mode "S". An empty value or "X" passes, and any other value,
            // lowercase "x" included, raises an error.
            if (_S_APoder_C_OSZalvaren == "S")
            {
                if (DELETE_FLAG != null && DELETE_FLAG != "" && DELETE_FLAG != "X")
                { Meldungen.Add(new Meldung(EQUNR,  "Löschkennzeichen darf nur leer sein oder den Wert 'X' enthalten", Meldungsart, Objektart)); }

                if (ACTIVE_FLAG != null && ACTIVE_FLAG != "" && ACTIVE_FLAG != "X")
                { Meldungen.Add(new Meldung(EQUNR, "Status_deaktiviert darf nur leer sein oder den Wert 'X' enthalten", Meldungsart, Objektart)); }
            }

            return Meldungen;
        }
    


        /// <summary>
        /// Reads equipment rows from the database. AusStatus carries the outcome text, and Dispose
        /// has no work to do.
        /// </summary>
        public class DatenLesen:IDisposable
        {
            #region private Klasseninterne Felder

            private string _ausstatus;

            #endregion

            /// <summary>
            /// Status text of the last EQsLesen call: "ok" on success, otherwise a short error
            /// description.
            /// </summary>
            public string AusStatus
            {
                get { return _ausstatus; }
                set { _ausstatus = value; }
            }
            /// <summary>
            /// Returns true only when rows were read. A failed export lookup, a failed query, a
            /// read error or zero rows all return false, and only AusStatus tells these cases
            /// apart. maxnum is -1 when the connection fails. Otherwise it is lexp.Nummer, even
            /// when a later step fails. The protocol out parameter receives the accumulated log on
            /// every path.
            /// </summary>
            public bool EQsLesen(string DataSourceEin, out List<Equipment> eqaus, out Int16 maxnum,out string EQslesenProtokoll)
            {
                StringBuilder Protokoll = new StringBuilder("");
                #region "Var Datenlese"
                string DBProvider = "Oracle.ManagedDataAccess.Client";
                string ConnectionString = "Data Source=^Datenquelle;User Id=^Anmeldename;Password=^Kennwort;Validate Connection=True";
                string DataSource = DataSourceEin;
                string Anmeldename = "LORBEVEL_SACHINFO";
                string _Passwort = "ENCRYPTED_PASSWORD_PLACEHOLDER";
                #endregion
                eqaus = new List<Equipment>();

                using (SYVELIO.DBFactory DbOra = new SYVELIO.DBFactory())
                {
                    DbOra.FehlerMeldungAusgeben = false;
                    // The three placeholders in the template are replaced by the data source, the
                    // login name and the password decrypted at run time.
                    string CString = ConnectionString.Replace("^Datenquelle", DataSource).Replace("^Anmeldename", Anmeldename).Replace("^Kennwort", StringVerschluesselung.TripleDes.Decrypt(_Passwort));
                    if (DbOra.Verbinden(DBProvider, CString))
                    {
                        LetzterExport lexp = new LetzterExport();

                        // The export lookup receives the still-encrypted value, not the decrypted
                        // one, along with the key "EX_EQ".
                        bool gelesen = lexp.Lesen(DbOra, _Passwort,"EX_EQ");
                        maxnum = lexp.Nummer;
                        if (!gelesen)
                        {
                            AusStatus = "Fehler beim Ermitteln der letzten Transaktion.";
                            Protokoll.Append(lexp.Fehler);
                            EQslesenProtokoll = Protokoll.ToString();
                            return false;
                        }
                        else
                        { Protokoll.Append(lexp.Meldung); }

                        // Both the column list and the WHERE clause come from LetzterExport, so
                        // which rows count as changed since the last export is decided there.
                        string bef = "SELECT " + lexp.What_Klausel_EQ + " FROM T_SAP_GUE_EQ obj " + lexp.Where_Klausel_EQ;

                        if (!DbOra.SQLAbfrage(bef))
                        {
                            // Any occurrence of the decrypted password in the database status is
                            // replaced by "xxxxx" before it is exposed through AusStatus.
                            AusStatus = DbOra.AusStatus.Replace(StringVerschluesselung.TripleDes.Decrypt(_Passwort), "xxxxx");
                            EQslesenProtokoll = Protokoll.ToString();
                            return false;
                        }
                        eqaus = ReaderEQs(DbOra.Reader, Protokoll, out Protokoll);
                        if (eqaus == null)
                        {
                            AusStatus = "Fehler beim Lesen der Equipments.";
                            EQslesenProtokoll = Protokoll.ToString();
                            return false;
                        }
                        // An empty result is treated as a failure with its own status text, so
                        // callers must not read false as a database error.
                        if (eqaus.Count == 0)
                        {
                            AusStatus = "Seit dem letzen EQ-Export gab es keine Veränderungen; Abfrage gab 0 Equipments zurück.";
                            EQslesenProtokoll = Protokoll.ToString();
                            return false;
                        }
                    }
                    else
                    {
                        // On connection failure only the "Password=<value>" form is masked, which
                        // matches the connection string syntax.
                        AusStatus = DbOra.AusStatus.Replace("Password=" + StringVerschluesselung.TripleDes.Decrypt(_Passwort), "Password=xxxxx");
                        EQslesenProtokoll = Protokoll.ToString();
                        maxnum = -1;
                        return false;
                    }
                }
                AusStatus = "ok";
                EQslesenProtokoll = Protokoll.ToString();
                return true;
            }
            /// <summary>
            /// Maps each row to a new Equipment. CV_ID fills GIS_ID and GEAENDERT fills GEÄNDERT.
            /// STRK_NR, ID and the flags are not read. A NULL column becomes an empty string
            /// through ToString. The out parameter is the same StringBuilder that was passed in.
            /// </summary>
            public List<Equipment> ReaderEQs(DbDataReader reader, StringBuilder EQslesenProtokoll, out StringBuilder _eqslesenProtokoll)
            {
                List<Equipment> Equipments = new List<Equipment>();
                    _eqslesenProtokoll = EQslesenProtokoll;
                try
                {
                    while (reader.Read())
                    {
                        Equipment eq = new Equipment();
                        eq.GIS_ID = reader["CV_ID"].ToString();
                        eq.EQUNR = reader["EQUNR"].ToString();
                        eq.POSNR = reader["POSNR"].ToString();
                        eq.DEVICE_NO = reader["DEVICE_NO"].ToString();
                        eq.MANUFACTURER = reader["MANUFACTURER"].ToString();
                        eq.YEAR_OF_MANUFACTURE = reader["YEAR_OF_MANUFACTURE"].ToString();
                        eq.NENNGROESSE = reader["NENNGROESSE"].ToString();
                        eq.TI_NR = reader["TI_NR"].ToString();
                        eq.EQUNR_TEXT = reader["EQUNR_TEXT"].ToString();
                        eq.CHANGE_INDICATOR = reader["CHANGE_INDICATOR"].ToString();
                        eq.GEÄNDERT = reader["GEAENDERT"].ToString();
                        Equipments.Add(eq);
                    }
                    reader.Close();

                    return Equipments;
                }
                catch (Exception ex)
                {
                    // On any exception the rows read so far are discarded. The exception text goes
                    // to the protocol and null is returned, which EQsLesen checks.
                    _eqslesenProtokoll.Append("\r\nFehler in EQsLesen > ReaderEQs\r\n---------------------------\r\n");
                    _eqslesenProtokoll.Append(ex);
                    return null;
                }
            }
            #region IDispose-Krams

            public void Dispose()
            {
            }

            /// <summary>
            /// The finalizer only forwards to the empty Dispose.
            /// </summary>
            ~DatenLesen()
            {
                Dispose();
            }
            #endregion
        }
        /// <summary>
        /// Writes validated equipments received from the caller into Oracle. AusStatus wraps the
        /// public _ausstatus builder, and both refer to the same object.
        /// </summary>
        public class SAPDaten:IDisposable
        {
            public System.Text.StringBuilder AusStatus
            {
                get { return _ausstatus; }
                set { _ausstatus = value; }
            }
            public System.Text.StringBuilder _ausstatus = new System.Text.StringBuilder("");
            //bei true ist alles ok, bei false ist irgendwo ein Fehler aufgetreten
            public bool SendeEQs(string DataSourceEin, List<Equipment> SAP_EQs,out List<Meldung> Meldungen)
            {
                // Every equipment is validated in mode "S", where no length limits apply. So every
                // message here is an "E" message, and any single one blocks the whole batch, which
                // then returns false with all messages. With an empty input list nothing is
                // validated, and the write still runs with a count of 0.
                Meldungen = new List<Meldung>();
                foreach (Equipment eq in SAP_EQs)
                {
                  Meldungen=  eq.Datenprüfung(Meldungen, "S");
                }
                if (Meldungen.Count == 0)
                {
                    Meldungen.Clear();
                    // A fresh GUID tags this batch in the import table and in the result messages.
                    // The success message is added before the write and replaced by one error
                    // message if the write fails.
                    string  TransaktionsGUID= System.Guid.NewGuid().ToString();
                    Meldungen.Add(new Meldung(TransaktionsGUID, SAP_EQs.Count.ToString() + " Equipments wurden erfolgreich von SAP nach CyraRia übertragen", "S", "TR"));
                    if (!SAPEQsNachOracle(DataSourceEin, SAP_EQs, TransaktionsGUID))
                    {
                        Meldungen.Clear();
                        Meldungen.Add(new Meldung(TransaktionsGUID, "Fehler beim Schreiben der SAP-EQ-Daten", "E", "TR"));
                        return false;
                    }
                    return true;

                }
                return false;
            }

            /// <summary>
            /// Doubles single quotes so a value can sit inside an Oracle string literal. For
            /// example, O'Neil becomes O''Neil. Null stays null, and concatenating null yields '',
            /// which Oracle reads as NULL.
            /// </summary>
            private static string SqlText(string wert)
            {
                return wert == null ? null : wert.Replace("'", "''");
            }

            /// <summary>
            /// Inserts all equipments under one transaction ID and records the outcome in
            /// T_SAP_WEBSERVICEIMPMELDUNGEN and in a protocol file under the temp path. It returns
            /// false on connection failure or on any insert failure.
            /// </summary>
            private bool SAPEQsNachOracle(string DataSourceEin, List<Equipment> geprüfteSAP_EQs,string Transaktions_ID)
            {
                string st = "";
                bool ok = true;
                Protokoll pr = new Protokoll();
                DateTime d2 = DateTime.Now;
                // Date and time parts are joined without zero padding, so the file name gets one
                // component per field with variable widths.
                string FilenameZusatz = d2.Year.ToString() + "_" + d2.Month.ToString() + "_" + d2.Day.ToString() + "_" + d2.Hour.ToString() + "_" + d2.Minute.ToString() + "_" + d2.Second.ToString();
                pr.Datei = new FileInfo(System.IO.Path.GetTempPath() + "\\" + FilenameZusatz + "_SAPEQsNachOracle.txt");
                pr.SB = new StringBuilder("\r\nTPs nach Oracle\r\n----------------------------------------------\r\n");

                #region "Var Datenschreibe"
                string DBProvider = "Oracle.ManagedDataAccess.Client";
                string ConnectionString = "Data Source=^Datenquelle;User Id=^Anmeldename;Password=^Kennwort;Validate Connection=True";
                string DataSource = DataSourceEin;
                string Anmeldename = "LORBEVEL_SACHINFO";
                string Passwort = "ENCRYPTED_PASSWORD_PLACEHOLDER";
                #endregion


                using (SYVELIO.DBFactory dbOra = new SYVELIO.DBFactory())
                {
                    dbOra.FehlerMeldungAusgeben = false;
                    List<Meldung> Melds = new List<Meldung>();
                    string CString = ConnectionString.Replace("^Datenquelle", DataSource).Replace("^Anmeldename", Anmeldename).Replace("^Kennwort", StringVerschluesselung.TripleDes.Decrypt(Passwort));
                    if (dbOra.Verbinden(DBProvider, CString))
                    {
                        // All inserts share one transaction. A failing statement sets ok to false,
                        // but the loop continues, so the protocol collects every statement before
                        // the batch is rolled back as a whole.
                        dbOra.TransaktionBeginnen();
                        foreach (Equipment eq in geprüfteSAP_EQs)
                        {
                            try
                            {
                                
                            st = "INSERT INTO T_SAP_WEBSERVICEIMP_EQS "
                               + " (EQUNR,TI_NR,STRK_NR,   ID,   MANUFACTURER,ZEITSTEMPEL,ID_TRANSAKTION,   CV_ID,POSNR,EQUNR_TEXT,YEAR_OF_MANUFACTURE,  NENNGROESSE,  DELETE_FLAG, ACTIVE_FLAG, CHANGE_INDICATOR, DEVICE_NO) "
                               + "  SELECT " + "\r\n'" + SqlText(eq.EQUNR) + "',"
                               + "\r\n'" + SqlText(eq.TI_NR) + "',"
                               + "\r\n'" + SqlText(eq.STRK_NR) + "'," +
                                 "\r\n'" + SqlText(eq.ID) + "',"
                                 + "\r\n'" + SqlText(eq.MANUFACTURER) + "'," +
                                 "\r\n     SYSDATE" + " ," +
                                 "\r\n'" + SqlText(Transaktions_ID) + "'," +
                               "\r\n'" + SqlText(eq.GIS_ID) + "',"
                               + "\r\n'" + SqlText(eq.POSNR) + "'," +
                                 "\r\n'" + SqlText(eq.EQUNR_TEXT) + "'," +
                                 "\r\n'" + SqlText(eq.YEAR_OF_MANUFACTURE) + "'," +
                                 "\r\n'" + SqlText(eq.NENNGROESSE) + "'," +
                                 "\r\n'" + SqlText(eq.DELETE_FLAG) + "'," +
                                 "\r\n'" + SqlText(eq.ACTIVE_FLAG) + "'," +
                                 "\r\n'" + SqlText(eq.CHANGE_INDICATOR) + "'," +
                                 "\r\n'" + SqlText(eq.DEVICE_NO) + "'\r\n FROM DUAL ";
                                // Each statement is logged before it runs, so in the protocol a
                                // failure block follows the statement that caused it.
                                pr.SB.Append(st + ";");
                                pr.SB.Append("\r\n----------------------------------------------\r\n");

                                if (!dbOra.SQLAktion(st)) { ok = false; }
                            }
                            catch (OracleException OraEx)
                            {
                                pr.SB.Append("\r\n----------------------------------------------\r\n");
                                pr.SB.Append("FEHLER beim Versuch, den obigen EQ-INSERT-Befehl auszuführen !!!!!");
                                pr.SB.Append("\r\n----------------Oracle-Exception!------------------------------\r\n");
                                pr.SB.Append(OraEx);
                                pr.SB.Append("\r\n----------------------------------------------\r\n");
                                ok = false;
                            }

                        }
                        // Failure path: the full protocol is written to disk and the import
                        // transaction is aborted. Then a separate transaction stores a message row
                        // that points to the protocol file, so the failure record survives the
                        // rollback.
                        if (!ok)
                        {
                            pr.SB.Append("\r\n------------- DbOra.AusStatus: -------------------------\r\n");
                                pr.SB.Append( dbOra.AusStatus);
                                pr.SB.Append("\r\n----------------------------------------------\r\n");
                                pr.SB.Append("\r\n !!!!!!!!!!! PROGRAMM MIT FEHLERN BEENDET !!!!!!!!!!! ");
                            System.IO.File.WriteAllText(pr.Datei.FullName, pr.SB.ToString());
                            Melds.Add(new Meldung(Transaktions_ID, "Fehler beim Schreiben der SAP-EQ-Daten", "E", "TR"));
                            dbOra.TransaktionAbbrechen();
                            string d = "INSERT INTO T_SAP_WEBSERVICEIMPMELDUNGEN (ID_TRANSAKTION, MELDUNG, ZEITSTEMPEL, HERKUNFT) VALUES ('" + SqlText(Transaktions_ID) + "', 'Fehler bei EQs!! Protokoll siehe " + SqlText(pr.Datei.FullName) + "', SYSDATE  ,'" + SqlText(Environment.MachineName) + "/" + SqlText(Environment.UserName) + "')";
                            dbOra.TransaktionBeginnen();
                            dbOra.SQLAktion(d);
                            dbOra.TransaktionBeenden();
                            return false;
                        }
                        else
                        {
                            // Success path: the statement log is dropped, so the file holds only
                            // the success line. The message row records the equipment count and
                            // the machine and user names.
                            pr.SB.Clear();
                            pr.SB.Append("\r\n PROGRAMM OHNE FEHLER BEENDET  ");
                            System.IO.File.WriteAllText(pr.Datei.FullName, pr.SB.ToString());
                            string d = "INSERT INTO T_SAP_WEBSERVICEIMPMELDUNGEN (ID_TRANSAKTION, MELDUNG, ZEITSTEMPEL, HERKUNFT) VALUES ('" + SqlText(Transaktions_ID) + "','" + geprüfteSAP_EQs.Count + " Equipments erfolgreich von SAP nach Oracle importiert', SYSDATE,'" + SqlText(Environment.MachineName) + "/" + SqlText(Environment.UserName) + "')";
                            dbOra.TransaktionBeginnen();
                            dbOra.SQLAktion(d);
                            dbOra.TransaktionBeenden();
                        }
                    }
                    else
                    {
                        // A connection failure returns false without a protocol file or message
                        // row. The caller sees only its own generic error message.
                        return false;
                    }
                    // The import transaction is ended only after the success message has been
                    // written.
                    dbOra.TransaktionBeenden();
                    return  true;
                }

            }
            #region IDispose-Krams

            /// <summary>
            /// Cleanup hook called by Dispose. It is empty, so disposing releases nothing.
            /// </summary>
            private void Schliessen()
            {
            }

            public void Dispose()
            {
                Schliessen();
            }

            /// <summary>
            /// The finalizer routes to Dispose, and through it to Schliessen.
            /// </summary>
            ~SAPDaten()
            {
                Dispose();
            }

            #endregion

        }
    }



}
