/*
 * Provides three table functions for the app user and export tables of the main form.
 * UDVAppBenutzerPasswort takes the user name from the one selected grid row. It then either sets
 * that user's stored password to NULL, or opens a small window that checks the old password
 * against the decrypted stored value and saves a new encrypted one. UDVAppExport guards an export
 * with the general parameter "UDV Apps > Export > Aktiv", set to "1" before the export and "0"
 * after it. It runs either an external program named in the parameters or the built-in AppExport.
 * UDVAppExportBereich sets that flag once and runs one UDVAppExport per selected area row,
 * collecting the areas that failed.
 */
using System;
using System.IO;

using SYVELIO;

using syneVo;


namespace QuataNia
{
	/// <summary>
	/// Ausfuehren must run and return true before PasswortAendern or PasswortZuruecksetzen, because
	/// both build their SQL and window from m_Benutzer, which only Ausfuehren fills.
	/// </summary>
	public class UDVAppBenutzerPasswort
	{
		// Member:
		private syneVo.FormHaupt m_FormHaupt;
		// Member:
		private System.String m_Benutzer;
		// Member: 
		private System.Windows.Forms.Form m_FormUDVAppPasswortAendern;
		// Member:
		private System.Windows.Forms.TextBox m_tbAltesPasswort;
		// Member:
		private System.Windows.Forms.TextBox m_tbNeuesPasswort;
		// Member:
		private System.Windows.Forms.TextBox m_tbNeuesPasswortWdh;
		// Member:
		private System.String m_BenachrichtigungDatei = null;
		/// <summary>
		/// Writer opened on a new temp file in the constructor and null when no notification text
		/// is configured; both the reset path and the save path check it before writing the text
		/// and opening the file.
		/// </summary>
		private System.IO.StreamWriter m_Benachrichtigung = null;
		/// <summary>
		/// Filled from the general parameter in the constructor; a blank value means no
		/// notification file is created at all.
		/// </summary>
		private System.String m_BenachrichtigungText = "";


		public UDVAppBenutzerPasswort(syneVo.FormHaupt FormHauptEin)
		{
			m_FormHaupt = FormHauptEin;

			// The text is read once per instance, so a parameter change takes effect only for the
			// next UDVAppBenutzerPasswort created.
			m_FormHaupt.GibParAllg("UDV Apps > Passwort > Änderungsbenachrichtigung", ref m_BenachrichtigungText, false);
			if (!String.IsNullOrWhiteSpace(m_BenachrichtigungText))
			{
				// The name combines a new GUID with the current time, with month, day, hour,
				// minute and second padded to two digits by {n:00}, so 5 becomes 05; the GUID
				// keeps names distinct even within the same second.
				m_BenachrichtigungDatei = Path.Combine(Path.GetTempPath(), String.Format("{0}_{1}-{2:00}-{3:00}_{4:00}-{5:00}-{6:00}.txt", System.Guid.NewGuid(), DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
				// The StreamWriter creates the file at once, so an empty file exists in the temp
				// folder from construction on, even if no password is ever changed.
				m_Benachrichtigung = new StreamWriter(m_BenachrichtigungDatei);
			}
		} // of public UDVAppBenutzerPasswort(cvUDV.FormHaupt FormHauptEin)



		/// <summary>
		/// Checks in order: write mode, exactly one selected row, and a "Benutzer" column. Each
		/// failed check shows a message and returns false, leaving m_Benutzer unchanged.
		/// </summary>
		public System.Boolean Ausfuehren()
		{
			if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
			{
				MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
				return false;
			}

			System.Windows.Forms.DataGridViewSelectedRowCollection rowsCol = m_FormHaupt.m_DataGrid.SelectedRows;

			if (rowsCol.Count != 1)
			{
				MeldungsFenster.Zeigen(String.Format("Bitte wählen Sie genau einen Datensatz!"));
				return false;
			}

			// SpaltenIndex signals a missing column with -1, which is the only value handled as
			// failure here.
			int SpaltenID = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Benutzer", true);
			if (SpaltenID == -1)
			{
				MeldungsFenster.Zeigen(String.Format("kann Spalte 'Benutzer' nicht finden!"));
				return false;
			}

			// Trimmed so that padding in the grid cell does not change the BenutzerName match in
			// the later WHERE clauses.
			m_Benutzer = rowsCol[0].Cells[SpaltenID].Value.ToString().Trim();

			return true;
		}  // of public bool Ausfuehren()



		/// <summary>
		/// Only builds and shows the non-modal window and returns at once; the actual check and
		/// save happen later in btnOK_Click. FormAufbauen always returns true, so this does too.
		/// </summary>
		public System.Boolean PasswortAendern()
		{
			if (!FormAufbauen())
			{
				return false;
			}

			return true;
		} // of public bool PasswortAendern()



		/// <summary>
		/// Answering No leaves the database untouched. The method returns true on every path,
		/// including a failed UPDATE, so callers cannot tell the outcome from the return value.
		/// </summary>
		public System.Boolean PasswortZuruecksetzen()
		{
			if (System.Windows.Forms.MessageBox.Show(String.Format("Möchten Sie das Passwort für diesen Benutzer wirklich zurücksetzen?"), "Passwort zurücksetzen", System.Windows.Forms.MessageBoxButtons.YesNo, 
				System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
			{
				// Single quotes in the name are doubled so the value stays inside the SQL literal,
				// e.g. a'b becomes a''b. After this NULL, HoleAltesPasswort yields an empty
				// string, so the next change must be made with an empty old password.
				System.String sql = String.Format("UPDATE T_Vwg_AppBenutzer SET Passwort = NULL WHERE BenutzerName = '{0}'", m_Benutzer.Replace("'", "''"));
				if (!SQLAusfuehren(sql))
				{
					MeldungsFenster.Zeigen("Fehler beim Zurücksetzen des Passwortes!");
				}
				else
				{
					MeldungsFenster.Zeigen(String.Format("Passwort zurückgesetzt!"));
					// The notification is written only after a successful reset, then flushed and
					// closed so Notepad sees the complete text.
					if (m_Benachrichtigung != null && !String.IsNullOrWhiteSpace(m_BenachrichtigungDatei))
					{
						m_Benachrichtigung.WriteLine(m_BenachrichtigungText);
						m_Benachrichtigung.Flush();
						m_Benachrichtigung.Close();

						if (File.Exists(m_BenachrichtigungDatei))
						{
							System.Diagnostics.Process.Start("notepad.exe", m_BenachrichtigungDatei);
						}
					}
				}
				// The table is reloaded after both success and failure so the grid reflects the
				// current database state.
				m_FormHaupt.cmTabelleNeuLaden(null, null);
			}

			return true;
		} // of public bool PasswortZuruecksetzen()



		/// <summary>
		/// Builds the password window with one row per field: labels at x 20 and text boxes at x
		/// 180. Each row starts at the previous label's y plus its height plus 10. The final client
		/// width is 180 + 150 + 20 = 350.
		/// </summary>
		private System.Boolean FormAufbauen()
		{
			System.Int32 fensterBreite = 370;
			System.Int32 fensterHoehe = 240;
			System.Int32 fensterAbstR = 20;
			System.Int32 fensterAbstL = 20;
			System.Int32 zeilenAbst   = 10;
			System.Int32 textfeldB    = 150;
			System.Int32 buttonH      = 30;
			System.Int32 textfeldLOfs = 180;

			m_FormUDVAppPasswortAendern = new System.Windows.Forms.Form();
			m_FormUDVAppPasswortAendern.Name = "FormUDVAppPasswortAendern";
			m_FormUDVAppPasswortAendern.MaximizeBox = false;
			m_FormUDVAppPasswortAendern.MinimizeBox = false;
			// Equal minimum and maximum sizes, together with the disabled maximize box and hidden
			// grip, keep the user from resizing the window.
			m_FormUDVAppPasswortAendern.MaximumSize = new System.Drawing.Size(fensterBreite, fensterHoehe);
			m_FormUDVAppPasswortAendern.MinimumSize = new System.Drawing.Size(fensterBreite, fensterHoehe);
			m_FormUDVAppPasswortAendern.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			m_FormUDVAppPasswortAendern.Text = "Passwort setzen";
			m_FormUDVAppPasswortAendern.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			// Show is non-modal, so FormAufbauen and PasswortAendern return while the window stays
			// open; controls added afterwards still appear in it.
			m_FormUDVAppPasswortAendern.Show();
			m_FormUDVAppPasswortAendern.ClientSize = new System.Drawing.Size(fensterBreite, fensterHoehe);
			// Hooks the closing event so the window position is saved on every close, whether
			// through OK, Abbrechen or the title bar.
			m_FormUDVAppPasswortAendern.FormClosing += new System.Windows.Forms.FormClosingEventHandler(FormUDVAppPasswortAendern_Close);


			System.Windows.Forms.Label lBenutzer = new System.Windows.Forms.Label();
			lBenutzer.AutoSize = true;
			lBenutzer.Text = "Benutzer:";
			System.Windows.Forms.TextBox tbBenutzer = new System.Windows.Forms.TextBox();
			tbBenutzer.Width = textfeldB;
			// The user name is shown read-only because all SQL uses m_Benutzer, not this box's
			// text.
			tbBenutzer.ReadOnly = true;
			tbBenutzer.Text = m_Benutzer;

			System.Windows.Forms.Label lAltesPasswort = new System.Windows.Forms.Label();
			lAltesPasswort.AutoSize = true;
			lAltesPasswort.Text = @"Altes Passwort:";
			m_tbAltesPasswort = new System.Windows.Forms.TextBox();
			m_tbAltesPasswort.Width = textfeldB;
			m_tbAltesPasswort.Text = "";
			// The masking character hides typed input in all three password boxes.
			m_tbAltesPasswort.PasswordChar = '*';

			System.Windows.Forms.Label lNeuesPasswort = new System.Windows.Forms.Label();
			lNeuesPasswort.AutoSize = true;
			lNeuesPasswort.Text = @"Neues Passwort:";
			m_tbNeuesPasswort = new System.Windows.Forms.TextBox();
			m_tbNeuesPasswort.Width = textfeldB;
			m_tbNeuesPasswort.Text = "";
			m_tbNeuesPasswort.PasswordChar = '*';

			System.Windows.Forms.Label lNeuesPasswortWdh = new System.Windows.Forms.Label();
			lNeuesPasswortWdh.AutoSize = true;
			lNeuesPasswortWdh.Text = @"Neues Passwort wiederholen:";
			m_tbNeuesPasswortWdh = new System.Windows.Forms.TextBox();
			m_tbNeuesPasswortWdh.Width = textfeldB;
			m_tbNeuesPasswortWdh.Text = "";
			m_tbNeuesPasswortWdh.PasswordChar = '*';

			System.Windows.Forms.Button btnOK = new System.Windows.Forms.Button();
			btnOK.Text = @"OK";
			btnOK.Width = textfeldB;
			btnOK.Height = buttonH;
			btnOK.Click += new System.EventHandler(btnOK_Click);

			System.Windows.Forms.Button btnAbbrechen = new System.Windows.Forms.Button();
			btnAbbrechen.Text = @"Abbrechen";
			btnAbbrechen.Width = textfeldB;
			btnAbbrechen.Height = buttonH;
			btnAbbrechen.Click += new System.EventHandler(btnAbbrechen_Click);


			lBenutzer.Location = new System.Drawing.Point(fensterAbstL, fensterAbstR);
			// Each text box shares the y of its label, so label and box form one row.
			tbBenutzer.Location = new System.Drawing.Point(textfeldLOfs, lBenutzer.Location.Y);
			lAltesPasswort.Location = new System.Drawing.Point(fensterAbstL, lBenutzer.Location.Y + lBenutzer.Height + zeilenAbst);
			m_tbAltesPasswort.Location = new System.Drawing.Point(textfeldLOfs, lAltesPasswort.Location.Y);
			lNeuesPasswort.Location = new System.Drawing.Point(fensterAbstL, lAltesPasswort.Location.Y + lAltesPasswort.Height + zeilenAbst);
			m_tbNeuesPasswort.Location = new System.Drawing.Point(textfeldLOfs, lNeuesPasswort.Location.Y);
			lNeuesPasswortWdh.Location = new System.Drawing.Point(fensterAbstL, lNeuesPasswort.Location.Y + lNeuesPasswort.Height + zeilenAbst);
			m_tbNeuesPasswortWdh.Location = new System.Drawing.Point(textfeldLOfs, lNeuesPasswortWdh.Location.Y);
			// The OK button sits one row gap below the repeat box, and Abbrechen is aligned with
			// it at the text box column.
			btnOK.Location = new System.Drawing.Point(fensterAbstL, m_tbNeuesPasswortWdh.Location.Y + m_tbNeuesPasswortWdh.Height + zeilenAbst);
			btnAbbrechen.Location = new System.Drawing.Point(textfeldLOfs, btnOK.Location.Y);


			m_FormUDVAppPasswortAendern.Controls.Add(lBenutzer);
			m_FormUDVAppPasswortAendern.Controls.Add(tbBenutzer);
			m_FormUDVAppPasswortAendern.Controls.Add(lAltesPasswort);
			m_FormUDVAppPasswortAendern.Controls.Add(m_tbAltesPasswort);
			m_FormUDVAppPasswortAendern.Controls.Add(lNeuesPasswort);
			m_FormUDVAppPasswortAendern.Controls.Add(m_tbNeuesPasswort);
			m_FormUDVAppPasswortAendern.Controls.Add(lNeuesPasswortWdh);
			m_FormUDVAppPasswortAendern.Controls.Add(m_tbNeuesPasswortWdh);
			m_FormUDVAppPasswortAendern.Controls.Add(btnOK);
			m_FormUDVAppPasswortAendern.Controls.Add(btnAbbrechen);
			// The final client size is derived from the placed controls: width from the user box's
			// right edge plus 20, height from the OK button's bottom edge plus 20.
			m_FormUDVAppPasswortAendern.ClientSize = new System.Drawing.Size(tbBenutzer.Location.X + tbBenutzer.Width + fensterAbstR, btnOK.Location.Y + btnOK.Height + fensterAbstL);
			return true;
		} // of private bool FormAufbauen()
		


		/// <summary>
		/// Returns null only when the query itself fails. It returns an empty string when no row
		/// matches or the stored value is blank or NULL, and otherwise returns the decrypted stored
		/// password.
		/// </summary>
		private System.String HoleAltesPasswort()
		{
			System.String sql = String.Format("SELECT Passwort FROM T_Vwg_AppBenutzer WHERE BenutzerName = '{0}'", m_Benutzer.Replace("'", "''"));
			if (!m_FormHaupt.m_DB.SQLAbfrage(sql))
			{
				return null;
			}

			System.String ret = "";
			// Only the first matching row is read, so further rows with the same BenutzerName are
			// ignored.
			if (m_FormHaupt.m_DB.Reader.Read())
			{
				ret = m_FormHaupt.m_DB.Reader["Passwort"].ToString().Trim();
			}
			// The reader is closed before decryption so the shared m_DB connection is free for the
			// following UPDATE.
			m_FormHaupt.m_DB.Reader.Close();

			ret = Entschluesseln(ret);
			return ret;
		} // of private string HoleAltesPasswort()
		
		

		/// <summary>
		/// Encrypts the trimmed new password and stores it with the change time in dd.MM.yyyy
		/// HH:mm:ss form. Returns false only when the UPDATE fails, and shows the success message
		/// itself.
		/// </summary>
		private System.Boolean SpeichereNeuesPasswort()
		{
			System.String verschluesselt = Verschluesseln(m_tbNeuesPasswort.Text.Trim());
			System.String sql = String.Format("UPDATE T_Vwg_AppBenutzer SET Passwort = '{0}', PasswortAenderungDatum = '{1}' WHERE BenutzerName = '{2}'", verschluesselt, DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"), m_Benutzer.Replace("'", "''"));

			if (!SQLAusfuehren(sql))
			{
				return false;
			}

			MeldungsFenster.Zeigen(String.Format("Neues Passwort gespeichert."));
			// Same notification handling as in PasswortZuruecksetzen, run only after the UPDATE
			// succeeded.
			if (m_Benachrichtigung != null && !String.IsNullOrWhiteSpace(m_BenachrichtigungDatei))
			{
				m_Benachrichtigung.WriteLine(m_BenachrichtigungText);
				m_Benachrichtigung.Flush();
				m_Benachrichtigung.Close();

				if (File.Exists(m_BenachrichtigungDatei))
				{
					System.Diagnostics.Process.Start("notepad.exe", m_BenachrichtigungDatei);
				}
			}
			return true;
		} // of private bool SpeichereNeuesPasswort()
		



		/// <summary>
		/// Checks in order: the stored password can be read, the old password matches, the new one
		/// has at least 8 characters, and the repeat matches. Only then does it save. Each failed
		/// check shows a message and keeps the window open for another try.
		/// </summary>
		private void btnOK_Click(System.Object sender, System.EventArgs e)
		{
			if (HoleAltesPasswort() == null)
			{
				MeldungsFenster.Zeigen("Altes Passwort konnte nicht ermittelt werden!");
				return;
			}

			// The comparison is an exact, case-sensitive string compare after trimming the input;
			// typed " abc " matches a stored "abc".
			if (m_tbAltesPasswort.Text.Trim() != HoleAltesPasswort())
			{
				MeldungsFenster.Zeigen("Das alte Passwort ist falsch!");
				m_tbAltesPasswort.Text = "";
				return;
			}

			// Writing the trimmed text back makes the repeat comparison and SpeichereNeuesPasswort
			// see the same value that was length-checked.
			m_tbNeuesPasswort.Text = m_tbNeuesPasswort.Text.Trim();

			// Length is counted after trimming: "1234567" is rejected, and "  12345678 " passes as
			// "12345678".
			if (m_tbNeuesPasswort.Text.Trim().Length < 8)
			{
				MeldungsFenster.Zeigen("Das neue Passwort ist zu kurz! Geben Sie mindestens 8 Zeichen ein.");
				return;
			}

			// The repeat box is trimmed the same way, so trailing spaces typed in only one of the
			// two boxes do not cause a mismatch.
			m_tbNeuesPasswortWdh.Text = m_tbNeuesPasswortWdh.Text.Trim();

			if (m_tbNeuesPasswort.Text != m_tbNeuesPasswortWdh.Text)
			{
				MeldungsFenster.Zeigen("Passwortwiederholung stimmt nicht überein!");
				m_tbNeuesPasswortWdh.Text = "";
				return;
			}

			// A failed save shows an error, but the code still reloads the table and closes the
			// window.
			if (!SpeichereNeuesPasswort())
			{
				MeldungsFenster.Zeigen("Fehler beim Speichern des neuen Passwortes!");
			}

			m_FormHaupt.cmTabelleNeuLaden(null, null);
			m_FormUDVAppPasswortAendern.Close();
		} // of private void btnOK_Click(System.Object sender, System.EventArgs e)



		private void btnAbbrechen_Click(System.Object sender, System.EventArgs e)
		{
			m_FormUDVAppPasswortAendern.Close();
		} // of private void btnAbbrechen_Click(System.Object sender, System.EventArgs e)



		/// <summary>
		/// Exceptions while writing the window position are caught and dropped, so closing the
		/// window can never be stopped by them.
		/// </summary>
		private void FormUDVAppPasswortAendern_Close(System.Object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			try
			{
				syneVo.DiensteAllgemein.FormPositionSchreiben(this.m_FormUDVAppPasswortAendern, this.m_FormHaupt.m_DBParaKunde);
			}
			catch (System.Exception)
			{
			}
		} // of private void FormUDVAppPasswortAendern_Close(System.Object sender, System.Windows.Forms.FormClosingEventArgs e)



		/// <summary>
		/// Runs one statement in its own transaction on m_DB, aborting on failure. A null or blank
		/// statement returns true without touching the database.
		/// </summary>
		private System.Boolean SQLAusfuehren(System.String sql)
		{
			if (!String.IsNullOrWhiteSpace(sql))
			{
				m_FormHaupt.m_DB.TransaktionBeginnen();
				if (!m_FormHaupt.m_DB.SQLAktion(sql))
				{
					m_FormHaupt.m_DB.TransaktionAbbrechen();
					return false;
				}
				m_FormHaupt.m_DB.TransaktionBeenden();
			}

			return true;
		} // of private bool SQLAusfuehren(string sql)


		/// <summary>
		/// A null or blank input is encrypted as an empty string, so the result is always a cipher
		/// text from StringCipher.
		/// </summary>
		private System.String Verschluesseln(System.String s)
		{
			if (String.IsNullOrWhiteSpace(s))
			{
				s = "";
			}
			s = StringCipher.Encrypt(s);

			return s;
		} // of private string Verschluesseln(string s)


		/// <summary>
		/// Blank input returns an empty string without calling Decrypt; this is how a password
		/// reset to NULL reads back as empty.
		/// </summary>
		private System.String Entschluesseln(System.String s)
		{
			if (String.IsNullOrWhiteSpace(s))
			{
				s = "";
			}
			else
			{
				s = StringCipher.Decrypt(s);
			}
			return s;
		} // of private string Entschluesseln(string s)
	} // of public class UDVAppBenutzerPasswort




	/// <summary>
	/// Callers must not start a second export while one is running. Ausfuehren and
	/// UDVAppExportBereich enforce this through the shared "Aktiv" parameter, while Export alone
	/// does not check it.
	/// </summary>
	public class UDVAppExport
	{
		// Member:
		private syneVo.FormHaupt m_FormHaupt;
		// Member:
		private System.String m_DBVersionExtern = "";
		/// <summary>
		/// Build number of the external export program, taken from its exit code for /VERSION; it
		/// stays 0 when no external program is configured or found.
		/// </summary>
		private System.Int32 m_BuildVersionExtern;
		private System.Int32 m_BuildVersionUDV       ;
		private System.String m_DBVersionUDV = "";

		/// <summary>
		/// True when either of two fixed marker files exists; the busy-flag check in Ausfuehren is
		/// then skipped.
		/// </summary>
		private System.Boolean m_fgSYVELIO;
		/// <summary>
		/// Area handed to AppExport; empty when the one-argument constructor is used.
		/// </summary>
		private System.String m_Bereich = "";



		public UDVAppExport(syneVo.FormHaupt FormHauptEin) 
		{
			m_fgSYVELIO = false;
			if (File.Exists("X:\\Hersteller\\_Verwaltung\\[-Hersteller Identifikation-].txt") || File.Exists("X:\\Hersteller Zentrale\\Hersteller\\Verwaltung\\[-Hersteller Identifikation-].txt"))
			{
				m_fgSYVELIO = true;
			}

			m_FormHaupt = FormHauptEin;
		} // of public UDVAppExport(FormHaupt FormHauptEin) 


		public UDVAppExport(syneVo.FormHaupt FormHauptEin, System.String Bereich) 
		{
			m_fgSYVELIO = false;
			if (File.Exists("X:\\Hersteller\\_Verwaltung\\[-Hersteller Identifikation-].txt") || File.Exists("X:\\Hersteller Zentrale\\Hersteller\\Verwaltung\\[-Hersteller Identifikation-].txt"))
			{
				m_fgSYVELIO = true;
			}

			m_FormHaupt = FormHauptEin;
			m_Bereich = Bereich;
		} // of public UDVAppExport(FormHaupt FormHauptEin, string Bereich) 



		/// <summary>
		/// Returns true, not false, when not in write mode. Otherwise it sets the flag to "1", runs
		/// Export, and resets the flag to "0", also when an exception is thrown.
		/// </summary>
		public System.Boolean Ausfuehren()
		{
			if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
			{
				MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
				return true;
			}

			if (!m_fgSYVELIO)
			{
				System.String AppExportAktiv = "0";
				// A false return from GibParAllg is treated as an unreadable parameter, and the
				// export is not started.
				if (!m_FormHaupt.GibParAllg("UDV Apps > Export > Aktiv", ref AppExportAktiv, false))
				{
					MeldungsFenster.Zeigen("Exportparameter 'UDV Apps > Export > Aktiv' fehlerhaft!");
					return false;
				}

				// Only the exact value "1", after trimming, counts as a running export.
				if (AppExportAktiv.Trim() == "1")
				{
					MeldungsFenster.Zeigen("Es wird momentan schon ein Export ausgeführt!" + "\r\n" + "Probieren Sie es in ein paar Minuten nochmal.");
					return false;
				}
			}

			if (!SetzeExportParameter("1"))
			{
				MeldungsFenster.Zeigen("Exportparameter 'UDV Apps > Export > Aktiv' konnte nicht geschrieben werden!");
				return false;
			}

			bool fgExternAusfuehren = false;
			try
			{
				if (!Export(ref fgExternAusfuehren))
				{
					// On its only false path Export has already tried to reset the flag to "0" and
					// reported the error, so nothing more is done here.
					return false; // Export hat seine eventuellen Fehlemeldungen schon selber erledigt!?
				}
			}
			catch
			{
				// Resetting before rethrowing keeps a crashed export from leaving the flag at "1",
				// which would block every later export.
				SetzeExportParameter("0");
				throw;
			}

			if (!SetzeExportParameter("0"))
			{
				m_FormHaupt.cmTabelleNeuLaden(null, null);
				MeldungsFenster.Zeigen("Exportparameter 'UDV Apps > Export > Aktiv' konnte nicht geschrieben werden!");
				m_FormHaupt.cmTabelleNeuLaden(null, null);
				return false; 
			}

			m_FormHaupt.cmTabelleNeuLaden(null, null);
			// Reports the external program's versions when it ran, otherwise the built-in build
			// and DB version.
			MeldungsFenster.Zeigen(fgExternAusfuehren ? String.Format("Externen Export durchgeführt." + "\r\n" + "Build: {0}, DB Version: {1}", m_BuildVersionExtern, m_DBVersionExtern) : String.Format("Export durchgeführt. Build: {0}, DB: {1}", m_BuildVersionUDV, m_DBVersionUDV));

			m_FormHaupt.cmTabelleNeuLaden(null, null);

			return true;
		} // of public bool Ausfuehren()



		/// <summary>
		/// With Status null (button use), errors are shown in a message box, the table is reloaded
		/// and the log is opened. With a Status box, errors are appended to it instead. Returns
		/// false only when the export itself failed.
		/// </summary>
		public System.Boolean Export(ref bool fgExternAusfuehren, System.Windows.Forms.TextBox Status = null)
		{
			bool fgJobsSchreiben = true;
			System.String JobsBeimexportsetzenRechteString = "1";
			m_FormHaupt.GibParAllg("UDV Apps > Export > Rechte setzen", ref JobsBeimexportsetzenRechteString, false);
			// Compared in upper case after trimming, so "0", "nein", " False " all switch off the
			// rights reset; any other value keeps it on.
			if (JobsBeimexportsetzenRechteString.Trim().ToUpper() == "0" || JobsBeimexportsetzenRechteString.Trim().ToUpper() == "NEIN" || JobsBeimexportsetzenRechteString.Trim().ToUpper() == "FALSE")
			{
				fgJobsSchreiben = false;
			}

			// The label's visibility is saved so every branch can restore it after showing
			// progress.
			bool labelVisible = m_FormHaupt.lbProgressBar.Visible;
			if (fgJobsSchreiben)
			{
				try
				{
					// ----- Einstellung für Rechtevergabe ek Export
					m_FormHaupt.lbProgressBar.Visible = true;
					// The rights reset reports progress through the main form's progress bar and
					// label.
					DBRechteAlleSetzen fResetKwR = new DBRechteAlleSetzen(this.m_FormHaupt.m_MDBParaPfad);
					fResetKwR.EinToolStripProgressBar = m_FormHaupt.pbSQLite;
					fResetKwR.EinToolStripLabel = m_FormHaupt.lbProgressBar;
					fResetKwR.Ausfuehren();
					m_FormHaupt.lbProgressBar.Visible = labelVisible;
				}
				catch (Exception)
				{
					m_FormHaupt.lbProgressBar.Visible = labelVisible;
				}
			}

			System.IO.FileInfo fiPara = new System.IO.FileInfo(m_FormHaupt.m_MDBParaPfad);   
			// Working directory for the external program is the grandparent of the parameter file,
			// e.g. C:\A\B\para.mdb gives C:\A.
			string ParaPfad = fiPara.Directory.Parent.FullName;

			System.IO.FileInfo fiWebCheck = new System.IO.FileInfo(Program.ProgPfad);
			// The external program's file name from the parameter is resolved relative to the
			// directory of Program.ProgPfad.
			string webCheckPfad = fiWebCheck.DirectoryName;
			// --------- Externes Exportprogramm?
			string reiterExtern = "";
			m_FormHaupt.GibParAllg("UDV Apps > Funktionen > Externe Datei", ref reiterExtern, false);

			string progPath = "";

			m_BuildVersionUDV = UDVAppFunktionenVersion.GibVersion();
			m_DBVersionUDV = UDVAppFunktionenVersion.GibDBVersion();


			if (!(String.IsNullOrWhiteSpace(reiterExtern)))
			{
				progPath = Path.Combine(webCheckPfad, reiterExtern);
				// When the configured file does not exist, the external path is skipped and the
				// built-in export runs.
				if (File.Exists(progPath))
				{
					// ------------------ Version holen:
					System.Diagnostics.ProcessStartInfo startInfoV = new System.Diagnostics.ProcessStartInfo(progPath);
					startInfoV.Arguments = String.Format("/VERSION");
					startInfoV.WorkingDirectory = ParaPfad;
					startInfoV.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
					System.Diagnostics.Process processV = new System.Diagnostics.Process();
					processV.StartInfo = startInfoV;
					processV.Start();
					processV.WaitForExit();
					// The program reports its build number as its process exit code.
					m_BuildVersionExtern = processV.ExitCode;

					// --------- wenn extern aktueller als UDV dann extern ausführen; 
					if (m_BuildVersionExtern > m_BuildVersionUDV)
					{
						// This method only ever sets the flag to true, so the caller's value stays
						// as it was otherwise.
						fgExternAusfuehren = true;
					}

					// ------------------ DBVersion1 holen:
					System.Diagnostics.ProcessStartInfo startInfoV1 = new System.Diagnostics.ProcessStartInfo(progPath);
					startInfoV1.Arguments = String.Format("/DB_1");
					startInfoV1.WorkingDirectory = ParaPfad;
					startInfoV1.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
					System.Diagnostics.Process processV1 = new System.Diagnostics.Process();
					processV1.StartInfo = startInfoV1;
					processV1.Start();
					processV1.WaitForExit();
					m_DBVersionExtern = m_DBVersionExtern + processV1.ExitCode + ".";

					// ------------------ DBVersion2 holen:
					System.Diagnostics.ProcessStartInfo startInfoV2 = new System.Diagnostics.ProcessStartInfo(progPath);
					startInfoV2.Arguments = String.Format("/DB_2");
					startInfoV2.WorkingDirectory = ParaPfad;
					startInfoV2.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
					System.Diagnostics.Process processV2 = new System.Diagnostics.Process();
					processV2.StartInfo = startInfoV2;
					processV2.Start();
					processV2.WaitForExit();
					m_DBVersionExtern = m_DBVersionExtern + processV2.ExitCode + ".";

					// ------------------ DBVersion3 holen:
					System.Diagnostics.ProcessStartInfo startInfoV3 = new System.Diagnostics.ProcessStartInfo(progPath);
					startInfoV3.Arguments = String.Format("/DB_3");
					startInfoV3.WorkingDirectory = ParaPfad;
					startInfoV3.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
					System.Diagnostics.Process processV3 = new System.Diagnostics.Process();
					processV3.StartInfo = startInfoV3;
					processV3.Start();
					processV3.WaitForExit();
					m_DBVersionExtern = m_DBVersionExtern + processV3.ExitCode + ".";

					// ------------------ DBVersion4 holen:
					System.Diagnostics.ProcessStartInfo startInfoV4 = new System.Diagnostics.ProcessStartInfo(progPath);
					startInfoV4.Arguments = String.Format("/DB_4");
					startInfoV4.WorkingDirectory = ParaPfad;
					startInfoV4.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
					System.Diagnostics.Process processV4 = new System.Diagnostics.Process();
					processV4.StartInfo = startInfoV4;
					processV4.Start();
					processV4.WaitForExit();
					m_DBVersionExtern = m_DBVersionExtern + processV4.ExitCode;
				}
			}

			bool fgExportOk = true;

			// Log file in the temp folder named by the current time to the second; both export
			// paths write into it.
			string ExportLog = Path.Combine(Path.GetTempPath(), String.Format("AppExportLog_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));


			if (fgExternAusfuehren)
			{
				labelVisible = m_FormHaupt.lbProgressBar.Visible;
				// --------------- Progressbar: 
				m_FormHaupt.lbProgressBar.Visible = true;
				m_FormHaupt.lbProgressBar.Text = String.Format("App Export: Buildversion: {0}, DB Version: {1}. Export über externe Datei '{2}'...", m_BuildVersionExtern.ToString(), m_DBVersionExtern, reiterExtern);
				System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(progPath);
				// Both paths are quoted so spaces in them survive as single arguments.
				startInfo.Arguments = String.Format("/EXPORT \"{0}\" \"{1}\"", m_FormHaupt.m_MDBParaPfad, ExportLog);
				startInfo.WorkingDirectory = ParaPfad;
				startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
				System.Diagnostics.Process process = new System.Diagnostics.Process();
				process.StartInfo = startInfo;
				process.Start();
				process.WaitForExit();

				// Only a negative exit code counts as failure; zero and positive codes are
				// success.
				if (process.ExitCode < 0) 
				{
					fgExportOk = false;
				}

				m_FormHaupt.lbProgressBar.Visible = labelVisible;
			}
			else
			{
				labelVisible = this.m_FormHaupt.lbProgressBar.Visible;
				m_FormHaupt.lbProgressBar.Visible = true;
				AppExport ExportAnwendungsdaten = new AppExport(m_FormHaupt.m_MDBParaPfad, ExportLog, m_Bereich);
				// The built-in export runs for m_Bereich and gets this flag set before Ausfuehren.
				ExportAnwendungsdaten.m_fgExportEintragen = true;
				// der Progressbalken zeigt den Export Fortschritt
				ExportAnwendungsdaten.EinToolStripProgressBar = this.m_FormHaupt.pbSQLite;
				ExportAnwendungsdaten.EinToolStripLabel = this.m_FormHaupt.lbProgressBar;
				if (!ExportAnwendungsdaten.Ausfuehren(Status))
				{
					fgExportOk = false;
				}
				m_FormHaupt.lbProgressBar.Visible = labelVisible;
			}

			if (!fgExportOk)
			{
				string fehler = (fgExternAusfuehren) ? "Fehler beim externen Export aufgetreten!" : "Fehler beim Export aufgetreten!";
				// The busy flag is reset here on failure, and a failed reset is added to the same
				// error text.
				if (!SetzeExportParameter("0"))
				{
					fehler += "\r\n\r\n" + "Exportparameter 'UDV Apps > Export > Aktiv' konnte nicht geschrieben werden!";
				}
				// wenn Status == null 
				// dann wird Ausfuehren aus dem normalen Button angegstaret 
				// dann die Tabelle neu laden!

				if (Status == null)
				{
					m_FormHaupt.cmTabelleNeuLaden(null, null);
				}
				// The error goes either to the message box or, when a Status box is given, into
				// that box with a blank line after it.
				if (Status == null)
				{
					MeldungsFenster.Zeigen(fehler);
				}
				else
				{
					Status.AppendText(fehler + "\r\n\r\n");
				}

				// Anzeige der Logdatei nur wenn Status == null --> ist dann der button Ausfuehren
				if (!String.IsNullOrWhiteSpace(ExportLog) && Status == null && File.Exists(ExportLog))
				{
					System.Diagnostics.Process.Start("notepad.exe", ExportLog);
				}

				if (Status == null)
				{
					m_FormHaupt.cmTabelleNeuLaden(null, null);
				}

				return false;
			} // fgExportOk=false
			      
			return true;
		} // of public bool Export(ref bool fgExternAusfuehren, TextBox Status)



		/// <summary>
		/// Writes Wert verbatim into the "Aktiv" parameter on the parameter database m_DBPara, not
		/// m_DB, inside its own transaction; callers pass "1" or "0".
		/// </summary>
		public System.Boolean SetzeExportParameter(System.String Wert)
		{
			System.String sql = String.Format("UPDATE T_Allgemeine_Parameter SET Wert = '{0}' WHERE Name = 'UDV Apps > Export > Aktiv'", Wert);

			m_FormHaupt.m_DBPara.TransaktionBeginnen();
			if (!m_FormHaupt.m_DBPara.SQLAktion(sql))
			{
				m_FormHaupt.m_DBPara.TransaktionAbbrechen();
				return false;
			}
			m_FormHaupt.m_DBPara.TransaktionBeenden();

			return true;
		} // of public bool SetzeExportParameter(string Wert)
	} // of public class UDVAppExport


	// ------------------------------


	public class  UDVAppExportBereich
	{
		// Member:
		private syneVo.FormHaupt m_FormHaupt;
		// Member:
		private SYVELIO.Log m_Log;
		// Member:
		private System.String m_LogDatei;
		// Member:
		private System.Boolean m_fgZeigeLog;
		// Member:
		private System.Boolean m_fgLogAngezeigt;
		
		// Member: 
		private System.Boolean m_fgSYVELIO;
		// Member:
		private System.Int32 m_iSpalteId;
		// Member:
		private System.Windows.Forms.DataGridViewSelectedRowCollection m_zeilen;



		/// <summary>
		/// Sets the marker-file flag the same way as UDVAppExport and prepares a timestamped log in
		/// the temp folder.
		/// </summary>
		public UDVAppExportBereich(syneVo.FormHaupt FormHauptEin) 
		{
			m_fgSYVELIO = false;
			if (File.Exists("X:\\Hersteller\\_Verwaltung\\[-Hersteller Identifikation-].txt") || File.Exists("X:\\Hersteller Zentrale\\Hersteller\\Verwaltung\\[-Hersteller Identifikation-].txt"))
			{
				m_fgSYVELIO = true;
			}

			m_LogDatei = System.IO.Path.Combine(System.IO.Path.GetTempPath(), String.Format("TabellendefinitionKopieren_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
			m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Alles);

			m_FormHaupt = FormHauptEin;
			m_fgZeigeLog = false;
			m_fgLogAngezeigt = false;
		} // of public UDVAppExportBereich(cvUDV.FormHaupt FormHauptEin)



		/// <summary>
		/// Checks write mode, the busy flag (unless a marker file exists), at least one selected
		/// row and a "Bereich" column. It then sets the flag once, exports each area, resets the
		/// flag and reports which areas failed.
		/// </summary>
		public System.Boolean Ausfuehren()
		{
			if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
			{
				MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
				// Like UDVAppExport.Ausfuehren, the wrong mode returns true after the message.
				return true;
			}

			if (!m_fgSYVELIO)
			{
				System.String AppExportAktiv = "0";
				if (!m_FormHaupt.GibParAllg("UDV Apps > Export > Aktiv", ref AppExportAktiv, false))
				{
					MeldungsFenster.Zeigen("Exportparameter 'UDV Apps > Export > Aktiv' fehlerhaft!");
					return false;
				}

				if (AppExportAktiv.Trim() == "1")
				{
					MeldungsFenster.Zeigen("Es wird momentan schon ein Export ausgeführt!" + "\r\n" + "Probieren Sie es in ein paar Minuten nochmal.");
					return false;
				}
			}

			m_zeilen = m_FormHaupt.m_DataGrid.SelectedRows;
			if (m_zeilen.Count < 1)
			{ 
				MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Bereich!");
				return false;
			}

			m_iSpalteId = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Bereich", true);
			if (m_iSpalteId == -1)
			{
				MeldungsFenster.Zeigen("kann Spalte 'Bereich' nicht finden!");
				return false; 
			}

			// The flag is set only after all checks pass, so an early return never leaves it at
			// "1".
			if (!SetzeExportParameter("1"))
			{
				MeldungsFenster.Zeigen("Exportparameter 'UDV Apps > Export > Aktiv' konnte nicht geschrieben werden!");
				return false;
			}

			bool fgExternAusfuehren = false;
			bool meldung = false; 
			string bereicheMitFehlern = "";
			foreach (System.Windows.Forms.DataGridViewRow zeile in m_zeilen)
			{
				string bereich = zeile.Cells[m_iSpalteId].Value.ToString().Trim();
				// A new UDVAppExport per area starts with fresh version fields. With no Status
				// box, each failing area shows its own error, reloads the table, may open its log
				// and writes "0" to the flag.
				UDVAppExport export = new UDVAppExport(m_FormHaupt, bereich);
				if (!export.Export(ref fgExternAusfuehren))
				{
					// beim Export erfolgen die Meldungen !?!
					meldung = true;
					// Builds a comma list of failed areas; if areas A and C fail, the result is
					// "A, C".
					if (string.IsNullOrWhiteSpace(bereicheMitFehlern))
					{
						bereicheMitFehlern = bereich;
					}
					else
					{
						bereicheMitFehlern = bereicheMitFehlern + ", " + bereich;
					}
				}
			}

			// The flag is reset once after all areas. If this write fails, the method returns
			// false before the summary message.
			if (!SetzeExportParameter("0"))
			{
				m_FormHaupt.cmTabelleNeuLaden(null, null);
				MeldungsFenster.Zeigen("Exportparameter 'UDV Apps > Export > Aktiv' konnte nicht geschrieben werden!");
				m_FormHaupt.cmTabelleNeuLaden(null, null);
				return false; 
			}

			if (meldung)
			{
				MeldungsFenster.Zeigen("In den folgenden Bereichen sind Fehler beim Export aufgetreten: " + bereicheMitFehlern);
			}
			else
			{
				MeldungsFenster.Zeigen("Bereiche exportiert.");
			}
			// True only when every selected area exported without error.
			return !meldung;
		}  // of public bool Ausfuehren()



		/// <summary>
		/// Same parameter write as UDVAppExport.SetzeExportParameter, inside a transaction on
		/// m_DBPara.
		/// </summary>
		public System.Boolean SetzeExportParameter(System.String Wert)
		{
			System.String sql = String.Format("UPDATE T_Allgemeine_Parameter SET Wert = '{0}' WHERE Name = 'UDV Apps > Export > Aktiv'", Wert);

			m_FormHaupt.m_DBPara.TransaktionBeginnen();
			if (!m_FormHaupt.m_DBPara.SQLAktion(sql))
			{
				m_FormHaupt.m_DBPara.TransaktionAbbrechen();
				return false;
			}
			m_FormHaupt.m_DBPara.TransaktionBeenden();

			return true;
		} // of public bool SetzeExportParameter(string Wert)
	} // of  public class  UDVAppExportBereich
} // of namespace QuataNia
