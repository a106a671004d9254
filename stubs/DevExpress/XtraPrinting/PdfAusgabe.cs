// Ersatz für die PDF-Ausgabe von DevExpress.XtraPrinting: schreibt die Seiten eines Dokuments mit PDFsharp (Texte an
// ihrer Stelle, Linien, Rahmen, Flächen, Bilder). Schriften kommen aus den DejaVu-Dateien des Systems (PdfSchriften).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSchriften;

namespace DevExpress.XtraPrinting
{
    /// <summary>Schreibt die Seiten eines Drucksystems als PDF.</summary>
    internal static class PdfAusgabe
    {
        public static void Schreiben(PrintingSystemBase system, string pfad, PdfExportOptions optionen)
        {
            string verzeichnis = Path.GetDirectoryName(Path.GetFullPath(pfad));
            if (!string.IsNullOrEmpty(verzeichnis))
                Directory.CreateDirectory(verzeichnis);
            using (var datei = new FileStream(pfad, FileMode.Create, FileAccess.Write))
                Schreiben(system, datei, optionen);
        }

        public static void Schreiben(PrintingSystemBase system, Stream ziel, PdfExportOptions optionen)
        {
            DejaVuSchriften.Einrichten();
            using (var dokument = new PdfDocument())
            {
                // Only the author, title and subject from DocumentOptions are used. Other
                // PdfExportOptions settings, such as PageRange, are not applied here, unlike the
                // library's PDF export.
                var info = optionen.DocumentOptions;
                if (!string.IsNullOrEmpty(info.Author)) dokument.Info.Author = info.Author;
                if (!string.IsNullOrEmpty(info.Title)) dokument.Info.Title = info.Title;
                if (!string.IsNullOrEmpty(info.Subject)) dokument.Info.Subject = info.Subject;
                var seiten = system.Pages.Liste;
                if (seiten.Count == 0)
                    dokument.AddPage();
                for (int i = 0; i < seiten.Count; i++)
                {
                    var seite = seiten[i];
                    int nummer, gesamt;
                    if (system.ContinuousPageNumbering || seite.Herkunft == null)
                    {
                        nummer = i + 1;
                        gesamt = seiten.Count;
                    }
                    else
                    {
                        // Nummer innerhalb der Seiten aus demselben Bericht
                        nummer = seiten.Take(i + 1).Count(p => p.Herkunft == seite.Herkunft);
                        gesamt = seiten.Count(p => p.Herkunft == seite.Herkunft);
                    }
                    SeiteSchreiben(dokument.AddPage(), seite, nummer, gesamt);
                }
                dokument.Save(ziel, false);
            }
        }

        private static double Pt(float wert, float dpi) => wert * 72.0 / dpi;

        private static void SeiteSchreiben(PdfPage pdfSeite, Page seite, int nummer, int gesamt)
        {
            float dpi = seite.Dpi;
            pdfSeite.Width = XUnit.FromPoint(Pt(seite.Breite, dpi));
            pdfSeite.Height = XUnit.FromPoint(Pt(seite.Hoehe, dpi));
            using (var g = XGraphics.FromPdfPage(pdfSeite))
            {
                foreach (var inhalt in seite.Inhalte)
                {
                    var rahmen = new XRect(Pt(inhalt.Rahmen.X, dpi), Pt(inhalt.Rahmen.Y, dpi), Pt(inhalt.Rahmen.Width, dpi), Pt(inhalt.Rahmen.Height, dpi));
                    if (!inhalt.Hintergrund.IsEmpty && inhalt.Hintergrund.A > 0 && inhalt.Hintergrund != Color.Transparent)
                        g.DrawRectangle(new XSolidBrush(XColor.FromArgb(inhalt.Hintergrund.ToArgb())), rahmen);
                    switch (inhalt.Art)
                    {
                        case InhaltArt.Text:
                            string text = inhalt.Seitenangabe != PageInfo.None ? Seitenangabe.Text(inhalt.Seitenangabe, inhalt.Seitenformat, nummer, gesamt) : inhalt.Text;
                            TextSchreiben(g, rahmen, text, inhalt, dpi);
                            break;
                        case InhaltArt.Linie:
                            var stift = new XPen(XColor.FromArgb(inhalt.Schriftfarbe.ToArgb()), Math.Max(0.1, Pt(inhalt.Linienbreite, dpi)));
                            g.DrawLine(stift, Pt(inhalt.LinieVon.X, dpi), Pt(inhalt.LinieVon.Y, dpi), Pt(inhalt.LinieBis.X, dpi), Pt(inhalt.LinieBis.Y, dpi));
                            break;
                        case InhaltArt.Bild:
                            BildSchreiben(g, rahmen, inhalt);
                            break;
                    }
                    RaenderSchreiben(g, rahmen, inhalt, dpi);
                }
            }
        }

        private static void RaenderSchreiben(XGraphics g, XRect r, Seiteninhalt inhalt, float dpi)
        {
            if (inhalt.Raender == BorderSide.None)
                return;
            // Randbreite in Pixeln (1/96 Zoll) wie im Original
            var stift = new XPen(XColor.FromArgb((inhalt.Randfarbe.IsEmpty ? Color.Black : inhalt.Randfarbe).ToArgb()), Math.Max(0.25, inhalt.Randbreite * 72.0 / 96.0));
            if ((inhalt.Raender & BorderSide.Left) != 0) g.DrawLine(stift, r.Left, r.Top, r.Left, r.Bottom);
            if ((inhalt.Raender & BorderSide.Top) != 0) g.DrawLine(stift, r.Left, r.Top, r.Right, r.Top);
            if ((inhalt.Raender & BorderSide.Right) != 0) g.DrawLine(stift, r.Right, r.Top, r.Right, r.Bottom);
            if ((inhalt.Raender & BorderSide.Bottom) != 0) g.DrawLine(stift, r.Left, r.Bottom, r.Right, r.Bottom);
        }

        internal static XFont Schrift(DevExpress.Drawing.DXFont schrift)
        {
            DejaVuSchriften.Einrichten();
            var stil = XFontStyleEx.Regular;
            string name = "Arial";
            double groesse = 9;
            if (schrift != null)
            {
                if (schrift.Bold) stil |= XFontStyleEx.Bold;
                if (schrift.Italic) stil |= XFontStyleEx.Italic;
                if (schrift.Underline) stil |= XFontStyleEx.Underline;
                if (schrift.Strikeout) stil |= XFontStyleEx.Strikeout;
                name = schrift.Name;
                groesse = schrift.SizeInPoints;
            }
            return new XFont(name, Math.Max(1, groesse), stil);
        }

        private static void TextSchreiben(XGraphics g, XRect r, string text, Seiteninhalt inhalt, float dpi)
        {
            if (string.IsNullOrEmpty(text))
                return;
            if (inhalt.Winkel % 360 != 0)
            {
                // gedrehter Text (Winkel gegen den Uhrzeigersinn) um die Mitte des Rahmens
                var zustand = g.Save();
                var mitte = new XPoint(r.X + r.Width / 2, r.Y + r.Height / 2);
                g.RotateAtTransform(-inhalt.Winkel, mitte);
                bool quer = Math.Abs(Math.Sin(inhalt.Winkel * Math.PI / 180)) > 0.7;
                var box = quer ? new XRect(mitte.X - r.Height / 2, mitte.Y - r.Width / 2, r.Height, r.Width) : r;
                TextImRahmen(g, box, text, inhalt, dpi);
                g.Restore(zustand);
                return;
            }
            TextImRahmen(g, r, text, inhalt, dpi);
        }

        private static void TextImRahmen(XGraphics g, XRect r, string text, Seiteninhalt inhalt, float dpi)
        {
            var schrift = Schrift(inhalt.Schrift);
            var innen = new XRect(r.X + Pt(inhalt.Abstand.In(inhalt.Abstand.Left, dpi), dpi), r.Y + Pt(inhalt.Abstand.In(inhalt.Abstand.Top, dpi), dpi),
                Math.Max(0, r.Width - Pt(inhalt.Abstand.In(inhalt.Abstand.Left + inhalt.Abstand.Right, dpi), dpi)),
                Math.Max(0, r.Height - Pt(inhalt.Abstand.In(inhalt.Abstand.Top + inhalt.Abstand.Bottom, dpi), dpi)));
            var zeilen = Textumbruch.Zeilen(text, schrift, innen.Width, inhalt.Umbruch, (s, f) => g.MeasureString(s, f).Width);
            double zeilenhoehe = schrift.GetHeight();
            double hoehe = zeilen.Count * zeilenhoehe;
            double y = innen.Y;
            var a = inhalt.Ausrichtung;
            if (a == TextAlignment.MiddleLeft || a == TextAlignment.MiddleCenter || a == TextAlignment.MiddleRight || a == TextAlignment.MiddleJustify)
                y = innen.Y + (innen.Height - hoehe) / 2;
            else if (a == TextAlignment.BottomLeft || a == TextAlignment.BottomCenter || a == TextAlignment.BottomRight || a == TextAlignment.BottomJustify)
                y = innen.Bottom - hoehe;
            var pinsel = new XSolidBrush(XColor.FromArgb((inhalt.Schriftfarbe.IsEmpty ? Color.Black : inhalt.Schriftfarbe).ToArgb()));
            foreach (var zeile in zeilen)
            {
                double breite = g.MeasureString(zeile, schrift).Width;
                double x = innen.X;
                // The Justify alignments fall through to the left-aligned case, so justified text
                // is drawn ragged. The library stretches justified lines to the full width.
                if (a == TextAlignment.TopCenter || a == TextAlignment.MiddleCenter || a == TextAlignment.BottomCenter)
                    x = innen.X + (innen.Width - breite) / 2;
                else if (a == TextAlignment.TopRight || a == TextAlignment.MiddleRight || a == TextAlignment.BottomRight)
                    x = innen.Right - breite;
                g.DrawString(zeile, schrift, pinsel, new XPoint(x, y), XStringFormats.TopLeft);
                y += zeilenhoehe;
            }
        }

        private static void BildSchreiben(XGraphics g, XRect r, Seiteninhalt inhalt)
        {
            if (inhalt.Bild == null || r.Width <= 0 || r.Height <= 0)
                return;
            XImage bild;
            using (var puffer = new MemoryStream())
            {
                try
                {
                    inhalt.Bild.Save(puffer, ImageFormat.Png);
                    puffer.Position = 0;
                    bild = XImage.FromStream(puffer);
                }
                catch (Exception)
                {
                    return;
                }
                using (bild)
                {
                    double bildBreite = bild.PointWidth, bildHoehe = bild.PointHeight;
                    if (bildBreite <= 0 || bildHoehe <= 0)
                        return;
                    XRect ziel;
                    switch (inhalt.Bildgroesse)
                    {
                        case ImageSizeMode.StretchImage:
                        // AutoSize only stretches the image into the existing frame here; in the
                        // library, AutoSize resizes the control to fit the image.
                        case ImageSizeMode.AutoSize:
                            ziel = r;
                            break;
                        case ImageSizeMode.ZoomImage:
                        case ImageSizeMode.Squeeze:
                        // Cover is handled like ZoomImage, so the whole image fits inside the
                        // frame and leaves empty bands. The library's Cover fills the frame and
                        // crops what overflows.
                        case ImageSizeMode.Cover:
                            double faktor = Math.Min(r.Width / bildBreite, r.Height / bildHoehe);
                            if (inhalt.Bildgroesse == ImageSizeMode.Squeeze)
                                faktor = Math.Min(1, faktor);
                            ziel = new XRect(r.X + (r.Width - bildBreite * faktor) / 2, r.Y + (r.Height - bildHoehe * faktor) / 2, bildBreite * faktor, bildHoehe * faktor);
                            break;
                        case ImageSizeMode.CenterImage:
                            ziel = new XRect(r.X + (r.Width - bildBreite) / 2, r.Y + (r.Height - bildHoehe) / 2, bildBreite, bildHoehe);
                            break;
                        default:
                            ziel = new XRect(r.X, r.Y, bildBreite, bildHoehe);
                            break;
                    }
                    var zustand = g.Save();
                    g.IntersectClip(r);
                    g.DrawImage(bild, ziel);
                    g.Restore(zustand);
                }
            }
        }
    }

    /// <summary>Zerlegt Text in Zeilen, die in eine Breite passen (an Zeilenumbrüchen und, mit Umbruch, an Leerzeichen).</summary>
    internal static class Textumbruch
    {
        public static List<string> Zeilen(string text, XFont schrift, double breite, bool umbruch, Func<string, XFont, double> messen)
        {
            var ergebnis = new List<string>();
            foreach (var absatz in text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n'))
            {
                if (!umbruch || breite <= 0 || messen(absatz, schrift) <= breite)
                {
                    ergebnis.Add(absatz);
                    continue;
                }
                var woerter = absatz.Split(' ');
                string zeile = string.Empty;
                foreach (var wort in woerter)
                {
                    string versuch = zeile.Length == 0 ? wort : zeile + " " + wort;
                    if (messen(versuch, schrift) <= breite || zeile.Length == 0 && messen(wort, schrift) <= breite)
                    {
                        zeile = versuch;
                        continue;
                    }
                    if (zeile.Length > 0)
                        ergebnis.Add(zeile);
                    // ein Wort, das allein zu breit ist, bleibt ganz (es ragt über den Rand)
                    zeile = wort;
                }
                ergebnis.Add(zeile);
            }
            return ergebnis;
        }
    }

    /// <summary>Misst Texthöhen für wachsende Elemente (CanGrow) mit denselben Schriften wie die PDF-Ausgabe.</summary>
    internal static class Textmessung
    {
        private static PdfDocument _dokument;
        private static XGraphics _messer;
        private static readonly object Sperre = new object();

        /// <summary>Höhe des Texts in Berichtseinheiten bei gegebener Breite (Berichtseinheiten).</summary>
        public static float Hoehe(string text, DevExpress.Drawing.DXFont schrift, float breite, bool umbruch, float dpi)
        {
            if (string.IsNullOrEmpty(text))
                return 0;
            lock (Sperre)
            {
                if (_messer == null)
                {
                    DejaVuSchriften.Einrichten();
                    _dokument = new PdfDocument();
                    _messer = XGraphics.FromPdfPage(_dokument.AddPage());
                }
                var xSchrift = PdfAusgabe.Schrift(schrift);
                double breitePt = breite * 72.0 / dpi;
                var zeilen = Textumbruch.Zeilen(text, xSchrift, breitePt, umbruch, (s, f) => _messer.MeasureString(s, f).Width);
                return (float)(zeilen.Count * xSchrift.GetHeight() * dpi / 72.0);
            }
        }
    }

    /// <summary>Text eines Seitennummer-Felds.</summary>
    internal static class Seitenangabe
    {
        public static string Text(PageInfo art, string format, int nummer, int gesamt)
        {
            object wert;
            switch (art)
            {
                case PageInfo.Number: wert = nummer; break;
                case PageInfo.NumberOfTotal: wert = null; break;
                case PageInfo.Total: wert = gesamt; break;
                case PageInfo.RomLowNumber: wert = Roemisch(nummer).ToLowerInvariant(); break;
                case PageInfo.RomHiNumber: wert = Roemisch(nummer); break;
                case PageInfo.DateTime: wert = DateTime.Now; break;
                case PageInfo.UserName: wert = Environment.UserName; break;
                default: return string.Empty;
            }
            if (art == PageInfo.NumberOfTotal)
                return string.IsNullOrEmpty(format) ? nummer + " / " + gesamt : string.Format(format, nummer, gesamt);
            if (string.IsNullOrEmpty(format))
                return art == PageInfo.DateTime ? ((DateTime)wert).ToString() : wert.ToString();
            return string.Format(format, wert, gesamt);
        }

        private static string Roemisch(int zahl)
        {
            var werte = new[] { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
            var zeichen = new[] { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
            var text = new System.Text.StringBuilder();
            for (int i = 0; i < werte.Length; i++)
                while (zahl >= werte[i])
                {
                    text.Append(zeichen[i]);
                    zahl -= werte[i];
                }
            return text.ToString();
        }
    }
}
