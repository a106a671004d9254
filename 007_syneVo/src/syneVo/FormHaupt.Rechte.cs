/*
 * Loads the current user's access rights from the parameter database into button state, per-table
 * field rules, a structure-path list and two table-id maps. It also runs the configured checks and
 * follow-up SQL around record actions, and builds breadcrumb and table-hierarchy texts from the
 * tree view. The remaining helpers map field aliases to quoted column names, create Jet database
 * files, paint rotated column headers, and replace external data-source markers in SQL. They also
 * back up the data-source file and read or set the reference-document parameters. Every query on
 * m_DBPara replaces its Reader, so each reader has to be closed before the next SQLAbfrage on the
 * same connection. Checks are read from m_DBPara but run on m_DB, so the two readers can be open
 * at the same time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using SYVELIO;
using syneVo.Properties;
using ADODB;
using ADOX;
using cvBRIDETEC;

namespace syneVo
{
	public partial class FormHaupt : Form
	{
		/// <summary>
		/// Reads the rights row for the login name, then the per-table and per-field rules, then
		/// the visible structure paths and the writable tables. StrukturIds receives a
		/// comma-separated list of quoted paths. StartTabelle is written only when a rights row
		/// exists. Any failed query returns false, and exceptions are shown and also return false.
		/// For administrators, none of the pattern filters is added, so every non-hidden structure
		/// and every non-read-only table is allowed.
		/// </summary>
		private bool RechteLesen(ref string StrukturIds, ref string StartTabelle)
		{
			// An administrator cannot log in again, and a non-administrator may switch to
			// administrator only when no standard user is configured.
			if (this.m_fgAdmin)
			{
				this.bnAdmin.Enabled = false;
				this.bnAdmin.ToolTipText = this.m_Dol.Ueb("UDV", "als Systemverwalter angemeldet");
			}
			else
			{
				this.bnAdmin.Enabled = (this.m_StandardAnwender == "");
				this.bnAdmin.ToolTipText = this.m_Dol.Ueb("UDV", "als Systemverwalter anmelden");
			}
			// Outputs and maps are reset first, so a repeated call never keeps entries from an
			// earlier login.
			StrukturIds = "";
			this.m_MapTabSchreiben = new Hashtable();
			this.m_MapTabDokuVwgSchreiben = new Hashtable();
			string sql;
			DbDataReader dbDataReader;
			bool result;
			try
			{
				string tabellenEinblenden = "";
				string tabellenAusblenden = "";
				string tabellenSchreiben = "";
				string tabellenLesen = "";
				string dokuVwgSchreiben = "";
				// A configured standard user replaces the Windows login name for every rights
				// query below.
				string anmeldeName = System.Environment.UserName;
				if (this.m_StandardAnwender != "")
				{
					anmeldeName = this.m_StandardAnwender;
				}
				sql = string.Format("SELECT * FROM T_Vwg_Rechte WHERE AnmeldeName = '{0}'", anmeldeName.AlsTextFuerSql());
				if (!this.m_DBPara.SQLAbfrage(sql))
				{
					result = false;
				}
				else
				{
					using (dbDataReader = this.m_DBPara.Reader)
					{
						// Only the first matching row is used. With no row and no administrator,
						// the admin login dialog decides whether the method can continue.
						if (dbDataReader.Read())
						{
							tabellenEinblenden = dbDataReader["TabellenEinblenden"].ToString().Trim();
							tabellenAusblenden = dbDataReader["TabellenAusblenden"].ToString().Trim();
							tabellenSchreiben = dbDataReader["TabellenSchreiben"].ToString().Trim();
							tabellenLesen = dbDataReader["TabellenLesen"].ToString().Trim();
							dokuVwgSchreiben = dbDataReader["DokuVwgSchreiben"].ToString().Trim();
							StartTabelle = dbDataReader["StartTabelle"].ToString().Trim();
							this.m_Anwender = dbDataReader["BenutzerKlarname"].ToString().Trim();
							this.m_Bereich = dbDataReader["Bereich"].ToString().Trim();
							this.AnwenderDarfVerschluesselteDokumenteLesen = dbDataReader.GetBoolean(dbDataReader.GetOrdinal("verschluesselte_dokus_oeffnen"));
							this.m_fgAppAutoImport = Convert.ToBoolean(dbDataReader["App_Datenaustausch_aktiv"]);
						}
						else if (!this.m_fgAdmin)
						{
							MessageBox.Show(string.Format(this.m_Dol.Ueb("UDV", "kein Zugriffsrecht für '{0}' auf die CyraRia-Sachdatenverwaltung"), anmeldeName), this.m_Dol.Ueb("UDV", "Meldung"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							FormAdmin formAdmin = new FormAdmin();
							formAdmin.m_FormHaupt = this;
							this.m_fgAdmin = formAdmin.ShowDialog() == DialogResult.OK;
							if (!this.m_fgAdmin)
							{
								result = false;
								return result;
							}
						}
					}
					// A fresh list is created here. HoleTabellenRechte instead clears and refills
					// the existing one.
					this.m_TabellenRechte = new List<FormHaupt.TabellenRecht>();
					sql = string.Format("SELECT IdGuid, TabellenId, DatensaetzeAnlegen, DatensaetzeLoeschen FROM T_Vwg_Rechte_Tabellen WHERE AnmeldeName = '{0}' ORDER BY 1", anmeldeName.AlsTextFuerSql());
					if (!this.m_DBPara.SQLAbfrage(sql))
					{
						result = false;
					}
					else
					{
						while (this.m_DBPara.Reader.Read())
						{
							FormHaupt.TabellenRecht tabellenRecht = new FormHaupt.TabellenRecht();
							tabellenRecht.m_IdGuid = this.m_DBPara.Reader["IdGuid"].ToString();
							tabellenRecht.m_TabellenId = this.m_DBPara.Reader["TabellenId"].ToString();
							tabellenRecht.m_fgDatensatzAnlegen = Convert.ToBoolean(this.m_DBPara.Reader["DatensaetzeAnlegen"]);
							tabellenRecht.m_fgDatensatzLoeschen = Convert.ToBoolean(this.m_DBPara.Reader["DatensaetzeLoeschen"]);
							this.m_TabellenRechte.Add(tabellenRecht);
						}
						// The reader is closed before the loop below issues one field query per
						// table on the same connection.
						this.m_DBPara.Reader.Close();
						foreach (FormHaupt.TabellenRecht tabellenRecht2 in this.m_TabellenRechte)
						{
							// Field rules are linked to a table right by its m_IdGuid, not by the
							// table id.
							sql = string.Format("SELECT Feld, Editierbar, Sichtbar, Entfernen FROM T_Vwg_Rechte_Tabellen_Felder WHERE IdTabelle = '{0}' ORDER BY 1", tabellenRecht2.m_IdGuid);
							if (!this.m_DBPara.SQLAbfrage(sql))
							{
								result = false;
								return result;
							}
							while (this.m_DBPara.Reader.Read())
							{
								string feld = this.m_DBPara.Reader["Feld"].ToString();
								string editierbar = this.m_DBPara.Reader["Editierbar"].ToString();
								string sichtbar = this.m_DBPara.Reader["Sichtbar"].ToString();
								Convert.ToBoolean(this.m_DBPara.Reader["Entfernen"]);
								// Only the exact texts "Ja" and "Nein" count. Any other value,
								// e.g. an empty cell, puts the field in neither list of that pair.
								// Editability and visibility are sorted independently.
								if (editierbar == "Ja")
								{
									tabellenRecht2.m_FelderEditierbar.Add(feld);
								}
								else if (editierbar == "Nein")
								{
									tabellenRecht2.m_FelderNichtEditierbar.Add(feld);
								}
								if (sichtbar == "Ja")
								{
									tabellenRecht2.m_FelderSichtbar.Add(feld);
								}
								else if (sichtbar == "Nein")
								{
									tabellenRecht2.m_FelderNichtSichtbar.Add(feld);
								}
							}
							this.m_DBPara.Reader.Close();
						}
						// If the rights row has no clear name, the Windows user name is shown
						// instead.
						if (string.IsNullOrEmpty(this.m_Anwender))
						{
							this.m_Anwender = System.Environment.UserName;
						}
						// When working as a standard user, the clear name and area of the real
						// Windows user override the standard user's values, but only where the
						// real user's values are non-empty.
						if (!string.IsNullOrEmpty(this.m_StandardAnwender))
						{
							sql = "\r\nSELECT \r\n  benutzerklarname, \r\n  bereich \r\nFROM \r\n  t_vwg_rechte \r\nWHERE \r\n  anmeldename = '" + System.Environment.UserName.AlsTextFuerSql() + "' ";
							if (!this.m_DBPara.SQLAbfrage(sql))
							{
								result = false;
								return result;
							}
							dbDataReader = this.m_DBPara.Reader;
							if (dbDataReader.Read())
							{
								string benutzerKlarname = dbDataReader["BenutzerKlarname"].ToString().Trim();
								string bereich = dbDataReader["Bereich"].ToString().Trim();
								this.m_Anwender = (string.IsNullOrEmpty(benutzerKlarname) ? this.m_Anwender : benutzerKlarname);
								this.m_Bereich = (string.IsNullOrEmpty(bereich) ? this.m_Bereich : bereich);
							}
							dbDataReader.Close();
						}
						HashSet<string> strukturen = new HashSet<string>();
						sql = "SELECT Struktur FROM T_Tabellen_Struktur WHERE Ausblenden = FALSE";
						// Show-patterns are joined with OR, so a structure matching any pattern
						// stays. Example: "A%, B%" appends " AND (  Tabelle LIKE 'A%' OR  Tabelle
						// LIKE 'B%' ) ".
						if (tabellenEinblenden != "" && !this.m_fgAdmin)
						{
							sql += " AND ( ";
							string[] muster = tabellenEinblenden.Split(new char[]
							{
								','
							});
							int anzahl = 0;
							foreach (string einMuster in muster)
							{
								if (anzahl > 0)
								{
									sql += " OR ";
								}
								sql = sql + " Tabelle LIKE '" + einMuster.Trim().AlsTextFuerSql() + "'";
								anzahl++;
							}
							sql += " ) ";
						}
						// Hide-patterns are joined with AND of NOT LIKE, so a structure matching
						// any single pattern is dropped.
						if (tabellenAusblenden != "" && !this.m_fgAdmin)
						{
							sql += " AND ( ";
							string[] muster = tabellenAusblenden.Split(new char[]
							{
								','
							});
							int anzahl = 0;
							foreach (string einMuster in muster)
							{
								if (anzahl > 0)
								{
									sql += " AND ";
								}
								sql = sql + " Tabelle NOT LIKE '" + einMuster.Trim().AlsTextFuerSql() + "'";
								anzahl++;
							}
							sql += " ) ";
						}
						if (!this.m_DBPara.SQLAbfrage(sql))
						{
							result = false;
						}
						else
						{
							dbDataReader = this.m_DBPara.Reader;
							while (dbDataReader.Read())
							{
								string pfad = "";
								string[] pfadTeile = dbDataReader["Struktur"].ToString().Trim().Split(new char[]
								{
									'.'
								});
								// Every prefix of a dotted path is collected, so parent nodes are
								// included. Example: "a.b.c" adds "a", "a.b" and "a.b.c", and the
								// set keeps shared prefixes only once.
								for (int k = 0; k < pfadTeile.Length; k++)
								{
									string teil = pfadTeile[k];
									if (pfad != "")
									{
										pfad += ".";
									}
									pfad += teil;
									if (!strukturen.Contains(pfad))
									{
										strukturen.Add(pfad);
									}
								}
							}
							dbDataReader.Close();
							// This produces a list such as 'a','a.b','a.b.c', suitable for an SQL
							// IN clause. It stays empty when no structure matches.
							foreach (string struktur in strukturen)
							{
								if (StrukturIds != "")
								{
									StrukturIds += ",";
								}
								StrukturIds = StrukturIds + "'" + struktur + "'";
							}
							// A table is writable when it is not marked NurLesen, matches at least
							// one write pattern and matches no read pattern. Both sides are
							// upper-cased, so the pattern match ignores case.
							sql = "SELECT Id FROM T_Sachdaten_Tabellen WHERE NurLesen=false";
							if (tabellenSchreiben != "" && !this.m_fgAdmin)
							{
								sql += " AND ( ";
								string[] muster = tabellenSchreiben.Split(new char[]
								{
									','
								});
								int anzahl = 0;
								foreach (string einMuster in muster)
								{
									if (anzahl > 0)
									{
										sql += " OR ";
									}
									sql = sql + " UCASE(Id) LIKE '" + einMuster.ToUpper().Trim().AlsTextFuerSql() + "'";
									anzahl++;
								}
								sql += " ) ";
							}
							if (tabellenLesen != "" && !this.m_fgAdmin)
							{
								sql += " AND NOT ( ";
								string[] muster = tabellenLesen.Split(new char[]
								{
									','
								});
								int anzahl = 0;
								foreach (string einMuster in muster)
								{
									if (anzahl > 0)
									{
										sql += " OR ";
									}
									sql = sql + " UCASE(Id) LIKE '" + einMuster.ToUpper().Trim().AlsTextFuerSql() + "'";
									anzahl++;
								}
								sql += " ) ";
							}
							if (!this.m_DBPara.SQLAbfrage(sql))
							{
								result = false;
							}
							else
							{
								dbDataReader = this.m_DBPara.Reader;
								while (dbDataReader.Read())
								{
									string tabellenId = dbDataReader["Id"].ToString().Trim();
									// Hashtable.Add throws on a duplicate Id. The catch below then
									// turns that into false.
									this.m_MapTabSchreiben.Add(tabellenId, tabellenId);
								}
								dbDataReader.Close();
								sql = "SELECT Id FROM T_Sachdaten_Tabellen WHERE 1=1 ";
								// This map is filled only for non-administrators with a non-empty
								// DokuVwgSchreiben list. In every other case it stays empty.
								if (dokuVwgSchreiben != "" && !this.m_fgAdmin)
								{
									sql += " AND ( ";
									string[] muster = dokuVwgSchreiben.Split(new char[]
									{
										','
									});
									int anzahl = 0;
									foreach (string einMuster in muster)
									{
										if (anzahl > 0)
										{
											sql += " OR ";
										}
										sql = sql + " UCASE(Id) LIKE '" + einMuster.ToUpper().Trim().AlsTextFuerSql() + "'";
										anzahl++;
									}
									sql += " ) ";
									if (!this.m_DBPara.SQLAbfrage(sql))
									{
										result = false;
										return result;
									}
									dbDataReader = this.m_DBPara.Reader;
									while (dbDataReader.Read())
									{
										string tabellenId = dbDataReader["Id"].ToString().Trim();
										this.m_MapTabDokuVwgSchreiben.Add(tabellenId, tabellenId);
									}
									dbDataReader.Close();
								}
								result = true;
							}
						}
					}
				}
			}
			catch (Exception x)
			{
				MeldungsFenster.Zeigen(x);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Reloads only the per-table and per-field rights, with the same queries and sorting rules
		/// as RechteLesen, reusing the existing list. Unlike RechteLesen it has no catch, so
		/// exceptions reach the caller. A null standard user also falls back to the Windows name.
		/// </summary>
		public bool HoleTabellenRechte()
		{
			string anmeldeName = System.Environment.UserName;
			if (!string.IsNullOrEmpty(this.m_StandardAnwender))
			{
				anmeldeName = this.m_StandardAnwender;
			}
			if (this.m_TabellenRechte != null)
			{
				this.m_TabellenRechte.Clear();
			}
			else
			{
				this.m_TabellenRechte = new List<FormHaupt.TabellenRecht>();
			}
			string sql = string.Format("SELECT IdGuid, TabellenId, DatensaetzeAnlegen, DatensaetzeLoeschen FROM T_Vwg_Rechte_Tabellen WHERE AnmeldeName = '{0}' ORDER BY 1", anmeldeName.AlsTextFuerSql());
			bool result;
			if (!this.m_DBPara.SQLAbfrage(sql))
			{
				result = false;
			}
			else
			{
				while (this.m_DBPara.Reader.Read())
				{
					FormHaupt.TabellenRecht tabellenRecht = new FormHaupt.TabellenRecht();
					tabellenRecht.m_IdGuid = this.m_DBPara.Reader["IdGuid"].ToString();
					tabellenRecht.m_TabellenId = this.m_DBPara.Reader["TabellenId"].ToString();
					tabellenRecht.m_fgDatensatzAnlegen = Convert.ToBoolean(this.m_DBPara.Reader["DatensaetzeAnlegen"]);
					tabellenRecht.m_fgDatensatzLoeschen = Convert.ToBoolean(this.m_DBPara.Reader["DatensaetzeLoeschen"]);
					this.m_TabellenRechte.Add(tabellenRecht);
				}
				this.m_DBPara.Reader.Close();
				foreach (FormHaupt.TabellenRecht tabellenRecht2 in this.m_TabellenRechte)
				{
					sql = string.Format("SELECT Feld, Editierbar, Sichtbar, Entfernen FROM T_Vwg_Rechte_Tabellen_Felder WHERE IdTabelle = '{0}' ORDER BY 1", tabellenRecht2.m_IdGuid);
					if (!this.m_DBPara.SQLAbfrage(sql))
					{
						result = false;
						return result;
					}
					while (this.m_DBPara.Reader.Read())
					{
						string feld = this.m_DBPara.Reader["Feld"].ToString();
						string editierbar = this.m_DBPara.Reader["Editierbar"].ToString();
						string sichtbar = this.m_DBPara.Reader["Sichtbar"].ToString();
						Convert.ToBoolean(this.m_DBPara.Reader["Entfernen"]);
						if (editierbar == "Ja")
						{
							tabellenRecht2.m_FelderEditierbar.Add(feld);
						}
						else if (editierbar == "Nein")
						{
							tabellenRecht2.m_FelderNichtEditierbar.Add(feld);
						}
						if (sichtbar == "Ja")
						{
							tabellenRecht2.m_FelderSichtbar.Add(feld);
						}
						else if (sichtbar == "Nein")
						{
							tabellenRecht2.m_FelderNichtSichtbar.Add(feld);
						}
					}
					this.m_DBPara.Reader.Close();
				}
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Runs the checks configured for the current table and action in LfdeNr order. It returns
		/// false to block the action. A message containing ^P fires when its query returns rows,
		/// and a message without ^P fires when its query returns nothing. A firing "Fehler" blocks
		/// the action. Any other firing check asks whether to continue, with No as the default. If
		/// the list of checks cannot be read, or an exception occurs, the action is allowed (true).
		/// With warnungUnterdruecken, checks of kind "Warnung" are skipped.
		/// </summary>
		private bool SachdatenPruefen(DBAktion dbAktion, string SchluesselWert, bool warnungUnterdruecken = false, Kontext kontext = null)
		{
			DbDataReader dbDataReader = null;
			bool result;
			try
			{
				string sql = string.Format("SELECT * FROM `T_Sachdaten_Pruefungen` WHERE TabellenId = '{0}' AND Aktion = '{1}' ORDER BY LfdeNr", this.m_TabellenInfo.Id, dbAktion);
				if (!this.m_DBPara.SQLAbfrage(sql))
				{
					result = true;
					return result;
				}
				dbDataReader = this.m_DBPara.Reader;
				while (dbDataReader.Read())
				{
					string art = dbDataReader["Art"].ToString().Trim();
					if (!warnungUnterdruecken || !(art == "Warnung"))
					{
						string meldung = dbDataReader["Meldung"].ToString().Trim();
						this.m_Dol.Ueb("UDV", meldung);
						// The column is either SQL or SQL_Alternativ, depending on
						// m_fgDBMSAlternativ.
						string pruefSql = dbDataReader[string.Format("SQL{0}", this.m_fgDBMSAlternativ ? "_Alternativ" : "")].ToString().Trim();
						// For text-like key types the key is quoted once. Because SchluesselWert
						// is reassigned, the first-character test stops later checks from quoting
						// it again.
						if (Regex.IsMatch(this.m_TabellenInfo.SchluesselFeld_Typ, "String|Object|Uri", RegexOptions.IgnoreCase) && SchluesselWert != "" && SchluesselWert.Substring(0, 1) != "'")
						{
							SchluesselWert = "'" + SchluesselWert.AlsTextFuerSql() + "'";
						}
						// The optional quotes around ^Id are consumed with it. Example: key abc of
						// type String becomes 'abc', and "Name = '^Id'" becomes "Name = 'abc'".
						pruefSql = Regex.Replace(pruefSql, "'?\\^Id'?", SchluesselWert);
						if (!string.IsNullOrEmpty(this.m_TabellenInfo.MutterId))
						{
							pruefSql = this.ErsetzeMutterId(pruefSql, this.m_TabellenInfo.MutterIdWert, this.m_TabellenInfo.MutterIdFeld_Typ);
						}
						pruefSql = this.PlatzhalterErsetzen(pruefSql);
						if (!this.m_DB.SQLAbfrage(pruefSql))
						{
							result = false;
							return result;
						}
						bool flag = true;
						if (this.m_DB.Reader.HasRows)
						{
							// ^Pn is replaced by column n-1 of the first result row. Example: a
							// row (5, "X") turns "^P1 of ^P2" into "5 of X".
							if (meldung.IndexOf("^P") >= 0)
							{
								this.m_DB.Reader.Read();
								for (int i = 0; i < this.m_DB.Reader.FieldCount; i++)
								{
									string oldValue = string.Format("^P{0}", i + 1);
									string newValue = this.m_DB.Reader[i].ToString().Trim();
									meldung = meldung.Replace(oldValue, newValue);
								}
								flag = false;
							}
							else
							{
								flag = true;
							}
						}
						else if (meldung.IndexOf("^P") < 0)
						{
							flag = false;
						}
						else
						{
							flag = true;
						}
						this.m_DB.Reader.Close();
						if (!flag)
						{
							if (art == "Fehler")
							{
								MessageBox.Show(meldung, this.m_Dol.Ueb("UDV", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
								result = false;
								return result;
							}
							// Wert is set before the question is asked, so it records that a
							// warning appeared, whatever the answer.
							if (kontext != null && kontext.IstGueltig)
							{
								kontext.Wert = true;
							}
							if (MessageBox.Show(meldung + "\n\n" + this.m_Dol.Ueb("UDV", "Möchten Sie dennoch fortfahren?"), this.m_Dol.Ueb("UDV", "Warnung"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
							{
								result = false;
								return result;
							}
						}
					}
				}
				dbDataReader.Close();
				result = true;
			}
			catch (Exception x)
			{
				MeldungsFenster.Zeigen(x);
				result = true;
			}
			finally
			{
				// Closes the check list on every early return and after an exception.
				if (dbDataReader != null && !dbDataReader.IsClosed)
				{
					dbDataReader.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// Runs the follow-up statements for a new record, split at '#', on m_DB in order. The
		/// first failing statement returns false, and statements already run stay executed. An
		/// empty setting returns true at once.
		/// </summary>
		private bool DatensatzNeuNachbereiten(string SchluesselWertEin)
		{
			if (this.m_TabellenInfo.SQL_Neu_Nachbereitung == "")
			{
				return true;
			}
			foreach (string input in Regex.Split(this.m_TabellenInfo.SQL_Neu_Nachbereitung, "#"))
			{
				string sql;
				// For text-like keys, the optional quotes around ^Id are replaced together with it
				// by the quoted key. Other keys are inserted raw, only where ^Id ends at a word
				// boundary.
				if (Regex.IsMatch(this.m_TabellenInfo.SchluesselFeld_Typ, "String|Object|Uri", RegexOptions.IgnoreCase))
				{
					sql = Regex.Replace(input, "'?\\^Id('|\\b)", "'" + SchluesselWertEin.AlsTextFuerSql() + "'");
				}
				else
				{
					sql = Regex.Replace(input, "\\^Id\\b", SchluesselWertEin);
				}
				// General placeholders are replaced first, then the mother-id placeholder. This
				// step runs even when the table has no MutterId.
				sql = this.PlatzhalterErsetzen(sql);
				sql = this.ErsetzeMutterId(sql, this.m_TabellenInfo.MutterIdWert, this.m_TabellenInfo.MutterIdFeld_Typ);
				if (!this.m_DB.SQLAktion(sql))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// If a BezeichnerPfadFeld is configured, the path is that column's value in the current
		/// grid row, or empty if the value is null. An undefined field shows a message and also
		/// returns empty. Otherwise the path is "[Bezeichner: Wert]" prefixed by the ObjektKennung
		/// of every ancestor whose Art is 0. Example: "[P] &gt; [K] &gt; [Tabelle: 5]", where the
		/// nearest ancestor stands last before the record.
		/// </summary>
		public string BezeichnerPfadErmitteln()
		{
			string pfad = "";
			if (this.m_TabellenInfo.BezeichnerPfadFeld != "")
			{
				if (!this.m_MapFeldInfo.ContainsKey(this.m_TabellenInfo.BezeichnerPfadFeld))
				{
					MeldungsFenster.Zeigen("BezeichnerPfadFeld nicht korrekt definiert");
					return string.Empty;
				}
				FeldInfo feldInfo = this.m_MapFeldInfo[this.m_TabellenInfo.BezeichnerPfadFeld] as FeldInfo;
				pfad = (string)this.m_DataGridZeile[feldInfo.Name];
				return pfad ?? string.Empty;
			}
			else
			{
				pfad = string.Format("[{0}: {1}]", this.m_TabellenInfo.Bezeichner, this.m_TabellenInfo.BezeichnerWert);
				if (this.BaumStruktur.SelectedNode == null)
				{
					return pfad;
				}
				// The walk starts at the parent of the selected node, so the selected node itself
				// is never part of the path.
				TreeNode parent = this.BaumStruktur.SelectedNode.Parent;
				while (parent != null)
				{
					BaumStrukturKnotenInfo baumStrukturKnotenInfo = parent.Tag as BaumStrukturKnotenInfo;
					if (baumStrukturKnotenInfo.Art == 0)
					{
						pfad = "[" + baumStrukturKnotenInfo.ObjektKennung + "] > " + pfad;
					}
					parent = parent.Parent;
				}
			}
			return pfad;
		}

		/// <summary>
		/// Builds the same ancestor chain as BezeichnerPfadErmitteln, but from ObjektKennungLang
		/// and without the record's own identifier. The result is empty when no node is selected or
		/// no ancestor has Art 0.
		/// </summary>
		public string TabellenHierarchieErmitteln()
		{
			string hierarchie = "";
			TreeNode treeNode = null;
			if (this.BaumStruktur.SelectedNode != null)
			{
				treeNode = this.BaumStruktur.SelectedNode.Parent;
			}
			while (treeNode != null)
			{
				BaumStrukturKnotenInfo baumStrukturKnotenInfo = treeNode.Tag as BaumStrukturKnotenInfo;
				if (baumStrukturKnotenInfo.Art == 0)
				{
					if (string.IsNullOrEmpty(hierarchie))
					{
						hierarchie = "[" + baumStrukturKnotenInfo.ObjektKennungLang + "]";
					}
					else
					{
						hierarchie = "[" + baumStrukturKnotenInfo.ObjektKennungLang + "] > " + hierarchie;
					}
				}
				treeNode = treeNode.Parent;
			}
			return hierarchie;
		}

		/// <summary>
		/// Returns the first field whose alias or real name equals NameEin, wrapped in backticks
		/// for Jet and double quotes otherwise. Hashtable order is unspecified, so when one field's
		/// alias equals another's name, either may be found.
		/// </summary>
		public bool FeldNameMitTrennerAusAlias(string NameEin, ref string FeldNameAus)
		{
			char c = '"';
			if (this.m_DBMS == DBMS.Jet)
			{
				c = '`';
			}
			foreach (DictionaryEntry dictionaryEntry in this.m_MapFeldInfo)
			{
				FeldInfo feldInfo = (FeldInfo)dictionaryEntry.Value;
				if (feldInfo.FeldAlias == NameEin)
				{
					FeldNameAus = c.ToString() + feldInfo.FeldName + c.ToString();
					return true;
				}
				if (feldInfo.FeldName == NameEin)
				{
					FeldNameAus = c.ToString() + feldInfo.FeldName + c.ToString();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Wraps a column name in the quoting character of the current DBMS: backticks for Jet,
		/// double quotes otherwise.
		/// </summary>
		public string FeldNameMitTrenner(string FeldNameEin)
		{
			if (this.m_DBMS == DBMS.Jet)
			{
				return "`" + FeldNameEin + "`";
			}
			return "\"" + FeldNameEin + "\"";
		}

		/// <summary>
		/// Works like FeldNameMitTrennerAusAlias but returns the bare column name. A null or empty
		/// NameEin throws ArgumentException. False means no field has that alias or name, and
		/// FeldNameAus is then left unchanged.
		/// </summary>
		public bool FeldNameAusAlias(string NameEin, ref string FeldNameAus)
		{
			bool result;
			if (string.IsNullOrEmpty(NameEin))
			{
				throw new ArgumentException("NameEin");
			}
			foreach (DictionaryEntry dictionaryEntry in this.m_MapFeldInfo)
			{
				FeldInfo feldInfo = (FeldInfo)dictionaryEntry.Value;
				if (feldInfo.FeldAlias == NameEin)
				{
					FeldNameAus = feldInfo.FeldName;
					result = true;
					return result;
				}
				if (feldInfo.FeldName == NameEin)
				{
					FeldNameAus = feldInfo.FeldName;
					result = true;
					return result;
				}
			}
			result = false;
			return result;
		}

		/// <summary>
		/// Finds the cell in row iRow whose column is bound to SchluesselFeldName and returns its
		/// value as text. A bad row index or a null cell value ends in the catch and returns false.
		/// </summary>
		private bool DataGrid_SchluesselFeld(int iRow, string SchluesselFeldName, ref string SchluesselFeldWert)
		{
			bool result;
			try
			{
				foreach (DataGridViewCell dataGridViewCell in this.dataGridView1.Rows[iRow].Cells)
				{
					if (dataGridViewCell.OwningColumn.DataPropertyName == SchluesselFeldName)
					{
						SchluesselFeldWert = dataGridViewCell.Value.ToString();
						result = true;
						return result;
					}
				}
				result = false;
			}
			catch (Exception x)
			{
				MeldungsFenster.Zeigen(x);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Creates a new Jet database file through an ADOX catalog, then optionally runs the
		/// '#'-separated statements in SQLTabErstellen against it. Each failure shows a message and
		/// returns false.
		/// </summary>
		private bool MdbErstellen(string Pfad, string SQLTabErstellen)
		{
			try
			{
				CatalogClass catalogClass = new CatalogClass();
				string connectionString = string.Format("{0};Data Source={1};Jet OLEDB:Engine Type=5", this.m_JetProvider, Pfad);
				catalogClass.Create(connectionString);
				((_Connection)catalogClass.ActiveConnection)?.Close();
				catalogClass.ActiveConnection = null;
			}
			catch (Exception ex)
			{
				MeldungsFenster.Zeigen(string.Format(this.m_Dol.Ueb("UDV", "kann '{0}' nicht anlegen!\n\n{1}\n\n{2}"), Pfad, ex.Message, ex.StackTrace));
				return false;
			}
			if (!string.IsNullOrWhiteSpace(SQLTabErstellen))
			{
				string argConnString = string.Format("{0};Data Source={1};Persist Security Info=False", this.m_JetProvider, Pfad);
				DB db = new DB();
				if (!db.Verbinden(argConnString))
				{
					MeldungsFenster.Zeigen(string.Format(this.m_Dol.Ueb("UDV", "Keine Verbindung zu '{0}' möglich!"), Pfad));
					return false;
				}
				foreach (string befehl in SQLTabErstellen.Split(new char[]{'#'}))
				{
					if (!db.SQLAktion(befehl.Trim()))
					{
						MeldungsFenster.Zeigen(string.Format(this.m_Dol.Ueb("UDV", "Tabellen in '{0}' konnten nicht erzeugt werden!"), Pfad));
						return false;
					}
				}
				db.Schliessen();
			}
			return true;
		}

		/// <summary>
		/// Paints header cells of data columns rotated by 90 degrees, but only for tables whose
		/// alignment is VertikalLinks or later in the enum. After the rotation, x runs up the cell
		/// and y runs across the column width. The y offset therefore places the text across the
		/// column. Example: width 40 and text height 14 give 13 when centered, 5 on the left, and
		/// 21 otherwise. Handled stops the default header drawing.
		/// </summary>
		[DebuggerStepThrough]
		private void DataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			if (e.RowIndex != -1 || e.ColumnIndex < 0)
			{
				return;
			}
			FormHaupt.Spaltenkopfausrichtung ausrichtung;
			if (!this.m_Spaltenkopfausrichtungen.TryGetValue(this.m_TabellenInfo.Id, out ausrichtung))
			{
				return;
			}
			if (ausrichtung < FormHaupt.Spaltenkopfausrichtung.VertikalLinks)
			{
				return;
			}
			try
			{
				// Resizing is allowed only while the header height is set, and the finally block
				// switches it back off again.
				this.m_DataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing;

				string text_Max_laenge = e.FormattedValue.ToString();
				Size text_size = TextRenderer.MeasureText(text_Max_laenge, e.CellStyle.Font);

				// Words are put on separate lines only when the column is wider than one rotated
				// text line, so that at least two lines fit.
				if (text_Max_laenge.Contains(" ") && ((DataGridView)sender).Columns[e.ColumnIndex].Width > text_size.Height)
				{
					text_Max_laenge = Regex.Replace( text_Max_laenge, @"\s+", Environment.NewLine);
					text_size = TextRenderer.MeasureText(text_Max_laenge, e.CellStyle.Font);
				}

				((DataGridView)sender).ColumnHeadersHeight = this.MaximaleLaengeSpaltenueberschrift + 2;

				e.PaintBackground(e.CellBounds, true);
				e.Graphics.TranslateTransform(e.CellBounds.Left, (float)e.CellBounds.Bottom);
				e.Graphics.RotateTransform(-90f);
				if (ausrichtung == FormHaupt.Spaltenkopfausrichtung.VertikalMittig)
				{
					e.Graphics.DrawString(text_Max_laenge, e.CellStyle.Font, Brushes.Black, 5f, (float)(e.CellBounds.Width / 2 - text_size.Height / 2));
				}
				else if (ausrichtung == FormHaupt.Spaltenkopfausrichtung.VertikalLinks)
				{
					e.Graphics.DrawString(text_Max_laenge, e.CellStyle.Font, Brushes.Black, 5f, 5f);
				}
				else
				{
					e.Graphics.DrawString(text_Max_laenge, e.CellStyle.Font, Brushes.Black, 5f, (float)(e.CellBounds.Width - text_size.Height - 5));
				}
				e.Graphics.ResetTransform();
				e.Handled = true;
			}
			finally
			{
				this.m_DataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			}
		}

		/// <summary>
		/// Loads every row of T_Daten_Quellen into a new m_Datenquellen list. Any exception returns
		/// false without a message, and the list may then be partly filled.
		/// </summary>
		private bool HoleAlleDatenquellen()
		{
			this.m_Datenquellen = new List<FormHaupt.Datenquelle>();
			bool result;
			try
			{
				string sql = "SELECT q.Name, q.Provider, q.Datenquelle, q.Anmeldename, q.Kennwort, q.SQLNachVerbindung FROM T_Daten_Quellen q";
				if (!this.m_DBPara.SQLAbfrage(sql))
				{
					result = false;
				}
				else
				{
					while (this.m_DBPara.Reader.Read())
					{
						FormHaupt.Datenquelle datenquelle = new FormHaupt.Datenquelle();
						datenquelle.m_Name = this.m_DBPara.Reader["Name"].ToString();
						datenquelle.m_Provider = this.m_DBPara.Reader["Provider"].ToString();
						datenquelle.m_Datenquelle = this.m_DBPara.Reader["Datenquelle"].ToString();
						datenquelle.m_Anmeldename = this.m_DBPara.Reader["Anmeldename"].ToString();
						datenquelle.m_Kennwort = this.m_DBPara.Reader["Kennwort"].ToString();
						datenquelle.m_SQLNachVerbindung = this.m_DBPara.Reader["SQLNachVerbindung"].ToString();
						this.m_Datenquellen.Add(datenquelle);
					}
					this.m_DBPara.Reader.Close();
					result = true;
				}
			}
			catch (Exception)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Replaces markers of the form ^DB$Name$DB^ with a reference to the Access file of the
		/// named data source, resolved against the current directory. It returns false when no data
		/// sources are loaded, and true otherwise, including when the SQL has no marker. Example:
		/// with source Archiv at daten\a.mdb, an unencrypted ^DB$Archiv$DB^ becomes '&lt;current
		/// directory&gt;\daten\a.mdb'.
		/// </summary>
		public bool SQLExterneMDB(ref string SQL)
		{
			if ((this.m_Datenquellen?.Count ?? 0) == 0)
			{
				return false;
			}
			if (!SQL.ToUpper().Contains("^DB$".ToUpper()))
			{
				return true;
			}
			string[] teile = SQL.Split(new string[]
			{
				"^DB$"
			}, StringSplitOptions.None);
			for (int i = 0; i < teile.Length; i++)
			{
				if (teile[i].ToUpper().Contains("$DB^".ToUpper()))
				{
					string[] unterteile = teile[i].Split(new string[]
					{
						"$DB^"
					}, StringSplitOptions.None);
					for (int j = 0; j < unterteile.Length; j++)
					{
						bool gefunden = false;
						foreach (FormHaupt.Datenquelle datenquelle in this.m_Datenquellen)
						{
							// Only sources whose provider is ACCESS count, and both provider and
							// name are compared without regard to case.
							if (!(datenquelle.m_Provider.ToUpper() != "ACCESS") && !(unterteile[j].ToUpper() != datenquelle.m_Name.ToUpper()))
							{
								gefunden = true;
								string datenbankQuelle = Path.Combine(Environment.CurrentDirectory, datenquelle.m_Datenquelle);
								bool fgVerschluesselt = false;
								DB db = new DB();
								// The connection is opened only to learn whether the file is
								// encrypted. An encrypted file is referenced with the password in
								// bracket form.
								if (this.MDBVerbinden(datenbankQuelle, ref db, ref fgVerschluesselt))
								{
									string datenbankAngabe = "";
									if (fgVerschluesselt)
									{
										datenbankAngabe = string.Format("'' [MS Access;PWD={0};DATABASE={1}]", this.GibMdbPasswort(), datenbankQuelle);
									}
									else
									{
										datenbankAngabe = string.Format("'{0}'", datenbankQuelle);
									}
									SQL = SQL.Replace(string.Format("^DB${0}$DB^", datenquelle.m_Name), datenbankAngabe);
								}
								db.Schliessen();
							}
						}
						if (gefunden)
						{
							break;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Shows the adjustments dialog and, on OK, copies the data-source file to
		/// "&lt;name&gt;_Sicherung_&lt;year&gt;-&lt;month&gt;-&lt;day&gt;_&lt;hour&gt;-&lt;minute&gt;-&lt;second&gt;&lt;extension&gt;"
		/// in the same folder. It returns true only if the dialog ends with OK, the file exists and
		/// the copy succeeds. File.Copy does not overwrite, so a second backup within the same
		/// second fails and returns false.
		/// </summary>
		private bool BereinigungenDurchfuehren(RechteVwg bereinigung)
		{
			bool result = false;
			bereinigung.FormAnpassungenAufbauen();
			// ShowDialog throws on a form that is already visible, so the form is hidden first.
			bereinigung.m_frmAnpassungen.Visible = false;
			if (bereinigung.m_frmAnpassungen.ShowDialog() == DialogResult.OK)
			{
				result = true;
				if (result)
				{
					if (File.Exists(this.m_Datenquelle))
					{
						FileInfo fileInfo = new FileInfo(this.m_Datenquelle);
						string directoryName = fileInfo.DirectoryName;
						string text = fileInfo.Name.Replace(fileInfo.Extension, "");
						string sourceFileName = Path.Combine(directoryName, text + fileInfo.Extension);
						string destFileName = Path.Combine(directoryName, string.Format(text + "_Sicherung_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}" + fileInfo.Extension, new object[]
						{
							DateTime.Now.Year,
							DateTime.Now.Month,
							DateTime.Now.Day,
							DateTime.Now.Hour,
							DateTime.Now.Minute,
							DateTime.Now.Second
						}));
						try
						{
							File.Copy(sourceFileName, destFileName);
						}
						catch (Exception)
						{
							result = false;
						}
					}
					else
					{
						result = false;
					}
				}
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Returns the number of reference-document links, or 0 when the query fails or returns no
		/// row.
		/// </summary>
		private int AnzahlRefVerknuepfungen()
		{
			int result = 0;
			string sql = "SELECT COUNT(*) AS ANZAHL FROM T_Vwg_Referenzdokumente_Verknuepfungen";
			if (!this.m_DBPara.SQLAbfrage(sql))
			{
				this.m_DBPara.Reader.Close();
				return result;
			}
			if (!this.m_DBPara.Reader.HasRows)
			{
				this.m_DBPara.Reader.Close();
				return result;
			}
			if (this.m_DBPara.Reader.Read())
			{
				result = Convert.ToInt32(this.m_DBPara.Reader["ANZAHL"].ToString().Trim());
			}
			this.m_DBPara.Reader.Close();
			return result;
		}

		/// <summary>
		/// Writes the value of the reference-document sync parameter inside a transaction and rolls
		/// back on failure. A null Wert is formatted as an empty string, so the stored value
		/// becomes ''.
		/// </summary>
		private bool SetzeRefDokAbgleichParameter(string Wert)
		{
			string sql = string.Format("UPDATE T_Allgemeine_Parameter SET Wert = '{0}' WHERE Name = 'ReferenzDokuVwg > Abgleich > Aktiv'", Wert?.AlsTextFuerSql());
			this.m_DBPara.TransaktionBeginnen();
			if (!this.m_DBPara.SQLAktion(sql))
			{
				this.m_DBPara.TransaktionAbbrechen();
				return false;
			}
			this.m_DBPara.TransaktionBeenden();
			return true;
		}
	}
}
