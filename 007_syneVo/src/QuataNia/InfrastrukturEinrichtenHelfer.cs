using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using SYVELIO;

namespace QuataNia
{
    /// <summary>
    /// Gemeinsame Teile der Infrastruktur-Einrichtungen (Kupfer, LWL), die sich aus den angelegten
    /// Tabellen ableiten: die UDV-Felder je Spalte und die Reihenfolge-Tabelle; dazu die gewählte Datenquelle.
    /// </summary>
    internal static class InfrastrukturEinrichtenHelfer
    {
        /// <summary>
        /// Die Datenquelle (Spalte "Name") der einen gewählten Zeile im Grid; null, wenn nicht genau eine Zeile
        /// gewählt ist (gemeldet) oder die Spalte fehlt.
        /// </summary>
        internal static string GewaehlteDatenquelle(syneVo.FormHaupt FormHaupt)
        {
            System.Windows.Forms.DataGridViewSelectedRowCollection rows = FormHaupt.m_DataGrid.SelectedRows;
            if (rows.Count != 1)
            {
                MeldungsFenster.Zeigen("Bitte wählen Sie genau eine Datenquelle!");
                return null;
            }
            int IndexSpalteDatenquelle = syneVo.Sonderfunktionen.SpaltenIndex(FormHaupt, "Name", true);
            if (IndexSpalteDatenquelle == -1)
                return null;
            return Convert.ToString(rows[0].Cells[IndexSpalteDatenquelle].Value).Trim();
        }

        /// <summary>
        /// Die Ids der Tabellen, die die INSERT-Anweisungen in T_Sachdaten_Tabellen anlegen (der erste Wert).
        /// </summary>
        internal static List<string> TabellenIds(IEnumerable<string> SQLs)
        {
            List<string> Ids = new List<string>();
            foreach (string s in SQLs)
            {
                Match m = Regex.Match(s, @"INSERT\s+INTO\s+`?T_Sachdaten_Tabellen`?\s*\([^)]*\)\s*VALUES\s*\(\s*'((?:[^']|'')*)'", RegexOptions.IgnoreCase);
                if (m.Success)
                    Ids.Add(m.Groups[1].Value.Replace("''", "'"));
            }
            return Ids;
        }

        private static string Text(string s)
        {
            return "'" + (s ?? "").Replace("'", "''") + "'";
        }

        private static string FeldTyp(Type t)
        {
            if (t == typeof(DateTime)) return "DateTime";
            if (t == typeof(bool)) return "Boolean";
            if (t == typeof(short) || t == typeof(int) || t == typeof(long)) return "Int64";
            if (t == typeof(decimal) || t == typeof(double) || t == typeof(float)) return "Decimal";
            return "String";
        }

        /// <summary>
        /// Je Spalte der Abfrage einer Tabelle (SQL aus T_Sachdaten_Tabellen, nur das Schema auf DB) ein
        /// Eintrag in T_Sachdaten_Felder, soweit das Feld noch nicht eingetragen ist. Id-Felder (ID...)
        /// kommen unsichtbar in die Gruppe 99-Unsichtbar. Alias (Tabelle, Feld) gibt eine eigene Überschrift oder null.
        /// </summary>
        internal static List<string> GibUDVFelder(syneVo.FormHaupt FormHaupt, SYVELIO.DBFactory DB, IEnumerable<string> TabellenIds, Log Log, Func<string, string, string> Alias = null)
        {
            List<string> SQLs = new List<string>();
            foreach (string TabId in TabellenIds)
            {
                string TabellenSQL = null;
                if (FormHaupt.m_DBPara.SQLAbfrage(string.Format("SELECT `SQL` FROM T_Sachdaten_Tabellen WHERE Id = {0}", Text(TabId))))
                {
                    if (FormHaupt.m_DBPara.Reader.Read())
                        TabellenSQL = FormHaupt.m_DBPara.Reader[0].ToString();
                    FormHaupt.m_DBPara.Reader.Close();
                }
                if (string.IsNullOrWhiteSpace(TabellenSQL))
                {
                    if (Log != null) Log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("{0}: kein SQL in T_Sachdaten_Tabellen", TabId));
                    continue;
                }

                HashSet<string> Vorhanden = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                if (FormHaupt.m_DBPara.SQLAbfrage(string.Format("SELECT FeldName FROM T_Sachdaten_Felder WHERE TabellenId = {0}", Text(TabId))))
                {
                    while (FormHaupt.m_DBPara.Reader.Read())
                        Vorhanden.Add(FormHaupt.m_DBPara.Reader[0].ToString());
                    FormHaupt.m_DBPara.Reader.Close();
                }

                // Platzhalter der Mutter-Id-Klausel entfällt (keine Einschränkung); eine Abfrage, die nicht läuft,
                // wird nur im Log vermerkt.
                DB.FehlerMeldungAusgeben = false;
                bool fgAbfrage = DB.SQLAbfrage(TabellenSQL.Replace("^MutterIdKlausel", ""), CommandBehavior.SchemaOnly);
                DB.FehlerMeldungAusgeben = true;
                if (!fgAbfrage)
                {
                    if (Log != null) Log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("{0}: die Spalten der Abfrage konnten nicht ermittelt werden:\r\n{1}", TabId, TabellenSQL));
                    continue;
                }
                for (int i = 0; i < DB.Reader.FieldCount; i++)
                {
                    string Feld = DB.Reader.GetName(i).ToUpper();
                    if (Vorhanden.Contains(Feld))
                        continue;
                    bool fgId = Feld == "ID" || Feld.StartsWith("ID_");
                    SQLs.Add(string.Format("INSERT INTO `T_Sachdaten_Felder` (`TabellenId`,`FeldName`,`FeldTyp`,`FeldGruppe`,`FeldIndex`,`FeldAlias`,`fixiert`,`editierbar`,`sichtbar`,`NichtLeer`,`gruppierbar`,`Steuerelement`) VALUES ({0},{1},{2},{3},{4},{5},0,{6},{6},0,0,'Eingabefeld_einzeilig')",
                        Text(TabId), Text(Feld), Text(FeldTyp(DB.Reader.GetFieldType(i))), Text(fgId ? "99-Unsichtbar" : "01-Allgemeines"), fgId ? 0 : (i + 1) * 10,
                        fgId ? "NULL" : Text((Alias == null ? null : Alias(TabId, Feld)) ?? Feld.Substring(0, 1) + Feld.Substring(1).ToLower().Replace("_", " ")), fgId ? 0 : 1));
                }
                DB.Reader.Close();
            }
            return SQLs;
        }

        /// <summary>
        /// Füllt die Tabelle T{Präfix}VWG_REIHENFOLGE: Nummer 1..702 und Buchstaben a..z, aa..zz.
        /// </summary>
        internal static List<string> GibVwgReihenfolge(string DBBenutzer, string DBTabellenPraefix)
        {
            List<string> SQLs = new List<string>();
            SQLs.Add(string.Format("DELETE FROM {0}.T{1}VWG_REIHENFOLGE", DBBenutzer, DBTabellenPraefix));
            for (int n = 1; n <= 26 * 27; n++)
            {
                string b = n <= 26 ? ((char)('a' + n - 1)).ToString() : ((char)('a' + (n - 1) / 26 - 1)).ToString() + (char)('a' + (n - 1) % 26);
                SQLs.Add(string.Format("INSERT INTO {0}.T{1}VWG_REIHENFOLGE (NUMMERN, BUCHSTABEN) VALUES ({2}, '{3}')", DBBenutzer, DBTabellenPraefix, n, b));
            }
            return SQLs;
        }
    }
}
