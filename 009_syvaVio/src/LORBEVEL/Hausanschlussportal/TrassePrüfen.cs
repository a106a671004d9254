/*
 * Checks a planned house-connection route for one address against parcel, building, terrain and
 * supply-line data, and returns the figures it collects. Ausführen runs a fixed sequence. Init
 * opens the ALK SDF file and the SQLite databases and reads six transformation parameters; then
 * the address row is read and the parcel under its coordinates is found by spatial intersection.
 * Next the route is measured and intersected with parcels and buildings, and for each trade the
 * nearest supply line inside a buffer around the route is picked. Every step writes into the
 * shared m_AnschlussInfo and signals failure by returning false with text in AusStatus, which ends
 * the sequence. SQLite connections are made once per instance, and SDF connections are cached by
 * file name until Dispose closes them.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;
using NetTopologySuite.Geometries;
using IGeometry = NetTopologySuite.Geometries.Geometry;
using IGeometryFactory = NetTopologySuite.Geometries.GeometryFactory;
using ILineString = NetTopologySuite.Geometries.LineString;
using NetTopologySuite;
using NetTopologySuite.IO;
using OSGeo.FDO.Commands.Feature;
using FDOG = OSGeo.FDO.Geometry;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Filter;
using FGO = OSGeo.FDO;

#pragma warning disable 1591

namespace syvaVio.LORBEVEL.Hausanschlussportal
{
  /// <summary>
  /// Klasse zur Prüfung von Hausanschlüssen vor realer Ergestellung
  /// </summary>
  public class TrassePrüfen : IDisposable
  {
    #region Properties

    /// <summary>
    /// Holds "ok" after construction and the error text of whichever step failed last; a successful
    /// Ausführen does not reset it, so an old error text can remain after a later success.
    /// </summary>
    public string AusStatus { get; set; }

    #endregion

    #region private Membervariablen

    /// <summary>
    /// Compared for exact equality with the SDF "Thema" column to keep only parcel polygons among
    /// the intersected features.
    /// </summary>
    const string m_ParSDFThemaFlurstück = "8110F_A-FLURSTUECK_GRENZE";
    /// <summary>
    /// Used as a case-insensitive regular expression on "Thema", anchored at the start, to
    /// recognise building polygons.
    /// </summary>
    const string m_ParSDFThemaMusterGebäude = @"^8230F..-GEBAUEDE_FLAECHE";
    /// <summary>
    /// Buffer distance around the route when searching for supply lines; the 5 is only a start
    /// value, as each Ausführen call overwrites it.
    /// </summary>
    double m_ParPufferUmVersorgungsleitung = 5;

    /// <summary>
    /// The three transformation values m_WA, m_ZA and m_O are set by Init from the six DGM
    /// parameters and used only to build the terrain-lookup keys in
    /// TrassenHöhenunterschiedErmitteln.
    /// </summary>
    SYVELIO.Komplex m_WA;
    SYVELIO.Komplex m_ZA;
    SYVELIO.Komplex m_O;

    /// <summary>
    /// Recreated on every Init; it supplies the provider name for each new SDF connection opened by
    /// SDFÖffnen.
    /// </summary>
    SYVELIO.FdoDienste.FdoDienste m_FdoDienste;
    /// <summary>
    /// Connection to LORBEVEL_ALK.sdf, used for both the parcel and the building intersection
    /// queries; it is also stored in m_SDFOffenMap.
    /// </summary>
    FGO.Connections.IConnection m_SDFALK;
    /// <summary>
    /// Keyed by SDF file name, not full path, so each file is opened once per instance and reused
    /// across Ausführen calls; Dispose closes every entry.
    /// </summary>
    Dictionary<string, FGO.Connections.IConnection> m_SDFOffenMap = new Dictionary<string, FGO.Connections.IConnection>();
    /// <summary>
    /// Becomes true after the first successful InitSQLite, after which later calls skip connecting
    /// and ignore the stored paths.
    /// </summary>
    bool m_SQLiteVerbunden = false;
    string m_cvUdvDb3Pfad;
    string m_DGM_Db3PfadEin;
    string m_SDFOrdner;

    /// <summary>
    /// Result object shared by all steps of one Ausführen run; each step fills its own part of it.
    /// </summary>
    CAnschlussInfo m_AnschlussInfo = new CAnschlussInfo();
    SYVELIO.DBSQLite m_cvUdvDb3 = new SYVELIO.DBSQLite();
    SYVELIO.DBSQLite m_DGMDb3 = new SYVELIO.DBSQLite();
    /// <summary>
    /// False when no DGM path was given; then the height difference stays 0 and the DGM database is
    /// never opened.
    /// </summary>
    bool m_fgDGM = true;

    #endregion

    #region public types

    /// <summary>
    /// Filled from one row of the address table; Rechtswert and Hochwert are the coordinates used
    /// to locate the address's parcel.
    /// </summary>
    public class CAdressenInfo
    {
      public string AdressenId;       // Key
      public string Gemeinde;
      public string Gemeindeschlüssel;
      public string Straßenschlüssel;
      public string Straße;
      public string Hausnummer_Zusatz;
      public int Hausnummer;
      public int PLZ;
      public double Rechtswert;
      public double Hochwert;
    }

    /// <summary>
    /// ENum and iGeometrie come from the SDF intersection, while Gemeinde, Gemarkung, FlurstücksNr
    /// and EigentümerGruppe come from the SQLite parcel table; a parcel without a table row keeps
    /// null there.
    /// </summary>
    public class CFlurstückInfo
    {
      public string Gemeinde;
      public string Gemarkung;
      public string FlurstücksNr;
      public string EigentümerGruppe;
      public int ENum;          // Key
      public FDOG.IGeometry iGeometrie;
    }

    /// <summary>
    /// Route figures for one run; the counters and TrassenLängeAufWeiterenPrivatenFlurstücken start
    /// at 0 because a new instance is made per Ausführen.
    /// </summary>
    public class CTrassenInfo
    {
      public bool                ErsterPunktImFlurstück;
      public double              LängeGesamt;
      public double              LängeAufFlurstück;
      public double              TrassenLängeAufWeiterenPrivatenFlurstücken;
      public double              KrümmungMaxAltgrad;
      public double              HöhenDifferenzMax;
      public List<CFlurstückInfo> FlurstückeBetroffen;
      public int                 Anzahl_Flurstücke_privat;
      public int                 Anzahl_Flurstücke_öffentlich;
      public int                 Anzahl_Gebäude_Geschnitten;
      public int                 Anzahl_Gebäude_Unterirdisch;
      public ILineString          GeoTrasse;
      public Dictionary<string, CVersorgungsleitungInfo> VersorgungsleitungInfoMap = new Dictionary<string, CVersorgungsleitungInfo> ();
    }

    /// <summary>
    /// Depending on the trade, either Zone, Dimension and Material or Netzbezirk, Aufbau and
    /// Querschnitt are filled; only the line nearest to the route is kept per trade.
    /// </summary>
    public class CVersorgungsleitungInfo
    {
      public bool   Vorhanden;
      public double AbstandZuTrasse;
      public string Typ;
      public string SAP_Technischer_Platz;

      // Fernwärme/Gas
      public string Zone;
      public double Dimension;
      public string Material;

      // Strom
      public string Netzbezirk;
      public string Aufbau;
      public string Querschnitt;
    }

    /// <summary>
    /// Container handed back by Ausführen; all three parts exist from construction, so steps can
    /// write into them without null checks.
    /// </summary>
    public class CAnschlussInfo
    {
      public CAdressenInfo AdressenInfo = new CAdressenInfo();
      public CFlurstückInfo FlürstückInfo = new CFlurstückInfo();
      public CTrassenInfo TrassenInfo = new CTrassenInfo ();

    }

    #endregion

    /// <summary>
    /// Only stores the three paths; nothing is opened until Ausführen calls Init, so wrong paths
    /// show up as AusStatus text there.
    /// </summary>
    public TrassePrüfen(string cvUdvDb3PfadEin, string DGM_Db3PfadEin, string EinSDFOrdner)
    {
      m_cvUdvDb3Pfad = cvUdvDb3PfadEin;
      m_DGM_Db3PfadEin = DGM_Db3PfadEin;
      m_SDFOrdner = EinSDFOrdner;

      // ist eine optional
      if ( String.IsNullOrEmpty(DGM_Db3PfadEin) )
      {
        // An empty or null DGM path switches the terrain check off instead of producing an error.
        m_fgDGM = false;  // kein HDifferenzMax
      }

      AusStatus = "ok";
    }


    /// <summary>
    /// Anschluss bestehend aus Adresse und zugehöriger Trasse prüfen
    /// </summary>
    /// <param name="PunktListeEin"></param>
    /// <param name="GewerkeEin"></param>
    /// <returns>true wenn erfolgreich, sonst Fehlertext in AusStatus</returns>
    public bool Ausführen(string              AdresseEin, 
                          List<SYVELIO.Punkt>     PunktListeEin,
                          List<string>        GewerkeEin,
                          double              PufferUmVersorgungsleitungEin,
                          out CAnschlussInfo  InfoAus)
    {

      // Stored in the field because VersorgungsleitungInfoErmitteln reads the buffer from there,
      // not from a parameter.
      m_ParPufferUmVersorgungsleitung = PufferUmVersorgungsleitungEin;

      // InfoAus stays this empty instance on every early return; only a fully successful run hands
      // out the filled m_AnschlussInfo.
      InfoAus = new CAnschlussInfo();
      m_AnschlussInfo = new CAnschlussInfo();

      // Runs on every call: SDF connections come from the cache, SQLite connects only the first
      // time, but the transformation parameters are re-read each time.
      if (!Init())
        return false;

      if (!AdressenInfoErmitteln(AdresseEin))
        return false;

      // Must run before the route step, because TrassenInfoErmitteln compares ENum with this
      // parcel and cuts the route with its geometry.
      if (!FlurstückZuAdresseErmitteln(m_AnschlussInfo.AdressenInfo))
        return false;

      // m_AnschlussInfo is created anew on every call. The counters and the length on further
      // private parcels are added with ++ and += within that call only.
      if (!TrassenInfoErmitteln(PunktListeEin))
        return false;

      // The first trade that fails ends the run, and the results of earlier trades are not
      // returned because InfoAus keeps its empty instance.
      foreach (string G in GewerkeEin )
      {
        if (!VersorgungsleitungInfoErmitteln(G) )
          return false;
      }

      InfoAus = m_AnschlussInfo;

      return true;
    }

    /// <summary>
    /// Vorbereitungen für die Anschlussprüfung
    /// </summary>
    /// <returns>true wenn erfolgreich</returns>
    bool Init()
    {
      // Datenquellen öffnen
      string Pfad;

      // The folder and file name are joined with a backslash, so the folder must be given without
      // a trailing separator to avoid a doubled one.
      Pfad = this.m_SDFOrdner + "\\LORBEVEL_ALK.sdf";
      if( !System.IO.File.Exists(Pfad))
      {
        AusStatus = String.Format("kann '{0}' nicht finden", Pfad);
        return false;
      }

      // A new FDO service object with the SDF provider is made per Init; SDFÖffnen asks it for the
      // provider name.
      m_FdoDienste = new SYVELIO.FdoDienste.FdoDienste(SYVELIO.FdoDienste.FdoDienste.FdoProvider.SDF ); 

      // SDFÖffnen repeats the existence check and returns the cached connection if the file was
      // opened before.
      if (!SDFÖffnen("LORBEVEL_ALK.sdf", out m_SDFALK)) 
        return false;

      if (!InitSQLite() )
        return false;

      // read LORBEVEL coordinate transformation parameters
      string Sql;

      // Either parameter name is accepted; only the first row returned is read.
      Sql = @"
SELECT
  wert
FROM
  [Verwaltung > Fachschalen > Allgemeines > Parameter]
WHERE
      thema = 'DGM' 
  AND name IN ('TransformationsParameter', '--TransformationsParameter')
";

      if (!m_cvUdvDb3.SQLAbfrage(Sql))
        return false;
      else
      {
        if (m_cvUdvDb3.Reader.Read())
        {
          string Wert;

          Wert = m_cvUdvDb3.Reader[0].ToString();
          m_cvUdvDb3.Reader.Close();       // Reader close

          // The value must split into exactly six comma-separated numbers, for example
          // "1,2,3,4,5,6"; five or seven parts give an error text.
          string[]        DelimArray = new string[1] { "," };
          string[]        S;
          List<double>    D = new List<double>();
          
          S = Wert.Split(DelimArray, StringSplitOptions.None);

          if (S.Count() != 6)
          {
            AusStatus = string.Format("kann 'DGM > TransformationsParameter' nicht auswerten!");
            return false;
          }

          foreach (string s in S)
            D.Add(Convert.ToDouble(s, System.Globalization.NumberFormatInfo.InvariantInfo));

          // Parameter
          m_WA = new SYVELIO.Komplex(D[0], D[1]);
          m_ZA = new SYVELIO.Komplex(D[2], D[3]);
          m_O = SYVELIO.Komplex.Polar(D[4], D[5]);
        }
        else
        {
          AusStatus = string.Format("kann 'DGM > TransformationsParameter' nicht finden!");
          return false;
        }
      }

      return true;

    }

    /// <summary>
    /// Sqlite Datenbank verbinden
    /// </summary>
    /// <returns>true wenn verbunden</returns>
    bool InitSQLite()
    {
      // lokale sqlite Datenbanken zuerst Verbinden
      if( ! m_SQLiteVerbunden )
      {
        // Both databases are opened read-only and FailIfMissing makes a wrong path fail instead of
        // creating an empty database file.
        string  Connection;

        // WICHTIG: OleDb  unterstüzt keinen Zugriff auf SQLite Db -> statt dessen den SYVELIO.DBSQLite verwendenn

        // cvUdvDb3 Datenbannk verbinden
        Connection = String.Format("Data Source={0};FailIfMissing=true;Read Only=True", m_cvUdvDb3Pfad);

        // With error output switched off, a failed connection is reported by copying the database
        // object's AusStatus.
        m_cvUdvDb3.FehlerMeldungAusgeben = false;
        if (!m_cvUdvDb3.Verbinden(Connection))
        {
          AusStatus = m_cvUdvDb3.AusStatus;
          return false;
        }

        // DGM.db3 Datenbank verbinden
        if ( m_fgDGM )
        {
          // The DGM database is connected only when a path was given to the constructor.
          Connection = String.Format("Data Source={0};FailIfMissing=true;Read Only=True", m_DGM_Db3PfadEin);

          m_DGMDb3.FehlerMeldungAusgeben = false;
          if (!m_DGMDb3.Verbinden(Connection))
          {
            AusStatus = m_DGMDb3.AusStatus;
            return false;
          }
        }

      }

      // Reached only if every required connection succeeded, because each failure returns first.
      m_SQLiteVerbunden = true;

      return true;
    }

    /// <summary>
    /// SDF Datei öffnen, bereits offene Verbindungen werden wiederverwendet
    /// </summary>
    /// <param name="SDFNameEin"></param>
    /// <param name="SDFVerbindungAus"></param>
    /// <returns></returns>
    bool SDFÖffnen(string SDFNameEin, out FGO.Connections.IConnection SDFVerbindungAus)
    {
      SDFVerbindungAus = null;

      string Pfad;

      // The existence check runs before the cache lookup, so a file removed after opening fails
      // here even though its connection is cached.
      Pfad = m_SDFOrdner + "\\" + SDFNameEin;
      if (!System.IO.File.Exists(Pfad))
      {
        AusStatus = String.Format("kann '{0}' nicht finden", Pfad);
        return false;
      }

      // The cache key is the bare file name, so the same name always maps to the folder given in
      // the constructor.
      if( m_SDFOffenMap.ContainsKey(SDFNameEin) )
      {
        // schon verbunden -> vorhandenen benutzen
        SDFVerbindungAus = m_SDFOffenMap[SDFNameEin];
        return true;
      }

      try
      {
        // Any exception from creating or opening the connection is caught below and turned into
        // AusStatus text; nothing is cached in that case.
        FGO.IConnectionManager Fcm = FGO.ClientServices.FeatureAccessManager.GetConnectionManager();

        SDFVerbindungAus = Fcm.CreateConnection(m_FdoDienste.GibProviderName());
        // Opened read-only, so the SDF files are only queried, never changed.
        string ConnectionString = String.Format("File={0};ReadOnly=TRUE",Pfad);
        SDFVerbindungAus.ConnectionString = ConnectionString;
        SDFVerbindungAus.Open();
      }
      catch (Exception E)
      {
        AusStatus = String.Format("kann '{0}' nicht öffnen:\n\n{1}", Pfad, E.Message);
        return false;
      }

      // in Map ablegen
      m_SDFOffenMap[SDFNameEin] = SDFVerbindungAus;

      return true;
    }

    /// <summary>
    /// für Adresse die Adresseninfo aus SQLite holen
    /// </summary>
    /// <param name="AdresseEin"></param>
    /// <returns></returns>
    bool AdressenInfoErmitteln(string AdresseEin)
    {
      // Writes into the existing AdressenInfo object of the current result rather than creating a
      // new one.
      CAdressenInfo AdressenInfo = m_AnschlussInfo.AdressenInfo;

      string Sql;

      // Set before the query so later error texts, such as the parcel lookup's, can name the
      // address.
      AdressenInfo.AdressenId = AdresseEin;

      // Single quotes are doubled so the value can sit inside the SQL string literal, for example
      // O'Hara becomes O''Hara.
      string AdresseSql = AdresseEin?.Replace("'", "''");

      Sql =
$@"
SELECT 
 Gemeinde,
 Gemeindeschlüssel,
 Straßenschlüssel,
 Straße,
 [Hausnummer Zusatz],
 Hausnummer,
 PLZ,
 Rechtswert,
 Hochwert
 
FROM 
[Thüga > Datenbasis > Adressen]
WHERE
 HA_ID = '{AdresseSql}'
";

      if (!m_cvUdvDb3.SQLAbfrage(Sql))
      {
        AusStatus = m_cvUdvDb3.AusStatus;
        return false;
      }
      else
      {
        // Only the first matching row is used; a NULL in PLZ, Hausnummer, Rechtswert or Hochwert
        // makes the Convert calls throw.
        if (m_cvUdvDb3.Reader.Read())
        {
          AdressenInfo.Gemeinde = m_cvUdvDb3.Reader["Gemeinde"].ToString();
          AdressenInfo.Gemeindeschlüssel = m_cvUdvDb3.Reader["Gemeindeschlüssel"].ToString();
          AdressenInfo.Straße = m_cvUdvDb3.Reader["Straße"].ToString();
          AdressenInfo.Straßenschlüssel = m_cvUdvDb3.Reader["Straßenschlüssel"].ToString();
          AdressenInfo.PLZ = Convert.ToInt32(m_cvUdvDb3.Reader["PLZ"]);
          AdressenInfo.Hausnummer = Convert.ToInt32(m_cvUdvDb3.Reader["Hausnummer"]);
          AdressenInfo.Hausnummer_Zusatz = m_cvUdvDb3.Reader["Hausnummer Zusatz"].ToString();
          AdressenInfo.Rechtswert = Convert.ToDouble(m_cvUdvDb3.Reader["Rechtswert"]);
          AdressenInfo.Hochwert = Convert.ToDouble(m_cvUdvDb3.Reader["Hochwert"]);

          m_cvUdvDb3.Reader.Close();
        }
        else
        {
          AusStatus = String.Format("keine Infos zu Adresse: {0} gefunden!", AdresseEin);
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Flurstück, auf dem die Adresse liegt, ermitteln
    /// </summary>
    /// <param name="AdressenInfoEin"></param>
    /// <returns></returns>
    bool FlurstückZuAdresseErmitteln(CAdressenInfo AdressenInfoEin)
    {
      // The address coordinates become a point that is intersected with the parcel polygons.
      SYVELIO.Punkt Pkt = new SYVELIO.Punkt(AdressenInfoEin.Rechtswert, AdressenInfoEin.Hochwert);

      // Replacing commas turns culture-dependent decimal commas into points for WKT, for example
      // "POINT ( 100,5 200,25 )" becomes "POINT ( 100.5 200.25 )".
      string SqlWktEin = String.Format("POINT ( {0} {1} )",Pkt.x, Pkt.y).Replace(",", ".");

      List<CFlurstückInfo>      FlrStkListe; 

      if (!FlurstückeDurchVerschneidungErmitteln(SqlWktEin, out FlrStkListe))
        return false;

      // No intersected parcel is an error; with several, the first entry of the returned list is
      // taken, and that order comes from a dictionary keyed by ENum.
      if( FlrStkListe.Count == 0 )
      {
        AusStatus = String.Format("kann Flurstück zu Adresse: {0} nicht ermitteln", AdressenInfoEin.AdressenId );
        return false;
      }

      // nur erstes Flurstück nehmen
      m_AnschlussInfo.FlürstückInfo = FlrStkListe.First();

      return true;
    }

    /// <summary>
    /// Kennwerte der Trasse ermitteln
    /// </summary>
    /// <param name="PunktListeEin"></param>
    /// <returns></returns>
    bool TrassenInfoErmitteln(List<SYVELIO.Punkt> PunktListeEin)
    {
      // Fewer than two points fails without setting AusStatus, so the caller sees the previous
      // status text.
      if (PunktListeEin.Count < 2)
        return false;

      CTrassenInfo TrassenInfo = m_AnschlussInfo.TrassenInfo;


      // Erster Punkt im Flurstück ?
      SYVELIO.Punkt Pkt = PunktListeEin[0];
      // The same decimal-comma replacement as for the address point.
      string SqlWktEin = String.Format("POINT ( {0} {1} )", Pkt.x, Pkt.y).Replace(",", ".");

      List<CFlurstückInfo> FlrStkListe;
      if (!FlurstückeDurchVerschneidungErmitteln(SqlWktEin, out FlrStkListe))
        return false;

      // True only when the first intersected parcel at the start point has the same ENum as the
      // address's parcel.
      TrassenInfo.ErsterPunktImFlurstück = false;
      if (FlrStkListe.Count > 0 && FlrStkListe.First().ENum == m_AnschlussInfo.FlürstückInfo.ENum)
        TrassenInfo.ErsterPunktImFlurstück = true;

      // enspricht dem Knick im Polygon bei der Strassentrasse
      TrassenInfo.KrümmungMaxAltgrad = TrassenKrümmungMaxErmitteln(PunktListeEin);

      // ggf. vorhandene UDV-Dgm-Db3 -> Höhenunterschied bestimmen
      if (!TrassenHöhenunterschiedErmitteln(PunktListeEin, out m_AnschlussInfo.TrassenInfo.HöhenDifferenzMax))
        return false;

      // The NTS line is built from the unmodified points; GebäudeVonTrasseGeschnittenErmitteln
      // later moves the first point in the caller's list, but GeoTrasse is unaffected.
      List<Coordinate> Cl = new List<Coordinate>();
      foreach ( SYVELIO.Punkt P in PunktListeEin )
      {
        Cl.Add(new Coordinate(P.x, P.y));
      }
      ILineString Ls; 
      
      // GeoTrasse must exist before the parcel-length, affected-parcel and supply-line steps, as
      // all of them read it.
      IGeometryFactory GeomFactory = NtsGeometryServices.Instance.CreateGeometryFactory();

      Ls = GeomFactory.CreateLineString(Cl.ToArray());
      TrassenInfo.GeoTrasse = Ls;

      // Planar sum of the segment lengths, for example (0,0),(3,4),(3,10) gives 5 + 6 = 11.
      TrassenInfo.LängeGesamt = Ls.Length;

      // Trasse liegt immer auf dem Flurstück
      if( ! TrassenLängeAufFlurstück(PunktListeEin, m_AnschlussInfo.FlürstückInfo.iGeometrie, out m_AnschlussInfo.TrassenInfo.LängeAufFlurstück))
      {
        // Set here because TrassenLängeAufFlurstück itself leaves AusStatus unchanged when the
        // route misses the parcel.
        AusStatus = String.Format("Trasse liegt nicht auf Flurstück zu Adresse: {0}", m_AnschlussInfo.AdressenInfo.AdressenId);
        return false;
      }

      // alle Flurstücke die von der Tranese gekreuzt werden
      if (!FlurstückeBetroffenErmitteln(PunktListeEin))
        return false;

      // Alle Gebäude (auch unterirdische) die von der Leitung auf dem ersten Flurstück geschnitten werden
      if (!GebäudeVonTrasseGeschnittenErmitteln(PunktListeEin))
        return false;


      return true;
    }

    /// <summary>
    /// Parses the FDO geometry text as WKT for NTS and intersects it with GeoTrasse, which must
    /// already be set; for a route 11 long with 4 of it inside the polygon the result is 4.
    /// </summary>
    bool TrassenLängeAufFlurstück(List<SYVELIO.Punkt> PunktListeEin, FDOG.IGeometry GeometrieEin, out double LenAus )
    {
      WKTReader   WktReader = new WKTReader();
      LenAus = 0;

      var Schnitt = WktReader.Read(GeometrieEin.Text).Intersection(m_AnschlussInfo.TrassenInfo.GeoTrasse);
      // A route that misses the parcel gives an empty intersection of length 0, not null, so an
      // empty result also counts as not on the parcel.
      if (Schnitt == null || Schnitt.IsEmpty)
        return false;

      LenAus = Schnitt.Length;
      
      return true;
    }
    /// <summary>
    /// For each inner point the angle from Brechungswinkel is taken relative to π and converted to
    /// degrees; for example a value of 1.5π gives |0.5π|·180/π = 90. With two points the loop never
    /// runs and the result is 0.
    /// </summary>
    double TrassenKrümmungMaxErmitteln( List<SYVELIO.Punkt> PunktListeEin)
    {
      double d = 0;
      
      for( int i = 1; i < (PunktListeEin.Count - 1); ++i )
      {
        SYVELIO.Komplex Pkt1 = new SYVELIO.Komplex(PunktListeEin[i-1]);
        SYVELIO.Komplex Pkt2 = new SYVELIO.Komplex(PunktListeEin[i]);
        SYVELIO.Komplex Pkt3 = new SYVELIO.Komplex(PunktListeEin[i+1]);

        double  Alpha = Math.Abs(SYVELIO.Geometrie.Brechungswinkel(Pkt1, Pkt2, Pkt3) - Math.PI) * 180 / Math.PI;
        if (Alpha > d)
          d = Alpha;
      }

      return d;
    }

    /// <summary>
    /// Reports the spread between the highest and lowest terrain height among the route points;
    /// this is 0 when the DGM is off or no point has a terrain entry.
    /// </summary>
    bool TrassenHöhenunterschiedErmitteln(List<SYVELIO.Punkt> PunktListeEin, out double dHMaxAus)
    {
      dHMaxAus = 0;

      // ist ein optional
      if (!m_fgDGM)
        return true;

      if (PunktListeEin.Count <= 1 )
        return true;

      // coalesce turns the NULL that max and min return when no xy matches into 0.
      string SqlTempl = @"
SELECT
 coalesce(max(z) - min(z),0) as dH_max
FROM
 T_DGM
WHERE
 xy IN ( {0} )
";
      // Pflicht-Schluessel für Anfrage bilden
      StringBuilder Sb = new StringBuilder();
      foreach( SYVELIO.Punkt Pkt in PunktListeEin )
      {
        // Each point is shifted by m_WA, multiplied by m_O and shifted by m_ZA before it is turned
        // into a lookup key.
        SYVELIO.Komplex K = (new SYVELIO.Komplex(Pkt.x, Pkt.y) - m_WA) * m_O + m_ZA;

        if (Sb.Length > 0)
          Sb.Append(", ");
        // Both parts are rounded to whole numbers and joined without a separator, for example Real
        // 12.6 and Imag 34.2 give '1334'.
        Sb.Append(string.Format("'{0:0}{1:0}'", K.Real, K.Imag));
      }

      string Sql = string.Format(SqlTempl, Sb.ToString());

      // Anfrage
      if (!m_DGMDb3.SQLAbfrage(Sql))
      {
        AusStatus = m_DGMDb3.AusStatus;
        return false;
      }

      // The aggregate query returns one row, so dHMaxAus normally comes from it; otherwise it
      // keeps 0.
      if (m_DGMDb3.Reader.Read())
      {
        dHMaxAus = Convert.ToDouble(m_DGMDb3.Reader[0]);
        m_DGMDb3.Reader.Close();
      }

      return true;
    }

    /// <summary>
    /// Counts the parcels crossed by GeoTrasse as public or private and adds the route length on
    /// private parcels other than the address's own parcel.
    /// </summary>
    bool FlurstückeBetroffenErmitteln(List<SYVELIO.Punkt> PunktListeEin)
    {
      // Trasse in Wkt
      NetTopologySuite.IO.WKTWriter WktTxt = new WKTWriter();
      // The whole route, not its start point, is used as the intersection geometry.
      string WktEin = WktTxt.Write(m_AnschlussInfo.TrassenInfo.GeoTrasse);

      if (!FlurstückeDurchVerschneidungErmitteln(WktEin, out m_AnschlussInfo.TrassenInfo.FlurstückeBetroffen))
        return false;

      foreach (CFlurstückInfo FI in m_AnschlussInfo.TrassenInfo.FlurstückeBetroffen)
      {
        // A non-empty Eigentümergruppe counts as public and an empty one as private; a parcel
        // without a SQLite row has null here, which also counts as public.
        if( FI.EigentümerGruppe != "")
          m_AnschlussInfo.TrassenInfo.Anzahl_Flurstücke_öffentlich++;
        else
        {
          m_AnschlussInfo.TrassenInfo.Anzahl_Flurstücke_privat++;

          // Länge im Flurstück
          if ( FI.ENum != m_AnschlussInfo.FlürstückInfo.ENum)
          {
             double LenAus = 0;
            // The return value is ignored; a parcel that yields no overlap adds 0.
            TrassenLängeAufFlurstück(PunktListeEin, FI.iGeometrie, out LenAus);
            m_AnschlussInfo.TrassenInfo.TrassenLängeAufWeiterenPrivatenFlurstücken += LenAus;
          }
        }
      }

      return true;
    }

    /// <summary>
    /// ALKIS Flurstücke die von Geometrie geschnitten werden
    /// </summary>
    /// <param name="WktEin"></param>
    /// <param name="FlrStkListeAus"></param>
    /// <returns></returns>
    bool FlurstückeDurchVerschneidungErmitteln(string WktEin, out List<CFlurstückInfo> FlrStkListeAus)
    {
      FlrStkListeAus = new List<CFlurstückInfo>();

      // Keyed by ENum, so a parcel returned more than once is kept once, with the last geometry
      // read.
      Dictionary<int, CFlurstückInfo> FlrStkInfoMap = new Dictionary<int, CFlurstückInfo>();

      IFeatureReader fR = null;
      try
      {

        // Queries the polygon feature class with an Intersects filter on "Geometrie", after the
        // WKT input is converted to FGF below.
        ISelect fSel = (ISelect)m_SDFALK.CreateCommand(CommandType.CommandType_Select);
        fSel.SetFeatureClassName("CyraRia:Polygon");

        FDOG.FgfGeometryFactory GeomFactory = new FDOG.FgfGeometryFactory();
        FDOG.IGeometry Geometry = GeomFactory.CreateGeometry(WktEin);
        GeometryValue Gv = new GeometryValue(GeomFactory.GetFgf(Geometry));

        SpatialCondition SpatCondition = new SpatialCondition("Geometrie", SpatialOperations.SpatialOperations_Intersects, Gv);

        fSel.Filter = SpatCondition;

        fR = fSel.Execute();
        if (fR != null)
        {
          while (fR.ReadNext())
          {
            if (fR.GetString("Thema") == m_ParSDFThemaFlurstück )
            {
              // nur nach Zahl suchen
              Match Ma = Regex.Match(fR.GetString("ENum"), @"\d+");
              // Only the first digit run of ENum is used, for example "ab123cd45" gives 123; a run
              // too large for int throws, is caught below and becomes AusStatus text.
              if (Ma.Success)
              {
                CFlurstückInfo K = new CFlurstückInfo();
                K.ENum = Convert.ToInt32(Ma.Value);
                K.iGeometrie = GeomFactory.CreateGeometryFromFgf(fR.GetGeometry("Geometrie"));

                FlrStkInfoMap[K.ENum] = K;
              }
            }
          }
        }

        // Klassse<>IFeatureReader nutzt IDisposable nicht ?
        if (fR != null)
        {
          // The reader is closed and disposed on both the normal and the exception path.
          fR.Close();
          fR.Dispose();
        }
      }
      catch (Exception E)
      {
        AusStatus = string.Format("FdoException: {0}", E.Message + "\n" + E.StackTrace);

        // Klassse<>IFeatureReader nutzt IDisposable nicht ?
        if (fR != null)
        {
          fR.Close();
          fR.Dispose();
        }

        return false;
      }

      // No parcel polygon intersected: success with an empty list and no SQLite query.
      if (FlrStkInfoMap.Count == 0)
        return true;

      // Sachdaten der verschnittenen Flurstücke lesen
      string SqlFlStkListStr = "";
      // Builds the IN list from the ENums, for example "12, 34".
      foreach (var FlStk in FlrStkInfoMap)
      {
        if (SqlFlStkListStr.Length > 0)
          SqlFlStkListStr += ", ";
        SqlFlStkListStr += FlStk.Key.ToString();
      }

      string SqlFlurstückAnzeigen;
      SqlFlurstückAnzeigen = String.Format(
          @"
SELECT 
 ENum,
 Gemeinde,
 Gemarkung,
 Stammnummer,
 coalesce( UnterNummer, 0) Unternummer,
 Eigentümergruppe
 
FROM 
 [ALKIS > Flurstücke]
WHERE
 ENum IN ( {0} )
", SqlFlStkListStr);

      if (!m_cvUdvDb3.SQLAbfrage(SqlFlurstückAnzeigen))
      {
        AusStatus = m_cvUdvDb3.AusStatus;
        return false;
      }

      while (m_cvUdvDb3.Reader.Read())
      {
        int I = Convert.ToInt32(m_cvUdvDb3.Reader["ENum"]);

        CFlurstückInfo K = FlrStkInfoMap[I];

        K.Gemeinde = m_cvUdvDb3.Reader["Gemeinde"].ToString();
        K.Gemarkung = m_cvUdvDb3.Reader["Gemarkung"].ToString();
        int I1 = Convert.ToInt32(m_cvUdvDb3.Reader["Stammnummer"]);
        int I2 = Convert.ToInt32(m_cvUdvDb3.Reader["Unternummer"]);
        // Stammnummer 12 with Unternummer 3 gives "12/3"; Unternummer 0, or NULL turned into 0 by
        // coalesce, gives just "12".
        K.FlurstücksNr = I2 == 0 ? I1.ToString() : I1.ToString() + "/" + I2.ToString();
        K.EigentümerGruppe = m_cvUdvDb3.Reader["Eigentümergruppe"].ToString();
      }
        m_cvUdvDb3.Reader.Close();

        // Every intersected parcel is returned, including any without a SQLite row.
        foreach (var FlStk in FlrStkInfoMap)
        {
          FlrStkListeAus.Add(FlStk.Value );
        }

      return true;
    }


    /// <summary>
    /// ALKIS Gebäude die von der Trasse geschnitten werden
    /// </summary>
    /// <param name="PunktListeEin"></param>
    /// <returns></returns>
    bool GebäudeVonTrasseGeschnittenErmitteln(List<SYVELIO.Punkt> PunktListeEin)
    {
      // mindestens eine Zeichnung muss existieren
      if (PunktListeEin.Count < 2)
        return true;

      // ENum der geschnittenen Gebäude
      HashSet<int> Gml = new HashSet<int>();

      // Overwrites the first point in the caller's list, so after Ausführen that list holds the
      // moved start point.
      SYVELIO.Komplex Pkt1 = new SYVELIO.Komplex(PunktListeEin[0]);
      SYVELIO.Komplex Pkt2 = new SYVELIO.Komplex(PunktListeEin[1]);
      SYVELIO.Komplex Pkt1A = SYVELIO.Geometrie.KleinPunkt(Pkt1, Pkt2, -0.2);  // 20 cm auf der Geraden ! kürzer
      PunktListeEin[0] = new SYVELIO.Punkt(Pkt1A.X, Pkt1A.Y);

      // Polyline zu allen Zeichenpunkten bilden in Wkt
      List<Coordinate> Cl = new List<Coordinate>();
      foreach (SYVELIO.Punkt P in PunktListeEin)
      {
        Cl.Add(new Coordinate(P.x, P.y));
      }
      ILineString Ls;

      IGeometryFactory GeomFactory = NtsGeometryServices.Instance.CreateGeometryFactory();
      // This shortened line is used only for the building query; GeoTrasse keeps the original
      // start.
      Ls = GeomFactory.CreateLineString(Cl.ToArray());

      WKTWriter Wnw = new WKTWriter();
      string WktPunkte = Wnw.Write(Ls);

      IFeatureReader fR = null;
      try
      {

        ISelect fSel = (ISelect)m_SDFALK.CreateCommand(CommandType.CommandType_Select);

        fSel.SetFeatureClassName("CyraRia:Polygon");

        FDOG.FgfGeometryFactory GeomFactory1 = new FDOG.FgfGeometryFactory();
        FDOG.IGeometry Geometry = GeomFactory1.CreateGeometry(WktPunkte);
        GeometryValue Gv = new GeometryValue(GeomFactory1.GetFgf(Geometry));

        SpatialCondition SpatCondition = new SpatialCondition("Geometrie", SpatialOperations.SpatialOperations_Intersects, Gv);

        fSel.Filter = SpatCondition;

        fR = fSel.Execute();
        if (fR != null)
        {
          while (fR.ReadNext())
          {
            // The counter rises for every matching feature, even one without digits in ENum or one
            // read twice, while Gml holds each digit ENum once.
            if (Regex.IsMatch(fR.GetString("Thema"), m_ParSDFThemaMusterGebäude, RegexOptions.IgnoreCase))
            {
              Match Ma = Regex.Match(fR.GetString("ENum"), @"\d+");
              if (Ma.Success)
              {
                Gml.Add(Convert.ToInt32(Ma.Value));
              }

              m_AnschlussInfo.TrassenInfo.Anzahl_Gebäude_Geschnitten++;
            }
          }
        }

        // Klassse<>IFeatureReader nutzt IDisposable nicht ?
        if (fR != null)
        {
          fR.Close();
          fR.Dispose();
        }
      }
      catch (Exception E)
      {
        // Any exception in the FDO query becomes AusStatus text, and the reader is still closed.
        AusStatus = string.Format("FdoException: {0}", E.Message + "\n" + E.StackTrace);

        // Klassse<>IFeatureReader nutzt IDisposable nicht ?
        if (fR != null)
        {
          fR.Close();
          fR.Dispose();
        }

        return false;
      }

      // Alkis Gebäude ermitteln
      if (Gml.Count > 0)
      {
        // unterirdische unter den geschnittenen Gebäuden zählen
        string SqlGebListeStr = "";
        // ENum list for the underground-building count, for example "5, 9".
        foreach (var Geb in Gml)
        {
          if (SqlGebListeStr.Length > 0)
            SqlGebListeStr += ", ";
          SqlGebListeStr += Geb.ToString();
        }

        string SqlGebFeatureAnzeigen;
        // Counts the rows among the cut buildings that appear in the underground-building table.
        SqlGebFeatureAnzeigen = String.Format(
  @"
SELECT 
 count(*) as Anzahl
FROM 
 [ALKIS > unterirdische Gebäude]
WHERE
 ENum IN ( {0} )

", SqlGebListeStr);

        if (!m_cvUdvDb3.SQLAbfrage(SqlGebFeatureAnzeigen))
        {
          AusStatus = m_cvUdvDb3.AusStatus;
          return false;
        }

        if (m_cvUdvDb3.Reader.Read())
        {
          // Replaces rather than adds, so the value is the count from this single query.
          m_AnschlussInfo.TrassenInfo.Anzahl_Gebäude_Unterirdisch = Convert.ToInt32(m_cvUdvDb3.Reader["Anzahl"]);
          m_cvUdvDb3.Reader.Close();
        }
      }

      return true;
    }

    /// <summary>
    /// Info zu einem Anschuss der Versorgungsleitung (wenn vorhanden) ermitteln
    /// </summary>
    /// <param name="GewerkEin"></param>
    /// <returns></returns>
    bool VersorgungsleitungInfoErmitteln(string GewerkEin)
    {
      // was für ein Versorgungsgewerk ? welche sdf-Datei ?
      string  SdfName = "";
      // Case-insensitive substring tests in a fixed order: a trade name containing "Gas" or
      // "Wasser" picks the GW file before Strom or Fernwärme are tested.
      if( Regex.IsMatch(GewerkEin, @"Gas|Wasser", RegexOptions.IgnoreCase))
      {
        SdfName = "LORBEVEL_GW.sdf";
      }
      else if (Regex.IsMatch(GewerkEin, @"STROM", RegexOptions.IgnoreCase))
      {
        SdfName = "LORBEVEL_STROM.sdf";
      }
      else if (Regex.IsMatch(GewerkEin, @"Fernwärme", RegexOptions.IgnoreCase))
      {
        SdfName = "LORBEVEL_FERNWäRME.sdf";
      }
      else
      {
        AusStatus = string.Format("kann keine SDF-Datei zu Gewerk: {0} ermitteln", GewerkEin);
        return false;
      }

      FGO.Connections.IConnection SDFVerbindung;
      // The connection is taken from the cache when this file was opened earlier in this or a
      // previous run.
      if (!SDFÖffnen(SdfName, out SDFVerbindung))
        return false;

      // Trasse mittels stepback und buffer hergeleitet
      // buffer um Abweichung in der Lage des Versorgungsträgers zu berücksichtigen
      IGeometry Geom = this.m_AnschlussInfo.TrassenInfo.GeoTrasse.Buffer(m_ParPufferUmVersorgungsleitung);
      // The buffer widens the route by m_ParPufferUmVersorgungsleitung on each side, so lines that
      // are slightly off position still intersect.
      string WktTrassenPuffer = Geom.AsText();

      if (!VersorgungsleitungZuTrasseErmitteln(GewerkEin, WktTrassenPuffer, SDFVerbindung))
        return false;

      return true;
    }

    /// <summary>
    /// nächstgelegene Versorgungsleitung des Gewerks im Trassenpuffer ermitteln
    /// </summary>
    /// <param name="GewerkEin"></param>
    /// <param name="WktTrassenPufferEin"></param>
    /// <param name="SDFVerbindungEin"></param>
    /// <returns></returns>
    bool VersorgungsleitungZuTrasseErmitteln(string GewerkEin, 
                                             string WktTrassenPufferEin, 
                                             FGO.Connections.IConnection    SDFVerbindungEin )
    {
      // benötigen wir wegen der geoprozesse die mit SRID = 0 in SqlLite abgelegt sind und somit ausserhlab von SqlLite nicht
      // mit dem NTS Service CreateWktService verwendbar sind

      Dictionary<int, IGeometry> GfLtgMap = new Dictionary<int, IGeometry> ();

      WKTReader WktReader = new WKTReader();
      var Geom = WktReader.Read(WktTrassenPufferEin);

      IFeatureReader FR = null;
      try
      {
        // Searches the polyline feature class of the trade's SDF file for lines intersecting the
        // buffer polygon.
        ISelect fSel = (ISelect)SDFVerbindungEin.CreateCommand(CommandType.CommandType_Select);
        fSel.SetFeatureClassName("CyraRia:Polylinie");

        FDOG.FgfGeometryFactory GeomFactory1 = new FDOG.FgfGeometryFactory();
        FDOG.IGeometry Geometry = GeomFactory1.CreateGeometry(WktTrassenPufferEin);
        GeometryValue Gv = new GeometryValue(GeomFactory1.GetFgf(Geometry));

        SpatialCondition SpatCondition;
        SpatCondition = new SpatialCondition("Geometrie",
                                             SpatialOperations.SpatialOperations_Intersects,
                                             Gv);
        fSel.Filter = SpatCondition;

        FR = fSel.Execute();
        if (FR != null)
        {
          while (FR.ReadNext())
          {
            // es müssen identf-Nummern in der Ltg-Db sein
            Match Ma = Regex.Match(FR.GetString("ENum"), @"\d+");
            // Features whose ENum has no digits are skipped; the first digit run becomes the key.
            if (Ma.Success)
            {
              // Obejkt ist möglicherweise durch ENum benannt
              int ENum = Convert.ToInt32(Ma.Value);

              FGO.Geometry.IGeometry IGeom = GeomFactory1.CreateGeometryFromFgf(FR.GetGeometry("Geometrie"));

              // Each line's geometry is converted to NTS through its WKT text so its distance to
              // GeoTrasse can be measured later.
              GfLtgMap[ENum] = WktReader.Read(IGeom.Text);
            }
          }
        }

        // Klassse<>IFeatureReader nutzt IDisposable nicht ?
        if (FR != null)
        {
          FR.Close();
          FR.Dispose();
        }
      }
      catch (Exception E)
      {
        AusStatus = string.Format("FdoException: {0}", E.Message + "\n" + E.StackTrace);

        // Klassse<>IFeatureReader nutzt IDisposable nicht ?
        if (FR != null)
        {
          FR.Close();
          FR.Dispose();
        }

        return false;
      }

      // No line in the buffer is not an error; the trade is simply absent from
      // VersorgungsleitungInfoMap.
      if (GfLtgMap.Count == 0)
        return true;

      // suche nach Sapstr in pufferZone mit dem geforderten Gewerk
      string EnumSuchListe = "";
      foreach (var K in GfLtgMap)
      {
        if (EnumSuchListe.Length > 0)
          EnumSuchListe += ", ";
        EnumSuchListe += K.Key.ToString();
      }

      // an der suchliste wird nach Gewerk gefiltert, darum muss das mehrfach ausgeführt oder per Regex smarter gemacht werden
      string Sql;

      // The trade name chooses the table and its columns; every variant returns LtgTyp_lang,
      // TP-Nummer and ENum, which are read for all trades.
      if (Regex.IsMatch(GewerkEin, @"Fernwärme", RegexOptions.IgnoreCase))
      {
        Sql = @"
	SELECT 
	 [Netzgebiet Name] as Zone,
     Wärmeträger || ' ' || Art as LtgTyp_lang,
     Typ as LtgTyp_kurz, 
	 coalesce(Innendurchmesser,0) as DN,
	 Material,
     [TP-Nummer],
     ENum
	 
	 FROM 
	  [Verwaltung > Hausanschlussportal > Leitungen > Fernwärme]
	  
	 WHERE
	  ENum IN ( {0} )
";
      }
      else if (Regex.IsMatch(GewerkEin, @"Gas", RegexOptions.IgnoreCase))
      {
        Sql = @"
SELECT 
 Druckzone as Zone,
 Druckstufe || ' ' || Art as LtgTyp_lang,
 Typ as LtgTyp_kurz, 
 coalesce(Innendurchmesser,0) as DN,
 Material,
 [TP-Nummer],
 ENum
 
 FROM 
  [Verwaltung > Hausanschlussportal > Leitungen > Gas]
  
 WHERE
  ENum IN ( {0} )
";

      }
      else if (Regex.IsMatch(GewerkEin, @"Wasser", RegexOptions.IgnoreCase))
      {
        Sql = @"
SELECT 
 Druckzone as Zone,
 Art as LtgTyp_lang,
 Typ as LtgTyp_kurz,
 coalesce(Innendurchmesser,0) as DN,
 Material,
 [TP-Nummer],
 ENum
 
 FROM 
  [Verwaltung > Hausanschlussportal > Leitungen > Wasser]
  
 WHERE
  ENum IN ( {0})
";

      }
      else if (Regex.IsMatch(GewerkEin, @"Strom", RegexOptions.IgnoreCase))
      {
        Sql = @"
SELECT 
   Netzbezirk,
   Typ as LtgTyp_lang,
   Typ as LtgTyp_kurz, 
   Aufbau,
   Querschnitt,
  [TP-Nummer],
  ENum
	 
	 FROM 
	  [Verwaltung > Hausanschlussportal > Leitungen > Strom]
	  
	 WHERE
	  ENum IN ( {0} )
";
      }
      else
      {
        AusStatus = string.Format("Gewerk: {0} nicht definiert", GewerkEin);
        return false;
      }

      // Puts the ENum list, for example "7, 15", into the IN clause.
      string Sql2 = String.Format(Sql, EnumSuchListe);

      if (!m_cvUdvDb3.SQLAbfrage(Sql2))
      {
        AusStatus = m_cvUdvDb3.AusStatus;
        return false;
      }


      Dictionary<int, CVersorgungsleitungInfo> VrtgInfoMap = new Dictionary<int, CVersorgungsleitungInfo>();

      // One info object per returned line, keyed by ENum; a repeated ENum keeps the last row.
      while (m_cvUdvDb3.Reader.Read())
      {
        // suchen den Stex-Strang
        int Enum = Convert.ToInt32(m_cvUdvDb3.Reader["ENum"]);

        CVersorgungsleitungInfo VersorgungsleitungInfo = new CVersorgungsleitungInfo();
        VersorgungsleitungInfo.Typ = m_cvUdvDb3.Reader["LtgTyp_lang"].ToString();
        VersorgungsleitungInfo.SAP_Technischer_Platz = m_cvUdvDb3.Reader["TP-Nummer"].ToString();

        // nur Strom hat einen Netzbezirk
        if (Regex.IsMatch(GewerkEin, @"Strom", RegexOptions.IgnoreCase))
        {
          // These three columns exist only in the Strom query, so this branch must match the Strom
          // SQL chosen above.
          VersorgungsleitungInfo.Netzbezirk = m_cvUdvDb3.Reader["Netzbezirk"].ToString();
          VersorgungsleitungInfo.Aufbau = m_cvUdvDb3.Reader["Aufbau"].ToString();
          VersorgungsleitungInfo.Querschnitt = m_cvUdvDb3.Reader["Querschnitt"].ToString();
        }
        else
        {
          VersorgungsleitungInfo.Zone = m_cvUdvDb3.Reader["Zone"].ToString();
          // DN is rounded to an integer before it is stored as a double; Convert.ToInt32 rounds
          // halves to even, so 12.5 gives 12 and 13.5 gives 14.
          VersorgungsleitungInfo.Dimension = Convert.ToInt32(m_cvUdvDb3.Reader["DN"]);
          VersorgungsleitungInfo.Material = m_cvUdvDb3.Reader["Material"].ToString();
        }

        VrtgInfoMap[Enum] = VersorgungsleitungInfo;
      }
      // Reader schliessen sonst wieder Fehler 19: "sql logic error bei 2. Durchlauf..."
      m_cvUdvDb3.Reader.Close();

      if (VrtgInfoMap.Count > 0)
      {
        // mehere Leitungen im Puffer möglich -> Prüung auf dichtestem Abstand
        double MinDistSRID0 = 9.9999999E+7;
        int MindLtgId = 0;
        foreach (KeyValuePair<int, CVersorgungsleitungInfo> K in VrtgInfoMap)
        {
          int LtgId = K.Key;
          // Every ENum from the SQL result is present in GfLtgMap, because the query was limited
          // to its keys.
          double DistSRID0 = GfLtgMap[LtgId].Distance(m_AnschlussInfo.TrassenInfo.GeoTrasse);

          // The comparison is strict, so when distances tie the line enumerated first stays
          // chosen.
          if (DistSRID0 < MinDistSRID0)
          {
            MinDistSRID0 = DistSRID0;
            MindLtgId = LtgId;
          }
        }

        // 0 stands for no line chosen, so a line whose ENum is 0 is never stored.
        if( MindLtgId != 0)
        {
          CVersorgungsleitungInfo VLtgInfo = VrtgInfoMap[MindLtgId];

          VLtgInfo.Vorhanden = true;
          VLtgInfo.AbstandZuTrasse = MinDistSRID0;
          // Stored under the trade string as given, so passing the same trade twice overwrites the
          // earlier entry.
          this.m_AnschlussInfo.TrassenInfo.VersorgungsleitungInfoMap[GewerkEin] = VLtgInfo;
        }

      }

      return true;
    }

    /// <summary>
    /// Releases the SQLite and SDF resources held for the lifetime of the instance, since Ausführen
    /// keeps them open between calls.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    private bool _disposed;

    protected virtual void Dispose(bool disposing)
    {
      // The flag makes a second Dispose call do nothing.
      if (!_disposed)
      {
        if (disposing)
        {
          // Disposes the address and parcel database and closes every cached SDF connection,
          // including m_SDFALK.
          if (m_cvUdvDb3 != null)
            m_cvUdvDb3.Dispose();

          foreach (var item in m_SDFOffenMap)
          {
            item.Value.Close();
          }

        }
        _disposed = true;
      }
    }

  }
}
