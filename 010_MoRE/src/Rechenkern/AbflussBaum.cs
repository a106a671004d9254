using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace MoRE.Rechenkern
{
  /// <summary>
  /// Klasse zur Berechnung des Abflussbaum für Gesamtanalysen
  /// </summary>
  public class AbflussBaum : IDisposable
  {

    #region Datenbanktabellen Schemata

    /*--------------------------------------------------------------------
     * SQLite       
     * 
       -- Tabelle: main.v_flaechen_zulauf
       CREATE TABLE v_flaechen_zulauf (
         Id      INTEGER,
         nZulauf INTEGER,
       )

       -- Tabelle: main.t_temp_zulauf
       CREATE TABLE t_temp_zulauf (
         Id      INTEGER,
         nZulauf INTEGER,
       )

       -- Tabelle: main.v_flaechen_abfluss
       CREATE TABLE v_flaechen_abfluss (
         Id             INTEGER,        -- Id der Teilanalyse als fortlaufende Zahl
         id_unterlieger INTEGER,        -- Id der Teilanalyse des Unterliegers
         nSchleife      INTEGER,        
         split_modus    INTEGER         -- 0 = Regulär, 1 = Durchlass, 2 = Überfall
       )

       -- Tabelle: main.t_temp_abfluss
       CREATE TABLE t_temp_abfluss (
         Id              INTEGER,
         id_unterlieger  INTEGER,
         nSchleife       INTEGER,
         split_modus     INTEGER         -- 0 = Regulär, 1 = Durchlass, 2 = Überfall 
       )

       -- Tabelle: main.t_abfluss_baum
       CREATE TABLE t_abfluss_baum (
         schritt         INTEGER PRIMARY KEY,
         Id              INTEGER,
         id_unterlieger  INTEGER,
         nSchleife       INTEGER,
         split_modus     INTEGER         -- 0 = Regulär, 1 = Durchlass, 2 = Überfall
       )
     */

    #endregion

    DBMS m_DBMS;
    DbCommand m_CmdErgebnisSchreiben;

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
    /// Dolmetscherobjekt zum Übersetzen der Fehlermeldungen
    /// </summary>
    public SYVELIO.Dolmetscher Dolmetscher { get; set; }


    /// <summary>
    /// Fehlerausgabe
    /// </summary>
    public string AusStatus { get; set; }
    
    #endregion

    #region private bzw nicht notwendige Propertys für die Fassade

    SYVELIO.DBFactory m_DB = new SYVELIO.DBFactory();
    SYVELIO.DBFactory m_DBSQlite = new SYVELIO.DBFactory();

    Stopwatch m_StoppUhr = new Stopwatch();

    #endregion


    #region Konstruktor

    /// <summary>
    /// Konstruktor zur Übergabe der Parameter
    /// </summary>
    public AbflussBaum()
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
    /// Berechnung des Abflussbaums
    /// </summary>
    /// <returns></returns>
    public bool Rechnen()
    {
      string
        sSql;

      List<string>
        sSQLs = new List<string>();

      int
        iZeile,
        i;

      if (!Init())
        return false;

      i = 1;
      List<int>
         vbezuege;

      try
      {
        // GibZirkelbezuege throws when its connection or query fails. AusStatus already holds the
        // database message by then, and the catch only turns the exception into false.
        vbezuege = this.GibZirkelbezuege();
        if (vbezuege.Count > 0)
        {
          this.AusStatus = Dolmetscher.Ueb("UDV", "Zirkelbezüge vorhanden");

          SYVELIO.MeldungsFenster.Zeigen("\r\n" + this.Dolmetscher.Ueb("UDV", "Bitte überprüfen Sie folgende Analysegebiete") + ":\r\n" + string.Join(", ", vbezuege), this.Dolmetscher.Ueb("UDV", "Zirkelbezüge gefunden"));
          return false;
        }
      }
      catch
      { return false; }
      

      // Each pass releases every area whose count of open inflows is zero and then lowers the
      // counts of the areas it drains into. Example: A→C, B→C, C→D gives pass 1 = A and B, pass 2
      // = C, pass 3 = D. Every pass deletes at least one row from v_flaechen_zulauf, so the loop
      // ends. Areas whose count never reaches zero stay in v_flaechen_zulauf and are reported below.
      while (true)
      {
        sSQLs.Clear();
        
        //Alle Datensätze in der temporären Hilfstabelle t_temp_zulauf lesen und ablegen
        sSql = string.Format("INSERT INTO T_Temp_Zulauf SELECT * FROM v_flaechen_zulauf WHERE nZulauf=0");

        if (!m_DBSQlite.SQLAktion(sSql))
        {
          AusStatus = m_DBSQlite.AusStatus;
          return false;
        }

        // Counts the rows inserted by the statement above. Zero means no remaining area is free of
        // open inflows, which ends the loop; this also happens when v_flaechen_zulauf is empty.
        int iCount = m_DBSQlite.DatensaetzeBetroffen;

        if (iCount == 0)
          break;

        //Temporäre Tabelle mit allen eben gesetzen Flächen aus der Zulauftemptabelle füllen (Abstromliste mit Querverweisen)
        sSql = string.Format("INSERT INTO T_Temp_abfluss (id, id_unterlieger, nSchleife, split_modus) " +
                              "SELECT id, id_unterlieger, {0}, split_modus FROM v_flaechen_abfluss WHERE Id in" +
                              "( SELECT Id FROM T_Temp_Zulauf )", i);

        sSQLs.Add(sSql);

        //Alle Datensätze aus der Zulauftemptabelle löschen
        sSql = "DELETE FROM v_flaechen_zulauf WHERE id in ( SELECT id FROM T_Temp_Zulauf )";
        // Removing the released areas keeps them from matching nZulauf=0 in later passes.
        sSQLs.Add(sSql);
        
        for (iZeile = 0; iZeile < sSQLs.Count; iZeile++)
        {
          sSql = sSQLs[iZeile];
          if (!m_DBSQlite.SQLAktion(sSql))
          {
            AusStatus = m_DBSQlite.AusStatus;
            return false;
          }
        }


        #region Special-Workaround für Abflussbaum != Zulaufbaum
        
        //Durch die 2 unterschiedlichen Baum-Berechnungsbasen (Zulauf und Abfluss) kann es passieren, dass die benachbarte Teilfläche eine Teilfläche untersetzt,
        //die normalerweise 2 unterliegende besitzt (die 2. wäre der Überfallzweig bei Teilflächen ohne fixe Teilung (z.B. Gewässer))
        //-> problem ist, dass diese Fläche solange nicht abgearbeitet wird, bis die Oberliegende Fläche (hier ist der Fehler bzw. das Mengengerüst falsch) bearbeitet wird
        //-> wird die obere Fläche in der while-Schleife nicht abgearbeitet, wird der Zulaufbaum nicht verändert.
        //-> Bei nächster Iteration wird die veränderte Mengenbasis der unterliegende Fläche (die aber noch nicht selbst berechnet wurde) zum berechnen der Oberliegenden genutzt und alles ist falsch.

        //Um das zu umgehen reduzieren wir für die jeweilige Fläche die Anzahl der Zuläufe (und zwar deren aktuelle um die relevanten Flächen, die sie gerade als Unterliegen haben) 
        //-->  so können wir ist die Ausgangsbasis aus ReHyd und Abflussbaumberechnung gleich

        sSql = string.Format("SELECT id_unterlieger FROM T_Temp_abfluss");
        
        if (!m_DBSQlite.SQLAbfrage(sSql))
        {
          AusStatus = m_DBSQlite.AusStatus;
          return false;
        }

        List<int>
          Unterliegen = new List<int>(iCount + 10);

        using (DbDataReader dr = m_DBSQlite.Reader)
        {
          while (m_DBSQlite.Reader.Read())
          {
            if (!m_DBSQlite.Reader.IsDBNull(0))
              Unterliegen.Add(m_DBSQlite.Reader.GetInt32(0));
          }
        }

        foreach (int id in Unterliegen)
        {
          // There is one decrement per row of T_Temp_abfluss, which means one per edge. An area
          // with id_split has two edges (split_modus 1 and 2), matching the two counts it adds in
          // the nzulauf query. Targets that are NULL were skipped above, so outlets lower nothing.
          sSql = string.Format("UPDATE v_flaechen_zulauf SET nZulauf = nZulauf-1 WHERE Id = {0}", id);
          
          if (!m_DBSQlite.SQLAktion(sSql))
          {
            AusStatus = m_DBSQlite.AusStatus;
            return false;
          }
        }

        #endregion

        //Alle bearbeiteten Datensätze aus den temporären Tabellen in die permanente Ergebnistabelle t_abfluss_baum kopieren
        sSQLs.Clear();
        // nSchleife is taken from the pass counter i, because v_flaechen_abfluss.nSchleife is
        // never filled. All areas released in the same pass share one number.
        sSql = string.Format("INSERT INTO T_Abfluss_Baum (id, id_unterlieger, nSchleife, split_modus)" +
                              "SELECT id, id_unterlieger, {0}, split_modus from t_temp_Abfluss ", i);
        sSQLs.Add(sSql);

        // Both temp tables must be empty before the next pass. Otherwise the subquery on
        // T_Temp_Zulauf would copy the edges of areas from earlier passes again.
        sSql = "DELETE FROM T_Temp_Zulauf";
        sSQLs.Add(sSql);

        sSql = "DELETE FROM T_Temp_Abfluss";
        sSQLs.Add(sSql);

        foreach (string sResSql in sSQLs)
        {
          if (! m_DBSQlite.SQLAktion(sResSql))
          {
            AusStatus = m_DBSQlite.AusStatus;
            return false;
          }
        }
          
        i++;
      }

      // Areas still left in v_flaechen_zulauf lie on a cycle or drain into one.
      sSql = "SELECT id FROM v_flaechen_zulauf";
      if (!m_DBSQlite.SQLAbfrage(sSql))
      {
        AusStatus = m_DBSQlite.AusStatus;
        return false;
      }

      List<int>
        offen = new List<int>();

      using (DbDataReader dr = m_DBSQlite.Reader)
      {
        while (m_DBSQlite.Reader.Read())
          offen.Add(m_DBSQlite.Reader.GetInt32(0));
      }

      if (offen.Count > 0)
      {
        AusStatus = Dolmetscher.Ueb("UDV", "Zirkelbezüge vorhanden") + ": " + string.Join(", ", offen);
        return false;
      }

      //*********************************************************************************************
      // In die Ergebnistabelle eintragen
      // t_abfluss_baum

      //Löschen der Ergebnistabelle
      string sSqlErgebnisLoeschen = "DELETE FROM ergebnisse.t_abfluss_baum";
      // In the SQLite case the dot is part of the table name, so the name is bracketed as one
      // identifier. Other providers read ergebnisse as a schema.
      if (m_DBMS == DBMS.SQLite)
      {
        sSqlErgebnisLoeschen = "DELETE FROM [ergebnisse.t_abfluss_baum]";
      }

      // Old rows are removed only after the whole order has been computed, so a failure inside the
      // loop leaves the stored tree as it was.
      if (!m_DB.SQLAktion(sSqlErgebnisLoeschen))
        return false;

      //Datensätze auslesen
      sSql = "SELECT * FROM T_Abfluss_Baum";
      if (!m_DBSQlite.SQLAbfrage(sSql))
      {
        return false;
      }

      using (DbDataReader dr = m_DBSQlite.Reader)
      {
        try
        {
          while (m_DBSQlite.Reader.Read())
          {
            int iSchritt = Convert.ToInt32(m_DBSQlite.Reader["schritt"]);
            int id = Convert.ToInt32(m_DBSQlite.Reader["id"]);

            // Read as text because id_unterlieger is NULL for outlets. DBNull.ToString() yields an
            // empty string, which is written as DBNull below.
            string sIdUnterlieger = m_DBSQlite.Reader["id_unterlieger"].ToString();

            int iSchleife = Convert.ToInt32(m_DBSQlite.Reader["nSchleife"]);
            int iSplitModus = Convert.ToInt32(m_DBSQlite.Reader["split_modus"]);

            m_CmdErgebnisSchreiben.Parameters["schritt"].Value = iSchritt;
            m_CmdErgebnisSchreiben.Parameters["id_von"].Value = id;

            if (!string.IsNullOrEmpty(sIdUnterlieger))
            {
              m_CmdErgebnisSchreiben.Parameters["id_nach"].Value = Convert.ToInt32(sIdUnterlieger);
            }
            else
            {
              m_CmdErgebnisSchreiben.Parameters["id_nach"].Value = DBNull.Value;
            }

            m_CmdErgebnisSchreiben.Parameters["nSchleife"].Value = iSchleife;
            m_CmdErgebnisSchreiben.Parameters["split_modus"].Value = iSplitModus;

            m_CmdErgebnisSchreiben.ExecuteNonQuery();
          }
        }
        catch (Exception ex)
        {
          AusStatus = ex.Message + " " + ex.StackTrace;
          m_DBSQlite.TransaktionAbbrechen();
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
      // m_DBMS is set only for providers whose name contains "SQLite", ignoring case. It decides
      // how the dotted table names are quoted.
      if (Regex.IsMatch(EinDbProvider, "SQLite", RegexOptions.IgnoreCase))
        m_DBMS = DBMS.SQLite;

      if (EinSQLVerbindungsString == "")
      {
        AusStatus = "kein Verbindungsstring definiert!";
        return false;
      }

      #region Ergebnisdatenbank Initialisieren

      if (!InitDatenbank())
        return false;
      #endregion

      #region Temporäre Tabellen Initialisieren
      if (!InitSQLiteMemory())
        return false;
      #endregion

      return true;
    }

    /// <summary>
    /// initialisiert die Ergebnisdatenbank
    /// </summary>
    /// <returns>true wenn erfolgreich; sonst false</returns>
    bool InitDatenbank()
    {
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
      string
        sSql = string.Format(
          @"
INSERT INTO {0}ergebnisse.t_abfluss_baum{0} 
  ( schritt, nSchleife, id_von, id_nach, split_modus ) 
VALUES
  ( :schritt, :nSchleife, :id_von, :id_nach, :split_modus )",
          (m_DBMS == DBMS.SQLite ? "\"" : string.Empty));

      //Schreibobjekt erzeugen
      m_CmdErgebnisSchreiben = m_DB.Verbindung.CreateCommand();
      // The parameter names added below must match the indexer keys used in Rechnen. On SQLite the
      // double quotes keep the dotted table name as one identifier.
      m_CmdErgebnisSchreiben.CommandText = sSql;

      //Parameter befüllen
      DbParameter p = m_CmdErgebnisSchreiben.CreateParameter();
      p.ParameterName = "schritt";
      p.DbType = DbType.Int32;
      m_CmdErgebnisSchreiben.Parameters.Add(p);

      p = m_CmdErgebnisSchreiben.CreateParameter();
      p.ParameterName = "nSchleife";
      p.DbType = DbType.Int32;
      m_CmdErgebnisSchreiben.Parameters.Add(p);

      p = m_CmdErgebnisSchreiben.CreateParameter();
      p.ParameterName = "id_von";
      p.DbType = DbType.Int32;
      m_CmdErgebnisSchreiben.Parameters.Add(p);

      p = m_CmdErgebnisSchreiben.CreateParameter();
      p.ParameterName = "id_nach";
      p.DbType = DbType.Int32;
      m_CmdErgebnisSchreiben.Parameters.Add(p);

      p = m_CmdErgebnisSchreiben.CreateParameter();
      p.ParameterName = "split_modus";
      p.DbType = DbType.Int32;
      m_CmdErgebnisSchreiben.Parameters.Add(p);
      #endregion

      return true;
    }

    /// <summary>
    /// initialisiert die temporäre Sqlite Datenbank
    /// </summary>
    /// <returns>true wenn erfolgreich; sonst false</returns>
    bool InitSQLiteMemory()
    {
      #region SQLite Datenbank initialisieren

      //Datenbank initialisieren
      if (!(m_DBSQlite.Verbinden("System.Data.SQLite", "Data Source=:memory:")))
      {
        AusStatus = m_DBSQlite.AusStatus;
        return false;
      }

      //Datenbanktransaktion beginnen
      m_DBSQlite.TransaktionBeginnen();
      #endregion

      // The working tables live in the in-memory SQLite database opened above, so they start empty
      // on every run.
      List<string>
        rSql = new List<string>();

      string
        sSql;

      sSql = "CREATE TABLE v_flaechen_zulauf (" +
             "     id      INTEGER," +
             "     nZulauf INTEGER )";
      rSql.Add(sSql);

      sSql = "CREATE TABLE t_temp_zulauf (" +
             "     id      INTEGER," +
             "     nZulauf INTEGER )";
      rSql.Add(sSql);

      sSql = "CREATE TABLE v_flaechen_abfluss (" +
             "     id              INTEGER," +
             "     id_unterlieger  INTEGER," +
             "     nSchleife       INTEGER," +
             "     split_modus     INTEGER )";
      rSql.Add(sSql);

      sSql = "CREATE TABLE t_temp_abfluss (" +
             "     id              INTEGER," +
             "     id_unterlieger  INTEGER," +
             "     nSchleife       INTEGER," +
             "     split_modus     INTEGER )";
      rSql.Add(sSql);

      // schritt as INTEGER PRIMARY KEY aliases the SQLite rowid, so rows are numbered 1, 2, 3 … in
      // insert order. That number is the overall processing order that is later written out as
      // schritt.
      sSql = "CREATE TABLE t_abfluss_baum (" +
             "     schritt         INTEGER PRIMARY KEY," +
             "     id              INTEGER," +
             "     id_unterlieger  INTEGER," +
             "     nSchleife       INTEGER," +
             "     split_modus     INTEGER )";
      rSql.Add(sSql);

      foreach (string resql in rSql)
      {
        if (!m_DBSQlite.SQLAktion(resql))
        {
          AusStatus = m_DBSQlite.AusStatus;
          return false;
        }
      }

      //Zufluss -> für zulaufbaum
      sSql = "SELECT * FROM eingangsdaten.v_flaechen_zulauf";

      // For SQLite the count is computed directly from t_flaechen: every area naming this id as
      // id_unterlieger or as id_split adds one. Example: areas 1 and 2 drain to 5 and area 3
      // splits to 5, giving nzulauf 3.
      if (m_DBMS == DBMS.SQLite)
      {
        sSql = @"
SELECT
  f1.id,
  (
    SELECT
      COUNT(*) AS COUNT
    FROM
      [eingangsdaten.t_flaechen] f2
    WHERE
      f2.id_unterlieger = f1.id
  ) 
  + 
  (
    SELECT
      COUNT(*) AS COUNT
    FROM
      [eingangsdaten.t_flaechen] f2
    WHERE
      f2.id_split = f1.id
  ) AS nzulauf
FROM
  [eingangsdaten.t_flaechen] f1
ORDER BY
  f1.id ";
      }

      if (! m_DB.SQLAbfrage(sSql))
      {
        AusStatus = m_DB.AusStatus;
        return false;
      }

      using (DbDataReader dr = m_DB.Reader)
      {
        while (m_DB.Reader.Read())
        {
          int id = Convert.ToInt32(m_DB.Reader["id"]);
          int nZulauf = Convert.ToInt32(m_DB.Reader["nZulauf"]);

          sSql = string.Format("INSERT INTO v_flaechen_zulauf( id, nZulauf ) VALUES( {0}, {1} )", id, nZulauf);

          if (!m_DBSQlite.SQLAktion(sSql))
          {
            AusStatus = m_DBSQlite.AusStatus;
            return false;
          }
        }
      }
      
      //Abfluss -> für abflussbaum
      sSql = "SELECT * FROM eingangsdaten.v_flaechen_abfluss";

      // Each area yields one edge to id_unterlieger, with split_modus 0 when there is no id_split
      // and 1 when there is. If id_split is set, a second edge to id_split gets split_modus 2.
      // Example: area 5 with id_unterlieger 7 and id_split 9 gives (5, 7, 1) and (5, 9, 2).
      if(m_DBMS == DBMS.SQLite)
        sSql = @"
SELECT 
  *
FROM 
(
  SELECT
    f1.id,
    f1.id_unterlieger,
    0 AS split_modus
  FROM
    [eingangsdaten.t_flaechen] f1
  WHERE
    f1.id_split IS NULL
    
  UNION ALL
  
  SELECT
    f1.id,
    f1.id_unterlieger,
    1 AS split_modus
  FROM
    [eingangsdaten.t_flaechen] f1
  WHERE
    f1.id_split IS NOT NULL
)

UNION ALL

SELECT
  f1.id,
  f1.id_split AS id_unterlieger,
  2           AS split_modus
FROM
  [eingangsdaten.t_flaechen] f1
WHERE
  f1.id_split IS NOT NULL
ORDER BY
  1 ";

      if (!m_DB.SQLAbfrage(sSql))
      {
        AusStatus = m_DB.AusStatus;
        return false;
      }
      
      using (DbDataReader dr = m_DB.Reader)
      {
        while (m_DB.Reader.Read())
        {
          int id = Convert.ToInt32(m_DB.Reader["id"]);

          string sIdUnterlieger = m_DB.Reader["id_unterlieger"].ToString();
          int iIdUnterlieger;
          // A NULL id_unterlieger arrives as an empty string, fails TryParse and is written into
          // the INSERT as the unquoted literal NULL.
          if (int.TryParse(sIdUnterlieger, out iIdUnterlieger))
            sIdUnterlieger = iIdUnterlieger.ToString();
          else
            sIdUnterlieger = "NULL";

          int iSplitModus = Convert.ToInt32(m_DB.Reader["split_modus"]);

          sSql = string.Format("INSERT INTO v_flaechen_abfluss( id, id_unterlieger, split_modus ) VALUES( {0}, {1}, {2} )", id, sIdUnterlieger, iSplitModus);

          if (!m_DBSQlite.SQLAktion(sSql))
          {
            AusStatus = m_DBSQlite.AusStatus;
            return false;
          }
        }
      }

      return true;
    }


    /// <summary>
    /// Returns the ids of areas that point to another area which points back to them, through
    /// id_unterlieger or id_split in either direction. Example: 3 drains to 4 and 4 splits to 3
    /// gives 3 and 4. Only such direct pairs are found here.
    /// </summary>
    private List<int> GibZirkelbezuege () 
    {
			List<int>
				ret = new List<int>();

			using (SYVELIO.DBFactory
			  dbTemp = m_DB.Klonen())
			{
				if (! dbTemp.Verbinden(EinDbProvider, EinSQLVerbindungsString))
				{
					AusStatus = dbTemp.AusStatus;
					throw new Exception(this.Dolmetscher.Ueb("UDV", "Konnte Verbindung zur Datenbank nicht herstellen"));
				}
        bool isSQLite = System.Text.RegularExpressions.Regex.IsMatch(EinDbProvider, "SQLite", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        string
          sSql = string.Format(@"
SELECT  
  id 
FROM  
  {0}eingangsdaten.t_flaechen{0} f1 
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            {0}eingangsdaten.t_flaechen{0} f2 
          WHERE 
                (f1.id = f2.id_unterlieger OR f1.id = f2.id_split)
            AND (f2.id = f1.id_unterlieger OR f2.id = f1.id_split)
         ) ", (isSQLite ? "\"" : string.Empty));

				if (! dbTemp.SQLAbfrage(sSql))
				{
					AusStatus = dbTemp.AusStatus;
					throw new Exception(this.Dolmetscher.Ueb("UDV", "Fehler bei der Abfrage nach Zirkelbezügen"));
				}

			  using (dbTemp.Reader)
			  {
          while (dbTemp.Reader.Read())
			      ret.Add(dbTemp.Reader.GetInt32(0));
			  }

      }

      return ret;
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
        if (m_DB.Verbindung != null && m_DB.Verbindung.State == ConnectionState.Open)
          m_DB.Verbindung.Close();

        if (m_DBSQlite.Verbindung != null && m_DBSQlite.Verbindung.State == ConnectionState.Open)
          m_DBSQlite.Verbindung.Close();
      }
      catch
      { }
    }


    /// <summary>
    /// Die vom SYVELIO.DBFactory belegten Ressourcen freigeben
    /// </summary>
    ~AbflussBaum()
    {
      this.Dispose();
    }
    #endregion
  }
}
