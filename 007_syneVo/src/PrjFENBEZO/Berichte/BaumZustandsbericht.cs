/*
 * Builds an A4 DevExpress report that prints one block of master data per tree, followed by two
 * nested child lists: findings and care measures. The constructor attaches the given DataSet and
 * points the main band at the view table. Each child band is pointed at a relation path off that
 * table. The constructor then adds a hidden int parameter and binds every label and cell. The
 * Filter setter turns a comma list of ids into the report's FilterString. During printing,
 * Detail_BeforePrint switches page breaks depending on how many child rows the current tree has,
 * and the header line's handlers use _aktuelleBaumId to tell a new tree from a continued one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;


namespace PrjFENBEZO.Berichte
{
  /// <summary>
  /// InitializeComponent must run before any band or control field is touched, because every
  /// designer field is created there.
  /// </summary>
  public class BaumZustandsbericht : DevExpress.XtraReports.UI.XtraReport
  {
    /// <summary>
    /// The DataSet handed to the constructor, used both as the report's DataSource and as the
    /// source object for the master label bindings.
    /// </summary>
    private readonly DataSet _dataSet;

    /// <summary>
    /// BAUM_ID seen at the last page header; it starts at 0, so the first header with a nonzero id
    /// counts as a new tree.
    /// </summary>
    private int _aktuelleBaumId;

    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Starts empty, so Filter returns an empty string until it is set.
    /// </summary>
    private string _filterString = String.Empty;

    /// <summary>
    /// Der auszuwertende Filter als kommagetrennte Liste von BAUM_ID-Einträgen.<br/>
    /// Beispiel: 86,180
    /// </summary>
    public string Filter
    {
      get { return _filterString; }
      set
      {
        // The value is inserted unchanged into the filter expression, e.g. "86,180" becomes
        // "[baum_id] in (86,180)".
        _filterString = value;
        FilterString = string.Format("[baum_id] in ({0})", _filterString);
      }

    }

    #region Konstruktor

    public BaumZustandsbericht(DataSet dataSet)
    {
      // Runs first because DetailReportBefunde and DetailReportPflegemassnahmen are only created
      // inside InitializeComponent; the DataMember assignments below would otherwise hit null
      // fields.
      InitializeComponent();

      _dataSet = dataSet;
      this.DataSource = _dataSet;
      // The master band iterates rows of this table in the DataSet; the child paths below append a
      // relation name to it.
      this.DataMember = "v_bericht_baumzustand_stammdat";
      // The path "table.relation" makes the band iterate only the child rows related to the
      // current tree row, so that relation must exist in the DataSet.
      this.DetailReportBefunde.DataMember = "v_bericht_baumzustand_stammdat.begehung_befunde_relation";
      // Without this, the header band with the "Befunde" title and column captions would still
      // print for a tree with no findings.
      this.DetailReportBefunde.ReportPrintOptions.PrintOnEmptyDataSource = false;
      this.DetailReportPflegemassnahmen.DataMember = "v_bericht_baumzustand_stammdat.begehung_pflege_relation";
      this.DetailReportPflegemassnahmen.ReportPrintOptions.PrintOnEmptyDataSource = false;

      // Registered as hidden, so no parameter prompt is shown before the preview.
      Parameter parameter = new Parameter();
      parameter.Name = "baum_id";
      parameter.Type = typeof(int);
      parameter.Visible = false;
      this.Parameters.Add(parameter);

      // Called after DataSource and DataMember are set, so the bindings apply to the already
      // configured source.
      SetzeDataBindings();
    }

    #endregion

    #region Private Methoden

    private void SetzeDataBindings()
    {
      // The members are bare column names of the master table, so each label shows the value of
      // the tree row currently being printed.
      _dataBaumNummer.DataBindings.Add("Text", _dataSet, "baumnummer");
      _dataBaumart.DataBindings.Add("Text", _dataSet, "baumart");
      _dataStadtteil.DataBindings.Add("Text", _dataSet, "stadtteil");
      _dataAnlage.DataBindings.Add("Text", _dataSet, "anlage");
      _dataStandort.DataBindings.Add("Text", _dataSet, "standort");
      _dataHausnummer.DataBindings.Add("Text", _dataSet, "hausnummer");
      _dataLageinfo.DataBindings.Add("Text", _dataSet, "lageinfo");
      _dataStammdurchmesser.DataBindings.Add("Text", _dataSet, "stammdurchmesser");
      _dataKronendurchmesser.DataBindings.Add("Text", _dataSet, "kronendurchmesser");
      _dataHoehe.DataBindings.Add("Text", _dataSet, "hoehe");
      _dataAnzahlStaemme.DataBindings.Add("Text", _dataSet, "anzahl_staemme");
      _dataPflanzjahr.DataBindings.Add("Text", _dataSet, "pflanzjahr");
      _dataFaelljahr.DataBindings.Add("Text", _dataSet, "faelljahr");
      _dataAlter.DataBindings.Add("Text", _dataSet, "alter_baum");
      _dataZyklus.DataBindings.Add("Text", _dataSet, "untersuchungstakt");
      _dataBegehung.DataBindings.Add("Text", _dataSet, "begehung");
      // The fourth argument is a format string; a date value prints as e.g. 07.03.2021.
      _dataBegutachtungsdatum.DataBindings.Add("Text", _dataSet, "datum", "{0:dd.MM.yyyy}");
      _dataBegutachter.DataBindings.Add("Text", _dataSet, "begutachter");
      _dataVitalitaet.DataBindings.Add("Text", _dataSet, "vitalitaet");
      _dataGefahrbaum.DataBindings.Add("Text", _dataSet, "gefahrbaum");
      _dataSchadbaum.DataBindings.Add("Text", _dataSet, "schadbaum");
      _dataWeitereUntersuchungNotwendig.DataBindings.Add("Text", _dataSet, "weitereuntersuchung_notwendig");
      _dataGutachtenNotwendig.DataBindings.Add("Text", _dataSet, "gutachten_notwendig");
      _dataBemerkungBegehung.DataBindings.Add("Text", _dataSet, "bemerkungen");

      // A null source lets the cell use the report's data source; the relation prefix ties it to
      // the current child row of the findings band.
      _cellBefundeZone.DataBindings.Add("Text", null, "begehung_befunde_relation.zone");
      _cellBefundeBefund.DataBindings.Add("Text", null, "begehung_befunde_relation.befund_kommentar");
      _cellBefundeIntensitaet.DataBindings.Add("Text", null, "begehung_befunde_relation.intensitaet");

      _cellPflegeZone.DataBindings.Add("Text", null, "begehung_pflege_relation.zone");
      _cellPflegeArt.DataBindings.Add("Text", null, "begehung_pflege_relation.art");
      _cellPflegePrioritaet.DataBindings.Add("Text", null, "begehung_pflege_relation.prioritaet");
      // Same day.month.year format as the inspection date in the master block.
      _cellPflegeErledigtAm.DataBindings.Add("Text", null, "begehung_pflege_relation.erledigt_am", "{0:dd.MM.yyyy}");
      _cellPflegeBemerkungen.DataBindings.Add("Text", null, "begehung_pflege_relation.bemerkungen");
    }

    #endregion

    #region Ereignisbehandlung

    /// <summary>
    /// Beim Anzeigen der Detail-Section (die als Rumpf des Berichtes angesehen werden kann) wird geprüft, ob <br/>
    /// Befunde oder Pflegemaßnahmen vorliegen.<br/>
    /// Ist dies nicht der Fall, wird der Seitenumbruch am Ende der Detail-Section aktiviert.<br/>
    /// Liegen keine Pflegemaßnahmen vor, erhalten die Befunde einen Seitenumbruch vor dem Band (außer beim ersten Eintrag),<br/>
    /// andernfalls wird für die Befunde kein Seitenumbruch gesetzt.
    /// </summary>
    private void Detail_BeforePrint(object sender, CancelEventArgs e)
    {
      // Prüfung, ob Seitenvorschub nötig ist.
      if (this.DetailReportBefunde.RowCount == 0 && this.DetailReportPflegemassnahmen.RowCount == 0)
      {
        // Es liegen weder Befunde noch Pflegemaßnahmen vor - folglich muss gewechselt werden.
        _pageBreakDetail.Visible = true;
      }
      else
      {
        // With at least one child row the forced break stays off; the break before the next tree
        // then comes from the child band settings below and in the designer.
        _pageBreakDetail.Visible = false;
      }

      // The care-measure band already carries BeforeBandExceptFirstEntry from the designer. If it
      // has no rows, the findings band takes over that setting, so one of the two printed child
      // bands always has it.
      if (this.DetailReportPflegemassnahmen.RowCount == 0)
      {
        // Case trace: findings 3, care 0 gives findings BeforeBandExceptFirstEntry and the Detail
        // break hidden. Findings 0, care 0 gives the Detail break visible.
        this.DetailReportBefunde.PageBreak = PageBreak.BeforeBandExceptFirstEntry;
      }
      else
      {
        // When care measures exist, the findings print straight after the master block without a
        // break of their own.
        this.DetailReportBefunde.PageBreak = PageBreak.None;
      }
    }

    /// <summary>
    /// In diesem Fall wurde eine kleine trennende Linie am Fuß des <see cref="PageHeader"/>-Abschnitts eingefügt, um die fortlaufende Gestaltung
    /// des Zustandsberichts aufzulockern.<br/>
    /// Beginnt mit der Seite ein neuer Baum, wird die Linie ausgeblendet; wird derselbe Baum auf einer Folgeseite fortgesetzt,
    /// ist die Linie sichtbar.
    /// </summary>
    private void _trennliniePageHeader_BeforePrint(object sender, CancelEventArgs e)
    {
      // Reads the id of the current master row; a null value converts to 0 through
      // Convert.ToInt32.
      int id = System.Convert.ToInt32(this.GetCurrentColumnValue("BAUM_ID"));

      // Trace for pages with ids 86, 86, 180: page 1 sees 86 ≠ 0 and hides the line. Page 2 sees
      // 86 again and shows it. Page 3 sees 180 and hides it.
      if (id != _aktuelleBaumId)
      {
        // Stored here so the next page header can compare against it; this state is shared across
        // all PageHeader prints of one document build.
        _aktuelleBaumId = id;
        _trennliniePageHeader.Visible = false;
      }
      else
      {
        _trennliniePageHeader.Visible = true;
      }
    }

    /// <summary>
    /// Vermeidet einen leeren Druck der Linie. Mittels CancelEventArgs.Cancel wird das Drucken der Linie auf der Seite im Falle
    /// des PageIndex == 0 unterdrückt.
    /// </summary>
    private void _trennliniePageHeader_PrintOnPage(object sender, PrintOnPageEventArgs e)
    {
      // PageIndex is zero-based, so this suppresses the line on the first page, even when
      // BeforePrint left it visible.
      if (e.PageIndex == 0)
      {
        e.Cancel = true;
      }
    }


    #endregion

    #region Entwurfs-Code

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // Releases the container only on explicit disposal, then lets XtraReport release its own
      // resources.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Vom Designer generierte Felder

    /// <summary>
    /// Sizes and positions set in InitializeComponent are in tenths of a millimetre (Dpi 254), on
    /// an A4 page of 2100 by 2970.
    /// </summary>
    private DevExpress.XtraReports.UI.TopMarginBand _randOben;
    private DevExpress.XtraReports.UI.BottomMarginBand _randUnten;
    private DevExpress.XtraReports.UI.DetailBand Detail;
    private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
    private DevExpress.XtraReports.UI.XRPictureBox _logoBox;
    private DevExpress.XtraReports.UI.XRPageInfo _seiteXVonPageInfo;
    private DevExpress.XtraReports.UI.XRPageInfo _datumPageInfo;
    private DevExpress.XtraReports.UI.XRLabel _lblBaumNummer;
    private DevExpress.XtraReports.UI.XRLabel _lblUeberschrift;
    private DevExpress.XtraReports.UI.XRLabel _dataBaumNummer;
    private DevExpress.XtraReports.UI.XRPanel _panelLage;
    private DevExpress.XtraReports.UI.XRLabel _dataLageinfo;
    private DevExpress.XtraReports.UI.XRLabel _dataHausnummer;
    private DevExpress.XtraReports.UI.XRLabel _dataStandort;
    private DevExpress.XtraReports.UI.XRLabel _dataAnlage;
    private DevExpress.XtraReports.UI.XRLabel _dataStadtteil;
    private DevExpress.XtraReports.UI.XRLabel _lblLageinfo;
    private DevExpress.XtraReports.UI.XRLabel _lblHausnummer;
    private DevExpress.XtraReports.UI.XRLabel _lblStandort;
    private DevExpress.XtraReports.UI.XRLabel _lblAnlage;
    private DevExpress.XtraReports.UI.XRLabel _lblStadtteil;
    private DevExpress.XtraReports.UI.XRLabel _lblLage;
    private DevExpress.XtraReports.UI.XRPanel _panelEigenschaften;
    private DevExpress.XtraReports.UI.XRLabel _lblAnzahlStaemme;
    private DevExpress.XtraReports.UI.XRLabel _lblHoehe;
    private DevExpress.XtraReports.UI.XRLabel _lblKronendurchmesser;
    private DevExpress.XtraReports.UI.XRLabel _lblStammdurchmesser;
    private DevExpress.XtraReports.UI.XRLabel _lblEigenschaften;
    private DevExpress.XtraReports.UI.XRLabel _dataBaumart;
    private DevExpress.XtraReports.UI.XRLabel _dataAnzahlStaemme;
    private DevExpress.XtraReports.UI.XRLabel _dataHoehe;
    private DevExpress.XtraReports.UI.XRLabel _dataKronendurchmesser;
    private DevExpress.XtraReports.UI.XRLabel _dataStammdurchmesser;
    private DevExpress.XtraReports.UI.XRLabel _lblZyklus;
    private DevExpress.XtraReports.UI.XRLabel _lblFaelljahr;
    private DevExpress.XtraReports.UI.XRLabel _lblPflanzjahr;
    private DevExpress.XtraReports.UI.XRLabel _dataZyklus;
    private DevExpress.XtraReports.UI.XRLabel _dataPflanzjahr;
    private DevExpress.XtraReports.UI.XRLabel _dataFaelljahr;
    /// <summary>
    /// Level 0 places the findings band before the care-measure band (Level 1) under each tree.
    /// </summary>
    private DevExpress.XtraReports.UI.DetailReportBand DetailReportBefunde;
    private DevExpress.XtraReports.UI.DetailBand Detail1;
    private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
    private DevExpress.XtraReports.UI.XRLabel _lblBegehung;
    private DevExpress.XtraReports.UI.XRPanel _panelBegehung;
    private DevExpress.XtraReports.UI.XRLabel _lblBegutachter;
    private DevExpress.XtraReports.UI.XRLabel _dataBegutachter;
    private DevExpress.XtraReports.UI.XRLabel _lblBegutachtungsdatum;
    private DevExpress.XtraReports.UI.XRLabel _dataBegutachtungsdatum;
    private DevExpress.XtraReports.UI.XRLabel _dataBegehung;
    private DevExpress.XtraReports.UI.XRLabel _dataVitalitaet;
    private DevExpress.XtraReports.UI.XRLabel _lblVitalitaet;
    private DevExpress.XtraReports.UI.XRLabel _dataGutachtenNotwendig;
    private DevExpress.XtraReports.UI.XRLabel _lblGutachtenNotwendig;
    private DevExpress.XtraReports.UI.XRLabel _lblWeitereUntersuchungNotwendig;
    private DevExpress.XtraReports.UI.XRLabel _dataWeitereUntersuchungNotwendig;
    private DevExpress.XtraReports.UI.XRLabel _lblSchadbaum;
    private DevExpress.XtraReports.UI.XRLabel _dataSchadbaum;
    private DevExpress.XtraReports.UI.XRLabel _dataGefahrbaum;
    private DevExpress.XtraReports.UI.XRLabel _lblGefahrbaum;
    private DevExpress.XtraReports.UI.XRLabel _lblBemerkungBegehung;
    private DevExpress.XtraReports.UI.XRLabel _dataBemerkungBegehung;
    private DevExpress.XtraReports.UI.XRLabel _lblBefunde;
    private DevExpress.XtraReports.UI.XRTable _tableBefundeWerte;
    private DevExpress.XtraReports.UI.XRTableRow xrTableRow2;
    private DevExpress.XtraReports.UI.XRTableCell _cellBefundeZone;
    private DevExpress.XtraReports.UI.XRTableCell _cellBefundeBefund;
    private DevExpress.XtraReports.UI.XRTableCell _cellBefundeIntensitaet;
    private DevExpress.XtraReports.UI.XRTable _tableBefundeHeader;
    private DevExpress.XtraReports.UI.XRTableRow xrTableRow1;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCell1;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCell2;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCell3;
    private DevExpress.XtraReports.UI.DetailReportBand DetailReportPflegemassnahmen;
    private DevExpress.XtraReports.UI.DetailBand Detail2;
    private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader1;
    private DevExpress.XtraReports.UI.XRTable xrTable2;
    private DevExpress.XtraReports.UI.XRTableRow xrTableRow4;
    private DevExpress.XtraReports.UI.XRTableCell _cellPflegeZone;
    private DevExpress.XtraReports.UI.XRTableCell _cellPflegePrioritaet;
    private DevExpress.XtraReports.UI.XRTableCell _cellPflegeBemerkungen;
    private DevExpress.XtraReports.UI.XRTable xrTable1;
    private DevExpress.XtraReports.UI.XRTableRow xrTableRow3;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCell4;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCell10;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCell11;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCell5;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCell6;
    private DevExpress.XtraReports.UI.XRLabel _lblPflegemassnahmen;
    private DevExpress.XtraReports.UI.XRTableCell _cellPflegeArt;
    private DevExpress.XtraReports.UI.XRTableCell _cellPflegeErledigtAm;
    private XRLabel _dataAlter;
    private XRLabel _lblAlter;
    /// <summary>
    /// Placed at y 935 at the bottom of the 940-high Detail band, so when made visible it starts a
    /// new page right after the master block.
    /// </summary>
    private XRPageBreak _pageBreakDetail;
    /// <summary>
    /// Drawn near the bottom of the page header; its visibility is set per page by the two handlers
    /// above.
    /// </summary>
    private XRLine _trennliniePageHeader;
    private XRControlStyle stilHintergrundRot;
    /// <summary>
    /// Applied through expression bindings when Schadbaum or Gefahrbaum shows "ja", or when a care
    /// measure's priority shows "hoch".
    /// </summary>
    private XRControlStyle stilTextRot;

    #endregion

    #region Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaumZustandsbericht));
      this._randOben = new DevExpress.XtraReports.UI.TopMarginBand();
      this._randUnten = new DevExpress.XtraReports.UI.BottomMarginBand();
      this._seiteXVonPageInfo = new DevExpress.XtraReports.UI.XRPageInfo();
      this.Detail = new DevExpress.XtraReports.UI.DetailBand();
      this._panelBegehung = new DevExpress.XtraReports.UI.XRPanel();
      this._lblBemerkungBegehung = new DevExpress.XtraReports.UI.XRLabel();
      this._dataBemerkungBegehung = new DevExpress.XtraReports.UI.XRLabel();
      this._dataGutachtenNotwendig = new DevExpress.XtraReports.UI.XRLabel();
      this._lblGutachtenNotwendig = new DevExpress.XtraReports.UI.XRLabel();
      this._lblWeitereUntersuchungNotwendig = new DevExpress.XtraReports.UI.XRLabel();
      this._dataWeitereUntersuchungNotwendig = new DevExpress.XtraReports.UI.XRLabel();
      this._lblSchadbaum = new DevExpress.XtraReports.UI.XRLabel();
      this._dataSchadbaum = new DevExpress.XtraReports.UI.XRLabel();
      this._dataGefahrbaum = new DevExpress.XtraReports.UI.XRLabel();
      this._lblGefahrbaum = new DevExpress.XtraReports.UI.XRLabel();
      this._dataVitalitaet = new DevExpress.XtraReports.UI.XRLabel();
      this._lblVitalitaet = new DevExpress.XtraReports.UI.XRLabel();
      this._lblBegutachter = new DevExpress.XtraReports.UI.XRLabel();
      this._dataBegutachter = new DevExpress.XtraReports.UI.XRLabel();
      this._lblBegutachtungsdatum = new DevExpress.XtraReports.UI.XRLabel();
      this._dataBegutachtungsdatum = new DevExpress.XtraReports.UI.XRLabel();
      this._dataBegehung = new DevExpress.XtraReports.UI.XRLabel();
      this._lblBegehung = new DevExpress.XtraReports.UI.XRLabel();
      this._panelEigenschaften = new DevExpress.XtraReports.UI.XRPanel();
      this._dataAlter = new DevExpress.XtraReports.UI.XRLabel();
      this._lblAlter = new DevExpress.XtraReports.UI.XRLabel();
      this._dataZyklus = new DevExpress.XtraReports.UI.XRLabel();
      this._dataPflanzjahr = new DevExpress.XtraReports.UI.XRLabel();
      this._dataFaelljahr = new DevExpress.XtraReports.UI.XRLabel();
      this._dataAnzahlStaemme = new DevExpress.XtraReports.UI.XRLabel();
      this._dataHoehe = new DevExpress.XtraReports.UI.XRLabel();
      this._dataKronendurchmesser = new DevExpress.XtraReports.UI.XRLabel();
      this._dataStammdurchmesser = new DevExpress.XtraReports.UI.XRLabel();
      this._lblZyklus = new DevExpress.XtraReports.UI.XRLabel();
      this._lblFaelljahr = new DevExpress.XtraReports.UI.XRLabel();
      this._lblPflanzjahr = new DevExpress.XtraReports.UI.XRLabel();
      this._lblAnzahlStaemme = new DevExpress.XtraReports.UI.XRLabel();
      this._lblHoehe = new DevExpress.XtraReports.UI.XRLabel();
      this._lblKronendurchmesser = new DevExpress.XtraReports.UI.XRLabel();
      this._lblStammdurchmesser = new DevExpress.XtraReports.UI.XRLabel();
      this._lblEigenschaften = new DevExpress.XtraReports.UI.XRLabel();
      this._panelLage = new DevExpress.XtraReports.UI.XRPanel();
      this._dataLageinfo = new DevExpress.XtraReports.UI.XRLabel();
      this._dataHausnummer = new DevExpress.XtraReports.UI.XRLabel();
      this._dataStandort = new DevExpress.XtraReports.UI.XRLabel();
      this._dataAnlage = new DevExpress.XtraReports.UI.XRLabel();
      this._dataStadtteil = new DevExpress.XtraReports.UI.XRLabel();
      this._lblLageinfo = new DevExpress.XtraReports.UI.XRLabel();
      this._lblHausnummer = new DevExpress.XtraReports.UI.XRLabel();
      this._lblStandort = new DevExpress.XtraReports.UI.XRLabel();
      this._lblAnlage = new DevExpress.XtraReports.UI.XRLabel();
      this._lblStadtteil = new DevExpress.XtraReports.UI.XRLabel();
      this._lblLage = new DevExpress.XtraReports.UI.XRLabel();
      this.PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
      this._dataBaumart = new DevExpress.XtraReports.UI.XRLabel();
      this._lblUeberschrift = new DevExpress.XtraReports.UI.XRLabel();
      this._dataBaumNummer = new DevExpress.XtraReports.UI.XRLabel();
      this._lblBaumNummer = new DevExpress.XtraReports.UI.XRLabel();
      this._datumPageInfo = new DevExpress.XtraReports.UI.XRPageInfo();
      this._logoBox = new DevExpress.XtraReports.UI.XRPictureBox();
      this.DetailReportBefunde = new DevExpress.XtraReports.UI.DetailReportBand();
      this.Detail1 = new DevExpress.XtraReports.UI.DetailBand();
      this._tableBefundeWerte = new DevExpress.XtraReports.UI.XRTable();
      this.xrTableRow2 = new DevExpress.XtraReports.UI.XRTableRow();
      this._cellBefundeZone = new DevExpress.XtraReports.UI.XRTableCell();
      this._cellBefundeBefund = new DevExpress.XtraReports.UI.XRTableCell();
      this._cellBefundeIntensitaet = new DevExpress.XtraReports.UI.XRTableCell();
      this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
      this._tableBefundeHeader = new DevExpress.XtraReports.UI.XRTable();
      this.xrTableRow1 = new DevExpress.XtraReports.UI.XRTableRow();
      this.xrTableCell1 = new DevExpress.XtraReports.UI.XRTableCell();
      this.xrTableCell2 = new DevExpress.XtraReports.UI.XRTableCell();
      this.xrTableCell3 = new DevExpress.XtraReports.UI.XRTableCell();
      this._lblBefunde = new DevExpress.XtraReports.UI.XRLabel();
      this.DetailReportPflegemassnahmen = new DevExpress.XtraReports.UI.DetailReportBand();
      this.Detail2 = new DevExpress.XtraReports.UI.DetailBand();
      this.xrTable2 = new DevExpress.XtraReports.UI.XRTable();
      this.xrTableRow4 = new DevExpress.XtraReports.UI.XRTableRow();
      this._cellPflegeZone = new DevExpress.XtraReports.UI.XRTableCell();
      this._cellPflegeArt = new DevExpress.XtraReports.UI.XRTableCell();
      this._cellPflegePrioritaet = new DevExpress.XtraReports.UI.XRTableCell();
      this._cellPflegeErledigtAm = new DevExpress.XtraReports.UI.XRTableCell();
      this._cellPflegeBemerkungen = new DevExpress.XtraReports.UI.XRTableCell();
      this.ReportHeader1 = new DevExpress.XtraReports.UI.ReportHeaderBand();
      this.xrTable1 = new DevExpress.XtraReports.UI.XRTable();
      this.xrTableRow3 = new DevExpress.XtraReports.UI.XRTableRow();
      this.xrTableCell4 = new DevExpress.XtraReports.UI.XRTableCell();
      this.xrTableCell10 = new DevExpress.XtraReports.UI.XRTableCell();
      this.xrTableCell11 = new DevExpress.XtraReports.UI.XRTableCell();
      this.xrTableCell5 = new DevExpress.XtraReports.UI.XRTableCell();
      this.xrTableCell6 = new DevExpress.XtraReports.UI.XRTableCell();
      this._lblPflegemassnahmen = new DevExpress.XtraReports.UI.XRLabel();
      this._pageBreakDetail = new DevExpress.XtraReports.UI.XRPageBreak();
      this._trennliniePageHeader = new DevExpress.XtraReports.UI.XRLine();
      this.stilHintergrundRot = new DevExpress.XtraReports.UI.XRControlStyle();
      this.stilTextRot = new DevExpress.XtraReports.UI.XRControlStyle();
      ((System.ComponentModel.ISupportInitialize)(this._tableBefundeWerte)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._tableBefundeHeader)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.xrTable2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.xrTable1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      // 
      // _randOben
      // 
      this._randOben.Dpi = 254F;
      this._randOben.HeightF = 150F;
      this._randOben.Name = "_randOben";
      // 
      // _randUnten
      // 
      this._randUnten.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this._seiteXVonPageInfo});
      this._randUnten.Dpi = 254F;
      this._randUnten.HeightF = 150F;
      this._randUnten.Name = "_randUnten";
      // 
      // _seiteXVonPageInfo
      // 
      this._seiteXVonPageInfo.Dpi = 254F;
      this._seiteXVonPageInfo.LocationFloat = new DevExpress.Utils.PointFloat(675F, 50F);
      this._seiteXVonPageInfo.Name = "_seiteXVonPageInfo";
      this._seiteXVonPageInfo.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._seiteXVonPageInfo.SizeF = new System.Drawing.SizeF(400F, 50F);
      this._seiteXVonPageInfo.StylePriority.UseTextAlignment = false;
      this._seiteXVonPageInfo.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
      this._seiteXVonPageInfo.TextFormatString = "Seite {0} von {1}";
      // 
      // Detail
      // 
      this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this._pageBreakDetail,
            this._panelBegehung,
            this._panelEigenschaften,
            this._panelLage});
      this.Detail.Dpi = 254F;
      this.Detail.HeightF = 940.08F;
      this.Detail.HierarchyPrintOptions.Indent = 20F;
      this.Detail.Name = "Detail";
      this.Detail.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.Detail_BeforePrint);
      // 
      // _panelBegehung
      // 
      this._panelBegehung.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Top;
      this._panelBegehung.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this._lblBemerkungBegehung,
            this._dataBemerkungBegehung,
            this._dataGutachtenNotwendig,
            this._lblGutachtenNotwendig,
            this._lblWeitereUntersuchungNotwendig,
            this._dataWeitereUntersuchungNotwendig,
            this._lblSchadbaum,
            this._dataSchadbaum,
            this._dataGefahrbaum,
            this._lblGefahrbaum,
            this._dataVitalitaet,
            this._lblVitalitaet,
            this._lblBegutachter,
            this._dataBegutachter,
            this._lblBegutachtungsdatum,
            this._dataBegutachtungsdatum,
            this._dataBegehung,
            this._lblBegehung});
      this._panelBegehung.Dpi = 254F;
      this._panelBegehung.LocationFloat = new DevExpress.Utils.PointFloat(0F, 650F);
      this._panelBegehung.Name = "_panelBegehung";
      this._panelBegehung.SizeF = new System.Drawing.SizeF(1775F, 280F);
      this._panelBegehung.StylePriority.UseBorders = false;
      // 
      // _lblBemerkungBegehung
      // 
      this._lblBemerkungBegehung.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblBemerkungBegehung.CanGrow = false;
      this._lblBemerkungBegehung.Dpi = 254F;
      this._lblBemerkungBegehung.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._lblBemerkungBegehung.LocationFloat = new DevExpress.Utils.PointFloat(25.00003F, 210.0001F);
      this._lblBemerkungBegehung.Name = "_lblBemerkungBegehung";
      this._lblBemerkungBegehung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblBemerkungBegehung.SizeF = new System.Drawing.SizeF(180F, 45F);
      this._lblBemerkungBegehung.StylePriority.UseBorders = false;
      this._lblBemerkungBegehung.StylePriority.UseFont = false;
      this._lblBemerkungBegehung.Text = "Bemerkung:";
      // 
      // _dataBemerkungBegehung
      // 
      this._dataBemerkungBegehung.AutoWidth = true;
      this._dataBemerkungBegehung.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._dataBemerkungBegehung.Dpi = 254F;
      this._dataBemerkungBegehung.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._dataBemerkungBegehung.LocationFloat = new DevExpress.Utils.PointFloat(205F, 210.0001F);
      this._dataBemerkungBegehung.Multiline = true;
      this._dataBemerkungBegehung.Name = "_dataBemerkungBegehung";
      this._dataBemerkungBegehung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._dataBemerkungBegehung.SizeF = new System.Drawing.SizeF(1055F, 45F);
      this._dataBemerkungBegehung.StylePriority.UseBorders = false;
      this._dataBemerkungBegehung.StylePriority.UseFont = false;
      // 
      // _dataGutachtenNotwendig
      // 
      this._dataGutachtenNotwendig.AutoWidth = true;
      this._dataGutachtenNotwendig.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._dataGutachtenNotwendig.CanGrow = false;
      this._dataGutachtenNotwendig.Dpi = 254F;
      this._dataGutachtenNotwendig.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._dataGutachtenNotwendig.LocationFloat = new DevExpress.Utils.PointFloat(1180F, 165F);
      this._dataGutachtenNotwendig.Name = "_dataGutachtenNotwendig";
      this._dataGutachtenNotwendig.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._dataGutachtenNotwendig.SizeF = new System.Drawing.SizeF(80F, 45F);
      this._dataGutachtenNotwendig.StylePriority.UseBorders = false;
      this._dataGutachtenNotwendig.StylePriority.UseFont = false;
      // 
      // _lblGutachtenNotwendig
      // 
      this._lblGutachtenNotwendig.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblGutachtenNotwendig.CanGrow = false;
      this._lblGutachtenNotwendig.Dpi = 254F;
      this._lblGutachtenNotwendig.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._lblGutachtenNotwendig.LocationFloat = new DevExpress.Utils.PointFloat(749.9999F, 165F);
      this._lblGutachtenNotwendig.Name = "_lblGutachtenNotwendig";
      this._lblGutachtenNotwendig.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblGutachtenNotwendig.SizeF = new System.Drawing.SizeF(430.0001F, 45F);
      this._lblGutachtenNotwendig.StylePriority.UseBorders = false;
      this._lblGutachtenNotwendig.StylePriority.UseFont = false;
      this._lblGutachtenNotwendig.Text = "Gutachten notwendig:";
      // 
      // _lblWeitereUntersuchungNotwendig
      // 
      this._lblWeitereUntersuchungNotwendig.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblWeitereUntersuchungNotwendig.CanGrow = false;
      this._lblWeitereUntersuchungNotwendig.Dpi = 254F;
      this._lblWeitereUntersuchungNotwendig.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._lblWeitereUntersuchungNotwendig.LocationFloat = new DevExpress.Utils.PointFloat(749.9999F, 120F);
      this._lblWeitereUntersuchungNotwendig.Name = "_lblWeitereUntersuchungNotwendig";
      this._lblWeitereUntersuchungNotwendig.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblWeitereUntersuchungNotwendig.SizeF = new System.Drawing.SizeF(430F, 45F);
      this._lblWeitereUntersuchungNotwendig.StylePriority.UseBorders = false;
      this._lblWeitereUntersuchungNotwendig.StylePriority.UseFont = false;
      this._lblWeitereUntersuchungNotwendig.Text = "weitere Untersuchung notwendig:";
      // 
      // _dataWeitereUntersuchungNotwendig
      // 
      this._dataWeitereUntersuchungNotwendig.AutoWidth = true;
      this._dataWeitereUntersuchungNotwendig.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._dataWeitereUntersuchungNotwendig.CanGrow = false;
      this._dataWeitereUntersuchungNotwendig.Dpi = 254F;
      this._dataWeitereUntersuchungNotwendig.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._dataWeitereUntersuchungNotwendig.LocationFloat = new DevExpress.Utils.PointFloat(1180F, 120F);
      this._dataWeitereUntersuchungNotwendig.Name = "_dataWeitereUntersuchungNotwendig";
      this._dataWeitereUntersuchungNotwendig.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._dataWeitereUntersuchungNotwendig.SizeF = new System.Drawing.SizeF(80F, 45F);
      this._dataWeitereUntersuchungNotwendig.StylePriority.UseBorders = false;
      this._dataWeitereUntersuchungNotwendig.StylePriority.UseFont = false;
      // 
      // _lblSchadbaum
      // 
      this._lblSchadbaum.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblSchadbaum.CanGrow = false;
      this._lblSchadbaum.Dpi = 254F;
      this._lblSchadbaum.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._lblSchadbaum.LocationFloat = new DevExpress.Utils.PointFloat(25.00003F, 165F);
      this._lblSchadbaum.Name = "_lblSchadbaum";
      this._lblSchadbaum.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblSchadbaum.SizeF = new System.Drawing.SizeF(180F, 45F);
      this._lblSchadbaum.StylePriority.UseBorders = false;
      this._lblSchadbaum.StylePriority.UseFont = false;
      this._lblSchadbaum.Text = "Schadbaum:";
      // 
      // _dataSchadbaum
      // 
      this._dataSchadbaum.AutoWidth = true;
      this._dataSchadbaum.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._dataSchadbaum.CanGrow = false;
      this._dataSchadbaum.Dpi = 254F;
      this._dataSchadbaum.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "StyleName", "Iif([ReportItems].[_dataSchadbaum].[Text] == \'ja\', \'stilTextRot\', \'\')")});
      this._dataSchadbaum.Font = new DevExpress.Drawing.DXFont("Arial", 8F, DevExpress.Drawing.DXFontStyle.Bold);
      this._dataSchadbaum.LocationFloat = new DevExpress.Utils.PointFloat(205F, 165F);
      this._dataSchadbaum.Name = "_dataSchadbaum";
      this._dataSchadbaum.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._dataSchadbaum.SizeF = new System.Drawing.SizeF(470F, 45F);
      this._dataSchadbaum.StylePriority.UseBorders = false;
      this._dataSchadbaum.StylePriority.UseFont = false;
      // 
      // _dataGefahrbaum
      // 
      this._dataGefahrbaum.AutoWidth = true;
      this._dataGefahrbaum.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._dataGefahrbaum.CanGrow = false;
      this._dataGefahrbaum.Dpi = 254F;
      this._dataGefahrbaum.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "StyleName", "Iif([ReportItems].[_dataGefahrbaum].[Text] == \'ja\', \'stilTextRot\', \'\')")});
      this._dataGefahrbaum.Font = new DevExpress.Drawing.DXFont("Arial", 8F, DevExpress.Drawing.DXFontStyle.Bold);
      this._dataGefahrbaum.LocationFloat = new DevExpress.Utils.PointFloat(205F, 120F);
      this._dataGefahrbaum.Name = "_dataGefahrbaum";
      this._dataGefahrbaum.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._dataGefahrbaum.SizeF = new System.Drawing.SizeF(470F, 45F);
      this._dataGefahrbaum.StylePriority.UseBorders = false;
      this._dataGefahrbaum.StylePriority.UseFont = false;
      // 
      // _lblGefahrbaum
      // 
      this._lblGefahrbaum.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblGefahrbaum.CanGrow = false;
      this._lblGefahrbaum.Dpi = 254F;
      this._lblGefahrbaum.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._lblGefahrbaum.LocationFloat = new DevExpress.Utils.PointFloat(25.00003F, 120F);
      this._lblGefahrbaum.Name = "_lblGefahrbaum";
      this._lblGefahrbaum.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblGefahrbaum.SizeF = new System.Drawing.SizeF(180F, 45F);
      this._lblGefahrbaum.StylePriority.UseBorders = false;
      this._lblGefahrbaum.StylePriority.UseFont = false;
      this._lblGefahrbaum.Text = "Gefahrbaum:";
      // 
      // _dataVitalitaet
      // 
      this._dataVitalitaet.AutoWidth = true;
      this._dataVitalitaet.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._dataVitalitaet.CanGrow = false;
      this._dataVitalitaet.Dpi = 254F;
      this._dataVitalitaet.Font = new DevExpress.Drawing.DXFont("Arial", 8F, DevExpress.Drawing.DXFontStyle.Bold);
      this._dataVitalitaet.LocationFloat = new DevExpress.Utils.PointFloat(205F, 74.99994F);
      this._dataVitalitaet.Name = "_dataVitalitaet";
      this._dataVitalitaet.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._dataVitalitaet.SizeF = new System.Drawing.SizeF(500F, 45F);
      this._dataVitalitaet.StylePriority.UseBorders = false;
      this._dataVitalitaet.StylePriority.UseFont = false;
      // 
      // _lblVitalitaet
      // 
      this._lblVitalitaet.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblVitalitaet.CanGrow = false;
      this._lblVitalitaet.Dpi = 254F;
      this._lblVitalitaet.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._lblVitalitaet.LocationFloat = new DevExpress.Utils.PointFloat(25.00003F, 75.00005F);
      this._lblVitalitaet.Name = "_lblVitalitaet";
      this._lblVitalitaet.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblVitalitaet.SizeF = new System.Drawing.SizeF(180F, 44.99999F);
      this._lblVitalitaet.StylePriority.UseBorders = false;
      this._lblVitalitaet.StylePriority.UseFont = false;
      this._lblVitalitaet.Text = "Vitalität:";
      // 
      // _lblBegutachter
      // 
      this._lblBegutachter.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblBegutachter.CanGrow = false;
      this._lblBegutachter.Dpi = 254F;
      this._lblBegutachter.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._lblBegutachter.LocationFloat = new DevExpress.Utils.PointFloat(1300F, 24.99998F);
      this._lblBegutachter.Name = "_lblBegutachter";
      this._lblBegutachter.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblBegutachter.SizeF = new System.Drawing.SizeF(174.9998F, 45F);
      this._lblBegutachter.StylePriority.UseBorders = false;
      this._lblBegutachter.StylePriority.UseFont = false;
      this._lblBegutachter.Text = "Begutachter:";
      // 
      // _dataBegutachter
      // 
      this._dataBegutachter.AutoWidth = true;
      this._dataBegutachter.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._dataBegutachter.CanGrow = false;
      this._dataBegutachter.Dpi = 254F;
      this._dataBegutachter.Font = new DevExpress.Drawing.DXFont("Arial", 8F, DevExpress.Drawing.DXFontStyle.Bold);
      this._dataBegutachter.LocationFloat = new DevExpress.Utils.PointFloat(1475F, 24.99998F);
      this._dataBegutachter.Name = "_dataBegutachter";
      this._dataBegutachter.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._dataBegutachter.SizeF = new System.Drawing.SizeF(295F, 45F);
      this._dataBegutachter.StylePriority.UseBorders = false;
      this._dataBegutachter.StylePriority.UseFont = false;
      // 
      // _lblBegutachtungsdatum
      // 
      this._lblBegutachtungsdatum.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblBegutachtungsdatum.CanGrow = false;
      this._lblBegutachtungsdatum.Dpi = 254F;
      this._lblBegutachtungsdatum.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._lblBegutachtungsdatum.LocationFloat = new DevExpress.Utils.PointFloat(750.0001F, 24.99998F);
      this._lblBegutachtungsdatum.Name = "_lblBegutachtungsdatum";
      this._lblBegutachtungsdatum.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblBegutachtungsdatum.SizeF = new System.Drawing.SizeF(105F, 45F);
      this._lblBegutachtungsdatum.StylePriority.UseBorders = false;
      this._lblBegutachtungsdatum.StylePriority.UseFont = false;
      this._lblBegutachtungsdatum.Text = "Datum:";
      // 
      // _dataBegutachtungsdatum
      // 
      this._dataBegutachtungsdatum.AutoWidth = true;
      this._dataBegutachtungsdatum.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._dataBegutachtungsdatum.CanGrow = false;
      this._dataBegutachtungsdatum.Dpi = 254F;
      this._dataBegutachtungsdatum.Font = new DevExpress.Drawing.DXFont("Arial", 8F, DevExpress.Drawing.DXFontStyle.Bold);
      this._dataBegutachtungsdatum.LocationFloat = new DevExpress.Utils.PointFloat(855.0001F, 24.99998F);
      this._dataBegutachtungsdatum.Name = "_dataBegutachtungsdatum";
      this._dataBegutachtungsdatum.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._dataBegutachtungsdatum.SizeF = new System.Drawing.SizeF(280F, 45F);
      this._dataBegutachtungsdatum.StylePriority.UseBorders = false;
      this._dataBegutachtungsdatum.StylePriority.UseFont = false;
      // 
      // _dataBegehung
      // 
      this._dataBegehung.AutoWidth = true;
      this._dataBegehung.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._dataBegehung.CanGrow = false;
      this._dataBegehung.Dpi = 254F;
      this._dataBegehung.Font = new DevExpress.Drawing.DXFont("Arial", 8F, DevExpress.Drawing.DXFontStyle.Bold);
      this._dataBegehung.LocationFloat = new DevExpress.Utils.PointFloat(205F, 24.99998F);
      this._dataBegehung.Name = "_dataBegehung";
      this._dataBegehung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._dataBegehung.SizeF = new System.Drawing.SizeF(300F, 45F);
      this._dataBegehung.StylePriority.UseBorders = false;
      this._dataBegehung.StylePriority.UseFont = false;
      // 
      // _lblBegehung
      // 
      this._lblBegehung.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblBegehung.CanGrow = false;
      this._lblBegehung.Dpi = 254F;
      this._lblBegehung.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._lblBegehung.LocationFloat = new DevExpress.Utils.PointFloat(24.99998F, 24.99998F);
      this._lblBegehung.Name = "_lblBegehung";
      this._lblBegehung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblBegehung.SizeF = new System.Drawing.SizeF(180F, 45F);
      this._lblBegehung.StylePriority.UseBorders = false;
      this._lblBegehung.StylePriority.UseFont = false;
      this._lblBegehung.Text = "Begehung:";
      // 
      // _panelEigenschaften
      // 
      this._panelEigenschaften.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Top;
      this._panelEigenschaften.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this._dataAlter,
            this._lblAlter,
            this._dataZyklus,
            this._dataPflanzjahr,
            this._dataFaelljahr,
            this._dataAnzahlStaemme,
            this._dataHoehe,
            this._dataKronendurchmesser,
            this._dataStammdurchmesser,
            this._lblZyklus,
            this._lblFaelljahr,
            this._lblPflanzjahr,
            this._lblAnzahlStaemme,
            this._lblHoehe,
            this._lblKronendurchmesser,
            this._lblStammdurchmesser,
            this._lblEigenschaften});
      this._panelEigenschaften.Dpi = 254F;
      this._panelEigenschaften.LocationFloat = new DevExpress.Utils.PointFloat(0F, 360F);
      this._panelEigenschaften.Name = "_panelEigenschaften";
      this._panelEigenschaften.SizeF = new System.Drawing.SizeF(1775F, 270F);
      this._panelEigenschaften.StylePriority.UseBorders = false;
      // 
      // _dataAlter
      // 
      this._dataAlter.AutoWidth = true;
      this._dataAlter.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._dataAlter.CanGrow = false;
      this._dataAlter.Dpi = 254F;
      this._dataAlter.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._dataAlter.LocationFloat = new DevExpress.Utils.PointFloat(1230F, 70F);
      this._dataAlter.Name = "_dataAlter";
      this._dataAlter.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._dataAlter.SizeF = new System.Drawing.SizeF(150F, 45F);
      this._dataAlter.StylePriority.UseBorders = false;
      this._dataAlter.StylePriority.UseFont = false;
      // 
      // _lblAlter
      // 
      this._lblAlter.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblAlter.CanGrow = false;
      this._lblAlter.Dpi = 254F;
      this._lblAlter.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._lblAlter.LocationFloat = new DevExpress.Utils.PointFloat(1140F, 70F);
      this._lblAlter.Name = "_lblAlter";
      this._lblAlter.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblAlter.SizeF = new System.Drawing.SizeF(89.99988F, 45F);
      this._lblAlter.StylePriority.UseBorders = false;
      this._lblAlter.StylePriority.UseFont = false;
      this._lblAlter.Text = "Alter:";
      // 
      // _dataZyklus
      // 
      this._dataZyklus.AutoWidth = true;
      this._dataZyklus.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._dataZyklus.CanGrow = false;
      this._dataZyklus.Dpi = 254F;
      this._dataZyklus.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._dataZyklus.LocationFloat = new DevExpress.Utils.PointFloat(1050F, 205.0002F);
      this._dataZyklus.Name = "_dataZyklus";
      this._dataZyklus.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._dataZyklus.SizeF = new System.Drawing.SizeF(180F, 45F);
      this._dataZyklus.StylePriority.UseBorders = false;
      this._dataZyklus.StylePriority.UseFont = false;
      // 
      // _dataPflanzjahr
      // 
      this._dataPflanzjahr.AutoWidth = true;
      this._dataPflanzjahr.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._dataPflanzjahr.CanGrow = false;
      this._dataPflanzjahr.Dpi = 254F;
      this._dataPflanzjahr.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._dataPflanzjahr.LocationFloat = new DevExpress.Utils.PointFloat(909.9999F, 70.00003F);
      this._dataPflanzjahr.Name = "_dataPflanzjahr";
      this._dataPflanzjahr.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._dataPflanzjahr.SizeF = new System.Drawing.SizeF(120F, 45F);
      this._dataPflanzjahr.StylePriority.UseBorders = false;
      this._dataPflanzjahr.StylePriority.UseFont = false;
      // 
      // _dataFaelljahr
      // 
      this._dataFaelljahr.AutoWidth = true;
      this._dataFaelljahr.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._dataFaelljahr.CanGrow = false;
      this._dataFaelljahr.Dpi = 254F;
      this._dataFaelljahr.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._dataFaelljahr.LocationFloat = new DevExpress.Utils.PointFloat(909.9999F, 115.0001F);
      this._dataFaelljahr.Name = "_dataFaelljahr";
      this._dataFaelljahr.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._dataFaelljahr.SizeF = new System.Drawing.SizeF(120F, 45F);
      this._dataFaelljahr.StylePriority.UseBorders = false;
      this._dataFaelljahr.StylePriority.UseFont = false;
      // 
      // _dataAnzahlStaemme
      // 
      this._dataAnzahlStaemme.AutoWidth = true;
      this._dataAnzahlStaemme.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._dataAnzahlStaemme.CanGrow = false;
      this._dataAnzahlStaemme.Dpi = 254F;
      this._dataAnzahlStaemme.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._dataAnzahlStaemme.LocationFloat = new DevExpress.Utils.PointFloat(275F, 205.0002F);
      this._dataAnzahlStaemme.Name = "_dataAnzahlStaemme";
      this._dataAnzahlStaemme.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._dataAnzahlStaemme.SizeF = new System.Drawing.SizeF(120F, 45F);
      this._dataAnzahlStaemme.StylePriority.UseBorders = false;
      this._dataAnzahlStaemme.StylePriority.UseFont = false;
      // 
      // _dataHoehe
      // 
      this._dataHoehe.AutoWidth = true;
      this._dataHoehe.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._dataHoehe.CanGrow = false;
      this._dataHoehe.Dpi = 254F;
      this._dataHoehe.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._dataHoehe.LocationFloat = new DevExpress.Utils.PointFloat(275F, 160.0001F);
      this._dataHoehe.Name = "_dataHoehe";
      this._dataHoehe.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._dataHoehe.SizeF = new System.Drawing.SizeF(120F, 45F);
      this._dataHoehe.StylePriority.UseBorders = false;
      this._dataHoehe.StylePriority.UseFont = false;
      // 
      // _dataKronendurchmesser
      // 
      this._dataKronendurchmesser.AutoWidth = true;
      this._dataKronendurchmesser.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._dataKronendurchmesser.CanGrow = false;
      this._dataKronendurchmesser.Dpi = 254F;
      this._dataKronendurchmesser.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._dataKronendurchmesser.LocationFloat = new DevExpress.Utils.PointFloat(275F, 115.0001F);
      this._dataKronendurchmesser.Name = "_dataKronendurchmesser";
      this._dataKronendurchmesser.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._dataKronendurchmesser.SizeF = new System.Drawing.SizeF(120F, 45F);
      this._dataKronendurchmesser.StylePriority.UseBorders = false;
      this._dataKronendurchmesser.StylePriority.UseFont = false;
      // 
      // _dataStammdurchmesser
      // 
      this._dataStammdurchmesser.AutoWidth = true;
      this._dataStammdurchmesser.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._dataStammdurchmesser.CanGrow = false;
      this._dataStammdurchmesser.Dpi = 254F;
      this._dataStammdurchmesser.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._dataStammdurchmesser.LocationFloat = new DevExpress.Utils.PointFloat(275F, 70.00003F);
      this._dataStammdurchmesser.Name = "_dataStammdurchmesser";
      this._dataStammdurchmesser.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._dataStammdurchmesser.SizeF = new System.Drawing.SizeF(120F, 45F);
      this._dataStammdurchmesser.StylePriority.UseBorders = false;
      this._dataStammdurchmesser.StylePriority.UseFont = false;
      // 
      // _lblZyklus
      // 
      this._lblZyklus.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblZyklus.CanGrow = false;
      this._lblZyklus.Dpi = 254F;
      this._lblZyklus.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._lblZyklus.LocationFloat = new DevExpress.Utils.PointFloat(750.0001F, 205.0002F);
      this._lblZyklus.Name = "_lblZyklus";
      this._lblZyklus.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblZyklus.SizeF = new System.Drawing.SizeF(300F, 45F);
      this._lblZyklus.StylePriority.UseBorders = false;
      this._lblZyklus.StylePriority.UseFont = false;
      this._lblZyklus.Text = "Untersuchungszyklus:";
      // 
      // _lblFaelljahr
      // 
      this._lblFaelljahr.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblFaelljahr.CanGrow = false;
      this._lblFaelljahr.Dpi = 254F;
      this._lblFaelljahr.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._lblFaelljahr.LocationFloat = new DevExpress.Utils.PointFloat(750.0001F, 115.0001F);
      this._lblFaelljahr.Name = "_lblFaelljahr";
      this._lblFaelljahr.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblFaelljahr.SizeF = new System.Drawing.SizeF(159.9998F, 45.00003F);
      this._lblFaelljahr.StylePriority.UseBorders = false;
      this._lblFaelljahr.StylePriority.UseFont = false;
      this._lblFaelljahr.Text = "Fälljahr:";
      // 
      // _lblPflanzjahr
      // 
      this._lblPflanzjahr.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblPflanzjahr.CanGrow = false;
      this._lblPflanzjahr.Dpi = 254F;
      this._lblPflanzjahr.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._lblPflanzjahr.LocationFloat = new DevExpress.Utils.PointFloat(750F, 70.00003F);
      this._lblPflanzjahr.Name = "_lblPflanzjahr";
      this._lblPflanzjahr.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblPflanzjahr.SizeF = new System.Drawing.SizeF(160F, 45F);
      this._lblPflanzjahr.StylePriority.UseBorders = false;
      this._lblPflanzjahr.StylePriority.UseFont = false;
      this._lblPflanzjahr.Text = "Pflanzjahr:";
      // 
      // _lblAnzahlStaemme
      // 
      this._lblAnzahlStaemme.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblAnzahlStaemme.CanGrow = false;
      this._lblAnzahlStaemme.Dpi = 254F;
      this._lblAnzahlStaemme.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._lblAnzahlStaemme.LocationFloat = new DevExpress.Utils.PointFloat(25.00001F, 205.0002F);
      this._lblAnzahlStaemme.Name = "_lblAnzahlStaemme";
      this._lblAnzahlStaemme.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblAnzahlStaemme.SizeF = new System.Drawing.SizeF(250F, 45F);
      this._lblAnzahlStaemme.StylePriority.UseBorders = false;
      this._lblAnzahlStaemme.StylePriority.UseFont = false;
      this._lblAnzahlStaemme.Text = "Anzahl Stämme:";
      // 
      // _lblHoehe
      // 
      this._lblHoehe.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblHoehe.CanGrow = false;
      this._lblHoehe.Dpi = 254F;
      this._lblHoehe.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._lblHoehe.LocationFloat = new DevExpress.Utils.PointFloat(25.00001F, 160.0001F);
      this._lblHoehe.Name = "_lblHoehe";
      this._lblHoehe.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblHoehe.SizeF = new System.Drawing.SizeF(250F, 45F);
      this._lblHoehe.StylePriority.UseBorders = false;
      this._lblHoehe.StylePriority.UseFont = false;
      this._lblHoehe.Text = "Höhe:";
      // 
      // _lblKronendurchmesser
      // 
      this._lblKronendurchmesser.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblKronendurchmesser.CanGrow = false;
      this._lblKronendurchmesser.Dpi = 254F;
      this._lblKronendurchmesser.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._lblKronendurchmesser.LocationFloat = new DevExpress.Utils.PointFloat(25.00001F, 115.0001F);
      this._lblKronendurchmesser.Name = "_lblKronendurchmesser";
      this._lblKronendurchmesser.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblKronendurchmesser.SizeF = new System.Drawing.SizeF(250F, 45F);
      this._lblKronendurchmesser.StylePriority.UseBorders = false;
      this._lblKronendurchmesser.StylePriority.UseFont = false;
      this._lblKronendurchmesser.Text = "Krone Ø:";
      // 
      // _lblStammdurchmesser
      // 
      this._lblStammdurchmesser.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblStammdurchmesser.CanGrow = false;
      this._lblStammdurchmesser.Dpi = 254F;
      this._lblStammdurchmesser.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._lblStammdurchmesser.LocationFloat = new DevExpress.Utils.PointFloat(25.00001F, 70F);
      this._lblStammdurchmesser.Name = "_lblStammdurchmesser";
      this._lblStammdurchmesser.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblStammdurchmesser.SizeF = new System.Drawing.SizeF(250F, 45.00003F);
      this._lblStammdurchmesser.StylePriority.UseBorders = false;
      this._lblStammdurchmesser.StylePriority.UseFont = false;
      this._lblStammdurchmesser.Text = "Stamm Ø:";
      // 
      // _lblEigenschaften
      // 
      this._lblEigenschaften.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblEigenschaften.CanGrow = false;
      this._lblEigenschaften.Dpi = 254F;
      this._lblEigenschaften.Font = new DevExpress.Drawing.DXFont("Arial", 9F, DevExpress.Drawing.DXFontStyle.Underline);
      this._lblEigenschaften.LocationFloat = new DevExpress.Utils.PointFloat(25F, 20F);
      this._lblEigenschaften.Name = "_lblEigenschaften";
      this._lblEigenschaften.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblEigenschaften.SizeF = new System.Drawing.SizeF(230F, 45F);
      this._lblEigenschaften.StylePriority.UseBorders = false;
      this._lblEigenschaften.StylePriority.UseFont = false;
      this._lblEigenschaften.Text = "Eigenschaften";
      // 
      // _panelLage
      // 
      this._panelLage.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Top;
      this._panelLage.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this._dataLageinfo,
            this._dataHausnummer,
            this._dataStandort,
            this._dataAnlage,
            this._dataStadtteil,
            this._lblLageinfo,
            this._lblHausnummer,
            this._lblStandort,
            this._lblAnlage,
            this._lblStadtteil,
            this._lblLage});
      this._panelLage.Dpi = 254F;
      this._panelLage.LocationFloat = new DevExpress.Utils.PointFloat(0F, 24.99998F);
      this._panelLage.Name = "_panelLage";
      this._panelLage.SizeF = new System.Drawing.SizeF(1775F, 315F);
      this._panelLage.StylePriority.UseBorders = false;
      // 
      // _dataLageinfo
      // 
      this._dataLageinfo.AutoWidth = true;
      this._dataLageinfo.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._dataLageinfo.CanGrow = false;
      this._dataLageinfo.Dpi = 254F;
      this._dataLageinfo.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._dataLageinfo.LocationFloat = new DevExpress.Utils.PointFloat(170F, 250.0001F);
      this._dataLageinfo.Name = "_dataLageinfo";
      this._dataLageinfo.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._dataLageinfo.SizeF = new System.Drawing.SizeF(1000F, 45F);
      this._dataLageinfo.StylePriority.UseBorders = false;
      this._dataLageinfo.StylePriority.UseFont = false;
      // 
      // _dataHausnummer
      // 
      this._dataHausnummer.AutoWidth = true;
      this._dataHausnummer.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._dataHausnummer.CanGrow = false;
      this._dataHausnummer.Dpi = 254F;
      this._dataHausnummer.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._dataHausnummer.LocationFloat = new DevExpress.Utils.PointFloat(170F, 205.0001F);
      this._dataHausnummer.Name = "_dataHausnummer";
      this._dataHausnummer.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._dataHausnummer.SizeF = new System.Drawing.SizeF(1000F, 45.00002F);
      this._dataHausnummer.StylePriority.UseBorders = false;
      this._dataHausnummer.StylePriority.UseFont = false;
      // 
      // _dataStandort
      // 
      this._dataStandort.AutoWidth = true;
      this._dataStandort.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._dataStandort.CanGrow = false;
      this._dataStandort.Dpi = 254F;
      this._dataStandort.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._dataStandort.LocationFloat = new DevExpress.Utils.PointFloat(170F, 160.0001F);
      this._dataStandort.Name = "_dataStandort";
      this._dataStandort.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._dataStandort.SizeF = new System.Drawing.SizeF(1000F, 45F);
      this._dataStandort.StylePriority.UseBorders = false;
      this._dataStandort.StylePriority.UseFont = false;
      // 
      // _dataAnlage
      // 
      this._dataAnlage.AutoWidth = true;
      this._dataAnlage.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._dataAnlage.CanGrow = false;
      this._dataAnlage.Dpi = 254F;
      this._dataAnlage.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._dataAnlage.LocationFloat = new DevExpress.Utils.PointFloat(170F, 115F);
      this._dataAnlage.Name = "_dataAnlage";
      this._dataAnlage.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._dataAnlage.SizeF = new System.Drawing.SizeF(1000F, 45F);
      this._dataAnlage.StylePriority.UseBorders = false;
      this._dataAnlage.StylePriority.UseFont = false;
      // 
      // _dataStadtteil
      // 
      this._dataStadtteil.AutoWidth = true;
      this._dataStadtteil.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._dataStadtteil.CanGrow = false;
      this._dataStadtteil.Dpi = 254F;
      this._dataStadtteil.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._dataStadtteil.LocationFloat = new DevExpress.Utils.PointFloat(170F, 70.00003F);
      this._dataStadtteil.Name = "_dataStadtteil";
      this._dataStadtteil.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._dataStadtteil.SizeF = new System.Drawing.SizeF(1000F, 44.99999F);
      this._dataStadtteil.StylePriority.UseBorders = false;
      this._dataStadtteil.StylePriority.UseFont = false;
      // 
      // _lblLageinfo
      // 
      this._lblLageinfo.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblLageinfo.CanGrow = false;
      this._lblLageinfo.Dpi = 254F;
      this._lblLageinfo.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._lblLageinfo.LocationFloat = new DevExpress.Utils.PointFloat(25.00003F, 250.0001F);
      this._lblLageinfo.Name = "_lblLageinfo";
      this._lblLageinfo.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblLageinfo.SizeF = new System.Drawing.SizeF(145F, 45F);
      this._lblLageinfo.StylePriority.UseBorders = false;
      this._lblLageinfo.StylePriority.UseFont = false;
      this._lblLageinfo.Text = "Lageinfo:";
      // 
      // _lblHausnummer
      // 
      this._lblHausnummer.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblHausnummer.CanGrow = false;
      this._lblHausnummer.Dpi = 254F;
      this._lblHausnummer.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._lblHausnummer.LocationFloat = new DevExpress.Utils.PointFloat(25.00003F, 205.0001F);
      this._lblHausnummer.Name = "_lblHausnummer";
      this._lblHausnummer.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblHausnummer.SizeF = new System.Drawing.SizeF(145F, 45F);
      this._lblHausnummer.StylePriority.UseBorders = false;
      this._lblHausnummer.StylePriority.UseFont = false;
      this._lblHausnummer.Text = "Hausnr:";
      // 
      // _lblStandort
      // 
      this._lblStandort.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblStandort.CanGrow = false;
      this._lblStandort.Dpi = 254F;
      this._lblStandort.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._lblStandort.LocationFloat = new DevExpress.Utils.PointFloat(25.00003F, 160F);
      this._lblStandort.Name = "_lblStandort";
      this._lblStandort.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblStandort.SizeF = new System.Drawing.SizeF(145F, 45F);
      this._lblStandort.StylePriority.UseBorders = false;
      this._lblStandort.StylePriority.UseFont = false;
      this._lblStandort.Text = "Standort:";
      // 
      // _lblAnlage
      // 
      this._lblAnlage.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblAnlage.CanGrow = false;
      this._lblAnlage.Dpi = 254F;
      this._lblAnlage.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._lblAnlage.LocationFloat = new DevExpress.Utils.PointFloat(25.00003F, 115F);
      this._lblAnlage.Name = "_lblAnlage";
      this._lblAnlage.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblAnlage.SizeF = new System.Drawing.SizeF(145F, 45F);
      this._lblAnlage.StylePriority.UseBorders = false;
      this._lblAnlage.StylePriority.UseFont = false;
      this._lblAnlage.Text = "Anlage:";
      // 
      // _lblStadtteil
      // 
      this._lblStadtteil.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblStadtteil.CanGrow = false;
      this._lblStadtteil.Dpi = 254F;
      this._lblStadtteil.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._lblStadtteil.LocationFloat = new DevExpress.Utils.PointFloat(25.00003F, 70.00003F);
      this._lblStadtteil.Name = "_lblStadtteil";
      this._lblStadtteil.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblStadtteil.SizeF = new System.Drawing.SizeF(145F, 45F);
      this._lblStadtteil.StylePriority.UseBorders = false;
      this._lblStadtteil.StylePriority.UseFont = false;
      this._lblStadtteil.Text = "Stadtteil:";
      // 
      // _lblLage
      // 
      this._lblLage.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblLage.CanGrow = false;
      this._lblLage.Dpi = 254F;
      this._lblLage.Font = new DevExpress.Drawing.DXFont("Arial", 9F, DevExpress.Drawing.DXFontStyle.Underline);
      this._lblLage.LocationFloat = new DevExpress.Utils.PointFloat(24.99998F, 20.00001F);
      this._lblLage.Name = "_lblLage";
      this._lblLage.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblLage.SizeF = new System.Drawing.SizeF(145F, 44.99999F);
      this._lblLage.StylePriority.UseBorders = false;
      this._lblLage.StylePriority.UseFont = false;
      this._lblLage.Text = "Lage";
      // 
      // PageHeader
      // 
      this.PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this._trennliniePageHeader,
            this._dataBaumart,
            this._lblUeberschrift,
            this._dataBaumNummer,
            this._lblBaumNummer,
            this._datumPageInfo,
            this._logoBox});
      this.PageHeader.Dpi = 254F;
      this.PageHeader.HeightF = 260F;
      this.PageHeader.Name = "PageHeader";
      // 
      // _dataBaumart
      // 
      this._dataBaumart.AutoWidth = true;
      this._dataBaumart.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._dataBaumart.CanGrow = false;
      this._dataBaumart.Dpi = 254F;
      this._dataBaumart.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
      this._dataBaumart.LocationFloat = new DevExpress.Utils.PointFloat(300F, 180F);
      this._dataBaumart.Name = "_dataBaumart";
      this._dataBaumart.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._dataBaumart.SizeF = new System.Drawing.SizeF(1100F, 45F);
      this._dataBaumart.StylePriority.UseBorders = false;
      this._dataBaumart.StylePriority.UseFont = false;
      this._dataBaumart.StylePriority.UseTextAlignment = false;
      this._dataBaumart.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
      // 
      // _lblUeberschrift
      // 
      this._lblUeberschrift.Dpi = 254F;
      this._lblUeberschrift.Font = new DevExpress.Drawing.DXFont("Arial", 12F, DevExpress.Drawing.DXFontStyle.Bold);
      this._lblUeberschrift.LocationFloat = new DevExpress.Utils.PointFloat(575F, 0F);
      this._lblUeberschrift.Multiline = true;
      this._lblUeberschrift.Name = "_lblUeberschrift";
      this._lblUeberschrift.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblUeberschrift.SizeF = new System.Drawing.SizeF(550F, 65F);
      this._lblUeberschrift.StylePriority.UseFont = false;
      this._lblUeberschrift.StylePriority.UseTextAlignment = false;
      this._lblUeberschrift.Text = "Baum-Zustandsbericht";
      this._lblUeberschrift.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      // 
      // _dataBaumNummer
      // 
      this._dataBaumNummer.CanGrow = false;
      this._dataBaumNummer.Dpi = 254F;
      this._dataBaumNummer.Font = new DevExpress.Drawing.DXFont("Arial", 13F, DevExpress.Drawing.DXFontStyle.Bold);
      this._dataBaumNummer.LocationFloat = new DevExpress.Utils.PointFloat(850F, 100F);
      this._dataBaumNummer.Name = "_dataBaumNummer";
      this._dataBaumNummer.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
      this._dataBaumNummer.SizeF = new System.Drawing.SizeF(409.9999F, 49.99996F);
      this._dataBaumNummer.StylePriority.UseFont = false;
      this._dataBaumNummer.StylePriority.UsePadding = false;
      // 
      // _lblBaumNummer
      // 
      this._lblBaumNummer.CanGrow = false;
      this._lblBaumNummer.Dpi = 254F;
      this._lblBaumNummer.Font = new DevExpress.Drawing.DXFont("Arial", 13F, DevExpress.Drawing.DXFontStyle.Bold);
      this._lblBaumNummer.LocationFloat = new DevExpress.Utils.PointFloat(695F, 99.99997F);
      this._lblBaumNummer.Name = "_lblBaumNummer";
      this._lblBaumNummer.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
      this._lblBaumNummer.SizeF = new System.Drawing.SizeF(155F, 50F);
      this._lblBaumNummer.StylePriority.UseFont = false;
      this._lblBaumNummer.StylePriority.UsePadding = false;
      this._lblBaumNummer.Text = "Baum:";
      // 
      // _datumPageInfo
      // 
      this._datumPageInfo.Dpi = 254F;
      this._datumPageInfo.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
      this._datumPageInfo.Name = "_datumPageInfo";
      this._datumPageInfo.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
      this._datumPageInfo.PageInfo = DevExpress.XtraPrinting.PageInfo.DateTime;
      this._datumPageInfo.SizeF = new System.Drawing.SizeF(254F, 58.42F);
      this._datumPageInfo.StylePriority.UsePadding = false;
      this._datumPageInfo.TextFormatString = "{0:dd.MM.yyyy}";
      // 
      // _logoBox
      // 
      this._logoBox.Dpi = 254F;
      this._logoBox.ImageSource = new DevExpress.XtraPrinting.Drawing.ImageSource("svg", resources.GetString("_logoBox.ImageSource"));
      this._logoBox.LocationFloat = new DevExpress.Utils.PointFloat(1525F, 0F);
      this._logoBox.Name = "_logoBox";
      this._logoBox.SizeF = new System.Drawing.SizeF(250F, 250F);
      this._logoBox.Sizing = DevExpress.XtraPrinting.ImageSizeMode.Squeeze;
      // 
      // DetailReportBefunde
      // 
      this.DetailReportBefunde.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail1,
            this.ReportHeader});
      this.DetailReportBefunde.Dpi = 254F;
      this.DetailReportBefunde.Level = 0;
      this.DetailReportBefunde.Name = "DetailReportBefunde";
      // 
      // Detail1
      // 
      this.Detail1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this._tableBefundeWerte});
      this.Detail1.Dpi = 254F;
      this.Detail1.HeightF = 50F;
      this.Detail1.HierarchyPrintOptions.Indent = 20F;
      this.Detail1.Name = "Detail1";
      // 
      // _tableBefundeWerte
      // 
      this._tableBefundeWerte.AnchorVertical = DevExpress.XtraReports.UI.VerticalAnchorStyles.Top;
      this._tableBefundeWerte.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._tableBefundeWerte.Dpi = 254F;
      this._tableBefundeWerte.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._tableBefundeWerte.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
      this._tableBefundeWerte.Name = "_tableBefundeWerte";
      this._tableBefundeWerte.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow2});
      this._tableBefundeWerte.SizeF = new System.Drawing.SizeF(1775F, 50F);
      this._tableBefundeWerte.StylePriority.UseBorders = false;
      this._tableBefundeWerte.StylePriority.UseFont = false;
      // 
      // xrTableRow2
      // 
      this.xrTableRow2.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this.xrTableRow2.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._cellBefundeZone,
            this._cellBefundeBefund,
            this._cellBefundeIntensitaet});
      this.xrTableRow2.Dpi = 254F;
      this.xrTableRow2.Name = "xrTableRow2";
      this.xrTableRow2.StylePriority.UseBorders = false;
      this.xrTableRow2.Weight = 1;
      // 
      // _cellBefundeZone
      // 
      this._cellBefundeZone.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom;
      this._cellBefundeZone.Dpi = 254F;
      this._cellBefundeZone.Multiline = true;
      this._cellBefundeZone.Name = "_cellBefundeZone";
      this._cellBefundeZone.Padding = new DevExpress.XtraPrinting.PaddingInfo(24, 0, 5, 0, 254F);
      this._cellBefundeZone.StylePriority.UseBorders = false;
      this._cellBefundeZone.StylePriority.UsePadding = false;
      this._cellBefundeZone.Weight = 0.2570423652756381;
      // 
      // _cellBefundeBefund
      // 
      this._cellBefundeBefund.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
      this._cellBefundeBefund.Dpi = 254F;
      this._cellBefundeBefund.Multiline = true;
      this._cellBefundeBefund.Name = "_cellBefundeBefund";
      this._cellBefundeBefund.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 5, 0, 254F);
      this._cellBefundeBefund.StylePriority.UseBorders = false;
      this._cellBefundeBefund.StylePriority.UsePadding = false;
      this._cellBefundeBefund.Weight = 2.235914899799186;
      // 
      // _cellBefundeIntensitaet
      // 
      this._cellBefundeIntensitaet.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
      this._cellBefundeIntensitaet.Dpi = 254F;
      this._cellBefundeIntensitaet.Multiline = true;
      this._cellBefundeIntensitaet.Name = "_cellBefundeIntensitaet";
      this._cellBefundeIntensitaet.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 5, 0, 254F);
      this._cellBefundeIntensitaet.StylePriority.UseBorders = false;
      this._cellBefundeIntensitaet.StylePriority.UsePadding = false;
      this._cellBefundeIntensitaet.Weight = 0.507042734925176;
      // 
      // ReportHeader
      // 
      this.ReportHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this._tableBefundeHeader,
            this._lblBefunde});
      this.ReportHeader.Dpi = 254F;
      this.ReportHeader.HeightF = 150F;
      this.ReportHeader.Name = "ReportHeader";
      // 
      // _tableBefundeHeader
      // 
      this._tableBefundeHeader.AnchorVertical = DevExpress.XtraReports.UI.VerticalAnchorStyles.Bottom;
      this._tableBefundeHeader.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._tableBefundeHeader.Dpi = 254F;
      this._tableBefundeHeader.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this._tableBefundeHeader.LocationFloat = new DevExpress.Utils.PointFloat(0F, 100F);
      this._tableBefundeHeader.Name = "_tableBefundeHeader";
      this._tableBefundeHeader.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
      this._tableBefundeHeader.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow1});
      this._tableBefundeHeader.SizeF = new System.Drawing.SizeF(1775F, 50F);
      this._tableBefundeHeader.StylePriority.UseBorders = false;
      this._tableBefundeHeader.StylePriority.UseFont = false;
      // 
      // xrTableRow1
      // 
      this.xrTableRow1.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell1,
            this.xrTableCell2,
            this.xrTableCell3});
      this.xrTableRow1.Dpi = 254F;
      this.xrTableRow1.Font = new DevExpress.Drawing.DXFont("Arial", 8F, DevExpress.Drawing.DXFontStyle.Bold);
      this.xrTableRow1.Name = "xrTableRow1";
      this.xrTableRow1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 0, 254F);
      this.xrTableRow1.StylePriority.UseFont = false;
      this.xrTableRow1.StylePriority.UsePadding = false;
      this.xrTableRow1.Weight = 1;
      // 
      // xrTableCell1
      // 
      this.xrTableCell1.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
      this.xrTableCell1.CanGrow = false;
      this.xrTableCell1.Dpi = 254F;
      this.xrTableCell1.Name = "xrTableCell1";
      this.xrTableCell1.Padding = new DevExpress.XtraPrinting.PaddingInfo(24, 5, 5, 0, 254F);
      this.xrTableCell1.StylePriority.UseBorders = false;
      this.xrTableCell1.StylePriority.UsePadding = false;
      this.xrTableCell1.Text = "Zone";
      this.xrTableCell1.Weight = 0.25878231953130365;
      // 
      // xrTableCell2
      // 
      this.xrTableCell2.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
      this.xrTableCell2.CanGrow = false;
      this.xrTableCell2.Dpi = 254F;
      this.xrTableCell2.Name = "xrTableCell2";
      this.xrTableCell2.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 5, 5, 0, 254F);
      this.xrTableCell2.StylePriority.UseBorders = false;
      this.xrTableCell2.StylePriority.UsePadding = false;
      this.xrTableCell2.Text = "Befund, Kommentar";
      this.xrTableCell2.Weight = 2.251052177116926;
      // 
      // xrTableCell3
      // 
      this.xrTableCell3.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
      this.xrTableCell3.CanGrow = false;
      this.xrTableCell3.Dpi = 254F;
      this.xrTableCell3.Name = "xrTableCell3";
      this.xrTableCell3.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 5, 5, 0, 254F);
      this.xrTableCell3.StylePriority.UseBorders = false;
      this.xrTableCell3.StylePriority.UsePadding = false;
      this.xrTableCell3.Text = "Intensität";
      this.xrTableCell3.Weight = 0.5104749704212393;
      // 
      // _lblBefunde
      // 
      this._lblBefunde.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblBefunde.CanGrow = false;
      this._lblBefunde.Dpi = 254F;
      this._lblBefunde.Font = new DevExpress.Drawing.DXFont("Arial", 9F, DevExpress.Drawing.DXFontStyle.Bold | DevExpress.Drawing.DXFontStyle.Underline);
      this._lblBefunde.LocationFloat = new DevExpress.Utils.PointFloat(25F, 30F);
      this._lblBefunde.Name = "_lblBefunde";
      this._lblBefunde.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblBefunde.SizeF = new System.Drawing.SizeF(180F, 45F);
      this._lblBefunde.StylePriority.UseBorders = false;
      this._lblBefunde.StylePriority.UseFont = false;
      this._lblBefunde.Text = "Befunde";
      // 
      // DetailReportPflegemassnahmen
      // 
      this.DetailReportPflegemassnahmen.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail2,
            this.ReportHeader1});
      this.DetailReportPflegemassnahmen.Dpi = 254F;
      this.DetailReportPflegemassnahmen.Level = 1;
      this.DetailReportPflegemassnahmen.Name = "DetailReportPflegemassnahmen";
      this.DetailReportPflegemassnahmen.PageBreak = DevExpress.XtraReports.UI.PageBreak.BeforeBandExceptFirstEntry;
      // 
      // Detail2
      // 
      this.Detail2.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrTable2});
      this.Detail2.Dpi = 254F;
      this.Detail2.HeightF = 50F;
      this.Detail2.HierarchyPrintOptions.Indent = 20F;
      this.Detail2.KeepTogether = true;
      this.Detail2.MultiColumn.Layout = DevExpress.XtraPrinting.ColumnLayout.AcrossThenDown;
      this.Detail2.Name = "Detail2";
      // 
      // xrTable2
      // 
      this.xrTable2.AnchorVertical = DevExpress.XtraReports.UI.VerticalAnchorStyles.Top;
      this.xrTable2.Dpi = 254F;
      this.xrTable2.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
      this.xrTable2.KeepTogether = true;
      this.xrTable2.LocationFloat = new DevExpress.Utils.PointFloat(0.0001076592F, 0F);
      this.xrTable2.Name = "xrTable2";
      this.xrTable2.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow4});
      this.xrTable2.SizeF = new System.Drawing.SizeF(1779F, 50F);
      this.xrTable2.StylePriority.UseFont = false;
      // 
      // xrTableRow4
      // 
      this.xrTableRow4.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._cellPflegeZone,
            this._cellPflegeArt,
            this._cellPflegePrioritaet,
            this._cellPflegeErledigtAm,
            this._cellPflegeBemerkungen});
      this.xrTableRow4.Dpi = 254F;
      this.xrTableRow4.Name = "xrTableRow4";
      this.xrTableRow4.Weight = 0.7184178320566772;
      // 
      // _cellPflegeZone
      // 
      this._cellPflegeZone.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom;
      this._cellPflegeZone.Dpi = 254F;
      this._cellPflegeZone.Multiline = true;
      this._cellPflegeZone.Name = "_cellPflegeZone";
      this._cellPflegeZone.Padding = new DevExpress.XtraPrinting.PaddingInfo(24, 0, 5, 0, 254F);
      this._cellPflegeZone.StylePriority.UseBorders = false;
      this._cellPflegeZone.StylePriority.UsePadding = false;
      this._cellPflegeZone.Weight = 0.42744044748962284;
      // 
      // _cellPflegeArt
      // 
      this._cellPflegeArt.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
      this._cellPflegeArt.Dpi = 254F;
      this._cellPflegeArt.Multiline = true;
      this._cellPflegeArt.Name = "_cellPflegeArt";
      this._cellPflegeArt.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 5, 0, 254F);
      this._cellPflegeArt.StylePriority.UseBorders = false;
      this._cellPflegeArt.StylePriority.UsePadding = false;
      this._cellPflegeArt.Weight = 1.5725595525103773;
      // 
      // _cellPflegePrioritaet
      // 
      this._cellPflegePrioritaet.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
      this._cellPflegePrioritaet.Dpi = 254F;
      this._cellPflegePrioritaet.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "StyleName", "Iif([ReportItems].[_cellPflegePrioritaet].[Text] == \'hoch\', \'stilTextRot\', \'\')")});
      this._cellPflegePrioritaet.Multiline = true;
      this._cellPflegePrioritaet.Name = "_cellPflegePrioritaet";
      this._cellPflegePrioritaet.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 5, 0, 254F);
      this._cellPflegePrioritaet.StylePriority.UseBorders = false;
      this._cellPflegePrioritaet.StylePriority.UsePadding = false;
      this._cellPflegePrioritaet.Weight = 0.5576161965015154;
      // 
      // _cellPflegeErledigtAm
      // 
      this._cellPflegeErledigtAm.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
      this._cellPflegeErledigtAm.Dpi = 254F;
      this._cellPflegeErledigtAm.Multiline = true;
      this._cellPflegeErledigtAm.Name = "_cellPflegeErledigtAm";
      this._cellPflegeErledigtAm.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 5, 0, 254F);
      this._cellPflegeErledigtAm.StylePriority.UseBorders = false;
      this._cellPflegeErledigtAm.StylePriority.UsePadding = false;
      this._cellPflegeErledigtAm.Weight = 0.5340080434666407;
      // 
      // _cellPflegeBemerkungen
      // 
      this._cellPflegeBemerkungen.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
      this._cellPflegeBemerkungen.Dpi = 254F;
      this._cellPflegeBemerkungen.Multiline = true;
      this._cellPflegeBemerkungen.Name = "_cellPflegeBemerkungen";
      this._cellPflegeBemerkungen.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 5, 0, 254F);
      this._cellPflegeBemerkungen.StylePriority.UseBorders = false;
      this._cellPflegeBemerkungen.StylePriority.UsePadding = false;
      this._cellPflegeBemerkungen.Weight = 1.908375760031844;
      // 
      // ReportHeader1
      // 
      this.ReportHeader1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrTable1,
            this._lblPflegemassnahmen});
      this.ReportHeader1.Dpi = 254F;
      this.ReportHeader1.HeightF = 150F;
      this.ReportHeader1.KeepTogether = true;
      this.ReportHeader1.Name = "ReportHeader1";
      // 
      // xrTable1
      // 
      this.xrTable1.AnchorVertical = DevExpress.XtraReports.UI.VerticalAnchorStyles.Bottom;
      this.xrTable1.Dpi = 254F;
      this.xrTable1.Font = new DevExpress.Drawing.DXFont("Arial", 8F, DevExpress.Drawing.DXFontStyle.Bold);
      this.xrTable1.KeepTogether = true;
      this.xrTable1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 100F);
      this.xrTable1.Name = "xrTable1";
      this.xrTable1.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
      this.xrTable1.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow3});
      this.xrTable1.SizeF = new System.Drawing.SizeF(1779F, 50F);
      this.xrTable1.StylePriority.UseFont = false;
      // 
      // xrTableRow3
      // 
      this.xrTableRow3.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell4,
            this.xrTableCell10,
            this.xrTableCell11,
            this.xrTableCell5,
            this.xrTableCell6});
      this.xrTableRow3.Dpi = 254F;
      this.xrTableRow3.Name = "xrTableRow3";
      this.xrTableRow3.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 0, 254F);
      this.xrTableRow3.StylePriority.UsePadding = false;
      this.xrTableRow3.Weight = 1;
      // 
      // xrTableCell4
      // 
      this.xrTableCell4.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
      this.xrTableCell4.CanGrow = false;
      this.xrTableCell4.Dpi = 254F;
      this.xrTableCell4.Multiline = true;
      this.xrTableCell4.Name = "xrTableCell4";
      this.xrTableCell4.Padding = new DevExpress.XtraPrinting.PaddingInfo(24, 5, 5, 0, 254F);
      this.xrTableCell4.StylePriority.UseBorders = false;
      this.xrTableCell4.StylePriority.UsePadding = false;
      this.xrTableCell4.Text = "Zone";
      this.xrTableCell4.Weight = 0.42744070120645816;
      // 
      // xrTableCell10
      // 
      this.xrTableCell10.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
      this.xrTableCell10.CanGrow = false;
      this.xrTableCell10.Dpi = 254F;
      this.xrTableCell10.Multiline = true;
      this.xrTableCell10.Name = "xrTableCell10";
      this.xrTableCell10.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 5, 5, 0, 254F);
      this.xrTableCell10.StylePriority.UseBorders = false;
      this.xrTableCell10.StylePriority.UsePadding = false;
      this.xrTableCell10.Text = "Art";
      this.xrTableCell10.Weight = 1.572559298793542;
      // 
      // xrTableCell11
      // 
      this.xrTableCell11.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
      this.xrTableCell11.CanGrow = false;
      this.xrTableCell11.Dpi = 254F;
      this.xrTableCell11.Multiline = true;
      this.xrTableCell11.Name = "xrTableCell11";
      this.xrTableCell11.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 5, 5, 0, 254F);
      this.xrTableCell11.StylePriority.UseBorders = false;
      this.xrTableCell11.StylePriority.UsePadding = false;
      this.xrTableCell11.Text = "Priorität";
      this.xrTableCell11.Weight = 0.5576163984001722;
      // 
      // xrTableCell5
      // 
      this.xrTableCell5.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
      this.xrTableCell5.CanGrow = false;
      this.xrTableCell5.Dpi = 254F;
      this.xrTableCell5.Multiline = true;
      this.xrTableCell5.Name = "xrTableCell5";
      this.xrTableCell5.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 5, 5, 0, 254F);
      this.xrTableCell5.StylePriority.UseBorders = false;
      this.xrTableCell5.StylePriority.UsePadding = false;
      this.xrTableCell5.Text = "erledigt am";
      this.xrTableCell5.Weight = 0.534008075441786;
      // 
      // xrTableCell6
      // 
      this.xrTableCell6.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
      this.xrTableCell6.CanGrow = false;
      this.xrTableCell6.Dpi = 254F;
      this.xrTableCell6.Multiline = true;
      this.xrTableCell6.Name = "xrTableCell6";
      this.xrTableCell6.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 5, 5, 0, 254F);
      this.xrTableCell6.StylePriority.UseBorders = false;
      this.xrTableCell6.StylePriority.UsePadding = false;
      this.xrTableCell6.Text = "Bemerkungen";
      this.xrTableCell6.Weight = 1.9083755261580417;
      // 
      // _lblPflegemassnahmen
      // 
      this._lblPflegemassnahmen.Borders = DevExpress.XtraPrinting.BorderSide.None;
      this._lblPflegemassnahmen.CanGrow = false;
      this._lblPflegemassnahmen.Dpi = 254F;
      this._lblPflegemassnahmen.Font = new DevExpress.Drawing.DXFont("Arial", 9F, DevExpress.Drawing.DXFontStyle.Bold | DevExpress.Drawing.DXFontStyle.Underline);
      this._lblPflegemassnahmen.LocationFloat = new DevExpress.Utils.PointFloat(25F, 30F);
      this._lblPflegemassnahmen.Name = "_lblPflegemassnahmen";
      this._lblPflegemassnahmen.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
      this._lblPflegemassnahmen.SizeF = new System.Drawing.SizeF(300F, 45F);
      this._lblPflegemassnahmen.StylePriority.UseBorders = false;
      this._lblPflegemassnahmen.StylePriority.UseFont = false;
      this._lblPflegemassnahmen.Text = "Pflegemaßnahmen";
      // 
      // _pageBreakDetail
      // 
      this._pageBreakDetail.Dpi = 254F;
      this._pageBreakDetail.LocationFloat = new DevExpress.Utils.PointFloat(0F, 935F);
      this._pageBreakDetail.Name = "_pageBreakDetail";
      // 
      // _trennliniePageHeader
      // 
      this._trennliniePageHeader.Dpi = 254F;
      this._trennliniePageHeader.LocationFloat = new DevExpress.Utils.PointFloat(25F, 245F);
      this._trennliniePageHeader.Name = "_trennliniePageHeader";
      this._trennliniePageHeader.SizeF = new System.Drawing.SizeF(1475F, 10F);
      this._trennliniePageHeader.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this._trennliniePageHeader_BeforePrint);
      this._trennliniePageHeader.PrintOnPage += new DevExpress.XtraReports.UI.PrintOnPageEventHandler(this._trennliniePageHeader_PrintOnPage);
      // 
      // stilHintergrundRot
      // 
      this.stilHintergrundRot.BackColor = System.Drawing.Color.Tomato;
      this.stilHintergrundRot.Name = "stilHintergrundRot";
      // 
      // stilTextRot
      // 
      this.stilTextRot.ForeColor = System.Drawing.Color.OrangeRed;
      this.stilTextRot.Name = "stilTextRot";
      // 
      // BaumZustandsbericht
      // 
      this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this._randOben,
            this._randUnten,
            this.Detail,
            this.PageHeader,
            this.DetailReportBefunde,
            this.DetailReportPflegemassnahmen});
      this.Dpi = 254F;
      this.Font = new DevExpress.Drawing.DXFont("Arial", 9.75F);
      this.Margins = new DevExpress.Drawing.DXMargins(196F, 125F, 150F, 150F);
      this.PageHeight = 2970;
      this.PageWidth = 2100;
      this.PaperKind = System.Drawing.Printing.PaperKind.A4;
      this.ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
      this.ShowPreviewMarginLines = false;
      this.SnapGridSize = 25F;
      this.StyleSheet.AddRange(new DevExpress.XtraReports.UI.XRControlStyle[] {
            this.stilHintergrundRot,
            this.stilTextRot});
      this.Version = "19.1";
      ((System.ComponentModel.ISupportInitialize)(this._tableBefundeWerte)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._tableBefundeHeader)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.xrTable2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.xrTable1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

    }

    #endregion
    #endregion
  }
}
