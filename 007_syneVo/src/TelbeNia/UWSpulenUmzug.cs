/*
 * Moves the spool selected in the main form's grid to a substation or a storage site, or marks it
 * as disposed, through a small dialog that is built in code. Ausfuehren checks the write mode and
 * the selection and reads the spool GUID; FormUmzugAufbauen then builds and shows the modeless
 * dialog and fills the location list through ComboBoxFuellen. The radio handlers refill that list
 * whenever the target kind changes. On OK, status, location and history statements are collected
 * and run in one transaction through the main form's database object, and both buttons close the
 * dialog through FormSchliessen. The spool GUID, the name-to-GUID map and the main form's single
 * reader are shared between these steps, so every query closes the reader before the next one
 * runs.
 */
using syneVo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TelbeNia
{
    /// <summary>
    /// Verlagern der Spulen
    /// </summary>
    public class UWSpulenUmzug
    {
         // Referenz auf das aufrufende Formular
        private FormHaupt m_FormHaupt;

        #region Datenbank-Variable

        /// <summary>GUID der Spule</summary>
        private string m_SpulenId;                                             

        #endregion
        /// <summary>
        /// Dialog controls; each call to FormUmzugAufbauen creates them anew, and FormSchliessen
        /// drops the form reference after closing.
        /// </summary>
        private System.Windows.Forms.Form m_FormUmzug;
        private System.Windows.Forms.GroupBox m_GroupBox;
        private System.Windows.Forms.Button m_btnOK;
        private System.Windows.Forms.Button m_btnAbbrechen;
        private System.Windows.Forms.PictureBox m_Logo;

        private System.Windows.Forms.RadioButton m_rbWerk;
        private System.Windows.Forms.RadioButton m_rbLager;
        private System.Windows.Forms.RadioButton m_rbEntsorgen;

        private System.Windows.Forms.Label m_lblOrt;
        /// <summary>
        /// DevExpress editor whose entries live in Properties.Items; its Text is the selected
        /// location name, which is later used as the key into m_MapSchluessel.
        /// </summary>
        private DevExpress.XtraEditors.ComboBoxEdit m_cbOrt;

        private System.Windows.Forms.CheckBox m_cbBegleitschein;


        /// <summary>
        /// Konstruktor für das Haupt-Formular
        /// </summary>
        public UWSpulenUmzug(syneVo.FormHaupt FormHauptEin)
        {
            // The main form supplies the mode, the grid selection, the database object with its
            // shared reader, and the customer parameters used to store the window position.
            m_FormHaupt = FormHauptEin;
        }


        /// <summary>
        /// Entry point: returns false when the selection or the Id column check fails or the dialog
        /// could not be built, and true once the dialog is shown.
        /// </summary>
        public bool Ausfuehren()
        {
            // Modus prüfen
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                // Outside write mode only a message is shown and the method returns true, unlike
                // the other rejections below, which return false.
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }

            // Überprüfen ob genau 1 Zeile ausgewählt ist
            System.Windows.Forms.DataGridViewSelectedRowCollection sel = m_FormHaupt.m_DataGrid.SelectedRows;
            // Zero or several selected rows are both rejected, so exactly one spool is ever moved.
            if (sel.Count != 1)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie genau eine Spule!");
                return false;
            }

            // SpaltenIndex reports a missing column as -1, which is checked right after this call.
            int spalte_SpulenId = Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Id", true);
            if (spalte_SpulenId == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen("kann Spalte 'Id' nicht finden!");
                return false;
            }
            // The grid cell holds the spool GUID; it is kept as trimmed text and used in every
            // later query, passed through SqlText.
            m_SpulenId = sel[0].Cells[spalte_SpulenId].Value.ToString().Trim();

            // Formular aufbauen
            if (!FormUmzugAufbauen())
            {
                return false;
            }

            return true;
        }


        //
        //---------------------------------------------------------
        // Dialog init 
        //---------------------------------------------------------
        //
        /// <summary>
        /// Dialog für den Umzug aufbauen und anzeigen
        /// </summary>
        /// <returns>true, wenn der Dialog angezeigt wurde</returns>
        private bool FormUmzugAufbauen()
        {
            //
            //======================
            // Formular
            //======================
            //
            try
            {
                m_FormUmzug = new System.Windows.Forms.Form();
                m_FormUmzug.Name = "FormTelbeNiaUmspannwerkSpulenUmzug";
                m_FormUmzug.MaximizeBox     = false;
                m_FormUmzug.MinimizeBox     = false;
                // Minimum, maximum and current size are equal, so the window cannot be resized and
                // the anchors keep the layout as placed here.
                m_FormUmzug.MaximumSize     = new System.Drawing.Size(430, 250);
                m_FormUmzug.MinimumSize     = new System.Drawing.Size(430, 250);
                m_FormUmzug.Size            = new System.Drawing.Size(430, 250);
                m_FormUmzug.SizeGripStyle   = System.Windows.Forms.SizeGripStyle.Hide;
                m_FormUmzug.Text            = "Umzug von Spule: ";
                m_FormUmzug.Icon            = syneVo.Properties.Resources.Home;

                //
                //======================
                // Radio-Button: Umzug nach ...
                //======================
                //
                this.m_GroupBox                         = new System.Windows.Forms.GroupBox();
                this.m_GroupBox.Anchor                  = ((System.Windows.Forms.AnchorStyles)  (  System.Windows.Forms.AnchorStyles.Top
                                                                                               | System.Windows.Forms.AnchorStyles.Bottom
                                                                                               | System.Windows.Forms.AnchorStyles.Left
                                                                                               | System.Windows.Forms.AnchorStyles.Right));
                this.m_GroupBox.Location                = new System.Drawing.Point(12, 12);
                this.m_GroupBox.Size                    = new System.Drawing.Size(308, 165);
                this.m_GroupBox.TabIndex                = 11;
                this.m_GroupBox.Text                    = "Umzug nach";
                this.m_FormUmzug.Controls.Add(this.m_GroupBox);

                this.m_rbWerk                           = new System.Windows.Forms.RadioButton();
                this.m_rbWerk.AutoSize                  = true;
                this.m_rbWerk.Location                  = new System.Drawing.Point(12, 38);
                this.m_rbWerk.Size                      = new System.Drawing.Size(58, 17);
                this.m_rbWerk.TabIndex                  = 8;
                this.m_rbWerk.TabStop                   = true;
                this.m_rbWerk.Text                      = "Werk";
                this.m_rbWerk.UseVisualStyleBackColor   = true;
                // CheckedChanged fires both for the radio button being checked and for the one
                // being unchecked; each handler reacts only to the checked one, so a switch
                // refills the list once.
                this.m_rbWerk.CheckedChanged            += new System.EventHandler(this.m_rbWerk_CheckedChanged);
                this.m_GroupBox.Controls.Add(this.m_rbWerk);

                this.m_rbLager                          = new System.Windows.Forms.RadioButton();
                this.m_rbLager.Anchor                   = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top )));
                this.m_rbLager.AutoSize                 = true;
                this.m_rbLager.Location                 = new System.Drawing.Point(111, 38);
                this.m_rbLager.Size                     = new System.Drawing.Size(52, 17);
                this.m_rbLager.TabIndex                 = 9;
                this.m_rbLager.TabStop                  = true;
                this.m_rbLager.Text                     = "Lager";
                this.m_rbLager.UseVisualStyleBackColor  = true;
                this.m_rbLager.CheckedChanged           += new System.EventHandler(this.m_rbLager_CheckedChanged);
                this.m_GroupBox.Controls.Add(this.m_rbLager);

                this.m_rbEntsorgen                      = new System.Windows.Forms.RadioButton();
                this.m_rbEntsorgen.Anchor               = ((System.Windows.Forms.AnchorStyles)(  System.Windows.Forms.AnchorStyles.Top
                                                                                               | System.Windows.Forms.AnchorStyles.Right));
                this.m_rbEntsorgen.AutoSize             = true;
                this.m_rbEntsorgen.Location             = new System.Drawing.Point(214, 38);
                this.m_rbEntsorgen.Size                 = new System.Drawing.Size(72, 17);
                this.m_rbEntsorgen.TabIndex             = 10;
                this.m_rbEntsorgen.TabStop              = true;
                this.m_rbEntsorgen.Text                 = "entsorgen";
                this.m_rbEntsorgen.UseVisualStyleBackColor = true;
                this.m_rbEntsorgen.CheckedChanged       += new System.EventHandler(this.m_rbEntsorgen_CheckedChanged);
                this.m_GroupBox.Controls.Add(this.m_rbEntsorgen);
                //
                // Ort Name
                //
                this.m_lblOrt           = new System.Windows.Forms.Label();
                this.m_lblOrt.Anchor    = ((System.Windows.Forms.AnchorStyles)  (  System.Windows.Forms.AnchorStyles.Bottom
                                                                                 | System.Windows.Forms.AnchorStyles.Left));
                this.m_lblOrt.AutoSize  = true;
                this.m_lblOrt.Location  = new System.Drawing.Point(9, 100);
                this.m_lblOrt.Size      = new System.Drawing.Size(54, 13);
                this.m_lblOrt.TabIndex  = 7;
                this.m_lblOrt.Text      = "neuer Ort:";
                this.m_GroupBox.Controls.Add(this.m_lblOrt);

                this.m_cbOrt            = new DevExpress.XtraEditors.ComboBoxEdit();
                this.m_cbOrt.Anchor     = ((System.Windows.Forms.AnchorStyles)  (  System.Windows.Forms.AnchorStyles.Bottom
                                                                                 | System.Windows.Forms.AnchorStyles.Left 
                                                                                 | System.Windows.Forms.AnchorStyles.Right));
                this.m_cbOrt.Location   = new System.Drawing.Point(63, 97);
                this.m_cbOrt.Size       = new System.Drawing.Size(223, 20);
                this.m_cbOrt.TabIndex   = 11;
                this.m_GroupBox.Controls.Add(this.m_cbOrt);

                this.m_cbBegleitschein = new System.Windows.Forms.CheckBox();
                this.m_cbBegleitschein.AutoSize = true;
                this.m_cbBegleitschein.Location = new System.Drawing.Point(12, 142);
                this.m_cbBegleitschein.Size = new System.Drawing.Size(181, 17);
                this.m_cbBegleitschein.TabIndex = 12;
                this.m_cbBegleitschein.Text = "nur Spulenbegleitschein ausgeben";
                this.m_cbBegleitschein.UseVisualStyleBackColor = true;
                // The checkbox state reaches the OK handler only through
                // fgNurBegleitscheinAusgeben, which its handler sets.
                this.m_cbBegleitschein.CheckedChanged += new System.EventHandler(this.m_cbBegleitschein_CheckedChanged);

                //
                //======================
                // Button OK
                //======================
                //
                this.m_btnOK            = new System.Windows.Forms.Button();
                this.m_btnOK.Anchor     = ((System.Windows.Forms.AnchorStyles)(  AnchorStyles.Top
                                                                               | AnchorStyles.Right));
                // Because the form is opened with Show and not ShowDialog, the actual closing is
                // done by the click handlers through FormSchliessen.
                this.m_btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.m_btnOK.Location   = new System.Drawing.Point(326, 12);
                this.m_btnOK.Size       = new System.Drawing.Size(79, 23);
                this.m_btnOK.TabIndex   = 4;
                this.m_btnOK.Text       = "OK";
                this.m_btnOK.UseVisualStyleBackColor = true;
                this.m_btnOK.Click      += new System.EventHandler(this.m_btnOK_Click);
                m_FormUmzug.Controls.Add(this.m_btnOK);


                //
                //======================
                // Button Abbrechen
                //======================
                //
                this.m_btnAbbrechen         = new System.Windows.Forms.Button();
                this.m_btnAbbrechen.Anchor  = ((System.Windows.Forms.AnchorStyles)(  System.Windows.Forms.AnchorStyles.Top
                                                                                  | System.Windows.Forms.AnchorStyles.Right));
                this.m_btnAbbrechen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                this.m_btnAbbrechen.Location = new System.Drawing.Point(326, 50);
                this.m_btnAbbrechen.Size    = new System.Drawing.Size(79, 23);
                this.m_btnAbbrechen.TabIndex = 5;
                this.m_btnAbbrechen.Text    = "Abbrechen";
                this.m_btnAbbrechen.UseVisualStyleBackColor = true;
                this.m_btnAbbrechen.Click   += new System.EventHandler(this.m_btnAbbrechen_Click);
                m_FormUmzug.Controls.Add(this.m_btnAbbrechen);

                //
                //======================
                // Logo
                //======================
                //
                this.m_Logo             = new System.Windows.Forms.PictureBox();
                this.m_Logo.Anchor      = ((System.Windows.Forms.AnchorStyles)(  System.Windows.Forms.AnchorStyles.Bottom
                                                                               | System.Windows.Forms.AnchorStyles.Right));
                this.m_Logo.Image       = global::syneVo.Properties.Resources.Cosl_Sys3;
                this.m_Logo.Location    = new System.Drawing.Point(330, 106);
                this.m_Logo.Name        = "pictureBox";
                this.m_Logo.Size        = new System.Drawing.Size(66, 71);
                this.m_Logo.SizeMode    = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
                this.m_Logo.TabIndex    = 3;
                this.m_Logo.TabStop     = false;
                this.m_Logo.SizeMode    = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
                m_FormUmzug.Controls.Add(this.m_Logo);
                //
                // Standard-Ziel auswählen
                //
                m_rbWerk.Checked = true;

                // The spool GUID is escaped by SqlText so that a quote in it cannot end the SQL
                // literal.
                string cmd = string.Format("SELECT NAME, LORBEVEL_SV_NR FROM T_STROM_WERK_SPULEN WHERE ID_GUID = '{0}'", SqlText(m_SpulenId));
                if (! m_FormHaupt.m_DB.SQLAbfrage(cmd)) return false;
                if (m_FormHaupt.m_DB.Reader.Read())
                {
                    // Appends the spool number and name to the title, for example "Umzug von
                    // Spule: 12 (A1)"; if no row is found, the title keeps only the fixed prefix.
                    m_FormUmzug.Text += m_FormHaupt.m_DB.Reader["LORBEVEL_SV_NR"].ToString() + " (" + m_FormHaupt.m_DB.Reader["NAME"].ToString() + ")";
                }
                // The reader belongs to the main form's database object and must be closed before
                // ComboBoxFuellen starts its own query.
                m_FormHaupt.m_DB.Reader.Close();

                // Fills the list a second time; since ComboBoxFuellen clears the items and the map
                // first, this repeats the content and does not duplicate it.
                ComboBoxFuellen();

                // Shown modeless, so this method returns while the dialog stays open, and the rest
                // of the work happens in the event handlers.
                m_FormUmzug.Show();


                //
                //==================================
                // letzte Fensterposition lesen, wenn möglich
                //==================================
                //
                DiensteAllgemein.FormPositionLesen(m_FormUmzug, m_FormHaupt.m_DBParaKunde);
            }
            catch(Exception)
            {
                // Any exception while building or querying yields false; the form may already
                // exist in that case, but it has not been shown.
                return false;
            }
            return true;
        }


        //
        //---------------------------------------------------------
        // Close from 
        //---------------------------------------------------------
        //
        private bool FormSchliessen()
        {
            // The position is saved before Close, while the form still exists; the caller of both
            // click handlers ignores the returned flag.
            try
            {
                //
                //==================================
                // letzte Fensterposition schreiben
                //==================================
                //
                DiensteAllgemein.FormPositionSchreiben(m_FormUmzug, m_FormHaupt.m_DBParaKunde);

                //
                // OK, so schließen
                //
                m_FormUmzug.Close();
                // Dropping the reference lets a later call to FormUmzugAufbauen create a new form.
                m_FormUmzug = null;
            }
            catch(Exception)
            {
                // An exception while saving the position or closing returns false, and m_FormUmzug
                // then keeps its old reference.
                return false;
            }
            return true;
        }


        /// <summary>
        /// Maps each displayed location name to its ID_GUID, because the combobox only holds names
        /// and the OK handler needs the GUID for ID_ORT.
        /// </summary>
        private Dictionary<string, string> m_MapSchluessel = new Dictionary<string, string>();
        /// <summary>
        /// Rebuilds the location list for the checked target kind: substations or storage sites
        /// from their tables, or an empty and disabled list for disposal.
        /// </summary>
        private void ComboBoxFuellen()
        {
            string cmd = "";
            //
            // Puffer löschen
            //
            if (m_MapSchluessel != null)
            {
                // The map is cleared together with the items, so a name from a previous target
                // kind cannot resolve to a GUID of the wrong table.
                m_MapSchluessel.Clear();
            }
            else
            {
                m_MapSchluessel = new Dictionary<string, string>();
            }
            //
            // Combobox löschen und ggf. neu füllen
            //
            m_cbOrt.Properties.Items.Clear();
            // Clearing the text means that, if the query fails or returns no rows, the OK handler
            // finds a blank text and does nothing.
            m_cbOrt.Text = "";
            // The query is chosen by the radio state; ORDER BY 1 sorts the list by name.
            if (m_rbWerk.Checked)
            {
                m_cbOrt.Enabled = true;
                cmd = "SELECT NAME, ID_GUID FROM T_STROM_WERK_UMSPANNWERKE ORDER BY 1";
            }
            else if (m_rbLager.Checked)
            {
                m_cbOrt.Enabled = true;
                cmd = "SELECT NAME, ID_GUID FROM T_STROM_WERK_LAGER ORDER BY 1";
            }
            else
            {
                // For disposal no location is needed, so the list stays empty and disabled and no
                // query runs.
                m_cbOrt.Enabled = false;
            }
            if (m_cbOrt.Enabled)
            {
                // A failed query returns with an empty list and an empty map, and the reader is
                // not touched.
                if (!m_FormHaupt.m_DB.SQLAbfrage(cmd)) return;
                while (m_FormHaupt.m_DB.Reader.Read())
                {
                    string name = m_FormHaupt.m_DB.Reader["NAME"].ToString();
                    string id   = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString();
                    // If two rows share a name, the later GUID overwrites the earlier one, while
                    // both names still appear in the list and both resolve to that later GUID.
                    m_MapSchluessel[name] = id;
                    m_cbOrt.Properties.Items.Add(name);
                }
                // Closed only on the success path, after all rows have been read.
                m_FormHaupt.m_DB.Reader.Close();
                //
                // den ersten Eintrag mit dem Anzeigetext auswählen
                //
                if (m_cbOrt.Properties.Items.Count > 0)
                {
                    // Preselects the first, alphabetically smallest name so that OK works without
                    // an explicit choice.
                    m_cbOrt.SelectedIndex = 0;
                }
            }
        }//private void comboBoxFuellen()


        /// <summary>
        /// Fills OrtNameNachUmzug, OrtStrasseNachUmzug and OrtNummerNachUmzug for the chosen
        /// target, depending on which radio button is checked.
        /// </summary>
        private void GibWerteFuerSpulenBegleitSchein(string idOrt)
        {
            string cmd = string.Empty;

            if (m_rbWerk.Checked)
            {
                // Both queries return the same three aliased columns, with NULL where a table has
                // no such value, so the reading loop can use the positions 0 to 2 for either
                // table.
                cmd = @"
                        SELECT
                          NAME AS OrtNameNach, 
                          NULL AS OrtStrasseNach, 
                          NUMMER AS OrtNrNach 
                        FROM
                          T_STROM_WERK_UMSPANNWERKE
                        WHERE 
                          ID_GUID = '{0}'";
            }
            else if (m_rbLager.Checked)
            {
                cmd = @"
                        SELECT 
                          NAME AS OrtNameNach, 
                          LAGEINFO AS OrtStrasseNach, 
                          NULL AS OrtNrNach 
                        FROM 
                          T_STROM_WERK_LAGER 
                        WHERE 
                          ID_GUID = '{0}'";
            }
            else if (m_rbEntsorgen.Checked)
            {
                // Wenn der Entsorgen-Button gedrückt wird, so wird im Begleitschein 
                // in dem Feld für den Standort-Namen der Begriff: verschrotten 
                // angegeben.
                OrtNameNachUmzug = "verschrotten";
                // For disposal only the fixed name is set and the other two fields are emptied, so
                // no query runs.
                OrtStrasseNachUmzug = string.Empty;
                OrtNummerNachUmzug = string.Empty;
                return;
            }
            else return;

            // Inserts the escaped location GUID into the {0} placeholder of the chosen query.
            cmd = string.Format(cmd, SqlText(idOrt));

            if (!m_FormHaupt.m_DB.SQLAbfrage(cmd)) return;
            // If several rows match, the last one wins; with no rows, the three fields keep their
            // previous values.
            while (m_FormHaupt.m_DB.Reader.Read())
            {
                OrtNameNachUmzug    = m_FormHaupt.m_DB.Reader.IsDBNull(0) ? string.Empty : m_FormHaupt.m_DB.Reader[0].ToString();
                OrtStrasseNachUmzug = m_FormHaupt.m_DB.Reader.IsDBNull(1) ? string.Empty : m_FormHaupt.m_DB.Reader[1].ToString();
                OrtNummerNachUmzug  = m_FormHaupt.m_DB.Reader.IsDBNull(2) ? string.Empty : m_FormHaupt.m_DB.Reader[2].ToString();
            }
            // Closes the shared reader so the next query on the main form's database object can
            // run.
            m_FormHaupt.m_DB.Reader.Close();
        }


        //
        //---------------------------------------------------------
        // Events 
        //---------------------------------------------------------
        //
        /// <summary>
        /// Radio "Werk"
        /// Combobox filling ...
        /// </summary>
        private void m_rbWerk_CheckedChanged(object sender, System.EventArgs e)
        {
            // The handler is only attached to radio buttons, so the cast is never null here.
            if ((sender as RadioButton).Checked)
            {
                ComboBoxFuellen();
            }
        }


        private void m_rbLager_CheckedChanged(object sender, System.EventArgs e)
        {
            if ((sender as RadioButton).Checked)
            {
                ComboBoxFuellen();
            }
        }


        private void m_rbEntsorgen_CheckedChanged(object sender, System.EventArgs e)
        {
            if ((sender as RadioButton).Checked)
            {
                ComboBoxFuellen();
            }
        }


        //
        //---------------------------------------------------------
        // Button
        //---------------------------------------------------------
        //
        /// <summary>
        /// Fenster schließen
        /// </summary>
        private void m_btnAbbrechen_Click(object sender, System.EventArgs e)
        {
            // Nothing is written to the database; only the window position is saved and the dialog
            // is closed.
            FormSchliessen();
        }


        /// <summary>
        /// OK pressed, Umzug in die Datenbank eintragen
        /// </summary>
        private void m_btnOK_Click(object sender, System.EventArgs e)
        {
            string id_ort       = "";
            string cmd          = "";
            List<string> cmdLst = new List<string>();
            // For a substation or storage target the entered name must be in the map; a blank or
            // unknown name returns at once and leaves the dialog open.
            if (!m_rbEntsorgen.Checked)
            {
                //
                // vorher Id auslesen
                //
                if (string.IsNullOrWhiteSpace(m_cbOrt.Text)) return;
                // The lookup uses the exact text, so a typed name that differs from a list entry,
                // even only in case, is rejected.
                if (!m_MapSchluessel.TryGetValue(m_cbOrt.Text, out id_ort)) return;
            }

            //
            // Ziel abhängig die Spule updaten
            //
            if (m_rbWerk.Checked)
            {
                // Status and location are set by two separate statements; both run inside the same
                // transaction further down.
                cmd = string.Format("UPDATE T_STROM_WERK_SPULEN SET STATUS = 'normal' WHERE ID_GUID = '{0}'", SqlText(m_SpulenId));
                cmdLst.Add(cmd);
                //
                cmd = string.Format("UPDATE T_STROM_WERK_SPULEN SET ID_ORT = '{1}' WHERE ID_GUID = '{0}'", SqlText(m_SpulenId), SqlText(id_ort));
                cmdLst.Add(cmd);
            }
            else if (m_rbLager.Checked)
            {
                cmd = string.Format("UPDATE T_STROM_WERK_SPULEN SET STATUS = 'lagernd' WHERE ID_GUID = '{0}'", SqlText(m_SpulenId));
                cmdLst.Add(cmd);
                //
                cmd = string.Format("UPDATE T_STROM_WERK_SPULEN SET ID_ORT = '{1}' WHERE ID_GUID = '{0}'", SqlText(m_SpulenId), SqlText(id_ort));
                cmdLst.Add(cmd);
            }
            else
            {
                // Disposal sets the status to 'entsorgt' and clears the location.
                cmd = string.Format("UPDATE T_STROM_WERK_SPULEN SET STATUS = 'entsorgt' WHERE ID_GUID = '{0}'", SqlText(m_SpulenId));
                cmdLst.Add(cmd);
                //
                cmd = string.Format("UPDATE T_STROM_WERK_SPULEN SET ID_ORT = NULL WHERE ID_GUID = '{0}'", SqlText(m_SpulenId));
                cmdLst.Add(cmd);
            }
            //
            // History
            //
            cmd = string.Format(@"UPDATE 
                                    T_STROM_WERK_SPULEN_HIST 
                                       SET BIS = TO_DATE( '{1}', 'DD.MM.YYYY') 
                                   WHERE ID_SPULE = '{0}' AND BIS IS NULL", SqlText(m_SpulenId), DateTime.Now.ToString("dd.MM.yyyy"));
            // The open history row (BIS IS NULL) is closed with today's date formatted as
            // day.month.four-digit year, matching the TO_DATE mask; this runs for all three
            // targets.
            cmdLst.Add(cmd);
            //
            // Ziel abhängig einen neuen Eintrag schreiben 
            //
            if (!m_rbEntsorgen.Checked)
            {
                // The new open row stores the location name and not its GUID; it is queued after
                // the closing update, because the reverse order would close the new row too.
                cmd = string.Format("INSERT INTO T_STROM_WERK_SPULEN_HIST ( ID_SPULE, VON,  NAME_ORT ) VALUES( '{0}', TO_DATE( '{1}', 'DD.MM.YYYY'), '{2}' )", SqlText(m_SpulenId), DateTime.Now.ToString("dd.MM.yyyy"), SqlText(m_cbOrt.Text));
                cmdLst.Add(cmd);
            }

            //
            // Umzug in Datenbank eintragen
            //
            if (!fgNurBegleitscheinAusgeben)
            {
                // The statements run in list order within one transaction; when the checkbox flag
                // is set, nothing is written and the dialog just closes below.
                m_FormHaupt.m_DB.TransaktionBeginnen();
                bool ok = true;
                foreach (string _cmd in cmdLst)
                {
                    if (!m_FormHaupt.m_DB.SQLAktion(_cmd))
                    {
                        ok = false;
                        // The first failing statement rolls back all earlier ones and stops the
                        // loop; no message is shown, and the dialog still closes.
                        m_FormHaupt.m_DB.TransaktionAbbrechen();
                        break;
                    }
                }
                if (ok)
                {
                    m_FormHaupt.m_DB.TransaktionBeenden();
                    System.Windows.Forms.MessageBox.Show("Spule erfolgreich umgezogen", "Mitteilung", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    // After the commit the main grid is reloaded with the moved spool's GUID.
                    m_FormHaupt.DataGridFuellen(m_SpulenId, true);
                }
            }

            //
            // und Ziel schließen
            //
            FormSchliessen();
            
        }


        /// <summary>
        /// Set only by the checkbox handler; when true, the OK handler skips the whole transaction.
        /// </summary>
        private bool fgNurBegleitscheinAusgeben = false;


        /// <summary>
        /// The cast is checked for null before the flag is copied.
        /// </summary>
        private void m_cbBegleitschein_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                fgNurBegleitscheinAusgeben = cb.Checked;
            }
        }

        /// <summary>
        /// Text für ein SQL-Literal in einfachen Anführungszeichen aufbereiten
        /// </summary>
        private static string SqlText(string wert)
        {
            // Doubles each single quote for a SQL literal, for example Lager 'Nord' becomes Lager
            // ''Nord''; null stays null, which string.Format inserts as an empty string.
            return wert == null ? null : wert.Replace("'", "''");
        }

        /// <summary>
        /// Target details set only by GibWerteFuerSpulenBegleitSchein; for disposal the name is
        /// "verschrotten" and the other two are empty.
        /// </summary>
        private string OrtNameNachUmzug;

        private string OrtNummerNachUmzug;

        private string OrtStrasseNachUmzug;
    }
}
