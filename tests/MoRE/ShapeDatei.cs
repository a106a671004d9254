// Schreibt eine kleine Polygon-Shapedatei (.shp, .shx, .dbf, .prj) mit den Attributen NAME und NR. Nur für die Testdaten.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Tests.MoRE
{
    /// <summary>
    /// Writes .shp, .shx, .dbf and .prj from in-memory rings for test input. Geometry records and
    /// attribute rows correspond one to one by list order, null rings included.
    /// </summary>
    public static class ShapeDatei
    {
        /// <summary>
        /// Projection text in WKT form, written unchanged as the .prj file.
        /// </summary>
        public const string Etrs89Utm32 =
            "PROJCS[\"ETRS_1989_UTM_Zone_32N\",GEOGCS[\"GCS_ETRS_1989\",DATUM[\"D_ETRS_1989\",SPHEROID[\"GRS_1980\",6378137.0,298.257222101]]," +
            "PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]],PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"False_Easting\",500000.0]," +
            "PARAMETER[\"False_Northing\",0.0],PARAMETER[\"Central_Meridian\",9.0],PARAMETER[\"Scale_Factor\",0.9996],PARAMETER[\"Latitude_Of_Origin\",0.0]," +
            "UNIT[\"Meter\",1.0]]";

        /// <summary>
        /// Reversing the BitConverter bytes turns the usual little-endian order into the big-endian
        /// ints that shapefile file and record headers use. BinaryWriter writes every other field
        /// little-endian.
        /// </summary>
        private static void BE(BinaryWriter w, int wert)
        {
            byte[] b = BitConverter.GetBytes(wert);
            Array.Reverse(b);
            w.Write(b);
        }

        /// <summary>je Polygon ein geschlossener Ring (x, y), ein Name und eine Nummer; ohne Ring (null) ein Feature ohne Geometrie</summary>
        public static void Schreiben(string basis, List<Tuple<string, int, double[][]>> polygone)
        {
            // A missing ring gives a 4-byte null shape. Otherwise the record holds the shape type,
            // bounding box, one part, point count, part start 0 and the points: 44 + 16 n bytes,
            // so a five-point square takes 124 bytes.
            var inhalte = polygone.Select(p =>
            {
                var ms = new MemoryStream();
                var w = new BinaryWriter(ms);
                double[][] ring = p.Item3;
                if (ring == null) { w.Write(0); return ms.ToArray(); }
                w.Write(5);
                w.Write(ring.Min(q => q[0])); w.Write(ring.Min(q => q[1])); w.Write(ring.Max(q => q[0])); w.Write(ring.Max(q => q[1]));
                w.Write(1);
                w.Write(ring.Length);
                w.Write(0);
                foreach (double[] q in ring) { w.Write(q[0]); w.Write(q[1]); }
                return ms.ToArray();
            }).ToList();
            // The points of all rings give the layer's bounding box; if no polygon has a ring, Min
            // throws on the empty list.
            var alle = polygone.Where(p => p.Item3 != null).SelectMany(p => p.Item3).ToList();

            // Writes the 100-byte header shared by .shp and .shx. File code, five unused ints and
            // the length in 16-bit words are big-endian. Version, shape type, XY box and zeroed Z
            // and M ranges follow.
            Action<BinaryWriter, int> kopf = (w, laengeWorte) =>
            {
                BE(w, 9994);
                for (int i = 0; i < 5; i++) BE(w, 0);
                BE(w, laengeWorte);
                w.Write(1000);
                w.Write(5);
                w.Write(alle.Min(q => q[0])); w.Write(alle.Min(q => q[1])); w.Write(alle.Max(q => q[0])); w.Write(alle.Max(q => q[1]));
                w.Write(0.0); w.Write(0.0); w.Write(0.0); w.Write(0.0);
            };

            using (var shp = new BinaryWriter(File.Create(basis + ".shp")))
            using (var shx = new BinaryWriter(File.Create(basis + ".shx")))
            {
                kopf(shp, (100 + inhalte.Sum(i => 8 + i.Length)) / 2);
                kopf(shx, (100 + inhalte.Count * 8) / 2);
                // Byte offset of the current record in .shp: the first starts at 100 (50 words),
                // and after a 124-byte content the next starts at 100 + 8 + 124 = 232.
                int position = 100;
                for (int n = 0; n < inhalte.Count; n++)
                {
                    BE(shx, position / 2);
                    BE(shx, inhalte[n].Length / 2);
                    BE(shp, n + 1);
                    BE(shp, inhalte[n].Length / 2);
                    shp.Write(inhalte[n]);
                    position += 8 + inhalte[n].Length;
                }
            }

            using (var dbf = new BinaryWriter(File.Create(basis + ".dbf")))
            {
                var felder = new[] { Tuple.Create("NAME", 'C', 20), Tuple.Create("NR", 'N', 5) };
                // Each record has one leading flag byte plus the field widths: 1 + 20 + 5 = 26.
                int satzlaenge = 1 + felder.Sum(f => f.Item3);
                dbf.Write((byte)3);
                dbf.Write((byte)120); dbf.Write((byte)1); dbf.Write((byte)1);
                dbf.Write(polygone.Count);
                // Header length is 32 + 32 per field + 1 terminator byte, which gives 97 here.
                dbf.Write((short)(32 + 32 * felder.Length + 1));
                dbf.Write((short)satzlaenge);
                dbf.Write(new byte[20]);
                foreach (var f in felder)
                {
                    // Field names are zero-padded to 11 bytes; a longer name would make CopyTo
                    // throw.
                    byte[] name = new byte[11];
                    Encoding.ASCII.GetBytes(f.Item1).CopyTo(name, 0);
                    dbf.Write(name);
                    dbf.Write((byte)f.Item2);
                    dbf.Write(new byte[4]);
                    dbf.Write((byte)f.Item3);
                    dbf.Write((byte)0);
                    dbf.Write(new byte[14]);
                }
                dbf.Write((byte)0x0D);
                foreach (var p in polygone)
                {
                    // A space marks the record as not deleted.
                    dbf.Write((byte)' ');
                    // Names are padded or cut to exactly 20 ASCII characters. NR is only padded,
                    // so a number wider than five characters would lengthen the record.
                    dbf.Write(Encoding.ASCII.GetBytes(p.Item1.PadRight(20).Substring(0, 20)));
                    dbf.Write(Encoding.ASCII.GetBytes(p.Item2.ToString().PadLeft(5)));
                }
                dbf.Write((byte)0x1A);
            }
            File.WriteAllText(basis + ".prj", Etrs89Utm32);
        }
    }
}
