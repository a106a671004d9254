/*
 * Prepares one import run in a fixed order of steps. First it connects EinDBPara to an Access
 * database beside the executing assembly. Then, on EinDB inside a transaction, it runs SQL scripts
 * looked up by key through GibParSQL, which drop and recreate the temporary import tables. Next it
 * counts the records in the import source into the m_n… counter fields; the source is either one
 * CSV file, whose name picks the category, or the sheets of an Excel workbook. Init stops if all
 * counters add up to zero, and otherwise builds parameterized insert commands in the m_Cmd…
 * fields, which get their parameter values only when they are executed.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlTypes;
using System.IO;
using System.Linq;
using SYVELIO;

namespace MoRE
{
  public partial class DatenImport : IDisposable
  {
    /// <summary>
    /// Returns true only after every step has succeeded. Each failing step returns false at once,
    /// so later steps are skipped and the commands of later regions are not built by this call.
    /// Most failures write a message to AusStatus. An unrecognized CSV file name is reported in a
    /// message box instead, and a false result from GibParSQL or from the CSV count returns without
    /// Init writing AusStatus itself.
    /// </summary>
    private bool Init ()
    {
      // An instance that is already set is kept; otherwise a new one is created. It must exist
      // before anything else runs, because every user-facing text and every expected file, sheet
      // and column name below goes through EinDol.Ueb.
      if ( EinDol == null )
        EinDol = new SYVELIO.Dolmetscher();

      #region Verbinde mit Import-DB

      string dbfile;
      // The database file has the folder and base name of the executing assembly, with the
      // extension replaced by .mdb. For example, an assembly MoRE.dll leads to MoRE.mdb in the
      // same folder. The file is expected to exist there; Init does not create it.
      dbfile = Path.Combine( Path.GetDirectoryName( System.Reflection.Assembly.GetExecutingAssembly().Location ), Path.GetFileNameWithoutExtension( System.Reflection.Assembly.GetExecutingAssembly().Location ) + ".mdb" );
      string provider = "Provider=Microsoft.Jet.OLEDB.4.0";
      // GibJetOleDbProvider returns the provider clause through its out parameter, so the clause
      // used below always comes from this call. The same call is repeated for the Excel
      // connection.
      SYVELIO.OleDbDienste.GibJetOleDbProvider( out provider );
      // The connection string is the provider clause, no persisted security information, the .mdb
      // path as data source, and the Jet default user admin. The {0} and {1} slots take the
      // provider and the file path, in that order.
      string ssql = string.Format( "{0};Persist Security Info=False;Data Source={1};User Id=admin", provider, dbfile );
      // The first argument names the ADO.NET provider used for the connection. A false result
      // means the file could not be opened, and Init stops before it runs anything on EinDB.
      if ( ! EinDBPara.Verbinden( "System.Data.OleDb", ssql ) )
      {
        // The template is translated before it is formatted, so every translation must keep the
        // {0} placeholder that receives the file path.
        AusStatus = string.Format( EinDol.Ueb( EinKontext, "kann '{0}' nicht öffnen" ), dbfile );
        return false;
      }

      // Löschen der Import-Tabellen
      EinDB.TransaktionBeginnen();
      // The keys are looked up and executed strictly in list order. Every delete key comes before
      // every create key, so each temporary table is dropped and then built again from nothing.
      // The delete half and the create half name the same tables. A new temporary table therefore
      // needs one entry in each half, and its create entry must stay behind all the deletes.
      List<string> LstDBLoeschen = new List<string>();
      LstDBLoeschen.Add( "Datenimport > Temp-Tabelle löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Analysegebiete löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Punktquellen löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Abflussmessungen löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Abflusspegel löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Gütemessstellen löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Gütemessungen löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Knoten löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Basisgebiete löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Biologiemessstellen löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Gewässer löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Wasserkraftanlagen löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Querbauwerke löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Kanten löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Metadaten Modellkonstanten löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Metadaten Analysegebietsvariablen löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Metadaten zeitbezogene Analysegebietsvariablen löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Metadaten Punktquellenvariablen löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Metadaten zeitbezogene Punktquellenvariablen löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Metadaten Gewässerknotenvariablen löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Metadaten zeitbezogene Gewässerknotenvariablen löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Metadaten Gewässerkantenvariablen löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Metadaten zeitbezogene Gewässerkantenvariablen löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Gewässermessstellen löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Regenwasserbehandlungsanlagen löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Kläranlagen löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Probenahmestellen löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Proben löschen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Messdaten löschen" );
      // From this entry on, the keys create the temporary tables instead of deleting them. They
      // run only after every delete has succeeded, because any failed delete has already ended
      // Init.
      LstDBLoeschen.Add( "Datenimport > Temp-Tabelle erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Analysegebiete erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Punktquellen erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Abflusspegel erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Abflussmessungen erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Gütemessstellen erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Gütemessungen erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Knoten erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Basisgebiete erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Biologiemessstellen erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Gewässer erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Wasserkraftanlagen erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Querbauwerke erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Kanten erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Metadaten Modellkonstanten erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Metadaten Analysegebietsvariablen erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Metadaten zeitbezogene Analysegebietsvariablen erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Metadaten Punktquellenvariablen erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Metadaten zeitbezogene Punktquellenvariablen erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Metadaten Gewässerknotenvariablen erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Metadaten zeitbezogene Gewässerknotenvariablen erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Metadaten Gewässerkantenvariablen erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Metadaten zeitbezogene Gewässerkantenvariablen erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Gewässermessstellen erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Regenwasserbehandlungsanlagen erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Kläranlagen erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Probenahmestellen erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Proben erzeugen" );
      LstDBLoeschen.Add( "Datenimport > Temp-Messdaten erzeugen" );
      // sql is reused for several jobs in turn. It first receives each script text from GibParSQL,
      // then holds the Excel count template, and finally holds the text of each insert command
      // before that text is copied into CommandText.
      string sql = string.Empty;
      foreach ( string dbLoeschen in LstDBLoeschen )
      {
        // GibParSQL writes the script for the key into sql through the ref parameter. A false
        // result ends Init with false, so the remaining scripts never run. Init itself neither
        // commits nor rolls back the transaction begun above.
        if ( !GibParSQL( dbLoeschen, ref sql ) )
          return false;
        // SQLAktion runs the script on EinDB inside the transaction. On failure the database
        // layer's own status text is copied into AusStatus, so the caller sees the message from
        // that layer rather than a generic one.
        if ( !EinDB.SQLAktion( sql ) )
        {
          // The status is copied rather than written fresh because EinDB already holds the details
          // of the failed statement.
          AusStatus = EinDB.AusStatus;
          return false;
        }
      }
      // This script is only fetched and stored in m_ParSQLAnalyseTempTabelle. Init does not run
      // it. A missing key stops Init just like a missing delete or create script.
      if ( ! GibParSQL( "Datenimport > Temp-Tabellen analysieren", ref m_ParSQLAnalyseTempTabelle ) )
        return false;

      #endregion

      #region Import-Quelle

      // Two kinds of source are handled. A CSV file holds exactly one category, chosen by its file
      // name. An Excel workbook may hold any number of categories, one per sheet.
      if ( _istCsvImport )
      {
        // A return of -1 marks a failed count and ends Init; GibAnzahlDatensaetzeInCsv is relied
        // on for any status text. Zero is accepted here and only matters for the total check
        // further down.
        int AnzahlZeilen = GibAnzahlDatensaetzeInCsv( _importDatei, false );
        if ( AnzahlZeilen == -1 )
          return false;

        // These translated names are used only to list the accepted file names in the error
        // message. The if chain below repeats the same names and does the actual matching, so a
        // new category has to be added in both places to be accepted and shown.
        var lstCSVNamen = new List<string> { EinDol.Ueb( EinKontext, "Abflussmessungen" ), EinDol.Ueb( EinKontext, "Abflusspegel" ), EinDol.Ueb( EinKontext, "Analysegebiete" ), EinDol.Ueb( EinKontext, "Analysegebiets-Variablen" ), EinDol.Ueb( EinKontext, "Basisgebiete" ), EinDol.Ueb( EinKontext, "Biologiemessstellen" ), EinDol.Ueb( EinKontext, "Gewässer" ), EinDol.Ueb( EinKontext, "Gewässerknoten" ), EinDol.Ueb( EinKontext, "Gewässerknoten-Variablen" ), EinDol.Ueb( EinKontext, "Gewässersegmente" ), EinDol.Ueb( EinKontext, "Gewässersegment-Variablen" ), EinDol.Ueb( EinKontext, "Gütemessstellen" ), EinDol.Ueb( EinKontext, "Gütemessungen" ), EinDol.Ueb( EinKontext, "Meta Modellkonstanten" ), EinDol.Ueb( EinKontext, "Meta Analysegebiets-Variablen" ), EinDol.Ueb( EinKontext, "Meta Punktquellen-Variablen" ), EinDol.Ueb( EinKontext, "Meta zeitbezogene AU-Variablen" ), EinDol.Ueb( EinKontext, "Meta zeitbezogene PS-Variablen" ), EinDol.Ueb( EinKontext, "Meta Gewässersegment-Variablen" ), EinDol.Ueb( EinKontext, "Meta zeitbezogene GS-Variablen" ), EinDol.Ueb( EinKontext, "Meta Gewässerknoten-Variablen" ), EinDol.Ueb( EinKontext, "Meta zeitbezogene GK-Variablen" ), EinDol.Ueb( EinKontext, "Modellkonstanten" ), EinDol.Ueb( EinKontext, "Punktquellen" ), EinDol.Ueb( EinKontext, "Punktquellen-Variablen" ), EinDol.Ueb( EinKontext, "Querbauwerke" ), EinDol.Ueb( EinKontext, "Wasserkraftanlagen" ), EinDol.Ueb( EinKontext, "zeitbezogene AU-Variablen" ), EinDol.Ueb( EinKontext, "zeitbezogene GK-Variablen" ), EinDol.Ueb( EinKontext, "zeitbezogene GS-Variablen" ), EinDol.Ueb( EinKontext, "zeitbezogene PS-Variablen" ), EinDol.Ueb( EinKontext, "Messdaten Gewässermessstellen" ), EinDol.Ueb( EinKontext, "Messdaten Kläranlagen" ), EinDol.Ueb( EinKontext, "Messdaten Regenwasserbehandlungsanlagen" ), EinDol.Ueb( EinKontext, "Messdaten Probenahmestellen" ), EinDol.Ueb( EinKontext, "Messdaten Proben" ), EinDol.Ueb( EinKontext, "Messdaten Messdaten" ) };
        // Only the base name, without folder or extension, is compared. The extension is therefore
        // not checked here: a file ending in .csv or in .txt with the same base name is treated
        // the same way.
        string s = System.IO.Path.GetFileNameWithoutExtension( _importDatei );
        // Exactly one counter receives the CSV count, matched by exact, case-sensitive comparison
        // with the translated name. For example, a file Punktquellen-Variablen.csv with 250
        // counted records sets m_nPunktbezogen to 250 and leaves all other counters untouched. The
        // counter names do not always echo the category: Gewässersegmente fills
        // m_nKantenDefinition, and Analysegebiets-Variablen fills m_nRaumbezogen.
        if ( s == EinDol.Ueb( EinKontext, "Abflussmessungen" ) )
          m_nAbflussmessungen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Abflusspegel" ) )
          m_nAbflusspegel = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Analysegebiete" ) )
          m_nAnalysegebiete = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Analysegebiets-Variablen" ) )
          m_nRaumbezogen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Basisgebiete" ) )
          m_nBasisgebiete = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Biologiemessstellen" ) )
          m_nBiologiemessstellen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Gewässer" ) )
          m_nGewaesser = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Gewässerknoten" ) )
          m_nKnotenDefinition = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Gewässerknoten-Variablen" ) )
          m_nKnotenbezogen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Gewässersegmente" ) )
          m_nKantenDefinition = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Gewässersegment-Variablen" ) )
          m_nKantenbezogen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Gütemessstellen" ) )
          m_nGuetemessstellen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Gütemessungen" ) )
          m_nGuetemessungen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Meta Modellkonstanten" ) )
          m_nMetadatenModellkonstanten = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Meta Analysegebiets-Variablen" ) )
          m_nMetadatenRaumbezogeneVariablen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Meta Punktquellen-Variablen" ) )
          m_nMetadatenPunktbezogeneVariablen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Meta zeitbezogene AU-Variablen" ) )
          m_nMetadatenRaumZeitbezogeneVariablen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Meta zeitbezogene PS-Variablen" ) )
          m_nMetadatenPunktZeitbezogeneVariablen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Meta Gewässersegment-Variablen" ) )
          m_nMetadatenGewaesserkantenVariablen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Meta zeitbezogene GS-Variablen" ) )
          m_nMetadatenZeitbezogeneGewaesserkantenVariablen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Meta Gewässerknoten-Variablen" ) )
          m_nMetadatenGewaesserknotenVariablen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Meta zeitbezogene GK-Variablen" ) )
          m_nMetadatenZeitbezogeneGewaesserknotenVariablen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Modellkonstanten" ) )
          m_nModellkonstanten = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Punktquellen" ) )
          m_nPunktquellen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Punktquellen-Variablen" ) )
          m_nPunktbezogen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Querbauwerke" ) )
          m_nQuerbauwerke = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Wasserkraftanlagen" ) )
          m_nWasserkraftanlagen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "zeitbezogene AU-Variablen" ) )
          m_nRaumZeitbezogen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "zeitbezogene GK-Variablen" ) )
          m_nKnotenZeitbezogen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "zeitbezogene GS-Variablen" ) )
          m_nKantenZeitbezogen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "zeitbezogene PS-Variablen" ) )
          m_nPunktZeitbezogen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Messdaten Gewässermessstellen" ) )
          m_nMessdatenGewaessermessstellen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Messdaten Kläranlagen" ) )
          m_nMessdatenKlaeranlagen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Messdaten Regenwasserbehandlungsanlagen" ) )
          m_nMessdatenRegenwasserbehandlungsanlagen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Messdaten Probenahmestellen" ) )
          m_nMessdatenProbenahmestellen = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Messdaten Proben" ) )
          m_nMessdatenProben = AnzahlZeilen;
        else if ( s == EinDol.Ueb( EinKontext, "Messdaten Messdaten" ) )
          m_nMessdatenMessdaten = AnzahlZeilen;
        else
        {
          // The message puts each accepted name on its own line, prefixed with a dash and followed
          // by .csv. Unlike the other failures, it is shown in a window and AusStatus is left
          // unchanged. This Ueb call passes no EinKontext.
          SYVELIO.MeldungsFenster.Zeigen( EinDol.Ueb( "Bitte überprüfen Sie, dass die Importdatei einen der folgenden Namen hat:\n  - " ) + string.Join( Environment.NewLine + "  - ", lstCSVNamen.Select( e => e + ".csv" ) ) );
          return false;
        }
      }
      else
      {
        // Verbindung zur Datendatei
        provider = "Provider=Microsoft.Jet.OLEDB.4.0";
        // The provider clause is fetched again here, and ssql is rebuilt below. Both variables
        // still hold the values used for the .mdb connection.
        OleDbDienste.GibJetOleDbProvider( out provider );
        // The extension comparison is exact, so only lower-case .xls and .xlsx are accepted. .xls
        // is opened in Excel 8.0 format and .xlsx in Excel 12.0 Xml format. In both cases HDR=YES
        // makes the first sheet row supply the column names, and IMEX=1 makes the driver read
        // mixed-type columns as text.
        if ( Path.GetExtension( _importDatei ) == ".xls" )
          ssql = string.Format( "{0};Extended Properties=\"Excel 8.0;HDR=YES;IMEX=1\";Persist Security Info=False;Data Source={1};User Id=admin", provider, _importDatei );
        else if ( Path.GetExtension( _importDatei ) == ".xlsx" )
          ssql = string.Format( "{0};Extended Properties=\"Excel 12.0 Xml;HDR=YES;IMEX=1\";Persist Security Info=False;Data Source={1}", provider, _importDatei );
        else
        {
          // Any other extension, upper-case .XLS or .XLSX included, ends Init with a message that
          // names the rejected extension.
          AusStatus = string.Format( EinDol.Ueb( EinKontext, "kann Dateien mit Erweiterung '{0}' nicht importieren" ), Path.GetExtension( _importDatei ) );
          return false;
        }
        // The workbook is opened through EinDBExcel, a connection separate from EinDB, where the
        // temporary tables and the prepared commands live.
        if ( !EinDBExcel.Verbinden( "System.Data.OleDb", ssql ) )
        {
          // This failure message uses the same translated template as the .mdb case, filled with
          // the workbook path.
          AusStatus = string.Format( EinDol.Ueb( EinKontext, "kann '{0}' nicht öffnen" ), _importDatei );
          return false;
        }

        // Tabellen abfragen
        OleDbConnection myOleDbConnection = (OleDbConnection)EinDBExcel.Verbindung;
        // The restriction array filters the fourth schema column, TABLE_TYPE, to TABLE, which
        // lists the workbook's sheets as tables. The first three restrictions are null and so do
        // not filter.
        System.Data.DataTable myDataTable = myOleDbConnection.GetOleDbSchemaTable( System.Data.OleDb.OleDbSchemaGuid.Tables,
                new Object[] { null, null, null, "TABLE" } );
        // LstTab collects the sheet names as the driver reports them, minus single quotes. The
        // driver quotes names that contain spaces; for example 'Meta Modellkonstanten$' becomes
        // Meta Modellkonstanten$. The trailing $ that marks a whole sheet is kept, because the
        // count query needs it.
        List<string> LstTab = new List<string>();
        foreach ( System.Data.DataRow r in myDataTable.Rows )
          LstTab.Add( r[ "TABLE_NAME" ].ToString().Replace( "'", "" ) );

        // Anzahlen an Datensätzen
        sql =
  @"
SELECT 
  COUNT(*) AS anzahl 
FROM 
  `{0}` 
WHERE 
  `{1}` IS NOT NULL ";
        // Each sheet is counted with the template above. {0} is the sheet name inside backticks
        // and {1} is the key column of its category. Only rows whose key is not null are counted,
        // so blank rows below the data do not raise the number. For example, sheet Gewässer$
        // becomes SELECT COUNT(*) AS anzahl FROM `Gewässer$` WHERE `ID Gewässer` IS NOT NULL.
        foreach ( string name in LstTab )
        {
          // ret starts at 0, so a sheet that matches no category changes no counter and does not
          // trip the -1 check below. Such sheets are passed over without notice.
          int ret = 0;
          // name2 is the bare name used for matching, with quotes and every $ removed, while name
          // keeps the $ for the query. For example, Modellkonstanten$ gives the name2
          // Modellkonstanten.
          string name2 = name.Replace( "'", "" ).Replace( "$", "" );
          // Each branch pairs a translated sheet name with the translated key column whose
          // non-null rows are counted, and with the counter that receives the count. With HDR=YES
          // that key column has to appear under exactly this header in the sheet's first row.
          if ( name2 == EinDol.Ueb( EinKontext, "Modellkonstanten" ) )
          {
            // Model constants are counted by their Variable column. The variable sheets for
            // analysis areas and point sources, including their time-related forms, use the same
            // column.
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "Variable" ) ) );
            m_nModellkonstanten = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Analysegebiete" ) )
          {
            // Analysis areas are counted by FlächenId. The value becomes m_nAnalysegebiete, which
            // the total check below includes like every other counter.
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "FlächenId" ) ) );
            m_nAnalysegebiete = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Analysegebiets-Variablen" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "Variable" ) ) );
            m_nRaumbezogen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "zeitbezogene AU-Variablen" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "Variable" ) ) );
            m_nRaumZeitbezogen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Punktquellen" ) )
          {
            // Point sources use ID Punktquelle as their key. Their staging insert further down
            // builds its parameters from a column list instead of one by one.
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "ID Punktquelle" ) ) );
            m_nPunktquellen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Punktquellen-Variablen" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "Variable" ) ) );
            m_nPunktbezogen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "zeitbezogene PS-Variablen" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "Variable" ) ) );
            m_nPunktZeitbezogen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Abflusspegel" ) )
          {
            // The gauge sheet and the discharge-measurement sheet below are both counted by Id
            // Abflusspegel. This matches the id and id_abflusspegel columns of their staging
            // inserts.
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "Id Abflusspegel" ) ) );
            m_nAbflusspegel = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Abflussmessungen" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "Id Abflusspegel" ) ) );
            m_nAbflussmessungen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Gütemessstellen" ) )
          {
            // Quality stations and quality measurements share the LAWA-Nummer key. It matches
            // lawa_nr and lawa_nr_guetemessstelle in the two staging inserts.
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "LAWA-Nummer" ) ) );
            m_nGuetemessstellen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Gütemessungen" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "LAWA-Nummer" ) ) );
            m_nGuetemessungen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Gewässerknoten" ) )
          {
            // Node definitions, node variables and time-related node variables are all counted by
            // ID Knoten.
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "ID Knoten" ) ) );
            m_nKnotenDefinition = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Basisgebiete" ) )
          {
            // Base areas are counted by Flussgebietskennzahl, the column that feeds fgkz in the
            // base-area staging insert.
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "Flussgebietskennzahl" ) ) );
            m_nBasisgebiete = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Biologiemessstellen" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "ID Messstelle" ) ) );
            m_nBiologiemessstellen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Gewässer" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "ID Gewässer" ) ) );
            m_nGewaesser = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Wasserkraftanlagen" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "ID Wasserkraftanlage" ) ) );
            m_nWasserkraftanlagen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Querbauwerke" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "ID Querbauwerk" ) ) );
            m_nQuerbauwerke = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Gewässersegmente" ) )
          {
            // Segment definitions and both kinds of segment variables are counted by ID
            // Gewässersegment. Their counters use the Kanten names, for example
            // m_nKantenDefinition.
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "ID Gewässersegment" ) ) );
            m_nKantenDefinition = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Gewässerknoten-Variablen" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "ID Knoten" ) ) );
            m_nKnotenbezogen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Gewässersegment-Variablen" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "ID Gewässersegment" ) ) );
            m_nKantenbezogen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "zeitbezogene GK-Variablen" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "ID Knoten" ) ) );
            m_nKnotenZeitbezogen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "zeitbezogene GS-Variablen" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "ID Gewässersegment" ) ) );
            m_nKantenZeitbezogen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Meta Modellkonstanten" ) )
          {
            // Every Meta sheet is counted by its Name column. Name is also the first column of
            // each metadata staging insert.
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "Name" ) ) );
            m_nMetadatenModellkonstanten = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Meta Analysegebiets-Variablen" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "Name" ) ) );
            m_nMetadatenRaumbezogeneVariablen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Meta zeitbezogene AU-Variablen" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "Name" ) ) );
            m_nMetadatenRaumZeitbezogeneVariablen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Meta Punktquellen-Variablen" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "Name" ) ) );
            m_nMetadatenPunktbezogeneVariablen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Meta zeitbezogene PS-Variablen" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "Name" ) ) );
            m_nMetadatenPunktZeitbezogeneVariablen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Meta Gewässerknoten-Variablen" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "Name" ) ) );
            m_nMetadatenGewaesserknotenVariablen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Meta zeitbezogene GK-Variablen" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "Name" ) ) );
            m_nMetadatenZeitbezogeneGewaesserknotenVariablen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Meta Gewässersegment-Variablen" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "Name" ) ) );
            m_nMetadatenGewaesserkantenVariablen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Meta zeitbezogene GS-Variablen" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "Name" ) ) );
            m_nMetadatenZeitbezogeneGewaesserkantenVariablen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Gewässermessstellen" ) )
          {
            // The measurement-data sheets are matched here by bare names such as Kläranlagen. The
            // CSV branch expects the prefixed form, such as Messdaten Kläranlagen, as the file
            // name. The first five of these sheets are counted by Id.
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "Id" ) ) );
            m_nMessdatenGewaessermessstellen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Kläranlagen" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "Id" ) ) );
            m_nMessdatenKlaeranlagen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Regenwasserbehandlungsanlagen" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "Id" ) ) );
            m_nMessdatenRegenwasserbehandlungsanlagen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Probenahmestellen" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "Id" ) ) );
            m_nMessdatenProbenahmestellen = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Proben" ) )
          {
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "Id" ) ) );
            m_nMessdatenProben = ret;
          }
          else if ( name2 == EinDol.Ueb( EinKontext, "Messdaten" ) )
          {
            // Messdaten rows are counted by Id Probe, which matches id_probe, the first column of
            // the measurement-value staging insert.
            ret = GibAnzahlDatensaetzeInTabellenblatt( string.Format( sql, name, EinDol.Ueb( EinKontext, "Id Probe" ) ) );
            m_nMessdatenMessdaten = ret;
          }
          // -1 means the count query failed. The Excel connection's status text is copied and Init
          // stops, so later sheets are not counted.
          if ( ret == -1 )
          {
            AusStatus = EinDBExcel.AusStatus;
            return false;
          }
        }
      }
      // Any single category with at least one record is enough to continue. In CSV mode this
      // method sets only the one matched counter; in Excel mode it sets the counter of every
      // matched sheet. If the sum is zero, for example because every sheet name is unknown or
      // every key column is empty, the import is refused.
      if ( m_nModellkonstanten + m_nRaumbezogen + m_nRaumZeitbezogen + m_nPunktbezogen + m_nPunktZeitbezogen + m_nKantenbezogen + m_nKantenZeitbezogen + m_nKnotenbezogen + m_nKnotenZeitbezogen + m_nMetadatenModellkonstanten + m_nMetadatenRaumbezogeneVariablen + m_nMetadatenRaumZeitbezogeneVariablen + m_nMetadatenPunktbezogeneVariablen + m_nMetadatenPunktZeitbezogeneVariablen + m_nMetadatenGewaesserknotenVariablen + m_nMetadatenZeitbezogeneGewaesserknotenVariablen + m_nMetadatenGewaesserkantenVariablen + m_nMetadatenZeitbezogeneGewaesserkantenVariablen + m_nAnalysegebiete + m_nPunktquellen + m_nAbflusspegel + m_nGuetemessstellen + m_nAbflussmessungen + m_nGuetemessungen + m_nKnotenDefinition + m_nKantenDefinition + m_nBasisgebiete + m_nGewaesser + m_nBiologiemessstellen + m_nWasserkraftanlagen + m_nQuerbauwerke + m_nMessdatenGewaessermessstellen + m_nMessdatenKlaeranlagen + m_nMessdatenRegenwasserbehandlungsanlagen + m_nMessdatenProbenahmestellen + m_nMessdatenProben + m_nMessdatenMessdaten == 0 )
      {
        // This is the last check on the source. Everything after it only builds commands and
        // cannot fail on the input data.
        AusStatus = EinDol.Ueb( EinKontext, "Import-Datei enthält keine Daten" );
        return false;
      }

      #endregion

      // Zieldatenbank-Verbindungen erzeugen
      #region Insert-Temp
      sql = @"
INSERT INTO t_temp_datenimport
  ( id_var, id_variante, id_flaeche, jahr, wert, herkunft, datum )
VALUES
  ( :id_var, :id_variante, :id_flaeche, :jahr, :wert, :herkunft, :datum )";
      // The insert commands are created on EinDB's connection, where the temporary tables were
      // just recreated. Each parameter gets only a name here, with no value or type, so every
      // Value has to be set before the command runs. This command fills the generic staging table
      // with the variable, variant, area, year, value, origin and date of one row.
      m_CmdTemp = EinDB.Verbindung.CreateCommand();
      m_CmdTemp.CommandText = sql;
      // par is a single scratch variable reused for every parameter of every command below. Each
      // CreateParameter call returns a new object, so reusing the variable does not make commands
      // share parameters.
      DbParameter par;
      par = m_CmdTemp.CreateParameter();
      par.ParameterName = "id_var";
      m_CmdTemp.Parameters.Add( par );
      par = m_CmdTemp.CreateParameter();
      par.ParameterName = "id_variante";
      m_CmdTemp.Parameters.Add( par );
      par = m_CmdTemp.CreateParameter();
      par.ParameterName = "id_flaeche";
      m_CmdTemp.Parameters.Add( par );
      par = m_CmdTemp.CreateParameter();
      par.ParameterName = "jahr";
      m_CmdTemp.Parameters.Add( par );
      par = m_CmdTemp.CreateParameter();
      par.ParameterName = "wert";
      m_CmdTemp.Parameters.Add( par );
      par = m_CmdTemp.CreateParameter();
      par.ParameterName = "herkunft";
      m_CmdTemp.Parameters.Add( par );
      par = m_CmdTemp.CreateParameter();
      par.ParameterName = "datum";
      m_CmdTemp.Parameters.Add( par );

      #endregion

      #region Insert-Analysegebiete

      // The staging insert for analysis areas has 26 columns. Besides id and id_unterlieger, it
      // holds administrative and basin assignments, the HELCOM and ICPDR fields, work-area ids and
      // names, the code range fgkz_von to fgkz_bis, date and remarks.
      sql = @"
INSERT INTO t_temp_datenimport_flaechen 
  ( id, id_unterlieger, bezeichnung, id_split, flaeche, land, bundesland, meeresgebiet, flussgebietseinheit, flusssystem, name_zu_codierung, 
    koordinierungsraum, teileinzugsgebiet, helcom_bezugsraum, helcom_fzg, helcom_monitoring, icpdr_bezugsraum, id_teilbearbeitungsgebiet, 
    name_teilbearbeitungsgebiet, beschreibung_teilbearbeitungsgebiet, id_bearbeitungsgebiet, name_bearbeitungsgebiet, fgkz_von, fgkz_bis, datum, bemerkungen ) 
VALUES
  ( :id, :id_unterlieger, :bezeichnung, :id_split, :flaeche, :land, :bundesland, :meeresgebiet, :flussgebietseinheit, :flusssystem, :name_zu_codierung, 
    :koordinierungsraum, :teileinzugsgebiet, :helcom_bezugsraum, :helcom_fzg, :helcom_monitoring, :icpdr_bezugsraum, :id_teilbearbeitungsgebiet, 
    :name_teilbearbeitungsgebiet, :beschreibung_teilbearbeitungsgebiet, :id_bearbeitungsgebiet, :name_bearbeitungsgebiet, :fgkz_von, :fgkz_bis, :datum, :bemerkungen )";
      // The parameter names follow the placeholders one by one, in the same order. A column added
      // to the statement needs a matching parameter here under the same name.
      m_CmdTempAnalysegebiete = EinDB.Verbindung.CreateCommand();
      m_CmdTempAnalysegebiete.CommandText = sql;
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "id";
      m_CmdTempAnalysegebiete.Parameters.Add( par );
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "id_unterlieger";
      m_CmdTempAnalysegebiete.Parameters.Add( par );
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "bezeichnung";
      m_CmdTempAnalysegebiete.Parameters.Add( par );
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "id_split";
      m_CmdTempAnalysegebiete.Parameters.Add( par );
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "flaeche";
      m_CmdTempAnalysegebiete.Parameters.Add( par );
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "land";
      m_CmdTempAnalysegebiete.Parameters.Add( par );
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "bundesland";
      m_CmdTempAnalysegebiete.Parameters.Add( par );
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "meeresgebiet";
      m_CmdTempAnalysegebiete.Parameters.Add( par );
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "flussgebietseinheit";
      m_CmdTempAnalysegebiete.Parameters.Add( par );
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "flusssystem";
      m_CmdTempAnalysegebiete.Parameters.Add( par );
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "name_zu_codierung";
      m_CmdTempAnalysegebiete.Parameters.Add( par );
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "koordinierungsraum";
      m_CmdTempAnalysegebiete.Parameters.Add( par );
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "teileinzugsgebiet";
      m_CmdTempAnalysegebiete.Parameters.Add( par );
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "helcom_bezugsraum";
      m_CmdTempAnalysegebiete.Parameters.Add( par );
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "helcom_fzg";
      m_CmdTempAnalysegebiete.Parameters.Add( par );
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "helcom_monitoring";
      m_CmdTempAnalysegebiete.Parameters.Add( par );
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "icpdr_bezugsraum";
      m_CmdTempAnalysegebiete.Parameters.Add( par );
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "id_teilbearbeitungsgebiet";
      m_CmdTempAnalysegebiete.Parameters.Add( par );
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "name_teilbearbeitungsgebiet";
      m_CmdTempAnalysegebiete.Parameters.Add( par );
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "beschreibung_teilbearbeitungsgebiet";
      m_CmdTempAnalysegebiete.Parameters.Add( par );
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "id_bearbeitungsgebiet";
      m_CmdTempAnalysegebiete.Parameters.Add( par );
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "name_bearbeitungsgebiet";
      m_CmdTempAnalysegebiete.Parameters.Add( par );
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "fgkz_von";
      m_CmdTempAnalysegebiete.Parameters.Add( par );
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "fgkz_bis";
      m_CmdTempAnalysegebiete.Parameters.Add( par );
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "datum";
      m_CmdTempAnalysegebiete.Parameters.Add( par );
      par = m_CmdTempAnalysegebiete.CreateParameter();
      par.ParameterName = "bemerkungen";
      m_CmdTempAnalysegebiete.Parameters.Add( par );

      #endregion

      #region Insert-Pegel

      // The gauge staging insert has 32 columns. It links each gauge to an analysis area through
      // id_analysegebiet and to a network node through id_knoten, and also holds coordinates,
      // operator data, dates of commissioning and decommissioning, and usage flags.
      sql = @"
INSERT INTO t_temp_datenimport_abflusspegel
  ( id, kalibrierpegel_wasserbilanz, validierpegel_wasserbilanz, pegelname, gewaesser, 
    stromgebiet, id_analysegebiet, rechtswert, hochwert, koordinatensystem, land, 
    bundesland, kreis, gemeinde, pegelnullpunkt, flaeche_einzugsgebiet, flusskilometrierung, 
    lage_im_querschnitt, gewaesserbreite, pegelbetreiber, datenlieferant, messnetz_kategorie, 
    messstellen_nummer, pegel_nummer, gewaesser_kennnummer, inbetriebnahme, ausserbetriebnahme, 
    bemerkungen, verwendung, guete_bezugspegel, datenbezugsvereinbarung, id_knoten ) 
VALUES 
  ( :id, :kalibrierpegel_wasserbilanz, :validierpegel_wasserbilanz, :pegelname, :gewaesser, 
    :stromgebiet, :id_analysegebiet, :rechtswert, :hochwert, :koordinatensystem, :land, 
    :bundesland, :kreis, :gemeinde, :pegelnullpunkt, :flaeche_einzugsgebiet, :flusskilometrierung, 
    :lage_im_querschnitt, :gewaesserbreite, :pegelbetreiber, :datenlieferant, :messnetz_kategorie, 
    :messstellen_nummer, :pegel_nummer, :gewaesser_kennnummer, :inbetriebnahme, :ausserbetriebnahme, 
    :bemerkungen, :verwendung, :guete_bezugspegel, :datenbezugsvereinbarung, :id_knoten ) ";
      // The 32 parameters are added in the order of the placeholders, from id to id_knoten.
      m_CmdTempAbflusspegel = EinDB.Verbindung.CreateCommand();
      m_CmdTempAbflusspegel.CommandText = sql;
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "id";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "kalibrierpegel_wasserbilanz";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "validierpegel_wasserbilanz";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "pegelname";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "gewaesser";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "stromgebiet";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "id_analysegebiet";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "rechtswert";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "hochwert";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "koordinatensystem";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "land";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "bundesland";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "kreis";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "gemeinde";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "pegelnullpunkt";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "flaeche_einzugsgebiet";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "flusskilometrierung";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "lage_im_querschnitt";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "gewaesserbreite";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "pegelbetreiber";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "datenlieferant";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "messnetz_kategorie";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "messstellen_nummer";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "pegel_nummer";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "gewaesser_kennnummer";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "inbetriebnahme";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "ausserbetriebnahme";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "bemerkungen";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "verwendung";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "guete_bezugspegel";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "datenbezugsvereinbarung";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      par = m_CmdTempAbflusspegel.CreateParameter();
      par.ParameterName = "id_knoten";
      m_CmdTempAbflusspegel.Parameters.Add( par );
      #endregion

      #region Insert-Abflussmessungen

      // Discharge measurements refer to their gauge through id_abflusspegel, the same key that the
      // Excel sheet count uses. messung_verwenden is stored for each single measurement.
      sql = @"
INSERT INTO t_temp_datenimport_abflussmessungen
  ( id_abflusspegel, datum, abfluss, bemerkungen, messung_verwenden ) 
VALUES 
  ( :id_abflusspegel, :datum, :abfluss, :bemerkungen, :messung_verwenden ) ";
      // The five parameters cover the gauge id, date, discharge, remarks and the usage flag.
      m_CmdTempAbflussmessungen = EinDB.Verbindung.CreateCommand();
      m_CmdTempAbflussmessungen.CommandText = sql;
      par = m_CmdTempAbflussmessungen.CreateParameter();
      par.ParameterName = "id_abflusspegel";
      m_CmdTempAbflussmessungen.Parameters.Add( par );
      par = m_CmdTempAbflussmessungen.CreateParameter();
      par.ParameterName = "datum";
      m_CmdTempAbflussmessungen.Parameters.Add( par );
      par = m_CmdTempAbflussmessungen.CreateParameter();
      par.ParameterName = "abfluss";
      m_CmdTempAbflussmessungen.Parameters.Add( par );
      par = m_CmdTempAbflussmessungen.CreateParameter();
      par.ParameterName = "bemerkungen";
      m_CmdTempAbflussmessungen.Parameters.Add( par );
      par = m_CmdTempAbflussmessungen.CreateParameter();
      par.ParameterName = "messung_verwenden";
      m_CmdTempAbflussmessungen.Parameters.Add( par );

      #endregion

      #region Insert-Gütemessstellen

      // Quality stations are keyed by lawa_nr. Each can be attached to an analysis area together
      // with faktor_analysegebiet, and to a node through id_knoten, for 14 columns in all.
      sql = @"
INSERT INTO t_temp_datenimport_guetemessstellen 
  ( lawa_nr, lawa_messstelle, landesnummer, gewaessername, messstellenname, 
    flaeche_einzugsgebiet, rechtswert, hochwert, koordinatensystem, bemerkungen, 
    bemerkung_bezugsabflusspegel, id_analysegebiet, faktor_analysegebiet, id_knoten ) 
VALUES 
  ( :lawa_nr, :lawa_messstelle, :landesnummer, :gewaessername, :messstellenname, 
    :flaeche_einzugsgebiet, :rechtswert, :hochwert, :koordinatensystem, :bemerkungen, 
    :bemerkung_bezugsabflusspegel, :id_analysegebiet, :faktor_analysegebiet, :id_knoten ) ";
      // The parameter order mirrors the placeholders: first the identifiers, then location and
      // catchment data, then the links.
      m_CmdTempGuetemessstellen = EinDB.Verbindung.CreateCommand();
      m_CmdTempGuetemessstellen.CommandText = sql;
      par = m_CmdTempGuetemessstellen.CreateParameter();
      par.ParameterName = "lawa_nr";
      m_CmdTempGuetemessstellen.Parameters.Add( par );
      par = m_CmdTempGuetemessstellen.CreateParameter();
      par.ParameterName = "lawa_messstelle";
      m_CmdTempGuetemessstellen.Parameters.Add( par );
      par = m_CmdTempGuetemessstellen.CreateParameter();
      par.ParameterName = "landesnummer";
      m_CmdTempGuetemessstellen.Parameters.Add( par );
      par = m_CmdTempGuetemessstellen.CreateParameter();
      par.ParameterName = "gewaessername";
      m_CmdTempGuetemessstellen.Parameters.Add( par );
      par = m_CmdTempGuetemessstellen.CreateParameter();
      par.ParameterName = "messstellenname";
      m_CmdTempGuetemessstellen.Parameters.Add( par );
      par = m_CmdTempGuetemessstellen.CreateParameter();
      par.ParameterName = "flaeche_einzugsgebiet";
      m_CmdTempGuetemessstellen.Parameters.Add( par );
      par = m_CmdTempGuetemessstellen.CreateParameter();
      par.ParameterName = "rechtswert";
      m_CmdTempGuetemessstellen.Parameters.Add( par );
      par = m_CmdTempGuetemessstellen.CreateParameter();
      par.ParameterName = "hochwert";
      m_CmdTempGuetemessstellen.Parameters.Add( par );
      par = m_CmdTempGuetemessstellen.CreateParameter();
      par.ParameterName = "koordinatensystem";
      m_CmdTempGuetemessstellen.Parameters.Add( par );
      par = m_CmdTempGuetemessstellen.CreateParameter();
      par.ParameterName = "bemerkungen";
      m_CmdTempGuetemessstellen.Parameters.Add( par );
      par = m_CmdTempGuetemessstellen.CreateParameter();
      par.ParameterName = "bemerkung_bezugsabflusspegel";
      m_CmdTempGuetemessstellen.Parameters.Add( par );
      par = m_CmdTempGuetemessstellen.CreateParameter();
      par.ParameterName = "id_analysegebiet";
      m_CmdTempGuetemessstellen.Parameters.Add( par );
      par = m_CmdTempGuetemessstellen.CreateParameter();
      par.ParameterName = "faktor_analysegebiet";
      m_CmdTempGuetemessstellen.Parameters.Add( par );
      par = m_CmdTempGuetemessstellen.CreateParameter();
      par.ParameterName = "id_knoten";
      m_CmdTempGuetemessstellen.Parameters.Add( par );

      #endregion

      #region Insert-Gütemessungen

      // Quality measurements refer to their station through lawa_nr_guetemessstelle. For each
      // value they store the substance, date, sample kinds, bestimmungsgrenze with bezug_bg, unit,
      // mischprobendauer and a usage flag.
      sql = @"
INSERT INTO t_temp_datenimport_guetemessungen 
  ( lawa_nr_guetemessstelle, stoff, datum, messwert, probenart, 
    beprobungsart, bestimmungsgrenze, bezug_bg, einheit, mischprobendauer, messung_verwenden ) 
VALUES 
  ( :lawa_nr_guetemessstelle, :stoff, :datum, :messwert, :probenart, 
    :beprobungsart, :bestimmungsgrenze, :bezug_bg, :einheit, :mischprobendauer, :messung_verwenden ) ";
      // Eleven parameters are added, one for each column of the statement.
      m_CmdTempGuetemessungen = EinDB.Verbindung.CreateCommand();
      m_CmdTempGuetemessungen.CommandText = sql;
      par = m_CmdTempGuetemessungen.CreateParameter();
      par.ParameterName = "lawa_nr_guetemessstelle";
      m_CmdTempGuetemessungen.Parameters.Add( par );
      par = m_CmdTempGuetemessungen.CreateParameter();
      par.ParameterName = "stoff";
      m_CmdTempGuetemessungen.Parameters.Add( par );
      par = m_CmdTempGuetemessungen.CreateParameter();
      par.ParameterName = "datum";
      m_CmdTempGuetemessungen.Parameters.Add( par );
      par = m_CmdTempGuetemessungen.CreateParameter();
      par.ParameterName = "messwert";
      m_CmdTempGuetemessungen.Parameters.Add( par );
      par = m_CmdTempGuetemessungen.CreateParameter();
      par.ParameterName = "probenart";
      m_CmdTempGuetemessungen.Parameters.Add( par );
      par = m_CmdTempGuetemessungen.CreateParameter();
      par.ParameterName = "beprobungsart";
      m_CmdTempGuetemessungen.Parameters.Add( par );
      par = m_CmdTempGuetemessungen.CreateParameter();
      par.ParameterName = "bestimmungsgrenze";
      m_CmdTempGuetemessungen.Parameters.Add( par );
      par = m_CmdTempGuetemessungen.CreateParameter();
      par.ParameterName = "bezug_bg";
      m_CmdTempGuetemessungen.Parameters.Add( par );
      par = m_CmdTempGuetemessungen.CreateParameter();
      par.ParameterName = "einheit";
      m_CmdTempGuetemessungen.Parameters.Add( par );
      par = m_CmdTempGuetemessungen.CreateParameter();
      par.ParameterName = "mischprobendauer";
      m_CmdTempGuetemessungen.Parameters.Add( par );
      par = m_CmdTempGuetemessungen.CreateParameter();
      par.ParameterName = "messung_verwenden";
      m_CmdTempGuetemessungen.Parameters.Add( par );

      #endregion

      #region Insert-KKM-Kanten

      // Segment rows name two end nodes, id_knoten_oberlieger and id_knoten_unterlieger, together
      // with a water body, a base area and an analysis area. They also hold length, kilometre
      // range, type and aus_oder_ueberleitung.
      sql = @"
INSERT INTO t_temp_datenimport_kkm_kanten 
  ( id, laenge, km_von, km_bis, art, aus_oder_ueberleitung, 
    id_knoten_oberlieger, id_knoten_unterlieger, id_gewaesser, 
    id_basisgebiet, id_analysegebiet ) 
VALUES 
  ( :id, :laenge, :km_von, :km_bis, :art, :aus_oder_ueberleitung, 
    :id_knoten_oberlieger, :id_knoten_unterlieger, :id_gewaesser, 
    :id_basisgebiet, :id_analysegebiet ) ";
      // The command goes into m_CmdTempKKMKanten, next to the node command built in the following
      // region.
      m_CmdTempKKMKanten = EinDB.Verbindung.CreateCommand();
      m_CmdTempKKMKanten.CommandText = sql;
      par = m_CmdTempKKMKanten.CreateParameter();
      par.ParameterName = "id";
      m_CmdTempKKMKanten.Parameters.Add( par );
      par = m_CmdTempKKMKanten.CreateParameter();
      par.ParameterName = "laenge";
      m_CmdTempKKMKanten.Parameters.Add( par );
      par = m_CmdTempKKMKanten.CreateParameter();
      par.ParameterName = "km_von";
      m_CmdTempKKMKanten.Parameters.Add( par );
      par = m_CmdTempKKMKanten.CreateParameter();
      par.ParameterName = "km_bis";
      m_CmdTempKKMKanten.Parameters.Add( par );
      par = m_CmdTempKKMKanten.CreateParameter();
      par.ParameterName = "art";
      m_CmdTempKKMKanten.Parameters.Add( par );
      par = m_CmdTempKKMKanten.CreateParameter();
      par.ParameterName = "aus_oder_ueberleitung";
      m_CmdTempKKMKanten.Parameters.Add( par );
      par = m_CmdTempKKMKanten.CreateParameter();
      par.ParameterName = "id_knoten_oberlieger";
      m_CmdTempKKMKanten.Parameters.Add( par );
      par = m_CmdTempKKMKanten.CreateParameter();
      par.ParameterName = "id_knoten_unterlieger";
      m_CmdTempKKMKanten.Parameters.Add( par );
      par = m_CmdTempKKMKanten.CreateParameter();
      par.ParameterName = "id_gewaesser";
      m_CmdTempKKMKanten.Parameters.Add( par );
      par = m_CmdTempKKMKanten.CreateParameter();
      par.ParameterName = "id_basisgebiet";
      m_CmdTempKKMKanten.Parameters.Add( par );
      par = m_CmdTempKKMKanten.CreateParameter();
      par.ParameterName = "id_analysegebiet";
      m_CmdTempKKMKanten.Parameters.Add( par );

      #endregion

      #region Insert-KKM-Knoten

      // Node rows carry coordinates, height and coordinate system. They also hold optional links
      // to a quality station, a gauge, a biology station and a hydropower plant.
      sql = @"
INSERT INTO t_temp_datenimport_kkm_knoten 
  ( id, rechts, hoch, hoehe, koordinatensystem, id_guetemessstelle, 
    id_pegel, id_biologiemessstelle, id_wasserkraftanlage ) 
VALUES 
  ( :id, :rechts, :hoch, :hoehe, :koordinatensystem, :id_guetemessstelle, 
    :id_pegel, :id_biologiemessstelle, :id_wasserkraftanlage ) ";
      // Nine parameters are added, one for each column named in the statement.
      m_CmdTempKKMKnoten = EinDB.Verbindung.CreateCommand();
      m_CmdTempKKMKnoten.CommandText = sql;
      par = m_CmdTempKKMKnoten.CreateParameter();
      par.ParameterName = "id";
      m_CmdTempKKMKnoten.Parameters.Add( par );
      par = m_CmdTempKKMKnoten.CreateParameter();
      par.ParameterName = "rechts";
      m_CmdTempKKMKnoten.Parameters.Add( par );
      par = m_CmdTempKKMKnoten.CreateParameter();
      par.ParameterName = "hoch";
      m_CmdTempKKMKnoten.Parameters.Add( par );
      par = m_CmdTempKKMKnoten.CreateParameter();
      par.ParameterName = "hoehe";
      m_CmdTempKKMKnoten.Parameters.Add( par );
      par = m_CmdTempKKMKnoten.CreateParameter();
      par.ParameterName = "koordinatensystem";
      m_CmdTempKKMKnoten.Parameters.Add( par );
      par = m_CmdTempKKMKnoten.CreateParameter();
      par.ParameterName = "id_biologiemessstelle";
      m_CmdTempKKMKnoten.Parameters.Add( par );
      par = m_CmdTempKKMKnoten.CreateParameter();
      par.ParameterName = "id_guetemessstelle";
      m_CmdTempKKMKnoten.Parameters.Add( par );
      par = m_CmdTempKKMKnoten.CreateParameter();
      par.ParameterName = "id_pegel";
      m_CmdTempKKMKnoten.Parameters.Add( par );
      par = m_CmdTempKKMKnoten.CreateParameter();
      par.ParameterName = "id_wasserkraftanlage";
      m_CmdTempKKMKnoten.Parameters.Add( par );

      #endregion

      #region Insert-KKM-Basisgebiete

      // Base areas have five columns: id, fgkz, name, typ and flaeche. fgkz is the value counted
      // by the Flussgebietskennzahl key in Excel.
      sql = @"
INSERT INTO t_temp_datenimport_kkm_basisgebiete 
  (id, fgkz, name, typ, flaeche) 
VALUES 
  (:id, :fgkz, :name, :typ, :flaeche) ";
      // Five parameters are added, in the same order as the placeholders.
      m_CmdTempKKMBasisgebiete = EinDB.Verbindung.CreateCommand();
      m_CmdTempKKMBasisgebiete.CommandText = sql;
      par = m_CmdTempKKMBasisgebiete.CreateParameter();
      par.ParameterName = "id";
      m_CmdTempKKMBasisgebiete.Parameters.Add( par );
      par = m_CmdTempKKMBasisgebiete.CreateParameter();
      par.ParameterName = "fgkz";
      m_CmdTempKKMBasisgebiete.Parameters.Add( par );
      par = m_CmdTempKKMBasisgebiete.CreateParameter();
      par.ParameterName = "name";
      m_CmdTempKKMBasisgebiete.Parameters.Add( par );
      par = m_CmdTempKKMBasisgebiete.CreateParameter();
      par.ParameterName = "typ";
      m_CmdTempKKMBasisgebiete.Parameters.Add( par );
      par = m_CmdTempKKMBasisgebiete.CreateParameter();
      par.ParameterName = "flaeche";
      m_CmdTempKKMBasisgebiete.Parameters.Add( par );

      #endregion

      #region Insert-KKM-Biologiemessstellen

      // Biology stations have one column each for makrophyten_phytobenthos, makrozoobenthos,
      // phytoplankton and fische, plus a node link.
      sql = @"
INSERT INTO t_temp_datenimport_kkm_biologiemessstellen 
  ( id, name, makrophyten_phytobenthos, makrozoobenthos, phytoplankton, 
    fische, id_knoten ) 
VALUES 
  ( :id, :name, :makrophyten_phytobenthos, :makrozoobenthos, :phytoplankton, 
    :fische, :id_knoten ) ";
      // Seven parameters are added, from id to id_knoten.
      m_CmdTempKKMBiologiemessstellen = EinDB.Verbindung.CreateCommand();
      m_CmdTempKKMBiologiemessstellen.CommandText = sql;
      par = m_CmdTempKKMBiologiemessstellen.CreateParameter();
      par.ParameterName = "id";
      m_CmdTempKKMBiologiemessstellen.Parameters.Add( par );
      par = m_CmdTempKKMBiologiemessstellen.CreateParameter();
      par.ParameterName = "name";
      m_CmdTempKKMBiologiemessstellen.Parameters.Add( par );
      par = m_CmdTempKKMBiologiemessstellen.CreateParameter();
      par.ParameterName = "makrophyten_phytobenthos";
      m_CmdTempKKMBiologiemessstellen.Parameters.Add( par );
      par = m_CmdTempKKMBiologiemessstellen.CreateParameter();
      par.ParameterName = "makrozoobenthos";
      m_CmdTempKKMBiologiemessstellen.Parameters.Add( par );
      par = m_CmdTempKKMBiologiemessstellen.CreateParameter();
      par.ParameterName = "phytoplankton";
      m_CmdTempKKMBiologiemessstellen.Parameters.Add( par );
      par = m_CmdTempKKMBiologiemessstellen.CreateParameter();
      par.ParameterName = "fische";
      m_CmdTempKKMBiologiemessstellen.Parameters.Add( par );
      par = m_CmdTempKKMBiologiemessstellen.CreateParameter();
      par.ParameterName = "id_knoten";
      m_CmdTempKKMBiologiemessstellen.Parameters.Add( par );

      #endregion

      #region Insert-KKM-Gewässer

      // Water bodies have seven columns. id_vorfluter and stationierung_vorfluter relate a water
      // body to its Vorfluter.
      sql = @"
INSERT INTO t_temp_datenimport_kkm_gewaesser 
  ( id, name, name_alternativ, gkz, laenge, stationierung_vorfluter, id_vorfluter ) 
VALUES 
  ( :id, :name, :name_alternativ, :gkz, :laenge, :stationierung_vorfluter, :id_vorfluter ) ";
      // The parameter names are name, name_alternativ, gkz, laenge and the two Vorfluter fields,
      // following id.
      m_CmdTempKKMGewaesser = EinDB.Verbindung.CreateCommand();
      m_CmdTempKKMGewaesser.CommandText = sql;
      par = m_CmdTempKKMGewaesser.CreateParameter();
      par.ParameterName = "id";
      m_CmdTempKKMGewaesser.Parameters.Add( par );
      par = m_CmdTempKKMGewaesser.CreateParameter();
      par.ParameterName = "name";
      m_CmdTempKKMGewaesser.Parameters.Add( par );
      par = m_CmdTempKKMGewaesser.CreateParameter();
      par.ParameterName = "name_alternativ";
      m_CmdTempKKMGewaesser.Parameters.Add( par );
      par = m_CmdTempKKMGewaesser.CreateParameter();
      par.ParameterName = "gkz";
      m_CmdTempKKMGewaesser.Parameters.Add( par );
      par = m_CmdTempKKMGewaesser.CreateParameter();
      par.ParameterName = "laenge";
      m_CmdTempKKMGewaesser.Parameters.Add( par );
      par = m_CmdTempKKMGewaesser.CreateParameter();
      par.ParameterName = "stationierung_vorfluter";
      m_CmdTempKKMGewaesser.Parameters.Add( par );
      par = m_CmdTempKKMGewaesser.CreateParameter();
      par.ParameterName = "id_vorfluter";
      m_CmdTempKKMGewaesser.Parameters.Add( par );

      #endregion

      #region Insert-KKM-Wasserkraftanlagen

      // Hydropower plants have five columns and are attached to a node through id_knoten.
      sql = @"
INSERT INTO t_temp_datenimport_kkm_wasserkraftanlagen 
  ( id, name, typ, stauhoehe, id_knoten ) 
VALUES 
  ( :id, :name, :typ, :stauhoehe, :id_knoten ) ";
      m_CmdTempKKMWasserkraftanlagen = EinDB.Verbindung.CreateCommand();
      m_CmdTempKKMWasserkraftanlagen.CommandText = sql;
      par = m_CmdTempKKMWasserkraftanlagen.CreateParameter();
      par.ParameterName = "id";
      m_CmdTempKKMWasserkraftanlagen.Parameters.Add( par );
      par = m_CmdTempKKMWasserkraftanlagen.CreateParameter();
      par.ParameterName = "name";
      m_CmdTempKKMWasserkraftanlagen.Parameters.Add( par );
      par = m_CmdTempKKMWasserkraftanlagen.CreateParameter();
      par.ParameterName = "typ";
      m_CmdTempKKMWasserkraftanlagen.Parameters.Add( par );
      par = m_CmdTempKKMWasserkraftanlagen.CreateParameter();
      par.ParameterName = "stauhoehe";
      m_CmdTempKKMWasserkraftanlagen.Parameters.Add( par );
      par = m_CmdTempKKMWasserkraftanlagen.CreateParameter();
      par.ParameterName = "id_knoten";
      m_CmdTempKKMWasserkraftanlagen.Parameters.Add( par );

      #endregion

      #region Insert-KKM-Querbauwerke

      // Querbauwerke have their own coordinates and are attached to a segment through id_kante,
      // not to a node.
      sql = @"
INSERT INTO t_temp_datenimport_kkm_querbauwerke 
  ( id, name, typ, rechts, hoch, koordinatensystem, id_kante ) 
VALUES 
  ( :id, :name, :typ, :rechts, :hoch, :koordinatensystem, :id_kante ) ";
      m_CmdTempKKMQuerbauwerke = EinDB.Verbindung.CreateCommand();
      m_CmdTempKKMQuerbauwerke.CommandText = sql;
      par = m_CmdTempKKMQuerbauwerke.CreateParameter();
      par.ParameterName = "id";
      m_CmdTempKKMQuerbauwerke.Parameters.Add( par );
      par = m_CmdTempKKMQuerbauwerke.CreateParameter();
      par.ParameterName = "name";
      m_CmdTempKKMQuerbauwerke.Parameters.Add( par );
      par = m_CmdTempKKMQuerbauwerke.CreateParameter();
      par.ParameterName = "typ";
      m_CmdTempKKMQuerbauwerke.Parameters.Add( par );
      par = m_CmdTempKKMQuerbauwerke.CreateParameter();
      par.ParameterName = "rechts";
      m_CmdTempKKMQuerbauwerke.Parameters.Add( par );
      par = m_CmdTempKKMQuerbauwerke.CreateParameter();
      par.ParameterName = "hoch";
      m_CmdTempKKMQuerbauwerke.Parameters.Add( par );
      par = m_CmdTempKKMQuerbauwerke.CreateParameter();
      par.ParameterName = "koordinatensystem";
      m_CmdTempKKMQuerbauwerke.Parameters.Add( par );
      par = m_CmdTempKKMQuerbauwerke.CreateParameter();
      par.ParameterName = "id_kante";
      m_CmdTempKKMQuerbauwerke.Parameters.Add( par );
      #endregion

      #region Insert-Modell

      // Unlike the staging inserts above, model constants go straight into the eingangsdaten table
      // instead of a t_temp_datenimport table.
      m_CmdModell = EinDB.Verbindung.CreateCommand();
      // For SQLite the whole name is wrapped in double quotes, so eingangsdaten.t_modellkonstanten
      // is read as one table name that contains a dot. For any other system the placeholder is
      // empty, and the dot separates schema from table. On SQLite the text begins INSERT INTO
      // "eingangsdaten.t_modellkonstanten".
      m_CmdModell.CommandText = string.Format( @"
INSERT INTO {0}eingangsdaten.t_modellkonstanten{0} 
  ( id_var, id_variante, wert, id_dokumentation_eingangsdatensatz, 
    datum, angelegt_durch_anwender, angelegt_durch_institut ) 
VALUES 
  ( :id_var, :id_variante, :wert, :herkunft, 
    :datum, :angelegt_durch_anwender, :angelegt_durch_institut )", m_DBMS == DBMS.SQLite ? "\"" : string.Empty );
      par = m_CmdModell.CreateParameter();
      par.ParameterName = "id_var";
      m_CmdModell.Parameters.Add( par );
      par = m_CmdModell.CreateParameter();
      par.ParameterName = "id_variante";
      m_CmdModell.Parameters.Add( par );
      par = m_CmdModell.CreateParameter();
      par.ParameterName = "wert";
      m_CmdModell.Parameters.Add( par );
      par = m_CmdModell.CreateParameter();
      // The herkunft parameter feeds the column id_dokumentation_eingangsdatensatz; the statement
      // maps :herkunft to that column.
      par.ParameterName = "herkunft";
      m_CmdModell.Parameters.Add( par );
      par = m_CmdModell.CreateParameter();
      par.ParameterName = "datum";
      m_CmdModell.Parameters.Add( par );
      par = m_CmdModell.CreateParameter();
      par.ParameterName = "angelegt_durch_anwender";
      // The creating user and institute are set here once, from EinAnwender and EinBereich. Code
      // that runs this command needs to fill only the remaining five parameters for each row.
      par.Value = EinAnwender;
      m_CmdModell.Parameters.Add( par );
      par = m_CmdModell.CreateParameter();
      par.ParameterName = "angelegt_durch_institut";
      par.Value = EinBereich;
      m_CmdModell.Parameters.Add( par );

      #endregion

      #region Insert-Raum

      // Area-related variables go to t_variablen_flaeche, with id_flaeche added to the
      // model-constant columns. The same SQLite quoting rule applies.
      m_CmdRaum = EinDB.Verbindung.CreateCommand();
      m_CmdRaum.CommandText = string.Format( @"
INSERT INTO {0}eingangsdaten.t_variablen_flaeche{0} 
  ( id_var, id_variante, id_flaeche, wert, id_dokumentation_eingangsdatensatz, 
    datum, angelegt_durch_anwender, angelegt_durch_institut ) 
VALUES 
  ( :id_var, :id_variante, :id_flaeche, :wert, :herkunft, 
    :datum, :angelegt_durch_anwender, :angelegt_durch_institut )", m_DBMS == DBMS.SQLite ? "\"" : string.Empty );
      par = m_CmdRaum.CreateParameter();
      par.ParameterName = "id_var";
      m_CmdRaum.Parameters.Add( par );
      par = m_CmdRaum.CreateParameter();
      par.ParameterName = "id_variante";
      m_CmdRaum.Parameters.Add( par );
      par = m_CmdRaum.CreateParameter();
      par.ParameterName = "id_flaeche";
      m_CmdRaum.Parameters.Add( par );
      par = m_CmdRaum.CreateParameter();
      par.ParameterName = "wert";
      m_CmdRaum.Parameters.Add( par );
      par = m_CmdRaum.CreateParameter();
      par.ParameterName = "herkunft";
      m_CmdRaum.Parameters.Add( par );
      par = m_CmdRaum.CreateParameter();
      par.ParameterName = "datum";
      m_CmdRaum.Parameters.Add( par );
      // As with model constants, the two creator parameters get their values here, from
      // EinAnwender and EinBereich.
      par = m_CmdModell.CreateParameter();
      par.ParameterName = "angelegt_durch_anwender";
      par.Value = EinAnwender;
      m_CmdRaum.Parameters.Add( par );
      par = m_CmdModell.CreateParameter();
      par.ParameterName = "angelegt_durch_institut";
      par.Value = EinBereich;
      m_CmdRaum.Parameters.Add( par );

      #endregion

      #region Insert-RaumZeit

      // Space-and-time variables add jahr, so each row holds one value for each variable, variant,
      // area and year.
      m_CmdRaumZeit = EinDB.Verbindung.CreateCommand();
      m_CmdRaumZeit.CommandText = string.Format( @"
INSERT INTO {0}eingangsdaten.t_variablen_flaeche_zeit{0} 
  ( id_var, id_variante, id_flaeche, jahr, wert, id_dokumentation_eingangsdatensatz, 
    datum, angelegt_durch_anwender, angelegt_durch_institut ) 
VALUES 
  ( :id_var, :id_variante, :id_flaeche, :jahr, :wert, :herkunft, 
    :datum, :angelegt_durch_anwender, :angelegt_durch_institut  )", m_DBMS == DBMS.SQLite ? "\"" : string.Empty );
      par = m_CmdRaumZeit.CreateParameter();
      par.ParameterName = "id_var";
      m_CmdRaumZeit.Parameters.Add( par );
      par = m_CmdRaumZeit.CreateParameter();
      par.ParameterName = "id_variante";
      m_CmdRaumZeit.Parameters.Add( par );
      par = m_CmdRaumZeit.CreateParameter();
      par.ParameterName = "id_flaeche";
      m_CmdRaumZeit.Parameters.Add( par );
      par = m_CmdRaumZeit.CreateParameter();
      par.ParameterName = "jahr";
      m_CmdRaumZeit.Parameters.Add( par );
      par = m_CmdRaumZeit.CreateParameter();
      par.ParameterName = "wert";
      m_CmdRaumZeit.Parameters.Add( par );
      par = m_CmdRaumZeit.CreateParameter();
      par.ParameterName = "herkunft";
      m_CmdRaumZeit.Parameters.Add( par );
      par = m_CmdRaumZeit.CreateParameter();
      par.ParameterName = "datum";
      m_CmdRaumZeit.Parameters.Add( par );
      // The creator parameters of this command are also preset, to the same two values as for the
      // other two eingangsdaten commands.
      par = m_CmdModell.CreateParameter();
      par.ParameterName = "angelegt_durch_anwender";
      par.Value = EinAnwender;
      m_CmdRaumZeit.Parameters.Add( par );
      par = m_CmdModell.CreateParameter();
      par.ParameterName = "angelegt_durch_institut";
      par.Value = EinBereich;
      m_CmdRaumZeit.Parameters.Add( par );

      #endregion

      #region Insert-Punktquellen

      // The point-source staging insert has 26 columns. Its parameters are generated from
      // lstSpalten rather than added one by one.
      sql = @"
INSERT INTO t_temp_datenimport_punktquellen
(
  id_punktquelle, anlage_id, anlage_id_art, id_analysegebiet, typ, name, beschreibung, gueltigkeit, branchengruppe, haupttaetigkeit, nebentaetigkeit, 
  haupttaetigkeitsnummer, datum_fertigstellung, datum_schliessung, hochwert, rechtswert, koordinatensystem, einleitstelle_id, einleitstelle_art, 
  einleitstelle_name, einleitstelle_rechtswert, einleitstelle_hochwert, einleitstelle_koordinatensystem, herkunft, bemerkungen, id_knoten 
)
VALUES
(
  :id_punktquelle, :anlage_id, :anlage_id_art, :id_analysegebiet, :typ, :name, :beschreibung, :gueltigkeit, :branchengruppe, :haupttaetigkeit, :nebentaetigkeit,
  :haupttaetigkeitsnummer, :datum_fertigstellung, :datum_schliessung, :hochwert, :rechtswert, :koordinatensystem, :einleitstelle_id, :einleitstelle_art,
  :einleitstelle_name, :einleitstelle_rechtswert, :einleitstelle_hochwert, :einleitstelle_koordinatensystem, :herkunft, :bemerkungen, :id_knoten 
)";
      #region Spalten-Schema
      // Each entry is a column name, one space, and a type word, listed in the order of the
      // placeholders. Only the name part is used in this method.
      List<string> lstSpalten = new List<string>();
      lstSpalten.Add( "id_punktquelle integer" );
      lstSpalten.Add( "anlage_id text" );
      lstSpalten.Add( "anlage_id_art text" );
      lstSpalten.Add( "id_analysegebiet integer" );
      lstSpalten.Add( "typ text" );
      lstSpalten.Add( "name text" );
      lstSpalten.Add( "beschreibung text" );
      lstSpalten.Add( "gueltigkeit text" );
      lstSpalten.Add( "branchengruppe text" );
      lstSpalten.Add( "haupttaetigkeit text" );
      lstSpalten.Add( "nebentaetigkeit text" );
      lstSpalten.Add( "haupttaetigkeitsnummer text" );
      lstSpalten.Add( "datum_fertigstellung date" );
      lstSpalten.Add( "datum_schliessung date" );
      lstSpalten.Add( "hochwert double" );
      lstSpalten.Add( "rechtswert double" );
      lstSpalten.Add( "koordinatensystem text" );
      lstSpalten.Add( "einleitstelle_id text" );
      lstSpalten.Add( "einleitstelle_art text" );
      lstSpalten.Add( "einleitstelle_name text" );
      lstSpalten.Add( "einleitstelle_rechtswert double" );
      lstSpalten.Add( "einleitstelle_hochwert double" );
      lstSpalten.Add( "einleitstelle_koordinatensystem text" );
      lstSpalten.Add( "herkunft text" );
      lstSpalten.Add( "bemerkungen text" );
      lstSpalten.Add( "id_knoten integer" );
      #endregion
      m_CmdPunktquellen = EinDB.Verbindung.CreateCommand();
      m_CmdPunktquellen.CommandText = sql;
      foreach ( string sSpalte in lstSpalten )
      {
        // Splitting on a single space turns "datum_fertigstellung date" into datum_fertigstellung
        // and date. An entry with more spaces gives more parts, but only the first one is used.
        string[] arrNamenTyp = System.Text.RegularExpressions.Regex.Split( sSpalte, " " );
        // An entry without a space yields one part and gets no parameter. The statement would then
        // have a placeholder with no matching parameter.
        if ( arrNamenTyp.Length >= 2 )
        {
          par = m_CmdPunktquellen.CreateParameter();
          // The column name becomes the parameter name, so it must match the placeholder, for
          // example id_punktquelle for :id_punktquelle.
          par.ParameterName = arrNamenTyp[ 0 ];
          m_CmdPunktquellen.Parameters.Add( par );
        }
      }
      #endregion

      #region Insert-Metadaten-Modellkonstanten

      // Model-constant metadata has ten columns, led by name, the key by which the Excel sheet is
      // counted.
      sql = @"
INSERT INTO t_temp_datenimport_metadaten_modellkonstanten 
  ( name, familie, stoffgruppe, stoff, beschreibung, einheit, messgroesse, bemerkungen, beschreibung_basisvariante, datenquelle_basisvariante ) 
VALUES 
  ( :name, :familie, :stoffgruppe, :stoff, :beschreibung, :einheit, :messgroesse, :bemerkungen, :beschreibung_basisvariante, :datenquelle_basisvariante ) ";
      // Ten parameters are added, from name to datenquelle_basisvariante.
      m_CmdTempMetadatenModellkonstanten = EinDB.Verbindung.CreateCommand();
      m_CmdTempMetadatenModellkonstanten.CommandText = sql;
      par = m_CmdTempMetadatenModellkonstanten.CreateParameter();
      par.ParameterName = "name";
      m_CmdTempMetadatenModellkonstanten.Parameters.Add( par );
      par = m_CmdTempMetadatenModellkonstanten.CreateParameter();
      par.ParameterName = "familie";
      m_CmdTempMetadatenModellkonstanten.Parameters.Add( par );
      par = m_CmdTempMetadatenModellkonstanten.CreateParameter();
      par.ParameterName = "stoffgruppe";
      m_CmdTempMetadatenModellkonstanten.Parameters.Add( par );
      par = m_CmdTempMetadatenModellkonstanten.CreateParameter();
      par.ParameterName = "stoff";
      m_CmdTempMetadatenModellkonstanten.Parameters.Add( par );
      par = m_CmdTempMetadatenModellkonstanten.CreateParameter();
      par.ParameterName = "beschreibung";
      m_CmdTempMetadatenModellkonstanten.Parameters.Add( par );
      par = m_CmdTempMetadatenModellkonstanten.CreateParameter();
      par.ParameterName = "einheit";
      m_CmdTempMetadatenModellkonstanten.Parameters.Add( par );
      par = m_CmdTempMetadatenModellkonstanten.CreateParameter();
      par.ParameterName = "messgroesse";
      m_CmdTempMetadatenModellkonstanten.Parameters.Add( par );
      par = m_CmdTempMetadatenModellkonstanten.CreateParameter();
      par.ParameterName = "bemerkungen";
      m_CmdTempMetadatenModellkonstanten.Parameters.Add( par );
      par = m_CmdTempMetadatenModellkonstanten.CreateParameter();
      par.ParameterName = "beschreibung_basisvariante";
      m_CmdTempMetadatenModellkonstanten.Parameters.Add( par );
      par = m_CmdTempMetadatenModellkonstanten.CreateParameter();
      par.ParameterName = "datenquelle_basisvariante";
      m_CmdTempMetadatenModellkonstanten.Parameters.Add( par );

      #endregion

      #region Insert-Metadaten-Raumvariablen

      // Analysis-area variable metadata adds bilanzgroesse and spezifikation to the ten
      // model-constant columns, for twelve in all.
      sql = @"
INSERT INTO t_temp_datenimport_metadaten_analysegebietsvariablen 
  ( name, familie, stoffgruppe, stoff, beschreibung, einheit, messgroesse, bemerkungen, 
    bilanzgroesse, spezifikation, beschreibung_basisvariante, datenquelle_basisvariante ) 
VALUES 
  ( :name, :familie, :stoffgruppe, :stoff, :beschreibung, :einheit, :messgroesse, :bemerkungen, 
    :bilanzgroesse, :spezifikation, :beschreibung_basisvariante, :datenquelle_basisvariante ) ";
      // Twelve parameters are added, in the order of the placeholders.
      m_CmdTempMetadatenRaumbezogeneVariablen = EinDB.Verbindung.CreateCommand();
      m_CmdTempMetadatenRaumbezogeneVariablen.CommandText = sql;
      par = m_CmdTempMetadatenRaumbezogeneVariablen.CreateParameter();
      par.ParameterName = "name";
      m_CmdTempMetadatenRaumbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenRaumbezogeneVariablen.CreateParameter();
      par.ParameterName = "familie";
      m_CmdTempMetadatenRaumbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenRaumbezogeneVariablen.CreateParameter();
      par.ParameterName = "stoffgruppe";
      m_CmdTempMetadatenRaumbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenRaumbezogeneVariablen.CreateParameter();
      par.ParameterName = "stoff";
      m_CmdTempMetadatenRaumbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenRaumbezogeneVariablen.CreateParameter();
      par.ParameterName = "beschreibung";
      m_CmdTempMetadatenRaumbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenRaumbezogeneVariablen.CreateParameter();
      par.ParameterName = "einheit";
      m_CmdTempMetadatenRaumbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenRaumbezogeneVariablen.CreateParameter();
      par.ParameterName = "messgroesse";
      m_CmdTempMetadatenRaumbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenRaumbezogeneVariablen.CreateParameter();
      par.ParameterName = "bemerkungen";
      m_CmdTempMetadatenRaumbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenRaumbezogeneVariablen.CreateParameter();
      par.ParameterName = "bilanzgroesse";
      m_CmdTempMetadatenRaumbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenRaumbezogeneVariablen.CreateParameter();
      par.ParameterName = "spezifikation";
      m_CmdTempMetadatenRaumbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenRaumbezogeneVariablen.CreateParameter();
      par.ParameterName = "beschreibung_basisvariante";
      m_CmdTempMetadatenRaumbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenRaumbezogeneVariablen.CreateParameter();
      par.ParameterName = "datenquelle_basisvariante";
      m_CmdTempMetadatenRaumbezogeneVariablen.Parameters.Add( par );

      #endregion

      #region Insert-Metadaten-Raumzeitvariablen

      // Time-related area variables (the AU tables) add bilanz_zeitraum, kategorie and ausgabe to
      // the area-variable columns, for 15 columns.
      sql = @"
INSERT INTO t_temp_datenimport_metadaten_zeitbezogene_auvariablen 
  ( name, familie, stoffgruppe, stoff, beschreibung, einheit, messgroesse, bilanz_zeitraum, kategorie, ausgabe, 
    bemerkungen, bilanzgroesse, spezifikation, beschreibung_basisvariante, datenquelle_basisvariante ) 
VALUES 
  ( :name, :familie, :stoffgruppe, :stoff, :beschreibung, :einheit, :messgroesse, :bilanz_zeitraum, :kategorie, :ausgabe, 
    :bemerkungen, :bilanzgroesse, :spezifikation, :beschreibung_basisvariante, :datenquelle_basisvariante ) ";
      // Fifteen parameters are added, in the order of the placeholders.
      m_CmdTempMetadatenRaumZeitbezogeneVariablen = EinDB.Verbindung.CreateCommand();
      m_CmdTempMetadatenRaumZeitbezogeneVariablen.CommandText = sql;
      par = m_CmdTempMetadatenRaumZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "name";
      m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenRaumZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "familie";
      m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenRaumZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "stoffgruppe";
      m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenRaumZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "stoff";
      m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenRaumZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "beschreibung";
      m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenRaumZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "einheit";
      m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenRaumZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "messgroesse";
      m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenRaumZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "bilanz_zeitraum";
      m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenRaumZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "kategorie";
      m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenRaumZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "ausgabe";
      m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenRaumZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "bemerkungen";
      m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenRaumZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "bilanzgroesse";
      m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenRaumZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "spezifikation";
      m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenRaumZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "beschreibung_basisvariante";
      m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenRaumZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "datenquelle_basisvariante";
      m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters.Add( par );

      #endregion

      #region Insert-Metadaten-Punktvariablen

      // Point-variable metadata adds punktquellentyp to the ten model-constant columns, directly
      // after familie.
      sql = @"
INSERT INTO t_temp_datenimport_metadaten_punktvariablen 
  ( name, familie, punktquellentyp, stoffgruppe, stoff, beschreibung, einheit, messgroesse, bemerkungen, beschreibung_basisvariante, datenquelle_basisvariante ) 
VALUES 
  ( :name, :familie, :punktquellentyp, :stoffgruppe, :stoff, :beschreibung, :einheit, :messgroesse, :bemerkungen, :beschreibung_basisvariante, :datenquelle_basisvariante ) ";
      // Eleven parameters are added, punktquellentyp third.
      m_CmdTempMetadatenPunktbezogeneVariablen = EinDB.Verbindung.CreateCommand();
      m_CmdTempMetadatenPunktbezogeneVariablen.CommandText = sql;
      par = m_CmdTempMetadatenPunktbezogeneVariablen.CreateParameter();
      par.ParameterName = "name";
      m_CmdTempMetadatenPunktbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenPunktbezogeneVariablen.CreateParameter();
      par.ParameterName = "familie";
      m_CmdTempMetadatenPunktbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenPunktbezogeneVariablen.CreateParameter();
      par.ParameterName = "punktquellentyp";
      m_CmdTempMetadatenPunktbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenPunktbezogeneVariablen.CreateParameter();
      par.ParameterName = "stoffgruppe";
      m_CmdTempMetadatenPunktbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenPunktbezogeneVariablen.CreateParameter();
      par.ParameterName = "stoff";
      m_CmdTempMetadatenPunktbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenPunktbezogeneVariablen.CreateParameter();
      par.ParameterName = "beschreibung";
      m_CmdTempMetadatenPunktbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenPunktbezogeneVariablen.CreateParameter();
      par.ParameterName = "einheit";
      m_CmdTempMetadatenPunktbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenPunktbezogeneVariablen.CreateParameter();
      par.ParameterName = "messgroesse";
      m_CmdTempMetadatenPunktbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenPunktbezogeneVariablen.CreateParameter();
      par.ParameterName = "bemerkungen";
      m_CmdTempMetadatenPunktbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenPunktbezogeneVariablen.CreateParameter();
      par.ParameterName = "beschreibung_basisvariante";
      m_CmdTempMetadatenPunktbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenPunktbezogeneVariablen.CreateParameter();
      par.ParameterName = "datenquelle_basisvariante";
      m_CmdTempMetadatenPunktbezogeneVariablen.Parameters.Add( par );

      #endregion

      #region Insert-Metadaten-Punktzeitvariablen

      // Time-related point variables (the PS tables) combine punktquellentyp with bilanz_zeitraum,
      // kategorie and ausgabe, for 14 columns.
      sql = @"
INSERT INTO t_temp_datenimport_metadaten_zeitbezogene_psvariablen 
  ( name, familie, punktquellentyp, stoffgruppe, stoff, beschreibung, einheit, bilanz_zeitraum, 
    kategorie, messgroesse, ausgabe, bemerkungen, beschreibung_basisvariante, datenquelle_basisvariante ) 
VALUES 
  ( :name, :familie, :punktquellentyp, :stoffgruppe, :stoff, :beschreibung, :einheit, :bilanz_zeitraum, 
    :kategorie, :messgroesse, :ausgabe, :bemerkungen, :beschreibung_basisvariante, :datenquelle_basisvariante ) ";
      // Fourteen parameters are added, following the placeholder order exactly.
      m_CmdTempMetadatenPunktZeitbezogeneVariablen = EinDB.Verbindung.CreateCommand();
      m_CmdTempMetadatenPunktZeitbezogeneVariablen.CommandText = sql;
      par = m_CmdTempMetadatenPunktZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "name";
      m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenPunktZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "familie";
      m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenPunktZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "punktquellentyp";
      m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenPunktZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "stoffgruppe";
      m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenPunktZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "stoff";
      m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenPunktZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "beschreibung";
      m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenPunktZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "einheit";
      m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenPunktZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "bilanz_zeitraum";
      m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenPunktZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "kategorie";
      m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenPunktZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "messgroesse";
      m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenPunktZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "ausgabe";
      m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenPunktZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "bemerkungen";
      m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenPunktZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "beschreibung_basisvariante";
      m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenPunktZeitbezogeneVariablen.CreateParameter();
      par.ParameterName = "datenquelle_basisvariante";
      m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters.Add( par );

      #endregion

      #region Insert-Metadaten-Knotenvariablen

      // Node-variable metadata uses the same ten columns as model-constant metadata.
      sql = @"
INSERT INTO t_temp_datenimport_metadaten_gewaesserknotenvariablen 
  ( name, familie, stoffgruppe, stoff, beschreibung, einheit, messgroesse, bemerkungen, 
    beschreibung_basisvariante, datenquelle_basisvariante ) 
VALUES 
  ( :name, :familie, :stoffgruppe, :stoff, :beschreibung, :einheit, :messgroesse, :bemerkungen, 
    :beschreibung_basisvariante, :datenquelle_basisvariante ) ";
      // The command is stored in m_CmdTempMetadatenKnotenVariablen, while the counter for these
      // rows is m_nMetadatenGewaesserknotenVariablen.
      m_CmdTempMetadatenKnotenVariablen = EinDB.Verbindung.CreateCommand();
      m_CmdTempMetadatenKnotenVariablen.CommandText = sql;
      par = m_CmdTempMetadatenKnotenVariablen.CreateParameter();
      par.ParameterName = "name";
      m_CmdTempMetadatenKnotenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenKnotenVariablen.CreateParameter();
      par.ParameterName = "familie";
      m_CmdTempMetadatenKnotenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenKnotenVariablen.CreateParameter();
      par.ParameterName = "stoffgruppe";
      m_CmdTempMetadatenKnotenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenKnotenVariablen.CreateParameter();
      par.ParameterName = "stoff";
      m_CmdTempMetadatenKnotenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenKnotenVariablen.CreateParameter();
      par.ParameterName = "beschreibung";
      m_CmdTempMetadatenKnotenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenKnotenVariablen.CreateParameter();
      par.ParameterName = "einheit";
      m_CmdTempMetadatenKnotenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenKnotenVariablen.CreateParameter();
      par.ParameterName = "messgroesse";
      m_CmdTempMetadatenKnotenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenKnotenVariablen.CreateParameter();
      par.ParameterName = "bemerkungen";
      m_CmdTempMetadatenKnotenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenKnotenVariablen.CreateParameter();
      par.ParameterName = "beschreibung_basisvariante";
      m_CmdTempMetadatenKnotenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenKnotenVariablen.CreateParameter();
      par.ParameterName = "datenquelle_basisvariante";
      m_CmdTempMetadatenKnotenVariablen.Parameters.Add( par );

      #endregion

      #region Insert-Metadaten-Knotenzeitvariablen

      // Time-related node variables (the GK tables) store zeiteinheit instead of bilanz_zeitraum,
      // for 13 columns.
      sql = @"
INSERT INTO t_temp_datenimport_metadaten_zeitbezogene_gkvariablen 
  ( name, familie, beschreibung, zeiteinheit, einheit, kategorie, ausgabe, messgroesse, 
    stoffgruppe, stoff, bemerkungen, beschreibung_basisvariante, datenquelle_basisvariante ) 
VALUES 
  ( :name, :familie, :beschreibung, :zeiteinheit, :einheit, :kategorie, :ausgabe, :messgroesse, 
    :stoffgruppe, :stoff, :bemerkungen, :beschreibung_basisvariante, :datenquelle_basisvariante ) ";
      // Thirteen parameters are added, in the placeholder order.
      m_CmdTempMetadatenZeitbezogeneKnotenVariablen = EinDB.Verbindung.CreateCommand();
      m_CmdTempMetadatenZeitbezogeneKnotenVariablen.CommandText = sql;
      par = m_CmdTempMetadatenZeitbezogeneKnotenVariablen.CreateParameter();
      par.ParameterName = "name";
      m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKnotenVariablen.CreateParameter();
      par.ParameterName = "familie";
      m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKnotenVariablen.CreateParameter();
      par.ParameterName = "beschreibung";
      m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKnotenVariablen.CreateParameter();
      par.ParameterName = "zeiteinheit";
      m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKnotenVariablen.CreateParameter();
      par.ParameterName = "einheit";
      m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKnotenVariablen.CreateParameter();
      par.ParameterName = "kategorie";
      m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKnotenVariablen.CreateParameter();
      par.ParameterName = "ausgabe";
      m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKnotenVariablen.CreateParameter();
      par.ParameterName = "messgroesse";
      m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKnotenVariablen.CreateParameter();
      par.ParameterName = "stoffgruppe";
      m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKnotenVariablen.CreateParameter();
      par.ParameterName = "stoff";
      m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKnotenVariablen.CreateParameter();
      par.ParameterName = "bemerkungen";
      m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKnotenVariablen.CreateParameter();
      par.ParameterName = "beschreibung_basisvariante";
      m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKnotenVariablen.CreateParameter();
      par.ParameterName = "datenquelle_basisvariante";
      m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters.Add( par );

      #endregion

      #region Insert-Metadaten-Kantenvariablen

      // Segment-variable metadata has twelve columns and includes bilanzgroesse and spezifikation,
      // like the area variables.
      sql = @"
INSERT INTO t_temp_datenimport_metadaten_gewaessersegmentvariablen 
  ( name, familie, beschreibung, einheit, messgroesse, stoffgruppe, stoff, bilanzgroesse, 
    spezifikation, bemerkungen, beschreibung_basisvariante, datenquelle_basisvariante ) 
VALUES 
  ( :name, :familie, :beschreibung, :einheit, :messgroesse, :stoffgruppe, :stoff, :bilanzgroesse, 
    :spezifikation, :bemerkungen, :beschreibung_basisvariante, :datenquelle_basisvariante ) ";
      // Twelve parameters are added, from name to datenquelle_basisvariante.
      m_CmdTempMetadatenKantenVariablen = EinDB.Verbindung.CreateCommand();
      m_CmdTempMetadatenKantenVariablen.CommandText = sql;
      par = m_CmdTempMetadatenKantenVariablen.CreateParameter();
      par.ParameterName = "name";
      m_CmdTempMetadatenKantenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenKantenVariablen.CreateParameter();
      par.ParameterName = "familie";
      m_CmdTempMetadatenKantenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenKantenVariablen.CreateParameter();
      par.ParameterName = "beschreibung";
      m_CmdTempMetadatenKantenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenKantenVariablen.CreateParameter();
      par.ParameterName = "einheit";
      m_CmdTempMetadatenKantenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenKantenVariablen.CreateParameter();
      par.ParameterName = "messgroesse";
      m_CmdTempMetadatenKantenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenKantenVariablen.CreateParameter();
      par.ParameterName = "stoffgruppe";
      m_CmdTempMetadatenKantenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenKantenVariablen.CreateParameter();
      par.ParameterName = "stoff";
      m_CmdTempMetadatenKantenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenKantenVariablen.CreateParameter();
      par.ParameterName = "bilanzgroesse";
      m_CmdTempMetadatenKantenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenKantenVariablen.CreateParameter();
      par.ParameterName = "spezifikation";
      m_CmdTempMetadatenKantenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenKantenVariablen.CreateParameter();
      par.ParameterName = "bemerkungen";
      m_CmdTempMetadatenKantenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenKantenVariablen.CreateParameter();
      par.ParameterName = "beschreibung_basisvariante";
      m_CmdTempMetadatenKantenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenKantenVariablen.CreateParameter();
      par.ParameterName = "datenquelle_basisvariante";
      m_CmdTempMetadatenKantenVariablen.Parameters.Add( par );

      #endregion

      #region Insert-Metadaten-Kantenzeitvariablen

      // Time-related segment variables (the GS tables) combine zeiteinheit, kategorie and ausgabe
      // with bilanzgroesse and spezifikation, for 15 columns.
      sql = @"
INSERT INTO t_temp_datenimport_metadaten_zeitbezogene_gsvariablen 
  ( name, familie, beschreibung, zeiteinheit, einheit, kategorie, ausgabe, messgroesse, 
    stoffgruppe, stoff, bilanzgroesse, spezifikation, bemerkungen, beschreibung_basisvariante, datenquelle_basisvariante ) 
VALUES 
  ( :name, :familie, :beschreibung, :zeiteinheit, :einheit, :kategorie, :ausgabe, :messgroesse, 
    :stoffgruppe, :stoff, :bilanzgroesse, :spezifikation, :bemerkungen, :beschreibung_basisvariante, :datenquelle_basisvariante ) ";
      // Fifteen parameters are added, in the order of the placeholders.
      m_CmdTempMetadatenZeitbezogeneKantenVariablen = EinDB.Verbindung.CreateCommand();
      m_CmdTempMetadatenZeitbezogeneKantenVariablen.CommandText = sql;
      par = m_CmdTempMetadatenZeitbezogeneKantenVariablen.CreateParameter();
      par.ParameterName = "name";
      m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKantenVariablen.CreateParameter();
      par.ParameterName = "familie";
      m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKantenVariablen.CreateParameter();
      par.ParameterName = "beschreibung";
      m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKantenVariablen.CreateParameter();
      par.ParameterName = "zeiteinheit";
      m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKantenVariablen.CreateParameter();
      par.ParameterName = "einheit";
      m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKantenVariablen.CreateParameter();
      par.ParameterName = "kategorie";
      m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKantenVariablen.CreateParameter();
      par.ParameterName = "ausgabe";
      m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKantenVariablen.CreateParameter();
      par.ParameterName = "messgroesse";
      m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKantenVariablen.CreateParameter();
      par.ParameterName = "stoffgruppe";
      m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKantenVariablen.CreateParameter();
      par.ParameterName = "stoff";
      m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKantenVariablen.CreateParameter();
      par.ParameterName = "bilanzgroesse";
      m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKantenVariablen.CreateParameter();
      par.ParameterName = "spezifikation";
      m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKantenVariablen.CreateParameter();
      par.ParameterName = "bemerkungen";
      m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKantenVariablen.CreateParameter();
      par.ParameterName = "beschreibung_basisvariante";
      m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters.Add( par );
      par = m_CmdTempMetadatenZeitbezogeneKantenVariablen.CreateParameter();
      par.ParameterName = "datenquelle_basisvariante";
      m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters.Add( par );
      #endregion

      #region Insert-Messdaten-Orte
      // Measurement places are written straight to messdaten.t_orte. On SQLite, INSERT OR IGNORE
      // with a bracket-quoted name skips a row that breaks a constraint. Elsewhere, ON CONFLICT DO
      // NOTHING skips a row that conflicts with an existing one. Either way, an id that is already
      // present leaves the first row in place and raises no error.
      sql = m_DBMS == DBMS.SQLite ?
        @"
INSERT OR IGNORE INTO [messdaten.t_orte]
  (id, thematik, angelegt_durch_anwender, angelegt_durch_institut)
VALUES
  (:id, :thematik, :angelegt_durch_anwender, :angelegt_durch_institut) " :
        @"
INSERT INTO messdaten.t_orte
  (id, thematik, angelegt_durch_anwender, angelegt_durch_institut)
VALUES
  (:id, :thematik, :angelegt_durch_anwender, :angelegt_durch_institut)
ON CONFLICT DO NOTHING ";
      // The command has four parameters: id, thematik and the two creator fields.
      m_CmdMessdatenOrte = EinDB.Verbindung.CreateCommand();
      m_CmdMessdatenOrte.CommandText = sql;
      par = m_CmdMessdatenOrte.CreateParameter();
      par.ParameterName = "id";
      m_CmdMessdatenOrte.Parameters.Add( par );
      par = m_CmdMessdatenOrte.CreateParameter();
      par.ParameterName = "thematik";
      m_CmdMessdatenOrte.Parameters.Add( par );
      // Unlike the eingangsdaten commands, the creator parameters here get no value, so they have
      // to be set on every execution like id and thematik.
      par = m_CmdMessdatenOrte.CreateParameter();
      par.ParameterName = "angelegt_durch_anwender";
      m_CmdMessdatenOrte.Parameters.Add( par );
      par = m_CmdMessdatenOrte.CreateParameter();
      par.ParameterName = "angelegt_durch_institut";
      m_CmdMessdatenOrte.Parameters.Add( par );
      #endregion

      #region Insert-Gewässermessstellen
      // Water measuring stations have 16 columns: geographic coordinates, location, key figures
      // such as mittlerer_wasserstand_m and mq_m3, catchment size, operator and equipment.
      sql = @"
INSERT INTO t_temp_datenimport_gewaessermessstellen 
  ( id, name, gewaessername, gewaesserkennzahl, geog_laenge, geog_breite, koordinatensystem,
    ort, bundesland, mittlerer_wasserstand_m, mq_m3, herkunft_kennwerte, 
    einzugsgebiet_ha, betreiber, messstellenausruestung, bemerkungen ) 
VALUES 
  ( :id, :name, :gewaessername, :gewaesserkennzahl, :geog_laenge, :geog_breite, :koordinatensystem,
    :ort, :bundesland, :mittlerer_wasserstand_m, :mq_m3, :herkunft_kennwerte, 
    :einzugsgebiet_ha, :betreiber, :messstellenausruestung, :bemerkungen ) ";
      // Sixteen parameters are added, from id to bemerkungen.
      m_CmdMessdatenGewaessermessstellen = EinDB.Verbindung.CreateCommand();
      m_CmdMessdatenGewaessermessstellen.CommandText = sql;
      par = m_CmdMessdatenGewaessermessstellen.CreateParameter();
      par.ParameterName = "id";
      m_CmdMessdatenGewaessermessstellen.Parameters.Add( par );
      par = m_CmdMessdatenGewaessermessstellen.CreateParameter();
      par.ParameterName = "name";
      m_CmdMessdatenGewaessermessstellen.Parameters.Add( par );
      par = m_CmdMessdatenGewaessermessstellen.CreateParameter();
      par.ParameterName = "gewaessername";
      m_CmdMessdatenGewaessermessstellen.Parameters.Add( par );
      par = m_CmdMessdatenGewaessermessstellen.CreateParameter();
      par.ParameterName = "gewaesserkennzahl";
      m_CmdMessdatenGewaessermessstellen.Parameters.Add( par );
      par = m_CmdMessdatenGewaessermessstellen.CreateParameter();
      par.ParameterName = "geog_laenge";
      m_CmdMessdatenGewaessermessstellen.Parameters.Add( par );
      par = m_CmdMessdatenGewaessermessstellen.CreateParameter();
      par.ParameterName = "geog_breite";
      m_CmdMessdatenGewaessermessstellen.Parameters.Add( par );
      par = m_CmdMessdatenGewaessermessstellen.CreateParameter();
      par.ParameterName = "koordinatensystem";
      m_CmdMessdatenGewaessermessstellen.Parameters.Add( par );
      par = m_CmdMessdatenGewaessermessstellen.CreateParameter();
      par.ParameterName = "ort";
      m_CmdMessdatenGewaessermessstellen.Parameters.Add( par );
      par = m_CmdMessdatenGewaessermessstellen.CreateParameter();
      par.ParameterName = "bundesland";
      m_CmdMessdatenGewaessermessstellen.Parameters.Add( par );
      par = m_CmdMessdatenGewaessermessstellen.CreateParameter();
      par.ParameterName = "mittlerer_wasserstand_m";
      m_CmdMessdatenGewaessermessstellen.Parameters.Add( par );
      par = m_CmdMessdatenGewaessermessstellen.CreateParameter();
      par.ParameterName = "mq_m3";
      m_CmdMessdatenGewaessermessstellen.Parameters.Add( par );
      par = m_CmdMessdatenGewaessermessstellen.CreateParameter();
      par.ParameterName = "herkunft_kennwerte";
      m_CmdMessdatenGewaessermessstellen.Parameters.Add( par );
      par = m_CmdMessdatenGewaessermessstellen.CreateParameter();
      par.ParameterName = "einzugsgebiet_ha";
      m_CmdMessdatenGewaessermessstellen.Parameters.Add( par );
      par = m_CmdMessdatenGewaessermessstellen.CreateParameter();
      par.ParameterName = "betreiber";
      m_CmdMessdatenGewaessermessstellen.Parameters.Add( par );
      par = m_CmdMessdatenGewaessermessstellen.CreateParameter();
      par.ParameterName = "messstellenausruestung";
      m_CmdMessdatenGewaessermessstellen.Parameters.Add( par );
      par = m_CmdMessdatenGewaessermessstellen.CreateParameter();
      par.ParameterName = "bemerkungen";
      m_CmdMessdatenGewaessermessstellen.Parameters.Add( par );
      #endregion

      #region Insert-Regenwasserbehandlungsanlagen
      // Stormwater facilities refer to a treatment plant through id_klaeranlage, and also hold
      // basin volume, connected sealed area and throttled outflow.
      sql = @"
INSERT INTO t_temp_datenimport_regenwasserbehandlungsanlagen 
  ( id, name, gewaesserkennzahl, id_klaeranlage, geog_laenge, geog_breite, koordinatensystem, ort, bundesland, 
    typ, beckenvolumen_m3, angeschlossene_versiegelte_flaeche_ha, 
    drosselabfluss_ls, betreiber, messstellenausruestung, bemerkungen ) 
VALUES 
  ( :id, :name, :gewaesserkennzahl, :id_klaeranlage, :geog_laenge, :geog_breite, :koordinatensystem, :ort, :bundesland, 
    :typ, :beckenvolumen_m3, :angeschlossene_versiegelte_flaeche_ha, 
    :drosselabfluss_ls, :betreiber, :messstellenausruestung, :bemerkungen ) ";
      // Sixteen parameters are added, in the placeholder order.
      m_CmdMessdatenRegenwasserbehandlungsanlagen = EinDB.Verbindung.CreateCommand();
      m_CmdMessdatenRegenwasserbehandlungsanlagen.CommandText = sql;
      par = m_CmdMessdatenRegenwasserbehandlungsanlagen.CreateParameter();
      par.ParameterName = "id";
      m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters.Add( par );
      par = m_CmdMessdatenRegenwasserbehandlungsanlagen.CreateParameter();
      par.ParameterName = "name";
      m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters.Add( par );
      par = m_CmdMessdatenRegenwasserbehandlungsanlagen.CreateParameter();
      par.ParameterName = "gewaesserkennzahl";
      m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters.Add( par );
      par = m_CmdMessdatenRegenwasserbehandlungsanlagen.CreateParameter();
      par.ParameterName = "id_klaeranlage";
      m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters.Add( par );
      par = m_CmdMessdatenRegenwasserbehandlungsanlagen.CreateParameter();
      par.ParameterName = "geog_laenge";
      m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters.Add( par );
      par = m_CmdMessdatenRegenwasserbehandlungsanlagen.CreateParameter();
      par.ParameterName = "geog_breite";
      m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters.Add( par );
      par = m_CmdMessdatenRegenwasserbehandlungsanlagen.CreateParameter();
      par.ParameterName = "koordinatensystem";
      m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters.Add( par );
      par = m_CmdMessdatenRegenwasserbehandlungsanlagen.CreateParameter();
      par.ParameterName = "ort";
      m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters.Add( par );
      par = m_CmdMessdatenRegenwasserbehandlungsanlagen.CreateParameter();
      par.ParameterName = "bundesland";
      m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters.Add( par );
      par = m_CmdMessdatenRegenwasserbehandlungsanlagen.CreateParameter();
      par.ParameterName = "typ";
      m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters.Add( par );
      par = m_CmdMessdatenRegenwasserbehandlungsanlagen.CreateParameter();
      par.ParameterName = "beckenvolumen_m3";
      m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters.Add( par );
      par = m_CmdMessdatenRegenwasserbehandlungsanlagen.CreateParameter();
      par.ParameterName = "angeschlossene_versiegelte_flaeche_ha";
      m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters.Add( par );
      par = m_CmdMessdatenRegenwasserbehandlungsanlagen.CreateParameter();
      par.ParameterName = "drosselabfluss_ls";
      m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters.Add( par );
      par = m_CmdMessdatenRegenwasserbehandlungsanlagen.CreateParameter();
      par.ParameterName = "betreiber";
      m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters.Add( par );
      par = m_CmdMessdatenRegenwasserbehandlungsanlagen.CreateParameter();
      par.ParameterName = "messstellenausruestung";
      m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters.Add( par );
      par = m_CmdMessdatenRegenwasserbehandlungsanlagen.CreateParameter();
      par.ParameterName = "bemerkungen";
      m_CmdMessdatenRegenwasserbehandlungsanlagen.Parameters.Add( par );
      #endregion

      #region Insert-Klaeranlagen
      // Treatment plants have 19 columns, covering location, system, receiving water, population
      // figures, size class, annual volumes and percentage shares.
      sql = @"
INSERT INTO t_temp_datenimport_klaeranlagen 
  ( id, name, id_klaeranlage, geog_laenge, geog_breite, koordinatensystem, ort, bundesland, 
    system, einleitgewaesser, einwohner_angeschlossen, einwohner_ausbaugroesse,
    groessenklasse, jahresabwassermenge_m3, jahresschmutzwasserfracht_m3, fremdwasseranteil_prozentual, 
    flaechenanteil_mischsystem_prozentual, besondere_industrielle_einleiter, bemerkungen ) 
VALUES 
  ( :id, :name, :id_klaeranlage, :geog_laenge, :geog_breite, :koordinatensystem, :ort, :bundesland, 
    :system, :einleitgewaesser, :einwohner_angeschlossen, :einwohner_ausbaugroesse,
    :groessenklasse, :jahresabwassermenge_m3, :jahresschmutzwasserfracht_m3, :fremdwasseranteil_prozentual, 
    :flaechenanteil_mischsystem_prozentual, :besondere_industrielle_einleiter, :bemerkungen ) ";
      // Nineteen parameters are added, from id to bemerkungen.
      m_CmdMessdatenKlaeranlagen = EinDB.Verbindung.CreateCommand();
      m_CmdMessdatenKlaeranlagen.CommandText = sql;
      par = m_CmdMessdatenKlaeranlagen.CreateParameter();
      par.ParameterName = "id";
      m_CmdMessdatenKlaeranlagen.Parameters.Add( par );
      par = m_CmdMessdatenKlaeranlagen.CreateParameter();
      par.ParameterName = "name";
      m_CmdMessdatenKlaeranlagen.Parameters.Add( par );
      par = m_CmdMessdatenKlaeranlagen.CreateParameter();
      par.ParameterName = "id_klaeranlage";
      m_CmdMessdatenKlaeranlagen.Parameters.Add( par );
      par = m_CmdMessdatenKlaeranlagen.CreateParameter();
      par.ParameterName = "geog_laenge";
      m_CmdMessdatenKlaeranlagen.Parameters.Add( par );
      par = m_CmdMessdatenKlaeranlagen.CreateParameter();
      par.ParameterName = "geog_breite";
      m_CmdMessdatenKlaeranlagen.Parameters.Add( par );
      par = m_CmdMessdatenKlaeranlagen.CreateParameter();
      par.ParameterName = "koordinatensystem";
      m_CmdMessdatenKlaeranlagen.Parameters.Add( par );
      par = m_CmdMessdatenKlaeranlagen.CreateParameter();
      par.ParameterName = "ort";
      m_CmdMessdatenKlaeranlagen.Parameters.Add( par );
      par = m_CmdMessdatenKlaeranlagen.CreateParameter();
      par.ParameterName = "bundesland";
      m_CmdMessdatenKlaeranlagen.Parameters.Add( par );
      par = m_CmdMessdatenKlaeranlagen.CreateParameter();
      par.ParameterName = "system";
      m_CmdMessdatenKlaeranlagen.Parameters.Add( par );
      par = m_CmdMessdatenKlaeranlagen.CreateParameter();
      par.ParameterName = "einleitgewaesser";
      m_CmdMessdatenKlaeranlagen.Parameters.Add( par );
      par = m_CmdMessdatenKlaeranlagen.CreateParameter();
      par.ParameterName = "einwohner_angeschlossen";
      m_CmdMessdatenKlaeranlagen.Parameters.Add( par );
      par = m_CmdMessdatenKlaeranlagen.CreateParameter();
      par.ParameterName = "einwohner_ausbaugroesse";
      m_CmdMessdatenKlaeranlagen.Parameters.Add( par );
      par = m_CmdMessdatenKlaeranlagen.CreateParameter();
      par.ParameterName = "groessenklasse";
      m_CmdMessdatenKlaeranlagen.Parameters.Add( par );
      par = m_CmdMessdatenKlaeranlagen.CreateParameter();
      par.ParameterName = "jahresabwassermenge_m3";
      m_CmdMessdatenKlaeranlagen.Parameters.Add( par );
      par = m_CmdMessdatenKlaeranlagen.CreateParameter();
      par.ParameterName = "jahresschmutzwasserfracht_m3";
      m_CmdMessdatenKlaeranlagen.Parameters.Add( par );
      par = m_CmdMessdatenKlaeranlagen.CreateParameter();
      par.ParameterName = "fremdwasseranteil_prozentual";
      m_CmdMessdatenKlaeranlagen.Parameters.Add( par );
      par = m_CmdMessdatenKlaeranlagen.CreateParameter();
      par.ParameterName = "flaechenanteil_mischsystem_prozentual";
      m_CmdMessdatenKlaeranlagen.Parameters.Add( par );
      par = m_CmdMessdatenKlaeranlagen.CreateParameter();
      par.ParameterName = "besondere_industrielle_einleiter";
      m_CmdMessdatenKlaeranlagen.Parameters.Add( par );
      par = m_CmdMessdatenKlaeranlagen.CreateParameter();
      par.ParameterName = "bemerkungen";
      m_CmdMessdatenKlaeranlagen.Parameters.Add( par );
      #endregion

      #region Insert-Probenahmestellen
      // Sampling points have seven columns and refer to a place through id_ort.
      sql = @"
INSERT INTO t_temp_datenimport_probenahmestellen 
  ( id, name, id_ort, geog_laenge, geog_breite, koordinatensystem, bemerkungen ) 
VALUES 
  ( :id, :name, :id_ort, :geog_laenge, :geog_breite, :koordinatensystem, :bemerkungen ) ";
      // Seven parameters are added, in the order of the placeholders.
      m_CmdMessdatenProbenahmestellen = EinDB.Verbindung.CreateCommand();
      m_CmdMessdatenProbenahmestellen.CommandText = sql;
      par = m_CmdMessdatenProbenahmestellen.CreateParameter();
      par.ParameterName = "id";
      m_CmdMessdatenProbenahmestellen.Parameters.Add( par );
      par = m_CmdMessdatenProbenahmestellen.CreateParameter();
      par.ParameterName = "name";
      m_CmdMessdatenProbenahmestellen.Parameters.Add( par );
      par = m_CmdMessdatenProbenahmestellen.CreateParameter();
      par.ParameterName = "id_ort";
      m_CmdMessdatenProbenahmestellen.Parameters.Add( par );
      par = m_CmdMessdatenProbenahmestellen.CreateParameter();
      par.ParameterName = "geog_laenge";
      m_CmdMessdatenProbenahmestellen.Parameters.Add( par );
      par = m_CmdMessdatenProbenahmestellen.CreateParameter();
      par.ParameterName = "geog_breite";
      m_CmdMessdatenProbenahmestellen.Parameters.Add( par );
      par = m_CmdMessdatenProbenahmestellen.CreateParameter();
      par.ParameterName = "koordinatensystem";
      m_CmdMessdatenProbenahmestellen.Parameters.Add( par );
      par = m_CmdMessdatenProbenahmestellen.CreateParameter();
      par.ParameterName = "bemerkungen";
      m_CmdMessdatenProbenahmestellen.Parameters.Add( par );
      #endregion

      #region Insert-Proben
      // Samples have 29 columns. They refer to a sampling point through id_probenahmestelle and
      // store volumes, event times, laboratory data, discharge figures and tank data.
      sql = @"
INSERT INTO t_temp_datenimport_proben
  ( id, projektkuerzel, id_probenahmestelle, probenahmedatum, probevolumen, probevolumeneinheit, 
    teilprobe_von, probenahmetechnik, probenahmeart, probeart, probenart_spezifisch, 
    probenmatrix, ereignisbeginn, ereignisende, ereignisdauer, ereignisdauereinheit, 
    ereignisvolumen, ereignisvolumeneinheit, labor, labornummer, abflusssituation, 
    probenahmeuhrzeit, komponente, maximaler_abfluss_m3s, mittlerer_abfluss_m3s, 
    fuellstand_cm, tankvolumen, tankvolumeneinheit, bemerkungen ) 
VALUES 
  ( :id, :projektkuerzel, :id_probenahmestelle, :probenahmedatum, :probevolumen, :probevolumeneinheit, 
    :teilprobe_von, :probenahmetechnik, :probenahmeart, :probeart, :probenart_spezifisch, 
    :probenmatrix, :ereignisbeginn, :ereignisende, :ereignisdauer, :ereignisdauereinheit, 
    :ereignisvolumen, :ereignisvolumeneinheit, :labor, :labornummer, :abflusssituation, 
    :probenahmeuhrzeit, :komponente, :maximaler_abfluss_m3s, :mittlerer_abfluss_m3s, 
    :fuellstand_cm, :tankvolumen, :tankvolumeneinheit, :bemerkungen ) ";
      // Twenty-nine parameters are added, one for each placeholder, in order.
      m_CmdMessdatenProben = EinDB.Verbindung.CreateCommand();
      m_CmdMessdatenProben.CommandText = sql;
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "id";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "projektkuerzel";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "id_probenahmestelle";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "probenahmedatum";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "probevolumen";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "probevolumeneinheit";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "teilprobe_von";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "probenahmetechnik";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "probenahmeart";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "probeart";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "probenart_spezifisch";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "probenmatrix";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "ereignisbeginn";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "ereignisende";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "ereignisdauer";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "ereignisdauereinheit";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "ereignisvolumen";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "ereignisvolumeneinheit";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "labor";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "labornummer";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "abflusssituation";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "probenahmeuhrzeit";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "komponente";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "maximaler_abfluss_m3s";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "mittlerer_abfluss_m3s";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "fuellstand_cm";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "tankvolumen";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "tankvolumeneinheit";
      m_CmdMessdatenProben.Parameters.Add( par );
      par = m_CmdMessdatenProben.CreateParameter();
      par.ParameterName = "bemerkungen";
      m_CmdMessdatenProben.Parameters.Add( par );
      #endregion

      #region Insert-Messdaten
      // Measurement values belong to a sample through id_probe. Each row holds one parameter with
      // its value, unit, a below-limit flag and the two detection limits.
      sql = @"
INSERT INTO t_temp_datenimport_messdaten
  ( id_probe, parameter, wert, einheit, unterhalb_bestimmungsgrenze, bestimmungsgrenze, nachweisgrenze, bemerkungen ) 
VALUES 
  ( :id_probe, :parameter, :wert, :einheit, :unterhalb_bestimmungsgrenze, :bestimmungsgrenze, :nachweisgrenze, :bemerkungen ) ";
      // Eight parameters are added, completing the prepared commands.
      m_CmdMessdatenMessdaten = EinDB.Verbindung.CreateCommand();
      m_CmdMessdatenMessdaten.CommandText = sql;
      par = m_CmdMessdatenMessdaten.CreateParameter();
      par.ParameterName = "id_probe";
      m_CmdMessdatenMessdaten.Parameters.Add( par );
      par = m_CmdMessdatenMessdaten.CreateParameter();
      par.ParameterName = "parameter";
      m_CmdMessdatenMessdaten.Parameters.Add( par );
      par = m_CmdMessdatenMessdaten.CreateParameter();
      par.ParameterName = "wert";
      m_CmdMessdatenMessdaten.Parameters.Add( par );
      par = m_CmdMessdatenMessdaten.CreateParameter();
      par.ParameterName = "einheit";
      m_CmdMessdatenMessdaten.Parameters.Add( par );
      par = m_CmdMessdatenMessdaten.CreateParameter();
      par.ParameterName = "unterhalb_bestimmungsgrenze";
      m_CmdMessdatenMessdaten.Parameters.Add( par );
      par = m_CmdMessdatenMessdaten.CreateParameter();
      par.ParameterName = "bestimmungsgrenze";
      m_CmdMessdatenMessdaten.Parameters.Add( par );
      par = m_CmdMessdatenMessdaten.CreateParameter();
      par.ParameterName = "nachweisgrenze";
      m_CmdMessdatenMessdaten.Parameters.Add( par );
      par = m_CmdMessdatenMessdaten.CreateParameter();
      par.ParameterName = "bemerkungen";
      m_CmdMessdatenMessdaten.Parameters.Add( par );
      #endregion

      // Reaching this point means the temporary tables were recreated, the counters hold the
      // source counts and every command is prepared. Init has not ended the transaction it began
      // on EinDB.
      return true;
    }
  }
}
