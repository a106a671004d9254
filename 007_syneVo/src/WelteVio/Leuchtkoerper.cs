/*
 * Records a lamp body change for each lamp selected in the main form's grid. For each selected row
 * it reads the ID and looks up the lamp's master data together with its latest recorded change
 * date. It then inserts a new change row that copies that data and carries today's date. All
 * inserts share one transaction. The user is asked before entering a change older than the latest
 * one, on a duplicate-key error, and once more before committing; cancelling at any of these
 * points ends the whole run.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;

using SYVELIO;

namespace WelteVio {
    /// <summary>
    /// Keeps only the main form, from which it takes the current mode, the grid selection, the
    /// database factory and the connection string.
    /// </summary>
    public class Leuchtkoerper {
        private syneVo.FormHaupt m_FormHaupt;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="FormHauptEin"></param>
        public Leuchtkoerper(syneVo.FormHaupt FormHauptEin) {
            m_FormHaupt = FormHauptEin;
        }

        /// <summary>
        /// Returns true when the mode is not write mode (after a message), when no change was
        /// created, or after a commit. Returns false when nothing is selected, the ID column is
        /// missing, the user cancels, or an error occurs.
        /// </summary>
        public bool WechselDurchfuehren() {
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben) {
                MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }
            DataGridViewSelectedRowCollection Zeilen = m_FormHaupt.m_DataGrid.SelectedRows;
            if (Zeilen.Count == 0) {
                MeldungsFenster.Zeigen("Bitte wählen Sie mindestens eine Leuchte!");
                return false;
            }
            // A result of -1 means the column was not found; any other value indexes the cells of
            // each selected row.
            int SpaltenIndex = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ID", true);
            if (SpaltenIndex == -1) {
                MeldungsFenster.Zeigen("kann Spalte 'Id' nicht finden!");
                return false;
            }
            // Declared outside the try so both catch blocks can reach the transaction.
            DbTransaction TransaktionsObjekt = null;
            try {
                using (DbConnection ConnectionObjekt = m_FormHaupt.m_DB.m_DbFactory.CreateConnection()) {
                    using (DbCommand SelectLampenCommand = m_FormHaupt.m_DB.m_DbFactory.CreateCommand())
                    using (DbCommand InsertCommand = m_FormHaupt.m_DB.m_DbFactory.CreateCommand()) {
                        ConnectionObjekt.ConnectionString = m_FormHaupt.m_DB.VerbindungsString;
                        ConnectionObjekt.Open();
                        // Both commands are bound to this one transaction, so the inserts of the
                        // whole loop are committed together or not at all.
                        using (TransaktionsObjekt = ConnectionObjekt.BeginTransaction()) {
                            // ----------------------------------------------------------------------
                            // dh das Select vorbereiten mit Lese des letzten Datums
                            SelectLampenCommand.Connection = ConnectionObjekt;
                            SelectLampenCommand.Transaction = TransaktionsObjekt;
                            // The LEFT JOIN with the grouped subquery adds at most one DATUM per
                            // lamp, the latest change date; a lamp without any change still
                            // returns a row, with DATUM null.
                            SelectLampenCommand.CommandText = @"
SELECT 
  l.nummer, 
  l.fabrikat, 
  l.leuchtentyp, 
  l.ausleuchtung, 
  l.lichtpunkthoehe, 
  l.baujahr_leuchte, 
  w.datum 
FROM 
  t_strom_leuchten l LEFT JOIN (
                                SELECT 
                                  id_leuchte, 
                                  MAX(datum) AS datum 
                                FROM 
                                  t_strom_leuchten_lkwechsel w 
                                GROUP BY 
                                  id_leuchte 
                               ) w 
                     ON        l.id = w.id_leuchte 
WHERE 
  id = :id ";
                            // The parameter is created once and only its value changes per
                            // selected row.
                            DbParameter ParameterSelectId = SelectLampenCommand.CreateParameter();
                            ParameterSelectId.ParameterName = "id";
                            ParameterSelectId.DbType = DbType.String;
                            SelectLampenCommand.Parameters.Add(ParameterSelectId);

                            // ----------------------------------------------------------------------
                            // dh den Insert vorbereiten
                            InsertCommand.Connection = ConnectionObjekt;
                            InsertCommand.Transaction = TransaktionsObjekt;
                            // The key is generated on the server, and TRUNC drops the time part,
                            // so the stored date is a plain day.
                            InsertCommand.CommandText =
@"
INSERT INTO t_strom_leuchten_lkwechsel
( id, id_leuchte, fabrikat, 
  leuchtentyp, ausleuchtung, lichtpunkthoehe, baujahr_leuchte, 
  datum ) 
VALUES (RAWTOHEX(SYS_GUID()), :id_leuchte, :fabrikat, 
        :leuchtentyp, :ausleuchtung, :lichtpunkthoehe, :baujahr_leuchte, 
        TRUNC(:datum) ) ";
                            DbParameter ParameterIdLeuchte = InsertCommand.CreateParameter();
                            ParameterIdLeuchte.ParameterName = "id_leuchte";
                            ParameterIdLeuchte.DbType = DbType.String;
                            InsertCommand.Parameters.Add(ParameterIdLeuchte);
                            DbParameter ParameterFabrikat = InsertCommand.CreateParameter();
                            ParameterFabrikat.ParameterName = "fabrikat";
                            ParameterFabrikat.DbType = DbType.String;
                            InsertCommand.Parameters.Add(ParameterFabrikat);
                            DbParameter ParameterLeuchtentyp = InsertCommand.CreateParameter();
                            ParameterLeuchtentyp.ParameterName = "leuchtentyp";
                            ParameterLeuchtentyp.DbType = DbType.String;
                            InsertCommand.Parameters.Add(ParameterLeuchtentyp);
                            DbParameter ParameterAusleuchtung = InsertCommand.CreateParameter();
                            ParameterAusleuchtung.ParameterName = "ausleuchtung";
                            ParameterAusleuchtung.DbType = DbType.String;
                            InsertCommand.Parameters.Add(ParameterAusleuchtung);
                            DbParameter ParameterLichtpunkthoehe = InsertCommand.CreateParameter();
                            ParameterLichtpunkthoehe.ParameterName = "lichtpunkthoehe";
                            ParameterLichtpunkthoehe.DbType = DbType.Decimal;
                            InsertCommand.Parameters.Add(ParameterLichtpunkthoehe);
                            DbParameter ParameterBaujahr_Leuchte = InsertCommand.CreateParameter();
                            ParameterBaujahr_Leuchte.ParameterName = "baujahr_leuchte";
                            ParameterBaujahr_Leuchte.DbType = DbType.Int32;
                            InsertCommand.Parameters.Add(ParameterBaujahr_Leuchte);
                            DbParameter ParameterDatum = InsertCommand.CreateParameter();
                            ParameterDatum.ParameterName = "datum";
                            ParameterDatum.DbType = DbType.Date;
                            // Set once before the loop, so every row inserted in this run gets the
                            // same day.
                            ParameterDatum.Value = DateTime.Now;
                            InsertCommand.Parameters.Add(ParameterDatum);
                            // ----------------------------------------------------------------------
                            // hier Datensätze selektieren und inserten
                            int AnzahlLeuchtkoerperWechsel = 0;
                            foreach (DataGridViewRow Zeile in Zeilen) {
                                string Id = Zeile.Cells[SpaltenIndex].Value.ToString();
                                // The same ID drives both the lookup and the insert.
                                ParameterSelectId.Value = ParameterIdLeuchte.Value = Id;
                                // The lamp number is used only in the dialog texts and stays 0
                                // when the column is null.
                                int nummer = 0;
                                using (DbDataReader SelectReader = SelectLampenCommand.ExecuteReader()) {
                                    // If the ID finds no row, nothing is inserted or counted for
                                    // it, and no message is shown.
                                    if (SelectReader.Read()) {
                                        if (!SelectReader.IsDBNull(SelectReader.GetOrdinal("NUMMER"))) {
                                            nummer = int.Parse(SelectReader["NUMMER"].ToString());
                                        }
                                        else {
                                            nummer = 0;
                                        }
                                        // If DATUM cannot be parsed from its string form, the date
                                        // check is skipped. Days truncates toward zero. With now
                                        // at 10:00 and a latest change two days ahead at 00:00,
                                        // the difference is -38 hours, Days is -1, and the dialog
                                        // says 1 day. A latest change on the next day gives -14
                                        // hours, Days is 0, and no dialog appears.
                                        if (!SelectReader.IsDBNull(SelectReader.GetOrdinal("DATUM")) && DateTime.TryParse(SelectReader["DATUM"].ToString(), out DateTime letztesDatum)) {
                                            TimeSpan DatumDifferenz = DateTime.Now - letztesDatum;
                                            if (DatumDifferenz.Days < 0) {
                                                DialogResult Antwort = MessageBox.Show(string.Format("Der letzte Wechsel bei der Leuchte {0} ist {1} Tag{2} jünger als der, den Sie eintragen wollen.", nummer, -DatumDifferenz.Days, -DatumDifferenz.Days == 1 ? "" : "e"), "Leuchtkörperwechsel", MessageBoxButtons.YesNoCancel);
                                                // No skips only this lamp, Yes falls through to the
                                                // insert, and Cancel throws so that the catch below
                                                // handles the whole run.
                                                if (Antwort == DialogResult.No) {
                                                    continue;
                                                }
                                                if (Antwort == DialogResult.Cancel) {
                                                    throw new OperationCanceledException("Abbruch durch Benutzer");
                                                }
                                            }
                                        }
                                        // soll auch mit 'null' funktionieren, dann fehlen sicher noch Unterlagen
                                        if (!SelectReader.IsDBNull(SelectReader.GetOrdinal("FABRIKAT"))) {
                                            ParameterFabrikat.Value = SelectReader.GetString(SelectReader.GetOrdinal("FABRIKAT"));
                                        }
                                        else {
                                            ParameterFabrikat.Value = DBNull.Value;
                                        }
                                        if (!SelectReader.IsDBNull(SelectReader.GetOrdinal("LEUCHTENTYP"))) {
                                            ParameterLeuchtentyp.Value = SelectReader.GetString(SelectReader.GetOrdinal("LEUCHTENTYP"));
                                        }
                                        else {
                                            ParameterLeuchtentyp.Value = DBNull.Value;
                                        }
                                        if (!SelectReader.IsDBNull(SelectReader.GetOrdinal("AUSLEUCHTUNG"))) {
                                            ParameterAusleuchtung.Value = SelectReader.GetString(SelectReader.GetOrdinal("AUSLEUCHTUNG"));
                                        }
                                        else {
                                            ParameterAusleuchtung.Value = DBNull.Value;
                                        }
                                        if (!SelectReader.IsDBNull(SelectReader.GetOrdinal("LICHTPUNKTHOEHE"))) {
                                            ParameterLichtpunkthoehe.Value = SelectReader.GetDecimal(SelectReader.GetOrdinal("LICHTPUNKTHOEHE"));
                                        }
                                        else {
                                            ParameterLichtpunkthoehe.Value = DBNull.Value;
                                        }
                                        if (!SelectReader.IsDBNull(SelectReader.GetOrdinal("BAUJAHR_LEUCHTE"))) {
                                            ParameterBaujahr_Leuchte.Value = SelectReader.GetInt32(SelectReader.GetOrdinal("BAUJAHR_LEUCHTE"));
                                        }
                                        else {
                                            ParameterBaujahr_Leuchte.Value = DBNull.Value;
                                        }
                                        try {
                                            // ExecuteNonQuery returns the number of affected rows,
                                            // so each successful insert adds one to the count.
                                            AnzahlLeuchtkoerperWechsel += InsertCommand.ExecuteNonQuery();
                                        }
                                        catch (Exception Fehler) {
                                            // A duplicate key is recognized by the Oracle error
                                            // code in the message text. Any other error is
                                            // rethrown to the outer catch.
                                            if (Fehler.Message.Contains("ORA-00001")) {
                                                if (MessageBox.Show(string.Format("Vermutlich gibt es bei der Leuchte {0} bereits einen Leuchtkörperwechsel an dem Datum, welches Sie eintragen wollen.\r\nDies ist leider nicht möglich. Wollen Sie mit den restlichen Leuchten fortfahren?", nummer), "Leuchtkörperwechsel", MessageBoxButtons.YesNo) == DialogResult.Yes) {
                                                    // Yes moves on to the next lamp inside the same open
                                                    // transaction; No throws as a cancellation.
                                                    continue;
                                                }
                                                throw new OperationCanceledException("Abbruch durch Benutzer");
                                            }
                                            throw;
                                        }
                                    }
                                }
                            }
                            // With no inserts the method returns without calling Commit, and the
                            // using block disposes the transaction.
                            if (AnzahlLeuchtkoerperWechsel == 0) {
                                MessageBox.Show("Keine Leuchtkörperwechsel erzeugt");
                                return true;
                            }
                            // For example, 3 gives "Für 3 Leuchten …" and 1 gives "Für 1 Leuchte
                            // …".
                            string BestaetigungsString = string.Format("Für {0} Leuchte{1} Leuchtkörperwechsel erzeugt.", AnzahlLeuchtkoerperWechsel, AnzahlLeuchtkoerperWechsel == 1 ? "" : "n");
                            BestaetigungsString = string.Format("{0}{1}Möchten Sie fortfahren?", BestaetigungsString, Environment.NewLine);
                            // No throws a cancellation, so the inserts are not committed.
                            if (MessageBox.Show(BestaetigungsString, "Leuchtkörperwechsel", MessageBoxButtons.YesNo) == DialogResult.No) {
                                throw new OperationCanceledException("Abbruch durch Benutzer");
                            }
                            // Commit is reached only after the user has confirmed the count.
                            TransaktionsObjekt.Commit();
                        } // end TransaktionsObjekt
                    } // end SelectLampenCommand, InsertCommand
                } // end ConnectionObjekt
                // Reached after a commit, or after the early return for zero changes has already
                // left the method.
                return true;
            }
            catch (OperationCanceledException) {
                // A cancellation from any of the dialogs ends here, returning false without a
                // further message.
                if (TransaktionsObjekt != null && TransaktionsObjekt.Connection != null) {
                    TransaktionsObjekt.Rollback();
                }
                return false;
            }
            catch (Exception ex) {
                // Covers rethrown insert errors as well as connection, lookup and parse failures.
                if (TransaktionsObjekt != null && TransaktionsObjekt.Connection != null) {
                    TransaktionsObjekt.Rollback();
                }
                // Only the exception text is shown to the user.
                MeldungsFenster.Zeigen(ex.Message);
                return false;
            }
            finally {
                // Runs for every path that entered the try. It does not run for the early returns
                // on the mode, selection and column checks.
                m_FormHaupt.m_DataGrid.Refresh();
            }
        }
    }
}
