/*
 * Exports the buildings chosen by the user into a zip archive. The document-management Access
 * database is copied beside the chosen zip, the documents belonging to each building are collected
 * from that copy, and those already known to be server-side are left out. The copy and the
 * remaining document files are then zipped and the copy is deleted. Central mode decides where the
 * server-side list comes from, and whether documents are flagged and checkouts recorded in the
 * main database.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Ionic.Zip;

using SYVELIO;


//------------------------------------------------------------------------------------------
namespace PrjRückbau
{
   //------------------------------------------------------------------------------------------
   public class DatenExport : DatenAustausch
   {
      /// <summary>
      /// Set in Ausfuehren from a marker file and handed to the selection window; true selects the
      /// central-database path.
      /// </summary>
      private bool m_fgZentraleDatenbank = true;

      /// <summary>
      /// Upper-cased file names of documents already on the server; only whether a key is present
      /// matters, the stored value is never read.
      /// </summary>
      private Dictionary<string, bool> m_DokuVorhandenMap = new Dictionary<string, bool>( 20000 );

      public DatenExport( syneVo.FormHaupt frmHauptEin )
      {
         this.m_FormHaupt = frmHauptEin;
      }

      public void Ausfuehren()
      {
         bool fgSqlOk = false;

         string sqlStmt, connZiel, exportPfad, fiExportAccess, zielExportAccess;

         DB dbKleinerExport = new DB();

         //------------------------------------------------------------------------------------
         SaveFileDialog saveFileDialog = new SaveFileDialog()
            {
               OverwritePrompt = true,
               RestoreDirectory = true,
               FileName = string.Format( "RückbauDIG-Export_[{0:yyyy-MM-dd}]_[{1}]_[{2}]", DateTime.Now, Dns.GetHostName(), Environment.UserName ),
               Title = "Wählen Sie das Zip-Archiv, in das die Daten zu exportieren sind",
               Filter = "Zip-Archive (*.zip)|RückbauDIG-Export*.zip|Alle Dateien (*.*)|*.*"
            };

         if ( saveFileDialog.ShowDialog() != DialogResult.OK )
            return;

         string zielZip = saveFileDialog.FileName;
         string zielOrdner = Path.GetDirectoryName( zielZip );

         // Central mode is chosen when the identification file sits in the folder of
         // BitteUpdaterStartenPfad; otherwise the local path is taken.
         if ( File.Exists( Path.Combine( Path.GetDirectoryName( m_FormHaupt.BitteUpdaterStartenPfad ), "[-Rückbau-DIG Identifikation Server-].txt" ) ) )
            m_fgZentraleDatenbank = true;
         else
            m_fgZentraleDatenbank = false;
         //------------------------------------------------------------------------------------------
         //------------------------------------------------------------------------------------------
         using ( new WarteMausZeiger( m_FormHaupt ) )
         {
            try
            {
               // exportPfad and zielExportAccess name the same file: the database copy next to the
               // zip, overwritten if present, which is queried below and later packed and deleted.
               exportPfad = Path.Combine( zielOrdner, Path.GetFileName( m_FormHaupt.m_DokuVwgMdb ) );
               fiExportAccess = m_FormHaupt.m_DokuVwgMdb;
               zielExportAccess = Path.Combine( zielOrdner, Path.GetFileName( m_FormHaupt.m_DokuVwgMdb ) );

               File.Copy( fiExportAccess, zielExportAccess, true );
            }
            catch ( Exception e )
            {
               MeldungsFenster.Zeigen( e );
               return;
            }
            //---------------------------------------------------------------------------------------
            syneVo.FormPrjRückbauImport exportFenster = new syneVo.FormPrjRückbauImport();

            exportFenster.m_FormHaupt = m_FormHaupt;
            exportFenster.m_DBQuelle = m_FormHaupt.m_DB;
            exportFenster.EinTitel = "Wählen Sie die zu exportierenden Gebäude";
            exportFenster.m_Modus = syneVo.FormPrjRückbauImport.Modus.Export;
            exportFenster.m_fgZentraleDatenbank = m_fgZentraleDatenbank;

            // Cancelling, or confirming with no building chosen, ends the export here.
            if ( exportFenster.ShowDialog() != DialogResult.OK || exportFenster.AusGebaeudeIdFeld.Count == 0 )
               return;

            //---------------------------------------------------------------------------------------
            if ( m_fgZentraleDatenbank )
            {
               // In central mode the server-side names come from the list file written by the
               // selection window, one file name per line; without that file the map stays empty
               // and every found document is exported.
               if ( System.IO.File.Exists( exportFenster.AusDokuListePfad ) )
               {
                  using ( System.IO.StreamReader rdrListe = new System.IO.StreamReader( exportFenster.AusDokuListePfad, System.Text.Encoding.Default ) )
                  {
                     while ( !rdrListe.EndOfStream )
                     {
                        var dokuFileName = rdrListe.ReadLine().ToUpper();
                        // fgSqlOk is still false here, which does not matter because only the key
                        // is checked later.
                        m_DokuVorhandenMap[dokuFileName] = fgSqlOk;
                     }
                  }
               }
            }
            else
            {
               // Without the central database, the copy itself tells which documents are
               // server-side through its SERVERSEITIG_VORHANDEN flag.
               connZiel = string.Format( "{0};Data Source={1};Persist Security Info=False", m_FormHaupt.m_JetProvider, exportPfad );

               fgSqlOk = dbKleinerExport.Verbinden( connZiel );
               if ( !fgSqlOk )
                  return;

               sqlStmt = @"SELECT DateiName FROM T_Dokumente WHERE SERVERSEITIG_VORHANDEN=true";
               fgSqlOk = dbKleinerExport.SQLAbfrage( sqlStmt );
               if ( !fgSqlOk )
                  return;

               while ( dbKleinerExport.Reader.Read() )
               {
                  var dokuFileName = dbKleinerExport.Reader[0].ToString().ToUpper();
                  m_DokuVorhandenMap[dokuFileName] = fgSqlOk;
               }
               dbKleinerExport.Reader.Close();
               dbKleinerExport.Schliessen();
            }
            //---------------------------------------------------------------------------------------
            connZiel = string.Format( "{0};Data Source={1};Persist Security Info=False", m_FormHaupt.m_JetProvider, exportPfad );

            fgSqlOk = dbKleinerExport.Verbinden( connZiel );
            if ( !fgSqlOk )
               return;

            List<string> dokusExportZipPfade = new List<string>();

            foreach ( PrjRÜV.GebaeudeInfo gebaeudeInfo in exportFenster.AusGebaeudeIdFeld )
            {
               // Each underscore matches any single character, here the brackets of the path; it
               // also lets building numbers that merely begin with the given one through, which
               // the regex below filters out.
               sqlStmt = String.Format(
                  @"SELECT DateiName, UDVBezeichnerPfad
FROM T_Dokumente
WHERE
 UDVBezeichnerPfad = '[Liegenschaft: {0}]'
  OR
 UDVBezeichnerPfad LIKE '_Liegenschaft: {0}_ > _Gebäude: {1}_%'
", $"{gebaeudeInfo.LiegenschaftNr}".Replace( "'", "''" ), $"{gebaeudeInfo.GebaeudeNr}".Replace( "'", "''" ) );

               fgSqlOk = dbKleinerExport.SQLAbfrage( sqlStmt );
               if ( !fgSqlOk )
                  return;

               while ( dbKleinerExport.Reader.Read() )
               {
                  var dokuFileName = dbKleinerExport.Reader[0].ToString().Trim();
                  var udBezeichnerPfad = dbKleinerExport.Reader[1].ToString().Trim();

                  var regexUDBezeichnerLiegenschaftOderGebaeude = string.Format( @"^\[Liegenschaft: {0}\]$|^\[Liegenschaft: {0}\] > \[Gebäude: {1}\]", gebaeudeInfo.LiegenschaftNr, gebaeudeInfo.GebaeudeNr );

                  // For LiegenschaftNr 12 and GebaeudeNr 3 the query also returns "[Liegenschaft:
                  // 12] > [Gebäude: 34]", but the regex requires a closing bracket right after 3
                  // and rejects it, while "[Liegenschaft: 12]" alone or "[Liegenschaft: 12] >
                  // [Gebäude: 3] > ..." pass.
                  if ( Regex.IsMatch( udBezeichnerPfad, regexUDBezeichnerLiegenschaftOderGebaeude, RegexOptions.IgnoreCase ) )
                  {
                     // Both sides are upper-cased, so server-side documents are skipped regardless
                     // of letter case.
                     if ( !m_DokuVorhandenMap.ContainsKey( dokuFileName.ToUpper() ) )
                     {
                        var dokuPfad = Path.Combine( m_FormHaupt.m_DokuVwgOrdner, dokuFileName );
                        dokusExportZipPfade.Add( dokuPfad );
                     }
                  }
               }
               // Closing the reader before the next building lets the same connection run the next
               // query.
               dbKleinerExport.Reader.Close();
            }
            //---------------------------------------------------------------------------------
            if ( m_fgZentraleDatenbank )
            {
               // Flags in the copy which files exist in the document folder; this runs after the
               // lists above are built, so it only changes the flags shipped in the archive, and a
               // failure ends the export before zipping.
               fgSqlOk = DokumenteKennzeichnen( dbKleinerExport.Verbindung.ConnectionString, m_FormHaupt.m_DokuVwgOrdner );

               if ( !fgSqlOk )
                  return;
            }
            dbKleinerExport.Schliessen();
            //------------------------------------------------------------------------------------
            using ( ZipFile zip = new ZipFile() )
            using ( new WarteMausZeiger( m_FormHaupt ) )
            {
               try
               {
                  //...................................................................................
                  //Es kann grössere Archiv geben
                  zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
                  
                  // An empty directory name puts the database copy and every document at the
                  // archive root.
                  zip.AddFile( exportPfad, "" );

                  foreach ( var zipDokuPfad in dokusExportZipPfade )
                  {
                     // Documents listed in the database but missing on disk are left out without
                     // notice.
                     if ( File.Exists( zipDokuPfad ) )
                     {
                        try
                        {
                           // An error while adding one document is swallowed so the remaining
                           // files and the archive are still saved.
                           zip.AddFile( zipDokuPfad, "" );
                        }
                        catch ( Exception e )
                        {
                           var fehlerText = e.Message;
                        }
                     }
                  }
                  zip.Comment = String.Format( "Dieses Zip-Archiv wurde auf Computer '{0}' erstellt", Dns.GetHostName() );
                  zip.Save( zielZip );
               }
               catch ( Exception e )
               {
                  MeldungsFenster.Zeigen( e );
                  return;
               }
            }
            //------------------------------------------------------------------------------------
            //kleines Access löschen
            try
            {
               // The copy is only needed inside the archive; a failed delete is ignored.
               File.Delete( exportPfad );
            }
            catch { };
            //------------------------------------------------------------------------------------
            if ( m_fgZentraleDatenbank )
            {
               // Kept with its single quotes so it can be spliced in as an SQL literal, where NULL
               // is the alternative.
               string einAusText = "'!!VORSICHT, Gebäude mehrfach ausgecheckt!!'";

               foreach ( PrjRÜV.GebaeudeInfo gebaeudeInfo in exportFenster.AusGebaeudeIdFeld )
               {
                  // One checkout row per building goes into the main database; the to_date mask
                  // expects ToShortDateString to yield day.month.year order.
                  sqlStmt = String.Format
                  ( @"
INSERT INTO T_VWG_DATENAUSTAUSCH 
( ProjektPartner, id_gebaeude, ausgecheckt_am, bemerkungen ) 
VALUES( '{0}', {1}, to_date( '{2}', 'DD.MM.YYYY' ), {3} )",
                  $"{exportFenster.AusProjektPartner}".Replace( "'", "''" ), SYVELIO.Allgemein.SQLGuidListe( gebaeudeInfo.GebaeudeId ), DateTime.Now.ToShortDateString(), gebaeudeInfo.IstAusgecheckt ? einAusText : "NULL" );

                  fgSqlOk = m_FormHaupt.m_DB.SQLAktion( sqlStmt );

                  // The first failed insert stops recording further buildings; the success message
                  // below is still shown.
                  if ( !fgSqlOk )
                     break;
               }
            }
         }
         MessageBox.Show( string.Format( "\"{0}\" erfolgreich exportiert", zielZip ), "Mitteilung", MessageBoxButtons.OK, MessageBoxIcon.Information );
      }
   }
}
