/*
 * Lets the user pick buildings (town, street, house numbers) and parcels (municipality, Gemarkung,
 * parcel numbers) plus a project number for a mail action. The caller must assign the two
 * dictionaries before the form loads. Load fills the first combo box of each group from the
 * dictionary keys. Choosing a key refills the second combo box from that key's list. Each
 * control's event handler copies its current value into a public property, and the caller reads
 * those properties and Abbruch once the form has closed.
 */
using MelleLor;
using PrjDALRARIX;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PrjDALRARIX
{
    public partial class FormPrjDALRARIX_SerienbriefaktionObjekte : Form
    {
        public FormPrjDALRARIX_SerienbriefaktionObjekte()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Streets offered for the currently chosen town; replaced on every town change, and filled
        /// from Geb_Gemd_Straßen.
        /// </summary>
        List<string> auswaehlbare_geb_straßen;
        List<string> auswaehlbare_flst_gemarkungen;
        /// <summary>
        /// Keys are the towns shown in comboBox_Geb_Ort, values their streets. Load enumerates this
        /// dictionary, so it has to be set before the form is shown.
        /// </summary>
        public Dictionary<string, List<string>> Geb_Gemd_Straßen;
        public Dictionary<string, List<string>> Flst_Gemd_Gemarkungen;

        /// <summary>
        /// Only fills the two top-level combo boxes; the street and Gemarkung boxes stay empty
        /// until a town or municipality is chosen.
        /// </summary>
        private void Form_Erfassung_Objektbereich_Load(object sender, EventArgs e)
        {
            UseWaitCursor = false;

            foreach (string gemeinde in Geb_Gemd_Straßen.Keys)
            {
                ListViewItem Item = new ListViewItem();
                Item.Name = gemeinde;
                Item.Checked = true;
                Item.Text = gemeinde;
                Item.Tag = gemeinde;
                comboBox_Geb_Ort.Items.Add(gemeinde);
            }
            Activate();

            foreach (string gemd in Flst_Gemd_Gemarkungen.Keys)
            {
                ListViewItem Item = new ListViewItem();
                Item.Name = gemd;
                Item.Checked = true;
                Item.Text = gemd;
                Item.Tag = gemd;
                comboBox_Flst_Gemeinde.Items.Add(gemd);
            }
            Activate();

            // Matches the designer default of a checked checkBox_Hausanschl, so the flag is right
            // even if the user never touches the box.
            nurGebaeudeOhneHA = true;


            Activate();
        }

        private void label7_Click(object sender, EventArgs e)
        {

        }

        #region Erstellen des PDFS für die Gebäude / Flurstücke

        /// <summary>
        /// Each selection property stays null until its control fires an event, so the caller must
        /// handle null for anything the user left untouched.
        /// </summary>
        public string Ausgewaehlte_Geb_Gemeinde
        {
            get;
            set;
        }

        public string Ausgewaehlte_Geb_Straße
        {
            get;
            set;
        }


        public string Eingetragene_Geb_HNrs
        {
            get;
            set;
        }


        public string Ausgewaehlte_Flst_Gemeinde
        {
            get;
            set;
        }

        public string Ausgewaehlte_Flst_Gemarkung
        {
            get;
            set;
        }
        public string Eingetragene_Flst_FlstNummern
        {
            get;
            set;
        }


        private void Flst_Gemd_geändert_IndexChanged(object sender, EventArgs e)
        {

            Ausgewaehlte_Flst_Gemeinde = comboBox_Flst_Gemeinde.SelectedItem.ToString();
            // Cleared so a Gemarkung chosen under the previous municipality cannot survive the
            // switch.
            Ausgewaehlte_Flst_Gemarkung = null;


            auswaehlbare_flst_gemarkungen = new List<string>();
            comboBox_Flst_Gemarkung.Items.Clear();
            if (Ausgewaehlte_Flst_Gemeinde != null)
            {
                // The out parameter replaces the empty list created above with the dictionary's
                // own list for this municipality.
                Flst_Gemd_Gemarkungen.TryGetValue(Ausgewaehlte_Flst_Gemeinde, out auswaehlbare_flst_gemarkungen);
                comboBox_Flst_Gemarkung.SelectedItem = "";
                foreach (string gemarkung in auswaehlbare_flst_gemarkungen)
                {
                    ListViewItem Item = new ListViewItem();
                    Item.Name = gemarkung;
                    Item.Checked = true;
                    Item.Text = gemarkung;
                    Item.Tag = auswaehlbare_flst_gemarkungen;
                    comboBox_Flst_Gemarkung.Items.Add(gemarkung);
                }
            }


            Activate();
        }

        private void Flst_Gemarkung_geändert_SelectedIndexChanged(object sender, EventArgs e)
        {
            Ausgewaehlte_Flst_Gemarkung = comboBox_Flst_Gemarkung.SelectedItem.ToString();
        }


        private void Flst_FlstNr_eingetragen_TextChanged(object sender, EventArgs e)
        {
            Eingetragene_Flst_FlstNummern = textBox_Flstnummern.Text;
        }








        /// <summary>
        /// Same cascade as the parcel side: store the town, forget the street, and rebuild the
        /// street list for the new town.
        /// </summary>
        private void Geb_Ort_geändert_IndexChanged(object sender, EventArgs e)
        {
            
            Ausgewaehlte_Geb_Gemeinde = comboBox_Geb_Ort.SelectedItem.ToString();
            Ausgewaehlte_Geb_Straße = null;


            auswaehlbare_geb_straßen = new List<string>();
            comboBox_Geb_Straße.Items.Clear();
            if (Ausgewaehlte_Geb_Gemeinde != null)
            {
                Geb_Gemd_Straßen.TryGetValue(Ausgewaehlte_Geb_Gemeinde, out auswaehlbare_geb_straßen);
                comboBox_Geb_Straße.SelectedItem = "";
                foreach (string gemarkung in auswaehlbare_geb_straßen)
                {
                    ListViewItem Item = new ListViewItem();
                    Item.Name = gemarkung;
                    Item.Checked = true;
                    Item.Text = gemarkung;
                    Item.Tag = auswaehlbare_geb_straßen;
                    comboBox_Geb_Straße.Items.Add(gemarkung);
                }

            }

            Activate();
        }


        private void Geb_Straße_geändert_SelectedIndexChanged(object sender, EventArgs e)
        {
            Ausgewaehlte_Geb_Straße = comboBox_Geb_Straße.SelectedItem.ToString();
        }

        /// <summary>
        /// The box is multiline, so the property receives the raw text including line breaks;
        /// splitting into single numbers is left to the caller.
        /// </summary>
        private void Geb_HNr_eingetragen_TextChanged(object sender, EventArgs e)
        {
            Eingetragene_Geb_HNrs = textBox_Geb_Hausnummern.Text;
        }



        /// <summary>
        /// Abbruch is set only here. OK leaves it false, which is how the caller tells the two ways
        /// of closing apart.
        /// </summary>
        private void Abbruch_Btn_Click(object sender, EventArgs e)
        {
            Abbruch = true;
            Close();
        }

        private void OK_Btn_Click(object sender, EventArgs e)
        {
            
            Close();
        }

        #endregion




        public bool nurGebaeudeOhneHA
        {
            get;
            set;
        }
        #region Einzelstellungnahme
        public string Koordinierungsnummer
        {
            get;
            set;
        }

        #endregion

        public bool Abbruch
        {
            get;
            set;
        }



        /// <summary>
        /// Keeps nurGebaeudeOhneHA equal to the check state on every toggle.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_Hausanschl.Checked == true)
            {
                nurGebaeudeOhneHA = true;
            }
            else {
                nurGebaeudeOhneHA = false;
            }
        }

        /// <summary>
        /// Stays null until the user types, because nothing sets a starting value.
        /// </summary>
        private void KooNr_eingetragen_TextChanged(object sender, EventArgs e)
        {
            Koordinierungsnummer = KooNrText.Text;
        }
    }
}
