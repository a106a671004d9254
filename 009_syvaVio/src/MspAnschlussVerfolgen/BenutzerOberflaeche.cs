/*
 * Looks up stations and their connections in the table [Netzlogik > T_Strom_Einspeisepunkte_Msp]
 * of a SQLite file that is opened read-only. Each public query first calls SQLiteOeffnen, which
 * opens the shared DBSQLite connection on first use from EinSQLitePfad, so that path must be set
 * before the first query. StationenAusgeben lists distinct stations matching a free-text filter.
 * AnschluesseAusgeben takes a station type and number from that list and returns its connection
 * numbers with their targets. Failures return false, copy a message into AusStatus and leave the
 * out list empty; Dispose releases the DBSQLite object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using SYVELIO;

namespace syvaVio.MspAnschlussVerfolgen
{
  public class BenutzerOberflaeche : IDisposable
  {
    /// <summary>
    /// Shared by both queries; it is opened once, kept open across calls and released only in
    /// Schliessen.
    /// </summary>
    private DBSQLite m_DBSQLite = new DBSQLite();

    #region Konstruktor, Destruktor, Str1, Str2

    /// <summary>
    /// Standard-Konstruktor
    /// </summary>
    public BenutzerOberflaeche()
    {
      // AusStatus is only written on failure paths, so after an error it keeps that message even
      // when a later call succeeds.
      AusStatus = "ok";
    }

    private bool SQLiteOeffnen()
    {
      // The connection opens only while it is not open, so changing EinSQLitePfad after a
      // successful open has no effect.
      if(m_DBSQLite.Verbindung.State != ConnectionState.Open)
      {
        // FailIfMissing=true makes a missing file an error instead of creating an empty database,
        // and Read Only=True opens it without write access.
        string BereitstellungConnectionStr = string.Format("Data Source={0};FailIfMissing=true;Read Only=True", EinSQLitePfad);
        m_DBSQLite.FehlerMeldungAusgeben = false;
        if(!m_DBSQLite.Verbinden(BereitstellungConnectionStr))
        {
          AusStatus = m_DBSQLite.AusStatus;
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// aufräumen und schließen
    /// </summary>
    private void Schliessen()
    {
      try
      {
        if(m_DBSQLite != null) m_DBSQLite.Dispose();
      }
      catch(Exception)
      {
      }
    }
    /// <summary>
    /// Dispose - ruft schliessen auf. Entspricht dem breits bekannten Sachverhalt.
    /// </summary>
    public void Dispose()
    {
      Schliessen();
    }
    /// <summary>
    /// Destruktor - schicht Dispose.
    /// </summary>
    ~BenutzerOberflaeche()
    {
      Dispose();
    }

    #endregion

    //===============================================================

    #region Eingangsvariable

    /// <summary>Parameter im SQLite wo die Instanz arbeiten soll - im Konstruktor noch nicht bekannt</summary>
    public string EinSQLitePfad { get; set; }

    /// <summary>interner Status für Rückmeldung von Fehlern</summary>
    public string AusStatus { get; set; }
    #endregion

    #region Ausgangsvariable
    public bool StationenAusgeben(string EinFilter, out List<StationsInfo> AusStationen)
    {
      AusStationen = new List<StationsInfo>();

      string WkFilter, Sql;

      WkFilter = "";
      // EinFilter must not be null, because Trim is called on it directly.
      EinFilter = EinFilter.Trim();
      if(EinFilter != "")
      {
        // Doubles each single quote so the filter text stays inside the SQL string literal.
        string FilterSql = EinFilter.Replace("'", "''");
        // Both sides are upper-cased for a case-insensitive substring match, so "nord" becomes
        // upper(StationName) LIKE '%NORD%'.
        WkFilter = string.Format(" upper(StationName) LIKE '%{0}%'", FilterSql.ToUpper());
        if(Regex.IsMatch(EinFilter, @"^\d*(\.\d*$){0,1}", RegexOptions.IgnoreCase))
          WkFilter += string.Format(" OR StationNr = '{0}'", FilterSql);
        // The parentheses keep the OR branch inside one condition that is ANDed after WHERE 1 = 1.
        WkFilter = "AND ( " + WkFilter + " ) ";
      }

      if(!SQLiteOeffnen()) return false;
      // WHERE 1 = 1 lets WkFilter be appended whether it is empty or starts with AND. DISTINCT
      // removes duplicate rows, and ORDER BY 1, 2, 3 sorts by type, number, then name.
      Sql = string.Format("SELECT \n distinct StationArt, StationNr, StationName  \nFROM  \n [Netzlogik > T_Strom_Einspeisepunkte_Msp] \nWHERE \n 1 = 1 \n {0} \nORDER BY  \n 1, 2, 3", WkFilter);
      if(!m_DBSQLite.SQLAbfrage(Sql))
      {
        AusStatus = m_DBSQLite.AusStatus;
        return false;
      }
      while(m_DBSQLite.Reader.Read())
      {
        StationsInfo NeueStation = new StationsInfo();
        NeueStation.StationsArt = m_DBSQLite.Reader[0].ToString();
        // Commas become dots, so "12,5" is returned as "12.5", the form the number check in
        // AnschluesseAusgeben accepts.
        NeueStation.StationsNummer = m_DBSQLite.Reader[1].ToString().Replace(",", ".");
        NeueStation.StationsName = m_DBSQLite.Reader[2].ToString();
        AusStationen.Add(NeueStation);
      }
      m_DBSQLite.Reader.Close();
      return true;
    }
    public bool AnschluesseAusgeben(string EinStationsArt, string EinStationsNummer, out List<KeyValuePair<string, string>> AusAnschlussNummern)
    {
      AusAnschlussNummern = new List<KeyValuePair<string, string>>();

      if(!SQLiteOeffnen()) return false;
      // The number is inserted into the SQL without quotes, so it must be an optional minus,
      // digits, and optionally a dot with digits: "12.5" and "-3" pass, "12,5" does not. The
      // connection has already been opened at this point.
      if(!Regex.IsMatch(EinStationsNummer ?? "", @"^-?\d+(\.\d+)?$"))
      {
        AusStatus = "Schreibweise der Stationsnummer falsch!";
        return false;
      }
      // StationArt is quoted with its single quotes doubled, while StationNr is compared as a bare
      // number.
      string Sql = string.Format("SELECT \n distinct AnschlussNr, Ziel \nFROM  \n [Netzlogik > T_Strom_Einspeisepunkte_Msp] \nWHERE \n StationArt = '{0}' \n AND \n StationNr = {1} \nORDER BY  \n 1", (EinStationsArt ?? "").Replace("'", "''"), EinStationsNummer);
      if(!m_DBSQLite.SQLAbfrage(Sql))
      {
        AusStatus = m_DBSQLite.AusStatus;
        return false;
      }
      while(m_DBSQLite.Reader.Read())
      {
        // Each pair has AnschlussNr as key and Ziel as value, both read as text.
        KeyValuePair<string, string> NeueAnschlussNr = new KeyValuePair<string, string>(m_DBSQLite.Reader[0].ToString(), m_DBSQLite.Reader[1].ToString());
        AusAnschlussNummern.Add(NeueAnschlussNr);
      }
      m_DBSQLite.Reader.Close();
      return true;
    }
    public class StationsInfo
    {
      public string StationsArt;
      public string StationsNummer;
      public string StationsName;
    }
    #endregion
  }
}
