namespace PRJ_RueckbauDIG_Bericht
{
    public partial class ReportAnlage2_BaulicheAnlagen_Folgeblaetter : DevExpress.XtraReports.UI.XtraReport
    {
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportAnlage2_BaulicheAnlagen_Folgeblaetter));
            this._TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this._BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this._PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            this._PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
            this._Detail = new DevExpress.XtraReports.UI.DetailBand();
            this._LabelHochbauamtName = new DevExpress.XtraReports.UI.XRLabel();
            this._PictureBoxLandeswappen = new DevExpress.XtraReports.UI.XRPictureBox();
            this._LabelAdresseHochbauamt = new DevExpress.XtraReports.UI.XRLabel();
            this._TableBaustoffimmanenteSchadstoffe = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowBaustoffimmanenteSchadstoffe = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellBaustoffimmanenteSchadstoffeText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellBaustoffimmanenteSchadstoffeDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableNutzung = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowNutzung = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellNutzungText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellNutzungDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableEhemaligeNutzungen = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowEhemaligeNutzungen = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellEhemaligeNutzungenText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellEhemaligeNutzungenDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableNutzungsbedingteVerunreinigungen = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowNutzungsbedingteVerunreinigungen = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellNutzungsbedingteVerunreinigungenText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellNutzungsbedingteVerunreinigungenDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._TablePotenzielleBauteileWiederverwendung = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowPotenzielleBauteileWiederverwendung = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellPotenzielleBauteileWiederverwendungText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellPotenzielleBauteileWiederverwendungDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableGenehmigungen = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowGenehmigungen = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellGenehmigungenText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellGenehmigungenDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableDenkmalschutz = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowDenkmalschutz = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellDenkmalschutzText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellDenkmalschutzDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this.LabelFusszeileRo = new DevExpress.XtraReports.UI.XRLabel();
            this.LabelFusszeileLu = new DevExpress.XtraReports.UI.XRLabel();
            this.LabelFusszeileLo = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLine1 = new DevExpress.XtraReports.UI.XRLine();
            this.xrPageInfoFusszeile = new DevExpress.XtraReports.UI.XRPageInfo();
            this._PanelGebauedetechnischeAusstattung = new DevExpress.XtraReports.UI.XRPanel();
            this._TableSanitaerausstattung = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowSanitaerausstattung = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellSanitaerausstattungText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellSanitaerausstattungDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableWarmwasserBereiter = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowWarmwasserBereiter = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellWarmwasserBereiterText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellWarmwasserBereiterDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._LabelGebaeudetechnischeAusstattungText = new DevExpress.XtraReports.UI.XRLabel();
            this._TableBeheizungsart = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowBeheizungsart = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellBeheizungsartText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellBeheizungsartDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableHeizkoerper = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowHeizkoerper = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellHeizkoerperText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellHeizkoerperDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableKessel = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowKessel = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellKesselText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellKesselDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableLueftung = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowLueftung = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellLueftungText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellLueftungDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableKlimaKuehlgeraete = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowKlimaKuehlgeraete = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellKlimaKuehlgeraeteText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellKlimaKuehlgeraeteDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableKaelteerzeugung = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowKaelteerzeugung = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellKaelteerzeugungText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellKaelteerzeugungDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._PanelKonstruktion = new DevExpress.XtraReports.UI.XRPanel();
            this._TableFenster = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowFenster = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellFensterText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellFensterDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableDachdeckung = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowDachdeckung = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellDachdeckungText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellDachdeckungDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableDach = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowDach = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellDachText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellDachDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableDecken = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowDecken = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellDeckenText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellDeckenDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableInnenwaendeTragend = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowInnenwaendeTragend = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellInnenwaendeTragendText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellInnenwaendeTragendDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableAussenwaendeAufgehend = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowAussenwaendeAufgehend = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellAussenwaendeAufgehendText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellAussenwaendeAufgehendDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableAussenwaendeKeller = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowAussenwaendeKeller = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellAussenwaendeKellerText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellAussenwaendeKellerDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._LabelKonstruktionText = new DevExpress.XtraReports.UI.XRLabel();
            this._TableGebaeudetyp = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowGebaeudetyp = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellGebaeudetypText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellGebaeudetypDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableFundament = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowFundament = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellFundamentText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellFundamentDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableDaemmung = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowDaemmung = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellDaemmungText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellDaemmungDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._PanelInnenausbau = new DevExpress.XtraReports.UI.XRPanel();
            this._TableTueren = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowTueren = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellTuerenText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellTuerenDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._LabelInnenausbauText = new DevExpress.XtraReports.UI.XRLabel();
            this._TableInnenwaende = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowInnenwaende = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellInnenwaendeText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellInnenwaendeDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableFussboeden = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowFussboeden = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellFussboedenText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellFussboedenDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableDeckenInnenausbau = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowDeckenInnenausbau = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellDeckenInnenausbauText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellDeckenInnenausbauDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableBesonderheiten = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowBesonderheiten = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellBesonderheitenText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellBesonderheitenDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableBrandschutztechnischeAnlagen = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowBrandschutztechnischeAnlagen = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellBrandschutztechnischeAnlagenText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellBrandschutztechnischeAnlagenDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableBauzustand = new DevExpress.XtraReports.UI.XRTable();
            this._TableRowBauzustand = new DevExpress.XtraReports.UI.XRTableRow();
            this._TableCellBauzustandText = new DevExpress.XtraReports.UI.XRTableCell();
            this._TableCellBauzustandDaten = new DevExpress.XtraReports.UI.XRTableCell();
            this._LabelEmpfehlungenTechnischeUntersuchungText = new DevExpress.XtraReports.UI.XRLabel();
            this._LabelProbeBauteilOrtText = new DevExpress.XtraReports.UI.XRLabel();
            this._LabelAnalytikText = new DevExpress.XtraReports.UI.XRLabel();
            this._LabelProbeBauteilOrtDatenText = new DevExpress.XtraReports.UI.XRLabel();
            this._LabelAnalytikDatenText = new DevExpress.XtraReports.UI.XRLabel();
            this._LabelQuellePlaeneText = new DevExpress.XtraReports.UI.XRLabel();
            this._LabelQuellePlaeneDatenText = new DevExpress.XtraReports.UI.XRLabel();
            ((System.ComponentModel.ISupportInitialize)(this._TableSanitaerausstattung)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableWarmwasserBereiter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableBeheizungsart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableHeizkoerper)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableKessel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableLueftung)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableKlimaKuehlgeraete)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableKaelteerzeugung)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableFenster)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableDachdeckung)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableDach)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableDecken)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableInnenwaendeTragend)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableAussenwaendeAufgehend)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableAussenwaendeKeller)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableGebaeudetyp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableFundament)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableDaemmung)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableTueren)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableInnenwaende)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableFussboeden)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableDeckenInnenausbau)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableBesonderheiten)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableBrandschutztechnischeAnlagen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableBauzustand)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableBaustoffimmanenteSchadstoffe)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableNutzung)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableEhemaligeNutzungen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableNutzungsbedingteVerunreinigungen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TablePotenzielleBauteileWiederverwendung)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableGenehmigungen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableDenkmalschutz)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();

            // _TopMargin
            this._TopMargin.Dpi = 254F;
            this._TopMargin.HeightF = 99F;
            this._TopMargin.Name = "TopMargin";
            this._TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this._TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // _BottomMargin
            this._BottomMargin.Dpi = 254F;
            this._BottomMargin.HeightF = 127F;
            this._BottomMargin.Name = "BottomMargin";
            this._BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this._BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // _PageHeader
            this._PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this._LabelAdresseHochbauamt,
            this._LabelHochbauamtName,
            this._PictureBoxLandeswappen});
            this._PageHeader.Dpi = 254F;
            this._PageHeader.HeightF = 149F;
            this._PageHeader.Name = "PageHeader";
            // _LabelHochbauamtName
            this._LabelHochbauamtName.CanGrow = false;
            this._LabelHochbauamtName.Dpi = 254F;
            this._LabelHochbauamtName.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._LabelHochbauamtName.LocationFloat = new DevExpress.Utils.PointFloat(160.0003F, 0F);
            this._LabelHochbauamtName.Name = "lblHochbauamt";
            this._LabelHochbauamtName.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this._LabelHochbauamtName.SizeF = new System.Drawing.SizeF(800F, 120F);
            this._LabelHochbauamtName.StylePriority.UseFont = false;
            this._LabelHochbauamtName.StylePriority.UseTextAlignment = false;
            this._LabelHochbauamtName.Text = "BAUVERWALTUNG MUSTERSTADT";
            this._LabelHochbauamtName.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // _PictureBoxLandeswappen
            this._PictureBoxLandeswappen.Dpi = 254F;
            this._PictureBoxLandeswappen.Image = ((System.Drawing.Image)(resources.GetObject("pbLandeswappen.Image")));
            this._PictureBoxLandeswappen.LocationFloat = new DevExpress.Utils.PointFloat(0.0003229777F, 0F);
            this._PictureBoxLandeswappen.Name = "pbLandeswappen";
            this._PictureBoxLandeswappen.SizeF = new System.Drawing.SizeF(120F, 120F);
            this._PictureBoxLandeswappen.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
            // _LabelAdresseHochbauamt
            this._LabelAdresseHochbauamt.CanGrow = false;
            this._LabelAdresseHochbauamt.Dpi = 254F;
            this._LabelAdresseHochbauamt.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this._LabelAdresseHochbauamt.LocationFloat = new DevExpress.Utils.PointFloat(1088F, 0F);
            this._LabelAdresseHochbauamt.Name = "lblAdresseHochbauamt";
            this._LabelAdresseHochbauamt.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this._LabelAdresseHochbauamt.SizeF = new System.Drawing.SizeF(640F, 120F);
            this._LabelAdresseHochbauamt.StylePriority.UseFont = false;
            this._LabelAdresseHochbauamt.StylePriority.UseTextAlignment = false;
            this._LabelAdresseHochbauamt.Text = "Musterstraße 1 12345 Musterstadt";
            this._LabelAdresseHochbauamt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;

            // _Detail
            this._Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this._PanelGebauedetechnischeAusstattung,
            this._PanelKonstruktion,
            this._PanelInnenausbau,
            this._TableBrandschutztechnischeAnlagen,
            this._TableBauzustand,
            this._LabelEmpfehlungenTechnischeUntersuchungText,
            this._LabelProbeBauteilOrtText,
            this._LabelAnalytikText,
            this._LabelProbeBauteilOrtDatenText,
            this._LabelAnalytikDatenText,
            this._LabelQuellePlaeneText,
            this._LabelQuellePlaeneDatenText,
            this._TableBaustoffimmanenteSchadstoffe,
            this._TableNutzung,
            this._TableEhemaligeNutzungen,
            this._TableNutzungsbedingteVerunreinigungen,
            this._TablePotenzielleBauteileWiederverwendung,
            this._TableGenehmigungen,
            this._TableDenkmalschutz});
            this._Detail.Dpi = 254F;
            this._Detail.HeightF = 3393.813F;
            this._Detail.Name = "Detail";
            this._Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this._Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;

            // pnlGebaeudetechnischeAusstattung
            this._PanelGebauedetechnischeAusstattung.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            this._PanelGebauedetechnischeAusstattung.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this._TableSanitaerausstattung,
            this._TableWarmwasserBereiter,
            this._LabelGebaeudetechnischeAusstattungText,
            this._TableBeheizungsart,
            this._TableHeizkoerper,
            this._TableKessel,
            this._TableLueftung,
            this._TableKlimaKuehlgeraete,
            this._TableKaelteerzeugung});
            this._PanelGebauedetechnischeAusstattung.Dpi = 254F;
            this._PanelGebauedetechnischeAusstattung.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1055F);
            this._PanelGebauedetechnischeAusstattung.Name = "pnlGebaeudetechnischeAusstattung";
            this._PanelGebauedetechnischeAusstattung.SizeF = new System.Drawing.SizeF(1720F, 560F);
            this._PanelGebauedetechnischeAusstattung.StylePriority.UseBorders = false;

            // tblSanitaerausstattung
            this._TableSanitaerausstattung.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableSanitaerausstattung.Dpi = 254F;
            this._TableSanitaerausstattung.LocationFloat = new DevExpress.Utils.PointFloat(460.0011F, 260.0012F);
            this._TableSanitaerausstattung.Name = "tblSanitaerausstattung";
            this._TableSanitaerausstattung.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowSanitaerausstattung});
            this._TableSanitaerausstattung.SizeF = new System.Drawing.SizeF(1259.999F, 65.00024F);
            this._TableSanitaerausstattung.StylePriority.UseBorders = false;
            // _TableRowSanitaerausstattung
            this._TableRowSanitaerausstattung.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellSanitaerausstattungText,
            this._TableCellSanitaerausstattungDaten});
            this._TableRowSanitaerausstattung.Dpi = 254F;
            this._TableRowSanitaerausstattung.Name = "trSanitaerausstattung";
            this._TableRowSanitaerausstattung.Weight = 1D;
            // _TableCellSanitaerausstattungText
            this._TableCellSanitaerausstattungText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableCellSanitaerausstattungText.Dpi = 254F;
            this._TableCellSanitaerausstattungText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellSanitaerausstattungText.Multiline = true;
            this._TableCellSanitaerausstattungText.Name = "tcSanitaerausstattungText";
            this._TableCellSanitaerausstattungText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._TableCellSanitaerausstattungText.StylePriority.UseBorders = false;
            this._TableCellSanitaerausstattungText.StylePriority.UseFont = false;
            this._TableCellSanitaerausstattungText.StylePriority.UsePadding = false;
            this._TableCellSanitaerausstattungText.StylePriority.UseTextAlignment = false;
            this._TableCellSanitaerausstattungText.Text = "Sanitärausstattung:";
            this._TableCellSanitaerausstattungText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this._TableCellSanitaerausstattungText.Weight = 1.5329238688962812D;
            // _TableCellSanitaerausstattungDaten
            this._TableCellSanitaerausstattungDaten.Dpi = 254F;
            this._TableCellSanitaerausstattungDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellSanitaerausstattungDaten.Multiline = true;
            this._TableCellSanitaerausstattungDaten.Name = "tcSanitaerausstattungDaten";
            this._TableCellSanitaerausstattungDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 0, 0, 254F);
            this._TableCellSanitaerausstattungDaten.StylePriority.UseFont = false;
            this._TableCellSanitaerausstattungDaten.StylePriority.UsePadding = false;
            this._TableCellSanitaerausstattungDaten.StylePriority.UseTextAlignment = false;
            this._TableCellSanitaerausstattungDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this._TableCellSanitaerausstattungDaten.Weight = 2.2175294116937669D;

            // _TableWarmwasserBereiter
            this._TableWarmwasserBereiter.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableWarmwasserBereiter.Dpi = 254F;
            this._TableWarmwasserBereiter.LocationFloat = new DevExpress.Utils.PointFloat(460.001F, 195.001F);
            this._TableWarmwasserBereiter.Name = "tblWarmwasserBereiter";
            this._TableWarmwasserBereiter.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowWarmwasserBereiter});
            this._TableWarmwasserBereiter.SizeF = new System.Drawing.SizeF(1259.999F, 65.00024F);
            this._TableWarmwasserBereiter.StylePriority.UseBorders = false;
            // _TableRowWarmwasserBereiter
            this._TableRowWarmwasserBereiter.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellWarmwasserBereiterText,
            this._TableCellWarmwasserBereiterDaten});
            this._TableRowWarmwasserBereiter.Dpi = 254F;
            this._TableRowWarmwasserBereiter.Name = "trWarmwasserBereiter";
            this._TableRowWarmwasserBereiter.Weight = 1D;
            // _TableCellWarmwasserBereiterText
            this._TableCellWarmwasserBereiterText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableCellWarmwasserBereiterText.Dpi = 254F;
            this._TableCellWarmwasserBereiterText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellWarmwasserBereiterText.Multiline = true;
            this._TableCellWarmwasserBereiterText.Name = "tcWarmwasserBereiterText";
            this._TableCellWarmwasserBereiterText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._TableCellWarmwasserBereiterText.StylePriority.UseBorders = false;
            this._TableCellWarmwasserBereiterText.StylePriority.UseFont = false;
            this._TableCellWarmwasserBereiterText.StylePriority.UsePadding = false;
            this._TableCellWarmwasserBereiterText.StylePriority.UseTextAlignment = false;
            this._TableCellWarmwasserBereiterText.Text = "Warmwasser Bereiter:";
            this._TableCellWarmwasserBereiterText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this._TableCellWarmwasserBereiterText.Weight = 1.5329238688962812D;
            // _TableCellWarmwasserBereiterDaten
            this._TableCellWarmwasserBereiterDaten.Dpi = 254F;
            this._TableCellWarmwasserBereiterDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellWarmwasserBereiterDaten.Multiline = true;
            this._TableCellWarmwasserBereiterDaten.Name = "tcWarmwasserBereiterDaten";
            this._TableCellWarmwasserBereiterDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 0, 0, 254F);
            this._TableCellWarmwasserBereiterDaten.StylePriority.UseFont = false;
            this._TableCellWarmwasserBereiterDaten.StylePriority.UsePadding = false;
            this._TableCellWarmwasserBereiterDaten.StylePriority.UseTextAlignment = false;
            this._TableCellWarmwasserBereiterDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this._TableCellWarmwasserBereiterDaten.Weight = 2.2175294116937669D;

            // _LabelGebaeudetechnischeAusstattungText
            this._LabelGebaeudetechnischeAusstattungText.AnchorVertical = DevExpress.XtraReports.UI.VerticalAnchorStyles.Both;
            this._LabelGebaeudetechnischeAusstattungText.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._LabelGebaeudetechnischeAusstattungText.CanGrow = false;
            this._LabelGebaeudetechnischeAusstattungText.Dpi = 254F;
            this._LabelGebaeudetechnischeAusstattungText.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            this._LabelGebaeudetechnischeAusstattungText.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this._LabelGebaeudetechnischeAusstattungText.Name = "lblGebaeudetechnischeAusstattungText";
            this._LabelGebaeudetechnischeAusstattungText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._LabelGebaeudetechnischeAusstattungText.SizeF = new System.Drawing.SizeF(460F, 560F);
            this._LabelGebaeudetechnischeAusstattungText.StylePriority.UseBorders = false;
            this._LabelGebaeudetechnischeAusstattungText.StylePriority.UseFont = false;
            this._LabelGebaeudetechnischeAusstattungText.StylePriority.UsePadding = false;
            this._LabelGebaeudetechnischeAusstattungText.Text = "Gebäudetechnische Ausstattung";
            // tblBeheizungsart
            this._TableBeheizungsart.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableBeheizungsart.Dpi = 254F;
            this._TableBeheizungsart.LocationFloat = new DevExpress.Utils.PointFloat(460F, 0.0002422333F);
            this._TableBeheizungsart.Name = "tblBeheizungsart";
            this._TableBeheizungsart.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowBeheizungsart});
            this._TableBeheizungsart.SizeF = new System.Drawing.SizeF(1259.999F, 65.00024F);
            this._TableBeheizungsart.StylePriority.UseBorders = false;
            // _TableRowBeheizungsart
            this._TableRowBeheizungsart.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellBeheizungsartText,
            this._TableCellBeheizungsartDaten});
            this._TableRowBeheizungsart.Dpi = 254F;
            this._TableRowBeheizungsart.Name = "trBeheizungsart";
            this._TableRowBeheizungsart.Weight = 1D;
            // _TableCellBeheizungsartText
            this._TableCellBeheizungsartText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableCellBeheizungsartText.Dpi = 254F;
            this._TableCellBeheizungsartText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellBeheizungsartText.Multiline = true;
            this._TableCellBeheizungsartText.Name = "tcBeheizungsartText";
            this._TableCellBeheizungsartText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._TableCellBeheizungsartText.StylePriority.UseBorders = false;
            this._TableCellBeheizungsartText.StylePriority.UseFont = false;
            this._TableCellBeheizungsartText.StylePriority.UsePadding = false;
            this._TableCellBeheizungsartText.StylePriority.UseTextAlignment = false;
            this._TableCellBeheizungsartText.Text = "Beheizungsart:";
            this._TableCellBeheizungsartText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this._TableCellBeheizungsartText.Weight = 1.5329238688962812D;
            // _TableCellBeheizungsartDaten
            this._TableCellBeheizungsartDaten.Dpi = 254F;
            this._TableCellBeheizungsartDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellBeheizungsartDaten.Multiline = true;
            this._TableCellBeheizungsartDaten.Name = "tcBeheizungsartDaten";
            this._TableCellBeheizungsartDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 0, 0, 254F);
            this._TableCellBeheizungsartDaten.StylePriority.UseFont = false;
            this._TableCellBeheizungsartDaten.StylePriority.UsePadding = false;
            this._TableCellBeheizungsartDaten.StylePriority.UseTextAlignment = false;
            this._TableCellBeheizungsartDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this._TableCellBeheizungsartDaten.Weight = 2.2175294116937669D;

            // tblHeizkoerper
            this._TableHeizkoerper.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableHeizkoerper.Dpi = 254F;
            this._TableHeizkoerper.LocationFloat = new DevExpress.Utils.PointFloat(460.001F, 65.00047F);
            this._TableHeizkoerper.Name = "tblHeizkoerper";
            this._TableHeizkoerper.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowHeizkoerper});
            this._TableHeizkoerper.SizeF = new System.Drawing.SizeF(1259.999F, 65.00024F);
            this._TableHeizkoerper.StylePriority.UseBorders = false;
            // _TableRowHeizkoerper
            this._TableRowHeizkoerper.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellHeizkoerperText,
            this._TableCellHeizkoerperDaten});
            this._TableRowHeizkoerper.Dpi = 254F;
            this._TableRowHeizkoerper.Name = "trHeizkoerper";
            this._TableRowHeizkoerper.Weight = 1D;
            // _TableCellHeizkoerperText
            this._TableCellHeizkoerperText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableCellHeizkoerperText.Dpi = 254F;
            this._TableCellHeizkoerperText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellHeizkoerperText.Multiline = true;
            this._TableCellHeizkoerperText.Name = "tcHeizkoerperText";
            this._TableCellHeizkoerperText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._TableCellHeizkoerperText.StylePriority.UseBorders = false;
            this._TableCellHeizkoerperText.StylePriority.UseFont = false;
            this._TableCellHeizkoerperText.StylePriority.UsePadding = false;
            this._TableCellHeizkoerperText.StylePriority.UseTextAlignment = false;
            this._TableCellHeizkoerperText.Text = "Heizung:";
            this._TableCellHeizkoerperText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this._TableCellHeizkoerperText.Weight = 1.5329238688962812D;
            // _TableCellHeizkoerperDaten
            this._TableCellHeizkoerperDaten.Dpi = 254F;
            this._TableCellHeizkoerperDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellHeizkoerperDaten.Multiline = true;
            this._TableCellHeizkoerperDaten.Name = "tcHeizkoerperDaten";
            this._TableCellHeizkoerperDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 0, 0, 254F);
            this._TableCellHeizkoerperDaten.StylePriority.UseFont = false;
            this._TableCellHeizkoerperDaten.StylePriority.UsePadding = false;
            this._TableCellHeizkoerperDaten.StylePriority.UseTextAlignment = false;
            this._TableCellHeizkoerperDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this._TableCellHeizkoerperDaten.Weight = 2.2175294116937669D;

            // tblKessel
            this._TableKessel.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableKessel.Dpi = 254F;
            this._TableKessel.LocationFloat = new DevExpress.Utils.PointFloat(460.001F, 130.0008F);
            this._TableKessel.Name = "tblKessel";
            this._TableKessel.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowKessel});
            this._TableKessel.SizeF = new System.Drawing.SizeF(1259.999F, 65.00024F);
            this._TableKessel.StylePriority.UseBorders = false;
            // _TableRowKessel
            this._TableRowKessel.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellKesselText,
            this._TableCellKesselDaten});
            this._TableRowKessel.Dpi = 254F;
            this._TableRowKessel.Name = "trKessel";
            this._TableRowKessel.Weight = 1D;
            // _TableCellKesselText
            this._TableCellKesselText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableCellKesselText.Dpi = 254F;
            this._TableCellKesselText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellKesselText.Multiline = true;
            this._TableCellKesselText.Name = "tcKesselText";
            this._TableCellKesselText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._TableCellKesselText.StylePriority.UseBorders = false;
            this._TableCellKesselText.StylePriority.UseFont = false;
            this._TableCellKesselText.StylePriority.UsePadding = false;
            this._TableCellKesselText.StylePriority.UseTextAlignment = false;
            this._TableCellKesselText.Text = "Kessel:";
            this._TableCellKesselText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this._TableCellKesselText.Weight = 1.5329238688962812D;
            // _TableCellKesselDaten
            this._TableCellKesselDaten.Dpi = 254F;
            this._TableCellKesselDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellKesselDaten.Multiline = true;
            this._TableCellKesselDaten.Name = "tcKesselDaten";
            this._TableCellKesselDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 0, 0, 254F);
            this._TableCellKesselDaten.StylePriority.UseFont = false;
            this._TableCellKesselDaten.StylePriority.UsePadding = false;
            this._TableCellKesselDaten.StylePriority.UseTextAlignment = false;
            this._TableCellKesselDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this._TableCellKesselDaten.Weight = 2.2175294116937669D;

            // tblLueftung
            this._TableLueftung.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableLueftung.Dpi = 254F;
            this._TableLueftung.LocationFloat = new DevExpress.Utils.PointFloat(460.001F, 325.0015F);
            this._TableLueftung.Name = "tblLueftung";
            this._TableLueftung.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowLueftung});
            this._TableLueftung.SizeF = new System.Drawing.SizeF(1259.999F, 105.0001F);
            this._TableLueftung.StylePriority.UseBorders = false;
            // _TableRowLueftung
            this._TableRowLueftung.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellLueftungText,
            this._TableCellLueftungDaten});
            this._TableRowLueftung.Dpi = 254F;
            this._TableRowLueftung.Name = "trLueftung";
            this._TableRowLueftung.Weight = 1D;
            // _TableCellLueftungText
            this._TableCellLueftungText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableCellLueftungText.Dpi = 254F;
            this._TableCellLueftungText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellLueftungText.Multiline = true;
            this._TableCellLueftungText.Name = "tcLueftungText";
            this._TableCellLueftungText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._TableCellLueftungText.StylePriority.UseBorders = false;
            this._TableCellLueftungText.StylePriority.UseFont = false;
            this._TableCellLueftungText.StylePriority.UsePadding = false;
            this._TableCellLueftungText.StylePriority.UseTextAlignment = false;
            this._TableCellLueftungText.Text = "Lüftung: Ventilatoren \r\nund Zentralen:";
            this._TableCellLueftungText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this._TableCellLueftungText.Weight = 1.5329238688962812D;
            // _TableCellLueftungDaten
            this._TableCellLueftungDaten.Dpi = 254F;
            this._TableCellLueftungDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellLueftungDaten.Multiline = true;
            this._TableCellLueftungDaten.Name = "tcLueftungDaten";
            this._TableCellLueftungDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 0, 0, 254F);
            this._TableCellLueftungDaten.StylePriority.UseFont = false;
            this._TableCellLueftungDaten.StylePriority.UsePadding = false;
            this._TableCellLueftungDaten.StylePriority.UseTextAlignment = false;
            this._TableCellLueftungDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this._TableCellLueftungDaten.Weight = 2.2175294116937669D;

            // tblKlimaKuehlgeraete
            this._TableKlimaKuehlgeraete.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableKlimaKuehlgeraete.Dpi = 254F;
            this._TableKlimaKuehlgeraete.LocationFloat = new DevExpress.Utils.PointFloat(460.001F, 430.0016F);
            this._TableKlimaKuehlgeraete.Name = "tblKlimaKuehlgeraete";
            this._TableKlimaKuehlgeraete.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowKlimaKuehlgeraete});
            this._TableKlimaKuehlgeraete.SizeF = new System.Drawing.SizeF(1259.996F, 64.99988F);
            this._TableKlimaKuehlgeraete.StylePriority.UseBorders = false;
            // _TableRowKlimaKuehlgeraete
            this._TableRowKlimaKuehlgeraete.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellKlimaKuehlgeraeteText,
            this._TableCellKlimaKuehlgeraeteDaten});
            this._TableRowKlimaKuehlgeraete.Dpi = 254F;
            this._TableRowKlimaKuehlgeraete.Name = "trKlimaKuehlgeraete";
            this._TableRowKlimaKuehlgeraete.Weight = 1D;
            // _TableCellKlimaKuehlgeraeteText
            this._TableCellKlimaKuehlgeraeteText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableCellKlimaKuehlgeraeteText.Dpi = 254F;
            this._TableCellKlimaKuehlgeraeteText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellKlimaKuehlgeraeteText.Multiline = true;
            this._TableCellKlimaKuehlgeraeteText.Name = "tcKlimaKuehlgeraeteText";
            this._TableCellKlimaKuehlgeraeteText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._TableCellKlimaKuehlgeraeteText.StylePriority.UseBorders = false;
            this._TableCellKlimaKuehlgeraeteText.StylePriority.UseFont = false;
            this._TableCellKlimaKuehlgeraeteText.StylePriority.UsePadding = false;
            this._TableCellKlimaKuehlgeraeteText.StylePriority.UseTextAlignment = false;
            this._TableCellKlimaKuehlgeraeteText.Text = "Klima- und Kühlgeräte:";
            this._TableCellKlimaKuehlgeraeteText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this._TableCellKlimaKuehlgeraeteText.Weight = 1.5329238688962812D;
            // _TableCellKlimaKuehlgeraeteDaten
            this._TableCellKlimaKuehlgeraeteDaten.Dpi = 254F;
            this._TableCellKlimaKuehlgeraeteDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellKlimaKuehlgeraeteDaten.Multiline = true;
            this._TableCellKlimaKuehlgeraeteDaten.Name = "tcKlimaKuehlgeraeteDaten";
            this._TableCellKlimaKuehlgeraeteDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 0, 0, 254F);
            this._TableCellKlimaKuehlgeraeteDaten.StylePriority.UseFont = false;
            this._TableCellKlimaKuehlgeraeteDaten.StylePriority.UsePadding = false;
            this._TableCellKlimaKuehlgeraeteDaten.StylePriority.UseTextAlignment = false;
            this._TableCellKlimaKuehlgeraeteDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this._TableCellKlimaKuehlgeraeteDaten.Weight = 2.2175294116937669D;

            // tblKaelteerzeugung
            this._TableKaelteerzeugung.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableKaelteerzeugung.Dpi = 254F;
            this._TableKaelteerzeugung.LocationFloat = new DevExpress.Utils.PointFloat(460.001F, 495.0015F);
            this._TableKaelteerzeugung.Name = "tblKaelteerzeugung";
            this._TableKaelteerzeugung.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowKaelteerzeugung});
            this._TableKaelteerzeugung.SizeF = new System.Drawing.SizeF(1259.993F, 64.99866F);
            this._TableKaelteerzeugung.StylePriority.UseBorders = false;
            // _TableRowKaelteerzeugung
            this._TableRowKaelteerzeugung.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellKaelteerzeugungText,
            this._TableCellKaelteerzeugungDaten});
            this._TableRowKaelteerzeugung.Dpi = 254F;
            this._TableRowKaelteerzeugung.Name = "trKaelteerzeugung";
            this._TableRowKaelteerzeugung.Weight = 1D;
            // _TableCellKaelteerzeugungText
            this._TableCellKaelteerzeugungText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableCellKaelteerzeugungText.Dpi = 254F;
            this._TableCellKaelteerzeugungText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellKaelteerzeugungText.Multiline = true;
            this._TableCellKaelteerzeugungText.Name = "tcKaelteerzeugungText";
            this._TableCellKaelteerzeugungText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._TableCellKaelteerzeugungText.StylePriority.UseBorders = false;
            this._TableCellKaelteerzeugungText.StylePriority.UseFont = false;
            this._TableCellKaelteerzeugungText.StylePriority.UsePadding = false;
            this._TableCellKaelteerzeugungText.StylePriority.UseTextAlignment = false;
            this._TableCellKaelteerzeugungText.Text = "Kälteerzeugung:";
            this._TableCellKaelteerzeugungText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this._TableCellKaelteerzeugungText.Weight = 1.5329238688962812D;
            // _TableCellKaelteerzeugungDaten
            this._TableCellKaelteerzeugungDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableCellKaelteerzeugungDaten.Dpi = 254F;
            this._TableCellKaelteerzeugungDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellKaelteerzeugungDaten.Multiline = true;
            this._TableCellKaelteerzeugungDaten.Name = "tcKaelteerzeugungDaten";
            this._TableCellKaelteerzeugungDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 0, 0, 254F);
            this._TableCellKaelteerzeugungDaten.StylePriority.UseBorders = false;
            this._TableCellKaelteerzeugungDaten.StylePriority.UseFont = false;
            this._TableCellKaelteerzeugungDaten.StylePriority.UsePadding = false;
            this._TableCellKaelteerzeugungDaten.StylePriority.UseTextAlignment = false;
            this._TableCellKaelteerzeugungDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this._TableCellKaelteerzeugungDaten.Weight = 2.2175294116937669D;

            // pnlKonstruktion
            this._PanelKonstruktion.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            this._PanelKonstruktion.Controls.Add(this._TableFenster);
            this._PanelKonstruktion.Controls.Add(this._TableDachdeckung);
            this._PanelKonstruktion.Controls.Add(this._TableDach);
            this._PanelKonstruktion.Controls.Add(this._TableDecken);
            this._PanelKonstruktion.Controls.Add(this._TableInnenwaendeTragend);
            this._PanelKonstruktion.Controls.Add(this._TableAussenwaendeAufgehend);
            this._PanelKonstruktion.Controls.Add(this._TableAussenwaendeKeller);
            this._PanelKonstruktion.Controls.Add(this._LabelKonstruktionText);
            this._PanelKonstruktion.Controls.Add(this._TableGebaeudetyp);
            this._PanelKonstruktion.Controls.Add(this._TableFundament);
            this._PanelKonstruktion.Controls.Add(this._TableDaemmung);
            this._PanelKonstruktion.Dpi = 254F;
            this._PanelKonstruktion.LocationFloat = new DevExpress.Utils.PointFloat(0.0003229777F, 0F);
            this._PanelKonstruktion.Name = "pnlKonstruktion";
            this._PanelKonstruktion.SizeF = new System.Drawing.SizeF(1720F, 690F);
            this._PanelKonstruktion.StylePriority.UseBorders = false;
            // _TableFenster
            this._TableFenster.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableFenster.Dpi = 254F;
            this._TableFenster.LocationFloat = new DevExpress.Utils.PointFloat(459.9994F, 559.9998F);
            this._TableFenster.Name = "tblFenster";
            this._TableFenster.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowFenster});
            this._TableFenster.SizeF = new System.Drawing.SizeF(1259.986F, 65F);
            this._TableFenster.StylePriority.UseBorders = false;
            // _TableRowFenster
            this._TableRowFenster.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellFensterText,
            this._TableCellFensterDaten});
            this._TableRowFenster.Dpi = 254F;
            this._TableRowFenster.Name = "trFenster";
            this._TableRowFenster.Weight = 1D;
            // _TableCellFensterText
            this._TableCellFensterText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableCellFensterText.Dpi = 254F;
            this._TableCellFensterText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellFensterText.Multiline = true;
            this._TableCellFensterText.Name = "tcFensterText";
            this._TableCellFensterText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._TableCellFensterText.StylePriority.UseBorders = false;
            this._TableCellFensterText.StylePriority.UseFont = false;
            this._TableCellFensterText.StylePriority.UsePadding = false;
            this._TableCellFensterText.StylePriority.UseTextAlignment = false;
            this._TableCellFensterText.Text = "Fenster:";
            this._TableCellFensterText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this._TableCellFensterText.Weight = 1.5329238688962812D;
            // _TableCellFensterDaten
            this._TableCellFensterDaten.Dpi = 254F;
            this._TableCellFensterDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellFensterDaten.Multiline = true;
            this._TableCellFensterDaten.Name = "tcFensterDaten";
            this._TableCellFensterDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 0, 0, 254F);
            this._TableCellFensterDaten.StylePriority.UseFont = false;
            this._TableCellFensterDaten.StylePriority.UsePadding = false;
            this._TableCellFensterDaten.StylePriority.UseTextAlignment = false;
            this._TableCellFensterDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this._TableCellFensterDaten.Weight = 2.2175294116937669D;
            // _TableDachdeckung
            this._TableDachdeckung.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableDachdeckung.Dpi = 254F;
            this._TableDachdeckung.LocationFloat = new DevExpress.Utils.PointFloat(459.9994F, 494.9999F);
            this._TableDachdeckung.Name = "tblDachdeckung";
            this._TableDachdeckung.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowDachdeckung});
            this._TableDachdeckung.SizeF = new System.Drawing.SizeF(1259.986F, 65F);
            this._TableDachdeckung.StylePriority.UseBorders = false;
            // _TableRowDachdeckung
            this._TableRowDachdeckung.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellDachdeckungText,
            this._TableCellDachdeckungDaten});
            this._TableRowDachdeckung.Dpi = 254F;
            this._TableRowDachdeckung.Name = "trDachdeckung";
            this._TableRowDachdeckung.Weight = 1D;
            // _TableCellDachdeckungText
            this._TableCellDachdeckungText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableCellDachdeckungText.Dpi = 254F;
            this._TableCellDachdeckungText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellDachdeckungText.Multiline = true;
            this._TableCellDachdeckungText.Name = "tcDachdeckungText";
            this._TableCellDachdeckungText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._TableCellDachdeckungText.StylePriority.UseBorders = false;
            this._TableCellDachdeckungText.StylePriority.UseFont = false;
            this._TableCellDachdeckungText.StylePriority.UsePadding = false;
            this._TableCellDachdeckungText.StylePriority.UseTextAlignment = false;
            this._TableCellDachdeckungText.Text = "Dachdeckung:";
            this._TableCellDachdeckungText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this._TableCellDachdeckungText.Weight = 1.5329238688962812D;
            // _TableCellDachdeckungDaten
            this._TableCellDachdeckungDaten.Dpi = 254F;
            this._TableCellDachdeckungDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellDachdeckungDaten.Multiline = true;
            this._TableCellDachdeckungDaten.Name = "tcDachdeckungDaten";
            this._TableCellDachdeckungDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 0, 0, 254F);
            this._TableCellDachdeckungDaten.StylePriority.UseFont = false;
            this._TableCellDachdeckungDaten.StylePriority.UsePadding = false;
            this._TableCellDachdeckungDaten.StylePriority.UseTextAlignment = false;
            this._TableCellDachdeckungDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this._TableCellDachdeckungDaten.Weight = 2.2175294116937669D;
            // _TableDach
            this._TableDach.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableDach.Dpi = 254F;
            this._TableDach.LocationFloat = new DevExpress.Utils.PointFloat(459.9994F, 429.9999F);
            this._TableDach.Name = "tblDach";
            this._TableDach.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowDach});
            this._TableDach.SizeF = new System.Drawing.SizeF(1259.986F, 65F);
            this._TableDach.StylePriority.UseBorders = false;
            // _TableRowDach
            this._TableRowDach.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellDachText,
            this._TableCellDachDaten});
            this._TableRowDach.Dpi = 254F;
            this._TableRowDach.Name = "trDach";
            this._TableRowDach.Weight = 1D;
            // _TableCellDachText
            this._TableCellDachText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableCellDachText.Dpi = 254F;
            this._TableCellDachText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellDachText.Multiline = true;
            this._TableCellDachText.Name = "tcDachText";
            this._TableCellDachText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._TableCellDachText.StylePriority.UseBorders = false;
            this._TableCellDachText.StylePriority.UseFont = false;
            this._TableCellDachText.StylePriority.UsePadding = false;
            this._TableCellDachText.StylePriority.UseTextAlignment = false;
            this._TableCellDachText.Text = "Dach:";
            this._TableCellDachText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this._TableCellDachText.Weight = 1.5329238688962812D;
            // _TableCellDachDaten
            this._TableCellDachDaten.Dpi = 254F;
            this._TableCellDachDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellDachDaten.Multiline = true;
            this._TableCellDachDaten.Name = "tcDachDaten";
            this._TableCellDachDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 0, 0, 254F);
            this._TableCellDachDaten.StylePriority.UseFont = false;
            this._TableCellDachDaten.StylePriority.UsePadding = false;
            this._TableCellDachDaten.StylePriority.UseTextAlignment = false;
            this._TableCellDachDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this._TableCellDachDaten.Weight = 2.2175294116937669D;
            // _TableDecken
            this._TableDecken.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableDecken.Dpi = 254F;
            this._TableDecken.LocationFloat = new DevExpress.Utils.PointFloat(459.9994F, 364.9999F);
            this._TableDecken.Name = "tblDecken";
            this._TableDecken.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowDecken});
            this._TableDecken.SizeF = new System.Drawing.SizeF(1259.986F, 65F);
            this._TableDecken.StylePriority.UseBorders = false;
            // _TableRowDecken
            this._TableRowDecken.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellDeckenText,
            this._TableCellDeckenDaten});
            this._TableRowDecken.Dpi = 254F;
            this._TableRowDecken.Name = "trDecken";
            this._TableRowDecken.Weight = 1D;
            // _TableCellDeckenText
            this._TableCellDeckenText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableCellDeckenText.Dpi = 254F;
            this._TableCellDeckenText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellDeckenText.Multiline = true;
            this._TableCellDeckenText.Name = "tcDeckenText";
            this._TableCellDeckenText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._TableCellDeckenText.StylePriority.UseBorders = false;
            this._TableCellDeckenText.StylePriority.UseFont = false;
            this._TableCellDeckenText.StylePriority.UsePadding = false;
            this._TableCellDeckenText.StylePriority.UseTextAlignment = false;
            this._TableCellDeckenText.Text = "Decken:";
            this._TableCellDeckenText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this._TableCellDeckenText.Weight = 1.5329238688962812D;
            // _TableCellDeckenDaten
            this._TableCellDeckenDaten.Dpi = 254F;
            this._TableCellDeckenDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellDeckenDaten.Multiline = true;
            this._TableCellDeckenDaten.Name = "tcDeckenDaten";
            this._TableCellDeckenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 0, 0, 254F);
            this._TableCellDeckenDaten.StylePriority.UseFont = false;
            this._TableCellDeckenDaten.StylePriority.UsePadding = false;
            this._TableCellDeckenDaten.StylePriority.UseTextAlignment = false;
            this._TableCellDeckenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this._TableCellDeckenDaten.Weight = 2.2175294116937669D;
            // _TableInnenwaendeTragend
            this._TableInnenwaendeTragend.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableInnenwaendeTragend.Dpi = 254F;
            this._TableInnenwaendeTragend.LocationFloat = new DevExpress.Utils.PointFloat(459.9994F, 299.9999F);
            this._TableInnenwaendeTragend.Name = "tblInnenwaendeTragend";
            this._TableInnenwaendeTragend.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowInnenwaendeTragend});
            this._TableInnenwaendeTragend.SizeF = new System.Drawing.SizeF(1259.986F, 65F);
            this._TableInnenwaendeTragend.StylePriority.UseBorders = false;
            // _TableRowInnenwaendeTragend
            this._TableRowInnenwaendeTragend.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellInnenwaendeTragendText,
            this._TableCellInnenwaendeTragendDaten});
            this._TableRowInnenwaendeTragend.Dpi = 254F;
            this._TableRowInnenwaendeTragend.Name = "trInnenwaendeTragend";
            this._TableRowInnenwaendeTragend.Weight = 1D;
            // _TableCellInnenwaendeTragendText
            this._TableCellInnenwaendeTragendText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableCellInnenwaendeTragendText.Dpi = 254F;
            this._TableCellInnenwaendeTragendText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellInnenwaendeTragendText.Multiline = true;
            this._TableCellInnenwaendeTragendText.Name = "tcInnenwaendeTragendText";
            this._TableCellInnenwaendeTragendText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._TableCellInnenwaendeTragendText.StylePriority.UseBorders = false;
            this._TableCellInnenwaendeTragendText.StylePriority.UseFont = false;
            this._TableCellInnenwaendeTragendText.StylePriority.UsePadding = false;
            this._TableCellInnenwaendeTragendText.StylePriority.UseTextAlignment = false;
            this._TableCellInnenwaendeTragendText.Text = "Innenwände tragend:";
            this._TableCellInnenwaendeTragendText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this._TableCellInnenwaendeTragendText.Weight = 1.5329238688962812D;
            // _TableCellInnenwaendeTragendDaten
            this._TableCellInnenwaendeTragendDaten.Dpi = 254F;
            this._TableCellInnenwaendeTragendDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellInnenwaendeTragendDaten.Multiline = true;
            this._TableCellInnenwaendeTragendDaten.Name = "tcInnenwaendeTragendDaten";
            this._TableCellInnenwaendeTragendDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 0, 0, 254F);
            this._TableCellInnenwaendeTragendDaten.StylePriority.UseFont = false;
            this._TableCellInnenwaendeTragendDaten.StylePriority.UsePadding = false;
            this._TableCellInnenwaendeTragendDaten.StylePriority.UseTextAlignment = false;
            this._TableCellInnenwaendeTragendDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this._TableCellInnenwaendeTragendDaten.Weight = 2.2175294116937669D;
            // _TableAussenwaendeAufgehend
            this._TableAussenwaendeAufgehend.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableAussenwaendeAufgehend.Dpi = 254F;
            this._TableAussenwaendeAufgehend.LocationFloat = new DevExpress.Utils.PointFloat(460.013F, 195F);
            this._TableAussenwaendeAufgehend.Name = "tblAussenwaendeAufgehend";
            this._TableAussenwaendeAufgehend.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowAussenwaendeAufgehend});
            this._TableAussenwaendeAufgehend.SizeF = new System.Drawing.SizeF(1259.987F, 105F);
            this._TableAussenwaendeAufgehend.StylePriority.UseBorders = false;
            // _TableRowAussenwaendeAufgehend
            this._TableRowAussenwaendeAufgehend.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellAussenwaendeAufgehendText,
            this._TableCellAussenwaendeAufgehendDaten});
            this._TableRowAussenwaendeAufgehend.Dpi = 254F;
            this._TableRowAussenwaendeAufgehend.Name = "trAussenwaendeAufgehend";
            this._TableRowAussenwaendeAufgehend.Weight = 1D;
            // _TableCellAussenwaendeAufgehendText
            this._TableCellAussenwaendeAufgehendText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableCellAussenwaendeAufgehendText.Dpi = 254F;
            this._TableCellAussenwaendeAufgehendText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellAussenwaendeAufgehendText.Multiline = true;
            this._TableCellAussenwaendeAufgehendText.Name = "tcAussenwaendeAufgehendText";
            this._TableCellAussenwaendeAufgehendText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._TableCellAussenwaendeAufgehendText.StylePriority.UseBorders = false;
            this._TableCellAussenwaendeAufgehendText.StylePriority.UseFont = false;
            this._TableCellAussenwaendeAufgehendText.StylePriority.UsePadding = false;
            this._TableCellAussenwaendeAufgehendText.StylePriority.UseTextAlignment = false;
            this._TableCellAussenwaendeAufgehendText.Text = "Außenwände aufgehendes Bauteil:";
            this._TableCellAussenwaendeAufgehendText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this._TableCellAussenwaendeAufgehendText.Weight = 1.5329238688962812D;
            // _TableCellAussenwaendeAufgehendDaten
            this._TableCellAussenwaendeAufgehendDaten.Dpi = 254F;
            this._TableCellAussenwaendeAufgehendDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellAussenwaendeAufgehendDaten.Multiline = true;
            this._TableCellAussenwaendeAufgehendDaten.Name = "tcAussenwaendeAufgehendDaten";
            this._TableCellAussenwaendeAufgehendDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 0, 0, 254F);
            this._TableCellAussenwaendeAufgehendDaten.StylePriority.UseFont = false;
            this._TableCellAussenwaendeAufgehendDaten.StylePriority.UsePadding = false;
            this._TableCellAussenwaendeAufgehendDaten.StylePriority.UseTextAlignment = false;
            this._TableCellAussenwaendeAufgehendDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this._TableCellAussenwaendeAufgehendDaten.Weight = 2.2175294116937669D;
            // _TableAussenwaendeKeller
            this._TableAussenwaendeKeller.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableAussenwaendeKeller.Dpi = 254F;
            this._TableAussenwaendeKeller.LocationFloat = new DevExpress.Utils.PointFloat(459.9994F, 130F);
            this._TableAussenwaendeKeller.Name = "tblAussenwaendeKeller";
            this._TableAussenwaendeKeller.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowAussenwaendeKeller});
            this._TableAussenwaendeKeller.SizeF = new System.Drawing.SizeF(1259.986F, 65F);
            this._TableAussenwaendeKeller.StylePriority.UseBorders = false;
            // _TableRowAussenwaendeKeller
            this._TableRowAussenwaendeKeller.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellAussenwaendeKellerText,
            this._TableCellAussenwaendeKellerDaten});
            this._TableRowAussenwaendeKeller.Dpi = 254F;
            this._TableRowAussenwaendeKeller.Name = "trAussenwaendeKeller";
            this._TableRowAussenwaendeKeller.Weight = 1D;
            // _TableCellAussenwaendeKellerText
            this._TableCellAussenwaendeKellerText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableCellAussenwaendeKellerText.Dpi = 254F;
            this._TableCellAussenwaendeKellerText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellAussenwaendeKellerText.Multiline = true;
            this._TableCellAussenwaendeKellerText.Name = "tcAussenwaendeKellerText";
            this._TableCellAussenwaendeKellerText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._TableCellAussenwaendeKellerText.StylePriority.UseBorders = false;
            this._TableCellAussenwaendeKellerText.StylePriority.UseFont = false;
            this._TableCellAussenwaendeKellerText.StylePriority.UsePadding = false;
            this._TableCellAussenwaendeKellerText.StylePriority.UseTextAlignment = false;
            this._TableCellAussenwaendeKellerText.Text = "Außenwände Keller:";
            this._TableCellAussenwaendeKellerText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this._TableCellAussenwaendeKellerText.Weight = 1.5329238688962812D;
            // _TableCellAussenwaendeKellerDaten
            this._TableCellAussenwaendeKellerDaten.Dpi = 254F;
            this._TableCellAussenwaendeKellerDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellAussenwaendeKellerDaten.Multiline = true;
            this._TableCellAussenwaendeKellerDaten.Name = "tcAussenwaendeKellerDaten";
            this._TableCellAussenwaendeKellerDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 0, 0, 254F);
            this._TableCellAussenwaendeKellerDaten.StylePriority.UseFont = false;
            this._TableCellAussenwaendeKellerDaten.StylePriority.UsePadding = false;
            this._TableCellAussenwaendeKellerDaten.StylePriority.UseTextAlignment = false;
            this._TableCellAussenwaendeKellerDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this._TableCellAussenwaendeKellerDaten.Weight = 2.2175294116937669D;
            // _LabelKonstruktionText
            this._LabelKonstruktionText.AnchorVertical = DevExpress.XtraReports.UI.VerticalAnchorStyles.Both;
            this._LabelKonstruktionText.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._LabelKonstruktionText.CanGrow = false;
            this._LabelKonstruktionText.Dpi = 254F;
            this._LabelKonstruktionText.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            this._LabelKonstruktionText.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this._LabelKonstruktionText.Name = "lblKonstruktionText";
            this._LabelKonstruktionText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._LabelKonstruktionText.SizeF = new System.Drawing.SizeF(459.9998F, 689.9998F);
            this._LabelKonstruktionText.StylePriority.UseBorders = false;
            this._LabelKonstruktionText.StylePriority.UseFont = false;
            this._LabelKonstruktionText.StylePriority.UsePadding = false;
            this._LabelKonstruktionText.Text = "Konstruktion";
            // _TableGebaeudetyp
            this._TableGebaeudetyp.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableGebaeudetyp.Dpi = 254F;
            this._TableGebaeudetyp.LocationFloat = new DevExpress.Utils.PointFloat(460.0129F, 0F);
            this._TableGebaeudetyp.Name = "tblGebaeudetyp";
            this._TableGebaeudetyp.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowGebaeudetyp});
            this._TableGebaeudetyp.SizeF = new System.Drawing.SizeF(1259.986F, 65F);
            this._TableGebaeudetyp.StylePriority.UseBorders = false;
            // _TableRowGebaeudetyp
            this._TableRowGebaeudetyp.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellGebaeudetypText,
            this._TableCellGebaeudetypDaten});
            this._TableRowGebaeudetyp.Dpi = 254F;
            this._TableRowGebaeudetyp.Name = "trGebaeudetyp";
            this._TableRowGebaeudetyp.Weight = 1D;
            // _TableCellGebaeudetypText
            this._TableCellGebaeudetypText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableCellGebaeudetypText.Dpi = 254F;
            this._TableCellGebaeudetypText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellGebaeudetypText.Multiline = true;
            this._TableCellGebaeudetypText.Name = "tcGebaeudetypText";
            this._TableCellGebaeudetypText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._TableCellGebaeudetypText.StylePriority.UseBorders = false;
            this._TableCellGebaeudetypText.StylePriority.UseFont = false;
            this._TableCellGebaeudetypText.StylePriority.UsePadding = false;
            this._TableCellGebaeudetypText.StylePriority.UseTextAlignment = false;
            this._TableCellGebaeudetypText.Text = "Gebäudetyp:";
            this._TableCellGebaeudetypText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this._TableCellGebaeudetypText.Weight = 1.5329238688962812D;
            // _TableCellGebaeudetypDaten
            this._TableCellGebaeudetypDaten.Dpi = 254F;
            this._TableCellGebaeudetypDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellGebaeudetypDaten.Multiline = true;
            this._TableCellGebaeudetypDaten.Name = "tcGebaeudetypDaten";
            this._TableCellGebaeudetypDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 0, 0, 254F);
            this._TableCellGebaeudetypDaten.StylePriority.UseFont = false;
            this._TableCellGebaeudetypDaten.StylePriority.UsePadding = false;
            this._TableCellGebaeudetypDaten.StylePriority.UseTextAlignment = false;
            this._TableCellGebaeudetypDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this._TableCellGebaeudetypDaten.Weight = 2.2175294116937669D;
            // _TableFundament
            this._TableFundament.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableFundament.Dpi = 254F;
            this._TableFundament.LocationFloat = new DevExpress.Utils.PointFloat(460.0129F, 64.99999F);
            this._TableFundament.Name = "tblFundament";
            this._TableFundament.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowFundament});
            this._TableFundament.SizeF = new System.Drawing.SizeF(1259.986F, 65F);
            this._TableFundament.StylePriority.UseBorders = false;
            // _TableRowFundament
            this._TableRowFundament.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellFundamentText,
            this._TableCellFundamentDaten});
            this._TableRowFundament.Dpi = 254F;
            this._TableRowFundament.Name = "trFundament";
            this._TableRowFundament.Weight = 1D;
            // _TableCellFundamentText
            this._TableCellFundamentText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableCellFundamentText.Dpi = 254F;
            this._TableCellFundamentText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellFundamentText.Multiline = true;
            this._TableCellFundamentText.Name = "tcFundamentText";
            this._TableCellFundamentText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._TableCellFundamentText.StylePriority.UseBorders = false;
            this._TableCellFundamentText.StylePriority.UseFont = false;
            this._TableCellFundamentText.StylePriority.UsePadding = false;
            this._TableCellFundamentText.StylePriority.UseTextAlignment = false;
            this._TableCellFundamentText.Text = "Fundament:";
            this._TableCellFundamentText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this._TableCellFundamentText.Weight = 1.5329238688962812D;
            // _TableCellFundamentDaten
            this._TableCellFundamentDaten.Dpi = 254F;
            this._TableCellFundamentDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellFundamentDaten.Multiline = true;
            this._TableCellFundamentDaten.Name = "tcFundamentDaten";
            this._TableCellFundamentDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 0, 0, 254F);
            this._TableCellFundamentDaten.StylePriority.UseFont = false;
            this._TableCellFundamentDaten.StylePriority.UsePadding = false;
            this._TableCellFundamentDaten.StylePriority.UseTextAlignment = false;
            this._TableCellFundamentDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this._TableCellFundamentDaten.Weight = 2.2175294116937669D;
            // _TableDaemmung
            this._TableDaemmung.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableDaemmung.Dpi = 254F;
            this._TableDaemmung.LocationFloat = new DevExpress.Utils.PointFloat(460.0129F, 624.9999F);
            this._TableDaemmung.Name = "tblDaemmung";
            this._TableDaemmung.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowDaemmung});
            this._TableDaemmung.SizeF = new System.Drawing.SizeF(1259.961F, 65F);
            this._TableDaemmung.StylePriority.UseBorders = false;
            // _TableRowDaemmung
            this._TableRowDaemmung.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellDaemmungText,
            this._TableCellDaemmungDaten});
            this._TableRowDaemmung.Dpi = 254F;
            this._TableRowDaemmung.Name = "trDaemmung";
            this._TableRowDaemmung.Weight = 1D;
            // _TableCellDaemmungText
            this._TableCellDaemmungText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableCellDaemmungText.Dpi = 254F;
            this._TableCellDaemmungText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellDaemmungText.Multiline = true;
            this._TableCellDaemmungText.Name = "tcDaemmungText";
            this._TableCellDaemmungText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._TableCellDaemmungText.StylePriority.UseBorders = false;
            this._TableCellDaemmungText.StylePriority.UseFont = false;
            this._TableCellDaemmungText.StylePriority.UsePadding = false;
            this._TableCellDaemmungText.StylePriority.UseTextAlignment = false;
            this._TableCellDaemmungText.Text = "Dämmung:";
            this._TableCellDaemmungText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this._TableCellDaemmungText.Weight = 1.5329238688962812D;
            // _TableCellDaemmungDaten
            this._TableCellDaemmungDaten.Dpi = 254F;
            this._TableCellDaemmungDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellDaemmungDaten.Multiline = true;
            this._TableCellDaemmungDaten.Name = "tcDaemmungDaten";
            this._TableCellDaemmungDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 0, 0, 254F);
            this._TableCellDaemmungDaten.StylePriority.UseFont = false;
            this._TableCellDaemmungDaten.StylePriority.UsePadding = false;
            this._TableCellDaemmungDaten.StylePriority.UseTextAlignment = false;
            this._TableCellDaemmungDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this._TableCellDaemmungDaten.Weight = 2.2175294116937669D;

            // pnlInnenausbau
            this._PanelInnenausbau.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            this._PanelInnenausbau.Controls.Add(this._TableTueren);
            this._PanelInnenausbau.Controls.Add(this._LabelInnenausbauText);
            this._PanelInnenausbau.Controls.Add(this._TableInnenwaende);
            this._PanelInnenausbau.Controls.Add(this._TableFussboeden);
            this._PanelInnenausbau.Controls.Add(this._TableDeckenInnenausbau);
            this._PanelInnenausbau.Controls.Add(this._TableBesonderheiten);
            this._PanelInnenausbau.Dpi = 254F;
            this._PanelInnenausbau.LocationFloat = new DevExpress.Utils.PointFloat(0F, 690.0001F);
            this._PanelInnenausbau.Name = "pnlInnenausbau";
            this._PanelInnenausbau.SizeF = new System.Drawing.SizeF(1720F, 365F);
            this._PanelInnenausbau.StylePriority.UseBorders = false;
            // _TableTueren
            this._TableTueren.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableTueren.Dpi = 254F;
            this._TableTueren.LocationFloat = new DevExpress.Utils.PointFloat(460.0133F, 235F);
            this._TableTueren.Name = "tblTueren";
            this._TableTueren.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowTueren});
            this._TableTueren.SizeF = new System.Drawing.SizeF(1259.987F, 64.99994F);
            this._TableTueren.StylePriority.UseBorders = false;
            // _TableRowTueren
            this._TableRowTueren.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellTuerenText,
            this._TableCellTuerenDaten});
            this._TableRowTueren.Dpi = 254F;
            this._TableRowTueren.Name = "trTueren";
            this._TableRowTueren.Weight = 1D;
            // _TableCellTuerenText
            this._TableCellTuerenText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableCellTuerenText.Dpi = 254F;
            this._TableCellTuerenText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellTuerenText.Multiline = true;
            this._TableCellTuerenText.Name = "tcTuerenText";
            this._TableCellTuerenText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._TableCellTuerenText.StylePriority.UseBorders = false;
            this._TableCellTuerenText.StylePriority.UseFont = false;
            this._TableCellTuerenText.StylePriority.UsePadding = false;
            this._TableCellTuerenText.StylePriority.UseTextAlignment = false;
            this._TableCellTuerenText.Text = "Türen:";
            this._TableCellTuerenText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this._TableCellTuerenText.Weight = 1.5329238688962812D;
            // _TableCellTuerenDaten
            this._TableCellTuerenDaten.Dpi = 254F;
            this._TableCellTuerenDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellTuerenDaten.Multiline = true;
            this._TableCellTuerenDaten.Name = "tcTuerenDaten";
            this._TableCellTuerenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 0, 0, 254F);
            this._TableCellTuerenDaten.StylePriority.UseFont = false;
            this._TableCellTuerenDaten.StylePriority.UsePadding = false;
            this._TableCellTuerenDaten.StylePriority.UseTextAlignment = false;
            this._TableCellTuerenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this._TableCellTuerenDaten.Weight = 2.2175294116937669D;
            // _LabelInnenausbauText
            this._LabelInnenausbauText.AnchorVertical = DevExpress.XtraReports.UI.VerticalAnchorStyles.Both;
            this._LabelInnenausbauText.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._LabelInnenausbauText.CanGrow = false;
            this._LabelInnenausbauText.Dpi = 254F;
            this._LabelInnenausbauText.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            this._LabelInnenausbauText.LocationFloat = new DevExpress.Utils.PointFloat(0.0001614888F, 0.0001831055F);
            this._LabelInnenausbauText.Name = "lblInnenausbauText";
            this._LabelInnenausbauText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._LabelInnenausbauText.SizeF = new System.Drawing.SizeF(460F, 364.9999F);
            this._LabelInnenausbauText.StylePriority.UseBorders = false;
            this._LabelInnenausbauText.StylePriority.UseFont = false;
            this._LabelInnenausbauText.StylePriority.UsePadding = false;
            this._LabelInnenausbauText.Text = "Innenausbau";
            // _TableInnenwaende
            this._TableInnenwaende.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableInnenwaende.Dpi = 254F;
            this._TableInnenwaende.LocationFloat = new DevExpress.Utils.PointFloat(460.0133F, 0.0002441406F);
            this._TableInnenwaende.Name = "tblInnenwaende";
            this._TableInnenwaende.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowInnenwaende});
            this._TableInnenwaende.SizeF = new System.Drawing.SizeF(1259.986F, 65F);
            this._TableInnenwaende.StylePriority.UseBorders = false;
            // _TableRowInnenwaende
            this._TableRowInnenwaende.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellInnenwaendeText,
            this._TableCellInnenwaendeDaten});
            this._TableRowInnenwaende.Dpi = 254F;
            this._TableRowInnenwaende.Name = "trInnenwaende";
            this._TableRowInnenwaende.Weight = 1D;
            // _TableCellInnenwaendeText
            this._TableCellInnenwaendeText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableCellInnenwaendeText.Dpi = 254F;
            this._TableCellInnenwaendeText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellInnenwaendeText.Multiline = true;
            this._TableCellInnenwaendeText.Name = "tcInnenwaendeText";
            this._TableCellInnenwaendeText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._TableCellInnenwaendeText.StylePriority.UseBorders = false;
            this._TableCellInnenwaendeText.StylePriority.UseFont = false;
            this._TableCellInnenwaendeText.StylePriority.UsePadding = false;
            this._TableCellInnenwaendeText.StylePriority.UseTextAlignment = false;
            this._TableCellInnenwaendeText.Text = "Innenwände:";
            this._TableCellInnenwaendeText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this._TableCellInnenwaendeText.Weight = 1.5329238688962812D;
            // _TableCellInnenwaendeDaten
            this._TableCellInnenwaendeDaten.Dpi = 254F;
            this._TableCellInnenwaendeDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellInnenwaendeDaten.Multiline = true;
            this._TableCellInnenwaendeDaten.Name = "tcInnenwaendeDaten";
            this._TableCellInnenwaendeDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 0, 0, 254F);
            this._TableCellInnenwaendeDaten.StylePriority.UseFont = false;
            this._TableCellInnenwaendeDaten.StylePriority.UsePadding = false;
            this._TableCellInnenwaendeDaten.StylePriority.UseTextAlignment = false;
            this._TableCellInnenwaendeDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this._TableCellInnenwaendeDaten.Weight = 2.2175294116937669D;
            // _TableFussboeden
            this._TableFussboeden.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableFussboeden.Dpi = 254F;
            this._TableFussboeden.LocationFloat = new DevExpress.Utils.PointFloat(460.0016F, 65.00024F);
            this._TableFussboeden.Name = "tblFussboeden";
            this._TableFussboeden.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowFussboeden});
            this._TableFussboeden.SizeF = new System.Drawing.SizeF(1259.99F, 105F);
            this._TableFussboeden.StylePriority.UseBorders = false;
            // _TableRowFussboeden
            this._TableRowFussboeden.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellFussboedenText,
            this._TableCellFussboedenDaten});
            this._TableRowFussboeden.Dpi = 254F;
            this._TableRowFussboeden.Name = "trFussboeden";
            this._TableRowFussboeden.Weight = 1D;
            // _TableCellFussboedenText
            this._TableCellFussboedenText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableCellFussboedenText.Dpi = 254F;
            this._TableCellFussboedenText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellFussboedenText.Multiline = true;
            this._TableCellFussboedenText.Name = "tcFussboedenText";
            this._TableCellFussboedenText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._TableCellFussboedenText.StylePriority.UseBorders = false;
            this._TableCellFussboedenText.StylePriority.UseFont = false;
            this._TableCellFussboedenText.StylePriority.UsePadding = false;
            this._TableCellFussboedenText.StylePriority.UseTextAlignment = false;
            this._TableCellFussboedenText.Text = "Fußböden:\r\nOberflächen";
            this._TableCellFussboedenText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this._TableCellFussboedenText.Weight = 1.5329238688962812D;
            // _TableCellFussboedenDaten
            this._TableCellFussboedenDaten.Dpi = 254F;
            this._TableCellFussboedenDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellFussboedenDaten.Multiline = true;
            this._TableCellFussboedenDaten.Name = "tcFussboedenDaten";
            this._TableCellFussboedenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 0, 0, 254F);
            this._TableCellFussboedenDaten.StylePriority.UseFont = false;
            this._TableCellFussboedenDaten.StylePriority.UsePadding = false;
            this._TableCellFussboedenDaten.StylePriority.UseTextAlignment = false;
            this._TableCellFussboedenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this._TableCellFussboedenDaten.Weight = 2.2175294116937669D;
            // _TableDeckenInnenausbau
            this._TableDeckenInnenausbau.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableDeckenInnenausbau.Dpi = 254F;
            this._TableDeckenInnenausbau.LocationFloat = new DevExpress.Utils.PointFloat(460.0134F, 170.0003F);
            this._TableDeckenInnenausbau.Name = "tblDeckenInnenausbau";
            this._TableDeckenInnenausbau.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowDeckenInnenausbau});
            this._TableDeckenInnenausbau.SizeF = new System.Drawing.SizeF(1259.987F, 64.99994F);
            this._TableDeckenInnenausbau.StylePriority.UseBorders = false;
            // _TableRowDeckenInnenausbau
            this._TableRowDeckenInnenausbau.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellDeckenInnenausbauText,
            this._TableCellDeckenInnenausbauDaten});
            this._TableRowDeckenInnenausbau.Dpi = 254F;
            this._TableRowDeckenInnenausbau.Name = "trDeckenInnenausbau";
            this._TableRowDeckenInnenausbau.Weight = 1D;
            // _TableCellDeckenInnenausbauText
            this._TableCellDeckenInnenausbauText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableCellDeckenInnenausbauText.Dpi = 254F;
            this._TableCellDeckenInnenausbauText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellDeckenInnenausbauText.Multiline = true;
            this._TableCellDeckenInnenausbauText.Name = "tcDeckenInnenausbauText";
            this._TableCellDeckenInnenausbauText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._TableCellDeckenInnenausbauText.StylePriority.UseBorders = false;
            this._TableCellDeckenInnenausbauText.StylePriority.UseFont = false;
            this._TableCellDeckenInnenausbauText.StylePriority.UsePadding = false;
            this._TableCellDeckenInnenausbauText.StylePriority.UseTextAlignment = false;
            this._TableCellDeckenInnenausbauText.Text = "Decken:";
            this._TableCellDeckenInnenausbauText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this._TableCellDeckenInnenausbauText.Weight = 1.5329238688962812D;
            // _TableCellDeckenInnenausbauDaten
            this._TableCellDeckenInnenausbauDaten.Dpi = 254F;
            this._TableCellDeckenInnenausbauDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellDeckenInnenausbauDaten.Multiline = true;
            this._TableCellDeckenInnenausbauDaten.Name = "tcDeckenInnenausbauDaten";
            this._TableCellDeckenInnenausbauDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 0, 0, 254F);
            this._TableCellDeckenInnenausbauDaten.StylePriority.UseFont = false;
            this._TableCellDeckenInnenausbauDaten.StylePriority.UsePadding = false;
            this._TableCellDeckenInnenausbauDaten.StylePriority.UseTextAlignment = false;
            this._TableCellDeckenInnenausbauDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this._TableCellDeckenInnenausbauDaten.Weight = 2.2175294116937669D;
            // _TableBesonderheiten
            this._TableBesonderheiten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableBesonderheiten.Dpi = 254F;
            this._TableBesonderheiten.LocationFloat = new DevExpress.Utils.PointFloat(459.9997F, 300F);
            this._TableBesonderheiten.Name = "tblBesonderheiten";
            this._TableBesonderheiten.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowBesonderheiten});
            this._TableBesonderheiten.SizeF = new System.Drawing.SizeF(1259.989F, 65.00006F);
            this._TableBesonderheiten.StylePriority.UseBorders = false;
            // _TableRowBesonderheiten
            this._TableRowBesonderheiten.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellBesonderheitenText,
            this._TableCellBesonderheitenDaten});
            this._TableRowBesonderheiten.Dpi = 254F;
            this._TableRowBesonderheiten.Name = "trBesonderheiten";
            this._TableRowBesonderheiten.Weight = 1D;
            // _TableCellBesonderheitenText
            this._TableCellBesonderheitenText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableCellBesonderheitenText.Dpi = 254F;
            this._TableCellBesonderheitenText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellBesonderheitenText.Multiline = true;
            this._TableCellBesonderheitenText.Name = "tcBesonderheitenText";
            this._TableCellBesonderheitenText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            this._TableCellBesonderheitenText.StylePriority.UseBorders = false;
            this._TableCellBesonderheitenText.StylePriority.UseFont = false;
            this._TableCellBesonderheitenText.StylePriority.UsePadding = false;
            this._TableCellBesonderheitenText.StylePriority.UseTextAlignment = false;
            this._TableCellBesonderheitenText.Text = "Besonderheiten:";
            this._TableCellBesonderheitenText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this._TableCellBesonderheitenText.Weight = 1.5329238688962812D;
            // _TableCellBesonderheitenDaten
            this._TableCellBesonderheitenDaten.Dpi = 254F;
            this._TableCellBesonderheitenDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellBesonderheitenDaten.Multiline = true;
            this._TableCellBesonderheitenDaten.Name = "tcBesonderheitenDaten";
            this._TableCellBesonderheitenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 0, 0, 254F);
            this._TableCellBesonderheitenDaten.StylePriority.UseFont = false;
            this._TableCellBesonderheitenDaten.StylePriority.UsePadding = false;
            this._TableCellBesonderheitenDaten.StylePriority.UseTextAlignment = false;
            this._TableCellBesonderheitenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this._TableCellBesonderheitenDaten.Weight = 2.2175294116937669D;

            // tblBrandschutztechnischeAnlagen
            this._TableBrandschutztechnischeAnlagen.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableBrandschutztechnischeAnlagen.Dpi = 254F;
            this._TableBrandschutztechnischeAnlagen.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1615F);
            this._TableBrandschutztechnischeAnlagen.Name = "tblBrandschutztechnischeAnlagen";
            this._TableBrandschutztechnischeAnlagen.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowBrandschutztechnischeAnlagen});
            this._TableBrandschutztechnischeAnlagen.SizeF = new System.Drawing.SizeF(1720F, 130F);
            this._TableBrandschutztechnischeAnlagen.StylePriority.UseBorders = false;
            // _TableRowBrandschutztechnischeAnlagen
            this._TableRowBrandschutztechnischeAnlagen.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellBrandschutztechnischeAnlagenText,
            this._TableCellBrandschutztechnischeAnlagenDaten});
            this._TableRowBrandschutztechnischeAnlagen.Dpi = 254F;
            this._TableRowBrandschutztechnischeAnlagen.Name = "trBrandschutztechnischeAnlagen";
            this._TableRowBrandschutztechnischeAnlagen.Weight = 1D;
            // _TableCellBrandschutztechnischeAnlagenText
            this._TableCellBrandschutztechnischeAnlagenText.Dpi = 254F;
            this._TableCellBrandschutztechnischeAnlagenText.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            this._TableCellBrandschutztechnischeAnlagenText.Multiline = true;
            this._TableCellBrandschutztechnischeAnlagenText.Name = "tcBrandschutztechnischeAnlagenText";
            this._TableCellBrandschutztechnischeAnlagenText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 16, 16, 254F);
            this._TableCellBrandschutztechnischeAnlagenText.StylePriority.UseFont = false;
            this._TableCellBrandschutztechnischeAnlagenText.StylePriority.UsePadding = false;
            this._TableCellBrandschutztechnischeAnlagenText.Text = "Brandschutztechnische \r\nAnlagen";
            this._TableCellBrandschutztechnischeAnlagenText.Weight = 1.00302713164250174D;
            // _TableCellBrandschutztechnischeAnlagenDaten
            this._TableCellBrandschutztechnischeAnlagenDaten.Dpi = 254F;
            this._TableCellBrandschutztechnischeAnlagenDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellBrandschutztechnischeAnlagenDaten.Multiline = true;
            this._TableCellBrandschutztechnischeAnlagenDaten.Name = "tcBrandschutztechnischeAnlagenDaten";
            this._TableCellBrandschutztechnischeAnlagenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 16, 15, 254F);
            this._TableCellBrandschutztechnischeAnlagenDaten.StylePriority.UseFont = false;
            this._TableCellBrandschutztechnischeAnlagenDaten.StylePriority.UsePadding = false;
            this._TableCellBrandschutztechnischeAnlagenDaten.Weight = 2.74742614894754673D;

            // _TableBauzustand
            this._TableBauzustand.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableBauzustand.Dpi = 254F;
            this._TableBauzustand.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1745F);
            this._TableBauzustand.Name = "tblBauzustand";
            this._TableBauzustand.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowBauzustand});
            this._TableBauzustand.SizeF = new System.Drawing.SizeF(1720F, 65F);
            this._TableBauzustand.StylePriority.UseBorders = false;
            // _TableRowBauzustand
            this._TableRowBauzustand.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellBauzustandText,
            this._TableCellBauzustandDaten});
            this._TableRowBauzustand.Dpi = 254F;
            this._TableRowBauzustand.Name = "trBauzustand";
            this._TableRowBauzustand.Weight = 1D;
            // _TableCellBauzustandText
            this._TableCellBauzustandText.Dpi = 254F;
            this._TableCellBauzustandText.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            this._TableCellBauzustandText.Multiline = true;
            this._TableCellBauzustandText.Name = "tcBauzustandText";
            this._TableCellBauzustandText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 16, 16, 254F);
            this._TableCellBauzustandText.StylePriority.UseFont = false;
            this._TableCellBauzustandText.StylePriority.UsePadding = false;
            this._TableCellBauzustandText.Text = "Bauzustand";
            this._TableCellBauzustandText.Weight = 1.00302713164250174D;
            // _TableCellBauzustandDaten
            this._TableCellBauzustandDaten.Dpi = 254F;
            this._TableCellBauzustandDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellBauzustandDaten.Multiline = true;
            this._TableCellBauzustandDaten.Name = "tcBauzustandDaten";
            this._TableCellBauzustandDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 16, 15, 254F);
            this._TableCellBauzustandDaten.StylePriority.UseFont = false;
            this._TableCellBauzustandDaten.StylePriority.UsePadding = false;
            this._TableCellBauzustandDaten.Weight = 2.74742614894754673D;

            // _LabelEmpfehlungenTechnischeUntersuchungText
            this._LabelEmpfehlungenTechnischeUntersuchungText.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._LabelEmpfehlungenTechnischeUntersuchungText.CanGrow = false;
            this._LabelEmpfehlungenTechnischeUntersuchungText.Dpi = 254F;
            this._LabelEmpfehlungenTechnischeUntersuchungText.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            this._LabelEmpfehlungenTechnischeUntersuchungText.KeepTogether = true;
            this._LabelEmpfehlungenTechnischeUntersuchungText.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2230F);
            this._LabelEmpfehlungenTechnischeUntersuchungText.Multiline = true;
            this._LabelEmpfehlungenTechnischeUntersuchungText.Name = "lblEmpfehlungenTechnischeUntersuchungText";
            this._LabelEmpfehlungenTechnischeUntersuchungText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 16, 15, 254F);
            this._LabelEmpfehlungenTechnischeUntersuchungText.SizeF = new System.Drawing.SizeF(460F, 160F);
            this._LabelEmpfehlungenTechnischeUntersuchungText.StylePriority.UseBorders = false;
            this._LabelEmpfehlungenTechnischeUntersuchungText.StylePriority.UseFont = false;
            this._LabelEmpfehlungenTechnischeUntersuchungText.StylePriority.UsePadding = false;
            this._LabelEmpfehlungenTechnischeUntersuchungText.StylePriority.UseTextAlignment = false;
            this._LabelEmpfehlungenTechnischeUntersuchungText.Text = "Empfehlungen für technische Untersuchun-gen der Bausubstanz";
            this._LabelEmpfehlungenTechnischeUntersuchungText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // _LabelProbeBauteilOrtText
            this._LabelProbeBauteilOrtText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._LabelProbeBauteilOrtText.Dpi = 254F;
            this._LabelProbeBauteilOrtText.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            this._LabelProbeBauteilOrtText.LocationFloat = new DevExpress.Utils.PointFloat(460F, 2230F);
            this._LabelProbeBauteilOrtText.Name = "lblProbeBauteilOrtText";
            this._LabelProbeBauteilOrtText.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            this._LabelProbeBauteilOrtText.SizeF = new System.Drawing.SizeF(629.9868F, 79.99854F);
            this._LabelProbeBauteilOrtText.StylePriority.UseBorders = false;
            this._LabelProbeBauteilOrtText.StylePriority.UseFont = false;
            this._LabelProbeBauteilOrtText.StylePriority.UsePadding = false;
            this._LabelProbeBauteilOrtText.StylePriority.UseTextAlignment = false;
            this._LabelProbeBauteilOrtText.Text = "Probe / Bauteil / Ort";
            this._LabelProbeBauteilOrtText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // _LabelProbeBauteilOrtDatenText
            this._LabelProbeBauteilOrtDatenText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._LabelProbeBauteilOrtDatenText.Dpi = 254F;
            this._LabelProbeBauteilOrtDatenText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._LabelProbeBauteilOrtDatenText.LocationFloat = new DevExpress.Utils.PointFloat(460F, 2310F);
            this._LabelProbeBauteilOrtDatenText.Name = "lblProbeBauteilOrtDatenText";
            this._LabelProbeBauteilOrtDatenText.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            this._LabelProbeBauteilOrtDatenText.SizeF = new System.Drawing.SizeF(629.9868F, 80.00024F);
            this._LabelProbeBauteilOrtDatenText.StylePriority.UseBorders = false;
            this._LabelProbeBauteilOrtDatenText.StylePriority.UseFont = false;
            this._LabelProbeBauteilOrtDatenText.StylePriority.UsePadding = false;
            this._LabelProbeBauteilOrtDatenText.StylePriority.UseTextAlignment = false;
            this._LabelProbeBauteilOrtDatenText.Text = "siehe Anlage A4";
            this._LabelProbeBauteilOrtDatenText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // _LabelAnalytikText
            this._LabelAnalytikText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._LabelAnalytikText.Dpi = 254F;
            this._LabelAnalytikText.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            this._LabelAnalytikText.LocationFloat = new DevExpress.Utils.PointFloat(1090F, 2230F);
            this._LabelAnalytikText.Name = "lblAnalytikText";
            this._LabelAnalytikText.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            this._LabelAnalytikText.SizeF = new System.Drawing.SizeF(630F, 80F);
            this._LabelAnalytikText.StylePriority.UseBorders = false;
            this._LabelAnalytikText.StylePriority.UseFont = false;
            this._LabelAnalytikText.StylePriority.UsePadding = false;
            this._LabelAnalytikText.StylePriority.UseTextAlignment = false;
            this._LabelAnalytikText.Text = "Analytik";
            this._LabelAnalytikText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // _LabelAnalytikDatenText
            this._LabelAnalytikDatenText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._LabelAnalytikDatenText.Dpi = 254F;
            this._LabelAnalytikDatenText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._LabelAnalytikDatenText.LocationFloat = new DevExpress.Utils.PointFloat(1090F, 2310F);
            this._LabelAnalytikDatenText.Name = "lblAnalytikDatenText";
            this._LabelAnalytikDatenText.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            this._LabelAnalytikDatenText.SizeF = new System.Drawing.SizeF(630F, 80F);
            this._LabelAnalytikDatenText.StylePriority.UseBorders = false;
            this._LabelAnalytikDatenText.StylePriority.UseFont = false;
            this._LabelAnalytikDatenText.StylePriority.UsePadding = false;
            this._LabelAnalytikDatenText.StylePriority.UseTextAlignment = false;
            this._LabelAnalytikDatenText.Text = "siehe Anlage A4";
            this._LabelAnalytikDatenText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;

            // _LabelQuellePlaeneText
            this._LabelQuellePlaeneText.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._LabelQuellePlaeneText.CanGrow = false;
            this._LabelQuellePlaeneText.Dpi = 254F;
            this._LabelQuellePlaeneText.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            this._LabelQuellePlaeneText.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2550F);
            this._LabelQuellePlaeneText.Multiline = true;
            this._LabelQuellePlaeneText.Name = "lblQuellePlaeneText";
            this._LabelQuellePlaeneText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 16, 15, 254F);
            this._LabelQuellePlaeneText.SizeF = new System.Drawing.SizeF(460F, 65F);
            this._LabelQuellePlaeneText.StylePriority.UseBorders = false;
            this._LabelQuellePlaeneText.StylePriority.UseFont = false;
            this._LabelQuellePlaeneText.StylePriority.UsePadding = false;
            this._LabelQuellePlaeneText.StylePriority.UseTextAlignment = false;
            this._LabelQuellePlaeneText.Text = "Quellen / Pläne";
            this._LabelQuellePlaeneText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // _LabelQuellePlaeneDatenText
            this._LabelQuellePlaeneDatenText.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._LabelQuellePlaeneDatenText.Dpi = 254F;
            this._LabelQuellePlaeneDatenText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._LabelQuellePlaeneDatenText.LocationFloat = new DevExpress.Utils.PointFloat(460F, 2550F);
            this._LabelQuellePlaeneDatenText.Name = "lblQuellePlaeneDatenText";
            this._LabelQuellePlaeneDatenText.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            this._LabelQuellePlaeneDatenText.SizeF = new System.Drawing.SizeF(1259.989F, 65.00049F);
            this._LabelQuellePlaeneDatenText.StylePriority.UseBorders = false;
            this._LabelQuellePlaeneDatenText.StylePriority.UseFont = false;
            this._LabelQuellePlaeneDatenText.StylePriority.UsePadding = false;
            this._LabelQuellePlaeneDatenText.StylePriority.UseTextAlignment = false;
            this._LabelQuellePlaeneDatenText.Text = "Siehe Anlage \"Planliste\"";
            this._LabelQuellePlaeneDatenText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // tblBaustoffimmanenteSchadstoffe
            this._TableBaustoffimmanenteSchadstoffe.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableBaustoffimmanenteSchadstoffe.Dpi = 254F;
            this._TableBaustoffimmanenteSchadstoffe.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1940F);
            this._TableBaustoffimmanenteSchadstoffe.Name = "tblBaustoffimmanenteSchadstoffe";
            this._TableBaustoffimmanenteSchadstoffe.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowBaustoffimmanenteSchadstoffe});
            this._TableBaustoffimmanenteSchadstoffe.SizeF = new System.Drawing.SizeF(1720F, 130F);
            this._TableBaustoffimmanenteSchadstoffe.StylePriority.UseBorders = false;
            // _TableRowBaustoffimmanenteSchadstoffe
            this._TableRowBaustoffimmanenteSchadstoffe.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellBaustoffimmanenteSchadstoffeText,
            this._TableCellBaustoffimmanenteSchadstoffeDaten});
            this._TableRowBaustoffimmanenteSchadstoffe.Dpi = 254F;
            this._TableRowBaustoffimmanenteSchadstoffe.Name = "trBaustoffimmanenteSchadstoffe";
            this._TableRowBaustoffimmanenteSchadstoffe.Weight = 1D;
            // _TableCellBaustoffimmanenteSchadstoffeText
            this._TableCellBaustoffimmanenteSchadstoffeText.Dpi = 254F;
            this._TableCellBaustoffimmanenteSchadstoffeText.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            this._TableCellBaustoffimmanenteSchadstoffeText.Multiline = true;
            this._TableCellBaustoffimmanenteSchadstoffeText.Name = "tcBaustoffimmanenteSchadstoffeText";
            this._TableCellBaustoffimmanenteSchadstoffeText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 16, 16, 254F);
            this._TableCellBaustoffimmanenteSchadstoffeText.StylePriority.UseFont = false;
            this._TableCellBaustoffimmanenteSchadstoffeText.StylePriority.UsePadding = false;
            this._TableCellBaustoffimmanenteSchadstoffeText.Text = "Baustoffimmanente \r\nSchadstoffe";
            this._TableCellBaustoffimmanenteSchadstoffeText.Weight = 1.00302713164250174D;
            // _TableCellBaustoffimmanenteSchadstoffeDaten
            this._TableCellBaustoffimmanenteSchadstoffeDaten.Dpi = 254F;
            this._TableCellBaustoffimmanenteSchadstoffeDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellBaustoffimmanenteSchadstoffeDaten.Multiline = true;
            this._TableCellBaustoffimmanenteSchadstoffeDaten.Name = "tcBaustoffimmanenteSchadstoffeDaten";
            this._TableCellBaustoffimmanenteSchadstoffeDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 16, 15, 254F);
            this._TableCellBaustoffimmanenteSchadstoffeDaten.StylePriority.UseFont = false;
            this._TableCellBaustoffimmanenteSchadstoffeDaten.StylePriority.UsePadding = false;
            this._TableCellBaustoffimmanenteSchadstoffeDaten.Weight = 2.74742614894754673D;

            // tblNutzung
            this._TableNutzung.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableNutzung.Dpi = 254F;
            this._TableNutzung.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1810F);
            this._TableNutzung.Name = "tblNutzung";
            this._TableNutzung.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowNutzung});
            this._TableNutzung.SizeF = new System.Drawing.SizeF(1720F, 65F);
            this._TableNutzung.StylePriority.UseBorders = false;
            // _TableRowNutzung
            this._TableRowNutzung.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellNutzungText,
            this._TableCellNutzungDaten});
            this._TableRowNutzung.Dpi = 254F;
            this._TableRowNutzung.Name = "trNutzung";
            this._TableRowNutzung.Weight = 1D;
            // _TableCellNutzungText
            this._TableCellNutzungText.Dpi = 254F;
            this._TableCellNutzungText.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            this._TableCellNutzungText.Multiline = true;
            this._TableCellNutzungText.Name = "tcNutzungText";
            this._TableCellNutzungText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 16, 16, 254F);
            this._TableCellNutzungText.StylePriority.UseFont = false;
            this._TableCellNutzungText.StylePriority.UsePadding = false;
            this._TableCellNutzungText.Text = "Nutzung";
            this._TableCellNutzungText.Weight = 1.00302713164250174D;
            // _TableCellNutzungDaten
            this._TableCellNutzungDaten.Dpi = 254F;
            this._TableCellNutzungDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellNutzungDaten.Multiline = true;
            this._TableCellNutzungDaten.Name = "tcNutzungDaten";
            this._TableCellNutzungDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 16, 15, 254F);
            this._TableCellNutzungDaten.StylePriority.UseFont = false;
            this._TableCellNutzungDaten.StylePriority.UsePadding = false;
            this._TableCellNutzungDaten.Weight = 2.74742614894754673D;

            // tblEhemaligeNutzungen
            this._TableEhemaligeNutzungen.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableEhemaligeNutzungen.Dpi = 254F;
            this._TableEhemaligeNutzungen.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1875F);
            this._TableEhemaligeNutzungen.Name = "tblEhemaligeNutzungen";
            this._TableEhemaligeNutzungen.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowEhemaligeNutzungen});
            this._TableEhemaligeNutzungen.SizeF = new System.Drawing.SizeF(1720F, 65F);
            this._TableEhemaligeNutzungen.StylePriority.UseBorders = false;
            // _TableRowEhemaligeNutzungen
            this._TableRowEhemaligeNutzungen.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellEhemaligeNutzungenText,
            this._TableCellEhemaligeNutzungenDaten});
            this._TableRowEhemaligeNutzungen.Dpi = 254F;
            this._TableRowEhemaligeNutzungen.Name = "trEhemaligeNutzungen";
            this._TableRowEhemaligeNutzungen.Weight = 1D;
            // _TableCellEhemaligeNutzungenText
            this._TableCellEhemaligeNutzungenText.Dpi = 254F;
            this._TableCellEhemaligeNutzungenText.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            this._TableCellEhemaligeNutzungenText.Multiline = true;
            this._TableCellEhemaligeNutzungenText.Name = "tcEhemaligeNutzungenText";
            this._TableCellEhemaligeNutzungenText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 16, 16, 254F);
            this._TableCellEhemaligeNutzungenText.StylePriority.UseFont = false;
            this._TableCellEhemaligeNutzungenText.StylePriority.UsePadding = false;
            this._TableCellEhemaligeNutzungenText.Text = "Ehemalige Nutzungen";
            this._TableCellEhemaligeNutzungenText.Weight = 1.00302713164250174D;
            // _TableCellEhemaligeNutzungenDaten
            this._TableCellEhemaligeNutzungenDaten.Dpi = 254F;
            this._TableCellEhemaligeNutzungenDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellEhemaligeNutzungenDaten.Multiline = true;
            this._TableCellEhemaligeNutzungenDaten.Name = "tcEhemaligeNutzungenDaten";
            this._TableCellEhemaligeNutzungenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 16, 15, 254F);
            this._TableCellEhemaligeNutzungenDaten.StylePriority.UseFont = false;
            this._TableCellEhemaligeNutzungenDaten.StylePriority.UsePadding = false;
            this._TableCellEhemaligeNutzungenDaten.Weight = 2.74742614894754673D;

            // tblNutzungsbedingteVerunreinigungen
            this._TableNutzungsbedingteVerunreinigungen.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableNutzungsbedingteVerunreinigungen.Dpi = 254F;
            this._TableNutzungsbedingteVerunreinigungen.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2070F);
            this._TableNutzungsbedingteVerunreinigungen.Name = "tblNutzungsbedingteVerunreinigungen";
            this._TableNutzungsbedingteVerunreinigungen.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowNutzungsbedingteVerunreinigungen});
            this._TableNutzungsbedingteVerunreinigungen.SizeF = new System.Drawing.SizeF(1720F, 160F);
            this._TableNutzungsbedingteVerunreinigungen.StylePriority.UseBorders = false;
            // _TableRowNutzungsbedingteVerunreinigungen
            this._TableRowNutzungsbedingteVerunreinigungen.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellNutzungsbedingteVerunreinigungenText,
            this._TableCellNutzungsbedingteVerunreinigungenDaten});
            this._TableRowNutzungsbedingteVerunreinigungen.Dpi = 254F;
            this._TableRowNutzungsbedingteVerunreinigungen.Name = "trNutzungsbedingteVerunreinigungen";
            this._TableRowNutzungsbedingteVerunreinigungen.Weight = 1D;
            // _TableCellNutzungsbedingteVerunreinigungenText
            this._TableCellNutzungsbedingteVerunreinigungenText.Dpi = 254F;
            this._TableCellNutzungsbedingteVerunreinigungenText.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            this._TableCellNutzungsbedingteVerunreinigungenText.Multiline = true;
            this._TableCellNutzungsbedingteVerunreinigungenText.Name = "tcNutzungsbedingteVerunreinigungenText";
            this._TableCellNutzungsbedingteVerunreinigungenText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 16, 16, 254F);
            this._TableCellNutzungsbedingteVerunreinigungenText.StylePriority.UseFont = false;
            this._TableCellNutzungsbedingteVerunreinigungenText.StylePriority.UsePadding = false;
            this._TableCellNutzungsbedingteVerunreinigungenText.Text = "Nutzungsbedingte Verunreinigungen der \r\nBausubstanz";
            this._TableCellNutzungsbedingteVerunreinigungenText.Weight = 1.00302713164250174D;
            // _TableCellNutzungsbedingteVerunreinigungenDaten
            this._TableCellNutzungsbedingteVerunreinigungenDaten.Dpi = 254F;
            this._TableCellNutzungsbedingteVerunreinigungenDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellNutzungsbedingteVerunreinigungenDaten.Multiline = true;
            this._TableCellNutzungsbedingteVerunreinigungenDaten.Name = "tcNutzungsbedingteVerunreinigungenDaten";
            this._TableCellNutzungsbedingteVerunreinigungenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 16, 15, 254F);
            this._TableCellNutzungsbedingteVerunreinigungenDaten.StylePriority.UseFont = false;
            this._TableCellNutzungsbedingteVerunreinigungenDaten.StylePriority.UsePadding = false;
            this._TableCellNutzungsbedingteVerunreinigungenDaten.Weight = 2.74742614894754673D;

            // _TablePotenzielleBauteileWiederverwendung
            this._TablePotenzielleBauteileWiederverwendung.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TablePotenzielleBauteileWiederverwendung.Dpi = 254F;
            this._TablePotenzielleBauteileWiederverwendung.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2390F);
            this._TablePotenzielleBauteileWiederverwendung.Name = "tblPotenzielleBauteileWiederverwendung";
            this._TablePotenzielleBauteileWiederverwendung.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowPotenzielleBauteileWiederverwendung});
            this._TablePotenzielleBauteileWiederverwendung.SizeF = new System.Drawing.SizeF(1720F, 160F);
            this._TablePotenzielleBauteileWiederverwendung.StylePriority.UseBorders = false;
            // _TableRowPotenzielleBauteileWiederverwendung
            this._TableRowPotenzielleBauteileWiederverwendung.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellPotenzielleBauteileWiederverwendungText,
            this._TableCellPotenzielleBauteileWiederverwendungDaten});
            this._TableRowPotenzielleBauteileWiederverwendung.Dpi = 254F;
            this._TableRowPotenzielleBauteileWiederverwendung.Name = "trPotenzielleBauteileWiederverwendung";
            this._TableRowPotenzielleBauteileWiederverwendung.Weight = 1D;
            // _TableCellPotenzielleBauteileWiederverwendungText
            this._TableCellPotenzielleBauteileWiederverwendungText.Dpi = 254F;
            this._TableCellPotenzielleBauteileWiederverwendungText.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            this._TableCellPotenzielleBauteileWiederverwendungText.Multiline = true;
            this._TableCellPotenzielleBauteileWiederverwendungText.Name = "tcPotenzielleBauteileWiederverwendungText";
            this._TableCellPotenzielleBauteileWiederverwendungText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 16, 16, 254F);
            this._TableCellPotenzielleBauteileWiederverwendungText.StylePriority.UseFont = false;
            this._TableCellPotenzielleBauteileWiederverwendungText.StylePriority.UsePadding = false;
            this._TableCellPotenzielleBauteileWiederverwendungText.Text = "Potenzielle Bauteile/ Einbauten zur Wiederverwendung";
            this._TableCellPotenzielleBauteileWiederverwendungText.Weight = 1.00303085807625494D;
            // _TableCellPotenzielleBauteileWiederverwendungDaten
            this._TableCellPotenzielleBauteileWiederverwendungDaten.Dpi = 254F;
            this._TableCellPotenzielleBauteileWiederverwendungDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellPotenzielleBauteileWiederverwendungDaten.Multiline = true;
            this._TableCellPotenzielleBauteileWiederverwendungDaten.Name = "tcPotenzielleBauteileWiederverwendungDaten";
            this._TableCellPotenzielleBauteileWiederverwendungDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 16, 15, 254F);
            this._TableCellPotenzielleBauteileWiederverwendungDaten.StylePriority.UseFont = false;
            this._TableCellPotenzielleBauteileWiederverwendungDaten.StylePriority.UsePadding = false;
            this._TableCellPotenzielleBauteileWiederverwendungDaten.Weight = 2.747422422513793D;

            // tblGenehmigungen
            this._TableGenehmigungen.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this._TableGenehmigungen.Dpi = 254F;
            this._TableGenehmigungen.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2615F);
            this._TableGenehmigungen.Name = "tblGenehmigungen";
            this._TableGenehmigungen.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowGenehmigungen});
            this._TableGenehmigungen.SizeF = new System.Drawing.SizeF(1720F, 159.9995F);
            this._TableGenehmigungen.StylePriority.UseBorders = false;
            // _TableRowGenehmigungen
            this._TableRowGenehmigungen.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellGenehmigungenText,
            this._TableCellGenehmigungenDaten});
            this._TableRowGenehmigungen.Dpi = 254F;
            this._TableRowGenehmigungen.Name = "trGenehmigungen";
            this._TableRowGenehmigungen.Weight = 1D;
            // _TableCellGenehmigungenText
            this._TableCellGenehmigungenText.Dpi = 254F;
            this._TableCellGenehmigungenText.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            this._TableCellGenehmigungenText.Multiline = true;
            this._TableCellGenehmigungenText.Name = "tcGenehmigungenText";
            this._TableCellGenehmigungenText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 16, 16, 254F);
            this._TableCellGenehmigungenText.StylePriority.UseFont = false;
            this._TableCellGenehmigungenText.StylePriority.UsePadding = false;
            this._TableCellGenehmigungenText.Text = "Genehmigungen / behördliche Auflagen / Baulasten";
            this._TableCellGenehmigungenText.Weight = 1.00302713164250174D;
            // _TableCellGenehmigungenDaten
            this._TableCellGenehmigungenDaten.Dpi = 254F;
            this._TableCellGenehmigungenDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellGenehmigungenDaten.Multiline = true;
            this._TableCellGenehmigungenDaten.Name = "tcGenehmigungenDaten";
            this._TableCellGenehmigungenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 16, 15, 254F);
            this._TableCellGenehmigungenDaten.StylePriority.UseFont = false;
            this._TableCellGenehmigungenDaten.StylePriority.UsePadding = false;
            this._TableCellGenehmigungenDaten.Weight = 2.74742614894754673D;

            // tblDenkmalschutz
            this._TableDenkmalschutz.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this._TableDenkmalschutz.Dpi = 254F;
            this._TableDenkmalschutz.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2775F);
            this._TableDenkmalschutz.Name = "tblDenkmalschutz";
            this._TableDenkmalschutz.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
             this._TableRowDenkmalschutz});
            this._TableDenkmalschutz.SizeF = new System.Drawing.SizeF(1720F, 160F);
            this._TableDenkmalschutz.StylePriority.UseBorders = false;
            // _TableRowDenkmalschutz
            this._TableRowDenkmalschutz.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this._TableCellDenkmalschutzText,
            this._TableCellDenkmalschutzDaten});
            this._TableRowDenkmalschutz.Dpi = 254F;
            this._TableRowDenkmalschutz.Name = "trDenkmalschutz";
            this._TableRowDenkmalschutz.Weight = 1D;
            // _TableCellDenkmalschutzText
            this._TableCellDenkmalschutzText.Dpi = 254F;
            this._TableCellDenkmalschutzText.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            this._TableCellDenkmalschutzText.Multiline = true;
            this._TableCellDenkmalschutzText.Name = "tcDenkmalschutzText";
            this._TableCellDenkmalschutzText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 16, 16, 254F);
            this._TableCellDenkmalschutzText.StylePriority.UseFont = false;
            this._TableCellDenkmalschutzText.StylePriority.UsePadding = false;
            this._TableCellDenkmalschutzText.Text = "Denkmalschutz, \r\nNatur / Landschaftsschutz";
            this._TableCellDenkmalschutzText.Weight = 1.00302713164250174D;
            // _TableCellDenkmalschutzDaten
            this._TableCellDenkmalschutzDaten.Dpi = 254F;
            this._TableCellDenkmalschutzDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this._TableCellDenkmalschutzDaten.Multiline = true;
            this._TableCellDenkmalschutzDaten.Name = "tcDenkmalschutzDaten";
            this._TableCellDenkmalschutzDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 16, 15, 254F);
            this._TableCellDenkmalschutzDaten.StylePriority.UseFont = false;
            this._TableCellDenkmalschutzDaten.StylePriority.UsePadding = false;
            this._TableCellDenkmalschutzDaten.Weight = 2.74742614894754673D;

            // _PageFooter
            this._PageFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.LabelFusszeileLo,
            this.LabelFusszeileLu,
            this.xrLine1,
            this.LabelFusszeileRo,
            this.xrPageInfoFusszeile});
            this._PageFooter.Dpi = 254F;
            this._PageFooter.HeightF = 125F;
            this._PageFooter.Name = "PageFooter";
            this._PageFooter.StylePriority.UseTextAlignment = false;
            this._PageFooter.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;

            // LabelFusszeileRo
            this.LabelFusszeileRo.Dpi = 254F;
            this.LabelFusszeileRo.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.LabelFusszeileRo.LocationFloat = new DevExpress.Utils.PointFloat(1428F, 30.00012F);
            this.LabelFusszeileRo.Name = "lblFusszeileRo";
            this.LabelFusszeileRo.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.LabelFusszeileRo.SizeF = new System.Drawing.SizeF(300.0001F, 40F);
            this.LabelFusszeileRo.StylePriority.UseFont = false;
            this.LabelFusszeileRo.Text = "Anlage A2";
            this.LabelFusszeileRo.Multiline = true;
            // LabelFusszeileLu
            this.LabelFusszeileLu.CanGrow = false;
            this.LabelFusszeileLu.Dpi = 254F;
            this.LabelFusszeileLu.LocationFloat = new DevExpress.Utils.PointFloat(0F, 84.99998F);
            this.LabelFusszeileLu.Name = "lblFusszeileLu";
            this.LabelFusszeileLu.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.LabelFusszeileLu.SizeF = new System.Drawing.SizeF(1428F, 40F);
            this.LabelFusszeileLu.StylePriority.UseTextAlignment = false;
            this.LabelFusszeileLu.Text = "Ehem. US-Liegenschaft Musterstadt, ...";
            this.LabelFusszeileLu.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;

            // LabelFusszeileLo
            this.LabelFusszeileLo.Dpi = 254F;
            this.LabelFusszeileLo.LocationFloat = new DevExpress.Utils.PointFloat(0F, 30.00012F);
            this.LabelFusszeileLo.Name = "lblFusszeileLo";
            this.LabelFusszeileLo.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.LabelFusszeileLo.SizeF = new System.Drawing.SizeF(400F, 40F);
            this.LabelFusszeileLo.StylePriority.UseTextAlignment = false;
            this.LabelFusszeileLo.Text = "Bausubstanz (Phase 1)";
            this.LabelFusszeileLo.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;

            // xrPageInfoFusszeile
            this.xrPageInfoFusszeile.Dpi = 254F;
            this.xrPageInfoFusszeile.Format = "Stand: {0:d}";
            this.xrPageInfoFusszeile.LocationFloat = new DevExpress.Utils.PointFloat(1428F, 84.99998F);
            this.xrPageInfoFusszeile.Name = "xrPageInfoFusszeile";
            this.xrPageInfoFusszeile.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrPageInfoFusszeile.PageInfo = DevExpress.XtraPrinting.PageInfo.DateTime;
            this.xrPageInfoFusszeile.SizeF = new System.Drawing.SizeF(300F, 40F);
            this.xrPageInfoFusszeile.PrintOnPage += new DevExpress.XtraReports.UI.PrintOnPageEventHandler(this.xrPageInfoFusszeile_PrintOnPage);

            // xrLine1
            this.xrLine1.Dpi = 254F;
            this.xrLine1.LineWidth = 3F;
            this.xrLine1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1.144409E-05F);
            this.xrLine1.Name = "xrLine1";
            this.xrLine1.SizeF = new System.Drawing.SizeF(1728F, 10F);

            // ReportAnlage2_BaulicheAnlagen_Folgeblaetter
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this._Detail,
            this._TopMargin,
            this._BottomMargin,
            this._PageFooter,
            this._PageHeader});
            this.Dpi = 254F;
            this.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            this.Margins = new DevExpress.Drawing.DXMargins(249F, 124F, 99F, 127F);
            this.PageHeight = 2970;
            this.PageWidth = 2100;
            this.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            this.SnapGridSize = 31.75F;
            this.Version = "12.2";
            ((System.ComponentModel.ISupportInitialize)(this._TableSanitaerausstattung)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableWarmwasserBereiter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableBeheizungsart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableHeizkoerper)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableKessel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableLueftung)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableKlimaKuehlgeraete)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableKaelteerzeugung)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableFenster)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableDachdeckung)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableDach)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableDecken)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableInnenwaendeTragend)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableAussenwaendeAufgehend)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableAussenwaendeKeller)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableGebaeudetyp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableFundament)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableDaemmung)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableTueren)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableInnenwaende)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableFussboeden)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableDeckenInnenausbau)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableBesonderheiten)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableBrandschutztechnischeAnlagen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableBauzustand)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableBaustoffimmanenteSchadstoffe)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableNutzung)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableEhemaligeNutzungen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableNutzungsbedingteVerunreinigungen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TablePotenzielleBauteileWiederverwendung)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableGenehmigungen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TableDenkmalschutz)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        private DevExpress.XtraReports.UI.DetailBand _Detail;
        private DevExpress.XtraReports.UI.TopMarginBand _TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand _BottomMargin;
        private DevExpress.XtraReports.UI.PageFooterBand _PageFooter;
        private DevExpress.XtraReports.UI.PageHeaderBand _PageHeader;

        private DevExpress.XtraReports.UI.XRPanel _PanelGebauedetechnischeAusstattung;
        private DevExpress.XtraReports.UI.XRTable _TableSanitaerausstattung;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowSanitaerausstattung;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellSanitaerausstattungText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellSanitaerausstattungDaten;

        private DevExpress.XtraReports.UI.XRTable _TableWarmwasserBereiter;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowWarmwasserBereiter;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellWarmwasserBereiterText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellWarmwasserBereiterDaten;

        private DevExpress.XtraReports.UI.XRLabel _LabelGebaeudetechnischeAusstattungText;

        private DevExpress.XtraReports.UI.XRTable _TableBeheizungsart;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowBeheizungsart;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellBeheizungsartText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellBeheizungsartDaten;

        private DevExpress.XtraReports.UI.XRTable _TableHeizkoerper;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowHeizkoerper;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellHeizkoerperText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellHeizkoerperDaten;

        private DevExpress.XtraReports.UI.XRTable _TableKessel;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowKessel;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellKesselText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellKesselDaten;

        private DevExpress.XtraReports.UI.XRTable _TableLueftung;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowLueftung;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellLueftungText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellLueftungDaten;

        private DevExpress.XtraReports.UI.XRTable _TableKlimaKuehlgeraete;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowKlimaKuehlgeraete;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellKlimaKuehlgeraeteText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellKlimaKuehlgeraeteDaten;

        private DevExpress.XtraReports.UI.XRTable _TableKaelteerzeugung;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowKaelteerzeugung;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellKaelteerzeugungText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellKaelteerzeugungDaten;

        private DevExpress.XtraReports.UI.XRPanel _PanelKonstruktion;

        private DevExpress.XtraReports.UI.XRTable _TableFenster;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowFenster;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellFensterText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellFensterDaten;

        private DevExpress.XtraReports.UI.XRTable _TableDachdeckung;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowDachdeckung;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellDachdeckungText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellDachdeckungDaten;

        private DevExpress.XtraReports.UI.XRTable _TableDach;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowDach;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellDachText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellDachDaten;

        private DevExpress.XtraReports.UI.XRTable _TableDecken;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowDecken;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellDeckenText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellDeckenDaten;

        private DevExpress.XtraReports.UI.XRTable _TableInnenwaendeTragend;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowInnenwaendeTragend;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellInnenwaendeTragendText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellInnenwaendeTragendDaten;

        private DevExpress.XtraReports.UI.XRTable _TableAussenwaendeAufgehend;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowAussenwaendeAufgehend;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellAussenwaendeAufgehendText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellAussenwaendeAufgehendDaten;

        private DevExpress.XtraReports.UI.XRTable _TableAussenwaendeKeller;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowAussenwaendeKeller;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellAussenwaendeKellerText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellAussenwaendeKellerDaten;

        private DevExpress.XtraReports.UI.XRLabel _LabelKonstruktionText;

        private DevExpress.XtraReports.UI.XRTable _TableGebaeudetyp;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowGebaeudetyp;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellGebaeudetypText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellGebaeudetypDaten;

        private DevExpress.XtraReports.UI.XRTable _TableFundament;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowFundament;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellFundamentText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellFundamentDaten;

        private DevExpress.XtraReports.UI.XRTable _TableDaemmung;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowDaemmung;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellDaemmungText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellDaemmungDaten;

        private DevExpress.XtraReports.UI.XRPanel _PanelInnenausbau;
        private DevExpress.XtraReports.UI.XRTable _TableTueren;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowTueren;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellTuerenText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellTuerenDaten;

        private DevExpress.XtraReports.UI.XRLabel _LabelInnenausbauText;

        private DevExpress.XtraReports.UI.XRTable _TableInnenwaende;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowInnenwaende;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellInnenwaendeText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellInnenwaendeDaten;

        private DevExpress.XtraReports.UI.XRTable _TableFussboeden;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowFussboeden;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellFussboedenText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellFussboedenDaten;

        private DevExpress.XtraReports.UI.XRTable _TableDeckenInnenausbau;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowDeckenInnenausbau;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellDeckenInnenausbauText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellDeckenInnenausbauDaten;

        private DevExpress.XtraReports.UI.XRTable _TableBesonderheiten;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowBesonderheiten;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellBesonderheitenText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellBesonderheitenDaten;

        private DevExpress.XtraReports.UI.XRTable _TableBrandschutztechnischeAnlagen;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowBrandschutztechnischeAnlagen;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellBrandschutztechnischeAnlagenText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellBrandschutztechnischeAnlagenDaten;

        private DevExpress.XtraReports.UI.XRTable _TableBauzustand;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowBauzustand;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellBauzustandText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellBauzustandDaten;

        private DevExpress.XtraReports.UI.XRLabel _LabelEmpfehlungenTechnischeUntersuchungText;

        private DevExpress.XtraReports.UI.XRLabel _LabelProbeBauteilOrtText;
        private DevExpress.XtraReports.UI.XRLabel _LabelAnalytikText;
        private DevExpress.XtraReports.UI.XRLabel _LabelProbeBauteilOrtDatenText;
        private DevExpress.XtraReports.UI.XRLabel _LabelAnalytikDatenText;

        private DevExpress.XtraReports.UI.XRLabel _LabelQuellePlaeneText;
        private DevExpress.XtraReports.UI.XRLabel _LabelQuellePlaeneDatenText;

        private DevExpress.XtraReports.UI.XRTable _TableBaustoffimmanenteSchadstoffe;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowBaustoffimmanenteSchadstoffe;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellBaustoffimmanenteSchadstoffeText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellBaustoffimmanenteSchadstoffeDaten;

        private DevExpress.XtraReports.UI.XRTable _TableNutzung;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowNutzung;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellNutzungText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellNutzungDaten;

        private DevExpress.XtraReports.UI.XRTable _TableEhemaligeNutzungen;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowEhemaligeNutzungen;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellEhemaligeNutzungenText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellEhemaligeNutzungenDaten;

        private DevExpress.XtraReports.UI.XRTable _TableNutzungsbedingteVerunreinigungen;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowNutzungsbedingteVerunreinigungen;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellNutzungsbedingteVerunreinigungenText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellNutzungsbedingteVerunreinigungenDaten;

        private DevExpress.XtraReports.UI.XRTable _TablePotenzielleBauteileWiederverwendung;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowPotenzielleBauteileWiederverwendung;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellPotenzielleBauteileWiederverwendungText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellPotenzielleBauteileWiederverwendungDaten;

        private DevExpress.XtraReports.UI.XRTable _TableGenehmigungen;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowGenehmigungen;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellGenehmigungenText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellGenehmigungenDaten;

        private DevExpress.XtraReports.UI.XRTable _TableDenkmalschutz;
        private DevExpress.XtraReports.UI.XRTableRow _TableRowDenkmalschutz;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellDenkmalschutzText;
        private DevExpress.XtraReports.UI.XRTableCell _TableCellDenkmalschutzDaten;

        private DevExpress.XtraReports.UI.XRPageInfo xrPageInfoFusszeile;
        private DevExpress.XtraReports.UI.XRLabel LabelFusszeileRo;
        private DevExpress.XtraReports.UI.XRLabel LabelFusszeileLu;
        private DevExpress.XtraReports.UI.XRLine xrLine1;
        private DevExpress.XtraReports.UI.XRLabel LabelFusszeileLo;
        private DevExpress.XtraReports.UI.XRLabel _LabelAdresseHochbauamt;
        private DevExpress.XtraReports.UI.XRLabel _LabelHochbauamtName;
        private DevExpress.XtraReports.UI.XRPictureBox _PictureBoxLandeswappen;
    }
}
