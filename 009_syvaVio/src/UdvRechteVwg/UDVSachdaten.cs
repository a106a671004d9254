/*
 * Reads the records of one user-defined table from a SQLite file, keeps only the rows whose
 * mother-id column matches a given value, and returns them as a DataTable. The caller sets the
 * Ein... properties and then calls Ausgeben. Ausgeben opens the database and runs four queries in
 * turn: the visible fields minus hidden field groups, the name of the table's mother-id field,
 * that field's alias and type, and finally the data query built from those results. Every failure
 * path returns false and leaves a message in AusStatus. The single DBSQLite instance is released
 * by Dispose or the finalizer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using SYVELIO;

namespace syvaVio.UdvRechteVwg
{
    /// <summary>
    /// Daten aus der SQLite DB lesen und ausgeben
    /// </summary>
    public class UDVSachdaten : IDisposable
    {
        /// <summary>
        /// SQLite - Datenbankverbindung
        /// </summary>
        private DBSQLite m_DBSQLite = new DBSQLite();
        /// <summary>
        /// Eingabe: Pfad zur SQLite DB
        /// </summary>
        public string EinSQLitePfad { get; set; }
        /// <summary>
        /// Eingabe: SQLite DB - Tabellen-ID (_UDVTabID)
        /// </summary>
        public string EinUDVTabId { get; set; }
        /// <summary>
        /// Eingabe: SQLite DB - Mutter_ID
        /// </summary>
        public string EinUDVMutterIdWert { get; set; }
        /// <summary>
        /// Eingabe: auszublendende Feldgruppen
        /// </summary>
        public List<FeldGruppenInfo> Ein_Recht_FeldGruppenAusblenden { get; set; }
        /// <summary>
        /// Ausgabe: Ergebnis der Funktion ("ok", Fehlertext)
        /// </summary>
        public string AusStatus { get; set; }
        /// <summary>
        /// Ausgabe: ausgelesene Daten
        /// </summary>
        public DataTable AusDataTable { get; set; }

        /// <summary>
        /// Daten aus der SQLite DB lesen und ausgeben
        /// </summary>
        /// <returns>false = Fehler, true = ok, "AusDataTable"</returns>
        public bool Ausgeben()
        {
            // Reset at the start so a successful run reports "ok" even after an earlier failed
            // call.
            AusStatus = "ok";
            m_DBSQLite.FehlerMeldungAusgeben = false;

            // Verbindung zur SQLite DB
            string SQLConString = string.Format
                ("Data Source={0};FailIfMissing=true;Read Only=True", EinSQLitePfad);
            m_DBSQLite.FehlerMeldungAusgeben = false;
            // The connection string uses FailIfMissing=true and Read Only=True, so a wrong path
            // makes connecting fail instead of creating an empty database file.
            if (!m_DBSQLite.Verbinden(SQLConString))
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }

            // Tabellen-ID für SQL-Literale und Bezeichner maskieren
            string tabIdLiteral = (EinUDVTabId ?? "").Replace("'", "''");
            // The literal form doubles single quotes for use inside '...'. The identifier form
            // doubles ']' for use inside [...], so a]b is written as [a]]b]. A null id becomes an
            // empty string in both forms.
            string tabIdBezeichner = (EinUDVTabId ?? "").Replace("]", "]]");

            // alle Felder einer Tabelle außer der Systemfelder abfragen
            string sql = string.Format
                ("SELECT " +
                 " FeldGruppe, " +
                 " FeldIndex, " +
                 " CASE " +
                 "  WHEN FeldAlias is null OR trim(FeldAlias) = '' THEN FeldName " +
                 "  ELSE FeldAlias " +
                 " END FeldAlias " +
                 "FROM " +
                 " [_UDV:T_Sachdaten_Felder] " +
                 "WHERE " +
                 " TabellenId = '{0}' " +
                 " and sichtbar = 1 " +    // nicht sichtbare Felder nicht ausgeben
                 "ORDER BY " +
                 " 1, 2", tabIdLiteral);
            // The query returns group, index and display name, where the display name falls back
            // to FeldName when the alias is null or blank. Rows are ordered by group and then by
            // index, which fixes the column order of the final result.
            if (!m_DBSQLite.SQLAbfrage(sql))
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }
            StringBuilder FeldQuelleUndAlias = new StringBuilder();
            while (m_DBSQLite.Reader.Read())
            {
                // A field is skipped when its group is listed in Ein_Recht_FeldGruppenAusblenden
                // for this same table id.
                string FeldGruppe = m_DBSQLite.Reader[0].ToString();

                // Abfrage der auszublendenden Felder
                if (Ein_Recht_FeldGruppenAusblenden != null &&
                    Ein_Recht_FeldGruppenAusblenden.Exists(item => item.TabellenId == EinUDVTabId &&
                        item.FeldGruppenName == FeldGruppe))
                    continue;

                // A separator is added only between entries, so the list has no leading comma.
                if (FeldQuelleUndAlias.Length > 0)
                {
                    FeldQuelleUndAlias.Append(", ");
                }
                // Column 2 is the display name, which is trimmed and bracketed. For example, "
                // Name " becomes [Name].
                FeldQuelleUndAlias.Append("[" + m_DBSQLite.Reader[2].ToString().Trim() + "]");
            }
            m_DBSQLite.Reader.Close();

            // This is the select list for the final query. If every field is hidden or none is
            // visible, it is empty, the final SELECT fails inside the try below, and Ausgeben
            // returns false.
            string sql2 = FeldQuelleUndAlias.ToString();

            // Abfrage der Mutter_Id-Bezeichnung der Tabelle
            string UDVMutterIdFeld = "";
            string UDVMutterIdFeldBez = "";
            string FeldTyp = "";

            sql = string.Format
                ("SELECT " +
                    "MutterIdFeld " +
                    "FROM " +
                    "[_UDV:T_Sachdaten_Tabellen] " +
                    "WHERE " +
                    "Id = '{0}'", tabIdLiteral);

            if (!m_DBSQLite.SQLAbfrage(sql))
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }

            // Only the first row is read. If there is no row, UDVMutterIdFeld stays "".
            if (m_DBSQLite.Reader.Read())
            {
                UDVMutterIdFeld = m_DBSQLite.Reader[0].ToString();
                m_DBSQLite.Reader.Close();
            }

            // Bezeichnung zum Vergleichsfeld aus der Feldinfo abfragen
            sql = string.Format
                ("SELECT " +
                    "FeldAlias, " +
                    "FeldTyp " +
                    "FROM " +
                    "[_UDV:T_Sachdaten_Felder] " +
                    "WHERE " +
                    "TabellenId = '{0}' " +
                    "AND FeldName = '{1}' ", tabIdLiteral, UDVMutterIdFeld.Replace("'", "''"));
            if (!m_DBSQLite.SQLAbfrage(sql))
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }

            if (m_DBSQLite.Reader.Read())
            {
                // FeldTyp comes from here and decides below whether the comparison value is
                // quoted.
                UDVMutterIdFeldBez = m_DBSQLite.Reader[0].ToString();
                FeldTyp = m_DBSQLite.Reader[1].ToString();
                m_DBSQLite.Reader.Close();
            }

            // Falls noch nicht gesetzt - mit der Vergleichsfeld-Feldbezeichnung belegen
            if( UDVMutterIdFeldBez == "")
            {
                // The WHERE clause names the column by alias. It falls back to the raw field name
                // when no alias was found.
                UDVMutterIdFeldBez = UDVMutterIdFeld;
            }

            // Datensätze der Tabelle zur Mutter_ID abfragen,
            // Ergebnis als DataTable zurückgeben
            string vergl_Mutter_Wert = EinUDVMutterIdWert;
            double zahl;
            // The value is quoted when the field type contains String or Guid, or when it does not
            // parse as an invariant-culture number. For example, "42" with type Int32 stays 42,
            // while "42" with type String becomes '42'. "ab'c" becomes 'ab''c', and null becomes
            // ''.
            if(Regex.IsMatch(FeldTyp, "String|Guid") ||
               !double.TryParse(EinUDVMutterIdWert, NumberStyles.Float, CultureInfo.InvariantCulture, out zahl))
            {
                vergl_Mutter_Wert = "'" + (EinUDVMutterIdWert ?? "").Replace("'", "''") + "'";
            }

            // The result is ordered by [_UDVSortierindex], so the data table must contain that
            // column or the query fails.
            sql = string.Format
                ("SELECT {0} FROM " +
                 " [{1}] " +
                 "WHERE " +
                 " [{2}] = {3} " +
                 "ORDER BY " +
                 " [_UDVSortierindex]",sql2, tabIdBezeichner, UDVMutterIdFeldBez, vergl_Mutter_Wert);

            try
            {
                // The adapter reuses the connection already opened by DBSQLite. The table it fills
                // is read back by the same name, "UDVSachdaten".
                System.Data.SQLite.SQLiteDataAdapter dataadapter =
                    new System.Data.SQLite.SQLiteDataAdapter(sql, m_DBSQLite.Verbindung);
                DataSet ds = new DataSet();
                dataadapter.Fill(ds, "UDVSachdaten");

                AusDataTable = ds.Tables["UDVSachdaten"];

                dataadapter.Dispose();
                GC.Collect();
            }
            catch (Exception esql)
            {
                // The exception message and stack trace go to AusStatus. AusDataTable keeps
                // whatever value it had before.
                AusStatus = esql.Message + "\n\n" + esql.StackTrace;
                return false;
            }

            return true;
        }

        /// <summary>
        /// SQLite - Datenbankverbindung schließen
        /// </summary>
        private void Schliessen()
        {
            // Exceptions from disposing are swallowed, so neither Dispose nor the finalizer throws
            // from here.
            try
            {
                if (m_DBSQLite != null)
                {
                    m_DBSQLite.Dispose();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// SQLite - Datenbankverbindung schließen
        /// </summary>
        public void Dispose()
        {
            Schliessen();
        }

        /// <summary>
        /// SQLite - Datenbankverbindung schließen
        /// </summary>
        ~UDVSachdaten()
        {
            // The finalizer takes the same close path as an explicit Dispose.
            Dispose();
        }
    }
}
