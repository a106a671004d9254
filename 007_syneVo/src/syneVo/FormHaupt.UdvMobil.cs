/*
 * Part of the main form that handles keyboard shortcuts, captures cell text when a grid cell is
 * left, derives the current record key, fills SQL placeholders, back-exports the mobile client's
 * data into a zip archive, polls for navigation requests, edits font sizes, shows table info and
 * manages colour schemes. SetzeSchluesselWert stores the typed key in m_SchluesselWert, which
 * AuswahlSqlErsetzeId later puts into SQL text. Several methods run consecutive queries over the
 * shared m_DB connection and read each result through its single Reader. The mobile timer stops
 * itself while it works and restarts on every exit path after that stop.
 */
using SYVELIO;
using Microsoft.Win32;
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace syneVo
{
  public partial class FormHaupt : Form
  {
    /// <summary>
    /// Maps key presses to form commands. The first matching branch wins and sets Handled. Most
    /// branches compare Modifiers for equality, so Ctrl+Q and Ctrl+Shift+Q reach different
    /// branches. Keys not matched by any fixed shortcut fall through to one shortcut configured in
    /// the parameters, and only while the special functions button is enabled.
    /// </summary>
    [DebuggerStepThrough]
    private void FormHaupt_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.A && e.Modifiers == Keys.Control)
      {
        this.m_DataGrid.SelectAll();
        e.Handled = true;
      }
      else if (e.KeyCode == Keys.F5)
      {
        this.cmTabelleNeuLaden(null, e);
        e.Handled = true;
      }
      else if (e.KeyCode == Keys.F && e.Modifiers == Keys.Control)
      {
        this.cmSuchen_Click(null, null);
        e.Handled = true;
      }
      else if (e.KeyCode == Keys.F3)
      {
        // The OR test is true only with no modifier or with Control alone. Ctrl+F3 searches
        // downward and plain F3 searches upward. Shift+F3 runs no search but is still marked as
        // handled.
        if ((e.Modifiers | Keys.Control) == Keys.Control)
          this.NaechstenGleichenWertFokussieren(e.Modifiers == Keys.Control ? FormHaupt.Suchrichtung.NachUnten : FormHaupt.Suchrichtung.NachOben, -1);
        e.Handled = true;
      }
      else if (e.KeyCode == Keys.R && e.Modifiers == Keys.Control && (this.bnErsetzen.Enabled || this.dataGridView1.CurrentCell?.OwningColumn.Name == this._tagManager.SpaltenName) || e.KeyCode == Keys.H && e.Modifiers == Keys.Control && (this.bnErsetzen.Enabled || this.dataGridView1.CurrentCell?.OwningColumn.Name == this._tagManager.SpaltenName))
      {
        // Both Ctrl+R and Ctrl+H get here when the replace button is enabled or the current cell
        // is in the tag column. With no current cell, the null-conditional comparison is false.
        this.bnErsetzen_Click(null, null);
        e.Handled = true;
      }
      else if (e.KeyCode == Keys.N && e.Modifiers == Keys.Control && this.bnDatensatzNeu.Enabled)
      {
        this.bnDatensatzNeu_Click(null, null);
        e.Handled = true;
      }
      else if (e.KeyCode == Keys.Delete && this.bnLoeschen.Enabled && this.m_DataGrid.Focused)
      {
        // The Delete key deletes records only while the grid itself has focus. Delete pressed in
        // other controls is left to them.
        this.bnLoeschen_Click(null, null);
        e.Handled = true;
      }
      else if (e.KeyCode == Keys.Return && e.Modifiers == Keys.Control && this.bnDatensatzOk.Enabled)
      {
        this.bnDatensatzOk_Click(null, null);
        e.Handled = true;
      }
      else if (e.KeyCode == Keys.Q && e.Modifiers == Keys.Control)
      {
        this.SetzeSchnellfilter(false);
        e.Handled = true;
      }
      else if (e.KeyCode == Keys.Q && e.Modifiers == (Keys.Shift | Keys.Control))
      {
        this.SetzeSchnellfilter(true);
        e.Handled = true;
      }
      else if (e.KeyCode == Keys.M && e.Modifiers == Keys.Control)
      {
        this.StatusLabel1EditModus_Click(null, null);
        e.Handled = true;
      }
      else if (e.KeyCode == Keys.L && e.Modifiers == Keys.Control)
      {
        this.cmPersEinLoeschen_Click(null, null);
        e.Handled = true;
      }
      else if (e.KeyCode == Keys.S && e.Modifiers == Keys.Control)
      {
        this.cmPersEinSpeichern_Click(null, null);
        e.Handled = true;
      }
      else
      {
        if (!this.bnSonderfunktionen.Enabled)
          return;
        // The parameter gives a key and a modifier combination. Both must equal the event exactly,
        // so a configured Ctrl+B does not fire on Ctrl+Shift+B.
        Tuple<Keys, Keys> kuerzelAusParameter = this.GibTastaturKuerzelAusParameter("Sonderfunktion Bild aufnehmen");
        if (kuerzelAusParameter.Item1 != e.KeyCode || kuerzelAusParameter.Item2 != e.Modifiers)
          return;
        new Sonderfunktionen(this, "Bild zuordnen", (ToolStripProgressBar) null, (ToolStripLabel) null).Ausfuehren();
        e.Handled = true;
      }
    }

    /// <summary>
    /// Stores the text a cell holds when it is left in m_ZellenWertNachEdit. The header text is an
    /// alias, so it is mapped back to the field name before m_MapFeldInfo is looked up. Negative
    /// indices come from header cells and are ignored.
    /// </summary>
    private void dataGridView1_CellLeave(object sender, DataGridViewCellEventArgs e)
    {
      if (e.RowIndex < 0 || e.ColumnIndex < 0)
        return;
      string FeldName = "";
      DataGridViewColumn column = this.dataGridView1.Columns[e.ColumnIndex];
      string headerText = column.HeaderText;
      this.FeldNameAusAlias(headerText, ref FeldName);
      FeldInfo mapFeldInfo = (FeldInfo) this.m_MapFeldInfo[FeldName];
      if (mapFeldInfo == null)
      {
        // Columns without field metadata are recorded only if they are the tag column. Every other
        // unknown column is skipped.
        if (!(column.Name == this._tagManager.SpaltenName))
          return;
        // EditedFormattedValue is the text currently in the editor, including input not yet
        // committed to the data source.
        this.m_ZellenWertNachEdit = this.dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].EditedFormattedValue.ToString();
      }
      else if (mapFeldInfo.Auswahl_SQL != "" && Regex.IsMatch(mapFeldInfo.Steuerelement, "Mehrfachauswahl$|Vorschläge$") || (mapFeldInfo.Referenz_SQL != "" || mapFeldInfo.FeldTyp == "DateTime"))
      {
        /* Mehrfachauswahl (bei Sachdaten-Feld-Steuerelement-Typ 'Mehrfachauswahl')*/
      }
      else
      {
        DataGridViewCell dataGridViewCell = this.dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex];
        // Free-text fields take the edited text. Fields with a selection list take the formatted
        // display value instead.
        if (String.IsNullOrEmpty(mapFeldInfo.Auswahl_SQL))
          this.m_ZellenWertNachEdit = dataGridViewCell.EditedFormattedValue.ToString();
        else
          this.m_ZellenWertNachEdit = dataGridViewCell.FormattedValue.ToString();
      }
    }

    /// <summary>
    /// Sets or removes a marker keyed by the current table's Id and the given record key.
    /// </summary>
    private void SchalteMarkerUm(object schluessel, bool gesetzt)
    {
      if (gesetzt)
        this._tagManager.SetzeMarker(this.m_TabellenInfo.Id, schluessel);
      else
        this._tagManager.EntferneMarker(this.m_TabellenInfo.Id, schluessel);
    }

    private void SonderfunktionentoolStripMenuItem_Click(object sender, EventArgs e)
    {
      this.bnSonderfunktionen_Click(sender, e);
    }

    private void bnHandbuch_Click(object sender, EventArgs e)
    {
      // The manual is looked up in the folder of the parameter database, not in the program
      // folder.
      string path = Path.Combine(Path.GetDirectoryName(this.m_MDBParaPfad), "MoRE manual.pdf");
      if (!File.Exists(path))
      {
        MeldungsFenster.Zeigen(this.m_Dol.Ueb("UDV", "kann Datei nicht finden: ") + path);
      }
      else
      {
        // Process.Start receives the document path itself, so the file opens with the viewer the
        // system associates with it.
        Process.Start(path);
      }
    }

    /// <summary>
    /// Fills m_SchluesselWert from the property grid, using the table's key field. The grid items
    /// are walked in order, and each item's alias is mapped to a field name and compared with the
    /// key field. The method leaves m_SchluesselWert unchanged if the key field has no metadata, if
    /// an item without a FeldInfo tag is met first, or if no item matches.
    /// </summary>
    private void SetzeSchluesselWert()
    {
      string schluesselWert = string.Empty;
      FeldInfo mapFeldInfo = this.m_MapFeldInfo[this.m_TabellenInfo.SchluesselFeld] as FeldInfo;
      if (mapFeldInfo == null)
        return;
      string feldName = mapFeldInfo.FeldName;
      string feldTyp = mapFeldInfo.FeldTyp;
      bool gefunden = false;
      foreach (PropertyGridEx.CustomProperty prop in (CollectionBase) this.EigFen.Item)
      {
        FeldInfo tag = prop.Tag as FeldInfo;
        if (tag == null)
          return;
        string FeldName = "";
        this.FeldNameAusAlias(tag.Name, ref FeldName);
        string wert = prop.Value.ToString().Trim();
        if (FeldName == feldName)
        {
          schluesselWert = wert;
          gefunden = true;
          break;
        }
      }
      if (!gefunden)
        return;
      // A blank key becomes an empty string whatever the field type.
      if (schluesselWert == "")
      {
        this.m_SchluesselWert = "";
      }
      else
      {
        switch (feldTyp)
        {
          case "String":
            this.m_SchluesselWert = schluesselWert;
            break;
          // All integer widths are stored as long, so m_SchluesselWert then holds a boxed long,
          // not a string. Input such as "12a" fails to parse and keeps the previous key.
          case "Int16":
          case "Int32":
          case "Int64":
            try
            {
              this.m_SchluesselWert = long.Parse(schluesselWert);
            }
            catch (System.Exception)
            {
            }
            break;
          case "Guid":
            this.m_SchluesselWert = Allgemein.SQLGuidListe(schluesselWert);
            break;
          default:
            this.m_SchluesselWert = schluesselWert;
            break;
        }
      }
    }

    /// <summary>
    /// Replaces three placeholders in a selection SQL text. ^MutterIdKlausel is removed or filled
    /// with the parent clause. ^IdKlausel is then replaced with idKlausel, and finally ^Id is
    /// replaced with the current key. Keys of type String or Guid are quoted after escaping, while
    /// numeric keys are inserted bare.
    /// </summary>
    private string AuswahlSqlErsetzeId(string sql, string idKlausel, string mutterIdKlausel)
    {
      string sqlMutterId;
      if (string.IsNullOrEmpty(mutterIdKlausel))
      {
        sqlMutterId = sql.Replace("^MutterIdKlausel", "");
      }
      else
      {
        string pInMutterIdKlausel = this.ErsetzeMutterId(mutterIdKlausel, this.m_TabellenInfo.MutterIdWert, this.m_TabellenInfo.MutterIdFeld_Typ);
        sqlMutterId = sql.Replace("^MutterIdKlausel", pInMutterIdKlausel);
      }
      // ^IdKlausel must be replaced before the ^Id regex runs. Otherwise that regex would match
      // the "^Id" at the start of "^IdKlausel" and leave "Klausel" behind.
      string sqlIdKlausel = sqlMutterId.Replace("^IdKlausel", idKlausel);
      string idWert = this.m_SchluesselWert.ToString();
      Type type = this.m_SchluesselWert.GetType();
      if (type.Name == "String" || type.Name == "Guid")
        idWert = string.Format("'{0}'", idWert.AlsTextFuerSql());
      // Any quotes around the placeholder are swallowed, so the key's type alone decides quoting.
      // With a long key of 42, "WHERE x = '^Id'" becomes "WHERE x = 42". With a string key O'Neil,
      // it becomes "WHERE x = 'O''Neil'" if AlsTextFuerSql doubles quotes.
      return Regex.Replace(sqlIdKlausel, "'?\\^Id'?", idWert);
    }

    /// <summary>
    /// Lists the file names of documents added since the last issued document Id stored in
    /// t_vwg_info. A stored value of "120" selects every row with dokuid above 120. If the first
    /// query fails, the method shows a message and returns an empty list.
    /// </summary>
    private List<string> GibErzeugteDokumente()
    {
      List<string> dateinamen = new List<string>();
      string sqlLetzteId = "\r\nSELECT \r\n  wert \r\nFROM \r\n  t_vwg_info \r\nWHERE \r\n  name = 'letzte DokumentenId' ";
      if (!this.m_DB.SQLAbfrage(sqlLetzteId))
      {
        MeldungsFenster.Zeigen("Konnte letzte vergebene DokumentenId nicht ermitteln");
        return dateinamen;
      }
      int letzteDokumentenId = 0;
      // With no row, letzteDokumentenId stays 0 and all documents count as newly created. A value that is not
      // a number returns an empty list.
      if (this.m_DB.Reader.Read() && !int.TryParse(this.m_DB.Reader["wert"].ToString(), out letzteDokumentenId))
        return dateinamen;
      this.m_DB.Reader.Close();
      string sqlDokumente = string.Format("\r\nSELECT \r\n  dateiname \r\nFROM \r\n  t_dokumente \r\nWHERE \r\n  dokuid > {0} ", letzteDokumentenId);
      bool abgefragt;
      // m_fgDokuAlternativ chooses which document database is queried. The same flag later chooses
      // which reader is read and closed, so both steps always use one connection.
      if (!this.m_fgDokuAlternativ)
        abgefragt = this.m_DBDoku.SQLAbfrage(sqlDokumente);
      else
        abgefragt = this.m_DBDokuAlternativ.SQLAbfrage(sqlDokumente);
      // A failed document query gives an empty list and no message.
      if (!abgefragt)
        return dateinamen;
      if (!this.m_fgDokuAlternativ)
      {
        while (this.m_DBDoku.Reader.Read())
          dateinamen.Add(this.m_DBDoku.Reader["dateiname"].ToString());
        this.m_DBDoku.Reader.Close();
      }
      else
      {
        while (this.m_DBDokuAlternativ.Reader.Read())
          dateinamen.Add(this.m_DBDokuAlternativ.Reader["dateiname"].ToString());
        this.m_DBDokuAlternativ.Reader.Close();
      }
      return dateinamen;
    }

    /// <summary>
    /// Packs the mobile database, the document administration database and newly created documents
    /// into a zip file chosen by the user. It then records in T_Vwg_Info that the job was
    /// back-exported. Nothing is exported when T_Vwg_Protokoll has no rows.
    /// </summary>
    private void btnUdvMobilRückExportieren_Click(object sender, EventArgs e)
    {
      bool schonRueckexportiert = false;
      int anzahlAenderungen = 0;
      string sqlAnzahl = "SELECT count(*) FROM T_Vwg_Protokoll";
      if (!this.m_DB.SQLAbfrage(sqlAnzahl))
        return;
      if (this.m_DB.Reader.Read())
      {
        anzahlAenderungen = Convert.ToInt32(this.m_DB.Reader[0]);
        this.m_DB.Reader.Close();
      }
      if (anzahlAenderungen == 0)
      {
        MeldungsFenster.Zeigen("es gibt keine Änderungen in der Datenbank!");
      }
      else
      {
        string sqlRueckexportiert = "SELECT * FROM T_Vwg_Info WHERE Name = 'Auftrag rückexportiert'";
        // An existing marker row means an earlier export ran. The warning below defaults to No, so
        // pressing Enter cancels.
        if (this.m_DB.SQLAbfrage(sqlRueckexportiert) && this.m_DB.Reader.Read())
          schonRueckexportiert = true;
        if (schonRueckexportiert && System.Windows.Forms.MessageBox.Show("Ihre Änderungen wurden bereits rückexportiert!\n\nSie sollten nur fortfahren, wenn diese Änderungen NICHT in den Server übernommen wurden!\n\nMöchten Sie wirklich fortfahren?", "Warnung", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2) == DialogResult.No)
          return;
        string auftragsnummer = "";
        string sqlAuftragsnummer = "SELECT Wert FROM T_Vwg_Info WHERE Name = 'Auftragsnummer'";
        if (!this.m_DB.SQLAbfrage(sqlAuftragsnummer))
          return;
        if (this.m_DB.Reader.Read())
        {
          auftragsnummer = this.m_DB.Reader[0].ToString();
          this.m_DB.Reader.Close();
        }
        string projektPfad = "";
        if (!this.GibParAllg("mobile UDV > Auskunftssystem > ProjektPfad", ref projektPfad, true))
          return;
        // The project name is the last path segment. "C:\Projekte\Nord" with job 17 suggests
        // "(Nord)_MobileUdv_Client-Export_[Auftrag_17]". A path ending in a backslash gives an
        // empty name.
        string[] pfadTeile = Regex.Split(projektPfad, "\\\\");
        string projektName = pfadTeile[pfadTeile.Length - 1];
        string FileName;
        using (SaveFileDialog saveFileDialog = new SaveFileDialog())
        {
          saveFileDialog.OverwritePrompt = true;
          saveFileDialog.RestoreDirectory = true;
          saveFileDialog.FileName = string.Format("({0})_MobileUdv_Client-Export_[Auftrag_{1}]", projektName, auftragsnummer);
          saveFileDialog.Title = "Wählen Sie das Zip-Archiv, in das die Daten zu exportieren sind";
          saveFileDialog.Filter = string.Format("Zip-Archive (*.zip)|({0})_MobileUdv_Client-Export*.zip|Alle Dateien (*.*)|*.*", projektName);
          if (saveFileDialog.ShowDialog() == DialogResult.OK)
            FileName = saveFileDialog.FileName;
          else
            return;
        }
        using (Ionic.Zip.ZipFile zipDatei = new Ionic.Zip.ZipFile())
        {
          try
          {
            // Zip64 is used only when sizes or entry counts need it. Smaller archives keep the
            // plain zip format.
            zipDatei.UseZip64WhenSaving = Ionic.Zip.Zip64Option.AsNecessary;
            zipDatei.AddFile(Path.Combine(Path.GetDirectoryName(this.m_MDBParaPfad), "cvUdv_Mobil.db3"), "");
            zipDatei.AddFile(this.m_DokuVwgMdb, "");
            foreach (string fileName in this.GibErzeugteDokumente())
              zipDatei.AddFile(Path.Combine(this.m_DokuVwgOrdner, fileName), "Dokumente");
            zipDatei.Comment = string.Format("Dieses Zip-Archiv wurde auf Computer '{0}' erstellt", Dns.GetHostName());
            zipDatei.Save(FileName);
          }
          catch (System.Exception ex)
          {
            // Any failure while adding or saving ends the method here. The marker is then not
            // touched, and a failed export does not count as done.
            MeldungsFenster.Zeigen(ex);
            return;
          }
        }
        // The old marker is deleted before the new one is inserted, so at most one marker row is
        // written by this method. The new value holds the date, the time and the escaped user
        // name.
        string sqlMarkerLoeschen = "DELETE FROM T_Vwg_Info WHERE Name = 'Auftrag rückexportiert'";
        if (!this.m_DB.SQLAktion(sqlMarkerLoeschen))
          return;
        string sqlMarkerEinfuegen = string.Format("INSERT INTO T_Vwg_Info ( Name, Wert ) \nVALUES( 'Auftrag rückexportiert', '{0}_{1} / {2}' )", DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString(), Environment.UserName.AlsTextFuerSql());
        if (!this.m_DB.SQLAktion(sqlMarkerEinfuegen))
          return;
        System.Windows.Forms.MessageBox.Show(string.Format("\"{0}\" erfolgreich exportiert", FileName), "Mitteilung", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
      }
    }

    /// <summary>
    /// Polls for a navigation request while the mobile database is open. The request is the first
    /// line of a text file next to the executable, in the form "Name;Nummer", for example
    /// "Schacht;4711". The element is looked up in the viewer database, and its record is selected
    /// in the grid. The timer is stopped first so that the work does not run again while in
    /// progress.
    /// </summary>
    private void timerUdvMobil_Tick(object sender, EventArgs e)
    {
      if (this.m_DB.Verbindung.State != ConnectionState.Open || !Regex.IsMatch(this.m_DB.VerbindungsString, "cvUdv_Mobil.db3", RegexOptions.IgnoreCase))
        return;
      this.timerUdvMobil.Stop();
      string Name = "";
      string Nummer = "";
      string schluesselFeld = "";
      string schluesselWert = "";
      string tabId = "";
      string path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "cvUdvMobil_Navigation.txt");
      if (File.Exists(path))
      {
        string input = "";
        try
        {
          using (StreamReader streamReader = new StreamReader(path, Encoding.Default))
          {
            if (!streamReader.EndOfStream)
              input = streamReader.ReadLine();
          }
        }
        catch (System.Exception)
        {
          // If reading fails, the file is kept and the next tick tries again.
          this.timerUdvMobil.Start();
          return;
        }
        string[] felder = Regex.Split(input, ";");
        // A line without exactly one semicolon leaves Name and Nummer empty. The request is then
        // dropped below.
        if (felder.Length == 2)
        {
          Name = felder[0];
          Nummer = felder[1];
        }
        try
        {
          // The file is deleted right after reading, whether the request is valid or not, so a
          // malformed line is not read again.
          File.Delete(path);
        }
        catch (System.Exception)
        {
        }
      }
      else
      {
        this.timerUdvMobil.Start();
        return;
      }
      // Nummer is put unquoted into the element query below, so only values that parse as a long
      // get that far.
      if (string.IsNullOrEmpty(Name) || string.IsNullOrEmpty(Nummer) || !long.TryParse(Nummer, out _))
      {
        this.timerUdvMobil.Start();
      }
      else
      {
        string[] pfadTeile = Regex.Split(this.m_MDBParaPfad, "\\\\");
        // At least three segments are needed, because the last three are dropped and the
        // second-to-last one is read.
        if (pfadTeile.Length < 3)
        {
          this.timerUdvMobil.Start();
        }
        else
        {
          // Builds the viewer database path from m_MDBParaPfad. The second-to-last segment is the
          // project name, and the three last segments are dropped. "D:\Daten\UDV\P1\para.db3"
          // gives "D:\Daten\CyraRiaAuskunft\Projekte\P1\mdb\cvUdv.db3".
          string projekt = pfadTeile[pfadTeile.Length - 2];
          string basisPfad = "";
          for (int index = 0; index < pfadTeile.Length - 3; ++index)
          {
            if (basisPfad != "")
              basisPfad += "\\";
            basisPfad += pfadTeile[index];
          }
          string auskunftDbPfad = string.Format("{0}\\CyraRiaAuskunft\\Projekte\\{1}\\mdb\\cvUdv.db3", basisPfad, projekt);
          using (DBSQLite dbSqLite = new DBSQLite())
          {
            // FailIfMissing keeps SQLite from creating an empty database when the viewer database
            // is absent. Read Only opens it without write access.
            if (dbSqLite.Verbinden(string.Format("Data Source={0};FailIfMissing=true;Read Only=True", auskunftDbPfad)))
            {
              string sqlElement = string.Format("SELECT * FROM [_CyraRia:T_Elemente] WHERE SDFName = '{0}' and ENum = {1}", Name.AlsTextFuerSql(), Nummer);
              if (dbSqLite.SQLAbfrage(sqlElement) && dbSqLite.Reader.Read())
              {
                // The element row gives the table Id and the key value. The second query then
                // reads the name of that table's key field.
                tabId = dbSqLite.Reader["TabId"].ToString();
                schluesselWert = dbSqLite.Reader["SchlüsselWert"].ToString();
                dbSqLite.Reader.Close();
              }
              string sqlSchluesselFeld = string.Format("SELECT SchlüsselFeld FROM [_UDV:T_Sachdaten_Tabellen] WHERE Id = '{0}'", tabId);
              if (dbSqLite.SQLAbfrage(sqlSchluesselFeld) && dbSqLite.Reader.Read())
              {
                schluesselFeld = dbSqLite.Reader["SchlüsselFeld"].ToString();
                dbSqLite.Reader.Close();
              }
            }
          }
          // When no element matched, schluesselWert stays empty and the form is left as it was.
          if (schluesselWert != "")
          {
            if (this.DatensatzSelektierenFiltern(tabId, schluesselFeld, schluesselWert, false))
            {
              // A minimized window is only restored. Otherwise, briefly setting TopMost lifts the
              // window above other applications without keeping it on top.
              if (this.WindowState == FormWindowState.Minimized)
              {
                this.WindowState = FormWindowState.Normal;
              }
              else
              {
                this.TopMost = true;
                this.Focus();
                this.BringToFront();
                this.TopMost = false;
              }
              SystemSounds.Asterisk.Play();
            }
            try
            {
              File.Delete(path);
            }
            catch (System.Exception)
            {
            }
          }
          this.timerUdvMobil.Start();
        }
      }
    }

    /// <summary>
    /// Opens the font dialog for six areas and applies the chosen settings. Each area starts from
    /// its saved accessibility parameter or, if none is saved, from the control's current font.
    /// Size changes build a new font in the standard font family. A chosen family is then applied
    /// with the size the control now has, so a family choice wins over the family used for the size
    /// change.
    /// </summary>
    private void btnUdvMobilTextGrössen_Click(object sender, EventArgs e)
    {
      string pWert = string.Empty;
      this.GibParAllg("Kunde > Einstellungen > Standardfont", ref pWert, false);
      if (string.IsNullOrEmpty(pWert))
        pWert = "Microsoft Sans Serif";
      float standardGroesse = 0.0f;
      string pWert1 = string.Empty;
      this.GibParAllg("Kunde > Einstellungen > Standardfontgröße", ref pWert1, false);
      // A comma is turned into a point and the text is parsed invariantly, so "9,75" and "9.75"
      // both give 9.75. Text that cannot be parsed gives 8.25.
      if (!float.TryParse(pWert1.Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out standardGroesse))
        standardGroesse = 8.25f;
      float groesse = 0.0f;
      FormUdvMobilTextGrößen udvMobilTextGrößen = new FormUdvMobilTextGrößen();
      udvMobilTextGrößen.m_FormHaupt = this;
      udvMobilTextGrößen.Font = Font;
      udvMobilTextGrößen.Standardfont = pWert;
      udvMobilTextGrößen.Standardgroesse = standardGroesse;
      // Saved sizes are parsed with the current culture, the same culture that ToString uses when
      // they are written below.
      if (float.TryParse(GibFontParameter("Fontgröße Baum Tabellen"), out groesse))
        udvMobilTextGrößen.TextGroesseThemenBaum = groesse;
      else
        udvMobilTextGrößen.TextGroesseThemenBaum = this.BaumTabellen.Font.Size;
      string fontThemenBaum = GibFontParameter("Font Baum Tabellen");
      if (string.IsNullOrEmpty(fontThemenBaum))
        udvMobilTextGrößen.FontThemenBaum = this.BaumTabellen.Font.FontFamily.Name;
      else
        udvMobilTextGrößen.FontThemenBaum = fontThemenBaum;
      if (float.TryParse(GibFontParameter("Fontgröße Datagrid"), out groesse))
        udvMobilTextGrößen.TextGroesseTabelle = groesse;
      else
        udvMobilTextGrößen.TextGroesseTabelle = this.dataGridView1.DefaultCellStyle.Font.Size;
      string fontTabelle = GibFontParameter("Font Datagrid");
      if (string.IsNullOrEmpty(fontTabelle))
        udvMobilTextGrößen.FontTabelle = this.dataGridView1.DefaultCellStyle.Font.FontFamily.Name;
      else
        udvMobilTextGrößen.FontTabelle = fontTabelle;
      if (float.TryParse(GibFontParameter("Fontgröße Tabellenüberschrift"), out groesse))
        udvMobilTextGrößen.TextGroesseTabellenueberschrift = groesse;
      else
        udvMobilTextGrößen.TextGroesseTabellenueberschrift = this.dataGridView1.ColumnHeadersDefaultCellStyle.Font.Size;
      string fontTabellenueberschrift = GibFontParameter("Font Tabellenüberschrift");
      if (string.IsNullOrEmpty(fontTabellenueberschrift))
        udvMobilTextGrößen.FontTabellenueberschrift = this.dataGridView1.ColumnHeadersDefaultCellStyle.Font.FontFamily.Name;
      else
        udvMobilTextGrößen.FontTabellenueberschrift = fontTabellenueberschrift;
      if (float.TryParse(GibFontParameter("Fontgröße Eigenschaftsfenster"), out groesse))
        udvMobilTextGrößen.TextGroesseEigenschaftsFenster = groesse;
      else
        udvMobilTextGrößen.TextGroesseEigenschaftsFenster = this.EigFen.Font.Size;
      string fontEigenschaftsfenster = GibFontParameter("Font Eigenschaftsfenster");
      if (string.IsNullOrEmpty(fontEigenschaftsfenster))
        udvMobilTextGrößen.FontEigenschaftsfenster = this.EigFen.Font.FontFamily.Name;
      else
        udvMobilTextGrößen.FontEigenschaftsfenster = fontEigenschaftsfenster;
      if (float.TryParse(GibFontParameter("Fontgröße Strukturbaum"), out groesse))
        udvMobilTextGrößen.TextGroesseStrukturBaum = groesse;
      else
        udvMobilTextGrößen.TextGroesseStrukturBaum = this.BaumStruktur.Font.Size;
      string fontStrukturBaum = GibFontParameter("Font Strukturbaum");
      if (string.IsNullOrEmpty(fontStrukturBaum))
        udvMobilTextGrößen.FontStrukturBaum = this.BaumStruktur.Font.FontFamily.Name;
      else
        udvMobilTextGrößen.FontStrukturBaum = fontStrukturBaum;
      if (float.TryParse(GibFontParameter("Fontgröße Form"), out groesse))
        udvMobilTextGrößen.TextGroesseFenster = groesse;
      else
        udvMobilTextGrößen.TextGroesseFenster = this.Font.Size;
      string fontFenster = GibFontParameter("Font Form");
      if (string.IsNullOrEmpty(fontFenster))
        udvMobilTextGrößen.FontFenster = this.Font.FontFamily.Name;
      else
        udvMobilTextGrößen.FontFenster = fontFenster;
      if (udvMobilTextGrößen.ShowDialog() == DialogResult.OK)
      {
        this.SuspendLayout();
        // A size of zero or less means no size is set. An unchanged size is skipped, so nothing is
        // rebuilt or saved for it.
        if ((double) udvMobilTextGrößen.TextGroesseThemenBaum > 0.0 && (double) this.BaumTabellen.Font.Size != (double) udvMobilTextGrößen.TextGroesseThemenBaum)
        {
          this.BaumTabellen.Invalidate();
          this.BaumTabellen.Font = new Font(pWert, udvMobilTextGrößen.TextGroesseThemenBaum);
          this.BaumTabellen.Update();
          SetzeFontParameter("Fontgröße Baum Tabellen", udvMobilTextGrößen.TextGroesseThemenBaum.ToString());
        }
        if (!string.IsNullOrEmpty(udvMobilTextGrößen.FontThemenBaum))
        {
          this.BaumTabellen.Font = new Font(udvMobilTextGrößen.FontThemenBaum, this.BaumTabellen.Font.Size);
          SetzeFontParameter("Font Baum Tabellen", udvMobilTextGrößen.FontThemenBaum);
        }
        if ((double) udvMobilTextGrößen.TextGroesseTabelle > 0.0 && (double) this.dataGridView1.DefaultCellStyle.Font.Size != (double) udvMobilTextGrößen.TextGroesseTabelle)
        {
          this.dataGridView1.Invalidate();
          this.dataGridView1.DefaultCellStyle.Font = new Font(pWert, udvMobilTextGrößen.TextGroesseTabelle);
          SizeF sizeF = this.dataGridView1.CreateGraphics().MeasureString("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz", this.dataGridView1.DefaultCellStyle.Font);
          // Row height is the measured height of the sample alphabet plus 9 pixels. A measured
          // height of 15.6 gives rows of 24.
          this.dataGridView1.RowTemplate.Height = (int) sizeF.Height + 9;
          this.dataGridView1.Update();
          SetzeFontParameter("Fontgröße Datagrid", udvMobilTextGrößen.TextGroesseTabelle.ToString());
        }
        if (!string.IsNullOrEmpty(udvMobilTextGrößen.FontTabelle))
        {
          this.dataGridView1.DefaultCellStyle.Font = new Font(udvMobilTextGrößen.FontTabelle, this.dataGridView1.DefaultCellStyle.Font.Size);
          SetzeFontParameter("Font Datagrid", udvMobilTextGrößen.FontTabelle);
        }
        if ((double) udvMobilTextGrößen.TextGroesseTabellenueberschrift > 0.0 && (double) this.dataGridView1.ColumnHeadersDefaultCellStyle.Font.Size != (double) udvMobilTextGrößen.TextGroesseTabellenueberschrift)
        {
          this.dataGridView1.Invalidate();
          // Column headers always use a bold font, both here and when only the family changes.
          this.dataGridView1.ColumnHeadersDefaultCellStyle.Font = new Font(pWert, udvMobilTextGrößen.TextGroesseTabellenueberschrift, FontStyle.Bold);
          SizeF sizeF = this.dataGridView1.CreateGraphics().MeasureString("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz", this.dataGridView1.ColumnHeadersDefaultCellStyle.Font);
          this.dataGridView1.ColumnHeadersHeight = (int) sizeF.Height + 9;
          this.dataGridView1.Update();
          SetzeFontParameter("Fontgröße Tabellenüberschrift", udvMobilTextGrößen.TextGroesseTabellenueberschrift.ToString());
        }
        if (!string.IsNullOrEmpty(udvMobilTextGrößen.FontTabellenueberschrift))
        {
          this.dataGridView1.ColumnHeadersDefaultCellStyle.Font = new Font(udvMobilTextGrößen.FontTabellenueberschrift, this.dataGridView1.ColumnHeadersDefaultCellStyle.Font.Size, FontStyle.Bold);
          SetzeFontParameter("Font Tabellenüberschrift", udvMobilTextGrößen.FontTabellenueberschrift);
        }
        if ((double) udvMobilTextGrößen.TextGroesseEigenschaftsFenster > 0.0 && (double) this.EigFen.Font.Size != (double) udvMobilTextGrößen.TextGroesseEigenschaftsFenster)
        {
          this.EigFen.Parent.Invalidate(true);
          this.EigFen.Font = new Font(pWert, udvMobilTextGrößen.TextGroesseEigenschaftsFenster);
          // The property grid is fitted to its parent. Moving the splitter by one pixel makes the
          // split container lay out its panels again for the new font.
          this.EigFen.Size = this.EigFen.Parent.Size;
          this.EigFen.Parent.Update();
          --this.splitContainer4.SplitterDistance;
          SetzeFontParameter("Fontgröße Eigenschaftsfenster", udvMobilTextGrößen.TextGroesseEigenschaftsFenster.ToString());
        }
        if (!string.IsNullOrEmpty(udvMobilTextGrößen.FontEigenschaftsfenster))
        {
          this.EigFen.Font = new Font(udvMobilTextGrößen.FontEigenschaftsfenster, this.EigFen.Font.Size);
          SetzeFontParameter("Font Eigenschaftsfenster", udvMobilTextGrößen.FontEigenschaftsfenster);
        }
        if ((double) udvMobilTextGrößen.TextGroesseStrukturBaum > 0.0 && (double) this.BaumStruktur.Font.Size != (double) udvMobilTextGrößen.TextGroesseStrukturBaum)
        {
          this.BaumStruktur.Invalidate();
          this.BaumStruktur.Font = new Font(pWert, udvMobilTextGrößen.TextGroesseStrukturBaum);
          this.BaumStruktur.Update();
          SetzeFontParameter("Fontgröße Strukturbaum", udvMobilTextGrößen.TextGroesseStrukturBaum.ToString());
        }
        if (!string.IsNullOrEmpty(udvMobilTextGrößen.FontStrukturBaum))
        {
          this.BaumStruktur.Font = new Font(udvMobilTextGrößen.FontStrukturBaum, this.BaumStruktur.Font.Size);
          SetzeFontParameter("Font Strukturbaum", udvMobilTextGrößen.FontStrukturBaum);
        }
        if ((double) udvMobilTextGrößen.TextGroesseFenster > 0.0 && (double) this.Font.Size != (double) udvMobilTextGrößen.TextGroesseFenster)
        {
          this.Font = new Font(pWert, udvMobilTextGrößen.TextGroesseFenster);
          SetzeFontParameter("Fontgröße Form", udvMobilTextGrößen.TextGroesseFenster.ToString());
        }
        if (!string.IsNullOrEmpty(udvMobilTextGrößen.FontFenster))
        {
          this.Font = new Font(udvMobilTextGrößen.FontFenster, this.Font.Size);
          SetzeFontParameter("Font Form", udvMobilTextGrößen.FontFenster);
        }
        this.ResumeLayout(true);
        // Persists the application settings after all fonts are applied. The font choices
        // themselves are written through SetzeFontParameter.
        syneVo.Properties.Settings.Default.Save();
        // The restart hint appears whenever the property window size or the table size is
        // positive, even if neither changed.
        if (((IEnumerable<float>) new float[2]
        {
          udvMobilTextGrößen.TextGroesseEigenschaftsFenster,
          udvMobilTextGrößen.TextGroesseTabelle
        }).Any<float>((Func<float, bool>) (w => (double) w > 0.0)))
          MeldungsFenster.Zeigen(this.m_Dol.Ueb("Bitte starten Sie bei Darstellungsproblemen die UDV neu, um alle Änderungen anzuwenden."));
      }
      // Reads a font setting under the "Barrierefreiheit > " prefix from the customer parameters,
      // for the logged-in user, or with a null user when nobody is logged in.
      string GibFontParameter(string thema)
      {
        return DiensteAllgemein.FormParaLesen(this, this.m_DBParaKunde, "Barrierefreiheit > " + thema, string.IsNullOrEmpty(this.m_AngemeldeterAnwender) ? null : this.m_AngemeldeterAnwender);
      }

      // Writes a font setting under the same prefix and user scope that GibFontParameter reads. A
      // null value is stored as an empty string.
      void SetzeFontParameter(string thema, string wert)
      {
        DiensteAllgemein.FormParaSchreiben(this, this.m_DBParaKunde, "Barrierefreiheit > " + thema, wert ?? "", string.IsNullOrEmpty(this.m_AngemeldeterAnwender) ? null : this.m_AngemeldeterAnwender);
      }
    }

    /// <summary>
    /// Shows the current table's remark in a text editor that is read-only for non-admins. On OK,
    /// the text is escaped and written back to T_Sachdaten_Tabellen in the parameter database.
    /// </summary>
    private void bnTabInfo_Click(object sender, EventArgs e)
    {
      FormTextEditor formTextEditor = new FormTextEditor();
      formTextEditor.m_FormHaupt = this;
      formTextEditor.TextInhalt = this.m_TabellenInfo.Bemerkung;
      formTextEditor.Text = "Infos zu: " + this.m_TabellenInfo.Titel;
      if (!this.m_fgAdmin)
        formTextEditor.IstEditierbar = false;
      if (formTextEditor.ShowDialog() != DialogResult.OK)
        return;
      string sql = string.Format("UPDATE T_Sachdaten_Tabellen SET Bemerkung = '{0}' WHERE Id = '{1}'", formTextEditor.TextInhalt.AlsTextFuerSql(), this.m_TabellenInfo.Id);
      this.m_DBPara.SQLAktion(sql);
    }

    private void bnFarbschema_Click(object sender, EventArgs e)
    {
      new Farbschema(this);
    }

    /// <summary>
    /// Clears the active colour schemes of the current table. If the table has no entry yet, an
    /// empty entry is added instead. The grid is then refilled so that the colours disappear.
    /// </summary>
    private void bnFarbschemataLoeschen_Click(object sender, EventArgs e)
    {
      bool vorhanden = false;
      foreach (AktiveFarbschemata aktiveFarbschemata in this.m_AktiveFarbschemata)
      {
        if (aktiveFarbschemata.m_TabellenId == this.m_TabellenInfo.Id)
        {
          vorhanden = true;
          aktiveFarbschemata.m_AktiveSchemata.Clear();
        }
      }
      if (!vorhanden)
      {
        AktiveFarbschemata aktiveFarbschemata = new AktiveFarbschemata();
        aktiveFarbschemata.m_TabellenId = this.m_TabellenInfo.Id;
        this.m_AktiveFarbschemata.Add(aktiveFarbschemata);
      }
      this.DataGridFuellen("", true, true, true);
    }

    private void bnFarbschemaLegende_Click(object sender, EventArgs e)
    {
      // The previous legend is taken down before the field is replaced, so the old one is not left
      // behind.
      if (this.m_SchemaLegende != null)
      {
        this.m_SchemaLegende.LegendeAbbauen();
        this.m_SchemaLegende = (FarbschemaLegende) null;
      }
      this.m_SchemaLegende = new FarbschemaLegende(this);
    }

    /// <summary>
    /// Delays scheme colouring during scrolling. Each scroll event stops the previous timer and
    /// starts a new one-shot timer of m_ScrollTimerZeit milliseconds. OnTimedEvent therefore runs
    /// only once scrolling has paused that long.
    /// </summary>
    [DebuggerStepThrough]
    private void dataGridView1_Scroll(object sender, ScrollEventArgs e)
    {
      if (this.m_ScrollTimer != null)
        this.m_ScrollTimer.Stop();
      this.m_ScrollTimer = new System.Timers.Timer(this.m_ScrollTimerZeit);
      this.m_ScrollTimer.Enabled = true;
      this.m_ScrollTimer.AutoReset = false;
      this.m_ScrollTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.OnTimedEvent);
    }

    /// <summary>
    /// Runs when the scroll timer elapses. The scheme is re-applied only when the grid has more
    /// rows than m_FarbschemaZeilenGrenzwert. With that limit at 500, a grid of 300 rows is skipped
    /// here.
    /// </summary>
    [DebuggerStepThrough]
    private void OnTimedEvent(object source, System.Timers.ElapsedEventArgs e)
    {
      if (this.m_DataGrid == null || this.m_DataGrid.RowCount <= this.m_FarbschemaZeilenGrenzwert)
        return;
      this.SchemaAnwenden();
    }
  }
}
