// Ersatz für die Schema-Abfragen des Jet/ACE-OLE-DB-Providers (GetOleDbSchemaTable/GetSchema: Tables, Columns, …)
// über die Tabellen einer SQLite-Datei, mit den Spalten, die OLE DB dafür liefert.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SQLite;
using System.Linq;
using System.Text.RegularExpressions;

namespace JetOleDb
{
    internal static class JetSchema
    {
        static string Einschraenkung(object[] r, int i)
        {
            if (r == null || i >= r.Length || r[i] == null || r[i] is DBNull) return null;
            string s = r[i].ToString();
            return s.Length == 0 ? null : s;
        }

        static List<KeyValuePair<string, string>> TabellenListe(SQLiteConnection con)
        {
            var l = new List<KeyValuePair<string, string>>();
            using (var cmd = con.CreateCommand())
            {
                // Only user tables and views are listed, typed TABLE or VIEW; Jet also reports its
                // system tables, with TABLE_TYPE values such as SYSTEM TABLE, which this stub
                // never produces.
                cmd.CommandText = "SELECT name, type FROM sqlite_master WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite_%' ORDER BY name";
                using (var r = cmd.ExecuteReader())
                {
                    while (r.Read()) l.Add(new KeyValuePair<string, string>(r.GetString(0), r.GetString(1) == "view" ? "VIEW" : "TABLE"));
                }
            }
            return l;
        }

        internal static DataTable Tabellen(SQLiteConnection con, object[] r, bool excel)
        {
            var t = new DataTable("Tables");
            t.Columns.Add("TABLE_CATALOG", typeof(string));
            t.Columns.Add("TABLE_SCHEMA", typeof(string));
            t.Columns.Add("TABLE_NAME", typeof(string));
            t.Columns.Add("TABLE_TYPE", typeof(string));
            t.Columns.Add("TABLE_GUID", typeof(Guid));
            t.Columns.Add("DESCRIPTION", typeof(string));
            t.Columns.Add("TABLE_PROPID", typeof(long));
            t.Columns.Add("DATE_CREATED", typeof(DateTime));
            t.Columns.Add("DATE_MODIFIED", typeof(DateTime));
            string name = Einschraenkung(r, 2), typ = Einschraenkung(r, 3);
            foreach (var kv in TabellenListe(con))
            {
                if (name != null && !string.Equals(name.Trim('\''), kv.Key, StringComparison.OrdinalIgnoreCase)) continue;
                if (typ != null && !string.Equals(typ, kv.Value, StringComparison.OrdinalIgnoreCase)) continue;
                // Excel-Blätter mit Leer- oder Sonderzeichen nennt Jet in Hochkommas ('Blatt 1$')
                string tn = excel && !Regex.IsMatch(kv.Key, @"^\w+\$$") ? "'" + kv.Key + "'" : kv.Key;
                // Catalog, schema, GUID, description and both dates stay DBNull here, whereas Jet
                // fills DATE_CREATED and DATE_MODIFIED for its tables.
                t.Rows.Add(DBNull.Value, DBNull.Value, tn, kv.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
            }
            return t;
        }

        /// <summary>OLE-DB-Typ (DATA_TYPE) zum deklarierten Spaltentyp.</summary>
        internal static OleDbType OleDbTyp(string dekl, out int laenge)
        {
            laenge = 0;
            string d = (dekl ?? string.Empty).ToUpperInvariant();
            var m = Regex.Match(d, @"\((\d+)");
            if (m.Success) laenge = int.Parse(m.Groups[1].Value);
            if (d.StartsWith("LONGTEXT") || d.StartsWith("MEMO")) { laenge = 536870910; return OleDbType.WChar; }
            if (d.StartsWith("VARCHAR") || d.StartsWith("TEXT") || d.StartsWith("CHAR") || d.StartsWith("NVARCHAR")) { if (laenge == 0) laenge = 255; return OleDbType.WChar; }
            if (d.StartsWith("INTEGER") || d == "INT" || d.StartsWith("LONG") || d.StartsWith("COUNTER")) return OleDbType.Integer;
            if (d.StartsWith("SMALLINT") || d.StartsWith("SHORT")) return OleDbType.SmallInt;
            if (d.StartsWith("TINYINT") || d.StartsWith("BYTE")) return OleDbType.UnsignedTinyInt;
            if (d.StartsWith("DOUBLE") || d.StartsWith("FLOAT") || d.StartsWith("REAL") || d.StartsWith("NUMBER")) return OleDbType.Double;
            if (d.StartsWith("SINGLE")) return OleDbType.Single;
            if (d.StartsWith("CURRENCY") || d.StartsWith("MONEY")) return OleDbType.Currency;
            if (d.StartsWith("DATE") || d.StartsWith("TIME")) return OleDbType.Date;
            if (d.StartsWith("BIT") || d.StartsWith("YESNO") || d.StartsWith("BOOL")) return OleDbType.Boolean;
            if (d.StartsWith("GUID") || d.StartsWith("UNIQUEIDENTIFIER")) return OleDbType.Guid;
            if (d.StartsWith("BLOB") || d.StartsWith("BINARY") || d.StartsWith("LONGBINARY") || d.StartsWith("IMAGE")) return OleDbType.Binary;
            if (d.StartsWith("DECIMAL") || d.StartsWith("NUMERIC")) return OleDbType.Numeric;
            return OleDbType.WChar;
        }

        internal static DataTable Spalten(SQLiteConnection con, object[] r)
        {
            var t = new DataTable("Columns");
            t.Columns.Add("TABLE_CATALOG", typeof(string));
            t.Columns.Add("TABLE_SCHEMA", typeof(string));
            t.Columns.Add("TABLE_NAME", typeof(string));
            t.Columns.Add("COLUMN_NAME", typeof(string));
            t.Columns.Add("COLUMN_GUID", typeof(Guid));
            t.Columns.Add("COLUMN_PROPID", typeof(long));
            t.Columns.Add("ORDINAL_POSITION", typeof(long));
            t.Columns.Add("COLUMN_HASDEFAULT", typeof(bool));
            t.Columns.Add("COLUMN_DEFAULT", typeof(string));
            t.Columns.Add("COLUMN_FLAGS", typeof(long));
            t.Columns.Add("IS_NULLABLE", typeof(bool));
            t.Columns.Add("DATA_TYPE", typeof(int));
            t.Columns.Add("TYPE_GUID", typeof(Guid));
            t.Columns.Add("CHARACTER_MAXIMUM_LENGTH", typeof(long));
            t.Columns.Add("CHARACTER_OCTET_LENGTH", typeof(long));
            t.Columns.Add("NUMERIC_PRECISION", typeof(int));
            t.Columns.Add("NUMERIC_SCALE", typeof(short));
            t.Columns.Add("DATETIME_PRECISION", typeof(long));
            t.Columns.Add("CHARACTER_SET_CATALOG", typeof(string));
            t.Columns.Add("CHARACTER_SET_SCHEMA", typeof(string));
            t.Columns.Add("CHARACTER_SET_NAME", typeof(string));
            t.Columns.Add("COLLATION_CATALOG", typeof(string));
            t.Columns.Add("COLLATION_SCHEMA", typeof(string));
            t.Columns.Add("COLLATION_NAME", typeof(string));
            t.Columns.Add("DOMAIN_CATALOG", typeof(string));
            t.Columns.Add("DOMAIN_SCHEMA", typeof(string));
            t.Columns.Add("DOMAIN_NAME", typeof(string));
            t.Columns.Add("DESCRIPTION", typeof(string));
            string name = Einschraenkung(r, 2), spalte = Einschraenkung(r, 3);
            foreach (var kv in TabellenListe(con))
            {
                if (name != null && !string.Equals(name, kv.Key, StringComparison.OrdinalIgnoreCase)) continue;
                using (var cmd = con.CreateCommand())
                {
                    cmd.CommandText = "PRAGMA table_info([" + kv.Key.Replace("]", "]]") + "])";
                    using (var rd = cmd.ExecuteReader())
                    {
                        while (rd.Read())
                        {
                            string sp = rd.GetString(1);
                            if (spalte != null && !string.Equals(spalte, sp, StringComparison.OrdinalIgnoreCase)) continue;
                            string dekl = rd.IsDBNull(2) ? "" : rd.GetString(2);
                            var typ = OleDbTyp(dekl, out int laenge);
                            object vorgabe = rd.IsDBNull(4) ? (object)DBNull.Value : rd.GetValue(4).ToString();
                            bool pk = Convert.ToInt64(rd.GetValue(5)) != 0;
                            bool notNull = Convert.ToInt64(rd.GetValue(3)) != 0;
                            var z = t.NewRow();
                            z["TABLE_NAME"] = kv.Key;
                            z["COLUMN_NAME"] = sp;
                            z["ORDINAL_POSITION"] = Convert.ToInt64(rd.GetValue(0)) + 1;
                            z["COLUMN_HASDEFAULT"] = !(vorgabe is DBNull);
                            z["COLUMN_DEFAULT"] = vorgabe;
                            z["IS_NULLABLE"] = !(notNull || pk);
                            z["DATA_TYPE"] = (int)typ;
                            z["COLUMN_FLAGS"] = typ == OleDbType.WChar && laenge < 536870910 ? 0x6AL : 0x7AL;
                            if (typ == OleDbType.WChar)
                            {
                                z["CHARACTER_MAXIMUM_LENGTH"] = (long)laenge;
                                z["CHARACTER_OCTET_LENGTH"] = (long)laenge * 2;
                            }
                            switch (typ)
                            {
                                case OleDbType.Integer: z["NUMERIC_PRECISION"] = 10; break;
                                case OleDbType.SmallInt: z["NUMERIC_PRECISION"] = 5; break;
                                case OleDbType.UnsignedTinyInt: z["NUMERIC_PRECISION"] = 3; break;
                                case OleDbType.Double: z["NUMERIC_PRECISION"] = 15; break;
                                case OleDbType.Single: z["NUMERIC_PRECISION"] = 7; break;
                                case OleDbType.Currency: z["NUMERIC_PRECISION"] = 19; break;
                                case OleDbType.Date: z["DATETIME_PRECISION"] = 0L; break;
                            }
                            t.Rows.Add(z);
                        }
                    }
                }
            }
            return t;
        }

        /// <summary>
        /// Always returns an empty table, while Jet lists the stored queries that take parameters
        /// as procedures.
        /// </summary>
        internal static DataTable Prozeduren()
        {
            var t = new DataTable("Procedures");
            t.Columns.Add("PROCEDURE_CATALOG", typeof(string));
            t.Columns.Add("PROCEDURE_SCHEMA", typeof(string));
            t.Columns.Add("PROCEDURE_NAME", typeof(string));
            t.Columns.Add("PROCEDURE_TYPE", typeof(short));
            t.Columns.Add("PROCEDURE_DEFINITION", typeof(string));
            t.Columns.Add("DESCRIPTION", typeof(string));
            t.Columns.Add("DATE_CREATED", typeof(DateTime));
            t.Columns.Add("DATE_MODIFIED", typeof(DateTime));
            return t;
        }

        internal static DataTable Indizes(SQLiteConnection con, object[] r)
        {
            var t = new DataTable("Indexes");
            t.Columns.Add("TABLE_CATALOG", typeof(string));
            t.Columns.Add("TABLE_SCHEMA", typeof(string));
            t.Columns.Add("TABLE_NAME", typeof(string));
            t.Columns.Add("INDEX_CATALOG", typeof(string));
            t.Columns.Add("INDEX_SCHEMA", typeof(string));
            t.Columns.Add("INDEX_NAME", typeof(string));
            t.Columns.Add("PRIMARY_KEY", typeof(bool));
            t.Columns.Add("UNIQUE", typeof(bool));
            t.Columns.Add("COLUMN_NAME", typeof(string));
            t.Columns.Add("ORDINAL_POSITION", typeof(long));
            // Only the TABLE_NAME restriction in slot 4 is applied here. The INDEX_NAME
            // restriction in slot 2 and the TYPE restriction in slot 3, which OLE DB defines and
            // Jet applies, are ignored.
            string name = Einschraenkung(r, 4);
            foreach (var kv in TabellenListe(con).Where(x => x.Value == "TABLE"))
            {
                if (name != null && !string.Equals(name, kv.Key, StringComparison.OrdinalIgnoreCase)) continue;
                var idx = new List<Tuple<string, bool, bool>>();
                using (var cmd = con.CreateCommand())
                {
                    cmd.CommandText = "PRAGMA index_list([" + kv.Key.Replace("]", "]]") + "])";
                    using (var rd = cmd.ExecuteReader())
                    {
                        while (rd.Read()) idx.Add(Tuple.Create(rd.GetString(1), Convert.ToInt64(rd.GetValue(2)) != 0, rd.GetString(3) == "pk"));
                    }
                }
                foreach (var i in idx)
                {
                    using (var cmd = con.CreateCommand())
                    {
                        cmd.CommandText = "PRAGMA index_info([" + i.Item1.Replace("]", "]]") + "])";
                        using (var rd = cmd.ExecuteReader())
                        {
                            while (rd.Read())
                            {
                                JetSql.IndexNameZerlegen(i.Item1, out string tab, out string iname);
                                t.Rows.Add(DBNull.Value, DBNull.Value, kv.Key, DBNull.Value, DBNull.Value, i.Item3 ? "PrimaryKey" : iname, i.Item3, i.Item2,
                                           rd.IsDBNull(2) ? null : rd.GetString(2), Convert.ToInt64(rd.GetValue(0)) + 1);
                            }
                        }
                    }
                }
            }
            return t;
        }
    }
}
