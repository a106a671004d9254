/*
 * Helpers for the partial class SonderfunktionenMoRE that read the rows selected in the main
 * form's data grid (m_FormHaupt) and turn them into lists of variables with a year, balance period
 * or variant. They also copy such lists into a temporary export table, widen lists of area or edge
 * ids through recursive SQL queries, map edges to their analysis areas and show a multi-select
 * value dialog. MoRE_Helfer_EingangsdatenBearbeiten fills the variablen and varianten lists in the
 * shapes that ErzeugeTemporaereTabelleFuerExport reads back by index. The two recursive lookups
 * build their SQL text and share one runner that overwrites the caller's id list in place.
 */
using System.Data.Common;
using log4net;
using MoRE;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace syneVo
{
    /// <summary>
    /// Zusatzfunktionen für MoRE
    /// </summary>
    public partial class SonderfunktionenMoRE : Sonderfunktionen
    {
        #region Eingangsdaten bearbeiten

        #region Szenarien

        /// <summary>
        /// Plain holder of six settable properties with no behaviour of its own.
        /// </summary>
        internal class Szenario
        {
            // ReSharper disable once UnusedAutoPropertyAccessor.Global
            public string Name { get; set; }

            // ReSharper disable once UnusedAutoPropertyAccessor.Global
            public string Bearbeiter { get; set; }

            // ReSharper disable once UnusedAutoPropertyAccessor.Global
            public DateTime ErstelltAm { get; set; }

            // ReSharper disable once UnusedAutoPropertyAccessor.Global
            public string Bemerkungen { get; set; }

            // ReSharper disable once UnusedAutoPropertyAccessor.Global
            public int Art { get; set; }

            // ReSharper disable once UnusedAutoPropertyAccessor.Global
            public int IdQuelle { get; set; }
        }

        #endregion

        /// <summary>
        /// Reads the selected grid rows into variablen and appends to the list without clearing it.
        /// With a year column each entry is a KeyValuePair&lt;string, int&gt;; with a
        /// balance-period column it is a KeyValuePair&lt;string, string&gt;. id_ergebnissatz is
        /// taken from the first row only. Returns false after showing a message when nothing is
        /// selected or a cell cannot be read. It returns false silently when a needed column is
        /// missing.
        /// </summary>
        private bool MoRE_Ergebnis_Variablen_Ermitteln(ref int id_ergebnissatz,
            ref bool IstBzrBezogen, ref ArrayList variablen)
        {
            SYVELIO.Dolmetscher dol = m_FormHaupt.m_Dol;
            // Reset so that the check inside the row loop picks up the first row's id and ignores
            // the ids of later rows.
            id_ergebnissatz = -1;
            DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (rows.Count < 1)
            {
                SYVELIO.MeldungsFenster.Zeigen(dol.Ueb("UDV", "Bitte wählen Sie mindestens einen Datensatz aus"));
                return false;
            }

            // SpaltenIndex yields -1 when the header is not found, and that aborts the method.
            int idx_id_ergebnissatz = SpaltenIndex(m_FormHaupt.m_DataGrid, "id_ergebnissatz", true);
            if (idx_id_ergebnissatz == -1)
                return false;

            // The grids of the Kkm method name the variable column differently, so the header
            // searched for depends on _istMethodeFuerKkm.
            int idx_variable = SpaltenIndex(m_FormHaupt.m_DataGrid, _istMethodeFuerKkm ? "Variablenname" : "Variable",
                true);
            if (idx_variable == -1)
                return false;

            int idx_jahr = -1;
            foreach (DataGridViewColumn column in m_FormHaupt.m_DataGrid.Columns)
            {
                // The header is matched against the translated and the German labels for year,
                // time reference and time, case-insensitive. The first matching column wins;
                // "Zeit" is a plain substring pattern, so the balance-period column ("Bilanzzeitraum")
                // is skipped here.
                if (Regex.IsMatch(column.HeaderText,
                    $"{dol.Ueb("UDV", "Jahr")}|Jahr|{dol.Ueb("UDV", "Zeitbezug")}|Zeitbezug|{dol.Ueb("UDV", "Zeit")}|Zeit",
                    RegexOptions.IgnoreCase)
                    && !Regex.IsMatch(column.HeaderText, dol.Ueb("UDV", "Bilanzzeitraum") + "|Bilanzzeitraum", RegexOptions.IgnoreCase))
                {
                    idx_jahr = column.Index;
                    IstBzrBezogen = false;
                    break;
                }
            }

            // This loop runs after the year search, so when a grid has both kinds of column the
            // balance period wins: IstBzrBezogen ends up true and the year column found above is
            // not read.
            int idx_bilanzzeitraum = -1;
            foreach (DataGridViewColumn column in m_FormHaupt.m_DataGrid.Columns)
            {
                if (Regex.IsMatch(column.HeaderText, dol.Ueb("UDV", "Bilanzzeitraum") + "|Bilanzzeitraum",
                    RegexOptions.IgnoreCase))
                {
                    idx_bilanzzeitraum = column.Index;
                    IstBzrBezogen = true;
                    break;
                }
            }

            // If neither column exists the method fails here, and IstBzrBezogen keeps whatever
            // value the caller passed in.
            if (idx_jahr == -1 && idx_bilanzzeitraum == -1)
                return false;

            foreach (DataGridViewRow row in rows)
            {
                try
                {
                    if (id_ergebnissatz == -1)
                    {
                        id_ergebnissatz = Convert.ToInt32(row.Cells[idx_id_ergebnissatz].Value);
                    }

                    if (!IstBzrBezogen)
                    {
                        // Convert.ToInt32 throws on a non-numeric year. A null variable cell
                        // throws on ToString, and both cases land in the catch below.
                        variablen.Add(new KeyValuePair<string, int>(row.Cells[idx_variable].Value.ToString(),
                            Convert.ToInt32(row.Cells[idx_jahr].Value)));
                    }
                    else
                    {
                        variablen.Add(new KeyValuePair<string, string>(row.Cells[idx_variable].Value.ToString(),
                            row.Cells[idx_bilanzzeitraum].Value.ToString()));
                    }
                }
                catch (Exception ex)
                {
                    // Entries already added for earlier rows stay in variablen when the method
                    // returns false here.
                    SYVELIO.MeldungsFenster.Zeigen(ex);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the temporary table t_tmp_gewaehlte_eingangsdaten on the connection of oDB and
        /// inserts one row per entry of variablen. varianten[i] supplies the variant for
        /// variablen[i], so varianten must be at least as long. Any exception, including an empty
        /// variablen list failing at index 0, returns false with no message. Rows inserted before
        /// the failure remain.
        /// </summary>
        private bool ErzeugeTemporaereTabelleFuerExport(SYVELIO.DBFactory oDB, ArrayList variablen, ArrayList varianten)
        {
            try
            {
                // In SQLite a TEMP table exists only for the connection that created it, so later
                // reads of this table must use oDB.Verbindung as well.
                using (DbCommand cmd = oDB.Verbindung.CreateCommand())
                {
                    // temporäre Tabelle mit gewählten Eingangsdaten löschen (falls vorhanden)
                    string sql = "DROP TABLE IF EXISTS t_tmp_gewaehlte_eingangsdaten ";
                    cmd.CommandText = sql;
                    cmd.ExecuteNonQuery();

                    // SQLite-Datenbank mit temporärer Tabelle für Export
                    sql = @"
CREATE TEMP TABLE t_tmp_gewaehlte_eingangsdaten 
( name TEXT, variante INTEGER, zeit INTEGER, UNIQUE (name, variante, zeit) ) ";
                    cmd.CommandText = sql;
                    cmd.ExecuteNonQuery();

                    // The three parameters are created and attached once, and the loop only
                    // rebinds their values before each execution of the same INSERT.
                    DbParameter prmName = oDB.m_DbFactory.CreateParameter();
                    prmName.ParameterName = "@name";
                    prmName.DbType = DbType.String;
                    cmd.Parameters.Add(prmName);

                    DbParameter prmVariante = oDB.m_DbFactory.CreateParameter();
                    prmVariante.ParameterName = "@variante";
                    prmVariante.DbType = DbType.Int32;
                    cmd.Parameters.Add(prmVariante);

                    DbParameter prmZeit = oDB.m_DbFactory.CreateParameter();
                    prmZeit.ParameterName = "@zeit";
                    prmZeit.DbType = DbType.Int32;
                    cmd.Parameters.Add(prmZeit);

                    sql = @"
INSERT INTO t_tmp_gewaehlte_eingangsdaten 
  ( name, variante, zeit ) 
VALUES 
  ( @name, @variante, @zeit ) ";
                    cmd.CommandText = sql;

                    // The first entry decides the shape for the whole list. Entries of type
                    // KeyValuePair<string, int> give name and time; any other entry is bound
                    // itself as the name, with time set to NULL.
                    bool istVarMitZeit = variablen[0] is KeyValuePair<string, int>;
                    for (int i = 0; i < variablen.Count; i++)
                    {
                        if (istVarMitZeit)
                        {
                            // Kante bzw. Knoten mit Zeit
                            KeyValuePair<string, int> kvp = (KeyValuePair<string, int>)variablen[i];
                            prmName.Value = kvp.Key;
                            prmZeit.Value = kvp.Value;
                        }
                        else
                        {
                            // ohne Zeitbezug
                            prmName.Value = variablen[i];
                            // SQLite treats NULLs as distinct in a UNIQUE constraint, so rows
                            // without time never collide. Two time-bound entries with equal name,
                            // variant and time violate the constraint, and that makes the method
                            // return false.
                            prmZeit.Value = DBNull.Value;
                        }

                        // The unboxing cast needs each varianten element to be a boxed int;
                        // anything else throws and leads to false.
                        prmVariante.Value = (int)varianten[i];

                        cmd.ExecuteNonQuery();
                    }

                    // Statistiken erstellen, um Zugriff auf SQLite zu beschleunigen
                    sql = "ANALYZE t_tmp_gewaehlte_eingangsdaten ";
                    cmd.CommandText = sql;
                    cmd.ExecuteNonQuery();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Works out from the table shown in the main form which grid columns hold name, variant
        /// and optionally time, and which VariablenArt applies. It then appends one entry per
        /// selected row to variablen and one int to varianten, keeping both lists index-aligned.
        /// Entries are plain strings for tables without a time column and KeyValuePair&lt;string,
        /// int&gt; for tables with one.
        /// </summary>
        private bool MoRE_Helfer_EingangsdatenBearbeiten(ref MoRE.VariablenArt VarArt, ref ArrayList variablen,
            ref ArrayList varianten)
        {
            SYVELIO.Dolmetscher dol = m_FormHaupt.m_Dol;
            DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (rows.Count < 1)
            {
                SYVELIO.MeldungsFenster.Zeigen(dol.Ueb("UDV", "Bitte wählen Sie mindestens einen Datensatz aus"));
                return false;
            }

            int idx_variable = -1;
            int idx_variante = -1;
            int idx_zeit = -1;
            bool bTabMitZeitspalte = false;
            // Trim strips brackets and quotes only at both ends, e.g.
            // "\"Eingangsdaten.T_Modellkonstanten\"" becomes "eingangsdaten.t_modellkonstanten".
            string tabelle = m_FormHaupt.m_TabellenInfo.Tabelle.Trim(new[] { '[', ']', '"' }).ToLower();
            // For a table not listed here all indexes stay -1. The range check below then returns
            // false and VarArt is left unchanged.
            switch (tabelle)
            {
                case "eingangsdaten.t_modellkonstanten":
                case "kkm_eingangsdaten.t_modellkonstanten":
                    idx_variable = SpaltenIndex(m_FormHaupt.m_DataGrid, "Variable", true);
                    idx_variante = SpaltenIndex(m_FormHaupt.m_DataGrid, "Variante Nummer", true);
                    break;
                case "eingangsdaten.t_variablen_flaeche":
                case "eingangsdaten.t_variablen_punktquelle":
                    idx_variable = SpaltenIndex(m_FormHaupt.m_DataGrid, "Variable", true);
                    idx_variante = SpaltenIndex(m_FormHaupt.m_DataGrid, "Variante Nummer", true);
                    break;
                case "kkm_eingangsdaten.t_variablen_knoten":
                case "kkm_eingangsdaten.t_variablen_kante":
                    idx_variable = SpaltenIndex(m_FormHaupt.m_DataGrid, "Name", true);
                    idx_variante = SpaltenIndex(m_FormHaupt.m_DataGrid, "Variante", true);
                    break;
                case "eingangsdaten.t_variablen_flaeche_zeit":
                case "eingangsdaten.t_variablen_punktquelle_zeit":
                    idx_variable = SpaltenIndex(m_FormHaupt.m_DataGrid, "Variable", true);
                    idx_variante = SpaltenIndex(m_FormHaupt.m_DataGrid, "Variante Nummer", true);
                    idx_zeit = SpaltenIndex(m_FormHaupt.m_DataGrid, "Jahr", true);
                    bTabMitZeitspalte = true;
                    break;
                case "kkm_eingangsdaten.t_variablen_kante_zeit":
                case "kkm_eingangsdaten.t_variablen_knoten_zeit":
                    idx_variable = SpaltenIndex(m_FormHaupt.m_DataGrid, "Name", true);
                    idx_variante = SpaltenIndex(m_FormHaupt.m_DataGrid, "Variante", true);
                    idx_zeit = SpaltenIndex(m_FormHaupt.m_DataGrid, "Zeit", true);
                    bTabMitZeitspalte = true;
                    break;
            }

            // Kept separate from the column switch: several tables share column headers but map to
            // different VariablenArt values.
            switch (tabelle)
            {
                case "eingangsdaten.t_modellkonstanten":
                    VarArt = VariablenArt.Modellkonstante;
                    break;
                case "kkm_eingangsdaten.t_modellkonstanten":
                    VarArt = VariablenArt.kkmmModellkonstante;
                    break;
                case "eingangsdaten.t_variablen_flaeche":
                    VarArt = VariablenArt.Flaechenvariable;
                    break;
                case "eingangsdaten.t_variablen_punktquelle":
                    VarArt = VariablenArt.Punktquellenvariable;
                    break;
                case "kkm_eingangsdaten.t_variablen_kante":
                    VarArt = VariablenArt.KKm_KantenVariable;
                    break;
                case "kkm_eingangsdaten.t_variablen_knoten":
                    VarArt = VariablenArt.KKm_KnotenVariable;
                    break;
                case "eingangsdaten.t_variablen_flaeche_zeit":
                    VarArt = VariablenArt.FlaechenvariableJahr;
                    break;
                case "eingangsdaten.t_variablen_punktquelle_zeit":
                    VarArt = VariablenArt.PunktquellenvariableJahr;
                    break;
                case "kkm_eingangsdaten.t_variablen_kante_zeit":
                    VarArt = VariablenArt.kkmmVarJahrKante;
                    break;
                case "kkm_eingangsdaten.t_variablen_knoten_zeit":
                    VarArt = VariablenArt.kkmmVarJahrKnoten;
                    break;
            }

            //Wertebereich
            if (idx_variable == -1 || idx_variante == -1 || ((idx_zeit == -1) & bTabMitZeitspalte))
                return false;

            //eigentlich lesen
            foreach (DataGridViewRow row in rows)
            {
                // Reset per row; int.TryParse sets it to 0 on failure.
                int nJahr = 0;
                try
                {
                    string variable = row.Cells[idx_variable].Value.ToString();
                    if (!string.IsNullOrEmpty(row.Cells[idx_variable].FormattedValue.ToString()))
                    {
                        // The formatted text shown in the grid replaces the raw cell value when it
                        // is non-empty.
                        variable = row.Cells[idx_variable].FormattedValue.ToString();
                    }

                    if (!bTabMitZeitspalte)
                    {
                        variablen.Add(variable);
                    }
                    else
                    {
                        // Dashes are removed before parsing, e.g. "2015-" gives 2015. An
                        // unparsable value such as "abc" gives 0, because both branches yield
                        // nJahr.
                        variablen.Add(
                            new KeyValuePair<string, int>(variable,
                                int.TryParse(row.Cells[idx_zeit].Value.ToString().Replace("-", string.Empty),
                                    out nJahr)
                                    ? nJahr
                                    : nJahr));
                    }

                    // A variant cell that is not convertible to int throws, and after the message
                    // the method returns false with partially filled lists.
                    varianten.Add(Convert.ToInt32(row.Cells[idx_variante].Value));
                }
                catch (Exception ex)
                {
                    SYVELIO.MeldungsFenster.Zeigen(ex);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Replaces the contents of idsAnalysegebiete with the given area ids plus every area whose
        /// id_unterlieger chain leads to one of them. Example: start {5}; areas 7 and 8 have
        /// id_unterlieger 5 and area 9 has id_unterlieger 7, giving {5, 7, 8, 9}. UNION discards
        /// repeated rows, which also ends the recursion on cycles.
        /// </summary>
        private void AnalysegebieteRekursivErmitteln(List<int> idsAnalysegebiete, DBFactory dbFactory)
        {
            string sql = $@"
WITH RECURSIVE flaechen AS 
( 
  SELECT 
    id, 
    id_unterlieger 
  FROM 
    eingangsdaten.t_flaechen f 
  WHERE 
    id IN ( {string.Join(", ", idsAnalysegebiete)} ) 

  UNION 

  SELECT 
    f.id, 
    f.id_unterlieger 
  FROM 
    flaechen t JOIN eingangsdaten.t_flaechen f 
               ON   t.id = f.id_unterlieger 
) 

SELECT DISTINCT 
  t.id 
FROM 
  flaechen t ";
            KantenOderAnalysegebieteRekursivErmitteln(sql, idsAnalysegebiete, dbFactory);
        }

        /// <summary>
        /// Replaces idsKanten with the start edges plus all edges upstream of them. An edge k joins
        /// when its id_knoten_unterlieger equals the id_knoten_oberlieger of an edge already found,
        /// e.g. from edge 10 with upstream node 3 to every edge ending at node 3. r.id &lt;&gt;
        /// k.id keeps an edge from matching itself.
        /// </summary>
        private void KantenRekursivErmitteln(List<int> idsKanten, DBFactory dbFactory)
        {
            string sql = $@"
WITH RECURSIVE kanten AS 
( 
  SELECT 
    id, 
    id_knoten_oberlieger 
  FROM 
    kkm_eingangsdaten.t_kanten 
  WHERE 
    id IN ( {string.Join(", ", idsKanten)} ) 

  UNION 

  SELECT 
    k.id, 
    k.id_knoten_oberlieger 
  FROM 
    kanten r JOIN kkm_eingangsdaten.t_kanten k 
             ON   r.id_knoten_oberlieger = k.id_knoten_unterlieger 
                  AND r.id <> k.id 
) 

SELECT DISTINCT 
  k.id 
FROM 
  kanten k  ";
            KantenOderAnalysegebieteRekursivErmitteln(sql, idsKanten, dbFactory);
        }


        /// <summary>
        /// Runs one of the recursive queries on a fresh connection built from the factory's
        /// connection string. The list is cleared only after the reader opened, so a failing query
        /// throws and leaves it untouched. The unboxing cast requires "id" to come back as a 32-bit
        /// integer.
        /// </summary>
        private void KantenOderAnalysegebieteRekursivErmitteln(string sql, List<int> idsElemente,
            DBFactory dbFactory)
        {
            using (DbConnection cn = dbFactory.m_DbFactory.CreateConnection())
            using (DbCommand cmd = cn.CreateCommand())
            {
                cn.ConnectionString = dbFactory.VerbindungsString;

                if (cn.State != ConnectionState.Open)
                    cn.Open();

                cmd.CommandText = sql;
                using (DbDataReader dr = cmd.ExecuteReader())
                {
                    idsElemente.Clear();
                    while (dr.Read()) { idsElemente.Add((int)dr["id"]); }
                }
            }
        }


        /// <summary>
        /// Clears segmenteAUs and maps each edge id found in t_kanten to its id_analysegebiet,
        /// using int.MinValue where that column is NULL. Ids absent from the table get no entry.
        /// Exceptions are not caught here.
        /// </summary>
        private void SetzeAUsZuKanten(List<int> segmente, Dictionary<int, int> segmenteAUs, DBFactory dbFactory)
        {
            string sql = $@"
SELECT 
  id, 
  id_analysegebiet 
FROM 
  kkm_eingangsdaten.t_kanten 
WHERE 
  id IN ( {string.Join(", ", segmente)} ) ";

            using (DbConnection cn = dbFactory.m_DbFactory.CreateConnection())
            using (DbCommand cmd = cn.CreateCommand())
            {
                cn.ConnectionString = dbFactory.VerbindungsString;

                if (cn.State != ConnectionState.Open)
                    cn.Open();

                cmd.CommandText = sql;
                using (DbDataReader dr = cmd.ExecuteReader())
                {
                    segmenteAUs.Clear();
                    while (dr.Read())
                    {
                        // ReSharper disable once UseIndexedProperty
                        segmenteAUs[dr.GetInt32(0)] = dr.IsDBNull(1) ? int.MinValue : dr.GetInt32(1);
                    }
                }
            }
        }

        /// <summary>
        /// Shows FormWerteAuswahl modally with multi-select. On OK, the comma-separated m_WerteAus
        /// is split into its parts, so a value containing a comma comes back as several items. The
        /// result is then a fixed-size array, on which Add throws. Any other result yields a new
        /// empty list.
        /// </summary>
        private IList<string> ZeigeAuswahlliste(IDictionary werte, string titel)
        {
            FormWerteAuswahl frmWerteAuswahl = new FormWerteAuswahl(m_FormHaupt);
            frmWerteAuswahl.m_WerteListe = werte;
            frmWerteAuswahl.m_SpaltenNamenListe = new List<string> { "Anzahl", "Variable" };
            frmWerteAuswahl.Text = titel;
            frmWerteAuswahl.m_MultiSelect = true;
            frmWerteAuswahl.m_fgEingabeVorschlaege = false;
            frmWerteAuswahl.ShowDialog();
            if (frmWerteAuswahl.DialogResult == DialogResult.OK)
            {
                return frmWerteAuswahl.m_WerteAus.Split(new[] { ',' });
            }

            return new List<string>();
        }

        /// <summary>
        /// Returns the matched text in square brackets, e.g. a match of "abc" gives "[abc]". The
        /// signature fits MatchEvaluator.
        /// </summary>
        private string SetzeWertInEckigeKlammern(Match Treffer)
        {
            return $"[{Treffer}]";
        }

        #endregion
    }
}
