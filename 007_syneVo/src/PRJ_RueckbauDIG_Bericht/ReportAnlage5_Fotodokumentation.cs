/*
 * Builds a printable photo documentation appendix. The header shows property data and a site plan,
 * the detail band repeats once per photo with its caption, and the footer shows a date. The
 * constructor turns a map of file path to caption into a list of entries for files that exist. It
 * uses that list as the data source and binds the picture and caption to its properties. The
 * property setters write straight into header controls once construction has created them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports.UI;
using DevExpress.XtraEditors;
using System.IO;
using DevExpress.XtraPrinting;

namespace PRJ_RueckbauDIG_Bericht
{
	public class ReportAnlage5_Fotodokumentation : XtraReport
	{
		/// <summary>
		/// One data row. The binding column names "DateiName" and "Titel" must match these property
		/// names.
		/// </summary>
		private class Bild
		{
			public string DateiName
			{
				get;
				set;
			}

			public string Titel
			{
				get;
				set;
			}

			public Bild(string dateiName, string titel)
			{
				DateiName = dateiName;
				Titel = titel;
			}
		}

		private IContainer components;

		private XRLabel lblAdresseHochbauamtReportHeader;

		private XRLabel lblHochbauamtReportHeader;

		private XRPictureBox pbLandeswappenReportHeader;

		private TopMarginBand TopMargin;

		private PageFooterBand PageFooter;

		private DetailBand Detail;

		private BottomMarginBand BottomMargin;

		private XRLabel lblGebaeudeDaten;

		private XRLabel lblWeNummernDaten;

		private XRLabel lblLiegenschaftBereichDaten;

		private XRLabel lblGebaeudeText;

		private XRLabel lblUeberschrift;

		private XRLabel lblLiegenschaftText;

		private XRPictureBox pbLageplan;

		private XRLabel lblLiegenschaftDaten;

		private XRLabel lblBildunterschrift;

		private XRPictureBox pbBild;

		private ReportHeaderBand ReportHeader;

		private PageHeaderBand PageHeader;

		private XRPictureBox pbLandeswappenPageHeader;

		private XRLabel lblHochbauamtPageHeader;

		private XRLabel lblAdresseHochbauamtPageHeader;

		private XRLabel lblFusszeileLo;

		private XRLabel lblFusszeileLu;

		private XRLine xrLine1;

		private XRLabel lblFusszeileRo;

		private XRPageInfo xrPageInfoFusszeile;

		/// <summary>
		/// Write-only. The text goes directly into the header label and cannot be read back.
		/// </summary>
		public string GebaeudeNummer
		{
			set
			{
				lblGebaeudeDaten.Text = value;
			}
		}

		public string LiegenschaftName
		{
			set
			{
				lblLiegenschaftDaten.Text = value;
			}
		}

		public string LiegenschaftBereichName
		{
			set
			{
				lblLiegenschaftBereichDaten.Text = value;
			}
		}

		public string WENummer
		{
			set
			{
				lblWeNummernDaten.Text = value;
			}
		}

		public string DateiLageplan
		{
			set
			{
				pbLageplan.ImageUrl = value;
			}
		}

		public string FusszeileLiegenschaft
		{
			set
			{
				lblFusszeileLu.Text = value;
			}
		}

		public int Seitenanzahl
		{
			get;
			private set;
		}

		/// <summary>
		/// Runs for each page the footer date prints on, so Seitenanzahl holds the total page count
		/// only after the document is created and stays 0 before that.
		/// </summary>
		private void xrPageInfoFusszeile_PrintOnPage(object sender, PrintOnPageEventArgs e)
		{
			Seitenanzahl = e.PageCount;
		}

		public ReportAnlage5_Fotodokumentation(Dictionary<string, string> bilder)
		{
			// Must run first, because ErzeugeBilder and the bindings use the controls created
			// here.
			InitializeComponent();
			base.DataSource = ErzeugeBilder(bilder);
			SetzeDataBindings();
		}

		private void SetzeDataBindings()
		{
			pbBild.DataBindings.Add("ImageUrl", base.DataSource, "DateiName");
			lblBildunterschrift.DataBindings.Add("Text", base.DataSource, "Titel");
		}

		/// <summary>
		/// Skips entries whose file is missing. For example, three entries with one missing file
		/// give two rows. With no rows left, the picture and caption are hidden.
		/// </summary>
		private List<Bild> ErzeugeBilder(Dictionary<string, string> bilder)
		{
			List<Bild> list = new List<Bild>(bilder.Count);
			foreach (KeyValuePair<string, string> bilder2 in bilder)
			{
				if (File.Exists(bilder2.Key))
				{
					list.Add(new Bild(bilder2.Key, bilder2.Value));
				}
			}
			if (list.Count == 0)
			{
				pbBild.Visible = false;
				lblBildunterschrift.Visible = false;
			}
			return list;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Coordinates are in tenths of a millimetre (Dpi 254), so A4 is 2100 × 2970.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportAnlage5_Fotodokumentation));
			this.lblAdresseHochbauamtReportHeader = new DevExpress.XtraReports.UI.XRLabel();
			this.lblHochbauamtReportHeader = new DevExpress.XtraReports.UI.XRLabel();
			this.pbLandeswappenReportHeader = new DevExpress.XtraReports.UI.XRPictureBox();
			this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
			this.PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
			this.lblFusszeileLo = new DevExpress.XtraReports.UI.XRLabel();
			this.lblFusszeileLu = new DevExpress.XtraReports.UI.XRLabel();
			this.xrLine1 = new DevExpress.XtraReports.UI.XRLine();
			this.lblFusszeileRo = new DevExpress.XtraReports.UI.XRLabel();
			this.xrPageInfoFusszeile = new DevExpress.XtraReports.UI.XRPageInfo();
			this.Detail = new DevExpress.XtraReports.UI.DetailBand();
			this.lblBildunterschrift = new DevExpress.XtraReports.UI.XRLabel();
			this.pbBild = new DevExpress.XtraReports.UI.XRPictureBox();
			this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
			this.lblLiegenschaftText = new DevExpress.XtraReports.UI.XRLabel();
			this.lblUeberschrift = new DevExpress.XtraReports.UI.XRLabel();
			this.lblLiegenschaftDaten = new DevExpress.XtraReports.UI.XRLabel();
			this.pbLageplan = new DevExpress.XtraReports.UI.XRPictureBox();
			this.lblGebaeudeText = new DevExpress.XtraReports.UI.XRLabel();
			this.lblGebaeudeDaten = new DevExpress.XtraReports.UI.XRLabel();
			this.lblLiegenschaftBereichDaten = new DevExpress.XtraReports.UI.XRLabel();
			this.lblWeNummernDaten = new DevExpress.XtraReports.UI.XRLabel();
			this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
			this.PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
			this.pbLandeswappenPageHeader = new DevExpress.XtraReports.UI.XRPictureBox();
			this.lblHochbauamtPageHeader = new DevExpress.XtraReports.UI.XRLabel();
			this.lblAdresseHochbauamtPageHeader = new DevExpress.XtraReports.UI.XRLabel();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.lblAdresseHochbauamtReportHeader.CanGrow = false;
			this.lblAdresseHochbauamtReportHeader.Dpi = 254f;
			this.lblAdresseHochbauamtReportHeader.Font = new DevExpress.Drawing.DXFont("Arial", 8f);
			this.lblAdresseHochbauamtReportHeader.LocationFloat = new DevExpress.Utils.PointFloat(1080f, 0f);
			this.lblAdresseHochbauamtReportHeader.Name = "lblAdresseHochbauamtReportHeader";
			this.lblAdresseHochbauamtReportHeader.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
			this.lblAdresseHochbauamtReportHeader.SizeF = new System.Drawing.SizeF(640f, 120f);
			this.lblAdresseHochbauamtReportHeader.StylePriority.UseFont = false;
			this.lblAdresseHochbauamtReportHeader.StylePriority.UseTextAlignment = false;
			this.lblAdresseHochbauamtReportHeader.Text = "Musterweg 1 12345 Musterstadt";
			this.lblAdresseHochbauamtReportHeader.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
			this.lblHochbauamtReportHeader.CanGrow = false;
			this.lblHochbauamtReportHeader.Dpi = 254f;
			this.lblHochbauamtReportHeader.Font = new DevExpress.Drawing.DXFont("Arial", 10f);
			this.lblHochbauamtReportHeader.LocationFloat = new DevExpress.Utils.PointFloat(160.0002f, 0f);
			this.lblHochbauamtReportHeader.Name = "lblHochbauamtReportHeader";
			this.lblHochbauamtReportHeader.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
			this.lblHochbauamtReportHeader.SizeF = new System.Drawing.SizeF(800f, 120f);
			this.lblHochbauamtReportHeader.StylePriority.UseFont = false;
			this.lblHochbauamtReportHeader.StylePriority.UseTextAlignment = false;
			this.lblHochbauamtReportHeader.Text = "LANDESBAUBEHÖRDE MUSTERSTADT";
			this.lblHochbauamtReportHeader.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			this.pbLandeswappenReportHeader.Dpi = 254f;
			this.pbLandeswappenReportHeader.Image = (System.Drawing.Image)resources.GetObject("pbLandeswappenReportHeader.Image");
			this.pbLandeswappenReportHeader.LocationFloat = new DevExpress.Utils.PointFloat(0.0003229777f, 0f);
			this.pbLandeswappenReportHeader.Name = "pbLandeswappenReportHeader";
			this.pbLandeswappenReportHeader.SizeF = new System.Drawing.SizeF(120f, 120f);
			this.pbLandeswappenReportHeader.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
			this.TopMargin.Dpi = 254f;
			this.TopMargin.HeightF = 99f;
			this.TopMargin.Name = "TopMargin";
			this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254f);
			this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			this.PageFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[]
			{
				this.lblFusszeileLo,
				this.lblFusszeileLu,
				this.xrLine1,
				this.lblFusszeileRo,
				this.xrPageInfoFusszeile
			});
			this.PageFooter.Dpi = 254f;
			this.PageFooter.HeightF = 125f;
			this.PageFooter.Name = "PageFooter";
			this.PageFooter.StylePriority.UseTextAlignment = false;
			this.PageFooter.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
			this.lblFusszeileLo.Dpi = 254f;
			this.lblFusszeileLo.LocationFloat = new DevExpress.Utils.PointFloat(0f, 30.00012f);
			this.lblFusszeileLo.Name = "lblFusszeileLo";
			this.lblFusszeileLo.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
			this.lblFusszeileLo.SizeF = new System.Drawing.SizeF(400f, 40f);
			this.lblFusszeileLo.StylePriority.UseTextAlignment = false;
			this.lblFusszeileLo.Text = "Bausubstanz (Phase 1)";
			this.lblFusszeileLo.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			this.lblFusszeileLu.CanGrow = false;
			this.lblFusszeileLu.Dpi = 254f;
			this.lblFusszeileLu.LocationFloat = new DevExpress.Utils.PointFloat(0f, 84.99998f);
			this.lblFusszeileLu.Name = "lblFusszeileLu";
			this.lblFusszeileLu.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
			this.lblFusszeileLu.SizeF = new System.Drawing.SizeF(1428f, 40f);
			this.lblFusszeileLu.StylePriority.UseTextAlignment = false;
			this.lblFusszeileLu.Text = "Ehem. US-Liegenschaft HD, ...";
			this.lblFusszeileLu.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			this.xrLine1.Dpi = 254f;
			this.xrLine1.LineWidth = 3f;
			this.xrLine1.LocationFloat = new DevExpress.Utils.PointFloat(0f, 1.144409E-05f);
			this.xrLine1.Name = "xrLine1";
			this.xrLine1.SizeF = new System.Drawing.SizeF(1728f, 10f);
			this.lblFusszeileRo.Dpi = 254f;
			this.lblFusszeileRo.Font = new DevExpress.Drawing.DXFont("Arial", 9f);
			this.lblFusszeileRo.LocationFloat = new DevExpress.Utils.PointFloat(1428f, 30.00012f);
			this.lblFusszeileRo.Multiline = true;
			this.lblFusszeileRo.Name = "lblFusszeileRo";
			this.lblFusszeileRo.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
			this.lblFusszeileRo.SizeF = new System.Drawing.SizeF(300.0001f, 40f);
			this.lblFusszeileRo.StylePriority.UseFont = false;
			this.lblFusszeileRo.Text = "Anlage A5";
			this.xrPageInfoFusszeile.Dpi = 254f;
			this.xrPageInfoFusszeile.Format = "Stand: {0:d}";
			this.xrPageInfoFusszeile.LocationFloat = new DevExpress.Utils.PointFloat(1428f, 84.99998f);
			this.xrPageInfoFusszeile.Name = "xrPageInfoFusszeile";
			this.xrPageInfoFusszeile.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
			this.xrPageInfoFusszeile.PageInfo = DevExpress.XtraPrinting.PageInfo.DateTime;
			this.xrPageInfoFusszeile.SizeF = new System.Drawing.SizeF(300f, 40f);
			this.xrPageInfoFusszeile.PrintOnPage += new DevExpress.XtraReports.UI.PrintOnPageEventHandler(xrPageInfoFusszeile_PrintOnPage);
			this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[]
			{
				this.lblBildunterschrift,
				this.pbBild
			});
			this.Detail.Dpi = 254f;
			this.Detail.HeightF = 821f;
			this.Detail.Name = "Detail";
			this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254f);
			this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			this.lblBildunterschrift.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.lblBildunterschrift.Dpi = 254f;
			this.lblBildunterschrift.Font = new DevExpress.Drawing.DXFont("Arial", 10f);
			this.lblBildunterschrift.LocationFloat = new DevExpress.Utils.PointFloat(0.0004037221f, 759.9999f);
			this.lblBildunterschrift.Name = "lblBildunterschrift";
			this.lblBildunterschrift.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
			this.lblBildunterschrift.SizeF = new System.Drawing.SizeF(1720f, 60f);
			this.lblBildunterschrift.StylePriority.UseBorders = false;
			this.lblBildunterschrift.StylePriority.UseFont = false;
			this.lblBildunterschrift.StylePriority.UseTextAlignment = false;
			this.lblBildunterschrift.Text = "Bildunterschrift";
			this.lblBildunterschrift.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			this.pbBild.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.pbBild.Dpi = 254f;
			this.pbBild.LocationFloat = new DevExpress.Utils.PointFloat(0.0004037221f, 0f);
			this.pbBild.Name = "pbBild";
			this.pbBild.SizeF = new System.Drawing.SizeF(1720f, 760f);
			this.pbBild.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
			this.pbBild.StylePriority.UseBorders = false;
			this.BottomMargin.Dpi = 254f;
			this.BottomMargin.HeightF = 127f;
			this.BottomMargin.Name = "BottomMargin";
			this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254f);
			this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			this.lblLiegenschaftText.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.lblLiegenschaftText.Dpi = 254f;
			this.lblLiegenschaftText.Font = new DevExpress.Drawing.DXFont("Arial", 10f, DevExpress.Drawing.DXFontStyle.Bold);
			this.lblLiegenschaftText.LocationFloat = new DevExpress.Utils.PointFloat(0f, 238.9999f);
			this.lblLiegenschaftText.Name = "lblLiegenschaftText";
			this.lblLiegenschaftText.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254f);
			this.lblLiegenschaftText.SizeF = new System.Drawing.SizeF(460f, 590f);
			this.lblLiegenschaftText.StylePriority.UseBorders = false;
			this.lblLiegenschaftText.StylePriority.UseFont = false;
			this.lblLiegenschaftText.StylePriority.UsePadding = false;
			this.lblLiegenschaftText.Text = "Liegenschaft";
			this.lblUeberschrift.Dpi = 254f;
			this.lblUeberschrift.Font = new DevExpress.Drawing.DXFont("Arial", 11f, DevExpress.Drawing.DXFontStyle.Bold);
			this.lblUeberschrift.LocationFloat = new DevExpress.Utils.PointFloat(0f, 149f);
			this.lblUeberschrift.Name = "lblUeberschrift";
			this.lblUeberschrift.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
			this.lblUeberschrift.SizeF = new System.Drawing.SizeF(750.0001f, 90f);
			this.lblUeberschrift.StylePriority.UseFont = false;
			this.lblUeberschrift.Text = "Anlage A5 Fotodokumentation";
			this.lblLiegenschaftDaten.Borders = (DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right);
			this.lblLiegenschaftDaten.Dpi = 254f;
			this.lblLiegenschaftDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10f, DevExpress.Drawing.DXFontStyle.Bold);
			this.lblLiegenschaftDaten.LocationFloat = new DevExpress.Utils.PointFloat(460f, 238.9999f);
			this.lblLiegenschaftDaten.Multiline = true;
			this.lblLiegenschaftDaten.Name = "lblLiegenschaftDaten";
			this.lblLiegenschaftDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254f);
			this.lblLiegenschaftDaten.SizeF = new System.Drawing.SizeF(460f, 150f);
			this.lblLiegenschaftDaten.StylePriority.UseBorders = false;
			this.lblLiegenschaftDaten.StylePriority.UseFont = false;
			this.lblLiegenschaftDaten.StylePriority.UsePadding = false;
			this.pbLageplan.Borders = (DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom);
			this.pbLageplan.Dpi = 254f;
			this.pbLageplan.LocationFloat = new DevExpress.Utils.PointFloat(920.0001f, 238.9999f);
			this.pbLageplan.Name = "pbLageplan";
			this.pbLageplan.Padding = new DevExpress.XtraPrinting.PaddingInfo(20, 20, 20, 20, 254f);
			this.pbLageplan.SizeF = new System.Drawing.SizeF(800f, 590f);
			this.pbLageplan.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
			this.pbLageplan.StylePriority.UseBorders = false;
			this.pbLageplan.StylePriority.UsePadding = false;
			this.lblGebaeudeText.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.lblGebaeudeText.Dpi = 254f;
			this.lblGebaeudeText.Font = new DevExpress.Drawing.DXFont("Arial", 12f, DevExpress.Drawing.DXFontStyle.Bold);
			this.lblGebaeudeText.LocationFloat = new DevExpress.Utils.PointFloat(0f, 828.9999f);
			this.lblGebaeudeText.Name = "lblGebaeudeText";
			this.lblGebaeudeText.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254f);
			this.lblGebaeudeText.SizeF = new System.Drawing.SizeF(290f, 95f);
			this.lblGebaeudeText.StylePriority.UseBorders = false;
			this.lblGebaeudeText.StylePriority.UseFont = false;
			this.lblGebaeudeText.StylePriority.UsePadding = false;
			this.lblGebaeudeText.StylePriority.UseTextAlignment = false;
			this.lblGebaeudeText.Text = "Gebäude Nr.";
			this.lblGebaeudeText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			this.lblGebaeudeDaten.Borders = (DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom);
			this.lblGebaeudeDaten.CanGrow = false;
			this.lblGebaeudeDaten.Dpi = 254f;
			this.lblGebaeudeDaten.Font = new DevExpress.Drawing.DXFont("Arial", 12f, DevExpress.Drawing.DXFontStyle.Bold);
			this.lblGebaeudeDaten.LocationFloat = new DevExpress.Utils.PointFloat(290.0001f, 828.9998f);
			this.lblGebaeudeDaten.Name = "lblGebaeudeDaten";
			this.lblGebaeudeDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 5, 0, 0, 254f);
			this.lblGebaeudeDaten.SizeF = new System.Drawing.SizeF(1430f, 95.00006f);
			this.lblGebaeudeDaten.StylePriority.UseBorders = false;
			this.lblGebaeudeDaten.StylePriority.UseFont = false;
			this.lblGebaeudeDaten.StylePriority.UsePadding = false;
			this.lblGebaeudeDaten.StylePriority.UseTextAlignment = false;
			this.lblGebaeudeDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			this.lblLiegenschaftBereichDaten.Borders = DevExpress.XtraPrinting.BorderSide.Right;
			this.lblLiegenschaftBereichDaten.Dpi = 254f;
			this.lblLiegenschaftBereichDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10f, DevExpress.Drawing.DXFontStyle.Bold);
			this.lblLiegenschaftBereichDaten.LocationFloat = new DevExpress.Utils.PointFloat(459.9997f, 389f);
			this.lblLiegenschaftBereichDaten.Name = "lblLiegenschaftBereichDaten";
			this.lblLiegenschaftBereichDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254f);
			this.lblLiegenschaftBereichDaten.SizeF = new System.Drawing.SizeF(460f, 130f);
			this.lblLiegenschaftBereichDaten.StylePriority.UseBorders = false;
			this.lblLiegenschaftBereichDaten.StylePriority.UseFont = false;
			this.lblLiegenschaftBereichDaten.StylePriority.UsePadding = false;
			this.lblWeNummernDaten.Borders = (DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom);
			this.lblWeNummernDaten.Dpi = 254f;
			this.lblWeNummernDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10f, DevExpress.Drawing.DXFontStyle.Bold);
			this.lblWeNummernDaten.LocationFloat = new DevExpress.Utils.PointFloat(459.9997f, 519f);
			this.lblWeNummernDaten.Multiline = true;
			this.lblWeNummernDaten.Name = "lblWeNummernDaten";
			this.lblWeNummernDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254f);
			this.lblWeNummernDaten.SizeF = new System.Drawing.SizeF(460f, 310f);
			this.lblWeNummernDaten.StylePriority.UseBorders = false;
			this.lblWeNummernDaten.StylePriority.UseFont = false;
			this.lblWeNummernDaten.StylePriority.UsePadding = false;
			this.ReportHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[]
			{
				this.pbLandeswappenReportHeader,
				this.lblHochbauamtReportHeader,
				this.lblAdresseHochbauamtReportHeader,
				this.lblLiegenschaftText,
				this.pbLageplan,
				this.lblLiegenschaftBereichDaten,
				this.lblGebaeudeDaten,
				this.lblLiegenschaftDaten,
				this.lblWeNummernDaten,
				this.lblUeberschrift,
				this.lblGebaeudeText
			});
			this.ReportHeader.Dpi = 254f;
			this.ReportHeader.HeightF = 924f;
			this.ReportHeader.Name = "ReportHeader";
			this.PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[]
			{
				this.pbLandeswappenPageHeader,
				this.lblHochbauamtPageHeader,
				this.lblAdresseHochbauamtPageHeader
			});
			this.PageHeader.Dpi = 254f;
			this.PageHeader.HeightF = 149f;
			this.PageHeader.Name = "PageHeader";
			this.PageHeader.PrintOn = DevExpress.XtraReports.UI.PrintOnPages.NotWithReportHeader;
			this.pbLandeswappenPageHeader.Dpi = 254f;
			this.pbLandeswappenPageHeader.Image = (System.Drawing.Image)resources.GetObject("pbLandeswappenPageHeader.Image");
			this.pbLandeswappenPageHeader.LocationFloat = new DevExpress.Utils.PointFloat(0.0004037221f, 0f);
			this.pbLandeswappenPageHeader.Name = "pbLandeswappenPageHeader";
			this.pbLandeswappenPageHeader.SizeF = new System.Drawing.SizeF(120f, 120f);
			this.pbLandeswappenPageHeader.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
			this.lblHochbauamtPageHeader.CanGrow = false;
			this.lblHochbauamtPageHeader.Dpi = 254f;
			this.lblHochbauamtPageHeader.Font = new DevExpress.Drawing.DXFont("Arial", 10f);
			this.lblHochbauamtPageHeader.LocationFloat = new DevExpress.Utils.PointFloat(160.0003f, 0f);
			this.lblHochbauamtPageHeader.Name = "lblHochbauamtPageHeader";
			this.lblHochbauamtPageHeader.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
			this.lblHochbauamtPageHeader.SizeF = new System.Drawing.SizeF(800f, 120f);
			this.lblHochbauamtPageHeader.StylePriority.UseFont = false;
			this.lblHochbauamtPageHeader.StylePriority.UseTextAlignment = false;
			this.lblHochbauamtPageHeader.Text = "LANDESBAUBEHÖRDE MUSTERSTADT";
			this.lblHochbauamtPageHeader.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			this.lblAdresseHochbauamtPageHeader.CanGrow = false;
			this.lblAdresseHochbauamtPageHeader.Dpi = 254f;
			this.lblAdresseHochbauamtPageHeader.Font = new DevExpress.Drawing.DXFont("Arial", 8f);
			this.lblAdresseHochbauamtPageHeader.LocationFloat = new DevExpress.Utils.PointFloat(1080f, 0f);
			this.lblAdresseHochbauamtPageHeader.Name = "lblAdresseHochbauamtPageHeader";
			this.lblAdresseHochbauamtPageHeader.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254f);
			this.lblAdresseHochbauamtPageHeader.SizeF = new System.Drawing.SizeF(640f, 120f);
			this.lblAdresseHochbauamtPageHeader.StylePriority.UseFont = false;
			this.lblAdresseHochbauamtPageHeader.StylePriority.UseTextAlignment = false;
			this.lblAdresseHochbauamtPageHeader.Text = "Musterweg 1 12345 Musterstadt";
			this.lblAdresseHochbauamtPageHeader.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
			base.Bands.AddRange(new DevExpress.XtraReports.UI.Band[]
			{
				this.Detail,
				this.TopMargin,
				this.BottomMargin,
				this.PageFooter,
				this.ReportHeader,
				this.PageHeader
			});
			this.Dpi = 254f;
			this.Font = new DevExpress.Drawing.DXFont("Arial", 9f);
			base.Margins = new DevExpress.Drawing.DXMargins(249f, 124f, 99f, 127f);
			base.PageHeight = 2970;
			base.PageWidth = 2100;
			base.PaperKind = System.Drawing.Printing.PaperKind.A4;
			base.ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
			base.SnapGridSize = 31.75f;
			base.Version = "12.2";
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}
	}
}
