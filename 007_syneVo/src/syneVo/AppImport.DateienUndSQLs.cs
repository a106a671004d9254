/*
 * Supports an import run in four steps: it backs up, copies and restores document files, reads
 * table settings from a configuration database, builds and runs SQL statements, and fills in the
 * `^Bezeichner$` placeholder in document records. The four file methods all build the same backup
 * path, the target path plus ".old". A rename therefore makes room for a copy, a restore puts the
 * previous file back, and a delete discards the backup. The table-info method runs three queries
 * one after another on the single reader of m_DBPara. The SQL helpers send their statements to the
 * main, document or protocol connection. Most methods report problems through the optional m_Log
 * and the shared flags m_fgWarnungenAufgetreten and m_fgFehlerAufgetreten, and return false to
 * stop the caller.
 */
using SYVELIO;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Windows.Forms;


namespace syneVo
{
    public partial class AppImport : IDisposable
    {

        #region Dateikopieren


        /// <summary>
        /// Dateien umbenennen
        /// </summary>
        /// <param name="DokuDateien">Liste mit den Dokumenten die umbenannt werden sollen</param>
        private bool AlteDateienUmbenennen(ref List<DokuDatei> DokuDateien)
        {
            // A null list returns false without touching the file system, while an empty list
            // skips the loop and returns true.
            if (DokuDateien == null)
            {
                return false;
            }

            // Declared outside the loop so the catch block can log the path of the file that was
            // being handled when the exception occurred.
            string pfadZiel = "";
            string pfadAlt = "";

            foreach (DokuDatei d in DokuDateien)
            {
                try
                {
                    pfadZiel = d.m_ZielPfad;
                    // The backup name is the target path with ".old" appended, so a\b.pdf becomes
                    // a\b.pdf.old; the restore and delete methods below build exactly the same
                    // name.
                    pfadAlt = pfadZiel + ".old";
                    if (File.Exists(pfadZiel))    // Ziel existiert
                    {
                        // File.Move throws if its destination already exists, so an older backup
                        // is deleted first; only one previous version per target is ever kept.
                        if (File.Exists(pfadAlt)) //  Aeltere Altdatei löschen
                        {
                            File.Delete(pfadAlt);
                        }
                        // Moving frees the target path for the copy that follows, while the
                        // previous file stays available for a restore.
                        File.Move(pfadZiel, pfadAlt);
                    }
                }
                catch (Exception ex)
                {
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Fehler beim Umbenennen der alten Dateien!");
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Zieldatei: " + pfadZiel);
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Ausgeloeste Ausnahme:\r\n\r\n" + ex.ToString() + "\r\n");
                    // The first failure ends the loop, and files renamed earlier in the list stay
                    // renamed until the restore method is called.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Dateien kopieren mit der Option ggfs überschreiben
        /// </summary>
        /// <param name="DokuDateien">Liste mit den Dokumenten die kopiert werden sollen</param>
        /// <param name="fgUeberschreiben">Bestehende Dateien ueberschreiben</param>
        private bool NeueDateienKopieren(ref List<DokuDatei> DokuDateien, bool fgUeberschreiben)
        {
            if (DokuDateien == null)
            {
                return false;
            }

            string pfadQuell = "";
            string pfadZiel = "";

            foreach (DokuDatei d in DokuDateien)
            {
                try
                {
                    pfadQuell = d.m_QuellPfad;
                    pfadZiel = d.m_ZielPfad;
                    // With overwriting switched off, an existing target is skipped with a warning
                    // instead of failing the whole copy.
                    if (fgUeberschreiben == false)
                    {
                        if (File.Exists(pfadZiel))
                        {
                            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, "        \t  Zieldatei schon vorhanden: " + pfadZiel);
                            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, "        \t  Zieldatei wird nicht ueberschrieben!");
                            // Sets the shared warning flag, so the run can later be reported as
                            // finished with warnings even though this method returns true.
                            m_fgWarnungenAufgetreten = true;
                            continue;
                        }
                    }
                    // With fgUeberschreiben false this copy is reached only when the target is
                    // missing; with true, an existing target is replaced.
                    File.Copy(pfadQuell, pfadZiel, fgUeberschreiben);
                }
                catch (Exception ex)
                {
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Fehler beim Kopieren der Dateien!");
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Quelldatei: " + pfadQuell);
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Zieldatei: " + pfadZiel);
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Ausgeloeste Ausnahme:\r\n\r\n" + ex.ToString() + "\r\n");
                    // The first copy error aborts and returns false; files copied before it remain
                    // at their targets.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Dateien wieder zuruecknennen (.old)
        /// </summary>
        /// <param name="DokuDateien">Liste mit den Dokumenten die zurueckbenannt werden sollen</param>
        private bool AlteDateienZurueckbenennen(ref List<DokuDatei> DokuDateien)
        {
            if (DokuDateien == null)
            {
                return false;
            }

            string pfadZiel = "";
            string pfadAlt = "";

            foreach (DokuDatei d in DokuDateien)
            {
                try
                {
                    pfadZiel = d.m_ZielPfad;
                    pfadAlt = pfadZiel + ".old";
                    // Only targets that have a backup are restored; a target without a ".old" file
                    // is left as it is, even if it was just copied.
                    if (File.Exists(pfadAlt)) // Altdatei existiert
                    {
                        // The new file is removed first, because File.Move cannot overwrite an
                        // existing destination.
                        if (File.Exists(pfadZiel)) //  Neue Datei loeschen
                        {
                            File.Delete(pfadZiel);
                        }
                        File.Move(pfadAlt, pfadZiel);
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged but the loop goes on with the remaining files, so as many
                    // targets as possible get their backup back.
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Fehler beim Zuruecksetzen der Dateien!");
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Zieldatei: " + pfadZiel);
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Ausgeloeste Ausnahme:\r\n\r\n" + ex.ToString() + "\r\n");
                }
            }
            // Returns true for any non-null list, even when some restores failed; such failures
            // show up only in the log.
            return true;
        }

        /// <summary>
        /// Dateien loeschen (.old)
        /// </summary>
        /// <param name="DokuDateien">Liste mit den Dokumenten deren Altdateien geloescht werden sollen</param>
        private bool AlteDateienLoeschen(ref List<DokuDatei> DokuDateien)
        {
            if (DokuDateien == null)
            {
                return false;
            }

            string pfadAlt = "";

            foreach (DokuDatei d in DokuDateien)
            {
                try
                {
                    // Builds the same ".old" name as the rename and restore methods.
                    pfadAlt = d.m_ZielPfad + ".old";
                    if (File.Exists(pfadAlt)) //  Aeltere Altdatei löschen
                    {
                        File.Delete(pfadAlt);
                    }

                }
                catch (Exception ex)
                {
                    // As with the restore, a failed delete is logged and the loop continues with
                    // the next file.
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Fehler beim Loeschen der alten Dateien!");
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Alte Zieldatei: " + pfadAlt);
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Ausgeloeste Ausnahme:\r\n\r\n" + ex.ToString() + "\r\n");
                }
            }
            // True for every non-null list, whatever happened to the individual files.
            return true;
        }

        #endregion

        #region Import


        /// <summary>
        /// Gibt die Infos (AppTabellenInfo) zu der angegebenen Tabelle zurück
        /// </summary>
        /// <param name="TabId">Id der Tabelle</param>
        /// <param name="TabInfo">Objekt mit den Tabelleninfos</param>
        private bool TabellenInfoLesen(string TabId, ref AppTabellenInfo TabInfo)
        {
            // Three queries run in a fixed order on m_DBPara and share its single Reader: the
            // table row, then the database type, then the field types. Each reader is closed
            // before the next query is sent. Any exception is logged with its message only and
            // returns false, and TabInfo may then be partly filled.
            try
            {
                // ########    START Standard - Info

                string SQL = string.Format(@"SELECT * FROM T_Sachdaten_Tabellen WHERE Id = '{0}'", (TabId ?? "").AlsTextFuerSql());
                // A failed query returns false without a log entry here.
                if (m_DBPara.SQLAbfrage(SQL) == false)
                {
                    return false;
                }

                // Pruefen ob Felder fuer das Beispielformular existieren
                bool fgExisitertApp_FormularName_PDF = false;
                // These flags record whether optional columns exist in the configuration table, so
                // a table without them can still be read. Names are compared after ToUpper on both
                // sides, so the check ignores case.
                bool fgExisitertApp_PDFErzeugen = false;
                bool fgExisitertApp_PDFKopfdatenAusblenden = false;
                bool fgExisitertApp_SQLnachFunktion = false;
                // Scans the column names of the result, which does not need a row; the flags are
                // therefore set even when no table with this Id exists.
                for (int i = 0; i < m_DBPara.Reader.FieldCount; i++)
                {
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_FormularName_PDF".ToUpper()) fgExisitertApp_FormularName_PDF = true;
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_PDFErzeugen".ToUpper()) fgExisitertApp_PDFErzeugen = true;
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_PDFKopfdatenAusblenden".ToUpper()) fgExisitertApp_PDFKopfdatenAusblenden = true;
                    if (m_DBPara.Reader.GetName(i).ToUpper() == "App_SQLnachFunktion".ToUpper()) fgExisitertApp_SQLnachFunktion = true;

                }

                // Only the first matching row is used. If there is none, TabInfo keeps its earlier
                // values and the later queries use its DatenQuelle, Id and key field as they were.
                if (m_DBPara.Reader.Read())
                {
                    // Standardinfos
                    TabInfo.Id = m_DBPara.Reader["Id"].ToString().Trim();
                    TabInfo.DatenQuelle = m_DBPara.Reader["DatenQuelle"].ToString().Trim();
                    TabInfo.MutterId = m_DBPara.Reader["MutterId"].ToString().Trim();
                    TabInfo.MutterIdFeld = m_DBPara.Reader["MutterIdFeld"].ToString().Trim();
                    TabInfo.SchluesselFeld = m_DBPara.Reader["SchlüsselFeld"].ToString().Trim();
                    TabInfo.Tabelle = m_DBPara.Reader["Tabelle"].ToString().Trim();
                    TabInfo.SQL = m_DBPara.Reader["SQL"].ToString().Trim();
                    TabInfo.SQL_MutterIdKlausel = m_DBPara.Reader["SQL_MutterIdKlausel"].ToString().Trim();
                    TabInfo.SQL_Neu = m_DBPara.Reader["SQL_Neu"].ToString().Trim();
                    TabInfo.Titel = m_DBPara.Reader["Titel"].ToString().Trim();
                    // Geometrie
                    TabInfo.SQLiteTabellenName = m_DBPara.Reader["SQLiteTabellenName"].ToString();
                    TabInfo.Bezeichner = m_DBPara.Reader["Bezeichner"].ToString().Trim();
                    TabInfo.BezeichnerFeld = m_DBPara.Reader["BezeichnerFeld"].ToString().Trim();
                    TabInfo.BezeichnerPfadFeld = m_DBPara.Reader["BezeichnerPfadFeld"].ToString().Trim();
                    TabInfo.DeskriptorFeld = m_DBPara.Reader["DeskriptorFeld"].ToString().Trim();
                    TabInfo.DALSAREX_ENumFeld = m_DBPara.Reader["DALSAREX_ENumFeld"].ToString().Trim();
                    TabInfo.DALSAREX_ENum2Feld = m_DBPara.Reader["DALSAREX_ENum2Feld"].ToString().Trim();
                    TabInfo.DALSAREX_SDFName = m_DBPara.Reader["DALSAREX_SDFName"].ToString().Trim();
                    TabInfo.DALSAREX_LabelFeld = m_DBPara.Reader["DALSAREX_LabelFeld"].ToString().Trim();
                    TabInfo.DALSAREX_ToolTipFeld = m_DBPara.Reader["DALSAREX_ToolTipFeld"].ToString().Trim();
                    TabInfo.DALSAREX_RechtswertFeld = m_DBPara.Reader["DALSAREX_RechtswertFeld"].ToString().Trim();
                    TabInfo.DALSAREX_HochwertFeld = m_DBPara.Reader["DALSAREX_HochwertFeld"].ToString().Trim();
                    TabInfo.DALSAREX_LayernameFeld = m_DBPara.Reader["DALSAREX_LayernameFeld"].ToString().Trim();
                    // App Infos
                    TabInfo.App_GruppenName = m_DBPara.Reader["App_GruppenName"].ToString().Trim();
                    TabInfo.App_ObjektBezeichnung = m_DBPara.Reader["App_ObjektBezeichnung"].ToString().Trim();
                    TabInfo.App_FormularName = m_DBPara.Reader["App_FormularName"].ToString().Trim();
                    TabInfo.App_IdFeld = m_DBPara.Reader["App_IdFeld"].ToString().Trim();
                    TabInfo.App_ObjektFeld = m_DBPara.Reader["App_ObjektFeld"].ToString().Trim();
                    TabInfo.App_ObjektBezeichnungFeld = m_DBPara.Reader["App_ObjektBezeichnungFeld"].ToString().Trim();
                    TabInfo.App_ObjektTyp = m_DBPara.Reader["App_ObjektTyp"].ToString().Trim();
                    TabInfo.App_ObjektStruktur = m_DBPara.Reader["App_ObjektStruktur"].ToString().Trim();
                    TabInfo.App_ObjektTrenner = m_DBPara.Reader["App_ObjektTrenner"].ToString().Trim();
                    TabInfo.App_SQLnachImport = m_DBPara.Reader["App_SQLnachImport"].ToString().Trim();
                    TabInfo.App_BezeichnerSQL = m_DBPara.Reader["App_BezeichnerSQL"].ToString().Trim();
                    // The import index arrives as text and is converted by IntAusString.
                    TabInfo.App_ImportIndex = IntAusString(m_DBPara.Reader["App_ImportIndex"].ToString().Trim());
                    // Optional columns are read only when present; otherwise the property keeps
                    // whatever value it had before this call.
                    if (fgExisitertApp_FormularName_PDF) TabInfo.App_FormularName_PDF = m_DBPara.Reader["App_FormularName_PDF"].ToString().Trim();
                    if (fgExisitertApp_PDFErzeugen) TabInfo.App_PDFErzeugen = Convert.ToBoolean(m_DBPara.Reader["App_PDFErzeugen"]);
                    if (fgExisitertApp_PDFKopfdatenAusblenden) TabInfo.App_PDFKopfdatenAusblenden = Convert.ToBoolean(m_DBPara.Reader["App_PDFKopfdatenAusblenden"]);
                    // NurLesen is a required column: if Convert.ToBoolean throws, the outer catch
                    // ends the method with false.
                    TabInfo.NurLesen = Convert.ToBoolean(m_DBPara.Reader["NurLesen"]);
                    TabInfo.StartFilter = m_DBPara.Reader["StartFilter"].ToString().Trim();

                    // Unlike the other optional columns, App_SQLnachFunktion is reset to an empty
                    // string when the column is missing.
                    if (fgExisitertApp_SQLnachFunktion)
                    {
                        TabInfo.App_SQLnachFunktion = m_DBPara.Reader["App_SQLnachFunktion"].ToString().Trim();
                    }
                    else
                    {
                        TabInfo.App_SQLnachFunktion = "";
                    }
                    // Each of these reads has its own try/catch. A missing column or a value that
                    // cannot be converted falls back to false, 0 or an empty string instead of
                    // aborting the whole read.
                    try { TabInfo.App_BezeichnerPruefen = Convert.ToBoolean(m_DBPara.Reader["App_BezeichnerPruefen"]); } catch (Exception) { TabInfo.App_BezeichnerPruefen = false; }
                    try { TabInfo.App_ObjektNeueListeVerwenden = Convert.ToBoolean(m_DBPara.Reader["App_ObjektNeueListeVerwenden"]); } catch (Exception) { TabInfo.App_ObjektNeueListeVerwenden = false; }
                    try { TabInfo.App_UeberschriftenDivisor = Convert.ToInt32(m_DBPara.Reader["App_UeberschriftenDivisor"]); } catch (Exception) { TabInfo.App_UeberschriftenDivisor = 0; }
                    try { TabInfo.App_ObjekteNachEntfernung = Convert.ToBoolean(m_DBPara.Reader["App_ObjekteNachEntfernung"]); } catch (Exception) { TabInfo.App_ObjekteNachEntfernung = false; }
                    try { TabInfo.App_Startfilter = m_DBPara.Reader["App_Startfilter"].ToString().Trim(); } catch (Exception) { TabInfo.App_Startfilter = ""; }
                }
                // The reader must be closed here because the next query reuses the same
                // m_DBPara.Reader.
                m_DBPara.Reader.Close();



                // ########    ENDE Standard - Info

                // ########    START Tabellenträgerinformation

                string dbmsTxt = "";

                // Finds the database type by joining the table's data source to its provider; the
                // source name is escaped with AlsTextFuerSql and placed inside quotes.
                SQL = string.Format(@"SELECT
                                        DBMS
                                      FROM
                                        T_Daten_Provider p,
                                        T_Daten_Quellen q
                                      WHERE
                                        p.Name = q.Provider
                                        AND q.Name = '{0}'", (TabInfo.DatenQuelle ?? "").AlsTextFuerSql());

                if (m_DBPara.SQLAbfrage(SQL) == false)
                {
                    return false;
                }


                // If no provider row matches, dbmsTxt stays empty and is mapped to Oracle below.
                if (m_DBPara.Reader.Read())
                {
                    dbmsTxt = m_DBPara.Reader["DBMS"].ToString();
                }
                m_DBPara.Reader.Close();
                // The names are compared exactly, including case. Any other text, including an
                // empty one or "sqlite" in lower case, becomes DBMS.Oracle.
                if (dbmsTxt == "Jet") { TabInfo.dbms = DBMS.Jet; } else if (dbmsTxt == "Postgres") { TabInfo.dbms = DBMS.Postgres; } else if (dbmsTxt == "SQLite") { TabInfo.dbms = DBMS.SQLite; } else if (dbmsTxt == "SQL Server") { TabInfo.dbms = DBMS.SQLServer; } else { TabInfo.dbms = DBMS.Oracle; }
                // Jet names are enclosed in backticks and all other systems use double quotes; a
                // table Kunden becomes `Kunden` on Jet and "Kunden" elsewhere.
                char trenner = '\"';
                if (TabInfo.dbms == DBMS.Jet) trenner = '`';
                TabInfo.TabelleMitTrenner = trenner.ToString() + TabInfo.Tabelle + trenner.ToString();
                TabInfo.SchluesselFeldMitTrenner = trenner.ToString() + TabInfo.SchluesselFeld + trenner.ToString();

                // ########    ENDE Tabellenträgerinformation

                // ########    START Felddaten

                // Feldtyp des Schluesselfeldes lesen
                SQL = string.Format(@"SELECT
                                        FeldTyp 
                                      FROM
                                        `T_Sachdaten_Felder`
                                      WHERE
                                        TabellenId = '{0}'
                                        AND FeldName = '{1}'", (TabInfo.Id ?? "").AlsTextFuerSql(), (TabInfo.SchluesselFeld ?? "").AlsTextFuerSql());
                // Looks up the declared type of the key field by table id and field name in the
                // field table of the configuration database.
                if (m_DBPara.SQLAbfrage(SQL) == false)
                {
                    return false;
                }

                // If no field row is found, SchluesselFeld_Typ keeps its previous value.
                if (m_DBPara.Reader.Read())
                {
                    TabInfo.SchluesselFeld_Typ = m_DBPara.Reader["FeldTyp"].ToString();
                    m_DBPara.Reader.Close();
                }

                // Feldtyp des Mutterschluesselfeldes lesen
                if (TabInfo.MutterId != "")
                {
                    // The parent key type is looked up only when the table has a parent (MutterId
                    // is not empty); the query is the same one with MutterIdFeld as the field
                    // name.
                    SQL = string.Format(@"SELECT
                                            FeldTyp
                                          FROM
                                            `T_Sachdaten_Felder`
                                          WHERE
                                            TabellenId = '{0}'
                                            AND FeldName = '{1}'", (TabInfo.Id ?? "").AlsTextFuerSql(), (TabInfo.MutterIdFeld ?? "").AlsTextFuerSql());
                    if (m_DBPara.SQLAbfrage(SQL) == false)
                    {
                        return false;
                    }

                    if (m_DBPara.Reader.Read())
                    {
                        TabInfo.MutterIdFeld_Typ = m_DBPara.Reader["FeldTyp"].ToString();
                        m_DBPara.Reader.Close();
                    }
                }
                // ########    ENDE Felddaten

            }
            catch (Exception ex)
            {
                // Only ex.Message is logged here, while the file methods log the full
                // ex.ToString().
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Lesen der Tabelleninfo! Ausnahme:\r\n\r\n{0}\r\n", ex.Message.ToString()));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Erzeugt SQL Inserts aus der Liste mit den Feldwerten
        /// </summary>
        /// <param name="Tab">Tabelle</param>
        /// <param name="Werte">Liste mit den Feldwerten</param>
        /// <param name="InsertSQLs">ergibt Liste der InsertSQLs</param>
        private bool InsertSQLErzeugen(Tabelle Tab, List<FeldWert> Werte, ref List<string> InsertSQLs)
        {
            // Builds exactly one INSERT statement from all entries in Werte and appends it to
            // InsertSQLs. From Tab only the target table name is used, and the SQL dialect follows
            // m_DBMS.
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("  START:\t  Insert SQLs erzeugen"));
            if (Werte == null)
            {
                return false;
            }
            // An empty value list counts as success and adds no statement.
            if (Werte.Count < 1)
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Keine Importdaten vorhanden."));

                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("  ENDE: \t  Insert SQLs erzeugen"));
                return true;
            }
            // The value is lowercased before this lookup, so "JA" or "True" count as true. Any
            // other text, including an empty one, becomes 0.
            string[] wahr = { "ja", "Ja", "true", "1", "-1" };

            string SQL_FELDLISTE = "";
            string SQL_WERTELISTE = "";

            foreach (FeldWert w in Werte)
            {
                // Each value is trimmed before conversion, so " 12 " is inserted as 12.
                string tmpWert = w.m_FeldWert.Trim();
                string tmpName = FeldNameMitTrenner(w.m_FeldName);

                // Field types not listed in this switch are inserted exactly as the trimmed text,
                // without quotes.
                switch (w.m_FeldTyp)
                {
                    case "String":
                    case "Object":
                    case "Varchar2":
                        // Text values are escaped with AlsTextFuerSql and enclosed in single
                        // quotes.
                        tmpWert = "'" + tmpWert.AlsTextFuerSql() + "'";
                        break;
                    case "Guid":
                        // Guid values are formatted by Allgemein.SQLGuidListe and inserted without
                        // added quotes.
                        tmpWert = Allgemein.SQLGuidListe(tmpWert);
                        break;
                    case "Boolean":
                        if (wahr.Contains(tmpWert.ToLower()))
                        {
                            tmpWert = "1";
                        }
                        else
                        {
                            tmpWert = "0";
                        }
                        // On Postgres the flag is written as the quoted literal '1' or '0'.
                        if (m_DBMS == DBMS.Postgres) tmpWert = "'" + tmpWert + "'";
                        break;
                    case "DateTime":
                    case "Date":
                        // Dates are formatted per dialect: Jet uses CDATE, SQLite parses the value
                        // itself, and SQL Server uses CONVERT. Every other system, Postgres
                        // included, falls through to the to_date branch.
                        if (m_DBMS == DBMS.Jet)
                        {
                            tmpWert = string.Format("CDATE('{0}')", tmpWert.AlsTextFuerSql());

                        }
                        else if (m_DBMS == DBMS.SQLite)
                        {
                            // DatumsHelfer.GibDatum returns default(DateTime) when the text cannot
                            // be read as a date. That aborts the whole statement, and nothing is
                            // added to InsertSQLs.
                            DateTime zeit = DatumsHelfer.GibDatum(tmpWert);
                            if (zeit == default(DateTime))
                            {
                                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Konnte {0} nicht als Datum erkennen!", tmpWert));
                                return false;
                            }
                            else
                            {
                                // The "u" format yields the form yyyy-MM-dd HH:mm:ssZ; removing
                                // the trailing Z leaves a plain date-time text in single quotes.
                                tmpWert = string.Format("'{0}'", zeit.ToString("u").TrimEnd('Z'));
                            }
                        }
                        else if (m_DBMS == DBMS.SQLServer)
                        {
                            tmpWert = string.Format("CONVERT(DATETIME,'{0}')", tmpWert.AlsTextFuerSql());
                        }
                        else
                        {
                            // The text length picks the to_date mask: 8 characters mean DD.MM.YY,
                            // 10 mean DD.MM.YYYY, and any other length is read as date plus time.
                            if (tmpWert.Length == 8)
                            {
                                tmpWert = string.Format("to_date( '{0}', 'DD.MM.YY')", tmpWert.AlsTextFuerSql());
                            }
                            else if (tmpWert.Length == 10)
                            {
                                tmpWert = string.Format("to_date( '{0}', 'DD.MM.YYYY')", tmpWert.AlsTextFuerSql());
                            }
                            else
                            {
                                tmpWert = string.Format("to_date( '{0}', 'DD.MM.YYYY HH24:MI:SS')", tmpWert.AlsTextFuerSql());
                            }
                        }
                        break;
                    case "Double":
                    case "Single":
                    case "Decimal":
                    case "Int16":
                    case "Int32":
                    case "Int64":
                        // A decimal comma becomes a dot, so "1,5" turns into "1.5". A lone "-" or
                        // "." and an empty value become NULL, and ".5" becomes "0.5".
                        tmpWert = tmpWert.Replace(",", ".");
                        if (tmpWert == "-") tmpWert = "NULL"; // Nur einzelne - rausfiltern
                        if (tmpWert == ".") tmpWert = "NULL"; // Nur einzelne . rausfiltern
                        if (tmpWert.Length > 0 && tmpWert[0] == '.')
                        {
                            tmpWert = "0" + tmpWert; // .5 in 0.5 verandern
                        }
                        if (tmpWert == "") tmpWert = "NULL";
                        double zahl;
                        // TryParse only validates the value; the statement receives the text
                        // itself. "1.234,5" becomes "1.234.5", fails here, and the method returns
                        // false.
                        if (tmpWert != "NULL" && !double.TryParse(tmpWert, NumberStyles.Float, CultureInfo.InvariantCulture, out zahl))
                        {
                            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Konnte {0} nicht als Zahl erkennen!", tmpWert));
                            return false;
                        }
                        break;
                }

                // Names and values are joined in the same order, so the n-th name always belongs
                // to the n-th value.
                if (SQL_FELDLISTE != "") SQL_FELDLISTE += ", ";
                SQL_FELDLISTE += tmpName;

                if (SQL_WERTELISTE != "") SQL_WERTELISTE += ", ";
                SQL_WERTELISTE += tmpWert;

            }

            // #########  START Generiertes SQL in Liste uebernehmen

            char trenner = '\"';
            // The table name is quoted for m_DBMS, the target system of the import, with the same
            // backtick or double-quote rule as the table info.
            if (m_DBMS == DBMS.Jet) trenner = '`';

            string tabellenName = trenner.ToString() + Tab.m_ZielTabelle + trenner.ToString();

            // Two values "abc" (String) and "1,5" (Double) give INSERT INTO "Ziel" (<two quoted
            // names>) VALUES('abc', 1.5).
            string SQL = string.Format("INSERT INTO {0} ({1}) VALUES({2})", tabellenName, SQL_FELDLISTE, SQL_WERTELISTE);
            InsertSQLs.Add(SQL);
            if (m_fgDebug == true) if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  SQL: {0}", SQL));
            // #########  Generiertes SQL in Liste uebernehmen

            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("  ENDE: \t  Insert SQLs erzeugen"));
            return true;

        }

        /// <summary>
        /// Führt eine Startmenge SQLs aus
        /// </summary>
        /// <param name="SQLs">SQL Startmenge</param>
        /// <param name="Info">Zusatzinfo für Infotext</param>
        private bool SQLsAusfuehren(List<string> SQLs, string Info)
        {

            // Info is inserted between spaces, so an empty Info logs "SQLs ausfuehren" and "Lagen"
            // logs "SQLs Lagen ausfuehren".
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("  START:\t  SQLs{0}ausfuehren", !string.IsNullOrWhiteSpace(Info) ? " " + Info + " " : " "));
            // A null list returns false after the START entry, without an ENDE entry.
            if (SQLs == null)
            {
                return false;
            }

            foreach (string SQL in SQLs)
            {
                if (m_fgDebug == true) if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  SQL:\r\n\r\n{0}\r\n", SQL));
                // Blank entries are skipped and the rest are sent trimmed to m_DB in list order.
                // The first failing statement stops the loop, and the statements before it have
                // already been executed.
                if (!string.IsNullOrWhiteSpace(SQL))
                {
                    if (m_DB.SQLAktion(SQL.Trim()) == false)
                    {
                        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler bei SQL:\r\n\r\n{0}\r\n", SQL));
                        return false;
                    }
                }
            }

            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("  ENDE: \t  SQLs{0}ausfuehren", !string.IsNullOrWhiteSpace(Info) ? " " + Info + " " : " "));
            return true;
        }

        /// <summary>
        /// Führt eine Liste von SQLs für die Dokumente-Tabelle aus
        /// </summary>
        /// <param name="SQLs">SQL Liste</param>
        private bool DokuSQLsAusfuehren(List<string> SQLs)
        {

            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("  START:\t  SQLs ausfuehren"));
            if (SQLs == null)
            {
                return false;
            }

            foreach (string SQL in SQLs)
            {
                if (m_fgDebug == true) if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  SQL:\r\n\r\n{0}\r\n", SQL));
                if (!string.IsNullOrWhiteSpace(SQL))
                {
                    // m_fgDokuAlternativ decides per statement whether m_DBDoku or
                    // m_DBDokuAlternativ receives it; otherwise the method behaves like
                    // SQLsAusfuehren.
                    if (m_fgDokuAlternativ == false)
                    {
                        if (m_DBDoku.SQLAktion(SQL.Trim()) == false)
                        {
                            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler bei SQL:\r\n\r\n{0}\r\n", SQL));
                            return false;
                        }
                    }
                    else
                    {
                        if (m_DBDokuAlternativ.SQLAktion(SQL.Trim()) == false)
                        {
                            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler bei SQL:\r\n\r\n{0}\r\n", SQL));
                            return false;
                        }
                    }
                }
            }

            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("  ENDE: \t  SQLs ausfuehren"));
            return true;
        }

        /// <summary>
        /// Führt ein SQL zur Importprotokollierung aus
        /// </summary>
        /// <param name="SQL">SQL</param>
        private bool ProtokollSQLAusfuehren(string SQL)
        {
            // A blank statement returns false without touching m_DBProtokoll; this method writes
            // no log entries of its own.
            if (string.IsNullOrWhiteSpace(SQL)) return false;
            if (!m_DBProtokoll.SQLAktion(SQL)) return false;
            return true;
        }
        #endregion

        #region Bezeichner

        /// <summary>
        /// Ersetzt ^Bezeichner$ in allen Spalten, also Kopfdaten u Gemeinde etc
        /// </summary>
        /// <param name="t">Tabelle mit dem Bezeichner SQL</param>
        private bool BezeichnerPerSQLErsetzen(Tabelle t)
        {
            // The identifier is cached per object: consecutive records with the same m_ObjektId
            // reuse it, so grouped records need only one query per object. If the same object
            // appears again later in the list, it is queried again.
            string letzteObjId = "";
            string bezeichner = "";

            // Works on the shared m_DokuDatensaetzeGesamt list and changes its records in place.
            foreach (DokuDatensatz dl in m_DokuDatensaetzeGesamt)
            {
                // War der letzte Satz der gleiche Objekt, dann gleichen Bezeichner verwenden
                if (dl.m_ObjektId != letzteObjId)
                {
                    letzteObjId = dl.m_ObjektId;
                    // Bezeichner ermitteln
                    bezeichner = BezeichnerErmitteln(dl.m_Id, letzteObjId, t);
                }

                if (m_fgDebug == true) if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Bezeichner: {0}", bezeichner));

                // Bezeichner ersetzen
                if (dl.m_SpalteDateiname.Contains("^Bezeichner$") ||
                    dl.m_Ordner.Contains("^Bezeichner$") ||
                    dl.m_Bezeichnung.Contains("^Bezeichner$") ||
                    dl.m_ErstelltAm.Contains("^Bezeichner$") ||
                    dl.m_ErfasstAm.Contains("^Bezeichner$") ||
                    dl.m_ErfasstVon.Contains("^Bezeichner$") ||
                    dl.m_Bemerkung.Contains("^Bezeichner$") ||
                    dl.m_UDVVerweis.Contains("^Bezeichner$") ||
                    dl.m_UDVSchluesselFeld.Contains("^Bezeichner$") ||
                    dl.m_UDVSchluesselWert.Contains("^Bezeichner$") ||
                    dl.m_ObjektBezeichner.Contains("^Bezeichner$") ||
                    dl.m_UDVTabId.Contains("^Bezeichner$") ||
                    dl.m_UDVBezeichnerPfad.Contains("^Bezeichner$")
                    )
                {
                    // A blank identifier leaves the placeholders in place, which the check below
                    // then reports as an error.
                    if (!string.IsNullOrWhiteSpace(bezeichner)) // non null null or empty or white spaces only
                    {
                        dl.m_SpalteDateiname = dl.m_SpalteDateiname.Replace("^Bezeichner$", bezeichner);
                        dl.m_Ordner = dl.m_Ordner.Replace("^Bezeichner$", bezeichner);
                        dl.m_Bezeichnung = dl.m_Bezeichnung.Replace("^Bezeichner$", bezeichner);
                        dl.m_ErstelltAm = dl.m_ErstelltAm.Replace("^Bezeichner$", bezeichner);
                        dl.m_ErfasstAm = dl.m_ErfasstAm.Replace("^Bezeichner$", bezeichner);
                        dl.m_ErfasstVon = dl.m_ErfasstVon.Replace("^Bezeichner$", bezeichner);
                        dl.m_Bemerkung = dl.m_Bemerkung.Replace("^Bezeichner$", bezeichner);
                        dl.m_UDVVerweis = dl.m_UDVVerweis.Replace("^Bezeichner$", bezeichner);
                        dl.m_UDVSchluesselFeld = dl.m_UDVSchluesselFeld.Replace("^Bezeichner$", bezeichner);
                        dl.m_UDVSchluesselWert = dl.m_UDVSchluesselWert.Replace("^Bezeichner$", bezeichner);
                        dl.m_ObjektBezeichner = dl.m_ObjektBezeichner.Replace("^Bezeichner$", bezeichner);
                        dl.m_UDVTabId = dl.m_UDVTabId.Replace("^Bezeichner$", bezeichner);
                        dl.m_UDVBezeichnerPfad = dl.m_UDVBezeichnerPfad.Replace("^Bezeichner$", bezeichner);
                    }
                }

                // Wurde nicht ersetzt
                if (dl.m_SpalteDateiname.Contains("^Bezeichner$") ||
                    dl.m_Ordner.Contains("^Bezeichner$") ||
                    dl.m_Bezeichnung.Contains("^Bezeichner$") ||
                    dl.m_ErstelltAm.Contains("^Bezeichner$") ||
                    dl.m_ErfasstAm.Contains("^Bezeichner$") ||
                    dl.m_ErfasstVon.Contains("^Bezeichner$") ||
                    dl.m_Bemerkung.Contains("^Bezeichner$") ||
                    dl.m_UDVVerweis.Contains("^Bezeichner$") ||
                    dl.m_UDVSchluesselFeld.Contains("^Bezeichner$") ||
                    dl.m_UDVSchluesselWert.Contains("^Bezeichner$") ||
                    dl.m_ObjektBezeichner.Contains("^Bezeichner$") ||
                    dl.m_UDVTabId.Contains("^Bezeichner$") ||
                    dl.m_UDVBezeichnerPfad.Contains("^Bezeichner$")
                    )
                {
                    // Any placeholder still present sets the error flag and returns false at once.
                    // Records handled before this one keep their replacements, and later records
                    // stay untouched.
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Bezeichner wurde nicht ersetzt! Tabelle: '{0}' Objekt: {1}", t.m_TabellenId, letzteObjId));
                    m_fgFehlerAufgetreten = true;
                    return false;

                }
            }
            return true;
        }

        /// <summary>
        /// Fills the ^ObjektId and ^Id placeholders of the table's identifier SQL with escaped
        /// values, without adding quotes, so the configured SQL must contain its own quotes. It
        /// then returns the Bezeichner column of the first result row. A failed query sets the
        /// error flag and returns an empty string, as does an empty result, and either way
        /// BezeichnerPerSQLErsetzen then fails on the unreplaced placeholder.
        /// </summary>
        private string BezeichnerErmitteln(string Id, string Obj, Tabelle t)
        {
            string retBezeichner = "";
            string SQL = t.m_BezeichnerSQL.Replace("^ObjektId", (Obj ?? "").AlsTextFuerSql());
            SQL = SQL.Replace("^Id", (Id ?? "").AlsTextFuerSql());

            if (m_fgDebug == true) if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Bezeichner SQL:\r\n\r\n{0}", SQL));

            if (!m_DB.SQLAbfrage(SQL))
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Bezeichner einlesen SQL fehlgeschlagen! SQL:\r\n\r\n{0}", SQL));
                m_fgFehlerAufgetreten = true;
                return retBezeichner;
            }
            if (m_DB.Reader.HasRows)
            {
                if (m_DB.Reader.Read())
                {
                    retBezeichner = m_DB.Reader["Bezeichner"].ToString();
                }
            }
            m_DB.Reader.Close();
            return retBezeichner;
        }

        #endregion

    }
}
