/*
 * Runs a computation over balance periods (Bilanzzeiträume) for the areas in EinEzgFeld. On Load,
 * the dialog translates its texts and picks the SQL dialect from the provider name. It then fills
 * the stack list and the period list and selects a stack. Each stack selection raises
 * SelectedIndexChanged, which builds a fresh Rechenkern and lists that stack's substances. The
 * start button saves the choices, hands them to that same Rechenkern, runs it synchronously,
 * reports AusStatus and closes the dialog. While a run is active, the same button sets the shared
 * cancel flag instead of starting another run.
 */
namespace MoRE.Rechenkern
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Linq;
  using System.Text.RegularExpressions;
  using System.Windows.Forms;

  using SYVELIO;

  /// <summary>
  /// Rechenlauf über Bilanzzeiträume für die gewählten Analysegebiete: der Anwender wählt einen Rechenstapel für
  /// Bilanzzeiträume, die Bilanzzeiträume und die Stoffe; der Rechenkern rechnet dann je Bilanzzeitraum.
  /// EinDB, m_Dol und EinEzgFeld sind vor dem Anzeigen zu setzen.
  /// </summary>
  public class FormBilanzzeitraum : Form
  {
    /// <summary>
    /// Load and every stack selection use this for queries and pass it to the Rechenkern, so it
    /// must be assigned before Show/ShowDialog.
    /// </summary>
    public DBFactory EinDB;
    public Dolmetscher m_Dol;
    /// <summary>
    /// Ids handed to Rechenkern.EinEinzugsgebiete in ascending order at start; the setter lets the
    /// caller replace the list entirely.
    /// </summary>
    public List<long> EinEzgFeld { get; set; }

    /// <summary>
    /// Stays Postgres unless Load finds "SQLite" in the provider string. The value is set before
    /// Load selects a stack, so the Rechenkern built in SelectedIndexChanged already gets the right
    /// dialect.
    /// </summary>
    private DBMS m_DBMS = DBMS.Postgres;
    /// <summary>
    /// Replaced on every stack selection, so input lists filled during an earlier run or selection
    /// never carry over; the instance prepared there is the one bnStarten_Click runs.
    /// </summary>
    private Rechenkern m_Rechenkern = new Rechenkern();
    /// <summary>
    /// The same object goes to the Rechenkern as AusAbbruch; setting fgAbbruch on it is the only
    /// cancel path the dialog offers.
    /// </summary>
    private readonly AbbruchKlasse m_Abbruch = new AbbruchKlasse();
    /// <summary>
    /// True only between the start and the end of Rechnen(); it turns the start button into a
    /// cancel button.
    /// </summary>
    private bool m_fgRechnetGerade = false;

    private readonly ComboBox cbRechenstapel = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
    private readonly CheckedListBox clbBilanzZeitraum = new CheckedListBox { CheckOnClick = true };
    private readonly CheckedListBox clbStoffe = new CheckedListBox { CheckOnClick = true };
    private readonly CheckBox cbProtokollAusfuehrlich = new CheckBox { Text = "ausführliches Protokoll" };
    private readonly ProgressBar progressBar1 = new ProgressBar();
    private readonly Button bnStarten = new Button { Text = "Rechenlauf starten" };
    private readonly Label lblRechenstapel = new Label { Text = "Rechenstapel:" };
    private readonly Label lblBilanzZeitraum = new Label { Text = "Bilanzzeiträume:" };
    private readonly Label lblStoffe = new Label { Text = "Stoffe:" };

    public FormBilanzzeitraum()
    {
      // The capacity of 1000 only pre-sizes the list and places no upper limit on the number of
      // ids.
      EinEzgFeld = new List<long>(1000);

      Text = "Rechenlauf Bilanzzeitraum";
      StartPosition = FormStartPosition.CenterParent;
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      ClientSize = new Size(440, 380);

      lblRechenstapel.SetBounds(12, 15, 110, 20);
      cbRechenstapel.SetBounds(125, 12, 303, 22);
      lblBilanzZeitraum.SetBounds(12, 45, 110, 20);
      clbBilanzZeitraum.SetBounds(125, 42, 303, 110);
      lblStoffe.SetBounds(12, 162, 110, 20);
      clbStoffe.SetBounds(125, 159, 303, 110);
      cbProtokollAusfuehrlich.SetBounds(125, 276, 303, 22);
      progressBar1.SetBounds(12, 306, 416, 18);
      bnStarten.SetBounds(12, 336, 416, 30);
      Controls.AddRange(new Control[] { lblRechenstapel, cbRechenstapel, lblBilanzZeitraum, clbBilanzZeitraum, lblStoffe, clbStoffe,
                                        cbProtokollAusfuehrlich, progressBar1, bnStarten });

      // The Load handler dereferences EinDB and m_Dol, so both must be set before the form is
      // shown.
      Load += FormBilanzzeitraum_Load;
      cbRechenstapel.SelectedIndexChanged += cbRechenstapel_SelectedIndexChanged;
      bnStarten.Click += bnStarten_Click;
    }

    /// <summary>
    /// For SQLite, the quote wraps "schema.table" into one identifier, because that table name
    /// contains a dot; for Postgres it is empty, so berechnung.t_rechenstapel_vwg resolves as
    /// schema plus table.
    /// </summary>
    private string Q => m_DBMS == DBMS.SQLite ? "\"" : string.Empty;

    private void FormBilanzzeitraum_Load(object sender, EventArgs e)
    {
      // UDV-Übersetzungen
      Text = m_Dol.Ueb("UDV", Text);
      lblRechenstapel.Text = m_Dol.Ueb("UDV", lblRechenstapel.Text);
      lblBilanzZeitraum.Text = m_Dol.Ueb("UDV", lblBilanzZeitraum.Text);
      lblStoffe.Text = m_Dol.Ueb("UDV", lblStoffe.Text);
      cbProtokollAusfuehrlich.Text = m_Dol.Ueb("UDV", cbProtokollAusfuehrlich.Text);
      bnStarten.Text = m_Dol.Ueb("UDV", bnStarten.Text);

      // The match is case-insensitive and may occur anywhere in the provider text, so any provider
      // string containing "sqlite" switches the dialect.
      if (Regex.IsMatch(EinDB.Provider, "SQLite", RegexOptions.IgnoreCase))
        m_DBMS = DBMS.SQLite;

      // Rechenstapel, die für Bilanzzeiträume gedacht sind
      foreach (string name in Lesen($@"
SELECT bezeichnung FROM {Q}berechnung.t_rechenstapel_vwg{Q} 
WHERE bilanz_zeitraum = {(m_DBMS == DBMS.SQLite ? "'1'" : "true")} 
ORDER BY 1 ", "bezeichnung"))
        cbRechenstapel.Items.Add(name);

      // Bilanzzeiträume; die zuletzt gewählten sind wieder angehakt
      HashSet<string> ausSettings = new HashSet<string>(Regex.Split(Properties.Settings.Default.BilanzZeitraum, ",").Select(s => s.Trim()));
      // The saved setting is a comma-joined list: "A, B" becomes {"A","B"} after trimming. A
      // period is pre-checked only if its name equals one of these entries exactly.
      foreach (string name in Lesen($@"SELECT DISTINCT name FROM {Q}metadaten.t_bilanz_zeitraeume{Q} ORDER BY 1 ", "name"))
        clbBilanzZeitraum.Items.Add(name, ausSettings.Contains(name));

      // Assigning SelectedItem or SelectedIndex raises SelectedIndexChanged, which loads the
      // substances. With no stacks at all, nothing is selected and the substance list stays empty.
      if (cbRechenstapel.Items.Count == 0)
        MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Keine Rechenstapel für Bilanzzeiträume definiert."));
      else if (cbRechenstapel.Items.Contains(Properties.Settings.Default.Rechenstapel))
        cbRechenstapel.SelectedItem = Properties.Settings.Default.Rechenstapel;
      else
        cbRechenstapel.SelectedIndex = 0;
    }

    /// <summary>
    /// Returns one column of every result row as strings. A failed query yields an empty list, and
    /// the finally block closes the reader even if reading throws.
    /// </summary>
    private List<string> Lesen(string sql, string spalte)
    {
      List<string> werte = new List<string>();
      if (!EinDB.SQLAbfrage(sql))
        return werte;
      try
      {
        while (EinDB.Reader.Read())
          werte.Add(EinDB.Reader[spalte].ToString());
      }
      finally
      {
        EinDB.Reader.Close();
      }
      return werte;
    }

    /// <summary>
    /// Clears the substances first, so a stack that fails to initialise leaves an empty list
    /// behind.
    /// </summary>
    private void cbRechenstapel_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Der Rechenstapel liefert die Stoffe, die er rechnen kann; alle sind vorgewählt.
      clbStoffe.Items.Clear();
      m_Rechenkern = new Rechenkern();
      m_Rechenkern.m_DBMS = m_DBMS;
      m_Rechenkern.EinDatenbank = EinDB;
      m_Rechenkern.EinDol = m_Dol;
      // On failure, the kernel's AusStatus text is shown as the only explanation.
      if (!m_Rechenkern.InitRechenstapel(cbRechenstapel.Text, "", 1))
      {
        MeldungsFenster.Zeigen(m_Rechenkern.AusStatus);
        return;
      }
      foreach (string stoff in m_Rechenkern.AusStoffe)
        clbStoffe.Items.Add(stoff, true);
      // A stack that offers no substances leaves the list disabled, but starting a run is still
      // allowed.
      clbStoffe.Enabled = clbStoffe.Items.Count > 0;
    }

    /// <summary>
    /// This button has two roles: it cancels while a run is active and starts a run otherwise.
    /// </summary>
    private void bnStarten_Click(object sender, EventArgs e)
    {
      if (m_fgRechnetGerade)
      {
        // The default button is No (Button2), so pressing Enter does not cancel the run.
        if (MessageBox.Show(m_Dol.Ueb("UDV", "Möchten Sie diesen Rechenlauf wirklich abbrechen?"), m_Dol.Ueb("UDV", "MoRE-Rechenkern"),
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
          m_Abbruch.fgAbbruch = true;
        // The handler returns in both answers, so a second run can never start while one is
        // active.
        return;
      }
      if (cbRechenstapel.SelectedItem == null)
      {
        MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "keinen Rechenstapel gewählt!"));
        return;
      }
      // Stack and periods are validated; the substance selection is not, so an empty
      // EinStoffFilter can reach the kernel.
      if (clbBilanzZeitraum.CheckedItems.Count == 0)
      {
        MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "keinen Bilanzzeitraum gewählt!"));
        return;
      }

      List<string> bilanzZeitraeume = clbBilanzZeitraum.CheckedItems.Cast<object>().Select(o => o.ToString()).ToList();
      // Settings are saved before the run, so the choices are restored on the next Load even if
      // the run fails or is cancelled.
      Properties.Settings.Default.BilanzZeitraum = string.Join(",", bilanzZeitraeume);
      Properties.Settings.Default.Rechenstapel = cbRechenstapel.Text;
      Properties.Settings.Default.Save();

      m_fgRechnetGerade = true;
      bnStarten.Text = m_Dol.Ueb("UDV", "Rechenlauf abbrechen");

      m_Rechenkern.EinProgressBar = progressBar1;
      m_Rechenkern.AusAbbruch = m_Abbruch;
      m_Rechenkern.EinDol = m_Dol;
      m_Rechenkern.EinDatenbank = EinDB;
      m_Rechenkern.EinRechenstapel = cbRechenstapel.Text;
      m_Rechenkern.EinProtokollAusfuehrlich = cbProtokollAusfuehrlich.Checked;
      // The ids are added to the Rechenkern prepared at stack selection, whose lists start empty.
      foreach (long au in EinEzgFeld.OrderBy(au => au))
        m_Rechenkern.EinEinzugsgebiete.Add(au);
      m_Rechenkern.EinBilanzzeitraeume.AddRange(bilanzZeitraeume);
      foreach (object stoff in clbStoffe.CheckedItems)
        m_Rechenkern.EinStoffFilter.Add(stoff.ToString());

      // Rechnen() runs synchronously on the UI thread; the flag is reset afterwards whatever
      // status the run ends with.
      m_Rechenkern.Rechnen();
      m_fgRechnetGerade = false;

      // Only the exact status "ok" counts as success; any other text is shown as an error message.
      if (m_Rechenkern.AusStatus == "ok")
        MessageBox.Show(m_Dol.Ueb("UDV", "keine Fehler gefunden"), m_Dol.Ueb("UDV", "MoRE-Rechenkern"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      else
        MeldungsFenster.Zeigen(m_Rechenkern.AusStatus);

      // The dialog closes after every run, so a further run means opening it again.
      Close();
    }
  }
}
