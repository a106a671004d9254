/*
 * Dialog that collects the settings for one calculation run, runs KKM_Rechenkern with them and
 * then closes itself. On load it reads every calculation stack from the database into
 * m_Rechenstapel, keyed by a four-part path "Bilanzgröße|Stoffgruppe|Zeitbezug|Bezeichnung" and
 * mapped to the stack id. The breadcrumb editor builds its levels lazily from those keys, and
 * choosing a leaf loads that stack into the kernel so the substance list can be filled. The start
 * button alternates on m_fgRechenlaufStarten: one click validates the inputs and runs the kernel,
 * and the next click asks whether to set the abort flag. The last choices are kept in the
 * application Settings and restored on the next load.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SYVELIO;

namespace MoRE.KKM_Rechenkern
{
    public partial class FormKKM_RechenkernHierarchisch : Form
    {
        #region Felder und Eigenschaften

        /// <summary>
        /// One kernel instance per dialog. SelectedNodeChanged sets its DBMS, DB and translator so
        /// InitRechenstapel can run, and bnStarten_Click fills its remaining inputs just before
        /// Rechnen.
        /// </summary>
        private KKM_Rechenkern m_KKMRechenkern = new KKM_Rechenkern();
        /// <summary>
        /// Started when a run begins and read by timer1_Tick to show the elapsed time.
        /// </summary>
        private System.Diagnostics.Stopwatch m_StoppUhr = new System.Diagnostics.Stopwatch();
        /// <summary>
        /// Passed to the kernel as AusAbbruch, so the abort branch of bnStarten_Click sets
        /// fgAbbruch on this same object.
        /// </summary>
        private AbbruchKlasse m_Abbruch = new AbbruchKlasse();

        /// <summary>
        /// Must be assigned by the caller before the form loads, because the Load handler reads
        /// EinDB.Provider and runs queries immediately.
        /// </summary>
        public DBFactory EinDB;
        public Dolmetscher m_Dol;
        /// <summary>
        /// Handed to the kernel unchanged. Its Count decides whether a detailed log needs
        /// confirmation (more than 100 objects).
        /// </summary>
        public List<KKM_Rechenkern.ObjektInfo> EinObjektFeld
        {
            get;
            set;
        }

        /// <summary>
        /// Der Rechendwegdictionary mit dem Schlüssel zum Element.
        /// </summary>
        private Dictionary<string, int> m_Rechenstapel = new Dictionary<string, int>();

        /// <summary>
        /// Translated caption of the breadcrumb root. QueryChildNodes uses it to recognise the
        /// root, and it is stripped from every breadcrumb path before a dictionary lookup.
        /// </summary>
        private readonly string _Rechenstapel;

        /// <summary>
        /// Flipped on every click of bnStarten. True means a run is being started; each validation
        /// failure flips it back so the next click starts again.
        /// </summary>
        private bool m_fgRechenlaufStarten;

        /// <summary>
        /// Szenario Name; Szenario Code
        /// </summary>
        private List<KeyValuePair<string, int>> m_SzenarioArtFeld = new List<KeyValuePair<string, int>>();

        /// <summary>
        /// Chosen in the Load handler. Under SQLite every schema-qualified table name is wrapped in
        /// double quotes, so a name such as kkm_berechnung.t_rechenstapel_vwg is read as one
        /// identifier.
        /// </summary>
        private DBMS m_DBMS;

        #endregion

        #region Konstruktor

        /// <summary>
        /// m_Dol must not be null, since the root caption is translated here through it.
        /// </summary>
        public FormKKM_RechenkernHierarchisch(Dolmetscher dolmetscher)
        {
            InitializeComponent();

            m_Dol = dolmetscher;
            // 1000 is only the initial capacity of the list, not a limit.
            EinObjektFeld = new List<KKM_Rechenkern.ObjektInfo>(1000);
            _Rechenstapel = m_Dol.Ueb("UDV", "Rechenstapel");
        }

        #endregion

        #region Events

        /// <summary>
        /// The order matters. Texts are translated first, then m_DBMS is set and the stacks are
        /// loaded, and only then are the saved settings restored. Checking the radio buttons fires
        /// their handlers, and those query the database using m_DBMS.
        /// </summary>
        private void FormKKM_Rechenkern_Load(object sender, EventArgs e)
        {
            Text = m_Dol.Ueb("UDV", Text);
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
            // Tooltips show the input format expected for each time resolution.
            ToolTip t = new ToolTip();
            t.SetToolTip(rbJahre, "Format: YYYY");
            t.SetToolTip(rbMonate, "Format: YYYY-MM");
            t.SetToolTip(rbTage, "Format: YYYY-MM-DD");
            cbProtokollAusfuehrlich.Text = m_Dol.Ueb("UDV", cbProtokollAusfuehrlich.Text);
            bnStarten.Text = m_Dol.Ueb("UDV", bnStarten.Text);

            // Maps the translated scenario-kind names to codes 1 and 2. It is used to turn
            // database codes into list entries and to turn the chosen entry back into a code.
            m_SzenarioArtFeld.Add(new KeyValuePair<string, int>(m_Dol.Ueb("Maßnahmenkombination"), 1));
            m_SzenarioArtFeld.Add(new KeyValuePair<string, int>(m_Dol.Ueb("Variante"), 2));

            // A case-insensitive match of "SQLite" anywhere in the provider string selects SQLite;
            // any other provider is treated as PostgreSQL.
            m_DBMS = Regex.IsMatch(EinDB.Provider, "SQLite", RegexOptions.IgnoreCase) ? DBMS.SQLite : DBMS.PostgreSQL;
            // Placeholder labels for missing joined values. Single quotes are doubled so the text
            // can sit inside SQL string literals; for example, a translation containing 'X'
            // becomes ''X''.
            var ohneBilanzgroesse = $"< {m_Dol.Ueb("ohne Bilanzgröße")} >".Replace("'", "''");
            var ohneStoffgruppe = $"< {m_Dol.Ueb("ohne Stoffgruppe")} >".Replace("'", "''");
            var ohneZeitbezug = $"< {m_Dol.Ueb("ohne Zeitbezug")} >".Replace("'", "''");
            // Each stack's path is built from four parts joined with '|', with a placeholder
            // wherever a lookup value is null. Rows are sorted by the same four parts, and this
            // path later becomes the dictionary key.
            string sql = $@"
SELECT 
  rs.id, 
  COALESCE(bg.wert, '{ohneBilanzgroesse}') || '|' || COALESCE(sg.wert, '{ohneStoffgruppe}') || '|' || COALESCE(rs.zeitbezug, '{ohneZeitbezug}') || '|' || rs.bezeichnung AS pfad 
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}kkm_berechnung.t_rechenstapel_vwg{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} rs LEFT JOIN {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} bg 
                                             ON        rs.id_bilanzgroesse = bg.schluessel 
                                                       AND bg.thema = '{m_Dol.Ueb("Grundlagendaten > Bilanzgröße")?.Replace("'", "''")}' 
                                             LEFT JOIN {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} sg 
                                             ON        rs.id_stoffgruppe = sg.schluessel 
                                                       AND sg.thema = '{m_Dol.Ueb("Metadaten > Stoffe > Stoffgruppe")?.Replace("'", "''")}' 
ORDER BY 
  COALESCE(bg.wert, '{ohneBilanzgroesse}'), 
  COALESCE(sg.wert, '{ohneStoffgruppe}'), 
  COALESCE(rs.zeitbezug, '{ohneZeitbezug}'), 
  rs.bezeichnung ";

            // If the stack query fails, the dialog closes before any control is filled.
            if (!EinDB.SQLAbfrage(sql))
            {
                Close();
                return;
            }

            try
            {
                while (EinDB.Reader.Read())
                {
                    // Dictionary.Add throws ArgumentException if two rows produce the same path,
                    // so each path must be unique.
                    m_Rechenstapel.Add(EinDB.Reader["pfad"].ToString(), (int)EinDB.Reader["id"]);
                }
            }
            finally
            {
                // The reader is closed even when Add or the int cast throws.
                EinDB.Reader.Close();
            }

            // Needs m_Rechenstapel to be filled already, because the first breadcrumb level is
            // built from its keys.
            InitialisiereRechenstapel();

            // The saved path includes the root caption. Everything after the first '|' must be a
            // known key: for example "Rechenstapel|A|B|2016|X" is restored only if "A|B|2016|X"
            // exists.
            if (MoRE.Rechenkern.Properties.Settings.Default.KKM_Rechenstapel != "" && m_Rechenstapel.Keys.Contains(MoRE.Rechenkern.Properties.Settings.Default.KKM_Rechenstapel.Substring(MoRE.Rechenkern.Properties.Settings.Default.KKM_Rechenstapel.IndexOf('|') + 1)))
            {
                bcRechenstapel.Path = MoRE.Rechenkern.Properties.Settings.Default.KKM_Rechenstapel;
            }

            // The number of '-'-separated parts in the saved start time picks the resolution.
            // "2016-01-31" gives Tage, "2016-07" gives Monate, and anything else gives Jahre.
            if (MoRE.Rechenkern.Properties.Settings.Default.KKM_ZeitVon != "")
            {
                tbZeitVon.Text = MoRE.Rechenkern.Properties.Settings.Default.KKM_ZeitVon;
                tbZeitBis.Text = MoRE.Rechenkern.Properties.Settings.Default.KKM_ZeitBis;
                var words = tbZeitVon.Text.Split('-');
                if (words.Length == 3) rbTage.Checked = true;
                else if (words.Length == 2) rbMonate.Checked = true;
                else rbJahre.Checked = true;
            }
            else
            {
                rbJahre.Checked = true;
            }
            // A saved result-set entry selects Ergebnissatz; every other case falls back to
            // Rechenlauf.
            if (MoRE.Rechenkern.Properties.Settings.Default.KKM_ErgebnisSatz_Eintraege != "")
            {
                rbErgebnisSatz.Checked = true;
            }
            else if (MoRE.Rechenkern.Properties.Settings.Default.KKM_Rechenlauf_Eintraege != "")
            {
                rbRechenlauf.Checked = true;
            }
            else
            {
                rbRechenlauf.Checked = true;
            }
        }

        /// <summary>
        /// Accepts, after trimming, only four-digit years from 1900 to 2099.
        /// </summary>
        bool IstJahrOk(string JahrEin)
        {
            JahrEin = JahrEin.Trim();
            return Regex.IsMatch(JahrEin, @"^(19|20)\d\d$");
        }

        /// <summary>
        /// Accepts "YYYY-MM" with the year from 1900 to 2099 and the month from 01 to 12.
        /// </summary>
        bool IstMonatOk(string MonatEin)
        {
            MonatEin = MonatEin.Trim();
            return Regex.IsMatch(MonatEin, @"^(19|20)\d\d\-(0[1-9]|1[0-2])$");
        }

        /// <summary>
        /// The pattern allows day 31 in any month, so the DateTime constructor then rejects
        /// impossible dates. For example "2015-02-29" returns false and "2016-02-29" returns true.
        /// </summary>
        bool IstTagOk(string TagEin)
        {
            TagEin = TagEin.Trim();
            if (!Regex.IsMatch(TagEin, @"^(19|20)\d\d\-(0[1-9]|1[0-2])-(0[1-9]|[12][0-9]|3[0-1])$")) return false;
            string[] werte = TagEin.Split('-');
            try
            {
                DateTime d1 = new DateTime(Convert.ToInt16(werte[0]), Convert.ToInt16(werte[1]), Convert.ToInt16(werte[2]));
                return true;
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }
        }

        /// <summary>
        /// The first click, with the flag becoming true, validates and runs. A click while the flag
        /// is true flips it back to false and only offers to abort.
        /// </summary>
        private void bnStarten_Click(object sender, EventArgs e)
        {
            m_fgRechenlaufStarten = !m_fgRechenlaufStarten;
            string sEinRechenstapel = "";

            if (m_fgRechenlaufStarten)
            {
                // Confirmation is asked only for a detailed log with more than 100 objects. The
                // default button is No.
                if (cbProtokollAusfuehrlich.Checked && EinObjektFeld.Count > 100)
                {
                    if (MessageBox.Show(String.Format(m_Dol.Ueb("UDV", "Möchten Sie wirklich {0} Gewässerobjekte mit ausführlichem Protokoll berechnen?"), EinObjektFeld.Count), m_Dol.Ueb("UDV", "MoRE-Rechenkern"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                    {
                        m_fgRechenlaufStarten = !m_fgRechenlaufStarten;
                        return;
                    }
                }

                // Only the format of the selected resolution is checked, and both the start and
                // end fields must pass.
                if (rbJahre.Checked)
                {
                    if (!IstJahrOk(tbZeitVon.Text))
                    {
                        MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Eingabe für 'von Jahr' nicht korrekt!\n\nErwartet wird z.B.: '2016'"));
                        m_fgRechenlaufStarten = !m_fgRechenlaufStarten;
                        return;
                    }
                    if (!IstJahrOk(tbZeitBis.Text))
                    {
                        MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Eingabe für 'bis Jahr' nicht korrekt!\n\nErwartet wird z.B.: '2016'"));
                        m_fgRechenlaufStarten = !m_fgRechenlaufStarten;
                        return;
                    }
                }
                else if (rbMonate.Checked)
                {
                    if (!IstMonatOk(tbZeitVon.Text))
                    {
                        MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Eingabe für 'von Monat' nicht korrekt!\n\nErwartet wird z.B.: '2016-07'"));
                        m_fgRechenlaufStarten = !m_fgRechenlaufStarten;
                        return;
                    }
                    if (!IstMonatOk(tbZeitBis.Text))
                    {
                        MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Eingabe für 'bis Monat' nicht korrekt!\n\nErwartet wird z.B.: '2016-07'"));
                        m_fgRechenlaufStarten = !m_fgRechenlaufStarten;
                        return;
                    }
                }
                else if (rbTage.Checked)
                {
                    if (!IstTagOk(tbZeitVon.Text))
                    {
                        MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Eingabe für 'von Tag' nicht korrekt!\n\nErwartet wird z.B.: '2016-01-31'"));
                        m_fgRechenlaufStarten = !m_fgRechenlaufStarten;
                        return;
                    }
                    if (!IstTagOk(tbZeitBis.Text))
                    {
                        MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Eingabe für 'bis Tag' nicht korrekt!\n\nErwartet wird z.B.: '2016-01-31'"));
                        m_fgRechenlaufStarten = !m_fgRechenlaufStarten;
                        return;
                    }
                }


                // The stack name given to the kernel is the caption of the selected node, which is
                // the last path segment.
                if (bcRechenstapel.SelectedItem == null)
                {
                    MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "keinen Rechenstapel gewählt!"));
                    m_fgRechenlaufStarten = !m_fgRechenlaufStarten;
                    return;
                }
                sEinRechenstapel = bcRechenstapel.SelectedNode.Caption;

                // With scenarios enabled, both a kind and a name must be chosen, and the kind text
                // must match an entry in m_SzenarioArtFeld.
                if (ckSzenario.Checked)
                {
                    if (string.IsNullOrEmpty(cbSzenarioArt.Text) || string.IsNullOrEmpty(cbSzenarioName.Text))
                    {
                        MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "kein Szenario gewählt!"));
                        m_fgRechenlaufStarten = !m_fgRechenlaufStarten;
                        return;
                    }
                    if (!m_SzenarioArtFeld.Any(sz => sz.Key == cbSzenarioArt.Text))
                    {
                        MeldungsFenster.Zeigen(m_Dol.Ueb("kann Schlüssel zu Szenarioname nicht finden!"));
                        m_fgRechenlaufStarten = !m_fgRechenlaufStarten;
                        return;
                    }
                }

                // From here on the button acts as the abort button, and all inputs are locked for
                // the rest of the run.
                bnStarten.Image = MoRE.Rechenkern.Properties.Resources.Abbrechen16x16;
                bnStarten.Text = m_Dol.Ueb("UDV", "Rechenlauf abbrechen");

                bcRechenstapel.Enabled = false;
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
            }

            else if (m_KKMRechenkern != null)
            {
                // Only sets the flag on the object the kernel holds as AusAbbruch. The return
                // leaves the rest of the running click handler to finish.
                if (MessageBox.Show(m_Dol.Ueb("UDV", String.Format("Möchten Sie diesen Rechenlauf wirklich abbrechen?")), m_Dol.Ueb("UDV", "MoRE-Rechenkern"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    // Abbruch aktivieren
                    m_KKMRechenkern.AusAbbruch.fgAbbruch = true;
                }
                return;
            }

            // Every 500 ms the timer copies the stopwatch time into lbZeit.
            timer1.Interval = 500;
            timer1.Start();
            m_StoppUhr.Start();

            m_KKMRechenkern.EinProgressBar = progressBar1;
            m_KKMRechenkern.AusAbbruch = m_Abbruch;
            m_KKMRechenkern.EinDol = m_Dol;
            m_KKMRechenkern.EinObjektFeld = EinObjektFeld;
            m_KKMRechenkern.EinDB = EinDB;
            m_KKMRechenkern.EinRechenstapel = sEinRechenstapel;

            // cbStoffe.Text is the comma-separated list of checked substances. Each trimmed name
            // is set to true in the kernel's filter, and an empty text yields a single empty key.
            var filter = Regex.Split(cbStoffe.Text, ",");
            foreach (string s in filter)
            {
                m_KKMRechenkern.EinStoffFilter[s.Trim()] = true;
            }
            int iTmp1, iTmp2;
            // Removing the dashes turns each bound into an integer: "2016" gives 2016, "2016-07"
            // gives 201607 and "2016-01-31" gives 20160131.
            iTmp1 = Convert.ToInt32(tbZeitVon.Text.Replace("-", ""));
            iTmp2 = Convert.ToInt32(tbZeitBis.Text.Replace("-", ""));
            m_KKMRechenkern.EinZeitVon = iTmp1;
            m_KKMRechenkern.EinZeitBis = iTmp2;
            // Entries read "id: text", and the leading digits give the id; for example "42: Lauf
            // A" gives 42. The same combo holds either list, and the checked radio button decides
            // which kernel property receives the id.
            if (rbErgebnisSatz.Checked)
            {
                Match m = Regex.Match(Convert.ToString(cbErgebnisSatz.SelectedItem), @"^\d+");
                if (m.Success)
                {
                    m_KKMRechenkern.EinEintraegeErgebnisSatz = Convert.ToInt32(m.Value);
                }
            }
            else
            {
                Match m = Regex.Match(Convert.ToString(cbErgebnisSatz.SelectedItem), @"^\d+");
                if (m.Success)
                {
                    m_KKMRechenkern.EinEintraegeRechenlauf = Convert.ToInt32(m.Value);
                }
            }
            // Exactly one of the two entry settings is left non-empty, and the Load handler uses
            // it to choose the radio button.
            MoRE.Rechenkern.Properties.Settings.Default.KKM_ZeitVon = tbZeitVon.Text;
            MoRE.Rechenkern.Properties.Settings.Default.KKM_ZeitBis = tbZeitBis.Text;
            MoRE.Rechenkern.Properties.Settings.Default.KKM_StoffFilter = cbStoffe.Text;
            MoRE.Rechenkern.Properties.Settings.Default.KKM_Rechenstapel = bcRechenstapel.Path;
            if (rbErgebnisSatz.Checked)
            {
                MoRE.Rechenkern.Properties.Settings.Default.KKM_ErgebnisSatz_Eintraege = Convert.ToString(cbErgebnisSatz.SelectedItem);
                MoRE.Rechenkern.Properties.Settings.Default.KKM_Rechenlauf_Eintraege = "";
            }
            else
            {
                MoRE.Rechenkern.Properties.Settings.Default.KKM_ErgebnisSatz_Eintraege = "";
                MoRE.Rechenkern.Properties.Settings.Default.KKM_Rechenlauf_Eintraege = Convert.ToString(cbErgebnisSatz.SelectedItem);
            }
            MoRE.Rechenkern.Properties.Settings.Default.KKM_Szenario = cbSzenarioName.Text;
            MoRE.Rechenkern.Properties.Settings.Default.Save();

            if (ckSzenario.Checked)
            {
                // The kind text is mapped to its code again. If no entry matches, a message is
                // shown and the handler returns without running.
                var iart = m_SzenarioArtFeld.Where(sz => sz.Key == cbSzenarioArt.Text).Select(sz => sz.Value);
                if (iart.Count() > 0)
                {
                    m_KKMRechenkern.EinSzenarioArt = iart.ElementAt(0);
                }
                else
                {
                    MeldungsFenster.Zeigen(m_Dol.Ueb("kann Schlüssel zu Szenarioname nicht finden!"));
                    return;
                }
                m_KKMRechenkern.EinSzenarioName = cbSzenarioName.Text;
            }
            m_KKMRechenkern.EinProtokollAusfuehrlich = cbProtokollAusfuehrlich.Checked;

            // The run happens inside this click handler, and the timer is stopped once Rechnen
            // returns.
            m_KKMRechenkern.Rechnen();

            timer1.Stop();
            // Messages are chosen in this order: status "ok", then an error count, then a warning
            // count, then any other status text.
            if (m_KKMRechenkern.AusStatus == "ok")
            {
                MessageBox.Show(m_Dol.Ueb("UDV", "keine Fehler gefunden"), m_Dol.Ueb("UDV", "MoRE-Rechenkern"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else if (m_KKMRechenkern.AusFehler != 0)
            {
                MeldungsFenster.Zeigen(m_KKMRechenkern.AusStatus);
            }
            else if (m_KKMRechenkern.AusWarnungen != 0)
            {
                MessageBox.Show(m_Dol.Ueb("UDV", "keine Fehler gefunden, es wurden aber Warnungen ausgegeben"), m_Dol.Ueb("UDV", "MoRE-Rechenkern"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else if (m_KKMRechenkern.AusStatus != "ok")
            {
                MeldungsFenster.Zeigen(m_KKMRechenkern.AusStatus);
            }

            // The dialog closes after every run that reached Rechnen.
            Close();
        }

        /// <summary>
        /// Refills the kind list from the database with every szenario_art that has at least one
        /// row. Codes with no entry in m_SzenarioArtFeld are skipped.
        /// </summary>
        private void ckSzenario_CheckedChanged(object sender, EventArgs e)
        {
            cbSzenarioArt.Properties.Items.Clear();
            if (ckSzenario.Checked)
            {
                cbSzenarioArt.Enabled = true;
                cbSzenarioName.Enabled = true;
                string sql = $@"
SELECT 
  szenario_art, 
  count(*)
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}kkm_szenarien.v_szenarien{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} 
GROUP BY 
  szenario_art
HAVING 
  count(*) > 0
ORDER BY 
  szenario_art ";
                if (!EinDB.SQLAbfrage(sql))
                {
                    // If the query fails, both combos stay enabled with an empty kind list.
                    return;
                }
                var szItems = cbSzenarioArt.Properties.Items;
                szItems.BeginUpdate();

                while (EinDB.Reader.Read())
                {
                    // The first column holds the numeric kind code, which is looked up by value in
                    // m_SzenarioArtFeld.
                    var szArt = Convert.ToInt32(EinDB.Reader[0]);
                    var szArten = m_SzenarioArtFeld.Where(sz => sz.Value == szArt).Select(sz => sz.Key);
                    if (szArten.Count() > 0)
                    {
                        szItems.Add(szArten.ElementAt(0));
                    }
                }
                szItems.EndUpdate();
                EinDB.Reader.Close();

                if (szItems.Count > 0)
                {
                    if (MoRE.Rechenkern.Properties.Settings.Default.KKM_SzenarioArt != "")
                    {
                        cbSzenarioArt.SelectedText = MoRE.Rechenkern.Properties.Settings.Default.KKM_SzenarioArt;
                    }
                    // Falls back to the first kind if the saved kind did not produce a selection.
                    if (cbSzenarioArt.SelectedIndex < 0 && szItems.Count != 0) cbSzenarioArt.SelectedIndex = 0;
                    // Called directly so the name list is loaded for whichever kind is now
                    // selected.
                    cbArt_SelectedIndexChanged(null, null);
                }
                else
                {
                    // No usable kinds were found, so both combos are cleared and disabled.
                    cbSzenarioName.Enabled = false;
                    cbSzenarioArt.Text = "";
                    cbSzenarioArt.Enabled = false;
                    cbSzenarioName.Text = "";
                    cbSzenarioName.Enabled = false;
                }
            }
            else
            {
                cbSzenarioArt.Enabled = false;
                cbSzenarioName.Enabled = false;
                cbSzenarioArt.Text = "";
                cbSzenarioName.Text = "";
            }
        }

        /// <summary>
        /// Loads the scenario names for the selected kind. With no kind selected it first unchecks
        /// the scenario checkbox and clears both texts.
        /// </summary>
        private void cbArt_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbSzenarioArt.SelectedIndex < 0)
            {
                ckSzenario.Checked = false;
                cbSzenarioArt.Text = "";
                cbSzenarioName.Text = "";
            }

            // FirstOrDefault on a KeyValuePair returns a pair with Value 0 when no key matches, so
            // the query then asks for szenario_art = 0.
            string sql = $@"
SELECT DISTINCT 
  szenario_name 
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}kkm_szenarien.v_szenarien{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} 
WHERE 
  szenario_art = {m_SzenarioArtFeld.Where(i => i.Key == (string)cbSzenarioArt.SelectedItem).FirstOrDefault().Value} 
ORDER BY 
  szenario_name ";
            if (!EinDB.SQLAbfrage(sql))
            {
                // A failed name query closes the whole dialog.
                Close();
                return;
            }
            var items = cbSzenarioName.Properties.Items;
            items.Clear();
            items.BeginUpdate();
            try
            {
                while (EinDB.Reader.Read())
                {
                    items.Add(EinDB.Reader[0].ToString());
                }
            }
            finally
            {
                items.EndUpdate();
                EinDB.Reader.Close();
            }
            // Restores the saved scenario name if it is in the list, otherwise selects the first
            // name. An empty list clears the text.
            if (MoRE.Rechenkern.Properties.Settings.Default.KKM_Szenario != "")
            {
                int indx = items.IndexOf(MoRE.Rechenkern.Properties.Settings.Default.KKM_Szenario);
                if (indx >= 0)
                {
                    cbSzenarioName.SelectedIndex = indx;
                }
            }
            if (cbSzenarioName.SelectedIndex < 0 && items.Count != 0) cbSzenarioName.SelectedIndex = 0;
            if (items.Count == 0)
            {
                cbSzenarioName.Text = "";
            }
        }

        /// <summary>
        /// Matches only the placeholders "YYYY", "YYYY-MM" and "YYYY-MM-DD". This separates hint
        /// text from real input.
        /// </summary>
        Regex _datumsMuster = new Regex(@"^Y{4}(-M{2}(-D{2})?)?$");

        /// <summary>
        /// Fires on both checking and unchecking, hence the rb.Checked test. Empty or placeholder
        /// text is replaced with the placeholder for years, while real input stays.
        /// </summary>
        private void rbJahre_CheckedChanged(object sender, EventArgs e)
        {
            var rb = sender as RadioButton;
            if (rb.Checked)
            {
                if (string.IsNullOrEmpty(tbZeitVon.Text) || _datumsMuster.IsMatch(tbZeitVon.Text)) tbZeitVon.Text = "YYYY";
                if (string.IsNullOrEmpty(tbZeitBis.Text) || _datumsMuster.IsMatch(tbZeitBis.Text)) tbZeitBis.Text = "YYYY";
            }
        }
        /// <summary>
        /// Same rule as for years, using the "YYYY-MM" placeholder.
        /// </summary>
        private void rbMonate_CheckedChanged(object sender, EventArgs e)
        {
            var rb = sender as RadioButton;
            if (rb.Checked)
            {
                if (string.IsNullOrEmpty(tbZeitVon.Text) || _datumsMuster.IsMatch(tbZeitVon.Text)) tbZeitVon.Text = "YYYY-MM";
                if (string.IsNullOrEmpty(tbZeitBis.Text) || _datumsMuster.IsMatch(tbZeitBis.Text)) tbZeitBis.Text = "YYYY-MM";
            }
        }
        /// <summary>
        /// Same rule as for years, using the "YYYY-MM-DD" placeholder.
        /// </summary>
        private void rbTage_CheckedChanged(object sender, EventArgs e)
        {
            var rb = sender as RadioButton;
            if (rb.Checked)
            {
                if (string.IsNullOrEmpty(tbZeitVon.Text) || _datumsMuster.IsMatch(tbZeitVon.Text)) tbZeitVon.Text = "YYYY-MM-DD";
                if (string.IsNullOrEmpty(tbZeitBis.Text) || _datumsMuster.IsMatch(tbZeitBis.Text)) tbZeitBis.Text = "YYYY-MM-DD";
            }
        }

        /// <summary>
        /// Clicking a field that shows a placeholder clears it for typing; real input is left
        /// alone.
        /// </summary>
        private void tbZeitVon_Click(object sender, EventArgs e)
        {
            if (_datumsMuster.IsMatch(tbZeitVon.Text)) tbZeitVon.Clear();
        }

        private void tbZeitBis_Click(object sender, EventArgs e)
        {
            if (_datumsMuster.IsMatch(tbZeitBis.Text)) tbZeitBis.Clear();
        }

        /// <summary>
        /// Shared by both radio buttons, it rebuilds the entry list as "id: text". Result sets are
        /// listed by ascending id, and runs by descending id so the newest comes first.
        /// </summary>
        private void rbErgebnisSatz_CheckedChanged(object sender, EventArgs e)
        {
            string sql = "";
            cbErgebnisSatz.Properties.Items.Clear();
            if (rbErgebnisSatz.Checked)
            {
                sql = $@"
SELECT 
  id || ': ' || bezeichnung as bezeichnung 
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}ergebnisse.t_ergebnissaetze{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} 
ORDER BY 
  id ";
            }
            else if (rbRechenlauf.Checked)
            {
                sql = $@"
SELECT 
   id || ': ' || rechenstapel as bezeichnung 
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}ergebnisse.t_rechenlaeufe{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} 
ORDER BY 
  id desc ";
            }
            if (!EinDB.SQLAbfrage(sql))
            {
                Close();
                return;
            }
            // The list was cleared at the start of the method, so the items added here replace the
            // previous ones.
            var items = cbErgebnisSatz.Properties.Items;
            items.BeginUpdate();
            try
            {
                while (EinDB.Reader.Read())
                {
                    items.Add(EinDB.Reader["bezeichnung"].ToString());
                }
            }
            finally
            {
                items.EndUpdate();
                EinDB.Reader.Close();
            }

            // The saved result-set entry is tried before the saved run entry, whichever radio is
            // checked. Matching uses the full "id: text" string.
            if (MoRE.Rechenkern.Properties.Settings.Default.KKM_ErgebnisSatz_Eintraege != "")
            {
                int indx = items.IndexOf(MoRE.Rechenkern.Properties.Settings.Default.KKM_ErgebnisSatz_Eintraege);
                if (indx >= 0)
                {
                    cbErgebnisSatz.SelectedIndex = indx;
                }
            }
            else if (MoRE.Rechenkern.Properties.Settings.Default.KKM_Rechenlauf_Eintraege != "")
            {
                int indx = items.IndexOf(MoRE.Rechenkern.Properties.Settings.Default.KKM_Rechenlauf_Eintraege);
                if (indx >= 0)
                {
                    cbErgebnisSatz.SelectedIndex = indx;
                }
            }
            // Selects the first entry when nothing saved matched.
            if (cbErgebnisSatz.SelectedIndex < 0 && items.Count != 0) cbErgebnisSatz.SelectedIndex = 0;
        }

        /// <summary>
        /// Reuses the shared handler, which reads the radio states itself.
        /// </summary>
        private void rbRechenlauf_CheckedChanged(object sender, EventArgs e)
        {
            this.rbErgebnisSatz_CheckedChanged(null, null);
        }

        private void bcRechenstapel_Properties_NewNodeAdding(object sender, BreadCrumbNewNodeAddingEventArgs e)
        {
            // With PopulateOnDemand set, QueryChildNodes fires when the node is opened, so every
            // level is built only when needed.
            e.Node.PopulateOnDemand = true; // WICHTIG: Aktiviert das laden der Kindknoten zu einem beliebigen Zeitpunkt
        }

        private void bcRechenstapel_Properties_QueryChildNodes(object sender, BreadCrumbQueryChildNodesEventArgs e)
        {
            // The root gets the Bilanzgröße level; every deeper node gets the next path segment.
            if (e.Node.Caption == _Rechenstapel)
            {
                ErzeugeRechenstapel(e.Node);
            }
            else
            {
                ErzeugeKindknoten(e.Node);
            }
        }

        private void bcRechenstapel_Properties_ValidatePath(object sender, BreadCrumbValidatePathEventArgs e)
        {
            // The root prefix is removed, and the path is accepted if any key starts with the
            // rest. Because this is a plain string prefix test, "Rechenstapel|Fra" is accepted
            // when a key begins with "Fracht".
            if (!m_Rechenstapel.Keys.Any(s => s.StartsWith(Regex.Replace(e.Path, "^" + _Rechenstapel + @"\|", string.Empty))))
            {
                // e.Path enthält einen ungültigen Wert
                e.ValidationResult = BreadCrumbValidatePathResult.Rejected;
            }
            else
            {
                // e.Path enthält einen gültigen Wert
                e.ValidationResult = BreadCrumbValidatePathResult.Valid;
            }
        }

        /// <summary>
        /// Distinct first path segments, filled by ErzeugeRechenstapel.
        /// </summary>
        IEnumerable<string> _bilanzgroessen;

        #endregion

        #region Hilfsfunktionen

        /// <summary>
        /// Creates the root node with child loading enabled, builds its first level directly and
        /// selects the root.
        /// </summary>
        private void InitialisiereRechenstapel()
        {
            bcRechenstapel.Properties.PathSeparator = "|"; // muss eingestellt sein, bevor der Pfad gebildet wird (andernfalls wird der Pfad nicht richtig zusammengesetzt)
            bcRechenstapel.Properties.Nodes.Add(new BreadCrumbNode(_Rechenstapel, _Rechenstapel, true));

            ErzeugeKindknoten(bcRechenstapel.Properties.Nodes[0]);
            bcRechenstapel.Path = _Rechenstapel;
        }

        private void ErzeugeRechenstapel(BreadCrumbNode node)
        {
            // Collects the distinct first segments of all keys, sorted without regard to case.
            _bilanzgroessen = m_Rechenstapel.Keys.Select(e => e.Split('|')[0]).Distinct().OrderBy(e => e, StringComparer.OrdinalIgnoreCase);
            foreach (var bg in _bilanzgroessen)
            {
                node.ChildNodes.Add(new BreadCrumbNode(bg, bg, true));
            }
        }

        /// <summary>
        /// Builds one level of child nodes from the dictionary keys. The number of '|' characters
        /// in the node path is used as the segment index.
        /// </summary>
        void ErzeugeKindknoten(BreadCrumbNode node)
        {
            string pfad = node.Path;
            if (pfad != _Rechenstapel + "|")
            {
                // Strips the root caption so the path can be matched against the keys.
                pfad = pfad.Replace(_Rechenstapel + "|", string.Empty);
            }
            // Example: for node path "Rechenstapel|Fracht|N", pfad becomes "Fracht|N" and stufe is
            // 2, so the children are the distinct Zeitbezug segments of keys that start with
            // "Fracht|N".
            int stufe = node.Path.Count(e => e == '|');
            // Stops once the level goes past the last segment, using the separator count of the
            // first key as the depth, and also stops when there are no keys.
            if (m_Rechenstapel.Count == 0 || stufe > m_Rechenstapel.Keys.First().Count(e => e == '|')) return;

            foreach (var element in m_Rechenstapel.Where(e => e.Key.StartsWith(pfad)).Select(e => e.Key.Split('|')[stufe]).Distinct().OrderBy(e => e))
            {
                node.ChildNodes.Add(new BreadCrumbNode(element, element, true));
            }
        }

        private void bcRechenstapel_Properties_SelectedNodeChanged(object sender, BreadCrumbSelectedNodeChangedEventArgs e)
        {
            // Shows the wait cursor while the stack is loaded, and restores it when the using
            // block ends.
            using (new SYVELIO.WarteMausZeiger(this))
            {
                // Wird immer bei einer Pfadänderung aufgerufen
                m_KKMRechenkern.m_DBMS = this.m_DBMS;
                // The kernel needs the database and translator before InitRechenstapel, which can
                // run here long before any run starts.
                m_KKMRechenkern.EinDB = EinDB;
                m_KKMRechenkern.EinDol = m_Dol;
                string s = Regex.Replace(e.NewNode.Path, "^" + _Rechenstapel + @"\|", string.Empty);
                // Only a full four-part path is a key, so any inner node just clears the tooltip.
                if (!m_Rechenstapel.ContainsKey(s))
                {
                    bcRechenstapel.ToolTip = string.Empty;
                }
                else
                {
                    // Es wurde ein Endknoten erreicht
                    bcRechenstapel.ToolTip = s.Substring(s.LastIndexOf('|') + 1);
                    // The stack id is passed as an invariant-culture string. The substance list is
                    // rebuilt only when loading succeeds.
                    if (m_KKMRechenkern.InitRechenstapel("", m_Rechenstapel[s].ToString(System.Globalization.NumberFormatInfo.InvariantInfo), 1))
                    {
                        // More than one substance group only triggers a warning listing the
                        // groups; the selection is still used.
                        if (m_KKMRechenkern.AusStoffGruppen.Count > 1) // 0 und 1 sind OK!
                        {
                            string msg = String.Format(m_Dol.Ueb("UDV", "Der Rechenstapel enthält Rechenwege mit {0} verschiedenen Stoffgruppen") + ":\n", m_KKMRechenkern.AusStoffGruppen.Count);

                            foreach (string sgr in m_KKMRechenkern.AusStoffGruppen)
                            {
                                msg += "  - " + sgr + "\n";
                            }
                            MessageBox.Show(msg, m_Dol.Ueb("UDV", "Warnung"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        cbStoffe.Properties.Items.Clear();

                        // The saved filter splits into names; for example "Cd, Zn" gives the keys
                        // "Cd" and "Zn".
                        string[] werte = Regex.Split(MoRE.Rechenkern.Properties.Settings.Default.KKM_StoffFilter, ",");
                        Dictionary<string, bool> aboveStoffe = new Dictionary<string, bool>();
                        foreach (string sw in werte)
                        {
                            if (sw.Trim() != "") aboveStoffe[sw.Trim()] = true;
                        }

                        int ic = 0;
                        foreach (string ss in m_KKMRechenkern.AusStoffe)
                        {
                            // With no saved filter every substance is checked; otherwise only the
                            // saved names are checked.
                            if (aboveStoffe.Count > 0 && !aboveStoffe.ContainsKey(ss))
                            {
                                cbStoffe.Properties.Items.Add(ss, CheckState.Unchecked, true);
                            }
                            else
                            {
                                cbStoffe.Properties.Items.Add(ss, CheckState.Checked, true);
                                ic++;
                            }
                        }
                        // If no substance ended up checked, the first one is checked so the filter
                        // is never empty.
                        if (ic == 0 && cbStoffe.Properties.Items.Count > 0)
                        {
                            cbStoffe.Properties.Items[0].CheckState = CheckState.Checked;
                            cbStoffe.Text = cbStoffe.Properties.Items[0].Value.ToString();
                        }
                        cbStoffe.Properties.SeparatorChar = ',';
                        // The combo is enabled only when the stack has substances.
                        cbStoffe.Enabled = m_KKMRechenkern.AusStoffe.Count > 0;
                    }
                }
            }
        }

        #endregion

        #region DEVEXPRESS-Zeugs0r

        private void bcRechenstapel_PropertiesChanged(object sender, EventArgs e)
        {
            // Switches the breadcrumb from Default to Edit mode whenever its mode is Default.
            if (this.bcRechenstapel.Properties.BreadCrumbMode == BreadCrumbMode.Default)
            {
                this.bcRechenstapel.Properties.BreadCrumbMode = BreadCrumbMode.Edit;
            }
        }

        #endregion

        private void timer1_Tick(object sender, EventArgs e)
        {
            // TimeSpan.Hours stays between 0 and 23, so a run of 25 hours is shown as 01:00:00.
            lbZeit.Text = String.Format("{0:00}:{1:00}:{2:00}", m_StoppUhr.Elapsed.Hours, m_StoppUhr.Elapsed.Minutes, m_StoppUhr.Elapsed.Seconds);
        }
    }
}
