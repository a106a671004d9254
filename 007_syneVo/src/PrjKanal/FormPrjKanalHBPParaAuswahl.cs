/*
 * Lets the user pick one parameter set by name from a dictionary the caller fills in
 * ParametersätzeZurAuswahl before showing the form. After the form closes, the caller reads
 * Abbruch, gewaehlterParaSatz and gewaehlterIndex, which the combo box selection events keep
 * current.
 */
using static syvaVio.HaltungsbestandsProtokolle.Haltungsbestandsprotokoll;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PrjKanal
{
    public partial class FormPrjKanalHBPParaAuswahl : Form
    {
        public FormPrjKanalHBPParaAuswahl()
        {
            InitializeComponent();
        }

        public Dictionary<string, Parametersatz> ParametersätzeZurAuswahl;
        public bool Abbruch { get; set; }

        public string gewaehlterParaSatz { get; set; }

        public int gewaehlterIndex;

        private void Form_AuswahlParas_Load(object sender, EventArgs e)
        {
            UseWaitCursor = false;

            // Items follow the dictionary's enumeration order, so gewaehlterIndex is a position in
            // Values, not a key.
            foreach (var bpPara in ParametersätzeZurAuswahl.Values)
            {
                comboBox_ParaSätze.Items.Add(bpPara.NAME);
            }
            try
            {
                // With no sets, index 0 throws, and the catch turns that into a message and a
                // cancelled close.
                comboBox_ParaSätze.SelectedIndex = 0;
                comboBox_ParaSätze.SelectedItem = comboBox_ParaSätze.Items[0];
                Activate();
            }
            catch
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler - es wurden keine Parametersätze zur Auswahl gefunden!");
                UseWaitCursor = false;
                Abbruch = true;
                Close();
            }
        }

        private void OkButtonClick(object sender, EventArgs e)
        {
            // Ok leaves Abbruch untouched, so the caller sees it as false unless something else
            // set it.
            UseWaitCursor = true;

            Close();
        }

        private void AbbruchButtonClick(object sender, EventArgs e)
        {
            UseWaitCursor = false;

            Abbruch = true;
            Close();
        }

        private void ParaSatz_geändert_IndexChanged(object sender, EventArgs e)
        {
            gewaehlterIndex = comboBox_ParaSätze.SelectedIndex;
        }

        private void ParaSatz_geändert_ValueChanged(object sender, EventArgs e)
        {
            // Holds the displayed NAME text, not the dictionary key.
            gewaehlterParaSatz = comboBox_ParaSätze.SelectedItem.ToString();
        }
    }
}
