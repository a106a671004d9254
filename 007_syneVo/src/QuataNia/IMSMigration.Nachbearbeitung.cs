/*
 * Runs a fixed series of SQL statements through SQLAusfuehren to fill empty type and kind columns
 * from name prefixes and to tidy slot data after the migration. When m_Netz is Netze.SP it works
 * on the T_CU_ tables, otherwise on the T_LWL_ tables, and both branches go in the same order:
 * nodes, cables, services, slots. Most statements only change rows whose target column is still
 * NULL, so an earlier statement wins over a later one and values that are already set are kept.
 * The T_LWL_ branch then sets TYP '5' on listed nodes, derives municipality, street and house
 * number for them by matching node names to address descriptors, overrides the address of single
 * nodes and inserts extra nodes. A failed statement does not stop the run; every failure goes into
 * one flag that becomes a false return value.
 */
using System;
using log4net;

namespace QuataNia
{
	public partial class IMSMigration
	{
		/// <summary>
		/// Returns true only when every statement it issued reported success through SQLAusfuehren.
		/// Its only input is m_Netz, and nothing stops it being called twice. On a second run the
		/// NULL-filtered updates change nothing more, but the fixed address overrides and the
		/// INSERT statements at the end of the T_LWL_ branch are issued again.
		/// </summary>
		public bool Nachbearbeitung()
		{
			// Starts false and is only ever set to true. A failed statement neither throws here
			// nor skips the ones after it, so every statement of the chosen branch is attempted,
			// and a single failure anywhere turns the return value to false.
			bool bNachbearbeitungFehler = false;

			// Every Netze value other than SP takes the else branch. The branch is chosen once per
			// call, not per row, so one call updates one table family only.
			if (m_Netz == Netze.SP)
			{
				//Knoten
				//Muffe
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_KNOTEN SET TYP = '6' WHERE (TRIM(UPPER(NAME)) LIKE 'MUFFE %' OR TRIM(UPPER(NAME)) LIKE 'TM %') AND TYP IS NULL")))
				{
					// Reached when the node update above fails. TRIM and UPPER make the prefix
					// test ignore blanks at either end and letter case. The blank inside each
					// pattern means a bare prefix with nothing after it does not match, and only
					// rows whose TYP is still NULL are changed.
					bNachbearbeitungFehler = true;
				}
				//Verteiler
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_KNOTEN SET TYP = '12' WHERE TRIM(UPPER(NAME)) LIKE 'VT %' AND TYP IS NULL")))
				{
					// The patterns are anchored at the start of the name, so a name beginning 'HVT
					// ' does not match 'VT %'. The order of this statement and the next therefore
					// does not change which value a row gets.
					bNachbearbeitungFehler = true;
				}
				//Hauptverteiler
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_KNOTEN SET TYP = '13' WHERE TRIM(UPPER(NAME)) LIKE 'HVT %' AND TYP IS NULL")))
				{
					// Each node statement writes a string literal into TYP. These are this table's
					// own codes, and they differ from the values the else branch writes for the
					// same prefixes.
					bNachbearbeitungFehler = true;
				}
				//Kabelverzweiger
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_KNOTEN SET TYP = '4' WHERE TRIM(UPPER(NAME)) LIKE 'KVZ %' AND TYP IS NULL")))
				{
					// Each statement adds TYP IS NULL to its filter, so a node that matched an
					// earlier prefix keeps that value even if its name also fits a later pattern.
					// A new prefix rule added here only affects nodes that are still untyped.
					bNachbearbeitungFehler = true;
				}
				//Schacht
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_KNOTEN SET TYP = '14' WHERE (TRIM(UPPER(NAME)) LIKE 'RÜB %' OR TRIM(UPPER(NAME)) LIKE 'HB %' OR TRIM(UPPER(NAME)) LIKE 'DU %' OR TRIM(UPPER(NAME)) LIKE 'PW %' OR TRIM(UPPER(NAME)) LIKE 'GR %') AND TYP IS NULL")))
				{
					// Five alternative prefixes lead to the same TYP value. They are joined with
					// OR inside parentheses so that the TYP IS NULL condition applies to all of
					// them; AND binds tighter than OR, so without the parentheses it would apply
					// to the last alternative only.
					bNachbearbeitungFehler = true;
				}
				//Verzweigungsstation
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_KNOTEN SET TYP = '2' WHERE (TRIM(UPPER(NAME)) LIKE 'STAT. %' OR TRIM(UPPER(NAME)) LIKE 'STAT %') AND TYP IS NULL")))
				{
					// Both the dotted and the undotted form are listed because LIKE compares
					// characters literally. The pattern 'STAT %' does not match a name that has a
					// dot right after the prefix.
					bNachbearbeitungFehler = true;
				}
				//Vermittlungsstelle
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_KNOTEN SET TYP = '15' WHERE TRIM(UPPER(NAME)) LIKE 'VS %' AND TYP IS NULL")))
				{
					// Nodes whose names fit none of these prefixes keep TYP NULL. Unlike the cable
					// section below, the node section has no catch-all statement.
					bNachbearbeitungFehler = true;
				}

				//Kabel
				//K-A-CU-Kabel
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_KABEL SET ART = 'K-A-CU' WHERE UPPER(NAME) LIKE '%K-A-CU%' AND ART IS NULL")))
				{
					// Cable patterns have a wildcard on both sides, so the marker may appear
					// anywhere in NAME. For that reason no TRIM is needed, and UPPER alone makes
					// the test case-insensitive.
					bNachbearbeitungFehler = true;
				}
				//K-I-CU-Kabel
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_KABEL SET ART = 'K-I-CU' WHERE UPPER(NAME) LIKE '%K-I-CU%' AND ART IS NULL")))
				{
					// A name that contains more than one marker gets the value of the first
					// matching statement in this sequence. Each later statement skips rows whose
					// ART is already set.
					bNachbearbeitungFehler = true;
				}
				//K-A-FI-Kabel
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_KABEL SET ART = 'K-A-FI' WHERE UPPER(NAME) LIKE '%K-A-FI%' AND ART IS NULL")))
				{
					// The four marker statements must all run before the catch-all below. If they
					// ran after it, they would find no row with ART NULL and would never assign
					// anything.
					bNachbearbeitungFehler = true;
				}
				//K-I-FI-Kabel
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_KABEL SET ART = 'K-I-FI' WHERE UPPER(NAME) LIKE '%K-I-FI%' AND ART IS NULL")))
				{
					// Example: a cable named 'x k-i-fi y' becomes 'X K-I-FI Y' under UPPER. It
					// contains none of the three earlier markers, so this statement is the one
					// that sets its ART to 'K-I-FI'.
					bNachbearbeitungFehler = true;
				}
				//HK-Kabel
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_KABEL SET ART = 'HK' WHERE ART IS NULL")))
				{
					// The statement above has no name condition. Every cable still without ART
					// after the marker statements gets 'HK', so once it succeeds no row of the
					// table has ART NULL.
					bNachbearbeitungFehler = true;
				}

				//Dienste
				//Abbau
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'ABBAU' WHERE TRIM(UPPER(NAME)) LIKE 'ABBAU%' AND TYP IS NULL")))
				{
					// Unlike the node prefixes, the service patterns have no blank before '%'.
					// 'ABBAU%' therefore also matches a name where the prefix runs straight into
					// more letters or digits.
					bNachbearbeitungFehler = true;
				}
				//FWG
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'FWG' WHERE TRIM(UPPER(NAME)) LIKE 'FWG%' AND TYP IS NULL")))
				{
					// As with nodes, only services whose TYP is still NULL are touched, and the
					// first matching statement in this sequence decides the value.
					bNachbearbeitungFehler = true;
				}
				//FSV
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'FSV' WHERE TRIM(UPPER(NAME)) LIKE 'FSV%' AND TYP IS NULL")))
				{
					// For every letter prefix in this section, TYP receives the same text that the
					// pattern tests. TYP therefore holds the upper-case prefix itself rather than
					// a separate code.
					bNachbearbeitungFehler = true;
				}
				//ISDN
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'IONS' WHERE TRIM(UPPER(NAME)) LIKE 'IONS%' AND TYP IS NULL")))
				{
					// The name is tested after TRIM, so leading blanks do not hide the prefix.
					// Trailing blanks cannot affect a prefix test anyway.
					bNachbearbeitungFehler = true;
				}
				//MKW
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'MKW' WHERE TRIM(UPPER(NAME)) LIKE 'MKW%' AND TYP IS NULL")))
				{
					// None of the letter prefixes in this section is the start of another one. For
					// names that begin with a letter, the order of these statements therefore does
					// not change the result.
					bNachbearbeitungFehler = true;
				}
				//MST
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'MST' WHERE TRIM(UPPER(NAME)) LIKE 'MST%' AND TYP IS NULL")))
				{
					// A service whose name matches no letter prefix and does not start with a
					// digit keeps TYP NULL. The services have no catch-all statement.
					bNachbearbeitungFehler = true;
				}
				//MGW
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'MGW' WHERE TRIM(UPPER(NAME)) LIKE 'MGW%' AND TYP IS NULL")))
				{
					// Example: a service named ' mgw 12' is trimmed to 'mgw 12' and upper-cased to
					// 'MGW 12'. It then matches 'MGW%' and gets TYP 'MGW' if it had none before.
					bNachbearbeitungFehler = true;
				}
				//MSV
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'MSV' WHERE TRIM(UPPER(NAME)) LIKE 'MSV%' AND TYP IS NULL")))
				{
					// UPPER is applied to NAME, not to the pattern, so every pattern must be
					// written in upper case. A lower-case pattern added here would never match.
					bNachbearbeitungFehler = true;
				}
				//MIE
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'MIE' WHERE TRIM(UPPER(NAME)) LIKE 'MIE%' AND TYP IS NULL")))
				{
					// A NULL NAME makes each LIKE test unknown, so such rows are never typed by
					// any statement in this section.
					bNachbearbeitungFehler = true;
				}
				//MUX
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'MUX' WHERE TRIM(UPPER(NAME)) LIKE 'MUX%' AND TYP IS NULL")))
				{
					// A new service kind needs one more statement of the same shape. Its position
					// only matters if its prefix overlaps one that is already listed.
					bNachbearbeitungFehler = true;
				}
				//PLS
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'PLS' WHERE TRIM(UPPER(NAME)) LIKE 'PLS%' AND TYP IS NULL")))
				{
					// A failure here is only recorded. The following service statements still run
					// against the same table.
					bNachbearbeitungFehler = true;
				}
				//PPC
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'PPC' WHERE TRIM(UPPER(NAME)) LIKE 'PPC%' AND TYP IS NULL")))
				{
					// The pattern is matched from the first character of the trimmed name. A
					// prefix that occurs later in the name, for example after a number, does not
					// count.
					bNachbearbeitungFehler = true;
				}
				//Reserve
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'RES' WHERE TRIM(UPPER(NAME)) LIKE 'RES%' AND TYP IS NULL")))
				{
					// 'RES%' accepts any name that starts with these three letters, so longer
					// words that begin the same way are typed 'RES' as well.
					bNachbearbeitungFehler = true;
				}
				//SDSL
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'SDSL' WHERE TRIM(UPPER(NAME)) LIKE 'SDSL%' AND TYP IS NULL")))
				{
					// 'SDSL%' and 'VDSL%' differ in their first letter, so these two statements
					// never compete for the same row.
					bNachbearbeitungFehler = true;
				}
				//Sig 
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'SIG' WHERE TRIM(UPPER(NAME)) LIKE 'SIG%' AND TYP IS NULL")))
				{
					// Each statement goes through String.Format without arguments. The literals
					// contain no braces, so formatting leaves them unchanged; SQL added here with
					// a brace in it would make String.Format throw instead of running.
					bNachbearbeitungFehler = true;
				}
				//Sonstige
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'SON' WHERE TRIM(UPPER(NAME)) LIKE 'SON%' AND TYP IS NULL")))
				{
					// TYP IS NULL skips rows typed in an earlier run. Running the section again
					// changes only services that were added since then or are still untyped.
					bNachbearbeitungFehler = true;
				}
				//TKW
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'TKW' WHERE TRIM(UPPER(NAME)) LIKE 'TKW%' AND TYP IS NULL")))
				{
					// Each statement applies TRIM and UPPER to NAME in its filter, so the whole
					// table is compared again by every statement.
					bNachbearbeitungFehler = true;
				}
				//UHR
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'UHR' WHERE TRIM(UPPER(NAME)) LIKE 'UHR%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//VDSL
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'VDSL' WHERE TRIM(UPPER(NAME)) LIKE 'VDSL%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//VSA
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'VSA' WHERE TRIM(UPPER(NAME)) LIKE 'VSA%' AND TYP IS NULL")))
				{
					// A name that is exactly 'VSA' with nothing after it also matches, because '%'
					// matches an empty remainder too.
					bNachbearbeitungFehler = true;
				}
				//ZS
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'ZS' WHERE TRIM(UPPER(NAME)) LIKE 'ZS%' AND TYP IS NULL")))
				{
					// 'ZS%' is the shortest letter pattern in this section. It matches every name
					// that starts with these two letters, whatever follows.
					bNachbearbeitungFehler = true;
				}
				//Telefonbuch-, Auskunftsnummer (SES)
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'TEL' WHERE TRIM(UPPER(NAME)) LIKE '0%' AND TYP IS NULL")))
				{
					// From here on the statements catch names that begin with a digit. '0%' has
					// its own comment, but it writes the same TYP as the nine statements that
					// follow.
					bNachbearbeitungFehler = true;
				}
				//Telefondienst
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'TEL' WHERE TRIM(UPPER(NAME)) LIKE '1%' AND TYP IS NULL")))
				{
					// Digits 1 to 9 each get their own statement with the same result. Together
					// with '0%' they type every still-untyped service whose trimmed name starts
					// with a digit.
					bNachbearbeitungFehler = true;
				}
				//Telefondienst
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'TEL' WHERE TRIM(UPPER(NAME)) LIKE '2%' AND TYP IS NULL")))
				{
					// No letter prefix starts with a digit, so these digit statements cannot take
					// rows from the letter statements above. Their order among themselves does not
					// matter.
					bNachbearbeitungFehler = true;
				}
				//Telefondienst
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'TEL' WHERE TRIM(UPPER(NAME)) LIKE '3%' AND TYP IS NULL")))
				{
					// Example: a service named '42 abc' trims and upper-cases to '42 ABC'. It
					// fails every letter pattern, matches '4%' and gets TYP 'TEL'.
					bNachbearbeitungFehler = true;
				}
				//Telefondienst
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'TEL' WHERE TRIM(UPPER(NAME)) LIKE '4%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//Telefondienst
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'TEL' WHERE TRIM(UPPER(NAME)) LIKE '5%' AND TYP IS NULL")))
				{
					// A name that starts with a blank and then a digit still matches, since TRIM
					// strips the blank before LIKE sees the name.
					bNachbearbeitungFehler = true;
				}
				//Telefondienst
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'TEL' WHERE TRIM(UPPER(NAME)) LIKE '6%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//Telefondienst
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'TEL' WHERE TRIM(UPPER(NAME)) LIKE '7%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//Telefondienst
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'TEL' WHERE TRIM(UPPER(NAME)) LIKE '8%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//Telefondienst
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_DIENSTE SET TYP = 'TEL' WHERE TRIM(UPPER(NAME)) LIKE '9%' AND TYP IS NULL")))
				{
					// After the last digit statement, the services still without TYP are those
					// whose trimmed name is NULL or begins with a character that none of the
					// patterns above cover.
					bNachbearbeitungFehler = true;
				}

				//steckplätze und Fasern
				//Anschlussklasse bei '-' entfernen
				if (!SQLAusfuehren(String.Format("UPDATE T_CU_RANGIER_STECKPLAETZE SET ANSCHLUSSKLASSE = '' WHERE ANSCHLUSSKLASSE = '-'")))
				{
					// The update above sets ANSCHLUSSKLASSE to an empty string literal. Oracle
					// stores a zero-length string as NULL, so these slots end up with a NULL
					// class. Only the exact value '-' is affected; values such as ' -' or '- '
					// stay as they are.
					bNachbearbeitungFehler = true;
				}
				//ID_FASER_LINKS löschen bei Kupferrangierfeldern, wenn das Paar bereits einer Faser aus einem Lichtwellenleiterrangierfeld zugeordnet ist
				if (!SQLAusfuehren(String.Format(@"
UPDATE T_CU_RANGIER_STECKPLAETZE sp SET sp.ID_FASER_LINKS = NULL WHERE sp.ID_GUID IN
(
WITH V_FASERN AS
(
SELECT
COUNT(*) AS ANZAHL,
s.ID_FASER_LINKS
FROM
T_CU_RANGIER_STECKPLAETZE s
LEFT JOIN T_CU_RANGIER_FELDER f ON f.ID_GUID = s.ID_RANGIER_FELD
WHERE
f.TYP = '8'
GROUP BY
s.ID_FASER_LINKS
ORDER BY
1 DESC,
2
),
V_GESAMT AS
(
SELECT
k.NAME AS KNOTEN,
s.ID_RANGIER_FELD,
s.ID_GUID,
s.NUMMER,
s.ID_FASER_LINKS,
df.NUMMER AS NUMMER_FASER,
d.NAME,
ROW_NUMBER() OVER (PARTITION BY s.ID_RANGIER_FELD, s.ID_FASER_LINKS ORDER BY s.NUMMER) AS RN
FROM
T_CU_RANGIER_STECKPLAETZE s
LEFT JOIN T_CU_DIENSTE_FASERN df ON df.ID_GUID = s.ID_FASER_LINKS
LEFT JOIN T_CU_DIENSTE d ON d.ID_GUID = df.ID_DIENST
LEFT JOIN T_CU_RANGIER_FELDER f ON f.ID_GUID = s.ID_RANGIER_FELD
LEFT JOIN T_CU_KNOTEN k ON k.ID_GUID = f.ID_KNOTEN
WHERE
s.ID_FASER_LINKS IN
(
SELECT
  f.ID_FASER_LINKS
FROM
  V_FASERN f
WHERE
  f.ANZAHL > 1
)
ORDER BY
ID_RANGIER_FELD,
NUMMER
)

SELECT DISTINCT ID_GUID FROM V_GESAMT WHERE RN = 2
)
")))
				{
					// Reached when clearing repeated ID_FASER_LINKS values fails. V_FASERN counts
					// the slots per ID_FASER_LINKS in panels of TYP '8'; its WHERE on f.TYP makes
					// the LEFT JOIN act as an inner join. V_GESAMT takes the slots of any panel
					// whose value was counted more than once and numbers them per panel and value
					// by NUMMER; only slot number 2 is cleared. Example: a value in slots 3 and 4
					// of one such panel gives a count of 2, so slot 4 loses it; a slot 5 would be
					// number 3 and keep it.
					bNachbearbeitungFehler = true;
				}
				

			}
			else
			{
				//Knoten
				//Muffe
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET TYP = '4' WHERE (TRIM(UPPER(NAME)) LIKE 'MUFFE %' OR TRIM(UPPER(NAME)) LIKE 'TM %') AND TYP IS NULL")))
				{
					// The T_LWL_ node statements test the same prefixes as the other branch but
					// write different TYP values. The codes belong to each table family and must
					// not be copied from one branch to the other.
					bNachbearbeitungFehler = true;
				}
				//Verteiler
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET TYP = '3' WHERE TRIM(UPPER(NAME)) LIKE 'VT %' AND TYP IS NULL")))
				{
					// Here too TYP IS NULL lets the first matching statement decide. The TYP '5'
					// statement further down has no such filter and overwrites values set here for
					// the nodes it lists.
					bNachbearbeitungFehler = true;
				}
				//Hauptverteiler
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET TYP = '8' WHERE TRIM(UPPER(NAME)) LIKE 'HVT %' AND TYP IS NULL")))
				{
					// The blank before '%' requires at least a blank after the prefix. A name that
					// is only 'HVT', or 'HVT1', is not typed.
					bNachbearbeitungFehler = true;
				}
				//Kabelverzweiger
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET TYP = '9' WHERE TRIM(UPPER(NAME)) LIKE 'KVZ %' AND TYP IS NULL")))
				{
					// Node names are matched only at their start after TRIM. A name that has the
					// prefix further in stays untyped by these statements.
					bNachbearbeitungFehler = true;
				}
				//Schacht
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET TYP = '10' WHERE (TRIM(UPPER(NAME)) LIKE 'RÜB %' OR TRIM(UPPER(NAME)) LIKE 'HB %' OR TRIM(UPPER(NAME)) LIKE 'DU %' OR TRIM(UPPER(NAME)) LIKE 'PW %' OR TRIM(UPPER(NAME)) LIKE 'GR %') AND TYP IS NULL")))
				{
					// The parentheses keep TYP IS NULL bound to all five alternatives. Without
					// them, AND would bind only to the last alternative, and the others would
					// overwrite nodes that are already typed.
					bNachbearbeitungFehler = true;
				}
				//Verzweigungsstation
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET TYP = '6' WHERE (TRIM(UPPER(NAME)) LIKE 'STAT. %' OR TRIM(UPPER(NAME)) LIKE 'STAT %') AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//Vermittlungsstelle
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET TYP = '11' WHERE TRIM(UPPER(NAME)) LIKE 'VS %' AND TYP IS NULL")))
				{
					// Nodes that are still untyped after this statement are changed by the TYP '5'
					// update below only if both their number and their name are in its lists.
					bNachbearbeitungFehler = true;
				}

				//Kabel
				//K-A-CU-Kabel
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KABEL SET ART = 'K-A-CU' WHERE UPPER(NAME) LIKE '%K-A-CU%' AND ART IS NULL")))
				{
					// Cable kinds are assigned with the same marker strings as in the other
					// branch, here in the T_LWL_KABEL table.
					bNachbearbeitungFehler = true;
				}
				//K-I-CU-Kabel
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KABEL SET ART = 'K-I-CU' WHERE UPPER(NAME) LIKE '%K-I-CU%' AND ART IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//K-A-FI-Kabel
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KABEL SET ART = 'K-A-FI' WHERE UPPER(NAME) LIKE '%K-A-FI%' AND ART IS NULL")))
				{
					// A marker anywhere in the name is enough. The statements ignore position, so
					// a marker inside a longer code counts too.
					bNachbearbeitungFehler = true;
				}
				//K-I-FI-Kabel
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KABEL SET ART = 'K-I-FI' WHERE UPPER(NAME) LIKE '%K-I-FI%' AND ART IS NULL")))
				{
					// The marker statements must stay ahead of the 'HK' statement below. Once that
					// has run, no cable in this table has ART NULL and the markers could no longer
					// apply.
					bNachbearbeitungFehler = true;
				}
				//HK-Kabel
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KABEL SET ART = 'HK' WHERE ART IS NULL")))
				{
					// This is the default for the table: every cable still without ART gets 'HK',
					// whatever its name.
					bNachbearbeitungFehler = true;
				}

				//Dienste
				//Abbau
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'ABBAU' WHERE TRIM(UPPER(NAME)) LIKE 'ABBAU%' AND TYP IS NULL")))
				{
					// The service section repeats the other branch statement for statement,
					// writing to T_LWL_DIENSTE. A change to one prefix list usually has to be made
					// in both places to keep the two tables consistent.
					bNachbearbeitungFehler = true;
				}
				//FWG
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'FWG' WHERE TRIM(UPPER(NAME)) LIKE 'FWG%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//FSV
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'FSV' WHERE TRIM(UPPER(NAME)) LIKE 'FSV%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//ISDN
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'IONS' WHERE TRIM(UPPER(NAME)) LIKE 'IONS%' AND TYP IS NULL")))
				{
					// The value written is the pattern's own text, so TYP and the prefix always
					// agree for rows typed by this statement.
					bNachbearbeitungFehler = true;
				}
				//MKW
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'MKW' WHERE TRIM(UPPER(NAME)) LIKE 'MKW%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//MST
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'MST' WHERE TRIM(UPPER(NAME)) LIKE 'MST%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//MGW
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'MGW' WHERE TRIM(UPPER(NAME)) LIKE 'MGW%' AND TYP IS NULL")))
				{
					// Only NAME is trimmed and upper-cased; the pattern side is compared exactly
					// as written.
					bNachbearbeitungFehler = true;
				}
				//MSV
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'MSV' WHERE TRIM(UPPER(NAME)) LIKE 'MSV%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//MIE
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'MIE' WHERE TRIM(UPPER(NAME)) LIKE 'MIE%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//MUX
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'MUX' WHERE TRIM(UPPER(NAME)) LIKE 'MUX%' AND TYP IS NULL")))
				{
					// Rows whose TYP is already filled, whether by the migration itself or by an
					// earlier run, are left as they are.
					bNachbearbeitungFehler = true;
				}
				//PLS
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'PLS' WHERE TRIM(UPPER(NAME)) LIKE 'PLS%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//PPC
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'PPC' WHERE TRIM(UPPER(NAME)) LIKE 'PPC%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//Reserve
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'RES' WHERE TRIM(UPPER(NAME)) LIKE 'RES%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//SDSL
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'SDSL' WHERE TRIM(UPPER(NAME)) LIKE 'SDSL%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//Sig
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'SIG' WHERE TRIM(UPPER(NAME)) LIKE 'SIG%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//Sonstige
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'SON' WHERE TRIM(UPPER(NAME)) LIKE 'SON%' AND TYP IS NULL")))
				{
					// The method only looks at the bool returned by SQLAusfuehren. It does not
					// check how many rows a statement changed.
					bNachbearbeitungFehler = true;
				}
				//TKW
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'TKW' WHERE TRIM(UPPER(NAME)) LIKE 'TKW%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//UHR
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'UHR' WHERE TRIM(UPPER(NAME)) LIKE 'UHR%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//VDSL
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'VDSL' WHERE TRIM(UPPER(NAME)) LIKE 'VDSL%' AND TYP IS NULL")))
				{
					// The services that start with a digit follow below. They cannot collide with
					// these letter prefixes, since none of those starts with a digit.
					bNachbearbeitungFehler = true;
				}
				//VSA
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'VSA' WHERE TRIM(UPPER(NAME)) LIKE 'VSA%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//ZS
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'ZS' WHERE TRIM(UPPER(NAME)) LIKE 'ZS%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//Telefonbuch-, Auskunftsnummer (SES)
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'TEL' WHERE TRIM(UPPER(NAME)) LIKE '0%' AND TYP IS NULL")))
				{
					// The ten statements from '0%' to '9%' together give 'TEL' to every remaining
					// service whose trimmed name starts with a digit.
					bNachbearbeitungFehler = true;
				}
				//Telefondienst
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'TEL' WHERE TRIM(UPPER(NAME)) LIKE '1%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//Telefondienst
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'TEL' WHERE TRIM(UPPER(NAME)) LIKE '2%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//Telefondienst
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'TEL' WHERE TRIM(UPPER(NAME)) LIKE '3%' AND TYP IS NULL")))
				{
					// Example: ' 3 Leitung' is trimmed to '3 Leitung' and upper-cased to '3
					// LEITUNG'. It matches only '3%' and gets 'TEL'.
					bNachbearbeitungFehler = true;
				}
				//Telefondienst
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'TEL' WHERE TRIM(UPPER(NAME)) LIKE '4%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//Telefondienst
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'TEL' WHERE TRIM(UPPER(NAME)) LIKE '5%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//Telefondienst
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'TEL' WHERE TRIM(UPPER(NAME)) LIKE '6%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//Telefondienst
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'TEL' WHERE TRIM(UPPER(NAME)) LIKE '7%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//Telefondienst
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'TEL' WHERE TRIM(UPPER(NAME)) LIKE '8%' AND TYP IS NULL")))
				{
					bNachbearbeitungFehler = true;
				}
				//Telefondienst
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_DIENSTE SET TYP = 'TEL' WHERE TRIM(UPPER(NAME)) LIKE '9%' AND TYP IS NULL")))
				{
					// After this statement, the services in this table still without TYP are those
					// whose trimmed name is NULL or begins with another character.
					bNachbearbeitungFehler = true;
				}

				//steckplätze und Fasern
				//Anschlussklasse bei '-' entfernen
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_RANGIER_STECKPLAETZE SET ANSCHLUSSKLASSE = '' WHERE ANSCHLUSSKLASSE = '-'")))
				{
					// This is the same clean-up as in the other branch: the exact value '-'
					// becomes an empty string, which Oracle keeps as NULL. In this branch no step
					// for repeated ID_FASER_LINKS values follows.
					bNachbearbeitungFehler = true;
				}

				
				// Sets TYP '5' without a TYP IS NULL filter, so it overwrites any value a prefix
				// statement above wrote for these nodes. A node qualifies only when TYP_ALT has
				// exactly the text shown, its NUMMER is in the first list and its NAME is in the
				// second list. The two lists are tested independently, so a number and a name need
				// not sit at the same position. This step must run before the three address
				// updates below, which only look at TYP '5' nodes.
				if (!SQLAusfuehren(String.Format(@"
UPDATE
  T_LWL_KNOTEN
SET
  TYP = '5'
WHERE
  TYP_ALT = 'LWL-Endverschluss'
  AND
  NUMMER IN
    (
1210652,
1210678,
1210684,
1210690,
1210695,
1210701,
1210707,
1210713,
1210719,
1210725,
1210731,
1210738,
1210744,
1210750,
1210756,
1210762,
1210769,
1210791,
1210797,
1210803,
1210810,
1210816,
1210822,
1210828,
1210834,
1210841,
1210847,
1210853,
1210859,
1210865,
1210871,
1210877,
1210883,
1210889,
1210895,
1210902,
1210913,
1211203,
1211208,
1211214,
1211220,
1211226,
1211232,
1211302,
1211308,
1211314,
1211320,
1211326,
1211332,
1211338,
1211344,
1211350,
1211356,
1211362,
1211369,
1211375,
1211386,
1211392,
1211399,
1211410,
1211416,
1211432,
1211448,
1211454,
1211461,
1211467,
1211473,
1211479,
1211485,
1211491,
1211629,
1211635,
1211641,
1211647,
1211654,
1211660,
1211668,
1211674,
1211680,
1211686,
1211692,
1211698,
1211704,
1211710,
1211716,
1211722,
1211728,
1211734,
1211740,
1211747,
1211753,
1211759,
1211766,
1211772,
1211778,
1211784,
1211790,
1211796,
1211802,
1211825,
1211832,
1211838,
1211844,
1211850,
1211856,
1211876,
1212048,
1215884,
1215902,
1215915,
1215923,
1215941,
1215954,
1215967,
1215980,
1215988,
1216006,
1216027,
1216322,
1218531,
1218567,
1218583,
1218591,
1218599,
1222530,
1222672,
1222685,
1222699,
1222712,
1223040,
1224673,
1224686,
1224700,
1224713,
1224741,
1224759,
1225011,
1225024,
1225042,
1225714,
1225939,
1225952,
1225965,
1225978,
1225992,
1226005,
1227159,
1228520,
1228535,
1228553,
1228592,
1229010,
1229065,
1229081,
1229108,
1229135,
1229448,
1230715,
1230733,
1230746,
1230759,
1230772,
1230785,
1230828,
1230843,
1230856,
1230869,
1230902,
1230920,
1230938,
1230951,
1230996,
1231014,
1231032,
1231877,
1231885,
1231898,
1231911,
1231924,
1231937,
1231950,
1231963,
1231981,
1232148,
1249821,
1249844,
1249862,
1249880,
1249894,
1249912,
1251806,
1252397,
1252410,
1252428,
1252441,
1252449,
1252482,
1252500,
1252513,
1252536,
1252608,
1252626,
1255361,
1255379,
1255397,
1256807,
1256836,
1256864,
1257091,
1257122,
1257135,
1257153,
1257185,
1257193,
1257206,
1257219,
1261034,
1261052,
1261068,
1264494,
1264512,
1264535,
1264548,
1264571,
1264584,
1264944,
1268762,
1268775,
1268788,
1268801,
1269274,
1269292,
1269305,
1269318,
1269331,
1269366,
1269873,
1269896,
1270476,
1270489,
1270502,
1270515,
1270528,
1270572,
1270585,
1271053,
1273943,
1273956,
1273969,
1274010,
1274052,
1274086,
1274094,
1275714,
1275727,
1275740,
1275753,
1275771,
1275784,
1275799,
1275813,
1275832,
1275958,
1276028,
1276046,
1276070,
1276187,
1276200,
1276353,
1279753,
1282122,
1282135,
1282148,
1282205,
1282218,
1282236,
1282249,
1282588,
1282605,
1282679,
1282978,
1282996,
1283024,
1283032,
1283045,
1283079,
1283087,
1283111,
1283130,
1285746,
1285764,
1285782,
1285801,
1285819,
1285832,
1285850,
1285877,
1285982,
1286221,
1286247,
1287476,
1288858,
1288866,
1288898,
1288921,
1288947,
1288980,
1289020,
1289456,
1289490,
1289648,
1289718,
1289793,
1289917,
1291298,
1291311,
1291330,
1291348,
1291361,
1291374,
1291387,
1291400,
1291443,
1291462,
1291508,
1291526,
1291539,
1291557,
1291581,
1291599,
1291612,
1291630,
1291653,
1291682,
1295118,
1295126,
1295139,
1295152,
1295165,
1295183,
1295191,
1295217,
1295225,
1295251,
1295259,
1295280,
1295293,
1295335,
1295349,
1295370,
1295391,
1296695,
1296734,
1296755,
1296793,
1296819,
1296858,
1296885,
1352824,
1352852,
1352872,
1353040,
1353062,
1353089,
1353139,
1353173,
1353237,
1353245,
1353273,
1353293,
1353304,
1353317,
1353330,
1353371,
1353394,
1353407,
1353432,
1353445,
1353494,
1353514,
1355663,
1355687,
1355707,
1355750,
1357833,
1357846,
1357859,
1357882,
1358523,
1358549,
1358572,
1358585,
1358605,
1362345,
1362368,
1365683,
1365696,
1365709,
1365722,
1365735,
1366886,
1366903,
1366920,
1367648,
1372417,
1373490,
1373510,
1373520,
1373661,
1373717,
1373732,
1373747,
1373760,
1373777,
1374085,
1374156,
1374197,
1374212,
1374244,
1374269,
1374300,
1374320,
1374335,
1374350,
1374365,
1374380,
1374395,
1374441,
1374458,
1374463,
1374562,
1374578,
1374596,
1374645,
1374663,
1374681,
1374699,
1374717,
1374735,
1374753,
1374771,
1374790,
1374808,
1374828,
1375025,
1375043,
1375061,
1375079,
1375097,
1375115,
1375336,
1375866,
1400896,
1403839,
1403857,
1403875,
1403903,
1403921,
1403939,
1403957,
1403975,
1403993,
1404011,
1417870,
1417888,
1417906,
1417924,
1417942,
1417960,
1417979,
1420557,
1422956,
1422974,
1422987,
1423005,
1423023,
1423041,
1423059,
1423077,
1423095,
1423113,
1423133,
1423153,
1423171,
1423897,
1423915,
1423933,
1423952,
1423971,
1423989,
1424015,
1424033,
1424048,
1424067,
1424090,
1424104,
1424124,
1424369,
1424390,
1424408,
1424789,
1424807,
1424825,
1424838,
1424861,
1426274,
1426580,
1426599,
1426617,
1426637,
1426655,
1426801,
1426819,
1426838,
1426857,
1435307,
1435325,
1435362,
1435375,
1435393,
1435411,
1435429,
1435447,
1435465,
1435484,
1435507,
1435520,
1435538,
1435556,
1435574,
1435597,
1435610,
1435628,
1435646,
1435664,
1435683,
1435740,
1435758,
1435788,
1435806,
1435824,
1435990,
1436008,
1436027,
1436045,
1436063,
1436082,
1436100,
1439030,
1439073,
1439091,
1439122,
1442271,
1442302,
1442351,
1442378,
1442399,
1446679,
1447457,
1448772,
1448790,
1448808,
1448826,
1448852,
1448871,
1448889,
1448908,
1448927,
1449491,
1449509,
1449527,
1449545,
1449563,
1449581,
1450992,
1451011,
1451029,
1451060,
1451094,
1451108,
1451131,
1451149,
1451167,
1451199,
1451221,
1451239,
1451705,
1453095,
1453113,
1453136,
1453149,
1453167,
1453185,
1453208,
1453226,
1453239,
1453257,
1453280,
1453294,
1454385,
1454403,
1454421,
1455215,
1455233,
1455251,
1455269,
1455292,
1455305,
1455323,
1455341,
1455359,
1455377,
1455395,
1455413,
1455431,
1455450,
1455468,
1455486,
1455504,
1455523,
1455547,
1455560,
1455578,
1459910,
1459954,
1459992,
1460011,
1460030,
1460048,
1460061,
1460079,
1460097,
1460120,
1460138,
1460151,
1460174,
1460209,
1460227,
1460245,
1460263,
1460281,
1460299,
1460312,
1460330,
1460353,
1460528
    )
    AND NAME IN
    (
'Im Reisig 17 a',
'Schönbornstraße 7',
'Waldbronnweg 1',
'Dillsteiner Straße 12',
'Jahnstraße 26',
'K-F-Straße 10',
'K-F-Straße 20',
'K-F-Straße 60',
'K-F-Straße 82',
'K-F-Straße 83',
'K-F-Straße 99',
'K-F-Straße 103',
'K-F-Straße 107',
'K-F-Straße 119',
'K-F-Straße 123',
'K-F-Straße 126',
'K-F-Straße 132',
'K-F-Straße 144',
'K-F-Straße 146',
'K-F-Straße 148',
'Turnstraße 2-4',
'Turnstraße 7',
'Turnstraße 9',
'Weiherstraße 15',
'Weiherstraße 17 und 19',
'Weiherstraße 26',
'Weiherstraße 30',
'Weiherstraße 32',
'Weiherstraße 31',
'Östliche K-F-Straße 72 a',
'Östliche K-F-Straße 86',
'Östliche K-F-Straße 92-94',
'Östliche K-F-Straße 96',
'Östliche K-F-Straße 98',
'Östliche K-F-Straße 110',
'Ostendstraße 4',
'Kantstraße 29',
'Bühlstraße 20',
'Grabenstraße 11',
'Grabenstraße 13',
'Grabenstraße 8',
'Grabenstraße 6',
'Grabenstraße 10',
'Grabenstraße 2',
'Grabenstraße 9',
'Steineggerstraße 15',
'Heimerwegwiesen 17',
'Steineggerstraße 29',
'Heimerwegwiesen 15',
'Heimerwegwiesen 3',
'Heimerwegwiesen 47',
'Heimerwegwiesen 13',
'Heimerwegwiesen 2',
'Steineggerstraße 19',
'Heimerwegwiesen 42',
'Steineggerstraße 27',
'Steineggerstraße 7',
'Steineggerstraße 3',
'Gemmingstraße 1',
'Würmtalstraße 30',
'Würmtalstraße 7',
'Schauinslandstraße 5',
'Heimerwegwiesen 10',
'Heimerwegwiesen 16',
'Heimerwegwiesen 21',
'Heimerwegwiesen 22',
'Heimerwegwiesen 26',
'Heimerwegwiesen 35',
'Heimerwegwiesen 36',
'Heimerwegwiesen 14',
'Industriestraße 111',
'Rasslerweg 8',
'In der Binne 4',
'In der Binne 19',
'Am Hasensprung 19',
'Rasslerweg 21',
'Rasslerweg 4',
'Am Hasensprung 24',
'Ulrichstraße 59',
'In der Binne 21',
'Rasslerweg 6',
'Am Hasensprung 5',
'Rasslerweg 13',
'In der Binne 25',
'In der Binne 18',
'Keibelstraße 11',
'Am Hasensprung 12',
'In der Binne 5',
'Keibelstraße 23',
'In der Binne 10',
'Keibelstraße 8',
'Ulrichstraße 58',
'Rasslerweg 19',
'Am Hasensprung 3',
'In der Binne 22',
'Am Hasensprung 13',
'Rasslerweg 15',
'In der Binne 3',
'In der Binne 13',
'Keibelstraße 9',
'Rasslerweg 16',
'In der Binne 17',
'Keibelstraße 19',
'Keibelstraße 17',
'Keibelstraße 10',
'Am Hasensprung 14',
'Raststatter Str. 15 Fa.Admedes',
'Heimerwegwiesen 11',
'Heimerwegwiesen 7',
'Grabenstraße 3',
'Heimerwegwiesen 44',
'Grabenstraße 41',
'Grabenstraße 43',
'Am Hasensprung 6',
'Am Hasensprung 8',
'Rasslerweg 27',
'Am Hasensprung 11',
'Brunnenstraße 34',
'Steineggerstraße 23',
'In der Binne 12',
'Heimerwegwiesen 4',
'Heimerwegwiesen 45',
'Heimerwegwiesen 50',
'Heimerwegwiesen 6',
'Bergstraße 19',
'Ofenäckerweg 31',
'Ofenäckerweg 42',
'Raiffeisenstraße 30',
'Raiffeisenstraße 33',
'Würmtalstraße 17',
'Schlattweg 1',
'Schlattweg 6',
'Heckenweg 6',
'Heckenweg 10',
'Heimerwegwiesen 24',
'Ulrichstraße 45',
'Heimerwegwiesen 9',
'Heimerwegwiesen 41',
'Steineggerstraße 25',
'Keibelstraße 2',
'Ofenäckerweg 18a',
'Ofenäckerweg 23',
'Ofenäckerweg 27b',
'Ofenäckerweg 28',
'Sudetenstraße 5',
'Sudetenstraße 11',
'Ulrichstraße 64',
'Franz-Josef-Gall-Straße 18',
'Schlattweg 3',
'Grabenstraße 18',
'Heckenweg 3',
'Schoferweg 85',
'Kopernikusallee 34+34a',
'Max-Brod-Weg 12',
'Keibelstraße 33',
'Mädachäckerweg 24',
'Heckenweg 2',
'Heimerwegwiesen 23',
'Heimerwegwiesen 25',
'Heimerwegwiesen 27',
'Heimerwegwiesen 30',
'Heimerwegwiesen 31',
'Heimerwegwiesen 33',
'Bergstraße 9',
'Ofenäckerweg 20',
'Ofenäckerweg 22',
'Ofenäckerweg 30',
'Mädachäckerweg 22',
'Am Hasensprung 15',
'Heimerwegwiesen 29',
'Rasslerweg 10',
'Rasslerweg 12',
'Rasslerweg 12a',
'Rasslerweg 14',
'Tiefenbronnerstr.4',
'Tiefenbronnerstr.12',
'Tiefenbronnerstr.16',
'Tiefenbronnerstr.17',
'Tiefenbronnerstr.20',
'Tiefenbronnerstr.22',
'Tiefenbronnerstr.28',
'Tiefenbronnerstr.30',
'Heimerwegwiesen 20',
'Brunnenstraße 26',
'In der Binne 26',
'Am Hasensprung 18',
'Heimerwegwiesen 34',
'Brunnenstraße 14',
'Rasslerweg 14a',
'Ulrichstraße 55',
'In der Binne 16',
'Marie-Curie-Weg 20',
'Keibelstraße 29',
'Keibelstraße 29a',
'In der Binne 15',
'Rasslerweg 17',
'Heimerwegwiesen 1',
'Heimerwegwiesen 43',
'Heimerwegwiesen 40',
'Würmtalstraße 13',
'Belchenstraße 6',
'Monbachstraße 4',
'Steineggerstraße 31',
'Tiefenbronnerstr.15',
'In der Binne 20',
'Brendstraße 77',
'Max-Brod-Weg 23',
'Schellbronnerstr. 38',
'Erzkopfstraße 29',
'Monbachstraße 6',
'Tiefenbronnerstr.19',
'Heimerwegwiesen 56',
'Wiesenstraße 2',
'Wiesenstraße 4',
'Wiesenstraße 5',
'Wiesenstraße 7',
'Flurstraße 20',
'Flurstraße 22',
'Wiesenstraße 18',
'Werner-Heisenberg-Weg 22',
'Würmtalstraße 16',
'Brunnenstraße 5',
'Brunnenstraße 7',
'Bühlstraße 3',
'Bühlstraße 15',
'Hesselbachstraße 15',
'Wiesenstraße 12/1',
'Wiesenstraße 13',
'Wiesenstraße 15/1',
'Wiesenstraße 16',
'Brendstraße 31',
'Grabenstraße 23',
'Grabenstraße 25',
'Grabenstraße 26',
'Grabenstraße 28',
'Steineggerstraße 21',
'Marie-Curie-Weg 3',
'Hohenwarterstraße 21',
'Steineggerstraße 21/1',
'Wiesenstraße 6',
'Wiesenstraße 8',
'Wiesenstraße 10',
'Wiesenstraße 12',
'Auweg 3',
'Auweg 6',
'Schlattweg 4',
'Ofenäckerweg 24',
'Ofenäckerweg 26',
'Ofenäckerweg 38',
'Aschengasse 20',
'Siemensstraße 17',
'Auweg 1',
'Wiesenstraße 9',
'Lindenstraße 5',
'Lindenstraße 7',
'Lindenstraße 14',
'Lindenstraße 16',
'Rosenstraße 13',
'Rosenstraße 15',
'Gartenstraße 12',
'Blumenstraße 5',
'Schoferweg 94',
'Lindenstraße 3',
'Raiffeisenstraße 16',
'Ulrichstraße 56',
'Henhöferstraße 2',
'Werner-Heisenberg-Weg 3',
'Marie-Curie-Weg 17',
'Werner-Heisenberg-Weg 2',
'Heimerwegwiesen 38',
'Heimerwegwiesen 8',
'Heimerwegwiesen 37',
'Heimerwegwiesen 39',
'Blumenstraße 13',
'Lindenstraße 18',
'Raiffeisenstraße 24',
'Raiffeisenstraße 31',
'Wimsheimer Straße 5/2',
'Gansäckerstraße 1',
'Eichendorffstraße 2',
'Ofenäckerweg 46',
'Werner-Heisenberg-Weg 14',
'Schwarzwaldstraße 3',
'Schwarzwaldstraße 8',
'Schwarzwaldstraße 16',
'Mörikestraße 4',
'Mörikestraße 5',
'Goethestraße 7',
'Steineggerstraße 33',
'Heckenweg 1',
'Blumenstraße 4',
'Belchenstraße 10',
'Lucas-Moser-Straße 3',
'Kastanienaalle 22',
'Marie-Curie-Weg 4',
'Max-Brod-Weg 4',
'Karl-Jasper-Weg 18',
'Schwarzwaldstraße 26',
'Hauptstraße 2',
'Hauptstraße 3',
'Schwarzwaldstraße 17',
'Karl-Jasper-Weg 3',
'Max-Brod-Weg 5',
'Schwarzwaldstraße 2/2',
'Blumenstraße 14',
'Industriestraße 1',
'Industriestraße 3',
'Schellbronnerstraße 5',
'Eulenweg 7',
'Johannesstraße 5',
'Franz-Josef-Gall-Straße 41/1',
'Schwarzwaldstraße 27',
'Schwarzwaldstraße 11',
'Schwillbachstraße 4/1',
'Flurstraße 8',
'Flurstraße 10',
'Im Löhle 5',
'Im Löhle 8',
'Im Löhle 10',
'Im Löhle 11',
'Im Löhle 12',
'Im Löhle 14',
'Grabenstraße 22',
'Daimlerstraße 5',
'Franz-Josef-Gall-Straße 23',
'Brunnenstraße 8',
'Ulrichstraße 66',
'Ulrichstraße 53',
'Am Hasensprung 16',
'Am Hasensprung 16 a',
'Keibelstraße 25',
'Hohholzweg 26',
'Robert-Bosch-Straße 2',
'Robert-Bosch-Straße 5',
'Rosenstraße 1',
'Rosenstraße 2',
'Rosenstraße 6',
'Rosenstraße 7',
'Rosenstraße 9',
'Rosenstraße 14',
'Rosenstraße 19',
'Rosenstraße 23',
'Rosenstraße 24',
'Rosenstraße 25',
'Rosenstraße 28',
'Rosenstraße 28/1',
'Rosenstraße 41',
'Gartenstraße 18',
'Vogelsangweg 1',
'Im Löhle 1',
'Flurstraße 4',
'Rosenstraße 22',
'Flurstraße 14',
'Flurstraße 16',
'Vogelsangweg 5',
'Vogelsangweg 8',
'Im Löhle 2',
'Flurstraße 18',
'Schoferweg 84',
'Schoferweg 82',
'Schoferweg 86',
'Karl-Jasper-Weg 14',
'Lise-Meitner-Weg 6',
'Max-Planck-Straße 29',
'Christinstraße 7',
'Am Hasensprung 22',
'Hohholzweg 12',
'Ofenäckerweg 44',
'Franz-Josef-Gall-Straße 2',
'Turnfeldstraße 4',
'Liebeneckstraße 7',
'Maria-Magdalena-Straße 11',
'Hagenschießstraße 6',
'Rosenstraße 32',
'Flurstraße 1',
'Flurstraße 6',
'Schillerstraße 4',
'Uhlandstraße 10',
'Schellbronnerstraße 6',
'Siemensstraße 15',
'Turnfeldstraße 8',
'Ofenäckerweg 25',
'Huchenfelder Hauptstraße 218a',
'Oberer Hardweg 12',
'Heckenweg 14',
'Marie-Curie-Weg 12',
'Marie-Curie-Weg 13',
'Ofenäckerweg 32',
'Georg-Büchner-Weg 9',
'Am Wiesenrain 6',
'Aschengasse 9/3',
'Vogelsangweg 10',
'Max-Brod-Weg 25',
'Ulrichstraße 47',
'Heckenweg 4',
'Max-Kassube-Straße 2',
'Max-Kassube-Straße 16',
'Max-Kassube-Straße 19',
'Max-Kassube-Straße 35',
'Max-Kassube-Straße 36',
'Richard Wagnerstraße 4',
'Schillerstraße 3',
'Schwarzwaldstraße 15',
'Mörickestraße 6/1',
'Schloßgartenstraße12',
'Schoferweg 76',
'Max-Brod-Weg 8',
'Marie-Curie-Weg 7',
'Max-Kassube-Straße 10',
'Max-Kassube-Straße 38',
'Karl-Jasper-Weg 5',
'Zum Obsthof 13',
'Schellbronnerstr. 10',
'Kastanienaalle 4a',
'Raiffeisenstraße 26',
'Hohholzweg 27B',
'Franz-Josef-Gall-Straße 37',
'Siemensstraße 14',
'Bühlstraße 19',
'Heimerwegwiesen 48',
'Aschengasse 24',
'Hintere Dorfstraße 13',
'Mörikestraße 7',
'Mörikestraße 7/1',
'Mörikestraße 9',
'Mörikestraße 9/1',
'Mörikestraße 12',
'Wolfgangstraße 4',
'Neuhausener Straße 1',
'Neuhausener Straße 1/1',
'Zum Obsthof 15',
'Schubertstraße 1',
'Gansäckerstraße 1/1',
'Schubertstraße 6',
'Schoferweg 66',
'Schoferweg 65',
'Ofenäckerweg 19a',
'Ofenäckerweg 19',
'Aschengasse 11',
'Hintere Dorfstraße 19/1',
'Max-Kassube-Straße 27',
'Max-Kassube-Straße 25',
'Max-Kassube-Straße 37',
'Max-Kassube-Straße 26',
'Turnstraße 50 Kindergarten',
'Turnstraße 50 Hallenbad',
'Turnstraße 50 Schule',
'Turnstraße 35 FFW/Bauhof',
'Schubertstraße 7',
'Schaubertstraße 8/1',
'Max-Brod-Weg 10',
'Marie-Curie-Weg 5',
'Keibelstraße 31',
'Talstraße 34',
'Max-Kassube-Straße 5',
'Bergstraße 14',
'Bergstraße 8/1',
'Bergstraße 4',
'Max-Kassube-Straße 17',
'Max-Kassube-Straße 33',
'Marie-Curie-Weg 1',
'Heckenweg 5',
'Vogelsangweg 4',
'Schoferweg 7',
'Werner-Heisenberg-Weg 9',
'Talstraße 47',
'Talstraße 28',
'Talstraße 30',
'Schellbronnerstraße 2',
'Bergstraße 16',
'Westliche Karl- Friedrich-Straße 29-31',
'Talstraße 35',
'Talstraße 53',
'Talstraße 37',
'Talstraße 39',
'Talstraße 14',
'Talstraße 20',
'Talstraße 22',
'Talstraße 41',
'Talstraße 43',
'Talstraße 24',
'Talstraße 26',
'Talstraße 18',
'Talstraße 17',
'Stadelbachstraße 33',
'Stadelbachstraße 35',
'Stadelbachstraße 28',
'Kirschenäckerweg 3',
'Stadelbachstraße 41',
'Kirschenäckerweg 6',
'Max-Brod-Weg 15',
'Marie-Curie-Weg 6',
'Brunnenstraße 9/1',
'Feldbergstraße 20',
'Turnfeldstraße 10',
'Badstraße 5',
'Allmendäckerstraße 1/1',
'Silcherstraße 5',
'Schubertstraße 2',
'Max-Brod-Weg 27',
'Talstraße 69',
'Talstraße 71',
'Talstraße 73',
'Heimerwegwiesen 19',
'Hohholzweg 10',
'Talstraße 36',
'Haydnstraße 12',
'Schloßstraße 3',
'Steineggerstraße 12',
'Schönblickstraße 1',
'Werner-Heisenberg-Weg 6',
'Talstraße 79',
'Stadelbachstraße 24',
'Rasslerweg 9',
'Im Zimmerplatz 15',
'Franz-Josef-Gall-Straße 12',
'Schauinslandstraße 28',
'Schauinslandstraße 24',
'Schauinslandstraße 36',
'Schauinslandstraße 26',
'Schauinslandstraße 39',
'Schauinslandstraße 25',
'Schauinslandstraße 17',
'Schauinslandstraße 27',
'Schauinslandstraße 34',
'Schauinslandstraße 29',
'Schauinslandstraße 31',
'Schauinslandstraße 20',
'Schauinslandstraße 23',
'Schauinslandstraße 18',
'Schauinslandstraße 22',
'Talstraße 61',
'Talstraße 77',
'Talstraße 67',
'Talstraße 31',
'Hanauer Straße 4',
'Raiffeisenstraße 4',
'Brendstraße 26',
'Hercyniastraße 56',
'Max-Brod-Weg 11',
'Postwiesenstraße 65',
'Max-Kassube-Straße 6',
'Max-Kassube-Straße 9',
'Marie-Curie-Weg 18',
'Max-Brod-Weg 9',
'Johannesstraße 7',
'Furtstraße 5',
'Schillerstraße 10',
'Andreas-Odenwald-Weg 6',
'Hagenschießstraße 5',
'Schellbronnerstr. 33c',
'Raiffeisenstraße 8',
'Brunnenstraße 3',
'Im Altgefäll 4',
'Heidenheimerstraße 3',
'Rosenstraße 5',
'Mellenorer Straße 68/1',
'Lucas-Moser-Straße 9-11',
'Heimerwegwiesen 28',
'Wimsheimer Straße 14',
'Franz-Josef-Gall-Straße 45',
'Hauptstraße 4',
'Schauinslandstraße 13',
'Schauinslandstraße 11',
'Mainstraße 8',
'Bergstraße 17',
'Raiffeisenstraße 18',
'Oberer Hardweg 10',
'Schauinslandstraße 6',
'Schauinslandstraße 33',
'Schauinslandstraße 14',
'Schauinslandstraße 7',
'Schauinslandstraße 32',
'Schauinslandstraße 12',
'Schaubertstraße 8',
'Tannenweg 4',
'Schauinslandstraße 19',
'Christinstraße 22',
'Keibelstraße 6',
'Jägerwiesenweg 5',
'Aschengasse 10',
'Hauptstraße 67',
'Hauptstraße 66',
'Schauinslandstraße 3',
'Schauinslandstraße 10',
'Mühlhausener Straße 1/1',
'Mühlstraße 14',
'Talstraße 5',
'Mühlstraße 16',
'Lindenstraße 9',
'Talstraße 3',
'Talstraße 12',
'Talstraße 15',
'Franz-Josef-Gall-Straße 43',
'Badstraße 10',
'Talstraße 4',
'Talstraße 6',
'Karl-Jasper-Weg 12',
'Oberer Hardweg 1',
'Talstraße 11',
'Talstraße 13/1',
'Lucas-Moser-Straße 19',
'Mühlstraße 11/1',
'Mellenorer Straße 75',
'Mellenorer Straße 75/3',
'Mellenorer Straße 75/2',
'Hauptstraße 87',
'Stadelbachstraße 23/1',
'Stadelbachstraße 2',
'Stadelbachstraße 13',
'Stadelbachstraße 1',
'Stadelbachstraße 27',
'Stadelbachstraße 5/1',
'Stadelbachstraße 5/2',
'Stadelbachstraße 10',
'Panoramastraße 12',
'Panoramastraße 12/1',
'Zum Obsthof 22',
'Schillerstraße 30',
'Mühlstraße 4/1',
'Im Brühl 11',
'Talstraße 65',
'Mühlstraße 15',
'Hauptstraße 63',
'Hauptstraße 77',
'Brunnenstraße 6',
'St.- Sebastian Straße 4',
'Kastanienweg 8',
'Kastanienweg 10',
'Panoramastraße 10/1',
'Stadelbachstraße 18',
'Stadelbachstraße 20',
'Kastanienweg 4',
'Kastanienweg 6',
'Stadelbachstraße 31',
'Kastanienweg 2',
'Eichendorffstraße 6',
'Eichendorffstraße 1',
'Eichendorffstraße 1/1',
'Eichendorffstraße 3',
'Eichendorffstraße 4',
'Goethestraße 4',
'Lucas-Moser-Straße 1',
'Siemensstraße 11',
'Aschengasse 16',
'Christinstraße 20'
)
")))
				{
					// IN compares strings exactly, including case and blanks. A node whose name
					// differs from the listed text in any of these keeps its previous TYP.
					bNachbearbeitungFehler = true;
				}

				// Fills GEMEINDE for TYP '5' nodes that have none. A correlated scalar subquery
				// rebuilds address rows from descriptors named 'LWL-HA', matches them to the node
				// through a normalised NAME and returns the municipality of the single match. If
				// no single match exists, the subquery yields no row and GEMEINDE stays NULL. The
				// STRASSE and HAUSNUMMER updates below repeat the same CTE text word for word, so
				// a change to parsing or name normalisation has to be made in all three.
				if (!SQLAusfuehren(String.Format(@"
UPDATE
  T_LWL_KNOTEN k
SET
  k.GEMEINDE = (

WITH V_Ortsnetze as
(
  SELECT 
   fe.ziel_enum as enum,
   g.Name as Ortsnetz,
   fe.datum as Datum_Berechnung
   
  FROM
   LORBEVEL_Sachinfo.T_FLAECHENVERSCHNEIDEN_ERG fe
   
    LEFT JOIN LORBEVEL_Flaechen.T_DESKRIPTOR d
     ON d.Name = 'F-TK_ORTSNETZ_NR'
      AND d.enum = fe.quell_enum
    
    LEFT JOIN LORBEVEL_Sachinfo.T_TK_ORTSNETZE g
      ON d.Wert = to_char( g.Nummer )
      
  WHERE
   parameter = 'TK-ORTSNETZE'
),

V_HA AS
(
SELECT
  substr(deskadr.wert, 1, instr(deskadr.wert, ';') - 1) AS gemeinde,
  substr(deskadr.wert, instr(deskadr.wert, ';') + 1, instr(deskadr.wert, ';', - 1) - instr(deskadr.wert, ';') - 1) AS strasse,
  substr(deskadr.wert, instr(deskadr.wert, ';', - 1) + 1) AS hausnummer,
  CASE
    WHEN e.par_t_01 LIKE '%MEHRSPARTENEINF'
    THEN 'Mehrsparteneinführung'
    ELSE 'Hausanschluss'
  END AS art,
  deskfarbcode.wert AS farbcode,
  (
    SELECT
      zustand
    FROM
      lorbevel_fachschalen_para.t_ltgzustand z
    WHERE
      e.par_d_05 = z.schluessel
  ) AS zustand,
  CASE
    WHEN e.par_d_01 > 1800
    THEN e.par_d_01
  END AS baujahr,
  CASE
    WHEN deskverlri.wert = 'ja'
    THEN 'im Anfangsknoten'
    WHEN deskverlri.wert = 'nein'
    THEN 'im Endknoten'
  END AS anschluss,
  deskmrv.aufbau AS mrv_fabrikat,
  deskmrv.querschnitt AS mrv_querschnitt,
  deskmrv.bjr AS mrv_bjr,
  deskmrv.len AS mrv_len,
  deskmrv.enum AS mrv_enum,
  CASE
    WHEN deskknotena.blockname LIKE '%SCHACHT%'
    THEN 'Schacht'
    WHEN deskknotena.blockname LIKE '%VERTEILER%'
    THEN 'Verteiler'
  END AS knotena_typ,
  deskknotena.nummer AS knotena_nummer,
  deskknotena.enum AS knotena_enum,
  deskknotena.xa AS knotena_xa,
  deskknotena.ya AS knotena_ya,
  deskknotena.blockname AS knotena_blockname,
  CASE
    WHEN deskknotene.blockname LIKE '%SCHACHT%'
    THEN 'Schacht'
    WHEN deskknotene.blockname LIKE '%VERTEILER%'
    THEN 'Verteiler'
  END knotene_typ,
  deskknotene.nummer AS knotene_nummer,
  deskknotene.enum AS knotene_enum,
  deskknotene.xa AS knotene_xa,
  deskknotene.ya AS knotene_ya,
  deskknotene.blockname AS knotene_blockname,
  /* Das Ganze muss auf ALKIS umgestellt werden und Berechnung von A-FlrStkId ebenfalls 
  (
    SELECT
      COUNT(n.name_id)
    FROM
      lorbevel_strom.lorbevel_strom.t_deskriptor desk,
      lorbevel_sachinfo.t_alb_flurstuecke f,
      lorbevel_sachinfo.t_alb_buchungen b,
      lorbevel_sachinfo.t_alb_grundstuecke g,
      lorbevel_sachinfo.t_alb_eigentuemer e,
      lorbevel_sachinfo.t_alb_namen n,
      lorbevel_sachinfo.t_alb_buchungsarten ba
    WHERE
          desk.enum = e.enum 
      AND desk.name = 'A-FlrStkId'
      AND desk.wert = f.flstckkennz_alk
      AND f.flstckkennz = b.flstckkennz
      AND b.gbbezirk = g.gbbezirk
      AND b.gbblatt = g.gbblatt
      AND b.bestverznr = g.bestverznr
      AND g.gbbezirk = e.gbbezirk
      AND g.gbblatt = e.gbblatt
      AND e.name_id = n.name_id
      AND g.buchungsschl = ba.buchungsschl
  ) */ NULL AS anz_eigentuemer,
  
  vo.ortsnetz as ortsnetz_name,
  vo.datum_berechnung as ortsnetz_datum,
  sap.TPLNR,
  e.enum,
  e.par_t_01,
  e.xa,
  e.ya,
  deskadr.wert AS bezeichner,
  'Objekt: LWL-Hausanschluss' || chr(13) || 
  'Adresse: ' || deskadr.wert || CHR(13) ||
  CASE
    WHEN deskfarbcode.wert IS NOT NULL
    THEN 'Farbcode: ' || deskfarbcode.wert || chr(13)
  END ||
  CASE
    WHEN deskmrv.querschnitt IS NOT NULL
    THEN 'Verband: ' || deskmrv.aufbau || ' ' || deskmrv.querschnitt || chr(13)
  END ||
  CASE
    WHEN deskverlri.wert = 'ja' AND deskknotena.nummer IS NOT NULL
    THEN
      CASE
        WHEN deskknotena.blockname LIKE '%SCHACHT%'
        THEN 'Anschluss: Schacht'
        WHEN deskknotena.blockname LIKE '%VERTEILER%'
        THEN 'Anschluss: Verteiler'
      END || ' ' || deskknotena.nummer
    WHEN deskverlri.wert = 'nein' AND deskknotene.nummer IS NOT NULL
    THEN
      CASE
        WHEN deskknotene.blockname LIKE '%SCHACHT%'
        THEN 'Anschluss: Schacht'
        WHEN deskknotene.blockname LIKE '%VERTEILER%'
        THEN 'Anschluss: Verteiler'
      END || ' ' || deskknotene.nummer
  END tooltip
FROM
  lorbevel_strom.t_elemente e
  LEFT JOIN V_Ortsnetze vo
   ON vo.enum = CASE WHEN e.par_d_05 IN (1,2,3) THEN e.enum END
   
  LEFT JOIN lorbevel_strom.t_deskriptor deskadr
  ON        deskadr.enum = CASE WHEN e.par_d_05 IN (1,2,3) THEN e.enum END
            AND deskadr.NAME = 'LWL-HA'
  LEFT JOIN
  /* SAP */
     LORBEVEL_SACHINFO.T_SAP_TP_VERKN_CV_SAP sap
     ON sap.CV_BEZEICHNER_TP = CASE WHEN e.par_d_05 IN (1,2,3) THEN deskadr.wert END
     AND sap.GEWERK = 'TK'
     AND TRIM(sap.CV_OBJEKTTYP_TP) = 'Hausanschluss LWL' 
     
  LEFT JOIN (
              SELECT
                r1.enum_master AS enum,
                d2.wert
              FROM
                lorbevel_strom.t_relation r1,
                lorbevel_strom.t_relation r2,
                lorbevel_strom.t_deskriptor d2
              WHERE
                r1.enum_detail = r2.enum_detail
                AND r2.enum_master = d2.enum
                AND d2.name = 'MRV_Farbcode'
            ) deskfarbcode
  ON        deskfarbcode.enum = CASE WHEN e.par_d_05 IN (1,2,3) THEN e.enum END
  LEFT JOIN (
              SELECT
                r1.enum_master AS enum,
                d2.wert
              FROM
                lorbevel_strom.t_relation r1,
                lorbevel_strom.t_relation r2,
                lorbevel_strom.t_deskriptor d2
              WHERE
                r1.enum_detail = r2.enum_detail
                AND r2.enum_master = d2.enum
                AND d2.name = 'MRV_InVerlegeRichtung'
            ) deskverlri
  ON        deskverlri.enum = CASE WHEN e.par_d_05 IN (1,2,3) THEN e.enum END
  LEFT JOIN (
              SELECT
                r1.enum_master,
                e4.enum,
                par_d_03 AS LEN,
                par_d_02 AS bjr,
                ld4.typ,
                ld4.aufbau,
                ld4.querschnitt
              FROM
                lorbevel_strom.t_relation r1,
                lorbevel_strom.t_relation r2,
                lorbevel_strom.t_relation r3,
                lorbevel_strom.t_relation r4,
                lorbevel_strom.t_elemente e4,
                lorbevel_strom.t_ltgdef ld4
              WHERE
                    r1.enum_detail = r2.enum_detail
                AND r2.enum_master = r3.enum_master
                AND r3.enum_detail = r4.enum_detail
                AND r4.enum_master = e4.enum
                AND e4.typ = 'LT'
                AND e4.par_t_01 = 'LWL_MRV'
                AND e4.par_d_01 = ld4.LBZ
            ) deskmrv
  ON        deskmrv.enum_master = CASE WHEN e.par_d_05 IN (1,2,3) THEN e.enum END
  LEFT JOIN (
              SELECT DISTINCT
                r1.enum_master,
                e6.enum,
                e6.xa,
                e6.ya,
                e6.par_t_01 AS blockname,
                desknr.wert AS nummer
              FROM
                lorbevel_strom.t_relation r1 
                JOIN lorbevel_strom.t_relation r2 
                ON   r1.enum_detail = r2.enum_detail 
                JOIN lorbevel_strom.t_relation r3 
                ON   r2.enum_master = r3.enum_master 
                JOIN lorbevel_strom.t_relation r4 
                ON   r3.enum_detail = r4.enum_detail 
                JOIN lorbevel_strom.t_elemente e4 
                ON   r4.enum_master = e4.enum 
                JOIN lorbevel_strom.t_relation r5 
                ON   r4.enum_master = r5.enum_master 
                JOIN lorbevel_strom.t_relation r6 
                ON   r5.enum_detail = r6.enum_detail 
                JOIN lorbevel_strom.t_elemente e6 
                ON   r6.enum_master = e6.enum 
                LEFT JOIN lorbevel_strom.t_deskriptor desknr
                ON        desknr.enum = e6.enum
                          AND desknr.name IN('NR_LWL_SCHACHT', 'NR_S_LWL_VERTEILER')
              WHERE
                    e4.typ = 'LT'
                AND e4.par_t_01 = 'LWL_MRV'
                AND e6.typ = 'SY'
                AND r5.lfd_nr_detail = (
                                        SELECT
                                          MIN(lfd_nr_detail)
                                        FROM
                                          lorbevel_strom.t_relation,
                                          lorbevel_strom.t_elemente
                                        WHERE
                                              enum_master = e4.enum
                                          AND enum_detail = enum
                                          AND typ = 'PG'
                                       )
            ) deskknotena 
  ON        deskknotena.enum_master = CASE WHEN e.par_d_05 IN (1,2,3) THEN e.enum END
  LEFT JOIN (
              SELECT DISTINCT
                r1.enum_master,
                e6.enum,
                e6.xa,
                e6.ya,
                e6.par_t_01 AS blockname,
                desknr.wert AS nummer
              FROM
                lorbevel_strom.t_relation r1 
                JOIN lorbevel_strom.t_relation r2 
                ON   r1.enum_detail = r2.enum_detail 
                JOIN lorbevel_strom.t_relation r3 
                ON   r2.enum_master = r3.enum_master 
                JOIN lorbevel_strom.t_relation r4 
                ON   r3.enum_detail = r4.enum_detail 
                JOIN lorbevel_strom.t_elemente e4 
                ON   r4.enum_master = e4.enum 
                JOIN lorbevel_strom.t_relation r5 
                ON   r4.enum_master = r5.enum_master 
                JOIN lorbevel_strom.t_relation r6 
                ON   r5.enum_detail = r6.enum_detail 
                JOIN lorbevel_strom.t_elemente e6 
                ON   r6.enum_master = e6.enum 
                LEFT JOIN lorbevel_strom.t_deskriptor desknr
                ON        desknr.enum = e6.enum
                          AND desknr.name IN('NR_LWL_SCHACHT', 'NR_S_LWL_VERTEILER')
              WHERE
                    e4.typ = 'LT'
                AND e4.par_t_01 = 'LWL_MRV'
                AND e6.typ = 'SY'
                AND r5.lfd_nr_detail = (
                                        SELECT
                                          MAX(lfd_nr_detail)
                                        FROM
                                          lorbevel_strom.t_relation,
                                          lorbevel_strom.t_elemente
                                        WHERE
                                          enum_master = e4.enum
                                          AND enum_detail = enum
                                          AND typ = 'PG'
                                       )
            ) deskknotene 
  ON        deskknotene.enum_master = CASE WHEN e.par_d_05 IN (1,2,3) THEN e.enum END
WHERE
      e.typ = 'SY'
  AND e.par_t_01 IN ('CVSYM_LWL_HAUSANSCHLUSS', 'CVSYM_LWL_MEHRSPARTENEINF')
  
  /* keine Endmuffe am Kabelende,
     dann handelt es sich um eine Vorverlegung */
  AND NOT EXISTS
  (
    SELECT
     1
    FROM
     LORBEVEL_STROM.t_relation r1,
     LORBEVEL_STROM.t_relation r2,
     LORBEVEL_STROM.t_relation r3,
     LORBEVEL_STROM.t_relation r4,     
     LORBEVEL_STROM.t_elemente eLT,
     LORBEVEL_STROM.t_elemente eSY
    WHERE
     e.enum = r1.enum_master
     and r1.enum_detail = r2.enum_detail
     and r2.enum_master = eLT.enum
     and eLT.enum = r3.enum_master
     and r3.enum_detail = r4.enum_detail
     and r4.enum_master = eSY.enum
     and eSY.Typ = 'SY'
     and eSY.par_t_01 = 'CVSYM_LWL_MR_MUFFE_END'
  )
/* OrderByKlausel */
ORDER BY
  1,
  2,
  to_number(regexp_substr(hausnummer, '\d*')),
  hausnummer 
/* OrderByKlausel */
),

V_ADRESSEN AS
(
SELECT
strasse || ' ' || hausnummer AS ADRESSE,
'ja' AS ADRESSE_VORHANDEN,
gemeinde,
strasse,
REPLACE(hausnummer, ' ', '') AS hausnummer,
xa, 
ya
FROM
V_HA
),

V_GESAMT AS
(
SELECT DISTINCT
  k.ID_GUID,
  k.NAME,
  adr.ADRESSE_VORHANDEN,
  adr.gemeinde,
  adr.strasse,
  adr.hausnummer
FROM
  T_LWL_KNOTEN k
  LEFT JOIN V_ADRESSEN adr ON TRIM(UPPER(adr.ADRESSE)) = TRIM(UPPER(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(
  k.NAME,
  'Karl-Jasper-Weg', 'Karl-Jaspers-Weg'),
  'Kastanienaalle', 'Kastanienallee'),
  'Mörickestraße','Mörikestraße'),
  'Östliche K-F-Straße','Östliche Karl-Friedrich-Straße'),
  'Schellbronnerstr.', 'Schellbronner Straße'),
  'Schellbronnerstraße', 'Schellbronner Straße'),
  'Tiefenbronnerstr.', 'Tiefenbronner Straße '),
  ' a', 'a'),
  'Gemmingstraße', 'Gemmingenstraße'),
  'Heidenheimerstraße', 'Heidenheimer Straße'),
  'Hohenwarterstraße', 'Hohenwarter Straße'),
  'K-F-Straße', 'Kaiser-Friedrich-Straße'),
  'Richard Wagnerstraße', 'Richard-Wagner-Straße'),
  'Schloßgartenstraße12', 'Schloßgartenstraße 12'),
  'St.- Sebastian Straße', 'St.-Sebastian-Straße')
  )
  )
WHERE
  k.TYP = '5'
),

V_GESAMT_RN AS
(
SELECT DISTINCT
  g.ID_GUID,
  g.NAME,
  g.ADRESSE_VORHANDEN,
  g.gemeinde,
  g.strasse,
  g.hausnummer,
  ROW_NUMBER() OVER (PARTITION BY g.NAME ORDER BY g.gemeinde) AS RN
FROM
  V_GESAMT g
),

V_KNOTEN AS
(
SELECT DISTINCT
  g.ID_GUID,
  g.NAME,
  g.ADRESSE_VORHANDEN,
  g.gemeinde,
  g.strasse,
  g.hausnummer
FROM
  V_GESAMT_RN g
WHERE
  g.NAME NOT IN (SELECT NAME FROM V_GESAMT_RN WHERE RN >= 2 AND NAME IS NOT NULL)
ORDER BY
  2
)

SELECT adr.gemeinde FROM V_KNOTEN adr WHERE adr.ID_GUID = k.ID_GUID

)

WHERE
  k.GEMEINDE IS NULL AND k.TYP = '5'
")))
				{
					// V_HA splits each descriptor value at its first and last ';'. For 'A;B C;12'
					// the first ';' is at 2 and the last at 6, which gives gemeinde
					// substr(1,1)='A', strasse substr(3,6-2-1=3)='B C' and hausnummer
					// substr(7)='12'. With only one ';' the street length is -1 and Oracle returns
					// NULL; with none, gemeinde is NULL and hausnummer is the whole value.
					// Elements whose par_d_05 is not 1, 2 or 3 find no descriptor; their address
					// becomes ' ', which TRIM turns into NULL, so it never matches.
					bNachbearbeitungFehler = true;
				}

				// Runs the same subquery as the GEMEINDE update but returns strasse, and only for
				// nodes whose STRASSE is NULL. This does not depend on GEMEINDE, so a node whose
				// municipality was set beforehand can still get a street here. The NOT EXISTS in
				// V_HA drops every element that reaches a 'CVSYM_LWL_MR_MUFFE_END' symbol through
				// four relation hops and a line element; only elements without such a chain supply
				// addresses.
				if (!SQLAusfuehren(String.Format(@"
UPDATE
  T_LWL_KNOTEN k
SET
  k.STRASSE = (

WITH V_Ortsnetze as
(
  SELECT 
   fe.ziel_enum as enum,
   g.Name as Ortsnetz,
   fe.datum as Datum_Berechnung
   
  FROM
   LORBEVEL_Sachinfo.T_FLAECHENVERSCHNEIDEN_ERG fe
   
    LEFT JOIN LORBEVEL_Flaechen.T_DESKRIPTOR d
     ON d.Name = 'F-TK_ORTSNETZ_NR'
      AND d.enum = fe.quell_enum
    
    LEFT JOIN LORBEVEL_Sachinfo.T_TK_ORTSNETZE g
      ON d.Wert = to_char( g.Nummer )
      
  WHERE
   parameter = 'TK-ORTSNETZE'
),

V_HA AS
(
SELECT
  substr(deskadr.wert, 1, instr(deskadr.wert, ';') - 1) AS gemeinde,
  substr(deskadr.wert, instr(deskadr.wert, ';') + 1, instr(deskadr.wert, ';', - 1) - instr(deskadr.wert, ';') - 1) AS strasse,
  substr(deskadr.wert, instr(deskadr.wert, ';', - 1) + 1) AS hausnummer,
  CASE
    WHEN e.par_t_01 LIKE '%MEHRSPARTENEINF'
    THEN 'Mehrsparteneinführung'
    ELSE 'Hausanschluss'
  END AS art,
  deskfarbcode.wert AS farbcode,
  (
    SELECT
      zustand
    FROM
      lorbevel_fachschalen_para.t_ltgzustand z
    WHERE
      e.par_d_05 = z.schluessel
  ) AS zustand,
  CASE
    WHEN e.par_d_01 > 1800
    THEN e.par_d_01
  END AS baujahr,
  CASE
    WHEN deskverlri.wert = 'ja'
    THEN 'im Anfangsknoten'
    WHEN deskverlri.wert = 'nein'
    THEN 'im Endknoten'
  END AS anschluss,
  deskmrv.aufbau AS mrv_fabrikat,
  deskmrv.querschnitt AS mrv_querschnitt,
  deskmrv.bjr AS mrv_bjr,
  deskmrv.len AS mrv_len,
  deskmrv.enum AS mrv_enum,
  CASE
    WHEN deskknotena.blockname LIKE '%SCHACHT%'
    THEN 'Schacht'
    WHEN deskknotena.blockname LIKE '%VERTEILER%'
    THEN 'Verteiler'
  END AS knotena_typ,
  deskknotena.nummer AS knotena_nummer,
  deskknotena.enum AS knotena_enum,
  deskknotena.xa AS knotena_xa,
  deskknotena.ya AS knotena_ya,
  deskknotena.blockname AS knotena_blockname,
  CASE
    WHEN deskknotene.blockname LIKE '%SCHACHT%'
    THEN 'Schacht'
    WHEN deskknotene.blockname LIKE '%VERTEILER%'
    THEN 'Verteiler'
  END knotene_typ,
  deskknotene.nummer AS knotene_nummer,
  deskknotene.enum AS knotene_enum,
  deskknotene.xa AS knotene_xa,
  deskknotene.ya AS knotene_ya,
  deskknotene.blockname AS knotene_blockname,
  /* Das Ganze muss auf ALKIS umgestellt werden und Berechnung von A-FlrStkId ebenfalls 
  (
    SELECT
      COUNT(n.name_id)
    FROM
      lorbevel_strom.lorbevel_strom.t_deskriptor desk,
      lorbevel_sachinfo.t_alb_flurstuecke f,
      lorbevel_sachinfo.t_alb_buchungen b,
      lorbevel_sachinfo.t_alb_grundstuecke g,
      lorbevel_sachinfo.t_alb_eigentuemer e,
      lorbevel_sachinfo.t_alb_namen n,
      lorbevel_sachinfo.t_alb_buchungsarten ba
    WHERE
          desk.enum = e.enum 
      AND desk.name = 'A-FlrStkId'
      AND desk.wert = f.flstckkennz_alk
      AND f.flstckkennz = b.flstckkennz
      AND b.gbbezirk = g.gbbezirk
      AND b.gbblatt = g.gbblatt
      AND b.bestverznr = g.bestverznr
      AND g.gbbezirk = e.gbbezirk
      AND g.gbblatt = e.gbblatt
      AND e.name_id = n.name_id
      AND g.buchungsschl = ba.buchungsschl
  ) */ NULL AS anz_eigentuemer,
  
  vo.ortsnetz as ortsnetz_name,
  vo.datum_berechnung as ortsnetz_datum,
  sap.TPLNR,
  e.enum,
  e.par_t_01,
  e.xa,
  e.ya,
  deskadr.wert AS bezeichner,
  'Objekt: LWL-Hausanschluss' || chr(13) || 
  'Adresse: ' || deskadr.wert || CHR(13) ||
  CASE
    WHEN deskfarbcode.wert IS NOT NULL
    THEN 'Farbcode: ' || deskfarbcode.wert || chr(13)
  END ||
  CASE
    WHEN deskmrv.querschnitt IS NOT NULL
    THEN 'Verband: ' || deskmrv.aufbau || ' ' || deskmrv.querschnitt || chr(13)
  END ||
  CASE
    WHEN deskverlri.wert = 'ja' AND deskknotena.nummer IS NOT NULL
    THEN
      CASE
        WHEN deskknotena.blockname LIKE '%SCHACHT%'
        THEN 'Anschluss: Schacht'
        WHEN deskknotena.blockname LIKE '%VERTEILER%'
        THEN 'Anschluss: Verteiler'
      END || ' ' || deskknotena.nummer
    WHEN deskverlri.wert = 'nein' AND deskknotene.nummer IS NOT NULL
    THEN
      CASE
        WHEN deskknotene.blockname LIKE '%SCHACHT%'
        THEN 'Anschluss: Schacht'
        WHEN deskknotene.blockname LIKE '%VERTEILER%'
        THEN 'Anschluss: Verteiler'
      END || ' ' || deskknotene.nummer
  END tooltip
FROM
  lorbevel_strom.t_elemente e
  LEFT JOIN V_Ortsnetze vo
   ON vo.enum = CASE WHEN e.par_d_05 IN (1,2,3) THEN e.enum END
   
  LEFT JOIN lorbevel_strom.t_deskriptor deskadr
  ON        deskadr.enum = CASE WHEN e.par_d_05 IN (1,2,3) THEN e.enum END
            AND deskadr.NAME = 'LWL-HA'
  LEFT JOIN
  /* SAP */
     LORBEVEL_SACHINFO.T_SAP_TP_VERKN_CV_SAP sap
     ON sap.CV_BEZEICHNER_TP = CASE WHEN e.par_d_05 IN (1,2,3) THEN deskadr.wert END
     AND sap.GEWERK = 'TK'
     AND TRIM(sap.CV_OBJEKTTYP_TP) = 'Hausanschluss LWL' 
     
  LEFT JOIN (
              SELECT
                r1.enum_master AS enum,
                d2.wert
              FROM
                lorbevel_strom.t_relation r1,
                lorbevel_strom.t_relation r2,
                lorbevel_strom.t_deskriptor d2
              WHERE
                r1.enum_detail = r2.enum_detail
                AND r2.enum_master = d2.enum
                AND d2.name = 'MRV_Farbcode'
            ) deskfarbcode
  ON        deskfarbcode.enum = CASE WHEN e.par_d_05 IN (1,2,3) THEN e.enum END
  LEFT JOIN (
              SELECT
                r1.enum_master AS enum,
                d2.wert
              FROM
                lorbevel_strom.t_relation r1,
                lorbevel_strom.t_relation r2,
                lorbevel_strom.t_deskriptor d2
              WHERE
                r1.enum_detail = r2.enum_detail
                AND r2.enum_master = d2.enum
                AND d2.name = 'MRV_InVerlegeRichtung'
            ) deskverlri
  ON        deskverlri.enum = CASE WHEN e.par_d_05 IN (1,2,3) THEN e.enum END
  LEFT JOIN (
              SELECT
                r1.enum_master,
                e4.enum,
                par_d_03 AS LEN,
                par_d_02 AS bjr,
                ld4.typ,
                ld4.aufbau,
                ld4.querschnitt
              FROM
                lorbevel_strom.t_relation r1,
                lorbevel_strom.t_relation r2,
                lorbevel_strom.t_relation r3,
                lorbevel_strom.t_relation r4,
                lorbevel_strom.t_elemente e4,
                lorbevel_strom.t_ltgdef ld4
              WHERE
                    r1.enum_detail = r2.enum_detail
                AND r2.enum_master = r3.enum_master
                AND r3.enum_detail = r4.enum_detail
                AND r4.enum_master = e4.enum
                AND e4.typ = 'LT'
                AND e4.par_t_01 = 'LWL_MRV'
                AND e4.par_d_01 = ld4.LBZ
            ) deskmrv
  ON        deskmrv.enum_master = CASE WHEN e.par_d_05 IN (1,2,3) THEN e.enum END
  LEFT JOIN (
              SELECT DISTINCT
                r1.enum_master,
                e6.enum,
                e6.xa,
                e6.ya,
                e6.par_t_01 AS blockname,
                desknr.wert AS nummer
              FROM
                lorbevel_strom.t_relation r1 
                JOIN lorbevel_strom.t_relation r2 
                ON   r1.enum_detail = r2.enum_detail 
                JOIN lorbevel_strom.t_relation r3 
                ON   r2.enum_master = r3.enum_master 
                JOIN lorbevel_strom.t_relation r4 
                ON   r3.enum_detail = r4.enum_detail 
                JOIN lorbevel_strom.t_elemente e4 
                ON   r4.enum_master = e4.enum 
                JOIN lorbevel_strom.t_relation r5 
                ON   r4.enum_master = r5.enum_master 
                JOIN lorbevel_strom.t_relation r6 
                ON   r5.enum_detail = r6.enum_detail 
                JOIN lorbevel_strom.t_elemente e6 
                ON   r6.enum_master = e6.enum 
                LEFT JOIN lorbevel_strom.t_deskriptor desknr
                ON        desknr.enum = e6.enum
                          AND desknr.name IN('NR_LWL_SCHACHT', 'NR_S_LWL_VERTEILER')
              WHERE
                    e4.typ = 'LT'
                AND e4.par_t_01 = 'LWL_MRV'
                AND e6.typ = 'SY'
                AND r5.lfd_nr_detail = (
                                        SELECT
                                          MIN(lfd_nr_detail)
                                        FROM
                                          lorbevel_strom.t_relation,
                                          lorbevel_strom.t_elemente
                                        WHERE
                                              enum_master = e4.enum
                                          AND enum_detail = enum
                                          AND typ = 'PG'
                                       )
            ) deskknotena 
  ON        deskknotena.enum_master = CASE WHEN e.par_d_05 IN (1,2,3) THEN e.enum END
  LEFT JOIN (
              SELECT DISTINCT
                r1.enum_master,
                e6.enum,
                e6.xa,
                e6.ya,
                e6.par_t_01 AS blockname,
                desknr.wert AS nummer
              FROM
                lorbevel_strom.t_relation r1 
                JOIN lorbevel_strom.t_relation r2 
                ON   r1.enum_detail = r2.enum_detail 
                JOIN lorbevel_strom.t_relation r3 
                ON   r2.enum_master = r3.enum_master 
                JOIN lorbevel_strom.t_relation r4 
                ON   r3.enum_detail = r4.enum_detail 
                JOIN lorbevel_strom.t_elemente e4 
                ON   r4.enum_master = e4.enum 
                JOIN lorbevel_strom.t_relation r5 
                ON   r4.enum_master = r5.enum_master 
                JOIN lorbevel_strom.t_relation r6 
                ON   r5.enum_detail = r6.enum_detail 
                JOIN lorbevel_strom.t_elemente e6 
                ON   r6.enum_master = e6.enum 
                LEFT JOIN lorbevel_strom.t_deskriptor desknr
                ON        desknr.enum = e6.enum
                          AND desknr.name IN('NR_LWL_SCHACHT', 'NR_S_LWL_VERTEILER')
              WHERE
                    e4.typ = 'LT'
                AND e4.par_t_01 = 'LWL_MRV'
                AND e6.typ = 'SY'
                AND r5.lfd_nr_detail = (
                                        SELECT
                                          MAX(lfd_nr_detail)
                                        FROM
                                          lorbevel_strom.t_relation,
                                          lorbevel_strom.t_elemente
                                        WHERE
                                          enum_master = e4.enum
                                          AND enum_detail = enum
                                          AND typ = 'PG'
                                       )
            ) deskknotene 
  ON        deskknotene.enum_master = CASE WHEN e.par_d_05 IN (1,2,3) THEN e.enum END
WHERE
      e.typ = 'SY'
  AND e.par_t_01 IN ('CVSYM_LWL_HAUSANSCHLUSS', 'CVSYM_LWL_MEHRSPARTENEINF')
  
  /* keine Endmuffe am Kabelende,
     dann handelt es sich um eine Vorverlegung */
  AND NOT EXISTS
  (
    SELECT
     1
    FROM
     LORBEVEL_STROM.t_relation r1,
     LORBEVEL_STROM.t_relation r2,
     LORBEVEL_STROM.t_relation r3,
     LORBEVEL_STROM.t_relation r4,     
     LORBEVEL_STROM.t_elemente eLT,
     LORBEVEL_STROM.t_elemente eSY
    WHERE
     e.enum = r1.enum_master
     and r1.enum_detail = r2.enum_detail
     and r2.enum_master = eLT.enum
     and eLT.enum = r3.enum_master
     and r3.enum_detail = r4.enum_detail
     and r4.enum_master = eSY.enum
     and eSY.Typ = 'SY'
     and eSY.par_t_01 = 'CVSYM_LWL_MR_MUFFE_END'
  )
/* OrderByKlausel */
ORDER BY
  1,
  2,
  to_number(regexp_substr(hausnummer, '\d*')),
  hausnummer 
/* OrderByKlausel */
),

V_ADRESSEN AS
(
SELECT
strasse || ' ' || hausnummer AS ADRESSE,
'ja' AS ADRESSE_VORHANDEN,
gemeinde,
strasse,
REPLACE(hausnummer, ' ', '') AS hausnummer,
xa, 
ya
FROM
V_HA
),

V_GESAMT AS
(
SELECT DISTINCT
  k.ID_GUID,
  k.NAME,
  adr.ADRESSE_VORHANDEN,
  adr.gemeinde,
  adr.strasse,
  adr.hausnummer
FROM
  T_LWL_KNOTEN k
  LEFT JOIN V_ADRESSEN adr ON TRIM(UPPER(adr.ADRESSE)) = TRIM(UPPER(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(
  k.NAME,
  'Karl-Jasper-Weg', 'Karl-Jaspers-Weg'),
  'Kastanienaalle', 'Kastanienallee'),
  'Mörickestraße','Mörikestraße'),
  'Östliche K-F-Straße','Östliche Karl-Friedrich-Straße'),
  'Schellbronnerstr.', 'Schellbronner Straße'),
  'Schellbronnerstraße', 'Schellbronner Straße'),
  'Tiefenbronnerstr.', 'Tiefenbronner Straße '),
  ' a', 'a'),
  'Gemmingstraße', 'Gemmingenstraße'),
  'Heidenheimerstraße', 'Heidenheimer Straße'),
  'Hohenwarterstraße', 'Hohenwarter Straße'),
  'K-F-Straße', 'Kaiser-Friedrich-Straße'),
  'Richard Wagnerstraße', 'Richard-Wagner-Straße'),
  'Schloßgartenstraße12', 'Schloßgartenstraße 12'),
  'St.- Sebastian Straße', 'St.-Sebastian-Straße')
  )
  )
WHERE
  k.TYP = '5'
),

V_GESAMT_RN AS
(
SELECT DISTINCT
  g.ID_GUID,
  g.NAME,
  g.ADRESSE_VORHANDEN,
  g.gemeinde,
  g.strasse,
  g.hausnummer,
  ROW_NUMBER() OVER (PARTITION BY g.NAME ORDER BY g.gemeinde) AS RN
FROM
  V_GESAMT g
),

V_KNOTEN AS
(
SELECT DISTINCT
  g.ID_GUID,
  g.NAME,
  g.ADRESSE_VORHANDEN,
  g.gemeinde,
  g.strasse,
  g.hausnummer
FROM
  V_GESAMT_RN g
WHERE
  g.NAME NOT IN (SELECT NAME FROM V_GESAMT_RN WHERE RN >= 2 AND NAME IS NOT NULL)
ORDER BY
  2
)

SELECT adr.strasse FROM V_KNOTEN adr WHERE adr.ID_GUID = k.ID_GUID

)

WHERE
  k.STRASSE IS NULL AND k.TYP = '5'
")))
				{
					// The join in V_GESAMT compares TRIM(UPPER(ADRESSE)) with the node name after
					// fifteen nested REPLACE calls, which run from the innermost outward. REPLACE
					// is case-sensitive and runs before UPPER, so every search text must match the
					// stored spelling exactly. A longer prefixed street form is replaced before
					// the shorter form it contains, because the two expand to different text. The
					// ' a' step removes the blank before every lower-case a in the name, not only
					// the one before a house-number letter.
					bNachbearbeitungFehler = true;
				}
				// This third copy of the subquery selects hausnummer. That column comes from
				// V_ADRESSEN with all blanks removed, while the ADRESSE used for matching keeps
				// them. A descriptor number '5 / 1', for example, is matched as '... 5 / 1' but
				// stored as '5/1'.
				if (!SQLAusfuehren(String.Format(@"
UPDATE
  T_LWL_KNOTEN k
SET
  k.HAUSNUMMER = (

WITH V_Ortsnetze as
(
  SELECT 
   fe.ziel_enum as enum,
   g.Name as Ortsnetz,
   fe.datum as Datum_Berechnung
   
  FROM
   LORBEVEL_Sachinfo.T_FLAECHENVERSCHNEIDEN_ERG fe
   
    LEFT JOIN LORBEVEL_Flaechen.T_DESKRIPTOR d
     ON d.Name = 'F-TK_ORTSNETZ_NR'
      AND d.enum = fe.quell_enum
    
    LEFT JOIN LORBEVEL_Sachinfo.T_TK_ORTSNETZE g
      ON d.Wert = to_char( g.Nummer )
      
  WHERE
   parameter = 'TK-ORTSNETZE'
),

V_HA AS
(
SELECT
  substr(deskadr.wert, 1, instr(deskadr.wert, ';') - 1) AS gemeinde,
  substr(deskadr.wert, instr(deskadr.wert, ';') + 1, instr(deskadr.wert, ';', - 1) - instr(deskadr.wert, ';') - 1) AS strasse,
  substr(deskadr.wert, instr(deskadr.wert, ';', - 1) + 1) AS hausnummer,
  CASE
    WHEN e.par_t_01 LIKE '%MEHRSPARTENEINF'
    THEN 'Mehrsparteneinführung'
    ELSE 'Hausanschluss'
  END AS art,
  deskfarbcode.wert AS farbcode,
  (
    SELECT
      zustand
    FROM
      lorbevel_fachschalen_para.t_ltgzustand z
    WHERE
      e.par_d_05 = z.schluessel
  ) AS zustand,
  CASE
    WHEN e.par_d_01 > 1800
    THEN e.par_d_01
  END AS baujahr,
  CASE
    WHEN deskverlri.wert = 'ja'
    THEN 'im Anfangsknoten'
    WHEN deskverlri.wert = 'nein'
    THEN 'im Endknoten'
  END AS anschluss,
  deskmrv.aufbau AS mrv_fabrikat,
  deskmrv.querschnitt AS mrv_querschnitt,
  deskmrv.bjr AS mrv_bjr,
  deskmrv.len AS mrv_len,
  deskmrv.enum AS mrv_enum,
  CASE
    WHEN deskknotena.blockname LIKE '%SCHACHT%'
    THEN 'Schacht'
    WHEN deskknotena.blockname LIKE '%VERTEILER%'
    THEN 'Verteiler'
  END AS knotena_typ,
  deskknotena.nummer AS knotena_nummer,
  deskknotena.enum AS knotena_enum,
  deskknotena.xa AS knotena_xa,
  deskknotena.ya AS knotena_ya,
  deskknotena.blockname AS knotena_blockname,
  CASE
    WHEN deskknotene.blockname LIKE '%SCHACHT%'
    THEN 'Schacht'
    WHEN deskknotene.blockname LIKE '%VERTEILER%'
    THEN 'Verteiler'
  END knotene_typ,
  deskknotene.nummer AS knotene_nummer,
  deskknotene.enum AS knotene_enum,
  deskknotene.xa AS knotene_xa,
  deskknotene.ya AS knotene_ya,
  deskknotene.blockname AS knotene_blockname,
  /* Das Ganze muss auf ALKIS umgestellt werden und Berechnung von A-FlrStkId ebenfalls 
  (
    SELECT
      COUNT(n.name_id)
    FROM
      lorbevel_strom.lorbevel_strom.t_deskriptor desk,
      lorbevel_sachinfo.t_alb_flurstuecke f,
      lorbevel_sachinfo.t_alb_buchungen b,
      lorbevel_sachinfo.t_alb_grundstuecke g,
      lorbevel_sachinfo.t_alb_eigentuemer e,
      lorbevel_sachinfo.t_alb_namen n,
      lorbevel_sachinfo.t_alb_buchungsarten ba
    WHERE
          desk.enum = e.enum 
      AND desk.name = 'A-FlrStkId'
      AND desk.wert = f.flstckkennz_alk
      AND f.flstckkennz = b.flstckkennz
      AND b.gbbezirk = g.gbbezirk
      AND b.gbblatt = g.gbblatt
      AND b.bestverznr = g.bestverznr
      AND g.gbbezirk = e.gbbezirk
      AND g.gbblatt = e.gbblatt
      AND e.name_id = n.name_id
      AND g.buchungsschl = ba.buchungsschl
  ) */ NULL AS anz_eigentuemer,
  
  vo.ortsnetz as ortsnetz_name,
  vo.datum_berechnung as ortsnetz_datum,
  sap.TPLNR,
  e.enum,
  e.par_t_01,
  e.xa,
  e.ya,
  deskadr.wert AS bezeichner,
  'Objekt: LWL-Hausanschluss' || chr(13) || 
  'Adresse: ' || deskadr.wert || CHR(13) ||
  CASE
    WHEN deskfarbcode.wert IS NOT NULL
    THEN 'Farbcode: ' || deskfarbcode.wert || chr(13)
  END ||
  CASE
    WHEN deskmrv.querschnitt IS NOT NULL
    THEN 'Verband: ' || deskmrv.aufbau || ' ' || deskmrv.querschnitt || chr(13)
  END ||
  CASE
    WHEN deskverlri.wert = 'ja' AND deskknotena.nummer IS NOT NULL
    THEN
      CASE
        WHEN deskknotena.blockname LIKE '%SCHACHT%'
        THEN 'Anschluss: Schacht'
        WHEN deskknotena.blockname LIKE '%VERTEILER%'
        THEN 'Anschluss: Verteiler'
      END || ' ' || deskknotena.nummer
    WHEN deskverlri.wert = 'nein' AND deskknotene.nummer IS NOT NULL
    THEN
      CASE
        WHEN deskknotene.blockname LIKE '%SCHACHT%'
        THEN 'Anschluss: Schacht'
        WHEN deskknotene.blockname LIKE '%VERTEILER%'
        THEN 'Anschluss: Verteiler'
      END || ' ' || deskknotene.nummer
  END tooltip
FROM
  lorbevel_strom.t_elemente e
  LEFT JOIN V_Ortsnetze vo
   ON vo.enum = CASE WHEN e.par_d_05 IN (1,2,3) THEN e.enum END
   
  LEFT JOIN lorbevel_strom.t_deskriptor deskadr
  ON        deskadr.enum = CASE WHEN e.par_d_05 IN (1,2,3) THEN e.enum END
            AND deskadr.NAME = 'LWL-HA'
  LEFT JOIN
  /* SAP */
     LORBEVEL_SACHINFO.T_SAP_TP_VERKN_CV_SAP sap
     ON sap.CV_BEZEICHNER_TP = CASE WHEN e.par_d_05 IN (1,2,3) THEN deskadr.wert END
     AND sap.GEWERK = 'TK'
     AND TRIM(sap.CV_OBJEKTTYP_TP) = 'Hausanschluss LWL' 
     
  LEFT JOIN (
              SELECT
                r1.enum_master AS enum,
                d2.wert
              FROM
                lorbevel_strom.t_relation r1,
                lorbevel_strom.t_relation r2,
                lorbevel_strom.t_deskriptor d2
              WHERE
                r1.enum_detail = r2.enum_detail
                AND r2.enum_master = d2.enum
                AND d2.name = 'MRV_Farbcode'
            ) deskfarbcode
  ON        deskfarbcode.enum = CASE WHEN e.par_d_05 IN (1,2,3) THEN e.enum END
  LEFT JOIN (
              SELECT
                r1.enum_master AS enum,
                d2.wert
              FROM
                lorbevel_strom.t_relation r1,
                lorbevel_strom.t_relation r2,
                lorbevel_strom.t_deskriptor d2
              WHERE
                r1.enum_detail = r2.enum_detail
                AND r2.enum_master = d2.enum
                AND d2.name = 'MRV_InVerlegeRichtung'
            ) deskverlri
  ON        deskverlri.enum = CASE WHEN e.par_d_05 IN (1,2,3) THEN e.enum END
  LEFT JOIN (
              SELECT
                r1.enum_master,
                e4.enum,
                par_d_03 AS LEN,
                par_d_02 AS bjr,
                ld4.typ,
                ld4.aufbau,
                ld4.querschnitt
              FROM
                lorbevel_strom.t_relation r1,
                lorbevel_strom.t_relation r2,
                lorbevel_strom.t_relation r3,
                lorbevel_strom.t_relation r4,
                lorbevel_strom.t_elemente e4,
                lorbevel_strom.t_ltgdef ld4
              WHERE
                    r1.enum_detail = r2.enum_detail
                AND r2.enum_master = r3.enum_master
                AND r3.enum_detail = r4.enum_detail
                AND r4.enum_master = e4.enum
                AND e4.typ = 'LT'
                AND e4.par_t_01 = 'LWL_MRV'
                AND e4.par_d_01 = ld4.LBZ
            ) deskmrv
  ON        deskmrv.enum_master = CASE WHEN e.par_d_05 IN (1,2,3) THEN e.enum END
  LEFT JOIN (
              SELECT DISTINCT
                r1.enum_master,
                e6.enum,
                e6.xa,
                e6.ya,
                e6.par_t_01 AS blockname,
                desknr.wert AS nummer
              FROM
                lorbevel_strom.t_relation r1 
                JOIN lorbevel_strom.t_relation r2 
                ON   r1.enum_detail = r2.enum_detail 
                JOIN lorbevel_strom.t_relation r3 
                ON   r2.enum_master = r3.enum_master 
                JOIN lorbevel_strom.t_relation r4 
                ON   r3.enum_detail = r4.enum_detail 
                JOIN lorbevel_strom.t_elemente e4 
                ON   r4.enum_master = e4.enum 
                JOIN lorbevel_strom.t_relation r5 
                ON   r4.enum_master = r5.enum_master 
                JOIN lorbevel_strom.t_relation r6 
                ON   r5.enum_detail = r6.enum_detail 
                JOIN lorbevel_strom.t_elemente e6 
                ON   r6.enum_master = e6.enum 
                LEFT JOIN lorbevel_strom.t_deskriptor desknr
                ON        desknr.enum = e6.enum
                          AND desknr.name IN('NR_LWL_SCHACHT', 'NR_S_LWL_VERTEILER')
              WHERE
                    e4.typ = 'LT'
                AND e4.par_t_01 = 'LWL_MRV'
                AND e6.typ = 'SY'
                AND r5.lfd_nr_detail = (
                                        SELECT
                                          MIN(lfd_nr_detail)
                                        FROM
                                          lorbevel_strom.t_relation,
                                          lorbevel_strom.t_elemente
                                        WHERE
                                              enum_master = e4.enum
                                          AND enum_detail = enum
                                          AND typ = 'PG'
                                       )
            ) deskknotena 
  ON        deskknotena.enum_master = CASE WHEN e.par_d_05 IN (1,2,3) THEN e.enum END
  LEFT JOIN (
              SELECT DISTINCT
                r1.enum_master,
                e6.enum,
                e6.xa,
                e6.ya,
                e6.par_t_01 AS blockname,
                desknr.wert AS nummer
              FROM
                lorbevel_strom.t_relation r1 
                JOIN lorbevel_strom.t_relation r2 
                ON   r1.enum_detail = r2.enum_detail 
                JOIN lorbevel_strom.t_relation r3 
                ON   r2.enum_master = r3.enum_master 
                JOIN lorbevel_strom.t_relation r4 
                ON   r3.enum_detail = r4.enum_detail 
                JOIN lorbevel_strom.t_elemente e4 
                ON   r4.enum_master = e4.enum 
                JOIN lorbevel_strom.t_relation r5 
                ON   r4.enum_master = r5.enum_master 
                JOIN lorbevel_strom.t_relation r6 
                ON   r5.enum_detail = r6.enum_detail 
                JOIN lorbevel_strom.t_elemente e6 
                ON   r6.enum_master = e6.enum 
                LEFT JOIN lorbevel_strom.t_deskriptor desknr
                ON        desknr.enum = e6.enum
                          AND desknr.name IN('NR_LWL_SCHACHT', 'NR_S_LWL_VERTEILER')
              WHERE
                    e4.typ = 'LT'
                AND e4.par_t_01 = 'LWL_MRV'
                AND e6.typ = 'SY'
                AND r5.lfd_nr_detail = (
                                        SELECT
                                          MAX(lfd_nr_detail)
                                        FROM
                                          lorbevel_strom.t_relation,
                                          lorbevel_strom.t_elemente
                                        WHERE
                                          enum_master = e4.enum
                                          AND enum_detail = enum
                                          AND typ = 'PG'
                                       )
            ) deskknotene 
  ON        deskknotene.enum_master = CASE WHEN e.par_d_05 IN (1,2,3) THEN e.enum END
WHERE
      e.typ = 'SY'
  AND e.par_t_01 IN ('CVSYM_LWL_HAUSANSCHLUSS', 'CVSYM_LWL_MEHRSPARTENEINF')
  
  /* keine Endmuffe am Kabelende,
     dann handelt es sich um eine Vorverlegung */
  AND NOT EXISTS
  (
    SELECT
     1
    FROM
     LORBEVEL_STROM.t_relation r1,
     LORBEVEL_STROM.t_relation r2,
     LORBEVEL_STROM.t_relation r3,
     LORBEVEL_STROM.t_relation r4,     
     LORBEVEL_STROM.t_elemente eLT,
     LORBEVEL_STROM.t_elemente eSY
    WHERE
     e.enum = r1.enum_master
     and r1.enum_detail = r2.enum_detail
     and r2.enum_master = eLT.enum
     and eLT.enum = r3.enum_master
     and r3.enum_detail = r4.enum_detail
     and r4.enum_master = eSY.enum
     and eSY.Typ = 'SY'
     and eSY.par_t_01 = 'CVSYM_LWL_MR_MUFFE_END'
  )
/* OrderByKlausel */
ORDER BY
  1,
  2,
  to_number(regexp_substr(hausnummer, '\d*')),
  hausnummer 
/* OrderByKlausel */
),

V_ADRESSEN AS
(
SELECT
strasse || ' ' || hausnummer AS ADRESSE,
'ja' AS ADRESSE_VORHANDEN,
gemeinde,
strasse,
REPLACE(hausnummer, ' ', '') AS hausnummer,
xa, 
ya
FROM
V_HA
),

V_GESAMT AS
(
SELECT DISTINCT
  k.ID_GUID,
  k.NAME,
  adr.ADRESSE_VORHANDEN,
  adr.gemeinde,
  adr.strasse,
  adr.hausnummer
FROM
  T_LWL_KNOTEN k
  LEFT JOIN V_ADRESSEN adr ON TRIM(UPPER(adr.ADRESSE)) = TRIM(UPPER(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(
  k.NAME,
  'Karl-Jasper-Weg', 'Karl-Jaspers-Weg'),
  'Kastanienaalle', 'Kastanienallee'),
  'Mörickestraße','Mörikestraße'),
  'Östliche K-F-Straße','Östliche Karl-Friedrich-Straße'),
  'Schellbronnerstr.', 'Schellbronner Straße'),
  'Schellbronnerstraße', 'Schellbronner Straße'),
  'Tiefenbronnerstr.', 'Tiefenbronner Straße '),
  ' a', 'a'),
  'Gemmingstraße', 'Gemmingenstraße'),
  'Heidenheimerstraße', 'Heidenheimer Straße'),
  'Hohenwarterstraße', 'Hohenwarter Straße'),
  'K-F-Straße', 'Kaiser-Friedrich-Straße'),
  'Richard Wagnerstraße', 'Richard-Wagner-Straße'),
  'Schloßgartenstraße12', 'Schloßgartenstraße 12'),
  'St.- Sebastian Straße', 'St.-Sebastian-Straße')
  )
  )
WHERE
  k.TYP = '5'
),

V_GESAMT_RN AS
(
SELECT DISTINCT
  g.ID_GUID,
  g.NAME,
  g.ADRESSE_VORHANDEN,
  g.gemeinde,
  g.strasse,
  g.hausnummer,
  ROW_NUMBER() OVER (PARTITION BY g.NAME ORDER BY g.gemeinde) AS RN
FROM
  V_GESAMT g
),

V_KNOTEN AS
(
SELECT DISTINCT
  g.ID_GUID,
  g.NAME,
  g.ADRESSE_VORHANDEN,
  g.gemeinde,
  g.strasse,
  g.hausnummer
FROM
  V_GESAMT_RN g
WHERE
  g.NAME NOT IN (SELECT NAME FROM V_GESAMT_RN WHERE RN >= 2 AND NAME IS NOT NULL)
ORDER BY
  2
)

SELECT adr.hausnummer FROM V_KNOTEN adr WHERE adr.ID_GUID = k.ID_GUID

)

WHERE
  k.HAUSNUMMER IS NULL AND k.TYP = '5'
")))
				{
					// V_GESAMT_RN numbers the rows of each NAME by gemeinde, and V_KNOTEN drops
					// every name that has a second row. That row may come from one node matching
					// two different addresses or from two nodes sharing the name. Example: a name
					// found in two municipalities gets rows 1 and 2, so the name is excluded, the
					// subquery returns no row and the column stays NULL. DISTINCT in V_GESAMT
					// first merges identical address rows repeated by the descriptor joins, so
					// repetition alone does not exclude a name.
					bNachbearbeitungFehler = true;
				}
				// From here, each statement writes all three address columns for one node chosen
				// by both NUMMER and NAME. There is no IS NULL filter, so these statements replace
				// whatever the derived updates above wrote. Their result would be the same if they
				// ran first, since the derived updates skip columns that are not NULL.
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Mellenor', STRASSE = 'Brendstraße', HAUSNUMMER = '77' WHERE NUMMER = 1256807 AND NAME = 'Brendstraße 77'")))
				{
					// Because NAME is required as well as NUMMER, a node whose name was edited is
					// left untouched by this statement.
					bNachbearbeitungFehler = true;
				}
				// The house number is written as a text literal, so a number with a slash keeps
				// its exact spelling in HAUSNUMMER.
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Gansäckerstraße', HAUSNUMMER = '1/1' WHERE NUMMER = 1374596 AND NAME = 'Gansäckerstraße 1/1'")))
				{
					bNachbearbeitungFehler = true;
				}
				// These values are fixed literals in the SQL. They do not depend on any descriptor
				// or on the name normalisation used above.
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Mellenor', STRASSE = 'Hanauer Straße', HAUSNUMMER = '4' WHERE NUMMER = 1435683 AND NAME = 'Hanauer Straße 4'")))
				{
					bNachbearbeitungFehler = true;
				}
				// A node listed here gets the same three values on every run of the method, so
				// repeated runs leave the same result.
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Neuhausen', STRASSE = 'Hauptstraße', HAUSNUMMER = '87' WHERE NUMMER = 1455292 AND NAME = 'Hauptstraße 87'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Heckenweg', HAUSNUMMER = '5' WHERE NUMMER = 1403993 AND NAME = 'Heckenweg 5'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Heimerwegwiesen', HAUSNUMMER = '48' WHERE NUMMER = 1374269 AND NAME = 'Heimerwegwiesen 48'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Heimerwegwiesen', HAUSNUMMER = '56' WHERE NUMMER = 1257153 AND NAME = 'Heimerwegwiesen 56'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Neuhausen', STRASSE = 'Hintere Dorfstraße', HAUSNUMMER = '19/1' WHERE NUMMER = 1374753 AND NAME = 'Hintere Dorfstraße 19/1'")))
				{
					bNachbearbeitungFehler = true;
				}
				// HAUSNUMMER is written with a lower-case letter although the name in the filter
				// has an upper-case one. The filter must keep the stored spelling, while the
				// written value does not depend on it.
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Mellenor', STRASSE = 'Hohholzweg', HAUSNUMMER = '27b' WHERE NUMMER = 1374156 AND NAME = 'Hohholzweg 27B'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Mellenor', STRASSE = 'Im Altgefäll', HAUSNUMMER = '4' WHERE NUMMER = 1442302 AND NAME = 'Im Altgefäll 4'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Kastanienweg', HAUSNUMMER = '6' WHERE NUMMER = 1460138 AND NAME = 'Kastanienweg 6'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Mellenor', STRASSE = 'Marie-Curie-Weg', HAUSNUMMER = '5' WHERE NUMMER = 1375866 AND NAME = 'Marie-Curie-Weg 5'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Mühlstraße', HAUSNUMMER = '11/1' WHERE NUMMER = 1455215 AND NAME = 'Mühlstraße 11/1'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Neuhausen', STRASSE = 'Neuhausener Straße', HAUSNUMMER = '1' WHERE NUMMER = 1374458 AND NAME = 'Neuhausener Straße 1'")))
				{
					bNachbearbeitungFehler = true;
				}
				// This node and the one before have names that differ only by a suffix after the
				// house number. Each is addressed separately by NUMMER and NAME and gets its own
				// house number.
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Neuhausen', STRASSE = 'Neuhausener Straße', HAUSNUMMER = '1/1' WHERE NUMMER = 1374463 AND NAME = 'Neuhausener Straße 1/1'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Mellenor', STRASSE = 'Oberer Hardweg', HAUSNUMMER = '12' WHERE NUMMER = 1355750 AND NAME = 'Oberer Hardweg 12'")))
				{
					bNachbearbeitungFehler = true;
				}
				// The street and house number written here are not taken from the name text, which
				// is spelled differently and has extra text after the number. Only the filter uses
				// the name as stored.
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Mellenor', STRASSE = 'Rastatter Straße', HAUSNUMMER = '15' WHERE NUMMER = 1212048 AND NAME = 'Raststatter Str. 15 Fa.Admedes'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Rosenstraße', HAUSNUMMER = '14' WHERE NUMMER = 1295183 AND NAME = 'Rosenstraße 14'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Rosenstraße', HAUSNUMMER = '5' WHERE NUMMER = 1442378 AND NAME = 'Rosenstraße 5'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Rosenstraße', HAUSNUMMER = '6' WHERE NUMMER = 1295139 AND NAME = 'Rosenstraße 6'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Rosenstraße', HAUSNUMMER = '7' WHERE NUMMER = 1295152 AND NAME = 'Rosenstraße 7'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Rosenstraße', HAUSNUMMER = '9' WHERE NUMMER = 1295165 AND NAME = 'Rosenstraße 9'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Mellenor', STRASSE = 'Schubertstraße', HAUSNUMMER = '8' WHERE NUMMER = 1450992 AND NAME = 'Schaubertstraße 8'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Mellenor', STRASSE = 'Schubertstraße', HAUSNUMMER = '8/1' WHERE NUMMER = 1375115 AND NAME = 'Schaubertstraße 8/1'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Schauinslandstraße', HAUSNUMMER = '10' WHERE NUMMER = 1451221 AND NAME = 'Schauinslandstraße 10'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Schauinslandstraße', HAUSNUMMER = '12' WHERE NUMMER = 1449581 AND NAME = 'Schauinslandstraße 12'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Schauinslandstraße', HAUSNUMMER = '14' WHERE NUMMER = 1449527 AND NAME = 'Schauinslandstraße 14'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Schauinslandstraße', HAUSNUMMER = '18' WHERE NUMMER = 1435574 AND NAME = 'Schauinslandstraße 18'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Schauinslandstraße', HAUSNUMMER = '20' WHERE NUMMER = 1435538 AND NAME = 'Schauinslandstraße 20'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Schauinslandstraße', HAUSNUMMER = '22' WHERE NUMMER = 1435597 AND NAME = 'Schauinslandstraße 22'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Schauinslandstraße', HAUSNUMMER = '32' WHERE NUMMER = 1449563 AND NAME = 'Schauinslandstraße 32'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Schauinslandstraße', HAUSNUMMER = '6' WHERE NUMMER = 1449491 AND NAME = 'Schauinslandstraße 6'")))
				{
					bNachbearbeitungFehler = true;
				}
				// The name in the filter uses an abbreviated street form, while STRASSE gets the
				// full form. That is the same form the name normalisation above produces for this
				// abbreviation.
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Neuhausen', STRASSE = 'Schellbronner Straße', HAUSNUMMER = '10' WHERE NUMMER = 1373760 AND NAME = 'Schellbronnerstr. 10'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Stadelbachstraße', HAUSNUMMER = '1' WHERE NUMMER = 1455359 AND NAME = 'Stadelbachstraße 1'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Stadelbachstraße', HAUSNUMMER = '10' WHERE NUMMER = 1455431 AND NAME = 'Stadelbachstraße 10'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Stadelbachstraße', HAUSNUMMER = '13' WHERE NUMMER = 1455341 AND NAME = 'Stadelbachstraße 13'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Stadelbachstraße', HAUSNUMMER = '18' WHERE NUMMER = 1460079 AND NAME = 'Stadelbachstraße 18'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Stadelbachstraße', HAUSNUMMER = '2' WHERE NUMMER = 1455323 AND NAME = 'Stadelbachstraße 2'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Stadelbachstraße', HAUSNUMMER = '20' WHERE NUMMER = 1460097 AND NAME = 'Stadelbachstraße 20'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Stadelbachstraße', HAUSNUMMER = '31' WHERE NUMMER = 1460151 AND NAME = 'Stadelbachstraße 31'")))
				{
					bNachbearbeitungFehler = true;
				}
				// In this run of nodes, the written street has a blank where the name has none.
				// STRASSE comes from the literal, not from NAME.
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Neuhausen', STRASSE = 'Steinegger Straße', HAUSNUMMER = '12' WHERE NUMMER = 1426617 AND NAME = 'Steineggerstraße 12'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Neuhausen', STRASSE = 'Steinegger Straße', HAUSNUMMER = '15' WHERE NUMMER = 1211314 AND NAME = 'Steineggerstraße 15'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Neuhausen', STRASSE = 'Steinegger Straße', HAUSNUMMER = '19' WHERE NUMMER = 1211362 AND NAME = 'Steineggerstraße 19'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Neuhausen', STRASSE = 'Steinegger Straße', HAUSNUMMER = '21' WHERE NUMMER = 1269366 AND NAME = 'Steineggerstraße 21'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Neuhausen', STRASSE = 'Steinegger Straße', HAUSNUMMER = '21/1' WHERE NUMMER = 1270476 AND NAME = 'Steineggerstraße 21/1'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Neuhausen', STRASSE = 'Steinegger Straße', HAUSNUMMER = '23' WHERE NUMMER = 1216322 AND NAME = 'Steineggerstraße 23'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Neuhausen', STRASSE = 'Steinegger Straße', HAUSNUMMER = '25' WHERE NUMMER = 1225042 AND NAME = 'Steineggerstraße 25'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Neuhausen', STRASSE = 'Steinegger Straße', HAUSNUMMER = '27' WHERE NUMMER = 1211375 AND NAME = 'Steineggerstraße 27'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Neuhausen', STRASSE = 'Steinegger Straße', HAUSNUMMER = '29' WHERE NUMMER = 1211326 AND NAME = 'Steineggerstraße 29'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Neuhausen', STRASSE = 'Steinegger Straße', HAUSNUMMER = '3' WHERE NUMMER = 1211392 AND NAME = 'Steineggerstraße 3'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Neuhausen', STRASSE = 'Steinegger Straße', HAUSNUMMER = '31' WHERE NUMMER = 1255361 AND NAME = 'Steineggerstraße 31'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Neuhausen', STRASSE = 'Steinegger Straße', HAUSNUMMER = '33' WHERE NUMMER = 1283130 AND NAME = 'Steineggerstraße 33'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Neuhausen', STRASSE = 'Steinegger Straße', HAUSNUMMER = '7' WHERE NUMMER = 1211386 AND NAME = 'Steineggerstraße 7'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Talstraße', HAUSNUMMER = '11' WHERE NUMMER = 1454385 AND NAME = 'Talstraße 11'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Talstraße', HAUSNUMMER = '12' WHERE NUMMER = 1453167 AND NAME = 'Talstraße 12'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Talstraße', HAUSNUMMER = '15' WHERE NUMMER = 1453185 AND NAME = 'Talstraße 15'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Talstraße', HAUSNUMMER = '3' WHERE NUMMER = 1453149 AND NAME = 'Talstraße 3'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Talstraße', HAUSNUMMER = '4' WHERE NUMMER = 1453239 AND NAME = 'Talstraße 4'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Talstraße', HAUSNUMMER = '5' WHERE NUMMER = 1453095 AND NAME = 'Talstraße 5'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Talstraße', HAUSNUMMER = '6' WHERE NUMMER = 1453257 AND NAME = 'Talstraße 6'")))
				{
					bNachbearbeitungFehler = true;
				}
				// The literal supplies the full street and the number separately, so the result
				// does not depend on splitting the compact name text.
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Tiefenbronner Straße', HAUSNUMMER = '16' WHERE NUMMER = 1231898 AND NAME = 'Tiefenbronnerstr.16'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Turnfeldstraße', HAUSNUMMER = '10' WHERE NUMMER = 1424090 AND NAME = 'Turnfeldstraße 10'")))
				{
					bNachbearbeitungFehler = true;
				}
				// For names with text after the house number, only the number is written. The
				// extra text stays in NAME and is not copied to any address column.
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Ispringen', STRASSE = 'Turnstraße', HAUSNUMMER = '35' WHERE NUMMER = 1375079 AND NAME = 'Turnstraße 35 FFW/Bauhof'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Ispringen', STRASSE = 'Turnstraße', HAUSNUMMER = '50' WHERE NUMMER = 1375043 AND NAME = 'Turnstraße 50 Hallenbad'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Ispringen', STRASSE = 'Turnstraße', HAUSNUMMER = '50' WHERE NUMMER = 1375025 AND NAME = 'Turnstraße 50 Kindergarten'")))
				{
					bNachbearbeitungFehler = true;
				}
				// Three nodes end up with the same street and house number. They stay
				// distinguishable through NUMMER, NAME and ID_GUID, which these statements do not
				// change.
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Ispringen', STRASSE = 'Turnstraße', HAUSNUMMER = '50' WHERE NUMMER = 1375061 AND NAME = 'Turnstraße 50 Schule'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Wiesenstraße', HAUSNUMMER = '12' WHERE NUMMER = 1270528 AND NAME = 'Wiesenstraße 12'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Mellenor', STRASSE = 'Zum Obsthof ', HAUSNUMMER = '13' WHERE NUMMER = 1373747 AND NAME = 'Zum Obsthof 13'")))
				{
					bNachbearbeitungFehler = true;
				}
				// This starts the pattern for names that cover two addresses. The existing node
				// keeps its NUMMER and gets the first house number, and the INSERT that follows
				// adds a separate node for the second one.
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Mellenor', STRASSE = 'Kopernikusallee', HAUSNUMMER = '34' WHERE NUMMER = 1229065 AND NAME = 'Kopernikusallee 34+34a'")))
				{
					bNachbearbeitungFehler = true;
				}
				//Hinzufügen von LWL-Endverschlüssen in den Knotentabellen welche im E-Netz fehlen
				if (!SQLAusfuehren(String.Format("INSERT INTO T_LWL_KNOTEN (ID_PROJEKT,ID_GUID,NUMMER,NAME,TYP,BEMERKUNGEN,GEMEINDE,STRASSE,HAUSNUMMER) VALUES((SELECT ID_GUID FROM T_LWL_PROJEKTE WHERE NAME = 'Stadtwerke Mellenor'),RAWTOHEX(SYS_GUID()),1229069,'Kopernikusallee 34a','5','Per Migration von SYVELIO eingefügt','Mellenor','Kopernikusallee','34a')")))
				{
					// Reached when the inserted node could not be stored. ID_PROJEKT comes from a
					// scalar subquery on T_LWL_PROJEKTE by name: if no project has that name the
					// column gets NULL, and if several do, Oracle rejects the subquery and the
					// insert fails. ID_GUID comes from SYS_GUID, turned into hexadecimal text by
					// RAWTOHEX, so each run produces a new value.
					bNachbearbeitungFehler = true;
				}
				// The same split pattern follows: the node whose name spans a range is narrowed to
				// its first house number before its partner node is inserted.
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Tiefenbronn', STRASSE = 'Lucas-Moser-Straße', HAUSNUMMER = '9' WHERE NUMMER = 1446679 AND NAME = 'Lucas-Moser-Straße 9-11'")))
				{
					bNachbearbeitungFehler = true;
				}
				// TYP '5' is written directly, so the new node belongs to the same set as the
				// nodes typed above. Its NUMMER is a fixed literal, and BEMERKUNGEN marks the row
				// as inserted by this step.
				if (!SQLAusfuehren(String.Format("INSERT INTO T_LWL_KNOTEN (ID_PROJEKT,ID_GUID,NUMMER,NAME,TYP,BEMERKUNGEN,GEMEINDE,STRASSE,HAUSNUMMER) VALUES((SELECT ID_GUID FROM T_LWL_PROJEKTE WHERE NAME = 'Stadtwerke Mellenor'),RAWTOHEX(SYS_GUID()),1446683,'Lucas-Moser-Straße 11','5','Per Migration von SYVELIO eingefügt','Tiefenbronn','Lucas-Moser-Straße','11')")))
				{
					// Nothing in the INSERT checks for an existing row with the same NUMMER, so
					// every call of the method issues it again.
					bNachbearbeitungFehler = true;
				}
				// The UPDATE and the INSERT of each pair are separate statements. If one fails the
				// other still runs, so the pair can end up only half applied, and only the false
				// return value shows it.
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Mellenor', STRASSE = 'Östliche Karl-Friedrich-Straße', HAUSNUMMER = '92' WHERE NUMMER = 1210877 AND NAME = 'Östliche K-F-Straße 92-94'")))
				{
					bNachbearbeitungFehler = true;
				}
				// The new rows are inserted after the derived address updates, so they never go
				// through the name matching. All their address columns come from the literals.
				if (!SQLAusfuehren(String.Format("INSERT INTO T_LWL_KNOTEN (ID_PROJEKT,ID_GUID,NUMMER,NAME,TYP,BEMERKUNGEN,GEMEINDE,STRASSE,HAUSNUMMER) VALUES((SELECT ID_GUID FROM T_LWL_PROJEKTE WHERE NAME = 'Stadtwerke Mellenor'),RAWTOHEX(SYS_GUID()),1210880,'Östliche K-F-Straße 94','5','Per Migration von SYVELIO eingefügt','Mellenor','Östliche Karl-Friedrich-Straße','94')")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Mellenor', STRASSE = 'Turnstraße', HAUSNUMMER = '2' WHERE NUMMER = 1210810 AND NAME = 'Turnstraße 2-4'")))
				{
					bNachbearbeitungFehler = true;
				}
				// The inserted name contains only the second house number, unlike the original
				// name, so the two nodes can be told apart by NAME as well as by NUMMER.
				if (!SQLAusfuehren(String.Format("INSERT INTO T_LWL_KNOTEN (ID_PROJEKT,ID_GUID,NUMMER,NAME,TYP,BEMERKUNGEN,GEMEINDE,STRASSE,HAUSNUMMER) VALUES((SELECT ID_GUID FROM T_LWL_PROJEKTE WHERE NAME = 'Stadtwerke Mellenor'),RAWTOHEX(SYS_GUID()),1210812,'Turnstraße 4','5','Per Migration von SYVELIO eingefügt','Mellenor','Turnstraße','4')")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Mellenor', STRASSE = 'Weiherstraße ', HAUSNUMMER = '17' WHERE NUMMER = 1210834 AND NAME = 'Weiherstraße 17 und 19'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("INSERT INTO T_LWL_KNOTEN (ID_PROJEKT,ID_GUID,NUMMER,NAME,TYP,BEMERKUNGEN,GEMEINDE,STRASSE,HAUSNUMMER) VALUES((SELECT ID_GUID FROM T_LWL_PROJEKTE WHERE NAME = 'Stadtwerke Mellenor'),RAWTOHEX(SYS_GUID()),1210836,'Weiherstraße 19','5','Per Migration von SYVELIO eingefügt','Mellenor','Weiherstraße','19')")))
				{
					bNachbearbeitungFehler = true;
				}
				// The street is written in full, while the name in the filter has an extra blank
				// inside the street. The filter must match that stored text exactly.
				if (!SQLAusfuehren(String.Format("UPDATE T_LWL_KNOTEN SET GEMEINDE = 'Mellenor', STRASSE = 'Westliche Karl-Friedrich-Straße', HAUSNUMMER = '29' WHERE NUMMER = 1420557 AND NAME = 'Westliche Karl- Friedrich-Straße 29-31'")))
				{
					bNachbearbeitungFehler = true;
				}
				if (!SQLAusfuehren(String.Format("INSERT INTO T_LWL_KNOTEN (ID_PROJEKT,ID_GUID,NUMMER,NAME,TYP,BEMERKUNGEN,GEMEINDE,STRASSE,HAUSNUMMER) VALUES((SELECT ID_GUID FROM T_LWL_PROJEKTE WHERE NAME = 'Stadtwerke Mellenor'),RAWTOHEX(SYS_GUID()),1420561,'Westliche Karl-Friedrich-Straße 31','5','Per Migration von SYVELIO eingefügt','Mellenor','Westliche Karl-Friedrich-Straße','31')")))
				{
					// This is the last statement of the T_LWL_ branch. After it, control falls
					// through to the return with whatever the flag holds.
					bNachbearbeitungFehler = true;
				}
			}

			// Inverts the flag so that true means every statement in the chosen branch reported
			// success. The caller learns nothing about which statement failed.
			return !bNachbearbeitungFehler;
		}
	}
}
