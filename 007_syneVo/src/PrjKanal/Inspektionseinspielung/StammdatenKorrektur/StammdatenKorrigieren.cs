/*
 * Applies master-data corrections from inspection imports to sewer objects inside one database
 * transaction, mainly by overwriting or adding descriptor values, moving elements to other layers,
 * shifting branch symbols and line entry points, and rebuilding label texts. The caller picks the
 * source of corrections through one of three constructors and then calls Ausfuehren. Ausfuehren
 * runs Init, which reads Parameter.mdb, connects to the customer data source, begins the
 * transaction and prepares every command on it. It then stops if open orders lock any affected
 * object, collects the corrections, and dispatches each one through StammdatumKorrigieren. Label
 * texts are rebuilt afterwards, and the work is committed or rolled back, optionally after asking
 * the user.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.OleDb;
using System.Data.Common;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using System.IO;
using SYVELIO;
using syneVo;
using DBFactory = syneVo.DBFactory;
using System.Windows.Forms;
using System.Linq;

namespace
  PrjKanal.Inspektionseinspielung.StammdatenKorrektur
{

  /// <summary>
  /// Holds one correction run. The connection, the prepared commands, the lookup tables and the
  /// lists of already handled corrections are instance state, so each run needs its own instance.
  /// </summary>
  public class StammdatenKorrigieren
  {
    private FormHaupt m_FormHaupt;
    private DBFactory m_DB;
    private List<StammDatum> m_StammDatenKorrigierenListe;
    private List<string> _anlagenIds;
    /// <summary>
    /// Every command is created in Init and bound to the transaction that DatenQuelleVerbinden
    /// starts, so none of them can be used before Init has run.
    /// </summary>
    private DbCommand m_CmdDeskUpdate, m_CmdDeskInsert, m_CmdTAVorhanden, m_CmdDeskVorhanden, m_CmdTATextUpdate, m_CmdLayerLesenId, m_CmdLayerIdInsert, m_CmdLayerIdSetzen,
      m_CmdDetails, m_CmdLtgVerknüpft, m_CmdLtgPunkte, m_CmdKooUpdate, m_CmdLtgPktUpdate;
    /// <summary>
    /// Read from Parameter.mdb in Init, then used to build the data source name and the schema
    /// prefix of the material reference table.
    /// </summary>
    private string m_KundenKürzel;
    /// <summary>
    /// Starts as "ok" and holds a readable reason whenever a step returns false, so the caller can
    /// show why the run stopped.
    /// </summary>
    public string AusStatus { get; private set; }

    /// <summary>
    /// Profile corrections that Profil_Behandeln has already applied together with another profile
    /// entry of the same object, so later entries of that object are skipped.
    /// </summary>
    private List<StammDatum> _stammdatenBereitsKorrigiert = new List<StammDatum>();

    /// <summary>
    /// Becomes true only after the transaction is committed in Ausfuehren.
    /// </summary>
    public bool WurdenKorrekturenDurchgefuehrt { get; private set; }

    public List<string> AusLogListe { get; set; }



    /// <summary>
    /// A branch symbol element and its position, with x as the real part and y as the imaginary
    /// part of the Komplex value.
    /// </summary>
    struct SAbzweig
    {
      public int ENum;
      public Komplex P;
    }


    /// <summary>
    /// An import number greater than 0 makes Ausfuehren read every correction of that whole import
    /// from the import view.
    /// </summary>
    public StammdatenKorrigieren(int InspEinspielNummerEin, FormHaupt FormHauptEin)
    {
      m_FormHaupt = FormHauptEin;
      m_InspEinspielNummer = InspEinspielNummerEin;
      AusStatus = "ok";
    }

    /// <summary>
    /// The ids are copied into a list. Ausfuehren then reads only the import rows of those plants,
    /// because m_InspEinspielNummer stays at -1.
    /// </summary>
    public StammdatenKorrigieren(IEnumerable<string> anlagenIds, FormHaupt FormHauptEin)
    {
      m_FormHaupt = FormHauptEin;
      _anlagenIds = anlagenIds.ToList();
      AusStatus = "ok";
    }

    /// <summary>
    /// The given list is used as it is. The import number stays -1 and no ids are set, so
    /// Ausfuehren reads nothing from the import view.
    /// </summary>
    public StammdatenKorrigieren(List<StammDatum> StammDatenKorrigierenListeEin, FormHaupt FormHauptEin)
    {
      m_FormHaupt = FormHauptEin;
      m_StammDatenKorrigierenListe = StammDatenKorrigierenListeEin;
      AusStatus = "ok";
    }





    /// <summary>
    /// Builds the data source name from the customer key that Init reads, looks up its provider and
    /// credentials through the main form's parameter connection, connects m_DB and begins the
    /// transaction. It returns false if a query or the connection fails, and shows exceptions in
    /// the message window.
    /// </summary>
    public bool DatenQuelleVerbinden()
    {
      // The data source name depends on whether a module is set. The _SYVELIO variant is used
      // only when the marker file exists and that entry is present in T_Daten_Quellen.
      string DatenQuelle = $"{m_KundenKürzel}_RennoLix.NET";
      // With key ABC the name is ABC_RennoLix.NET, or ABC_RennoLix when m_cvFachschale is not
      // empty.
      if (m_FormHaupt.m_cvFachschale != "")
      {
        DatenQuelle = $"{m_KundenKürzel}_RennoLix";
      }

      string SQLText = $"SELECT * FROM T_Daten_Quellen WHERE Name = '{DatenQuelle}_SYVELIO'";
      bool fgOk = m_FormHaupt.m_DBPara.SQLAbfrage(SQLText);
      // The single & evaluates both operands, and the query on the line above has already run in
      // either case.
      if (File.Exists(@"X:\SYVELIO Systemhaus\CyraRia\Verwaltung\[-CyraRia Identifikation SYVELIO-].txt") & fgOk)
      {
        if (m_FormHaupt.m_DBPara.Reader.Read())
        {
          DatenQuelle += "_SYVELIO";
          m_FormHaupt.m_DBPara.Reader.Close();
        }
      }


      string Provider = "";
      string VerbindungsString = "";
      string Datenquelle = "";
      string Anmeldename = "";
      string Kennwort = "";

      try
      {
        // Joins the source row to its provider row by provider name. The source name is placed
        // into the text as a quoted literal.
        SQLText =
          $@"
SELECT 
  p.Provider, 
  p.VerbindungsString, 
  q.Datenquelle, 
  q.Anmeldename, 
  q.Kennwort 
FROM 
  T_Daten_Provider p, 
  T_Daten_Quellen q 
WHERE 
      p.Name = q.Provider 
  AND q.Name = '{DatenQuelle}' ";
        fgOk = m_FormHaupt.m_DBPara.SQLAbfrage(SQLText);
        if (!fgOk)
          return false;
        // If no row matches, all five values stay empty strings and are passed on to Verbinden in
        // that state.
        using (var reader = m_FormHaupt.m_DBPara.Reader)
        {
          if (reader.Read())
          {
            Provider = reader["Provider"].ToString();
            VerbindungsString = reader["VerbindungsString"].ToString();
            Datenquelle = reader["DatenQuelle"].ToString();
            Anmeldename = reader["Anmeldename"].ToString();
            Kennwort = reader["Kennwort"].ToString();
          }
        }

        // The provider's connection string is a template. Each ^ placeholder is replaced by the
        // matching column of the source row.
        VerbindungsString = VerbindungsString
          .Replace("^Datenquelle", Datenquelle)
          .Replace("^Anmeldename", Anmeldename)
          .Replace("^Kennwort", Kennwort);

        m_DB = new DBFactory();
        fgOk = m_DB.Verbinden(Provider, VerbindungsString);
        if (!fgOk)
          return false;

        // Every command prepared later in Init is attached to this transaction, so Ausfuehren can
        // commit or roll back all corrections together.
        m_DB.TransaktionBeginnen();

      }
      catch (Exception Ex)
      {
        MeldungsFenster.Zeigen(Ex);
        return false;
      }

      return true;

    }




    /// <summary>
    /// -1 means no import number. Only the first constructor sets a value here.
    /// </summary>
    int m_InspEinspielNummer = -1;

    /// <summary>
    /// Objects whose label texts must be rebuilt once all descriptor changes are done. The map is
    /// keyed by enum, so each object is rebuilt only once.
    /// </summary>
    Dictionary<int, Objekt> m_TextattributeAktualisierenMap = new();
    /// <summary>
    /// Connection to Parameter.mdb, opened in Init.
    /// </summary>
    DB m_DbPara = new DB();
    /// <summary>
    /// Maps a material's long value (Wert) to its short key (Schluessel). DeskUpdate writes the
    /// short key.
    /// </summary>
    Dictionary<string, string> m_MaterialMap = new();
    /// <summary>
    /// Rows of T_Kanal_Layer used to find a layer prefix from channel use and pipe system.
    /// </summary>
    List<LayerDef> m_LayerDefListe = new();
    /// <summary>
    /// Label definitions for Haltung, Leitung and Schacht, loaded by TADefLesen.
    /// </summary>
    List<TADef> m_TADefListe = new();
    /// <summary>
    /// Block name of a branch symbol mapped to its layer suffix. An SY element counts as a branch
    /// only when its name is a key here.
    /// </summary>
    Dictionary<string, string> m_AbzweigMap = new();
    /// <summary>
    /// 1-based position in a layer name where LayerSetzen writes the element type letter. It is 6
    /// unless Parameter.mdb gives another value.
    /// </summary>
    private int m_LayerSpalteETyp = 6;
    /// <summary>
    /// Cache from layer name to layer id, so repeated names do not query T_Layer again.
    /// </summary>
    Dictionary<string, int> m_LayerMap = new();
    /// <summary>
    /// Next layer id to hand out when a layer name is not yet in T_Layer. It is set in Init to
    /// max(layer_id)+1.
    /// </summary>
    int m_LayerIdNext = 1;


    /// <summary>
    /// Must finish before any correction runs. It reads the customer key first, because
    /// DatenQuelleVerbinden needs it, and it opens the transaction before it creates the commands
    /// that bind to it. It then loads the lookup tables. The ref parameter may be filled with a
    /// list of materialized views.
    /// </summary>
    bool Init(ref string OraMatSichtenAktualisierenEin)
    {

      var mDBParaDir = Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad);
      // Parameter.mdb lies one directory above the folder of m_MDBParaPfad.
      var parameterMdbPfad = Path.Combine(mDBParaDir, @"..\Parameter.mdb");
      var SQLText = $"{m_FormHaupt.m_JetProvider};Data Source={parameterMdbPfad};Persist Security Info=False";

      if (!m_DbPara.Verbinden(SQLText))
        return false;


      // Without a customer key no data source name can be built, so the run stops with a status
      // message.
      SQLText = $@"SELECT ParameterWert FROM T_AllgemeinePara WHERE Thema = '_KUNDE' AND ParameterName = 'KENNUNG'";
      if (!m_DbPara.SQLAbfrage(SQLText))
        return false;
      if (m_DbPara.Reader.Read())
      {
        m_KundenKürzel = m_DbPara.Reader[0].ToString();
        m_DbPara.Reader.Close();
      }
      else
      {
        AusStatus = $"kann Kundenkürzel nicht in Parameter.mdb finden";
        return false;
      }

      bool fgOk;

      // Only when the caller passed no views. If the topic 'MV-Aktualisierung nur im Vordergrund'
      // holds "ja" in any letter case, the view list is taken from the parameter table. Otherwise
      // it stays empty, and Ausfuehren later starts the external service program instead.
      if (string.IsNullOrEmpty(OraMatSichtenAktualisierenEin))
      {
        var berichte = false;
        SQLText = @"
SELECT 
  wert 
FROM 
  t_kanal_allgemeinepara 
WHERE 
  thema = 'MV-Aktualisierung nur im Vordergrund' ";
        if (m_DbPara.SQLAbfrage(SQLText) && m_DbPara.Reader.Read() && !m_DbPara.Reader.IsDBNull(0))
        {
          berichte = m_DbPara.Reader.GetString(0).ToLower() == "ja";
        }

        if (berichte)
        {
          SQLText = @"
SELECT 
  wert 
FROM 
  t_kanal_allgemeinepara 
WHERE 
  thema = 'Oracle > materialisierte Sichten' ";
          if (m_DbPara.SQLAbfrage(SQLText) && m_DbPara.Reader.Read() && !m_DbPara.Reader.IsDBNull(0))
          {
            // Split() with no arguments splits on any whitespace, and empty pieces are dropped.
            // For example, "A  B\nC" becomes "A,B,C".
            var sichten = m_DbPara.Reader.GetString(0).Split().Where((string e) => !string.IsNullOrEmpty(e));
            OraMatSichtenAktualisierenEin = string.Join(",", sichten);
          }
        }
      }

      fgOk = DatenQuelleVerbinden();
      if (!fgOk)
        return false;


      // Each command uses Oracle-style :NAME placeholders, and its parameters are added in the
      // order they appear in the SQL text.
      m_CmdDeskUpdate = m_DB.Verbindung.CreateCommand();
      DbCommand Cmd = m_CmdDeskUpdate;
      Cmd.Transaction = m_DB.Transaktion();
      Cmd.CommandText = "UPDATE T_Deskriptor SET Wert = :WERT WHERE ENum = :ENUM AND Name = :NAME";
      var P = Cmd.CreateParameter();
      P.ParameterName = "WERT";
      P.DbType = System.Data.DbType.String;
      Cmd.Parameters.Add(P);
      P = Cmd.CreateParameter();
      P.ParameterName = "ENUM";
      P.DbType = System.Data.DbType.Int32;
      Cmd.Parameters.Add(P);
      P = Cmd.CreateParameter();
      P.ParameterName = "NAME";
      P.DbType = System.Data.DbType.String;
      Cmd.Parameters.Add(P);


      // Used by DeskUpdate when the update touched no row. It copies ENum, Raster and the bounding
      // box from the element row, so a new descriptor shares the element's spatial data. If the
      // element row does not exist, nothing is inserted.
      m_CmdDeskInsert = m_DB.Verbindung.CreateCommand();
      Cmd = m_CmdDeskInsert;
      Cmd.Transaction = m_DB.Transaktion();
      Cmd.CommandText =
        @"
INSERT INTO T_Deskriptor
( ENum, Raster, XMin, YMin, XMax, YMax, Name, Wert )
SELECT
 ENum, Raster, XMin, YMin, XMax, YMax, :Name, :Wert
FROM
 T_ELEMENTE
WHERE
 ENUM = :ENUM
";
      P = Cmd.CreateParameter();
      P.ParameterName = "NAME";
      P.DbType = System.Data.DbType.String;
      Cmd.Parameters.Add(P);
      P = Cmd.CreateParameter();
      P.ParameterName = "WERT";
      P.DbType = System.Data.DbType.String;
      Cmd.Parameters.Add(P);
      P = Cmd.CreateParameter();
      P.ParameterName = "ENUM";
      P.DbType = System.Data.DbType.Int32;
      Cmd.Parameters.Add(P);


      // Returns every name/value pair of one element. DeskVorhanden reads it into a dictionary.
      m_CmdDeskVorhanden = m_DB.Verbindung.CreateCommand();
      Cmd = m_CmdDeskVorhanden;
      Cmd.Transaction = m_DB.Transaktion();
      Cmd.CommandText = $"SELECT Name, Wert FROM T_Deskriptor WHERE ENum = :ENUM";
      P = Cmd.CreateParameter();
      P.ParameterName = "ENUM";
      P.DbType = System.Data.DbType.Int32;
      Cmd.Parameters.Add(P);


      // Finds the text attribute elements (Typ 'TA') linked to an object through T_Relation. It
      // returns par_t_02, which is read as the reference name, and par_t_04.
      m_CmdTAVorhanden = m_DB.Verbindung.CreateCommand();
      Cmd = m_CmdTAVorhanden;
      Cmd.Transaction = m_DB.Transaktion();
      Cmd.CommandText =
        @"
        SELECT
         eTA.enum,
         eTA.par_t_02,
         eTA.par_t_04 
        
        FROM
         T_Elemente eTA,
         T_Relation r
        
        WHERE
         eTA.Typ = 'TA'
         AND eTA.enum = r.enum_detail
         AND r.enum_master = :ENUM_OBJEKT
        ";
      P = Cmd.CreateParameter();
      P.ParameterName = "ENUM_OBJEKT";
      P.DbType = System.Data.DbType.Int32;
      Cmd.Parameters.Add(P);


      // Writes a label's displayed text into par_t_05 of the TA element.
      m_CmdTATextUpdate = m_DB.Verbindung.CreateCommand();
      Cmd = m_CmdTATextUpdate;
      Cmd.Transaction = m_DB.Transaktion();
      Cmd.CommandText =
        @"
        UPDATE
         T_Elemente
        SET 
         par_t_05 = :TEXTINHALT
        
        WHERE
         enum = :ENUM
        ";
      P = Cmd.CreateParameter();
      P.ParameterName = "TEXTINHALT";
      P.DbType = System.Data.DbType.String;
      Cmd.Parameters.Add(P);
      P = Cmd.CreateParameter();
      P.ParameterName = "ENUM";
      P.DbType = System.Data.DbType.Int32;
      Cmd.Parameters.Add(P);



      // Creates a new T_Layer row. LayerSetzen uses it when a layer name is not found.
      m_CmdLayerIdInsert = m_DB.Verbindung.CreateCommand();
      Cmd = m_CmdLayerIdInsert;
      Cmd.Transaction = m_DB.Transaktion();
      Cmd.CommandText =
        @"
        INSERT INTO T_LAYER
        ( layer_id, layername )
        VALUES( :LAYER_ID, :LAYERNAME )
        ";
      P = Cmd.CreateParameter();
      P.ParameterName = "LAYER_ID";
      P.DbType = System.Data.DbType.Int32;
      Cmd.Parameters.Add(P);
      P = Cmd.CreateParameter();
      P.ParameterName = "LAYERNAME";
      P.DbType = System.Data.DbType.String;
      Cmd.Parameters.Add(P);


      m_CmdLayerLesenId = m_DB.Verbindung.CreateCommand();
      Cmd = m_CmdLayerLesenId;
      Cmd.Transaction = m_DB.Transaktion();
      Cmd.CommandText =
        @"
        SELECT
         layer_id

        FROM 
         T_Layer
        
        WHERE
         layername = :LAYERNAME
        ";
      P = Cmd.CreateParameter();
      P.ParameterName = "LAYERNAME";
      P.DbType = System.Data.DbType.String;
      Cmd.Parameters.Add(P);


      // Assigns a layer to one element. This is the last step of LayerSetzen.
      m_CmdLayerIdSetzen = m_DB.Verbindung.CreateCommand();
      Cmd = m_CmdLayerIdSetzen;
      Cmd.Transaction = m_DB.Transaktion();
      Cmd.CommandText =
        @"
        UPDATE
         T_Elemente

        SET
         layer_id = :LAYER_ID
    
        WHERE
         enum = :ENUM
        ";
      P = Cmd.CreateParameter();
      P.ParameterName = "LAYER_ID";
      P.DbType = System.Data.DbType.String;
      Cmd.Parameters.Add(P);
      P = Cmd.CreateParameter();
      P.ParameterName = "ENUM";
      P.DbType = System.Data.DbType.Int32;
      Cmd.Parameters.Add(P);


      // Lists every detail element of a master with its type, par_t_01 (used as name or block
      // name) and its coordinates. KanalNutzung_LayerBehandeln and StutzenAufRohrrandBehandeln
      // both use it.
      m_CmdDetails = m_DB.Verbindung.CreateCommand();
      Cmd = m_CmdDetails;
      Cmd.Transaction = m_DB.Transaktion();
      Cmd.CommandText =
        @"
SELECT
 e.enum, 
 e.Typ,
 e.par_t_01,
 e.xa,
 e.ya

FROM
 T_Relation r,
 T_Elemente e

WHERE
 r.enum_master = :ENUM_MASTER
 AND e.enum = r.enum_detail
        ";
      P = Cmd.CreateParameter();
      P.ParameterName = "ENUM_MASTER";
      P.DbType = System.Data.DbType.Int32;
      Cmd.Parameters.Add(P);


      // Finds lines (Typ 'LT', par_t_01 'KL') that share a detail element with the master. r1
      // links the master to the detail, and r2 links the same detail to the line. It returns the
      // line enum and the shared detail enum.
      m_CmdLtgVerknüpft = m_DB.Verbindung.CreateCommand();
      Cmd = m_CmdLtgVerknüpft;
      Cmd.Transaction = m_DB.Transaktion();
      Cmd.CommandText =
        @"
SELECT
 eLtg.enum as enum_ltg, 
 r2.enum_detail as enum_pg

FROM
 T_Relation r1,
 T_Relation r2,
 T_Elemente eLtg

WHERE
 r1.enum_master = :ENUM_MASTER
 AND r1.enum_detail = r2.enum_detail
 AND r2.enum_master = eLtg.enum
 AND eLtg.Typ = 'LT'
 AND eLtg.par_t_01 = 'KL'
        ";
      P = Cmd.CreateParameter();
      P.ParameterName = "ENUM_MASTER";
      P.DbType = System.Data.DbType.Int32;
      Cmd.Parameters.Add(P);


      // Returns the point elements (PG) of a master in lfd_nr_detail order, so a Punktfolge built
      // from them follows the stored point order.
      m_CmdLtgPunkte = m_DB.Verbindung.CreateCommand();
      Cmd = m_CmdLtgPunkte;
      Cmd.Transaction = m_DB.Transaktion();
      Cmd.CommandText =
        @"
SELECT
 ePG.xa, 
 ePG.ya,
 r.lfd_nr_detail

FROM
 T_Relation r,
 T_Elemente ePG

WHERE
 r.enum_master = :ENUM_MASTER
 AND r.enum_detail = ePG.enum
 AND ePG.Typ = 'PG'
 
ORDER BY 
 r.lfd_nr_detail
        ";
      P = Cmd.CreateParameter();
      P.ParameterName = "ENUM_MASTER";
      P.DbType = System.Data.DbType.Int32;
      Cmd.Parameters.Add(P);


      // Moves one element to new coordinates. It is used for branch symbols.
      m_CmdKooUpdate = m_DB.Verbindung.CreateCommand();
      Cmd = m_CmdKooUpdate;
      Cmd.Transaction = m_DB.Transaktion();
      Cmd.CommandText =
        @"
UPDATE
 T_Elemente

SET
 XA = :XA,
 YA = :YA

WHERE
 enum = :ENUM
        ";
      P = Cmd.CreateParameter();
      P.ParameterName = "XA";
      P.DbType = System.Data.DbType.Double;
      Cmd.Parameters.Add(P);
      P = Cmd.CreateParameter();
      P.ParameterName = "YA";
      P.DbType = System.Data.DbType.Double;
      Cmd.Parameters.Add(P);
      P = Cmd.CreateParameter();
      P.ParameterName = "ENUM";
      P.DbType = System.Data.DbType.Int32;
      Cmd.Parameters.Add(P);


      // Moves every PG of the given line that lies exactly at the old coordinates. The match is
      // exact double equality, so the old values must be passed exactly as they were read.
      m_CmdLtgPktUpdate = m_DB.Verbindung.CreateCommand();
      Cmd = m_CmdLtgPktUpdate;
      Cmd.Transaction = m_DB.Transaktion();
      Cmd.CommandText =
        @"
UPDATE
 T_Elemente ePG
SET
 XA = :XA_NEU,
 YA = :YA_NEU
WHERE 
 XA = :XA_ALT
 AND YA = :YA_ALT
 AND EXISTS
 (
   SELECT
    1
   FROM
    T_Relation
   WHERE
    enum_master = :ENUM_LTG
    AND
    enum_detail = ePG.enum
 )
        ";
      P = Cmd.CreateParameter();
      P.ParameterName = "XA_NEU";
      P.DbType = System.Data.DbType.Double;
      Cmd.Parameters.Add(P);
      P = Cmd.CreateParameter();
      P.ParameterName = "YA_NEU";
      P.DbType = System.Data.DbType.Double;
      Cmd.Parameters.Add(P);
      P = Cmd.CreateParameter();
      P.ParameterName = "XA_ALT";
      P.DbType = System.Data.DbType.Double;
      Cmd.Parameters.Add(P);
      P = Cmd.CreateParameter();
      P.ParameterName = "YA_ALT";
      P.DbType = System.Data.DbType.Double;
      Cmd.Parameters.Add(P);
      P = Cmd.CreateParameter();
      P.ParameterName = "ENUM_LTG";
      P.DbType = System.Data.DbType.Int32;
      Cmd.Parameters.Add(P);

      // Only the first character of the value is used, as the digit of the layer column; for
      // example a value starting with "6" gives 6. If the row is missing, a status message is set
      // but Init goes on with the default.
      SQLText = $"SELECT ParameterWert FROM T_AllgemeinePara WHERE Thema = 'LAYER' AND ParameterName = 'PKT'";
      if (!m_DbPara.SQLAbfrage(SQLText))
        return false;
      if (m_DbPara.Reader.Read())
      {
        string ParWert = m_DbPara.Reader[0].ToString();
        m_LayerSpalteETyp = Convert.ToInt32($"{ParWert[0]}");
        m_DbPara.Reader.Close();
      }
      else
      {
        AusStatus = $"kann LAYER > PKT nicht in Parameter.mdb finden";
      }


      // Read through the data source connection, not Parameter.mdb. If Wert appears more than
      // once, the last row read wins.
      SQLText =
        $@"
SELECT
 Wert, Schluessel
FROM
 {m_KundenKürzel}_Fachschalen_Para.T_Kanal_Referenz_cvKanal
WHERE
 Thema = 'Material'
";
      if (!m_DB.SQLAbfrage(SQLText))
        return false;

      while (m_DB.Reader.Read())
      {
        string mat = m_DB.Reader[0].ToString();
        string matKurz = m_DB.Reader[1].ToString();
        m_MaterialMap[mat] = matKurz;
      }
      m_DB.Reader.Close();



      if (!TADefLesen())
        return false;





      // Each row pairs a channel use and a pipe system with a layer prefix.
      // KanalNutzung_LayerBehandeln takes the first matching row.
      SQLText =
        @"
SELECT
 Kanalnutzung, Rohrsystem, LayerPräfix
FROM
 T_Kanal_Layer
";
      if (!m_DbPara.SQLAbfrage(SQLText))
        return false;

      while (m_DbPara.Reader.Read())
      {
        LayerDef ld = default;
        ld.Kanalnutzung = m_DbPara.Reader[0].ToString();
        ld.Rohrsystem = m_DbPara.Reader[1].ToString();
        ld.LayerPräfix = m_DbPara.Reader[2].ToString();
        m_LayerDefListe.Add(ld);
      }
      m_DB.Reader.Close();






      // coalesce gives 1 for an empty table. Otherwise the value is one above the highest id in
      // use.
      SQLText =
        @"
SELECT
 coalesce( max(layer_id)+1, 1 ) as LayerIdNext
FROM
 T_Layer
";
      if (!m_DB.SQLAbfrage(SQLText))
          return false;
      if (m_DB.Reader.Read())
      {
        m_LayerIdNext = Convert.ToInt32(m_DB.Reader[0]);
        m_DB.Reader.Close();
      }





      // Loads the branch block names with their layer suffixes into m_AbzweigMap.
      SQLText =
        @"
SELECT
 BlockName_Bestand, LayerSuffix
FROM
 T_Kanal_Stutzenabgleich_Blöcke
";
      if (!m_DbPara.SQLAbfrage(SQLText))
        return false;

      while (m_DbPara.Reader.Read())
      {
        string AbzweigBlock = m_DbPara.Reader[0].ToString();
        string Suffix = m_DbPara.Reader[1].ToString();
        m_AbzweigMap[AbzweigBlock] = Suffix;
      }
      m_DB.Reader.Close();



      return true;
    }





    /// <summary>
    /// Collects the orders that reference any object about to be corrected. Ausfuehren stops the
    /// run if the list is not empty. Import number or plant ids select the first path, and a given
    /// list selects the second.
    /// </summary>
    bool OffeneFachschalenAufträge(List<string> AuftragListeAus)
    {
      if (AuftragListeAus is null)
      {
        AuftragListeAus = new List<string>();
      }

      // Objects are found by matching the descriptor values Haltungsnummer or Leitungspunktnummer
      // against the object names of the import rows.
      if (m_InspEinspielNummer > 0 || _anlagenIds?.Count > 0)
      {
        var einspielFilter = $@"import_untersuchung = {m_InspEinspielNummer}";
    
        if (_anlagenIds?.Count > 0)
        {
          // Quotes inside ids are doubled. Ids A1 and B'2 give "(1, 'A1'), (1, 'B''2')". Oracle
          // limits a single-column IN list to 1000 expressions, while this two-column form with
          // the constant 1 is not bound by that limit.
          var idsValues = string.Join(", ", _anlagenIds.Select(id => $"(1, '{id?.Replace("'", "''")}')"));
          einspielFilter = $@"(1, id_anlage) IN ({idsValues})";
        }
        
        string SQLText = @"
WITH
V_Einspiel as
(
    SELECT
        objekttyp,
        objektbezeichnung,
        attribut,
        attribut_in_inspektion
    FROM
        v_si_imp_isy_behandlung_stamm
    WHERE
        {0}
)
             
             
    SELECT DISTINCT 
    m.auftragsnr, a.gelesen_durch
FROM
    T_Deskriptor d
             
    JOIN V_Einspiel e
    ON e.objektbezeichnung = d.Wert
               
    JOIN T_Master m
    ON m.enum_master = d.enum
    AND m.auftragsnr is not null
                
    JOIN T_Auftraege a
    ON a.auftragsnr = m.auftragsnr
               
WHERE
    d.Name IN ( 'Haltungsnummer', 'Leitungspunktnummer' )";
        
        // The SQL text has no other braces, so the filter only replaces {0}.
        SQLText = String.Format(SQLText, einspielFilter);
            
        if (!m_DB.SQLAbfrage(SQLText))
        {
          AusStatus = m_DB.AusStatus;
          return false;
        }

        while (m_DB.Reader.Read())
        {
          var auftragsnr = m_DB.Reader[0].ToString();
          var gelesenDurch = m_DB.Reader[1].ToString();
          AuftragListeAus.Add($"Nummer: {auftragsnr}  (Bearbeiter: {gelesenDurch})");
        }
        m_DB.Reader.Close();
      }
      else
      {
        // Each distinct enum of the given list becomes one INTO line of a single Oracle INSERT ALL
        // … SELECT * FROM DUAL statement. For example, enums 5, 5 and 7 give two INTO lines. The
        // temporary table is emptied first, so only this run's enums are joined.
        HashSet<int> EnumMap = new();
        var SQLTextB = new StringBuilder();
        SQLTextB.Append("INSERT ALL\n");
        foreach (var sd in m_StammDatenKorrigierenListe)
        {
          if (!EnumMap.Contains(sd.Obj.ENum))
          {
            EnumMap.Add(sd.Obj.ENum);
            SQLTextB.AppendFormat("INTO T_TEMP_ENUM VALUES({0})\n", sd.Obj.ENum);
          }
        }
        SQLTextB.Append("SELECT * FROM DUAL");


        if (!m_DB.SQLAktion($"DELETE FROM T_TEMP_ENUM"))
          return false;
        if (!m_DB.SQLAktion(SQLTextB.ToString()))
          return false;

        string SQLText =
        $@"
SELECT DISTINCT
  m.auftragsnr, a.gelesen_durch

FROM
    T_TEMP_ENUM te

    JOIN T_Master m
    ON m.enum_master = te.enum
    AND m.auftragsnr is not null
                
    JOIN T_Auftraege a
    ON a.auftragsnr = m.auftragsnr
";

        if (!m_DB.SQLAbfrage(SQLText))
          return false;

        while (m_DB.Reader.Read())
        {
          var auftragsnr = m_DB.Reader[0].ToString();
          var gelesenDurch = m_DB.Reader[1].ToString();
          // This path formats entries as "number - user". The other path uses "Nummer: …
          // (Bearbeiter: …)".
          AuftragListeAus.Add($"{auftragsnr} - {gelesenDurch}");
        }
        m_DB.Reader.Close();
      }

      return true;
    }






    /// <summary>
    /// Rebuilds m_StammDatenKorrigierenListe from the import view. true filters by import number.
    /// false filters by the plant ids, and in that case _anlagenIds must be set.
    /// </summary>
    bool InspEinspiel_StammdatenZuKorrigieren_Ermitteln(bool kompletteEinspielung)
    {
      m_StammDatenKorrigierenListe = new List<StammDatum>();

      var einspielFilter = $@"import_untersuchung = {m_InspEinspielNummer}";
      
      if (!kompletteEinspielung)
      {
        var idsValues = string.Join(",", _anlagenIds.Select(id => $"(1,'{id?.Replace("'", "''")}')"));
        einspielFilter = $@"(1,id_anlage) IN ({idsValues})";
      }

      // The CASE takes the enum from the Haltungsnummer descriptor for 'Haltung' and from the
      // Leitungsnummer descriptor for 'Anschlussleitung'. Other object types get NULL. The sort
      // keeps all rows of one object together.
      string SQLText =
        $@"
SELECT
  s.objekttyp,
  s.objektbezeichnung,
  s.attribut,
  s.attribut_in_inspektion,
  CASE
    WHEN s.objekttyp = 'Haltung' THEN dHalt.enum
    WHEN s.objekttyp = 'Anschlussleitung' THEN dLtg.enum
  END AS enum
FROM
  v_si_imp_isy_behandlung_stamm s
  LEFT JOIN T_Deskriptor dLtg
  ON        dLtg.Name = 'Leitungsnummer'
            AND dLtg.Wert = s.objektbezeichnung
  LEFT JOIN T_Deskriptor dHalt
  ON        dHalt.Name = 'Haltungsnummer'
            AND dHalt.Wert = s.objektbezeichnung           
WHERE
  {einspielFilter}
ORDER BY
  s.objekttyp,
  s.objektbezeichnung ";

      if (!m_DB.SQLAbfrage(SQLText))
      {
        AusStatus = m_DB.AusStatus;
        return false;
      }

      while (m_DB.Reader.Read())
      {
        StammDatum sd = new();
        // Any object type other than "Haltung" is treated as a line.
        if (m_DB.Reader[0].ToString() == "Haltung")
        {
          sd.Obj.Typ = eObjektTyp.Haltung;
        }
        else
        {
          sd.Obj.Typ = eObjektTyp.Leitung;
        }
        sd.Obj.Bezeichnung = m_DB.Reader[1].ToString();
        sd.AttributName = m_DB.Reader[2].ToString();
        sd.AttributWert = m_DB.Reader[3].ToString();
        // A row with no matching descriptor gives a NULL enum, which is taken as 0.
        sd.Obj.ENum = m_DB.Reader[4] is DBNull ? 0 : Convert.ToInt32(m_DB.Reader[4]);
        m_StammDatenKorrigierenListe.Add(sd);
      }
      m_DB.Reader.Close();
      return true;

    }



    /// <summary>
    /// Sends one correction to its handler by attribute name. The first two groups are matched in
    /// any letter case, while Kanalnutzung and Material must match exactly. Height values, profile
    /// and material also queue the object for a label rebuild. An unknown name only shows a message
    /// and still returns true, so the run goes on.
    /// </summary>
    bool StammdatumKorrigieren(StammDatum StammdatumEin)
    {
      if (Regex.IsMatch(StammdatumEin.AttributName,
          @"^Deckelklasse$|^DeckelVerschraubt$|^Kanalart$|^Lagegenauigkeit$|^Höhengenauigkeit$|^Schachtart$|^verschraubt$",
          RegexOptions.IgnoreCase))
      {
        if (!DeskUpdate(StammdatumEin))
          return false;
        return true;
      }

      if (Regex.IsMatch(StammdatumEin.AttributName, @"^Sohlhöhe$|^Deckelhöhe$", RegexOptions.IgnoreCase))
      {
        if (!DeskUpdate(StammdatumEin))
          return false;
        m_TextattributeAktualisierenMap[StammdatumEin.Obj.ENum] = StammdatumEin.Obj;
        return true;
      }

      if (StammdatumEin.AttributName == "Kanalnutzung")
      {
        if (!DeskUpdate(StammdatumEin))
          return false;
        if (!KanalNutzung_LayerBehandeln(StammdatumEin))
          return false;
      }
      else if (Regex.IsMatch(StammdatumEin.AttributName, @"^Profilart$|^Profilhöhe$|^Profilbreite$"))
      {
        if (!Profil_Behandeln(StammdatumEin))
          return false;
        m_TextattributeAktualisierenMap[StammdatumEin.Obj.ENum] = StammdatumEin.Obj;
      }
      else if (StammdatumEin.AttributName == "Material")
      {
        if (!DeskUpdate(StammdatumEin))
          return false;
        m_TextattributeAktualisierenMap[StammdatumEin.Obj.ENum] = StammdatumEin.Obj;
      }
      else if (Regex.IsMatch(StammdatumEin.AttributName, "Haltungslänge|Knoten oben|Knoten unten"))
      {
        ;
      }
      else
      {
        MeldungsFenster.Zeigen($"Attribut: {StammdatumEin.AttributName} für Korrektur der Stammdaten unbekannt");
      }

      return true;
    }



    /// <summary>
    /// Applies all not yet handled profile entries of the object in one pass and marks them as
    /// handled, so the later list entries of the same object return at the count check. For a
    /// Haltung with a positive width, it then moves branch symbols to the new pipe edge.
    /// </summary>
    bool Profil_Behandeln(StammDatum StammdatumEin)
    {
      double StutzenVersatzP = 0;


      IEnumerable<StammDatum> ProfilImports = m_StammDatenKorrigierenListe.Where(sd =>
        sd.Obj.ENum == StammdatumEin.Obj.ENum 
        && Regex.IsMatch(sd.AttributName, @"^Profil(art|breite|höhe)$", RegexOptions.IgnoreCase) 
        && !_stammdatenBereitsKorrigiert.Contains(sd));

      if (ProfilImports.Count() == 0) // bereits bearbeitet
        return true;

      Dictionary<string, string> ProfilDatenNeu = new();

      foreach (StammDatum sd in ProfilImports)
      {
        ProfilDatenNeu[sd.AttributName] = sd.AttributWert;
        _stammdatenBereitsKorrigiert.Add(sd);
      }



      // The Profilart of this import takes precedence. Without it, the value already stored in the
      // descriptors decides.
      string ProfilArt = "";
      if (ProfilDatenNeu.ContainsKey("Profilart"))
      {
        ProfilArt = ProfilDatenNeu["Profilart"];
      }
      else
      {
        Dictionary<string, string> DeskVorhandenMap = new();
        if (!DeskVorhanden(StammdatumEin.Obj.ENum, DeskVorhandenMap))
          return false;
        if (DeskVorhandenMap.ContainsKey("Profilart"))
        {
          ProfilArt = DeskVorhandenMap["Profilart"];
        }
      }


      // Circular profiles get the same height and width. Profilhöhe is taken if it was imported,
      // else Profilbreite, and an empty value becomes "0". For example, "300" is written to both
      // fields and gives an offset of 0.3.
      if (Regex.IsMatch(ProfilArt, "Kreis", RegexOptions.IgnoreCase))
      {
        // When Profilart is present in this import, it is written first on this branch.
        // Height and width imported together with it are written after it.
        if (ProfilDatenNeu.ContainsKey("Profilart"))
        {
          StammdatumEin.AttributName = "Profilart";
          StammdatumEin.AttributWert = ProfilDatenNeu["Profilart"];
          if (!DeskUpdate(StammdatumEin))
            return false;
        }
        if (ProfilDatenNeu.ContainsKey("Profilhöhe") || ProfilDatenNeu.ContainsKey("Profilbreite"))
        {
          string? P2 = null;
          if (!ProfilDatenNeu.TryGetValue("Profilhöhe", out P2))
          {
            P2 = ProfilDatenNeu["Profilbreite"];
          }

          if (string.IsNullOrEmpty(P2))
            P2 = "0";

          StammdatumEin.AttributName = "Profilhöhe";
          StammdatumEin.AttributWert = P2;
          if (!DeskUpdate(StammdatumEin))
            return false;

          StammdatumEin.AttributName = "Profilbreite";
          if (!DeskUpdate(StammdatumEin))
            return false;

          StutzenVersatzP = Convert.ToDouble(P2) / 1000;
        }
      }
      else
      {
        // Other profiles write each imported key as it is. Only Profilbreite sets the offset,
        // again divided by 1000.
        foreach (KeyValuePair<string, string> P in ProfilDatenNeu)
        {
          StammdatumEin.AttributName = P.Key;
          StammdatumEin.AttributWert = P.Value;
          if (!DeskUpdate(StammdatumEin))
            return false;
          if (P.Key == "Profilbreite")
          {
            StutzenVersatzP = Convert.ToDouble(string.IsNullOrEmpty(P.Value) ? "0" : P.Value) / 1000;
          }
        }
      }


      if (StammdatumEin.Obj.Typ == eObjektTyp.Haltung &&
          StutzenVersatzP > 0 &&
          !StutzenAufRohrrandBehandeln(StammdatumEin.Obj.ENum, StutzenVersatzP))
      {
        return false;
      }

      return true;
    }




    /// <summary>
    /// Moves a Haltung or line and its detail elements to the layer that matches the new channel
    /// use. The pipe system comes from the existing Kanalart. DeskUpdate has already stored the new
    /// channel use before this runs.
    /// </summary>
    bool KanalNutzung_LayerBehandeln(StammDatum StammdatumEin)
    {
      Dictionary<string, string> DeskVorhandenMap = new();
      bool fgOk = DeskVorhanden(StammdatumEin.Obj.ENum, DeskVorhandenMap);
      if (!fgOk)
        return false;

      // A Kanalart containing "Druck" gives Druckrohrleitung, and one containing "offen" gives
      // Kanal offen. Anything else, or no Kanalart, keeps Kanal geschlossen. Any object that is
      // not a Haltung uses Leitung.
      string ParRohrsystem = "Kanal geschlossen";
      if (DeskVorhandenMap.ContainsKey("Kanalart"))
      {
        string Kanalart = DeskVorhandenMap["Kanalart"];
        if (Regex.IsMatch(Kanalart, "Druck", RegexOptions.IgnoreCase))
        {
          ParRohrsystem = "Druckrohrleitung";
        }
        else if (Regex.IsMatch(Kanalart, @"offen", RegexOptions.IgnoreCase))
        {
          ParRohrsystem = "Kanal offen";
        }
      }
      if (StammdatumEin.Obj.Typ != eObjektTyp.Haltung)
      {
        ParRohrsystem = "Leitung";
      }

      IEnumerable<LayerDef> Enu = m_LayerDefListe.Where(ld => ld.Kanalnutzung == StammdatumEin.AttributWert && ld.Rohrsystem == ParRohrsystem);
      if (Enu.Count() == 0)
      {
        AusStatus = $"keine Layerdefinition für Kanalnutzung: {StammdatumEin.AttributWert}  und Rohrsystem: {ParRohrsystem}";
        return false;
      }
      // If several definitions match, the first row read from T_Kanal_Layer is used.
      string LayerPräfix = Enu.ElementAt(0).LayerPräfix;
      fgOk = LayerSetzen(LayerPräfix, "L", StammdatumEin.Obj.ENum);

      try
      {
        m_CmdDetails.Parameters["ENUM_MASTER"].Value = StammdatumEin.Obj.ENum;
        var R = m_CmdDetails.ExecuteReader();
        while (R.Read())
        {
          int ENum = Convert.ToInt32(R[0]);
          string ETyp = R[1].ToString();
          string Bezeichnung = R[2].ToString();

          // The guarded cases come before the plain ones, so a branch block gets its layer suffix
          // and inflow or outflow points keep their layer. Element types not listed here are left
          // unchanged.
          switch (ETyp)
          {
            case "TA":
              fgOk = LayerSetzen(LayerPräfix, "T", ENum);
              if (!fgOk)
                return false;
              break;
            case "SY" when m_AbzweigMap.ContainsKey(Bezeichnung):
              fgOk = LayerSetzen(LayerPräfix + m_AbzweigMap[Bezeichnung], "S", ENum);
              if (!fgOk)
                return false;
              break;
            case "SY":
              fgOk = LayerSetzen(LayerPräfix, "S", ENum);
              if (!fgOk)
                return false;
              break;
            case "PG" when Regex.IsMatch(Bezeichnung, "AUSLAUF|ZULAUF", RegexOptions.IgnoreCase):
              break;
            case "PG":
              fgOk = LayerSetzen(LayerPräfix, "P", ENum);
              if (!fgOk)
                return false;
              break;
          }
        }
        R.Close();
      }
      catch (Exception Ex)
      {
        MeldungsFenster.Zeigen(Ex);
        return false;
      }
      return true;
    }




    /// <summary>
    /// Moves branch symbols of a Haltung onto the pipe edge, half the new width from its axis, and
    /// then corrects the entry points of linked lines. It returns true early when the Haltung has
    /// no branch symbols.
    /// </summary>
    bool StutzenAufRohrrandBehandeln(int ENumHaltungEin, double ProfilBreiteNeuEin)
    {
      List<SAbzweig> AbzweigListe = new List<SAbzweig>();

      try
      {
        m_CmdDetails.Parameters["ENUM_MASTER"].Value = ENumHaltungEin;
        var R = m_CmdDetails.ExecuteReader();
        while (R.Read())
        {
          int ENum = Convert.ToInt32(R[0]);
          string Typ = R[1].ToString();
          string Bezeichnung = R[2].ToString();

          if (Typ == "SY" && m_AbzweigMap.ContainsKey(Bezeichnung))
          {
            Komplex P;
            double x = Convert.ToDouble(R[3]);
            double y = Convert.ToDouble(R[4]);
            P = new Komplex(x, y);
            SAbzweig ab = new SAbzweig();
            ab.ENum = ENum;
            ab.P = P;
            AbzweigListe.Add(ab);
          }
        }
        R.Close();
      }
      catch (Exception Ex)
      {
        MeldungsFenster.Zeigen(Ex);
        return false;
      }
      if (AbzweigListe.Count == 0)
        return true;


      // Ltg-Punkte ermitteln:
      Punktfolge Haltung = new();

      try
      {
        m_CmdLtgPunkte.Parameters["ENUM_MASTER"].Value = ENumHaltungEin;
        var R = m_CmdLtgPunkte.ExecuteReader();
        while (R.Read())
        {
          double x = Convert.ToDouble(R[0]);
          double y = Convert.ToDouble(R[1]);
          Komplex P = new Komplex(x, y);
          Haltung.Hinzu(P);
        }
        R.Close();
      }
      catch (Exception Ex)
      {
        MeldungsFenster.Zeigen(Ex);
        return false;
      }



      double S = 0;
      double H = 0;
      double RiA = 0;
      Komplex ST = default;

      foreach (SAbzweig ab in AbzweigListe)
      {
        // S is the station along the axis and H the signed distance from it. Points for which
        // Station fails are skipped.
        if (!Haltung.Station(ab.P, out S, out H))
          continue;

        if (Math.Abs(H) < 0.01)
          continue; // liegt schon auf der Haltungsachse

        // Schnittpunkt auf der Haltungsachse bestimmen
        if (!Haltung.KleinPunkt(S, out ST))
          continue;
        if (!Haltung.RiWi(S, out RiA))
          continue;
        // The direction is turned by a quarter turn toward the side where the symbol lies, so the
        // symbol stays on its own side of the pipe.
        if (H > 0)
        {
          RiA += Math.PI / 2d;
        }
        else
        {
          RiA -= Math.PI / 2d;
        }

        // For example, with the foot point at (4, 0), direction 0, H > 0 and width 0.3, the
        // direction turns to π/2 and PB becomes (4, 0.15). A symbol at (4, 0.2) is then 0.05 away
        // and is moved.
        Komplex PB = ST + Komplex.Polar(ProfilBreiteNeuEin / 2d, RiA);
        // Moves smaller than 0.001 are skipped as already in place. Moves of 1 or more are
        // skipped, which leaves symbols that are far from the edge where they are.
        if (Komplex.Abs(ab.P - PB) > 0.001 && Komplex.Abs(ab.P - PB) < 1)
        {
          try
          {
            m_CmdKooUpdate.Parameters["XA"].Value = PB.Real;
            m_CmdKooUpdate.Parameters["YA"].Value = PB.Imag;
            m_CmdKooUpdate.Parameters["ENUM"].Value = ab.ENum;
            m_CmdKooUpdate.ExecuteNonQuery();
          }
          catch (Exception Ex)
          {
            MeldungsFenster.Zeigen(Ex);
            return false;
          }
        }
      }

      // Leitungseinführungen korrigieren:
      if (!LeitungseinführungAufRohrrandBehandeln(ENumHaltungEin, Haltung, ProfilBreiteNeuEin))
      {
        return false;
      }

      return true;
    }




    /// <summary>
    /// Corrects lines whose last segment ends on the Haltung axis and meets it at a right angle.
    /// The second-to-last point is moved to a point that Geometrie.KleinPunkt derives from the last
    /// segment and half the new width. Widths above 2000 leave everything unchanged.
    /// </summary>
    bool LeitungseinführungAufRohrrandBehandeln(int ENumHaltungEin, Punktfolge PunktfolgeHaltungEin, double ProfilBreiteNeuEin)
    {
      if (ProfilBreiteNeuEin > 2000)
        return true; // kann nur bei kleinen Durchmessern verändert werden

      m_CmdLtgVerknüpft.Parameters["ENUM_MASTER"].Value = ENumHaltungEin;
      Dictionary<int, int> ENumLtgMap = new();
      try
      {
        var R = m_CmdLtgVerknüpft.ExecuteReader();
        while (R.Read())
        {
          int ENumLtg = Convert.ToInt32(R[0]);
          int ENumPG = Convert.ToInt32(R[1]);
          // The map is keyed by line, so a line linked through several shared details appears
          // once, with the last detail read.
          ENumLtgMap[ENumLtg] = ENumPG;
        }
        R.Close();
      }
      catch (Exception Ex)
      {
        MeldungsFenster.Zeigen(Ex);
        return false;
      }
      if (ENumLtgMap.Count == 0)
        return true;




      foreach (KeyValuePair<int, int> Kp in ENumLtgMap)
      {
        int ENumLtg = Kp.Key;
        int ENumPG = Kp.Value;
        Punktfolge PunktfolgeLtg = new();

        try
        {
          m_CmdLtgPunkte.Parameters["ENUM_MASTER"].Value = ENumLtg;
          var R = m_CmdLtgPunkte.ExecuteReader();
          while (R.Read())
          {
            double x = Convert.ToDouble(R[0]);
            double y = Convert.ToDouble(R[1]);
            Komplex P = new Komplex(x, y);
            PunktfolgeLtg.Hinzu(P);
          }
          R.Close();
        }
        catch (Exception Ex)
        {
          MeldungsFenster.Zeigen(Ex);
          return false;
        }
        // A line needs at least one segment to have an end segment.
        if (PunktfolgeLtg.m_PunktFeld.Count < 2)
          continue;

        Komplex I0 = PunktfolgeLtg.m_PunktFeld.Last();
        Komplex I1 = PunktfolgeLtg.m_PunktFeld[PunktfolgeLtg.m_PunktFeld.Count - 2];
        double S0, H0, S1, H1;
        {
          var fgOk = PunktfolgeHaltungEin.Station(I0, out S0, out H0);
          if (!fgOk)
            continue;
          // The end point must lie within 0.01 of the axis.
          if (Math.Abs(H0) > 0.01)
            continue;
        }
        {
          var fgOk = PunktfolgeHaltungEin.Station(I1, out S1, out H1);
          if (!fgOk)
            continue;
          // The second-to-last point must have the same station within 0.01, so the last segment
          // stands at a right angle to the axis.
          if (Math.Abs(S0 - S1) > 0.01)
            continue;
        }
        Komplex PK = Geometrie.KleinPunkt(I0, I1, ProfilBreiteNeuEin / 2d, 0);
        // Every PG of the line that lies exactly at the old point is moved, which includes points
        // shared with other relations of that line.
        if (Komplex.Abs(PK - I1) > 0.01)
        {
          try
          {
            m_CmdLtgPktUpdate.Parameters["XA_NEU"].Value = PK.Real;
            m_CmdLtgPktUpdate.Parameters["YA_NEU"].Value = PK.Imag;
            m_CmdLtgPktUpdate.Parameters["XA_ALT"].Value = I1.Real;
            m_CmdLtgPktUpdate.Parameters["YA_ALT"].Value = I1.Imag;
            m_CmdLtgPktUpdate.Parameters["ENUM_LTG"].Value = ENumLtg;
            m_CmdLtgPktUpdate.ExecuteNonQuery();
          }
          catch (Exception Ex)
          {
            MeldungsFenster.Zeigen(Ex);
            return false;
          }
        }
      }

      return true;
    }





    /// <summary>
    /// Writes one name/value pair of an element. It tries an update first and inserts when no row
    /// changed, so each name ends up with one row more or less. Material values are first
    /// translated to their short key, and an unknown material fails with a status message.
    /// </summary>
    bool DeskUpdate(StammDatum StammdatumEin)
    {

      m_CmdDeskUpdate.Parameters["NAME"].Value = StammdatumEin.AttributName;
      m_CmdDeskUpdate.Parameters["WERT"].Value = StammdatumEin.AttributWert;
      m_CmdDeskUpdate.Parameters["ENUM"].Value = StammdatumEin.Obj.ENum;

      string? AttributNeu = StammdatumEin.AttributWert;
      if (StammdatumEin.AttributName == "Material")
      {
        if (!m_MaterialMap.ContainsKey(StammdatumEin.AttributWert))
        {
          AusStatus = $"kann keine Kurzform für Material: {StammdatumEin.AttributWert} finden";
          return false;
        }
        else
        {
          AttributNeu = m_MaterialMap[StammdatumEin.AttributWert];
          m_CmdDeskUpdate.Parameters["WERT"].Value = AttributNeu;
        }
      }

      try
      {
        if (m_CmdDeskUpdate.ExecuteNonQuery() == 0)
        {
          m_CmdDeskInsert.Parameters["NAME"].Value = StammdatumEin.AttributName;
          m_CmdDeskInsert.Parameters["WERT"].Value = AttributNeu;
          m_CmdDeskInsert.Parameters["ENUM"].Value = StammdatumEin.Obj.ENum;
          m_CmdDeskInsert.ExecuteNonQuery();
        }
      }
      catch (Exception Ex)
      {
        MeldungsFenster.Zeigen(Ex);
        return false;
      }


      return true;
    }


    /// <summary>
    /// Fills the caller's dictionary with all descriptors of the element, where a repeated name
    /// keeps the last value. On error it closes the wait form, if shown, before showing the
    /// exception.
    /// </summary>
    bool DeskVorhanden(int ENumEin, Dictionary<string, string> DeskMapAus)
    {
      if (DeskMapAus is null)
      {
        DeskMapAus = new Dictionary<string, string>();
      }
      m_CmdDeskVorhanden.Parameters["ENUM"].Value = ENumEin;
      try
      {
        var R = m_CmdDeskVorhanden.ExecuteReader();
        while (R.Read())
        {
          string Name = R[0].ToString();
          string Wert = R[1].ToString();
          DeskMapAus[Name] = Wert;
        }
        R.Close();
      }
      catch (Exception Ex)
      {
        if (m_FormHaupt.SplashScreenManager?.IsSplashFormVisible ?? false)
        {
          m_FormHaupt.SplashScreenManager.CloseWaitForm();
        }
        MeldungsFenster.Zeigen(Ex);
        return false;
      }

      return true;
    }


    /// <summary>
    /// Reads the object's descriptors once and rebuilds the text of every linked TA element from
    /// them. It stops at the first label that cannot be built.
    /// </summary>
    bool TextattributeAktualisieren(int ObjektENumEin, Objekt ObjEin)
    {
      Dictionary<string, string> DeskVorhandenMap = new();
      if (!DeskVorhanden(ObjektENumEin, DeskVorhandenMap))
        return false;

      m_CmdTAVorhanden.Parameters["ENUM_OBJEKT"].Value = ObjektENumEin;
      try
      {
        var R = m_CmdTAVorhanden.ExecuteReader();
        while (R.Read())
        {
          TAInfo TAInfo = default;
          TAInfo.ENum = Convert.ToInt32(R[0]);
          TAInfo.Verweis = R[1].ToString();
          TAInfo.SuffixPrefix = R[2].ToString();

          if (!TextattributAktualisieren(ObjEin, TAInfo, DeskVorhandenMap))
            return false;
        }
        R.Close();
      }
      catch (Exception Ex)
      {
        if (m_FormHaupt.SplashScreenManager?.IsSplashFormVisible ?? false)
        {
          m_FormHaupt.SplashScreenManager.CloseWaitForm();
        }
        MeldungsFenster.Zeigen(Ex);
        return false;
      }

      return true;
    }





    /// <summary>
    /// Builds one label text from the definitions for this object type and reference, ordered by
    /// Teil. It writes the text to the TA element, and for a Dimension reference also to the
    /// descriptor. A missing descriptor that a definition needs fails the label with a status
    /// message.
    /// </summary>
    bool TextattributAktualisieren(Objekt ObjEin, TAInfo TAInfoEin, Dictionary<string, string> DeskVorhandenMapEin)
    {
      string ObjTyp = "";
      switch (ObjEin.Typ)
      {
        case eObjektTyp.Haltung:
          ObjTyp = "Haltung";
          break;
        case eObjektTyp.Leitung:
          ObjTyp = "Leitung";
          break;
        case eObjektTyp.Schacht:
          ObjTyp = "Schacht";
          break;
      }

      IOrderedEnumerable<TADef> TAEnu = m_TADefListe.Where(td => td.Objekt == ObjTyp && td.Verweis == TAInfoEin.Verweis).OrderBy(td => td.Teil);
      if (TAEnu.Count() == 0)
      {
        AusStatus =
          $"keine Definition für Verweis: {TAInfoEin.Verweis} und Objekt: {ObjEin.Bezeichnung} in Parameter.mdb gefunden";
        return false;
      }

      string TxtNeu = "";
      foreach (TADef TAdef in TAEnu)
      {
        // Dimension is the width, with "/height" added when the height is not empty and differs
        // from the width. Width 300 and height 450 give "300/450", and equal values give "300".
        if (TAdef.DeskName == "Dimension")
        {
          string Txt = "";
          if (!DeskVorhandenMapEin.ContainsKey(@"Profilbreite"))
          {
            AusStatus = $"keine Profilbreite für Objekt: {ObjEin.Bezeichnung} ENum: {TAInfoEin.ENum} gefunden";
            return false;
          }
          string BT = DeskVorhandenMapEin["Profilbreite"];
          Txt = BT;
          if (DeskVorhandenMapEin.ContainsKey("Profilhöhe"))
          {
            string HT = DeskVorhandenMapEin["Profilhöhe"];
            if (HT != "" && HT != BT)
            {
              Txt += "/" + HT;
            }
          }
          // Joining rules apply to each part alike. A lone definition gives the bare text, the
          // first part gets text plus suffix, and later parts get prefix, text and suffix. For
          // example, Dimension with suffix " mm" followed by Material with prefix " " gives "300
          // mm STZ".
          if (TAEnu.Count() == 1)
          {
            TxtNeu += Txt;
          }
          else if (TxtNeu != "")
          {
            TxtNeu = TxtNeu + TAdef.Praefix + Txt + TAdef.Suffix;
          }
          else
          {
            TxtNeu = TxtNeu + Txt + TAdef.Suffix;
          }
        }
        else if (TAdef.DeskName == @"Profilbreite")
        {
          string Txt = "";
          if (!DeskVorhandenMapEin.ContainsKey(@"Profilbreite"))
          {
            AusStatus = $"keine Profilbreite für Objekt: {ObjEin.Bezeichnung} ENum: {TAInfoEin.ENum} gefunden";
            return false;
          }
          Txt = DeskVorhandenMapEin["Profilbreite"];
          if (TAEnu.Count() == 1)
          {
            TxtNeu += Txt;
          }
          else if (TxtNeu != "")
          {
            TxtNeu = TxtNeu + TAdef.Praefix + Txt + TAdef.Suffix;
          }
          else
          {
            TxtNeu = TxtNeu + Txt + TAdef.Suffix;
          }
        }
        else if (TAdef.DeskName == @"Profilhöhe")
        {
          string Txt = "";
          if (!DeskVorhandenMapEin.ContainsKey(@"Profilhöhe"))
          {
            AusStatus = $"keine Profilhöhe für Objekt: {ObjEin.Bezeichnung} ENum: {TAInfoEin.ENum} gefunden";
            return false;
          }
          Txt = DeskVorhandenMapEin["Profilhöhe"];
          if (TAEnu.Count() == 1)
          {
            TxtNeu += Txt;
          }
          else if (TxtNeu != "")
          {
            TxtNeu = TxtNeu + TAdef.Praefix + Txt + TAdef.Suffix;
          }
          else
          {
            TxtNeu = TxtNeu + Txt + TAdef.Suffix;
          }
        }
        else if (TAdef.DeskName == @"Material")
        {
          string Txt = "";
          if (!DeskVorhandenMapEin.ContainsKey(@"Material"))
          {
            AusStatus = $"kein Material für Objekt: {ObjEin.Bezeichnung} ENum: {TAInfoEin.ENum} gefunden";
            return false;
          }
          Txt = DeskVorhandenMapEin["Material"];
          if (TAEnu.Count() == 1)
          {
            TxtNeu += Txt;
          }
          else if (TxtNeu != "")
          {
            TxtNeu = TxtNeu + TAdef.Praefix + Txt + TAdef.Suffix;
          }
          else
          {
            TxtNeu = TxtNeu + Txt + TAdef.Suffix;
          }
        }
        else if (Regex.IsMatch(TAdef.DeskName, @"^Deckelhöhe$|^Sohlhöhe$", RegexOptions.IgnoreCase))
        {
          if (!DeskVorhandenMapEin.ContainsKey(TAdef.DeskName))
          {
            AusStatus = $"{TAdef.DeskName} für Objekt: {ObjEin.Bezeichnung} ENum: {TAInfoEin.ENum} gefunden";
            return false;
          }
          TxtNeu = DeskVorhandenMapEin[TAdef.DeskName];
          if (TAdef.Dezimalstellen >= 0)
          {
            TxtNeu = Format.sprintf($"%.{TAdef.Dezimalstellen}lf", Convert.ToDouble(TxtNeu));
          }
          else
          {
            TxtNeu = DeskVorhandenMapEin[TAdef.DeskName];
          }
        }
      }
      // alten Text ersetzen:
      if (TxtNeu != "")
      {
        // A Dimension label also stores the composed text as the Dimension descriptor, through
        // DeskUpdate's update-or-insert.
        if (TAInfoEin.Verweis == "Dimension")
        {
          StammDatum sd = new StammDatum();
          sd.AttributName = TAInfoEin.Verweis;
          sd.AttributWert = TxtNeu;
          sd.Obj.ENum = ObjEin.ENum;
          if (!DeskUpdate(sd))
            return false;
        }

        m_CmdTATextUpdate.Parameters["TEXTINHALT"].Value = TxtNeu;
        m_CmdTATextUpdate.Parameters["ENum"].Value = TAInfoEin.ENum;
        try
        {
          m_CmdTATextUpdate.ExecuteNonQuery();
        }
        catch (Exception Ex)
        {
          MeldungsFenster.Zeigen(Ex);
          return false;
        }
        // +Tag auch im Deskriptor aktualisieren:
        if (Regex.IsMatch(TAInfoEin.Verweis, @"\+", RegexOptions.IgnoreCase))
        {
          m_CmdDeskUpdate.Parameters["NAME"].Value = TAInfoEin.Verweis;
          m_CmdDeskUpdate.Parameters["WERT"].Value = TxtNeu;
          m_CmdDeskUpdate.Parameters["ENUM"].Value = ObjEin.ENum;
          try
          {
            m_CmdDeskUpdate.ExecuteNonQuery();
          }
          catch (Exception Ex)
          {
            MeldungsFenster.Zeigen(Ex);
            return false;
          }
        }
      }
      return true;
    }






    /// <summary>
    /// Loads label definitions from three tables of Parameter.mdb, marked Haltung, Leitung and
    /// Schacht. Schacht rows get part 0 and use the reference as the descriptor name. UNION drops
    /// identical rows, and "#" in a prefix or suffix stands for a space.
    /// </summary>
    bool TADefLesen()
    {
      string SQLText =
        @"
SELECT 
 'Haltung' as Objekt,
 `Verweis`,
 `Teil`,
 `Wert` as DeskName,
 `Praefix`,
 `Suffix`,
 Dezimalstellen
FROM
  `T_Kanal_Haltung_Beschriftungen`
  
UNION  
  
  
SELECT 
 'Leitung' as Objekt,
 `Verweis`,
 `Teil`,
 `Wert` as DeskName,
 `Praefix`,
 `Suffix`,
 Dezimalstellen
FROM
  `T_Kanal_Leitung_Beschriftungen`  

UNION  
  
  
SELECT 
 'Schacht' as Objekt,
 `Verweis`,
 0 as Teil,
 `Verweis` as DeskName,
 `Praefix`,
 `Suffix`,
 Dezimalstellen

FROM

  `T_Kanal_Schacht_Beschriftungen` 
";
      if (!m_DbPara.SQLAbfrage(SQLText))
        return false;

      while (m_DbPara.Reader.Read())
      {
        TADef td = new TADef();
        td.Objekt = m_DbPara.Reader[0].ToString();
        td.Verweis = m_DbPara.Reader[1].ToString();
        td.Teil = Convert.ToInt32(m_DbPara.Reader[2]);
        td.DeskName = m_DbPara.Reader[3].ToString();
        td.Praefix = m_DbPara.Reader[4].ToString().Replace("#", " ");
        td.Suffix = m_DbPara.Reader[5].ToString().Replace("#", " ");
        object O = m_DbPara.Reader[6];
        if (O != System.DBNull.Value)
        {
          td.Dezimalstellen = Convert.ToInt32(O);
        }
        m_TADefListe.Add(td);
      }
      m_DbPara.Reader.Close();
      return true;
    }



    /// <summary>
    /// Puts the element type letter into the layer name, resolves the name to an id, and assigns
    /// that id to the element. The id comes from the cache, from T_Layer, or as a new row with the
    /// next free id.
    /// </summary>
    bool LayerSetzen(string LayerNameEin, string ElementTypEin, int ENumEin)
    {
      int LayerId;
      string LayerName = LayerNameEin;
      // With column 6, "KS_MWXYZ" and letter L give "KS_MWLYZ". Names shorter than the column are
      // used unchanged.
      if (LayerName.Length >= m_LayerSpalteETyp)
      {
        LayerName = LayerNameEin.Remove(m_LayerSpalteETyp - 1, 1);
        LayerName = LayerName.Insert(m_LayerSpalteETyp - 1, ElementTypEin);
      }

      if (m_LayerMap.ContainsKey(LayerName))
      {
        LayerId = m_LayerMap[LayerName];
      }
      else
      {
        m_CmdLayerLesenId.Parameters["LAYERNAME"].Value = LayerName;
        try
        {
          var R = m_CmdLayerLesenId.ExecuteReader();
          if (R.Read())
          {
            LayerId = Convert.ToInt32(R[0]);
            R.Close();
            m_LayerMap[LayerName] = LayerId; // in Map aufnehmen
          }
          else
          {
            LayerId = m_LayerIdNext++;
            m_CmdLayerIdInsert.Parameters["LAYER_ID"].Value = LayerId;
            m_CmdLayerIdInsert.Parameters["LAYERNAME"].Value = LayerName;
            m_CmdLayerIdInsert.ExecuteNonQuery();
          }
        }
        catch (Exception Ex)
        {
          MeldungsFenster.Zeigen(Ex);
          return false;
        }
      }


      m_CmdLayerIdSetzen.Parameters["LAYER_ID"].Value = LayerId;
      m_CmdLayerIdSetzen.Parameters["ENUM"].Value = ENumEin;
      try
      {
        m_CmdLayerIdSetzen.ExecuteNonQuery();
      }
      catch (Exception Ex)
      {
        MeldungsFenster.Zeigen(Ex);
        return false;
      }

      return true;
    }

    /// <summary>
    /// Main entry point. It returns false with AusStatus or a shown message when a step fails or
    /// open orders lock objects. It returns true when the list is empty, or when the user declines,
    /// which rolls everything back. Views are refreshed only after a commit.
    /// </summary>
    public bool Ausfuehren(string OraMatSichtenAktualisierenEin = "", bool fgBenutzerInteraktionEin = false)
    {
      bool ViewsAktualisieren = true;
      if (!Init(ref OraMatSichtenAktualisierenEin))
        return false;


      // Stammdaten Korrigieren
      List<string> AuftragListe = new List<string>();
      bool fgOk = OffeneFachschalenAufträge(AuftragListe);
      if (!fgOk)
        return false;
      if (AuftragListe.Count > 0)
      {
        string Txt = "";
        foreach (var s in AuftragListe)
        {
          if (Txt != "")
            Txt += "\n";
          Txt = Txt + $" - {s}";
        }
        // The run stops and lists each locking order on its own line.
        AusStatus = "Korrektur der Stammdaten nicht möglich!\n\nObjekte sind durch folgende Aufträge gesperrt:\n" + Txt;
        return false;
      }

      // The import number wins over plant ids. With neither, the list passed to the constructor is
      // used.
      if (m_InspEinspielNummer > 0)
      {
        fgOk = InspEinspiel_StammdatenZuKorrigieren_Ermitteln(true);   // komplette Einspielung
        if (!fgOk)
          return false;
      }
      else if (_anlagenIds?.Count > 0)
      {
        fgOk = InspEinspiel_StammdatenZuKorrigieren_Ermitteln(false);   // unvollständige Einspielung
        if (!fgOk)
          return false;
      }

      if (m_StammDatenKorrigierenListe.Count == 0)
        return true;


      int Zaehler = 0;
      HashSet<int> ENumMap = new HashSet<int>();
      // Corrections are applied in list order. The first failure rolls back the whole transaction,
      // so no partial correction is kept. ENumMap counts the distinct objects for the confirmation
      // text.
      foreach (var sd in m_StammDatenKorrigierenListe)
      {
        if (m_FormHaupt.SplashScreenManager?.IsSplashFormVisible ?? false)
        {
          m_FormHaupt.SplashScreenManager.SetWaitFormDescription($"Übernehme Stammdatum {++Zaehler} von {m_StammDatenKorrigierenListe.Count}");
        }
        if (!StammdatumKorrigieren(sd))
        {
          m_DB.TransaktionAbbrechen();
          return false;
        }
        ENumMap.Add(sd.Obj.ENum);
      }

      // Textattribute aktualisieren:
      foreach (var kp in m_TextattributeAktualisierenMap)
      {
        // Runs after all descriptor changes, so labels use the final values. A failing label does
        // not stop the run.
        TextattributeAktualisieren(kp.Key, kp.Value);
      }

      if (fgBenutzerInteraktionEin)
      {
        if (m_FormHaupt.SplashScreenManager?.IsSplashFormVisible ?? false) 
          m_FormHaupt.SplashScreenManager.CloseWaitForm();
        // The default button is No, and answering No rolls back every change of this run.
        if (MessageBox.Show(
              $"Sie beabsichtigen {m_StammDatenKorrigierenListe.Count} Grafikattribute in {ENumMap.Count} Objekten zu verändern!\n\nMöchten Sie dies wirklich tun?",
              "Hinweis",
              MessageBoxButtons.YesNo,
              MessageBoxIcon.Question,
              MessageBoxDefaultButton.Button2)
            == DialogResult.No)
          // nein
          ViewsAktualisieren = false;
      }

      if (ViewsAktualisieren)
      {
        // Commits all descriptor, layer, coordinate and label changes at once.
        m_DB.TransaktionBeenden();
        WurdenKorrekturenDurchgefuehrt = true;

        if (OraMatSichtenAktualisierenEin != "")
        {
          if (m_FormHaupt.SplashScreenManager != null && !m_FormHaupt.SplashScreenManager.IsSplashFormVisible)
          {
            m_FormHaupt.SplashScreenManager.ShowWaitForm();
            m_FormHaupt.SplashScreenManager.SetWaitFormCaption("Stammdatenübernahme");
          }
          m_FormHaupt.SplashScreenManager?.SetWaitFormDescription("Aktualisiere materialisierte Sichten");
          
          var sichten = OraMatSichtenAktualisierenEin.Split(',');
          // Each named view is passed paired with an empty string.
          Sonderfunktionen.AktualisiereMaterialisierteSichten(m_FormHaupt, string.Empty, (sichten.Select(e => (e, String.Empty))), true);
        }
        else
        {
          string ProgrammPfad = "";
          string ProgrammPfadX64 = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
          // The service program is looked up next to this assembly when its folder path contains
          // cvUdv_x64, otherwise in the sibling cvUdv_x64 folder.
          if (Regex.IsMatch(ProgrammPfadX64, "cvUdv_x64"))
          {
            ProgrammPfad = Path.Combine(ProgrammPfadX64,"cvRennoLixDienste.exe");
          }
          else
          {
            ProgrammPfad = Path.Combine(ProgrammPfadX64,"..\\cvUdv_x64\\cvRennoLixDienste.exe");
          }
          
          if (!File.Exists(ProgrammPfad))
          {
            MeldungsFenster.Zeigen($"kann 'cvRennoLixDienste.exe' nicht in 'bin\\cvUdv_x64' finden");
          }
          else
          {
            try
            {
              string mDBParaDir = Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad);
              Process proc = new();
              proc.StartInfo = new ProcessStartInfo
              {
                CreateNoWindow = false,
                FileName = ProgrammPfad,
                Arguments = "OraMatSichtAktualisieren",
                WorkingDirectory = Path.Combine(mDBParaDir, ".."),
                WindowStyle=ProcessWindowStyle.Hidden
              };
              proc.Start();
              // Waits at most one millisecond, so the refresh runs on by itself. A failed start
              // only shows a message, and the run still returns true.
              proc.WaitForExit(1);  
            }
            catch (Exception Ex)
            {
              MeldungsFenster.Zeigen(Ex.Message);
            }
          }
        }
      }
      else
      {
        m_DB.TransaktionAbbrechen();
        WurdenKorrekturenDurchgefuehrt = false;
      }

      if (m_FormHaupt.SplashScreenManager?.IsSplashFormVisible ?? false) m_FormHaupt.SplashScreenManager.CloseWaitForm();

      return true;
    }


  }
}
