/*
 * Loads the field metadata for one table id from T_Sachdaten_Felder into m_FeldInfoListe, one
 * AppFeldInfo per row, and gathers the permitted values of choice fields as UDVAuswahlfeld entries
 * in m_Auswahlfelder. The outer query runs on m_DBPara, while each field's Auswahl and Referenz
 * statements run on m_DB, so the outer reader stays positioned on the current field row. Optional
 * App_ columns are detected once from the reader's column names, and a result that lacks them
 * still loads with default values. Files named by ExterneDatei fields are collected in
 * m_ExterneDateienListe. Any failure is logged and returns false, and whatever was added before
 * the failure stays in the lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SYVELIO;

namespace syneVo
{
    public partial class AppExport : IDisposable
    {
        #region private methoden

        //Liest aus der DB die Beschreibungen und andere Infos zu den einzelnen Datenfelder in die Tabellen der UDV-Datenbank
        private bool UDVFeldInfoLesen(string TabId)
        {
            // The connection is checked before the lists are touched, so on failure both lists
            // keep the contents of the previous call.
            if (UDVDatenQuelleVerbinden(m_TabellenInfo.DatenQuelle) == false)
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Fehler beim Verbinden mit der Datenbank! Datenquelle: " + m_TabellenInfo.DatenQuelle);
                // This is the only exit that leaves m_FeldInfoListe and m_Auswahlfelder as they
                // were; every later exit happens after both have been emptied.
                return false;
            }

            // Both lists are reused and emptied on every call, so they hold only the result for
            // the latest TabId, and any caller still holding a reference sees the change.
            if (m_FeldInfoListe != null) m_FeldInfoListe.Clear();
            else m_FeldInfoListe = new List<AppFeldInfo>();

            if (m_Auswahlfelder != null) m_Auswahlfelder.Clear();
            else m_Auswahlfelder = new List<UDVAuswahlfeld>();

            string strSQL = "";

            try
            {
                //************************** Felddaten
                strSQL = "SELECT\r\n                                        IIF(IsNull(App_FeldGruppe), FeldGruppe, App_FeldGruppe) AS GruppeNeu,\r\n                                        IIF(IsNull(App_FeldIndex), FeldIndex, IIF(App_FeldIndex > 0, App_FeldIndex, FeldIndex)) AS IndexNeu,\r\n                                        *\r\n\t                                  FROM\r\n                                        T_Sachdaten_Felder\r\n                                      WHERE\r\n                                        T_Sachdaten_Felder.TabellenId = '" + (TabId ?? "").Replace("'", "''") + "'\r\n                                      ORDER BY\r\n                                        1,\r\n                                        2";
                // GruppeNeu takes App_FeldGruppe unless it is null. IndexNeu takes App_FeldIndex
                // only when it is non-null and greater than zero: App_FeldIndex 0 with FeldIndex 7
                // gives 7, and App_FeldIndex 3 gives 3. ORDER BY 1, 2 sorts by these two computed
                // columns, so rows arrive in app group and index order, while the AppFeldInfo
                // properties below store the raw columns. TabId is embedded with single quotes
                // doubled, and a null TabId becomes an empty string.
                if (m_DBPara.SQLAbfrage(strSQL) == false)
                {
                    // The reader is closed before returning so that the shared m_DBPara object is
                    // not left holding it.
                    if (m_DBPara.Reader != null) m_DBPara.Reader.Close();
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Fehler beim Lesen der Feldinfo! SQL:\r\n\r\n" + strSQL + "\r\n");
                    return false;
                }

                // Each flag records whether an optional column exists in this result; the row loop
                // reads such a column only when its flag is set and otherwise assigns a default.
                bool fgAppDatenEintragen = false;
                bool fgAppGesperrt = false;
                bool fgAppFeldschriftgroesse = false;
                bool fgAppEreigniswertung = false;
                bool fgAppInInhaltSichtbar = false;
                bool fgAppNebeneinanderGruppieren = false;
                bool fgAppNebeneinanderGruppierenVertikalAnordnen = false;
                bool fgAppNurEinfuegenBeiObjektNummern = false;
                bool fgAppFeldHoehe = false;
                bool fgAppFeldWeite = false;
                bool fgAppFeldFarbe = false;
                bool fgAppEinheit = false;
                bool fgAppEinheitWeite = false;
                bool fgAppUeberschriftAusblenden = false;
                bool fgAppUeberschriftWeite = false;
                bool fgAppPlatzhalterTextAusblenden = false;
                bool fgAppButtonfelderHorizontalAnordnen = false;
                bool fgAppButtonfelderHorizontalFuellen = false;
                bool fgAppConstraint = false;
                bool fgAppAuswahllisteFarben = false;
                bool fgAppSchriftformat = false;

                // Names are compared after upper-casing both sides, so the match ignores case.
                // Columns read later without a flag, such as App_Suchfeld, App_Barcodescanner or
                // App_UeberschriftFormat, must be present or the row read throws.
                for (int i = 0; i < m_DBPara.Reader.FieldCount; i++)
                {
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "APP_DATENEINTRAGEN") fgAppDatenEintragen = true;
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "APP_GESPERRT") fgAppGesperrt = true;
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "APP_FELDSCHRIFTGROESSE") fgAppFeldschriftgroesse = true;
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_Ereigniswertung".ToUpper()) fgAppEreigniswertung = true;
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_InInhaltSichtbar".ToUpper()) fgAppInInhaltSichtbar = true;
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_NebeneinanderGruppieren".ToUpper()) fgAppNebeneinanderGruppieren = true;
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_NebeneinanderGruppierenVertikalAnordnen".ToUpper()) fgAppNebeneinanderGruppierenVertikalAnordnen = true;
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_NurEinfuegenBeiObjektNummern".ToUpper()) fgAppNurEinfuegenBeiObjektNummern = true;
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_FeldHoehe".ToUpper()) fgAppFeldHoehe = true;
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_FeldWeite".ToUpper()) fgAppFeldWeite = true;
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_FeldFarbe".ToUpper()) fgAppFeldFarbe = true;
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_Einheit".ToUpper()) fgAppEinheit = true;
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_EinheitWeite".ToUpper()) fgAppEinheitWeite = true;
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_UeberschriftAusblenden".ToUpper()) fgAppUeberschriftAusblenden = true;
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_UeberschriftWeite".ToUpper()) fgAppUeberschriftWeite = true;
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_PlatzhalterTextAusblenden".ToUpper()) fgAppPlatzhalterTextAusblenden = true;
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_ButtonfelderHorizontalAnordnen".ToUpper()) fgAppButtonfelderHorizontalAnordnen = true;
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_ButtonfelderHorizontalFuellen".ToUpper()) fgAppButtonfelderHorizontalFuellen = true;
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_Constraint".ToUpper()) fgAppConstraint = true;
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_AuswahllisteFarben".ToUpper()) fgAppAuswahllisteFarben = true;
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_FeldSchriftformat".ToUpper()) fgAppSchriftformat = true;
                }


                // One AppFeldInfo is built per row, so m_FeldInfoListe follows the
                // GruppeNeu/IndexNeu order of the query.
                while (m_DBPara.Reader.Read())
                {
                    AppFeldInfo Feld = new AppFeldInfo();

                    // DBNull.ToString() yields an empty string, so null text columns become ""
                    // rather than failing.
                    Feld.FeldName = m_DBPara.Reader["FeldName"].ToString().Trim();
                    Feld.FeldAlias = m_DBPara.Reader["FeldAlias"].ToString().Trim();
                    Feld.FeldGruppe = m_DBPara.Reader["FeldGruppe"].ToString().Trim();
                    // FeldIndex must hold an integer: a null or blank value makes Convert.ToInt32
                    // throw a FormatException, which lands in the outer catch and aborts the whole
                    // load.
                    Feld.FeldIndex = Convert.ToInt32(m_DBPara.Reader["FeldIndex"].ToString().Trim());
                    Feld.FeldTyp = m_DBPara.Reader["FeldTyp"].ToString().Trim();
                    Feld.FeldBeschreibung = m_DBPara.Reader["FeldBeschreibung"].ToString().Trim();
                    // Convert.ToBoolean on a DBNull throws InvalidCastException, so a null in any
                    // of these required flag columns also aborts the load.
                    Feld.sichtbar = Convert.ToBoolean(m_DBPara.Reader["sichtbar"]);
                    Feld.editierbar = Convert.ToBoolean(m_DBPara.Reader["editierbar"]);
                    Feld.nichtLeer = Convert.ToBoolean(m_DBPara.Reader["NichtLeer"]);
                    Feld.AutoRefresh = Convert.ToBoolean(m_DBPara.Reader["AutoRefresh"]);
                    Feld.UnsichtbarBasisversion = Convert.ToBoolean(m_DBPara.Reader["UnsichtbarBasisversion"]);
                    Feld.fixiert = Convert.ToBoolean(m_DBPara.Reader["fixiert"]);
                    Feld.Format = m_DBPara.Reader["Format"].ToString().Trim();
                    Feld.Steuerelement = m_DBPara.Reader["Steuerelement"].ToString().Trim();
                    Feld.Referenz_SQL = m_DBPara.Reader["Referenz_SQL"].ToString().Trim();
                    Feld.Auswahl_SQL = m_DBPara.Reader["Auswahl_SQL"].ToString().Trim();
                    Feld.Valid_SQL = m_DBPara.Reader["Valid_SQL"].ToString().Trim();
                    Feld.Valid_SQL_Alternativ = m_DBPara.Reader["Valid_SQL_Alternativ"].ToString().Trim();
                    Feld.Valid_Meldung = m_DBPara.Reader["Valid_Meldung"].ToString().Trim();
                    // Only trailing whitespace is removed here, so leading spaces in App_FeldAlias
                    // are kept, unlike the other text columns.
                    Feld.App_FeldAlias = m_DBPara.Reader["App_FeldAlias"].ToString().TrimEnd();
                    Feld.App_PlatzhalterText = m_DBPara.Reader["App_PlatzhalterText"].ToString().Trim();
                    Feld.App_Standardwert = m_DBPara.Reader["App_Standardwert"].ToString().Trim();
                    Feld.App_FeldGruppe = m_DBPara.Reader["App_FeldGruppe"].ToString().Trim();

                    // A null or blank App_FeldIndex is stored as 0, the value the query's IndexNeu
                    // expression also treats as "use FeldIndex". A non-numeric value still throws.
                    if (string.IsNullOrWhiteSpace(m_DBPara.Reader["App_FeldIndex"].ToString()))
                    {
                        Feld.App_FeldIndex = 0;
                    }
                    else
                    {
                        Feld.App_FeldIndex = Convert.ToInt32(m_DBPara.Reader["App_FeldIndex"].ToString().Trim());
                    }

                    Feld.App_sichtbar = Convert.ToBoolean(m_DBPara.Reader["App_sichtbar"]);
                    Feld.App_NichtLeer = Convert.ToBoolean(m_DBPara.Reader["App_NichtLeer"]);
                    Feld.App_Steuerelement = m_DBPara.Reader["App_Steuerelement"].ToString().Trim();
                    Feld.App_Anordnung = m_DBPara.Reader["App_Anordnung"].ToString().Trim();
                    Feld.App_AutomatischFuellen = m_DBPara.Reader["App_AutomatischFuellen"].ToString().Trim();
                    Feld.App_Suchfeld = Convert.ToBoolean(m_DBPara.Reader["App_Suchfeld"]);

                    // Same handling as App_FeldIndex: no value gives 0, and a non-numeric value
                    // aborts the load.
                    if (string.IsNullOrWhiteSpace(m_DBPara.Reader["App_UeberschriftGroesse"].ToString()))
                    {
                        Feld.App_UeberschriftGroesse = 0;
                    }
                    else
                    {
                        Feld.App_UeberschriftGroesse = Convert.ToInt32(m_DBPara.Reader["App_UeberschriftGroesse"].ToString().Trim());
                    }


                    // Each optional value is first set to its default and then overwritten only
                    // when its column exists, so a result without the column yields "", false or
                    // 0.
                    Feld.App_Ereigniswertung = "";
                    if (fgAppEreigniswertung) Feld.App_Ereigniswertung = m_DBPara.Reader["App_Ereigniswertung"].ToString().Trim();

                    Feld.App_Constraint = "";
                    if (fgAppConstraint) Feld.App_Constraint = m_DBPara.Reader["App_Constraint"].ToString().Trim();

                    Feld.App_AuswahllisteFarben = "";
                    if (fgAppAuswahllisteFarben) Feld.App_AuswahllisteFarben = m_DBPara.Reader["App_AuswahllisteFarben"].ToString().Trim();

                    Feld.App_FeldSchriftformat = "";
                    if (fgAppSchriftformat) Feld.App_FeldSchriftformat = m_DBPara.Reader["App_FeldSchriftformat"].ToString().Trim();

                    Feld.App_InInhaltSichtbar = false;
                    if (fgAppInInhaltSichtbar) Feld.App_InInhaltSichtbar = Convert.ToBoolean(m_DBPara.Reader["App_InInhaltSichtbar"]);

                    Feld.App_NebeneinanderGruppieren = false;
                    if (fgAppNebeneinanderGruppieren) Feld.App_NebeneinanderGruppieren = Convert.ToBoolean(m_DBPara.Reader["App_NebeneinanderGruppieren"]);

                    Feld.App_NebeneinanderGruppierenVertikalAnordnen = false;
                    if (fgAppNebeneinanderGruppierenVertikalAnordnen) Feld.App_NebeneinanderGruppierenVertikalAnordnen = Convert.ToBoolean(m_DBPara.Reader["App_NebeneinanderGruppierenVertikalAnordnen"]);

                    Feld.App_NurEinfuegenBeiObjektNummern = "";
                    if (fgAppNurEinfuegenBeiObjektNummern) Feld.App_NurEinfuegenBeiObjektNummern = m_DBPara.Reader["App_NurEinfuegenBeiObjektNummern"].ToString().Trim();

                    // For the optional size columns, any conversion failure (null, blank, or text
                    // such as "12px") falls back to 0 through the inner catch instead of aborting
                    // the load as FeldIndex does.
                    Feld.App_FeldHoehe = 0;
                    if (fgAppFeldHoehe)
                    {
                        try
                        {
                            Feld.App_FeldHoehe = Convert.ToInt32(m_DBPara.Reader["App_FeldHoehe"].ToString().Trim());
                        }
                        catch (Exception) { Feld.App_FeldHoehe = 0; }
                    }


                    Feld.App_FeldWeite = 0;
                    if (fgAppFeldWeite)
                    {
                        try
                        {
                            Feld.App_FeldWeite = Convert.ToInt32(m_DBPara.Reader["App_FeldWeite"].ToString().Trim());
                        }
                        catch (Exception) { Feld.App_FeldWeite = 0; }
                    }

                    // Optional colour and unit texts default to empty when their columns are
                    // absent.
                    Feld.App_FeldFarbe = "";
                    if (fgAppFeldFarbe) Feld.App_FeldFarbe = m_DBPara.Reader["App_FeldFarbe"].ToString().Trim();

                    Feld.App_Einheit = "";
                    if (fgAppEinheit) Feld.App_Einheit = m_DBPara.Reader["App_Einheit"].ToString().Trim();

                    Feld.App_EinheitWeite = 0;
                    if (fgAppEinheitWeite)
                    {
                        try
                        {
                            Feld.App_EinheitWeite = Convert.ToInt32(m_DBPara.Reader["App_EinheitWeite"].ToString().Trim());
                        }
                        catch (Exception) { Feld.App_EinheitWeite = 0; }
                    }

                    // Optional display flags default to false when absent. When present, a null
                    // value still throws and aborts the load.
                    Feld.App_UeberschriftAusblenden = false;
                    if (fgAppUeberschriftAusblenden) Feld.App_UeberschriftAusblenden = Convert.ToBoolean(m_DBPara.Reader["App_UeberschriftAusblenden"]);

                    Feld.App_UeberschriftWeite = 0;
                    if (fgAppUeberschriftWeite)
                    {
                        try
                        {
                            Feld.App_UeberschriftWeite = Convert.ToInt32(m_DBPara.Reader["App_UeberschriftWeite"].ToString().Trim());
                        }
                        catch (Exception) { Feld.App_UeberschriftWeite = 0; }
                    }

                    Feld.App_PlatzhalterTextAusblenden = false;
                    if (fgAppPlatzhalterTextAusblenden) Feld.App_PlatzhalterTextAusblenden = Convert.ToBoolean(m_DBPara.Reader["App_PlatzhalterTextAusblenden"]);

                    Feld.App_ButtonfelderHorizontalAnordnen = false;
                    if (fgAppButtonfelderHorizontalAnordnen) Feld.App_ButtonfelderHorizontalAnordnen = Convert.ToBoolean(m_DBPara.Reader["App_ButtonfelderHorizontalAnordnen"]);

                    Feld.App_ButtonfelderHorizontalFuellen = false;
                    if (fgAppButtonfelderHorizontalFuellen) Feld.App_ButtonfelderHorizontalFuellen = Convert.ToBoolean(m_DBPara.Reader["App_ButtonfelderHorizontalFuellen"]);

                    // These three columns are read without a flag and must exist in the result.
                    Feld.App_UeberschriftFormat = m_DBPara.Reader["App_UeberschriftFormat"].ToString().Trim();
                    Feld.App_ZeilenumbruchZeichen = m_DBPara.Reader["App_ZeilenumbruchZeichen"].ToString().Trim();
                    Feld.App_Zuordnung = m_DBPara.Reader["App_Zuordnung"].ToString().Trim();
                    // For an ExterneDatei field, App_Zuordnung holds a file path. If the file
                    // exists, the full path is queued in m_ExterneDateienListe and the field keeps
                    // only the file name, so x\y\bild.png becomes bild.png. That list is not
                    // cleared in this method, so paths accumulate across calls, and a path used by
                    // several fields is added once per field.
                    if (Feld.App_Steuerelement == "ExterneDatei" && !String.IsNullOrWhiteSpace(Feld.App_Zuordnung))
                    {
                        if (File.Exists(Feld.App_Zuordnung))
                        {
                            m_ExterneDateienListe.Add(Feld.App_Zuordnung);
                            var fileInfo = new System.IO.FileInfo(Feld.App_Zuordnung);
                            Feld.App_Zuordnung = fileInfo.Name;
                        }
                        else
                        {
                            // A missing file does not stop the load. The full path stays in
                            // App_Zuordnung and only a warning is logged.
                            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, "        \t  Externe Datein '" + Feld.App_Zuordnung + "' nicht vorhanden!");
                            // Nothing in this method resets this flag, so one missing file is
                            // enough to leave it true.
                            m_fgWarnungenAufgetreten = true;
                        }
                    }

                    // App_Barcodescanner is required, and a null value throws like the other
                    // unflagged boolean columns.
                    Feld.App_Barcodescanner = Convert.ToBoolean(m_DBPara.Reader["App_Barcodescanner"]);

                    Feld.App_DatenEintragen = false;
                    if (fgAppDatenEintragen) Feld.App_DatenEintragen = Convert.ToBoolean(m_DBPara.Reader["App_DatenEintragen"]);

                    Feld.App_gesperrt = false;
                    if (fgAppGesperrt) Feld.App_gesperrt = Convert.ToBoolean(m_DBPara.Reader["App_gesperrt"]);

                    // A blank font size gives 0, but a non-numeric value throws here, because
                    // there is no inner catch, and aborts the whole load.
                    Feld.App_FeldSchriftgroesse = 0;
                    if (fgAppFeldschriftgroesse)
                    {
                        if (!string.IsNullOrWhiteSpace(m_DBPara.Reader["App_FeldSchriftgroesse"].ToString()))
                        {
                            Feld.App_FeldSchriftgroesse = Convert.ToInt32(m_DBPara.Reader["App_FeldSchriftgroesse"].ToString().Trim());
                        }
                    }




                    //Wenn ein Auswahl SQL Statement vorhanden, so muss dieses ausgeführt und die Ergebnisse in die Sachdaten eingefügt werden
                    if (string.IsNullOrWhiteSpace(Feld.Auswahl_SQL.Trim()) == false)
                    {
                        //Auswahl-SQL aufloesen
                        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Debug, "        \t  Feld: " + Feld.FeldName + ". Auswahl SQL aufloesen");
                        // The statement text comes from the database row and runs on m_DB, not
                        // m_DBPara, because the outer reader is still open on the field rows. Its
                        // result must contain a Wert column. Textzusatz is optional.
                        string strSQLa = Feld.Auswahl_SQL.Trim();
                        if (m_DB.SQLAbfrage(strSQLa) == false)
                        {
                            if (m_DB.Reader != null) m_DB.Reader.Close();
                            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Feld: " + Feld.FeldName + ". Fehler beim Ausfuehren des Auswahl SQL:\r\n\r\n" + strSQLa + "\r\n");
                            return false;
                        }

                        #region Auswahlfelder

                        // Textzusatz is detected separately for each result set, since each
                        // field's statement can return different columns.
                        bool fgTextzusatza = false;
                        for (int i = 0; i < m_DB.Reader.FieldCount; i++)
                        {
                            if (m_DB.Reader.GetName(i).ToUpper() == "TEXTZUSATZ") fgTextzusatza = true;
                        }

                        // Every result row becomes one entry tagged with TabId and the field name,
                        // so all fields of the table share m_Auswahlfelder and are told apart by
                        // m_FeldName.
                        while (m_DB.Reader.Read())
                        {
                            UDVAuswahlfeld AWFeld = new UDVAuswahlfeld();

                            AWFeld.m_TabellenId = TabId;
                            AWFeld.m_FeldName = Feld.FeldName;
                            AWFeld.m_Wert = m_DB.Reader["Wert"].ToString().Trim();
                            AWFeld.m_Schluessel = "";//nicht benoetigt, da kein Lookup moeglich

                            if (fgTextzusatza)
                            {
                                AWFeld.m_Textzusatz = m_DB.Reader["Textzusatz"].ToString().Trim();
                            }
                            else
                            {
                                AWFeld.m_Textzusatz = "";
                            }
                            m_Auswahlfelder.Add(AWFeld);
                        }

                        // After the values are collected, the SQL text is replaced by the literal
                        // "ja", so the field info no longer carries the statement itself.
                        Feld.Auswahl_SQL = "ja";

                        #endregion
                    }

                    //Wenn ein Referenz SQL Statement vorhanden, so muss dieses ausgefuehrt und die Ergebnisse in die Sachdaten eingefuegt werden
                    if (string.IsNullOrWhiteSpace(Feld.Referenz_SQL.Trim()) == false)
                    {
                        //Referenz-SQL aufloesen

                        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Debug, "        \t  Feld: " + Feld.FeldName + ". Referenz SQL aufloesen");
                        // The reference statement also runs on m_DB and must return both Wert and
                        // Schluessel. If a field has both an Auswahl and a Referenz statement,
                        // both result sets are appended for the same field name, Auswahl first.
                        string strSQLr = Feld.Referenz_SQL.Trim();
                        if (m_DB.SQLAbfrage(strSQLr) == false)
                        {
                            if (m_DB.Reader != null) m_DB.Reader.Close();
                            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Feld: " + Feld.FeldName + ". Fehler beim Ausfuehren des Referenz SQL:\r\n\r\n" + strSQLr + "\r\n");
                            return false;
                        }

                        #region Auswahlfelder

                        bool fgTextzusatzr = false;
                        for (int i = 0; i < m_DB.Reader.FieldCount; i++)
                        {
                            if (m_DB.Reader.GetName(i).ToUpper() == "TEXTZUSATZ") fgTextzusatzr = true;
                        }

                        while (m_DB.Reader.Read())
                        {
                            UDVAuswahlfeld AWFeld = new UDVAuswahlfeld();

                            AWFeld.m_TabellenId = TabId;
                            AWFeld.m_FeldName = Feld.FeldName;
                            AWFeld.m_Wert = m_DB.Reader["Wert"].ToString().Trim();
                            // Unlike the Auswahl branch, the key is taken from the result, so each
                            // value here is paired with its Schluessel.
                            AWFeld.m_Schluessel = m_DB.Reader["Schluessel"].ToString().Trim();

                            if (fgTextzusatzr)
                            {
                                AWFeld.m_Textzusatz = m_DB.Reader["Textzusatz"].ToString().Trim();
                            }
                            else
                            {
                                AWFeld.m_Textzusatz = "";
                            }
                            m_Auswahlfelder.Add(AWFeld);
                        }

                        // Both texts become "ja", so a field with only a Referenz statement also
                        // reports Auswahl_SQL as "ja".
                        Feld.Auswahl_SQL = "ja";
                        Feld.Referenz_SQL = "ja";

                        #endregion
                    }

                    //Wenn das Steuerelement Eingabefeld_Auswahl dann die Auswahlwerte ebenfalls nach Auswahlfelder kopieren
                    if (Feld.Steuerelement == "Eingabefeld_Auswahl")
                    {
                        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Debug, "        \t  Feld: " + Feld.FeldName + ". Auswahlwerte ermitteln");
                        // HoleAuswahlfeldwerte receives the field and TabId. On false, the outer
                        // reader is closed and the load stops. On success, Auswahl_SQL is set to
                        // "ja" even when the field had no selection statement.
                        if (HoleAuswahlfeldwerte(Feld, TabId) == false)
                        {
                            if (m_DBPara.Reader != null) m_DBPara.Reader.Close();
                            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Feld: " + Feld.FeldName + ". Fehler beim Holen der Auswahlfeldwerte!");
                            return false;
                        }
                        Feld.Auswahl_SQL = "ja";
                    }

                    // A field is added only after all its sub-queries succeed. If one fails, that
                    // field is missing, while earlier fields and all value entries gathered so far
                    // stay in the lists.
                    m_FeldInfoListe.Add(Feld);
                } //while m_DBPara.Reader.Read()
                // The outer reader is closed only after every row has been processed, since the
                // per-field statements use m_DB and never m_DBPara.
                m_DBPara.Reader.Close();
            }
            catch (Exception ex)
            {
                // Conversion errors from the row loop end up here. The outer reader is closed and
                // the full exception text is logged before returning false.
                if (m_DBPara.Reader != null) m_DBPara.Reader.Close();
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Fehler beim Lesen der Feldinfo! Ausnahme:\r\n\r\n" + ex.ToString() + "\r\n");
                return false;
            }

            // True is also returned when no rows match TabId (both lists empty) or when only
            // warnings occurred.
            return true;
        }

        #endregion
    }
}
