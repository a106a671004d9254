/*
 * Exports the input-data variables a user picks, with their values, as a CSV or spreadsheet file.
 * A helper first asks which variable kind and which names and variants to export, then fills a
 * selection table on a cloned database connection. A SQL query is built for that kind and joins
 * the selection table, so only chosen rows come out. CSV queries return the short import-file
 * column set, while spreadsheet queries add descriptive, unit and origin columns and a sort order.
 * The query, a sheet name and a file name go to an ExcelXMLSchreiben writer, and ErzeugeXlsOderCsv
 * produces the file.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using MoRE;
using SYVELIO;
using System.Net.NetworkInformation;
using ClosedXML.Excel;
using System.Security.Cryptography;

namespace syneVo
{
    /// <summary>
    /// Sonderfunktionen spezifisch für MoRE
    /// </summary>
	public partial class SonderfunktionenMoRE : Sonderfunktionen
	{
        #region EingangsdatenVariablenExportieren
        /// <summary>
        /// Gibt Eingangsdatenvariablen und Wert(e) als CSV- / XLSX- Datei per SQL aus
        /// </summary>
        /// <returns>gibt an, ob alles AUSGABE OK</returns>
        public bool EingangsdatenVariablenExportieren(bool alsCsv)
        {
            // The translator supplies every column header, sheet name and file name below:
            // Ueb(context, text) translates within the named context, and Ueb(text) is called
            // without one.
            SYVELIO.Dolmetscher dol = m_FormHaupt.m_Dol;
            // postgre is true when the configured DBMS is SQLite. It controls two things below:
            // whether table names are wrapped in double quotes, and whether the BEGIN/ROLLBACK
            // wrapper around the export runs.
            bool postgre = m_FormHaupt.m_DBMS == DBMS.SQLite;

			// Starts at 0 and is set by the helper below. If the value it leaves matches none of
			// the branches, eineSQL stays empty and the sheet-name switch sets nothing.
			MoRE.VariablenArt eineVarArt = 0;
			ArrayList eineListeNamen = new ArrayList();
			ArrayList eineListeVariante = new ArrayList();
			// The helper fills the variable kind and the name and variant lists through ref. A
			// false result ends the export before any database work, and the caller gets false.
			if (!this.MoRE_Helfer_EingangsdatenBearbeiten(ref eineVarArt, ref eineListeNamen, ref eineListeVariante))
			{
				return false;
			}

			// The export works on a clone of the main connection. It is opened with the same
			// provider and connection string. The selection table is created through this db, and
			// the same object is later handed to the writer, so the query runs where that table
			// exists.
			SYVELIO.DBFactory db = m_FormHaupt.m_DB.Klonen();
			db.Verbinden(db.Provider, db.VerbindungsString);

            // Fills t_tmp_gewaehlte_eingangsdaten from the chosen names and variants. Every query
            // below joins it, so a failure here must stop the export, and the method returns
            // false.
            if (!this.ErzeugeTemporaereTabelleFuerExport(db, eineListeNamen, eineListeVariante)) { return false; }

            // When postgre is true, a schema-qualified name becomes a single quoted identifier.
            // For example, "eingangsdaten.t_variablen_flaeche" is quoted as one name. When postgre
            // is false, eingangsdaten.t_variablen_flaeche is read as a schema followed by a table.
            string apostroph = postgre ? "\"" : string.Empty;

            // Stays empty when the variable kind matches none of the branches below.
            string eineSQL = string.Empty;

            // Variablen
            if (eineVarArt == VariablenArt.kkmMetadaten || eineVarArt == VariablenArt.Konstanten)
            {
                // CSV layouts use only the import-file columns, with headers translated in the
                // "Importdateien" context. This presumably lets the file be read back by the
                // import. Constants use this layout for both CSV and spreadsheet output.
                eineSQL = string.Format(@"
SELECT 
  m.name AS ""{0}"", 
  e.wert AS ""{1}"", 
  e.id_variante AS ""{2}"", 
  de.name AS ""{3}"", 
  e.datum AS ""{4}""
FROM 
  {5}{6}eingangsdaten.t_modellkonstanten{5} e JOIN {5}{6}metadaten.t_modellkonstanten{5} m 
                                              ON   e.id_var = m.id_var 
                                              LEFT JOIN {5}dokumentation.t_eingangsdaten{5} de 
                                              ON        e.id_dokumentation_eingangsdatensatz = de.id 
                                              JOIN t_tmp_gewaehlte_eingangsdaten tmp 
                                              ON   m.name = tmp.name 
                                                   AND e.id_variante = tmp.variante ",
                    dol.Ueb("Importdateien", "Variable"),
                    dol.Ueb("Importdateien", "Wert"),
                    dol.Ueb("Importdateien", "Variante"),
                    dol.Ueb("Importdateien", "Name Eingangsdatensatz"),
                    dol.Ueb("Importdateien", "Datum"),
                    apostroph,
                    eineVarArt == VariablenArt.kkmMetadaten ? "kkm_" : string.Empty);
            }
            else if (eineVarArt == VariablenArt.Flaeche)
            {
                // The CSV layout returns six import-file columns. They come from the value table e
                // joined to the metadata m on id_var, and the rows are left unsorted. The
                // spreadsheet layout adds area details from t_flaechen, the unit text and the
                // origin description, and it sorts by variable name and then area id. In both
                // layouts the documentation join is LEFT, so values without a documented input
                // dataset still appear with an empty name or origin. The inner join on tmp keeps
                // only the name/variant pairs that were selected.
                eineSQL = alsCsv ? string.Format(@"
SELECT 
  m.name AS ""{0}"", 
  e.id_flaeche AS ""{1}"", 
  e.wert AS ""{2}"", 
  e.id_variante AS ""{3}"", 
  de.name AS ""{4}"", 
  e.datum AS ""{5}""
FROM 
  {6}eingangsdaten.t_variablen_flaeche{6} e JOIN {6}metadaten.t_variablen_flaeche{6} m 
                                            ON   e.id_var = m.id_var 
                                            LEFT JOIN {6}dokumentation.t_eingangsdaten{6} de 
                                            ON        e.id_dokumentation_eingangsdatensatz = de.id 
                                            JOIN t_tmp_gewaehlte_eingangsdaten tmp 
                                            ON   m.name = tmp.name 
                                                 AND e.id_variante = tmp.variante ",
                        dol.Ueb("Importdateien", "Variable"),
                        dol.Ueb("Importdateien", "FlächenId"),
                        dol.Ueb("Importdateien", "Wert"),
                        dol.Ueb("Importdateien", "Variante"),
                        dol.Ueb("Importdateien", "Name Eingangsdatensatz"),
                        dol.Ueb("Importdateien", "Datum"),
                        apostroph) : @"
SELECT 
  vg.name AS """ + dol.Ueb("Variable") + @""", 
  v.id_variante AS """ + dol.Ueb("Variante") + @""",
  v.id_flaeche AS """ + dol.Ueb("FlächenId") + @""", 
  f.bezeichnung AS """ + dol.Ueb("Name des Analysegebiets") + @""", 
  f.name_zu_codierung AS """ + dol.Ueb("Fluss") + @""", 
  f.land AS """ + dol.Ueb("Land") + @""", 
  f.bundesland AS """ + dol.Ueb("Bundesland") + @""", 
  f.flussgebietseinheit AS """ + dol.Ueb("Flussgebietseinheit") + @""", 
  f.flusssystem AS """ + dol.Ueb("Flusssystem") + @""", 
  f.koordinierungsraum AS """ + dol.Ueb("Koordinierungsraum") + @""", 
  f.meeresgebiet AS """ + dol.Ueb("Meeresgebiet") + @""", 
  v.wert AS """ + dol.Ueb("Wert") + @""", 
  ma.wert AS """ + dol.Ueb("Einheit") + @""",
  de.beschreibung AS """ + dol.Ueb("Herkunft") + @""", 
  v.datum AS """ + dol.Ueb("Datum") + @""", 
  v.bemerkungen AS """ + dol.Ueb("Bemerkungen") + @""", 
  v.angelegt_durch_anwender AS """ + dol.Ueb("Bearbeiter") + @""", 
  v.angelegt_durch_institut AS """ + dol.Ueb("Institution") + @""", 
  v.angelegt_am AS """ + dol.Ueb("Angelegt am") + @""" 
FROM 
  " + apostroph + @"metadaten.t_variablen_gesamt" + apostroph + @" vg JOIN " + apostroph + @"metadaten.t_variablen_flaeche" + apostroph + @" m 
                                        ON   vg.id = m.id_var 
                                        LEFT JOIN " + apostroph + @"metadaten.t_auswahlfelder" + apostroph + @" ma 
                                        ON        ma.thema = '" + dol.Ueb("Einheit") + @"'
                                                  AND CAST(ma.schluessel AS TEXT) = m.iwg_einheit 
                                        JOIN " + apostroph + @"eingangsdaten.t_variablen_flaeche" + apostroph + @" v 
                                        ON   vg.id = v.id_var 
                                        JOIN " + apostroph + @"eingangsdaten.t_flaechen" + apostroph + @" f 
                                        ON   v.id_flaeche = f.id 
                                        LEFT JOIN " + apostroph + @"dokumentation.t_eingangsdaten" + apostroph + @" de 
                                        ON        v.id_dokumentation_eingangsdatensatz = de.id 
                                        JOIN t_tmp_gewaehlte_eingangsdaten tmp 
                                        ON   vg.name = tmp.name 
                                             AND v.id_variante = tmp.variante 
ORDER BY 
  vg.name, 
  v.id_flaeche ";
            }
            else if (eineVarArt == VariablenArt.FlaecheZeit)
            {
                // Like the area branch, but a third condition also ties e.jahr to tmp.zeit, so
                // only the selected years are exported. Here the CSV headers are translated
                // without the "Importdateien" context. In the spreadsheet layout the unit comes
                // from t_auswahlfelder: thema must equal the translated word "Einheit", and the
                // numeric key is cast to TEXT so that it can be compared with m.iwg_einheit.
                eineSQL = alsCsv ? string.Format(@"
SELECT 
  m.name AS ""{0}"", 
  e.jahr AS ""{1}"", 
  e.id_flaeche AS ""{2}"", 
  e.wert AS ""{3}"", 
  e.id_variante AS ""{4}"", 
  de.name AS ""{5}"", 
  e.datum AS ""{6}""
FROM 
  {7}eingangsdaten.t_variablen_flaeche_zeit{7} e JOIN {7}metadaten.t_variablen_flaeche_zeit{7} m 
                                                 ON   e.id_var = m.id_var 
                                                 LEFT JOIN {7}dokumentation.t_eingangsdaten{7} de 
                                                 ON        e.id_dokumentation_eingangsdatensatz = de.id 
                                                 JOIN t_tmp_gewaehlte_eingangsdaten tmp 
                                                 ON   m.name = tmp.name 
                                                      AND e.id_variante = tmp.variante 
                                                      AND e.jahr = tmp.zeit ",
                        dol.Ueb("Variable"),
                        dol.Ueb("Jahr"),
                        dol.Ueb("FlächenId"),
                        dol.Ueb("Wert"),
                        dol.Ueb("Variante"),
                        dol.Ueb("Name Eingangsdatensatz"),
                        dol.Ueb("Datum"),
                        apostroph) : @"
SELECT 
  vg.name AS """ + dol.Ueb("Variable") + @""", 
  v.id_variante AS """ + dol.Ueb("Variante") + @""", 
  v.id_flaeche AS """ + dol.Ueb("FlächenId") + @""", 
  f.bezeichnung AS """ + dol.Ueb("Name des Analysegebiets") + @""", 
  f.name_zu_codierung AS """ + dol.Ueb("Fluss") + @""", 
  f.land AS """ + dol.Ueb("Land") + @""", 
  f.bundesland AS """ + dol.Ueb("Bundesland") + @""", 
  f.flussgebietseinheit AS """ + dol.Ueb("Flussgebietseinheit") + @""", 
  f.flusssystem AS """ + dol.Ueb("Flusssystem") + @""", 
  f.koordinierungsraum AS """ + dol.Ueb("Koordinierungsraum") + @""", 
  f.meeresgebiet AS """ + dol.Ueb("Meeresgebiet") + @""", 
  v.jahr AS """ + dol.Ueb("Jahr") + @""", 
  v.wert AS """ + dol.Ueb("Wert") + @""", 
  ma.wert AS """ + dol.Ueb("Einheit") + @""", 
  de.beschreibung AS """ + dol.Ueb("Herkunft") + @""", 
  v.datum AS """ + dol.Ueb("Datum") + @""", 
  v.bemerkungen AS """ + dol.Ueb("Bemerkungen") + @""", 
  v.angelegt_durch_anwender AS """ + dol.Ueb("Bearbeiter") + @""", 
  v.angelegt_durch_institut AS """ + dol.Ueb("Institution") + @""", 
  v.angelegt_am AS """ + dol.Ueb("Angelegt am") + @""" 
FROM 
  " + apostroph + @"metadaten.t_variablen_gesamt" + apostroph + @" vg JOIN " + apostroph + @"metadaten.t_variablen_flaeche_zeit" + apostroph + @" m 
                                        ON   vg.id = m.id_var 
                                        LEFT JOIN " + apostroph + @"metadaten.t_auswahlfelder" + apostroph + @" ma
                                        ON        ma.thema = '" + dol.Ueb("Einheit") + @"' 
                                                  AND CAST(ma.schluessel AS TEXT) =  m.iwg_einheit 
                                        JOIN " + apostroph + @"eingangsdaten.t_variablen_flaeche_zeit" + apostroph + @" v 
                                        ON   v.id_var = vg.id 
                                        JOIN " + apostroph + @"eingangsdaten.t_flaechen" + apostroph + @" f 
                                        ON   v.id_flaeche = f.id 
                                        LEFT JOIN " + apostroph + @"dokumentation.t_eingangsdaten" + apostroph + @" de
                                        ON        v.id_dokumentation_eingangsdatensatz = de.id 
                                        JOIN t_tmp_gewaehlte_eingangsdaten tmp 
                                        ON   vg.name = tmp.name 
                                             AND v.id_variante = tmp.variante 
                                             AND v.jahr = tmp.zeit 
ORDER BY 
  vg.name, 
  v.id_flaeche, 
  v.jahr ";
            }
            else if (eineVarArt == VariablenArt.PunktquelleH)
            {
                // Point-source values are matched to the selection by name and variant only,
                // without a year. The spreadsheet layout adds facility type, name, id, id kind and
                // analysis area from t_punktquellen, joined on id_punktquelle, and sorts by
                // variable name and then point-source id. Because that join is an inner join, only
                // values whose point source exists in t_punktquellen are exported.
                eineSQL = alsCsv ? string.Format(@"
SELECT 
  m.name AS ""{0}"", 
  e.id_punktquelle AS ""{1}"", 
  e.wert AS ""{2}"", 
  e.id_variante AS ""{3}"", 
  de.name AS ""{4}"", 
  e.datum AS ""{5}""
FROM 
  {6}eingangsdaten.t_variablen_punktquelle{6} e JOIN {6}metadaten.t_variablen_punkt{6} m 
                                                ON   e.id_var = m.id_var 
                                                LEFT JOIN {6}dokumentation.t_eingangsdaten{6} de 
                                                ON        e.id_dokumentation_eingangsdatensatz = de.id 
                                                JOIN t_tmp_gewaehlte_eingangsdaten tmp 
                                                ON   m.name = tmp.name 
                                                     AND e.id_variante = tmp.variante ",
                        dol.Ueb("Importdateien", "Variable"),
                        dol.Ueb("Importdateien", "ID Punktquelle"),
                        dol.Ueb("Importdateien", "Wert"),
                        dol.Ueb("Importdateien", "Variante"),
                        dol.Ueb("Importdateien", "Name Eingangsdatensatz"),
                        dol.Ueb("Importdateien", "Datum"),
                        apostroph) : @"
SELECT 
  vg.name AS """ + dol.Ueb("Variable") + @""", 
  v.id_variante AS """ + dol.Ueb("Variante") + @""", 
  v.id_punktquelle AS """ + dol.Ueb("Punktquelle-Id") + @""", 
  v.wert AS """ + dol.Ueb("Wert") + @""", 
  ma.wert AS """ + dol.Ueb("Einheit") + @""", 
  de.beschreibung AS """ + dol.Ueb("Herkunft") + @""", 
  v.datum AS """ + dol.Ueb("Datum") + @""", 
  v.bemerkungen AS """ + dol.Ueb("Bemerkungen") + @""",
  p.typ AS """ + dol.Ueb("Anlagen-Typ") + @""",
  p.name AS """ + dol.Ueb("Anlagen-Name") + @""",
  p.anlage_id AS """ + dol.Ueb("Anlagen-Id") + @""",
  p.anlage_id_art AS """ + dol.Ueb("Anlagen-Id-Art") + @""",
  p.id_analysegebiet AS """ + dol.Ueb("Analysegebiet") + @""", 
  v.angelegt_durch_anwender AS """ + dol.Ueb("Bearbeiter") + @""", 
  v.angelegt_durch_institut AS """ + dol.Ueb("Institution") + @""", 
  v.angelegt_am AS """ + dol.Ueb("Angelegt am") + @""" 
FROM 
  " + apostroph + @"metadaten.t_variablen_gesamt" + apostroph + @" vg JOIN " + apostroph + @"metadaten.t_variablen_punkt" + apostroph + @" m 
                                      ON   vg.id = m.id_var 
                                      LEFT JOIN " + apostroph + @"metadaten.t_auswahlfelder" + apostroph + @" ma
                                      ON        ma.thema = '" + dol.Ueb("Einheit") + @"' 
                                                AND CAST(ma.schluessel AS TEXT) = m.iwg_einheit 
                                      JOIN " + apostroph + @"eingangsdaten.t_variablen_punktquelle" + apostroph + @" v 
                                      ON   vg.id = v.id_var 
                                      JOIN " + apostroph + @"eingangsdaten.t_punktquellen" + apostroph + @" p 
                                      ON   v.id_punktquelle = p.id_punktquelle 
                                      LEFT JOIN " + apostroph + @"dokumentation.t_eingangsdaten" + apostroph + @" de
                                      ON        v.id_dokumentation_eingangsdatensatz = de.id 
                                      JOIN t_tmp_gewaehlte_eingangsdaten tmp 
                                      ON   vg.name = tmp.name 
                                           AND v.id_variante = tmp.variante 
ORDER BY 
  vg.name, 
  v.id_punktquelle ";
			}
            else if (eineVarArt == VariablenArt.PunktquelleHZeit)
            {
                // In this CSV layout jahr is the last column, after datum, because the seventh
                // header argument fills {6}. The selection join also requires e.jahr = tmp.zeit.
                // The spreadsheet layout sorts by name, point-source id and year, so each source's
                // years appear together.
                eineSQL = alsCsv ? string.Format(@"
SELECT 
  m.name AS ""{0}"", 
  e.id_punktquelle AS ""{1}"", 
  e.wert AS ""{2}"", 
  e.id_variante AS ""{3}"", 
  de.name AS ""{4}"", 
  e.datum AS ""{5}"", 
  e.jahr AS ""{6}"" 
FROM 
  {7}eingangsdaten.t_variablen_punktquelle_zeit{7} e JOIN {7}metadaten.t_variablen_punkt_zeit{7} m 
                                                     ON   e.id_var = m.id_var 
                                                     LEFT JOIN {7}dokumentation.t_eingangsdaten{7} de 
                                                     ON        e.id_dokumentation_eingangsdatensatz = de.id 
                                                     JOIN t_tmp_gewaehlte_eingangsdaten tmp 
                                                     ON   m.name = tmp.name 
                                                          AND e.id_variante = tmp.variante 
                                                          AND e.jahr = tmp.zeit ",
                        dol.Ueb("Importdateien", "Variable"),
                        dol.Ueb("Importdateien", "ID Punktquelle"),
                        dol.Ueb("Importdateien", "Wert"),
                        dol.Ueb("Importdateien", "Variante"),
                        dol.Ueb("Importdateien", "Name Eingangsdatensatz"),
                        dol.Ueb("Importdateien", "Datum"),
                        dol.Ueb("Importdateien", "Jahr"),
                        apostroph) : @"
SELECT 
  vg.name AS """ + dol.Ueb("Variable") + @""", 
  v.id_variante AS """ + dol.Ueb("Variante") + @""", 
  v.id_punktquelle AS """ + dol.Ueb("Punktquelle-Id") + @""", 
  v.jahr AS """ + dol.Ueb("Jahr") + @""",
  v.wert AS """ + dol.Ueb("Wert") + @""", 
  ma.wert AS """ + dol.Ueb("Einheit") + @""",
  de.beschreibung AS """ + dol.Ueb("Herkunft") + @""", 
  v.datum AS """ + dol.Ueb("Datum") + @""", 
  v.bemerkungen AS """ + dol.Ueb("Bemerkungen") + @""",
  p.typ AS """ + dol.Ueb("Anlagen-Typ") + @""",
  p.name AS """ + dol.Ueb("Anlagen-Name") + @""",
  p.anlage_id AS """ + dol.Ueb("Anlagen-Id") + @""",
  p.anlage_id_art AS """ + dol.Ueb("Anlagen-Id-Art") + @""",
  p.id_analysegebiet AS """ + dol.Ueb("Analysegebiet") + @""", 
  v.angelegt_durch_anwender AS """ + dol.Ueb("Bearbeiter") + @""", 
  v.angelegt_durch_institut AS """ + dol.Ueb("Institution") + @""", 
  v.angelegt_am AS """ + dol.Ueb("Angelegt am") + @""" 
FROM 
  " + apostroph + @"metadaten.t_variablen_gesamt" + apostroph + @" vg JOIN " + apostroph + @"metadaten.t_variablen_punkt_zeit" + apostroph + @" m 
                                      ON   vg.id = m.id_var 
                                      LEFT JOIN " + apostroph + @"metadaten.t_auswahlfelder" + apostroph + @" ma
                                      ON        ma.thema = '" + dol.Ueb("Einheit") + @"' 
                                                AND CAST(ma.schluessel AS TEXT) =  m.iwg_einheit 
                                      JOIN " + apostroph + @"eingangsdaten.t_variablen_punktquelle_zeit" + apostroph + @" v 
                                      ON   vg.id = v.id_var 
                                      JOIN " + apostroph + @"eingangsdaten.t_punktquellen" + apostroph + @" p 
                                      ON   v.id_punktquelle = p.id_punktquelle 
                                      LEFT JOIN " + apostroph + @"dokumentation.t_eingangsdaten" + apostroph + @" de
                                      ON        v.id_dokumentation_eingangsdatensatz = de.id 
                                      JOIN t_tmp_gewaehlte_eingangsdaten tmp 
                                      ON   vg.name = tmp.name 
                                           AND v.id_variante = tmp.variante 
                                           AND v.jahr = tmp.zeit 
ORDER BY 
  vg.name, 
  v.id_punktquelle,
  v.jahr";
			}
            else if (eineVarArt == VariablenArt.KanteTJ || eineVarArt == VariablenArt.KanteTJZeit)
            {
				// Chooses the "_zeit" table pair for the time-based segment kind. For example,
				// KanteTJZeit with postgre true reads from
				// "kkm_eingangsdaten.t_variablen_kante_zeit".
				string zeitTab = eineVarArt == VariablenArt.KanteTJZeit ? "_zeit" : string.Empty;
				// The trailing comma lets this column sit in front of e.datum in the CSV SELECT,
				// or in front of e.wert in the spreadsheet SELECT. When the fragment is empty, the
				// list stays valid.
				string zeitAttr = eineVarArt == VariablenArt.KanteTJZeit ? string.Format(@"more_zeit_text(e.zeit) AS ""{0}"", ", dol.Ueb("Importdateien", "Zeitbezug")) : string.Empty;
				// Adds the time match to the selection join for the time-based kind. Without it,
				// each selected variant would bring every time step.
				string zeitBedingung = eineVarArt == VariablenArt.KanteTJZeit ? "AND e.zeit = tmp.zeit" : string.Empty;
				// For the plain kind, the last sort key is the constant 1. In ORDER BY that means
				// the first output column, which is the variable name already sorted on, so the
				// ORDER BY clause remains syntactically complete.
				string sortBedingung = eineVarArt == VariablenArt.KanteTJZeit ? "e.zeit" : "1";
                // Segment data lives in kkm_ schemas. In the CSV layout, {9} wraps prefix, table
                // and {7} suffix together, and {5} is the optional time column. The spreadsheet
                // layout starts from the metadata m and LEFT JOINs values, segments, water bodies,
                // base areas and analysis areas. Because the final inner join with tmp compares
                // e.id_variante, metadata rows with no values drop out. A segment missing from
                // t_kanten still keeps its value row, with empty detail columns.
                eineSQL = alsCsv ? string.Format(@"
SELECT 
  m.name AS ""{0}"", 
  e.id_kante AS ""{1}"", 
  e.wert AS ""{2}"", 
  e.id_variante AS ""{3}"", 
  de.name AS ""{4}"", 
  {5}
  e.datum AS ""{6}""
FROM 
  {9}kkm_eingangsdaten.t_variablen_kante{7}{9} e JOIN {9}kkm_metadaten.t_variablen_kante{7}{9} m 
                                                 ON   e.id_var = m.id_var 
                                                 LEFT JOIN {9}dokumentation.t_eingangsdaten{9} de 
                                                 ON        e.id_dokumentation_eingangsdatensatz = de.id 
                                                 JOIN t_tmp_gewaehlte_eingangsdaten tmp 
                                                 ON   m.name = tmp.name 
                                                      AND e.id_variante = tmp.variante 
                                                      {8} ",
                        dol.Ueb("Importdateien", "Variable"),
                        dol.Ueb("Importdateien", "ID Gewässersegment"),
                        dol.Ueb("Importdateien", "Wert"),
                        dol.Ueb("Importdateien", "Variante"),
                        dol.Ueb("Importdateien", "Name Eingangsdatensatz"),
                        zeitAttr,
                        dol.Ueb("Importdateien", "Datum"),
                        zeitTab,
                        zeitBedingung,
                        apostroph)
						: @"
SELECT 
  m.name AS """ + dol.Ueb("Variable") + @""", 
  e.id_variante AS """ + dol.Ueb("Variante") + @""", 
  e.id_kante AS """ + dol.Ueb("ID Gewässersegment") + @""", 
  " + zeitAttr + @"
  e.wert AS """ + dol.Ueb("Wert") + @""", 
  ma.wert AS """ + dol.Ueb("Einheit") + @""", 
  k.id_gewaesser AS """ + dol.Ueb("ID Gewässer") + @""", 
  g.name AS """ + dol.Ueb("Gewässer") + @""", 
  g.gkz AS """ + dol.Ueb("Gewässerkennzahl") + @""", 
  k.id_basisgebiet AS """ + dol.Ueb("ID Basisgebiet") + @""", 
  b.name AS """ + dol.Ueb("Basisgebiet") + @""", 
  b.fgkz AS """ + dol.Ueb("Flussgebietskennzahl") + @""", 
  k.id_analysegebiet AS """ + dol.Ueb("ID Analysegebiet") + @""", 
  f.bezeichnung AS """ + dol.Ueb("Analysegebiet") + @""", 
  d.beschreibung AS """ + dol.Ueb("Herkunft") + @""", 
  e.angelegt_durch_anwender AS """ + dol.Ueb("Bearbeiter") + @""", 
  e.angelegt_durch_institut AS """ + dol.Ueb("Institution") + @""", 
  e.angelegt_am AS """ + dol.Ueb("Angelegt am") + @""" 
FROM
  " + apostroph + @"kkm_metadaten.t_variablen_kante" + zeitTab + apostroph + @" m LEFT JOIN " + apostroph + @"kkm_eingangsdaten.t_variablen_kante" + zeitTab + apostroph + @" e 
                                            ON        m.id_var = e.id_var 
                                            LEFT JOIN " + apostroph + @"kkm_eingangsdaten.t_kanten" + apostroph + @" k 
                                            ON        e.id_kante = k.id 
                                            LEFT JOIN " + apostroph + @"kkm_eingangsdaten.t_gewaesser" + apostroph + @" g 
                                            ON        g.id = k.id_gewaesser 
                                            LEFT JOIN " + apostroph + @"kkm_eingangsdaten.t_basisgebiete" + apostroph + @" b 
                                            ON        b.id = k.id_basisgebiet 
                                            LEFT JOIN " + apostroph + @"eingangsdaten.t_flaechen" + apostroph + @" f 
                                            ON        f.id = k.id_analysegebiet 
                                            LEFT JOIN " + apostroph + @"metadaten.t_auswahlfelder" + apostroph + @" ma
                                            ON        ma.thema = '" + dol.Ueb("Einheit") + @"' 
                                                      AND CAST(ma.schluessel AS TEXT) =  m.einheit 
                                            LEFT JOIN " + apostroph + @"dokumentation.t_eingangsdaten" + apostroph + @" d 
                                            ON        e.id_dokumentation_eingangsdatensatz = d.id 
                                            JOIN t_tmp_gewaehlte_eingangsdaten tmp 
                                            ON   m.name = tmp.name 
                                                 AND e.id_variante = tmp.variante 
                                                 " + zeitBedingung + @" 
ORDER BY 
  m.name, 
  e.id_variante, 
  e.id_kante, 
  " + sortBedingung + @" ";
			}
            else if (eineVarArt == VariablenArt.KnotenTJ || eineVarArt == VariablenArt.KnotenTJZeit)
            {
				// Same time-dependent fragments as in the segment branch, this time for nodes.
				// Here the time column header is translated without a context.
				string zeitTab = eineVarArt == VariablenArt.KnotenTJZeit ? "_zeit" : string.Empty;
				string zeitAttr = eineVarArt == VariablenArt.KnotenTJZeit ? string.Format(@"more_zeit_text(e.zeit) AS ""{0}"", ", dol.Ueb("Zeitbezug")) : string.Empty;
				string zeitBedingung = eineVarArt == VariablenArt.KnotenTJZeit ? "AND e.zeit = tmp.zeit" : string.Empty;
				string sortBedingung = eineVarArt == VariablenArt.KnotenTJZeit ? "e.zeit" : "1";
				// The node spreadsheet layout takes the variable name from t_variablen_gesamt (mg)
				// to match against tmp, but shows mk.name as the header column. The unit join
				// compares mk.einheit with ma.schluessel directly, without the TEXT cast used in
				// the other branches. The sort order is name, variant, node, and then time when it
				// is used.
				eineSQL = alsCsv ? string.Format(@"
SELECT 
  m.name AS ""{0}"", 
  e.id_knoten AS ""{1}"", 
  e.wert AS ""{2}"", 
  e.id_variante AS ""{3}"", 
  de.name AS ""{4}"", 
  {5}
  e.datum AS ""{6}""
FROM 
  {9}kkm_eingangsdaten.t_variablen_knoten{7}{9} e JOIN {9}kkm_metadaten.t_variablen_knoten{7}{9} m 
                                                  ON   e.id_var = m.id_var 
                                                  LEFT JOIN {9}dokumentation.t_eingangsdaten{9} de 
                                                  ON        e.id_dokumentation_eingangsdatensatz = de.id 
                                                  JOIN t_tmp_gewaehlte_eingangsdaten tmp 
                                                  ON   m.name = tmp.name 
                                                       AND e.id_variante = tmp.variante 
                                                       {8} ",
                        dol.Ueb("Importdateien", "Variable"),
                        dol.Ueb("Importdateien", "ID Knoten"),
                        dol.Ueb("Importdateien", "Wert"),
                        dol.Ueb("Importdateien", "Variante"),
                        dol.Ueb("Importdateien", "Name Eingangsdatensatz"),
                        zeitAttr,
                        dol.Ueb("Importdateien", "Datum"),
                        zeitTab,
                        zeitBedingung,
                        apostroph) : @"
SELECT 
  mk.name AS """ + dol.Ueb("Variable") + @""", 
  e.id_variante AS """ + dol.Ueb("Variante") + @""", 
  e.id_knoten AS """ + dol.Ueb("ID Gewässerknoten") + @""", 
  " + zeitAttr + @" 
  e.wert AS """ + dol.Ueb("Wert") + @""", 
  ma.wert AS """ + dol.Ueb("Einheit") + @""", 
  d.beschreibung AS """ + dol.Ueb("Herkunft") + @""", 
  e.angelegt_durch_anwender AS """ + dol.Ueb("Bearbeiter") + @""", 
  e.angelegt_durch_institut AS """ + dol.Ueb("Institution") + @""", 
  e.angelegt_am AS """ + dol.Ueb("Angelegt am") + @""" 
FROM 
  " + apostroph + @"kkm_eingangsdaten.t_variablen_knoten" + zeitTab + apostroph + @" e JOIN " + apostroph + @"kkm_metadaten.t_variablen_gesamt" + apostroph + @" mg 
                                           ON   e.id_var = mg.id 
                                           JOIN " + apostroph + @"kkm_metadaten.t_variablen_knoten" + zeitTab + apostroph + @" mk 
                                           ON   e.id_var = mk.id_var 
                                           LEFT JOIN " + apostroph + @"metadaten.t_auswahlfelder" + apostroph + @" ma 
                                           ON        ma.thema = '" + dol.Ueb("Einheit") + @"' 
                                                   AND mk.einheit = ma.schluessel 
                                           LEFT JOIN " + apostroph + @"dokumentation.t_eingangsdaten" + apostroph + @" d 
                                           ON        e.id_dokumentation_eingangsdatensatz = d.id 
                                           JOIN t_tmp_gewaehlte_eingangsdaten tmp 
                                           ON   mg.name = tmp.name 
                                                AND e.id_variante = tmp.variante 
                                                " + zeitBedingung + @" 
ORDER BY 
  mk.name, 
  e.id_variante, 
  e.id_knoten, 
  " + sortBedingung + @" ";
            }

            // The writer is created before the try block, so the finally block can still reach its
            // database object.
            SYVELIO.ExcelXMLSchreiben eineExcelSchreibenRoutine = new SYVELIO.ExcelXMLSchreiben();

            try
            {
                // The writer runs the query on the same cloned connection that holds the selection
                // table.
                eineExcelSchreibenRoutine.EinDBFactory = db;
                if (!postgre)
                {
                    // Runs only when postgre is false. It opens a transaction so that SET LOCAL
                    // raises work_mem just for this export. The setting ends when the transaction
                    // ends, which is the ROLLBACK in finally.
                    eineExcelSchreibenRoutine.EinDBFactory.SQLAktion("BEGIN; SET LOCAL work_mem = '512MB'; ");
                }

                // Picks the sheet title from the variable kind. kkmMetadaten falls through to the
                // constants title. There is no default case, so any other kind leaves the writer's
                // sheet name unset.
                switch (eineVarArt)
                {
                    case VariablenArt.kkmMetadaten:
                    case VariablenArt.Konstanten: eineExcelSchreibenRoutine.EinTabellenBlattName = dol.Ueb("Importdateien", "Modellkonstanten"); break;
                    case VariablenArt.PunktquelleH: eineExcelSchreibenRoutine.EinTabellenBlattName = dol.Ueb("Importdateien", "Punktquellen-Variablen"); break;
                    case VariablenArt.PunktquelleHZeit: eineExcelSchreibenRoutine.EinTabellenBlattName = dol.Ueb("Importdateien", "zeitbezogene PS-Variablen"); break;
                    case VariablenArt.Flaeche: eineExcelSchreibenRoutine.EinTabellenBlattName = dol.Ueb("Importdateien", "Analysegebiets-Variablen"); break;
                    case VariablenArt.FlaecheZeit: eineExcelSchreibenRoutine.EinTabellenBlattName = dol.Ueb("Importdateien", "zeitbezogene AU-Variablen"); break;
                    case VariablenArt.KanteTJ: eineExcelSchreibenRoutine.EinTabellenBlattName = dol.Ueb("Importdateien", "Gewässersegment-Variablen"); break;
                    case VariablenArt.KanteTJZeit: eineExcelSchreibenRoutine.EinTabellenBlattName = dol.Ueb("Importdateien", "zeitbezogene GS-Variablen"); break;
                    case VariablenArt.KnotenTJ: eineExcelSchreibenRoutine.EinTabellenBlattName = dol.Ueb("Importdateien", "Gewässerknoten-Variablen"); break;
                    case VariablenArt.KnotenTJZeit: eineExcelSchreibenRoutine.EinTabellenBlattName = dol.Ueb("Importdateien", "zeitbezogene GK-Variablen"); break;
                }

                eineExcelSchreibenRoutine.EinSQL = eineSQL;
                // Metadata output is switched off for this export.
                eineExcelSchreibenRoutine.EinMetadatenAusgeben = false;
                // The default file name is itself translated, in the "UDV" context.
                eineExcelSchreibenRoutine.EinDateiName = dol.Ueb("UDV", "Export_Eingangsdaten.xls");

                // ErzeugeXlsOderCsv makes the output and its result is the method's return value.
                // Even on this return path, the finally block runs before control leaves the
                // method.
                return this.ErzeugeXlsOderCsv(eineExcelSchreibenRoutine, alsCsv);
            }
            catch (Exception ex)
            {
                // Any exception from the export is shown to the user as a message box and reported
                // to the caller as false, with no rethrow.
                MessageBox.Show(ex.Message);
                return false;
            }
            finally
            {
                if (!postgre)
                {
                    // Ends the transaction opened above whether the export succeeded or failed.
                    // Only SQL run after BEGIN, such as the work_mem setting, is affected. The
                    // selection table was filled before BEGIN.
                    eineExcelSchreibenRoutine.EinDBFactory.SQLAktion("ROLLBACK; ");
                }
            }
        }
        #endregion
    }
}
