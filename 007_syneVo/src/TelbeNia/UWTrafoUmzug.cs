/*
 * Moves one selected transformer to a substation, a storage location or disposal, and records the
 * move in its history table. Ausfuehren checks the mode and the grid selection, then
 * FormUmzugAufbauen builds and shows a modeless form. That form lists target locations from the
 * table chosen by the radio buttons. The OK handler turns the choice into a list of UPDATE/INSERT
 * statements and runs them in one transaction, unless the checkbox flag asks for no database
 * writes; every OK path that passes validation closes the form through FormSchliessen. The
 * handlers share m_TrafoId, the name-to-ID map m_MapSchluessel and fgNurBegleitscheinAusgeben, all
 * set before OK is clicked.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

using SYVELIO;
using syneVo;
using DevExpress.XtraGrid.Columns;


namespace TelbeNia
{
    //--------------------------------------------------------------------------
    //--------------------------------------------------------------------------
    public class UWTrafoUmzug
    {
        /// <summary>
        /// Main form that supplies the current mode, the grid with the selection, the database
        /// object m_DB and the customer parameter store used for the window position.
        /// </summary>
        private FormHaupt m_FormHaupt;
        /// <summary>
        /// Trimmed text of the selected row's Id cell; every statement in this class uses it as
        /// ID_GUID or ID_TRAFO.
        /// </summary>
        private string m_TrafoId;

        /// <summary>
        /// Created anew by each FormUmzugAufbauen call and set to null again by FormSchliessen.
        /// </summary>
        private Form m_FormUmzug;
        private GroupBox m_GroupBox;
        private Button m_btnOK;
        private Button m_btnAbbrechen;
        private PictureBox m_Logo;
        private RadioButton m_rbWerk;
        private RadioButton m_rbLager;
        private RadioButton m_rbEntsorgen;
        private Label m_lblOrt;
        private DevExpress.XtraEditors.ComboBoxEdit m_cbOrt;
        /// <summary>
        /// Maps each listed location name to its ID_GUID. Because the key is the name, two rows
        /// with the same NAME leave both entries in the combo but only the ID of the row read last
        /// in the map.
        /// </summary>
        private Dictionary<string, string> m_MapSchluessel = new Dictionary<string, string>();
        private CheckBox m_cbBegleitschein;

        /// <summary>
        /// Changed only by the checkbox handler; when true, the OK handler builds the statements
        /// but skips the transaction and only closes the form.
        /// </summary>
        private bool fgNurBegleitscheinAusgeben;

        /// <summary>
        /// The three target fields are filled by GibWerteFuerTrafoBegleitSchein, with an empty
        /// string wherever the database returns NULL.
        /// </summary>
        private string OrtNameNachUmzug;
        private string OrtNummerNachUmzug;
        private string OrtStrasseNachUmzug;

        //--------------------------------------------------------------------------
        public UWTrafoUmzug( FormHaupt FormHauptEin )
        {
            m_FormHaupt = FormHauptEin;
        }

        //--------------------------------------------------------------------------
        public bool Ausfuehren()
        {
            // This refusal returns true, while the selection and column checks below return false.
            if ( m_FormHaupt.m_ModusAktuell != Modus.Schreiben )
            {
                SYVELIO.MeldungsFenster.Zeigen( "Funktion ist nur im Schreibmodus ausführbar!" );
                return true;
            }

            DataGridViewSelectedRowCollection zrRows = m_FormHaupt.m_DataGrid.SelectedRows;
            // Exactly one selected grid row is required; zero rows and multi-selection are
            // rejected the same way.
            if ( zrRows.Count != 1 )
            {
                SYVELIO.MeldungsFenster.Zeigen( "Bitte wählen Sie genau einen Trafo!" );
                return false;
            }

            // SpaltenIndex reports a missing column as -1, which is checked before the index is
            // used on the row's cells.
            int IndexIdGuid = Sonderfunktionen.SpaltenIndex( m_FormHaupt, "Id", true ); // unique ID
            if ( IndexIdGuid == -1 )
            {
                SYVELIO.MeldungsFenster.Zeigen( "kann Spalte 'Id' nicht finden!" );
                return false;
            }
            m_TrafoId = zrRows[0].Cells[IndexIdGuid].Value.ToString().Trim();

            // Returns as soon as the form is shown, so true means the form opened; the move itself
            // happens later in m_btnOK_Click.
            if ( !FormUmzugAufbauen() )
            {
                return false;
            }

            return true;
        }

        //--------------------------------------------------------------------------
        private bool FormUmzugAufbauen()
        {
            try
            {
                m_FormUmzug = new System.Windows.Forms.Form();

                m_FormUmzug.Name = "FormTelbeNiaUmspannwerkTrafoUmzug";
                m_FormUmzug.MaximizeBox = false;
                m_FormUmzug.MinimizeBox = false;

                // Minimum and maximum equal the start size, so the user cannot resize the form and
                // the anchors below keep their initial layout.
                m_FormUmzug.MaximumSize = new System.Drawing.Size( 430, 250 );
                m_FormUmzug.MinimumSize = new System.Drawing.Size( 430, 250 );
                m_FormUmzug.Size = new System.Drawing.Size( 430, 250 );

                m_FormUmzug.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
                // The title ends in a colon and space because the transformer's number and name
                // are appended after the query below.
                m_FormUmzug.Text = "Umzug von Trafo: ";
                m_FormUmzug.Icon = syneVo.Properties.Resources.Home;


                m_GroupBox = new System.Windows.Forms.GroupBox();
                m_GroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((( System.Windows.Forms.AnchorStyles.Top
                            | System.Windows.Forms.AnchorStyles.Bottom ) | System.Windows.Forms.AnchorStyles.Left )
                            | System.Windows.Forms.AnchorStyles.Right )));
                m_GroupBox.Location = new System.Drawing.Point( 12, 12 );
                m_GroupBox.Size = new System.Drawing.Size( 308, 165 );
                m_GroupBox.TabIndex = 11;
                m_GroupBox.Text = "Umzug nach";
                m_FormUmzug.Controls.Add( m_GroupBox );

                // All three radio buttons sit in the same group box, so WinForms keeps exactly one
                // of them checked; each handler refills the combo.
                m_rbWerk = new RadioButton();
                m_rbWerk.AutoSize = true;
                m_rbWerk.Location = new System.Drawing.Point( 12, 38 );
                m_rbWerk.Size = new System.Drawing.Size( 58, 17 ); ;
                m_rbWerk.TabIndex = 8;
                m_rbWerk.TabStop = true;
                m_rbWerk.Text = "Werk";
                m_rbWerk.UseVisualStyleBackColor = true;
                // Unchecking a button also raises CheckedChanged, so each handler refills only
                // when its sender became checked, which avoids a second refill per switch.
                m_rbWerk.CheckedChanged += new EventHandler( m_rbWerk_CheckedChanged );
                m_GroupBox.Controls.Add( m_rbWerk );

                m_rbLager = new RadioButton();
                m_rbLager.Anchor = System.Windows.Forms.AnchorStyles.Top;
                m_rbLager.AutoSize = true;
                m_rbLager.Location = new System.Drawing.Point( 111, 38 );
                m_rbLager.Size = new System.Drawing.Size( 52, 17 );
                m_rbLager.TabIndex = 9;
                m_rbLager.TabStop = true;
                m_rbLager.Text = "Lager";
                m_rbLager.UseVisualStyleBackColor = true;
                m_rbLager.CheckedChanged += new EventHandler( m_rbLager_CheckedChanged );
                m_GroupBox.Controls.Add( m_rbLager );

                m_rbEntsorgen = new RadioButton();
                m_rbEntsorgen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top
                            | System.Windows.Forms.AnchorStyles.Right )));
                m_rbEntsorgen.AutoSize = true;
                m_rbEntsorgen.Location = new System.Drawing.Point( 214, 38 );
                m_rbEntsorgen.Size = new System.Drawing.Size( 72, 17 );
                m_rbEntsorgen.TabIndex = 10;
                m_rbEntsorgen.TabStop = true;
                m_rbEntsorgen.Text = "entsorgen";
                m_rbEntsorgen.UseVisualStyleBackColor = true;
                m_rbEntsorgen.CheckedChanged += new EventHandler( m_rbEntsorgen_CheckedChanged );
                m_GroupBox.Controls.Add( m_rbEntsorgen );

                m_lblOrt = new Label();
                m_lblOrt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom )
                            | System.Windows.Forms.AnchorStyles.Left )));
                m_lblOrt.AutoSize = true;
                m_lblOrt.Location = new System.Drawing.Point( 9, 100 );
                m_lblOrt.Size = new System.Drawing.Size( 54, 13 );
                m_lblOrt.TabIndex = 7;
                m_lblOrt.Text = "neuer Ort:";
                m_GroupBox.Controls.Add( m_lblOrt );

                // Typed text can differ from the listed names, so the OK handler validates
                // m_cbOrt.Text against m_MapSchluessel instead of trusting it.
                m_cbOrt = new DevExpress.XtraEditors.ComboBoxEdit();
                m_cbOrt.Anchor = ( ( System.Windows.Forms.AnchorStyles.Bottom
                            | System.Windows.Forms.AnchorStyles.Left )
                            | System.Windows.Forms.AnchorStyles.Right );
                m_cbOrt.Location = new System.Drawing.Point( 63, 97 );
                m_cbOrt.Size = new System.Drawing.Size( 223, 20 );
                m_cbOrt.TabIndex = 11;
                m_GroupBox.Controls.Add( m_cbOrt );

                // cbBegleitschein 
                m_cbBegleitschein = new CheckBox();
                m_cbBegleitschein.AutoSize = true;
                m_cbBegleitschein.Location = new System.Drawing.Point( 12, 142 );
                m_cbBegleitschein.Size = new System.Drawing.Size( 181, 17 );
                m_cbBegleitschein.TabIndex = 12;
                m_cbBegleitschein.Text = "nur Trafobegleitschein ausgeben";
                m_cbBegleitschein.UseVisualStyleBackColor = true;
                // The flag tracks this checkbox; it starts false because the box starts unchecked.
                m_cbBegleitschein.CheckedChanged += new EventHandler( m_cbBegleitschein_CheckedChanged );
                m_GroupBox.Controls.Add( m_cbBegleitschein );

                m_btnOK = new Button();
                m_btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top )
                            | System.Windows.Forms.AnchorStyles.Right )));
                // The form is shown modelessly, so closing is done by the Click handlers through
                // FormSchliessen and not by this DialogResult.
                m_btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
                m_btnOK.Location = new System.Drawing.Point( 326, 12 );
                m_btnOK.Size = new System.Drawing.Size( 79, 23 );
                m_btnOK.TabIndex = 4;
                m_btnOK.Text = "OK";
                m_btnOK.UseVisualStyleBackColor = true;
                // All database writes start from this handler.
                m_btnOK.Click += new EventHandler( m_btnOK_Click );
                m_FormUmzug.Controls.Add( m_btnOK );

                m_btnAbbrechen = new Button();
                m_btnAbbrechen.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top )
                            | System.Windows.Forms.AnchorStyles.Right )));
                m_btnAbbrechen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                m_btnAbbrechen.Location = new System.Drawing.Point( 326, 50 );
                m_btnAbbrechen.Size = new System.Drawing.Size( 79, 23 );
                m_btnAbbrechen.TabIndex = 5;
                m_btnAbbrechen.Text = "Abbrechen";
                m_btnAbbrechen.UseVisualStyleBackColor = true;
                m_btnAbbrechen.Click += new EventHandler( m_btnAbbrechen_Click );
                m_FormUmzug.Controls.Add( m_btnAbbrechen );


                // PictureBox
                m_Logo = new PictureBox();
                m_Logo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom )
                            | System.Windows.Forms.AnchorStyles.Right )));
                m_Logo.Image = global::syneVo.Properties.Resources.Cosl_Sys3;
                m_Logo.Location = new System.Drawing.Point( 330, 106 );
                m_Logo.Name = "pictureBox";
                m_Logo.Size = new System.Drawing.Size( 66, 71 );
                // SizeMode is assigned twice; the later StretchImage assignment is the one in
                // effect.
                m_Logo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
                m_Logo.TabIndex = 3;
                m_Logo.TabStop = false;
                m_Logo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
                m_FormUmzug.Controls.Add( m_Logo );

                // Handlers are already attached, so checking this raises m_rbWerk_CheckedChanged
                // and fills the combo with substations; ComboBoxFuellen below runs again and
                // clears first, so no entries are doubled.
                m_rbWerk.Checked = true;


                //
                // Name von Trafo holen um ihn im Feldtext mit anzuzeigen
                //
                string zSQL = string.Format(
                    "SELECT " +
                    "NAME, " +
                    "LORBEVEL_SV_NR " +
                    "FROM " +
                    "T_STROM_WERK_TRAFOS " +
                    "WHERE " +
                    "ID_GUID = '{0}'", m_TrafoId );

                // On a failed query the method returns false before Show, so the form built so far
                // is never displayed.
                if ( !m_FormHaupt.m_DB.SQLAbfrage( zSQL ) )
                {
                    return false;
                }

                // Only the first row is used; when no transformer matches, the title stays at its
                // fixed prefix.
                if ( m_FormHaupt.m_DB.Reader.Read() )
                {
                    m_FormUmzug.Text += m_FormHaupt.m_DB.Reader["LORBEVEL_SV_NR"].ToString() + " (" + m_FormHaupt.m_DB.Reader["NAME"].ToString() + ")";
                }
                // m_DB exposes a single Reader, so it is closed here before ComboBoxFuellen starts
                // the next query.
                m_FormHaupt.m_DB.Reader.Close();

                ComboBoxFuellen();

                // Show is modeless and returns at once; the stored position is applied after the
                // form is visible.
                m_FormUmzug.Show();
                DiensteAllgemein.FormPositionLesen( m_FormUmzug, m_FormHaupt.m_DBParaKunde );
            }
            catch ( Exception )
            {
                // Any exception while building or querying ends in false without a message, and a
                // form already shown stays open.
                return false;
            }
            return true;
        }

        //--------------------------------------------------------------------------
        private bool FormSchliessen()
        {
            try
            {
                // Stores the current position in the customer parameters so that FormPositionLesen
                // can restore it the next time the form is built.
                DiensteAllgemein.FormPositionSchreiben( m_FormUmzug, m_FormHaupt.m_DBParaKunde );

                m_FormUmzug.Close();
                // Dropping the reference lets the next FormUmzugAufbauen call start with a fresh
                // form.
                m_FormUmzug = null;
            }
            catch ( Exception )
            {
                return false;
            }
            return true;
        }

        //--------------------------------------------------------------------------
        private void ComboBoxFuellen()
        {
            // Stays empty for disposal, in which case the combo is disabled and no query runs.
            string zSQL = "";

            if ( m_MapSchluessel != null )
            {
                m_MapSchluessel.Clear();
            }
            else
            {
                m_MapSchluessel = new Dictionary<string, string>();
            }

            // Clearing items and text before every refill keeps entries from the previously chosen
            // category out of the list.
            m_cbOrt.Properties.Items.Clear();
            m_cbOrt.Text = "";

            if ( m_rbWerk.Checked )
            {
                m_cbOrt.Enabled = true;
                //
                // aus allen Umspannwerken....
                //
                zSQL =
                             "SELECT " +
                             "NAME, " +
                             "ID_GUID " +
                             "FROM " +
                             "T_STROM_WERK_UMSPANNWERKE " +
                             "ORDER BY 1";
            }
            else if ( m_rbLager.Checked )
            {
                m_cbOrt.Enabled = true;
                //
                // aus allen Trafolagern....
                //
                zSQL =
                             "SELECT " +
                             "NAME, " +
                             "ID_GUID " +
                             "FROM " +
                             "T_STROM_WERK_LAGER " +
                             "ORDER BY 1";
            }
            else
            {
                // Disposal has no target location, so the combo stays empty and disabled, and the
                // OK handler skips its lookup.
                m_cbOrt.Enabled = false;
            }

            if ( m_cbOrt.Enabled )
            {
                // On a failed query the combo stays empty, so OK returns early until a valid
                // choice exists.
                if ( !m_FormHaupt.m_DB.SQLAbfrage( zSQL ) )
                {
                    return;
                }

                while ( m_FormHaupt.m_DB.Reader.Read() )
                {
                    string zOrtName = m_FormHaupt.m_DB.Reader["NAME"].ToString();
                    string zIdOrt = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString();

                    // Indexer assignment overwrites, so a repeated NAME maps to the ID_GUID read
                    // last while both names are added to the list.
                    m_MapSchluessel[zOrtName] = zIdOrt;
                    m_cbOrt.Properties.Items.Add( zOrtName );
                }
                m_FormHaupt.m_DB.Reader.Close();
                // Preselects the first name in ORDER BY order; an empty table leaves the text
                // empty, and OK then does nothing.
                if ( m_cbOrt.Properties.Items.Count > 0 )
                {
                    m_cbOrt.SelectedIndex = 0;
                }

            }
        }

        //--------------------------------------------------------------------------
        private void GibWerteFuerTrafoBegleitSchein( string idOrt )
        {
            // Reads the target fields for the current choice. A substation supplies NUMMER as the
            // number and no street, a storage location supplies LAGEINFO as the street and no
            // number, and disposal sets the fixed values without a query.
            string zSQL = string.Empty;

            if ( m_rbWerk.Checked )
            {
                zSQL =
                @"
                        SELECT
                          NAME AS OrtNameNach, 
                          NULL AS OrtStrasseNach, 
                          NUMMER AS OrtNrNach 
                        FROM
                          T_STROM_WERK_UMSPANNWERKE
                        WHERE 
                          ID_GUID = '{0}'";
            }
            else if ( m_rbLager.Checked )
            {
                zSQL =
                @"
                        SELECT 
                          NAME AS OrtNameNach, 
                          LAGEINFO AS OrtStrasseNach, 
                          NULL AS OrtNrNach 
                        FROM 
                          T_STROM_WERK_LAGER 
                        WHERE 
                          ID_GUID = '{0}'";
            }
            else
            {
                if ( m_rbEntsorgen.Checked )
                {
                    this.OrtNameNachUmzug = "verschrotten";
                    this.OrtStrasseNachUmzug = string.Empty;
                    this.OrtNummerNachUmzug = string.Empty;
                }
                // If no radio button is checked, the three fields keep their previous values.
                return;
            }

            // idOrt is placed into the {0} slot of the chosen template as a quoted literal.
            zSQL = string.Format(
            zSQL,
            idOrt );
            // A failed query leaves the three fields at their previous values.
            if ( !m_FormHaupt.m_DB.SQLAbfrage( zSQL ) )
            {
                return;
            }

            // Should several rows match, the values of the last row remain.
            while ( m_FormHaupt.m_DB.Reader.Read() )
            {
                // Columns are read by position 0, 1, 2, which match the aliases OrtNameNach,
                // OrtStrasseNach and OrtNrNach in the SELECT above.
                this.OrtNameNachUmzug = m_FormHaupt.m_DB.Reader.IsDBNull( 0 ) ? string.Empty : m_FormHaupt.m_DB.Reader[0].ToString();
                this.OrtStrasseNachUmzug = m_FormHaupt.m_DB.Reader.IsDBNull( 1 ) ? string.Empty : m_FormHaupt.m_DB.Reader[1].ToString();
                this.OrtNummerNachUmzug = m_FormHaupt.m_DB.Reader.IsDBNull( 2 ) ? string.Empty : m_FormHaupt.m_DB.Reader[2].ToString();
            }

            m_FormHaupt.m_DB.Reader.Close();
        }

        //--------------------------------------------------------------------------
        private void m_rbWerk_CheckedChanged( object sender, EventArgs e )
        {
            //
            // combo mit werken füllen ....
            //
            if ( ( sender as RadioButton ).Checked )
                ComboBoxFuellen();
        }

        //--------------------------------------------------------------------------
        private void m_rbLager_CheckedChanged( object sender, EventArgs e )
        {
            //
            // combo mit lagern füllen ....
            //
            if ( ( sender as RadioButton ).Checked )
                ComboBoxFuellen();
        }

        //--------------------------------------------------------------------------
        private void m_rbEntsorgen_CheckedChanged( object sender, EventArgs e )
        {
            //
            // combo leeren ....
            //
            if ( ( sender as RadioButton ).Checked )
                ComboBoxFuellen();
        }

        //--------------------------------------------------------------------------
        private void m_cbBegleitschein_CheckedChanged( object sender, EventArgs e )
        {
            CheckBox cb = sender as CheckBox;
            if ( cb != null )
            {
                // The flag is read only when OK is clicked, so the checkbox state at that moment
                // decides whether anything is written.
                fgNurBegleitscheinAusgeben = cb.Checked;
            }
        }

        //--------------------------------------------------------------------------
        private void m_btnAbbrechen_Click( object sender, EventArgs e )
        {
            // Cancel closes the form without any database write; the position is still saved.
            FormSchliessen();
        }

        //--------------------------------------------------------------------------
        private void m_btnOK_Click( object sender, EventArgs e )
        {
            string zIdOrt = "";

            string zSQL = "";
            List<string> zAktionen = new List<string>();

            // For substation and storage the typed or selected name must be a key of
            // m_MapSchluessel; otherwise OK returns silently and the form stays open.
            if ( m_rbEntsorgen.Checked == false )
            {
                if ( String.IsNullOrWhiteSpace( m_cbOrt.Text ) )
                {
                    return;
                }

                if ( !m_MapSchluessel.TryGetValue( m_cbOrt.Text, out zIdOrt ) )
                {
                    return;
                }
            }

            //
            // Status in T_STROM_WERK_TRAFOS...
            //
            if ( m_rbWerk.Checked == true )
            {
                // Status and ID_ORT are set by two separate statements that run in the same
                // transaction below.
                zSQL = string.Format( "UPDATE T_STROM_WERK_TRAFOS SET STATUS = 'normal' WHERE ID_GUID = '{0}'", m_TrafoId );
                zAktionen.Add( zSQL );

                zSQL = string.Format( "UPDATE T_STROM_WERK_TRAFOS SET ID_ORT = '{1}' WHERE ID_GUID = '{0}'",
                    m_TrafoId,
                    zIdOrt );
                zAktionen.Add( zSQL );
            }
            else if ( m_rbLager.Checked == true )
            {
                zSQL = string.Format( "UPDATE T_STROM_WERK_TRAFOS SET STATUS = 'lagernd' WHERE ID_GUID = '{0}'", m_TrafoId );
                zAktionen.Add( zSQL );

                zSQL = string.Format( "UPDATE T_STROM_WERK_TRAFOS SET ID_ORT = '{1}' WHERE ID_GUID = '{0}'",
                    m_TrafoId,
                    zIdOrt );
                zAktionen.Add( zSQL );
            }
            else
            {
                // For disposal zIdOrt stays empty and is not used; ID_ORT is set to NULL instead.
                zSQL = string.Format( "UPDATE T_STROM_WERK_TRAFOS SET STATUS = 'entsorgt' WHERE ID_GUID = '{0}'", m_TrafoId );
                zAktionen.Add( zSQL );

                zSQL = string.Format( "UPDATE T_STROM_WERK_TRAFOS SET ID_ORT = NULL WHERE ID_GUID = '{0}'",
                    m_TrafoId );
                zAktionen.Add( zSQL );
            }


            //
            // UmzugInHistorie nachziehen ....
            //
            zSQL = string.Format(
                "UPDATE T_STROM_WERK_TRAFOS_HIST SET BIS = TO_DATE( '{1}', 'DD.MM.YYYY') WHERE ID_TRAFO = '{0}' AND BIS IS NULL",
                m_TrafoId, DateTime.Now.ToShortDateString() );
            zAktionen.Add( zSQL );


            // Disposal only closes the open history row; no new row is opened, because there is no
            // target location.
            if ( m_rbEntsorgen.Checked == false )
            {
                // NAME_ORT takes the combo text with single quotes doubled so the SQL literal
                // stays intact; for example, Lager 'Nord' becomes Lager ''Nord''.
                zSQL = string.Format( "INSERT INTO T_STROM_WERK_TRAFOS_HIST ( ID_TRAFO, VON,  NAME_ORT ) VALUES( '{0}', TO_DATE( '{1}', 'DD.MM.YYYY'), '{2}' )",
                    m_TrafoId, DateTime.Now.ToShortDateString(), m_cbOrt.Text.Replace( "'", "''" ) );
                zAktionen.Add( zSQL );
            }

            //
            // Umzug in die Datenbank eintragen...
            //
            if ( !this.fgNurBegleitscheinAusgeben )
            {
                // The statements run in list order (status, ID_ORT, history close, history
                // insert); the first failing one rolls everything back and the rest are skipped.
                m_FormHaupt.m_DB.TransaktionBeginnen();
                bool commit = true;
                foreach ( var aktion in zAktionen )
                {
                    if ( !m_FormHaupt.m_DB.SQLAktion( aktion ) )
                    {
                        commit = false;
                        m_FormHaupt.m_DB.TransaktionAbbrechen();
                        break;
                    }
                }
                // After a rollback no message is shown, and the form still closes further down.
                if ( commit )
                {
                    m_FormHaupt.m_DB.TransaktionBeenden();

                    MessageBox.Show( "Trafo erfolgreich umgezogen",
                        "Mitteilung",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk );

                    // Reloads the grid and passes the transformer ID so the moved row can be shown
                    // again.
                    m_FormHaupt.DataGridFuellen( m_TrafoId, true );
                }
            }

            // Reached after a commit, after a rollback, and when only the checkbox flag was set,
            // so the form closes in each of these cases.
            FormSchliessen();
        }
    }
}
