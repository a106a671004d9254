/*
 * Builds the list of columns the current Windows user may work on and stores it in m_Spalten, each
 * column carrying a database key, a display label and a background colour. The column set comes
 * from a query keyed on Environment.UserName, run through m_FormHaupt.m_DB and read through its
 * shared Reader. If m_fgAlleRechte is set or the query returns no rows, a fixed full set is used
 * instead. In both paths m_fgNurBetreuer removes a fixed subset of columns. Callers should use
 * m_Spalten only after a true return, because a failed query leaves the list empty and returns
 * false.
 */
using System;
using System.Collections.Generic;

namespace PrjObviro
{
    public partial class Betreuungsliste_Sicherug
    {
        /// <summary>
        /// Returns false only when the SQL query fails. Every other path returns true, even when
        /// m_Spalten ends up empty. m_FormHaupt.m_DB, m_SQLSpalten and the flags m_fgKeineRechte,
        /// m_fgAlleRechte and m_fgNurBetreuer must be set before the call.
        /// </summary>
        private bool HoleBerechtigungen()
        {
            // Stays false for the whole method. The outer test below therefore reduces to true,
            // and the branch choice at the reader depends only on HasRows and m_fgAlleRechte.
            bool fgAlleEinlesen = false;

            // A fresh list on every call, so columns from an earlier call never carry over. On the
            // failure return the caller sees this empty list.
            m_Spalten = new List<ImportSpalte>();

            // With fgAlleEinlesen false the conjunction is false and its negation true, so the
            // block runs whatever m_fgKeineRechte holds.
            if (!(m_fgKeineRechte && fgAlleEinlesen))
            {
                // The per-user query is appended after whatever m_SQLSpalten holds. It starts from
                // T_GEBAEUDE_PERSONEN, so a user with no person row yields no rows at all. A
                // person with no T_GEBAEUDE_BEARBEITUNG entry yields one row whose SPALTE is NULL.
                // Rows are ordered by SORTIERUNG, which sets the order of m_Spalten in the reading
                // loop. Single quotes in the user name are doubled so the literal stays closed,
                // e.g. a'b becomes 'a''b'.
                string SQLText = m_SQLSpalten + string.Format(
@"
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
", Environment.UserName.Replace("'", "''"));

                // SQLAbfrage reports success as a bool and leaves the result in m_DB.Reader, which
                // the rest of the method reads and closes. A false result ends the method here.
                if (!m_FormHaupt.m_DB.SQLAbfrage(SQLText))
                {
                    // Logging is optional: with no m_Log the failure shows only in the return
                    // value. The full SQL text goes into the entry so the failing statement can be
                    // seen.
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format(
@"      	  Betreuer einlesen fehlgeschlagen! SQL: " + SQLText));
                    }

                    // The null test covers a failure that left no reader. An existing reader is
                    // closed before returning, so the next query on m_DB does not meet an open
                    // one.
                    if (m_FormHaupt.m_DB.Reader != null)
                    {
                        m_FormHaupt.m_DB.Reader.Close();
                    }

                    // m_Spalten is still the empty list created above when this returns.
                    return false;
                }

                // The per-user list is built only when the query returned rows and m_fgAlleRechte
                // is not set. Every other case, including a user the query did not find at all,
                // goes to the else branch and gets the full fixed column set.
                if (m_FormHaupt.m_DB.Reader.HasRows && !fgAlleEinlesen && !m_fgAlleRechte)
                {
                    // Each row adds at most one column, so m_Spalten follows the SORTIERUNG order
                    // of the result. If the same SPALTE comes back in two rows, it is added twice.
                    while (m_FormHaupt.m_DB.Reader.Read())
                    {
                        // Trim strips surrounding spaces so the exact comparisons below can match.
                        // A NULL SPALTE arrives as DBNull, whose ToString is an empty string, so
                        // it matches no key.
                        string strSpalte = m_FormHaupt.m_DB.Reader["SPALTE"].ToString().Trim();

                        // The chain maps each known database key to its ImportSpalte with label
                        // and colour. The comparison is case-sensitive, and an unknown key falls
                        // through every branch and is ignored. Keys guarded by !m_fgNurBetreuer
                        // are skipped when that flag is set, even if the user holds them. Keys,
                        // labels, colours and guards mirror the fixed list in the else branch one
                        // for one, so a column added or changed in one place must be changed in
                        // the other too.
                        if (strSpalte == "GEBAEUDE_BETREUUNGSSCHWERPUNKT" && !m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("GEBAEUDE_BETREUUNGSSCHWERPUNKT", "Betreuungsschwerpunkt", System.Drawing.Color.FromArgb(206, 206, 255))); }
                        else if (strSpalte == "BETRIEB_BEZ" && !m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("BETRIEB_BEZ", "Betriebsbezeichnung", System.Drawing.Color.FromArgb(206, 206, 255))); }
                        else if (strSpalte == "BETRIEB_BEZ_BEMERKUNG" && !m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("BETRIEB_BEZ_BEMERKUNG", "Bemerkung Betriebsbezeichnung", System.Drawing.Color.FromArgb(206, 206, 255))); }
                        else if (strSpalte == "GEBAEUDE_BETREIBER" && !m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("GEBAEUDE_BETREIBER", "Gebäude - Betreiber", System.Drawing.Color.FromArgb(206, 206, 255))); }
                        else if (strSpalte == "TYP" && !m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("TYP", "Typ", System.Drawing.Color.FromArgb(206, 206, 255))); }
                        else if (strSpalte == "BETRIEB_LEITER") { m_Spalten.Add(new ImportSpalte("BETRIEB_LEITER", "Betriebsleiter", System.Drawing.Color.FromArgb(206, 206, 255))); }
                        else if (strSpalte == "BETRIEB_ING") { m_Spalten.Add(new ImportSpalte("BETRIEB_ING", "Betriebsingenieur", System.Drawing.Color.FromArgb(206, 206, 255))); }
                        else if (strSpalte == "BETRIEB_PLANGRUPPE_IH" && !m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("BETRIEB_PLANGRUPPE_IH", "IH-Planergruppe des Betriebes", System.Drawing.Color.FromArgb(206, 206, 255))); }
                        else if (strSpalte == "T3_MELDUNG_ANLEGEN" && !m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("T3_MELDUNG_ANLEGEN", "Fachgewerkbeauftragung SM-ER für Laborbereiche: T3-Meldung anlegen", System.Drawing.Color.FromArgb(206, 206, 255))); }
                        else if (strSpalte == "SPARTEN" && !m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("SPARTEN", "Businessektor", System.Drawing.Color.FromArgb(206, 206, 255))); }
                        else if (strSpalte == "KOO_HKS") { m_Spalten.Add(new ImportSpalte("KOO_HKS", "Koordinatoren HKLS", System.Drawing.Color.FromArgb(206, 206, 255))); }

                        else if (strSpalte == "SM_ETE") { m_Spalten.Add(new ImportSpalte("SM_ETE", "Betriebl. Ansprechpartner für die Elektrosicherheit", System.Drawing.Color.FromArgb(168, 168, 168))); }

                        else if (strSpalte == "SM_EAP") { m_Spalten.Add(new ImportSpalte("SM_EAP", "Chemie", System.Drawing.Color.FromArgb(132, 198, 217))); }
                        else if (strSpalte == "SM_EAP_VERTR") { m_Spalten.Add(new ImportSpalte("SM_EAP_VERTR", "SM-EAP-Vertreter", System.Drawing.Color.FromArgb(132, 198, 217))); }
                        else if (strSpalte == "SM_EAA") { m_Spalten.Add(new ImportSpalte("SM_EAA", "Pharma/Dist/Technika", System.Drawing.Color.FromArgb(132, 198, 217))); }
                        else if (strSpalte == "SM_EAA_VERTR") { m_Spalten.Add(new ImportSpalte("SM_EAA_VERTR", "SM-EAA-Vertreter", System.Drawing.Color.FromArgb(132, 198, 217))); }
                        else if (strSpalte == "EMR_WERK" && !m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("EMR_WERK", "EMR Werkstatt", System.Drawing.Color.FromArgb(132, 198, 217))); }
                        else if (strSpalte == "EMSR_FLK") { m_Spalten.Add(new ImportSpalte("EMSR_FLK", "EMSR-Fremd-Leistungs-Koordinator", System.Drawing.Color.FromArgb(132, 198, 217))); }
                        else if (strSpalte == "SAP_GEW" && !m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("SAP_GEW", "SAP-Gewerk", System.Drawing.Color.FromArgb(132, 198, 217))); }
                        else if (strSpalte == "SM_EA") { m_Spalten.Add(new ImportSpalte("SM_EA", "Elektrobetreuer Ingenieure", System.Drawing.Color.FromArgb(132, 198, 217))); }
                        else if (strSpalte == "ELEKTR_ANLAG_VERANTW") { m_Spalten.Add(new ImportSpalte("ELEKTR_ANLAG_VERANTW", "Elektro-Anlagenverantwortliche", System.Drawing.Color.FromArgb(132, 198, 217))); }

                        else if (strSpalte == "EBS") { m_Spalten.Add(new ImportSpalte("EBS", "Sicherheitstechnik/Kommunikationstechnik Ingenieure", System.Drawing.Color.FromArgb(255, 187, 119))); }
                        else if (strSpalte == "EBH") { m_Spalten.Add(new ImportSpalte("EBH", "HKLS-Ingenieure", System.Drawing.Color.FromArgb(255, 187, 119))); }
                        else if (strSpalte == "EBA_E") { m_Spalten.Add(new ImportSpalte("EBA_E", "Objektbetreuer", System.Drawing.Color.FromArgb(255, 187, 119))); }
                        else if (strSpalte == "ENERGIERAUM_PATEN" && !m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("ENERGIERAUM_PATEN", "Energieraum Paten", System.Drawing.Color.FromArgb(255, 187, 119))); }
                        else if (strSpalte == "EUB_W" && !m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("EUB_W", "Fremdleistung über TVBFL", System.Drawing.Color.FromArgb(255, 187, 119))); }
                        else if (strSpalte == "ELT_ENG") { m_Spalten.Add(new ImportSpalte("ELT_ENG", "Gebäudeautomation", System.Drawing.Color.FromArgb(255, 187, 119))); }

                        else if (strSpalte == "KST" && !m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("KST", "Kostenstelle", System.Drawing.Color.FromArgb(255, 255, 106))); }
                        else if (strSpalte == "PORTFOLIO_MANAGER") { m_Spalten.Add(new ImportSpalte("PORTFOLIO_MANAGER", "Portfolio Manager", System.Drawing.Color.FromArgb(255, 255, 106))); }
                        else if (strSpalte == "OBJECT_MANAGER") { m_Spalten.Add(new ImportSpalte("OBJECT_MANAGER", "Object Manager", System.Drawing.Color.FromArgb(255, 255, 106))); }
                        else if (strSpalte == "SM_SPB") { m_Spalten.Add(new ImportSpalte("SM_SPB", "Baubetreuer", System.Drawing.Color.FromArgb(255, 255, 106))); }
                        else if (strSpalte == "APP_MAN") { m_Spalten.Add(new ImportSpalte("APP_MAN", "Approval Management", System.Drawing.Color.FromArgb(255, 255, 106))); }
                        else if (strSpalte == "SAP_KNOTEN" && !m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("SAP_KNOTEN", "SAP Knoten", System.Drawing.Color.FromArgb(255, 255, 106))); }

                        else if (strSpalte == "CLUSTER" && !m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("CLUSTER", "Cluster FS=Full Service SC=Shell & Core LH=Leashold", System.Drawing.Color.FromArgb(255, 255, 106))); }
                        else if (strSpalte == "BETREIBERMODELL" && !m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("BETREIBERMODELL", "Betreibermodell intern", System.Drawing.Color.FromArgb(255, 255, 106))); }
                        else if (strSpalte == "BETREIBERMODELL_EXTERN" && !m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("BETREIBERMODELL_EXTERN", "Betreibermodell extern", System.Drawing.Color.FromArgb(255, 255, 106))); }
                        else if (strSpalte == "GEBAEUDEART" && !m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("GEBAEUDEART", "Gebäudeart", System.Drawing.Color.FromArgb(255, 255, 106))); }
                        else if (strSpalte == "KOMMENTAR1" && !m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("KOMMENTAR1", "Kommentar", System.Drawing.Color.FromArgb(255, 255, 106))); }

                        else if (strSpalte == "BRANDSCHUTZ_ING") { m_Spalten.Add(new ImportSpalte("BRANDSCHUTZ_ING", "Brandschutzing.", System.Drawing.Color.FromArgb(255, 168, 168))); }

                        else if (strSpalte == "EINTEILUNG_WERK" && !m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("EINTEILUNG_WERK", "Einteilung des Werkes in 1, 2 oder Infra", System.Drawing.Color.FromArgb(185, 220, 255))); }
                        else if (strSpalte == "T1_RELEVANT" && !m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("T1_RELEVANT", "T1 Relevant", System.Drawing.Color.FromArgb(185, 220, 255))); }

                        else if (strSpalte == "DOKU_VT_APA") { m_Spalten.Add(new ImportSpalte("DOKU_VT_APA", "Ansprechpartner Dokumentation Verfahrenstechnik", System.Drawing.Color.FromArgb(176, 255, 216))); }
                        else if (strSpalte == "DOKU_VT_VERTR") { m_Spalten.Add(new ImportSpalte("DOKU_VT_VERTR", "Vertreter Dokumentation Verfahrenstechnik", System.Drawing.Color.FromArgb(176, 255, 216))); }
                        else if (strSpalte == "DOKU_VT_ANLAG" && !m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("DOKU_VT_ANLAG", "Anlage(n) Dokumentation Verfahrenstechnik", System.Drawing.Color.FromArgb(176, 255, 216))); }
                        else if (strSpalte == "DOKU_ELEKTRO_APA") { m_Spalten.Add(new ImportSpalte("DOKU_ELEKTRO_APA", "Ansprechpartner Dokumentation Elektro", System.Drawing.Color.FromArgb(176, 255, 216))); }
                        else if (strSpalte == "DOKU_TGA_APA") { m_Spalten.Add(new ImportSpalte("DOKU_TGA_APA", "Ansprechpartner Dokumentation TGA", System.Drawing.Color.FromArgb(176, 255, 216))); }
                        else if (strSpalte == "MRE_KOORD") { m_Spalten.Add(new ImportSpalte("MRE_KOORD", "MRE Koordinator/Firma", System.Drawing.Color.FromArgb(255, 168, 168))); }
                        else if (strSpalte == "VIP_RAEUME" && !m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("VIP_RAEUME", "Räume mit VIP-Status", System.Drawing.Color.FromArgb(255, 168, 168))); }
                    }

                    // Closed once the loop has consumed all rows, leaving m_DB without an open
                    // reader for its next query.
                    if (m_FormHaupt.m_DB.Reader != null)
                    {
                        m_FormHaupt.m_DB.Reader.Close();
                    }
                }
                else // alle Rechte
                {
                    // Used when m_fgAlleRechte is set or the query returned no rows; the reader is
                    // not read here. No SORTIERUNG applies, so the order of these additions is the
                    // column order. Of the 48 entries, 23 are guarded by !m_fgNurBetreuer, so the
                    // list holds 48 columns normally and 25 when that flag is set.
                    if (!m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("GEBAEUDE_BETREUUNGSSCHWERPUNKT", "Betreuungsschwerpunkt", System.Drawing.Color.FromArgb(206, 206, 255))); }
                    if (!m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("BETRIEB_BEZ", "Betriebsbezeichnung", System.Drawing.Color.FromArgb(206, 206, 255))); }
                    if (!m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("BETRIEB_BEZ_BEMERKUNG", "Bemerkung Betriebsbezeichnung", System.Drawing.Color.FromArgb(206, 206, 255))); }
                    if (!m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("GEBAEUDE_BETREIBER", "Gebäude - Betreiber", System.Drawing.Color.FromArgb(206, 206, 255))); }
                    if (!m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("TYP", "Typ", System.Drawing.Color.FromArgb(206, 206, 255))); }
                    // Unguarded entries like this one are added whatever m_fgNurBetreuer holds.
                    m_Spalten.Add(new ImportSpalte("BETRIEB_LEITER", "Betriebsleiter", System.Drawing.Color.FromArgb(206, 206, 255)));
                    m_Spalten.Add(new ImportSpalte("BETRIEB_ING", "Betriebsingenieur", System.Drawing.Color.FromArgb(206, 206, 255)));
                    if (!m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("BETRIEB_PLANGRUPPE_IH", "IH-Planergruppe des Betriebes", System.Drawing.Color.FromArgb(206, 206, 255))); }
                    if (!m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("T3_MELDUNG_ANLEGEN", "Fachgewerkbeauftragung SM-ER für Laborbereiche: T3-Meldung anlegen", System.Drawing.Color.FromArgb(206, 206, 255))); }
                    if (!m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("SPARTEN", "Businessektor", System.Drawing.Color.FromArgb(206, 206, 255))); }
                    m_Spalten.Add(new ImportSpalte("KOO_HKS", "Koordinatoren HKLS", System.Drawing.Color.FromArgb(206, 206, 255)));

                    // Consecutive entries share one Color.FromArgb value, which is handed to
                    // ImportSpalte as that column's colour. This entry is the only one using the
                    // grey value.
                    m_Spalten.Add(new ImportSpalte("SM_ETE", "Betriebl. Ansprechpartner für die Elektrosicherheit", System.Drawing.Color.FromArgb(168, 168, 168)));

                    m_Spalten.Add(new ImportSpalte("SM_EAP", "Chemie", System.Drawing.Color.FromArgb(132, 198, 217)));
                    m_Spalten.Add(new ImportSpalte("SM_EAP_VERTR", "SM-EAP-Vertreter", System.Drawing.Color.FromArgb(132, 198, 217)));
                    m_Spalten.Add(new ImportSpalte("SM_EAA", "Pharma/Dist/Technika", System.Drawing.Color.FromArgb(132, 198, 217)));
                    m_Spalten.Add(new ImportSpalte("SM_EAA_VERTR", "SM-EAA-Vertreter", System.Drawing.Color.FromArgb(132, 198, 217)));
                    // EMR_WERK and SAP_GEW are the only guarded entries in this colour group. With
                    // m_fgNurBetreuer set, the group shrinks from nine columns to seven.
                    if (!m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("EMR_WERK", "EMR Werkstatt", System.Drawing.Color.FromArgb(132, 198, 217))); }
                    m_Spalten.Add(new ImportSpalte("EMSR_FLK", "EMSR-Fremd-Leistungs-Koordinator", System.Drawing.Color.FromArgb(132, 198, 217)));
                    if (!m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("SAP_GEW", "SAP-Gewerk", System.Drawing.Color.FromArgb(132, 198, 217))); }
                    m_Spalten.Add(new ImportSpalte("SM_EA", "Elektrobetreuer Ingenieure", System.Drawing.Color.FromArgb(132, 198, 217)));
                    m_Spalten.Add(new ImportSpalte("ELEKTR_ANLAG_VERANTW", "Elektro-Anlagenverantwortliche", System.Drawing.Color.FromArgb(132, 198, 217)));

                    m_Spalten.Add(new ImportSpalte("EBS", "Sicherheitstechnik/Kommunikationstechnik Ingenieure", System.Drawing.Color.FromArgb(255, 187, 119)));
                    m_Spalten.Add(new ImportSpalte("EBH", "HKLS-Ingenieure", System.Drawing.Color.FromArgb(255, 187, 119)));
                    m_Spalten.Add(new ImportSpalte("EBA_E", "Objektbetreuer", System.Drawing.Color.FromArgb(255, 187, 119)));
                    if (!m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("ENERGIERAUM_PATEN", "Energieraum Paten", System.Drawing.Color.FromArgb(255, 187, 119))); }
                    if (!m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("EUB_W", "Fremdleistung über TVBFL", System.Drawing.Color.FromArgb(255, 187, 119))); }
                    m_Spalten.Add(new ImportSpalte("ELT_ENG", "Gebäudeautomation", System.Drawing.Color.FromArgb(255, 187, 119)));

                    if (!m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("KST", "Kostenstelle", System.Drawing.Color.FromArgb(255, 255, 106))); }
                    m_Spalten.Add(new ImportSpalte("PORTFOLIO_MANAGER", "Portfolio Manager", System.Drawing.Color.FromArgb(255, 255, 106)));
                    m_Spalten.Add(new ImportSpalte("OBJECT_MANAGER", "Object Manager", System.Drawing.Color.FromArgb(255, 255, 106)));
                    m_Spalten.Add(new ImportSpalte("SM_SPB", "Baubetreuer", System.Drawing.Color.FromArgb(255, 255, 106)));
                    m_Spalten.Add(new ImportSpalte("APP_MAN", "Approval Management", System.Drawing.Color.FromArgb(255, 255, 106)));
                    if (!m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("SAP_KNOTEN", "SAP Knoten", System.Drawing.Color.FromArgb(255, 255, 106))); }

                    if (!m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("CLUSTER", "Cluster FS=Full Service SC=Shell & Core LH=Leashold", System.Drawing.Color.FromArgb(255, 255, 106))); }
                    if (!m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("BETREIBERMODELL", "Betreibermodell intern", System.Drawing.Color.FromArgb(255, 255, 106))); }
                    if (!m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("BETREIBERMODELL_EXTERN", "Betreibermodell extern", System.Drawing.Color.FromArgb(255, 255, 106))); }
                    if (!m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("GEBAEUDEART", "Gebäudeart", System.Drawing.Color.FromArgb(255, 255, 106))); }
                    if (!m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("KOMMENTAR1", "Kommentar", System.Drawing.Color.FromArgb(255, 255, 106))); }

                    // BRANDSCHUTZ_ING uses the same colour value as MRE_KOORD and VIP_RAEUME
                    // further down, although they sit apart in the list.
                    m_Spalten.Add(new ImportSpalte("BRANDSCHUTZ_ING", "Brandschutzing.", System.Drawing.Color.FromArgb(255, 168, 168)));
                    if (!m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("EINTEILUNG_WERK", "Einteilung des Werkes in 1, 2 oder Infra", System.Drawing.Color.FromArgb(185, 220, 255))); }
                    if (!m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("T1_RELEVANT", "T1 Relevant", System.Drawing.Color.FromArgb(185, 220, 255))); }

                    m_Spalten.Add(new ImportSpalte("DOKU_VT_APA", "Ansprechpartner Dokumentation Verfahrenstechnik", System.Drawing.Color.FromArgb(176, 255, 216)));
                    m_Spalten.Add(new ImportSpalte("DOKU_VT_VERTR", "Vertreter Dokumentation Verfahrenstechnik", System.Drawing.Color.FromArgb(176, 255, 216)));
                    if (!m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("DOKU_VT_ANLAG", "Anlage(n) Dokumentation Verfahrenstechnik", System.Drawing.Color.FromArgb(176, 255, 216))); }
                    m_Spalten.Add(new ImportSpalte("DOKU_ELEKTRO_APA", "Ansprechpartner Dokumentation Elektro", System.Drawing.Color.FromArgb(176, 255, 216)));
                    m_Spalten.Add(new ImportSpalte("DOKU_TGA_APA", "Ansprechpartner Dokumentation TGA", System.Drawing.Color.FromArgb(176, 255, 216)));
                    // In this fixed set MRE_KOORD follows the documentation contacts, as in the
                    // reading loop's chain. In the per-user path its position comes from
                    // SORTIERUNG instead.
                    m_Spalten.Add(new ImportSpalte("MRE_KOORD", "MRE Koordinator/Firma", System.Drawing.Color.FromArgb(255, 168, 168)));
                    if (!m_fgNurBetreuer) { m_Spalten.Add(new ImportSpalte("VIP_RAEUME", "Räume mit VIP-Status", System.Drawing.Color.FromArgb(255, 168, 168))); }

                    // Closed here because the query opened a reader even though this branch never
                    // reads from it. The null test matches the other two places where the reader
                    // is closed.
                    if (m_FormHaupt.m_DB.Reader != null)
                    {
                        m_FormHaupt.m_DB.Reader.Close();
                    }
                }
            }

            // Reached on both successful paths. True means the query ran, not that any column was
            // found. A per-user result holding only unknown or filtered keys leaves m_Spalten
            // empty and still returns true.
            return true;
        }
    }
}
