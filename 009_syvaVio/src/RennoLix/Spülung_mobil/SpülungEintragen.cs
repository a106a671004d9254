/*
 * Records a flushing maintenance entry (type 'S') in a SQLite maintenance table for each element
 * number passed in, then reports how many rows were added. Ausführen opens the connection, parses
 * the comma-separated input, runs one INSERT ... SELECT per number inside a single transaction and
 * closes the connection, while Dispose and the finalizer release a connection that is still held.
 */
using Autodesk.Fdo.Fdo.Utilities.BulkCopy;

using SYVELIO;
using SYVELIO.FdoDienste;

using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.Connections.Capabilities;

using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data.SQLite;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace syvaVio.RennoLix.Spülung_mobil {
   public class SpülungEintragen : IDisposable {

      /// <summary>
      /// Datenbankverbindung SQLite
      /// </summary>
      DBSQLite m_DbSQLite;
      public string AusStatus { get; set; }


      public SpülungEintragen() {

         AusStatus = "ok";
      }


      /// <summary>
      /// Datenbankverbindungen freigeben
      /// </summary>
      private void Schliessen() {

         try {

            m_DbSQLite?.Dispose();
         }
         catch ( Exception ) { }
      }


      /// <summary>
      /// Datebankverbindungen freigeben, wenn Objekt ohne Explizites Schließen wegfliegt
      /// </summary>
      public void Dispose() {

         Schliessen();
      }


      /// <summary>
      /// Destruktor: Datenbankverbindungen freigeben, wenn Objekt ohne Explizites Schließen wegfliegt
      /// </summary>
      ~SpülungEintragen() {

         Dispose();
      }

      public bool Ausführen( string Db3PfadEin, string ENumListeEin ) {

         // DB-Verbindung vorbereiten
         string sConn = string.Format( "Data Source={0};FailIfMissing=true", Db3PfadEin );

         m_DbSQLite = new DBSQLite();
         m_DbSQLite.FehlerMeldungAusgeben = false;
         if ( !m_DbSQLite.Verbinden( sConn ) ) {

            AusStatus = m_DbSQLite.AusStatus;
            return false;
         }


         // ENum-Liste interpretieren
         List<string> listeENum = new List<string>();
         // Each entry may carry a version after a dot, and only the part before the first dot is
         // kept; entries that do not parse as a long are skipped, so "123.4,abc,56" yields 123 and
         // 56, and an empty string yields no entries.
         string[] revisionsIDs = Regex.Split( ENumListeEin, @"," );
         foreach ( var revID in revisionsIDs ) {

            string[] ENum_und_Versionsnummer = Regex.Split( revID, @"\." );

            if ( !long.TryParse( ENum_und_Versionsnummer[0], out long lENum ) ) {

               continue;
            }

            listeENum.Add( lENum.ToString() );
         }


         // Wartunsgtabelle aktualisieren
         m_DbSQLite.TransaktionBeginnen();

         int iAnzEingefuegt = 0;
         foreach ( var hENum in listeENum ) {

            // The date is built from fixed positions of the short date string, so a dd.MM.yyyy
            // form becomes yyyy-MM-dd; the NOT EXISTS clause makes a repeated call on the same day
            // add nothing for a Haltungsnummer already entered, and each ENum gets its own GUID.
            string sSQL = string.Format( @"
INSERT INTO T_SI_HALTUNG_WARTUNGEN_MOBIL
( Haltungsnummer, Art, Datum, Durchfuehrung_von, id_guid )
SELECT
 g.Nummer, 'S', date( '{0}', 'localtime' ), 'Mustermann', '{1}'
FROM
 V_Grafik_Haltungen_AKTIV g
WHERE
 ENUM IN ( {2} )
 
 /* nicht eintragen, wenn Haltungsnummer und Datum schon vorhanden */
 AND NOT EXISTS
 (
  SELECT
   1
  FROM 
   T_SI_HALTUNG_WARTUNGEN_MOBIL
  WHERE
   Haltungsnummer = g.Nummer
   AND Datum = date( '{0}', 'localtime' )
 )
",
System.DateTime.Now.ToShortDateString().Substring(6,4) + "-" + System.DateTime.Now.ToShortDateString().Substring( 3,2 ) + "-" + System.DateTime.Now.ToShortDateString().Substring( 0,2 ),
System.Guid.NewGuid().ToString(),
               hENum
            );


            if ( !m_DbSQLite.SQLAktion( sSQL ) ) {

               AusStatus = m_DbSQLite.AusStatus;
               return false;
            }

            // The summed affected rows give the count reported in AusStatus, and zero is still
            // reported as ok.
            iAnzEingefuegt += m_DbSQLite.DatensaetzeBetroffen;
         }
         m_DbSQLite.TransaktionBeenden();

         AusStatus = $"ok: {iAnzEingefuegt} Wartungen eingetragen";

         m_DbSQLite.Schliessen();

         return true;
      }
   }
}
