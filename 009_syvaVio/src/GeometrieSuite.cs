using System;
using System.Collections.Generic;
using NetTopologySuite.IO;

#pragma warning disable

namespace syvaVio
{
   /// <summary>
   /// Holds no state, and Dispose does nothing. Every method returns true; unreadable WKT surfaces
   /// as an exception from WKTReader, not as false.
   /// </summary>
   public class GeometrieSuite:IDisposable
      {
      
      public bool PufferBerechnen(string WKTEin, double PufferGröße, out string WKTAus)
         {
         // The distance is in the units of the coordinates; a negative distance shrinks polygons.
         NetTopologySuite.Geometries.Geometry GeoKlasse = new WKTReader().Read(WKTEin).Buffer(PufferGröße);

         //  Nun noch rückkonvertieren ins WKT:
         WKTWriter Writer = new WKTWriter();
         WKTAus = Writer.Write(GeoKlasse);

         return true;
         }

      //  Hier führen wir mehrere Geometrien zusammen und ermitteln den Puffer darum herum.
      public bool PufferBerechnen(List<string> WKTFeldEin, double PufferGröße, out string WKTAus)
         {
         WKTReader Reader = new WKTReader();
         NetTopologySuite.Geometries.Geometry GeoKlasse = null;

         // The list must not be empty, or GeoKlasse stays null and Buffer throws.
         for (int Ind = 0; Ind < WKTFeldEin.Count; Ind++)
            {
            if (Ind == 0)
               {
               GeoKlasse = Reader.Read(WKTFeldEin[0]);
               }
            else
               {
               NetTopologySuite.Geometries.Geometry Temp = Reader.Read(WKTFeldEin[Ind]);
               // Geometries are merged one by one in list order before buffering once.
               GeoKlasse = GeoKlasse.Union(Temp);
               }
            }
         NetTopologySuite.Geometries.Geometry GeoKlasseVergr = GeoKlasse.Buffer(PufferGröße);

         //  Nun noch rückkonvertieren ins WKT:
         WKTWriter Writer = new WKTWriter();
         WKTAus = Writer.Write(GeoKlasseVergr);

         return true;
         }

      //  Hier verschneiden wir zwei Geometrien und ermitteln Fläche bzw. Länge der Schnittmenge.
      public bool GeometrienVerschneiden(string WKTGeo1, string WKTGeo2, out string WKTAus, out double VerschneideWertAus)
         {
         WKTReader Reader = new WKTReader();

         NetTopologySuite.Geometries.Geometry GeoKlasse1 = Reader.Read(WKTGeo1);
         NetTopologySuite.Geometries.Geometry GeoKlasse2 = Reader.Read(WKTGeo2);

         NetTopologySuite.Geometries.Geometry GeoKlasseAus = GeoKlasse1.Intersection(GeoKlasse2);

         //  Sind das Punkte bzw. Linien?
         if (System.Text.RegularExpressions.Regex.IsMatch(GeoKlasseAus.GeometryType, "Polygon", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
            //  Dann ist der Verschneide-Wert die Fläche:
            VerschneideWertAus = GeoKlasseAus.Area;
            }
         else
            {
            //  Ansonsten ist der Verschneide-Wert die Länge:
            VerschneideWertAus = GeoKlasseAus.Length;
            }

         //  Nun noch rückkonvertieren ins WKT:
         WKTWriter Writer = new WKTWriter();
         WKTAus = Writer.Write(GeoKlasseAus);

         return true;
         }

      //  Ermittelt den Zentroid einer Geometrie in WKT.
      public bool ZentroidErmitteln(string WKTGeoEin, out SYVELIO.Punkt PZentroidAus)
         {
         PZentroidAus = new SYVELIO.Punkt();

         WKTReader WKTReader = new WKTReader();
         NetTopologySuite.Geometries.Geometry GeoKlasse = WKTReader.Read(WKTGeoEin);
         // For a concave polygon the centroid can lie outside it.
         NetTopologySuite.Geometries.Coordinate CentPkt = NetTopologySuite.Algorithm.Centroid.GetCentroid(GeoKlasse);

         PZentroidAus = new SYVELIO.Punkt(CentPkt.X, CentPkt.Y);

         return true;
         }

      #region IDisposable Members

      public void Dispose()
         {
         }

      #endregion

      ~GeometrieSuite()
         {
         Dispose();
         }
      }
   }
