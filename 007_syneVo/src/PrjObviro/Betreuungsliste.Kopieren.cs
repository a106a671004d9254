/*
 * Copies chosen care-assignment fields from one source building record to a set of target records,
 * and builds the list of editable columns for the current Windows user. Kopieren reads row 0 of
 * m_BearbeitenDgv as one copy flag per column, queues SQL text in the shared m_SQLs list for each
 * target id in m_Ids, and passes the whole list to SQLsAusfuehren. HoleBerechtigungen refills
 * m_Spalten from a rights query against m_FormHaupt.m_DB. It falls back to a fixed full list when
 * the query returns no rows or m_fgAlleRechte is set. Both methods log failures to m_Log when it
 * is present and return false.
 */
using SYVELIO;
using syneVo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PrjObviro
{
    public partial class Betreuungsliste
    {
        /// <summary>
        /// Returns true only when a source id was found and SQLsAusfuehren reported success. The
        /// loops only add strings to m_SQLs, so nothing reaches the database until the list is
        /// handed over at the end. Example: with two ids in m_Ids and row 0 flagging SM_EA and KST,
        /// each target gets an INSERT for SM_EA (preceded by a DELETE when m_fgBetreuerLoeschen is
        /// set) and an UPDATE for KST. That gives four statements, or six with the DELETEs.
        /// </summary>
        private bool Kopieren()
        {
            //SQLs erzeugen
            if (m_SQLs != null)
                m_SQLs.Clear();
            else
                m_SQLs = new List<string>();



            //für jede QualifikationsZeile..

            string strId = "";
            // The source record is the first entry in m_Betreuungen whose GEBAEUDENR equals the
            // text of the selected m_cbQualifikation item. Because of the break, a repeated number
            // resolves to the earliest entry.
            foreach (Gebaeude gebaeude in m_Betreuungen)
            {
                if (gebaeude.GEBAEUDENR == m_cbQualifikation.Items[m_cbQualifikation.SelectedIndex].ToString())
                {
                    // The same ID value serves as ID_GUID in T_GEBAEUDE_BETREUUNG and as
                    // ID_BETREUUNG in T_GEBAEUDE_BETREUUNG_BETREUER below, so one id addresses
                    // both the field row and its person rows.
                    strId = gebaeude.ID;
                    break;
                }
            }

            // No matching entry, or a match with a blank ID, stops here. At that point m_SQLs is
            // still empty and SQLsAusfuehren is not called.
            if (string.IsNullOrWhiteSpace(strId))
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, (string.Format("      \t  Id des Quelldatensatzes konnte nicht ermittelt werden!")));
                return false;
            }

            // Targets form the outer loop and grid columns the inner one, so statements are
            // grouped per target in m_Ids order. An empty m_Ids queues nothing, yet SQLsAusfuehren
            // is still called with the empty list.
            foreach (string Id in m_Ids)
            {
                for(int j=0;j<m_BearbeitenDgv.Columns.Count; j++)
                {
                    // Only the first grid row is read, and cell j is the copy flag for the field
                    // bound to column j. A bool true cell gives "True", which ToUpper turns into
                    // "TRUE"; a numeric 1 gives "1". Any other value, such as "False" or "0",
                    // leaves that column out for every target.
                    string wert = m_BearbeitenDgv.Rows[0].Cells[j].Value.ToString().ToUpper().Trim();
                    // Flagged columns take one of two paths. Person columns, listed below, get row
                    // copies. Every other column gets an UPDATE that sets the target row's field
                    // to a scalar subquery reading the same field from the source row by ID_GUID.
                    // The column name is double-quoted as an SQL identifier, and each id is
                    // wrapped in single quotes with embedded quotes doubled.
                    if (wert == "TRUE" || wert =="1")
                    {
                        // These person columns are not stored as fields on T_GEBAEUDE_BETREUUNG.
                        // They are stored as rows in T_GEBAEUDE_BETREUUNG_BETREUER, where BETREUER
                        // is the column name, ';' and the person id. That is why they are matched
                        // with LIKE 'NAME;%' instead of being updated directly. A new person column
                        // must be added both here and in HoleBerechtigungen, otherwise it falls into
                        // the UPDATE branch.
                        if (m_BearbeitenDgv.Columns[j].DataPropertyName == "BETRIEB_LEITER" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "BETRIEB_ING" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "KOO_HKS" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "SM_ETE" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "SM_EAP" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "SM_EAP_VERTR" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "SM_EAA" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "SM_EAA_VERTR" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "EMR_WERK" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "EUB_W" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "EMSR_FLK" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "SM_EA" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "ELEKTR_ANLAG_VERANTW" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "EBS" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "EBH" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "EBA_E" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "ELT_ENG" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "PORTFOLIO_MANAGER" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "OBJECT_MANAGER" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "SM_SPB" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "APP_MAN" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "BRANDSCHUTZ_ING" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "DOKU_VT_APA" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "DOKU_VT_VERTR" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "DOKU_ELEKTRO_APA" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "DOKU_TGA_APA" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "MRE_KOORD" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "EMSR_PL" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "GA_PL" ||
                            m_BearbeitenDgv.Columns[j].DataPropertyName == "HB_PL"
                           )
                        {
                           
                            // With m_fgBetreuerLoeschen set, the target's existing entries for
                            // this column are removed. This DELETE is queued ahead of the INSERT
                            // for the same target and column, so the copy replaces the target's
                            // list instead of adding to it. The ';' keeps short names from
                            // catching longer ones: 'SM_EA;%' does not match a value starting
                            // 'SM_EAP;', because the character after SM_EA there is P, not ';'.
                            if(m_fgBetreuerLoeschen)
                                m_SQLs.Add($"DELETE FROM T_GEBAEUDE_BETREUUNG_BETREUER WHERE ID_BETREUUNG = {("'" + Id?.Replace("'", "''") + "'")} AND BETREUER LIKE '{m_BearbeitenDgv.Columns[j].DataPropertyName};%'");


                            // INSERT ... SELECT copies every source row for this column, with
                            // ZUGEHOERIGKEIT, ZUSATZINFO_PRAE, ZUSATZINFO_POST and BEMERKUNGEN,
                            // and changes only ID_BETREUUNG to the target id. NOT EXISTS skips a
                            // row when the target already holds the identical BETREUER value, so
                            // repeating the copy without deletion adds nothing the second time.
                            // Target entries the source lacks stay unless the DELETE above was
                            // queued.
                            m_SQLs.Add($@"INSERT INTO T_GEBAEUDE_BETREUUNG_BETREUER (ID_BETREUUNG,BETREUER,ZUGEHOERIGKEIT,ZUSATZINFO_PRAE,ZUSATZINFO_POST,BEMERKUNGEN) 
SELECT
  {("'" + Id?.Replace("'", "''") + "'")} AS ID_BETREUUNG,
  bq.BETREUER,
  bq.ZUGEHOERIGKEIT,
  bq.ZUSATZINFO_PRAE,
  bq.ZUSATZINFO_POST,
  bq.BEMERKUNGEN
FROM
  T_GEBAEUDE_BETREUUNG_BETREUER bq
WHERE
  bq.ID_BETREUUNG = {("'" + strId.Replace("'", "''") + "'")}
  AND bq.BETREUER LIKE '{m_BearbeitenDgv.Columns[j].DataPropertyName};%'
  AND bq.BETREUER IS NOT NULL
  AND NOT EXISTS
  (
    SELECT 1 FROM T_GEBAEUDE_BETREUUNG_BETREUER bz WHERE bz.ID_BETREUUNG = {("'" + Id?.Replace("'", "''") + "'")} AND bz.BETREUER = bq.BETREUER
  )");
                        }
                        else
                            m_SQLs.Add($"UPDATE T_GEBAEUDE_BETREUUNG SET \"{ m_BearbeitenDgv.Columns[j].DataPropertyName}\" = (SELECT \"{m_BearbeitenDgv.Columns[j].DataPropertyName}\" FROM T_GEBAEUDE_BETREUUNG WHERE ID_GUID = {("'" + strId.Replace("'", "''") + "'")}) WHERE ID_GUID = {("'" + Id?.Replace("'", "''") + "'")}");
                    }
                }
            }

            // All queued statements for all targets go to SQLsAusfuehren in one call. A false
            // result is logged at error level and passed back to the caller as false.
            if (!SQLsAusfuehren())
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, (string.Format("      \t  SQLs ausfuehren fehlgeschlagen!")));
                return false;
            }

            // True does not mean any column was flagged: with no flagged cell, an empty list is
            // executed and the method still succeeds.
            return true;
        }

        /// <summary>
        /// Rebuilds m_Spalten on every call from the columns granted to the person whose
        /// BENUTZERKENNUNG equals the Windows login name. Each known SPALTE value maps to one
        /// ImportSpalte with a caption and a group colour, in SORTIERUNG order. When no rows come
        /// back or m_fgAlleRechte is set, the fixed full list is used instead. m_fgNurBetreuer
        /// limits both lists to the person columns. Returns false only when the query fails.
        /// </summary>
        private bool HoleBerechtigungen()
        {
            bool fgKeineRechte = false;
            // A fresh list is assigned before the query, so after a query failure the caller sees
            // an empty m_Spalten, not the previous one.
            m_Spalten = new List<ImportSpalte>();
            if (!(m_fgKeineRechte && fgKeineRechte))
            {
                // m_SQLSpalten is prepended as given. The LEFT JOINs keep a person who has no
                // grants: such a user still yields one row with a null SPALTE, so the grants
                // branch runs and adds nothing. A login with no T_GEBAEUDE_PERSONEN row yields no
                // rows at all and falls through to the full list. Single quotes in the login name
                // are doubled before it goes into the literal.
                string strSQL = m_SQLSpalten + $@"
SELECT
  p.ID_GUID,
  b.SPALTE,
  s.SORTIERUNG
FROM
  T_GEBAEUDE_PERSONEN p
  LEFT JOIN T_GEBAEUDE_BEARBEITUNG b ON b.ID_PERSON = p.ID_GUID
  LEFT JOIN V_SPALTEN s ON s.SPALTE = b.SPALTE
WHERE
  p.BENUTZERKENNUNG = '{Environment.UserName.Replace("'", "''")}'
ORDER BY
  s.SORTIERUNG
";

                // The full statement is written into the log entry so the failing query can be
                // inspected. The reader is closed when present before returning false.
                if (!m_FormHaupt.m_DB.SQLAbfrage(strSQL))
                {
                    //Fehler!
                    if (m_Log != null)
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, (string.Format("      \t  Betreuer einlesen fehlgeschlagen! SQL: " + strSQL)));

                    if (m_FormHaupt.m_DB.Reader != null)
                        m_FormHaupt.m_DB.Reader.Close();
                    return false;
                }
                else if (m_FormHaupt.m_DB.Reader.HasRows && !fgKeineRechte && !m_fgAlleRechte)
                {
                    // Each row adds at most one column, and a name not listed below, including a
                    // null SPALTE, adds nothing. The list therefore follows the query's SORTIERUNG
                    // and holds only names this chain knows.
                    while (m_FormHaupt.m_DB.Reader.Read())
                    {
                        // Trim lets a padded value such as "KST " still match its branch.
                        string strSpalte = m_FormHaupt.m_DB.Reader["SPALTE"].ToString().Trim();
                        // Branches that carry && !m_fgNurBetreuer are the non-person fields. With
                        // that flag set they fail here, and no later branch repeats their name, so
                        // they add nothing. The branches without that condition are exactly the
                        // person columns that Kopieren copies through
                        // T_GEBAEUDE_BETREUUNG_BETREUER.
                        if (strSpalte == "GEBAEUDE_BETREUUNGSSCHWERPUNKT" && !m_fgNurBetreuer) //Betreuungsschwerpunkt
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Betreuungsschwerpunkt", Color.FromArgb(206, 206, 255)));
                        else if (strSpalte == "BETRIEB_BEZ" && !m_fgNurBetreuer)
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Betriebsbezeichnung", Color.FromArgb(206, 206, 255)));
                        else if (strSpalte == "BETRIEB_BEZ_BEMERKUNG" && !m_fgNurBetreuer)
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Bemerkung Betriebsbezeichnung", Color.FromArgb(206, 206, 255)));
                        else if (strSpalte == "GEBAEUDE_BETREIBER" && !m_fgNurBetreuer)
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Gebäude - Betreiber", Color.FromArgb(206, 206, 255)));
                        else if (strSpalte == "TYP" && !m_fgNurBetreuer) //Typ
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Typ", Color.FromArgb(206, 206, 255)));
                        else if (strSpalte == "BETRIEB_LEITER") //Betriebsleiter
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Betriebsleiter", Color.FromArgb(206, 206, 255)));
                        else if (strSpalte == "KOO_HKS") //Technischer Koordinator des Betriebes
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Technischer Koordinator des Betriebes", Color.FromArgb(206, 206, 255)));
                        else if (strSpalte == "BETRIEB_ING") //Betriebsingenieur
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Betriebsingenieur", Color.FromArgb(206, 206, 255)));
                        else if (strSpalte == "SM_EAP") //Betriebsingenieursassistenten
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Betriebsingenieursassistenten", Color.FromArgb(206, 206, 255)));
                        else if (strSpalte == "BETRIEB_PLANGRUPPE_IH" && !m_fgNurBetreuer) //IH-Planergruppe des Betriebes
                            m_Spalten.Add(new ImportSpalte(strSpalte, "IH-Planergruppe des Betriebes", Color.FromArgb(206, 206, 255)));
                        else if (strSpalte == "T3_MELDUNG_ANLEGEN" && !m_fgNurBetreuer) //Fachgewerkbeauftragung SM-ER für Laborbereiche: T3-Meldung anlegen
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Fachgewerkbeauftragung SM-ER für Laborbereiche: T3-Meldung anlegen", Color.FromArgb(206, 206, 255)));
                        else if (strSpalte == "SPARTEN" && !m_fgNurBetreuer) //Businessektor
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Businessektor", Color.FromArgb(206, 206, 255)));
                        else if (strSpalte == "SM_ETE") //Betriebl. Ansprechpartner für die Elektrosicherheit
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Betriebl. Ansprechpartner für die Elektrosicherheit", Color.FromArgb(168, 168, 168)));
                        else if (strSpalte == "ELEKTR_ANLAG_VERANTW") //Elektro-Anlagenverantwortliche
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Elektro-Anlagenverantwortliche", Color.FromArgb(132, 198, 217)));
                        else if (strSpalte == "SM_EAP_VERTR") //Betriebsbetreuer
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Betriebsbetreuer", Color.FromArgb(132, 198, 217)));
                        else if (strSpalte == "EMR_WERK") //EMR Werkstatt
                            m_Spalten.Add(new ImportSpalte(strSpalte, "EMR Werkstatt", Color.FromArgb(132, 198, 217)));
                        else if (strSpalte == "EUB_W") //TGA-Werkstatt
                            m_Spalten.Add(new ImportSpalte(strSpalte, "TGA-Werkstatt", Color.FromArgb(132, 198, 217)));
                        else if (strSpalte == "EMSR_FLK") //EMSR-Koordinator
                            m_Spalten.Add(new ImportSpalte(strSpalte, "EMSR-Koordinator", Color.FromArgb(132, 198, 217)));
                        else if (strSpalte == "SM_EAA_VERTR") //TGA-Koordinator
                            m_Spalten.Add(new ImportSpalte(strSpalte, "TGA-Koordinator", Color.FromArgb(132, 198, 217)));
                        else if (strSpalte == "SM_EAA") //Indu-Koordinator
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Indu-Koordinator", Color.FromArgb(132, 198, 217)));
                        else if (strSpalte == "SM_EA") //IH-Betreuer
                            m_Spalten.Add(new ImportSpalte(strSpalte, "IH-Betreuer", Color.FromArgb(132, 198, 217)));
                        else if (strSpalte == "EMSR_PL") //EMSR-Planer
                            m_Spalten.Add(new ImportSpalte(strSpalte, "EMSR-Planer", Color.FromArgb(132, 198, 217)));
                        else if (strSpalte == "EBH") //HKLS-Planer
                            m_Spalten.Add(new ImportSpalte(strSpalte, "HKLS-Planer", Color.FromArgb(132, 198, 217)));
                        else if (strSpalte == "ELT_ENG") //ELT-Planer
                            m_Spalten.Add(new ImportSpalte(strSpalte, "ELT-Planer", Color.FromArgb(132, 198, 217)));
                        else if (strSpalte == "GA_PL") //GA-Planer
                            m_Spalten.Add(new ImportSpalte(strSpalte, "GA-Planer", Color.FromArgb(132, 198, 217)));
                        else if (strSpalte == "HB_PL") //Hochbau-Planer
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Hochbau-Planer", Color.FromArgb(132, 198, 217)));
                        else if (strSpalte == "EBA_E")
                            m_Spalten.Add(new ImportSpalte(strSpalte, "***PLS-Betreuer", Color.FromArgb(132, 198, 217)));
                        else if (strSpalte == "SAP_GEW" && !m_fgNurBetreuer) //SAP-Gewerk
                            m_Spalten.Add(new ImportSpalte(strSpalte, "SAP-Gewerk", Color.FromArgb(132, 198, 217)));
                        else if (strSpalte == "EBS") //Sicherheitstechnik/Kommunikationstechnik Ingenieure
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Sicherheitstechnik/Kommunikationstechnik Ingenieure", Color.FromArgb(255, 187, 119)));
                        else if (strSpalte == "KST" && !m_fgNurBetreuer) //Kostenstelle
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Kostenstelle", Color.FromArgb(255, 255, 106)));
                        else if (strSpalte == "PORTFOLIO_MANAGER")
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Portfolio Manager", Color.FromArgb(255, 255, 106)));
                        else if (strSpalte == "OBJECT_MANAGER")
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Object Manager", Color.FromArgb(255, 255, 106)));
                        else if (strSpalte == "SM_SPB")   //Baubetreuer
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Baubetreuer", Color.FromArgb(255, 255, 106)));
                        else if (strSpalte == "APP_MAN") //Approval Management
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Approval Management", Color.FromArgb(255, 255, 106)));
                        else if (strSpalte == "SAP_KNOTEN" && !m_fgNurBetreuer) //SAP Knoten
                            m_Spalten.Add(new ImportSpalte(strSpalte, "SAP Knoten", Color.FromArgb(255, 255, 106)));
                        else if (strSpalte == "CLUSTER" && !m_fgNurBetreuer) //Cluster FS=Full Service SC=Shell & Core LH=Leashold
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Cluster FS=Full Service SC=Shell & Core LH=Leashold", Color.FromArgb(255, 255, 106)));
                        else if (strSpalte == "BETREIBERMODELL" && !m_fgNurBetreuer) //Betreibermodell
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Betreibermodell intern", Color.FromArgb(255, 255, 106)));
                        else if (strSpalte == "BETREIBERMODELL_EXTERN" && !m_fgNurBetreuer) //Betreibermodell
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Betreibermodell extern", Color.FromArgb(255, 255, 106)));

                        else if (strSpalte == "GEBAEUDEART" && !m_fgNurBetreuer) //Gebäudeart
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Gebäudeart", Color.FromArgb(255, 255, 106)));
                        else if (strSpalte == "KOMMENTAR1" && !m_fgNurBetreuer) //Kommentar
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Kommentar", Color.FromArgb(255, 255, 106)));
                        else if (strSpalte == "BRANDSCHUTZ_ING")
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Brandschutzing.", Color.FromArgb(255, 168, 168)));
                        else if (strSpalte == "EINTEILUNG_WERK" && !m_fgNurBetreuer) //Einteilung Werk
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Einteilung des Werkes in 1, 2 oder Infra", Color.FromArgb(185, 220, 255)));
                        else if (strSpalte == "T1_RELEVANT" && !m_fgNurBetreuer)
                            m_Spalten.Add(new ImportSpalte(strSpalte, "T1 Relevant", Color.FromArgb(185, 220, 255)));
                        else if (strSpalte == "DOKU_VT_APA")
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Ansprechpartner Dokumentation Verfahrenstechnik", Color.FromArgb(176, 255, 216)));
                        else if (strSpalte == "DOKU_VT_VERTR")
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Vertreter Dokumentation Verfahrenstechnik", Color.FromArgb(176, 255, 216)));
                        else if (strSpalte == "DOKU_VT_ANLAG" && !m_fgNurBetreuer)
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Anlage(n) Dokumentation Verfahrenstechnik", Color.FromArgb(176, 255, 216)));
                        else if (strSpalte == "DOKU_ELEKTRO_APA")
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Ansprechpartner Dokumentation Elektro", Color.FromArgb(176, 255, 216)));
                        else if (strSpalte == "DOKU_TGA_APA")
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Ansprechpartner Dokumentation TGA", Color.FromArgb(176, 255, 216)));
                        else if (strSpalte == "MRE_KOORD")
                            m_Spalten.Add(new ImportSpalte(strSpalte, "MRE Koordinator/Firma", Color.FromArgb(255, 168, 168)));
                        else if (strSpalte == "VIP_RAEUME" && !m_fgNurBetreuer)
                            m_Spalten.Add(new ImportSpalte(strSpalte, "Räume mit VIP-Status", Color.FromArgb(255, 168, 168)));
                    }
                    // This branch closes the reader after the loop, and the else branch and the
                    // failure path close it too, so no path leaves it open.
                    if (m_FormHaupt.m_DB.Reader != null)
                        m_FormHaupt.m_DB.Reader.Close();
                }
                else
                {
                    //alle Spalten
                    if (!m_fgNurBetreuer)
                        m_Spalten.Add(new ImportSpalte("GEBAEUDE_BETREUUNGSSCHWERPUNKT", "Betreuungsschwerpunkt", Color.FromArgb(206, 206, 255)));
                    // The full list uses a fixed order that mirrors the chain above, since the
                    // SORTIERUNG values are not read on this path. Without m_fgNurBetreuer it
                    // holds 50 entries.
                    if (!m_fgNurBetreuer)
                        m_Spalten.Add(new ImportSpalte("BETRIEB_BEZ", "Betriebsbezeichnung", Color.FromArgb(206, 206, 255)));
                    if (!m_fgNurBetreuer)
                        m_Spalten.Add(new ImportSpalte("BETRIEB_BEZ_BEMERKUNG", "Bemerkung Betriebsbezeichnung", Color.FromArgb(206, 206, 255)));
                    if (!m_fgNurBetreuer)
                        m_Spalten.Add(new ImportSpalte("GEBAEUDE_BETREIBER", "Gebäude - Betreiber", Color.FromArgb(206, 206, 255)));
                    if (!m_fgNurBetreuer)
                        m_Spalten.Add(new ImportSpalte("TYP", "Typ", Color.FromArgb(206, 206, 255)));
                    // The unconditional adds in this list are the person columns. With
                    // m_fgNurBetreuer set the list holds only these 30, in the order written.
                    m_Spalten.Add(new ImportSpalte("BETRIEB_LEITER", "Betriebsleiter", Color.FromArgb(206, 206, 255)));
                    m_Spalten.Add(new ImportSpalte("KOO_HKS", "Technischer Koordinator des Betriebes", Color.FromArgb(206, 206, 255)));
                    m_Spalten.Add(new ImportSpalte("BETRIEB_ING", "Betriebsingenieur", Color.FromArgb(206, 206, 255)));
                    m_Spalten.Add(new ImportSpalte("SM_EAP", "Betriebsingenieursassistenten", Color.FromArgb(206, 206, 255)));
                    if (!m_fgNurBetreuer)
                        m_Spalten.Add(new ImportSpalte("BETRIEB_PLANGRUPPE_IH", "IH-Planergruppe des Betriebes", Color.FromArgb(206, 206, 255)));
                    if (!m_fgNurBetreuer)
                        m_Spalten.Add(new ImportSpalte("T3_MELDUNG_ANLEGEN", "Fachgewerkbeauftragung SM-ER für Laborbereiche: T3-Meldung anlegen", Color.FromArgb(206, 206, 255)));
                    if (!m_fgNurBetreuer)
                        m_Spalten.Add(new ImportSpalte("SPARTEN", "Businessektor", Color.FromArgb(206, 206, 255)));
                    // The colour groups columns: SM_ETE alone uses 168,168,168, and the entries
                    // after it up to SAP_GEW use 132,198,217.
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
                    if (!m_fgNurBetreuer)
                        m_Spalten.Add(new ImportSpalte("SAP_GEW", "SAP-Gewerk", Color.FromArgb(132, 198, 217)));
                    // EBS is the only column with 255,187,119. The block after it, through
                    // KOMMENTAR1, uses 255,255,106.
                    m_Spalten.Add(new ImportSpalte("EBS", "Sicherheitstechnik/Kommunikationstechnik Ingenieure", Color.FromArgb(255, 187, 119)));
                    if (!m_fgNurBetreuer)
                        m_Spalten.Add(new ImportSpalte("KST", "Kostenstelle", Color.FromArgb(255, 255, 106)));
                    m_Spalten.Add(new ImportSpalte("PORTFOLIO_MANAGER", "Portfolio Manager", Color.FromArgb(255, 255, 106)));
                    m_Spalten.Add(new ImportSpalte("OBJECT_MANAGER", "Object Manager", Color.FromArgb(255, 255, 106)));
                    m_Spalten.Add(new ImportSpalte("SM_SPB", "Baubetreuer", Color.FromArgb(255, 255, 106)));
                    m_Spalten.Add(new ImportSpalte("APP_MAN", "Approval Management", Color.FromArgb(255, 255, 106)));
                    if (!m_fgNurBetreuer)
                        m_Spalten.Add(new ImportSpalte("SAP_KNOTEN", "SAP Knoten", Color.FromArgb(255, 255, 106)));
                    if (!m_fgNurBetreuer)
                        m_Spalten.Add(new ImportSpalte("CLUSTER", "Cluster FS=Full Service SC=Shell & Core LH=Leashold", Color.FromArgb(255, 255, 106)));
                    if (!m_fgNurBetreuer)
                        m_Spalten.Add(new ImportSpalte("BETREIBERMODELL", "Betreibermodell intern", Color.FromArgb(255, 255, 106)));
                    if (!m_fgNurBetreuer)
                        m_Spalten.Add(new ImportSpalte("BETREIBERMODELL_EXTERN", "Betreibermodell extern", Color.FromArgb(255, 255, 106)));

                    if (!m_fgNurBetreuer)
                        m_Spalten.Add(new ImportSpalte("GEBAEUDEART", "Gebäudeart", Color.FromArgb(255, 255, 106)));
                    if (!m_fgNurBetreuer)
                        m_Spalten.Add(new ImportSpalte("KOMMENTAR1", "Kommentar", Color.FromArgb(255, 255, 106)));
                    // BRANDSCHUTZ_ING shares 255,168,168 with MRE_KOORD and VIP_RAEUME further
                    // down, so that colour appears at two places in the order.
                    m_Spalten.Add(new ImportSpalte("BRANDSCHUTZ_ING", "Brandschutzing.", Color.FromArgb(255, 168, 168)));
                    if (!m_fgNurBetreuer)
                        m_Spalten.Add(new ImportSpalte("EINTEILUNG_WERK", "Einteilung des Werkes in 1, 2 oder Infra", Color.FromArgb(185, 220, 255)));
                    if (!m_fgNurBetreuer)
                        m_Spalten.Add(new ImportSpalte("T1_RELEVANT", "T1 Relevant", Color.FromArgb(185, 220, 255)));
                    m_Spalten.Add(new ImportSpalte("DOKU_VT_APA", "Ansprechpartner Dokumentation Verfahrenstechnik", Color.FromArgb(176, 255, 216)));
                    m_Spalten.Add(new ImportSpalte("DOKU_VT_VERTR", "Vertreter Dokumentation Verfahrenstechnik", Color.FromArgb(176, 255, 216)));
                    if (!m_fgNurBetreuer)
                        m_Spalten.Add(new ImportSpalte("DOKU_VT_ANLAG", "Anlage(n) Dokumentation Verfahrenstechnik", Color.FromArgb(176, 255, 216)));
                    m_Spalten.Add(new ImportSpalte("DOKU_ELEKTRO_APA", "Ansprechpartner Dokumentation Elektro", Color.FromArgb(176, 255, 216)));
                    m_Spalten.Add(new ImportSpalte("DOKU_TGA_APA", "Ansprechpartner Dokumentation TGA", Color.FromArgb(176, 255, 216)));
                    m_Spalten.Add(new ImportSpalte("MRE_KOORD", "MRE Koordinator/Firma", Color.FromArgb(255, 168, 168)));
                    if (!m_fgNurBetreuer)
                        m_Spalten.Add(new ImportSpalte("VIP_RAEUME", "Räume mit VIP-Status", Color.FromArgb(255, 168, 168)));
                    // This branch reads nothing from the reader, but the successful query left one
                    // behind, so it is closed here as well.
                    if (m_FormHaupt.m_DB.Reader != null)
                        m_FormHaupt.m_DB.Reader.Close();
                }
            }

            // True is also returned when m_Spalten ended up empty, for example for a user whose
            // rows carry no known SPALTE. An empty list is not reported as a failure.
            return true;
        }
    }
}
