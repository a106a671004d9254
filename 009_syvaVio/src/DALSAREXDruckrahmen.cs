using System;
using System.Collections.Generic;
using SYVELIO;

namespace syvaVio
{
    /// <summary>Liest Blattrahmen und Druckrahmen aus der METRIKagis DALSAREX Blattrahmen Datenbank (EinDALSAREXBlattrahmenMdbPfad)<br />
    /// und rechnet sie in Weltkoordinaten um.</summary>
    public class DALSAREXDruckrahmen : IDisposable
    {
        /// <summary>Name des Blattrahmens in der Datenbank</summary>
        public string EinBlattrahmenName { get; set; }

        /// <summary>Sachbearbeiter</summary>
        public string EinSachbearbeiter { get; set; }

        /// <summary>Zugriffspfad auf die METRIKagis DALSAREX Blattrahmen Datenbank</summary>
        public string EinDALSAREXBlattrahmenMdbPfad { get; set; }


        /// <summary>Wenn die Koordinaten des Druckausschnitts in Weltkoordinaten vorgegeben werden, hier ist der Mittelpunkt des Auschnitts</summary>
        public Punkt EinKooMitte { get; set; }

        /// <summary>Wenn der Masstab des Druckausschnitts in Weltkoordinaten vorgegeben wird </summary>
        public double EinMasstab { get; set; }

        /// <summary>Wenn die Koordinaten des Druckausschnitts in Weltkoordinaten vorgegeben werden,<br />
        /// hier ist der linke untere Punkt des Auschnitts</summary>
        public Punkt EinPunktLinksUnten { get; set; }

        /// <summary>Wenn die Koordinaten des Druckausschnitts in Weltkoordinaten vorgegeben werden,<br>
        /// hier ist der rechte obere Punkt des Auschnitts</summary>
        public Punkt EinPunktRechtsOben { get; set; }

        /// <summary>Fehlercode</summary>
        public string AusStatus { get; set; }

        private DB m_DbGrafik = new DB();

        bool fgIstInit;

        private bool Init()
        {
            // The status is reset on every call, even when the connection is already set up.
            AusStatus = "ok";

            m_DbGrafik.FehlerMeldungAusgeben = false;

            if (fgIstInit)
            {
                return true;
            }

            string sProviderName;
            OleDbDienste.GibJetOleDbProvider(out sProviderName);

            string sVerbindungsString =
               $"{sProviderName};Data Source={this.EinDALSAREXBlattrahmenMdbPfad};Persist Security Info=False";

            if (!m_DbGrafik.Verbinden(sVerbindungsString))
            {
                AusStatus = m_DbGrafik.AusStatus;
                return false;
            }

            return true;
        }

        private void Schliessen()
        {
            try
            {
                if (m_DbGrafik != null)
                {
                    m_DbGrafik.Dispose();
                }

                System.GC.Collect();
            }
            catch (Exception) { }

        }


        public void Dispose()
        {
            Schliessen();
        }

        ~DALSAREXDruckrahmen()
        {
            this.Dispose();
        }

        /// <summary>Gibt Blattrahmeninformationen über den gsammten Druckrahmen aus;<br />
        /// Blattbreite und -Höhe in mm, Mittelpunkt des gesammten Druckrahmens in Weltkoordinaten<br />
        /// sowie dessen Wkt (Well know Text) Gemetrie (Polygon mit ggf. verschiedenen Umringen bzw. Inseln).<br /><br />
        /// Entweder es wird der Mittelpunkt der Kartenausdrucksfensters sowie der Masstab vorgegeben<br />
        /// oder der linke untere und rechte obere Punkt des Ausschnitts.<br />
        /// Die jeweils fehlenden Parameter werden errechnet und ausgegeben.</summary>
        /// <param name="BlattrahmenInfoAus">Info-Daten des Blattrahmens <see cref="DruckrahmenInfo"/></param>
        /// <returns>true wenn alles ok ist.</returns>
        public bool BlattRahmenInfoAusgeben(out DruckrahmenInfo BlattrahmenInfoAus)
        {
            BlattrahmenInfoAus = new DruckrahmenInfo();
            if (!Init())
            {
                return false;
            }
            // Copies the input scale first; extent mode overwrites it with the derived one.
            BlattrahmenInfoAus.Masstab = this.EinMasstab;

            // Doubles single quotes so the name stays one SQL string literal.
            string sBlattrahmenNameSql = this.EinBlattrahmenName?.Replace("'", "''");

            // hole die Geometriedaten des Rahmens, als Punktlieste abgelegt
            string sSQL = string.Format((@"
SELECT
 T_Punkte.Rechts,
 T_Punkte.Hoch, 
 T_Punkte.LfdNr

FROM
 ((T_Ebenen
   INNER JOIN T_Elemente
    ON T_Ebenen.Id = T_Elemente.Id_Ebene
  )
  INNER JOIN T_Polygon
   ON T_Elemente.ENum = T_Polygon.ENum)
   
  INNER JOIN T_Punkte 
   ON T_Elemente.ENum = T_Punkte.ENum

   
WHERE
 T_Ebenen.Name = '{0}'
 AND T_Elemente.Layer = 'Ansichtsfenster'
 
 ORDER BY
  T_Punkte.LfdNr
"), sBlattrahmenNameSql);

            if (!m_DbGrafik.SQLAbfrage(sSQL))
            {
                AusStatus = m_DbGrafik.AusStatus;
                return false;
            }

            {
                var rData = m_DbGrafik.Reader;

                Umring umrBlattrahmen = new Umring();

                // Every row, in LfdNr order, goes into one outer ring.
                while (rData.Read())
                {
                    double dRechts = Convert.ToDouble(rData["Rechts"]);
                    double dHoch = Convert.ToDouble(rData["Hoch"]);

                    umrBlattrahmen.HinZu(new Punkt(dRechts, dHoch));
                }
                // The reader is closed before the second query runs through the same DB object.
                rData.Close();

                var pMinMaxBlatt = umrBlattrahmen.MinMax();
                // Sheet size is the bounding box of the outer ring. The top-left corner is (min x,
                // max y).
                BlattrahmenInfoAus.Blattbreite_in_mm = pMinMaxBlatt.PunktRechtsOben.x - pMinMaxBlatt.PunktLinksUnten.x;
                BlattrahmenInfoAus.Blatthöhe_in_mm = pMinMaxBlatt.PunktRechtsOben.y - pMinMaxBlatt.PunktLinksUnten.y;
                BlattrahmenInfoAus.PAussenObenLinksBlatt = new Punkt(pMinMaxBlatt.PunktLinksUnten.x, pMinMaxBlatt.PunktRechtsOben.y);


                // Hole den Kartenausdruck Rahmen
                sSQL = string.Format((@"
SELECT
 p.UmringNr,
 p.LfdNr,
 p.Rechts,
 p.Hoch 


FROM
 ((T_Ebenen
   INNER JOIN T_Elemente
    ON T_Ebenen.Id = T_Elemente.Id_Ebene
  )
  INNER JOIN T_Polygon
   ON T_Elemente.ENum = T_Polygon.ENum)
   
  INNER JOIN T_Punkte_Innenliegende_Flaechen p 
   ON T_Elemente.ENum = p.ENum

   
WHERE
 T_Ebenen.Name = '{0}'
 AND T_Elemente.Layer = 'Ansichtsfenster'
 
 ORDER BY
  p.UmringNr,
  p.LfdNr
"), sBlattrahmenNameSql);

                if (!m_DbGrafik.SQLAbfrage(sSQL))
                {
                    AusStatus = m_DbGrafik.AusStatus;
                    return false;
                }

                rData = m_DbGrafik.Reader;

                List<DALSAREXDruckrahmen.Umring> colUmring = new List<DALSAREXDruckrahmen.Umring>();
                DALSAREXDruckrahmen.Umring umrEinUmring = new Umring();

                int iUmringNrAlt = -1;
                while (rData.Read())
                {
                    int iUmringNr = Convert.ToInt32(rData["UmringNr"]);
                    double dRechts = Convert.ToDouble(rData["Rechts"]);
                    double dHoch = Convert.ToDouble(rData["Hoch"]);

                    // Starts a new ring only when UmringNr changes. This relies on the ORDER BY
                    // UmringNr, LfdNr in the query. The start value -1 together with the
                    // empty-ring check keeps an empty first ring out of the list.
                    if ((iUmringNr != iUmringNrAlt) && (umrEinUmring.Count() > 0))
                    {
                        colUmring.Add(umrEinUmring);
                        umrEinUmring = new DALSAREXDruckrahmen.Umring();
                    }

                    umrEinUmring.HinZu(new Punkt(dRechts, dHoch));

                    iUmringNrAlt = iUmringNr;
                }
                rData.Close();
                // The last ring is never closed inside the loop, so it is added here.
                if (umrEinUmring.Count() > 0)
                {
                    colUmring.Add(umrEinUmring);
                }


                PunktMinMax pMinMax;
                Punkt Mitte = new Punkt();
                if (colUmring.Count > 0)
                {
                    int iMaxInd = -1;
                    // Starting below zero means even a zero-area ring can be chosen. The strict
                    // comparison keeps the first ring when areas tie.
                    double dMaxFl = -1;
                    for (int ind = 0; ind < colUmring.Count; ind++)
                    {
                        DALSAREXDruckrahmen.Umring umrDruckrahmen = colUmring[ind];
                        if (umrDruckrahmen.FlächenInhalt() > dMaxFl)
                        {
                            dMaxFl = umrDruckrahmen.FlächenInhalt();
                            iMaxInd = ind;
                        }
                    }

                    pMinMax = colUmring[iMaxInd].MinMax();
                    // Centre of the bounding box of the largest window, not its centroid.
                    Mitte = new Punkt((pMinMax.PunktRechtsOben.x + pMinMax.PunktLinksUnten.x) / 2, (pMinMax.PunktRechtsOben.y + pMinMax.PunktLinksUnten.y) / 2);
                }
                else
                {
                    // kein Druckrahmen in der Datenbank gefunden, ersatzweise (ungünstig) Blattrahmen
                    pMinMax = umrBlattrahmen.MinMax();
                    Mitte = new Punkt((pMinMax.PunktRechtsOben.x + pMinMax.PunktLinksUnten.x) / 2, (pMinMax.PunktRechtsOben.y + pMinMax.PunktLinksUnten.y) / 2);
                }

                Punkt POL = BlattrahmenInfoAus.PAussenObenLinksBlatt;
                // Sheet y grows downward from the top-left corner, so the y difference is negated.
                // For example, with Mitte (150, 100) and POL (0, 200) the result is (150, 100).
                BlattrahmenInfoAus.DruckfensterMittelpunktBlatt = new Punkt(Mitte.x - POL.x, (Mitte.y - POL.y) * -1);
                // In extent mode this value is replaced just below.
                BlattrahmenInfoAus.DruckfensterMittelpunktWelt = this.EinKooMitte;
                // A scale of 0 selects extent mode, and then EinPunktLinksUnten and
                // EinPunktRechtsOben must be set. Any other value selects centre-and-scale mode,
                // which uses EinKooMitte as given.
                if (this.EinMasstab == 0.0)
                {
                    // es wird der Masstab errechnet aus linkem unteren und rechten oberen Punkt
                    BlattrahmenInfoAus.DruckfensterMittelpunktWelt = new Punkt((this.EinPunktLinksUnten.x + this.EinPunktRechtsOben.x) / 2.0, (this.EinPunktLinksUnten.y + this.EinPunktRechtsOben.y) / 2.0);
                    // Writes the derived centre back into the input so the ring conversion below
                    // uses it. Because EinMasstab is also overwritten, a repeated call runs in
                    // centre-and-scale mode.
                    this.EinKooMitte = BlattrahmenInfoAus.DruckfensterMittelpunktWelt;

                    // min max benutzen, da bei Schrägem Druckrahmen die Mittelpunkte von Blatt- und Druckrahmen ggf abweichen
                    double dBreitePapier = pMinMax.PunktRechtsOben.x;
                    double dBreitePapierU = pMinMax.PunktLinksUnten.x;
                    double dHoehePapier = pMinMax.PunktRechtsOben.y;
                    double dHoehePapierU = pMinMax.PunktLinksUnten.y;
                    double dBreiteWelt = this.EinPunktRechtsOben.x - this.EinPunktLinksUnten.x;
                    double dHoeheWelt = this.EinPunktRechtsOben.y - this.EinPunktLinksUnten.y;

                    // Gives world units per sheet unit. For example, a 500 wide extent on a 250 mm
                    // window gives 2, stored as scale 2000. A zero-width window divides by zero.
                    double Faktorx = dBreiteWelt / (dBreitePapier - dBreitePapierU);
                    double Faktory = dHoeheWelt / (dHoehePapier - dHoehePapierU);

                    // der größere Faktor ist bestimmend, damit der ganze Ausschnitt dargestellt wird
                    if (Faktorx > Faktory)
                    {
                        BlattrahmenInfoAus.Masstab = Faktorx * 1000;
                    }
                    else
                    {
                        BlattrahmenInfoAus.Masstab = Faktory * 1000;
                    }

                    this.EinMasstab = BlattrahmenInfoAus.Masstab;
                }

                NetTopologySuite.Geometries.GeometryFactory instance = NetTopologySuite.NtsGeometryServices.Instance.CreateGeometryFactory();

                // All rings use the same sheet centre, world centre and scale, so the windows stay
                // in place inside the sheet frame.
                NetTopologySuite.Geometries.LinearRing lr = umrBlattrahmen.LinearRingInWeltKoo(Mitte, this.EinKooMitte, this.EinMasstab);

                List<NetTopologySuite.Geometries.LinearRing> lrInseln = new List<NetTopologySuite.Geometries.LinearRing>();
                foreach (var umringEin in colUmring)
                {
                    lrInseln.Add(umringEin.LinearRingInWeltKoo(Mitte, this.EinKooMitte, this.EinMasstab));
                }

                // The sheet frame is the shell and every print window becomes a hole, not only the
                // largest one.
                NetTopologySuite.Geometries.Polygon polygon = instance.CreatePolygon(lr, lrInseln.ToArray());

                BlattrahmenInfoAus.BlattrahmenWkt = polygon.AsText();

            }
            return true;
        }

        /// <summary>
        /// Ordered point list in sheet coordinates, filled in the order the rows arrive.
        /// </summary>
        public class Umring
        {
            List<Punkt> m_PktListe;

            public Umring()
            {
                m_PktListe = new List<Punkt>();
            }


            public void HinZu(Punkt PktEin)
            {
                m_PktListe.Add(PktEin);
            }

            public int Count()
            {
                return m_PktListe.Count;
            }

            /// <summary>
            /// Axis-aligned bounding box of all points in the ring.
            /// </summary>
            public PunktMinMax MinMax()
            {
                PunktMinMax MinMax = new PunktMinMax();
                foreach (Punkt Pkt in this.m_PktListe)
                {
                    MinMax.NeuerPunkt(Pkt);
                }
                return MinMax;
            }

            /// <summary>Rechnet die Blattkoordinaten in Weltkoordinaten um</summary>
            public NetTopologySuite.Geometries.LinearRing LinearRingInWeltKoo(Punkt PMitteBlattEin, Punkt PMitteWeltEin, double MasstabEin)
            {
                NetTopologySuite.Geometries.GeometryFactory instance = NetTopologySuite.NtsGeometryServices.Instance.CreateGeometryFactory();

                // Angle 0 makes this a pure scaling with no rotation. Dividing by 1000 undoes the
                // factor 1000 applied when the scale is derived.
                Komplex Faktor = Komplex.Polar(MasstabEin / 1000.0, 0.0);
                Komplex PB = new Komplex(PMitteBlattEin.x, PMitteBlattEin.y);
                Komplex PW = new Komplex(PMitteWeltEin.x, PMitteWeltEin.y);

                List<NetTopologySuite.Geometries.Coordinate> coords = new List<NetTopologySuite.Geometries.Coordinate>();
                foreach (var item in this.m_PktListe)
                {
                    Punkt pEin = item;
                    Komplex z = new Komplex(pEin.x, pEin.y);
                    // Shifts each point relative to the sheet window centre, scales it, then moves
                    // it onto the world centre. At scale 2000, a point 10 mm right of Mitte lands
                    // 20 units right of EinKooMitte.
                    Komplex z1 = ((z - PB) * Faktor) + PW;
                    coords.Add(new NetTopologySuite.Geometries.Coordinate(z1.Real, z1.Imag));
                }
                NetTopologySuite.Geometries.LinearRing lr = instance.CreateLinearRing(coords.ToArray());

                return lr;
            }

            public double FlächenInhalt()
            {
                // NetTopologySuite rejects a point list that is not closed, so every stored ring
                // must repeat its first point at the end.
                NetTopologySuite.Geometries.GeometryFactory instance = NetTopologySuite.NtsGeometryServices.Instance.CreateGeometryFactory();
                List<NetTopologySuite.Geometries.Coordinate> coords = new List<NetTopologySuite.Geometries.Coordinate>();
                foreach (var item in this.m_PktListe)
                {
                    coords.Add(new NetTopologySuite.Geometries.Coordinate(item.x, item.y));
                }
                NetTopologySuite.Geometries.LinearRing ring = instance.CreateLinearRing(coords.ToArray());

                NetTopologySuite.Geometries.Polygon polygon = instance.CreatePolygon(ring);

                return polygon.Area;
            }
        }

        // Informationen des definierten Blattrahmens                                                                                                                   <br />
        //  BlattrahmenWkt               = Blattrahmen Geometrie in Weltkoordinaten mit den Druckrahmen als Inseln (Wkt)                                                <br />
        //  PAussenObenLinksBlatt        = linker oberer Punkt des Blattrahmens                                                                                         <br />
        //  DruckfensterMittelpunktBlatt = Druckrahmen Mittelpunktkoordinaten (Blatt ) - 0,0  ist der linke obere Punkt des Blattrahmens                                <br />
        //  DruckfensterMittelpunktWelt  = Druckrahmen Mittelpunktkoordinaten (Welt  ) - 0,0  ist bei DHDN der Gauß-K.nullmeridian / Äquator                 <br />
        //  Blattbreite_in_mm            = Blattrahmen Ausdehnung Breite in mm für Blattdruck                                                                           <br />
        //  Blatthöhe_in_mm              = Blattrahmen Ausdehnung Hoch in mm für Blattdruck                                                                             <br />
        //  Masstab                      = Masstab des Blattausdrucks                                                                                                   <br />
        //
        public class DruckrahmenInfo
        {
            public string BlattrahmenWkt;
            public Punkt PAussenObenLinksBlatt;
            public Punkt DruckfensterMittelpunktBlatt;
            public Punkt DruckfensterMittelpunktWelt;
            public double Blattbreite_in_mm;
            public double Blatthöhe_in_mm;
            public double Masstab;
        }


    }
}
