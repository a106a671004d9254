// Ersatz für MigraDoc.Rendering: setzt die Tabellen eines Dokuments (Zeilenumbruch je Zelle, Zeilenhöhen)
// und zeichnet sie mit PDFsharp (XGraphics). Jeder Abschnitt ist eine Seite.
using System;
using System.Collections.Generic;
using System.Linq;
using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Tables;
using PdfSharp.Drawing;

namespace MigraDoc.Rendering
{
    /// <summary>
    /// Schriften für PDFsharp unter Linux: ohne eigenen FontResolver findet PDFsharp keine Schrift.
    /// Einrichten() setzt den gemeinsamen DejaVu-Schriftlöser der Ersatzteile, falls noch keiner gesetzt ist.
    /// </summary>
    public static class Schriften
    {
        public static void Einrichten()
        {
            PdfSchriften.DejaVuSchriften.Einrichten();
        }
    }

    /// <summary>Renderer eines Dokuments in ein PDFsharp-PdfDocument; Save speichert dieses.</summary>
    public class PdfDocumentRenderer
    {
        /// <summary>
        /// The unicode argument is ignored and nothing is rendered here. PdfDocument stays null
        /// until the caller assigns it, so Save before that throws. MigraDoc's PdfDocumentRenderer
        /// takes a Document and builds the PDF in RenderDocument.
        /// </summary>
        public PdfDocumentRenderer(bool unicode)
        {
        }

        public PdfSharp.Pdf.PdfDocument PdfDocument { get; set; }

        public void Save(string path)
        {
            PdfDocument.Save(path);
        }
    }

    public abstract class FormatInfo
    {
    }

    public class FormattedCell
    {
        internal FormattedCell(Cell zelle, List<string> zeilen, XFont schrift, XUnit innereBreite, XUnit innereHoehe)
        {
            Zelle = zelle;
            Zeilen = zeilen;
            Schrift = schrift;
            InnerWidth = innereBreite;
            InnerHeight = innereHoehe;
        }

        internal Cell Zelle { get; }
        internal List<string> Zeilen { get; }
        internal XFont Schrift { get; }
        internal XUnit InnerWidth { get; }
        internal XUnit InnerHeight { get; }
    }

    public class TableFormatInfo : FormatInfo
    {
        public Dictionary<Cell, FormattedCell> FormattedCells { get; } = new Dictionary<Cell, FormattedCell>();
        internal Table Tabelle;
        internal List<double> Zeilenhoehen = new List<double>();
    }

    public class RenderInfo
    {
        internal RenderInfo(DocumentObject obj, FormatInfo info) { DocumentObject = obj; FormatInfo = info; }
        public DocumentObject DocumentObject { get; }
        public FormatInfo FormatInfo { get; }
    }

    public class FormattedDocument
    {
        internal readonly List<List<RenderInfo>> Seiten = new List<List<RenderInfo>>();
        public int PageCount => Seiten.Count;

        /// <summary>Seitennummern beginnen bei 1.</summary>
        public RenderInfo[] GetRenderInfos(int page) => Seiten[page - 1].ToArray();
    }

    public class DocumentRenderer
    {
        internal const double Innenabstand = 3.4;   // linker und rechter Zellinnenrand in Punkt (1,2 mm)
        private readonly Document m_Dokument;

        public DocumentRenderer(Document document)
        {
            m_Dokument = document;
        }

        public FormattedDocument FormattedDocument { get; private set; }

        public void PrepareDocument()
        {
            // Only tables get format info here; every other element gets a null FormatInfo. No
            // section is split by height, whereas MigraDoc formats all content and paginates it.
            Schriften.Einrichten();
            FormattedDocument = new FormattedDocument();
            using (XGraphics messen = XGraphics.CreateMeasureContext(new XSize(2000, 2000), XGraphicsUnit.Point, XPageDirection.Downwards))
            {
                foreach (Section s in m_Dokument.Abschnitte)
                {
                    var seite = new List<RenderInfo>();
                    foreach (DocumentObject obj in s.Elemente)
                        seite.Add(new RenderInfo(obj, obj is Table t ? Formatieren(t, messen) : null));
                    FormattedDocument.Seiten.Add(seite);
                }
            }
        }

        public DocumentObject[] GetDocumentObjectsFromPage(int page)
        {
            return FormattedDocument.GetRenderInfos(page).Select(r => r.DocumentObject).ToArray();
        }

        private static XColor Farbe(Color c) => XColor.FromArgb(c.R, c.G, c.B);

        private static T Erstes<T>(params T?[] werte) where T : struct
        {
            foreach (var w in werte)
                if (w.HasValue)
                    return w.Value;
            return default(T);
        }

        private static XFont Schrift(Table t, Row r, Cell c, int spalte)
        {
            Font cf = c.Format.Font, rf = r.Format.Font, sf = t.Columns[spalte].Format.Font;
            string name = c.Format.Font.m_Name ?? rf.m_Name ?? sf.m_Name ?? "Arial";
            double groesse = cf.m_Size ?? rf.m_Size ?? sf.m_Size ?? 10;
            bool fett = Erstes(cf.m_Bold, rf.m_Bold, sf.m_Bold);
            bool kursiv = Erstes(cf.m_Italic, rf.m_Italic, sf.m_Italic);
            var stil = fett ? (kursiv ? XFontStyleEx.BoldItalic : XFontStyleEx.Bold) : (kursiv ? XFontStyleEx.Italic : XFontStyleEx.Regular);
            return new XFont(name, groesse, stil);
        }

        private static double Breite(Table t, int spalte, int mergeRight)
        {
            double b = 0;
            for (int i = spalte; i <= Math.Min(spalte + mergeRight, t.Columns.Count - 1); i++)
                b += t.Columns[i].Width.Point;
            return b;
        }

        /// <summary>Bricht den Text an Leerzeichen so um, dass jede Zeile in die Breite passt.</summary>
        private static List<string> Umbrechen(string text, XFont schrift, double breite, XGraphics gfx)
        {
            var zeilen = new List<string>();
            foreach (string absatz in (text ?? "").Replace("\r", "").Split('\n'))
            {
                string zeile = "";
                foreach (string wort in absatz.Split(' '))
                {
                    string versuch = zeile.Length == 0 ? wort : zeile + " " + wort;
                    if (zeile.Length > 0 && gfx.MeasureString(versuch, schrift).Width > breite)
                    {
                        zeilen.Add(zeile);
                        zeile = wort;
                    }
                    else
                        zeile = versuch;
                }
                zeilen.Add(zeile);
            }
            return zeilen;
        }

        private static double Rand(Border seite, Borders zelle, Borders tabelle)
        {
            return (seite.m_Width ?? zelle.m_Width ?? tabelle.m_Width ?? 0).Point;
        }

        private TableFormatInfo Formatieren(Table t, XGraphics gfx)
        {
            var info = new TableFormatInfo { Tabelle = t };
            foreach (Row r in t.Rows)
            {
                double zeilenhoehe = 0;
                for (int i = 0; i < r.Cells.Count; i++)
                {
                    Cell c = r.Cells[i];
                    XFont schrift = Schrift(t, r, c, i);
                    double innen = Math.Max(0, Breite(t, i, c.MergeRight) - 2 * Innenabstand);
                    var zeilen = new List<string>();
                    foreach (Paragraph p in c.Absaetze)
                        zeilen.AddRange(Umbrechen(p.Text, schrift, innen, gfx));
                    double hoehe = Math.Max(1, zeilen.Count) * schrift.GetHeight();
                    info.FormattedCells[c] = new FormattedCell(c, zeilen, schrift, XUnit.FromPoint(innen), XUnit.FromPoint(hoehe));
                    zeilenhoehe = Math.Max(zeilenhoehe, hoehe + Rand(c.Borders.Top, c.Borders, t.Borders) + Rand(c.Borders.Bottom, c.Borders, t.Borders));
                    i += c.MergeRight;
                }
                info.Zeilenhoehen.Add(zeilenhoehe);
            }
            return info;
        }

        /// <summary>Zeichnet eine Tabelle des Dokuments an (x, y); width wird nicht gebraucht.</summary>
        public void RenderObject(XGraphics gfx, XUnit xPosition, XUnit yPosition, XUnit width, DocumentObject documentObject)
        {
            // Any object other than a table throws here, whereas MigraDoc's DocumentRenderer also
            // draws paragraphs, images and other objects. The table is then formatted again with
            // gfx rather than taken from PrepareDocument.
            var t = documentObject as Table;
            if (t == null)
                throw new ArgumentException("nur Tabellen werden gezeichnet", "documentObject");
            if (FormattedDocument == null)
                PrepareDocument();
            TableFormatInfo info = Formatieren(t, gfx);

            double y = yPosition.Point;
            for (int z = 0; z < t.Rows.Count; z++)
            {
                Row r = t.Rows[z];
                double h = info.Zeilenhoehen[z];
                double x = xPosition.Point;
                for (int i = 0; i < r.Cells.Count; i++)
                {
                    Cell c = r.Cells[i];
                    double b = Breite(t, i, c.MergeRight);
                    FormattedCell fc = info.FormattedCells[c];
                    Linie(gfx, c.Borders.Top, c.Borders, t.Borders, x, y, x + b, y);
                    Linie(gfx, c.Borders.Bottom, c.Borders, t.Borders, x, y + h, x + b, y + h);
                    Linie(gfx, c.Borders.Left, c.Borders, t.Borders, x, y, x, y + h);
                    Linie(gfx, c.Borders.Right, c.Borders, t.Borders, x + b, y, x + b, y + h);

                    Font cf = c.Format.Font, rf = r.Format.Font, sf = t.Columns[i].Format.Font;
                    var brush = new XSolidBrush(Farbe(cf.m_Color ?? rf.m_Color ?? sf.m_Color ?? Colors.Black));
                    ParagraphAlignment ausr = c.Format.m_Alignment ?? r.Format.m_Alignment ?? t.Columns[i].Format.m_Alignment ?? ParagraphAlignment.Left;
                    double zy = y + Rand(c.Borders.Top, c.Borders, t.Borders);
                    foreach (string zeile in fc.Zeilen)
                    {
                        var rect = new XRect(x + Innenabstand, zy, fc.InnerWidth.Point, fc.Schrift.GetHeight());
                        XStringFormat fmt = ausr == ParagraphAlignment.Right ? XStringFormats.TopRight
                            : ausr == ParagraphAlignment.Center ? XStringFormats.TopCenter : XStringFormats.TopLeft;
                        gfx.DrawString(zeile, fc.Schrift, brush, rect, fmt);
                        zy += fc.Schrift.GetHeight();
                    }
                    x += b;
                    i += c.MergeRight;
                }
                y += h;
            }
        }

        private static void Linie(XGraphics gfx, Border seite, Borders zelle, Borders tabelle, double x1, double y1, double x2, double y2)
        {
            double w = Rand(seite, zelle, tabelle);
            if (w <= 0)
                return;
            Color farbe = seite.m_Color ?? zelle.m_Color ?? tabelle.m_Color ?? Colors.Black;
            gfx.DrawLine(new XPen(Farbe(farbe), w), x1, y1, x2, y2);
        }
    }
}
