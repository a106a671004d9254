/*
 * Compares, renumbers and exports calculation-run results for the main form's grid and database.
 * ErgebnisVergleichAusfuehren builds one SELECT that joins the highest selected run with every
 * other selected run (and optionally the stored 'MoRE 1.0' result set), then shows it in a
 * separate grid form. The two renumbering methods rewrite the step column either for all
 * calculation routes with two PostgreSQL UPDATEs, or for the currently shown table with two passes
 * of single-row UPDATEs. The Excel/CSV export checks whether a run is a balancing run, lets
 * GibVariablenZuRechenlauf supply the variable list, and hands a query to ExcelXMLSchreiben. The
 * shared field _istMethodeFuerKkm switches the SQL to the kkm_ schemas; the public overloads set
 * it before delegating and leave it set, so ErgebnisVergleichAusfuehren uses whatever value the
 * last such call stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data.Common;
using System.Data;
using System.Text.RegularExpressions;
using Office = Microsoft.Office.Core;
using SYVELIO;
using MoRE;

namespace syneVo
{
    public partial class SonderfunktionenMoRE : Sonderfunktionen
    {
        ///
        /// Vergleicht die Ergebnisse ausgewählten Rechenläufe und stellt sie in einem Grid dar. Wenn gewählt, wird jeweils eine Vergleichsspalte mit den Rechenergebnissen von MoRE 1.0 angefügt.
        /// IstMethodeFuerKkm bestimmt, welche Aktion sich hinter der Funktion verbirgt!
        /// 
        /// Soll genau ein Rechenlauf mit MoRE 1.0 verglichen werden?
        /// 
        public bool ErgebnisVergleichAusfuehren(bool basisWertVergleichen)
        {
            // Ueb translates every caption and message below; the translated texts also become the
            // column aliases of the generated SQL.
            Dolmetscher dol = m_FormHaupt.m_Dol;
            bool istSqLite = m_FormHaupt.m_DBMS == DBMS.SQLite;

            // The MoRE 1.0 comparison reads ergebnisse.t_ergebnisse and a subquery, which the
            // SQLite rewriting below does not adapt, so this case stops here and returns true,
            // unlike the selection checks below, which return false.
            if (basisWertVergleichen && istSqLite)
            {
                MeldungsFenster.Zeigen(dol.Ueb("UDV", "diese Funktion wird nicht von der SQLite-Version unterstützt!"));
                return true;
            }

            DataGridViewSelectedRowCollection selectedRows = m_FormHaupt.m_DataGrid.SelectedRows;

            // Selection rules: at least one run, exactly one run only when compared with MoRE 1.0,
            // and otherwise at least two runs, because there must be something to compare against.
            if (selectedRows.Count < 1)
            {
				MeldungsFenster.Zeigen(dol.Ueb("UDV", "Bitte wählen Sie mindestens einen Rechenlauf aus"));
                return false;
            }

            if (selectedRows.Count == 1 && !basisWertVergleichen)
            {
                MeldungsFenster.Zeigen(dol.Ueb("UDV", "Wenn Sie nicht mit den Ergebnissen des Moneris-Modells vergleichen wollen, müssen Sie mindestens zwei Rechenläufe auswählen"));
                return false;
            }

            // With at most 99 runs, the join aliases built below run from re00 to re98.
            if (selectedRows.Count > 99)
            {
                MeldungsFenster.Zeigen(dol.Ueb("UDV", "Es dürfen maximal 99 Ergebnisse miteinander verglichen werden"));
                return false;
            }

            // SpaltenIndex finds the grid column by its caption and returns -1 when it is absent.
            int idxIdRLauf = SpaltenIndex(m_FormHaupt.m_DataGrid, "Id Rechenlauf", true);
            if (idxIdRLauf == -1)
            {
                MeldungsFenster.Zeigen(dol.Ueb("UDV", "kann Spalte 'Id Rechenlauf' nicht finden!"));
                return false;
            }

            // IDs der ausgewählten Rechenläufe:
            List<long> idsR = new List<long>(selectedRows.Count);

            // A cell that cannot be converted aborts the whole comparison, showing the exception,
            // before any SQL is built.
            foreach (DataGridViewRow row in selectedRows)
            {
                try
                {
                    idsR.Add(Convert.ToInt32(row.Cells[idxIdRLauf].Value));
                }
                catch (System.Exception error)
                {
                    MeldungsFenster.Zeigen(error);
                    return false;
                }
            }

            // Sort followed by Reverse gives descending order, so the highest id becomes idsR[0],
            // the reference run aliased re00. For example, selecting 12, 40 and 7 gives [40, 12,
            // 7]: run 40 is the base, and runs 12 and 7 become re01 and re02.
            idsR.Sort();
            idsR.Reverse();

            // SQL-Anweisung

            StringBuilder sqlBd = new StringBuilder();

            // KKM results are keyed by topology object, object type (1 is shown as a water node, 2
            // as a water segment), time and variable; the value is rounded to six decimals, and
            // its caption carries the base run id.
            if (_istMethodeFuerKkm)
            {
                sqlBd.AppendFormat(
@"
SELECT DISTINCT 
  re00.objekt_id AS ""{0}"", 
  CASE re00.objekt_typ 
    WHEN 1 
    THEN '{1}'
    WHEN 2 
    THEN '{2}' 
  END AS ""{3}"", 
  more_zeit_text(re00.zeit) AS ""{4}"", 
  re00.var_name AS ""{5}"", 
  ROUND(CAST(re00.var_wert AS NUMERIC), 6) AS ""{6} {7}"", "
                    , dol.Ueb("UDV", "Id Topologieobjekt")
                    , dol.Ueb("UDV", "Gewässerknoten")
                    , dol.Ueb("UDV", "Gewässersegment")
                    , dol.Ueb("UDV", "Topologietyp")
                    , dol.Ueb("UDV", "Zeitbezug")
                    , dol.Ueb("UDV", "Ergebnisvariable")
                    , dol.Ueb("UDV", "Wert Rechenlauf")
                    , idsR[0]);
            }
            else
            {
                // Non-KKM results are keyed by analysis area, point source, year and variable.
                sqlBd.AppendFormat(
@"
SELECT DISTINCT 
  re00.flaechen_id AS ""{0}"", 
  re00.punktquellen_id AS ""{1}"", 
  re00.jahr AS ""{2}"", 
  re00.var_name AS ""{3}"", 
  ROUND(CAST(re00.var_wert AS NUMERIC), 6) AS ""{4} {5}"", "
                    , dol.Ueb("UDV", "Analysegebiet")
                    , dol.Ueb("UDV", "Punktquelle")
                    , dol.Ueb("UDV", "Jahr")
                    , dol.Ueb("UDV", "Ergebnisvariable")
                    , dol.Ueb("UDV", "Wert Rechenlauf")
                    , idsR[0]);
            }

            // The percent difference is NULL when the MoRE 1.0 value is zero, which avoids a
            // division by zero. Example: base 110 and MoRE 1.0 value 100 give an absolute
            // difference of 10 and 10 percent.
            if (basisWertVergleichen && !_istMethodeFuerKkm)
            {
                sqlBd.AppendFormat(
@"
  ROUND(CAST(reMoRE_1_0.wert AS NUMERIC), 6) AS ""{0}"", 
  ROUND(CAST(re00.var_wert - reMoRE_1_0.wert AS NUMERIC), 6) AS ""{1}"", 
  CASE 
    WHEN reMoRE_1_0.wert <> 0 
      THEN ROUND(CAST((re00.var_wert - reMoRE_1_0.wert) / reMoRE_1_0.wert * 100 AS NUMERIC), 6) 
      ELSE NULL 
  END AS ""{2}"", "
                    , dol.Ueb("UDV", "Vergleichswert MoRE 1.0")
                    , dol.Ueb("UDV", "Diff. absolut MoRE 1.0")
                    , dol.Ueb("UDV", "Diff. prozentual MoRE 1.0"));
            }

            // Each further run adds three columns: its value, base minus its value, and that
            // difference relative to its own value. Captions end in the run id padded to three
            // digits, so run 7 shows '007'. Example: re00 = 50 and re01 = 40 give 10 and 25
            // percent.
            for (int i = 1; i < idsR.Count; i++)
            {
                sqlBd.AppendFormat(
@"
  ROUND(CAST(re{0:00}.var_wert AS NUMERIC), 6) AS ""{1} {2:000}"", 
  ROUND(CAST(re00.var_wert - re{0:00}.var_wert AS NUMERIC), 6) AS ""{3} {2:000}"", 
  CASE 
    WHEN re{0:00}.var_wert <> 0 
      THEN ROUND(CAST((re00.var_wert - re{0:00}.var_wert) / re{0:00}.var_wert * 100 AS NUMERIC), 6) 
      ELSE NULL 
  END AS ""{4} {2:000}"", "
                    , i, dol.Ueb("UDV", "Vergleichswert Rechenlauf"), idsR[i], dol.Ueb("UDV", "Differenz absolut Rechenlauf"), dol.Ueb("UDV", "Differenz prozentual Rechenlauf"));
            }

            // Every column fragment ends with ", ", so the last comma is cut before FROM is
            // appended.
            sqlBd.Remove(sqlBd.ToString().LastIndexOf(","), 1);
            // The base table always aliased re00; the prefix picks the kkm_ schema for KKM runs.
            sqlBd.AppendFormat(
@"
FROM 
  {0}ergebnisse.t_rechenlauf_ergebnisse re00 "
                , _istMethodeFuerKkm ? "kkm_" : String.Empty);

            if (basisWertVergleichen && !_istMethodeFuerKkm)
            {
                // A LEFT JOIN keeps base rows that have no MoRE 1.0 counterpart, with NULL
                // comparison columns. The rows match by variable id, year and area within the
                // result set named 'MoRE 1.0'.
                sqlBd.Append(
@"
LEFT JOIN ergebnisse.t_ergebnisse reMoRE_1_0 
ON            re00.id_var = reMoRE_1_0.id_var 
          AND re00.jahr = reMoRE_1_0.jahr 
          AND re00.flaechen_id = reMoRE_1_0.id_flaeche 
          AND reMoRE_1_0.id_ergebnissatz = (
                                             SELECT 
                                               id 
                                             FROM 
                                               ergebnisse.t_ergebnissaetze 
                                             WHERE 
                                               bezeichnung = 'MoRE 1.0' 
                                           ) ");
            }

            // The run id condition sits in ON rather than WHERE. That keeps the join outer: a base
            // row with no match in run i still appears, with NULLs in that run's columns.
            for (int i = 1; i < idsR.Count; i++)
            {
                if (_istMethodeFuerKkm)
                {
                    sqlBd.AppendFormat(
@"
LEFT JOIN kkm_ergebnisse.t_rechenlauf_ergebnisse re{0:00} 
ON            re00.objekt_id = re{0:00}.objekt_id 
          AND re00.objekt_typ = re{0:00}.objekt_typ 
          AND re00.zeit = re{0:00}.zeit 
          AND re00.var_name = re{0:00}.var_name 
          AND re{0:00}.id_rechenlauf = {1} "
                        , i, idsR[i]);
                }
                else
                {
                    // Point sources are compared null-safely, so area-level rows that have no
                    // point source in both runs still pair up.
                    sqlBd.AppendFormat(
@"
LEFT JOIN ergebnisse.t_rechenlauf_ergebnisse re{0:00} 
ON            re00.flaechen_id = re{0:00}.flaechen_id 
          AND (re00.punktquellen_id = re{0:00}.punktquellen_id 
               OR (re00.punktquellen_id IS NULL 
                   AND 
                   re{0:00}.punktquellen_id IS NULL))
          AND re00.jahr = re{0:00}.jahr 
          AND re00.var_name = re{0:00}.var_name 
          AND re{0:00}.id_rechenlauf = {1} "
                        , i, idsR[i]);
                }
            }
            
            // Only rows of the base run define the result. Keys that exist only in the other runs
            // do not appear.
            sqlBd.AppendFormat(
@"
WHERE 
  re00.id_rechenlauf = {0} "
                , idsR[0]);

            // The unadapted text in sqlBd is what the error branch below displays.
            string sql = sqlBd.ToString();

            // Da sowohl SQLite wie auch PostgreSQL benutzt werden können, 
            // muss die SQL-Syntax so angepasst werden, dass beide Systeme damit klarkommen.
            if (istSqLite)
            {
                // On SQLite the dotted schema.table name is wrapped in brackets so it is read as
                // one table name, for example [kkm_ergebnisse.t_rechenlauf_ergebnisse], and
                // NUMERIC casts become REAL; \b prevents partial-word replacements.
                sql = System.Text.RegularExpressions.Regex.Replace(sql, @"(kkm_)?(ergebnisse.t_rechenlauf_ergebnisse)", "[$1$2]");
                sql = System.Text.RegularExpressions.Regex.Replace(sql, @"\bNUMERIC\b", "REAL");
            }

            // The adapter is created by the configured provider factory and runs on the main
            // form's open connection.
            DbDataAdapter da = m_FormHaupt.m_DB.m_DbFactory.CreateDataAdapter();
            da.SelectCommand = m_FormHaupt.m_DB.m_DbFactory.CreateCommand();
            da.SelectCommand.CommandText = sql;
            da.SelectCommand.Connection = m_FormHaupt.m_DB.Verbindung;

            // The form gets the translator, the KKM flag and the still-empty DataSet. The table is
            // bound to it only after filling succeeds.
            FormErgebnisVergleichDX grid = new FormErgebnisVergleichDX();
            grid.EinDol = m_FormHaupt.m_Dol;
            grid.IstMethodeFuerKkm = _istMethodeFuerKkm;
            DataSet ds = new DataSet();
            grid.DataSet = ds;

            try
            {
                // FillSchema comes first so that columns reported as object can be retyped before
                // data is loaded. Both layouts have four key columns (ordinals 0 to 3), which
                // become strings, and every later column becomes double.
                da.FillSchema(ds, SchemaType.Source);

                // Spaltentypen korrigieren:
                foreach (DataColumn col in ds.Tables[0].Columns)
                {
                    if (col.DataType == typeof(object))
                    {
                        col.DataType = col.Ordinal <= 3
                            ? typeof(string)
                            : typeof(double);
                    }
                }

                // Fill loads the rows into the table whose column types were corrected above.
                da.Fill(ds);
                grid.DgvErgebnisVergleich.DataSource = ds.Tables[0].DefaultView;
            }
            catch (System.Exception ex)
            {
                MeldungsFenster.Zeigen(ex);
                // After the exception, the generated SQL is shown to help locate the failing
                // statement.
                MeldungsFenster.Zeigen(sqlBd.ToString());
                return false;
            }

            // The window title names the base run, idsR[0].
            grid.Text = string.Format(dol.Ueb("UDV", @"Ergebnisvergleich zu Rechenlauf {0}"), idsR[0]);
            grid.Show();

            return true;
        }

        ///
        /// Numeriert die Rechenschritte nach der Reihenfolge der Rechenschritt-Spalte neu, sodass immer zweistellige Nummern entstehen.
        /// IstMethodeFuerKkm bestimmt, welche Methode hinter der Funktion ausgeführt wird!
        /// 
        /// 
        public bool SchritteKomplettNeuNummerieren(bool fuerKkm)
        {
            // The flag stays set after the call and also affects later calls that read
            // _istMethodeFuerKkm.
            _istMethodeFuerKkm = fuerKkm;
            return SchritteKomplettNeuNummerieren();
        }

        ///
        /// Numeriert die Rechenschritte nach der Reihenfolge der Rechenschritt-Spalte neu, sodass immer zweistellige Nummern entstehen.
        /// 
        /// 
        public bool SchritteKomplettNeuNummerieren()
        {
            // Only PostgreSQL is supported. SQLite returns true after the message, without
            // touching data.
            if (m_FormHaupt.m_DBMS == DBMS.SQLite)
            {
                MeldungsFenster.Zeigen(m_FormHaupt.m_Dol.Ueb("UDV", "Funktion nur unter PostgreSQL ausführbar."));
                return true;
            }

            // Hier wird mit der PostgreSQL-Syntax gearbeitet

            DBFactory df = m_FormHaupt.m_DB;
            // Both UPDATEs below run inside this transaction and are committed or rolled back
            // together.
            df.TransaktionBeginnen();

            // Within each calculation route, steps are ranked by the integer value of their first
            // digit run, then by text. Steps without digits yield NULL, which PostgreSQL sorts
            // after the numbers in ascending order. The first UPDATE moves every step to rank +
            // 999 formatted as four digits (rank 1 becomes '1000'). The second ranks those
            // temporary values again and writes two digits. Example: '2', '10', '10a' become
            // '1000', '1001', '1002', and then '01', '02', '03'. Identical steps share a rank.
            string s = string.Format(
@"
UPDATE {0}berechnung.t_rechenschritte rs
SET schritt = 
TO_CHAR(
        (
         SELECT 
           rank 
         FROM 
           (
             SELECT 
               id, 
               RANK() OVER (PARTITION BY id_rechenweg ORDER BY CAST(SUBSTRING(schritt FROM E'\\d+') AS INTEGER), schritt) + 999 AS rank
             FROM 
               {0}berechnung.t_rechenschritte 
           ) sub
         WHERE 
           sub.id = rs.id
         ), 'FM0000'); "
                , _istMethodeFuerKkm ? "kkm_" : String.Empty)

     + string.Format(
@"
UPDATE {0}berechnung.t_rechenschritte rs
SET schritt = 
TO_CHAR(
        (
         SELECT 
           rank 
         FROM 
           (
             SELECT 
               id, 
               RANK() OVER (PARTITION BY id_rechenweg ORDER BY CAST(SUBSTRING(schritt FROM E'\\d+') AS INTEGER), schritt) AS rank
             FROM 
               {0}berechnung.t_rechenschritte 
           ) sub
         WHERE 
           sub.id = rs.id
         ), 'FM00'); "
                , _istMethodeFuerKkm ? "kkm_" : String.Empty);

            // Both statements go to the database in a single SQLAktion call. Its result decides
            // between commit and rollback.
            bool erfolg = df.SQLAktion(s);

            if (!erfolg)
            {
                df.TransaktionAbbrechen();
            }
            else
            {
                df.TransaktionBeenden();
            }

            // The grid is reloaded in both cases so it shows the committed or the unchanged
            // numbering.
            m_FormHaupt.DataGridFuellen("", true);
            return erfolg;
        }

        ///
        /// Nummeriert die Schritte in der aktuellen Tabelle nach aufsteigender Größe von SCHRITT neu durch
        /// 
        public bool SchritteNeuNummerieren()
        {
            // The starting point is the SQL the main form used for the current table, including
            // its ordering. That ordering decides the new numbers.
            string sql = m_FormHaupt.m_TabellenInfo.SQL;

            // The ^MutterId placeholder is filled by type: strings and objects are quoted with
            // doubled single quotes, Guids are wrapped in braces, other types are inserted as they
            // are, and an empty value becomes NULL.
            if (m_FormHaupt.m_TabellenInfo.MutterId != "")
            {
                // Es gibt eine von DataGridFuellen.SelectSQL_Bauen() mitgelieferte MutterId-Klausel

                string mutterIdKlausel = m_FormHaupt.m_TabellenInfo.SQL_MutterIdKlausel;

                if (!String.IsNullOrEmpty(m_FormHaupt.m_TabellenInfo.MutterIdWert))
                {
                    if (Regex.IsMatch(m_FormHaupt.m_TabellenInfo.MutterIdFeld_Typ, "String|Object", RegexOptions.IgnoreCase))
                    {
                        mutterIdKlausel = mutterIdKlausel.Replace("^MutterId", "'" + m_FormHaupt.m_TabellenInfo.MutterIdWert.Replace("'", "''") + "'");
                    }
                    else if (m_FormHaupt.m_TabellenInfo.MutterIdFeld_Typ == "Guid")
                    {
                        mutterIdKlausel = mutterIdKlausel.Replace("^MutterId", "{" + m_FormHaupt.m_TabellenInfo.MutterIdWert + "}");
                    }
                    else
                    {
                        mutterIdKlausel = mutterIdKlausel.Replace("^MutterId", m_FormHaupt.m_TabellenInfo.MutterIdWert);
                    }
                }
                else
                {
                    mutterIdKlausel = mutterIdKlausel.Replace("^MutterId", "NULL");
                }

                sql = sql.Replace("^MutterIdKlausel", mutterIdKlausel);
            }

            DBFactory df = m_FormHaupt.m_DB;

            // SQLAbfrage leaves the result in df.Reader; the using block disposes it after all ids
            // are read.
            if (!df.SQLAbfrage(sql))
            {
                return false;
            }

            ArrayList list = new ArrayList();

            using (df.Reader)
            {
                while (df.Reader.Read())
                {
                    try
                    {
                        // A row whose id does not parse as an integer aborts before any update,
                        // showing the exception.
                        int nummerierung = Convert.ToInt32(df.Reader["id"].ToString());
                        list.Add(nummerierung);
                    }
                    catch (Exception ex)
                    {
                        MeldungsFenster.Zeigen(ex);
                        return false;
                    }
                }
            }

            bool erfolg = true;

            df.TransaktionBeginnen();
            // The first pass parks each row on a temporary value 'zzz' + number, counting up from
            // Int32.MaxValue minus the row count. With 3 rows the numbers are MaxValue-3 to
            // MaxValue-1, so the counter never overflows. This clears every row's old value before
            // any final value is written.
            int schleife = Int32.MaxValue - list.Count;

            // Nr in den Bereich MaxValue - Maximale Anzahl von Zeilen + 1 bis MaxValue verlagern.  

            foreach (int nummerierung in list)
            {
                sql = string.Format(
@"
UPDATE 
  {0} 
SET 
  schritt = 'zzz{1:D2}' 
WHERE 
  id = {2}", m_FormHaupt.m_TabellenInfo.Tabelle, schleife++, nummerierung);
                // A failed UPDATE stops the pass and marks the transaction for rollback.
                if (!df.SQLAktion(sql))
                {
                    erfolg = false;
                    break;
                }
            }

            // The second pass writes 1, 2, 3 ... in list order, padded to at least two digits: the
            // first row gets '01', and the hundredth gets '100'.
            schleife = 1;

            // Jetzt in der gewünschten Reihenfolge eintragen

            foreach (int nummerierung in list)
            {
                sql = string.Format(
@"
UPDATE 
  {0} 
SET 
  schritt = '{1:D2}' 
WHERE 
  id = {2}", m_FormHaupt.m_TabellenInfo.Tabelle, schleife++, nummerierung);
                if (!df.SQLAktion(sql))
                {
                    erfolg = false;
                    break;
                }
            }

            // The refreshed grid shows the result of either the commit or the rollback.
            if (!erfolg)
            {
                df.TransaktionAbbrechen();
            }
            else
            {
                df.TransaktionBeenden();
            }

            m_FormHaupt.DataGridFuellen("", true);

            return true;
        }

        ///
        /// Schreibt die Ergebnisse hinein
        /// 
        /// true, wenn nur Endergebnisse ausgegeben werden sollen
        /// true, wenn jedes Jahr auf ein neues Tabellenblatt geschrieben werden soll
        /// true, wenn nach den KKM-Ergebnisen gesucht werden soll
        /// true, wenn die Ausgabe als CSV erfolgen soll
        /// true, wenn erfolgreich, andernfalls false
        public bool ErgebnisseNachExcelSchreiben(bool nurEndergebnisse, bool jahresweiseAusgeben, bool fuerKkm = false, bool alsCsv = false)
        {
            // The KKM flag is stored in the shared field before the private overload reads it, and
            // it stays set afterwards.
            _istMethodeFuerKkm = fuerKkm;
            return ErgebnisseNachExcelSchreiben(nurEndergebnisse, jahresweiseAusgeben, alsCsv);
        }

        ///
        /// Schreibt die Ergebnisse hinein
        /// 
        /// true, wenn nur Endergebnisse ausgegeben werden sollen
        /// true, wenn jedes Jahr auf ein neues Tabellenblatt geschrieben werden soll
        /// true, wenn die Ausgabe als CSV erfolgen soll
        /// true, wenn erfolgreich, andernfalls false
        private bool ErgebnisseNachExcelSchreiben(bool nurEndergebnisse, bool jahresweiseAusgeben, bool alsCsv)
        {
            Dolmetscher dol = m_FormHaupt.m_Dol;
            bool istSqLite = m_FormHaupt.m_DBMS == DBMS.SQLite;

            DataGridViewSelectedRowCollection selectedRows = m_FormHaupt.m_DataGrid.SelectedRows;

            // Without per-year output exactly one row must be selected. With per-year output
            // several rows may be selected: each contributes its year or period, and the run id is
            // taken from the first row.
            if (selectedRows.Count < 1 || (selectedRows.Count != 1 && !jahresweiseAusgeben))
            {
                MeldungsFenster.Zeigen(dol.Ueb("UDV", "Bitte wählen Sie genau einen Rechenlauf aus"));
                return false;
            }

            int idxIdRLauf = -1;
            int idxKnoteng = -1;

            idxIdRLauf = SpaltenIndex(m_FormHaupt.m_DataGrid, "Id Rechenlauf", true);

            if (!jahresweiseAusgeben)
            {
                // The Rechenstapel column is needed only for the file name of a single-run export.
                idxKnoteng = SpaltenIndex(m_FormHaupt.m_DataGrid, "Rechenstapel", true);
            }

            if (idxIdRLauf == -1)
            {
                MeldungsFenster.Zeigen(dol.Ueb("UDV", "kann Spalte 'Id Rechenlauf' nicht finden!"));
                return false;
            }

            int idR = 0;

            // Only the first selected row supplies the run id.
            if (!Int32.TryParse(selectedRows[0].Cells[idxIdRLauf].Value.ToString(), out idR))
            {
                MeldungsFenster.Zeigen(dol.Ueb("UDV", "kann Id des Rechenlaufs nicht erkennen!"));
                return false;
            }

            // Wenn der Rechenlauf einen Bilanzzeitraum hat, muss er anders ausgewertet werden:

            bool istBilanzierungsLauf = false;

            string sql = string.Empty;

            // Only non-KKM runs can be balancing runs. On SQLite the whole dotted table name is
            // quoted and the boolean is written as 1 instead of true. Any returned row marks the
            // run as a balancing run.
            if (!_istMethodeFuerKkm)
            {
                sql = string.Format(
@"
SELECT 
  1 
FROM 
  {1}ergebnisse.t_rechenlaeufe{1} 
WHERE 
      id = {0} 
  AND bilanz_zeitraum = {2} "
                    , idR, istSqLite ? "\"" : String.Empty, istSqLite ? "1" : "true");

                if (!m_FormHaupt.m_DB.SQLAbfrage(sql))
                {
                    return false;
                }

                if (m_FormHaupt.m_DB.Reader.Read())
                {
                    istBilanzierungsLauf = true;
                }

                // The reader is closed so that the DBFactory can run the next query.
                m_FormHaupt.m_DB.Reader.Close();
            }

            // The template is filled after the selected rows are read, for example 'AND jahr IN
            // (...)', and then replaces ^JahresKlausel in the export query.
            string where = jahresweiseAusgeben ? "AND {0} IN ({1}) " : String.Empty;

            if (jahresweiseAusgeben)
            {
                // Balancing runs take their periods from the Bilanzzeitraum column, KKM runs from
                // Zeitbezug, and all other runs from Jahr.
                int idxSpalteBilanzzeitraumJahr = 
                    SpaltenIndex(m_FormHaupt.m_DataGrid, istBilanzierungsLauf ? "Bilanzzeitraum" : _istMethodeFuerKkm ? "Zeitbezug" : "Jahr", false);

                if (idxSpalteBilanzzeitraumJahr > -1)
                {
                    List<string> years = new List<string>(selectedRows.Count);

                    for (int i = 0; i < selectedRows.Count; i++)
                    {
                        string jahr = selectedRows[i].Cells[idxSpalteBilanzzeitraumJahr].Value.ToString();

                        int jahrN;
                        // Hyphens are removed before the number check, so '1-2' is accepted as 12.
                        // Balancing periods skip the check because they are inserted as quoted
                        // text.
                        if (!istBilanzierungsLauf && !Int32.TryParse(jahr.Replace("-", String.Empty), out jahrN))
                        {
                            MeldungsFenster.Zeigen(dol.Ueb("UDV", "kann Jahr nicht als Zahl erkennen!"));
                            return false;
                        }

                        years.Add(jahr);
                    }

                    if (istBilanzierungsLauf)
                    {
                        where = string.Format(where, @"erg.bilanz_zeitraum", string.Join(", ", years.Select(e => "'" + e.Replace("'", "''") + "'")));
                    }
                    else
                    {
                        where = string.Format(where, _istMethodeFuerKkm ? "zeit" : "jahr", string.Join(", ", years.Select(e => e.Replace("-", string.Empty))));
                    }
                }
                else
                {
                    MeldungsFenster.Zeigen(dol.Ueb("UDV", $"kann Spalte für {(istBilanzierungsLauf ? "Bilanzzeitraum" : _istMethodeFuerKkm ? "Zeitbezug" : "Jahr")} nicht finden!"));
                    return false;
                }
            }

            // This query counts results per variable for the run, with the same category and year
            // filters. GibVariablenZuRechenlauf turns it into the variable names used by the
            // export query.
            sql = string.Format(
@"
SELECT 
  var_name, 
  COUNT(*) 
FROM 
  {0}{1}ergebnisse.t_rechenlauf_ergebnisse{0} erg 
WHERE 
  id_rechenlauf = {2} 
  {3}
  {4}
GROUP BY 
  var_name 
ORDER BY 
  var_name " 
                , istSqLite ? "\"" : String.Empty
                , _istMethodeFuerKkm ? "kkm_" : String.Empty
                , idR
                , nurEndergebnisse ? string.Format("AND kategorie = '{0}'", dol.Ueb("Endergebnisse")) : String.Empty
                , where);

            IOrderedEnumerable<string> varNamen = GibVariablenZuRechenlauf(sql, string.Format(
                m_FormHaupt.m_Dol.Ueb("Ergebnisvariablen aus Rechenlauf '{0}'"), idR));

            // An empty or null variable list ends the export without a file and counts as success.
            if (varNamen == null || varNamen.Count() == 0)
            {
                return true;
            }
            
            // The stack value appears in the file name of a single-run export and is empty in
            // per-year mode.
            string knoteng = jahresweiseAusgeben ? String.Empty : selectedRows[0].Cells[idxKnoteng].Value.ToString();

            // The non-KKM export query lists one row per area, year or period, and variable,
            // joined with run, area and variable metadata. Point-source columns are filled only
            // for variables whose metadata art is '5'. {14} adds double quotes around the dotted
            // table names on SQLite, and ^JahresKlausel is still a placeholder at this point.
            sql = string.Format(
@"
SELECT DISTINCT
  erg.flaechen_id AS ""{1}"", 
  erg.{2} AS ""{3}"", 
  erg.var_name AS ""{4}"", 
  erg.var_wert AS ""{5}"", 
  erg.einheit AS ""{6}"", 
  erg.beschreibung AS ""{7}"", 
  erg.kategorie AS ""{8}"", 
  CASE mvg.art 
    WHEN '5' 
    THEN pq.id_punktquelle 
  END AS ""{9}"", 
  CASE mvg.art 
    WHEN '5' 
    THEN pq.anlage_id 
  END AS ""{10}"", 
  CASE mvg.art 
    WHEN '5' 
    THEN pq.anlage_id_art 
  END AS ""{11}"", 
  rl.szenario AS ""{12}"", 
  fl.land AS ""{16}"", 
  fl.bundesland AS ""{17}"", 
  fl.flussgebietseinheit AS ""{18}""
FROM 
  {14}ergebnisse.t_rechenlauf_ergebnisse{14} erg JOIN {14}ergebnisse.t_rechenlaeufe{14} rl 
                                                 ON   erg.id_rechenlauf = rl.id 
                                                 LEFT JOIN {14}eingangsdaten.t_punktquellen{14} pq 
                                                 ON   pq.id_punktquelle = erg.punktquellen_id 
                                                 JOIN {14}metadaten.t_variablen_gesamt{14} mvg 
                                                 ON   (erg.var_name = mvg.name OR erg.id_var = mvg.id) /* für den hässlichen Fall, dass eine Variable nach dem Rechenlauf umbenannt wurde */ 
                                                 JOIN {14}eingangsdaten.t_flaechen{14} fl
                                                 ON   erg.flaechen_id = fl.id
WHERE 
  id_rechenlauf = {0} 
  {13} 
  {15}
  ^JahresKlausel 
ORDER BY 
  erg.flaechen_id, 
  erg.{2}, 
  erg.var_name "
                , idR 
                , dol.Ueb("UDV", "Id Analysegebiet")
                , istBilanzierungsLauf ? "bilanz_zeitraum" : "jahr"
                , istBilanzierungsLauf ? dol.Ueb("UDV", "Bilanzzeitraum") : dol.Ueb("UDV", "Jahr")
                , dol.Ueb("UDV", "Variable")
                , dol.Ueb("UDV", "Wert")
                , dol.Ueb("UDV", "Einheit")
                , dol.Ueb("UDV", "Beschreibung").AlsTextFuerSql()
                , dol.Ueb("UDV", "Kategorie")
                , dol.Ueb("UDV", "Id Punktquelle")
                , dol.Ueb("UDV", "Id Anlage")
                , dol.Ueb("UDV", "Art Id Anlage")
                , dol.Ueb("UDV", "Szenario").AlsTextFuerSql()
                , nurEndergebnisse ? string.Format("AND erg.kategorie = '{0}'", dol.Ueb("Endergebnisse")) : String.Empty
                , istSqLite ? "\"" : String.Empty
                , string.Format("AND erg.var_name IN ({0}) ", string.Join(", ", varNamen.Select(e => "'" + e.Replace("'", "''") + "'")))
                , dol.Ueb("UDV", "Land")
                , dol.Ueb("UDV", "Bundesland")
                , dol.Ueb("UDV", "Flussgebietseinheit"));

            // For KKM runs the query is replaced completely. GROUP_CONCAT is the SQLite
            // counterpart of PostgreSQL's sorted STRING_AGG for joining several edge ids or area
            // attributes into one text.
            if (_istMethodeFuerKkm)
            {
                string stringAgg = istSqLite
                    ? "GROUP_CONCAT(DISTINCT CAST({0} AS TEXT))"
                    : "STRING_AGG(DISTINCT CAST({0} AS TEXT), ', ' ORDER BY CAST({0} AS TEXT))";

                string stringAggDiffNull = istSqLite
                    ? "GROUP_CONCAT(DISTINCT COALESCE({0}))"
                    : "STRING_AGG(DISTINCT COALESCE({0}), ', ')";

                // For a segment (type 2), eka supplies its upstream and downstream nodes and flka
                // its area. For a node (type 1), edges ending at it (eknu) are listed as the edges
                // above and edges starting at it (ekno) as the edges below, and flkn supplies the
                // area attributes. COALESCE takes whichever side is not NULL. Grouping by erg.id
                // folds the several edge matches back into one row per result. ORDER BY 1, 2, 8, 7
                // sorts by type, object, variable and then time.
                sql = string.Format(
@"
SELECT 
  CASE erg.objekt_typ 
    WHEN 1 
    THEN '{8}'
    WHEN 2 
    THEN '{9}' 
  END AS ""{10}"", 
  erg.objekt_id AS ""{1}"", 
  eka.id_knoten_oberlieger AS ""{14}"", 
  eka.id_knoten_unterlieger AS ""{15}"",
  {18} AS ""{16}"",
  {19} AS ""{17}"",
  more_zeit_text(erg.zeit) AS ""{2}"", 
  erg.var_name AS ""{3}"", 
  erg.var_wert AS ""{4}"", 
  erg.einheit AS ""{5}"", 
  erg.beschreibung AS ""{6}"", 
  erg.kategorie AS ""{7}"", 
  rl.szenario AS ""{11}"", 
  {21} AS ""{24}"", 
  {22} AS ""{25}"", 
  {23} AS ""{26}"" 
FROM 
  {13}kkm_ergebnisse.t_rechenlauf_ergebnisse{13} erg JOIN {13}kkm_ergebnisse.t_rechenlaeufe{13} rl 
                                                     ON   erg.id_rechenlauf = rl.id 
                                                     LEFT JOIN {13}kkm_eingangsdaten.t_kanten{13} eka 
                                                     ON        erg.objekt_id = eka.id 
                                                               AND erg.objekt_typ = 2 
                                                     LEFT JOIN {13}kkm_eingangsdaten.t_kanten{13} eknu 
                                                     ON        erg.objekt_id = eknu.id_knoten_unterlieger 
                                                               AND erg.objekt_typ = 1 
                                                     LEFT JOIN {13}kkm_eingangsdaten.t_kanten{13} ekno 
                                                     ON        erg.objekt_id = ekno.id_knoten_oberlieger 
                                                               AND erg.objekt_typ = 1 
                                                     LEFT JOIN {13}eingangsdaten.t_flaechen{13} flka 
                                                     ON        erg.objekt_typ = 2 AND eka.id_analysegebiet = flka.id
                                                     LEFT JOIN {13}eingangsdaten.t_flaechen{13} flkn 
                                                     ON        erg.objekt_typ = 1 AND ekno.id_analysegebiet = flkn.id
WHERE 
  erg.id_rechenlauf = {0} 
  {12} 
  {20}
  ^JahresKlausel 
GROUP BY 
  erg.id, 
  erg.objekt_typ, 
  erg.objekt_id, 
  eka.id_knoten_oberlieger, 
  eka.id_knoten_unterlieger, 
  erg.zeit, 
  erg.var_name, 
  erg.var_wert, 
  erg.einheit, 
  erg.beschreibung, 
  erg.kategorie, 
  rl.szenario 
ORDER BY 
  1, 
  2, 
  8, 
  7 "
                    , idR
                    , dol.Ueb("UDV", "Id Topologieobjekt")
                    , dol.Ueb("UDV", "Zeitbezug")
                    , dol.Ueb("UDV", "Variable")
                    , dol.Ueb("UDV", "Wert")
                    , dol.Ueb("UDV", "Einheit")
                    , dol.Ueb("UDV", "Beschreibung").AlsTextFuerSql()
                    , dol.Ueb("UDV", "Kategorie")
                    , dol.Ueb("UDV", "Gewässerknoten")
                    , dol.Ueb("UDV", "Gewässersegment")
                    , dol.Ueb("UDV", "Topologietyp")
                    , dol.Ueb("UDV", "Szenario").AlsTextFuerSql()
                    , nurEndergebnisse ? string.Format("AND erg.kategorie = '{0}'", dol.Ueb("Endergebnisse")) : String.Empty
                    , istSqLite ? "\"" : String.Empty
                    , dol.Ueb("UDV", "Knoten Oberlieger")
                    , dol.Ueb("UDV", "Knoten Unterlieger")
                    , dol.Ueb("UDV", "Kante Oberhalb")
                    , dol.Ueb("UDV", "Kante Unterhalb")
                    , string.Format(stringAgg, "eknu.id")
                    , string.Format(stringAgg, "ekno.id")
                    , string.Format("AND erg.var_name IN ({0}) ", string.Join(", ", varNamen.Select(e => "'" + e.Replace("'", "''") + "'")))
                    , string.Format(stringAggDiffNull, "flka.land, flkn.land")
                    , string.Format(stringAggDiffNull, "flka.bundesland, flkn.bundesland")
                    , string.Format(stringAggDiffNull, "flka.flussgebietseinheit, flkn.flussgebietseinheit")
                    , dol.Ueb("UDV", "Land")
                    , dol.Ueb("UDV", "Bundesland")
                    , dol.Ueb("UDV", "Flussgebietseinheit"));

            }

            // The year clause, or an empty string, goes into whichever query was built last.
            sql = sql.Replace("^JahresKlausel", where);

            SYVELIO.ExcelXMLSchreiben schreiben = new SYVELIO.ExcelXMLSchreiben();
            try
            {
                DBFactory df = m_FormHaupt.m_DB;

                // The writer works on a cloned factory with its own connection, so the export does
                // not share the main form's connection.
                schreiben.EinDBFactory = df.Klonen();

                if (!schreiben.EinDBFactory.Verbinden(df.Provider, df.VerbindungsString))
                {
                    return false;
                }

                if (!istSqLite)
                {
                    // On PostgreSQL, SET LOCAL raises work_mem only inside this transaction. The
                    // ROLLBACK in finally ends the transaction and discards the setting; the
                    // export only reads.
                    schreiben.EinDBFactory.SQLAktion("BEGIN; SET LOCAL work_mem = '512MB'; ");
                }

                schreiben.EinExcelStarten = true;
                schreiben.EinTabellenBlattName = "MoRE-Export";
                schreiben.EinSQL = sql;
                // The name combines the translated word for calculation run, the id padded to five
                // digits and the stack. For example, run 42 with stack 'A' gives
                // Rechenlauf_00042_A.xls.
                schreiben.EinDateiName = string.Format(
                    dol.Ueb("UDV", "Rechenlauf") + "_{0:d5}_{1}.xls", idR, knoteng);

                // ErzeugeXlsOderCsv receives the configured writer and the CSV flag, and its
                // result is returned. Exceptions are shown in a message box and give false.
                return ErzeugeXlsOderCsv(schreiben, alsCsv);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
            finally
            {
                if (!istSqLite)
                {
                    schreiben.EinDBFactory.SQLAktion("ROLLBACK; ");
                }
            }

        }

        ///
        /// Schreibt das ausführliche Protokoll der ausgewählten Rechenläufe nach Excel
        /// 
        /// 
        /// 
        /// 
        public bool AusfuehrlichesProtokollNachExcelSchreiben(bool jahresweiseAusgeben, bool fuerKkm = false, bool alsCsv = false)
        {
            // The flag is stored before delegating and stays set afterwards. The two-parameter
            // overload produces the protocol export.
            _istMethodeFuerKkm = fuerKkm;
            return AusfuehrlichesProtokollNachExcelSchreiben(jahresweiseAusgeben, alsCsv);
        }

    }
}
