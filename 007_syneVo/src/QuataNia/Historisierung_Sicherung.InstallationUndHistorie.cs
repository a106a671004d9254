/*
 * Builds a small WinForms dialog that creates the history, archive and snapshot tables in an
 * Oracle schema, and loads the change history of one field of one record. FormInstallationAufbauen
 * lays out the dialog. OK checks the three names, has HoleORATabellenSQL turn them into twelve DDL
 * statements stored in m_SQLs for SQLsAusfuehren, and then closes the database, the form and the
 * log in that order. Cancel and closing the window go through Beenden for the same shutdown, and
 * the m_fgZeigeLog and m_fgLogAngezeigt fields decide whether the log file opens in Notepad.
 * HoleDatenHistorie first asks HierarchieVorhanden whether the field belongs to a hierarchy in the
 * parameter database, and queries the history table directly only when it does not.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using syneVo;

namespace QuataNia
{
    public partial class Historisierung_Sicherung
    {
        /// <summary>
        /// Creates the dialog, shows it, and then places each control relative to controls made
        /// before it, so moving one shifts the ones after it. Size is built as (intFormHoehe,
        /// intFormBreite), which gives a window 800 pixels wide and 200 high, fixed by equal
        /// minimum and maximum sizes. If any step throws, the method logs the exception and returns
        /// false.
        /// </summary>
        private bool FormInstallationAufbauen()
        {
            // Methode fuer Aufbau der Form
            try
            {
                int intFormBreite = 200, intFormHoehe = 800, intAbstand = 20, intRand = 20, intRandInnen = 10, intAbstandInt = 10;
                int intWidthP = 200, intWidthTxtBox = 250, intHeightGrpBox = 120, intHeight = 30;

                m_FormInstallation = new Form();
                m_FormInstallation.Name = "FormHistorisierungInstallation";
                m_FormInstallation.MaximizeBox = false;
                m_FormInstallation.MinimizeBox = false;
                m_FormInstallation.MaximumSize = new Size(intFormHoehe, intFormBreite);
                m_FormInstallation.MinimumSize = new Size(intFormHoehe, intFormBreite);
                m_FormInstallation.SizeGripStyle = SizeGripStyle.Hide;
                m_FormInstallation.Text = "Leerrohrverwaltung einrichten";                
                m_FormInstallation.Icon = syneVo.Properties.Resources.Home; 
                m_FormInstallation.Show();
                m_FormInstallation.Size = new Size(intFormHoehe, intFormBreite);                
                // Closing the window with its close box runs Beenden through this handler.
                // FormSchliessen removes the handler before it closes the form itself, so the
                // shutdown does not run a second time.
                m_FormInstallation.FormClosing += new FormClosingEventHandler(FormInstallation_Close);

                m_Parameter = new GroupBox();
                m_Parameter.Text = "Parameter";
                // The group box's width is set only after the last text box exists, because it is
                // derived from that box's right edge.
                m_Parameter.Location = new Point(intAbstand, intRand);
                m_Parameter.Height = intHeightGrpBox;
                m_FormInstallation.Controls.Add(m_Parameter);

                m_lblTabelleHist = new Label();
                m_lblTabelleHist.Location = new Point(intAbstand, intRand);
                m_lblTabelleHist.Text = "Tabelle Historisierung*:";
                m_lblTabelleHist.AutoSize = true;
                m_Parameter.Controls.Add(m_lblTabelleHist);
                // The fixed T_ label matches the prefix that HoleORATabellenSQL puts before each
                // entered name, so the default VWG_HISTORISIERUNG becomes table
                // T_VWG_HISTORISIERUNG.
                m_lblPraefixHist = new Label();
                m_lblPraefixHist.Location = new Point(intWidthP, m_lblTabelleHist.Location.Y);
                m_lblPraefixHist.Text = "T_";
                m_lblPraefixHist.AutoSize = true;
                m_Parameter.Controls.Add(m_lblPraefixHist);
                m_tbTabelleHist = new TextBox();
                // The text box starts at the prefix label's x plus its width, so prefix and name
                // read as one identifier.
                m_tbTabelleHist.Location = new Point(m_lblPraefixHist.Location.X + m_lblPraefixHist.Width, m_lblPraefixHist.Location.Y);
                m_tbTabelleHist.Width = intWidthTxtBox;
                // These are default names. Any edited name must still pass
                // IstGueltigerTabellenname before any DDL is built.
                m_tbTabelleHist.Text = "VWG_HISTORISIERUNG";
                m_Parameter.Controls.Add(m_tbTabelleHist);

                m_lblTabelleArchiv = new Label();
                // Each following row sits 10 pixels below the bottom of the previous row's text
                // box.
                m_lblTabelleArchiv.Location = new Point(intAbstand, m_tbTabelleHist.Location.Y + m_tbTabelleHist.Height + intAbstandInt);
                m_lblTabelleArchiv.Text = "Tabelle Archivierung*:";
                m_lblTabelleArchiv.AutoSize = true;
                m_Parameter.Controls.Add(m_lblTabelleArchiv);
                m_lblPraefixArchiv = new Label();
                m_lblPraefixArchiv.Location = new Point(intWidthP, m_lblTabelleArchiv.Location.Y);
                m_lblPraefixArchiv.Text = "T_";
                m_lblPraefixArchiv.AutoSize = true;
                m_Parameter.Controls.Add(m_lblPraefixArchiv);
                m_tbTabelleArchiv = new TextBox();
                m_tbTabelleArchiv.Location = new Point(m_lblPraefixArchiv.Location.X + m_lblPraefixArchiv.Width, m_lblPraefixArchiv.Location.Y);
                m_tbTabelleArchiv.Width = intWidthTxtBox;
                m_tbTabelleArchiv.Text = "VWG_ARCHIVIERUNG";
                m_Parameter.Controls.Add(m_tbTabelleArchiv);

                m_lblTabelleSchnappschuesse = new Label();
                m_lblTabelleSchnappschuesse.Location = new Point(intAbstand, m_tbTabelleArchiv.Location.Y + m_tbTabelleArchiv.Height + intAbstandInt);
                m_lblTabelleSchnappschuesse.Text = "Tabelle Schnappschüsse*:";
                m_lblTabelleSchnappschuesse.AutoSize = true;
                m_Parameter.Controls.Add(m_lblTabelleSchnappschuesse);
                m_lblPraefixSchnappschuesse = new Label();
                m_lblPraefixSchnappschuesse.Location = new Point(intWidthP, m_lblTabelleSchnappschuesse.Location.Y);
                m_lblPraefixSchnappschuesse.Text = "T_";
                m_lblPraefixSchnappschuesse.AutoSize = true;
                m_Parameter.Controls.Add(m_lblPraefixSchnappschuesse);
                m_tbTabelleSchnappschuesse = new TextBox();
                m_tbTabelleSchnappschuesse.Location = new Point(m_lblPraefixSchnappschuesse.Location.X + m_lblPraefixSchnappschuesse.Width, m_lblPraefixSchnappschuesse.Location.Y);
                m_tbTabelleSchnappschuesse.Width = intWidthTxtBox;
                m_tbTabelleSchnappschuesse.Text = "VWG_SCHNAPPSCHUSS";
                m_Parameter.Controls.Add(m_tbTabelleSchnappschuesse);

                // Width is the last text box's x plus 250 plus 20. All three text boxes share that
                // x because their prefix labels carry the same text.
                m_Parameter.Width = m_tbTabelleSchnappschuesse.Location.X + m_tbTabelleSchnappschuesse.Width + intAbstand;

                m_btnOK = new Button();
                // OK sits 10 pixels to the right of the group box, at y 25 (20 + 10 / 2).
                m_btnOK.Location = new Point(m_Parameter.Location.X + m_Parameter.Width + intRandInnen, intRand + (intAbstandInt / 2));
                m_btnOK.Click += new EventHandler(btnOK_Click);
                // The button fills the rest of the client width: client width minus the group box
                // width, minus 40, minus 10.
                m_btnOK.Width = m_FormInstallation.ClientSize.Width - m_Parameter.Width - (2 * intAbstand) - intRandInnen;
                m_btnOK.Height = intHeight;
                m_btnOK.Text = "OK";
                m_FormInstallation.Controls.Add(m_btnOK);

                m_btnAbbrechen = new Button();
                m_btnAbbrechen.Location = new Point(m_btnOK.Location.X, m_btnOK.Location.Y + m_btnOK.Height + intAbstandInt);
                m_btnAbbrechen.Click += new EventHandler(btnAbbrechen_Click);
                m_btnAbbrechen.Width = m_btnOK.Width;
                m_btnAbbrechen.Height = intHeight;
                m_btnAbbrechen.Text = "Abbrechen";
                m_FormInstallation.Controls.Add(m_btnAbbrechen);

                m_Logo = new PictureBox();
                m_Logo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                m_Logo.Image = syneVo.Properties.Resources.Cosl_Sys3;
                // The logo's right edge lines up with Abbrechen's right edge (x = right edge -
                // 30), and the logo sits 10 pixels below that button.
                m_Logo.Location = new Point(m_btnAbbrechen.Location.X + m_btnAbbrechen.Width - intHeight, m_btnAbbrechen.Location.Y + m_btnAbbrechen.Height + intAbstandInt);// Punkt(x/y), Location in Client Koordinaten
                m_Logo.Name = "pictureBox";
                m_Logo.Size = new Size(intHeight, intHeight);
                m_Logo.SizeMode = PictureBoxSizeMode.CenterImage;
                m_Logo.TabIndex = 3;
                m_Logo.TabStop = false;
                m_Logo.SizeMode = PictureBoxSizeMode.StretchImage;
                m_FormInstallation.Controls.Add(m_Logo);

                // This is paired with FormPositionSchreiben in FormSchliessen. Both calls pass
                // this form and m_FormHaupt.m_DBParaKunde.
                syneVo.DiensteAllgemein.FormPositionLesen(m_FormInstallation, m_FormHaupt.m_DBParaKunde);                
            }
            catch (Exception ex)
            {
                // m_Log may be null, and every log call in this file checks it first.
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("Beim Erzeugen der Form ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{0}\r\n", ex.ToString()));
                return false;
            }
            
            return true;
        }               

        /// <summary>
        /// Runs the whole installation from one click: it checks input, creates the tables, and
        /// always shuts the dialog, database and log down afterwards. Failures never stop the
        /// sequence. They only set m_fgZeigeLog, which later decides between opening the log in
        /// Notepad and showing the success message.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Blank names stop here with a message. The dialog stays open, and nothing is logged
            // or closed.
            if (!PflichtFelderGefuellt())
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte füllen Sie die mit * gekennzeichneten Felder!");
                return;
            }

            // The wait-cursor object lives through the install and shutdown steps and is disposed
            // when the using block ends.
            using (new SYVELIO.WarteMausZeiger(m_FormHaupt))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("--- Beginne Historisierung Einrichtung ---"));

                // A closed connection skips table creation but still runs the close steps below.
                // The only signs of the failure are the log entry and the Notepad window.
                if (m_DB.Verbindung.State != ConnectionState.Open)
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("Datenbank ist nicht geoeffnet!"));
                    m_fgZeigeLog = true;                    
                }
                else
                    if (!LegeORATabellenAn())
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("Beim Einrichten der Historisierung ist ein Fehler aufgetreten!"));
                    m_fgZeigeLog = true;
                }                

                // The database, form and log are closed whatever happened before, so after OK the
                // dialog is gone even when the DDL failed.
                if (!DBSchliessen())
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("Beim Schliessen der Datenbank ist ein Fehler aufgetreten!"));
                    m_fgZeigeLog = true;                    
                }

                if (!FormSchliessen())
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("Beim Schliessen der Form ist ein Fehler aufgetreten!"));
                    m_fgZeigeLog = true;                    
                }

                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("--- Ende Historisierung Einrichtung ---"));
                // The log is closed before Notepad is asked to open its file.
                if (m_Log != null) m_Log.Schliessen();                
                // Notepad opens at most once per run.
                if (m_Log != null && m_fgZeigeLog && !m_fgLogAngezeigt)
                {
                    m_fgLogAngezeigt = true;
                    System.Diagnostics.Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
                }
                
                // m_fgZeigeLog is a field and is not reset in this method, so a failure flagged
                // earlier in the run also suppresses this success message.
                if (!m_fgZeigeLog)                
                    SYVELIO.MeldungsFenster.Zeigen("Tabellen installiert.");
            }
        }

        private void btnAbbrechen_Click(object sender, EventArgs e)
        {
            Beenden();
        }

        /// <summary>
        /// Runs on any closing of the dialog while this handler is attached, for example through
        /// the title-bar close box.
        /// </summary>
        private void FormInstallation_Close(object sender, FormClosingEventArgs e)
        {
            Beenden();
        }

        /// <summary>
        /// Returns true only when all three name boxes hold at least one non-whitespace character.
        /// Whether the characters are allowed is checked later by IstGueltigerTabellenname.
        /// </summary>
        private bool PflichtFelderGefuellt()
        {
            if (string.IsNullOrWhiteSpace(m_tbTabelleHist.Text) || string.IsNullOrWhiteSpace(m_tbTabelleArchiv.Text) || string.IsNullOrWhiteSpace(m_tbTabelleSchnappschuesse.Text))
                return false;

            return true;
        }

        /// <summary>
        /// Accepts names built from ASCII letters, digits, underscore, dollar and hash, because the
        /// name is pasted unquoted into identifiers and comment banners of the DDL. For example,
        /// VWG_ARCHIVIERUNG passes, while "VWG ARCHIV" and "VWG-1" fail on the space and the
        /// hyphen. Null or empty strings fail before the regex runs.
        /// </summary>
        private static bool IstGueltigerTabellenname(string strName)
        {
            return !string.IsNullOrEmpty(strName) && Regex.IsMatch(strName, @"^[A-Za-z0-9_$#]+$");
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' literal, so a'b becomes
        /// a''b. Null becomes the empty string.
        /// </summary>
        private static string SQLText(string strWert)
        {
            return strWert == null ? "" : strWert.Replace("'", "''");
        }

        /// <summary>
        /// Returns false without touching the database when any name fails the check, and also when
        /// SQLsAusfuehren reports a failure. The caller only logs the result and flags the log for
        /// display.
        /// </summary>
        private bool LegeORATabellenAn()
        {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("- ORACLE-Tabellen anlegen -"));

            // One bad name aborts the run before any statement is built, so none of the three
            // tables is created.
            if (!IstGueltigerTabellenname(m_tbTabelleHist.Text) || !IstGueltigerTabellenname(m_tbTabelleArchiv.Text) || !IstGueltigerTabellenname(m_tbTabelleSchnappschuesse.Text))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("Ungültiger Tabellenname!"));
                return false;
            }
            
            // The statement list is stored in the m_SQLs field instead of being passed, and
            // SQLsAusfuehren takes no argument, so this assignment stays before that call.
            m_SQLs = HoleORATabellenSQL();            
            if (!SQLsAusfuehren())
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("Fehler beim Ausführen der SQLs!"));
                return false;
            }

            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("- ORACLE-Tabellen erfolgreich angelegt."));            
            return true;
        }

        /// <summary>
        /// Fills one Oracle DDL script with the entered names and the schema in m_DBBenutzer, then
        /// cuts it into single statements at the semicolons.
        /// </summary>
        private List<string> HoleORATabellenSQL()
        {
            List<string> SQLs = new List<string>();
            string strSQL;

            // Each table gets an ID_GUID key column that defaults to RAWTOHEX(SYS_GUID()), a
            // 32-character hex string that fits VARCHAR2(50). The index and the primary-key
            // constraint are both named PK_<name>. The snapshot table adds BEZEICHNER_WERT,
            // FELD_GRUPPE and FELD_INDEX to the columns the other two share.
            strSQL = $@"
--------------------------------------------------------
--  DDL for Table T_{m_tbTabelleHist.Text}
--------------------------------------------------------

  CREATE TABLE {m_DBBenutzer}.T_{m_tbTabelleHist.Text} 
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
--  DDL for Index PK_{m_tbTabelleHist.Text}
--------------------------------------------------------

  CREATE UNIQUE INDEX {m_DBBenutzer}.PK_{m_tbTabelleHist.Text} ON {m_DBBenutzer}.T_{m_tbTabelleHist.Text} (ID_GUID) 
  ;
--------------------------------------------------------
--  Constraints for Table T_{m_tbTabelleHist.Text}
--------------------------------------------------------

  ALTER TABLE {m_DBBenutzer}.T_{m_tbTabelleHist.Text} ADD CONSTRAINT PK_{m_tbTabelleHist.Text} PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
  ALTER TABLE {m_DBBenutzer}.T_{m_tbTabelleHist.Text} MODIFY (ID_GUID NOT NULL ENABLE);




--------------------------------------------------------
--  DDL for Table T_{m_tbTabelleArchiv.Text}
--------------------------------------------------------

  CREATE TABLE {m_DBBenutzer}.T_{m_tbTabelleArchiv.Text} 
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
--  DDL for Index PK_{m_tbTabelleArchiv.Text}
--------------------------------------------------------

  CREATE UNIQUE INDEX {m_DBBenutzer}.PK_{m_tbTabelleArchiv.Text} ON {m_DBBenutzer}.T_{m_tbTabelleArchiv.Text} (ID_GUID) 
  ;
--------------------------------------------------------
--  Constraints for Table T_{m_tbTabelleArchiv.Text}
--------------------------------------------------------

  ALTER TABLE {m_DBBenutzer}.T_{m_tbTabelleArchiv.Text} ADD CONSTRAINT PK_{m_tbTabelleArchiv.Text} PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
  ALTER TABLE {m_DBBenutzer}.T_{m_tbTabelleArchiv.Text} MODIFY (ID_GUID NOT NULL ENABLE);

--------------------------------------------------------
--  DDL for Table T_{m_tbTabelleSchnappschuesse.Text}
--------------------------------------------------------

  CREATE TABLE {m_DBBenutzer}.T_{m_tbTabelleSchnappschuesse.Text} 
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
--  DDL for Index PK_{m_tbTabelleSchnappschuesse.Text}
--------------------------------------------------------

  CREATE UNIQUE INDEX {m_DBBenutzer}.PK_{m_tbTabelleSchnappschuesse.Text} ON {m_DBBenutzer}.T_{m_tbTabelleSchnappschuesse.Text} (ID_GUID) 
  ;
--------------------------------------------------------
--  Constraints for Table T_{m_tbTabelleSchnappschuesse.Text}
--------------------------------------------------------

  ALTER TABLE {m_DBBenutzer}.T_{m_tbTabelleSchnappschuesse.Text} ADD CONSTRAINT PK_{m_tbTabelleSchnappschuesse.Text} PRIMARY KEY (ID_GUID)
  USING INDEX  ENABLE;
  ALTER TABLE {m_DBBenutzer}.T_{m_tbTabelleSchnappschuesse.Text} MODIFY (ID_GUID NOT NULL ENABLE);

";

            // Splitting on ';' yields four statements per table, twelve in all, each without its
            // closing semicolon. The -- banner lines stay attached to the statement that follows
            // them, and the whitespace after the last ';' is dropped. A ';' in a name would split
            // a statement, but the name check rejects that character.
            foreach (string anweisung in strSQL.Split(';'))
                if (!string.IsNullOrWhiteSpace(anweisung))
                    SQLs.Add(anweisung.Trim());

            return SQLs;
        }

        /// <summary>
        /// Saves the window position, closes the dialog and clears m_FormInstallation. Any
        /// exception is logged and reported as false.
        /// </summary>
        private bool FormSchliessen()
        {
            try
            {                                
                syneVo.DiensteAllgemein.FormPositionSchreiben(m_FormInstallation, m_FormHaupt.m_DBParaKunde);
                // The handler is removed first, so this Close does not call Beenden and run the
                // database and log shutdown again.
                m_FormInstallation.FormClosing -= FormInstallation_Close;
                m_FormInstallation.Close();
                // With the field cleared, a second call fails on the null form; the exception is
                // caught, and the method returns false.
                m_FormInstallation = null;
            }
            catch (Exception ex)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("Beim Schliessen der Form ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{0}\r\n", ex.ToString()));
                return false;
            }            

            return true;
        }

        /// <summary>
        /// Closes m_DB if it is set, then clears the field, so a second call finds null and returns
        /// true. If Schliessen throws, the method returns false and m_DB keeps its reference.
        /// </summary>
        private bool DBSchliessen()
        {
            try
            {                
                m_DB?.Schliessen();
            }
            catch (Exception ex)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("Beim Schliessen der Datenbank ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{0}\r\n", ex.ToString()));
                return false;
            }
            m_DB = null;

            return true;
        }

        /// <summary>
        /// Runs the same shutdown as the end of btnOK_Click, minus the success message: database,
        /// form, end entry, log close, and Notepad only when a failure was flagged and the log has
        /// not been shown yet.
        /// </summary>
        private void Beenden()
        {
            if (!DBSchliessen())
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("Beim Schliessen der Datenbank ist ein Fehler aufgetreten!"));
                m_fgZeigeLog = true;                
            }
            
            if (!FormSchliessen())
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("Beim Schliessen der Form ist ein Fehler aufgetreten!"));
                m_fgZeigeLog = true;                
            }
                
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("--- Ende Historisierung Einrichtung ---"));            
            if (m_Log != null) m_Log.Schliessen();            
            if (m_Log != null && m_fgZeigeLog && !m_fgLogAngezeigt)
            {
                m_fgLogAngezeigt = true;
                System.Diagnostics.Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
            }
            
        }

        /// <summary>
        /// Fills m_Daten with the history rows of one field of one record, newest first, and
        /// returns false on any failed step. When the field is part of a hierarchy, the work goes
        /// to ErmittleHierarchie, and this method's own query is skipped.
        /// </summary>
        private bool HoleDatenHistorie()
        {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, $"        \t  Hole Daten Historie.");
            // m_Daten is reused across calls, so earlier results are cleared before loading.
            if (m_Daten != null)
                m_Daten.Clear();
            else
                m_Daten = new();

            // Hierarchie vorhanden?
            if (!HierarchieVorhanden())
            {
                SYVELIO.MeldungsFenster.Zeigen($"Hierarchie prüfen fehlgeschlagen!");
                return false;
            }

            // With a hierarchy, the method returns right after ErmittleHierarchie, leaving m_Daten
            // as that call leaves it.
            if (m_fgHierarchie)
            { // Hierarchie vorhanden
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, $"        \t  Hierarchie vorhanden.");

                if (!ErmittleHierarchie())
                {
                    SYVELIO.MeldungsFenster.Zeigen($"Hierarchie ermitteln fehlgeschlagen!");
                    return false;
                }

                return true;
            }

            string strDatenquelle = m_FormHaupt.m_TabellenInfo.DatenQuelle;
            // GibSQLFeldwert rewrites the local by ref. The WHERE clause below inserts these
            // values with no quotes of its own, so their literal form comes from this call.
            if (!m_FormHaupt.GibSQLFeldwert(ref strDatenquelle, m_DBMSHist, "String"))
                return false;

            string strTabelle = m_FormHaupt.m_TabellenInfo.Tabelle;
            if (!m_FormHaupt.GibSQLFeldwert(ref strTabelle, m_DBMSHist, "String"))
                return false;

            string strFeldname = m_FeldName;
            if (!m_FormHaupt.GibSQLFeldwert(ref strFeldname, m_DBMSHist, "String"))
                return false;

            // m_FI supplies Referenz_SQL for each row below.
            m_FI = (FeldInfo)m_FormHaupt.m_MapFeldInfo[m_FeldName];

            string strDatensatzid = m_DatensatzId;
            // A record id already wrapped in quotes is unwrapped first so GibSQLFeldwert can quote
            // it again, for example 'A''B' becomes A'B. The Length > 1 check keeps a lone quote
            // from being cut.
            if (strDatensatzid.Substring(0, 1) == "'" && strDatensatzid.Length > 1 && strDatensatzid.EndsWith("'"))
                strDatensatzid = strDatensatzid.Substring(1, strDatensatzid.Length - 2).Replace("''", "'");
            if (!m_FormHaupt.GibSQLFeldwert(ref strDatensatzid, m_DBMSHist, "String"))
                return false;

            // The history table name is inserted as it is, without quoting. DATUM DESC, then
            // UHRZEIT DESC, puts the newest change first.
            string strSQL = $@"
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
  {m_FormHaupt.m_TabellenInfo.Tabelle_Historisierung}
WHERE
  `DATENQUELLE` = {strDatenquelle}
  AND `TABELLE` = {strTabelle}
  AND `ID_DATENSATZ` = {strDatensatzid}
  AND `FELD` = {strFeldname}
ORDER BY
  `DATUM` DESC,
  `UHRZEIT` DESC";

            // For MSSQL, Postgres and SQLite, every backtick becomes a double quote. Any other
            // DBMS value keeps the backticks.
            if (m_DBMSHist == DBMS.MSSQL)
                strSQL = strSQL.Replace("`", "\"");
            else
            if (m_DBMSHist == DBMS.Postgres || m_DBMSHist == DBMS.SQLite)
                strSQL = strSQL.Replace("`", "\"");            
            
            // On a failed query, any open reader is closed before returning false.
            if (!m_DBHist.SQLAbfrage(strSQL))
            {
                if (m_DBHist.Reader != null && !m_DBHist.Reader.IsClosed)
                    m_DBHist.Reader.Close();

                return false;
            }

            if (m_DBHist.Reader.HasRows)
                while (m_DBHist.Reader.Read())
                {
                    FormHaupt.DatensatzHist datensatzhist = new();

                    // Data source, table, record id and field come from the current context, not
                    // from the row. m_DatensatzId keeps its original form, quotes included.
                    datensatzhist.m_Datenquelle = m_FormHaupt.m_TabellenInfo.DatenQuelle;
                    datensatzhist.m_Tabelle = m_FormHaupt.m_TabellenInfo.Tabelle;
                    datensatzhist.m_UDVTabId = m_DBHist.Reader["ID_UDV_TABELLE"].ToString().Trim();
                    datensatzhist.m_DatensatzId = m_DatensatzId;
                    datensatzhist.m_DatensatzBezeichner = m_DBHist.Reader["BEZEICHNER_DATENSATZ"].ToString().Trim();
                    datensatzhist.m_Feld = m_FeldName;
                    datensatzhist.m_FeldAlias = m_DBHist.Reader["FELD_ALIAS"].ToString().Trim();
                    // Key and value both start as the stored WERT. Only fields with a Referenz_SQL
                    // get them replaced below.
                    datensatzhist.m_Schluessel = m_DBHist.Reader["WERT"].ToString().Trim();                    
                    datensatzhist.m_Wert = datensatzhist.m_Schluessel;
                    datensatzhist.m_Aktion = m_DBHist.Reader["AKTION"].ToString().Trim();
                    datensatzhist.m_Art = m_DBHist.Reader["ART"].ToString().Trim();

                    // DATUM is read as text, parsed by Convert.ToDateTime with the current
                    // culture, and shown as dd.MM.yyyy.
                    DateTime datum = Convert.ToDateTime(m_DBHist.Reader["DATUM"].ToString().Trim());
                    datensatzhist.m_Datum = datum.ToString("dd.MM.yyyy");

                    datensatzhist.m_Uhrzeit = m_DBHist.Reader["UHRZEIT"].ToString().Trim();
                    datensatzhist.m_Benutzer = m_DBHist.Reader["BENUTZER"].ToString().Trim();
                    datensatzhist.m_Bemerkungen = m_DBHist.Reader["BEMERKUNGEN"].ToString().Trim();

                    // Referenztabelle dieses Feldes auslesen und Eintrag anpassen
                    if (!string.IsNullOrWhiteSpace(m_FI.Referenz_SQL))
                    {
                        // HoleReferenzWert receives key and value by ref and may replace both. If
                        // it fails, the method shows a message and returns false for the whole
                        // load.
                        if (!HoleReferenzWert(m_FI, ref datensatzhist.m_Schluessel, ref datensatzhist.m_Wert))
                        {
                            SYVELIO.MeldungsFenster.Zeigen($"Referenzwert konnte nicht ermittelt werden!");
                            return false;
                        }

                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, $"        \t  Schluessel: {datensatzhist.m_Schluessel}");
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, $"        \t  Wert: {datensatzhist.m_Wert}");
                    }

                    m_Daten.Add(datensatzhist);
                }

            // The reader is closed after the last row has been read.
            if (m_DBHist.Reader != null && !m_DBHist.Reader.IsClosed)
                m_DBHist.Reader.Close();

            return true;
        }

        /// <summary>
        /// Sets m_fgHierarchie and fills m_Hierarchien with every level of each hierarchy the
        /// current field belongs to. It returns false only when a query fails. A field with no
        /// hierarchy still returns true, with m_fgHierarchie false.
        /// </summary>
        private bool HierarchieVorhanden()
        {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, $"        \t  Pruefe Hierarchie vorhanden.");

            // m_Hierarchien starts as a new list on every call, so entries from an earlier call
            // are not kept.
            m_Hierarchien = new List<HierarchieDaten>();
            List<string> liNamen = new List<string>();

            // Pruefen, ob Hierarchie vorhanden ist
            string strSQL = $"SELECT DISTINCT `Name` FROM `T_Sachdaten_Felder_Hierarchie` WHERE `TabellenId` = '{m_FormHaupt.m_TabellenInfo.Id}' AND `FeldName` = '{SQLText(m_FeldName)}' ORDER BY 1";

            // TabellenId goes into the literal as it is, while the field name passes through
            // SQLText. The backticks stay, because this query runs on m_DBPara, not on the history
            // database.
            if (!m_DBPara.SQLAbfrage(strSQL))
            {
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                    m_DBPara.Reader.Close();

                return false;
            }

            // With no rows the method resets m_fgHierarchie and returns true.
            if (m_DBPara.Reader.HasRows)
            {
                while (m_DBPara.Reader.Read())
                {
                    // Blank names are skipped. If every row is blank, the list stays empty and the
                    // branch below reports no hierarchy.
                    string strEintrag = m_DBPara.Reader[0].ToString().Trim();
                    if (!string.IsNullOrWhiteSpace(strEintrag))
                        liNamen.Add(strEintrag);
                }
            }
            else
            {
                m_fgHierarchie = false;
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                    m_DBPara.Reader.Close();

                return true;
            }

            string strNames = "";
            if (liNamen.Count < 1)
            {
                m_fgHierarchie = false;

                return true;
            }
            else
            {
                m_fgHierarchie = true;

                // Builds the IN list from the names, each quoted and escaped. For example, names A
                // and B'x give 'A','B''x'.
                foreach (string name in liNamen)
                {
                    if (string.IsNullOrWhiteSpace(strNames))
                        strNames = "'" + SQLText(name) + "'";
                    else
                        strNames = strNames + ",'" + SQLText(name) + "'";
                }

                // This query filters by hierarchy name only, not by field, so it returns every
                // level of those hierarchies, including rows for other fields. ORDER BY 1, 2 sorts
                // by Name, then Stufe, and m_Hierarchien keeps that order.
                strSQL = $"SELECT `Name`, `Stufe`, `FeldName`, `Historie_SQL_Auswahl`, `Historie_ReferenzFeld` FROM `T_Sachdaten_Felder_Hierarchie` WHERE `TabellenId` = '{m_FormHaupt.m_TabellenInfo.Id}' AND `Name` IN ({strNames}) ORDER BY 1, 2";

                if (!m_DBPara.SQLAbfrage(strSQL))
                {
                    if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                        m_DBPara.Reader.Close();

                    return false;
                }

                if (m_DBPara.Reader.HasRows)
                {
                    while (m_DBPara.Reader.Read())
                    {
                        HierarchieDaten hierarchiedaten = new();

                        hierarchiedaten.m_Name = m_DBPara.Reader["Name"].ToString().Trim();                        
                        hierarchiedaten.m_FeldName = m_DBPara.Reader["FeldName"].ToString().Trim();
                        hierarchiedaten.m_SQL = m_DBPara.Reader["Historie_SQL_Auswahl"].ToString().Trim();
                        hierarchiedaten.m_ReferenzFeld = m_DBPara.Reader["Historie_ReferenzFeld"].ToString().Trim();

                        // When the lookup yields null, the alias stays unset.
                        FeldInfo feldinfo = (syneVo.FeldInfo)m_FormHaupt.m_MapFeldInfo[hierarchiedaten.m_FeldName];
                        if (feldinfo != null)
                            hierarchiedaten.m_FeldAlias = feldinfo.FeldAlias;

                        m_Hierarchien.Add(hierarchiedaten);

                        // m_fgReferenz is only ever set to true here. One row with a reference
                        // field sets it, and a value from an earlier call is not cleared.
                        if (!string.IsNullOrWhiteSpace(hierarchiedaten.m_ReferenzFeld))                        
                            m_fgReferenz = true;                        
                    }
                }

                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                    m_DBPara.Reader.Close();

                return true;
            }
        }            
    }
}
