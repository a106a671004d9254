/*
 * Adds rows to T_Vwg_App_Feldbedingungen_Zuordnung that link source fields to target fields with a
 * chosen condition and marking type. Ausfuehren takes the Id cells of the selected grid rows and
 * uses its own DB connection to load the condition ids, the fixed marking list and all fields of
 * the first row's table. It then builds a dialog in code and shows it modally. The OK handler
 * reads the combos and checkboxes, skips links that already exist and inserts the rest, each in
 * its own transaction. The loaders fill shared fields, so they must run before the form is built.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using syneVo;
using SYVELIO;


namespace QuataNia
{
    public class UDVAppFeldbedingung
    {
        private FormHaupt m_FormHaupt;
        /// <summary>
        /// Separate connection built from the main form's connection string, with error messages
        /// switched off; it is opened in the constructor and closed by VerbindungenSchliessen on
        /// every return path of Ausfuehren.
        /// </summary>
        private DB m_DBPara;

        private System.Windows.Forms.DataGridViewSelectedRowCollection m_Zeilen;
        /// <summary>
        /// Trimmed Id cell values of the selected rows. With exactly one entry the dialog shows a
        /// source field combo; with more, each entry is used as a source as it stands.
        /// </summary>
        private List<string> m_QuellIds;

        private List<string> m_Feldbedingungen;
        private List<string> m_Markierungsarten;
        /// <summary>
        /// Every field of the first selected row's table, each with its own checkbox; the source
        /// combo, the checkbox list and the OK handler all read this one list in the same order.
        /// </summary>
        private List<Feld> m_Felder;
        /// <summary>
        /// Existing links of the source being processed, reloaded by HoleBedingungen for each
        /// source before its inserts.
        /// </summary>
        private List<FeldBedingung> m_Bedingungen;

        private Form m_frmFeldbedingungen;
        private ComboBox m_cbQuellfeld;
        private ComboBox m_cbFeldbedingung;
        private ComboBox m_cbMarkierungsart;
        private GroupBox m_gbFelder;
        private Panel m_pnlFelder;
        private Button m_btnOK;
        private Button m_btnBeenden;
        /// <summary>
        /// Layout values in pixels: margins, spacing, combo width and group box height; with xRand
        /// 20 and cbWeite 400 the client width becomes 440.
        /// </summary>
        private int xRand = 20;
        private int yRand = 20;
        private int xAbstand = 5;
        private int yAbstand = 5;
        private int cbWeite = 400;
        private int gbHoehe = 600;

        /// <summary>
        /// The connection opens here but closes only through Ausfuehren, so it stays open until
        /// that method returns.
        /// </summary>
        public UDVAppFeldbedingung(FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;

            m_DBPara = new DB();
            m_DBPara.FehlerMeldungAusgeben = false;
            m_DBPara.VerbindungsString = m_FormHaupt.m_DBPara.VerbindungsString;
            m_DBPara.Verbinden(m_DBPara.VerbindungsString);
        }

        public bool Ausfuehren()
        {
            m_Zeilen = m_FormHaupt.m_DataGrid.SelectedRows;
            if (m_Zeilen.Count < 1)
            {
                MeldungsFenster.Zeigen(String.Format("Bitte wählen Sie mindestens einen Datensatz!"));
                VerbindungenSchliessen();
                return false;
            }

            // The Id column is looked up by name; -1 means it was not found and the run stops
            // before anything is loaded.
            int IndexIdFeld = Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Id", true);
            if (IndexIdFeld == -1)
            {
                MeldungsFenster.Zeigen(String.Format("kann Spalte 'Id' nicht finden!"));
                VerbindungenSchliessen();
                return false;
            }
            m_QuellIds = new List<string>();
            foreach (DataGridViewRow Zeile in m_Zeilen)
            {
                m_QuellIds.Add(Zeile.Cells[IndexIdFeld].Value.ToString().Trim());
            }

            if (m_QuellIds.Count > 0)
            {
                using (new WarteMausZeiger(m_FormHaupt))
                {
                    if (!HoleFeldbedingungen())
                    {
                        MeldungsFenster.Zeigen(String.Format("Feldbedingungen konnten nicht geholt werden!"));
                        VerbindungenSchliessen();
                        return false;
                    }

                    if (!HoleMarkierungsarten())
                    {
                        MeldungsFenster.Zeigen(String.Format("Markierungsarten konnten nicht geholt werden!"));
                        VerbindungenSchliessen();
                        return false;
                    }

                    // Only the first selected Id is passed, so with several rows selected every
                    // target field comes from the table of the first row's field.
                    if (!HoleFelder(m_QuellIds[0]))
                    {
                        MeldungsFenster.Zeigen(String.Format("Felder konnten nicht geholt werden!"));
                        VerbindungenSchliessen();
                        return false;
                    }

                    if (!FormFeldbedingungenAufbauen())
                    {
                        MeldungsFenster.Zeigen("Beim Aufbauen der Form ist ein Fehler aufgetreten!");
                        VerbindungenSchliessen();
                        return false;
                    }

                    // FormFeldbedingungenAufbauen already showed the form, and ShowDialog is not
                    // allowed on a form that is visible, so it is hidden first.
                    m_frmFeldbedingungen.Visible = false;
                    // Mono sperrt beim ShowDialog alle offenen Fenster, auch dieses schon einmal gezeigte: beim Anzeigen freigeben
                    m_frmFeldbedingungen.VisibleChanged += (s, e) => { if (m_frmFeldbedingungen.Visible) m_frmFeldbedingungen.Enabled = true; };
                    // Blocks until the dialog closes; OK leaves it open for further entries, so it
                    // ends only when the form is closed, for example through Abbrechen.
                    m_frmFeldbedingungen.ShowDialog();

                }
            }
            VerbindungenSchliessen();
            return true;
        }

        /// <summary>
        /// Loads the distinct condition ids in ascending order. An empty table counts as failure,
        /// so the dialog never opens with an empty condition list; the reader is closed on every
        /// path.
        /// </summary>
        private bool HoleFeldbedingungen()
        {
            string sql = String.Format(@"SELECT DISTINCT BedingungId AS WERT FROM T_Vwg_App_FeldBedingungen ORDER BY 1");

            if (!m_DBPara.SQLAbfrage(sql))
            {
                if (m_DBPara.Reader != null)
                    m_DBPara.Reader.Close();
                return false;
            }

            if (!m_DBPara.Reader.HasRows)
            {
                if (m_DBPara.Reader != null)
                    m_DBPara.Reader.Close();
                return false;
            }

            m_Feldbedingungen = new List<string>();
            while (m_DBPara.Reader.Read())
            {
                m_Feldbedingungen.Add(m_DBPara.Reader["WERT"].ToString());
            }

            if (m_DBPara.Reader != null)
                m_DBPara.Reader.Close();
            return true;
        }

        /// <summary>
        /// Builds the fixed marking list from constants. Each SELECT yields one row per row of
        /// T_Allgemeine_Parameter, and UNION drops the duplicates, so the list holds one sorted
        /// entry per constant. If that table is empty the query returns nothing and the method
        /// fails.
        /// </summary>
        private bool HoleMarkierungsarten()
        {
            string sql = String.Format(@"
SELECT 'Aktivieren' AS WERT FROM T_Allgemeine_Parameter UNION 
SELECT 'Deaktivieren' AS WERT FROM T_Allgemeine_Parameter UNION 
SELECT 'Einblenden' AS WERT FROM T_Allgemeine_Parameter UNION 
SELECT 'Ausblenden' AS WERT FROM T_Allgemeine_Parameter UNION 
SELECT 'Farbe' AS WERT FROM T_Allgemeine_Parameter Deaktivieren UNION 
SELECT 'WertEinfügen' AS WERT FROM T_Allgemeine_Parameter UNION 
SELECT 'WertAnzeigen' AS WERT FROM T_Allgemeine_Parameter UNION 
SELECT 'SummeEinfügen' AS WERT FROM T_Allgemeine_Parameter UNION
SELECT 'WertErmitteln' AS WERT FROM T_Allgemeine_Parameter UNION
SELECT 'WertSetzen' AS WERT FROM T_Allgemeine_Parameter UNION
SELECT 'WerteLaden' AS WERT FROM T_Allgemeine_Parameter UNION
SELECT 'ProduktBilden' AS WERT FROM T_Allgemeine_Parameter UNION
SELECT 'WertUebernehmen' AS WERT FROM T_Allgemeine_Parameter
ORDER BY 1
");

            if (!m_DBPara.SQLAbfrage(sql))
            {
                if (m_DBPara.Reader != null)
                    m_DBPara.Reader.Close();
                return false;
            }

            if (!m_DBPara.Reader.HasRows)
            {
                if (m_DBPara.Reader != null)
                    m_DBPara.Reader.Close();
                return false;
            }

            m_Markierungsarten = new List<string>();
            while (m_DBPara.Reader.Read())
            {
                m_Markierungsarten.Add(m_DBPara.Reader["WERT"].ToString());
            }

            if (m_DBPara.Reader != null)
                m_DBPara.Reader.Close();
            return true;
        }

        /// <summary>
        /// Parses the given Id as a long, returning false without a query if it is not numeric, and
        /// loads every field of the table that this field belongs to.
        /// </summary>
        private bool HoleFelder(string IdFeld)
        {
            long idWert;
            if (!long.TryParse(IdFeld, out idWert))
                return false;

            // GruppeNeu and IndexNeu prefer the App_ overrides: App_FeldIndex 5 with FeldIndex 3
            // gives 5, while App_FeldIndex 0 or NULL falls back to 3. Rows are sorted by these two
            // and then by FeldName, which becomes the order of the checkboxes and of the source
            // combo.
            string sql = String.Format(@"
SELECT
  IIF(IsNull(App_FeldGruppe), FeldGruppe, App_FeldGruppe) AS GruppeNeu,
  IIF(IsNull(App_FeldIndex), FeldIndex, IIF(App_FeldIndex > 0, App_FeldIndex, FeldIndex)) AS IndexNeu,
  f.FeldName,
  f.Id,
  f.FeldGruppe,
  f.FeldIndex,
  f.FeldAlias
FROM
  T_Sachdaten_Felder f
WHERE
  f.TabellenId = (SELECT TabellenId FROM T_Sachdaten_Felder WHERE Id = {0})
ORDER BY
  1,
  2,
  3", idWert);

            if (!m_DBPara.SQLAbfrage(sql))
            {
                if (m_DBPara.Reader != null)
                    m_DBPara.Reader.Close();
                return false;
            }

            if (!m_DBPara.Reader.HasRows)
            {
                if (m_DBPara.Reader != null)
                    m_DBPara.Reader.Close();
                return false;
            }

            m_Felder = new List<Feld>();
            while (m_DBPara.Reader.Read())
            {
                Feld neuesFeld = new Feld();
                neuesFeld.m_Id = m_DBPara.Reader["Id"].ToString();
                neuesFeld.m_FeldName = m_DBPara.Reader["FeldName"].ToString();
                neuesFeld.m_FeldGruppe = m_DBPara.Reader["FeldGruppe"].ToString();
                neuesFeld.m_FeldIndex = m_DBPara.Reader["FeldIndex"].ToString();
                neuesFeld.m_FeldAlias = m_DBPara.Reader["FeldAlias"].ToString();

                // The checkbox text is the name followed by the alias in parentheses, so name A
                // with alias B gives "A (B)"; a blank alias leaves just the name.
                neuesFeld.m_Aktiviert.Text = neuesFeld.m_FeldName + (!String.IsNullOrWhiteSpace(neuesFeld.m_FeldAlias) ? " (" + neuesFeld.m_FeldAlias + ")" : "");
                neuesFeld.m_Aktiviert.Text = neuesFeld.m_Aktiviert.Text.Trim();

                m_Felder.Add(neuesFeld);
            }

            if (m_DBPara.Reader != null)
                m_DBPara.Reader.Close();
            return true;
        }

        /// <summary>
        /// Creates the dialog and places controls top to bottom, each Y taken from the control
        /// above plus its height and yAbstand; the method has no failing path and returns true.
        /// </summary>
        private bool FormFeldbedingungenAufbauen()
        {
            int fWeite = 0;
            int fHoehe = 0;


            m_frmFeldbedingungen = new Form();
            m_frmFeldbedingungen.FormClosing += new FormClosingEventHandler(FormFeldbedingungen_FormClosing);
            m_frmFeldbedingungen.DialogResult = DialogResult.Cancel;
            m_frmFeldbedingungen.Name = "FormFeldbedingungen";
            m_frmFeldbedingungen.ShowIcon = false;
            m_frmFeldbedingungen.MaximizeBox = false;
            m_frmFeldbedingungen.StartPosition = FormStartPosition.CenterScreen;
            m_frmFeldbedingungen.FormBorderStyle = FormBorderStyle.FixedSingle;
            m_frmFeldbedingungen.Text = "Feldbedingungen eintragen";
            // The form is shown before its stored position is read and before its controls are
            // added; Ausfuehren hides it again before ShowDialog.
            m_frmFeldbedingungen.Show();

            DiensteAllgemein.FormPositionLesen(m_frmFeldbedingungen, m_FormHaupt.m_DBParaKunde);

            Label lblQuellfeld = new Label();
            lblQuellfeld.TextAlign = ContentAlignment.BottomLeft;
            lblQuellfeld.Text = "Quellfeld";
            lblQuellfeld.Width = cbWeite;
            lblQuellfeld.Location = new System.Drawing.Point(xRand, yRand);
            // The source label and combo are added only for a single selected row. With several
            // rows the combo is still created but never placed on the form, and the condition
            // label moves up to yRand.
            if (m_QuellIds.Count == 1)
                m_frmFeldbedingungen.Controls.Add(lblQuellfeld);

            m_cbQuellfeld = new ComboBox();
            m_cbQuellfeld.Width = cbWeite;
            m_cbQuellfeld.Location = new System.Drawing.Point(xRand, lblQuellfeld.Location.Y + lblQuellfeld.Height);
            m_cbQuellfeld.DropDownStyle = ComboBoxStyle.DropDownList;
            if (m_QuellIds.Count == 1)
            {
                foreach (Feld feld in m_Felder)
                {
                    m_cbQuellfeld.Items.Add(feld.m_FeldName);
                }
                // Preselects the entry for the selected row's field: find the Feld with that Id,
                // then the first combo item with the same name. With duplicate names the first one
                // wins; if no Id matches, nothing is selected and OK asks for a choice.
                foreach (Feld feld in m_Felder)
                {
                    if (feld.m_Id == m_QuellIds[0])
                    {
                        for (int itCb = 0; itCb < m_cbQuellfeld.Items.Count; itCb++)
                        {
                            if (m_cbQuellfeld.Items[itCb].ToString() == feld.m_FeldName)
                            {
                                m_cbQuellfeld.SelectedIndex = itCb;
                                break;
                            }
                        }
                        break;
                    }
                }
                m_frmFeldbedingungen.Controls.Add(m_cbQuellfeld);
            }

            Label lblFeldbedingung = new Label();
            lblFeldbedingung.TextAlign = ContentAlignment.BottomLeft;
            lblFeldbedingung.Text = "Feldbedingung";
            lblFeldbedingung.Width = cbWeite;
            if (m_QuellIds.Count == 1)
                lblFeldbedingung.Location = new System.Drawing.Point(xRand, m_cbQuellfeld.Location.Y + m_cbQuellfeld.Height + yAbstand);
            else
                lblFeldbedingung.Location = new System.Drawing.Point(xRand, yRand);
            m_frmFeldbedingungen.Controls.Add(lblFeldbedingung);

            m_cbFeldbedingung = new ComboBox();
            m_cbFeldbedingung.Width = cbWeite;
            m_cbFeldbedingung.Location = new System.Drawing.Point(xRand, lblFeldbedingung.Location.Y + lblFeldbedingung.Height);
            m_cbFeldbedingung.DropDownStyle = ComboBoxStyle.DropDownList;
            m_frmFeldbedingungen.Controls.Add(m_cbFeldbedingung);
            foreach (string bedingung in m_Feldbedingungen)
            {
                m_cbFeldbedingung.Items.Add(bedingung);
            }

            Label lblMarkierungsart = new Label();
            lblMarkierungsart.TextAlign = ContentAlignment.BottomLeft;
            lblMarkierungsart.Text = "Markierungsart";
            lblMarkierungsart.Width = cbWeite;
            lblMarkierungsart.Location = new System.Drawing.Point(xRand, m_cbFeldbedingung.Location.Y + m_cbFeldbedingung.Height + yAbstand);
            m_frmFeldbedingungen.Controls.Add(lblMarkierungsart);

            m_cbMarkierungsart = new ComboBox();
            m_cbMarkierungsart.Width = cbWeite;
            m_cbMarkierungsart.Location = new System.Drawing.Point(xRand, lblMarkierungsart.Location.Y + lblMarkierungsart.Height);
            m_cbMarkierungsart.DropDownStyle = ComboBoxStyle.DropDownList;
            m_frmFeldbedingungen.Controls.Add(m_cbMarkierungsart);
            foreach (string markierungsart in m_Markierungsarten)
            {
                m_cbMarkierungsart.Items.Add(markierungsart);
            }

            m_gbFelder = new GroupBox();
            m_gbFelder.Text = "";
            m_gbFelder.Width = cbWeite;
            m_gbFelder.Height = gbHoehe;
            m_gbFelder.Location = new System.Drawing.Point(xRand, m_cbMarkierungsart.Location.Y + m_cbMarkierungsart.Height + yAbstand);
            m_frmFeldbedingungen.Controls.Add(m_gbFelder);

            m_pnlFelder = new Panel();
            m_pnlFelder.AutoScroll = true;
            // Inside the 400 x 600 group box the panel sits 1 px in and 7 px down at 398 x 591;
            // AutoScroll adds a scroll bar when the checkbox list is taller.
            m_pnlFelder.Height = m_gbFelder.Height - 9;
            m_pnlFelder.Width = m_gbFelder.Width - 2;
            m_pnlFelder.Location = new System.Drawing.Point(1, 7);
            m_gbFelder.Controls.Add(m_pnlFelder);

            // Checkboxes stack downward from yRand, each next Y being the previous Y plus the
            // checkbox height plus yAbstand.
            int yAuflistung = yRand;
            foreach (Feld feld in m_Felder)
            {
                feld.m_Aktiviert.Location = new System.Drawing.Point(xRand, yAuflistung);
                m_pnlFelder.Controls.Add(feld.m_Aktiviert);
                yAuflistung += feld.m_Aktiviert.Height + yAbstand;
            }

            m_btnOK = new Button();
            m_btnOK.Text = "OK";
            m_btnOK.Click += new EventHandler(btnOK_Click);
            // The two buttons share the combo width: (400 - 5) / 2 = 197 each in integer division,
            // and the second starts at 20 + 197 + 5 = 222.
            m_btnOK.Width = (cbWeite - xAbstand)/2;
            m_btnOK.Location = new System.Drawing.Point(xRand, m_gbFelder.Location.Y + m_gbFelder.Height + yAbstand);
            m_frmFeldbedingungen.Controls.Add(m_btnOK);

            m_btnBeenden = new Button();
            m_btnBeenden.Text = "Abbrechen";
            m_btnBeenden.Click += new EventHandler(btnBeenden_Click);
            m_btnBeenden.Width = m_btnOK.Width;
            m_btnBeenden.Location = new System.Drawing.Point(m_btnOK.Location.X + m_btnOK.Width + xAbstand, m_btnOK.Location.Y);
            m_frmFeldbedingungen.Controls.Add(m_btnBeenden);

            // The client size wraps the controls: width 20 + 400 + 20 = 440, height down to the
            // bottom of the buttons plus yRand.
            fWeite = xRand + cbWeite + xRand;
            fHoehe = m_btnOK.Location.Y + m_btnOK.Height + yRand;
            m_frmFeldbedingungen.ClientSize = new Size(fWeite, fHoehe);

            return true;
        }

        /// <summary>
        /// Saves the dialog position whenever it closes; this pairs with the FormPositionLesen call
        /// in the builder.
        /// </summary>
        private void FormFeldbedingungen_FormClosing(object sender, FormClosingEventArgs e)
        {
            DiensteAllgemein.FormPositionSchreiben(m_frmFeldbedingungen, m_FormHaupt.m_DBParaKunde);
        }

        /// <summary>
        /// Checks the choices in order and stops at the first missing one with a message: source
        /// combo (single-row case only), condition, marking type, then at least one checked field.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (m_QuellIds.Count == 1 && m_cbQuellfeld.SelectedIndex < 0)
            {
                MeldungsFenster.Zeigen("Wählen Sie ein Quellfeld!");
                return;
            }

            if (m_cbFeldbedingung.SelectedIndex < 0)
            {
                MeldungsFenster.Zeigen("Wählen Sie eine Feldbedingung!");
                return;
            }

            if (m_cbMarkierungsart.SelectedIndex < 0)
            {
                MeldungsFenster.Zeigen("Wählen Sie eine Markierungsart!");
                return;
            }

            bool aktiviert = false;
            foreach (Feld feld in m_Felder)
            {
                if (feld.m_Aktiviert.Checked)
                    aktiviert = true;
            }

            if (!aktiviert)
            {
                MeldungsFenster.Zeigen("Wählen Sie mindestens ein Feld!");
                return;
            }

            var fehler = false;
            foreach (string quellFeldId in m_QuellIds)
            {
                var akt_id = quellFeldId;

                // In the single-row case the chosen source name replaces the row's Id, and the
                // first Feld with that name supplies akt_id.
                if (m_QuellIds.Count == 1)
                {
                    foreach (Feld feldquelle in m_Felder)
                    {
                        if (feldquelle.m_FeldName == m_cbQuellfeld.Items[m_cbQuellfeld.SelectedIndex].ToString())
                        {
                            akt_id = feldquelle.m_Id;
                            break;
                        }
                    }
                }

                // If loading the existing links fails, this source is skipped and fehler
                // is set.
                if (!HoleBedingungen(akt_id))
                    fehler = true;
                else
                {
                    // Only checked targets are processed. A target whose Id is not a long sets
                    // fehler and is skipped while the others still run.
                    foreach (Feld feldziel in m_Felder)
                    {
                        if (!feldziel.m_Aktiviert.Checked)
                            continue;

                        long zielId;
                        if (!long.TryParse(feldziel.m_Id, out zielId))
                        {
                            fehler = true;
                            continue;
                        }

                        // A link counts as existing when target, condition and marking type all
                        // match as strings. The source needs no check because m_Bedingungen holds
                        // only this source's rows, so pressing OK again with the same choices
                        // inserts nothing new.
                        bool gefunden = false;
                        foreach (FeldBedingung bedingung in m_Bedingungen)
                        {
                            if (bedingung.m_ZielFeldId == feldziel.m_Id &&
                                bedingung.m_BedingungId == m_cbFeldbedingung.Items[m_cbFeldbedingung.SelectedIndex].ToString() &&
                                bedingung.m_Art == m_cbMarkierungsart.Items[m_cbMarkierungsart.SelectedIndex].ToString())
                            {
                                gefunden = true;
                                break;
                            }
                        }

                        if (!gefunden)
                        {
                            // akt_id gets here only after HoleBedingungen has parsed it as a long;
                            // both text values are wrapped in single quotes with any quote inside
                            // doubled.
                            string sqlInsert = String.Format("INSERT INTO T_Vwg_App_Feldbedingungen_Zuordnung (FeldId, ZielFeldId, BedingungId, Art) VALUES({0},{1},{2},{3})",
                                akt_id, zielId, "'" + m_cbFeldbedingung.Items[m_cbFeldbedingung.SelectedIndex].ToString().Replace("'", "''") + "'", "'" + m_cbMarkierungsart.Items[m_cbMarkierungsart.SelectedIndex].ToString().Replace("'", "''") + "'");
                            // Each insert runs in its own transaction, so a failed one does not
                            // undo earlier inserts; the loop goes on and only fehler records the
                            // failure.
                            if (!SQLAusfuehren(sqlInsert))
                            {
                                fehler = true;
                            }
                        }
                    }
                }
            }

            if (fehler)
            {
                MeldungsFenster.Zeigen("Beim Einfügen der Feldbedingungen sind Fehler aufgetreten!");
            } else
            {
                MeldungsFenster.Zeigen("Feldbedingungen erfolgreich eingetragen.");
            }

            // All checkboxes are cleared after every run while the combos keep their selection, so
            // the dialog is ready for the next set of targets.
            foreach (Feld feld in m_Felder)
            {
                feld.m_Aktiviert.Checked = false;
            }
        }

        /// <summary>
        /// Hiding and then closing the dialog ends ShowDialog in Ausfuehren and triggers
        /// FormFeldbedingungen_FormClosing.
        /// </summary>
        private void btnBeenden_Click(object sender, EventArgs e)
        {
            m_frmFeldbedingungen.Visible = false;
            m_frmFeldbedingungen.Close();
        }

        /// <summary>
        /// Resets m_Bedingungen first, so a failed call leaves it empty. A non-numeric Id or a
        /// failed query gives false; no rows is a success with an empty list, unlike the loaders
        /// above.
        /// </summary>
        private bool HoleBedingungen(string FeldId)
        {
            m_Bedingungen = new List<FeldBedingung>();

            long feldIdWert;
            if (!long.TryParse(FeldId, out feldIdWert))
                return false;

            string sql = String.Format(@"SELECT ZielFeldId, BedingungId, Art FROM T_Vwg_App_Feldbedingungen_Zuordnung WHERE FeldId = {0}", feldIdWert);

            if (!m_DBPara.SQLAbfrage(sql))
            {
                if (m_DBPara.Reader != null)
                    m_DBPara.Reader.Close();
                return false;
            }

            if (!m_DBPara.Reader.HasRows)
            {
                if (m_DBPara.Reader != null)
                    m_DBPara.Reader.Close();
                return true;
            }

            while (m_DBPara.Reader.Read())
            {
                FeldBedingung bedingung = new FeldBedingung();
                bedingung.m_FeldId = FeldId;
                bedingung.m_ZielFeldId = m_DBPara.Reader["ZielFeldId"].ToString();
                bedingung.m_BedingungId = m_DBPara.Reader["BedingungId"].ToString();
                bedingung.m_Art = m_DBPara.Reader["Art"].ToString();
                m_Bedingungen.Add(bedingung);
            }

            if (m_DBPara.Reader != null)
                m_DBPara.Reader.Close();
            return true;
        }

        /// <summary>
        /// Wraps one statement in begin and commit, rolling back and returning false when SQLAktion
        /// fails.
        /// </summary>
        private bool SQLAusfuehren(string sql)
        {
            m_DBPara.TransaktionBeginnen();
            if (!m_DBPara.SQLAktion(sql))
            {
                m_DBPara.TransaktionAbbrechen();
                return false;
            }
            m_DBPara.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// The null check covers a missing connection object before Schliessen is called.
        /// </summary>
        private void VerbindungenSchliessen()
        {
            if (m_DBPara != null)
                m_DBPara.Schliessen();
        }

        /// <summary>
        /// One field of the table together with the checkbox that stands for it in the dialog; the
        /// checkbox is created in the constructor so HoleFelder can set its text right away.
        /// </summary>
        public class Feld
        {
            public string m_Id;
            public string m_FeldName;
            public string m_FeldGruppe;
            public string m_FeldIndex;
            public string m_FeldAlias;
            public CheckBox m_Aktiviert;

            public Feld()
            {
                m_Id = "";
                m_FeldName = "";
                m_FeldGruppe = "";
                m_FeldIndex = "";
                m_FeldAlias = "";
                m_Aktiviert = new CheckBox();
                m_Aktiviert.Checked = false;
                m_Aktiviert.AutoSize = true;
                m_Aktiviert.TextAlign = ContentAlignment.MiddleLeft;
            }
        }

        /// <summary>
        /// One stored link row: m_FeldId is the source Id exactly as passed in, and the other
        /// fields are the column values as strings.
        /// </summary>
        public class FeldBedingung
        {
            public string m_FeldId;
            public string m_ZielFeldId;
            public string m_BedingungId;
            public string m_Art;

            public FeldBedingung()
            {
                m_FeldId = "";
                m_ZielFeldId = "";
                m_BedingungId = "";
                m_Art = "";
            }
        }
    }
}
