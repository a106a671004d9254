/*
 * Copies the fields marked in an edit grid from one source care record onto every target record
 * whose id is in m_Ids. The source is the loaded record whose GEBAEUDENR matches the item selected
 * in m_cbQualifikation. The fields are the columns whose cell in the grid's first row reads TRUE
 * or 1. Staff-role columns are copied as rows of the staff table, and all other columns by one
 * UPDATE each. The statements collect in m_SQLs and run together through SQLsAusfuehren, with
 * SqlText quoting every value.
 */
using PrjObviro;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using SYVELIO;
using syvaVio;

using ClassSicherung;

using static ClassWord.ClassListen;
using static ClassWord.WordVerarbeitung;
using static cvUdvDiverseFunktionen.LDAPFunktionen;
using static cvUdvGlobaleFunktionen.ADOTabellenFunktionen;
using static cvUdvGlobaleFunktionen.DLLFunktionen;
using static cvUdvGlobaleFunktionen.StringFunktionen;
using static cvUdvGlobaleFunktionen.RemoteFilesFunktionen;
using static cvUdvGlobaleFunktionen.FileFunktionen;
using static cvUdvGlobaleFunktionen.PathFunktionen;
using static ClassGebaeude.ClassTabellenLaden;
using static ClassGebaeude.ClassBetreuer;
using static ClassGebaeude.BetreuerFunktionen;

namespace PrjObviro
{
    public partial class Betreuungsliste_Sicherug
    {
        /*******************************************************************************************************
        * 
        * Kopieren: Betreuer, Copellaeten, Eigenschaften
        * 
        *******************************************************************************************************/
        private bool Kopieren()
        {
            // Empties the statement list first, so statements built by an earlier call are not
            // executed a second time.
            if (m_SQLs != null) m_SQLs.Clear();
            else m_SQLs = new List<string>();

            // Stays empty when no loaded record matches the selection, which makes the method stop
            // below.
            string id = "";

            foreach (Gebaeude betreuung in m_Betreuungen)
            {
                // Compares with the text of the selected item, and the first record with that
                // building number is taken as the source.
                if (betreuung.GEBAEUDENR == m_cbQualifikation.Items[m_cbQualifikation.SelectedIndex].ToString())
                {
                    id = betreuung.ID;
                    break;
                }
            }

            // Returns before any statement is built, so the database is left unchanged.
            if (string.IsNullOrWhiteSpace(id))
            {
                m_Log?.Eintrag(Log.Wichtigkeit.information, $"      \t  Id des Quelldatensatzes konnte nicht ermittelt werden!");
                return false;
            }


            // Each target gets one statement per marked column, or two for a staff-role column
            // while deletion is switched on. For example, two targets with three marked plain
            // columns give six UPDATEs.
            foreach (var item in m_Ids)
            {
                //Betreuer, Copellaeten, Eigenschaften
                for (int i = 0; i < m_BearbeitenDgv.Columns.Count; i++)
                {
                    // Only the first grid row is read. Its value is trimmed and upper-cased, so
                    // "true" or " 1 " also mark the column, and every other value skips it.
                    string content = m_BearbeitenDgv.Rows[0].Cells[i].Value.ToString().ToUpper().Trim();

                    if (content == "TRUE" || content == "1")
                    {
                        //Betreuer Copellaeten -> zeilen-, sonst spaltenweise kopieren
                        if (m_BearbeitenDgv.Columns[i].DataPropertyName == "BETRIEB_LEITER" ||
                            m_BearbeitenDgv.Columns[i].DataPropertyName == "BETRIEB_ING" ||
                            m_BearbeitenDgv.Columns[i].DataPropertyName == "KOO_HKS" ||
                            m_BearbeitenDgv.Columns[i].DataPropertyName == "SM_ETE" ||
                            m_BearbeitenDgv.Columns[i].DataPropertyName == "SM_EAP" ||
                            m_BearbeitenDgv.Columns[i].DataPropertyName == "SM_EAP_VERTR" ||
                            m_BearbeitenDgv.Columns[i].DataPropertyName == "SM_EAA" ||
                            m_BearbeitenDgv.Columns[i].DataPropertyName == "SM_EAA_VERTR" ||
                            m_BearbeitenDgv.Columns[i].DataPropertyName == "EMSR_FLK" ||
                            m_BearbeitenDgv.Columns[i].DataPropertyName == "SM_EA" ||
                            m_BearbeitenDgv.Columns[i].DataPropertyName == "ELEKTR_ANLAG_VERANTW" ||
                            m_BearbeitenDgv.Columns[i].DataPropertyName == "EBS" ||
                            m_BearbeitenDgv.Columns[i].DataPropertyName == "EBH" ||
                            m_BearbeitenDgv.Columns[i].DataPropertyName == "EBA_E" ||
                            m_BearbeitenDgv.Columns[i].DataPropertyName == "ELT_ENG" ||
                            m_BearbeitenDgv.Columns[i].DataPropertyName == "PORTFOLIO_MANAGER" ||
                            m_BearbeitenDgv.Columns[i].DataPropertyName == "OBJECT_MANAGER" ||
                            m_BearbeitenDgv.Columns[i].DataPropertyName == "SM_SPB" ||
                            m_BearbeitenDgv.Columns[i].DataPropertyName == "APP_MAN" ||
                            m_BearbeitenDgv.Columns[i].DataPropertyName == "BRANDSCHUTZ_ING" ||
                            m_BearbeitenDgv.Columns[i].DataPropertyName == "DOKU_VT_APA" ||
                            m_BearbeitenDgv.Columns[i].DataPropertyName == "DOKU_VT_VERTR" ||
                            m_BearbeitenDgv.Columns[i].DataPropertyName == "DOKU_ELEKTRO_APA" ||
                            m_BearbeitenDgv.Columns[i].DataPropertyName == "DOKU_TGA_APA" ||
                            m_BearbeitenDgv.Columns[i].DataPropertyName == "MRE_KOORD")
                        {
                            // With this flag set, the target's existing entries for the role are
                            // removed before the insert below, so the copy replaces them instead
                            // of adding to them.
                            if (m_fgBetreuerLoeschen)
                            {
                                // The LIKE prefix match removes every staff entry whose BETREUER
                                // value starts with the column name and ';', so entries of other
                                // roles whose name begins with the same text stay.
                                m_SQLs.Add(string.Format("DELETE FROM T_GEBAEUDE_BETREUUNG_BETREUER WHERE ID_BETREUUNG = {0} AND BETREUER LIKE '{1};%'",
                                                                SqlText(item), m_BearbeitenDgv.Columns[i].DataPropertyName));
                            }

                            // Copies the source's entries for this role into the target by INSERT
                            // ... SELECT. NOT EXISTS skips any BETREUER value the target already
                            // has, so keeping old entries or running the copy twice adds no
                            // duplicates. The column name goes into the LIKE pattern unquoted, and
                            // it is always one of the fixed names tested above.
                            m_SQLs.Add(string.Format("INSERT INTO T_GEBAEUDE_BETREUUNG_BETREUER (ID_BETREUUNG,BETREUER,ZUGEHOERIGKEIT,ZUSATZINFO_PRAE,ZUSATZINFO_POST,BEMERKUNGEN) \r\n" +
                                                                "SELECT\r\n" +
                                                                "  {0} AS ID_BETREUUNG,\r\n" +
                                                                "  bq.BETREUER,\r\n" +
                                                                "  bq.ZUGEHOERIGKEIT,\r\n" +
                                                                "  bq.ZUSATZINFO_PRAE,\r\n" +
                                                                "  bq.ZUSATZINFO_POST,\r\n" +
                                                                "  bq.BEMERKUNGEN\r\n" +
                                                                "FROM\r\n" +
                                                                "  T_GEBAEUDE_BETREUUNG_BETREUER bq\r\n" +
                                                                "WHERE\r\n" +
                                                                "  bq.ID_BETREUUNG = {1}\r\n" +
                                                                "  AND bq.BETREUER LIKE '{2};%'\r\n" +
                                                                "  AND bq.BETREUER IS NOT NULL\r\n" +
                                                                "  AND NOT EXISTS\r\n" +
                                                                "  (\r\n" +
                                                                "    SELECT 1 FROM T_GEBAEUDE_BETREUUNG_BETREUER bz WHERE bz.ID_BETREUUNG = {0} AND bz.BETREUER = bq.BETREUER\r\n" +
                                                                "  )", SqlText(item), SqlText(id), m_BearbeitenDgv.Columns[i].DataPropertyName));
                        }
                        else
                        {
                            // Copies one column by a subquery that reads the source row by
                            // ID_GUID. Doubling any double quote keeps the name a valid quoted
                            // identifier. For a marked column STATUS this gives UPDATE
                            // T_GEBAEUDE_BETREUUNG SET "STATUS" = (SELECT "STATUS" ... WHERE
                            // ID_GUID = 'source') WHERE ID_GUID = 'target'.
                            m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_BETREUUNG SET \"{0}\" = (SELECT \"{0}\" FROM T_GEBAEUDE_BETREUUNG WHERE ID_GUID = {1}) WHERE ID_GUID = {2}", m_BearbeitenDgv.Columns[i].DataPropertyName.Replace("\"", "\"\""), SqlText(id), SqlText(item)));
                        }
                    }
                }
            }

            // Nothing is written before this point, because all statements built above are
            // executed only here.
            if (!SQLsAusfuehren())
            {
                m_Log?.Eintrag(Log.Wichtigkeit.information, $"      \t  SQLs ausfuehren fehlgeschlagen!");
                return false;
            }

            // Reached only when the source id was found and SQLsAusfuehren reported success.
            return true;
        }

        /// <summary>
        /// Turns a value into a single-quoted SQL string literal for the statements built in
        /// Kopieren.
        /// </summary>
        private static string SqlText(string wert)
        {
            // Null becomes the empty literal '', and embedded quotes are doubled, so ab'c becomes
            // 'ab''c'.
            return "'" + (wert ?? "").Replace("'", "''") + "'";
        }
    }
}
