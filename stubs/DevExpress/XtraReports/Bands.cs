// Ersatz für Bänder, Berichte und Parameter der DevExpress-Berichte (DevExpress.XtraReports.UI / .Parameters):
// ein Bericht hält seine Bänder, Daten und Seiteneinstellungen; CreateDocument legt die Seiten an, ExportToPdf
// schreibt sie als PDF.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using DevExpress.Drawing;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI
{
    public enum BandKind
    {
        TopMargin,
        ReportHeader,
        PageHeader,
        GroupHeader,
        Detail,
        DetailReport,
        GroupFooter,
        ReportFooter,
        PageFooter,
        BottomMargin,
        SubBand
    }

    public enum PageBreak
    {
        None,
        BeforeBand,
        AfterBand,
        BeforeBandExceptFirstEntry,
        AfterBandExceptLastEntry
    }

    public enum PrintOnPages
    {
        AllPages,
        NotWithReportHeader,
        NotWithReportFooter,
        NotWithReportHeaderAndReportFooter
    }

    public enum GroupUnion
    {
        None,
        WholePage,
        WithFirstDetail
    }

    public enum GroupFooterUnion
    {
        None,
        WithLastDetail
    }

    public enum MultiColumnMode
    {
        None,
        UseColumnCount,
        UseColumnWidth
    }

    public class MultiColumn
    {
        public MultiColumnMode Mode { get; set; }
        public int ColumnCount { get; set; } = 1;
        public float ColumnWidth { get; set; }
        public float ColumnSpacing { get; set; }
        public ColumnLayout Layout { get; set; }
    }

    public class HierarchyPrintOptions
    {
        public float Indent { get; set; }
        public string KeyFieldName { get; set; }
        public string ParentFieldName { get; set; }
    }

    /// <summary>Wasserzeichen: ein Text mitten auf jeder Seite.</summary>
    public class XRWatermark
    {
        public string Text { get; set; } = string.Empty;
        public DXFont Font { get; set; } = new DXFont("Verdana", 72f);
        public Color ForeColor { get; set; } = Color.Red;
        public int TextTransparency { get; set; } = 50;
        public DevExpress.XtraPrinting.Drawing.ImageSource ImageSource { get; set; }
        public bool ShowBehind { get; set; } = true;
    }

    public class ReportDesignerOptions
    {
        public bool ShowPrintingWarnings { get; set; } = true;
        public bool ShowExportWarnings { get; set; } = true;
        public bool ShowDesignerHints { get; set; } = true;
    }

    public class ReportPrintOptions
    {
        public bool PrintOnEmptyDataSource { get; set; } = true;
        public int DetailCountOnEmptyDataSource { get; set; } = 1;
        public int DetailCount { get; set; }
        public bool BlankDetailCount { get; set; }
    }

    /// <summary>Gruppen- oder Sortierfeld.</summary>
    public class GroupField
    {
        public GroupField() { }

        public GroupField(string fieldName) : this(fieldName, XRColumnSortOrder.Ascending) { }

        public GroupField(string fieldName, XRColumnSortOrder sortOrder)
        {
            FieldName = fieldName;
            SortOrder = sortOrder;
        }

        public string FieldName { get; set; }
        public XRColumnSortOrder SortOrder { get; set; } = XRColumnSortOrder.Ascending;
    }

    public class GroupFieldCollection : List<GroupField>
    {
    }

    /// <summary>Band: ein Streifen des Berichts mit Elementen.</summary>
    public class Band : XRControl
    {
        public Band()
        {
            CanGrow = true;
        }

        public PageBreak PageBreak { get; set; }
        public bool KeepTogetherWithDetailReports { get; set; }
        public virtual BandKind BandKind => BandKind.Detail;

        public override SizeF SizeF
        {
            get { return new SizeF(Parent?.WidthF ?? base.SizeF.Width, base.SizeF.Height); }
            set { base.SizeF = value; }
        }
    }

    public class TopMarginBand : Band
    {
        public override BandKind BandKind => BandKind.TopMargin;
    }

    public class BottomMarginBand : Band
    {
        public override BandKind BandKind => BandKind.BottomMargin;
    }

    public class ReportHeaderBand : Band
    {
        public override BandKind BandKind => BandKind.ReportHeader;
    }

    public class ReportFooterBand : Band
    {
        public override BandKind BandKind => BandKind.ReportFooter;
        public bool PrintAtBottom { get; set; }
    }

    public class PageBand : Band
    {
        public PrintOnPages PrintOn { get; set; }
    }

    public class PageHeaderBand : PageBand
    {
        public override BandKind BandKind => BandKind.PageHeader;
    }

    public class PageFooterBand : PageBand
    {
        public override BandKind BandKind => BandKind.PageFooter;
    }

    public class DetailBand : Band
    {
        public override BandKind BandKind => BandKind.Detail;
        public GroupFieldCollection SortFields { get; } = new GroupFieldCollection();
        public MultiColumn MultiColumn { get; } = new MultiColumn();
        public HierarchyPrintOptions HierarchyPrintOptions { get; } = new HierarchyPrintOptions();
        public bool RepeatCountOnEmptyDataSource { get; set; }
    }

    public class GroupBand : Band
    {
        public int Level { get; set; }
        public bool RepeatEveryPage { get; set; }
    }

    public class GroupHeaderBand : GroupBand
    {
        public override BandKind BandKind => BandKind.GroupHeader;
        public GroupFieldCollection GroupFields { get; } = new GroupFieldCollection();
        public GroupUnion GroupUnion { get; set; }
        public ValueSuppressType SortingSummary { get; set; }
    }

    public class GroupFooterBand : GroupBand
    {
        public override BandKind BandKind => BandKind.GroupFooter;
        public GroupFooterUnion GroupUnion { get; set; }
        public bool PrintAtBottom { get; set; }
    }

    /// <summary>Bänder eines Berichts.</summary>
    public class BandCollection : IEnumerable<Band>
    {
        private readonly XRControl _bericht;

        internal BandCollection(XRControl bericht)
        {
            _bericht = bericht;
        }

        public int Count => _bericht.Controls.Count;
        public Band this[int index] => (Band)_bericht.Controls[index];
        public Band this[BandKind kind] => this.FirstOrDefault(b => b.BandKind == kind);
        public Band this[string name] => this.FirstOrDefault(b => b.Name == name);

        public int Add(Band band) => _bericht.Controls.Add(band);
        public void AddRange(Band[] bands) => _bericht.Controls.AddRange(bands);
        public void Remove(Band band) => _bericht.Controls.Remove(band);
        public bool Contains(Band band) => _bericht.Controls.Contains(band);
        public Band GetBandByType(Type type) => this.FirstOrDefault(b => type.IsInstanceOfType(b));
        public IEnumerator<Band> GetEnumerator() => _bericht.Controls.OfType<Band>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Grundlage von Bericht und Unterbericht: Bänder und Daten.</summary>
    public class XtraReportBase : Band
    {
        public XtraReportBase()
        {
            Bands = new BandCollection(this);
        }

        public BandCollection Bands { get; }
        public object DataSource { get; set; }
        public string DataMember { get; set; } = string.Empty;
        public object DataAdapter { get; set; }
        public string FilterString { get; set; } = string.Empty;
        public ReportPrintOptions ReportPrintOptions { get; } = new ReportPrintOptions();
        public CalculatedFieldCollection CalculatedFields { get; } = new CalculatedFieldCollection();

        /// <summary>Datenzeilen beim Erzeugen: Zeilen, Index der aktuellen Zeile.</summary>
        internal Datenkontext Kontext { get; set; }

        public int RowCount => Kontext?.Zeilen.Count ?? DevExpress.Data.DatenListe.Zeilen(DataSource, DataMember).Count;
        public int CurrentRowIndex => Kontext?.Index ?? -1;

        /// <summary>Wert eines Felds der aktuellen Zeile (auch aus übergeordneten Daten).</summary>
        public object GetCurrentColumnValue(string columnName)
        {
            if (Kontext != null)
                return Kontext.Feld(columnName);
            var zeilen = DevExpress.Data.DatenListe.Zeilen(DataSource, DataMember);
            return zeilen.Count > 0 ? DevExpress.Data.DatenListe.Feld(zeilen[0], columnName) : null;
        }

        public T GetCurrentColumnValue<T>(string columnName)
        {
            object wert = GetCurrentColumnValue(columnName);
            if (wert == null || wert == DBNull.Value)
                return default(T);
            if (wert is T passend)
                return passend;
            return (T)Convert.ChangeType(wert, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
        }
    }

    /// <summary>Unterbericht für Daten einer Beziehung oder Tabelle (DataMember).</summary>
    public class DetailReportBand : XtraReportBase
    {
        public override BandKind BandKind => BandKind.DetailReport;
        public int Level { get; set; }
    }

    public class XtraReportScripts : XRControlScripts
    {
        public string OnDataSourceDemanded { get; set; }
    }

    /// <summary>Bericht: Seiteneinstellungen, Bänder, Daten, Parameter; erzeugt Seiten und schreibt sie als PDF.</summary>
    public class XtraReport : XtraReportBase
    {
        private float? _dpi;
        private ReportUnit _einheit = ReportUnit.HundredthsOfAnInch;
        private PrintingSystemBase _drucksystem;

        public event EventHandler<EventArgs> DataSourceDemanded;
        public event EventHandler ParametersRequestBeforeShow;

        public XtraReport()
        {
            Font = new DXFont("Times New Roman", 9.75f);
        }

        /// <summary>Breite des Berichts: Seitenbreite ohne die Ränder.</summary>
        public override SizeF SizeF
        {
            get { return new SizeF(PageWidth - Margins.Left - Margins.Right, base.SizeF.Height); }
            set { base.SizeF = value; }
        }

        public ReportUnit ReportUnit
        {
            get { return _einheit; }
            // Setting the unit here only stores it, which changes the default Dpi below;
            // DevExpress also converts the report's existing measurements into the new unit.
            set { _einheit = value; }
        }

        public override float Dpi
        {
            get { return _dpi ?? (_einheit == ReportUnit.TenthsOfAMillimeter ? 254f : _einheit == ReportUnit.Pixels ? 96f : 100f); }
            set { _dpi = value; }
        }

        /// <summary>
        /// Choosing a paper kind here only stores the value; PageWidth and PageHeight keep whatever
        /// they hold, whereas DevExpress also sets the page size to that paper's dimensions.
        /// </summary>
        public System.Drawing.Printing.PaperKind PaperKind { get; set; } = System.Drawing.Printing.PaperKind.Letter;
        public int PageWidth { get; set; } = 850;
        public int PageHeight { get; set; } = 1100;
        public DXMargins Margins { get; set; } = new DXMargins(100f, 100f, 100f, 100f);
        /// <summary>
        /// Landscape is only a flag in this stub: PageWidth and PageHeight are not swapped, and the
        /// page builder reads them as they are, whereas in DevExpress switching to landscape swaps
        /// the page dimensions.
        /// </summary>
        public bool Landscape { get; set; }
        public float SnapGridSize { get; set; }
        public string Version { get; set; }
        public string DisplayName { get; set; }
        public bool RequestParameters { get; set; } = true;
        public bool ShowPreviewMarginLines { get; set; } = true;
        public bool ShowPrintMarginsWarning { get; set; } = true;
        public bool ShowPrintStatusDialog { get; set; } = true;
        public bool DrawGrid { get; set; }
        public string ScriptLanguage { get; set; }
        public string ScriptsSource { get; set; }
        public new XtraReportScripts Scripts { get; } = new XtraReportScripts();
        public Color PageColor { get; set; } = Color.White;
        public XRControlStyleSheet StyleSheet { get; } = new XRControlStyleSheet();
        public ReportDesignerOptions DesignerOptions { get; } = new ReportDesignerOptions();
        public XRWatermark Watermark { get; } = new XRWatermark();
        public FormattingRuleSheet FormattingRuleSheet { get; } = new FormattingRuleSheet();
        public DevExpress.XtraReports.Parameters.ParameterCollection Parameters { get; } = new DevExpress.XtraReports.Parameters.ParameterCollection();
        public IDictionary<string, string> Extensions { get; } = new Dictionary<string, string>();
        public DevExpress.XtraPrinting.ExportOptions ExportOptions => PrintingSystem.ExportOptions;

        public PrintingSystemBase PrintingSystem => _drucksystem ?? (_drucksystem = new PrintingSystem());

        /// <summary>Die Seiten des erzeugten Dokuments.</summary>
        public PageList Pages => PrintingSystem.Pages;

        internal bool Erzeugt { get; set; }

        /// <summary>Legt die Seiten an (Bänder in ihrer Folge mit den Daten).</summary>
        public void CreateDocument()
        {
            DataSourceDemanded?.Invoke(this, EventArgs.Empty);
            PrintingSystem.Pages.Clear();
            new Berichtserzeugung(this).Erzeugen();
            Erzeugt = true;
            PrintingSystem.MeldeSeitenFertig();
        }

        /// <summary>
        /// The flag is ignored and all pages are built before the call returns, unlike DevExpress,
        /// which builds them in the background when it is true.
        /// </summary>
        public void CreateDocument(bool buildPagesInBackground) => CreateDocument();

        private void SeitenSicherstellen()
        {
            if (!Erzeugt && Pages.Count == 0)
                CreateDocument();
        }

        public void ExportToPdf(string path)
        {
            SeitenSicherstellen();
            PrintingSystem.ExportToPdf(path);
        }

        public void ExportToPdf(Stream stream)
        {
            SeitenSicherstellen();
            PrintingSystem.ExportToPdf(stream);
        }

        public void ExportToPdf(string path, PdfExportOptions options)
        {
            SeitenSicherstellen();
            PrintingSystem.ExportToPdf(path, options);
        }

        public void ExportToPdf(Stream stream, PdfExportOptions options)
        {
            SeitenSicherstellen();
            PrintingSystem.ExportToPdf(stream, options);
        }

        /// <summary>Vorschau: schreibt die Seiten als PDF in den Temp-Ordner und öffnet die Datei.</summary>
        internal string VorschauZeigen(string titel = null)
        {
            if (!string.IsNullOrEmpty(titel))
                PrintingSystem.ExportOptions.Pdf.DocumentOptions.Title = titel;
            SeitenSicherstellen();
            string name = PrintingSystem.ExportOptions.PrintPreview.DefaultFileName;
            if (string.IsNullOrEmpty(name))
                name = string.IsNullOrEmpty(DisplayName) ? Name ?? GetType().Name : DisplayName;
            string pfad = Path.Combine(Path.GetTempPath(), name + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".pdf");
            foreach (var c in Path.GetInvalidFileNameChars())
                pfad = Path.Combine(Path.GetDirectoryName(pfad), Path.GetFileName(pfad).Replace(c, '_'));
            PrintingSystem.ExportToPdf(pfad);
            try
            {
                System.Diagnostics.Process.Start(pfad);
            }
            catch (Exception)
            {
                // ohne Anzeigeprogramm bleibt die Datei im Temp-Ordner
            }
            return pfad;
        }

        internal void MeldeParameter() => ParametersRequestBeforeShow?.Invoke(this, EventArgs.Empty);

        public override void BeginInit() { }
        public override void EndInit() { }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _drucksystem?.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>Zeigt, druckt oder speichert einen Bericht (hier jeweils als PDF-Datei).</summary>
    public class ReportPrintTool : IDisposable
    {
        public ReportPrintTool(XtraReport report) : this(report, true) { }

        public ReportPrintTool(XtraReport report, bool createDocument)
        {
            Report = report;
            if (createDocument)
                report.CreateDocument();
        }

        private System.Windows.Forms.Form _vorschau;

        public XtraReport Report { get; }
        public PrintingSystemBase PrintingSystem => Report.PrintingSystem;

        /// <summary>Das Vorschaufenster; sein Text wird Titel der PDF-Datei.</summary>
        public System.Windows.Forms.Form PreviewRibbonForm => _vorschau ?? (_vorschau = new System.Windows.Forms.Form());
        public System.Windows.Forms.Form PreviewForm => PreviewRibbonForm;
        private string Titel => _vorschau?.Text;
        public bool AutoShowParametersPanel { get; set; } = true;

        /// <summary>Der zuletzt geschriebene PDF-Pfad der Vorschau oder des Drucks.</summary>
        public string LetzteDatei { get; private set; }

        /// <summary>
        /// Every preview variant writes a PDF to the temp folder through VorschauZeigen and tries
        /// to open it with the system's default program instead of showing the DevExpress preview
        /// window; the look-and-feel overloads below ignore their argument.
        /// </summary>
        public void ShowPreview() => LetzteDatei = Report.VorschauZeigen(Titel);
        public void ShowPreviewDialog() => LetzteDatei = Report.VorschauZeigen(Titel);
        public void ShowRibbonPreview() => LetzteDatei = Report.VorschauZeigen(Titel);
        public void ShowRibbonPreviewDialog() => LetzteDatei = Report.VorschauZeigen(Titel);
        public void ShowPreview(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel) => ShowPreview();
        public void ShowPreviewDialog(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel) => ShowPreviewDialog();
        public void ShowRibbonPreviewDialog(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel) => ShowRibbonPreviewDialog();

        /// <summary>Drucken: es gibt hier keinen Drucker; die Seiten gehen als PDF in den Temp-Ordner.</summary>
        public void Print() => LetzteDatei = Report.VorschauZeigen(Titel);
        /// <summary>
        /// The printer name is ignored and nothing is sent to a printer.
        /// </summary>
        public void Print(string printerName) => Print();
        /// <summary>
        /// No print dialog is shown and the result is always true, whereas in DevExpress the user
        /// can cancel the dialog.
        /// </summary>
        public bool? PrintDialog()
        {
            Print();
            return true;
        }

        public void Dispose() => _vorschau?.Dispose();
    }
}

namespace DevExpress.XtraReports.Parameters
{
    /// <summary>Parameter eines Berichts; in Ausdrücken als [Parameters.Name].</summary>
    public class Parameter : Component
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public Type Type { get; set; } = typeof(string);
        public object Value { get; set; }
        public bool Visible { get; set; } = true;
        public bool MultiValue { get; set; }
        public bool AllowNull { get; set; }
    }

    public class ParameterCollection : List<Parameter>
    {
        public Parameter this[string name] => Find(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
    }
}
