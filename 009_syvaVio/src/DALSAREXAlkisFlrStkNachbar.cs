/*
 * Finds the parcels that border a given parcel, copies those parcels and the parcel itself from a
 * source SDF into a new SDF, and reports their extent and related attribute data. Analysieren runs
 * the steps in a fixed order. Init opens the SQLite connection and shortens EinENum. SDFSchreiben
 * then finds the neighbours through shared boundary points, bulk-copies the Polygon features, tags
 * them, measures their extent and loads a query result. Schliessen closes the connection. The
 * SQLite wrapper and the chosen FDO provider are shared by all of these steps, and every outcome
 * is reported through AusStatus and the other Aus properties.
 */
using System;
using System.Text;
using SYVELIO.FdoDienste;
using OSGeo.FDO;
using OSGeo.FDO.ClientServices;
using Autodesk.Fdo.Fdo.Utilities.BulkCopy;
using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Filter;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Connections.Capabilities;
using System.IO;
using System.Data;
using System.Data.SQLite;
using OSGeo.FDO.Geometry;

namespace syvaVio
{
    /// <summary>
    /// A caller sets the Ein properties and calls Analysieren, then reads AusStatus and, on
    /// success, AusENumListe, AusFenster and AusDataTable.
    /// </summary>
    public class DALSAREXAlkisFlrStkNachbar : IDisposable
    {
        #region interface
        /// <summary>
        /// SQLite-Ausgangsdatei
        /// </summary>
        public string EinSQLitePfad { get; set; }

        /// <summary>
        /// ENum des Flurstücks
        /// </summary>
        public string EinENum { get; set; }

        /// <summary>
        /// SDF-Ausgangsdatei
        /// </summary>
        public string EinSDFPfad { get; set; }
        
        /// <summary>
        /// SDF-Ergebnissdatei
        /// </summary>
        public string EinSDFErgebnis { get; set; }
        
        /// <summary>
        /// Wenn != "ok": Fehlermeldung
        /// </summary>
        public string AusStatus { get; set; }

        /// <summary>
        /// Minimale und maximale x und y Werte der Nachbarflurstücke
        /// </summary>
        public SYVELIO.PunktMinMax AusFenster { get; set; }
        
        /// <summary>
        /// Liste der ENums der Nachbarflurstück, Komma-getrennt
        /// </summary>
        public string AusENumListe { get; set; }
        
        /// <summary>
        /// Tabelle mit den UDV-Fragen an das betreffende Flurstück
        /// </summary>
        public DataTable AusDataTable { get; set; }

        #endregion

        #region private Deklarationen und Implementierungen

        /// <summary>
        /// Opened in Init, queried twice in SDFSchreiben and disposed by Schliessen, so one
        /// connection serves the whole analysis.
        /// </summary>
        private SYVELIO.DBSQLite m_DbSIR3S = new SYVELIO.DBSQLite();

        /// <summary>
        /// Set by the constructor; it is passed to FdoDienste and also selects the feature class
        /// name in SDFPropertyAktualisieren.
        /// </summary>
        FdoDienste.FdoProvider m_FdoProvider;

        /// <summary>
        /// Returns false only when the connection cannot be opened, with the wrapper's message
        /// copied into AusStatus.
        /// </summary>
        private bool Init()
        {
            AusStatus = "ok";

            string Pfad;
            // Dateien nur schreibbar von der UDV geöffnet werden
            if (m_DbSIR3S.Verbindung.State != ConnectionState.Open)
            {
                // FailIfMissing makes a missing file an error rather than a newly created empty
                // database, and Read Only keeps this class from writing to it.
                Pfad = string.Format("Data Source={0};FailIfMissing=true;Read Only=True",
                    EinSQLitePfad);
                m_DbSIR3S.FehlerMeldungAusgeben = false;
                // A connection that is already open is reused, so a second call skips this block.
                if (!m_DbSIR3S.Verbinden(Pfad))
                {
                    AusStatus = m_DbSIR3S.AusStatus;
                    return false;
                }
            }
            m_DbSIR3S.FehlerMeldungAusgeben = false;

            string[] substr;
            // Keeps only the text before the first dot: "1234.5" becomes "1234", and a value with
            // no dot is unchanged.
            substr = System.Text.RegularExpressions.Regex.Split(EinENum, @"\.");
            EinENum = substr[0];

            return true;
        }

        /// <summary>
        /// Returns false at the first failing stage with AusStatus set. The stages are neighbour
        /// lookup, SDF copy and extent, and the attribute query. Later stages rely on the neighbour
        /// list built first.
        /// </summary>
        private bool SDFSchreiben()
        {
            string SQL;
            string Pfad;

            StringBuilder NachbarENums;

            try
            {
                // vorhandene Datei löschen
                if (File.Exists(EinSDFErgebnis)) File.Delete(EinSDFErgebnis);
            }
            catch (Exception ex)
            {
                AusStatus = string.Format("kann {0} nicht löschen!\n\n{1}", EinSDFErgebnis, ex.Message);
                return false;
            }

            // Two parcels count as neighbours when they have a boundary point with exactly equal x
            // and y. DISTINCT collapses the many shared points of one neighbour into a single row,
            // and the last condition keeps the parcel from listing itself.
            SQL = 
@"SELECT 
 distinct p2.enum
FROM 
 [ALKIS > Verwaltung > Grenzpunkte] p1,
 [ALKIS > Verwaltung > Grenzpunkte] p2
WHERE 
 p1.ENum = @ENum
 AND p1.x = p2.x
 AND p1.y = p2.y
 AND p1.enum <> p2.enum";

            NachbarENums = new StringBuilder();
            try
            {
                using (SQLiteCommand Befehl = new SQLiteCommand(SQL, m_DbSIR3S.Verbindung))
                {
                    long ENumZahl;
                    // Bound as a long when EinENum parses as an integer, and as text otherwise.
                    Befehl.Parameters.AddWithValue("@ENum", long.TryParse(EinENum, out ENumZahl) ? (object)ENumZahl : EinENum);
                    using (SQLiteDataReader Leser = Befehl.ExecuteReader())
                    {
                        while (Leser.Read())
                        {
                            if (NachbarENums.Length > 0)
                                NachbarENums.Append(", ");
                            // Produces a quoted list such as '11', '12', which is the form the FDO
                            // IN filters below expect.
                            NachbarENums.Append("'" + Leser["ENum"].ToString() + "'");
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                AusStatus = ex.Message;
                return false;
            }
            // A parcel with no shared points ends the analysis here, before any SDF file is
            // created.
            if (NachbarENums.Length == 0)
            {
                AusStatus = "keine Nachbarflurstücke gefunden!";
                return false;
            }
            // Example: "'11', '12'" becomes "11,12".
            AusENumListe = NachbarENums.ToString().Replace("'", "").Replace(", ", ",");
            
            try
            {
                IConnectionManager ConManager = FeatureAccessManager.GetConnectionManager();

                // Eine neue SDF-Datei erzeugen
                FdoDienste fdoDienste = new FdoDienste(m_FdoProvider);
                // Creates the empty target file. Its helper connection is closed so the bulk copy
                // can open the file on its own connection.
                if (!fdoDienste.SDFErzeugen(EinSDFErgebnis))
                {
                    AusStatus = fdoDienste.AusStatus;
                    return false;
                }
                fdoDienste.VerbindungSchliessen();

                // BulkCopy Klasse instantiieren
                BulkCopy BC = new BulkCopy();
                BC.TransactionSize = 10000; //How many records to insert before committing the transaction. Default value = 0

                // The copy fails rather than silently losing data it cannot map.
                BC.Options = BulkCopyOptions.ErrorOnDataLoss;

                // Quell- und Ziel-Connection instantiieren
                IConnection srcConn = ConManager.CreateConnection(fdoDienste.GibProviderName());
                // Source and target use the same provider, so one schema mapping fits both.
                IConnection dstConn = ConManager.CreateConnection(fdoDienste.GibProviderName());

                // Connection Parameter aus den Feldern 
                Pfad = string.Format("File={0};ReadOnly=TRUE", EinSDFPfad);
                srcConn.ConnectionString = Pfad;
                srcConn.Open();

                // Ziel-SDF-Datei öffnen
                Pfad = string.Format("File={0};ReadOnly=FALSE", EinSDFErgebnis);
                dstConn.ConnectionString = Pfad;
                dstConn.Open();
                IConnectionCapabilities connCap = dstConn.ConnectionCapabilities;
                connCap.SupportsTransactions();

                // Quell- und Ziel-Connection an Bulkcopy anhängen
                BC.SourceConnection = srcConn;
                BC.TargetConnection = dstConn;

                // MappingSchemaCollection holen
                MappingSchemaCollection collSchemaMappings = BC.MappingSchemas;

                MappingSchema MapSchema = new MappingSchema();

                // Source and target share one schema name, which is also used later to address the
                // copied class.
                MapSchema.SourceSchemaName = MapSchema.TargetSchemaName = fdoDienste.GibSchemaName();

                // Hinzufügen des Mappings für diesen Schema
                collSchemaMappings.Add(MapSchema);

                // Example: with EinENum "10" and neighbours '11', '12' this gives "ENum in ('11',
                // '12') OR ENum = '10'", so the source parcel is copied as well.
                SQL = string.Format("ENum in ({0}) OR ENum = '{1}'", NachbarENums.ToString(), EinENum.Replace("'", "''"));

                // Hinzufügen von eine Klasse
                MappingClassCollection collClassMappings = MapSchema.MappingClasses;
                MappingClass MapClass = new MappingClass();
                // Only the Polygon class is mapped, so other classes in the source SDF are not
                // copied.
                MapClass.SourceClassName = "Polygon";
                MapClass.TargetClassName = "Polygon";
                MapClass.Filter = Filter.Parse(SQL);
                collClassMappings.Add(MapClass);

                // BulkCopy ausführen
                BC.Execute();

                SQL = string.Format("ENum in ({0})", NachbarENums.ToString());
                // Neighbours and the source parcel get different Thema values. The neighbour query
                // excludes the parcel's own ENum, so the two updates touch separate features.
                SDFPropertyAktualisieren(dstConn, "Thema", SQL, "Nachbar_Flurstück");
                    
                SQL = string.Format("ENum in ('{0}')", EinENum.Replace("'", "''"));
                SDFPropertyAktualisieren(dstConn, "Thema", SQL, "Quell_Flurstück");

                connCap.SupportsTransactions();

                srcConn.Close();
                dstConn.Close();

                // Maximale Ausmaße des SDF=Nachbarn bestimmen
                AusFenster = new SYVELIO.PunktMinMax();

                Pfad = string.Format("File={0};ReadOnly=TRUE", EinSDFErgebnis);
                dstConn.ConnectionString = Pfad;
                // The target was closed after the update, so it is reopened read-only just to read
                // geometries.
                dstConn.Open();

                SYVELIO.Komplex xy;
                FgfGeometryFactory gf = new FgfGeometryFactory();

                ISelect selectCmd = (ISelect)dstConn.CreateCommand(OSGeo.FDO.Commands.CommandType.CommandType_Select);
                // Forms the qualified class name "Schema:Polygon" from the mapped schema name.
                SQL = string.Format("{0}:{1}", MapSchema.SourceSchemaName, "Polygon");
                selectCmd.SetFeatureClassName(SQL);
                IFeatureReader featReader = selectCmd.Execute();
                if (featReader != null)
                {
                    while (featReader.ReadNext())
                    {
                        byte[] fgfByteArray = featReader.GetGeometry("Geometrie");
                        // Treats each Geometrie value as a polygon and uses only its outer ring.
                        // Holes cannot lie outside that ring, so they cannot widen the extent.
                        ILinearRing ring = ((IPolygon)gf.CreateGeometryFromFgf(fgfByteArray)).ExteriorRing;

                        // unterer linker Punkt
                        xy = new SYVELIO.Komplex(ring.Envelope.MinX, ring.Envelope.MinY);
                        AusFenster.NeuerPunkt(xy);
                        // oberer rechter Punkt
                        xy = new SYVELIO.Komplex(ring.Envelope.MaxX, ring.Envelope.MaxY);
                        AusFenster.NeuerPunkt(xy);
                    }
                }
                if (featReader != null)
                {
                    featReader.Close();
                    featReader.Dispose();
                }
                dstConn.Close();
            }
            catch(Exception ex)
            {
                // The stack trace is added to the message so the caller can tell which FDO step
                // failed.
                AusStatus = ex.Message + "\n" + ex.StackTrace;
                return false;
            };

            // Abfrage der UDV-Fragen an das Flurstück
            SQL = "SELECT Wert FROM [_UDV:T_Allgemeine_Parameter] WHERE Name = 'AlkisFlrStkNachbar > SQL'";
            if (!m_DbSIR3S.SQLAbfrage(SQL)) { AusStatus = m_DbSIR3S.AusStatus; return false; };
            if (m_DbSIR3S.Reader.Read())
            {
                SQL = m_DbSIR3S.Reader[0].ToString();
                // The placeholder gets the neighbour list without quotes, e.g. "11, 12" with
                // spaces, unlike AusENumListe. The source parcel is not in this list.
                SQL = SQL.Replace("^ENumListe", NachbarENums.ToString().Replace("'", ""));
                m_DbSIR3S.Reader.Close();
            }

            try
            {
                SQLiteDataAdapter SQLiteDataAdapter = new SQLiteDataAdapter(SQL, m_DbSIR3S.Verbindung);
                DataSet DataSet = new DataSet();

                // Results are loaded into a table named UDVSachdaten, and that table is handed out
                // as AusDataTable.
                SQLiteDataAdapter.Fill(DataSet, "UDVSachdaten");
                AusDataTable = DataSet.Tables["UDVSachdaten"];

                SQLiteDataAdapter.Dispose();
                GC.Collect();
            }
            catch (Exception ex)
            {
                AusStatus = ex.Message + "\n\n" + ex.StackTrace;
                return false;
            };

            return true;
        }

        /// <summary>
        /// Returns the number of updated features, or 0 after an exception, in which case AusStatus
        /// holds the message and stack trace.
        /// </summary>
        private int SDFPropertyAktualisieren(
                IConnection FdoVerb, string PropName, string Filter, string WertNeu)
        {
            PropertyValue PropertyValue = new PropertyValue();

            // The SDF provider uses the CyraRia schema and any other provider uses Default.
            string FeatureClassName = 
                m_FdoProvider == FdoDienste.FdoProvider.SDF ? "CyraRia:Polygon" : "Default:Polygon";

            // Create the command object
            try
            {
                IUpdate updateCommand = (IUpdate)FdoVerb.CreateCommand(OSGeo.FDO.Commands.CommandType.CommandType_Update);

                updateCommand.SetFeatureClassName(FeatureClassName);
                updateCommand.SetFilter(Filter);
                
                PropertyValueCollection PropVals = updateCommand.PropertyValues;
                DataValue dv = 
                        new OSGeo.FDO.Expression.DataValue(WertNeu);
                // Sets one property to one string value on every feature that the filter matches.
                PropertyValue.SetName(PropName);
                PropertyValue.Value = dv;
                PropVals.Add(PropertyValue);

                return updateCommand.Execute();
            }
            catch(Exception ex)
            {
                AusStatus = ex.Message + "\n" + ex.StackTrace;
                return 0;
            };
        }
        /// <summary>
        /// Exceptions are swallowed so that neither Analysieren nor the finalizer can fail while
        /// closing.
        /// </summary>
        private void Schliessen()
        {
            try
            {
                if (m_DbSIR3S != null) m_DbSIR3S.Dispose();
            }
            catch (Exception) { }
        }

        #region Dispose-Methode

        public void Dispose()
        {
            Schliessen();
        }
        /// <summary>
        /// Only releases the SQLite wrapper, the same work that Dispose does.
        /// </summary>
        ~DALSAREXAlkisFlrStkNachbar()
        {
            Dispose();
        }

        #endregion

        #endregion
        /// <summary>
        /// SDF is the default provider when none is given.
        /// </summary>
        public DALSAREXAlkisFlrStkNachbar(FdoDienste.FdoProvider FdoProviderEin = FdoDienste.FdoProvider.SDF)
        {
            m_FdoProvider = FdoProviderEin;
        }
        /// <summary>
        /// Analysieren des Eingangsflurstücks
        /// </summary>
        /// <returns>true wenn erfolgreich, sonst false (AusStatus enthält Infos)</returns>
        public bool Analysieren()
        {
            // Init must run first because it opens the connection and shortens EinENum. After a
            // failure the connection stays open until Dispose is called.
            if (!Init()) return false;
            if (!SDFSchreiben()) return false;
            
            // Closes the connection only after a successful run, and AusStatus keeps its "ok" from
            // Init.
            Schliessen();
            return true;
        }
    }
}
