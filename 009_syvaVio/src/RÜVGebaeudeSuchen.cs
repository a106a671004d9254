/*
 * Finds which building, or building part, lies at EinPosition in an SDF by testing the SDF
 * polygons against a small square around the point. Suchen only calls Init. Init opens the Access
 * parameter database, whose password is decrypted from the executable's configuration, and opens
 * the SDF read-only. It then first collects all building-part ids already drawn in the SDF and
 * afterwards runs the position search. That search prefers a part polygon with the smallest D3.
 * Failing that, it takes a building polygon, asks the database for that building's parts and
 * returns the first part not yet drawn. Results are returned in AusGebaeude and AusGebaeudeTeil,
 * errors in AusStatus.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using System.Text.RegularExpressions;
using SYVELIO;
using SYVELIO.FdoDienste;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Geometry;
using StringVerschluesselung;

namespace syvaVio {
    /// <summary>
    /// In einem SDF nach dem Gebäude-Polygon an einer Position suchen.
    /// Das Polygon muss im Feld Thema als Gebäude oder Gebäudeteil gekennzeichnet sein.
    /// </summary>
    public class RÜVGebaeudeSuchen : IDisposable {
	    #region Membervariable

	    private FdoDienste.FdoProvider m_FdoProvider;
	    private DB m_DbSIR3S = new DB();
	    /// <summary>
	    /// Keys are part ids such as 1234_5 taken from the SDF; only the keys are read, and the
	    /// values are always true.
	    /// </summary>
	    public Dictionary<string,bool> m_MapGebTeileSdf = new Dictionary<string, bool>();

	    #endregion
	    #region Properties
        public string EinSdfPfad { get; set; }

        /// <summary>
        /// Point in SDF coordinates; the search square is built around its x and y.
        /// </summary>
        public SYVELIO.Punkt EinPosition { get; set; }

        public string EinUdvMdbPfad { get; set; }

        /// <summary>
        /// Selects the database query used in the building fallback. Only two site names are
        /// handled; for any other value the query text stays empty.
        /// </summary>
        public string EinLiegenschaft { get; set; }

        public string AusStatus { get; set; }

        /// <summary>
        /// Both outputs are empty when nothing is found; Suchen still returns true in that case.
        /// </summary>
        public string AusGebaeude { get; set; }

        public string AusGebaeudeTeil { get; set; }

	    #endregion

        public RÜVGebaeudeSuchen(FdoDienste.FdoProvider FdoProviderEin = FdoDienste.FdoProvider.SDF) {
            this.m_FdoProvider = FdoProviderEin;
        }

        /// <summary>
        /// Resets the outputs, so a previous result never survives a new search.
        /// </summary>
        private bool Init() {
            this.AusStatus = "ok";
            this.AusGebaeude = "";
            this.AusGebaeudeTeil = "";
            string ConnectionString;
            string Provider = "Provider=Microsoft.Jet.OLEDB.4.0";
            string LorbedexPW = "";

            OSGeo.FDO.Connections.IConnection FdoVerbSDF;

            this.m_DbSIR3S.FehlerMeldungAusgeben = false;
            // Connects only when closed, so the password is read and decrypted once per open
            // connection.
            if (this.m_DbSIR3S.Verbindung.State == System.Data.ConnectionState.Closed) {
                try {
                    OleDbDienste.GibJetOleDbProvider(out Provider);
                    // Locates the configuration file through the calling assembly. Under ASP.NET
                    // that path lies in the shadow-copy folder, so the executing assembly's
                    // location is used instead.
                    string strExePfad = new Uri(Assembly.GetCallingAssembly().GetName().CodeBase).LocalPath;
                    if (strExePfad.Contains(@"Temporary ASP.NET Files")) {
                        strExePfad = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath;
                    }
                    // A missing PasswortParameterMdb setting or a failed decryption throws here,
                    // and the catch turns it into a false return.
                    LorbedexPW = StringVerschluesselung.TripleDes.Decrypt(ConfigurationManager.OpenExeConfiguration(strExePfad).AppSettings.Settings["PasswortParameterMdb"].Value);
                }
                catch (Exception exc) {
                    this.AusStatus = this.AusStatus + "\n" + exc.Message + "\n" + exc.StackTrace;
                    return false;
                }

                ConnectionString = string.Format(@"{0};Mode=Read;Data Source={1};OLE DB Services=-2;Jet OLEDB:Database Password={2}", Provider, this.EinUdvMdbPfad,LorbedexPW);
                            this.m_DbSIR3S.FehlerMeldungAusgeben = false;
            if (!m_DbSIR3S.Verbinden(ConnectionString)) {
                    this.AusStatus = m_DbSIR3S.AusStatus;
                    return false;
                }
            }

            try {
                var srsFdoSdf = new FdoDienste(this.m_FdoProvider);
                var mgr = OSGeo.FDO.ClientServices.FeatureAccessManager.GetConnectionManager();
                FdoVerbSDF = mgr.CreateConnection(srsFdoSdf.GibProviderName());
                ConnectionString = string.Format("File={0};ReadOnly=TRUE", this.EinSdfPfad);
                FdoVerbSDF.ConnectionString = ConnectionString;
                FdoVerbSDF.Open();

            }
            catch (Exception exc) {
                this.AusStatus = string.Format("kann '{0}' nicht öffnen:\n\n{1}",this.EinSdfPfad,exc.Message);
                return false;
            }


            // Must run before SucheGebaeudePolygon, whose fallback skips parts that are already in
            // m_MapGebTeileSdf.
            if (!this.SucheGebaeudeTeileAusSdf(FdoVerbSDF)) {
                return false;
            }
            if (!this.SucheGebaeudePolygon(FdoVerbSDF)) {
                return false;
            }





            FdoVerbSDF.Close();
            return true;
        }



        /// <summary>
        /// Joins the points as "x y, x y" for a WKT ring. Commas are replaced by points, so 3,5
        /// 7,25 formatted under a comma-decimal culture becomes 3.5 7.25. An empty list gives "".
        /// </summary>
        private string diWktStringAusPFeldErzeugen(List<SYVELIO.Komplex> PFeldEin) {
            string strPos;
            string strAus ="";
            foreach (SYVELIO.Komplex Position in PFeldEin) {

                // Gleitkommazahlen mit Punkt ausgeben
                strPos = string.Format("{0} {1}", Position.Real, Position.Imag).Replace(",", ".");

                // Trenner für Ausgabe
                if (strAus != "") {
                    strAus += ", ";
                }

                // Werte anfügen
                strAus += strPos;
            }
            return strAus;
        }

        /// <summary>
        /// Builds a closed square ring 0.02 wide, with the first corner repeated. For the point
        /// (100, 200) this gives POLYGON( (99.99 199.99, 99.99 200.01, 100.01 200.01, 100.01
        /// 199.99, 99.99 199.99) ), which is used as an Intersects filter on Geometrie.
        /// </summary>
        private bool SucheGebaeudePolygon(OSGeo.FDO.Connections.IConnection FdoVerb) {
            var PunktListe = new List<SYVELIO.Komplex>();
            SYVELIO.Komplex P1 = new Komplex(this.EinPosition.x, this.EinPosition.y);
            double abst = 0.01;
            PunktListe.Add(P1 + new SYVELIO.Komplex(-(abst), -(abst)));
            PunktListe.Add(P1 + new SYVELIO.Komplex(-(abst), (abst)));
            PunktListe.Add(P1 + new SYVELIO.Komplex((abst), (abst)));
            PunktListe.Add(P1 + new SYVELIO.Komplex((abst), -(abst)));
            PunktListe.Add(P1 + new SYVELIO.Komplex(-(abst), -(abst)));

            string KoordWkt = string.Format("POLYGON( ({0}) )", this.diWktStringAusPFeldErzeugen(PunktListe));
            OSGeo.FDO.Commands.Feature.IFeatureReader reader1 = null;
            try {
                var cmdFeatureQuery = (OSGeo.FDO.Commands.Feature.ISelect)FdoVerb.CreateCommand(OSGeo.FDO.Commands.CommandType.CommandType_Select);
                string FdoKlasse = string.Format("CyraRia:Polygon");
                cmdFeatureQuery.SetFeatureClassName(FdoKlasse);
                var g1 = new FgfGeometryFactory();
                var g2 = g1.CreateGeometry(KoordWkt);
                var g3 = new OSGeo.FDO.Expression.GeometryValue(g1.GetFgf(g2));
                var spatialFilter = new OSGeo.FDO.Filter.SpatialCondition("Geometrie", OSGeo.FDO.Filter.SpatialOperations.SpatialOperations_Intersects, g3);
                cmdFeatureQuery.Filter = spatialFilter;

                // Among all hits, the polygon with the smallest D3 wins; a D3 of 99999999 or more
                // can never be chosen.
                double D3_min = 99999999;

                reader1 = cmdFeatureQuery.Execute();
                if (reader1 != null) {
                    while (reader1.ReadNext()) {
                        // The pattern is anchored at the end of Thema. Substring(14) removes
                        // "GEBAEUDE_TEIL_", so "... GEBAEUDE_TEIL_1234_5" gives 1234_5.
                        Regex regex = new Regex(@"GEBAEUDE_TEIL_\d{3,4}_\d{1,2}$");
                        string s1 = reader1.GetString("Thema");
                        var Erg1 = regex.Match(s1);

                        if (Erg1.Success) {
                            string GID = Erg1.Value.Substring(14);
                            double D3 = reader1.GetDouble("D3");
                            if (D3 < D3_min) {
                                D3_min = D3;
                                this.AusGebaeudeTeil = GID;
                            }


                        }
                    }
                }
                if (reader1 != null) {
                    reader1.Close();
                }

                if (this.AusGebaeudeTeil != "") {
                    // Splits 1234_5 into building 1234 and part 5.
                    string[] GIDTeile = Regex.Split(this.AusGebaeudeTeil, @"_");
                    this.AusGebaeude = GIDTeile[0];
                    this.AusGebaeudeTeil = GIDTeile[1];
                    return true;
                }


                // Second pass over the same query, this time for whole buildings. A part theme
                // never matches here, because "GEBAEUDE_" must be followed directly by 3 or 4
                // digits at the end.
                D3_min = 99999999;
                reader1 = cmdFeatureQuery.Execute();
                if (reader1 != null) {
                    while (reader1.ReadNext()) {
                        Regex regex = new Regex(@"GEBAEUDE_\d{3,4}$");
                        string s1 = reader1.GetString("Thema");
                        var Erg1 = regex.Match(s1);

                        if (Erg1.Success) {
                            // Substring(9) removes "GEBAEUDE_", so GEBAEUDE_1234 gives 1234.
                            string GID = Erg1.Value.Substring(9);
                            double D3 = reader1.GetDouble("D3");
                            if (D3 < D3_min) {
                                D3_min = D3;
                                this.AusGebaeude = GID;
                            }
                            
                            
                        }
                    }
                }
                if (reader1 != null) {
                    reader1.Close();
                }

                // Both queries return ids built as number_part, the same form as the keys of
                // m_MapGebTeileSdf. The first part not yet drawn in the SDF is taken.
                if (this.AusGebaeude != "") {
                    bool fg1 = false;
                    string cmd = "";
                    if (this.EinLiegenschaft == "Neckarzimmern") {
                        cmd = string.Format(@"SELECT g.SAP_Nummer & '_' & gt.Nummer as Gebaeudeteil FROM T_Liegenschaften l, T_GEBAEUDE g, T_GEBAEUDETEIL gt WHERE gt.ID_GEBAEUDE = g.ID_Guid AND g.Id_Liegenschaft = l.Id_Guid AND l.Nummer = 505407 AND g.SAP_Nummer = '{0}'", this.AusGebaeude);
                    }
                    else if (this.EinLiegenschaft == "Mechernich") {
                        cmd = string.Format(@"
SELECT 
g.Nummer & '_' & gt.Nummer as Gebaeudeteil 
FROM T_Liegenschaften l,
 T_GEBAEUDE g,
 T_GEBAEUDETEIL gt
 WHERE gt.ID_GEBAEUDE = g.ID_Guid 
AND g.Id_Liegenschaft = l.Id_Guid

AND g.Nummer = '{0}'

", this.AusGebaeude);



                    }
                    if (!m_DbSIR3S.SQLAbfrage(cmd)) {
                        this.AusStatus = m_DbSIR3S.AusStatus;
                        return false;
                    }
                    while (m_DbSIR3S.Reader.Read()) {
                        string s1 = m_DbSIR3S.Reader["Gebaeudeteil"].ToString();
                        if (!this.m_MapGebTeileSdf.ContainsKey(s1)) {
                            this.AusGebaeudeTeil = s1;
                            fg1 = true;
                            break;
                        }
                    }
                    m_DbSIR3S.Reader.Close();

                    // If every part of the building is already drawn, fg1 stays false. The method
                    // then returns true with AusGebaeude set and AusGebaeudeTeil empty.
                    if (fg1) {
                        string[] GIDTeile = Regex.Split(this.AusGebaeudeTeil, @"_");
                        this.AusGebaeude = GIDTeile[0];
                        this.AusGebaeudeTeil = GIDTeile[1];
                        return true;
                    }


                }


            }
            catch (Exception exc) {
                // Closes the reader on error, because the catch can be reached while a reader from
                // either pass is still open.
                this.AusStatus = string.Format("FdoException: {0}",  exc.Message + "\n" + exc.StackTrace);
                if (reader1 != null) {
                    reader1.Close();
                }
                return false;
            }



            return true;
        }



        /// <summary>
        /// The provider-side LIKE filter narrows the rows, and the regex then keeps only themes
        /// ending in a well-formed part id. Each id is stored once, whatever the number of polygons
        /// carrying it.
        /// </summary>
        private bool SucheGebaeudeTeileAusSdf(OSGeo.FDO.Connections.IConnection FdoVerb) {
            bool fg1 = true;
            string FdoKlasse;
            OSGeo.FDO.Commands.Feature.IFeatureReader reader1 = null;

            try {
                OSGeo.FDO.Commands.Feature.ISelect cmdFeatureQuery = (OSGeo.FDO.Commands.Feature.ISelect)FdoVerb.CreateCommand(OSGeo.FDO.Commands.CommandType.CommandType_Select);
                FdoKlasse = string.Format("CyraRia:Polygon");
                cmdFeatureQuery.SetFeatureClassName(FdoKlasse);


                var strFilter = string.Format("Thema LIKE '%GEBAEUDE_TEIL_%'");
                cmdFeatureQuery.SetFilter(strFilter);


                reader1 = cmdFeatureQuery.Execute();
                if (reader1 != null) {
                    while (reader1.ReadNext()) {
                        Regex regex = new Regex(@"GEBAEUDE_TEIL_\d{3,4}_\d{1,2}$");
                        string s1 = reader1.GetString("Thema");
                        var Erg1 = regex.Match(s1);

                        if (Erg1.Success) {
                            string GID = Erg1.Value.Substring(14);
                            if (!this.m_MapGebTeileSdf.ContainsKey(GID)) {
                                this.m_MapGebTeileSdf[GID] = fg1;
                            }
                        }
                    }
                }
                if (reader1 != null) {
                    reader1.Close();
                }


            }
            catch (Exception exc) {
                this.AusStatus = string.Format("FdoException: {0}", exc.Message + "\n" + exc.StackTrace);
                if (reader1 != null) {
                    reader1.Close();
                }
                return false;
            }



            return true;
        }

        /// <summary>
        /// Closes the database connection only when it is open and swallows errors, so Dispose and
        /// the finalizer stay silent.
        /// </summary>
        private void Schliessen() {
            try {
                if (this.m_DbSIR3S != null && this.m_DbSIR3S.Verbindung.State == ConnectionState.Open) {
                    this.m_DbSIR3S.Verbindung.Close();

                }
            }
            catch {
            }
        }

        public void Dispose() {
            this.Schliessen();
        }

        ~RÜVGebaeudeSuchen() {
            this.Dispose();
        }

        /// <summary>
        /// The whole search runs inside Init, so its result is the result of Suchen.
        /// </summary>
        public bool Suchen() {
            if (!this.Init()) {
                return false;
            }

            return true;
        }

    }
}
