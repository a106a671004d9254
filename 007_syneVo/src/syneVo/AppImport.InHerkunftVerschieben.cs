/*
 * Moves records of one table, those whose origin field differs from the table's own origin, back
 * to the database of each origin, then removes them and their documents locally. A first query
 * over the table's view SQL gathers key, label, label path and origin per record. A second query
 * over the base table adds every non-empty column to the matching record. Each record then gets
 * its document rows, read from the main or the alternative document database as m_fgDokuAlternativ
 * selects. Records are grouped by origin; per origin, inserts and document entries are written in
 * a transaction, and a final transaction deletes local rows, document rows and files. The shared
 * m_DB reader must be closed before each new query.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;


namespace syneVo
{
    public partial class AppImport : IDisposable
    {
        #region Methods
        // Konvertiert DropDown Anzeigen in Schlüssel Werte
        private bool ReferenzwertAufloesen(Tabelle Tab, ref FeldWert wert)
        {
            // Linear search over m_Auswahlwerte. An entry matches only if its table id and field
            // name equal the given ones and its display text equals the field value after
            // trimming; only the field value is trimmed, not AW.m_Wert. Example: " Rot " with an
            // entry (same table, same field, m_Wert "Rot", m_Schluessel "3") becomes "3" and the
            // method returns true.
            foreach (AppExport.UDVAuswahlfeld AW in m_Auswahlwerte)
            {
                if (AW.m_TabellenId == Tab.m_TabellenId && AW.m_FeldName == wert.m_FeldName && wert.m_FeldWert.Trim() == AW.m_Wert)
                {
                    // The first matching entry wins, so any later duplicates for the same display
                    // text are never consulted.
                    wert.m_FeldWert = AW.m_Schluessel;
                    return true;
                }
            }
            // With no match the value is left exactly as it was, untrimmed, and the caller gets
            // false.
            return false;
        }
        // Fügt Datensätze im UDV Verzeichnis in das Herkunft Verzeichnis hinzu
        // und verschiebt UDV Dokumente in das Herkunft Verzeichnis 
        private bool InHerkunftVerschieben(AppImport.Tabelle Tab)
        {
            // Every log call is guarded because m_Log may be null; in that case the method runs
            // silently.
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t---------------------------");
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  START:\t- IN HERKUNFT VERSCHIEBEN -");
            // Tabelleninfo besorgen
            AppTabellenInfo TabInfo = new AppTabellenInfo();
            // The result of TabellenInfoLesen is not checked here; the three checks below stop the
            // move if the key, label or label-path field name is empty, since each is read by name
            // from the reader later.
            TabellenInfoLesen(Tab.m_TabellenId, ref TabInfo);
            // Prüfen Mussf felder
            if (string.IsNullOrWhiteSpace(TabInfo.SchluesselFeld))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SchluesselFeld nicht gesetzt!"));
                return false;
            }
            if (string.IsNullOrWhiteSpace(TabInfo.BezeichnerFeld))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  BezeichnerFeld nicht gesetzt!"));
                return false;
            }
            if (string.IsNullOrWhiteSpace(TabInfo.BezeichnerPfadFeld))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  BezeichnerPfadFeld nicht gesetzt!"));
                return false;
            }
            // The view SQL is used as a subquery with the ^MutterIdKlausel placeholder removed, so
            // no parent restriction applies. Rows are kept whose origin field differs from
            // Tab.m_Herkunft (null is treated as an empty string, single quotes doubled); by
            // standard SQL a NULL origin compares as unknown and is excluded. Sorting by origin
            // and then key makes origins appear grouped in the list built below.
            string SQL = string.Format("SELECT * FROM ({0}) WHERE {1} <> '{2}' ORDER BY {1}, {3}",
                TabInfo.SQL.Replace("^MutterIdKlausel", ""), Tab.m_HerkunftFeld, (Tab.m_Herkunft ?? "").Replace("'", "''"), TabInfo.SchluesselFeld);
            // Datensätze einlesen
            if (!m_DB.SQLAbfrage(SQL))
            {
                // The reader is closed before returning because m_DB and its reader are reused by
                // every later query.
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Daten einlesen fehlgeschlagen! SQL:\r\n\r\n{0}\r\n", SQL));
                if (m_DB.Reader != null) m_DB.Reader.Close();
                return false;
            }
            // An empty result is success: there is nothing to move and no transaction is opened.
            if (!m_DB.Reader.HasRows)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "        \t  Keine Datensaetze zum Verschieben vorhanden.");
                if (m_DB.Reader != null) m_DB.Reader.Close();
                return true;
            }
            // One Datensatz per view row holding trimmed key, label, label path and origin; these
            // objects are later filled with field values and documents and grouped by origin.
            List<Datensatz> ObjektDetails = new List<Datensatz>();
            while (m_DB.Reader.Read())
            {
                Datensatz datensatz = new Datensatz();
                try
                {
                    // If a named column is missing from the result, the reader indexer throws; the
                    // catch closes the reader and fails the whole move before anything has been
                    // written.
                    datensatz.m_Id = m_DB.Reader[TabInfo.SchluesselFeld].ToString().Trim();
                    datensatz.m_Bezeichner = m_DB.Reader[TabInfo.BezeichnerFeld].ToString().Trim();
                    datensatz.m_BezeichnerPfad = m_DB.Reader[TabInfo.BezeichnerPfadFeld].ToString().Trim();
                    datensatz.m_Herkunft = m_DB.Reader[Tab.m_HerkunftFeld].ToString().Trim();
                    ObjektDetails.Add(datensatz);
                }
                catch (Exception)
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Einlesen der Daten!"));
                    if (m_DB.Reader != null) m_DB.Reader.Close();
                    return false;
                }
            }
            // Closing here frees m_DB for the second query on the base table.
            if (m_DB.Reader != null) m_DB.Reader.Close();
            // The same selection is read again from the base table TabInfo.Tabelle itself, so the
            // field values later inserted at the origin come from the table's columns rather than
            // from the view.
            SQL = string.Format("SELECT * FROM {0} WHERE {1} <> '{2}' ORDER BY {1}, {3}",
                TabInfo.Tabelle, Tab.m_HerkunftFeld, (Tab.m_Herkunft ?? "").Replace("'", "''"), TabInfo.SchluesselFeld);
            // Datensätze einlesen
            if (!m_DB.SQLAbfrage(SQL))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Daten einlesen fehlgeschlagen! SQL:\r\n\r\n{0}\r\n", SQL));
                if (m_DB.Reader != null) m_DB.Reader.Close();
                return false;
            }
            // jetzt noch alle Felder einlesen
            if (!m_DB.Reader.HasRows)
            {
                // Reached when the view returned rows but the base table returns none; the method
                // still reports success with nothing moved.
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "        \t  Keine Datensaetze zum Verschieben vorhanden.");
                if (m_DB.Reader != null) m_DB.Reader.Close();
                return true;
            }
            //Datensätze zusammenführen
            while (m_DB.Reader.Read())
            {
                // Each base row is matched to a view record by trimmed key through a linear
                // search. Base rows whose key is not in ObjektDetails are skipped.
                string KeyId = m_DB.Reader[TabInfo.SchluesselFeld].ToString().Trim();
                foreach (Datensatz DS in ObjektDetails)
                {
                    // For the matching record, every column of the row is stored with its name,
                    // database type name and string value. Values that are null or whitespace are
                    // skipped; a DBNull converts to an empty string, so NULL columns are never
                    // added. Unlike the key, the stored values are not trimmed.
                    if (KeyId == DS.m_Id)
                    {
                        //Alle Felder der aktuellen Zeile durchlaufen
                        // Und alle Felder mit allen Eigenschaften speichern
                        for (int i = 0; i < m_DB.Reader.FieldCount; i++)
                        {
                            // Feldname
                            string sFeldName = m_DB.Reader.GetName(i);
                            // Feldtyp
                            string sFeldTyp = m_DB.Reader.GetDataTypeName(i);
                            // Feldwert
                            string sFeldWert = m_DB.Reader[sFeldName].ToString();
                            // Leere Feldwerte nicht speichern
                            if (string.IsNullOrWhiteSpace(sFeldWert)) continue;
                            // Feld hinzufügen
                            FeldWert feld = new FeldWert();
                            feld.m_FeldName = sFeldName;
                            feld.m_FeldTyp = sFeldTyp;
                            feld.m_FeldWert = sFeldWert;
                            DS.m_Werte.Add(feld);
                        }
                        // Only the first record with this key receives the fields. If the view
                        // returned the same key twice, the later duplicate stays without values.
                        break;
                    }
                }
            }
            // From here on m_DB has no open reader, so the later connection changes and
            // transactions do not collide with it.
            if (m_DB.Reader != null) m_DB.Reader.Close();
            // Objektherkunftsliste erzeugen 
            List<ObjektHerkunft> Herkunftsliste = new List<ObjektHerkunft>();
            string DokuSQL = "";
            // Builds the distinct origin list in order of first appearance and fetches each
            // record's documents. HoleHerkunft is called once per new origin name; if it fails the
            // move stops before any write.
            foreach (Datensatz DS in ObjektDetails)
            {
                // Duplicate check by exact origin name; "A" and "a" count as two origins.
                bool fgSchonVorhanden = false;
                foreach (ObjektHerkunft EH in Herkunftsliste)
                {
                    if (EH.m_Name == DS.m_Herkunft)
                    {
                        fgSchonVorhanden = true;
                        break;
                    }
                }
                if (!fgSchonVorhanden)
                {
                    ObjektHerkunft Herkunft = new ObjektHerkunft(DS.m_Herkunft);
                    if (!HoleHerkunft(Herkunft))
                    {
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Datenherkunft einlesen fehlgeschlagen!");
                        return false;
                    }
                    Herkunftsliste.Add(Herkunft);
                }
                // Passende Dokumente zum Datensatz besorgen
                DokuSQL = string.Format("SELECT * FROM T_Dokumente WHERE UDVSchluesselFeld = '{0}' AND UDVSchluesselWert = '{1}'",
                                             TabInfo.SchluesselFeld.Replace("'", "''"), DS.m_Id.Replace("'", "''"));
                // Documents are linked through the key field's name and the record's key value,
                // both quote-escaped. The two branches below are identical apart from the
                // connection, so any change to the column mapping must be made in both.
                if (!m_fgDokuAlternativ)
                {
                    if (!m_DBDoku.SQLAbfrage(DokuSQL))
                    {
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Daten einlesen fehlgeschlagen! SQL:\r\n\r\n{0}\r\n", DokuSQL));
                        if (m_DBDoku.Reader != null) m_DBDoku.Reader.Close();
                        return false;
                    }
                    // When no document rows exist, the record keeps an empty document list and
                    // nothing is added for it.
                    if (m_DBDoku.Reader.HasRows)
                    {
                        while (m_DBDoku.Reader.Read())
                        {
                            // Every column is copied as a string; DBNull values become empty
                            // strings. m_ObjektId ties the document to the record key.
                            DokuDatensatz DokuDS = new DokuDatensatz();
                            DokuDS.m_ObjektId = DS.m_Id;
                            DokuDS.m_Id = m_DBDoku.Reader["DokuId"].ToString();
                            DokuDS.m_Ordner = m_DBDoku.Reader["Ordner"].ToString();
                            DokuDS.m_Bezeichnung = m_DBDoku.Reader["Bezeichnung"].ToString();
                            DokuDS.m_DateiName = m_DBDoku.Reader["DateiName"].ToString();
                            DokuDS.m_ErstelltAm = m_DBDoku.Reader["ErstelltAm"].ToString();
                            DokuDS.m_ErfasstAm = m_DBDoku.Reader["ErfasstAm"].ToString();
                            DokuDS.m_ErfasstVon = m_DBDoku.Reader["ErfasstVon"].ToString();
                            DokuDS.m_Bemerkung = m_DBDoku.Reader["Bemerkung"].ToString();
                            DokuDS.m_DateiPfadOri = m_DBDoku.Reader["DateiPfadOri"].ToString();
                            DokuDS.m_UDVVerweis = m_DBDoku.Reader["UDVVerweis"].ToString();
                            DokuDS.m_UDVSchluesselFeld = m_DBDoku.Reader["UDVSchluesselFeld"].ToString();
                            DokuDS.m_UDVSchluesselWert = m_DBDoku.Reader["UDVSchluesselWert"].ToString();
                            DokuDS.m_ObjektBezeichner = m_DBDoku.Reader["ObjektBezeichner"].ToString();
                            DokuDS.m_UDVTabId = m_DBDoku.Reader["UDVTabId"].ToString();
                            DokuDS.m_UDVBezeichnerPfad = m_DBDoku.Reader["UDVBezeichnerPfad"].ToString();
                            DokuDS.m_Aufnahmedatum = m_DBDoku.Reader["Aufnahmedatum"].ToString();
                            // Vollen Pfad sichern
                            if (System.IO.File.Exists(DokuDS.m_DateiName))
                            {
                                // A DateiName that already points to an existing file, whether
                                // absolute or relative to the working directory, is kept as the
                                // source path.
                                DokuDS.m_DateiPfadOri = DokuDS.m_DateiName;
                            }
                            else
                            {
                                // Vollen Pfad ermitteln
                                string sPath = System.IO.Path.Combine(m_DokuVwgOrdner, DokuDS.m_DateiName);
                                if (System.IO.File.Exists(sPath))
                                {
                                    // Otherwise the name is resolved under m_DokuVwgOrdner, for
                                    // example folder "C:\Doku" and name "A\b.pdf" give
                                    // "C:\Doku\A\b.pdf". Path.Combine returns the second part
                                    // unchanged if it is itself rooted.
                                    DokuDS.m_DateiPfadOri = sPath;
                                }
                                else
                                {
                                    // One unresolved document file aborts the whole move; nothing
                                    // has been written yet at this point.
                                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Dateipfad der Quelldatei konnte nicht ermittelt werde!"));
                                    return false;
                                }
                            }
                            // The resolved source path in m_DateiPfadOri is also the path deleted
                            // in the final phase.
                            DS.m_DokuDatensaetze.Add(DokuDS);
                        }
                        if (m_DBDoku.Reader != null) m_DBDoku.Reader.Close();
                    }
                }
                else
                {
                    // Same mapping as above, read through the alternative document connection.
                    if (!m_DBDokuAlternativ.SQLAbfrage(DokuSQL))
                    {
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Daten einlesen fehlgeschlagen! SQL:\r\n\r\n{0}\r\n", DokuSQL));
                        if (m_DBDokuAlternativ.Reader != null) m_DBDokuAlternativ.Reader.Close();
                        return false;
                    }
                    if (m_DBDokuAlternativ.Reader.HasRows)
                    {
                        while (m_DBDokuAlternativ.Reader.Read())
                        {
                            DokuDatensatz DokuDS = new DokuDatensatz();
                            DokuDS.m_ObjektId = DS.m_Id;
                            DokuDS.m_Id = m_DBDokuAlternativ.Reader["DokuId"].ToString();
                            DokuDS.m_Ordner = m_DBDokuAlternativ.Reader["Ordner"].ToString();
                            DokuDS.m_Bezeichnung = m_DBDokuAlternativ.Reader["Bezeichnung"].ToString();
                            DokuDS.m_DateiName = m_DBDokuAlternativ.Reader["DateiName"].ToString();
                            DokuDS.m_ErstelltAm = m_DBDokuAlternativ.Reader["ErstelltAm"].ToString();
                            DokuDS.m_ErfasstAm = m_DBDokuAlternativ.Reader["ErfasstAm"].ToString();
                            DokuDS.m_ErfasstVon = m_DBDokuAlternativ.Reader["ErfasstVon"].ToString();
                            DokuDS.m_Bemerkung = m_DBDokuAlternativ.Reader["Bemerkung"].ToString();
                            DokuDS.m_DateiPfadOri = m_DBDokuAlternativ.Reader["DateiPfadOri"].ToString();
                            DokuDS.m_UDVVerweis = m_DBDokuAlternativ.Reader["UDVVerweis"].ToString();
                            DokuDS.m_UDVSchluesselFeld = m_DBDokuAlternativ.Reader["UDVSchluesselFeld"].ToString();
                            DokuDS.m_UDVSchluesselWert = m_DBDokuAlternativ.Reader["UDVSchluesselWert"].ToString();
                            DokuDS.m_ObjektBezeichner = m_DBDokuAlternativ.Reader["ObjektBezeichner"].ToString();
                            DokuDS.m_UDVTabId = m_DBDokuAlternativ.Reader["UDVTabId"].ToString();
                            DokuDS.m_UDVBezeichnerPfad = m_DBDokuAlternativ.Reader["UDVBezeichnerPfad"].ToString();
                            DokuDS.m_Aufnahmedatum = m_DBDokuAlternativ.Reader["Aufnahmedatum"].ToString();
                            // Vollen Pfad sichern
                            if (System.IO.File.Exists(DokuDS.m_DateiName))
                            {
                                DokuDS.m_DateiPfadOri = DokuDS.m_DateiName;
                            }
                            else
                            {
                                // Vollen Pfad ermitteln
                                string sPath = System.IO.Path.Combine(m_DokuVwgOrdner, DokuDS.m_DateiName);
                                if (System.IO.File.Exists(sPath))
                                {
                                    DokuDS.m_DateiPfadOri = sPath;
                                }
                                else
                                {
                                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Dateipfad der Quelldatei konnte nicht ermittelt werde!"));
                                    return false;
                                }
                            }
                            DS.m_DokuDatensaetze.Add(DokuDS);
                        }
                        if (m_DBDokuAlternativ.Reader != null) m_DBDokuAlternativ.Reader.Close();
                    }

                }
            }
            // Herkunft hinzufügen
            foreach (Datensatz DS in ObjektDetails)
            {
                // Each record goes into exactly one origin group; a group exists for every origin
                // because the list was built from these same records.
                foreach (ObjektHerkunft OH in Herkunftsliste)
                {
                    if (DS.m_Herkunft == OH.m_Name)
                    {
                        OH.m_Datensaetze.Add(DS);
                        break;
                    }
                }
            }

            // Datenquelle is reset before each connect and passed by ref, so the error message
            // reports the value DatenQuelleVerbinden hands back.
            string Datenquelle = "";
            foreach (ObjektHerkunft OH in Herkunftsliste)
            {
                // Per-origin counter passed by ref to DokuDBDatenSchreiben, which adds the number
                // of document statements it executed.
                int iAnzahlDokumente = 0;
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  ---------------------------------", Datenquelle));
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  Herkunft: {0}", OH.m_Name));

                Datenquelle = Tab.m_Datenquelle;
                // Verbindung zur Zieldatenbank herstellen
                if (!DatenQuelleVerbinden(Tab.m_Datenquelle, OH, ref Datenquelle))
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung mit Datenbank fehlgeschlagen! Datenquelle: {0}", Datenquelle)); return false;
                }
                // Verbindung zur Herkunft-Dokumentendatenbank herstellen
                if (!DokuDBHerkunftVerbindungHerstellen(OH))
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Datenherkunft Dokumenten DB verbinden fehlgeschlagen!");
                    return false;
                }
                // HoleVorhandeneIds runs after connecting, once per origin, and only when the
                // table has an id field; the check below relies on m_VorhandeneIds.
                if (!string.IsNullOrWhiteSpace(Tab.m_IdFeld)) HoleVorhandeneIds(Tab);
                bool fgImport = false;
                // fgImport is reset per record and means "skip": when set, no insert or document
                // statements are generated for this record.
                foreach (Datensatz DS in OH.m_Datensaetze)
                {
                    // Pro Datensatz prüfen
                    fgImport = false;
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  --------------------------------------------"));
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  Datensatz: {0}", DS.m_Id));
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  Anzahl Dokumente: {0}", DS.m_DokuDatensaetze.Count));
                    // Schauen ob Datensatz schon vorhanden ist
                    if (m_VorhandeneIds != null && !string.IsNullOrWhiteSpace(Tab.m_IdFeld))
                    {
                        // A record whose key is already present is not inserted and
                        // m_fgWarnungenAufgetreten is set. It remains in OH.m_Datensaetze, so the
                        // delete phase below still builds a DELETE for its local row; only its
                        // documents are kept.
                        foreach (string sValue in m_VorhandeneIds)
                        {
                            if (sValue == DS.m_Id)
                            {
                                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  Datensatz schon vorhanden! Tabelle: {0}\tId: {1}", Tab.m_ZielTabelle, DS.m_Id));
                                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  --------------------------------------------"));
                                m_fgWarnungenAufgetreten = true;
                                fgImport = true;
                                // Its documents are not copied, so they are kept at the source.
                                DS.m_DokuDatensaetze.Clear();
                                break;
                            }
                        }
                    }

                    if (!fgImport)
                    {
                        // Insert SQLs erzeugen
                        if (!InsertSQLErzeugen(Tab, DS.m_Werte, ref OH.m_InsertSQLs))
                        {
                            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Insert SQLs erzeugen fehlgeschlagen!"));
                            return false;
                        }
                        // Dokumenten SQLs erzeugen
                        if (!DokuimportSQLsErzeugen(m_DokuVwgHerkunftOrdner, ref DS.m_DokuDatensaetze, ref OH.m_DokuSQLs,
                            ref OH.m_DokuLoeschenSQLs, ref OH.m_DokuDateien, ref OH.m_AnzahlDokumente))
                        {
                            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Dokumentenimport SQLs erzeugen fehlgeschlagen! Tabelle {0}.", Tab.m_TabellenId));
                            return false;
                        }
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  --------------------------------------------"));
                    }
                }
                // In debug mode all generated statements and source/target file pairs are logged
                // before anything is executed.
                if (m_fgDebug)
                {
                    foreach (string sInsertSQL in OH.m_InsertSQLs)
                    {
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  Insert SQL: {0}", sInsertSQL));
                    }
                    foreach (string sDokuSQL in OH.m_DokuSQLs)
                    {
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  Doku SQL: {0}", sDokuSQL));
                    }
                    foreach (DokuDatei DDatei in OH.m_DokuDateien)
                    {
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  ----------------------------------"));
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  Quellpfad: {0}", DDatei.m_QuellPfad));
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  Zielpfad: {0}", DDatei.m_ZielPfad));
                    }
                }
                // Datenbank öffnen
                // Transaktion starten
                m_DB.TransaktionBeginnen();
                // Datensätze in Datenbank Schreiben
                if (!SQLsAusfuehren(OH.m_InsertSQLs, "bei verschieben in Herkunft"))
                {
                    // Origins handled in earlier iterations stay committed, and the delete phase
                    // is never reached, so no local record is removed on this path.
                    m_DB.TransaktionAbbrechen();
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Insert SQLs konnten nicht ausgefuehrt werden!"));
                    return false;
                }
                // Dokumenten Daten schreiben
                if (!DokuDBDatenSchreiben(ref OH.m_DokuSQLs, ref OH.m_DokuLoeschenSQLs, ref iAnzahlDokumente, ref OH.m_DokuDateien, m_fgDokuDateienUeberschreiben))
                {
                    // DokuDBDatenSchreiben handles its own transaction on the document connection;
                    // only the m_DB transaction is rolled back here.
                    m_DB.TransaktionAbbrechen();
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Doku Daten konnten nicht geschrieben werden!"));
                    return false;
                }
                // The origin's inserts are committed only after its document entries and files
                // were written successfully.
                m_DB.TransaktionBeenden();
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  ---------------------------------", Datenquelle));
            }
            // After all origins, m_DB is connected back to the table's own data source (no origin)
            // and the main document database is connected for the delete phase.
            Datenquelle = Tab.m_Datenquelle;
            // Verbindung zur Zieldatenbank herstellen
            if (!DatenQuelleVerbinden(Tab.m_Datenquelle, null, ref Datenquelle))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung mit Datenbank fehlgeschlagen! Datenquelle: {0}", Datenquelle));
                return false;
            }
            // Verbindung zur Dokumentendatenbank herstellen
            if (!DokuDBVerbindungHerstellen())
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Verbindung zur Dokumentendatenbank fehlgeschlagen!");
                return false;
            }
            // Loesch SQLs erzeugen
            char cClammer = '"';
            // Jet table names are wrapped in backticks, other databases in double quotes; for
            // example T_X becomes `T_X` under Jet and "T_X" otherwise. The key field name is
            // wrapped by FeldNameMitTrenner.
            if (m_DBMS == DBMS.Jet)
            {
                cClammer = '`';
            }
            string sTabelle = cClammer + Tab.m_ZielTabelle + cClammer;
            string sIdFeld = FeldNameMitTrenner(TabInfo.SchluesselFeld);
            List<string> LoeschSQLs = new List<string>();
            List<string> DokuLoeschSQLs = new List<string>();
            foreach (ObjektHerkunft OH in Herkunftsliste)
            {
                foreach (Datensatz DS in OH.m_Datensaetze)
                {
                    // One DELETE per grouped record with its quote-escaped key; for example key
                    // O'Neil becomes 'O''Neil'.
                    LoeschSQLs.Add(string.Format("DELETE FROM {0} WHERE {1} = '{2}'", sTabelle, sIdFeld, DS.m_Id.Replace("'", "''")));
                    // Without document import nothing was copied, so the source documents stay.
                    if (!m_fgDokuImport) DS.m_DokuDatensaetze.Clear();
                    foreach(DokuDatensatz DokuDS in DS.m_DokuDatensaetze)
                    {
                        // DokuId is inserted without quotes, so it is used as a numeric literal.
                        DokuLoeschSQLs.Add(string.Format("DELETE FROM T_Dokumente WHERE DokuId = {0}", DokuDS.m_Id));
                    }
                }
            }
            // In debug mode the delete statements are logged before the transaction starts.
            if (m_fgDebug)
            {
                foreach (string sLoeschSQL in LoeschSQLs)
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  Loesch SQL: {0}", sLoeschSQL));
                }
                foreach (string sDokuLoeschSQL in DokuLoeschSQLs)
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  Doku Loesch SQL: {0}", sDokuLoeschSQL));
                }
            }
            // Datenbank öffnen
            // Transaktion starten
            m_DB.TransaktionBeginnen();
            // Both the table database and the selected document database open a transaction here;
            // every failure below rolls back both.
            if (!m_fgDokuAlternativ)
                m_DBDoku.TransaktionBeginnen();
            else
                m_DBDokuAlternativ.TransaktionBeginnen();
            // Datensätze in Datenbank löschen
            if (!SQLsAusfuehren(LoeschSQLs, "bei loeschen nach verschieben in Herkunft"))
            {
                // The local table delete failed, so neither database keeps any change from this
                // phase.
                m_DB.TransaktionAbbrechen();
                if (!m_fgDokuAlternativ)
                    m_DBDoku.TransaktionAbbrechen();
                else
                    m_DBDokuAlternativ.TransaktionAbbrechen();
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Loesch SQLs konnten nicht ausgefuehrt werden!"));
                return false;
            }
            // Datensätze in Dokumentendatenbank löschen
            if (!DokuSQLsAusfuehren(DokuLoeschSQLs))
            {
                // A failed document delete also undoes the already executed table deletes, since
                // both transactions are still open.
                m_DB.TransaktionAbbrechen();
                if (!m_fgDokuAlternativ)
                    m_DBDoku.TransaktionAbbrechen();
                else
                    m_DBDokuAlternativ.TransaktionAbbrechen();
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Dokumenten Loesch SQLs konnten nicht ausgefuehrt werden!"));
                return false;
            }
            // Dokumentendateien löschen
            foreach (ObjektHerkunft OH in Herkunftsliste)
            {
                foreach (Datensatz DS in OH.m_Datensaetze)
                {
                    foreach (DokuDatensatz DokuDS in DS.m_DokuDatensaetze)
                    {
                        try
                        {
                            // Files are deleted while both transactions are still open, so a
                            // failure still rolls back the database deletes; files removed in
                            // earlier iterations are not restored.
                            File.Delete(DokuDS.m_DateiPfadOri);
                        }
                        catch (Exception)
                        {
                            m_DB.TransaktionAbbrechen();
                            if (!m_fgDokuAlternativ)
                                m_DBDoku.TransaktionAbbrechen();
                            else
                                m_DBDokuAlternativ.TransaktionAbbrechen();
                            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Dokumente konnten nicht geloescht werden!"));
                            return false;
                        }
                        // File.Delete does not throw for a missing file, so this check confirms
                        // the file is really gone; a file that still exists fails the move with
                        // rollback.
                        if (File.Exists(DokuDS.m_DateiPfadOri))
                        {
                            m_DB.TransaktionAbbrechen();
                            if (!m_fgDokuAlternativ)
                                m_DBDoku.TransaktionAbbrechen();
                            else
                                m_DBDokuAlternativ.TransaktionAbbrechen();
                            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Dokumente konnten nicht geloescht werden!"));
                            return false;
                        }

                    }
                }
            }
            // Transaktion beenden
            m_DB.TransaktionBeenden();
            // Both transactions are committed only after every document file was removed.
            if (!m_fgDokuAlternativ)
                m_DBDoku.TransaktionBeenden();
            else
                m_DBDokuAlternativ.TransaktionBeenden();
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ENDE: \t- IN HERKUNFT VERSCHIEBEN -");
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t---------------------------");
            return true;
        }
        // Daten in Dokumentenverwaltung schreiben
        private bool DokuDBDatenSchreiben(ref List<string> DokuSQLs, ref List<string> DokuLoeschenSQLs, ref int AnzahlDokumentEintraege, ref List<DokuDatei> DokuDateien, bool fgUeberschreiben = true)
        {
            // Without document import, nothing is written or copied and the caller sees success.
            if (!m_fgDokuImport) return true;
            // A null statement list is a failure, while an empty list is success.
            if (DokuSQLs == null) return false;
            // With no document inserts the method returns true without touching DokuLoeschenSQLs
            // or DokuDateien, so no old entries are deleted and no files are copied.
            if (DokuSQLs.Count > 0)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t-------------------------------------------");
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  START:\t- DATEN IN DOKUMENTENVERWALTUNG SCHREIBEN -");
                int Anzahl = 0;
                // The transaction is opened on whichever document connection m_fgDokuAlternativ
                // selects and covers deletes, inserts and the file copy.
                if (!m_fgDokuAlternativ)
                    m_DBDoku.TransaktionBeginnen();
                else
                    m_DBDokuAlternativ.TransaktionBeginnen();
                // Erst die alten Dokumentendaten löschen
                foreach (string SQL in DokuLoeschenSQLs)
                {
                    // Old document rows are deleted before the new ones are inserted, all in the
                    // same transaction; any failed statement rolls back and returns false.
                    if (m_fgDebug)
                    {
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "        \t  DokuLoeschSQL: " + SQL);
                    }
                    if (!m_fgDokuAlternativ)
                    {
                        if (!m_DBDoku.SQLAktion(SQL))
                        {
                            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Daten konnten nicht geloescht werden! SQL:\r\n\r\n" + SQL + "\r\n");
                            m_DBDoku.TransaktionAbbrechen();
                            return false;
                        }
                    }
                    else
                    {
                        if (!m_DBDokuAlternativ.SQLAktion(SQL))
                        {
                            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Daten konnten nicht geloescht werden! SQL:\r\n\r\n" + SQL + "\r\n");
                            m_DBDokuAlternativ.TransaktionAbbrechen();
                            return false;
                        }
                    }
                }

                // Dokumenten Daten schreiben
                foreach (string SQL in DokuSQLs)
                {
                    if (m_fgDebug)
                    {
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "        \t  DokuSQL: " + SQL);
                    }
                    if (!m_fgDokuAlternativ)
                    {
                        // Each failed insert rolls back the deletes already executed above.
                        if (!m_DBDoku.SQLAktion(SQL))
                        {
                            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Daten konnten nicht geschrieben werden! SQL:\r\n\r\n" + SQL + "\r\n");
                            m_DBDoku.TransaktionAbbrechen();
                            return false;
                        }
                    }
                    else
                    {
                        if (!m_DBDokuAlternativ.SQLAktion(SQL))
                        {
                            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Daten konnten nicht geschrieben werden! SQL:\r\n\r\n" + SQL + "\r\n");
                            m_DBDokuAlternativ.TransaktionAbbrechen();
                            return false;
                        }
                    }
                    // Counts only executed insert statements, not deletes or copied files.
                    Anzahl++;
                }
                // Dokumente kopieren
                if (!DokuDateienkopieren(ref DokuDateien, fgUeberschreiben))
                {
                    // The file copy runs before commit, so a failed copy rolls back both the
                    // deleted and the inserted rows.
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Dateien konnten nicht in den Dokumentenordner kopiert werden!");
                    if (!m_fgDokuAlternativ)
                        m_DBDoku.TransaktionAbbrechen();
                    else
                        m_DBDokuAlternativ.TransaktionAbbrechen();
                    return false;
                }
                if (!m_fgDokuAlternativ)
                    m_DBDoku.TransaktionBeenden();
                else
                    m_DBDokuAlternativ.TransaktionBeenden();
                // Adds to the caller's counter rather than replacing it; a caller value of 4 with
                // 3 inserts becomes 7.
                AnzahlDokumentEintraege = AnzahlDokumentEintraege + Anzahl;
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ENDE: \t- DATEN IN DOKUMENTENVERWALTUNG SCHREIBEN -");
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t-------------------------------------------");
                return true;
            }
            else
            {
                return true;
            }
        }
        // Dateien in den Dokumentenordner kopieren
        private bool DokuDateienkopieren(ref List<DokuDatei> DokuDateien, bool fgUeberschreiben = true)
        {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t-------------------------------");
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  START:\t- DOKUMENTEN DATEIEN KOPIEREN -");
            // With overwrite enabled, existing target files are renamed first, the new files are
            // copied, and the renamed ones are deleted only after all copies succeeded.
            if (fgUeberschreiben)
            {
                // Bisherige Dateien umbenennen
                if (!AlteDateienUmbenennen(ref DokuDateien)) return false;
                // Neue Dateien in den Dokumentenordner kopieren
                if (!NeueDateienKopieren(ref DokuDateien, fgUeberschreiben))
                {
                    // On a failed copy the renamed originals are renamed back before reporting
                    // failure.
                    AlteDateienZurueckbenennen(ref DokuDateien); return false;
                }
                // Alte Dokumente löschen
                AlteDateienLoeschen(ref DokuDateien);
            }
            else
            {
                // Without overwrite the files are copied directly with the flag false and nothing
                // is renamed or deleted.
                if (!NeueDateienKopieren(ref DokuDateien, fgUeberschreiben)) return false;
            }
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ENDE: \t- DOKUMENTEN DATEIEN KOPIEREN -");
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t-------------------------------");
            return true;
        }
        #endregion
    }
}
