// Ersatz für Microsoft Office Excel (Microsoft.Office.Interop.Excel): Diagramme aus Vorlagen.
// ClosedXML liest und schreibt keine Diagramme. Beim Öffnen werden die Diagramme jedes Blattes deshalb
// direkt aus dem Paket gelesen (DocumentFormat.OpenXml); was der Code an ihnen ändert (Reihenname, Werte,
// Achsengrenzen, Titel löschen, Reihe löschen), geht in deren XML, und beim Speichern kommen sie wieder in
// die von ClosedXML geschriebene Datei.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DocumentFormat.OpenXml.Packaging;
using Oxml = DocumentFormat.OpenXml.Spreadsheet;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>Ein Diagramm aus der Vorlage: das Diagramm-XML und sein Anker in der Zeichnung des Blattes.</summary>
    internal class DiagrammXml
    {
        internal static readonly XNamespace C = "http://schemas.openxmlformats.org/drawingml/2006/chart";
        internal static readonly XNamespace R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        internal static readonly XNamespace Xdr = "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing";
        internal static readonly XNamespace A = "http://schemas.openxmlformats.org/drawingml/2006/main";

        internal XDocument Diagramm;
        internal XElement Anker;

        /// <summary>Aus der geöffneten Datei (ClosedXML behält dessen Zeichnung); false bei Kopien in andere Blätter.</summary>
        internal bool Original = true;

        internal DiagrammXml Kopie() => new DiagrammXml { Diagramm = new XDocument(Diagramm), Anker = new XElement(Anker), Original = false };

        internal string Name => Anker.Descendants(Xdr + "cNvPr").FirstOrDefault()?.Attribute("name")?.Value;

        /// <summary>Liest je Blattname die Diagramme der Datei.</summary>
        internal static Dictionary<string, List<DiagrammXml>> Lesen(byte[] inhalt)
        {
            var ergebnis = new Dictionary<string, List<DiagrammXml>>(StringComparer.OrdinalIgnoreCase);
            // Any exception while reading drops every chart of the file, and the workbook opens
            // without them; Excel opens a workbook together with its charts.
            try
            {
                using (var strom = new MemoryStream(inhalt, false))
                using (SpreadsheetDocument paket = SpreadsheetDocument.Open(strom, false))
                {
                    WorkbookPart mappe = paket.WorkbookPart;
                    foreach (Oxml.Sheet blatt in mappe.Workbook.Sheets.Elements<Oxml.Sheet>())
                    {
                        if (!(mappe.GetPartById(blatt.Id) is WorksheetPart teil) || teil.DrawingsPart == null) continue;
                        XDocument zeichnung;
                        using (Stream s = teil.DrawingsPart.GetStream(FileMode.Open, FileAccess.Read)) zeichnung = XDocument.Load(s);
                        var liste = new List<DiagrammXml>();
                        foreach (XElement anker in zeichnung.Root.Elements())
                        {
                            string id = anker.Descendants(C + "chart").FirstOrDefault()?.Attribute(R + "id")?.Value;
                            if (id == null || !(teil.DrawingsPart.GetPartById(id) is ChartPart diagrammTeil)) continue;
                            XDocument diagramm;
                            using (Stream s = diagrammTeil.GetStream(FileMode.Open, FileAccess.Read)) diagramm = XDocument.Load(s);
                            liste.Add(new DiagrammXml { Diagramm = diagramm, Anker = anker });
                        }
                        if (liste.Count > 0) ergebnis[blatt.Name.Value] = liste;
                    }
                }
            }
            catch (Exception)
            {
                // Keine lesbaren Diagramme: die Mappe wird ohne sie geöffnet.
            }
            return ergebnis;
        }

        /// <summary>
        /// Schreibt die Diagramme der Blätter in das von ClosedXML geschriebene Paket: geänderte Vorlagen-Diagramme
        /// und die im Code angelegten (ChartObjects.Add, Charts.Add + Location) mit ihren Datenreihen.
        /// </summary>
        internal static void Schreiben(MemoryStream speicher, _Workbook mappe, IEnumerable<Worksheet> blaetter)
        {
            var jeBlatt = new Dictionary<string, List<DiagrammXml>>(StringComparer.OrdinalIgnoreCase);
            foreach (Worksheet b in blaetter)
            {
                // Charts created in code that have no series are left out of the saved file here,
                // whereas Excel also saves an empty chart.
                List<DiagrammXml> liste = b._diagramme.Select(d => d.Vorlage ?? (d.Chart.Reihen.Count > 0 ? Neu(d) : null)).Where(d => d != null).ToList();
                if (liste.Count > 0) jeBlatt[b.Name] = liste;
            }
            if (jeBlatt.Count == 0) return;
            speicher.Position = 0;
            using (SpreadsheetDocument paket = SpreadsheetDocument.Open(speicher, true))
            {
                WorkbookPart teilMappe = paket.WorkbookPart;
                foreach (Oxml.Sheet blatt in teilMappe.Workbook.Sheets.Elements<Oxml.Sheet>())
                {
                    if (!jeBlatt.TryGetValue(blatt.Name.Value, out List<DiagrammXml> diagramme)) continue;
                    var teil = (WorksheetPart)teilMappe.GetPartById(blatt.Id);
                    DrawingsPart zeichnungsTeil = teil.DrawingsPart;
                    XDocument zeichnung;
                    if (zeichnungsTeil == null)
                    {
                        zeichnungsTeil = teil.AddNewPart<DrawingsPart>();
                        zeichnung = new XDocument(new XElement(Xdr + "wsDr", new XAttribute(XNamespace.Xmlns + "xdr", Xdr.NamespaceName), new XAttribute(XNamespace.Xmlns + "a", A.NamespaceName)));
                        ZeichnungVerweisen(teil, teil.GetIdOfPart(zeichnungsTeil));
                    }
                    else
                        using (Stream s = zeichnungsTeil.GetStream(FileMode.Open, FileAccess.Read)) zeichnung = XDocument.Load(s);
                    // ClosedXML behält die Zeichnung und die Diagrammteile der geöffneten Blätter: deren Inhalt wird
                    // durch das geänderte XML ersetzt; die übrigen Diagramme kommen neu hinzu.
                    List<ChartPart> vorhanden = zeichnung.Root.Elements()
                        .Select(a => a.Descendants(C + "chart").FirstOrDefault()?.Attribute(R + "id")?.Value)
                        .Where(id => id != null).Select(id => zeichnungsTeil.GetPartById(id) as ChartPart).Where(t => t != null).ToList();
                    List<DiagrammXml> originale = diagramme.Where(d => d.Original).ToList();
                    for (int n = 0; n < Math.Min(vorhanden.Count, originale.Count); n++)
                        using (Stream s = vorhanden[n].GetStream(FileMode.Create, FileAccess.Write)) originale[n].Diagramm.Save(s);
                    int nummer = 1000;
                    foreach (DiagrammXml d in diagramme.Where(d => !d.Original).Concat(originale.Skip(vorhanden.Count)))
                    {
                        ChartPart diagrammTeil = zeichnungsTeil.AddNewPart<ChartPart>();
                        XDocument xml = new XDocument(d.Diagramm);
                        // Every element that carries an r:id is removed from copied or newly
                        // placed charts, so any part the chart refers to, such as embedded data or
                        // drawn shapes, is lost; Excel keeps these with a copied chart.
                        foreach (XElement mitBeziehung in xml.Descendants().Where(e => e.Attributes(R + "id").Any()).ToList()) mitBeziehung.Remove();
                        using (Stream s = diagrammTeil.GetStream(FileMode.Create, FileAccess.Write)) xml.Save(s);
                        XElement anker = new XElement(d.Anker);
                        anker.Descendants(C + "chart").First().SetAttributeValue(R + "id", zeichnungsTeil.GetIdOfPart(diagrammTeil));
                        XElement nr = anker.Descendants(Xdr + "cNvPr").FirstOrDefault();
                        if (nr != null) nr.SetAttributeValue("id", nummer++);
                        zeichnung.Root.Add(anker);
                    }
                    using (Stream s = zeichnungsTeil.GetStream(FileMode.Create, FileAccess.Write)) zeichnung.Save(s);
                }
            }
        }

        /// <summary>Diagramm-XML für ein im Code angelegtes Diagramm (Kreis, Linie, sonst gruppierte Säulen) an seiner Stelle (Punkt).</summary>
        internal static DiagrammXml Neu(ChartObject objekt)
        {
            Chart ch = objekt.Chart;
            var reihen = new List<XElement>();
            int i = 0;
            foreach (Series r in ch.Reihen.Where(r => !r.Geloescht))
            {
                var ser = new XElement(C + "ser", new XElement(C + "idx", new XAttribute("val", i)), new XElement(C + "order", new XAttribute("val", i)));
                if (r.NameBezug != null) ser.Add(new XElement(C + "tx", new XElement(C + "strRef", new XElement(C + "f", r.NameBezug))));
                else if (r.Name != null) ser.Add(new XElement(C + "tx", new XElement(C + "v", r.Name)));
                if (r.XValues is string x && x.Length > 0) ser.Add(new XElement(C + "cat", new XElement(C + "strRef", new XElement(C + "f", x.TrimStart('=')))));
                if (r.Values is string v && v.Length > 0) ser.Add(new XElement(C + "val", new XElement(C + "numRef", new XElement(C + "f", v.TrimStart('=')))));
                reihen.Add(ser);
                i++;
            }
            XElement art;
            var achsen = new List<XElement>();
            switch (ch.ChartType)
            {
                case XlChartType.xlPie:
                    art = new XElement(C + "pieChart", new XElement(C + "varyColors", new XAttribute("val", 1)), reihen, new XElement(C + "firstSliceAng", new XAttribute("val", 0)));
                    break;
                case XlChartType.xlLine:
                case XlChartType.xlLineMarkers:
                    art = new XElement(C + "lineChart", new XElement(C + "grouping", new XAttribute("val", "standard")), new XElement(C + "varyColors", new XAttribute("val", 0)), reihen,
                        new XElement(C + "marker", new XAttribute("val", 1)), new XElement(C + "axId", new XAttribute("val", 1)), new XElement(C + "axId", new XAttribute("val", 2)));
                    break;
                // Every type other than pie, the two line types, bar clustered and column stacked
                // becomes clustered columns here. An area or scatter chart, for example, is
                // written as columns, while Excel draws the requested type.
                default:
                    bool quer = ch.ChartType == XlChartType.xlBarClustered;
                    string gruppierung = ch.ChartType == XlChartType.xlColumnStacked ? "stacked" : "clustered";
                    art = new XElement(C + "barChart", new XElement(C + "barDir", new XAttribute("val", quer ? "bar" : "col")), new XElement(C + "grouping", new XAttribute("val", gruppierung)),
                        new XElement(C + "varyColors", new XAttribute("val", 0)), reihen,
                        gruppierung == "stacked" ? new XElement(C + "overlap", new XAttribute("val", 100)) : null,
                        new XElement(C + "axId", new XAttribute("val", 1)), new XElement(C + "axId", new XAttribute("val", 2)));
                    break;
            }
            if (ch.ChartType != XlChartType.xlPie)
            {
                achsen.Add(new XElement(C + "catAx", new XElement(C + "axId", new XAttribute("val", 1)), new XElement(C + "scaling", new XElement(C + "orientation", new XAttribute("val", "minMax"))),
                    new XElement(C + "delete", new XAttribute("val", 0)), new XElement(C + "axPos", new XAttribute("val", "b")), new XElement(C + "crossAx", new XAttribute("val", 2))));
                achsen.Add(new XElement(C + "valAx", new XElement(C + "axId", new XAttribute("val", 2)), new XElement(C + "scaling", new XElement(C + "orientation", new XAttribute("val", "minMax"))),
                    new XElement(C + "delete", new XAttribute("val", 0)), new XElement(C + "axPos", new XAttribute("val", "l")), new XElement(C + "majorGridlines"), new XElement(C + "crossAx", new XAttribute("val", 1))));
            }
            var diagramm = new XElement(C + "chart");
            if (ch.HasTitle && !string.IsNullOrEmpty(ch.ChartTitle.Text))
                diagramm.Add(new XElement(C + "title", new XElement(C + "tx", new XElement(C + "rich", new XElement(A + "bodyPr"), new XElement(A + "p", new XElement(A + "r", new XElement(A + "t", ch.ChartTitle.Text))))),
                    new XElement(C + "overlay", new XAttribute("val", 0))));
            diagramm.Add(new XElement(C + "autoTitleDeleted", new XAttribute("val", ch.HasTitle ? 0 : 1)));
            diagramm.Add(new XElement(C + "plotArea", new XElement(C + "layout"), art, achsen));
            if (ch.HasLegend) diagramm.Add(new XElement(C + "legend", new XElement(C + "legendPos", new XAttribute("val", "r")), new XElement(C + "overlay", new XAttribute("val", 0))));
            diagramm.Add(new XElement(C + "plotVisOnly", new XAttribute("val", 1)));
            var xml = new XDocument(new XElement(C + "chartSpace", new XAttribute(XNamespace.Xmlns + "c", C.NamespaceName), new XAttribute(XNamespace.Xmlns + "a", A.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "r", R.NamespaceName), diagramm));
            long Emu(double punkte) => (long)Math.Round(punkte * 12700);
            var anker = new XElement(Xdr + "absoluteAnchor",
                new XElement(Xdr + "pos", new XAttribute("x", Emu(objekt.Left)), new XAttribute("y", Emu(objekt.Top))),
                new XElement(Xdr + "ext", new XAttribute("cx", Emu(objekt.Width)), new XAttribute("cy", Emu(objekt.Height))),
                new XElement(Xdr + "graphicFrame", new XAttribute("macro", ""),
                    new XElement(Xdr + "nvGraphicFramePr", new XElement(Xdr + "cNvPr", new XAttribute("id", 1000), new XAttribute("name", objekt.Name)), new XElement(Xdr + "cNvGraphicFramePr")),
                    new XElement(Xdr + "xfrm", new XElement(A + "off", new XAttribute("x", 0), new XAttribute("y", 0)), new XElement(A + "ext", new XAttribute("cx", 0), new XAttribute("cy", 0))),
                    new XElement(A + "graphic", new XElement(A + "graphicData", new XAttribute("uri", C.NamespaceName),
                        new XElement(C + "chart", new XAttribute(XNamespace.Xmlns + "c", C.NamespaceName), new XAttribute(XNamespace.Xmlns + "r", R.NamespaceName), new XAttribute(R + "id", ""))))),
                new XElement(Xdr + "clientData"));
            return new DiagrammXml { Diagramm = xml, Anker = anker, Original = false };
        }

        /// <summary>Fügt &lt;drawing r:id&gt; an der vom Schema verlangten Stelle in das Blatt ein.</summary>
        private static void ZeichnungVerweisen(WorksheetPart teil, string id)
        {
            XDocument blatt;
            using (Stream s = teil.GetStream(FileMode.Open, FileAccess.Read)) blatt = XDocument.Load(s);
            XNamespace x = blatt.Root.Name.Namespace;
            var neu = new XElement(x + "drawing", new XAttribute(R + "id", id));
            string[] danach = { "legacyDrawing", "legacyDrawingHF", "drawingHF", "picture", "oleObjects", "controls", "webPublishItems", "tableParts", "extLst" };
            XElement vor = blatt.Root.Elements().FirstOrDefault(e => danach.Contains(e.Name.LocalName));
            if (vor != null) vor.AddBeforeSelf(neu); else blatt.Root.Add(neu);
            using (Stream s = teil.GetStream(FileMode.Create, FileAccess.Write)) blatt.Save(s);
        }

        /// <summary>Benennt in den Formeln der Diagramme ein Blatt um (wie Excel beim Umbenennen).</summary>
        internal void BlattUmbenennen(string alt, string neu)
        {
            string Bezug(string name) => name.Any(c => !char.IsLetterOrDigit(c) && c != '_') ? "'" + name.Replace("'", "''") + "'!" : name + "!";
            foreach (XElement f in Diagramm.Descendants(C + "f"))
                f.Value = f.Value.Replace("'" + alt.Replace("'", "''") + "'!", Bezug(neu)).Replace(alt + "!", Bezug(neu));
        }
    }

    public partial class Chart
    {
        internal DiagrammXml Vorlage;

        /// <summary>Übernimmt Reihen und Achsen aus dem Vorlagen-XML.</summary>
        internal void AusVorlage(DiagrammXml vorlage)
        {
            Vorlage = vorlage;
            Reihen = vorlage.Diagramm.Descendants(DiagrammXml.C + "ser").Select(s => new Series(s)).ToList();
            XElement titel = vorlage.Diagramm.Root.Element(DiagrammXml.C + "chart")?.Element(DiagrammXml.C + "title");
            HasTitle = titel != null;
            ChartTitle = new ChartTitle(this) { Text = titel == null ? "" : string.Concat(titel.Descendants(DiagrammXml.A + "t").Select(t => t.Value)) };
        }

        internal XElement AchsenXml(object typ, XlAxisGroup gruppe)
        {
            if (Vorlage == null) return null;
            int art = Convert.ToInt32(typ);
            IEnumerable<XElement> achsen = art == (int)XlAxisType.xlValue
                ? Vorlage.Diagramm.Descendants(DiagrammXml.C + "valAx")
                : Vorlage.Diagramm.Descendants().Where(e => e.Name == DiagrammXml.C + "catAx" || e.Name == DiagrammXml.C + "dateAx");
            return achsen.ElementAtOrDefault(gruppe == XlAxisGroup.xlSecondary ? 1 : 0);
        }
    }
}
