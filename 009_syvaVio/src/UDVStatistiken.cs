/*
 * Computes grouped statistics over one data table in a read-only SQLite database, returning a
 * DataTable with a row count plus the aggregate columns defined in the field metadata. Both
 * StatistikRechnen overloads follow the same steps. They check names, look for a matching table in
 * an optional Excel-import database next to the main file, and open or reuse the shared
 * connection, attaching that import database when it is present. They then read the aggregate
 * definitions, build the SELECT/GROUP BY text and fill a DataTable. The overloads differ only in
 * the optional WHERE filter: one takes a list of enum values and the other a single parent-id
 * value.
 */
using System;
using System.IO;
using System.Data;
using System.Data.SQLite;
using System.Collections.Generic;

using SYVELIO;

namespace syvaVio
{
  /// <summary>
  /// Owns one SQLite connection wrapper for its whole lifetime, so callers should dispose it; on
  /// most failures methods return null and put a readable reason in AusStatus.
  /// </summary>
  public class UDVStatistiken : IDisposable
  {
    /// <summary>
    /// Created with the instance but only connected on the first StatistikRechnen call; it then
    /// stays open across calls until Dispose, so later calls reuse it and any attached database.
    /// </summary>
    private DBSQLite m_DBSQLite = new DBSQLite();

    /// <summary>
    /// Gates the Excel-import lookup: when false, no import database is checked and all grouping
    /// columns come from the main table.
    /// </summary>
    public bool EinExcelImportRecht;
    /// <summary>
    /// Path of the main database; the Excel-import database is expected as cvUDV_ExcelImport.db3 in
    /// the same directory.
    /// </summary>
    public string EinSQLitePfad { set; get; }
    public string EinUDVTabIdMusterRecht {set;get;}

    /// <summary>
    /// Holds the message of the most recent failure; it is not cleared on success, so read it only
    /// after a null result.
    /// </summary>
    public string AusStatus {set;get;}

    /// <summary>
    /// Doubles single quotes so a value can be inlined between '...' in SQL text, e.g. O'Brien
    /// becomes O''Brien; null is passed through unchanged.
    /// </summary>
    private static string SQLText (string Wert)
    {
      return Wert == null ? null : Wert.Replace ("'", "''");
    }

    /// <summary>
    /// Delegates to UDVFilter with this instance's path and import flag and the fixed role string
    /// "Administrator", returning that filter's list unchanged.
    /// </summary>
    public List<FeldNamenInfo> FeldNamenGruppierbarAusgeben (string TabellenIdEin)
    {
      List<FeldNamenInfo> Ausgabe = new List<FeldNamenInfo> ();
      using (UDVFilter XFilter = new UDVFilter ()) {
        XFilter.EinSQLitePfad = EinSQLitePfad;
        XFilter.EinExcelImportRecht = EinExcelImportRecht;
        Ausgabe = XFilter.FeldNamenGruppierbarAusgeben (TabellenIdEin, "Administrator");
      }
      return Ausgabe;
    }


    /// <summary>
    /// Groups the table by FeldNamenEin and, when ENumListeEin is not empty, keeps only rows whose
    /// enum column holds one of the listed values.
    /// </summary>
    public DataTable StatistikRechnen (string TabellenIdEin, List<string> FeldNamenEin,
                                                             string ENumListeEin)
    {
      string Abfrage;
      DataTable Ausgabe = null;

      // An empty field list would leave GROUP BY with nothing to group by, so it is rejected
      // before any database work.
      if (FeldNamenEin.Count == 0) {
        AusStatus = "keine FeldNamen definiert!";
        return null;
      }
      // Names are later placed inside [ ] brackets, so a ']' in any of them would end the
      // identifier early; such input is refused.
      if (!NameGueltig (TabellenIdEin) || FeldNamenEin.Exists (F => !NameGueltig (F))) {
        AusStatus = "Tabellen- oder Feldname nicht zulaessig!";
        return null;
      }

      // Set only when the import file exists, opens, and contains a table with the same name as
      // TabellenIdEin; a failed open leaves it false and does not raise an error.
      bool ExcelImportDatenbankVorhandenB = false;
      string PfadExcelImportDB = "";
      if (EinExcelImportRecht) {
        PfadExcelImportDB = Path.Combine(Path.GetDirectoryName(EinSQLitePfad), "cvUDV_ExcelImport.db3");

        if (File.Exists (PfadExcelImportDB)) {
          using (DBFactory XDB = new DBFactory()) {
            XDB.FehlerMeldungAusgeben = false;
            if (XDB.Verbinden ("System.Data.SQLite", 
              string.Format("Data Source={0};Version=3;FailIfMissing=True;Read Only=True",PfadExcelImportDB)
              )) {
              // Checks the import database's catalog for a table named exactly like the main
              // table; any returned row counts as a match.
              Abfrage = string.Format("SELECT 1 \nFROM sqlite_master \nWHERE type = 'table' AND name = '{0}'",SQLText(TabellenIdEin));
              if (!XDB.SQLAbfrage (Abfrage)) {
                AusStatus = XDB.AusStatus;
                return null;
              }
              if (XDB.Reader.Read ()) {
                ExcelImportDatenbankVorhandenB = true;
                XDB.Reader.Close ();
              }
            }
          }
        }
      }
      // Opens the connection read-only and only when it is closed; FailIfMissing keeps a wrong
      // path from silently creating an empty database.
      if (m_DBSQLite.Verbindung.State == ConnectionState.Closed) {
        string ConStr = string.Format ("Data Source={0};FailIfMissing=true;Read Only=True", EinSQLitePfad);
        m_DBSQLite.FehlerMeldungAusgeben = false;
        if (!m_DBSQLite.Verbinden (ConStr)) {
          AusStatus = m_DBSQLite.AusStatus;
          return null;
        }
      }

      // Attaching makes the import tables reachable as ExcelImport.[name] within the same query as
      // the main table.
      if (ExcelImportDatenbankVorhandenB) {
        // Its result is ignored on purpose: on a reused connection the alias may still be attached
        // from an earlier call, and SQLite refuses to attach an alias that is already in use.
        m_DBSQLite.SQLAktion ("detach database ExcelImport");
        Abfrage = string.Format ("attach database \"{0}\" as ExcelImport", PfadExcelImportDB);

        if (!m_DBSQLite.SQLAktion (Abfrage)) {
          AusStatus = m_DBSQLite.AusStatus;
          return null;
        }
      }

      // Collects pairs of (display name, aggregate function) in FeldGruppe/FeldIndex order; that
      // order becomes the order of the aggregate columns in the result.
      List<KeyValuePair<string,string>> FA = new List<KeyValuePair<string, string>> ();
      Abfrage = string.Format ("SELECT f.FeldAlias, f.FeldName, f.AggregatFunktion" +
                               " FROM [_UDV:T_Sachdaten_Felder] f, [_UDV:T_Sachdaten_Tabellen] t" +
                               " WHERE t.Id = f.TabellenId AND f.TabellenId = '{0}' AND AggregatFunktion is not null" +
                               " ORDER BY f.FeldGruppe, f.FeldIndex"
                               ,SQLText(TabellenIdEin));

      if (!m_DBSQLite.SQLAbfrage(Abfrage)) {
        return null;
      }

      // A blank alias falls back to the field name, so a field with alias "" and name "Flaeche" is
      // aggregated as [Flaeche].
      while (m_DBSQLite.Reader.Read()) {
        string FeldAlias =   m_DBSQLite.Reader["FeldAlias"].ToString().Trim();
        string FeldName =   m_DBSQLite.Reader["FeldName"].ToString().Trim();
        string AggregatFunktion =   m_DBSQLite.Reader["AggregatFunktion"].ToString().Trim();
        string Bezeichnung = FeldAlias;
        if (Bezeichnung == "") {
          Bezeichnung = FeldName;
        }
        KeyValuePair < string, string  > X1 = new KeyValuePair<string, string>(Bezeichnung, AggregatFunktion);
        FA.Add(X1);
      }
      m_DBSQLite.Reader.Close ();


      // Builds the qualified grouping list; e.g. fields Art and Zustand, with only Zustand known
      // to the import table, give "udv.[Art], ei.[Zustand]".
      string FeldListe = "";
      string FeldD="udv";
      using (UDVFilter XFilter = new UDVFilter ()) {
        XFilter.EinSQLitePfad = EinSQLitePfad;
        XFilter.EinExcelImportRecht = true;
        foreach (string Feld in FeldNamenEin) {
          // The import table is consulted only when it was found above; otherwise every field is
          // taken from the main table under the alias udv.
          if (ExcelImportDatenbankVorhandenB && XFilter.ExcelImportFeldEigenschaft (TabellenIdEin, Feld) != null) {
            FeldD = "ei";
          } else {
            FeldD = "udv";
          }
          if (FeldListe != "") {
            FeldListe+=", ";
          }
          FeldListe += FeldD+".["+Feld+"]";
        }
      }

      // Starts with the row count, so the list is never empty and each aggregate is appended after
      // a comma.
      string AggListe = "count(*) as [Anzahl]";
      foreach (KeyValuePair<string,string> X2 in FA) {
        if (AggListe!="") {
          AggListe+=", ";
        }
        // With function sum and name Flaeche this appends "sum(udv.[Flaeche]) as [sum(Flaeche)]";
        // aggregates always read the main table.
        AggListe += string.Format("{0}(udv.[{1}]) as [{0}({1})]",X2.Value, X2.Key);
      }
      // The identifier column is the join key between the main and import tables; it is resolved
      // here whether or not a join is built.
      string Bezeichnerfeld=BezeichnerFeldErmitteln(TabellenIdEin);
      if (!NameGueltig (Bezeichnerfeld)) {
        AusStatus = "Tabellen- oder Feldname nicht zulaessig!";
        return null;
      }
      List<SQLiteParameter> Parameter = new List<SQLiteParameter> ();

      // Only the empty string skips the filter; any other value, null included, goes through the
      // enum lookup and parsing below.
      if (ENumListeEin != "") {
        string ENumFeld= ENumFeldErmitteln(TabellenIdEin);
        if (!NameGueltig (ENumFeld)) {
          AusStatus = "Tabellen- oder Feldname nicht zulaessig!";
          return null;
        }
        // A null result means the list was malformed (see ENumListeZerlegen), and the whole call
        // is then refused.
        List<string> ENumWerte = ENumListeZerlegen (ENumListeEin);
        if (ENumWerte == null) {
          AusStatus = "ENum-Liste nicht lesbar!";
          return null;
        }
        string ENumParameterListe = "";
        // Each value becomes its own parameter, so three values yield "@ENum0, @ENum1, @ENum2" in
        // the IN list and no value text is inlined into the SQL.
        for (int i = 0; i < ENumWerte.Count; i++) {
          string ParameterName = "@ENum" + i;
          if (ENumParameterListe != "") {
            ENumParameterListe += ", ";
          }
          ENumParameterListe += ParameterName;
          Parameter.Add (new SQLiteParameter (ParameterName, ENumWerte[i]));
        }
        // Without the import table the enum column is left unqualified, because only one table is
        // in the FROM clause.
        if (!ExcelImportDatenbankVorhandenB) {
          Abfrage = string.Format (
            "SELECT\n {0}, {1}\nFROM\n  [{2}] udv\nWHERE\n  [{3}] in ( {4} )\nGROUP BY\n  {0}\nORDER BY\n  {0}"
            , FeldListe, AggListe, TabellenIdEin, ENumFeld, ENumParameterListe);
        } else {
          // Rows with no matching import row still take part through the LEFT JOIN; their ei
          // columns are NULL and group together. The enum column is qualified with udv so it
          // cannot clash with an import column of the same name.
          Abfrage = string.Format (
            "SELECT\n {0}, {1}\nFROM\n  [{2}] udv\n"+
            "  LEFT JOIN ExcelImport.[{2}] ei ON udv.[{5}] = ei.[{5}]"+
            " WHERE\n  udv.[{3}] in ( {4} )\nGROUP BY\n  {0}\nORDER BY\n  {0}"
            , FeldListe, AggListe, TabellenIdEin, ENumFeld, ENumParameterListe, Bezeichnerfeld);
        }
      } else {
        if (!ExcelImportDatenbankVorhandenB) {
          Abfrage = string.Format (
            "SELECT\n {0}, {1}\nFROM\n  [{2}] udv\nGROUP BY\n  {0}\nORDER BY\n  {0}"
            , FeldListe, AggListe, TabellenIdEin);
        } else {
          Abfrage = string.Format (
            "SELECT\n {0}, {1}\nFROM\n  [{2}] udv\n"+
            "  LEFT JOIN ExcelImport.[{2}] ei ON udv.[{3}] = ei.[{3}]"+
            " GROUP BY\n  {0}\nORDER BY\n  {0}"
            , FeldListe, AggListe, TabellenIdEin, Bezeichnerfeld);
        }
      }

      // Filling through a DataSet produces a table named UDVSachdaten whose columns come from the
      // SELECT aliases, such as [Anzahl].
      try {
        System.Data.SQLite.SQLiteDataAdapter ADA = new System.Data.SQLite.SQLiteDataAdapter (Abfrage, m_DBSQLite.Verbindung);
        ADA.SelectCommand.Parameters.AddRange (Parameter.ToArray ());
        DataSet DS = new DataSet ();
        ADA.Fill (DS, "UDVSachdaten");
        Ausgabe = DS.Tables ["UDVSachdaten"];
        ADA.Dispose ();
        GC.Collect ();
      } catch (Exception Ex) {
        // On a query error the result is null, and AusStatus gets the message followed by the
        // stack trace.
        AusStatus = Ex.Message+"\n\n"+Ex.StackTrace;
        return null;
      }
      return Ausgabe;
    }

    /// <summary>
    /// Same grouping as the other overload, but when MutterIdWertEin is not empty it keeps only
    /// rows whose parent-id column equals that value.
    /// </summary>
    public DataTable StatistikRechnen (string TabellenIdEin, string MutterIdWertEin, List<string> FeldNamenEin)
    {
      string Abfrage;
      DataTable Ausgabe = null;
      string MutterIdFeld="";
      string MutterIdFeldTyp="";
      if (FeldNamenEin.Count == 0) {
        AusStatus = "keine FeldNamen definiert!";
        return null;
      }
      if (!NameGueltig (TabellenIdEin) || FeldNamenEin.Exists (F => !NameGueltig (F))) {
        AusStatus = "Tabellen- oder Feldname nicht zulaessig!";
        return null;
      }


      // Import detection, connection handling and list building below run the same way as in the
      // enum overload.
      bool ExcelImportDatenbankVorhandenB = false;
      string PfadExcelImportDB = "";
      if (EinExcelImportRecht) {
        PfadExcelImportDB = Path.Combine(Path.GetDirectoryName(EinSQLitePfad), "cvUDV_ExcelImport.db3");

        if (File.Exists (PfadExcelImportDB)) {
          using (DBFactory XDB = new DBFactory()) {
            XDB.FehlerMeldungAusgeben = false;
            if (XDB.Verbinden ("System.Data.SQLite", 
              string.Format("Data Source={0};Version=3;FailIfMissing=True;Read Only=True",PfadExcelImportDB)
              )) {
              Abfrage = string.Format("SELECT 1 \nFROM sqlite_master \nWHERE type = 'table' AND name = '{0}'",SQLText(TabellenIdEin));
              if (!XDB.SQLAbfrage (Abfrage)) {
                AusStatus = XDB.AusStatus;
                return null;
              }
              if (XDB.Reader.Read ()) {
                ExcelImportDatenbankVorhandenB = true;
                XDB.Reader.Close ();
              }
            }
          }
        }
      }
      if (m_DBSQLite.Verbindung.State == ConnectionState.Closed) {
        string ConStr = string.Format ("Data Source={0};FailIfMissing=true;Read Only=True", EinSQLitePfad);
        m_DBSQLite.FehlerMeldungAusgeben = false;
        if (!m_DBSQLite.Verbinden (ConStr)) {
          AusStatus = m_DBSQLite.AusStatus;
          return null;
        }
      }
      if (ExcelImportDatenbankVorhandenB) {
        m_DBSQLite.SQLAktion ("detach database ExcelImport");
        Abfrage = string.Format ("attach database \"{0}\" as ExcelImport", PfadExcelImportDB);
        if (!m_DBSQLite.SQLAktion (Abfrage)) {
          AusStatus = m_DBSQLite.AusStatus;
          return null;
        }
      }

      List<KeyValuePair<string,string>> FA = new List<KeyValuePair<string, string>> ();
      Abfrage = string.Format ("SELECT f.FeldAlias, f.FeldName, f.AggregatFunktion" +
                               " FROM [_UDV:T_Sachdaten_Felder] f, [_UDV:T_Sachdaten_Tabellen] t" +
                               " WHERE t.Id = f.TabellenId AND f.TabellenId = '{0}' AND AggregatFunktion is not null" +
                               " ORDER BY f.FeldGruppe, f.FeldIndex"
                               ,SQLText(TabellenIdEin));

      if (!m_DBSQLite.SQLAbfrage(Abfrage)) {
        return null;
      }

      while (m_DBSQLite.Reader.Read()) {
        string FeldAlias =   m_DBSQLite.Reader["FeldAlias"].ToString().Trim();
        string FeldName =   m_DBSQLite.Reader["FeldName"].ToString().Trim();
        string AggregatFunktion =   m_DBSQLite.Reader["AggregatFunktion"].ToString().Trim();
        string Bezeichnung = FeldAlias;
        if (Bezeichnung == "") {
          Bezeichnung = FeldName;
        }
        KeyValuePair < string, string  > X1 = new KeyValuePair<string, string>(Bezeichnung, AggregatFunktion);
        FA.Add(X1);
      }
      m_DBSQLite.Reader.Close ();

      string FeldListe = "";
      string FeldD="udv";
      using (UDVFilter XFilter = new UDVFilter ()) {
        XFilter.EinSQLitePfad = EinSQLitePfad;
        XFilter.EinExcelImportRecht = true;
        foreach (string Feld in FeldNamenEin) {
          if (ExcelImportDatenbankVorhandenB && XFilter.ExcelImportFeldEigenschaft (TabellenIdEin, Feld) != null) {
            FeldD = "ei";
          } else {
            FeldD = "udv";
          }
          if (FeldListe != "") {
            FeldListe+=", ";
          }
          FeldListe += FeldD+".["+Feld+"]";
      }
      }

      string AggListe = "count(*) as [Anzahl]";
      foreach (KeyValuePair<string,string> X2 in FA) {
        if (AggListe!="") {
          AggListe+=", ";
        }
        AggListe += string.Format("{0}(udv.[{1}]) as [{0}({1})]",X2.Value, X2.Key);
      }
      string Bezeichnerfeld=BezeichnerFeldErmitteln(TabellenIdEin);
      if (!NameGueltig (Bezeichnerfeld)) {
        AusStatus = "Tabellen- oder Feldname nicht zulaessig!";
        return null;
      }
      List<SQLiteParameter> Parameter = new List<SQLiteParameter> ();
      // The parent-id column is found in two steps: the table row names its raw field, and the
      // field row then gives the display name used as the column name in the data table.
      if (MutterIdWertEin != "") {
        Abfrage = string.Format("SELECT MutterIdFeld FROM [_UDV:T_Sachdaten_Tabellen] WHERE " +
         "  Id = '{0}' ",SQLText(TabellenIdEin));
        if (!m_DBSQLite.SQLAbfrage (Abfrage)) {
          AusStatus = m_DBSQLite.AusStatus;
          return null;
        }
        if (m_DBSQLite.Reader.Read ()) {
          MutterIdFeld = m_DBSQLite.Reader [0].ToString ();
          m_DBSQLite.Reader.Close ();
        } else {
          m_DBSQLite.AusStatus = string.Format("kann Spalte mit MutterIdWert nicht ermitteln");
          return null;
        }
        // The CASE expression returns the alias, or the field name when the alias is null or
        // blank; column 1 therefore replaces MutterIdFeld with the name used in the data table.
        Abfrage = string.Format("SELECT FeldTyp, CASE WHEN FeldAlias is null OR trim(FeldAlias) = '' THEN FeldName ELSE FeldAlias END FROM [_UDV:T_Sachdaten_Felder] WHERE " +
          "  TabellenId = '{0}' " +
          " AND FeldName = '{1}'", SQLText(TabellenIdEin), SQLText(MutterIdFeld));
        if (!m_DBSQLite.SQLAbfrage (Abfrage)) {
          AusStatus = m_DBSQLite.AusStatus;
          return null;
        }
        if (m_DBSQLite.Reader.Read ()) {
          MutterIdFeldTyp = m_DBSQLite.Reader [0].ToString ();
          MutterIdFeld = m_DBSQLite.Reader [1].ToString ().Trim ();
          m_DBSQLite.Reader.Close ();
        } else {
          m_DBSQLite.AusStatus = string.Format("kann Typ der Spalte mit MutterIdWert nicht ermitteln");
          return null;
        }
        // Checked after the lookup because the name comes from metadata, not from the caller, and
        // it is still put inside brackets.
        if (!NameGueltig (MutterIdFeld)) {
          AusStatus = "Tabellen- oder Feldname nicht zulaessig!";
          return null;
        }
        // The value is passed as a parameter, so quotes in it cannot change the query text.
        Parameter.Add (new SQLiteParameter ("@MutterIdWert", MutterIdWertEin));
        // Reusing the variable lets the format strings below insert the placeholder where the
        // value would otherwise go.
        MutterIdWertEin = "@MutterIdWert";

        if (!ExcelImportDatenbankVorhandenB) {
          Abfrage = string.Format (
            "SELECT\n {0}, {1}\nFROM\n  [{2}] udv\nWHERE\n  [{3}] = {4}\nGROUP BY\n  {0}\nORDER BY\n  {0}"
            , FeldListe, AggListe, TabellenIdEin, MutterIdFeld, MutterIdWertEin);
        } else {
          // The parent-id column is qualified with udv for the same reason as the enum column in
          // the other overload.
          Abfrage = string.Format (
            "SELECT\n {0}, {1}\nFROM\n  [{2}] udv\n"+
            "  LEFT JOIN ExcelImport.[{2}] ei ON udv.[{5}] = ei.[{5}]"+
            " WHERE\n  udv.[{3}] = {4}\nGROUP BY\n  {0}\nORDER BY\n  {0}"
            , FeldListe, AggListe, TabellenIdEin, MutterIdFeld, MutterIdWertEin, Bezeichnerfeld);
        }
      } else {
        if (!ExcelImportDatenbankVorhandenB) {
          Abfrage = string.Format (
            "SELECT\n {0}, {1}\nFROM\n  [{2}] udv\nGROUP BY\n  {0}\nORDER BY\n  {0}"
            , FeldListe, AggListe, TabellenIdEin);
        } else {
          Abfrage = string.Format (
            "SELECT\n {0}, {1}\nFROM\n  [{2}] udv\n"+
            "  LEFT JOIN ExcelImport.[{2}] ei ON udv.[{3}] = ei.[{3}]"+
            " GROUP BY\n  {0}\nORDER BY\n  {0}"
            , FeldListe, AggListe, TabellenIdEin, Bezeichnerfeld);
        }
      }

      try {
        System.Data.SQLite.SQLiteDataAdapter ADA = new System.Data.SQLite.SQLiteDataAdapter (Abfrage, m_DBSQLite.Verbindung);
        ADA.SelectCommand.Parameters.AddRange (Parameter.ToArray ());
        DataSet DS = new DataSet ();
        ADA.Fill (DS, "UDVSachdaten");
        Ausgabe = DS.Tables ["UDVSachdaten"];
        ADA.Dispose ();
        GC.Collect ();
      } catch (Exception Ex) {
        AusStatus = Ex.Message+"\n\n"+Ex.StackTrace;
        return null;
      }
      return Ausgabe;
    }

    /// <summary>
    /// Accepts any name without ']', which is enough to keep it inside a bracketed identifier; null
    /// is accepted as well.
    /// </summary>
    private static bool NameGueltig (string Name)
    {
      return Name == null || Name.IndexOf (']') < 0;
    }

    /// <summary>
    /// Parses a comma-separated list of plain or single-quoted values and returns null on any
    /// format error. For example "'a''b', 7 ,x" gives [a'b, 7, x]. Empty input, a trailing comma
    /// and an unterminated quote all give null.
    /// </summary>
    private static List<string> ENumListeZerlegen (string Liste)
    {
      if (Liste == null) {
        return null;
      }
      List<string> Werte = new List<string> ();
      int i = 0;
      while (true) {
        while (i < Liste.Length && char.IsWhiteSpace (Liste[i])) i++;
        if (i >= Liste.Length) {
          return null;
        }
        string Wert;
        // Inside quotes, commas and spaces are kept as they are; only a doubled quote is turned
        // into one quote.
        if (Liste[i] == '\'') {
          System.Text.StringBuilder SB = new System.Text.StringBuilder ();
          i++;
          while (true) {
            if (i >= Liste.Length) {
              return null;
            }
            if (Liste[i] == '\'') {
              // A single quote followed by another is an escaped quote; a lone quote closes the
              // value.
              if (i + 1 < Liste.Length && Liste[i + 1] == '\'') {
                SB.Append ('\'');
                i += 2;
                continue;
              }
              i++;
              break;
            }
            SB.Append (Liste[i]);
            i++;
          }
          Wert = SB.ToString ();
          while (i < Liste.Length && char.IsWhiteSpace (Liste[i])) i++;
        } else {
          // An unquoted value runs to the next comma and is trimmed, so " 7 " becomes "7".
          int Ende = Liste.IndexOf (',', i);
          if (Ende < 0) {
            Ende = Liste.Length;
          }
          Wert = Liste.Substring (i, Ende - i).Trim ();
          i = Ende;
          // Empty unquoted values and stray quotes in them are treated as malformed rather than
          // being passed on.
          if (Wert == "" || Wert.IndexOf ('\'') >= 0) {
            return null;
          }
        }
        Werte.Add (Wert);
        if (i >= Liste.Length) {
          return Werte;
        }
        // After a quoted value and its trailing spaces only a comma may follow; e.g. "'a' b" fails
        // here.
        if (Liste[i] != ',') {
          return null;
        }
        i++;
      }
    }

    /// <summary>
    /// Reads DALSAREX_ENumFeld for the table and returns its column name (alias, or field name when the
    /// alias is blank). Returns "" when the field has no metadata row and null when the query
    /// fails.
    /// </summary>
    private string ENumFeldErmitteln (string TabId)
    {
      string ENumFeld="";
      string FeldAlias="";
      string FeldTyp="";
      try {
        string Abfrage = string.Format ("SELECT * FROM [_UDV:T_Sachdaten_Tabellen] WHERE [Id] = '{0}'", SQLText(TabId));
        if (!m_DBSQLite.SQLAbfrage (Abfrage)) {
          return null;
        }

        SQLiteDataReader XReader = m_DBSQLite.Reader;
        if (XReader.Read ()) {
          // If no table row matches, the name stays "" and the FeldInfo lookup below decides the
          // result.
          ENumFeld = XReader["DALSAREX_ENumFeld"].ToString().Trim ();
        }
        XReader.Close ();

        // The configured value is a raw field name; it is replaced by the display name, which is
        // the column name the statistics queries use.
        if (!FeldInfo (TabId, ENumFeld, ref FeldAlias, ref FeldTyp)) {
          return "";
        }
        ENumFeld = FeldAlias;
      } catch (Exception ex) {
        MeldungsFenster.Zeigen (ex);
        return null;
      }
      return ENumFeld;
    }

    /// <summary>
    /// Returns the display name of the table's identifier column: "" when no field row matches, or
    /// null when a query fails or throws, in which case the error is also shown in a message
    /// window.
    /// </summary>
    private string BezeichnerFeldErmitteln (string TabId)
    {
      string BezeichnerFeld="";
      string FeldAlias="";
      string FeldTyp="";
      try {
        string Abfrage = string.Format ("SELECT * FROM [_UDV:T_Sachdaten_Tabellen] WHERE [Id] = '{0}'", SQLText(TabId));
        if (!m_DBSQLite.SQLAbfrage (Abfrage)) {
          return null;
        }

        SQLiteDataReader XReader = m_DBSQLite.Reader;
        if (XReader.Read ()) {
          BezeichnerFeld = XReader["BezeichnerFeld"].ToString().Trim ();
        }
        XReader.Close ();

        if (!FeldInfo (TabId, BezeichnerFeld, ref FeldAlias, ref FeldTyp)) {
          return "";
        }
        BezeichnerFeld = FeldAlias;
      } catch (Exception ex) {
        MeldungsFenster.Zeigen (ex);
        return null;
      }
      return BezeichnerFeld;
    }

    /// <summary>
    /// Looks up one field's display name and type. It returns true and fills both ref values when a
    /// row exists. When no row exists it returns false and leaves both the values and AusStatus
    /// unchanged; when the query fails it returns false and sets AusStatus.
    /// </summary>
    private bool FeldInfo (string TabId, string FeldName, ref string FeldAlias, ref string FeldTyp)
    {
      string Abfrage = string.Format("SELECT" +
        " CASE " +
        " WHEN FeldAlias is null OR trim(FeldAlias) = '' THEN FeldName " +
        " ELSE FeldAlias END FeldAlias, FeldTyp " +
        "FROM [_UDV:T_Sachdaten_Felder] " +
        "WHERE TabellenId = '{0}' " +
        "AND FeldName = '{1}'", SQLText(TabId), SQLText(FeldName));
      if (!m_DBSQLite.SQLAbfrage (Abfrage)) {
        AusStatus = m_DBSQLite.AusStatus;
        return false;
      }
      // Only the first matching row is used, if several rows have the same table and field name.
      if (m_DBSQLite.Reader.Read ()) {
        FeldAlias = m_DBSQLite.Reader["FeldAlias"].ToString().Trim ();
        FeldTyp = m_DBSQLite.Reader["FeldTyp"].ToString().Trim ();
        m_DBSQLite.Reader.Close ();
        return true;
      }
      return false;
    }

    /// <summary>
    /// Swallows any exception from disposal so that neither Dispose nor the finalizer can throw.
    /// </summary>
    private void Schliessen()
    {
      try {
        if (m_DBSQLite != null) {
          m_DBSQLite.Dispose ();
        }
      } catch (Exception) {
      }
    }

    public void Dispose()
    {
      Schliessen ();
    }

    /// <summary>
    /// Runs the same cleanup when the object was never disposed explicitly.
    /// </summary>
    ~UDVStatistiken()
    {
      Dispose ();
    }
  }
}
