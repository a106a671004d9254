/*
 * Searches one column of the main form's grid for a user-entered term and selects every matching
 * cell. Load picks the column: the first visible one at or after the selected cell (from column 0
 * without a selection), or the column whose header icon was clicked. It then looks up that
 * column's FeldInfo. The search itself runs inside FormClosing when OK is pressed, so validation
 * errors and a search without hits cancel the close and keep the dialog open. Results leave
 * through AusTreffer, the count of selected cells, and AusSchluesselListe, the key values of
 * matching rows joined by m_FormHaupt.Trenner.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SYVELIO;

namespace syneVo
{
    public partial class FormSuchen : Form
    {
        public FormHaupt m_FormHaupt = null;
        public FeldInfo m_FeldInfo;
        public DataGridView m_DataGrid;
        /// <summary>
        /// Index of the searched column, set in Load and used to pick each row's cell in
        /// FormClosing.
        /// </summary>
        private int m_iSpalte;
        /// <summary>
        /// Abort request raised by Escape or by a user close while the search runs; cleared again
        /// when the user declines to abort.
        /// </summary>
        private bool m_fgAbbruch;

        public int AusTreffer { get; private set; }
        public string AusSchluesselListe { get; private set; }

        /// <summary>
        /// Null means the dialog was opened without a clicked header icon; otherwise Load reads the
        /// clicked column from the grid's Tag.
        /// </summary>
        private object sender;

        public FormSuchen(object sender)
        {
            this.sender = sender;
            // Starts empty so callers see "" rather than null after a cancelled dialog.
            AusSchluesselListe = "";

            InitializeComponent();
        }

        /// <summary>
        /// übernimmt die Schriftgröße des passenden FormUDV
        /// </summary>
        private void SetzeSchriftgroessen()
        {
            // Without a main form the dialog keeps its designer font.
            if (m_FormHaupt == null)
                return;
            Font = m_FormHaupt.Font;
        }

        private SYVELIO.Dolmetscher m_Dol;

        private void FormSuchen_Load(object sender, EventArgs e)
        {
            //  Textgrößen des übergeordneten Fensters übernehmen
            SetzeSchriftgroessen();
            // Makes Escape press bnAbbrechen before a search starts; FormClosing sets it back to
            // null.
            CancelButton = bnAbbrechen;
            if (m_FormHaupt != null)
            {
                DiensteAllgemein.FormPositionLesen(this, m_FormHaupt.m_DBParaKunde);
            }
            pictureBox1.Visible = false;
            m_Dol = m_FormHaupt.m_Dol;
            Text = m_Dol.Ueb("UDV", Text);
            lblSuchBegriff.Text = m_Dol.Ueb("UDV", lblSuchBegriff.Text);
            cbGrossKleinSchreibung.Text = m_Dol.Ueb("UDV", cbGrossKleinSchreibung.Text);
            cbRegexVerwenden.Text = m_Dol.Ueb("UDV", cbRegexVerwenden.Text);
                // Any exception while resolving the column ends Load here, leaving the plain
                // translated title and the regex option disabled.
                try
                {
                    DataGridView dg = m_FormHaupt.m_DataGrid;
                    DataGridViewColumn col = null;

                    if (this.sender == null)
                    {
                        //  von außen gewünschte Spalte
                        if (dg.SelectedCells.Count == 0)
                        {
                            // With no selection, walks from m_iSpalte to the first visible column;
                            // e.g. columns 0 and 1 hidden and column 2 visible gives m_iSpalte =
                            // 2.
                            while (m_iSpalte < dg.Columns.Count)
                            {
                                col = dg.Columns[m_iSpalte];
                                if (col.Visible)
                                    break;
                                m_iSpalte++;
                            }
                        }
                        else
                        {
                            // Starts at the first selected cell's column and moves right past
                            // hidden columns; e.g. a selection in hidden column 3 with column 4
                            // visible gives 4.
                            m_iSpalte = dg.SelectedCells[0].ColumnIndex;
                            do
                            {
                                col = dg.Columns[m_iSpalte];
                                if (!col.Visible)
                                    m_iSpalte++;
                            } while (!col.Visible);
                        }
                    }
                    else
                    {
                        //  Spalte, in der das Icon geklickt wurde
                        DataGridViewCellMouseEventArgs e1 = dg.Tag as DataGridViewCellMouseEventArgs;
                        // The grid's Tag holds the mouse event args of the header click, so their
                        // ColumnIndex names the column to search.
                        m_iSpalte = e1.ColumnIndex;
                        col = dg.Columns[e1.ColumnIndex];
                    }

                    string sSpaltenName = col.HeaderText;
                    string FeldName0 = "";
                    // The header text is a display alias; FeldNameAusAlias writes the underlying
                    // field name into FeldName0, which is the key into m_MapFeldInfo.
                    m_FormHaupt.FeldNameAusAlias(sSpaltenName, ref FeldName0);
                    m_FeldInfo = (FeldInfo)m_FormHaupt.m_MapFeldInfo[FeldName0];

                    // The tag column has no FeldInfo entry, so a Boolean one is built for it and
                    // the search treats it like any true/false column.
                    if (m_FeldInfo == null && sSpaltenName == m_FormHaupt._tagManager.SpaltenName)
                    {
                        m_FeldInfo = new FeldInfo
                        {
                            FeldName = sSpaltenName, FeldTyp = "Boolean"
                        }; ;
                    }

                    // The regex option is offered only once a column and its FeldInfo have been
                    // resolved.
                    cbRegexVerwenden.Enabled = true;
                }
                catch (Exception ex)
                {
                    return;
                }

            Text = String.Format(m_Dol.Ueb("UDV", "Suche in Spalte") + ": \"{0}\"", m_FeldInfo.Name);
        }

        /// <summary>
        /// vor Beendigung den Suchbegriff prüfen
        /// </summary>
        private void FormSuchen_FormClosing(object sender, FormClosingEventArgs e)
        {
            // With the cancel button released, Escape pressed while the search pumps messages no
            // longer presses bnAbbrechen and reaches FormSuchen_KeyDown as an abort request.
            CancelButton = null;
            // Reset so a cancelled or rejected close reports no hits.
            AusTreffer = 0;
            if (DialogResult == DialogResult.Cancel)
            {
                return;
            }
            // A user close during the search (inputs locked) skips the search and only raises the
            // abort flag that the row loop polls. Mono reports the close by the OK button as
            // UserClosing as well, so the reason alone does not tell them apart.
            if (e.CloseReason == CloseReason.UserClosing && !bnOk.Enabled)
            {
                m_fgAbbruch = true;
                return;
            }
            // Plain terms are trimmed; a regex is kept exactly, since leading or trailing spaces
            // can belong to the pattern.
            string Suchbegriff = cbRegexVerwenden.Checked ? tbSuche.Text : tbSuche.Text.Trim();

            if (Suchbegriff == "")
            {
                MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Eingabe erforderlich!"));
                e.Cancel = true;
                return;
            }

            if (!cbRegexVerwenden.Checked)
            {
                // The backslash comes first so the backslashes added for later characters are not
                // escaped a second time; e.g. "a+b" becomes "a\+b" and "c:\x" becomes "c:\\x".
                string SonderRegzeichen = "\\^$()[]{}|?*+";
                //  Regex-Zeichen machen sonst Probleme
                for (int i = 0; i < SonderRegzeichen.Length; i++)
                {
                    char c = SonderRegzeichen[i];
                    Suchbegriff = Suchbegriff.Replace(c.ToString(), @"\" + c.ToString());
                }
            }

            bool fgSuchenInt = false;
            bool fgSuchenNumerisch = false;
            bool fgSuchenDatum = false;
            bool fgSuchenBool = false;
            // Columns with Referenz_SQL skip the type check and are later matched by regex on
            // their displayed text.
            if (string.IsNullOrEmpty(m_FeldInfo.Referenz_SQL))
            {
                // Each typed branch rejects a plain term that does not parse for that type and
                // cancels the close so the user can correct it; in regex mode the term is accepted
                // as is. The flag set here selects the comparison used in the row loop.
                switch (m_FeldInfo.FeldTyp)
                {
                    case "Boolean":
                        if (!cbRegexVerwenden.Checked && !Boolean.TryParse(Suchbegriff, out bool fb))
                        {
                            MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Geben Sie \"true\" oder \"false\" ein!"));
                            e.Cancel = true;
                            return;
                        }
                        fgSuchenBool = true;
                        break;
                    case "Int16":
                    case "Int32":
                    case "Int64":
                        if (!cbRegexVerwenden.Checked && !Int64.TryParse(Suchbegriff, out long i))
                        {
                            MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Geben Sie eine ganze Zahl ein!"));
                            e.Cancel = true;
                            return;
                        }
                        fgSuchenInt = true;
                        break;
                    case "Decimal":
                    case "Single":
                    case "Double":
                        if (!cbRegexVerwenden.Checked && !decimal.TryParse(Suchbegriff, out decimal d))
                        {
                            MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Geben Sie eine Zahl ein!"));
                            e.Cancel = true;
                            return;
                        }
                        fgSuchenNumerisch = true;
                        break;
                    case "DateTime":
                        if (!cbRegexVerwenden.Checked && !DateTime.TryParse(Suchbegriff, out DateTime dt))
                        {
                            MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Geben Sie ein gültiges Datum im Format tt.mm.jjjj ein!"));
                            e.Cancel = true;
                            return;
                        }
                        fgSuchenDatum = true;
                        break;
                    default:
                        break;
                }
            }

            if (m_FormHaupt != null)
            {
                // The window position is stored only once the term has passed validation.
                DiensteAllgemein.FormPositionSchreiben(this, m_FormHaupt.m_DBParaKunde);
            }

            string Schluessel = "";
            // Selection clearing and scrolling go through m_DataGrid, while rows and the selection
            // count are read from m_FormHaupt.m_DataGrid.
            m_DataGrid.ClearSelection();
            //  gesuchte Spalte (Schlüsselfeld der Tabelle?)
            int iSchluesselFeld = m_FormHaupt.DataGridSpaltenIndex(m_FormHaupt.m_TabellenInfo.SchluesselFeld);
            // Locking OK also marks the search as running, which the user-close check above relies
            // on.
            bnOk.Enabled = false;
            tbSuche.Enabled = false;
            toolStripProgressBar1.Visible = true;
            using (new WarteMausZeiger(this))
            {
                if (!cbRegexVerwenden.Checked)
                {
                    // Any run of whitespace in the term matches any run of whitespace in the cell;
                    // e.g. "foo  bar" becomes "foo\s+bar".
                    Suchbegriff = Regex.Replace(Suchbegriff, @"\s+", @"\s+");  //  trim space
                    // The dot is escaped only here, after the number and date checks above.
                    Suchbegriff = Suchbegriff.Replace(".", @"\.");
                }
                // Matching ignores case unless the checkbox asks for it; Compiled pays off because
                // one pattern is run against every row.
                RegexOptions op = cbGrossKleinSchreibung.Checked ? 0 : RegexOptions.IgnoreCase;
                op |= RegexOptions.Compiled;
                Regex r = null;
                try
                {
                    r = new Regex(Suchbegriff, op);
                }
                catch (ArgumentException ex)
                {
                    // An invalid user pattern closes the dialog with Abort; the handler is
                    // detached first so Close does not re-enter it.
                    MeldungsFenster.Zeigen(ex.Message, "Fehler beim Parsen des Suchbegriffs");
                    FormClosing -= FormSuchen_FormClosing;
                    DialogResult = DialogResult.Abort;
                    Close();
                    return;
                }

                long iSuchenCounter = 0;
                StringBuilder sbSchluessel = new StringBuilder();
                for (int SuchenCounter = 0; SuchenCounter < m_FormHaupt.m_DataGrid.Rows.Count; SuchenCounter++) //  die gelesenen Daten einzeln aufsuchen
                {
                    DataGridViewRow dr = m_FormHaupt.m_DataGrid.Rows[SuchenCounter];
                    bool fgMatch = false;
                    Schluessel = "";
                    iSuchenCounter++;
                    // Every 20th row (20, 40, 60, …) lets queued messages run, so Escape and close
                    // requests can set m_fgAbbruch and the window stays responsive.
                    if ((iSuchenCounter % 20) == 0)
                        Application.DoEvents();
                    if (m_fgAbbruch)
                    {
                        // Answering No resets the flag and the search continues with this row; Yes
                        // detaches the handler and closes with Abort, leaving the selection made
                        // so far.
                        if (MessageBox.Show(m_Dol.Ueb("UDV", "Möchten Sie die Suche wirklich abbrechen?"),
                                    "Suchen", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)
                            == DialogResult.Yes)
                        {
                            FormClosing -= FormSuchen_FormClosing;
                            DialogResult = DialogResult.Abort;
                            Close();
                            return;
                        }
                        else
                        {
                            m_fgAbbruch = false;
                        }
                    }
                    DataGridViewCell drc = null;
                    try
                    {
                        drc = dr.Cells[m_iSpalte];

                        if (!cbRegexVerwenden.Checked)
                        {
                            // In plain mode, blank cells are skipped before any comparison.
                            string x = drc?.FormattedValue.ToString().Trim();
                            if (String.IsNullOrEmpty(x))
                            {
                                continue;
                            }
                        }
                        // Reference and text columns match by regex on the displayed text. Typed
                        // columns compare parsed values against the raw tbSuche.Text unless regex
                        // mode is on, so the escaping above only affects the regex.
                        if (!String.IsNullOrEmpty(m_FeldInfo.Referenz_SQL) || m_FeldInfo.FeldTyp == "String")
                        {
                            fgMatch = r.IsMatch(drc.FormattedValue.ToString());
                        }
                        else if (fgSuchenInt)
                        {
                            fgMatch = (cbRegexVerwenden.Checked && r.IsMatch(drc.FormattedValue.ToString()))   // regex-Check
                                || (!cbRegexVerwenden.Checked && Convert.ToInt64(drc.FormattedValue) == Convert.ToInt64(tbSuche.Text));   // numerische Prüfung
                        }
                        else if (fgSuchenNumerisch)
                        {
                            // The cell text has its commas turned into dots and is read with the
                            // invariant culture, while the term is converted with the current
                            // culture; e.g. a cell showing "2,5" reads as 2.5.
                            fgMatch = (cbRegexVerwenden.Checked && r.IsMatch(drc.FormattedValue.ToString()))   // regex-Check
                                || (!cbRegexVerwenden.Checked && Convert.ToDecimal(drc.FormattedValue.ToString().Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture) == Convert.ToDecimal(tbSuche.Text));   // numerische Prüfung
                        }
                        else if (fgSuchenDatum)
                        {
                            fgMatch = (cbRegexVerwenden.Checked && r.IsMatch(drc.FormattedValue.ToString()))   // regex-Check
                                || (!cbRegexVerwenden.Checked && Convert.ToDateTime(drc.FormattedValue) == Convert.ToDateTime(tbSuche.Text));   // Datumsprüfung
                        }
                        else if (fgSuchenBool)
                        {
                            fgMatch = (cbRegexVerwenden.Checked && r.IsMatch(drc.FormattedValue.ToString()))   // regex-Check
                                || (!cbRegexVerwenden.Checked && Convert.ToBoolean(drc.FormattedValue) == Convert.ToBoolean(tbSuche.Text));   // bool-Prüfung
                        }
                    }
                    catch (ArgumentException ex)
                    {
                        MeldungsFenster.Zeigen($"Fehler beim Parsen des Suchbegriffs: \r\n{ex.Message}", "cvUDV");
                    }
                    catch
                    {
                    }

                    if (fgMatch)
                    {
                        // Only the cell in the searched column is selected, not the whole row.
                        drc.Selected = true;
                        if (iSchluesselFeld >= 0)
                        {
                            Schluessel = dr.Cells[iSchluesselFeld].Value.ToString().Trim();
                        }

                        // Scrolls only to the first hit; later hits leave the current cell where
                        // it is.
                        if (m_FormHaupt.m_DataGrid.SelectedCells.Count == 1)  //  Scrolling
                        {
                            m_DataGrid.CurrentCell = drc;
                        }
                    }

                    if (Schluessel != "")
                    {
                        // Keys are joined with Trenner; e.g. keys 7 and 9 give "7" + Trenner +
                        // "9".
                        if (sbSchluessel.Length > 0)
                        {
                            sbSchluessel.Append(m_FormHaupt.Trenner);
                        }
                        sbSchluessel.Append(Schluessel);
                    }
                }

                AusSchluesselListe = sbSchluessel.ToString();
            }

            // With no selection, the inputs unlock and the close is cancelled so the user can
            // change the term.
            if (m_FormHaupt.m_DataGrid.SelectedCells.Count == 0)   //  kein Treffer
            {
                bnOk.Enabled = true;
                tbSuche.Enabled = true;
                toolStripProgressBar1.Visible = false;
                SYVELIO.MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "nichts gefunden!"));
                e.Cancel = true;                //  nicht beenden
                return;
            }

            AusTreffer = m_FormHaupt.m_DataGrid.SelectedCells.Count;
            if (m_FormHaupt.m_TabellenInfo.SchluesselFeld_Typ == "Guid")
            {
                // For Guid keys, the list is passed to SQLGuidListe with commas as the separator,
                // and the commas are turned back into Trenner afterwards.
                AusSchluesselListe = SYVELIO.Allgemein.SQLGuidListe(AusSchluesselListe.Replace(m_FormHaupt.Trenner, ",")).Replace(",", m_FormHaupt.Trenner);
            }
        }

        private void FormSuchen_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview lets the form see Escape from any control; the flag only has an effect
            // while the row loop polls it.
            if (e.KeyCode == Keys.Escape)
                m_fgAbbruch = true;
        }
    }
}
