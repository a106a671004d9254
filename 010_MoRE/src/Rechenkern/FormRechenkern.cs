/*
 * Collects the parameters for one calculation run and executes it through the shared Rechenkern
 * instance. The caller must set EinDB, m_Dol and EinEzgFeld before the form is shown, because Load
 * uses all three to fill the batch and year lists from the database and from saved settings.
 * Choosing a batch makes the calculation core load that batch, and the core's substance list then
 * fills cbStoffe; ticking the scenario box loads the scenario kinds and then the scenario names.
 * The start button checks the inputs, saves them to the settings, runs Rechnen synchronously,
 * reports the result and closes the form.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SYVELIO;
using iGreen.Controls.uControls.uLabelX;
using DevExpress.XtraEditors;

namespace MoRE.Rechenkern {
  public partial class FormRechenkern : Form {

    /// <summary>
    /// Ids of the areas to compute. Load reads the first id and joins all of them into a list, so
    /// the list must hold at least one id before the form loads.
    /// </summary>
    public List<long> EinEzgFeld { get; set; }
    /// <summary>
    /// Database access used by every query in this form; each handler closes its Reader once it has
    /// read the rows.
    /// </summary>
    public DBFactory EinDB;
    public Dolmetscher m_Dol;
    /// <summary>
    /// A single instance shared by batch selection, which calls InitRechenstapel to get the
    /// substances, and by the run itself.
    /// </summary>
    private Rechenkern m_Rechenkern = new Rechenkern();
    private Stopwatch m_StoppUhr = new Stopwatch();
    /// <summary>
    /// Flipped on every click of the start button: true starts a run, and false means the click was
    /// a request to abort. Every validation failure flips it back so the next click starts again.
    /// </summary>
    private bool m_fgRechenlaufStarten;
    private AbbruchKlasse m_Abbruch = new AbbruchKlasse();
    /// <summary>
    /// Keeps its default unless the provider name contains "SQLite". It decides how identifiers are
    /// quoted and how the boolean literal is written in the SQL.
    /// </summary>
    private DBMS m_DBMS;
    /// <summary>
    /// Maps a translated scenario-kind label to its numeric code (1 or 2), so the code can convert
    /// in both directions between the combo text and the value stored in the database.
    /// </summary>
    private List<KeyValuePair<string, int>> m_SzenarioArtFeld = new List<KeyValuePair<string, int>>();

    public FormRechenkern() {
      InitializeComponent();
      EinEzgFeld = new List<long>(1000);
    }

    private void FormRechenkern_Load(object sender, EventArgs e) {
      string s = "";

      // Übersetzung

      this.Text             = m_Dol.Ueb("UDV", this.Text);
      lblBanner.Text        = m_Dol.Ueb("UDV", lblBanner.Text);
      lblJahre.Text         = m_Dol.Ueb("UDV", lblJahre.Text);
      lblRechenstapel.Text  = m_Dol.Ueb("UDV", lblRechenstapel.Text);
      lblStoffe.Text        = m_Dol.Ueb("UDV", lblStoffe.Text);
      cbProtokollAusfuehrlich.Text = m_Dol.Ueb("UDV", cbProtokollAusfuehrlich.Text);
      bnStarten.Text        = m_Dol.Ueb("UDV", bnStarten.Text);
      lbArt.Text            = m_Dol.Ueb("UDV", lbArt.Text);
      lbSzenarioName.Text   = m_Dol.Ueb("UDV", lbSzenarioName.Text);
      ckSzenario.Text       = m_Dol.Ueb("UDV", ckSzenario.Text);

      // für die Zuordnung int-->string bei Datentypen benötigt
      m_SzenarioArtFeld.Add(new KeyValuePair<string, int>(m_Dol.Ueb("Maßnahmenkombination"), 1));
      m_SzenarioArtFeld.Add(new KeyValuePair<string, int>(m_Dol.Ueb("Variante"), 2));

      // Case-insensitive substring test on the provider name.
      if (Regex.IsMatch(EinDB.Provider, "SQLite", RegexOptions.IgnoreCase))
      { m_DBMS = DBMS.SQLite; }

      #region Rechenstapel
      // {0} becomes a double quote under SQLite, which turns the dotted name into a single quoted
      // identifier; other systems read it as schema.table. {1} becomes the literal '0' under
      // SQLite and false otherwise.
      s = @"
SELECT 
  bezeichnung 
FROM 
  {0}berechnung.t_rechenstapel_vwg{0} 
WHERE 
     bilanz_zeitraum = {1} 
  OR bilanz_zeitraum IS NULL 
ORDER BY 
  bezeichnung ";
      s = string.Format(s,
                        m_DBMS == DBMS.SQLite ? "\"" : string.Empty,
                        m_DBMS == DBMS.SQLite ? "'0'" : "false");

      // A failed query closes the dialog, because no batch could be offered.
      if (!EinDB.SQLAbfrage(s)) { Close(); return; }

      DevExpress.XtraEditors.Controls.ComboBoxItemCollection cbliRP = cbRechenstapel.Properties.Items;
      cbliRP.BeginUpdate();
      // The finally block closes the reader and ends the batch update even when reading throws.
      try {
        while ( EinDB.Reader.Read() )
        { cbliRP.Add(EinDB.Reader["bezeichnung"].ToString()); }
      }
      finally {
        cbliRP.EndUpdate();
        EinDB.Reader.Close();
      }

      // Restores the batch saved by the last run. Setting SelectedIndex fires
      // cbRechenstapel_SelectedIndexChanged, and that handler fills the substance list.
      if (Properties.Settings.Default.Rechenstapel != "")
      {
        int iPos = cbliRP.IndexOf(Properties.Settings.Default.Rechenstapel);
        if (iPos >= 0)
          cbRechenstapel.SelectedIndex = iPos;
      }
      if (cbRechenstapel.SelectedIndex < 0 && cbliRP.Count != 0)
        cbRechenstapel.SelectedIndex = 0;
      #endregion

      #region Jahr(e)
      ((DevExpress.XtraEditors.Controls.ListBoxItemCollection) cbJahre.Properties.Items).Clear();
      // The separator must match the comma that bnStarten_Click and the saved settings split on.
      cbJahre.Properties.SeparatorChar = ',';

      // Builds a list such as "12,34," and then strips the trailing comma, giving "12,34" for the
      // IN clause.
      var ezgListe = new StringBuilder();
      EinEzgFeld.ForEach(ezg => ezgListe.Append(ezg.ToString(NumberFormatInfo.InvariantInfo) + ","));
      ezgListe.Remove(ezgListe.Length - 1, 1);

      // Years for the first area's surface data, combined with the years for point sources in all
      // areas, newest first; UNION removes duplicates.
      s = @"
SELECT DISTINCT 
  jahr 
FROM 
  {0}eingangsdaten.t_variablen_flaeche_zeit{0} vfz 
WHERE 
  id_flaeche = {1} 
  
UNION

SELECT DISTINCT 
  jahr 
FROM 
  {0}eingangsdaten.t_variablen_punktquelle_zeit{0} vpz JOIN {0}eingangsdaten.t_punktquellen{0} p 
                                                 ON   vpz.id_punktquelle = p.id_punktquelle 
WHERE 
  p.id_analysegebiet IN ( {2} ) 

ORDER BY 
  jahr DESC ";
      s = string.Format(s,
                        m_DBMS == DBMS.SQLite ? "\"" : string.Empty,
                        EinEzgFeld[0],
                        ezgListe);

      if (!EinDB.SQLAbfrage(s)) { Close(); return; }

      string [] arJ;
      // Saved years are split and trimmed. An empty setting means that no previous selection
      // exists.
      if (Properties.Settings.Default.Jahre != "")
      {
        arJ = Properties.Settings.Default.Jahre.Split(',').Select(j => j.Trim()).ToArray();
      }
      else
      {
        arJ = new string[] {};
      }

      while ( EinDB.Reader.Read() )
      {
        string strJahr = EinDB.Reader["jahr"].ToString();
       // With no saved years every year is checked; otherwise only saved ones are. Example: saved
       // "2012, 2010" and rows 2012, 2011, 2010 check 2012 and 2010 and leave 2011 unchecked.
       if (arJ.Count () == 0)
         cbJahre.Properties.Items.Add(strJahr, CheckState.Checked, true);
       else if (arJ.Contains(strJahr))
         cbJahre.Properties.Items.Add(strJahr, CheckState.Checked, true);
       else
         cbJahre.Properties.Items.Add(strJahr, CheckState.Unchecked, true);
      }
      EinDB.Reader.Close();
      #endregion

    }

    private void bnStarten_Click(object sender, EventArgs e) {

      string s = "";
      List<int> liJahre = new List<int>();

      m_fgRechenlaufStarten = !m_fgRechenlaufStarten;

      if (m_fgRechenlaufStarten) {

        // A detailed log for more than 100 areas needs confirmation; No is the default button.
        if ( cbProtokollAusfuehrlich.Checked && EinEzgFeld.Count > 100 ) {
          if (MessageBox.Show(string.Format(m_Dol.Ueb("UDV", "Möchten Sie wirklich {0} Analysegebiete mit ausführlichem Protokoll berechnen?"), EinEzgFeld.Count), m_Dol.Ueb("UDV", "MoRE-Rechenkern"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
          {
            m_fgRechenlaufStarten = !m_fgRechenlaufStarten;
            return;
          }
        }

        // Parses the checked years. Empty pieces are skipped, and surrounding blanks are accepted
        // by Convert.ToInt32, so "2012, 2010" gives [2012, 2010].
        string[] strJahr = Regex.Split(cbJahre.Text, ",");
        for (int i = 0; i < strJahr.Length; i++)
          if (strJahr[i].Trim() != "")
            liJahre.Add(Convert.ToInt32(strJahr[i]));

        if (liJahre.Count == 0) {
          MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "kein Jahr gewählt!"));
          m_fgRechenlaufStarten = !m_fgRechenlaufStarten;
          return;
        }

        if (cbRechenstapel.SelectedItem == null) {
          MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "keinen Rechenstapel gewählt!"));
          m_fgRechenlaufStarten = !m_fgRechenlaufStarten;
          return;
        }
        s = cbRechenstapel.SelectedItem.ToString();

        if (ckSzenario.Checked)
        {
          if (string.IsNullOrEmpty(cbSzenarioArt.Text) || string.IsNullOrEmpty(cbSzenarioName.Text))
          {
            MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "kein Szenario gewählt!"));
            m_fgRechenlaufStarten = !m_fgRechenlaufStarten;
            return;
          }
          // The kind text must be one of the translated labels, otherwise it cannot be turned into
          // a numeric code.
          if (!m_SzenarioArtFeld.Any(sz => sz.Key == cbSzenarioArt.Text))
          {
            MeldungsFenster.Zeigen(m_Dol.Ueb("kann Schlüssel zu Szenarioname nicht finden!"));
            m_fgRechenlaufStarten = !m_fgRechenlaufStarten;
            return;
          }
        }

        // Switches the button into abort mode and locks all inputs for the duration of the run.
        bnStarten.Image = Properties.Resources.Abbrechen16x16;
        bnStarten.Text = m_Dol.Ueb("UDV", "Rechenlauf abbrechen");
        cbRechenstapel.Enabled = false;
        cbStoffe.Enabled = false;
        cbJahre.Enabled = false;
        cbProtokollAusfuehrlich.Enabled = false;
        cbSzenarioArt.Enabled = false;
        cbSzenarioName.Enabled = false;
      }
      else {
        // The field is set when the form is constructed and not reassigned here, so this branch
        // only offers to set the abort flag and then returns without starting anything.
        if (m_Rechenkern != null) {
          if (MessageBox.Show(m_Dol.Ueb("UDV", string.Format("Möchten Sie diesen Rechenlauf wirklich abbrechen?")), m_Dol.Ueb("UDV", "MoRE-Rechenkern"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            m_Rechenkern.AusAbbruch.fgAbbruch = true;
          return;
        }
      }

      // Updates the elapsed-time label every 500 ms through timer1_Tick.
      timer1.Interval = 500;
      timer1.Start();

      m_StoppUhr.Start();

      m_Rechenkern.EinProgressBar = progressBar1;
      m_Rechenkern.AusAbbruch = m_Abbruch;
      m_Rechenkern.EinDol = m_Dol;

      foreach(var ezg in this.EinEzgFeld)
        m_Rechenkern.EinEinzugsgebiete.Add(ezg);

      foreach(int j in liJahre)
        m_Rechenkern.EinBerechnungsjahre.Add(j);

      // Each checked substance is trimmed and added to the filter; an empty selection adds one
      // empty string.
      foreach (string strStoff in Regex.Split(cbStoffe.Text, ","))
        m_Rechenkern.EinStoffFilter.Add(strStoff.Trim());
      // Settings are saved before the run, so the next opening of the dialog restores these
      // choices.
      Properties.Settings.Default.StoffFilter = cbStoffe.Text;
      Properties.Settings.Default.Jahre = cbJahre.Text;
      Properties.Settings.Default.Rechenstapel = cbRechenstapel.Text;
      Properties.Settings.Default.Szenario = cbSzenarioName.Text;
      Properties.Settings.Default.Save();

      m_Rechenkern.EinDatenbank = EinDB;
      m_Rechenkern.EinRechenstapel = s;

      if (ckSzenario.Checked)
      {
        // Converts the chosen label back into its numeric scenario kind.
        var iSzenarioArt = m_SzenarioArtFeld.Where(sz => sz.Key == cbSzenarioArt.Text).Select(sz => sz.Value);
        if (iSzenarioArt.Count() > 0)
          m_Rechenkern.EinSzenarioArt = iSzenarioArt.ElementAt(0);
        else
        {
          MeldungsFenster.Zeigen(m_Dol.Ueb("kann Schlüssel zu Szenarioname nicht finden!"));
          return;
        }

        m_Rechenkern.EinSzenarioName = cbSzenarioName.Text;
      }

      m_Rechenkern.EinProtokollAusfuehrlich = cbProtokollAusfuehrlich.Checked;

      // Runs the calculation; when it returns, the timer stops and the result is reported.
      m_Rechenkern.Rechnen();

      timer1.Stop();

      // Checked in order: status "ok", then error count, then warning count, then any other status
      // text. The form closes in every case.
      if (m_Rechenkern.AusStatus == "ok")
        MessageBox.Show(m_Dol.Ueb("UDV", "keine Fehler gefunden"),
                        m_Dol.Ueb("UDV", "MoRE-Rechenkern"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
      else if (m_Rechenkern.AusFehler != 0)
      {
        MeldungsFenster.Zeigen(m_Rechenkern.AusStatus);
      }
      else if (m_Rechenkern.AusWarnungen != 0)
      {
        MessageBox.Show(m_Dol.Ueb("UDV", "keine Fehler gefunden, es wurden aber Warnungen ausgegeben"),
                        m_Dol.Ueb("UDV", "MoRE-Rechenkern"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
      }
      else if (m_Rechenkern.AusStatus != "ok")
      {
        MeldungsFenster.Zeigen(m_Rechenkern.AusStatus);
      }

      this.Close();
    }

    private void timer1_Tick(object sender, EventArgs e) {
      // Shows only the hour, minute and second parts of Elapsed, so 1 h 2 min 5 s reads
      // "01:02:05".
      lbZeit.Text = string.Format("{0:00}:{1:00}:{2:00}", m_StoppUhr.Elapsed.Hours, m_StoppUhr.Elapsed.Minutes, m_StoppUhr.Elapsed.Seconds);
    }


    private void cbRechenstapel_SelectedIndexChanged(object sender, EventArgs e) {
      Dictionary<string,bool> dicStoff = new Dictionary<string, bool>();

      using (WarteMausZeiger m = new WarteMausZeiger(this)) {

        // The DBMS, database and translator are copied onto the shared calculation core before the
        // batch is loaded into it.
        m_Rechenkern.m_DBMS = m_DBMS;
        m_Rechenkern.EinDatenbank = EinDB;
        m_Rechenkern.EinDol = m_Dol;

        if (m_Rechenkern.InitRechenstapel(cbRechenstapel.Text, "", 1)) {

          // Lists the substance groups when the batch mixes more than one, as a warning only.
          if (m_Rechenkern.AusStoffGruppen.Count > 1) {
            var meldungstext = string.Format(m_Dol.Ueb("UDV", "Der Rechenstapel enthält Rechenwege mit {0} verschiedenen Stoffgruppen") + ":\n", m_Rechenkern.AusStoffGruppen.Count);
            foreach (var stoffgruppe in m_Rechenkern.AusStoffGruppen)
              meldungstext += "  - " + stoffgruppe + "\n";
            MessageBox.Show(meldungstext, m_Dol.Ueb("UDV", "Warnung"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }

          ((DevExpress.XtraEditors.Controls.ListBoxItemCollection) cbStoffe.Properties.Items).Clear();

          // Builds a lookup of the trimmed substance names saved by the last run.
          foreach (string s in Regex.Split(Properties.Settings.Default.StoffFilter, ",")) {
            if (s.Trim() != "")
              dicStoff[s.Trim()] = true;
          }

          int iStoffGewaehlt = 0;

          // With no saved filter every substance is checked; otherwise only saved names are.
          // Example: filter "N" against substances N, P checks N only.
          foreach (string strStoff in m_Rechenkern.AusStoffe) {
            if (dicStoff.Count > 0 && !dicStoff.ContainsKey(strStoff))
               cbStoffe.Properties.Items.Add(strStoff, CheckState.Unchecked, true);
            else {
              cbStoffe.Properties.Items.Add(strStoff, CheckState.Checked, true);
              iStoffGewaehlt += 1;
            }
          }
          // wenn alle Stoffe ausgefiltert werden, mindestens einen aktiven Stoff lassen
          if (iStoffGewaehlt == 0 && cbStoffe.Properties.Items.Count > 0) {
            cbStoffe.Properties.Items[0].CheckState = CheckState.Checked;
            // Also writes the value into the edit text, because the text is what bnStarten_Click
            // reads.
            cbStoffe.Text = cbStoffe.Properties.Items[0].Value.ToString();
          }

          cbStoffe.Properties.SeparatorChar = ',';
          // An empty substance list disables the selector.
          if (m_Rechenkern.AusStoffe.Count == 0)
            cbStoffe.Enabled = false;
          else
            cbStoffe.Enabled = true;
        }
      }
    }

    /// <summary>
    /// Fills the kinds only when the box is ticked, then loads the names; unticking clears and
    /// disables both combos.
    /// </summary>
    private void ckSzenario_CheckedChanged(object sender, EventArgs e)
    {
      cbSzenarioArt.Properties.Items.Clear();

      if (ckSzenario.Checked)
      {
        cbSzenarioArt.Enabled = true;
        cbSzenarioName.Enabled = true;

        string sSQL = @"
SELECT 
  szenario_art, 
  count(*)
FROM 
  {0}szenarien.v_szenarien{0} 
GROUP BY 
  szenario_art
HAVING 
  count(*) > 0
ORDER BY 
  szenario_art ";
        sSQL = string.Format(sSQL, 
                             m_DBMS == DBMS.SQLite ? "\"" : string.Empty);
        if (!EinDB.SQLAbfrage(sSQL))
          return;

        DevExpress.XtraEditors.Controls.ComboBoxItemCollection cbliSzenarioArt = cbSzenarioArt.Properties.Items;
        cbliSzenarioArt.BeginUpdate();
        while (EinDB.Reader.Read())
        {
          // Numeric kinds that have no label in m_SzenarioArtFeld are skipped.
          int iSzenarioArt = Convert.ToInt32(EinDB.Reader[0]);
          var strSzenarioArt = m_SzenarioArtFeld.Where(sz => sz.Value == iSzenarioArt).Select(sz => sz.Key);
          if (strSzenarioArt.Count() > 0)
            cbliSzenarioArt.Add(strSzenarioArt.ElementAt(0));
        }
        cbliSzenarioArt.EndUpdate();
        EinDB.Reader.Close();

        if (cbliSzenarioArt.Count > 0)
        {
          if (Properties.Settings.Default.SzenarioArt != "")
            cbSzenarioArt.SelectedText = Properties.Settings.Default.SzenarioArt;
          // Falls back to the first kind when the saved one was not selected.
          if (cbSzenarioArt.SelectedIndex < 0 && cbliSzenarioArt.Count != 0)
            cbSzenarioArt.SelectedIndex = 0;

          // Loads the names for the chosen kind straight away.
          cbArt_SelectedIndexChanged(null, null);
        }
        else
        {
          cbSzenarioName.Enabled = false;
          cbSzenarioArt.Text     = "";
          cbSzenarioArt.Enabled  = false;
          cbSzenarioName.Text    = "";
          cbSzenarioName.Enabled = false;
        }
      }
      else
      {
        cbSzenarioArt.Enabled  = false;
        cbSzenarioName.Enabled = false;
        cbSzenarioArt.Text     = "";
        cbSzenarioName.Text    = "";
      }
    }

    /// <summary>
    /// Reloads the scenario names for the selected kind. With no selection the scenario box is
    /// unticked and both texts are cleared.
    /// </summary>
    private void cbArt_SelectedIndexChanged(object sender, EventArgs e)
    {
      string sSQL;

      if (cbSzenarioArt.SelectedIndex < 0)
      {
        ckSzenario.Checked    = false;
        cbSzenarioArt.Text    = "";
        cbSzenarioName.Text   = "";
      }

      sSQL = @"
SELECT DISTINCT 
  szenario_name 
FROM 
  {0}szenarien.v_szenarien{0} 
WHERE 
  szenario_art = {1} 
ORDER BY 
  szenario_name ";
      sSQL = string.Format(sSQL,
                           m_DBMS == DBMS.SQLite ? "\"" : string.Empty,
                           m_SzenarioArtFeld.Where(i => i.Key == (string)cbSzenarioArt.SelectedItem).FirstOrDefault().Value);

      // A failed query closes the dialog.
      if (!EinDB.SQLAbfrage(sSQL))
      {
        Close();
        return;
      }

      DevExpress.XtraEditors.Controls.ComboBoxItemCollection cbli = cbSzenarioName.Properties.Items;
      cbli.Clear();
      cbli.BeginUpdate();

      try
      {
        while (EinDB.Reader.Read())
        { cbli.Add(EinDB.Reader[0].ToString()); }
      }
      finally
      {
        cbli.EndUpdate();
        EinDB.Reader.Close();
      }

      // Restores the saved scenario name if it is still present, otherwise selects the first name.
      if (Properties.Settings.Default.Szenario != "")
      {
        int iPos = cbli.IndexOf(Properties.Settings.Default.Szenario);
        if (iPos >= 0)
          cbSzenarioName.SelectedIndex = iPos;
      }
      if (cbSzenarioName.SelectedIndex < 0 && cbli.Count != 0)
        cbSzenarioName.SelectedIndex = 0;

      // Clears the name text when this kind has no scenarios.
      if (cbli.Count == 0)
        cbSzenarioName.Text = "";
    }
  }
}
