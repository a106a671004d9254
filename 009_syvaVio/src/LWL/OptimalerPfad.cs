using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using Autodesk.Fdo.Fdo.Utilities.BulkCopy;

using SYVELIO;
using SYVELIO.FdoDienste;

using OSGeo.FDO;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.ClientServices;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Connections.Capabilities;
using OSGeo.FDO.Geometry;

using static SYVELIO.Dijkstra;

namespace syvaVio.LWL {


   /// <summary>
   /// ermitteln des optimalen Pfades für LWL-Strecken
   /// </summary>
   public class OptimalerPfad : IDisposable {

      /// <summary>
      /// Fdo Provider (Wird für SDF verwendet)
      /// </summary>
      private FdoDienste.FdoProvider m_FdoProvider;

      /// <summary>
      /// Db3Pfad
      /// </summary>
      public string EinUdvDb3Pfad { get; set; }

      /// <summary>
      /// Name exitierender SDF-Kanal, aus dem Kanalsicht abgeleitet wird
      /// (diese Datei wird angepasst um Rohre und Symbole für die kürzeste Strecke zu generieren)
      /// </summary>
      public string EinSDFLesen { get; set; }

      /// <summary>
      /// Name SDF-Kanal, welche Rohre und Symbole für die kürzeste Strecke enthält
      /// </summary>
      public string EinSDFErgebnis { get; set; }

      /// <summary>
      /// Name der SQlite-Getabase, in der darauszulesende Einzelergebnisse (Rohrnummern) hinterlegt wird
      /// </summary>
      public string EinSQLiteErgebnis { get; set; }

      /// <summary>
      /// Statusmeldung im Fehlerfall 
      /// </summary>
      public string AusStatus { get; set; }

      /// <summary>
      /// Fenster, das die Anzeige von SDFLesen umschließt
      /// (wird benötigt, weil möglw. die Rohre der längsten Leitung aus des Sichtbereich fliegen könnten)
      /// </summary>
      public PunktMinMax AusFenster { get; set; }

      DBSQLite m_UdvDb3 = new DBSQLite();
      DBSQLite m_DBErgeb = new DBSQLite();
      SQLiteCommand m_DBCmdErgebnis;

      Stopwatch m_StoppUhr = new Stopwatch();

      string m_Knoten_Von;
      string m_Knoten_Nach;

      public OptimalerPfad( FdoDienste.FdoProvider FdoProviderEin = FdoDienste.FdoProvider.Undefiniert ) {

         AusStatus = "ok";
         m_FdoProvider = FdoProviderEin;
      }





      /// <summary>
      /// eine Kabelsicht ( <EinSDFLesen> ) auf den optimalen Pfad ( <EinSDFErgebnis> ) reduzieren
      /// setzt voraus, dass Properties dass Eingabedatei bereits DND und KABELNUMMER enhält
      /// </summary>
      /// <param name="sKnotenVonENumEin">ENum des Startknotens</param>
      /// <param name="sKnotenNachENumEin">ENum des Zielknotens</param>
      /// <param name="AnzahlFasernFreiEin">Mindestanzahl freier Fasern</param>
      /// <returns>OK</returns>
      public bool Ausführen( string sKnotenVonENumEin, string sKnotenNachENumEin, int AnzahlFasernFreiEin ) {

         // Measures the run; the stopwatch is started here and never read in this class.
         m_StoppUhr.Start();

         string sSQL;

         // Only the part before the first dot is used, so "4711.3" gives 4711. A part that is not
         // an integer throws here, outside any try block.
         int iKnotenVonEingabeENum = Convert.ToInt32( Regex.Split( sKnotenVonENumEin, @"\." )[0] );
         int iKnotenNachEingabeENum = Convert.ToInt32( Regex.Split( sKnotenNachENumEin, @"\." )[0] );

         // Datenbankverbindung udv
         if ( !InitSQLite() ) {

            return false;
         }


         // Knotennummer anhand der ENums ermitteln
         string sSQLKnoten =
@"
SELECT
 id_knoten 
FROM 
 [Telekomm > Verwaltung > Auskunftssystem > optimale Strecke > LWL > Knoten]
 
WHERE
 ENum = {0}
";

         // Index 0 is the start node and index 1 the target node. m_Knoten_Von and m_Knoten_Nach
         // read them back in this order.
         List<int> iENumEingabeZuKonten = new List<int>();
         iENumEingabeZuKonten.Add( iKnotenVonEingabeENum );
         iENumEingabeZuKonten.Add( iKnotenNachEingabeENum );

         List<string> sIdKnotenGefunden = new List<string>();

         foreach ( int iENumEingabe in iENumEingabeZuKonten ) {

            sSQL = string.Format( sSQLKnoten, iENumEingabe );

            if ( !m_UdvDb3.SQLAbfrage( sSQL ) ) {

               AusStatus = m_UdvDb3.AusStatus;
               return false;
            }


            // An ENum with no node row stops the run before the graph is built.
            if ( !m_UdvDb3.Reader.Read() ) {

               AusStatus = $"Knoten unzulässig!";
               return false;
            }

            sIdKnotenGefunden.Add( m_UdvDb3.Reader[0].ToString() );
            // The reader must be closed before the next query on m_UdvDb3 opens a new one.
            m_UdvDb3.Reader.Close();
         }


         // Knoten-IDs übernehmen
         m_Knoten_Von = sIdKnotenGefunden[0];
         m_Knoten_Nach = sIdKnotenGefunden[1];


         // GraphEingabedaten holen
         List<Kante> Kanten = new List<Kante>();
         Dictionary<string, Knoten> KnotenListe = new Dictionary<string, Knoten>();

         // AnzahlFasernFreiEin is the minimum. With 12 requested, a cable with exactly 12 free
         // fibres enters the graph.
         sSQL =
@"
SELECT 
 * 
FROM
 [Telekomm > Verwaltung > Auskunftssystem > optimale Strecke > LWL > Kabel]
 
WHERE
 ANZ_FASERN_FREI >= {0}
";

         sSQL = string.Format( sSQL, AnzahlFasernFreiEin );

         if ( !m_UdvDb3.SQLAbfrage( sSQL ) ) {

            AusStatus = m_UdvDb3.AusStatus;
            return false;
         }


         while ( m_UdvDb3.Reader.Read() ) {

            string sKnotenVon = m_UdvDb3.Reader["Id_Knoten_von"].ToString();
            // A node enters KnotenListe only through a cable that passed the fibre filter. The
            // check below relies on this.
            if ( !KnotenListe.ContainsKey( sKnotenVon ) ) {

               KnotenListe[sKnotenVon] = new Knoten( sKnotenVon );
            }

            string sKnotenNach = m_UdvDb3.Reader["Id_Knoten_nach"].ToString();
            if ( !KnotenListe.ContainsKey( sKnotenNach ) ) {

               KnotenListe[sKnotenNach] = new Knoten( sKnotenNach );
            }

            double iGewicht = Convert.ToDouble( m_UdvDb3.Reader["Laenge"] );
            //check erst mal schnell
            iGewicht = 1;

            // pfade hinzufügen
            Kante ein = new Kante( new Knoten( sKnotenVon ), new Knoten( sKnotenNach ), iGewicht );
            Kanten.Add( ein );

            ein = new Kante( new Knoten( sKnotenNach ), new Knoten( sKnotenVon ), iGewicht );
            Kanten.Add( ein );
         }

         m_UdvDb3.Reader.Close();


         // prüfen, ob Knoten im Graph enthalten sind
         foreach ( string sIdKnoten in sIdKnotenGefunden ) {

            if ( !KnotenListe.ContainsKey( sIdKnoten ) ) {

               AusStatus = "keine Verbindung mit gesuchter Faseranzahl gefunden!";
               return false;
            }
         }

         // kürzesten Weg ermitteln
         Dijkstra dijkstra = new Dijkstra( Kanten );
         List<Knoten> Pfad = new List<Knoten>( dijkstra.PfadZuKnotenErmitteln( KnotenListe[m_Knoten_Von], KnotenListe[m_Knoten_Nach] ) );


         // prüfen, ob Pfad brauchbar
         if ( Pfad.Count < 2 ) {

            AusStatus = "keine Verbindung mit gesuchter Faseranzahl gefunden!";
            return false;
         }


         // hier von wird verwendet, um zu prüfen, ob das übergebene von und nach Knoten mit einer Kabelnummer verbunden ist
         // wenn nicht, muss dann die falsche Richtung angefordert werden
         string hier_von = "";

         // kürzesten Weg in Ergebnistabelle schreiben
         for ( int i = 0; i < Pfad.Count; i++ ) {

            string hier_nach = Pfad[i].Name;

            if ( i > 0 ) {

               try {

                  // Parameter positions follow the column order of T_LWL_DIJKSTRA: SORTIERINDEX,
                  // ID_KNOTEN_VON, ID_KNOTEN_NACH.
                  m_DBCmdErgebnis.Parameters[0].Value = i;
                  m_DBCmdErgebnis.Parameters[1].Value = hier_von;
                  m_DBCmdErgebnis.Parameters[2].Value = hier_nach;

                  m_DBCmdErgebnis.ExecuteNonQuery();
               }
               catch ( Exception ex ) {

                  AusStatus = ex.Message + "\n" + ex.StackTrace;
                  return false;
               }
            }

            // The current node becomes the start of the next section.
            hier_von = hier_nach;
         }



         // Ergebnissql unlocken
         m_DBErgeb.TransaktionBeenden();


         // Datenbankverbindung aufbauen
         sSQL = string.Format( "attach database \"{0}\" as cvUDV", EinUdvDb3Pfad?.Replace( "\"", "\"\"" ) );
         if ( !m_DBErgeb.SQLAktion( sSQL ) ) {

            AusStatus = m_DBErgeb.AusStatus;
            return false;
         }


         // Ergebnisabfrage für die Streckenbeschreibung
         sSQL =
@"
create table T_Ergebnis_Strecke as
SELECT
 dij.sortierindex as [lfde.Nr],
 kv.Typ || ' ' || dij.id_knoten_von || ' - ' || kv.Name as [von Knoten],
 kn.Typ || ' ' || dij.id_knoten_nach || ' - ' || kn.Name as [nach Knoten],
 erg.Kabelnummer,
 erg.kabeltyp,
 erg.[Kabellänge (m)],
 erg.[Fasern frei],
 erg.[Fasern gesamt],
 erg.[Fasern belegt],
 erg.[Fasern defekt],
 erg.[Fasern verfügbar],
 erg.enum
 
FROM
 T_LWL_Dijkstra dij
  JOIN cvUDV.[Telekomm > Verwaltung > Auskunftssystem > optimale Strecke > LWL > Ergebnisse] erg
   ON
    (dij.id_knoten_von = erg.[von Knoten] AND dij. id_knoten_nach = erg.[nach Knoten])
    OR
    (dij.id_knoten_von = erg.[nach Knoten] AND dij. id_knoten_nach = erg.[von Knoten])


  JOIN cvUDV.[Telekomm > Verwaltung > Auskunftssystem > optimale Strecke > LWL > Knoten] kv
   ON kv.nummer = dij.id_knoten_von


  JOIN cvUDV.[Telekomm > Verwaltung > Auskunftssystem > optimale Strecke > LWL > Knoten] kn
   ON kn.nummer = dij.id_knoten_nach


ORDER BY
 1 
";

         if ( !m_DBErgeb.SQLAktion( sSQL ) ) {

            AusStatus = m_DBErgeb.AusStatus;
            return false;
         }



         // Ergebnisabfrage für die Knotenbeschreibung
         sSQL =
@"
create table T_Ergebnis_Knoten as
SELECT DISTINCT
 kn.nummer,
 kn.name,
 kn.typ,
 kn.enum 
 
FROM
 T_LWL_Dijkstra dij
  JOIN cvUDV.[Telekomm > Verwaltung > Auskunftssystem > optimale Strecke > LWL > Knoten] kn
   ON kn.id_knoten = dij.id_knoten_von OR kn.id_knoten = dij.id_knoten_nach 
";


         if ( !m_DBErgeb.SQLAktion( sSQL ) ) {

            AusStatus = m_DBErgeb.AusStatus;
            return false;
         }


         // SDF schreiben
         if ( !SDFSchreiben() ) {

            return false;
         }

         return true;
      }



      #region SQLite
      /// <summary>
      /// SQLite-Datenbank initialisieren
      /// </summary>
      /// <returns>OK</returns>
      bool InitSQLite() {

         // DB konfigurieren
         string sConn = string.Format( "Data Source={0};FailIfMissing=true;Read Only=True", EinUdvDb3Pfad );

         m_UdvDb3.FehlerMeldungAusgeben = false;
         if ( !m_UdvDb3.Verbinden( sConn ) ) {

            AusStatus = m_UdvDb3.AusStatus;
            return false;
         }


         // Db zu Ergebnisdatenbank verbinden
         try {

            // An old result file is deleted, so that CREATE TABLE below does not fail on existing
            // tables.
            if ( File.Exists( EinSQLiteErgebnis ) ) {

               File.Delete( EinSQLiteErgebnis );
            }

            sConn = string.Format( "Data Source={0};FailIfMissing=false", EinSQLiteErgebnis );

            m_DBErgeb.FehlerMeldungAusgeben = false;
            if ( !m_DBErgeb.Verbinden( sConn ) ) {

               AusStatus = m_DBErgeb.AusStatus;
               return false;
            }
            // This transaction covers the table creation and all path inserts. Ausführen ends it
            // before the ATTACH.
            m_DBErgeb.TransaktionBeginnen();



            // Tabelle mit dem Ergebnis anlegen
            string sSQL =
@"
create table T_LWL_DIJKSTRA
(
 SORTIERINDEX    INTEGER,
 ID_KNOTEN_VON   TEXT,
 ID_KNOTEN_NACH  TEXT
)
";

            // The command object is used twice: first to create the table, then as the prepared
            // insert used by Ausführen.
            m_DBCmdErgebnis = new SQLiteCommand( m_DBErgeb.Verbindung );
            m_DBCmdErgebnis.CommandText = sSQL;
            m_DBCmdErgebnis.ExecuteNonQuery();


            // Einfügestatement für Ergebnistabelle 
            m_DBCmdErgebnis.Parameters.Clear();

            m_DBCmdErgebnis.Parameters.Add( new SQLiteParameter( System.Data.DbType.Int32 ) );
            m_DBCmdErgebnis.Parameters.Add( new SQLiteParameter( System.Data.DbType.String ) );
            m_DBCmdErgebnis.Parameters.Add( new SQLiteParameter( System.Data.DbType.String ) );

            m_DBCmdErgebnis.CommandText = "INSERT INTO [T_LWL_DIJKSTRA] VALUES( ?, ?, ? )";
         }
         catch ( Exception ex ) {

            AusStatus = ex.Message + "\n" + ex.StackTrace;
            return false;
         }


         return true;
      }
      #endregion



      #region Sachdatenkanal
      /// <summary>
      /// SDF-Datei zurückschreiben und ein Sichtfenster dafür aufbauen
      /// </summary>
      /// <returns>ok</returns>
      bool SDFSchreiben() {

         string sSQL;


         // evtl. vorhandene SDF-ausgabedatei löschen
         try {

            // SDFErzeugen creates the result file new, so any old file is removed first.
            if ( System.IO.File.Exists( EinSDFErgebnis ) ) {

               System.IO.File.Delete( EinSDFErgebnis );
            }
         }
         catch ( Exception ex ) {

            AusStatus = string.Format( "kann {0} nicht löschen!\n\n{1}", EinSDFErgebnis, ex.Message );
            return false;
         }


         IConnection srcConnection = null;
         IConnection dstConnection = null;

         try {

            // FDO Verbindung aufbauen
            IConnectionManager connMan = FeatureAccessManager.GetConnectionManager();



            // SDF-Ergebnisdatei anlegen
            FdoDienste clsFdoDienste = new FdoDienste( m_FdoProvider );
            if ( !clsFdoDienste.SDFErzeugen( EinSDFErgebnis ) ) {

               AusStatus = clsFdoDienste.AusStatus;
               return false;
            }
            clsFdoDienste.VerbindungSchliessen();




            // BulkCopy vorbereiten
            BulkCopy bulkCopy = new BulkCopy();
            // Up to 10000 features are written per transaction.
            bulkCopy.TransactionSize = 10000;

            // Process the data 
            bulkCopy.Options = 4;


            // Die Feature-Connection öffnen
            srcConnection = connMan.CreateConnection( clsFdoDienste.GibProviderName() );
            dstConnection = connMan.CreateConnection( clsFdoDienste.GibProviderName() );

            // verbinden als LESEN
            string sverb = string.Format( "File={0};ReadOnly=TRUE", EinSDFLesen );
            srcConnection.ConnectionString = sverb;
            srcConnection.Open();


            // verbinden als SCHREIBEN
            sverb = string.Format( "File={0};ReadOnly=FALSE", EinSDFErgebnis );
            dstConnection.ConnectionString = sverb;
            dstConnection.Open();


            IConnectionCapabilities connCaps = dstConnection.ConnectionCapabilities;
            bool supportsTransactions = connCaps.SupportsTransactions();


            // Arbeitsquelle festlegen
            bulkCopy.SourceConnection = srcConnection;
            bulkCopy.TargetConnection = dstConnection;


            // Schema kopieren
            MappingSchemaCollection schemaColl = bulkCopy.MappingSchemas;
            MappingSchema schemaMapping = new MappingSchema();
            schemaMapping.SourceSchemaName = clsFdoDienste.GibSchemaName();
            schemaMapping.TargetSchemaName = clsFdoDienste.GibSchemaName();
            schemaColl.Add( schemaMapping );

            // zu kopierende Klassen
            List<string> FeatClassNames = new List<string>();
            FeatClassNames.Add( "Polylinie" );
            FeatClassNames.Add( "Symbol" );

            // Filterung für alle Klassen (Rohre/Symbole) erstellen
            foreach ( string FeatClassName in FeatClassNames ) {

               StringBuilder SicherheitsString = new StringBuilder();


               // SQL für jeweilige Klasse (Pollyline/Symbol) vorbereiten
               sSQL = string.Format( "SELECT ENum FROM [{0}] WHERE ENum IS NOT NULL",
                                     FeatClassName == "Polylinie" ? "T_Ergebnis_Strecke" : "T_Ergebnis_Knoten"
                                    );


               // SQL ausführen und für alle gefundenen Datensätze Treffer anhängen (dieser wird in der FDO-Abfrage verwendet)
               if ( !m_DBErgeb.SQLAbfrage( sSQL ) ) {

                  AusStatus = m_DBErgeb.AusStatus;
                  return false;
               }


               while ( m_DBErgeb.Reader.Read() ) {

                  if ( SicherheitsString.Length > 0 ) {

                     SicherheitsString.Append( ", " );
                  }

                  // ENums are quoted with doubled single quotes. ENums 10 and 11 give "'10',
                  // '11'".
                  SicherheitsString.Append( "'" + m_DBErgeb.Reader["ENum"].ToString().Replace( "'", "''" ) + "'" );
               }

               m_DBErgeb.Reader.Close();


               // Prüfung, ob überhaupt was in der Tabelle steht
               if ( SicherheitsString.Length == 0 ) {

                  continue;
               }


               // Copy Filter
               sSQL = string.Format( "ENum in ( {0} )", SicherheitsString.ToString() );


               // kopieren definieren
               MappingClassCollection classColl = schemaMapping.MappingClasses;
               MappingClass classMapping = new MappingClass();


               classMapping.SourceClassName = FeatClassName;
               classMapping.TargetClassName = FeatClassName;

               try {

                  // If parsing fails, the class is not added and the Execute below copies no
                  // features for it.
                  classMapping.Filter = OSGeo.FDO.Filter.Filter.Parse( sSQL );
                  classColl.Add( classMapping );
               }
               catch {
               }



               // Elemente aud disk schreiben
               bulkCopy.Execute();


               // danach Thema und Tooltipp setzen
               string sThema = "LWL-optimaler Pfad";

               // sSQL still holds the copy filter, so only the features just copied are tagged
               // with the theme.
               _ = SDFPropertyAktualisieren( dstConnection, FeatClassName, "Thema", sSQL, sThema );

               // The tooltip update selects by the theme just set.
               sSQL = string.Format( "Thema = '{0}'", sThema );

               // In a verbatim string, \n stays as backslash and n in the stored tooltip text.
               string wert = string.Format(
@"\n\noptimaler Pfad von Knoten: {0} nach Knoten: {1}",
                  m_Knoten_Von,
                  m_Knoten_Nach
               );

               _ = SDFPropertyAktualisieren( dstConnection, FeatClassName, "TooltipDyn", sSQL, wert );


               // aufräumen
               classColl.Clear();
            }




            // Verbindungen schließen
            supportsTransactions = connCaps.SupportsTransactions();

            srcConnection.Close();
            dstConnection.Close();



            // nächster Schritt: Neuer Fenster
            AusFenster = new PunktMinMax();


            // verbinden als LESEN
            sverb = string.Format( "File={0};ReadOnly=TRUE", EinSDFErgebnis );
            dstConnection.ConnectionString = sverb;
            dstConnection.Open();


            // Komplette Geodatei durchsuchen, alle Verbindungen hinzufügen und das Ergebnis in ein Fenster verpacken

            // GeometryFactory
            FgfGeometryFactory gf = new FgfGeometryFactory();

            // FDO Command erstellen
            ISelect aCmd = (ISelect)dstConnection.CreateCommand( OSGeo.FDO.Commands.CommandType.CommandType_Select );

            // wieder einen Filter, dass nur Polylines abgefragt werden (komplette Klassen sind per Envelope verfügbar)
            sSQL = string.Format( "CyraRia:{0}", "Polylinie" );
            // The class name must carry the schema prefix, here CyraRia.
            aCmd.SetFeatureClassName( sSQL );


            // Cmd ausführen
            IFeatureReader dr = aCmd.Execute();


            // Alle gefundenen Klassen durchlaufen
            if ( dr != null ) {
               while ( dr.ReadNext() ) {

                  // Each envelope adds its min and max corner, so the window encloses every copied
                  // polyline.
                  byte[] Geometry = dr.GetGeometry( "Geometrie" );
                  OSGeo.FDO.Geometry.IGeometry RohrGeometry = gf.CreateGeometryFromFgf( Geometry );


                  // Min/Max-Punkte des Rohrs zum ausgabefenster hinzufügen
                  Komplex komp = new Komplex( RohrGeometry.Envelope.MinX, RohrGeometry.Envelope.MinY );
                  AusFenster.NeuerPunkt( komp );


                  komp = new Komplex( RohrGeometry.Envelope.MaxX, RohrGeometry.Envelope.MaxY );
                  AusFenster.NeuerPunkt( komp );

               }
            }


            // FdoReader schließen
            if ( dr != null ) {

               dr.Close();
               dr.Dispose();
            }


            // Verbindung schließen
            dstConnection.Close();
         }
         catch ( Exception ex ) {

            AusStatus = ex.Message + "\n" + ex.StackTrace;
            return false;
         }
         finally {

            if ( srcConnection != null && srcConnection.ConnectionState != System.Data.ConnectionState.Closed ) {

               srcConnection.Close();
            }
            if ( dstConnection != null && dstConnection.ConnectionState != System.Data.ConnectionState.Closed ) {

               dstConnection.Close();
            }
         }

         return true;
      }
      #endregion Sachdatenkanal



      #region Sachdatenaktualisierung
      /// <summary>
      /// Sets PropName to WertNeu on all features of the class that match Filter. It returns the
      /// number of updated features, or 0 with AusStatus set on error.
      /// </summary>
      int SDFPropertyAktualisieren( OSGeo.FDO.Connections.IConnection FdoVerb, string FeatureClassNameEin, string PropName, string Filter, string WertNeu ) {

         // Hauptschlüssel
         PropertyValue ePropHauptschlüssel = new PropertyValue();

         // zzgl. Properties fürs Update Statement
         try {

            OSGeo.FDO.Commands.Feature.IUpdate UpdateCmd = (OSGeo.FDO.Commands.Feature.IUpdate)FdoVerb.CreateCommand( OSGeo.FDO.Commands.CommandType.CommandType_Update );
            // The class name is qualified with the CyraRia schema, like the read in SDFSchreiben.
            UpdateCmd.SetFeatureClassName( "CyraRia:" + FeatureClassNameEin );

            // where Bedingung
            UpdateCmd.SetFilter( Filter );

            OSGeo.FDO.Commands.PropertyValueCollection PropColl = UpdateCmd.PropertyValues;


            // zu ändernden Wert übergeben
            OSGeo.FDO.Expression.DataValue dataValue = new OSGeo.FDO.Expression.DataValue( WertNeu );
            ePropHauptschlüssel.SetName( PropName );
            ePropHauptschlüssel.Value = dataValue;
            PropColl.Add( ePropHauptschlüssel );


            // übernehmen
            return UpdateCmd.Execute();
         } catch ( Exception ex ) {

            AusStatus = ex.Message + "\n" + ex.StackTrace;
            return 0;
         }
      }
      #endregion Sachdatenaktualisierung



      #region Freigeben / Disposed    
      /// <summary>
      /// Datenbankverbindungen freigeben
      /// </summary>
      private void Schliessen() {

         try {

            m_UdvDb3?.Dispose();
            m_DBErgeb?.Dispose();
            m_DBCmdErgebnis?.Dispose();


            GC.Collect();
         } catch ( Exception ) { }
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
      ~OptimalerPfad() {

         Dispose();
      }
      #endregion
   }
}
