/*
 * Shows a dialog with three check lists, filled from bbliste, firmenliste and gebietsliste, which
 * the caller must set before the form loads. On load every entry starts checked, and the three
 * ItemCheck handlers keep ausgewaehlte_bbs, ausgewaehlte_firmen and ausgewaehlte_gebiete in step
 * with the check marks. In each list, index 0 works as a switch that checks or unchecks all other
 * entries. The OK button just closes the form, while the Abbruch button first sets Abbruch to
 * true. The chosen texts and the cancel flag stay readable on the form object after it closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeNia
{
    public class Form_BZP_BBs : Form
    {
        private Button BB_abbruch_button;
        private CheckedListBox GebietcheckedListBox;
        private CheckedListBox FirmacheckedListBox;
        private Button BB_ok_button;
        private Label BBwaehlenText;
        private CheckedListBox BBcheckedListBox;
        private IContainer components;

        public Form_BZP_BBs()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Wired to Load in InitializeComponent, so it runs when the form is first shown. A null
        /// bbliste, firmenliste or gebietsliste throws NullReferenceException in its foreach.
        /// </summary>
        public void Form_BZP_BBs_Load_1(object sender, EventArgs e)
        {

            // The result lists are replaced with new empty ones on every load, so anything the
            // caller put there before is dropped. They must exist before the boxes are filled,
            // because adding a checked entry can raise ItemCheck, and the handlers write to these
            // lists.
            ausgewaehlte_bbs = new List<string>();
            ausgewaehlte_firmen = new List<string>();
            ausgewaehlte_gebiete = new List<string>();

            // Damit die App keinen Ladekreis über der checkbox hat...
            this.UseWaitCursor = false;
            BBcheckedListBox.UseWaitCursor = false;
            BBwaehlenText.UseWaitCursor = false;
            FirmacheckedListBox.UseWaitCursor = false;
            GebietcheckedListBox.UseWaitCursor = false;
            BB_ok_button.UseWaitCursor = false;

            // befuellt die CheckBox-Liste in einem Loop mit den BBs
            foreach (string bb in bbliste)
            {
                ListViewItem lvi = new ListViewItem();
                lvi.Name = bb;
                lvi.Checked = true;
                lvi.Text = bb;
                lvi.Tag = bb;
                // Only this Add reaches the box, and each entry goes in checked. The handlers
                // treat index 0 as the entry for all others, so the first string in bbliste plays
                // that role.
                BBcheckedListBox.Items.Add(bb, true);
            }
            // Brings the form to the front and gives it focus. The same call follows each of the
            // three fills.
            Activate();

            // befuellt die CheckBox-Liste in einem Loop mit den Firmen
            foreach (string firma in firmenliste)
            {
                ListViewItem lvi = new ListViewItem();
                lvi.Name = firma;
                lvi.Checked = true;
                lvi.Text = firma;
                lvi.Tag = firma;
                Console.WriteLine("allefirmen" + firma);
                // Same fill as for the BBs, except that each company is also written to the
                // console. The Gebiet loop below does the same.
                FirmacheckedListBox.Items.Add(firma, true);
            }
            Activate();

            // befuellt die CheckBox-Liste in einem Loop mit den Gebieten
            foreach (string gebiet in gebietsliste)
            {
                ListViewItem lvi = new ListViewItem();
                lvi.Name = gebiet;
                lvi.Checked = true;
                lvi.Text = gebiet;
                lvi.Tag = gebiet;
                Console.WriteLine("allegebiete" + gebiet);
                GebietcheckedListBox.Items.Add(gebiet, true);
            }

            Activate();
        }

        /// <summary>
        /// Input list. Its order becomes the order in the box, and that order decides which entry
        /// is the check-all one at index 0.
        /// </summary>
        public List<string> bbliste { get; set; }

        /// <summary>
        /// Output list holding the texts of the checked BB entries other than index 0.
        /// </summary>
        public List<string> ausgewaehlte_bbs { get; set; }

        public List<string> firmenliste { get; set; }

        public List<string> ausgewaehlte_firmen { get; set; }

        public List<string> gebietsliste { get; set; }

        public List<string> ausgewaehlte_gebiete { get; set; }


        /// <summary>
        /// ItemCheck fires before the state changes, so e.NewValue is the state being set. For
        /// index 0, each SetItemChecked call that changes a state raises this handler again for
        /// that entry, which then adds or removes it as well; the loop then adds only entries that
        /// are not in the list yet. List.Remove drops only the first match and does nothing if
        /// there is none.
        /// </summary>
        private void BBcheckedListBox_ItemCheck_1(object sender, ItemCheckEventArgs e)
        {
            if (e.NewValue == CheckState.Checked)
            {
                if (e.Index == 0)
                {
                    // Wenn der erse Index, also der 'Alle' - Index, angewählt wird, dann werden alle anderen auch hinzugefügt
                    for (int i = 1; i < BBcheckedListBox.Items.Count; i++)
                    {
                        // Selecting the entry makes Text return its text for the check and Add
                        // below.
                        BBcheckedListBox.SetSelected(i, true);
                        BBcheckedListBox.SetItemChecked(i, true);
                        if (!ausgewaehlte_bbs.Contains(BBcheckedListBox.Text))
                            ausgewaehlte_bbs.Add(BBcheckedListBox.Text);
                        Console.WriteLine("hinzugefügt: " + BBcheckedListBox.Items[i].ToString());
                    }
                    // Returns right after the loop, so the text of index 0 itself is never added
                    // to ausgewaehlte_bbs.
                    return;
                }
                else
                {
                    Console.WriteLine(BBcheckedListBox.Items[e.Index].ToString() + " hinzugefügt.");
                    // No Contains check here, unlike the loop above. A second check of the same
                    // entry without an uncheck in between would add its text again.
                    ausgewaehlte_bbs.Add(BBcheckedListBox.Items[e.Index].ToString());
                    return;
                }
            }
            else
            {
                if (e.Index == 0)
                {
                    // Unchecking index 0 unchecks every other entry, the mirror of the checked
                    // case.
                    for (int i = 1; i < BBcheckedListBox.Items.Count; i++)
                    {
                        BBcheckedListBox.SetSelected(i, true);
                        BBcheckedListBox.SetItemChecked(i, false);
                        ausgewaehlte_bbs.Remove(BBcheckedListBox.Text);
                        Console.WriteLine("entfernt: " + BBcheckedListBox.Items[i].ToString());
                    }
                    return;
                }
                else
                {
                    // Removes by Text, the text of the selected entry. With CheckOnClick, a mouse
                    // click selects the entry it toggles, so for clicks this is the entry at
                    // e.Index.
                    ausgewaehlte_bbs.Remove(BBcheckedListBox.Text);
                    Console.WriteLine(BBcheckedListBox.Items[e.Index].ToString() + " entfernt.");
                }
            }
        }

        /// <summary>
        /// Same logic as BBcheckedListBox_ItemCheck_1, applied to the company box and
        /// ausgewaehlte_firmen. Index 0 toggles all others and is never added itself.
        /// </summary>
        private void FirmacheckedListBox_ItemCheck_1(object sender, ItemCheckEventArgs e)
        {
            if (e.NewValue == CheckState.Checked)
            {
                if (e.Index == 0)
                {
                    // Wenn der erse Index, also der 'Alle' - Index, angewählt wird, dann werden alle anderen auch hinzugefügt
                    for (int i = 1; i < FirmacheckedListBox.Items.Count; i++)
                    {
                        FirmacheckedListBox.SetSelected(i, true);
                        FirmacheckedListBox.SetItemChecked(i, true);
                        if (!ausgewaehlte_firmen.Contains(FirmacheckedListBox.Text))
                            ausgewaehlte_firmen.Add(FirmacheckedListBox.Text);
                        Console.WriteLine("hinzugefügt: " + FirmacheckedListBox.Items[i].ToString());
                    }
                    return;
                }
                else
                {
                    Console.WriteLine(FirmacheckedListBox.Items[e.Index].ToString() + " hinzugefügt.");
                    ausgewaehlte_firmen.Add(FirmacheckedListBox.Items[e.Index].ToString());
                    return;
                }
            }
            else
            {
                if (e.Index == 0)
                {
                    for (int i = 1; i < FirmacheckedListBox.Items.Count; i++)
                    {
                        FirmacheckedListBox.SetSelected(i, true);
                        FirmacheckedListBox.SetItemChecked(i, false);
                        ausgewaehlte_firmen.Remove(FirmacheckedListBox.Text);
                        Console.WriteLine("entfernt: " + FirmacheckedListBox.Items[i].ToString());
                    }
                    return;
                }
                else
                {
                    ausgewaehlte_firmen.Remove(FirmacheckedListBox.Text);
                    Console.WriteLine(FirmacheckedListBox.Items[e.Index].ToString() + " entfernt.");
                }
            }
        }

        /// <summary>
        /// Same logic as BBcheckedListBox_ItemCheck_1, applied to the area box and
        /// ausgewaehlte_gebiete. Index 0 toggles all others and is never added itself.
        /// </summary>
        private void GebietcheckedListBox_ItemCheck_1(object sender, ItemCheckEventArgs e)
        {
            if (e.NewValue == CheckState.Checked)
            {
                if (e.Index == 0)
                {
                    // Wenn der erse Index, also der 'Alle' - Index, angewählt wird, dann werden alle anderen auch hinzugefügt
                    for (int i = 1; i < GebietcheckedListBox.Items.Count; i++)
                    {
                        GebietcheckedListBox.SetSelected(i, true);
                        GebietcheckedListBox.SetItemChecked(i, true);
                        if (!ausgewaehlte_gebiete.Contains(GebietcheckedListBox.Text))
                            ausgewaehlte_gebiete.Add(GebietcheckedListBox.Text);
                        Console.WriteLine("hinzugefügt: " + GebietcheckedListBox.Items[i].ToString());
                    }
                    return;
                }
                else
                {
                    Console.WriteLine(GebietcheckedListBox.Items[e.Index].ToString() + " hinzugefügt.");
                    ausgewaehlte_gebiete.Add(GebietcheckedListBox.Items[e.Index].ToString());
                    return;
                }
            }
            else
            {
                if (e.Index == 0)
                {
                    for (int i = 1; i < GebietcheckedListBox.Items.Count; i++)
                    {
                        GebietcheckedListBox.SetSelected(i, true);
                        GebietcheckedListBox.SetItemChecked(i, false);
                        ausgewaehlte_gebiete.Remove(GebietcheckedListBox.Text);
                        Console.WriteLine("entfernt: " + GebietcheckedListBox.Items[i].ToString());
                    }
                    return;
                }
                else
                {
                    ausgewaehlte_gebiete.Remove(GebietcheckedListBox.Text);
                    Console.WriteLine(GebietcheckedListBox.Items[e.Index].ToString() + " entfernt.");
                }
            }
        }

        /// <summary>
        /// Closes without touching Abbruch, so the selection lists are the result. It also runs on
        /// Enter, because BB_ok_button is the form's AcceptButton.
        /// </summary>
        private void BZPErstellen_Knopf_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Only the Abbruch button sets this to true, and nothing in this class sets it back to
        /// false.
        /// </summary>
        public bool Abbruch { get; set; }
        private void BZPAbbruch_Knopf_Click(object sender, EventArgs e)
        {
            // The flag is set before Close, so it is already true when the form closes.
            Abbruch = true;
            Close();
        }

        /// <summary>
        /// Releases the components container when disposing, then the base class releases the form.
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
        /// Creates and places the controls and wires the three ItemCheck handlers, both button
        /// clicks and the Load handler. Several controls start with UseWaitCursor true, which
        /// Form_BZP_BBs_Load_1 turns off.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form_BZP_BBs));
            BBcheckedListBox = new CheckedListBox();
            BBwaehlenText = new Label();
            BB_ok_button = new Button();
            FirmacheckedListBox = new CheckedListBox();
            GebietcheckedListBox = new CheckedListBox();
            BB_abbruch_button = new Button();
            this.SuspendLayout();

            // BBcheckedListBox
            BBcheckedListBox.CheckOnClick = true;
            BBcheckedListBox.FormattingEnabled = true;
            BBcheckedListBox.Location = new Point(35, 206);
            BBcheckedListBox.MultiColumn = true;
            BBcheckedListBox.Name = "BBcheckedListBox";
            BBcheckedListBox.Size = new Size(156, 334);
            BBcheckedListBox.TabIndex = 0;
            BBcheckedListBox.Tag = "";
            BBcheckedListBox.ItemCheck += new ItemCheckEventHandler(BBcheckedListBox_ItemCheck_1);

            // BBwaehlenText
            BBwaehlenText.AutoSize = true;
            BBwaehlenText.FlatStyle = FlatStyle.Flat;
            BBwaehlenText.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            BBwaehlenText.Location = new Point(90, 18);
            BBwaehlenText.Name = "BBwaehlenText";
            BBwaehlenText.Size = new Size(220, 32);
            BBwaehlenText.TabIndex = 1;
            BBwaehlenText.Text = "Versorgungsgebiete, Firmen\r\nund Baubeauftragte auswählen";
            BBwaehlenText.TextAlign = ContentAlignment.MiddleCenter;

            // BB_ok_button
            BB_ok_button.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            BB_ok_button.Location = new Point(75, 566);
            BB_ok_button.Name = "BB_ok_button";
            BB_ok_button.Size = new Size(75, 56);
            BB_ok_button.TabIndex = 2;
            BB_ok_button.Text = "Ok";
            BB_ok_button.UseVisualStyleBackColor = true;
            BB_ok_button.UseWaitCursor = true;
            BB_ok_button.Click += new EventHandler(BZPErstellen_Knopf_Click);

            // FirmacheckedListBox
            FirmacheckedListBox.CheckOnClick = true;
            FirmacheckedListBox.FormattingEnabled = true;
            FirmacheckedListBox.Location = new Point(211, 68);
            FirmacheckedListBox.MultiColumn = true;
            FirmacheckedListBox.Name = "FirmacheckedListBox";
            FirmacheckedListBox.Size = new Size(170, 469);
            FirmacheckedListBox.TabIndex = 3;
            FirmacheckedListBox.Tag = "";
            FirmacheckedListBox.UseWaitCursor = true;
            FirmacheckedListBox.ItemCheck += new ItemCheckEventHandler(FirmacheckedListBox_ItemCheck_1);

            // GebietcheckedListBox
            GebietcheckedListBox.CheckOnClick = true;
            GebietcheckedListBox.FormattingEnabled = true;
            GebietcheckedListBox.Location = new Point(35, 68);
            GebietcheckedListBox.MultiColumn = true;
            GebietcheckedListBox.Name = "GebietcheckedListBox";
            GebietcheckedListBox.Size = new Size(156, 109);
            GebietcheckedListBox.TabIndex = 4;
            GebietcheckedListBox.Tag = "";
            GebietcheckedListBox.UseWaitCursor = true;
            GebietcheckedListBox.ItemCheck += new ItemCheckEventHandler(GebietcheckedListBox_ItemCheck_1);

            // BB_abbruch_button
            BB_abbruch_button.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            BB_abbruch_button.Location = new Point(261, 566);
            BB_abbruch_button.Name = "BB_abbruch_button";
            BB_abbruch_button.Size = new Size(75, 56);
            BB_abbruch_button.TabIndex = 5;
            BB_abbruch_button.Text = "Abbruch";
            BB_abbruch_button.UseVisualStyleBackColor = true;
            BB_abbruch_button.UseWaitCursor = true;
            BB_abbruch_button.Click += new EventHandler(BZPAbbruch_Knopf_Click);

            // Form_BZP_BBs
            AcceptButton = BB_ok_button;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(404, 648);
            this.Controls.Add(BB_abbruch_button);
            this.Controls.Add(GebietcheckedListBox);
            this.Controls.Add(FirmacheckedListBox);
            this.Controls.Add(BB_ok_button);
            this.Controls.Add(BBwaehlenText);
            this.Controls.Add(BBcheckedListBox);
            Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "Form_BZP_BBs";
            this.Text = "Bauzeitenplan";
            Load += new EventHandler(Form_BZP_BBs_Load_1);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
