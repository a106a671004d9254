/*
 * Runs the MoRE and KKM special functions for the main form, mostly by reading IDs from the grid's
 * selected rows and passing them to a MoRE calculation object or modal dialog. The pattern is
 * repeated: check the selection, find a column by its header with the inherited SpaltenIndex,
 * convert each selected cell, then start the calculation. After each dialog, the main form's
 * shared DBFactory is disposed and rebuilt from its saved provider and connection string. Two
 * export methods build SQL that quotes schema-qualified names for SQLite, then run it through a
 * cloned connection and ExcelXMLSchreiben. PlanungseinheitenErgebnisseBerechnen rewrites
 * planning-unit results in one transaction that the user must confirm.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using SYVELIO;
using syneVo;

namespace syneVo
{
    public partial class SonderfunktionenMoRE : Sonderfunktionen
    {
        /// <summary>
        /// Holds the flag passed to RechenstapelKopieren(bool); nothing here resets it, so it keeps
        /// the last value passed until the next call.
        /// </summary>
        private bool _istMethodeFuerKkm = false;

        /// <summary>
        /// Adds no state of its own; main form, function id, progress bar and label all go to the
        /// base class.
        /// </summary>
        public SonderfunktionenMoRE(FormHaupt frmHaupt, string FunktionsId, ToolStripProgressBar ProgBar, ToolStripLabel ProgLabel) : base(frmHaupt,FunktionsId, ProgBar, ProgLabel)
        {
        }

        /// <summary>
        /// Needs at least one selected row and a "LAWA-Nummer" column, and collects that column's
        /// cell text into a list. It then opens the load calculation dialog with that list and the
        /// shared database, and reconnects the main form afterwards. Returns false only on a failed
        /// precondition or conversion, and true whatever the user does in the dialog.
        /// </summary>
        public bool FrachtberechnungAusfuehren()
        {
            Dolmetscher Dol = m_FormHaupt.m_Dol;

            DataGridViewSelectedRowCollection SelRows = m_FormHaupt.m_DataGrid.SelectedRows;

            if (SelRows.Count == 0)
            {
                MeldungsFenster.Zeigen(Dol.Ueb("UDV", "keine Gütemessstellen ausgewählt!"));
                return false;
            }

            int SpaltenIndex = this.SpaltenIndex(m_FormHaupt.m_DataGrid, "LAWA-Nummer", true);
            // SpaltenIndex reports a missing column as -1, and every caller here treats -1 as a
            // failed precondition.
            if (SpaltenIndex == -1)
            {
                MeldungsFenster.Zeigen(Dol.Ueb("UDV", "kann Spalte 'LAWA-Nummer' nicht finden!"));
                return false;
            }

            // The list follows the order in which SelectedRows enumerates the rows, and that order
            // is the order the dialog receives.
            List<string> GmsList = new List<string>(SelRows.Count);

            foreach (DataGridViewRow D in SelRows)
            {
                try
                {
                    // A null cell makes ToString throw; the catch shows the exception and returns
                    // before any dialog opens, so a partial selection is never handed on.
                    GmsList.Add(D.Cells[SpaltenIndex].Value.ToString());
                }
                catch (Exception e)
                {
                    MeldungsFenster.Zeigen(e);
                    return false;
                }
            }

            MoRE.Rechenkern.FormFrachtBerechnung FrmFrBer = new MoRE.Rechenkern.FormFrachtBerechnung();
            
            // Datenbankverbindung darf weder für UDV, noch für MoRE nach dem Beenden noch bestehen
            // UDV benutzt auch alle 5 Minuten Verbindung
            string DbProv = m_FormHaupt.m_DB.Provider;
            // Provider and connection string are read before the dialog so the main connection can
            // be rebuilt from them after the shared object is disposed.
            string DbVerb = m_FormHaupt.m_DB.VerbindungsString;
            FrmFrBer.EinDB = (DBFactory)m_FormHaupt.m_DB;
            FrmFrBer.m_Dol = m_FormHaupt.m_Dol;

            foreach (string Gms in GmsList)
                FrmFrBer.EinGMSFeld.Add(Gms);

            // ShowDialog blocks until the form closes, and its result is ignored.
            FrmFrBer.ShowDialog();

            // The dialog worked on this same instance, so it is disposed and replaced rather than
            // reused. The return value of Verbinden is not checked here, so a failed reconnect is
            // not reported by this method.
            m_FormHaupt.m_DB.Dispose();
            m_FormHaupt.m_DB = new DBFactory();
            m_FormHaupt.m_DB.Verbinden(DbProv, DbVerb);

            return true;
        }

        /// <summary>
        /// Uses the same flow as FrachtberechnungAusfuehren, but reads numeric ids from the "Id
        /// Analysegebiet" column and opens the hierarchical calculation dialog. That dialog also
        /// receives the current user.
        /// </summary>
        public bool RechenkernAusfuehren()
        {
            Dolmetscher Dol = m_FormHaupt.m_Dol;

            DataGridViewSelectedRowCollection SelRows = m_FormHaupt.m_DataGrid.SelectedRows;

            if (SelRows.Count == 0)
            {
                MeldungsFenster.Zeigen(Dol.Ueb("UDV", "keine Analysegebiete ausgewählt!"));
                return false;
            }
            int SpaltenIndex = this.SpaltenIndex(m_FormHaupt.m_DataGrid, "Id Analysegebiet", true);
            if (SpaltenIndex == -1)
            {
                MeldungsFenster.Zeigen(Dol.Ueb("UDV", "kann Spalte 'Id Analysegebiet' nicht finden!"));
                return false;
            }

            List<long> EzgList = new List<long>(SelRows.Count);

            foreach (DataGridViewRow D in SelRows)
            {
                try
                {
                    // Convert.ToInt32 turns a null cell into 0 and adds it, whereas DBNull,
                    // non-numeric text or a value outside the int range throws and ends the method
                    // in the catch. Each int is widened to long for the list.
                    EzgList.Add(Convert.ToInt32(D.Cells[SpaltenIndex].Value));
                }
                catch (Exception e)
                {
                    MeldungsFenster.Zeigen(e);
                    return false;
                }
            }

            // This form takes the translator through its constructor, so no m_Dol property is set,
            // unlike the other two dialogs.
            MoRE.Rechenkern.FormRechenkernHierarchisch FrmRerHie = new MoRE.Rechenkern.FormRechenkernHierarchisch(m_FormHaupt.m_Dol);
            
            // Datenbankverbindung darf weder für UDV, noch für MoRE nach dem Beenden noch bestehen
            // UDV benutzt auch alle 5 Minuten Verbindung
            FrmRerHie.EinDB = (DBFactory)m_FormHaupt.m_DB;
            FrmRerHie.Anwender = m_FormHaupt.Anwender;
            foreach (long EzgNr in EzgList)
            {
                FrmRerHie.EinEzgFeld.Add(EzgNr);
            }
            FrmRerHie.ShowDialog();

            // Here the connection data is read after the dialog closes, just before Dispose, so
            // the reconnect uses whatever values the shared object holds at that moment.
            string DbProv = m_FormHaupt.m_DB.Provider;
            string DbVerb = m_FormHaupt.m_DB.VerbindungsString;
            m_FormHaupt.m_DB.Dispose();
            m_FormHaupt.m_DB = new DBFactory();
            m_FormHaupt.m_DB.Verbinden(DbProv, DbVerb);

            return true;
        }

        /// <summary>
        /// Uses the same selection and id conversion as RechenkernAusfuehren, but opens the
        /// balance-period dialog, which gets the translator through m_Dol instead of its
        /// constructor.
        /// </summary>
        public bool RechenkernBilanzzeitraumAusfuehren()
        {
            Dolmetscher Dol = m_FormHaupt.m_Dol;

            DataGridViewSelectedRowCollection SelRows = m_FormHaupt.m_DataGrid.SelectedRows;

            if (SelRows.Count == 0)
            {
                MeldungsFenster.Zeigen(Dol.Ueb("UDV", "keine Analysegebiete ausgewählt!"));
                return false;
            }
            int SpaltenIndex = this.SpaltenIndex(m_FormHaupt.m_DataGrid, "Id Analysegebiet", true);
            if (SpaltenIndex == -1)
            {
                MeldungsFenster.Zeigen(Dol.Ueb("UDV", "kann Spalte 'Id Analysegebiet' nicht finden!"));
                return false;
            }

            List<long> EzgList = new List<long>(SelRows.Count);

            foreach (DataGridViewRow D in SelRows)
            {
                try
                {
                    EzgList.Add(Convert.ToInt32(D.Cells[SpaltenIndex].Value));
                }
                catch (Exception e)
                {
                    MeldungsFenster.Zeigen(e);
                    return false;
                }
            }

            MoRE.Rechenkern.FormBilanzzeitraum FrmBilZ = new MoRE.Rechenkern.FormBilanzzeitraum();
       
            // Datenbankverbindung darf weder für UDV, noch für MoRE nach dem Beenden noch bestehen
            // UDV benutzt auch alle 5 Minuten Verbindung
            string DbProv = m_FormHaupt.m_DB.Provider;
            string DbVerb = m_FormHaupt.m_DB.VerbindungsString;
            FrmBilZ.EinDB = (DBFactory)m_FormHaupt.m_DB;
            FrmBilZ.m_Dol = m_FormHaupt.m_Dol;
            foreach (long EzgNr in EzgList)
            {
                FrmBilZ.EinEzgFeld.Add(EzgNr);
            }
            FrmBilZ.ShowDialog();

            m_FormHaupt.m_DB.Dispose();
            m_FormHaupt.m_DB = new DBFactory();
            m_FormHaupt.m_DB.Verbinden(DbProv, DbVerb);

            return true;
        }

        /// <summary>
        /// Builds the runoff tree, then computes total upstream areas. Each step receives only the
        /// provider and connection string, not the shared DBFactory, so the main connection is not
        /// rebuilt afterwards. A tree failure aborts with false. A failure in the upstream-area
        /// step is shown, but the success message still follows and the method returns true.
        /// </summary>
        public bool AbflussbaumRechnen()
        {
            System.Diagnostics.Stopwatch Watch = new System.Diagnostics.Stopwatch();
            // The stopwatch keeps running through both steps, so the reported time includes the
            // upstream-area calculation.
            Watch.Start();

            Dolmetscher Dol = m_FormHaupt.m_Dol;
            MoRE.Rechenkern.AbflussBaum AB= new MoRE.Rechenkern.AbflussBaum();
            AB.EinDbProvider = m_FormHaupt.m_DB.Provider;
            AB.EinSQLVerbindungsString = m_FormHaupt.m_DB.VerbindungsString;
            AB.Dolmetscher = m_FormHaupt.m_Dol;
            if (!AB.Rechnen())
            {
                MeldungsFenster.Zeigen(AB.AusStatus);
                return false;
            }

            //Oberlieger
            MoRE.Rechenkern.Oberlieger Obl = new MoRE.Rechenkern.Oberlieger();
            Obl.EinDbProvider = m_FormHaupt.m_DB.Provider;
            Obl.EinSQLVerbindungsString = m_FormHaupt.m_DB.VerbindungsString;
            if (!Obl.GesamtflächeRechnen())
            {
                MeldungsFenster.Zeigen(Obl.AusStatus);
            }

            // ElapsedMilliseconds / 1000 is integer division on a long, so seconds are truncated:
            // 2999 ms is reported as 2 seconds.
            MessageBox.Show(string.Format(Dol.Ueb("UDV", "Abflussbaum erfolgreich in {0} Sekunden gerechnet!"), Convert.ToInt32(Watch.ElapsedMilliseconds / 1000)), Dol.Ueb("UDV", "Mitteilung"), MessageBoxButtons.OK, MessageBoxIcon.Information);

            return true;
        }


        #region PlanungseinheitenErgebnisseBerechnen

        /// <summary>
        /// Replaces the planning-unit results of one result set by aggregating its area results.
        /// Requires exactly one selected row whose "Id" cell parses as an int. The delete, the
        /// aggregation insert and the derived-variable insert run in one transaction that is
        /// committed only if the user answers Yes to the final prompt.
        /// </summary>
        public bool PlanungseinheitenErgebnisseBerechnen()
        {
            string SQL;
            Dolmetscher Dol = m_FormHaupt.m_Dol;
            DBFactory DB = (DBFactory)(m_FormHaupt.m_DB);
            string SQLAlias = m_FormHaupt.m_SubSQLAlias;
            // For SQLite each schema-qualified name is wrapped in double quotes, so the dot is
            // part of one table name. For other systems the name stays unquoted, and the dot
            // separates schema and table.
            bool IstSqlite = (m_FormHaupt.m_DBMS == DBMS.SQLite);

            DataGridViewSelectedRowCollection SelRows = m_FormHaupt.m_DataGrid.SelectedRows;

            if (SelRows.Count != 1)
            {
                MeldungsFenster.Zeigen(Dol.Ueb("UDV", "Bitte wählen Sie genau einen Ergebnissatz aus!"));
                return false;
            }
            int SpaltenIndex = this.SpaltenIndex(m_FormHaupt.m_DataGrid, "Id", true);
            if (SpaltenIndex == -1)
            {
                MeldungsFenster.Zeigen(Dol.Ueb("UDV", "kann Spalte 'Id' nicht finden!"));
                return false;
            }
            int IdErgebnissatz = 0;
            if (!Int32.TryParse(SelRows[0].Cells[SpaltenIndex].Value.ToString(), out IdErgebnissatz))
            {
                MeldungsFenster.Zeigen(Dol.Ueb("UDV", "kann Id des Ergebnissatzes nicht erkennen!"));
                return false;
            }

            // Both the delete and the inserts below run in one transaction and become visible only
            // after the user confirms. If SQLAktion fails, the method calls TransaktionAbbrechen
            // and returns false.
            DB.TransaktionBeginnen();

            // Erstmal alle bestehenden Eintraege loeschen
            SQL = $"DELETE FROM {(IstSqlite ? "\"" : "")}ergebnisse.t_ergebnisse_planungseinheiten{(IstSqlite ? "\"" : "")} WHERE id_ergebnissatz = {IdErgebnissatz}";
            // Deleting first makes the method repeatable: running it twice for the same result set
            // leaves one set of rows, not duplicates.
            if (!DB.SQLAktion(SQL))
            {
                DB.TransaktionAbbrechen();
                return false;
            }

            // Sums two sources per variable, planning unit, year and balance period. Fully
            // contained analysis areas add their values unchanged, and partly contained ones add
            // value times a per-variable factor. Only variables of iwg_kategorie '2' whose
            // specification and balance quantity are both aggregable are used. In the partial
            // branch, a pair without a factor row for a variable contributes nothing. Example: one
            // full area with 40 and one partial area with 100 and factor 0.25 give the planning
            // unit 40 + 25 = 65. SQLAlias names the derived tables.
            SQL = $@"
INSERT INTO {(IstSqlite ? "\"" : "")}ergebnisse.t_ergebnisse_planungseinheiten{(IstSqlite ? "\"" : "")}
(id_var, id_flaeche, jahr, bilanz_zeitraum, id_ergebnissatz, wert)
SELECT 
  id_var, 
  id_planungseinheit, 
  jahr, 
  bilanz_zeitraum, 
  {IdErgebnissatz}, 
  SUM(wert) AS wert 
FROM 
  ( 
    SELECT 
      id_var, 
      id AS id_planungseinheit, 
      jahr, 
      bilanz_zeitraum, 
      wert 
    FROM 
      ( /* AUs, die vollständig in einer PE liegen */
        SELECT 
          e.id_var, 
          pe.id, 
          e.jahr, 
          e.bilanz_zeitraum, 
          SUM(e.wert) AS wert 
        FROM 
          {(IstSqlite ? "\"" : "")}eingangsdaten.t_planungseinheiten{(IstSqlite ? "\"" : "")} pe JOIN {(IstSqlite ? "\"" : "")}eingangsdaten.t_planungseinheiten_analysegebiete_vollstaendig{(IstSqlite ? "\"" : "")} pav 
                                               ON   pe.id = pav.id_planungseinheit 
                                               JOIN {(IstSqlite ? "\"" : "")}ergebnisse.t_ergebnisse{(IstSqlite ? "\"" : "")} e 
                                               ON   pav.id_analysegebiet = e.id_flaeche 
                                               JOIN (
                                                      SELECT 
                                                        m.id_var 
                                                      FROM 
                                                        {(IstSqlite ? "\"" : "")}metadaten.t_variablen_flaeche_zeit{(IstSqlite ? "\"" : "")} m JOIN {(IstSqlite ? "\"" : "")}metadaten.t_spezifikationen{(IstSqlite ? "\"" : "")} s 
                                                                                             ON   m.id_spezifikation = s.id 
                                                                                             JOIN {(IstSqlite ? "\"" : "")}metadaten.t_bilanzgroessen{(IstSqlite ? "\"" : "")} b 
                                                                                             ON   s.id_bilanzgroesse = b.id 
                                                      WHERE 
                                                            m.iwg_kategorie = '2' -- Endergebnisse 
                                                        AND s.aggregierbar IN ( 'true', '1' ) 
                                                        AND b.aggregierbar IN ( 'true', '1' ) 
                                                    ) eev 
                                               ON   e.id_var = eev.id_var 
        WHERE 
          e.id_ergebnissatz = {IdErgebnissatz}
        GROUP BY 
          e.id_var, 
          pe.id, 
          e.jahr, 
          e.bilanz_zeitraum 
      
        UNION 
        /* AUs, die teilweise in einer PE liegen */
        SELECT 
          e.id_var, 
          pe.id, 
          e.jahr, 
          e.bilanz_zeitraum, 
          SUM(e.wert * patf.faktor /*CAST(COALESCE(patf.faktor, 1.0) AS REAL)*/) AS wert 
        FROM 
          {(IstSqlite ? "\"" : "")}eingangsdaten.t_planungseinheiten{(IstSqlite ? "\"" : "")} pe JOIN {(IstSqlite ? "\"" : "")}eingangsdaten.t_planungseinheiten_analysegebiete_teilweise{(IstSqlite ? "\"" : "")} pat 
                                               ON   pe.id = pat.id_planungseinheit 
                                               JOIN {(IstSqlite ? "\"" : "")}ergebnisse.t_ergebnisse{(IstSqlite ? "\"" : "")} e 
                                               ON   pat.id_analysegebiet = e.id_flaeche 
                                               JOIN {(IstSqlite ? "\"" : "")}eingangsdaten.t_planungseinheiten_analysegebiete_teilweise_faktoren{(IstSqlite ? "\"" : "")} patf 
                                               ON   pat.id = patf.id_planungseinheit_analysegebiet_teilweise 
                                                    AND e.id_var = patf.id_var 
                                               JOIN (
                                                     SELECT 
                                                       m.id_var 
                                                     FROM 
                                                       {(IstSqlite ? "\"" : "")}metadaten.t_variablen_flaeche_zeit{(IstSqlite ? "\"" : "")} m JOIN {(IstSqlite ? "\"" : "")}metadaten.t_spezifikationen{(IstSqlite ? "\"" : "")} s 
                                                                                            ON   m.id_spezifikation = s.id 
                                                                                            JOIN {(IstSqlite ? "\"" : "")}metadaten.t_bilanzgroessen{(IstSqlite ? "\"" : "")} b 
                                                                                            ON   s.id_bilanzgroesse = b.id 
                                                     WHERE 
                                                           m.iwg_kategorie = '2' -- Endergebnisse 
                                                       AND s.aggregierbar IN ( 'true', '1' ) 
                                                       AND b.aggregierbar IN ( 'true', '1' ) 
                                                    ) eev 
                                               ON   e.id_var = eev.id_var 
        WHERE 
          e.id_ergebnissatz = {IdErgebnissatz}
        GROUP BY 
          e.id_var, 
          pe.id, 
          e.jahr, 
          e.bilanz_zeitraum 
      ) {SQLAlias}
  ) {SQLAlias} 
GROUP BY 
  id_var, 
  id_planungseinheit, 
  jahr, 
  bilanz_zeitraum ";

            if (!DB.SQLAktion(SQL))
            {
                DB.TransaktionAbbrechen();
                return false;
            }

            // The count is taken right after this insert, because DatensaetzeBetroffen is
            // overwritten by the next statement.
            int DsBetroffen = DB.DatensaetzeBetroffen;

            // jetzt noch die zusätzlichen Aggregierungen der Metadaten anwenden
            SQL = $@"
INSERT INTO {(IstSqlite ? "\"" : "")}ergebnisse.t_ergebnisse_planungseinheiten{(IstSqlite ? "\"" : "")}
( id_ergebnissatz, id_var, id_flaeche, jahr, bilanz_zeitraum, wert )
SELECT 
  erg.id_ergebnissatz,
  zv.id_endergebnis,
  erg.id_flaeche,
  erg.jahr,
  erg.bilanz_zeitraum,
  SUM(wert)
FROM
  {(IstSqlite ? "\"" : "")}ergebnisse.t_ergebnisse_planungseinheiten{(IstSqlite ? "\"" : "")} erg
  JOIN {(IstSqlite ? "\"" : "")}metadaten.t_planungseinheiten_aggregierung_zuordnung_variablen{(IstSqlite ? "\"" : "")} zv
  ON   zv.id_eintragspfad = erg.id_var
WHERE
  erg.id_ergebnissatz = {IdErgebnissatz}
GROUP BY
  1, 2, 3, 4, 5   
ORDER BY
  1, 2, 3, 4, 5";

            if (!DB.SQLAktion(SQL))
            {
                DB.TransaktionAbbrechen();
                return false;
            }

            DsBetroffen += DB.DatensaetzeBetroffen;
            // The count covers both inserts but not the deleted rows. Because the default button
            // is No, pressing Enter discards the changes, and No rolls back the delete as well.
            if (MessageBox.Show(string.Format(Dol.Ueb("UDV", "Sie beabsichtigen {0} Ergebnisse zu den Planungseinheiten in den Ergebnissatz zu übernehmen.\n\nMöchten Sie dies wirklich tun?"), DsBetroffen), Dol.Ueb("UDV", "MoRE"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
            {
                DB.TransaktionAbbrechen();
                return false;
            }

            DB.TransaktionBeenden();

            return true;
        }

        #endregion PlanungseinheitenErgebnisseBerechnen

        #region PlanungseinheitenErgebnisseAusgeben

        /// <summary>
        /// Exports planning-unit results for the result set and the variable-year pairs chosen in
        /// MoRE_Ergebnis_Variablen_Ermitteln, which fills its arguments by reference. alsCsv is
        /// passed to ErzeugeXlsOderCsv, which produces the file.
        /// </summary>
        public bool PlanungseinheitenErgebnisseAusgeben(bool alsCsv = false)
        {
            Dolmetscher Dol = m_FormHaupt.m_Dol;
            bool IstSqlite = (m_FormHaupt.m_DBMS == DBMS.SQLite);

            int IdErgebnissatz = -1;
            ArrayList EndErgFeld = new ArrayList();
            bool NurSummen = false;
            if (!MoRE_Ergebnis_Variablen_Ermitteln(ref IdErgebnissatz, ref NurSummen, ref EndErgFeld))
                return false;

            string SQL = string.Empty;

            // Column labels are translated and concatenated into the text before string.Format.
            // Then {0} becomes the variable-year filter, {1} the result set id, and {2} the SQLite
            // quote character or nothing.
            SQL = "SELECT   pe.kennung AS \"" + Dol.Ueb("UDV", "Planungseinheit Kennung") + "\",   pe.name AS \"" + Dol.Ueb("UDV", "Planungseinheit Name") + "\",   e.id_flaeche AS \"" + Dol.Ueb("UDV", "Planungseinheit Id") + "\",   vg.name AS \"" + Dol.Ueb("UDV", "Variable Name") + "\",   vfz.beschreibung AS \"" + Dol.Ueb("UDV", "Variable Beschreibung") + "\",   e.jahr AS \"" + Dol.Ueb("UDV", "Jahr") + "\",   e.wert AS \"" + Dol.Ueb("UDV", "Wert") + "\" FROM   {2}metadaten.t_variablen_gesamt{2} vg,   {2}metadaten.t_variablen_flaeche_zeit{2} vfz,   {2}ergebnisse.t_ergebnisse_planungseinheiten{2} e,   {2}eingangsdaten.t_planungseinheiten{2} pe WHERE       e.id_var = vg.id   AND e.id_flaeche = pe.id   AND e.id_ergebnissatz = {1}   AND vg.id = vfz.id_var   AND (         {0}       ) ORDER BY   vg.name,   e.id_flaeche,   e.jahr ";

            string Filter = string.Empty;
            string TmpSQl = "(vg.name = '{0}' AND e.jahr = {1})";
            // Each ArrayList element is cast to KeyValuePair<string, int> by the foreach; an
            // element of another type throws InvalidCastException.
            foreach (KeyValuePair<string, int> VarJahr in EndErgFeld)
            {
                // Single quotes in variable names are doubled so the name stays one SQL string
                // literal.
                Filter += string.Format(TmpSQl, VarJahr.Key?.Replace("'", "''"), VarJahr.Value) + " OR ";
            }
            // Removes the trailing " OR " (four characters): two pairs give "(…A…) OR (…B…)".
            Filter = Filter.Remove(Filter.Length - 4);

            SQL = string.Format(SQL,Filter,IdErgebnissatz,(IstSqlite)?"\"":"");

            SYVELIO.ExcelXMLSchreiben ExcXmlSchr = new SYVELIO.ExcelXMLSchreiben();

            try
            {
                DBFactory tmpDB = m_FormHaupt.m_DB;
                // The export runs on a cloned, separately connected factory, so it does not use
                // the main form's connection.
                ExcXmlSchr.EinDBFactory = tmpDB.Klonen();
                if (!ExcXmlSchr.EinDBFactory.Verbinden(tmpDB.Provider, tmpDB.VerbindungsString))
                    return false;
                // On non-SQLite systems this opens a transaction and raises work_mem with SET
                // LOCAL, which lasts only until that transaction ends.
                if (!IstSqlite)
                    ExcXmlSchr.EinDBFactory.SQLAktion("BEGIN; SET LOCAL work_mem = '512MB'; ");

                ExcXmlSchr.EinTabellenBlattName = Dol.Ueb("UDV", "planungseinheitbezogene Variablen");
                ExcXmlSchr.EinSQL = SQL;
                ExcXmlSchr.EinDateiName = Dol.Ueb("UDV", "Export_Ergebnisse.xls");
                return ErzeugeXlsOderCsv(ExcXmlSchr, alsCsv);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }
            finally
            {
                // The finally block ends that transaction with ROLLBACK on every path. The export
                // only reads, so the rollback discards only the memory setting.
                if (!IstSqlite)
                    ExcXmlSchr.EinDBFactory.SQLAktion("ROLLBACK; ");
            }
        }

        #endregion PlanungseinheitenErgebnisseAusgeben

        #region EmissionenNachBilanzzeitraumNachExcel

        /// <summary>
        /// Exports, for one result set, the average of each area's variable values over a balance
        /// period chosen in a dialog. Cancelling the dialog returns false. The result goes to XLS
        /// or CSV through the same cloned connection and transaction handling as
        /// PlanungseinheitenErgebnisseAusgeben.
        /// </summary>
        public bool EmissionenNachBilanzzeitraumNachExcel(bool alsCsv = false)
        {
            bool IstSqlite = (m_FormHaupt.m_DBMS == DBMS.SQLite);

            DataGridViewSelectedRowCollection SelRows = m_FormHaupt.m_DataGrid.SelectedRows;
            Dolmetscher Dol = m_FormHaupt.m_Dol;

            if (SelRows.Count != 1)
            {
                MeldungsFenster.Zeigen(Dol.Ueb("UDV", "bitte genau einen Ergebnissatz auswählen!"));
                return false;
            }

            int IndID = SpaltenIndex(m_FormHaupt.m_DataGrid, "Id", true);
            if (IndID == -1)
            {
                MeldungsFenster.Zeigen(Dol.Ueb("UDV", "kann Spalte 'ID' nicht finden!"));
                return false;
            }

            // Convert.ToInt16 accepts only ids from -32768 to 32767, and larger values throw
            // OverflowException.
            int IdErgebnissatz = Convert.ToInt16(SelRows[0].Cells[IndID].Value.ToString());

            MoRE.Rechenkern.FormEmissionenBilanzzeitraum frmBilanzZr = new MoRE.Rechenkern.FormEmissionenBilanzzeitraum();
            frmBilanzZr.EinDB = m_FormHaupt.m_DB;
            frmBilanzZr.EinErgebnisSatz = IdErgebnissatz;
            frmBilanzZr.m_Dol = m_FormHaupt.m_Dol;
            if (frmBilanzZr.ShowDialog() != DialogResult.OK)
                return false;

            // AusBilanzZeitraum is read as "label:from-to": splitting on ':' and taking the second
            // part, then splitting on '-', gives "Periode:2001-2005" → JahrVon 2001, JahrBis 2005.
            string[] Jahre = System.Text.RegularExpressions.Regex.Split(System.Text.RegularExpressions.Regex.Split(frmBilanzZr.AusBilanzZeitraum, ":")[1], "-");

            int JahrVon = Convert.ToInt16(Jahre[0]);
            int JahrBis = Convert.ToInt16(Jahre[1]);

            // AVG over e.jahr BETWEEN from and to (both inclusive): values 2, 4 and 6 in three
            // years give 4. The unit comes from a LEFT JOIN, so a variable with no unit entry
            // still appears, with an empty unit. Only variables with no balance period or a false
            // one are included. {4} prints the period as literal text.
            string SQL = @"
SELECT
  f.id AS ""{0}"",
  f.bezeichnung AS ""{1}"",
  vg.name AS ""{2}"",
  vfz.beschreibung AS ""{3}"",
  '{8}-{9}' AS ""{4}"",
  ma.wert AS ""{5}"",
  AVG(e.wert) AS ""{6}"" 
FROM 
  {7}ergebnisse.t_ergebnisse{7} e JOIN {7}metadaten.t_variablen_gesamt{7} vg 
                                  ON   e.id_var = vg.id 
                                  JOIN {7}metadaten.t_variablen_flaeche_zeit{7} vfz 
                                  ON   vg.id = vfz.id_var 
                                  LEFT JOIN {7}metadaten.t_auswahlfelder{7} ma
                                  ON        ma.thema = '{11}' 
                                            AND CAST(ma.schluessel AS TEXT) =  vfz.iwg_einheit 
                                  JOIN {7}eingangsdaten.t_flaechen{7} f 
                                  ON   e.id_flaeche = f.id 
WHERE 
      e.id_ergebnissatz = {10}
  AND e.jahr BETWEEN {8} AND {9}
  AND (vfz.bilanz_zeitraum IS NULL 
        OR 
       vfz.bilanz_zeitraum = {12})
GROUP BY 
  1, 2, 3, 4, 5, 6
ORDER BY 
  1, 2, 3 ";

            SQL = string.Format(SQL,
              Dol.Ueb("UDV", "Analysegebiet Id"),
              Dol.Ueb("UDV", "Analysegebiet Bezeichnung"),
              Dol.Ueb("UDV", "Variable Name"),
              Dol.Ueb("UDV", "Variable Beschreibung"),
              Dol.Ueb("UDV", "Bilanzzeitraum"),
              Dol.Ueb("UDV", "Einheit"),
              Dol.Ueb("UDV", "Mittelwert"),
              (IstSqlite ? "\"" : string.Empty),
              JahrVon,
              JahrBis,
              IdErgebnissatz,
              Dol.Ueb("Einheit")?.Replace("'", "''"),
              (IstSqlite ? "0" : "false"));

            SYVELIO.ExcelXMLSchreiben ExcXmlSchr = new SYVELIO.ExcelXMLSchreiben();
            try
            {
                DBFactory tmpDB = m_FormHaupt.m_DB;
                ExcXmlSchr.EinDBFactory = tmpDB.Klonen();
                if (!ExcXmlSchr.EinDBFactory.Verbinden(tmpDB.Provider, tmpDB.VerbindungsString))
                    return false;
                if (!IstSqlite)
                    ExcXmlSchr.EinDBFactory.SQLAktion("BEGIN; SET LOCAL work_mem = '512MB'; ");

                ExcXmlSchr.EinTabellenBlattName = Dol.Ueb("UDV", "Emissionen Bilanzzeitraum");
                ExcXmlSchr.EinSQL = SQL;
                ExcXmlSchr.EinDateiName = Dol.Ueb("UDV", "Export_Emissionen_Bilanzzeitraum.xls");
                return ErzeugeXlsOderCsv(ExcXmlSchr, alsCsv);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }
            finally
            {
                if (!IstSqlite)
                    ExcXmlSchr.EinDBFactory.SQLAktion("ROLLBACK; ");
            }
        }

        #endregion EmissionenNachBilanzzeitraumNachExcel

        /// <summary>
        /// Builds the node-edge runoff tree from the provider and connection string. A failure only
        /// shows the status text, and the method returns true either way.
        /// </summary>
        public bool KKMAbflussbaumRechnen()
        {
            MoRE.KKM_Rechenkern.KKM_AbflussBaum KKM_AB = new MoRE.KKM_Rechenkern.KKM_AbflussBaum();
            KKM_AB.EinDbProvider = m_FormHaupt.m_DB.Provider;
            KKM_AB.EinSQLVerbindungsString = m_FormHaupt.m_DB.VerbindungsString;
            KKM_AB.EinDol = m_FormHaupt.m_Dol;
            if (!KKM_AB.Rechnen())
                SYVELIO.MeldungsFenster.Zeigen(KKM_AB.AusStatus);

            return true;
        }

        /// <summary>
        /// Collects integer ids from the "Id" column of the selected edges and computes upstream
        /// objects for them as object type Kante. As in KKMAbflussbaumRechnen, a failed calculation
        /// is shown but still returns true.
        /// </summary>
        public bool KKMOberliegerAusKanten()
        {
            Dolmetscher Dol = m_FormHaupt.m_Dol;

            DataGridViewSelectedRowCollection SelRows = m_FormHaupt.m_DataGrid.SelectedRows;

            if (SelRows.Count == 0)
            {
                MeldungsFenster.Zeigen(Dol.Ueb("UDV", "keine Kanten ausgewählt!"));
                return false;
            }

            int IdxId = SpaltenIndex(m_FormHaupt.m_DataGrid, "Id", true);
            if (IdxId == -1)
            {
                MeldungsFenster.Zeigen(Dol.Ueb("UDV", "kann Spalte 'Id' nicht finden!"));
                return false;
            }

            List<int> ObjFeld = new List<int>(SelRows.Count);

            foreach (DataGridViewRow Row in SelRows)
            {
                try
                {
                    ObjFeld.Add(Convert.ToInt32(Row.Cells[IdxId].Value));
                }
                catch (Exception e)
                {
                    MeldungsFenster.Zeigen(e);
                    return false;
                }
            }

            MoRE.KKM_Rechenkern.KKM_OberliegerErmitteln klObLieger = new MoRE.KKM_Rechenkern.KKM_OberliegerErmitteln();
            klObLieger.EinDbProvider = m_FormHaupt.m_DB.Provider;
            klObLieger.EinSQLVerbindungsString = m_FormHaupt.m_DB.VerbindungsString;
            klObLieger.EinObjTyp = MoRE.KKM_Rechenkern.KKM_OberliegerErmitteln.ObjektTyp.Kante;
            klObLieger.EinObjIds = ObjFeld;
            if (!klObLieger.Rechnen())
            {
                MeldungsFenster.Zeigen(klObLieger.AusStatus);
            }

            return true;
        }

        /// <summary>
        /// Does the same as KKMOberliegerAusKanten, but for selected nodes, with object type
        /// Knoten.
        /// </summary>
        public bool KKMOberliegerAusKnoten()
        {

            Dolmetscher Dol = m_FormHaupt.m_Dol;

            DataGridViewSelectedRowCollection SelRows = m_FormHaupt.m_DataGrid.SelectedRows;

            if (SelRows.Count == 0)
            {
                MeldungsFenster.Zeigen(Dol.Ueb("UDV", "keine Knoten ausgewählt!"));
                return false;
            }

            int IdxId = SpaltenIndex(m_FormHaupt.m_DataGrid, "Id", true);
            if (IdxId == -1)
            {
                MeldungsFenster.Zeigen(Dol.Ueb("UDV", "kann Spalte 'Id' nicht finden!"));
                return false;
            }

            List<int> ObjFeld = new List<int>(SelRows.Count);

            foreach (DataGridViewRow Row in SelRows)
            {
                try
                {
                    ObjFeld.Add(Convert.ToInt32(Row.Cells[IdxId].Value));
                }
                catch (Exception e)
                {
                    MeldungsFenster.Zeigen(e);
                    return false;
                }
            }

            MoRE.KKM_Rechenkern.KKM_OberliegerErmitteln klObLieger = new MoRE.KKM_Rechenkern.KKM_OberliegerErmitteln();
            klObLieger.EinDbProvider = m_FormHaupt.m_DB.Provider;
            klObLieger.EinSQLVerbindungsString = m_FormHaupt.m_DB.VerbindungsString;
            klObLieger.EinObjTyp = MoRE.KKM_Rechenkern.KKM_OberliegerErmitteln.ObjektTyp.Knoten;
            klObLieger.EinObjIds = ObjFeld;
            if (!klObLieger.Rechnen())
            {
                MeldungsFenster.Zeigen(klObLieger.AusStatus);
            }

            return true;
        }

        /// <summary>
        /// Derives the object type from the open table's id. The nodes table selects Knoten, and
        /// every other table, including the segments table, keeps the default Kante.
        /// </summary>
        public bool KKMRechenkernAusfuehren()
        {
            Dolmetscher Dol = m_FormHaupt.m_Dol;

            MoRE.KKM_Rechenkern.ObjektTyp ObjErgKnot = MoRE.KKM_Rechenkern.ObjektTyp.Kante;
            //Kante "Knoten-Kanten-Modell > Gewässersegmente"
            if (m_FormHaupt.m_TabellenInfo.Id == "Knoten-Kanten-Modell > Gewässerknoten")
            {
                ObjErgKnot = MoRE.KKM_Rechenkern.ObjektTyp.Knoten;
            }
            else if (m_FormHaupt.m_TabellenInfo.Id == "Knoten-Kanten-Modell > Gewässersegmente")
            {
                ObjErgKnot = MoRE.KKM_Rechenkern.ObjektTyp.Kante;
            }

            DataGridViewSelectedRowCollection SelRows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (SelRows.Count == 0)
            {
                MeldungsFenster.Zeigen(Dol.Ueb("UDV", "keine Objekte ausgewählt!"));
                return false;
            }

            int SpaltenIndex = this.SpaltenIndex(m_FormHaupt.m_DataGrid, "Id", true);
            if (SpaltenIndex == -1)
            {
                MeldungsFenster.Zeigen(Dol.Ueb("UDV", "kann Spalte 'ID' nicht finden!"));
                return false;
            }

            // Each id is paired with the chosen object type, so one run covers only nodes or only
            // edges.
            List<int> EzgList = new List<int>(SelRows.Count);

            foreach (DataGridViewRow D in SelRows)
            {
                try
                {
                    EzgList.Add(Convert.ToInt32(D.Cells[SpaltenIndex].Value));
                }
                catch (Exception e)
                {
                    MeldungsFenster.Zeigen(e);
                    return false;
                }
            }

            MoRE.KKM_Rechenkern.FormKKM_RechenkernHierarchisch FrmRerHie = new MoRE.KKM_Rechenkern.FormKKM_RechenkernHierarchisch(m_FormHaupt.m_Dol);

            FrmRerHie.EinDB = m_FormHaupt.m_DB;
            foreach (int O in EzgList)
                FrmRerHie.EinObjektFeld.Add(new MoRE.KKM_Rechenkern.KKM_Rechenkern.ObjektInfo(ObjErgKnot, O));
            // The dialog shares the main factory, so the same dispose-and-reconnect sequence
            // follows it.
            FrmRerHie.ShowDialog();

            string DbProv = m_FormHaupt.m_DB.Provider;
            string DbVerb = m_FormHaupt.m_DB.VerbindungsString;
            m_FormHaupt.m_DB.Dispose();
            m_FormHaupt.m_DB = new DBFactory();
            m_FormHaupt.m_DB.Verbinden(DbProv, DbVerb);

            return true;
        }


        /// <summary>
        /// Stores the KKM flag in the field before delegating, so the parameterless overload runs
        /// with it set.
        /// </summary>
        public bool RechenstapelKopieren(bool fuerKkm)
        {
            _istMethodeFuerKkm = fuerKkm;
            return RechenstapelKopieren();
        }
    }
}
