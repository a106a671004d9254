namespace PRJ_CALVARIA_Verteilerbericht.Berichte
{
	partial class VerteilerBericht
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VerteilerBericht));
			this.PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
			this.lblHeaderNummer = new DevExpress.XtraReports.UI.XRLabel();
			this.lblVerteilerschrank = new DevExpress.XtraReports.UI.XRLabel();
			this.logoQUARITOR = new DevExpress.XtraReports.UI.XRPictureBox();
			this.dataStandort = new DevExpress.XtraReports.UI.XRLabel();
			this.lblStandort = new DevExpress.XtraReports.UI.XRLabel();
			this.headerStrecke_2 = new DevExpress.XtraReports.UI.XRTableCell();
			this.lblNummerRandUnten = new DevExpress.XtraReports.UI.XRLabel();
			this.dataNhGroesse = new DevExpress.XtraReports.UI.XRTableCell();
			this.headerKabel = new DevExpress.XtraReports.UI.XRTableCell();
			this.dataBearbeiter = new DevExpress.XtraReports.UI.XRLabel();
			this.dataBearbeitungsstand = new DevExpress.XtraReports.UI.XRLabel();
			this.headerAbgang = new DevExpress.XtraReports.UI.XRTableCell();
			this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
			this.lblSeiteninfo = new DevExpress.XtraReports.UI.XRPageInfo();
			this.headerStrecke_1 = new DevExpress.XtraReports.UI.XRTableCell();
			this.ausloesewertFormatiert = new DevExpress.XtraReports.UI.CalculatedField();
			this.xrPageBreak1 = new DevExpress.XtraReports.UI.XRPageBreak();
			this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
			this.tabelleKopf = new DevExpress.XtraReports.UI.XRTable();
			this.xrTableRow1 = new DevExpress.XtraReports.UI.XRTableRow();
			this.headerZiel = new DevExpress.XtraReports.UI.XRTableCell();
			this.headerLageInfo = new DevExpress.XtraReports.UI.XRTableCell();
			this.headerNhGroesse = new DevExpress.XtraReports.UI.XRTableCell();
			this.headerAbsicherung = new DevExpress.XtraReports.UI.XRTableCell();
			this.dataKabel = new DevExpress.XtraReports.UI.XRTableCell();
			this.LetzteZeileRahmen = new DevExpress.XtraReports.UI.FormattingRule();
			this.dataStrecke_2 = new DevExpress.XtraReports.UI.XRTableCell();
			this.trennLinie = new DevExpress.XtraReports.UI.XRLine();
			this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
			this.DetailReport = new DevExpress.XtraReports.UI.DetailReportBand();
			this.Detail1 = new DevExpress.XtraReports.UI.DetailBand();
			this.tabelleInhalt = new DevExpress.XtraReports.UI.XRTable();
			this.xrTableRow2 = new DevExpress.XtraReports.UI.XRTableRow();
			this.dataAbgang = new DevExpress.XtraReports.UI.XRTableCell();
			this.dataZiel = new DevExpress.XtraReports.UI.XRTableCell();
			this.dataLageInfo = new DevExpress.XtraReports.UI.XRTableCell();
			this.dataStrecke_1 = new DevExpress.XtraReports.UI.XRTableCell();
			this.dataAbsicherung = new DevExpress.XtraReports.UI.XRTableCell();
			this.dataGroesse = new DevExpress.XtraReports.UI.XRLabel();
			this.lblBearbeitungsstand = new DevExpress.XtraReports.UI.XRLabel();
			this.laengeBerechnet = new DevExpress.XtraReports.UI.CalculatedField();
			this.Detail = new DevExpress.XtraReports.UI.DetailBand();
			this.lblBearbeiter = new DevExpress.XtraReports.UI.XRLabel();
			this.dataHersteller = new DevExpress.XtraReports.UI.XRLabel();
			this.lblGroesse = new DevExpress.XtraReports.UI.XRLabel();
			this.lblHersteller = new DevExpress.XtraReports.UI.XRLabel();
			this.LeerfelderHervorheben = new DevExpress.XtraReports.UI.FormattingRule();
			((System.ComponentModel.ISupportInitialize)(this.tabelleKopf)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tabelleInhalt)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// PageHeader
			// 
			this.PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
			this.lblHeaderNummer,
			this.lblVerteilerschrank,
			this.logoQUARITOR,
			this.dataStandort,
			this.lblStandort});
			this.PageHeader.Dpi = 254F;
			this.PageHeader.HeightF = 165F;
			this.PageHeader.Name = "PageHeader";
			// 
			// lblHeaderNummer
			// 
			this.lblHeaderNummer.AutoWidth = true;
			this.lblHeaderNummer.Dpi = 254F;
			this.lblHeaderNummer.Font = new DevExpress.Drawing.DXFont("Arial", 14F, DevExpress.Drawing.DXFontStyle.Bold);
			this.lblHeaderNummer.LocationFloat = new DevExpress.Utils.PointFloat(670.5835F, 25.00002F);
			this.lblHeaderNummer.Name = "lblHeaderNummer";
			this.lblHeaderNummer.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblHeaderNummer.SizeF = new System.Drawing.SizeF(349.25F, 58.42001F);
			this.lblHeaderNummer.StylePriority.UseFont = false;
			// 
			// lblVerteilerschrank
			// 
			this.lblVerteilerschrank.AutoWidth = true;
			this.lblVerteilerschrank.Dpi = 254F;
			this.lblVerteilerschrank.Font = new DevExpress.Drawing.DXFont("Arial", 14F, DevExpress.Drawing.DXFontStyle.Bold);
			this.lblVerteilerschrank.LocationFloat = new DevExpress.Utils.PointFloat(25.00002F, 25.00002F);
			this.lblVerteilerschrank.Name = "lblVerteilerschrank";
			this.lblVerteilerschrank.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblVerteilerschrank.SizeF = new System.Drawing.SizeF(645.5833F, 58.42F);
			this.lblVerteilerschrank.StylePriority.UseFont = false;
			this.lblVerteilerschrank.Text = "QUARITOR-Verteilerschrank Nr. ";
			// 
			// logoQUARITOR
			// 
			this.logoQUARITOR.Dpi = 254F;
			this.logoQUARITOR.Image = ((System.Drawing.Image)(resources.GetObject("logoQUARITOR.Image")));
			this.logoQUARITOR.LocationFloat = new DevExpress.Utils.PointFloat(2215F, 25.00002F);
			this.logoQUARITOR.Name = "logoQUARITOR";
			this.logoQUARITOR.SizeF = new System.Drawing.SizeF(433.9988F, 128.743F);
			this.logoQUARITOR.Sizing = DevExpress.XtraPrinting.ImageSizeMode.Squeeze;
			// 
			// dataStandort
			// 
			this.dataStandort.AutoWidth = true;
			this.dataStandort.Dpi = 254F;
			this.dataStandort.Font = new DevExpress.Drawing.DXFont("Arial", 11F, DevExpress.Drawing.DXFontStyle.Bold);
			this.dataStandort.LocationFloat = new DevExpress.Utils.PointFloat(220F, 100F);
			this.dataStandort.Name = "dataStandort";
			this.dataStandort.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.dataStandort.SizeF = new System.Drawing.SizeF(1182.471F, 55F);
			this.dataStandort.StylePriority.UseFont = false;
			this.dataStandort.StylePriority.UseTextAlignment = false;
			this.dataStandort.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			// 
			// lblStandort
			// 
			this.lblStandort.Dpi = 254F;
			this.lblStandort.Font = new DevExpress.Drawing.DXFont("Arial", 11F, DevExpress.Drawing.DXFontStyle.Bold);
			this.lblStandort.LocationFloat = new DevExpress.Utils.PointFloat(24.99995F, 100F);
			this.lblStandort.Name = "lblStandort";
			this.lblStandort.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblStandort.SizeF = new System.Drawing.SizeF(195.0002F, 55F);
			this.lblStandort.StylePriority.UseFont = false;
			this.lblStandort.StylePriority.UseTextAlignment = false;
			this.lblStandort.Text = "Standort:";
			this.lblStandort.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			// 
			// headerStrecke_2
			// 
			this.headerStrecke_2.CanGrow = false;
			this.headerStrecke_2.Dpi = 254F;
			this.headerStrecke_2.Name = "headerStrecke_2";
			this.headerStrecke_2.Text = "Strecke 2";
			this.headerStrecke_2.Weight = 0.2695460371621426D;
			// 
			// lblNummerRandUnten
			// 
			this.lblNummerRandUnten.Angle = 270F;
			this.lblNummerRandUnten.AutoWidth = true;
			this.lblNummerRandUnten.Borders = DevExpress.XtraPrinting.BorderSide.None;
			this.lblNummerRandUnten.BorderWidth = 2F;
			this.lblNummerRandUnten.Dpi = 254F;
			this.lblNummerRandUnten.Font = new DevExpress.Drawing.DXFont("Arial", 14F, DevExpress.Drawing.DXFontStyle.Bold | DevExpress.Drawing.DXFontStyle.Underline);
			this.lblNummerRandUnten.LocationFloat = new DevExpress.Utils.PointFloat(2602F, 0F);
			this.lblNummerRandUnten.Name = "lblNummerRandUnten";
			this.lblNummerRandUnten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblNummerRandUnten.SizeF = new System.Drawing.SizeF(65F, 135F);
			this.lblNummerRandUnten.StylePriority.UseBorders = false;
			this.lblNummerRandUnten.StylePriority.UseBorderWidth = false;
			this.lblNummerRandUnten.StylePriority.UseFont = false;
			this.lblNummerRandUnten.StylePriority.UseTextAlignment = false;
			this.lblNummerRandUnten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			// 
			// dataNhGroesse
			// 
			this.dataNhGroesse.Dpi = 254F;
			this.dataNhGroesse.Name = "dataNhGroesse";
			this.dataNhGroesse.Weight = 0.2055712214685272D;
			// 
			// headerKabel
			// 
			this.headerKabel.CanGrow = false;
			this.headerKabel.Dpi = 254F;
			this.headerKabel.Name = "headerKabel";
			this.headerKabel.Text = "Kabel";
			this.headerKabel.Weight = 0.16815621464912828D;
			// 
			// dataBearbeiter
			// 
			this.dataBearbeiter.Dpi = 254F;
			this.dataBearbeiter.Font = new DevExpress.Drawing.DXFont("Arial", 9.75F);
			this.dataBearbeiter.LocationFloat = new DevExpress.Utils.PointFloat(2395F, 60.30858F);
			this.dataBearbeiter.Name = "dataBearbeiter";
			this.dataBearbeiter.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 3, 0, 0, 254F);
			this.dataBearbeiter.SizeF = new System.Drawing.SizeF(254F, 47.62495F);
			this.dataBearbeiter.StylePriority.UseFont = false;
			this.dataBearbeiter.StylePriority.UsePadding = false;
			this.dataBearbeiter.StylePriority.UseTextAlignment = false;
			this.dataBearbeiter.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
			// 
			// dataBearbeitungsstand
			// 
			this.dataBearbeitungsstand.AutoWidth = true;
			this.dataBearbeitungsstand.Borders = DevExpress.XtraPrinting.BorderSide.None;
			this.dataBearbeitungsstand.CanGrow = false;
			this.dataBearbeitungsstand.Dpi = 254F;
			this.dataBearbeitungsstand.Font = new DevExpress.Drawing.DXFont("Arial", 9.75F);
			this.dataBearbeitungsstand.LocationFloat = new DevExpress.Utils.PointFloat(2395F, 7.303576F);
			this.dataBearbeitungsstand.Name = "dataBearbeitungsstand";
			this.dataBearbeitungsstand.Padding = new DevExpress.XtraPrinting.PaddingInfo(1, 3, 0, 0, 254F);
			this.dataBearbeitungsstand.SizeF = new System.Drawing.SizeF(253.9998F, 47.62F);
			this.dataBearbeitungsstand.StylePriority.UseBorders = false;
			this.dataBearbeitungsstand.StylePriority.UseFont = false;
			this.dataBearbeitungsstand.StylePriority.UsePadding = false;
			this.dataBearbeitungsstand.StylePriority.UseTextAlignment = false;
			this.dataBearbeitungsstand.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
			// 
			// headerAbgang
			// 
			this.headerAbgang.CanGrow = false;
			this.headerAbgang.Dpi = 254F;
			this.headerAbgang.Name = "headerAbgang";
			this.headerAbgang.Text = "Abgang";
			this.headerAbgang.Weight = 0.1700229879713717D;
			// 
			// BottomMargin
			// 
			this.BottomMargin.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
			this.lblSeiteninfo,
			this.lblNummerRandUnten});
			this.BottomMargin.Dpi = 254F;
			this.BottomMargin.HeightF = 160F;
			this.BottomMargin.Name = "BottomMargin";
			this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
			this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// lblSeiteninfo
			// 
			this.lblSeiteninfo.Dpi = 254F;
			this.lblSeiteninfo.Format = "Seite {0} von {1}";
			this.lblSeiteninfo.LocationFloat = new DevExpress.Utils.PointFloat(1184F, 40F);
			this.lblSeiteninfo.Name = "lblSeiteninfo";
			this.lblSeiteninfo.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblSeiteninfo.SizeF = new System.Drawing.SizeF(300F, 50F);
			this.lblSeiteninfo.StylePriority.UseTextAlignment = false;
			this.lblSeiteninfo.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
			// 
			// headerStrecke_1
			// 
			this.headerStrecke_1.CanGrow = false;
			this.headerStrecke_1.Dpi = 254F;
			this.headerStrecke_1.Name = "headerStrecke_1";
			this.headerStrecke_1.Text = "Strecke 1";
			this.headerStrecke_1.Weight = 0.2684889812885354D;
			// 
			// ausloesewertFormatiert
			// 
			this.ausloesewertFormatiert.Expression = "iif([AUSLOESEWERT] == ?, \'\', Concat([AUSLOESEWERT], \' A\'))";
			this.ausloesewertFormatiert.Name = "ausloesewertFormatiert";
			// 
			// xrPageBreak1
			// 
			this.xrPageBreak1.Dpi = 254F;
			this.xrPageBreak1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
			this.xrPageBreak1.Name = "xrPageBreak1";
			// 
			// ReportHeader
			// 
			this.ReportHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
			this.tabelleKopf});
			this.ReportHeader.Dpi = 254F;
			this.ReportHeader.HeightF = 70F;
			this.ReportHeader.KeepTogether = true;
			this.ReportHeader.Name = "ReportHeader";
			// 
			// tabelleKopf
			// 
			this.tabelleKopf.AnchorVertical = DevExpress.XtraReports.UI.VerticalAnchorStyles.Bottom;
			this.tabelleKopf.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.tabelleKopf.Dpi = 254F;
			this.tabelleKopf.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
			this.tabelleKopf.LocationFloat = new DevExpress.Utils.PointFloat(24.99995F, 15F);
			this.tabelleKopf.Name = "tabelleKopf";
			this.tabelleKopf.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
			this.xrTableRow1});
			this.tabelleKopf.SizeF = new System.Drawing.SizeF(2641.999F, 55F);
			this.tabelleKopf.StylePriority.UseBorders = false;
			this.tabelleKopf.StylePriority.UseFont = false;
			this.tabelleKopf.StylePriority.UseTextAlignment = false;
			this.tabelleKopf.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			// 
			// xrTableRow1
			// 
			this.xrTableRow1.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
			this.headerAbgang,
			this.headerZiel,
			this.headerLageInfo,
			this.headerKabel,
			this.headerStrecke_1,
			this.headerStrecke_2,
			this.headerNhGroesse,
			this.headerAbsicherung});
			this.xrTableRow1.Dpi = 254F;
			this.xrTableRow1.Name = "xrTableRow1";
			this.xrTableRow1.Weight = 1D;
			// 
			// headerZiel
			// 
			this.headerZiel.CanGrow = false;
			this.headerZiel.Dpi = 254F;
			this.headerZiel.Name = "headerZiel";
			this.headerZiel.Text = "Ziel";
			this.headerZiel.Weight = 0.1749223005245415D;
			// 
			// headerLageInfo
			// 
			this.headerLageInfo.CanGrow = false;
			this.headerLageInfo.Dpi = 254F;
			this.headerLageInfo.Name = "headerLageInfo";
			this.headerLageInfo.Text = "Lageinfo";
			this.headerLageInfo.Weight = 0.8264043544983302D;
			// 
			// headerNhGroesse
			// 
			this.headerNhGroesse.CanGrow = false;
			this.headerNhGroesse.Dpi = 254F;
			this.headerNhGroesse.Name = "headerNhGroesse";
			this.headerNhGroesse.Text = "NH Größe";
			this.headerNhGroesse.Weight = 0.17690872324080675D;
			// 
			// headerAbsicherung
			// 
			this.headerAbsicherung.CanGrow = false;
			this.headerAbsicherung.Dpi = 254F;
			this.headerAbsicherung.Name = "headerAbsicherung";
			this.headerAbsicherung.Text = "Absicherung";
			this.headerAbsicherung.Weight = 0.22150126588506447D;
			// 
			// dataKabel
			// 
			this.dataKabel.Dpi = 254F;
			this.dataKabel.Name = "dataKabel";
			this.dataKabel.Weight = 0.19540058490208564D;
			// 
			// LetzteZeileRahmen
			// 
			this.LetzteZeileRahmen.Condition = "[DataSource.RowCount] - [DataSource.CurrentRowIndex] == 1";
			this.LetzteZeileRahmen.Formatting.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
			| DevExpress.XtraPrinting.BorderSide.Bottom));
			this.LetzteZeileRahmen.Name = "LetzteZeileRahmen";
			// 
			// dataStrecke_2
			// 
			this.dataStrecke_2.Dpi = 254F;
			this.dataStrecke_2.Name = "dataStrecke_2";
			this.dataStrecke_2.Weight = 0.313217615104205D;
			// 
			// trennLinie
			// 
			this.trennLinie.Borders = DevExpress.XtraPrinting.BorderSide.None;
			this.trennLinie.BorderWidth = 1F;
			this.trennLinie.Dpi = 254F;
			this.trennLinie.LineWidth = 5F;
			this.trennLinie.LocationFloat = new DevExpress.Utils.PointFloat(25.00009F, 107.9336F);
			this.trennLinie.Name = "trennLinie";
			this.trennLinie.SizeF = new System.Drawing.SizeF(2642F, 26.45834F);
			this.trennLinie.StylePriority.UseBorders = false;
			this.trennLinie.StylePriority.UseBorderWidth = false;
			// 
			// TopMargin
			// 
			this.TopMargin.Dpi = 254F;
			this.TopMargin.HeightF = 150F;
			this.TopMargin.Name = "TopMargin";
			this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
			this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// DetailReport
			// 
			this.DetailReport.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
			this.Detail1,
			this.ReportHeader});
			this.DetailReport.Dpi = 254F;
			this.DetailReport.Level = 0;
			this.DetailReport.Name = "DetailReport";
			this.DetailReport.ReportPrintOptions.PrintOnEmptyDataSource = false;
			// 
			// Detail1
			// 
			this.Detail1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
			this.tabelleInhalt});
			this.Detail1.Dpi = 254F;
			this.Detail1.HeightF = 90F;
			this.Detail1.KeepTogether = true;
			this.Detail1.KeepTogetherWithDetailReports = true;
			this.Detail1.MultiColumn.Layout = DevExpress.XtraPrinting.ColumnLayout.AcrossThenDown;
			this.Detail1.Name = "Detail1";
			this.Detail1.Scripts.OnAfterPrint = "Detail1_AfterPrint";
			this.Detail1.SortFields.AddRange(new DevExpress.XtraReports.UI.GroupField[] {
			new DevExpress.XtraReports.UI.GroupField("NUMMER", DevExpress.XtraReports.UI.XRColumnSortOrder.Ascending),
			new DevExpress.XtraReports.UI.GroupField("UNTERNUMMER", DevExpress.XtraReports.UI.XRColumnSortOrder.Ascending)});
			// 
			// tabelleInhalt
			// 
			this.tabelleInhalt.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
			| DevExpress.XtraPrinting.BorderSide.Bottom));
			this.tabelleInhalt.Dpi = 254F;
			this.tabelleInhalt.LocationFloat = new DevExpress.Utils.PointFloat(24.99967F, 0F);
			this.tabelleInhalt.Name = "tabelleInhalt";
			this.tabelleInhalt.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 10, 10, 10, 254F);
			this.tabelleInhalt.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
			this.xrTableRow2});
			this.tabelleInhalt.SizeF = new System.Drawing.SizeF(2642F, 90F);
			this.tabelleInhalt.StylePriority.UseBorders = false;
			this.tabelleInhalt.StylePriority.UsePadding = false;
			// 
			// xrTableRow2
			// 
			this.xrTableRow2.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
			this.dataAbgang,
			this.dataZiel,
			this.dataLageInfo,
			this.dataKabel,
			this.dataStrecke_1,
			this.dataStrecke_2,
			this.dataNhGroesse,
			this.dataAbsicherung});
			this.xrTableRow2.Dpi = 254F;
			this.xrTableRow2.Name = "xrTableRow2";
			this.xrTableRow2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
			this.xrTableRow2.StylePriority.UsePadding = false;
			this.xrTableRow2.Weight = 0.9278350515463917D;
			// 
			// dataAbgang
			// 
			this.dataAbgang.Dpi = 254F;
			this.dataAbgang.Font = new DevExpress.Drawing.DXFont("Arial", 9F, DevExpress.Drawing.DXFontStyle.Bold);
			this.dataAbgang.Name = "dataAbgang";
			this.dataAbgang.StylePriority.UseFont = false;
			this.dataAbgang.StylePriority.UseTextAlignment = false;
			this.dataAbgang.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.dataAbgang.Weight = 0.19757008462309564D;
			// 
			// dataZiel
			// 
			this.dataZiel.Dpi = 254F;
			this.dataZiel.Font = new DevExpress.Drawing.DXFont("Arial", 9F, DevExpress.Drawing.DXFontStyle.Bold);
			this.dataZiel.Name = "dataZiel";
			this.dataZiel.StylePriority.UseFont = false;
			this.dataZiel.Weight = 0.2032630221578409D;
			// 
			// dataLageInfo
			// 
			this.dataLageInfo.Dpi = 254F;
			this.dataLageInfo.Multiline = true;
			this.dataLageInfo.Name = "dataLageInfo";
			this.dataLageInfo.StylePriority.UseTextAlignment = false;
			this.dataLageInfo.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			this.dataLageInfo.Weight = 0.9602968376992347D;
			// 
			// dataStrecke_1
			// 
			this.dataStrecke_1.Dpi = 254F;
			this.dataStrecke_1.Name = "dataStrecke_1";
			this.dataStrecke_1.Weight = 0.31198883996071736D;
			// 
			// dataAbsicherung
			// 
			this.dataAbsicherung.Dpi = 254F;
			this.dataAbsicherung.Name = "dataAbsicherung";
			this.dataAbsicherung.Weight = 0.25738899641015334D;
			// 
			// dataGroesse
			// 
			this.dataGroesse.AutoWidth = true;
			this.dataGroesse.Dpi = 254F;
			this.dataGroesse.Font = new DevExpress.Drawing.DXFont("Arial", 9.75F);
			this.dataGroesse.LocationFloat = new DevExpress.Utils.PointFloat(219.9999F, 60.30859F);
			this.dataGroesse.Name = "dataGroesse";
			this.dataGroesse.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.dataGroesse.SizeF = new System.Drawing.SizeF(312.9747F, 47.62498F);
			this.dataGroesse.StylePriority.UseFont = false;
			this.dataGroesse.StylePriority.UseTextAlignment = false;
			this.dataGroesse.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			// 
			// lblBearbeitungsstand
			// 
			this.lblBearbeitungsstand.Borders = DevExpress.XtraPrinting.BorderSide.None;
			this.lblBearbeitungsstand.Dpi = 254F;
			this.lblBearbeitungsstand.Font = new DevExpress.Drawing.DXFont("Arial", 9.75F);
			this.lblBearbeitungsstand.LocationFloat = new DevExpress.Utils.PointFloat(2215F, 7.303576F);
			this.lblBearbeitungsstand.Name = "lblBearbeitungsstand";
			this.lblBearbeitungsstand.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 254F);
			this.lblBearbeitungsstand.SizeF = new System.Drawing.SizeF(105F, 47.625F);
			this.lblBearbeitungsstand.StylePriority.UseBorders = false;
			this.lblBearbeitungsstand.StylePriority.UseFont = false;
			this.lblBearbeitungsstand.StylePriority.UsePadding = false;
			this.lblBearbeitungsstand.StylePriority.UseTextAlignment = false;
			this.lblBearbeitungsstand.Text = "Stand:";
			this.lblBearbeitungsstand.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			// 
			// laengeBerechnet
			// 
			this.laengeBerechnet.Expression = "iif([LAENGE]  ==  ?, \'\', Concat([LAENGE], \' m\'))";
			this.laengeBerechnet.Name = "laengeBerechnet";
			// 
			// Detail
			// 
			this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
			this.lblBearbeiter,
			this.dataBearbeiter,
			this.xrPageBreak1,
			this.trennLinie,
			this.dataGroesse,
			this.dataHersteller,
			this.lblGroesse,
			this.lblHersteller,
			this.dataBearbeitungsstand,
			this.lblBearbeitungsstand});
			this.Detail.Dpi = 254F;
			this.Detail.Font = new DevExpress.Drawing.DXFont("Times New Roman", 9.75F);
			this.Detail.HeightF = 150F;
			this.Detail.KeepTogether = true;
			this.Detail.Name = "Detail";
			this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
			this.Detail.SortFields.AddRange(new DevExpress.XtraReports.UI.GroupField[] {
			new DevExpress.XtraReports.UI.GroupField("SORTIERFELD", DevExpress.XtraReports.UI.XRColumnSortOrder.Ascending),
			new DevExpress.XtraReports.UI.GroupField("NUMMER", DevExpress.XtraReports.UI.XRColumnSortOrder.Ascending)});
			this.Detail.StylePriority.UseFont = false;
			this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// lblBearbeiter
			// 
			this.lblBearbeiter.Borders = DevExpress.XtraPrinting.BorderSide.None;
			this.lblBearbeiter.Dpi = 254F;
			this.lblBearbeiter.Font = new DevExpress.Drawing.DXFont("Arial", 9.75F);
			this.lblBearbeiter.LocationFloat = new DevExpress.Utils.PointFloat(2215F, 60.30858F);
			this.lblBearbeiter.Name = "lblBearbeiter";
			this.lblBearbeiter.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 254F);
			this.lblBearbeiter.SizeF = new System.Drawing.SizeF(180F, 47.625F);
			this.lblBearbeiter.StylePriority.UseBorders = false;
			this.lblBearbeiter.StylePriority.UseFont = false;
			this.lblBearbeiter.StylePriority.UsePadding = false;
			this.lblBearbeiter.StylePriority.UseTextAlignment = false;
			this.lblBearbeiter.Text = "Bearbeiter:";
			this.lblBearbeiter.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			// 
			// dataHersteller
			// 
			this.dataHersteller.AutoWidth = true;
			this.dataHersteller.Dpi = 254F;
			this.dataHersteller.Font = new DevExpress.Drawing.DXFont("Arial", 9.75F);
			this.dataHersteller.LocationFloat = new DevExpress.Utils.PointFloat(219.9999F, 7.308563F);
			this.dataHersteller.Name = "dataHersteller";
			this.dataHersteller.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.dataHersteller.SizeF = new System.Drawing.SizeF(805.1245F, 47.62499F);
			this.dataHersteller.StylePriority.UseFont = false;
			this.dataHersteller.StylePriority.UseTextAlignment = false;
			this.dataHersteller.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			// 
			// lblGroesse
			// 
			this.lblGroesse.Dpi = 254F;
			this.lblGroesse.Font = new DevExpress.Drawing.DXFont("Arial", 9.75F);
			this.lblGroesse.LocationFloat = new DevExpress.Utils.PointFloat(24.9904F, 60.30858F);
			this.lblGroesse.Name = "lblGroesse";
			this.lblGroesse.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblGroesse.SizeF = new System.Drawing.SizeF(121.7083F, 47.62498F);
			this.lblGroesse.StylePriority.UseFont = false;
			this.lblGroesse.StylePriority.UseTextAlignment = false;
			this.lblGroesse.Text = "Größe:";
			this.lblGroesse.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			// 
			// lblHersteller
			// 
			this.lblHersteller.Dpi = 254F;
			this.lblHersteller.Font = new DevExpress.Drawing.DXFont("Arial", 9.75F);
			this.lblHersteller.LocationFloat = new DevExpress.Utils.PointFloat(24.9904F, 7.308582F);
			this.lblHersteller.Name = "lblHersteller";
			this.lblHersteller.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
			this.lblHersteller.SizeF = new System.Drawing.SizeF(177.2708F, 47.62498F);
			this.lblHersteller.StylePriority.UseFont = false;
			this.lblHersteller.StylePriority.UseTextAlignment = false;
			this.lblHersteller.Text = "Hersteller:";
			this.lblHersteller.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			// 
			// LeerfelderHervorheben
			// 
			this.LeerfelderHervorheben.Condition = "[ZIEL] == \'Leerplatz\'";
			this.LeerfelderHervorheben.Formatting.Font = new DevExpress.Drawing.DXFont("Arial", 9F, DevExpress.Drawing.DXFontStyle.Bold, DevExpress.Drawing.DXGraphicsUnit.Point, new DevExpress.Drawing.DXFontAdditionalProperty[] {
			new DevExpress.Drawing.DXFontAdditionalProperty("GdiCharSet", ((byte)(0)))});
			this.LeerfelderHervorheben.Name = "LeerfelderHervorheben";
			// 
			// VerteilerBericht
			// 
			this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
			this.Detail,
			this.TopMargin,
			this.BottomMargin,
			this.DetailReport,
			this.PageHeader});
			this.CalculatedFields.AddRange(new DevExpress.XtraReports.UI.CalculatedField[] {
			this.ausloesewertFormatiert,
			this.laengeBerechnet});
			this.DesignerOptions.ShowPrintingWarnings = false;
			this.Dpi = 254F;
			this.ExportOptions.Pdf.ImageQuality = DevExpress.XtraPrinting.PdfJpegImageQuality.Medium;
			this.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
			this.FormattingRuleSheet.AddRange(new DevExpress.XtraReports.UI.FormattingRule[] {
			this.LetzteZeileRahmen,
			this.LeerfelderHervorheben});
			this.Landscape = true;
			this.Margins = new DevExpress.Drawing.DXMargins(201F, 94F, 150F, 160F);
			this.PageHeight = 2100;
			this.PageWidth = 2970;
			this.PaperKind = System.Drawing.Printing.PaperKind.A4;
			this.ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
			this.SnapGridSize = 31.75F;
			this.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			this.Version = "16.2";
			((System.ComponentModel.ISupportInitialize)(this.tabelleKopf)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tabelleInhalt)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}

		private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
		private DevExpress.XtraReports.UI.XRLabel lblHeaderNummer;
		private DevExpress.XtraReports.UI.XRLabel lblVerteilerschrank;
		private DevExpress.XtraReports.UI.XRPictureBox logoQUARITOR;
		private DevExpress.XtraReports.UI.XRLabel dataStandort;
		private DevExpress.XtraReports.UI.XRLabel lblStandort;
		private DevExpress.XtraReports.UI.XRTableCell headerStrecke_2;
		private DevExpress.XtraReports.UI.XRLabel lblNummerRandUnten;
		private DevExpress.XtraReports.UI.XRTableCell dataNhGroesse;
		private DevExpress.XtraReports.UI.XRTableCell headerKabel;
		private DevExpress.XtraReports.UI.XRLabel dataBearbeiter;
		private DevExpress.XtraReports.UI.XRLabel dataBearbeitungsstand;
		private DevExpress.XtraReports.UI.XRTableCell headerAbgang;
		private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
		private DevExpress.XtraReports.UI.XRPageInfo lblSeiteninfo;
		private DevExpress.XtraReports.UI.XRTableCell headerStrecke_1;
		private DevExpress.XtraReports.UI.CalculatedField ausloesewertFormatiert;
		private DevExpress.XtraReports.UI.XRPageBreak xrPageBreak1;
		private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
		private DevExpress.XtraReports.UI.XRTable tabelleKopf;
		private DevExpress.XtraReports.UI.XRTableRow xrTableRow1;
		private DevExpress.XtraReports.UI.XRTableCell headerZiel;
		private DevExpress.XtraReports.UI.XRTableCell headerLageInfo;
		private DevExpress.XtraReports.UI.XRTableCell headerNhGroesse;
		private DevExpress.XtraReports.UI.XRTableCell headerAbsicherung;
		private DevExpress.XtraReports.UI.XRTableCell dataKabel;
		private DevExpress.XtraReports.UI.FormattingRule LetzteZeileRahmen;
		private DevExpress.XtraReports.UI.XRTableCell dataStrecke_2;
		private DevExpress.XtraReports.UI.XRLine trennLinie;
		private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
		private DevExpress.XtraReports.UI.DetailReportBand DetailReport;
		private DevExpress.XtraReports.UI.DetailBand Detail1;
		private DevExpress.XtraReports.UI.XRTable tabelleInhalt;
		private DevExpress.XtraReports.UI.XRTableRow xrTableRow2;
		private DevExpress.XtraReports.UI.XRTableCell dataAbgang;
		private DevExpress.XtraReports.UI.XRTableCell dataZiel;
		private DevExpress.XtraReports.UI.XRTableCell dataLageInfo;
		private DevExpress.XtraReports.UI.XRTableCell dataStrecke_1;
		private DevExpress.XtraReports.UI.XRTableCell dataAbsicherung;
		private DevExpress.XtraReports.UI.XRLabel dataGroesse;
		private DevExpress.XtraReports.UI.XRLabel lblBearbeitungsstand;
		private DevExpress.XtraReports.UI.CalculatedField laengeBerechnet;
		private DevExpress.XtraReports.UI.DetailBand Detail;
		private DevExpress.XtraReports.UI.XRLabel lblBearbeiter;
		private DevExpress.XtraReports.UI.XRLabel dataHersteller;
		private DevExpress.XtraReports.UI.XRLabel lblGroesse;
		private DevExpress.XtraReports.UI.XRLabel lblHersteller;
		private DevExpress.XtraReports.UI.FormattingRule LeerfelderHervorheben;
	}
}
