/*
 * Replaces one person by another in care assignments, either for the grid cells the user selected
 * or for every person marked with a successor. HoleKonfiguration must run first, because it fills
 * the SQL templates whose caret markers (^Id, ^Spalte, ^Ids, ^Wert, ^WertNeu, ^WertAlt) the other
 * methods fill in by plain string replacement. The single-swap path loads display-name lists into
 * m_Suchen and m_Ersetzen and maps the names chosen in m_cbSuchen and m_cbErsetzen back to ID_GUID
 * values. It then builds a DELETE or UPDATE for each selected grid cell. The bulk path loads
 * persons with ID_PERSON_ERSETZUNG set, builds statements that carry their flags and references
 * over to the successor, and asks for confirmation. Both paths collect statements in m_SQLs for
 * SQLsAusfuehren, and each query closes the shared m_FormHaupt.m_DB.Reader on every path before
 * returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.DirectoryServices.AccountManagement;
using System.Windows.Forms;
//
using syneVo;
using SYVELIOAllgemein;
//
using Ionic.Zip;

namespace PrjObviro
{
    public partial class Betreuungsliste_Sicherug
    {
        // Konfiguration holen
        private bool HoleKonfiguration()
        {
            // SQL Suchen Ersetzen Daten
            m_SQLSuchenErsetzenDaten = string.Format(@"
SELECT
  ID_GUID AS ID
FROM
  T_GEBAEUDE_BETREUUNG_BETREUER
WHERE
  ID_BETREUUNG = '^Id'
  AND BETREUER LIKE '^Spalte;%'
");

            // SQL Suchen Ersetzen Quelle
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

            // SQL Suchen Ersetzen Ziel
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

            // SQL Suchen Ersetzen Quelle Wert
            m_SQLSuchenErsetzenQuelleWert = string.Format(@"
SELECT
  ID_GUID AS WERT
FROM
  T_GEBAEUDE_PERSONEN
WHERE
  NACHNAME || CASE WHEN VORNAME IS NOT NULL THEN (', ' || VORNAME || CASE WHEN ZUSATZKENNUNG IS NOT NULL THEN ' (' || ZUSATZKENNUNG || ')' END) END = '^Wert'
");

            // SQL Suchen Ersetzen Ziel Wert
            m_SQLSuchenErsetzenZielWert = string.Format(@"
SELECT
  ID_GUID AS WERT
FROM
  T_GEBAEUDE_PERSONEN
WHERE
  NACHNAME || CASE WHEN VORNAME IS NOT NULL THEN (', ' || VORNAME || CASE WHEN ZUSATZKENNUNG IS NOT NULL THEN ' (' || ZUSATZKENNUNG || ')' END) END = '^Wert'
");

            // SQL prüfe Ziel Wert
            m_SQLPruefeZielWert = string.Format(@"
SELECT
  1
FROM
  T_GEBAEUDE_BETREUUNG_BETREUER
WHERE
  ID_BETREUUNG = '^Id'
  AND BETREUER LIKE '^Spalte;^Wert'
");

            // SQL Delete
            m_SQLDelete = string.Format("DELETE FROM T_GEBAEUDE_BETREUUNG_BETREUER WHERE ID_BETREUUNG = '^Id' AND BETREUER = '^Spalte;^Wert'");

            // SQL Update
            m_SQLUpdate = string.Format("UPDATE T_GEBAEUDE_BETREUUNG_BETREUER SET BETREUER = '^Spalte;^WertNeu' WHERE ID_BETREUUNG = '^Id' AND BETREUER = '^Spalte;^WertAlt'");

            // BETREUER values are text of the form 'column;person-GUID', so the templates match
            // with LIKE '^Spalte;%' and the source query takes the part after the last semicolon.
            // A display name is NACHNAME, then ', VORNAME' only when VORNAME is set, then '
            // (ZUSATZKENNUNG)' only when both are set: surname A, first name B and suffix C give
            // 'A, B (C)', and surname A alone gives 'A'. The two Wert lookups compare against that
            // same expression, so all copies must stay identical. string.Format gets no arguments
            // here, so a brace added to any template would make it throw a FormatException. The
            // method always returns true.
            return true;
        }

        // Textwert für SQL-Literal maskieren
        private static string SQLText(string Wert)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, and
            // turns null into an empty string; for example a'b becomes a''b. Column names passed
            // in as ^Spalte are never run through this, so they are inserted exactly as given.
            return (Wert ?? "").Replace("'", "''");
        }

        // hole Suchen Quelle
        private bool HoleSuchenQuelle(string Spalte, string Ids)
        {
            // Lists the display names of persons whose ^Spalte flag column equals 1 and whose GUID
            // follows the last semicolon of a BETREUER entry for that column in one of the given
            // care records. Ids must already be a comma-separated list of quoted literals such as
            // 'x','y', the same form HoleErsetzungen builds. Spalte is inserted unescaped, so it
            // has to be a plain column name of T_GEBAEUDE_PERSONEN.
            string sSQL = m_SQLSuchenErsetzenQuelle.Replace("^Spalte", Spalte).Replace("^Ids", Ids);

            // Abfrage durchführen
            if (!m_FormHaupt.m_DB.SQLAbfrage(sSQL))
            {
                // Logeintrag schreiben
                if (m_Log != null)
                {
                    // The log line carries the complete SQL text with all markers filled in, so
                    // the failing statement can be read straight from the log.
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Suchen Quelle einlesen fehlgeschlagen! SQL: " + sSQL));
                }
                // Reader-Objekt schließen
                if (m_FormHaupt.m_DB.Reader != null)
                {
                    m_FormHaupt.m_DB.Reader.Close();
                }
                // A failed query is logged and reported as false after the reader has been closed.
                return false;
            }

            // The list is replaced only after the query succeeded, so on failure the previous
            // m_Suchen stays in place. Rows arrive in the ORDER BY sequence: surname, then first
            // name, then suffix, with nulls first.
            m_Suchen = new List<string>();
            // Abfrageergebnis durchstreifen
            if (m_FormHaupt.m_DB.Reader.HasRows)
            {
                while(m_FormHaupt.m_DB.Reader.Read())
                {
                    string s = m_FormHaupt.m_DB.Reader["WERT"].ToString().Trim();

                    m_Suchen.Add(s);
                }
            }
            else
            {
                // Logeintrag schreiben
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Zeitungswichtig, string.Format("        \t  Keine Daten vorhanden! SQL: " + sSQL));
                }
                // Reader-Objekt schließen
                if (m_FormHaupt.m_DB.Reader != null)
                {
                    m_FormHaupt.m_DB.Reader.Close();
                }

                // An empty result is not an error: it is logged at the Zeitungswichtig level and
                // returns true, leaving m_Suchen as an empty list.
                return true;
            }

            // Reader-Objekt schließen
            if (m_FormHaupt.m_DB.Reader != null)
            {
                m_FormHaupt.m_DB.Reader.Close();
            }

            return true;
        }

        // hole Ersetzen Ziel
        private bool HoleErsetzenZiel(string Spalte, string Ids)
        {
            // Follows the same pattern as HoleSuchenQuelle, but lists every person whose ^Spalte
            // flag is 1, whether or not they are assigned anywhere yet, and writes the names into
            // m_Ersetzen.
            string sSQL = m_SQLSuchenErsetzenZiel.Replace("^Spalte", Spalte).Replace("^Ids", Ids);

            // Abfrage durchführen
            if (!m_FormHaupt.m_DB.SQLAbfrage(sSQL))
            {
                // Logeintrag schreiben
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Ersetzen Ziel einlesen fehlgeschlagen! SQL: " + sSQL));
                }
                // Reader-Objekt schließen
                if (m_FormHaupt.m_DB.Reader != null)
                {
                    m_FormHaupt.m_DB.Reader.Close();
                }
                return false;
            }

            // Like m_Suchen, m_Ersetzen is only replaced once the query has succeeded; an empty
            // result leaves it empty and still returns true.
            m_Ersetzen = new List<string>();
            // Abfrageergebnis durchstreifen
            if (m_FormHaupt.m_DB.Reader.HasRows)
            {
                while (m_FormHaupt.m_DB.Reader.Read())
                {
                    string s = m_FormHaupt.m_DB.Reader["WERT"].ToString().Trim();

                    m_Ersetzen.Add(s);
                }
            }
            else
            {
                // Logeintrag schreiben
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Zeitungswichtig, string.Format("        \t  Keine Daten vorhanden! SQL: " + sSQL));
                }
                // Reader-Objekt schließen
                if (m_FormHaupt.m_DB.Reader != null)
                {
                    m_FormHaupt.m_DB.Reader.Close();
                }

                return true;
            }

            // Reader-Objekt schließen
            if (m_FormHaupt.m_DB.Reader != null)
            {
                m_FormHaupt.m_DB.Reader.Close();
            }

            return true;
        }

        // hole Suchen Quelle Wert
        private bool HoleSuchenQuelleWert(string Wert)
        {
            // Resolves a display name back to its ID_GUID in m_SuchenWert. Resetting it first
            // means a failed or empty lookup leaves an empty string rather than an earlier
            // person's id.
            m_SuchenWert = "";

            // The name is escaped the same way SQLText does and compared with the display-name
            // expression, so a name taken from the source list maps back to the person it came
            // from.
            string sSQL = m_SQLSuchenErsetzenQuelleWert.Replace("^Wert", (Wert ?? "").Replace("'", "''"));

            // Abfrage durchführen
            if (!m_FormHaupt.m_DB.SQLAbfrage(sSQL))
            {
                // Logeintrag schreiben
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Suchen Quellwert einlesen fehlgeschlagen! SQL: " + sSQL));
                }
                // Reader-Objekt schließen
                if (m_FormHaupt.m_DB.Reader != null)
                {
                    m_FormHaupt.m_DB.Reader.Close();
                }
                return false;
            }

            m_SuchenWert = "";
            // Abfrageergebnis durchstreifen
            if (m_FormHaupt.m_DB.Reader.HasRows)
            {
                // Only the first row is read. The query has no ORDER BY, so if two persons share
                // the same display name, the database decides which GUID is returned.
                if (m_FormHaupt.m_DB.Reader.Read())
                {
                    m_SuchenWert = m_FormHaupt.m_DB.Reader["WERT"].ToString().Trim();
                }
            }
            else
            {
                // Logeintrag schreiben
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Zeitungswichtig, string.Format("        \t  Keine Daten vorhanden! SQL: " + sSQL));
                }
                // Reader-Objekt schließen
                if (m_FormHaupt.m_DB.Reader != null)
                {
                    m_FormHaupt.m_DB.Reader.Close();
                }

                return true;
            }

            // Reader-Objekt schließen
            if (m_FormHaupt.m_DB.Reader != null)
            {
                m_FormHaupt.m_DB.Reader.Close();
            }

            return true;
        }

        // hole Ersetzen Ziel Wert
        private bool HoleErsetzenZielWert(string Wert)
        {
            m_ErsetzenWert = "";

            // Mirrors HoleSuchenQuelleWert for the replacement side and leaves the GUID in
            // m_ErsetzenWert, or an empty string if the query fails or finds nothing.
            string sSQL = m_SQLSuchenErsetzenZielWert.Replace("^Wert", (Wert ?? "").Replace("'", "''"));

            // Abfrage durchführen
            if (!m_FormHaupt.m_DB.SQLAbfrage(sSQL))
            {
                // Logeintrag schreiben
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Ersetzen Zielwert einlesen fehlgeschlagen! SQL: " + sSQL));
                }
                // Reader-Objekt schließen
                if (m_FormHaupt.m_DB.Reader != null)
                {
                    m_FormHaupt.m_DB.Reader.Close();
                }
                return false;
            }

            m_ErsetzenWert = "";
            // Abfrageergebnis durchstreifen
            if (m_FormHaupt.m_DB.Reader.HasRows)
            {
                // As on the source side, only the first matching person is taken.
                if (m_FormHaupt.m_DB.Reader.Read())
                {
                    m_ErsetzenWert = m_FormHaupt.m_DB.Reader["WERT"].ToString().Trim();
                }
            }
            else
            {
                // Logeintrag schreiben
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Zeitungswichtig, string.Format("        \t  Keine Daten vorhanden! SQL: " + sSQL));
                }
                // Reader-Objekt schließen
                if (m_FormHaupt.m_DB.Reader != null)
                {
                    m_FormHaupt.m_DB.Reader.Close();
                }

                return true;
            }

            // Reader-Objekt schließen
            if (m_FormHaupt.m_DB.Reader != null)
            {
                m_FormHaupt.m_DB.Reader.Close();
            }

            return true;
        }

        // prüfe Ziel Wert vorhanden
        private bool PruefeZielWertVorhanden(ref bool fgVorhanden, string Wert, string Id, string Spalte)
        {
            // Asks whether care record Id already holds the entry 'Spalte;Wert'. Wert and Id are
            // escaped, Spalte is not. Because the comparison uses LIKE, a % or _ inside Wert acts
            // as a wildcard.
            string sSQL = m_SQLPruefeZielWert.Replace("^Wert", SQLText(Wert)).Replace("^Id", SQLText(Id)).Replace("^Spalte", Spalte);

            // Abfrage durchführen
            if (!m_FormHaupt.m_DB.SQLAbfrage(sSQL))
            {
                // Logeintrag schreiben
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Zielwert pruefen fehlgeschlagen! SQL: " + sSQL));
                }
                // Reader-Objekt schließen
                if (m_FormHaupt.m_DB.Reader != null)
                {
                    m_FormHaupt.m_DB.Reader.Close();
                }
                // On failure fgVorhanden keeps whatever value the caller passed in, and false is
                // returned.
                return false;
            }

            // Abfrageergebnis durchstreifen
            if (m_FormHaupt.m_DB.Reader.HasRows)
            {
                // Any returned row counts as present; the selected value itself is never read.
                fgVorhanden = true;
            }
            else
            {
                fgVorhanden = false;
            }

            // Reader-Objekt schließen
            if (m_FormHaupt.m_DB.Reader != null)
            {
                m_FormHaupt.m_DB.Reader.Close();
            }

            return true;
        }

        // Ersetzung durchführen
        private bool ErsetzungDurchfuehren()
        {
            // hole Suchen Quelle Wert
            if (!HoleSuchenQuelleWert(m_cbSuchen.Items[m_cbSuchen.SelectedIndex].ToString()))
            {
                return false;
            }

            // hole Ersetzen Ziel Wert
            if (!HoleErsetzenZielWert(m_cbErsetzen.Items[m_cbErsetzen.SelectedIndex].ToString()))
            {
                return false;
            }

            // Both combo boxes need a selected item before this method runs, because a
            // SelectedIndex of -1 would make the Items lookup throw. At this point m_SuchenWert
            // and m_ErsetzenWert hold the old and new person GUIDs, or empty strings if a name was
            // not found.
            m_SQLs = new List<string>();
            // Each selected cell, not each row, yields one statement, so a row with two selected
            // cells gets the same statement twice. The cell in column m_iSpalteId supplies the
            // care-record GUID and must not be null, since Value.ToString() is called on it.
            foreach (DataGridViewCell objCelle in m_FormHaupt.m_DataGrid.SelectedCells)
            {
                // GUID holen
                string Id = m_FormHaupt.m_DataGrid.Rows[objCelle.RowIndex].Cells[m_iSpalteId].Value.ToString().Trim();

                // prüfe Ziel Wert vorhanden
                bool fgVorhanden = false;
                // All existence checks run before anything is executed, so each one sees the
                // database as it stood before this replacement.
                if (!PruefeZielWertVorhanden(ref fgVorhanden, m_ErsetzenWert, Id, m_AktuelleSpalte))
                {
                    return false;
                }

                if (fgVorhanden)
                {
                    // If the new person is already assigned in this column, renaming the old entry
                    // would produce a second identical entry, so the old entry is deleted instead.
                    // With old X and new Y, record R holding both 'col;X' and 'col;Y' ends up with
                    // only 'col;Y'.
                    m_SQLs.Add(m_SQLDelete.Replace("^Wert", SQLText(m_SuchenWert)).Replace("^Id", SQLText(Id)).Replace("^Spalte", m_AktuelleSpalte));
                }
                else
                {
                    // Otherwise the old entry is rewritten in place. ^WertNeu and ^WertAlt are
                    // replaced as whole markers; a plain ^Wert replacement run first would have
                    // turned them into the value followed by Neu or Alt.
                    m_SQLs.Add(m_SQLUpdate.Replace("^WertNeu", SQLText(m_ErsetzenWert)).Replace("^WertAlt", SQLText(m_SuchenWert)).Replace("^Id", SQLText(Id)).Replace("^Spalte", m_AktuelleSpalte));
                }
            }

            // SQLs ausführen
            if (!SQLsAusfuehren())
            {
                // SQLsAusfuehren runs the collected m_SQLs, and its failure is passed straight
                // through as false.
                return false;
            }

            return true;
        }

        // hole alle Ersetzungen
        private bool HoleErsetzungen(bool fgAlleErsetzen)
        {
            // Loads into m_Personen every person marked for replacement, meaning
            // ID_PERSON_ERSETZUNG is set, either from the whole table or only from m_Ids. The list
            // is reset first, so an early return or a failed query leaves it empty rather than
            // stale.
            m_Personen = new List<Person>();

            string sSQL = "";
            string sIds = "";

            // nur für selektierte Objekte ersetzen
            if (!fgAlleErsetzen)
            {
                // keine Objekte > abbrechen
                if (m_Ids.Count < 1)
                {
                    // With no selected ids there is nothing to load, and this counts as success.
                    return true;
                }

                // Ids aufsplitten
                foreach (string s in m_Ids)
                {
                    // Builds the IN list: ids a and b give 'a','b'. The first element gets no
                    // leading comma because sIds is still empty at that point.
                    if (string.IsNullOrWhiteSpace(sIds))
                    {
                        sIds = sIds + "'" + SQLText(s) + "'";
                    }
                    else
                    {
                        sIds = sIds + ",'" + SQLText(s) + "'";
                    }
                }

                // Every column the loop below reads by name has to appear in this select list, or
                // the reader lookup fails. The same holds for the unfiltered query further down.
                sSQL = string.Format(@"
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
", sIds);
            }
            // für alle Objekte ersetzen
            else
            {
                // This query has the same column list, without the ID_GUID restriction, so every
                // marked person in the table is loaded.
                sSQL = string.Format(@"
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

            // Abfrage durchführen
            if (!m_FormHaupt.m_DB.SQLAbfrage(sSQL))
            {
                // Logeintrag schreiben
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Personen einlesen fehlgeschlagen! SQL: " + sSQL));
                }
                // Reader-Objekt schließen
                if (m_FormHaupt.m_DB.Reader != null)
                {
                    m_FormHaupt.m_DB.Reader.Close();
                }
                return false;
            }

            // Abfrageergebnis durchstreifen
            if (m_FormHaupt.m_DB.Reader.HasRows)
            {
                // A NULL column arrives as DBNull, whose ToString gives an empty string, so an
                // unset flag becomes '' and only the text '1' counts as set in
                // ErsetzungenDurchfuehren.
                while (m_FormHaupt.m_DB.Reader.Read())
                {
                    Person o = new Person();
                    // ID_PERSON_ERSETZUNG holds the GUID of the person who takes over; the WHERE
                    // clause guarantees it is not NULL.
                    o.ID_GUID = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString().Trim();
                    o.ID_PERSON_ERSETZUNG = m_FormHaupt.m_DB.Reader["ID_PERSON_ERSETZUNG"].ToString().Trim();
                    o.BETRIEB_LEITER = m_FormHaupt.m_DB.Reader["BETRIEB_LEITER"].ToString().Trim();
                    o.BETRIEB_ING = m_FormHaupt.m_DB.Reader["BETRIEB_ING"].ToString().Trim();
                    o.KOO_HKS = m_FormHaupt.m_DB.Reader["KOO_HKS"].ToString().Trim();
                    o.SM_ETE = m_FormHaupt.m_DB.Reader["SM_ETE"].ToString().Trim();
                    o.SM_EAP = m_FormHaupt.m_DB.Reader["SM_EAP"].ToString().Trim();
                    o.SM_EAP_VERTR = m_FormHaupt.m_DB.Reader["SM_EAP_VERTR"].ToString().Trim();
                    o.SM_EAA = m_FormHaupt.m_DB.Reader["SM_EAA"].ToString().Trim();
                    o.SM_EAA_VERTR = m_FormHaupt.m_DB.Reader["SM_EAA_VERTR"].ToString().Trim();
                    o.EMSR_FLK = m_FormHaupt.m_DB.Reader["EMSR_FLK"].ToString().Trim();
                    o.SM_EA = m_FormHaupt.m_DB.Reader["SM_EA"].ToString().Trim();
                    o.ELEKTR_ANLAG_VERANTW = m_FormHaupt.m_DB.Reader["ELEKTR_ANLAG_VERANTW"].ToString().Trim();
                    o.EBS = m_FormHaupt.m_DB.Reader["EBS"].ToString().Trim();
                    o.EBH = m_FormHaupt.m_DB.Reader["EBH"].ToString().Trim();
                    o.EBA_E = m_FormHaupt.m_DB.Reader["EBA_E"].ToString().Trim();
                    o.ELT_ENG = m_FormHaupt.m_DB.Reader["ELT_ENG"].ToString().Trim();
                    o.PORTFOLIO_MANAGER = m_FormHaupt.m_DB.Reader["PORTFOLIO_MANAGER"].ToString().Trim();
                    o.OBJECT_MANAGER = m_FormHaupt.m_DB.Reader["OBJECT_MANAGER"].ToString().Trim();
                    o.SM_SPB = m_FormHaupt.m_DB.Reader["SM_SPB"].ToString().Trim();
                    o.APP_MAN = m_FormHaupt.m_DB.Reader["APP_MAN"].ToString().Trim();
                    o.BRANDSCHUTZ_ING = m_FormHaupt.m_DB.Reader["BRANDSCHUTZ_ING"].ToString().Trim();
                    o.DOKU_VT_APA = m_FormHaupt.m_DB.Reader["DOKU_VT_APA"].ToString().Trim();
                    o.DOKU_VT_VERTR = m_FormHaupt.m_DB.Reader["DOKU_VT_VERTR"].ToString().Trim();
                    o.DOKU_ELEKTRO_APA = m_FormHaupt.m_DB.Reader["DOKU_ELEKTRO_APA"].ToString().Trim();
                    o.DOKU_TGA_APA = m_FormHaupt.m_DB.Reader["DOKU_TGA_APA"].ToString().Trim();
                    o.MRE_KOORD = m_FormHaupt.m_DB.Reader["MRE_KOORD"].ToString().Trim();
                    o.BEARBEITER = m_FormHaupt.m_DB.Reader["BEARBEITER"].ToString().Trim();
                    o.VERSIONIERUNG = m_FormHaupt.m_DB.Reader["VERSIONIERUNG"].ToString().Trim();
                    o.KEINE_PERSON = m_FormHaupt.m_DB.Reader["KEINE_PERSON"].ToString().Trim();

                    m_Personen.Add(o);
                }
            }
            else
            {
                // Reader-Objekt schließen
                if (m_FormHaupt.m_DB.Reader != null)
                {
                    m_FormHaupt.m_DB.Reader.Close();
                }

                // An empty result leaves m_Personen empty and still returns true.
                return true;
            }

            // Reader-Objekt schließen
            if (m_FormHaupt.m_DB.Reader != null)
            {
                m_FormHaupt.m_DB.Reader.Close();
            }

            return true;
        }

        // Ersetzungen durchführen
        private bool ErsetzungenDurchfuehren(bool fgLoeschen)
        {
            // For each loaded person, builds statements that move flags and references to the
            // successor, then asks for confirmation. Nothing runs until the user answers Yes.
            m_SQLs = new List<string>();
            foreach (Person o in m_Personen)
            {
                // Both ids are escaped once and reused in every statement for this person.
                string sIdAlt = SQLText(o.ID_GUID);
                string sIdNeu = SQLText(o.ID_PERSON_ERSETZUNG);

                // setze Haken "BL" neue Person
                if (o.BETRIEB_LEITER == "1")
                {
                    // Each flag that is '1' on the old person is set to 1 on the successor. Flags
                    // are only ever set, never cleared, so the successor keeps any flags it
                    // already had.
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET BETRIEB_LEITER = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "BI" neue Person
                if (o.BETRIEB_ING == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET BETRIEB_ING = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "KOA" neue Person
                if (o.KOO_HKS == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET KOO_HKS = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "SM-ETE" neue Person
                if (o.SM_ETE == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET SM_ETE = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "SM_EAP" neue Person
                if (o.SM_EAP == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET SM_EAP = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "SM_EAP_VERTR" neue Person
                if (o.SM_EAP_VERTR == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET SM_EAP_VERTR = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "SM_EAA" neue Person
                if (o.SM_EAA == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET SM_EAA = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "SM_EAA_VERTR" neue Person
                if (o.SM_EAA_VERTR == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET SM_EAA_VERTR = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "EMSR_FLK" neue Person
                if (o.EMSR_FLK == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET EMSR_FLK = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "SM_EA" neue Person
                if (o.SM_EA == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET SM_EA = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "ELEKTR_ANLAG_VERANTW" neue Person
                if (o.ELEKTR_ANLAG_VERANTW == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET ELEKTR_ANLAG_VERANTW = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "EBS" neue Person
                if (o.EBS == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET EBS = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "EBH" neue Person
                if (o.EBH == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET EBH = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "EBA_E" neue Person
                if (o.EBA_E == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET EBA_E = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "ELT_ENG" neue Person
                if (o.ELT_ENG == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET ELT_ENG = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "PORTFOLIO_MANAGER" neue Person
                if (o.PORTFOLIO_MANAGER == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET PORTFOLIO_MANAGER = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "OBJECT_MANAGER" neue Person
                if (o.OBJECT_MANAGER == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET OBJECT_MANAGER = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "SM_SPB" neue Person
                if (o.SM_SPB == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET SM_SPB = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "APP_MAN" neue Person
                if (o.APP_MAN == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET APP_MAN = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "BRANDSCHUTZ_ING" neue Person
                if (o.BRANDSCHUTZ_ING == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET BRANDSCHUTZ_ING = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "DOKU_VT_APA" neue Person
                if (o.DOKU_VT_APA == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET DOKU_VT_APA = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "DOKU_VT_VERTR" neue Person
                if (o.DOKU_VT_VERTR == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET DOKU_VT_VERTR = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "DOKU_ELEKTRO_APA" neue Person
                if (o.DOKU_ELEKTRO_APA == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET DOKU_ELEKTRO_APA = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "DOKU_TGA_APA" neue Person
                if (o.DOKU_TGA_APA == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET DOKU_TGA_APA = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "MRE_KOORD" neue Person
                if (o.MRE_KOORD == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET MRE_KOORD = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "BEARBEITER" neue Person
                if (o.BEARBEITER == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET BEARBEITER = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "VERSIONIERUNG" neue Person
                if (o.VERSIONIERUNG == "1")
                {
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET VERSIONIERUNG = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }
                // setze Haken "KEINE_PERSON" neue Person
                if (o.KEINE_PERSON == "1")
                {
                    // The flag blocks here match the flag columns selected in HoleErsetzungen, so
                    // a new flag column needs an entry in both places.
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET KEINE_PERSON = 1 WHERE ID_GUID = '{0}'", sIdNeu));
                }


                // setze neue Id in T_GEBAEUDE_BETREUUNG_BETREUER
                m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_BETREUUNG_BETREUER SET BETREUER = REPLACE(BETREUER, '{0}', '{1}')", sIdAlt, sIdNeu));

                // setze neue Id in T_GEBAEUDE_BEARBEITUNG
                m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_BEARBEITUNG SET ID_PERSON = REPLACE(ID_PERSON, '{0}', '{1}')", sIdAlt, sIdNeu));

                // setze neue Id in T_GEBAEUDE_BEARBEITUNG_VERSION
                m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_BEARBEITUNG_VERSION SET ID_PERSON_AENDERUNG = REPLACE(ID_PERSON_AENDERUNG, '{0}', '{1}')", sIdAlt, sIdNeu));

                // lösche alte Person ()
                if (fgLoeschen)
                {
                    // Before this, three REPLACE statements rewrite the old GUID to the new one
                    // wherever it occurs as text in BETREUER, ID_PERSON and ID_PERSON_AENDERUNG,
                    // across every row, since they carry no WHERE clause. With fgLoeschen the old
                    // person row is then deleted.
                    m_SQLs.Add(string.Format("DELETE FROM T_GEBAEUDE_PERSONEN WHERE ID_GUID = '{0}'", sIdAlt));
                }
                else
                {
                    // Without fgLoeschen the old person is kept, but its ID_PERSON_ERSETZUNG is
                    // cleared so HoleErsetzungen no longer selects it.
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET ID_PERSON_ERSETZUNG = NULL WHERE ID_GUID = '{0}'", sIdAlt));
                }
            }

            // Sicherheitsabfrage
            if (MessageBox.Show(string.Format("Sollen die Ersetzungen von {0} Person{1} wirklich durchgeführt werden?", m_Personen.Count, (m_Personen.Count == 1 ? "" : "en")), "Ersetzungen übernehmen", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                // SQLs ausführen
                if (!SQLsAusfuehren())
                {
                    // A failed execution is reported as false.
                    return false;
                }
            }

            // Answering No, which is the default button, skips execution and still returns true,
            // with m_SQLs keeping the statements already built. The prompt uses the singular only
            // for exactly one person ('1 Person') and the plural otherwise, including 0.
            return true;
        }
    }
}
