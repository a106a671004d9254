/*
 * Works on Bezeichnerpfade, the text paths that link records to entries in T_Dokumente of the
 * document management. It reads a table and its parent tables from T_Sachdaten_Tabellen, collects
 * record paths and documents, compares them, and writes result lists to the temp folder. It also
 * renames table Bezeichner, Bezeichner values and Deskriptor values. The per-table readers fill
 * the list fields declared here, and the comparison and output methods read them later. The public
 * entry methods end by closing connections and then opening the log or reloading the table.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SYVELIO;

namespace QuataNia
{
  /// <summary>
  /// Handling von BG-Bezeichnern: Felder, Konstruktor, Fortschritt, Tabellenstruktur, Ausgaben und
  /// die Änderungen von Tabellenbezeichner, Bezeichnerwert und Deskriptorwert.
  /// </summary>
  public partial class BezeichnerFunktionen
  {
    #region Attribute
    private syneVo.FormHaupt m_FormHaupt;

    private Log m_Log;
    /// <summary>
    /// Set to true on failure paths before the log is opened.
    /// </summary>
    private bool m_fgZeigeLog = false;
    private bool m_fgLogAngezeigt = false;
    private bool m_fgDebug = false;

    private SYVELIO.DBFactory m_DB;       // Datenquelle der Tabelle
    private SYVELIO.DB m_DBPara;          // eigene Verbindung zur Parameter-Datenbank
    private SYVELIO.DBFactory m_DBDoku;   // Dokumentenverwaltung (T_Dokumente)
    /// <summary>
    /// Folder for document files; DateiName values that do not exist as given are looked up under
    /// it.
    /// </summary>
    private string m_DokuVwgOrdner = "";

    /// <summary>
    /// Dialog forms passed by ref to WerteAbfragen, which creates a new form into the field on
    /// every call.
    /// </summary>
    private Form m_frmBezeichner;
    private Form m_frmBezeichnerwert;

    private List<UDVTabelle> m_UDVTabellen = new List<UDVTabelle>();
    private List<UDVObjekt> m_UDVObjekte = new List<UDVObjekt>();
    private bool m_fgNurSpeichern = false;
    private bool m_fgDokumenteVorhanden = false;
    private bool m_fgDokumenteSpeichern = false;
    private bool m_fgDokumenteLoeschen = false;

    private string m_BezeichnerAusgabe;
    private StreamWriter m_BezeichnerSchreiben;

    /// <summary>
    /// The per-table lists are replaced each time one table is read. The Gesamt lists are the ones
    /// the comparison and output methods read.
    /// </summary>
    private List<UDVObjekt> m_TabellenBezeichnerPfade = new List<UDVObjekt>();
    private List<UDVObjekt> m_TabellenBezeichnerPfadeGesamt = new List<UDVObjekt>();
    private List<UDVDokument> m_BezeichnerPfadeDokumente = new List<UDVDokument>();
    private List<UDVDokument> m_BezeichnerPfadeDokumenteGesamt = new List<UDVDokument>();
    private List<UDVDokument> m_NichtReferenzierteDokumenteGesamt = new List<UDVDokument>();
    private List<UDVDokument> m_FehlendeDokumentdateien = new List<UDVDokument>();
    private List<UDVDokument> m_FehlendeDokumentdateienGesamt = new List<UDVDokument>();

    public ToolStripProgressBar EinToolStripProgressBar { get; set; }
    public ToolStripLabel EinToolStripLabel { get; set; }
    #endregion

    #region Konstruktor
    /// <summary>
    /// Legt das Log an und verbindet Parameter-Datenbank und Dokumentenverwaltung.
    /// </summary>
    public BezeichnerFunktionen(syneVo.FormHaupt FormHauptEin)
    {
      m_FormHaupt = FormHauptEin;

      // One log file per instance in the temp folder, named with the time to the second.
      string LogDatei = Path.Combine(Path.GetTempPath(), string.Format("BezeichnerFunktionen_{0:yyyy-MM-dd_HH-mm-ss}.log", DateTime.Now));
      m_Log = new Log(LogDatei, Log.Stufe.Normal);

      // A separate connection opened with the main form's parameter connection string.
      m_DBPara = new SYVELIO.DB();
      m_DBPara.Verbinden(m_FormHaupt.m_DBPara.VerbindungsString);

      m_DokuVwgOrdner = m_FormHaupt.m_DokuVwgOrdner ?? "";
      // Without a DokuVwg mdb, or when connecting fails, m_DBDoku stays null; the methods that
      // need documents check for null and stop.
      if (!string.IsNullOrWhiteSpace(m_FormHaupt.m_DokuVwgMdb))
      {
        m_DBDoku = new SYVELIO.DBFactory();
        if (!m_DBDoku.Verbinden("System.Data.OleDb", syneVo.Program.GibVerbindungsStringParameterMdb(syneVo.Program.ProgPfad, m_FormHaupt.m_DokuVwgMdb)))
        {
          m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("Verbindung zur Dokumentenverwaltung '{0}' fehlgeschlagen!", m_FormHaupt.m_DokuVwgMdb));
          m_DBDoku = null;
        }
      }
    }
    #endregion

    #region Fortschritt
    /// <summary>
    /// Sets the bar range to the number of steps; each FortschrittSetzen call then advances it by
    /// one.
    /// </summary>
    private void FortschrittInit(int anzahlSchritte)
    {
      if (EinToolStripProgressBar != null)
      {
        EinToolStripProgressBar.Visible = true;
        EinToolStripProgressBar.Minimum = 0;
        EinToolStripProgressBar.Maximum = anzahlSchritte;
        EinToolStripProgressBar.Value = 0;
      }
    }

    private void FortschrittSetzen(string Text)
    {
      if (EinToolStripLabel != null)
        EinToolStripLabel.Text = Text;

      // Lets the window repaint the label and bar while the work runs on the UI thread.
      Application.DoEvents();

      // The value stops at Maximum, so more calls than steps do not throw.
      if (EinToolStripProgressBar != null && EinToolStripProgressBar.Value < EinToolStripProgressBar.Maximum)
        EinToolStripProgressBar.Value++;
    }
    #endregion

    #region Tabellenstruktur
    /// <summary>
    /// Liest die Tabelle TabId und alle ihr übergeordneten Tabellen (über MutterId) aus
    /// T_Sachdaten_Tabellen nach m_UDVTabellen; die Tabelle selbst steht vorn.
    /// </summary>
    private bool HoleAlleUebergeordnetenTabellen(string TabId)
    {
      // The list is replaced, so results from an earlier table are dropped.
      m_UDVTabellen = new List<UDVTabelle>();

      string Id = TabId;
      while (!string.IsNullOrWhiteSpace(Id))
      {
        // A MutterId that is already in the list ends the walk, so a cycle of MutterIds cannot
        // loop forever.
        if (m_UDVTabellen.Exists(t => t.m_TabId == Id))
          break;

        string SQL = string.Format("SELECT * FROM T_Sachdaten_Tabellen WHERE Id = '{0}'", Id.Replace("'", "''"));
        if (!m_DBPara.SQLAbfrage(SQL))
        {
          if (m_Log != null)
            m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausfuehren des SQL:\r\n\r\n{0}\r\n", SQL));
          return false;
        }
        // An id without a row, including a MutterId that points to no table, fails the whole walk.
        if (!m_DBPara.Reader.Read())
        {
          m_DBPara.Reader.Close();
          if (m_Log != null)
            m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Tabelle '{0}' nicht gefunden!", Id));
          return false;
        }

        UDVTabelle t = new UDVTabelle(Id, m_DBPara.Reader["MutterId"].ToString().Trim(), m_DBPara.Reader["Bezeichner"].ToString().Trim());
        t.m_Datenquelle = m_DBPara.Reader["Datenquelle"].ToString().Trim();
        t.m_SQL = m_DBPara.Reader["SQL"].ToString();
        t.m_MutterIdFeld = m_DBPara.Reader["MutterIdFeld"].ToString().Trim();
        t.m_SQLMutterIdKlausel = m_DBPara.Reader["SQL_MutterIdKlausel"].ToString();
        t.m_BezeichnerFeld = m_DBPara.Reader["BezeichnerFeld"].ToString().Trim();
        t.m_BezeichnerPfadFeld = m_DBPara.Reader["BezeichnerPfadFeld"].ToString().Trim();
        t.m_SchluesselFeld = m_DBPara.Reader["SchlüsselFeld"].ToString().Trim();
        t.m_DeskriptorName = m_DBPara.Reader["DeskriptorName"].ToString().Trim();
        m_DBPara.Reader.Close();

        m_UDVTabellen.Add(t);
        // Example: table A with MutterId B, and B with an empty MutterId, gives the list [A, B];
        // the loop ends on the empty id.
        Id = t.m_MutterId;
      }

      if (m_Log != null)
        m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  {0}: {1} Tabelle(n) in der Struktur", TabId, m_UDVTabellen.Count));
      return true;
    }

    /// <summary>
    /// Liest die Bezeichnerpfade aller Datensätze der Tabelle TabId (Feld BezeichnerPfadFeld) nach
    /// m_TabellenBezeichnerPfade.
    /// </summary>
    private bool TabellenBezeichnerpfadeHolen(string TabId)
    {
      m_TabellenBezeichnerPfade = new List<UDVObjekt>();

      // Only tables read by HoleAlleUebergeordnetenTabellen are found, so that method must run
      // first for the same structure.
      UDVTabelle t = m_UDVTabellen.Find(x => x.m_TabId == TabId);
      if (t == null)
        return false;

      if (string.IsNullOrWhiteSpace(t.m_BezeichnerPfadFeld))
      {
        if (m_Log != null)
          m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  {0}: BezeichnerPfadFeld nicht gesetzt!", TabId));
        return false;
      }

      if (!DatenQuelleVerbinden(t.m_Datenquelle, ref m_DB))
        return false;

      // ohne die Mutter-Klausel der Tabelle: alle Datensätze der Tabelle
      string SQL = t.m_SQL;
      // t.m_SQL is used without m_SQLMutterIdKlausel, so the query covers every row of the table.
      if (!m_DB.SQLAbfrage(SQL))
      {
        if (m_Log != null)
          m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausfuehren des SQL:\r\n\r\n{0}\r\n", SQL));
        return false;
      }

      while (m_DB.Reader.Read())
      {
        UDVObjekt o = new UDVObjekt(m_DB.Reader[t.m_BezeichnerPfadFeld].ToString().Trim());
        // Key and Bezeichner fields are optional in the table definition; without them the object
        // holds only its path.
        if (!string.IsNullOrWhiteSpace(t.m_SchluesselFeld))
          o.m_Id = m_DB.Reader[t.m_SchluesselFeld].ToString().Trim();
        if (!string.IsNullOrWhiteSpace(t.m_BezeichnerFeld))
          o.m_BezeichnerWert = m_DB.Reader[t.m_BezeichnerFeld].ToString().Trim();
        m_TabellenBezeichnerPfade.Add(o);
      }
      m_DB.Reader.Close();

      if (m_Log != null)
        m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  {0}: {1} Bezeichnerpfad(e)", TabId, m_TabellenBezeichnerPfade.Count));
      return true;
    }

    /// <summary>
    /// Liest die Dokumente der Tabelle TabId aus T_Dokumente nach m_BezeichnerPfadeDokumente und
    /// vermerkt, ob die Datei vorhanden ist (Pfad wie eingetragen oder relativ zum Dokumentenordner).
    /// </summary>
    private bool TabellendokumenteHolen(string TabId)
    {
      m_BezeichnerPfadeDokumente = new List<UDVDokument>();

      if (m_DBDoku == null)
      {
        if (m_Log != null)
          m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Keine Verbindung zur Dokumentenverwaltung!");
        return false;
      }

      // Single quotes in TabId are doubled to keep it one SQL literal.
      string SQL = string.Format("SELECT DokuId, DateiName, UDVBezeichnerPfad FROM T_Dokumente WHERE UDVTabId = '{0}'", TabId.Replace("'", "''"));
      if (!m_DBDoku.SQLAbfrage(SQL))
      {
        if (m_Log != null)
          m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausfuehren des SQL:\r\n\r\n{0}\r\n", SQL));
        return false;
      }

      while (m_DBDoku.Reader.Read())
      {
        UDVDokument d = new UDVDokument(m_DBDoku.Reader["DokuId"].ToString(), m_DBDoku.Reader["DateiName"].ToString(), m_DBDoku.Reader["UDVBezeichnerPfad"].ToString());
        // A file counts as present either at DateiName as given or at DateiName combined with the
        // document folder; Path.Combine returns DateiName unchanged when it is an absolute path.
        d.m_fgDateiVorhanden = File.Exists(d.m_DateiName) || (!string.IsNullOrEmpty(m_DokuVwgOrdner) && File.Exists(Path.Combine(m_DokuVwgOrdner, d.m_DateiName)));
        m_BezeichnerPfadeDokumente.Add(d);
      }
      m_DBDoku.Reader.Close();

      if (m_Log != null)
        m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  {0}: {1} Dokument(e)", TabId, m_BezeichnerPfadeDokumente.Count));
      return true;
    }

    /// <summary>
    /// Dokumente der Tabelle TabId (aus TabellendokumenteHolen), deren Datei fehlt.
    /// </summary>
    private bool FehlendeDokumentdateienErmitteln(string TabId)
    {
      // Uses the list from the last TabellendokumenteHolen call; TabId only labels the log entry.
      m_FehlendeDokumentdateien = m_BezeichnerPfadeDokumente.FindAll(d => !d.m_fgDateiVorhanden);

      if (m_Log != null)
        m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  {0}: {1} fehlende Datei(en)", TabId, m_FehlendeDokumentdateien.Count));
      return true;
    }

    /// <summary>
    /// Dokumente, deren Bezeichnerpfad zu keinem Datensatz der Tabellen mehr gehört.
    /// </summary>
    private bool NichtReferenzierteDokumenteBestimmen()
    {
      // The comparison ignores case, and document paths are trimmed before the lookup. Example: '
      // [Schacht: S1]' in T_Dokumente matches the record path '[schacht: s1]'.
      HashSet<string> Pfade = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
      foreach (UDVObjekt o in m_TabellenBezeichnerPfadeGesamt)
        Pfade.Add(o.m_BezeichnerPfad);

      m_NichtReferenzierteDokumenteGesamt = m_BezeichnerPfadeDokumenteGesamt.FindAll(d => !Pfade.Contains(d.m_UDVBezeichnerPfad.Trim()));
      return true;
    }
    #endregion

    #region Ausgabe
    /// <summary>
    /// Schreibt Zeilen in eine neue, mit Zeitstempel benannte Ausgabedatei im Temp-Ordner.
    /// </summary>
    private bool ZeilenAusgeben(string Name, IEnumerable<string> Zeilen)
    {
      try
      {
        // The file name is Name plus the time to the second. Calls with the same Name in the same
        // second write the same file, and because append is false the later call replaces the
        // earlier content.
        m_BezeichnerAusgabe = Path.Combine(Path.GetTempPath(), string.Format("{0}_{1:yyyy-MM-dd_HH-mm-ss}.log", Name, DateTime.Now));
        // The using block disposes the writer even when WriteLine throws; the field is non-null
        // only while writing.
        using (m_BezeichnerSchreiben = new StreamWriter(m_BezeichnerAusgabe, false, System.Text.Encoding.Default))
        {
          foreach (string z in Zeilen)
            m_BezeichnerSchreiben.WriteLine(z);
        }
        m_BezeichnerSchreiben = null;
      }
      catch (Exception exc)
      {
        if (m_Log != null)
          m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Ausgabe fehlgeschlagen: {0}", exc.ToString()));
        return false;
      }
      return true;
    }

    private bool GibBezeichnerPfadDokumenteAus()
    {
      // Each line holds the path, DokuId and file name, separated by tabs.
      return ZeilenAusgeben("Dokumente", m_BezeichnerPfadeDokumenteGesamt.ConvertAll(d => d.m_UDVBezeichnerPfad + "\t" + d.m_DokuId + "\t" + d.m_DateiName));
    }

    private bool GibTabellenBezeichnerPfadeAus()
    {
      return ZeilenAusgeben("Bezeichnerpfade", m_TabellenBezeichnerPfadeGesamt.ConvertAll(o => o.m_BezeichnerPfad));
    }

    private bool GibNichtReferenzierteDokumenteAus()
    {
      return ZeilenAusgeben("NichtReferenzierteDokumente", m_NichtReferenzierteDokumenteGesamt.ConvertAll(d => d.m_UDVBezeichnerPfad + "\t" + d.m_DokuId + "\t" + d.m_DateiName));
    }

    private bool GibFehlendeDokumentdateienAus()
    {
      return ZeilenAusgeben("FehlendeDokumentdateien", m_FehlendeDokumentdateienGesamt.ConvertAll(d => d.m_UDVBezeichnerPfad + "\t" + d.m_DokuId + "\t" + d.m_DateiName));
    }
    #endregion

    #region Struktur und Dokumente eines Datensatzes
    /// <summary>
    /// Ermittelt für die gewählten Datensätze die Objekte ihrer Struktur (alle Bezeichnerpfade in
    /// T_Dokumente, die mit dem Pfad des Datensatzes beginnen), ihre Dokumente, speichert und/oder
    /// löscht diese (fgNurSpeichern: nur speichern, ohne Rückfrage) und gibt die Pfade aus.
    /// </summary>
    public bool TabellenstrukturErmitteln(bool fgNurSpeichern)
    {
      // Kept in a field; the delete step further down checks it.
      m_fgNurSpeichern = fgNurSpeichern;

      DataGridViewSelectedRowCollection rcSelRows = m_FormHaupt.m_DataGrid.SelectedRows;
      if (rcSelRows.Count < 1)
      {
        SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
        return false;
      }
      string PfadFeld = m_FormHaupt.m_TabellenInfo.BezeichnerPfadFeld;
      // Finds the grid column of the path field; a missing field name or column stops the method
      // before any query.
      int SpaltenIndex_Pfad = string.IsNullOrWhiteSpace(PfadFeld) ? -1 : syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, PfadFeld, true);
      if (SpaltenIndex_Pfad == -1)
      {
        SYVELIO.MeldungsFenster.Zeigen("kann die Spalte des Bezeichnerpfads nicht finden!");
        return false;
      }
      if (m_DBDoku == null)
      {
        SYVELIO.MeldungsFenster.Zeigen("Keine Verbindung zur Dokumentenverwaltung!");
        return false;
      }

      // The wait cursor covers only the queries; save, delete and output below run after it is
      // released.
      using (new SYVELIO.WarteMausZeiger(m_FormHaupt))
      {
        m_UDVObjekte = new List<UDVObjekt>();
        foreach (DataGridViewRow rcRow in rcSelRows)
        {
          // Rows with an empty path are skipped, and the row's own path is added before its deeper
          // paths.
          string Pfad = Convert.ToString(rcRow.Cells[SpaltenIndex_Pfad].Value).Trim();
          if (Pfad == "")
            continue;
          m_UDVObjekte.Add(new UDVObjekt(Pfad));

          // LIKE '<path> > %' finds deeper paths: '[Schacht: S1]' matches '[Schacht: S1] >
          // [Deckel: D1]' but neither '[Schacht: S10] > …' nor the path itself. '[' is written as
          // '[[]' because in this LIKE syntax a bracket starts a character set, and '[[]' matches
          // a literal bracket.
          string SQL = string.Format("SELECT DISTINCT UDVBezeichnerPfad FROM T_Dokumente WHERE UDVBezeichnerPfad LIKE '{0} > %'", Pfad.Replace("'", "''").Replace("[", "[[]"));
          if (!m_DBDoku.SQLAbfrage(SQL))
          {
            m_fgZeigeLog = true;
            VerbindungenSchliessen();
            OeffneLog();
            return false;
          }
          while (m_DBDoku.Reader.Read())
          {
            string Unterpfad = m_DBDoku.Reader[0].ToString().Trim();
            // DISTINCT removes duplicates within one query; this check also skips paths already
            // found for another selected row.
            if (!m_UDVObjekte.Exists(o => o.m_BezeichnerPfad == Unterpfad))
              m_UDVObjekte.Add(new UDVObjekt(Unterpfad));
          }
          m_DBDoku.Reader.Close();
        }

        if (!DokumenteErmitteln())
        {
          m_fgZeigeLog = true;
          VerbindungenSchliessen();
          OeffneLog();
          return false;
        }
      }

      // Neither flag is set in this method. A failed save stops the method before any delete.
      if (m_fgDokumenteSpeichern && !DokumenteSpeichern())
      {
        m_fgZeigeLog = true;
        VerbindungenSchliessen();
        OeffneLog();
        return false;
      }
      // With fgNurSpeichern set, documents are never deleted, even when the delete flag is set.
      if (m_fgDokumenteLoeschen && !m_fgNurSpeichern)
        DokumenteLoeschen();

      BezeichnerPfadeAusgeben();
      VerbindungenSchliessen();
      OeffneLog();
      return true;
    }
    #endregion

    #region Bezeichner und Werte ändern
    /// <summary>
    /// Kleiner Dialog mit einem oder zwei Eingabefeldern; gibt false bei Abbruch.
    /// </summary>
    private bool WerteAbfragen(ref Form frm, string Titel, string[] Beschriftungen, string[] Werte)
    {
      frm = new Form();
      frm.Text = Titel;
      frm.FormBorderStyle = FormBorderStyle.FixedDialog;
      frm.StartPosition = FormStartPosition.CenterParent;
      frm.MinimizeBox = false;
      frm.MaximizeBox = false;
      // The height grows by 30 px per field: two labels give 110 px, with the buttons at y 75.
      frm.ClientSize = new Size(420, 50 + Beschriftungen.Length * 30);

      TextBox[] Felder = new TextBox[Beschriftungen.Length];
      for (int i = 0; i < Beschriftungen.Length; i++)
      {
        frm.Controls.Add(new Label { Text = Beschriftungen[i], Location = new Point(10, 13 + i * 30), Size = new Size(120, 20) });
        Felder[i] = new TextBox { Text = Werte[i], Location = new Point(135, 10 + i * 30), Size = new Size(275, 20) };
        frm.Controls.Add(Felder[i]);
      }
      Button OK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(250, 15 + Beschriftungen.Length * 30) };
      Button Abbrechen = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Location = new Point(335, 15 + Beschriftungen.Length * 30) };
      frm.Controls.Add(OK);
      frm.Controls.Add(Abbrechen);
      frm.AcceptButton = OK;
      frm.CancelButton = Abbrechen;

      // On cancel, Werte keeps the values passed in; only OK copies the trimmed texts back.
      if (frm.ShowDialog(m_FormHaupt) != DialogResult.OK)
        return false;

      for (int i = 0; i < Felder.Length; i++)
        Werte[i] = Felder[i].Text.Trim();
      return true;
    }

    /// <summary>
    /// Ersetzt in allen Bezeichnerpfaden von T_Dokumente den Teil Alt durch Neu.
    /// </summary>
    private bool DokumentPfadeErsetzen(string Alt, string Neu)
    {
      List<UDVDokument> Dokumente = new List<UDVDokument>();
      // Selects every document whose path contains Alt anywhere, with '[' escaped for LIKE.
      string SQL = string.Format("SELECT DokuId, DateiName, UDVBezeichnerPfad FROM T_Dokumente WHERE UDVBezeichnerPfad LIKE '%{0}%'", Alt.Replace("'", "''").Replace("[", "[[]"));
      if (!m_DBDoku.SQLAbfrage(SQL))
        return false;
      while (m_DBDoku.Reader.Read())
      {
        UDVDokument d = new UDVDokument(m_DBDoku.Reader["DokuId"].ToString(), m_DBDoku.Reader["DateiName"].ToString(), m_DBDoku.Reader["UDVBezeichnerPfad"].ToString());
        // string.Replace changes every occurrence of Alt in the path, not only the first.
        d.m_UDVBezeichnerPfadNeu = d.m_UDVBezeichnerPfad.Replace(Alt, Neu);
        Dokumente.Add(d);
      }
      // All rows are read and the reader is closed before updating, so the updates do not run
      // while the reader is open on the same connection.
      m_DBDoku.Reader.Close();

      // One transaction covers all updates: a failing row rolls back every row changed before it.
      m_DBDoku.TransaktionBeginnen();
      foreach (UDVDokument d in Dokumente)
      {
        if (!ParameterAktion(m_DBDoku, "UPDATE T_Dokumente SET UDVBezeichnerPfad = ? WHERE DokuId = ?", d.m_UDVBezeichnerPfadNeu, d.m_DokuId))
        {
          m_DBDoku.TransaktionAbbrechen();
          return false;
        }
      }
      m_DBDoku.TransaktionBeenden();

      if (m_Log != null)
        m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  '{0}' -> '{1}': {2} Dokument(e) umgebucht", Alt, Neu, Dokumente.Count));
      return true;
    }

    /// <summary>
    /// Führt eine Anweisung mit Parametern (?) auf db aus, in dessen laufender Transaktion.
    /// </summary>
    private bool ParameterAktion(SYVELIO.DBFactory db, string SQL, params string[] Werte)
    {
      try
      {
        // Parameters are positional '?' markers, bound in the order of Werte; a null value is sent
        // as DBNull.
        using (DbCommand cmd = db.Verbindung.CreateCommand())
        {
          cmd.CommandText = SQL;
          // db.Transaktion() ties the command to the running transaction, so the caller must call
          // TransaktionBeginnen first.
          cmd.Transaction = db.Transaktion();
          foreach (string w in Werte)
          {
            DbParameter p = cmd.CreateParameter();
            p.Value = (object)w ?? DBNull.Value;
            cmd.Parameters.Add(p);
          }
          cmd.ExecuteNonQuery();
        }
      }
      catch (Exception exc)
      {
        if (m_Log != null)
          m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n\r\n{1}", SQL, exc.Message));
        m_fgZeigeLog = true;
        return false;
      }
      return true;
    }

    /// <summary>
    /// Ändert den Bezeichner der aktuellen Tabelle (T_Sachdaten_Tabellen) und bucht die
    /// Bezeichnerpfade der Dokumente um ("[Alt: " wird "[Neu: ").
    /// </summary>
    public bool TabellenbezeichnerAendern()
    {
      string Alt = m_FormHaupt.m_TabellenInfo.Bezeichner;
      string[] Werte = { Alt };
      // The dialog opens with the current Bezeichner; an empty or unchanged entry ends the method
      // without changes.
      if (!WerteAbfragen(ref m_frmBezeichner, "Bezeichner ändern", new[] { "neuer Bezeichner:" }, Werte))
        return false;
      string Neu = Werte[0];
      if (Neu == "" || Neu == Alt)
        return false;

      // A separate OleDb connection to the parameter database, disposed at the end of the using
      // block.
      using (SYVELIO.DBFactory DBPara = new SYVELIO.DBFactory())
      {
        if (!DBPara.Verbinden("System.Data.OleDb", m_FormHaupt.m_DBPara.VerbindungsString))
          return false;
        DBPara.TransaktionBeginnen();
        if (!ParameterAktion(DBPara, "UPDATE T_Sachdaten_Tabellen SET Bezeichner = ? WHERE Id = ?", Neu, m_FormHaupt.m_TabellenInfo.Id))
        {
          DBPara.TransaktionAbbrechen();
          VerbindungenSchliessen();
          OeffneLog();
          return false;
        }
        DBPara.TransaktionBeenden();
      }

      // Example: Alt 'Schacht' and Neu 'Bauwerk' turn '[Schacht: S1] > [Deckel: D1]' into
      // '[Bauwerk: S1] > [Deckel: D1]'. Without a document connection this step is skipped. If it
      // fails, the new Bezeichner in T_Sachdaten_Tabellen is already committed.
      if (m_DBDoku != null && !DokumentPfadeErsetzen("[" + Alt + ": ", "[" + Neu + ": "))
      {
        m_fgZeigeLog = true;
        VerbindungenSchliessen();
        OeffneLog();
        return false;
      }

      // The in-memory table info changes only after both steps have succeeded.
      m_FormHaupt.m_TabellenInfo.Bezeichner = Neu;
      VerbindungenSchliessen();
      OeffneLog();
      return true;
    }

    /// <summary>
    /// Ersetzt einen Bezeichnerwert der aktuellen Tabelle in den Bezeichnerpfaden der Dokumente
    /// ("[Bezeichner: Alt]" wird "[Bezeichner: Neu]").
    /// </summary>
    public bool BezeichnerwertAendern()
    {
      if (m_DBDoku == null)
      {
        SYVELIO.MeldungsFenster.Zeigen("Keine Verbindung zur Dokumentenverwaltung!");
        return false;
      }
      string Bezeichner = m_FormHaupt.m_TabellenInfo.Bezeichner;
      string[] Werte = { m_FormHaupt.m_TabellenInfo.BezeichnerWert, "" };
      if (!WerteAbfragen(ref m_frmBezeichnerwert, "Bezeichner: Wert ersetzen", new[] { "alter Wert:", "neuer Wert:" }, Werte))
        return false;
      // Both values must be set and must differ, otherwise nothing changes.
      if (Werte[0] == "" || Werte[1] == "" || Werte[0] == Werte[1])
        return false;

      // Example: Bezeichner 'Schacht', old value 'S1' and new value 'S2' replace '[Schacht: S1]'
      // with '[Schacht: S2]'; the closing bracket keeps '[Schacht: S10]' unchanged.
      bool Ok = DokumentPfadeErsetzen("[" + Bezeichner + ": " + Werte[0] + "]", "[" + Bezeichner + ": " + Werte[1] + "]");
      if (!Ok)
        m_fgZeigeLog = true;
      VerbindungenSchliessen();
      OeffneLog();
      return Ok;
    }

    /// <summary>
    /// Ersetzt einen Wert des Deskriptorfelds in der Tabelle der aktuellen Datenquelle.
    /// </summary>
    public bool DeskriptorwertAendern()
    {
      syneVo.TabellenInfo TI = m_FormHaupt.m_TabellenInfo;
      if (string.IsNullOrWhiteSpace(TI.DeskriptorFeld))
      {
        SYVELIO.MeldungsFenster.Zeigen("Für diese Tabelle ist kein Deskriptorfeld eingetragen!");
        return false;
      }
      string[] Werte = { TI.DeskriptorWert, "" };
      if (!WerteAbfragen(ref m_frmBezeichnerwert, "Deskriptor: Wert ersetzen (" + TI.DeskriptorName + ")", new[] { "alter Wert:", "neuer Wert:" }, Werte))
        return false;
      // Only the old value must be set; the new one may be empty.
      if (Werte[0] == "" || Werte[0] == Werte[1])
        return false;

      if (!DatenQuelleVerbinden(TI.DatenQuelle, ref m_DB))
      {
        m_fgZeigeLog = true;
        VerbindungenSchliessen();
        OeffneLog();
        return false;
      }
      try
      {
        using (DatenbankZugriff DB = new DatenbankZugriff(m_DB.Verbindung, DatenbankZugriff.DbmsAusProvider(m_DB.Provider)))
        {
          DB.TransaktionBeginnen();
          // Table and field names come from the table info and are placed into the text. The
          // values go in as @p0 (new) and @p1 (old), so every row holding the old value gets the
          // new one.
          DB.Ausfuehren(string.Format("UPDATE {0} SET {1} = @p0 WHERE {1} = @p1", TI.Tabelle, TI.DeskriptorFeld), Werte[1], Werte[0]);
          DB.TransaktionBeenden();
        }
      }
      catch (Exception exc)
      {
        if (m_Log != null)
          m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Deskriptorwert ersetzen fehlgeschlagen: {0}", exc.Message));
        m_fgZeigeLog = true;
        VerbindungenSchliessen();
        OeffneLog();
        return false;
      }
      if (m_Log != null)
        m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  {0}: '{1}' -> '{2}'", TI.DeskriptorFeld, Werte[0], Werte[1]));

      VerbindungenSchliessen();
      // On success the table is reloaded to show the new values, and the log is not opened on this
      // path.
      m_FormHaupt.cmTabelleNeuLaden(null, null);
      return true;
    }
    #endregion
  }
}
