/*
 * Reads results for one UDV table from a SQLite result database, with the UDV database attached
 * under the name udv. UDVSachdaten collects the table's visible field aliases and looks up the
 * alias of its element-number field. It then returns the udv rows whose element numbers appear in
 * T_Ergebnis_ENum for the given SDF name and table id. ENumListe returns only those element
 * numbers, as a quoted, comma-separated string. Callers set the Ein properties, call Ausgeben, and
 * then read AusStatus and the Aus result; on failure Ausgeben returns false and puts the error
 * text in AusStatus.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.SQLite;

namespace syvaVio.Netzverfolgung
{
  /// <summary>
  /// Escapes strings before they are spliced into SQL: Text is for single-quoted literals and Name
  /// is for bracket-quoted identifiers. A null value passes through as null.
  /// </summary>
  internal static class SQLMaskierung
  {
    public static string Text(string Wert)
    {
      // Doubling the quote keeps it inside the literal, so a'b becomes a''b.
      return Wert == null ? null : Wert.Replace("'", "''");
    }

    public static string Name(string Wert)
    {
      // Inside [...] only ] ends the name, so it is doubled: a]b becomes a]]b.
      return Wert == null ? null : Wert.Replace("]", "]]");
    }
  }

  public class UDVSachdaten : IDisposable
  {
    #region Meine-Variablen
    /// <summary>
    /// One wrapper holds the connection and its current reader, and all queries in the class go
    /// through it, so each reader is closed before the next query runs.
    /// </summary>
    SYVELIO.DBSQLite m_DBErgeb = new SYVELIO.DBSQLite();

    public string EinSQLiteErgebnisPfad { get; set; }
    public string EinSQLiteUDVPfad { get; set; }
    public string EinUDVTabId { get; set; }
    public string EinSDFName { get; set; }

    public string AusStatus { get; set; }
    public DataTable AusDataTable { get; set; }

    #endregion
    #region Meine-Methoden
    /// <summary>
    /// Order matters: connect, re-attach udv, read the visible field aliases, resolve the
    /// element-number column, then fill AusDataTable. Each failing step copies the wrapper's
    /// AusStatus and returns false.
    /// </summary>
    public bool Ausgeben()
    {
      AusStatus = "ok";
      m_DBErgeb.FehlerMeldungAusgeben = false;

      string SQL;

      // The database is opened read-only with FailIfMissing, so a wrong path fails at Verbinden
      // instead of creating an empty database.
      string SQLiteVerbindung = String.Format("Data Source={0};FailIfMissing=true;Read Only=True", EinSQLiteErgebnisPfad);

      m_DBErgeb.FehlerMeldungAusgeben = false;
      if (!m_DBErgeb.Verbinden(SQLiteVerbindung))
      {
        AusStatus = m_DBErgeb.AusStatus;
        return false;
      }

      // Any earlier udv attachment is dropped first. The result is ignored, so this step is
      // harmless when nothing is attached.
      m_DBErgeb.SQLAktion("detach database udv");

      SQL = String.Format("attach database \"{0}\" as udv", EinSQLiteUDVPfad);
      if (!m_DBErgeb.SQLAktion(SQL))
      {
        AusStatus = m_DBErgeb.AusStatus;
        return false;
      }

      // The table name is unqualified, so SQLite searches temp and main first and then udv. Blank
      // field aliases fall back to the field name, as in FeldInfo.
      SQL
        = String.Format("SELECT " +
                        "                FeldGruppe, " +
                        "                FeldIndex, " +
                        "                 CASE " +
                        "                    WHEN FeldAlias is null OR trim(FeldAlias) = '' THEN FeldName " +
                        "                    ELSE FeldAlias END FeldAlias " +
                        "               FROM " +
                        "                [_UDV:T_Sachdaten_Felder] " +
                        "                WHERE " +
                        "                 TabellenId = '{0}' " +
                        "                 and sichtbar = 1 " +
                        "               ORDER BY " +
                        "                1, 2, 3", SQLMaskierung.Text(EinUDVTabId));

      // The query sorts by group, index and alias, and that order becomes the column order of
      // AusDataTable.
      if (!m_DBErgeb.SQLAbfrage(SQL))
      {
        AusStatus = m_DBErgeb.AusStatus;
        return false;
      }

      StringBuilder FeldSQL = new StringBuilder();

      while (m_DBErgeb.Reader.Read())
      {
        if (FeldSQL.Length > 0)
        {
          FeldSQL.Append(", ");
        }
        // Column 2 is the alias, or the field name when the alias is blank, and it is bracketed
        // with ] doubled; for example, Länge [m] becomes [Länge [m]]].
        FeldSQL.Append("[" + SQLMaskierung.Name(m_DBErgeb.Reader[2].ToString()) + "]");
      }
      // The reader is closed before ENumFeldErmitteln sends its own queries through the same
      // wrapper.
      m_DBErgeb.Reader.Close();

      string UDVFelder = FeldSQL.ToString();

      string ENumFeldName = ENumFeldErmitteln(EinUDVTabId);

      // A row of udv.[TabId] is kept when its element-number column holds an enum that
      // T_Ergebnis_ENum lists and that udv.[_CyraRia:T_Elemente] maps to this SDF name and table
      // id.
      SQL = String.Format("SELECT {0} " +
                        "FROM " +
                        " udv.[{1}] " +
                        "WHERE " +
                        " [{2}] IN " +
                        " ( " +
                        "   SELECT " +
                        "    erg.enum " +
                        "   FROM " +
                        "    [T_Ergebnis_ENum] erg, " +
                        "    udv.[_CyraRia:T_Elemente] e " +
                        "    WHERE " +
                        "     erg.enum = e.enum " +
                        "     AND e.SDFName = '{3}' " +
                        "     AND e.TabId = '{4}' " +
                        " )" +
                        "ORDER BY  " +
                        " [_UDVSortierIndex]", UDVFelder, SQLMaskierung.Name(EinUDVTabId), SQLMaskierung.Name(ENumFeldName), SQLMaskierung.Text(EinSDFName), SQLMaskierung.Text(EinUDVTabId));

      // Fill loads the rows into a DataSet table named UDVSachdaten. Any exception ends in false,
      // with the message and stack trace in AusStatus; this includes a SQL error from an empty
      // select list when no field is visible.
      try
      {
        SQLiteDataAdapter adapter = new SQLiteDataAdapter(SQL, m_DBErgeb.Verbindung);
        System.Data.DataSet datenset = new DataSet();
        adapter.Fill(datenset, @"UDVSachdaten");
        AusDataTable = datenset.Tables[@"UDVSachdaten"];
        adapter.Dispose();
        GC.Collect();
      }
      catch (Exception ex)
      {
        AusStatus = ex.Message + "\n\n" + ex.StackTrace;
        return false;
      }
      // The connection is closed only on success; on the failure paths it stays open until
      // Dispose.
      m_DBErgeb.Verbindung.Close();
      return true;
    }

    /// <summary>
    /// Reads the element-number field name from DALSAREX_ENumFeld and maps it to its alias, which is the
    /// column name used in the udv table.
    /// </summary>
    private string ENumFeldErmitteln(string TabId)
    {
      string SQL;
      string FName = "";
      string FAlias = "";
      string FTyp = "";
      try
      {
        SQL = String.Format("SELECT * FROM udv.[_UDV:T_Sachdaten_Tabellen] WHERE [Id] = '{0}'", SQLMaskierung.Text(TabId));
        if (!m_DBErgeb.SQLAbfrage(SQL))
        {
          return null;
        }
        var DataReader = m_DBErgeb.Reader;
        if (DataReader.Read())
        {
          // If no row matches the id, FName stays empty, and FeldInfo is then asked for an empty
          // field name.
          FName = DataReader["DALSAREX_ENumFeld"].ToString().Trim();
        }
        DataReader.Close();

        // Callers see three outcomes: null when the query fails or throws, an empty string when no
        // field row matches, and otherwise the alias.
        if (!FeldInfo(TabId, FName, ref FAlias, ref FTyp))
        {
          return "";
        }
        return FAlias;
      }
      catch (Exception ex)
      {
        SYVELIO.MeldungsFenster.Zeigen(ex);
        return null;
      }
    }

    /// <summary>
    /// Resolves a field name to its alias, using the name when the alias is blank, and to its type.
    /// It returns true only when a row matches; otherwise the ref values are left unchanged. A
    /// failed query also stores the wrapper's status in AusStatus.
    /// </summary>
    private bool FeldInfo(string TabId, string FeldName, ref string FeldAlias, ref string FeldTyp)
    {
      string SQL
        = String.Format("SELECT " +
                        " CASE " +
                        "  WHEN FeldAlias is null OR trim(FeldAlias) = '' THEN FeldName " +
                        "  ELSE FeldAlias END FeldAlias, " +
                        " FeldTyp " +
                        "FROM [_UDV:T_Sachdaten_Felder] WHERE TabellenId = '{0}' AND FeldName = '{1}'", SQLMaskierung.Text(TabId), SQLMaskierung.Text(FeldName));

      if (!m_DBErgeb.SQLAbfrage(SQL))
      {
        AusStatus = m_DBErgeb.AusStatus;
        return false;
      }

      if (m_DBErgeb.Reader.Read())
      {
        FeldAlias = m_DBErgeb.Reader["FeldAlias"].ToString().Trim();
        FeldTyp = m_DBErgeb.Reader["FeldTyp"].ToString().Trim();
        m_DBErgeb.Reader.Close();
        return true;
      }
      return false;
    }

    /// <summary>
    /// Exceptions are swallowed, so calling this a second time from the finalizer after an explicit
    /// Dispose does not throw out of here.
    /// </summary>
    private void Schliessen()
    {
      try
      {
        if (m_DBErgeb != null)
        {
          m_DBErgeb.Dispose();
        }
      }
      catch (Exception)
      {
      }
    }
    #endregion
    #region Implementations-IDispose
    public void Dispose()
    {
      Schliessen();
    }

    ~UDVSachdaten()
    {
      Dispose();
    }
    #endregion
  }

  /// <summary>
  /// Produces the result-set element numbers of one UDV table and SDF name as a string that can be
  /// used inside an SQL IN list.
  /// </summary>
  public class ENumListe : IDisposable
  {
    #region Meine-Variablen
    SYVELIO.DBSQLite m_DBErgeb = new SYVELIO.DBSQLite();

    public string EinSQLiteErgebnisPfad { get; set; }
    public string EinSQLiteUDVPfad { get; set; }
    public string EinUDVTabId { get; set; }
    public string EinSDFName { get; set; }

    public string AusStatus { get; set; }
    public string AusENumListe { get; set; }

    #endregion
    #region Meine-Methoden
    public bool Ausgeben()
    {
      AusStatus = "ok";
      m_DBErgeb.FehlerMeldungAusgeben = false;

      string SQL;

      string SQLiteVerbindung = String.Format("Data Source={0};FailIfMissing=true;Read Only=True", EinSQLiteErgebnisPfad);

      m_DBErgeb.FehlerMeldungAusgeben = false;
      if (!m_DBErgeb.Verbinden(SQLiteVerbindung))
      {
        AusStatus = m_DBErgeb.AusStatus;
        return false;
      }

      m_DBErgeb.SQLAktion("detach database udv");

      SQL = String.Format("attach database \"{0}\" as udv", EinSQLiteUDVPfad);
      if (!m_DBErgeb.SQLAktion(SQL))
      {
        AusStatus = m_DBErgeb.AusStatus;
        return false;
      }

      // This uses the same join as the subquery in UDVSachdaten, but returns only the matching
      // enums.
      SQL
        = String.Format("SELECT " +
                        " erg.enum " +
                        "FROM " +
                        " [T_Ergebnis_ENum] erg, " +
                        " udv.[_CyraRia:T_Elemente] e " +
                        " WHERE " +
                        "  erg.enum = e.enum " +
                        "  AND e.SDFName = '{0}' " +
                        "  AND e.TabId = '{1}'", SQLMaskierung.Text(EinSDFName), SQLMaskierung.Text(EinUDVTabId));

      StringBuilder ENumListeSB = new StringBuilder();

      if (!m_DBErgeb.SQLAbfrage(SQL))
      {
        AusStatus = m_DBErgeb.AusStatus;
        return false;
      }

      while (m_DBErgeb.Reader.Read())
      {
        if (ENumListeSB.Length > 0)
        {
          ENumListeSB.Append(",");
        }
        // Each enum is wrapped in single quotes, so enums 5 and 7 give '5','7'.
        ENumListeSB.Append("'" + m_DBErgeb.Reader[0].ToString() + "'");
      }
      m_DBErgeb.Reader.Close();

      // When no enum matches, the list is an empty string and the method still returns true.
      AusENumListe = ENumListeSB.ToString();
      // Unlike UDVSachdaten, this method leaves the connection open here, and it stays open until
      // Dispose.
      return true;
    }

    private void Schliessen()
    {
      try
      {
        if (m_DBErgeb != null)
        {
          m_DBErgeb.Dispose();
        }
      }
      catch (Exception)
      {
      }
    }
    #endregion
    #region Implementations-IDispose
    public void Dispose()
    {
      Schliessen();
    }

    ~ENumListe()
    {
      Dispose();
    }
    #endregion
  }
}
