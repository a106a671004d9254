/*
 * Copies the care assignments of one person to another person, brings the current Windows user's
 * column rights in the parameter database in line with that user's editing columns, and fills in
 * missing user logins from a directory lookup. HoleBetreuungenKopieren and HolePersonen fill
 * m_BearbeitungsBetreuer, m_BetreuerSpalten and m_Betreuer. FormBetreuungenKopierenAufbauen reads
 * those lists, so both loaders must run before it. Its OK button calls
 * BetreuungenKopierenUebernehmen, which collects statements in m_SQLs and runs them. Every query
 * goes through the single Reader of its DB object, so each path closes that reader before the next
 * query or return.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.Drawing;
using System.Windows.Forms;
using SYVELIO;

namespace PrjObviro
{
    public partial class Betreuungsliste_Sicherug
    {
        #region KOPIEREN

        /// <summary>
        /// Loads the source person's assignments, together with the editing columns that come with
        /// them. Returns false only when the query fails. An empty result still returns true, with
        /// both lists empty. The statement text is appended to whatever m_SQLPersonen holds.
        /// </summary>
        private bool HoleBetreuungenKopieren()
        {
            // Both lists are recreated on every call, so loading again does not add to the results
            // of an earlier load.
            m_BearbeitungsBetreuer = new List<BearbeitungsBetreuer>();
            m_BetreuerSpalten = new List<string>();
            string SQL = m_SQLPersonen + string.Format(@"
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
", m_Id);

            // On failure the reader is closed before returning, so the shared DB object can take
            // the next query.
            if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Betreuer einlesen fehlgeschlagen! SQL: " + SQL));
                }
                if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                return false;
            }
            if (m_FormHaupt.m_DB.Reader.HasRows)
            {
                while (m_FormHaupt.m_DB.Reader.Read())
                {
                    BearbeitungsBetreuer Betreuer = new BearbeitungsBetreuer();
                    Betreuer.QUALIFIKATION = m_FormHaupt.m_DB.Reader["QUALIFIKATION"].ToString().Trim();
                    Betreuer.ID_GUID = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString().Trim();
                    Betreuer.ID_BETREUUNG = m_FormHaupt.m_DB.Reader["ID_BETREUUNG"].ToString().Trim();
                    Betreuer.ZUGEHOERIGKEIT = m_FormHaupt.m_DB.Reader["ZUGEHOERIGKEIT"].ToString().Trim();
                    Betreuer.ZUSATZINFO_PRAE = m_FormHaupt.m_DB.Reader["ZUSATZINFO_PRAE"].ToString().Trim();
                    Betreuer.ZUSATZINFO_POST = m_FormHaupt.m_DB.Reader["ZUSATZINFO_POST"].ToString().Trim();
                    Betreuer.BEMERKUNGEN = m_FormHaupt.m_DB.Reader["BEMERKUNGEN"].ToString().Trim();
                    Betreuer.BETREUER = m_FormHaupt.m_DB.Reader["BETREUER"].ToString().Trim();
                    Betreuer.SPALTE = m_FormHaupt.m_DB.Reader["SPALTE"].ToString().Trim();
                    // Because of the LEFT JOIN, a person row without assignments yields an empty
                    // ID_BETREUUNG after ToString and Trim. That row is not copied, but its SPALTE
                    // is still collected below.
                    if (!string.IsNullOrWhiteSpace(Betreuer.ID_BETREUUNG))
                        m_BearbeitungsBetreuer.Add(Betreuer);

                    // Keeps each column once, in the order it first appears under SORTIERUNG. For
                    // example, the rows A, B, A give [A, B].
                    if (!m_BetreuerSpalten.Contains(Betreuer.SPALTE))
                    {
                        m_BetreuerSpalten.Add(Betreuer.SPALTE);
                    }
                }
                if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
            }
            return true;
        }

        /// <summary>
        /// Loads every person except the source person (m_Id) as a possible copy target. Returns
        /// false only when the query fails.
        /// </summary>
        private bool HolePersonen()
        {
            m_Betreuer = new List<Betreuer>();
            // NAME is built as "NACHNAME, VORNAME (ZUSATZKENNUNG)". Without VORNAME only NACHNAME
            // remains, and ZUSATZKENNUNG appears only when VORNAME is present. NULLS FIRST lists a
            // person without a suffix before namesakes that have one.
            string SQL = string.Format(@"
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
", m_Id);

            if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Betreuer einlesen fehlgeschlagen! SQL: " + SQL));
                }
                if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                return false;
            }
            if (m_FormHaupt.m_DB.Reader.HasRows)
            {
                while (m_FormHaupt.m_DB.Reader.Read())
                {
                    Betreuer Betreuer = new Betreuer();
                    Betreuer.ID_PERSON = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString().Trim();
                    Betreuer.NAME = m_FormHaupt.m_DB.Reader["NAME"].ToString().Trim();
                    m_Betreuer.Add(Betreuer);
                }
                if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
            }
            return true;
        }

        /// <summary>
        /// Builds and shows the copy dialog. The dialog holds a label, a target combo box, an OK
        /// button and a close button stacked down the left side, with a logo to the right of the
        /// two buttons. Any exception during the build makes the method return false.
        /// </summary>
        private bool FormBetreuungenKopierenAufbauen()
        {
            try
            {
                // The wait cursor stays on the main form until the using block has built all
                // controls.
                using (new SYVELIO.WarteMausZeiger(m_FormHaupt))
                {
                    m_lblErsetzen = new Label();
                    m_cbErsetzen = new ComboBox();
                    m_Logo = new PictureBox();
                    m_btnOK = new Button();
                    m_btnAbbrechen = new Button();

                    int iFormBreite = 380;
                    int iFormHoehe = 190;
                    int iBreiteRandAussen = 10;
                    int iBreiteRand = 10;
                    int iGap1 = 10;
                    int iGap2 = 10;
                    int iButtonHoehe = 30;
                    int iTextHoehe = 20;
                    int iControlBreite = 350;

                    #region Form

                    m_FormBearbeiten = new Form();
                    m_FormBearbeiten.ControlBox = false;
                    // Each time the dialog closes, its position is written to the customer
                    // parameters, so FormPositionLesen at the end can restore it the next time.
                    m_FormBearbeiten.FormClosing += (se, eve) =>
                    {
                        //Fensterposition speichern
                        syneVo.DiensteAllgemein.FormPositionSchreiben(m_FormBearbeiten, m_FormHaupt.m_DBParaKunde);
                    };
                    // Cancel is the preset result. No path in this method sets OK; only a failed
                    // copy sets Abort.
                    m_FormBearbeiten.DialogResult = DialogResult.Cancel;
                    m_FormBearbeiten.Name = "FormBetreuungenKopieren";
                    m_FormBearbeiten.ShowIcon = false;
                    m_FormBearbeiten.MinimizeBox = false;
                    m_FormBearbeiten.MaximizeBox = false;
                    // The height is fixed at 190, and the user can only change the width, between
                    // 380 and 800.
                    m_FormBearbeiten.MinimumSize = new Size(380, 190);
                    m_FormBearbeiten.MaximumSize = new Size(800, 190);
                    m_FormBearbeiten.StartPosition = FormStartPosition.CenterScreen;
                    m_FormBearbeiten.FormBorderStyle = FormBorderStyle.Sizable;
                    m_FormBearbeiten.SizeGripStyle = SizeGripStyle.Show;
                    m_FormBearbeiten.Text = "Betreuungen kopieren";
                    m_FormBearbeiten.Icon = syneVo.Properties.Resources.Home;
                    // The dialog is shown modelessly before its client size and controls are set,
                    // so this method returns while the dialog stays open.
                    m_FormBearbeiten.Show();
                    m_FormBearbeiten.ClientSize = new Size(iFormBreite, iFormHoehe);

                    #region Ersetzen-LABEL

                    m_lblErsetzen.Text = "Kopieren auf:";
                    m_lblErsetzen.Location = new Point(iBreiteRandAussen, iBreiteRand);
                    m_lblErsetzen.Width = iControlBreite;

                    m_FormBearbeiten.Controls.Add(m_lblErsetzen);

                    #endregion
                    #region Ersetzen-COMBOBOX

                    // The combo box sits directly under the label, at the same X and at the
                    // label's bottom edge.
                    m_cbErsetzen.Location = new Point(m_lblErsetzen.Location.X, m_lblErsetzen.Location.Y + m_lblErsetzen.Height);
                    m_cbErsetzen.DropDownStyle = ComboBoxStyle.DropDownList;
                    m_cbErsetzen.Height = iTextHoehe;
                    m_cbErsetzen.Width = iControlBreite;
                    // The items hold only display names, in m_Betreuer order.
                    // BetreuungenKopierenUebernehmen later finds the ID by matching this text.
                    foreach (Betreuer Betreuer in m_Betreuer)
                    {
                        m_cbErsetzen.Items.Add(Betreuer.NAME);
                    }
                    m_FormBearbeiten.Controls.Add(m_cbErsetzen);

                    #endregion
                    #region Übernehmen-Button

                    m_btnOK.Text = "Betreuungen kopieren";
                    m_btnOK.Click += (send, evea) =>
                    {
                        // With no selection, the user gets a hint and nothing is written.
                        if (m_cbErsetzen.SelectedIndex < 0)
                        {
                            MessageBox.Show("Bitte wählen sie aus der Liste den Benutzer aus, auf den die Betreuungen kopiert werden sollen.", "Betreuungen kopieren", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return;
                        }

                        // The dialog stays open after both failure and success. A success reloads
                        // the main table so the copied assignments show up.
                        if (!BetreuungenKopierenUebernehmen())
                        {
                            MessageBox.Show("Betreuungen konnten nicht kopiert werden!", "Betreuungen kopieren", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            m_FormBearbeiten.DialogResult = DialogResult.Abort;
                            return;
                        }
                        else
                        {
                            MessageBox.Show("Betreuungen erfolgreich kopiert.", "Betreuungen kopieren", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            m_FormHaupt.cmTabelleNeuLaden(null, null);
                        }
                    };
                    m_btnOK.Location = new Point(m_cbErsetzen.Location.X, m_cbErsetzen.Location.Y + m_cbErsetzen.Height + iGap2);
                    m_btnOK.Height = iButtonHoehe;
                    // Width = 350 - 10 - 2*30 - 10 = 270. This leaves room to the right for the
                    // 70-pixel logo plus a 10-pixel gap.
                    m_btnOK.Width = iControlBreite - iGap1 - 2 * iButtonHoehe - iGap2;

                    m_FormBearbeiten.Controls.Add(m_btnOK);

                    #endregion
                    #region Abbrechen-Button

                    m_btnAbbrechen.Text = "Schließen";
                    m_btnAbbrechen.Click += (send, evea) =>
                    {
                        m_FormBearbeiten.Close();
                    };
                    // The close button sits 10 pixels below OK and has the same width, so the two
                    // buttons together span 30 + 10 + 30 = 70 pixels in height.
                    m_btnAbbrechen.Location = new Point(m_btnOK.Location.X, m_btnOK.Location.Y + m_btnOK.Height + iGap2);
                    m_btnAbbrechen.Height = iButtonHoehe;
                    m_btnAbbrechen.Width = m_btnOK.Width;

                    m_FormBearbeiten.Controls.Add(m_btnAbbrechen);

                    #endregion
                    #region Logo

                    m_Logo.Image = syneVo.Properties.Resources.Cosl_Sys3;
                    m_Logo.Name = "pictureBox";
                    // 2*30 + 10 = 70 pixels square, which matches the combined height of the two
                    // buttons. The logo starts at X 10 + 270 + 10 = 290 and Y of the OK button.
                    m_Logo.Size = new Size(2 * iButtonHoehe + iGap2, 2 * iButtonHoehe + iGap2);
                    m_Logo.Location = new Point(m_btnOK.Location.X + m_btnOK.Width + iGap1, m_btnOK.Location.Y);
                    m_Logo.SizeMode = PictureBoxSizeMode.CenterImage;
                    m_Logo.TabStop = false;
                    // This second assignment overrides CenterImage, so the image ends up stretched
                    // to the 70x70 box.
                    m_Logo.SizeMode = PictureBoxSizeMode.StretchImage;

                    m_FormBearbeiten.Controls.Add(m_Logo);

                    #endregion

                    // When the dialog is widened, the combo box and buttons stretch and the logo
                    // stays at the right edge. The fixed height leaves the vertical layout
                    // unchanged.
                    m_lblErsetzen.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    m_cbErsetzen.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    m_btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    m_btnAbbrechen.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    m_Logo.Anchor = AnchorStyles.Top | AnchorStyles.Right;

                    //Fensterposition laden
                    syneVo.DiensteAllgemein.FormPositionLesen(m_FormBearbeiten, m_FormHaupt.m_DBParaKunde);

                    #endregion
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resolves the selected name to a person ID, then writes the column flags and the copied
        /// assignments for that person. Returns false if no ID matches or if running the statements
        /// fails.
        /// </summary>
        private bool BetreuungenKopierenUebernehmen()
        {
            //ID ermitteln
            string NeuerBetreuer = "";
            // The first person whose NAME equals the selected text wins. If two persons share a
            // display name, the one listed earlier in m_Betreuer is always used.
            foreach (Betreuer Betreuer in m_Betreuer)
            {
                if (Betreuer.NAME == m_cbErsetzen.Items[m_cbErsetzen.SelectedIndex].ToString())
                {
                    NeuerBetreuer = Betreuer.ID_PERSON;
                    break;
                }
            }

            // No matching ID means nothing can be written. The name is logged and nothing is
            // executed.
            if (string.IsNullOrWhiteSpace(NeuerBetreuer))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Id nicht gefunden! Name: " + m_cbErsetzen.Items[m_cbErsetzen.SelectedIndex].ToString()));
                }
                return false;
            }

            // A fresh list, so statements from an earlier copy run are not executed again.
            m_SQLs = new List<string>();

            //Spaltenrechte für neue Person setzen
            foreach (string Spalte in m_BetreuerSpalten)
            {
                // Each collected column name is used as the column identifier and set to 1 for the
                // target person. This gives the target the same editing columns as the source.
                m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET {0} = 1 WHERE ID_GUID = '{1}'", Spalte, NeuerBetreuer.AlsTextFuerSql()));
            }

            //Betreuer-Liste kopieren
            foreach (BearbeitungsBetreuer Betreuer in m_BearbeitungsBetreuer)
            {
                // INSERT ... SELECT FROM DUAL with NOT EXISTS skips any pair of ID_BETREUUNG and
                // BETREUER that already exists, so repeating the copy adds no duplicates. In
                // BETREUER, every occurrence of the source ID text is replaced by the target ID. A
                // value equal to m_Id becomes the target ID.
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
", Betreuer.ID_BETREUUNG.AlsTextFuerSql(), Betreuer.BETREUER.Replace(m_Id, NeuerBetreuer).AlsTextFuerSql(), Betreuer.ZUGEHOERIGKEIT.AlsTextFuerSql(), Betreuer.ZUSATZINFO_PRAE.AlsTextFuerSql(), Betreuer.ZUSATZINFO_POST.AlsTextFuerSql(), Betreuer.BEMERKUNGEN.AlsTextFuerSql()));
            }

            //SQL Statements ausführen
            if (!SQLsAusfuehren()) return false;

            return true;
        }

        #endregion

        #region SICHERUG

        /// <summary>
        /// Brings the Betreuung field rights of the logged-in Windows user in line with the editing
        /// columns of that user's person record. It deletes stale field rights, creates or updates
        /// the table-rights row, and adds missing field rights. Individual statement failures set
        /// the result to false but do not stop the run. Connection and query failures end it early.
        /// </summary>
        public bool SpaltenRechteAbgleichen()
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, "  START:\t-- SPALTENRECHTE ABGLEICHEN --");
            }

            // Errors are not shown as messages. Every failure is reported only through m_Log and
            // the return value.
            m_DBPara = new SYVELIO.DB();
            m_DBPara.FehlerMeldungAusgeben = false;
            m_DBPara.VerbindungsString = GibVerbindungsStringParameterMdb(m_ProgPfad, m_MDBParaPfad);

            if (!m_DBPara.Verbinden(m_DBPara.VerbindungsString))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Es konnte keine Verbindung mit der cvUDV.mdb hergestellt werden! Pfad: {0}", m_MDBParaPfad));
                }
                return false;
            }

            bool fgUpdate = false;
            bool fgResult = true;
            // The Windows login name is the key in both databases: AnmeldeName in the rights
            // tables and BENUTZERKENNUNG in the person table.
            string User = Environment.UserName;
            List<string> FelderErgaenzt = new List<string>();

            //User abfragen
            string SQLUser = string.Format("SELECT * FROM T_Vwg_Rechte WHERE AnmeldeName = '{0}'", User.AlsTextFuerSql());
            if (!m_DBPara.SQLAbfrage(SQLUser))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Benutzer prüfen fehlgeschlagen! SQL: " + SQLUser));
                }
                if (m_DBPara.Reader != null) m_DBPara.Reader.Close();
                VerbindungenSchliessen();
                return false;
            }
            // A user without an entry in T_Vwg_Rechte has no rights to adjust. The run ends with
            // true and changes nothing.
            if (!m_DBPara.Reader.HasRows) //Benutzer existiert nicht
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, "   ENDE:\t-- SPALTENRECHTE ABGLEICHEN --");
                }
                VerbindungenSchliessen();
                return true;
            }

            // m_DB is passed by ref and receives the data-source connection used for the person
            // queries below.
            if (!DatenQuelleVerbinden("OBVIRO_SACHINFO.NET", ref m_DB, false))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Verbindung mit OBVIRO_SACHINFO.NET fehlgeschlagen!"));
                }
                VerbindungenSchliessen();
                return false;
            }

            // Takes the editable fields currently known for the Betreuung table. If no matching
            // entry exists, FelderErgaenzt stays an empty list.
            foreach (syneVo.FormHaupt.TabellenRecht TabellenRecht in m_FormHaupt.m_TabellenRechte)
            {
                if (TabellenRecht.m_TabellenId == "Gebäudeverwaltung > Gebäude > Betreuung")
                {
                    FelderErgaenzt = TabellenRecht.m_FelderEditierbar;
                    break;
                }
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, string.Format("        \t  Ermittle Spaltenrechte..."));
            }

            List<string> Spalten = new List<string>();
            // Because of the LEFT JOIN, a person without editing rows still yields one row, with
            // SPALTE null and its BEARBEITER flag. ORDER BY 1 sorts by SPALTE.
            string SQLSpalten = string.Format(@"
SELECT DISTINCT
  b.SPALTE,
  p.BEARBEITER
FROM
  T_GEBAEUDE_PERSONEN p
  LEFT JOIN T_GEBAEUDE_BEARBEITUNG b ON b.ID_PERSON = p.ID_GUID
WHERE
  p.BENUTZERKENNUNG = '{0}'
ORDER BY
  1", User.AlsTextFuerSql());
            if (!m_DB.SQLAbfrage(SQLSpalten))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Spalten einlesen fehlgeschlagen! SQL: " + SQLSpalten));
                }
                if (m_DB.Reader != null) m_DB.Reader.Close();
                VerbindungenSchliessen();
                return false;
            }
            // Rows exist only if some person has this login as BENUTZERKENNUNG. The else branch
            // handles users without a person record.
            if (m_DB.Reader.HasRows)
            {
                string Bearbeiter = "";
                while (m_DB.Reader.Read())
                {
                    string spalte = m_DB.Reader["SPALTE"].ToString().Trim();
                    // Bearbeiter ends up holding the value from the last row read.
                    Bearbeiter = m_DB.Reader["BEARBEITER"].ToString().Trim();

                    // Skips the null SPALTE produced by the LEFT JOIN for persons without editing
                    // columns.
                    if (!string.IsNullOrWhiteSpace(spalte))
                    {
                        Spalten.Add(m_DB.Reader["SPALTE"].ToString().Trim());
                    }
                }
                if (m_DB.Reader != null) m_DB.Reader.Close();

                // A field right recorded for the user but no longer backed by a column is deleted.
                // A failure here is logged and does not stop the loop.
                foreach (string Spalte in FelderErgaenzt)
                {
                    if (!Spalten.Contains(Spalte))
                    {
                        //Rechte löschen
                        if (SQLAusfuehrenParaExtern(string.Format("DELETE FROM T_Vwg_Rechte_Tabellen_Felder WHERE UCASE(IdTabelle) LIKE (SELECT UCASE(IdGuid) FROM T_Vwg_Rechte_Tabellen WHERE AnmeldeName = '{0}' AND TabellenId = 'Gebäudeverwaltung > Gebäude > Betreuung') AND Feld = '{1}'", User.AlsTextFuerSql(), Spalte.AlsTextFuerSql())) == false)
                        {
                            if (m_Log != null)
                            {
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Rechte konnten nicht geloescht werden! Benutzer: {0}", User));
                            }
                            fgResult = false;
                        }
                        else fgUpdate = true;
                    }
                }

                // Both flags are "True" only for a BEARBEITER of "1" with no column rows. For
                // example, BEARBEITER "1" with column A gives "False". The strings go into the SQL
                // as literals.
                string editieren = Bearbeiter == "1" && Spalten.Count == 0 ? "True" : "False";
                string entfernen = Bearbeiter == "1" && Spalten.Count == 0 ? "True" : "False";
                string IdGuid = "";
                string SQLIdtabelle = string.Format("SELECT IdGuid FROM T_Vwg_Rechte_Tabellen WHERE AnmeldeName = '{0}' AND TabellenId = 'Gebäudeverwaltung > Gebäude > Betreuung'", User.AlsTextFuerSql());
                // Checks whether the user already has a table-rights row for Betreuung, which
                // decides between an update and an insert.
                if (!m_DBPara.SQLAbfrage(SQLIdtabelle))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  IdTabelle einlesen fehlgeschlagen! SQL: " + SQLIdtabelle));
                    }
                    if (m_DBPara.Reader != null) m_DBPara.Reader.Close();
                    VerbindungenSchliessen();
                    return false;
                }
                if (m_DBPara.Reader.HasRows)
                {
                    // Only the first row's IdGuid is used.
                    if (m_DBPara.Reader.Read())
                    {
                        IdGuid = m_DBPara.Reader["IdGuid"].ToString();
                    }
                    if (m_DBPara.Reader != null) m_DBPara.Reader.Close();

                    // The stored ID is wrapped in braces and upper-cased to compare with
                    // UCASE(IdGuid). For example, "ab-1" becomes "{AB-1}".
                    if (SQLAusfuehrenParaExtern(string.Format("UPDATE T_Vwg_Rechte_Tabellen SET DatensaetzeAnlegen = {0}, DatensaetzeLoeschen = {1} WHERE UCASE(IdGuid) = '{2}'", editieren, entfernen, ("{" + IdGuid.ToUpper() + "}").AlsTextFuerSql())) == false)
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Tabelle konnte nicht eingetragen werden! Benutzer: {0}", User));
                        }
                        VerbindungenSchliessen();
                        return false;
                    }
                    else fgUpdate = true;
                }
                else //neu anlegen
                {
                    if (m_DBPara.Reader != null) m_DBPara.Reader.Close();
                    // A new upper-case GUID without braces. The field inserts below use it as
                    // IdTabelle.
                    IdGuid = Guid.NewGuid().ToString().ToUpper();
                    if (SQLAusfuehrenParaExtern(string.Format("INSERT INTO T_Vwg_Rechte_Tabellen (IdGuid,AnmeldeName,TabellenId,DatensaetzeAnlegen,DatensaetzeLoeschen) VALUES ('{0}','{1}','Gebäudeverwaltung > Gebäude > Betreuung',{2},{3})", IdGuid, User.AlsTextFuerSql(), editieren, entfernen)) == false)
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Tabelle konnte nicht eingetragen werden! Benutzer: {0}", User));
                        }
                        VerbindungenSchliessen();
                        return false;
                    }
                    else fgUpdate = true;
                }

                // Adds a field right for each column that is not yet recorded, with Editierbar
                // 'Ja', Sichtbar 'Ignorieren' and Entfernen 0, linked to the IdGuid found or
                // created above.
                foreach (string Spalte in Spalten)
                {
                    if (!string.IsNullOrWhiteSpace(Spalte))
                    {
                        if (!FelderErgaenzt.Contains(Spalte))
                        {
                            if (SQLAusfuehrenParaExtern(string.Format("INSERT INTO T_Vwg_Rechte_Tabellen_Felder (IdTabelle,Feld,Editierbar,Sichtbar,Entfernen) VALUES ('{0}', '{1}', 'Ja', 'Ignorieren', 0)", IdGuid.AlsTextFuerSql(), Spalte.AlsTextFuerSql())) == false)
                            {
                                if (m_Log != null)
                                {
                                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Recht konnten nicht gesetzt werden! Benutzer: {0}, Spalte: {1}", User, Spalte));
                                }
                                fgResult = false;
                            }
                            else fgUpdate = true;
                        }
                    }
                }
            }
            else
            {
                // The user has no person record, so all Betreuung field rights and the
                // table-rights row are removed. This happens only if at least one field right was
                // recorded. With an empty FelderErgaenzt, nothing is deleted.
                if (m_DB.Reader != null) m_DB.Reader.Close();

                if (FelderErgaenzt.Count > 0)
                {
                    //Rechte löschen
                    if (SQLAusfuehrenParaExtern(string.Format("DELETE FROM T_Vwg_Rechte_Tabellen_Felder WHERE UCASE(IdTabelle) LIKE (SELECT UCASE(IdGuid) FROM T_Vwg_Rechte_Tabellen WHERE AnmeldeName = '{0}' AND TabellenId = 'Gebäudeverwaltung > Gebäude > Betreuung')", User.AlsTextFuerSql())) == false)
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Rechte konnten nicht geloescht werden! Benutzer: {0}", User));
                        }
                        fgResult = false;
                    }
                    else fgUpdate = true;

                    //Rechte löschen
                    if (SQLAusfuehrenParaExtern(string.Format("DELETE FROM T_Vwg_Rechte_Tabellen WHERE AnmeldeName = '{0}' AND TabellenId = 'Gebäudeverwaltung > Gebäude > Betreuung'", User.AlsTextFuerSql())) == false)
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Rechte konnten nicht geloescht werden! Benutzer: {0}", User));
                        }
                        fgResult = false;
                    }
                    else fgUpdate = true;
                }
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, string.Format("        \t  Ermittle Spaltenrechte...beendet."));
            }

            //Tabellenrechte neu einlesen, falls eine Aenderung statt fand
            if (fgUpdate && !m_FormHaupt.HoleTabellenRechte())
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Tabellenrechte konnten nicht gelesen werden! Benutzer: {0}", User));
                }
                fgResult = false;
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, "   ENDE:\t-- SPALTENRECHTE ABGLEICHEN --");
            }

            // Both connections opened by this method are closed on every path that gets this far.
            VerbindungenSchliessen();

            // False if any single statement or the rights reload failed, even though the other
            // statements were still applied.
            return fgResult;
        }

        #endregion

        #region BENUTZERKENNUNGEN

        /// <summary>
        /// Writes a directory login for each person that has a last name but no BENUTZERKENNUNG.
        /// With fgExtern false, it needs write mode, uses the main form's connection and reports
        /// through message boxes. With fgExtern true, it uses m_DB as it stands and reports to
        /// m_Log.
        /// </summary>
        public bool BenutzerkennungenUebernehmen(bool fgExtern)
        {
            m_fgExtern = fgExtern;
            bool fgResult = true;
            if (!fgExtern)
            {
                if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                    VerbindungenExternSchliessen();
                    return false;
                }

                // In interactive mode, the main form's open connection is reused as m_DB.
                m_DB = m_FormHaupt.m_DB;
            }

            m_SQLs = new List<string>();
            m_Personen = new List<Person>();

            string SQL = string.Format(@"
SELECT
  p.ID_GUID,
  p.NACHNAME,
  p.VORNAME
FROM
  T_GEBAEUDE_PERSONEN p
WHERE
  p.NACHNAME IS NOT NULL
  AND p.BENUTZERKENNUNG IS NULL
ORDER BY
  p.NACHNAME,
  p.VORNAME");

            // A failed read is logged regardless of mode, and the external connections are closed
            // before returning false.
            if (!m_DB.SQLAbfrage(SQL))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Personen einlesen fehlgeschlagen! SQL: " + SQL));
                }
                if (m_DB.Reader != null) m_DB.Reader.Close();
                VerbindungenExternSchliessen();
                return false;
            }

            if (m_DB.Reader.HasRows)
            {
                while (m_DB.Reader.Read())
                {
                    Person p = new Person();
                    p.ID_GUID = m_DB.Reader["ID_GUID"].ToString().Trim();
                    p.NACHNAME = m_DB.Reader["NACHNAME"].ToString().Trim();
                    p.VORNAME = m_DB.Reader["VORNAME"].ToString().Trim();

                    m_Personen.Add(p);
                }
                if (m_DB.Reader != null) m_DB.Reader.Close();

                // The m_fgSYVELIO flag decides which directory domain is searched.
                string domain = m_fgSYVELIO ? "dev.directory.example" : "corp.directory.example";

                foreach (Person p in m_Personen)
                {
                    // The lookup uses only first and last name, so namesakes can return several
                    // accounts.
                    List<QuataNia.UserInfo> Users = QuataNia.ActiveDirectory.UserAbfragen(domain, p.VORNAME, p.NACHNAME);
                    // A connection failure is recognised by the status text. It stops the loop,
                    // and no collected statement is executed.
                    if (QuataNia.ActiveDirectory.AusStatus.Contains("Mit dem Server konnte keine Verbindung hergestellt werden"))
                    {
                        fgResult = false;
                    }

                    if (!fgResult) break;

                    // The first result is the default. Among 7-character logins, one starting with
                    // M or m is taken at once. One starting with X or x is taken otherwise, and a
                    // later X replaces an earlier one. For example, [abc, X123456, M123456] gives
                    // M123456, [X111111, X222222] gives X222222, and [abc] gives abc.
                    if (Users.Count >= 1)
                    {
                        //falls mehr als ein Ergebnis, bevorzugte Kennung auswählen
                        QuataNia.UserInfo User = Users[0];
                        for (int i = 0; i < Users.Count; i++)
                        {
                            if (!string.IsNullOrWhiteSpace(Users[i].LoginName) &&
                                Users[i].LoginName.Length == 7)
                            {
                                if (Users[i].LoginName[0] == 'X' || Users[i].LoginName[0] == 'x')
                                {
                                    User = Users[i];
                                }
                                else if (Users[i].LoginName[0] == 'M' || Users[i].LoginName[0] == 'm')
                                {
                                    User = Users[i];
                                    break;
                                }
                            }
                        }

                        // A chosen account with an empty login produces no statement.
                        if (!string.IsNullOrWhiteSpace(User.LoginName))
                        {
                            // The IS NULL condition keeps a login that was set between reading and
                            // writing from being overwritten.
                            m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET BENUTZERKENNUNG = '{0}' WHERE ID_GUID = '{1}' AND BENUTZERKENNUNG IS NULL", User.LoginName.AlsTextFuerSql(), p.ID_GUID.AlsTextFuerSql()));
                        }
                    }
                }

                if (fgResult)
                {
                    // All collected updates run together through SQLsAusfuehrenExtern. On success
                    // in interactive mode, the main table is reloaded.
                    if (!SQLsAusfuehrenExtern())
                    {
                        if (!fgExtern)
                        {
                            MessageBox.Show("Benutzerkennungen uebernehmen fehlgeschlagen!", "Benutzerkennungen", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Benutzerkennungen uebernehmen fehlgeschlagen!"));
                        }
                        VerbindungenExternSchliessen();
                        return false;
                    }
                    else if (!fgExtern)
                    {
                        MessageBox.Show("Benutzerkennungen erfolgreich übernommen.", "Benutzerkennungen", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        m_FormHaupt.cmTabelleNeuLaden(null, null);
                    }
                }
                else
                {
                    // This branch covers the directory connection failure: nothing was written,
                    // and the run returns false.
                    if (!fgExtern)
                    {
                        MessageBox.Show("Mit dem Server konnte keine Verbindung hergestellt werden! Benutzerkennungen konnten nicht übernommen werden.", "Benutzerkennungen", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Mit dem Server konnte keine Verbindung hergestellt werden! Benutzerkennungen konnten nicht übernommen werden."));
                    }
                    VerbindungenExternSchliessen();
                    return false;
                }
            }
            else if (!fgExtern)
            {
                // No person without a login was found. Only the interactive mode tells the user,
                // and the method still returns true.
                MessageBox.Show("Keine Benutzer zum abgleichen vorhanden.", "Benutzerkennungen", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            // The external connections are closed on the success paths as well.
            VerbindungenExternSchliessen();
            return true;
        }

        #endregion
    }
}
