/*
 * Selection dialog for the site evaluation statistics. Load copies the caller's four lists into
 * checked list boxes with every entry ticked and fills the year box. Ticking or unticking the
 * first entry of any box switches all of that box's other entries. The Ok button copies the ticked
 * entries, the year and the checkbox into the public properties and closes the form, while
 * Abbrechen only sets Abbruch. The caller reads the results once the form has closed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeNia
{
    /// <summary>
    /// Auswahl für die Baustellenbewertungsstatistiken: Jahr, Firmen, Baubeauftragte, Arten und Gewerke.
    /// Der Aufrufer setzt firmenliste, bbliste, artenliste und gewerkeliste (erster Eintrag jeweils "Alle")
    /// vor dem Anzeigen und liest nach dem Schließen die ausgewaehlte-Listen (ohne "Alle"), ausgewaehltes_jahr,
    /// inclEinzelbewertungen und Abbruch.
    /// </summary>
    public class Form_BSBStat_BBs : Form
    {
        private Label JahrText;
        private ComboBox Jahrauswahl_comboBox;
        private CheckedListBox FirmacheckedListBox;
        private CheckedListBox BBcheckedListBox;
        private CheckedListBox ArtcheckedListBox;
        private CheckedListBox GewerkcheckedListBox;
        private CheckBox Einzelbewertungen_checkBox;
        private Button Ok_button;
        private Button Abbruch_button;

        public Form_BSBStat_BBs()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Read only once, in Load, so they must be set before the form is shown. The first entry
        /// of each list is treated as the select-all entry.
        /// </summary>
        public List<string> firmenliste { get; set; }
        public List<string> bbliste { get; set; }
        public List<string> artenliste { get; set; }
        public List<string> gewerkeliste { get; set; }

        /// <summary>
        /// These start as empty lists, so a caller that reads them after Abbrechen gets no entries
        /// instead of null.
        /// </summary>
        public List<string> ausgewaehlte_firmen { get; set; } = new List<string>();
        public List<string> ausgewaehlte_bbs { get; set; } = new List<string>();
        public List<string> ausgewaehlte_arten { get; set; } = new List<string>();
        public List<string> ausgewaehlte_gewerke { get; set; } = new List<string>();

        public int ausgewaehltes_jahr { get; set; }
        public bool inclEinzelbewertungen { get; set; }
        public bool Abbruch { get; set; }

        // Füllt die Listen (alle Einträge angehakt) und die Jahre ab 2014 bis zum aktuellen Jahr, das vorgewählt ist.
        private void Form_BSBStat_BBs_Load(object sender, EventArgs e)
        {
            this.UseWaitCursor = false;
            Fuelle(FirmacheckedListBox, firmenliste);
            Fuelle(BBcheckedListBox, bbliste);
            Fuelle(ArtcheckedListBox, artenliste);
            Fuelle(GewerkcheckedListBox, gewerkeliste);
            for (int jahr = 2014; jahr <= DateTime.Now.Year; jahr++)
                Jahrauswahl_comboBox.Items.Add(jahr.ToString());
            // Selects the last entry, which is the current year: with n years added, the index is
            // n - 1.
            Jahrauswahl_comboBox.SelectedIndex = Jahrauswahl_comboBox.Items.Count - 1;
            Activate();
        }

        private static void Fuelle(CheckedListBox liste, List<string> eintraege)
        {
            // A list the caller left null leaves its box empty, and Ausgewaehlt then returns an
            // empty list for it.
            if (eintraege == null)
                return;
            foreach (string eintrag in eintraege)
                liste.Items.Add(eintrag, true);
        }

        // Ein Haken bei "Alle" (Index 0) setzt oder nimmt alle anderen Haken.
        private void Liste_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // All four boxes share this handler and find their own box through sender.
            CheckedListBox liste = (CheckedListBox)sender;
            // Only the first entry drives the others. Ticking a single entry never changes the
            // tick on the first one.
            if (e.Index != 0)
                return;
            // ItemCheck fires before the state changes, so e.NewValue holds the coming tick. The
            // handler is unhooked while it sets the others so it isn't re-entered once per entry.
            liste.ItemCheck -= Liste_ItemCheck;
            // The first entry itself is left to the change already under way. For example, ticking
            // it in a box of four entries ticks entries 1 to 3.
            for (int i = 1; i < liste.Items.Count; i++)
                liste.SetItemChecked(i, e.NewValue == CheckState.Checked);
            liste.ItemCheck += Liste_ItemCheck;
        }

        // Die angehakten Einträge ohne den "Alle"-Eintrag.
        private static List<string> Ausgewaehlt(CheckedListBox liste)
        {
            List<string> auswahl = new List<string>();
            // Starts at 1 to leave out the select-all entry, whatever its state.
            for (int i = 1; i < liste.Items.Count; i++)
            {
                if (liste.GetItemChecked(i))
                    auswahl.Add(liste.Items[i].ToString());
            }
            return auswahl;
        }

        private void Ok_Knopf_Click(object sender, EventArgs e)
        {
            ausgewaehlte_firmen = Ausgewaehlt(FirmacheckedListBox);
            ausgewaehlte_bbs = Ausgewaehlt(BBcheckedListBox);
            ausgewaehlte_arten = Ausgewaehlt(ArtcheckedListBox);
            ausgewaehlte_gewerke = Ausgewaehlt(GewerkcheckedListBox);
            // The drop-down list only holds the year strings added in Load, so the selected item
            // converts back to that year.
            ausgewaehltes_jahr = Convert.ToInt32(Jahrauswahl_comboBox.SelectedItem);
            inclEinzelbewertungen = Einzelbewertungen_checkBox.Checked;
            // Set here so that a form reused after an earlier cancel reports Ok.
            Abbruch = false;
            Close();
        }

        private void Abbruch_Knopf_Click(object sender, EventArgs e)
        {
            // Only Abbruch is set, and the selection properties keep their earlier values.
            Abbruch = true;
            Close();
        }

        private CheckedListBox NeueListe(string name, int x)
        {
            CheckedListBox liste = new CheckedListBox();
            // A single click toggles the tick, which raises ItemCheck for the select-all logic.
            liste.CheckOnClick = true;
            liste.FormattingEnabled = true;
            // The boxes are placed at x 12, 202, 392 and 582: each is 180 wide, with a gap of 10.
            liste.Location = new Point(x, 50);
            liste.Name = name;
            liste.Size = new Size(180, 250);
            liste.ItemCheck += new ItemCheckEventHandler(Liste_ItemCheck);
            return liste;
        }

        private void InitializeComponent()
        {
            JahrText = new Label();
            Jahrauswahl_comboBox = new ComboBox();
            FirmacheckedListBox = NeueListe("FirmacheckedListBox", 12);
            BBcheckedListBox = NeueListe("BBcheckedListBox", 202);
            ArtcheckedListBox = NeueListe("ArtcheckedListBox", 392);
            GewerkcheckedListBox = NeueListe("GewerkcheckedListBox", 582);
            Einzelbewertungen_checkBox = new CheckBox();
            Ok_button = new Button();
            Abbruch_button = new Button();
            this.SuspendLayout();

            // JahrText
            JahrText.AutoSize = true;
            JahrText.Location = new Point(12, 15);
            JahrText.Name = "JahrText";
            JahrText.Text = "Jahr";

            // Jahrauswahl_comboBox
            Jahrauswahl_comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            Jahrauswahl_comboBox.Location = new Point(60, 12);
            Jahrauswahl_comboBox.Name = "Jahrauswahl_comboBox";
            Jahrauswahl_comboBox.Size = new Size(100, 21);

            // Einzelbewertungen_checkBox
            Einzelbewertungen_checkBox.AutoSize = true;
            Einzelbewertungen_checkBox.Location = new Point(12, 315);
            Einzelbewertungen_checkBox.Name = "Einzelbewertungen_checkBox";
            Einzelbewertungen_checkBox.Text = "inkl. Einzelbewertungen";

            // Ok_button
            Ok_button.Location = new Point(502, 312);
            Ok_button.Name = "Ok_button";
            Ok_button.Size = new Size(125, 25);
            Ok_button.Text = "Ok";
            Ok_button.Click += new EventHandler(Ok_Knopf_Click);

            // Abbruch_button
            Abbruch_button.Location = new Point(637, 312);
            Abbruch_button.Name = "Abbruch_button";
            Abbruch_button.Size = new Size(125, 25);
            Abbruch_button.Text = "Abbrechen";
            Abbruch_button.Click += new EventHandler(Abbruch_Knopf_Click);

            // Form_BSBStat_BBs
            ClientSize = new Size(774, 350);
            this.Controls.Add(JahrText);
            this.Controls.Add(Jahrauswahl_comboBox);
            this.Controls.Add(FirmacheckedListBox);
            this.Controls.Add(BBcheckedListBox);
            this.Controls.Add(ArtcheckedListBox);
            this.Controls.Add(GewerkcheckedListBox);
            this.Controls.Add(Einzelbewertungen_checkBox);
            this.Controls.Add(Ok_button);
            this.Controls.Add(Abbruch_button);
            this.AcceptButton = Ok_button;
            this.Name = "Form_BSBStat_BBs";
            this.Text = "Baustellenbewertungen: Statistiken";
            Load += new EventHandler(Form_BSBStat_BBs_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
