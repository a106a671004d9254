/*
 * Exports MoRE calculation results to an Excel XML file or a CSV file, based on what is selected
 * in the main form's grid: the detailed step log of one calculation run, a whole result set, or
 * chosen variables of a result set. Each export reads ids from the selected grid cells and builds
 * a SELECT. Under SQLite, each dotted table name is quoted as a single identifier; otherwise it is
 * used as schema.table. The SELECT is handed to an ExcelXMLSchreiben that runs on a cloned, newly
 * connected database factory. The public overloads store their fuerKkm flag in _istMethodeFuerKkm,
 * and the private methods read that field to choose the kkm_ tables, time columns and topology
 * joins instead of the area and year ones.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using SYVELIO;

namespace syneVo
{
  public partial class SonderfunktionenMoRE : Sonderfunktionen
  {
    /// <summary>
    /// Exports the protocol details of the one selected run, ordered by id, or by step in the KKM
    /// variant. With jahresweiseAusgeben, the rows are limited to the year, time or balance period
    /// of the selected grid row. _istMethodeFuerKkm is not assigned here, so it keeps whatever
    /// value the last public call stored. Returns false after a message on any selection or parsing
    /// problem; otherwise returns the result of ErzeugeXlsOderCsv.
    /// </summary>
    private bool AusfuehrlichesProtokollNachExcelSchreiben(bool jahresweiseAusgeben, bool alsCsv)
    {
      Dolmetscher dol             = m_FormHaupt.m_Dol;
      bool        dbSqlite        = m_FormHaupt.m_DBMS == DBMS.SQLite;
      var         datenGridZeilen = m_FormHaupt.m_DataGrid.SelectedRows;

      // Exactly one row is required because the run id is taken from the first selected row only;
      // zero or several rows abort with a message.
      if (datenGridZeilen.Count != 1)
      {
        MeldungsFenster.Zeigen(dol.Ueb("UDV", "Bitte wählen Sie genau einen Rechenlauf aus"));
        return false;
      }

      int iSpalte = -1;

      // SpaltenIndex yields -1 when no matching column exists. The header is searched by its
      // translated text, so it must match the current language.
      iSpalte = SpaltenIndex(m_FormHaupt.m_DataGrid, dol.Ueb("UDV", "Id Rechenlauf"), false);

      if (iSpalte == -1)
      {
        MeldungsFenster.Zeigen(dol.Ueb("UDV", "kann Spalte 'Id Rechenlauf' nicht finden!"));
        return false;
      }

      // Id des auszuwählenden Elements (CellValue(i, j), also i ist die Zeile der Grid-Anzeige, j ist die Spalte
      int idRechenlauf = 0;

      // The cell value is converted to text and parsed; a non-integer cell stops the export.
      if (!int.TryParse(datenGridZeilen[0].Cells[iSpalte].Value.ToString(), out idRechenlauf))
      {
        MeldungsFenster.Zeigen(dol.Ueb("UDV", "kann Id des Rechenlaufs nicht ermitteln!"));
        return false;
      }

      // This template is filled below with a column name and a value. Without the yearly option it
      // stays empty and adds nothing to the WHERE clause.
      string teilBedingungJahresweise =
        jahresweiseAusgeben
        ? " AND {0} = {1} "
        : string.Empty;

      if (jahresweiseAusgeben)
      {
        bool jahrGefunden = false;

        // KKM grids are searched for a 'Zeit' column and filter on the database column zeit; all
        // others use 'Jahr' and jahr.
        int iSpalteJahrBzw = SpaltenIndex(
          m_FormHaupt.m_DataGrid,
          _istMethodeFuerKkm ? "Zeit" : "Jahr",
          false
        );

        if (iSpalteJahrBzw > -1)
        {
          // Dashes are stripped before parsing. A cell such as 2019-03 becomes 201903 and yields '
          // AND zeit = 201903 ', while a plain 2019 in the Jahr column gives ' AND jahr = 2019 '.
          string jahrBzw = datenGridZeilen[0].Cells[iSpalteJahrBzw].Value.ToString().
                             Replace("-", string.Empty);

          int iJahrBzw = 0;

          if (int.TryParse(jahrBzw, out iJahrBzw))
          {
            jahrGefunden = true;
            teilBedingungJahresweise = string.Format(
              teilBedingungJahresweise,
              _istMethodeFuerKkm ? "zeit" : "jahr",
              iJahrBzw
            );
          }
        }

        // This is the fallback when the year or time column is missing or not numeric. The balance
        // period column is tried instead, and its parsed value is quoted as text, so 5 becomes '
        // AND bilanz_zeitraum = '5' '.
        if (!jahrGefunden)
        {
          int iSpalteBilanzzeitraum = SpaltenIndex(
            m_FormHaupt.m_DataGrid,
            "Bilanzzeitraum",
            false
          );

          if (iSpalteBilanzzeitraum > -1)
          {
            int bilanzzeitraum = 0;

            if (int.TryParse(datenGridZeilen[0].Cells[
                               iSpalteBilanzzeitraum
                             ].Value.ToString(),
                             out bilanzzeitraum)
            )
            {
              teilBedingungJahresweise = string.Format(
                teilBedingungJahresweise,
                "bilanz_zeitraum",
                string.Format("'{0}'", bilanzzeitraum)
              );
            }
            else
            {
              // A balance period cell that is present but not an integer ends the export with this
              // message.
              MeldungsFenster.Zeigen(
                dol.Ueb("UDV", "konnte weder Jahr noch Bilanzzeitraum ermitteln!")
              );
              return false;
            }
          }
        }
      }

      // SQL-Abfrage der Rechenschritte:
      string sql =
        $@"
SELECT 
  pd.schritt AS ""{dol.Ueb("UDV", "Rechenschritt")}"", 
  pd.flaechen_id AS ""{dol.Ueb("UDV", "Analysegebiet")}"", 
  pd.punktquellen_id AS ""{dol.Ueb("UDV", "Punktquelle")}"", 
  pd.jahr AS ""{dol.Ueb("UDV", "Jahr")}"", 
  pd.bilanz_zeitraum AS ""{dol.Ueb("UDV", "Bilanzzeitraum")}"", 
  pd.rechenweg_thema AS ""{dol.Ueb("UDV", "Rechenweg Name")}"", 
  pd.rechenweg_variante AS ""{dol.Ueb("UDV", "Rechenweg Variante")}"", 
  pd.rechenweg_stoffgruppe AS ""{dol.Ueb("UDV", "Rechenweg Stoffgruppe")}"", 
  pd.formel_id AS ""{dol.Ueb("UDV", "Id Formel")}"", 
  pd.formel_name AS ""{dol.Ueb("UDV", "Formel Name")}"", 
  pd.formel_variante AS ""{dol.Ueb("UDV", "Formel Variante")}"", 
  pd.formel_inhalt AS ""{dol.Ueb("UDV", "Formel Inhalt")}"", 
  pd.formel_stoff AS ""{dol.Ueb("UDV", "Formel Stoff")}"", 
  pd.formel_variablen AS ""{dol.Ueb("UDV", "Formel Variablen")}"", 
  pd.ergebnis_variable AS ""{dol.Ueb("UDV", "Ergebnis Variable")}"", 
  pd.ergebnis_wert AS ""{dol.Ueb("UDV", "Ergebnis Wert")}"", 
  pd.ergebnis_variable_einheit AS ""{dol.Ueb("UDV", "Ergebnis Einheit")}"", 
  pd.status AS ""{dol.Ueb("UDV", "Ergebnis Status")}"" 
FROM 
  {(dbSqlite ? "\"" : string.Empty)}ergebnisse.t_protokoll_details{(dbSqlite ? "\"" : string.Empty)} pd 
WHERE 
  pd.id_rechenlauf = {idRechenlauf} 
  {teilBedingungJahresweise} 
ORDER BY 
  pd.id ";

      // The KKM query replaces the area query. It reads kkm_ergebnisse, and its CASE has no ELSE,
      // so only objekt_typ 1 and 2 get a label and any other value shows as NULL. Time is rendered
      // through the database function more_zeit_text, and the join to the run table adds the
      // scenario column.
      if (_istMethodeFuerKkm)
      {
        sql =
          $@"
SELECT 
  pd.schritt AS ""{dol.Ueb("UDV", "Rechenschritt")}"", 
  pd.objekt_id AS ""{dol.Ueb("UDV", "Id Topologieobjekt")}"", 
  CASE pd.objekt_typ 
    WHEN 1 
    THEN '{dol.Ueb("UDV", "Gewässerknoten")}'
    WHEN 2 
    THEN '{dol.Ueb("UDV", "Gewässersegment")}' 
  END AS ""{dol.Ueb("UDV", "Topologietyp")}"", 
  more_zeit_text(pd.zeit) AS ""{dol.Ueb("UDV", "Zeitbezug")}"", 
  pd.rechenweg_thema AS ""{dol.Ueb("UDV", "Rechenweg Name")}"", 
  pd.rechenweg_variante AS ""{dol.Ueb("UDV", "Rechenweg Variante")}"", 
  pd.rechenweg_stoffgruppe AS ""{dol.Ueb("UDV", "Rechenweg Stoffgruppe")}"", 
  pd.formel_id AS ""{dol.Ueb("UDV", "Id Formel")}"", 
  pd.formel_name AS ""{dol.Ueb("UDV", "Formel Name")}"", 
  pd.formel_variante AS ""{dol.Ueb("UDV", "Formel Variante")}"", 
  pd.formel_inhalt AS ""{dol.Ueb("UDV", "Formel Inhalt")}"", 
  pd.formel_stoff AS ""{dol.Ueb("UDV", "Formel Stoff")}"", 
  pd.formel_variablen AS ""{dol.Ueb("UDV", "Formel Variablen")}"", 
  pd.ergebnis_variable AS ""{dol.Ueb("UDV", "Ergebnis Variable")}"", 
  pd.ergebnis_wert AS ""{dol.Ueb("UDV", "Ergebnis Wert")}"", 
  pd.ergebnis_variable_einheit AS ""{dol.Ueb("UDV", "Ergebnis Einheit")}"", 
  pd.status AS ""{dol.Ueb("UDV", "Ergebnis Status")}"", 
  rl.szenario AS ""{dol.Ueb("UDV", "Szenario").AlsTextFuerSql()}"" 
FROM 
  {(dbSqlite ? "\"" : string.Empty)}kkm_ergebnisse.t_protokoll_details{(dbSqlite ? "\"" : string.Empty)} pd JOIN {(dbSqlite ? "\"" : string.Empty)}kkm_ergebnisse.t_rechenlaeufe{(dbSqlite ? "\"" : string.Empty)} rl 
                                              ON   pd.id_rechenlauf = rl.id 
WHERE 
  pd.id_rechenlauf = {idRechenlauf} 
  {teilBedingungJahresweise} 
ORDER BY 
  pd.schritt ";        
      }

      // SQL-Abfrage der Rechenschritte
      // --- Ende ---

      var xl = new ExcelXMLSchreiben();

      try
      {
        // The main factory is cloned and connected again with its own provider and connection
        // string, so the export works on a separate connection. A failed connect returns false
        // without a message.
        DBFactory clonedDbFactory = m_FormHaupt.m_DB;
        xl.EinDBFactory = clonedDbFactory.Klonen();
        
        if (!xl.EinDBFactory.Verbinden(clonedDbFactory.Provider,
                                       clonedDbFactory.VerbindungsString)) return false;

        if (!dbSqlite)
        {
          // SET LOCAL only holds until the transaction ends, which is why BEGIN comes first in the
          // same call. This export asks for 1GB, while the two result set exports ask for 512MB.
          xl.EinDBFactory.SQLAktion("BEGIN; SET LOCAL work_mem = '1GB'; ");
        }

        xl.EinExcelStarten      = true;
        xl.EinTabellenBlattName = "MoRE-Export";
        xl.EinSQL               = sql;
        // {0:d5} pads the id with zeros to five digits, so run 42 gives the translated word
        // Rechenlauf followed by _00042.xls.
        xl.EinDateiName         = string.Format(
          dol.Ueb("UDV", "Rechenlauf") + "_{0:d5}.xls",
          idRechenlauf
        );

        // alsCsv is passed on to ErzeugeXlsOderCsv together with the configured writer, and its
        // result becomes this method's result.
        return ErzeugeXlsOderCsv(xl, alsCsv);
      }
      catch (Exception exception)
      {
        // Any exception is shown in a plain message box and reported as false; the finally block
        // still runs afterwards.
        MessageBox.Show(exception.Message);
        return false;
      }
      finally
      {
        // Closes the transaction opened before the export, which also drops the work_mem setting;
        // on SQLite no transaction was opened.
        if (!dbSqlite)
        {
          xl.EinDBFactory.SQLAktion("ROLLBACK; ");
        }
      }
    }

    /// <summary>
    /// Public entry for whole result sets. It stores the KKM flag in the shared field before the
    /// private overload reads it; note that alsCsv comes first here, unlike in
    /// ErgebnissatzVariablenExportieren.
    /// </summary>
    public bool ErgebnissatzExportieren(bool alsCsv = false, bool fuerKkm = false)
    {
      _istMethodeFuerKkm = fuerKkm;
      return ErgebnissatzExportieren(alsCsv);
    }

    /// <summary>
    /// Exports all rows of the single selected result set in two steps. First a query lists each
    /// var_name with its row count; then the detail query keeps only those names.
    /// </summary>
    private bool ErgebnissatzExportieren(bool alsCsv)
    {
      Dolmetscher dol             = m_FormHaupt.m_Dol;
      bool        dbSqlite        = m_FormHaupt.m_DBMS == DBMS.SQLite;
      var         datenGridZeilen = m_FormHaupt.m_DataGrid.SelectedRows;

      if (datenGridZeilen.Count != 1)
      {
        MeldungsFenster.Zeigen(dol.Ueb("UDV", "Bitte wählen Sie genau einen Ergebnissatz aus!"));
        return false;
      }

      int iSpalte = -1;  

      // 'Id' is searched untranslated, unlike the 'Id Rechenlauf' header used by the run export.
      iSpalte = SpaltenIndex(m_FormHaupt.m_DataGrid, "Id", true);

      if (iSpalte == -1)
      {
        MeldungsFenster.Zeigen(dol.Ueb("UDV", "kann Spalte 'Id' nicht finden!"));
        return false;
      }

      // Id des auszuwählenden Elements (CellValue(i, j), also i ist die Zeile der Grid-Anzeige, j ist die Spalte
      int idErgebnissatz = 0;

      if (!int.TryParse(datenGridZeilen[0].Cells[iSpalte].Value.ToString(), out idErgebnissatz))
      {
        MeldungsFenster.Zeigen(dol.Ueb("UDV", "kann Id des Ergebnissatzes nicht erkennen!"));
        return false;
      }

      // Alle zugehörigen Ergebnis-Variablen holen:
      string sql =
        $@"
SELECT 
  var_name, 
  COUNT(*) 
FROM 
  {(dbSqlite ? "\"" : string.Empty)}{(_istMethodeFuerKkm ? "kkm_" : string.Empty)}ergebnisse.t_ergebnisse{(dbSqlite ? "\"" : string.Empty)} 
WHERE 
  id_ergebnissatz = {idErgebnissatz} 
GROUP BY 
  var_name 
ORDER BY 
  var_name ";

      // The first query goes to GibVariablenZuRechenlauf together with a caption that contains the
      // result set id, formatted with the invariant culture. Its result is then used as the list
      // of variable names.
      var variablenInErgebnissatz = GibVariablenZuRechenlauf(
        sql,
        string.Format(System.Globalization.CultureInfo.InvariantCulture, m_FormHaupt.m_Dol.Ueb(
          "Ergebnisvariablen aus Ergebnissatz '{0}'"
        ), idErgebnissatz)
      );

      // A null or empty name list counts as success: true is returned and no file is written.
      // Otherwise the area query below takes the variable name and description from whichever
      // metadata table matched, using COALESCE. It appends ' - ' and the area label when one
      // exists and looks up the unit text in t_auswahlfelder. Each name is quoted for the IN list
      // with inner quotes doubled, so O'x becomes 'O''x'.
      if ((variablenInErgebnissatz == null)
        || (variablenInErgebnissatz.Count() == 0)) return true;

      // Nun die Ergebnisse holen und in MS XML-Format befördern:
      sql =
        $@"
SELECT 
  COALESCE(e.var_name, vg.name) AS ""{dol.Ueb("UDV", "Variable")}"", 
  COALESCE(vfz.beschreibung, vpz.beschreibung) AS ""{dol.Ueb("UDV", "Beschreibung")}"", 
  e.id_flaeche || COALESCE(' - ' || e.flaeche_bezeichnung, '') AS ""{
    dol.Ueb("UDV", "Analysegebiet")}"", 
  e.id_punktquelle AS ""{dol.Ueb("UDV", "Id Punktquelle")}"", 
  e.jahr AS ""{dol.Ueb("UDV", "Jahr")}"", 
  e.bilanz_zeitraum AS ""{dol.Ueb("UDV", "Bilanzzeitraum")}"", 
  e.wert AS ""{dol.Ueb("UDV", "Wert")}"", 
  ( 
    SELECT 
      wert 
    FROM 
      {(dbSqlite ? "\"" : string.Empty)}metadaten.t_auswahlfelder{(dbSqlite ? "\"" : string.Empty)} awf 
    WHERE 
          awf.thema = '{dol.Ueb("UDV", "Einheit")}' 
      AND awf.schluessel = COALESCE(vfz.iwg_einheit, vpz.iwg_einheit)
  ) AS ""{dol.Ueb("UDV", "Einheit")}"", 
  fl.land AS ""{dol.Ueb("UDV", "Land")}"", 
  fl.bundesland AS ""{dol.Ueb("UDV", "Bundesland")}"", 
  fl.flussgebietseinheit AS ""{dol.Ueb("UDV", "Flussgebietseinheit")}"", 
  e.id_rechenlauf AS ""{dol.Ueb("UDV", "Id Rechenlauf")}"" 
FROM 
  {(dbSqlite ? "\"" : string.Empty)}ergebnisse.t_ergebnisse{(dbSqlite ? "\"" : string.Empty)} e LEFT JOIN {(dbSqlite ? "\"" : string.Empty)}metadaten.t_variablen_gesamt{(dbSqlite ? "\"" : string.Empty)} vg 
                                  ON        e.id_var = vg.id 
                                  LEFT JOIN {(dbSqlite ? "\"" : string.Empty)}metadaten.t_variablen_flaeche_zeit{(dbSqlite ? "\"" : string.Empty)} vfz 
                                  ON        e.id_var = vfz.id_var 
                                  LEFT JOIN {(dbSqlite ? "\"" : string.Empty)}metadaten.t_variablen_punkt_zeit{(dbSqlite ? "\"" : string.Empty)} vpz 
                                  ON        e.id_var = vpz.id_var 
                                  LEFT JOIN {(dbSqlite ? "\"" : string.Empty)}eingangsdaten.t_flaechen{(dbSqlite ? "\"" : string.Empty)} fl
                                  ON        e.id_flaeche = fl.id
WHERE 
  e.id_ergebnissatz = {idErgebnissatz} 
  {string.Format("AND e.var_name IN ({0}) ",
                 string.Join(", ", variablenInErgebnissatz.Select(e => "'" + e.Replace("'", "''") + "'")))}
ORDER BY 
  e.var_name, 
  e.id_flaeche, 
  e.jahr, 
  e.bilanz_zeitraum";

      // KKM result sets use their own query built from kkm_ tables, which replaces the area query
      // above.
      if (_istMethodeFuerKkm)
      {
        // The template receives two columns, for example STRING_AGG(DISTINCT COALESCE(flka.land,
        // flkn.land), ', '). COALESCE takes the segment's area or else the node's area, and the
        // aggregate merges distinct values when a node reaches several edges. SQLite uses
        // GROUP_CONCAT, which separates values with a comma by default.
        string aggregatfunktionAuftrennungAggregat = dbSqlite
                                                       ? "GROUP_CONCAT(DISTINCT COALESCE({0}))"
                                                       : "STRING_AGG(DISTINCT COALESCE({0}), ', ')";
      
        // v_var combines segment and node variable metadata and tags each row with the translated
        // type label. The joins compare e.objekt_typ with the same translated labels, so they only
        // match when the stored text equals the label in the current language. A node finds its
        // area through the edges whose id_knoten_oberlieger is that node. The GROUP BY repeats
        // every non-aggregated expression, including the unit subquery. ORDER BY 1, 6, 3, 4 sorts
        // by variable, type, object id and time.
        sql =
          $@"
WITH v_var as 
( 
  SELECT 
    id_var, 
    name, 
    beschreibung, 
    einheit, 
    '{dol.Ueb("UDV", "Gewässersegment")}' AS objekt_typ 
  FROM 
    {(dbSqlite ? "\"" : string.Empty)}kkm_metadaten.t_variablen_kante_zeit{(dbSqlite ? "\"" : string.Empty)} 

  UNION ALL 

  SELECT 
    id_var, 
    name, 
    beschreibung, 
    einheit, 
    '{dol.Ueb("UDV", "Gewässerknoten")}' AS objekt_typ 
  FROM 
    {(dbSqlite ? "\"" : string.Empty)}kkm_metadaten.t_variablen_knoten_zeit{(dbSqlite ? "\"" : string.Empty)} 
) 

SELECT 
  COALESCE(e.var_name, CAST(e.id_var AS TEXT)) AS ""{dol.Ueb("UDV", "Variable")}"", 
  v_var.beschreibung AS ""{dol.Ueb("UDV", "Beschreibung")}"", 
  e.objekt_id AS ""{dol.Ueb("UDV", "Id Topologieobjekt")}"", 
  more_zeit_text(e.zeit) AS ""{dol.Ueb("UDV", "Zeitbezug")}"", 
  e.wert AS ""{dol.Ueb("UDV", "Wert")}"", 
  e.objekt_typ AS ""{dol.Ueb("UDV", "Topologietyp")}"", 
  ( 
    SELECT 
      wert 
    FROM 
      {(dbSqlite ? "\"" : string.Empty)}metadaten.t_auswahlfelder{(dbSqlite ? "\"" : string.Empty)} awf 
    WHERE 
          awf.thema = '{dol.Ueb("UDV", "Einheit")}' 
      AND awf.schluessel = v_var.einheit 
  ) AS ""{dol.Ueb("UDV", "Einheit")}"", 
  {string.Format(aggregatfunktionAuftrennungAggregat, "flka.land, flkn.land")} AS ""{dol.Ueb("UDV", "Land")}"", 
  {string.Format(aggregatfunktionAuftrennungAggregat, "flka.bundesland, flkn.bundesland")} AS ""{dol.Ueb("UDV", "Bundesland")}"", 
  {string.Format(
    aggregatfunktionAuftrennungAggregat, "flka.flussgebietseinheit, flkn.flussgebietseinheit"
  )} AS ""{dol.Ueb("UDV", "Flussgebietseinheit")}"", 
  id_rechenlauf AS ""{dol.Ueb("UDV", "Id Rechenlauf")}"" 
FROM 
  {(dbSqlite ? "\"" : string.Empty)}kkm_ergebnisse.t_ergebnisse{(dbSqlite ? "\"" : string.Empty)} e LEFT JOIN v_var 
                                        ON        e.id_var = v_var.id_var 
                                                  AND e.objekt_typ = v_var.objekt_typ 
                                        LEFT JOIN {(dbSqlite ? "\"" : string.Empty)}kkm_eingangsdaten.t_kanten{(dbSqlite ? "\"" : string.Empty)} eka 
                                        ON        e.objekt_id = eka.id 
                                                  AND e.objekt_typ = '{dol.Ueb("UDV", "Gewässersegment")}' 
                                        LEFT JOIN {(dbSqlite ? "\"" : string.Empty)}kkm_eingangsdaten.t_kanten{(dbSqlite ? "\"" : string.Empty)} ekno 
                                        ON        e.objekt_id = ekno.id_knoten_oberlieger 
                                                  AND e.objekt_typ = '{dol.Ueb("UDV", "Gewässerknoten")}' 
                                        LEFT JOIN {(dbSqlite ? "\"" : string.Empty)}eingangsdaten.t_flaechen{(dbSqlite ? "\"" : string.Empty)} flka 
                                        ON        e.objekt_typ = '{dol.Ueb("UDV", "Gewässersegment")}' AND eka.id_analysegebiet = flka.id
                                        LEFT JOIN {(dbSqlite ? "\"" : string.Empty)}eingangsdaten.t_flaechen{(dbSqlite ? "\"" : string.Empty)} flkn 
                                        ON        e.objekt_typ = '{dol.Ueb("UDV", "Gewässerknoten")}' AND ekno.id_analysegebiet = flkn.id
WHERE 
  e.id_ergebnissatz = {idErgebnissatz} 
  {string.Format("AND e.var_name IN ({0}) ", 
                 string.Join(", ", variablenInErgebnissatz.Select(e => "'" + e.Replace("'", "''") + "'")))}
GROUP BY 
  COALESCE(e.var_name, CAST(e.id_var AS TEXT)), 
  v_var.beschreibung, 
  e.objekt_id, 
  more_zeit_text(e.zeit), 
  e.wert, 
  e.objekt_typ, 
  ( 
    SELECT 
      wert 
    FROM 
      {(dbSqlite ? "\"" : string.Empty)}metadaten.t_auswahlfelder{(dbSqlite ? "\"" : string.Empty)} awf 
    WHERE 
          awf.thema = '{dol.Ueb("UDV", "Einheit")}' 
      AND awf.schluessel = v_var.einheit 
  ), 
  id_rechenlauf 
ORDER BY 
  1, 
  6, 
  3, 
  4 ";
      }
      // --- Ende ---

      var xl = new ExcelXMLSchreiben();

      try
      {
        DBFactory clonedDbFactory = m_FormHaupt.m_DB;
        // Uses the same clone, connect, transaction and rollback pattern as the run export, but
        // with 512MB of work_mem.
        xl.EinDBFactory = clonedDbFactory.Klonen();
        
        if (!xl.EinDBFactory.Verbinden(clonedDbFactory.Provider,
                                       clonedDbFactory.VerbindungsString)) return false;

        if (!dbSqlite)
        {
          xl.EinDBFactory.SQLAktion("BEGIN; SET LOCAL work_mem = '512MB'; ");
        }
        
        xl.EinExcelStarten      = true;
        xl.EinTabellenBlattName = "MoRE-Export";
        xl.EinSQL               = sql;
        // {0:d4} pads to four digits, so result set 42 gives the translated word Ergebnissatz
        // followed by _0042.xls.
        xl.EinDateiName         = string.Format(
          dol.Ueb("UDV", "Ergebnissatz") + "_{0:d4}.xls",
          idErgebnissatz
        );

        return ErzeugeXlsOderCsv(xl, alsCsv);
      }
      catch (Exception exception)
      {
        MessageBox.Show(exception.Message);
        return false;
      }
      finally
      {
        if (!dbSqlite)
        {
          xl.EinDBFactory.SQLAktion("ROLLBACK; ");
        }
      }
    }

    /// <summary>
    /// Public entry for the variable export. It stores the KKM flag before delegating; here fuerKkm
    /// is the first parameter.
    /// </summary>
    public bool ErgebnissatzVariablenExportieren(bool fuerKkm, bool alsCsv = false)
    {
      _istMethodeFuerKkm = fuerKkm;
      return ErgebnissatzVariablenExportieren(alsCsv);
    }
    
    /// <summary>
    /// Exports only the selected grid rows. Each row adds one SELECT filtered by result set,
    /// variable id and year or time, and the SELECTs are chained with UNION ALL.
    /// </summary>
    private bool ErgebnissatzVariablenExportieren(bool alsCsv)
    {
      Dolmetscher         dol               = m_FormHaupt.m_Dol;
      bool                dbmsIstSqlite     = m_FormHaupt.m_DBMS == DBMS.SQLite;
      DataGridViewSelectedRowCollection datenGridZeilen = m_FormHaupt.m_DataGrid.SelectedRows;

      // Any number of rows from one upward is accepted; each one becomes its own part of the
      // union.
      if (datenGridZeilen.Count < 1)
      {
        MeldungsFenster.Zeigen(
          dol.Ueb("UDV", "Bitte wählen Sie mindestens eine Variable aus!")
        );
        return false;
      }

      int iSpalteIdErgebnissatz = SpaltenIndex(
        m_FormHaupt.m_DataGrid,
        dol.Ueb("UDV", "id_ergebnissatz"),
        true
      );

      if (iSpalteIdErgebnissatz == -1)
      {
        MeldungsFenster.Zeigen(
          dol.Ueb("UDV", "kann Spalte 'id_ergebnissatz' nicht finden!")
        );
        return false;
      }

      // Id des auszuwählenden Elements (CellValue(i, j), also i ist die Zeile der Grid-Anzeige, j ist die Spalte
      int idErgebnissatz = 0;

      // Only the first selected row's result set id is read, and that id is used in every SELECT
      // of the union.
      if (!int.TryParse(datenGridZeilen[0].Cells[iSpalteIdErgebnissatz].Value.ToString(),
                        out idErgebnissatz)
      )
      {
        MeldungsFenster.Zeigen(
          dol.Ueb("UDV", "kann Id des Ergebnissatzes nicht erkennen!")
        );
        return false;
      }

      int spalteIdVar = SpaltenIndex(m_FormHaupt.m_DataGrid, "id_var", true);

      if (spalteIdVar == -1)
      {
        MeldungsFenster.Zeigen(
          dol.Ueb("UDV", "kann Spalte 'id_var' nicht finden!")
        );
        return false;
      }

      // KKM grids supply the time from 'Zeitbezug', all others the year from 'Jahr'. The raw cell
      // text is later compared with e.zeit or e.jahr.
      int spalteJahrBzw = SpaltenIndex(m_FormHaupt.m_DataGrid,
                                       _istMethodeFuerKkm ? "Zeitbezug" : "Jahr",
                                       true
      );

      if (spalteJahrBzw == -1)
      {
        MeldungsFenster.Zeigen(
          dol.Ueb("UDV", "kann Spalte 'Jahr' oder 'Zeitbezug' nicht finden!")
        );
        return false;
      }

      List<string> gewaehlteVars = new List<string>();
      List<string> gewaehlteJahreBzw = new List<string>();
        
      // Both lists are filled in the same pass, so index i always pairs a variable id with the
      // year or time from the same row.
      foreach (DataGridViewRow zeileGrid in datenGridZeilen)
      {
        gewaehlteVars.Add(zeileGrid.Cells[spalteIdVar].Value.ToString());
        gewaehlteJahreBzw.Add(zeileGrid.Cells[spalteJahrBzw].Value.ToString());
      }

      // Restliche Ergebnisse holen und in MS XML-Format befördern:
      string sql = string.Empty;

      for (int i = 0; i < gewaehlteVars.Count; i++)
      {
        // The separator goes before every SELECT except the first, so two selected rows produce
        // SELECT … UNION ALL SELECT ….
        if (i > 0)
        {
          sql += 
@"
UNION ALL
";
        }

        // The cell texts are inserted without quotes, so they must already be valid SQL literals,
        // such as 17 for the variable and 2019 for the year. The sub join supplies the description
        // from node or edge metadata, and vg supplies the name when e.var_name is empty.
        if (_istMethodeFuerKkm)
        {
          sql +=
            $@"
SELECT 
  COALESCE(e.var_name, vg.name) AS ""{dol.Ueb("UDV", "Variable")}"", 
  sub.beschreibung AS ""{dol.Ueb("UDV", "Beschreibung")}"", 
  e.objekt_id AS ""{dol.Ueb("UDV", "Id Topologieobjekt")}"", 
  e.objekt_typ AS ""{dol.Ueb("UDV", "Topologietyp")}"", 
  more_zeit_text(e.zeit) AS ""{dol.Ueb("UDV", "Zeitbezug")}"", 
  e.wert AS ""{dol.Ueb("UDV", "Wert")}"", 
  e.id_rechenlauf AS ""{dol.Ueb("UDV", "Id Rechenlauf")}"" 
FROM 
  {(dbmsIstSqlite ? "\"" : string.Empty)}kkm_ergebnisse.t_ergebnisse{(dbmsIstSqlite ? "\"" : string.Empty)} e LEFT JOIN {(dbmsIstSqlite ? "\"" : string.Empty)}kkm_metadaten.t_variablen_gesamt{(dbmsIstSqlite ? "\"" : string.Empty)} vg 
                                      ON        e.id_var = vg.id 
                                      LEFT JOIN ( 
                                                  SELECT 
                                                    id_var, 
                                                    beschreibung 
                                                  FROM 
                                                    {(dbmsIstSqlite ? "\"" : string.Empty)}kkm_metadaten.t_variablen_knoten_zeit{(dbmsIstSqlite ? "\"" : string.Empty)} 
                                                  UNION ALL 
                                                  SELECT 
                                                    id_var, 
                                                    beschreibung 
                                                  FROM 
                                                    {(dbmsIstSqlite ? "\"" : string.Empty)}kkm_metadaten.t_variablen_kante_zeit{(dbmsIstSqlite ? "\"" : string.Empty)} 
                                                ) sub 
                                      ON        e.id_var = sub.id_var 
WHERE 
      e.id_ergebnissatz = {idErgebnissatz} 
  AND e.id_var = {gewaehlteVars[i]} 
  AND e.zeit = {gewaehlteJahreBzw[i]} ";
        }
        else
        {
          // The area part checks m_FormHaupt.m_DBMS directly, which is the same test as
          // dbmsIstSqlite.
          sql +=
            $@"
SELECT 
  e.var_name AS ""{dol.Ueb("UDV", "Variable")}"", 
  vfz.beschreibung AS ""{dol.Ueb("UDV", "Beschreibung")}"", 
  e.id_flaeche AS ""{dol.Ueb("UDV", "Analysegebiet")}"", 
  e.jahr AS ""{dol.Ueb("UDV", "Jahr")}"", 
  e.bilanz_zeitraum AS ""{dol.Ueb("UDV", "Bilanzzeitraum")}"", 
  e.wert AS ""{dol.Ueb("UDV", "Wert")}"", 
  e.id_rechenlauf AS ""{dol.Ueb("UDV", "Id Rechenlauf")}"" 
FROM 
  {(m_FormHaupt.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}ergebnisse.t_ergebnisse{(m_FormHaupt.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} e LEFT JOIN {(m_FormHaupt.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_variablen_flaeche_zeit{(m_FormHaupt.m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} vfz 
                                    ON        e.id_var = vfz.id_var 
WHERE 
      e.id_ergebnissatz = {idErgebnissatz} 
  AND e.id_var = {gewaehlteVars[i]} 
  AND e.jahr = {gewaehlteJahreBzw[i]}";
        }
      }

      // A single ORDER BY after the last SELECT sorts the whole union. Positions are used because
      // the column aliases depend on the language.
      sql +=
        @"
ORDER BY 
   1, 2, 3, 4, 5";

      var xl = new ExcelXMLSchreiben();

      try
      {
        DBFactory clonedDbFactory = m_FormHaupt.m_DB;
        xl.EinDBFactory = clonedDbFactory.Klonen();
        
        if (!xl.EinDBFactory.Verbinden(clonedDbFactory.Provider,
                                       clonedDbFactory.VerbindungsString)) return false;

        if (!dbmsIstSqlite) 
        {
          xl.EinDBFactory.SQLAktion("BEGIN; SET LOCAL work_mem = '512MB'; ");
        }
        
        xl.EinExcelStarten      = true;
        xl.EinTabellenBlattName = "MoRE-Export";
        xl.EinSQL               = sql;
        // Unlike the other exports, the id is not padded, so result set 42 gives the translated
        // word Ergebnissatz followed by _42.xls.
        xl.EinDateiName         = dol.Ueb("UDV", "Ergebnissatz") + $"_{idErgebnissatz}.xls";

        return ErzeugeXlsOderCsv(xl, alsCsv);
      }
      catch (Exception exception)
      {
        MessageBox.Show(exception.Message);
        return false;
      }
      finally
      {
        // Ends the transaction from before the export and with it the work_mem setting; SQLite
        // never opened one.
        if (!dbmsIstSqlite)
        {
          xl.EinDBFactory.SQLAktion("ROLLBACK; ");
        }
      }
    }
  }
}
