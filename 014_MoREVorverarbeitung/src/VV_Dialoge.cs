/*
 * Modal input dialogs for the raster tools, built in code on a shared base form: each subclass
 * adds its label and field rows in its constructor, copies its public string properties into the
 * fields when the form is shown, and copies the trimmed field text back only when the form closes
 * with OK. The caller sets the properties, shows the dialog, then reads Abbruch and the
 * properties. Abbruch stays true unless the closing result was OK, so Abbrechen, Escape or the
 * title bar close all count as cancel. A separate message form shows a text and the full path of a
 * log file, which a click on the link opens if the file exists.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace PRJ_MoRE_Vorverarbeitung.Forms
{
    /// <summary>
    /// Gemeinsamer Aufbau der Eingabedialoge der Rasterwerkzeuge: Beschriftung/Feld-Zeilen, OK und Abbrechen.
    /// Abbruch ist true, solange der Dialog nicht mit OK geschlossen wurde.
    /// </summary>
    public class VV_Dialog : Form
    {
        /// <summary>
        /// Number of rows added so far. Each row sits 30 pixels below the one before, and the form
        /// height and button positions are derived from this count.
        /// </summary>
        private int _zeile;
        private readonly Button bnOk;
        private readonly Button bnAbbrechen;

        /// <summary>
        /// Starts true, so a dialog that is never shown, or is closed any way but OK, reports a
        /// cancel.
        /// </summary>
        public bool Abbruch { get; protected set; } = true;

        public VV_Dialog(string titel)
        {
            Text = titel;
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            // Base height with no rows: 60 pixels leave room for the button row, and Zeile adds 30
            // per row.
            ClientSize = new Size(420, 60);

            // A DialogResult on the buttons closes a modal form by itself and sets the form's
            // DialogResult, which the FormClosing handler then reads.
            bnOk = new Button { Text = "OK", Size = new Size(90, 26), DialogResult = DialogResult.OK };
            bnAbbrechen = new Button { Text = "Abbrechen", Size = new Size(90, 26), DialogResult = DialogResult.Cancel };
            Controls.Add(bnOk);
            Controls.Add(bnAbbrechen);
            AcceptButton = bnOk;
            CancelButton = bnAbbrechen;
            // Uebernehmen runs while the form is closing, when the controls still hold the user's
            // input, and before Abbruch is set.
            FormClosing += (s, e) =>
            {
                if (DialogResult == DialogResult.OK)
                    Uebernehmen();
                Abbruch = DialogResult != DialogResult.OK;
            };
            // The fields are filled on Shown rather than in the constructor, so properties the
            // caller sets after construction and before showing still reach the fields.
            Shown += (s, e) => Anzeigen();
        }

        /// <summary>
        /// Places the label at x 12 and the field at x 170 on the current row, then grows the form
        /// and moves OK and Abbrechen under the last row. For example, the third call (_zeile 2)
        /// puts the label at y 75 and the field at y 72, sets the client height to 150 and the
        /// buttons to y 112.
        /// </summary>
        protected Control Zeile(string beschriftung, Control feld)
        {
            Controls.Add(new Label { Text = beschriftung, Location = new Point(12, 15 + _zeile * 30), Size = new Size(150, 20) });
            feld.Location = new Point(170, 12 + _zeile * 30);
            feld.Size = new Size(236, 22);
            Controls.Add(feld);
            _zeile++;
            ClientSize = new Size(420, 60 + _zeile * 30);
            bnOk.Location = new Point(218, ClientSize.Height - 38);
            bnAbbrechen.Location = new Point(316, ClientSize.Height - 38);
            return feld;
        }

        /// <summary>
        /// Felder aus den Eigenschaften füllen (beim Anzeigen)
        /// </summary>
        protected virtual void Anzeigen() { }

        /// <summary>
        /// Eigenschaften aus den Feldern übernehmen (beim Schließen mit OK)
        /// </summary>
        protected virtual void Uebernehmen() { }
    }

    /// <summary>
    /// Neue Auflösung (rechts/hoch), Interpolationsmethode und Bezeichner des Ergebnisrasters
    /// </summary>
    public class VV_Raster_Rescaling : VV_Dialog
    {
        private readonly TextBox tbRechts = new TextBox();
        private readonly TextBox tbHoch = new TextBox();
        private readonly ComboBox cbMethode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox tbBezeichner = new TextBox();

        public string aufloesung_rechts { get; set; } = "";
        public string aufloesung_hoch { get; set; } = "";
        public string methode { get; set; } = "";
        public string Bezeichner { get; set; } = "";

        public VV_Raster_Rescaling() : base("Raster: Rescaling")
        {
            // Rows appear in the order of the Zeile calls. The list items are fixed, so methode
            // can only come back as one of these five names or as empty.
            cbMethode.Items.AddRange(new object[] { "NearestNeighbor", "Bilinear", "Cubic", "CubicSpline", "Lanczos" });
            Zeile("Auflösung rechts:", tbRechts);
            Zeile("Auflösung hoch:", tbHoch);
            Zeile("Methode:", cbMethode);
            Zeile("Bezeichner:", tbBezeichner);
        }

        protected override void Anzeigen()
        {
            tbRechts.Text = aufloesung_rechts;
            tbHoch.Text = aufloesung_hoch;
            tbBezeichner.Text = Bezeichner;
            // A methode not in the list, including the empty default, selects NearestNeighbor, so
            // the list opens with a selection.
            cbMethode.SelectedItem = cbMethode.Items.Contains(methode) ? methode : "NearestNeighbor";
        }

        protected override void Uebernehmen()
        {
            // The resolutions are kept as trimmed text with no number check here, so the caller
            // has to parse them and handle empty or non-numeric input.
            aufloesung_rechts = tbRechts.Text.Trim();
            aufloesung_hoch = tbHoch.Text.Trim();
            // With nothing selected, methode becomes an empty string.
            methode = Convert.ToString(cbMethode.SelectedItem) ?? "";
            Bezeichner = tbBezeichner.Text.Trim();
        }
    }

    /// <summary>
    /// Formel (Rasterrechner über ein Raster) und Bezeichner des Ergebnisrasters
    /// </summary>
    public class VV_Raster_Rasterrechner_1_Raster : VV_Dialog
    {
        private readonly TextBox tbFormel = new TextBox();
        private readonly TextBox tbBezeichner = new TextBox();

        public string formel { get; set; } = "";
        public string Bezeichner { get; set; } = "";

        public VV_Raster_Rasterrechner_1_Raster() : base("Raster: Rasterrechner (1 Raster)")
        {
            Zeile("Formel (z. B. WERT*2):", tbFormel);
            Zeile("Bezeichner:", tbBezeichner);
        }

        protected override void Anzeigen()
        {
            tbFormel.Text = formel;
            tbBezeichner.Text = Bezeichner;
        }

        protected override void Uebernehmen()
        {
            // The formula is stored as typed, only trimmed; it is not parsed or checked in this
            // dialog.
            formel = tbFormel.Text.Trim();
            Bezeichner = tbBezeichner.Text.Trim();
        }
    }

    /// <summary>
    /// Formel über zwei Raster (Anzeige ihrer Bezeichner) und Bezeichner des Ergebnisrasters
    /// </summary>
    public class VV_Raster_Rasterrechner_2_Raster : VV_Dialog
    {
        /// <summary>
        /// Read-only fields that show rasterbezeichner1 and rasterbezeichner2 as set by the caller.
        /// Uebernehmen does not copy them back.
        /// </summary>
        private readonly TextBox tbRaster1 = new TextBox { ReadOnly = true };
        private readonly TextBox tbRaster2 = new TextBox { ReadOnly = true };
        private readonly TextBox tbFormel = new TextBox();
        private readonly TextBox tbBezeichner = new TextBox();

        public string rasterbezeichner1 { get; set; } = "";
        public string rasterbezeichner2 { get; set; } = "";
        public string formel { get; set; } = "";
        public string Bezeichner { get; set; } = "";

        public VV_Raster_Rasterrechner_2_Raster() : base("Raster: Rasterrechner (2 Raster)")
        {
            // The labels tell the user which raster WERT1 and WERT2 in the formula stand for.
            Zeile("Raster 1 (WERT1):", tbRaster1);
            Zeile("Raster 2 (WERT2):", tbRaster2);
            Zeile("Formel:", tbFormel);
            Zeile("Bezeichner:", tbBezeichner);
        }

        protected override void Anzeigen()
        {
            tbRaster1.Text = rasterbezeichner1;
            tbRaster2.Text = rasterbezeichner2;
            tbFormel.Text = formel;
            tbBezeichner.Text = Bezeichner;
        }

        protected override void Uebernehmen()
        {
            formel = tbFormel.Text.Trim();
            Bezeichner = tbBezeichner.Text.Trim();
        }
    }
}

namespace PRJ_MoRE_Vorverarbeitung
{
    /// <summary>
    /// Meldung mit Titel und einem Verweis auf die Protokolldatei, die sich per Klick öffnen lässt.
    /// </summary>
    public class Form_MessageBoxLinkLogfile : Form
    {
        private readonly TextBox tbMeldung;
        private readonly LinkLabel llLogdatei;

        /// <summary>
        /// Set Logdatei, Meldungstext and MeldungsboxTitel before showing the form; they are read
        /// only once, in the Shown handler.
        /// </summary>
        public FileInfo Logdatei { get; set; }
        public string Meldungstext { get; set; } = "";
        public string MeldungsboxTitel { get; set; } = "";

        public Form_MessageBoxLinkLogfile()
        {
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(520, 300);
            tbMeldung = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Location = new Point(12, 12), Size = new Size(496, 210) };
            llLogdatei = new LinkLabel { Location = new Point(12, 230), Size = new Size(496, 20) };
            Button bnOk = new Button { Text = "OK", Location = new Point(418, 262), Size = new Size(90, 26), DialogResult = DialogResult.OK };
            Controls.AddRange(new Control[] { tbMeldung, llLogdatei, bnOk });
            AcceptButton = bnOk;
            // A click does nothing when no log file is set or the file no longer exists. Otherwise
            // Process.Start is given the full path, which opens the file with the program
            // registered for its type.
            llLogdatei.LinkClicked += (s, e) =>
            {
                if (Logdatei != null && Logdatei.Exists)
                    Process.Start(Logdatei.FullName);
            };
            Shown += (s, e) =>
            {
                Text = MeldungsboxTitel;
                tbMeldung.Text = Meldungstext;
                // Without a log file, the link text stays empty.
                llLogdatei.Text = Logdatei?.FullName ?? "";
            };
        }
    }
}
