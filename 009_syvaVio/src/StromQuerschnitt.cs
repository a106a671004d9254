/*
 * Copies the drawing elements around one trench cross-section from a source feature file into a
 * new result file, moved and turned so that the trench runs along the x axis. Zeichnen reads the
 * trench's four corner points from an SQLite table and looks up features that intersect the trench
 * polygon in four feature classes. It adds related detail ENums, then writes each feature's
 * transformed geometry and properties through the writer object. The field list of ENums, the
 * corner list, the origin and the rotation are all set during Zeichnen. Every transformed point is
 * also passed to AusFenster. The class must be disposed so that its connections are closed.
 */
using SYVELIO;
using SYVELIO.FdoDienste;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Filter;
using OSGeo.FDO.Geometry;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace syvaVio
{
    /// <summary>
    /// Fills EinSQLitePfad, EinSDFLesen and EinSDFErgebnis before calling Zeichnen, which opens
    /// every connection through Init.
    /// </summary>
    public class StromQuerschnitt : IDisposable
    {

        private DBSQLite m_DBSQLite = new DBSQLite();
        private SYVELIO.FdoDienste.FdoDienste.FdoProvider m_FdoProvider;
        private OSGeo.FDO.Connections.IConnection m_FdoLesen;
        private SYVELIO.FdoDienste.FdoDienste m_FdoSchreiben;
        /// <summary>
        /// Corner points of the trench, in the order of the LfdNr column; Zeichnen requires exactly
        /// four of them.
        /// </summary>
        private List<Komplex> m_PktFeldGra = new List<Komplex>();
        /// <summary>
        /// ENumGra of the last row read for the trench; zero means no row was found.
        /// </summary>
        private int m_ENumGra;
        /// <summary>
        /// ENums whose features are copied: the trench ENum, ENums of intersecting features that
        /// contain a digit, and the Detail values from the relations table.
        /// </summary>
        private List<string> m_ENumFeld = new List<string>();
        /// <summary>
        /// Origin of the local system, which is trench corner 0.
        /// </summary>
        private Komplex m_WA = new Komplex();
        /// <summary>
        /// Unit value of angle −m_RiWiGra; multiplying by it turns a point by the negative trench
        /// direction.
        /// </summary>
        private Komplex m_O = new Komplex();
        /// <summary>
        /// Trench direction in radians, measured from corner 0 to corner 3.
        /// </summary>
        private double m_RiWiGra;
        public string EinSQLitePfad { get; set; }
        public string EinSDFLesen { get; set; }
        public string EinSDFErgebnis { get; set; }
        public string AusStatus { get; set; }
        /// <summary>
        /// Receives every transformed point, including relation corners that are not written as
        /// features.
        /// </summary>
        public PunktMinMax AusFenster { get; set; }

        /// <summary>
        /// The provider given here is used both for the writer and, through GibProviderName, for
        /// the read connection opened in Init.
        /// </summary>
        public StromQuerschnitt( SYVELIO.FdoDienste.FdoDienste.FdoProvider FdoProviderEin = SYVELIO.FdoDienste.FdoDienste.FdoProvider.SDF )
        {
            AusStatus = "ok";
            AusFenster = new PunktMinMax();
            m_FdoProvider = FdoProviderEin;
            m_FdoSchreiben = new SYVELIO.FdoDienste.FdoDienste( FdoProviderEin );
        }

        /// <summary>
        /// Returns false and sets AusStatus on the first failure; partial output may already have
        /// been written to the result file by then.
        /// </summary>
        public bool Zeichnen( string ENumTAEin )
        {

            string strSQL;
            Komplex wktP = new Komplex();
            ISelect featCmdSel;
            IFeatureReader featReader = null;
            FgfGeometryFactory fgfFakt = new FgfGeometryFactory();
            IPoint geomPunkt;
            IPolygon polyGeoRef;
            IGeometry geomGeoRef;
            FdoProp oPropExist;
            ArrayList liPunktFeld;
            double dblRechts, dblHoch;
            string strBlattNrGeoRef;
            string strGeomWkt;
            string[] FeaturClassNamenStr = new string[] { "Polylinie", "Polygon", "Symbol", "Text" };
            Match matchZahl;

            // Anything after the first dot is dropped, so "17.2" becomes "17"; the digit check
            // below runs only on this part.
            string strENumTA = Regex.Split( ENumTAEin, "\\." )[0];
            // Init runs before the ENum check, so the result file is created even when the ENum is
            // then rejected.
            if ( !Init() ) { return false; }

            // Only digits with optional surrounding blanks pass; this is what makes it acceptable
            // to place the value directly into the SQL text below.
            if ( !Regex.IsMatch( strENumTA, @"^\s*\d+\s*$" ) ) { AusStatus = string.Format( "ungültige ENumTA: '{0}'", strENumTA ); return false; }

            strSQL = String.Format( @"
SELECT 
 ENumGra, CAST( Rechtswert as TEXT) as Rechtswert, CAST( Hochwert as TEXT) as Hochwert 
FROM 
  [Verwaltung > Strom-Querschnitte > Grabenquerschnitte]  
WHERE
   ENumTA = {0} 
ORDER BY
   LfdNr", strENumTA.Trim() );

            if ( !m_DBSQLite.SQLAbfrage( strSQL ) ) { AusStatus = m_DBSQLite.AusStatus; return false; }

            while ( m_DBSQLite.Reader.Read() )
            {

                // The loop overwrites the value on every row, so only the last row's ENumGra is
                // kept.
                m_ENumGra = Convert.ToInt32( m_DBSQLite.Reader["ENumGra"] );
                // Casting to TEXT in the query and parsing with the invariant culture keeps the
                // decimal point independent of the machine's locale.
                dblRechts = Convert.ToDouble( m_DBSQLite.Reader["Rechtswert"], System.Globalization.CultureInfo.InvariantCulture.NumberFormat );
                dblHoch = Convert.ToDouble( m_DBSQLite.Reader["Hochwert"], System.Globalization.CultureInfo.InvariantCulture.NumberFormat );
                m_PktFeldGra.Add( new Komplex( dblRechts, dblHoch ) );

            }

            m_DBSQLite.Reader.Close();

            // A zero value after the loop means the query returned no row for this ENumTA.
            if ( m_ENumGra == 0 ) { AusStatus = "kann ENumTA nicht in [Verwaltung > Strom-Querschnitte > Grabenquerschnitte] finden!"; return false; }
            if ( m_PktFeldGra.Count != 4 ) { AusStatus = "Querschnittsgraben nicht durch 4 Punkte definiert!"; return false; }

            m_ENumFeld.Add( m_ENumGra.ToString() );
            // Example: corner 0 at (100, 200) and corner 3 at (100, 210) give a difference of (0,
            // 10), so the angle is π/2.
            m_RiWiGra = Komplex.Arg( m_PktFeldGra[ 3 ] - m_PktFeldGra[ 0 ] );
            // With the angle π/2 this value is −i. Multiplying (p − m_WA) by it turns the point
            // (100, 205) into (5, 0), onto the x axis.
            m_O = Komplex.Polar( 1.0, -m_RiWiGra );
            m_WA = m_PktFeldGra[ 0 ];

            // The four raw corners, still in source coordinates, form the ring used for the
            // spatial search.
            strGeomWkt = String.Format( "POLYGON( ({0}) )", diWktStringAusPFeldErzeugen( m_PktFeldGra ) );

            foreach ( string FeaturClassNameStr in FeaturClassNamenStr )
            {

                try
                {

                    featCmdSel = ( ISelect ) m_FdoLesen.CreateCommand( CommandType.CommandType_Select );

                    featCmdSel.SetFeatureClassName( String.Format( "CyraRia:{0}", FeaturClassNameStr ) );

                    // WKT in ein FDO-Polygon verwandeln:
                    geomGeoRef = fgfFakt.CreateGeometry( strGeomWkt );

                    // und von diesem ein GeometryValue machen:
                    GeometryValue expLaecheGrabenPolygon = new GeometryValue( fgfFakt.GetFgf( geomGeoRef ) );

                    // und von diesem einen SpatialCondition-Filter
                    SpatialCondition filtLaecheGrabenPolygon = new SpatialCondition( "Geometrie", SpatialOperations.SpatialOperations_Intersects, expLaecheGrabenPolygon );

                    // und reinpacken:
                    featCmdSel.Filter = filtLaecheGrabenPolygon;

                    // und los gehts:
                    featReader = featCmdSel.Execute();

                    if ( featReader != null )
                    {
                        while ( featReader.ReadNext() )
                        {

                            // Each intersecting feature contributes its ENum string; the regex
                            // below passes any string that contains at least one digit anywhere.
                            strBlattNrGeoRef = featReader.GetString( "ENum" );

                            // nur Blatt-ENums (Zahlen) ...
                            matchZahl = Regex.Match( strBlattNrGeoRef, @"\d+" );
                            if ( matchZahl.Success ) { m_ENumFeld.Add( strBlattNrGeoRef ); }

                        }
                    }
                    if ( featReader != null ) featReader.Close();

                }
                catch ( Exception ex ) { AusStatus = String.Format( "FdoException: {0}", ex.Message + "\n" + ex.StackTrace ); if ( featReader != null ) featReader.Close(); return false; }

            } // foreach ( string FeaturClassNameStr in FeaturClassNameStr )

            if ( m_ENumFeld.Count == 0 ) { AusStatus = "keine Elemente im Graben gefunden!"; return false; }

            // jetzt noch die Relationen dazu ...

            strSQL = String.Format( @"SELECT *
FROM [Verwaltung > Strom-Querschnitte > Relationen]
WHERE Master in ( {0} )", Allgemein.SQLStringListe( m_ENumFeld ) );

            // Relation rows are chosen by Master among all ENums collected so far; their Detail
            // values are added so that the second pass copies them too.
            if ( !m_DBSQLite.SQLAbfrage( strSQL ) ) { AusStatus = m_DBSQLite.AusStatus; return false; }

            List<Komplex> PktFeld = new List<Komplex>();

            while ( m_DBSQLite.Reader.Read() )
            {

                // The list is reused for every row, so it is emptied before the four corners of
                // the next relation are added.
                PktFeld.Clear();

                // die Detail-ENums mitschleppen ...
                string strDetail = m_DBSQLite.Reader[ "Detail" ].ToString();
                m_ENumFeld.Add( strDetail );

                double dblRe = Convert.ToDouble( m_DBSQLite.Reader[ "X links unten" ], System.Globalization.CultureInfo.InvariantCulture.NumberFormat );
                dblHoch = Convert.ToDouble( m_DBSQLite.Reader[ "Y links unten" ], System.Globalization.CultureInfo.InvariantCulture.NumberFormat );
                PktFeld.Add( new Komplex( dblRe, dblHoch ) );

                dblRe = Convert.ToDouble( m_DBSQLite.Reader[ "X links oben" ], System.Globalization.CultureInfo.InvariantCulture.NumberFormat );
                dblHoch = Convert.ToDouble( m_DBSQLite.Reader[ "Y links oben" ], System.Globalization.CultureInfo.InvariantCulture.NumberFormat );
                PktFeld.Add( new Komplex( dblRe, dblHoch ) );

                dblRe = Convert.ToDouble( m_DBSQLite.Reader[ "X rechts oben" ], System.Globalization.CultureInfo.InvariantCulture.NumberFormat );
                dblHoch = Convert.ToDouble( m_DBSQLite.Reader[ "Y rechts oben" ], System.Globalization.CultureInfo.InvariantCulture.NumberFormat );
                PktFeld.Add( new Komplex( dblRe, dblHoch ) );

                dblRe = Convert.ToDouble( m_DBSQLite.Reader[ "X rechts unten" ], System.Globalization.CultureInfo.InvariantCulture.NumberFormat );
                dblHoch = Convert.ToDouble( m_DBSQLite.Reader[ "Y rechts unten" ], System.Globalization.CultureInfo.InvariantCulture.NumberFormat );
                PktFeld.Add( new Komplex( dblRe, dblHoch ) );

                // The relation corners are only transformed to widen AusFenster; nothing is
                // written for them.
                foreach ( Komplex kpl in PktFeld )
                {
                    wktP = ( kpl - m_WA ) * m_O;
                    AusFenster.NeuerPunkt( wktP );
                }

            }

            m_DBSQLite.Reader.Close();

            // One property object is reused; Init reloads it from each feature row before it is
            // written.
            oPropExist = new FdoProp();

            // logische Features

            foreach ( string FeaturClassNameStr in FeaturClassNamenStr )
            {

                try
                {

                    featCmdSel = ( ISelect ) m_FdoLesen.CreateCommand( CommandType.CommandType_Select );

                    featCmdSel.SetFeatureClassName( String.Format( "CyraRia:{0}", FeaturClassNameStr ) );
                    // The second pass selects by ENum instead of by geometry, which takes in the
                    // relation details even when they lie outside the trench.
                    featCmdSel.SetFilter( String.Format( "ENum in ( {0} )", Allgemein.SQLStringListe( m_ENumFeld ) ) );

                    featReader = featCmdSel.Execute();

                    if ( featReader != null )
                    {
                        while ( featReader.ReadNext() )
                        {

                            // Properties:

                            oPropExist.Init( featReader );

                            // geometrische Features

                            byte[] byTeFgf = featReader.GetGeometry( "Geometrie" );
                            // Geometry is rebuilt from its FGF bytes so that it can be cast to the
                            // interface that matches its class.
                            IGeometry geomLesen = fgfFakt.CreateGeometryFromFgf( byTeFgf );

                            List<ILineString> lstGeom;

                            switch ( FeaturClassNameStr )
                            {

                                case "Polylinie":
                                    lstGeom = new List<ILineString>();
                                    strGeomWkt = geomLesen.Text;

                                    // The type is chosen from the start of the WKT text; geometry
                                    // that is neither a line string nor a multi line string adds
                                    // no parts and writes nothing.
                                    if ( Regex.IsMatch( strGeomWkt, @"^LINESTRING", RegexOptions.IgnoreCase ) )
                                    {
                                        ILineString linStrGeom = ( ILineString ) geomLesen;
                                        lstGeom.Add( linStrGeom );

                                    }

                                    if ( Regex.IsMatch( strGeomWkt, @"^MULTILINESTRING", RegexOptions.IgnoreCase ) )
                                    {
                                        IMultiLineString mltLineStr = ( IMultiLineString ) geomLesen;
                                        for ( int ix = 0; ix < mltLineStr.Count; ix++ )
                                        {
                                            lstGeom.Add( mltLineStr[ ix ] );
                                        }
                                    }

                                    int iPlyNr = 0;
                                    foreach ( ILineString LnrLln in lstGeom )
                                    {

                                        liPunktFeld = new ArrayList();
                                        foreach ( IDirectPosition LinPos in LnrLln.Positions )
                                        {
                                            wktP = ( new Komplex( LinPos.X, LinPos.Y ) - m_WA ) * m_O;
                                            liPunktFeld.Add( new Punkt( wktP.X, wktP.Y ) );
                                            AusFenster.NeuerPunkt( wktP );
                                        }
                                        iPlyNr++;

                                        // Before each part is written, a dot and the running part
                                        // number are appended to the current ENum, which is reused
                                        // for the next part.
                                        oPropExist.ENum = oPropExist.ENum + "." + iPlyNr.ToString();
                                        if ( !m_FdoSchreiben.SchreibePolylinie( FeaturClassNameStr, liPunktFeld, oPropExist ) ) {
                                            AusStatus = "kann Polylinie nicht erzeugen";
                                            return false;
                                        }

                                    }

                                    break;

                                case "Polygon":
                                    liPunktFeld = new ArrayList();
                                    // Only the exterior ring is transformed and written; interior
                                    // rings are not copied.
                                    polyGeoRef = ( IPolygon ) geomLesen;
                                    foreach ( IDirectPosition dirPos in polyGeoRef.ExteriorRing.Positions )
                                    {
                                        wktP = ( new Komplex( dirPos.X, dirPos.Y ) - m_WA ) * m_O;
                                        liPunktFeld.Add( new Punkt( wktP.X, wktP.Y ) );
                                        AusFenster.NeuerPunkt( wktP );
                                    }
                                    if ( !m_FdoSchreiben.SchreibePolygon( FeaturClassNameStr, liPunktFeld, oPropExist ) ) {
                                        AusStatus = "kann Polygon nicht erzeugen";
                                        return false;
                                    }
                                    break;

                                case "Symbol":
                                case "Text":
                                    geomPunkt = ( IPoint ) geomLesen;
                                    Punkt ptOrig = new Punkt( geomPunkt.Position.X, geomPunkt.Position.Y );
                                    wktP = ( new Komplex( ptOrig.x, ptOrig.y ) - m_WA ) * m_O;
                                    AusFenster.NeuerPunkt( wktP );
                                    // The stored angle is in degrees, so the trench angle is
                                    // converted. With π/2 the label turns by −90°, which matches
                                    // the rotation applied to the points.
                                    oPropExist.D1 = oPropExist.D1 - ( m_RiWiGra * 180.0 ) / Math.PI;
                                    if ( !m_FdoSchreiben.SchreibeText( FeaturClassNameStr, new Punkt( wktP.X, wktP.Y ), oPropExist ) ) {
                                        AusStatus = string.Format( "kann {0} nicht erzeugen", FeaturClassNameStr );
                                        return false;
                                    }
                                    break;

                            }

                        }

                    }
                    if ( featReader != null ) featReader.Close();

                }
                catch ( Exception ex ) { AusStatus = String.Format( "FdoException: {0}", ex.Message + "\n" + ex.StackTrace ); if ( featReader != null ) featReader.Close(); return false; }

            } // foreach ( string FeaturClassNameStr in FeaturClassNameStr )

            // Success only after all four classes have been read and every feature has been
            // written.
            return true;
        }

        /// <summary>
        /// Opens the SQLite database read-only, opens the source file read-only with the provider
        /// name taken from the writer, and creates the result file. Each step stops on failure with
        /// a message in AusStatus.
        /// </summary>
        private bool Init()
        {

            string strVerbindung;

            // FailIfMissing makes the connection fail instead of creating an empty database at a
            // wrong path.
            strVerbindung = string.Format( "Data Source={0};FailIfMissing=true;Read Only=True", EinSQLitePfad );

            m_DBSQLite.FehlerMeldungAusgeben = false;

            if ( !m_DBSQLite.Verbinden( strVerbindung ) )
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }

            try
            {

                // Provider bestimmen
                OSGeo.FDO.IConnectionManager connectionManager = OSGeo.FDO.ClientServices.FeatureAccessManager.GetConnectionManager();

                m_FdoLesen = connectionManager.CreateConnection( m_FdoSchreiben.GibProviderName() );
                strVerbindung = string.Format( "File={0};ReadOnly=TRUE", EinSDFLesen );
                m_FdoLesen.ConnectionString = strVerbindung;
                m_FdoLesen.Open();

            }
            catch ( Exception ex )
            {
                AusStatus = string.Format( "kann '{0}' nicht öffnen:\n\n{1}", EinSDFLesen, ex.Message );
                return false;
            }

            // The result file is created first; it is then closed and reopened so that later
            // writes go through a fresh connection to it.
            if ( !m_FdoSchreiben.SDFErzeugen( EinSDFErgebnis ) ) { AusStatus = m_FdoSchreiben.AusStatus; return false; }

            // Verbindung zur Ergebnis-SDF neu herstellen
            m_FdoSchreiben.VerbindungSchliessen();
            if ( !m_FdoSchreiben.VerbindungHerstellen( EinSDFErgebnis, false ) ) { AusStatus = "kann Ergebnis-SDF nicht anlegen!"; return false; }

            return true;
        }

        /// <summary>
        /// Joins the points as "x y" pairs separated by ", "; the ring is not closed by repeating
        /// the first point.
        /// </summary>
        private string diWktStringAusPFeldErzeugen( List<Komplex> PFeldEin )
        {

            string WktTeilStr;
            string strWktStr = "";

            foreach ( Komplex punkt in PFeldEin )
            {

                // Replacing commas turns a locale decimal comma into a point, so (1,5; 2) gives
                // "1.5 2".
                WktTeilStr = String.Format( "{0} {1}", punkt.Real, punkt.Imag ).Replace( ",", "." );

                if ( strWktStr != "" ) { strWktStr += ", "; }
                strWktStr += WktTeilStr;

            }

            return strWktStr;
        }

        /// <summary>
        /// Sums the distances between consecutive points. Example: (0,0), (3,4), (3,10) gives 5 + 6
        /// = 11. An empty or single-point list gives 0.
        /// </summary>
        private double Laenge( ArrayList PktFeldEin )
        {

            double lws = 0.0;
            Punkt ptAlt = new Punkt();
            Punkt ptNeu;

            for ( int i = 0; i < PktFeldEin.Count; i++ )
            {

                ptNeu = ( Punkt ) PktFeldEin[ i ];

                if ( i > 0 ) { lws = lws + Komplex.Abs( new Komplex( ptNeu.x, ptNeu.y ) - new Komplex( ptAlt.x, ptAlt.y ) ); }
                ptAlt = ptNeu;

            }

            return lws;
        }

        /// <summary>
        /// Exceptions are swallowed here; if an earlier step throws, the later closes in the same
        /// block do not run.
        /// </summary>
        private void Schliessen()
        {
            try
            {
                if ( m_DBSQLite != null ) { m_DBSQLite.Dispose(); }
                m_FdoLesen.Close();
                m_FdoSchreiben.VerbindungSchliessen();
            }
            catch ( Exception ) { }
        }

        public void Dispose() { Schliessen(); }

        /// <summary>
        /// The finalizer also runs the same cleanup when Dispose was not called.
        /// </summary>
        ~StromQuerschnitt() { Dispose(); }

    }

}
