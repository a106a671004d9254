/*
 * Computes a grid of plan sheets that covers a query area, then answers follow-up questions about
 * those sheets: which critical objects and e-mail recipients they touch, how far each trade's
 * concession areas cover them, which municipalities and districts they hit, and whether a trade's
 * lines run through them. Sheet sizes come from a frame layout database reached over OLE DB.
 * Parameters and lookup tables come from a read-only SQLite database, and features come from SDF
 * files opened through FDO, with NetTopologySuite doing the geometry work. Berechnen must run
 * first, because every other query method takes its CBlattSchnittInfo list and parses each sheet's
 * WKB polygon. Connections are opened lazily, reused across calls and released by Dispose, and any
 * failure returns false with a message in AusStatus.
 */
using SYVELIO;
using SYVELIO.FdoDienste;
using NetTopologySuite.Geometries;
using IGeometry = NetTopologySuite.Geometries.Geometry;
using IGeometryFactory = NetTopologySuite.Geometries.GeometryFactory;
using IPolygon = NetTopologySuite.Geometries.Polygon;
using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Filter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using NetTopologySuite.IO;
using NetTopologySuite;
using FgfGeometryFactory = OSGeo.FDO.Geometry.FgfGeometryFactory;

namespace syvaVio
{
    namespace LORBEVEL
    {
        namespace Online_Planauskunft
        {
            /// <summary>
            /// Keeps connection state and cached lookups between calls. Each public method starts
            /// with Init or InitDb, which connect on first use and afterwards reuse the open
            /// connections, so one instance can serve several calls in a row. The open SDF
            /// connections are only released through Dispose.
            /// </summary>
            public class BlattSchnitteBerechnen : IDisposable
            {
                /// <summary>
                /// Error text of the last failed step. The constructor sets it to "ok", and later
                /// steps overwrite it when they fail, including a few places where the method
                /// records an error and keeps going. No success path sets it back, so read it only
                /// after a call returned false.
                /// </summary>
                public string AusStatus { get; set; }
                /// <summary>
                /// Set by the point-list Berechnen once the query geometry is built, so they hold
                /// the buffered or closed area that was actually used, not the caller's raw input.
                /// They keep their old values when Berechnen fails before that step.
                /// </summary>
                public string AusAbfragebereichWKT { get; set; }
                public byte[] AusAbfragebereichWKB { get; set; }

                /// <summary>
                /// Makes Dispose(bool) run its cleanup only once.
                /// </summary>
                private bool _disposed = false;

                #region "Parameter"
                /// <summary>
                /// Comma-separated trade list from the parameter "Gewerke", reloaded by every Init
                /// call. KonzessionErmitteln and LeitungenVorhandenErmitteln test it with substring
                /// Contains and split it on ',' without trimming, so each entry must match one of
                /// the fixed trade names exactly.
                /// </summary>
                string m_ParGewerke;

                /// <summary>
                /// Buffer distance around a line or point query, in the units of the query
                /// coordinates. The only constructor always overwrites the default of 25.
                /// </summary>
                double m_ParPufferUmLinienzug = 25;
                /// <summary>
                /// Upper limit for the width and height of the query area's envelope, checked in
                /// Berechnen before any sheet is cut. The constructor always overwrites the default
                /// of 2000.
                /// </summary>
                double m_ParMaxAusdehnung = 2000;
                /// <summary>
                /// Query geometry of the last Berechnen call. The WKB overload fills it from the
                /// input, and the point-list overload then replaces it with the buffered or closed
                /// polygon used for the overlap test.
                /// </summary>
                public IGeometry m_GeoAbfrageBereich;
                #endregion

                #region "interne Variablen"

                /// <summary>
                /// Created anew by each public method that reads SDF files. SDFÖffnen takes the FDO
                /// provider name from it, so it has to be assigned before the first SDFÖffnen of a
                /// call.
                /// </summary>
                FdoDienste m_FdoDienste;

                /// <summary>
                /// Open SDF connections keyed by the SDF file name, not the full path, so each file
                /// is opened once per instance and then reused. Dispose closes every entry.
                /// </summary>
                private Dictionary<string, IConnection> m_SDFOffenMap = new Dictionary<string, IConnection>();


                /// <summary>
                /// Read-only SQLite connection for parameters and lookup tables. The flag lets
                /// InitDb connect only once. Each query's Reader is closed by the calling code
                /// before the next query runs on this object.
                /// </summary>
                bool m_SQLiteVerbunden = false;
                DBSQLite m_cvUdvDb3 = new DBSQLite();
                string m_cvUdvDb3Pfad;

                /// <summary>
                /// Path, connected flag and connection of the frame layout database, reached
                /// through the Jet OLE DB provider. BlattRahmenInfoBerechnen and
                /// BlattrahmenDefinitionAusgeben read layer, frame and overlap data from it.
                /// </summary>
                string m_DALSAREXBlattrahmenPfadEin;
                bool m_DALSAREXBlattrahmenVerbunden = false;
                DB m_DbDALSAREXBlattrahmen = new DB();

                /// <summary>
                /// Critical-object themes loaded by KritischeObjekteThemenLesen. The flag prevents
                /// a second load, so theme changes in the database only show up in a new instance.
                /// </summary>
                bool m_KritischeObjekteInit = false;
                string m_SDFOrdner;
                List<CKritischesObjektThema> m_KritischeObjekteListe = new List<CKritischesObjektThema>();

                /// <summary>
                /// Per-theme map from ENum to Eigenschaft, filled by KritischeObjekteAusUdvLesen
                /// and kept for the lifetime of the instance.
                /// </summary>
                private Dictionary<string, Dictionary<string, string>> m_KritischeObjekteMap = new Dictionary<string, Dictionary<string, string>>();
                /// <summary>
                /// In-memory SQLite database used as a scratch table. The critical-object and
                /// e-mail methods collect rows in it, then deduplicate and sort them with a final
                /// SELECT DISTINCT.
                /// </summary>
                DBSQLite m_DbMemKritObj = new DBSQLite();


                #endregion


                #region "public Typen"

                // Methoden: 
                // Als Geometrie-Form kann sein:
                // Polygon, LineString, point
                public enum GeometrieTyp { Polygon, LineString, Point }

                /// <summary>
                /// One sheet: Nummer as "row.column", its corners and centre in query coordinates,
                /// its outline as WKT and WKB, and the outer frame corners mapped into the same
                /// coordinates. The later query methods read only WKB and, for critical objects,
                /// Nummer.
                /// </summary>
                public class CBlattSchnittInfo
                {
                    /// <summary>
                    /// Row first, then column, separated by '.'. KritischeObjekteErmitteln splits
                    /// it on '.' and converts both parts with Convert.ToInt32, so both parts must
                    /// stay numeric.
                    /// </summary>
                    public string Nummer;

                    /// <summary>
                    /// Corners and centre of the axis-parallel sheet rectangle in query
                    /// coordinates, taken from the grid in Berechnen. The left corners share x and
                    /// the top corners share y, which BlattRahmenAussenWeltkoo relies on.
                    /// </summary>
                    public SYVELIO.Punkt P_ObenRechts;
                    public SYVELIO.Punkt P_ObenLinks;
                    public SYVELIO.Punkt P_UntenRechts;
                    public SYVELIO.Punkt P_UntenLinks;
                    public SYVELIO.Punkt P_Mitte;

                    /// <summary>
                    /// Closed five-point ring that starts and ends at P_UntenLinks. The other
                    /// public methods parse the WKB form back into a polygon.
                    /// </summary>
                    public string WKT;
                    public Byte[] WKB;

                    /// <summary>
                    /// Corners of the outer frame rectangle (RahmenAussen) mapped into query
                    /// coordinates by BlattRahmenAussenWeltkoo, so the whole printed frame can be
                    /// placed around the cut area.
                    /// </summary>
                    public SYVELIO.Punkt PBlattrahmen_ObenRechts;
                    public SYVELIO.Punkt PBlattrahmen_ObenLinks;
                    public SYVELIO.Punkt PBlattrahmen_UntenRechts;
                    public SYVELIO.Punkt PBlattrahmen_UntenLinks;
                }

                /// <summary>
                /// One active frame layout as listed by BlattrahmenDefinitionAusgeben. Name is the
                /// layer name that Berechnen expects as BlattrahmenNameEin, because
                /// BlattRahmenInfoBerechnen looks up T_Ebenen.Name with it.
                /// </summary>
                public class CBlattRahmenDefinition
                {
                    public string Name;
                    public string Format;
                    public string Ausrichtung;
                    public int ÜberlappungInMillimeter;
                }

                /// <summary>
                /// Rectangle from the frame layout. Its corners are converted by TransBlattKoo into
                /// coordinates relative to a reference top-left point, with x to the right and y
                /// counted downward.
                /// </summary>
                public class CRahmen
                {
                    public SYVELIO.Punkt P_ObenRechts;
                    public SYVELIO.Punkt P_ObenLinks;
                    public SYVELIO.Punkt P_UntenRechts;
                    public SYVELIO.Punkt P_UntenLinks;

                    /// <summary>
                    /// Width and height in layout units, rounded by Convert.ToInt32 (halves go to
                    /// the even number). Berechnen multiplies them by the scale and divides by 1000
                    /// to get the sheet size in query units.
                    /// </summary>
                    public int BlattbreiteInMillimeter;
                    public int BlatthoeheInMillimeter;

                    /// <summary>
                    /// Example: reference (0, 297) with xmin 10 and ymax 287 gives P_ObenLinks (10,
                    /// 10). With xmax 190 and ymin 10, P_UntenRechts becomes (190, 287), the width
                    /// 180 and the height 277.
                    /// </summary>
                    public CRahmen(double xmin, double ymin, double xmax, double ymax, SYVELIO.Punkt PAussen_ObenLinks)
                    {
                        // Anm: dalsarex-Koordinaten sind rechtsbündig, ZALVAREN-Weltkoordinaten linksbündig.
                        P_ObenLinks = TransBlattKoo(new SYVELIO.Punkt(xmin, ymax), PAussen_ObenLinks);
                        P_ObenRechts = TransBlattKoo(new SYVELIO.Punkt(xmax, ymax), PAussen_ObenLinks);
                        P_UntenRechts = TransBlattKoo(new SYVELIO.Punkt(xmax, ymin), PAussen_ObenLinks);
                        P_UntenLinks = TransBlattKoo(new SYVELIO.Punkt(xmin, ymin), PAussen_ObenLinks);

                        BlattbreiteInMillimeter = Convert.ToInt32(xmax - xmin);
                        BlatthoeheInMillimeter = Convert.ToInt32(ymax - ymin);
                    }
                }

                /// <summary>
                /// Three nested rectangles of one layout: the outer boundary, the inner drawing
                /// area, and that drawing area shrunk by the overlap on every side, which sets the
                /// sheet size. All three use the outer top-left corner as origin.
                /// </summary>
                public class CBlattRahmenInfo
                {
                    public string Name;
                    public CRahmen RahmenAussen;
                    public CRahmen RahmenDarstellung;
                    public CRahmen RahmenBlattSchnitt;
                }

                /// <summary>
                /// One active theme row: which SDF and feature class hold its features, which
                /// database table lists its objects and their property text, and what buffer to add
                /// around sheets when searching.
                /// </summary>
                public class CKritischesObjektThema
                {
                    public string Thema;
                    public string UDV_Tabelle;
                    public string SDFName;
                    public string FeatureClass;
                    /// <summary>
                    /// Distance by which the sheet polygons are widened before the spatial query,
                    /// read from the column "Puffer (m)".
                    /// </summary>
                    public double Puffer;

                    // Flag, das aussagt, ob die Blattrahmenauskunft abgebrochen werden soll, wenn dieses kritische Objekt vorkommt
                    public bool Auskunft_abbrechen;
                    public string Meldungstext;
                }

                /// <summary>
                /// One distinct result row per sheet, theme, message, property and abort flag. The
                /// individual ENum is not carried, so several objects with the same property in one
                /// sheet yield a single entry.
                /// </summary>
                public class CKritischesObjektInfo
                {
                    public string BlattSchnittNummer;
                    public string Thema;
                    public string Meldungstext;
                    public string Eigenschaft;
                    public bool Auskunft_abbrechen;
                }

                /// <summary>
                /// Recipient as read from the database, grouped per theme in
                /// KritischeObjekteEMailEmpfängerErmitteln.
                /// </summary>
                public class CEMailEmpfänger
                {
                    public string Name;
                    public string EMailAdresse;
                }

                /// <summary>
                /// Recipient paired with the theme and object property that triggered it, one entry
                /// per distinct combination.
                /// </summary>
                public class CKritischesObjektEMailEmpfänger
                {
                    public string Name;
                    public string EMailAdresse;
                    public string KritObj_Thema;
                    public string KritObj_Eigenschaft;
                }

                // Lage des Abfragebereichs im Konzessionsgebiet je Gewerk
                public enum eInKonzessionGebiet { ja, nein, teilweise, Gewerk_nicht_vorhanden }

                /// <summary>
                /// Per-trade result of KonzessionErmitteln. Every field starts at nein, so a trade
                /// the method never rates reports nein unless it is marked Gewerk_nicht_vorhanden.
                /// </summary>
                public class CKonzessionInfo
                {
                    public eInKonzessionGebiet Strom = eInKonzessionGebiet.nein;
                    public eInKonzessionGebiet Gas = eInKonzessionGebiet.nein;
                    public eInKonzessionGebiet Wasser = eInKonzessionGebiet.nein;
                    public eInKonzessionGebiet Fernwärme = eInKonzessionGebiet.nein;
                    public eInKonzessionGebiet LWL = eInKonzessionGebiet.nein;
                }

                /// <summary>
                /// One distinct municipality and district pair whose area polygon intersects the
                /// sheets.
                /// </summary>
                public class CGemarkungInfo
                {
                    public string Gemeinde;
                    public string Gemarkung;
                }

                public enum eLeitungenVorhanden { ja, nein, Gewerk_nicht_vorhanden }

                /// <summary>
                /// Per-trade result of LeitungenVorhandenErmitteln. Fields default to nein, and
                /// trades missing from the Gewerke parameter are set to Gewerk_nicht_vorhanden.
                /// </summary>
                public class CLeitungenVorhandenInfo
                {
                    public eLeitungenVorhanden Strom = eLeitungenVorhanden.nein;
                    public eLeitungenVorhanden Gas = eLeitungenVorhanden.nein;
                    public eLeitungenVorhanden Wasser = eLeitungenVorhanden.nein;
                    public eLeitungenVorhanden Fernwärme = eLeitungenVorhanden.nein;
                    public eLeitungenVorhanden LWL = eLeitungenVorhanden.nein;
                }

                #endregion

                #region "Konstruktor, Dekonstruktor"

                /// <summary>
                /// Only stores paths and limits and sets AusStatus to "ok". No connection is opened
                /// here, so a wrong path only shows up at the first public call, through Init or
                /// InitDb.
                /// </summary>
                public BlattSchnitteBerechnen(string cvUdvDb3PfadEin, string DALSAREXBlattrahmenPfadEin, string EinSDFOrdner, double PufferUmLinienzugEin, double MaxAusdehnungEin)
                {
                    m_cvUdvDb3Pfad = cvUdvDb3PfadEin;
                    m_DALSAREXBlattrahmenPfadEin = DALSAREXBlattrahmenPfadEin;
                    m_SDFOrdner = EinSDFOrdner;

                    m_ParPufferUmLinienzug = PufferUmLinienzugEin;
                    m_ParMaxAusdehnung = MaxAusdehnungEin;

                    AusStatus = "ok";
                }

                /// <summary>
                /// Entry point of the dispose pattern: it runs the managed cleanup and then tells
                /// the runtime that no finalization is needed.
                /// </summary>
                public void Dispose()
                {
                    Dispose(true);
                    GC.SuppressFinalize(this);
                }

                /// <summary>
                /// The _disposed flag turns repeated calls into no-ops. The databases and the
                /// cached SDF connections are only touched when called with disposing true.
                /// </summary>
                protected virtual void Dispose(bool disposing)
                {
                    if (!_disposed)
                    {
                        if (disposing)
                        {
                            // dispose managed resources
                            if (m_cvUdvDb3 != null)
                            {
                                m_cvUdvDb3.Dispose();
                                m_DbMemKritObj.Dispose();
                            }

                            // Every SDF connection opened by SDFÖffnen is closed here and nowhere
                            // else.
                            foreach (var eintrag in m_SDFOffenMap)
                            {
                                eintrag.Value.Close();
                            }
                        }

                        _disposed = true;
                    }
                }
                #endregion

                #region "Zugelassene Gewerke"

                // Gibt die Gewerke aus, für die der Benutzer freigeschaltet ist
                public bool GewerkeAusgeben(out List<string> GewerkeListeAus)
                {
                    // The list is created first, so callers get an empty list rather than null on
                    // every failure path. Init already loads the same parameter into m_ParGewerke,
                    // and the call below reads it again into a local variable.
                    GewerkeListeAus = new List<string>();

                    if (!Init())
                        return(false);

                    if (!GibParameter("Gewerke", out string ParGewerke))
                        return (false);

                    // Split on ',' keeps spaces and empty parts: "Strom,Gas" gives two entries,
                    // "Strom, Gas" gives "Strom" and " Gas", and an empty value gives one empty
                    // string.
                    foreach (var Gewerk in ParGewerke.Split(','))
                    {
                        GewerkeListeAus.Add(Gewerk);
                    }
                    return (true);
                }

                #endregion

                #region "Blattschnitte berechnen"

                #region "Berechnung mit WKB-Input"

                /// <summary>
                /// Parses the WKB with NetTopologySuite, flattens its coordinates into Punkt values
                /// and hands them to the point-list overload, which rebuilds the query geometry
                /// from those points.
                /// </summary>
                public bool Berechnen(Byte[] WKBEin, string BlattrahmenNameEin, double MassstabEin, out List<CBlattSchnittInfo> BlattSchnittInfoAus, out CBlattRahmenInfo BlattrahmenInfoAus)
                {
                    // Anm. AusAbfragebereichWKT und -WKB werden in Berechnen(...) gefüllt
                    BlattSchnittInfoAus = new List<CBlattSchnittInfo>();
                    BlattrahmenInfoAus = new CBlattRahmenInfo();

                    // Wir erzeugen eine GeoAPI-Geometrie aus einem Byte-Array
                    NetTopologySuite.IO.WKBReader ReaderWKB = new NetTopologySuite.IO.WKBReader();
                    // Stored here, but the point-list overload replaces m_GeoAbfrageBereich again,
                    // so this value only lives until that call.
                    m_GeoAbfrageBereich = ReaderWKB.Read(WKBEin);
                    // Coordinates of the whole geometry in order. For a polygon the list already
                    // ends with the closing point, so the overload below adds no extra point.
                    var Koord = m_GeoAbfrageBereich.Coordinates;
                    List<Punkt> PunktFolge = new List<Punkt>();
                    foreach (var k in Koord)
                        PunktFolge.Add(new Punkt(k.X, k.Y));

                    // Type names other than these three, such as MultiPolygon, keep the Point
                    // default, so the next overload uses only the first coordinate and buffers it.
                    GeometrieTyp Geotyp = GeometrieTyp.Point;
                    switch (m_GeoAbfrageBereich.GeometryType)
                    {
                        case "Polygon":
                            Geotyp = GeometrieTyp.Polygon;
                            break;
                        case "LineString":
                            Geotyp = GeometrieTyp.LineString;
                            break;
                        case "Point":
                            Geotyp = GeometrieTyp.Point;
                            break;
                    }
                    // The out values returned are those of the delegated call; the objects created
                    // at the top of this method are replaced.
                    return (Berechnen(PunktFolge, Geotyp, BlattrahmenNameEin, MassstabEin, out BlattSchnittInfoAus, out BlattrahmenInfoAus));
                }
                #endregion

                #region "Berechnung mit Punktfolge-Input"
                // Berechnet die Schnitte für das Abfragebereich, der gedefinit wird
                // einer der drei folgenden Geometrietypen (GeometrieTyp):
                // Linienzug, Polygon, Punkt
                //
                // Beim Linienzug wird der Abfragebereich wird mit einem Puffer erzeugt waobei der
                // konfigurierte Wert (über m_ParPufferUmLinienzug) verwandet wird
                // Die Koordinaten des Blattschnitt (P_ObenLinks, P_ObenRechts, P_UntenLinks, P_UntenRechts)
                // Beziehen sich auf das Koordinatensystem des DXF-Plans,
                // BlattRahmenInfoAus stellt Informationen für jeden Plan-Schnitt bereit

                public bool Berechnen(List<Punkt> PunktFolgeEin, GeometrieTyp GeometrieTypEin, string BlattrahmenNameEin, double MassstabEin, out List<CBlattSchnittInfo> BlattSchnittInfoAus, out CBlattRahmenInfo BlattrahmenInfoAus)
                {
                    // Anm. AusAbfragebereichWKT und -WKB werden in Berechnen(...) gefüllt
                    BlattSchnittInfoAus = new List<CBlattSchnittInfo>();
                    BlattrahmenInfoAus = new CBlattRahmenInfo();

                    // Only InitDb is called, not Init, so computing sheets neither needs nor reads
                    // the "Gewerke" parameter.
                    if (!InitDb())
                        return (false);

                    // die Blattschnitt-Info abfragen und zurückgeben
                    if (!BlattRahmenInfoBerechnen(BlattrahmenNameEin, out BlattrahmenInfoAus))
                        return (false);

                    // Wir ermitteln als GeoAPI-Geometrie den Abfragebereich
                    // Dazu benötigen wir einen lokalen GeometryFactory
                    IGeometryFactory geofact = NtsGeometryServices.Instance.CreateGeometryFactory();

                    // Start values for the extent search; the first envelope coordinate in the
                    // loop below replaces them.
                    Punkt MinPunkt = new Punkt(99999999, 99999999);
                    Punkt MaxPunkt = new Punkt(-99999999, -99999999);

                    // Koordinaten für die Bildung einer GeoAPI-Geometrie zwischenspeichern
                    List<Coordinate> GeoAPI_Coordinate = new List<Coordinate>();
                    // The input points are copied to NetTopologySuite coordinates once, and each
                    // branch below builds its own geometry from this list.
                    foreach (var p in PunktFolgeEin)
                    {
                        GeoAPI_Coordinate.Add(new Coordinate(p.x, p.y));
                    }

                    // Linienzug
                    if (GeometrieTypEin == GeometrieTyp.LineString)
                    {
                        // A line is turned into an area by buffering it with
                        // m_ParPufferUmLinienzug. With 25, a straight 100 m line becomes a rounded
                        // strip 150 long and 50 wide.
                        var geoline = geofact.CreateLineString(GeoAPI_Coordinate.ToArray());

                        // Die resultierende Geometrie soll wieder ein Polygon sein
                        m_GeoAbfrageBereich = geoline.Buffer(m_ParPufferUmLinienzug);
                    }
                    // Polygon
                    else if (GeometrieTypEin == GeometrieTyp.Polygon)
                    {
                        // An empty point list makes First throw InvalidOperationException.
                        // NetTopologySuite also rejects a ring with fewer than four coordinates,
                        // so a polygon needs at least three distinct points.
                        Punkt PunktEreste = PunktFolgeEin.First();
                        Punkt PunktLetzte = PunktFolgeEin.Last();

                        // damit das Polygon geschlossen wird, muß der letzte Punkt = der erste sein
                        // im Zweifel wird der erste Punkt dem Array hinzugefügt
                        if (PunktEreste != PunktLetzte)
                        {
                            GeoAPI_Coordinate.Add(new Coordinate(PunktEreste.x, PunktEreste.y));
                        }

                        // The coordinates form the outer ring of a polygon without holes.
                        m_GeoAbfrageBereich = geofact.CreatePolygon(GeoAPI_Coordinate.ToArray());
                    }
                    // Punkt
                    // per Verdopplung wird ein LineString erzeugt
                    else if (GeometrieTypEin == GeometrieTyp.Point)
                    {
                        // The point is copied 0.1 units higher to form a two-point line. Buffering
                        // that line gives a nearly circular area with radius
                        // m_ParPufferUmLinienzug, stretched by 0.1 in y. An empty point list
                        // throws ArgumentOutOfRangeException here.
                        var p1 = GeoAPI_Coordinate[0];
                        GeoAPI_Coordinate.Add(new Coordinate(p1.X, p1.Y + 0.1));

                        var geoline = geofact.CreateLineString(GeoAPI_Coordinate.ToArray());

                        // Die resultierende Geometrie soll wieder ein Polygon sein
                        m_GeoAbfrageBereich = geoline.Buffer(m_ParPufferUmLinienzug);
                    }

                    // Ends with a status text when no query geometry is available, before any
                    // sheet is computed.
                    if (m_GeoAbfrageBereich == null)
                    {
                        AusStatus = "kann Geometrie des Abfragebereichs nicht ermitteln";
                        return (false);
                    }

                    // Die Geometrie speichern wir später im Blattschnittbericht mit ab
                    AusAbfragebereichWKB = m_GeoAbfrageBereich.AsBinary();
                    AusAbfragebereichWKT = m_GeoAbfrageBereich.AsText();

                    // Jetzt müssen wir schauen, ob der Abfragebereich die maximale Ausdehnung nicht überschreitet
                    // Dazu holen wir uns die Eckkoordinaten des Hüllpolygons mit Hilfe der Envelope-Methode
                    var firstPoly = m_GeoAbfrageBereich.Envelope;
                    // The envelope of an area is a rectangle, so the minimum and maximum of its
                    // corner coordinates give the extent directly.
                    Coordinate[] coordinates = firstPoly.Coordinates;
                    foreach (var coordinate in coordinates)
                    {
                        // Minima bestimmen
                        if (coordinate.X < MinPunkt.x)
                            MinPunkt.x = coordinate.X;
                        if (coordinate.X > MaxPunkt.x)
                            MaxPunkt.x = coordinate.X;

                        // Maxima bestimmen
                        if (coordinate.Y < MinPunkt.y)
                            MinPunkt.y = coordinate.Y;
                        if (coordinate.Y > MaxPunkt.y)
                            MaxPunkt.y = coordinate.Y;
                    }
                    // Prüfung der Ausdehnung X- und Y-Richtung
                    if ((MaxPunkt.x - MinPunkt.x) > m_ParMaxAusdehnung ||
                       (MaxPunkt.y - MinPunkt.y) > m_ParMaxAusdehnung)
                    {
                        // Example: with a limit of 2000, an area 2100 wide and 300 high fails
                        // here, and no sheets are returned.
                        AusStatus = string.Format("maximale Abfragegröße von {0}m überschritten", m_ParMaxAusdehnung);
                        return (false);
                    }

                    // Jetzt berechnen wir die Blattschnitte. 
                    // Zunächst benötigen wir die Anzahl der Blattschnitte in X- und Y-Richtung.
                    // Berechnen wir noch bis aufs Meter genau, da die Zahlen hinter dem Komma
                    // uns nichts sagen. Außerdem haben wir kein konstantes Seitenverhältnis, da
                    // das DIN-Format im Querformat einstellbar ist.
                    double Blattbreite = BlattrahmenInfoAus.RahmenBlattSchnitt.BlattbreiteInMillimeter * MassstabEin / 1000;
                    // Blattbreite is the width of one sheet in query units: the cut width in
                    // millimetres times the scale, divided by 1000. Example: 170 mm at scale 500
                    // gives 85.
                    double Ausdehnung_x = MaxPunkt.x - MinPunkt.x;

                    // Number of full sheets across, rounded down; the remainder test below adds
                    // one column for any leftover. Example: a 200 extent over 85-wide sheets gives
                    // 2 full sheets and a rest of 30, so 3 columns.
                    int Anzahl_x = (int)Math.Floor(Ausdehnung_x / Blattbreite);

                    // Falls ein Rest bleibt, Schnittanzahl um 1 erhöhen
                    if (((Ausdehnung_x - Math.Floor(Ausdehnung_x / Blattbreite) * Blattbreite) > 0))
                        Anzahl_x++;

                    // Same rule vertically, using the cut height. Example: a 267 mm cut height at
                    // scale 500 gives 133.5.
                    double Blatthoehe = BlattrahmenInfoAus.RahmenBlattSchnitt.BlatthoeheInMillimeter * MassstabEin / 1000;
                    double Ausdehnung_y = MaxPunkt.y - MinPunkt.y;

                    // If the extent is an exact multiple of the sheet size, the remainder is 0 and
                    // no extra row or column is added.
                    int Anzahl_y = (int)Math.Floor(Ausdehnung_y / Blatthoehe);

                    // Falls ein Rest bleibt, Schnittanzahl um 1 erhöhen
                    if ((Ausdehnung_y - Math.Floor(Ausdehnung_y / Blatthoehe) * Blatthoehe) > 0)
                        Anzahl_y++;

                    // Jetzt berechenen wir die Schnittgrenzen
                    // Wir beginnen beim innersten Wert
                    // Die Schnitte werden aber immer vom niedrigsten Rechts-/Hoch-Wert berechnet
                    Punkt P_InnereEcke = new Punkt(MinPunkt.x, MinPunkt.y);

                    // Bei ungeraden Ausdehnungen sind die Schnitte also noch verschoben.
                    // Das berechnen wir jetzt

                    // In X-Richtung
                    double Breite = Anzahl_x * Blattbreite;
                    // Example: 3 columns of 85 make 255 for a 200 extent, so the grid starts 27.5
                    // left of the envelope and overhangs by 27.5 on each side.
                    P_InnereEcke.x -= ((Breite - Ausdehnung_x) / 2);

                    // In Y-Richtung
                    double Hoehe = Anzahl_y * Blatthoehe;
                    // Vertically the same: 2 rows of 133.5 make 267 for a 200 extent, so the grid
                    // starts 33.5 below the envelope and ends 33.5 above it.
                    P_InnereEcke.y -= ((Hoehe - Ausdehnung_y) / 2);

                    // Jetzt schneiden wir die Blätter von unten links bis oben rechts
                    for (int i = 0; i < Anzahl_x; i++)
                        for (int j = 0; j < Anzahl_y; j++)
                        {
                            // Jetzt berechnen wir die Daten für die einzelnen Blattschnitte (von unten links bis oben rechts)
                            var Blattschnitt = new CBlattSchnittInfo();

                            // Vergebe die Blatt-Nr. in der Form Zeile.Spalte 
                            // (nicht, dass es die "echte" Blatt-Nr. wäre)
                            // von links nach rechts hochzählend
                            // von unten nach oben absteigend, d.h. höchste Zeilen-Nummer = 1:n.
                            Blattschnitt.Nummer = String.Format("{0}.{1}", Anzahl_y - j, i + 1);

                            // Column i moves right by whole sheet widths and row j moves up by
                            // whole sheet heights from the centred start corner, and the other
                            // corners and the centre follow from this lower-left point. Example
                            // with 3 columns and 2 rows: i 0, j 0 is the lower-left sheet,
                            // numbered "2.1", and the sheet above it is "1.1".
                            Blattschnitt.P_UntenLinks = new SYVELIO.Punkt(P_InnereEcke.x + (Blattbreite * i), P_InnereEcke.y + (Blatthoehe * j));
                            Blattschnitt.P_ObenLinks = new SYVELIO.Punkt(Blattschnitt.P_UntenLinks.x, Blattschnitt.P_UntenLinks.y + Blatthoehe);
                            Blattschnitt.P_ObenRechts = new SYVELIO.Punkt(Blattschnitt.P_UntenLinks.x + Blattbreite, Blattschnitt.P_UntenLinks.y + Blatthoehe);
                            Blattschnitt.P_UntenRechts = new SYVELIO.Punkt(Blattschnitt.P_UntenLinks.x + Blattbreite, Blattschnitt.P_UntenLinks.y);
                            Blattschnitt.P_Mitte = new SYVELIO.Punkt(Blattschnitt.P_UntenLinks.x + (Blattbreite / 2), Blattschnitt.P_UntenLinks.y + (Blatthoehe / 2));

                            // Blattschnitt als GeoAPI-Polygon erstellen
                            GeoAPI_Coordinate = new List<Coordinate>();
                            // Ring order is lower left, upper left, upper right, lower right, then
                            // back to the start.
                            GeoAPI_Coordinate.Add(new Coordinate(Blattschnitt.P_UntenLinks.x, Blattschnitt.P_UntenLinks.y));
                            GeoAPI_Coordinate.Add(new Coordinate(Blattschnitt.P_ObenLinks.x, Blattschnitt.P_ObenLinks.y));
                            GeoAPI_Coordinate.Add(new Coordinate(Blattschnitt.P_ObenRechts.x, Blattschnitt.P_ObenRechts.y));
                            GeoAPI_Coordinate.Add(new Coordinate(Blattschnitt.P_UntenRechts.x, Blattschnitt.P_UntenRechts.y));
                            // geschlossene Polygone: der letzte Punkt ist wieder identisch mit dem ersten
                            GeoAPI_Coordinate.Add(new Coordinate(Blattschnitt.P_UntenLinks.x, Blattschnitt.P_UntenLinks.y));

                            // The same polygon provides the stored outline and the overlap test
                            // below. Frame corners are computed even for sheets that the test then
                            // drops.
                            var poly = geofact.CreatePolygon(GeoAPI_Coordinate.ToArray());

                            // Speichern der Koordinaten des Blattschnitts
                            // im Well-Known-Text- sowie im Well-known-binary-Format
                            Blattschnitt.WKT = poly.AsText();
                            Blattschnitt.WKB = poly.AsBinary();

                            // Blattschnitt-Koordinaten auf den Blattrahmen umrechnen
                            BlattRahmenAussenWeltkoo(BlattrahmenInfoAus, Blattschnitt);

                            // Blattschnitt sollte mit Abfragebereich überlappen
                            // Geometry ist die GeoAPI-Geometrie des gedefinierten Abfragebereichs
                            if (!poly.Disjoint(m_GeoAbfrageBereich))
                                BlattSchnittInfoAus.Add(Blattschnitt);
                        }
                    // The list is ordered by column and, within a column, from bottom to top,
                    // following the loops. Numbers keep their grid position, so dropped sheets
                    // leave gaps in the numbering.
                    return (true);
                }
                #endregion

                // Wir berechnen die Blattschnittinfo
                public void BlattRahmenAussenWeltkoo(CBlattRahmenInfo BlattRahmenInfoEin, CBlattSchnittInfo BlattSchnittInfoEin)
                {
                    // Wir berechnen die Linearabbildung T, die die Koordinaten des Darstellungsrechtecks
                    // auf die Koordinaten des äußeren Rechtecks abbildet.
                    // T(z) = az+b mit z, a, b element von C.
                    // Die Parameter a und b bestimmen wir aus dem Gleichungssystem
                    // z1 = T(z1), z3 = T(z3) mit
                    // z1 = (ul_x, ul_y), z3 = (lr_x, lr_y)
                    // Weiterhin führen wir eine Translation in den negativen Bereich der imaginären Achse durch,
                    // d.h. diese wird hier als Y-Achse gedeutet.
                    Komplex z1 = new Komplex(BlattRahmenInfoEin.RahmenBlattSchnitt.P_ObenRechts);
                    // z1 and z3 are the two top corners of the cut rectangle. Negating the
                    // imaginary part undoes the downward y of CRahmen, and because both corners
                    // have the same y, z3 - z1 is a real difference: the negative cut width in
                    // millimetres.
                    z1.Imag *= -1;
                    Komplex z3 = new Komplex(BlattRahmenInfoEin.RahmenBlattSchnitt.P_ObenLinks);
                    z3.Imag *= -1;

                    // T(z1)
                    var T_z1 = new Komplex(BlattSchnittInfoEin.P_ObenRechts);
                    // T(z3)
                    var T_z3 = new Komplex(BlattSchnittInfoEin.P_ObenLinks);

                    // Parameter a der Linearabbildung T = az+b
                    var a = (T_z3 - T_z1) / (z3 - z1);

                    // Parameter b der Linearabbildung T = az + b berechnet sich einfach durch
                    //b = T(z1) - a.z1, da wir z1 bereits kennen und T_z1 und a wissen, erübrigt sich die Berechnung von b,
                    // da wir b in der Formel nicht brauchen, wohl aber für die Validierung.

                    // Ecken des äußeren Rechtecks mit T abbilden

                    Komplex v_or = new Komplex(BlattRahmenInfoEin.RahmenAussen.P_ObenRechts);
                    v_or.Imag = v_or.Imag * -1;

                    // Each outer-frame corner v is mapped as T(v) = a(v - z1) + T(z1), which
                    // equals az + b without b ever being computed. Both differences in a are real
                    // for these axis-parallel rectangles, so a is a pure scale factor. Example: a
                    // 170 mm cut shown on an 85-wide sheet gives a = -85 / -170 = 0.5, so an outer
                    // corner 10 mm left of the cut corner lands 5 units left of the sheet corner.
                    Komplex T_v_or = (v_or - z1) * a + T_z1;


                    // The real and imaginary parts of the image become the outer frame corner in
                    // query coordinates.
                    BlattSchnittInfoEin.PBlattrahmen_ObenRechts = new SYVELIO.Punkt(T_v_or.X, T_v_or.Y);

                    Komplex v_ol = new Komplex(BlattRahmenInfoEin.RahmenAussen.P_ObenLinks);
                    v_ol.Imag = v_ol.Imag * -1;
                    // T_v_or is reused for the three remaining corners; each step overwrites it
                    // before its value is stored.
                    T_v_or = (v_ol - z1) * a + T_z1;
                    BlattSchnittInfoEin.PBlattrahmen_ObenLinks = new SYVELIO.Punkt(T_v_or.X, T_v_or.Y);

                    Komplex v_ul = new Komplex(BlattRahmenInfoEin.RahmenAussen.P_UntenLinks);
                    v_ul.Imag = v_ul.Imag * -1;
                    T_v_or = (v_ul - z1) * a + T_z1;
                    BlattSchnittInfoEin.PBlattrahmen_UntenLinks = new SYVELIO.Punkt(T_v_or.X, T_v_or.Y);

                    Komplex v_ur = new Komplex(BlattRahmenInfoEin.RahmenAussen.P_UntenRechts);
                    v_ur.Imag = v_ur.Imag * -1;
                    T_v_or = (v_ur - z1) * a + T_z1;
                    BlattSchnittInfoEin.PBlattrahmen_UntenRechts = new SYVELIO.Punkt(T_v_or.X, T_v_or.Y);
                }
              #endregion

                #region "Blattrahmendefinition auslesen"
                /// <summary>
                /// Lists the active frame layouts with format, orientation and overlap, sorted by
                /// name and then format. Init runs first, so both databases must connect and the
                /// "Gewerke" parameter must exist even though this list does not use it.
                /// </summary>
                public bool BlattrahmenDefinitionAusgeben(out List<CBlattRahmenDefinition> BlattRahmenDefinitionListeAus)
                {
                    BlattRahmenDefinitionListeAus = new List<CBlattRahmenDefinition>();

                    if (!Init())
                        return (false);

                    // Backquoted names are Jet SQL syntax for identifiers with special characters.
                    // Only rows with aktiv true are returned.
                    string SQL = @"
SELECT
 eb.Name, 
 br.`Format`,
 br.`Ausrichtung`,
 br.`Überlappung`

FROM 
 `T__Online-Planauskunft_Blattrahmen` br
   INNER JOIN T_Ebenen eb
    ON eb.id = br.id_ebene
    
WHERE
 aktiv = true
 
ORDER BY
 1, 2
";
                    // The query runs on the shared frame database object; its Reader is read to
                    // the end and then closed.
                    if (!m_DbDALSAREXBlattrahmen.SQLAbfrage(SQL))
                    {
                        AusStatus = m_DbDALSAREXBlattrahmen.AusStatus;
                        return (false);
                    }

                    while (m_DbDALSAREXBlattrahmen.Reader.Read())
                    {
                        // Tabellen-Zeile -> CBlattRahmenDefinition
                        var BlattRahmenDefinition = new CBlattRahmenDefinition();
                        BlattRahmenDefinition.Name = m_DbDALSAREXBlattrahmen.Reader[0].ToString();
                        BlattRahmenDefinition.Format = m_DbDALSAREXBlattrahmen.Reader[1].ToString();
                        BlattRahmenDefinition.Ausrichtung = m_DbDALSAREXBlattrahmen.Reader[2].ToString();
                        // Convert.ToInt32 throws on a NULL overlap (DBNull), so every active row
                        // needs a value in that column.
                        BlattRahmenDefinition.ÜberlappungInMillimeter = Convert.ToInt32(m_DbDALSAREXBlattrahmen.Reader[3]);

                        BlattRahmenDefinitionListeAus.Add(BlattRahmenDefinition);
                    }

                    m_DbDALSAREXBlattrahmen.Reader.Close();

                    return (true);
                }
                #endregion

                #region "Kritische Objekte ermitteln"
                /// <summary>
                /// Finds critical objects per sheet. For each active theme it first runs one
                /// spatial query over all sheets merged and buffered, and only when that finds
                /// something does it load the theme's object table and query each sheet separately,
                /// writing matches to an in-memory table. Objects count only when their ENum
                /// appears in that table. Any FDO or insert error returns false.
                /// </summary>
                public bool KritischeObjekteErmitteln(List<CBlattSchnittInfo> BlattSchnittListeEin, out List<CKritischesObjektInfo> KritischeObjekteInfoAus)
                {
                    KritischeObjekteInfoAus = new List<CKritischesObjektInfo>();

                    if (!Init())
                        return (false);

                    // Must be set before the first SDFÖffnen of this call, because that method
                    // reads the FDO provider name from it.
                    m_FdoDienste = new FdoDienste(FdoDienste.FdoProvider.SDF);

                    // FDO
                    IFeatureReader pReader = null;
                    string Par;

                    // Memory-DB
                    string MemoryConnS = "Data Source =:memory:; Version = 3; New = True;";
                    m_DbMemKritObj.FehlerMeldungAusgeben = false;
                    // ":memory:" opens a fresh SQLite database that exists only as long as this
                    // connection.
                    if (!m_DbMemKritObj.Verbinden(MemoryConnS))
                        return (false);

                    // All inserts run inside one transaction, which TransaktionBeenden ends after
                    // the final read.
                    m_DbMemKritObj.TransaktionBeginnen();

                    // Memory-DB: Jetzt legen wir die Tabelle T_KritObj an, in der die Abfrageergebnisse der kritischen Objekte aus dem SDF
                    // sowie die Eigenschaftsfelder aus dem UDV gespeichert werden
                    Par = @"
CREATE TABLE T_KritObj
(
	[Blattschnitt_Nummer] Text, 
	[Blattschnitt_Zeile] Integer, 
	[Blattschnitt_Spalte] Integer, 
	
	[ENum] Text, 
	[Thema] Text,
    [Auskunft_abbrechen] Integer,
    [Meldungstext] Text,
	[Eigenschaft] Text
)
";
                    // Zeile and Spalte are stored as integers, so the final ORDER BY sorts
                    // numerically: "10.1" comes after "2.1", not before it as text sorting would
                    // place it.
                    if (!m_DbMemKritObj.SQLAktion(Par))
                        return (false);

                    // Memory-DB: SQL vorbereiten
                    Par = @"
INSERT INTO[T_KritObj]
(
[Blattschnitt_Nummer]
,[Blattschnitt_Zeile]
,[Blattschnitt_Spalte]

,[ENum]
,[Thema]
,[Auskunft_abbrechen]
,[Meldungstext]
,[Eigenschaft]
)
VALUES
(
?
,?
,?
,?
,?
,?
,?
,?
)
";

                    // One command with positional ? placeholders is reused for every insert. The
                    // parameters are added in the order of the column list, and the loop below
                    // sets them by index 0 to 7 in that same order.
                    SQLiteCommand sqlitecommand = m_DbMemKritObj.Verbindung.CreateCommand();
                    sqlitecommand.CommandText = Par;

                    SQLiteParameter parameter;
                    parameter = sqlitecommand.CreateParameter();
                    parameter.ParameterName = "Blattschnitt_Nummer";
                    parameter.DbType = DbType.String;
                    sqlitecommand.Parameters.Add(parameter);

                    parameter = sqlitecommand.CreateParameter();
                    parameter.ParameterName = "Blattschnitt_Zeile";
                    parameter.DbType = DbType.Int32;
                    sqlitecommand.Parameters.Add(parameter);

                    parameter = sqlitecommand.CreateParameter();
                    parameter.ParameterName = "Blattschnitt_Spalte";
                    parameter.DbType = DbType.Int32;
                    sqlitecommand.Parameters.Add(parameter);

                    parameter = sqlitecommand.CreateParameter();
                    parameter.ParameterName = "ENum";
                    parameter.DbType = DbType.String;
                    sqlitecommand.Parameters.Add(parameter);

                    parameter = sqlitecommand.CreateParameter();
                    parameter.ParameterName = "Thema";
                    parameter.DbType = DbType.String;
                    sqlitecommand.Parameters.Add(parameter);

                    parameter = sqlitecommand.CreateParameter();
                    parameter.ParameterName = "Auskunft_abbrechen";
                    parameter.DbType = DbType.Int32;
                    sqlitecommand.Parameters.Add(parameter);

                    parameter = sqlitecommand.CreateParameter();
                    parameter.ParameterName = "Meldungstext";
                    parameter.DbType = DbType.String;
                    sqlitecommand.Parameters.Add(parameter);

                    parameter = sqlitecommand.CreateParameter();
                    parameter.ParameterName = "Eigenschaft";
                    parameter.DbType = DbType.String;
                    sqlitecommand.Parameters.Add(parameter);


                    // Wir lesen die Themen der kritische Objekte aus [Verwaltung > Kritische Objekte > Themen].
                    // Falls wir die Themen nicht bereits aus UDV gelesen und im RAM hinterlegt haben, holen wir dies jetzt nach.
                    if (!m_KritischeObjekteInit)
                        if (!KritischeObjekteThemenLesen())
                            return (false);

                    // Jeder Blattschnitt hat sein Polygon, wir erzeugen dazu eine Multipolygon-geometrie, damit
                    // wir bei der Abfrage des X/Y-Min/Max-Bereich haben 
                    IGeometryFactory geofact = NtsGeometryServices.Instance.CreateGeometryFactory();

                    // die Blattschnitt-Polygone sammeln
                    List<IPolygon> poly = new List<IPolygon>();
                    // Berechnen stores every sheet as a polygon WKB, so the as cast yields the
                    // sheet polygons here.
                    WKBReader wr = new NetTopologySuite.IO.WKBReader();
                    foreach (var blattschnitt in BlattSchnittListeEin)
                    {
                        var pol = wr.Read(blattschnitt.WKB);
                        poly.Add(pol as IPolygon);
                    }
                    // Multipolygon erzeugen
                    var mergedPolygon = geofact.CreateMultiPolygon(poly.ToArray());

                    // FDO: Factory für Geometry-Objekte benötigen wir zur Erstellung der Spatial-Condition
                    FgfGeometryFactory fgfGeomFactory = new FgfGeometryFactory();

                    // "Objektklasse" | "Eigenschaft"
                    foreach (var KritObjThema in m_KritischeObjekteListe)
                    {
                        // Theme SDFs go through the per-instance connection cache; a missing or
                        // unopenable file ends the whole method with false.
                        if (!SDFÖffnen(KritObjThema.SDFName, out IConnection SDFVerbindung))
                            return (false);

                        // Flag, ob mindesten 1 kritisches Objekt innerhalb der abzufragenden Geometrie vorkommt
                        // Diese Prüfung spart einiges an Rechenzeit aus
                        bool KritischesObjektVorkommt = false;

                        // wir prüfen zunächst für alle Blattschnitte gemeinsam, ob das kritische Objekt vorkommt
                        try
                        {
                            // Pre-check over all sheets together: one ReadNext that returns a
                            // feature is enough to know that the theme occurs at all.
                            ISelect pSelectCommand = (ISelect)SDFVerbindung.CreateCommand(OSGeo.FDO.Commands.CommandType.CommandType_Select);

                            // The class name from the theme row is prefixed with the schema name
                            // used in the SDF files.
                            pSelectCommand.SetFeatureClassName("CyraRia:" + KritObjThema.FeatureClass);

                            // das SDF enthält Kurven - fragen wir die auch ab:
                            OSGeo.FDO.Geometry.IGeometry geo1 = fgfGeomFactory.CreateGeometry(mergedPolygon.Buffer(KritObjThema.Puffer).AsText());

                            // The merged sheets are buffered by the theme's Puffer, passed to FDO
                            // as WKT and converted to FGF, the binary form the spatial filter
                            // needs. Example: a Puffer of 10 widens every sheet by 10 units on
                            // each side, so objects just outside a sheet edge still count.
                            GeometryValue geomValue1 = new GeometryValue(fgfGeomFactory.GetFgf(geo1));

                            // Intersects on the property "Geometrie" matches any feature that
                            // touches or overlaps the buffered area.
                            SpatialCondition rectSpatialCondition = new SpatialCondition("Geometrie", SpatialOperations.SpatialOperations_Intersects, geomValue1);
                            pSelectCommand.Filter = rectSpatialCondition;

                            pReader = pSelectCommand.Execute();

                            if (pReader != null)
                                if (pReader.ReadNext())
                                {
                                    KritischesObjektVorkommt = true;
                                }

                            if (pReader != null)
                            {
                                pReader.Close();
                                pReader.Dispose();
                            }
                        }
                        catch (Exception ex)
                        {
                            // Message and stack trace both go into AusStatus; the reader is closed
                            // before returning.
                            AusStatus = String.Format("FdoException: {0}", ex.Message + "\n" + ex.StackTrace);
                            if (pReader != null)
                            {
                                pReader.Close();
                                pReader.Dispose();
                            }
                            return (false);
                        }

                        if (KritischesObjektVorkommt)
                        {
                            // die kritischen Objekte des Themas mit ihren Eigenschaften aus der UDV lesen
                            if (!KritischeObjekteAusUdvLesen(KritObjThema, out Dictionary<string, string> KritObjMap))
                                return (false);

                            // Memory-DB: jetzt schreiben wir alle kritischen Objekte, die im Schnittbereich zwischen SDF und Blattschnitt liegen, in die Memory-Datenbank
                            //            zusammen mit den Eigenschaften aus der UDV-Tabelle des betroffenen Themas
                            foreach (var BlattschnittInfo in BlattSchnittListeEin)
                            {
                                try
                                {
                                    // Second pass per sheet: same feature class, but the filter
                                    // uses only this sheet's own buffered polygon, so an object
                                    // near a shared edge can be recorded for two neighbouring
                                    // sheets.
                                    ISelect pSelectCommand = (ISelect)SDFVerbindung.CreateCommand(OSGeo.FDO.Commands.CommandType.CommandType_Select);

                                    pSelectCommand.SetFeatureClassName("CyraRia:" + KritObjThema.FeatureClass);

                                    OSGeo.FDO.Geometry.IGeometry geo1 = fgfGeomFactory.CreateGeometry(wr.Read(BlattschnittInfo.WKB).Buffer(KritObjThema.Puffer).AsText());
                                    GeometryValue geomValue1 = new GeometryValue(fgfGeomFactory.GetFgf(geo1));

                                    SpatialCondition rectSpatialCondition = new SpatialCondition("Geometrie", SpatialOperations.SpatialOperations_Intersects, geomValue1);
                                    pSelectCommand.Filter = rectSpatialCondition;

                                    pReader = pSelectCommand.Execute();

                                    if (pReader != null)
                                        while (pReader.ReadNext())
                                        {
                                            // ENum links the SDF feature to the theme's table;
                                            // features whose ENum is not in that table are
                                            // skipped.
                                            string ENum = pReader.GetString("ENum");

                                            if (KritObjMap.ContainsKey(ENum))
                                            {
                                                // die Blattschnitt-Parameter
                                                sqlitecommand.Parameters[0].Value = BlattschnittInfo.Nummer;

                                                // Example: Nummer "2.3" gives row 2 and column 3.
                                                var PosPara = BlattschnittInfo.Nummer.Split('.');
                                                sqlitecommand.Parameters[1].Value = Convert.ToInt32(PosPara[0]);
                                                sqlitecommand.Parameters[2].Value = Convert.ToInt32(PosPara[1]);

                                                // der kritische Objekt-Parameter
                                                sqlitecommand.Parameters[3].Value = ENum;
                                                sqlitecommand.Parameters[4].Value = KritObjThema.Thema;
                                                // The flag is written into an Integer column and
                                                // turned back into a bool by Convert.ToBoolean when
                                                // the rows are read.
                                                sqlitecommand.Parameters[5].Value = KritObjThema.Auskunft_abbrechen;
                                                sqlitecommand.Parameters[6].Value = KritObjThema.Meldungstext;

                                                // der Eigenschaftsparameter
                                                sqlitecommand.Parameters[7].Value = KritObjMap[ENum];

                                                try
                                                {
                                                    // An insert failure returns false at once with the
                                                    // SQLite message.
                                                    sqlitecommand.ExecuteNonQuery();
                                                }
                                                catch (Exception ex)
                                                {
                                                    AusStatus = ex.Message;
                                                    return (false);
                                                }
                                            }
                                        }
                                    if (pReader != null)
                                    {
                                        pReader.Close();
                                        pReader.Dispose();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    AusStatus = String.Format("FdoException: {0}", ex.Message + "\n" + ex.StackTrace);
                                    if (pReader != null)
                                    {
                                        pReader.Close();
                                        pReader.Dispose();
                                    }
                                    return (false);
                                }
                            }
                        }
                    }

                    // Kritische Objekte aus der Memory-Datenbank lesen
                    // Hier werden die Blattnummern (Nummer) zum ersten Mal mit ausgelesen
                    Par = @"

SELECT DISTINCT
 [Blattschnitt_Nummer]
,[Thema]
,[Meldungstext]
,[Eigenschaft]
,[Auskunft_abbrechen]

FROM
 [T_KritObj]

ORDER BY
 [Blattschnitt_Zeile]
,[Blattschnitt_Spalte]
,[Thema]
,[Meldungstext]
,[Eigenschaft]

";
                    // DISTINCT over sheet number, theme, message, property and flag removes
                    // repeats from several objects with the same property in one sheet. ENum is
                    // not selected, so it never reaches the caller.
                    if (!m_DbMemKritObj.SQLAbfrage(Par))
                    {
                        AusStatus = m_DbMemKritObj.AusStatus;
                        return (false);
                    }

                    while (m_DbMemKritObj.Reader.Read())
                    {
                        // Tabellen-Zeile -> CKritischesObjektInfo
                        var DatensatzKritischesObjekt = new CKritischesObjektInfo();
                        DatensatzKritischesObjekt.BlattSchnittNummer = m_DbMemKritObj.Reader[0].ToString();
                        DatensatzKritischesObjekt.Thema = m_DbMemKritObj.Reader[1].ToString();
                        DatensatzKritischesObjekt.Meldungstext = m_DbMemKritObj.Reader[2].ToString();
                        DatensatzKritischesObjekt.Eigenschaft = m_DbMemKritObj.Reader[3].ToString();
                        // Convert.ToBoolean turns the stored 0 or 1 back into false or true.
                        DatensatzKritischesObjekt.Auskunft_abbrechen = Convert.ToBoolean(m_DbMemKritObj.Reader[4]);

                        KritischeObjekteInfoAus.Add(DatensatzKritischesObjekt);
                    }

                    // The transaction ends here, after the last result row has been read.
                    m_DbMemKritObj.TransaktionBeenden();
                    return (true);
                }
                #endregion

                #region "E-Mail-Empfänger"
                /// <summary>
                /// Collects e-mail recipients for themes whose critical objects touch any sheet.
                /// Active recipient links are first read per theme from the database. Then one
                /// spatial query per theme over all sheets, merged and buffered, finds objects, and
                /// for every object listed in the theme's table each recipient of that theme is
                /// written to an in-memory table. SELECT DISTINCT then yields one row per
                /// recipient, theme and property.
                /// </summary>
                public bool KritischeObjekteEMailEmpfängerErmitteln(List<CBlattSchnittInfo> BlattSchnittListeEin, out List<CKritischesObjektEMailEmpfänger> KritischeObjekteEMailEmpfängerAus)
                {
                    KritischeObjekteEMailEmpfängerAus = new List<CKritischesObjektEMailEmpfänger>();

                    if (!Init())
                        return (false);

                    string Par;

                    // wir lesen die hinterlegten E-Mail-Empfänger
                    Dictionary<string, List<CEMailEmpfänger>> EMailEmpfängerMap = new Dictionary<string, List<CEMailEmpfänger>>();

                    // Thema, Name, Unternehmen, EMail-Adresse
                    Par = @"
SELECT 
     Thema,
     zu.Name,
     zu.Unternehmen,
     zu.[E-Mail-Adresse]
     
FROM 
 [Verwaltung > Online-Planauskunft > kritische Objekte > Themen > E-Mail-Empfänger] zu,
 [Verwaltung > Online-Planauskunft > kritische Objekte > E-Mail-Empfänger] empf,
 [Verwaltung > Online-Planauskunft > kritische Objekte > Themen] th
 
WHERE
 th.id_guid = zu.id_Kritisches_Objekt
 AND empf.id_guid = zu.[Id_Empfaenger]
 AND upper(empf.aktiv) IN ( '1', 'JA' )
 AND upper(zu.aktiv) IN ( '1', 'JA' )
 
ORDER BY 
 Thema,
 zu.Name
 
";
                    // upper() with IN ('1', 'JA') accepts 1, ja, Ja or JA, both on the recipient
                    // row and on the link row.
                    if (!m_cvUdvDb3.SQLAbfrage(Par))
                    {
                        AusStatus = m_cvUdvDb3.AusStatus;
                        return (false);
                    }

                    SQLiteDataReader rdr = m_cvUdvDb3.Reader;
                    while (rdr.Read())
                    {
                        // E-Mail-Empfänger je Thema sammeln
                        var Empfänger = new CEMailEmpfänger();
                        string Thema = rdr[0].ToString();

                        Empfänger.Name = rdr[1].ToString();
                        Empfänger.EMailAdresse = rdr[3].ToString();

                        // Map keyed by theme text; the recipients of each theme keep the query's
                        // order by name.
                        if (!EMailEmpfängerMap.ContainsKey(Thema))
                        {
                            var NeueListe = new List<CEMailEmpfänger> { Empfänger };

                            EMailEmpfängerMap[Thema] = NeueListe;

                        }
                        else
                        {
                            EMailEmpfängerMap[Thema].Add(Empfänger);
                        }
                    }
                    m_cvUdvDb3.Reader.Close();

                    // FDO
                    m_FdoDienste = new FdoDienste(FdoDienste.FdoProvider.SDF);
                    IFeatureReader pReader = null;

                    // Memory-DB
                    string MemoryConnS = "Data Source =:memory:; Version = 3; New = True;";
                    m_DbMemKritObj.FehlerMeldungAusgeben = false;
                    // A new in-memory database is connected for this call and gets its own table.
                    if (!m_DbMemKritObj.Verbinden(MemoryConnS))
                        return (false);

                    m_DbMemKritObj.TransaktionBeginnen();

                    // Memory-DB: Jetzt legen wir die Tabelle T_KritObj_EMail an
                    Par = @"
CREATE TABLE T_KritObj_EMail
(
	[Name] Text,
	[EMail_Adressse] Text,

    [Thema] Text,
	[Eigenschaft] Text
)
";
                    // The column is spelled [EMail_Adressse] in the create, insert and final
                    // select statements, so all three must change together.
                    if (!m_DbMemKritObj.SQLAktion(Par))
                        return (false);

                    // Memory-DB: SQL vorbereiten
                    Par = @"
INSERT INTO [T_KritObj_EMail]
(
	[Name],
	[EMail_Adressse],

    [Thema],
	[Eigenschaft]


)
VALUES
(
 ?
,?
,?
,?
)
";

                    // As in the critical-object method, the four positional parameters are set by
                    // index in column order.
                    SQLiteCommand sqlitecommand = m_DbMemKritObj.Verbindung.CreateCommand();
                    sqlitecommand.CommandText = Par;

                    SQLiteParameter parameter;
                    parameter = sqlitecommand.CreateParameter();
                    parameter.ParameterName = "Name";
                    parameter.DbType = DbType.String;
                    sqlitecommand.Parameters.Add(parameter);

                    parameter = sqlitecommand.CreateParameter();
                    parameter.ParameterName = "EMail_Adressse";
                    parameter.DbType = DbType.String;
                    sqlitecommand.Parameters.Add(parameter);

                    parameter = sqlitecommand.CreateParameter();
                    parameter.ParameterName = "Thema";
                    parameter.DbType = DbType.String;
                    sqlitecommand.Parameters.Add(parameter);

                    parameter = sqlitecommand.CreateParameter();
                    parameter.ParameterName = "Eigenschaft";
                    parameter.DbType = DbType.String;
                    sqlitecommand.Parameters.Add(parameter);

                    // Wir lesen die Themen der kritische Objekte aus [Verwaltung > Kritische Objekte > Themen].
                    // Falls wir die Themen nicht bereits aus UDV gelesen und im RAM hinterlegt haben, holen wir dies jetzt nach.
                    if (!m_KritischeObjekteInit)
                        if (!KritischeObjekteThemenLesen())
                            return (false);

                    // Jeder Blattschnitt hat sein Polygon, wir erzeugen dazu eine Multipolygon-geometrie, damit
                    // wir bei der Abfrage des X/Y-Min/Max-Bereich haben 
                    IGeometryFactory geofact = NtsGeometryServices.Instance.CreateGeometryFactory();

                    // die Blattschnitt-Polygone sammeln
                    List<IPolygon> poly = new List<IPolygon>();
                    WKBReader wr = new NetTopologySuite.IO.WKBReader();
                    foreach (var blattschnitt in BlattSchnittListeEin)
                    {
                        var pol = wr.Read(blattschnitt.WKB);
                        poly.Add(pol as IPolygon);
                    }
                    // Multipolygon erzeugen
                    var mergedPolygon = geofact.CreateMultiPolygon(poly.ToArray());

                    // FDO: Factory für Geometry-Objekte benötigen wir zur Erstellung der Spatial-Condition
                    FgfGeometryFactory fgfGeomFactory = new FgfGeometryFactory();

                    // "Objektklasse" | "Eigenschaft"
                    foreach (var KritObjThema in m_KritischeObjekteListe)
                    {
                        // Unlike the critical-object method, there is no pre-check: the theme's
                        // table is always loaded (cached per theme) and one query over all sheets
                        // runs.
                        if (!SDFÖffnen(KritObjThema.SDFName, out IConnection SDFVerbindung))
                            return (false);

                        // die kritischen Objekte des Themas mit ihren Eigenschaften aus der UDV lesen
                        if (!KritischeObjekteAusUdvLesen(KritObjThema, out Dictionary<string, string> KritObjMap))
                            return (false);

                        // Memory-DB: jetzt schreiben wir für alle kritischen Objekte, die im Schnittbereich zwischen SDF und Abfragebereich liegen,
                        //            die E-Mail-Empfänger des betroffenen Themas in die Memory-Datenbank

                        try
                        {
                            ISelect pSelectCommand = (ISelect)SDFVerbindung.CreateCommand(OSGeo.FDO.Commands.CommandType.CommandType_Select);

                            pSelectCommand.SetFeatureClassName("CyraRia:" + KritObjThema.FeatureClass);

                            // The buffer uses the theme's Puffer, so the search area matches the
                            // one used when critical objects are listed.
                            OSGeo.FDO.Geometry.IGeometry geo1 = fgfGeomFactory.CreateGeometry(mergedPolygon.Buffer(KritObjThema.Puffer).AsText());
                            GeometryValue geomValue1 = new GeometryValue(fgfGeomFactory.GetFgf(geo1));

                            SpatialCondition rectSpatialCondition = new SpatialCondition("Geometrie", SpatialOperations.SpatialOperations_Intersects, geomValue1);
                            pSelectCommand.Filter = rectSpatialCondition;

                            pReader = pSelectCommand.Execute();

                            if (pReader != null)
                                while (pReader.ReadNext())
                                {
                                    string ENum = pReader.GetString("ENum");

                                    // Rows are written only when the object is listed in the
                                    // theme's table and the theme has at least one recipient.
                                    // Example: 4 objects with the same property and 2 recipients
                                    // give 8 inserts, which DISTINCT reduces to 2 rows.
                                    if (KritObjMap.ContainsKey(ENum) && EMailEmpfängerMap.ContainsKey(KritObjThema.Thema))
                                    {
                                        List<CEMailEmpfänger> EmpfängerListe = EMailEmpfängerMap[KritObjThema.Thema];

                                        foreach (var Empfänger in EmpfängerListe)
                                        {
                                            sqlitecommand.Parameters[0].Value = Empfänger.Name;
                                            sqlitecommand.Parameters[1].Value = Empfänger.EMailAdresse;

                                            sqlitecommand.Parameters[2].Value = KritObjThema.Thema;
                                            sqlitecommand.Parameters[3].Value = KritObjMap[ENum];

                                            try
                                            {
                                                sqlitecommand.ExecuteNonQuery();
                                            }
                                            catch (Exception ex)
                                            {
                                                AusStatus = ex.Message;
                                                return (false);
                                            }
                                        }
                                    }
                                }
                            if (pReader != null)
                            {
                                pReader.Close();
                                pReader.Dispose();
                            }
                        }
                        catch (Exception ex)
                        {
                            AusStatus = String.Format("FdoException: {0}", ex.Message + "\n" + ex.StackTrace);
                            if (pReader != null)
                            {
                                pReader.Close();
                                pReader.Dispose();
                            }
                            return (false);
                        }
                    }

                    // E-Mail-Empfänger aus der Memory-Datenbank lesen
                    Par = @"

SELECT DISTINCT
 [Name],
 [EMail_Adressse],
 [Thema],
 [Eigenschaft]

FROM
 [T_KritObj_EMail]

ORDER BY
 [Name],
 [EMail_Adressse],
 [Thema],
 [Eigenschaft]

";
                    // Sorting by name and address puts all themes of one recipient next to each
                    // other.
                    if (!m_DbMemKritObj.SQLAbfrage(Par))
                    {
                        AusStatus = m_DbMemKritObj.AusStatus;
                        return (false);
                    }

                    while (m_DbMemKritObj.Reader.Read())
                    {
                        var EMailEmpfänger = new CKritischesObjektEMailEmpfänger();

                        EMailEmpfänger.Name = m_DbMemKritObj.Reader[0].ToString();
                        EMailEmpfänger.EMailAdresse = m_DbMemKritObj.Reader[1].ToString();
                        EMailEmpfänger.KritObj_Thema = m_DbMemKritObj.Reader[2].ToString();
                        EMailEmpfänger.KritObj_Eigenschaft = m_DbMemKritObj.Reader[3].ToString();

                        KritischeObjekteEMailEmpfängerAus.Add(EMailEmpfänger);
                    }

                    // The transaction ends after the results have been read.
                    m_DbMemKritObj.TransaktionBeenden();
                    return (true);
                }
                #endregion

                #region "Netzbetreiber ermitteln"
                /// <summary>
                /// Rates each trade's concession coverage of the sheets as ja, teilweise or nein.
                /// It sums the areas where concession polygons from the areas SDF intersect each
                /// sheet and compares the sum with the sheets' total area. Which polygons belong to
                /// a trade comes from trade flag columns in a database table when the parameter
                /// "Konzessionsgebiet &gt; Sparte" is missing, and otherwise from a per-trade layer
                /// parameter. Errors while reading features return false, while errors in the area
                /// intersection only set AusStatus and the method carries on.
                /// </summary>
                public bool KonzessionErmitteln(List<CBlattSchnittInfo> BlattSchnittListeEin, out CKonzessionInfo KonzessionInfoAus)
                {
                    KonzessionInfoAus = new CKonzessionInfo();

                    if (!Init())
                        return (false);

                    m_FdoDienste = new FdoDienste(FdoDienste.FdoProvider.SDF);

                    // FDO
                    IFeatureReader pReader = null;
                    string Par;

                    // Wir holen uns den SDF-Namen der Flächen-SDF
                    Par = @"
SELECT
 Wert || '_FLAECHEN.sdf' as SDFName
FROM 
 [_UDV:T_Allgemeine_Parameter]
WHERE
 Name = 'Kunde > Kürzel'
";
                    // The SDF name is built in SQL from the customer abbreviation plus
                    // "_FLAECHEN.sdf". When no row is found, Read fails and the method ends.
                    if (!m_cvUdvDb3.SQLAbfrage(Par) || !m_cvUdvDb3.Reader.Read())
                    {
                        AusStatus = "kann SDFName für Flächen nicht ermitteln";
                        return (false);
                    }

                    string SDFName = m_cvUdvDb3.Reader[0].ToString();
                    m_cvUdvDb3.Reader.Close();

                    // SDF öffnen
                    if (!SDFÖffnen(SDFName, out IConnection SDFVerbindung))
                        return (false);


                    // Wir ermitteln als GeoAPI-Geometrie den Abfragebereich
                    // Dazu benötigen wir einen lokalen GeometryFactory
                    IGeometryFactory geofact = NtsGeometryServices.Instance.CreateGeometryFactory();

                    // Jeder Blattschnitt hat sein Polygon, wir sammeln die Polygone
                    // und summieren ihre Fläche
                    List<IPolygon> PolyListe = new List<IPolygon>();
                    WKBReader wr = new NetTopologySuite.IO.WKBReader();
                    // Total area of all sheets, the reference value for ja. Sheets from Berechnen
                    // share only edges, so the sum equals the covered area. Example: three sheets
                    // of 85 by 133.5 give 34042.5.
                    double AbfrageAusdehnung = 0;
                    foreach (var Blattschnitt in BlattSchnittListeEin)
                    {
                        var pol = wr.Read(Blattschnitt.WKB);
                        AbfrageAusdehnung += pol.Area;
                        PolyListe.Add(pol as IPolygon);
                    }

                    // FDO: Factory für Geometry-Objekte
                    FgfGeometryFactory fgfGeomFactory = new FgfGeometryFactory();


                    ///////////////////////////// Konzessionsgebiet ////////////////////////////////////////

                    // Ist der Parameter "Konzessionsgebiet > Sparte" nicht hinterlegt, werden die Konzessionsflächen
                    // über [Online-Planauskunft > Konzessionsgebiete] ermittelt,
                    // sonst über den je Gewerk hinterlegten Layer.
                    bool WITH_UNCORRECT_KONZESSION = true;
                    // A false return from GibParameter selects the flag-table mode. Its not-found
                    // text then stays in AusStatus even though this method continues.
                    if (GibParameter("Konzessionsgebiet > Sparte", out string ParSparte))
                        WITH_UNCORRECT_KONZESSION = false;

                    if (WITH_UNCORRECT_KONZESSION)
                    {
                        // In this mode all five trades are rated regardless of the Gewerke
                        // parameter, and each trade name is also used as a column name in the flag
                        // table.
                        var GewerkListe = new List<String> { "Strom", "Gas", "Wasser", "Fernwärme", "LWL" };

                        WKTReader wkr = new WKTReader();

                        foreach (string Gewerk in GewerkListe)
                        {
                            List<IGeometry> KonzessionsflächenListe = new List<IGeometry>();

                            StringBuilder sstrom = null;
                            sstrom = new StringBuilder();

                            // The trade name is inserted unquoted as a column name, so the table
                            // needs one column per trade, holding 1 for areas that belong to that
                            // trade.
                            Par = string.Format(@"
	SELECT ENum 
	FROM [Online-Planauskunft > Konzessionsgebiete]
	WHERE
	 {0} = 1
	ORDER BY
	 1
	
	", Gewerk);
                            if (!m_cvUdvDb3.SQLAbfrage(Par))
                            {
                                AusStatus = m_cvUdvDb3.AusStatus;
                                return (false);
                            }

                            while (m_cvUdvDb3.Reader.Read())
                            {
                                string enum1 = m_cvUdvDb3.Reader[0].ToString();

                                if (sstrom.Length > 0)
                                {
                                    sstrom.Append(",");
                                }
                                // Each ENum is quoted and escaped by SqlText, which builds a list
                                // such as 'A1','B2' for an FDO IN filter.
                                sstrom.Append("'" + SqlText(enum1) + "'");
                            }
                            m_cvUdvDb3.Reader.Close();

                            // With no flagged ENums the trade keeps its default nein and no SDF
                            // query runs.
                            if (sstrom.Length > 0)
                            {
                                ////////////////////////////// Ermittlung der Konzessionsflächen, die für das Gewerk relevant sind

                                try
                                {
                                    ISelect pSelectCommand1 = (ISelect)SDFVerbindung.CreateCommand(OSGeo.FDO.Commands.CommandType.CommandType_Select);
                                    // Concession areas are features of the Polygon class in the
                                    // areas SDF.
                                    pSelectCommand1.SetFeatureClassName("CyraRia:Polygon");

                                    // The FDO filter selects exactly the flagged ENums.
                                    pSelectCommand1.SetFilter("ENum IN ( " + sstrom.ToString() + " )");


                                    pReader = pSelectCommand1.Execute();

                                    if (pReader != null)
                                        while (pReader.ReadNext())
                                        {
                                            // Geometrie lesen
                                            byte[] geoArray = pReader.GetGeometry("Geometrie");
                                            OSGeo.FDO.Geometry.IGeometry geo2 = fgfGeomFactory.CreateGeometryFromFgf(geoArray);

                                            // The FGF bytes become an FDO geometry, whose WKT text
                                            // is then read into a NetTopologySuite geometry for
                                            // the area computations.
                                            IGeometry geometry2 = wkr.Read(geo2.Text);
                                            // An empty or invalid polygon ends the whole method
                                            // with false instead of entering the area sum.
                                            if (geometry2.IsEmpty || !geometry2.IsValid)
                                            {
                                                AusStatus = String.Format("die Gemarkungen des Gewerks {0} enthalten ungültige Geometrien", Gewerk);
                                                return (false);
                                            }

                                            // Geometrie der Konzessionsfläche sammeln
                                            KonzessionsflächenListe.Add(geometry2);
                                        }
                                    if (pReader != null)
                                    {
                                        pReader.Close();
                                        pReader.Dispose();
                                    }

                                    // Abfrage, ob die Konzessionsflächen im Abfragebereich liegen
                                    eInKonzessionGebiet InKonzessionsgebiet = eInKonzessionGebiet.nein;
                                    double KonzessionsFläche = 0;
                                    foreach (var KonzessionsFl in KonzessionsflächenListe)
                                    {
                                        try
                                        {
                                            // Every concession polygon is intersected with every
                                            // sheet, and the areas add up over all pairs. Example:
                                            // a polygon that fully covers one 11347.5 sheet and
                                            // half of another adds 11347.5 + 5673.75 = 17021.25.
                                            foreach (var AbfrageFl in PolyListe)
                                            {
                                                // Verschneidung mit der Blattschnittliste
                                                IGeometry Ergebnis = AbfrageFl.Intersection(KonzessionsFl);

                                                // Wenn ohne geschnittene Geometrien, dann ist die geschnittene Fläche größer Null 
                                                if (!Ergebnis.IsEmpty)
                                                {
                                                    KonzessionsFläche += Ergebnis.Area;
                                                }
                                            }

                                        }
                                        catch (Exception ex)
                                        {
                                            // A failed intersection only records the error; that
                                            // pair is then missing from the sum, which can turn ja
                                            // into teilweise.
                                            AusStatus = String.Format("FdoException: {0}", ex.Message + "\n" + ex.StackTrace);
                                            // hier brechen wir nicht ab und hoffen, dass wir trotzdem ein ausreichend gutes Ergebnis erzielen
                                        }
                                    }

                                    // jetzt prüfen wir noch kurz, ob alle Schnitt des Abfragegebiets im Gebiet des aktuell geprüften Gewerks sind
                                    // da wir wieder eine Rundungsfehler-unabhängige Prüfung brauchen, machen wir hier wieder Abfragen in Meter-Genauigkeit,
                                    // d.h. wir berücksichtigen nur den Teil hinter dem Komma.
                                    if (KonzessionsFläche == 0)
                                    {
                                        InKonzessionsgebiet = eInKonzessionGebiet.nein;
                                    }
                                    else
                                    {
                                        // Rundungsfehlervergleich, mit der 1m-Grenze :-/
                                        if (Math.Abs(KonzessionsFläche - AbfrageAusdehnung) < 1)
                                        {
                                            // A sum within 1 square unit of the sheet total counts
                                            // as full coverage. Example: total 34042.5 with a sum
                                            // of 34042.1 gives ja, while a sum of 20000 gives
                                            // teilweise.
                                            InKonzessionsgebiet = eInKonzessionGebiet.ja;
                                        }
                                        else
                                        {
                                            InKonzessionsgebiet = eInKonzessionGebiet.teilweise;
                                        }
                                    }

                                    // Wir müssen für jedes der Gewerke eigen abfragen, d.h. die Gemarkung kann zuständig für Gas sein, 
                                    // aber nicht für Strom.
                                    if (Gewerk == "Strom")
                                        KonzessionInfoAus.Strom = InKonzessionsgebiet;

                                    if (Gewerk == "Gas")
                                        KonzessionInfoAus.Gas = InKonzessionsgebiet;

                                    if (Gewerk == "Wasser")
                                        KonzessionInfoAus.Wasser = InKonzessionsgebiet;

                                    if (Gewerk == "Fernwärme")
                                        KonzessionInfoAus.Fernwärme = InKonzessionsgebiet;

                                    if (Gewerk == "LWL")
                                        KonzessionInfoAus.LWL = InKonzessionsgebiet;

                                }
                                catch (Exception ex)
                                {
                                    // An FDO error while reading the concession features ends the
                                    // method with false after the reader has been closed.
                                    AusStatus = String.Format("FdoException: {0}", ex.Message + "\n" + ex.StackTrace);
                                    if (pReader != null)
                                    {
                                        pReader.Close();
                                        pReader.Dispose();
                                    }
                                    return (false);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Konzessionsflächen über den je Gewerk hinterlegten Layer ermitteln

                        // die Gewerke stehen im Parameter: "Gewerke"

                        // wenn es das Gewerk nicht gibt: den Enum-Wert "Gewerk_nicht_vorhanden" verwenden:
                        if (!m_ParGewerke.Contains("Strom"))
                            KonzessionInfoAus.Strom = eInKonzessionGebiet.Gewerk_nicht_vorhanden;

                        // Contains tests for a substring of the whole comma list, so a trade
                        // counts as present when its name appears anywhere in it.
                        if (!m_ParGewerke.Contains("Gas"))
                            KonzessionInfoAus.Gas = eInKonzessionGebiet.Gewerk_nicht_vorhanden;

                        if (!m_ParGewerke.Contains("Wasser"))
                            KonzessionInfoAus.Wasser = eInKonzessionGebiet.Gewerk_nicht_vorhanden;

                        if (!m_ParGewerke.Contains("Fernwärme"))
                            KonzessionInfoAus.Fernwärme = eInKonzessionGebiet.Gewerk_nicht_vorhanden;

                        if (!m_ParGewerke.Contains("LWL"))
                        	KonzessionInfoAus.LWL = eInKonzessionGebiet.Gewerk_nicht_vorhanden;

                        // durchlaufe die Gewerke
                        var GewerkListe = m_ParGewerke.Split(',');
                       // Trades come from the parameter, split on ',' without trimming, and only
                       // entries equal to one of the five names are assigned below.
                       WKTReader wkr = new WKTReader();


                        foreach (string Gewerk in GewerkListe)
                        {
                            // Each trade needs the parameter "Konzessionsgebiet > Gewerk > <trade>
                            // > Layer"; a missing one ends the method with false.
                            List<IGeometry> KonzessionsflächenListe = new List<IGeometry>();

                            // Layer der Konzessionsflächen des Gewerks
                            if (!GibParameter(string.Format("Konzessionsgebiet > Gewerk > {0} > Layer", Gewerk), out string konzessions_polygon))
                                return (false);

                            ////////////////////////////// Ermittlung der Konzessionsflächen, die für das Gewerk relevant sind

                            try
                            {
                                ISelect pSelectCommand1 = (ISelect)SDFVerbindung.CreateCommand(OSGeo.FDO.Commands.CommandType.CommandType_Select);
                                pSelectCommand1.SetFeatureClassName("CyraRia:Polygon");

                                // The escaped layer name goes into an FDO equality filter on the
                                // Thema property, so only polygons on that layer are read.
                                string filterstr = "Thema = '" + SqlText(konzessions_polygon) + "'";
                                pSelectCommand1.SetFilter(filterstr);

                                pReader = pSelectCommand1.Execute();

                                if (pReader != null)
                                    while (pReader.ReadNext())
                                    {
                                        // Geometrie lesen
                                        byte[] geoArray = pReader.GetGeometry("Geometrie");
                                        OSGeo.FDO.Geometry.IGeometry geo2 = fgfGeomFactory.CreateGeometryFromFgf(geoArray);

                                        IGeometry geometry2 = wkr.Read(geo2.Text);
                                        if (geometry2.IsEmpty || !geometry2.IsValid)
                                        {
                                            AusStatus = String.Format("die Konzessionsflächen des Gewerks {0} enthalten ungültige Geometrien", Gewerk);
                                            return (false);
                                        }

                                        // Geometrie der Konzessionsfläche sammeln
                                        KonzessionsflächenListe.Add(geometry2);
                                    }
                                if (pReader != null)
                                {
                                    pReader.Close();
                                    pReader.Dispose();
                                }

                                // Abfrage, ob die Konzessionsflächen im Abfragebereich liegen
                                eInKonzessionGebiet InKonzessionsgebiet = eInKonzessionGebiet.nein;
                                // Same area rule as in the flag-table mode: 0 is nein, a sum
                                // within 1 of the sheet total is ja, and anything else is
                                // teilweise.
                                double KonzessionsFläche = 0.0;
                                foreach (var KonzessionsFl in KonzessionsflächenListe)
                                {
                                    try
                                    {
                                        foreach (var AbfrageFl in PolyListe)
                                        {
                                            // Verschneidung mit der Blattschnittliste
                                            IGeometry Ergebnis = AbfrageFl.Intersection(KonzessionsFl);

                                            // Wenn ohne geschnittene Geometrien, dann ist die geschnittene Fläche größer Null 
                                            if (!Ergebnis.IsEmpty)
                                            {
                                                KonzessionsFläche += Ergebnis.Area;
                                            }
                                        }

                                    }
                                    catch (Exception ex)
                                    {
                                        AusStatus = String.Format("FdoException: {0}", ex.Message + "\n" + ex.StackTrace);
                                        // hier brechen wir nicht ab und hoffen, dass wir trotzdem ein ausreichend gutes Ergebnis erzielen
                                    }
                                }

                                // jetzt prüfen wir noch kurz, ob alle Schnitt des Abfragegebiets im Gebiet des aktuell geprüften Gewerks sind
                                // da wir wieder eine Rundungsfehler-unabhängige Prüfung brauchen, machen wir hier wieder Abfragen in Meter-Genauigkeit,
                                // d.h. wir berücksichtigen nur den Teil hinter dem Komma.
                                if (KonzessionsFläche == 0)
                                {
                                    InKonzessionsgebiet = eInKonzessionGebiet.nein;
                                }
                                else
                                {
                                    // Rundungsfehlervergleich, mit der 1m-Grenze :-/
                                    if (Math.Abs(KonzessionsFläche - AbfrageAusdehnung) < 1)
                                    {
                                        InKonzessionsgebiet = eInKonzessionGebiet.ja;
                                    }
                                    else
                                    {
                                        InKonzessionsgebiet = eInKonzessionGebiet.teilweise;
                                    }
                                }

                                // Wir müssen für jedes der Gewerke eigen abfragen, d.h. die Gemarkung kann zuständig für Gas sein, 
                                // aber nicht für Strom.
                                if (Gewerk == "Strom")
                                    KonzessionInfoAus.Strom = InKonzessionsgebiet;

                                if (Gewerk == "Gas")
                                    KonzessionInfoAus.Gas = InKonzessionsgebiet;

                                if (Gewerk == "Wasser")
                                    KonzessionInfoAus.Wasser = InKonzessionsgebiet;

                                if (Gewerk == "Fernwärme")
                                    KonzessionInfoAus.Fernwärme = InKonzessionsgebiet;

                                if (Gewerk == "LWL")
                                    KonzessionInfoAus.LWL = InKonzessionsgebiet;

                            }
                            catch (Exception ex)
                            {
                                AusStatus = String.Format("FdoException: {0}", ex.Message + "\n" + ex.StackTrace);
                                if (pReader != null)
                                {
                                    pReader.Close();
                                    pReader.Dispose();
                                }
                                return (false);
                            }
                        }
                    }
                    return (true);
                }
                #endregion

                #region "Gemarkungen ermitteln"
                /// <summary>
                /// Lists the distinct municipality and district pairs of all area polygons that
                /// intersect the unbuffered sheets. The spatial query collects ENums, and a
                /// database query then maps them to Gemeinde and Gemarkung. An FDO error is only
                /// recorded in AusStatus, and whatever ENums were collected before it are used.
                /// With none, the method returns true with an empty list.
                /// </summary>
                public bool GemarkungenErmitteln(List<CBlattSchnittInfo> BlattSchnittListeEin, out List<CGemarkungInfo> GemarkungListeAus)
                {
                    GemarkungListeAus = new List<CGemarkungInfo>();

                    if (!Init())
                        return (false);

                    m_FdoDienste = new FdoDienste(FdoDienste.FdoProvider.SDF);

                    // FDO
                    IFeatureReader pReader = null;
                    string Par;

                    // Wir holen uns den SDF-Namen der Flächen-SDF
                    Par = @"
SELECT
 Wert || '_FLAECHEN.sdf' as SDFName
FROM 
 [_UDV:T_Allgemeine_Parameter]
WHERE
 Name = 'Kunde > Kürzel'
";
                    // The SDF name is derived as in KonzessionErmitteln, from the customer
                    // abbreviation plus "_FLAECHEN.sdf".
                    if (!m_cvUdvDb3.SQLAbfrage(Par) || !m_cvUdvDb3.Reader.Read())
                    {
                        AusStatus = "kann SDFName für Flächen nicht ermitteln";
                        return (false);
                    }

                    string SDFName = m_cvUdvDb3.Reader[0].ToString();
                    m_cvUdvDb3.Reader.Close();

                    // SDF öffnen
                    if (!SDFÖffnen(SDFName, out IConnection SDFVerbindung))
                        return (false);

                    // Wir ermitteln als GeoAPI-Geometrie den Abfragebereich
                    // Dazu benötigen wir einen lokalen GeometryFactory
                    IGeometryFactory geofact = NtsGeometryServices.Instance.CreateGeometryFactory();

                    // Jeder Blattschnitt hat sein Polygon, wir erzeugen dazu eine Multipolygon-geometrie, einmal
                    // für den GeometryFilter
                    List<IPolygon> poly = new List<IPolygon>();
                    WKBReader wr = new NetTopologySuite.IO.WKBReader();
                    foreach (var blattschnitt in BlattSchnittListeEin)
                    {
                        var pol = wr.Read(blattschnitt.WKB);
                        poly.Add(pol as IPolygon);
                    }
                    // Multipolygon erzeugen
                    var mergedPolygon = geofact.CreateMultiPolygon(poly.ToArray());

                    // FDO: Factory für Geometry-Objekte benötigen wir zur Erstellung der Spatial-Condition
                    FgfGeometryFactory fgfGeomFactory = new FgfGeometryFactory();

                    // kommaseparierte Enums der Gemarkungsflächen, die mit dem Abfragebereich überlappen
                    StringBuilder sstrom = null;
                    sstrom = new StringBuilder();
                    // und lesen wir die Gemarkungsflächen, die im Abfragebereich liegen
                    try
                    {
                        ISelect pSelectCommand = (ISelect)SDFVerbindung.CreateCommand(OSGeo.FDO.Commands.CommandType.CommandType_Select);
                        // The spatial query covers every feature of the Polygon class. The
                        // database query below then keeps only ENums that appear in the districts
                        // table.
                        pSelectCommand.SetFeatureClassName("CyraRia:Polygon");

                        // das SDF enthält Kurven - fragen wir die auch ab:
                        OSGeo.FDO.Geometry.IGeometry geo1 = fgfGeomFactory.CreateGeometry(mergedPolygon.AsText());
                        // No buffer here: only polygons that actually intersect a sheet count,
                        // including those that only touch a sheet edge.
                        GeometryValue geomValue1 = new GeometryValue(fgfGeomFactory.GetFgf(geo1));

                        SpatialCondition rectSpatialCondition = new SpatialCondition("Geometrie", SpatialOperations.SpatialOperations_Intersects, geomValue1);
                        pSelectCommand.Filter = rectSpatialCondition;


                        pReader = pSelectCommand.Execute();

                        if (pReader != null)
                            while (pReader.ReadNext())
                            {
                                // Die ENums der Gemarkungsflächen ermitteln
                                string ENum = pReader.GetString("ENum");

                                // Enum's selektiert aus SDF
                                if (sstrom.Length > 0)
                                {
                                    sstrom.Append(", ");
                                }
                                // ENums are collected as a quoted, escaped, comma-separated list
                                // for the IN clause below.
                                sstrom.Append("'" + SqlText(ENum) + "'");

                            }
                        if (pReader != null)
                        {
                            pReader.Close();
                            pReader.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        AusStatus = String.Format("FdoException: {0}", ex.Message + "\n" + ex.StackTrace);
                        // hier brechen wir nicht ab und hoffen, dass wir trotzdem ein ausreichend gutes Ergebnis erzielen
                    }

                    // An empty list means no database query and an empty result.
                    if (sstrom.Length > 0)
                    {
                        // Gemeinde und Gemarkung der Gemarkungsflächen von UDV holen
                        Par = string.Format(@"
SELECT DISTINCT
 Gemeinde, Gemarkung
FROM
 [Allgemeines > Gemarkungen > Flächen]
WHERE
 ENum IN (  {0} )
ORDER BY
 1, 2 
", sstrom.ToString());
                        // A failed query sets a fixed message; the database's own error text is
                        // not kept.
                        if (!m_cvUdvDb3.SQLAbfrage(Par))
                        {
                            AusStatus = "kann Gemarkungen nicht ermitteln";
                            return (false);
                        }

                        // Gemeinde | Gemarkung
                        while (m_cvUdvDb3.Reader.Read())
                        {
                            var Gemarkung = new CGemarkungInfo();
                            Gemarkung.Gemeinde = m_cvUdvDb3.Reader[0].ToString();
                            Gemarkung.Gemarkung = m_cvUdvDb3.Reader[1].ToString();
                            GemarkungListeAus.Add(Gemarkung);
                        }

                        m_cvUdvDb3.Reader.Close();
                    }

                    return (true);
                }
                #endregion

                #region "Leitungsvorhandensein ermitteln"
                // Ermittlung, ob in den abzufragenden Bereich Leitungen der zugelassenen Gewerke vorhanden sind
                public bool LeitungenVorhandenErmitteln(List<CBlattSchnittInfo> BlattSchnittListeEin, out CLeitungenVorhandenInfo LeitungenVorhandenAus)
                {
                    // Trades missing from the Gewerke parameter are reported as
                    // Gewerk_nicht_vorhanden. Each listed trade needs both layer patterns
                    // configured, and its first intersecting line that matches the include pattern
                    // but not the ignore pattern sets ja.
                    LeitungenVorhandenAus = new CLeitungenVorhandenInfo();

                    if (!Init())
                        return (false);

                    ////////////////////////////////////////////////////////////////////////////
                    // zuerst setzen wir die nicht vorhandenen Gewerke auf den
                    // Gewerk_nicht_vorhanden - Enum-Wert
                    if (!m_ParGewerke.Contains("Strom"))
                        LeitungenVorhandenAus.Strom = eLeitungenVorhanden.Gewerk_nicht_vorhanden;

                    // Substring test on the whole list, as in KonzessionErmitteln.
                    if (!m_ParGewerke.Contains("Gas"))
                        LeitungenVorhandenAus.Gas = eLeitungenVorhanden.Gewerk_nicht_vorhanden;

                    if (!m_ParGewerke.Contains("Wasser"))
                        LeitungenVorhandenAus.Wasser = eLeitungenVorhanden.Gewerk_nicht_vorhanden;

                    if (!m_ParGewerke.Contains("Fernwärme"))
                        LeitungenVorhandenAus.Fernwärme = eLeitungenVorhanden.Gewerk_nicht_vorhanden;

                    if (!m_ParGewerke.Contains("LWL"))
                        LeitungenVorhandenAus.LWL = eLeitungenVorhanden.Gewerk_nicht_vorhanden;
                    ////////////////////////////////////////////////////////////////////////////

                    m_FdoDienste = new FdoDienste(FdoDienste.FdoProvider.SDF);

                    string Par;

                    ////////////////////////////////////////////////////////////////////////////
                    // Wir holen uns den Kundennamen für den SDF-Namen
                    Par = @"
SELECT
 Wert
FROM 
 [_UDV:T_Allgemeine_Parameter]
WHERE
 Name = 'Kunde > Kürzel'
";
                    // Here the bare abbreviation is read; the trade decides the SDF suffix further
                    // down.
                    if (!m_cvUdvDb3.SQLAbfrage(Par) || !m_cvUdvDb3.Reader.Read())
                    {
                        AusStatus = "kann Kundenkürzel nicht ermitteln";
                        return (false);
                    }

                    string KundenKürzel = m_cvUdvDb3.Reader[0].ToString();
                    m_cvUdvDb3.Reader.Close();


                    ///////////////////////////////////////////////////////////////////////////
                    // Wir ermitteln als GeoAPI-Geometrie den Abfragebereich
                    // Dazu benötigen wir einen lokalen GeometryFactory
                    IGeometryFactory geofact = NtsGeometryServices.Instance.CreateGeometryFactory();

                    // Jeder Blattschnitt hat sein Polygon, wir erzeugen dazu eine Multipolygon-geometrie, einmal
                    // für den GeometryFilter
                    List<IPolygon> poly = new List<IPolygon>();
                    WKBReader wr = new NetTopologySuite.IO.WKBReader();
                    foreach (var blattschnitt in BlattSchnittListeEin)
                    {
                        var pol = wr.Read(blattschnitt.WKB);
                        poly.Add(pol as IPolygon);
                    }
                    // Multipolygon erzeugen
                    var mergedPolygon = geofact.CreateMultiPolygon(poly.ToArray());

                    FgfGeometryFactory fgfGeomFactory = new FgfGeometryFactory();
                    // One FDO geometry and one spatial condition over all sheets, unbuffered,
                    // serve as the filter for every trade's query.
                    OSGeo.FDO.Geometry.IGeometry geo1 = fgfGeomFactory.CreateGeometry(mergedPolygon.AsText());

                    GeometryValue geomValue1 = new GeometryValue(fgfGeomFactory.GetFgf(geo1));

                    SpatialCondition rectSpatialCondition = new SpatialCondition("Geometrie", SpatialOperations.SpatialOperations_Intersects, geomValue1);


                    // jetzt durchlaufen wir alle zugelassenen Gewerke und ermitteln anhand der Layermuster,
                    // die in der Parametertabelle unter "Layermuster" hinterlegt sind,
                    // ob Leitungen des Gewerks im Abfrage-Bereich liegen.
                    // Layer, die auf das Muster "ignorieren" passen, werden nicht berücksichtigt.

                    var Gewerke = m_ParGewerke.Split(',');

                    // x holds the include pattern and y the ignore pattern of the current trade.
                    // Both are reset for each trade, so patterns never carry over from one trade
                    // to the next.
                    string x = "";
                    string y = "";
                    foreach (var Gewerk in Gewerke)
                    {
                        IFeatureReader r1 = null;

                        x = "";
                        y = "";

                        // Layermuster des Gewerks aus der Parametertabelle lesen
                        Par = string.Format(@"
SELECT Name, Wert
FROM [Online-Planauskunft > Verwaltung > Parameter]
WHERE
 Name LIKE 'Layermuster > {0}%'
ORDER BY
 1

", SqlText(Gewerk));
                        // LIKE 'Layermuster > Gas%' returns both the plain pattern row and the
                        // "ignorieren" row for that trade.
                        if (!m_cvUdvDb3.SQLAbfrage(Par))
                        {
                            AusStatus = m_cvUdvDb3.AusStatus;
                            return (false);
                        }

                        while (m_cvUdvDb3.Reader.Read())
                        {
                            string ParaName = m_cvUdvDb3.Reader[0].ToString();
                            string ParaWert = m_cvUdvDb3.Reader[1].ToString();

                            // The ignore name is tested first because the plain pattern regex also
                            // matches it as a prefix. Example: the names "Layermuster > Gas" and
                            // "Layermuster > Gas > ignorieren" fill x and y respectively.
                            if (Regex.IsMatch(ParaName, "Layermuster > " + Gewerk + " > ignorieren", RegexOptions.IgnoreCase))
                            {
                                y = ParaWert;
                            }
                            else if (Regex.IsMatch(ParaName, "Layermuster > " + Gewerk, RegexOptions.IgnoreCase))
                            {
                                x = ParaWert;
                            }
                        }
                        m_cvUdvDb3.Reader.Close();

                        // Both patterns are required, and an empty value counts as missing.
                        if (x == "" || y == "")
                        {
                            AusStatus = String.Format("Layermuster für Gewerk: {0} nicht korrekt in [Online-Planauskunft > Verwaltung > Parameter] definiert", Gewerk);
                            return (false);
                        }

                        // SDF-Name des Gewerks festlegen
                        string sdfName = "";
                        // Strom and LWL share one SDF, as do Gas and Wasser; each trade then picks
                        // its own lines through its patterns. Any other trade name ends the method
                        // here.
                        switch (Gewerk)
                        {
                            case "Strom":
                            case "LWL":
                                sdfName = KundenKürzel + "_Strom.sdf";
                                break;
                            case "Gas":
                            case "Wasser":
                                sdfName = KundenKürzel + "_GW.sdf";
                                break;
                            case "Fernwärme":
                                sdfName = KundenKürzel + "_FERNWÄRME.sdf";
                                break;
                            default:
                                AusStatus = "kann SDFName des Gewerks nicht ermitteln";
                                return (false);
                        }

                        try
                        {
                            // SDF öffnen
                            if (!SDFÖffnen(sdfName, out IConnection SDFVerbindung))
                                return (false);

                            ISelect pSelectCommand = (ISelect)SDFVerbindung.CreateCommand(OSGeo.FDO.Commands.CommandType.CommandType_Select);
                            // Lines are features of the Polylinie class.
                            pSelectCommand.SetFeatureClassName("CyraRia:Polylinie");
                            pSelectCommand.Filter = rectSpatialCondition;

                            var Ergebnis = eLeitungenVorhanden.nein;
                            r1 = pSelectCommand.Execute();

                            if (r1 != null)
                                while (r1.ReadNext())
                                {
                                    // Example: with x "^GAS" and y "ALT", a line on layer "GAS_HD"
                                    // sets ja and stops the loop, while "GAS_ALT" is skipped and
                                    // reading continues.
                                    string Thema = r1.GetString("Thema");

                                    // Abfrage des Regexp
                                    // legt fest, ob die Leitung zum Gewerk gehört
                                    if (Regex.IsMatch(Thema, x, RegexOptions.IgnoreCase))
                                    {
                                        // Layer, die auf das ignorieren-Layermuster passen, werden übergangen
                                        if ((Regex.IsMatch(Thema, y, RegexOptions.IgnoreCase) == false))
                                        {
                                            Ergebnis = eLeitungenVorhanden.ja;
                                            break;
                                        }
                                    }
                                }

                            // The reader is closed both after the early break and after reading to
                            // the end.
                            if (r1 != null)
                            {
                                r1.Close();
                                r1.Dispose();
                            }

                            // auf Ergebnis-Layer Enum-Wert setzen
                            switch (Gewerk)
                            {
                                case "Strom":
                                    LeitungenVorhandenAus.Strom = Ergebnis;
                                    break;
                                case "LWL":
                                    LeitungenVorhandenAus.LWL = Ergebnis;
                                    break;
                                case "Gas":
                                    LeitungenVorhandenAus.Gas = Ergebnis;
                                    break;
                                case "Wasser":
                                    LeitungenVorhandenAus.Wasser = Ergebnis;
                                    break;
                                case "Fernwärme":
                                    LeitungenVorhandenAus.Fernwärme = Ergebnis;
                                    break;
                                default:
                                    // Names outside the five trades have already left at the SDF
                                    // switch above.
                                    AusStatus = "kann Gewerk nicht ermitteln";
                                    return (false);
                            }
                        }
                        catch (Exception ex)
                        {
                            AusStatus = String.Format("FdoException: {0}", ex.Message + "\n" + ex.StackTrace);
                            if (r1 != null)
                            {
                                r1.Close();
                                r1.Dispose();
                            }
                            return (false);
                        }
                    }

                    return (true);
                }
                #endregion

                #region "Interne Funktionen"

                /// <summary>
                /// Connects both databases if needed and reloads the "Gewerke" parameter into
                /// m_ParGewerke on every call. Parameter changes therefore apply at the next public
                /// call, while the connections are kept.
                /// </summary>
                private bool Init()
                {
                    // SQLite
                    if (!InitDb())
                        return (false);

                    if (!GibParameter("Gewerke", out m_ParGewerke))
                            return (false);

                    return (true);
                }

                /// <summary>
                /// Opens the SQLite database read-only, failing if the file is missing, and the
                /// frame database through OLE DB, each at most once per instance. A failed connect
                /// copies that helper's status into AusStatus.
                /// </summary>
                private bool InitDb()
                {
                    if (!m_SQLiteVerbunden)
                    {
                        // SQLite
                        string strConnection = String.Format("Data Source={0};FailIfMissing=true;Read Only=True", m_cvUdvDb3Pfad);

                        m_cvUdvDb3.FehlerMeldungAusgeben = false;
                        if (!m_cvUdvDb3.Verbinden(strConnection))
                        {
                            AusStatus = m_cvUdvDb3.AusStatus;
                            return (false);
                        }
                    }
                    // Reached only when already connected or after a successful connect, since a
                    // failed connect returns before this line.
                    m_SQLiteVerbunden = true;

                    if (!m_DALSAREXBlattrahmenVerbunden)
                    {
                        // Access
                        string Provider = "";
                        // OleDbDienste supplies the Jet provider part of the connection string,
                        // and the frame database path is appended as Data Source.
                        OleDbDienste.GibJetOleDbProvider(out Provider);
                        string strConnection1 = Provider + ";User ID=Admin;OLE DB Services=-2;Data Source=" + m_DALSAREXBlattrahmenPfadEin;

                        m_DbDALSAREXBlattrahmen.FehlerMeldungAusgeben = false;
                        if (!m_DbDALSAREXBlattrahmen.Verbinden(strConnection1))
                        {
                            AusStatus = m_DbDALSAREXBlattrahmen.AusStatus;
                            return (false);
                        }
                    }
                    m_DALSAREXBlattrahmenVerbunden = true;

                    return (true);
                }

                /// <summary>
                /// Reads the first Wert for an exact Name from the parameter table, with the name
                /// escaped by SqlText. Returns false with a status text when the query fails or no
                /// row exists; a found value may still be an empty string.
                /// </summary>
                private bool GibParameter(string ParaNameEin, out string ParaWertAus)
                {
                    ParaWertAus = string.Empty;

                    string Par = string.Format(@"
SELECT Wert
FROM [Online-Planauskunft > Verwaltung > Parameter]
WHERE
 Name = '{0}'
ORDER BY
 1

", SqlText(ParaNameEin));

                    if (!m_cvUdvDb3.SQLAbfrage(Par))
                    {
                        AusStatus = m_cvUdvDb3.AusStatus;
                        return (false);
                    }

                    if (m_cvUdvDb3.Reader.Read())
                    {
                        // einziger Parameter
                        ParaWertAus = m_cvUdvDb3.Reader[0].ToString();
                        m_cvUdvDb3.Reader.Close();

                        return (true);
                    }
                    else
                    {
                        AusStatus = String.Format("kann Parameter '{0}' nicht in [Online-Planauskunft > Verwaltung > Parameter] finden", ParaNameEin);
                    }

                    return (false);
                }

                /// <summary>
                /// Returns the cached open connection for an SDF name, or opens a new read-only FDO
                /// connection on the file in m_SDFOrdner. The existence check runs before the cache
                /// lookup, so the file must still exist for a cached connection to be returned. The
                /// provider name comes from m_FdoDienste, which every caller sets beforehand.
                /// </summary>
                private bool SDFÖffnen(string SDFNameEin, out IConnection SDFVerbindungAus)
                {
                    SDFVerbindungAus = null;

                    // SDF-Ordner und SDF-Name ergibt Zielname
                    string Ziel = m_SDFOrdner + "\\" + SDFNameEin;

                    // The target path is the SDF folder, a backslash and the SDF name.
                    if (!System.IO.File.Exists(Ziel))
                    {

                        AusStatus = String.Format("kann '{0}' nicht finden", Ziel);
                        return (false);
                    }
                    else
                    {
                        // Prüfen ob die Verbindung zum SDF bereits hergestellt wurde
                        // In diesem Fall brauchen wir keine neue Verbindung öffnen, sondern nehmen einfach
                        // die bestehende, die beim Dispose geschlossen wird
                        if (m_SDFOffenMap.ContainsKey(SDFNameEin))
                        {
                            SDFVerbindungAus = m_SDFOffenMap[SDFNameEin];
                            return (true);
                        }


                        try
                        {
                            OSGeo.FDO.IConnectionManager ConnectionManager = OSGeo.FDO.ClientServices.FeatureAccessManager.GetConnectionManager();

                            SDFVerbindungAus = ConnectionManager.CreateConnection(m_FdoDienste.GibProviderName());

                            string strFdoConnectionString = String.Format("File={0};ReadOnly=TRUE",
                                                                          Ziel);
                            // ReadOnly=TRUE opens the SDF file without write access for these
                            // queries.
                            SDFVerbindungAus.ConnectionString = strFdoConnectionString;

                            // SDF-Connection öffnen
                            SDFVerbindungAus.Open();
                        }
                        catch (Exception ex)
                        {
                            AusStatus = String.Format("kann '{0}' nicht öffnen:\n\n{1}", Ziel, ex.Message);
                            return (false);
                        }

                        // merken dass die Verbindung geöffnet wurde
                        m_SDFOffenMap[SDFNameEin] = SDFVerbindungAus;

                        return (true);
                    }
                }


                // Blattschnitt ermitteln
                private bool BlattRahmenInfoBerechnen(string BlattrahmenNameEin, out CBlattRahmenInfo BlattRahmenInfoAus)
                {
                    // Reads the overlap, then the bounding box of the outer polygon's points and
                    // of its first inner ring on layer 'Ansichtsfenster' of the named layout, and
                    // builds the three CRahmen from them, all relative to the outer top-left
                    // point. The layout name must match T_Ebenen.Name exactly.
                    BlattRahmenInfoAus = new CBlattRahmenInfo();

                    // Wir holen uns zunächst die Überlappung aus der DALSAREX-Tabelle T__Online-Planauskunft_Blattrahmen
                    int Überlappung = 0;
                    string Par = string.Format(@"
SELECT
 br.`Überlappung`

FROM 
 `T__Online-Planauskunft_Blattrahmen` br
   INNER JOIN T_Ebenen eb
    ON eb.id = br.id_ebene
    
WHERE
 eb.Name = '{0}'

", SqlText(BlattrahmenNameEin));

                    // Only the first matching row is read; an unknown layout name leads to the
                    // overlap error.
                    if (!m_DbDALSAREXBlattrahmen.SQLAbfrage(Par))
                    {
                        AusStatus = m_DbDALSAREXBlattrahmen.AusStatus;
                        return (false);
                    }

                    if (m_DbDALSAREXBlattrahmen.Reader.Read())
                    {
                        // Überlappung speichern
                        Überlappung = Convert.ToInt32(m_DbDALSAREXBlattrahmen.Reader[0]);
                    }
                    else
                    {
                        AusStatus = String.Format("kann Überlappung nicht ermitteln");
                        return (false);
                    }

                    // Wir ermitteln das umschreibende Rechteck der Ansichtsfenster-Polygone
                    Par = string.Format(@"
SELECT
 min(p.Rechts) as x_min,
 max(p.Rechts) as x_max,
 min(p.Hoch)   as y_min,
 max(p.Hoch)   as y_max

 FROM
  (T_Ebenen eb
   INNER JOIN T_Elemente e
    ON e.id_ebene = eb.id)
   INNER JOIN T_Punkte p
    ON p.enum = e.enum
    

WHERE
 eb.Name = '{0}'
 AND e.Layer = 'Ansichtsfenster'
 AND e.Objekttyp = 'Polygon'

", SqlText(BlattrahmenNameEin));

                    if (!m_DbDALSAREXBlattrahmen.SQLAbfrage(Par))
                    {
                        AusStatus = m_DbDALSAREXBlattrahmen.AusStatus;
                        return (false);
                    }

                    double xmin;
                    double xmax;
                    double ymin;
                    double ymax;
                    SYVELIO.Punkt PBlatt_UntenLinks;
                    // An aggregate over no rows still returns one row of NULLs, so the IsDBNull
                    // test on x_min detects a missing frame.
                    if (m_DbDALSAREXBlattrahmen.Reader.Read() && !m_DbDALSAREXBlattrahmen.Reader.IsDBNull(0))
                    {
                        // Rechteck äußerer Blattrahmen Ecken-Koordinaten berechnen
                        xmin = Convert.ToDouble(m_DbDALSAREXBlattrahmen.Reader[0]);
                        xmax = Convert.ToDouble(m_DbDALSAREXBlattrahmen.Reader[1]);
                        ymin = Convert.ToDouble(m_DbDALSAREXBlattrahmen.Reader[2]);
                        ymax = Convert.ToDouble(m_DbDALSAREXBlattrahmen.Reader[3]);

                        // (xmin, ymax) is the outer top-left corner and becomes the origin for
                        // every CRahmen, so RahmenAussen starts at (0, 0).
                        PBlatt_UntenLinks = new SYVELIO.Punkt(xmin, ymax);

                        BlattRahmenInfoAus.RahmenAussen = new CRahmen(xmin, ymin, xmax, ymax, PBlatt_UntenLinks);
                    }
                    else
                    {
                        AusStatus = String.Format("kann keinen äußeren Rahmen auf Layer 'Ansichtsfenster' finden");

                        return (false);
                    }

                    // Innenliegender Blattrahmen-Rahmen

                    Par = string.Format(@"
SELECT
 min(p.Rechts) as x_min,
 max(p.Rechts) as x_max,
 min(p.Hoch)   as y_min,
 max(p.Hoch)   as y_max

 FROM
  (T_Ebenen eb
   INNER JOIN T_Elemente e
    ON e.id_ebene = eb.id)
   INNER JOIN T_Punkte_Innenliegende_Flaechen p
    ON p.enum = e.enum
    

WHERE
 eb.Name = '{0}'
 AND e.Layer = 'Ansichtsfenster'
 AND e.Objekttyp = 'Polygon'
 AND p.UmringNr = 1

", SqlText(BlattrahmenNameEin));

                    if (!m_DbDALSAREXBlattrahmen.SQLAbfrage(Par))
                    {
                        AusStatus = m_DbDALSAREXBlattrahmen.AusStatus;
                        return (false);
                    }

                    // UmringNr = 1 selects the first inner ring of the frame polygon, which is
                    // read as the drawing area.
                    if (m_DbDALSAREXBlattrahmen.Reader.Read() && !m_DbDALSAREXBlattrahmen.Reader.IsDBNull(0))
                    {
                        // Zeichnungsrechteck Ecken-Koordinaten berechnen
                        xmin = Convert.ToDouble(m_DbDALSAREXBlattrahmen.Reader[0]);
                        xmax = Convert.ToDouble(m_DbDALSAREXBlattrahmen.Reader[1]);
                        ymin = Convert.ToDouble(m_DbDALSAREXBlattrahmen.Reader[2]);
                        ymax = Convert.ToDouble(m_DbDALSAREXBlattrahmen.Reader[3]);

                        BlattRahmenInfoAus.RahmenDarstellung = new CRahmen(xmin, ymin, xmax, ymax, PBlatt_UntenLinks);

                        // wir verschieben das innere Blatt um den Wert der Überlappung
                        xmin += Überlappung;
                        // The overlap shrinks the cut rectangle on every side. Example: an inner
                        // area of 10..190 by 10..287 with overlap 5 becomes 15..185 by 15..282,
                        // i.e. 170 by 267, the sizes Berechnen converts into query units.
                        xmax -= Überlappung;
                        ymin += Überlappung;
                        ymax -= Überlappung;

                        BlattRahmenInfoAus.RahmenBlattSchnitt = new CRahmen(xmin, ymin, xmax, ymax, PBlatt_UntenLinks);
                    }
                    else
                    {
                        AusStatus = String.Format("kann keinen inneren Rahmen auf Layer 'Ansichtsfenster' finden");

                        return (false);
                    }
                    return (true);
                }

                /// <summary>
                /// Loads the active theme rows into m_KritischeObjekteListe, ordered by theme, once
                /// per instance; later calls return true at once.
                /// </summary>
                private bool KritischeObjekteThemenLesen()
                {
                    if (m_KritischeObjekteInit)
                        return (true);

                    // Wir lesen die Themen der kritische Objekte aus [Verwaltung > Kritische Objekte > Themen]
                    string Par = @"
SELECT 
     [Thema]
	,[UDV-Tabelle]
	,[SDFName]
	,[FeatureClass]
	,[Puffer (m)]
,[Auskunft abbrechen]
,[Meldungstext]

FROM 
 [Verwaltung > Online-Planauskunft > kritische Objekte > Themen]
 
WHERE
  upper(aktiv ) IN ( '1', 'JA' )
 
ORDER BY
 Thema
";

                    if (!m_cvUdvDb3.SQLAbfrage(Par))
                    {
                        AusStatus = m_cvUdvDb3.AusStatus;
                        return (false);
                    }

                    while (m_cvUdvDb3.Reader.Read())
                    {
                        // Tabellen-Zeile -> CKritischesObjektThema
                        var KritObjThema = new CKritischesObjektThema();
                        KritObjThema.Thema = m_cvUdvDb3.Reader[0].ToString();
                        KritObjThema.UDV_Tabelle = m_cvUdvDb3.Reader[1].ToString();
                        KritObjThema.SDFName = m_cvUdvDb3.Reader[2].ToString();
                        KritObjThema.FeatureClass = m_cvUdvDb3.Reader[3].ToString();
                        KritObjThema.Puffer = Convert.ToDouble(m_cvUdvDb3.Reader[4]);

                        // Whole-value match, ignoring case: "1", "ja" and "TRUE" set the flag,
                        // while "yes", "0" or an empty cell do not.
                        if (Regex.IsMatch(m_cvUdvDb3.Reader[5].ToString(), @"^1$|^Ja$|^True$", RegexOptions.IgnoreCase))
                            KritObjThema.Auskunft_abbrechen = true;
                        else
                            KritObjThema.Auskunft_abbrechen = false;

                        KritObjThema.Meldungstext = m_cvUdvDb3.Reader[6].ToString();
                        m_KritischeObjekteListe.Add(KritObjThema);
                    }
                    m_cvUdvDb3.Reader.Close();

                    m_KritischeObjekteInit = true;

                    return (true);
                }

                /// <summary>
                /// Returns a theme's ENum to Eigenschaft map, read from its table once and
                /// afterwards served from m_KritischeObjekteMap by theme name.
                /// </summary>
                private bool KritischeObjekteAusUdvLesen(CKritischesObjektThema KritObjThemaEin, out Dictionary<string, string> KritObjMapAus)
                {
                    KritObjMapAus = null;

                    // wir prüfen, ob die Daten bereits gelesen wurde
                    if (m_KritischeObjekteMap.ContainsKey(KritObjThemaEin.Thema))
                    {
                        KritObjMapAus = m_KritischeObjekteMap[KritObjThemaEin.Thema];
                        return (true);
                    }

                    // wenn sie noch nicht gelesen wurden: dann fragen wir die kritische Objekttabelle aus der UDV ab:
                    // Explizit geben wir die relevanten Spalten an :-(
                    string Par = string.Format(@"
SELECT
 ENum, Eigenschaft
FROM
 [{0}]
", (KritObjThemaEin.UDV_Tabelle ?? string.Empty).Replace("]", "]]"));
                    // The table name sits in square brackets with any ']' doubled, SQLite's
                    // escaping for bracket-quoted identifiers, and the table must provide the
                    // columns ENum and Eigenschaft.
                    if (!m_cvUdvDb3.SQLAbfrage(Par))
                    {
                        AusStatus = m_cvUdvDb3.AusStatus;
                        return (false);
                    }

                    KritObjMapAus = new Dictionary<string, string>();

                    while (m_cvUdvDb3.Reader.Read())
                    {
                        string ENum = m_cvUdvDb3.Reader[0].ToString();
                        string Eigenschaft = m_cvUdvDb3.Reader[1].ToString();

                        // For duplicate ENums the last row read wins, because the indexer
                        // overwrites without error.
                        KritObjMapAus[ENum] = Eigenschaft;
                    }
                    m_cvUdvDb3.Reader.Close();

                    // The map is cached even when empty, so a theme with no rows is not queried
                    // again.
                    m_KritischeObjekteMap[KritObjThemaEin.Thema] = KritObjMapAus;

                    return (true);
                }
                #endregion

                #region "Hilfsroutinen"
                // Transformiert "dalsarex-Gauß-Kruger-Koordinaten" auf "Weltkoordinaten"
                public static SYVELIO.Punkt TransBlattKoo(SYVELIO.Punkt PunktEin, SYVELIO.Punkt PAussen_ObenLinksEin)
                {
                    // Weltkoordinaten bezogen auf die obere linke Ecke, d.h.
                    // x wird relativ zum Bezugspunkt gerechnet,
                    // y wird relativ zum Bezugspunkt gerechnet und nach unten positiv gezählt

                    SYVELIO.Punkt RP = new SYVELIO.Punkt(PunktEin.x - PAussen_ObenLinksEin.x, (PunktEin.y - PAussen_ObenLinksEin.y) * -1);

                    // Example: the point (50, 200) with reference (0, 297) becomes (50, 97).
                    return (RP);
                }

                // Maskiert einen Wert für die Verwendung als Text-Literal in SQL- bzw. FDO-Filtern
                private static string SqlText(string WertEin)
                {
                    // Example: Nord'feld becomes Nord''feld, and null becomes an empty string, so
                    // filters never receive null.
                    return ((WertEin ?? string.Empty).Replace("'", "''"));
                }
                #endregion
            }
        }
    }
}
