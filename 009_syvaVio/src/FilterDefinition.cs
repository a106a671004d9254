/*
 * Builds an SQL filter expression for a main table out of a list of filter conditions, reading
 * table, field and parent-table metadata from an SQLite database. GibSQL() splits the list at
 * "vereinigen" entries into groups and ORs them, and GibSQL(list) turns each group into AND-joined
 * conditions. Conditions on the main table are written directly against the aliases udv or ei.
 * Conditions on other tables are collected per table in m_MapUTabSQL and each is wrapped by
 * GibSQLUTab in nested IN subqueries that walk up the parent chain to the main table. The database
 * connection is opened lazily by GibSQL(list) and then reused by all the metadata lookups.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

#pragma warning disable

namespace syvaVio
   {
   //  Dies ist eine Klasse für alle Fälle, in denen eine FilterDefinition benötigt wird.
   //       Es enthält die Filterbedingungen, die Pfade zu den verschiedenen Tabellen sowie
   //          die Möglichkeit, ein SQL dazu zu generieren.
   public class FilterDefinition:IDisposable
      {
      public FilterDefinition()
         {
         }

#region Eigenschaften

      public string EinSQLitePfad
         {
         get;
         set;
         }
      /// <summary>
      /// Id of the main table: conditions with this TabellenId go straight into the result, all
      /// others become subqueries whose parent chain has to end at this table.
      /// </summary>
      public string EinTabellenId
         {
         get;
         set;
         }
      /// <summary>
      /// Has to be set before GibSQL() is called, because GibSQL() iterates it directly and a null
      /// list throws.
      /// </summary>
      public List<FilterBedingung> EinFilterBedingungen
         {
         get;
         set;
         }
      public string AusStatus
         {
         get;
         set;
         }
      /// <summary>
      /// Comma-separated list of bracketed field names that GibSQL(list) resolved as Excel import
      /// fields; each call appends to it and to the counter below without resetting either.
      /// </summary>
      public string AusExcelImportFelder = "";
      public int AusAnzahlExcelImportFelder = 0;

#endregion

      /// <summary>
      /// Single connection object whose one Reader is shared by every metadata query below, so each
      /// query's reader is read and closed before the next query starts.
      /// </summary>
      SYVELIO.DBSQLite m_DBSQLite = new SYVELIO.DBSQLite();

      //  Aus den gesetzten Feldern heraus generiert dieser Aufruf die SQL-Abfrage.
      public string GibSQL()
         {
         //  Die durch "vereinigen" getrennten Gruppen verknüpfen wir mit OR.
         StringBuilder SQLSb = new StringBuilder();
         List<FilterBedingung> TempFBLis = new List<FilterBedingung>();
         // Example: conditions [c1, c2, vereinigen, c3] give "SQL(c1 AND c2)" followed by
         // "\n\nOR\n(\nSQL(c3)\n)\n\n"; only groups after the first get the parentheses.
         foreach (FilterBedingung FB in EinFilterBedingungen)
            {
            if (FB.Operator == "vereinigen")
               {
               // A leading "vereinigen" or two in a row produce no empty group, because only a
               // non-empty pending list is turned into SQL.
               if (TempFBLis.Count > 0)
                  {
                  string TempS = GibSQL(TempFBLis);
                  if (SQLSb.Length == 0)
                     SQLSb.Append(TempS);
                  else
                     {
                     SQLSb.Append("\n\nOR\n(\n");
                     SQLSb.Append(TempS);
                     SQLSb.Append("\n)\n\n");
                     }
                  }
               TempFBLis.Clear();
               }
            else
               {
               TempFBLis.Add(FB);
               }
            }
         // The trailing group after the last "vereinigen", or the whole list when there is none,
         // is flushed here in the same way.
         if (TempFBLis.Count > 0)
            {
            string TempS = GibSQL(TempFBLis);
            if (SQLSb.Length == 0)
               SQLSb.Append(TempS);
            else
               {
               SQLSb.Append("\n\nOR\n(\n");
               SQLSb.Append(TempS);
               SQLSb.Append("\n)\n\n");
               }
            }

         return SQLSb.ToString();
         }

      #region Methoden zur Erzeugung des SQL

      /// <summary>
      /// Maps a sub-table id to the AND-joined conditions on that table. It is filled in
      /// GibSQL(list), read in GibSQLUTab, and emptied at the start of each GibSQL(list) call.
      /// </summary>
      Dictionary<string, string> m_MapUTabSQL = new Dictionary<string, string>();

      //  Verdoppelt Hochkommata, damit ein Wert sicher in einem SQL-String steht.
      static string SQLText(string WertEin)
         {
         if (WertEin == null)
            return null;
         // Example: O'Brien becomes O''Brien.
         return WertEin.Replace("'", "''");
         }

      //  Verdoppelt schließende eckige Klammern, damit ein Name in [] steht.
      static string SQLName(string NameEin)
         {
         if (NameEin == null)
            return null;
         // Example: a]b becomes a]]b, so it can stand inside [...].
         return NameEin.Replace("]", "]]");
         }

      //  Lässt Zahlen stehen und setzt alles andere als SQL-String.
      static string SQLWert(string WertEin)
         {
         if (string.IsNullOrEmpty(WertEin))
            return WertEin;
         string WertTrim = WertEin.Trim();
         // Example: " -3.5e2 " is returned as -3.5e2 without quotes, while "12a" fails the pattern
         // and becomes '12a'.
         if (System.Text.RegularExpressions.Regex.IsMatch(WertTrim, @"^[+-]?(\d+\.?\d*|\.\d+)([eE][+-]?\d+)?$"))
            return WertTrim;
         // The untrimmed input is quoted here, so surrounding spaces of a non-numeric value stay
         // inside the literal.
         return "'" + SQLText(WertEin) + "'";
         }

      //  Zerlegt eine durch Komma getrennte Werteliste und setzt jeden Wert als SQL-Literal.
      static string SQLListe(string ListeEin)
         {
         if (string.IsNullOrEmpty(ListeEin))
            return ListeEin;
         List<string> Werte = new List<string>();
         StringBuilder Wert = new StringBuilder();
         bool InText = false;
         // Each single quote flips InText, so a doubled quote inside a literal flips it twice and
         // commas inside quotes do not split the item.
         foreach (char C in ListeEin)
            {
            if (C == '\'')
               InText = !InText;
            if (C == ',' && !InText)
               {
               Werte.Add(Wert.ToString());
               Wert.Clear();
               }
            else
               Wert.Append(C);
            }
         Werte.Add(Wert.ToString());

         List<string> AusWerte = new List<string>();
         foreach (string W in Werte)
            {
            string WTrim = W.Trim();
            // An item that is already a quoted literal whose inner quotes are all doubled is kept
            // as is; any other item goes through SQLWert and is quoted again.
            if (WTrim.Length >= 2 && WTrim.StartsWith("'") && WTrim.EndsWith("'")
                && WTrim.Substring(1, WTrim.Length - 2).Replace("''", "").IndexOf('\'') < 0)
               AusWerte.Add(WTrim);
            else
               AusWerte.Add(SQLWert(WTrim));
            }
         // Example: "'a,b', 3, x" gives "'a,b', 3, 'x'".
         return string.Join(", ", AusWerte);
         }

      //  Erzeugt die Unterabfrage für eine Untertabelle oder eine Muttertabelle.
      string GibSQLUTab(string TabIdEin)
         {
         string SQL;
         string TabInfoSQL = "";
         string TempS;
         string MutterId;
         string MutterIdFeld;
         string SchlüsselFeld;
         string OrgTabId = TabIdEin;
         string WeitereKlausel;

         //  Wir suchen den Pfad nach oben bis zur Haupttabelle am kürzesten Weg.
         //  Bei Adressen z.B. wäre es die Eigentümerliste; wir suchen nach dieser
         //  Tabelle, die eine Muttertabelle für diese Tabelle darstellt.
         List<KeyValuePair<string, int>> TabLis = new List<KeyValuePair<string, int>>();
         // AlleTabLis collects the parents found in one breadth-first round, TabLis the tables to
         // query next, and OrgTabLis every table found so far with its branch number.
         List<KeyValuePair<string, int>> AlleTabLis = new List<KeyValuePair<string, int>>();
         TabLis.Add(new KeyValuePair<string, int>(TabIdEin, 0));
         List<KeyValuePair<string, int>> OrgTabLis = new List<KeyValuePair<string, int>>();
         OrgTabLis.Add(new KeyValuePair<string, int>(TabIdEin, 0));

         // TabLev hands out branch numbers and PfadLev keeps the number of the branch that reached
         // EinTabellenId; it stays 0 if none does.
         int TabLev = 1;
         int PfadLev = 0;
         while (TabLis.Count > 0)
            {
            AlleTabLis.Clear();
            foreach(KeyValuePair<string, int> TabKVP in TabLis)
               {
                  // Finds the parents of one table: the MutterId of the table itself with rank 1
                  // and any referencing parent tables with rank 2, restricted to tables flagged
                  // with DALSAREX_SQLiteExport = 1; ORDER BY 2 puts the direct MutterId first.
                  SQL = string.Format(@"
SELECT
 MutterId, 1
FROM
 [_UDV:T_Sachdaten_Tabellen]
WHERE
 Id = '{0}'
 AND DALSAREX_SQLiteExport = 1

UNION

SELECT
 Id_Muttertabelle, 2
FROM
 [_UDV:T_Untertabellen_Referenzen] ur
  JOIN [_UDV:T_Sachdaten_Tabellen] t
   ON t.id = ur.id_muttertabelle
    AND t.DALSAREX_SQLiteExport = 1
WHERE
 Id_Untertabelle = '{0}'
{2}
ORDER BY
 2", SQLText(TabKVP.Key), "", @"
 /*
 AND Id_Untertabelle NOT IN
 (
   SELECT
    Id
   FROM
    [_UDV:T_Sachdaten_Tabellen]
   WHERE
    Id = '" + SQLText(TabKVP.Key) + @"'
 )
 */
");

               if (!m_DBSQLite.SQLAbfrage(SQL)) return "";
               while (m_DBSQLite.Reader.Read())
                  {
                  // In an SQLite UNION the result columns take their names from the first SELECT,
                  // so "MutterId" also reads the Id_Muttertabelle rows.
                  MutterId = m_DBSQLite.Reader["MutterId"].ToString();
                  if (!string.IsNullOrEmpty(MutterId))
                     {
                     // Parents found directly from the start table (value 0) each open a new
                     // branch numbered 1, 2, ...; parents found from a deeper table inherit that
                     // table's branch number, so the number identifies the path through one direct
                     // parent.
                     KeyValuePair<string, int> KVP = new KeyValuePair<string, int>(MutterId, TabKVP.Value == 0 ? TabLev++ : TabKVP.Value);
                     OrgTabLis.Add(KVP);
                     AlleTabLis.Add(KVP);
                     }
                  }

               m_DBSQLite.Reader.Close();

               //  Wenn der eine Pfad ganz nach oben geführt hat, nehmen wir an, er ist der beste.
               foreach (KeyValuePair<string, int> GefKVP in AlleTabLis)
                  {
                  // The search stops as soon as a round finds the main table, taking the branch
                  // number of that hit even if other branches would reach it too.
                  if (!string.IsNullOrEmpty(GefKVP.Key) && GefKVP.Key == EinTabellenId)
                     {
                     PfadLev = GefKVP.Value;
                     break;
                     }
                  }
               if (PfadLev > 0)
                  break;
               }
            if (PfadLev > 0)
               break;
            
            TabLis.Clear();
            TabLis.AddRange(AlleTabLis);
            }
         
         //  Wir filtern aus den Tabellen diejenigen heraus, welche auf verschiedenen
         //  Wegen zustande gekommen.
         for (int TabLisInd = OrgTabLis.Count-1; TabLisInd >= 0; TabLisInd--)
            {
            KeyValuePair<string, int> TabKVP = OrgTabLis[TabLisInd];
            // Only the start entry (value 0) and the tables on the winning branch remain, still in
            // discovery order from the start upwards; with PfadLev 0 only the start entry is left.
            if (TabKVP.Value != 0 && TabKVP.Value != PfadLev)
               {
               OrgTabLis.RemoveAt(TabLisInd);
               }
            }
         //  Wir entfernen den letzte Eintrag, da das stets der eigentliche Einstiegspunkt ist.
         if (OrgTabLis.Count > 0)
            {
            // The last entry is not turned into a subquery step; the main table's key field is
            // added after the loop instead. When the main table was never reached, this removes
            // the start entry itself, so the loop below does nothing.
            OrgTabLis.RemoveAt(OrgTabLis.Count - 1);
            }


         int TabCnt = 0;
         // Builds the nested subquery from the start table upwards, each step selecting its
         // MutterIdFeld and feeding the next step's SchlüsselFeld; any failed or empty lookup
         // returns "".
         foreach (KeyValuePair<string, int> TabKVP in OrgTabLis)
            {
            TabIdEin = TabKVP.Key;
            ++TabCnt;

            SQL = string.Format("SELECT [MutterId], [MutterIdFeld], [SchlüsselFeld], [SQL] FROM [_UDV:T_Sachdaten_Tabellen] WHERE Id = '{0}'", SQLText(TabIdEin));
            if (!m_DBSQLite.SQLAbfrage(SQL)) return ""; 

            if (m_DBSQLite.Reader.Read())
               {
               MutterId = m_DBSQLite.Reader["MutterId"].ToString();
               MutterIdFeld = m_DBSQLite.Reader["MutterIdFeld"].ToString();
               SchlüsselFeld = m_DBSQLite.Reader["SchlüsselFeld"].ToString();
               m_DBSQLite.Reader.Close();
               }
            else return "";
            MutterIdFeld = FeldAlias(TabIdEin, MutterIdFeld);
            SchlüsselFeld = FeldAlias(TabIdEin, SchlüsselFeld);

            WeitereKlausel = "";
            if (m_MapUTabSQL.ContainsKey(TabIdEin))
               WeitereKlausel = m_MapUTabSQL[TabIdEin];

            // The first step is the start table, which always has collected conditions because
            // GibSQLUTab is only called for tables in m_MapUTabSQL; they become its WHERE clause.
            if (TabCnt == 1)
               TabInfoSQL = string.Format("SELECT [{0}]\nFROM [{1}] udv\nWHERE {2}\n", SQLName(MutterIdFeld), SQLName(TabIdEin), WeitereKlausel);
            else
               {
               // Example for chain A, B under main table H: step 2 gives "SELECT [B.MutterIdFeld]
               // FROM [B] udv WHERE B.SchlüsselFeld in ( SELECT [A.MutterIdFeld] FROM [A] udv
               // WHERE ... )", followed by B's own conditions if it has any.
               TabInfoSQL = string.Format("SELECT [{0}]\nFROM [{1}] udv\nWHERE {2} in ( {3} )\n", SQLName(MutterIdFeld), SQLName(TabIdEin), SchlüsselFeld, TabInfoSQL);

               if (WeitereKlausel != "")
                  TabInfoSQL += "\n\nAND\n\n" + WeitereKlausel;
               }


            TabInfoSQL = TabInfoSQL.Replace("^MutterIdKlausel", "");
            }
         
         //  Und nun noch die Muttertabelle:
         MutterId = EinTabellenId;
         // The key field of the main table is what the outermost IN compares against.
         SQL = string.Format("SELECT [SchlüsselFeld] FROM [_UDV:T_Sachdaten_Tabellen] WHERE Id = '{0}'", SQLText(MutterId));
         if (!m_DBSQLite.SQLAbfrage(SQL)) return "";

         if (m_DBSQLite.Reader.Read())
            {
            SchlüsselFeld = m_DBSQLite.Reader["SchlüsselFeld"].ToString();
            m_DBSQLite.Reader.Close();
            }
         else return "";
         SchlüsselFeld = FeldAlias(MutterId, SchlüsselFeld);

         // Example: "[HauptKey] in\n(\nSELECT [HauptId] FROM [A] udv WHERE ...\n)"; when no path
         // was found the parentheses stay empty.
         return string.Format("[{0}] in\n(\n{1}\n)", SQLName(SchlüsselFeld), TabInfoSQL);
         }

      //  Gibt den Feld-Typ des SQL-Statement zurück.
      string FeldTyp(string TabIdEin, string FeldNameEin)
         {
         string SQL;
         string AusWert = "";
         
         // Matches the name against both FeldAlias and FeldName and reads the first row returned;
         // no row or a failed query yields "", which none of the type branches in GibSQL(list)
         // match.
         SQL = string.Format("SELECT [FeldTyp] FROM [_UDV:T_Sachdaten_Felder] WHERE TabellenId = '{0}' AND FeldAlias = '{1}' UNION ALL " +
                             "SELECT [FeldTyp] FROM [_UDV:T_Sachdaten_Felder] WHERE TabellenId = '{0}' AND FeldName = '{1}' ",
            SQLText(TabIdEin), SQLText(FeldNameEin));
         if (!m_DBSQLite.SQLAbfrage(SQL)) return ""; 

         if (m_DBSQLite.Reader.Read())
            {
            AusWert = m_DBSQLite.Reader["FeldTyp"].ToString();
            m_DBSQLite.Reader.Close();
            }
         else return "";

         return AusWert;
         }
      
      //  Gibt den Feld-Alias des SQL-Statement zurück.
      string FeldAlias(string TabIdEin, string FeldNameEin)
         {
         string SQL;
         string AusWert = "";
         
         SQL = string.Format("SELECT [FeldAlias] FROM [_UDV:T_Sachdaten_Felder] WHERE TabellenId = '{0}' AND FeldName = '{1}' ",
            SQLText(TabIdEin), SQLText(FeldNameEin));
         // Returns "" when the query fails or the field has no row at all, the stored alias when
         // it is non-empty, and otherwise the name passed in.
         if (!m_DBSQLite.SQLAbfrage(SQL)) return ""; 

         if (m_DBSQLite.Reader.Read())
            {
            AusWert = m_DBSQLite.Reader["FeldAlias"].ToString();
            m_DBSQLite.Reader.Close();
            }
         else return "";

         if (AusWert != "")
            return AusWert;
         return FeldNameEin;
         }
      
      //  Generiert aus den Filterbedingungen das SQL zum Filtern der Sachdaten.
      public string GibSQL(List<FilterBedingung> FilterBedingungenEin)
         {
         StringBuilder AusSB = new StringBuilder();
         string SQL;
         string FBedSQL = "";
         string FeldName = "";
         string FOp = "";
         string FWert = "";

         //  Falls der Schlüssel auf die Datenbank verlorengegangen ist, verbinden wir uns.
         if (m_DBSQLite.Verbindung.State == ConnectionState.Closed)
            {
            // Opens read-only and with FailIfMissing, so a wrong path fails here instead of
            // creating an empty database file.
            string VerbindungsString = string.Format("Data Source={0};FailIfMissing=true;Read Only=True", EinSQLitePfad);

            m_DBSQLite.FehlerMeldungAusgeben = false;

            if (!m_DBSQLite.Verbinden(VerbindungsString))
               {
               AusStatus = m_DBSQLite.AusStatus;
               // Null, not "", signals the connection failure; the reason is in AusStatus.
               return null;
               }
            }

         // Per-table conditions from an earlier call must not leak into this one.
         m_MapUTabSQL.Clear();
         UDVFilter UF = new UDVFilter();
         UF.EinExcelImportRecht = true;
         UF.EinSQLitePfad = EinSQLitePfad;
         foreach (FilterBedingung FB in FilterBedingungenEin)
            {
            string TableAlias = "udv";

            string FType = FeldTyp(FB.TabellenId, FB.FeldName);

            if (FB.TabellenId == EinTabellenId)
               {
               // A main-table field known as an Excel import field is read from alias ei with its
               // import type; the query this text ends up in has to define both aliases ei and
               // udv.
               SYVELIO.DBFeldInfo FI = UF.ExcelImportFeldEigenschaft(EinTabellenId, FB.FeldName);
               if (FI != null)
                  {
                  TableAlias = "ei";
                  FType = FI.Typ;
                  ++AusAnzahlExcelImportFelder;
                  if (AusExcelImportFelder != "")
                     AusExcelImportFelder += ", ";
                  AusExcelImportFelder = AusExcelImportFelder + "[" + SQLName(FB.FeldName) + "]";
                  }
               }

            // Conditions on other tables keep alias udv, which matches the alias GibSQLUTab gives
            // each table in its subqueries.
            FeldName = TableAlias + ".[" + SQLName(FB.FeldName) + "]";
            FOp = FB.Operator;
            FWert = FB.Wert;

            string Op = "";
            // Maps the German operator names to SQL operators; the regular-expression operators
            // and unknown names leave Op empty.
            switch (FOp)
               {
               case "gleich":                Op = "="; break;
               case "ungleich":              Op = "<>"; break;
               case "kleiner":               Op = "<"; break;
               case "größer":                Op = ">"; break;
               case "kleiner gleich":        Op = "<="; break;
               case "größer gleich":         Op = ">="; break;
               case "enthält":               Op = "like"; break;
               case "enthält nicht":         Op = "not like"; break;
               case "beginnt mit":           Op = "like"; break;
               case "beginnt nicht mit":     Op = "not like"; break;
               case "endet mit":             Op = "like"; break;
               case "endet nicht mit":       Op = "not like"; break;
               case "enthalten in":          Op = "in"; break;
               case "nicht enthalten in":    Op = "not in"; break;
               case "ist leer":              Op = "is null"; break;
               case "ist nicht leer":        Op = "is not null"; break;
               default: break;
               }
            if (FType == "String" || FType == "Guid")
               {
               // Für die "enthalten in":Klausel haben wir die Strings doch in Anführungszeichen gesetzt.
               if (FOp.IndexOf("enthalten") < 0)
                  FWert = "'" + SQLText(FWert) + "'";
               }
            else if (FType == "DateTime" && FWert != "")
               {
               // Each value is D.M.YYYY, with or without leading zeros; spaces around an item and
               // a time part after the date are ignored: " 1.2.2020 10:00" gives 2020-02-01.
               string[] Vals = System.Text.RegularExpressions.Regex.Split(FWert, ",");
               // The DateTime branch only runs for a non-empty value, and each list item needs at
               // least day, month and year separated by dots or indexing T[2] throws.
               FWert = "";
               foreach (string V in Vals)
                  {
                  if (FWert != "")
                     FWert += ", ";

                  // Example: " 1.2.2020 10:00" splits into 1, 2, 2020, 10:00 and becomes strftime(
                  // '%Y-%m-%d', '2020-02-01' ).
                  string[] T = V.Trim().Split('.', ' ');
                  FWert += string.Format("strftime( '%Y-%m-%d', '{0}' )", SQLText(T[2] + "-" + T[1].PadLeft(2, '0') + "-" + T[0].PadLeft(2, '0')));
                  }
               // Wrapping the column the same way compares dates only, ignoring any time part
               // stored in it.
               FeldName = "strftime( '%Y-%m-%d', " + FeldName + ")";
               }
            else if (System.Text.RegularExpressions.Regex.IsMatch(FType, "^Double$|^Decimal$") && FOp.IndexOf("enthalten") < 0)
               {
               // A decimal comma is turned into a point first, so "3,5" becomes 3.5 and passes as
               // a number.
               FWert = SQLWert(FWert.Replace(",", "."));
               }
            else if (FOp.IndexOf("enthalten") < 0)
               {
               // Values for "enthalten in" and "nicht enthalten in" skip this step and are quoted
               // item by item in SQLListe further down.
               FWert = SQLWert(FWert);
               }

            // Builds the condition text from the field expression, operator and formatted value
            // for each operator group.
            switch (FOp)
               {
               case "gleich":
               case "größer":
               case "ungleich":
               case "kleiner":
               case "kleiner gleich":
               case "größer gleich":
                  FBedSQL = string.Format("{0} {1} {2}"                 , FeldName, Op, FWert);
                  break;
               
               case "beginnt mit":
               case "beginnt nicht mit":
                  // The pattern uses the raw FB.Wert, not FWert. Example: "beginnt mit" "ab" gives
                  // (upper(f) like 'AB%' OR lower(f) like 'ab%').
                  FBedSQL = string.Format("(upper({0}) {1} '{2}%'  OR  lower({0}) {1} '{3}%')" , FeldName, Op, SQLText(FB.Wert.ToUpper()), SQLText(FB.Wert.ToLower()));
                  break;
               
               case "endet mit":
               case "endet nicht mit":
                  FBedSQL = string.Format("(upper({0}) {1} '%{2}'  OR  lower({0}) {1} '%{3}')" , FeldName, Op, SQLText(FB.Wert.ToUpper()), SQLText(FB.Wert.ToLower()));
                  break;
               
               case "enthält":
               case "enthält nicht":
                  FBedSQL = string.Format("(upper({0}) {1} '%{2}%'  OR  lower({0}) {1} '%{3}%')" , FeldName, Op, SQLText(FB.Wert.ToUpper()), SQLText(FB.Wert.ToLower()));
                  break;
               
               case "enthalten in":
               case "nicht enthalten in":
                  // DateTime values are already a list of strftime calls, so only other types are
                  // split and quoted by SQLListe.
                  FBedSQL = string.Format("{0} {1} ( {2} )"             , FeldName, Op, FType == "DateTime" ? FWert : SQLListe(FWert));
                  break;
               
               case "wie reg. Ausdruck":
                  FBedSQL = string.Format("regexp_like( {0}, {1} )"     , FeldName, FWert);
                  break;
               
               case "nicht wie reg. Ausdruck":
                  FBedSQL = string.Format("not regexp_like( {0}, {1} )" , FeldName, FWert);
                  break;

               case "ist leer":
               case "ist nicht leer":
                  FBedSQL = string.Format("{0} {1}"                     , FeldName, Op);
                  // A placeholder value keeps the empty-value rules below from rewriting or
                  // extending "is null" and "is not null" conditions.
                  FWert="xxxx";
                  break;
               
                  default: break;
               }

            // A quoted empty string, as String or Guid with an empty value, also accepts NULL; a
            // completely empty value replaces the condition with "is null".
            if (FWert == "''")
               FBedSQL += string.Format(" OR {0} is null"    , FeldName);
            else if (FWert == "")
               FBedSQL = string.Format("{0} is null"         , FeldName);

            // Conditions on other tables are AND-joined per table id and only turned into
            // subqueries after the loop.
            if (FB.TabellenId != EinTabellenId)
               {
               if (!m_MapUTabSQL.ContainsKey(FB.TabellenId))
                  m_MapUTabSQL[FB.TabellenId] = FBedSQL;
               else
                  {
                  FBedSQL = m_MapUTabSQL[FB.TabellenId] + " AND " + FBedSQL;
                  m_MapUTabSQL.Remove(FB.TabellenId);
                  m_MapUTabSQL[FB.TabellenId] = FBedSQL;
                  }
               }
            else
               {
               if (AusSB.Length > 0)
                  AusSB.Append(" AND ");
               AusSB.Append(FBedSQL);
               }
            }

         //  Jetzt hängen wir die FilterBedingungs-SQLs der Untertabellen per AND an:
         foreach (KeyValuePair<string, string> FilterBedSQLKVP in m_MapUTabSQL)
            {
            string TabellenIdUTab = FilterBedSQLKVP.Key;

            // Each collected table becomes one IN condition on the main table's key, ANDed to the
            // main-table conditions.
            FBedSQL = GibSQLUTab(TabellenIdUTab);

            if (AusSB.Length > 0)
               AusSB.Append(" AND ");
            AusSB.Append(FBedSQL);
            }

         return AusSB.ToString();
         }

      #endregion

      #region Schliessen

      /// <summary>
      /// Exceptions from disposing the database object are swallowed, so Dispose and the finalizer
      /// never throw from here.
      /// </summary>
      private void Schliessen()
          {
         try 
             {
             if (m_DBSQLite != null)
                m_DBSQLite.Dispose();
 
             }
          catch(Exception)
             { }
         
         }

      #endregion

      #region IDisposable Members

      public void Dispose()
         {
         Schliessen();
         }

      #endregion

      /// <summary>
      /// The finalizer runs the same cleanup as Dispose.
      /// </summary>
      ~FilterDefinition()
         {
         Dispose();
         }
      }
   }
