// Schreibt eine kleine NetCDF-Datei im klassischen Format (CDF-1), wie Messnetze sie liefern: Koordinatenvariablen
// x und y und eine Datenvariable über (y, x). Nur für die Testdaten.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Tests.MoRE
{
    /// <summary>
    /// Writes the classic CDF-1 layout: header, then each variable's data in the order of the
    /// header entries. All integers and values are big-endian.
    /// </summary>
    public static class NetCdfDatei
    {
        private const int NC_CHAR = 2, NC_FLOAT = 5, NC_DOUBLE = 6;

        private class Var
        {
            public string Name;
            public int[] Dims;
            public int Typ;
            public byte[] Daten;
            public Dictionary<string, string> Attribute = new Dictionary<string, string>();
        }

        /// <summary>
        /// BitConverter uses the host byte order. Reversing it gives the big-endian order CDF needs
        /// on a little-endian host.
        /// </summary>
        private static byte[] BE(int wert)
        {
            byte[] b = BitConverter.GetBytes(wert);
            Array.Reverse(b);
            return b;
        }

        private static byte[] Zahlen(IEnumerable<double> werte, int typ)
        {
            var ms = new MemoryStream();
            foreach (double w in werte)
            {
                // Each value is converted and reversed on its own, so a float uses 4 bytes and a
                // double 8.
                byte[] b = typ == NC_DOUBLE ? BitConverter.GetBytes(w) : BitConverter.GetBytes((float)w);
                Array.Reverse(b);
                ms.Write(b, 0, b.Length);
            }
            return ms.ToArray();
        }

        /// <summary>
        /// The length prefix counts UTF-8 bytes, not characters. Padding rounds up to a multiple of
        /// 4, so "units" (5 bytes) gets 3 zero bytes.
        /// </summary>
        private static void Name(Stream s, string name)
        {
            byte[] b = Encoding.UTF8.GetBytes(name);
            s.Write(BE(b.Length), 0, 4);
            s.Write(b, 0, b.Length);
            s.Write(new byte[(4 - b.Length % 4) % 4], 0, (4 - b.Length % 4) % 4);
        }

        private static void Attribute(Stream s, Dictionary<string, string> attribute)
        {
            // An empty list is written as the ABSENT form: two zero words.
            if (attribute.Count == 0)
            {
                s.Write(BE(0), 0, 4);
                s.Write(BE(0), 0, 4);
                return;
            }
            s.Write(BE(0x0C), 0, 4);
            s.Write(BE(attribute.Count), 0, 4);
            foreach (var a in attribute)
            {
                Name(s, a.Key);
                s.Write(BE(NC_CHAR), 0, 4);
                byte[] b = Encoding.UTF8.GetBytes(a.Value);
                s.Write(BE(b.Length), 0, 4);
                s.Write(b, 0, b.Length);
                s.Write(new byte[(4 - b.Length % 4) % 4], 0, (4 - b.Length % 4) % 4);
            }
        }

        /// <summary>Raster nx × ny mit Mittelpunkten ab (x0, y0) im Abstand dx/dy, Werte zeilenweise (y außen).</summary>
        public static void Schreiben(string datei, string variable, string einheit, double x0, double y0, double dx, double dy, int nx, int ny, double[] werte)
        {
            // Variables refer to dimensions by their index in this array. The data variable uses {
            // 0, 1 }, i.e. (y, x) with x varying fastest, so werte must hold nx * ny values.
            var dims = new[] { Tuple.Create("y", ny), Tuple.Create("x", nx) };
            var vars = new List<Var>
            {
                new Var { Name = "y", Dims = new[] { 0 }, Typ = NC_DOUBLE, Daten = Zahlen(Enumerable.Range(0, ny).Select(i => y0 + i * dy), NC_DOUBLE) },
                new Var { Name = "x", Dims = new[] { 1 }, Typ = NC_DOUBLE, Daten = Zahlen(Enumerable.Range(0, nx).Select(i => x0 + i * dx), NC_DOUBLE) },
                new Var { Name = variable, Dims = new[] { 0, 1 }, Typ = NC_FLOAT, Daten = Zahlen(werte, NC_FLOAT) }
            };
            vars[2].Attribute["units"] = einheit;

            // Kopf zweimal schreiben: erst um seine Länge zu kennen, dann mit den Datenpositionen
            byte[] kopf = null;
            int laenge = 0;
            // In the first pass laenge is 0, so the offsets are wrong. The header length does not
            // depend on the offset values (always 4 bytes each), so the second pass produces the
            // same length with correct offsets.
            for (int durchgang = 0; durchgang < 2; durchgang++)
            {
                var s = new MemoryStream();
                s.Write(new byte[] { (byte)'C', (byte)'D', (byte)'F', 1 }, 0, 4);
                // Record count 0: there is no unlimited dimension.
                s.Write(BE(0), 0, 4);
                s.Write(BE(0x0A), 0, 4);
                s.Write(BE(dims.Length), 0, 4);
                foreach (var d in dims)
                {
                    Name(s, d.Item1);
                    s.Write(BE(d.Item2), 0, 4);
                }
                Attribute(s, new Dictionary<string, string> { { "title", "Testdaten" } });
                s.Write(BE(0x0B), 0, 4);
                s.Write(BE(vars.Count), 0, 4);
                // Offsets are absolute within the file. The first variable's data starts right
                // after the header.
                int position = laenge;
                foreach (var v in vars)
                {
                    Name(s, v.Name);
                    s.Write(BE(v.Dims.Length), 0, 4);
                    foreach (int d in v.Dims)
                        s.Write(BE(d), 0, 4);
                    Attribute(s, v.Attribute);
                    s.Write(BE(v.Typ), 0, 4);
                    // Rounded up to a multiple of 4, e.g. 5 bytes become 8. The padding written
                    // after the data matches this.
                    int groesse = (v.Daten.Length + 3) / 4 * 4;
                    s.Write(BE(groesse), 0, 4);
                    s.Write(BE(position), 0, 4);
                    position += groesse;
                }
                kopf = s.ToArray();
                laenge = kopf.Length;
            }
            using (var f = File.Create(datei))
            {
                f.Write(kopf, 0, kopf.Length);
                // Must be the same order as in the header loop, or the stored offsets point at the
                // wrong data.
                foreach (var v in vars)
                {
                    f.Write(v.Daten, 0, v.Daten.Length);
                    f.Write(new byte[(4 - v.Daten.Length % 4) % 4], 0, (4 - v.Daten.Length % 4) % 4);
                }
            }
        }
    }
}
