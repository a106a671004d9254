// Ersatz für die Access-Datenbank-Engine (Jet/ACE): ein Jet-SQL-Skript in eine (neue) .mdb schreiben, wie es das
// Bauen der Parameter-Datenbank von syneVo braucht (Anweisungen durch ";" getrennt).
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Text;

namespace JetOleDb
{
    public static class JetDatenbank
    {
        /// <summary>Führt die Anweisungen des Skripts der Reihe nach aus; legt die Datei an, wenn sie fehlt.</summary>
        public static void SkriptAusfuehren(string mdbPfad, string sql)
        {
            string pfad = OleDbConnection.DateiPfad(mdbPfad);
            if (!File.Exists(pfad)) SQLiteConnection.CreateFile(pfad);
            using (var con = new OleDbConnection("Provider=" + OleDbEnumerator.Provider[0] + ";Data Source=" + pfad))
            {
                con.Open();
                using (var t = con.BeginTransaction())
                {
                    foreach (string anweisung in Anweisungen(sql))
                    {
                        using (var cmd = new OleDbCommand(anweisung, con, t)) cmd.ExecuteNonQuery();
                    }
                    t.Commit();
                }
            }
        }

        /// <summary>Zerlegt ein Skript an ";" außerhalb von Zeichenketten und Namen.</summary>
        internal static List<string> Anweisungen(string sql)
        {
            var l = new List<string>();
            var sb = new StringBuilder();
            foreach (var t in JetSql.Zerlege(sql ?? string.Empty))
            {
                if (t.Art == TokArt.Semikolon)
                {
                    if (sb.ToString().Trim().Length > 0) l.Add(sb.ToString().Trim());
                    sb.Clear();
                }
                else sb.Append(t.Text);
            }
            if (sb.ToString().Trim().Length > 0) l.Add(sb.ToString().Trim());
            return l;
        }
    }
}
