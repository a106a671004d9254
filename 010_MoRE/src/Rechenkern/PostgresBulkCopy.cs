/*
 * Writes a list of RechenlaufErgebnis into ergebnisse.t_rechenlauf_ergebnisse with one binary
 * COPY, one row per element. Set Verbindung and Daten first, then call Import. Import opens the
 * connection only if it is not already open, and Dispose disposes it.
 */
using System;
using System.Collections.Generic;

using Npgsql;
using NpgsqlTypes;

namespace MoRE.Rechenkern
{
    /// <summary>
    /// Schreibt die gesammelten Rechenlauf-Ergebnisse per binärem COPY nach ergebnisse.t_rechenlauf_ergebnisse
    /// (schneller als einzelne INSERTs). Die Verbindung wird geöffnet, falls sie noch zu ist, und beim Dispose geschlossen.
    /// </summary>
    public class PostgresBulkCopy : IDisposable
    {
        /// <summary>
        /// die Verbindung zur PostgreSQL-Datenbank
        /// </summary>
        public NpgsqlConnection Verbindung { get; set; }

        /// <summary>
        /// die zu schreibenden Ergebnisse
        /// </summary>
        public List<RechenlaufErgebnis> Daten { get; set; }

        /// <summary>
        /// Import der Ergebnisliste
        /// </summary>
        public void Import()
        {
            // Returns before touching the connection, so a null or empty list opens nothing and
            // sends no COPY.
            if (Daten == null || Daten.Count == 0)
                return;

            if (Verbindung.State != System.Data.ConnectionState.Open)
                Verbindung.Open();

            // The column list fixes the field order; every Write below must follow it exactly,
            // with types matching the columns.
            using (NpgsqlBinaryImporter importer = Verbindung.BeginBinaryImport(@"
COPY ergebnisse.t_rechenlauf_ergebnisse 
( id_rechenlauf, flaechen_id, jahr, var_name, var_wert, 
  beschreibung, kategorie, einheit, id_var, bilanz_zeitraum, punktquellen_id ) 
FROM STDIN (FORMAT BINARY) "))
            {
                foreach (RechenlaufErgebnis erg in Daten)
                {
                    // Each row receives exactly eleven fields, one for each listed column.
                    importer.StartRow();
                    importer.Write(erg.Id_rechenlauf, NpgsqlDbType.Bigint);
                    importer.Write(erg.Flaechen_id, NpgsqlDbType.Bigint);
                    // Jahr is cast to int, because binary COPY needs the value width to match the
                    // integer column.
                    importer.Write((int)erg.Jahr, NpgsqlDbType.Integer);
                    Text(importer, erg.Var_name);
                    importer.Write(erg.Var_wert, NpgsqlDbType.Double);
                    Text(importer, erg.Beschreibung);
                    Text(importer, erg.Kategorie);
                    Text(importer, erg.Einheit);
                    importer.Write(erg.Id_var, NpgsqlDbType.Bigint);
                    Text(importer, erg.Bilanz_zeitraum);
                    importer.Write(erg.Punktquellen_id, NpgsqlDbType.Bigint);
                }
                // Complete commits the rows; if anything throws earlier, disposing the importer
                // without Complete cancels the whole COPY, so no rows are written.
                importer.Complete();
            }
        }

        /// <summary>
        /// A null string is written as SQL NULL; any other string is written as text.
        /// </summary>
        private static void Text(NpgsqlBinaryImporter importer, string wert)
        {
            if (wert == null)
                importer.WriteNull();
            else
                importer.Write(wert, NpgsqlDbType.Text);
        }

        /// <summary>
        /// Setting Verbindung to null makes repeated Dispose calls harmless.
        /// </summary>
        public void Dispose()
        {
            if (Verbindung != null)
            {
                Verbindung.Dispose();
                Verbindung = null;
            }
        }
    }
}
