/*
 * Manages permission groups, users and project data in the main form's database. It can copy or
 * delete permission groups, reset a user's password, and build views and procedures from a chosen
 * cvUDV.mdb. Each public action first finds the key of the selected grid row: it looks for the
 * column whose header equals the key field's name or alias. It then reads through the main form's
 * DBFactory reader, or collects statements in m_SQLs and passes them to SQLsAusfuehren. The fetch
 * helpers share fields and depend on call order: m_GruppenId and m_SQLs must be set and m_Gruppe
 * filled before the other Hole* helpers do anything. Copying stops after a non-modal name dialog
 * is shown, and the button handlers take over from there.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using SYVELIO;
using syneVo;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using Microsoft.CSharp;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.VisualBasic.CompilerServices;


namespace syneVo
{
	public partial class RechteVwg
	{
		/// <summary>
		/// Opens a second DBFactory connection with the main form's provider and connection string.
		/// DBObjekte and the view and procedure builders use it, while the Hole* helpers read
		/// through m_FormHaupt.m_DB.Reader.
		/// </summary>
		public RechteVwg(FormHaupt frmHaupt)
		{
			this.m_Pw = this.GibMdbPasswort();
			this.m_FormHaupt = frmHaupt;
			this.m_Datenquelle = this.m_FormHaupt.m_TabellenInfo.DatenQuelle;
			this.m_DB = new DBFactory();
			// Error messages are switched off on this connection, so callers have to check the
			// returned flags themselves.
			this.m_DB.FehlerMeldungAusgeben = false;
			this.m_DB.Verbinden(this.m_FormHaupt.m_DB.Provider, this.m_FormHaupt.m_DB.VerbindungsString);
			// m_Logging starts as true, so every instance creates a verbose log unless that field
			// is changed.
			if (this.m_Logging)
			{
				// The file sits in the temp folder and is named from the current time. Every part
				// after the year is padded to two digits, so instances created in the same second
				// share one file name.
				this.m_LogDatei = Path.Combine(Path.GetTempPath(), string.Format("RechteVwg_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", new object[] { DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second }));
				this.m_Log = new Log(this.m_LogDatei, Log.Stufe.ausfuehrlich);
			}
		}

		/// <summary>
		/// Returns the distinct names of all tables and then all procedures from the m_DB schema.
		/// Blank names are skipped. A name that is both a table and a procedure appears only once,
		/// in the table position.
		/// </summary>
		private List<string> DBObjekte()
		{
			if (this.m_Log != null)
			{
				this.m_Log.Eintrag(Log.Wichtigkeit.normal, "  START:\t  DB Objekte ermitteln");
			}
			List<string> list = new List<string>();
			foreach (object obj in this.m_DB.Verbindung.GetSchema("TABLES").Rows)
			{
				DataRow dataRow = (DataRow)obj;
				string tabellenName = dataRow["TABLE_NAME"].ToString();
				// List.Contains is a linear scan, so removing duplicates costs time proportional
				// to the square of the object count.
				if (!string.IsNullOrWhiteSpace(tabellenName) && !list.Contains(tabellenName))
				{
					list.Add(tabellenName);
				}
			}
			foreach (object obj2 in this.m_DB.Verbindung.GetSchema("PROCEDURES").Rows)
			{
				DataRow dataRow2 = (DataRow)obj2;
				string prozedurName = dataRow2["PROCEDURE_NAME"].ToString();
				if (!string.IsNullOrWhiteSpace(prozedurName) && !list.Contains(prozedurName))
				{
					list.Add(prozedurName);
				}
			}
			if (this.m_Log != null)
			{
				this.m_Log.Eintrag(Log.Wichtigkeit.normal, "  ENDE: \t  DB Objekte ermitteln");
			}
			return list;
		}

		/// <summary>
		/// Starts copying the selected permission group. It loads the source group, collects the
		/// group names already used in the project, and opens a small non-modal dialog for the new
		/// name. The returned true only means the dialog was shown.
		/// </summary>
		public bool RechtegruppeKopieren()
		{
			bool result;
			if (this.m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
			{
				MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
				// Outside write mode this shows a notice and returns true, the same value as a
				// successful start.
				result = true;
			}
			else
			{
				DataGridViewSelectedRowCollection selectedRows = this.m_FormHaupt.m_DataGrid.SelectedRows;
				// Exactly one row must be selected, because only one group can be the copy source.
				if (selectedRows.Count != 1)
				{
					MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
					result = false;
				}
				else
				{
					FeldInfo feldInfo = (FeldInfo)this.m_FormHaupt.m_MapFeldInfo[this.m_FormHaupt.m_TabellenInfo.SchluesselFeld];
					int num = -1;
					// Takes the first column whose header text equals the key field's name or
					// alias. If a visible alias differs from both, nothing matches and num stays
					// -1.
					foreach (object obj in this.m_FormHaupt.m_DataGrid.Columns)
					{
						DataGridViewColumn dataGridViewColumn = (DataGridViewColumn)obj;
						if (dataGridViewColumn.HeaderText == feldInfo.Name || dataGridViewColumn.HeaderText == feldInfo.FeldAlias)
						{
							num = dataGridViewColumn.Index;
							break;
						}
					}
					if (num == -1)
					{
						MeldungsFenster.Zeigen("kann Id Spalte nicht finden!");
						result = false;
					}
					else
					{
						// The key is upper-cased and wrapped in braces, so a cell value "ab-12"
						// becomes "{AB-12}". The queries compare GruppenId against this braced
						// form.
						this.m_GruppenId = "{" + selectedRows[0].Cells[num].Value.ToString().ToUpper() + "}";
						// The new id comes from a GUID in its default form, without braces.
						// ErzeugeGruppenSQL and the other builders insert it unchanged.
						this.m_NeueId = this.HoleNeueId();
						// A fresh statement list is needed here, because HoleGruppennamen returns
						// false when m_SQLs is null.
						this.m_SQLs = new List<string>();
						// HoleGruppendaten also returns true when no row matches. In that case
						// m_Gruppe keeps its earlier value, which is null on a new instance, so
						// HoleGruppennamen then fails and its error message appears.
						if (!this.HoleGruppendaten())
						{
							MeldungsFenster.Zeigen("Beim Ermitteln der Rechtegruppendaten ist ein Fehler aufgetreten!");
							result = false;
						}
						else
						{
							if (!this.HoleGruppennamen())
							{
								MeldungsFenster.Zeigen("Beim Ermitteln der Rechtegruppennamen ist ein Fehler aufgetreten!");
								result = false;
							}
							else
							{
								// Layout values in pixels. With width 305, each button is (305 -
								// 5) / 2 = 150 wide. OK starts at 20 + 150 + 5 = 175 and ends at
								// 325, which is the text box's right edge (20 + 305).
								int breite = 0;
								int hoehe = 0;
								int randLinks = 20;
								int randOben = 20;
								int abstandX = 5;
								int abstandY = 5;
								int width = 305;
								this.m_frmName = new Form();
								this.m_frmName.Name = "FormRechtegruppeKopieren";
								this.m_frmName.ShowIcon = false;
								this.m_frmName.MaximizeBox = false;
								this.m_frmName.StartPosition = FormStartPosition.CenterScreen;
								this.m_frmName.FormBorderStyle = FormBorderStyle.FixedSingle;
								this.m_frmName.Text = "Rechtegruppe kopieren";
								// Show is non-modal, so this method continues and returns while
								// the dialog stays open.
								this.m_frmName.Show();
								this.m_lblName = new Label();
								this.m_lblName.Text = "Gruppenname:";
								this.m_lblName.Location = new Point(randLinks, randOben);
								this.m_frmName.Controls.Add(this.m_lblName);
								this.m_tbName = new TextBox();
								// The text box starts red and OK starts disabled. The TextChanged
								// handler is attached here so the dialog can react to what is
								// typed.
								this.m_tbName.TextChanged += this.tbName_TextChanged;
								this.m_tbName.MaxLength = 255;
								this.m_tbName.Width = width;
								this.m_tbName.BackColor = Color.Red;
								this.m_tbName.Location = new Point(randLinks, this.m_lblName.Location.Y + this.m_lblName.Height + abstandY);
								this.m_frmName.Controls.Add(this.m_tbName);
								this.m_btnAbbrechen = new Button();
								this.m_btnAbbrechen.Text = "Abbrechen";
								this.m_btnAbbrechen.Click += this.btnAbbrechen_Click;
								this.m_btnAbbrechen.Width = (width - 5) / 2;
								this.m_btnAbbrechen.Location = new Point(randLinks, this.m_tbName.Location.Y + this.m_tbName.Height + abstandY);
								this.m_frmName.Controls.Add(this.m_btnAbbrechen);
								this.m_btnOK = new Button();
								this.m_btnOK.Text = "OK";
								this.m_btnOK.Click += this.btnOK_Click;
								this.m_btnOK.Width = (width - 5) / 2;
								this.m_btnOK.Location = new Point(this.m_btnAbbrechen.Location.X + this.m_btnAbbrechen.Width + abstandX, this.m_btnAbbrechen.Location.Y);
								this.m_btnOK.Enabled = false;
								this.m_frmName.Controls.Add(this.m_btnOK);
								// The client width is 20 + 305 + 20 = 345. The height stacks the
								// margins, label, text box and buttons with their gaps.
								breite = randLinks + this.m_tbName.Width + randLinks;
								hoehe = randOben + this.m_lblName.Height + abstandY + this.m_tbName.Height + abstandY + this.m_btnAbbrechen.Height + randOben;
								this.m_frmName.ClientSize = new Size(breite, hoehe);
								result = true;
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Deletes every selected permission group together with its rights and note group
		/// assignments, and detaches project users from it. Returns false on an empty selection, a
		/// No answer, a missing id column or a failed batch.
		/// </summary>
		public bool RechtegruppeLoeschen()
		{
			bool result;
			if (this.m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
			{
				MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
				result = true;
			}
			else
			{
				DataGridViewSelectedRowCollection selectedRows = this.m_FormHaupt.m_DataGrid.SelectedRows;
				if (selectedRows.Count < 1)
				{
					MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
					result = false;
				}
				else
				{
					// Only an explicit No cancels. The dialog offers only Yes and No, with Yes as
					// the default button.
					if (MessageBox.Show("Möchten Sie die ausgewählten Datensätze wirklich löschen?", "Rechtegruppen löschen", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
					{
						result = false;
					}
					else
					{
						FeldInfo feldInfo = (FeldInfo)this.m_FormHaupt.m_MapFeldInfo[this.m_FormHaupt.m_TabellenInfo.SchluesselFeld];
						int num = -1;
						foreach (object obj in this.m_FormHaupt.m_DataGrid.Columns)
						{
							DataGridViewColumn dataGridViewColumn = (DataGridViewColumn)obj;
							if (dataGridViewColumn.HeaderText == feldInfo.Name || dataGridViewColumn.HeaderText == feldInfo.FeldAlias)
							{
								num = dataGridViewColumn.Index;
								break;
							}
						}
						if (num == -1)
						{
							MeldungsFenster.Zeigen("kann Id Spalte nicht finden!");
							result = false;
						}
						else
						{
							// Each row gets its own batch of four statements, run right away. If a
							// later row fails, the method returns false after the earlier rows'
							// batches have already run, and the grid is not reloaded.
							foreach (object obj2 in selectedRows)
							{
								DataGridViewRow dataGridViewRow = (DataGridViewRow)obj2;
								string text = "{" + dataGridViewRow.Cells[num].Value.ToString().ToUpper() + "}";
								this.m_SQLs = new List<string>();
								this.m_SQLs.Add(string.Format("DELETE FROM T_Rechte_Gruppen_Rechte WHERE GruppenId = '{0}'", text));
								this.m_SQLs.Add(string.Format("DELETE FROM T_Rechte_Gruppen WHERE GruppenId = '{0}'", text));
								this.m_SQLs.Add(string.Format("DELETE FROM T_Anmerkung_Gruppen_Zuweisung WHERE Ebene = 'Rechtegruppe' AND ObjektId = '{0}'", text));
								// Project users who belonged to the group keep their rows, but
								// their GruppenId is set to NULL.
								this.m_SQLs.Add(string.Format("UPDATE T_Projekte_Benutzer SET GruppenId = NULL WHERE GruppenId = '{0}'", text));
								if (!this.SQLsAusfuehren())
								{
									MeldungsFenster.Zeigen("Fehler beim Löschen einer Rechtegruppe!\r\nAlle Transaktionen zurückgesetzt.");
									result = false;
									return result;
								}
							}
							// The main table is reloaded only after every selected row was
							// processed without error.
							this.m_FormHaupt.cmTabelleNeuLaden(null, null);
							result = true;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Gives the single selected user a new random password. The plain text goes to
		/// PasswortTemp and a Base64-encoded PasswortHash to Passwort, both in one batch.
		/// </summary>
		public bool NeuesBenutzerPasswort()
		{
			bool result;
			if (this.m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
			{
				MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
				result = true;
			}
			else
			{
				DataGridViewSelectedRowCollection selectedRows = this.m_FormHaupt.m_DataGrid.SelectedRows;
				if (selectedRows.Count != 1)
				{
					MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
					result = false;
				}
				else
				{
					FeldInfo feldInfo = (FeldInfo)this.m_FormHaupt.m_MapFeldInfo[this.m_FormHaupt.m_TabellenInfo.SchluesselFeld];
					int num = -1;
					foreach (object obj in this.m_FormHaupt.m_DataGrid.Columns)
					{
						DataGridViewColumn dataGridViewColumn = (DataGridViewColumn)obj;
						if (dataGridViewColumn.HeaderText == feldInfo.Name || dataGridViewColumn.HeaderText == feldInfo.FeldAlias)
						{
							num = dataGridViewColumn.Index;
							break;
						}
					}
					if (num == -1)
					{
						MeldungsFenster.Zeigen("kann Id Spalte nicht finden!");
						result = false;
					}
					else
					{
						string text = "{" + selectedRows[0].Cells[num].Value.ToString().ToUpper() + "}";
						string text2 = this.ErzeugePasswort();
						string text3 = text2;
						// text3 starts as a copy of the plain password. It is then replaced by the
						// Base64 text of the hash bytes, so only text2 keeps the plain value.
						text3 = Convert.ToBase64String(new PasswortHash(text3).ToArray());
						this.m_SQLs = new List<string>();
						// Both values pass through AlsTextFuerSql before being placed in quotes.
						// The braced user key is inserted as it is.
						this.m_SQLs.Add(string.Format("UPDATE T_Benutzer SET PasswortTemp = '{0}' WHERE BenutzerId = '{1}'", text2.AlsTextFuerSql(), text));
						this.m_SQLs.Add(string.Format("UPDATE T_Benutzer SET Passwort = '{0}' WHERE BenutzerId = '{1}'", text3.AlsTextFuerSql(), text));
						if (!this.SQLsAusfuehren())
						{
							MeldungsFenster.Zeigen("Fehler beim Setzen des neuen Passwortes!\r\nAlle Transaktionen zurückgesetzt.");
							result = false;
						}
						else
						{
							MeldungsFenster.Zeigen("Neues Passwort gesetzt.\r\nBitte vom betreffenden Benutzer ändern lassen!");
							this.m_FormHaupt.cmTabelleNeuLaden(null, null);
							result = true;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Loads the first row for m_GruppenId into m_Gruppe, with name, remark and project id
		/// trimmed. Returns false only when the query itself fails. The reader is closed on every
		/// path.
		/// </summary>
		private bool HoleGruppendaten()
		{
			string text = string.Format("SELECT * FROM T_Rechte_Gruppen WHERE GruppenId = '{0}'", this.m_GruppenId);
			bool result;
			if (!this.m_FormHaupt.m_DB.SQLAbfrage(text))
			{
				this.m_FormHaupt.m_DB.Reader.Close();
				result = false;
			}
			else
			{
				if (!this.m_FormHaupt.m_DB.Reader.HasRows)
				{
					this.m_FormHaupt.m_DB.Reader.Close();
					result = true;
				}
				else
				{
					if (this.m_FormHaupt.m_DB.Reader.Read())
					{
						string gruppenName = this.m_FormHaupt.m_DB.Reader["GruppenName"].ToString().Trim();
						string bemerkung = this.m_FormHaupt.m_DB.Reader["Bemerkung"].ToString().Trim();
						string projektId = this.m_FormHaupt.m_DB.Reader["ProjektId"].ToString().Trim();
						RechteVwg.Rechtegruppe gruppe = new RechteVwg.Rechtegruppe(this.m_GruppenId, gruppenName, bemerkung, projektId);
						this.m_Gruppe = gruppe;
					}
					this.m_FormHaupt.m_DB.Reader.Close();
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Computes the next numeric id as MAX(GruppenId) + 1, so a MaxId of "41" gives "42". It
		/// returns "-1" when the query fails, no row comes back, or Read yields nothing.
		/// </summary>
		private string HoleNeueIdInt()
		{
			string text = "-1";
			string sql = "SELECT MAX(GruppenId) AS MaxId FROM T_Rechte_Gruppen";
			string result;
			if (!this.m_FormHaupt.m_DB.SQLAbfrage(sql))
			{
				this.m_FormHaupt.m_DB.Reader.Close();
				result = text;
			}
			else
			{
				if (!this.m_FormHaupt.m_DB.Reader.HasRows)
				{
					this.m_FormHaupt.m_DB.Reader.Close();
					result = text;
				}
				else
				{
					if (this.m_FormHaupt.m_DB.Reader.Read())
					{
						string maxId = this.m_FormHaupt.m_DB.Reader["MaxId"].ToString().Trim();
						long num = this.LongAusString(maxId);
						num += 1L;
						text = num.ToString();
					}
					this.m_FormHaupt.m_DB.Reader.Close();
					result = text;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns a new GUID as a 36-character lower-case string without braces.
		/// </summary>
		private string HoleNeueId()
		{
			return Guid.NewGuid().ToString();
		}

		/// <summary>
		/// Fills m_AnmerkungsgruppenZuweisung with one entry per note group assigned at level
		/// 'Rechtegruppe' to the source group. It needs m_Gruppe and m_SQLs, and clears an existing
		/// list instead of replacing it.
		/// </summary>
		private bool HoleAnmerkungsgruppen()
		{
			bool result;
			if (this.m_Gruppe == null)
			{
				result = false;
			}
			else
			{
				if (this.m_SQLs == null)
				{
					result = false;
				}
				else
				{
					if (this.m_AnmerkungsgruppenZuweisung != null)
					{
						this.m_AnmerkungsgruppenZuweisung.Clear();
					}
					else
					{
						this.m_AnmerkungsgruppenZuweisung = new List<RechteVwg.AnmerkungsgruppenZuweisung>();
					}
					string text = string.Format("SELECT * FROM T_Anmerkung_Gruppen_Zuweisung WHERE Ebene = 'Rechtegruppe' AND ObjektId = '{0}'", this.m_GruppenId);
					if (!this.m_FormHaupt.m_DB.SQLAbfrage(text))
					{
						this.m_FormHaupt.m_DB.Reader.Close();
						result = false;
					}
					else
					{
						bool hasRows = this.m_FormHaupt.m_DB.Reader.HasRows;
						if (!hasRows)
						{
							this.m_FormHaupt.m_DB.Reader.Close();
							result = true;
						}
						else
						{
							while (this.m_FormHaupt.m_DB.Reader.Read())
							{
								string gruppenId = this.m_FormHaupt.m_DB.Reader["GruppenId"].ToString().Trim();
								this.m_AnmerkungsgruppenZuweisung.Add(new RechteVwg.AnmerkungsgruppenZuweisung(gruppenId, this.m_GruppenId));
							}
							this.m_FormHaupt.m_DB.Reader.Close();
							result = true;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Reads every rights row of the source group into m_Rechte, keeping RechteArt, RechteId
		/// and Wert as trimmed strings. Without rows the list is left empty and true is returned.
		/// </summary>
		private bool HoleGruppenrechte()
		{
			bool result;
			if (this.m_Gruppe == null)
			{
				result = false;
			}
			else
			{
				if (this.m_SQLs == null)
				{
					result = false;
				}
				else
				{
					if (this.m_Rechte != null)
					{
						this.m_Rechte.Clear();
					}
					else
					{
						this.m_Rechte = new List<RechteVwg.RechtegruppenRecht>();
					}
					string text = string.Format("SELECT * FROM T_Rechte_Gruppen_Rechte WHERE GruppenId = '{0}'", this.m_GruppenId);
					if (!this.m_FormHaupt.m_DB.SQLAbfrage(text))
					{
						this.m_FormHaupt.m_DB.Reader.Close();
						result = false;
					}
					else
					{
						bool hasRows = this.m_FormHaupt.m_DB.Reader.HasRows;
						if (!hasRows)
						{
							this.m_FormHaupt.m_DB.Reader.Close();
							result = true;
						}
						else
						{
							while (this.m_FormHaupt.m_DB.Reader.Read())
							{
								string rechteArt = this.m_FormHaupt.m_DB.Reader["RechteArt"].ToString().Trim();
								string rechteId = this.m_FormHaupt.m_DB.Reader["RechteId"].ToString().Trim();
								string wert = this.m_FormHaupt.m_DB.Reader["Wert"].ToString().Trim();
								this.m_Rechte.Add(new RechteVwg.RechtegruppenRecht(this.m_GruppenId, rechteArt, rechteId, wert));
							}
							this.m_FormHaupt.m_DB.Reader.Close();
							result = true;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Collects the trimmed, upper-cased names of all groups in the source group's project,
		/// including the source group itself. Names can then be compared without regard to case.
		/// </summary>
		private bool HoleGruppennamen()
		{
			bool result;
			if (this.m_Gruppe == null)
			{
				result = false;
			}
			else
			{
				if (this.m_SQLs == null)
				{
					result = false;
				}
				else
				{
					if (this.m_Gruppennamen != null)
					{
						this.m_Gruppennamen.Clear();
					}
					else
					{
						this.m_Gruppennamen = new List<string>();
					}
					string text = string.Format("SELECT GruppenName FROM T_Rechte_Gruppen WHERE ProjektId = '{0}'", this.m_Gruppe.m_ProjektId);
					if (!this.m_FormHaupt.m_DB.SQLAbfrage(text))
					{
						this.m_FormHaupt.m_DB.Reader.Close();
						result = false;
					}
					else
					{
						bool hasRows = this.m_FormHaupt.m_DB.Reader.HasRows;
						if (!hasRows)
						{
							this.m_FormHaupt.m_DB.Reader.Close();
							result = true;
						}
						else
						{
							while (this.m_FormHaupt.m_DB.Reader.Read())
							{
								string item = this.m_FormHaupt.m_DB.Reader["GruppenName"].ToString().Trim().ToUpper();
								this.m_Gruppennamen.Add(item);
							}
							this.m_FormHaupt.m_DB.Reader.Close();
							result = true;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Reads every ProjektId from T_Projekte through the given connection into a new
		/// m_AlleProjektIds list. Returns false only for a null connection or a failed query.
		/// </summary>
		private bool HoleAlleProjektIds(DBFactory DB)
		{
			if (this.m_Log != null)
			{
				this.m_Log.Eintrag(Log.Wichtigkeit.normal, "  START:\t  Hole alle Projekt Ids");
			}
			bool result;
			if (DB == null)
			{
				result = false;
			}
			else
			{
				this.m_AlleProjektIds = new List<string>();
				string text = "SELECT ProjektId FROM T_Projekte";
				if (!DB.SQLAbfrage(text))
				{
					// The reader is checked for null before closing here, unlike the helpers that
					// use m_FormHaupt.m_DB.
					if (DB.Reader != null)
					{
						DB.Reader.Close();
					}
					result = false;
				}
				else
				{
					bool hasRows = DB.Reader.HasRows;
					if (!hasRows)
					{
						if (DB.Reader != null)
						{
							DB.Reader.Close();
						}
						result = true;
					}
					else
					{
						while (DB.Reader.Read())
						{
							this.m_AlleProjektIds.Add(DB.Reader["ProjektId"].ToString().Trim());
						}
						if (DB.Reader != null)
						{
							DB.Reader.Close();
						}
						if (this.m_Log != null)
						{
							// The closing log entry is written only when rows were found.
							this.m_Log.Eintrag(Log.Wichtigkeit.normal, "  ENDE: \t  Hole alle Projekt Ids");
						}
						result = true;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Looks up the name of m_ProjektId. Returns false for an empty id, a failed query or a row
		/// that cannot be read. With no match it returns true and leaves m_ProjektName as it was.
		/// </summary>
		private bool HoleProjektName()
		{
			bool result;
			if (string.IsNullOrEmpty(this.m_ProjektId))
			{
				result = false;
			}
			else
			{
				// Braces and upper case are added here because SachdatenSichtenAnlegen stores
				// m_ProjektId exactly as the grid shows it.
				string text = string.Format("SELECT ProjektName FROM T_Projekte WHERE ProjektId = '{0}'", "{" + this.m_ProjektId.ToUpper() + "}");
				if (!this.m_FormHaupt.m_DB.SQLAbfrage(text))
				{
					this.m_FormHaupt.m_DB.Reader.Close();
					result = false;
				}
				else
				{
					if (!this.m_FormHaupt.m_DB.Reader.HasRows)
					{
						this.m_FormHaupt.m_DB.Reader.Close();
						result = true;
					}
					else
					{
						if (this.m_FormHaupt.m_DB.Reader.Read())
						{
							this.m_ProjektName = this.m_FormHaupt.m_DB.Reader["ProjektName"].ToString().Trim();
						}
						else
						{
							this.m_FormHaupt.m_DB.Reader.Close();
							result = false;
							return result;
						}
						this.m_FormHaupt.m_DB.Reader.Close();
						result = true;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Adds the INSERT for the copied group to m_SQLs. The new name and the source name have
		/// single quotes doubled, so "O'Neil" becomes "O''Neil". A null new name is stored as an
		/// empty string.
		/// </summary>
		private bool ErzeugeGruppenSQL()
		{
			bool result;
			if (this.m_Gruppe == null)
			{
				result = false;
			}
			else
			{
				if (this.m_SQLs == null)
				{
					result = false;
				}
				else
				{
					// The remark records the source name and today's date in the current culture's
					// short date format. The project id is taken over from the source group.
					string item = string.Format("INSERT INTO T_Rechte_Gruppen (GruppenId, GruppenName, Bemerkung, ProjektId) VALUES('{0}', '{1}', 'Kopie von {2} am {3}', '{4}')", new object[] { this.m_NeueId, (this.m_NeuerName ?? "").Replace("'", "''"), (this.m_Gruppe.m_GruppenName ?? "").Replace("'", "''"), DateTime.Now.ToShortDateString(), this.m_Gruppe.m_ProjektId });
					this.m_SQLs.Add(item);
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Adds one INSERT per rights row of the source group, under m_NeueId. An empty m_Rechte
		/// adds nothing and still returns true.
		/// </summary>
		private bool ErzeugeRechteSQLs()
		{
			bool result;
			if (this.m_Rechte == null)
			{
				result = false;
			}
			else
			{
				if (this.m_SQLs == null)
				{
					result = false;
				}
				else
				{
					foreach (RechteVwg.RechtegruppenRecht rechtegruppenRecht in this.m_Rechte)
					{
						// Wert is placed without quotes, so it goes into the statement as a
						// literal rather than as text.
						this.m_SQLs.Add(string.Format("INSERT INTO T_Rechte_Gruppen_Rechte (GruppenId, RechteArt, RechteId, Wert) VALUES('{0}', '{1}', '{2}', {3})", new object[] { this.m_NeueId, rechtegruppenRecht.m_RechteArt, rechtegruppenRecht.m_RechteId, rechtegruppenRecht.m_Wert }));
					}
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Repeats each note group assignment of the source group with m_NeueId as ObjectId,
		/// keeping the level 'Rechtegruppe'.
		/// </summary>
		private bool ErzeugeAnmerkungsgruppenSQLs()
		{
			bool result;
			if (this.m_AnmerkungsgruppenZuweisung == null)
			{
				result = false;
			}
			else
			{
				if (this.m_SQLs == null)
				{
					result = false;
				}
				else
				{
					foreach (RechteVwg.AnmerkungsgruppenZuweisung anmerkungsgruppenZuweisung in this.m_AnmerkungsgruppenZuweisung)
					{
						this.m_SQLs.Add(string.Format("INSERT INTO T_Anmerkung_Gruppen_Zuweisung (GruppenId, Ebene, ObjektId) VALUES('{0}', '{1}', '{2}')", anmerkungsgruppenZuweisung.m_GruppenId, "Rechtegruppe", this.m_NeueId));
					}
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Builds a password from 4 cryptographically random bytes shown as lower-case hex. For
		/// example, bytes 1F A0 03 FF give "1fa003ff", so the result is always 8 characters from
		/// 0-9 and a-f.
		/// </summary>
		private string ErzeugePasswort()
		{
			byte[] zufall = new byte[4];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(zufall);
			}
			string text = BitConverter.ToString(zufall).Replace("-", "").ToLowerInvariant();
			if (text.Length > 8)
			{
				text = text.Substring(0, 8);
			}
			return text;
		}

		/// <summary>
		/// Hides, closes and drops the name dialog. m_frmName must still refer to the form that
		/// RechtegruppeKopieren created.
		/// </summary>
		private void Beenden()
		{
			this.m_frmName.Hide();
			this.m_frmName.Close();
			this.m_frmName = null;
		}

		/// <summary>
		/// Adds a project's cvUDV.mdb to the database. It checks that the file can be opened, then
		/// creates a table view, a table procedure, a field group view and a field group procedure
		/// on m_DB, in that order. Unlike the other actions, it does not check write mode.
		/// </summary>
		public bool SachdatenSichtenAnlegen()
		{
			DataGridViewSelectedRowCollection selectedRows = this.m_FormHaupt.m_DataGrid.SelectedRows;
			bool result;
			if (selectedRows.Count != 1)
			{
				MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
				result = false;
			}
			else
			{
				FeldInfo feldInfo = (FeldInfo)this.m_FormHaupt.m_MapFeldInfo[this.m_FormHaupt.m_TabellenInfo.SchluesselFeld];
				int num = -1;
				foreach (object obj in this.m_FormHaupt.m_DataGrid.Columns)
				{
					DataGridViewColumn dataGridViewColumn = (DataGridViewColumn)obj;
					if (dataGridViewColumn.HeaderText == feldInfo.Name || dataGridViewColumn.HeaderText == feldInfo.FeldAlias)
					{
						num = dataGridViewColumn.Index;
						break;
					}
				}
				if (num == -1)
				{
					MeldungsFenster.Zeigen("kann Id Spalte nicht finden!");
					result = false;
				}
				else
				{
					// The project id is stored exactly as shown in the cell, without braces or a
					// change of case.
					this.m_ProjektId = selectedRows[0].Cells[num].Value.ToString();
					string text = "";
					OpenFileDialog openFileDialog = new OpenFileDialog();
					openFileDialog.InitialDirectory = Program.ProgPfad;
					openFileDialog.CheckFileExists = true;
					openFileDialog.Multiselect = false;
					openFileDialog.Title = "Wählen Sie die cvUDV.mdb des Projekts";
					// The filter lets only files named exactly cvUDV.mdb be selected.
					openFileDialog.Filter = "cvUDV (cvUDV.mdb)|cvUDV.mdb";
					if (openFileDialog.ShowDialog() == DialogResult.OK)
					{
						text = openFileDialog.FileName;
					}
					else
					{
						result = false;
						return result;
					}
					bool fgVerschluesselt = false;
					DB db = new DB();
					// MDBVerbinden reports through the ref flag whether the file is encrypted. The
					// connection only proves that the file opens and is closed right away. The
					// path and the flag are passed on to the view builders.
					if (!this.MDBVerbinden(text, ref db, ref fgVerschluesselt))
					{
						MeldungsFenster.Zeigen("Verbindung zur Datenbank nicht möglich!");
						result = false;
					}
					else
					{
						db.Schliessen();
						// The four steps run in a fixed order and stop at the first failure.
						// Objects created by earlier steps stay in place, and the table is not
						// reloaded.
						if (!this.SachdatenTabellenViewErstellen(text, this.m_DB, fgVerschluesselt))
						{
							MeldungsFenster.Zeigen("Fehler beim Erstellen der Sicht!");
							result = false;
						}
						else
						{
							if (this.m_Log != null)
							{
								this.m_Log.Eintrag(Log.Wichtigkeit.normal, "        \t  Sachdatentabellen View erstellen erfolgreich.");
							}
							if (!this.SachdatenTabellenProzedurNeuErstellen(this.m_DB))
							{
								MeldungsFenster.Zeigen("Fehler beim Erstellen der Prozedur!");
								result = false;
							}
							else
							{
								if (this.m_Log != null)
								{
									this.m_Log.Eintrag(Log.Wichtigkeit.normal, "        \t  Sachdatentabellen Prozedur erstellen erfolgreich.");
								}
								if (!this.SachdatenFeldgruppenViewErstellen(text, this.m_DB, fgVerschluesselt))
								{
									MeldungsFenster.Zeigen("Fehler beim Erstellen der Sicht!");
									result = false;
								}
								else
								{
									if (this.m_Log != null)
									{
										this.m_Log.Eintrag(Log.Wichtigkeit.normal, "        \t  Sachdatenfeldgruppen View erstellen erfolgreich.");
									}
									if (!this.SachdatenFeldgruppenProzedurNeuErstellen(this.m_DB))
									{
										MeldungsFenster.Zeigen("Fehler beim Erstellen der Prozedur!");
										result = false;
									}
									else
									{
										if (this.m_Log != null)
										{
											this.m_Log.Eintrag(Log.Wichtigkeit.normal, "        \t  Sachdatenfeldgruppen Prozedur erstellen erfolgreich.");
										}
										this.m_FormHaupt.cmTabelleNeuLaden(null, null);
										MeldungsFenster.Zeigen("cvUDV.mdb erfolgreich eingebunden!");
										result = true;
									}
								}
							}
						}
					}
				}
			}
			return result;
		}

		private FormHaupt m_FormHaupt;

		private string m_Datenquelle;

		/// <summary>
		/// Filled by GibMdbPasswort when the object is constructed.
		/// </summary>
		private string m_Pw = "";

		/// <summary>
		/// The class's own connection, opened in the constructor and kept apart from
		/// m_FormHaupt.m_DB.
		/// </summary>
		private DBFactory m_DB;

		private Log m_Log;

		private string m_LogDatei;

		private bool m_Logging = true;

		private Color m_HellBlau = Color.FromArgb(165, 190, 225);

		private Form m_frmName;

		private Label m_lblName;

		private TextBox m_tbName;

		private Button m_btnOK;

		private Button m_btnAbbrechen;

		private string m_ProjektId;

		private string m_ProjektName;

		/// <summary>
		/// Key of the source group in braced, upper-case form, as built from the grid cell.
		/// </summary>
		private string m_GruppenId;

		private string m_SichtId;

		private RechteVwg.Rechtegruppe m_Gruppe;

		private string m_NeuerName;

		/// <summary>
		/// Id for the copied group, a GUID string without braces.
		/// </summary>
		private string m_NeueId;

		private List<RechteVwg.RechtegruppenRecht> m_Rechte;

		private List<RechteVwg.AnmerkungsgruppenZuweisung> m_AnmerkungsgruppenZuweisung;

		/// <summary>
		/// Upper-cased group names of the source group's project, filled by HoleGruppennamen.
		/// </summary>
		private List<string> m_Gruppennamen;

		private List<string> m_AlleProjektIds;

		private List<RechteVwg.AllgemeinerParameter> m_Parameter;

		private List<string> m_VorhandeneParameter;

		private List<RechteVwg.AllgemeinesRecht> m_AllgemeineRechte;

		private List<string> m_VorhandeneRechte;

		private List<string> m_NichtLoeschbareRechte;

		private List<RechteVwg.Sicht> m_SichtenLoeschen;

		private List<RechteVwg.Sicht> m_SichtenErstellen;

		private List<RechteVwg.Sicht> m_SichtenVorhanden;

		private List<RechteVwg.Themenstuktur> m_Themenstruktur;

		private List<RechteVwg.Themenrecht> m_ThemenrechteVorhanden;

		private List<RechteVwg.Themenrecht> m_ThemenrechteGesamt;

		private List<RechteVwg.ProjektVerknuepfung> m_ProjektVerknuepfungen;

		private List<string> m_VorhandeneBenutzer;

		private List<RechteVwg.Benutzer> m_AlleBenutzer;

		private List<RechteVwg.Benutzer> m_NichtZugewieseneBenutzer;

		private List<RechteVwg.Benutzer> m_NeueBenutzer;

		private List<RechteVwg.Projekt> m_Projekte;

		private List<RechteVwg.Rechtegruppe> m_RechteGruppen;

		private RechteVwg.Benutzer m_AktuellerBenutzer;

		private string m_ProjektBenutzerId;

		private List<RechteVwg.ProjektBenutzer> m_ProjektBenutzer;

		private List<string> m_BenutzerIds;

		private bool m_AlleSichtenLoeschen;

		private DB m_DBMapGuideAdmin;

		private DataTable m_DBMapGuideAdminTabellen;

		private DB m_DBMapGuideRechte;

		/// <summary>
		/// Statements collected for SQLsAusfuehren. The copy helpers return false while this is
		/// null, and each action starts a new list.
		/// </summary>
		private List<string> m_SQLs;

		private List<RechteVwg.ViewPfad> m_Views;

		private bool BenutzeDevExpress = true;

		private TextBox m_tbNeuerPfad;

		private Form m_frmPfadeAnpassen;

		private List<string> m_gemeinsamePfadstruktur;

		private string m_gemeinsamerPfad;

		private Form m_frmBenutzerAnpassen;

		private GroupBox m_gbAnpassen;

		private Button m_btnBenutzerZuordnenOK;

		private Button m_btnBenutzerZuordnenAbbrechen;

		private DataGridView m_dgBenutzer;

		private DataGridViewComboBoxColumn m_colGruppe;

		private DataGridViewComboBoxColumn m_colSicht;

		private ComboBoxEdit m_cbBenutzer;

		private ComboBoxEdit m_cbProjekt;

		private ComboBoxEdit m_cbGruppe;

		private ComboBoxEdit m_cbSicht;

		private string m_GruppeVorEdit = "";

		private string m_GruppeNachEdit = "";

		private CheckBox m_chkStandardprojekt;

		public Form m_frmAnpassungen;

		private TextBox m_tbAnpassungenBeschreibung;

		private Label m_lblAnpassungenPasswort;

		private TextBox m_tbAnpassungenPasswort;

		private Button m_AnpassungenOK;

		private Button m_AnpassungenAbbrechen;

		private PictureBox m_Logo;
	}
}
