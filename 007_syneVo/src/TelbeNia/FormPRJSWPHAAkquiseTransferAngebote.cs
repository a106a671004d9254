/*
 * Shows an acquisition record (`Akquise_HA`) as a dialog and collects six choices from it. The
 * constructor keeps the record, and the Load handler fills the combo boxes from the record's lists
 * and preselects defaults. Setting `SelectedItem` raises `SelectedValueChanged`, whose handlers
 * copy the text into the public properties, so they hold the defaults even if the user changes
 * nothing. The caller reads those properties and `Abbruch` after the dialog closes.
 */
using System;
using System.Collections.Generic;

using System.Linq;

using System.Windows.Forms;





namespace TelbeNia
{
    public partial class FormPRJSWPHAAkquiseTransferAngebote : Form
    {
        public string ausgewählter_Bauherr { get; set; }
         public string ausgewählter_Schriftverkehr { get; set; }
         public string ausgewählter_Kostenträger { get; set; }
         public string ausgewähltes_Gewerk { get; set; }
        public string ausgewähltes_Gebiet { get; set; }
        public string ausgewählt_AngebotJaNein { get; set; }
        /// <summary>
        /// Source record; the Load handler reads the building, owner list and the three selection
        /// lists from it.
        /// </summary>
        public Akquise_HA formakqui { get; internal set; }
        public bool Abbruch { get; set; } = false;

        /// <summary>
        /// The record is stored before `InitializeComponent`, and Load runs later, so `formakqui`
        /// is set by then.
        /// </summary>
        public FormPRJSWPHAAkquiseTransferAngebote(Akquise_HA akqui)
        {
            formakqui = akqui;
            InitializeComponent();
        }

        private void FormPRJSWPHAAkquiseTransferAngebote_Load(object sender, EventArgs e)
        {
            ak_ok_Button.Focus();

            
            

            this.UseWaitCursor = false;
            BezeichnerGebäude.Text = formakqui.Gebäude.Strasse + " " + formakqui.Gebäude.HNr + " " + formakqui.Gebäude.Gemeinde;

            // Default contact is the first owner whose `_ist_sonst_eigentümer` is not "1"; `First`
            // throws if there is no such owner.
            var eiganmersprechperson = formakqui.Eigentümerliste.Where(x => x._ist_sonst_eigentümer != "1").First();
            Console.WriteLine(formakqui.Eigentümerliste.Where(x => x._ist_sonst_eigentümer != "1").First().Nachname1);
         

            foreach (KeyValuePair<int, string> item in formakqui.Auswahlliste_ETs)
            {
                cbBauherr.Items.Add(item.Value);
                cbSchriftverkehr.Items.Add(item.Value);
                cbKostenträger.Items.Add(item.Value);
            }
            // The three person boxes are preselected by matching this display name against the
            // owner texts just added.
            string et0 = eiganmersprechperson.BildeNamenOderFirma();
            int etPos0 = cbSchriftverkehr.Items.IndexOf(et0);
            cbSchriftverkehr.SelectedItem = et0;
            cbBauherr.SelectedItem = et0;
            cbKostenträger.SelectedItem = et0;

            foreach (KeyValuePair<int, string> gebiet in formakqui.Auswahlliste_Gebiete)
            {
                cBGebietsauswahl.Items.Add(gebiet.Value);

            }
            string ep0 = "";
            // Picks the first Gebiet whose text contains the building's Gemarkung, e.g. Gemarkung
            // "Nord" matches "Nord-West"; if none matches, `First` throws and the catch takes the
            // first Gebiet instead.
            try
            {
                var ep = formakqui.Auswahlliste_Gebiete.Where(x => x.Value.Contains(formakqui.Gebäude.Gemarkung)).First();
                ep0 = ep.Value;
            }
            catch
            {
                var ep = formakqui.Auswahlliste_Gebiete.First();
                ep0 = ep.Value;
            }

            // `IndexOf` compares by value, so with duplicate texts the first occurrence is
            // selected.
            int engPos0 = cBGebietsauswahl.Items.IndexOf(ep0);
            cBGebietsauswahl.SelectedItem = cBGebietsauswahl.Items[engPos0];

            foreach (KeyValuePair<int, string> gebiet in formakqui.Auswahlliste_Gewerke)
            {
                cBGewerksauswahl.Items.Add(gebiet.Value);

            }
            string ep1 = "";
            // Matches the Gewerk by key after converting the record's Gewerk value to int; a
            // failed conversion or a missing key falls back to the first Gewerk.
            try
            {
                var ep = formakqui.Auswahlliste_Gewerke.Where(x => x.Key == Convert.ToInt32(formakqui.GewerksangabeLtAkquiseDatensatz) ).First();
                ep1 = ep.Value;
            }
            catch
            {
                var ep = formakqui.Auswahlliste_Gewerke.First();
                ep1 = ep.Value;
            }



            int engPos1 = cBGewerksauswahl.Items.IndexOf(ep1);
            cBGewerksauswahl.SelectedItem = cBGewerksauswahl.Items[engPos1];


            // Offer defaults to "Ja" (index 0).
            cBAngebotJaNein.Items.Add("Ja");
            cBAngebotJaNein.Items.Add("Nein");
            cBAngebotJaNein.SelectedItem = cBAngebotJaNein.Items[0];





            Activate();

            ak_ok_Button.Focus();
        }

        /// <summary>
        /// Each selection handler stores the chosen item's text in its matching property.
        /// </summary>
        private void cbKostenträger_SelectedValueChanged(object sender, EventArgs e)
        {
            ausgewählter_Kostenträger = cbKostenträger.SelectedItem.ToString();
        }

        private void cbSchriftverkehr_SelectedValueChanged(object sender, EventArgs e)
        {
            ausgewählter_Schriftverkehr = cbSchriftverkehr.SelectedItem.ToString();
        }

        private void cbBauherr_SelectedValueChanged(object sender, EventArgs e)
        {
            ausgewählter_Bauherr = cbBauherr.SelectedItem.ToString();
        }

        private void cBGewerksauswahl_SelectedValueChanged(object sender, EventArgs e)
        {
            ausgewähltes_Gewerk = cBGewerksauswahl.SelectedItem.ToString();   
        }

        private void cBAngebotJaNein_SelectedValueChanged(object sender, EventArgs e)
        {
           ausgewählt_AngebotJaNein = cBAngebotJaNein.SelectedItem.ToString();
        }

        private void cBGebietsauswahl_SelectedValueChanged(object sender, EventArgs e)
        {
            ausgewähltes_Gebiet = cBGebietsauswahl.SelectedItem.ToString();

        }

        private void ak_abbruch_button_Click(object sender, EventArgs e)
        {
            // Sets `Abbruch` before closing, since the caller tells cancel from OK by this flag.
            Abbruch = true;
            Close();

        }

        /// <summary>
        /// `DialogResult.OK` is set on this button in the designer, so closing here returns OK to
        /// `ShowDialog`.
        /// </summary>
        private void ak_ok_Button_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
