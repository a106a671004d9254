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

        /// <summary>Beim laufenden Speichern schon in einen vorhandenen Diagrammteil geschrieben.</summary>
        internal bool Geschrieben;

        internal DiagrammXml Kopie() => new DiagrammXml { Diagramm = new XDocument(Diagramm), Anker = new XElement(Anker), Original = false };

        internal string Name => Anker.Descendants(Xdr + "cNvPr").FirstOrDefault()?.Attribute("name")?.Value;

        /// <summary>Liest je Blattname die Diagramme der Datei.</summary>
        internal static Dictionary<string, List<DiagrammXml>> Lesen(byte[] inhalt)
        {
            var ergebnis = new Dictionary<string, List<DiagrammXml>>(StringComparer.OrdinalIgnoreCase);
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

        /// <summary>Schreibt die Vorlagen-Diagramme der Blätter in das von ClosedXML geschriebene Paket.</summary>
        internal static void Schreiben(MemoryStream speicher, _Workbook mappe, IEnumerable<Worksheet> blaetter)
        {
            var jeBlatt = blaetter.Where(b => b._diagramme.Any(d => d.Vorlage != null)).ToDictionary(b => b.Name, b => b._diagramme.Where(d => d.Vorlage != null).ToList(), StringComparer.OrdinalIgnoreCase);
            if (jeBlatt.Count == 0) return;
            foreach (ChartObject d in jeBlatt.Values.SelectMany(l => l)) d.Vorlage.Geschrieben = false;
            speicher.Position = 0;
            using (SpreadsheetDocument paket = SpreadsheetDocument.Open(speicher, true))
            {
                WorkbookPart teilMappe = paket.WorkbookPart;
                foreach (Oxml.Sheet blatt in teilMappe.Workbook.Sheets.Elements<Oxml.Sheet>())
                {
                    if (!jeBlatt.TryGetValue(blatt.Name.Value, out List<ChartObject> diagramme)) continue;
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
                    // durch das geänderte XML ersetzt; Diagramme kopierter Blätter kommen neu hinzu.
                    List<ChartPart> vorhanden = zeichnung.Root.Elements()
                        .Select(a => a.Descendants(C + "chart").FirstOrDefault()?.Attribute(R + "id")?.Value)
                        .Where(id => id != null).Select(id => zeichnungsTeil.GetPartById(id) as ChartPart).Where(t => t != null).ToList();
                    int n = 0;
                    foreach (ChartObject objekt in diagramme.Where(d => d.Vorlage.Original))
                    {
                        if (n >= vorhanden.Count) break;
                        using (Stream s = vorhanden[n].GetStream(FileMode.Create, FileAccess.Write)) objekt.Vorlage.Diagramm.Save(s);
                        objekt.Vorlage.Geschrieben = true;
                        n++;
                    }
                    foreach (ChartObject objekt in diagramme.Where(d => !d.Vorlage.Geschrieben))
                    {
                        ChartPart diagrammTeil = zeichnungsTeil.AddNewPart<ChartPart>();
                        XDocument xml = new XDocument(objekt.Vorlage.Diagramm);
                        foreach (XElement mitBeziehung in xml.Descendants().Where(e => e.Attributes(R + "id").Any()).ToList()) mitBeziehung.Remove();
                        using (Stream s = diagrammTeil.GetStream(FileMode.Create, FileAccess.Write)) xml.Save(s);
                        XElement anker = new XElement(objekt.Vorlage.Anker);
                        anker.Descendants(C + "chart").First().SetAttributeValue(R + "id", zeichnungsTeil.GetIdOfPart(diagrammTeil));
                        zeichnung.Root.Add(anker);
                    }
                    using (Stream s = zeichnungsTeil.GetStream(FileMode.Create, FileAccess.Write)) zeichnung.Save(s);
                }
            }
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
