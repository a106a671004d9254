/*
 * Builds, for one record, a history of a field hierarchy: ErmittleHierarchie reads the change
 * history of the first level's field (or of its reference field) from the history table. It then
 * fills the remaining levels in one of two ways: by querying the history again, or by resolving
 * reference keys through each level's own selection SQL. It then joins the values of all levels
 * into one display entry per change and adds these to m_Daten. State is shared through fields:
 * m_Hierarchien, m_Trenner, m_AngezeigterFeldAlias, and the readers of m_DBHist and m_DB, which
 * are closed after each query. HoleReferenzWert connects to a reference data source and looks up
 * the display value for a single key.
 */
using System;
using System.Collections.Generic;

namespace QuataNia;

public partial class Historisierung_Sicherung
{
    private bool ErmittleHierarchie()
    {
        m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Information,
            string.Format("        \t  Ermittle Hierarchie."));

        // Reused for every history row read for level 0; each row gets a fresh instance.
        syneVo.FormHaupt.DatensatzHist EinHistEintrag;

        Historisierung_Sicherung.HierarchieDaten EineHierarchie;
        // Level 0 is the leading level whose history rows define how many combined entries are
        // produced; the method assumes m_Hierarchien holds at least one level.
        EineHierarchie = m_Hierarchien[0];

        m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Information,
            string.Format("        \t  Hierarchie: {0}, Feld: {1}", EineHierarchie.m_Name, (m_fgReferenz ? EineHierarchie.m_ReferenzFeld : EineHierarchie.m_FeldName)));

        if (m_fgReferenz)
        {
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Information,
                string.Format("        \t  Referenzwerte einlesen."));
        }

        string sDatenQuelle = m_FormHaupt.m_TabellenInfo.DatenQuelle;
        // GibSQLFeldwert rewrites the value in place into the form used inside the SQL text for
        // the history DBMS; a false result aborts the whole method. The same is done for table and
        // field below.
        if (!m_FormHaupt.GibSQLFeldwert(ref sDatenQuelle, m_DBMSHist, "String")) { return false; }

        string sTabelle = m_FormHaupt.m_TabellenInfo.Tabelle;
        if (!m_FormHaupt.GibSQLFeldwert(ref sTabelle, m_DBMSHist, "String")) { return false; }

        // In reference mode the history is searched under the reference field name, while the
        // entries built below are still recorded under m_FeldName.
        string sFeld = m_fgReferenz ? EineHierarchie.m_ReferenzFeld : EineHierarchie.m_FeldName;
        if (!m_FormHaupt.GibSQLFeldwert(ref sFeld, m_DBMSHist, "String")) { return false; }

        string sDatensatzId = m_DatensatzId;
        // An id that already starts with a quote is used as it stands; any other id is quoted and
        // its inner quotes doubled, e.g. ab'c becomes 'ab''c'. The id must not be empty, since its
        // first character is read.
        if (sDatensatzId.Substring(0, 1) != "'") { sDatensatzId = "'" + sDatensatzId.Replace("'", "''") + "'"; }
        // Ascending order by date and time puts the oldest change first in level 0's list; the
        // order of m_Daten below depends on this.
        string sSQL = $@"
SELECT
  `WERT`,
  `AKTION`,
  `ART`,
  `DATUM`,
  `UHRZEIT`,
  `BENUTZER`,
  `BEMERKUNGEN`
FROM
  {m_FormHaupt.m_TabellenInfo.Tabelle_Historisierung}
WHERE
  `DATENQUELLE` = {sDatenQuelle}
  AND `TABELLE` = {sTabelle}
  AND `ID_DATENSATZ` = {sDatensatzId}
  AND `FELD` = {sFeld}
ORDER BY
  `DATUM`,
  `UHRZEIT`";

        // For SQL Server, Postgres and SQLite the backtick identifier quotes become double quotes;
        // any other DBMS keeps the backticks as written.
        if (m_DBMSHist == syneVo.DBMS.SQLServer) { sSQL = sSQL.Replace("`", "\""); }
        else if (m_DBMSHist == syneVo.DBMS.Postgres ||
                 m_DBMSHist == syneVo.DBMS.SQLite) { sSQL = sSQL.Replace("`", "\""); }

        if (m_fgDebug)
        {
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Information,
            string.Format("        \t  SQL: {0}", sSQL));
        }

        // On failure the reader is closed before returning, so the shared m_DBHist does not keep
        // an open reader for the next query.
        if (!m_DBHist.SQLAbfrage(sSQL))
        {
            if (m_DBHist.Reader != null) { if (!m_DBHist.Reader.IsClosed) { m_DBHist.Reader.Close(); } }
            return false;
        }
        // No rows with the field name as given: the query is repeated with the field name in upper
        // case, and this time newest first.
        if (!m_DBHist.Reader.HasRows)
        {
            if (m_DBHist.Reader != null) { if (!m_DBHist.Reader.IsClosed) { m_DBHist.Reader.Close(); } }

            // Es förderte zu viele unnötige Meldungen. Jede Datenquelle wo die Feldnamen in Groß- oder Kleinschrift geschrieben sind
            // wird verglichen. Ich versuche dem Problem mal auf den Grund zu gehen und ein "upper" im SQL zu verwenden.
            sSQL = $@"
SELECT
  `WERT`,
  `AKTION`,
  `ART`,
  `DATUM`,
  `UHRZEIT`,
  `BENUTZER`,
  `BEMERKUNGEN`
FROM
  {m_FormHaupt.m_TabellenInfo.Tabelle_Historisierung}
WHERE
  `DATENQUELLE` = {sDatenQuelle}
  AND `TABELLE` = {sTabelle}
  AND `ID_DATENSATZ` = {sDatensatzId}
  AND `FELD` = {sFeld.ToUpper()}
ORDER BY
  `DATUM` DESC,
  `UHRZEIT` DESC";

            // Same identifier quoting as for the first query.
            if (m_DBMSHist == syneVo.DBMS.SQLServer) { sSQL = sSQL.Replace("`", "\""); }
            else if (m_DBMSHist == syneVo.DBMS.Postgres ||
                     m_DBMSHist == syneVo.DBMS.SQLite) { sSQL = sSQL.Replace("`", "\""); }

            if (m_fgDebug)
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Information,
                string.Format("        \t  SQL: {0}", sSQL));
            }

            if (!m_DBHist.SQLAbfrage(sSQL))
            {
                if (m_DBHist.Reader != null) { if (!m_DBHist.Reader.IsClosed) { m_DBHist.Reader.Close(); } }
                return false;
            }
        }
        // HasRows refers to whichever query ran last, the first one or the upper-case retry; if
        // both found nothing, level 0 stays empty.
        if (m_DBHist.Reader.HasRows)
        {
            while (m_DBHist.Reader.Read())
            {
                EinHistEintrag = new();

                EinHistEintrag.m_Datenquelle = m_FormHaupt.m_TabellenInfo.DatenQuelle;
                EinHistEintrag.m_Tabelle = m_FormHaupt.m_TabellenInfo.Tabelle;
                EinHistEintrag.m_DatensatzId = m_DatensatzId;
                EinHistEintrag.m_Feld = EineHierarchie.m_FeldName; // Bei referenz den Wert insert
                // The stored history value serves as both key and value; in reference mode m_Wert
                // is later replaced by the resolved display text, while m_Schluessel keeps the
                // key.
                EinHistEintrag.m_Schluessel = m_DBHist.Reader[0].ToString().Trim();
                EinHistEintrag.m_Wert = EinHistEintrag.m_Schluessel;
                EinHistEintrag.m_Aktion = m_DBHist.Reader[1].ToString().Trim();
                EinHistEintrag.m_Art = m_DBHist.Reader[2].ToString().Trim();
                // The date is parsed with the current culture and reformatted as dd.MM.yyyy, which
                // the follow-up queries pass to TO_DATE with the matching 'DD.MM.YYYY' mask.
                DateTime DtDatum = Convert.ToDateTime(m_DBHist.Reader[3].ToString().Trim());
                EinHistEintrag.m_Datum = DtDatum.ToString("dd.MM.yyyy");
                EinHistEintrag.m_Uhrzeit = m_DBHist.Reader[4].ToString().Trim();
                EinHistEintrag.m_Benutzer = m_DBHist.Reader[5].ToString().Trim();
                EinHistEintrag.m_Bemerkungen = m_DBHist.Reader[6].ToString().Trim();
                // The alias is looked up by m_FeldName, so that field must be present in
                // m_MapFeldInfo.
                syneVo.FeldInfo FI = (syneVo.FeldInfo)m_FormHaupt.m_MapFeldInfo[EinHistEintrag.m_Feld];
                EinHistEintrag.m_FeldAlias = FI.FeldAlias;

                EineHierarchie.m_HierarchieWerte.Add(EinHistEintrag);
            }
            if (m_DBHist.Reader != null) { if (!m_DBHist.Reader.IsClosed) { m_DBHist.Reader.Close(); } }
        }

        // Without any level-0 history nothing further is done, and the method returns true with
        // m_Daten unchanged.
        if (EineHierarchie.m_HierarchieWerte.Count > 0)
        {
            if (!m_fgReferenz)
            {
                // Noch die anderen Hierarchieebenen ermitteln
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Information,
                    string.Format("        \t  Weitere Werte ermitteln."));

                syneVo.FormHaupt.DatensatzHist EinWert;

                // Non-reference mode: each further level is filled from its own history, one value
                // per level-0 entry.
                if (m_Hierarchien.Count > 1)
                {
                    for (int h = 1; h < m_Hierarchien.Count; h++)
                    {
                        m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Information,
                            string.Format("        \t  Hierarchie: {0}, Feld: {1}", m_Hierarchien[h].m_Name, m_Hierarchien[h].m_FeldName));

                        string sFeldName = m_Hierarchien[h].m_FeldName;
                        if (!m_FormHaupt.GibSQLFeldwert(ref sFeldName, m_DBMSHist, "String")) { return false; }

                        foreach (syneVo.FormHaupt.DatensatzHist EinHistEintrag2 in EineHierarchie.m_HierarchieWerte)
                        {
                            // The count before the lookup shows afterwards whether this level-0
                            // entry produced a value for level h.
                            int iAnzahlVorher = m_Hierarchien[h].m_HierarchieWerte.Count;
                            string sAktion = EinHistEintrag2.m_Aktion;
                            // Action, user, date and time of the level-0 entry become literals for
                            // the query, which links the dependent change to the same edit.
                            if (!m_FormHaupt.GibSQLFeldwert(ref sAktion, m_DBMSHist, "String")) { return false; }

                            string sBenutzer = EinHistEintrag2.m_Benutzer;
                            if (!m_FormHaupt.GibSQLFeldwert(ref sBenutzer, m_DBMSHist, "String")) { return false; }

                            string sDatum = EinHistEintrag2.m_Datum;
                            if (!m_FormHaupt.GibSQLFeldwert(ref sDatum, m_DBMSHist, "String")) { return false; }

                            string sUhrzeit = EinHistEintrag2.m_Uhrzeit;
                            if (!m_FormHaupt.GibSQLFeldwert(ref sUhrzeit, m_DBMSHist, "String")) { return false; }

                            // Finds changes to level h's field made with the same action by the
                            // same user at or after the level-0 entry's date and time. Ascending
                            // order makes the single row read below the earliest such change.
                            sSQL = $@"
SELECT
  `WERT`,
  `AKTION`,
  `ART`,
  `DATUM`,
  `UHRZEIT`,
  `BENUTZER`,
  `BEMERKUNGEN`
FROM
  {m_FormHaupt.m_TabellenInfo.Tabelle_Historisierung}
WHERE
  `DATENQUELLE` = {sDatenQuelle}
  AND `TABELLE` = {sTabelle}
  AND `ID_DATENSATZ` = {sDatensatzId}
  AND `FELD` = {sFeldName}
  AND `AKTION` = {sAktion}
  AND `BENUTZER` = {sBenutzer}
  AND (`DATUM` > TO_DATE({sDatum}, 'DD.MM.YYYY')
    OR (`DATUM` = TO_DATE({sDatum}, 'DD.MM.YYYY') AND `UHRZEIT` >= {sUhrzeit}))
ORDER BY
  `DATUM`,
  `UHRZEIT`";

                            // Same identifier quoting as for the first query.
                            if (m_DBMSHist == syneVo.DBMS.SQLServer) { sSQL = sSQL.Replace("`", "\""); }
                            else if (m_DBMSHist == syneVo.DBMS.Postgres ||
                                     m_DBMSHist == syneVo.DBMS.SQLite) { sSQL = sSQL.Replace("`", "\""); }

                            if (m_fgDebug)
                            {
                                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Information,
                                string.Format("        \t  SQL: {0}", sSQL));
                            }

                            if (!m_DBHist.SQLAbfrage(sSQL))
                            {
                                if (m_DBHist.Reader != null) { if (!m_DBHist.Reader.IsClosed) { m_DBHist.Reader.Close(); } }
                                return false;
                            }
                            // As for level 0, a missing result is retried with the field name in
                            // upper case.
                            if (!m_DBHist.Reader.HasRows)
                            {
                                if (m_DBHist.Reader != null) { if (!m_DBHist.Reader.IsClosed) { m_DBHist.Reader.Close(); } }
                                // Es förderte zu viele unnötige Meldungen. Jede Datenquelle wo die Feldnamen in Groß- oder Kleinschrift geschrieben sind
                                // wird verglichen. Ich versuche dem Problem mal auf den Grund zu gehen und ein "upper" im SQL zu verwenden.
                                sSQL = $@"
SELECT
  `WERT`,
  `AKTION`,
  `ART`,
  `DATUM`,
  `UHRZEIT`,
  `BENUTZER`,
  `BEMERKUNGEN`
FROM
  {m_FormHaupt.m_TabellenInfo.Tabelle_Historisierung}
WHERE
  `DATENQUELLE` = {sDatenQuelle}
  AND `TABELLE` = {sTabelle}
  AND `ID_DATENSATZ` = {sDatensatzId}
  AND `FELD` = {sFeldName.ToUpper()}
  AND `AKTION` = {sAktion}
  AND `BENUTZER` = {sBenutzer}
  AND (`DATUM` > TO_DATE({sDatum}, 'DD.MM.YYYY')
    OR (`DATUM` = TO_DATE({sDatum}, 'DD.MM.YYYY') AND `UHRZEIT` >= {sUhrzeit}))
ORDER BY
  `DATUM`,
  `UHRZEIT`";

                                if (m_DBMSHist == syneVo.DBMS.SQLServer) { sSQL = sSQL.Replace("`", "\""); }
                                else if (m_DBMSHist == syneVo.DBMS.Postgres ||
                                         m_DBMSHist == syneVo.DBMS.SQLite) { sSQL = sSQL.Replace("`", "\""); }

                                if (m_fgDebug)
                                {
                                    m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Information,
                                    string.Format("        \t  SQL: {0}", sSQL));
                                }

                                if (!m_DBHist.SQLAbfrage(sSQL))
                                {
                                    if (m_DBHist.Reader != null) { if (!m_DBHist.Reader.IsClosed) { m_DBHist.Reader.Close(); } }
                                    return false;
                                }
                            }
                            if (m_DBHist.Reader.HasRows)
                            {
                                // Only the first row is taken, so each level-0 entry adds at most
                                // one value to level h.
                                if (m_DBHist.Reader.Read())
                                {
                                    EinWert = new();

                                    EinWert.m_Datenquelle = m_FormHaupt.m_TabellenInfo.DatenQuelle;
                                    EinWert.m_Tabelle = m_FormHaupt.m_TabellenInfo.Tabelle;
                                    EinWert.m_DatensatzId = m_DatensatzId;
                                    EinWert.m_Feld = m_Hierarchien[h].m_FeldName;
                                    EinWert.m_Schluessel = m_DBHist.Reader[0].ToString().Trim();
                                    EinWert.m_Wert = EinWert.m_Schluessel;
                                    EinWert.m_Aktion = m_DBHist.Reader[1].ToString().Trim();
                                    EinWert.m_Art = m_DBHist.Reader[2].ToString().Trim();
                                    // Same date reformatting as for level 0, so all levels show
                                    // dates in one format.
                                    DateTime DtDatum = Convert.ToDateTime(m_DBHist.Reader[3].ToString().Trim());
                                    EinWert.m_Datum = DtDatum.ToString("dd.MM.yyyy");
                                    EinWert.m_Uhrzeit = m_DBHist.Reader[4].ToString().Trim();
                                    EinWert.m_Benutzer = m_DBHist.Reader[5].ToString().Trim();
                                    EinWert.m_Bemerkungen = m_DBHist.Reader[6].ToString().Trim();
                                    syneVo.FeldInfo FI = (syneVo.FeldInfo)m_FormHaupt.m_MapFeldInfo[EinWert.m_Feld];
                                    EinWert.m_FeldAlias = FI.FeldAlias;
                                    m_Hierarchien[h].m_HierarchieWerte.Add(EinWert);
                                }
                                if (m_DBHist.Reader != null) { if (!m_DBHist.Reader.IsClosed) { m_DBHist.Reader.Close(); } }
                            }
                            // A placeholder with an empty value is added when nothing was found.
                            // After the loop, level h therefore holds exactly one entry per
                            // level-0 entry, at the same index.
                            if (m_Hierarchien[h].m_HierarchieWerte.Count == iAnzahlVorher)
                            {
                                EinWert = new();
                                EinWert.m_Feld = m_Hierarchien[h].m_FeldName;
                                EinWert.m_Wert = "";
                                m_Hierarchien[h].m_HierarchieWerte.Add(EinWert);
                            }
                        }
                    }
                }
            }
            else
            {
                // Reference mode: every level, including level 0, resolves each level-0 key
                // through its own selection SQL on the data source connection m_DB.
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Information,
                    string.Format("        \t  Ueber die Referenzwerte alle Auswahlwerte ermitteln."));
                // The reference field's info decides below whether an empty key becomes the SQL
                // literal NULL; missing info ends the method with false.
                syneVo.FeldInfo FI = (syneVo.FeldInfo)m_FormHaupt.m_MapFeldInfo[EineHierarchie.m_ReferenzFeld];
                if (FI == null)
                {
                    m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,
                        string.Format("      \t  FeldInfo des Referenzfeldes konnte nicht gelesen werden!"));
                    return false;
                }

                for (int h = 0; h < m_Hierarchien.Count; h++)
                {
                    m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Information,
                        string.Format("        \t  Hierarchie: {0}, Feld: {1}", m_Hierarchien[h].m_Name, m_Hierarchien[h].m_FeldName));
                    for (int i = 0; i < EineHierarchie.m_HierarchieWerte.Count; i++)
                    {
                        // A blank key becomes NULL unless the reference field is of type String.
                        // Otherwise quotes are doubled, so a key A'B is inserted as A''B and the
                        // selection SQL must supply its own quotes around string keys.
                        string schluessel = EineHierarchie.m_HierarchieWerte[i].m_Schluessel;
                        // Schluessel bei Wert = None leer und sollte auch so gebracuht werden, Problem bei MariaDB
                        if ((string.IsNullOrWhiteSpace(schluessel)) && (FI.FeldTyp != "String")) { schluessel = "NULL"; }
                        else { schluessel = schluessel?.Replace("'", "''"); }

                        // The marker ^Referenzwert is replaced by plain text substitution in every
                        // place it occurs in the level's SQL.
                        string sAuswahlSQLNeu = m_Hierarchien[h].m_SQL.Replace("^Referenzwert", schluessel);
                        if (m_fgDebug)
                        {
                            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Information,
                            string.Format("        \t  AuswahlSQL: {0}", sAuswahlSQLNeu));
                        }

                        // A failing selection SQL is logged with its full text and ends the method
                        // with false.
                        if (!m_DB.SQLAbfrage(sAuswahlSQLNeu))
                        {
                            if (m_DB.Reader != null) { if (!m_DB.Reader.IsClosed) { m_DB.Reader.Close(); } }
                            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,
                                string.Format("      \t  Fehler im Auswahl SQL! SQL:\r\n\r\n{0}\r\n", sAuswahlSQLNeu));
                            return false;
                        }
                        // Only the first row of the selection counts. With no row, level 0 keeps
                        // its key as the value, and the other levels get an empty entry for this
                        // position.
                        if (m_DB.Reader.HasRows && m_DB.Reader.Read())
                        {
                            if (h == 0)
                            {
                                // m_Hierarchien[0] is the same object as EineHierarchie, so this
                                // overwrites the level-0 entry's value in place. Later levels
                                // still use m_Schluessel, which is left untouched.
                                m_Hierarchien[h].m_HierarchieWerte[i].m_Wert = m_DB.Reader[0].ToString().Trim();
                                syneVo.FeldInfo fi = (syneVo.FeldInfo)m_FormHaupt.m_MapFeldInfo[m_Hierarchien[h].m_HierarchieWerte[i].m_Feld];
                                m_Hierarchien[h].m_HierarchieWerte[i].m_FeldAlias = fi.FeldAlias;
                            }
                            else
                            {
                                // The dependent entry copies the level-0 entry's change data and
                                // key, and only its field and value are its own.
                                syneVo.FormHaupt.DatensatzHist EintragHist = new();
                                EintragHist.m_Datenquelle = EineHierarchie.m_HierarchieWerte[i].m_Datenquelle;
                                EintragHist.m_Tabelle = EineHierarchie.m_HierarchieWerte[i].m_Tabelle;
                                EintragHist.m_DatensatzId = EineHierarchie.m_HierarchieWerte[i].m_DatensatzId;
                                EintragHist.m_Feld = m_Hierarchien[h].m_FeldName;
                                EintragHist.m_Schluessel = EineHierarchie.m_HierarchieWerte[i].m_Schluessel;
                                EintragHist.m_Wert = m_DB.Reader[0].ToString().Trim();
                                EintragHist.m_Aktion = EineHierarchie.m_HierarchieWerte[i].m_Aktion;
                                EintragHist.m_Art = EineHierarchie.m_HierarchieWerte[i].m_Art;
                                EintragHist.m_Datum = EineHierarchie.m_HierarchieWerte[i].m_Datum;
                                EintragHist.m_Uhrzeit = EineHierarchie.m_HierarchieWerte[i].m_Uhrzeit;
                                EintragHist.m_Benutzer = EineHierarchie.m_HierarchieWerte[i].m_Benutzer;
                                EintragHist.m_Bemerkungen = EineHierarchie.m_HierarchieWerte[i].m_Bemerkungen;

                                syneVo.FeldInfo FI2 = (syneVo.FeldInfo)m_FormHaupt.m_MapFeldInfo[EintragHist.m_Feld];
                                EintragHist.m_FeldAlias = FI2.FeldAlias;
                                m_Hierarchien[h].m_HierarchieWerte.Add(EintragHist);
                            }
                        }
                        else if (h != 0)
                        {
                            syneVo.FormHaupt.DatensatzHist EintragHist = new();
                            EintragHist.m_Feld = m_Hierarchien[h].m_FeldName;
                            EintragHist.m_Wert = "";
                            m_Hierarchien[h].m_HierarchieWerte.Add(EintragHist);
                        }

                        // The reader is closed after each key, so the next SQLAbfrage on m_DB
                        // starts without an open reader.
                        if (m_DB.Reader != null) { if (!m_DB.Reader.IsClosed) { m_DB.Reader.Close(); } }
                    }
                }
            }

            // Kann gleich mit der Ausgabe der Ebenen beginnen, da alle Daten da sind

            for (int i = 0; i < m_AlleTrenner.Length; i++)
            {
                // Picks the first candidate separator that occurs in no value of any level.
                // Example: with candidates | and ; and a value A|B, the separator becomes ;.
                bool fgVorhanden = false;
                foreach (HierarchieDaten HD in m_Hierarchien)
                {
                    foreach (syneVo.FormHaupt.DatensatzHist EinEintrag in HD.m_HierarchieWerte)
                    {
                        if (EinEintrag.m_Wert.Contains(m_AlleTrenner[i])) { fgVorhanden = true; break; }
                    }
                    if (fgVorhanden) { break; }
                }
                if (!fgVorhanden)
                {
                    m_Trenner = m_AlleTrenner[i].ToString();
                    break;
                }
            }
            // m_Trenner is only assigned here when a free candidate exists; if it is still blank,
            // the combined values cannot be separated unambiguously and the method fails.
            if (string.IsNullOrWhiteSpace(m_Trenner))
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,
                    string.Format("      \t  Es konnte kein Trenner fuer die Hierarchie ermittelt werden!"));
                return false;
            }

            // Eintraege sortieren und als Liste up-rcken. (So bleibt immer das oberste Element stehen.)
            List<syneVo.FormHaupt.DatensatzHist> Add = new();
            // One combined entry is built per level-0 entry, taking the values of all levels at
            // the same index.
            for (int i = 0; i < EineHierarchie.m_HierarchieWerte.Count; i++)
            {
                syneVo.FormHaupt.DatensatzHist Datensatz = new();
                Datensatz.m_Datenquelle = EineHierarchie.m_HierarchieWerte[i].m_Datenquelle;
                Datensatz.m_Tabelle = EineHierarchie.m_HierarchieWerte[i].m_Tabelle;
                Datensatz.m_DatensatzId = EineHierarchie.m_HierarchieWerte[i].m_DatensatzId;
                Datensatz.m_Feld = EineHierarchie.m_HierarchieWerte[i].m_Feld;
                Datensatz.m_Schluessel = EineHierarchie.m_HierarchieWerte[i].m_Schluessel;
                Datensatz.m_Wert = EineHierarchie.m_HierarchieWerte[i].m_Wert;
                Datensatz.m_Aktion = EineHierarchie.m_HierarchieWerte[i].m_Aktion;
                Datensatz.m_Art = EineHierarchie.m_HierarchieWerte[i].m_Art;
                Datensatz.m_Datum = EineHierarchie.m_HierarchieWerte[i].m_Datum;
                Datensatz.m_Uhrzeit = EineHierarchie.m_HierarchieWerte[i].m_Uhrzeit;
                Datensatz.m_Benutzer = EineHierarchie.m_HierarchieWerte[i].m_Benutzer;
                Datensatz.m_Bemerkungen = EineHierarchie.m_HierarchieWerte[i].m_Bemerkungen;

                // Versuch alle Hierarchiewerte in einem Eintrag zu verbergen
                syneVo.FormHaupt.HierarchieEintrag EinEintrag = new();
                // The first hierarchy entry holds level 0's value; further levels follow in level
                // order.
                EinEintrag.m_FeldWert = EineHierarchie.m_HierarchieWerte[i].m_Wert;
                Datensatz.m_HierarchieEintraege.Add(EinEintrag);

                if (m_Hierarchien.Count > 1)
                {
                    for (int j = 1; j < m_Hierarchien.Count; j++)
                    {
                        // A level without a value ends the entry, so the hierarchy entries keep
                        // the positions of their levels.
                        if (i >= m_Hierarchien[j].m_HierarchieWerte.Count)
                            break;
                        // Values are joined with spaces around the separator. Example: values
                        // Europa, Deutschland, Berlin with separator | give Europa | Deutschland |
                        // Berlin.
                        Datensatz.m_Wert = Datensatz.m_Wert + " " + m_Trenner + " " + m_Hierarchien[j].m_HierarchieWerte[i].m_Wert;
                        syneVo.FormHaupt.HierarchieEintrag EinEintrag2 = new();
                        EinEintrag2.m_FeldWert = m_Hierarchien[j].m_HierarchieWerte[i].m_Wert;
                        Datensatz.m_HierarchieEintraege.Add(EinEintrag2);
                    }
                }
                Add.Add(Datensatz);
            }
            // The combined entries are added in reverse order. With the ascending first query the
            // newest change comes first; after the descending retry the oldest does.
            for (int i = Add.Count - 1; i >= 0; i--) { m_Daten.Add(Add[i]); }
            for (int i = 0; i < m_Hierarchien.Count; i++)
            {
                // The displayed alias is built the same way as the values, e.g. Region | Land, so
                // the caption matches the combined value.
                if (i == 0) { m_AngezeigterFeldAlias = m_Hierarchien[i].m_FeldAlias; }
                else { m_AngezeigterFeldAlias = m_AngezeigterFeldAlias + " " + m_Trenner + " " + m_Hierarchien[i].m_FeldAlias; }
            }
        }

        // True also covers the case where no history was found and nothing was added.
        return true;
    }

    /// <summary>Liest den Wert eines Referenzfeldes anhand seines Schluessels (Primärschlüssel) und Alias </summary>
    private bool HoleReferenzWert(syneVo.FeldInfo FI, ref string Schluessel, ref string Wert)
    {
        // Datenquelle mit abweichender Datenquelle verbinden
        if (!string.IsNullOrWhiteSpace(FI.AbweichendeDatenquelle))
        {
            // DatenQuelleVerbinden fills m_DBReferenz, m_DBMSReferenz and
            // m_DatenQuellenNameReferenz by reference, and the lookup below runs on that
            // connection. A failed connection is shown to the user and returns false.
            if (!m_FormHaupt.DatenQuelleVerbinden(FI.AbweichendeDatenquelle, ref m_DBReferenz, ref m_DBMSReferenz, ref m_DatenQuellenNameReferenz))
            {
                SYVELIO.MeldungsFenster.Zeigen(
                    $"Verbindung mit abweichender Datenquelle '{FI.AbweichendeDatenquelle}' fehlgeschlagen!");
                return false;
            }
        }
        // Datenquelle verbinden
        else
        {
            if (!m_FormHaupt.DatenQuelleVerbinden(m_FormHaupt.m_TabellenInfo.DatenQuelle, ref m_DBReferenz, ref m_DBMSReferenz, ref m_DatenQuellenNameReferenz))
            {
                SYVELIO.MeldungsFenster.Zeigen(
                    $"Verbindung mit Datenquelle '{m_FormHaupt.m_TabellenInfo.DatenQuelle}' fehlgeschlagen!");
                return false;
            }
        }

        // Gibt es einen (im Vergleich zur Vorgängermethode) neuen Wert für den alten Wert
        if (!m_DBReferenz.SQLAbfrage(FI.Referenz_SQL))
        {
            if (m_DBReferenz.Reader != null)
            {
                if (!m_DBReferenz.Reader.IsClosed) { m_DBReferenz.Reader.Close(); }
            }
            return false;
        }

        // An empty result returns false, which the caller can distinguish from a lookup that ran
        // but matched no key.
        if (!m_DBReferenz.Reader.HasRows)
        {
            if (m_DBReferenz.Reader != null)
            {
                if (!m_DBReferenz.Reader.IsClosed) { m_DBReferenz.Reader.Close(); }
            }

            // Kann dennoch vorkommen, wenn zum Beispiel ein Schlüssel aus einem Referenzierten Objekt gelöscht wurde
            return false;
        }

        // Referenz_SQL must return the columns SCHLUESSEL and WERT. The rows are compared with the
        // trimmed key text, and the first match ends the scan.
        while (m_DBReferenz.Reader.Read())
        {
            if (m_DBReferenz.Reader["SCHLUESSEL"].ToString().Trim() == Schluessel)
            {
                Wert = m_DBReferenz.Reader["WERT"].ToString().Trim();
                break;
            }
        }

        if (m_DBReferenz.Reader != null)
        {
            if (!m_DBReferenz.Reader.IsClosed) { m_DBReferenz.Reader.Close(); }
        }
        // True means that the lookup ran. If no row matched, Wert keeps the value it had on entry,
        // and Schluessel is never changed.
        return true;
    }
}
