/*
 * Builds the SQL queries that examine the translation table before a translation, each paired with
 * the text of the case it reports. The constructor assembles ten SkriptUndFall objects in a fixed
 * order, keeps those from list 0 through letzteListe, and passes each kept script through
 * txtVorgaenge.txtFuelleSprachLueckentext with the translation settings before storing it in SuF.
 * Every query selects the same columns from the same aliased table, so callers can treat all lists
 * alike.
 */
using System.Collections.Generic;
using Uebersetzung_Dokumentation;

namespace PRJ_MoRE_UebersetzungDaten
{
    /// <summary>
    /// Ein Prüf- bzw. Auswahlscript über der Übersetzungstabelle uebersetzung.t_uebersetzungen und der Fall, den es beschreibt.
    /// Jede Zeile liefert ID (eindeutig je Liste), tabelle, spalte, ars und die Begriffe in beiden Sprachen (sprache_de, sprache_eng, ...).
    /// </summary>
    public class SkriptUndFall
    {
        public string Script { get; set; }
        public string Fallunterscheidungen { get; set; }
    }

    /// <summary>
    /// Die Listen vor einer Übersetzung: Liste_0 Übersicht; Fehler in den Listen 1, 3, 6, 8; Warnungen in 2, 4, 5, 7;
    /// Liste_9 sind die zu übersetzenden Einträge. "sprache1"/"sprache2" stehen für die Von- und die Nach-Sprache.
    /// </summary>
    public class FehlerWarnScripte
    {
        /// <summary>
        /// This column list is shared by every script, so all lists return the same columns in the
        /// same order. Quoting "ID" makes PostgreSQL keep the upper-case column name instead of
        /// folding it to lower case.
        /// </summary>
        private const string Spalten = "u.id AS \"ID\", u.tabelle, u.spalte, u.ars, u.sprache1, u.sprache2";
        /// <summary>
        /// The alias u is what the WHERE clauses and the correlated EXISTS subqueries refer to.
        /// </summary>
        private const string Tabelle = "uebersetzung.t_uebersetzungen u";

        /// <summary>
        /// The position in SuF equals the list number, because the lists are added from 0 upward
        /// without gaps.
        /// </summary>
        public List<SkriptUndFall> SuF { get; private set; }

        public FehlerWarnScripte(Uebersetzungseinstellungen uepar, int letzteListe)
        {
            // Order is significant here: an entry's position is its list number. Lists 3 and 8
            // mirror each other: 3 finds one source term with several target terms in the same
            // table and column, 8 finds several source terms sharing one target term. List 6
            // compares schema.table in lower case with u.tabelle, so a tabelle value without a
            // schema never matches and is reported.
            var alle = new List<SkriptUndFall>
            {
                // 0: Übersicht
                Neu("Alle Einträge der Übersetzungstabelle",
                    "SELECT " + Spalten + " FROM " + Tabelle),
                // 1: Fehler
                Neu("Begriff in der Zielsprache fehlt",
                    "SELECT " + Spalten + " FROM " + Tabelle + " WHERE u.sprache1 IS NOT NULL AND COALESCE(TRIM(u.sprache2), '') = ''"),
                // 2: Warnung
                Neu("Begriff ist in beiden Sprachen gleich",
                    "SELECT " + Spalten + " FROM " + Tabelle + " WHERE u.sprache1 = u.sprache2"),
                // 3: Fehler
                Neu("Begriff hat in derselben Spalte mehrere Übersetzungen",
                    "SELECT " + Spalten + " FROM " + Tabelle + " WHERE EXISTS (SELECT 1 FROM uebersetzung.t_uebersetzungen a " +
                    "WHERE a.tabelle = u.tabelle AND a.spalte = u.spalte AND a.sprache1 = u.sprache1 AND a.sprache2 <> u.sprache2)"),
                // 4: Warnung
                Neu("Begriff beginnt oder endet mit Leerzeichen",
                    "SELECT " + Spalten + " FROM " + Tabelle + " WHERE u.sprache1 <> TRIM(u.sprache1) OR u.sprache2 <> TRIM(u.sprache2)"),
                // 5: Warnung
                Neu("Eintrag ohne Art",
                    "SELECT " + Spalten + " FROM " + Tabelle + " WHERE COALESCE(TRIM(u.ars), '') = ''"),
                // 6: Fehler
                Neu("Tabelle oder Spalte gibt es in der Datenbank nicht",
                    "SELECT " + Spalten + " FROM " + Tabelle + " WHERE NOT EXISTS (SELECT 1 FROM information_schema.columns c " +
                    "WHERE LOWER(c.table_schema || '.' || c.table_name) = LOWER(u.tabelle) AND LOWER(c.column_name) = LOWER(u.spalte))"),
                // 7: Warnung
                Neu("Eintrag ist doppelt vorhanden",
                    "SELECT " + Spalten + " FROM " + Tabelle + " WHERE EXISTS (SELECT 1 FROM uebersetzung.t_uebersetzungen a " +
                    "WHERE a.id <> u.id AND a.tabelle = u.tabelle AND a.spalte = u.spalte AND a.sprache1 = u.sprache1 AND a.sprache2 = u.sprache2)"),
                // 8: Fehler
                Neu("Verschiedene Begriffe erhalten in derselben Spalte dieselbe Übersetzung",
                    "SELECT " + Spalten + " FROM " + Tabelle + " WHERE EXISTS (SELECT 1 FROM uebersetzung.t_uebersetzungen a " +
                    "WHERE a.tabelle = u.tabelle AND a.spalte = u.spalte AND a.sprache2 = u.sprache2 AND a.sprache1 <> u.sprache1)"),
                // 9: Übersetzung
                Neu("Zu übersetzende Einträge",
                    "SELECT " + Spalten + " FROM " + Tabelle + " WHERE COALESCE(TRIM(u.sprache2), '') <> '' AND u.sprache1 <> u.sprache2")
            };

            SuF = new List<SkriptUndFall>();
            // letzteListe caps the result. For example, 4 keeps lists 0 to 4, any value of 9 or
            // more keeps all ten, and a negative value leaves SuF empty.
            for (int i = 0; i <= letzteListe && i < alle.Count; i++)
            {
                // The script is replaced on the same object that goes into SuF, so SuF holds only
                // the processed text.
                alle[i].Script = txtVorgaenge.txtFuelleSprachLueckentext(alle[i].Script, uepar);
                SuF.Add(alle[i]);
            }
        }

        private static SkriptUndFall Neu(string fall, string script)
        {
            return new SkriptUndFall { Fallunterscheidungen = fall, Script = script };
        }
    }
}
