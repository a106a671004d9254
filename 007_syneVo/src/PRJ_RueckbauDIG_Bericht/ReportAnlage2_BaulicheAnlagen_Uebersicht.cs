/*
 * Builds a DevExpress report that prints a data sheet for buildings from a DataTable, with one
 * Detail block for each row. The constructor builds the designer layout, makes the table the
 * report's DataSource and binds each data label's Text to a column, giving numeric columns two
 * decimals and a unit. Callers fill the image paths, the image note and the footer through
 * write-only properties. At print time one handler adds a heading line before the WE numbers.
 * Another hides the image-note label when it is empty, or else shrinks it to its text while
 * keeping its right edge fixed.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.Parameters;

namespace PRJ_RueckbauDIG_Bericht

{

    public class ReportAnlage2_BaulicheAnlagen_Uebersicht : DevExpress.XtraReports.UI.XtraReport
    {
        public string GebaeudeNummer = string.Empty;

        private readonly DataTable _dataTable;
        /// <summary>
        /// Write-only property: the path becomes the picture box's ImageUrl, so the image is loaded
        /// when the report renders and scaled with ZoomImage.
        /// </summary>
        public string DateiLuftbild { set => pbLuftbild.ImageUrl = value; }

        public string DateiLuftbildHinweise
        {
            set
            {
                // The label starts hidden in InitializeComponent, so a null or empty value keeps
                // it hidden. Once a non-empty value has been set, a later empty value does not
                // hide it again.
                if (!string.IsNullOrEmpty(value))
                {
                    lblBildhinweiseDaten.Visible = true;
                    lblBildhinweiseDaten.Text = value;
                }
            }
        }

        public string DateiLageplan { set => pbLageplan.ImageUrl = value; }

        public string FusszeileLiegenschaft { set => lblFusszeileLu.Text = value; }

        // Nichtdesigner-Code.

        // Konstruktor mit Nichtdesigner-Code. 
        public ReportAnlage2_BaulicheAnlagen_Uebersicht(DataTable dataTable)
        {
            InitializeComponent();
            _dataTable = dataTable;
            // The Detail band is repeated once for each row of this table.
            DataSource = _dataTable;

            // Must run after InitializeComponent, because the labels it binds are created there.
            SetzeDataBindings();
        }



        // Initialisiert die Eigenschaft "Text" der Widgets per DataBinding.
        private void SetzeDataBindings()
        {

            lblAnzahlGeschosseOhneKellerDaten.DataBindings.Add("Text", _dataTable, "abm_anz_keller");
            lblBaujahrDaten.DataBindings.Add("Text", _dataTable, "baujahr");
            lblBGFDaten.DataBindings.Add("Text", _dataTable, "abm_bgf");
            // Index 0 is the binding added on the line before, since each label gets exactly one
            // binding here. N2 follows the current culture, so 1234.5 prints as "1.234,50 m²"
            // under German settings.
            lblBGFDaten.DataBindings[0].FormatString = "{0:N2} m²";
            lblBreiteDaten.DataBindings.Add("Text", _dataTable, "abm_breite");
            lblBreiteDaten.DataBindings[0].FormatString = "{0:N2} m";
            lblBRIGesamtDaten.DataBindings.Add("Text", _dataTable, "abm_bri_gesamt");
            lblBRIGesamtDaten.DataBindings[0].FormatString = "{0:N2} m³";
            lblBRIKellerDaten.DataBindings.Add("Text", _dataTable, "abm_bri_keller");
            lblBRIKellerDaten.DataBindings[0].FormatString = "{0:N2} m³";
            lblBRIOhneKellerDaten.DataBindings.Add("Text", _dataTable, "abm_bri_ohne_keller");
            lblBRIOhneKellerDaten.DataBindings[0].FormatString = "{0:N2} m³";
            lblGebaeudeDaten.DataBindings.Add("Text", _dataTable, "geb_nr");
            lblHoeheGesamtDaten.DataBindings.Add("Text", _dataTable, "abm_hoehe_gesamt");
            // The format string also appends explanatory text after the unit, so the label is
            // Multiline and set to CanGrow false.
            lblHoeheGesamtDaten.DataBindings[0].FormatString = "{0:N2} m (ü. OK Fundament/UK Bodenplatte)";
            lblHoeheUeberGelaendeDaten.DataBindings.Add("Text", _dataTable, "abm_hoehe_gelaende");
            lblHoeheUeberGelaendeDaten.DataBindings[0].FormatString = "{0:N2} m (aufgehende Bauteile)";
            // Unformatted: the column's value is printed as it is.
            lblKellerDaten.DataBindings.Add("Text", _dataTable, "abm_keller_vorhanden");
            lblLaengeDaten.DataBindings.Add("Text", _dataTable, "abm_len");
            lblLaengeDaten.DataBindings[0].FormatString = "{0:N2} m";
            lblLiegenschaftDaten.DataBindings.Add("Text", _dataTable, "lieg_bez");
            lblLiegenschaftBereichDaten.DataBindings.Add("Text", _dataTable, "lieg_bereich");
            lblWeNummernDaten.DataBindings.Add("Text", _dataTable, "geb_we_nr");


            lblUmbautenDaten.DataBindings.Add("Text", _dataTable, "umbauten");


        }



        // Formatiert das Widget lblWeNummernDaten.
        private void lblWeNummernDaten_EvaluateBinding(object sender, BindingEventArgs e)
        {

            // The DBNull test must come before the cast, and the cast needs the column to hold
            // strings. Null or empty values are left unchanged, so no lone heading is printed.
            if ( e.Value != System.DBNull.Value && (string)e.Value != String.Empty )
            {
                // For "12, 13" the label prints "WE Nr.:" and then "12, 13" on the next line.
                e.Value = string.Format("WE Nr.:{0}{1}", Environment.NewLine, e.Value);
            }

        }


        // Richtet das Label rechtsbündig aus und passt seine Breite an den Text an.


        private void lblRisikoeinschaetzungDaten_BeforePrint(object sender, CancelEventArgs e)
        {
            // Factor from the measured unit to report units: inches times 100 gives hundredths of
            // an inch, and millimetres times 10 gives tenths of a millimetre.
            int toHundredths;

            // In the designer code this handler is attached only to lblBildhinweiseDaten.
            XRLabel sendingLabel = sender as XRLabel;

            // Empty text hides the label and skips measuring.
            if (string.IsNullOrEmpty(sendingLabel.Text))
            {
                sendingLabel.Visible = false;
                return;
            }

            // The right edge is saved before anything moves, so the label grows or shrinks toward
            // the left.
            float maxRight = sendingLabel.RightF;

            // Create Graphics.
            var graphics = Graphics.FromHwnd(System.IntPtr.Zero);
            try
            {
                // Report unit: hundredths of an inch.
                if (ReportUnit == ReportUnit.HundredthsOfInch)
                {
                    graphics.PageUnit = GraphicsUnit.Inch;
                    toHundredths = 100;
                }
                // Report unit: tenths of a millimeter.
                else
                {
                    // The report is set to TenthsOfAMillimeter, so this branch is the one taken.
                    graphics.PageUnit = GraphicsUnit.Millimeter;
                    toHundredths = 10;
                }

                // Obtain the string sizes. 
                SizeF stringSize = graphics.MeasureString(sendingLabel.Text, (Font)sendingLabel.Font);

                // Adjust the X-coordinate. 
                int totalPadding = sendingLabel.Padding.Left + sendingLabel.Padding.Right;
                // Example: the text measures 40 mm and the padding is 5 + 5. The label keeps its
                // right edge at 1115 + 600 = 1715, its new X is 1715 − 400 − 10 = 1305, and its
                // new width is 410.
                sendingLabel.LocationF = new PointF(maxRight - stringSize.Width * toHundredths - totalPadding, sendingLabel.LocationF.Y);

                // Adjust the width of the label. 
                sendingLabel.Width = (int)Math.Ceiling(stringSize.Width * toHundredths + totalPadding);
            }
            finally
            {
                // Dispose of Graphics.
                if (graphics != null) graphics.Dispose();
            }
        }


        /// <summary>
        /// Disposes the designer container and then the base report.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        // Designer's code.

        private System.ComponentModel.IContainer components;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private XRLabel lblAbmessungenText;
        private XRLabel lblAnzahlGeschosseOhneKellerDaten;
        private XRLabel lblAnzahlGeschosseOhneKellerText;
        private XRLabel lblBaujahrDaten;
        private XRLabel lblBaujahrText;
        private XRLabel lblBGFDaten;
        private XRLabel lblBGFText;
        private XRLabel lblBreiteDaten;
        private XRLabel lblBreiteText;
        private XRLabel lblBRIGesamtDaten;
        private XRLabel lblBRIGesamtText;
        private XRLabel lblBRIKellerDaten;
        private XRLabel lblBRIKellerText;
        private XRLabel lblBRIOhneKellerDaten;
        private XRLabel lblBRIOhneKellerText;
        private XRLabel lblFusszeileRo;
        private XRLabel lblGebaeudeDaten;
        private XRLabel lblGebaeudeText;
        private XRLabel lblHoeheGesamtDaten;
        private XRLabel lblHoeheGesamtText;
        private XRLabel lblHoeheUeberGelaendeDaten;
        private XRLabel lblHoeheUeberGelaendeText;
        private XRLabel lblKellerDaten;
        private XRLabel lblKellerText;
        private XRLabel lblLaengeDaten;
        private XRLabel lblLaengeText;
        private XRLabel lblLiegenschaftDaten;
        private XRLabel lblLiegenschaftText;
        private XRLabel lblUeberschrift;
        private XRLabel lblUmbautenDaten;
        private XRLabel lblUmbautenText;
        private PageFooterBand PageFooter;
        private XRPictureBox pbLuftbild;
        private XRPictureBox pbLageplan;
        private TopMarginBand TopMargin;
        private XRPageInfo xrPageInfoFusszeile;
        private XRLabel lblLiegenschaftBereichDaten;
        private XRLabel lblWeNummernDaten;
        private ReportHeaderBand ReportHeader;
        private XRLabel lblAdresseHochbauamt;
        private XRLabel lblHochbauamt;
        private XRPictureBox pbLandeswappen;
        private XRLine xrLine1;
        private XRLabel lblFusszeileLu;
        private XRLabel lblFusszeileLo;
        /// <summary>
        /// Image-note label, hidden by default. The DateiLuftbildHinweise property shows it, and
        /// the measuring handler sizes it before printing.
        /// </summary>
        private XRLabel lblBildhinweiseDaten;

        // Initialisiert die Komponenten


        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportAnlage2_BaulicheAnlagen_Uebersicht));
            Detail = new DetailBand();
            lblBildhinweiseDaten = new XRLabel();
            lblWeNummernDaten = new XRLabel();
            lblLiegenschaftBereichDaten = new XRLabel();
            lblHoeheGesamtDaten = new XRLabel();
            lblAnzahlGeschosseOhneKellerDaten = new XRLabel();
            lblHoeheUeberGelaendeDaten = new XRLabel();
            lblLaengeDaten = new XRLabel();
            lblBreiteDaten = new XRLabel();
            lblBRIKellerDaten = new XRLabel();
            lblBRIGesamtDaten = new XRLabel();
            lblBRIOhneKellerDaten = new XRLabel();
            lblKellerDaten = new XRLabel();
            lblBGFDaten = new XRLabel();
            lblBRIGesamtText = new XRLabel();
            lblHoeheUeberGelaendeText = new XRLabel();
            lblHoeheGesamtText = new XRLabel();
            lblBreiteText = new XRLabel();
            lblAbmessungenText = new XRLabel();
            lblLaengeText = new XRLabel();
            lblBRIOhneKellerText = new XRLabel();
            lblBRIKellerText = new XRLabel();
            lblBGFText = new XRLabel();
            lblAnzahlGeschosseOhneKellerText = new XRLabel();
            lblKellerText = new XRLabel();
            lblUmbautenDaten = new XRLabel();
            lblBaujahrDaten = new XRLabel();
            lblUmbautenText = new XRLabel();
            lblBaujahrText = new XRLabel();
            pbLuftbild = new XRPictureBox();
            lblGebaeudeDaten = new XRLabel();
            lblGebaeudeText = new XRLabel();
            pbLageplan = new XRPictureBox();
            lblLiegenschaftDaten = new XRLabel();
            lblUeberschrift = new XRLabel();
            lblLiegenschaftText = new XRLabel();
            TopMargin = new TopMarginBand();
            BottomMargin = new BottomMarginBand();
            PageFooter = new PageFooterBand();
            lblFusszeileLu = new XRLabel();
            lblFusszeileLo = new XRLabel();
            xrLine1 = new XRLine();
            xrPageInfoFusszeile = new XRPageInfo();
            lblFusszeileRo = new XRLabel();
            ReportHeader = new ReportHeaderBand();
            lblAdresseHochbauamt = new XRLabel();
            lblHochbauamt = new XRLabel();
            pbLandeswappen = new XRPictureBox();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            Detail.Controls.AddRange(new XRControl[] { lblBildhinweiseDaten, lblWeNummernDaten, lblLiegenschaftBereichDaten, lblHoeheGesamtDaten, lblAnzahlGeschosseOhneKellerDaten, lblHoeheUeberGelaendeDaten, lblLaengeDaten, lblBreiteDaten, lblBRIKellerDaten, lblBRIGesamtDaten, lblBRIOhneKellerDaten, lblKellerDaten, lblBGFDaten, lblBRIGesamtText, lblHoeheUeberGelaendeText, lblHoeheGesamtText, lblBreiteText, lblAbmessungenText, lblLaengeText, lblBRIOhneKellerText, lblBRIKellerText, lblBGFText, lblAnzahlGeschosseOhneKellerText, lblKellerText, lblUmbautenDaten, lblBaujahrDaten, lblUmbautenText, lblBaujahrText, pbLuftbild, lblGebaeudeDaten, lblGebaeudeText, pbLageplan, lblLiegenschaftDaten, lblUeberschrift, lblLiegenschaftText });
            Detail.Dpi = 254F;
            Detail.HeightF = 2469F;
            Detail.Name = "Detail";
            Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // lblBildhinweiseDaten
            // 
            lblBildhinweiseDaten.BackColor = Color.White;
            lblBildhinweiseDaten.Borders = DevExpress.XtraPrinting.BorderSide.All;
            lblBildhinweiseDaten.CanGrow = false;
            lblBildhinweiseDaten.Dpi = 254F;
            lblBildhinweiseDaten.Font = new DevExpress.Drawing.DXFont("Arial", 7F);
            lblBildhinweiseDaten.LocationFloat = new DevExpress.Utils.PointFloat(1115F, 1525F);
            lblBildhinweiseDaten.Name = "lblBildhinweiseDaten";
            lblBildhinweiseDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblBildhinweiseDaten.SizeF = new System.Drawing.SizeF(600F, 45F);
            lblBildhinweiseDaten.StylePriority.UseBackColor = false;
            lblBildhinweiseDaten.StylePriority.UseBorders = false;
            lblBildhinweiseDaten.StylePriority.UseFont = false;
            lblBildhinweiseDaten.StylePriority.UseTextAlignment = false;
            lblBildhinweiseDaten.Text = "Bildhinweise";
            lblBildhinweiseDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            lblBildhinweiseDaten.Visible = false;
            lblBildhinweiseDaten.BeforePrint += lblRisikoeinschaetzungDaten_BeforePrint;
            // 
            // lblWeNummernDaten
            // 
            lblWeNummernDaten.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblWeNummernDaten.CanGrow = false;
            lblWeNummernDaten.Dpi = 254F;
            lblWeNummernDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            lblWeNummernDaten.LocationFloat = new DevExpress.Utils.PointFloat(459.9997F, 370F);
            lblWeNummernDaten.Multiline = true;
            lblWeNummernDaten.Name = "lblWeNummernDaten";
            lblWeNummernDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblWeNummernDaten.SizeF = new System.Drawing.SizeF(460F, 310F);
            lblWeNummernDaten.StylePriority.UseBorders = false;
            lblWeNummernDaten.StylePriority.UseFont = false;
            lblWeNummernDaten.StylePriority.UsePadding = false;
            lblWeNummernDaten.EvaluateBinding += lblWeNummernDaten_EvaluateBinding;
            // 
            // lblLiegenschaftBereichDaten
            // 
            lblLiegenschaftBereichDaten.Borders = DevExpress.XtraPrinting.BorderSide.Right;
            lblLiegenschaftBereichDaten.CanGrow = false;
            lblLiegenschaftBereichDaten.Dpi = 254F;
            lblLiegenschaftBereichDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            lblLiegenschaftBereichDaten.LocationFloat = new DevExpress.Utils.PointFloat(459.9997F, 240F);
            lblLiegenschaftBereichDaten.Name = "lblLiegenschaftBereichDaten";
            lblLiegenschaftBereichDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblLiegenschaftBereichDaten.SizeF = new System.Drawing.SizeF(460F, 130F);
            lblLiegenschaftBereichDaten.StylePriority.UseBorders = false;
            lblLiegenschaftBereichDaten.StylePriority.UseFont = false;
            lblLiegenschaftBereichDaten.StylePriority.UsePadding = false;
            // 
            // lblHoeheGesamtDaten
            // 
            lblHoeheGesamtDaten.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblHoeheGesamtDaten.CanGrow = false;
            lblHoeheGesamtDaten.Dpi = 254F;
            lblHoeheGesamtDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblHoeheGesamtDaten.LocationFloat = new DevExpress.Utils.PointFloat(975F, 1980F);
            lblHoeheGesamtDaten.Multiline = true;
            lblHoeheGesamtDaten.Name = "lblHoeheGesamtDaten";
            lblHoeheGesamtDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblHoeheGesamtDaten.SizeF = new System.Drawing.SizeF(745.0001F, 65F);
            lblHoeheGesamtDaten.StylePriority.UseBorders = false;
            lblHoeheGesamtDaten.StylePriority.UseFont = false;
            lblHoeheGesamtDaten.StylePriority.UsePadding = false;
            lblHoeheGesamtDaten.StylePriority.UseTextAlignment = false;
            lblHoeheGesamtDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblAnzahlGeschosseOhneKellerDaten
            // 
            lblAnzahlGeschosseOhneKellerDaten.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblAnzahlGeschosseOhneKellerDaten.CanGrow = false;
            lblAnzahlGeschosseOhneKellerDaten.Dpi = 254F;
            lblAnzahlGeschosseOhneKellerDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblAnzahlGeschosseOhneKellerDaten.LocationFloat = new DevExpress.Utils.PointFloat(975F, 2045F);
            lblAnzahlGeschosseOhneKellerDaten.Multiline = true;
            lblAnzahlGeschosseOhneKellerDaten.Name = "lblAnzahlGeschosseOhneKellerDaten";
            lblAnzahlGeschosseOhneKellerDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 0, 0, 0, 254F);
            lblAnzahlGeschosseOhneKellerDaten.SizeF = new System.Drawing.SizeF(745.0001F, 65.00012F);
            lblAnzahlGeschosseOhneKellerDaten.StylePriority.UseBorders = false;
            lblAnzahlGeschosseOhneKellerDaten.StylePriority.UseFont = false;
            lblAnzahlGeschosseOhneKellerDaten.StylePriority.UsePadding = false;
            lblAnzahlGeschosseOhneKellerDaten.StylePriority.UseTextAlignment = false;
            lblAnzahlGeschosseOhneKellerDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblHoeheUeberGelaendeDaten
            // 
            lblHoeheUeberGelaendeDaten.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblHoeheUeberGelaendeDaten.CanGrow = false;
            lblHoeheUeberGelaendeDaten.Dpi = 254F;
            lblHoeheUeberGelaendeDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblHoeheUeberGelaendeDaten.LocationFloat = new DevExpress.Utils.PointFloat(975F, 1915F);
            lblHoeheUeberGelaendeDaten.Multiline = true;
            lblHoeheUeberGelaendeDaten.Name = "lblHoeheUeberGelaendeDaten";
            lblHoeheUeberGelaendeDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblHoeheUeberGelaendeDaten.SizeF = new System.Drawing.SizeF(745.0001F, 65F);
            lblHoeheUeberGelaendeDaten.StylePriority.UseBorders = false;
            lblHoeheUeberGelaendeDaten.StylePriority.UseFont = false;
            lblHoeheUeberGelaendeDaten.StylePriority.UsePadding = false;
            lblHoeheUeberGelaendeDaten.StylePriority.UseTextAlignment = false;
            lblHoeheUeberGelaendeDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblLaengeDaten
            // 
            lblLaengeDaten.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblLaengeDaten.CanGrow = false;
            lblLaengeDaten.Dpi = 254F;
            lblLaengeDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblLaengeDaten.LocationFloat = new DevExpress.Utils.PointFloat(975F, 1785F);
            lblLaengeDaten.Multiline = true;
            lblLaengeDaten.Name = "lblLaengeDaten";
            lblLaengeDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblLaengeDaten.SizeF = new System.Drawing.SizeF(745.0001F, 65F);
            lblLaengeDaten.StylePriority.UseBorders = false;
            lblLaengeDaten.StylePriority.UseFont = false;
            lblLaengeDaten.StylePriority.UsePadding = false;
            lblLaengeDaten.StylePriority.UseTextAlignment = false;
            lblLaengeDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblBreiteDaten
            // 
            lblBreiteDaten.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblBreiteDaten.CanGrow = false;
            lblBreiteDaten.Dpi = 254F;
            lblBreiteDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblBreiteDaten.LocationFloat = new DevExpress.Utils.PointFloat(975F, 1850F);
            lblBreiteDaten.Multiline = true;
            lblBreiteDaten.Name = "lblBreiteDaten";
            lblBreiteDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblBreiteDaten.SizeF = new System.Drawing.SizeF(745.0001F, 64.99988F);
            lblBreiteDaten.StylePriority.UseBorders = false;
            lblBreiteDaten.StylePriority.UseFont = false;
            lblBreiteDaten.StylePriority.UsePadding = false;
            lblBreiteDaten.StylePriority.UseTextAlignment = false;
            lblBreiteDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblBRIKellerDaten
            // 
            lblBRIKellerDaten.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblBRIKellerDaten.CanGrow = false;
            lblBRIKellerDaten.Dpi = 254F;
            lblBRIKellerDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblBRIKellerDaten.LocationFloat = new DevExpress.Utils.PointFloat(975F, 2305F);
            lblBRIKellerDaten.Multiline = true;
            lblBRIKellerDaten.Name = "lblBRIKellerDaten";
            lblBRIKellerDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblBRIKellerDaten.SizeF = new System.Drawing.SizeF(745.0001F, 65F);
            lblBRIKellerDaten.StylePriority.UseBorders = false;
            lblBRIKellerDaten.StylePriority.UseFont = false;
            lblBRIKellerDaten.StylePriority.UsePadding = false;
            lblBRIKellerDaten.StylePriority.UseTextAlignment = false;
            lblBRIKellerDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblBRIGesamtDaten
            // 
            lblBRIGesamtDaten.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblBRIGesamtDaten.CanGrow = false;
            lblBRIGesamtDaten.Dpi = 254F;
            lblBRIGesamtDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblBRIGesamtDaten.LocationFloat = new DevExpress.Utils.PointFloat(975F, 2370F);
            lblBRIGesamtDaten.Multiline = true;
            lblBRIGesamtDaten.Name = "lblBRIGesamtDaten";
            lblBRIGesamtDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblBRIGesamtDaten.SizeF = new System.Drawing.SizeF(745.0001F, 65F);
            lblBRIGesamtDaten.StylePriority.UseBorders = false;
            lblBRIGesamtDaten.StylePriority.UseFont = false;
            lblBRIGesamtDaten.StylePriority.UsePadding = false;
            lblBRIGesamtDaten.StylePriority.UseTextAlignment = false;
            lblBRIGesamtDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblBRIOhneKellerDaten
            // 
            lblBRIOhneKellerDaten.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblBRIOhneKellerDaten.CanGrow = false;
            lblBRIOhneKellerDaten.Dpi = 254F;
            lblBRIOhneKellerDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblBRIOhneKellerDaten.LocationFloat = new DevExpress.Utils.PointFloat(975F, 2240F);
            lblBRIOhneKellerDaten.Multiline = true;
            lblBRIOhneKellerDaten.Name = "lblBRIOhneKellerDaten";
            lblBRIOhneKellerDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblBRIOhneKellerDaten.SizeF = new System.Drawing.SizeF(745.0001F, 64.99951F);
            lblBRIOhneKellerDaten.StylePriority.UseBorders = false;
            lblBRIOhneKellerDaten.StylePriority.UseFont = false;
            lblBRIOhneKellerDaten.StylePriority.UsePadding = false;
            lblBRIOhneKellerDaten.StylePriority.UseTextAlignment = false;
            lblBRIOhneKellerDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblKellerDaten
            // 
            lblKellerDaten.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblKellerDaten.CanGrow = false;
            lblKellerDaten.Dpi = 254F;
            lblKellerDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblKellerDaten.LocationFloat = new DevExpress.Utils.PointFloat(975F, 2110F);
            lblKellerDaten.Multiline = true;
            lblKellerDaten.Name = "lblKellerDaten";
            lblKellerDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblKellerDaten.SizeF = new System.Drawing.SizeF(745.0001F, 65F);
            lblKellerDaten.StylePriority.UseBorders = false;
            lblKellerDaten.StylePriority.UseFont = false;
            lblKellerDaten.StylePriority.UsePadding = false;
            lblKellerDaten.StylePriority.UseTextAlignment = false;
            lblKellerDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblBGFDaten
            // 
            lblBGFDaten.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblBGFDaten.CanGrow = false;
            lblBGFDaten.Dpi = 254F;
            lblBGFDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblBGFDaten.LocationFloat = new DevExpress.Utils.PointFloat(975F, 2175F);
            lblBGFDaten.Multiline = true;
            lblBGFDaten.Name = "lblBGFDaten";
            lblBGFDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblBGFDaten.SizeF = new System.Drawing.SizeF(745.0001F, 65F);
            lblBGFDaten.StylePriority.UseBorders = false;
            lblBGFDaten.StylePriority.UseFont = false;
            lblBGFDaten.StylePriority.UsePadding = false;
            lblBGFDaten.StylePriority.UseTextAlignment = false;
            lblBGFDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblBRIGesamtText
            // 
            lblBRIGesamtText.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            lblBRIGesamtText.Dpi = 254F;
            lblBRIGesamtText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblBRIGesamtText.LocationFloat = new DevExpress.Utils.PointFloat(459.9998F, 2370F);
            lblBRIGesamtText.Name = "lblBRIGesamtText";
            lblBRIGesamtText.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblBRIGesamtText.SizeF = new System.Drawing.SizeF(515F, 65F);
            lblBRIGesamtText.StylePriority.UseBorders = false;
            lblBRIGesamtText.StylePriority.UseFont = false;
            lblBRIGesamtText.StylePriority.UsePadding = false;
            lblBRIGesamtText.StylePriority.UseTextAlignment = false;
            lblBRIGesamtText.Text = "BRI gesamt:";
            lblBRIGesamtText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblHoeheUeberGelaendeText
            // 
            lblHoeheUeberGelaendeText.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            lblHoeheUeberGelaendeText.Dpi = 254F;
            lblHoeheUeberGelaendeText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblHoeheUeberGelaendeText.LocationFloat = new DevExpress.Utils.PointFloat(459.9998F, 1915F);
            lblHoeheUeberGelaendeText.Name = "lblHoeheUeberGelaendeText";
            lblHoeheUeberGelaendeText.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblHoeheUeberGelaendeText.SizeF = new System.Drawing.SizeF(515F, 65F);
            lblHoeheUeberGelaendeText.StylePriority.UseBorders = false;
            lblHoeheUeberGelaendeText.StylePriority.UseFont = false;
            lblHoeheUeberGelaendeText.StylePriority.UsePadding = false;
            lblHoeheUeberGelaendeText.StylePriority.UseTextAlignment = false;
            lblHoeheUeberGelaendeText.Text = "Höhe über Gelände:";
            lblHoeheUeberGelaendeText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblHoeheGesamtText
            // 
            lblHoeheGesamtText.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            lblHoeheGesamtText.Dpi = 254F;
            lblHoeheGesamtText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblHoeheGesamtText.LocationFloat = new DevExpress.Utils.PointFloat(459.9998F, 1980F);
            lblHoeheGesamtText.Name = "lblHoeheGesamtText";
            lblHoeheGesamtText.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblHoeheGesamtText.SizeF = new System.Drawing.SizeF(515F, 65F);
            lblHoeheGesamtText.StylePriority.UseBorders = false;
            lblHoeheGesamtText.StylePriority.UseFont = false;
            lblHoeheGesamtText.StylePriority.UsePadding = false;
            lblHoeheGesamtText.StylePriority.UseTextAlignment = false;
            lblHoeheGesamtText.Text = "Höhe gesamt:";
            lblHoeheGesamtText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblBreiteText
            // 
            lblBreiteText.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            lblBreiteText.Dpi = 254F;
            lblBreiteText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblBreiteText.LocationFloat = new DevExpress.Utils.PointFloat(459.9998F, 1850F);
            lblBreiteText.Name = "lblBreiteText";
            lblBreiteText.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblBreiteText.SizeF = new System.Drawing.SizeF(515F, 64.99988F);
            lblBreiteText.StylePriority.UseBorders = false;
            lblBreiteText.StylePriority.UseFont = false;
            lblBreiteText.StylePriority.UsePadding = false;
            lblBreiteText.StylePriority.UseTextAlignment = false;
            lblBreiteText.Text = "Breite:";
            lblBreiteText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblAbmessungenText
            // 
            lblAbmessungenText.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblAbmessungenText.Dpi = 254F;
            lblAbmessungenText.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            lblAbmessungenText.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1785F);
            lblAbmessungenText.Name = "lblAbmessungenText";
            lblAbmessungenText.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 15, 0, 254F);
            lblAbmessungenText.SizeF = new System.Drawing.SizeF(460F, 650F);
            lblAbmessungenText.StylePriority.UseBorders = false;
            lblAbmessungenText.StylePriority.UseFont = false;
            lblAbmessungenText.StylePriority.UsePadding = false;
            lblAbmessungenText.Text = "Abmessungen";
            // 
            // lblLaengeText
            // 
            lblLaengeText.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            lblLaengeText.Dpi = 254F;
            lblLaengeText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblLaengeText.LocationFloat = new DevExpress.Utils.PointFloat(459.9998F, 1785F);
            lblLaengeText.Name = "lblLaengeText";
            lblLaengeText.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblLaengeText.SizeF = new System.Drawing.SizeF(515F, 65F);
            lblLaengeText.StylePriority.UseBorders = false;
            lblLaengeText.StylePriority.UseFont = false;
            lblLaengeText.StylePriority.UsePadding = false;
            lblLaengeText.StylePriority.UseTextAlignment = false;
            lblLaengeText.Text = "Länge:";
            lblLaengeText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblBRIOhneKellerText
            // 
            lblBRIOhneKellerText.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            lblBRIOhneKellerText.Dpi = 254F;
            lblBRIOhneKellerText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblBRIOhneKellerText.LocationFloat = new DevExpress.Utils.PointFloat(459.9998F, 2240F);
            lblBRIOhneKellerText.Name = "lblBRIOhneKellerText";
            lblBRIOhneKellerText.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblBRIOhneKellerText.SizeF = new System.Drawing.SizeF(515F, 64.99951F);
            lblBRIOhneKellerText.StylePriority.UseBorders = false;
            lblBRIOhneKellerText.StylePriority.UseFont = false;
            lblBRIOhneKellerText.StylePriority.UsePadding = false;
            lblBRIOhneKellerText.StylePriority.UseTextAlignment = false;
            lblBRIOhneKellerText.Text = "BRI ohne Keller:";
            lblBRIOhneKellerText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblBRIKellerText
            // 
            lblBRIKellerText.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            lblBRIKellerText.Dpi = 254F;
            lblBRIKellerText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblBRIKellerText.LocationFloat = new DevExpress.Utils.PointFloat(459.9998F, 2305F);
            lblBRIKellerText.Name = "lblBRIKellerText";
            lblBRIKellerText.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblBRIKellerText.SizeF = new System.Drawing.SizeF(515F, 65F);
            lblBRIKellerText.StylePriority.UseBorders = false;
            lblBRIKellerText.StylePriority.UseFont = false;
            lblBRIKellerText.StylePriority.UsePadding = false;
            lblBRIKellerText.StylePriority.UseTextAlignment = false;
            lblBRIKellerText.Text = "BRI Keller:";
            lblBRIKellerText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblBGFText
            // 
            lblBGFText.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            lblBGFText.Dpi = 254F;
            lblBGFText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblBGFText.LocationFloat = new DevExpress.Utils.PointFloat(459.9998F, 2175F);
            lblBGFText.Name = "lblBGFText";
            lblBGFText.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblBGFText.SizeF = new System.Drawing.SizeF(515F, 65F);
            lblBGFText.StylePriority.UseBorders = false;
            lblBGFText.StylePriority.UseFont = false;
            lblBGFText.StylePriority.UsePadding = false;
            lblBGFText.StylePriority.UseTextAlignment = false;
            lblBGFText.Text = "BGF:";
            lblBGFText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblAnzahlGeschosseOhneKellerText
            // 
            lblAnzahlGeschosseOhneKellerText.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            lblAnzahlGeschosseOhneKellerText.Dpi = 254F;
            lblAnzahlGeschosseOhneKellerText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblAnzahlGeschosseOhneKellerText.LocationFloat = new DevExpress.Utils.PointFloat(459.9998F, 2045F);
            lblAnzahlGeschosseOhneKellerText.Name = "lblAnzahlGeschosseOhneKellerText";
            lblAnzahlGeschosseOhneKellerText.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblAnzahlGeschosseOhneKellerText.SizeF = new System.Drawing.SizeF(515F, 65.00012F);
            lblAnzahlGeschosseOhneKellerText.StylePriority.UseBorders = false;
            lblAnzahlGeschosseOhneKellerText.StylePriority.UseFont = false;
            lblAnzahlGeschosseOhneKellerText.StylePriority.UsePadding = false;
            lblAnzahlGeschosseOhneKellerText.StylePriority.UseTextAlignment = false;
            lblAnzahlGeschosseOhneKellerText.Text = "Anzahl Geschosse ohne Keller:";
            lblAnzahlGeschosseOhneKellerText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblKellerText
            // 
            lblKellerText.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            lblKellerText.Dpi = 254F;
            lblKellerText.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblKellerText.LocationFloat = new DevExpress.Utils.PointFloat(459.9998F, 2110F);
            lblKellerText.Name = "lblKellerText";
            lblKellerText.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblKellerText.SizeF = new System.Drawing.SizeF(515F, 65F);
            lblKellerText.StylePriority.UseBorders = false;
            lblKellerText.StylePriority.UseFont = false;
            lblKellerText.StylePriority.UsePadding = false;
            lblKellerText.StylePriority.UseTextAlignment = false;
            lblKellerText.Text = "Keller:";
            lblKellerText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblUmbautenDaten
            // 
            lblUmbautenDaten.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblUmbautenDaten.CanGrow = false;
            lblUmbautenDaten.Dpi = 254F;
            lblUmbautenDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblUmbautenDaten.LocationFloat = new DevExpress.Utils.PointFloat(460F, 1680F);
            lblUmbautenDaten.Multiline = true;
            lblUmbautenDaten.Name = "lblUmbautenDaten";
            lblUmbautenDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblUmbautenDaten.SizeF = new System.Drawing.SizeF(1260F, 105F);
            lblUmbautenDaten.StylePriority.UseBorders = false;
            lblUmbautenDaten.StylePriority.UseFont = false;
            lblUmbautenDaten.StylePriority.UsePadding = false;
            lblUmbautenDaten.StylePriority.UseTextAlignment = false;
            lblUmbautenDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblBaujahrDaten
            // 
            lblBaujahrDaten.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblBaujahrDaten.CanGrow = false;
            lblBaujahrDaten.Dpi = 254F;
            lblBaujahrDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblBaujahrDaten.LocationFloat = new DevExpress.Utils.PointFloat(460F, 1575F);
            lblBaujahrDaten.Name = "lblBaujahrDaten";
            lblBaujahrDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblBaujahrDaten.SizeF = new System.Drawing.SizeF(1260F, 105F);
            lblBaujahrDaten.StylePriority.UseBorders = false;
            lblBaujahrDaten.StylePriority.UseFont = false;
            lblBaujahrDaten.StylePriority.UsePadding = false;
            lblBaujahrDaten.StylePriority.UseTextAlignment = false;
            lblBaujahrDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblUmbautenText
            // 
            lblUmbautenText.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblUmbautenText.Dpi = 254F;
            lblUmbautenText.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            lblUmbautenText.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1680F);
            lblUmbautenText.Multiline = true;
            lblUmbautenText.Name = "lblUmbautenText";
            lblUmbautenText.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblUmbautenText.SizeF = new System.Drawing.SizeF(460F, 105F);
            lblUmbautenText.StylePriority.UseBorders = false;
            lblUmbautenText.StylePriority.UseFont = false;
            lblUmbautenText.StylePriority.UsePadding = false;
            lblUmbautenText.StylePriority.UseTextAlignment = false;
            lblUmbautenText.Text = "Neu-/Erweiterungs-\r\nAn- /Umbauten";
            lblUmbautenText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblBaujahrText
            // 
            lblBaujahrText.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblBaujahrText.Dpi = 254F;
            lblBaujahrText.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            lblBaujahrText.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1575F);
            lblBaujahrText.Name = "lblBaujahrText";
            lblBaujahrText.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblBaujahrText.SizeF = new System.Drawing.SizeF(460F, 105F);
            lblBaujahrText.StylePriority.UseBorders = false;
            lblBaujahrText.StylePriority.UseFont = false;
            lblBaujahrText.StylePriority.UsePadding = false;
            lblBaujahrText.StylePriority.UseTextAlignment = false;
            lblBaujahrText.Text = "Baujahr";
            lblBaujahrText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // pbLuftbild
            // 
            pbLuftbild.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            pbLuftbild.Dpi = 254F;
            pbLuftbild.LocationFloat = new DevExpress.Utils.PointFloat(0F, 775F);
            pbLuftbild.Name = "pbLuftbild";
            pbLuftbild.Padding = new DevExpress.XtraPrinting.PaddingInfo(20, 20, 20, 20, 254F);
            pbLuftbild.SizeF = new System.Drawing.SizeF(1720F, 800F);
            pbLuftbild.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
            pbLuftbild.StylePriority.UseBorders = false;
            pbLuftbild.StylePriority.UsePadding = false;
            // 
            // lblGebaeudeDaten
            // 
            lblGebaeudeDaten.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblGebaeudeDaten.CanGrow = false;
            lblGebaeudeDaten.Dpi = 254F;
            lblGebaeudeDaten.Font = new DevExpress.Drawing.DXFont("Arial", 12F, DevExpress.Drawing.DXFontStyle.Bold);
            lblGebaeudeDaten.LocationFloat = new DevExpress.Utils.PointFloat(290F, 680F);
            lblGebaeudeDaten.Name = "lblGebaeudeDaten";
            lblGebaeudeDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 5, 0, 0, 254F);
            lblGebaeudeDaten.SizeF = new System.Drawing.SizeF(1430F, 95F);
            lblGebaeudeDaten.StylePriority.UseBorders = false;
            lblGebaeudeDaten.StylePriority.UseFont = false;
            lblGebaeudeDaten.StylePriority.UsePadding = false;
            lblGebaeudeDaten.StylePriority.UseTextAlignment = false;
            lblGebaeudeDaten.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblGebaeudeText
            // 
            lblGebaeudeText.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom;
            lblGebaeudeText.Dpi = 254F;
            lblGebaeudeText.Font = new DevExpress.Drawing.DXFont("Arial", 12F, DevExpress.Drawing.DXFontStyle.Bold);
            lblGebaeudeText.LocationFloat = new DevExpress.Utils.PointFloat(0F, 680F);
            lblGebaeudeText.Name = "lblGebaeudeText";
            lblGebaeudeText.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblGebaeudeText.SizeF = new System.Drawing.SizeF(290F, 95F);
            lblGebaeudeText.StylePriority.UseBorders = false;
            lblGebaeudeText.StylePriority.UseFont = false;
            lblGebaeudeText.StylePriority.UsePadding = false;
            lblGebaeudeText.StylePriority.UseTextAlignment = false;
            lblGebaeudeText.Text = "Gebäude Nr.";
            lblGebaeudeText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // pbLageplan
            // 
            pbLageplan.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            pbLageplan.Dpi = 254F;
            pbLageplan.LocationFloat = new DevExpress.Utils.PointFloat(920F, 90.00002F);
            pbLageplan.Name = "pbLageplan";
            pbLageplan.Padding = new DevExpress.XtraPrinting.PaddingInfo(20, 20, 20, 20, 254F);
            pbLageplan.SizeF = new System.Drawing.SizeF(800F, 590F);
            pbLageplan.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
            pbLageplan.StylePriority.UseBorders = false;
            pbLageplan.StylePriority.UsePadding = false;
            // 
            // lblLiegenschaftDaten
            // 
            lblLiegenschaftDaten.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            lblLiegenschaftDaten.CanGrow = false;
            lblLiegenschaftDaten.Dpi = 254F;
            lblLiegenschaftDaten.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            lblLiegenschaftDaten.LocationFloat = new DevExpress.Utils.PointFloat(460F, 90.00002F);
            lblLiegenschaftDaten.Multiline = true;
            lblLiegenschaftDaten.Name = "lblLiegenschaftDaten";
            lblLiegenschaftDaten.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblLiegenschaftDaten.SizeF = new System.Drawing.SizeF(460F, 150F);
            lblLiegenschaftDaten.StylePriority.UseBorders = false;
            lblLiegenschaftDaten.StylePriority.UseFont = false;
            lblLiegenschaftDaten.StylePriority.UsePadding = false;
            // 
            // lblUeberschrift
            // 
            lblUeberschrift.Dpi = 254F;
            lblUeberschrift.Font = new DevExpress.Drawing.DXFont("Arial", 11F, DevExpress.Drawing.DXFontStyle.Bold);
            lblUeberschrift.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            lblUeberschrift.Name = "lblUeberschrift";
            lblUeberschrift.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblUeberschrift.SizeF = new System.Drawing.SizeF(750.0001F, 90F);
            lblUeberschrift.StylePriority.UseFont = false;
            lblUeberschrift.Text = "Anlage A2 Datenblatt bauliche Anlagen";
            // 
            // lblLiegenschaftText
            // 
            lblLiegenschaftText.Borders = DevExpress.XtraPrinting.BorderSide.All;
            lblLiegenschaftText.Dpi = 254F;
            lblLiegenschaftText.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            lblLiegenschaftText.LocationFloat = new DevExpress.Utils.PointFloat(0F, 90F);
            lblLiegenschaftText.Name = "lblLiegenschaftText";
            lblLiegenschaftText.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 0, 0, 254F);
            lblLiegenschaftText.SizeF = new System.Drawing.SizeF(460F, 590F);
            lblLiegenschaftText.StylePriority.UseBorders = false;
            lblLiegenschaftText.StylePriority.UseFont = false;
            lblLiegenschaftText.StylePriority.UsePadding = false;
            lblLiegenschaftText.Text = "Liegenschaft";
            // 
            // TopMargin
            // 
            TopMargin.Dpi = 254F;
            TopMargin.HeightF = 99F;
            TopMargin.Name = "TopMargin";
            TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // BottomMargin
            // 
            BottomMargin.Dpi = 254F;
            BottomMargin.HeightF = 127F;
            BottomMargin.Name = "BottomMargin";
            BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // PageFooter
            // 
            PageFooter.Controls.AddRange(new XRControl[] { lblFusszeileLu, lblFusszeileLo, xrLine1, xrPageInfoFusszeile, lblFusszeileRo });
            PageFooter.Dpi = 254F;
            PageFooter.HeightF = 125F;
            PageFooter.Name = "PageFooter";
            PageFooter.StylePriority.UseTextAlignment = false;
            PageFooter.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblFusszeileLu
            // 
            lblFusszeileLu.CanGrow = false;
            lblFusszeileLu.Dpi = 254F;
            lblFusszeileLu.LocationFloat = new DevExpress.Utils.PointFloat(0F, 84.99998F);
            lblFusszeileLu.Name = "lblFusszeileLu";
            lblFusszeileLu.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblFusszeileLu.SizeF = new System.Drawing.SizeF(1428F, 40F);
            lblFusszeileLu.StylePriority.UseTextAlignment = false;
            lblFusszeileLu.Text = "Ehem. US-Liegenschaft Musterstadt, ...";
            lblFusszeileLu.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lblFusszeileLo
            // 
            lblFusszeileLo.Dpi = 254F;
            lblFusszeileLo.LocationFloat = new DevExpress.Utils.PointFloat(0F, 30.00011F);
            lblFusszeileLo.Name = "lblFusszeileLo";
            lblFusszeileLo.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblFusszeileLo.SizeF = new System.Drawing.SizeF(400F, 40F);
            lblFusszeileLo.StylePriority.UseTextAlignment = false;
            lblFusszeileLo.Text = "Bausubstanz (Phase 1)";
            lblFusszeileLo.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLine1
            // 
            xrLine1.Dpi = 254F;
            xrLine1.LineWidth = 3;
            xrLine1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLine1.Name = "xrLine1";
            xrLine1.SizeF = new System.Drawing.SizeF(1727F, 10F);
            // 
            // xrPageInfoFusszeile
            // 
            xrPageInfoFusszeile.Dpi = 254F;
            xrPageInfoFusszeile.Format = "Stand: {0:d}";
            xrPageInfoFusszeile.LocationFloat = new DevExpress.Utils.PointFloat(1428F, 85F);
            xrPageInfoFusszeile.Name = "xrPageInfoFusszeile";
            xrPageInfoFusszeile.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrPageInfoFusszeile.PageInfo = DevExpress.XtraPrinting.PageInfo.DateTime;
            xrPageInfoFusszeile.SizeF = new System.Drawing.SizeF(299F, 40F);
            // 
            // lblFusszeileRo
            // 
            lblFusszeileRo.Dpi = 254F;
            lblFusszeileRo.Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            lblFusszeileRo.LocationFloat = new DevExpress.Utils.PointFloat(1428F, 30.00014F);
            lblFusszeileRo.Multiline = true;
            lblFusszeileRo.Name = "lblFusszeileRo";
            lblFusszeileRo.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblFusszeileRo.SizeF = new System.Drawing.SizeF(299F, 40F);
            lblFusszeileRo.StylePriority.UseFont = false;
            lblFusszeileRo.Text = "Anlage A2";
            // 
            // ReportHeader
            // 
            ReportHeader.Controls.AddRange(new XRControl[] { lblAdresseHochbauamt, lblHochbauamt, pbLandeswappen });
            ReportHeader.Dpi = 254F;
            ReportHeader.HeightF = 149F;
            ReportHeader.Name = "ReportHeader";
            // 
            // lblAdresseHochbauamt
            // 
            lblAdresseHochbauamt.CanGrow = false;
            lblAdresseHochbauamt.Dpi = 254F;
            lblAdresseHochbauamt.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            lblAdresseHochbauamt.LocationFloat = new DevExpress.Utils.PointFloat(1088F, 0F);
            lblAdresseHochbauamt.Name = "lblAdresseHochbauamt";
            lblAdresseHochbauamt.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblAdresseHochbauamt.SizeF = new System.Drawing.SizeF(639F, 120F);
            lblAdresseHochbauamt.StylePriority.UseFont = false;
            lblAdresseHochbauamt.StylePriority.UseTextAlignment = false;
            lblAdresseHochbauamt.Text = "Musterstraße 1 12345 Musterstadt";
            lblAdresseHochbauamt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // lblHochbauamt
            // 
            lblHochbauamt.CanGrow = false;
            lblHochbauamt.Dpi = 254F;
            lblHochbauamt.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            lblHochbauamt.LocationFloat = new DevExpress.Utils.PointFloat(160F, 0F);
            lblHochbauamt.Name = "lblHochbauamt";
            lblHochbauamt.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            lblHochbauamt.SizeF = new System.Drawing.SizeF(800F, 120F);
            lblHochbauamt.StylePriority.UseFont = false;
            lblHochbauamt.StylePriority.UseTextAlignment = false;
            lblHochbauamt.Text = "STAATLICHES HOCHBAUAMT MUSTERSTADT";
            lblHochbauamt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // pbLandeswappen
            // 
            pbLandeswappen.Dpi = 254F;
            pbLandeswappen.Image = (Image)resources.GetObject("pbLandeswappen.Image");
            pbLandeswappen.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            pbLandeswappen.Name = "pbLandeswappen";
            pbLandeswappen.SizeF = new System.Drawing.SizeF(120F, 120F);
            pbLandeswappen.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
            // 
            // ReportAnlage2_BaulicheAnlagen_Uebersicht
            // 
            Bands.AddRange(new Band[] { Detail, TopMargin, BottomMargin, PageFooter, ReportHeader });
            Dpi = 254F;
            Font = new DevExpress.Drawing.DXFont("Arial", 9F);
            Margins = new DevExpress.Drawing.DXMargins(249F, 124F, 99F, 127F);
            PageHeight = 2970;
            PageWidth = 2100;
            PaperKind = System.Drawing.Printing.PaperKind.A4;
            ReportUnit = ReportUnit.TenthsOfAMillimeter;
            SnapGridSize = 31.75F;
            Version = "12.2";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

    }
}
