namespace ruevBericht
{
    partial class RUEV_Deckblatt
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RUEV_Deckblatt));
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            lblZukuenftigeUeberwachungUmfang = new DevExpress.XtraReports.UI.XRLabel();
            lblZukuenftigeUeberwachungTurnus = new DevExpress.XtraReports.UI.XRLabel();
            lblZukuenftigeUeberwachungArt = new DevExpress.XtraReports.UI.XRLabel();
            lblZukuenftigeUeberwachungUmfangDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblAuffaelligkeiten = new DevExpress.XtraReports.UI.XRLabel();
            xrLine15 = new DevExpress.XtraReports.UI.XRLine();
            xrLine14 = new DevExpress.XtraReports.UI.XRLine();
            cbRisikoeinschaetzung = new DevExpress.XtraReports.UI.XRCheckBox();
            lblRisikoeinschaetzungDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblZukuenftigeUeberwachungArtDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblDatumBegehungDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblDatumBegehung = new DevExpress.XtraReports.UI.XRLabel();
            xrLine13 = new DevExpress.XtraReports.UI.XRLine();
            xrLine12 = new DevExpress.XtraReports.UI.XRLine();
            xrLine8 = new DevExpress.XtraReports.UI.XRLine();
            lblZukuenftigeUeberwachungTurnusDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblTerminMassnahmenDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblTerminMassnahmen = new DevExpress.XtraReports.UI.XRLabel();
            lblMassnahmenDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblUnterschriftRechts = new DevExpress.XtraReports.UI.XRLabel();
            lblUnterschriftLinks = new DevExpress.XtraReports.UI.XRLabel();
            xrLine7 = new DevExpress.XtraReports.UI.XRLine();
            lblKenntnisGenommen = new DevExpress.XtraReports.UI.XRLabel();
            lblAufgestelltDatum = new DevExpress.XtraReports.UI.XRLabel();
            xrLine2 = new DevExpress.XtraReports.UI.XRLine();
            lblRisikoeinschaetzung = new DevExpress.XtraReports.UI.XRLabel();
            lblZukuenftigeUeberwachung = new DevExpress.XtraReports.UI.XRLabel();
            cbMassnahmen_3 = new DevExpress.XtraReports.UI.XRCheckBox();
            cbMassnahmen_2 = new DevExpress.XtraReports.UI.XRCheckBox();
            cbMassnahmen_1 = new DevExpress.XtraReports.UI.XRCheckBox();
            xrLine17 = new DevExpress.XtraReports.UI.XRLine();
            xrLine16 = new DevExpress.XtraReports.UI.XRLine();
            lblMassnahmen = new DevExpress.XtraReports.UI.XRLabel();
            lblCbUntersuchung_3 = new DevExpress.XtraReports.UI.XRLabel();
            lblCbUntersuchung_2 = new DevExpress.XtraReports.UI.XRLabel();
            lblCbUntersuchung_1 = new DevExpress.XtraReports.UI.XRLabel();
            cbUntersuchung_3 = new DevExpress.XtraReports.UI.XRCheckBox();
            cbUntersuchung_2 = new DevExpress.XtraReports.UI.XRCheckBox();
            cbUntersuchung_1 = new DevExpress.XtraReports.UI.XRCheckBox();
            xrLine11 = new DevExpress.XtraReports.UI.XRLine();
            xrLine10 = new DevExpress.XtraReports.UI.XRLine();
            xrLine9 = new DevExpress.XtraReports.UI.XRLine();
            lblWeitereUntersuchungen = new DevExpress.XtraReports.UI.XRLabel();
            lblKostenDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblKosten = new DevExpress.XtraReports.UI.XRLabel();
            lblBefundDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblBefund = new DevExpress.XtraReports.UI.XRLabel();
            cbGefaehrdung_3 = new DevExpress.XtraReports.UI.XRCheckBox();
            cbGefaehrdung_2 = new DevExpress.XtraReports.UI.XRCheckBox();
            cbGefaehrdung_1 = new DevExpress.XtraReports.UI.XRCheckBox();
            xrLine6 = new DevExpress.XtraReports.UI.XRLine();
            xrLine5 = new DevExpress.XtraReports.UI.XRLine();
            lblGefaehrdung = new DevExpress.XtraReports.UI.XRLabel();
            lblErgebnisDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblErgebnis = new DevExpress.XtraReports.UI.XRLabel();
            lblBeteiligteDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblBeteiligte = new DevExpress.XtraReports.UI.XRLabel();
            lblBearbeiterDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblBearbeiter = new DevExpress.XtraReports.UI.XRLabel();
            lblLiegenschaftDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblUnterlagenDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblUnterlagen = new DevExpress.XtraReports.UI.XRLabel();
            xrLine1 = new DevExpress.XtraReports.UI.XRLine();
            lblUeberwachungVorausDaten = new DevExpress.XtraReports.UI.XRLabel();
            lblUeberwachungVoraus = new DevExpress.XtraReports.UI.XRLabel();
            rtInspektionsart = new DevExpress.XtraReports.UI.XRRichText();
            lblLiegenschaft = new DevExpress.XtraReports.UI.XRLabel();
            cbInspektionsart_3 = new DevExpress.XtraReports.UI.XRCheckBox();
            cbInspektionsart_2 = new DevExpress.XtraReports.UI.XRCheckBox();
            xrLine3 = new DevExpress.XtraReports.UI.XRLine();
            cbInspektionsart_1 = new DevExpress.XtraReports.UI.XRCheckBox();
            xrLine4 = new DevExpress.XtraReports.UI.XRLine();
            lblHeaderLinks = new DevExpress.XtraReports.UI.XRLabel();
            lblHeaderRechts = new DevExpress.XtraReports.UI.XRLabel();
            lblAnmerkung = new DevExpress.XtraReports.UI.XRLabel();
            xrPageInfo2 = new DevExpress.XtraReports.UI.XRPageInfo();
            lblWeitereUntersuchungenDaten = new DevExpress.XtraReports.UI.XRLabel();
            TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
            xrPageInfo1 = new DevExpress.XtraReports.UI.XRPageInfo();
            ((System.ComponentModel.ISupportInitialize)rtInspektionsart).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            // 
            // Detail
            // 
            Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { lblZukuenftigeUeberwachungUmfang, lblZukuenftigeUeberwachungTurnus, lblZukuenftigeUeberwachungArt, lblZukuenftigeUeberwachungUmfangDaten, lblAuffaelligkeiten, xrLine15, xrLine14, cbRisikoeinschaetzung, lblRisikoeinschaetzungDaten, lblZukuenftigeUeberwachungArtDaten, lblDatumBegehungDaten, lblDatumBegehung, xrLine13, xrLine12, xrLine8, lblZukuenftigeUeberwachungTurnusDaten, lblTerminMassnahmenDaten, lblTerminMassnahmen, lblMassnahmenDaten, lblUnterschriftRechts, lblUnterschriftLinks, xrLine7, lblKenntnisGenommen, lblAufgestelltDatum, xrLine2, lblRisikoeinschaetzung, lblZukuenftigeUeberwachung, cbMassnahmen_3, cbMassnahmen_2, cbMassnahmen_1, xrLine17, xrLine16, lblMassnahmen, lblCbUntersuchung_3, lblCbUntersuchung_2, lblCbUntersuchung_1, cbUntersuchung_3, cbUntersuchung_2, cbUntersuchung_1, xrLine11, xrLine10, xrLine9, lblWeitereUntersuchungen, lblKostenDaten, lblKosten, lblBefundDaten, lblBefund, cbGefaehrdung_3, cbGefaehrdung_2, cbGefaehrdung_1, xrLine6, xrLine5, lblGefaehrdung, lblErgebnisDaten, lblErgebnis, lblBeteiligteDaten, lblBeteiligte, lblBearbeiterDaten, lblBearbeiter, lblLiegenschaftDaten, lblUnterlagenDaten, lblUnterlagen, xrLine1, lblUeberwachungVorausDaten, lblUeberwachungVoraus, rtInspektionsart, lblLiegenschaft, cbInspektionsart_3, cbInspektionsart_2, xrLine3, cbInspektionsart_1, xrLine4, lblHeaderLinks, lblHeaderRechts, lblAnmerkung, xrPageInfo2, lblWeitereUntersuchungenDaten });
            Detail.Dpi = 254F;
            Detail.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            Detail.HeightF = 2725F;
            Detail.KeepTogether = true;
            Detail.Name = "Detail";
            Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            Detail.StylePriority.UseFont = false;
            Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // lblZukuenftigeUeberwachungUmfang
            // 
            lblZukuenftigeUeberwachungUmfang.Borders = DevExpress.XtraPrinting.BorderSide.Left;
            lblZukuenftigeUeberwachungUmfang.CanGrow = false;
            lblZukuenftigeUeberwachungUmfang.Dpi = 254F;
            lblZukuenftigeUeberwachungUmfang.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2310F);
            lblZukuenftigeUeberwachungUmfang.Name = "lblZukuenftigeUeberwachungUmfang";
            lblZukuenftigeUeberwachungUmfang.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblZukuenftigeUeberwachungUmfang.SizeF = new System.Drawing.SizeF(120F, 50F);
            lblZukuenftigeUeberwachungUmfang.StylePriority.UseBorders = false;
            lblZukuenftigeUeberwachungUmfang.StylePriority.UsePadding = false;
            lblZukuenftigeUeberwachungUmfang.StylePriority.UseTextAlignment = false;
            lblZukuenftigeUeberwachungUmfang.Text = "Umfang:";
            lblZukuenftigeUeberwachungUmfang.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblZukuenftigeUeberwachungTurnus
            // 
            lblZukuenftigeUeberwachungTurnus.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblZukuenftigeUeberwachungTurnus.CanGrow = false;
            lblZukuenftigeUeberwachungTurnus.Dpi = 254F;
            lblZukuenftigeUeberwachungTurnus.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2360F);
            lblZukuenftigeUeberwachungTurnus.Name = "lblZukuenftigeUeberwachungTurnus";
            lblZukuenftigeUeberwachungTurnus.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblZukuenftigeUeberwachungTurnus.SizeF = new System.Drawing.SizeF(120F, 50F);
            lblZukuenftigeUeberwachungTurnus.StylePriority.UseBorders = false;
            lblZukuenftigeUeberwachungTurnus.StylePriority.UsePadding = false;
            lblZukuenftigeUeberwachungTurnus.StylePriority.UseTextAlignment = false;
            lblZukuenftigeUeberwachungTurnus.Text = "Turnus:";
            lblZukuenftigeUeberwachungTurnus.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblZukuenftigeUeberwachungArt
            // 
            lblZukuenftigeUeberwachungArt.Borders = DevExpress.XtraPrinting.BorderSide.Left;
            lblZukuenftigeUeberwachungArt.CanGrow = false;
            lblZukuenftigeUeberwachungArt.Dpi = 254F;
            lblZukuenftigeUeberwachungArt.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2260F);
            lblZukuenftigeUeberwachungArt.Name = "lblZukuenftigeUeberwachungArt";
            lblZukuenftigeUeberwachungArt.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblZukuenftigeUeberwachungArt.SizeF = new System.Drawing.SizeF(120F, 50F);
            lblZukuenftigeUeberwachungArt.StylePriority.UseBorders = false;
            lblZukuenftigeUeberwachungArt.StylePriority.UsePadding = false;
            lblZukuenftigeUeberwachungArt.StylePriority.UseTextAlignment = false;
            lblZukuenftigeUeberwachungArt.Text = "Art:";
            lblZukuenftigeUeberwachungArt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblZukuenftigeUeberwachungUmfangDaten
            // 
            lblZukuenftigeUeberwachungUmfangDaten.Borders = DevExpress.XtraPrinting.BorderSide.Right;
            lblZukuenftigeUeberwachungUmfangDaten.CanGrow = false;
            lblZukuenftigeUeberwachungUmfangDaten.Dpi = 254F;
            lblZukuenftigeUeberwachungUmfangDaten.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            lblZukuenftigeUeberwachungUmfangDaten.LocationFloat = new DevExpress.Utils.PointFloat(120F, 2310F);
            lblZukuenftigeUeberwachungUmfangDaten.Name = "lblZukuenftigeUeberwachungUmfangDaten";
            lblZukuenftigeUeberwachungUmfangDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 5, 0, 0, 254F);
            lblZukuenftigeUeberwachungUmfangDaten.SizeF = new System.Drawing.SizeF(755F, 50F);
            lblZukuenftigeUeberwachungUmfangDaten.StylePriority.UseBorders = false;
            lblZukuenftigeUeberwachungUmfangDaten.StylePriority.UseFont = false;
            lblZukuenftigeUeberwachungUmfangDaten.StylePriority.UsePadding = false;
            lblZukuenftigeUeberwachungUmfangDaten.StylePriority.UseTextAlignment = false;
            lblZukuenftigeUeberwachungUmfangDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblAuffaelligkeiten
            // 
            lblAuffaelligkeiten.Borders = (DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom);
            lblAuffaelligkeiten.CanGrow = false;
            lblAuffaelligkeiten.Dpi = 254F;
            lblAuffaelligkeiten.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1470F);
            lblAuffaelligkeiten.Name = "lblAuffaelligkeiten";
            lblAuffaelligkeiten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblAuffaelligkeiten.SizeF = new System.Drawing.SizeF(1743.5F, 60F);
            lblAuffaelligkeiten.StylePriority.UseBorders = false;
            lblAuffaelligkeiten.StylePriority.UsePadding = false;
            lblAuffaelligkeiten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(lblAuffaelligkeiten_BeforePrint);
            // 
            // xrLine15
            // 
            xrLine15.Dpi = 254F;
            xrLine15.LocationFloat = new DevExpress.Utils.PointFloat(874.9996F, 2288.42F);
            xrLine15.Name = "xrLine15";
            xrLine15.SizeF = new System.Drawing.SizeF(870F, 5F);
            // 
            // xrLine14
            // 
            xrLine14.Dpi = 254F;
            xrLine14.LineDirection = DevExpress.XtraReports.UI.LineDirection.Vertical;
            xrLine14.LocationFloat = new DevExpress.Utils.PointFloat(955.1458F, 2230F);
            xrLine14.Name = "xrLine14";
            xrLine14.SizeF = new System.Drawing.SizeF(13.23F, 62F);
            // 
            // cbRisikoeinschaetzung
            // 
            cbRisikoeinschaetzung.Dpi = 254F;
            cbRisikoeinschaetzung.LocationFloat = new DevExpress.Utils.PointFloat(900F, 2235F);
            cbRisikoeinschaetzung.Name = "cbRisikoeinschaetzung";
            cbRisikoeinschaetzung.SizeF = new System.Drawing.SizeF(845F, 50F);
            cbRisikoeinschaetzung.Text = "     risikobehaftet";
            // 
            // lblRisikoeinschaetzungDaten
            // 
            lblRisikoeinschaetzungDaten.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            lblRisikoeinschaetzungDaten.BorderWidth = 1F;
            lblRisikoeinschaetzungDaten.CanGrow = false;
            lblRisikoeinschaetzungDaten.Dpi = 254F;
            lblRisikoeinschaetzungDaten.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            lblRisikoeinschaetzungDaten.LocationFloat = new DevExpress.Utils.PointFloat(874.9999F, 2293.42F);
            lblRisikoeinschaetzungDaten.Multiline = true;
            lblRisikoeinschaetzungDaten.Name = "lblRisikoeinschaetzungDaten";
            lblRisikoeinschaetzungDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblRisikoeinschaetzungDaten.SizeF = new System.Drawing.SizeF(870.0002F, 116.5801F);
            lblRisikoeinschaetzungDaten.StylePriority.UseBorders = false;
            lblRisikoeinschaetzungDaten.StylePriority.UseBorderWidth = false;
            lblRisikoeinschaetzungDaten.StylePriority.UseFont = false;
            lblRisikoeinschaetzungDaten.StylePriority.UsePadding = false;
            lblRisikoeinschaetzungDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(lblRisikoeinschaetzungDaten_BeforePrint);
            // 
            // lblZukuenftigeUeberwachungArtDaten
            // 
            lblZukuenftigeUeberwachungArtDaten.Borders = DevExpress.XtraPrinting.BorderSide.Right;
            lblZukuenftigeUeberwachungArtDaten.CanGrow = false;
            lblZukuenftigeUeberwachungArtDaten.Dpi = 254F;
            lblZukuenftigeUeberwachungArtDaten.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            lblZukuenftigeUeberwachungArtDaten.LocationFloat = new DevExpress.Utils.PointFloat(120F, 2260F);
            lblZukuenftigeUeberwachungArtDaten.Name = "lblZukuenftigeUeberwachungArtDaten";
            lblZukuenftigeUeberwachungArtDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 5, 0, 0, 254F);
            lblZukuenftigeUeberwachungArtDaten.SizeF = new System.Drawing.SizeF(755F, 50F);
            lblZukuenftigeUeberwachungArtDaten.StylePriority.UseBorders = false;
            lblZukuenftigeUeberwachungArtDaten.StylePriority.UseFont = false;
            lblZukuenftigeUeberwachungArtDaten.StylePriority.UsePadding = false;
            lblZukuenftigeUeberwachungArtDaten.StylePriority.UseTextAlignment = false;
            lblZukuenftigeUeberwachungArtDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblDatumBegehungDaten
            // 
            lblDatumBegehungDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right;
            lblDatumBegehungDaten.CanGrow = false;
            lblDatumBegehungDaten.Dpi = 254F;
            lblDatumBegehungDaten.LocationFloat = new DevExpress.Utils.PointFloat(0F, 485.0001F);
            lblDatumBegehungDaten.Name = "lblDatumBegehungDaten";
            lblDatumBegehungDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblDatumBegehungDaten.Scripts.OnBeforePrint = "lblDatumBegehungDaten_BeforePrint";
            lblDatumBegehungDaten.SizeF = new System.Drawing.SizeF(875.0001F, 104.9999F);
            lblDatumBegehungDaten.StylePriority.UseBorders = false;
            lblDatumBegehungDaten.EvaluateBinding += new DevExpress.XtraReports.UI.BindingEventHandler(lblDatumBegehungDaten_EvaluateBinding);
            lblDatumBegehungDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(DatumsFeldFormatieren_BeforePrint);
            // 
            // lblDatumBegehung
            // 
            lblDatumBegehung.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right;
            lblDatumBegehung.CanGrow = false;
            lblDatumBegehung.Dpi = 254F;
            lblDatumBegehung.LocationFloat = new DevExpress.Utils.PointFloat(0F, 435.0001F);
            lblDatumBegehung.Name = "lblDatumBegehung";
            lblDatumBegehung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblDatumBegehung.SizeF = new System.Drawing.SizeF(875.0001F, 49.99994F);
            lblDatumBegehung.StylePriority.UseBorders = false;
            lblDatumBegehung.Text = "Datum der Begehung:";
            // 
            // xrLine13
            // 
            xrLine13.Dpi = 254F;
            xrLine13.LineDirection = DevExpress.XtraReports.UI.LineDirection.Vertical;
            xrLine13.LocationFloat = new DevExpress.Utils.PointFloat(955.1458F, 1590F);
            xrLine13.Name = "xrLine13";
            xrLine13.SizeF = new System.Drawing.SizeF(13.22919F, 590.0001F);
            // 
            // xrLine12
            // 
            xrLine12.Dpi = 254F;
            xrLine12.LineDirection = DevExpress.XtraReports.UI.LineDirection.Vertical;
            xrLine12.LocationFloat = new DevExpress.Utils.PointFloat(1182.688F, 140F);
            xrLine12.Name = "xrLine12";
            xrLine12.SizeF = new System.Drawing.SizeF(13.22913F, 185F);
            // 
            // xrLine8
            // 
            xrLine8.Dpi = 254F;
            xrLine8.LineDirection = DevExpress.XtraReports.UI.LineDirection.Vertical;
            xrLine8.LocationFloat = new DevExpress.Utils.PointFloat(955.1458F, 789.9998F);
            xrLine8.Name = "xrLine8";
            xrLine8.SizeF = new System.Drawing.SizeF(13.22919F, 190.0001F);
            // 
            // lblZukuenftigeUeberwachungTurnusDaten
            // 
            lblZukuenftigeUeberwachungTurnusDaten.Borders = DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Right;
            lblZukuenftigeUeberwachungTurnusDaten.CanGrow = false;
            lblZukuenftigeUeberwachungTurnusDaten.Dpi = 254F;
            lblZukuenftigeUeberwachungTurnusDaten.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            lblZukuenftigeUeberwachungTurnusDaten.LocationFloat = new DevExpress.Utils.PointFloat(120F, 2360F);
            lblZukuenftigeUeberwachungTurnusDaten.Name = "lblZukuenftigeUeberwachungTurnusDaten";
            lblZukuenftigeUeberwachungTurnusDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 5, 5, 5, 254F);
            lblZukuenftigeUeberwachungTurnusDaten.SizeF = new System.Drawing.SizeF(755F, 50F);
            lblZukuenftigeUeberwachungTurnusDaten.StylePriority.UseBorders = false;
            lblZukuenftigeUeberwachungTurnusDaten.StylePriority.UseFont = false;
            lblZukuenftigeUeberwachungTurnusDaten.StylePriority.UsePadding = false;
            lblZukuenftigeUeberwachungTurnusDaten.StylePriority.UseTextAlignment = false;
            lblZukuenftigeUeberwachungTurnusDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            lblZukuenftigeUeberwachungTurnusDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(lblZukuenftigeUeberwachungTurnus_BeforePrint);
            // 
            // lblTerminMassnahmenDaten
            // 
            lblTerminMassnahmenDaten.Borders = DevExpress.XtraPrinting.BorderSide.Right;
            lblTerminMassnahmenDaten.CanGrow = false;
            lblTerminMassnahmenDaten.Dpi = 254F;
            lblTerminMassnahmenDaten.LocationFloat = new DevExpress.Utils.PointFloat(610F, 2130F);
            lblTerminMassnahmenDaten.Name = "lblTerminMassnahmenDaten";
            lblTerminMassnahmenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblTerminMassnahmenDaten.SizeF = new System.Drawing.SizeF(265.0001F, 50F);
            lblTerminMassnahmenDaten.StylePriority.UseBorders = false;
            lblTerminMassnahmenDaten.StylePriority.UsePadding = false;
            lblTerminMassnahmenDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(DatumsFeldFormatieren_BeforePrint);
            // 
            // lblTerminMassnahmen
            // 
            lblTerminMassnahmen.Borders = DevExpress.XtraPrinting.BorderSide.Left;
            lblTerminMassnahmen.CanGrow = false;
            lblTerminMassnahmen.Dpi = 254F;
            lblTerminMassnahmen.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2130F);
            lblTerminMassnahmen.Name = "lblTerminMassnahmen";
            lblTerminMassnahmen.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblTerminMassnahmen.SizeF = new System.Drawing.SizeF(610F, 50F);
            lblTerminMassnahmen.StylePriority.UseBorders = false;
            lblTerminMassnahmen.StylePriority.UsePadding = false;
            lblTerminMassnahmen.Text = "Durchführung der dringendsten Maßnahme bis:";
            lblTerminMassnahmen.WordWrap = false;
            // 
            // lblMassnahmenDaten
            // 
            lblMassnahmenDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right;
            lblMassnahmenDaten.CanGrow = false;
            lblMassnahmenDaten.Dpi = 254F;
            lblMassnahmenDaten.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2040F);
            lblMassnahmenDaten.Name = "lblMassnahmenDaten";
            lblMassnahmenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblMassnahmenDaten.SizeF = new System.Drawing.SizeF(875.0001F, 90F);
            lblMassnahmenDaten.StylePriority.UseBorders = false;
            lblMassnahmenDaten.StylePriority.UsePadding = false;
            lblMassnahmenDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(lblMassnahmenDaten_BeforePrint);
            // 
            // lblUnterschriftRechts
            // 
            lblUnterschriftRechts.CanGrow = false;
            lblUnterschriftRechts.Dpi = 254F;
            lblUnterschriftRechts.LocationFloat = new DevExpress.Utils.PointFloat(900F, 2595F);
            lblUnterschriftRechts.Multiline = true;
            lblUnterschriftRechts.Name = "lblUnterschriftRechts";
            lblUnterschriftRechts.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            lblUnterschriftRechts.SizeF = new System.Drawing.SizeF(845F, 70F);
            lblUnterschriftRechts.StylePriority.UsePadding = false;
            lblUnterschriftRechts.Text = "Unterschrift Hausverwaltende Dienststelle/\r\nBundesanstalt für Immobilienaufgaben";
            // 
            // lblUnterschriftLinks
            // 
            lblUnterschriftLinks.CanGrow = false;
            lblUnterschriftLinks.Dpi = 254F;
            lblUnterschriftLinks.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2595F);
            lblUnterschriftLinks.Multiline = true;
            lblUnterschriftLinks.Name = "lblUnterschriftLinks";
            lblUnterschriftLinks.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            lblUnterschriftLinks.SizeF = new System.Drawing.SizeF(550F, 69.99976F);
            lblUnterschriftLinks.StylePriority.UsePadding = false;
            lblUnterschriftLinks.Text = "Unterschrift Baudurchführende Ebene\r\nSachlich richtig:";
            // 
            // xrLine7
            // 
            xrLine7.Dpi = 254F;
            xrLine7.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2580F);
            xrLine7.Name = "xrLine7";
            xrLine7.SizeF = new System.Drawing.SizeF(1745F, 5F);
            // 
            // lblKenntnisGenommen
            // 
            lblKenntnisGenommen.CanGrow = false;
            lblKenntnisGenommen.Dpi = 254F;
            lblKenntnisGenommen.LocationFloat = new DevExpress.Utils.PointFloat(899.58F, 2410F);
            lblKenntnisGenommen.Multiline = true;
            lblKenntnisGenommen.Name = "lblKenntnisGenommen";
            lblKenntnisGenommen.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblKenntnisGenommen.SizeF = new System.Drawing.SizeF(320F, 45F);
            lblKenntnisGenommen.StylePriority.UsePadding = false;
            lblKenntnisGenommen.Text = "Kenntnis genommen:\r\n";
            // 
            // lblAufgestelltDatum
            // 
            lblAufgestelltDatum.CanGrow = false;
            lblAufgestelltDatum.Dpi = 254F;
            lblAufgestelltDatum.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2410F);
            lblAufgestelltDatum.Multiline = true;
            lblAufgestelltDatum.Name = "lblAufgestelltDatum";
            lblAufgestelltDatum.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblAufgestelltDatum.SizeF = new System.Drawing.SizeF(150F, 45F);
            lblAufgestelltDatum.StylePriority.UsePadding = false;
            lblAufgestelltDatum.Text = "Aufgestellt:\r\n";
            // 
            // xrLine2
            // 
            xrLine2.Dpi = 254F;
            xrLine2.LineDirection = DevExpress.XtraReports.UI.LineDirection.Vertical;
            xrLine2.LocationFloat = new DevExpress.Utils.PointFloat(1744F, 140F);
            xrLine2.Name = "xrLine2";
            xrLine2.SizeF = new System.Drawing.SizeF(5F, 2270F);
            // 
            // lblRisikoeinschaetzung
            // 
            lblRisikoeinschaetzung.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblRisikoeinschaetzung.CanGrow = false;
            lblRisikoeinschaetzung.Dpi = 254F;
            lblRisikoeinschaetzung.LocationFloat = new DevExpress.Utils.PointFloat(875.0001F, 2180F);
            lblRisikoeinschaetzung.Name = "lblRisikoeinschaetzung";
            lblRisikoeinschaetzung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblRisikoeinschaetzung.SizeF = new System.Drawing.SizeF(870F, 50F);
            lblRisikoeinschaetzung.StylePriority.UseBorders = false;
            lblRisikoeinschaetzung.StylePriority.UsePadding = false;
            lblRisikoeinschaetzung.Text = "Ergebnis der Risikoeinschätzung:";
            // 
            // lblZukuenftigeUeberwachung
            // 
            lblZukuenftigeUeberwachung.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            lblZukuenftigeUeberwachung.CanGrow = false;
            lblZukuenftigeUeberwachung.Dpi = 254F;
            lblZukuenftigeUeberwachung.Font = new DevExpress.Drawing.DXFont("Arial", 8F, DevExpress.Drawing.DXFontStyle.Bold);
            lblZukuenftigeUeberwachung.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2180F);
            lblZukuenftigeUeberwachung.Multiline = true;
            lblZukuenftigeUeberwachung.Name = "lblZukuenftigeUeberwachung";
            lblZukuenftigeUeberwachung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblZukuenftigeUeberwachung.SizeF = new System.Drawing.SizeF(875F, 80F);
            lblZukuenftigeUeberwachung.StylePriority.UseBorders = false;
            lblZukuenftigeUeberwachung.StylePriority.UseFont = false;
            lblZukuenftigeUeberwachung.StylePriority.UsePadding = false;
            lblZukuenftigeUeberwachung.Text = "Festlegung von Art, Umfang und Turnus der zukünftigen Überwachung:";
            // 
            // cbMassnahmen_3
            // 
            cbMassnahmen_3.Dpi = 254F;
            cbMassnahmen_3.LocationFloat = new DevExpress.Utils.PointFloat(900F, 2125F);
            cbMassnahmen_3.Name = "cbMassnahmen_3";
            cbMassnahmen_3.SizeF = new System.Drawing.SizeF(844.9996F, 50F);
            cbMassnahmen_3.Text = "     Beseitigung der Mängel nach Abschnitt C Nr.5 RBBau";
            // 
            // cbMassnahmen_2
            // 
            cbMassnahmen_2.Dpi = 254F;
            cbMassnahmen_2.LocationFloat = new DevExpress.Utils.PointFloat(900F, 2061F);
            cbMassnahmen_2.Name = "cbMassnahmen_2";
            cbMassnahmen_2.SizeF = new System.Drawing.SizeF(844.9998F, 50F);
            cbMassnahmen_2.Text = "     Sofortmaßnahmen nach Abschnitt C Nr.6 RBBau";
            // 
            // cbMassnahmen_1
            // 
            cbMassnahmen_1.Dpi = 254F;
            cbMassnahmen_1.LocationFloat = new DevExpress.Utils.PointFloat(900F, 1998F);
            cbMassnahmen_1.Name = "cbMassnahmen_1";
            cbMassnahmen_1.SizeF = new System.Drawing.SizeF(844.9998F, 50F);
            cbMassnahmen_1.Text = "     Sicherung der Gefahrenstelle";
            // 
            // xrLine17
            // 
            xrLine17.Dpi = 254F;
            xrLine17.LocationFloat = new DevExpress.Utils.PointFloat(875F, 2053F);
            xrLine17.Name = "xrLine17";
            xrLine17.SizeF = new System.Drawing.SizeF(870F, 5F);
            // 
            // xrLine16
            // 
            xrLine16.Dpi = 254F;
            xrLine16.LocationFloat = new DevExpress.Utils.PointFloat(875F, 2116F);
            xrLine16.Name = "xrLine16";
            xrLine16.SizeF = new System.Drawing.SizeF(870F, 5F);
            // 
            // lblMassnahmen
            // 
            lblMassnahmen.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            lblMassnahmen.CanGrow = false;
            lblMassnahmen.Dpi = 254F;
            lblMassnahmen.Font = new DevExpress.Drawing.DXFont("Arial", 8F, DevExpress.Drawing.DXFontStyle.Bold);
            lblMassnahmen.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1990F);
            lblMassnahmen.Name = "lblMassnahmen";
            lblMassnahmen.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblMassnahmen.SizeF = new System.Drawing.SizeF(875.0001F, 50F);
            lblMassnahmen.StylePriority.UseBorders = false;
            lblMassnahmen.StylePriority.UseFont = false;
            lblMassnahmen.StylePriority.UsePadding = false;
            lblMassnahmen.Text = "Festlegung weiterer Maßnahmen:";
            // 
            // lblCbUntersuchung_3
            // 
            lblCbUntersuchung_3.CanGrow = false;
            lblCbUntersuchung_3.Dpi = 254F;
            lblCbUntersuchung_3.LocationFloat = new DevExpress.Utils.PointFloat(983.5001F, 1880F);
            lblCbUntersuchung_3.Name = "lblCbUntersuchung_3";
            lblCbUntersuchung_3.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblCbUntersuchung_3.SizeF = new System.Drawing.SizeF(761.4997F, 99.99988F);
            lblCbUntersuchung_3.StylePriority.UsePadding = false;
            // 
            // lblCbUntersuchung_2
            // 
            lblCbUntersuchung_2.CanGrow = false;
            lblCbUntersuchung_2.Dpi = 254F;
            lblCbUntersuchung_2.LocationFloat = new DevExpress.Utils.PointFloat(983.5001F, 1765F);
            lblCbUntersuchung_2.Name = "lblCbUntersuchung_2";
            lblCbUntersuchung_2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblCbUntersuchung_2.SizeF = new System.Drawing.SizeF(761.4998F, 50F);
            lblCbUntersuchung_2.StylePriority.UsePadding = false;
            lblCbUntersuchung_2.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(DatumsFeldFormatieren_BeforePrint);
            // 
            // lblCbUntersuchung_1
            // 
            lblCbUntersuchung_1.CanGrow = false;
            lblCbUntersuchung_1.Dpi = 254F;
            lblCbUntersuchung_1.LocationFloat = new DevExpress.Utils.PointFloat(983.5001F, 1645F);
            lblCbUntersuchung_1.Name = "lblCbUntersuchung_1";
            lblCbUntersuchung_1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblCbUntersuchung_1.SizeF = new System.Drawing.SizeF(760F, 50F);
            lblCbUntersuchung_1.StylePriority.UsePadding = false;
            lblCbUntersuchung_1.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(DatumsFeldFormatieren_BeforePrint);
            // 
            // cbUntersuchung_3
            // 
            cbUntersuchung_3.Dpi = 254F;
            cbUntersuchung_3.LocationFloat = new DevExpress.Utils.PointFloat(900F, 1827F);
            cbUntersuchung_3.Name = "cbUntersuchung_3";
            cbUntersuchung_3.SizeF = new System.Drawing.SizeF(844.9999F, 50F);
            cbUntersuchung_3.Text = "     Einschaltung eines Sachverständigen für:";
            // 
            // cbUntersuchung_2
            // 
            cbUntersuchung_2.Dpi = 254F;
            cbUntersuchung_2.LocationFloat = new DevExpress.Utils.PointFloat(900F, 1708F);
            cbUntersuchung_2.Name = "cbUntersuchung_2";
            cbUntersuchung_2.SizeF = new System.Drawing.SizeF(844.9999F, 50.00012F);
            cbUntersuchung_2.Text = "     weitergehende Untersuchungen gem. 5.3 am/bis zum:";
            // 
            // cbUntersuchung_1
            // 
            cbUntersuchung_1.Dpi = 254F;
            cbUntersuchung_1.LocationFloat = new DevExpress.Utils.PointFloat(900F, 1593F);
            cbUntersuchung_1.Name = "cbUntersuchung_1";
            cbUntersuchung_1.SizeF = new System.Drawing.SizeF(845.0001F, 50F);
            cbUntersuchung_1.Text = "     handnahe Untersuchung gem. 5.2 am/bis zum:";
            // 
            // xrLine11
            // 
            xrLine11.Dpi = 254F;
            xrLine11.LocationFloat = new DevExpress.Utils.PointFloat(875F, 1989F);
            xrLine11.Name = "xrLine11";
            xrLine11.SizeF = new System.Drawing.SizeF(870F, 5F);
            // 
            // xrLine10
            // 
            xrLine10.Dpi = 254F;
            xrLine10.LocationFloat = new DevExpress.Utils.PointFloat(875F, 1820F);
            xrLine10.Name = "xrLine10";
            xrLine10.SizeF = new System.Drawing.SizeF(870F, 5F);
            // 
            // xrLine9
            // 
            xrLine9.Dpi = 254F;
            xrLine9.LocationFloat = new DevExpress.Utils.PointFloat(875F, 1700F);
            xrLine9.Name = "xrLine9";
            xrLine9.SizeF = new System.Drawing.SizeF(870F, 5F);
            // 
            // lblWeitereUntersuchungen
            // 
            lblWeitereUntersuchungen.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right;
            lblWeitereUntersuchungen.CanGrow = false;
            lblWeitereUntersuchungen.Dpi = 254F;
            lblWeitereUntersuchungen.Font = new DevExpress.Drawing.DXFont("Arial", 8F, DevExpress.Drawing.DXFontStyle.Bold);
            lblWeitereUntersuchungen.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1590F);
            lblWeitereUntersuchungen.Multiline = true;
            lblWeitereUntersuchungen.Name = "lblWeitereUntersuchungen";
            lblWeitereUntersuchungen.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblWeitereUntersuchungen.SizeF = new System.Drawing.SizeF(875.0001F, 105F);
            lblWeitereUntersuchungen.StylePriority.UseBorders = false;
            lblWeitereUntersuchungen.StylePriority.UseFont = false;
            lblWeitereUntersuchungen.StylePriority.UsePadding = false;
            lblWeitereUntersuchungen.Text = "Festlegung weiterer Untersuchungen\r\nzur Klärung der Gefährdung:";
            // 
            // lblKostenDaten
            // 
            lblKostenDaten.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            lblKostenDaten.CanGrow = false;
            lblKostenDaten.Dpi = 254F;
            lblKostenDaten.LocationFloat = new DevExpress.Utils.PointFloat(350F, 1530F);
            lblKostenDaten.Name = "lblKostenDaten";
            lblKostenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblKostenDaten.SizeF = new System.Drawing.SizeF(1395F, 60F);
            lblKostenDaten.StylePriority.UseBorders = false;
            lblKostenDaten.StylePriority.UsePadding = false;
            lblKostenDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(WaehrungsFeldFormatieren_BeforePrint);
            // 
            // lblKosten
            // 
            lblKosten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblKosten.CanGrow = false;
            lblKosten.Dpi = 254F;
            lblKosten.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1530F);
            lblKosten.Name = "lblKosten";
            lblKosten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblKosten.SizeF = new System.Drawing.SizeF(350F, 60F);
            lblKosten.StylePriority.UseBorders = false;
            lblKosten.StylePriority.UsePadding = false;
            lblKosten.Text = "Bruttokosten abgeschätzt:";
            // 
            // lblBefundDaten
            // 
            lblBefundDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left;
            lblBefundDaten.CanGrow = false;
            lblBefundDaten.Dpi = 254F;
            lblBefundDaten.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            lblBefundDaten.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1030F);
            lblBefundDaten.Multiline = true;
            lblBefundDaten.Name = "lblBefundDaten";
            lblBefundDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblBefundDaten.SizeF = new System.Drawing.SizeF(1745F, 439.9999F);
            lblBefundDaten.StylePriority.UseBorders = false;
            lblBefundDaten.StylePriority.UseFont = false;
            lblBefundDaten.StylePriority.UsePadding = false;
            lblBefundDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(lblBefundDaten_BeforePrint);
            // 
            // lblBefund
            // 
            lblBefund.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            lblBefund.CanGrow = false;
            lblBefund.Dpi = 254F;
            lblBefund.LocationFloat = new DevExpress.Utils.PointFloat(0F, 979.9999F);
            lblBefund.Name = "lblBefund";
            lblBefund.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblBefund.SizeF = new System.Drawing.SizeF(1745F, 50.00006F);
            lblBefund.StylePriority.UseBorders = false;
            lblBefund.StylePriority.UsePadding = false;
            lblBefund.Text = "Befund (ggf. auf Rückseite oder Anlage):";
            // 
            // cbGefaehrdung_3
            // 
            cbGefaehrdung_3.Dpi = 254F;
            cbGefaehrdung_3.LocationFloat = new DevExpress.Utils.PointFloat(900F, 925F);
            cbGefaehrdung_3.Name = "cbGefaehrdung_3";
            cbGefaehrdung_3.SizeF = new System.Drawing.SizeF(770.9998F, 50.00006F);
            cbGefaehrdung_3.Text = "     Gefährdung festgestellt";
            // 
            // cbGefaehrdung_2
            // 
            cbGefaehrdung_2.Dpi = 254F;
            cbGefaehrdung_2.LocationFloat = new DevExpress.Utils.PointFloat(900F, 862F);
            cbGefaehrdung_2.Name = "cbGefaehrdung_2";
            cbGefaehrdung_2.SizeF = new System.Drawing.SizeF(770.9999F, 50F);
            cbGefaehrdung_2.Text = "     Gefährdung nicht auszuschließen";
            // 
            // cbGefaehrdung_1
            // 
            cbGefaehrdung_1.Dpi = 254F;
            cbGefaehrdung_1.LocationFloat = new DevExpress.Utils.PointFloat(900F, 798F);
            cbGefaehrdung_1.Name = "cbGefaehrdung_1";
            cbGefaehrdung_1.SizeF = new System.Drawing.SizeF(770.9998F, 50F);
            cbGefaehrdung_1.Text = "     Keine Gefährdung festgestellt";
            // 
            // xrLine6
            // 
            xrLine6.Dpi = 254F;
            xrLine6.LocationFloat = new DevExpress.Utils.PointFloat(875.0001F, 917F);
            xrLine6.Name = "xrLine6";
            xrLine6.SizeF = new System.Drawing.SizeF(870F, 5F);
            // 
            // xrLine5
            // 
            xrLine5.Dpi = 254F;
            xrLine5.LocationFloat = new DevExpress.Utils.PointFloat(875.0001F, 853F);
            xrLine5.Name = "xrLine5";
            xrLine5.SizeF = new System.Drawing.SizeF(870F, 5F);
            // 
            // lblGefaehrdung
            // 
            lblGefaehrdung.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right;
            lblGefaehrdung.CanGrow = false;
            lblGefaehrdung.Dpi = 254F;
            lblGefaehrdung.LocationFloat = new DevExpress.Utils.PointFloat(0F, 790F);
            lblGefaehrdung.Name = "lblGefaehrdung";
            lblGefaehrdung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblGefaehrdung.SizeF = new System.Drawing.SizeF(875.0001F, 189.9999F);
            lblGefaehrdung.StylePriority.UseBorders = false;
            lblGefaehrdung.StylePriority.UsePadding = false;
            lblGefaehrdung.Text = "Gefährdung:";
            // 
            // lblErgebnisDaten
            // 
            lblErgebnisDaten.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            lblErgebnisDaten.CanGrow = false;
            lblErgebnisDaten.Dpi = 254F;
            lblErgebnisDaten.LocationFloat = new DevExpress.Utils.PointFloat(170F, 730F);
            lblErgebnisDaten.Name = "lblErgebnisDaten";
            lblErgebnisDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblErgebnisDaten.SizeF = new System.Drawing.SizeF(1575F, 59.99982F);
            lblErgebnisDaten.StylePriority.UseBorders = false;
            lblErgebnisDaten.StylePriority.UsePadding = false;
            // 
            // lblErgebnis
            // 
            lblErgebnis.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblErgebnis.CanGrow = false;
            lblErgebnis.Dpi = 254F;
            lblErgebnis.Font = new DevExpress.Drawing.DXFont("Arial", 8F, DevExpress.Drawing.DXFontStyle.Bold);
            lblErgebnis.LocationFloat = new DevExpress.Utils.PointFloat(0F, 730F);
            lblErgebnis.Multiline = true;
            lblErgebnis.Name = "lblErgebnis";
            lblErgebnis.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblErgebnis.SizeF = new System.Drawing.SizeF(170F, 60F);
            lblErgebnis.StylePriority.UseBorders = false;
            lblErgebnis.StylePriority.UseFont = false;
            lblErgebnis.StylePriority.UsePadding = false;
            lblErgebnis.Text = "Ergebnis:";
            // 
            // lblBeteiligteDaten
            // 
            lblBeteiligteDaten.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            lblBeteiligteDaten.CanGrow = false;
            lblBeteiligteDaten.Dpi = 254F;
            lblBeteiligteDaten.LocationFloat = new DevExpress.Utils.PointFloat(875.0002F, 640F);
            lblBeteiligteDaten.Name = "lblBeteiligteDaten";
            lblBeteiligteDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblBeteiligteDaten.SizeF = new System.Drawing.SizeF(869.9999F, 89.99988F);
            lblBeteiligteDaten.StylePriority.UseBorders = false;
            lblBeteiligteDaten.StylePriority.UsePadding = false;
            // 
            // lblBeteiligte
            // 
            lblBeteiligte.Borders = DevExpress.XtraPrinting.BorderSide.Top;
            lblBeteiligte.CanGrow = false;
            lblBeteiligte.Dpi = 254F;
            lblBeteiligte.LocationFloat = new DevExpress.Utils.PointFloat(875.0001F, 590F);
            lblBeteiligte.Name = "lblBeteiligte";
            lblBeteiligte.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblBeteiligte.SizeF = new System.Drawing.SizeF(870.0001F, 50F);
            lblBeteiligte.StylePriority.UseBorders = false;
            lblBeteiligte.StylePriority.UsePadding = false;
            lblBeteiligte.Text = "Beteiligte:";
            // 
            // lblBearbeiterDaten
            // 
            lblBearbeiterDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblBearbeiterDaten.CanGrow = false;
            lblBearbeiterDaten.Dpi = 254F;
            lblBearbeiterDaten.LocationFloat = new DevExpress.Utils.PointFloat(0F, 640F);
            lblBearbeiterDaten.Name = "lblBearbeiterDaten";
            lblBearbeiterDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblBearbeiterDaten.SizeF = new System.Drawing.SizeF(875.0001F, 90F);
            lblBearbeiterDaten.StylePriority.UseBorders = false;
            lblBearbeiterDaten.StylePriority.UsePadding = false;
            // 
            // lblBearbeiter
            // 
            lblBearbeiter.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            lblBearbeiter.CanGrow = false;
            lblBearbeiter.Dpi = 254F;
            lblBearbeiter.LocationFloat = new DevExpress.Utils.PointFloat(0F, 590F);
            lblBearbeiter.Name = "lblBearbeiter";
            lblBearbeiter.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblBearbeiter.SizeF = new System.Drawing.SizeF(875.0001F, 50F);
            lblBearbeiter.StylePriority.UseBorders = false;
            lblBearbeiter.StylePriority.UsePadding = false;
            lblBearbeiter.Text = "Bearbeiter/Prüfer:";
            // 
            // lblLiegenschaftDaten
            // 
            lblLiegenschaftDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right;
            lblLiegenschaftDaten.CanGrow = false;
            lblLiegenschaftDaten.Dpi = 254F;
            lblLiegenschaftDaten.LocationFloat = new DevExpress.Utils.PointFloat(0F, 190F);
            lblLiegenschaftDaten.Multiline = true;
            lblLiegenschaftDaten.Name = "lblLiegenschaftDaten";
            lblLiegenschaftDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblLiegenschaftDaten.SizeF = new System.Drawing.SizeF(875.0001F, 245F);
            lblLiegenschaftDaten.StylePriority.UseBorders = false;
            lblLiegenschaftDaten.StylePriority.UsePadding = false;
            lblLiegenschaftDaten.EvaluateBinding += new DevExpress.XtraReports.UI.BindingEventHandler(lblLiegenschaftDaten_EvaluateBinding);
            // 
            // lblUnterlagenDaten
            // 
            lblUnterlagenDaten.Borders = DevExpress.XtraPrinting.BorderSide.None;
            lblUnterlagenDaten.CanGrow = false;
            lblUnterlagenDaten.Dpi = 254F;
            lblUnterlagenDaten.LocationFloat = new DevExpress.Utils.PointFloat(875.0002F, 484.9999F);
            lblUnterlagenDaten.Name = "lblUnterlagenDaten";
            lblUnterlagenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblUnterlagenDaten.SizeF = new System.Drawing.SizeF(869.9999F, 105.0001F);
            lblUnterlagenDaten.StylePriority.UseBorders = false;
            lblUnterlagenDaten.StylePriority.UsePadding = false;
            // 
            // lblUnterlagen
            // 
            lblUnterlagen.Borders = DevExpress.XtraPrinting.BorderSide.None;
            lblUnterlagen.CanGrow = false;
            lblUnterlagen.Dpi = 254F;
            lblUnterlagen.LocationFloat = new DevExpress.Utils.PointFloat(875.0002F, 435F);
            lblUnterlagen.Name = "lblUnterlagen";
            lblUnterlagen.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblUnterlagen.SizeF = new System.Drawing.SizeF(869.9999F, 50.00003F);
            lblUnterlagen.StylePriority.UseBorders = false;
            lblUnterlagen.StylePriority.UsePadding = false;
            lblUnterlagen.Text = "bereitgestellte Unterlagen:";
            // 
            // xrLine1
            // 
            xrLine1.Dpi = 254F;
            xrLine1.LocationFloat = new DevExpress.Utils.PointFloat(1105F, 139F);
            xrLine1.Name = "xrLine1";
            xrLine1.SizeF = new System.Drawing.SizeF(640F, 5F);
            // 
            // lblUeberwachungVorausDaten
            // 
            lblUeberwachungVorausDaten.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblUeberwachungVorausDaten.CanGrow = false;
            lblUeberwachungVorausDaten.Dpi = 254F;
            lblUeberwachungVorausDaten.LocationFloat = new DevExpress.Utils.PointFloat(1131.458F, 325F);
            lblUeberwachungVorausDaten.Name = "lblUeberwachungVorausDaten";
            lblUeberwachungVorausDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblUeberwachungVorausDaten.SizeF = new System.Drawing.SizeF(613.5422F, 110F);
            lblUeberwachungVorausDaten.StylePriority.UseBorders = false;
            lblUeberwachungVorausDaten.StylePriority.UsePadding = false;
            lblUeberwachungVorausDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(DatumsFeldFormatieren_BeforePrint);
            // 
            // lblUeberwachungVoraus
            // 
            lblUeberwachungVoraus.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblUeberwachungVoraus.CanGrow = false;
            lblUeberwachungVoraus.Dpi = 254F;
            lblUeberwachungVoraus.LocationFloat = new DevExpress.Utils.PointFloat(875.0001F, 325F);
            lblUeberwachungVoraus.Multiline = true;
            lblUeberwachungVoraus.Name = "lblUeberwachungVoraus";
            lblUeberwachungVoraus.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblUeberwachungVoraus.SizeF = new System.Drawing.SizeF(256.4579F, 110F);
            lblUeberwachungVoraus.StylePriority.UseBorders = false;
            lblUeberwachungVoraus.StylePriority.UsePadding = false;
            lblUeberwachungVoraus.Text = "vorausgegangene\r\nÜberwachung:";
            // 
            // rtInspektionsart
            // 
            rtInspektionsart.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            rtInspektionsart.BorderWidth = 1F;
            rtInspektionsart.CanGrow = false;
            rtInspektionsart.Dpi = 254F;
            rtInspektionsart.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            rtInspektionsart.LocationFloat = new DevExpress.Utils.PointFloat(875F, 140F);
            rtInspektionsart.Name = "rtInspektionsart";
            rtInspektionsart.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            rtInspektionsart.SerializableRtfString = resources.GetString("rtInspektionsart.SerializableRtfString");
            rtInspektionsart.SizeF = new System.Drawing.SizeF(230F, 185F);
            rtInspektionsart.StylePriority.UseBorders = false;
            rtInspektionsart.StylePriority.UseBorderWidth = false;
            rtInspektionsart.StylePriority.UseFont = false;
            rtInspektionsart.StylePriority.UsePadding = false;
            // 
            // lblLiegenschaft
            // 
            lblLiegenschaft.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            lblLiegenschaft.CanGrow = false;
            lblLiegenschaft.Dpi = 254F;
            lblLiegenschaft.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            lblLiegenschaft.LocationFloat = new DevExpress.Utils.PointFloat(0F, 140F);
            lblLiegenschaft.Name = "lblLiegenschaft";
            lblLiegenschaft.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            lblLiegenschaft.SizeF = new System.Drawing.SizeF(875.0001F, 49.99997F);
            lblLiegenschaft.StylePriority.UseBorders = false;
            lblLiegenschaft.StylePriority.UseFont = false;
            lblLiegenschaft.StylePriority.UsePadding = false;
            lblLiegenschaft.Text = "Liegenschaft/Bauwerk:";
            // 
            // cbInspektionsart_3
            // 
            cbInspektionsart_3.Borders = DevExpress.XtraPrinting.BorderSide.None;
            cbInspektionsart_3.Dpi = 254F;
            cbInspektionsart_3.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            cbInspektionsart_3.LocationFloat = new DevExpress.Utils.PointFloat(1130F, 271.71F);
            cbInspektionsart_3.Name = "cbInspektionsart_3";
            cbInspektionsart_3.SizeF = new System.Drawing.SizeF(613.5F, 50F);
            cbInspektionsart_3.StylePriority.UseBorders = false;
            cbInspektionsart_3.StylePriority.UseFont = false;
            cbInspektionsart_3.Text = "    weitergehende Untersuchung (5.3 RÜV) **";
            cbInspektionsart_3.EvaluateBinding += new DevExpress.XtraReports.UI.BindingEventHandler(cbInspektionsart_3_EvaluateBinding);
            // 
            // cbInspektionsart_2
            // 
            cbInspektionsart_2.Borders = DevExpress.XtraPrinting.BorderSide.None;
            cbInspektionsart_2.Dpi = 254F;
            cbInspektionsart_2.LocationFloat = new DevExpress.Utils.PointFloat(1130F, 210F);
            cbInspektionsart_2.Name = "cbInspektionsart_2";
            cbInspektionsart_2.SizeF = new System.Drawing.SizeF(613.5F, 50.00002F);
            cbInspektionsart_2.StylePriority.UseBorders = false;
            cbInspektionsart_2.Text = "    handnahe Untersuchung (5.2 RÜV) **";
            cbInspektionsart_2.EvaluateBinding += new DevExpress.XtraReports.UI.BindingEventHandler(cbInspektionsart_2_EvaluateBinding);
            // 
            // xrLine3
            // 
            xrLine3.Dpi = 254F;
            xrLine3.LocationFloat = new DevExpress.Utils.PointFloat(1105F, 202F);
            xrLine3.Name = "xrLine3";
            xrLine3.SizeF = new System.Drawing.SizeF(640F, 5F);
            // 
            // cbInspektionsart_1
            // 
            cbInspektionsart_1.Borders = DevExpress.XtraPrinting.BorderSide.None;
            cbInspektionsart_1.Dpi = 254F;
            cbInspektionsart_1.LocationFloat = new DevExpress.Utils.PointFloat(1130F, 148F);
            cbInspektionsart_1.Name = "cbInspektionsart_1";
            cbInspektionsart_1.Scripts.OnPrintOnPage = "cbBegehung5_1_PrintOnPage";
            cbInspektionsart_1.SizeF = new System.Drawing.SizeF(613.5001F, 49.99997F);
            cbInspektionsart_1.StylePriority.UseBorders = false;
            cbInspektionsart_1.Text = "    Begehung (5.1 RÜV)";
            cbInspektionsart_1.EvaluateBinding += new DevExpress.XtraReports.UI.BindingEventHandler(cbInspektionsart_1_EvaluateBinding);
            // 
            // xrLine4
            // 
            xrLine4.Dpi = 254F;
            xrLine4.LocationFloat = new DevExpress.Utils.PointFloat(1105F, 263F);
            xrLine4.Name = "xrLine4";
            xrLine4.SizeF = new System.Drawing.SizeF(640F, 5F);
            // 
            // lblHeaderLinks
            // 
            lblHeaderLinks.CanGrow = false;
            lblHeaderLinks.Dpi = 254F;
            lblHeaderLinks.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblHeaderLinks.LocationFloat = new DevExpress.Utils.PointFloat(0F, 5F);
            lblHeaderLinks.Name = "lblHeaderLinks";
            lblHeaderLinks.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblHeaderLinks.SizeF = new System.Drawing.SizeF(600.0001F, 58.42001F);
            lblHeaderLinks.StylePriority.UseFont = false;
            lblHeaderLinks.Text = "Anlage 1 - Überwachungsliste";
            // 
            // lblHeaderRechts
            // 
            lblHeaderRechts.CanGrow = false;
            lblHeaderRechts.Dpi = 254F;
            lblHeaderRechts.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblHeaderRechts.LocationFloat = new DevExpress.Utils.PointFloat(1643.5F, 5.000018F);
            lblHeaderRechts.Name = "lblHeaderRechts";
            lblHeaderRechts.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblHeaderRechts.SizeF = new System.Drawing.SizeF(100F, 58.42001F);
            lblHeaderRechts.StylePriority.UseFont = false;
            lblHeaderRechts.StylePriority.UseTextAlignment = false;
            lblHeaderRechts.Text = "RÜV";
            lblHeaderRechts.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            // 
            // lblAnmerkung
            // 
            lblAnmerkung.CanGrow = false;
            lblAnmerkung.Dpi = 254F;
            lblAnmerkung.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            lblAnmerkung.LocationFloat = new DevExpress.Utils.PointFloat(900F, 2665F);
            lblAnmerkung.Multiline = true;
            lblAnmerkung.Name = "lblAnmerkung";
            lblAnmerkung.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblAnmerkung.SizeF = new System.Drawing.SizeF(845F, 50F);
            lblAnmerkung.StylePriority.UseFont = false;
            lblAnmerkung.StylePriority.UseTextAlignment = false;
            lblAnmerkung.Text = "** nach Vorlage des Planungsauftrages";
            lblAnmerkung.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            // 
            // xrPageInfo2
            // 
            xrPageInfo2.Dpi = 254F;
            xrPageInfo2.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            xrPageInfo2.ForeColor = System.Drawing.SystemColors.ControlText;
            xrPageInfo2.LocationFloat = new DevExpress.Utils.PointFloat(150F, 2410F);
            xrPageInfo2.Name = "xrPageInfo2";
            xrPageInfo2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
            xrPageInfo2.PageInfo = DevExpress.XtraPrinting.PageInfo.DateTime;
            xrPageInfo2.SizeF = new System.Drawing.SizeF(500F, 45F);
            xrPageInfo2.StylePriority.UseFont = false;
            xrPageInfo2.StylePriority.UseForeColor = false;
            xrPageInfo2.StylePriority.UsePadding = false;
            xrPageInfo2.StylePriority.UseTextAlignment = false;
            xrPageInfo2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            xrPageInfo2.TextFormatString = "{0:d. MMMM yyyy   HH:mm}";
            // 
            // lblWeitereUntersuchungenDaten
            // 
            lblWeitereUntersuchungenDaten.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right;
            lblWeitereUntersuchungenDaten.CanGrow = false;
            lblWeitereUntersuchungenDaten.Dpi = 254F;
            lblWeitereUntersuchungenDaten.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1695F);
            lblWeitereUntersuchungenDaten.Name = "lblWeitereUntersuchungenDaten";
            lblWeitereUntersuchungenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblWeitereUntersuchungenDaten.SizeF = new System.Drawing.SizeF(875.0001F, 294F);
            lblWeitereUntersuchungenDaten.StylePriority.UseBorders = false;
            lblWeitereUntersuchungenDaten.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(lblWeitereUntersuchungenDaten_BeforePrint);
            // 
            // TopMargin
            // 
            TopMargin.Dpi = 254F;
            TopMargin.HeightF = 71F;
            TopMargin.Name = "TopMargin";
            TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // BottomMargin
            // 
            BottomMargin.Dpi = 254F;
            BottomMargin.HeightF = 99F;
            BottomMargin.Name = "BottomMargin";
            BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // PageFooter
            // 
            PageFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrPageInfo1 });
            PageFooter.Dpi = 254F;
            PageFooter.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            PageFooter.HeightF = 75F;
            PageFooter.Name = "PageFooter";
            PageFooter.StylePriority.UseFont = false;
            // 
            // xrPageInfo1
            // 
            xrPageInfo1.Dpi = 254F;
            xrPageInfo1.LocationFloat = new DevExpress.Utils.PointFloat(675F, 0F);
            xrPageInfo1.Name = "xrPageInfo1";
            xrPageInfo1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrPageInfo1.SizeF = new System.Drawing.SizeF(250F, 50F);
            xrPageInfo1.StylePriority.UseTextAlignment = false;
            xrPageInfo1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            xrPageInfo1.TextFormatString = "Seite 1 von 2";
            // 
            // RUEV_Deckblatt
            // 
            Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { Detail, TopMargin, BottomMargin, PageFooter });
            Dpi = 254F;
            ExportOptions.Pdf.DocumentOptions.Application = "RÜV digitale Sachdatenverwaltung";
            ExportOptions.Pdf.DocumentOptions.Author = "Erika Muster";
            ExportOptions.Pdf.DocumentOptions.Keywords = "RÜV";
            ExportOptions.PrintPreview.DefaultFileName = "RÜV-Überwachungsliste";
            Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            Margins = new DevExpress.Drawing.DXMargins(249F, 99F, 71F, 99F);
            PageHeight = 2970;
            PageWidth = 2100;
            PaperKind = System.Drawing.Printing.PaperKind.A4;
            ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            RequestParameters = false;
            SnapGridSize = 25F;
            Version = "19.1";
            Watermark.Font = new DevExpress.Drawing.DXFont("Verdana", 72F);
            Watermark.ForeColor = System.Drawing.Color.Black;
            Watermark.TextTransparency = 200;
            BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(RUEV_Deckblatt_BeforePrint);
            AfterPrint += new System.EventHandler(RUEV_Deckblatt_AfterPrint_Standard);
            ((System.ComponentModel.ISupportInitialize)rtInspektionsart).EndInit();
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
        }

        #endregion
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.XRLabel lblHeaderLinks;
        private DevExpress.XtraReports.UI.XRLabel lblHeaderRechts;
        private DevExpress.XtraReports.UI.XRLabel lblLiegenschaft;
        private DevExpress.XtraReports.UI.XRRichText rtInspektionsart;
        private DevExpress.XtraReports.UI.XRLabel lblUeberwachungVoraus;
        private DevExpress.XtraReports.UI.XRLabel lblUeberwachungVorausDaten;
        private DevExpress.XtraReports.UI.XRCheckBox cbInspektionsart_3;
        private DevExpress.XtraReports.UI.XRCheckBox cbInspektionsart_2;
        private DevExpress.XtraReports.UI.XRLine xrLine3;
        private DevExpress.XtraReports.UI.XRCheckBox cbInspektionsart_1;
        private DevExpress.XtraReports.UI.XRLine xrLine4;
        private DevExpress.XtraReports.UI.XRLine xrLine1;
        private DevExpress.XtraReports.UI.XRLabel lblUnterlagenDaten;
        private DevExpress.XtraReports.UI.XRLabel lblUnterlagen;
        private DevExpress.XtraReports.UI.XRLabel lblLiegenschaftDaten;
        private DevExpress.XtraReports.UI.XRLabel lblBeteiligteDaten;
        private DevExpress.XtraReports.UI.XRLabel lblBeteiligte;
        private DevExpress.XtraReports.UI.XRLabel lblBearbeiterDaten;
        private DevExpress.XtraReports.UI.XRLabel lblBearbeiter;
        private DevExpress.XtraReports.UI.XRLabel lblErgebnisDaten;
        private DevExpress.XtraReports.UI.XRLabel lblErgebnis;
        private DevExpress.XtraReports.UI.XRLabel lblGefaehrdung;
        private DevExpress.XtraReports.UI.XRLine xrLine6;
        private DevExpress.XtraReports.UI.XRLine xrLine5;
        private DevExpress.XtraReports.UI.XRCheckBox cbGefaehrdung_3;
        private DevExpress.XtraReports.UI.XRCheckBox cbGefaehrdung_2;
        private DevExpress.XtraReports.UI.XRCheckBox cbGefaehrdung_1;
        private DevExpress.XtraReports.UI.XRLabel lblBefund;
        private DevExpress.XtraReports.UI.XRLabel lblBefundDaten;
        private DevExpress.XtraReports.UI.XRLabel lblWeitereUntersuchungen;
        private DevExpress.XtraReports.UI.XRLabel lblKostenDaten;
        private DevExpress.XtraReports.UI.XRLabel lblKosten;
        private DevExpress.XtraReports.UI.XRLine xrLine9;
        private DevExpress.XtraReports.UI.XRCheckBox cbUntersuchung_1;
        private DevExpress.XtraReports.UI.XRLine xrLine11;
        private DevExpress.XtraReports.UI.XRLine xrLine10;
        private DevExpress.XtraReports.UI.XRCheckBox cbUntersuchung_3;
        private DevExpress.XtraReports.UI.XRCheckBox cbUntersuchung_2;
        private DevExpress.XtraReports.UI.XRLabel lblCbUntersuchung_1;
        private DevExpress.XtraReports.UI.XRLabel lblCbUntersuchung_2;
        private DevExpress.XtraReports.UI.XRLabel lblMassnahmen;
        private DevExpress.XtraReports.UI.XRLabel lblCbUntersuchung_3;
        private DevExpress.XtraReports.UI.XRLine xrLine17;
        private DevExpress.XtraReports.UI.XRLine xrLine16;
        private DevExpress.XtraReports.UI.XRCheckBox cbMassnahmen_1;
        private DevExpress.XtraReports.UI.XRCheckBox cbMassnahmen_3;
        private DevExpress.XtraReports.UI.XRCheckBox cbMassnahmen_2;
        private DevExpress.XtraReports.UI.XRLabel lblZukuenftigeUeberwachung;
        private DevExpress.XtraReports.UI.XRLabel lblRisikoeinschaetzung;
        private DevExpress.XtraReports.UI.XRLine xrLine2;
        private DevExpress.XtraReports.UI.XRLabel lblAufgestelltDatum;
        private DevExpress.XtraReports.UI.XRLabel lblUnterschriftLinks;
        private DevExpress.XtraReports.UI.XRLine xrLine7;
        private DevExpress.XtraReports.UI.XRLabel lblKenntnisGenommen;
        private DevExpress.XtraReports.UI.XRLabel lblUnterschriftRechts;
        private DevExpress.XtraReports.UI.XRLabel lblMassnahmenDaten;
        private DevExpress.XtraReports.UI.XRLabel lblTerminMassnahmenDaten;
        private DevExpress.XtraReports.UI.XRLabel lblTerminMassnahmen;
        private DevExpress.XtraReports.UI.XRLine xrLine12;
        private DevExpress.XtraReports.UI.XRLine xrLine8;
        private DevExpress.XtraReports.UI.XRLine xrLine13;
        private DevExpress.XtraReports.UI.XRLabel lblAnmerkung;
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
        private DevExpress.XtraReports.UI.XRPageInfo xrPageInfo1;
        private DevExpress.XtraReports.UI.XRLabel lblDatumBegehung;
        private DevExpress.XtraReports.UI.XRLabel lblDatumBegehungDaten;
        private DevExpress.XtraReports.UI.XRLabel lblZukuenftigeUeberwachungArtDaten;
        private DevExpress.XtraReports.UI.XRLabel lblRisikoeinschaetzungDaten;
        private DevExpress.XtraReports.UI.XRCheckBox cbRisikoeinschaetzung;
        private DevExpress.XtraReports.UI.XRLine xrLine14;
        private DevExpress.XtraReports.UI.XRLine xrLine15;
        private DevExpress.XtraReports.UI.XRLabel lblWeitereUntersuchungenDaten;
        private DevExpress.XtraReports.UI.XRLabel lblAuffaelligkeiten;
        private DevExpress.XtraReports.UI.XRPageInfo xrPageInfo2;
        private DevExpress.XtraReports.UI.XRLabel lblZukuenftigeUeberwachungTurnusDaten;
        private DevExpress.XtraReports.UI.XRLabel lblZukuenftigeUeberwachungUmfangDaten;
        private DevExpress.XtraReports.UI.XRLabel lblZukuenftigeUeberwachungTurnus;
        private DevExpress.XtraReports.UI.XRLabel lblZukuenftigeUeberwachungArt;
        private DevExpress.XtraReports.UI.XRLabel lblZukuenftigeUeberwachungUmfang;
    }
}
