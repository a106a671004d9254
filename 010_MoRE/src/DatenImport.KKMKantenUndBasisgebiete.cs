/*
 * Imports river-segment edges and base areas into the kkm_eingangsdaten tables, reading either a
 * CSV file or an Excel sheet depending on _istCsvImport. Each method first reads all columns into
 * per-column string lists. It then writes one staging row per record through a prepared command
 * and copies the staging table into the target table with set-based SQL: an optional UPDATE of
 * existing ids when EinUeberschreiben is set, then an INSERT of ids not yet present. During that
 * copy, text in selection fields is replaced by its key from kkm_eingangsdaten.t_auswahlfelder.
 * Failures return false with AusStatus set, and several of them also call
 * EinDB.TransaktionAbbrechen.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms;
using Npgsql;
using NpgsqlTypes;
using SYVELIO;

namespace MoRE
	{
	public partial class DatenImport : IDisposable
		{
		// Import KKM Kanten

		private bool ImportKKMKanten()
			{

			// m_nKantenDefinition acts as a gate, as the capacity of the column lists, and finally
			// as a result. Zero means there is nothing to import, so the method reports success
			// without touching the database. At the end the value is overwritten with the number
			// of inserted rows.
			if (m_nKantenDefinition == 0)
				{
				return true;
				}

			bool bSQL;

			// Only on SQLite is the staging table emptied here, so rows left from an earlier run
			// are not copied again. SQLAktion is called with the Ignorieren error mode, and a
			// false result still ends the import.
			if (m_DBMS == DBMS.SQLite)
				{
				bSQL = EinDB.SQLAktion("DELETE FROM t_temp_datenimport_kkm_kanten ", SYVELIO.FehlerArten.Ignorieren);
				if (!bSQL)
					{
					AusStatus = EinDB.AusStatus;
					return false;
					}
				}

			// Holds one string list per input column, keyed by the heading returned from
			// EinDol.Ueb. The ordinal case-insensitive comparer lets headings match regardless of
			// letter case. The Keys of this dictionary also build the column list of the Excel
			// query below.
			var arr_Daten = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

			arr_Daten.Add(EinDol.Ueb(EinKontext, "ID Gewässersegment"), new List<string>(m_nKantenDefinition));
			arr_Daten.Add(EinDol.Ueb(EinKontext, "Länge"), new List<string>(m_nKantenDefinition));
			arr_Daten.Add(EinDol.Ueb(EinKontext, "von km"), new List<string>(m_nKantenDefinition));
			arr_Daten.Add(EinDol.Ueb(EinKontext, "bis km"), new List<string>(m_nKantenDefinition));
			arr_Daten.Add(EinDol.Ueb(EinKontext, "Art"), new List<string>(m_nKantenDefinition));
			arr_Daten.Add(EinDol.Ueb(EinKontext, "Aus/Überleitung"), new List<string>(m_nKantenDefinition));
			arr_Daten.Add(EinDol.Ueb(EinKontext, "Knoten Oberlieger"), new List<string>(m_nKantenDefinition));
			arr_Daten.Add(EinDol.Ueb(EinKontext, "Knoten Unterlieger"), new List<string>(m_nKantenDefinition));
			arr_Daten.Add(EinDol.Ueb(EinKontext, "ID Gewässer"), new List<string>(m_nKantenDefinition));
			arr_Daten.Add(EinDol.Ueb(EinKontext, "ID Basisgebiet"), new List<string>(m_nKantenDefinition));
			arr_Daten.Add(EinDol.Ueb(EinKontext, "ID Analysegebiet"), new List<string>(m_nKantenDefinition));

			string sSQL = string.Empty;

			if (_istCsvImport)
				{
				bSQL = LiesCsvDatei(_importDatei, arr_Daten);
				}
			else
				{
				// Selects every heading, wrapped in backticks, from the sheet named with a
				// trailing $, the usual form for addressing a whole worksheet. Rows without a
				// segment id are filtered out, so on this path long.Parse of the id sees only
				// filled cells.
				sSQL = $@"
SELECT 
  {string.Join(",\n  ", arr_Daten.Keys.Select(k => "`" + k + "`"))} 
FROM 
  `{EinDol.Ueb(EinKontext, "Gewässersegmente")}$` 
WHERE 
  `{EinDol.Ueb(EinKontext, "ID Gewässersegment")}` IS NOT NULL ";

				bSQL = LiesExcelTabellenblatt(sSQL, arr_Daten);
				}

			// A failed read returns before any staging row is written.
			if (!bSQL)
				{
				return false;
				}

			// n_Zeile is advanced before each record, so the first record is reported as row 2 and
			// record i as row i + 2 in error messages.
			int n_Zeile = 1;

			try
				{
				// The row count comes from the first list in the dictionary, and every column list
				// is then read at the same index i.
				for (int i = 0; i < arr_Daten.Values.First().Count; i++)
					{
					n_Zeile++;

					// Checked once per record, before that record is written; a cancel rolls back
					// the transaction and returns false.
					if (AusAbbruch)
						{
						AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");
						EinDB.TransaktionAbbrechen();
						return false;
						}
					//progressbar inc
					if (EinProgressBar != null)
						{
						// The bar advances on every second record (n_Zeile 2, 4, 6, ...), so 10
						// records give 5 increments. Application.DoEvents lets the form process
						// pending messages during the long loop.
						if (n_Zeile % 2 == 0)
							{
							EinProgressBar.Increment(1);
							Application.DoEvents();
							}
						}

					string s_ID = arr_Daten[EinDol.Ueb(EinKontext, "ID Gewässersegment")][i];
					string s_Laenge = arr_Daten[EinDol.Ueb(EinKontext, "Länge")][i];
					string s_von = arr_Daten[EinDol.Ueb(EinKontext, "von km")][i];
					string s_bis = arr_Daten[EinDol.Ueb(EinKontext, "bis km")][i];
					string s_Art = arr_Daten[EinDol.Ueb(EinKontext, "Art")][i];
					string s_Ueberleitung = arr_Daten[EinDol.Ueb(EinKontext, "Aus/Überleitung")][i];
					string s_idKoOberlieger = arr_Daten[EinDol.Ueb(EinKontext, "Knoten Oberlieger")][i];
					string s_idKoUnterlieger = arr_Daten[EinDol.Ueb(EinKontext, "Knoten Unterlieger")][i];
					string s_idGw = arr_Daten[EinDol.Ueb(EinKontext, "ID Gewässer")][i];
					string s_idBiGe = arr_Daten[EinDol.Ueb(EinKontext, "ID Basisgebiet")][i];
					string s_idAnGe = arr_Daten[EinDol.Ueb(EinKontext, "ID Analysegebiet")][i];

					// The segment id is required: long.Parse throws on an empty or non-numeric
					// value, which lands in the catch below with the current row number. Every
					// other field falls back to DBNull when empty or unparsable.
					m_CmdTempKKMKanten.Parameters["id"].Value = long.Parse(s_ID);

					// double.TryParse uses the current culture, so the accepted decimal separator
					// depends on it. A length that fails to parse is stored as NULL rather than
					// stopping the import.
					if (double.TryParse(s_Laenge, out double d_Laenge))
						{
						m_CmdTempKKMKanten.Parameters["laenge"].Value = d_Laenge;
						}
					else
						{
						m_CmdTempKKMKanten.Parameters["laenge"].Value = DBNull.Value;
						}

					if (double.TryParse(s_von, out double d_kmVon))
						{
						m_CmdTempKKMKanten.Parameters["km_von"].Value = d_kmVon;
						}
					else
						{
						m_CmdTempKKMKanten.Parameters["km_von"].Value = DBNull.Value;
						}

					if (double.TryParse(s_bis, out double d_kmBis))
						{
						m_CmdTempKKMKanten.Parameters["km_bis"].Value = d_kmBis;
						}
					else
						{
						m_CmdTempKKMKanten.Parameters["km_bis"].Value = DBNull.Value;
						}

					// Text fields are stored as given, and an empty string becomes NULL so the
					// later join can pair it with a t_auswahlfelder entry whose wert is NULL.
					if (!string.IsNullOrEmpty(s_Art))
						{
						m_CmdTempKKMKanten.Parameters["art"].Value = s_Art;
						}
					else
						{
						m_CmdTempKKMKanten.Parameters["art"].Value = DBNull.Value;
						}

					if (!string.IsNullOrEmpty(s_Ueberleitung))
						{
						m_CmdTempKKMKanten.Parameters["aus_oder_ueberleitung"].Value = s_Ueberleitung;
						}
					else
						{
						m_CmdTempKKMKanten.Parameters["aus_oder_ueberleitung"].Value = DBNull.Value;
						}

					if (long.TryParse(s_idKoOberlieger, out long l_idOberlieger))
						{
						m_CmdTempKKMKanten.Parameters["id_knoten_oberlieger"].Value = l_idOberlieger;
						}
					else
						{
						m_CmdTempKKMKanten.Parameters["id_knoten_oberlieger"].Value = DBNull.Value;
						}

					if (long.TryParse(s_idKoUnterlieger, out long l_idUnterlieger))
						{
						m_CmdTempKKMKanten.Parameters["id_knoten_unterlieger"].Value = l_idUnterlieger;
						}
					else
						{
						m_CmdTempKKMKanten.Parameters["id_knoten_unterlieger"].Value = DBNull.Value;
						}

					if (long.TryParse(s_idGw, out long l_idGw))
						{
						m_CmdTempKKMKanten.Parameters["id_gewaesser"].Value = l_idGw;
						}
					else
						{
						m_CmdTempKKMKanten.Parameters["id_gewaesser"].Value = DBNull.Value;
						}

					if (long.TryParse(s_idBiGe, out long l_idBiGe))
						{
						m_CmdTempKKMKanten.Parameters["id_basisgebiet"].Value = l_idBiGe;
						}
					else
						{
						m_CmdTempKKMKanten.Parameters["id_basisgebiet"].Value = DBNull.Value;
						}

					if (long.TryParse(s_idAnGe, out long l_idAnGe))
						{
						m_CmdTempKKMKanten.Parameters["id_analysegebiet"].Value = l_idAnGe;
						}
					else
						{
						m_CmdTempKKMKanten.Parameters["id_analysegebiet"].Value = DBNull.Value;
						}

					// The prepared command is reused for every record with only its parameter
					// values changed; each call adds one staging row.
					m_CmdTempKKMKanten.ExecuteNonQuery();
					}

				// Refreshes the statistics of the staging table before it is joined in the
				// set-based statements below.
				bSQL = EinDB.SQLAktion("ANALYZE t_temp_datenimport_kkm_kanten ");
				if (!bSQL)
					{
					AusStatus = EinDB.AusStatus;
					return false;
					}
				}
			catch (Exception ex)
				{
				// The translated template receives the table label in its {2} slot, followed by
				// the row number and the exception text.
				AusStatus = string.Format(EinDol.Ueb(EinKontext, "Fehler beim Lesen der {2} in Zeile") + " {0}\n\n{1}", n_Zeile, ex.Message, EinDol.Ueb(EinKontext, "Kanten"));
				EinDB.TransaktionAbbrechen();

				return false;
				}

			// The update must run before the insert. The insert's NOT EXISTS skips ids already in
			// t_kanten, so updated rows are not inserted a second time, and rows inserted in this
			// run are not counted as updated.
			if (EinUeberschreiben)
				{
				// UPDATE ... FROM joins staging rows to t_kanten by id. Each LEFT JOIN to
				// t_auswahlfelder, limited to one thema, turns imported text into its schluessel.
				// The IS NULL branch pairs NULL text with an entry whose wert is NULL, and text
				// with no matching entry yields a NULL key. Author and institute become NULL when
				// empty; otherwise each is quoted after AlsTextFuerSql. The UTC time is written in
				// the "u" format.
				sSQL = string.Format(@"
UPDATE 
  kkm_eingangsdaten.t_kanten 
SET 
  laenge = t.laenge, 
  km_von = t.km_von, 
  km_bis = t.km_bis, 
  art = awfart.schluessel, 
  aus_oder_ueberleitung = awfau.schluessel, 
  id_knoten_oberlieger = t.id_knoten_oberlieger, 
  id_knoten_unterlieger = t.id_knoten_unterlieger, 
  id_gewaesser = t.id_gewaesser, 
  id_basisgebiet = t.id_basisgebiet, 
  id_analysegebiet = t.id_analysegebiet, 
  angelegt_durch_anwender = {2}, 
  angelegt_durch_institut = {3}, 
  angelegt_am = {4} 
FROM 
  t_temp_datenimport_kkm_kanten t LEFT JOIN kkm_eingangsdaten.t_auswahlfelder awfart 
                                  ON        awfart.thema = '{0}' 
                                            AND (t.art = awfart.wert 
                                                 OR 
                                                (t.art IS NULL AND awfart.wert IS NULL)) 
                                  LEFT JOIN kkm_eingangsdaten.t_auswahlfelder awfau 
                                  ON        awfau.thema = '{1}' 
                                            AND (t.aus_oder_ueberleitung = awfau.wert 
                                                 OR 
                                                (t.aus_oder_ueberleitung IS NULL AND awfau.wert IS NULL)) 
WHERE 
  kkm_eingangsdaten.t_kanten.id = t.id ",
					EinDol.Ueb(EinKontext, "Gewässersegmente > Art").AlsTextFuerSql(),
					EinDol.Ueb(EinKontext, "Gewässersegmente > Aus- oder Überleitung").AlsTextFuerSql(),
					string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
					string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
					string.Format("'{0:u}'", DateTime.UtcNow));

				// On SQLite the statement is replaced by one that sets each column through a
				// correlated subquery on the same id, with the lookup join repeated inside the art
				// and aus_oder_ueberleitung subqueries. The EXISTS clause limits the update to ids
				// present in staging; without it, every other row would have these columns set to
				// NULL by empty subqueries.
				if (m_DBMS == DBMS.SQLite)
					{
					sSQL = string.Format(@"
UPDATE 
  [kkm_eingangsdaten.t_kanten] 
SET 
  laenge = (
      SELECT 
        laenge 
      FROM 
        t_temp_datenimport_kkm_kanten t 
      WHERE 
        [kkm_eingangsdaten.t_kanten].id = t.id 
    ), 
  km_von = (
      SELECT 
        km_von 
      FROM 
        t_temp_datenimport_kkm_kanten t 
      WHERE 
        [kkm_eingangsdaten.t_kanten].id = t.id 
    ), 
  km_bis = (
      SELECT 
        km_bis 
      FROM 
        t_temp_datenimport_kkm_kanten t 
      WHERE 
        [kkm_eingangsdaten.t_kanten].id = t.id 
    ), 
  art = (
      SELECT 
          awf.schluessel 
      FROM 
          t_temp_datenimport_kkm_kanten t LEFT JOIN [kkm_eingangsdaten.t_auswahlfelder] awf 
                                          ON        awf.thema = '{0}' 
                                                    AND (t.art = awf.wert 
                                                         OR 
                                                        (t.art IS NULL AND awf.wert IS NULL))
      WHERE 
        [kkm_eingangsdaten.t_kanten].id = t.id 
    ), 
  aus_oder_ueberleitung = (
      SELECT 
          awf.schluessel 
      FROM 
          t_temp_datenimport_kkm_kanten t LEFT JOIN [kkm_eingangsdaten.t_auswahlfelder] awf 
                                          ON        awf.thema = '{1}' 
                                                    AND (t.aus_oder_ueberleitung = awf.wert 
                                                         OR 
                                                        (t.aus_oder_ueberleitung IS NULL AND awf.wert IS NULL))
      WHERE 
        [kkm_eingangsdaten.t_kanten].id = t.id 
    ), 
  id_knoten_oberlieger = (
      SELECT 
        id_knoten_oberlieger 
      FROM 
        t_temp_datenimport_kkm_kanten t 
      WHERE 
        [kkm_eingangsdaten.t_kanten].id = t.id 
    ), 
  id_knoten_unterlieger = (
      SELECT 
        id_knoten_unterlieger 
      FROM 
        t_temp_datenimport_kkm_kanten t 
      WHERE 
        [kkm_eingangsdaten.t_kanten].id = t.id 
    ), 
  id_gewaesser = (
      SELECT 
        id_gewaesser 
      FROM 
        t_temp_datenimport_kkm_kanten t 
      WHERE 
        [kkm_eingangsdaten.t_kanten].id = t.id 
    ), 
  id_basisgebiet = (
      SELECT 
        id_basisgebiet 
      FROM 
        t_temp_datenimport_kkm_kanten t 
      WHERE 
        [kkm_eingangsdaten.t_kanten].id = t.id 
    ), 
  id_analysegebiet = (
      SELECT 
        id_analysegebiet 
      FROM 
        t_temp_datenimport_kkm_kanten t 
      WHERE 
        [kkm_eingangsdaten.t_kanten].id = t.id 
    ), 
  angelegt_durch_anwender = {2}, 
  angelegt_durch_institut = {3}, 
  angelegt_am = {4} 
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport_kkm_kanten t 
          WHERE 
            [kkm_eingangsdaten.t_kanten].id = t.id 
         ) ",
					EinDol.Ueb(EinKontext, "Gewässersegmente > Art").AlsTextFuerSql(),
					EinDol.Ueb(EinKontext, "Gewässersegmente > Aus- oder Überleitung").AlsTextFuerSql(),
					string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
					string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
					string.Format("'{0:u}'", DateTime.UtcNow));
					}

				// A failed update rolls back the transaction and ends the import before any insert
				// runs.
				bSQL = EinDB.SQLAktion(sSQL);
				if (!bSQL)
					{
					AusStatus = EinDB.AusStatus;
					EinDB.TransaktionAbbrechen();
					return false;
					}

				// Records how many rows this UPDATE changed, for example 3 when three of the
				// imported ids already existed.
				m_nKantenDefinitionAktualisiert = EinDB.DatensaetzeBetroffen;
				}

			// Inserts staging rows whose id is not yet in t_kanten, using the same lookup joins as
			// the update. On SQLite {0} is a double quote, so "kkm_eingangsdaten.t_kanten" is one
			// quoted table name there. Elsewhere {0} is empty and the dot separates schema and
			// table.
			sSQL = string.Format(@"
INSERT INTO {0}kkm_eingangsdaten.t_kanten{0} 
  ( id, laenge, km_von, km_bis, art, aus_oder_ueberleitung, 
    id_knoten_oberlieger, id_knoten_unterlieger, id_gewaesser, id_basisgebiet, id_analysegebiet, 
    angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  t.id, 
  t.laenge, 
  t.km_von, 
  t.km_bis, 
  awfart.schluessel, 
  awfau.schluessel, 
  t.id_knoten_oberlieger, 
  t.id_knoten_unterlieger, 
  t.id_gewaesser, 
  t.id_basisgebiet, 
  t.id_analysegebiet, 
  {3}, 
  {4}, 
  {5} 
FROM 
  t_temp_datenimport_kkm_kanten t LEFT JOIN {0}kkm_eingangsdaten.t_auswahlfelder{0} awfart 
                                  ON        awfart.thema = '{1}' 
                                            AND (t.art = awfart.wert 
                                                  OR 
                                                (t.art IS NULL AND awfart.wert IS NULL))
                                  LEFT JOIN {0}kkm_eingangsdaten.t_auswahlfelder{0} awfau 
                                  ON        awfau.thema = '{2}' 
                                            AND (t.aus_oder_ueberleitung = awfau.wert 
                                                  OR 
                                                (t.aus_oder_ueberleitung IS NULL AND awfau.wert IS NULL))
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {0}kkm_eingangsdaten.t_kanten{0} z 
              WHERE 
                t.id = z.id 
             ) ",
				m_DBMS == DBMS.SQLite ? "\"" : "",
				EinDol.Ueb(EinKontext, "Gewässersegmente > Art").AlsTextFuerSql(),
				EinDol.Ueb(EinKontext, "Gewässersegmente > Aus- oder Überleitung").AlsTextFuerSql(),
				string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
				string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
				string.Format("'{0:u}'", DateTime.UtcNow));

			bSQL = EinDB.SQLAktion(sSQL);
			if (!bSQL)
				{
				AusStatus = EinDB.AusStatus;
				EinDB.TransaktionAbbrechen();
				return false;
				}

			// From here on m_nKantenDefinition holds the inserted count. For example, 10 records
			// of which 3 already exist give 3 updated and 7 inserted when overwriting; without
			// overwriting, those 3 stay unchanged and only 7 are inserted.
			m_nKantenDefinition = EinDB.DatensaetzeBetroffen;

			return true;
			}

		// Import KKM Basisgebiete
		private bool ImportKKMBasisgebiete()
			{

			// Follows the same path as the edge import, for base areas: gate on m_nBasisgebiete,
			// stage each record, optionally update existing ids, then insert new ones.
			// m_nBasisgebiete also serves as the list capacity and finally receives the inserted
			// count.
			if (m_nBasisgebiete == 0)
				{
				return true;
				}

			bool bSQL;

			if (m_DBMS == DBMS.SQLite)
				{
				// As with the edges, only the SQLite path clears leftover staging rows before
				// reading.
				bSQL = EinDB.SQLAktion("DELETE FROM t_temp_datenimport_kkm_basisgebiete ", SYVELIO.FehlerArten.Ignorieren);
				if (!bSQL)
					{
					AusStatus = EinDB.AusStatus;
					return false;
					}
				}

			var arr_Daten = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

			arr_Daten.Add(EinDol.Ueb(EinKontext, "ID Basisgebiet"), new List<string>(m_nBasisgebiete));
			arr_Daten.Add(EinDol.Ueb(EinKontext, "Flussgebietskennzahl"), new List<string>(m_nBasisgebiete));
			arr_Daten.Add(EinDol.Ueb(EinKontext, "Basisgebietsname"), new List<string>(m_nBasisgebiete));
			arr_Daten.Add(EinDol.Ueb(EinKontext, "Basisgebietstyp"), new List<string>(m_nBasisgebiete));
			arr_Daten.Add(EinDol.Ueb(EinKontext, "Fläche"), new List<string>(m_nBasisgebiete));

			string sSQL = string.Empty;

			if (_istCsvImport)
				{
				bSQL = LiesCsvDatei(_importDatei, arr_Daten);
				}
			else
				{
				// Same worksheet query form as for the edges, reading the base-area sheet and
				// skipping rows without an id.
				sSQL = $@"
SELECT 
  {string.Join(",\n  ", arr_Daten.Keys.Select(k => "`" + k + "`"))} 
FROM 
  `{EinDol.Ueb(EinKontext, "Basisgebiete")}$` 
WHERE 
  `{EinDol.Ueb(EinKontext, "ID Basisgebiet")}` IS NOT NULL ";

				bSQL = LiesExcelTabellenblatt(sSQL, arr_Daten);
				}

			if (!bSQL)
				{
				return false;
				}

			int n_Zeile = 1;

			try
				{
				for (int i = 0; i < arr_Daten.Values.First().Count; i++)
					{
					// Row numbering and progress stepping work as in the edge import: the first
					// record is reported as row 2, and the bar moves on every second record.
					n_Zeile++;

					if (AusAbbruch)
						{
						AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");
						EinDB.TransaktionAbbrechen();
						return false;
						}
					//progressbar inc
					if (EinProgressBar != null)
						{
						if (n_Zeile % 2 == 0)
							{
							EinProgressBar.Increment(1);
							Application.DoEvents();
							}
						}

					string s_ID = arr_Daten[EinDol.Ueb(EinKontext, "ID Basisgebiet")][i];
					string s_fgkz = arr_Daten[EinDol.Ueb(EinKontext, "Flussgebietskennzahl")][i];
					string s_name = arr_Daten[EinDol.Ueb(EinKontext, "Basisgebietsname")][i];
					string s_typ = arr_Daten[EinDol.Ueb(EinKontext, "Basisgebietstyp")][i];
					string s_flaeche = arr_Daten[EinDol.Ueb(EinKontext, "Fläche")][i];

					// Both id and fgkz go through long.Parse, so an empty or non-numeric value in
					// either column aborts the import, rolls back, and puts the row number in
					// AusStatus.
					m_CmdTempKKMBasisgebiete.Parameters["id"].Value = long.Parse(s_ID);
					m_CmdTempKKMBasisgebiete.Parameters["fgkz"].Value = long.Parse(s_fgkz);

					if (!string.IsNullOrEmpty(s_name))
						{
						m_CmdTempKKMBasisgebiete.Parameters["name"].Value = s_name;
						}
					else
						{
						m_CmdTempKKMBasisgebiete.Parameters["name"].Value = DBNull.Value;
						}

					// The type text is stored unchanged in staging and replaced by its key from
					// t_auswahlfelder only when copied into t_basisgebiete.
					if (!string.IsNullOrEmpty(s_typ))
						{
						m_CmdTempKKMBasisgebiete.Parameters["typ"].Value = s_typ;
						}
					else
						{
						m_CmdTempKKMBasisgebiete.Parameters["typ"].Value = DBNull.Value;
						}

					// An area that fails to parse under the current culture is stored as NULL
					// instead of stopping the import.
					if (double.TryParse(s_flaeche, out double d_flaeche))
						{
						m_CmdTempKKMBasisgebiete.Parameters["flaeche"].Value = d_flaeche;
						}
					else
						{
						m_CmdTempKKMBasisgebiete.Parameters["flaeche"].Value = DBNull.Value;
						}

					m_CmdTempKKMBasisgebiete.ExecuteNonQuery();
					}

				bSQL = EinDB.SQLAktion("ANALYZE t_temp_datenimport_kkm_basisgebiete ");
				if (!bSQL)
					{
					AusStatus = EinDB.AusStatus;
					return false;
					}
				}
			catch (Exception ex)
				{
				// Uses the same message template as the edges, with the base-area label in its {2}
				// slot.
				AusStatus = string.Format(EinDol.Ueb(EinKontext, "Fehler beim Lesen der {2} in Zeile") + " {0}\n\n{1}", n_Zeile, ex.Message, EinDol.Ueb(EinKontext, "Basisgebiete"));
				EinDB.TransaktionAbbrechen();

				return false;
				}

			if (EinUeberschreiben)
				{
				// Only the typ column is translated through t_auswahlfelder here, under the thema
				// for the base-area type; fgkz, name and flaeche are copied as staged.
				sSQL = string.Format(@"
UPDATE 
  kkm_eingangsdaten.t_basisgebiete 
SET 
  fgkz = t.fgkz, 
  name = t.name, 
  flaeche = t.flaeche, 
  typ = awf.schluessel, 
  angelegt_durch_anwender = {1}, 
  angelegt_durch_institut = {2}, 
  angelegt_am = {3} 
FROM 
  t_temp_datenimport_kkm_basisgebiete t LEFT JOIN kkm_eingangsdaten.t_auswahlfelder awf 
                                        ON        awf.thema = '{0}' 
                                                  AND (t.typ = awf.wert 
                                                       OR 
                                                      (t.typ IS NULL AND awf.wert IS NULL)) 
WHERE 
  kkm_eingangsdaten.t_basisgebiete.id = t.id ",
					EinDol.Ueb(EinKontext, "Basisgebiet > Typ").AlsTextFuerSql(),
					string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
					string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
					string.Format("'{0:u}'", DateTime.UtcNow));

				// The SQLite form again sets each column through a correlated subquery and uses
				// EXISTS, so base areas missing from staging keep their current values instead of
				// being set to NULL.
				if (m_DBMS == DBMS.SQLite)
					{
					sSQL = string.Format(@"
UPDATE 
  [kkm_eingangsdaten.t_basisgebiete] 
SET 
  fgkz = (
      SELECT 
        fgkz 
      FROM 
        t_temp_datenimport_kkm_basisgebiete t 
      WHERE 
        [kkm_eingangsdaten.t_basisgebiete].id = t.id 
    ), 
  name = (
      SELECT 
        name 
      FROM 
        t_temp_datenimport_kkm_basisgebiete t 
      WHERE 
        [kkm_eingangsdaten.t_basisgebiete].id = t.id 
    ), 
  flaeche = (
      SELECT 
        flaeche 
      FROM 
        t_temp_datenimport_kkm_basisgebiete t 
      WHERE 
        [kkm_eingangsdaten.t_basisgebiete].id = t.id 
    ), 
  typ = (
    SELECT 
        awf.schluessel 
    FROM 
        t_temp_datenimport_kkm_basisgebiete t LEFT JOIN [kkm_eingangsdaten.t_auswahlfelder] awf 
                                              ON        awf.thema = '{0}' 
                                                        AND (t.typ = awf.wert 
                                                             OR 
                                                            (t.typ IS NULL AND awf.wert IS NULL))
    WHERE 
        [kkm_eingangsdaten.t_basisgebiete].id = t.id 
  ), 
  angelegt_durch_anwender = {1}, 
  angelegt_durch_institut = {2}, 
  angelegt_am = {3} 
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport_kkm_basisgebiete t 
          WHERE 
            [kkm_eingangsdaten.t_basisgebiete].id = t.id 
         ) ",
					EinDol.Ueb(EinKontext, "Basisgebiet > Typ").AlsTextFuerSql(),
					string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
					string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
					string.Format("'{0:u}'", DateTime.UtcNow));
					}

				bSQL = EinDB.SQLAktion(sSQL);
				if (!bSQL)
					{
					AusStatus = EinDB.AusStatus;
					EinDB.TransaktionAbbrechen();
					return false;
					}

				// Holds the number of existing base areas this UPDATE changed.
				m_nBasisgebieteAktualisiert = EinDB.DatensaetzeBetroffen;
				}

			// The same quoting rule applies as for the edges. NOT EXISTS skips ids already
			// present, so after the optional update those rows are either refreshed or left as
			// they are, and are not inserted again.
			sSQL = string.Format(@"
INSERT INTO {0}kkm_eingangsdaten.t_basisgebiete{0} 
  ( id, fgkz, name, typ, flaeche, 
    angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  t.id, 
  t.fgkz, 
  t.name, 
  awf.schluessel, 
  t.flaeche, 
  {2}, 
  {3}, 
  {4} 
FROM 
  t_temp_datenimport_kkm_basisgebiete t LEFT JOIN {0}kkm_eingangsdaten.t_auswahlfelder{0} awf 
                                        ON        awf.thema = '{1}' 
                                                  AND (t.typ = awf.wert 
                                                        OR 
                                                      (t.typ IS NULL AND awf.wert IS NULL))
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {0}kkm_eingangsdaten.t_basisgebiete{0} z 
              WHERE 
                t.id = z.id 
             ) ",
				m_DBMS == DBMS.SQLite ? "\"" : "",
				EinDol.Ueb(EinKontext, "Basisgebiet > Typ").AlsTextFuerSql(),
				string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
				string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
				string.Format("'{0:u}'", DateTime.UtcNow));

			bSQL = EinDB.SQLAktion(sSQL);
			if (!bSQL)
				{
				AusStatus = EinDB.AusStatus;
				EinDB.TransaktionAbbrechen();
				return false;
				}

			// m_nBasisgebiete now holds only the count of newly inserted base areas, not the total
			// number read.
			m_nBasisgebiete = EinDB.DatensaetzeBetroffen;

			return true;
			}
		}
	}
