/*
 * Lets the user pick a calculation stack, substances, years and optionally a scenario, then runs
 * m_Rechenkern over the areas in EinEzgFeld and reports its status. On load every stack is read
 * from the database into m_Rechenstapel, keyed by a four-part path joined with _trenner, and the
 * breadcrumb control builds its levels lazily from those keys. Choosing a complete stack path asks
 * m_Rechenkern for that stack's substances, and opening a stack node narrows the year list to the
 * years parsed from its parent's caption. EinDB and EinEzgFeld must be set before the form loads;
 * choices are restored from and saved to Properties.Settings.Default.
 */
using SYVELIO;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using iGreen.Controls.uControls.uLabelX.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace MoRE.Rechenkern
{
  #region Partial Class 

  public partial class FormRechenkernHierarchisch : Form
  {
    #region Field

    /// <summary>
    /// The same instance serves twice: SelectedNodeChanged calls InitRechenstapel on it to list
    /// substances, and the start button fills its inputs and calls Rechnen.
    /// </summary>
    private Rechenkern m_Rechenkern = new Rechenkern();
    private Stopwatch m_StoppUhr = new Stopwatch();
    /// <summary>
    /// Handed to m_Rechenkern as AusAbbruch at start, so the cancel branch of bnStarten_Click sets
    /// its flag on this object.
    /// </summary>
    private AbbruchKlasse m_Abbruch = new AbbruchKlasse();
    /// <summary>
    /// Must be assigned before Load; each query runs through SQLAbfrage and is read through
    /// EinDB.Reader, which every caller here closes before the next query.
    /// </summary>
    public DBFactory EinDB;
    public Dolmetscher m_Dol;

    /// <summary>
    /// Pairs each scenario-kind label shown in cbSzenarioArt with its numeric code in the database,
    /// 1 and 2; filled in Load and searched in both directions.
    /// </summary>
    private List<KeyValuePair<string, int>> m_SzenarioArtFeld = new List<KeyValuePair<string, int>>();
    /// <summary>
    /// Maps each stack path "Bilanzgröße◦Stoffgruppe◦Zeitbezug◦Bezeichnung", without the root
    /// caption, to the stack id from the database.
    /// </summary>
    private Dictionary<string, int> m_Rechenstapel = new Dictionary<string, int>();
    /// <summary>
    /// Flipped on every press of bnStarten; true means the press starts a run, false means it asks
    /// for cancellation.
    /// </summary>
    private bool m_fgRechenlaufStarten;
    private DBMS m_DBMS;
    private IEnumerable<string> _bilanzgroessen;
    /// <summary>
    /// Caption of the breadcrumb root node; control paths begin with it plus a separator, and that
    /// prefix is stripped before looking up m_Rechenstapel.
    /// </summary>
    private readonly string _Rechenstapel;
    /// <summary>
    /// Joins the path parts both in the SQL result and as the breadcrumb PathSeparator, so keys and
    /// control paths split the same way.
    /// </summary>
    private const char _trenner = '\u25E6';

    #endregion

    #region Property

    /// <summary>
    /// Ids of the areas to compute; the years query uses the first entry alone and joins all
    /// entries into an IN list, so at least one id is needed before Load.
    /// </summary>
    public List<long> EinEzgFeld { get; set; }
    public string Anwender { get; set; }

    #endregion

    #region Konstruktor 

    public FormRechenkernHierarchisch(Dolmetscher dolmetscher)
    {
      InitializeComponent();
      this.m_Dol = dolmetscher;
      EinEzgFeld = new List<long>(1000);
      // Root caption is fixed once here because Load, the breadcrumb handlers and the path prefix
      // all compare against it.
      _Rechenstapel = m_Dol.Ueb("UDV", "Rechenstapel");

    }

    #endregion

    #region Methode

    private void FormRechenkern_Load(object sender, EventArgs e)
    {
      // Visible texts are passed through m_Dol.Ueb with the designer text as input.
      this.Text = m_Dol.Ueb("UDV", this.Text);
      lblBanner.Text = m_Dol.Ueb("UDV", lblBanner.Text);
      lblJahre.Text = m_Dol.Ueb("UDV", lblJahre.Text);
      lblRechenstapel.Text = m_Dol.Ueb("UDV", lblRechenstapel.Text);
      lblStoffe.Text = m_Dol.Ueb("UDV", lblStoffe.Text);
      cbProtokollAusfuehrlich.Text = m_Dol.Ueb("UDV", cbProtokollAusfuehrlich.Text);
      bnStarten.Text = m_Dol.Ueb("UDV", bnStarten.Text);

      lbArt.Text = m_Dol.Ueb("UDV", lbArt.Text);
      lbSzenarioName.Text = m_Dol.Ueb("UDV", lbSzenarioName.Text);
      ckSzenario.Text = m_Dol.Ueb("UDV", ckSzenario.Text);
      // Labels come from m_Dol.Ueb, so the strings compared with cbSzenarioArt.Text later are the
      // same strings shown in the list.
      m_SzenarioArtFeld.Add(new KeyValuePair<string, int>(
        m_Dol.Ueb("Maßnahmenkombination"), 1));
      m_SzenarioArtFeld.Add(new KeyValuePair<string, int>(
        m_Dol.Ueb("Variante"), 2));

      // A provider name containing "SQLite", ignoring case, selects SQLite; any other is treated
      // as PostgreSQL. The queries then quote schema.table names for SQLite only and compare the
      // flag column with '0' instead of false.
      m_DBMS = Regex.IsMatch(EinDB.Provider, "SQLite", RegexOptions.IgnoreCase) ? DBMS.SQLite : DBMS.PostgreSQL;

      // Placeholders replace NULL parts so every path has four parts even when a stack lacks a
      // balance quantity, substance group or time reference.
      string leereBilanzgroesse = "< " + m_Dol.Ueb("ohne Bilanzgröße") + " >";
      string leereStoffgruppe = "< " + m_Dol.Ueb("ohne Stoffgruppe") + " >";
      string leererZeitbezug = "< " + m_Dol.Ueb("ohne Zeitbezug") + " >";

      // Each row gives the stack id and its path; ordering by the same four parts keeps siblings
      // sorted. Only stacks with bilanz_zeitraum false are read.
      string query = $@"
SELECT 
  rs.id, 
  COALESCE(bg.wert, '{leereBilanzgroesse}') || '{_trenner}' || COALESCE(sg.wert, '{leereStoffgruppe}') || '{_trenner}' || COALESCE(rs.zeitbezug, '{leererZeitbezug}') || '{_trenner}' || rs.bezeichnung AS pfad 
FROM 
  {( m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}berechnung.t_rechenstapel_vwg{( m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} rs LEFT JOIN {( m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_auswahlfelder{( m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} bg 
                                         ON        rs.id_bilanzgroesse = bg.schluessel 
                                                   AND bg.thema = '{m_Dol.Ueb("Grundlagendaten > Bilanzgröße")}' 
                                         LEFT JOIN {( m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_auswahlfelder{( m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} sg 
                                         ON        rs.id_stoffgruppe = sg.schluessel 
                                                   AND sg.thema = '{m_Dol.Ueb("Metadaten > Stoffe > Stoffgruppe")}' 
WHERE 
     rs.bilanz_zeitraum = {( m_DBMS == DBMS.SQLite ? "'0'" : "false" )} 
  /* OR bilanz_zeitraum IS NULL */
ORDER BY 
  COALESCE(bg.wert, '{leereBilanzgroesse}'), 
  COALESCE(sg.wert, '{leereStoffgruppe}'), 
  COALESCE(rs.zeitbezug, '{leererZeitbezug}'), 
  rs.bezeichnung 
";
      // A failed query closes the form before any control is filled.
      if (!EinDB.SQLAbfrage(query))
      {
        Close();
        return;
      }
      try
      {
        // An empty result is turned into an exception so its message goes through the same catch
        // as a read error; a duplicate path also throws there from Dictionary.Add. Either way Load
        // returns with the breadcrumb not built.
        if (!EinDB.Reader.HasRows)
        {

          throw new Exception(m_Dol.Ueb("Keine Rechenstapel für Einzeljahre definiert."));

        }
        while (EinDB.Reader.Read())
        {
          m_Rechenstapel.Add(EinDB.Reader["pfad"].ToString(),
                    int.Parse(EinDB.Reader["id"].ToString()));
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message);
        return;
      }
      finally
      {
        EinDB.Reader.Close();
      }

      // Built only after m_Rechenstapel is complete, since the breadcrumb nodes are derived from
      // its keys.
      InitialisiereRechenstapel();

      // The saved path still starts with the root caption; the text after its first separator is
      // the key. E.g. saved "R◦A◦B◦C◦D" is restored only if "A◦B◦C◦D" is still a key.
      if (Properties.Settings.Default.Rechenstapel != "")
      {
        if (m_Rechenstapel.Keys
                  .Contains(Properties.Settings.Default.Rechenstapel.Substring(
                            Properties.Settings.Default.Rechenstapel
                                        .IndexOf(_trenner.ToString()) + 1)))
        {
          bcRechenstapel.Path = Properties.Settings.Default.Rechenstapel;
        }
      }

      // First fill has no year limit; opening a stack node later refills the list with its valid
      // years.
      BefuelleAuswahlfeldJahre();
    }

    /// <summary>
    /// Refills cbJahre with the years that have data for the areas, limited to gueltigkeitsjahre
    /// when it holds any entries; null or an empty list means no limit.
    /// </summary>
    private void BefuelleAuswahlfeldJahre(IEnumerable<int> gueltigkeitsjahre = null)
    {
      cbJahre.Properties.Items.Clear();
      cbJahre.Properties.SeparatorChar = ',';

      var einzugsgebieteAlsText = new StringBuilder();
      // Builds "a,b,c," and then drops the trailing comma to give the text for the IN list.
      EinEzgFeld.ForEach(ezg => einzugsgebieteAlsText.Append(ezg.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + ","));
      einzugsgebieteAlsText.Remove(einzugsgebieteAlsText.Length - 1, 1);

      // Years of area variables for the first area are united with years of point-source variables
      // in all listed analysis areas, newest first; UNION also removes duplicates.
      string query = $@"
SELECT DISTINCT 
  jahr 
FROM 
  {( m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}eingangsdaten.t_variablen_flaeche_zeit{( m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} vfz 
WHERE 
  id_flaeche = {EinEzgFeld[0]} 
  
UNION

SELECT DISTINCT 
  jahr 
FROM 
  {( m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}eingangsdaten.t_variablen_punktquelle_zeit{( m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} vpz JOIN {( m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}eingangsdaten.t_punktquellen{( m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} p 
                                                 ON   vpz.id_punktquelle = p.id_punktquelle 
WHERE 
  p.id_analysegebiet IN ( {einzugsgebieteAlsText} ) 

ORDER BY 
  jahr DESC 
";
      if (!EinDB.SQLAbfrage(query))
      {
        Close();
        return;
      }
      string[] gespeicherteBerechnungsjahre;
      // Saved years are a comma list, trimmed and compared as text with the year read from the
      // reader.
      if (Properties.Settings.Default.Jahre != "")
      {
        gespeicherteBerechnungsjahre = Properties.Settings.Default.Jahre.Split(new char[] { ',' }).Select(j => j.Trim()).ToArray();
      }
      else
      {
        gespeicherteBerechnungsjahre = new string[] { };
      }
      try
      {
        while (EinDB.Reader.Read())
        {
          string jahr = EinDB.Reader["jahr"].ToString();
          if (gueltigkeitsjahre == null || gueltigkeitsjahre.Count() <= 0 || gueltigkeitsjahre.Contains(int.Parse(jahr)))
          {
            // Without saved years every year starts checked; otherwise only saved ones are, e.g.
            // saved "2018, 2020" with rows 2021, 2020, 2018 leaves 2021 unchecked and checks the
            // other two.
            if (gespeicherteBerechnungsjahre.Count() == 0)
            {
              cbJahre.Properties.Items.Add(jahr, CheckState.Checked, true);
            }
            else
            {
              cbJahre.Properties.Items.Add(jahr, gespeicherteBerechnungsjahre.Contains(jahr) ? CheckState.Checked : CheckState.Unchecked, true);
            }
          }
        }
      }
      finally
      {
        EinDB.Reader.Close();
      }
    }

    /// <summary>
    /// One button both starts and cancels. Each failed check flips m_fgRechenlaufStarten back so
    /// the next press is again a start; after all checks pass the inputs are locked, Rechnen runs
    /// within this handler, and the form closes.
    /// </summary>
    private void bnStarten_Click(object sender, EventArgs e)
    {
      string rechenstapel = "";
      List<int> berechnungsjahre = new List<int>();

      m_fgRechenlaufStarten = !m_fgRechenlaufStarten;

      if (m_fgRechenlaufStarten)
      {
        // cbJahre.Text holds the checked years joined by ','; blank parts, as from an empty text,
        // are skipped below and an empty result stops the start.
        string[] gewaehlteBerechnungsjahre = Regex.Split(cbJahre.Text, ",");
        if (gewaehlteBerechnungsjahre.Length == 0)
        {
          MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "kein Jahr gewählt!"));
          m_fgRechenlaufStarten = !m_fgRechenlaufStarten;
          return;
        }

        foreach (string sJahre in gewaehlteBerechnungsjahre)
        {
          if (string.IsNullOrWhiteSpace(sJahre))
            continue;
          berechnungsjahre.Add(Convert.ToInt32(sJahre));
        }

        if (berechnungsjahre.Count == 0)
        {
          MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "kein Jahr gewählt!"));
          m_fgRechenlaufStarten = !m_fgRechenlaufStarten;
          return;
        }

        if (bcRechenstapel.SelectedNode == null)
        {
          MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "keinen Rechenstapel gewählt!"));
          m_fgRechenlaufStarten = !m_fgRechenlaufStarten;
          return;
        }

        // The run receives the caption of the selected node, the last path part, not the stack id.
        rechenstapel = bcRechenstapel.SelectedNode.Caption;
        if (ckSzenario.Checked)
        {
          if (string.IsNullOrEmpty(cbSzenarioArt.Text) ||
              string.IsNullOrEmpty(cbSzenarioName.Text))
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

        // More than 100 areas with a detailed log need an explicit Yes; the default button is No.
        if (cbProtokollAusfuehrlich.Checked == true && EinEzgFeld.Count() > 100)
        {
          string qs = string.Format(m_Dol.Ueb("UDV", "Möchten Sie wirklich {0} Analysegebiete mit ausführlichem Protokoll berechnen?"), EinEzgFeld.Count());
          if (MessageBox.Show(qs, m_Dol.Ueb("UDV", "MoRE-Rechenkern"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
          {
            m_fgRechenlaufStarten = !m_fgRechenlaufStarten;
            return;
          }
        }

        // The button switches to its cancel look and the inputs are locked for the duration of the
        // run.
        bnStarten.Image = Properties.Resources.Abbrechen16x16;
        bnStarten.Text = m_Dol.Ueb("UDV", "Rechenlauf abbrechen");

        bcRechenstapel.Enabled = false;
        cbStoffe.Enabled = false;
        cbJahre.Enabled = false;
        cbProtokollAusfuehrlich.Enabled = false;
        cbSzenarioArt.Enabled = false;
        cbSzenarioName.Enabled = false;
      }
      else
      {
        // Cancel branch: on Yes only the flag on AusAbbruch is set, and the method returns without
        // closing the form.
        if (m_Rechenkern != null)
        {
          if (MessageBox.Show(m_Dol.Ueb("UDV", $"Möchten Sie diesen Rechenlauf wirklich abbrechen?"), m_Dol.Ueb("UDV", "MoRE-Rechenkern"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
          {
            m_Rechenkern.AusAbbruch.fgAbbruch = true;
          }
        }
        return;
      }

      // Every 500 ms tick refreshes lbZeit from m_StoppUhr.
      timer1.Interval = 500;
      timer1.Start();
      m_StoppUhr.Start();

      m_Rechenkern.EinProgressBar = this.progressBar1;
      m_Rechenkern.AusAbbruch = m_Abbruch;
      m_Rechenkern.EinDol = this.m_Dol;
      m_Rechenkern.Anwender = this.Anwender;

      // Areas are passed in ascending id order regardless of their order in EinEzgFeld.
      foreach (long au in EinEzgFeld.OrderBy(au => au))
      {
        m_Rechenkern.EinEinzugsgebiete.Add(au);
      }

      foreach (int jahr in berechnungsjahre)
      {
        m_Rechenkern.EinBerechnungsjahre.Add(jahr);
      }

      // Each comma part of cbStoffe.Text becomes one trimmed substance filter entry.
      foreach (string stoffGruppe in Regex.Split(cbStoffe.Text, ","))
      {
        m_Rechenkern.EinStoffFilter.Add(stoffGruppe.Trim());
      }

      // Choices are saved before Rechnen is called, so they are restored next time whatever the
      // run's outcome.
      Properties.Settings.Default.StoffFilter = cbStoffe.Text;
      Properties.Settings.Default.Jahre = cbJahre.Text;
      Properties.Settings.Default.Rechenstapel = bcRechenstapel.Path;
      Properties.Settings.Default.Szenario = cbSzenarioName.Text;
      Properties.Settings.Default.Save();

      m_Rechenkern.EinDatenbank = EinDB;
      m_Rechenkern.EinRechenstapel = rechenstapel;

      if (ckSzenario.Checked)
      {
        // The selected label is mapped back to its numeric code; e.g. the label paired with 2
        // gives EinSzenarioArt 2.
        var lsArt = m_SzenarioArtFeld.Where(sz => sz.Key == cbSzenarioArt.Text)
                                     .Select(sz => sz.Value);
        if (lsArt.Count() > 0)
        {
          m_Rechenkern.EinSzenarioArt = lsArt.ElementAt(0);
        }
        else
        {
          MeldungsFenster.Zeigen(
              m_Dol.Ueb("kann Schlüssel zu Szenarioname nicht finden!"));
          return;
        }
        m_Rechenkern.EinSzenarioName = cbSzenarioName.Text;
      }
      m_Rechenkern.EinProtokollAusfuehrlich = cbProtokollAusfuehrlich.Checked;


      m_Rechenkern.Rechnen();

      timer1.Stop();

      // Status "ok" is tested first; otherwise the error count, then the warning count, choose the
      // message, with the status text as fallback.
      if (m_Rechenkern.AusStatus == "ok")
      {
        MessageBox.Show(m_Dol.Ueb("UDV", "keine Fehler gefunden"),
                          m_Dol.Ueb("UDV", "MoRE-Rechenkern"),
                          MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      }
      else if (m_Rechenkern.AusFehler != 0)
      {
        MeldungsFenster.Zeigen(m_Rechenkern.AusStatus);
      }
      else if (m_Rechenkern.AusWarnungen != 0)
      {
        MessageBox.Show(m_Dol.Ueb("UDV", "keine Fehler gefunden, es wurden aber Warnungen ausgegeben"),
                          m_Dol.Ueb("UDV", "MoRE-Rechenkern"),
                          MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      }
      else if (m_Rechenkern.AusStatus != "ok")
      {
        MeldungsFenster.Zeigen(m_Rechenkern.AusStatus);
      }

      // The form closes after every finished run, whatever its result.
      Close();
    }

    /// <summary>
    /// Fills cbSzenarioArt with the kinds that have scenarios, shown by their labels, then fills
    /// the names through cbArt_SelectedIndexChanged; unchecking clears and disables both lists.
    /// </summary>
    private void ckSzenario_CheckedChanged(object sender, EventArgs e)
    {
      cbSzenarioArt.Properties.Items.Clear();

      if (ckSzenario.Checked)
      {
        cbSzenarioArt.Enabled = true;
        cbSzenarioName.Enabled = true;

        string query2 = $@"
SELECT 
  szenario_art, 
  count(*)
FROM 
  {( m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}szenarien.v_szenarien{( m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} 
GROUP BY 
  szenario_art
HAVING 
  count(*) > 0
ORDER BY 
  szenario_art 
";
        if (!EinDB.SQLAbfrage(query2))
        {
          return;
        }

        var szComboItems = cbSzenarioArt.Properties.Items;

        szComboItems.BeginUpdate();

        while (EinDB.Reader.Read())
        {
          // Codes without a label in m_SzenarioArtFeld are skipped, so only codes 1 and 2 can
          // appear.
          var iSzenarioArt = Convert.ToInt32(EinDB.Reader[0]);

          var lsSzenarioName = m_SzenarioArtFeld.Where(sz => sz.Value == iSzenarioArt)
                                                .Select(sz => sz.Key);
          if (lsSzenarioName.Count() > 0)
          {
            szComboItems.Add(lsSzenarioName.ElementAt(0));
          }
        }
        szComboItems.EndUpdate();
        EinDB.Reader.Close();

        if (szComboItems.Count > 0)
        {
          // The saved kind is tried first; if nothing is selected after that, the first kind is
          // chosen.
          if (Properties.Settings.Default.SzenarioArt != "")
          {
            cbSzenarioArt.SelectedText = Properties.Settings.Default.SzenarioArt;
          }
          if (cbSzenarioArt.SelectedIndex < 0 && szComboItems.Count != 0)
          {
            cbSzenarioArt.SelectedIndex = 0;
          }
          // Called directly so the name list matches the chosen kind even if no selection event
          // was raised.
          cbArt_SelectedIndexChanged(null, null);
        }
        else
        {
          this.cbSzenarioName.Enabled = false;
          this.cbSzenarioArt.Text = "";
          this.cbSzenarioArt.Enabled = false;
          this.cbSzenarioName.Text = "";
          this.cbSzenarioName.Enabled = false;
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
    /// Loads the names of the selected scenario kind into cbSzenarioName and selects the saved
    /// name, else the first.
    /// </summary>
    private void cbArt_SelectedIndexChanged(object sender, EventArgs e)
    {
      // With no kind selected the checkbox is cleared, which raises ckSzenario_CheckedChanged and
      // disables both lists.
      if (cbSzenarioArt.SelectedIndex < 0)
      {
        ckSzenario.Checked = false;
        cbSzenarioArt.Text = "";
        cbSzenarioName.Text = "";
      }

      // The kind code comes from the selected label; if no label matches, FirstOrDefault yields a
      // default pair and the code is 0.
      string query2 = $@"
SELECT DISTINCT 
  szenario_name 
FROM 
  {( m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}szenarien.v_szenarien{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} 
WHERE 
  szenario_art = {m_SzenarioArtFeld.Where(i => i.Key == (string)cbSzenarioArt.SelectedItem)
  .FirstOrDefault().Value} 
ORDER BY 
  szenario_name 
";
      if (!EinDB.SQLAbfrage(query2))
      {
        Close();
        return;
      }

      var edSzenarioNameItems = cbSzenarioName.Properties.Items;
      edSzenarioNameItems.Clear();
      edSzenarioNameItems.BeginUpdate();
      try
      {
        while (EinDB.Reader.Read())
        {
          edSzenarioNameItems.Add(EinDB.Reader[0].ToString());
        }
      }
      finally
      {
        edSzenarioNameItems.EndUpdate();
        EinDB.Reader.Close();
      }

      // The saved name is selected only if still listed; otherwise the first name is used, and an
      // empty list clears the text.
      if (Properties.Settings.Default.Szenario != "")
      {
        int index = edSzenarioNameItems.IndexOf(Properties.Settings.Default.Szenario);

        if (index >= 0)
        {
          cbSzenarioName.SelectedIndex = index;
        }
      }
      if (cbSzenarioName.SelectedIndex < 0 && edSzenarioNameItems.Count != 0)
      {
        cbSzenarioName.SelectedIndex = 0;
      }
      if (edSzenarioNameItems.Count == 0)
      {
        this.cbSzenarioName.Text = "";
      }
    }

    /// <summary>
    /// Turns a year spec such as "2010 - 2012, 2015" into 2010, 2011, 2012, 2015: whitespace is
    /// removed, commas separate parts, and a dash gives an inclusive range.
    /// </summary>
    private List<int> SplitteGueltigkeitsJahre(string gueltigkeit)
    {
      var gueltigkeitsjahre = new List<int>();

      gueltigkeit = Regex.Replace(gueltigkeit, @"\s+", string.Empty);
      foreach (var gueltigkeitsbereich in gueltigkeit.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
      {
        string[] jahre = gueltigkeitsbereich.Trim().Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
        if (jahre.Length == 1 && int.TryParse(jahre[0], out int jahr))
        {
          gueltigkeitsjahre.Add(jahr);
        }
        else
        {
          // A part that is neither a year nor a range of two years ends parsing and returns the
          // years found so far; e.g. a placeholder caption "< ... >" gives an empty list, which
          // BefuelleAuswahlfeldJahre treats as no limit.
          if (!int.TryParse(jahre[0], out int anfang))
            return gueltigkeitsjahre;
          if (!int.TryParse(jahre[1], out int ende))
            return gueltigkeitsjahre;

          for (int i = anfang; i <= ende; i++)
            gueltigkeitsjahre.Add(i);

        }
      }
      return gueltigkeitsjahre;
    }
    /// <summary>
    /// Every new node is marked to load children on demand, so QueryChildNodes runs when it is
    /// opened.
    /// </summary>
    private void bcRechenstapel_Properties_NewNodeAdding(object sender, BreadCrumbNewNodeAddingEventArgs e)
    {
      e.Node.PopulateOnDemand = true;
    }
    /// <summary>
    /// The root gets the distinct balance quantities; each deeper node gets its children from
    /// ErzeugeKindknoten.
    /// </summary>
    private void bcRechenstapel_Properties_QueryChildNodes(object sender, BreadCrumbQueryChildNodesEventArgs e)
    {
      if (e.Node.Caption == _Rechenstapel)
      {
        ErzeugeRechenstapel(e.Node);
        return;
      }
      ErzeugeKindknoten(e.Node);
    }
    /// <summary>
    /// A typed path is accepted if some key begins with it once the root prefix is removed;
    /// otherwise the control is told to create nodes for it.
    /// </summary>
    private void bcRechenstapel_Properties_ValidatePath(object sender, BreadCrumbValidatePathEventArgs e)
    {
      if (m_Rechenstapel.Keys.Any(s => s.StartsWith(Regex.Replace(e.Path, $"^{_Rechenstapel}{_trenner}", string.Empty))))
      {
        e.ValidationResult = BreadCrumbValidatePathResult.Valid;
        return;
      }
      e.ValidationResult = BreadCrumbValidatePathResult.CreateNodes;
    }

    /// <summary>
    /// Sets the separator, adds the root node and selects it; runs once, after m_Rechenstapel is
    /// filled.
    /// </summary>
    private void InitialisiereRechenstapel()
    {
      bcRechenstapel.Properties.PathSeparator = _trenner.ToString();
      bcRechenstapel.Properties.Nodes.Add(new BreadCrumbNode(_Rechenstapel, _Rechenstapel, true));
      ErzeugeKindknoten(bcRechenstapel.Properties.Nodes[0]);
      bcRechenstapel.Path = _Rechenstapel;
    }
    private void ErzeugeRechenstapel(BreadCrumbNode node)
    {
      // First path part of each key, distinct and sorted ignoring case.
      _bilanzgroessen = m_Rechenstapel.Keys.Select(e => e.Split(_trenner)[0]).Distinct().OrderBy(e => e, StringComparer.OrdinalIgnoreCase);
      foreach (string bilanzgroesse in _bilanzgroessen)
      {
        node.ChildNodes.Add(new BreadCrumbNode(bilanzgroesse, bilanzgroesse, true));
      }
    }
    /// <summary>
    /// Adds the next level under node from the keys below its path, or, for a stack node, limits
    /// the year list instead.
    /// </summary>
    private void ErzeugeKindknoten(BreadCrumbNode node)
    {
      var pfad = node.Path;

      if (pfad != $"{_Rechenstapel}{_trenner}")
      {
        pfad = pfad.Replace($"{_Rechenstapel}{_trenner}", string.Empty);
      }
      // Depth is the separator count of the node path including the root prefix; e.g. "R◦A◦B" has
      // depth 2, its key prefix is "A◦B", and its children are part 2, the time reference, of keys
      // starting with "A◦B◦".
      var stufe = node.Path.Count(c => c == _trenner);

      // Each key built by the query has four parts and so three separators; a node deeper than
      // that is a stack itself, and its parent's caption, the time reference, gives the valid
      // years.
      if (stufe > m_Rechenstapel.Keys.First().Count(c => c == _trenner))
      {
        // blattknoten
        var tooltip = node.Parent.Caption;
        BefuelleAuswahlfeldJahre(SplitteGueltigkeitsJahre(tooltip));
        return;
      }

      var kindpfade = m_Rechenstapel.Where(e => e.Key.StartsWith(pfad + _trenner))
                                             .Select(e =>
                                                     {
                                                       return e.Key.Split(_trenner)[stufe];
                                                     })
                                             .Distinct()
                                             .OrderBy(e => e);
      foreach (string kindpfad in kindpfade)
      {
        node.ChildNodes.Add(new BreadCrumbNode(kindpfad, kindpfad, true));
      }
    }

    /// <summary>
    /// Runs on each breadcrumb selection; only a path that is a complete key loads a stack.
    /// </summary>
    private void bcRechenstapel_Properties_SelectedNodeChanged(object sender, BreadCrumbSelectedNodeChangedEventArgs e)
    {
      using (new WarteMausZeiger(this))
      {
        // Set here because InitRechenstapel is called below, before any run has filled
        // m_Rechenkern.
        m_Rechenkern.m_DBMS = m_DBMS;
        m_Rechenkern.EinDatenbank = EinDB;
        m_Rechenkern.EinDol = m_Dol;

        var pfad = Regex.Replace(e.NewNode.Path, $"^{_Rechenstapel}{_trenner}", string.Empty);
        if (!m_Rechenstapel.ContainsKey(pfad))
        {
          bcRechenstapel.ToolTip = string.Empty;
          return;
        }

        // The tooltip shows the last path part, the stack name.
        bcRechenstapel.ToolTip = pfad.Substring(pfad.LastIndexOf(_trenner) + 1);

        // The stack id is passed as invariant text; on success AusStoffGruppen and AusStoffe
        // describe the stack.
        if (m_Rechenkern.InitRechenstapel("", m_Rechenstapel[pfad].ToString(System.Globalization.NumberFormatInfo.InvariantInfo), 1))
        {
          if (m_Rechenkern.AusStoffGruppen.Count > 1)
          {
            string es = string.Format(m_Dol.Ueb("UDV", "Der Rechenstapel enthält Rechenwege mit {0} verschiedenen Stoffgruppen") + ":\n", m_Rechenkern.AusStoffGruppen.Count);
            foreach (string stoffgruppe in m_Rechenkern.AusStoffGruppen)
              es = es + "  - " + stoffgruppe + "\n";
            MessageBox.Show(es, m_Dol.Ueb("UDV", "Warnung"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }

          this.cbStoffe.Properties.Items.Clear();

          // Saved filter entries are trimmed into a set; with none saved every substance starts
          // checked, otherwise only saved ones, and if none matched the first substance is checked
          // and shown.
          var selectedStoffe = Regex.Split(Properties.Settings.Default.StoffFilter, ",");

          var selectedStoffeHash = new Dictionary<string, bool>();
          foreach (string strW in selectedStoffe)
          {
            if (strW.Trim() != "")
              selectedStoffeHash[strW.Trim()] = true;
          }

          int cnt = 0;
          foreach (string strS in m_Rechenkern.AusStoffe)
          {
            if (selectedStoffeHash.Count > 0 && !selectedStoffeHash.ContainsKey(strS))
            {
              cbStoffe.Properties.Items.Add(strS, CheckState.Unchecked, true);
            }
            else
            {
              cbStoffe.Properties.Items.Add(strS, CheckState.Checked, true);
              cnt++;
            }
          }

          if (cnt == 0 && cbStoffe.Properties.Items.Count > 0)
          {
            cbStoffe.Properties.Items[0].CheckState = CheckState.Checked;
            cbStoffe.Text = cbStoffe.Properties.Items[0].Value.ToString();
          }

          cbStoffe.Properties.SeparatorChar = ',';

          // cbStoffe is enabled only when the stack has substances.
          if (this.m_Rechenkern.AusStoffe.Count > 0)
            this.cbStoffe.Enabled = true;
          else
            this.cbStoffe.Enabled = false;
        }
      }
    }
    [DebuggerStepThrough]
    private void bcRechenstapel_PropertiesChanged(object sender, EventArgs e)
    {
      // Switches the control back to Edit mode whenever it changes to Hyperlinks.
      if (bcRechenstapel.Properties.BreadCrumbMode == BreadCrumbMode.Hyperlinks)
      {
        bcRechenstapel.Properties.BreadCrumbMode = BreadCrumbMode.Edit;
      }
    }
    [DebuggerStepThrough]
    private void timer1_Tick(object sender, EventArgs e)
    {
      // Elapsed time shown as hours:minutes:seconds, two digits each.
      lbZeit.Text = string.Format("{0:00}:{1:00}:{2:00}",
                      m_StoppUhr.Elapsed.Hours, m_StoppUhr.Elapsed.Minutes, m_StoppUhr.Elapsed.Seconds);
    }

    #endregion
  }

  #endregion
}
