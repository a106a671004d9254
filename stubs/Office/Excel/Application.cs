// Ersatz für Microsoft Office Excel (Microsoft.Office.Interop.Excel): Anwendung und Mappen-Sammlung.
// Es gibt hier kein Excel: die Mappen werden mit ClosedXML gelesen und geschrieben; Sichtbarkeit,
// Meldungen, Bildschirmaktualisierung und Berechnungsart sind einfache Eigenschaften.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>Wie im Original die Schnittstelle hinter Application; hier die Klasse mit allen Mitgliedern.</summary>
    public class _Application
    {
        internal _Application()
        {
            Workbooks = new Workbooks((Application)this);
        }

        public Workbooks Workbooks { get; }
        public Application Parent => (Application)this;
        public Application Application => (Application)this;
        public string StandardFont { get; set; } = "Calibri";
        public double StandardFontSize { get; set; } = 11;
        public string Name => "Microsoft Excel";
        /// <summary>Es gibt hier kein Excel-Fenster: 0.</summary>
        public int Hwnd => 0;
        private bool _sichtbar;

        /// <summary>
        /// Sichtbar machen "zeigt" die noch nie gespeicherten Mappen: es gibt hier kein Excel-Fenster, also werden
        /// sie als xlsx in den Ordner Excel-Ersatz im Temp-Verzeichnis geschrieben (Name der Mappe), wo man sie öffnen kann.
        /// </summary>
        public bool Visible
        {
            get => _sichtbar;
            set
            {
                _sichtbar = value;
                if (!value) return;
                string ordner = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Excel-Ersatz");
                foreach (Workbook mappe in Workbooks.Liste.Where(m => m.Path == ""))
                {
                    System.IO.Directory.CreateDirectory(ordner);
                    mappe.SaveCopyAs(System.IO.Path.Combine(ordner, System.IO.Path.GetFileNameWithoutExtension(mappe.Name) + ".xlsx"));
                }
            }
        }
        public bool DisplayAlerts { get; set; } = true;
        public bool ScreenUpdating { get; set; } = true;
        public bool Interactive { get; set; } = true;
        public bool EnableEvents { get; set; } = true;
        public bool UserControl { get; set; }
        public bool DisplayStatusBar { get; set; } = true;
        public dynamic StatusBar { get; set; } = false;
        public bool IgnoreRemoteRequests { get; set; }
        public bool DisplayFormulaBar { get; set; } = true;
        public int MeasurementUnit { get; set; } = (int)XlMeasurementUnits.xlCentimeters;
        public ErrorCheckingOptions ErrorCheckingOptions { get; } = new ErrorCheckingOptions();

        internal Range _zwischenablage;

        /// <summary>Ob kopierte Zellen in der Zwischenablage liegen; false leert sie.</summary>
        public bool CutCopyMode
        {
            get => _zwischenablage != null;
            set { if (!value) _zwischenablage = null; }
        }

        /// <summary>Das Fenster der aktiven Mappe (Fixieren, Ansicht, Gitternetz wirken auf ihr aktives Blatt).</summary>
        public Window ActiveWindow => ActiveWorkbook?.Fenster;
        public XlCalculation Calculation { get; set; } = XlCalculation.xlCalculationAutomatic;
        public XlWindowState WindowState { get; set; } = XlWindowState.xlNormal;
        public string ThousandsSeparator { get; set; } = ".";
        public string DecimalSeparator { get; set; } = ",";
        public bool UseSystemSeparators { get; set; } = true;
        public int SheetsInNewWorkbook { get; set; } = 1;

        internal Workbook _aktiveMappe;

        public Workbook ActiveWorkbook => _aktiveMappe != null && Workbooks.Liste.Contains(_aktiveMappe) ? _aktiveMappe : Workbooks.Liste.LastOrDefault();
        public dynamic ActiveSheet => ActiveWorkbook?.ActiveSheet;
        public Sheets Sheets => ActiveWorkbook?.Sheets;
        public Sheets Worksheets => ActiveWorkbook?.Worksheets;
        public Range Cells => ((Worksheet)ActiveSheet).Cells;
        public RangeAccessor Range => ((Worksheet)ActiveSheet).Range;

        /// <summary>
        /// Does nothing here; Excel recalculates all open workbooks.
        /// </summary>
        public void Calculate() { }

        public double InchesToPoints(double Inches) => Inches * 72.0;
        public double CentimetersToPoints(double Centimeters) => Centimeters * 72.0 / 2.54;

        /// <summary>Beendet "Excel": alle Mappen werden ohne Speichern geschlossen.</summary>
        public void Quit()
        {
            // No prompt is shown even when DisplayAlerts is true. Excel asks about unsaved
            // workbooks in that case.
            foreach (Workbook mappe in Workbooks.Liste.ToList())
                mappe.Close(false);
        }
    }

    public class Application : _Application
    {
        public Application() { }
    }

    public class ErrorCheckingOptions
    {
        public bool BackgroundChecking { get; set; } = true;
        public bool NumberAsText { get; set; } = true;
    }

    /// <summary>Fenster einer Mappe: Zustand und Ansicht als Eigenschaften; Fixieren und Gitternetz gehen ins aktive Blatt.</summary>
    public class Window
    {
        private readonly Workbook _mappe;

        internal Window(Workbook mappe) { _mappe = mappe; }

        private Worksheet Blatt => (Worksheet)_mappe.ActiveSheet;

        public XlWindowState WindowState { get; set; } = XlWindowState.xlNormal;
        public XlWindowView View { get; set; } = XlWindowView.xlNormalView;
        public bool Visible { get; set; } = true;
        public dynamic Caption { get; set; }
        public int SplitRow { get; set; }
        public int SplitColumn { get; set; }

        public bool FreezePanes
        {
            get => Blatt.Xl.SheetView.SplitRow > 0 || Blatt.Xl.SheetView.SplitColumn > 0;
            set
            {
                // The freeze uses only SplitRow and SplitColumn, so with both at 0 nothing is
                // frozen. Excel freezes at the active cell when no split is set.
                if (value) Blatt.Xl.SheetView.Freeze(SplitRow, SplitColumn);
                else Blatt.Xl.SheetView.Freeze(0, 0);
            }
        }

        public bool DisplayGridlines
        {
            get => Blatt.Xl.ShowGridLines;
            set => Blatt.Xl.ShowGridLines = value;
        }

        public dynamic Zoom
        {
            get => Blatt.Xl.SheetView.ZoomScale;
            set => Blatt.Xl.SheetView.ZoomScale = Convert.ToInt32(value);
        }

        public int ScrollRow { get; set; } = 1;
        public int ScrollColumn { get; set; } = 1;
    }

    public class Workbooks : IEnumerable
    {
        private readonly Application _app;
        internal readonly List<Workbook> Liste = new List<Workbook>();
        private int _neueNummer;

        internal Workbooks(Application app) { _app = app; }

        public Application Application => _app;
        public Application Parent => _app;
        public int Count => Liste.Count;

        [System.Runtime.CompilerServices.IndexerName("_Default")]

        public Workbook this[object Index]
        {
            get
            {
                if (Index is string name)
                    return Liste.First(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));
                return Liste[Convert.ToInt32(Index) - 1];
            }
        }

        public Workbook get_Item(object Index) => this[Index];

        public IEnumerator GetEnumerator() => Liste.ToList().GetEnumerator();

        /// <summary>Öffnet die Datei (xlsx-Inhalt, auch unter anderem Namen) in den Speicher; die Datei bleibt frei.</summary>
        public Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null, object Format = null,
            object Password = null, object WriteResPassword = null, object IgnoreReadOnlyRecommended = null,
            object Origin = null, object Delimiter = null, object Editable = null, object Notify = null,
            object Converter = null, object AddToMru = null, object Local = null, object CorruptLoad = null)
        {
            // Of the optional arguments only ReadOnly and Delimiter are used. A Password is
            // ignored, while Excel uses it to open a protected workbook.
            string pfad = Path.GetFullPath(Filename);
            if (!File.Exists(pfad))
                throw new FileNotFoundException("'" + Filename + "' wurde nicht gefunden.", pfad);
            XLWorkbook xl;
            Dictionary<string, List<DiagrammXml>> diagramme = null;
            string endung = Path.GetExtension(pfad).ToLowerInvariant();
            if (endung == ".csv" || endung == ".txt")
                xl = TextDatei.Lesen(pfad, Delimiter as string);
            else
            {
                byte[] inhalt = Workbook.DateiLesen(pfad);
                if (XmlTabelle.Ist(inhalt))
                    xl = XmlTabelle.Lesen(inhalt);
                else
                {
                    xl = new XLWorkbook(new MemoryStream(inhalt, false));
                    diagramme = DiagrammXml.Lesen(inhalt);
                }
            }
            var mappe = new Workbook(_app, xl, pfad);
            if (diagramme != null) mappe.DiagrammeAnlegen(diagramme);
            mappe.ReadOnly = ReadOnly is bool b && b;
            Liste.Add(mappe);
            _app._aktiveMappe = mappe;
            return mappe;
        }

        /// <summary>Neue Mappe: ohne Vorlage (oder mit einer XlWBATemplate-Zahl) leer, mit einem Dateinamen als Kopie dieser Vorlage.</summary>
        public Workbook Add(object Template = null)
        {
            _neueNummer++;
            XLWorkbook xl;
            Dictionary<string, List<DiagrammXml>> diagramme = null;
            if (Template is string vorlage && vorlage.Length > 0)
            {
                byte[] inhalt = Workbook.DateiLesen(Path.GetFullPath(vorlage));
                xl = new XLWorkbook(new MemoryStream(inhalt, false));
                diagramme = DiagrammXml.Lesen(inhalt);
            }
            else
            {
                xl = new XLWorkbook();
                // Any XlWBATemplate value gives one worksheet, even xlWBATChart, for which Excel
                // creates a workbook with one chart sheet.
                int anzahl = Template is XlWBATemplate || Template is int ? 1 : Math.Max(1, _app.SheetsInNewWorkbook);
                for (int i = 1; i <= anzahl; i++) xl.Worksheets.Add("Tabelle" + i);
            }
            var mappe = new Workbook(_app, xl, null) { _name = "Mappe" + _neueNummer };
            if (diagramme != null) mappe.DiagrammeAnlegen(diagramme);
            Liste.Add(mappe);
            _app._aktiveMappe = mappe;
            return mappe;
        }

        public void Close()
        {
            // Every workbook is closed without saving and without a prompt, whereas Excel asks
            // about unsaved changes unless DisplayAlerts is false.
            foreach (Workbook mappe in Liste.ToList()) mappe.Close(false);
        }
    }
}
