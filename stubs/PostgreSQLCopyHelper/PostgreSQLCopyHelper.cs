// Ersatz für PostgreSQLCopyHelper<T> (Paket PostgreSQLCopyHelper): Spalten werden zugeordnet, SaveAll schreibt per COPY ... FROM STDIN (FORMAT BINARY).
using System;
using System.Collections.Generic;
using System.Linq;
using Npgsql;
using NpgsqlTypes;

namespace PostgreSQLCopyHelper
{
    public class PostgreSQLCopyHelper<TEntity>
    {
        private readonly string m_Schema;
        private readonly string m_Tabelle;
        private readonly List<Spalte> m_Spalten = new List<Spalte>();

        private class Spalte
        {
            public string Name;
            public NpgsqlDbType Typ;
            public Func<TEntity, object> Wert;
        }

        public PostgreSQLCopyHelper(string schemaName, string tableName)
        {
            m_Schema = schemaName;
            m_Tabelle = tableName;
        }

        public PostgreSQLCopyHelper<TEntity> MapInteger(string columnName, Func<TEntity, int?> wert)
        {
            // This stub offers only integer and text mappings; the PostgreSQLCopyHelper package
            // has many more Map methods.
            return Zuordnen(columnName, NpgsqlDbType.Integer, x => wert(x));
        }

        public PostgreSQLCopyHelper<TEntity> MapText(string columnName, Func<TEntity, string> wert)
        {
            return Zuordnen(columnName, NpgsqlDbType.Text, x => wert(x));
        }

        private PostgreSQLCopyHelper<TEntity> Zuordnen(string name, NpgsqlDbType typ, Func<TEntity, object> wert)
        {
            m_Spalten.Add(new Spalte { Name = name, Typ = typ, Wert = wert });
            return this;
        }

        private static string Bezeichner(string name)
        {
            // Names are always quoted here, so they match case-sensitively; the package quotes
            // them only when UsePostgresQuoting is turned on.
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        public ulong SaveAll(NpgsqlConnection connection, IEnumerable<TEntity> entities)
        {
            string ziel = (string.IsNullOrEmpty(m_Schema) ? "" : Bezeichner(m_Schema) + ".") + Bezeichner(m_Tabelle);
            string befehl = string.Format("COPY {0} ({1}) FROM STDIN (FORMAT BINARY)", ziel, string.Join(", ", m_Spalten.Select(s => Bezeichner(s.Name))));
            using (NpgsqlBinaryImporter importer = connection.BeginBinaryImport(befehl))
            {
                ulong anzahl = 0;
                foreach (TEntity eintrag in entities)
                {
                    ++anzahl;
                    importer.StartRow();
                    foreach (Spalte s in m_Spalten)
                    {
                        object wert = s.Wert(eintrag);
                        if (wert == null)
                            importer.WriteNull();
                        else
                            importer.Write(wert, s.Typ);
                    }
                }
                importer.Complete();
                return anzahl;
            }
        }
    }
}
