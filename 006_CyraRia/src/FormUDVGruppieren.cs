/*
 * Modal dialog that lets the caller pick one field to group records by and, optionally, a
 * two-colour gradient. The caller fills m_EinGruppenNamen before showing the form, and the Load
 * handler copies those entries into the list box. The colour buttons keep the chosen colours in
 * their own BackColor. The OK handler reads the selection, the checkbox and both button colours
 * into the Aus properties. Only entries that begin with the field marker count as a field; any
 * other selection gives an empty group name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CyraRia
{
    /// <summary>
    /// Wahl des Feldes, nach dem die UDV-Datensätze in Layer gruppiert werden, und eines Farbverlaufs
    /// </summary>
    public class FormUDVGruppieren : Form
    {
        /// <summary>
        /// Eingabe: Einträge der Liste (Gruppenüberschriften, Trennzeilen und Felder in der Form "  - Feldalias")
        /// </summary>
        public List<string> m_EinGruppenNamen = new List<string>();

        /// <summary>
        /// Ausgabe: Alias des gewählten Feldes, "" ohne Gruppierung
        /// </summary>
        public string AusGruppenName { get; private set; }

        /// <summary>
        /// These are meant to be read after OK. On cancel they keep the constructor defaults: no
        /// gradient, yellow to red.
        /// </summary>
        public bool AusFarbverlaufGewaehlt { get; private set; }
        public Color AusFarbverlaufFarbeAnfang { get; private set; }
        public Color AusFarbverlaufFarbeEnde { get; private set; }

        /// <summary>
        /// Marks a selectable field entry. It is cut off to get the alias, so "  - Flaeche" gives
        /// "Flaeche".
        /// </summary>
        private const string FeldKennung = "  - ";

        private ListBox lbGruppen = new ListBox();
        private CheckBox cbFarbverlauf = new CheckBox();
        private Button bnFarbeAnfang = new Button();
        private Button bnFarbeEnde = new Button();
        private Button bnOk = new Button();
        private Button bnAbbrechen = new Button();

        public FormUDVGruppieren()
        {
            // These defaults remain in force when the dialog is cancelled.
            AusGruppenName = "";
            AusFarbverlaufFarbeAnfang = Color.Yellow;
            AusFarbverlaufFarbeEnde = Color.Red;

            Text = "UDV gruppieren";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(360, 400);

            lbGruppen.SetBounds(10, 10, 340, 290);

            cbFarbverlauf.Text = "Farbverlauf";
            cbFarbverlauf.SetBounds(10, 310, 100, 24);

            bnFarbeAnfang.Text = "von";
            // The button's BackColor is the only store for the chosen start colour, so it is
            // seeded from the default here.
            bnFarbeAnfang.BackColor = AusFarbverlaufFarbeAnfang;
            bnFarbeAnfang.SetBounds(120, 308, 60, 28);
            bnFarbeAnfang.Click += (s, e) => FarbeWaehlen(bnFarbeAnfang);

            bnFarbeEnde.Text = "bis";
            bnFarbeEnde.BackColor = AusFarbverlaufFarbeEnde;
            bnFarbeEnde.SetBounds(190, 308, 60, 28);
            bnFarbeEnde.Click += (s, e) => FarbeWaehlen(bnFarbeEnde);

            bnOk.Text = "OK";
            bnOk.SetBounds(190, 360, 75, 28);
            bnOk.Click += bnOk_Click;

            bnAbbrechen.Text = "Abbrechen";
            // DialogResult on the button closes the dialog with Cancel without a handler. The Aus
            // properties are left at their defaults.
            bnAbbrechen.DialogResult = DialogResult.Cancel;
            bnAbbrechen.SetBounds(275, 360, 75, 28);

            Controls.Add(lbGruppen);
            Controls.Add(cbFarbverlauf);
            Controls.Add(bnFarbeAnfang);
            Controls.Add(bnFarbeEnde);
            Controls.Add(bnOk);
            Controls.Add(bnAbbrechen);
            // Enter triggers OK and Escape triggers Abbrechen.
            AcceptButton = bnOk;
            CancelButton = bnAbbrechen;

            // Items are filled on Load, not in the constructor, because the caller sets
            // m_EinGruppenNamen after constructing the form.
            Load += FormUDVGruppieren_Load;
        }

        private void FormUDVGruppieren_Load(object sender, EventArgs e)
        {
            // Clearing first keeps a repeated Load from adding every entry twice.
            lbGruppen.Items.Clear();
            foreach (string Name in m_EinGruppenNamen)
            {
                lbGruppen.Items.Add(Name);
            }
        }

        private void FarbeWaehlen(Button bn)
        {
            using (ColorDialog cd = new ColorDialog())
            {
                // The dialog opens on the button's current colour. Cancelling it leaves that
                // colour unchanged.
                cd.Color = bn.BackColor;
                if (cd.ShowDialog(this) == DialogResult.OK)
                {
                    bn.BackColor = cd.Color;
                }
            }
        }

        private void bnOk_Click(object sender, EventArgs e)
        {
            // nur ein Feldeintrag gruppiert; Überschriften, Trennzeilen oder keine Wahl: ohne Gruppierung
            string Eintrag = lbGruppen.SelectedItem == null ? "" : lbGruppen.SelectedItem.ToString();
            // A heading or separator without the prefix gives "", the same as no selection.
            AusGruppenName = Eintrag.StartsWith(FeldKennung) ? Eintrag.Substring(FeldKennung.Length) : "";
            AusFarbverlaufGewaehlt = cbFarbverlauf.Checked;
            // The colours are taken from the buttons even when the gradient checkbox is unchecked.
            AusFarbverlaufFarbeAnfang = bnFarbeAnfang.BackColor;
            AusFarbverlaufFarbeEnde = bnFarbeEnde.BackColor;
            // Setting DialogResult before Close makes ShowDialog return OK to the caller.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
