/*
 * Implements the search-and-replace of carers in the Betreuungsliste and the bulk handover of
 * persons to their designated replacements, all through SQL text built from templates.
 * HoleKonfiguration stores templates with ^-placeholders, which the other methods fill in with
 * String.Replace before passing the text to m_FormHaupt.m_DB. Each query method reads the one
 * shared m_FormHaupt.m_DB.Reader and closes it on every exit path before returning. Results pass
 * between methods through fields (m_Suchen, m_Ersetzen, m_SuchenWert, m_ErsetzenWert, m_Personen,
 * m_SQLs) rather than return values, so the calls depend on each other's order. The single-value
 * path turns two display names into person IDs, picks UPDATE or DELETE per selected grid row and
 * runs m_SQLs; the bulk path loads persons with ID_PERSON_ERSETZUNG set and, after a confirmation,
 * runs role, reference and cleanup statements.
 */
using System;
using SYVELIO;
using syneVo;

namespace PrjObviro
{
    public partial class Betreuungsliste
    {
        /// <summary>
        /// Stores the SQL templates used by the other methods, which only replace placeholders in
        /// these fields and therefore need this to have run first. It always returns true.
        /// </summary>
        private bool HoleKonfiguration()
        {

            // BETREUER holds a column name and a person ID joined by a semicolon, e.g.
            // 'SM_EA;abc', so LIKE '^Spalte;%' selects the entries of one role column.
            // string.Format gets no arguments and the text has no braces, so it is returned
            // unchanged.
            m_SQLSuchenErsetzenDaten = string.Format(@"
SELECT
  ID_GUID AS ID
FROM
  T_GEBAEUDE_BETREUUNG_BETREUER
WHERE
  ID_BETREUUNG = '^Id'
  AND BETREUER LIKE '^Spalte;%'
");

            // Lists display names of persons flagged in ^Spalte who are assigned in that column to
            // any of the rows in ^Ids. instr with start -1 searches for the last semicolon from
            // the end, so 'SM_EA;abc' yields 'abc'. The name is NACHNAME, plus ', VORNAME' when
            // VORNAME is set, plus ' (ZUSATZKENNUNG)' only when both are set; e.g. N, V, Z gives
            // 'N, V (Z)'.
            m_SQLSuchenErsetzenQuelle = string.Format(@"
SELECT
  NACHNAME || CASE WHEN VORNAME IS NOT NULL THEN (', ' || VORNAME || CASE WHEN ZUSATZKENNUNG IS NOT NULL THEN ' (' || ZUSATZKENNUNG || ')' END) END AS WERT
FROM
  T_GEBAEUDE_PERSONEN
WHERE
  ^Spalte = 1
  AND ID_GUID IN
  (
  SELECT
    substr(BETREUER, instr(BETREUER,';', - 1) + 1)
  FROM
    T_GEBAEUDE_BETREUUNG_BETREUER
  WHERE
    ID_BETREUUNG IN (^Ids)
    AND BETREUER LIKE '^Spalte;%'
  )
ORDER BY
  NACHNAME NULLS FIRST,
  VORNAME NULLS FIRST,
  ZUSATZKENNUNG NULLS FIRST

");

            // Same display names, but for every person flagged in ^Spalte whether or not they are
            // assigned anywhere, so any such person can be chosen as the replacement.
            m_SQLSuchenErsetzenZiel = string.Format(@"
SELECT
  NACHNAME || CASE WHEN VORNAME IS NOT NULL THEN (', ' || VORNAME || CASE WHEN ZUSATZKENNUNG IS NOT NULL THEN ' (' || ZUSATZKENNUNG || ')' END) END AS WERT
FROM
  T_GEBAEUDE_PERSONEN
WHERE
  ^Spalte = 1
ORDER BY
  NACHNAME NULLS FIRST,
  VORNAME NULLS FIRST,
  ZUSATZKENNUNG NULLS FIRST
");

            // Maps a chosen display name back to ID_GUID by comparing against the same name
            // expression as the list queries; the two expressions must stay identical or lookups
            // stop matching.
            m_SQLSuchenErsetzenQuelleWert = string.Format(@"
SELECT
  ID_GUID AS WERT
FROM
  T_GEBAEUDE_PERSONEN
WHERE
  NACHNAME || CASE WHEN VORNAME IS NOT NULL THEN (', ' || VORNAME || CASE WHEN ZUSATZKENNUNG IS NOT NULL THEN ' (' || ZUSATZKENNUNG || ')' END) END = '^Wert'
");

            // Same text as the source lookup; used for the target name by HoleErsetzenZielWert.
            m_SQLSuchenErsetzenZielWert = string.Format(@"
SELECT
  ID_GUID AS WERT
FROM
  T_GEBAEUDE_PERSONEN
WHERE
  NACHNAME || CASE WHEN VORNAME IS NOT NULL THEN (', ' || VORNAME || CASE WHEN ZUSATZKENNUNG IS NOT NULL THEN ' (' || ZUSATZKENNUNG || ')' END) END = '^Wert'
");

            // Returns a row when the grid row ^Id already has the target person in column ^Spalte,
            // which decides between update and delete.
            m_SQLPruefeZielWert = string.Format(@"
SELECT
  1
FROM
  T_GEBAEUDE_BETREUUNG_BETREUER
WHERE
  ID_BETREUUNG = '^Id'
  AND BETREUER LIKE '^Spalte;^Wert'
");

            // Removes the source entry; used when the target is already assigned to that row and
            // column.
            m_SQLDelete = String.Format("DELETE FROM T_GEBAEUDE_BETREUUNG_BETREUER WHERE ID_BETREUUNG = '^Id' AND BETREUER = '^Spalte;^Wert'");
            // The exact match on '^Spalte;^WertAlt' limits the change to the one entry of that
            // role column for that row.
            m_SQLUpdate = String.Format("UPDATE T_GEBAEUDE_BETREUUNG_BETREUER SET BETREUER = '^Spalte;^WertNeu' WHERE ID_BETREUUNG = '^Id' AND BETREUER = '^Spalte;^WertAlt'");

            return true;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a '...' literal, e.g. a'b becomes a''b.
        /// Null stays null, and String.Replace with a null replacement removes the placeholder
        /// entirely.
        /// </summary>
        private static string SQLWert(string Wert)
        {
            return Wert == null ? Wert : Wert.Replace("'", "''");
        }

        private bool HoleSuchenQuelle(string Spalte, string Ids)
        {
            // Spalte and Ids are inserted as given; Ids must already be text usable inside IN
            // (...), such as 'a','b'.
            string SQL = m_SQLSuchenErsetzenQuelle.Replace("^Spalte", Spalte).Replace("^Ids", Ids);

            if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
            {
                // Logged with Mittel importance and the full SQL text; m_Suchen keeps its previous
                // contents, because it is only replaced below.
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, String.Format(String.Format("      \t  Suchen Quelle einlesen fehlgeschlagen! SQL: {0}", SQL)));
                if (m_FormHaupt.m_DB.Reader != null)
                    m_FormHaupt.m_DB.Reader.Close();
                return false;
            }

            // Created before the empty check, so an empty result leaves an empty list rather than
            // the old one.
            m_Suchen = new System.Collections.Generic.List<string>();

            // No rows is not an error: it is logged as information and the method returns true.
            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, String.Format(String.Format("        \t  Keine Daten vorhanden! SQL: {0}", SQL)));
                if (m_FormHaupt.m_DB.Reader != null)
                    m_FormHaupt.m_DB.Reader.Close();
                return true;
            }

            // Each row adds one trimmed display name in the query's sort order; persons sharing a
            // name give duplicate entries.
            while (m_FormHaupt.m_DB.Reader.Read())
            {
                string Eintrag = m_FormHaupt.m_DB.Reader["WERT"].ToString().Trim();
                m_Suchen.Add(Eintrag);
            }

            if (m_FormHaupt.m_DB.Reader != null)
                m_FormHaupt.m_DB.Reader.Close();

            return true;
        }

        private bool HoleErsetzenZiel(string Spalte, string Ids)
        {
            // Same flow as HoleSuchenQuelle, filling m_Ersetzen from the target query, which has
            // no ^Ids placeholder.
            string SQL = m_SQLSuchenErsetzenZiel.Replace("^Spalte", Spalte).Replace("^Ids", Ids);

            if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, String.Format(String.Format("      \t  Ersetzen Ziel einlesen fehlgeschlagen! SQL: {0}", SQL)));
                if (m_FormHaupt.m_DB.Reader != null)
                    m_FormHaupt.m_DB.Reader.Close();
                return false;
            }

            m_Ersetzen = new System.Collections.Generic.List<string>();

            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, String.Format(String.Format("        \t  Keine Daten vorhanden! SQL: {0}", SQL)));
                if (m_FormHaupt.m_DB.Reader != null)
                    m_FormHaupt.m_DB.Reader.Close();
                return true;
            }

            while (m_FormHaupt.m_DB.Reader.Read())
            {
                string Eintrag = m_FormHaupt.m_DB.Reader["WERT"].ToString().Trim();
                m_Ersetzen.Add(Eintrag);
            }

            if (m_FormHaupt.m_DB.Reader != null)
                m_FormHaupt.m_DB.Reader.Close();

            return true;
        }

        private bool HoleSuchenQuelleWert(String Wert)
        {
            // Cleared first, so a name without a match leaves an empty string while the method
            // still returns true; only a failed query returns false.
            m_SuchenWert = "";
            // Applies the same quote doubling as SQLWert.
            String SQL = m_SQLSuchenErsetzenQuelleWert.Replace("^Wert", Wert == null ? Wert : Wert.Replace("'", "''"));

            if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, String.Format(String.Format("      \t  Suchen Quellwert einlesen fehlgeschlagen! SQL: {0}", SQL)));
                if (m_FormHaupt.m_DB.Reader != null)
                    m_FormHaupt.m_DB.Reader.Close();
                return false;
            }

            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, String.Format(String.Format("        \t  Keine Daten vorhanden! SQL: {0}", SQL)));
                if (m_FormHaupt.m_DB.Reader != null)
                    m_FormHaupt.m_DB.Reader.Close();
                return true;
            }

            // Only the first row is read; if several persons share the display name, which ID is
            // taken depends on the row order the database returns.
            if (m_FormHaupt.m_DB.Reader.Read())
                m_SuchenWert = m_FormHaupt.m_DB.Reader["WERT"].ToString().Trim();

            if (m_FormHaupt.m_DB.Reader != null)
                m_FormHaupt.m_DB.Reader.Close();
            return true;
        }

        private bool HoleErsetzenZielWert(String Wert)
        {
            // Same reset-then-lookup flow as HoleSuchenQuelleWert, filling m_ErsetzenWert.
            m_ErsetzenWert = "";
            String SQL = m_SQLSuchenErsetzenZielWert.Replace("^Wert", Wert == null ? Wert : Wert.Replace("'", "''"));

            if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, String.Format(String.Format("      \t  Ersetzen Zielwert einlesen fehlgeschlagen! SQL: {0}", SQL)));
                if (m_FormHaupt.m_DB.Reader != null)
                    m_FormHaupt.m_DB.Reader.Close();
                return false;
            }

            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, String.Format(String.Format("        \t  Keine Daten vorhanden! SQL: {0}", SQL)));
                if (m_FormHaupt.m_DB.Reader != null)
                    m_FormHaupt.m_DB.Reader.Close();
                return true;
            }

            if (m_FormHaupt.m_DB.Reader.Read())
                m_ErsetzenWert = m_FormHaupt.m_DB.Reader["WERT"].ToString().Trim();

            if (m_FormHaupt.m_DB.Reader != null)
                m_FormHaupt.m_DB.Reader.Close();
            return true;
        }

        /// <summary>
        /// Reports through fgVorhanden whether the entry exists; the return value only says whether
        /// the query ran, and on failure fgVorhanden keeps the caller's value.
        /// </summary>
        private bool PruefeZielWertVorhanden(ref bool fgVorhanden, String Wert, String Id, String Spalte)
        {
            // Wert and Id are quote-escaped, Spalte is inserted as given.
            String SQL = m_SQLPruefeZielWert.Replace("^Wert", SQLWert(Wert)).Replace("^Id", SQLWert(Id)).Replace("^Spalte", Spalte);

            if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, String.Format(String.Format("      \t  Zielwert pruefen fehlgeschlagen! SQL: {0}", SQL)));
                if (m_FormHaupt.m_DB.Reader != null)
                    m_FormHaupt.m_DB.Reader.Close();
                return false;
            }

            if (!m_FormHaupt.m_DB.Reader.HasRows)
                fgVorhanden = false;
            else
                fgVorhanden = true;

            if (m_FormHaupt.m_DB.Reader != null)
                m_FormHaupt.m_DB.Reader.Close();

            return true;
        }

        /// <summary>
        /// Replaces the person chosen in m_cbSuchen by the one chosen in m_cbErsetzen, in column
        /// m_AktuelleSpalte, for every row that has a selected cell.
        /// </summary>
        private bool ErsetzungDurchfuehren()
        {
            // Both lookups must finish before the loop, because it reads m_SuchenWert and
            // m_ErsetzenWert.
            if (!HoleSuchenQuelleWert(m_cbSuchen.Items[m_cbSuchen.SelectedIndex].ToString()))
                return false;
            
            if (!HoleErsetzenZielWert(m_cbErsetzen.Items[m_cbErsetzen.SelectedIndex].ToString()))
                return false;

            // A fresh list on each call, so statements from an earlier run are not executed again.
            m_SQLs = new System.Collections.Generic.List<string>();

            // One statement per selected cell, with the Id taken from column m_iSpalteId of the
            // cell's row; several cells in one row give repeated statements for the same Id, and
            // since all checks run before anything executes, the repeats get the same choice.
            foreach (System.Windows.Forms.DataGridViewCell Cell in m_FormHaupt.m_DataGrid.SelectedCells)
            {
                string Id = m_FormHaupt.m_DataGrid.Rows[Cell.RowIndex].Cells[m_iSpalteId].Value.ToString().Trim();

                bool fgVorhanden = false;

                if (!PruefeZielWertVorhanden(ref fgVorhanden, m_ErsetzenWert, Id, m_AktuelleSpalte))
                    return false;

                // If the target is already assigned, deleting the source entry avoids two entries
                // for the same person; otherwise the source entry is rewritten to the target.
                if (fgVorhanden)
                    m_SQLs.Add(m_SQLDelete.Replace("^Wert", SQLWert(m_SuchenWert)).Replace("^Id", SQLWert(Id)).Replace("^Spalte", m_AktuelleSpalte));
                else
                    m_SQLs.Add(m_SQLUpdate.Replace("^WertNeu", SQLWert(m_ErsetzenWert)).Replace("^WertAlt", SQLWert(m_SuchenWert)).Replace("^Id", SQLWert(Id)).Replace("^Spalte", m_AktuelleSpalte));
            }

            // Nothing is written until every statement is collected; a failed lookup or check
            // returns false before SQLsAusfuehren is reached.
            if (!SQLsAusfuehren())
                return false;

            return true;
        }

        /// <summary>
        /// Loads into m_Personen the persons that have ID_PERSON_ERSETZUNG set, either among m_Ids
        /// or, with fgAlleErsetzen, across the whole table.
        /// </summary>
        private bool HoleErsetzungen(Boolean fgAlleErsetzen)
        {
            m_Personen = new System.Collections.Generic.List<PrjObviro.Betreuungsliste.Person>();

            String IdPersonen = "";
            String SQL = "";

            if (!fgAlleErsetzen)
            {
                // With no IDs it returns true and m_Personen stays empty.
                if (m_Ids.Count < 1)
                    return true;

                // Builds the IN list, e.g. IDs a and b give 'a','b'; a comma is only added once
                // the text is non-empty.
                foreach (string Id in m_Ids)
                {
                    if (String.IsNullOrWhiteSpace(IdPersonen))
                        IdPersonen += "'" + SQLWert(Id) + "'";
                    else
                        IdPersonen += ",'" + SQLWert(Id) + "'";
                }

                // The IS NOT NULL filter guarantees every loaded person has a replacement ID for
                // ErsetzungenDurchfuehren.
                SQL = String.Format(@"
SELECT
  p.ID_GUID,
  p.ID_PERSON_ERSETZUNG,
  p.BETRIEB_LEITER,
  p.BETRIEB_ING,
  p.KOO_HKS,
  p.SM_ETE,
  p.SM_EAP,
  p.SM_EAP_VERTR,
  p.SM_EAA,
  p.SM_EAA_VERTR,
  p.EMSR_FLK,
  p.SM_EA,
  p.ELEKTR_ANLAG_VERANTW,
  p.EBS,
  p.EBH,
  p.EBA_E,
  p.ELT_ENG,
  p.PORTFOLIO_MANAGER,
  p.OBJECT_MANAGER,
  p.SM_SPB,
  p.APP_MAN,
  p.BRANDSCHUTZ_ING,
  p.DOKU_VT_APA,
  p.DOKU_VT_VERTR,
  p.DOKU_ELEKTRO_APA,
  p.DOKU_TGA_APA,
  p.MRE_KOORD,
  p.BEARBEITER,
  p.VERSIONIERUNG,
  p.KEINE_PERSON
FROM
  T_GEBAEUDE_PERSONEN p
WHERE
  p.ID_PERSON_ERSETZUNG IS NOT NULL
  AND p.ID_GUID IN ({0})
", IdPersonen);
            }
            else
            {
                SQL = String.Format(@"
SELECT
  p.ID_GUID,
  p.ID_PERSON_ERSETZUNG,
  p.BETRIEB_LEITER,
  p.BETRIEB_ING,
  p.KOO_HKS,
  p.SM_ETE,
  p.SM_EAP,
  p.SM_EAP_VERTR,
  p.SM_EAA,
  p.SM_EAA_VERTR,
  p.EMSR_FLK,
  p.SM_EA,
  p.ELEKTR_ANLAG_VERANTW,
  p.EBS,
  p.EBH,
  p.EBA_E,
  p.ELT_ENG,
  p.PORTFOLIO_MANAGER,
  p.OBJECT_MANAGER,
  p.SM_SPB,
  p.APP_MAN,
  p.BRANDSCHUTZ_ING,
  p.DOKU_VT_APA,
  p.DOKU_VT_VERTR,
  p.DOKU_ELEKTRO_APA,
  p.DOKU_TGA_APA,
  p.MRE_KOORD,
  p.BEARBEITER,
  p.VERSIONIERUNG,
  p.KEINE_PERSON
FROM
  T_GEBAEUDE_PERSONEN p
WHERE
  p.ID_PERSON_ERSETZUNG IS NOT NULL
");
            }

            if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, String.Format(String.Format("      \t  Personen einlesen fehlgeschlagen! SQL: {0}", SQL)));
                if (m_FormHaupt.m_DB.Reader != null)
                    m_FormHaupt.m_DB.Reader.Close();
                return false;
            }

            // Every column is read as trimmed text; a NULL reads as an empty string, so only a
            // stored 1 later counts as a set role.
            if (m_FormHaupt.m_DB.Reader.HasRows)
            {
                while (m_FormHaupt.m_DB.Reader.Read())
                {
                    Person Eintrag = new Person();
                    Eintrag.ID_GUID = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString().Trim();
                    Eintrag.ID_PERSON_ERSETZUNG = m_FormHaupt.m_DB.Reader["ID_PERSON_ERSETZUNG"].ToString().Trim();
                    Eintrag.BETRIEB_LEITER = m_FormHaupt.m_DB.Reader["BETRIEB_LEITER"].ToString().Trim();
                    Eintrag.BETRIEB_ING = m_FormHaupt.m_DB.Reader["BETRIEB_ING"].ToString().Trim();
                    Eintrag.KOO_HKS = m_FormHaupt.m_DB.Reader["KOO_HKS"].ToString().Trim();
                    Eintrag.SM_ETE = m_FormHaupt.m_DB.Reader["SM_ETE"].ToString().Trim();
                    Eintrag.SM_EAP = m_FormHaupt.m_DB.Reader["SM_EAP"].ToString().Trim();
                    Eintrag.SM_EAP_VERTR = m_FormHaupt.m_DB.Reader["SM_EAP_VERTR"].ToString().Trim();
                    Eintrag.SM_EAA = m_FormHaupt.m_DB.Reader["SM_EAA"].ToString().Trim();
                    Eintrag.SM_EAA_VERTR = m_FormHaupt.m_DB.Reader["SM_EAA_VERTR"].ToString().Trim();
                    Eintrag.EMSR_FLK = m_FormHaupt.m_DB.Reader["EMSR_FLK"].ToString().Trim();
                    Eintrag.SM_EA = m_FormHaupt.m_DB.Reader["SM_EA"].ToString().Trim();
                    Eintrag.ELEKTR_ANLAG_VERANTW = m_FormHaupt.m_DB.Reader["ELEKTR_ANLAG_VERANTW"].ToString().Trim();
                    Eintrag.EBS = m_FormHaupt.m_DB.Reader["EBS"].ToString().Trim();
                    Eintrag.EBH = m_FormHaupt.m_DB.Reader["EBH"].ToString().Trim();
                    Eintrag.EBA_E = m_FormHaupt.m_DB.Reader["EBA_E"].ToString().Trim();
                    Eintrag.ELT_ENG = m_FormHaupt.m_DB.Reader["ELT_ENG"].ToString().Trim();
                    Eintrag.PORTFOLIO_MANAGER = m_FormHaupt.m_DB.Reader["PORTFOLIO_MANAGER"].ToString().Trim();
                    Eintrag.OBJECT_MANAGER = m_FormHaupt.m_DB.Reader["OBJECT_MANAGER"].ToString().Trim();
                    Eintrag.SM_SPB = m_FormHaupt.m_DB.Reader["SM_SPB"].ToString().Trim();
                    Eintrag.APP_MAN = m_FormHaupt.m_DB.Reader["APP_MAN"].ToString().Trim();
                    Eintrag.BRANDSCHUTZ_ING = m_FormHaupt.m_DB.Reader["BRANDSCHUTZ_ING"].ToString().Trim();
                    Eintrag.DOKU_VT_APA = m_FormHaupt.m_DB.Reader["DOKU_VT_APA"].ToString().Trim();
                    Eintrag.DOKU_VT_VERTR = m_FormHaupt.m_DB.Reader["DOKU_VT_VERTR"].ToString().Trim();
                    Eintrag.DOKU_ELEKTRO_APA = m_FormHaupt.m_DB.Reader["DOKU_ELEKTRO_APA"].ToString().Trim();
                    Eintrag.DOKU_TGA_APA = m_FormHaupt.m_DB.Reader["DOKU_TGA_APA"].ToString().Trim();
                    Eintrag.MRE_KOORD = m_FormHaupt.m_DB.Reader["MRE_KOORD"].ToString().Trim();
                    Eintrag.BEARBEITER = m_FormHaupt.m_DB.Reader["BEARBEITER"].ToString().Trim();
                    Eintrag.VERSIONIERUNG = m_FormHaupt.m_DB.Reader["VERSIONIERUNG"].ToString().Trim();
                    Eintrag.KEINE_PERSON = m_FormHaupt.m_DB.Reader["KEINE_PERSON"].ToString().Trim();
                    m_Personen.Add(Eintrag);
                }
            }
            // Also reached when no rows came back, leaving m_Personen empty.
            if (m_FormHaupt.m_DB.Reader != null)
                m_FormHaupt.m_DB.Reader.Close();

            return true;
        }

        /// <summary>
        /// Builds, per person, statements that move roles and references from ID_GUID to
        /// ID_PERSON_ERSETZUNG, then runs them all after a confirmation.
        /// </summary>
        private bool ErsetzungenDurchfuehren(Boolean fgLoeschen)
        {
            m_SQLs = new System.Collections.Generic.List<string>();

            foreach (Person P in m_Personen)
            {
                // Both IDs are escaped once here and reused in every statement below.
                string IdAlt = SQLWert(P.ID_GUID);
                string IdNeu = SQLWert(P.ID_PERSON_ERSETZUNG);

                // Übertragen der Rollen auf die Ersatzperson
                if (P.BETRIEB_LEITER == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET BETRIEB_LEITER = 1 WHERE ID_GUID = '{0}'", IdNeu));
                // Each flag set on the old person adds one UPDATE; flags are only raised to 1 on
                // the replacement, and none it already has are cleared.
                if (P.BETRIEB_ING == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET BETRIEB_ING = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.KOO_HKS == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET KOO_HKS = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.SM_ETE == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET SM_ETE = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.SM_EAP == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET SM_EAP = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.SM_EAP_VERTR == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET SM_EAP_VERTR = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.SM_EAA == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET SM_EAA = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.SM_EAA_VERTR == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET SM_EAA_VERTR = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.EMSR_FLK == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET EMSR_FLK = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.SM_EA == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET SM_EA = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.ELEKTR_ANLAG_VERANTW == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET ELEKTR_ANLAG_VERANTW = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.EBS == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET EBS = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.EBH == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET EBH = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.EBA_E == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET EBA_E = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.ELT_ENG == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET ELT_ENG = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.PORTFOLIO_MANAGER == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET PORTFOLIO_MANAGER = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.OBJECT_MANAGER == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET OBJECT_MANAGER = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.SM_SPB == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET SM_SPB = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.APP_MAN == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET APP_MAN = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.BRANDSCHUTZ_ING == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET BRANDSCHUTZ_ING = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.DOKU_VT_APA == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET DOKU_VT_APA = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.DOKU_VT_VERTR == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET DOKU_VT_VERTR = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.DOKU_ELEKTRO_APA == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET DOKU_ELEKTRO_APA = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.DOKU_TGA_APA == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET DOKU_TGA_APA = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.MRE_KOORD == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET MRE_KOORD = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.BEARBEITER == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET BEARBEITER = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.VERSIONIERUNG == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET VERSIONIERUNG = 1 WHERE ID_GUID = '{0}'", IdNeu));
                if (P.KEINE_PERSON == "1")
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET KEINE_PERSON = 1 WHERE ID_GUID = '{0}'", IdNeu));

                // Ersetzen der Betreuer
                m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_BETREUUNG_BETREUER SET BETREUER = REPLACE(BETREUER, '{0}', '{1}')", IdAlt, IdNeu));

                // Ersetzen der Bearbeiter
                m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_BEARBEITUNG SET ID_PERSON = REPLACE(ID_PERSON, '{0}', '{1}')", IdAlt, IdNeu));

                // Ersetzen der Bearbeiter-Versionierung
                m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_BEARBEITUNG_VERSION SET ID_PERSON_AENDERUNG = REPLACE(ID_PERSON_AENDERUNG, '{0}', '{1}')", IdAlt, IdNeu));

                // Comes after the three REPLACE statements, which have no WHERE and rewrite every
                // occurrence of the old ID text in those columns. With fgLoeschen the old person
                // is deleted; otherwise only its ID_PERSON_ERSETZUNG is cleared, so the IS NOT
                // NULL filter no longer loads it.
                if (fgLoeschen)
                    m_SQLs.Add(String.Format("DELETE FROM T_GEBAEUDE_PERSONEN WHERE ID_GUID = '{0}'", IdAlt));
                else
                    m_SQLs.Add(String.Format("UPDATE T_GEBAEUDE_PERSONEN SET ID_PERSON_ERSETZUNG = NULL WHERE ID_GUID = '{0}'", IdAlt));

            }

            // Asks before executing, with No as the default button; 1 gives 'Person', 2 gives
            // 'Personen', and an empty m_Personen still shows the dialog for 0 Personen. Answering
            // No discards the collected statements and still returns true.
            if (System.Windows.Forms.MessageBox.Show(String.Format("Sollen die Ersetzungen von {0} Person{1} wirklich durchgeführt werden?", m_Personen.Count, m_Personen.Count == 1 ? "" : "en"), "Ersetzungen übernehmen", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
            {
                // Ersetzungsliste abarbeiten
                if (!SQLsAusfuehren())
                    return false;
            }

            return true;
        }
    }
}
