/*
 * Reads the cable list for the fault-location search from a SQLite file opened read-only. The SQL
 * is not in the code: GibPara fetches the text stored under a name in
 * [_UDV:T_Allgemeine_Parameter], and KabelAusgeben runs that text as its query. The connection is
 * opened on first use from EinSQLitePfad by SQLiteOeffnen, which must run before GibPara because
 * GibPara does not open it. Errors go to AusStatus and make the method return false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SYVELIO;

namespace syvaVio.TK_StörstellenSuchen
{
  public class BenutzerOberflaeche : IDisposable
  {
    private DBSQLite m_DBSQLite = new DBSQLite();

    #region Konstruktor, Destruktor, Str1, Str2

    /// <summary>
    /// Standard-Konstruktor
    /// </summary>
    public BenutzerOberflaeche()
    {
      AusStatus = "ok";
    }

    private bool SQLiteOeffnen()
    {
      if(m_DBSQLite.Verbindung.State != ConnectionState.Open)
      {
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
    /// Returns the Wert of the first row whose Name equals ParaNameEin; if there is no such row, it
    /// returns false with a message naming the parameter.
    /// </summary>
    private bool GibPara(string ParaNameEin, out string ParaWertAus)
    {
      ParaWertAus = "";
      string Sql = string.Format("SELECT \n Wert \nFROM \n [_UDV:T_Allgemeine_Parameter] \nWHERE \n Name = '{0}'", ParaNameEin);
      if(!m_DBSQLite.SQLAbfrage(Sql))
      {
        AusStatus = m_DBSQLite.AusStatus;
        return false;
      }
      if(m_DBSQLite.Reader.Read())
      {
        ParaWertAus = m_DBSQLite.Reader[0].ToString();
        // The reader is closed here so the caller can run its next query on the same DBSQLite
        // object.
        m_DBSQLite.Reader.Close();
      }
      else
      {
        AusStatus = string.Format("kann Paramter '{0}' nicht in [_UDV:T_Allgemeine_Parameter] finden", ParaNameEin);
        return false;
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

    public bool KabelAusgeben(out List<KabelInfo> AusKabel)
    {
      AusKabel = new List<KabelInfo>();

      if(!SQLiteOeffnen()) return false;

      string Sql;
      // The stored parameter value is itself a complete SQL statement, and it becomes Sql.
      if(!GibPara("Störstellensuche > Fernmelde > Kabelnummern", out Sql)) return false;

      if(!m_DBSQLite.SQLAbfrage(Sql))
      {
        AusStatus = m_DBSQLite.AusStatus;
        return false;
      }
      // Columns are read by position: 0 is the cable number, 1 the from-node and 2 the to-node, so
      // the stored query must return at least three columns.
      while(m_DBSQLite.Reader.Read())
      {
        KabelInfo NeuKabel = new KabelInfo();
        NeuKabel.KabelNummer = m_DBSQLite.Reader[0].ToString();
        NeuKabel.VonKnoten = m_DBSQLite.Reader[1].ToString();
        NeuKabel.NachKnoten = m_DBSQLite.Reader[2].ToString();
        AusKabel.Add(NeuKabel);
      }
      m_DBSQLite.Reader.Close();
      return true;
    }
    public class KabelInfo
    {
      public string KabelNummer;
      public string VonKnoten;
      public string NachKnoten;
    }
    #endregion
  }
}
