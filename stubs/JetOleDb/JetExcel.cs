// Ersatz für den Excel-ISAM der Access-Datenbank-Engine ("Extended Properties=Excel 8.0/12.0"): die Arbeitsblätter
// werden mit ExcelDataReader gelesen und als Tabellen "Blatt$" in eine SQLite-Datenbank im Speicher geladen.
// HDR=YES (Vorgabe): erste Zeile gibt die Feldnamen, sonst F1, F2, …; IMEX=1: alle Spalten als Text.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ExcelDataReader;

namespace JetOleDb
{
    internal static class JetExcel
    {
        static string Eigenschaft(string erweitert, string name, string vorgabe)
        {
            foreach (var teil in erweitert.Split(';'))
            {
                int g = teil.IndexOf('=');
                if (g > 0 && teil.Substring(0, g).Trim().Equals(name, StringComparison.OrdinalIgnoreCase)) return teil.Substring(g + 1).Trim();
            }
            return vorgabe;
        }

        internal static SQLiteConnection Oeffnen(string pfad, string erweitert)
        {
            if (string.IsNullOrEmpty(pfad) || !File.Exists(pfad))
            {
                throw OleDbException.Erzeuge(JetFehler.DateiFehlt(pfad), JetFehler.E_FAIL);
            }
            bool kopf = !Eigenschaft(erweitert, "HDR", "YES").Equals("NO", StringComparison.OrdinalIgnoreCase);
            bool alsText = Eigenschaft(erweitert, "IMEX", "0") == "1";

            var blaetter = new List<KeyValuePair<string, List<object[]>>>();
            try
            {
                using (var fs = new FileStream(pfad, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var r = ExcelReaderFactory.CreateReader(fs))
                {
                    do
                    {
                        var zeilen = new List<object[]>();
                        while (r.Read())
                        {
                            var z = new object[r.FieldCount];
                            for (int i = 0; i < z.Length; i++) z[i] = r.GetValue(i);
                            zeilen.Add(z);
                        }
                        blaetter.Add(new KeyValuePair<string, List<object[]>>(r.Name, zeilen));
                    } while (r.NextResult());
                }
            }
            catch (Exception ex) when (!(ex is OleDbException))
            {
                throw OleDbException.Erzeuge(JetFehler.Format(pfad), JetFehler.E_FAIL, ex);
            }

            var con = new SQLiteConnection("Data Source=:memory:;BinaryGUID=False");
            con.Open();
            foreach (var blatt in blaetter) BlattLaden(con, blatt.Key + "$", blatt.Value, kopf, alsText);
            return con;
        }

        static void BlattLaden(SQLiteConnection con, string tabelle, List<object[]> zeilen, bool kopf, bool alsText)
        {
            // leere Zeilen am Ende zählen nicht, die Breite ergibt die letzte belegte Spalte
            int breite = 0;
            foreach (var z in zeilen)
            {
                for (int i = z.Length - 1; i >= 0; i--) if (!Leer(z[i])) { breite = Math.Max(breite, i + 1); break; }
            }
            while (zeilen.Count > 0 && zeilen[zeilen.Count - 1].All(Leer)) zeilen.RemoveAt(zeilen.Count - 1);
            if (breite == 0) breite = 1;
            var namen = new List<string>();
            int start = 0;
            for (int i = 0; i < breite; i++)
            {
                string n = null;
                if (kopf && zeilen.Count > 0 && i < zeilen[0].Length && !Leer(zeilen[0][i])) n = Convert.ToString(zeilen[0][i], CultureInfo.CurrentCulture).Trim();
                if (string.IsNullOrEmpty(n) || namen.Contains(n, StringComparer.OrdinalIgnoreCase)) n = "F" + (i + 1);
                namen.Add(n);
            }
            if (kopf && zeilen.Count > 0) start = 1;
            var daten = zeilen.Skip(start).ToList();

            var typen = new string[breite];
            for (int i = 0; i < breite; i++)
            {
                var werte = daten.Select(z => i < z.Length ? z[i] : null).Where(w => !Leer(w)).ToList();
                // Each column's type is taken from all of its non-empty data values, and they must
                // all agree or the column becomes TEXT; Jet's Excel driver guesses from the first
                // rows only (eight by default) and takes the majority type. With IMEX=1 every
                // column becomes TEXT here, while Jet turns only columns with mixed types into
                // text.
                if (alsText || werte.Count == 0) typen[i] = "TEXT";
                else if (werte.All(w => w is double || w is int || w is long || w is decimal || w is float)) typen[i] = "DOUBLE";
                else if (werte.All(w => w is DateTime)) typen[i] = "DATETIME";
                else if (werte.All(w => w is bool)) typen[i] = "BIT";
                else typen[i] = "TEXT";
            }

            var sb = new StringBuilder();
            sb.Append("CREATE TABLE [").Append(tabelle.Replace("]", "]]")).Append("] (");
            for (int i = 0; i < breite; i++)
            {
                if (i > 0) sb.Append(", ");
                sb.Append('[').Append(namen[i].Replace("]", "]]")).Append("] ").Append(typen[i]);
                if (typen[i] == "TEXT") sb.Append(" COLLATE NOCASE");
            }
            sb.Append(')');
            using (var t = con.BeginTransaction())
            {
                using (var cmd = con.CreateCommand())
                {
                    cmd.CommandText = sb.ToString();
                    cmd.ExecuteNonQuery();
                }
                using (var cmd = con.CreateCommand())
                {
                    cmd.CommandText = "INSERT INTO [" + tabelle.Replace("]", "]]") + "] VALUES (" + string.Join(", ", Enumerable.Repeat("?", breite)) + ")";
                    var ps = new SQLiteParameter[breite];
                    for (int i = 0; i < breite; i++) { ps[i] = new SQLiteParameter(); cmd.Parameters.Add(ps[i]); }
                    foreach (var z in daten)
                    {
                        for (int i = 0; i < breite; i++)
                        {
                            object w = i < z.Length ? z[i] : null;
                            ps[i].Value = Wert(w, typen[i]);
                        }
                        cmd.ExecuteNonQuery();
                    }
                }
                t.Commit();
            }
        }

        static bool Leer(object w)
        {
            return w == null || w is DBNull || (w is string s && s.Length == 0);
        }

        static object Wert(object w, string typ)
        {
            if (Leer(w)) return DBNull.Value;
            if (typ == "TEXT")
            {
                if (w is DateTime d) return d.TimeOfDay == TimeSpan.Zero ? d.ToString("d", CultureInfo.CurrentCulture) : d.ToString(CultureInfo.CurrentCulture);
                if (w is double z) return z.ToString(CultureInfo.CurrentCulture);
                if (w is bool b) return b ? "TRUE" : "FALSE";
                return Convert.ToString(w, CultureInfo.CurrentCulture);
            }
            if (w is DateTime dt) return JetWerte.DatumText(dt);
            if (w is bool bo) return bo ? -1L : 0L;
            return w;
        }
    }
}
