/*
 * Computes, for each area, the area that drains into it from upstream and writes the results to
 * ergebnisse.t_gesamtflaeche_oberlieger. GesamtflächeRechnen calls Init itself, which connects,
 * opens a transaction on m_DB, prepares the parameterised insert and loads the split factors. Each
 * area's own size, taken from variable BI_A, goes into dictVon. The flow edges of
 * ergebnisse.t_abfluss_baum are then replayed in schritt order, and each edge adds to its target
 * the source's area share plus the source's accumulated upstream total. The old results are
 * deleted, each dictNach entry is inserted, and the transactions are ended.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace MoRE.Rechenkern
{
  /// <summary>
  /// Klasse zur Berechnung der Gesamtfläche für Gesamtanalysen
  /// </summary>
  public class Oberlieger : IDisposable
  {
    #region Datenbanktabellen Schemata

    /*--------------------------------------------------------------------
      * Firebird (+Oracle Diffs)
      
      CREATE TABLE t_gesamtflaeche_oberlieger (
        id_flaeche INTEGER NOT NULL,  -- Flächenreferenz
        flaeche       PRECISION,     -- neue Flächengröße für die Analyse
        
        CONSTRAINT pk_t_gesamtflaeche_oberlieger_pk PRIMARY KEY (id_flaeche)
      );
     */

    #endregion

    DBMS m_DBMS;
    System.Data.Common.DbCommand m_CmdErgebnisSchreiben;

    #region Propertys

    /// <summary>
    /// Datenbankprovider
    /// </summary>
    public string EinDbProvider { get; set; }


    /// <summary>
    /// Datenbank Verbindungstring
    /// </summary>
    public string EinSQLVerbindungsString { get; set; }


    /// <summary>
    /// Fehlerausgabe
    /// </summary>
    public string AusStatus { get; set; }

    #endregion


    #region private bzw nicht notwendige Propertys für die Fassade

    SYVELIO.DBFactory m_DB = new SYVELIO.DBFactory();
    SYVELIO.DBFactory m_DBSQlite = new SYVELIO.DBFactory();

    Stopwatch m_StoppUhr = new Stopwatch();

    /// <summary>
    /// Filled by InitSplitFaktoren, keyed by area id; read for every edge whose split_modus is not
    /// 0.
    /// </summary>
    Dictionary<int, SplitFaktorInfo>
      m_SplitFaktorenMap = new Dictionary<int, SplitFaktorInfo>();

    /// <summary>
    /// One split factor per area; id_flaeche repeats the dictionary key.
    /// </summary>
    public class SplitFaktorInfo
    {
      public int id_flaeche;
      public double SplitFaktor;
    }

    #endregion
    #region Konstruktor

    /// <summary>
    /// Konstruktor zur Übergabe der Parameter
    /// </summary>
    public Oberlieger()
    {
      EinSQLVerbindungsString = "";

      AusStatus = "ok";
      m_DB.FehlerMeldungAusgeben = false;
      m_DBSQlite.FehlerMeldungAusgeben = false;

      m_StoppUhr.Start();
    }

    #endregion

    #region Methoden ##########################################################

    /// <summary>
    /// Berechnung der Gesamtflächen
    /// </summary>
    /// <returns></returns>
    public bool GesamtflächeRechnen()
    {
      string
        sSql;

      // dictVon holds each area's own size, dictNach the upstream total accumulated into each
      // area.
      Dictionary<int, double>
        dictVon = new Dictionary<int, double>(),
        dictNach = new Dictionary<int, double>();

      if (!Init())
        return false;

      //Von-Dictionary füllen mit Flächen
      sSql = string.Format(@"
SELECT
  vf.id_flaeche, 
  vf.wert
FROM  
  {0}eingangsdaten.t_variablen_flaeche{0} vf,
  {0}metadaten.t_variablen_gesamt{0} mvg
WHERE
      vf.id_var = mvg.id 
  AND mvg.name = 'BI_A' ", (m_DBMS == DBMS.SQLite ? "\"" : ""));

      // With SQLite, the dotted names are quoted as one table name; otherwise they read as
      // schema.table.
      if (!m_DB.SQLAbfrage(sSql))
      {
        AusStatus = m_DB.AusStatus;
        return false;
      }

      while(m_DB.Reader.Read())
      {
        int id_flaeche = Convert.ToInt32(m_DB.Reader[0]);  // Bei ALKIS/HU-GIS zwingend id statt Bezeichnung
        double fl = Convert.ToDouble(m_DB.Reader[1]);

        // The indexer overwrites, so if an id appears twice, the later row wins.
        dictVon[id_flaeche] = fl;
      }
      m_DB.Reader.Close();

      //Datensätze auslesen
      sSql = string.Format(@"
SELECT 
  id_von, 
  id_nach, 
  split_modus
FROM 
  {0}ergebnisse.t_abfluss_baum{0}
WHERE
  id_nach IS NOT NULL 
ORDER BY
  schritt ", (m_DBMS == DBMS.SQLite ? "\"" : string.Empty));

      // The schritt order follows the passes in which the tree was built, so a source's dictNach
      // total is complete before any of its outgoing edges is read.
      if (!m_DB.SQLAbfrage(sSql))
      {
        AusStatus = m_DB.AusStatus;
        return false;
      }

      while (m_DB.Reader.Read())
      {
        int iIdVon = Convert.ToInt32(m_DB.Reader[0]);
        int iIdNach = Convert.ToInt32(m_DB.Reader[1]);

        int iSplitModus = Convert.ToInt32(m_DB.Reader[2]);

        // A headwater area gets 0 here, so the lookup below succeeds and the area still appears in
        // the output with 0.
        if (!dictNach.ContainsKey(iIdVon))
          dictNach[iIdVon] = 0;

        if (!dictNach.ContainsKey(iIdNach))
        {
          if (!dictVon.ContainsKey(iIdVon))
            dictVon[iIdVon] = 0;

          // The first edge into a target starts its total at 0; the share below is then added
          // as for any further edge.
          dictNach[iIdNach] = 0;
        }

        {
          double dSplitFaktor = 1;

          // With no factor on record (also when the factor is 0, see InitSplitFaktoren), the edge
          // falls back to mode 0 and carries the full area.
          if (iSplitModus != 0)
          {
            if (!m_SplitFaktorenMap.ContainsKey(iIdVon))
            {
              iSplitModus = 0;
            }
            else
            {
              dSplitFaktor = m_SplitFaktorenMap[iIdVon].SplitFaktor;
            }
          }

          double neueFlaeche = 0;
          // An area without a BI_A value counts as size 0.
          if (!dictVon.ContainsKey(iIdVon))
            dictVon[iIdVon] = 0;

          // Example: an area of 10 with factor 0.3 sends 7 along its Durchlass edge (mode 1) and 3
          // along its Überfall edge (mode 2); mode 0 sends all 10.
          switch (iSplitModus)
          {
            case 0:
              neueFlaeche = dictVon[iIdVon];
              break;

            case 1:
              neueFlaeche = dictVon[iIdVon] * (1 - dSplitFaktor);
              break;

            default:
              neueFlaeche = dictVon[iIdVon] * dSplitFaktor;
              break;
          }

          // Trace: A (10) to C, B (5) to C, C (2) to D. This gives C = 0+10+0 = 10, then 10+5+0 =
          // 15, and D = 0+2+15 = 17. The source's upstream total is added in full on every edge,
          // whatever the split mode.
          double neuerWert = dictNach[iIdNach] + neueFlaeche + dictNach[iIdVon];
          dictNach.Remove(iIdNach);
          dictNach[iIdNach] = neuerWert;
        }
      }
      m_DB.Reader.Close();

      //Ergebnisse schreiben
      #region Löschen der Ergebnistabelle
      string
        sSqlErgebnisLoeschen = "DELETE FROM ergebnisse.t_gesamtflaeche_oberlieger";

      if (m_DBMS == DBMS.SQLite)
        sSqlErgebnisLoeschen = "DELETE FROM [ergebnisse.t_gesamtflaeche_oberlieger]";

      // Deleting inside the open transaction means a failed insert below can roll back the delete
      // as well.
      if (!m_DB.SQLAktion(sSqlErgebnisLoeschen))
        return false;
      #endregion


      // Writes one row per area that occurs in any edge with a target, including headwaters with
      // 0.
      foreach (var item in dictNach)
      {
        m_CmdErgebnisSchreiben.Parameters["id_flaeche"].Value = item.Key;
        m_CmdErgebnisSchreiben.Parameters["flaeche"].Value = item.Value;

        try
        {
          m_CmdErgebnisSchreiben.ExecuteNonQuery();
        }
        catch (Exception ex)
        {
          AusStatus = ex.Message + " " + ex.StackTrace;
          m_DB.TransaktionAbbrechen();
          return false;
        }
      }

      m_DBSQlite.TransaktionBeenden();
      m_DB.TransaktionBeenden();

      return true;
    }

    #region private Methoden

    /// <summary>
    /// initialisiert die verschiedenen Datenbankverbindungen
    /// </summary>
    /// <returns>true wenn alles in Ordnung</returns>
    bool Init()
    {
      if (Regex.IsMatch(EinDbProvider, "SQLite", RegexOptions.IgnoreCase))
        m_DBMS = DBMS.SQLite;

      // Only the empty string is rejected here; EinDbProvider must be set before this point,
      // because Regex.IsMatch throws on null input.
      if (EinSQLVerbindungsString == "")
      {
        AusStatus = "kein Verbindungsstring definiert!";
        return false;
      }
      
      #region Ergebnisdatenbank Initialisieren
      // The split factors are read over m_DB, so the connection must exist first.
      if (!InitDatenbank())
        return false;
      #endregion

      if (!InitSplitFaktoren())
        return false;

      return true;
    }

    /// <summary>
    /// initialisiert die Ergebnisdatenbank
    /// </summary>
    /// <returns>true wenn erfolgreich; sonst false</returns>
    bool InitDatenbank()
    {
      string
        sSql = "";

      //Datenbank initialisieren
      if (!(m_DB.Verbinden(EinDbProvider, EinSQLVerbindungsString)))
      {
        AusStatus = m_DB.AusStatus;
        return false;
      }

      //Datenbanktransaktion beginnen
      m_DB.TransaktionBeginnen();

      #region Ergebnisschreib-Befehlsobjekt initialisieren
      //SQL-String für das Schreiben der Ergebnisse
      sSql = string.Format(@"
INSERT INTO {0}ergebnisse.t_gesamtflaeche_oberlieger{0} 
  ( id_flaeche, flaeche) 
VALUES 
  (:id_flaeche, :flaeche) ",
          (m_DBMS == DBMS.SQLite ? "\"" : string.Empty));

      //Schreibobjekt erzeugen
      m_CmdErgebnisSchreiben = m_DB.Verbindung.CreateCommand();
      m_CmdErgebnisSchreiben.CommandText = sSql;

      //Parameter befüllen
      System.Data.Common.DbParameter
        p;

      p = m_CmdErgebnisSchreiben.CreateParameter();
      p.ParameterName = "id_flaeche";
      p.DbType = System.Data.DbType.Int32;
      m_CmdErgebnisSchreiben.Parameters.Add(p);

      p = m_CmdErgebnisSchreiben.CreateParameter();
      p.ParameterName = "flaeche";
      p.DbType = System.Data.DbType.Double;
      m_CmdErgebnisSchreiben.Parameters.Add(p);

      #endregion

      return true;
    }

    /// <summary>
    /// alle Split-Faktoren einlesen, um bei der Rechnung echte Teilflächen berechnen zu können
    /// </summary>
    /// <returns>true wenn erfolgreich; sonst false</returns>
    private bool InitSplitFaktoren()
    {
      // Takes RM_FCT_Q_SPLIT from the latest year recorded for each area. Zero values are skipped,
      // so such areas stay out of the map and their split edges fall back to full area.
      string
        sSql = string.Format(@"
SELECT
  vfz.id_flaeche AS id_flaeche, 
  vg.name AS name, 
  vfz.wert AS SplitFaktor
FROM 
  {0}eingangsdaten.t_variablen_flaeche_zeit{0} vfz, 
  {0}metadaten.t_variablen_gesamt{0} vg 
WHERE 
      vfz.id_var = vg.id 
  AND vg.name = 'RM_FCT_Q_SPLIT' 
  AND vfz.wert <> 0 
  AND vfz.jahr = (
                  SELECT
                    MAX(jahr)
                  FROM 
                    {0}eingangsdaten.t_variablen_flaeche_zeit{0}
                  WHERE
                        id_var = vfz.id_var
                    AND id_flaeche = vfz.id_flaeche 
                 ) ", (m_DBMS == DBMS.SQLite ? "\"" : string.Empty));

      if (!m_DB.SQLAbfrage(sSql))
        return false;

      while (m_DB.Reader.Read())
      {
        SplitFaktorInfo
          neu = new SplitFaktorInfo();

        neu.id_flaeche = Convert.ToInt32(m_DB.Reader["id_flaeche"]);
        neu.SplitFaktor = Convert.ToDouble(m_DB.Reader["SplitFaktor"]);

        // If two rows share an area and year, the last one read wins.
        m_SplitFaktorenMap[neu.id_flaeche] = neu;
      }
      m_DB.Reader.Close();

      return true;
    }

    #endregion
    #endregion

    #region IDisposable-Implementierung


    /// <summary>
    /// Die vom SYVELIO.DBFactory belegten Ressourcen freigeben
    /// </summary>
    public void Dispose()
    {
      try
      {
        if (m_DB.Verbindung != null && m_DB.Verbindung.State == System.Data.ConnectionState.Open)
        {
          // The transaction begun in InitDatenbank is ended here as well, so it is also ended
          // after an early return from GesamtflächeRechnen.
          m_DB.TransaktionBeenden();
          m_DB.Verbindung.Close();
        }

        if (m_DBSQlite.Verbindung != null && m_DBSQlite.Verbindung.State == System.Data.ConnectionState.Open)
        {
          m_DBSQlite.Verbindung.Close();
        }
      }
      catch (Exception)
      { }
    }


    /// <summary>
    /// Die vom SYVELIO.DBFactory belegten Ressourcen freigeben
    /// </summary>
    ~Oberlieger()
    {
      this.Dispose();
    }
    #endregion
  }
}
