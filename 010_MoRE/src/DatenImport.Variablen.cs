/*
 * Moves imported variable values from the staging table t_temp_datenimport into the eingangsdaten
 * tables, and supports the metadata import with a boolean-text normaliser, a per-kind column map
 * and an insert into the t_variablen_gesamt registry. Each Import method first calls
 * TabelleTempDatenimportFuellen to fill the staging table. When EinUeberschreiben is set, it then
 * updates rows whose keys already exist, and afterwards it inserts only the keys still missing, so
 * the update must run before the insert. SQL text is built per DBMS: SQLite gets quoted dotted
 * table names and correlated subqueries, while other systems get an UPDATE ... FROM join and
 * ROW_NUMBER for new ids. A failing statement copies EinDB.AusStatus into AusStatus and aborts the
 * transaction on EinDB, and affected-row counts are kept in the m_n fields per variable kind.
 */
using SYVELIO;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows.Forms;

namespace MoRE
{
    public partial class DatenImport : IDisposable
    {
        #region ######  Hilfsfunktionen zum Import über Metadaten ######
        /// <summary>
        /// Bereitet einen Boolean-text zum Import auf.
        /// </summary>
        /// <param name="boolText">Text, der importiert werden soll</param>
        private void BereinigeBooleanText(ref string boolText)
        {
            // Matching is ordinal and case-insensitive, so "JA", "Yes" and "TRUE" all count, and
            // boolText must not be null because Equals is called on it.
            if (boolText.Equals("ja",     StringComparison.OrdinalIgnoreCase) || boolText.Equals("yes", StringComparison.OrdinalIgnoreCase) ||
                boolText.Equals("y",      StringComparison.OrdinalIgnoreCase) || boolText.Equals("true",StringComparison.OrdinalIgnoreCase) ||
                boolText.Equals("wahr",   StringComparison.OrdinalIgnoreCase) || boolText.Equals("1",   StringComparison.OrdinalIgnoreCase) )
            {
                // A match is replaced by Boolean.TrueString, so "wahr" or "1" becomes "True", a
                // form that bool.Parse accepts.
                boolText = Boolean.TrueString;
            }
            else if (boolText.Equals("nein",  StringComparison.OrdinalIgnoreCase) || boolText.Equals("no", StringComparison.OrdinalIgnoreCase) ||
                     boolText.Equals("n",     StringComparison.OrdinalIgnoreCase) || boolText.Equals("false",  StringComparison.OrdinalIgnoreCase) ||
                     boolText.Equals("falsch",StringComparison.OrdinalIgnoreCase) || boolText.Equals("0",         StringComparison.OrdinalIgnoreCase) )
            {
                // Text that matches neither list, such as "vielleicht", is left unchanged, so
                // whatever parses the value later decides how to handle it.
                boolText = Boolean.FalseString;
            }
        }//BereinigeBooleanText()


        /// <summary>
        /// Gibt ein Dictionary mit Metadatenitems des jeweiligen Kontextbaums(Excel) passend zur angegebenen Variablenart vor.
        /// </summary>
        /// <param name="variablenArt">Anzupassende Metadatenitems an die Variablenart</param>
        /// <param name="anzahlZeilen">Anzahl der bereits gelesenen Zeilen, um initiale <see cref="List"/>-Länge zu setzen.</param>
        /// <returns>Angepasstes Dictionary mit Metadatenitems<br />
        /// Key: Größe im Datenbankaufbau(WICHTIG die übersetzung der Metadaten-größen muss immer exakt der Struktur der Datenbank entsprechen)<br />
        /// Value: <see cref="List"/> der transskribierten Metadaten; Reihenfolge spielt keine Rolle, da direkt im <see cref="Dictionary"/> verwendet</returns>
        private Dictionary<string, List<string>> GibDictionaryFuerMetadatenimport(VariablenArt variablenArt, int anzahlZeilen)
        {
            // Keys compare case-insensitively, so a column heading read in different casing still
            // finds its list; Add throws ArgumentException if EinDol.Ueb returns the same text for
            // two of the terms.
            Dictionary<string, List<string>> metaDict = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            // Every kind gets these ten base columns; each list is pre-sized to anzahlZeilen,
            // which must not be negative, so adding one entry per read row does not need to regrow
            // the list.
            metaDict.Add(EinDol.Ueb(EinKontext, "Name"),                    new List<string>(anzahlZeilen));
            metaDict.Add(EinDol.Ueb(EinKontext, "Familie"),                 new List<string>(anzahlZeilen));
            metaDict.Add(EinDol.Ueb(EinKontext, "Beschreibung"),            new List<string>(anzahlZeilen));
            metaDict.Add(EinDol.Ueb(EinKontext, "Einheit"),                 new List<string>(anzahlZeilen));
            metaDict.Add(EinDol.Ueb(EinKontext, "Messgröße"),               new List<string>(anzahlZeilen));
            metaDict.Add(EinDol.Ueb(EinKontext, "Stoffgruppe"),             new List<string>(anzahlZeilen));
            metaDict.Add(EinDol.Ueb(EinKontext, "Stoff"),                   new List<string>(anzahlZeilen));
            metaDict.Add(EinDol.Ueb(EinKontext, "Beschreibung Basisvariante"), new List<string>(anzahlZeilen));
            metaDict.Add(EinDol.Ueb(EinKontext, "Datenquelle Basisvariante"),   new List<string>(anzahlZeilen));
            metaDict.Add(EinDol.Ueb(EinKontext, "Bemerkungen"),             new List<string>(anzahlZeilen));
            switch (variablenArt)
            {
                // Only the four time-related kinds get Kategorie and Ausgabe; every other kind
                // passes through the switch without a change.
                case VariablenArt.RaumZeitbezogen:
                case VariablenArt.PunktZeitbezogen:
                case VariablenArt.KantenZeitbezogen:
                case VariablenArt.KnotenZeitbezogen:
                    metaDict.Add(EinDol.Ueb(EinKontext, "Kategorie"),      new List<string>(anzahlZeilen));
                    metaDict.Add(EinDol.Ueb(EinKontext, "Ausgabe"),        new List<string>(anzahlZeilen));
                    break;
            }
            // Bilanzzeitraum is added only for the time-related area and point kinds.
            if (variablenArt == VariablenArt.RaumZeitbezogen || variablenArt == VariablenArt.PunktZeitbezogen)
            {
                metaDict.Add(EinDol.Ueb(EinKontext, "Bilanzzeitraum"),              new List<string>(anzahlZeilen));
            }
            // Area and edge kinds, with or without time, get Bilanzgröße and Spezifikation.
            if (variablenArt == VariablenArt.Raumbezogen || variablenArt == VariablenArt.RaumZeitbezogen ||              
                variablenArt == VariablenArt.Kantenbezogen || variablenArt == VariablenArt.KantenZeitbezogen)
            {
                 metaDict.Add(EinDol.Ueb(EinKontext, "Bilanzgröße"),            new List<string>(anzahlZeilen));
                 metaDict.Add(EinDol.Ueb(EinKontext, "Spezifikation"),          new List<string>(anzahlZeilen));              
            }
            // Point kinds, with or without time, get Punktquellentyp.
            if (variablenArt == VariablenArt.Punktbezogen || variablenArt == VariablenArt.PunktZeitbezogen)
            {
                metaDict.Add(EinDol.Ueb(EinKontext, "Punktquellentyp"),         new List<string>(anzahlZeilen));
            }
            // Only the time-related edge and node kinds get Zeiteinheit.
            if (variablenArt == VariablenArt.KantenZeitbezogen || variablenArt == VariablenArt.KnotenZeitbezogen)
            {
                metaDict.Add(EinDol.Ueb(EinKontext, "Zeiteinheit"),            new List<string>(anzahlZeilen));              
            }
            // Worked counts: RaumZeitbezogen gives 10 + 2 + 1 + 2 = 15 keys, KnotenZeitbezogen
            // gives 10 + 2 + 1 = 13, and Knotenbezogen or Modellkonstanten give just the 10 base
            // keys.
            return metaDict;
        }//GibDictionaryFuerMetadatenimport()


        /// <summary>
        /// Kopiert aus einer temporären Tabelle der Datenimporttabellen jene Einträge in die Gesamtvariablentabelle, die noch nicht vorhanden sind.
        /// </summary>
        /// <param name="tempTabelle">Bezeichnung der temporären Datenimporttabelle</param>
        /// <param name="variablenArt">Variablenart, die in die gesamttabelle eingetragen werden soll</param>
        /// <returns>True bei Erfolg - ansonsten wurde eine entsprechende Fehlermeldung in AusStatus und ggf. im Log eingetragen.</returns>
        private bool ErzeugeEintragInGesamtVariablenTabelle(string tempTabelle, VariablenArt variablenArt)
        {
            // New ids are numbered as max id plus n: SQLite uses the rowid of each staging row,
            // and other systems number the selected rows 1, 2, 3 with ROW_NUMBER. With a maximum
            // of 40 and three new names, ROW_NUMBER yields 41, 42 and 43; with rowid, staging rows
            // dropped by NOT EXISTS leave gaps, so rowids 1 and 3 give 41 and 43.
            string rowIDExpression = m_DBMS == DBMS.SQLite ? "rowid" : "ROW_NUMBER() OVER(PARTITION BY 1)";

            // The maximum is taken over both the plain and the kkm_ registry tables, so ids stay
            // unique across both even though the insert goes into only one of them. A name is
            // inserted only if the target has no row with the same name and the same art, so a
            // repeated run adds nothing new. Placeholders: {0} is the SQLite quote, {1} is the
            // kkm_ prefix for kinds numbered above 10, {2} is the row number expression, {3} is
            // the kind's integer value stored as text in art, and {4} is the staging table name.
            string SQL = string.Format(@"
INSERT INTO {0}{1}metadaten.t_variablen_gesamt{0}
  (id, art, name) 
SELECT 
  ( 
    SELECT 
      COALESCE(MAX(id), 0) AS maxid 
    FROM 
      ( 
        SELECT 
          id 
        FROM 
          {0}metadaten.t_variablen_gesamt{0} 
        UNION ALL 
        SELECT 
          id 
        FROM 
          {0}kkm_metadaten.t_variablen_gesamt{0} 
      ) sub 
  ) + {2}, 
  '{3}', 
  name 
FROM 
  {4} t 
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {0}{1}metadaten.t_variablen_gesamt{0} z 
              WHERE 
                    t.name = z.name 
                AND z.art = '{3}'
             ) ",
            m_DBMS == DBMS.SQLite ? "\"" : String.Empty,
            (int)variablenArt > 10 ? "kkm_" : String.Empty,
            rowIDExpression,
            (int)variablenArt,
            tempTabelle);

            // On failure, the database message is copied to AusStatus before the transaction is
            // aborted here, so a caller only has to return false.
            Boolean ok = EinDB.SQLAktion(SQL);
            if (!ok)
            {
                AusStatus = EinDB.AusStatus;
                EinDB.TransaktionAbbrechen();
            }
            return ok;
        }//ErzeugeEintragInGesamtVariablenTabelle()
        #endregion //Hilfsfunktionen zum Import über Metadaten

        /// <summary>
        /// Imports model constants, keyed by id_var and id_variante, into
        /// eingangsdaten.t_modellkonstanten or its kkm_ counterpart; _istImportFuerKKM chooses both
        /// the staging kind and the schema prefix. It returns true on success, including when there
        /// was nothing to import.
        /// </summary>
        private Boolean ImportModellkonstanten()
        {
            Boolean keineDatenVorhanden;
            // If filling fails or finds no rows, the method returns the out flag as
            // TabelleTempDatenimportFuellen set it; an empty source gives true and leaves the
            // target table untouched.
            if ( !TabelleTempDatenimportFuellen(_istImportFuerKKM ? VariablenArt.ModellkonstantenKKM : VariablenArt.Modellkonstanten, out keineDatenVorhanden) || keineDatenVorhanden) { return keineDatenVorhanden; }
            String SQL = String.Empty;
            // Overwriting runs before the insert, so existing keys get new values, and the insert
            // that follows sees those keys as present and skips them.
            if (EinUeberschreiben)
            {
                // Join-style UPDATE ... FROM for non-SQLite systems: each target row that matches
                // a staging row on id_var and id_variante takes its wert, its datum and its
                // herkunft cast to INTEGER as the document id. The audit columns get the user and
                // the area text (NULL when empty) and the current UTC time in the "u" pattern.
                SQL = string.Format(@"
UPDATE 
  {3}eingangsdaten.t_modellkonstanten 
SET 
  wert = t.wert, 
  id_dokumentation_eingangsdatensatz = CAST(t.herkunft AS INTEGER), 
  datum = t.datum, 
  angelegt_durch_anwender = {0}, 
  angelegt_durch_institut = {1}, 
  angelegt_am = {2} 
FROM 
  t_temp_datenimport t 
WHERE 
      {3}eingangsdaten.t_modellkonstanten.id_var = t.id_var 
  AND {3}eingangsdaten.t_modellkonstanten.id_variante = t.id_variante ",
                (String.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'"),
                (String.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'"),
                $"'{DateTime.UtcNow:u}'",
                _istImportFuerKKM ? "kkm_" : String.Empty
                );
                // SQLite gets its own statement: each column is set from a correlated subquery on
                // the same key. The EXISTS filter limits the update to rows that have a staging
                // match; without it, rows with no match would have these columns set to NULL.
                if (m_DBMS == DBMS.SQLite)
                {
                    SQL = string.Format(@"
UPDATE 
  [{3}eingangsdaten.t_modellkonstanten] 
SET 
  wert = ( 
          SELECT 
            wert 
          FROM 
            t_temp_datenimport t 
          WHERE 
                [{3}eingangsdaten.t_modellkonstanten].id_var = t.id_var 
            AND [{3}eingangsdaten.t_modellkonstanten].id_variante = t.id_variante 
         ), 
  id_dokumentation_eingangsdatensatz = ( 
                                        SELECT 
                                          CAST(t.herkunft AS INTEGER) 
                                        FROM 
                                          t_temp_datenimport t 
                                        WHERE 
                                              [{3}eingangsdaten.t_modellkonstanten].id_var = t.id_var 
                                          AND [{3}eingangsdaten.t_modellkonstanten].id_variante = t.id_variante 
                                       ), 
  datum = ( 
           SELECT 
             datum 
           FROM 
             t_temp_datenimport t 
           WHERE 
                 [{3}eingangsdaten.t_modellkonstanten].id_var = t.id_var 
             AND [{3}eingangsdaten.t_modellkonstanten].id_variante = t.id_variante 
          ), 
  angelegt_durch_anwender = {0}, 
  angelegt_durch_institut = {1}, 
  angelegt_am = {2} 
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport t 
          WHERE 
                [{3}eingangsdaten.t_modellkonstanten].id_var = t.id_var 
            AND [{3}eingangsdaten.t_modellkonstanten].id_variante = t.id_variante 
         ) ",
                    (String.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'"),
                    (String.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'"),
                    $"'{DateTime.UtcNow:u}'",
                    _istImportFuerKKM ? "kkm_" : String.Empty
                    );
                }

                // A failed update aborts the transaction and stops before the insert is built.
                if (!EinDB.SQLAktion(SQL))
                {
                    AusStatus = EinDB.AusStatus;
                    EinDB.TransaktionAbbrechen();
                    return false;
                }
                // The affected-row count is read directly after SQLAktion, so it holds the number
                // of constants overwritten by this update.
                m_nModellkonstantenAktualisiert = EinDB.DatensaetzeBetroffen;
            }
            // Uses the same id numbering as the registry insert: the maximum id plus the staging
            // rowid in SQLite, otherwise the maximum id plus ROW_NUMBER.
            string rowIDExpression = m_DBMS == DBMS.SQLite ? "rowid" : "ROW_NUMBER() OVER(PARTITION BY 1)";
            // Ids continue from the target table's own maximum, not from a union of tables. NOT
            // EXISTS on id_var and id_variante skips keys that already exist, whether they were
            // left alone or were just updated. The timestamp is taken again here, so the update
            // and the insert can carry slightly different angelegt_am values.
            SQL = string.Format(@"
INSERT INTO {0}{5}eingangsdaten.t_modellkonstanten{0} 
( id, id_var, id_variante, wert, id_dokumentation_eingangsdatensatz, datum, 
  angelegt_durch_anwender, angelegt_durch_institut, angelegt_am )
SELECT 
  (SELECT COALESCE(max(id),0) FROM {0}{5}eingangsdaten.t_modellkonstanten{0}) + {1},
  id_var, 
  id_variante, 
  wert, 
  CAST(t.herkunft AS INTEGER), 
  datum, 
  {2}, 
  {3}, 
  {4} 
FROM 
  t_temp_datenimport t 
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {0}{5}eingangsdaten.t_modellkonstanten{0} m 
              WHERE 
                    t.id_var = m.id_var 
                AND t.id_variante = m.id_variante 
             ) ",
            m_DBMS == DBMS.SQLite ? "\"" : "",                            // 0
            rowIDExpression,                                              // 1
            (String.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'"), // 2
            (String.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'"),   // 3
            $"'{DateTime.UtcNow:u}'",                                                       // 4
            _istImportFuerKKM ? "kkm_" : String.Empty
            );
            // The transaction is aborted here too, even though the update may already have run in
            // it.
            if (!EinDB.SQLAktion(SQL))
            {
                AusStatus = EinDB.AusStatus;
                EinDB.TransaktionAbbrechen();
                return false;
            }
            // Holds only the count of newly inserted constants; rows updated above were counted
            // separately.
            m_nModellkonstanten = EinDB.DatensaetzeBetroffen;
            return true;
        }//ImportModellkonstanten()

        /// <summary>
        /// Imports area, point, edge or node values without a time axis; VarArt chooses the target
        /// table, the key column and, for edge and node, the kkm_ schema. The staging table always
        /// holds the spatial key in id_flaeche, whatever the kind.
        /// </summary>
        private Boolean ImportRaumVariablen(VariablenArt VarArt)
        {
            Boolean keineDatenVorhanden;
            // As in ImportModellkonstanten, the fill result can end the import early, and an empty
            // source returns true.
            if (!TabelleTempDatenimportFuellen(VarArt, out keineDatenVorhanden) || keineDatenVorhanden) { return keineDatenVorhanden; }

            string SQL;
            if (EinUeberschreiben)
            {
                // The SQL is built in two Format passes: doubled braces survive the first pass as
                // {0}, {1} and {2}, which the second pass fills with the table, the key column and
                // the schema prefix. For Kantenbezogen, for example, the join ends up as
                // kkm_eingangsdaten.t_variablen_kante.id_kante = t.id_flaeche.
                SQL = @"
UPDATE 
  {{2}}eingangsdaten.{{0}} 
SET 
  wert = t.wert, 
  id_dokumentation_eingangsdatensatz = CAST(t.herkunft AS INTEGER), 
  datum = t.datum, 
  angelegt_durch_anwender = {0}, 
  angelegt_durch_institut = {1}, 
  angelegt_am = {2} 
FROM 
  t_temp_datenimport t 
WHERE 
      {{2}}eingangsdaten.{{0}}.id_var = t.id_var 
  AND {{2}}eingangsdaten.{{0}}.{{1}} = t.id_flaeche 
  AND {{2}}eingangsdaten.{{0}}.id_variante = t.id_variante ";

                // First pass: only the user, the area text or NULL, and the UTC timestamp are
                // inserted here.
                SQL = string.Format(SQL,
                (String.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'"),
                (String.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'"),
                $"'{DateTime.UtcNow:u}'"
                );
                // SQLite replaces the statement with bracket-quoted correlated subqueries,
                // restricted by EXISTS so rows without a staging match keep their values; it goes
                // through the same two passes.
                if (m_DBMS == DBMS.SQLite)
                {
                    SQL = @"
UPDATE 
  [{{2}}eingangsdaten.{{0}}] 
SET 
  wert = ( 
          SELECT 
            wert 
          FROM 
            t_temp_datenimport t 
          WHERE 
                [{{2}}eingangsdaten.{{0}}].id_var = t.id_var 
            AND [{{2}}eingangsdaten.{{0}}].{{1}} = t.id_flaeche 
            AND [{{2}}eingangsdaten.{{0}}].id_variante = t.id_variante 
         ), 
  id_dokumentation_eingangsdatensatz = ( 
                                        SELECT 
                                          CAST(t.herkunft AS INTEGER) 
                                        FROM 
                                          t_temp_datenimport t 
                                        WHERE 
                                              [{{2}}eingangsdaten.{{0}}].id_var = t.id_var 
                                          AND [{{2}}eingangsdaten.{{0}}].{{1}} = t.id_flaeche 
                                          AND [{{2}}eingangsdaten.{{0}}].id_variante = t.id_variante 
                                       ), 
  datum = ( 
           SELECT 
             datum 
           FROM 
             t_temp_datenimport t 
           WHERE 
                 [{{2}}eingangsdaten.{{0}}].id_var = t.id_var 
             AND [{{2}}eingangsdaten.{{0}}].{{1}} = t.id_flaeche 
             AND [{{2}}eingangsdaten.{{0}}].id_variante = t.id_variante 
          ), 
  angelegt_durch_anwender = {0}, 
  angelegt_durch_institut = {1}, 
  angelegt_am = {2} 
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport t 
          WHERE 
                [{{2}}eingangsdaten.{{0}}].id_var = t.id_var 
            AND [{{2}}eingangsdaten.{{0}}].{{1}} = t.id_flaeche 
            AND [{{2}}eingangsdaten.{{0}}].id_variante = t.id_variante 
         ) ";
                    SQL = string.Format(SQL,
                    (String.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'"),
                    (String.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'"),
                    $"'{DateTime.UtcNow:u}'"
                    );
                }
                // Second pass: the table, the key column and the prefix are fixed per kind; area
                // and point use no prefix, while edge and node use kkm_.
                if (VarArt == VariablenArt.Raumbezogen)
                {
                    SQL = string.Format(SQL, "t_variablen_flaeche", "id_flaeche", string.Empty);
                }
                else if (VarArt == VariablenArt.Punktbezogen)
                {
                    SQL = string.Format(SQL, "t_variablen_punktquelle", "id_punktquelle", string.Empty);
                }
                else if (VarArt == VariablenArt.Kantenbezogen)
                {
                    SQL = string.Format(SQL, "t_variablen_kante", "id_kante", "kkm_");
                }
                else if (VarArt == VariablenArt.Knotenbezogen)
                {
                    SQL = string.Format(SQL, "t_variablen_knoten", "id_knoten", "kkm_");
                }
                else
                {
                    // Any other kind is rejected before the update runs, and the transaction is
                    // aborted as it would be for a database error.
                    AusStatus = "Falsche Variablenart bei Raumvariablen!";
                    EinDB.TransaktionAbbrechen();
                    return false;
                }
                if (!EinDB.SQLAktion(SQL))
                {
                    AusStatus = EinDB.AusStatus;
                    EinDB.TransaktionAbbrechen();
                    return false;
                }
                // Updated-row counts go to the field of the matching kind; this chain mirrors the
                // one above, so each kind that gets this far has a field.
                if (VarArt == VariablenArt.Raumbezogen)
                {
                    m_nRaumbezogenAktualisiert = EinDB.DatensaetzeBetroffen;
                }
                else if (VarArt == VariablenArt.Punktbezogen)
                {
                    m_nPunktbezogenAktualisiert = EinDB.DatensaetzeBetroffen;
                }
                else if (VarArt == VariablenArt.Kantenbezogen)
                {
                    m_nKantenbezogenAktualisiert = EinDB.DatensaetzeBetroffen;
                }
                else if (VarArt == VariablenArt.Knotenbezogen)
                {
                    m_nKnotenbezogenAktualisiert = EinDB.DatensaetzeBetroffen;
                }
            }
            // Insert template with three first-pass placeholders and four second-pass ones: {0} is
            // the table, {1} the key column, {2} the SQLite quote around the whole dotted name,
            // and {3} the schema prefix. Staging id_flaeche is written into the kind's key column,
            // and NOT EXISTS on id_var, that key and id_variante keeps existing rows, updated or
            // not, from being duplicated. Unlike the model constants, no id column is set here.
            SQL = @"
INSERT INTO {{2}}{{3}}eingangsdaten.{{0}}{{2}} 
( id_var, {{1}}, id_variante, wert, id_dokumentation_eingangsdatensatz, datum, 
  angelegt_durch_anwender, angelegt_durch_institut, angelegt_am )
SELECT 
  id_var, 
  id_flaeche, 
  id_variante, 
  wert, 
  CAST(t.herkunft AS INTEGER), 
  datum, 
  {0}, 
  {1}, 
  {2} 
FROM 
  t_temp_datenimport t 
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {{2}}{{3}}eingangsdaten.{{0}}{{2}} f 
              WHERE 
                    t.id_var = f.id_var 
                AND t.id_flaeche = f.{{1}} 
                AND t.id_variante = f.id_variante 
             ) ";
            // The first pass of the insert template fills in only the audit values.
            SQL = string.Format(SQL,
                (String.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'"),
                (String.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'"),
                $"'{DateTime.UtcNow:u}'"
                );

            // For Punktbezogen on SQLite, for example, the target becomes
            // "eingangsdaten.t_variablen_punktquelle" in double quotes, and id_flaeche feeds
            // id_punktquelle.
            if (VarArt == VariablenArt.Raumbezogen)
            {
                SQL = string.Format(SQL, "t_variablen_flaeche", "id_flaeche", m_DBMS == DBMS.SQLite ? "\"" : "", String.Empty);
            }
            else if (VarArt == VariablenArt.Punktbezogen)
            {
                SQL = string.Format(SQL, "t_variablen_punktquelle", "id_punktquelle", m_DBMS == DBMS.SQLite ? "\"" : "", String.Empty);
            }
            else if (VarArt == VariablenArt.Kantenbezogen)
            {
                SQL = string.Format(SQL, "t_variablen_kante", "id_kante", m_DBMS == DBMS.SQLite ? "\"" : "", "kkm_");
            }
            else if (VarArt == VariablenArt.Knotenbezogen)
            {
                SQL = string.Format(SQL, "t_variablen_knoten", "id_knoten", m_DBMS == DBMS.SQLite ? "\"" : "", "kkm_");
            }
            else
            {
                // This check also runs when EinUeberschreiben is false, so an unsupported kind is
                // rejected before anything is inserted.
                AusStatus = "Falsche Variablenart bei Raumvariablen!";
                EinDB.TransaktionAbbrechen();
                return false;
            }
            if (!EinDB.SQLAktion(SQL))
            {
                AusStatus = EinDB.AusStatus;
                EinDB.TransaktionAbbrechen();
                return false;
            }
            // Inserted-row counts are kept separately from the updated counts of the same kind.
            if (VarArt == VariablenArt.Raumbezogen)
            {
                m_nRaumbezogen = EinDB.DatensaetzeBetroffen;
            }
            else if (VarArt == VariablenArt.Punktbezogen)
            {
                m_nPunktbezogen = EinDB.DatensaetzeBetroffen;
            }
            else if (VarArt == VariablenArt.Kantenbezogen)
            {
                m_nKantenbezogen = EinDB.DatensaetzeBetroffen;
            }
            else if (VarArt == VariablenArt.Knotenbezogen)
            {
                m_nKnotenbezogen = EinDB.DatensaetzeBetroffen;
            }
            return true;
        }//ImportRaumVariablen()

        /// <summary>
        /// Imports time-dependent area, point, edge or node values. It works like
        /// ImportRaumVariablen, but the key also contains a time column, which is read from staging
        /// jahr and written to jahr for area and point or to zeit for edge and node.
        /// </summary>
        private Boolean ImportRaumZeitVariablen(VariablenArt VarArt)
        {
            Boolean keineDatenVorhanden;
            if (!TabelleTempDatenimportFuellen(VarArt, out keineDatenVorhanden) || keineDatenVorhanden) { return keineDatenVorhanden; }

            String SQL;
            if (EinUeberschreiben)
            {
                // The second-pass placeholder {3} names the time column, so rows match on
                // variable, spatial key, time and variant.
                SQL = @"
UPDATE 
  {{2}}eingangsdaten.{{0}} 
SET 
  wert = t.wert, 
  id_dokumentation_eingangsdatensatz = CAST(t.herkunft AS INTEGER), 
  datum = t.datum, 
  angelegt_durch_anwender = {0}, 
  angelegt_durch_institut = {1}, 
  angelegt_am = {2} 
FROM 
  t_temp_datenimport t 
WHERE 
      {{2}}eingangsdaten.{{0}}.id_var = t.id_var 
  AND {{2}}eingangsdaten.{{0}}.{{1}} = t.id_flaeche 
  AND {{2}}eingangsdaten.{{0}}.{{3}} = t.jahr 
  AND {{2}}eingangsdaten.{{0}}.id_variante = t.id_variante ";
                // The first pass fills in only the user, the area text or NULL, and the UTC
                // timestamp; the doubled braces stay for the second pass.
                SQL = string.Format(SQL,
                (String.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'"),
                (String.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'"),
                $"'{DateTime.UtcNow:u}'"
                );
                // SQLite variant with per-column correlated subqueries and an EXISTS filter keyed
                // on the same four columns.
                if (m_DBMS == DBMS.SQLite)
                {
                    SQL = @"
UPDATE 
  [{{2}}eingangsdaten.{{0}}] 
SET 
  wert = ( 
      SELECT 
        wert 
      FROM 
        t_temp_datenimport t 
      WHERE 
            [{{2}}eingangsdaten.{{0}}].id_var = t.id_var 
        AND [{{2}}eingangsdaten.{{0}}].{{1}} = t.id_flaeche 
        AND [{{2}}eingangsdaten.{{0}}].{{3}} = t.jahr 
        AND [{{2}}eingangsdaten.{{0}}].id_variante = t.id_variante 
    ), 
  id_dokumentation_eingangsdatensatz = ( 
      SELECT 
        CAST(t.herkunft AS INTEGER) 
      FROM 
        t_temp_datenimport t 
      WHERE 
            [{{2}}eingangsdaten.{{0}}].id_var = t.id_var 
        AND [{{2}}eingangsdaten.{{0}}].{{1}} = t.id_flaeche 
        AND [{{2}}eingangsdaten.{{0}}].{{3}} = t.jahr 
        AND [{{2}}eingangsdaten.{{0}}].id_variante = t.id_variante 
    ), 
  datum = ( 
      SELECT 
        datum 
      FROM 
        t_temp_datenimport t 
      WHERE 
            [{{2}}eingangsdaten.{{0}}].id_var = t.id_var 
        AND [{{2}}eingangsdaten.{{0}}].{{1}} = t.id_flaeche 
        AND [{{2}}eingangsdaten.{{0}}].{{3}} = t.jahr 
        AND [{{2}}eingangsdaten.{{0}}].id_variante = t.id_variante 
    ), 
  angelegt_durch_anwender = {0}, 
  angelegt_durch_institut = {1}, 
  angelegt_am = {2} 
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport t 
          WHERE 
                [{{2}}eingangsdaten.{{0}}].id_var = t.id_var 
            AND [{{2}}eingangsdaten.{{0}}].{{1}} = t.id_flaeche 
            AND [{{2}}eingangsdaten.{{0}}].{{3}} = t.jahr 
            AND [{{2}}eingangsdaten.{{0}}].id_variante = t.id_variante 
         ) ";
                    SQL = string.Format(SQL,
                    (String.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'"),
                    (String.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'"),
                    $"'{DateTime.UtcNow:u}'"
                    );
                }
                // For KnotenZeitbezogen, for example, the prefix is kkm_, the key is id_knoten and
                // the time column is zeit, giving kkm_eingangsdaten.t_variablen_knoten_zeit.zeit =
                // t.jahr.
                if (VarArt == VariablenArt.RaumZeitbezogen)
                {
                    SQL = string.Format(SQL, "t_variablen_flaeche_zeit", "id_flaeche", string.Empty, "jahr");
                }
                else if (VarArt == VariablenArt.PunktZeitbezogen)
                {
                    SQL = string.Format(SQL, "t_variablen_punktquelle_zeit", "id_punktquelle", string.Empty, "jahr");
                }
                else if (VarArt == VariablenArt.KantenZeitbezogen)
                {
                    SQL = string.Format(SQL, "t_variablen_kante_zeit", "id_kante", "kkm_", "zeit");
                }
                else if (VarArt == VariablenArt.KnotenZeitbezogen)
                {
                    SQL = string.Format(SQL, "t_variablen_knoten_zeit", "id_knoten", "kkm_", "zeit");
                }
                else
                {
                    // An unsupported kind aborts the transaction with a message that refers to
                    // space-time variables.
                    AusStatus = "Falsche Variablenart bei Raum-Zeitvariablen!";
                    EinDB.TransaktionAbbrechen();
                    return false;
                }
                if (!EinDB.SQLAktion(SQL))
                {
                    AusStatus = EinDB.AusStatus;
                    EinDB.TransaktionAbbrechen();
                    return false;
                }
                // Updated-row counts are stored per time-related kind and read directly after the
                // update statement.
                if (VarArt == VariablenArt.RaumZeitbezogen)
                {
                    m_nRaumZeitbezogenAktualisiert = EinDB.DatensaetzeBetroffen;
                }
                else if (VarArt == VariablenArt.PunktZeitbezogen)
                {
                    m_nPunktZeitbezogenAktualisiert = EinDB.DatensaetzeBetroffen;
                }
                else if (VarArt == VariablenArt.KantenZeitbezogen)
                {
                    m_nKantenZeitbezogenAktualisiert = EinDB.DatensaetzeBetroffen;
                }
                else if (VarArt == VariablenArt.KnotenZeitbezogen)
                {
                    m_nKnotenZeitbezogenAktualisiert = EinDB.DatensaetzeBetroffen;
                }
            }
            // Here {4} names the time column both in the column list and in the NOT EXISTS check,
            // while the SELECT always reads jahr from staging. The herkunft cast has no t alias,
            // but it refers to the same single staging table.
            SQL = @"
INSERT INTO {{2}}{{3}}eingangsdaten.{{0}}{{2}} 
( id_var, {{1}}, {{4}}, id_variante, wert, id_dokumentation_eingangsdatensatz, datum, 
  angelegt_durch_anwender, angelegt_durch_institut, angelegt_am )
SELECT 
  id_var, 
  id_flaeche, 
  jahr, 
  id_variante, 
  wert, 
  CAST(herkunft AS INTEGER), 
  datum, 
  {0}, 
  {1}, 
  {2} 
FROM 
  t_temp_datenimport t 
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {{2}}{{3}}eingangsdaten.{{0}}{{2}} f 
              WHERE 
                    t.id_var = f.id_var 
                AND t.id_flaeche = f.{{1}} 
                AND t.jahr = f.{{4}} 
                AND t.id_variante = f.id_variante 
             ) ";
            SQL = string.Format(SQL,
                (String.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'"),
                (String.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'"),
                $"'{DateTime.UtcNow:u}'"
                );
            // Each kind passes five values: the table, the key column, the SQLite quote, the
            // schema prefix and the time column.
            if (VarArt == VariablenArt.RaumZeitbezogen)
            {
                SQL = string.Format(SQL, "t_variablen_flaeche_zeit", "id_flaeche", m_DBMS == DBMS.SQLite ? "\"" : "", String.Empty, "jahr");
            }
            else if (VarArt == VariablenArt.PunktZeitbezogen)
            {
                SQL = string.Format(SQL, "t_variablen_punktquelle_zeit", "id_punktquelle", m_DBMS == DBMS.SQLite ? "\"" : "", String.Empty, "jahr");
            }
            else if (VarArt == VariablenArt.KantenZeitbezogen)
            {
                SQL = string.Format(SQL, "t_variablen_kante_zeit", "id_kante", m_DBMS == DBMS.SQLite ? "\"" : "", "kkm_", "zeit");
            }
            else if (VarArt == VariablenArt.KnotenZeitbezogen)
            {
                SQL = string.Format(SQL, "t_variablen_knoten_zeit", "id_knoten", m_DBMS == DBMS.SQLite ? "\"" : "", "kkm_", "zeit");
            }
            else
            {
                AusStatus = "Falsche Variablenart bei Raum-Zeitvariablen!";
                EinDB.TransaktionAbbrechen();
                return false;
            }
            // A failed insert aborts the transaction, even if the update has already changed rows
            // in it.
            if (!EinDB.SQLAktion(SQL))
            {
                AusStatus = EinDB.AusStatus;
                EinDB.TransaktionAbbrechen();
                return false;
            }
            // Stores inserted counts per kind and leaves the updated counts from the overwrite
            // step unchanged.
            if (VarArt == VariablenArt.RaumZeitbezogen)
            {
                m_nRaumZeitbezogen = EinDB.DatensaetzeBetroffen;
            }
            else if (VarArt == VariablenArt.PunktZeitbezogen)
            {
                m_nPunktZeitbezogen = EinDB.DatensaetzeBetroffen;
            }
            else if (VarArt == VariablenArt.KantenZeitbezogen)
            {
                m_nKantenZeitbezogen = EinDB.DatensaetzeBetroffen;
            }
            else if (VarArt == VariablenArt.KnotenZeitbezogen)
            {
                m_nKnotenZeitbezogen = EinDB.DatensaetzeBetroffen;
            }
            // Returns true only after both steps have succeeded; each failure path after the fill
            // has already aborted the transaction.
            return true;
        }//ImportRaumZeitVariablen()
    }//class DatenImport
}//namespace
