/*
 * Copies one person's care assignments to another person chosen in a small dialog, and separately
 * matches the current Windows user's column edit rights in the parameter database to the columns
 * assigned to that user in the main database. HoleBetreuungenKopieren reads the source person's
 * assignment rows into m_BearbeitungsBetreuer and their columns into m_BetreuerSpalten, and
 * HolePersonen fills m_Betreuer with every other person. Both must run before
 * FormBetreuungenKopierenAufbauen, whose combo box lists the m_Betreuer names and whose OK button
 * calls BetreuungenKopierenUebernehmen. That method turns the chosen name back into an id and
 * queues UPDATE and INSERT statements in m_SQLs for SQLsAusfuehren. The read methods share the
 * m_FormHaupt.m_DB connection and its single Reader, which they close after reading.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using syneVo;
using SYVELIO;
using System.Windows.Forms;
using System.Drawing;
using log4net;

namespace PrjObviro
{
	public partial class Betreuungsliste
	{
    /// <summary>
    /// Returns false only when the query itself fails; a person without assignments still returns
    /// true, with an empty assignment list.
    /// </summary>
    private bool HoleBetreuungenKopieren()
    {
      // Both lists are recreated on each call, so opening the dialog again does not add to the
      // results of an earlier call.
      m_BearbeitungsBetreuer = new List<BearbeitungsBetreuer>();
      m_BetreuerSpalten = new List<string>();

      // The LEFT JOIN yields a row for each V_PERSONEN row of this person even when no assignment
      // matches; such rows come back with empty assignment fields. ORDER BY SORTIERUNG fixes the
      // order in which columns enter m_BetreuerSpalten.
      string _SQLBetreuung = m_SQLPersonen + string.Format(@"
SELECT
  p.QUALIFIKATION,
  b.ID_GUID,
  b.ID_BETREUUNG,
  b.ZUGEHOERIGKEIT,
  b.ZUSATZINFO_PRAE,
  b.ZUSATZINFO_POST,
  b.BEMERKUNGEN,
  b.BETREUER,
  p.SORTIERUNG,
  p.SPALTE
FROM
  V_PERSONEN p
  LEFT JOIN T_GEBAEUDE_BETREUUNG_BETREUER b ON p.BETREUER = b.BETREUER
WHERE
  p.ID_PERSON = '{0}'
ORDER BY
  p.SORTIERUNG
", m_Id.AlsTextFuerSql());
      if (!m_FormHaupt.m_DB.SQLAbfrage(_SQLBetreuung))
      {
        // The full SQL text is logged so the failing statement can be reproduced.
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Betreuer einlesen fehlgeschlagen! SQL: " + _SQLBetreuung));
        // The reader may already be open when the query fails, so it is closed here to free the
        // shared connection for the next query.
        if (m_FormHaupt.m_DB.Reader != null)
          m_FormHaupt.m_DB.Reader.Close();
        return false;
      }

      if (m_FormHaupt.m_DB.Reader.HasRows)
      {
        while (m_FormHaupt.m_DB.Reader.Read())
        {
          BearbeitungsBetreuer _Betreuer = new BearbeitungsBetreuer();
          // DBNull.ToString() returns an empty string, so NULL columns from unmatched join rows
          // become "" instead of throwing.
          _Betreuer.QUALIFIKATION = m_FormHaupt.m_DB.Reader["QUALIFIKATION"].ToString().Trim();
          _Betreuer.ID_GUID = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString().Trim();
          _Betreuer.ID_BETREUUNG = m_FormHaupt.m_DB.Reader["ID_BETREUUNG"].ToString().Trim();
          _Betreuer.ZUGEHOERIGKEIT = m_FormHaupt.m_DB.Reader["ZUGEHOERIGKEIT"].ToString().Trim();
          _Betreuer.ZUSATZINFO_PRAE = m_FormHaupt.m_DB.Reader["ZUSATZINFO_PRAE"].ToString().Trim();
          _Betreuer.ZUSATZINFO_POST = m_FormHaupt.m_DB.Reader["ZUSATZINFO_POST"].ToString().Trim();
          _Betreuer.BEMERKUNGEN = m_FormHaupt.m_DB.Reader["BEMERKUNGEN"].ToString().Trim();
          _Betreuer.BETREUER = m_FormHaupt.m_DB.Reader["BETREUER"].ToString().Trim();
          _Betreuer.SPALTE = m_FormHaupt.m_DB.Reader["SPALTE"].ToString().Trim();
          // Rows with no ID_BETREUUNG come from the LEFT JOIN finding no assignment and are not
          // copied.
          if (!string.IsNullOrWhiteSpace(_Betreuer.ID_BETREUUNG))
            m_BearbeitungsBetreuer.Add(_Betreuer);
          // The column is still recorded for those rows, and duplicates are dropped: rows with
          // SPALTE "X", "X", "Y" give ["X", "Y"].
          if (!m_BetreuerSpalten.Contains(_Betreuer.SPALTE))
          {
            m_BetreuerSpalten.Add(_Betreuer.SPALTE);
          }
        }
        if (m_FormHaupt.m_DB.Reader != null)
          m_FormHaupt.m_DB.Reader.Close();
      }
      return true;
    }

    /// <summary>
    /// Fills m_Betreuer with every person except the source person m_Id, as id and display name, so
    /// the source person cannot be picked as target.
    /// </summary>
    private bool HolePersonen()
    {
      m_Betreuer = new List<Betreuer>();
      // In Oracle, concatenating NULL yields the other operand, and a CASE without ELSE gives
      // NULL. A missing first name therefore leaves just the last name, and the extra identifier
      // in brackets is added only when a first name exists, e.g. "Nachname, Vorname (Kennung)".
      // NULLS FIRST lists a name without an identifier before its variants that have one.
      string _SQLPersonen = string.Format(@"
SELECT
  p.ID_GUID,
  p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME
FROM
  T_GEBAEUDE_PERSONEN p
WHERE
  p.ID_GUID NOT IN ('{0}')
ORDER BY
  p.NACHNAME,
  p.VORNAME,
  p.ZUSATZKENNUNG NULLS FIRST
", m_Id.AlsTextFuerSql());
      if (!m_FormHaupt.m_DB.SQLAbfrage(_SQLPersonen))
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Betreuer einlesen fehlgeschlagen! SQL: " + _SQLPersonen));
        if (m_FormHaupt.m_DB.Reader != null)
          m_FormHaupt.m_DB.Reader.Close();
        return false;
      }

      if (m_FormHaupt.m_DB.Reader.HasRows)
      {
        while (m_FormHaupt.m_DB.Reader.Read())
        {
          Betreuer _Betreuer = new Betreuer();
          _Betreuer.ID_PERSON = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString().Trim();
          _Betreuer.NAME = m_FormHaupt.m_DB.Reader["NAME"].ToString().Trim();
          m_Betreuer.Add(_Betreuer);
        }
        if (m_FormHaupt.m_DB.Reader != null)
          m_FormHaupt.m_DB.Reader.Close();
      }

      return true;
    }

    /// <summary>
    /// Builds and shows the copy dialog without a modal wait. Any exception during construction is
    /// swallowed and reported as false.
    /// </summary>
    private bool FormBetreuungenKopierenAufbauen()
    {
      try
      {
        // The wait cursor stays on the main form only while the controls are built, because it is
        // disposed when this block ends.
        using (new WarteMausZeiger(m_FormHaupt))
        {
          m_lblErsetzen = new Label();
          m_cbErsetzen = new ComboBox();
          m_Logo = new PictureBox();
          m_btnOK = new Button();
          m_btnAbbrechen = new Button();

          int _FormWidth = 380;
          int _FormHeight = 190;
          int _OffsetX = 10;
          int _OffsetY = 10;
          int _Offset = 10;
          int _Puffer = 10;
          int _Cell = 30;
          int _Height = 20;
          // With the form width of 380 this gives 350, the width of the label and combo box.
          int _CellWidth = _FormWidth - 30;
          
          m_FormBearbeiten = new Form();
          m_FormBearbeiten.ControlBox = false;
          // Saves the dialog position on every close, the counterpart of FormPositionLesen at the
          // end of the build.
          m_FormBearbeiten.FormClosing += (o, e) => DiensteAllgemein.FormPositionSchreiben(m_FormBearbeiten, m_FormHaupt.m_DBParaKunde);
          m_FormBearbeiten.DialogResult = DialogResult.Cancel;
          m_FormBearbeiten.Name = "FormBetreuungenKopieren";
          m_FormBearbeiten.ShowIcon = false;
          m_FormBearbeiten.MinimizeBox = false;
          m_FormBearbeiten.MaximizeBox = false;
          m_FormBearbeiten.MinimumSize = new Size(_FormWidth, _FormHeight);
          // Minimum and maximum height are both 190, so the user can only resize the width, from
          // 380 up to 800.
          m_FormBearbeiten.MaximumSize = new Size(800, _FormHeight);
          m_FormBearbeiten.StartPosition = FormStartPosition.CenterScreen;
          m_FormBearbeiten.FormBorderStyle = FormBorderStyle.Sizable;
          m_FormBearbeiten.SizeGripStyle = SizeGripStyle.Show;
          m_FormBearbeiten.Text = "Betreuungen kopieren";
          m_FormBearbeiten.Icon = syneVo.Properties.Resources.Home;

          m_FormBearbeiten.Show();
          m_FormBearbeiten.ClientSize = new Size(_FormWidth, _FormHeight);
          
          m_lblErsetzen.Text = "Kopieren auf:";
          m_lblErsetzen.Location = new Point(_OffsetX, _OffsetY);
          m_lblErsetzen.Width = _CellWidth;
          m_FormBearbeiten.Controls.Add(m_lblErsetzen);

          // Placed directly below the label, at the label's X and bottom edge.
          m_cbErsetzen.Location = new Point(m_lblErsetzen.Location.X, m_lblErsetzen.Location.Y + m_lblErsetzen.Height);
          // DropDownList allows only listed names, so SelectedIndex is either -1 or a valid index
          // into Items.
          m_cbErsetzen.DropDownStyle = ComboBoxStyle.DropDownList;
          m_cbErsetzen.Height = _Height;
          m_cbErsetzen.Width = _CellWidth;
          // Only names are listed. The selection is mapped back to an id by comparing names, so
          // for identical names the first matching person in m_Betreuer wins.
          foreach (var _Betreuer in m_Betreuer)
          {
            m_cbErsetzen.Items.Add(_Betreuer.NAME);
          }
          m_FormBearbeiten.Controls.Add(m_cbErsetzen);

          m_btnOK.Text = "Betreuungen kopieren";
          // With no selection a hint is shown and nothing runs, which keeps the SelectedIndex
          // precondition of BetreuungenKopierenUebernehmen. On success the main table is reloaded
          // so the copied assignments appear there.
          m_btnOK.Click += (o, e) => {
            if (m_cbErsetzen.SelectedIndex < 0)
            {
              MessageBox.Show("Bitte wählen sie aus der Liste den Benutzer aus, auf den die Betreuungen kopiert werden sollen.", "Betreuungen kopieren", MessageBoxButtons.OK, MessageBoxIcon.Information);
              return;
            }
            var _Erfolgreich = BetreuungenKopierenUebernehmen();
            if (!_Erfolgreich)
            {
              MessageBox.Show("Betreuungen konnten nicht kopiert werden!", "Betreuungen kopieren", MessageBoxButtons.OK, MessageBoxIcon.Error);
              m_FormBearbeiten.DialogResult = DialogResult.Abort;
            }
            else
            {
              MessageBox.Show("Betreuungen erfolgreich kopiert.", "Betreuungen kopieren", MessageBoxButtons.OK, MessageBoxIcon.Information);
              m_FormHaupt.cmTabelleNeuLaden(null, null);
            }
          };
          m_btnOK.Location = new Point(m_cbErsetzen.Location.X, m_cbErsetzen.Location.Y + m_cbErsetzen.Height + _Puffer);
          m_btnOK.Height = _Cell;
          // 350 - 10 - (2 * 30 + 10) = 270 pixels, which leaves room for the 70-pixel logo and a
          // 10-pixel gap to its right.
          m_btnOK.Width = _CellWidth - _Offset - (2 * _Cell + _Puffer);
          m_FormBearbeiten.Controls.Add(m_btnOK);

          m_btnAbbrechen.Text = "Schließen";
          m_btnAbbrechen.Click += (o, e) =>
          {
            m_FormBearbeiten.Close();
          };
          // Stacked under the OK button: 30 + 10 + 30 = 70 pixels of buttons, matching the logo's
          // height.
          m_btnAbbrechen.Location = new Point(m_btnOK.Location.X, m_btnOK.Location.Y + m_btnOK.Height + _Puffer);
          m_btnAbbrechen.Height = _Cell;
          m_btnAbbrechen.Width = m_btnOK.Width;
          m_FormBearbeiten.Controls.Add(m_btnAbbrechen);

          this.m_Logo.Image = global::syneVo.Properties.Resources.Cosl_Sys3;
          this.m_Logo.Name = "pictureBox";
          this.m_Logo.Size = new System.Drawing.Size(2 * _Cell + _Puffer, 2 * _Cell + _Puffer);
          // Placed at X = 10 + 270 + 10 = 290, level with the OK button, so its right edge sits at
          // 360, inside the 380-pixel client area.
          this.m_Logo.Location = new Point(m_btnOK.Location.X + m_btnOK.Width + _Offset, m_btnOK.Location.Y);
          this.m_Logo.SizeMode = PictureBoxSizeMode.CenterImage;
          this.m_Logo.TabStop = false;
          this.m_Logo.SizeMode = PictureBoxSizeMode.StretchImage;
          m_FormBearbeiten.Controls.Add(this.m_Logo);

          // When the user widens the form, the combo box and both buttons stretch while the logo
          // stays pinned to the right edge.
          m_lblErsetzen.Anchor = AnchorStyles.Top | AnchorStyles.Left;
          m_cbErsetzen.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
          m_btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
          m_btnAbbrechen.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
          m_Logo.Anchor = AnchorStyles.Top | AnchorStyles.Right;

          // Runs after all controls are placed, so a stored size and position override the
          // defaults above.
          DiensteAllgemein.FormPositionLesen(m_FormBearbeiten, m_FormHaupt.m_DBParaKunde);
        }
      }
      catch (Exception)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Precondition: the combo box has a selection, which the OK handler checks first. Returns
    /// false if no id matches the chosen name or if executing the statements fails.
    /// </summary>
    private bool BetreuungenKopierenUebernehmen()
    {
      string _IdNeuerBetreuer = "";
      foreach (var _Betreuer in m_Betreuer)
      {
        // Comparing the displayed text with NAME is the only link between the combo box and
        // m_Betreuer, because the list holds strings only.
        if (_Betreuer.NAME == m_cbErsetzen.Items[m_cbErsetzen.SelectedIndex].ToString())
        {
          _IdNeuerBetreuer = _Betreuer.ID_PERSON;
          break;
        }
      }
      // An empty id means no person matched the name, so nothing is written and the name is
      // logged.
      if (string.IsNullOrWhiteSpace(_IdNeuerBetreuer))
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Id nicht gefunden! Name: " + m_cbErsetzen.Items[m_cbErsetzen.SelectedIndex].ToString()));
        return false;
      }

      // The list is rebuilt on each click. It holds first one UPDATE per column in
      // m_BetreuerSpalten, setting that column to 1 on the target person, then one INSERT per
      // assignment. With columns ["X", "Y"] and three assignments, five statements result.
      m_SQLs = new List<string>();
      foreach (var _Spalte in m_BetreuerSpalten) 
      {
        // The column name is placed into the statement as an identifier, not as a quoted value, so
        // it must be a valid column of T_GEBAEUDE_PERSONEN.
        m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET {0} = 1 WHERE ID_GUID = '{1}'", _Spalte, _IdNeuerBetreuer.AlsTextFuerSql()));
      }
      foreach (var _BearbeitungsBetreuer in m_BearbeitungsBetreuer)
      {
        // INSERT ... SELECT FROM DUAL WHERE NOT EXISTS adds a row only when this assignment does
        // not already have the target person, so copying twice creates no duplicates. BETREUER has
        // m_Id replaced by the target id, so a row whose BETREUER equals the source id gets
        // exactly the target id, and all other fields are copied unchanged.
        m_SQLs.Add(string.Format(@"
INSERT INTO T_GEBAEUDE_BETREUUNG_BETREUER (ID_BETREUUNG,BETREUER,ZUGEHOERIGKEIT,ZUSATZINFO_PRAE,ZUSATZINFO_POST,BEMERKUNGEN) 
SELECT
  '{0}' AS ID_BETREUUNG,
  '{1}' AS BETREUER,
  '{2}' AS ZUGEHOERIGKEIT,
  '{3}' AS ZUSATZINFO_PRAE,
  '{4}' AS ZUSATZINFO_POST,
  '{5}' AS BEMERKUNGEN
FROM
  DUAL
WHERE
  NOT EXISTS
  (
    SELECT 1 FROM T_GEBAEUDE_BETREUUNG_BETREUER WHERE ID_BETREUUNG = '{0}' AND BETREUER = '{1}'
  )
", _BearbeitungsBetreuer.ID_BETREUUNG.AlsTextFuerSql(), 
   _BearbeitungsBetreuer.BETREUER.Replace(m_Id, _IdNeuerBetreuer).AlsTextFuerSql(),
   _BearbeitungsBetreuer.ZUGEHOERIGKEIT.AlsTextFuerSql(), 
   _BearbeitungsBetreuer.ZUSATZINFO_PRAE.AlsTextFuerSql(), 
   _BearbeitungsBetreuer.ZUSATZINFO_POST.AlsTextFuerSql(), 
   _BearbeitungsBetreuer.BEMERKUNGEN.AlsTextFuerSql()));
      }

      if (!SQLsAusfuehren())
        return false;

      return true;
    }



    #region Qualifikations Code

    /// <summary>
    /// Builds a fixed, in-memory list of qualification codes with display text and a background
    /// color, with no database access, and always returns true. Entries with the same color form
    /// visual groups, such as the first four entries sharing (206, 206, 255), and the list keeps
    /// the order in which entries are added.
    /// </summary>
    private bool HoleQualifikationen()
    {
      m_Qualifikationen = new List<Referenz>();
      m_Qualifikationen.Add(new Referenz("BETRIEB_LEITER", "Betriebsleiter", System.Drawing.Color.FromArgb(206, 206, 255)));
      m_Qualifikationen.Add(new Referenz("KOO_HKS", "Technischer Koordinator des Betriebes", System.Drawing.Color.FromArgb(206, 206, 255)));
      m_Qualifikationen.Add(new Referenz("BETRIEB_ING", "Betriebsingenieur", System.Drawing.Color.FromArgb(206, 206, 255)));
      m_Qualifikationen.Add(new Referenz("SM_EAP", "Betriebsingenieursassistenten", System.Drawing.Color.FromArgb(206, 206, 255)));

      m_Qualifikationen.Add(new Referenz("SM_ETE", "Betriebl. Ansprechpartner für die Elektrosicherheit", System.Drawing.Color.FromArgb(168, 168, 168)));

      m_Qualifikationen.Add(new Referenz("ELEKTR_ANLAG_VERANTW", "Elektro-Anlagenverantwortliche", System.Drawing.Color.FromArgb(132, 198, 217)));
      m_Qualifikationen.Add(new Referenz("SM_EAP_VERTR", "Betriebsbetreuer", System.Drawing.Color.FromArgb(132, 198, 217)));
      m_Qualifikationen.Add(new Referenz("EMR_WERK", "EMR Werkstatt", System.Drawing.Color.FromArgb(132, 198, 217)));
      m_Qualifikationen.Add(new Referenz("EUB_W", "TGA-Werkstatt", System.Drawing.Color.FromArgb(132, 198, 217)));
      m_Qualifikationen.Add(new Referenz("EMSR_FLK", "EMSR-Koordinator", System.Drawing.Color.FromArgb(132, 198, 217)));
      m_Qualifikationen.Add(new Referenz("SM_EAA_VERTR", "TGA-Koordinator", System.Drawing.Color.FromArgb(132, 198, 217)));
      m_Qualifikationen.Add(new Referenz("SM_EAA", "Indu-Koordinator", System.Drawing.Color.FromArgb(132, 198, 217)));
      m_Qualifikationen.Add(new Referenz("SM_EA", "IH-Betreuer", System.Drawing.Color.FromArgb(132, 198, 217)));
      m_Qualifikationen.Add(new Referenz("EMSR_PL", "EMSR-Planer", System.Drawing.Color.FromArgb(132, 198, 217)));
      m_Qualifikationen.Add(new Referenz("EBH", "HKLS-Planer", System.Drawing.Color.FromArgb(132, 198, 217)));
      m_Qualifikationen.Add(new Referenz("ELT_ENG", "ELT-Planer", System.Drawing.Color.FromArgb(132, 198, 217)));
      m_Qualifikationen.Add(new Referenz("GA_PL", "GA-Planer", System.Drawing.Color.FromArgb(132, 198, 217)));
      m_Qualifikationen.Add(new Referenz("HB_PL", "Hochbau-Planer", System.Drawing.Color.FromArgb(132, 198, 217)));
      m_Qualifikationen.Add(new Referenz("EBA_E", "***PLS-Betreuer", System.Drawing.Color.FromArgb(132, 198, 217)));

      m_Qualifikationen.Add(new Referenz("EBS", "Sicherheitstechnik/Kommunikationstechnik Ingenieure", System.Drawing.Color.FromArgb(255, 187, 119)));

      m_Qualifikationen.Add(new Referenz("PORTFOLIO_MANAGER", "Portfolio Manager", System.Drawing.Color.FromArgb(255, 255, 106)));
      m_Qualifikationen.Add(new Referenz("OBJECT_MANAGER", "Object Manager", System.Drawing.Color.FromArgb(255, 255, 106)));
      m_Qualifikationen.Add(new Referenz("SM_SPB", "Baubetreuer", System.Drawing.Color.FromArgb(255, 255, 106)));
      m_Qualifikationen.Add(new Referenz("APP_MAN", "Approval Management", System.Drawing.Color.FromArgb(255, 255, 106)));

      m_Qualifikationen.Add(new Referenz("BRANDSCHUTZ_ING", "Brandschutzing.", System.Drawing.Color.FromArgb(255, 168, 168)));

      m_Qualifikationen.Add(new Referenz("DOKU_VT_APA", "Ansprechpartner Dokumentation Verfahrenstechnik", System.Drawing.Color.FromArgb(176, 255, 216)));
      m_Qualifikationen.Add(new Referenz("DOKU_VT_VERTR", "Vertreter Dokumentation Verfahrenstechnik", System.Drawing.Color.FromArgb(176, 255, 216)));
      m_Qualifikationen.Add(new Referenz("DOKU_ELEKTRO_APA", "Ansprechpartner Dokumentation Elektro", System.Drawing.Color.FromArgb(176, 255, 216)));
      m_Qualifikationen.Add(new Referenz("DOKU_TGA_APA", "Ansprechpartner Dokumentation TGA", System.Drawing.Color.FromArgb(176, 255, 216)));

      m_Qualifikationen.Add(new Referenz("MRE_KOORD", "MRE Koordinator/Firma", System.Drawing.Color.FromArgb(255, 168, 168)));
      return true;
    }
    #endregion

    /// <summary>
    /// Brings the parameter database's edit rights for table "Gebäudeverwaltung &gt; Gebäude &gt;
    /// Betreuung" in line with the columns that T_GEBAEUDE_BEARBEITUNG assigns to the current
    /// Windows user. It compares these against the editable fields already loaded in
    /// m_FormHaupt.m_TabellenRechte, deletes rights no longer backed by a column, sets the create
    /// and delete flags, inserts rights for new columns, and reloads the rights when anything
    /// changed.
    /// </summary>
    public bool SpaltenRechteAbgleichen()
    {
      if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "  START:\t-- SPALTENRECHTE ABGLEICHEN --");
      m_DBPara = new DB();
      // Errors are only logged here, because message output on this connection is switched off.
      m_DBPara.FehlerMeldungAusgeben = false;
      m_DBPara.VerbindungsString = GibVerbindungsStringParameterMdb(m_ProgPfad, m_MDBParaPfad);
      if (!m_DBPara.Verbinden(m_DBPara.VerbindungsString))
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Es konnte keine Verbindung mit der cvUDV.mdb hergestellt werden! Pfad: {0}", m_MDBParaPfad));
        return false;
      }
      // _Update records whether anything was written and so decides whether rights are reloaded at
      // the end. _Erfolgreich collects failures that do not stop the run, while other failures
      // return at once.
      bool _Update = false;
      bool _Erfolgreich = true;
      string _Benutzer = System.Environment.UserName;

      List<string> _Felder = new List<string>();

      string _SQLBenutzer = string.Format(@"SELECT * FROM T_Vwg_Rechte WHERE AnmeldeName = '{0}'", _Benutzer.AlsTextFuerSql());
      if (!m_DBPara.SQLAbfrage(_SQLBenutzer))
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Benutzer prüfen fehlgeschlagen! SQL: " + _SQLBenutzer));
        if (m_DBPara.Reader != null)
          m_DBPara.Reader.Close();
        VerbindungenSchliessen();
        return false;
      }
      // A user without an entry in T_Vwg_Rechte has no rights to match, so this ends with success
      // and no changes.
      if (!m_DBPara.Reader.HasRows)
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "   ENDE:\t-- SPALTENRECHTE ABGLEICHEN --");
        VerbindungenSchliessen();
        return true;
      }
      
      if (!DatenQuelleVerbinden("OBVIRO_SACHINFO.NET", ref m_DB, false))
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Verbindung mit OBVIRO_SACHINFO.NET fehlgeschlagen!"));
        VerbindungenSchliessen();
        return false;
      }

      // _Felder becomes the same list object held by the loaded rights, not a copy, and it stays
      // empty if that table has no rights entry.
      foreach (var _TabellenRecht in m_FormHaupt.m_TabellenRechte)
      {
        if (_TabellenRecht.m_TabellenId == "Gebäudeverwaltung > Gebäude > Betreuung")
        {
          _Felder = _TabellenRecht.m_FelderEditierbar;
          break;
        }
      }

      if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "        \t  Ermittle Spaltenrechte...");
      List<string> _Spalten = new List<string>();
      // The LEFT JOIN returns a row even for a person of this user with no assigned columns;
      // SPALTE is then NULL and becomes "" after reading.
      string _SQLSpalten = string.Format(@"
SELECT DISTINCT
  b.SPALTE,
  p.BEARBEITER
FROM
  T_GEBAEUDE_PERSONEN p
  LEFT JOIN T_GEBAEUDE_BEARBEITUNG b ON b.ID_PERSON = p.ID_GUID
WHERE
  p.BENUTZERKENNUNG = '{0}'
ORDER BY
  1", _Benutzer.AlsTextFuerSql());
      if (!m_DB.SQLAbfrage(_SQLSpalten))
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Spalten einlesen fehlgeschlagen! SQL: " + _SQLSpalten));
        if (m_DB.Reader != null)
          m_DB.Reader.Close();
        VerbindungenSchliessen();
        return false;
      }
      // No rows at all means no person carries this user id; the else branch then removes every
      // right for this table.
      if (m_DB.Reader.HasRows)
      {
        string _Bearbeiter = "";
        while (m_DB.Reader.Read())
        {
          string _Spalte = m_DB.Reader["SPALTE"].ToString().Trim();
          // Only the value from the last row remains, which is enough when all rows belong to one
          // person.
          _Bearbeiter = m_DB.Reader["BEARBEITER"].ToString().Trim();
          // Skips the empty SPALTE from unmatched join rows, so such a person ends with an empty
          // _Spalten even though rows were read.
          if (!string.IsNullOrWhiteSpace(_Spalte))
          {
            _Spalten.Add(m_DB.Reader["SPALTE"].ToString().Trim());
          }
        }
        if (m_DB.Reader != null)
          m_DB.Reader.Close();

        //Einträge in Datenbank löschen, die nicht mehr da sind.
        foreach (var _Feld in _Felder)
        {
          // A deletion that fails is logged and marks the run unsuccessful, but the remaining
          // fields are still processed.
          if (!_Spalten.Contains(_Feld))
          {
            if (!SQLAusfuehrenParaExtern(string.Format(@"DELETE FROM T_Vwg_Rechte_Tabellen_Felder WHERE UCASE(IdTabelle) LIKE (SELECT UCASE(IdGuid) FROM T_Vwg_Rechte_Tabellen WHERE AnmeldeName = '{0}' AND TabellenId = 'Gebäudeverwaltung > Gebäude > Betreuung') AND Feld = '{1}'", _Benutzer.AlsTextFuerSql(), _Feld.AlsTextFuerSql())))
            {
              if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Rechte konnten nicht geloescht werden! Benutzer: {0}", _Benutzer));
              _Erfolgreich = false;
            }
            else
              _Update = true;
          }
        }

        // Both flags are "True" only for a person with BEARBEITER "1" and no columns. A single row
        // with SPALTE NULL and BEARBEITER "1" gives "True", while any assigned column gives
        // "False". The strings are written into the SQL as unquoted True/False literals.
        string _Anlegen = ((_Bearbeiter == "1" && _Spalten.Count == 0) ? "True" : "False");
        string _Löschen = ((_Bearbeiter == "1" && _Spalten.Count == 0) ? "True" : "False");

        string _IdTableGuid = "";
        string _SQLIdTabelle = string.Format("SELECT IdGuid FROM T_Vwg_Rechte_Tabellen WHERE AnmeldeName = '{0}' AND TabellenId = 'Gebäudeverwaltung > Gebäude > Betreuung'", _Benutzer.AlsTextFuerSql());
        if (!m_DBPara.SQLAbfrage(_SQLIdTabelle))
        {
          if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  IdTabelle einlesen fehlgeschlagen! SQL: " + _SQLIdTabelle));
          if (m_DBPara.Reader != null)
            m_DBPara.Reader.Close();
          VerbindungenSchliessen();
          return false;
        }
        if (m_DBPara.Reader.HasRows)
        {
          // Only the first matching header row is used.
          if (m_DBPara.Reader.Read())
            _IdTableGuid = m_DBPara.Reader["IdGuid"].ToString();
          if (m_DBPara.Reader != null)
            m_DBPara.Reader.Close();
          // The id is uppercased and wrapped in braces before comparison with UCASE(IdGuid), so
          // "abc" is compared as "{ABC}".
          if (!SQLAusfuehrenParaExtern(string.Format("UPDATE T_Vwg_Rechte_Tabellen SET DatensaetzeAnlegen = {0}, DatensaetzeLoeschen = {1} WHERE UCASE(IdGuid) = '{2}'", _Anlegen, _Löschen, ("{" + _IdTableGuid.ToUpper() + "}").AlsTextFuerSql())))
          {
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Tabelle konnte nicht eingetragen werden! Benutzer: {0}", _Benutzer));
            VerbindungenSchliessen();
            return false;
          }
          _Update = true;
        }
        else
        {
          if (m_DBPara.Reader != null)
            m_DBPara.Reader.Close();
          // Guid.ToString() gives the hyphenated form without braces; uppercased, it is both
          // stored as the new header id and used for the field rows below.
          _IdTableGuid = Guid.NewGuid().ToString().ToUpper();
          if (!SQLAusfuehrenParaExtern(string.Format("INSERT INTO T_Vwg_Rechte_Tabellen (IdGuid,AnmeldeName,TabellenId,DatensaetzeAnlegen,DatensaetzeLoeschen) VALUES ('{0}','{1}','Gebäudeverwaltung > Gebäude > Betreuung',{2},{3})", _IdTableGuid, _Benutzer.AlsTextFuerSql(), _Anlegen, _Löschen)))
          {
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Tabelle konnte nicht eingetragen werden! Benutzer: {0}", _Benutzer));
            VerbindungenSchliessen();
            return false;
          }
          _Update = true;
        }
        //Einträge in Datenbank anlegen
        foreach (var _Spalte in _Spalten)
        {
          if (!string.IsNullOrWhiteSpace(_Spalte))
          {
            // Only columns without an existing editable right are inserted, marked editable with
            // visibility 'Ignorieren'.
            if (!_Felder.Contains(_Spalte))
            {
              if (!SQLAusfuehrenParaExtern(string.Format("INSERT INTO T_Vwg_Rechte_Tabellen_Felder (IdTabelle,Feld,Editierbar,Sichtbar,Entfernen) VALUES ('{0}', '{1}', 'Ja', 'Ignorieren', 0)", _IdTableGuid.AlsTextFuerSql(), _Spalte.AlsTextFuerSql())))
              {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Recht konnten nicht gesetzt werden! Benutzer: {0}, Spalte: {1}", _Benutzer, _Spalte));
                _Erfolgreich = false;
              }
              else
                _Update = true;
            }
          }
        }
      }
      else
      {
        // Nothing is inserted in this branch, and deletions run only if rights were loaded for
        // this table.
        if (m_DB.Reader != null)
          m_DB.Reader.Close();

        //Alle einträge löschen
        if (_Felder.Count > 0)
        {
          // Field rows are deleted before the header row, because this delete finds them through a
          // subquery on that header.
          if (!SQLAusfuehrenParaExtern(string.Format(@"DELETE FROM T_Vwg_Rechte_Tabellen_Felder WHERE UCASE(IdTabelle) LIKE (SELECT UCASE(IdGuid) FROM T_Vwg_Rechte_Tabellen WHERE AnmeldeName = '{0}' AND TabellenId = 'Gebäudeverwaltung > Gebäude > Betreuung')", _Benutzer.AlsTextFuerSql())))
          {
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Rechte konnten nicht geloescht werden! Benutzer: {0}", _Benutzer));
            _Erfolgreich = false;
          }
          else
            _Update = true;

          if (!SQLAusfuehrenParaExtern(string.Format("DELETE FROM T_Vwg_Rechte_Tabellen WHERE AnmeldeName = '{0}' AND TabellenId = 'Gebäudeverwaltung > Gebäude > Betreuung'", _Benutzer.AlsTextFuerSql())))
          {
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Rechte konnten nicht geloescht werden! Benutzer: {0}", _Benutzer));
            _Erfolgreich = false;
          }
          else
            _Update = true;
        }
      }
      if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "        \t  Ermittle Spaltenrechte...beendet.");

      // Rights are reloaded only after a write, so m_TabellenRechte reflects the changes; a failed
      // reload is logged and makes the result false.
      if (_Update && !m_FormHaupt.HoleTabellenRechte())
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("      \t  Tabellenrechte konnten nicht gelesen werden! Benutzer: {0}", _Benutzer));
        _Erfolgreich = false;
      }

      if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "   ENDE:\t-- SPALTENRECHTE ABGLEICHEN --");
      // Connections are closed before the collected result is returned, as on the other exit paths
      // after the parameter connection opened.
      VerbindungenSchliessen();
      return _Erfolgreich;
    }




  }


}
