/*
 * Builds a fixed-size dialog in code that asks for three table-name suffixes. On OK it creates the
 * matching Oracle tables in the schema m_DBBenutzer. OK, cancel and closing the window all end the
 * same way: close the database, close the form, write the end marker, close the log, and open the
 * log in Notepad once if a warning was flagged. The second part loads the history of one field of
 * one record into m_Daten. It first checks a configuration table for hierarchies containing the
 * field, and when one exists the flat history query is skipped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using SYVELIO;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.LookAndFeel;
using System.Linq;
using DevExpress.XtraGrid.Columns;

namespace QuataNia
{
    public partial class Historisierung
    {
        #region Initialisierung Form
        /// <summary>
        /// Creates the dialog and all its controls, and returns false after logging a warning if
        /// any step throws. The form is shown before its children are added, so a failure midway
        /// leaves a partly built, visible form in m_FormInstallation.
        /// </summary>
        private bool FormInstallationAufbauen()
        {
            try
            {
                // Fixed layout sizes in pixels: an 800 by 200 dialog, a 20 pixel margin, a 120
                // pixel parameter box and 30 pixel buttons. Every position below is derived from
                // these and from the widths of controls placed earlier, so changing one value
                // moves everything after it.
                int l_iHoeheFormDatenaustausch = 200;
                int l_iBreiteFormDatenaustausch = 800;
                int l_iBreiteRand = 20;
                int l_iHoeheZeileBreite = 20;
                int l_iBreiteZeileLinks = 10;
                int l_iHoeheZeileDazwischen = 10;
                int l_iBreiteZeile1 = 200;
                int l_iBreiteZeile2 = 250;
                int l_iHoeheParameter = 120;
                int l_iHoeheButton = 30;

                #region Datenaustausch Form
                m_FormInstallation = new Form();
                m_FormInstallation.Name = "FormHistorisierungInstallation";
                m_FormInstallation.MaximizeBox = false;
                m_FormInstallation.MinimizeBox = false;
                // Equal minimum and maximum sizes fix the dialog at 800 by 200, so the computed
                // layout cannot be stretched.
                m_FormInstallation.MaximumSize = new Size(l_iBreiteFormDatenaustausch, l_iHoeheFormDatenaustausch);
                m_FormInstallation.MinimumSize = new Size(l_iBreiteFormDatenaustausch, l_iHoeheFormDatenaustausch);
                m_FormInstallation.SizeGripStyle = SizeGripStyle.Hide;
                m_FormInstallation.Text = "Leerrohrverwaltung einrichten";
                m_FormInstallation.Icon = syneVo.Properties.Resources.Home;
                m_FormInstallation.Show();
                m_FormInstallation.Size = new Size(l_iBreiteFormDatenaustausch, l_iHoeheFormDatenaustausch); // Befehl ist notwendig, damit das Form auch die gewünschte Größe bekommt
                // Closing by the title bar runs the same cleanup as cancel. FormSchliessen
                // detaches this handler before it closes the form itself.
                m_FormInstallation.FormClosing += FormInstallation_Close;
                #endregion

                #region Parameter
                // The group box width is set only after its last text box is placed, at the end of
                // this region.
                m_Parameter = new GroupBox();
                m_Parameter.Text = "Parameter";
                m_Parameter.Location = new Point(l_iBreiteRand, l_iHoeheZeileBreite);
                m_Parameter.Height = l_iHoeheParameter;
                m_FormInstallation.Controls.Add(m_Parameter);

                //Tabelle Historisierung
                m_lblTabelleHist = new Label();
                m_lblTabelleHist.Location = new Point(l_iBreiteRand, l_iHoeheZeileBreite);
                m_lblTabelleHist.Text = "Tabelle Historisierung*:";
                m_lblTabelleHist.AutoSize = true;
                m_Parameter.Controls.Add(m_lblTabelleHist);

                // The label shows the T_ prefix that HoleORATabellenSQL puts before the entered
                // name. The text box starts exactly where this auto-sized label ends.
                m_lblPraefixHist = new Label();
                m_lblPraefixHist.Location = new Point(l_iBreiteZeile1, m_lblTabelleHist.Location.Y);
                m_lblPraefixHist.Text = "T_";
                m_lblPraefixHist.AutoSize = true;
                m_Parameter.Controls.Add(m_lblPraefixHist);

                m_tbTabelleHist = new TextBox();
                m_tbTabelleHist.Location = new Point(m_lblPraefixHist.Location.X + m_lblPraefixHist.Width, m_lblPraefixHist.Location.Y);
                m_tbTabelleHist.Width = l_iBreiteZeile2;
                // Default suffix: with it the created table is T_VWG_HISTORISIERUNG, with index
                // and key constraint PK_VWG_HISTORISIERUNG, in schema m_DBBenutzer.
                m_tbTabelleHist.Text = "VWG_HISTORISIERUNG";
                m_Parameter.Controls.Add(m_tbTabelleHist);

                //Tabelle Archivierung
                m_lblTabelleArchiv = new Label();
                // Each row starts 10 pixels below the bottom of the previous text box, so the
                // spacing holds whatever height the text boxes take.
                m_lblTabelleArchiv.Location = new Point(l_iBreiteRand, m_tbTabelleHist.Location.Y + m_tbTabelleHist.Height + l_iHoeheZeileDazwischen);
                m_lblTabelleArchiv.Text = "Tabelle Archivierung*:";
                m_lblTabelleArchiv.AutoSize = true;
                m_Parameter.Controls.Add(m_lblTabelleArchiv);

                m_lblPraefixArchiv = new Label();
                m_lblPraefixArchiv.Location = new Point(l_iBreiteZeile1, m_lblTabelleArchiv.Location.Y);
                m_lblPraefixArchiv.Text = "T_";
                m_lblPraefixArchiv.AutoSize = true;
                m_Parameter.Controls.Add(m_lblPraefixArchiv);

                m_tbTabelleArchiv = new TextBox();
                m_tbTabelleArchiv.Location = new Point(m_lblPraefixArchiv.Location.X + m_lblPraefixArchiv.Width, m_lblPraefixArchiv.Location.Y);
                m_tbTabelleArchiv.Width = l_iBreiteZeile2;
                m_tbTabelleArchiv.Text = "VWG_ARCHIVIERUNG";
                m_Parameter.Controls.Add(m_tbTabelleArchiv);

                //Tabelle Schnappschüsse
                m_lblTabelleSchnappschuesse = new Label();
                m_lblTabelleSchnappschuesse.Location = new Point(l_iBreiteRand, m_tbTabelleArchiv.Location.Y + m_tbTabelleArchiv.Height + l_iHoeheZeileDazwischen);
                m_lblTabelleSchnappschuesse.Text = "Tabelle Schnappschüsse*:";
                m_lblTabelleSchnappschuesse.AutoSize = true;
                m_Parameter.Controls.Add(m_lblTabelleSchnappschuesse);

                m_lblPraefixSchnappschuesse = new Label();
                m_lblPraefixSchnappschuesse.Location = new Point(l_iBreiteZeile1, m_lblTabelleSchnappschuesse.Location.Y);
                m_lblPraefixSchnappschuesse.Text = "T_";
                m_lblPraefixSchnappschuesse.AutoSize = true;
                m_Parameter.Controls.Add(m_lblPraefixSchnappschuesse);

                m_tbTabelleSchnappschuesse = new TextBox();
                m_tbTabelleSchnappschuesse.Location = new Point(m_lblPraefixSchnappschuesse.Location.X + m_lblPraefixSchnappschuesse.Width, m_lblPraefixSchnappschuesse.Location.Y);
                m_tbTabelleSchnappschuesse.Width = l_iBreiteZeile2;
                m_tbTabelleSchnappschuesse.Text = "VWG_SCHNAPPSCHUSS";
                m_Parameter.Controls.Add(m_tbTabelleSchnappschuesse);

                // The group box ends 20 pixels past the right edge of the last text box. The three
                // rows are built alike, so this width covers every row.
                m_Parameter.Width = m_tbTabelleSchnappschuesse.Location.X + m_tbTabelleSchnappschuesse.Width + l_iBreiteRand;
                #endregion

                #region OK
                m_btnOK = new Button();
                // OK sits 10 pixels right of the group box, at y = 20 + 10 / 2 = 25.
                m_btnOK.Location = new Point(m_Parameter.Location.X + m_Parameter.Width + l_iBreiteZeileLinks, l_iHoeheZeileBreite + l_iHoeheZeileDazwischen / 2);
                m_btnOK.Click += new EventHandler(btnOK_Click);
                // OK fills the remaining width: client width minus group width, minus two 20 pixel
                // margins, minus the 10 pixel gap.
                m_btnOK.Width = m_FormInstallation.ClientSize.Width - m_Parameter.Width - 2 * l_iBreiteRand - l_iBreiteZeileLinks;
                m_btnOK.Height = l_iHoeheButton;
                m_btnOK.Text = "OK";
                m_FormInstallation.Controls.Add(m_btnOK);
                #endregion

                #region Abbrechen
                m_btnAbbrechen = new Button();
                // Cancel lies 10 pixels below OK and has the same x and width.
                m_btnAbbrechen.Location = new Point(m_btnOK.Location.X, m_btnOK.Location.Y + m_btnOK.Height + l_iHoeheZeileDazwischen);
                m_btnAbbrechen.Click += new EventHandler(btnAbbrechen_Click);
                m_btnAbbrechen.Width = m_btnOK.Width;
                m_btnAbbrechen.Height = l_iHoeheButton;
                m_btnAbbrechen.Text = "Abbrechen";
                m_FormInstallation.Controls.Add(m_btnAbbrechen);
                #endregion

                #region Logo
                m_Logo = new PictureBox();
                m_Logo.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
                m_Logo.Image = syneVo.Properties.Resources.Cosl_Sys3;
                // The 30 by 30 logo is right-aligned with the cancel button and sits 10 pixels
                // below it. The bottom-right anchor keeps it at that corner if the client area
                // changes.
                m_Logo.Location = new Point(m_btnAbbrechen.Location.X + m_btnAbbrechen.Width - l_iHoeheButton, m_btnAbbrechen.Location.Y + m_btnAbbrechen.Height + l_iHoeheZeileDazwischen);
                m_Logo.Name = "pictureBox";
                m_Logo.Size = new System.Drawing.Size(l_iHoeheButton, l_iHoeheButton);
                m_Logo.SizeMode = PictureBoxSizeMode.CenterImage;
                m_Logo.TabIndex = 3;
                m_Logo.TabStop = false;
                m_Logo.SizeMode = PictureBoxSizeMode.StretchImage;
                m_FormInstallation.Controls.Add(m_Logo);
                #endregion


                // FormSchliessen passes the same form and m_DBParaKunde to FormPositionSchreiben,
                // so these two calls pair the dialog position on open and close.
                syneVo.DiensteAllgemein.FormPositionLesen(m_FormInstallation, m_FormHaupt.m_DBParaKunde);
            }
            catch (Exception ex)
            {
                // m_Log may be null, so every log call is guarded. The failure itself is reported
                // only through the return value.
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("Beim Erzeugen der Form ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{0}\r\n", ex.ToString()));

                return false;
            }

            return true;
        }
        /// <summary>
        /// Runs the whole installation: check the mandatory fields, create the tables if the
        /// connection is open, then run the same close sequence as Beenden, with a success message
        /// only when no warning was flagged. m_DB must be set when the button is clicked, because
        /// its connection state is read without a null check, and DBSchliessen sets it to null
        /// afterwards.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {

            #region Pflichtfelder prüfen
            // Returning here keeps the dialog and the connection open, so the user can fill the
            // fields and press OK again.
            if (PflichtFelderGefuellt() == false)
            {
                MeldungsFenster.Zeigen("Bitte füllen Sie die mit * gekennzeichneten Felder!");
                return;
            }
            #endregion

            // The wait cursor covers table creation and cleanup, and is reset when the using block
            // ends, even if a step throws.
            using (new WarteMausZeiger(m_FormHaupt))
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("--- Beginne Historisierung Einrichtung ---"));

                // A closed connection skips table creation but still runs the full cleanup below.
                // m_FgZeigeLog is set so the log is shown.
                if (m_DB.Verbindung.State != ConnectionState.Open)
                {
                    if (m_Log != null)
                        m_Log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("Datenbank ist nicht geoeffnet!"));
                    m_fgZeigeLog = true;
                }
                else
                {
                    if (!LegeORATabellenAn())
                    {
                        if (m_Log != null)
                            m_Log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("Beim Einrichten der Historisierung ist ein Fehler aufgetreten!"));
                        m_fgZeigeLog = true;
                    }
                }

                // The database is closed before the form, and both are attempted whatever happened
                // before. Each failure only sets m_fgZeigeLog.
                if (!DBSchliessen())
                {
                    if (m_Log != null)
                        m_Log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("Beim Schliessen der Datenbank ist ein Fehler aufgetreten!"));
                    m_fgZeigeLog = true;
                }

                if (!FormSchliessen())
                {
                    if (m_Log != null)
                        m_Log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("Beim Schliessen der Form ist ein Fehler aufgetreten!"));
                    m_fgZeigeLog = true;
                }

                // The end marker is written and the log closed before Notepad is started on
                // m_LogDateiPfad.
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("--- Ende Historisierung Einrichtung ---"));
                if (m_Log != null)
                    m_Log.Schliessen();

                // m_fgLogAngezeigt keeps notepad from opening more than once per run.
                if (m_Log != null && m_fgZeigeLog && !m_fgLogAngezeigt)
                {
                    m_fgLogAngezeigt = true;
                    Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
                }
                // m_fgZeigeLog is a field this method sets but never clears, so a warning flagged
                // earlier on the same object also suppresses this message.
                if (!m_fgZeigeLog)
                {
                    MeldungsFenster.Zeigen("Tabellen installiert.");
                }
            }
        }
        /// <summary>
        /// Cancel creates no tables; it only runs the shared close sequence.
        /// </summary>
        private void btnAbbrechen_Click(object sender, EventArgs e)
        {
            Beenden();
        }

        /// <summary>
        /// Fires only for closes not started by FormSchliessen, because that method removes this
        /// handler before calling Close.
        /// </summary>
        private void FormInstallation_Close(object sender, FormClosingEventArgs e)
        {
            Beenden();
        }

        /// <summary>
        /// All three suffix boxes must contain a non-whitespace character; whitespace-only input
        /// such as "  " counts as empty. The fixed T_ prefix is not checked.
        /// </summary>
        private bool PflichtFelderGefuellt()
        {
            Boolean l_fgPflichtdatenOk = true;
            if (String.IsNullOrWhiteSpace(m_tbTabelleHist.Text) || String.IsNullOrWhiteSpace(m_tbTabelleArchiv.Text) || String.IsNullOrWhiteSpace(m_tbTabelleSchnappschuesse.Text))
                l_fgPflichtdatenOk = false;
            return l_fgPflichtdatenOk;
        }

        #endregion

        #region ORA-Tabellen anlegen
        /// <summary>
        /// SQLsAusfuehren takes no arguments, so the statement list reaches it only through the
        /// field m_SQLs, which must be filled first. Success is logged only when SQLsAusfuehren
        /// returns true.
        /// </summary>
        private bool LegeORATabellenAn()
        {
            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("- ORACLE-Tabellen anlegen -"));

            m_SQLs = HoleORATabellenSQL();
            if (!SQLsAusfuehren())
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("Fehler beim Ausführen der SQLs!"));
                return false;
            }

            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("- ORACLE-Tabellen erfolgreich angelegt."));
            return true;
        }

        /// <summary>
        /// Fills one DDL script with the schema m_DBBenutzer ({0}) and the three suffixes ({1}
        /// history, {2} archive, {3} snapshot), then splits it at every semicolon. Each table
        /// yields four statements: CREATE TABLE, CREATE UNIQUE INDEX, ADD CONSTRAINT primary key
        /// with USING INDEX, and MODIFY ID_GUID NOT NULL, twelve in all. The unique index is
        /// created before the constraint that uses it. The snapshot table adds BEZEICHNER_WERT,
        /// FELD_GRUPPE and FELD_INDEX.
        /// </summary>
        private List<string> HoleORATabellenSQL()
        {
            List<string> l_SQLs = new List<string>();
            // The entered text is inserted as is between fixed prefixes: suffix VWG_ARCHIVIERUNG
            // gives table schema.T_VWG_ARCHIVIERUNG and index and constraint PK_VWG_ARCHIVIERUNG.
            // ID_GUID defaults to a hex string of SYS_GUID.
            string[] l_SQL = string.Format(@"
--------------------------------------------------------
--  DDL for Table T_{1}
--------------------------------------------------------

  CREATE TABLE {0}.T_{1} 
   (	ID_GUID VARCHAR2(50 BYTE) DEFAULT RAWTOHEX(SYS_GUID()), 
	DATENQUELLE VARCHAR2(255 BYTE), 
	TABELLE VARCHAR2(255 BYTE), 
	ID_UDV_TABELLE VARCHAR2(4000 BYTE), 
	ID_DATENSATZ VARCHAR2(255 BYTE), 
	BEZEICHNER_DATENSATZ VARCHAR2(4000 BYTE), 
	FELD VARCHAR2(510 BYTE), 
	FELD_ALIAS VARCHAR2(4000 BYTE), 
	WERT VARCHAR2(4000 BYTE), 
	AKTION VARCHAR2(4000 BYTE), 
	ART VARCHAR2(4000 BYTE), 
    HERKUNFT VARCHAR2(510 BYTE),
	DATUM DATE, 
	UHRZEIT VARCHAR2(4000 BYTE), 
	BENUTZER VARCHAR2(4000 BYTE), 
	ID_TRANSAKTION VARCHAR2(255 BYTE), 
	NR_TRANSAKTION NUMBER, 
	BEMERKUNGEN VARCHAR2(4000 BYTE)
   ) ;
--------------------------------------------------------
--  DDL for Index PK_{1}
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.PK_{1} ON {0}.T_{1} (ID_GUID) 
  ;
--------------------------------------------------------
--  Constraints for Table T_{1}
--------------------------------------------------------

  ALTER TABLE {0}.T_{1} ADD CONSTRAINT PK_{1} PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T_{1} MODIFY (ID_GUID NOT NULL ENABLE);




--------------------------------------------------------
--  DDL for Table T_{2}
--------------------------------------------------------

  CREATE TABLE {0}.T_{2} 
   (	ID_GUID VARCHAR2(50 BYTE) DEFAULT RAWTOHEX(SYS_GUID()), 
	DATENQUELLE VARCHAR2(255 BYTE), 
	TABELLE VARCHAR2(255 BYTE), 
	ID_UDV_TABELLE VARCHAR2(4000 BYTE), 
	ID_DATENSATZ VARCHAR2(255 BYTE), 
	BEZEICHNER_DATENSATZ VARCHAR2(4000 BYTE), 
	FELD VARCHAR2(510 BYTE), 
	FELD_ALIAS VARCHAR2(4000 BYTE), 
	WERT VARCHAR2(4000 BYTE), 
	AKTION VARCHAR2(4000 BYTE), 
	ART VARCHAR2(4000 BYTE), 
    HERKUNFT VARCHAR2(510 BYTE),
	DATUM DATE, 
	UHRZEIT VARCHAR2(4000 BYTE), 
	BENUTZER VARCHAR2(4000 BYTE), 
	ID_TRANSAKTION VARCHAR2(255 BYTE), 
	NR_TRANSAKTION NUMBER, 
	BEMERKUNGEN VARCHAR2(4000 BYTE)
   ) ;
--------------------------------------------------------
--  DDL for Index PK_{2}
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.PK_{2} ON {0}.T_{2} (ID_GUID) 
  ;
--------------------------------------------------------
--  Constraints for Table T_{2}
--------------------------------------------------------

  ALTER TABLE {0}.T_{2} ADD CONSTRAINT PK_{2} PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T_{2} MODIFY (ID_GUID NOT NULL ENABLE);

--------------------------------------------------------
--  DDL for Table T_{3}
--------------------------------------------------------

  CREATE TABLE {0}.T_{3} 
   (	ID_GUID VARCHAR2(50 BYTE) DEFAULT RAWTOHEX(SYS_GUID()), 
	DATENQUELLE VARCHAR2(255 BYTE), 
	TABELLE VARCHAR2(255 BYTE), 
	ID_UDV_TABELLE VARCHAR2(4000 BYTE), 
	ID_DATENSATZ VARCHAR2(255 BYTE), 
	BEZEICHNER_DATENSATZ VARCHAR2(4000 BYTE), 
	BEZEICHNER_WERT VARCHAR2(4000 BYTE), 
	FELD VARCHAR2(510 BYTE), 
	FELD_ALIAS VARCHAR2(4000 BYTE), 
	FELD_GRUPPE VARCHAR2(4000 BYTE), 
	FELD_INDEX NUMBER, 
	WERT VARCHAR2(4000 BYTE), 
	AKTION VARCHAR2(4000 BYTE), 
	ART VARCHAR2(4000 BYTE), 
	HERKUNFT VARCHAR2(510 BYTE), 
	DATUM DATE, 
	UHRZEIT VARCHAR2(4000 BYTE), 
	BENUTZER VARCHAR2(4000 BYTE), 
	ID_TRANSAKTION VARCHAR2(255 BYTE), 
	NR_TRANSAKTION NUMBER, 
	BEMERKUNGEN VARCHAR2(4000 BYTE)
   ) ;
--------------------------------------------------------
--  DDL for Index PK_{3}
--------------------------------------------------------

  CREATE UNIQUE INDEX {0}.PK_{3} ON {0}.T_{3} (ID_GUID) 
  ;
--------------------------------------------------------
--  Constraints for Table T_{3}
--------------------------------------------------------

  ALTER TABLE {0}.T_{3} ADD CONSTRAINT PK_{3} PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
  ALTER TABLE {0}.T_{3} MODIFY (ID_GUID NOT NULL ENABLE);

", m_DBBenutzer, m_tbTabelleHist.Text, m_tbTabelleArchiv.Text, m_tbTabelleSchnappschuesse.Text).Split(';');
            // The text after the last semicolon holds only whitespace and is dropped. The other
            // pieces keep their leading "--" header lines, since they are trimmed only of outer
            // whitespace.
            foreach (string l_sSQL in l_SQL)
            {
                if (!string.IsNullOrWhiteSpace(l_sSQL))
                {
                    l_SQLs.Add(l_sSQL.Trim());
                }
            }
            return l_SQLs;
        }
        #endregion

        #region Schliessen
        /// <summary>
        /// Saves the form position, then detaches FormInstallation_Close before Close so that
        /// closing from here does not run Beenden again. Finally it sets the field to null. A throw
        /// at any step returns false and may leave the field set.
        /// </summary>
        private bool FormSchliessen()
        {
			try
			{
                syneVo.DiensteAllgemein.FormPositionSchreiben(m_FormInstallation, m_FormHaupt.m_DBParaKunde);
                m_FormInstallation.FormClosing -= FormInstallation_Close;
                m_FormInstallation.Close();
				m_FormInstallation = null;
            }
			catch (Exception ex)
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("Beim Schliessen der Form ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{0}\r\n", ex.ToString()));

				return false;
			}

			return true;
		}

        /// <summary>
        /// m_DB is set to null only after a successful close. When Schliessen throws, the reference
        /// stays and false is returned. With m_DB already null, a call does nothing and returns
        /// true.
        /// </summary>
        private bool DBSchliessen()
        {
            try
            {
                if (m_DB != null)
                    m_DB.Schliessen();
            }
            catch (Exception ex)
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("Beim Schliessen der Datenbank ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{0}\r\n", ex.ToString()));
                return false;
            }
            m_DB = null;
            return true;
        }

        /// <summary>
        /// Shared cleanup for cancel and title-bar close, in the same order as the end of
        /// btnOK_Click but without table creation or the success message. m_fgLogAngezeigt is
        /// checked first and set before Notepad starts, so the log opens at most once per object.
        /// </summary>
        private void Beenden()
        {
            if (!DBSchliessen())
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("Beim Schliessen der Datenbank ist ein Fehler aufgetreten!"));
                m_fgZeigeLog = true;
            }

            if (!FormSchliessen())
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("Beim Schliessen der Form ist ein Fehler aufgetreten!"));
                m_fgZeigeLog = true;
            }

            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("--- Ende Historisierung Einrichtung ---"));
            if (m_Log != null)
                m_Log.Schliessen();

            if (m_Log != null && m_fgZeigeLog && !m_fgLogAngezeigt)
            {
                m_fgLogAngezeigt = true;
                Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
            }
        }


        #endregion

        #region Historie

        /// <summary>
        /// Rebuilds m_Daten, newest first, with the history of field m_FeldName for record
        /// m_DatensatzId. When HierarchieVorhanden finds a hierarchy containing the field,
        /// ErmittleHierarchie fills the data instead and its result is returned. Any failed step
        /// returns false and leaves m_Daten with the rows gathered so far.
        /// </summary>
        private bool HoleDatenHistorie()
        {
            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Hole Daten Historie."));

            // An existing list is reused and cleared, so any holder of a reference to it sees it
            // emptied.
            if (m_Daten != null)
                m_Daten.Clear();
            else
                m_Daten = new List<syneVo.FormHaupt.DatensatzHist>();

            if (!HierarchieVorhanden())
            {
                MeldungsFenster.Zeigen(string.Format("Hierarchie prüfen fehlgeschlagen!"));
                return false;
            }

            // HierarchieVorhanden has just set m_fgHierarchie, so this branch reflects the current
            // table and field.
            if (m_fgHierarchie)
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Hierarchie vorhanden."));

                if (!ErmittleHierarchie())
                {
                    MeldungsFenster.Zeigen(string.Format("Hierarchie ermitteln fehlgeschlagen!"));
                    return false;
                }
                else
                    return true;
            }

            // Each filter value is passed by reference to GibSQLFeldwert as a String for the
            // history DBMS and replaced by the result. Any false return ends the method before the
            // query runs.
            String l_sDatenQuelle = m_FormHaupt.m_TabellenInfo.DatenQuelle;
            if (!m_FormHaupt.GibSQLFeldwert(ref l_sDatenQuelle, m_DBMSHist, "String")) return false;

            String l_sTabelle = m_FormHaupt.m_TabellenInfo.Tabelle;
            if (!m_FormHaupt.GibSQLFeldwert(ref l_sTabelle, m_DBMSHist, "String")) return false;

            String l_sFeld = m_FeldName;
            if (!m_FormHaupt.GibSQLFeldwert(ref l_sFeld, m_DBMSHist, "String")) return false;

            // m_FI holds the field info, and its Referenz_SQL decides for each row whether a
            // reference lookup runs.
            m_FI = (syneVo.FeldInfo)m_FormHaupt.m_MapFeldInfo[m_FeldName];

            // A record id wrapped in single quotes is unwrapped and its doubled quotes undone
            // before GibSQLFeldwert, so 'A''B' becomes A'B. A lone quote of length 1 is left as it
            // is.
            String l_sId = m_DatensatzId ?? "";
            if (l_sId.Length > 1 && l_sId.StartsWith("'") && l_sId.EndsWith("'"))
                l_sId = l_sId.Substring(1, l_sId.Length - 2).Replace("''", "'");
            if (!m_FormHaupt.GibSQLFeldwert(ref l_sId, m_DBMSHist, "String")) return false;

            // Backticks mark identifiers and are swapped below per DBMS. The history table name
            // from m_TabellenInfo is inserted without GibSQLFeldwert. Sorting by DATUM, then
            // UHRZEIT, both descending, puts the newest entries first.
            String l_sSQL = string.Format(@"
SELECT
  `ID_UDV_TABELLE`,
  `BEZEICHNER_DATENSATZ`,
  `FELD_ALIAS`,
  `WERT`,
  `AKTION`,
  `ART`,
  `DATUM`,
  `UHRZEIT`,
  `BENUTZER`,
  `BEMERKUNGEN`
FROM
  {0}
WHERE
  `DATENQUELLE` = {1}
  AND `TABELLE` = {2}
  AND `ID_DATENSATZ` = {3}
  AND `FELD` = {4}
ORDER BY
  `DATUM` DESC,
  `UHRZEIT` DESC",
                m_FormHaupt.m_TabellenInfo.Tabelle_Historisierung, l_sDatenQuelle, l_sTabelle, l_sId, l_sFeld);
            // Oracle, Postgres and SQLite get double-quoted identifiers; any other DBMS keeps the
            // backticks.
            if (m_DBMSHist == syneVo.DBMS.Oracle) l_sSQL = l_sSQL.Replace("`", "\"");
            else if (m_DBMSHist == syneVo.DBMS.Postgres || m_DBMSHist == syneVo.DBMS.SQLite) l_sSQL = l_sSQL.Replace("`", "\"");

            // If the query fails, any reader left open is closed before returning false.
            if (!m_DBHist.SQLAbfrage(l_sSQL))
            {
                if (m_DBHist.Reader != null)
                    if (!m_DBHist.Reader.IsClosed)
                        m_DBHist.Reader.Close();
                return false;
            }

            if (m_DBHist.Reader.HasRows)
            {
                while (m_DBHist.Reader.Read())
                {
                    syneVo.FormHaupt.DatensatzHist l_DZH = new syneVo.FormHaupt.DatensatzHist();

                    // Data source, table, record id and field come from the current context, not
                    // from the row, since the WHERE clause already matched them. The id stored is
                    // the original m_DatensatzId, quotes included, not the unwrapped l_sId.
                    l_DZH.m_Datenquelle = m_FormHaupt.m_TabellenInfo.DatenQuelle;
                    l_DZH.m_Tabelle = m_FormHaupt.m_TabellenInfo.Tabelle;
                    l_DZH.m_UDVTabId = m_DBHist.Reader["ID_UDV_TABELLE"].ToString().Trim();
                    l_DZH.m_DatensatzId = m_DatensatzId;
                    l_DZH.m_DatensatzBezeichner = m_DBHist.Reader["BEZEICHNER_DATENSATZ"].ToString().Trim();
                    l_DZH.m_Feld = m_FeldName;
                    l_DZH.m_FeldAlias = m_DBHist.Reader["FELD_ALIAS"].ToString().Trim();
                    // m_Schluessel and m_Wert both start as the stored WERT. For fields with
                    // Referenz_SQL, HoleReferenzWert receives both by reference and may change
                    // them.
                    l_DZH.m_Schluessel = m_DBHist.Reader["WERT"].ToString().Trim();
                    l_DZH.m_Wert = l_DZH.m_Schluessel;
                    l_DZH.m_Aktion = m_DBHist.Reader["AKTION"].ToString().Trim();
                    l_DZH.m_Art = m_DBHist.Reader["ART"].ToString().Trim();
                    // DATUM is read as text, parsed with Convert.ToDateTime under the current
                    // culture, and written as day.month.four-digit year. The time part is dropped
                    // here; UHRZEIT supplies the time as its own column.
                    DateTime l_dat = Convert.ToDateTime(m_DBHist.Reader["DATUM"].ToString().Trim());
                    l_DZH.m_Datum = l_dat.ToString("dd.MM.yyyy");
                    l_DZH.m_Uhrzeit = m_DBHist.Reader["UHRZEIT"].ToString().Trim();
                    l_DZH.m_Benutzer = m_DBHist.Reader["BENUTZER"].ToString().Trim();
                    l_DZH.m_Bemerkungen = m_DBHist.Reader["BEMERKUNGEN"].ToString().Trim();

                    if (!String.IsNullOrWhiteSpace(m_FI.Referenz_SQL))
                    {
                        // A failed lookup stops the whole load with a message. Rows added before
                        // it stay in m_Daten.
                        if (!HoleReferenzWert(m_FI, ref l_DZH.m_Schluessel, ref l_DZH.m_Wert))
                        {
                            MeldungsFenster.Zeigen(string.Format("Referenzwert konnte nicht ermittelt werden!"));
                            return false;
                        }
                        else
                        {
                            if (m_Log != null)
                                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Schluessel: {0}", l_DZH.m_Schluessel));
                            if (m_Log != null)
                                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Wert: {0}", l_DZH.m_Wert));
                        }
                    }

                    m_Daten.Add(l_DZH);
                }
            }

            // The reader is also closed when the query returned no rows.
            if (m_DBHist.Reader != null)
                if (!m_DBHist.Reader.IsClosed)
                    m_DBHist.Reader.Close();

            return true;
        }

        /// <summary>
        /// Sets m_fgHierarchie and refills m_Hierarchien for the current table and field from
        /// T_Sachdaten_Felder_Hierarchie through m_DBPara, using two queries: first the names of
        /// all hierarchies that list this field, then every level of those hierarchies. It returns
        /// false only when a query fails; true with m_fgHierarchie false means no hierarchy
        /// applies.
        /// </summary>
        private bool HierarchieVorhanden()
        {
            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Pruefe Hierarchie vorhanden."));

            // m_Hierarchien is replaced by a new list on every call, even when a later query
            // fails.
            m_Hierarchien = new List<HierarchieDaten>();

            List<string> l_Namen = new List<string>();

            // Quotes in the field name are doubled, so A'B becomes 'A''B'; the table id is
            // inserted as is. DISTINCT returns each hierarchy name once, however many of its
            // levels contain the field.
            String l_sSQL = string.Format("SELECT DISTINCT `Name` FROM `T_Sachdaten_Felder_Hierarchie` WHERE `TabellenId` = '{0}' AND `FeldName` = '{1}' ORDER BY 1", m_FormHaupt.m_TabellenInfo.Id, (m_FeldName ?? "").Replace("'", "''"));
            if (!m_DBPara.SQLAbfrage(l_sSQL))
            {
                if (m_DBPara.Reader != null)
                    if (!m_DBPara.Reader.IsClosed)
                        m_DBPara.Reader.Close();
                return false;
            }

            if (m_DBPara.Reader.HasRows)
            {
                while (m_DBPara.Reader.Read())
                {
                    string l_sName = m_DBPara.Reader[0].ToString().Trim();
                    if (!string.IsNullOrWhiteSpace(l_sName))
                        l_Namen.Add(l_sName);
                }
            }
            else
            {
                // With no hierarchy rows the method resets m_fgHierarchie and returns true.
                m_fgHierarchie = false;
                if (m_DBPara.Reader != null)
                    if (!m_DBPara.Reader.IsClosed)
                        m_DBPara.Reader.Close();
                return true;
            }

            // Blank names are skipped while reading, so rows can exist and still leave l_Namen
            // empty, which also means no hierarchy.
            string l_sNamen = "";
            if (l_Namen.Count < 1)
            {
                m_fgHierarchie = false;
                return true;
            }
            else
            {
                m_fgHierarchie = true;
                // Builds the IN list by quoting each name and doubling its quotes: names X and Y'Z
                // give 'X','Y''Z'.
                foreach (string l_sName in l_Namen)
                {
                    if (String.IsNullOrWhiteSpace(l_sNamen))
                        l_sNamen = "'" + l_sName.Replace("'", "''") + "'";
                    else
                        l_sNamen = l_sNamen + ",'" + l_sName.Replace("'", "''") + "'";
                }
            }
            // This query filters by hierarchy name only, not by field, so it returns every level
            // of each hierarchy, including levels for other fields. ORDER BY 1, 2 groups the rows
            // by name and orders each group by Stufe.
            l_sSQL = string.Format("SELECT `Name`, `Stufe`, `FeldName`, `Historie_SQL_Auswahl`, `Historie_ReferenzFeld` FROM `T_Sachdaten_Felder_Hierarchie` WHERE `TabellenId` = '{0}' AND `Name` IN ({1}) ORDER BY 1, 2", m_FormHaupt.m_TabellenInfo.Id, l_sNamen);
            if (!m_DBPara.SQLAbfrage(l_sSQL))
            {
                if (m_DBPara.Reader != null)
                    if (!m_DBPara.Reader.IsClosed)
                        m_DBPara.Reader.Close();
                return false;
            }

            if (m_DBPara.Reader.HasRows)
            {
                while (m_DBPara.Reader.Read())
                {
                    HierarchieDaten l_HD = new HierarchieDaten();

                    l_HD.m_Name = m_DBPara.Reader["Name"].ToString().Trim();
                    l_HD.m_FeldName = m_DBPara.Reader["FeldName"].ToString().Trim();
                    l_HD.m_SQL = m_DBPara.Reader["Historie_SQL_Auswahl"].ToString().Trim();
                    l_HD.m_ReferenzFeld = m_DBPara.Reader["Historie_ReferenzFeld"].ToString().Trim();

                    // The alias comes from the main form's field map. When the lookup yields null,
                    // the alias stays unset.
                    syneVo.FeldInfo l_FI = (syneVo.FeldInfo)m_FormHaupt.m_MapFeldInfo[l_HD.m_FeldName];
                    if (l_FI != null)
                        l_HD.m_FeldAlias = l_FI.FeldAlias;

                    m_Hierarchien.Add(l_HD);

                    // m_fgReferenz is set to true here once any level names a reference field, and
                    // nothing in this method sets it back to false.
                    if (!string.IsNullOrWhiteSpace(l_HD.m_ReferenzFeld))
                        m_fgReferenz = true;
                }
            }

            if (m_DBPara.Reader != null)
                if (!m_DBPara.Reader.IsClosed)
                    m_DBPara.Reader.Close();

            return true;
        }
        #endregion
    }
}
