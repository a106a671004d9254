/*
 * Adds helper controls to the grid while a cell is edited, and writes the values picked in them
 * back into the cell. When editing starts, the handler removes the controls added for the previous
 * cell and finds the column's FeldInfo through its header alias. It then adds one editor to the
 * grid's editing panel, chosen by the field's control kind, its SQL settings or its type: a
 * button, a single-choice, multi-choice or reference combo box, a date or time editor, or a
 * hyperlink editor. The name of each control it adds goes into m_SteuerEleDynFeld, so that
 * dataGridView1_SteuerEleDynEntfernen can remove it before the next edit. Leave handlers and
 * button click handlers write the result into dataGridView1.CurrentCell, and some of them also
 * write it into m_ZellenWertNachEdit. When a field names its own data source, queries switch to it
 * and switch back to the table's data source afterwards, also when a query fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ClosedXML.Excel;
using SYVELIO;
using log4net;


namespace syneVo
{
    public partial class FormHaupt : System.Windows.Forms.Form
    {
        /// <summary>
        /// Runs when the grid shows its editing control for a cell. The else-if chain picks at most
        /// one kind of extra control, and the first match wins. The order is: multiline text (only
        /// when no SQL is set), colour, file picker, existing values, suggestions, multi-choice,
        /// own input mask, choice SQL, reference SQL, TimeSpan, DateTime, Uri. So a DateTime field
        /// that has Auswahl_SQL gets a combo box, not a date editor. If nothing matches, the grid's
        /// own editor stays as it is.
        /// </summary>
        void dataGridView1_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Controls from the previous edit are removed first. Without this, buttons and combo
            // boxes from earlier cells would pile up in the shared editing panel.
            dataGridView1_SteuerEleDynEntfernen();
            SetzeSchluesselWert();
            String feldName = "";
            string updateStr = string.Empty;
            DataGridViewCell cell = dataGridView1.CurrentCell;
            string feldAlias = dataGridView1.Columns[cell.ColumnIndex].HeaderText;
            // The header text is the alias, so it is mapped back to the field name. If that name
            // has no entry in m_MapFeldInfo, the method returns and no extra control is added.
            FeldNameAusAlias(feldAlias, ref feldName);
            if (!m_MapFeldInfo.ContainsKey(feldName))
            {
                return;
            }
            FeldInfo feldInfo = (FeldInfo)m_MapFeldInfo[feldName];

            // All three SQL settings must be null or empty here. A multiline field that has a
            // choice or reference SQL skips this branch and reaches one of the SQL combo branches
            // further down.
            if (string.IsNullOrEmpty(feldInfo.Auswahl_SQL) && string.IsNullOrEmpty(feldInfo.Referenz_SQL) && string.IsNullOrEmpty(feldInfo.HierSQL) && feldInfo.Steuerelement == "Eingabefeld_mehrzeilig")
            {
                // Wenn irgendeine SQL-Abfrage für die Zelle definiert ist, ist ein TexEditor nicht möglich
                ToolTip toolTip = new ToolTip();

                System.Windows.Forms.Button btnFormat = new System.Windows.Forms.Button();
                btnFormat.Dock = System.Windows.Forms.DockStyle.Right;
                btnFormat.Name = "btnTextEditor";
                // A width equal to the cell's height gives a square button, docked at the right
                // edge of the editing panel next to the text editor.
                btnFormat.Width = cell.Size.Height;
                // The name is recorded in m_SteuerEleDynFeld only when the control is really
                // added. This keeps the removal list in step with what the panel holds, and the
                // same name is never added twice.
                if (!dataGridView1.EditingPanel.Controls.ContainsKey(btnFormat.Name))
                {
                    dataGridView1.EditingPanel.Controls.Add(btnFormat);
                    m_SteuerEleDynFeld.Add(btnFormat.Name);
                }
                btnFormat.ImageList = this.imageListTextEditor;
                btnFormat.ImageIndex = 0;
                btnFormat.Click += new EventHandler(btnTextEditor_Click);
                // Bringing the button to the front puts it above the grid's editing control in the
                // panel's z-order, so it is visible and can be clicked.
                btnFormat.BringToFront();

                // Show Texts
                toolTip.IsBalloon = true;
                // This tooltip text goes through m_Dol.Ueb, while the other tooltips in this
                // method use fixed texts.
                toolTip.SetToolTip(btnFormat, m_Dol.Ueb("Texteditor öffnen"));
            }
            else if (feldInfo.Steuerelement == "Eingabefeld_Farbe")
            {
                // Farbpaletten-Auswahl

                System.Windows.Forms.Button btnEditor = new System.Windows.Forms.Button();
                btnEditor.Dock = System.Windows.Forms.DockStyle.Right;
                btnEditor.Name = "btnFarbEditor";
                // The same square button layout as the text editor button, but its click opens
                // btnFarbEditor_Click.
                btnEditor.Width = cell.Size.Height;
                if (!dataGridView1.EditingPanel.Controls.ContainsKey(btnEditor.Name))
                {
                    dataGridView1.EditingPanel.Controls.Add(btnEditor);
                    m_SteuerEleDynFeld.Add(btnEditor.Name);
                }
                btnEditor.ImageList = this.imageListTextEditor;
                btnEditor.ImageIndex = 0;
                btnEditor.Click += new EventHandler(btnFarbEditor_Click);
                btnEditor.BringToFront();

                // Show Texts
                ToolTip toolTip = new ToolTip();
                toolTip.IsBalloon = true;
                toolTip.SetToolTip(btnEditor, "Farbeditor öffnen");
            }
            else if (feldInfo.Steuerelement == "Eingabefeld_Dateipicker")
            {
                // Datei-Auswahl

                System.Windows.Forms.Button btnEditor = new System.Windows.Forms.Button();
                btnEditor.Dock = System.Windows.Forms.DockStyle.Right;
                btnEditor.Name = "btnFilepicker";
                // The click handler btnDateipicker_Click stores the file's bytes in the cell, not
                // its path.
                btnEditor.Width = cell.Size.Height;
                if (!dataGridView1.EditingPanel.Controls.ContainsKey(btnEditor.Name))
                {
                    dataGridView1.EditingPanel.Controls.Add(btnEditor);
                    m_SteuerEleDynFeld.Add(btnEditor.Name);
                }
                btnEditor.ImageList = this.imageListTextEditor;
                btnEditor.ImageIndex = 0;
                btnEditor.Click += new EventHandler(btnDateipicker_Click);
                btnEditor.BringToFront();

                // Show Texts
                ToolTip toolTip = new ToolTip();
                toolTip.IsBalloon = true;
                toolTip.SetToolTip(btnEditor, "Datei auswählen");
            }
            else if (feldInfo.Steuerelement == "Eingabefeld_Auswahl")
            {
                // Eingabefeld_Auswahl (alle schon vorhandenen Werte im Eingabefeld)

                System.Windows.Forms.Button btnWerteAuswahl = new System.Windows.Forms.Button();
                btnWerteAuswahl.Dock = System.Windows.Forms.DockStyle.Right;
                btnWerteAuswahl.Name = "btnEingabefeldAuswahl";
                // This button uses image 1 of imageListTextEditor, where the editor buttons above
                // use image 0.
                btnWerteAuswahl.Width = cell.Size.Height;
                if (!dataGridView1.EditingPanel.Controls.ContainsKey(btnWerteAuswahl.Name))
                {
                    dataGridView1.EditingPanel.Controls.Add(btnWerteAuswahl);
                    m_SteuerEleDynFeld.Add(btnWerteAuswahl.Name);
                }
                btnWerteAuswahl.ImageList = this.imageListTextEditor;
                // Image 1 is shared with the suggestions button below.
                btnWerteAuswahl.ImageIndex = 1;
                btnWerteAuswahl.Click += new EventHandler(btnEingabefeldAuswahl_Click);
                btnWerteAuswahl.BringToFront();

                // Show Texts
                ToolTip toolTip = new ToolTip();
                toolTip.IsBalloon = true;
                toolTip.SetToolTip(btnWerteAuswahl, "vorhandene Werte aus Datenbank wählen");
            }
            else if (feldInfo.Steuerelement == "Eingabefeld_Vorschläge")
            {
                // Eingabefeld_Vorschläge (Liste definierter Werte im Eingabefeld)

                System.Windows.Forms.Button btnWerteAuswahl = new System.Windows.Forms.Button();
                btnWerteAuswahl.Dock = System.Windows.Forms.DockStyle.Right;
                btnWerteAuswahl.Name = "btnEingabefeldVorschläge";
                // The suggestions button works like the existing-values button, but its click runs
                // the field's own Auswahl_SQL instead of grouping the table's rows.
                btnWerteAuswahl.Width = cell.Size.Height;
                if (!dataGridView1.EditingPanel.Controls.ContainsKey(btnWerteAuswahl.Name))
                {
                    dataGridView1.EditingPanel.Controls.Add(btnWerteAuswahl);
                    m_SteuerEleDynFeld.Add(btnWerteAuswahl.Name);
                }
                btnWerteAuswahl.ImageList = this.imageListTextEditor;
                btnWerteAuswahl.ImageIndex = 1;
                btnWerteAuswahl.Click += new EventHandler(btnEingabefeldVorschläge_Click);
                btnWerteAuswahl.BringToFront();

                // Show Texts
                ToolTip toolTip = new ToolTip();
                toolTip.IsBalloon = true;
                toolTip.SetToolTip(btnWerteAuswahl, "Eingabevorschläge");
            }
            else if (feldInfo.Steuerelement == "Eingabefeld_Mehrfachauswahl")
            {
                // Eingabefeld_Mehrfachauswahl (CheckedComboBoxEdit)
                DevExpress.XtraEditors.CheckedComboBoxEdit cbMehrfachauswahl = new DevExpress.XtraEditors.CheckedComboBoxEdit();
                // The multi-choice combo box fills the whole editing panel. Its items are the
                // query results plus any stored parts the query did not return, and each stored
                // part is checked.
                cbMehrfachauswahl.Name = "cbMehrfachauswahl";
                cbMehrfachauswahl.Dock = System.Windows.Forms.DockStyle.Fill;
                cbMehrfachauswahl.BackColor = System.Drawing.Color.White;
                // The separator ';' matches the split of the stored value below, so the text the
                // box writes back can be split the same way the next time.
                cbMehrfachauswahl.Properties.SeparatorChar = ';';
                cbMehrfachauswahl.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
                cbMehrfachauswahl.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
                cbMehrfachauswahl.Properties.LookAndFeel.UseWindowsXPTheme = true;
                cbMehrfachauswahl.Properties.DropDownRows = 30;
                cbMehrfachauswahl.Leave += new EventHandler(ComboMehrfachAuswahl_Leave);
                if (!dataGridView1.EditingPanel.Controls.ContainsKey(cbMehrfachauswahl.Name))
                {
                    dataGridView1.EditingPanel.Controls.Add(cbMehrfachauswahl);
                    m_SteuerEleDynFeld.Add(cbMehrfachauswahl.Name);
                }

                // The stored text is split on ';', trimmed and de-duplicated in auswahlMap. For
                // example "A; B;A" gives the keys "A" and "B". An empty cell gives the key "",
                // which the blank check below skips.
                string gespeicherteAuswahl = cell.FormattedValue.ToString();
                string[] gespeicherteTeile = System.Text.RegularExpressions.Regex.Split(gespeicherteAuswahl, ";");
                Dictionary<string, bool> auswahlMap = new Dictionary<string, bool>();
                foreach (string gespeicherterTeil in gespeicherteTeile)
                {
                    string trimmedTeil = gespeicherterTeil.Trim();
                    if (!auswahlMap.ContainsKey(trimmedTeil))
                    {
                        auswahlMap[trimmedTeil] = false;
                    }
                }

                // datenQuelleMap drops duplicate query results, while itemList keeps them in query
                // order.
                Dictionary<string, bool> datenQuelleMap = new Dictionary<string, bool>();
                string item;
                string defaultDatenQuelle;
                List<String> itemList;

                // SELECT-Statement kann('WHERE Mutter = ^MutterIdKlausel') oder('WHERE ID = ^IdKlausel') enthalten, die jeweils durch WHERE 1 = 1 ersetzt werden müssen
                item = AuswahlSqlErsetzeId(feldInfo.Auswahl_SQL, feldInfo.IdKlausel, feldInfo.Auswahl_MutterIdKlausel);

                // The table's data source is remembered before any switch, so the connection can
                // be restored after the query on the field's alternative source.
                defaultDatenQuelle = m_TabellenInfo.DatenQuelle;
                if (!string.IsNullOrWhiteSpace(feldInfo.AbweichendeDatenquelle))
                {
                    DatenQuelleVerbinden(feldInfo.AbweichendeDatenquelle);
                }
                // Placeholders are replaced after the Id clauses are rewritten and after the
                // connection is switched, just before the query runs.
                item = PlatzhalterErsetzen(item);
                // If the query fails, the method restores the data source and returns. The checked
                // combo box is already in the panel but has no items.
                if (!m_DB.SQLAbfrage(item))
                {
                    if (!string.IsNullOrWhiteSpace(feldInfo.AbweichendeDatenquelle)) DatenQuelleVerbinden(defaultDatenQuelle);
                    return;
                }
                itemList = new List<string>();
                while (m_DB.Reader.Read())
                {
                    // The choice query must return a column named "Wert". Its values are trimmed
                    // before they are compared with the stored parts.
                    item = m_DB.Reader["Wert"].ToString().Trim();
                    if (!datenQuelleMap.ContainsKey(item))
                    {
                        datenQuelleMap[item] = true;
                        itemList.Add(item);
                    }
                }
                m_DB.Reader.Close();

                if (!string.IsNullOrWhiteSpace(feldInfo.AbweichendeDatenquelle))
                {
                    DatenQuelleVerbinden(defaultDatenQuelle);
                }

                // Stored parts that the query did not return are added at the end, so they stay
                // visible and checked. For example, query results A, B and stored "B;X" give the
                // items A, B, X, with B and X checked.
                foreach (KeyValuePair<string, bool> datenQuellePair in auswahlMap)
                {
                    if (!datenQuelleMap.ContainsKey(datenQuellePair.Key))
                    {
                        itemList.Add(datenQuellePair.Key);
                    }
                }

                foreach (string teil in itemList)
                {
                    // Blank entries, such as the "" key from an empty cell, are never shown as
                    // items.
                    if (teil.Trim() == "")
                    {
                        continue;
                    }

                    // An item is checked exactly when its text is one of the trimmed stored parts.
                    if (!auswahlMap.ContainsKey(teil))
                    {
                        cbMehrfachauswahl.Properties.Items.Add(teil, System.Windows.Forms.CheckState.Unchecked, true);
                    }
                    else
                    {
                        cbMehrfachauswahl.Properties.Items.Add(teil, System.Windows.Forms.CheckState.Checked, true);
                    }
                }

                // The box's text is set to the raw stored string, untrimmed, after the items are
                // added.
                cbMehrfachauswahl.Text = gespeicherteAuswahl;
                cbMehrfachauswahl.BringToFront();
                cbMehrfachauswahl.Refresh();
            }
            else if (feldInfo.HierName != "")
            {
                // Eingabe über eigenen Editor

                TextBox tbHierFeld = new TextBox();
                // The text box shows the formatted cell value. The later ReadOnly = true wins, so
                // the value can only change through the button's input mask.
                tbHierFeld.Text = cell.FormattedValue.ToString();
                tbHierFeld.BackColor = System.Drawing.Color.White;
                tbHierFeld.ReadOnly = false;
                tbHierFeld.Dock = System.Windows.Forms.DockStyle.Fill;
                tbHierFeld.Name = "tbHierFeld";
                tbHierFeld.ReadOnly = true;
                if (!dataGridView1.EditingPanel.Controls.ContainsKey(tbHierFeld.Name))
                {
                    dataGridView1.EditingPanel.Controls.Add(tbHierFeld);
                    m_SteuerEleDynFeld.Add(tbHierFeld.Name);
                }
                tbHierFeld.BringToFront();

                // This button opens the field's own input mask through btnHierFeld_Click. The
                // tooltip names the mask from HierName.
                System.Windows.Forms.Button btnHierFeld = new System.Windows.Forms.Button();
                btnHierFeld.Dock = System.Windows.Forms.DockStyle.Right;
                btnHierFeld.Name = "btnHierFeld";
                btnHierFeld.Width = cell.Size.Height;
                if (!dataGridView1.EditingPanel.Controls.ContainsKey(btnHierFeld.Name))
                {
                    dataGridView1.EditingPanel.Controls.Add(btnHierFeld);
                    m_SteuerEleDynFeld.Add(btnHierFeld.Name);
                }
                btnHierFeld.Image = Properties.Resources.FeldHier;
                btnHierFeld.BackColor = System.Drawing.Color.White;
                btnHierFeld.Click += new EventHandler(btnHierFeld_Click);
                btnHierFeld.BringToFront();

                // tooltip-Anzeige für Editor
                ToolTip toolTip = new ToolTip();
                toolTip.IsBalloon = true;
                toolTip.SetToolTip(btnHierFeld, "Eingabemaske: " + feldInfo.HierName);
            }
            else if (feldInfo.Auswahl_SQL != "")
            {
                // ComboBox

                DevExpress.XtraEditors.ComboBoxEdit cbAuswahl = new DevExpress.XtraEditors.ComboBoxEdit();
                cbAuswahl.Name = "cbAuswahl";
                cbAuswahl.Dock = System.Windows.Forms.DockStyle.Fill;
                cbAuswahl.BackColor = System.Drawing.Color.White;
                cbAuswahl.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
                cbAuswahl.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
                cbAuswahl.Properties.LookAndFeel.UseWindowsXPTheme = true;
                cbAuswahl.Properties.DropDownRows = 30;

                cbAuswahl.Leave += new EventHandler(ComboAuswahl_Leave);
                if (!dataGridView1.EditingPanel.Controls.ContainsKey(cbAuswahl.Name))
                {
                    dataGridView1.EditingPanel.Controls.Add(cbAuswahl);
                    m_SteuerEleDynFeld.Add(cbAuswahl.Name);
                }
                // itemVorhanden is the cell's current display text. It is compared with each
                // trimmed query value.
                string itemVorhanden = cell.FormattedValue.ToString();

                List<string> itemList = new List<string>();
                // evt. bisherige Datenquelle merken...
                String DatenQuelle = m_TabellenInfo.DatenQuelle;
                if (!String.IsNullOrWhiteSpace(feldInfo.AbweichendeDatenquelle))
                {
                    DatenQuelleVerbinden(feldInfo.AbweichendeDatenquelle);
                }
                // SELECT-Statement kann('WHERE Mutter = ^MutterIdKlausel') oder('WHERE ID = ^IdKlausel') enthalten, die jeweils durch WHERE 1 = 1 ersetzt werden müssen
                updateStr = AuswahlSqlErsetzeId(feldInfo.Auswahl_SQL, feldInfo.IdKlausel, feldInfo.Auswahl_MutterIdKlausel);

                updateStr = PlatzhalterErsetzen(updateStr);
                if (!m_DB.SQLAbfrage(updateStr))
                {
                    if (!string.IsNullOrWhiteSpace(feldInfo.AbweichendeDatenquelle)) DatenQuelleVerbinden(DatenQuelle);
                    return;
                }
                bool fgFound = false;
                while (m_DB.Reader.Read())
                {
                    string item = m_DB.Reader["Wert"].ToString().Trim();
                    // For DateTime fields only the first 10 characters of a value are kept, which
                    // drops a time part so that it can match the date-only display text.
                    if (feldInfo.FeldTyp == "DateTime" && item.Length > 10)
                    {
                        item = item.Substring(0, 10);
                    }
                    itemList.Add(item);
                    if (item == itemVorhanden)
                    {
                        fgFound = true;
                    }
                }
                m_DB.Reader.Close();
                // ... und hier Datenquelle wieder zurück holen
                if (!string.IsNullOrWhiteSpace(feldInfo.AbweichendeDatenquelle))
                {
                    DatenQuelleVerbinden(DatenQuelle);
                }
                // If the current value is not among the query results, it is put first in the list
                // so that it can still be picked. Duplicate query results are kept here.
                if (!fgFound)
                {
                    itemList.Insert(0, itemVorhanden);
                }

                // Items are added in an update block. The finally clause ends the block even if
                // adding or selecting throws.
                cbAuswahl.Properties.Items.BeginUpdate();
                try
                {
                    cbAuswahl.Properties.Items.AddRange(itemList);
                    // IndexOf gives the position of the current value. If it returns -1, the first
                    // item is selected.
                    cbAuswahl.SelectedIndex = cbAuswahl.Properties.Items.IndexOf(itemVorhanden) == -1 ? 0 : cbAuswahl.Properties.Items.IndexOf(itemVorhanden);
                }
                finally
                {
                    cbAuswahl.Properties.Items.EndUpdate();
                }
                // Setting Text afterwards makes the box show the current value even when the
                // selection fell back to index 0.
                cbAuswahl.Text = itemVorhanden;
                cbAuswahl.BringToFront();
                cbAuswahl.Refresh();
            }
            else if (feldInfo.Referenz_SQL != "")
            {
                // m_MapReferenzen maps the display text to its key for the reference combo box
                // only. It is cleared on each build so that ComboReferenz_Leave sees only this
                // query's pairs.
                m_MapReferenzen.Clear();

                // Referenz-Auswahl
                DevExpress.XtraEditors.ComboBoxEdit cbReferenz = new DevExpress.XtraEditors.ComboBoxEdit();
                cbReferenz.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
                cbReferenz.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
                cbReferenz.Properties.LookAndFeel.UseWindowsXPTheme = true;
                cbReferenz.Properties.DropDownRows = 30;
                cbReferenz.Name = "cbReferenz";
                cbReferenz.Dock = System.Windows.Forms.DockStyle.Fill;
                cbReferenz.BackColor = System.Drawing.Color.White;
                cbReferenz.Leave += new EventHandler(ComboReferenz_Leave);
                if (!dataGridView1.EditingPanel.Controls.ContainsKey(cbReferenz.Name))
                {
                    dataGridView1.EditingPanel.Controls.Add(cbReferenz);
                    m_SteuerEleDynFeld.Add(cbReferenz.Name);
                }
                // SELECT-Statement kann('WHERE Mutter = ^MutterIdKlausel') oder('WHERE ID = ^IdKlausel') enthalten, die jeweils durch WHERE 1 = 1 ersetzt werden müssen
                updateStr = AuswahlSqlErsetzeId(feldInfo.Referenz_SQL, feldInfo.IdKlausel, feldInfo.Referenz_MutterIdKlausel);

                // evt. bisherige Datenquelle merken...
                String DatenQuelle = m_TabellenInfo.DatenQuelle;
                if (!String.IsNullOrWhiteSpace(feldInfo.AbweichendeDatenquelle))
                {
                    DatenQuelleVerbinden(feldInfo.AbweichendeDatenquelle);
                }
                updateStr = PlatzhalterErsetzen(updateStr);
                if (!m_DB.SQLAbfrage(updateStr))
                {
                    if (!string.IsNullOrWhiteSpace(feldInfo.AbweichendeDatenquelle)) DatenQuelleVerbinden(DatenQuelle);
                    return;
                }
                // The current display text is read after the query succeeded and is compared with
                // each "Wert" from the result.
                string itemVorhanden = cell.FormattedValue.ToString();
                var itemCollection = cbReferenz.Properties.Items;
                itemCollection.BeginUpdate();
                try
                {
                    while (m_DB.Reader.Read())
                    {
                        // The reference query must return the columns "Schluessel" and "Wert". If
                        // a display text appears twice, the later key overwrites the earlier one
                        // in the map, and the text is listed twice.
                        string keyValue = m_DB.Reader["Schluessel"].ToString().Trim();
                        string item = m_DB.Reader["Wert"].ToString().Trim();
                        itemCollection.Add(item);
                        if (item == itemVorhanden)
                        {
                            // IndexOf finds the first occurrence of the text, so a duplicate
                            // display text selects its first entry.
                            cbReferenz.SelectedIndex = itemCollection.IndexOf(item);
                        }
                        m_MapReferenzen[item] = keyValue;
                    }
                }
                finally
                {
                    itemCollection.EndUpdate();
                    // The reader is closed in the same finally clause, so it is released even when
                    // filling the list fails.
                    m_DB.Reader.Close();
                }
                // ... und hier Datenquelle wieder zurück holen
                if (!string.IsNullOrWhiteSpace(feldInfo.AbweichendeDatenquelle))
                {
                    DatenQuelleVerbinden(DatenQuelle);
                }
                // If the current text is not among the query results, the box still shows it. It
                // is then missing from m_MapReferenzen, and leaving the box writes nothing.
                cbReferenz.Text = itemVorhanden;
                cbReferenz.BringToFront();
                cbReferenz.Refresh();
            }

            // Interne C#-Standards werden hier umgesetzt (DateTime bzw. TimeOfDay)

            else if (feldInfo.FeldTyp == "TimeSpan")
            {
                // TimeSpan fields get a time editor that accepts an empty input, and its value is
                // written back in timeEdit_Leave.
                DevExpress.XtraEditors.TimeEdit timeEdit = new DevExpress.XtraEditors.TimeEdit();
                timeEdit.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
                timeEdit.Properties.LookAndFeel.UseWindowsXPTheme = true;
                timeEdit.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
                timeEdit.Dock = System.Windows.Forms.DockStyle.Fill;
                timeEdit.Name = "timeEdit";
                timeEdit.Leave += new System.EventHandler(timeEdit_Leave);
                // An empty formatted value is skipped because Convert.ToDateTime cannot parse an
                // empty string. In that case the editor starts without a time.
                if (cell.FormattedValue.ToString() != "")
                {
                    timeEdit.Time = Convert.ToDateTime(cell.FormattedValue);
                }
                if (!dataGridView1.EditingPanel.Controls.ContainsKey(timeEdit.Name))
                {
                    dataGridView1.EditingPanel.Controls.Add(timeEdit);
                    m_SteuerEleDynFeld.Add(timeEdit.Name);
                }

                // Info-Tooltip für Zeitauswahl
                ToolTip toolTip = new ToolTip();
                toolTip.IsBalloon = true;
                toolTip.SetToolTip(timeEdit, "Uhrzeit wählen");

                timeEdit.BringToFront();
                timeEdit.Refresh();
            }
            else if (feldInfo.FeldTyp == "DateTime")
            {
                // DateTime-Auswahl
                DevExpress.XtraEditors.DateEdit dtpDatum = new DevExpress.XtraEditors.DateEdit();
                // DateTime fields get a date editor that shows today, week numbers and holidays,
                // and its value is written back in dtpDatum_Leave.
                dtpDatum.Properties.ShowToday = true;
                dtpDatum.Properties.ShowWeekNumbers = true;
                dtpDatum.Properties.HighlightHolidays = true;
                dtpDatum.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
                dtpDatum.Properties.LookAndFeel.UseWindowsXPTheme = true;
                dtpDatum.Dock = System.Windows.Forms.DockStyle.Fill;
                dtpDatum.Name = "dtpDatum";
                dtpDatum.Leave += new System.EventHandler(dtpDatum_Leave);
                // As with the time editor, an empty cell leaves the date unset instead of trying
                // to convert "".
                if (cell.FormattedValue.ToString() != "")
                {
                    dtpDatum.DateTime = Convert.ToDateTime(cell.FormattedValue);
                }
                if (!dataGridView1.EditingPanel.Controls.ContainsKey(dtpDatum.Name))
                {
                    dataGridView1.EditingPanel.Controls.Add(dtpDatum);
                    m_SteuerEleDynFeld.Add(dtpDatum.Name);
                }

                // Info-Tooltip für Datepicker
                ToolTip toolTip = new ToolTip();
                toolTip.IsBalloon = true;
                toolTip.SetToolTip(dtpDatum, "Datum wählen");

                dtpDatum.BringToFront();
                dtpDatum.Refresh();
            }
            else if (feldInfo.FeldTyp == "Uri")
            {
                // Uri fields get a hyperlink editor filled from the raw cell value, not the
                // formatted one. HyperlinkEdit_Leave writes it back.
                DevExpress.XtraEditors.HyperLinkEdit urlPicker = new DevExpress.XtraEditors.HyperLinkEdit();
                urlPicker.Name = "URLPicker";
                urlPicker.EditValue = cell.Value.ToString();
                urlPicker.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
                urlPicker.Properties.SingleClick = false;
                urlPicker.Properties.StartLinkOnClickingEmptySpace = false;
                urlPicker.Dock = DockStyle.Fill;
                urlPicker.Leave += HyperlinkEdit_Leave;
                if (!dataGridView1.EditingPanel.Controls.ContainsKey(urlPicker.Name))
                {
                    dataGridView1.EditingPanel.Controls.Add(urlPicker);
                    m_SteuerEleDynFeld.Add(urlPicker.Name);
                }

                urlPicker.BringToFront();
            }
        }

        /// <summary>
        /// Text that is not empty writes the editor's EditValue to the cell and its text to
        /// m_ZellenWertNachEdit. Empty text stores DBNull and an empty string. Unlike the combo
        /// handlers, this one leaves m_fgAuswahlComboEdit unchanged.
        /// </summary>
        private void HyperlinkEdit_Leave(object sender, EventArgs e)
        {
            DevExpress.XtraEditors.HyperLinkEdit urlPicker = (DevExpress.XtraEditors.HyperLinkEdit)sender;
            if (!string.IsNullOrEmpty(urlPicker.Text))
            {
                dataGridView1.CurrentCell.Value = urlPicker.EditValue;
                m_ZellenWertNachEdit = urlPicker.Text;
            }
            else
            {
                dataGridView1.CurrentCell.Value = DBNull.Value;
                m_ZellenWertNachEdit = string.Empty;
            }
        }
        /// <summary>
        /// The chosen text is written to the cell, and an empty text becomes DBNull.
        /// m_ZellenWertNachEdit always receives the text, even when it is empty, and
        /// m_fgAuswahlComboEdit is set.
        /// </summary>
        private void ComboAuswahl_Leave(object sender, EventArgs e)
        {
            DevExpress.XtraEditors.ComboBoxEdit cbAuswahl = sender as DevExpress.XtraEditors.ComboBoxEdit;
            DataGridViewCell cell = dataGridView1.CurrentCell;
            cell.Value = (!string.IsNullOrEmpty(cbAuswahl.Text)) ? cbAuswahl.Text : (object)DBNull.Value;
            m_ZellenWertNachEdit = cbAuswahl.Text;
            m_fgAuswahlComboEdit = true;
        }

        /// <summary>
        /// The checked items' text is trimmed and stored as a string, never as DBNull. A text that
        /// is only "," is stored as "", and m_fgAuswahlComboEdit is set.
        /// </summary>
        private void ComboMehrfachAuswahl_Leave(object sender, EventArgs e)
        {
            DevExpress.XtraEditors.CheckedComboBoxEdit cbAuswahl = sender as DevExpress.XtraEditors.CheckedComboBoxEdit;
            string neuerWert = cbAuswahl.Text.Trim();
            if (neuerWert == ",")
            {
                neuerWert = "";
            }
            dataGridView1.CurrentCell.Value = neuerWert;
            m_ZellenWertNachEdit = neuerWert;
            m_fgAuswahlComboEdit = true;
        }

        /// <summary>
        /// The cell receives the key looked up in m_MapReferenzen, not the display text, and an
        /// empty key becomes DBNull. A text that is not in the map leaves the cell,
        /// m_ZellenWertNachEdit and m_fgAuswahlComboEdit unchanged.
        /// </summary>
        private void ComboReferenz_Leave(object sender, EventArgs e)
        {
            DevExpress.XtraEditors.ComboBoxEdit cbReferenz = sender as DevExpress.XtraEditors.ComboBoxEdit;
            if (m_MapReferenzen.ContainsKey(cbReferenz.Text))
            {
                dataGridView1.CurrentCell.Value = string.IsNullOrEmpty(m_MapReferenzen[cbReferenz.Text]) ? (object)DBNull.Value : m_MapReferenzen[cbReferenz.Text];
                m_ZellenWertNachEdit = cbReferenz.Text;
            }
        }

        /// <summary>
        /// The dialog allows one file that must exist. Only on OK is its whole content read into a
        /// byte array and stored as the cell value. RefreshEdit then updates the editing control.
        /// </summary>
        void btnDateipicker_Click(object sender, EventArgs e)
        {
            DataGridViewCell cell = dataGridView1.CurrentCell;
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Multiselect = false;
                ofd.RestoreDirectory = true;
                ofd.CheckFileExists = true;
                ofd.CheckPathExists = true;
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    cell.Value = File.ReadAllBytes(ofd.FileName);
                    dataGridView1.RefreshEdit();
                }
            }
        }

        /// <summary>
        /// The text editor can edit only when m_ModusAktuell is Modus.Schreiben. Its title is the
        /// column header, and it starts with cell.Value as text. The cell changes only when the
        /// dialog returns OK.
        /// </summary>
        void btnTextEditor_Click(object sender, EventArgs e)
        {
            FormTextEditor editor = new FormTextEditor();
            editor.m_FormHaupt = this;
            editor.IstEditierbar = m_ModusAktuell == Modus.Schreiben;
            DataGridViewCell cell = dataGridView1.CurrentCell;
            editor.TextInhalt = cell.Value.ToString();
            editor.Text = dataGridView1.Columns[cell.ColumnIndex].HeaderText;
            if (editor.ShowDialog() == DialogResult.OK)
            {
                cell.Value = editor.TextInhalt;
                dataGridView1.RefreshEdit();
            }
        }

        /// <summary>
        /// Lists every distinct value of the current column with its row count and writes the
        /// picked value into the cell. It returns at once when no cell is current.
        /// </summary>
        void btnEingabefeldAuswahl_Click(object sender, EventArgs e)
        {
            if (dataGridView1.CurrentCell == null)
            {
                return;
            }
            DataGridViewCell cell = dataGridView1.CurrentCell;
            DataGridViewColumn col = dataGridView1.Columns[cell.ColumnIndex];
            string feldname = "";
            string feldAlias = col.HeaderText;
            FeldNameAusAlias(feldAlias, ref feldname);
            SortedList wertList = new SortedList();

            // The wait cursor object lives in a using block, so it is disposed when the query
            // ends, also on the early returns.
            using (WarteMausZeiger mausZeiger = new WarteMausZeiger(this))
            {
                try
                {
                    // Abfrage der Einträge
                    string sqlStr = String.Format("SELECT {0} as Wert, count(*) as Anzahl FROM ( {1} ) {2} GROUP BY {0} ORDER BY {0}", feldname, m_TabellenInfo.SQL, m_SubSQLAlias);
                    // Both Id placeholders are replaced with nothing here rather than rewritten,
                    // so the subquery is not narrowed by them.
                    sqlStr = sqlStr.Replace("^MutterIdKlausel", "").Replace("^IdKlausel", "");

                    sqlStr = PlatzhalterErsetzen(sqlStr);
                    if (!m_DB.SQLAbfrage(sqlStr))
                    {
                        return;
                    }
                    var rdr = m_DB.Reader;
                    while (rdr.Read())
                    {
                        string wert = rdr["Wert"].ToString().Trim();
                        // The value's runtime type decides the cleanup. For a Double, commas
                        // become dots ("3,5" becomes "3.5"). For a DateTime longer than 10
                        // characters, only the first 10 are kept.
                        string wertTyp = rdr["Wert"].GetType().ToString();
                        if (wertTyp == "System.Double")
                        {
                            wert = wert.Replace(",", ".");
                        }
                        else if (wertTyp == "System.DateTime" && wert.Length > 10)
                        {
                            wert = wert.Substring(0, 10);
                        }
                        int wertAnzahl = Convert.ToInt32(rdr["Anzahl"].ToString());
                        // wertList is a SortedList keyed by the value text, so the dialog gets the
                        // values in key order. Two rows whose texts match after cleanup keep only
                        // the later count.
                        wertList[wert] = wertAnzahl;
                    }
                    rdr.Close();
                }
                catch (Exception ex)
                {
                    // A failed query or conversion shows the exception and returns before any
                    // dialog opens.
                    MeldungsFenster.Zeigen(ex);
                    return;
                }
            }

            // The dialog allows one choice. On OK the chosen value is written into the cell as
            // text, and the button is removed from the panel by its name.
            FormWerteAuswahl auswahlDialog = new FormWerteAuswahl(this);
            auswahlDialog.m_WerteListe =  wertList;
            auswahlDialog.Text = String.Format(m_Dol.Ueb("UDV", "Inhalt Feld '{0}'"), feldAlias);
            auswahlDialog.m_MultiSelect = false;
            if (auswahlDialog.ShowDialog() == DialogResult.OK)
            {
                cell.Value = auswahlDialog.m_WerteAus;
                dataGridView1.RefreshEdit();
                dataGridView1.EditingPanel.Controls.RemoveByKey("btnEingabefeldAuswahl");
            }
        }

        /// <summary>
        /// Opens the field's list of suggestions and writes the picked value into the cell. It runs
        /// only for fields whose Steuerelement is "Eingabefeld_Vorschläge".
        /// </summary>
        void btnEingabefeldVorschläge_Click(object sender, EventArgs e)
        {
            if (dataGridView1.CurrentCell == null)
            {
                return;
            }
            DataGridViewCell cell = dataGridView1.CurrentCell;
            DataGridViewColumn col = dataGridView1.Columns[cell.ColumnIndex];
            string feldname = "";
            string feldAlias = col.HeaderText;
            FeldNameAusAlias(feldAlias, ref feldname);

            FeldInfo feldInfo = (FeldInfo)m_MapFeldInfo[feldname];
            if (feldInfo.Steuerelement == "Eingabefeld_Vorschläge")
            {
                SortedList wertList = new SortedList();

                using (WarteMausZeiger mausZeiger = new WarteMausZeiger(this))
                {
                    // The data source is saved before the try block, so that the catch clause can
                    // restore it after an exception.
                    string datenQuelleVorher = m_TabellenInfo.DatenQuelle;
                    try
                    {
                        // Abfrage der Einträge
                        string sqlStr = feldInfo.Auswahl_SQL;

                        // Unlike the combo branches, this query does not pass through
                        // AuswahlSqlErsetzeId. The mother Id is replaced only when the table has a
                        // MutterId set.
                        if (!String.IsNullOrEmpty(m_TabellenInfo.MutterId))
                        {
                            sqlStr = ErsetzeMutterId(sqlStr, m_TabellenInfo.MutterIdWert, m_TabellenInfo.MutterIdFeld_Typ);
                        }
                        //DataSource ggf. noch ändern
                        string DatenQuelle = m_TabellenInfo.DatenQuelle;
                        if (!String.IsNullOrWhiteSpace(feldInfo.AbweichendeDatenquelle))
                        {
                            DatenQuelleVerbinden(feldInfo.AbweichendeDatenquelle);
                        }
                        sqlStr = PlatzhalterErsetzen(sqlStr);
                        if (!m_DB.SQLAbfrage(sqlStr))
                        {
                            if (!String.IsNullOrWhiteSpace(feldInfo.AbweichendeDatenquelle)) DatenQuelleVerbinden(DatenQuelle);
                            return;
                        }
                        var rdr = m_DB.Reader;
                        while (rdr.Read())
                        {
                            // Columns are read by position: column 0 is the shown value, cleaned
                            // like in the existing-values list, and column 1 is the key.
                            string wert = rdr[0].ToString().Trim();
                            string wertTyp = rdr[0].GetType().ToString();
                            if (wertTyp == "System.Double")
                            {
                                wert = wert.Replace(",", ".");
                            }
                            else if (wertTyp == "System.DateTime" && wert.Length > 10)
                            {
                                wert = wert.Substring(0, 10);
                            }
                            string key = rdr[1].ToString();
                            // The list is keyed by column 1, so rows with the same key keep only
                            // the value of the last one.
                            wertList[key] = wert;
                        }
                        rdr.Close();
                        if (!String.IsNullOrWhiteSpace(feldInfo.AbweichendeDatenquelle))
                        {
                            DatenQuelleVerbinden(DatenQuelle);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The alternative data source is switched back before the error is shown,
                        // so later queries use the table's own source.
                        if (!String.IsNullOrWhiteSpace(feldInfo.AbweichendeDatenquelle)) DatenQuelleVerbinden(datenQuelleVorher);
                        MeldungsFenster.Zeigen(ex);
                        return;
                    }
                }

                FormWerteAuswahl auswahlDialog = new FormWerteAuswahl(this);
                auswahlDialog.m_WerteListe = wertList;
                auswahlDialog.Text = String.Format(m_Dol.Ueb("UDV", "Eingabevorschläge für Feld '{0}'"), feldAlias);
                auswahlDialog.m_MultiSelect = false;
                if (auswahlDialog.ShowDialog() == DialogResult.OK)
                {
                    // The dot is turned into the current culture's decimal separator before parsing
                    // with the current culture. For example, "3.5" becomes "3,5", which a
                    // comma-decimal culture reads as 3.5. Text that is no number is kept as is.
                    string wertAus = auswahlDialog.m_WerteAus.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                    decimal wertDezimal;
                    // If the text parses, the cell receives a decimal object. Otherwise it
                    // receives the dialog's untouched text, not the one with the replaced
                    // separator.
                    cell.Value = decimal.TryParse(wertAus, out wertDezimal) ? (object)wertDezimal : auswahlDialog.m_WerteAus;
                    dataGridView1.RefreshEdit();
                    // After a pick, the suggestions button is removed from the panel by its name.
                    dataGridView1.EditingPanel.Controls.RemoveByKey("btnEingabefeldVorschläge");
                }
            }
        }
    }
}
