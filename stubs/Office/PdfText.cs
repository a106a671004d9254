// Ersatz für Microsoft Office: schreibt für den PDF-Export der Excel- und Word-Ersatzklassen
// die Texte eines Dokuments mit PDFsharp in eine PDF-Datei (Schrift DejaVu aus dem System, PdfSchriften).
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace Microsoft.Office
{
    internal static class PdfText
    {
        /// <summary>Beginn einer Zeile, die statt Text ein Bild bringt: Marke, Schlüssel, "|", Breite, "|", Höhe (EMU).</summary>
        internal const string BildMarke = "\u0001Bild:";

        /// <summary>
        /// Schreibt die Zeilen auf A4-Seiten (lange Zeilen umbrochen). Ein Eintrag "\f" beginnt eine neue Seite.
        /// </summary>
        internal static void Schreiben(string pdfPfad, IEnumerable<string> zeilen, bool querformat = false, Func<string, byte[]> bild = null)
        {
            SchriftenEinrichten();
            var dokument = new PdfDocument();
            XFont schrift = new XFont("DejaVu Sans", 9);
            PdfPage seite = null;
            XGraphics g = null;
            double y = 0, rand = 40, zeilenhoehe = 12;

            void NeueSeite()
            {
                g?.Dispose();
                seite = dokument.AddPage();
                seite.Size = PdfSharp.PageSize.A4;
                if (querformat) seite.Orientation = PdfSharp.PageOrientation.Landscape;
                g = XGraphics.FromPdfPage(seite);
                y = rand;
            }

            NeueSeite();
            foreach (string zeile in zeilen)
            {
                if (zeile == "\f") { if (y > rand) NeueSeite(); continue; }
                if (bild != null && zeile.StartsWith(BildMarke))
                {
                    string[] teile = zeile.Substring(BildMarke.Length).Split('|');
                    double breite = long.Parse(teile[1]) / 12700.0, hoehe = long.Parse(teile[2]) / 12700.0;
                    if (y + hoehe > seite.Height.Point - rand && y > rand) NeueSeite();
                    using (var strom = new MemoryStream(bild(teile[0])))
                    using (XImage b = XImage.FromStream(strom))
                        g.DrawImage(b, rand, y, breite, hoehe);
                    y += hoehe + 4;
                    continue;
                }
                foreach (string teil in Umbrechen(g, schrift, zeile ?? "", seite.Width.Point - 2 * rand))
                {
                    if (y + zeilenhoehe > seite.Height.Point - rand) NeueSeite();
                    g.DrawString(teil, schrift, XBrushes.Black, new XPoint(rand, y + 9));
                    y += zeilenhoehe;
                }
            }
            g?.Dispose();
            string ordner = Path.GetDirectoryName(Path.GetFullPath(pdfPfad));
            if (!string.IsNullOrEmpty(ordner)) Directory.CreateDirectory(ordner);
            dokument.Save(pdfPfad);
        }

        private static IEnumerable<string> Umbrechen(XGraphics g, XFont schrift, string zeile, double breite)
        {
            zeile = zeile.Replace("\t", "    ").Replace("\r", "");
            foreach (string absatz in zeile.Split('\n'))
            {
                string rest = absatz;
                if (rest.Length == 0) { yield return ""; continue; }
                while (rest.Length > 0)
                {
                    int n = rest.Length;
                    while (n > 1 && g.MeasureString(rest.Substring(0, n), schrift).Width > breite)
                    {
                        int leer = rest.LastIndexOf(' ', n - 1, n - 1);
                        n = leer > 0 ? leer : n - 1;
                    }
                    yield return rest.Substring(0, n);
                    rest = rest.Substring(n).TrimStart(' ');
                }
            }
        }

        internal static void SchriftenEinrichten()
        {
            PdfSchriften.DejaVuSchriften.Einrichten();
        }
    }
}
