/*
 * Turns stored SQL templates into statements for one edited grid value, runs them on the form's
 * database connection `m_DB`, and handles some grid, status-bar and filter events.
 * FeldUpdateMitUpdateSql fills placeholders into the field's Update_SQL, splits it at lines
 * holding only '#', and runs the parts, with an optional insert fallback. FeldUpdateHierRef reads
 * one value with a reference query, writes it with a generated UPDATE, and runs follow-up
 * statements, all in one transaction on `m_DB`. When history is active, it also writes history
 * rows through `m_DBHist` and tracks them in `m_IdTransaktionHist`, `m_NrTransaktionHist` and
 * `m_SchluesselFeldWertHist`, which it clears when it finishes or fails. Both updates call
 * SachdatenPruefen after their UPDATE; a failed check aborts the transaction.
 */
using Ionic.Zip;
using ClosedXML.Excel;
using Microsoft.Office.Interop.Word;
using Microsoft.Win32;
using MoRE;
using SYVELIO;
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Data;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Security.Principal;
using log4net;
using System.Security.Policy;
using System.Data.OleDb;
using System.Drawing.Drawing2D;
using static System.Environment;
using ADODB;
using ADOX;
using System.Runtime.InteropServices.ComTypes;
using Table = ADOX.Table;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using Control = System.Windows.Forms.Control;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;
using System.Net.NetworkInformation;
using System.Data.Common;

namespace syneVo
{
    public partial class FormHaupt : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns false when a statement fails, the checks fail, the affected-row count is wrong,
        /// or an exception is shown; otherwise it returns true. A transaction is begun only when
        /// transaktionVerwenden is set, and this method never calls TransaktionBeenden itself.
        /// </summary>
        private bool FeldUpdateMitUpdateSql(string SchluesselFeldWert, string FeldWert, FeldInfo FI, bool transaktionVerwenden)
        {
            // The template can contain ^W for the new value, ^Id for the key, ^<alias> for any
            // column of the current row, plus mother-id and general placeholders, which are
            // replaced in that order.
            string UpdateSQL = FI.Update_SQL;

            //Komma gegen Punkt ersetzen
            if (Allgemein.IstTypReelleZahl(FI.FeldTyp))
            {
                // Real-number values are written with a decimal point, so an input of "3,5"
                // becomes 3.5 in the SQL.
                FeldWert = FeldWert.Replace(",", ".");
            }

            /// Entferne führende Hochkommata und eventuell vorhandene doppelte Hochkommata
            SchluesselFeldWert = SchluesselFeldWert.Trim(new char[] { '\'' });
            // Trim first strips any quotes at either end, then embedded quotes are doubled:
            // 'O'Neil' becomes O'Neil, then O''Neil.
            SchluesselFeldWert = SchluesselFeldWert.Replace("'", "''");

            // FeldWert einsetzen
            if (string.IsNullOrEmpty(FeldWert) || FeldWert == "''")
            {
                // An empty value becomes NULL, and the pattern also consumes the quotes around ^W,
                // so "SET a = '^W'" becomes "SET a = NULL" rather than "'NULL'".
                UpdateSQL = System.Text.RegularExpressions.Regex.Replace(UpdateSQL, @"'?\^W('|\b)", "NULL");
            }
            else
            {
                // The \b requires ^W to stand alone, so a reference such as ^Wert is left for the
                // alias loop below.
                UpdateSQL = System.Text.RegularExpressions.Regex.Replace(UpdateSQL, @"\^W\b", FeldWert);
            }

            // Schlüsselfeld einsetzen
            if (string.IsNullOrEmpty(SchluesselFeldWert))
            {
                // An empty key rewrites the comparison itself, so "WHERE id = '^Id'" becomes
                // "WHERE id IS NULL" and can still match a row.
                UpdateSQL = System.Text.RegularExpressions.Regex.Replace(UpdateSQL, @"=\s*'?\^Id\b'?", "IS NULL");
            }
            else
            {
                UpdateSQL = System.Text.RegularExpressions.Regex.Replace(UpdateSQL, @"\^Id\b", SchluesselFeldWert);
            }

            // MutterId einsetzen
            UpdateSQL = ErsetzeMutterId(UpdateSQL, m_TabellenInfo.MutterIdWert, m_TabellenInfo.MutterIdFeld_Typ);

            // Platzhalter ersetzen
            UpdateSQL = PlatzhalterErsetzen(UpdateSQL);

            // Feldreferenzen einsetzen
            foreach (string FeldAlias in m_DataGridZeile.Keys)
            {
                // Each column of the current grid row is available as a reference by its alias.
                string objFeldWert = (string)m_DataGridZeile[FeldAlias];
                // The edited field gets the new value and loses any surrounding quotes, because
                // its replacement omits $1/$2. Other empty fields become a bare NULL, and
                // non-empty ones keep their quotes, so "'^Name'" with Meier becomes "'Meier'".
                UpdateSQL = System.Text.RegularExpressions.Regex.Replace(UpdateSQL, string.Format(@"(')?\^{0}\b(')?", FeldAlias),
                                                                      (FeldAlias == FI.FeldAlias ? FeldWert
                                                                                                 : (string.IsNullOrEmpty(objFeldWert) ? "NULL"
                                                                                                                                      : "${1}" + objFeldWert + "$2")));
            }
            /// In speziellen Situationen ist ein Neuinsert erforderlich.
            string[] SqlTeile = System.Text.RegularExpressions.Regex.Split(UpdateSQL, @"^\s*#\s*$", System.Text.RegularExpressions.RegexOptions.Multiline);
            // Here every '#'-separated part runs in order. The other branch uses only part 0 as
            // the update and part 1 as the insert fallback, ignoring any further parts.
            if (FI.UpdateMehrereSQLs)
            {
                // Hier handelt es sich um einen aufwendigen Update, der alle Parameter verwendet.
                try
                {
                    //diese Vorgehen ist erforderlich, da in Abhänigkeit der verwendeten Datenbank die Aktionen komplett rückgängig gemacht werden müssen.
                    if (transaktionVerwenden)
                    {
                        m_DB.TransaktionBeginnen();
                    }
                    foreach (string sql in SqlTeile)
                    {
                        // The first failing part stops the loop, so later parts are never run.
                        if (!m_DB.SQLAktion(sql))
                        {
                            return false;
                        }
                    }

                    //die Prüfvorschriften ausführen und bei Fehlerchen Transaktion abbrechen
                    if (!SachdatenPruefen(DBAktion.Update, SchluesselFeldWert))
                    {
                        // The checks run after all parts, so they see the rows as changed by them.
                        m_DB.TransaktionAbbrechen();
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the statements or the checks is reported to the user and
                    // turned into a false result.
                    MeldungsFenster.Zeigen(ex);
                    return false;
                }
            }
            else
            {
                // Hier handelt es sich um einen einfachen Update, da der Feldname immer als einfache Feldreferenz vorkommt.
                string UpdateSqlA = SqlTeile[0];
                // Left empty when no second part exists, which makes a zero-row update an error
                // below.
                string InsertSqlA = "";
                //der optionale InsertSQL-Satz
                if (SqlTeile.Length > 1)
                {
                    InsertSqlA = SqlTeile[1];
                }
                try
                {
                    if (transaktionVerwenden)
                    {
                        m_DB.TransaktionBeginnen();
                    }
                    // Only the first part runs here; the insert in part 1 runs only if this update
                    // touched no row.
                    if (!m_DB.SQLAktion(UpdateSqlA))
                    {
                        return false;
                    }

                    //die Prüfvorschriften ausführen und bei Fehlerchen Transaktion beenden
                    if (!SachdatenPruefen(DBAktion.Update, SchluesselFeldWert))
                    {
                        m_DB.TransaktionAbbrechen();
                        return false;
                    }

                    // The row count decides the outcome, read after SachdatenPruefen ran. More
                    // than one row is an error, zero rows tries the insert, and exactly one row
                    // succeeds.
                    if (m_DB.DatensaetzeBetroffen > 1)
                    {
                        MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Update_SQL sollte genau einen Wert liefern!"));
                        return false;
                    }
                    else if (m_DB.DatensaetzeBetroffen == 0)
                    {
                        if (InsertSqlA != "")
                        {
                            // The insert must itself report exactly one affected row, or the
                            // method fails.
                            if (!m_DB.SQLAktion(InsertSqlA))
                            {
                                return false;
                            }
                            if (m_DB.DatensaetzeBetroffen != 1)
                            {
                                MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "InsertSQL sollte genau einen Datensatz einfügen!"));
                                return false;
                            }
                        }
                        else
                        {
                            MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Update_SQL sollte genau einen Wert liefern!"));
                            return false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    MeldungsFenster.Zeigen(ex);
                    return false;
                }
            }
            // BeginInvoke queues the reload on the UI message loop, so it runs after this edit has
            // returned instead of rebuilding the grid inside it.
            if (FI.AutoRefresh && m_DB.DatensaetzeBetroffen > 0)
            {
                BeginInvoke(new MethodInvoker(TabelleAsynchronNeuLaden));
            }
            return true;
        }

        #region Private Funktionen

        /// <summary>
        /// Adapts cmTabelleNeuLaden to the parameterless MethodInvoker signature, passing null
        /// sender and arguments.
        /// </summary>
        private void TabelleAsynchronNeuLaden()
        {
            cmTabelleNeuLaden(null, null);
        }

        /// <summary>
        /// Part 0 of ReferenzSQL is a query that must return one column and at most one row. Its
        /// value is quoted by type, validated, and written into the field with a generated UPDATE;
        /// parts 1 and later run afterwards as follow-up statements. Every failure after the
        /// transaction starts aborts it and returns false.
        /// </summary>
        public bool FeldUpdateHierRef(string ReferenzSQL, List<string> StufenFeld, string SchluesselFeldWert)
        {
            // The table's data source is connected before any SQL is prepared or run.
            DatenQuelleVerbinden(m_TabellenInfo.DatenQuelle);

            ReferenzSQL = ErsetzePlatzhalterInHierarchieSql(ReferenzSQL, StufenFeld);

            string[] SqlTeile = System.Text.RegularExpressions.Regex.Split(ReferenzSQL, @"^\s*#\s*$", System.Text.RegularExpressions.RegexOptions.Multiline);

            //der zweite optionale Sql-Teil hat für den Update an sich keine Bedeutung. 
            //Er wird zu einem späteren Zeitpunkt beim Aufbau der Hierarchie verwertet.
            string Hierarchie1_Sql = SqlTeile[0];

            // The query is passed by ref, so SQLExterneMDB may rewrite it before it runs.
            SQLExterneMDB(ref Hierarchie1_Sql);

            // The transaction spans the query, the UPDATE, the checks and the follow-up
            // statements, so any failing step can abort them together.
            m_DB.TransaktionBeginnen();

            if (!m_DB.SQLAbfrage(Hierarchie1_Sql))
            {
                m_DB.TransaktionAbbrechen();
                return false;
            }
            string FeldAlias = "";
            string FeldTyp = "";

            int AnzFeld = 0;
            // The loop keeps the last column's name and type and counts the columns; the values
            // are only used when exactly one column exists. A type such as System.String is
            // shortened to String.
            using (DataTable schemaTable = m_DB.Reader.GetSchemaTable())
            {
                foreach (DataRow myField in schemaTable.Rows)
                {
                    FeldAlias = myField[SchemaTableColumn.ColumnName].ToString();
                    FeldTyp = myField[SchemaTableColumn.DataType].ToString();
                    FeldTyp = FeldTyp.Replace("System.", "");
                    AnzFeld++;
                }
            }
            if (AnzFeld != 1)
            {
                MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Referenz_SQL muß genau eine Spalte liefern!"));
                m_DB.TransaktionAbbrechen();
                return false;
            }

            string sOut1 = "";
            int AnzZeile = 0;
            // All rows are read and the last trimmed value kept, so the row count can be checked
            // afterwards.
            while (m_DB.Reader.Read())
            {
                sOut1 = m_DB.Reader[0].ToString().Trim();
                AnzZeile++;
            }
            // The reader is closed before m_DB runs further statements.
            m_DB.Reader.Close();

            if (AnzZeile > 1)
            {
                MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Referenz_SQL der Hierarchie darf nicht mehr als eine Zeile liefern!"));
                m_DB.TransaktionAbbrechen();
                return false;
            }

            if (System.Text.RegularExpressions.Regex.IsMatch(FeldTyp, "String|Object|Uri", RegexOptions.IgnoreCase))
            {
                // Text-like results are quoted with inner quotes doubled: O'Neil becomes
                // 'O''Neil'. With zero rows this yields '', which the zero-row rule below
                // replaces.
                sOut1 = "'" + sOut1.Replace("'", "''") + "'";
            }
            else if (System.Text.RegularExpressions.Regex.IsMatch(FeldTyp, "Guid", RegexOptions.IgnoreCase))
            {
                sOut1 = Allgemein.SQLGuidListe(sOut1);
            }

            if (System.Text.RegularExpressions.Regex.IsMatch(m_TabellenInfo.SchluesselFeld_Typ, "String|Object|Uri", RegexOptions.IgnoreCase))
            {
                // The key is quoted only if it is not empty and not already quoted; an empty key
                // later produces IS NULL.
                if (SchluesselFeldWert != "" && SchluesselFeldWert.Substring(0, 1) != "'")
                {
                    SchluesselFeldWert = "'" + SchluesselFeldWert.Replace("'", "''") + "'";
                }
            }
            else if (System.Text.RegularExpressions.Regex.IsMatch(m_TabellenInfo.SchluesselFeld_Typ, "Guid", RegexOptions.IgnoreCase))
            {
                SchluesselFeldWert = Allgemein.SQLGuidListe(SchluesselFeldWert);
            }

            // Only the exact type name "Guid" converts the stored key of the table info as well.
            if (m_TabellenInfo.SchluesselFeld_Typ == "Guid")
            {
                m_TabellenInfo.SchluesselWert = Allgemein.SQLGuidListe(m_TabellenInfo.SchluesselWert);
            }

            //Validieren des Wertes!
            if (!FeldWertValidieren(FeldAlias, sOut1))
            {
                m_DB.TransaktionAbbrechen();
                return false;
            }

            // The zero-row rule comes after validation and overrides the '' produced by string
            // quoting.
            if (AnzZeile == 0)
            {
                //Da ist nichts. Damit die Statements bestehen bleiben (Prüfvorschriften) umwandeln in einen NULL-Wert.
                sOut1 = "NULL";
            }
            // Catches an empty value from a non-text column, which would otherwise leave "SET f =
            // " incomplete.
            if (string.IsNullOrEmpty(sOut1))
            {
                sOut1 = "NULL";
            }
            string HistorisierungSql = "";

            /// Bei Historisierung zuerst prüfen, ob es überhaupt als Basis verwendet werden kann.
            if (m_TabellenInfo.Historisierung_aktiv)
            {
                // Each run gets a fresh id of 32 upper-case hex digits with no separators.
                m_IdTransaktionHist = Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "").Replace("-", "");
                // When PruefeHistorisierung fails, the value currently stored is first recorded as
                // an "Initialisierung" entry in its own committed transaction on m_DBHist.
                if (!PruefeHistorisierung(m_TabellenInfo.Tabelle_Historisierung, m_TabellenInfo.DatenQuelle, m_TabellenInfo.Tabelle, FeldAlias, SchluesselFeldWert))
                {
                    /// Der Ur-Wert muss in die Historisierungstabelle abgelegt werden
                    string sFeldWert = "";
                    if (HoleFeldWert(ref sFeldWert, FeldAlias, SchluesselFeldWert))
                    {
                        // The counter is incremented before each history statement is built, so
                        // the initial entry and the update entry get consecutive numbers.
                        m_NrTransaktionHist++;
                        string sVersion = GibHistorisierungsSQL(m_TabellenInfo.DatenQuelle
                                                                , m_TabellenInfo.Tabelle
                                                                , m_TabellenInfo.Id
                                                                , FeldAlias
                                                                , ""
                                                                , sFeldWert
                                                                , FeldTyp
                                                                , SchluesselFeldWert
                                                                , m_TabellenInfo.Bezeichner + ": " + m_TabellenInfo.BezeichnerWert
                                                                , "Initialisierung"
                                                                , "automatisch");
                        /// Version darf nicht leer sein.
                        if (string.IsNullOrWhiteSpace(sVersion))
                        {
                            MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Historisierungs SQL fehlerhaft!"));
                            return false;
                        }
                        else
                        {
                            m_DBHist.TransaktionBeginnen();
                            // A failed insert of the initial entry aborts only the history
                            // transaction; the update still goes on.
                            if (!m_DBHist.SQLAktion(sVersion))
                            {
                                m_DBHist.TransaktionAbbrechen();
                            };
                            m_DBHist.TransaktionBeenden();
                        }
                    }
                }
                /// jetzt den aktuell neuen Wert hinterlegen
                m_NrTransaktionHist++;
                // Text values are unquoted for the history: 'O''Neil' is passed as O'Neil, and
                // NULL as is. The statement is only built here; it runs after the main update and
                // its follow-up statements have succeeded.
                HistorisierungSql = GibHistorisierungsSQL(m_TabellenInfo.DatenQuelle
                                                                , m_TabellenInfo.Tabelle
                                                                , m_TabellenInfo.Id
                                                                , FeldAlias
                                                                , ""
                                                                , (System.Text.RegularExpressions.Regex.IsMatch(FeldTyp, "String|Object", RegexOptions.IgnoreCase) && sOut1 != "NULL" ? sOut1.Substring(1, sOut1.Length - 2).Replace("''", "'") : sOut1)
                                                                , FeldTyp
                                                                , SchluesselFeldWert
                                                                , m_TabellenInfo.Bezeichner + ": " + m_TabellenInfo.BezeichnerWert
                                                                , "Aktualisierung"
                                                                , "manuell");
                if (string.IsNullOrWhiteSpace(HistorisierungSql))
                {
                    MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Historisierungs SQL fehlerhaft!"));
                    return false;
                }
                // The key is kept in shared state until the run completes or fails, when it is
                // cleared.
                m_SchluesselFeldWertHist = SchluesselFeldWert;
            }
            ///aber jetzt den eigentlichen Update

            Hierarchie1_Sql = string.Format(@"UPDATE {0} SET {1} = {2} WHERE {3} {4}"
                                            , m_TabellenInfo.TabelleMitTrenner
                                            , FeldNameMitTrenner(FeldAlias)
                                            , sOut1
                                            , m_TabellenInfo.SchluesselFeldMitTrenner
                                            , (string.IsNullOrEmpty(SchluesselFeldWert) ? "IS NULL" : "= " + SchluesselFeldWert)
                                            );

            // With a key of 5 and a value of 'x', the statement reads UPDATE table SET field = 'x'
            // WHERE key = 5, or WHERE key IS NULL for an empty key.
            if (!m_DB.SQLAktion(Hierarchie1_Sql))
            {
                m_DB.TransaktionAbbrechen();
                return false;
            }

            //die Prüfvorschriften ausführen und bei Fehlerchen Transaktion beenden
            if (!SachdatenPruefen(DBAktion.Update, SchluesselFeldWert))
            {
                m_DB.TransaktionAbbrechen();
                return false;
            }

            //optionale Feldreferenzen herauslösen: ^Feldreferenz1, ^Feldreferenz2, usw.
            string sFeld1 = "";
            // References in the follow-up statements use ^ plus the field name derived from each
            // alias, not the alias itself. A null cell value becomes an empty string.
            Dictionary<string, string> Feldreferenz = new Dictionary<string, string>();
            for (int i = 0; i < m_DataGridZeile.Count; i++)
            {
                // FeldAlias is reused as the loop variable here and is not read again afterwards.
                FeldAlias = m_DataGridZeile.GetKey(i).ToString();
                FeldNameAusAlias(FeldAlias, ref sFeld1);
                string sFeldWert1 = (string)m_DataGridZeile[m_DataGridZeile.GetKey(i)] ?? "";
                Feldreferenz["^" + sFeld1] = sFeldWert1;
            }

            // Follow-up statements get the value without its outer quotes, while any doubled inner
            // quotes stay doubled: 'O''Neil' becomes O''Neil.
            if (sOut1.Length > 0 && sOut1[0] == '\'')
            {
                sOut1 = sOut1.Substring(1, sOut1.Length - 2);
            }
            //nach dem zweiten #-Zeichen kommt der erste optionale feldabhägige Post-Befehl
            for (int i = 1; i < SqlTeile.Length; i++)
            {
                Hierarchie1_Sql = SqlTeile[i];
                // ^FeldWert is replaced before the field references. The \b in those references
                // keeps ^Feld from matching inside ^FeldX.
                Hierarchie1_Sql = Hierarchie1_Sql.Replace("^FeldWert", sOut1);

                foreach (var kvp in Feldreferenz)
                {
                    Hierarchie1_Sql = System.Text.RegularExpressions.Regex.Replace(Hierarchie1_Sql, System.Text.RegularExpressions.Regex.Escape(kvp.Key) + @"\b", kvp.Value);
                }

                // Any failing follow-up statement aborts the whole main transaction, including the
                // UPDATE.
                if (!m_DB.SQLAktion(Hierarchie1_Sql))
                {
                    m_DB.TransaktionAbbrechen();
                    return false;
                }
            }

            /// Am Schluss die Historisierung eintragen
            if (m_TabellenInfo.Historisierung_aktiv)
            {
                m_DBHist.TransaktionBeginnen();
                // The history statement runs last. If it fails, both transactions are aborted and
                // the shared history state is reset.
                if (!m_DBHist.SQLAktion(HistorisierungSql))
                {
                    m_SchluesselFeldWertHist = "";
                    m_IdTransaktionHist = "";
                    m_NrTransaktionHist = 0;
                    m_DBHist.TransaktionAbbrechen();
                    m_DB.TransaktionAbbrechen();
                    MeldungsFenster.Zeigen(string.Format(m_Dol.Ueb("UDV", "Historisierung fehlgeschlagen!")));
                    return false;
                }
            }

            // The main transaction is committed before the history one, and the special functions
            // run only after the history is committed.
            m_DB.TransaktionBeenden();
            if (m_TabellenInfo.Historisierung_aktiv)
            {
                m_DBHist.TransaktionBeenden();
                if (!string.IsNullOrWhiteSpace(m_TabellenInfo.SonderfunktionenNachHistorisierung))
                {
                    SonderfunktionenAusfuehren(m_TabellenInfo.SonderfunktionenNachHistorisierung);
                }
                m_SchluesselFeldWertHist = "";
                m_IdTransaktionHist = "";
                m_NrTransaktionHist = 0;
            }
            return true;
        }

        /// <summary>
        /// Errors with no exception or no inner exception, or whose inner exception is a
        /// FormatException or IndexOutOfRangeException, are ignored silently. Any other error
        /// cancels the pending operation and shows its message.
        /// </summary>
        private void dataGridView1_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            if (e.Exception == null
                || e.Exception.InnerException is FormatException
                || e.Exception.InnerException is IndexOutOfRangeException
                || e.Exception.InnerException == null)
            {
                return;
            }

            e.Cancel = true;
            string info = m_Dol.Ueb("UDV", "Eingabe unzulässig!");
            MessageBox.Show(
                 e.Exception.Message,
                 info,
                 MessageBoxButtons.OK,
                 MessageBoxIcon.Hand);
        }

        private void StatusLabel1EditModus_Click(object sender, EventArgs e)
        {
            // Clicking toggles between Lesen and Schreiben; in NurLesen it returns without
            // refreshing the property window.
            switch (m_ModusAktuell)
            {
                case Modus.Lesen:
                    SetzeModus(Modus.Schreiben);
                    break;
                case Modus.Schreiben:
                    SetzeModus(Modus.Lesen);
                    break;
                case Modus.NurLesen:
                    return;
            }
            m_DgvZeileInEigFen = null; //Dazu führen daß die DatagridViewRow neu erfasst wird und der TextBox der von der Schreib-Lesen-Ebene abhängigen Eigenschaft zugewiesen werden kann.
            // Together with clearing the cached row, this forces the property window and its tree
            // to be rebuilt for the current row in the new mode.
            m_BaumStrukturAufbauErzwingen = true;
            EigFen_Fuellen(dataGridView1.CurrentRow, true);
        }

        private void StatusBasisVersion_Click(object sender, EventArgs e)
        {
            // Switches between Basis and Voll according to the current flag, then reloads the
            // table so the other version is shown.
            SetzeVersion(m_fgBasisVersion ? Version.Voll : Version.Basis);
            cmTabelleNeuLaden(null, null);
        }

        private void bnFilter_Click(object sender, EventArgs e)
        {
            var FF = new FormFilter(this);

            //wenn zu diese Spalte aktuell ist, wird das Feld als Vorwahl angegeben.
            var cell = dataGridView1.CurrentCell;
            if (cell != null)
            {
                // The column header text serves as the preselected field alias of the filter
                // dialog.
                FF.m_VorwahlFeldAlias = cell.OwningColumn.HeaderText;
            }

            // On OK the grid is refilled with the new filter, unless the dialog asked to remove
            // the filter.
            if (FF.ShowDialog() == DialogResult.OK)
            {
                if (!FF.m_FilterDeaktivieren)
                {
                    DataGridFuellen("", false);
                }
                else
                {
                    bnFilterLoeschen_Click(null, null);
                }
            }
        }

        private void cmFiltern_Click(object sender, EventArgs e)
        {
            var FF = new FormFilter(this);

            DataGridViewCell MyDGVCell = null;
            // The cell under the mouse comes from the event arguments stored in the grid's Tag.
            var MausInfo = m_DataGrid.Tag as DataGridViewCellMouseEventArgs;

            int columnIndex = MausInfo.ColumnIndex;
            int rowIndex = MausInfo.RowIndex;

            // Header clicks have negative indices, so they open the dialog without any
            // preselection.
            if (columnIndex >= 0 && rowIndex >= 0)
            {
                MyDGVCell = m_DataGrid.Rows[rowIndex].Cells[columnIndex];
            }

            if (MyDGVCell != null)
            {
                FF.m_VorwahlFeldAlias = MyDGVCell.OwningColumn.HeaderText;
                // The shown cell text becomes the preselected value. An empty text selects the
                // "ist leer" operator, any other text "gleich".
                FF.m_VorwahlWert = MyDGVCell.FormattedValue.ToString();
                if (FF.m_VorwahlWert != "")
                {
                    FF.m_VorwahlOperator = "gleich";
                }
                else
                {
                    FF.m_VorwahlOperator = "ist leer";
                }
            }

            if (FF.ShowDialog() == DialogResult.OK)
            {
                if (FF.m_FilterDeaktivieren)
                {
                    bnFilterLoeschen_Click(null, null);
                }
                else
                {
                    DataGridFuellen("", false);
                }
            }
        }

        /// <summary>
        /// Removes each dynamically added editing control by name, skipping names no longer
        /// present, then clears the list so a repeat call does nothing.
        /// </summary>
        private void dataGridView1_SteuerEleDynEntfernen()
        {
            foreach (var SteuerEleName in m_SteuerEleDynFeld)
            {
                if (dataGridView1.EditingPanel.Controls.ContainsKey(SteuerEleName)) dataGridView1.EditingPanel.Controls.RemoveByKey(SteuerEleName);
            }
            m_SteuerEleDynFeld.Clear();
        }

        #endregion //Private Funktionen        
    }
    // class FormHaupt : System.Windows.Forms.Form
} // namespace cvUDV
