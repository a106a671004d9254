/*
 * Writes field values into records and restores archived records, each time working on the main
 * database m_FormHaupt.m_DB and the history database m_DBHist under a pair of transactions that
 * are committed or rolled back together. AlleDatenWertUebernehmen writes one field value, or a
 * list of them, into a record and logs each change with a history statement.
 * AlleDatenDatensatzWiederherstellen rebuilds an archived record and, if the user agrees, the
 * records archived in other tables for the same data source. Both methods get every SQL statement
 * from helper methods and treat an empty or blank statement as failure. Around the statements they
 * set shared state on the form: m_SchluesselFeldWertHist, m_IdTransaktionHist and
 * m_NrTransaktionHist.
 */
using System;

namespace QuataNia {
  public partial class Historisierung {
    /// <summary>
    /// Returns false after showing a message on the first failure, and true otherwise. With
    /// m_fgAuswahlHierarchie set, every entry of d.m_HierarchieEintraege is written. Otherwise the
    /// single field d.m_Feld gets the value d.m_Schluessel. That happens whether or not
    /// m_fgReferenzHierarchie is set, and those two paths run the same steps.
    /// </summary>
    private bool AlleDatenWertUebernehmen(syneVo.FormHaupt.DatensatzHist d) {
      if (d.m_fgAuswahlHierarchie || d.m_fgReferenzHierarchie) {
        if (d.m_fgAuswahlHierarchie) {
          // All hierarchy entries share one pair of transactions. If entry i fails, entries 0 to
          // i-1 are rolled back with it.
          m_FormHaupt.m_DB.TransaktionBeginnen();
          m_DBHist.TransaktionBeginnen();
          // With an empty entry list, both transactions are opened and committed with no statement
          // run, and the method returns true.
          for (int i = 0; i < d.m_HierarchieEintraege.Count; i++) {
            string         l_Feld  = d.m_HierarchieEintraege[i].m_FeldName;
            string         l_Wert  = d.m_HierarchieEintraege[i].m_FeldWert;
            // The field name selects the field metadata (name, alias, type) that both statements
            // are built from.
            syneVo.FeldInfo l_Info  = (syneVo.FeldInfo)m_FormHaupt.m_MapFeldInfo[l_Feld];
            SYVELIO.MeldungsFenster.Zeigen(l_Feld);

            // The update statement uses the field metadata, the value and the record id. The
            // history statement adds the data source, table, table id and label, and marks the
            // change as a manual update.
            string l_SQLUpdate  = GibUpdateSQL(l_Info, l_Wert, d.m_DatensatzId);
            string l_SQLHist    = m_FormHaupt.GibHistorisierungsSQL(d.m_Datenquelle, d.m_Tabelle, d.m_UDVTabId,
                                                                    l_Info.FeldName, l_Info.FeldAlias, l_Wert,
                                                                    l_Info.FeldTyp, d.m_DatensatzId, d.m_Bezeichner,
                                                                    "Aktualisierung", "manuell (per Sonderfunktion)");

            // A missing update statement stops the whole run: both transactions are rolled back,
            // so nothing from this call stays.
            if (String.IsNullOrWhiteSpace(l_SQLUpdate)) {
              m_FormHaupt.m_DB.TransaktionAbbrechen();
              m_DBHist.TransaktionAbbrechen();
              SYVELIO.MeldungsFenster.Zeigen($"Fehler beim Erstellen des Update SQLs!");
              return false;
            }

            // The record id sits on the form while the history statement and the special functions
            // run, and is cleared afterwards.
            m_FormHaupt.m_SchluesselFeldWertHist = d.m_DatensatzId;
            if (String.IsNullOrWhiteSpace(l_SQLHist)) {
              m_FormHaupt.m_DB.TransaktionAbbrechen();
              m_DBHist.TransaktionAbbrechen();
              SYVELIO.MeldungsFenster.Zeigen($"Fehler beim Erstellen des Historisierungs SQLs!");
              return false;
            }

            // The update goes to the main database first. The history row is written to the
            // history database only if the update succeeded.
            if (!m_FormHaupt.m_DB.SQLAktion(l_SQLUpdate)) {
              m_FormHaupt.m_DB.TransaktionAbbrechen();
              m_DBHist.TransaktionAbbrechen();
              SYVELIO.MeldungsFenster.Zeigen($"Fehler beim Ausführen des Update SQLs!");
              return false;
            }
            if (!m_DBHist.SQLAktion(l_SQLHist)) {
              m_FormHaupt.m_SchluesselFeldWertHist = "";
              m_FormHaupt.m_DB.TransaktionAbbrechen();
              m_DBHist.TransaktionAbbrechen();
              SYVELIO.MeldungsFenster.Zeigen($"Fehler beim Ausführen des Historisierungs SQLs!");
              return false;
            }

            // Configured post-history special functions run once per entry, inside the open
            // transactions; their result is not checked.
            if (!String.IsNullOrWhiteSpace(m_FormHaupt.m_TabellenInfo.SonderfunktionenNachHistorisierung)) {
              m_FormHaupt.SonderfunktionenAusfuehren(m_FormHaupt.m_TabellenInfo.SonderfunktionenNachHistorisierung);
            }

            m_FormHaupt.m_SchluesselFeldWertHist = "";
          }
          // The commits are reached only when every entry succeeded.
          m_FormHaupt.m_DB.TransaktionBeenden();
          m_DBHist.TransaktionBeenden();
        } else {
          // Here both statements are built and checked before any transaction is opened, so a
          // build failure returns without a rollback.
          string         l_Feld  = d.m_Feld;
          string         l_Wert  = d.m_Schluessel;
          syneVo.FeldInfo l_Info  = (syneVo.FeldInfo)m_FormHaupt.m_MapFeldInfo[l_Feld];

          string l_SQLUpdate  = GibUpdateSQL(l_Info, l_Wert, d.m_DatensatzId);
          string l_SQLHist    = m_FormHaupt.GibHistorisierungsSQL(d.m_Datenquelle, d.m_Tabelle, d.m_UDVTabId,
                                                                  l_Info.FeldName, l_Info.FeldAlias, l_Wert,
                                                                  l_Info.FeldTyp, d.m_DatensatzId, d.m_Bezeichner,
                                                                  "Aktualisierung", "manuell (per Sonderfunktion)");

          if (String.IsNullOrWhiteSpace(l_SQLUpdate)) {
            SYVELIO.MeldungsFenster.Zeigen($"Fehler beim Erstellen des Update SQLs!");
            return false;
          }

          m_FormHaupt.m_SchluesselFeldWertHist = d.m_DatensatzId;
          if (String.IsNullOrWhiteSpace(l_SQLHist)) {
            SYVELIO.MeldungsFenster.Zeigen($"Fehler beim Erstellen des Historisierungs SQLs!");
            return false;
          }

          m_FormHaupt.m_DB.TransaktionBeginnen();
          m_DBHist.TransaktionBeginnen();

          if (!m_FormHaupt.m_DB.SQLAktion(l_SQLUpdate)) {
            m_FormHaupt.m_DB.TransaktionAbbrechen();
            m_DBHist.TransaktionAbbrechen();
            SYVELIO.MeldungsFenster.Zeigen($"Fehler beim Ausführen des Update SQLs!");
            return false;
          }

          // A failed history insert clears the record id and rolls back the update already run on
          // the main database.
          if (!m_DBHist.SQLAktion(l_SQLHist)) {
            m_FormHaupt.m_SchluesselFeldWertHist = "";
            m_FormHaupt.m_DB.TransaktionAbbrechen();
            m_DBHist.TransaktionAbbrechen();
            SYVELIO.MeldungsFenster.Zeigen($"Fehler beim Ausführen des Historisierungs SQLs!");
            return false;
          }

          if (!String.IsNullOrWhiteSpace(m_FormHaupt.m_TabellenInfo.SonderfunktionenNachHistorisierung)) {
            m_FormHaupt.SonderfunktionenAusfuehren(m_FormHaupt.m_TabellenInfo.SonderfunktionenNachHistorisierung);
          }

          m_FormHaupt.m_SchluesselFeldWertHist = "";
          // The main database is committed before the history database.
          m_FormHaupt.m_DB.TransaktionBeenden();
          m_DBHist.TransaktionBeenden();
        }
      }
      else {
        // Case without hierarchy flags; it runs the same steps as the reference-hierarchy branch
        // above.
        string         l_Feld  = d.m_Feld;
        string         l_Wert  = d.m_Schluessel;
        syneVo.FeldInfo l_Info  = (syneVo.FeldInfo)m_FormHaupt.m_MapFeldInfo[l_Feld];

        string l_SQLUpdate  = GibUpdateSQL(l_Info, l_Wert, d.m_DatensatzId);
        string l_SQLHist    = m_FormHaupt.GibHistorisierungsSQL(d.m_Datenquelle, d.m_Tabelle, d.m_UDVTabId,
                                                                l_Info.FeldName, l_Info.FeldAlias, l_Wert,
                                                                l_Info.FeldTyp, d.m_DatensatzId, d.m_Bezeichner,
                                                                "Aktualisierung", "manuell (per Sonderfunktion)");

        if (String.IsNullOrWhiteSpace(l_SQLUpdate)) {
          SYVELIO.MeldungsFenster.Zeigen($"Fehler beim Erstellen des Update SQLs!");
          return false;
        }

        m_FormHaupt.m_SchluesselFeldWertHist = d.m_DatensatzId;
        if (String.IsNullOrWhiteSpace(l_SQLHist)) {
          SYVELIO.MeldungsFenster.Zeigen($"Fehler beim Erstellen des Historisierungs SQLs!");
          return false;
        }

        m_FormHaupt.m_DB.TransaktionBeginnen();
        m_DBHist.TransaktionBeginnen();

        if (!m_FormHaupt.m_DB.SQLAktion(l_SQLUpdate)) {
          m_FormHaupt.m_DB.TransaktionAbbrechen();
          m_DBHist.TransaktionAbbrechen();
          SYVELIO.MeldungsFenster.Zeigen($"Fehler beim Ausführen des Update SQLs!");
          return false;
        }

        if (!m_DBHist.SQLAktion(l_SQLHist)) {
          m_FormHaupt.m_SchluesselFeldWertHist = "";
          m_FormHaupt.m_DB.TransaktionAbbrechen();
          m_DBHist.TransaktionAbbrechen();
          SYVELIO.MeldungsFenster.Zeigen($"Fehler beim Ausführen des Historisierungs SQLs!");
          return false;
        }

        if (!String.IsNullOrWhiteSpace(m_FormHaupt.m_TabellenInfo.SonderfunktionenNachHistorisierung)) {
          m_FormHaupt.SonderfunktionenAusfuehren(m_FormHaupt.m_TabellenInfo.SonderfunktionenNachHistorisierung);
        }

        m_FormHaupt.m_SchluesselFeldWertHist = "";
        m_FormHaupt.m_DB.TransaktionBeenden();
        m_DBHist.TransaktionBeenden();
      }

      return true;
    }

    /// <summary>
    /// Every statement, for the main record and for the dependent records, is built before any
    /// transaction opens, so a build failure returns false with nothing changed. The main record's
    /// statements run next. If dependent records exist, the user is then asked. Yes runs the
    /// dependent statements too, No commits only the main record, and Cancel rolls everything back.
    /// </summary>
    private bool AlleDatenDatensatzWiederherstellen(syneVo.FormHaupt.DatensatzHist d) {
      // Transaction id for this restore: the GUID in upper case with hyphens removed, e.g.
      // 5f2a9c10-7b3e-4d21-9a6f-0c8e1d2b3a4f becomes 5F2A9C107B3E4D219A6F0C8E1D2B3A4F.
      m_FormHaupt.m_IdTransaktionHist = System.Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "").Replace("-", "");

      // Warten-Cursor
      using (new SYVELIO.WarteMausZeiger(m_FormHaupt)) {
        // The counter rises once per restore call.
        m_FormHaupt.m_NrTransaktionHist++;

        // One list per statement kind for the dependent records. Each list keeps the order of
        // l_ArchDaten, and the lists run grouped by kind, not by record.
        System.Collections.Generic.List<string> l_SQLWiederherstellung = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<string> l_SQLVerschiebung      = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<string> l_SQLHistorisierung    = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<string> l_SQLUpdate            = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<string> l_SQLLoesch            = new System.Collections.Generic.List<string>();

        string           l_Id       = d.m_DatensatzId;
        string           l_Bezeichn = d.m_Bezeichner;
        syneVo.TabellenInfo l_TInfo  = new syneVo.TabellenInfo();

        // The metadata of the record's own table supplies the key field for its history statement.
        if (!m_FormHaupt.TabellenInfoLesen(d.m_UDVTabId, ref l_TInfo))
          return false;

        // HoleAktuelleDaten is called before the five builders for this record, just as it is
        // called for each dependent record below.
        if (!HoleAktuelleDaten(l_Id, d.m_Datenquelle, d.m_Tabelle, d.m_UDVTabId))
          return false;

        // The restore statement takes only the table name and runs on the main database. The other
        // four take the id and data source and run on the history database.
        string l_SQLWieder = GibWiederherstellungsSQL(d.m_Tabelle);
        if (String.IsNullOrWhiteSpace(l_SQLWieder))
          return false;

        string l_SQLVerschieb = GibVerschiebungsSQL(l_Id, d.m_Datenquelle, d.m_Tabelle);
        if (String.IsNullOrWhiteSpace(l_SQLVerschieb))
          return false;

        string l_SQLHist = GibHistSQL(l_Id, l_Bezeichn, d.m_Datenquelle, d.m_UDVTabId, l_TInfo.SchluesselFeld);
        if (String.IsNullOrWhiteSpace(l_SQLHist))
          return false;

        // This is the overload keyed by record id, data source and table, not the field-value
        // overload used in AlleDatenWertUebernehmen.
        string l_SQLUpd = GibUpdateSQL(l_Id, d.m_Datenquelle, d.m_Tabelle);
        if (String.IsNullOrWhiteSpace(l_SQLUpd))
          return false;

        string l_SQLDel = GibLoeschSQL(l_Id, d.m_Datenquelle, d.m_Tabelle);
        if (String.IsNullOrWhiteSpace(l_SQLDel))
          return false;

        // Ermittlen, ob neben der Haupttabelle weitere Teiltabellen für den Datensatz vorhanden sind
        // Wenn ja alle Datensätze sammeln

        System.Collections.Generic.List<string> l_Archivtabs = new System.Collections.Generic.List<string>();

        // Nach Archiveinträgen suchen
        string l_Datenquelle = d.m_Datenquelle;
        // Formats the data source as an SQL value of type String for the history DBMS, changing
        // l_Datenquelle in place; a failure ends the restore.
        if (!m_FormHaupt.GibSQLFeldwert(ref l_Datenquelle, m_DBMSHist, "String")) {
          return false;
        }

        // Lists the distinct table ids archived for this data source; the query is written with
        // backtick identifiers.
        string l_SQLArchiv = $"\r\nSELECT DISTINCT\r\n" +
                             $"  `ID_UDV_TABELLE`\r\n" +
                             $"FROM\r\n" +
                             $"  {m_FormHaupt.m_TabellenInfo.Tabelle_Archivierung}\r\n" +
                             $"WHERE\r\n" +
                             $"  `DATENQUELLE` = {l_Datenquelle}\r\n" +
                             $"ORDER BY\r\n" +
                             $"  1";

        // SQL Server, PostgreSQL and SQLite get double-quoted identifiers instead, e.g.
        // `DATENQUELLE` becomes "DATENQUELLE"; any other DBMS keeps the backticks.
        if (m_DBMSHist == syneVo.DBMS.SQLServer) {
          l_SQLArchiv = l_SQLArchiv.Replace("`", "\"");
        }
        else if (m_DBMSHist == syneVo.DBMS.Postgres || m_DBMSHist == syneVo.DBMS.SQLite) {
          l_SQLArchiv = l_SQLArchiv.Replace("`", "\"");
        }

        // Both a failed query and an empty result end the restore with false, closing the reader
        // first. So the archive table must list at least one table id for the data source.
        if (!m_DBHist.SQLAbfrage(l_SQLArchiv)) {
          if (m_DBHist.Reader != null && !m_DBHist.Reader.IsClosed) {
            m_DBHist.Reader.Close();
          }
          return false;
        }
        if (!m_DBHist.Reader.HasRows) {
          if (m_DBHist.Reader != null && !m_DBHist.Reader.IsClosed) {
            m_DBHist.Reader.Close();
          }
          return false;
        }

        while (m_DBHist.Reader.Read()) {
          string l_Tabelle = m_DBHist.Reader[0].ToString().Trim();

          // The record's own table id is skipped, so l_Archivtabs holds only the other tables.
          if (l_Tabelle != d.m_UDVTabId) {
            l_Archivtabs.Add(l_Tabelle);
          }
        }

        // The reader is closed before m_DBHist is used for the following statements.
        if (m_DBHist.Reader != null && !m_DBHist.Reader.IsClosed) {
          m_DBHist.Reader.Close();
        }

        // Hier sind alle Restrukturierungs-Tabellen durchlaufen
        // Archivdaten holen -> Im System vorhanden i.O. sonst Fehler !!!
        System.Collections.Generic.List<ArchivStrukturdaten> l_ArchDaten = new System.Collections.Generic.List<ArchivStrukturdaten>();

        foreach (string l_ArchTabId in l_Archivtabs) {
          if (l_ArchTabId != d.m_UDVTabId) {
            // HoleStrukturdatenArchiv appends to l_ArchDaten for each table; a failure for any
            // table ends the restore.
            if (!HoleStrukturdatenArchiv(l_Id, l_ArchTabId, d.m_UDVTabId, l_Archivtabs, ref l_ArchDaten))
              return false;
          }
        }

        // Alle Strukturdaten eingelesen -> SQLs bilden
        foreach (ArchivStrukturdaten l_ArchDat in l_ArchDaten) {
          // For every dependent record, the same five statements are built as for the main record
          // and appended to their lists. No transaction is open yet, so an empty statement just
          // returns false.
          if (!HoleAktuelleDaten(l_ArchDat.m_Id, l_ArchDat.m_Datenquelle, l_ArchDat.m_DBTabelle, l_ArchDat.m_UDVTabelle))
            return false;

          string l_SQLWiederHolen = GibWiederherstellungsSQL(l_ArchDat.m_DBTabelle);
          if (String.IsNullOrWhiteSpace(l_SQLWiederHolen))
            return false;

          l_SQLWiederherstellung.Add(l_SQLWiederHolen);

          string l_SQLVerschiebWiederholen = GibVerschiebungsSQL(l_ArchDat.m_Id, l_ArchDat.m_Datenquelle, l_ArchDat.m_DBTabelle);
          if (String.IsNullOrWhiteSpace(l_SQLVerschiebWiederholen))
            return false;

          l_SQLVerschiebung.Add(l_SQLVerschiebWiederholen);

          string l_SQLHistWiederholen = GibHistSQL(l_ArchDat.m_Id, l_ArchDat.m_Bezeichner, l_ArchDat.m_Datenquelle, l_ArchDat.m_UDVTabelle, l_ArchDat.m_SchluesselFeld);
          if (String.IsNullOrWhiteSpace(l_SQLHistWiederholen))
            return false;

          l_SQLHistorisierung.Add(l_SQLHistWiederholen);

          string l_SQLUpdWiederholen = GibUpdateSQL(l_ArchDat.m_Id, l_ArchDat.m_Datenquelle, l_ArchDat.m_DBTabelle);
          if (String.IsNullOrWhiteSpace(l_SQLUpdWiederholen))
            return false;

          l_SQLUpdate.Add(l_SQLUpdWiederholen);

          string l_SQLDelWiederholen = GibLoeschSQL(l_ArchDat.m_Id, l_ArchDat.m_Datenquelle, l_ArchDat.m_DBTabelle);
          if (String.IsNullOrWhiteSpace(l_SQLDelWiederholen))
            return false;

          l_SQLLoesch.Add(l_SQLDelWiederholen);
        }

        // From here both transactions stay open until the end of the method, including while the
        // question dialog below waits for the user.
        m_FormHaupt.m_DB.TransaktionBeginnen();
        m_DBHist.TransaktionBeginnen();

        if (m_fgDebug && m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  WiederherstellungsSQL: {l_SQLWieder}");
        // The main record's statements run first: the restore on the main database, then move,
        // history, update and delete on the history database. Each failure rolls back both.
        if (!m_FormHaupt.m_DB.SQLAktion(l_SQLWieder)) {
          m_FormHaupt.m_DB.TransaktionAbbrechen();
          m_DBHist.TransaktionAbbrechen();
          return false;
        }

        if (m_fgDebug && m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  VerschiebungsSQL: {l_SQLVerschieb}");
        if (!m_DBHist.SQLAktion(l_SQLVerschieb)) {
          m_FormHaupt.m_DB.TransaktionAbbrechen();
          m_DBHist.TransaktionAbbrechen();
          return false;
        }

        if (m_fgDebug && m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  HistSQL: {l_SQLHist}");
        if (!m_DBHist.SQLAktion(l_SQLHist)) {
          m_FormHaupt.m_DB.TransaktionAbbrechen();
          m_DBHist.TransaktionAbbrechen();
          return false;
        }

        if (m_fgDebug && m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  UpdateSQL: {l_SQLUpd}");
        if (!m_DBHist.SQLAktion(l_SQLUpd)) {
          m_FormHaupt.m_DB.TransaktionAbbrechen();
          m_DBHist.TransaktionAbbrechen();
          return false;
        }

        if (m_fgDebug && m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  LoeschSQL: {l_SQLDel}");
        if (!m_DBHist.SQLAktion(l_SQLDel)) {
          m_FormHaupt.m_DB.TransaktionAbbrechen();
          m_DBHist.TransaktionAbbrechen();
          return false;
        }

        // Wenn zusätzliche Tabellen vorhanden sind diese holen und aktualisieren
        if (l_ArchDaten.Count > 0) {
          // The question appears only when dependent records were found. The caption uses the
          // record label, or a default word if the label is blank, and Yes is the default button.
          System.Windows.Forms.DialogResult l_Res = System.Windows.Forms.MessageBox.Show($"Soll die gesamet Struktur wiederhergestellt werden?", (!String.IsNullOrWhiteSpace(l_Bezeichn) ? l_Bezeichn : "Datensatz") + " wiederherstellen", System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1);

          if (l_Res == System.Windows.Forms.DialogResult.Yes) {
            // Yes: all restore statements for the dependent records run first, then all moves,
            // histories, updates and deletes, each group in l_ArchDaten order.
            foreach (string l_SQLWiederEintrag in l_SQLWiederherstellung) {
              if (m_fgDebug && m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  WiederherstellungsSQL: {l_SQLWiederEintrag}");
              if (!m_FormHaupt.m_DB.SQLAktion(l_SQLWiederEintrag)) {
                m_FormHaupt.m_DB.TransaktionAbbrechen();
                m_DBHist.TransaktionAbbrechen();
                return false;
              }
            }
            foreach (string l_SQLVerschEintrag in l_SQLVerschiebung) {
              if (m_fgDebug && m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  VerschiebungsSQL: {l_SQLVerschEintrag}");
              if (!m_DBHist.SQLAktion(l_SQLVerschEintrag)) {
                m_FormHaupt.m_DB.TransaktionAbbrechen();
                m_DBHist.TransaktionAbbrechen();
                return false;
              }
            }
            foreach (string l_SQLHisEintrag in l_SQLHistorisierung) {
              if (m_fgDebug && m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  HistSQL: {l_SQLHisEintrag}");
              if (!m_DBHist.SQLAktion(l_SQLHisEintrag)) {
                m_FormHaupt.m_DB.TransaktionAbbrechen();
                m_DBHist.TransaktionAbbrechen();
                return false;
              }
            }
            foreach (string l_SQLUpdEintrag in l_SQLUpdate) {
              if (m_fgDebug && m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  UpdateSQL: {l_SQLUpdEintrag}");
              if (!m_DBHist.SQLAktion(l_SQLUpdEintrag)) {
                m_FormHaupt.m_DB.TransaktionAbbrechen();
                m_DBHist.TransaktionAbbrechen();
                return false;
              }
            }
            foreach (string l_SQLDelEintrag in l_SQLLoesch) {
              if (m_fgDebug && m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  LoeschSQL: {l_SQLDelEintrag}");
              if (!m_DBHist.SQLAktion(l_SQLDelEintrag)) {
                m_FormHaupt.m_DB.TransaktionAbbrechen();
                m_DBHist.TransaktionAbbrechen();
                return false;
              }
            }
          }
          else if (l_Res == System.Windows.Forms.DialogResult.Cancel) {
            // Cancel also undoes the main record's statements already run above.
            m_FormHaupt.m_DB.TransaktionAbbrechen();
            m_DBHist.TransaktionAbbrechen();
            return false;
          }
        }

        // Reached after Yes or No.
        m_FormHaupt.m_DB.TransaktionBeenden();
        // After No, only the main record's changes are committed, and the collected dependent
        // statements are never run.
        m_DBHist.TransaktionBeenden();
      }

      // Only a successful restore clears the transaction id and counter; every earlier return
      // leaves them as set at the start.
      m_FormHaupt.m_IdTransaktionHist = "";
      m_FormHaupt.m_NrTransaktionHist = 0;

      return true;
    }
  }
}
