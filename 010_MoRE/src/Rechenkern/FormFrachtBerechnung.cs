/*
 * Shows a dialog where the user picks substances, years, sampling types and sample types for a
 * load calculation, then runs that calculation and reports its result. On load, each of the four
 * checked combo boxes is filled from a database query, and the entries chosen last time (read from
 * the application settings) are pre-checked. The start button switches between starting and
 * cancelling. On start it checks that each of the four lists is non-empty, saves the selection
 * back to the settings, hands the lists, database, translator, progress bar and cancel object to a
 * FrachtBerechnung, and calls Rechnen. A timer shows the elapsed time during the run, and the form
 * closes before the outcome message appears.
 */
using SYVELIO;
using MelleLor;
using DevExpress.XtraEditors;
using iGreen.Controls.uControls.uLabelX;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace MoRE.Rechenkern
{
    public class FormFrachtBerechnung : Form
    {
        /// <summary>
        /// verbunden mit .EinDB
        /// </summary>
        public DBFactory EinDB;

        /// <summary>
        /// verbunden mit .EinDol
        /// </summary>
        public Dolmetscher m_Dol;

        /// <summary>
        /// Its entries are appended to the calculation's own EinGMSFeld when a run starts; the
        /// constructor creates it empty with room for 1000 entries.
        /// </summary>
        public List<string> EinGMSFeld { get; set; }

        /// <summary>
        /// Started when a run begins and read by timer1_Tick to show the elapsed time.
        /// </summary>
        private Stopwatch m_StoppUhr = new();

        /// <summary>
        /// Handed to the calculation as AusAbbruch, so setting its fgAbbruch flag from the cancel
        /// branch of the button reaches that calculation through this shared object.
        /// </summary>
        private AbbruchKlasse m_Abbruch = new();

        /// <summary>
        /// False means the next button click starts a run, true means it offers to cancel; the
        /// click handler flips it first and flips it back whenever it leaves without changing
        /// state.
        /// </summary>
        private bool m_fgRechenlaufStarten = false;

        private const char m_Trenner = ';';

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Button bnStarten;
        private System.Windows.Forms.Label lbZeit;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label lblJahre;
        private DevExpress.XtraEditors.CheckedComboBoxEdit cbStoffe;
        private System.Windows.Forms.Label lblStoffe;
        private DevExpress.XtraEditors.CheckedComboBoxEdit cbJahre;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox3;
        private iGreen.Controls.uControls.uLabelX.uLabelX lblBanner;
        private System.Windows.Forms.Label lblProbenart;
        private System.Windows.Forms.Label lblBeprobungsart;
        private DevExpress.XtraEditors.CheckedComboBoxEdit cbProbenarten;
        private DevExpress.XtraEditors.CheckedComboBoxEdit cbBeprobungsarten;

        public FormFrachtBerechnung()
        {
            this.InitializeComponent();
            this.EinGMSFeld = new List<string>(1000);
        }

        /// <summary>
        /// Set to SQLite only when the provider name contains SQLite in any letter case; otherwise
        /// it keeps its default and every query takes the non-SQLite syntax branch.
        /// </summary>
        DBMS m_DBMS;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormFrachtBerechnung_Load(object sender, EventArgs e)
        {
            char m_Trenner = ';';


            // Each visible caption is passed through the translator under the UDV key, replacing
            // the designer text with its translation.
            this.Text = m_Dol.Ueb("UDV", this.Text);
            lblBanner.Text = m_Dol.Ueb("UDV", lblBanner.Text);
            lblJahre.Text = m_Dol.Ueb("UDV", lblJahre.Text);
            lblStoffe.Text = m_Dol.Ueb("UDV", lblStoffe.Text);
            lblBeprobungsart.Text = m_Dol.Ueb("UDV", lblBeprobungsart.Text);
            lblProbenart.Text = m_Dol.Ueb("UDV", lblProbenart.Text);
            bnStarten.Text = m_Dol.Ueb("UDV", bnStarten.Text);

            if (Regex.IsMatch(EinDB.Provider, "SQLite", RegexOptions.IgnoreCase)) m_DBMS = DBMS.SQLite;

            // 
            //*** Stoff ausfüllen 
            //

            // gewählte Stoffe aus den Settings lesen 
            HashSet<string> hsStoffe = new HashSet<string>();
            // The setting holds names separated by ';'; pieces are trimmed and blank ones dropped,
            // so "A; B;" yields A and B.
            foreach (string s in Properties.Settings.Default.FrachtBerechnung_Stoffe.Split(m_Trenner))
            {
                if (s.Trim() != string.Empty)
                {
                    hsStoffe.Add(s.Trim());
                }
            }

            // cbStoffe ausfüllen 
            cbStoffe.Properties.Items.Clear();
            // With ';' as separator the control's Text joins the checked items the same way the
            // settings store them, which the click handler relies on when it splits Text.
            cbStoffe.Properties.SeparatorChar = m_Trenner;
            //
            string cmdText = $@"
SELECT DISTINCT 
  stoffname
FROM
  {(m_DBMS == DBMS.SQLite ? @"""" : string.Empty)}immissionsmodul.t_guetemessungen_stoffe{(m_DBMS == DBMS.SQLite ? @"""" : string.Empty)}
ORDER BY
  stoffname";
            // Under SQLite the table name is quoted as a whole, so the dot belongs to the
            // identifier instead of separating a schema; if the query fails the form closes and
            // loading stops.
            if (EinDB.SQLAbfrage(cmdText) == false)
            {
                this.Close();
                return;
            }


            // The reader is disposed after the loop; each distinct substance becomes an enabled
            // item, checked only if its name was in the saved set.
            using (var reader = EinDB.Reader)
            {
                while (EinDB.Reader.Read())
                {
                    string stoffname = EinDB.Reader[0].ToString();
                    if (hsStoffe.Contains(stoffname))
                    {
                        cbStoffe.Properties.Items.Add(stoffname, System.Windows.Forms.CheckState.Checked, true); // true => enabled
                    }
                    else
                    {
                        cbStoffe.Properties.Items.Add(stoffname, System.Windows.Forms.CheckState.Unchecked, true); // true => enabled
                    }
                }
            }


            //
            //*** Jahre ausfüllen 
            //

            // gewählte Jahre aus den Settings lesen 
            HashSet<int> hsJahre = new HashSet<int>();
            // Pieces that are not integers are skipped, so an empty setting leaves no year
            // preselected.
            foreach (string s in Properties.Settings.Default.FrachtBerechnung_Jahre.Split(m_Trenner))
            {
                int jahr;
                if (int.TryParse(s, out jahr))
                {
                    hsJahre.Add(jahr);
                }
            }

            // cbJahre ausfüllen 
            cbJahre.Properties.Items.Clear();
            cbJahre.Properties.SeparatorChar = m_Trenner;
            //
            cmdText = $@"
SELECT DISTINCT 
  {( m_DBMS== DBMS.SQLite ? "STRFTIME('%Y', datum)" : "EXTRACT(YEAR FROM datum)")} AS jahr 
FROM 
  {(m_DBMS == DBMS.SQLite ? @"""" :string.Empty)}immissionsmodul.t_guetemessungen{(m_DBMS == DBMS.SQLite ? @"""" : string.Empty)} 
ORDER BY 
  jahr DESC ";
            // The year comes from STRFTIME under SQLite and from EXTRACT otherwise, newest first;
            // Convert.ToInt32 then handles both a text year such as "2019" and a numeric one.
            if (EinDB.SQLAbfrage(cmdText) == false)
            {
                this.Close();
                return;
            } 
            using (var reader = EinDB.Reader)
            {
                while (EinDB.Reader.Read())
                {
                    int jahr = Convert.ToInt32(EinDB.Reader[0]);
                    if (hsJahre.Contains(jahr))
                    {
                        cbJahre.Properties.Items.Add(jahr.ToString(), System.Windows.Forms.CheckState.Checked, true); // true => enabled
                    }
                    else
                    {
                        cbJahre.Properties.Items.Add(jahr.ToString(), System.Windows.Forms.CheckState.Unchecked, true); // true => enabled
                    }
                }
            }

            //
            //*** Beprobungsart ausfüllen 
            //

            // gewählte Beprobungsart aus den Settings lesen 
            var beprobungsarten = Properties.Settings.Default.FrachtBerechnung_Beprobungsarten.Split(m_Trenner).Select(a => a.Trim());

            // cbBeprobungsarten ausfüllen 
            cbBeprobungsarten.Properties.Items.Clear();
            // Saved sampling types are trimmed but blanks are kept; each database value is matched
            // against them by exact text.
            cbBeprobungsarten.Properties.SeparatorChar = m_Trenner;
            //
            cmdText = $@"
SELECT 
  wert
FROM 
  {( m_DBMS== DBMS.SQLite ? @"""" : "")}metadaten.t_auswahlfelder{( m_DBMS== DBMS.SQLite ? @"""" : string.Empty)} 
WHERE
      wert IS NOT NULL
  AND thema = '{(m_Dol.Ueb("Immissionsmodul > Gütemessungen > Beprobungsart") ?? string.Empty).Replace("'", "''")}' 
ORDER BY 
  wert ";
            // The thema value is the translated category text with single quotes doubled for the
            // SQL literal, or an empty string if the translation is null.
            if (EinDB.SQLAbfrage(cmdText) == false)
            {
                this.Close();
                return;
            }

            using (var reader = EinDB.Reader)
            {
                while (EinDB.Reader.Read())
                {
                    string beprobungsart = EinDB.Reader.GetString(0);

                    // The boolean argument sets the item's checked state from the saved list.
                    cbBeprobungsarten.Properties.Items.Add(beprobungsart, beprobungsarten.Contains(beprobungsart));
                }
            }


            //
            //*** Probenart ausfüllen 
            //

            // gewählte Probenart aus den Settings lesen 
            var probenarten = Properties.Settings.Default.FrachtBerechnung_Probenarten.Split(m_Trenner).Select(a => a.Trim());

            // cbProbenarten ausfüllen 
            cbProbenarten.Properties.Items.Clear();
            cbProbenarten.Properties.SeparatorChar = m_Trenner;
            //
            cmdText = $@"
SELECT
  wert, 
  schluessel
FROM 
  {(m_DBMS == DBMS.SQLite ? @"""" :"")}metadaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? @"""" : string.Empty)} 
WHERE
      wert IS NOT NULL
  AND schluessel IS NOT NULL
  AND thema = '{(m_Dol.Ueb("Immissionsmodul > Gütemessungen > Probenart") ?? string.Empty).Replace("'", "''")}'
ORDER BY 
  wert ";
            if (EinDB.SQLAbfrage(cmdText) == false)
            {
                this.Close();
                return;
            }

            using (var reader = EinDB.Reader)
            {
                while (EinDB.Reader.Read())
                {
                    string probenart = EinDB.Reader.GetString(0);

                    cbProbenarten.Properties.Items.Add(probenart, probenarten.Contains(probenart));

                    // nicht zulässige Probenarten deaktivieren 
                    var schluessel = EinDB.Reader.GetString(1);
                    // Only entries whose key is "1" or "6" stay selectable; any other is disabled
                    // and unchecked even if the settings had it checked. Example: an entry with
                    // key "3" loads greyed out and empty.
                    if (new string[] { "1", "6" }.Contains(schluessel) == false)
                    {
                        cbProbenarten.Properties.Items.Last<DevExpress.XtraEditors.Controls.CheckedListBoxItem>().Enabled = false;
                        cbProbenarten.Properties.Items.Last<DevExpress.XtraEditors.Controls.CheckedListBoxItem>().CheckState = System.Windows.Forms.CheckState.Unchecked;
                    }
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bnStarten_Click(object sender, EventArgs e)
        {
            List<int> jahreFeld = new();
            List<string> stoffeFeld = new();
            List<string> beprobungsarten = new();
            List<string> probenarten = new();

            // Flipped first, so true here means this click starts a run and false means a run was
            // already started.
            m_fgRechenlaufStarten = !m_fgRechenlaufStarten;

            using (FrachtBerechnung berechnung = new FrachtBerechnung())
            {
                if (m_fgRechenlaufStarten)
                {
                    // Stoffe 
                    stoffeFeld.AddRange(cbStoffe.Text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim()));
                    // Text holds the checked items joined by ';'; each empty list shows a message
                    // and flips the flag back so the next click still means start.
                    if (stoffeFeld.Count == 0)
                    {
                        MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "kein Stoff gewählt!"));
                        m_fgRechenlaufStarten = !m_fgRechenlaufStarten;
                        return;
                    }

                    // Beprobungsarten 
                    beprobungsarten.AddRange(cbBeprobungsarten.Text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim()));
                    if (beprobungsarten.Count == 0)
                    {
                        MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "keine Beprobungsart gewählt!"));
                        m_fgRechenlaufStarten = !m_fgRechenlaufStarten;
                        return;
                    }

                    // Probenarten 
                    probenarten.AddRange(cbProbenarten.Text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim()));
                    if (probenarten.Count == 0)
                    {
                        MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "keine Probenart gewählt!"));
                        m_fgRechenlaufStarten = !m_fgRechenlaufStarten;
                        return;
                    }

                    // Jahre 
                    foreach (string jahr in cbJahre.Text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        // Each piece goes through Convert.ToInt32, which accepts leading or
                        // trailing white space around the year.
                        jahreFeld.Add(Convert.ToInt32(jahr));
                    }
                    if (jahreFeld.Count == 0)
                    {
                        MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "kein Jahr gewählt!"));
                        m_fgRechenlaufStarten = !m_fgRechenlaufStarten;
                        return;
                    }



                    // From here the button offers cancelling and the four selection boxes are
                    // locked.
                    bnStarten.Image = Properties.Resources.Abbrechen16x16;
                    bnStarten.Text = m_Dol.Ueb("UDV", "Rechenlauf abbrechen");
                    cbStoffe.Enabled = false;
                    cbJahre.Enabled = false;
                    cbBeprobungsarten.Enabled = false;
                    cbProbenarten.Enabled = false;
                }
                else
                {
                    if (berechnung != null)
                    {
                        // Button2 makes No the default answer. Yes sets the shared cancel flag; No
                        // flips the flag back so the run stays marked as started.
                        if (System.Windows.Forms.MessageBox.Show(
                            m_Dol.Ueb("UDV", "Möchten Sie diesen Rechenlauf wirklich abbrechen?"),
                            m_Dol.Ueb("UDV", "MoRE-Rechenkern"),
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button2) ==
                                DialogResult.Yes
                            )
                        {
                            this.m_Abbruch.fgAbbruch = true;
                        }
                        else
                        {
                            m_fgRechenlaufStarten = !m_fgRechenlaufStarten;
                        }
                    }
                    return;
                }

                // The timer refreshes the elapsed-time label every 500 ms while the stopwatch
                // runs.
                this.timer1.Interval = 500;
                this.timer1.Start();
                this.m_StoppUhr.Start();

                berechnung.EinProgressBar = this.progressBar1;
                berechnung.AusAbbruch = this.m_Abbruch;
                berechnung.EinDol = this.m_Dol;
                // Values are appended to the calculation's lists rather than assigned to them.
                berechnung.EinGMSFeld.AddRange(this.EinGMSFeld);
                berechnung.EinJahreFeld.AddRange(jahreFeld);
                berechnung.EinStoffeFeld.AddRange(stoffeFeld);
                berechnung.EinBeprobungsarten.AddRange(beprobungsarten);
                berechnung.EinProbenarten.AddRange(probenarten);

                // Auswahl speichern
                Properties.Settings.Default.FrachtBerechnung_Stoffe = cbStoffe.Text;
                Properties.Settings.Default.FrachtBerechnung_Jahre = cbJahre.Text;
                Properties.Settings.Default.FrachtBerechnung_Beprobungsarten = cbBeprobungsarten.Text;
                Properties.Settings.Default.FrachtBerechnung_Probenarten = cbProbenarten.Text;
                // The selection is stored before Rechnen is called, so it is kept however the run
                // ends.
                Properties.Settings.Default.Save();


                berechnung.EinDB = this.EinDB;
                // Rechnen is called directly in this handler and the code after it runs only once
                // it returns; the form then closes.
                berechnung.Rechnen();


                this.timer1.Stop();
                this.Close();

                // A status of "ok" means success. Otherwise, a nonzero error count shows the
                // status text; with no errors, a nonzero warning count shows a warnings notice;
                // with neither, the status text is shown.
                if (berechnung.AusStatus == "ok")
                    System.Windows.Forms.MessageBox.Show(
                        m_Dol.Ueb("UDV", "keine Fehler gefunden"),
                        m_Dol.Ueb("UDV", "MoRE-Frachtberechnung"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                else
                {
                    if (berechnung.AusFehler != 0)
                        SYVELIO.MeldungsFenster.Zeigen(berechnung.AusStatus);
                    else
                    {
                        if (berechnung.AusWarnungen != 0)
                            System.Windows.Forms.MessageBox.Show(
                                m_Dol.Ueb("UDV", "keine Fehler gefunden, es wurden aber Warnungen ausgegeben"),
                                m_Dol.Ueb("UDV", "MoRE-Frachtberechnung"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk);
                        else
                            SYVELIO.MeldungsFenster.Zeigen(berechnung.AusStatus);

                    }
                }
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Formats only the Hours, Minutes and Seconds parts, so 1 h 2 min 5 s shows as
            // 01:02:05 and a run past 24 hours restarts the hour field at 00.
            this.lbZeit.Text = string.Format("{0:00}:{1:00}:{2:00}", this.m_StoppUhr.Elapsed.Hours, this.m_StoppUhr.Elapsed.Minutes, this.m_StoppUhr.Elapsed.Seconds);
        }

        /// <summary>
        /// Disposes the designer container, which owns timer1, and then the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls, and wires the Load handler, the timer tick and the
        /// button click that drive the rest of the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.GroupBox gbRechenlauf;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormFrachtBerechnung));
            this.lblStoffe = new System.Windows.Forms.Label();
            this.lblJahre = new System.Windows.Forms.Label();
            this.cbJahre = new DevExpress.XtraEditors.CheckedComboBoxEdit();
            this.cbStoffe = new DevExpress.XtraEditors.CheckedComboBoxEdit();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.lbZeit = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.bnStarten = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.lblBanner = new iGreen.Controls.uControls.uLabelX.uLabelX();
            this.cbBeprobungsarten = new DevExpress.XtraEditors.CheckedComboBoxEdit();
            this.lblBeprobungsart = new System.Windows.Forms.Label();
            this.cbProbenarten = new DevExpress.XtraEditors.CheckedComboBoxEdit();
            this.lblProbenart = new System.Windows.Forms.Label();
            gbRechenlauf = new System.Windows.Forms.GroupBox();
            gbRechenlauf.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbJahre.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbStoffe.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbBeprobungsarten.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbProbenarten.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // gbRechenlauf
            // 
            gbRechenlauf.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            gbRechenlauf.Controls.Add(this.lblStoffe);
            gbRechenlauf.Controls.Add(this.lblProbenart);
            gbRechenlauf.Controls.Add(this.lblBeprobungsart);
            gbRechenlauf.Controls.Add(this.lblJahre);
            gbRechenlauf.Controls.Add(this.cbProbenarten);
            gbRechenlauf.Controls.Add(this.cbBeprobungsarten);
            gbRechenlauf.Controls.Add(this.cbJahre);
            gbRechenlauf.Controls.Add(this.cbStoffe);
            gbRechenlauf.Location = new System.Drawing.Point(10, 81);
            gbRechenlauf.Name = "gbRechenlauf";
            gbRechenlauf.Size = new System.Drawing.Size(338, 158);
            gbRechenlauf.TabIndex = 14;
            gbRechenlauf.TabStop = false;
            // 
            // lblStoffe
            // 
            this.lblStoffe.AutoSize = true;
            this.lblStoffe.Location = new System.Drawing.Point(9, 24);
            this.lblStoffe.Name = "lblStoffe";
            this.lblStoffe.Size = new System.Drawing.Size(38, 13);
            this.lblStoffe.TabIndex = 21;
            this.lblStoffe.Text = "Stoffe:";
            // 
            // lblJahre
            // 
            this.lblJahre.AutoSize = true;
            this.lblJahre.Location = new System.Drawing.Point(9, 57);
            this.lblJahre.Name = "lblJahre";
            this.lblJahre.Size = new System.Drawing.Size(36, 13);
            this.lblJahre.TabIndex = 12;
            this.lblJahre.Text = "Jahre:";
            // 
            // cbJahre
            // 
            this.cbJahre.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbJahre.EditValue = "";
            this.cbJahre.Location = new System.Drawing.Point(91, 54);
            this.cbJahre.Name = "cbJahre";
            this.cbJahre.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
            this.cbJahre.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbJahre.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.cbJahre.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.cbJahre.Size = new System.Drawing.Size(228, 20);
            this.cbJahre.TabIndex = 22;
            // 
            // cbStoffe
            // 
            this.cbStoffe.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbStoffe.EditValue = "";
            this.cbStoffe.Location = new System.Drawing.Point(91, 21);
            this.cbStoffe.Name = "cbStoffe";
            this.cbStoffe.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
            this.cbStoffe.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbStoffe.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.cbStoffe.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.cbStoffe.Size = new System.Drawing.Size(228, 20);
            this.cbStoffe.TabIndex = 20;
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.progressBar1.Location = new System.Drawing.Point(8, 272);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(343, 38);
            this.progressBar1.Step = 1;
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar1.TabIndex = 2;
            // 
            // lbZeit
            // 
            this.lbZeit.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.lbZeit.AutoSize = true;
            this.lbZeit.Location = new System.Drawing.Point(155, 256);
            this.lbZeit.Name = "lbZeit";
            this.lbZeit.Size = new System.Drawing.Size(49, 13);
            this.lbZeit.TabIndex = 9;
            this.lbZeit.Text = "00:00:00";
            this.lbZeit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // bnStarten
            // 
            this.bnStarten.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.bnStarten.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.bnStarten.Image = global::MoRE.Rechenkern.Properties.Resources.Ausfuehren16x16_2;
            this.bnStarten.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bnStarten.Location = new System.Drawing.Point(108, 344);
            this.bnStarten.Name = "bnStarten";
            this.bnStarten.Size = new System.Drawing.Size(141, 30);
            this.bnStarten.TabIndex = 8;
            this.bnStarten.Text = "Rechenlauf ausführen";
            this.bnStarten.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.bnStarten.UseVisualStyleBackColor = true;
            this.bnStarten.Click += new System.EventHandler(this.bnStarten_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::MoRE.Rechenkern.Properties.Resources.kopfzeile_dialog;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(362, 80);
            this.pictureBox1.TabIndex = 15;
            this.pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(216, 7);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(132, 73);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox2.TabIndex = 13;
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pictureBox3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(0, 328);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(362, 59);
            this.pictureBox3.TabIndex = 16;
            this.pictureBox3.TabStop = false;
            // 
            // lblBanner
            // 
            this.lblBanner.BorderColor = System.Drawing.Color.Black;
            this.lblBanner.BorderDashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            this.lblBanner.BorderStyle = iGreen.Controls.uControls.uLabelX.Common.BorderStyles.None;
            this.lblBanner.BorderWidth = 1F;
            this.lblBanner.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblBanner.ForeColor = System.Drawing.Color.White;
            this.lblBanner.Image = null;
            this.lblBanner.Location = new System.Drawing.Point(22, 16);
            this.lblBanner.Name = "lblBanner";
            this.lblBanner.Size = new System.Drawing.Size(236, 42);
            this.lblBanner.Text = "Rechenlauf ausführen";
            this.lblBanner.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbBeprobungsarten
            // 
            this.cbBeprobungsarten.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbBeprobungsarten.EditValue = "";
            this.cbBeprobungsarten.Location = new System.Drawing.Point(91, 87);
            this.cbBeprobungsarten.Name = "cbBeprobungsart";
            this.cbBeprobungsarten.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
            this.cbBeprobungsarten.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbBeprobungsarten.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.cbBeprobungsarten.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.cbBeprobungsarten.Size = new System.Drawing.Size(228, 20);
            this.cbBeprobungsarten.TabIndex = 22;
            // 
            // lblBeprobungsart
            // 
            this.lblBeprobungsart.AutoSize = true;
            this.lblBeprobungsart.Location = new System.Drawing.Point(9, 90);
            this.lblBeprobungsart.Name = "lblBeprobungsart";
            this.lblBeprobungsart.Size = new System.Drawing.Size(79, 13);
            this.lblBeprobungsart.TabIndex = 12;
            this.lblBeprobungsart.Text = "Beprobungsart:";
            // 
            // cbProbenarten
            // 
            this.cbProbenarten.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbProbenarten.EditValue = "";
            this.cbProbenarten.Location = new System.Drawing.Point(91, 120);
            this.cbProbenarten.Name = "cbProbenart";
            this.cbProbenarten.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
            this.cbProbenarten.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbProbenarten.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.cbProbenarten.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.cbProbenarten.Size = new System.Drawing.Size(228, 20);
            this.cbProbenarten.TabIndex = 22;
            // 
            // lblProbenart
            // 
            this.lblProbenart.AutoSize = true;
            this.lblProbenart.Location = new System.Drawing.Point(9, 123);
            this.lblProbenart.Name = "lblProbenart";
            this.lblProbenart.Size = new System.Drawing.Size(56, 13);
            this.lblProbenart.TabIndex = 12;
            this.lblProbenart.Text = "Probenart:";
            // 
            // FormFrachtBerechnung
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(362, 386);
            this.Controls.Add(this.lblBanner);
            this.Controls.Add(this.bnStarten);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(gbRechenlauf);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.lbZeit);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.pictureBox3);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(378, 425);
            this.MinimizeBox = false;
            this.Name = "FormFrachtBerechnung";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MoRE: Frachtberechnung";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FormFrachtBerechnung_Load);
            gbRechenlauf.ResumeLayout(false);
            gbRechenlauf.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbJahre.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbStoffe.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbBeprobungsarten.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbProbenarten.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
