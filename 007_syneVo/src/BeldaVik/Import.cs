/*
 * Reads the returned field-app database and groups its damage rows and measure rows into captures
 * keyed by tree number and capture date. For each capture it either writes a new inspection with
 * its measures into the tree tables, or fills in execution data for an inspection that already
 * exists. Damage names are mapped to inspection columns through T_Schaeden in the parameter
 * database, and trees and measure types are looked up by number. All writes share one transaction
 * on DB, which is rolled back if any insert or update fails. Afterwards the captures that were
 * taken over may be deleted from the source, and a log is written to the given folder.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;

namespace BeldaVik
{
    /// <summary>
    /// Übernahme der Baumkontrollen aus der Spielplatzmobil-Datenbank: die Datei, die
    /// PrjObviro.Spielplatzmobil.Bäume_exportieren angelegt hat, kommt mit den neu erfassten
    /// Schädigungen und Maßnahmen zurück. Neue Kontrollen (Tabelle `Schädigungen`, je Baum und
    /// Erfassungsdatum) werden in T_GRUEN_BAEUME_REGELKONTROLLEN angelegt, die Schaden-Spalten
    /// nach T_Schaeden der Parameterdatenbank; ihre Maßnahmen (Tabelle `Maßnahmen`) in
    /// T_GRUEN_BAEUME_MASSNAHMEN. Bei Maßnahmen schon vorhandener Kontrollen wird die Ausführung
    /// nachgetragen. Erfassungen der Firma "RMS" gelten als RMS-Daten, alle anderen als
    /// Spielplatzmobil-Daten.
    /// </summary>
    public static class Import
    {
        /// <summary>
        /// Führt den Import aus
        /// </summary>
        /// <param name="DB">offene Verbindung zur Sachdatenbank (sonst wird VerbindungOrcl verbunden)</param>
        /// <param name="VerbindungEin">Verbindung zur zurückgegebenen Spielplatzmobil-Datenbank</param>
        /// <param name="VerbindungPara">Verbindung zur Parameterdatenbank (T_Schaeden)</param>
        /// <param name="VerbindungOrcl">OLE DB-Verbindung zur Sachdatenbank, falls DB nicht verbunden ist</param>
        /// <param name="PfadEingelesenePunkte">Ordner für das Protokoll der eingelesenen Bäume</param>
        /// <param name="fgLoeschen">übernommene Erfassungen aus der Spielplatzmobil-Datenbank löschen</param>
        /// <param name="fgNurSpielplatzmobil">nur Spielplatzmobil-Daten übernehmen</param>
        /// <param name="fgNurRMS">nur RMS-Daten übernehmen</param>
        /// <param name="fgOhneImport">nichts schreiben, nur prüfen und protokollieren</param>
        /// <param name="fgSpMobUebernommen">Spielplatzmobil-Daten wurden übernommen</param>
        /// <param name="fgRMSUebernommen">RMS-Daten wurden übernommen</param>
        /// <param name="fgGeloescht">übernommene Erfassungen wurden in der Spielplatzmobil-Datenbank gelöscht</param>
        /// <returns>true, false im Fehlerfall</returns>
        public static bool ImportAusfuehren(SYVELIO.DBFactory DB, string VerbindungEin, string VerbindungPara, string VerbindungOrcl,
            string PfadEingelesenePunkte, bool fgLoeschen, bool fgNurSpielplatzmobil, bool fgNurRMS, bool fgOhneImport,
            ref bool fgSpMobUebernommen, ref bool fgRMSUebernommen, ref bool fgGeloescht)
        {
            // The ref flags are reset first, so every early return reports that nothing was taken
            // over.
            fgSpMobUebernommen = false;
            fgRMSUebernommen = false;
            fgGeloescht = false;

            List<string> protokoll = new List<string>();
            List<Importfehlerdatum> importfehler = new List<Importfehlerdatum>();
            // Fehler1 records an unknown tree, Fehler2 an unknown LV position and Fehler3 a damage
            // name missing from T_Schaeden. They change only the log headline, not the return
            // value.
            Datenerfassungsfehler fehler = new Datenerfassungsfehler(false, false, false);

            // A missing or closed connection is replaced by a new OLE DB connection to
            // VerbindungOrcl. Reassigning DB here does not change the caller's variable.
            if (DB == null || DB.Verbindung == null || DB.Verbindung.State != System.Data.ConnectionState.Open)
            {
                DB = new SYVELIO.DBFactory();
                if (!DB.Verbinden("System.Data.OleDb", VerbindungOrcl))
                    return Protokollieren(PfadEingelesenePunkte, SQLErgebnisMsgs.msgDBConnectError, protokoll, importfehler);
            }

            // Every return path after this point closes the source connection first.
            SYVELIO.DB dbEin = new SYVELIO.DB();
            if (!dbEin.Verbinden(VerbindungEin))
                return Protokollieren(PfadEingelesenePunkte, SQLErgebnisMsgs.msgDBConnectError, protokoll, importfehler);

            //
            // Schäden der App und ihre Spalten in T_GRUEN_BAEUME_REGELKONTROLLEN
            Dictionary<string, string> schadenSpalten = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // If the parameter database can't be opened or queried, the already open source
            // connection is closed before the error is logged.
            SYVELIO.DB dbPara = new SYVELIO.DB();
            if (!dbPara.Verbinden(VerbindungPara) ||
                !dbPara.SQLAbfrage("SELECT * FROM T_Schaeden WHERE Schaden_Spielplatzmobil is not null AND Oracle_Feldname is not null"))
            {
                dbEin.Schliessen();
                return Protokollieren(PfadEingelesenePunkte, SQLErgebnisMsgs.msgDBConnectError, protokoll, importfehler);
            }
            while (dbPara.Reader.Read())
            {
                string schaden = dbPara.Reader["Schaden_Spielplatzmobil"].ToString().Trim();
                // For a repeated damage name the first row wins, since Add would throw on a
                // duplicate key. The lookup ignores case.
                if (!schadenSpalten.ContainsKey(schaden))
                    schadenSpalten.Add(schaden, dbPara.Reader["Oracle_Feldname"].ToString().Trim());
            }
            dbPara.Reader.Close();
            dbPara.Schliessen();

            //
            // Erfassungen je Baum und Erfassungsdatum sammeln
            SortedDictionary<string, Kontrolle> kontrollen = new SortedDictionary<string, Kontrolle>();
            // GibKontrolle groups rows into one capture per tree and timestamp. The sorted keys
            // make the captures run in tree-number order, then time order.
            if (!dbEin.SQLAbfrage("SELECT * FROM `Schädigungen`"))
            {
                dbEin.Schliessen();
                return Protokollieren(PfadEingelesenePunkte, SQLErgebnisMsgs.msgSQLInvalid, protokoll, importfehler);
            }
            while (dbEin.Reader.Read())
            {
                Kontrolle k = GibKontrolle(kontrollen, dbEin.Reader);
                if (k == null) continue;
                // Each damage row adds one damage name. The first non-empty remark among a
                // capture's rows is kept.
                k.m_Schaeden.Add(dbEin.Reader["Schaden"].ToString().Trim());
                if (string.IsNullOrEmpty(k.m_Bemerkung)) k.m_Bemerkung = dbEin.Reader["Bemerkung"].ToString().Trim();
            }
            dbEin.Reader.Close();
            if (!dbEin.SQLAbfrage("SELECT * FROM `Maßnahmen`"))
            {
                dbEin.Schliessen();
                return Protokollieren(PfadEingelesenePunkte, SQLErgebnisMsgs.msgSQLInvalid, protokoll, importfehler);
            }
            while (dbEin.Reader.Read())
            {
                Kontrolle k = GibKontrolle(kontrollen, dbEin.Reader);
                if (k == null) continue;
                // A measure and its execution are added in the same step, so index i in
                // m_Massnahmen matches index i in m_Ausfuehrung later on.
                k.m_Massnahmen.Add(new Massnahme(null,
                    dbEin.Reader["LV_PosNr"].ToString().Trim(),
                    dbEin.Reader["Pflegemassnahme"].ToString().Trim(),
                    dbEin.Reader["PflegeGesamtkosten"].ToString().Trim(),
                    dbEin.Reader["Beschreibung"].ToString().Trim(),
                    dbEin.Reader["M_Bemerkung"].ToString().Trim(),
                    true));
                // The execution date is kept as the raw reader value, so a missing date (anything
                // that is not a DateTime) can be detected later and written as null.
                k.m_Ausfuehrung.Add(new KeyValuePair<object, string>(dbEin.Reader["Ausfuehrdatum"], dbEin.Reader["Ausfuehrfirma"].ToString().Trim()));
            }
            dbEin.Reader.Close();

            //
            // Kontrollen übernehmen
            SQLErgebnis ergebnisKontrollen = new SQLErgebnis("Regelkontrollen", 0, 0, new List<string>(), "");
            // Per target table: m_Gesamtzahl counts the statements that were prepared,
            // m_Ausgefuehrt counts those that succeeded, and m_Fehlgeschlagen lists failures by
            // tree and date.
            SQLErgebnis ergebnisMassnahmen = new SQLErgebnis("Maßnahmen", 0, 0, new List<string>(), "");
            List<Kontrolle> uebernommen = new List<Kontrolle>();
            // In check-only mode (fgOhneImport) no transaction is opened and nothing is executed.
            // The counting and logging below still run.
            if (!fgOhneImport && !DB.TransaktionBeginnen())
            {
                dbEin.Schliessen();
                return Protokollieren(PfadEingelesenePunkte, SQLErgebnisMsgs.msgDBConnectError, protokoll, importfehler);
            }
            try
            {
                foreach (Kontrolle k in kontrollen.Values)
                {
                    // RMS as a whole word, in any letter case, marks RMS data. "RMS Nord" matches;
                    // "FIRMS" does not.
                    bool fgRMS = Regex.IsMatch(k.m_Firma, @"\bRMS\b", RegexOptions.IgnoreCase);
                    // With fgNurSpielplatzmobil, RMS captures are skipped; with fgNurRMS, all
                    // others are. With both flags set, every capture is skipped.
                    if ((fgNurSpielplatzmobil && fgRMS) || (fgNurRMS && !fgRMS))
                        continue;

                    string idBaum = Wert(DB, "SELECT ID_GUID FROM T_GRUEN_BAEUME WHERE NUMMER = ?", k.m_BaumNr);
                    // An unknown tree is logged and skipped. It counts as a data error, not as a
                    // failed statement, so the transaction can still commit.
                    if (idBaum == null)
                    {
                        fehler.m_Fehler1 = true;
                        importfehler.Add(new Importfehlerdatum(k.m_BaumNr, k.m_Datum));
                        protokoll.Add(string.Format("Baum {0} ({1:d}): Baum nicht gefunden", k.m_BaumNr, k.m_Datum));
                        continue;
                    }

                    // Die exportierte letzte Kontrolle kommt mit zurück: nur spätere Erfassungen sind neu
                    string idKontrolle = Wert(DB, "SELECT ID_GUID FROM T_GRUEN_BAEUME_REGELKONTROLLEN WHERE ID_BAUM = ? AND KONTROLLDATUM = ?", idBaum, k.m_Datum);
                    // A capture is new only if the tree has no inspection on that date and none
                    // later. Example with inspections on the 1st and the 20th: a capture of the
                    // 20th matches and gets executions added, a capture of the 10th is older than
                    // the 20th and is skipped, and one of the 25th is new.
                    bool fgNeu = idKontrolle == null && Wert(DB, "SELECT ID_GUID FROM T_GRUEN_BAEUME_REGELKONTROLLEN WHERE ID_BAUM = ? AND KONTROLLDATUM > ?", idBaum, k.m_Datum) == null;
                    if (idKontrolle == null && !fgNeu)
                        continue;

                    if (fgNeu)
                    {
                        // The id is a fresh GUID in upper case without hyphens, which is 32 hex
                        // characters.
                        idKontrolle = Guid.NewGuid().ToString().ToUpper().Replace("-", "");
                        List<string> spalten = new List<string> { "ID_GUID", "ID_BAUM", "KONTROLLDATUM", "KONTROLLEUR" };
                        // KONTROLLEUR is the firm, followed by ", " and the employee when one is
                        // given.
                        List<object> werte = new List<object> { idKontrolle, idBaum, k.m_Datum, string.IsNullOrEmpty(k.m_Mitarbeiter) ? k.m_Firma : k.m_Firma + ", " + k.m_Mitarbeiter };
                        foreach (string schaden in k.m_Schaeden)
                        {
                            string spalte;
                            if (!schadenSpalten.TryGetValue(schaden, out spalte))
                            {
                                fehler.m_Fehler3 = true;
                                importfehler.Add(new Importfehlerdatum(k.m_BaumNr, k.m_Datum));
                                protokoll.Add(string.Format("Baum {0} ({1:d}): Schaden '{2}' nicht in T_Schaeden", k.m_BaumNr, k.m_Datum, schaden));
                                continue;
                            }
                            // Each mapped damage sets its column to 1. A column is added only
                            // once, even when several damage names map to it or it is already one
                            // of the base columns.
                            if (!spalten.Contains(spalte.ToUpper()))
                            {
                                spalten.Add(spalte.ToUpper());
                                werte.Add(1);
                            }
                        }
                        ergebnisKontrollen.m_Gesamtzahl++;
                        if (!fgOhneImport)
                        {
                            // The placeholders are generated from spalten, so spalten and werte
                            // must keep the same length. If the insert fails, this inspection's
                            // measures are skipped and the capture does not count as taken over.
                            if (!Ausfuehren(DB, "INSERT INTO T_GRUEN_BAEUME_REGELKONTROLLEN (" + string.Join(", ", spalten) + ") VALUES (" + string.Join(", ", spalten.ConvertAll(s => "?")) + ")", werte.ToArray()))
                            {
                                ergebnisKontrollen.m_Fehlgeschlagen.Add(string.Format("Baum {0} ({1:d})", k.m_BaumNr, k.m_Datum));
                                continue;
                            }
                            ergebnisKontrollen.m_Ausgefuehrt++;
                        }
                    }

                    for (int i = 0; i < k.m_Massnahmen.Count; i++)
                    {
                        Massnahme m = k.m_Massnahmen[i];
                        // The measure type is looked up by LV position. An unknown position is
                        // logged, and that measure alone is skipped.
                        m.m_Id = Wert(DB, "SELECT ID FROM T_GRUEN_VWG_BAEUME_MASSNAHMEN WHERE LV_POSNR = ?", m.m_LVPos);
                        if (m.m_Id == null)
                        {
                            m.m_Anlegen = false;
                            fehler.m_Fehler2 = true;
                            importfehler.Add(new Importfehlerdatum(k.m_BaumNr, k.m_Datum));
                            protokoll.Add(string.Format("Baum {0} ({1:d}): LV-Position '{2}' nicht gefunden", k.m_BaumNr, k.m_Datum, m.m_LVPos));
                            continue;
                        }
                        // Any execution value that is not a DateTime, such as DBNull, is written
                        // as a database null.
                        object ausfuehrdatum = k.m_Ausfuehrung[i].Key is DateTime ? k.m_Ausfuehrung[i].Key : DBNull.Value;
                        string sql;
                        object[] werte;
                        // A new inspection gets every measure inserted. For an existing
                        // inspection, only measures with an execution date update rows whose date
                        // is still empty; the others are skipped and not counted.
                        if (fgNeu)
                        {
                            sql = "INSERT INTO T_GRUEN_BAEUME_MASSNAHMEN (ID_GUID, ID_REGELKONTROLLE, ID_MASSNAHME, AUSFUEHRDATUM, AUSFUEHRFIRMA, M_BEMERKUNG) VALUES (?, ?, ?, ?, ?, ?)";
                            werte = new object[] { Guid.NewGuid().ToString().ToUpper().Replace("-", ""), idKontrolle, m.m_Id, ausfuehrdatum, k.m_Ausfuehrung[i].Value, m.m_Bemerk };
                        }
                        else if (ausfuehrdatum is DateTime)
                        {
                            // Maßnahme der schon vorhandenen Kontrolle: nur die Ausführung nachtragen
                            sql = "UPDATE T_GRUEN_BAEUME_MASSNAHMEN SET AUSFUEHRDATUM = ?, AUSFUEHRFIRMA = ? WHERE ID_REGELKONTROLLE = ? AND ID_MASSNAHME = ? AND AUSFUEHRDATUM IS NULL";
                            werte = new object[] { ausfuehrdatum, k.m_Ausfuehrung[i].Value, idKontrolle, m.m_Id };
                        }
                        else
                            continue;
                        // Counted in check-only mode as well, so the log shows what would be
                        // written.
                        ergebnisMassnahmen.m_Gesamtzahl++;
                        if (!fgOhneImport)
                        {
                            if (!Ausfuehren(DB, sql, werte))
                            {
                                ergebnisMassnahmen.m_Fehlgeschlagen.Add(string.Format("Baum {0} ({1:d}): {2}", k.m_BaumNr, k.m_Datum, m.m_LVPos));
                                continue;
                            }
                            ergebnisMassnahmen.m_Ausgefuehrt++;
                        }
                    }

                    // This is also reached when single measures failed. In that case the whole
                    // transaction is rolled back below.
                    uebernommen.Add(k);
                    protokoll.Add(string.Format("Baum {0} ({1:d}, {2}): {3}", k.m_BaumNr, k.m_Datum, k.m_Firma, fgNeu ? "Kontrolle angelegt" : "Ausführungen nachgetragen"));
                    if (fgRMS) fgRMSUebernommen = true;
                    else fgSpMobUebernommen = true;
                }

                // One failed insert or update rolls back everything, including inspections that
                // went in fine, and clears both taken-over flags.
                bool fgFehlgeschlagen = ergebnisKontrollen.m_Fehlgeschlagen.Count > 0 || ergebnisMassnahmen.m_Fehlgeschlagen.Count > 0;
                if (!fgOhneImport)
                {
                    if (fgFehlgeschlagen)
                    {
                        DB.TransaktionAbbrechen();
                        fgSpMobUebernommen = false;
                        fgRMSUebernommen = false;
                    }
                    else
                        DB.TransaktionBeenden();
                }
                foreach (SQLErgebnis e in new SQLErgebnis[] { ergebnisKontrollen, ergebnisMassnahmen })
                {
                    // One log line per target table: no statements, some failed, or success. Each
                    // failed entry follows on its own line.
                    e.m_Bemerkung = e.m_Gesamtzahl == 0 ? SQLErgebnisMsgs.msgNoSQLs : e.m_Fehlgeschlagen.Count > 0 ? SQLErgebnisMsgs.msgSQLError : SQLErgebnisMsgs.msgSuccess;
                    protokoll.Add(string.Format("{0}: {1} von {2} ausgeführt - {3}", e.m_Objekt, e.m_Ausgefuehrt, e.m_Gesamtzahl, e.m_Bemerkung));
                    foreach (string f in e.m_Fehlgeschlagen)
                        protokoll.Add("  fehlgeschlagen: " + f);
                }

                //
                // Übernommene Erfassungen aus der Spielplatzmobil-Datenbank löschen
                if (fgLoeschen && !fgOhneImport && !fgFehlgeschlagen && uebernommen.Count > 0)
                {
                    // Runs only after a commit without failures, directly on the source
                    // connection. It removes every damage row and measure row of each capture
                    // taken over, matched by tree number and capture date.
                    foreach (Kontrolle k in uebernommen)
                    {
                        foreach (string tabelle in new string[] { "`Schädigungen`", "`Maßnahmen`" })
                        {
                            using (DbCommand befehl = dbEin.Verbindung.CreateCommand())
                            {
                                befehl.CommandText = "DELETE FROM " + tabelle + " WHERE Baum_ID = ? AND Erfassungsdatum = ?";
                                // The parameters are added in the order of the "?" marks: tree
                                // number, then date.
                                foreach (object wert in new object[] { k.m_BaumNr, k.m_Datum })
                                {
                                    DbParameter parameter = befehl.CreateParameter();
                                    parameter.Value = wert;
                                    befehl.Parameters.Add(parameter);
                                }
                                befehl.ExecuteNonQuery();
                            }
                        }
                    }
                    fgGeloescht = true;
                }
            }
            catch (Exception ex)
            {
                // On an exception the run is abandoned: both taken-over flags are cleared, the
                // exception text goes into the log, and the result is false.
                if (!fgOhneImport) DB.TransaktionAbbrechen();
                fgSpMobUebernommen = false;
                fgRMSUebernommen = false;
                protokoll.Add(ex.ToString());
                dbEin.Schliessen();
                return Protokollieren(PfadEingelesenePunkte, SQLErgebnisMsgs.msgSQLError, protokoll, importfehler);
            }
            dbEin.Schliessen();

            // Data errors only change the log headline. The return value depends only on failed
            // statements, so a run with unknown trees can still return true.
            bool fgFehler = fehler.m_Fehler1 || fehler.m_Fehler2 || fehler.m_Fehler3;
            Protokollieren(PfadEingelesenePunkte, fgFehler ? SQLErgebnisMsgs.msgSQLError : SQLErgebnisMsgs.msgSuccess, protokoll, importfehler);
            return ergebnisKontrollen.m_Fehlgeschlagen.Count == 0 && ergebnisMassnahmen.m_Fehlgeschlagen.Count == 0;
        }

        /// <summary>
        /// Eine Erfassung: Baum, Erfassungsdatum und Erfasser mit den Schäden und Maßnahmen
        /// </summary>
        private class Kontrolle
        {
            public int m_BaumNr;
            public DateTime m_Datum;
            public string m_Firma;
            public string m_Mitarbeiter;
            public string m_Bemerkung;
            public List<string> m_Schaeden = new List<string>();
            public List<Massnahme> m_Massnahmen = new List<Massnahme>();
            /// <summary>
            /// Execution date (raw reader value) and firm for each measure, at the same index as in
            /// m_Massnahmen.
            /// </summary>
            public List<KeyValuePair<object, string>> m_Ausfuehrung = new List<KeyValuePair<object, string>>();
        }

        /// <summary>
        /// Die Erfassung zur aktuellen Zeile (Baum_ID, Erfassungsdatum); null ohne Datum
        /// </summary>
        private static Kontrolle GibKontrolle(SortedDictionary<string, Kontrolle> Kontrollen, DbDataReader Reader)
        {
            // Rows whose date is not a DateTime, for example DBNull, are ignored by both reading
            // loops.
            if (!(Reader["Erfassungsdatum"] is DateTime))
                return null;
            int baumNr = Convert.ToInt32(Reader["Baum_ID"]);
            DateTime datum = (DateTime)Reader["Erfassungsdatum"];
            // Tree 42 gives a key starting "0000000042_" followed by the timestamp as
            // yyyyMMddHHmmss. The zero padding makes keys sort by tree number, then by time.
            string schluessel = string.Format("{0:D10}_{1:yyyyMMddHHmmss}", baumNr, datum);
            Kontrolle k;
            if (!Kontrollen.TryGetValue(schluessel, out k))
            {
                // Firm and employee come from the first row of a capture. Later rows with the same
                // key do not change them.
                k = new Kontrolle();
                k.m_BaumNr = baumNr;
                k.m_Datum = datum;
                k.m_Firma = Reader["Erfassungsfirma"].ToString().Trim();
                k.m_Mitarbeiter = Reader["Erfassungsmitarbeiter"].ToString().Trim();
                Kontrollen.Add(schluessel, k);
            }
            return k;
        }

        /// <summary>
        /// Befehl mit Parametern in der Transaktion der Verbindung ("?" wird bei Oracle zu ":pN")
        /// </summary>
        private static DbCommand Befehl(SYVELIO.DBFactory DB, string SQL, object[] Werte)
        {
            DbCommand befehl = DB.Verbindung.CreateCommand();
            // Each command is bound to DB.Transaktion(), so it runs inside the import's
            // transaction.
            befehl.Transaction = DB.Transaktion();
            int n = 0;
            // For an Oracle provider each "?" becomes a numbered name in order: "A = ? AND B = ?"
            // becomes "A = :p1 AND B = :p2", matching the parameter names set below. Other
            // providers keep positional "?".
            befehl.CommandText = Regex.IsMatch(DB.Provider ?? "", "Oracle", RegexOptions.IgnoreCase) ? Regex.Replace(SQL, @"\?", m => ":p" + (++n)) : SQL;
            for (int i = 0; i < Werte.Length; i++)
            {
                DbParameter parameter = befehl.CreateParameter();
                parameter.ParameterName = "p" + (i + 1);
                // A C# null is sent as DBNull.
                parameter.Value = Werte[i] ?? DBNull.Value;
                befehl.Parameters.Add(parameter);
            }
            return befehl;
        }

        private static string Wert(SYVELIO.DBFactory DB, string SQL, params object[] Werte)
        {
            using (DbCommand befehl = Befehl(DB, SQL, Werte))
            {
                object wert = befehl.ExecuteScalar();
                // Null or DBNull becomes null, which the callers treat as not found. Any other
                // value is returned as trimmed text.
                return wert == null || wert is DBNull ? null : wert.ToString().Trim();
            }
        }

        private static bool Ausfuehren(SYVELIO.DBFactory DB, string SQL, object[] Werte)
        {
            try
            {
                using (DbCommand befehl = Befehl(DB, SQL, Werte))
                    befehl.ExecuteNonQuery();
                return true;
            }
            catch (DbException)
            {
                // Only database errors become false, so the caller can count the statement as
                // failed. Other exceptions reach the caller's catch.
                return false;
            }
        }

        /// <summary>
        /// Schreibt das Protokoll der eingelesenen Bäume in den Ordner; gibt false zurück, außer bei Erfolg
        /// </summary>
        private static bool Protokollieren(string Ordner, string Ergebnis, List<string> Protokoll, List<Importfehlerdatum> Importfehler)
        {
            List<string> zeilen = new List<string>();
            zeilen.Add(string.Format("Spielplatzmobil-Import {0:g}: {1}", DateTime.Now, Ergebnis));
            zeilen.AddRange(Protokoll);
            foreach (Importfehlerdatum f in Importfehler)
                zeilen.Add(string.Format("Importfehler: Baum {0}, {1:d}", f.m_BaumNr, f.m_Fehlerdatum));
            try
            {
                // The log is written only into an existing folder. IO errors are swallowed, so
                // writing the log never changes the result.
                if (!string.IsNullOrEmpty(Ordner) && Directory.Exists(Ordner))
                    File.WriteAllLines(Path.Combine(Ordner, string.Format("Spielplatzmobil_Import_{0:yyyy-MM-dd_HH-mm-ss}.txt", DateTime.Now)), zeilen);
            }
            catch (IOException)
            {
            }
            // True only for the success message, so all early error returns yield false.
            return Ergebnis == SQLErgebnisMsgs.msgSuccess;
        }
    }
}
