/*
 * Loads the change history of the table described by m_FormHaupt.m_TabellenInfo from the history
 * and archive tables, sorts each entry into a kind (inserted, deleted, archived or restored
 * record, or a field change), and stores the result in m_Daten, newest first. Hierarchy fields
 * come first: ErmittleHierarchieFelder names them, and HoleAlleHierarchien must fill m_Hierarchien
 * before the per-record loop reads it. Field changes that belong to a hierarchy get a chain of
 * level values joined with a separator that this method picks and keeps in m_Trenner. The code
 * uses three database handles: m_FormHaupt.m_DB for the source filter, m_DBHist for history rows
 * and m_DB for reference-hierarchy lookups. It closes each handle's reader after every query.
 * Every path that returns false leaves m_Daten empty, because records are only copied into it at
 * the very end.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using syneVo;
using SYVELIO;

namespace QuataNia
{
  public partial class Historisierung_Sicherung
  {
    /// <summary>
    /// Returns false when a step fails and true when it succeeds, including the case where the
    /// source query finds no matching records. m_Daten is only filled on the final successful path.
    /// </summary>
    private bool HoleAlleDaten()
    {
      if (m_Log != null)
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Gering, "  ------\t-------------------");

      if (m_Log != null)
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Gering, "  START:\t- HOLE ALLE DATEN -");

      // Every call starts from an empty m_Daten, so an early return never leaves stale records
      // from an earlier call.
      if (m_Daten == null)
        m_Daten = new List<FormHaupt.DatensatzHist>();
      else m_Daten.Clear();

      List<string> oReferenzHierarchie = new List<string>();
      List<string> oAuswahlHierarchie = new List<string>();
      List<string> oUeberspringFelder = new List<string>();
      // The three lists are filled by ref. Fields in the reference list and the selection list are
      // later routed to the two hierarchy branches. Fields in the skip list are excluded from the
      // field-level parts of the main query.
      if (!ErmittleHierarchieFelder(ref oReferenzHierarchie, ref oAuswahlHierarchie, ref oUeberspringFelder))
      {
        // A failed field check aborts the load before any query runs, and m_Daten stays empty.
        MeldungsFenster.Zeigen(string.Format("Hierarchie prüfen fehlgeschlagen!"));
        return false;
      }

      // Hierarchies are only loaded when some hierarchy or skip field exists. Without reference or
      // selection fields the loop below never reaches the code that reads m_Hierarchien.
      if (oReferenzHierarchie.Count > 0 || oAuswahlHierarchie.Count > 0 || oUeberspringFelder.Count > 0)
      {
        // HoleAlleHierarchien fills m_Hierarchien, which the hierarchy branches below scan by
        // index and name, so it must run before the loop over the history records.
        if (!HoleAlleHierarchien())
        {
          MeldungsFenster.Zeigen(string.Format("Hierarchie holen fehlgeschlagen!"));
          return false;
        }
      }
      else if (m_Log != null)
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Gering, "        \t  Keine Hierarchien vorhanden.");
      
      
      
      // The neutral predicate fills placeholder {4}, which is always followed by AND in the query,
      // so the SQL stays valid when there are no fields to skip.
      string strBedingung1 = "1 = 1";
      if (oUeberspringFelder.Count > 0)
      {
        string strFeldListe = "";
        foreach (string strFeldName in oUeberspringFelder)
        {
          // Single quotes inside a field name are doubled. For example, the skip fields A and O'B
          // give the list 'A','O''B' and the condition FELD NOT IN ('A','O''B').
          if (string.IsNullOrWhiteSpace(strFeldListe))
            strFeldListe = "'" + strFeldName.Replace("'", "''") + "'";
          else strFeldListe = strFeldListe + ",'" + strFeldName.Replace("'", "''") + "'";
        }
        strBedingung1 = string.Format("FELD NOT IN ({0})", strFeldListe);
      }

      // The value is rewritten in place into its SQL form for m_DBMSHist with type String, and a
      // false result aborts the load. The query inserts it at {2} without adding quotes of its
      // own.
      string strDatenquelle = m_FormHaupt.m_TabellenInfo.DatenQuelle;
      if (!m_FormHaupt.GibSQLFeldwert(ref strDatenquelle, m_DBMSHist, "String"))
        return false;

      // Same conversion for the table name, which the query inserts at {3}.
      string strTabelle = m_FormHaupt.m_TabellenInfo.Tabelle;
      if (!m_FormHaupt.GibSQLFeldwert(ref strTabelle, m_DBMSHist, "String"))
        return false;

      string strBezeichnerFeld = m_FormHaupt.m_TabellenInfo.BezeichnerFeld;
      if (!m_FormHaupt.GibSQLFeldwert(ref strBezeichnerFeld, m_DBMSHist, "String"))
        return false;

      string strBedingung2 = "";
      // Only tables with a parent id are narrowed. The source query decides which record ids
      // belong to the current parent, and those ids then limit the history rows through
      // placeholder {5}.
      if (!string.IsNullOrWhiteSpace(m_FormHaupt.m_TabellenInfo.MutterId))
      {
        //  Die Datensaetze koennen evtl. Datensaetze enthalten die nicht zur
        //  Mutter / Zeit oder AZ achse gehoeren
        //  Es muss deshalb im Quelldatenbanksystem geprueft werden welche dazu gehoeren 

        string strMutterIdFeld = "";
        string strMutterIdWert = "";
        List<string> oIdListe = new List<string>();
        {
          strMutterIdFeld = m_FormHaupt.m_TabellenInfo.MutterIdFeld;
          if (!m_FormHaupt.GibSQLFeldwert(ref strMutterIdFeld, m_DBMSHist, "String"))
            return false;

          strMutterIdWert = m_FormHaupt.m_TabellenInfo.MutterIdWert;
          if (!m_FormHaupt.GibSQLFeldwert(ref strMutterIdWert, m_DBMSHist, "String"))
            return false;

          // The converted parent field and value are only written to the log, and only in debug
          // mode.
          if (m_fgDebug)
          {
            if (m_Log != null)
              m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Gering, string.Format("        \t  MutterIdFeld: {0}", strMutterIdFeld));
            if (m_Log != null)
              m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Gering, string.Format("        \t  MutterIdWert: {0}", strMutterIdWert));
          }


          if (m_Log != null)
            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Gering, string.Format("        \t  MutterId ersetzen"));

          //  SQL bestimmen
          string strAbfrage = m_FormHaupt.m_TabellenInfo.SQL;
          // The clause holds the placeholder ^MutterId. The code below fills it in, and the
          // finished clause then replaces ^MutterIdKlausel in the base query.
          string strMutterIdKlausel = m_FormHaupt.m_TabellenInfo.SQL_MutterIdKlausel;

          //  Bedingung bestimmen
          string strMIdWert = m_FormHaupt.m_TabellenInfo.MutterIdWert.AlsTextFuerSql();
          // The choice of how to insert the value depends on whether the parent value text is
          // blank and on the field type.
          if (!string.IsNullOrWhiteSpace(strMIdWert))
          {
            // For String and Object types the pattern also consumes any single quotes around the
            // placeholder, so ID = ^MutterId and ID = '^MutterId' both become ID = '42' for the
            // value 42, with exactly one pair of quotes.
            if (Regex.IsMatch(m_FormHaupt.m_TabellenInfo.MutterIdFeld_Typ, "String|Object", RegexOptions.IgnoreCase))
              strMutterIdKlausel = Regex.Replace
                (strMutterIdKlausel, @"'?\^MutterId'?", "'" + strMIdWert + "'");
            else
            {
              // Guid values are inserted in the form returned by SQLGuidListe. Any other type,
              // such as a number, is inserted as the raw text without quotes.
              if (m_FormHaupt.m_TabellenInfo.MutterIdFeld_Typ == "Guid")
                strMutterIdKlausel = strMutterIdKlausel.Replace("^MutterId", strMIdWert.SQLGuidListe());
              else
                strMutterIdKlausel = strMutterIdKlausel.Replace("^MutterId", strMIdWert);
            } //  if (Regex.IsMatch(m_FormHaupt.m_TabellenInfo.MutterIdFeld_Typ, "String|Object", RegexOptions.IgnoreCase))
          }
          else
          {
            // A blank value becomes NULL, and surrounding quotes are dropped too, so ID =
            // '^MutterId' turns into ID = NULL.
            strMutterIdKlausel = Regex.Replace
              (strMutterIdKlausel, @"'?\^MutterId'?", "NULL");
          }  //  if (!string.IsNullOrWhiteSpace(strMIdWert))

          // The filled-in base query becomes a derived table, and only its distinct key column is
          // read. For example, SELECT * FROM T WHERE ^MutterIdKlausel becomes SELECT DISTINCT KEY
          // FROM (SELECT * FROM T WHERE ID = '42').
          string strSQL = string.Format
            ("SELECT DISTINCT {0} FROM (", m_FormHaupt.m_TabellenInfo.SchluesselFeld) +
            strAbfrage.Replace("^MutterIdKlausel", strMutterIdKlausel) + ")";

          // This query runs on the source connection m_FormHaupt.m_DB, not on the history
          // connection. On failure the reader is closed before returning, so the shared handle can
          // be used again.
          if (!m_FormHaupt.m_DB.SQLAbfrage(strSQL))
          {
            if (m_FormHaupt.m_DB.Reader != null && !m_FormHaupt.m_DB.Reader.IsClosed)
              m_FormHaupt.m_DB.Reader.Close();
            return false;
          }
          //////////////////////////////////
          //  Daten henkeln               //
          //////////////////////////////////
          if (m_FormHaupt.m_DB.Reader.HasRows)
          {
            // Only the first column is read, as trimmed text, one id per row.
            while (m_FormHaupt.m_DB.Reader.Read())
              oIdListe.Add(m_FormHaupt.m_DB.Reader[0].ToString().Trim());
          }

          //  Datenbankreader schließen
          if (m_FormHaupt.m_DB.Reader != null && !m_FormHaupt.m_DB.Reader.IsClosed)
            m_FormHaupt.m_DB.Reader.Close();

          // Each id is quoted with inner quotes doubled. For example, ids 7 and 9 give AND
          // ID_DATENSATZ IN ('7','9'), which is appended to every part of the main query through
          // {5}.
          if (oIdListe.Count > 0)
          {
            foreach (string strId in oIdListe)
            {
              if (string.IsNullOrWhiteSpace(strBedingung2))
                strBedingung2 = "'" + strId.Replace("'", "''") + "'";
              else strBedingung2 = strBedingung2 + ",'" + strId.Replace("'", "''") + "'";
            }
            strBedingung2 = "AND ID_DATENSATZ IN (" + strBedingung2 + ")";
          }
          else
          {
            // No matching ids means nothing to show. The method reports success with m_Daten left
            // empty, which was cleared at the start.
            MeldungsFenster.Zeigen(string.Format("Keine Daten vorhanden!"));
            return true;
          }

        }
      }

      // The parts are joined with UNION. Record-level actions (deletions, archive deletions,
      // restorations, and inserts marked by the field ID_GUID) return NULL for FELD, FELD_ALIAS
      // and WERT. For inserts, date and time are the minimum over the whole transaction.
      // Field-level updates come from the history table {1}. Insert and initialisation values are
      // taken only for fields and records that also have an update. The skip filter {4} applies
      // only to those field-level parts. The rows come back oldest first.
      string strSQL1 = string.Format(@"
SELECT DISTINCT
  ID_UDV_TABELLE,
  ID_DATENSATZ,
  BEZEICHNER_DATENSATZ,
  NULL AS FELD,
  NULL AS FELD_ALIAS,
  NULL AS WERT,
  AKTION,
  ART,
  DATUM,
  UHRZEIT,
  BENUTZER,
  ID_TRANSAKTION
FROM
  {0}
WHERE
  DATENQUELLE = {2}
  AND TABELLE = {3}
  AND AKTION = 'Löschung'
  {5}

UNION

SELECT DISTINCT
  ID_UDV_TABELLE,
  ID_DATENSATZ,
  BEZEICHNER_DATENSATZ,
  NULL AS FELD,
  NULL AS FELD_ALIAS,
  NULL AS WERT,
  AKTION,
  ART,
  DATUM,
  UHRZEIT,
  BENUTZER,
  ID_TRANSAKTION
FROM
  {0}
WHERE
  DATENQUELLE = {2}
  AND TABELLE = {3}
  AND AKTION = 'Löschung (Archiv)'
  {5}

UNION

SELECT DISTINCT
  ID_UDV_TABELLE,
  ID_DATENSATZ,
  BEZEICHNER_DATENSATZ,
  NULL AS FELD,
  NULL AS FELD_ALIAS,
  NULL AS WERT,
  AKTION,
  ART,
  DATUM,
  UHRZEIT,
  BENUTZER,
  ID_TRANSAKTION
FROM
  {1}
WHERE
  DATENQUELLE = {2}
  AND TABELLE = {3}
  AND AKTION = 'Löschung (Archiv)'
  {5}

UNION

SELECT DISTINCT
  ID_UDV_TABELLE,
  ID_DATENSATZ,
  BEZEICHNER_DATENSATZ,
  NULL AS FELD,
  NULL AS FELD_ALIAS,
  NULL AS WERT,
  AKTION,
  ART,
  DATUM,
  UHRZEIT,
  BENUTZER,
  ID_TRANSAKTION
FROM
  {0}
WHERE
  DATENQUELLE = {2}
  AND TABELLE = {3}
  AND AKTION = 'Wiederherstellung'
  {5}

UNION

SELECT DISTINCT
  ID_UDV_TABELLE,
  ID_DATENSATZ,
  BEZEICHNER_DATENSATZ,
  NULL AS FELD,
  NULL AS FELD_ALIAS,
  NULL AS WERT,
  AKTION,
  ART,
  DATUM,
  UHRZEIT,
  BENUTZER,
  ID_TRANSAKTION
FROM
  {1}
WHERE
  DATENQUELLE = {2}
  AND TABELLE = {3}
  AND AKTION = 'Wiederherstellung'
  {5}

UNION

SELECT DISTINCT
  h1.ID_UDV_TABELLE,
  h1.ID_DATENSATZ,
  h1.BEZEICHNER_DATENSATZ,
  NULL AS FELD,
  NULL AS FELD_ALIAS,
  NULL AS WERT,
  h1.AKTION,
  h1.ART,
  (SELECT MIN(h2.DATUM) FROM {1} h2 WHERE h2.ID_TRANSAKTION = h1.ID_TRANSAKTION) AS DATUM,
  (SELECT MIN(h2.UHRZEIT) FROM {1} h2 WHERE h2.ID_TRANSAKTION = h1.ID_TRANSAKTION) AS UHRZEIT,
  h1.BENUTZER,
  h1.ID_TRANSAKTION
FROM
  {1} h1
WHERE
  h1.DATENQUELLE = {2}
  AND h1.TABELLE = {3}
  AND h1.FELD = 'ID_GUID'
  AND h1.AKTION = 'Einfügen'
  {5}

UNION

SELECT DISTINCT
  h1.ID_UDV_TABELLE,
  h1.ID_DATENSATZ,
  h1.BEZEICHNER_DATENSATZ,
  NULL AS FELD,
  NULL AS FELD_ALIAS,
  NULL AS WERT,
  h1.AKTION,
  h1.ART,
  (SELECT MIN(h2.DATUM) FROM {0} h2 WHERE h2.ID_TRANSAKTION = h1.ID_TRANSAKTION) AS DATUM,
  (SELECT MIN(h2.UHRZEIT) FROM {0} h2 WHERE h2.ID_TRANSAKTION = h1.ID_TRANSAKTION) AS UHRZEIT,
  h1.BENUTZER,
  h1.ID_TRANSAKTION
FROM
  {0} h1
WHERE
  h1.DATENQUELLE = {2}
  AND h1.TABELLE = {3}
  AND h1.FELD = 'ID_GUID'
  AND h1.AKTION = 'Einfügen'
  {5}

UNION

SELECT DISTINCT
  ID_UDV_TABELLE,
  ID_DATENSATZ,
  BEZEICHNER_DATENSATZ,
  FELD,
  FELD_ALIAS,
  WERT,
  AKTION,
  ART,
  DATUM,
  UHRZEIT,
  BENUTZER,
  ID_TRANSAKTION
FROM
  {1}
WHERE
  {4}
  AND DATENQUELLE = {2}
  AND TABELLE = {3}
  AND AKTION = 'Aktualisierung'
  {5}

UNION

SELECT DISTINCT
  h1.ID_UDV_TABELLE,
  h1.ID_DATENSATZ,
  h1.BEZEICHNER_DATENSATZ,
  h1.FELD,
  h1.FELD_ALIAS,
  h1.WERT,
  h1.AKTION,
  h1.ART,
  h1.DATUM,
  h1.UHRZEIT,
  h1.BENUTZER,
  h1.ID_TRANSAKTION
FROM
  {1} h1
WHERE
  {4}
  AND h1.DATENQUELLE = {2}
  AND h1.TABELLE = {3}
  AND h1.AKTION = 'Einfügen'
  AND h1.FELD IN
  (
  SELECT DISTINCT FELD FROM {1} WHERE DATENQUELLE = {2} AND TABELLE = {3} AND AKTION = 'Aktualisierung'
  )
  AND h1.ID_DATENSATZ IN
  (
  SELECT
    h2.ID_DATENSATZ
  FROM
    {1} h2
  WHERE
    h2.DATENQUELLE = {2}
    AND h2.TABELLE = {3}
    AND h2.FELD = h1.FELD
    AND h2.AKTION = 'Aktualisierung'
  )
  {5}

UNION

SELECT DISTINCT
  h1.ID_UDV_TABELLE,
  h1.ID_DATENSATZ,
  h1.BEZEICHNER_DATENSATZ,
  h1.FELD,
  h1.FELD_ALIAS,
  h1.WERT,
  h1.AKTION,
  h1.ART,
  h1.DATUM,
  h1.UHRZEIT,
  h1.BENUTZER,
  h1.ID_TRANSAKTION
FROM
  {1} h1
WHERE
  {4}
  AND h1.DATENQUELLE = {2}
  AND h1.TABELLE = {3}
  AND h1.AKTION = 'Initialisierung'
  AND h1.FELD IN
  (
  SELECT DISTINCT FELD FROM {1} WHERE DATENQUELLE = {2} AND TABELLE = {3} AND AKTION = 'Aktualisierung'
  )
  AND h1.ID_DATENSATZ IN
  (
  SELECT
    h2.ID_DATENSATZ
  FROM
    {1} h2
  WHERE
    h2.DATENQUELLE = {2}
    AND h2.TABELLE = {3}
    AND h2.FELD = h1.FELD
    AND h2.AKTION = 'Aktualisierung'
  )
  {5}

ORDER BY
  DATUM,
  UHRZEIT",
        m_FormHaupt.m_TabellenInfo.Tabelle_Archivierung,
        m_FormHaupt.m_TabellenInfo.Tabelle_Historisierung,
        strDatenquelle,
        strTabelle,
        strBedingung1,
        strBedingung2);

      //  SQLite
      if (m_DBMSHist == DBMS.SQLServer)
      {
        // Backtick quoting becomes double quotes for SQL Server, Postgres and SQLite. Any other
        // DBMS gets the text unchanged.
        strSQL1 = strSQL1.Replace("`", "\"");
      }
      else if (m_DBMSHist == DBMS.Postgres || m_DBMSHist == DBMS.SQLite)
      {
        strSQL1 = strSQL1.Replace("`", "\"");
      }
      //  SQLite

      if (m_fgDebug)
        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Gering, string.Format("        \t  SQL:\r\n\r\n{0}\r\n", strSQL1));

      // The main query runs on the history connection m_DBHist, and on failure its reader is
      // closed before returning.
      if (!m_DBHist.SQLAbfrage(strSQL1))
      {
        if (m_DBHist.Reader != null && !m_DBHist.Reader.IsClosed)
          m_DBHist.Reader.Close();
        return false;
      }
      //////////////////////////////////
      //  Daten henkeln               //
      //////////////////////////////////
      List<FormHaupt.DatensatzHist> oDaten = new List<FormHaupt.DatensatzHist>();
      if (m_DBHist.Reader.HasRows)
      {
        while (m_DBHist.Reader.Read())
        {
          FormHaupt.DatensatzHist oDatensatz = new FormHaupt.DatensatzHist();

          // Data source and table are copied in their raw form from m_TabellenInfo, not in the SQL
          // form built above.
          oDatensatz.m_Datenquelle = m_FormHaupt.m_TabellenInfo.DatenQuelle;      //  Ist nicht aus datenbank
          oDatensatz.m_Tabelle = m_FormHaupt.m_TabellenInfo.Tabelle;              //  Ist nicht aus datenbank

          oDatensatz.m_UDVTabId = m_DBHist.Reader["ID_UDV_TABELLE"].ToString().Trim();
          oDatensatz.m_DatensatzId = m_DBHist.Reader["ID_DATENSATZ"].ToString().Trim();
          oDatensatz.m_DatensatzBezeichner = m_DBHist.Reader["BEZEICHNER_DATENSATZ"].ToString().Trim();
          oDatensatz.m_Feld = m_DBHist.Reader["FELD"].ToString().Trim();
          oDatensatz.m_FeldAlias = m_DBHist.Reader["FELD_ALIAS"].ToString().Trim();
          // WERT serves as both the key and the display value. Reference fields may later rewrite
          // both through HoleReferenzWert. Hierarchy fields get m_Wert replaced by the joined
          // chain further down.
          oDatensatz.m_Schluessel = m_DBHist.Reader["WERT"].ToString().Trim();
          oDatensatz.m_Wert = oDatensatz.m_Schluessel;
          oDatensatz.m_Aktion = m_DBHist.Reader["AKTION"].ToString().Trim();
          oDatensatz.m_Art = m_DBHist.Reader["ART"].ToString().Trim();

          //  Achtung: Historisierung_Sicherung und Historisierung haben hier ein abweichendes Format
          //  denn hier wird am Anfang die Quelldaten geholt!
          DateTime oDatum = Convert.ToDateTime(m_DBHist.Reader["DATUM"].ToString().Trim());
          // The date text is parsed with Convert.ToDateTime, so an empty or unparsable DATUM
          // throws a FormatException that this method does not catch. The result is stored as
          // dd.MM.yyyy, the form that the TO_DATE masks in the sub-field queries below expect.
          oDatensatz.m_Datum = oDatum.ToString("dd.MM.yyyy");
          oDatensatz.m_Uhrzeit = m_DBHist.Reader["UHRZEIT"].ToString().Trim();

          oDatensatz.m_Benutzer = m_DBHist.Reader["BENUTZER"].ToString().Trim();
          oDatensatz.m_IdTransaktion = m_DBHist.Reader["ID_TRANSAKTION"].ToString().Trim();
          oDatensatz.m_Bezeichner = oDatensatz.m_DatensatzBezeichner;

          // Records are collected in a local list first, so m_Daten is only filled once every
          // record has been processed without error.
          oDaten.Add(oDatensatz);
        }
      }
      //  Datenbankreader schließen
      if (m_DBHist.Reader != null && !m_DBHist.Reader.IsClosed)
        m_DBHist.Reader.Close();

      //  Hierarchien
      List<FormHaupt.DatensatzHist> oDaten1 = new List<FormHaupt.DatensatzHist>();
      // Each record is logged, then classified by action and field. Hierarchy records are also
      // collected in oDaten1 for the separator step.
      foreach (FormHaupt.DatensatzHist oDS in oDaten)
      {
        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Gering, string.Format("        \t  {0} {1} {2} {3}", oDS.m_Aktion, oDS.m_Feld, oDS.m_Wert, oDS.m_DatensatzBezeichner));

        // m_Feld is empty for record-level rows. The code below checks oFI for null before every
        // use.
        FeldInfo oFI = (FeldInfo)m_FormHaupt.m_MapFeldInfo[oDS.m_Feld];

        // An insert without a field can only come from the ID_GUID marker parts of the query,
        // whose FELD is NULL, so it marks a whole inserted record.
        if (oDS.m_Aktion == "Einfügen" && string.IsNullOrWhiteSpace(oDS.m_Feld))
        {
          oDS.m_fgEingefuegterDatensatz = true;
        }
        else if ((oDS.m_Aktion == "Einfügen" || oDS.m_Aktion == "Aktualisierung" || oDS.m_Aktion == "Initialisierung")
          && !string.IsNullOrWhiteSpace(oDS.m_Feld))
        {
          // A reference-hierarchy field stores a key. Each level of its hierarchy is then resolved
          // by running that level's SQL with the key.
          if (oReferenzHierarchie.Contains(oDS.m_Feld))
          {
            //  Hierarchieanzeige
            oDS.m_fgReferenzHierarchie = true;

            //  Datensätze die geaendert wurden und eine Hierarchie beeinflussen
            oDaten1.Add(oDS);

            //  Hierarchistufen bestimmen, die zu Felfer gehoeren
            //  Gehört zu Hierarchie
            int iAnfang = -1;
            // The search relies on m_Hierarchien keeping entries of one hierarchy name next to
            // each other. For the entries [A ref X, A, A, B] and field X, iAnfang is 0 and the
            // name change at index 3 sets iEnde to 2. A match in the last group runs to Count - 1.
            int iEnde = -1;
            if (m_Hierarchien.Count > 0)
            {
              for (int i = 0; i < m_Hierarchien.Count; i++)
              {
                if (iAnfang < 0 && m_Hierarchien[i].m_ReferenzFeld == oDS.m_Feld)
                  iAnfang = i;

                if (iAnfang > -1 && i > iAnfang && m_Hierarchien[i].m_Name != m_Hierarchien[i - 1].m_Name)
                {
                  iEnde = i - 1;
                  break;
                }
              }  //  for (int i = 0; i < m_Hierarchien.Count; i++)

              //  letzte Hierarchie mitnehmen
              if (iAnfang > -1 && iEnde == -1)
                iEnde = m_Hierarchien.Count - 1;
            } //  if (m_Hierarchien.Count > 0)

            //  Anzeigewert bestimmen
            if (iAnfang > -1 && iEnde > -1 && iEnde >= iAnfang)
            {
              // One query runs per level. Only the first column of the first row is kept, so a
              // level that returns no row adds no entry, and the chain can be shorter than the
              // level range.
              for (int i = iAnfang; i <= iEnde; i++)
              {
                string strSchluessel = oDS.m_Schluessel;
                // A blank key for a non-String field becomes the literal NULL. String fields keep
                // the empty value.
                if (string.IsNullOrWhiteSpace(strSchluessel) && oFI != null && oFI.FeldTyp != "String")
                  strSchluessel = "NULL";

                // Quotes in the key are doubled before it replaces ^Referenzwert in the level's
                // SQL.
                string strSQLH1 = m_Hierarchien[i].m_SQL.Replace("^Referenzwert", strSchluessel?.Replace("'", "''"));

                // Level queries run on m_DB. A failure is logged with the SQL at Fehler level and
                // aborts the whole load.
                if (!m_DB.SQLAbfrage(strSQLH1))
                {
                  if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                    m_DB.Reader.Close();

                  if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler im Auswahl SQL! SQL:\r\n\r\n{0}\r\n", strSQLH1));
                  return false;
                }
                //////////////////////////////////
                //  Daten henkeln               //
                //////////////////////////////////
                if (m_DB.Reader.HasRows)
                {
                  if (m_DB.Reader.Read())
                  {
                    // The alias comes from the level's own field info and is left unset when that
                    // field has none. Entries made here do not set m_FeldName.
                    FeldInfo oFIHier = (FeldInfo)m_FormHaupt.m_MapFeldInfo[m_Hierarchien[i].m_FeldName];

                    FormHaupt.HierarchieEintrag oHE = new FormHaupt.HierarchieEintrag();
                    oHE.m_FeldWert = m_DB.Reader[0].ToString().Trim();
                    if (oFIHier != null)
                      oHE.m_FeldAlias = oFIHier.FeldAlias;

                    oDS.m_HierarchieEintraege.Add(oHE);
                  }
                }

                //  Datenbankreader schließen
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                  m_DB.Reader.Close();
              } //  for (int i = iAnfang; i <= iEnde; i++)
            } //  if (iAnfang > -1 && iEnde > -1)
            else
            {
              // No matching level range leaves the record with an empty chain. It is still in
              // oDaten1, so its value and alias stay as read from the history.
              if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, string.Format("        \t  Hierarchiewerte bestimmen fehlerhaft!"));
            } //  if (iAnfang > -1 && iEnde > -1)
            //  Hierarchie-Wert bestimmen (Ende)
          } // if (oReferenzHierarchie.Contains(oDS.m_Feld))
          else if (oAuswahlHierarchie.Contains(oDS.m_Feld))
          {
            //  Hierarchieanzeige
            oDS.m_fgAuswahlHierarchie = true;

            //  Datensätze die geaendert wurden und eine Hierarchie beeinflussen
            oDaten1.Add(oDS);

            //  Hierarchistufen bestimmen, die zu Felfer gehoeren
            //  Gehört zu Hierarchie
            int iAnfang = -1;
            // Selection hierarchies start from the level whose own field matches, not the
            // reference field.
            int iEnde = -1;
            if (m_Hierarchien.Count > 0)
            {
              for (int i = 0; i < m_Hierarchien.Count; i++)
              {
                // Unlike the reference search, iAnfang moves to every later match reached before
                // the loop breaks at the next change of hierarchy name.
                if (m_Hierarchien[i].m_FeldName == oDS.m_Feld)
                  iAnfang = i;

                if (iAnfang > -1 && i > iAnfang && m_Hierarchien[i].m_Name != m_Hierarchien[i - 1].m_Name)
                {
                  iEnde = i - 1;
                  break;
                }
              }  //  for (int i = 0; i < m_Hierarchien.Count; i++)

              //  letzte Hierarchie mitnehmen
              if (iAnfang > -1 && iEnde == -1)
                iEnde = m_Hierarchien.Count - 1;
            } //  if (m_Hierarchien.Count > 0)

            //  Anzeigewert bestimmen
            if (iAnfang > -1 && iEnde > -1 && iEnde >= iAnfang)
            {
              // The first chain entry is the record's own value and field. Deeper levels are
              // looked up in the history, because the data record only carries the starting field.
              FormHaupt.HierarchieEintrag oHE = new FormHaupt.HierarchieEintrag();
              oHE.m_FeldWert = oDS.m_Wert;
              oHE.m_FeldName = oDS.m_Feld;
              if (oFI != null)
                oHE.m_FeldAlias = oFI.FeldAlias;
              oDS.m_HierarchieEintraege.Add(oHE);

              // Only the levels after the starting one are visited, so the chain goes from the
              // selected level downwards.
              for (int i = iAnfang + 1; i <= iEnde; i++)
              {
                //  Es wird nur in die untere Hierarchiestufen gewechselt
                //  DS ist die Auswahlhierarchie

                //  Den Wert des Untergeordneten Felder muss im Historisierung Datensatz gefunden werden
                //  Der Daten-Datensatz ist nur fuer das Ausgangsfeld
                string strFeldName = m_Hierarchien[i].m_FeldName;
                // Each match value is converted to its SQL form. A failed conversion aborts the
                // whole load.
                if (!m_FormHaupt.GibSQLFeldwert(ref strFeldName, m_DBMSHist, "String"))
                  return false;

                string strAktion = oDS.m_Aktion;
                if (!m_FormHaupt.GibSQLFeldwert(ref strAktion, m_DBMSHist, "String"))
                  return false;

                string strBenutzer = oDS.m_Benutzer;
                if (!m_FormHaupt.GibSQLFeldwert(ref strBenutzer, m_DBMSHist, "String"))
                  return false;

                // m_Datum already has the dd.MM.yyyy form written above, which matches the TO_DATE
                // mask in the query.
                string strDatum = oDS.m_Datum;
                if (!m_FormHaupt.GibSQLFeldwert(ref strDatum, m_DBMSHist, "String"))
                  return false;

                string strUhrzeit = oDS.m_Uhrzeit;
                if (!m_FormHaupt.GibSQLFeldwert(ref strUhrzeit, m_DBMSHist, "String"))
                  return false;

                string strDatensatzId = oDS.m_DatensatzId;
                if (!m_FormHaupt.GibSQLFeldwert(ref strDatensatzId, m_DBMSHist, "String"))
                  return false;

                // The query finds history rows of the same record, sub-field, action and user at
                // or after the parent change's date and time, oldest first. The first row is
                // therefore the nearest later value. strSQL1 is reused here because the main query
                // has already been read.
                strSQL1 = string.Format(@"
SELECT
  `WERT`,
  `AKTION`,
  `ART`,
  `DATUM`,
  `UHRZEIT`,
  `BENUTZER`,
  `BEMERKUNGEN`
FROM
  {0}
WHERE
  `DATENQUELLE` = {1}
  AND `TABELLE` = {2}
  AND `ID_DATENSATZ` = {3}
  AND `FELD` = {4}
  AND `AKTION` = {5}
  AND `BENUTZER` = {6}
  AND (`DATUM` > TO_DATE({7}, 'DD.MM.YYYY')
    OR (`DATUM` = TO_DATE({7}, 'DD.MM.YYYY') AND `UHRZEIT` >= {8}))
ORDER BY
  `DATUM`,
  `UHRZEIT`",
               m_FormHaupt.m_TabellenInfo.Tabelle_Historisierung, strDatenquelle, strTabelle, strDatensatzId,
               strFeldName, strAktion, strBenutzer, strDatum, strUhrzeit);

                //  SQLite
                if (m_DBMSHist == DBMS.SQLServer)
                {
                  // Same backtick conversion as for the main query.
                  strSQL1 = strSQL1.Replace("`", "\"");
                }
                else if (m_DBMSHist == DBMS.Postgres || m_DBMSHist == DBMS.SQLite)
                {
                  strSQL1 = strSQL1.Replace("`", "\"");
                }
                //  SQLite

                if (!m_DBHist.SQLAbfrage(strSQL1))
                {
                  if (m_DBHist.Reader != null && !m_DBHist.Reader.IsClosed)
                    m_DBHist.Reader.Close();

                  return false;
                }

                // With no rows, the lookup is retried with the converted field name in upper case.
                // For example, 'Ort' becomes 'ORT', with the quotes kept because they came from
                // the conversion above.
                if (!m_DBHist.Reader.HasRows)
                {
                  if (m_DBHist.Reader != null && !m_DBHist.Reader.IsClosed)
                    m_DBHist.Reader.Close();

                  strSQL1 = string.Format(@"
SELECT
  `WERT`,
  `AKTION`,
  `ART`,
  `DATUM`,
  `UHRZEIT`,
  `BENUTZER`,
  `BEMERKUNGEN`
FROM
  {0}
WHERE
  `DATENQUELLE` = {1}
  AND `TABELLE` = {2}
  AND `ID_DATENSATZ` = {3}
  AND `FELD` = {4}
  AND `AKTION` = {5}
  AND `BENUTZER` = {6}
  AND (`DATUM` > TO_DATE({7}, 'DD.MM.YYYY')
    OR (`DATUM` = TO_DATE({7}, 'DD.MM.YYYY') AND `UHRZEIT` >= {8}))
ORDER BY
  `DATUM`,
  `UHRZEIT`",
                    m_FormHaupt.m_TabellenInfo.Tabelle_Historisierung, strDatenquelle, strTabelle, strDatensatzId,
                    strFeldName.ToUpper(), strAktion, strBenutzer, strDatum, strUhrzeit);

                  //  SQLite
                  if (m_DBMSHist == DBMS.SQLServer)
                  {
                    strSQL1 = strSQL1.Replace("`", "\"");
                  }
                  else if (m_DBMSHist == DBMS.Postgres || m_DBMSHist == DBMS.SQLite)
                  {
                    strSQL1 = strSQL1.Replace("`", "\"");
                  }
                  //  SQLite

                  if (m_fgDebug)
                    if (m_Log != null)
                      m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Gering, string.Format("        \t  SQL: {0}", strSQL1));

                  // The retry is only logged in debug mode, and a failure closes the reader and
                  // aborts the load.
                  if (!m_DBHist.SQLAbfrage(strSQL1))
                  {
                    if (m_DBHist.Reader != null && !m_DBHist.Reader.IsClosed)
                      m_DBHist.Reader.Close();

                    return false;
                  }
                }

                //////////////////////////////////
                //  Daten henkeln               //
                //////////////////////////////////
                if (m_DBHist.Reader.HasRows)
                {
                  // Only the earliest matching WERT is used. When neither query finds a row, the
                  // level is left out of the chain.
                  if (m_DBHist.Reader.Read())
                  {
                    FormHaupt.HierarchieEintrag oHE1 = new FormHaupt.HierarchieEintrag();
                    oHE1.m_FeldWert = m_DBHist.Reader[0].ToString().Trim();
                    oHE1.m_FeldName = m_Hierarchien[i].m_FeldName;
                    // Unlike the reference branch, this entry also records the field name of its
                    // level.
                    FeldInfo oFIHier = (FeldInfo)m_FormHaupt.m_MapFeldInfo[m_Hierarchien[i].m_FeldName];
                    if (oFIHier != null)
                      oHE1.m_FeldAlias = oFIHier.FeldAlias;

                    oDS.m_HierarchieEintraege.Add(oHE1);
                  }
                }

                //  Datenbankreader schließen
                if (m_DBHist.Reader != null && !m_DBHist.Reader.IsClosed)
                  m_DBHist.Reader.Close();
              } //  for (int i = iAnfang + 1; i <= iEnde; i++)
            } //  if (iAnfang > -1 && iEnde > -1)
            else
            {
              // Logged at Mittel level. The record keeps its own value and stays in oDaten1
              // without a chain.
              if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, string.Format("        \t  Hierarchiewerte bestimmen fehlerhaft!"));
            } //  if (iAnfang > -1 && iEnde > -1)
            //  Hierarchie-Wert bestimmen (Ende)
          } //  else if (oAuswahlHierarchie.Contains(oDS.m_Feld))
          else
          {
            //////////////////////////////////////////////////
            //  Einzeldatensatz anzeigen                    //
            //  (Anzeige von Daten-Details)                 //
            //////////////////////////////////////////////////
            //  Aenderungsdetail anzeigen
            oDS.m_fgWertAenderung = true;

            //  Schlüsselwert für Referenzfelder bestimmen
            if (oFI != null)
            {
              // Only fields with a reference SQL are resolved. HoleReferenzWert rewrites
              // m_Schluessel and m_Wert through ref, and its failure aborts the whole load.
              if (!string.IsNullOrWhiteSpace(oFI.Referenz_SQL))
              {
                if (!HoleReferenzWert(oFI, ref oDS.m_Schluessel, ref oDS.m_Wert))
                {
                  MeldungsFenster.Zeigen(string.Format("Referenzwert konnte nicht ermittelt werden!"));
                  return false;
                }
                if (m_Log != null)
                  m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Gering, string.Format("        \t  Schluessel: {0}", oDS.m_Schluessel));
                if (m_Log != null)
                  m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Gering, string.Format("        \t  Wert: {0}", oDS.m_Wert));
              } //  if (!string.IsNullOrWhiteSpace(oFI.Referenz_SQL)) 
            } //  if (oFI != null) 
          } //  else
        } //   else if ((oDS.m_Aktion == "Einfügen" || oDS.m_Aktion == "Aktualisierung" || oDS.m_Aktion == "Initialisierung") && ...)
        else if (oDS.m_Aktion == "Löschung")
        {
          // A plain deletion comes only from the archive-table part of the query.
          oDS.m_fgGeloeschterDatensatz = true;
        }
        else if (oDS.m_Aktion == "Löschung (Archiv)" || oDS.m_Aktion == "Wiederherstellung")
        {
          // Archive deletions and restorations come from both tables and are flagged alike.
          oDS.m_fgArchivierteDaten = true;
        } //  else if (oDS.m_Aktion == "Löschung (Archiv)" || oDS.m_Aktion == "Wiederherstellung")
        else
        {
          // Any action not handled above aborts the whole load, and m_Daten stays empty.
          MeldungsFenster.Zeigen(string.Format("Unbekannte Aktion!"));
          return false;
        } //  else
      } //  foreach (FormHaupt.DatensatzHist oDS in oDaten)

      // The separator is only chosen when hierarchy records exist. Otherwise m_Trenner is left as
      // it is.
      if (oDaten1.Count > 0)
      {
        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Gering, string.Format("        \t  Angezeigte Werte / Aliase mit Trenner ermitteln"));

        //  Trennzeichen ermitteln
        for (int i = 0; i < m_AlleTrenner.Length; i++)
        {
          // The first candidate in m_AlleTrenner wins if it appears in no value and no alias of
          // any chain entry. For example, with candidates | and / and a value containing |, the
          // separator becomes /.
          bool fgEnthalten = false;
          foreach (FormHaupt.DatensatzHist oDS in oDaten1)
          {
            foreach (FormHaupt.HierarchieEintrag oHE in oDS.m_HierarchieEintraege)
            {
              if (oHE.m_FeldWert.Contains(m_AlleTrenner[i]))
              {
                fgEnthalten = true;
                break;
              }
            }
            if (!fgEnthalten)
            {
              foreach (FormHaupt.HierarchieEintrag oHE in oDS.m_HierarchieEintraege)
              {
                if (oHE.m_FeldAlias.Contains(m_AlleTrenner[i]))
                {
                  fgEnthalten = true;
                  break;
                }
              }
            } // if (!fgEnthalten)
            // One match is enough to reject the candidate, so the scan over the remaining records
            // stops.
            if (fgEnthalten)
              break;
          } //  foreach (FormHaupt.DatensatzHist oDS in oDaten1)

          if (!fgEnthalten)
          {
            m_Trenner = m_AlleTrenner[i].ToString();
            break;
          } // if (!fgEnthalten)
        }  //  for (int i = 0; i < m_AlleTrenner.Length; i++)

        // A blank separator is logged as an error and the load returns false.
        if (string.IsNullOrWhiteSpace(m_Trenner))
        {
          if (m_Log != null)
            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Es konnte kein Trenner fuer die Hierarchie ermittelt werden!"));
          return false;
        } // if (string.IsNullOrWhiteSpace(m_Trenner))

        // Values and aliases are joined in chain order with the separator between spaces. For
        // example, entries Germany and Berlin with / give Germany / Berlin. Records with an empty
        // chain keep the value and alias read from the database.
        foreach (FormHaupt.DatensatzHist oDS in oDaten1)
        {
          if (oDS.m_HierarchieEintraege.Count > 0)
            oDS.m_Wert = oDS.m_HierarchieEintraege[0].m_FeldWert;
          if (oDS.m_HierarchieEintraege.Count > 1)
          {
            for (int i = 1; i < oDS.m_HierarchieEintraege.Count; i++)
              oDS.m_Wert = oDS.m_Wert + " " + m_Trenner + " " + oDS.m_HierarchieEintraege[i].m_FeldWert;
          }

          if (oDS.m_HierarchieEintraege.Count > 0)
            oDS.m_FeldAlias = oDS.m_HierarchieEintraege[0].m_FeldAlias;
          if (oDS.m_HierarchieEintraege.Count > 1)
          {
            for (int i = 1; i < oDS.m_HierarchieEintraege.Count; i++)
              oDS.m_FeldAlias = oDS.m_FeldAlias + " " + m_Trenner + " " + oDS.m_HierarchieEintraege[i].m_FeldAlias;
          }
        } //  foreach (FormHaupt.DatensatzHist oDS in oDaten1)
      } //  if (oDaten1.Count > 0)

      //  Daten einordnen
      for (int i = oDaten.Count - 1; i >= 0; i--)
        m_Daten.Add(oDaten[i]);

      // m_Daten now holds the records newest first, because the loop above copied the query's
      // ascending date and time order in reverse.
      if (m_Log != null)
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Gering, "   ENDE:\t- HOLE ALLE DATEN -");
      if (m_Log != null)
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Gering, "  ------\t-------------------");

      // Success, with m_Daten holding every record of the query, each classified and, where it
      // applies, enriched.
      return true;
    } //  private bool HoleAlleDaten()
  } //  public partial class Historisierung_Sicherung
} //  namespace QuataNia
