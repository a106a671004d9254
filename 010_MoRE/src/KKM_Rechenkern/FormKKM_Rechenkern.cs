/*
 * Dialog that sets up and starts one calculation run of the KKM calculation kernel over the
 * objects in EinObjektFeld. On load it translates the captions and fills the batch list from the
 * database. Selecting a batch makes the kernel load it and list its substances. The scenario, time
 * and result-set controls each refill their own lists through their event handlers.
 * bnStarten_Click serves as both start and cancel button. Starting checks the inputs, locks the
 * controls, copies the choices into the shared kernel instance, saves them to the application
 * settings, runs the kernel synchronously, reports the outcome and closes the dialog. EinDB and
 * m_Dol must be set before the form loads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Text.RegularExpressions;

using SYVELIO;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using iGreen.Controls.uControls.uLabelX.Common;

using MoRE.Rechenkern;
using Properties = MoRE.Rechenkern.Properties;

namespace MoRE.KKM_Rechenkern
{
    public partial class FormKKM_Rechenkern : Form
    {
        /// <summary>
        /// One kernel instance for the dialog's whole life: the batch handler initialises it on
        /// each batch change, and the start button then configures and runs the same instance.
        /// </summary>
        private KKM_Rechenkern m_KKMRechenkern = new KKM_Rechenkern();

        /// <summary>
        /// Measures the run's elapsed time; timer1_Tick reads it every 500 ms to refresh lbZeit.
        /// </summary>
        private Stopwatch m_StoppUhr = new Stopwatch();

        /// <summary>
        /// Database access shared with the kernel; Load reads its Provider to choose the SQL
        /// dialect, so it must be assigned before the form is shown.
        /// </summary>
        public DBFactory EinDB;
        /// <summary>
        /// Translator for all captions and messages; Load calls it first, so it must be set before
        /// the form is shown.
        /// </summary>
        public Dolmetscher m_Dol;
        /// <summary>
        /// Objects handed to the kernel for the run; its count also decides whether the verbose-log
        /// warning appears.
        /// </summary>
        public List<KKM_Rechenkern.ObjektInfo> EinObjektFeld { get; set; }
        /// <summary>
        /// Start/cancel toggle: flipped on every button click, and flipped back on each start path
        /// that aborts, so the next click tries to start again.
        /// </summary>
        private bool m_fgRechenlaufStarten;
        /// <summary>
        /// Cancel object handed to the kernel as AusAbbruch; the cancel branch sets its fgAbbruch
        /// flag through the kernel.
        /// </summary>
        private AbbruchKlasse m_Abbruch = new AbbruchKlasse();
        /// <summary>
        /// Stays at its default value unless Load finds "SQLite" in the provider string; the SQL
        /// builders then wrap schema.table names in double quotes so SQLite reads them as a single
        /// identifier.
        /// </summary>
        private DBMS m_DBMS;

        /// <summary>
        /// Matches only the placeholder texts "YYYY", "YYYY-MM" and "YYYY-MM-DD", so the time
        /// handlers can tell a placeholder from a real entry.
        /// </summary>
        private const string _datumsMuster = "^Y{4}(-M{2}(-D{2})?)?$";

        /// <summary>
        /// Maps each translated scenario kind label (shown in cbSzenarioArt) to its numeric
        /// szenario_art value (used in SQL and passed to the kernel); filled in Load with kinds 1
        /// and 2.
        /// </summary>
        private List<KeyValuePair<string, int>> m_SzenarioArtFeld = new List<KeyValuePair<string, int>>();

        public FormKKM_Rechenkern()
        {
            // Creates the controls, and wires their event handlers, before anything else touches
            // them.
            InitializeComponent();

            // Starts with an empty list of initial capacity 1000; callers may add to it or replace
            // it through the public setter.
            EinObjektFeld = new List<KKM_Rechenkern.ObjektInfo>(1000);
        }

        /// <summary>
        /// Order matters here: the captions are translated first, then the batch list is filled,
        /// and selecting a batch fires the substance loading. The time texts are restored before a
        /// time radio button is checked, so its handler sees the restored values and keeps them.
        /// </summary>
        private void FormKKM_Rechenkern_Load(object sender, EventArgs e)
        {
            string SQL = "";

            // Dolmetscher-Texte einsetzen
            //
            this.Text = m_Dol.Ueb("UDV", this.Text);
            // Each caption is passed through the translator with the "UDV" context; the designer
            // text serves as the lookup key.
            lblBanner.Text = m_Dol.Ueb("UDV", lblBanner.Text);
            lblRechenstapel.Text = m_Dol.Ueb("UDV", lblRechenstapel.Text);
            lblStoffe.Text = m_Dol.Ueb("UDV", lblStoffe.Text);
            lbZeit.Text = m_Dol.Ueb("UDV", lbZeit.Text);
            lbVonZeit.Text = m_Dol.Ueb("UDV", lbVonZeit.Text);
            lbBisZeit.Text = m_Dol.Ueb("UDV", lbBisZeit.Text);
            rbJahre.Text = m_Dol.Ueb("UDV", rbJahre.Text);
            rbMonate.Text = m_Dol.Ueb("UDV", rbMonate.Text);
            rbTage.Text = m_Dol.Ueb("UDV", rbTage.Text);

            rbRechenlauf.Text = m_Dol.Ueb("UDV", rbRechenlauf.Text);
            rbErgebnisSatz.Text = m_Dol.Ueb("UDV", rbErgebnisSatz.Text);

            lbArt.Text = m_Dol.Ueb("UDV", lbArt.Text);
            lbSzenarioName.Text = m_Dol.Ueb("UDV", lbSzenarioName.Text);
            ckSzenario.Text = m_Dol.Ueb("UDV", ckSzenario.Text);

            // Tooltips show the expected input format for each time granularity.
            System.Windows.Forms.ToolTip tt = new System.Windows.Forms.ToolTip();

            tt.SetToolTip(rbJahre, "Format: YYYY");
            tt.SetToolTip(rbMonate, "Format: YYYY-MM");
            tt.SetToolTip(rbTage, "Format: YYYY-MM-DD");
            cbProtokollAusfuehrlich.Text = m_Dol.Ueb("UDV", cbProtokollAusfuehrlich.Text);
            bnStarten.Text = m_Dol.Ueb("UDV", bnStarten.Text);

            // Szenario-Arten in Array übertragen
            m_SzenarioArtFeld.Add(new KeyValuePair<string, int>(m_Dol.Ueb("Maßnahmenkombination"), 1));
            // Only these two kinds are known; scenario kinds from the database with any other
            // number are not offered in ckSzenario_CheckedChanged.
            m_SzenarioArtFeld.Add(new KeyValuePair<string, int>(m_Dol.Ueb("Variante"), 2));

            // DBMS ermitteln
            if (Regex.IsMatch(EinDB.Provider, "SQLite", RegexOptions.IgnoreCase))
            {
                // Any other provider keeps the default DBMS value, and table names stay unquoted.
                m_DBMS = DBMS.SQLite;
            }

            // Alle Rechenstapel auflisten
            //
            SQL =
                $@"
SELECT 
  bezeichnung 
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : String.Empty)}kkm_berechnung.t_rechenstapel_vwg{(m_DBMS == DBMS.SQLite ? "\"" : String.Empty)} 
ORDER BY 
  bezeichnung "
            ;

            // If the batch list cannot be read, the dialog closes at once, because nothing can be
            // calculated without a batch.
            if (!EinDB.SQLAbfrage(SQL))
            {
                Close();
                return;
            }
            // BeginUpdate/EndUpdate batch the inserts into one redraw; the finally block makes
            // sure the update is ended and the reader closed even if reading throws.
            ComboBoxItemCollection coll = cbRechenstapel.Properties.Items;
            coll.BeginUpdate();
            try
            {
                while (EinDB.Reader.Read())
                {
                    coll.Add(EinDB.Reader["bezeichnung"].ToString());
                }
            }
            finally
            {
                coll.EndUpdate();
                EinDB.Reader.Close();
            }
            // Restores the last used batch if it still exists. Setting SelectedIndex fires
            // cbRechenstapel_SelectedIndexChanged, which loads that batch's substances.
            if (Properties.Settings.Default.KKM_Rechenstapel != "")
            {
                int iIndex = coll.IndexOf(Properties.Settings.Default.KKM_Rechenstapel);
                if (iIndex >= 0)
                {
                    cbRechenstapel.SelectedIndex = iIndex;
                }
            }
            // Falls back to the first batch when no saved batch matched, so the substance list is
            // filled whenever any batch exists.
            if (cbRechenstapel.SelectedIndex < 0 && coll.Count != 0)
            {
                cbRechenstapel.SelectedIndex = 0;
            }

            // Zeiten ...
            if (Properties.Settings.Default.KKM_ZeitVon != "")
            {
                // Restored texts are real values, so they do not match _datumsMuster and survive
                // the CheckedChanged handler fired just below.
                tbZeitVon.Text = Properties.Settings.Default.KKM_ZeitVon;
                tbZeitBis.Text = Properties.Settings.Default.KKM_ZeitBis;
                // The granularity follows the number of dash-separated parts of the saved start
                // time: "2016-01-31" has 3 parts (days), "2016-07" has 2 (months), and "2016" has
                // 1 (years).
                string[] arr = tbZeitVon.Text.Split(new Char[] { '-' });
                if (arr.Length == 3)
                {
                    rbTage.Checked = true;
                }
                else if (arr.Length == 2)
                {
                    rbMonate.Checked = true;
                }
                else
                {
                    rbJahre.Checked = true;
                }
            }
            else
            {
                // With no saved time, checking Jahre makes rbJahre_CheckedChanged put the "YYYY"
                // placeholder into both empty boxes.
                rbJahre.Checked = true;
            }

            // ErgebnisSatz oder Rechenlauf
            if (Properties.Settings.Default.KKM_ErgebnisSatz_Eintraege != "")
            {
                // Checking a radio button fires its CheckedChanged handler, which fills
                // cbErgebnisSatz and restores the saved entry.
                rbErgebnisSatz.Checked = true;
            }
            else if (Properties.Settings.Default.KKM_Rechenlauf_Eintraege != "")
            {
                rbRechenlauf.Checked = true;
            }
            else
            {
                rbRechenlauf.Checked = true;
            }
        }

        /// <summary>
        /// prueft ob der String im Format YYYY ist
        /// </summary>
        private Boolean IstJahrOk(string JahrEin)
        {
            // Trims first so surrounding blanks do not fail the anchored pattern; only the years
            // 1900–2099 pass.
            JahrEin = JahrEin.Trim();
            return Regex.IsMatch(JahrEin, "^(19|20)\\d\\d$");
        }

        /// <summary>
        /// prueft ob der String im Format YYYY-MM ist
        /// </summary>
        private Boolean IstMonatOk(string MonatEin)
        {
            // Accepts years 1900–2099 with a two-digit month 01–12, for example "2016-07".
            MonatEin = MonatEin.Trim();
            return Regex.IsMatch(MonatEin, "^(19|20)\\d\\d\\-(0[1-9]|1[0-2])$");
        }

        /// <summary>
        /// prueft ob der String im Format YYYY-MM-DD ist und formaler Datumsformat
        /// </summary>
        private Boolean IstTagOk(string TagEin)
        {
            // The pattern only limits the day to 01–31, so "2015-02-30" passes it; the DateTime
            // constructor then throws ArgumentOutOfRangeException for that date, and the method
            // returns false.
            TagEin = TagEin.Trim();
            if (! Regex.IsMatch(TagEin, "^(19|20)\\d\\d\\-(0[1-9]|1[0-2])-(0[1-9]|[12][0-9]|3[0-1])$"))
            {
                return false;
            }
            string[] Datum = TagEin.Split(new Char[] {'-'});
            try
            {
                DateTime ZdpDatum = new DateTime(Convert.ToInt16(Datum[0]), Convert.ToInt16(Datum[1]), Convert.ToInt16(Datum[2]));
                // Datum OK
                return true;
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }
        }

        /// <summary>
        /// The first click starts a run; a click during the run takes the cancel branch. Every
        /// validation failure toggles the flag back and returns, so the controls stay unlocked and
        /// the next click starts again.
        /// </summary>
        private void bnStarten_Click(object sender, EventArgs e)
        {
            string sRechenstapel = "";

            // Button 'Rechenlauf starten' / 'Rechenlauf abbrechen' steuern
            //
            m_fgRechenlaufStarten = !(m_fgRechenlaufStarten);

            if (m_fgRechenlaufStarten)
            {
                #region Rechenlauf starten
                // Protokoll ausführlich ...

                // ... Warnung anzeigen
                //
                if (cbProtokollAusfuehrlich.Checked && this.EinObjektFeld.Count > 100)
                {
                    // Asks for confirmation only when verbose logging meets more than 100 objects;
                    // Button2 makes "No" the default answer.
                    if (MessageBox.Show(String.Format(m_Dol.Ueb("UDV", "Möchten Sie wirklich {0} Gewässerobjekte mit ausführlichem Protokoll berechnen?"), this.EinObjektFeld.Count),
                        m_Dol.Ueb("UDV", "MoRE-Rechenkern"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.No)
                    {
                        // Button 'Rechenlauf starten' / 'Rechenlauf abbrechen' steuern
                        //
                        m_fgRechenlaufStarten = !(m_fgRechenlaufStarten);

                        return;
                    }
                }

                // Zeiten prüfen
                if (rbJahre.Checked)
                {
                    // Only the granularity whose radio button is checked is validated; both the
                    // "von" and "bis" boxes must pass.
                    if (!IstJahrOk(tbZeitVon.Text))
                    {
                        MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Eingabe für 'von Jahr' nicht korrekt!\n\nErwartet wird z.B.: '2016'"));
                        // Button 'Rechenlauf starten' / 'Rechenlauf abbrechen' steuern
                        //
                        m_fgRechenlaufStarten = !(m_fgRechenlaufStarten);

                        return;
                    }
                    if (!IstJahrOk(tbZeitBis.Text))
                    {
                        MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Eingabe für 'bis Jahr' nicht korrekt!\n\nErwartet wird z.B.: '2016'"));
                        // Button 'Rechenlauf starten' / 'Rechenlauf abbrechen' steuern
                        //
                        m_fgRechenlaufStarten = !(m_fgRechenlaufStarten);

                        return;
                    }
                }
                else if (rbMonate.Checked)
                {
                    if (!IstMonatOk(tbZeitVon.Text))
                    {
                        MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Eingabe für 'von Monat' nicht korrekt!\n\nErwartet wird z.B.: '2016-07'"));
                        // Button 'Rechenlauf starten' / 'Rechenlauf abbrechen' steuern
                        //
                        m_fgRechenlaufStarten = !(m_fgRechenlaufStarten);

                        return;
                    }
                    if (!IstMonatOk(tbZeitBis.Text))
                    {
                        MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Eingabe für 'bis Monat' nicht korrekt!\n\nErwartet wird z.B.: '2016-07'"));
                        // Button 'Rechenlauf starten' / 'Rechenlauf abbrechen' steuern
                        //
                        m_fgRechenlaufStarten = !(m_fgRechenlaufStarten);

                        return;
                    }
                }
                else if (rbTage.Checked)
                {
                    if (!IstTagOk(tbZeitVon.Text))
                    {
                        MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Eingabe für 'von Tag' nicht korrekt!\n\nErwartet wird z.B.: '2016-01-31'"));
                        // Button 'Rechenlauf starten' / 'Rechenlauf abbrechen' steuern
                        //
                        m_fgRechenlaufStarten = !(m_fgRechenlaufStarten);

                        return;
                    }
                    if (!IstTagOk(tbZeitBis.Text))
                    {
                        MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Eingabe für 'bis Tag' nicht korrekt!\n\nErwartet wird z.B.: '2016-01-31'"));
                        // Button 'Rechenlauf starten' / 'Rechenlauf abbrechen' steuern
                        //
                        m_fgRechenlaufStarten = !(m_fgRechenlaufStarten);

                        return;
                    }
                }

                // Rechenstapel?
                if (cbRechenstapel.SelectedItem == null)
                {
                    // The batch list disables text entry, so a batch exists only through
                    // selection; with none selected there is nothing to run.
                    MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "keinen Rechenstapel gewählt!"));

                    // Button 'Rechenlauf starten' / 'Rechenlauf abbrechen' steuern
                    //
                    m_fgRechenlaufStarten = !(m_fgRechenlaufStarten);

                    return;
                }
                else
                {
                    // Kept here and passed to the kernel as EinRechenstapel further down.
                    sRechenstapel = cbRechenstapel.SelectedItem.ToString();
                }

                // Szenarienabfrage gewählt und nichts ausgewählt
                if (ckSzenario.Checked && (string.IsNullOrEmpty(cbSzenarioArt.Text) || (string.IsNullOrEmpty(cbSzenarioName.Text))))
                {
                    // With scenarios on, both a kind and a name must be chosen before a run can
                    // start.
                    MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "kein Szenario gewählt!"));
                    // Button 'Rechenlauf starten' / 'Rechenlauf abbrechen' steuern
                    //
                    m_fgRechenlaufStarten = !(m_fgRechenlaufStarten);

                    return;
                }
                // The kind text must be one of the translated labels in m_SzenarioArtFeld,
                // otherwise there is no numeric key for the kernel.
                if (ckSzenario.Checked && !m_SzenarioArtFeld.Any(sz => sz.Key == cbSzenarioArt.Text))
                {
                    MeldungsFenster.Zeigen(m_Dol.Ueb("kann Schlüssel zu Szenarioname nicht finden!"));
                    m_fgRechenlaufStarten = !(m_fgRechenlaufStarten);

                    return;
                }
                #endregion
                #region Steuerelemente für Rechenlauf sperren
                // Button mit Image versehen ...
                //
                bnStarten.Image = Properties.Resources.Abbrechen16x16;
                // From here on the button acts as the cancel button until the dialog closes.
                bnStarten.Text = m_Dol.Ueb("UDV", "Rechenlauf abbrechen");

                // Controls sperren
                cbRechenstapel.Enabled = false;
                // All selection controls are locked so the inputs cannot change while the kernel
                // runs.
                cbStoffe.Enabled = false;

                rbJahre.Enabled = false;
                rbMonate.Enabled = false;
                rbTage.Enabled = false;
                tbZeitVon.Enabled = false;
                tbZeitBis.Enabled = false;

                rbErgebnisSatz.Enabled = false;
                rbRechenlauf.Enabled = false;
                cbErgebnisSatz.Enabled = false;

                cbSzenarioArt.Enabled = false;
                cbSzenarioName.Enabled = false;

                cbProtokollAusfuehrlich.Enabled = false;      
                #endregion

            }
            else
            {
                #region Rechenlauf abbrechen?
                // ja -> Abbruch auslösen
                //
                if (m_KKMRechenkern != null)
                {
                    // The flag set here is read by the kernel through the shared cancel object;
                    // the run is not stopped from this handler.
                    if (MessageBox.Show(m_Dol.Ueb("UDV", $"Möchten Sie diesen Rechenlauf wirklich abbrechen?"),
                        m_Dol.Ueb("UDV", "MoRE-Rechenkern"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
                    {
                        // Only sets the cancel flag; the start click that is still running handles
                        // stopping the timer and closing the dialog.
                        m_KKMRechenkern.AusAbbruch.fgAbbruch = true;
                    }
                }
                // The cancel branch never falls through into the run setup below.
                return;
                #endregion
            }

            // 0,5 Sekunden-Intervall für Anzeige verstrichene Zeit
            //
            timer1.Interval = 500;
            // The timer only updates the time display; it is stopped right after Rechnen returns.
            timer1.Start();

            // Stoppuhr für Rechenlauf starten
            //
            m_StoppUhr.Start();

            // Rechenlauf starten
            //
            m_KKMRechenkern.EinProgressBar = progressBar1;
            // The kernel receives the shared cancel object before the run, so the cancel branch
            // can reach it.
            m_KKMRechenkern.AusAbbruch = m_Abbruch;
            m_KKMRechenkern.EinDol = m_Dol;
            m_KKMRechenkern.EinObjektFeld = this.EinObjektFeld;

            m_KKMRechenkern.EinDB = EinDB;
            m_KKMRechenkern.EinRechenstapel = sRechenstapel;

            // Stoff-Filter durch RegEx-Split der Checked ListBox einrichten
            string[] teileStoff = Regex.Split(cbStoffe.Text, ",");
            foreach (string teil in teileStoff)
            {
                // Entries are only ever set to true here; filter keys already held by the shared
                // instance are not removed.
                m_KKMRechenkern.EinStoffFilter[teil.Trim()] = true;
            }

            // Zeitbereich Anfang/Ende mitgeben
            Int32 ZeitVon = Convert.ToInt32(tbZeitVon.Text.Replace("-", ""));
            Int32 ZeitBis = Convert.ToInt32(tbZeitBis.Text.Replace("-", ""));
            m_KKMRechenkern.EinZeitVon = ZeitVon;
            m_KKMRechenkern.EinZeitBis = ZeitBis;

            // Ergebnissatz oder Rechenlauf kann angegeben werden und bestimmt das Speicherverhalten im KKM-Rechenkern
            if (rbErgebnisSatz.Checked)
            {
                // List entries have the form "id: label", so the leading digits are the id; for
                // example "17: Basis" yields 17. If nothing is selected, no id is passed.
                Match MatchKKM_Az = Regex.Match(Convert.ToString(cbErgebnisSatz.SelectedItem), @"^\d+");
                if (MatchKKM_Az.Success)
                {
                    m_KKMRechenkern.EinEintraegeErgebnisSatz = Convert.ToInt32(MatchKKM_Az.Value);
                }
            }
            else
            {
                // Same parsing as above, but the id is passed as a calculation run id.
                Match MatchKKM_Az = Regex.Match(Convert.ToString(cbErgebnisSatz.SelectedItem), @"^\d+");
                if (MatchKKM_Az.Success)
                {
                    m_KKMRechenkern.EinEintraegeRechenlauf = Convert.ToInt32(MatchKKM_Az.Value);
                }
            }

            // Speicherung der letzten Controleinstellung aus Dialog
            Properties.Settings.Default.KKM_ZeitVon = tbZeitVon.Text;
            Properties.Settings.Default.KKM_ZeitBis = tbZeitBis.Text;
            Properties.Settings.Default.KKM_StoffFilter = cbStoffe.Text;
            Properties.Settings.Default.KKM_Rechenstapel = cbRechenstapel.Text;
            // Only one of the two entry settings stays non-empty; Load and
            // rbErgebnisSatz_CheckedChanged use that to pick the radio button and the list entry.
            if (rbErgebnisSatz.Checked)
            {
                Properties.Settings.Default.KKM_ErgebnisSatz_Eintraege = Convert.ToString(cbErgebnisSatz.SelectedItem);
                Properties.Settings.Default.KKM_Rechenlauf_Eintraege = "";
            }
            else
            {
                Properties.Settings.Default.KKM_ErgebnisSatz_Eintraege = "";
                Properties.Settings.Default.KKM_Rechenlauf_Eintraege = Convert.ToString(cbErgebnisSatz.SelectedItem);
            }
            Properties.Settings.Default.KKM_Szenario = cbSzenarioName.Text;
            Properties.Settings.Default.Save();

           // Szenario-Art finden
           if (ckSzenario.Checked)
           {
                // Turns the chosen translated label back into its numeric kind, for example the
                // label for "Variante" gives 2.
                var SzArtAuswahl = m_SzenarioArtFeld.Where(sz => sz.Key == cbSzenarioArt.Text).Select(sz => sz.Value);
                if (SzArtAuswahl.Count() > 0)
                {
                    m_KKMRechenkern.EinSzenarioArt = SzArtAuswahl.ElementAt(0);
                } 
                else
                {
                    MeldungsFenster.Zeigen(m_Dol.Ueb("kann Schlüssel zu Szenarioname nicht finden!"));
                    // Returns without running the kernel and without closing the dialog.
                    return;
                }
                m_KKMRechenkern.EinSzenarioName = cbSzenarioName.Text;
           }
           
            // Protokoll ausführlich
            //
            m_KKMRechenkern.EinProtokollAusfuehrlich = cbProtokollAusfuehrlich.Checked;

            //  X-Rechenlauf für Objektliste durchführen !!!
            //
            m_KKMRechenkern.Rechnen();

            // 0,5 Sekunden-Intervall für Anzeige verstrichene Zeit stoppen
            //
            timer1.Stop();

            // nach Rechenlauf kann Meldung oder Ergebnissatz gesetzt werden
            if (m_KKMRechenkern.AusStatus == "ok")
            {
                MessageBox.Show(m_Dol.Ueb("UDV", "keine Fehler gefunden"), m_Dol.Ueb("UDV", "MoRE-Rechenkern"),
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else if (m_KKMRechenkern.AusFehler != 0)
            {
                MeldungsFenster.Zeigen(m_KKMRechenkern.AusStatus);
            }
            else if (m_KKMRechenkern.AusWarnungen != 0)
            {
                MessageBox.Show(m_Dol.Ueb("UDV", "keine Fehler gefunden, es wurden aber Warnungen ausgegeben"),
                    m_Dol.Ueb("UDV", "MoRE-Rechenkern"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else if (m_KKMRechenkern.AusStatus != "ok")
            {
                MeldungsFenster.Zeigen(m_KKMRechenkern.AusStatus);
            }

            // The dialog closes after every finished run, whatever its outcome.
            Close();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Shows elapsed time as hh:mm:ss; Elapsed.Hours is only the hour part of a day, so
            // runs of 24 hours or more start again at 00.
            lbZeit.Text = String.Format("{0:00}:{1:00}:{2:00}",
                m_StoppUhr.Elapsed.Hours, m_StoppUhr.Elapsed.Minutes, m_StoppUhr.Elapsed.Seconds);
        }

        /// <summary>
        /// Loads the selected batch into the kernel and rebuilds the substance list from the
        /// substances the kernel reports for it.
        /// </summary>
        private void cbRechenstapel_SelectedIndexChanged(object sender, EventArgs e)
        {
            Dictionary<string, bool> feldStoffWhitelist = new Dictionary<string, bool>();

            using (new SYVELIO.WarteMausZeiger(this))
            {
                // The kernel needs the dialect, the database and the translator before
                // InitRechenstapel can read the batch.
                m_KKMRechenkern.m_DBMS = m_DBMS;
                m_KKMRechenkern.EinDB = EinDB;
                m_KKMRechenkern.EinDol = m_Dol;
                // If the batch cannot be initialised, the previous substance list stays as it is.
                if (m_KKMRechenkern.InitRechenstapel(cbRechenstapel.Text, "", 1))
                {
                    Int32 Auswahl = 0;
                    // Only a warning: a batch whose calculation paths use more than one substance
                    // group can still be run.
                    if (m_KKMRechenkern.AusStoffGruppen.Count > 1)
                    {
                        string Gruppen = String.Format(m_Dol.Ueb("UDV",
                            "Der Rechenstapel enthält Rechenwege mit {0} verschiedenen Stoffgruppen") + ":\n",
                            m_KKMRechenkern.AusStoffGruppen.Count);
                        foreach (string Gruppe in m_KKMRechenkern.AusStoffGruppen)
                        {
                            Gruppen += "  - " + Gruppe + "\n";
                        }
                        System.Windows.Forms.MessageBox.Show(Gruppen, m_Dol.Ueb("UDV", "Warnung"),
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Warning);
                    }

                    cbStoffe.Properties.Items.Clear();

                    // if stoff ist in konfigurierter whitelist, dann anzeigen
                    string[] whitelist = Regex.Split(Properties.Settings.Default.StoffFilter, ",");
                    foreach (string sStoff in whitelist)
                    {
                        if (sStoff.Trim() != "")
                        {
                            feldStoffWhitelist[sStoff.Trim()] = true;
                        }
                    }

                    // With an empty whitelist every substance is checked; otherwise only listed
                    // ones are checked. For whitelist "N,P" and substances N, P, Cd, the
                    // substances N and P are checked, Cd is unchecked, and Auswahl ends at 2.
                    foreach (string Stoff in m_KKMRechenkern.AusStoffe)
                    {
                        // wenn die whitelist nicht leer ist, und der Stoff sich nicht konfiguriert ist: unchecked einfügen
                        // wenn die whitelist ist leer : alle checked einfügen
                        if ((feldStoffWhitelist.Count > 0) && (!feldStoffWhitelist.ContainsKey(Stoff)))
                        {
                            cbStoffe.Properties.Items.Add(Stoff, CheckState.Unchecked, true);
                        }
                        else
                        {
                            cbStoffe.Properties.Items.Add(Stoff, CheckState.Checked, true);
                            Auswahl = Auswahl + 1;
                        }
                    }

                    // wenn keine Stoffe checked ist: ersten Stoff checked setzen
                    if ((Auswahl == 0) && (cbStoffe.Properties.Items.Count > 0))
                    {
                        // Makes sure at least one substance is selected whenever the list is not
                        // empty; the text is set too, since the start button reads the selection
                        // from the text.
                        cbStoffe.Properties.Items[0].CheckState = System.Windows.Forms.CheckState.Checked;
                        cbStoffe.Text = cbStoffe.Properties.Items[0].Value.ToString();
                    }

                    // on Stoffe-Properties
                    // setzt das Zeichen, das als Trennzeichen zwischen den CheckedListBoxelementen verwendet wird 
                    // in der Textbox zwischen dem Text der einzelnen Items. 
                    // Das Zeichen Char.MinValue entfernt das Trennzeichen zwischen den Items.
                    cbStoffe.Properties.SeparatorChar = ',';

                    // Sonderfall: Stoffliste ist leer, also Stoffauswahl sperren
                    //
                    if (m_KKMRechenkern.AusStoffe.Count() == 0)
                    {
                        cbStoffe.Enabled = false;
                    }
                    else
                    {
                        cbStoffe.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the scenario kind list whenever the checkbox changes; unchecking disables and
        /// clears both scenario boxes.
        /// </summary>
        private void ckSzenario_CheckedChanged(object sender, EventArgs e)
        {
            cbSzenarioArt.Properties.Items.Clear();

            if (ckSzenario.Checked)
            {
                cbSzenarioArt.Enabled = true;
                cbSzenarioName.Enabled = true;

                // Counts scenarios per kind so that only kinds that actually have scenarios are
                // offered.
                string SQL = $@"
SELECT 
  szenario_art, 
  count(*)
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : String.Empty)}kkm_szenarien.v_szenarien{(m_DBMS == DBMS.SQLite ? "\"" : String.Empty)} 
GROUP BY 
  szenario_art
HAVING 
  count(*) > 0
ORDER BY 
  szenario_art "
                ;

                if (!EinDB.SQLAbfrage(SQL))
                {
                    // On a failed query both boxes stay enabled with an empty kind list.
                    return;
                }
                ComboBoxItemCollection coll = cbSzenarioArt.Properties.Items;
                coll.BeginUpdate();
                while (EinDB.Reader.Read())
                {
                    int iSzenarioArt = Convert.ToInt32(EinDB.Reader[0]);

                    // Turns the numeric kind from the database into its translated label; kinds
                    // missing from m_SzenarioArtFeld are skipped.
                    var SzAuswahl = m_SzenarioArtFeld.Where(sz => sz.Value == iSzenarioArt).Select(sz => sz.Key);
                    if (SzAuswahl.Count() > 0)
                    {
                        coll.Add(SzAuswahl.ElementAt(0));
                    }
                }
                coll.EndUpdate();
                EinDB.Reader.Close();

                if (coll.Count > 0)
                {
                    if (Properties.Settings.Default.KKM_SzenarioArt != "")
                    {
                        cbSzenarioArt.SelectedText = Properties.Settings.Default.SzenarioArt;
                    }
                    if (cbSzenarioArt.SelectedIndex < 0 && coll.Count != 0)
                    {
                        cbSzenarioArt.SelectedIndex = 0;
                    }
                    // Called directly so that the name list is loaded for the preselected kind
                    // even when the index change raised no event.
                    cbArt_SelectedIndexChanged(null, null);
                } else
                {
                    // No kind has scenarios, so both boxes are emptied and locked even though the
                    // checkbox stays checked.
                    cbSzenarioName.Enabled = false;

                    cbSzenarioArt.Text = "";
                    cbSzenarioArt.Enabled = false; 

                    cbSzenarioName.Text = "";
                    cbSzenarioName.Enabled = false;
                }

                return;
            }

            // Szenario ist nicht selektiert
            cbSzenarioArt.Enabled = false;
            cbSzenarioName.Enabled = false;

            cbSzenarioArt.Text = "";
            cbSzenarioName.Text = "";
        }

        /// <summary>
        /// Loads the scenario names for the selected kind; it is also called directly from
        /// ckSzenario_CheckedChanged with null arguments.
        /// </summary>
        private void cbArt_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbSzenarioArt.SelectedIndex < 0)
            {
                // Unchecking triggers ckSzenario_CheckedChanged, which clears and disables the
                // scenario boxes.
                ckSzenario.Checked = false;

                cbSzenarioArt.Text = "";
                cbSzenarioName.Text = "";
            }

            // FirstOrDefault on a KeyValuePair struct yields a default pair when no label matches,
            // so the query then filters on kind 0.
            string SQL = $@"
SELECT DISTINCT 
  szenario_name 
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : String.Empty)}kkm_szenarien.v_szenarien{(m_DBMS == DBMS.SQLite ? "\"" : String.Empty)} 
WHERE 
  szenario_art = {m_SzenarioArtFeld.Where(i => i.Key == (string)cbSzenarioArt.SelectedItem).FirstOrDefault().Value} 
ORDER BY 
  szenario_name "
  ;

            if (!EinDB.SQLAbfrage(SQL))
            {
                // A failed name query closes the whole dialog.
                Close();
                return;
            }
            ComboBoxItemCollection coll = cbSzenarioName.Properties.Items;
            // The list is cleared before the new names are added, so names from the previous kind
            // do not remain.
            coll.Clear();
            coll.BeginUpdate();
            try
            {
                while (EinDB.Reader.Read())
                {
                    coll.Add(EinDB.Reader[0].ToString());
                }
            }
            finally
            {
                coll.EndUpdate();
                EinDB.Reader.Close();
            }
            // Restores the saved scenario name if the new kind offers it; otherwise the first name
            // is selected.
            if (Properties.Settings.Default.Szenario != "")
            {
                int iIndex = coll.IndexOf(Properties.Settings.Default.Szenario);
                if (iIndex >= 0)
                {
                    cbSzenarioName.SelectedIndex = iIndex;
                }
            }
            if (cbSzenarioName.SelectedIndex < 0 && coll.Count != 0)
            {
                cbSzenarioName.SelectedIndex = 0;
            }

            if (coll.Count == 0)
            {
                // Clears leftover text so the start button's empty-name check rejects the run.
                cbSzenarioName.Text = "";
            }
        }

        /// <summary>
        /// Each time radio button's handler acts only when its own button becomes checked; empty or
        /// placeholder text is replaced by that granularity's placeholder, while real entries such
        /// as "2016" are kept.
        /// </summary>
        private void rbJahre_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton _rbTime = (RadioButton)sender;
            if (_rbTime.Checked)
            {
                if (String.IsNullOrEmpty(tbZeitVon.Text) || Regex.IsMatch(tbZeitVon.Text, _datumsMuster))
                {
                    tbZeitVon.Text = "YYYY";
                }
                if (String.IsNullOrEmpty(tbZeitBis.Text) || Regex.IsMatch(tbZeitBis.Text, _datumsMuster))
                {
                    tbZeitBis.Text = "YYYY";
                }
            }
        }

        /// <summary>
        /// Same rule for months: a "YYYY" placeholder becomes "YYYY-MM", while a typed "2016"
        /// stays.
        /// </summary>
        private void rbMonate_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton _rbTime = (RadioButton)sender;
            if (_rbTime.Checked)
            {
                if (String.IsNullOrEmpty(tbZeitVon.Text) || Regex.IsMatch(tbZeitVon.Text, _datumsMuster))
                {
                    tbZeitVon.Text = "YYYY-MM";
                }
                if (String.IsNullOrEmpty(tbZeitBis.Text) || Regex.IsMatch(tbZeitBis.Text, _datumsMuster))
                {
                    tbZeitBis.Text = "YYYY-MM";
                }
            }
        }

        /// <summary>
        /// Same rule for days, with the "YYYY-MM-DD" placeholder.
        /// </summary>
        private void rbTage_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton _rbTime = (RadioButton)sender;
            if (_rbTime.Checked)
            {
                if (String.IsNullOrEmpty(tbZeitVon.Text) || Regex.IsMatch(tbZeitVon.Text, _datumsMuster))
                {
                    tbZeitVon.Text = "YYYY-MM-DD";
                }
                if (String.IsNullOrEmpty(tbZeitBis.Text) || Regex.IsMatch(tbZeitBis.Text, _datumsMuster))
                {
                    tbZeitBis.Text = "YYYY-MM-DD";
                }
            }
        }

        /// <summary>
        /// Clicking a box that still shows a placeholder clears it for typing; a real entry is left
        /// alone.
        /// </summary>
        private void tbZeitVon_Click(object sender, EventArgs e)
        {
            if (Regex.IsMatch(tbZeitVon.Text, _datumsMuster))
            {
                tbZeitVon.Clear();
            }
        }

        private void tbZeitBis_Click(object sender, EventArgs e)
        {
            if (Regex.IsMatch(tbZeitBis.Text, _datumsMuster))
            {
                tbZeitBis.Clear();
            }
        }


        /// <summary>
        /// Fills the list for whichever radio button is checked: result sets by ascending id, or
        /// calculation runs by descending id so the newest comes first. Both build "id: label"
        /// entries with ||, which bnStarten_Click later cuts back to the id.
        /// </summary>
        private void rbErgebnisSatz_CheckedChanged(object sender, EventArgs e)
        {
            string SQL = "";

            cbErgebnisSatz.Properties.Items.Clear();

            if (rbErgebnisSatz.Checked)
            {
                SQL = $@"
SELECT 
  id || ': ' || bezeichnung as bezeichnung 
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : String.Empty)}ergebnisse.t_ergebnissaetze{(m_DBMS == DBMS.SQLite ? "\"" : String.Empty)} 
ORDER BY 
  id "
                    ;
            }
            else if (rbRechenlauf.Checked)
            {
                SQL = $@"
SELECT 
   id || ': ' || rechenstapel as bezeichnung 
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : String.Empty)}ergebnisse.t_rechenlaeufe{(m_DBMS == DBMS.SQLite ? "\"" : String.Empty)} 
ORDER BY 
  id desc "
                    ;
            }

            // A failed query closes the dialog.
            if (!EinDB.SQLAbfrage(SQL))
            {
                Close();
                return;
            }
            ComboBoxItemCollection coll = cbErgebnisSatz.Properties.Items;
            coll.BeginUpdate();
            try
            {
                while (EinDB.Reader.Read())
                {
                    coll.Add(EinDB.Reader["bezeichnung"].ToString());
                }
            }
            finally
            {
                coll.EndUpdate();
                EinDB.Reader.Close();
            }
            // At most one of the two settings is non-empty, as saved by bnStarten_Click; an entry
            // not present in the current list is ignored.
            if (Properties.Settings.Default.KKM_ErgebnisSatz_Eintraege != "")
            {
                int iIndex = coll.IndexOf(Properties.Settings.Default.KKM_ErgebnisSatz_Eintraege);
                if (iIndex >= 0)
                {
                    cbErgebnisSatz.SelectedIndex = iIndex;
                }
            }
            else if (Properties.Settings.Default.KKM_Rechenlauf_Eintraege != "")
            {
                int iIndex = coll.IndexOf(Properties.Settings.Default.KKM_Rechenlauf_Eintraege);
                if (iIndex >= 0)
                {
                    cbErgebnisSatz.SelectedIndex = iIndex;
                }
            }
            // Falls back to the first entry whenever the list is not empty and nothing was
            // restored.
            if (cbErgebnisSatz.SelectedIndex < 0 && coll.Count != 0)
            {
                cbErgebnisSatz.SelectedIndex = 0;
            }
        }

        private void rbRechenlauf_CheckedChanged(object sender, EventArgs e)
        {
            // Reuses the result-set loader, which decides by the radio states rather than by the
            // sender, so null arguments are fine.
            rbErgebnisSatz_CheckedChanged(null, null);
        }


    }
}
