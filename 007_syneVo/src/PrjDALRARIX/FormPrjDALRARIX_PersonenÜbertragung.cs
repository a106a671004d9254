/*
 * Lets the user pick a municipality and then a street with house numbers, or a municipality and
 * then a cadastral district with parcel numbers, from two maps the caller supplies. Load puts each
 * map's keys into the top combo of its group. Choosing a key clears the dependent combo and
 * refills it with that key's list. Every change in a combo or text box is copied at once into a
 * public property, and the caller reads these and Abbruch after the dialog closes. The building
 * group and the parcel group run the same pattern and share no state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace PrjDALRARIX
{
    /// <summary>
    /// Dialog for assigning the selected person to buildings or parcels. The caller reads the
    /// chosen values from the public properties after the dialog closes.
    /// </summary>
    public class FormPrjDALRARIX_PersonenÜbertragung : Form
    {
        /// <summary>
        /// Hold the list looked up for the currently chosen municipality; each municipality change
        /// replaces them with a new lookup result.
        /// </summary>
        private List<string> auswaehlbare_geb_straßen;
        private List<string> auswaehlbare_flst_gemarkungen;
        /// <summary>
        /// Both maps must be filled before the form is shown, because Load enumerates their keys.
        /// Each key becomes a top-level combo entry, and its list fills the dependent combo.
        /// </summary>
        public Dictionary<string, List<string>> Geb_Gemd_Straßen;
        public Dictionary<string, List<string>> Flst_Gemd_Gemarkungen;

        /// <summary>
        /// Container for designer components; Dispose releases it only when it is non-null.
        /// </summary>
        private IContainer components;
        private GroupBox groupBox_Gebäude;
        private Label label_Geb_HNr;
        private TextBox textBox_Geb_Hausnummern;
        private ComboBox comboBox_Geb_Straße;
        private Label label_Geb_Straße;
        private ComboBox comboBox_Geb_Ort;
        private Label label_Geb_Ort;
        private GroupBox groupBox_Flurstück;
        private Label label_Flst_Flstnummern;
        private TextBox textBox_Flstnummern;
        private ComboBox comboBox_Flst_Gemarkung;
        private Label label_Flst_Gemarkung;
        private ComboBox comboBox_Flst_Gemeinde;
        private Label label_Flst_Gemeinde;
        private Button button_Abbruch;
        private Button button_OK;
        private Label label1;
        private Label label2;

        /// <summary>
        /// The two maps are not touched here, so they can still be assigned after construction as
        /// long as that happens before the form is shown.
        /// </summary>
        public FormPrjDALRARIX_PersonenÜbertragung()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills both top-level combos in the key order of the two maps. Nothing is preselected, so
        /// the dependent combos stay empty until a choice is made.
        /// </summary>
        private void Form_Personenübertragung_Objektbereich_Load(object sender, EventArgs e)
        {
            // Makes sure the normal cursor is shown while the dialog is in use.
            this.UseWaitCursor = false;

            // Anzeigen der Liste gültiger Gemeinden für Gebäude
            foreach (string Gemeinde in Geb_Gemd_Straßen.Keys)
            {
                ListViewItem itm = new ListViewItem();

                itm.Name = Gemeinde;
                itm.Checked = true;
                itm.Text = Gemeinde;
                itm.Tag = Gemeinde;

                comboBox_Geb_Ort.Items.Add(Gemeinde);
            }

            Activate();

            // Anzeigen der Liste gültiger Gemeinden für Flurstücke
            List<string> gemd_gemarkungen = new List<string>();

            foreach (string Gemeinde in Flst_Gemd_Gemarkungen.Keys)
            {
                ListViewItem itm = new ListViewItem();

                itm.Name = Gemeinde;
                itm.Checked = true;
                itm.Text = Gemeinde;
                itm.Tag = Gemeinde;

                comboBox_Flst_Gemeinde.Items.Add(Gemeinde);
            }

            Activate();

            Activate();
        }

        /// <summary>
        /// These properties follow the controls as the user edits them, not only on OK. After a
        /// cancel they still hold whatever was last chosen or typed.
        /// </summary>
        public string Ausgewaehlte_Geb_Gemeinde { get; set; }
        public string Ausgewaehlte_Geb_Straße { get; set; }
        public string Eingetragene_Geb_HNrs { get; set; }
        public string Ausgewaehlte_Flst_Gemeinde { get; set; }
        public string Ausgewaehlte_Flst_Gemarkung { get; set; }
        public string Eingetragene_Flst_FlstNummern { get; set; }
        /// <summary>
        /// Set to true only by the cancel button; OK closes without touching it.
        /// </summary>
        public bool Abbruch { get; set; }

        /// <summary>
        /// Runs when a municipality is chosen in the parcel group. It records the municipality,
        /// empties the district combo and the district property, then fills the combo with that
        /// municipality's districts. For example, key "A" mapped to ["X","Y"] gives two entries, X
        /// and Y, with neither of them selected.
        /// </summary>
        private void Flst_Gemd_geändert_IndexChanged(object sender, EventArgs e)
        {
            Ausgewaehlte_Flst_Gemeinde = comboBox_Flst_Gemeinde.SelectedItem.ToString();
            auswaehlbare_flst_gemarkungen = new List<string>();

            // Cleared first so districts of the previously chosen municipality do not remain in
            // the list.
            comboBox_Flst_Gemarkung.Items.Clear();
            // Reset so that a district of the previously chosen municipality is not handed back to
            // the caller.
            Ausgewaehlte_Flst_Gemarkung = null;

            if (Ausgewaehlte_Flst_Gemeinde != null)
            {
                // The combo holds only keys of this map, added in Load, so the lookup finds the
                // chosen entry.
                Flst_Gemd_Gemarkungen.TryGetValue(Ausgewaehlte_Flst_Gemeinde, out auswaehlbare_flst_gemarkungen);
                comboBox_Flst_Gemarkung.SelectedItem = "";

                foreach (string Gemarkung in auswaehlbare_flst_gemarkungen)
                {
                    ListViewItem itm = new ListViewItem();

                    itm.Name = Gemarkung;
                    itm.Checked = true;
                    itm.Text = Gemarkung;
                    itm.Tag = auswaehlbare_flst_gemarkungen;

                    comboBox_Flst_Gemarkung.Items.Add(Gemarkung);
                }
            }
            Activate();
        }

        private void Flst_Gemarkung_geändert_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is null when nothing is selected, so the property becomes null instead
            // of throwing.
            Ausgewaehlte_Flst_Gemarkung = comboBox_Flst_Gemarkung.SelectedItem?.ToString();
        }

        private void Flst_FlstNr_eingetragen_TextChanged(object sender, EventArgs e)
        {
            // The multi-line raw text is passed on unparsed; splitting it into parcel numbers is
            // left to the caller.
            Eingetragene_Flst_FlstNummern = textBox_Flstnummern.Text;
        }

        /// <summary>
        /// Same sequence as the parcel handler, applied to the building group: record the
        /// municipality, then load its street list from Geb_Gemd_Straßen.
        /// </summary>
        private void Geb_Ort_geändert_IndexChanged(object sender, EventArgs e)
        {
            Ausgewaehlte_Geb_Gemeinde = comboBox_Geb_Ort.SelectedItem.ToString();
            auswaehlbare_geb_straßen = new List<string>();

            // Cleared first so streets of the previously chosen town do not remain in the list.
            comboBox_Geb_Straße.Items.Clear();
            // Reset for the same reason as the district: a street from the old town must not
            // survive the change of town.
            Ausgewaehlte_Geb_Straße = null;

            if (Ausgewaehlte_Geb_Gemeinde != null)
            {
                Geb_Gemd_Straßen.TryGetValue(Ausgewaehlte_Geb_Gemeinde, out auswaehlbare_geb_straßen);
                comboBox_Geb_Straße.SelectedItem = "";

                foreach (string Straße in auswaehlbare_geb_straßen)
                {
                    ListViewItem itm = new ListViewItem();

                    itm.Name = Straße;
                    itm.Checked = true;
                    itm.Text = Straße;
                    itm.Tag = auswaehlbare_geb_straßen;

                    comboBox_Geb_Straße.Items.Add(Straße);
                }
            }

            Activate();
        }

        private void Geb_Straße_geändert_SelectedIndexChanged(object sender, EventArgs e)
        {
            Ausgewaehlte_Geb_Straße = comboBox_Geb_Straße.SelectedItem?.ToString();
        }

        private void Geb_HNr_eingetragen_TextChanged(object sender, EventArgs e)
        {
            // Raw multi-line text as with the parcel numbers; splitting it into house numbers is
            // left to the caller.
            Eingetragene_Geb_HNrs = textBox_Geb_Hausnummern.Text;
        }

        private void Abbruch_Btn_Click(object sender, EventArgs e)
        {
            // Set before Close so the flag is already true when the caller reads it after the
            // dialog returns.
            Abbruch = true;
            Close();
        }

        /// <summary>
        /// Nothing is checked here. Any property whose control was never changed is still null, so
        /// the caller has to handle null values for a group left empty.
        /// </summary>
        private void OK_Btn_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Managed components are released only on an explicit dispose; the base form then disposes
        /// its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the two side-by-side group boxes (buildings at x 11, parcels at x 269), the
        /// explanatory labels and the OK and cancel buttons. It wires every change handler and the
        /// Load handler. Layout is suspended during construction so all positions are applied once
        /// at the end.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormPrjDALRARIX_PersonenÜbertragung));
            this.groupBox_Gebäude = new GroupBox();
            this.label_Geb_HNr = new Label();
            this.textBox_Geb_Hausnummern = new TextBox();
            this.comboBox_Geb_Straße = new ComboBox();
            this.label_Geb_Straße = new Label();
            this.comboBox_Geb_Ort = new ComboBox();
            this.label_Geb_Ort = new Label();
            this.groupBox_Flurstück = new GroupBox();
            this.label_Flst_Flstnummern = new Label();
            this.textBox_Flstnummern = new TextBox();
            this.comboBox_Flst_Gemarkung = new ComboBox();
            this.label_Flst_Gemarkung = new Label();
            this.comboBox_Flst_Gemeinde = new ComboBox();
            this.label_Flst_Gemeinde = new Label();
            this.button_Abbruch = new Button();
            this.button_OK = new Button();
            this.label1 = new Label();
            this.label2 = new Label();
            this.groupBox_Gebäude.SuspendLayout();
            this.groupBox_Flurstück.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox_Gebäude
            // 
            this.groupBox_Gebäude.BackColor = Color.LightGray;
            this.groupBox_Gebäude.Controls.Add(this.label_Geb_HNr);
            this.groupBox_Gebäude.Controls.Add(this.textBox_Geb_Hausnummern);
            this.groupBox_Gebäude.Controls.Add(this.comboBox_Geb_Straße);
            this.groupBox_Gebäude.Controls.Add(this.label_Geb_Straße);
            this.groupBox_Gebäude.Controls.Add(this.comboBox_Geb_Ort);
            this.groupBox_Gebäude.Controls.Add(this.label_Geb_Ort);
            this.groupBox_Gebäude.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            this.groupBox_Gebäude.ForeColor = SystemColors.ActiveCaptionText;
            this.groupBox_Gebäude.Location = new Point(11, 11);
            this.groupBox_Gebäude.Margin = new Padding(2);
            this.groupBox_Gebäude.Name = "groupBox_Gebäude";
            this.groupBox_Gebäude.Padding = new Padding(2);
            this.groupBox_Gebäude.Size = new Size(250, 318);
            this.groupBox_Gebäude.TabIndex = 15;
            this.groupBox_Gebäude.TabStop = false;
            this.groupBox_Gebäude.Text = "Gebäude";
            // 
            // label_Geb_HNr
            // 
            this.label_Geb_HNr.AutoSize = true;
            this.label_Geb_HNr.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            this.label_Geb_HNr.Location = new Point(4, 150);
            this.label_Geb_HNr.Margin = new Padding(2, 0, 2, 0);
            this.label_Geb_HNr.Name = "label_Geb_HNr";
            this.label_Geb_HNr.Size = new Size(98, 16);
            this.label_Geb_HNr.TabIndex = 4;
            this.label_Geb_HNr.Text = "Hausnummer";
            // 
            // textBox_Geb_Hausnummern
            // 
            this.textBox_Geb_Hausnummern.Location = new Point(29, 179);
            this.textBox_Geb_Hausnummern.Margin = new Padding(2);
            this.textBox_Geb_Hausnummern.Multiline = true;
            this.textBox_Geb_Hausnummern.Name = "textBox_Geb_Hausnummern";
            this.textBox_Geb_Hausnummern.Size = new Size(199, 103);
            this.textBox_Geb_Hausnummern.TabIndex = 3;
            this.textBox_Geb_Hausnummern.TextChanged += new EventHandler(this.Geb_HNr_eingetragen_TextChanged);
            // 
            // comboBox_Geb_Straße
            // 
            this.comboBox_Geb_Straße.FormattingEnabled = true;
            this.comboBox_Geb_Straße.Location = new Point(29, 112);
            this.comboBox_Geb_Straße.Margin = new Padding(2);
            this.comboBox_Geb_Straße.Name = "comboBox_Geb_Straße";
            this.comboBox_Geb_Straße.Size = new Size(199, 24);
            this.comboBox_Geb_Straße.TabIndex = 2;
            this.comboBox_Geb_Straße.SelectedIndexChanged += new EventHandler(this.Geb_Straße_geändert_SelectedIndexChanged);
            // 
            // label_Geb_Straße
            // 
            this.label_Geb_Straße.AutoSize = true;
            this.label_Geb_Straße.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            this.label_Geb_Straße.Location = new Point(4, 85);
            this.label_Geb_Straße.Margin = new Padding(2, 0, 2, 0);
            this.label_Geb_Straße.Name = "label_Geb_Straße";
            this.label_Geb_Straße.Size = new Size(54, 16);
            this.label_Geb_Straße.TabIndex = 3;
            this.label_Geb_Straße.Text = "Straße";
            // 
            // comboBox_Geb_Ort
            // 
            this.comboBox_Geb_Ort.FormattingEnabled = true;
            this.comboBox_Geb_Ort.Location = new Point(64, 34);
            this.comboBox_Geb_Ort.Margin = new Padding(2);
            this.comboBox_Geb_Ort.Name = "comboBox_Geb_Ort";
            this.comboBox_Geb_Ort.Size = new Size(164, 24);
            this.comboBox_Geb_Ort.TabIndex = 0;
            this.comboBox_Geb_Ort.SelectedIndexChanged += new EventHandler(this.Geb_Ort_geändert_IndexChanged);
            // 
            // label_Geb_Ort
            // 
            this.label_Geb_Ort.AutoSize = true;
            this.label_Geb_Ort.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            this.label_Geb_Ort.Location = new Point(26, 34);
            this.label_Geb_Ort.Margin = new Padding(2, 0, 2, 0);
            this.label_Geb_Ort.Name = "label_Geb_Ort";
            this.label_Geb_Ort.Size = new Size(28, 16);
            this.label_Geb_Ort.TabIndex = 1;
            this.label_Geb_Ort.Text = "Ort";
            // 
            // groupBox_Flurstück
            // 
            this.groupBox_Flurstück.BackColor = Color.LightGray;
            this.groupBox_Flurstück.Controls.Add(this.label_Flst_Flstnummern);
            this.groupBox_Flurstück.Controls.Add(this.textBox_Flstnummern);
            this.groupBox_Flurstück.Controls.Add(this.comboBox_Flst_Gemarkung);
            this.groupBox_Flurstück.Controls.Add(this.label_Flst_Gemarkung);
            this.groupBox_Flurstück.Controls.Add(this.comboBox_Flst_Gemeinde);
            this.groupBox_Flurstück.Controls.Add(this.label_Flst_Gemeinde);
            this.groupBox_Flurstück.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            this.groupBox_Flurstück.ForeColor = SystemColors.ActiveCaptionText;
            this.groupBox_Flurstück.Location = new Point(269, 11);
            this.groupBox_Flurstück.Margin = new Padding(2);
            this.groupBox_Flurstück.Name = "groupBox_Flurstück";
            this.groupBox_Flurstück.Padding = new Padding(2);
            this.groupBox_Flurstück.Size = new Size(252, 318);
            this.groupBox_Flurstück.TabIndex = 16;
            this.groupBox_Flurstück.TabStop = false;
            this.groupBox_Flurstück.Text = "Flurstücke";
            // 
            // label_Flst_Flstnummern
            // 
            this.label_Flst_Flstnummern.AutoSize = true;
            this.label_Flst_Flstnummern.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            this.label_Flst_Flstnummern.Location = new Point(4, 150);
            this.label_Flst_Flstnummern.Margin = new Padding(2, 0, 2, 0);
            this.label_Flst_Flstnummern.Name = "label_Flst_Flstnummern";
            this.label_Flst_Flstnummern.Size = new Size(132, 16);
            this.label_Flst_Flstnummern.TabIndex = 4;
            this.label_Flst_Flstnummern.Text = "Flurstücksnummer";
            // 
            // textBox_Flstnummern
            // 
            this.textBox_Flstnummern.Location = new Point(29, 179);
            this.textBox_Flstnummern.Margin = new Padding(2);
            this.textBox_Flstnummern.Multiline = true;
            this.textBox_Flstnummern.Name = "textBox_Flstnummern";
            this.textBox_Flstnummern.Size = new Size(199, 103);
            this.textBox_Flstnummern.TabIndex = 3;
            this.textBox_Flstnummern.TextChanged += new EventHandler(this.Flst_FlstNr_eingetragen_TextChanged);
            // 
            // comboBox_Flst_Gemarkung
            // 
            this.comboBox_Flst_Gemarkung.FormattingEnabled = true;
            this.comboBox_Flst_Gemarkung.Location = new Point(29, 112);
            this.comboBox_Flst_Gemarkung.Margin = new Padding(2);
            this.comboBox_Flst_Gemarkung.Name = "comboBox_Flst_Gemarkung";
            this.comboBox_Flst_Gemarkung.Size = new Size(199, 24);
            this.comboBox_Flst_Gemarkung.TabIndex = 2;
            this.comboBox_Flst_Gemarkung.SelectedIndexChanged += new EventHandler(this.Flst_Gemarkung_geändert_SelectedIndexChanged);
            // 
            // label_Flst_Gemarkung
            // 
            this.label_Flst_Gemarkung.AutoSize = true;
            this.label_Flst_Gemarkung.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            this.label_Flst_Gemarkung.Location = new Point(4, 85);
            this.label_Flst_Gemarkung.Margin = new Padding(2, 0, 2, 0);
            this.label_Flst_Gemarkung.Name = "label_Flst_Gemarkung";
            this.label_Flst_Gemarkung.Size = new Size(87, 16);
            this.label_Flst_Gemarkung.TabIndex = 3;
            this.label_Flst_Gemarkung.Text = "Gemarkung";
            // 
            // comboBox_Flst_Gemeinde
            // 
            this.comboBox_Flst_Gemeinde.FormattingEnabled = true;
            this.comboBox_Flst_Gemeinde.Location = new Point(64, 34);
            this.comboBox_Flst_Gemeinde.Margin = new Padding(2);
            this.comboBox_Flst_Gemeinde.Name = "comboBox_Flst_Gemeinde";
            this.comboBox_Flst_Gemeinde.Size = new Size(164, 24);
            this.comboBox_Flst_Gemeinde.TabIndex = 0;
            this.comboBox_Flst_Gemeinde.SelectedIndexChanged += new EventHandler(this.Flst_Gemd_geändert_IndexChanged);
            // 
            // label_Flst_Gemeinde
            // 
            this.label_Flst_Gemeinde.AutoSize = true;
            this.label_Flst_Gemeinde.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            this.label_Flst_Gemeinde.Location = new Point(26, 34);
            this.label_Flst_Gemeinde.Margin = new Padding(2, 0, 2, 0);
            this.label_Flst_Gemeinde.Name = "label_Flst_Gemeinde";
            this.label_Flst_Gemeinde.Size = new Size(28, 16);
            this.label_Flst_Gemeinde.TabIndex = 1;
            this.label_Flst_Gemeinde.Text = "Ort";
            // 
            // button_Abbruch
            // 
            this.button_Abbruch.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            this.button_Abbruch.Location = new Point(274, 402);
            this.button_Abbruch.Margin = new Padding(2);
            this.button_Abbruch.Name = "button_Abbruch";
            this.button_Abbruch.Size = new Size(76, 42);
            this.button_Abbruch.TabIndex = 19;
            this.button_Abbruch.Text = "Abbruch";
            this.button_Abbruch.UseVisualStyleBackColor = true;
            this.button_Abbruch.Click += new EventHandler(this.Abbruch_Btn_Click);
            // 
            // button_OK
            // 
            this.button_OK.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            this.button_OK.Location = new Point(185, 402);
            this.button_OK.Margin = new Padding(2);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new Size(76, 42);
            this.button_OK.TabIndex = 18;
            this.button_OK.Text = "OK";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new EventHandler(this.OK_Btn_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            this.label1.Location = new Point(37, 343);
            this.label1.Name = "label1";
            this.label1.Size = new Size(439, 16);
            this.label1.TabIndex = 21;
            this.label1.Text = "Wählen Sie ein oder mehrere Gebäude oder Flurstück(e) aus,  ";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            this.label2.Location = new Point(46, 359);
            this.label2.Name = "label2";
            this.label2.Size = new Size(428, 16);
            this.label2.TabIndex = 22;
            this.label2.Text = "dem/denen die ausgewählte Person zugewiesen werden soll.";
            // 
            // FormPrjDALRARIX_PersonenÜbertragung
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(532, 455);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button_Abbruch);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.groupBox_Flurstück);
            this.Controls.Add(this.groupBox_Gebäude);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "FormPrjDALRARIX_PersonenÜbertragung";
            this.Text = "Übertrage Person zu Gebäude oder Flurstück";
            this.Load += new EventHandler(this.Form_Personenübertragung_Objektbereich_Load);
            this.groupBox_Gebäude.ResumeLayout(false);
            this.groupBox_Gebäude.PerformLayout();
            this.groupBox_Flurstück.ResumeLayout(false);
            this.groupBox_Flurstück.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
