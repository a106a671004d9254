// Schreibt eine kleine NetCDF-Datei im klassischen Format (CDF-1), wie Messnetze sie liefern: Koordinatenvariablen
// x und y und eine Datenvariable über (y, x); mit ganzzahligen Rechtswerten (int64) im Format CDF-5. Nur für die Testdaten.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Tests.MoRE
{
    /// <summary>
    /// NetCDF stores every number big-endian. Each header block starts with a 4-byte tag, followed
    /// by a count.
    /// </summary>
    public static class NetCdfDatei
    {
        /// <summary>
        /// These are the NetCDF type codes for text, 32-bit float, 64-bit double and 64-bit
        /// integer.
        /// </summary>
        private const int NC_CHAR = 2, NC_FLOAT = 5, NC_DOUBLE = 6, NC_INT64 = 10;

        /// <summary>
        /// Var holds one variable. Dims are indices into the dimension list, Daten is the value
        /// bytes already in file byte order, and attributes are kept as text only.
        /// </summary>
        private class Var
        {
            public string Name;
            public int[] Dims;
            public int Typ;
            public byte[] Daten;
            public Dictionary<string, string> Attribute = new Dictionary<string, string>();
        }

        /// <summary>
        /// BE reverses the bytes BitConverter produces. On a little-endian machine this gives the
        /// big-endian order the format needs.
        /// </summary>
        private static byte[] BE(int wert)
        {
            byte[] b = BitConverter.GetBytes(wert);
            Array.Reverse(b);
            return b;
        }

        /// <summary>Anzahl, Länge oder Position: 4 Bytes, im Format CDF-5 8 Bytes</summary>
        private static void N(Stream s, long wert, bool cdf5)
        {
            // In CDF-5 every count, length and offset takes 8 bytes. In the classic format the
            // value is cut to a 4-byte int.
            byte[] b = cdf5 ? BitConverter.GetBytes(wert) : BitConverter.GetBytes((int)wert);
            Array.Reverse(b);
            s.Write(b, 0, b.Length);
        }

        /// <summary>
        /// Each value takes 8 bytes for double or int64 and 4 bytes for float. The cast to long
        /// drops any fraction, so 2.7 is stored as 2.
        /// </summary>
        private static byte[] Zahlen(IEnumerable<double> werte, int typ)
        {
            var ms = new MemoryStream();
            foreach (double w in werte)
            {
                byte[] b = typ == NC_DOUBLE ? BitConverter.GetBytes(w) : typ == NC_INT64 ? BitConverter.GetBytes((long)w) : BitConverter.GetBytes((float)w);
                Array.Reverse(b);
                ms.Write(b, 0, b.Length);
            }
            return ms.ToArray();
        }

        /// <summary>
        /// A name is written as its UTF-8 length, then its bytes, then zero bytes up to a multiple
        /// of 4. For "units" that is 5 bytes plus 3 padding bytes. A 4-byte name gets 0 padding
        /// bytes, because of the outer % 4.
        /// </summary>
        private static void Name(Stream s, string name, bool cdf5)
        {
            byte[] b = Encoding.UTF8.GetBytes(name);
            N(s, b.Length, cdf5);
            s.Write(b, 0, b.Length);
            s.Write(new byte[(4 - b.Length % 4) % 4], 0, (4 - b.Length % 4) % 4);
        }

        private static void Attribute(Stream s, Dictionary<string, string> attribute, bool cdf5)
        {
            // An empty list is written as a zero tag and a zero count.
            if (attribute.Count == 0)
            {
                s.Write(BE(0), 0, 4);
                N(s, 0, cdf5);
                return;
            }
            // Tag 0x0C starts the attribute list. Each value is written as NC_CHAR with its byte
            // count and padded like a name.
            s.Write(BE(0x0C), 0, 4);
            N(s, attribute.Count, cdf5);
            foreach (var a in attribute)
            {
                Name(s, a.Key, cdf5);
                s.Write(BE(NC_CHAR), 0, 4);
                byte[] b = Encoding.UTF8.GetBytes(a.Value);
                N(s, b.Length, cdf5);
                s.Write(b, 0, b.Length);
                s.Write(new byte[(4 - b.Length % 4) % 4], 0, (4 - b.Length % 4) % 4);
            }
        }

        /// <summary>Raster nx × ny mit Mittelpunkten ab (x0, y0) im Abstand dx/dy, Werte zeilenweise (y außen).</summary>
        public static void Schreiben(string datei, string variable, string einheit, double x0, double y0, double dx, double dy, int nx, int ny, double[] werte,
                                     bool rechtswerteInt64 = false)
        {
            // Only CDF-5 knows NC_INT64, so integer x values also switch the whole file to version
            // 5.
            int xTyp = rechtswerteInt64 ? NC_INT64 : NC_DOUBLE;
            // Dimension y comes first, so the data variable's dims {0, 1} mean (y, x) and x varies
            // fastest. werte must hold ny × nx values.
            var dims = new[] { Tuple.Create("y", ny), Tuple.Create("x", nx) };
            var vars = new List<Var>
            {
                new Var { Name = "y", Dims = new[] { 0 }, Typ = NC_DOUBLE, Daten = Zahlen(Enumerable.Range(0, ny).Select(i => y0 + i * dy), NC_DOUBLE) },
                new Var { Name = "x", Dims = new[] { 1 }, Typ = xTyp, Daten = Zahlen(Enumerable.Range(0, nx).Select(i => x0 + i * dx), xTyp) },
                new Var { Name = variable, Dims = new[] { 0, 1 }, Typ = NC_FLOAT, Daten = Zahlen(werte, NC_FLOAT) }
            };
            // Only the data variable carries units. x and y get no attributes.
            vars[2].Attribute["units"] = einheit;

            // Kopf zweimal schreiben: erst um seine Länge zu kennen, dann mit den Datenpositionen
            byte[] kopf = null;
            // laenge is 0 in the first pass, so the offsets written there are placeholders. The
            // header keeps the same length in both passes because each offset has a fixed width.
            // The second pass therefore begins the data directly after the header.
            int laenge = 0;
            for (int durchgang = 0; durchgang < 2; durchgang++)
            {
                var s = new MemoryStream();
                // The magic number is "CDF" plus version byte 1 or 5.
                s.Write(new byte[] { (byte)'C', (byte)'D', (byte)'F', (byte)(rechtswerteInt64 ? 5 : 1) }, 0, 4);
                // A record count of 0 means there is no record dimension and all data is
                // fixed-size.
                N(s, 0, rechtswerteInt64);
                // Tag 0x0A starts the dimension list. Each dimension is written as its name and
                // its length.
                s.Write(BE(0x0A), 0, 4);
                N(s, dims.Length, rechtswerteInt64);
                foreach (var d in dims)
                {
                    Name(s, d.Item1, rechtswerteInt64);
                    N(s, d.Item2, rechtswerteInt64);
                }
                // "title" is the only global attribute.
                Attribute(s, new Dictionary<string, string> { { "title", "Testdaten" } }, rechtswerteInt64);
                // Tag 0x0B starts the variable list.
                s.Write(BE(0x0B), 0, 4);
                N(s, vars.Count, rechtswerteInt64);
                int position = laenge;
                foreach (var v in vars)
                {
                    Name(s, v.Name, rechtswerteInt64);
                    N(s, v.Dims.Length, rechtswerteInt64);
                    foreach (int d in v.Dims)
                        N(s, d, rechtswerteInt64);
                    Attribute(s, v.Attribute, rechtswerteInt64);
                    s.Write(BE(v.Typ), 0, 4);
                    // The size is rounded up to a multiple of 4, so 6 data bytes would count as 8.
                    // The next variable's offset includes that padding.
                    int groesse = (v.Daten.Length + 3) / 4 * 4;
                    N(s, groesse, rechtswerteInt64);
                    // The offset of this variable's data is counted from the start of the file. In
                    // the second pass, the first variable's offset equals the header length.
                    N(s, position, rechtswerteInt64);
                    position += groesse;
                }
                kopf = s.ToArray();
                laenge = kopf.Length;
            }
            // Data is written in the same order as the variables in the header. Each block is
            // padded as its size was counted, so every block starts at the offset recorded for it.
            using (var f = File.Create(datei))
            {
                f.Write(kopf, 0, kopf.Length);
                foreach (var v in vars)
                {
                    f.Write(v.Daten, 0, v.Daten.Length);
                    f.Write(new byte[(4 - v.Daten.Length % 4) % 4], 0, (4 - v.Daten.Length % 4) % 4);
                }
            }
        }
    }
}
