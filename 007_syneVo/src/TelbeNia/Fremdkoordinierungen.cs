/*
 * Copies the filled-in fields of checklist rows from T_KOOFREMD_KOORD_APP_CHKLISTE onto the
 * matching T_KOOFREMD_KOORD records, then stamps each checklist row as transferred.
 * AusfuehrenCheckliste drives the run in a fixed order. It takes an optional ID_GUID from the
 * first selected grid row, then Init opens the parameter database and the data source,
 * HoleDatenCheckliste loads the pending rows into m_Daten, and SchreibeDatenCheckliste writes each
 * row in its own transaction. Connection details come from T_Daten_Quellen and T_Daten_Provider in
 * the parameter database, so Init must succeed before any data call. Progress goes to a
 * timestamped log in the temp folder, which is opened in Notepad only after a failed step.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Data.OleDb;
using SYVELIO;
using syneVo;
using DBFactory = SYVELIO.DBFactory;
using System.Configuration;
using System.Collections.Generic;
using System.Globalization;

namespace TelbeNia
{
  public class Fremdkoordinierungen
  {
    /// <summary>
    /// One row of T_KOOFREMD_KOORD_APP_CHKLISTE, with every column held as a string. Database NULLs
    /// arrive as empty strings because DBNull.ToString() returns "", and the write step treats them
    /// like blank fields. ID_GUID keys the checklist row itself, while ID_FREMDKOO is the ID_GUID
    /// of the target row in T_KOOFREMD_KOORD.
    /// </summary>
    public class Checkliste
    {
      public string ID_GUID;
      public string ID_FREMDKOO;
      public string NUMMER;
      public string DATUM;
      public string ERFASSER;
      public string KOO_BEZ;
      public string INTERN_EXTERN;
      public string GESAMTLAENGE_BAUMASSNAHME;
      public string ZUSATZINFO_BAUABSCHNITTE;
      public string STRASSENBREITE;
      public string BREITE_ARBEITSBEREICH;
      public string UMLEITUNG_AUTOBAHN;
      public string ZUSTAND_GEHWEG;
      public string ZUSTAND_RANDSTEINE;
      public string ZUSTAND_STRASSENOBERFLAECHE;
      public string GEHWEG_BETROFFEN;
      public string INFORMATIONEN_GEHWEG;
      public string RINNENPLATTEN;
      public string SCHULE_IN_DER_NAEHE;
      public string BAEUME_VORHANDEN;
      public string BUSHALTESTELLE_IM_BAUBEREICH;
      public string UMWELT_NATUR;
      public string SIGNALANLAGE_BAUSTELLENBEREICH;
      public string STRASSENMARKIERUNGEN_GRABENBER;
      public string VERMESSUNGSPUNKTE_VORH;
      public string SKIZZE_VERKEHRSZEICHENPLAN;
      public string TRASSENFOTOS;
      public string BEMERKUNGEN;
      public string UEBERNAHMEDATUM;
    }

    /// <summary>
    /// Supplies the grid, the translator m_Dol, its own m_JetProvider and m_MDBParaPfad, and a
    /// m_DBPara slot. Init and DatenQuelleVerbinden dereference it directly.
    /// </summary>
    private FormHaupt m_FormHaupt = null;
    private SYVELIO.Log m_Log = null;
    private string m_LogDatei = null;
    /// <summary>
    /// Set only in the three failure branches of AusfuehrenCheckliste; OeffneLog opens Notepad only
    /// when this is true.
    /// </summary>
    private bool m_fgZeigeLog = false;
    /// <summary>
    /// Keeps OeffneLog from starting a second Notepad window for the same instance.
    /// </summary>
    private bool m_fgLogAngezeigt = false;
    /// <summary>
    /// When true, SQLsAusfuehren logs every statement that succeeded at DEBUG level.
    /// </summary>
    private bool m_fgDebug = true;
    /// <summary>
    /// Connection to the data source resolved in Init; every read of the checklist table and every
    /// UPDATE goes through it.
    /// </summary>
    private DBFactory m_DB;
    private DBFactory m_DBTemp;
    /// <summary>
    /// Own connection to cvUDV.mdb, used to look up data sources and parameters before any data
    /// connection exists.
    /// </summary>
    private SYVELIO.DB m_DBPara = null;
    private string m_MDBParaPfad;
    private string m_ProgPfad = null;    
    private string m_JetProvider = null;
    /// <summary>
    /// Set in the constructor when either marker file exists. GibParAllg and DatenQuelleVerbinden
    /// then try a "_SYVELIO"-suffixed name first.
    /// </summary>
    private bool m_fgSYVELIO = false;
    /// <summary>
    /// Set when any record's statements fail. SchreibeDatenCheckliste still returns true, so
    /// AusfuehrenCheckliste reads this flag to decide its own result and message.
    /// </summary>
    private bool m_fgFehlerAufgetreten;
    private bool m_fgWarnungenAufgetreten;
    /// <summary>
    /// ID_GUID of the chosen checklist row. When it is empty, every pending checklist row is
    /// processed.
    /// </summary>
    private string m_IdErfassung = "";
    /// <summary>
    /// Reused for every record and cleared at the start of each one, so each batch holds only that
    /// record's statements.
    /// </summary>
    private List<string> m_SQLs = null;
    /// <summary>
    /// Rebuilt by each HoleDatenCheckliste call and consumed by SchreibeDatenCheckliste.
    /// </summary>
    private List<Checkliste> m_Daten = null;

    public Fremdkoordinierungen( FormHaupt FormHauptEin )
    {
      m_FormHaupt = FormHauptEin;

      // Either marker file switches on the "_SYVELIO" name lookups; nothing else in the class
      // reads m_fgSYVELIO.
      if ( File.Exists( "X:\\Beispielhaus\\_Verwaltung\\[-Beispielhaus Identifikation Beispiel-].txt" ) || File.Exists( "X:\\Beispiel GmbH\\Beispielhaus\\Verwaltung\\[-Beispielhaus Identifikation Beispiel-].txt" ) )
      {
        m_fgSYVELIO = true;
      }

      m_JetProvider = "Provider=Microsoft.Jet.OLEDB.4.0";
      OleDbDienste.GibJetOleDbProvider( out m_JetProvider );

      // Log initiieren
      m_LogDatei = Path.Combine( Path.GetTempPath(), string.Format( "Fremdkoordinierungen_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second ) );
      // The log is created at DEBUG level, so the START/ENDE markers and per-record lines written
      // at DEBUG are kept alongside the errors.
      m_Log = new SYVELIO.Log( m_LogDatei, SYVELIO.Log.Stufe.DEBUG );
      m_fgZeigeLog = false;
      m_fgLogAngezeigt = false;

      string currentDir = Directory.GetCurrentDirectory();
      m_ProgPfad = Assembly.GetExecutingAssembly().Location;

      // The check is case-sensitive. A working directory ending in ...\cvUDV gives
      // ...\cvUDV\cvUDV.mdb, and one such as ...\bin gives ...\bin\cvUDV\cvUDV.mdb.
      if ( currentDir.Contains( "cvUDV" ) )
      {
        // Wenn Anwendung innerhalb cvUDV aufgerufen wird
        m_MDBParaPfad = Path.Combine( Directory.GetCurrentDirectory(), "cvUDV.mdb" );
      }
      else
      {
        // Wenn Anwendung von Visual Studio aufgerufen wird
        m_MDBParaPfad = Path.Combine( Directory.GetCurrentDirectory(), "cvUDV", "cvUDV.mdb" );
      }

      m_fgFehlerAufgetreten = false;
      m_fgWarnungenAufgetreten = false;
    }

    /// <summary>
    /// Returns false when initialisation, loading or any single record's write failed, and true
    /// otherwise. Every exit after the grid check closes the connections and the log; only the
    /// failure exits mark the log for display.
    /// </summary>
    public bool AusfuehrenCheckliste()
    {
      if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.DEBUG, string.Format( "  ------\t-----------------------------------" ) );
      if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.DEBUG, string.Format( "  START:\t- FREMDKOORDINIERUNGEN CHECKLISTE -" ) );

      if ( m_FormHaupt != null )
      {
        // Without a form or grid, m_IdErfassung stays empty and the run covers all pending
        // checklist rows.
        if ( m_FormHaupt.m_DataGrid != null && m_FormHaupt.m_DataGrid.SelectedRows != null )
        {
          DataGridViewSelectedRowCollection rowCollection = m_FormHaupt.m_DataGrid.SelectedRows;

          if ( rowCollection.Count < 1 )
          {
            MeldungsFenster.Zeigen( "Bitte wählen Sie mindestens einen Datensatz!" );
            return false;
          }

          string SpaltenName = "ID_GUID";

          // The lookup goes through the column header text, so it finds the column by its
          // displayed or translated name rather than by its data property.
          int ColIndex = SpaltenIndex( m_FormHaupt.m_DataGrid, SpaltenName, true );

          if ( ColIndex == -1 )
          {
            MeldungsFenster.Zeigen( string.Format( "kann Spalte '{0}' nicht finden!", SpaltenName ) );
            return false;
          }

          // Only the first selected row is used, even when several are selected; its ID_GUID
          // limits loading to that single checklist row.
          m_IdErfassung = rowCollection[ 0 ].Cells[ ColIndex ].Value.ToString();
        }
      }

      // The three steps depend on each other in this order: loading needs m_DB from Init, and
      // writing needs m_Daten from loading.
      if ( !Init() )
      {
        if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.FEHLER, string.Format( "      \t  Initialisierung fehlgeschlagen!" ) );

        // Setting m_fgZeigeLog before OeffneLog is what makes the finished log open in Notepad.
        m_fgZeigeLog = true;
        VerbindungenSchliessen();
        OeffneLog();

        return false;
      }

      // A load failure stops the run before any UPDATE is built, so nothing is written.
      if ( !HoleDatenCheckliste() )
      {
        if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.FEHLER, string.Format( "      \t  Daten der Pruefungen holen fehlgeschlagen!" ) );

        m_fgZeigeLog = true;
        VerbindungenSchliessen();
        OeffneLog();

        return false;
      }

      // This branch is reached only if SchreibeDatenCheckliste returns false; record failures are
      // reported through m_fgFehlerAufgetreten instead.
      if ( !SchreibeDatenCheckliste() )
      {
        if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.FEHLER, string.Format( "      \t  Daten uebernehmen fehlgeschlagen!" ) );

        m_fgZeigeLog = true;
        VerbindungenSchliessen();
        OeffneLog();

        return false;
      }

      if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.DEBUG, string.Format( "  ENDE: \t- FREMDKOORDINIERUNGEN CHECKLISTE -" ) );
      if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.DEBUG, string.Format( "  ------\t-----------------------------------" ) );

      // On this path m_fgZeigeLog is still false, so the log is finished but not shown, even if
      // individual records failed.
      VerbindungenSchliessen();
      OeffneLog();

      // A message box appears only for a single chosen record. A bulk run over all pending rows
      // reports only through the return value and the log.
      if ( !string.IsNullOrWhiteSpace( m_IdErfassung ) )
      {
        if ( m_fgFehlerAufgetreten )
        {
          MeldungsFenster.Zeigen( "Bei der Übernahme der Daten ist ein Fehler aufgetreten!" );
        }
        else
        {
          MeldungsFenster.Zeigen( "Daten übernommen." );
        }
      }

      if ( m_fgFehlerAufgetreten )
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// The parameter connection must come first because DatenQuelleVerbinden reads T_Daten_Quellen
    /// through m_DBPara. The method returns false at the first failure, which leaves the later
    /// connections unopened and their fields unchanged.
    /// </summary>
    private bool Init()
    {
      if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.DEBUG, string.Format( "  START:\t- INIT -" ) );

      // Init Verbindung zur cvUDV.mdb
      m_DBPara = new SYVELIO.DB();
      m_DBPara.FehlerMeldungAusgeben = false;
      m_DBPara.VerbindungsString = GibVerbindungsStringParameterMdb( m_ProgPfad, m_MDBParaPfad );

      if ( !m_DBPara.Verbinden( m_DBPara.VerbindungsString ) )
      {
        if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.FEHLER, string.Format( "      \t  Es konnte keine Verbindung mit der cvUDV.mdb hergestellt werden! Pfad: {0}", m_MDBParaPfad ) );
        return false;
      }

      // Init Verbindung zur cvUDV.mdb
      m_FormHaupt.m_DBPara = new SYVELIO.DB();
      m_FormHaupt.m_DBPara.FehlerMeldungAusgeben = false;
      m_FormHaupt.m_DBPara.VerbindungsString = GibVerbindungsStringParameterMdb( m_ProgPfad, m_MDBParaPfad );

      if ( !m_FormHaupt.m_DBPara.Verbinden( m_FormHaupt.m_DBPara.VerbindungsString ) )
      {
        if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.FEHLER, string.Format( "      \t  Es konnte keine Verbindung mit der cvUDV.mdb hergestellt werden! Pfad: {0}", m_MDBParaPfad ) );
        return false;
      }

      // DatenQuelleVerbinden creates m_DB through its ref argument, possibly switching to the
      // "_SYVELIO" variant of the source name.
      if ( !DatenQuelleVerbinden( "LORBEVEL_SACHINFO.NET", ref m_DB ) )
      {
        if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.FEHLER, string.Format( "      \t  Es konnte keine Verbindung mit OBVIRO_SACHINFO.NET hergestellt werden!" ) );
        return false;
      }

      m_DB.FehlerMeldungAusgeben = false;

      // TempDB initalisieren
      if ( !DatenQuelleVerbinden( "LORBEVEL_SACHINFO.NET", ref m_DBTemp ) )
      {
        if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.FEHLER, string.Format( "      \t  Es konnte keine Verbindung mit OBVIRO_SACHINFO.NET hergestellt werden!" ) );
        return false;
      }

      m_DBTemp.FehlerMeldungAusgeben = false;

      if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.DEBUG, string.Format( "  ENDE: \t- INIT -" ) );

      return true;
    }

    /// <summary>
    /// Only rows whose UEBERNAHMEDATUM is null are selected. A row stamped by a successful write is
    /// therefore never loaded again, while a row whose write was rolled back stays pending.
    /// </summary>
    private bool HoleDatenCheckliste()
    {
      if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.DEBUG, string.Format( "  START:\t- DATEN HOLEN -" ) );

      // Daten holen fuer Verarbeitung
      m_Daten = new List<Checkliste>();
      string sql = "\r\nSELECT\r\n  ID_GUID,\r\n  ID_FREMDKOO,\r\n  NUMMER,\r\n  DATUM,\r\n  ERFASSER,\r\n  KOO_BEZ,\r\n  INTERN_EXTERN,\r\n  GESAMTLAENGE_BAUMASSNAHME,\r\n  ZUSATZINFO_BAUABSCHNITTE,\r\n  STRASSENBREITE,\r\n  BREITE_ARBEITSBEREICH,\r\n  UMLEITUNG_AUTOBAHN,\r\n  ZUSTAND_GEHWEG,\r\n  ZUSTAND_RANDSTEINE,\r\n  ZUSTAND_STRASSENOBERFLAECHE,\r\n  GEHWEG_BETROFFEN,\r\n  INFORMATIONEN_GEHWEG,\r\n  RINNENPLATTEN,\r\n  SCHULE_IN_DER_NAEHE,\r\n  BAEUME_VORHANDEN,\r\n  BUSHALTESTELLE_IM_BAUBEREICH,\r\n  UMWELT_NATUR,\r\n  SIGNALANLAGE_BAUSTELLENBEREICH,\r\n  STRASSENMARKIERUNGEN_GRABENBER,\r\n  VERMESSUNGSPUNKTE_VORH,\r\n  SKIZZE_VERKEHRSZEICHENPLAN,\r\n  TRASSENFOTOS,\r\n  BEMERKUNGEN,\r\n  UEBERNAHMEDATUM\r\nFROM\r\n  T_KOOFREMD_KOORD_APP_CHKLISTE\r\nWHERE\r\n  UEBERNAHMEDATUM IS NULL\r\nORDER BY\r\n  DATUM";

      // With an ID, the query selects that row alone and has no ORDER BY. The ID passes through
      // SqlText, so a quote inside it is doubled rather than ending the literal.
      if ( !string.IsNullOrWhiteSpace( m_IdErfassung ) )
      {
        sql = string.Format( "\r\nSELECT\r\n  ID_GUID,\r\n  ID_FREMDKOO,\r\n  NUMMER,\r\n  DATUM,\r\n  ERFASSER,\r\n  KOO_BEZ,\r\n  INTERN_EXTERN,\r\n  GESAMTLAENGE_BAUMASSNAHME,\r\n  ZUSATZINFO_BAUABSCHNITTE,\r\n  STRASSENBREITE,\r\n  BREITE_ARBEITSBEREICH,\r\n  UMLEITUNG_AUTOBAHN,\r\n  ZUSTAND_GEHWEG,\r\n  ZUSTAND_RANDSTEINE,\r\n  ZUSTAND_STRASSENOBERFLAECHE,\r\n  GEHWEG_BETROFFEN,\r\n  INFORMATIONEN_GEHWEG,\r\n  RINNENPLATTEN,\r\n  SCHULE_IN_DER_NAEHE,\r\n  BAEUME_VORHANDEN,\r\n  BUSHALTESTELLE_IM_BAUBEREICH,\r\n  UMWELT_NATUR,\r\n  SIGNALANLAGE_BAUSTELLENBEREICH,\r\n  STRASSENMARKIERUNGEN_GRABENBER,\r\n  VERMESSUNGSPUNKTE_VORH,\r\n  SKIZZE_VERKEHRSZEICHENPLAN,\r\n  TRASSENFOTOS,\r\n  BEMERKUNGEN,\r\n  UEBERNAHMEDATUM\r\nFROM\r\n  T_KOOFREMD_KOORD_APP_CHKLISTE\r\nWHERE\r\n  ID_GUID = '{0}'\r\n  AND UEBERNAHMEDATUM IS NULL", SqlText( m_IdErfassung ) );
      }

      if ( !m_DB.SQLAbfrage( sql ) )
      {
        if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.FEHLER, string.Format( "      \t  SQL fehlerhaft! SQL: {0}", sql ) );

        // The reader is closed on every exit path of this method, including the failure and empty
        // cases.
        if ( m_DB.Reader != null ) m_DB.Reader.Close();

        return false;
      }

      // Having no pending rows is not an error. The method returns true with an empty m_Daten, and
      // SchreibeDatenCheckliste then loops zero times.
      if ( !m_DB.Reader.HasRows )
      {
        if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.DEBUG, string.Format( "        \t  Keine Daten vorhanden!" ) );

        if ( m_DB.Reader != null ) m_DB.Reader.Close();

        return true;
      }

      while ( m_DB.Reader.Read() )
      {
        Checkliste Daten = new Checkliste();
        // Columns are read by name, so the order of the SELECT list does not matter, but each name
        // read here must appear in it.
        Daten.ID_GUID = m_DB.Reader[ "ID_GUID" ].ToString();
        Daten.ID_FREMDKOO = m_DB.Reader[ "ID_FREMDKOO" ].ToString();
        Daten.NUMMER = m_DB.Reader[ "NUMMER" ].ToString();
        Daten.DATUM = m_DB.Reader[ "DATUM" ].ToString();
        Daten.ERFASSER = m_DB.Reader[ "ERFASSER" ].ToString();
        Daten.KOO_BEZ = m_DB.Reader[ "KOO_BEZ" ].ToString();
        Daten.INTERN_EXTERN = m_DB.Reader[ "INTERN_EXTERN" ].ToString();
        Daten.GESAMTLAENGE_BAUMASSNAHME = m_DB.Reader[ "GESAMTLAENGE_BAUMASSNAHME" ].ToString();
        Daten.ZUSATZINFO_BAUABSCHNITTE = m_DB.Reader[ "ZUSATZINFO_BAUABSCHNITTE" ].ToString();
        Daten.STRASSENBREITE = m_DB.Reader[ "STRASSENBREITE" ].ToString();
        Daten.BREITE_ARBEITSBEREICH = m_DB.Reader[ "BREITE_ARBEITSBEREICH" ].ToString();
        Daten.UMLEITUNG_AUTOBAHN = m_DB.Reader[ "UMLEITUNG_AUTOBAHN" ].ToString();
        Daten.ZUSTAND_GEHWEG = m_DB.Reader[ "ZUSTAND_GEHWEG" ].ToString();
        Daten.ZUSTAND_RANDSTEINE = m_DB.Reader[ "ZUSTAND_RANDSTEINE" ].ToString();
        Daten.ZUSTAND_STRASSENOBERFLAECHE = m_DB.Reader[ "ZUSTAND_STRASSENOBERFLAECHE" ].ToString();
        Daten.GEHWEG_BETROFFEN = m_DB.Reader[ "GEHWEG_BETROFFEN" ].ToString();
        Daten.INFORMATIONEN_GEHWEG = m_DB.Reader[ "INFORMATIONEN_GEHWEG" ].ToString();
        Daten.RINNENPLATTEN = m_DB.Reader[ "RINNENPLATTEN" ].ToString();
        Daten.SCHULE_IN_DER_NAEHE = m_DB.Reader[ "SCHULE_IN_DER_NAEHE" ].ToString();
        Daten.BAEUME_VORHANDEN = m_DB.Reader[ "BAEUME_VORHANDEN" ].ToString();
        Daten.BUSHALTESTELLE_IM_BAUBEREICH = m_DB.Reader[ "BUSHALTESTELLE_IM_BAUBEREICH" ].ToString();
        Daten.UMWELT_NATUR = m_DB.Reader[ "UMWELT_NATUR" ].ToString();
        Daten.SIGNALANLAGE_BAUSTELLENBEREICH = m_DB.Reader[ "SIGNALANLAGE_BAUSTELLENBEREICH" ].ToString();
        Daten.STRASSENMARKIERUNGEN_GRABENBER = m_DB.Reader[ "STRASSENMARKIERUNGEN_GRABENBER" ].ToString();
        Daten.VERMESSUNGSPUNKTE_VORH = m_DB.Reader[ "VERMESSUNGSPUNKTE_VORH" ].ToString();
        Daten.SKIZZE_VERKEHRSZEICHENPLAN = m_DB.Reader[ "SKIZZE_VERKEHRSZEICHENPLAN" ].ToString();
        Daten.TRASSENFOTOS = m_DB.Reader[ "TRASSENFOTOS" ].ToString();
        Daten.BEMERKUNGEN = m_DB.Reader[ "BEMERKUNGEN" ].ToString();
        Daten.UEBERNAHMEDATUM = m_DB.Reader[ "UEBERNAHMEDATUM" ].ToString();
        m_Daten.Add( Daten );
      }

      // Closed after the loop so that m_DB carries no open reader into the UPDATE phase.
      if ( m_DB.Reader != null ) m_DB.Reader.Close();

      if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.DEBUG, string.Format( "  ENDE: \t- DATEN HOLEN -" ) );

      return true;
    }

    /// <summary>
    /// For each loaded row, builds UPDATEs for the non-blank fields plus a stamp on the checklist
    /// row, then runs them as one transaction. NUMMER, DATUM, ERFASSER, KOO_BEZ, INTERN_EXTERN and
    /// BEMERKUNGEN are loaded but not written here.
    /// </summary>
    private bool SchreibeDatenCheckliste()
    {
      if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.DEBUG, string.Format( "  START:\t- DATEN SCHREIBEN -" ) );

      foreach ( Checkliste Daten in m_Daten )
      {
        if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.DEBUG, string.Format( "        \t  Fremdkoordinierung: {0}", Daten.ID_FREMDKOO ) );
        if ( m_SQLs == null )
        {
          m_SQLs = new List<string>();
        }
        else
        {
          m_SQLs.Clear();
        }

        // A blank or whitespace-only value, including a database NULL read as "", adds no
        // statement. The target column then keeps its current value instead of being cleared.
        if ( !string.IsNullOrWhiteSpace( Daten.GESAMTLAENGE_BAUMASSNAHME ) )
        {
          // Text columns are written quoted, after SqlText has doubled any apostrophe; "Gasse 'B'"
          // becomes 'Gasse ''B'''.
          m_SQLs.Add( string.Format( "UPDATE T_KOOFREMD_KOORD SET GESAMTLAENGE_BAUMASSNAHME = '{0}' WHERE ID_GUID = '{1}'", SqlText( Daten.GESAMTLAENGE_BAUMASSNAHME ), SqlText( Daten.ID_FREMDKOO ) ) );
        }

        if ( !string.IsNullOrWhiteSpace( Daten.ZUSATZINFO_BAUABSCHNITTE ) )
        {
          m_SQLs.Add( string.Format( "UPDATE T_KOOFREMD_KOORD SET ZUSATZINFO_BAUABSCHNITTE = '{0}' WHERE ID_GUID = '{1}'", SqlText( Daten.ZUSATZINFO_BAUABSCHNITTE ), SqlText( Daten.ID_FREMDKOO ) ) );
        }

        if ( !string.IsNullOrWhiteSpace( Daten.STRASSENBREITE ) )
        {
          m_SQLs.Add( string.Format( "UPDATE T_KOOFREMD_KOORD SET STRASSENBREITE = '{0}' WHERE ID_GUID = '{1}'", SqlText( Daten.STRASSENBREITE ), SqlText( Daten.ID_FREMDKOO ) ) );
        }

        if ( !string.IsNullOrWhiteSpace( Daten.BREITE_ARBEITSBEREICH ) )
        {
          m_SQLs.Add( string.Format( "UPDATE T_KOOFREMD_KOORD SET BREITE_ARBEITSBEREICH = '{0}' WHERE ID_GUID = '{1}'", SqlText( Daten.BREITE_ARBEITSBEREICH ), SqlText( Daten.ID_FREMDKOO ) ) );
        }

        if ( !string.IsNullOrWhiteSpace( Daten.UMLEITUNG_AUTOBAHN ) )
        {
          // This column and the other SqlZahl columns are written unquoted as numbers in invariant
          // format, so "2.5" is written as 2.5 whatever the machine's culture.
          m_SQLs.Add( string.Format( "UPDATE T_KOOFREMD_KOORD SET UMLEITUNG_AUTOBAHN = {0} WHERE ID_GUID = '{1}'", SqlZahl( Daten.UMLEITUNG_AUTOBAHN ), SqlText( Daten.ID_FREMDKOO ) ) );
        }

        if ( !string.IsNullOrWhiteSpace( Daten.ZUSTAND_GEHWEG ) )
        {
          m_SQLs.Add( string.Format( "UPDATE T_KOOFREMD_KOORD SET ZUSTAND_GEHWEG = '{0}' WHERE ID_GUID = '{1}'", SqlText( Daten.ZUSTAND_GEHWEG ), SqlText( Daten.ID_FREMDKOO ) ) );
        }

        if ( !string.IsNullOrWhiteSpace( Daten.ZUSTAND_RANDSTEINE ) )
        {
          m_SQLs.Add( string.Format( "UPDATE T_KOOFREMD_KOORD SET ZUSTAND_RANDSTEINE = '{0}' WHERE ID_GUID = '{1}'", SqlText( Daten.ZUSTAND_RANDSTEINE ), SqlText( Daten.ID_FREMDKOO ) ) );
        }

        if ( !string.IsNullOrWhiteSpace( Daten.ZUSTAND_STRASSENOBERFLAECHE ) )
        {
          m_SQLs.Add( string.Format( "UPDATE T_KOOFREMD_KOORD SET ZUSTAND_STRASSENOBERFLAECHE = '{0}' WHERE ID_GUID = '{1}'", SqlText( Daten.ZUSTAND_STRASSENOBERFLAECHE ), SqlText( Daten.ID_FREMDKOO ) ) );
        }

        if ( !string.IsNullOrWhiteSpace( Daten.GEHWEG_BETROFFEN ) )
        {
          m_SQLs.Add( string.Format( "UPDATE T_KOOFREMD_KOORD SET GEHWEG_BETROFFEN = {0} WHERE ID_GUID = '{1}'", SqlZahl( Daten.GEHWEG_BETROFFEN ), SqlText( Daten.ID_FREMDKOO ) ) );
        }

        if ( !string.IsNullOrWhiteSpace( Daten.INFORMATIONEN_GEHWEG ) )
        {
          m_SQLs.Add( string.Format( "UPDATE T_KOOFREMD_KOORD SET INFORMATIONEN_GEHWEG = '{0}' WHERE ID_GUID = '{1}'", SqlText( Daten.INFORMATIONEN_GEHWEG ), SqlText( Daten.ID_FREMDKOO ) ) );
        }

        if ( !string.IsNullOrWhiteSpace( Daten.RINNENPLATTEN ) )
        {
          m_SQLs.Add( string.Format( "UPDATE T_KOOFREMD_KOORD SET RINNENPLATTEN = {0} WHERE ID_GUID = '{1}'", SqlZahl( Daten.RINNENPLATTEN ), SqlText( Daten.ID_FREMDKOO ) ) );
        }

        if ( !string.IsNullOrWhiteSpace( Daten.SCHULE_IN_DER_NAEHE ) )
        {
          m_SQLs.Add( string.Format( "UPDATE T_KOOFREMD_KOORD SET SCHULE_IN_DER_NAEHE = {0} WHERE ID_GUID = '{1}'", SqlZahl( Daten.SCHULE_IN_DER_NAEHE ), SqlText( Daten.ID_FREMDKOO ) ) );
        }

        if ( !string.IsNullOrWhiteSpace( Daten.BAEUME_VORHANDEN ) )
        {
          m_SQLs.Add( string.Format( "UPDATE T_KOOFREMD_KOORD SET BAEUME_VORHANDEN = {0} WHERE ID_GUID = '{1}'", SqlZahl( Daten.BAEUME_VORHANDEN ), SqlText( Daten.ID_FREMDKOO ) ) );
        }

        if ( !string.IsNullOrWhiteSpace( Daten.BUSHALTESTELLE_IM_BAUBEREICH ) )
        {
          m_SQLs.Add( string.Format( "UPDATE T_KOOFREMD_KOORD SET BUSHALTESTELLE_IM_BAUBEREICH = {0} WHERE ID_GUID = '{1}'", SqlZahl( Daten.BUSHALTESTELLE_IM_BAUBEREICH ), SqlText( Daten.ID_FREMDKOO ) ) );
        }

        if ( !string.IsNullOrWhiteSpace( Daten.UMWELT_NATUR ) )
        {
          m_SQLs.Add( string.Format( "UPDATE T_KOOFREMD_KOORD SET UMWELT_NATUR = '{0}' WHERE ID_GUID = '{1}'", SqlText( Daten.UMWELT_NATUR ), SqlText( Daten.ID_FREMDKOO ) ) );
        }

        if ( !string.IsNullOrWhiteSpace( Daten.SIGNALANLAGE_BAUSTELLENBEREICH ) )
        {
          m_SQLs.Add( string.Format( "UPDATE T_KOOFREMD_KOORD SET SIGNALANLAGE_BAUSTELLENBEREICH = {0} WHERE ID_GUID = '{1}'", SqlZahl( Daten.SIGNALANLAGE_BAUSTELLENBEREICH ), SqlText( Daten.ID_FREMDKOO ) ) );
        }

        if ( !string.IsNullOrWhiteSpace( Daten.STRASSENMARKIERUNGEN_GRABENBER ) )
        {
          m_SQLs.Add( string.Format( "UPDATE T_KOOFREMD_KOORD SET STRASSENMARKIERUNGEN_GRABENBER = {0} WHERE ID_GUID = '{1}'", SqlZahl( Daten.STRASSENMARKIERUNGEN_GRABENBER ), SqlText( Daten.ID_FREMDKOO ) ) );
        }

        if ( !string.IsNullOrWhiteSpace( Daten.VERMESSUNGSPUNKTE_VORH ) )
        {
          m_SQLs.Add( string.Format( "UPDATE T_KOOFREMD_KOORD SET VERMESSUNGSPUNKTE_VORH = {0} WHERE ID_GUID = '{1}'", SqlZahl( Daten.VERMESSUNGSPUNKTE_VORH ), SqlText( Daten.ID_FREMDKOO ) ) );
        }

        if ( !string.IsNullOrWhiteSpace( Daten.SKIZZE_VERKEHRSZEICHENPLAN ) )
        {
          m_SQLs.Add( string.Format( "UPDATE T_KOOFREMD_KOORD SET SKIZZE_VERKEHRSZEICHENPLAN = '{0}' WHERE ID_GUID = '{1}'", SqlText( Daten.SKIZZE_VERKEHRSZEICHENPLAN ), SqlText( Daten.ID_FREMDKOO ) ) );
        }

        if ( !string.IsNullOrWhiteSpace( Daten.TRASSENFOTOS ) )
        {
          m_SQLs.Add( string.Format( "UPDATE T_KOOFREMD_KOORD SET TRASSENFOTOS = '{0}' WHERE ID_GUID = '{1}'", SqlText( Daten.TRASSENFOTOS ), SqlText( Daten.ID_FREMDKOO ) ) );
        }

        // The stamp is always added last. A record with only STRASSENBREITE filled yields two
        // statements: that UPDATE and this stamp, which uses the database's own current date.
        m_SQLs.Add( string.Format( "UPDATE T_KOOFREMD_KOORD_APP_CHKLISTE SET UEBERNAHMEDATUM = SYSDATE WHERE ID_GUID = '{0}'", SqlText( Daten.ID_GUID ) ) );

        // Each record is its own transaction. On failure the whole batch is rolled back, stamp
        // included, so the row keeps a null UEBERNAHMEDATUM and is picked up again on the next
        // run, while the loop carries on with the next record.
        if ( !SQLsAusfuehren() )
        {
          if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.FEHLER, string.Format( "      \t  Fehler beim Ausfuehren der SQLs!" ) );

          m_fgFehlerAufgetreten = true;
        }
      }

      if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.DEBUG, string.Format( "  ENDE: \t- DATEN SCHREIBEN -" ) );

      // Always true; per-record failures reach the caller only through m_fgFehlerAufgetreten.
      return true;
    }

    // Hochkommas fuer SQL-Textwerte verdoppeln
    private static string SqlText( string Wert )
    {
      // Doubling is the SQL escape for a quote inside a literal, so O'Brien becomes O''Brien. null
      // stays null, and string.Format then inserts nothing.
      return ( Wert == null ? null : Wert.Replace( "'", "''" ) );
    }

    // Zahlenwert fuer SQL invariant formatieren, null wenn der Wert keine Zahl ist
    private static string SqlZahl( string Wert )
    {
      decimal Zahl;

      // NumberStyles.Float accepts a sign, a decimal point and an exponent but no thousands
      // separator, and the invariant culture allows only '.' as the decimal mark. So " 2.5 " gives
      // "2.5", "1e2" gives "100", and "2,5" or "ja" gives null.
      if ( Wert == null || !decimal.TryParse( Wert.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out Zahl ) ) return null;

      return Zahl.ToString( CultureInfo.InvariantCulture );
    }

    // Suche im DataGrid nach dem ColumnIndex anhand vom Spaltenname
    private int SpaltenIndex( DataGridView dgv, string SpaltenName, bool fgFlrMdg )
    {
      if ( String.IsNullOrEmpty( SpaltenName ) ) return ( -1 );

      // Spaltenname in den Mastereingabedaten suchen
      int ColumnIndex = -1;

      foreach ( DataGridViewColumn Column in m_FormHaupt.m_DataGrid.Columns )
      {
        // The pattern is the name or its translation, matched case-insensitively. IsMatch also
        // accepts a header that merely contains either one, and the first matching column in
        // column order wins.
        if ( Regex.IsMatch( Column.HeaderText, SpaltenName + "|" + m_FormHaupt.m_Dol.Ueb( "UDV", SpaltenName ), RegexOptions.IgnoreCase ) )
        {
          ColumnIndex = Column.Index;
          break;
        }
      }

      if ( ColumnIndex == -1 )
      {
        // The message shows the translated column name inside the translated template.
        if ( fgFlrMdg ) MeldungsFenster.Zeigen( string.Format( m_FormHaupt.m_Dol.Ueb( "UDV", "kann Spalte '{0}' nicht finden!" ), m_FormHaupt.m_Dol.Ueb( "UDV", SpaltenName ) ) );
        return ( -1 );
      }

      return ( ColumnIndex );
    }

    private string GibVerbindungsStringParameterMdb( string progPfad, string mdbPfad )
    {
      // The password for the parameter database is stored encrypted under PasswortParameterMdb in
      // the configuration of the executable at progPfad and is decrypted here. It then goes into a
      // Jet connection string together with the provider text and mdbPfad.
      string mdbPasswort = StringVerschluesselung.TripleDes.Decrypt( ConfigurationManager.OpenExeConfiguration( progPfad ).AppSettings.Settings[ "PasswortParameterMdb" ].Value );

      return ( string.Format( "{0};Data Source={1};Persist Security Info=False;Jet OLEDB:Database Password={2}", m_JetProvider, mdbPfad, mdbPasswort ) );
    }

    private string GibMdbPasswort()
    {
      return ( StringVerschluesselung.TripleDes.Decrypt( ConfigurationManager.OpenExeConfiguration( Assembly.GetExecutingAssembly().Location ).AppSettings.Settings[ "PasswortParameterMdb" ].Value ) );
    }

    private bool GibParAllg( string ParaName, ref string ParaWert, bool fgFlrMdg )
    {
      string Sql;

      // When m_fgSYVELIO is set, a parameter ending in "_SYVELIO" is preferred, and the plain name is used
      // only when that lookup finds nothing.
      if ( m_fgSYVELIO )
      {
        Sql = string.Format( @"SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", SqlText( ParaName + "_SYVELIO" ) );

        if ( m_DBPara.SQLAbfrage( Sql ) && m_DBPara.Reader.Read() )
        {
          ParaWert = m_DBPara.Reader[ "Wert" ].ToString().Trim();
          m_DBPara.Reader.Close();
          return ( true );
        }
      }

      Sql = string.Format( @"SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", SqlText( ParaName ) );

      if ( !m_DBPara.SQLAbfrage( Sql ) )
        return ( false );
      else
      {
        if ( m_DBPara.Reader.Read() )
        {
          ParaWert = m_DBPara.Reader[ "Wert" ].ToString().Trim();
          m_DBPara.Reader.Close();
          return ( true );
        }
        else
        {
          if ( fgFlrMdg ) MeldungsFenster.Zeigen( string.Format( m_FormHaupt.m_Dol.Ueb( "UDV", "kann Parameter '{0}' nicht in T_Allgemeine_Parameter finden!" ), ParaName ) );
          return ( false );
        }
      }
    }

    /// <summary>
    /// Resolves a named data source into a provider and a connection string from the parameter
    /// database, connects a new DBFactory that is handed back through DB, and runs any follow-up
    /// SQL. Any exception is logged with the source name and turns into false.
    /// </summary>
    private bool DatenQuelleVerbinden( string DatenQuellenName, ref DBFactory DB )
    {
      string Prov = "", VerbString = "", Dbms = "", Db = "", User = "", Pass = "", SqlNachVerb = "";

      try
      {
        // Auswertung der Parameter
        string Sql = "";

        // The same preference applies to data sources. When a "_SYVELIO" variant exists, the name is
        // switched to it, and that switched name is also what later log lines report.
        if ( m_fgSYVELIO )
        {
          Sql = string.Format( @"SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", SqlText( DatenQuellenName + "_SYVELIO" ) );

          // If the "_SYVELIO" row exists, the name itself is changed, so the main lookup below and
          // every later log line use the suffixed name.
          if ( m_DBPara.SQLAbfrage( Sql ) && m_DBPara.Reader.Read() )
          {
            DatenQuellenName += "_SYVELIO";
            m_DBPara.Reader.Close();
          }
        }

        Sql = string.Format( @"SELECT
                                        p.Provider,
                                        p.VerbindungsString,
                                        p.DBMS,
                                        q.Datenquelle,
                                        q.Anmeldename,
                                        q.Kennwort,
                                        q.SQLNachVerbindung 
                                      FROM
                                        T_Daten_Provider p,
                                        T_Daten_Quellen q
                                      WHERE
                                        p.Name = q.Provider
                                        AND q.Name = '{0}'", SqlText( DatenQuellenName ) );

        if ( !m_DBPara.SQLAbfrage( Sql ) ) return ( false );

        // When no row matches, all the values stay empty strings and the connection attempt below
        // uses them as they are.
        if ( m_DBPara.Reader.Read() )
        {
          Prov = m_DBPara.Reader[ "Provider" ].ToString();
          VerbString = m_DBPara.Reader[ "VerbindungsString" ].ToString();
          Dbms = m_DBPara.Reader[ "DBMS" ].ToString();
          Db = m_DBPara.Reader[ "DatenQuelle" ].ToString();
          User = m_DBPara.Reader[ "Anmeldename" ].ToString();
          Pass = m_DBPara.Reader[ "Kennwort" ].ToString();
          SqlNachVerb = m_DBPara.Reader[ "SQLNachVerbindung" ].ToString();

          // Wenn OleDb, Wert für ^JetProvider ersetzen
          if ( Regex.IsMatch( Prov, @"^System\.Data\.OleDb", RegexOptions.IgnoreCase ) )
          {
            // The replacement uses the form's provider text, not this class's m_JetProvider.
            VerbString = VerbString.Replace( "^JetProvider", m_FormHaupt.m_JetProvider );
          }
        }

        m_DBPara.Reader.Close();

        // Datenquelle wird fuer Jet mit Pfad aus InstallPfad ausgestattet, falls Datenquelle kein Path hat
        if ( Dbms == "Jet" )
          if ( Path.GetDirectoryName( Db ) == "" ) Db = Path.GetDirectoryName( m_FormHaupt.m_MDBParaPfad ) + "\\" + Db;

        // Wenn kein Password, dann Defaultwert verwenden
        if ( Pass == "" ) Pass = "Admin";

        // Platzhalter ersetzen
        VerbString = VerbString.Replace( "^Datenquelle", Db );
        // Replacements are plain text, so each placeholder is swapped wherever it occurs in the
        // stored template.
        VerbString = VerbString.Replace( "^Anmeldename", User );
        VerbString = VerbString.Replace( "^Kennwort", Pass );

        // Es wird immer die cvUDV.mdb herangezogen
        if ( DatenQuellenName.ToUpper() == "CVUDV" ) VerbString = m_DBPara.VerbindungsString;

        // Verbinden
        DB = new DBFactory();

        // DB already points to the new object at this point, so the caller's reference changes
        // whether or not connecting succeeds.
        if ( !DB.Verbinden( Prov, VerbString ) )
        {
          if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.FEHLER, $"Verbindung mit Datenquelle {DatenQuellenName} konnte nicht hergestellt werden" );
          return ( false );
        }

        // Nach Verbindung wird die Sql ausgefuehrt, falls vorhanden
        if ( !string.IsNullOrEmpty( SqlNachVerb.Trim() ) )
        {
          // Statements are separated by lines holding only '#' and optional whitespace.
          // "A\r\n#\r\nB" splits into two pieces, A and B, each keeping its neighbouring line
          // breaks.
          string[] Sqls = Regex.Split( SqlNachVerb, @"^\s*#\s*$", RegexOptions.Multiline );

          foreach ( string SqlVerb in Sqls )
          {
            // The statements run in stored order, and the first one that fails ends the setup with
            // false.
            if ( !DB.SQLAktion( SqlVerb ) )
            {
              if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.FEHLER, $"Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{SqlVerb}\r\n" );
              return ( false );
            }
          }
        }
      }
      catch ( Exception ex )
      {
        // Fehler in Meldungsdatei schreiben
        if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.FEHLER, $"Beim Verbinden mit der Datenquelle {DatenQuellenName} ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{ex.ToString()}\r\n" );
        return false;
      }

      return ( true );
    }

    /// <summary>
    /// Runs every statement in m_SQLs inside one transaction on m_DB and skips blank entries. The
    /// first failure rolls back everything done so far and returns false; otherwise all statements
    /// are committed together.
    /// </summary>
    private bool SQLsAusfuehren()
    {
      // Transaktion starten
      m_DB.TransaktionBeginnen();

      // SQLs abarbeiten
      foreach ( string s in m_SQLs )
      {
        if ( !string.IsNullOrWhiteSpace( s ) )
        {
          if ( !m_DB.SQLAktion( s ) )
          {
            if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.FEHLER, string.Format( "      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", s ) );

            // Rollback
            m_DB.TransaktionAbbrechen();

            return false;
          }
          else
          {
            if ( m_fgDebug && m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.DEBUG, string.Format( "        \t  {0}", s ) );
          }
        }
      }

      // Commit
      m_DB.TransaktionBeenden();

      return true;
    }

    private bool SQLsSchreiben()
    {
      StreamWriter SqlStream = new StreamWriter( Path.Combine( Path.GetTempPath(), string.Format( "Checkliste_SQLs_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second ) ) );

      foreach ( string s in m_SQLs )
      {
        if ( !string.IsNullOrWhiteSpace( s ) )
        {
          SqlStream.WriteLine( s + ";" );
        }
      }

      SqlStream.Flush();
      SqlStream.Close();

      return true;
    }

    private bool SQLAusfuehren( string sql )
    {
      if ( string.IsNullOrWhiteSpace( sql ) ) return true;

      // Transaktion starten
      m_DB.TransaktionBeginnen();

      // SQL ausführen
      if ( !m_DB.SQLAktion( sql ) )
      {
        if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.FEHLER, string.Format( "      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql ) );

        // Rollback
        m_DB.TransaktionAbbrechen();

        return false;
      }

      // Commit
      m_DB.TransaktionBeenden();

      return true;
    }

    private bool SQLAusfuehren( string sql, SYVELIO.DB db )
    {
      // Transaktion starten
      db.TransaktionBeginnen();

      // SQL ausführen
      if ( !db.SQLAktion( sql ) )
      {
        if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.FEHLER, string.Format( "      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql ) );

        // Rollback
        db.TransaktionAbbrechen();

        return false;
      }

      // Commit
      db.TransaktionBeenden();

      return true;
    }

    private bool SQLsAusfuehren( List<string> sqls, SYVELIO.DB db )
    {
      // Transaktion starten
      db.TransaktionBeginnen();

      // SQLs abarbeiten
      foreach ( string s in sqls )
      {
        if ( !string.IsNullOrWhiteSpace( s ) )
        {
          if ( !db.SQLAktion( s ) )
          {
            if ( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.FEHLER, string.Format( "      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", s ) );

            // Rollback
            db.TransaktionAbbrechen();

            return false;
          }
        }
      }

      // Commit
      db.TransaktionBeenden();

      return true;
    }

    /// <summary>
    /// Each connection is closed only if it was created, so this works after Init stopped part-way.
    /// The log is closed last.
    /// </summary>
    private void VerbindungenSchliessen()
    {
      if ( m_DB != null )
        m_DB.Schliessen();

      if ( m_DBTemp != null )
        m_DBTemp.Schliessen();

      if ( m_DBPara != null )
        m_DBPara.Schliessen();

      if ( m_Log != null )
        m_Log.Schliessen();
    }

    /// <summary>
    /// Closes the log first so the file is complete before Notepad reads it. The window opens only
    /// when a failure set m_fgZeigeLog, and m_fgLogAngezeigt keeps it to once per instance.
    /// </summary>
    private void OeffneLog()
    {
      if ( m_Log != null )
      {
        m_Log.Schliessen();

        if ( m_fgZeigeLog && !m_fgLogAngezeigt )
        {
          m_fgLogAngezeigt = true;

          // Notepad receives the log's own path, which is the temp-folder file named in the
          // constructor.
          System.Diagnostics.Process.Start( "notepad.exe", m_Log.m_LogDateiPfad );
        }
      }
    }
  }
}
