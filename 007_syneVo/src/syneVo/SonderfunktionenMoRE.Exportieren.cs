/*
 * Exports selected grid rows and chosen result sets to spreadsheet or CSV files, deletes input
 * data for chosen variables after a confirmation, and opens a dialog for copying results. Each
 * export method reads the main form's grid selection or variable choice and builds a SELECT whose
 * table quoting depends on whether the DBMS is SQLite. It then hands the query to an
 * ExcelXMLSchreiben that runs on a cloned, separately connected DBFactory and finishes through
 * ErzeugeXlsOderCsv. The overloads that take fuerKkm set the shared field _istMethodeFuerKkm
 * before delegating. That field then switches schema prefixes, tables and query shapes, and it
 * keeps its value for later calls. Deletion runs on the main connection inside a transaction that
 * is committed only after the user confirms the row count.
 */
using System;
using System.Data;
using System.Windows.Forms;
using MoRE.Rechenkern;
using System.Data.Common;
using SYVELIO;
using System.Linq;
using System.Collections.Generic;
using Oracle.ManagedDataAccess.Client;
using System.Collections;

namespace syneVo
{
    /// <summary>
    /// Stellt MoRE spezifischen Sonderfunktionen zur Verfügung
    /// </summary>
    public partial class SonderfunktionenMoRE : Sonderfunktionen
    {
        // Public Methoden

        /// <summary>
        /// Eingangsdatenexport Oberflächengewässer
        /// </summary>
        /// <param name="topologieArt">Wert: {Kante|Knoten}</param>
        /// <returns>true | false</returns>
        public bool GewaesserSegmenteOderKantenExportieren(string topologieArt)
        {
            Dolmetscher dol = m_FormHaupt.m_Dol;
            // On SQLite the {0} placeholder in each query becomes a double quote, so a name such
            // as kkm_eingangsdaten.t_kanten is quoted as one identifier containing a dot.
            // Elsewhere {0} is empty and the dot separates schema from table.
            bool istsqllite = m_FormHaupt.m_DBMS == DBMS.SQLite;
            DataGridViewSelectedRowCollection zeilen = m_FormHaupt.m_DataGrid.SelectedRows;
            if (zeilen.Count == 0)
            {

                // Only the exact value "Kante" selects the segment message, and any other value is
                // treated as the node case. The same split decides which table is exported further
                // down.
                if (topologieArt == "Kante")
                {
                    MeldungsFenster.Zeigen(dol.Ueb("UDV",
                                        "Bitte wählen Sie mindestens ein Gewässersegment aus!"));
                }
                else
                {
                    MeldungsFenster.Zeigen(dol.Ueb("UDV",
                                        "Bitte wählen Sie mindestens einen Gewässerknoten aus!"));
                }
                
                return false;

            }

            // The column is looked up by its header "Id", and -1 signals that the grid has no such
            // column.
            int idxId = SpaltenIndex(m_FormHaupt.m_DataGrid, "Id", true);
            if (idxId == -1)
            {
                MeldungsFenster.Zeigen(dol.Ueb("UDV",
                                        "kann Spalte 'Id' nicht finden!"));
                return false;
            }

            // The writer is created before the try so that the finally block can reach its
            // DBFactory on every exit path.
            ExcelXMLSchreiben exc = new ExcelXMLSchreiben();
            try
            {
                DBFactory db = m_FormHaupt.m_DB;
                // The export works on a clone of the main DBFactory, connected with the same
                // provider and connection string. This keeps the transaction and temporary table
                // below on their own connection and leaves m_DB untouched.
                exc.EinDBFactory = db.Klonen();
                if (!exc.EinDBFactory.Verbinden(db.Provider, db.VerbindungsString))
                {
                    return false;
                }

                // BEGIN opens a transaction, and the temporary table that holds the selected ids
                // is visible only on this connection. The SELECT run by ErzeugeXlsOderCsv must
                // therefore use this same connection before the finally block issues ROLLBACK. On
                // SQLite and PostgreSQL, that ROLLBACK also discards the table created inside the
                // transaction.
                string sql = @"
BEGIN; 

CREATE TEMPORARY TABLE t_tmp_exportknotenoderkanten 
( id INTEGER ); ";

                if (!exc.EinDBFactory.SQLAktion(sql))
                {
                    return false;
                }

                sql = @"
INSERT INTO t_tmp_exportknotenoderkanten 
VALUES ( {0} ) ";

                foreach (DataGridViewRow zeile in zeilen)
                {
                    // Each id goes through Convert.ToInt64 before it is formatted, so a cell value
                    // of 4711 yields "INSERT INTO t_tmp_exportknotenoderkanten VALUES ( 4711 )". A
                    // non-numeric cell throws and ends in the catch below. If two selected rows
                    // carried the same Id, the join would return that record twice.
                    string command = string.Format(sql, Convert.ToInt64(zeile.Cells[idxId].Value));


                    // One INSERT is issued per selected row. The first failure aborts the export
                    // with false, and the finally block still rolls back.
                    if (!exc.EinDBFactory.SQLAktion(command))
                    {
                        return false;
                    }
                }


                if (topologieArt == "Kante")
                {
                    // In the verbatim string, doubled quotes produce single double quotes, so
                    // every alias becomes a quoted identifier holding the label returned by
                    // dol.Ueb. The join with the temporary table limits the output to the selected
                    // ids. There is no ORDER BY, so row order is whatever the database returns.
                    sql = string.Format(@"
SELECT 
  s.id AS ""{1}"", 
  s.laenge AS ""{2}"", 
  s.km_von AS ""{3}"", 
  s.km_bis AS ""{4}"", 
  s.art AS ""{5}"", 
  s.aus_oder_ueberleitung AS ""{6}"", 
  s.id_knoten_oberlieger AS ""{7}"", 
  s.id_knoten_unterlieger AS ""{8}"", 
  s.id_gewaesser AS ""{9}"", 
  s.id_basisgebiet AS ""{10}"", 
  s.id_analysegebiet AS ""{11}"" 
FROM 
  {0}kkm_eingangsdaten.t_kanten{0} s JOIN t_tmp_exportknotenoderkanten t 
                                     ON   s.id = t.id ",
                        istsqllite ? @"""" : string.Empty,
                        dol.Ueb("Importdateien", "ID Gewässersegment"),
                        dol.Ueb("Importdateien", "Länge"),
                        dol.Ueb("Importdateien", "von km"),
                        dol.Ueb("Importdateien", "bis km"),
                        dol.Ueb("Importdateien", "Art"),
                        dol.Ueb("Importdateien", "Aus/Überleitung"),
                        dol.Ueb("Importdateien", "Knoten Oberlieger"),
                        dol.Ueb("Importdateien", "Knoten Unterlieger"),
                        dol.Ueb("Importdateien", "ID Gewässer"),
                        dol.Ueb("Importdateien", "ID Basisgebiet"),
                        dol.Ueb("Importdateien", "ID Analysegebiet")
                    );
                }
                else
                {
                    // The node branch exports t_knoten with the same alias and join scheme as the
                    // segment branch.
                    sql = string.Format(@"
SELECT 
  s.id AS ""{1}"", 
  s.rechts AS ""{2}"", 
  s.hoch AS ""{3}"", 
  s.hoehe AS ""{4}"", 
  s.koordinatensystem AS ""{5}"", 
  s.id_guetemessstelle AS ""{6}"", 
  s.id_pegel AS ""{7}"", 
  s.id_biologiemessstelle AS ""{8}"", 
  s.id_wasserkraftanlage AS ""{9}"" 
FROM 
  {0}kkm_eingangsdaten.t_knoten{0} s JOIN t_tmp_exportknotenoderkanten t 
                                     ON   s.id = t.id ",
                        istsqllite ? @"""" : string.Empty,
                        dol.Ueb("Importdateien", "ID Knoten"),
                        dol.Ueb("Importdateien", "Rechtswert"),
                        dol.Ueb("Importdateien", "Hochwert"),
                        dol.Ueb("Importdateien", "Höhe"),
                        dol.Ueb("Importdateien", "Koordinatensystem"),
                        dol.Ueb("Importdateien", "ID Gütemessstelle"),
                        dol.Ueb("Importdateien", "ID Pegel"),
                        dol.Ueb("Importdateien", "ID Biologiemessstelle"),
                        dol.Ueb("Importdateien", "ID Wasserkraftanlage")
                    );
                }

                exc.EinSQL = sql;
                // The value true sits in the argument position where
                // ErgebnisseEndgueltigExportieren passes its alsCsv flag. The outcome of
                // ErzeugeXlsOderCsv becomes the method's result.
                return ErzeugeXlsOderCsv(exc, true);

            }
            catch (Exception ex)
            {
                // Any exception is shown as its message and turned into false. The finally block
                // runs afterwards.
                MessageBox.Show(ex.Message);
                return false;
            }
            finally
            {
                // This runs on every exit after the writer exists, including the early returns
                // above, and it ends the transaction opened by BEGIN.
                string delSql = "ROLLBACK; ";
                exc.EinDBFactory.SQLAktion(delSql);
            }
            
            
        }



        /// <summary>
        /// Abflussmessungen exportieren
        /// </summary>
        /// <param name="abflussOderGuetemessung">Wert: {Abflussmessung|Guetemessung}</param>
        public bool AbflussmessungenExportieren(string abflussOderGuetemessung)
        {
            Dolmetscher dol = m_FormHaupt.m_Dol;
            bool istsqllite = m_FormHaupt.m_DBMS == DBMS.SQLite;
            DataGridViewSelectedRowCollection zeilen = m_FormHaupt.m_DataGrid.SelectedRows;
            if (zeilen.Count == 0)
            {

                if (abflussOderGuetemessung == "Abflussmessung")
                {
                    MeldungsFenster.Zeigen(dol.Ueb("UDV",
                                        "Bitte wählen Sie mindestens einen Abflusspegel aus!"));
                }
                else
                {
                    MeldungsFenster.Zeigen(dol.Ueb("UDV",
                                        "Bitte wählen Sie mindestens eine Gütemessstelle aus!"));
                }

                return false;

            }

            // In discharge mode the key column is "Id". In quality mode it is the column whose
            // header equals the label dol.Ueb returns for "LAWA-Nummer", so the lookup depends on
            // that label.
            string idSpalten = abflussOderGuetemessung == "Abflussmessung" ? "Id" : dol.Ueb("UDV", "LAWA-Nummer");
            int idxId = SpaltenIndex(m_FormHaupt.m_DataGrid, idSpalten, true);
            if (idxId == -1)
            {
                MeldungsFenster.Zeigen(dol.Ueb("UDV",
                                        "kann Spalte '" + idSpalten + "' nicht finden!"));
                return false;
            }

            // Unlike the segment export, this method uses no temporary table or transaction, and
            // the selected keys go straight into an IN list.
            ExcelXMLSchreiben exc = new ExcelXMLSchreiben();
            try
            {
                DBFactory db = m_FormHaupt.m_DB;
                exc.EinDBFactory = db.Klonen();
                if (!exc.EinDBFactory.Verbinden(db.Provider, db.VerbindungsString))
                {
                    return false;
                }

                List<string> lstnr = new List<string>();

                foreach (DataGridViewRow zeile in zeilen)
                {
                    // Keys are kept as strings, so numeric ids and LAWA numbers alike end up as
                    // quoted literals. A cell whose Value is null throws here and lands in the
                    // catch.
                    lstnr.Add(zeile.Cells[idxId].Value.ToString());
                }

                string sql;


                if (abflussOderGuetemessung == "Abflussmessung")
                {
                    // Each key is wrapped in single quotes with embedded quotes doubled. For
                    // example, the keys 12 and A'1 become "'12', 'A''1'" inside IN ( ).
                    sql = string.Format(@"
SELECT 
  id_abflusspegel AS ""{1}"", 
  datum AS ""{2}"", 
  abfluss AS ""{3}"", 
  bemerkungen AS ""{4}"", 
  messung_verwenden AS ""{5}"" 
FROM 
  {0}immissionsmodul.t_abflussmessungen{0} 
WHERE 
  id_abflusspegel IN ( {6} ) ",
                        istsqllite ? @"""" : string.Empty,
                        dol.Ueb("Importdateien", "ID Abflusspegel"),
                        dol.Ueb("Importdateien", "Datum"),
                        dol.Ueb("Importdateien", "Abfluss"),
                        dol.Ueb("Importdateien", "Bemerkungen"),
                        dol.Ueb("Importdateien", "Messung verwenden"),
                        string.Join(", ", lstnr.Select(e => "'" + e.Replace("'", "''") + "'"))
                    );
                }
                else
                {
                    // The measurements are inner-joined to the substance table and twice to
                    // t_auswahlfelder, once for probenart and once for beprobungsart. Each
                    // t_auswahlfelder join is restricted by thema to the dol.Ueb text passed as
                    // {12} or {13}. A measurement without a matching substance or selection-field
                    // row is left out of the export.
                    sql = string.Format(@"
SELECT 
  g.lawa_nr_guetemessstelle AS ""{1}"", 
  s.stoffname AS ""{2}"", 
  g.datum AS ""{3}"", 
  g.messwert AS ""{4}"", 
  awfp.wert AS ""{5}"", 
  awfb.wert AS ""{6}"", 
  g.bestimmungsgrenze AS ""{7}"", 
  g.bezug_bg AS ""{8}"", 
  g.einheit AS ""{9}"", 
  g.mischprobendauer AS ""{10}"", 
  g.messung_verwenden AS ""{11}"" 
FROM 
  {0}immissionsmodul.t_guetemessungen{0} g JOIN {0}immissionsmodul.t_guetemessungen_stoffe{0} s 
                                           ON   g.id_stoff = s.id 
                                           JOIN {0}metadaten.t_auswahlfelder{0} awfp 
                                           ON   g.probenart = awfp.schluessel 
                                                AND awfp.thema = '{12}'
                                           JOIN {0}metadaten.t_auswahlfelder{0} awfb 
                                           ON   g.beprobungsart = awfb.schluessel 
                                                AND awfb.thema = '{13}'
WHERE 
  g.lawa_nr_guetemessstelle IN ( {14} ) ",
                        istsqllite ? @"""" : string.Empty,
                        dol.Ueb("Importdateien", "LAWA-Nummer"),
                        dol.Ueb("Importdateien", "Stoff"),
                        dol.Ueb("Importdateien", "Datum"),
                        dol.Ueb("Importdateien", "Messwert"),
                        dol.Ueb("Importdateien", "Probenart"),
                        dol.Ueb("Importdateien", "Beprobungsart"),
                        dol.Ueb("Importdateien", "Bestimmungsgrenze"),
                        dol.Ueb("Importdateien", "Bezug BG"),
                        dol.Ueb("Importdateien", "Einheit"),
                        dol.Ueb("Importdateien", "Mischprobendauer"),
                        dol.Ueb("Importdateien", "Messung verwenden"),
                        dol.Ueb("UDV", "Immissionsmodul > Gütemessungen > Probenart"),
                        dol.Ueb("UDV", "Immissionsmodul > Gütemessungen > Beprobungsart"),
                        string.Join(", ", lstnr.Select(e => "'" + e.Replace("'", "''") + "'"))
                        
                    );
                }
                
                exc.EinSQL = sql;
                // This is the same hand-off as in the segment export, again with true in the
                // alsCsv position.
                return ErzeugeXlsOderCsv(exc, true);


            }
            catch (Exception ex)
            {
                // Errors are reported and turned into false. No rollback is needed, because this
                // method opened no transaction.
                MessageBox.Show(ex.Message);
                return false;
            }
            

        }





        /// <summary>
        /// Eingangsdaten nach Variable Löschen
        /// </summary>
        /// <param name="fuerKkm">default: false</param>
        public bool EingangsdatenNachVariableLoeschen(bool fuerKkm = false)
        {
            // The flag stays in the shared field after this call, so the parameterless overload
            // uses whatever value was last set.
            _istMethodeFuerKkm = fuerKkm;
            return EingangsdatenNachVariableLoeschen();
        }

        /// <summary>
        /// Eingangsdaten nach Variable Löschen. Für Aufruf via Funktionsbaum.
        /// </summary>
        public bool EingangsdatenNachVariableLoeschen()
        {
            Dolmetscher dol = m_FormHaupt.m_Dol;
            bool istsqllite = m_FormHaupt.m_DBMS == DBMS.SQLite;
            MoRE.VariablenArt varart = MoRE.VariablenArt.Undefiniert;
            // This list and lstvarvariante are filled in parallel by the helper below, and entries
            // at the same index belong together. An entry holds a variable name or a name/time
            // pair, depending on the variable kind.
            ArrayList lstvarname_lstvarwert = new ArrayList();
            ArrayList lstvarvariante = new ArrayList();

            // Variable ermitteln
            if (!MoRE_Helfer_EingangsdatenBearbeiten(ref varart, ref lstvarname_lstvarwert, ref lstvarvariante))
            {
                return false;
            }
            
            // The command is created on the main connection rather than a clone. It is reused for
            // both the id lookup and each DELETE.
            DbCommand dbc = m_FormHaupt.m_DB.Verbindung.CreateCommand();
            // The first Format inserts only the quoting and the optional "kkm_" prefix. The
            // doubled braces survive as {0} and {1}, which are filled per variable with its name
            // and the integer value of varart.
            string sqlidvarsuche = string.Format(@"
SELECT 
  id 
FROM 
  {0}{1}metadaten.t_variablen_gesamt{0} 
WHERE 
      name = '{{0}}' 
  AND art = '{{1}}' ",
                        istsqllite ? @"""" : string.Empty,
                        _istMethodeFuerKkm ? "kkm_" : string.Empty
                    );

            // This sums the rows actually removed by each DELETE. The confirmation dialog shows
            // this total before the work is committed or undone.
            int anzloeschsaetze = 0;

            // Loeschen
            using (DbTransaction tran = m_FormHaupt.m_DB.Verbindung.BeginTransaction())
            {
                // Segment and node kinds map to kkm_ tables, and area and point-source kinds map
                // to tables without the prefix. A kind missing from this map throws at the lookup
                // below, which lies outside the inner try. The exception then leaves the method,
                // and the using block disposes the uncommitted transaction.
                Dictionary<MoRE.VariablenArt, string> tabellenKreuztabelle = new Dictionary<MoRE.VariablenArt, string>()
                {
                    { MoRE.VariablenArt.EingangsdatenKante, "kkm_eingangsdaten.t_variablen_kante" },
                    { MoRE.VariablenArt.EingangsdatenKanteZeit, "kkm_eingangsdaten.t_variablen_kante_zeit" },
                    { MoRE.VariablenArt.EingangsdatenKnoten, "kkm_eingangsdaten.t_variablen_knoten" },
                    { MoRE.VariablenArt.EingangsdatenKnotenZeit, "kkm_eingangsdaten.t_variablen_knoten_zeit" },
                    { MoRE.VariablenArt.EingangsdatenFlaeche, "eingangsdaten.t_variablen_flaeche" },
                    { MoRE.VariablenArt.EingangsdatenFlaecheZeit, "eingangsdaten.t_variablen_flaeche_zeit" },
                    { MoRE.VariablenArt.EingangsdatenPunktQuelle, "eingangsdaten.t_variablen_punktquelle" },
                    { MoRE.VariablenArt.EingangsdatenPunktQuelleZeit, "eingangsdaten.t_variablen_punktquelle_zeit" }
                };

                for (int i = 0; i < lstvarname_lstvarwert.Count; i++)
                {
                    string varname = "";
                    int varzeit = 0;

                    // With Undefiniert nothing is deleted for any entry. The dialog then offers to
                    // delete 0 records.
                    if (varart != MoRE.VariablenArt.Undefiniert)
                    {
                        // Kinds whose enum name contains "zeit" in any case carry
                        // KeyValuePair<string, int> entries holding name and time. For example,
                        // EingangsdatenKanteZeit lowercases to "eingangsdatenkantezeit" and takes
                        // this branch.
                        if (varart.ToString().ToLower().Contains("zeit"))
                        {
                            KeyValuePair<string, int> kp = (KeyValuePair<string, int>)lstvarname_lstvarwert[i];
                            varname = kp.Key;
                            varzeit = kp.Value;
                        }
                        else
                        {
                            // The as-cast yields null for a non-string entry, and the ?? below
                            // then searches for an empty name.
                            varname = lstvarname_lstvarwert[i] as string;
                        }

                        // The variant must be a boxed int, or this cast throws.
                        int varvariante = (int)lstvarvariante[i];

                        string sqlvarid = string.Format(sqlidvarsuche, (varname ?? string.Empty).Replace("'", "''"), (int)varart);

                        dbc.CommandText = sqlvarid;
                        // ExecuteScalar returns the first column of the first row. With no
                        // matching variable it returns null or DBNull, and the entry is then
                        // skipped without a DELETE.
                        object idvar = dbc.ExecuteScalar();
                        if (idvar != null && idvar != System.DBNull.Value)
                        {
                            // A time filter is added only when varzeit is not 0. An enum value
                            // above 10 filters on zeit, otherwise on jahr. For example, varzeit
                            // 2015 with an enum value of 5 appends "AND jahr = 2015", and with 12
                            // it appends "AND zeit = 2015".
                            string deletesql = string.Format(@"
DELETE FROM 
  {0}{1}{0} 
WHERE 
      id_var = {2} 
  AND id_variante = {3} 
  {4} ",
                                        istsqllite ? @"""" : string.Empty,
                                        tabellenKreuztabelle[varart],
                                        idvar,
                                        varvariante,
                                        varzeit == 0
                                            ? string.Empty
                                            : (int)varart > 10
                                                ? string.Format("AND zeit = {0}", varzeit)
                                                : string.Format("AND jahr = {0}", varzeit)
                            );

                            dbc.CommandText = deletesql;

                            try
                            {
                                // The rows are already deleted inside the open transaction at this
                                // point. ExecuteNonQuery returns how many rows were affected.
                                anzloeschsaetze += dbc.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                // One failing DELETE rolls back every earlier deletion in this run
                                // before the error is shown.
                                tran.Rollback();
                                MeldungsFenster.Zeigen(ex);
                                return false;
                            }


                        }
                    }
                }



                // The count shown is the real number of rows removed so far, and Button1 (Yes) is
                // the default.
                DialogResult res = MessageBox.Show(
                    string.Format(dol.Ueb("UDV", "Sie beabsichtigen {0} Datensätze zu löschen") +
                        Environment.NewLine + Environment.NewLine + dol.Ueb("UDV", "Möchten Sie fortfahren?"), anzloeschsaetze),
                    dol.Ueb("UDV", "Eingangsdaten löschen"),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button1);

                if (res == DialogResult.Yes)
                {
                    // The grid is refilled only after a commit, so it reflects the deleted data.
                    tran.Commit();
                    m_FormHaupt.DataGridFuellen(string.Empty, true);

                }
                else
                {
                    // Declining undoes all deletions. The method still returns true below.
                    tran.Rollback();
                }





            }



            return true;
        }





        /// <summary>
        /// Ergebnisse Kopieren
        /// </summary>
        /// <param name="fuerKkm">default: false</param>
        public bool ErgebnisseKopieren(bool fuerKkm = false)
        {
            // This uses the same shared-field pattern as the delete overload, and the flag
            // persists for later parameterless calls.
            _istMethodeFuerKkm = fuerKkm;
            return ErgebnisseKopieren();
        }

        public bool ErgebnisseKopieren()
        {
            Dolmetscher dol = m_FormHaupt.m_Dol;
            bool istsqllite = m_FormHaupt.m_DBMS == DBMS.SQLite;
            DataGridViewSelectedRowCollection zeilen = m_FormHaupt.m_DataGrid.SelectedRows;
            // Exactly one run must be selected, because the dialog below takes a single run id.
            if (zeilen.Count != 1)
            {
                MeldungsFenster.Zeigen(dol.Ueb("UDV",
                                    "es ist genau ein Rechenlauf auszuwählen!"));
                return false;

            }

            int idxRl = SpaltenIndex(m_FormHaupt.m_DataGrid, "Id Rechenlauf", true);
            if (idxRl == -1)
            {
                MeldungsFenster.Zeigen(dol.Ueb("UDV",
                                        "kann Spalte 'Id Rechenlauf' nicht finden!"));
                return false;
            }

            int idrlgewf = 0;
            foreach (DataGridViewRow zeile in zeilen)
            {
                try
                {
                    // Convert.ToInt32 turns a null cell into 0, while DBNull or non-numeric text
                    // throws and is reported. The loop runs once, since exactly one row is
                    // selected.
                    idrlgewf = Convert.ToInt32(zeile.Cells[idxRl].Value);
                }
                catch (Exception ex)
                {
                    MeldungsFenster.Zeigen(ex);
                    return false;
                }
            }

            // The query only checks whether the result-set table has any row at all. The "kkm_"
            // prefix chooses which schema is checked.
            string sql = string.Format(@"
SELECT 
  1 
FROM 
  {0}{1}ergebnisse.t_ergebnissaetze{0} ",
            istsqllite ? @"""" : string.Empty,
            _istMethodeFuerKkm ? "kkm_" : string.Empty);
            if (!m_FormHaupt.m_DB.SQLAbfrage(sql))
            {
                return false;
            }
            // The reader left in m_DB.Reader by SQLAbfrage is disposed after one Read. A first
            // Read that fails means no result set exists yet.
            using (m_FormHaupt.m_DB.Reader)
            {
                if (!m_FormHaupt.m_DB.Reader.Read())
                {
                    MeldungsFenster.Zeigen(dol.Ueb("UDV",
                                        "Sie müssen zunächst einen Ergebnissatz anlegen!"));
                    return false;
                }
            }

            // The dialog receives the main DBFactory, the run id, the kkm flag and the dol
            // instance. It is shown modally, and true is returned whatever the user does in it.
            FormErgebnisSatz fErg = new FormErgebnisSatz()
            {
                EinDB = m_FormHaupt.m_DB,
                EinRechenlaufId = idrlgewf,
                FuerKkm = _istMethodeFuerKkm,
                EinDol = m_FormHaupt.m_Dol
            };
            fErg.ShowDialog();

            return true;
        }



        /// <summary>
        /// Endgültige Ergebnisse exportieren
        /// </summary>
        /// <param name="fuerKkm">(default: false)</param>
        /// <param name="alsCsv">Methodenaufruf als CSV statt Excel (default: false)</param>
        public bool ErgebnisseEndgueltigExportieren(bool fuerKkm = false, bool alsCsv = false)
        {
            // The flag is stored for the private overload, which reads _istMethodeFuerKkm
            // throughout.
            _istMethodeFuerKkm = fuerKkm;
            return ErgebnisseEndgueltigExportieren(alsCsv);
        }

        /// <summary>
        /// Endgültige Ergebnisse exportieren (wird von anderen Methoden genutzt)
        /// </summary>
        /// <param name="alsCsv">Methodenaufruf als CSV statt Excel</param>
        private bool ErgebnisseEndgueltigExportieren(bool alsCsv)
        {
            Dolmetscher dol = m_FormHaupt.m_Dol;
            bool istsqllite = m_FormHaupt.m_DBMS == DBMS.SQLite;
            int ziel = -1; // -1=Schreibtischergebnis
            bool istbilanzzeitraum = false;
            // The helper fills this list with pairs of variable name and either an int year or
            // time, or a balance-period string. It also sets ziel, which is used below as
            // id_ergebnissatz.
            ArrayList lstergvariable_lstzielsatz = new ArrayList();

            // Variable und Ziel ermitteln
            if (!MoRE_Ergebnis_Variablen_Ermitteln(ref ziel, ref istbilanzzeitraum, ref lstergvariable_lstzielsatz))
            {
                return false;
            }

            


            // The first Format fills quoting, column labels and, through {5}, the column jahr or
            // bilanz_zeitraum. The doubled {{0}} and {{1}} survive for the second Format, which
            // supplies the variable filter and ziel. The CTE collects unit keys from model
            // constants and area and point metadata and resolves them through auswahlfelder with
            // thema 'Einheit'. If a variable appears in more than one source table, its result
            // rows are repeated by the join with ve.
            string sql = string.Format(@"
WITH variableneinheit AS
(
  SELECT 
    id_var, 
    wert AS einheit
  FROM 
    (
      SELECT 
        id_var, 
        einheit
      FROM 
        {0}metadaten.t_modellkonstanten{0}
      UNION ALL
      SELECT 
        id_var, 
        iwg_einheit
      FROM 
        {0}metadaten.t_variablen_flaeche_zeit{0}
      UNION ALL
      SELECT 
        id_var, 
        iwg_einheit
      FROM 
        {0}metadaten.t_variablen_flaeche{0}
      UNION ALL
      SELECT 
        id_var, 
        iwg_einheit
      FROM 
        {0}metadaten.t_variablen_punkt{0}
      UNION ALL
      SELECT 
        id_var, 
        iwg_einheit
      FROM 
        {0}metadaten.t_variablen_punkt_zeit{0}
    ) variablen LEFT JOIN {0}metadaten.t_auswahlfelder{0} awf
                ON        variablen.einheit = awf.schluessel
                          AND awf.thema = 'Einheit'
  )

SELECT 
  COALESCE(e.var_name, vg.name) AS ""{1}"", 
  COALESCE(vfz.beschreibung, vpz.beschreibung) AS ""{2}"", 
  e.id_flaeche AS ""{3}"", 
  e.id_punktquelle AS ""{4}"", 
  e.{5} AS ""{6}"", 
  e.wert AS ""{7}"", 
  ve.einheit AS ""{8}"", 
  fl.land AS ""{9}"", 
  fl.bundesland AS ""{10}"", 
  fl.flussgebietseinheit AS ""{11}"" 
FROM 
  {0}ergebnisse.t_ergebnisse{0} e LEFT JOIN {0}metadaten.t_variablen_gesamt{0} vg 
                                  ON        e.id_var = vg.id 
                                  LEFT JOIN {0}metadaten.t_variablen_flaeche_zeit{0} vfz 
                                  ON        vg.id = vfz.id_var 
                                  LEFT JOIN {0}metadaten.t_variablen_punkt_zeit{0} vpz 
                                  ON        vg.id = vpz.id_var 
                                  LEFT JOIN variableneinheit ve
                                  ON        e.id_var = ve.id_var
                                  LEFT JOIN {0}eingangsdaten.t_flaechen{0} fl
                                  ON        e.id_flaeche = fl.id
WHERE 
  e.id_ergebnissatz = {{1}} 
  AND ( 
        {{0}} 
      ) 
ORDER BY 
  COALESCE(e.var_name, vg.name), 
  e.id_flaeche, 
  e.jahr ",
                        istsqllite ? @"""" : string.Empty,
                        dol.Ueb("UDV", "Variable"),
                        dol.Ueb("UDV", "Beschreibung"),
                        dol.Ueb("UDV", "FlächenId"),
                        dol.Ueb("UDV", "Id Punktquelle"),
                        istbilanzzeitraum ? "bilanz_zeitraum" : "jahr",
                        dol.Ueb("UDV", "Jahr"),
                        dol.Ueb("UDV", "Wert"),
                        dol.Ueb("UDV", "Einheit"),
                        dol.Ueb("UDV", "Land"),
                        dol.Ueb("UDV", "Bundesland"),
                        dol.Ueb("UDV", "Flussgebietseinheit")
                    );

            // In kkm mode the whole query is replaced, so the query text built above is discarded.
            if (_istMethodeFuerKkm)
            {
                // A topology object is either a segment (flka) or a node (flkn). COALESCE takes
                // whichever side joined, and the aggregate merges several areas into one
                // comma-separated cell. SQLite uses GROUP_CONCAT with its default separator, and
                // other DBMS use STRING_AGG with ', '.
                string zkettenoperator = istsqllite ? "GROUP_CONCAT(DISTINCT COALESCE({0}))" : "STRING_AGG(DISTINCT COALESCE({0}), ', ')";
                // Segment results join t_kanten by id. Node results join the t_kanten rows whose
                // id_knoten_oberlieger equals the node, and the objekt_typ labels are compared
                // against the dol.Ueb texts in {14} and {15}. Several segments can share one
                // upstream node, so GROUP BY collapses the multiplied rows while the aggregates
                // merge their areas. The time column shows more_zeit_text applied to e.zeit.
                sql = string.Format(@"
WITH variableneinheit AS
(
  SELECT 
    id_var, 
    wert AS einheit
  FROM 
    (
      SELECT 
        id_var, 
        einheit
      FROM 
        {0}kkm_metadaten.t_modellkonstanten{0}
      UNION ALL
      SELECT 
        id_var, 
        einheit
      FROM 
        {0}kkm_metadaten.t_variablen_kante{0}
      UNION ALL
      SELECT 
        id_var, 
        einheit
      FROM 
        {0}kkm_metadaten.t_variablen_kante_zeit{0}
      UNION ALL
      SELECT 
        id_var, 
        einheit
      FROM 
        {0}kkm_metadaten.t_variablen_knoten{0}
      UNION ALL
      SELECT 
        id_var, 
        einheit
      FROM 
        {0}kkm_metadaten.t_variablen_knoten_zeit{0}
    ) variablen LEFT JOIN {0}metadaten.t_auswahlfelder{0} awf
                ON        variablen.einheit = awf.schluessel
                          AND awf.thema = 'Einheit'
  )

SELECT 
  COALESCE(e.var_name, vg.name) AS ""{1}"", 
  sub.beschreibung AS ""{2}"", 
  e.objekt_id AS ""{3}"", 
  e.objekt_typ AS ""{4}"", 
  more_zeit_text(e.zeit) AS ""{5}"", 
  e.wert AS ""{6}"", 
  ve.einheit AS ""{7}"", 
  {8} AS ""{11}"", 
  {9} AS ""{12}"", 
  {10} AS ""{13}"" 
FROM 
  {0}kkm_ergebnisse.t_ergebnisse{0} e LEFT JOIN {0}kkm_metadaten.t_variablen_gesamt{0} vg 
                                      ON        e.id_var = vg.id 
                                      LEFT JOIN ( 
                                                  SELECT 
                                                    id_var, 
                                                    beschreibung 
                                                  FROM 
                                                    {0}kkm_metadaten.t_variablen_knoten_zeit{0} 
                                                  UNION ALL 
                                                  SELECT 
                                                    id_var, 
                                                    beschreibung 
                                                  FROM 
                                                    {0}kkm_metadaten.t_variablen_kante_zeit{0} 
                                                ) sub 
                                      ON        e.id_var = sub.id_var 
                                      LEFT JOIN variableneinheit ve
                                      ON        e.id_var = ve.id_var
                                      LEFT JOIN {0}kkm_eingangsdaten.t_kanten{0} eka 
                                      ON        e.objekt_id = eka.id 
                                                AND e.objekt_typ = '{14}' 
                                      LEFT JOIN {0}kkm_eingangsdaten.t_kanten{0} ekno 
                                      ON        e.objekt_id = ekno.id_knoten_oberlieger 
                                                AND e.objekt_typ = '{15}' 
                                      LEFT JOIN {0}eingangsdaten.t_flaechen{0} flka 
                                      ON        e.objekt_typ = '{14}' 
                                                AND eka.id_analysegebiet = flka.id
                                      LEFT JOIN {0}eingangsdaten.t_flaechen{0} flkn 
                                      ON        e.objekt_typ = '{15}' 
                                                AND ekno.id_analysegebiet = flkn.id
WHERE 
  e.id_ergebnissatz = {{1}} 
  AND ( 
        {{0}} 
      ) 
GROUP BY 
  COALESCE(e.var_name, vg.name), 
  sub.beschreibung, 
  e.objekt_id, 
  e.objekt_typ, 
  more_zeit_text(e.zeit), 
  e.wert,  
  ve.einheit
ORDER BY 
  COALESCE(e.var_name, vg.name), 
  e.objekt_id, 
  more_zeit_text(e.zeit) ",
                        istsqllite ? @"""" : string.Empty,
                        dol.Ueb("UDV", "Variable"),
                        dol.Ueb("UDV", "Beschreibung"),
                        dol.Ueb("UDV", "Id Topologieobjekt"),
                        dol.Ueb("UDV", "Topologietyp"),
                        
                        dol.Ueb("UDV", "Zeitbezug"),
                        dol.Ueb("UDV", "Wert"),
                        dol.Ueb("UDV", "Einheit"),
                        
                        string.Format(zkettenoperator, "flka.land, flkn.land"),
                        string.Format(zkettenoperator, "flka.bundesland, flkn.bundesland"),
                        string.Format(zkettenoperator, "flka.flussgebietseinheit, flkn.flussgebietseinheit"),
                        dol.Ueb("UDV", "Land"),
                        dol.Ueb("UDV", "Bundesland"),
                        dol.Ueb("UDV", "Flussgebietseinheit"),
                        dol.Ueb("UDV", "Gewässersegment"),
                        dol.Ueb("UDV", "Gewässerknoten")

                    );
            }

   

            string sqlErgVar = string.Empty;
            // Balance periods are compared as quoted strings, while kkm time and year values are
            // inserted unquoted. The filter matches on COALESCE(vg.name, e.var_name), which is the
            // reverse order of the COALESCE used in the SELECT.
            string sqlvart = istbilanzzeitraum
                ? "(COALESCE(vg.name, e.var_name) = '{0}' AND e.bilanz_zeitraum = '{1}')"
                : _istMethodeFuerKkm
                    ? "(COALESCE(vg.name, e.var_name) = '{0}' AND e.zeit = {1})"
                    : "(COALESCE(vg.name, e.var_name) = '{0}' AND e.jahr = {1})";

            // Year pairs hold an int, balance-period pairs a string.
            foreach (dynamic kp in lstergvariable_lstzielsatz)
            {
                // For the pairs (X, 2010) and (Y, 2011) in year mode, the string becomes
                // "(COALESCE(vg.name, e.var_name) = 'X' AND e.jahr = 2010) OR (COALESCE(vg.name,
                // e.var_name) = 'Y' AND e.jahr = 2011) OR ". The trailing separator is cut next.
                sqlErgVar = sqlErgVar + string.Format(sqlvart, (kp.Key ?? string.Empty).Replace("'", "''"), kp.Value) + " OR ";
            }
            // If the list is empty, the string is empty and Remove throws
            // ArgumentOutOfRangeException here, before the try is entered.
            sqlErgVar = sqlErgVar.Remove(sqlErgVar.Length - 4); // das letzte ' OR ' löschen

            // Here {0} receives the OR-joined filter and {1} receives the result-set id ziel.
            sql = string.Format(sql, sqlErgVar, ziel);

            ExcelXMLSchreiben exc = new ExcelXMLSchreiben();
            try
            {
                DBFactory db = m_FormHaupt.m_DB;
                exc.EinDBFactory = db.Klonen();
                if (!exc.EinDBFactory.Verbinden(db.Provider, db.VerbindungsString))
                {
                    return false;
                }

            

                // SET LOCAL lasts only until the transaction opened by BEGIN ends. The export
                // query therefore has to run on this cloned connection before the finally block's
                // ROLLBACK. The return value of SQLAktion is not checked.
                if (!istsqllite)
                {
                    // Work Mem für POSTGRESQL erhöhen, hilft gegen "could not write block" Überlaufmeldung bei vergleichsweise kleinen Datenbanken
                    exc.EinDBFactory.SQLAktion("BEGIN; SET LOCAL work_mem = '512MB'; ");
                }

                // The sheet name follows the same three-way choice as the filter: balance period
                // first, then kkm time, then year.
                exc.EinTabellenBlattName = istbilanzzeitraum
                    ? dol.Ueb("UDV", "Bilanzzeitraum Variablen")
                    : _istMethodeFuerKkm
                        ? dol.Ueb("UDV", "zeitbezogene Variablen")
                        : dol.Ueb("UDV", "jahrbezogene Variablen");
                exc.EinSQL = sql;
                exc.EinDateiName = dol.Ueb("UDV", "Export_Ergebnisse.xls");
                
                // Unlike the other exports, the CSV or spreadsheet choice here comes from the
                // caller through alsCsv.
                return ErzeugeXlsOderCsv(exc, alsCsv);

            }
            catch (Exception ex)
            {
                // Errors are shown as their message and the method returns false. The finally
                // block ends the transaction on non-SQLite connections.
                MessageBox.Show(ex.Message);
                return false;
            }
            finally
            {
                // bei Oracle muss eine Transaktion nach Abfrage beendet werden. Sonst gibt es öfter mal eine Block-Exception.
                // https://stackoverflow.com/questions/13668204/how-to-avoid-ora-08177-blow-up
                if (!istsqllite) {exc.EinDBFactory.SQLAktion("ROLLBACK; "); }
            }

        }

    }
}
