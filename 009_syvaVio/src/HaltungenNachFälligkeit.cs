/*
 * Builds a new SDF map that holds only the sewer sections listed by a stored SQL query, grouped
 * and labelled by each row's "faellig" value. Analysieren runs Init, UDVAuswerten and SDFSchreiben
 * in that order; each returns false and leaves a message in AusStatus on failure, which ends the
 * run. Init opens the project SQLite database, loads the query text from the general parameter
 * table, materialises it as table T_Haltung_Faellig and locates the source SDF. UDVAuswerten
 * checks that the query returns rows and builds one GruppenInfo per "faellig" value. SDFSchreiben
 * copies each group's Polygon and Polylinie features, tags them, and computes the map extent. All
 * steps share one database connection whose single Reader must be closed before the next query.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using SYVELIO;
using SYVELIO.FdoDienste;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Connections.Capabilities;
using OSGeo.FDO.Filter;
using OSGeo.FDO.Geometry;
using Autodesk.Fdo.Fdo.Utilities.BulkCopy;


namespace syvaVio {
    public class HaltungenNachFälligkeit : IDisposable {
	    #region Membervariable

	    /// <summary>
	    /// Provider type passed to FdoDienste; it chooses the FDO provider name for both bulk-copy
	    /// connections.
	    /// </summary>
	    private FdoDienste.FdoProvider m_FdoProvider;
	    /// <summary>
	    /// Shared by every step; it is opened once in Init and disposed in Schliessen.
	    /// </summary>
	    private DBSQLite m_DbSIR3S = new DBSQLite();
	    private string m_AKS_StammOrdner;
	    /// <summary>
	    /// SQL text read from the parameter table; Init stores it as a table and UDVAuswerten runs
	    /// it again directly.
	    /// </summary>
	    private string m_Par_SQL_Haltung_Faellig;
	    private DBSQLite m_DbMem = new DBSQLite();
	    /// <summary>
	    /// Source SDF path set by Init; SDFSchreiben opens it read-only.
	    /// </summary>
	    private string m_SdfLesenPfad;
	    /// <summary>
	    /// Filled by UDVAuswerten with quoted ENum values; if it is still empty after reading, the
	    /// run stops with "keine Haltung gefunden!".
	    /// </summary>
	    private StringBuilder m_ENumListe = new StringBuilder();
	    /// <summary>
	    /// AusGruppenInfo is built only while this is true, and SDFSchreiben loops over that list.
	    /// </summary>
	    private bool m_fgGruppieren = true;

	    #endregion
	    #region Properties

        /// <summary>
        /// Project folder. It must contain the root folder that Init's regex looks for, and its
        /// last backslash segment is taken as the project name.
        /// </summary>
        public string EinAKSProjektPfad { get; set; }

        /// <summary>
        /// Output SDF path; SDFSchreiben deletes any existing file here and creates it again.
        /// </summary>
        public string EinSdfErgebnis { get; set; }

        public string EinSQLiteErgebnis { get; set; }

        public string AusStatus { get; set; }

        /// <summary>
        /// Bounding box of all Polylinie geometries in the output SDF, filled at the end of
        /// SDFSchreiben.
        /// </summary>
        public PunktMinMax AusFenster { get; set; }

        /// <summary>
        /// One entry per distinct "faellig" value, largest group first.
        /// </summary>
        public List<GruppenInfo> AusGruppenInfo { get; set; }



        /// <summary>
        /// GruppenWert is the trimmed "faellig" value, Anzahl its row count, FarbNr its 1-based
        /// rank in the count-descending order.
        /// </summary>
        public class GruppenInfo {
            public string GruppenWert = "";
            public int Anzahl;
            public int FarbNr;
        }

	    #endregion Properties


        public HaltungenNachFälligkeit(FdoDienste.FdoProvider FdoProviderEin = FdoDienste.FdoProvider.SDF) {
		    m_FdoProvider = FdoProviderEin;
        }

        /// <summary>
        /// Returns the trimmed Wert column for the parameter named ParaNameEin. False means either
        /// the query failed or no row exists, and AusStatus holds which. Single quotes in the name
        /// are doubled, so a name a'b is queried as 'a''b'.
        /// </summary>
        private bool GibParAllgemein(string ParaNameEin, out string WertAus) {
            WertAus = "";
            string cmd = string.Format("SELECT Wert FROM [_UDV:T_Allgemeine_Parameter] WHERE Name = '{0}'", ParaNameEin.Replace("'", "''"));
            if (!m_DbSIR3S.SQLAbfrage(cmd)) {
                this.AusStatus = m_DbSIR3S.AusStatus;
                return false;
            }
            if (this.m_DbSIR3S.Reader.Read()) {
                try {
                    WertAus = this.m_DbSIR3S.Reader[0].ToString().Trim();
                }
                catch (Exception exc) {
                    this.AusStatus = exc.Message + "\n" + exc.StackTrace;
                    return false;
                }
                // Closes the reader before any later query runs on the shared connection.
                this.m_DbSIR3S.Reader.Close();
            }
            else {
                this.AusStatus = string.Format("Parameter '{0}' nicht in [_UDV:T_Allgemeine_Parameter] gefunden", ParaNameEin);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Must run first: it opens the database, builds T_Haltung_Faellig and sets
        /// m_Par_SQL_Haltung_Faellig and m_SdfLesenPfad for the later steps.
        /// </summary>
        private bool Init() {
            this.m_DbSIR3S.FehlerMeldungAusgeben = false;
            this.AusStatus = "ok";
            // The greedy ".+" matches up to the last occurrence of the root folder name. For
            // C:\x\<root>\y\P1, the stored root is C:\x\<root>.
            Match match = Regex.Match(this.EinAKSProjektPfad, @"^.+SYVELIO Systemhaus");

            if (!match.Success) {
                this.AusStatus = string.Format("kann Stammverzeichnis 'SYVELIO Systemhaus' nicht aus '{0}' ermitteln", this.EinAKSProjektPfad);
                return false;
            }
            this.m_AKS_StammOrdner = match.Value;

            // The project name is the last backslash segment. For ...\y\P1 it is P1; a trailing
            // backslash would give an empty name.
            string[] tmpStr = Regex.Split(this.EinAKSProjektPfad, @"\\");
            string AktivesProjekt = tmpStr.Last();

            string ConnectionString;
            string MdbPfad = this.m_AKS_StammOrdner + @"\cvUDV\" + AktivesProjekt + @"\" + "cvUdv_Mobil.db3";
            // Connects only when not already open, so a repeated call on the same instance reuses
            // the connection.
            if (this.m_DbSIR3S.Verbindung.State != System.Data.ConnectionState.Open) {
                // FailIfMissing=true makes a missing database file fail the connect instead of
                // creating an empty one.
                ConnectionString = string.Format(@"Data Source={0};FailIfMissing=true", MdbPfad);
                this.m_DbSIR3S.FehlerMeldungAusgeben = false;
                if (!m_DbSIR3S.Verbinden(ConnectionString)) {
                    this.AusStatus = m_DbSIR3S.AusStatus;
                    return false;
                }
            }

            this.m_DbSIR3S.FehlerMeldungAusgeben = false;
            if (!this.GibParAllgemein("mobile UDV > Haltungen nach Fälligkeit > SQL",out m_Par_SQL_Haltung_Faellig)) {
                return false;
            }
            // The old table is dropped first so that "create table ... as" can rebuild it from
            // current data. The stored SQL must yield columns ENum_Achse, ENum_Flaeche and
            // faellig, because later queries read them by name.
            if (!this.m_DbSIR3S.SQLAktion("drop table if exists T_Haltung_Faellig")) {
                return false;
            }
            string cmd = string.Format("create table T_Haltung_Faellig as {0}",m_Par_SQL_Haltung_Faellig);
            if (!this.m_DbSIR3S.SQLAktion(cmd)) {
                this.AusStatus = m_DbSIR3S.AusStatus;
                return false;
            }


            string SDF_Praefix = "";
            if (!this.GibParAllgemein("mobile UDV > SDF-Präfix", out SDF_Praefix)) {
                return false;
            }

            // Source SDF path is <project>\SDF\<prefix>_KANAL.sdf. A missing file stops the run
            // here, before any output is written.
            this.m_SdfLesenPfad = Path.Combine(this.EinAKSProjektPfad, @"SDF\" + SDF_Praefix + "_KANAL.sdf");
            if (!File.Exists(this.m_SdfLesenPfad)) {
                this.AusStatus = string.Format("kann '{0}' nicht finden",this.m_SdfLesenPfad);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requires Init to have succeeded, because it reads the stored SQL and the table
        /// T_Haltung_Faellig.
        /// </summary>
        private bool UDVAuswerten() {

            // Runs the parameter SQL itself, not the stored table. It is used here only to check
            // that at least one row exists.
            if (!this.m_DbSIR3S.SQLAbfrage(this.m_Par_SQL_Haltung_Faellig)) {
                this.AusStatus = m_DbSIR3S.AusStatus;
                return false;
            }
            while (this.m_DbSIR3S.Reader.Read()) {
                string ENum_Achse =  this.m_DbSIR3S.Reader["ENum_Achse"].ToString();
                string ENum_Flaeche =  this.m_DbSIR3S.Reader["ENum_Flaeche"].ToString();

                if (this.m_ENumListe.Length > 0) {
                    this.m_ENumListe.Append(", ");
                }
                this.m_ENumListe.Append("'" + ENum_Achse + "'");
                this.m_ENumListe.Append("'" + ENum_Flaeche + "'");
            }
            this.m_DbSIR3S.Reader.Close();
            if (this.m_ENumListe.Length == 0) {
                this.AusStatus = "keine Haltung gefunden!";
                return false;
            }

            int GruppenNr = 1;

            if (this.m_fgGruppieren) {
                this.AusGruppenInfo = new List<GruppenInfo>();
                // Counts rows per "faellig" value, largest count first. For values A, A, B the
                // result is {A,2,FarbNr 1} and {B,1,FarbNr 2}. The query gives no order for ties.
                string cmd = string.Format("SELECT faellig as GruppenWert, count(*) as Anzahl FROM T_Haltung_Faellig GROUP BY 1 ORDER BY 2 desc");
                if (!m_DbSIR3S.SQLAbfrage(cmd)) {
                    this.AusStatus = m_DbSIR3S.AusStatus;
                    return false;
                }
                while (this.m_DbSIR3S.Reader.Read()) {
                    GruppenInfo GruppenInfo = new GruppenInfo();
                    GruppenInfo.GruppenWert = this.m_DbSIR3S.Reader["GruppenWert"].ToString().Trim();
                    GruppenInfo.Anzahl = Convert.ToInt32(this.m_DbSIR3S.Reader["Anzahl"]);
                    GruppenInfo.FarbNr = GruppenNr++;
                    this.AusGruppenInfo.Add(GruppenInfo);
                }
                this.m_DbSIR3S.Reader.Close();
            }


            return true;
        }

        /// <summary>
        /// Deletes and recreates the output SDF, then handles one group at a time in AusGruppenInfo
        /// order. For each group it bulk-copies the matching features from the source SDF and
        /// overwrites Thema and TooltipDyn on them.
        /// </summary>
        private bool SDFSchreiben() {
            try {
                if (File.Exists(this.EinSdfErgebnis)) {
                    File.Delete(this.EinSdfErgebnis);
                }
            }
            catch (Exception exc) {
                this.AusStatus = string.Format("kann {0} nicht löschen!\n\n{1}", this.EinSdfErgebnis, exc.Message);
                return false;
            }
            try {
                var scm = OSGeo.FDO.ClientServices.FeatureAccessManager.GetConnectionManager();
                var fdoSdf = new FdoDienste(this.m_FdoProvider);
                // Creates the empty target SDF with its schema. The helper connection is then
                // closed, and a new connection opens the file for the bulk copy.
                bool b1 = fdoSdf.SDFErzeugen(this.EinSdfErgebnis);
                if (!b1) {
                    this.AusStatus = fdoSdf.AusStatus;
                    return false;
                }
                fdoSdf.VerbindungSchliessen();
                var bulkCopy = new Autodesk.Fdo.Fdo.Utilities.BulkCopy.BulkCopy();
                bulkCopy.TransactionSize =  10000;
                bulkCopy.Options = 4;
                var sourceConn = scm.CreateConnection(fdoSdf.GibProviderName());
                var targetConn = scm.CreateConnection(fdoSdf.GibProviderName());
                // The source is opened read-only; the target, opened next, must be writable so the
                // copy and the later updates can change it.
                string ConnectionString = string.Format("File={0};ReadOnly=TRUE", this.m_SdfLesenPfad);
                sourceConn.ConnectionString = ConnectionString;
                try {
                    sourceConn.Open();
                }
                catch (Exception exc) {
                    this.AusStatus = exc.Message + "\n" + exc.StackTrace + "\n\n" + this.m_SdfLesenPfad;
                    return false;
                }
                ConnectionString = string.Format("File={0};ReadOnly=FALSE", this.EinSdfErgebnis);
                targetConn.ConnectionString = ConnectionString;
                try {
                    targetConn.Open();
                }
                catch (Exception exc) {
                    this.AusStatus = exc.Message + "\n" + exc.StackTrace + "\n\n" + this.EinSdfErgebnis;
                    return false;
                }
                var tranCap = targetConn.ConnectionCapabilities;
                bool fgUseTransactions = tranCap.SupportsTransactions();

                bulkCopy.SourceConnection = sourceConn;
                bulkCopy.TargetConnection = targetConn;
                var mappingSchemas = bulkCopy.MappingSchemas;

                // Source and target use the same schema name, so classes map one to one by name.
                var LTMappingSchema = new MappingSchema();

                LTMappingSchema.SourceSchemaName = fdoSdf.GibSchemaName();
                LTMappingSchema.TargetSchemaName = fdoSdf.GibSchemaName();
                mappingSchemas.Add(LTMappingSchema);
                // Records every ENum already assigned to a group across the whole loop. An ENum
                // found in several groups is copied and labelled only with the first group, which
                // is the one with the larger count. For example, if E1 occurs under A (count 5)
                // and under B (count 2), it goes only to A.
                var mapGeschDone = new Dictionary<string,bool>();

                foreach (var item in this.AusGruppenInfo) {
                    StringBuilder FenachiaListe = new StringBuilder();



                    // Reads the ENums of this group from the stored table. The group value has its
                    // quotes doubled, as in GibParAllgemein.
                    string cmd = string.Format("SELECT ENum_Achse, ENum_Flaeche FROM T_Haltung_Faellig WHERE faellig = '{0}'",item.GruppenWert.Replace("'", "''"));
                    if (!m_DbSIR3S.SQLAbfrage(cmd)) {
                        this.AusStatus = m_DbSIR3S.AusStatus;
                        return false;
                    }
                    while (this.m_DbSIR3S.Reader.Read()) {
                        List<string> ENumListe = new List<string>();
                        string ENum_Achse =  this.m_DbSIR3S.Reader["ENum_Achse"].ToString();
                        ENumListe.Add(ENum_Achse);
                        string ENum_Flaeche =  this.m_DbSIR3S.Reader["ENum_Flaeche"].ToString();
                        ENumListe.Add(ENum_Flaeche);

                        foreach (var ENum in ENumListe) {
                            if (!mapGeschDone.ContainsKey(ENum)) {
                                mapGeschDone[ENum] = true;
                                if (FenachiaListe.Length > 0) {
                                    FenachiaListe.Append(", ");
                                }
                                FenachiaListe.Append("'" + ENum.Replace("'", "''") + "'");
                            }
                        }

                    }
                    this.m_DbSIR3S.Reader.Close();
                    // Every ENum of this group was already taken by an earlier group, so the group
                    // adds no features and is skipped.
                    if (FenachiaListe.Length == 0) {
                        continue;
                    }


                    // For ENums x and y the filter reads ENum in ( 'x', 'y' ). The same text
                    // restricts the copy and the two updates to this group's features.
                    string strFilter = string.Format("ENum in ( {0} )", FenachiaListe.ToString());
                    var lte1MappingClasses = LTMappingSchema.MappingClasses;
                    var Polygon = new Autodesk.Fdo.Fdo.Utilities.BulkCopy.MappingClass();
                    Polygon.SourceClassName = "Polygon";
                    Polygon.TargetClassName = "Polygon";
                    Polygon.Filter = OSGeo.FDO.Filter.Filter.Parse(strFilter);
                    lte1MappingClasses.Add(Polygon);

                    var Polylinie = new Autodesk.Fdo.Fdo.Utilities.BulkCopy.MappingClass();
                    Polylinie.SourceClassName = "Polylinie";
                    Polylinie.TargetClassName = "Polylinie";
                    Polylinie.Filter = OSGeo.FDO.Filter.Filter.Parse(strFilter);
                    lte1MappingClasses.Add(Polylinie);

                    // Appends only the features that pass the current filters to the target SDF.
                    bulkCopy.Execute();
                    // The theme becomes Gruppe_<value>, for example Gruppe_A.
                    string WertNeu = string.Format("Gruppe_{0}",item.GruppenWert);
                    SDFPropertyAktualisieren(targetConn, "Polylinie", "Thema", strFilter, WertNeu);
                    SDFPropertyAktualisieren(targetConn, "Polygon", "Thema", strFilter, WertNeu);

                    // The escaped backslashes put the two-character sequence backslash-n into the
                    // stored text, not real line breaks.
                    string WertNeu2 = string.Format("\\n\\nSpülung fällig: {0}",item.GruppenWert);
                    SDFPropertyAktualisieren(targetConn, "Polylinie", "TooltipDyn", strFilter, WertNeu2);
                    SDFPropertyAktualisieren(targetConn, "Polygon", "TooltipDyn", strFilter, WertNeu2);

                    MappingClassCollection mappingClasses = LTMappingSchema.MappingClasses;
                    // Clearing the classes keeps the next group's Execute from copying this
                    // group's features again.
                    mappingClasses.Clear();
                }




                fgUseTransactions = tranCap.SupportsTransactions();

                sourceConn.Close();
                targetConn.Close();


                // Reopens the finished SDF read-only. Both corners of each Polylinie envelope are
                // fed into AusFenster, so polygons do not affect the extent.
                this.AusFenster = new PunktMinMax();
                ConnectionString = string.Format("File={0};ReadOnly=TRUE", this.EinSdfErgebnis);
                targetConn.ConnectionString = ConnectionString;
                targetConn.Open();
                FgfGeometryFactory gf = new FgfGeometryFactory();
                OSGeo.FDO.Commands.Feature.ISelect select1 = (OSGeo.FDO.Commands.Feature.ISelect)targetConn.CreateCommand(CommandType.CommandType_Select);
                string FdoKlasseRoh = "Polylinie";
                string FdoKlasse = string.Format("CyraRia:{0}", FdoKlasseRoh);
                select1.SetFeatureClassName(FdoKlasse);
                var reader1 = select1.Execute();
                if (reader1 != null) {
                    while (reader1.ReadNext()) {
                        var geomInBytes = reader1.GetGeometry("Geometrie");
                        ILineString geomInput = (ILineString)gf.CreateGeometryFromFgf(geomInBytes);
                        Komplex PosGeschw = new Komplex(geomInput.Envelope.MinX,geomInput.Envelope.MinY);
                        this.AusFenster.NeuerPunkt(PosGeschw);
                        PosGeschw = new Komplex(geomInput.Envelope.MaxX,geomInput.Envelope.MaxY);
                        this.AusFenster.NeuerPunkt(PosGeschw);
                    }
                }
                if (reader1 != null) {
                    reader1.Close();
                    reader1.Dispose();
                }
                targetConn.Close();





            }
            catch (Exception exc) {
                this.AusStatus = exc.Message + "\n" + exc.StackTrace;
                return false;
            }
            return true;
        }


        /// <summary>
        /// Aktualisiert ein bestimmtes Attribut einer bestehenden OT, definiert durch einen Filter (setzt eine OR)
        /// </summary>
        /// <param name="FdoVerb">bereits geöffnete FdoVerbindung</param>
        /// <param name="FeatureKlasse">OT-Typ, wo das Attribut beschrieben wird</param>
        /// <param name="PropName">Ächter Property-Name</param>
        /// <returns>betroffene Datensätze (0 bei Fehler)</returns>
        private int SDFPropertyAktualisieren(OSGeo.FDO.Connections.IConnection FdoVerb, string FeatureKlasse, string PropName, string Filter, string WertNeu) {
            OSGeo.FDO.Commands.PropertyValue Prop1 = new OSGeo.FDO.Commands.PropertyValue();
            try {
                var cmdFeatureUpdate = (OSGeo.FDO.Commands.Feature.IUpdate)FdoVerb.CreateCommand(CommandType.CommandType_Update);
                cmdFeatureUpdate.SetFeatureClassName("CyraRia:" + FeatureKlasse);

                // The filter text is handed to the provider as is; the caller passes the same
                // filter that was used for the copy.
                cmdFeatureUpdate.SetFilter(Filter);
                var propColl = cmdFeatureUpdate.PropertyValues;

                var aValue = new OSGeo.FDO.Expression.DataValue(WertNeu);
                Prop1.SetName(PropName);
                Prop1.Value = aValue;
                propColl.Add(Prop1);
                return cmdFeatureUpdate.Execute();
            }
            catch (Exception exc) {
                this.AusStatus = exc.Message + "\n" + exc.StackTrace;
                return 0;
            }
        }


        /// <summary>
        /// Runs the three steps in order and stops at the first failure. Schliessen runs here only
        /// on success; otherwise the database stays open until Dispose or the finalizer.
        /// </summary>
        public bool Analysieren() {
            if (!this.Init()) {
                return false;
            }
            if (!this.UDVAuswerten()) {
                return false;
            }
            if (!this.SDFSchreiben()) {
                return false;
            }
            this.Schliessen();
            return true;
        }


        /// <summary>
        /// Exceptions are swallowed so that Dispose and the finalizer never throw.
        /// </summary>
        private void Schliessen() {
            try {
                if (this.m_DbSIR3S != null) {
                    this.m_DbSIR3S.Dispose();
                }
            }
            catch {
            }
        }

        public void Dispose() {
            this.Schliessen();
        }

        /// <summary>
        /// Dispose can run again here after an explicit call; any error from the second Schliessen
        /// is swallowed.
        /// </summary>
        ~HaltungenNachFälligkeit() {
            this.Dispose();
        }

    }
}
