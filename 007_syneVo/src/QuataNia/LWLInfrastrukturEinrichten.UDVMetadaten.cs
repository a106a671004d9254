/*
 * Builds three lists of SQL INSERT statements that register the LWL tables' special functions,
 * sub-table links and navigation structure in metadata tables. Each method fills a verbatim
 * interpolated template with the class fields m_UDVTabellenPraefix, m_Hauptprojekt, m_StrukturCode
 * and m_MaxIdUntertabellenReferenzen. It then splits the text on semicolons and returns the
 * trimmed, non-blank statements in template order. Nothing is executed here; the statements are
 * only returned as strings. The values are read when a method runs, so the fields must be set
 * before any of the three methods is called.
 */
using System.Collections.Generic;

namespace QuataNia
{
	public partial class LWLInfrastrukturEinrichten
	{
		/// <summary>
		/// Base for the Id column of the new T_Untertabellen_Referenzen rows. Each statement writes
		/// the SQL expression "{value} + n" with n from 1 to 10, so the database does the addition.
		/// With 250 the rows get Ids 251 through 260, and at the default 0 they get 1 through 10.
		/// The value must be at least the highest existing Id, or the new Ids overlap rows already
		/// in the table.
		/// </summary>
		private int m_MaxIdUntertabellenReferenzen;
		/// <summary>
		/// Inserted between the prefix and " &gt; Dienste", " &gt; Kabel" or " &gt; Knoten" to form
		/// the project-specific table ids used by all three methods. A null value adds nothing to
		/// the interpolated text, which leaves ids such as '{prefix} &gt; Knoten'.
		/// </summary>
		private string m_Hauptprojekt;

		/// <summary>
		/// Prepended to every table id in all three templates with no separator added. Any
		/// separator must therefore be part of the value itself: with prefix "P/" and main project
		/// "X", the id becomes 'P/X &gt; Knoten'.
		/// </summary>
		private string m_UDVTabellenPraefix;
		/// <summary>
		/// Root of the dotted structure codes written by GibUDVStruktur. Every row's code starts
		/// with this value, followed by suffixes such as ".10" or ".80.20".
		/// </summary>
		private string m_StrukturCode;

		/// <summary>
		/// Returns 22 INSERT statements for T_Vwg_Sonderfunktionen, each attaching a menu path,
		/// function id and description to a table id, with Bemerkungen always NULL. The "Dienste
		/// verfolgen" and "kürzester Weg" functions are registered twice: once on the project table
		/// ({prefix}{Hauptprojekt} &gt; …) and once on the general table ({prefix}…). The
		/// Steckplätze sub-tables carry separate left and right connect/disconnect entries for
		/// Spleißmodule.
		/// </summary>
		private List<string> GibUDVSonderfunktionen()
		{
			string s = $@"
SELECT 
	`TabellenId`
	,`Pfad`
	,`FunktionsId`
	,`Beschreibung`
	,`Bemerkungen`
FROM
	`T_Vwg_Sonderfunktionen`
WHERE
	TabellenId LIKE 'Telekomm > LWL%'
	AND TabellenId NOT LIKE 'Telekomm > LWL > Bearbeitung > Demo%'
	AND TabellenId NOT LIKE 'Telekomm > LWL > Bearbeitung > Sysalin%'
ORDER BY
	1
";
			var result = new List<string>();
			// Splitting on ';' is what separates the statements. A semicolon inside any quoted
			// value, including one in the field values, would cut that statement in two. The
			// leading blank lines end up in the first piece, and the text after the last ';' forms
			// a whitespace-only piece.
			foreach (var s2 in $@"

INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}{m_Hauptprojekt} > Dienste','Berechnung > Dienste verfolgen','LWL: Dienste verfolgen','vererbt Dienste auf sämtliche Kabelfasern',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}{m_Hauptprojekt} > Knoten','Berechnungen > kürzeste Verbindung zwischen zwei Knoten suchen','LWL: kürzester Weg','sucht kürzeste Verbindung zwischen zwei Knoten mit angegebener Mindestanzahl an Fasern',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Dienste','Berechnung > Dienste verfolgen','LWL: Dienste verfolgen','vererbt Dienste auf sämtliche Kabelfasern',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten','Berechnungen > kürzeste Verbindung zwischen zwei Knoten suchen','LWL: kürzester Weg','sucht kürzeste Verbindung zwischen zwei Knoten mit angegebener Mindestanzahl an Fasern',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > aktive Geräte > Steckplätze','Verbindung > Verbindung zwischen Steckplätzen lösen','LWL: Steckplatz-Verbindung lösen','löst Verbindungen zwischen Steckplätzen',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > aktive Geräte > Steckplätze','Verbindung > Verbindung zwischen Steckplätzen herstellen','LWL: Steckplätze verbinden','verbindet Steckplätze zwischen Rangiereinheiten',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Patchfelder','Bericht > Patchfeld','CalvaRia Patchfeld Excel Export','Ausgabe der Patchverbindungen nach Excel',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Patchfelder > Steckplätze','Anschluss > Kabelfasern von Steckplätzen lösen','LWL: Anschluss Kabelfaser von Steckplatz lösen','Löst Kabelfasern von den selektierten Steckplätzen.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Patchfelder > Steckplätze','Verbindung > Verbindung zwischen Steckplätzen herstellen','LWL: Steckplätze verbinden','verbindet Steckplätze zwischen Rangiereinheiten',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Patchfelder > Steckplätze','Verbindung > Verbindung zwischen Steckplätzen lösen','LWL: Steckplatz-Verbindung lösen','löst Verbindungen zwischen Steckplätzen',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Patchfelder > Steckplätze','Anschluss > Kabelfasern an Steckplätze anschliessen','LWL: Anschluss Kabel an Rangiereinheit','Verbindet Kabelfasern mit den selektierten Steckplätzen. Dabei muss die Nummer der Kabelfaser gleich der Nummer des Steckplatzes sein.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Spleißmodule','Bericht > Spleißverbindungen','CalvaRia Spleißmodul Excel Export','Ausgabe der Spleißverbindungen nach Excel',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Spleißmodule > Steckplätze','Anschluss rechts > Kabelfasern von Steckplätzen lösen','LWL: Anschluss Kabelfaser von Steckplatz lösen rechts','Löst Kabelfasern von den rechten Anschlüssen der selektierten Steckplätzen.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Spleißmodule > Steckplätze','Anschluss links > Kabelfasern an Steckplätze anschliessen','LWL: Anschluss Kabel an Rangiereinheit','Verbindet Kabelfasern mit den linken Anschlüssen der selektierten Steckplätzen. Dabei muss die Nummer der Kabelfaser gleich der Nummer des Steckplatzes sein.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Spleißmodule > Steckplätze','Anschluss links > Kabelfasern von Steckplätzen lösen','LWL: Anschluss Kabelfaser von Steckplatz lösen','Löst Kabelfasern von den linken Anschlüssen der selektierten Steckplätzen.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Spleißmodule > Steckplätze','Anschluss rechts > Kabelfasern an Steckplätze anschliessen','LWL: Anschluss Kabel an Rangiereinheit rechts','Verbindet Kabelfasern mit den rechten Anschlüssen der selektierten Steckplätzen. Dabei muss die Nummer der Kabelfaser gleich der Nummer des Steckplatzes sein.',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > DSLAM > Steckplätze','Verbindung > Verbindung zwischen Steckplätzen lösen','LWL: Steckplatz-Verbindung lösen','löst Verbindungen zwischen Steckplätzen',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > DSLAM > Steckplätze','Verbindung > Verbindung zwischen Steckplätzen herstellen','LWL: Steckplätze verbinden','verbindet Steckplätze zwischen Rangiereinheiten',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Switch > Steckplätze','Verbindung > Verbindung zwischen Steckplätzen lösen','LWL: Steckplatz-Verbindung lösen','löst Verbindungen zwischen Steckplätzen',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Switch > Steckplätze','Verbindung > Verbindung zwischen Steckplätzen herstellen','LWL: Steckplätze verbinden','verbindet Steckplätze zwischen Rangiereinheiten',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Knoten > Splitter > Steckplätze','Dienst auflegen','LWL: Splitter: Dienst auflegen','Öffnet eine Form zum Auflegen des Multiplexdienstes und seinen untergeordneten Diensten',NULL);
INSERT INTO `T_Vwg_Sonderfunktionen` (`TabellenId`,`Pfad`,`FunktionsId`,`Beschreibung`,`Bemerkungen`) VALUES ('{m_UDVTabellenPraefix}Strecken','Strecken > berechnen','LWL: Strecken berechnen','beginnend mit den Patchfeldern in den POPs die Faserstrecken berechnen, z.B. vom POP bis zum Kunden',NULL);

".Split(';'))
			{
				// Drops the whitespace-only piece that follows the final semicolon. Without this
				// check, an empty statement would be appended to the list.
				if (!string.IsNullOrWhiteSpace(s2))
				{
					// Trim removes the newlines that separate the statements. The terminating
					// semicolon is already gone, because Split removes the separator.
					result.Add(s2.Trim());
				}
			}

			// The statements keep the order in which they appear in the template.
			return result;
		}

		/// <summary>
		/// Returns ten INSERT statements for T_Untertabellen_Referenzen, each linking a parent
		/// table to a child table with a sort index. Parents are project-specific ids
		/// ({prefix}{Hauptprojekt} &gt; Kabel/Knoten/Dienste), while children sit directly under
		/// the prefix. The eight Knoten children get indexes 10 to 70, and the two Dienste children
		/// get 10 and 90.
		/// </summary>
		private List<string> GibUDVUntertabellenReferenzen()
		{
			string s = $@"
SELECT 
	Id_Muttertabelle,
    Id_Untertabelle,
    UTab_SortierIndex
FROM
	`T_Untertabellen_Referenzen`
WHERE
	Id_Muttertabelle LIKE 'Telekomm > LWL%'
	AND Id_Muttertabelle NOT LIKE 'Telekomm > LWL > Bearbeitung > Demo%'
	AND Id_Muttertabelle NOT LIKE 'Telekomm > LWL > Bearbeitung > Sysalin%'
";
			var result = new List<string>();
			// The Id is emitted as an unevaluated sum, so with a base of 250 the statement text
			// contains "250 + 1". The numbers 1 to 10 rise in template order, so no two rows of
			// this batch share an Id.
			foreach (var s2 in $@"

INSERT INTO `T_Untertabellen_Referenzen` (`Id`,`Id_Muttertabelle`,`Id_Untertabelle`,`UTab_SortierIndex`) VALUES ({m_MaxIdUntertabellenReferenzen} + 1,'{m_UDVTabellenPraefix}{m_Hauptprojekt} > Kabel','{m_UDVTabellenPraefix}Kabel > Fasern',40);
INSERT INTO `T_Untertabellen_Referenzen` (`Id`,`Id_Muttertabelle`,`Id_Untertabelle`,`UTab_SortierIndex`) VALUES ({m_MaxIdUntertabellenReferenzen} + 2,'{m_UDVTabellenPraefix}{m_Hauptprojekt} > Knoten','{m_UDVTabellenPraefix}Knoten > aktive Geräte',10);
INSERT INTO `T_Untertabellen_Referenzen` (`Id`,`Id_Muttertabelle`,`Id_Untertabelle`,`UTab_SortierIndex`) VALUES ({m_MaxIdUntertabellenReferenzen} + 3,'{m_UDVTabellenPraefix}{m_Hauptprojekt} > Knoten','{m_UDVTabellenPraefix}Knoten > Patchfelder',20);
INSERT INTO `T_Untertabellen_Referenzen` (`Id`,`Id_Muttertabelle`,`Id_Untertabelle`,`UTab_SortierIndex`) VALUES ({m_MaxIdUntertabellenReferenzen} + 4,'{m_UDVTabellenPraefix}{m_Hauptprojekt} > Knoten','{m_UDVTabellenPraefix}Knoten > Spleißmodule',30);
INSERT INTO `T_Untertabellen_Referenzen` (`Id`,`Id_Muttertabelle`,`Id_Untertabelle`,`UTab_SortierIndex`) VALUES ({m_MaxIdUntertabellenReferenzen} + 5,'{m_UDVTabellenPraefix}{m_Hauptprojekt} > Knoten','{m_UDVTabellenPraefix}Knoten > Steckkarten',40);
INSERT INTO `T_Untertabellen_Referenzen` (`Id`,`Id_Muttertabelle`,`Id_Untertabelle`,`UTab_SortierIndex`) VALUES ({m_MaxIdUntertabellenReferenzen} + 6,'{m_UDVTabellenPraefix}{m_Hauptprojekt} > Knoten','{m_UDVTabellenPraefix}Knoten > DSLAM',50);
INSERT INTO `T_Untertabellen_Referenzen` (`Id`,`Id_Muttertabelle`,`Id_Untertabelle`,`UTab_SortierIndex`) VALUES ({m_MaxIdUntertabellenReferenzen} + 7,'{m_UDVTabellenPraefix}{m_Hauptprojekt} > Knoten','{m_UDVTabellenPraefix}Knoten > Switch',60);
INSERT INTO `T_Untertabellen_Referenzen` (`Id`,`Id_Muttertabelle`,`Id_Untertabelle`,`UTab_SortierIndex`) VALUES ({m_MaxIdUntertabellenReferenzen} + 8,'{m_UDVTabellenPraefix}{m_Hauptprojekt} > Knoten','{m_UDVTabellenPraefix}Knoten > Splitter',70);
INSERT INTO `T_Untertabellen_Referenzen` (`Id`,`Id_Muttertabelle`,`Id_Untertabelle`,`UTab_SortierIndex`) VALUES ({m_MaxIdUntertabellenReferenzen} + 9,'{m_UDVTabellenPraefix}{m_Hauptprojekt} > Dienste','{m_UDVTabellenPraefix}Dienste > Fasern',10);
INSERT INTO `T_Untertabellen_Referenzen` (`Id`,`Id_Muttertabelle`,`Id_Untertabelle`,`UTab_SortierIndex`) VALUES ({m_MaxIdUntertabellenReferenzen} + 10,'{m_UDVTabellenPraefix}{m_Hauptprojekt} > Dienste','{m_UDVTabellenPraefix}Dienste > Untergeordnet',90);

".Split(';'))
			{
				// Skips the blank tail after the last semicolon, as in GibUDVSonderfunktionen.
				if (!string.IsNullOrWhiteSpace(s2))
				{
					// Each stored statement ends at its closing parenthesis, without a semicolon.
					result.Add(s2.Trim());
				}
			}

			// Holds the ten statements in the same order as their Ids.
			return result;
		}

		/// <summary>
		/// Returns thirteen INSERT statements for T_Tabellen_Struktur that form a tree through
		/// dotted codes. Rows with a NULL Tabelle (LWL-Infrastruktur, Förderung, Verwaltung) have
		/// codes that prefix the codes of the rows after them, for example ".80" before ".80.10"
		/// and ".80.20". Each parent row is written before its children. Ausblenden is 1 only for
		/// the Projekte row and 0 for all others.
		/// </summary>
		private List<string> GibUDVStruktur()
		{
			string s = $"\r\nSELECT\r\n" +
				"  Struktur,\r\n" +
				"  Titel,\r\n" +
				"  Tabelle,\r\n" +
				"  Ausblenden\r\n" +
				"FROM\r\n" +
				"  T_Tabellen_Struktur\r\n" +
				"WHERE\r\n" +
				"  (Struktur LIKE '10.05.30%'\r\n" +
				"  AND Tabelle IS NULL\r\n" +
				"  AND Titel <> 'Stadt Sysalin'\r\n" +
				"  AND Titel <> 'Demo')\r\n" +
				"  OR\r\n" +
				"  (Struktur LIKE '10.05.30%'\r\n" +
				"  AND Tabelle NOT LIKE 'Telekomm > LWL > Bearbeitung > Demo%'\r\n" +
				"  AND Tabelle NOT LIKE 'Telekomm > LWL > Bearbeitung > Sysalin%')\r\n";
			var result = new List<string>();
			// With m_StrukturCode "7", the codes become 7, 7.10, 7.20, 7.30, 7.40, 7.50, 7.80,
			// 7.80.10, 7.80.20, 7.90, 7.90.10, 7.90.15 and 7.90.20. If the field is null, each
			// code starts at the dot instead, for example '.10'.
			foreach (var s2 in $@"

INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{m_StrukturCode}','LWL-Infrastruktur',NULL,0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{m_StrukturCode}.10','Projekte','{m_UDVTabellenPraefix}Projekte',1);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{m_StrukturCode}.20','Dienste','{m_UDVTabellenPraefix}{m_Hauptprojekt} > Dienste',0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{m_StrukturCode}.30','Kabel','{m_UDVTabellenPraefix}{m_Hauptprojekt} > Kabel',0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{m_StrukturCode}.40','Knoten','{m_UDVTabellenPraefix}{m_Hauptprojekt} > Knoten',0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{m_StrukturCode}.50','Strecken','{m_UDVTabellenPraefix}Strecken',0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{m_StrukturCode}.80','Förderung',NULL,0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{m_StrukturCode}.80.10','Anträge','{m_UDVTabellenPraefix}Förderanträge',0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{m_StrukturCode}.80.20','Tatbestände','{m_UDVTabellenPraefix}Fördertatbestände',0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{m_StrukturCode}.90','Verwaltung',NULL,0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{m_StrukturCode}.90.10','Auswahlfelder','{m_UDVTabellenPraefix}Auswahlfelder',0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{m_StrukturCode}.90.15','Farbcodes','{m_UDVTabellenPraefix}Farbcodes',0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{m_StrukturCode}.90.20','Kunden','{m_UDVTabellenPraefix}Kunden',0);

".Split(';'))
			{
				// Whitespace-only pieces are left out, so the list holds exactly the thirteen
				// statements.
				if (!string.IsNullOrWhiteSpace(s2))
				{
					// Trimming removes the line breaks around each statement, which only ends in
					// its closing parenthesis.
					result.Add(s2.Trim());
				}
			}

			// Parent rows come before their children in the returned list, matching the template
			// order.
			return result;
		}
	}
}
