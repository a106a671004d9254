/*
 * Renames a Schacht, Leitungspunkt, Haltung or Leitung number in the graphics database, in
 * configured attribute tables and in the document paths of the document database. Ausfuehren is
 * the entry point. It calls Init, which opens Parameter.mdb and the document database and begins a
 * transaction on the latter. Init then reads the customer code, and DatenQuelleVerbinden opens the
 * main database with a transaction. Ausfuehren then checks write mode and the grid selection, gets
 * the new number from a dialog and calls Umbenennen. Umbenennen gathers counts in m_UpdateLog,
 * writes a protocol row and commits both transactions only after the user confirms. The finally
 * block in Ausfuehren closes all connections.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using System.Data.OleDb;
using SYVELIO;
using System.Windows.Forms;
using System.Globalization;

namespace PrjKanal
{
  /// <summary>
  /// stellt Funktionen zur Umbenennung von Schächten, Haltungen, ... zur Verfügung
  /// </summary>
  public class ObjektUmbenennen
  {
    /// <summary>
    /// Namen der Objekttypen (Objektnummern im FormKanal)
    /// </summary>
    private enum eObjektTyp : int
    {
      Schacht = 0,
      Leitungspunkt,
      Haltung,
      Leitung,
      Unbekannt
    }

    /// <summary>
    /// Name der Tabelle in der Objektnummern in Sachdaten enthalten sind
    /// </summary>
    private class SachInfoTabelle
    {
      /// <summary>
      /// Filled from one T_Kanal_Objekte_Umbenennen row. Table, column and where text go into the
      /// SQL exactly as stored.
      /// </summary>
      public string Oracle_Tabelle;
      public string Oracle_Spalte;
      public string WhereKlauselOptional;
      public string Bezeichnung;
    }

    /// <summary>
    /// Dokumentendaten zu einem Datensatz
    /// </summary>
    private class DokuInfo
    {
      /// <summary>
      /// The document's key and its current UdvBezeichnerPfad; the new path is built from the old
      /// one.
      /// </summary>
      public int Id;
      public string UDVBezeichnerPfadAlt;
    }

    private syneVo.FormHaupt m_FormHaupt;
    /// <summary>
    /// Created in DatenQuelleVerbinden; all graphics and attribute queries and updates of a rename
    /// run on this connection and its transaction.
    /// </summary>
    private SYVELIO.DBFactory m_DB;
    private string m_KundenKürzel;
    /// <summary>
    /// Starts as "ok". In the code shown it changes only when Init finds no customer code in
    /// Parameter.mdb.
    /// </summary>
    public string AusStatus { get; set; }
    /// <summary>
    /// Connection to Parameter.mdb, opened in Init; it supplies the customer code and the rename
    /// table definitions.
    /// </summary>
    private SYVELIO.DB m_DbPara = new SYVELIO.DB();
    /// <summary>
    /// Connection to cvDokuVwg.mdb, with a transaction begun in Init; the document path checks and
    /// updates run here.
    /// </summary>
    private SYVELIO.DB m_DbDokuVwg = new SYVELIO.DB();
    /// <summary>
    /// Log der Änderungen, die im Update berücksichtigt werden
    /// </summary>
    private string m_UpdateLog = "";

    public ObjektUmbenennen( syneVo.FormHaupt FormHauptEin) 
    {
      m_FormHaupt = FormHauptEin;
      AusStatus = "ok";
    }

    /// <summary>
    /// maskiert Hochkommas fuer die Verwendung in SQL-Literalen
    /// </summary>
    /// <param name="WertEin">einzusetzender Wert</param>
    /// <returns>maskierter Wert</returns>
    private static string SQLText(string WertEin)
    {
      // Doubles single quotes, e.g. O'Brien becomes O''Brien; null becomes an empty string.
      return WertEin == null ? "" : WertEin.Replace("'", "''");
    }

    /// <summary>
    /// Uses m_KundenKürzel, so it only works after Init has read the code. The data source rows are
    /// read through the form's m_DBPara connection.
    /// </summary>
    public bool DatenQuelleVerbinden()
    {
      string SQLBefehl;

      // Data source names follow "<customer code>_RennoLix.NET", or "<customer code>_RennoLix"
      // when a Fachschale is set, with "_SYVELIO" added when that entry exists.
      string DatenQuelle = string.Format("{0}_RennoLix.NET", m_KundenKürzel);

      //fachschale ist aktiv
      if (m_FormHaupt.m_cvFachschale != "") { DatenQuelle = string.Format("{0}_RennoLix", m_KundenKürzel); }


      // SYVELIO vorhanden
      if (m_FormHaupt.m_fgSYVELIO)
      {
        // The "_SYVELIO" variant is used only when it is listed in T_Daten_Quellen.
        SQLBefehl = string.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", DatenQuelle + "_SYVELIO");
        if (m_FormHaupt.m_DBPara.SQLAbfrage(SQLBefehl))
        {
          if (m_FormHaupt.m_DBPara.Reader.Read()) // ist vorhanden
          {
            DatenQuelle += "_SYVELIO";
            m_DbPara.Reader.Close();
          }
        }
      }
      // ----------------------------------------------------
      // verbindung aufbauen
      string Provider = ""; 
      string VerbindungsString = ""; 
      string QDatenQuelle = "";
      string Benutzer = ""; 
      string Kennwort = "";

      try
      {
        // Reads the provider and the connection template of the chosen data source; only the first
        // matching row is used.
        SQLBefehl = string.Format("SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort, q.SQLNachVerbindung FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'", DatenQuelle);
        if (!m_FormHaupt.m_DBPara.SQLAbfrage(SQLBefehl)) { return false; }
        OleDbDataReader Reader = m_FormHaupt.m_DBPara.Reader;
        if (Reader.Read())
        {
          Provider = Reader["Provider"].ToString();
          VerbindungsString = Reader["VerbindungsString"].ToString();
          QDatenQuelle = Reader["DatenQuelle"].ToString();
          Benutzer = Reader["Anmeldename"].ToString();
          Kennwort = Reader["Kennwort"].ToString();
        }
        Reader.Close();
        // Placeholders in the template are replaced by the source row's values, as in KanalHelfer.
        VerbindungsString = VerbindungsString.Replace("^Datenquelle", QDatenQuelle);
        VerbindungsString = VerbindungsString.Replace("^Anmeldename", Benutzer);
        VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);


        // verbindung aufbauen
        m_DB = new SYVELIO.DBFactory();
        // On success a transaction is begun, so every later change on m_DB stays pending until
        // Umbenennen commits it.
        if (!m_DB.Verbinden( Provider, VerbindungsString))
        {
          return false;
        }

        //tarnsaktion beginnen

        m_DB.TransaktionBeginnen();
        return true;
      }
      catch (Exception ex)
      {
        SYVELIO.MeldungsFenster.Zeigen(ex);
        return false;
      }
    }


    /// <summary>
    /// Order matters: the customer code must be read before DatenQuelleVerbinden builds the data
    /// source name from it. Any failing step returns false.
    /// </summary>
    private bool Init()
    {
      //pfad der parameter.mdb
      string pfad = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), @"..\Parameter.mdb");
      string ConnectionString = m_FormHaupt.m_JetProvider + ";Data Source=" + pfad + ";Persist Security Info=False";
      // verbindung aufbauen
      if (!m_DbPara.Verbinden(ConnectionString)) { return false; }

      // dokuvwg aufbauen
      pfad = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), @"..\Dokumentenverwaltung\cvDokuVwg.mdb");
      ConnectionString = m_FormHaupt.m_JetProvider + ";Data Source=" + pfad + ";Persist Security Info=False";

      if (!m_DbDokuVwg.Verbinden(ConnectionString)) { return false; }
      // Begun right after connecting; it ends either by commit in Umbenennen or by
      // TransaktionAbbrechen in Ausfuehren's finally block.
      m_DbDokuVwg.TransaktionBeginnen();
      //kundenkürzel ermitteln 
      string SQLBefehl = "SELECT ParameterWert FROM T_AllgemeinePara WHERE Thema = '_KUNDE' AND ParameterName = 'KENNUNG'";
      if (!m_DbPara.SQLAbfrage(SQLBefehl)) 
      { 
        return false; 
      }
      if (m_DbPara.Reader.Read())
      {
        // Only the first matching row is used.
        m_KundenKürzel = m_DbPara.Reader[0].ToString();
        m_DbPara.Reader.Close();
      }
      else 
      {
        AusStatus = "kann Kundenkürzel nicht in Parameter.mdb finden";
        return false; 
      }
      if (!DatenQuelleVerbinden()) { return false; }
      return true;
    }

    /// <summary>
    /// prueft ob ein Element gesperrt ist
    /// </summary>
    /// <param name="ENumEin">zu pruefendes Element</param>
    /// <param name="AuftragAus">ggf: der den die Sperre besitzt</param>
    /// <returns>gesperrt</returns>
    private bool IstElementGesperrt(Int32 ENumEin, out string AuftragAus)
    {
      AuftragAus = "";
      string SQLBefehl = "\r\n" +
      "SELECT DISTINCT\r\n" +
      "  m.auftragsnr, a.gelesen_durch\r\n" +
      "\r\n" +
      "FROM\r\n" +
      "    T_Master m\r\n" +
      "			    \r\n" +
      "	JOIN T_Auftraege a\r\n" +
      "    ON a.auftragsnr = m.auftragsnr\r\n" +
      "\r\n" +
      "WHERE\r\n" +
      " m.enum_master = " + ENumEin.ToString() + "\r\n" +
      " AND m.auftragsnr is not null\r\n";

      if (!m_DB.SQLAbfrage(SQLBefehl)) { return false; }

      if (m_DB.Reader.Read()) // ist vorhanden
      {
        string strTemp = m_DB.Reader[0].ToString();
        string strSperre = m_DB.Reader[1].ToString();
        AuftragAus = strTemp + " - " + strSperre;
        m_DB.Reader.Close();
      }

      return true;
    }

    /// <summary>
    /// verarbeitet einen Objetktdatensatz in einer Datenbanktabelle
    /// </summary>
    /// <param name="StEin">datenbanktabel insormationen</param>
    /// <param name="NummerAltEin">alte Nummer</param>
    /// <param name="NummerNeuEin">neue Nummer</param>
    /// <returns>erfolg</returns>
    private bool SachInfoTabelleBehandeln(SachInfoTabelle StEin, string NummerAltEin, string NummerNeuEin)
    {
      //neue nummer darf noch nicht vorhanden sein
      string SQLBefehl = string.Format(CultureInfo.InvariantCulture, "\r\n" +
      "SELECT\r\n" +
      " 1\r\n" +
      "FROM\r\n" +
      " {0}\r\n" +
      "WHERE\r\n" +
      " {1} = '{2}'\r\n",
      StEin.Oracle_Tabelle, StEin.Oracle_Spalte, SQLText(NummerNeuEin));

      if (StEin.WhereKlauselOptional != "")
      {
        // The same condition is added here and to the update, so the duplicate check and the
        // update see the same rows.
        SQLBefehl += "\n" + "AND " + StEin.WhereKlauselOptional;
      }
      if (!m_DB.SQLAbfrage(SQLBefehl)) { return false; }
      if (m_DB.Reader.Read())
      {
        m_DB.Reader.Close();
        SYVELIO.MeldungsFenster.Zeigen(string.Format("neue Nummer: {0} bereits in {1} enthalten", NummerNeuEin, StEin.Oracle_Tabelle));
        return false;
      }

      //update
      SQLBefehl = string.Format(CultureInfo.InvariantCulture, "\r\n" +
      "UPDATE\r\n" +
      " {0}\r\n" +
      "SET\r\n" +
      " {1} = '{2}'\r\n" +
      "WHERE\r\n" +
      " {1} = '{3}'\r\n",
      StEin.Oracle_Tabelle, StEin.Oracle_Spalte, SQLText(NummerNeuEin), SQLText(NummerAltEin));
      if (StEin.WhereKlauselOptional != "")
      {
        SQLBefehl += "\n" + "AND " + StEin.WhereKlauselOptional;
      }

      if (!m_DB.SQLAktion(SQLBefehl)) { return false; }

      // DatensaetzeBetroffen is read right after the update, so the count belongs to this update.
      if (StEin.Bezeichnung != "") { m_UpdateLog += string.Format(CultureInfo.InvariantCulture, "{0} {1}" + "\n", m_DB.DatensaetzeBetroffen, StEin.Bezeichnung); }
      return true;
    }

    /// <returns>erfolg</returns>
    public bool Ausfuehren(string ObjektTypEin)
    {
      try
      {
        // Verbindungen aufbauen
        if (!Init()) { return false; }

        // pruefen ob Schreibmodus aktiv ist
        if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben) 
        { 
          SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!"); 
          return true; 
        }

        DataGridViewSelectedRowCollection Zeilen = m_FormHaupt.m_DataGrid.SelectedRows;
        if (Zeilen.Count != 1)
        {
          SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie genau einen Datensatz!"));
          return false; 
        }


        string NummerSpalte = "";

        // Grid column names differ from the descriptor names used in Umbenennen; both
        // Leitungspunkt and Leitung use the grid column "Nummer".
        switch (ObjektTypEin)
        {
          case "Schacht":
            NummerSpalte = "Schachtnummer";
            break;

          case "Leitungspunkt":
            NummerSpalte = "Nummer";
            break;

          case "Haltung":
            NummerSpalte = "Haltungsnummer";
            break;

          case "Leitung":
            NummerSpalte = "Nummer";
            break;

          default:
            SYVELIO.MeldungsFenster.Zeigen(string.Format("Objekttyp: {0} unbekannt", ObjektTypEin));
            return false;
        }

        //dg spalte fuer nummer
        int SpalteNummer = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, NummerSpalte, true);
        if (SpalteNummer == -1) 
        { 
          SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", NummerSpalte)); 
          return false; 
        }


        //aktuelle nummer
        string NummerAlt = Zeilen[0].Cells[SpalteNummer].Value.ToString().Trim();
        if (NummerAlt == "") { SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' ist leer!", NummerSpalte)); return false; }


        //dg spalte für enum
        string SpalteENumName = "ENum";
        int SpalteENum = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, SpalteENumName, true);
        if (SpalteENum == -1) 
        { 
          SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", SpalteENumName)); 
          return false; 
        }

        // ENum is the graphics element key; it is converted with Convert.ToInt32 below and used
        // for the lock check and the descriptor update.
        string ENum = Zeilen[0].Cells[SpalteENum].Value.ToString().Trim();
        if (ENum == "") 
        { 
          SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' ist leer!", SpalteENumName)); 
          return false; 
        }


        //nummer aus dialog holen

        syneVo.FormPrjKanalUmbenennen Dialog = new syneVo.FormPrjKanalUmbenennen(ObjektTypEin, NummerAlt, m_FormHaupt);
        if (Dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return false;

        // A rename started here always refreshes the grid afterwards.
        bool Ergebnis = Umbenennen(ObjektTypEin, Convert.ToInt32( ENum ), NummerAlt, Dialog.AusNummerNeu, true);
      
        return Ergebnis;
      }
      finally
      {
        // Was nicht bestätigt wurde, wird verworfen; die drei Verbindungen werden geschlossen.
        if (m_DB != null) { m_DB.Dispose(); }
        m_DbDokuVwg.TransaktionAbbrechen();
        m_DbDokuVwg.Dispose();
        m_DbPara.Dispose();
      }
    }

    /// <summary>
    /// Runs the checks and updates in a fixed order: lock check, graphics duplicate check,
    /// descriptor, labels, configured tables, document duplicate check, document paths, then the
    /// protocol. Any failure returns false before the commit, so nothing is confirmed. After a Yes,
    /// both transactions are committed and the views are refreshed.
    /// </summary>
    private bool Umbenennen(string ObjektTypEin, Int32 ENumEin, string NummerAltEin, string NummerNeuEin, bool fgDataGridAufbauenEin = true)
    {
      //refresh
      string MasterListe = "";
      string NummerName = "", DokuName = "";

      // NummerName is both the T_Deskriptor name and the label key in par_t_02. MasterListe lists
      // the views refreshed after the commit, and DokuName is the prefix inside document paths.
      switch (ObjektTypEin)
      {
        case "Schacht":
          NummerName = "Schachtnummer";
          MasterListe = "MV_GRAFIK_SCHAECHTE,MV_GRAFIK_HALTUNGEN";
          DokuName = "Schacht";
          break;

        case "Leitungspunkt":
          NummerName = "Leitungspunktnummer";
          MasterListe = "MV_GRAFIK_LEITUNGPUNKTE,MV_GRAFIK_LEITUNGEN";
          DokuName = "Leitungspunkt";
          break;

        case "Haltung":
          NummerName = "Haltungsnummer";
          MasterListe = "MV_GRAFIK_HALTUNGEN";
          DokuName = "Haltung";
          break;

        case "Leitung":
          NummerName = "Leitungsnummer";
          MasterListe = "MV_GRAFIK_LEITUNGEN";
          DokuName = "Leitung";
          break;
        default:
          SYVELIO.MeldungsFenster.Zeigen(string.Format("Objekttyp: {0} unbekannt", ObjektTypEin));
          return false;
      }

      // gesperrt?
      string AuftragSperre;
      // A failed lock query and an existing lock both stop the rename.
      if (!IstElementGesperrt(ENumEin, out AuftragSperre)) { return false; }
      if (AuftragSperre != "")
      {
        SYVELIO.MeldungsFenster.Zeigen(string.Format("Element durch Auftrag: {0} gesperrt!", AuftragSperre));
        return false;
      }

      // in der grafik pruefen ob die neue nummer schon vorhanden ist
      string SQLBefehl = string.Format("\r\n" +
      "SELECT\r\n" +
      " 1\r\n" +
      "FROM\r\n" +
      " T_Deskriptor\r\n" +
      "WHERE\r\n" +
      " Name = '{0}'\r\n" +
      " AND Wert = '{1}'\r\n", NummerName, SQLText(NummerNeuEin));
      if (!m_DB.SQLAbfrage(SQLBefehl)) { return false; }
      if (m_DB.Reader.Read())
      {
        m_DB.Reader.Close();
        SYVELIO.MeldungsFenster.Zeigen(string.Format("{0}: {1} bereits in Grafik vorhanden!", NummerName, NummerNeuEin));
        return false;
      }

      //deskriptor aktualisieren
      SQLBefehl = string.Format("\r\n" +
      "UPDATE\r\n" +
      " T_Deskriptor\r\n" +
      "SET\r\n" +
      " Wert = '{0}'\r\n" +
      "WHERE\r\n" +
      " ENum = {1}\r\n" +
      " AND Name = '{2}'\r\n", SQLText(NummerNeuEin), ENumEin, NummerName);

      if (!m_DB.SQLAktion(SQLBefehl)) { return false; }

      //anschriebe aktualisieren

      SQLBefehl = string.Format("\r\n" +
      "UPDATE\r\n" +
      " T_Elemente\r\n" +
      "SET\r\n" +
      " par_t_05 = '{0}'\r\n" +
      "WHERE\r\n" +
      " enum IN\r\n" +
      " (\r\n" +
      "    SELECT\r\n" +
      "     enum_detail\r\n" +
      "    FROM\r\n" +
      "     T_Relation r,\r\n" +
      "     T_Elemente e\r\n" +
      "    WHERE\r\n" +
      "     r.enum_master = {1}\r\n" +
      "     and r.enum_detail = e.enum\r\n" +
      "     and e.Typ = 'TA'\r\n" +
      "     and e.par_t_02 = '{2}'\r\n" +
      " )\r\n", SQLText(NummerNeuEin), ENumEin, NummerName);
      if (!m_DB.SQLAktion(SQLBefehl)) { return false; }
      m_UpdateLog += string.Format(CultureInfo.InvariantCulture, "{0} Anschriebe in Grafik" + "\n", m_DB.DatensaetzeBetroffen);
      // Sachdaten behandeln

      // tabellen aus def tabelle holen
      SQLBefehl = string.Format(CultureInfo.InvariantCulture, "\r\n" +
      "SELECT\r\n" +
      " Oracle_Tabelle,\r\n" +
      " Oracle_Spalte,\r\n" +
      " Bezeichnung,\r\n" +
      " WhereKlauselOptional\r\n" +
      "\r\n" +
      "FROM\r\n" +
      " T_Kanal_Objekte_Umbenennen\r\n" +
      "WHERE\r\n" +
      " ObjektTyp = '{0}'\r\n" +
      "ORDER BY\r\n Reihenfolge\r\n", ObjektTypEin);

      if (!m_DbPara.SQLAbfrage(SQLBefehl)) { return false; }
      List<SachInfoTabelle> SachInfoTabellen = new List<SachInfoTabelle>();
      while (m_DbPara.Reader.Read())
      {
        SachInfoTabelle New = new SachInfoTabelle();
        New.Oracle_Tabelle = m_DbPara.Reader[0].ToString();
        New.Oracle_Spalte = m_DbPara.Reader[1].ToString();
        New.Bezeichnung = m_DbPara.Reader[2].ToString();
        New.WhereKlauselOptional = m_DbPara.Reader[3].ToString();
        SachInfoTabellen.Add(New);
      }
      m_DbPara.Reader.Close();

      // tabellen behandeln
      foreach (SachInfoTabelle StTemp in SachInfoTabellen)
      {
        if (!SachInfoTabelleBehandeln(StTemp, NummerAltEin, NummerNeuEin)) { return false; }
      }

      //neue nummer darf noch nicht vorhanden sein
      SQLBefehl = string.Format(CultureInfo.InvariantCulture, "\r\n" +
      "SELECT\r\n" +
      "    1\r\n" +
      "FROM\r\n" +
      "    T_Dokumente\r\n" +
      "WHERE\r\n" +
      "    UdvBezeichnerPfad LIKE '[[]{0}: {1}]%'\r\n", DokuName, SQLText(NummerNeuEin));
      if (!m_DbDokuVwg.SQLAbfrage(SQLBefehl)) { return false; }
      if (m_DbDokuVwg.Reader.Read())
      {
        m_DbDokuVwg.Reader.Close();
        SYVELIO.MeldungsFenster.Zeigen(string.Format("es gibt bereits Dokumente zu '{0}: {1}')", DokuName, NummerNeuEin));
        return false;
      }

      // "_" matches any single character, so this is only a rough filter; the regular expression
      // below keeps only paths that start with the literal "[Schacht: S12]".
      SQLBefehl = string.Format(CultureInfo.InvariantCulture, "\r\n" +
      "SELECT\r\n" +
      "    DokuId,\r\n" +
      "    UdvBezeichnerPfad\r\n" +
      "FROM\r\n" +
      "    T_Dokumente\r\n" +
      "WHERE\r\n" +
      "    UdvBezeichnerPfad LIKE '_{0}: {1}%'\r\n", DokuName, SQLText(NummerAltEin));
      if (!m_DbDokuVwg.SQLAbfrage(SQLBefehl)) { return false; }

      // dokumente holen
      List<DokuInfo> DokuDatensaetze = new List<DokuInfo>();
      // For old number S12, "[Schacht: S12]\Foto.jpg" is kept, while "[Schacht: S123]\x" passes
      // the LIKE but fails here because "]" must follow directly.
      string RegExp = string.Format(@"^\[{0}: {1}\]", DokuName, NummerAltEin);
      while (m_DbDokuVwg.Reader.Read())
      {
        DokuInfo New = new DokuInfo();
        New.Id = Convert.ToInt32( m_DbDokuVwg.Reader[0]);
        New.UDVBezeichnerPfadAlt = m_DbDokuVwg.Reader[1].ToString();
        if (Regex.IsMatch(New.UDVBezeichnerPfadAlt, RegExp))
        {
          DokuDatensaetze.Add(New);
        }
      }
      m_DbDokuVwg.Reader.Close();

      //updates
      int DatenSaetzeGeaendert = 0;
      foreach (DokuInfo DokuTemp in DokuDatensaetze)
      {
        // Keeps everything from the first "]" onward, so "[Schacht: S12]\Foto.jpg" becomes
        // "[Schacht: S99]\Foto.jpg".
        string Neu = string.Format("[{0}: {1}", DokuName, NummerNeuEin)
          + DokuTemp.UDVBezeichnerPfadAlt.Substring(DokuTemp.UDVBezeichnerPfadAlt.IndexOf(']'));

        SQLBefehl = string.Format(CultureInfo.InvariantCulture, "\r\n" +
        "    UPDATE \r\n" +
        "     T_Dokumente\r\n" +
        "    SET\r\n" +
        "     UdvBezeichnerPfad = '{0}'\r\n" +
        "    WHERE\r\n" +
        "     DokuId = {1}\r\n" +
        "    ", SQLText(Neu), DokuTemp.Id);
        if (!m_DbDokuVwg.SQLAktion(SQLBefehl)) { return false; }
        DatenSaetzeGeaendert += m_DbDokuVwg.DatensaetzeBetroffen;
      }
      m_UpdateLog += string.Format(CultureInfo.InvariantCulture, "{0} Dokumente" + "\n", DatenSaetzeGeaendert);

      //protokoll
      SQLBefehl = string.Format(CultureInfo.InvariantCulture, "\r\n" +
      "INSERT INTO t_si_objekte_umbenenn_log\r\n" +
      "( datum, anwender,  ObjektTyp, nummer_alt, nummer_neu, Protokoll )\r\n" +
      "VALUES ( sysdate, '{0}', '{1}', '{2}', '{3}', '{4}')\r\n", SQLText(Environment.UserName), SQLText(ObjektTypEin), SQLText(NummerAltEin), SQLText(NummerNeuEin), SQLText(m_UpdateLog));
      if (!m_DB.SQLAktion(SQLBefehl)) { return false; }

      //rückfrage
      if (MessageBox.Show(string.Format(CultureInfo.InvariantCulture, "alte Nummer: {0}" + "\n" + "neue Nummer: {1}" + "\n\n" +
                                                      "Sie beabsichtigen folgende Veränderungen vorzunehmen:" + "\n\n" +
                                                      "{2}" + "\n\n" +
                                                      "Möchten Sie dies wirklich tun?", NummerAltEin, NummerNeuEin, m_UpdateLog), DokuName + " umbenennen", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)
            == DialogResult.Yes)
      {
        // Commits the main database first and then the document database, as two separate commits.
        m_DB.TransaktionBeenden();
        m_DbDokuVwg.TransaktionBeenden();

      }
      else
        return false;

      //arbeiten
      using (new SYVELIO.WarteMausZeiger(m_FormHaupt))
      {
        string[] Masterlisten;
        if (MasterListe != "")
        {
          Masterlisten = MasterListe.Split(',');

          foreach (string MList in Masterlisten)
          {
            // Calls Oracle's DBMS_SNAPSHOT.REFRESH with 'C' (complete refresh) for each listed
            // view, after the commit so that the views see the committed data.
            SQLBefehl = string.Format(CultureInfo.InvariantCulture, "BEGIN DBMS_SNAPSHOT.REFRESH('{0}', 'C'); end;", MList);
            if (!m_DB.SQLAbfrage(SQLBefehl)) { return false; }
          }
        }

        // daten grid aktualisieren
        if (fgDataGridAufbauenEin) m_FormHaupt.DataGridFuellen(NummerNeuEin, true);
      }

      // rückfrage ob auch die leitung umbenannt werden soll
      if (ObjektTypEin == "Leitungspunkt") 
      {
        // in der grafik die leitung mit der alten nummer suchen
        bool fgFreund = false;
        SQLBefehl = string.Format("\r\n" +
        "SELECT\r\n" +
        " ENum\r\n" +
        "FROM\r\n" +
        " T_Deskriptor\r\n" +
        "WHERE\r\n" +
        " Name = 'Leitungsnummer'\r\n" +
        " AND Wert = '{0}'\r\n", SQLText(NummerAltEin));
        if (!m_DB.SQLAbfrage(SQLBefehl)) { return false; }
        string FreundNum = ""; 
        if (m_DB.Reader.Read())
        {
          FreundNum = m_DB.Reader[0].ToString();
          m_DB.Reader.Close();
          fgFreund = true;
        }
        if (fgFreund)
        {
          if (MessageBox.Show(
                      string.Format("Möchten Sie auch Leitung: {0} in {1} umbenennen?", 
                      NummerAltEin, NummerNeuEin), "Leitung umbenennen", 
                      MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)
            == DialogResult.Yes) 
          {
            // The recursive call reuses the open connections, adds to the same change log and asks
            // again; its result is ignored. The commit above ended both transactions, so they are
            // begun again and its changes wait for its own confirmation.
            m_DB.TransaktionBeginnen();
            m_DbDokuVwg.TransaktionBeginnen();
            Umbenennen("Leitung", Convert.ToInt32(FreundNum), NummerAltEin, NummerNeuEin, false);          
          }
        }
      }
      return true;
   }
  }
}
