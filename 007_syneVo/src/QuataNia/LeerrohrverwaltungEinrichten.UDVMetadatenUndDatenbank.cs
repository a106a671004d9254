/*
 * Builds lists of INSERT statements for T_Vwg_Sonderfunktionen, T_Untertabellen_Referenzen and
 * T_Tabellen_Struktur, and runs statement lists against a database. The generated statements are
 * filled from shared fields: m_UDVTabellenPraefix is put in front of every table id,
 * m_StrukturCode is the root structure code, and m_MaxIdUntertabellenReferenzen is the base for
 * new reference Ids. HoleMaxIdUntertabellenReferenzen has to fill that base before
 * GibUDVUntertabellenReferenzen builds its statements, or the Ids start from 0. Statements
 * collected in m_SQLs run in one transaction, either on m_DB (opened by DatenQuelleVerbinden) or
 * on the main form's m_DBPara.
 */
namespace QuataNia
{
	using System.Collections.Generic;
	using System;

	public partial class LeerrohrverwaltungEinrichten
	{
		private syneVo.FormHaupt m_FormHaupt;
		private SYVELIO.Log m_Log;
		/// <summary>
		/// Connection to the target data source; DatenQuelleVerbinden replaces it with a new
		/// instance on each call, and SQLAusfuehren and SQLsAusfuehren run on it.
		/// </summary>
		private SYVELIO.DBFactory m_DB;
		/// <summary>
		/// Name of the row in T_Daten_Quellen that HoleDBBenutzer looks up.
		/// </summary>
		private string m_Datenquelle;
		/// <summary>
		/// Statements run in order by SQLsAusfuehren or UDVSQLsAusfuehren; blank entries are
		/// skipped.
		/// </summary>
		private List<string> m_SQLs;
		/// <summary>
		/// Highest existing Id in T_Untertabellen_Referenzen; new reference rows get this value
		/// plus 1 to 6.
		/// </summary>
		private int m_MaxIdUntertabellenReferenzen;
		private string m_DBBenutzer;
		/// <summary>
		/// Text put in front of every generated table id, escaped through SQLText before it is
		/// inserted.
		/// </summary>
		private string m_UDVTabellenPraefix;
		/// <summary>
		/// Root code for the generated T_Tabellen_Struktur rows; child rows append ".10", ".20",
		/// ".99" and ".99.10".
		/// </summary>
		private string m_StrukturCode;
		private System.Collections.Generic.List<string> GibUDVSonderfunktionen()
		{
			string sqlAbfrage = String.Format(@"
SELECT 
    TabellenId,
    Pfad,
    FunktionsId,
    Beschreibung,
    Bemerkungen
FROM
    `T_Vwg_Sonderfunktionen`
WHERE
    TabellenId LIKE 'Strom > TK > Leerrohre%'
    OR
	TabellenId = 'Haltestellen > Leerrohre'
");
			List<string> liste = new System.Collections.Generic.List<string>();
			// The prefix fills {0}, so a prefix "P > " gives table ids such as "P > Leerrohre >
			// Leerrohre". Splitting on ';' gives one entry per INSERT, 12 in all, because the
			// literal values hold no semicolon; the whitespace after the last ';' is dropped by
			// the check below.
			foreach(string eintrag in String.Format(@"

INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{0}Leerrohre','Eigentümer vererben (nächste Ebene)','Leerrohrverwaltung: Eigentümer vererben (nächste Ebene)','vererbt den Eigentümer des ausgewählten Datensatzes auf die nächste untergeordnete Ebene.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{0}Leerrohre','Eigentümer vererben (gesamte Struktur)','Leerrohrverwaltung: Eigentümer vererben (gesamte Struktur)','vererbt den Eigentümer des ausgewählten Datensatzes auf die gesamte untergeordnete Struktur.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{0}Leerrohre','Mieter vererben (nächste Ebene)','Leerrohrverwaltung: Mieter vererben (nächste Ebene)','vererbt den Mieter des ausgewählten Datensatzes auf die nächste untergeordnete Ebene.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{0}Leerrohre','Mieter vererben (gesamte Struktur)','Leerrohrverwaltung: Mieter vererben (gesamte Struktur)','vererbt den Mieter des ausgewählten Datensatzes auf die gesamte untergeordnete Struktur.',NULL);

INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{0}Leerrohre > Leerrohre','Eigentümer vererben (nächste Ebene)','Leerrohrverwaltung: Eigentümer vererben (nächste Ebene)','vererbt den Eigentümer des ausgewählten Datensatzes auf die nächste untergeordnete Ebene.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{0}Leerrohre > Leerrohre','Eigentümer vererben (gesamte Struktur)','Leerrohrverwaltung: Eigentümer vererben (gesamte Struktur)','vererbt den Eigentümer des ausgewählten Datensatzes auf die gesamte untergeordnete Struktur.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{0}Leerrohre > Leerrohre','Mieter vererben (nächste Ebene)','Leerrohrverwaltung: Mieter vererben (nächste Ebene)','vererbt den Mieter des ausgewählten Datensatzes auf die nächste untergeordnete Ebene.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{0}Leerrohre > Leerrohre','Mieter vererben (gesamte Struktur)','Leerrohrverwaltung: Mieter vererben (gesamte Struktur)','vererbt den Mieter des ausgewählten Datensatzes auf die gesamte untergeordnete Struktur.',NULL);

INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{0}Leerrohre > Leerrohre > Leerrohre','Eigentümer vererben (nächste Ebene)','Leerrohrverwaltung: Eigentümer vererben (nächste Ebene)','vererbt den Eigentümer des ausgewählten Datensatzes auf die nächste untergeordnete Ebene.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{0}Leerrohre > Leerrohre > Leerrohre','Eigentümer vererben (gesamte Struktur)','Leerrohrverwaltung: Eigentümer vererben (gesamte Struktur)','vererbt den Eigentümer des ausgewählten Datensatzes auf die gesamte untergeordnete Struktur.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{0}Leerrohre > Leerrohre > Leerrohre','Mieter vererben (nächste Ebene)','Leerrohrverwaltung: Mieter vererben (nächste Ebene)','vererbt den Mieter des ausgewählten Datensatzes auf die nächste untergeordnete Ebene.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{0}Leerrohre > Leerrohre > Leerrohre','Mieter vererben (gesamte Struktur)','Leerrohrverwaltung: Mieter vererben (gesamte Struktur)','vererbt den Mieter des ausgewählten Datensatzes auf die gesamte untergeordnete Struktur.',NULL);

", SQLText(this.m_UDVTabellenPraefix)).Split(new char[]
			{
				';'
			}))
			{
				if (!string.IsNullOrWhiteSpace(eintrag))
				{
					liste.Add(eintrag.Trim());
				}
			}
			return liste;
		}
		/// <summary>
		/// Returns six INSERT statements for sub-table references, with Ids relative to
		/// m_MaxIdUntertabellenReferenzen.
		/// </summary>
		private List<string> GibUDVUntertabellenReferenzen()
		{
			string sqlAbfrage = String.Format(@"
SELECT 
	Id_Muttertabelle,
    Id_Untertabelle,
    UTab_SortierIndex
FROM
	`T_Untertabellen_Referenzen`
WHERE
	Id_Muttertabelle LIKE 'Strom > TK%'
");
			List<string> liste = new System.Collections.Generic.List<string>();
			// The Id is written as an expression the database evaluates: with a stored maximum of
			// 120, the statements insert Ids 121 through 126. {1} is the raw int, so a negative
			// base shows up as, for example, "-5 + 1".
			foreach(string eintrag in String.Format(@"

INSERT INTO `T_Untertabellen_Referenzen` (`Id`,`Id_Muttertabelle`,`Id_Untertabelle`,`UTab_SortierIndex`) VALUES ({1} + 1,'{0}Leerrohre > Leerrohre','{0}Leerrohre > Kupferkabel',40);
INSERT INTO `T_Untertabellen_Referenzen` (`Id`,`Id_Muttertabelle`,`Id_Untertabelle`,`UTab_SortierIndex`) VALUES ({1} + 2,'{0}Leerrohre > Leerrohre > Leerrohre','{0}Leerrohre > Kupferkabel',40);
INSERT INTO `T_Untertabellen_Referenzen` (`Id`,`Id_Muttertabelle`,`Id_Untertabelle`,`UTab_SortierIndex`) VALUES ({1} + 3,'{0}Leerrohre > Leerrohre > Leerrohre','{0}Leerrohre > Leerrohre > Mikrorohr',20);
INSERT INTO `T_Untertabellen_Referenzen` (`Id`,`Id_Muttertabelle`,`Id_Untertabelle`,`UTab_SortierIndex`) VALUES ({1} + 4,'{0}Leerrohre > Leerrohre','{0}Leerrohre > Mikrorohrverbände',30);
INSERT INTO `T_Untertabellen_Referenzen` (`Id`,`Id_Muttertabelle`,`Id_Untertabelle`,`UTab_SortierIndex`) VALUES ({1} + 5,'{0}Leerrohre > Leerrohre > Leerrohre','{0}Leerrohre > sonstige Kabel',60);
INSERT INTO `T_Untertabellen_Referenzen` (`Id`,`Id_Muttertabelle`,`Id_Untertabelle`,`UTab_SortierIndex`) VALUES ({1} + 6,'{0}Leerrohre > Leerrohre','{0}Leerrohre > sonstige Kabel',60);

", SQLText(this.m_UDVTabellenPraefix), this.m_MaxIdUntertabellenReferenzen).Split(new char[]
			{
				';'
			}))
			{
				if (!string.IsNullOrWhiteSpace(eintrag))
				{
					liste.Add(eintrag.Trim());
				}
			}
			return liste;
		}
		private List<string> GibUDVStruktur()
		{
			string sqlAbfrage = String.Format(@"
SELECT
  Struktur,
  Titel,
  Tabelle,
  Ausblenden
FROM
  T_Tabellen_Struktur
WHERE
  (Struktur LIKE '10.07.40%'
  AND Tabelle IS NULL)
  OR
  (Struktur LIKE '10.07.40%')
");
			List<string> liste = new System.Collections.Generic.List<string>();
			// {1} is the escaped structure code: with code "X" the rows get Struktur "X", "X.10",
			// "X.20", "X.99" and "X.99.10". Group rows ("X" and "X.99") have a NULL Tabelle.
			foreach(string eintrag in String.Format(@"

INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{1}','Leerrohrverwaltung',NULL,0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{1}.10','Leerrohre','{0}Leerrohre',0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{1}.20','MRV-Muffen','{0}Leerrohre > MRV',0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{1}.99','Verwaltung',NULL,0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{1}.99.10','Auswahlfelder','{0}Leerrohre > Verwaltung > Auswahlfelder',0);

", SQLText(this.m_UDVTabellenPraefix), SQLText(this.m_StrukturCode)).Split(new char[]
			{
				';'
			}))
			{
				if (!string.IsNullOrWhiteSpace(eintrag))
				{
					liste.Add(eintrag.Trim());
				}
			}
			return liste;
		}
		/// <summary>
		/// Doubles every single quote so the value can sit inside a '...' SQL literal; for example
		/// O'Neil becomes O''Neil. Null stays null, and String.Format then inserts it as an empty
		/// string.
		/// </summary>
		private static string SQLText(string wert)
		{
			return wert == null ? null : wert.Replace("'", "''");
		}
		/// <summary>
		/// Reads Anmeldename for m_Datenquelle from the parameter database into m_DBBenutzer. It
		/// returns false if the query fails or finds no row, and m_DBBenutzer is then left
		/// unchanged. The reader is closed on every path, so the shared m_DBPara reader is free for
		/// the next query.
		/// </summary>
		private bool HoleDBBenutzer()
		{
			string sql = String.Format("SELECT Anmeldename FROM T_Daten_Quellen WHERE Name = '{0}'", SQLText(this.m_Datenquelle));
			bool result;
			if (!this.m_FormHaupt.m_DBPara.SQLAbfrage(sql))
			{
				this.m_FormHaupt.m_DBPara.Reader.Close();
				result = false;
			}
			else
			{
				if (!this.m_FormHaupt.m_DBPara.Reader.HasRows)
				{
					this.m_FormHaupt.m_DBPara.Reader.Close();
					result = false;
				}
				else
				{
					if (this.m_FormHaupt.m_DBPara.Reader.Read())
					{
						// Only the first matching row is used; surrounding blanks are trimmed.
						this.m_DBBenutzer = this.m_FormHaupt.m_DBPara.Reader["Anmeldename"].ToString().Trim();
					}
					this.m_FormHaupt.m_DBPara.Reader.Close();
					result = true;
				}
			}
			return result;
		}
		/// <summary>
		/// Returns MAX(Id) of T_Untertabellen_Referenzen, or 0 when the query fails or returns no
		/// rows. If the table is empty, MAX gives NULL, ToString yields an empty string, and
		/// IntAusString turns that into int.MinValue.
		/// </summary>
		private int HoleMaxIdUntertabellenReferenzen()
		{
			int iErg = 0;
			string sql = "SELECT MAX(Id) AS MaxId FROM T_Untertabellen_Referenzen";
			int result;
			if (!this.m_FormHaupt.m_DBPara.SQLAbfrage(sql))
			{
				this.m_FormHaupt.m_DBPara.Reader.Close();
				result = iErg;
			}
			else
			{
				if (!this.m_FormHaupt.m_DBPara.Reader.HasRows)
				{
					this.m_FormHaupt.m_DBPara.Reader.Close();
					result = iErg;
				}
				else
				{
					if (this.m_FormHaupt.m_DBPara.Reader.Read())
					{
						iErg = this.IntAusString(this.m_FormHaupt.m_DBPara.Reader["MaxId"].ToString().Trim());
					}
					this.m_FormHaupt.m_DBPara.Reader.Close();
					result = iErg;
				}
			}
			return result;
		}
		/// <summary>
		/// Runs one statement in its own transaction, rolling back if it fails. Blank input returns
		/// true without starting a transaction.
		/// </summary>
		private bool SQLAusfuehren(string sql)
		{
			if (!string.IsNullOrWhiteSpace(sql))
			{
				this.m_DB.TransaktionBeginnen();
				if (!this.m_DB.SQLAktion(sql))
				{
					this.m_DB.TransaktionAbbrechen();
					return false;
				}
				this.m_DB.TransaktionBeenden();
			}
			return true;
		}
		/// <summary>
		/// Runs all of m_SQLs on m_DB as one unit. The first failing statement rolls back every
		/// earlier one, is written to the log, and ends the loop with false. An empty list commits
		/// an empty transaction and returns true.
		/// </summary>
		private bool SQLsAusfuehren()
		{
			this.m_DB.TransaktionBeginnen();
			foreach(string sql in this.m_SQLs)
			{
				if (!string.IsNullOrWhiteSpace(sql) && !this.m_DB.SQLAktion(sql))
				{
					this.m_DB.TransaktionAbbrechen();
					if (this.m_Log != null)
					{
						this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehlerstufe2, String.Format("SQL konnte nicht ausgeführt werden!\r\n\r\nSQL:\r\n\r\n{0}", sql));
					}
					return false;
				}
			}
			this.m_DB.TransaktionBeenden();
			return true;
		}
		/// <summary>
		/// Same all-or-nothing run as SQLsAusfuehren, but on the main form's m_DBPara connection
		/// instead of m_DB.
		/// </summary>
		private bool UDVSQLsAusfuehren()
		{
			this.m_FormHaupt.m_DBPara.TransaktionBeginnen();
			foreach(string sql in this.m_SQLs)
			{
				if (!string.IsNullOrWhiteSpace(sql) && !this.m_FormHaupt.m_DBPara.SQLAktion(sql))
				{
					this.m_FormHaupt.m_DBPara.TransaktionAbbrechen();
					if (this.m_Log != null)
					{
						this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehlerstufe2, String.Format("SQL konnte nicht ausgeführt werden!\r\n\r\nSQL:\r\n\r\n{0}", sql));
					}
					return false;
				}
			}
			this.m_FormHaupt.m_DBPara.TransaktionBeenden();
			return true;
		}
		/// <summary>
		/// Blank or whitespace input gives int.MinValue. Text that does not parse gives 0, because
		/// TryParse sets its out value to 0 on failure. For example, "42" gives 42, "" gives
		/// int.MinValue and "abc" gives 0. s must not be null.
		/// </summary>
		private int IntAusString(string s)
		{
			int iErg = int.MinValue;
			if (!string.IsNullOrEmpty(s.Trim()))
			{
				int.TryParse(s, out iErg);
			}
			return iErg;
		}
		/// <summary>
		/// Loads provider, connection-string template and credentials for the named source from the
		/// parameter database, fills the template, connects a new m_DB and runs the source's
		/// after-connect SQL. Errors and exceptions are logged and give false.
		/// </summary>
		private bool DatenQuelleVerbinden(string DatenQuellenName)
		{
			string provider = "";
			string verbindungsString = "";
			string dbms = "";
			string datenquelle = "";
			string anmeldename = "";
			string kennwort = "";
			string sqlNachVerbindung = "";
			bool result;
			try
			{
				// Joins the provider row to the source row by provider name; the source name is
				// escaped with SQLText.
				string sql = String.Format(@"SELECT
                                        p.Provider,
                                        p.VerbindungsString,
                                        p.DBMS,
                                        q.Datenquelle,
                                        q.Anmeldename,
                                        q.Kennwort,
                                        q.SQLNachVerbindung 
                                      FROM
                                        T_Daten_Provider p,
                                        T_Daten_Quellen q
                                      WHERE
                                        p.Name = q.Provider
                                        AND q.Name = '{0}'", SQLText(DatenQuellenName));
				if (!this.m_FormHaupt.m_DBPara.SQLAbfrage(sql))
				{
					return false;
				}
				// If no row matches, every value stays empty and the connect below is still
				// attempted with those values.
				if (this.m_FormHaupt.m_DBPara.Reader.Read())
				{
					provider = this.m_FormHaupt.m_DBPara.Reader["Provider"].ToString();
					verbindungsString = this.m_FormHaupt.m_DBPara.Reader["VerbindungsString"].ToString();
					dbms = this.m_FormHaupt.m_DBPara.Reader["DBMS"].ToString();
					datenquelle = this.m_FormHaupt.m_DBPara.Reader["DatenQuelle"].ToString();
					anmeldename = this.m_FormHaupt.m_DBPara.Reader["Anmeldename"].ToString();
					kennwort = this.m_FormHaupt.m_DBPara.Reader["Kennwort"].ToString();
					sqlNachVerbindung = this.m_FormHaupt.m_DBPara.Reader["SQLNachVerbindung"].ToString();
					// Only OleDb providers get the ^JetProvider placeholder replaced with the main
					// form's Jet provider.
					if (System.Text.RegularExpressions.Regex.IsMatch(provider, "^System\\.Data\\.OleDb", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
					{
						verbindungsString = verbindungsString.Replace("^JetProvider", this.m_FormHaupt.m_JetProvider);
					}
				}
				this.m_FormHaupt.m_DBPara.Reader.Close();
				// A Jet file given without a directory is taken as relative to the folder of
				// m_MDBParaPfad. For example, "daten.mdb" becomes "<folder of
				// m_MDBParaPfad>\daten.mdb".
				if (dbms == "Jet" && System.IO.Path.GetDirectoryName(datenquelle) == "")
				{
					datenquelle = System.IO.Path.GetDirectoryName(this.m_FormHaupt.m_MDBParaPfad) + "\\" + datenquelle;
				}
				// An empty password is replaced by a fixed default before the ^Kennwort
				// placeholder is filled.
				if (kennwort == "")
				{
					kennwort = "Admin";
				}
				verbindungsString = verbindungsString.Replace("^Datenquelle", datenquelle);
				verbindungsString = verbindungsString.Replace("^Anmeldename", anmeldename);
				verbindungsString = verbindungsString.Replace("^Kennwort", kennwort);
				// The name CVUDV, in any letter case, discards the filled template and reuses the
				// parameter connection's own connection string, while still using the provider
				// read above.
				if (DatenQuellenName.ToUpper() == "CVUDV")
				{
					verbindungsString = this.m_FormHaupt.m_DBPara.VerbindungsString;
				}
				this.m_DB = new SYVELIO.DBFactory();
				if (!this.m_DB.Verbinden(provider, verbindungsString))
				{
					if (this.m_Log != null)
					{
						this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehlerstufe2, String.Format("Verbindung mit Datenquelle {0} konnte nicht hergestellt werden", DatenQuellenName));
					}
					result = false;
				}
				else
				{
					if (!string.IsNullOrEmpty(sqlNachVerbindung.Trim()))
					{
						// The after-connect SQL is split at lines that hold only '#' plus optional
						// whitespace. For example, "A" on one line, then a line with "#", then "B"
						// gives two blocks run in order. The first failing block is logged and
						// returns false, and m_DB stays connected.
						string[] bloecke = System.Text.RegularExpressions.Regex.Split(sqlNachVerbindung, "^\\s*#\\s*$", System.Text.RegularExpressions.RegexOptions.Multiline);
						for(int i = 0; i < bloecke.Length; i++)
						{
							string sql2 = bloecke[i];
							if (!this.m_DB.SQLAktion(sql2))
							{
								if (this.m_Log != null)
								{
									this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehlerstufe2, String.Format("Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{0}\r\n", sql2));
								}
								return false;
							}
						}
					}
					result = true;
				}
			}
			catch(Exception ex)
			{
				if (this.m_Log != null)
				{
					this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehlerstufe2, String.Format("Beim Verbinden mit der Datenquelle {0} ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{1}\r\n", DatenQuellenName, ex));
				}
				result = false;
			}
			return result;
		}
	}
}
