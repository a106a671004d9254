/*
 * Builds, for the current Windows user, the list of import columns and the list of building care
 * entries that the rest of the partial class works with. HoleDaten runs two queries in order
 * through the main form's shared database object. The first query picks the columns this user may
 * edit, or falls back to a fixed full set. The second query loads every care entry whose ID is not
 * in m_Ids. The two flags m_fgKeineRechte and m_fgAlleRechte decide whether the user gets no
 * columns, a filtered set or the full set, and m_fgNurBetreuer drops the non-person columns from
 * either set.
 */
using SYVELIO;
using syneVo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Word = Microsoft.Office.Interop.Word;
using CultureInfo = System.Globalization.CultureInfo;
using Path = System.IO.Path;
using File = System.IO.File;
using Directory = System.IO.Directory;
using DevExpress.XtraEditors;


namespace PrjObviro
{
    public partial class Betreuungsliste_Sicherug
    {
        /// <summary>
        /// Fills m_Spalten and m_Betreuungen and returns false only when one of the two queries
        /// fails. If the second query fails, m_Spalten is already filled while m_Betreuungen stays
        /// empty. Callers should therefore check the return value before using either list.
        /// </summary>
        private bool HoleDaten()
        {
            // Both lists are replaced rather than cleared, so each call starts from empty results
            // and discards anything loaded by an earlier call.
            m_Spalten = new List<ImportSpalte>();
            m_Betreuungen = new List<Gebaeude>();

            // With m_fgKeineRechte set, both queries are skipped and the method returns true with
            // two empty lists.
            if (!m_fgKeineRechte)
            {
                string SQL;

                // m_SQLSpalten is put verbatim in front of the SELECT. The user name has its
                // single quotes doubled so it stays inside the string literal, and a null name
                // becomes an empty one. The LEFT JOINs still return the person row when that
                // person has no entries in T_GEBAEUDE_BEARBEITUNG. Such a row has a null SPALTE
                // and adds no column. Rows come back in SORTIERUNG order, and that order becomes
                // the column order of m_Spalten.
                SQL = m_SQLSpalten + string.Format(@"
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
", (Environment.UserName ?? "").Replace("'", "''"));

                // SQLAbfrage reports success as a bool and leaves the result in the shared Reader,
                // which later code reads through m_FormHaupt.m_DB.Reader.
                if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
                {
                    // The full SQL text, including the user name, is written to the log at high
                    // importance before the method gives up.
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Daten einlesen fehlgeschlagen! SQL: " + SQL));
                    // The reader is closed before returning so the shared database object is not
                    // left with an open reader.
                    if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                    return false;
                }

                // Per-user columns are taken only when the query returned rows and the user does
                // not have m_fgAlleRechte. Otherwise the else branch adds the full fixed set.
                if (m_FormHaupt.m_DB.Reader.HasRows && !m_fgAlleRechte)
                {
                    // Each row can add at most one column, because the if/else chain stops at its
                    // first match. A column name that appears in two rows is added twice.
                    while (m_FormHaupt.m_DB.Reader.Read())
                    {
                        // For a null SPALTE, the DBNull value turns into an empty string here,
                        // which matches no branch below.
                        string SPALTE = m_FormHaupt.m_DB.Reader["SPALTE"].ToString().Trim();

                        // Names not listed in this chain are ignored silently. Under
                        // m_fgNurBetreuer a guarded name such as TYP fails its own condition and
                        // then matches no later branch, so it is skipped as well. Each column
                        // carries a display caption and a Color, and columns in the same group
                        // share the same Color value.
                        if (SPALTE == "GEBAEUDE_BETREUUNGSSCHWERPUNKT" && !m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("GEBAEUDE_BETREUUNGSSCHWERPUNKT", "Betreuungsschwerpunkt", Color.FromArgb(0xce, 0xce, 0xff)));
                        else if (SPALTE == "BETRIEB_BEZ" && !m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("BETRIEB_BEZ", "Betriebsbezeichnung", Color.FromArgb(0xce, 0xce, 0xff)));
                        else if (SPALTE == "BETRIEB_BEZ_BEMERKUNG" && !m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("BETRIEB_BEZ_BEMERKUNG", "Bemerkung Betriebsbezeichnung", Color.FromArgb(0xce, 0xce, 0xff)));
                        else if (SPALTE == "GEBAEUDE_BETREIBER" && !m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("GEBAEUDE_BETREIBER", "Gebäude - Betreiber", Color.FromArgb(0xce, 0xce, 0xff)));
                        else if (SPALTE == "TYP" && !m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("TYP", "Typ", Color.FromArgb(0xce, 0xce, 0xff)));
                        else if (SPALTE == "BETRIEB_LEITER") m_Spalten.Add(new ImportSpalte("BETRIEB_LEITER", "Betriebsleiter", Color.FromArgb(0xce, 0xce, 0xff)));
                        else if (SPALTE == "BETRIEB_ING") m_Spalten.Add(new ImportSpalte("BETRIEB_ING", "Betriebsingenieur", Color.FromArgb(0xce, 0xce, 0xff)));
                        else if (SPALTE == "BETRIEB_PLANGRUPPE_IH" && !m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("BETRIEB_PLANGRUPPE_IH", "IH-Planergruppe des Betriebes", Color.FromArgb(0xce, 0xce, 0xff)));
                        else if (SPALTE == "T3_MELDUNG_ANLEGEN" && !m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("T3_MELDUNG_ANLEGEN", "Fachgewerkbeauftragung SM-ER für Laborbereiche: T3-Meldung anlegen", Color.FromArgb(0xce, 0xce, 0xff)));
                        else if (SPALTE == "SPARTEN" && !m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("SPARTEN", "Businessektor", Color.FromArgb(0xce, 0xce, 0xff)));
                        else if (SPALTE == "KOO_HKS") m_Spalten.Add(new ImportSpalte("KOO_HKS", "Koordinatoren HKLS", Color.FromArgb(0xce, 0xce, 0xff)));
                        else if (SPALTE == "SM_ETE") m_Spalten.Add(new ImportSpalte("SM_ETE", "Betriebl. Ansprechpartner für die Elektrosicherheit", Color.FromArgb(0xa8, 0xa8, 0xa8)));
                        else if (SPALTE == "SM_EAP") m_Spalten.Add(new ImportSpalte("SM_EAP", "Chemie", Color.FromArgb(0x84, 0xc6, 0xd9)));
                        else if (SPALTE == "SM_EAP_VERTR") m_Spalten.Add(new ImportSpalte("SM_EAP_VERTR", "SM-EAP-Vertreter", Color.FromArgb(0x84, 0xc6, 0xd9)));
                        else if (SPALTE == "SM_EAA") m_Spalten.Add(new ImportSpalte("SM_EAA", "Pharma/Dist/Technika", Color.FromArgb(0x84, 0xc6, 0xd9)));
                        else if (SPALTE == "SM_EAA_VERTR") m_Spalten.Add(new ImportSpalte("SM_EAA_VERTR", "SM-EAA-Vertreter", Color.FromArgb(0x84, 0xc6, 0xd9)));
                        else if (SPALTE == "EMR_WERK" && !m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("EMR_WERK", "EMR Werkstatt", Color.FromArgb(0x84, 0xc6, 0xd9)));
                        else if (SPALTE == "EMSR_FLK") m_Spalten.Add(new ImportSpalte("EMSR_FLK", "EMSR-Fremd-Leistungs-Koordinator", Color.FromArgb(0x84, 0xc6, 0xd9)));
                        else if (SPALTE == "SAP_GEW" && !m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("SAP_GEW", "SAP-Gewerk", Color.FromArgb(0x84, 0xc6, 0xd9)));
                        else if (SPALTE == "SM_EA") m_Spalten.Add(new ImportSpalte("SM_EA", "Elektrobetreuer Ingenieure", Color.FromArgb(0x84, 0xc6, 0xd9)));
                        else if (SPALTE == "ELEKTR_ANLAG_VERANTW") m_Spalten.Add(new ImportSpalte("ELEKTR_ANLAG_VERANTW", "Elektro-Anlagenverantwortliche", Color.FromArgb(0x84, 0xc6, 0xd9)));
                        else if (SPALTE == "EBS") m_Spalten.Add(new ImportSpalte("EBS", "Sicherheitstechnik/Kommunikationstechnik Ingenieure", Color.FromArgb(0xff, 0xbb, 0x77)));
                        else if (SPALTE == "EBH") m_Spalten.Add(new ImportSpalte("EBH", "HKLS-Ingenieure", Color.FromArgb(0xff, 0xbb, 0x77)));
                        else if (SPALTE == "EBA_E") m_Spalten.Add(new ImportSpalte("EBA_E", "Objektbetreuer", Color.FromArgb(0xff, 0xbb, 0x77)));
                        else if (SPALTE == "ENERGIERAUM_PATEN" && !m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("ENERGIERAUM_PATEN", "Energieraum Paten", Color.FromArgb(0xff, 0xbb, 0x77)));
                        else if (SPALTE == "EUB_W" && !m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("EUB_W", "Fremdleistung über TVBFL", Color.FromArgb(0xff, 0xbb, 0x77)));
                        else if (SPALTE == "ELT_ENG") m_Spalten.Add(new ImportSpalte("ELT_ENG", "Gebäudeautomation", Color.FromArgb(0xff, 0xbb, 0x77)));
                        else if (SPALTE == "KST" && !m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("KST", "Kostenstelle", Color.FromArgb(0xff, 0xff, 0x6a)));
                        else if (SPALTE == "PORTFOLIO_MANAGER") m_Spalten.Add(new ImportSpalte("PORTFOLIO_MANAGER", "Portfolio Manager", Color.FromArgb(0xff, 0xff, 0x6a)));
                        else if (SPALTE == "OBJECT_MANAGER") m_Spalten.Add(new ImportSpalte("OBJECT_MANAGER", "Object Manager", Color.FromArgb(0xff, 0xff, 0x6a)));
                        else if (SPALTE == "SM_SPB") m_Spalten.Add(new ImportSpalte("SM_SPB", "Baubetreuer", Color.FromArgb(0xff, 0xff, 0x6a)));
                        else if (SPALTE == "APP_MAN") m_Spalten.Add(new ImportSpalte("APP_MAN", "Approval Management", Color.FromArgb(0xff, 0xff, 0x6a)));
                        else if (SPALTE == "SAP_KNOTEN" && !m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("SAP_KNOTEN", "SAP Knoten", Color.FromArgb(0xff, 0xff, 0x6a)));
                        else if (SPALTE == "CLUSTER" && !m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("CLUSTER", "Cluster FS=Full Service SC=Shell & Core LH=Leashold", Color.FromArgb(0xff, 0xff, 0x6a)));
                        else if (SPALTE == "BETREIBERMODELL" && !m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("BETREIBERMODELL", "Betreibermodell intern", Color.FromArgb(0xff, 0xff, 0x6a)));
                        else if (SPALTE == "BETREIBERMODELL_EXTERN" && !m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("BETREIBERMODELL_EXTERN", "Betreibermodell extern", Color.FromArgb(0xff, 0xff, 0x6a)));
                        else if (SPALTE == "GEBAEUDEART" && !m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("GEBAEUDEART", "Gebäudeart", Color.FromArgb(0xff, 0xff, 0x6a)));
                        else if (SPALTE == "KOMMENTAR1" && !m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("KOMMENTAR1", "Kommentar", Color.FromArgb(0xff, 0xff, 0x6a)));
                        else if (SPALTE == "BRANDSCHUTZ_ING") m_Spalten.Add(new ImportSpalte("BRANDSCHUTZ_ING", "Brandschutzing.", Color.FromArgb(0xff, 0xa8, 0xa8)));
                        else if (SPALTE == "EINTEILUNG_WERK" && !m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("EINTEILUNG_WERK", "Einteilung des Werkes in 1, 2 oder Infra", Color.FromArgb(0xb9, 0xdc, 0xff)));
                        else if (SPALTE == "T1_RELEVANT" && !m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("T1_RELEVANT", "T1 Relevant", Color.FromArgb(0xb9, 0xdc, 0xff)));
                        else if (SPALTE == "DOKU_VT_APA") m_Spalten.Add(new ImportSpalte("DOKU_VT_APA", "Ansprechpartner Dokumentation Verfahrenstechnik", Color.FromArgb(0xb0, 0xff, 0xd8)));
                        else if (SPALTE == "DOKU_VT_VERTR") m_Spalten.Add(new ImportSpalte("DOKU_VT_VERTR", "Vertreter Dokumentation Verfahrenstechnik", Color.FromArgb(0xb0, 0xff, 0xd8)));
                        else if (SPALTE == "DOKU_VT_ANLAG" && !m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("DOKU_VT_ANLAG", "Anlage(n) Dokumentation Verfahrenstechnik", Color.FromArgb(0xb0, 0xff, 0xd8)));
                        else if (SPALTE == "DOKU_ELEKTRO_APA") m_Spalten.Add(new ImportSpalte("DOKU_ELEKTRO_APA", "Ansprechpartner Dokumentation Elektro", Color.FromArgb(0xb0, 0xff, 0xd8)));
                        else if (SPALTE == "DOKU_TGA_APA") m_Spalten.Add(new ImportSpalte("DOKU_TGA_APA", "Ansprechpartner Dokumentation TGA", Color.FromArgb(0xb0, 0xff, 0xd8)));
                        else if (SPALTE == "MRE_KOORD") m_Spalten.Add(new ImportSpalte("MRE_KOORD", "MRE Koordinator/Firma", Color.FromArgb(0xff, 0xa8, 0xa8)));
                        else if (SPALTE == "VIP_RAEUME" && !m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("VIP_RAEUME", "Räume mit VIP-Status", Color.FromArgb(0xff, 0xa8, 0xa8)));

                    }
                    // The reader is closed only after all rows have been read, before the second
                    // query reuses the shared database object.
                    if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                }
                else
                {
                    // The fixed set holds the same columns, captions, colors and m_fgNurBetreuer
                    // guards as the chain above, in the same order. A change to one list usually
                    // has to be made in the other one as well.
                    if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("GEBAEUDE_BETREUUNGSSCHWERPUNKT", "Betreuungsschwerpunkt", Color.FromArgb(0xce, 0xce, 0xff)));
                    if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("BETRIEB_BEZ", "Betriebsbezeichnung", Color.FromArgb(0xce, 0xce, 0xff)));
                    if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("BETRIEB_BEZ_BEMERKUNG", "Bemerkung Betriebsbezeichnung", Color.FromArgb(0xce, 0xce, 0xff)));
                    if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("GEBAEUDE_BETREIBER", "Gebäude - Betreiber", Color.FromArgb(0xce, 0xce, 0xff)));
                    if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("TYP", "Typ", Color.FromArgb(0xce, 0xce, 0xff)));
                    // Unguarded entries like this one are kept even under m_fgNurBetreuer.
                    m_Spalten.Add(new ImportSpalte("BETRIEB_LEITER", "Betriebsleiter", Color.FromArgb(0xce, 0xce, 0xff)));
                    m_Spalten.Add(new ImportSpalte("BETRIEB_ING", "Betriebsingenieur", Color.FromArgb(0xce, 0xce, 0xff)));
                    if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("BETRIEB_PLANGRUPPE_IH", "IH-Planergruppe des Betriebes", Color.FromArgb(0xce, 0xce, 0xff)));
                    if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("T3_MELDUNG_ANLEGEN", "Fachgewerkbeauftragung SM-ER für Laborbereiche: T3-Meldung anlegen", Color.FromArgb(0xce, 0xce, 0xff)));
                    if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("SPARTEN", "Businessektor", Color.FromArgb(0xce, 0xce, 0xff)));
                    m_Spalten.Add(new ImportSpalte("KOO_HKS", "Koordinatoren HKLS", Color.FromArgb(0xce, 0xce, 0xff)));
                    m_Spalten.Add(new ImportSpalte("SM_ETE", "Betriebl. Ansprechpartner für die Elektrosicherheit", Color.FromArgb(0xa8, 0xa8, 0xa8)));
                    m_Spalten.Add(new ImportSpalte("SM_EAP", "Chemie", Color.FromArgb(0x84, 0xc6, 0xd9)));
                    m_Spalten.Add(new ImportSpalte("SM_EAP_VERTR", "SM-EAP-Vertreter", Color.FromArgb(0x84, 0xc6, 0xd9)));
                    m_Spalten.Add(new ImportSpalte("SM_EAA", "Pharma/Dist/Technika", Color.FromArgb(0x84, 0xc6, 0xd9)));
                    m_Spalten.Add(new ImportSpalte("SM_EAA_VERTR", "SM-EAA-Vertreter", Color.FromArgb(0x84, 0xc6, 0xd9)));
                    if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("EMR_WERK", "EMR Werkstatt", Color.FromArgb(0x84, 0xc6, 0xd9)));
                    m_Spalten.Add(new ImportSpalte("EMSR_FLK", "EMSR-Fremd-Leistungs-Koordinator", Color.FromArgb(0x84, 0xc6, 0xd9)));
                    if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("SAP_GEW", "SAP-Gewerk", Color.FromArgb(0x84, 0xc6, 0xd9)));
                    m_Spalten.Add(new ImportSpalte("SM_EA", "Elektrobetreuer Ingenieure", Color.FromArgb(0x84, 0xc6, 0xd9)));
                    m_Spalten.Add(new ImportSpalte("ELEKTR_ANLAG_VERANTW", "Elektro-Anlagenverantwortliche", Color.FromArgb(0x84, 0xc6, 0xd9)));
                    m_Spalten.Add(new ImportSpalte("EBS", "Sicherheitstechnik/Kommunikationstechnik Ingenieure", Color.FromArgb(0xff, 0xbb, 0x77)));
                    m_Spalten.Add(new ImportSpalte("EBH", "HKLS-Ingenieure", Color.FromArgb(0xff, 0xbb, 0x77)));
                    m_Spalten.Add(new ImportSpalte("EBA_E", "Objektbetreuer", Color.FromArgb(0xff, 0xbb, 0x77)));
                    if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("ENERGIERAUM_PATEN", "Energieraum Paten", Color.FromArgb(0xff, 0xbb, 0x77)));
                    if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("EUB_W", "Fremdleistung über TVBFL", Color.FromArgb(0xff, 0xbb, 0x77)));
                    m_Spalten.Add(new ImportSpalte("ELT_ENG", "Gebäudeautomation", Color.FromArgb(0xff, 0xbb, 0x77)));
                    if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("KST", "Kostenstelle", Color.FromArgb(0xff, 0xff, 0x6a)));
                    m_Spalten.Add(new ImportSpalte("PORTFOLIO_MANAGER", "Portfolio Manager", Color.FromArgb(0xff, 0xff, 0x6a)));
                    m_Spalten.Add(new ImportSpalte("OBJECT_MANAGER", "Object Manager", Color.FromArgb(0xff, 0xff, 0x6a)));
                    m_Spalten.Add(new ImportSpalte("SM_SPB", "Baubetreuer", Color.FromArgb(0xff, 0xff, 0x6a)));
                    m_Spalten.Add(new ImportSpalte("APP_MAN", "Approval Management", Color.FromArgb(0xff, 0xff, 0x6a)));
                    if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("SAP_KNOTEN", "SAP Knoten", Color.FromArgb(0xff, 0xff, 0x6a)));
                    if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("CLUSTER", "Cluster FS=Full Service SC=Shell & Core LH=Leashold", Color.FromArgb(0xff, 0xff, 0x6a)));
                    if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("BETREIBERMODELL", "Betreibermodell intern", Color.FromArgb(0xff, 0xff, 0x6a)));
                    if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("BETREIBERMODELL_EXTERN", "Betreibermodell extern", Color.FromArgb(0xff, 0xff, 0x6a)));
                    if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("GEBAEUDEART", "Gebäudeart", Color.FromArgb(0xff, 0xff, 0x6a)));
                    if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("KOMMENTAR1", "Kommentar", Color.FromArgb(0xff, 0xff, 0x6a)));
                    m_Spalten.Add(new ImportSpalte("BRANDSCHUTZ_ING", "Brandschutzing.", Color.FromArgb(0xff, 0xa8, 0xa8)));
                    if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("EINTEILUNG_WERK", "Einteilung des Werkes in 1, 2 oder Infra", Color.FromArgb(0xb9, 0xdc, 0xff)));
                    if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("T1_RELEVANT", "T1 Relevant", Color.FromArgb(0xb9, 0xdc, 0xff)));
                    m_Spalten.Add(new ImportSpalte("DOKU_VT_APA", "Ansprechpartner Dokumentation Verfahrenstechnik", Color.FromArgb(0xb0, 0xff, 0xd8)));
                    m_Spalten.Add(new ImportSpalte("DOKU_VT_VERTR", "Vertreter Dokumentation Verfahrenstechnik", Color.FromArgb(0xb0, 0xff, 0xd8)));
                    if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("DOKU_VT_ANLAG", "Anlage(n) Dokumentation Verfahrenstechnik", Color.FromArgb(0xb0, 0xff, 0xd8)));
                    m_Spalten.Add(new ImportSpalte("DOKU_ELEKTRO_APA", "Ansprechpartner Dokumentation Elektro", Color.FromArgb(0xb0, 0xff, 0xd8)));
                    m_Spalten.Add(new ImportSpalte("DOKU_TGA_APA", "Ansprechpartner Dokumentation TGA", Color.FromArgb(0xb0, 0xff, 0xd8)));
                    m_Spalten.Add(new ImportSpalte("MRE_KOORD", "MRE Koordinator/Firma", Color.FromArgb(0xff, 0xa8, 0xa8)));
                    if (!m_fgNurBetreuer) m_Spalten.Add(new ImportSpalte("VIP_RAEUME", "Räume mit VIP-Status", Color.FromArgb(0xff, 0xa8, 0xa8)));
                }

                // Turns m_Ids into a comma-separated list of quoted SQL literals for the NOT IN
                // clause. For example, IDs A and B'C give 'A','B''C'.
                string GUIDS = "";
                foreach (string ID in m_Ids)
                {
                    // Quotes are doubled so an ID cannot end the literal early. A null ID becomes
                    // the empty literal ''.
                    string IDSicher = (ID ?? "").Replace("'", "''");
                    // GUIDS is only empty before the first ID is added, because every appended ID
                    // brings at least its two quote characters. So this test only picks the
                    // first-item case.
                    if (string.IsNullOrWhiteSpace(GUIDS)) GUIDS = "'" + IDSicher + "'";
                    else GUIDS = GUIDS + ",'" + IDSicher + "'";
                }

                // An empty m_Ids gives the condition 1=1, which loads every care entry. Otherwise
                // the entries already listed in m_Ids are excluded. The label joins LIEGENSCHAFT,
                // building number and GEBAEUDETEIL with spaces, and TRIM removes the trailing
                // space when the part is null. The verbatim string passes \d to the database
                // unchanged. The sort orders building numbers by their letter prefix and then by
                // their number as a number, so B9 comes before B10, where plain text order would
                // put B10 first. Rows without a building part come first within the same building.
                SQL = string.Format(@"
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
", string.IsNullOrWhiteSpace(GUIDS) ? "1=1" : "b.ID_GUID NOT IN (" + GUIDS + ")");

                // A failure here returns false after the columns have already been set, so
                // m_Spalten keeps its new contents.
                if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
                {
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Betreuungen einlesen fehlgeschlagen! SQL: " + SQL));
                    if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                    return false;
                }
                else
                {

                    // With no rows, m_Betreuungen stays empty and the method still returns true.
                    if (m_FormHaupt.m_DB.Reader.HasRows)
                    {
                        while (m_FormHaupt.m_DB.Reader.Read())
                        {
                            // A Gebaeude is used only as a holder for the ID and the combined
                            // label. Its other members are not set here.
                            Gebaeude g = new Gebaeude();
                            g.ID = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString().Trim();
                            // GEBAEUDENR receives the combined label from the query, not the bare
                            // building number.
                            g.GEBAEUDENR = m_FormHaupt.m_DB.Reader["BETREUUNG"].ToString().Trim();
                            m_Betreuungen.Add(g);
                        }
                        if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                    }
                }


            }
            // Also reached when m_fgKeineRechte is set, in which case both lists are empty.
            return true;
        }
    }
}
