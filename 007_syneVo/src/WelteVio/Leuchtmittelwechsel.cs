/*
 * Records lamp replacements for the luminaires selected in the main form's grid, and copies one
 * replacement's values to the clipboard so they can be applied to other luminaires. The two
 * writing methods follow the same path. They check that the form is in write mode and that rows
 * are selected, find the ID column, and open one connection with one transaction. For each row
 * they read the luminaire's number and its last replacement date, and ask the user first when that
 * date is close. They insert one replacement row per luminaire and commit only after a final
 * confirmation. WechselInZwischenablage has to run before WechselUebertragen, because the second
 * method reads the object the first one placed on the clipboard under the nested class's name.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Windows.Forms;

using SYVELIO;
using System.Globalization;
using DevExpress.XtraEditors;

namespace WelteVio
{
    /// <summary>
    /// Holds the three replacement actions. Each one works on the shared main form: its mode, its
    /// data grid, its database factory and its connection string.
    /// </summary>
    public class Leuchtmittel
    {
        /// <summary>
        /// The main form passed to the constructor. Every method reads the current mode, the
        /// selected grid rows and the database access from it, and none of them works without it.
        /// </summary>
        private syneVo.FormHaupt m_FormHaupt;

        /// <summary>
        /// Stores the form for later calls and does no other work. The form is not checked for
        /// null, so a null form only fails when an action runs.
        /// </summary>
        public Leuchtmittel(syneVo.FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
        }

        /// <summary>
        /// Hilfsklasse für den Austausch des Leuchtmittelwechsels.
        /// </summary>
        #region internal class LeuchtmittelWechsel

        /// <summary>
        /// Hilfsklasse für den Austausch des Leuchtmittelwechsels.
        /// </summary>
        [Serializable]
        internal class LeuchtmittelWechsel
        {
            /// <summary>
            /// Carries the values copied from the "… neu" columns, the date, the remarks and the
            /// rotation flag of one replacement record. Its fields are public so that the clipboard
            /// can carry the whole [Serializable] object between the copy and the paste methods.
            /// </summary>
            public string Leuchtmittel;
            /// <summary>
            /// Set to 0 when the grid text does not parse as an integer.
            /// </summary>
            public int AnzahlLeuchtmittel;
            public int Wattage;
            public string Sockel;
            /// <summary>
            /// Only the date part counts later, because the insert wraps it in TRUNC. It is
            /// DateTime.MinValue when the grid text did not parse.
            /// </summary>
            public DateTime Datum;
            public string Bemerkung;
            /// <summary>
            /// Stores the grid cell's text as it is, and WechselUebertragen inserts it unchanged
            /// into turnus_wechsel.
            /// </summary>
            public string TurnusWechsel;
        }

        #endregion

        /// <summary>
        /// Leuchtmittel der ausgewählten/gefilterten Leuchten wechseln, 
        /// mit Nachfrage bei einem Wechsel innerhalb der letzten 1278 Tage
        /// </summary>
        #region public bool WechselDurchfuehren(bool istTurnusWechsel)

        /// <summary>
        /// Leuchtmittel der ausgewählten/gefilterten Leuchten wechseln, 
        /// mit Nachfrage bei einem Wechsel innerhalb der letzten 1278 Tage
        /// </summary>
        public bool WechselDurchfuehren(bool istTurnusWechsel)
        {
            // Outside write mode the method shows a message and returns true. A true result
            // therefore does not by itself mean that rows were written.
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }

            // Only the rows in SelectedRows are processed. An empty selection ends the method with
            // false before any database work.
            DataGridViewSelectedRowCollection LeuchtenRows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (LeuchtenRows.Count == 0)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie mindestens eine Leuchte!");
                return false;
            }

            // Spalte 'Id' finden
            int SpaltenId = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ID", true);
            // SpaltenIndex returns -1 when the column is missing. Each row's value in this column
            // is the luminaire key that both SQL commands use.
            if (SpaltenId == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen("kann Spalte 'Id' nicht finden!");
                return false;
            }

            int SpaltenIndex;
            // This column only feeds the count of rows without a current lamp just below. The
            // values inserted later come from the database, not from this grid column.
            if ((SpaltenIndex = syneVo.Sonderfunktionen.SpaltenIndex(
                m_FormHaupt, "Leuchtmittel - aktuell", true)) == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen("kann Spalte 'Leuchtmittel - aktuell' nicht finden!");
                return false;
            }

            // Counts the selected rows whose current-lamp cell is empty. For example, with 5 rows
            // selected and 2 of them empty, the question names 2 luminaires. Answering Yes still
            // processes those 2 rows, and their missing values are inserted as DBNull.
            int LeereZeilen = 0;
            foreach (DataGridViewRow row in LeuchtenRows)
            {
                if (string.IsNullOrEmpty(row.Cells[SpaltenIndex].Value.ToString()))
                {
                    ++LeereZeilen;
                }
            }

            if (LeereZeilen > 0)
            {
                if (MessageBox.Show(string.Format("Auswahl enthält {0} Leuchten ohne Angabe" +
                    " zum Leuchtmittel!\nMöchten Sie dennoch fortfahren?", LeereZeilen),
                    "Leuchtmittelwechsel", MessageBoxButtons.YesNo) == DialogResult.No) return false;
            }

            // Transaktion anlegen
            DbTransaction transaction = null;

            // Two separate catch blocks split user cancellation from other errors, and both roll
            // back. The finally block refreshes the grid on every exit from this try, including
            // the early return when nothing was inserted.
            try
            {
                // All three objects come from the form's provider factory and are disposed in
                // reverse order when the block ends. The insert and the lookup share this one
                // connection.
                using (DbConnection conLeuchte = m_FormHaupt.m_DB.m_DbFactory.CreateConnection())
                using (DbCommand cmdLeuchte = m_FormHaupt.m_DB.m_DbFactory.CreateCommand())
                using (DbCommand cmdReplaceLM = m_FormHaupt.m_DB.m_DbFactory.CreateCommand())
                {
                    // The connection string has to be set before Open, because the factory returns
                    // an unconfigured connection.
                    conLeuchte.ConnectionString = m_FormHaupt.m_DB.VerbindungsString;
                    conLeuchte.Open();

                    // The transaction is assigned to the variable declared outside the try so the
                    // catch blocks can roll it back. If no Commit is reached, the using block
                    // disposes the transaction without committing it.
                    using (transaction = conLeuchte.BeginTransaction())
                    {
                        // Leuchte mit Datum des letzten Wechsels laden
                        cmdLeuchte.Connection = conLeuchte;
                        // Returns the luminaire's current lamp data together with the date of its
                        // newest replacement. The LEFT JOIN against the grouped MAX(datum) still
                        // returns the luminaire when it has no replacement yet; DATUM is then null
                        // and no question is asked.
                        cmdLeuchte.CommandText = @"
SELECT 
  l.nummer, 
  l.leuchtmittel_aktuell, 
  l.leuchtmittel_anzahl_aktuell, 
  l.wattage_aktuell, 
  l.wattage_reduziert_aktuell, 
  l.sockel_aktuell, 
  w.datum 
FROM 
  t_strom_leuchten l LEFT JOIN (
                                SELECT 
                                  id_leuchte, 
                                  MAX(datum) AS datum 
                                FROM 
                                  t_strom_leuchten_lmwechsel w 
                                GROUP BY 
                                  id_leuchte 
                               ) w 
                     ON        l.id = w.id_leuchte 
WHERE 
  id = :id ";

                        // One ID parameter is created once and given a new value for each row, so
                        // the command text is set up only once.
                        DbParameter parameter = cmdLeuchte.CreateParameter();
                        parameter.ParameterName = "id";
                        parameter.DbType = DbType.String;
                        cmdLeuchte.Parameters.Add(parameter);

                        // Leuchtmittelwechsel insertieren
                        cmdReplaceLM.Connection = conLeuchte;
                        cmdReplaceLM.Transaction = transaction;
                        // The database creates the key as a hex string of SYS_GUID(). TRUNC cuts
                        // the time off the date, so all replacements on the same calendar day get
                        // the same datum value. Unlike the paste method, this insert also stores
                        // the reduced wattage.
                        cmdReplaceLM.CommandText = @"
INSERT INTO t_strom_leuchten_lmwechsel
( id, id_leuchte, leuchtmittel, 
  leuchtmittel_anzahl, wattage, wattage_reduziert, sockel, 
  datum, turnus_wechsel ) 
VALUES (RAWTOHEX(SYS_GUID()), :id_leuchte, :leuchtmittel, 
        :leuchtmittel_anzahl, :wattage, :wattage_reduziert, :sockel, 
        TRUNC(:datum), :turnus_wechsel) ";

                        // The lamp data parameters are created here without values. They are
                        // filled for each row from the lookup result before every insert.
                        DbParameter parameterID_Leuchte = cmdReplaceLM.CreateParameter();
                        parameterID_Leuchte.ParameterName = "id_leuchte";
                        parameterID_Leuchte.DbType = DbType.String;
                        cmdReplaceLM.Parameters.Add(parameterID_Leuchte);

                        DbParameter parameterLeuchtmittel = cmdReplaceLM.CreateParameter();
                        parameterLeuchtmittel.ParameterName = "leuchtmittel";
                        parameterLeuchtmittel.DbType = DbType.String;
                        cmdReplaceLM.Parameters.Add(parameterLeuchtmittel);

                        DbParameter parameterLeuchtmittelAnzahl = cmdReplaceLM.CreateParameter();
                        parameterLeuchtmittelAnzahl.ParameterName = "leuchtmittel_anzahl";
                        parameterLeuchtmittelAnzahl.DbType = DbType.Int32;
                        cmdReplaceLM.Parameters.Add(parameterLeuchtmittelAnzahl);

                        DbParameter parameterWattage = cmdReplaceLM.CreateParameter();
                        parameterWattage.ParameterName = "wattage";
                        parameterWattage.DbType = DbType.Int32;
                        cmdReplaceLM.Parameters.Add(parameterWattage);

                        DbParameter parameterWattageRed = cmdReplaceLM.CreateParameter();
                        parameterWattageRed.ParameterName = "wattage_reduziert";
                        parameterWattageRed.DbType = DbType.Int32;
                        cmdReplaceLM.Parameters.Add(parameterWattageRed);

                        DbParameter parameterSockel = cmdReplaceLM.CreateParameter();
                        parameterSockel.ParameterName = "sockel";
                        parameterSockel.DbType = DbType.String;
                        cmdReplaceLM.Parameters.Add(parameterSockel);

                        DbParameter parameterDatum = cmdReplaceLM.CreateParameter();
                        parameterDatum.ParameterName = "datum";
                        parameterDatum.DbType = DbType.Date;
                        // The date is taken once, before the loop, so every luminaire in one run
                        // gets the same day after TRUNC.
                        parameterDatum.Value = DateTime.Now;
                        cmdReplaceLM.Parameters.Add(parameterDatum);

                        DbParameter parameterTurnusWechsel = cmdReplaceLM.CreateParameter();
                        parameterTurnusWechsel.ParameterName = "turnus_wechsel";
                        parameterTurnusWechsel.DbType = DbType.String;
                        // The boolean argument is stored as "J" or "N" in turnus_wechsel.
                        parameterTurnusWechsel.Value = istTurnusWechsel ? "J" : "N";
                        cmdReplaceLM.Parameters.Add(parameterTurnusWechsel);

                        // A prompt appears when the last replacement lies less than 1278 days
                        // before now.
                        TimeSpan tsZeitraum = new TimeSpan(1278, 0, 0, 0, 0);

                        // Adds up the affected-row counts returned by each insert. The total
                        // drives the "none created" branch and the final summary.
                        int anzahlLMGewechselt = 0;
                        foreach (DataGridViewRow row in LeuchtenRows)
                        {
                            // The key is read as the cell's text and used for both the lookup and
                            // the insert.
                            string strIDLeuchte = row.Cells[SpaltenId].Value.ToString();

                            // Leuchte aus DB holen
                            parameter.Value = parameterID_Leuchte.Value = strIDLeuchte;
                            // Reset for each row so that messages never show the previous
                            // luminaire's number.
                            int LeuchteLM_Zaehler = 0;
                            using (DbDataReader dbReader = cmdLeuchte.ExecuteReader())
                            {
                                // When no luminaire with this ID exists, Read returns false,
                                // nothing is inserted for the row, and no message is shown.
                                if (dbReader.Read())
                                {
                                    // The number only appears in the user messages. int.Parse
                                    // throws on text that is not numeric, and the general catch
                                    // then rolls back the whole run.
                                    if (!dbReader.IsDBNull(dbReader.GetOrdinal("NUMMER")))
                                    {
                                        LeuchteLM_Zaehler = int.Parse(dbReader["NUMMER"].ToString());
                                    }
                                    else
                                    {
                                        LeuchteLM_Zaehler = 0;
                                    }

                                    DateTime dtLetzterLMWechsel;
                                    // The date is converted through its string form. If TryParse
                                    // fails, the row is treated as having no earlier replacement
                                    // and is inserted without asking.
                                    if (!dbReader.IsDBNull(dbReader.GetOrdinal("DATUM")) &&
                                        DateTime.TryParse(dbReader["DATUM"].ToString(), out dtLetzterLMWechsel))
                                    {
                                        // A positive span means the last replacement is in the
                                        // past. A negative span means it is dated after now.
                                        TimeSpan tsLmWechselVorher = DateTime.Now - dtLetzterLMWechsel;
                                        // Negative spans are always below the threshold, so a
                                        // replacement dated in the future also triggers the
                                        // question.
                                        if (tsLmWechselVorher < tsZeitraum)
                                        {
                                            //**********************************
                                            //* Nachfragen, ob Wechsel sinnvoll
                                            //**********************************
                                            string szZeitraum = string.Empty;
                                            // Builds a readable age from whole days, counting 365
                                            // days as a year and 30 as a month. For example, 400
                                            // days gives 1 year, then (400 % 365) / 30 = 1 month,
                                            // which produces "1 Jahr und 1 Monat". 45 days gives
                                            // "1 Monat", and 20 days gives "20 Tage".
                                            int jahre = tsLmWechselVorher.Days / 365;
                                            if (jahre > 0)
                                            {
                                                szZeitraum = string.Format("{0} Jahr{1}", jahre,
                                                    (jahre == 1) ? "" : "e");
                                            }
                                            // Takes the days left over after whole years and
                                            // divides them by 30. When years were already found, "
                                            // und " joins the two parts.
                                            int monate = (tsLmWechselVorher.Days % 365) / 30;
                                            if (monate > 0)
                                            {
                                                szZeitraum = string.Format("{0}{1}{2} Monat{3}",
                                                    string.IsNullOrEmpty(szZeitraum) ? "" : szZeitraum,
                                                    string.IsNullOrEmpty(szZeitraum) ? "" : " und ",
                                                    monate, (monate == 1) ? "" : "e");
                                            }
                                            // Falls back to days only when neither years nor
                                            // months came out above zero. This also happens for
                                            // negative spans, whose text is then overwritten in
                                            // the else branch below.
                                            if (string.IsNullOrEmpty(szZeitraum))
                                            {
                                                szZeitraum = string.Format("{0} Tag{1}", tsLmWechselVorher.Days,
                                                    (tsLmWechselVorher.Days == 1) ? "" : "e");
                                            }

                                            // Days >= 0 chooses the "only … ago" wording.
                                            // Otherwise the wording says how many days the stored
                                            // replacement is newer. For example, Days = -3 gives
                                            // "3 Tage jünger", and Days = -1 gives "1 Tag jünger".
                                            if (tsLmWechselVorher.Days >= 0)
                                            {
                                                szZeitraum = string.Format("Der letzte Wechsel bei der Leuchte {0} " +
                                                    "liegt nur {1} zurück.", LeuchteLM_Zaehler, szZeitraum);
                                            }
                                            else
                                            {
                                                szZeitraum = string.Format("Der letzte Wechsel bei der Leuchte {0} " +
                                                    "ist {1} Tag{2} jünger als der, den Sie eintragen wollen.",
                                                    LeuchteLM_Zaehler, -tsLmWechselVorher.Days,
                                                    (tsLmWechselVorher.Days == -1) ? "" : "e");
                                            }
                                            szZeitraum = string.Format("{0}{1}Möchten Sie trotzdem fortfahren?",
                                                szZeitraum, Environment.NewLine);
                                            // Yes goes on to the insert. No skips this luminaire
                                            // through continue, which also disposes its reader.
                                            // Cancel throws OperationCanceledException, and all
                                            // rows inserted so far in this run are rolled back.
                                            DialogResult result = MessageBox.Show(szZeitraum, "Leuchtmittelwechsel",
                                                MessageBoxButtons.YesNoCancel);
                                            if (result == DialogResult.No)
                                            {
                                                continue;
                                            }
                                            else if (result == DialogResult.Cancel)
                                            {
                                                throw new OperationCanceledException("Abbruch durch Benutzer");
                                            }
                                        }
                                    }

                                    // Leuchtmittelwechsel
                                    if (!dbReader.IsDBNull(dbReader.GetOrdinal("LEUCHTMITTEL_AKTUELL")))
                                    {
                                        parameterLeuchtmittel.Value =
                                            dbReader.GetString(dbReader.GetOrdinal("LEUCHTMITTEL_AKTUELL"));
                                    }
                                    else
                                    {
                                        parameterLeuchtmittel.Value = DBNull.Value;
                                    }

                                    if (!dbReader.IsDBNull(dbReader.GetOrdinal("SOCKEL_AKTUELL")))
                                    {
                                        parameterSockel.Value =
                                            dbReader.GetString(dbReader.GetOrdinal("SOCKEL_AKTUELL"));
                                    }
                                    else
                                    {
                                        parameterSockel.Value = DBNull.Value;
                                    }

                                    // The count and both wattages are read with GetInt32, to match
                                    // the Int32 parameter types declared above.
                                    if (!dbReader.IsDBNull(dbReader.GetOrdinal("LEUCHTMITTEL_ANZAHL_AKTUELL")))
                                    {
                                        parameterLeuchtmittelAnzahl.Value =
                                            dbReader.GetInt32(dbReader.GetOrdinal("LEUCHTMITTEL_ANZAHL_AKTUELL"));
                                    }
                                    else
                                    {
                                        parameterLeuchtmittelAnzahl.Value = DBNull.Value;
                                    }

                                    if (!dbReader.IsDBNull(dbReader.GetOrdinal("WATTAGE_AKTUELL")))
                                    {
                                        parameterWattage.Value =
                                            dbReader.GetInt32(dbReader.GetOrdinal("WATTAGE_AKTUELL"));
                                    }
                                    else
                                    {
                                        parameterWattage.Value = DBNull.Value;
                                    }

                                    if (!dbReader.IsDBNull(dbReader.GetOrdinal("WATTAGE_REDUZIERT_AKTUELL")))
                                    {
                                        parameterWattageRed.Value =
                                            dbReader.GetInt32(dbReader.GetOrdinal("WATTAGE_REDUZIERT_AKTUELL"));
                                    }
                                    else
                                    {
                                        parameterWattageRed.Value = DBNull.Value;
                                    }

                                    // Leuchtmittelwechsel insertieren
                                    try
                                    {
                                        // ExecuteNonQuery returns the number of affected rows,
                                        // which is 1 for each successful insert.
                                        anzahlLMGewechselt += cmdReplaceLM.ExecuteNonQuery();
                                    }
                                    catch (Exception ex)
                                    {
                                        // ORA-00001 is Oracle's unique-constraint error and is
                                        // recognized only by the message text. Yes continues with
                                        // the next luminaire. No cancels the whole run with a
                                        // rollback, and any other error is passed on to the outer
                                        // catch.
                                        if (ex.Message.Contains("ORA-00001"))
                                        {
                                            if (MessageBox.Show(string.Format(
                                                "Vermutlich gibt es bei der Leuchte {0} bereits einen " +
                                                "Leuchtmittelwechsel an dem Datum, welches Sie eintragen wollen.\r\n" +
                                                "Dies ist leider nicht möglich. Wollen Sie mit den restlichen Leuchten " +
                                                "fortfahren?", LeuchteLM_Zaehler),
                                                "Leuchtmittelwechsel", MessageBoxButtons.YesNo) ==
                                                DialogResult.Yes) continue;
                                            throw new OperationCanceledException("Abbruch durch Benutzer");
                                        }
                                        throw;
                                    }

                                }
                            }
                        }

                        // When nothing was inserted, the method reports it and returns true
                        // without a commit. The transaction is then disposed with nothing to undo.
                        if (anzahlLMGewechselt == 0)
                        {
                            MessageBox.Show("Keine Leuchtmittelwechsel erzeugt");
                            return true;
                        }

                        // The plural form is chosen from the count: 1 gives "Leuchte", and 3 gives
                        // "Leuchten".
                        string szMessage = string.Format("Für {0} Leuchte{1} Leuchtmittelwechsel erzeugt.", 
                            anzahlLMGewechselt, (anzahlLMGewechselt == 1) ? "" : "n");
                        szMessage = string.Format("{0}{1}Möchten Sie fortfahren?", szMessage, Environment.NewLine);
                        // This is the last point at which the run can be abandoned. No throws
                        // OperationCanceledException and rolls back every inserted row, and Yes
                        // commits them all together.
                        if (MessageBox.Show(szMessage, "Leuchtmittelwechsel",
                            MessageBoxButtons.YesNo) == DialogResult.No)
                        {
                            throw new OperationCanceledException("Abbruch durch Benutzer");
                        }

                        // Transaktion commiten
                        transaction.Commit();
                    }
                }

                // This point is reached only after Commit.
                return true;
            }
            catch (OperationCanceledException)
            {
                // The transaction is null when the failure happened before BeginTransaction, for
                // example when Open fails. The Connection check decides whether Rollback is called
                // at all.
                if (transaction != null && transaction.Connection != null)
                {
                    transaction.Rollback();
                }
                // A cancellation ends with false and shows no further message, because the user
                // made the decision.
                return false;
            }
            catch (Exception ex)
            {
                if (transaction != null && transaction.Connection != null)
                {
                    transaction.Rollback();
                }
                // Any other error, including a failed int.Parse or a database error other than
                // ORA-00001, is shown to the user as its message text.
                SYVELIO.MeldungsFenster.Zeigen(ex.Message);
                return false;
            }
            finally
            {
                // Repaints the grid after every attempt, whether it succeeded, was cancelled or
                // failed.
                m_FormHaupt.m_DataGrid.Refresh();
            }
        }



        #endregion

        /// <summary>
        /// Leuchtmitteldaten des ausgewählten Leuchtmittelwechsels in die Zwischenablage schieben
        /// </summary>
        #region public bool WechselInZwischenablage()

        /// <summary>
        /// Leuchtmitteldaten des ausgewählten Leuchtmittelwechsels in die Zwischenablage schieben
        /// </summary>
        public bool WechselInZwischenablage()
        {
            // Requires exactly one selected row. Each column read below has to exist in the grid
            // that is currently shown.
            DataGridViewSelectedRowCollection LeuchtenRows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (LeuchtenRows.Count != 1)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Leuchtmittelwechsel!");
                return false;
            }

            // Filled one column at a time. The object only reaches the clipboard if every column
            // is found.
            LeuchtmittelWechsel leuchtmittelWechsel = new LeuchtmittelWechsel();

            try
            {
                int SpaltenIndex;
                // Leuchtmittel neu
                if ((SpaltenIndex = syneVo.Sonderfunktionen.SpaltenIndex(
                    m_FormHaupt, "Leuchtmittel neu", true)) == -1)
                {
                    // A missing column ends the method with false and shows no message, and the
                    // clipboard keeps its previous contents.
                    return false;
                }
                // The cell's Value is converted to text as it is, so an empty cell becomes an
                // empty string and not null.
                leuchtmittelWechsel.Leuchtmittel = LeuchtenRows[0].Cells[SpaltenIndex].Value.ToString();

                // Anzahl neu
                if ((SpaltenIndex = syneVo.Sonderfunktionen.SpaltenIndex(
                    m_FormHaupt, "Anzahl Leuchtmittel neu", true)) == -1)
                {
                    return false;
                }
                int intAnzahl = 0;
                // The TryParse result is not checked, so text that does not parse leaves intAnzahl
                // at 0.
                int.TryParse(LeuchtenRows[0].Cells[SpaltenIndex].Value.ToString(), out intAnzahl);
                leuchtmittelWechsel.AnzahlLeuchtmittel = intAnzahl;

                // Wattage neu
                if ((SpaltenIndex = syneVo.Sonderfunktionen.SpaltenIndex(
                    m_FormHaupt, "Wattage neu", true)) == -1)
                {
                    return false;
                }
                int intWattage = 0;
                // Text that does not parse leaves the wattage at 0, as it does for the count.
                int.TryParse(LeuchtenRows[0].Cells[SpaltenIndex].Value.ToString(), out intWattage);
                leuchtmittelWechsel.Wattage = intWattage;

                // Sockel neu
                if ((SpaltenIndex = syneVo.Sonderfunktionen.SpaltenIndex(
                    m_FormHaupt, "Sockel neu", true)) == -1)
                {
                    return false;
                }
                leuchtmittelWechsel.Sockel = LeuchtenRows[0].Cells[SpaltenIndex].Value.ToString();

                // Datum
                if ((SpaltenIndex = syneVo.Sonderfunktionen.SpaltenIndex(
                    m_FormHaupt, "Datum", true)) == -1)
                {
                    return false;
                }
                DateTime dtDatum;
                // Parses the displayed FormattedValue rather than Value, using the German short
                // date pattern ("d", day.month.year). If that fails, dtDatum stays
                // DateTime.MinValue.
                DateTime.TryParseExact(LeuchtenRows[0].Cells[SpaltenIndex].FormattedValue.ToString(), "d",
                    new CultureInfo("de-DE"), DateTimeStyles.None, out dtDatum);
                leuchtmittelWechsel.Datum = dtDatum;

                // Bemerkungen
                if ((SpaltenIndex = syneVo.Sonderfunktionen.SpaltenIndex(
                    m_FormHaupt, "Bemerkungen", true)) == -1)
                {
                    return false;
                }
                leuchtmittelWechsel.Bemerkung = LeuchtenRows[0].Cells[SpaltenIndex].Value.ToString();

                // Turnuswechsel
                if ((SpaltenIndex = syneVo.Sonderfunktionen.SpaltenIndex(
                    m_FormHaupt, "Turnuswechsel", true)) == -1)
                {
                    return false;
                }
                // The displayed text is copied unchanged. WechselUebertragen later writes it
                // directly into turnus_wechsel.
                leuchtmittelWechsel.TurnusWechsel = LeuchtenRows[0].Cells[SpaltenIndex].Value.ToString();

                // Registers a clipboard format named after the nested class and stores the object
                // under it. WechselUebertragen looks for exactly this name, so the two methods
                // have to use the same type name.
                Clipboard.SetDataObject(new DataObject(DataFormats.GetFormat(
                    typeof(LeuchtmittelWechsel).Name).Name, leuchtmittelWechsel));

                return true;
            }
            catch (Exception ex)
            {
                // Errors while reading cells or accessing the clipboard are shown to the user, and
                // the method returns false.
                SYVELIO.MeldungsFenster.Zeigen(ex.Message);
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Leuchtmitteldaten aus der Zwischenablage auf die ausgewählten Leuchten übertragen
        /// </summary>
        #region public bool WechselUebertragen()

        /// <summary>
        /// Leuchtmitteldaten aus der Zwischenablage auf die ausgewählten Leuchten übertragen
        /// </summary>
        public bool WechselUebertragen()
        {
            // Uses the same write-mode gate as WechselDurchfuehren, including the return value of
            // true when nothing is done.
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }

            DataGridViewSelectedRowCollection LeuchtenRows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (LeuchtenRows.Count == 0)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie mindestens eine Leuchte!");
                return false;
            }

            // Spalte 'Id' finden
            int SpaltenId = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ID", true);
            if (SpaltenId == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen("kann Spalte 'Id' nicht finden!");
                return false;
            }

            // Transaktion anlegen
            DbTransaction transaction = null;

            try
            {
                // The clipboard is read inside the try so that access errors end in the general
                // catch. When the custom format is missing, the method returns before any
                // connection is opened.
                IDataObject clipboardData = Clipboard.GetDataObject();
                if (!clipboardData.GetDataPresent(typeof(LeuchtmittelWechsel).Name))
                {
                    SYVELIO.MeldungsFenster.Zeigen("Kein Leuchtmittelwechsel in der Zwischenablage");
                    return false;
                }
                // The object is the one stored by WechselInZwischenablage. Every selected
                // luminaire receives the same values from it.
                LeuchtmittelWechsel leuchtmittelWechsel = clipboardData.GetData(typeof(LeuchtmittelWechsel).Name) as LeuchtmittelWechsel;

                using (DbConnection conLeuchte = m_FormHaupt.m_DB.m_DbFactory.CreateConnection())
                using (DbCommand cmdLeuchte = m_FormHaupt.m_DB.m_DbFactory.CreateCommand())
                using (DbCommand cmdReplaceLM = m_FormHaupt.m_DB.m_DbFactory.CreateCommand())
                {
                    conLeuchte.ConnectionString = m_FormHaupt.m_DB.VerbindungsString;
                    conLeuchte.Open();

                    using (transaction = conLeuchte.BeginTransaction())
                    {
                        // Leuchte laden, ob letzter Wechsel in den letzten 182 Tagen
                        cmdLeuchte.Connection = conLeuchte;
                        // The inner join only returns a row when the luminaire already has at
                        // least one replacement. Without one, the read loop below does nothing and
                        // the insert runs without asking.
                        cmdLeuchte.CommandText = @"
SELECT 
  l.nummer, 
  MAX(w.datum) AS datum 
FROM 
  t_strom_leuchten_lmwechsel w JOIN t_strom_leuchten l 
                               ON   w.id_leuchte = l.id 
WHERE 
  w.id_leuchte = :id_leuchte 
GROUP BY 
  l.nummer ";

                        // The lookup's only parameter is set for each row. Its name matches the
                        // :id_leuchte placeholder in the SELECT.
                        DbParameter parameter = cmdLeuchte.CreateParameter();
                        parameter.ParameterName = "id_leuchte";
                        parameter.DbType = DbType.String;
                        cmdLeuchte.Parameters.Add(parameter);

                        // Leuchtmittelwechsel insertieren
                        cmdReplaceLM.Connection = conLeuchte;
                        cmdReplaceLM.Transaction = transaction;
                        // The insert names its columns, so the nine values map to them by name.
                        // The reduced wattage is not supplied on this path.
                        cmdReplaceLM.CommandText = @"
INSERT INTO t_strom_leuchten_lmwechsel
( id, id_leuchte, leuchtmittel, 
  leuchtmittel_anzahl, wattage, sockel, 
  datum, bemerkungen, turnus_wechsel ) 
VALUES (RAWTOHEX(SYS_GUID()), :id_leuchte, :leuchtmittel, 
        :leuchtmittel_anzahl, :wattage, :sockel, 
        TRUNC(:datum), :bemerkungen, :turnus_wechsel) ";

                        DbParameter parameterID_Leuchte = cmdReplaceLM.CreateParameter();
                        parameterID_Leuchte.ParameterName = "id_leuchte";
                        parameterID_Leuchte.DbType = DbType.String;
                        cmdReplaceLM.Parameters.Add(parameterID_Leuchte);

                        DbParameter parameterLeuchtmittel = cmdReplaceLM.CreateParameter();
                        parameterLeuchtmittel.ParameterName = "leuchtmittel";
                        parameterLeuchtmittel.DbType = DbType.String;
                        // The lamp values are set once, before the loop. Only id_leuchte changes
                        // from row to row.
                        parameterLeuchtmittel.Value = leuchtmittelWechsel.Leuchtmittel;
                        cmdReplaceLM.Parameters.Add(parameterLeuchtmittel);

                        DbParameter parameterLeuchtmittelAnzahl = cmdReplaceLM.CreateParameter();
                        parameterLeuchtmittelAnzahl.ParameterName = "leuchtmittel_anzahl";
                        parameterLeuchtmittelAnzahl.DbType = DbType.Int32;
                        parameterLeuchtmittelAnzahl.Value = leuchtmittelWechsel.AnzahlLeuchtmittel;
                        cmdReplaceLM.Parameters.Add(parameterLeuchtmittelAnzahl);

                        DbParameter parameterWattage = cmdReplaceLM.CreateParameter();
                        parameterWattage.ParameterName = "wattage";
                        parameterWattage.DbType = DbType.Int32;
                        parameterWattage.Value = leuchtmittelWechsel.Wattage;
                        cmdReplaceLM.Parameters.Add(parameterWattage);

                        DbParameter parameterSockel = cmdReplaceLM.CreateParameter();
                        parameterSockel.ParameterName = "sockel";
                        parameterSockel.DbType = DbType.String;
                        parameterSockel.Value = leuchtmittelWechsel.Sockel;
                        cmdReplaceLM.Parameters.Add(parameterSockel);

                        DbParameter parameterDatum = cmdReplaceLM.CreateParameter();
                        parameterDatum.ParameterName = "datum";
                        parameterDatum.DbType = DbType.Date;
                        // The date comes from the clipboard and not from the current time, and
                        // TRUNC keeps only its day.
                        parameterDatum.Value = leuchtmittelWechsel.Datum;
                        cmdReplaceLM.Parameters.Add(parameterDatum);

                        DbParameter parameterBemerkungen = cmdReplaceLM.CreateParameter();
                        parameterBemerkungen.ParameterName = "bemerkungen";
                        parameterBemerkungen.DbType = DbType.String;
                        parameterBemerkungen.Value = leuchtmittelWechsel.Bemerkung;
                        cmdReplaceLM.Parameters.Add(parameterBemerkungen);

                        DbParameter parameterTurnusWechsel = cmdReplaceLM.CreateParameter();
                        parameterTurnusWechsel.ParameterName = "turnus_wechsel";
                        parameterTurnusWechsel.DbType = DbType.String;
                        parameterTurnusWechsel.Value = leuchtmittelWechsel.TurnusWechsel;
                        cmdReplaceLM.Parameters.Add(parameterTurnusWechsel);

                        // A prompt appears when the clipboard date is less than 182 days after the
                        // luminaire's last replacement.
                        TimeSpan tsZeitraum = new TimeSpan(182, 0, 0, 0, 0);

                        int anzahlLMGewechselt = 0;
                        foreach (DataGridViewRow row in LeuchtenRows)
                        {
                            // Reset for each row. It carries the user's No from the read loop to
                            // the insert decision.
                            bool boolNichtEintragen = false;

                            string strIDLeuchte = row.Cells[SpaltenId].Value.ToString();

                            parameter.Value = strIDLeuchte;
                            int LeuchteLM_Zaehler = 0;
                            using (DbDataReader dbReader = cmdLeuchte.ExecuteReader())
                            {
                                // The query groups by number, so it normally returns at most one
                                // row, and break stops reading once the user says No.
                                while (dbReader.Read())
                                {
                                    if (!dbReader.IsDBNull(dbReader.GetOrdinal("NUMMER")))
                                        LeuchteLM_Zaehler = int.Parse(dbReader["NUMMER"].ToString());
                                    else
                                        LeuchteLM_Zaehler = 0;

                                    DateTime dtLetzterLMWechsel;
                                    if (!dbReader.IsDBNull(dbReader.GetOrdinal("DATUM")) &&
                                        DateTime.TryParse(dbReader["DATUM"].ToString(), out dtLetzterLMWechsel))
                                    {
                                        // Measures from the clipboard date to the last
                                        // replacement. For example, if the clipboard date is 100
                                        // days later, 100 days is below 182 and the text reads
                                        // "liegt nur 100 Tage zurück". If the stored replacement
                                        // is 2 days newer than the clipboard date, the text reads
                                        // "2 Tage jünger".
                                        TimeSpan tsLmWechselVorher = leuchtmittelWechsel.Datum - dtLetzterLMWechsel;
                                        if (tsLmWechselVorher < tsZeitraum)
                                        {
                                            //**********************************
                                            //* Nachfragen, ob Wechsel sinnvoll
                                            //**********************************
                                            string szZeitraum;
                                            if (tsLmWechselVorher.Days >= 0)
                                            {
                                                szZeitraum = string.Format("Der letzte Wechsel bei der Leuchte {0} " +
                                                    "liegt nur {1} Tag{2} zurück.", LeuchteLM_Zaehler,
                                                    tsLmWechselVorher.Days, (tsLmWechselVorher.Days == 1) ? "" : "e");
                                            }
                                            else
                                            {
                                                szZeitraum = string.Format("Der letzte Wechsel bei der Leuchte {0} " +
                                                    "ist {1} Tag{2} jünger als der, den Sie eintragen wollen.",
                                                    LeuchteLM_Zaehler, -tsLmWechselVorher.Days,
                                                    (tsLmWechselVorher.Days == -1) ? "" : "e");
                                            }
                                            szZeitraum = string.Format("{0}{1}Möchten Sie trotzdem fortfahren?",
                                                szZeitraum, Environment.NewLine);
                                            DialogResult result = MessageBox.Show(szZeitraum, "Leuchtmittelwechsel",
                                                MessageBoxButtons.YesNoCancel);
                                            // No marks the row as skipped and leaves the read
                                            // loop. Cancel throws OperationCanceledException,
                                            // which rolls back all inserts made so far.
                                            if (result == DialogResult.No)
                                            {
                                                boolNichtEintragen = true;
                                                break;
                                            }
                                            else if (result == DialogResult.Cancel)
                                            {
                                                throw new OperationCanceledException("Abbruch durch Benutzer");
                                            }
                                        }
                                    }
                                }
                            }
                            // The insert runs after the reader has been disposed, and only when
                            // the user did not answer No.
                            if (!boolNichtEintragen)
                            {
                                // Leuchtmittelwechsel insertieren
                                cmdReplaceLM.Parameters["id_leuchte"].Value = strIDLeuchte;
                                try
                                {
                                    anzahlLMGewechselt += cmdReplaceLM.ExecuteNonQuery();
                                }
                                catch (Exception ex)
                                {
                                    // Handled like the unique-constraint case in
                                    // WechselDurchfuehren: Yes moves to the next luminaire through
                                    // continue, and No cancels the whole run with a rollback.
                                    if (ex.Message.Contains("ORA-00001"))
                                    {
                                        if (MessageBox.Show(string.Format(
                                            "Vermutlich gibt es bei der Leuchte {0} bereits einen " +
                                            "Leuchtmittelwechsel an dem Datum, welches Sie eintragen wollen.\r\n" +
                                            "Dies ist leider nicht möglich. Wollen Sie mit den restlichen Leuchten " +
                                            "fortfahren?", LeuchteLM_Zaehler),
                                            "Leuchtmittelwechsel", MessageBoxButtons.YesNo) ==
                                            DialogResult.Yes) continue;
                                        throw new OperationCanceledException("Abbruch durch Benutzer");
                                    }
                                    throw;
                                }
                            }
                        }

                        // Zero inserts show a message and return true without a commit, just as in
                        // WechselDurchfuehren.
                        if(anzahlLMGewechselt == 0)
                        {
                            MessageBox.Show("Keine Leuchtmittelwechsel erzeugt");
                            return true;
                        }

                        string szMessage = string.Format("Für {0} Leuchte{1} Leuchtmittelwechsel erzeugt.", anzahlLMGewechselt, (anzahlLMGewechselt == 1) ? "" : "n");
                        szMessage = string.Format("{0}{1}Möchten Sie fortfahren?", szMessage, Environment.NewLine);
                        // No throws OperationCanceledException so that every inserted row is
                        // rolled back, and Yes commits them all together.
                        if (MessageBox.Show(szMessage, "Leuchtmittelwechsel",
                            MessageBoxButtons.YesNo) == DialogResult.No)
                        {
                            throw new OperationCanceledException("Abbruch durch Benutzer");
                        }

                        // Transaktion commiten
                        transaction.Commit();
                    }
                }
                return true;
            }
            catch (OperationCanceledException)
            {
                // The same guard as in WechselDurchfuehren. The transaction is still null when the
                // clipboard check or Open failed.
                if (transaction != null && transaction.Connection != null)
                {
                    transaction.Rollback();
                }
                return false;
            }
            catch (Exception ex)
            {
                if (transaction != null && transaction.Connection != null)
                {
                    transaction.Rollback();
                }
                // Shows errors other than a user cancellation, for example clipboard access or
                // database errors that are not ORA-00001.
                SYVELIO.MeldungsFenster.Zeigen(ex.Message);
                return false;
            }
            finally
            {
                // Repaints the grid on every exit, including the early return when the clipboard
                // held no replacement.
                m_FormHaupt.m_DataGrid.Refresh();
            }
        }

        #endregion
    }
}
