/*
 * For one telecom cable, finds the point at a given distance along it and writes the cut-up line
 * and marker symbols into a newly created SDF result file. Ausfuehren validates the cable number
 * and opens SQLite through Init. It fetches a stored segment query through GibPara and, for every
 * segment ENum it returns, reads the polyline from EinSDFLesen through LtgPunkteNachENum. The
 * segments are then chained into one polyline by matching endpoints. The distance is taken as a
 * percentage of that line's length or as an absolute value. The result file gets four polylines
 * and six symbols, half for each running direction, cut with LtgInfo.KleinPunkt.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Diagnostics;

using SYVELIO;
using System.Collections;
using System.Text.RegularExpressions;
using OSGeo.FDO.Geometry;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Commands;
using OSGeo.FDO.ClientServices;

namespace syvaVio.TK_StörstellenSuchen
{
  public class Berechnung : IDisposable
  {
    /// <summary>
    /// Opened by Init on each Ausfuehren call and released in Schliessen.
    /// </summary>
    private DBSQLite m_DBSQLite = new DBSQLite();

    /// <summary>
    /// Used both for reading segment geometry and for creating and writing the result file.
    /// </summary>
    private SYVELIO.FdoDienste.FdoDienste.FdoProvider m_FdoProvider;
    private Stopwatch m_StoppUhr = new Stopwatch();

    #region Konstruktor, Destruktor, Str1, Str2

    /// <summary>
    /// Standard-Konstruktor
    /// </summary>
    public Berechnung(SYVELIO.FdoDienste.FdoDienste.FdoProvider FdoProviderEin = default(SYVELIO.FdoDienste.FdoDienste.FdoProvider))
    {
      EinTimeOut = 0;
      AusStatus = "ok";
      m_FdoProvider = FdoProviderEin;
      // AusFenster is created only here and receives every point of the joined line, so repeated
      // Ausfuehren calls on one instance feed the same object.
      AusFenster = new PunktMinMax();
    }

    /// <summary>
    /// Verbindungen zu den Datenbanken (im speziellen wird hier das SQLite verwaltet)
    /// </summary>
    /// <returns>Erfolgsmeldung</returns>
    private bool Init()
    {
      string BereitstellungConnectionStr = string.Format("Data Source={0};FailIfMissing=true;Read Only=True", EinSQLitePfad);
      m_DBSQLite.FehlerMeldungAusgeben = false;
      if(!m_DBSQLite.Verbinden(BereitstellungConnectionStr))
      {
        AusStatus = m_DBSQLite.AusStatus;
        return false;
      }
      return true;
    }

    private bool GibPara(string ParaNameEin, out string ParaWertAus)
    {
      ParaWertAus = "";
      string Sql = string.Format("SELECT \n Wert \nFROM \n [_UDV:T_Allgemeine_Parameter] \nWHERE \n Name = '{0}'", ParaNameEin);
      if(!m_DBSQLite.SQLAbfrage(Sql))
      {
        AusStatus = m_DBSQLite.AusStatus;
        return false;
      }
      if(m_DBSQLite.Reader.Read())
      {
        ParaWertAus = m_DBSQLite.Reader[0].ToString();
        m_DBSQLite.Reader.Close();
      }
      else
      {
        AusStatus = string.Format("kann Paramter '{0}' nicht in [_UDV:T_Allgemeine_Parameter] finden", ParaNameEin);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Converts the points into an ArrayList of Punkt with the same X and Y, the form
    /// SchreibePolylinie is given.
    /// </summary>
    private ArrayList PunktFeldAlsArrayList(List<Komplex> PFeldEin)
    {
      ArrayList PAus = new ArrayList();
      foreach(Komplex P in PFeldEin)
      {
        PAus.Add(new Punkt(P.X, P.Y));
      }
      return PAus;
    }

    /// <summary>
    /// Ermittelt aus den angegebenen Datenbanken die Polylinie einer Leitung
    /// </summary>
    /// <param name="LtgENumEin">E-Nummer der gesuchten Leitung.</param>
    /// <param name="PFeldAus">Punkte der gefundenen Polylinie.</param>
    /// <returns>Erfolg der Abfrage (wahr/falsch?)</returns>
    private bool LtgPunkteNachENum(string LtgENumEin, out List<SYVELIO.Komplex> PFeldAus)
    {
      PFeldAus = new List<SYVELIO.Komplex>();
      try
      {
        // Each call opens its own FDO connection to EinSDFLesen, so one connection is opened and
        // closed per segment.
        OSGeo.FDO.IConnectionManager ConnectionManager = FeatureAccessManager.GetConnectionManager();
        SYVELIO.FdoDienste.FdoDienste FdoDst = new SYVELIO.FdoDienste.FdoDienste(m_FdoProvider);
        IConnection connection = ConnectionManager.CreateConnection(FdoDst.GibProviderName());
        connection.ConnectionString = string.Format("File={0};ReadOnly=TRUE", EinSDFLesen);
        connection.Open();
        FgfGeometryFactory geometryFactory = new FgfGeometryFactory();
        OSGeo.FDO.Commands.Feature.ISelect select = (OSGeo.FDO.Commands.Feature.ISelect)connection.CreateCommand(OSGeo.FDO.Commands.CommandType.CommandType_Select);
        // Searches the feature class named Polylinie in the provider's schema for the feature with
        // this ENum.
        select.SetFeatureClassName(string.Format("{0}:{1}", FdoDst.GibSchemaName(), "Polylinie"));
        select.SetFilter(string.Format("ENum = '{0}'", LtgENumEin));
        OSGeo.FDO.Commands.Feature.IFeatureReader Reader = select.Execute();
        // Only the first matching feature is read. If none is found, the list stays empty but the
        // method still returns true, and Ausfuehren treats the empty list as an error.
        if(Reader != null && Reader.ReadNext())
        {
          byte[] GeomBlob = Reader.GetGeometry("Geometrie");
          // A geometry that is not a line string fails this cast, and the catch turns that into
          // false with message and stack trace.
          ILineString geom = (ILineString)geometryFactory.CreateGeometryFromFgf(GeomBlob);
          foreach(OSGeo.FDO.Geometry.IDirectPosition pos in geom.Positions)
          {
            Komplex P = new Komplex(pos.X, pos.Y);
            PFeldAus.Add(P);
          }
        }
        if(Reader != null)
        {
          Reader.Close();
          Reader.Dispose();
        }
        connection.Close();
      }
      catch(Exception e)
      {
        AusStatus = e.Message + "\n" + e.StackTrace;
        return false;
      }
      return true;
    }

    /// <summary>
    /// aufräumen und schließen
    /// </summary>
    private void Schliessen()
    {
      try
      {
        if(m_DBSQLite != null) m_DBSQLite.Dispose();
      }
      catch(Exception)
      {
      }
    }
    /// <summary>
    /// Dispose - ruft schliessen auf. Entspricht dem breits bekannten Sachverhalt.
    /// </summary>
    public void Dispose()
    {
      Schliessen();
    }
    /// <summary>
    /// Destruktor - schicht Dispose.
    /// </summary>
    ~Berechnung()
    {
      Dispose();
    }

    #endregion

    //===============================================================

    #region Eingangsvariable
    public string EinKabelNummer { get; set; }
    public double EinWert { get; set; }
    public WertTyp EinWertTyp { get; set; }
    public enum WertTyp { Prozent, Entfernung }

    public int EinTimeOut { get; set; }
    /// <summary>Parameter im SQLite wo die Instanz arbeiten soll - im Konstruktor noch nicht bekannt</summary>
    public string EinSQLitePfad { get; set; }
    /// <summary>Dateipfad der Leitungsdatenbank (SDF) für den Lese-Zugriff.</summary>
    public string EinSDFLesen { get; set; }
    /// <summary>Dateipfad der Ergebnis-Datenbank (SDF), die neu erzeugt wird.</summary>
    public string EinSDFErgebnis { get; set; }
    /// <summary>interner Status für Rückmeldung von Fehlern</summary>
    public string AusStatus { get; set; }

    #endregion

    #region Ausgangsvariable
    /// <summary>das gefundene Fenster (Windows-Begriff) zum Datenbestand wird mit übergeben.</summary>
    public PunktMinMax AusFenster { get; set; }
    #endregion

    public bool Ausfuehren(string KabelNummerEin, double WertEin, WertTyp WertTypEin)
    {
      string Sql = "";

      //Wird die kabelnummmer richtig eingegeben?
      if(!Regex.IsMatch(KabelNummerEin, @"^\d{1,4}(\.\d){0,1}$", RegexOptions.IgnoreCase))
      {
        AusStatus = "Schreibweise der Kabelnummer falsch!";
        return false;
      }

      //Connection-Strings aufbauen
      if(!Init()) return false;
      if(!GibPara("Störstellensuche > Fernmelde > Leitungssegmente", out Sql)) return false;
      // The stored query contains the placeholder ^KabelNummer, and every occurrence is replaced
      // textually by the validated number.
      if(!m_DBSQLite.SQLAbfrage(Sql.Replace("^KabelNummer", KabelNummerEin)))
      {
        AusStatus = m_DBSQLite.AusStatus;
        return false;
      }

      //Segemente einlesen
      List<LtgInfo> LtgListe = new List<LtgInfo>();
      while(m_DBSQLite.Reader.Read())
      {
        LtgInfo NeuerLtg = new LtgInfo();
        NeuerLtg.ENum = m_DBSQLite.Reader[0].ToString();
        bool GeomOk = LtgPunkteNachENum(NeuerLtg.ENum, out NeuerLtg.PFeld);
        // When reading the geometry failed, LtgPunkteNachENum has already set AusStatus, so only
        // the empty-geometry case writes its own message here.
        if(!GeomOk || NeuerLtg.PFeld.Count == 0)
        {
          m_DBSQLite.Reader.Close();
          if(GeomOk) AusStatus = string.Format("keine Geometrie zu Leitung '{0}' gefunden!", NeuerLtg.ENum);
          return false;
        }
        LtgListe.Add(NeuerLtg);
      }
      m_DBSQLite.Reader.Close();

      //Anzahl der Leitungssegmente pruefen
      if(LtgListe.Count == 0)
      {
        AusStatus = "keine Leitungen in Grafik gefunden!";
        return false;
      }

      //das erste Leitungssegment als Anfangspunkt setzen
      LtgInfo ErstesLtg = LtgListe[0];
      LtgListe.RemoveAt(0);

      //jetzt alle übrigen anlegen
      bool KeineAenderung = true;
      // Despite its name, KeineAenderung is true when a merge happened. Each pass merges at most
      // one segment and then restarts with the seed's new endpoints, and the loop ends after a
      // pass that merges nothing.
      while(KeineAenderung)
      {
        KeineAenderung = false;
        Komplex LtgMinPunkt = ErstesLtg.PFeld[0];
        Komplex LtgMaxPunkt = ErstesLtg.PFeld[ErstesLtg.PFeld.Count - 1];
        for(int i = 0; i < LtgListe.Count; i++)
        {
          LtgInfo Ltg = LtgListe[i];
          Komplex MinPunkt = Ltg.PFeld[0];
          Komplex MaxPunkt = Ltg.PFeld[Ltg.PFeld.Count - 1];
          // Endpoints count as equal when their distance is under 0.01. Here both lines start at
          // the shared point: seed A→B and segment A→C become C→A→B, with the segment reversed and
          // the duplicate A dropped.
          if(Komplex.Abs(LtgMinPunkt - MinPunkt) < 0.01)
          {
            Ltg.PFeld.Reverse();
            ErstesLtg.PFeld.RemoveAt(0);
            Ltg.PFeld.AddRange(ErstesLtg.PFeld);
            ErstesLtg.PFeld.Clear();
            ErstesLtg.PFeld.AddRange(Ltg.PFeld);
            LtgListe.RemoveAt(i);
            KeineAenderung = true;
            break;
          }
          else
            if(Komplex.Abs(LtgMinPunkt - MaxPunkt) < 0.01)
            {
              ErstesLtg.PFeld.RemoveAt(0);
              Ltg.PFeld.AddRange(ErstesLtg.PFeld);
              ErstesLtg.PFeld.Clear();
              ErstesLtg.PFeld.AddRange(Ltg.PFeld);
              LtgListe.RemoveAt(i);
              KeineAenderung = true;
              break;
            }
            else
              if(Komplex.Abs(LtgMaxPunkt - MinPunkt) < 0.01)
              {
                Ltg.PFeld.RemoveAt(0);
                ErstesLtg.PFeld.AddRange(Ltg.PFeld);
                LtgListe.RemoveAt(i);
                KeineAenderung = true;
                break;
              }
              else
                if(Komplex.Abs(LtgMaxPunkt - MaxPunkt) < 0.01)
                {
                  Ltg.PFeld.Reverse();
                  Ltg.PFeld.RemoveAt(0);
                  ErstesLtg.PFeld.AddRange(Ltg.PFeld);
                  LtgListe.RemoveAt(i);
                  KeineAenderung = true;
                  break;
                }
        }
      }
      // Leftover segments had no endpoint within 0.01 of the chain's ends, for example because of
      // a gap or a branch.
      if(LtgListe.Count > 0)
      {
        AusStatus = "nicht zusammenhängende Leitungssegemente";
        return false;
      }

      // WertEin is a percentage of the joined length, or with WertTyp.Entfernung the distance
      // itself. With a length of 850 and WertEin 20 in percent, WkLaenge is 170.
      double WkLaenge = (WertTypEin == WertTyp.Entfernung) ? WertEin : ErstesLtg.Laenge() * WertEin / 100.0;
      foreach(Komplex K in ErstesLtg.PFeld) AusFenster.NeuerPunkt(K);

      SYVELIO.FdoDienste.FdoDienste FdoDst = new SYVELIO.FdoDienste.FdoDienste(m_FdoProvider);
      // The result file is created, then the connection is closed and reopened on EinSDFErgebnis
      // before any feature is written.
      if(!FdoDst.SDFErzeugen(EinSDFErgebnis))
      {
        AusStatus = string.Format("kann '{0}' nicht erzeugen!", EinSDFErgebnis);
        return false;
      }
      FdoDst.VerbindungSchliessen();
      if(!FdoDst.VerbindungHerstellen(EinSDFErgebnis, false))
      {
        AusStatus = FdoDst.AusStatus;
        return false;
      }
      // One property object is reused, and Thema and Tooltip are overwritten before each write.
      SYVELIO.FdoDienste.FdoProp FdoDstEigensch = new SYVELIO.FdoDienste.FdoProp();

      List<SYVELIO.Komplex> PFeld;
      // PFeld runs from the line start to the point WkLaenge along it. With length 850 and
      // WkLaenge 170, P2 below runs 680 back from the end, so both end at the same cut point. The
      // return value is ignored; if WkLaenge exceeds the length, the whole line comes back.
      ErstesLtg.KleinPunkt(WkLaenge, false, out PFeld);
      FdoDstEigensch.Thema = "InLaufrichtung_Störstelle_Leitung";
      // The doubled backslash puts a literal backslash-n into the tooltip text, not a line break.
      FdoDstEigensch.Tooltip = string.Format("Fernmelde-Störstellensuche\\nKabel: {0}\\nLänge: {1:0.0}\\nProzent: {2}", KabelNummerEin, ErstesLtg.Laenge(), WertEin);
      if(!FdoDst.SchreibePolylinie("Polylinie", PunktFeldAlsArrayList(PFeld), FdoDstEigensch))
      {
        AusStatus = FdoDst.AusStatus;
        return false;
      }
      List<SYVELIO.Komplex> P2;
      ErstesLtg.KleinPunkt(ErstesLtg.Laenge() - WkLaenge, true, out P2);
      FdoDstEigensch.Thema = "InLaufrichtung_Rest_Leitung";
      FdoDstEigensch.Tooltip = string.Format("Fernmelde-Kabel: {0}", KabelNummerEin);
      if(!FdoDst.SchreibePolylinie("Polylinie", PunktFeldAlsArrayList(P2), FdoDstEigensch))
      {
        AusStatus = FdoDst.AusStatus;
        return false;
      }
      FdoDstEigensch.Thema = "InLaufrichtung_Störstelle_Anfangspunkt";
      FdoDstEigensch.Tooltip = string.Format("Fernmelde-Störstellensuche\\nKabel: {0}\\nAnfangspunkt", KabelNummerEin);
      // PFeld[0] is the start of the joined line. It always exists, because the line has at least
      // one point and KleinPunkt always adds the first one.
      Komplex PktFeldP = PFeld[0];
      if(!FdoDst.SchreibeText("Symbol", new SYVELIO.Punkt(PktFeldP.X, PktFeldP.Y), FdoDstEigensch))
      {
        AusStatus = FdoDst.AusStatus;
        return false;
      }
      FdoDstEigensch.Thema = "InLaufrichtung_Störstelle_Endpunkt";
      FdoDstEigensch.Tooltip = string.Format("Fernmelde-Störstellensuche\\nKabel: {0}\\nEndpunkt", KabelNummerEin);
      // P2 was cut from the reversed line, so P2[0] is the end of the joined line.
      PktFeldP = P2[0];
      if(!FdoDst.SchreibeText("Symbol", new SYVELIO.Punkt(PktFeldP.X, PktFeldP.Y), FdoDstEigensch))
      {
        AusStatus = FdoDst.AusStatus;
        return false;
      }
      FdoDstEigensch.Thema = "InLaufrichtung_Störstelle_Symbol";
      FdoDstEigensch.Tooltip = string.Format("Fernmelde-Störstellensuche\\nKabel: {0}\\nLänge: {1:0.0}\\nProzent: {2}", KabelNummerEin, ErstesLtg.Laenge(), WertEin);
      // The last point of P2 is the cut point at WkLaenge from the start.
      PktFeldP = P2[P2.Count - 1];
      if(!FdoDst.SchreibeText("Symbol", new SYVELIO.Punkt(PktFeldP.X, PktFeldP.Y), FdoDstEigensch))
      {
        AusStatus = FdoDst.AusStatus;
        return false;
      }
      // The same cut measured from the line end. With length 850 and WkLaenge 170, the mirrored
      // cut point lies 680 from the start; PFeld[0] is then the line end and P2[0] the line start.
      ErstesLtg.KleinPunkt(WkLaenge, true, out PFeld);
      FdoDstEigensch.Thema = "GegenLaufrichtung_Störstelle_Leitung";
      FdoDstEigensch.Tooltip = string.Format("Fernmelde-Störstellensuche\\nKabel: {0}\\nLänge: {1:0.0}\\nProzent: {2}", KabelNummerEin, ErstesLtg.Laenge(), WertEin);
      if(!FdoDst.SchreibePolylinie("Polylinie", PunktFeldAlsArrayList(PFeld), FdoDstEigensch))
      {
        AusStatus = FdoDst.AusStatus;
        return false;
      }
      ErstesLtg.KleinPunkt(ErstesLtg.Laenge() - WkLaenge, false, out P2);
      FdoDstEigensch.Thema = "GegenLaufrichtung_Rest_Leitung";
      FdoDstEigensch.Tooltip = string.Format("Fernmelde-Kabel: {0}", KabelNummerEin);
      if(!FdoDst.SchreibePolylinie("Polylinie", PunktFeldAlsArrayList(P2), FdoDstEigensch))
      {
        AusStatus = FdoDst.AusStatus;
        return false;
      }
      FdoDstEigensch.Thema = "GegenLaufrichtung_Störstelle_Anfangspunkt";
      FdoDstEigensch.Tooltip = string.Format("Fernmelde-Störstellensuche\\nKabel: {0}\\nAnfangspunkt", KabelNummerEin);
      PktFeldP = PFeld[0];
      if(!FdoDst.SchreibeText("Symbol", new SYVELIO.Punkt(PktFeldP.X, PktFeldP.Y), FdoDstEigensch))
      {
        AusStatus = FdoDst.AusStatus;
        return false;
      }
      FdoDstEigensch.Thema = "GegenLaufrichtung_Störstelle_Endpunkt";
      FdoDstEigensch.Tooltip = string.Format("Fernmelde-Störstellensuche\\nKabel: {0}\\nEndpunkt", KabelNummerEin);
      PktFeldP = P2[0];
      if(!FdoDst.SchreibeText("Symbol", new SYVELIO.Punkt(PktFeldP.X, PktFeldP.Y), FdoDstEigensch))
      {
        AusStatus = FdoDst.AusStatus;
        return false;
      }
      FdoDstEigensch.Thema = "GegenLaufrichtung_Störstelle_Symbol";
      FdoDstEigensch.Tooltip = string.Format("Fernmelde-Störstellensuche\\nKabel: {0}\\nLänge: {1:0.0}\\nProzent: {2}", KabelNummerEin, ErstesLtg.Laenge(), WertEin);
      PktFeldP = P2[P2.Count - 1];
      if(!FdoDst.SchreibeText("Symbol", new SYVELIO.Punkt(PktFeldP.X, PktFeldP.Y), FdoDstEigensch))
      {
        AusStatus = FdoDst.AusStatus;
        return false;
      }
      FdoDst.VerbindungSchliessen();

      return true;
    }

    /// <summary>
    /// folgender Hilfsklasse bietet Funktionen zum arbeiten mit Leitungsgeometrien an
    /// </summary>
    private class LtgInfo
    {
      /// <summary>Eindeutige Identifikationsnummer der Leitung.</summary>
      public string ENum;
      /// <summary>Räumliche Repräsentierung der Leitung.</summary>
      public List<Komplex> PFeld;

      /// <summary>
      /// Berechnet die Länge der Leitung.
      /// </summary>
      /// <returns>Gibt die Länge zurück.</returns>
      public double Laenge()
      {
        // Komplex values are used as plane points here: Abs of a difference is the distance
        // between two points.
        Komplex P, PAlt = new Komplex();
        double Laenge = 0;
        // Sums the distances between consecutive points, so (0,0),(3,4),(3,10) gives 5 + 6 = 11. A
        // single point or an empty list gives 0.
        for(int i = 0; i < PFeld.Count; i++)
        {
          P = PFeld[i];
          if(i > 0) Laenge += Komplex.Abs(P - PAlt);
          PAlt = P;
        }
        return Laenge;
      }

      /// <summary>
      /// Ermittelt die Koordinaten auf der Leitung, bei der eine Gewisse Entfernung nicht überschritten wird.
      /// </summary>
      /// <param name="LenEin">Zu messende Entfernung.</param>
      /// <param name="fgUmkehrenEin">Wird die Linie umgekehrt? (wahr/falsch?)</param>
      /// <param name="PFeldAus">Gefundene Koordinaten.</param>
      /// <returns>Erfolg der Berechnung (wahr/falsch?)</returns>
      public bool KleinPunkt(double LenEin, bool fgUmkehrenEin, out List<SYVELIO.Komplex> PFeldAus)
      {
        // Works on a copy, so reversing it does not change PFeld.
        PFeldAus = new List<Komplex>();
        List<SYVELIO.Komplex> PFeldKopie = new List<Komplex>();
        PFeldKopie.AddRange(PFeld);
        if(fgUmkehrenEin) PFeldKopie.Reverse();
        Komplex PAlt = new Komplex();
        Komplex PNeu = new Komplex();
        double LenAlt = 0.0;
        double LenNeu = 0.0;
        // LenAlt is the length walked before the current piece and LenNeu the length after it.
        // Zero-length pieces are skipped for measuring, but their point is still copied to the
        // output.
        for(int i = 0; i < PFeldKopie.Count; i++)
        {
          PNeu = PFeldKopie[i];
          if(i > 0 && Komplex.Abs(PNeu - PAlt) > 0.0)
          {
            LenNeu += Komplex.Abs(PNeu - PAlt);
            if(LenEin >= LenAlt && LenEin <= LenNeu)
            {
              // Interpolates on the piece where LenEin falls. For (0,0),(3,4),(3,10) and LenEin 7,
              // the second piece covers 5 to 11, giving (3,4) + (0,6)·2/6 = (3,6), so the output
              // is (0,0),(3,4),(3,6).
              PNeu = PAlt + (PNeu - PAlt) * (LenEin - LenAlt) / Komplex.Abs(PNeu - PAlt);
              PFeldAus.Add(PNeu);
              return true;
            }
          }
          LenAlt = LenNeu;
          PAlt = PNeu;
          PFeldAus.Add(PNeu);
        }
        // LenEin was not reached (longer than the line, or negative), so the output holds every
        // point and the result is false.
        return false;
      }
    }
  }
}
