// Ersatz für Microsoft Office Excel (Microsoft.Office.Interop.Excel): Arbeitsmappe und Blatt-Sammlung über ClosedXML.
// Gespeichert wird unter dem Namen, den der Aufrufer gibt; Inhalt ist immer xlsx (auch bei .xls/.xml-Namen),
// außer bei den Textformaten (CSV/Text), die als Text geschrieben werden.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>Wie im Original die Schnittstelle hinter Workbook; hier die Klasse mit allen Mitgliedern.</summary>
    public class _Workbook
    {
        private readonly Application _app;
        internal readonly XLWorkbook Xl;
        private string _pfad;
        internal string _name;
        private readonly Dictionary<IXLWorksheet, Worksheet> _blaetter = new Dictionary<IXLWorksheet, Worksheet>();
        internal IXLWorksheet _aktivesBlatt;

        internal _Workbook(Application app, XLWorkbook xl, string pfad)
        {
            _app = app;
            Xl = xl;
            _pfad = pfad;
            Sheets = new Sheets((Workbook)this);
        }

        private Charts _diagramme;
        public Charts Charts => _diagramme ?? (_diagramme = new Charts((Workbook)this));

        private Window _fenster;
        internal Window Fenster => _fenster ?? (_fenster = new Window((Workbook)this));

        public Application Application => _app;
        public Application Parent => _app;
        public Sheets Sheets { get; }
        public Sheets Worksheets => Sheets;
        public bool Saved { get; set; } = true;
        public bool ReadOnly { get; internal set; }
        public string Name => _pfad != null ? System.IO.Path.GetFileName(_pfad) : _name;
        public string FullName => _pfad ?? _name;
        public string Path => _pfad != null ? System.IO.Path.GetDirectoryName(_pfad) : "";

        internal Worksheet Blatt(IXLWorksheet ws)
        {
            if (!_blaetter.TryGetValue(ws, out Worksheet blatt))
                _blaetter[ws] = blatt = new Worksheet((Workbook)this, ws);
            return blatt;
        }

        public dynamic ActiveSheet
        {
            get
            {
                if (_aktivesBlatt == null || !Xl.Worksheets.Contains(_aktivesBlatt.Name))
                    _aktivesBlatt = Xl.Worksheets.FirstOrDefault();
                return _aktivesBlatt == null ? null : Blatt(_aktivesBlatt);
            }
        }

        public void Activate() { _app._aktiveMappe = (Workbook)this; }

        public void Save()
        {
            SaveAs(_pfad ?? System.IO.Path.Combine(Environment.CurrentDirectory, _name + ".xlsx"));
        }

        public void SaveAs(object Filename = null, object FileFormat = null, object Password = null,
            object WriteResPassword = null, object ReadOnlyRecommended = null, object CreateBackup = null,
            XlSaveAsAccessMode AccessMode = XlSaveAsAccessMode.xlNoChange, object ConflictResolution = null,
            object AddToMru = null, object TextCodepage = null, object TextVisualLayout = null, object Local = null)
        {
            string pfad = System.IO.Path.GetFullPath(Filename as string ?? FullName);
            int format = FileFormat == null || FileFormat is System.Reflection.Missing ? 0 : Convert.ToInt32(FileFormat);
            string ordner = System.IO.Path.GetDirectoryName(pfad);
            if (!string.IsNullOrEmpty(ordner)) Directory.CreateDirectory(ordner);
            // Any format other than the CSV and text cases, such as xlExcel8 or xlXMLSpreadsheet,
            // is written as xlsx content under the given name, unlike Excel, which writes the
            // requested format. Password, WriteResPassword, ReadOnlyRecommended, CreateBackup and
            // AccessMode are ignored here, while Excel applies them.
            switch ((XlFileFormat)format)
            {
                case XlFileFormat.xlCSV:
                case XlFileFormat.xlCSVWindows:
                case XlFileFormat.xlCSVMSDOS:
                case XlFileFormat.xlCSVMac:
                    // With Local true the separator here is always a semicolon, whereas Excel
                    // takes the list separator from the regional settings.
                    TextDatei.Schreiben((Worksheet)ActiveSheet, pfad, Local is bool lokal && lokal ? ";" : ",", Encoding.Default);
                    break;
                case XlFileFormat.xlCSVUTF8:
                    TextDatei.Schreiben((Worksheet)ActiveSheet, pfad, Local is bool lokal8 && lokal8 ? ";" : ",", new UTF8Encoding(true));
                    break;
                case XlFileFormat.xlUnicodeText:
                    TextDatei.Schreiben((Worksheet)ActiveSheet, pfad, "\t", Encoding.Unicode);
                    break;
                case XlFileFormat.xlCurrentPlatformText:
                case XlFileFormat.xlTextWindows:
                case XlFileFormat.xlTextMSDOS:
                    TextDatei.Schreiben((Worksheet)ActiveSheet, pfad, "\t", Encoding.Default);
                    break;
                default:
                    foreach (Worksheet blatt in _blaetter.Values) blatt.SeiteUebernehmen();
                    File.WriteAllBytes(pfad, Inhalt());
                    // Only this branch changes the path. After saving as CSV or text, Name and
                    // FullName still show the old file here, while in Excel the workbook then
                    // carries the new file's name.
                    _pfad = pfad;
                    break;
            }
            Saved = true;
        }

        public void SaveCopyAs(object Filename)
        {
            File.WriteAllBytes(System.IO.Path.GetFullPath((string)Filename), Inhalt());
        }

        /// <summary>Die Mappe als xlsx (ClosedXML), mit den Diagrammen aus der Vorlage.</summary>
        private byte[] Inhalt()
        {
            using (var speicher = new MemoryStream())
            {
                Xl.SaveAs(speicher);
                DiagrammXml.Schreiben(speicher, this, Xl.Worksheets.Select(Blatt));
                return speicher.ToArray();
            }
        }

        /// <summary>Liest die Datei; eine Excel-97-2003-Datei (OLE/BIFF) kann der Ersatz nicht lesen und meldet das.</summary>
        internal static byte[] DateiLesen(string pfad)
        {
            byte[] inhalt;
            using (var datei = new FileStream(pfad, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var speicher = new MemoryStream())
            {
                datei.CopyTo(speicher);
                inhalt = speicher.ToArray();
            }
            if (inhalt.Length >= 4 && inhalt[0] == 0xD0 && inhalt[1] == 0xCF && inhalt[2] == 0x11 && inhalt[3] == 0xE0)
                throw new NotSupportedException("'" + pfad + "' ist eine Excel-97-2003-Datei; ohne Excel lassen sich nur Dateien mit xlsx-Inhalt öffnen.");
            return inhalt;
        }

        /// <summary>Legt für die Diagramme der Vorlage die ChartObjects der Blätter an.</summary>
        internal void DiagrammeAnlegen(Dictionary<string, List<DiagrammXml>> diagramme)
        {
            foreach (IXLWorksheet ws in Xl.Worksheets)
            {
                if (!diagramme.TryGetValue(ws.Name, out List<DiagrammXml> liste)) continue;
                Worksheet blatt = Blatt(ws);
                foreach (DiagrammXml d in liste)
                {
                    var objekt = new ChartObject(blatt, d.Name ?? "Diagramm " + (blatt._diagramme.Count + 1));
                    objekt.Chart.AusVorlage(d);
                    blatt._diagramme.Add(objekt);
                }
            }
        }

        /// <summary>Nach dem Umbenennen eines Blattes zeigen die Diagrammformeln auf den neuen Namen.</summary>
        internal void BlattUmbenannt(string alt, string neu)
        {
            foreach (Worksheet blatt in _blaetter.Values)
                foreach (ChartObject d in blatt._diagramme)
                    d.Vorlage?.BlattUmbenennen(alt, neu);
        }

        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
        {
            // If SaveChanges is omitted, an unsaved workbook is closed here without asking and
            // without saving; Excel asks the user when alerts are on.
            if (SaveChanges is bool speichern && speichern)
            {
                if (Filename is string name && name.Length > 0) SaveAs(name);
                else Save();
            }
            _app.Workbooks.Liste.Remove((Workbook)this);
        }

        /// <summary>PDF-Export: die Texte der benutzten Zellen jedes Blattes, Zeile für Zeile (Spalten durch Tabulator getrennt).</summary>
        public void ExportAsFixedFormat(XlFixedFormatType Type, object Filename = null, object Quality = null,
            object IncludeDocProperties = null, object IgnorePrintAreas = null, object From = null, object To = null,
            object OpenAfterPublish = null, object FixedFormatExtClassPtr = null)
        {
            // Type is ignored, so xlTypeXPS also yields this PDF text, and From, To, Quality and
            // IgnorePrintAreas have no effect; Excel exports the printed pages in the chosen
            // format and range.
            var zeilen = new List<string>();
            foreach (IXLWorksheet ws in Xl.Worksheets)
            {
                if (zeilen.Count > 0) zeilen.Add("\f");
                zeilen.AddRange(Blatt(ws).TextZeilen());
            }
            PdfText.Schreiben(System.IO.Path.GetFullPath((string)Filename), zeilen);
        }
    }

    public class Workbook : _Workbook
    {
        internal Workbook(Application app, XLWorkbook xl, string pfad) : base(app, xl, pfad) { }
    }

    /// <summary>Die Blätter einer Mappe (Index ab 1 oder Name).</summary>
    public class Sheets : IEnumerable
    {
        private readonly Workbook _mappe;

        internal Sheets(Workbook mappe) { _mappe = mappe; }

        public Workbook Parent => _mappe;
        public Application Application => _mappe.Application;
        public int Count => _mappe.Xl.Worksheets.Count;

        [System.Runtime.CompilerServices.IndexerName("_Default")]

        public dynamic this[object Index] => get_Item(Index);

        public Worksheet get_Item(object Index)
        {
            if (Index is string name)
            {
                if (!_mappe.Xl.Worksheets.TryGetWorksheet(name, out IXLWorksheet ws))
                    throw new ArgumentException("Das Blatt '" + name + "' gibt es nicht.");
                return _mappe.Blatt(ws);
            }
            return _mappe.Blatt(_mappe.Xl.Worksheet(Convert.ToInt32(Index)));
        }

        public IEnumerator GetEnumerator() => _mappe.Xl.Worksheets.Select(ws => _mappe.Blatt(ws)).ToList().GetEnumerator();

        /// <summary>Fügt Count neue Blätter ein (vor dem aktiven Blatt, oder vor Before / nach After) und gibt das letzte zurück.</summary>
        public dynamic Add(object Before = null, object After = null, object Count = null, object Type = null)
        {
            // Type is ignored and a worksheet is always added; in Excel, xlChart adds a chart
            // sheet.
            int anzahl = Count == null || Count is System.Reflection.Missing ? 1 : Convert.ToInt32(Count);
            int position;
            if (Before is Worksheet vor) position = vor.Index;
            else if (After is Worksheet nach) position = nach.Index + 1;
            else position = ((Worksheet)_mappe.ActiveSheet)?.Index ?? 1;
            Worksheet neu = null;
            for (int i = 0; i < anzahl; i++)
            {
                int n = 1;
                while (_mappe.Xl.Worksheets.Contains("Tabelle" + n)) n++;
                IXLWorksheet ws = _mappe.Xl.Worksheets.Add("Tabelle" + n, position);
                neu = _mappe.Blatt(ws);
            }
            _mappe._aktivesBlatt = neu.Xl;
            _mappe.Saved = false;
            return neu;
        }

        /// <summary>
        /// The body is empty, so nothing is selected, unlike Excel, which selects the sheets.
        /// </summary>
        public void Select(object Replace = null) { }
    }

    /// <summary>CSV/Text lesen und schreiben (Workbooks.Open einer .csv/.txt, SaveAs mit Textformat).</summary>
    internal static class TextDatei
    {
        internal static XLWorkbook Lesen(string pfad, string trenner)
        {
            var xl = new XLWorkbook();
            IXLWorksheet ws = xl.Worksheets.Add(System.IO.Path.GetFileNameWithoutExtension(pfad).Length > 31
                ? System.IO.Path.GetFileNameWithoutExtension(pfad).Substring(0, 31) : System.IO.Path.GetFileNameWithoutExtension(pfad));
            string[] zeilen = File.ReadAllLines(pfad, Encoding.Default);
            char t = string.IsNullOrEmpty(trenner) ? (zeilen.Length > 0 && zeilen[0].Contains(";") ? ';' : zeilen.Length > 0 && zeilen[0].Contains("\t") ? '\t' : ',') : trenner[0];
            for (int z = 0; z < zeilen.Length; z++)
            {
                // Fields are split at every separator: a quoted field is not kept together, and
                // doubled quotes are not reduced. Excel's CSV import keeps a quoted separator
                // inside its field.
                string[] felder = zeilen[z].Split(t);
                for (int s = 0; s < felder.Length; s++)
                    Range.WertSetzen(ws.Cell(z + 1, s + 1), felder[s].Trim('"'));
            }
            return xl;
        }

        internal static void Schreiben(Worksheet blatt, string pfad, string trenner, Encoding kodierung)
        {
            var sb = new StringBuilder();
            IXLRange benutzt = blatt.Xl.RangeUsed();
            if (benutzt != null)
            {
                for (int z = 1; z <= benutzt.RangeAddress.LastAddress.RowNumber; z++)
                {
                    var felder = new List<string>();
                    for (int s = 1; s <= benutzt.RangeAddress.LastAddress.ColumnNumber; s++)
                    {
                        string text = blatt.Xl.Cell(z, s).GetFormattedString();
                        if (text.Contains(trenner) || text.Contains("\"") || text.Contains("\n"))
                            text = "\"" + text.Replace("\"", "\"\"") + "\"";
                        felder.Add(text);
                    }
                    sb.Append(string.Join(trenner, felder)).Append("\r\n");
                }
            }
            File.WriteAllText(pfad, sb.ToString(), kodierung);
        }
    }

    /// <summary>Excel-2003-XML-Tabelle (SpreadsheetML) lesen: je Worksheet ein Blatt, Zellwerte nach ss:Type; Stile entfallen.</summary>
    internal static class XmlTabelle
    {
        private static readonly System.Xml.Linq.XNamespace Ss = "urn:schemas-microsoft-com:office:spreadsheet";

        internal static bool Ist(byte[] inhalt)
        {
            string anfang = Encoding.UTF8.GetString(inhalt, 0, Math.Min(inhalt.Length, 4000)).TrimStart('\uFEFF', ' ', '\r', '\n', '\t');
            return anfang.StartsWith("<?xml") && anfang.Contains(Ss.NamespaceName);
        }

        internal static XLWorkbook Lesen(byte[] inhalt)
        {
            var xl = new XLWorkbook();
            System.Xml.Linq.XDocument dok = System.Xml.Linq.XDocument.Load(new MemoryStream(inhalt, false));
            foreach (var blattXml in dok.Root.Elements(Ss + "Worksheet"))
            {
                string name = (string)blattXml.Attribute(Ss + "Name") ?? "Tabelle" + (xl.Worksheets.Count + 1);
                IXLWorksheet ws = xl.Worksheets.Add(name.Length > 31 ? name.Substring(0, 31) : name);
                int z = 0;
                foreach (var zeile in System.Xml.Linq.Extensions.Elements(blattXml.Elements(Ss + "Table"), Ss + "Row"))
                {
                    z = (int?)zeile.Attribute(Ss + "Index") ?? z + 1;
                    int s = 0;
                    foreach (var zelle in zeile.Elements(Ss + "Cell"))
                    {
                        s = (int?)zelle.Attribute(Ss + "Index") ?? s + 1;
                        // Only ss:Data is read, so a cell's ss:Formula is lost; Excel opens such
                        // cells with their formulas.
                        var daten = zelle.Element(Ss + "Data");
                        if (daten != null)
                        {
                            string wert = daten.Value;
                            switch ((string)daten.Attribute(Ss + "Type"))
                            {
                                case "Number": ws.Cell(z, s).Value = double.Parse(wert, System.Globalization.CultureInfo.InvariantCulture); break;
                                case "DateTime": ws.Cell(z, s).Value = DateTime.Parse(wert, System.Globalization.CultureInfo.InvariantCulture); break;
                                case "Boolean": ws.Cell(z, s).Value = wert == "1"; break;
                                default: ws.Cell(z, s).SetValue(wert); break;
                            }
                        }
                        // MergeAcross only moves the column forward, and the cells are not merged
                        // here, while Excel merges them when opening the file.
                        s += (int?)zelle.Attribute(Ss + "MergeAcross") ?? 0;
                    }
                }
            }
            if (xl.Worksheets.Count == 0) xl.Worksheets.Add("Tabelle1");
            return xl;
        }
    }
}
