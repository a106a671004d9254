/*
 * Loads two lists for the care list (Betreuungsliste) from the database. The first is the set of
 * editable columns, stored in m_Spalten. The second is the care entries, stored in m_Betreuungen.
 * Both queries go through m_FormHaupt.m_DB: SQLAbfrage runs the statement, and the rows are then
 * read from the shared Reader. The column list comes from the rows the current Windows user is
 * assigned to, unless m_fgAlleRechte is set or no row is found; in those cases a fixed default
 * list is used. The entry list leaves out every ID already held in m_Ids.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PrjObviro
{
	public partial class Betreuungsliste
	{
		/// <summary>
		/// Returns false only when one of the two queries fails; the failing SQL is logged first.
		/// In every other case it returns true, including when m_fgKeineRechte is set and both
		/// lists are left empty.
		/// </summary>
		private bool HoleDaten()
		{
			// Both lists are replaced on every call, so results from an earlier call never mix in.
			// After a false return they hold whatever was added before the failure.
			m_Spalten = new List<ImportSpalte>();
			m_Betreuungen = new List<Gebaeude>();

			// Without rights nothing is queried. The caller gets true with two empty lists, so an
			// empty result alone does not mean an error.
			if (!m_fgKeineRechte)
			{
				// The text in m_SQLSpalten is placed in front of this SELECT. The user name is
				// matched against BENUTZERKENNUNG after each single quote is doubled, so a name
				// like ab'c becomes ab''c inside the literal. The ORDER BY on SORTIERUNG sets the
				// order in which the columns are added below.
				string sSQL = m_SQLSpalten + string.Format(@"
SELECT
  p.ID_GUID,
  b.SPALTE,
  s.SORTIERUNG
FROM
  T_GEBAEUDE_PERSONEN p
  LEFT JOIN T_GEBAEUDE_BEARBEITUNG b ON b.ID_PERSON = p.ID_GUID
  LEFT JOIN V_SPALTEN s ON s.SPALTE = b.SPALTE
WHERE
  p.BENUTZERKENNUNG = '{0}'
ORDER BY
  s.SORTIERUNG
"								, Environment.UserName.Replace("'", "''"));
				// On failure the reader is closed if one exists, so the shared connection is not
				// left with an open reader before the early return.
				if (!m_FormHaupt.m_DB.SQLAbfrage(sSQL))
				{
					if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Daten einlesen fehlgeschlagen! SQL: " + sSQL));
					if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
					return false;
				}

				// The per-user branch runs only if the person query found rows and the user does
				// not have all rights. If no row is found, or m_fgAlleRechte is set, the else
				// branch adds the full default column set instead.
				if (m_FormHaupt.m_DB.Reader.HasRows && !m_fgAlleRechte)
				{
					while (m_FormHaupt.m_DB.Reader.Read())
					{
						// Each row gives one column name, trimmed of padding. Because of the LEFT
						// JOIN, a person with no row in T_GEBAEUDE_BEARBEITUNG still yields a row,
						// but its SPALTE is empty. Such a row matches no branch below and adds
						// nothing.
						string sSpalte = m_FormHaupt.m_DB.Reader["SPALTE"].ToString().Trim();

						// Each known database column becomes an ImportSpalte holding its column
						// name, a display label and a colour. Names not listed here are skipped
						// silently. A name that appears in two rows is added twice. Branches that
						// test !m_fgNurBetreuer hide general building data when the user may only
						// see carer columns; the people columns stay visible either way.
						if (sSpalte == "GEBAEUDE_BETREUUNGSSCHWERPUNKT" && !m_fgNurBetreuer)
							m_Spalten.Add(new ImportSpalte("GEBAEUDE_BETREUUNGSSCHWERPUNKT", "Betreuungsschwerpunkt", Color.FromArgb(206, 206, 255)));

						else if (sSpalte == "BETRIEB_BEZ" && !m_fgNurBetreuer)
							m_Spalten.Add(new ImportSpalte("BETRIEB_BEZ", "Betriebsbezeichnung", Color.FromArgb(206, 206, 255)));

						else if (sSpalte == "BETRIEB_BEZ_BEMERKUNG" && !m_fgNurBetreuer)
							m_Spalten.Add(new ImportSpalte("BETRIEB_BEZ_BEMERKUNG", "Bemerkung Betriebsbezeichnung", Color.FromArgb(206, 206, 255)));

						else if (sSpalte == "GEBAEUDE_BETREIBER" && !m_fgNurBetreuer)
							m_Spalten.Add(new ImportSpalte("GEBAEUDE_BETREIBER", "Gebäude - Betreiber", Color.FromArgb(206, 206, 255)));

						else if (sSpalte == "TYP" && !m_fgNurBetreuer)
							m_Spalten.Add(new ImportSpalte("TYP", "Typ", Color.FromArgb(206, 206, 255)));

						else if (sSpalte == "BETRIEB_LEITER")
							m_Spalten.Add(new ImportSpalte("BETRIEB_LEITER", "Betriebsleiter", Color.FromArgb(206, 206, 255)));

						else if (sSpalte == "KOO_HKS")
							m_Spalten.Add(new ImportSpalte("KOO_HKS", "Technischer Koordinator des Betriebes", Color.FromArgb(206, 206, 255)));

						else if (sSpalte == "BETRIEB_ING")
							m_Spalten.Add(new ImportSpalte("BETRIEB_ING", "Betriebsingenieur", Color.FromArgb(206, 206, 255)));

						else if (sSpalte == "SM_EAP")
							m_Spalten.Add(new ImportSpalte("SM_EAP", "Betriebsingenieursassistenten", Color.FromArgb(206, 206, 255)));

						else if (sSpalte == "BETRIEB_PLANGRUPPE_IH" && !m_fgNurBetreuer)
							m_Spalten.Add(new ImportSpalte("BETRIEB_PLANGRUPPE_IH", "IH-Planergruppe des Betriebes", Color.FromArgb(206, 206, 255)));

						else if (sSpalte == "T3_MELDUNG_ANLEGEN" && !m_fgNurBetreuer)
							m_Spalten.Add(new ImportSpalte("T3_MELDUNG_ANLEGEN", "Fachgewerkbeauftragung SM-ER für Laborbereiche: T3-Meldung anlegen", Color.FromArgb(206, 206, 255)));

						else if (sSpalte == "SPARTEN" && !m_fgNurBetreuer)
							m_Spalten.Add(new ImportSpalte("SPARTEN", "Businessektor", Color.FromArgb(206, 206, 255)));

						else if (sSpalte == "SM_ETE")
							m_Spalten.Add(new ImportSpalte("SM_ETE", "Betriebl. Ansprechpartner für die Elektrosicherheit", Color.FromArgb(168, 168, 168)));

						else if (sSpalte == "ELEKTR_ANLAG_VERANTW")
							m_Spalten.Add(new ImportSpalte("ELEKTR_ANLAG_VERANTW", "Elektro-Anlagenverantwortliche", Color.FromArgb(132, 198, 217)));

						else if (sSpalte == "SM_EAP_VERTR")
							m_Spalten.Add(new ImportSpalte("SM_EAP_VERTR", "Betriebsbetreuer", Color.FromArgb(132, 198, 217)));

						else if (sSpalte == "EMR_WERK")
							m_Spalten.Add(new ImportSpalte("EMR_WERK", "EMR Werkstatt", Color.FromArgb(132, 198, 217)));

						else if (sSpalte == "EUB_W")
							m_Spalten.Add(new ImportSpalte("EUB_W", "TGA-Werkstatt", Color.FromArgb(132, 198, 217)));

						else if (sSpalte == "EMSR_FLK")
							m_Spalten.Add(new ImportSpalte("EMSR_FLK", "EMSR-Koordinator", Color.FromArgb(132, 198, 217)));

						else if (sSpalte == "SM_EAA_VERTR")
							m_Spalten.Add(new ImportSpalte("SM_EAA_VERTR", "TGA-Koordinator", Color.FromArgb(132, 198, 217)));

						else if (sSpalte == "SM_EAA")
							m_Spalten.Add(new ImportSpalte("SM_EAA", "Indu-Koordinator", Color.FromArgb(132, 198, 217)));

						else if (sSpalte == "SM_EA")
							m_Spalten.Add(new ImportSpalte("SM_EA", "IH-Betreuer", Color.FromArgb(132, 198, 217)));

						else if (sSpalte == "EMSR_PL")
							m_Spalten.Add(new ImportSpalte("EMSR_PL", "EMSR-Planer", Color.FromArgb(132, 198, 217)));

						else if (sSpalte == "EBH")
							m_Spalten.Add(new ImportSpalte("EBH", "HKLS-Planer", Color.FromArgb(132, 198, 217)));

						else if (sSpalte == "ELT_ENG")
							m_Spalten.Add(new ImportSpalte("ELT_ENG", "ELT-Planer", Color.FromArgb(132, 198, 217)));

						else if (sSpalte == "GA_PL")
							m_Spalten.Add(new ImportSpalte("GA_PL", "GA-Planer", Color.FromArgb(132, 198, 217)));

						else if (sSpalte == "HB_PL")
							m_Spalten.Add(new ImportSpalte("HB_PL", "Hochbau-Planer", Color.FromArgb(132, 198, 217)));

						else if (sSpalte == "EBA_E")
							m_Spalten.Add(new ImportSpalte("EBA_E", "***PLS-Betreuer", Color.FromArgb(132, 198, 217)));

						else if (sSpalte == "SAP_GEW" && !m_fgNurBetreuer)
							m_Spalten.Add(new ImportSpalte("SAP_GEW", "SAP-Gewerk", Color.FromArgb(132, 198, 217)));

						else if (sSpalte == "EBS")
							m_Spalten.Add(new ImportSpalte("EBS", "Sicherheitstechnik/Kommunikationstechnik Ingenieure", Color.FromArgb(255, 187, 119)));

						else if (sSpalte == "KST" && !m_fgNurBetreuer)
							m_Spalten.Add(new ImportSpalte("KST", "Kostenstelle", Color.FromArgb(255, 255, 106)));

						else if (sSpalte == "PORTFOLIO_MANAGER")
							m_Spalten.Add(new ImportSpalte("PORTFOLIO_MANAGER", "Portfolio Manager", Color.FromArgb(255, 255, 106)));

						else if (sSpalte == "OBJECT_MANAGER")
							m_Spalten.Add(new ImportSpalte("OBJECT_MANAGER", "Object Manager", Color.FromArgb(255, 255, 106)));

						else if (sSpalte == "SM_SPB")
							m_Spalten.Add(new ImportSpalte("SM_SPB", "Baubetreuer", Color.FromArgb(255, 255, 106)));

						else if (sSpalte == "APP_MAN")
							m_Spalten.Add(new ImportSpalte("APP_MAN", "Approval Management", Color.FromArgb(255, 255, 106)));

						else if (sSpalte == "SAP_KNOTEN" && !m_fgNurBetreuer)
							m_Spalten.Add(new ImportSpalte("SAP_KNOTEN", "SAP Knoten", Color.FromArgb(255, 255, 106)));

						else if (sSpalte == "CLUSTER" && !m_fgNurBetreuer)
							m_Spalten.Add(new ImportSpalte("CLUSTER", "Cluster FS=Full Service SC=Shell & Core LH=Leashold", Color.FromArgb(255, 255, 106)));

						else if (sSpalte == "BETREIBERMODELL" && !m_fgNurBetreuer)
							m_Spalten.Add(new ImportSpalte("BETREIBERMODELL", "Betreibermodell intern", Color.FromArgb(255, 255, 106)));

						else if (sSpalte == "BETREIBERMODELL_EXTERN" && !m_fgNurBetreuer)
							m_Spalten.Add(new ImportSpalte("BETREIBERMODELL_EXTERN", "Betreibermodell extern", Color.FromArgb(255, 255, 106)));

						else if (sSpalte == "GEBAEUDEART" && !m_fgNurBetreuer)
							m_Spalten.Add(new ImportSpalte("GEBAEUDEART", "Gebäudeart", Color.FromArgb(255, 255, 106)));

						else if (sSpalte == "KOMMENTAR1" && !m_fgNurBetreuer)
							m_Spalten.Add(new ImportSpalte("KOMMENTAR1", "Kommentar", Color.FromArgb(255, 255, 106)));

						else if (sSpalte == "BRANDSCHUTZ_ING")
							m_Spalten.Add(new ImportSpalte("BRANDSCHUTZ_ING", "Brandschutzing.", Color.FromArgb(255, 168, 168)));

						else if (sSpalte == "EINTEILUNG_WERK" && !m_fgNurBetreuer)
							m_Spalten.Add(new ImportSpalte("EINTEILUNG_WERK", "Einteilung des Werkes in 1, 2 oder Infra", Color.FromArgb(185, 220, 255)));

						else if (sSpalte == "T1_RELEVANT" && !m_fgNurBetreuer)
							m_Spalten.Add(new ImportSpalte("T1_RELEVANT", "T1 Relevant", Color.FromArgb(185, 220, 255)));

						else if (sSpalte == "DOKU_VT_APA")
							m_Spalten.Add(new ImportSpalte("DOKU_VT_APA", "Ansprechpartner Dokumentation Verfahrenstechnik", Color.FromArgb(176, 255, 216)));

						else if (sSpalte == "DOKU_VT_VERTR")
							m_Spalten.Add(new ImportSpalte("DOKU_VT_VERTR", "Vertreter Dokumentation Verfahrenstechnik", Color.FromArgb(176, 255, 216)));

						else if (sSpalte == "DOKU_VT_ANLAG" && !m_fgNurBetreuer)
							m_Spalten.Add(new ImportSpalte("DOKU_VT_ANLAG", "Anlage(n) Dokumentation Verfahrenstechnik", Color.FromArgb(176, 255, 216)));

						else if (sSpalte == "DOKU_ELEKTRO_APA")
							m_Spalten.Add(new ImportSpalte("DOKU_ELEKTRO_APA", "Ansprechpartner Dokumentation Elektro", Color.FromArgb(176, 255, 216)));

						else if (sSpalte == "DOKU_TGA_APA")
							m_Spalten.Add(new ImportSpalte("DOKU_TGA_APA", "Ansprechpartner Dokumentation TGA", Color.FromArgb(176, 255, 216)));

						else if (sSpalte == "MRE_KOORD")
							m_Spalten.Add(new ImportSpalte("MRE_KOORD", "MRE Koordinator/Firma", Color.FromArgb(255, 168, 168)));

						else if (sSpalte == "VIP_RAEUME" && !m_fgNurBetreuer)
							m_Spalten.Add(new ImportSpalte("VIP_RAEUME", "Räume mit VIP-Status", Color.FromArgb(255, 168, 168)));
					}
					// The reader is closed once every column row has been read, before the second
					// query reuses m_FormHaupt.m_DB.
					if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
				}
				else
				{
					// This default list must match the chain in the loop above: the same names,
					// labels, colours and m_fgNurBetreuer conditions. A column added or changed in
					// one place has to be changed in the other, or users with and without a
					// personal column set will see different grids. Here the order is fixed by
					// these lines, not by SORTIERUNG.
					if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("GEBAEUDE_BETREUUNGSSCHWERPUNKT", "Betreuungsschwerpunkt", Color.FromArgb(206, 206, 255)));
					if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("BETRIEB_BEZ", "Betriebsbezeichnung", Color.FromArgb(206, 206, 255)));
					if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("BETRIEB_BEZ_BEMERKUNG", "Bemerkung Betriebsbezeichnung", Color.FromArgb(206, 206, 255)));
					if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("GEBAEUDE_BETREIBER", "Gebäude - Betreiber", Color.FromArgb(206, 206, 255)));
					if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("TYP", "Typ", Color.FromArgb(206, 206, 255)));

					// These four people columns carry no m_fgNurBetreuer check, so they appear
					// even for a carer-only user.
					m_Spalten.Add(new ImportSpalte("BETRIEB_LEITER", "Betriebsleiter", Color.FromArgb(206, 206, 255)));
					m_Spalten.Add(new ImportSpalte("KOO_HKS", "Technischer Koordinator des Betriebes", Color.FromArgb(206, 206, 255)));
					m_Spalten.Add(new ImportSpalte("BETRIEB_ING", "Betriebsingenieur", Color.FromArgb(206, 206, 255)));
					m_Spalten.Add(new ImportSpalte("SM_EAP", "Betriebsingenieursassistenten", Color.FromArgb(206, 206, 255)));
					if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("BETRIEB_PLANGRUPPE_IH", "IH-Planergruppe des Betriebes", Color.FromArgb(206, 206, 255)));
					if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("T3_MELDUNG_ANLEGEN", "Fachgewerkbeauftragung SM-ER für Laborbereiche: T3-Meldung anlegen", Color.FromArgb(206, 206, 255)));
					if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("SPARTEN", "Businessektor", Color.FromArgb(206, 206, 255)));

					// This column and the group below carry their own colour, matching the colours
					// used for the same names in the per-user chain.
					m_Spalten.Add(new ImportSpalte("SM_ETE", "Betriebl. Ansprechpartner für die Elektrosicherheit", Color.FromArgb(168, 168, 168)));

					m_Spalten.Add(new ImportSpalte("ELEKTR_ANLAG_VERANTW", "Elektro-Anlagenverantwortliche", Color.FromArgb(132, 198, 217)));
					m_Spalten.Add(new ImportSpalte("SM_EAP_VERTR", "Betriebsbetreuer", Color.FromArgb(132, 198, 217)));
					m_Spalten.Add(new ImportSpalte("EMR_WERK", "EMR Werkstatt", Color.FromArgb(132, 198, 217)));
					m_Spalten.Add(new ImportSpalte("EUB_W", "TGA-Werkstatt", Color.FromArgb(132, 198, 217)));
					m_Spalten.Add(new ImportSpalte("EMSR_FLK", "EMSR-Koordinator", Color.FromArgb(132, 198, 217)));
					m_Spalten.Add(new ImportSpalte("SM_EAA_VERTR", "TGA-Koordinator", Color.FromArgb(132, 198, 217)));
					m_Spalten.Add(new ImportSpalte("SM_EAA", "Indu-Koordinator", Color.FromArgb(132, 198, 217)));
					m_Spalten.Add(new ImportSpalte("SM_EA", "IH-Betreuer", Color.FromArgb(132, 198, 217)));

					m_Spalten.Add(new ImportSpalte("EMSR_PL", "EMSR-Planer", Color.FromArgb(132, 198, 217)));
					m_Spalten.Add(new ImportSpalte("EBH", "HKLS-Planer", Color.FromArgb(132, 198, 217)));
					m_Spalten.Add(new ImportSpalte("ELT_ENG", "ELT-Planer", Color.FromArgb(132, 198, 217)));
					m_Spalten.Add(new ImportSpalte("GA_PL", "GA-Planer", Color.FromArgb(132, 198, 217)));
					m_Spalten.Add(new ImportSpalte("HB_PL", "Hochbau-Planer", Color.FromArgb(132, 198, 217)));
					m_Spalten.Add(new ImportSpalte("EBA_E", "***PLS-Betreuer", Color.FromArgb(132, 198, 217)));
					// SAP_GEW is the only column in this colour group that is hidden for
					// carer-only users, as in the loop.
					if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("SAP_GEW", "SAP-Gewerk", Color.FromArgb(132, 198, 217)));

					m_Spalten.Add(new ImportSpalte("EBS", "Sicherheitstechnik/Kommunikationstechnik Ingenieure", Color.FromArgb(255, 187, 119)));

					// KST and the following fields of this colour group alternate between always
					// shown and shown only without m_fgNurBetreuer. The pattern copies the loop
					// entry for entry.
					if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("KST", "Kostenstelle", Color.FromArgb(255, 255, 106)));
					m_Spalten.Add(new ImportSpalte("PORTFOLIO_MANAGER", "Portfolio Manager", Color.FromArgb(255, 255, 106)));
					m_Spalten.Add(new ImportSpalte("OBJECT_MANAGER", "Object Manager", Color.FromArgb(255, 255, 106)));
					m_Spalten.Add(new ImportSpalte("SM_SPB", "Baubetreuer", Color.FromArgb(255, 255, 106)));
					m_Spalten.Add(new ImportSpalte("APP_MAN", "Approval Management", Color.FromArgb(255, 255, 106)));
					if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("SAP_KNOTEN", "SAP Knoten", Color.FromArgb(255, 255, 106)));
					if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("CLUSTER", "Cluster FS=Full Service SC=Shell & Core LH=Leashold", Color.FromArgb(255, 255, 106)));
					if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("BETREIBERMODELL", "Betreibermodell intern", Color.FromArgb(255, 255, 106)));
					if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("BETREIBERMODELL_EXTERN", "Betreibermodell extern", Color.FromArgb(255, 255, 106)));
					if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("GEBAEUDEART", "Gebäudeart", Color.FromArgb(255, 255, 106)));
					if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("KOMMENTAR1", "Kommentar", Color.FromArgb(255, 255, 106)));

					// BRANDSCHUTZ_ING and MRE_KOORD share a colour but sit in different places in
					// the list. The order here follows the loop, not the colour.
					m_Spalten.Add(new ImportSpalte("BRANDSCHUTZ_ING", "Brandschutzing.", Color.FromArgb(255, 168, 168)));

					if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("EINTEILUNG_WERK", "Einteilung des Werkes in 1, 2 oder Infra", Color.FromArgb(185, 220, 255)));
					if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("T1_RELEVANT", "T1 Relevant", Color.FromArgb(185, 220, 255)));
					// Of the documentation columns, only DOKU_VT_ANLAG depends on m_fgNurBetreuer.
					m_Spalten.Add(new ImportSpalte("DOKU_VT_APA", "Ansprechpartner Dokumentation Verfahrenstechnik", Color.FromArgb(176, 255, 216)));
					m_Spalten.Add(new ImportSpalte("DOKU_VT_VERTR", "Vertreter Dokumentation Verfahrenstechnik", Color.FromArgb(176, 255, 216)));
					if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("DOKU_VT_ANLAG", "Anlage(n) Dokumentation Verfahrenstechnik", Color.FromArgb(176, 255, 216)));
					m_Spalten.Add(new ImportSpalte("DOKU_ELEKTRO_APA", "Ansprechpartner Dokumentation Elektro", Color.FromArgb(176, 255, 216)));
					m_Spalten.Add(new ImportSpalte("DOKU_TGA_APA", "Ansprechpartner Dokumentation TGA", Color.FromArgb(176, 255, 216)));

					m_Spalten.Add(new ImportSpalte("MRE_KOORD", "MRE Koordinator/Firma", Color.FromArgb(255, 168, 168)));
					if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("VIP_RAEUME", "Räume mit VIP-Status", Color.FromArgb(255, 168, 168)));
				}

				// Builds a comma-separated list of quoted IDs for the NOT IN filter. For m_Ids =
				// {"a", "b"} the result is 'a','b'. Single quotes inside an ID are doubled, just
				// as for the user name.
				string ids = "";
				foreach (string guid in m_Ids)
				{
					// ids is empty only before the first ID is added, so the first element gets no
					// leading comma. Every later element is prefixed with one.
					if (string.IsNullOrWhiteSpace(ids)) ids = "'" + guid.Replace("'", "''") + "'";
					else ids += ",'" + guid.Replace("'", "''") + "'";
				}

				// If m_Ids is empty, the condition is replaced by one that is always true, so no
				// entry is excluded.
				string s = string.Format(@"
SELECT
  b.ID_GUID,
  TRIM(b.LIEGENSCHAFT || ' ' || g.GEBAEUDENR || ' ' || b.GEBAEUDETEIL) AS BETREUUNG
FROM
  T_GEBAEUDE_BETREUUNG b
  LEFT JOIN T_GEBAEUDE g ON g.ID = b.ID_GEBAEUDE
WHERE
  {0}
ORDER BY
  b.LIEGENSCHAFT,
  regexp_substr(g.gebaeudenr,'[A-Z]+'),
  to_number(regexp_substr(g.gebaeudenr,'\d+') ),
  g.gebaeudenr,
  b.GEBAEUDETEIL NULLS FIRST
"								, string.IsNullOrEmpty(ids) ? "1 = 1" : "b.ID_GUID NOT IN (" + ids + ")");

				// The entry query labels each row as property, building number and building part
				// joined by spaces. It sorts by property, then the letter prefix of the building
				// number, then its numeric value, then the raw number, with rows that have no part
				// first. For example, building numbers A10, A2 and B1 on the same property come
				// out as A2, A10, B1, not in plain text order.
				if (!m_FormHaupt.m_DB.SQLAbfrage(s))
				{
					// As with the first query, a failure is logged with the full SQL and any open
					// reader is closed before returning false.
					if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Betreuungen einlesen fehlgeschlagen! SQL: " + s));
					if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
					return false;
				}

				// Each row becomes a Gebaeude whose ID holds the entry's ID_GUID. GEBAEUDENR holds
				// the combined BETREUUNG label, not the bare building number, so code that reads
				// GEBAEUDENR from these objects sees text such as property, number and part. The
				// list keeps the sort order of the query.
				if (m_FormHaupt.m_DB.Reader.HasRows)
				{
					while (m_FormHaupt.m_DB.Reader.Read())
					{
						var tempGeb = new Gebaeude() {
							ID = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString().Trim(),
							GEBAEUDENR = m_FormHaupt.m_DB.Reader["BETREUUNG"].ToString().Trim()
						};
						// Entries are appended in reader order. No duplicate check is done,
						// because each ID_GUID comes from its own row.
						m_Betreuungen.Add(tempGeb);
					}
					// The reader is closed after the last entry, so later database calls on
					// m_FormHaupt.m_DB start without an open reader from this method.
					if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
				}
			}
			// Reached both after a successful load and when m_fgKeineRechte skips all queries.
			return true;
		}
	}
}
