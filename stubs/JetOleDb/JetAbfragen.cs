// Ersatz für die Access-Datenbank-Engine (Jet/ACE): gespeicherte Abfragen über andere Dateien ("… IN 'x.mdb'") und über
// solche Abfragen. SQLite hält keine Sicht, die eine eingebundene Datei nennt; Access hält die Abfrage und führt sie aus,
// wenn sie gelesen wird. Hier steht sie als Jet-SQL in einer Platzhalter-Sicht der Datei
// ("CREATE VIEW name AS SELECT '<Jet-SQL>' AS JetAbfrage WHERE 0"); liest eine Anweisung sie, legt der Ersatz sie auf dieser
// Verbindung als TEMP-Sicht gleichen Namens an (SQLite sucht temp vor main) und bindet die Dateien ein, die sie nennt
// (SQLite: höchstens 10 eingebundene Dateien je Verbindung).
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace JetOleDb
{
    internal static class JetAbfragen
    {
        sealed class Zustand
        {
            public long Version = -1;
            public Dictionary<string, string> Gespeichert = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public HashSet<string> Temp = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        }

        static readonly ConditionalWeakTable<SQLiteConnection, Zustand> Zustaende = new ConditionalWeakTable<SQLiteConnection, Zustand>();
        static readonly Regex Platzhalter = new Regex(@" AS SELECT '((?:[^']|'')*)' AS JetAbfrage WHERE 0$", RegexOptions.Singleline);

        /// <summary>
        /// Vor dem Ausführen: CREATE VIEW/PROCEDURE über andere Dateien oder gespeicherte Abfragen legt die Abfrage als
        /// Platzhalter ab; jede lesende Anweisung bekommt die gespeicherten Abfragen, die sie nennt, als TEMP-Sichten.
        /// </summary>
        internal static void Vorbereiten(OleDbConnection con, JetAnweisung anw)
        {
            var z = Zustaende.GetOrCreateValue(con.Innen);
            Aktualisieren(con.Innen, z);
            if (anw.Verb == "CREATE" && anw.Abfrage != null && anw.Tabelle != null)
            {
                if (anw.Anhaenge.Count == 0 && !Verweise(anw.Anweisungen, z).Any(n => !string.Equals(n, anw.Tabelle, StringComparison.OrdinalIgnoreCase))) return;
                anw.Anhaenge.Clear();
                anw.Anweisungen.Clear();
                anw.Anweisungen.Add(string.Format("CREATE VIEW [{0}] AS SELECT {1} AS JetAbfrage WHERE 0", anw.Tabelle.Replace("]", "]]"), JetSql.Literal(anw.Abfrage)));
                anw.Haupt = 0;
                return;
            }
            if (z.Gespeichert.Count == 0 || anw.Verb == "CREATE" || anw.Verb == "DROP" || anw.Verb == "ALTER") return;
            var anweisungen = new List<string>(anw.Anweisungen);
            if (anw.SelectIntoAbfrage != null) anweisungen.Add(anw.SelectIntoAbfrage);
            foreach (string name in Verweise(anweisungen, z)) Anlegen(con, z, name, new HashSet<string>(StringComparer.OrdinalIgnoreCase));
        }

        /// <summary>Gespeicherte Abfragen neu lesen, wenn sich das Schema der Datei geändert hat; die TEMP-Sichten einer
        /// geänderten oder gelöschten Abfrage gelten dann nicht mehr.</summary>
        static void Aktualisieren(SQLiteConnection con, Zustand z)
        {
            long version = Convert.ToInt64(Skalar(con, "PRAGMA main.schema_version", null));
            if (version == z.Version) return;
            z.Version = version;
            var neu = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            using (var cmd = con.CreateCommand())
            {
                cmd.CommandText = "SELECT name, sql FROM main.sqlite_master WHERE type = 'view' AND instr(sql, ' AS JetAbfrage WHERE 0') > 0";
                using (var r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        var m = Platzhalter.Match(r.GetString(1));
                        if (m.Success) neu[r.GetString(0)] = m.Groups[1].Value.Replace("''", "'");
                    }
                }
            }
            bool gleich = neu.Count == z.Gespeichert.Count && neu.All(kv => z.Gespeichert.TryGetValue(kv.Key, out string alt) && alt == kv.Value);
            z.Gespeichert = neu;
            if (gleich) return;
            foreach (string name in z.Temp) Ausfuehren(con, "DROP VIEW IF EXISTS temp.[" + name.Replace("]", "]]") + "]");
            z.Temp.Clear();
        }

        /// <summary>Die gespeicherten Abfragen, die die Anweisungen nennen.</summary>
        static IEnumerable<string> Verweise(IEnumerable<string> anweisungen, Zustand z)
        {
            return anweisungen.SelectMany(JetSql.Zerlege)
                .Where(t => t.Art == TokArt.Name || t.Art == TokArt.Klammername)
                .Select(t => JetSql.Entklammern(t.Text))
                .Where(z.Gespeichert.ContainsKey)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        /// <summary>Die Abfrage als TEMP-Sicht dieser Verbindung, zuvor die Dateien und Abfragen, die sie nennt.</summary>
        static void Anlegen(OleDbConnection con, Zustand z, string name, HashSet<string> besucht)
        {
            string temp = "[" + name.Replace("]", "]]") + "]";
            if (!besucht.Add(name)) return;
            if (z.Temp.Contains(name) && Convert.ToInt64(Skalar(con.Innen, "SELECT count(*) FROM sqlite_temp_master WHERE type = 'view' AND name = @name", name)) > 0) return;
            var anw = JetSql.Umsetzen(z.Gespeichert[name], con.AnhangAlias);
            con.Einbinden(anw.Anhaenge);
            foreach (string n in Verweise(anw.Anweisungen, z)) Anlegen(con, z, n, besucht);
            Ausfuehren(con.Innen, "DROP VIEW IF EXISTS temp." + temp);
            Ausfuehren(con.Innen, "CREATE TEMP VIEW " + temp + " AS " + anw.Anweisungen[anw.Haupt]);
            z.Temp.Add(name);
        }

        static object Skalar(SQLiteConnection con, string sql, string name)
        {
            using (var cmd = con.CreateCommand())
            {
                cmd.CommandText = sql;
                if (name != null) cmd.Parameters.AddWithValue("@name", name);
                return cmd.ExecuteScalar();
            }
        }

        static void Ausfuehren(SQLiteConnection con, string sql)
        {
            using (var cmd = con.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
        }
    }
}
