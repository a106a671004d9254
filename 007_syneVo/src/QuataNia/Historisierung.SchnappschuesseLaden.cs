/*
 * Loads the snapshots of the table described by m_FormHaupt.m_TabellenInfo from the history
 * database into m_Schnappschuesse, and loads each snapshot's field rows when they are needed. For
 * a daughter table, the record ids linked to the current mother are collected first and turned
 * into grouped IN conditions. The snapshot headers are then read newest first and one entry per
 * record is kept. A display label is then resolved through a configured SQL text or through the
 * table's label field. HoleDatenSchnappschuss fills a snapshot's field list only while it is
 * empty, and HoleDatenSchnappschuesse_alt loads all field lists at once. The methods share
 * m_DBHist and its Reader, closing one query's reader before the next query is issued.
 */
using System;
using System.Data.SQLite;
using System.Windows.Forms;
using SYVELIO;
using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;
using Word = Microsoft.Office.Interop.Word;
using cvBRIDETEC;

namespace QuataNia
{
    #region public class Historisierung

    /// <summary>
    /// Diese Klasse bietet die Methoden, um mit dem Schnappschuss zu arbeiten!
    /// </summary>
    public partial class Historisierung
    {
        #region private Methoden

        /// <summary>
        /// Maskiert einfache Anführungszeichen eines Textwertes für die Verwendung
        /// innerhalb eines SQL-Textliterals.
        /// </summary>
        /// <param name="wert">Textwert.</param>
        /// <returns>Maskierter Textwert.</returns>
        private static string MaskiereSQLWert(string wert)
        {
            // Doubling each single quote keeps the value inside a '...' literal, so it's becomes
            // it''s. Null passes through as null, and string.Format then renders it as empty text
            // between the quotes.
            return wert == null ? null : wert.Replace("'", "''");
        }

        /// <summary>
        /// Holt die Daten aller bzw. bestimmter Schnappschüsse einer Tabelle aus
        /// der Historisierung-Datenbank.
        /// </summary>
        /// <returns>[true] wenn fehlerfrei.</returns>
        private bool HoleDatenSchnappschuesse()
        {
            // The START line and separator frame the log output. The matching ENDE lines are
            // written only on the full path, so early returns leave the block open in the log.
            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("  ------\t------------------------------"));

            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("  START:\t- HOLE DATEN SCHNAPPSCHUESSE -"));

            // The list is cleared before anything else. Every early return therefore leaves it
            // empty or partly filled, and snapshots from a previous table never remain in it.
            if (this.m_Schnappschuesse != null)
                this.m_Schnappschuesse.Clear();
            else
                this.m_Schnappschuesse = new List<SchnappschussDaten>();

            // The converted values are placed into the SQL without quotes, so they rely on
            // GibSQLFeldwert bringing them into literal form for m_DBMSHist. A false result aborts
            // the load before any query runs.
            string datenquelle = this.m_FormHaupt.m_TabellenInfo.DatenQuelle;

            if (!this.m_FormHaupt.GibSQLFeldwert(ref datenquelle, this.m_DBMSHist, "String"))
                return false;

            string id_bridetec_tabelle = this.m_FormHaupt.m_TabellenInfo.Id;

            if (!this.m_FormHaupt.GibSQLFeldwert(ref id_bridetec_tabelle, this.m_DBMSHist, "String"))
                return false;

            // The label field is only needed when no DatensatzAnzeigeSQL is set, but it is
            // converted here, so a conversion failure stops the method before any query.
            string bezeichnerFeld = this.m_FormHaupt.m_TabellenInfo.BezeichnerFeld;

            if (!this.m_FormHaupt.GibSQLFeldwert(ref bezeichnerFeld, this.m_DBMSHist, "String"))
                return false;

            // For a table without MutterId these stay empty, and whereKlausel stays empty too, so
            // the {3} slot of the main query adds no condition.
            string feldNameMutter = "";
            string feldWertMutter = "";

            // idListe holds the converted record ids, and idListeGruppen holds the comma-joined
            // chunks built from them.
            List<string> idListe = new List<string>();
            List<string> idListeGruppen = new List<string>();

            string whereKlausel = "";

            //
            // falls es sich um eine Tochtertabellen handelt, müssen zuerst die in der
            // Schnappschusstabelle enthaltenen Datensätze anhand der Mutter-Toch-Verknüpfung
            // gesucht werden
            //
            if (!string.IsNullOrWhiteSpace(this.m_FormHaupt.m_TabellenInfo.MutterId))
            {
                // In the snapshot table the link to the mother is stored as a FELD/WERT pair.
                // Records whose snapshot rows carry that field with the mother's value belong to
                // the current mother.
                feldNameMutter = this.m_FormHaupt.m_TabellenInfo.MutterIdFeld;

                if (!this.m_FormHaupt.GibSQLFeldwert(ref feldNameMutter, this.m_DBMSHist, "String"))
                    return false;

                feldWertMutter = this.m_FormHaupt.m_TabellenInfo.MutterIdWert;

                if (!this.m_FormHaupt.GibSQLFeldwert(ref feldWertMutter, this.m_DBMSHist, "String"))
                    return false;

                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  MutterIdFeld: {0}", feldNameMutter));

                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  MutterIdWert: {0}", feldWertMutter));

                // DISTINCT returns each matching record id once, however many snapshots or
                // transactions it has.
                string sqlId = string.Format(@"
SELECT DISTINCT
  `ID_DATENSATZ`
FROM
  {0}
WHERE
  `DATENQUELLE` = {1}
  AND `ID_UDV_TABELLE` = {2}
  AND `FELD` = {3}
  AND `WERT` = {4}", this.m_FormHaupt.m_TabellenInfo.Tabelle_Schnappschuss,
                    datenquelle, id_bridetec_tabelle, feldNameMutter, feldWertMutter);

                // DB auf Ausführung vorbereiten. 
                if (this.m_DBMSHist == syneVo.DBMS.SQLServer)
                    sqlId = sqlId.Replace("`", "\"");
                else if (this.m_DBMSHist == syneVo.DBMS.Postgres || this.m_DBMSHist == syneVo.DBMS.SQLite)
                    sqlId = sqlId.Replace("`", "\"");

                // The text uses backtick-quoted identifiers, which were rewritten to double quotes
                // just above for SQL Server, Postgres and SQLite; any other DBMS value gets the
                // text unchanged. On failure any opened reader is closed and false is returned.
                if (!this.m_DBHist.SQLAbfrage(sqlId))
                {
                    if (this.m_DBHist.Reader != null && !this.m_DBHist.Reader.IsClosed)
                        this.m_DBHist.Reader.Close();
                    return false;
                }

                if (this.m_DBHist.Reader.HasRows)
                {
                    while (this.m_DBHist.Reader.Read())  // alle Mutter-Datensätze durchgehen
                    {
                        // Each id goes through GibSQLFeldwert again because the IN list below
                        // inserts it without adding quotes.
                        string datenId = this.m_DBHist.Reader[0].ToString().Trim();

                        if (!string.IsNullOrWhiteSpace(datenId))
                        {
                            if (!this.m_FormHaupt.GibSQLFeldwert(ref datenId, this.m_DBMSHist, "String"))
                                return false;

                            idListe.Add(datenId);
                        }
                    }
                }
                else
                {
                    // No linked record means no snapshot of this mother exists. The method returns
                    // true with an empty list instead of querying without a filter, which would
                    // list snapshots of all mothers.
                    if (this.m_DBHist.Reader != null && !this.m_DBHist.Reader.IsClosed)
                        this.m_DBHist.Reader.Close();
                    return true;
                }

                // The reader must be closed before the main query opens a new one on the same
                // m_DBHist.
                if (this.m_DBHist.Reader != null && !this.m_DBHist.Reader.IsClosed)
                    this.m_DBHist.Reader.Close();

                // The ids are joined into comma lists of at most 1000 entries. For example, 2500
                // ids give three groups of 1000, 1000 and 500.
                string idListeGruppe = "";
                int idListeGruppeNr = 0;

                foreach (string id in idListe)
                {
                    idListeGruppeNr++;

                    // When the 1001st id arrives the counter exceeds 1000. The finished group is
                    // stored, and the counter restarts at 1 for this id, which opens the next
                    // group.
                    if (idListeGruppeNr > 1000)
                    {
                        idListeGruppen.Add(idListeGruppe);
                        idListeGruppe = "";
                        idListeGruppeNr = 1;
                    }

                    // The first id of a group gets no leading comma, so a group reads like
                    // 'a','b','c'.
                    if (string.IsNullOrWhiteSpace(idListeGruppe))
                        idListeGruppe += id;
                    else
                        idListeGruppe += "," + id;
                }

                // The loop stores a group only when the next one begins, so the last, partly
                // filled group has to be added here.
                if (!string.IsNullOrWhiteSpace(idListeGruppe))
                    idListeGruppen.Add(idListeGruppe);

                // All groups are ORed inside one parenthesis opened with the first group, so the
                // OR cannot escape the preceding AND conditions. Two groups give AND
                // (`ID_DATENSATZ` IN (g1) OR `ID_DATENSATZ` IN (g2)).
                foreach (string idGruppe in idListeGruppen)
                {
                    if (string.IsNullOrWhiteSpace(whereKlausel))
                        whereKlausel = "AND (`ID_DATENSATZ` IN (" + idGruppe + ")";
                    else
                        whereKlausel += " OR `ID_DATENSATZ` IN (" + idGruppe + ")";
                }

                // This closes the parenthesis that the first group opened.
                whereKlausel += ")";

                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  whereKlausel: {0}", whereKlausel));
            }

            // The snapshot table holds several field rows per snapshot, and DISTINCT over the
            // header columns folds them into one row per record and transaction. Sorting newest
            // first makes the first row of each record the one kept below.
            string sql = string.Format(@"
SELECT DISTINCT
  `ID_DATENSATZ`,
  `BEZEICHNER_DATENSATZ`,
  `ART`,
  `DATUM`,
  `UHRZEIT`,
  `BENUTZER`,
  `ID_TRANSAKTION`,
  `NR_TRANSAKTION`
FROM
  {0}
WHERE
  `AKTION` = 'Schnappschuss'
  AND `DATENQUELLE` = {1}
  AND `ID_UDV_TABELLE` = {2}
  {3}
ORDER BY
  `DATUM` DESC,
  `UHRZEIT` DESC", this.m_FormHaupt.m_TabellenInfo.Tabelle_Schnappschuss,
                datenquelle, id_bridetec_tabelle, whereKlausel);

            // DB auf Ausführung vorbereiten. 
            if (this.m_DBMSHist == syneVo.DBMS.SQLServer)
                sql = sql.Replace("`", "\"");
            else if (this.m_DBMSHist == syneVo.DBMS.Postgres || this.m_DBMSHist == syneVo.DBMS.SQLite)
                sql = sql.Replace("`", "\"");

            // If the main query fails, the list stays empty and false tells the caller that an
            // error occurred.
            if (!this.m_DBHist.SQLAbfrage(sql))
            {
                if (this.m_DBHist.Reader != null && !this.m_DBHist.Reader.IsClosed)
                    this.m_DBHist.Reader.Close();
                return false;
            }

            // No snapshot also returns true. A caller can tell "nothing found" from "error" only
            // by the result combined with the list count.
            if (!this.m_DBHist.Reader.HasRows)
            {
                if (this.m_DBHist.Reader != null && !this.m_DBHist.Reader.IsClosed)
                    this.m_DBHist.Reader.Close();

                return true;
            }

            string letzteId = "";

            while (this.m_DBHist.Reader.Read())
            {
                // Each row becomes a header object without field data. Its m_Felddaten is filled
                // later by HoleDatenSchnappschuss.
                SchnappschussDaten ds = new SchnappschussDaten();

                // Data source and table come unconverted from TabellenInfo, not from the literal
                // forms built for the SQL.
                ds.m_Datenquelle = this.m_FormHaupt.m_TabellenInfo.DatenQuelle;
                ds.m_Tabelle = this.m_FormHaupt.m_TabellenInfo.Tabelle;
                ds.m_DatensatzId = this.m_DBHist.Reader[0].ToString().Trim();
                ds.m_DatensatzBezeichner = this.m_DBHist.Reader[1].ToString().Trim();
                ds.m_Art = this.m_DBHist.Reader[2].ToString().Trim();

                // DATUM is read as text and parsed again with Convert.ToDateTime under the current
                // culture. An unparseable value throws an exception rather than making the method
                // return false. The parsed value is stored as day.month.four-digit-year text.
                DateTime dt = Convert.ToDateTime(this.m_DBHist.Reader[3].ToString().Trim());

                ds.m_Datum = dt.ToString("dd.MM.yyyy");

                ds.m_Uhrzeit = this.m_DBHist.Reader[4].ToString().Trim();
                ds.m_Benutzer = this.m_DBHist.Reader[5].ToString().Trim();
                ds.m_IdTransaktion = this.m_DBHist.Reader[6].ToString().Trim();
                // Convert.ToInt32 throws on a DBNull value, so NR_TRANSAKTION has to be filled for
                // every snapshot row.
                ds.m_NrTransaktion = Convert.ToInt32(this.m_DBHist.Reader[7]);

                // The stored BEZEICHNER_DATENSATZ is the default label. Both label branches below
                // replace it only with a nonblank value.
                ds.m_Bezeichner = ds.m_DatensatzBezeichner;

                // Only the first row of each ID_DATENSATZ is kept. Because of the
                // sort order that is normally the newest snapshot. Later rows of the same record
                // are skipped, even if they are not next to each other in the sort.
                if (!this.m_Schnappschuesse.Any(s => s.m_DatensatzId == ds.m_DatensatzId))
                    this.m_Schnappschuesse.Add(ds);

                letzteId = ds.m_DatensatzId;
            }

            // The header reader is closed here because each label lookup below opens its own
            // query.
            if (this.m_DBHist.Reader != null && !this.m_DBHist.Reader.IsClosed)
                this.m_DBHist.Reader.Close();

            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Daten geholt."));

            // wenn eine DatensatzAnzeige-SQL vorhanden ist, wird diese genommen, um die
            // Datensatzbezeichnungen zu holen, ansonsten die Schnappschussdaten
            if (!string.IsNullOrWhiteSpace(this.m_FormHaupt.m_TabellenInfo.DatensatzAnzeigeSQL))
            {
                // This costs one extra query per kept snapshot, so 20 snapshots cause 20 label
                // queries.
                foreach (SchnappschussDaten ds in m_Schnappschuesse)
                {
                    // The placeholders are replaced as plain text: the id goes in without escaping
                    // and the text gets no backtick rewriting. The configured SQL must therefore
                    // handle quoting and match the dialect of m_DBHist itself.
                    string sqlDatensaetze = this.m_FormHaupt.m_TabellenInfo.DatensatzAnzeigeSQL
                        .Replace("^DatensatzId", ds.m_DatensatzId)
                        .Replace("^Tabelle", this.m_FormHaupt.m_TabellenInfo.Tabelle_Schnappschuss);

                    // A failed lookup only skips this snapshot, which keeps its default label, and
                    // the loop goes on.
                    if (!this.m_DBHist.SQLAbfrage(sqlDatensaetze))
                    {
                        if (this.m_DBHist.Reader != null && !this.m_DBHist.Reader.IsClosed)
                            this.m_DBHist.Reader.Close();
                        continue;
                    }
                    
                    if (this.m_DBHist.Reader.HasRows)
                    {
                        // Only the first column of the first returned row is used as the label.
                        if (this.m_DBHist.Reader.Read())
                        {
                            string datensatzBezeichner = this.m_DBHist.Reader[0].ToString().Trim();

                            if (!string.IsNullOrWhiteSpace(datensatzBezeichner))
                                ds.m_Bezeichner = datensatzBezeichner;

                            if (m_Log != null)
                                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Bezeichner: {0}", ds.m_Bezeichner));
                        }
                    }
                    // The reader is closed so the next iteration's query can run on m_DBHist.
                    if (this.m_DBHist.Reader != null && !this.m_DBHist.Reader.IsClosed)
                        this.m_DBHist.Reader.Close();
                }
            }
            else  // keine DatensatzAnzeigeSQL vorhanden
            {
                foreach (SchnappschussDaten ds in m_Schnappschuesse)
                {
                    // The label value is taken from exactly this snapshot through its record id,
                    // transaction id and transaction number. Both ids are escaped and quoted, and
                    // the number goes in unquoted. bezeichnerFeld is already in literal form.
                    string sqlSchnappschussfelder = string.Format(@"
SELECT DISTINCT
  `WERT`
FROM
  {0}
WHERE
  `DATENQUELLE` = {1}
  AND `ID_UDV_TABELLE` = {2}
  AND `FELD` = {3}
  AND `ID_DATENSATZ` = '{4}'
  AND `ID_TRANSAKTION` = '{5}'
  AND `NR_TRANSAKTION` = {6}
", this.m_FormHaupt.m_TabellenInfo.Tabelle_Schnappschuss,
    datenquelle, id_bridetec_tabelle, bezeichnerFeld, MaskiereSQLWert(ds.m_DatensatzId), MaskiereSQLWert(ds.m_IdTransaktion), ds.m_NrTransaktion);

                    // DB auf Ausführung vorbereiten. 
                    if (this.m_DBMSHist == syneVo.DBMS.SQLServer)
                        sqlSchnappschussfelder = sqlSchnappschussfelder.Replace("`", "\"");
                    else if (this.m_DBMSHist == syneVo.DBMS.Postgres || this.m_DBMSHist == syneVo.DBMS.SQLite)
                        sqlSchnappschussfelder = sqlSchnappschussfelder.Replace("`", "\"");

                    // As in the other branch, a failed lookup leaves the default label and moves
                    // on to the next snapshot.
                    if (!this.m_DBHist.SQLAbfrage(sqlSchnappschussfelder))
                    {
                        if (this.m_DBHist.Reader != null && !this.m_DBHist.Reader.IsClosed)
                            this.m_DBHist.Reader.Close();
                        continue;
                    }

                    if (this.m_DBHist.Reader.HasRows)
                    {
                        if (this.m_DBHist.Reader.Read())
                        {
                            string feldwert = this.m_DBHist.Reader[0].ToString().Trim();

                            // The label gets the table's name in front, so a table label of Kunde
                            // and a value of 42 give "Kunde: 42".
                            if (!string.IsNullOrWhiteSpace(feldwert))
                                ds.m_Bezeichner = this.m_FormHaupt.m_TabellenInfo.Bezeichner + ": " + feldwert;

                            if (m_Log != null)
                                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Bezeichner: {0}", ds.m_Bezeichner));
                        }
                    }
                    if (this.m_DBHist.Reader != null && !this.m_DBHist.Reader.IsClosed)
                        this.m_DBHist.Reader.Close();
                }
            }

            // The ENDE lines are reached only when the header query succeeded, whatever the
            // outcome of the single label lookups.
            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("   ENDE:\t- HOLE DATEN SCHNAPPSCHUESSE -"));

            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("  ------\t------------------------------"));

            // True is returned even if some label lookups failed, because those snapshots keep
            // their default label.
            return true;
        }

        /// <summary>
        /// Holt die Daten aller bzw. bestimmter Schnappschüsse einer Tabelle aus
        /// der Historisierung-Datenbank.
        /// </summary>
        /// <returns>[true] wenn fehlerfrei.</returns>
        private bool HoleDatenSchnappschuesse_alt()
        {
            // The steps match HoleDatenSchnappschuesse with three differences: duplicates are
            // dropped only when they are adjacent, label lookups are not logged, and a final loop
            // loads the field rows of every snapshot at once.
            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("  ------\t------------------------------"));

            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("  START:\t- HOLE DATEN SCHNAPPSCHUESSE -"));

            // The list is cleared first, so every return leaves only this run's entries.
            if (this.m_Schnappschuesse != null)
                this.m_Schnappschuesse.Clear();
            else
                this.m_Schnappschuesse = new List<SchnappschussDaten>();

            string datenquelle = this.m_FormHaupt.m_TabellenInfo.DatenQuelle;

            if (!this.m_FormHaupt.GibSQLFeldwert(ref datenquelle, this.m_DBMSHist, "String"))
                return false;

            string id_bridetec_tabelle = this.m_FormHaupt.m_TabellenInfo.Id;

            if (!this.m_FormHaupt.GibSQLFeldwert(ref id_bridetec_tabelle, this.m_DBMSHist, "String"))
                return false;

            string bezeichnerFeld = this.m_FormHaupt.m_TabellenInfo.BezeichnerFeld;

            if (!this.m_FormHaupt.GibSQLFeldwert(ref bezeichnerFeld, this.m_DBMSHist, "String"))
                return false;

            string feldNameMutter = "";
            string feldWertMutter = "";

            List<string> idListe = new List<string>();
            List<string> idListeGruppen = new List<string>();

            string whereKlausel = "";

            //
            // falls es sich um eine Tochtertabellen handelt, müssen zuerst die in der
            // Schnappschusstabelle enthaltenen Datensätze anhand der Mutter-Toch-Verknüpfung
            // gesucht werden
            //
            if (!string.IsNullOrWhiteSpace(this.m_FormHaupt.m_TabellenInfo.MutterId))
            {
                // The daughter-table filter is the same as in HoleDatenSchnappschuesse: matching
                // record ids are gathered and later ORed as IN groups.
                feldNameMutter = this.m_FormHaupt.m_TabellenInfo.MutterIdFeld;

                if (!this.m_FormHaupt.GibSQLFeldwert(ref feldNameMutter, this.m_DBMSHist, "String"))
                    return false;

                feldWertMutter = this.m_FormHaupt.m_TabellenInfo.MutterIdWert;

                if (!this.m_FormHaupt.GibSQLFeldwert(ref feldWertMutter, this.m_DBMSHist, "String"))
                    return false;

                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  MutterIdFeld: {0}", feldNameMutter));

                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  MutterIdWert: {0}", feldWertMutter));

                string sqlId = string.Format(@"
SELECT DISTINCT
  `ID_DATENSATZ`
FROM
  {0}
WHERE
  `DATENQUELLE` = {1}
  AND `ID_UDV_TABELLE` = {2}
  AND `FELD` = {3}
  AND `WERT` = {4}", this.m_FormHaupt.m_TabellenInfo.Tabelle_Schnappschuss,
                    datenquelle, id_bridetec_tabelle, feldNameMutter, feldWertMutter);

                // DB auf Ausführung vorbereiten. 
                if (this.m_DBMSHist == syneVo.DBMS.SQLServer)
                    sqlId = sqlId.Replace("`", "\"");
                else if (this.m_DBMSHist == syneVo.DBMS.Postgres || this.m_DBMSHist == syneVo.DBMS.SQLite)
                    sqlId = sqlId.Replace("`", "\"");

                if (!this.m_DBHist.SQLAbfrage(sqlId))
                {
                    if (this.m_DBHist.Reader != null && !this.m_DBHist.Reader.IsClosed)
                        this.m_DBHist.Reader.Close();
                    return false;
                }

                if (this.m_DBHist.Reader.HasRows)
                {
                    // An empty id is skipped, and a failed conversion returns false straight from
                    // the loop.
                    while (this.m_DBHist.Reader.Read())  // alle Mutter-Datensätze durchgehen
                    {
                        string datenId = this.m_DBHist.Reader[0].ToString().Trim();

                        if (!string.IsNullOrWhiteSpace(datenId))
                        {
                            if (!this.m_FormHaupt.GibSQLFeldwert(ref datenId, this.m_DBMSHist, "String"))
                                return false;

                            idListe.Add(datenId);
                        }
                    }
                }
                else
                {
                    if (this.m_DBHist.Reader != null && !this.m_DBHist.Reader.IsClosed)
                        this.m_DBHist.Reader.Close();
                    return true;
                }

                if (this.m_DBHist.Reader != null && !this.m_DBHist.Reader.IsClosed)
                    this.m_DBHist.Reader.Close();

                string idListeGruppe = "";
                int idListeGruppeNr = 0;

                // The grouping here is the same: the 1001st id starts a new group and the counter
                // restarts at 1.
                foreach (string id in idListe)
                {
                    idListeGruppeNr++;

                    if (idListeGruppeNr > 1000)
                    {
                        idListeGruppen.Add(idListeGruppe);
                        idListeGruppe = "";
                        idListeGruppeNr = 1;
                    }

                    if (string.IsNullOrWhiteSpace(idListeGruppe))
                        idListeGruppe += id;
                    else
                        idListeGruppe += "," + id;
                }

                if (!string.IsNullOrWhiteSpace(idListeGruppe))
                    idListeGruppen.Add(idListeGruppe);

                foreach (string idGruppe in idListeGruppen)
                {
                    if (string.IsNullOrWhiteSpace(whereKlausel))
                        whereKlausel = "AND (`ID_DATENSATZ` IN (" + idGruppe + ")";
                    else
                        whereKlausel += " OR `ID_DATENSATZ` IN (" + idGruppe + ")";
                }

                // This closes the parenthesis opened with the first group.
                whereKlausel += ")";

                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  whereKlausel: {0}", whereKlausel));
            }

            // The same header query as above, sorted newest first.
            string sql = string.Format(@"
SELECT DISTINCT
  `ID_DATENSATZ`,
  `BEZEICHNER_DATENSATZ`,
  `ART`,
  `DATUM`,
  `UHRZEIT`,
  `BENUTZER`,
  `ID_TRANSAKTION`,
  `NR_TRANSAKTION`
FROM
  {0}
WHERE
  `AKTION` = 'Schnappschuss'
  AND `DATENQUELLE` = {1}
  AND `ID_UDV_TABELLE` = {2}
  {3}
ORDER BY
  `DATUM` DESC,
  `UHRZEIT` DESC", this.m_FormHaupt.m_TabellenInfo.Tabelle_Schnappschuss,
                datenquelle, id_bridetec_tabelle, whereKlausel);

            // DB auf Ausführung vorbereiten. 
            if (this.m_DBMSHist == syneVo.DBMS.SQLServer)
                sql = sql.Replace("`", "\"");
            else if (this.m_DBMSHist == syneVo.DBMS.Postgres || this.m_DBMSHist == syneVo.DBMS.SQLite)
                sql = sql.Replace("`", "\"");

            if (!this.m_DBHist.SQLAbfrage(sql))
            {
                if (this.m_DBHist.Reader != null && !this.m_DBHist.Reader.IsClosed)
                    this.m_DBHist.Reader.Close();
                return false;
            }

            // If there are no snapshots the method returns here, so the eager field loop below
            // never runs.
            if (!this.m_DBHist.Reader.HasRows)
            {
                if (this.m_DBHist.Reader != null && !this.m_DBHist.Reader.IsClosed)
                    this.m_DBHist.Reader.Close();

                return true;
            }

            string letzteId = "";

            while (this.m_DBHist.Reader.Read())
            {
                SchnappschussDaten ds = new SchnappschussDaten();

                ds.m_Datenquelle = this.m_FormHaupt.m_TabellenInfo.DatenQuelle;
                ds.m_Tabelle = this.m_FormHaupt.m_TabellenInfo.Tabelle;
                ds.m_DatensatzId = this.m_DBHist.Reader[0].ToString().Trim();
                ds.m_DatensatzBezeichner = this.m_DBHist.Reader[1].ToString().Trim();
                ds.m_Art = this.m_DBHist.Reader[2].ToString().Trim();

                // The date handling is the same as above: it is parsed under the current culture
                // and reformatted as day.month.year.
                DateTime dt = Convert.ToDateTime(this.m_DBHist.Reader[3].ToString().Trim());

                ds.m_Datum = dt.ToString("dd.MM.yyyy");

                ds.m_Uhrzeit = this.m_DBHist.Reader[4].ToString().Trim();
                ds.m_Benutzer = this.m_DBHist.Reader[5].ToString().Trim();
                ds.m_IdTransaktion = this.m_DBHist.Reader[6].ToString().Trim();
                ds.m_NrTransaktion = Convert.ToInt32(this.m_DBHist.Reader[7]);

                ds.m_Bezeichner = ds.m_DatensatzBezeichner;

                // Only a row whose id equals the row just before it is dropped. The rows are
                // sorted by date and time, not by id, so the order A, B, A keeps all three
                // entries.
                if (letzteId != ds.m_DatensatzId)
                    this.m_Schnappschuesse.Add(ds);

                letzteId = ds.m_DatensatzId;
            }

            if (this.m_DBHist.Reader != null && !this.m_DBHist.Reader.IsClosed)
                this.m_DBHist.Reader.Close();

            // wenn eine DatensatzAnzeige-SQL vorhanden ist, wird diese genommen, um die
            // Datensatzbezeichnungen zu holen, ansonsten die Schnappschussdaten
            if (!string.IsNullOrWhiteSpace(this.m_FormHaupt.m_TabellenInfo.DatensatzAnzeigeSQL))
            {
                // The label lookup is the same as above, without logging each label.
                foreach (SchnappschussDaten ds in m_Schnappschuesse)
                {
                    string sqlDatensaetze = this.m_FormHaupt.m_TabellenInfo.DatensatzAnzeigeSQL
                        .Replace("^DatensatzId", ds.m_DatensatzId)
                        .Replace("^Tabelle", this.m_FormHaupt.m_TabellenInfo.Tabelle_Schnappschuss);

                    if (!this.m_DBHist.SQLAbfrage(sqlDatensaetze))
                    {
                        if (this.m_DBHist.Reader != null && !this.m_DBHist.Reader.IsClosed)
                            this.m_DBHist.Reader.Close();
                        continue;
                    }

                    if (this.m_DBHist.Reader.HasRows)
                    {
                        if (this.m_DBHist.Reader.Read())
                        {
                            string datensatzBezeichner = this.m_DBHist.Reader[0].ToString().Trim();

                            if (!string.IsNullOrWhiteSpace(datensatzBezeichner))
                                ds.m_Bezeichner = datensatzBezeichner;
                        }
                    }

                    if (this.m_DBHist.Reader != null && !this.m_DBHist.Reader.IsClosed)
                        this.m_DBHist.Reader.Close();
                }
            }
            else  // keine DatensatzAnzeigeSQL vorhanden
            {
                foreach (SchnappschussDaten ds in m_Schnappschuesse)
                {
                    // The label field value is read from the same snapshot and transaction as the
                    // header row.
                    string sqlSchnappschussfelder = string.Format(@"
SELECT DISTINCT
  `WERT`
FROM
  {0}
WHERE
  `DATENQUELLE` = {1}
  AND `ID_UDV_TABELLE` = {2}
  AND `FELD` = {3}
  AND `ID_DATENSATZ` = '{4}'
  AND `ID_TRANSAKTION` = '{5}'
  AND `NR_TRANSAKTION` = {6}
", this.m_FormHaupt.m_TabellenInfo.Tabelle_Schnappschuss,
    datenquelle, id_bridetec_tabelle, bezeichnerFeld, MaskiereSQLWert(ds.m_DatensatzId), MaskiereSQLWert(ds.m_IdTransaktion), ds.m_NrTransaktion);

                    // DB auf Ausführung vorbereiten. 
                    if (this.m_DBMSHist == syneVo.DBMS.SQLServer)
                        sqlSchnappschussfelder = sqlSchnappschussfelder.Replace("`", "\"");
                    else if (this.m_DBMSHist == syneVo.DBMS.Postgres || this.m_DBMSHist == syneVo.DBMS.SQLite)
                        sqlSchnappschussfelder = sqlSchnappschussfelder.Replace("`", "\"");

                    if (!this.m_DBHist.SQLAbfrage(sqlSchnappschussfelder))
                    {
                        if (this.m_DBHist.Reader != null && !this.m_DBHist.Reader.IsClosed)
                            this.m_DBHist.Reader.Close();
                        continue;
                    }

                    if (this.m_DBHist.Reader.HasRows)
                    {
                        if (this.m_DBHist.Reader.Read())
                        {
                            string feldwert = this.m_DBHist.Reader[0].ToString().Trim();

                            if (!string.IsNullOrWhiteSpace(feldwert))
                                ds.m_Bezeichner = this.m_FormHaupt.m_TabellenInfo.Bezeichner + ": " + feldwert;
                        }
                    }

                    if (this.m_DBHist.Reader != null && !this.m_DBHist.Reader.IsClosed)
                        this.m_DBHist.Reader.Close();
                }
            }

            // Each snapshot gets a fallback label and then all its field rows. One failing field
            // query returns false, and the snapshots before it keep their loaded fields.
            foreach (SchnappschussDaten ds in m_Schnappschuesse)
            {
                // With a table label of Kunde and record id 17, the fallback reads "Kunde: Id:
                // 17".
                if (string.IsNullOrWhiteSpace(ds.m_Bezeichner))
                    ds.m_Bezeichner = this.m_FormHaupt.m_TabellenInfo.Bezeichner + ": Id: " + ds.m_DatensatzId;

                // The rows are sorted by group and then by index. FELD_INDEX is read only for
                // ordering and is not copied into the field object, so the position in the list
                // carries that order.
                string sqlSchnappschussfelder = string.Format(@"
SELECT
  `ID_GUID`,
  `FELD`,
  `FELD_ALIAS`,
  `FELD_GRUPPE`,
  `WERT`,
  `FELD_INDEX`
FROM
  {0}
WHERE
  `DATENQUELLE` = {1}
  AND `ID_UDV_TABELLE` = {2}
  AND `ID_DATENSATZ` = '{3}'
  AND `ID_TRANSAKTION` = '{4}'
  AND `NR_TRANSAKTION` = {5}
ORDER BY
  `FELD_GRUPPE`,
  `FELD_INDEX`
", this.m_FormHaupt.m_TabellenInfo.Tabelle_Schnappschuss,
    datenquelle, id_bridetec_tabelle, MaskiereSQLWert(ds.m_DatensatzId), MaskiereSQLWert(ds.m_IdTransaktion), ds.m_NrTransaktion);

                // DB auf Ausführung vorbereiten. 
                if (this.m_DBMSHist == syneVo.DBMS.SQLServer)
                    sqlSchnappschussfelder = sqlSchnappschussfelder.Replace("`", "\"");
                else if (this.m_DBMSHist == syneVo.DBMS.Postgres || this.m_DBMSHist == syneVo.DBMS.SQLite)
                    sqlSchnappschussfelder = sqlSchnappschussfelder.Replace("`", "\"");

                // Unlike the label lookups, a failed field query aborts the whole load.
                if (!this.m_DBHist.SQLAbfrage(sqlSchnappschussfelder))
                {
                    if (this.m_DBHist.Reader != null && !this.m_DBHist.Reader.IsClosed)
                        this.m_DBHist.Reader.Close();
                    return false;
                }

                if (this.m_DBHist.Reader.HasRows)
                {
                    while (this.m_DBHist.Reader.Read())
                    {
                        // Each field row becomes one entry, appended in the sort order of the
                        // query.
                        SchnappschussFelddaten df = new SchnappschussFelddaten();

                        df.m_Id_guid = this.m_DBHist.Reader[0].ToString().Trim();
                        df.m_Feld = this.m_DBHist.Reader[1].ToString().Trim();
                        df.m_FeldAlias = this.m_DBHist.Reader[2].ToString().Trim();
                        df.m_FeldGruppe = this.m_DBHist.Reader[3].ToString().Trim();
                        df.m_Wert = this.m_DBHist.Reader[4].ToString().Trim();

                        ds.m_Felddaten.Add(df);
                    }
                }
                // The reader is closed before the next snapshot's field query opens.
                if (this.m_DBHist.Reader != null && !this.m_DBHist.Reader.IsClosed)
                    this.m_DBHist.Reader.Close();
            }

            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("   ENDE:\t- HOLE DATEN SCHNAPPSCHUESSE -"));

            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("  ------\t------------------------------"));

            return true;
        }

        /// <summary>
        /// Liest Datensatz-spezifiische Schnappschussdaten eines Schnappschusses
        /// aus der Historisierung-Datenbank aus. Wenn die Daten zu einem Schnappschuss
        /// schon eingelesen wurden, wird die Methode NICHT ausgeführt!
        /// </summary>
        /// <returns>[true] wenn fehlerfrei.</returns>
        private bool HoleDatenSchnappschuss(SchnappschussDaten ds)
        {
            // This guard makes the load happen at most once per snapshot, and m_Felddaten must not
            // be null here. If an earlier query returned no rows, the list is still empty and a
            // later call queries again.
            if (ds.m_Felddaten.Count < 1)  // nur holen, falls nicht schon vorhanden!
            {
                // Data source and table id are converted on every call because no converted form
                // is kept between calls.
                string datenquelle = this.m_FormHaupt.m_TabellenInfo.DatenQuelle;

                if (!this.m_FormHaupt.GibSQLFeldwert(ref datenquelle, this.m_DBMSHist, "String"))
                    return false;

                string id_bridetec_tabelle = this.m_FormHaupt.m_TabellenInfo.Id;

                if (!this.m_FormHaupt.GibSQLFeldwert(ref id_bridetec_tabelle, this.m_DBMSHist, "String"))
                    return false;

                // A snapshot opened without any label gets the fallback form, for example "Kunde:
                // Id: 17".
                if (string.IsNullOrWhiteSpace(ds.m_Bezeichner))
                    ds.m_Bezeichner = this.m_FormHaupt.m_TabellenInfo.Bezeichner + ": Id: " + ds.m_DatensatzId;

                // The query selects all field rows of exactly this snapshot, matched by record id,
                // transaction id and transaction number, and orders them by group and index.
                string sqlSchnappschussfelder = string.Format(@"
SELECT
  `ID_GUID`,
  `FELD`,
  `FELD_ALIAS`,
  `FELD_GRUPPE`,
  `WERT`,
  `FELD_INDEX`
FROM
  {0}
WHERE
  `DATENQUELLE` = {1}
  AND `ID_UDV_TABELLE` = {2}
  AND `ID_DATENSATZ` = '{3}'
  AND `ID_TRANSAKTION` = '{4}'
  AND `NR_TRANSAKTION` = {5}
ORDER BY
  `FELD_GRUPPE`,
  `FELD_INDEX`
", this.m_FormHaupt.m_TabellenInfo.Tabelle_Schnappschuss,
    datenquelle, id_bridetec_tabelle, MaskiereSQLWert(ds.m_DatensatzId), MaskiereSQLWert(ds.m_IdTransaktion), ds.m_NrTransaktion);

                // DB auf Ausführung vorbereiten. 
                if (this.m_DBMSHist == syneVo.DBMS.SQLServer)
                    sqlSchnappschussfelder = sqlSchnappschussfelder.Replace("`", "\"");
                else if (this.m_DBMSHist == syneVo.DBMS.Postgres || this.m_DBMSHist == syneVo.DBMS.SQLite)
                    sqlSchnappschussfelder = sqlSchnappschussfelder.Replace("`", "\"");

                // On failure the field list stays empty, so a later call on the same snapshot
                // tries again.
                if (!this.m_DBHist.SQLAbfrage(sqlSchnappschussfelder))
                {
                    if (this.m_DBHist.Reader != null && !this.m_DBHist.Reader.IsClosed)
                        this.m_DBHist.Reader.Close();
                    return false;
                }

                if (this.m_DBHist.Reader.HasRows)
                {
                    while (this.m_DBHist.Reader.Read())
                    {
                        SchnappschussFelddaten df = new SchnappschussFelddaten();

                        df.m_Id_guid = this.m_DBHist.Reader[0].ToString().Trim();
                        df.m_Feld = this.m_DBHist.Reader[1].ToString().Trim();
                        df.m_FeldAlias = this.m_DBHist.Reader[2].ToString().Trim();
                        df.m_FeldGruppe = this.m_DBHist.Reader[3].ToString().Trim();
                        // The index column is not read into the object; the sort order of the
                        // query fixes the position in the list.
                        df.m_Wert = this.m_DBHist.Reader[4].ToString().Trim();

                        // The rows go straight into the given object, so the entry in
                        // m_Schnappschuesse shows them without any copy step.
                        ds.m_Felddaten.Add(df);
                    }
                }
                if (this.m_DBHist.Reader != null && !this.m_DBHist.Reader.IsClosed)
                    this.m_DBHist.Reader.Close();
            }

            // True is also returned when the guard skipped loading because the fields were already
            // present.
            return true;
        }

        #endregion // private Methoden
    }

    #endregion // public class Historisierung
}
