/*
 * Base class for the project data exchange that holds the main form and, in one transaction, flags
 * in t_dokumente which document files are present in a given folder.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data.OleDb;
using SYVELIO;


//------------------------------------------------------------------------------------------
namespace PrjRückbau
{
   public class DatenAustausch
   {
      /// <summary>
      /// Set by derived classes such as DatenExport; the code in this class itself never reads it.
      /// </summary>
      public syneVo.FormHaupt m_FormHaupt;

      public DatenAustausch()
      {
      }
      //--------------------------------------------------------------------------------------
      protected bool DokumenteKennzeichnen( string connectionString, string dokuVwgOrdner )
      {
         // Declared outside the try block so the catch can roll back a transaction that was
         // already begun.
         OleDbTransaction Tr = null;

         try
         {
            DirectoryInfo dirDoku = new DirectoryInfo( dokuVwgOrdner );

            using ( OleDbConnection dbcConn = new OleDbConnection( connectionString ) )
            using ( OleDbCommand dbcCmd = dbcConn.CreateCommand() )
            {
               dbcConn.Open();

               Tr = dbcConn.BeginTransaction();
               dbcCmd.Transaction = Tr;

               // All rows are cleared first, so afterwards only rows whose dateiname equals the
               // name of a file directly in the folder are true; with folder files a.pdf and
               // b.pdf, only those two rows end up true.
               dbcCmd.CommandText =
                  @"
                                                UPDATE t_dokumente 
                                                SET serverseitig_vorhanden = false
                                                ";
               dbcCmd.ExecuteNonQuery();

               dbcCmd.Parameters.Add( new OleDbParameter() );
               dbcCmd.CommandText =
                  @"
                                                UPDATE t_dokumente 
                                                SET serverseitig_vorhanden = true 
                                                WHERE dateiname = ?
                                                ";

               foreach ( FileInfo fiDoku in dirDoku.GetFiles() )
               {
                  dbcCmd.Parameters[0].Value = fiDoku.Name;
                  dbcCmd.ExecuteNonQuery();
               }
               // Nothing is committed until every file is processed; a failure, such as GetFiles
               // on a missing folder, rolls back, shows the error and returns false.
               Tr.Commit();

               return ( true );
            }
         }
         catch ( Exception e )
         {
            if ( Tr != null )
               Tr.Rollback();

            MeldungsFenster.Zeigen( e );
            return ( false );
         }
      }
   }
}
