/*
 * Copies fiber network data from the IMS staging tables of the data source selected in the main
 * form's grid into the T_LWL_* target tables. It also offers checks that write doubtful source
 * data to text files opened in Notepad. Each public entry point reads the Name cell of the one
 * selected row, connects through DatenQuelleVerbinden, runs its SQL on m_DB and then closes the
 * connection and the log. The migration empties the target tables and then runs a fixed chain of
 * INSERT…SELECT steps, each of which joins rows that earlier steps inserted, so the call order in
 * Migration must be kept. Node and cable IDs found to be duplicates beforehand are kept in fields
 * and left out of the inserts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Diagnostics;
using syneVo;
using DBFactory = syneVo.DBFactory;
using SYVELIO;


namespace QuataNia
{
    /// <summary>
    /// The entry points set the state in the fields and the private steps read it. Everything runs
    /// on the UI thread, and FortschrittSetzen pumps window messages through Application.DoEvents
    /// between the SQL steps.
    /// </summary>
    public class IMS_LWL_MigrationsFunktionen
    {
        #region Properties

        /// <summary>
        /// Main form that supplies the permission flag, the current mode, the grid selection, the
        /// parameter database and the Jet paths. Every entry point reads it, and the constructor
        /// always sets it.
        /// </summary>
        private FormHaupt m_FormHaupt;
        /// <summary>
        /// The log and its file path are created only in the constructor, and only when the
        /// permission check passes. Otherwise both stay null, every m_Log guard skips logging, and
        /// OeffneLog opens nothing.
        /// </summary>
        private Log m_Log;
        private string m_LogDatei;
        /// <summary>
        /// m_fgZeigeLog asks OeffneLog to show the log in Notepad, and m_fgLogAngezeigt records
        /// that it has been shown, so one instance opens the log at most once. Only the migration
        /// path sets m_fgZeigeLog.
        /// </summary>
        private bool m_fgZeigeLog;
        private bool m_fgLogAngezeigt;

        /// <summary>
        /// Connection to the selected data source; each DatenQuelleVerbinden call replaces it with
        /// a new DBFactory. Each query leaves its result in m_DB.Reader, which the migration steps
        /// close before the next query on this object.
        /// </summary>
        private DBFactory m_DB;
        /// <summary>
        /// Trimmed text of the Name cell of the selected grid row, used as the key for the lookup
        /// in T_Daten_Quellen.
        /// </summary>
        private string m_Datenquelle;

        /// <summary>
        /// The progress window and its controls are built only by FormFortschrittAufbauen in the
        /// migration path. FortschrittInit and FortschrittSetzen check them for null, so the steps
        /// also run without a window.
        /// </summary>
        private Form m_frmFortschritt;
        private Label m_lblFortschritt;
        private ProgressBar m_pbFortschritt;
        private PictureBox m_picFortschritt;

        /// <summary>
        /// IDs of nodes to leave out because a node with a higher ID has the same designation.
        /// NichtEindeutigeKnoten fills this list and GibSQLKnotenEinfuegen turns it into a NOT IN
        /// filter. On a fresh instance it stays null when no duplicates exist, and
        /// GibSQLKnotenEinfuegen treats null like an empty list.
        /// </summary>
        private List<Knoten> m_NichtEindeutigeKnoten;
        /// <summary>
        /// NichtEindeutigeKabel fills these three lists and GibSQLKabelEinfuegen merges them. Its
        /// AddRange calls throw ArgumentNullException on a null list, so NichtEindeutigeKabel must
        /// run before KabelEinfuegen. An ID that appears in more than one list is harmless inside
        /// NOT IN.
        /// </summary>
        private List<Kabel> m_NichtEindeutigeKabel;
        private List<Kabel> m_NichtEindeutigeKabelVon;
        private List<Kabel> m_NichtEindeutigeKabelNach;

        public ToolStripProgressBar EinToolStripProgressBar { get; set; }
        public ToolStripLabel EinToolStripLabel { get; set; }

        #endregion Properties

        #region Konstruktor

        /// <summary>
        /// Without the SYVELIO flag on the main form, this shows a message and returns before the
        /// log exists. The instance is still created, and its later calls then run with no log at
        /// all.
        /// </summary>
        public IMS_LWL_MigrationsFunktionen(FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
            if (!m_FormHaupt.m_fgSYVELIO)
            {
                MeldungsFenster.Zeigen("Sie haben keine Berechtigung diese Funktion auszuführen.");
                return;
            }
            // The log goes to the temp folder under a name built from the local time: year, then
            // month, day, hour, minute and second, each padded to two digits. For example, month 3
            // is written as 03, so the names sort in time order.
            m_LogDatei = Path.Combine(Path.GetTempPath(),
                                      string.Format("IMS_LWL_MigrationsFunktionen_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
                                                    DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
                                                    DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
            m_Log = new Log(m_LogDatei, Log.Stufe.info);
            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;
        }

        /// <summary>
        /// Aufbauen des Fortschrittsfensters
        /// </summary>
        private void FormFortschrittAufbauen()
        {
            // Groessen und Position
            int FormFortschritt_W = 350;
            int FormFortschritt_H = 273;

            // Bezeichnung
            int lblFortschritt_X = 7;
            int lblFortschritt_Y = 54;

            // Fortschrittsbalken
            int pbFortschritt_X = 10;
            int pbFortschritt_Y = 73;
            // The bar spans x 10 to 325 of the 350-pixel window. It is anchored Top, Left and
            // Right, so it stretches with the window width and keeps its margins.
            int pbFortschritt_W = 315;
            int pbFortschritt_H = 36;

            // Bild
            int picFortschritt_X = 267;
            int picFortschritt_Y = 138;
            int picFortschritt_W = 67;
            int picFortschritt_H = 73;
            // Aufbauen
            m_frmFortschritt = new Form();
            m_frmFortschritt.Name = "frmFortschritt";
            m_frmFortschritt.MaximizeBox = false;
            m_frmFortschritt.MinimizeBox = false;
            m_frmFortschritt.Text = "Fortschritt";
            m_frmFortschritt.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            // Show opens the window without blocking and returns at once, so the migration
            // continues on the same thread. Size and controls are applied after showing, and the
            // window only repaints when FortschrittSetzen calls Application.DoEvents.
            m_frmFortschritt.Show();

            // Breite des Fensters
            m_frmFortschritt.Size = new System.Drawing.Size(FormFortschritt_W, FormFortschritt_H);

            // Bezeichnung
            m_lblFortschritt = new Label();
            m_lblFortschritt.AutoSize = true;
            m_lblFortschritt.Location = new System.Drawing.Point(lblFortschritt_X, lblFortschritt_Y);
            m_frmFortschritt.Controls.Add(m_lblFortschritt);

            // Fortschrittsbalken
            m_pbFortschritt = new ProgressBar();
            m_pbFortschritt.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_pbFortschritt.Location = new System.Drawing.Point(pbFortschritt_X, pbFortschritt_Y);
            m_pbFortschritt.Size = new System.Drawing.Size(pbFortschritt_W, pbFortschritt_H);
            m_frmFortschritt.Controls.Add(m_pbFortschritt);

            // Bild
            m_picFortschritt = new PictureBox();
            // Anchored Bottom and Right, the picture keeps its distance to the lower right corner
            // when the window is resized.
            m_picFortschritt.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_picFortschritt.Location = new System.Drawing.Point(picFortschritt_X, picFortschritt_Y);
            m_picFortschritt.Size = new System.Drawing.Size(picFortschritt_W, picFortschritt_H);
            m_picFortschritt.SizeMode = PictureBoxSizeMode.CenterImage;
            m_picFortschritt.Image = syneVo.Properties.Resources.Cosl_Sys3;
            m_frmFortschritt.Controls.Add(m_picFortschritt);
        }

        #endregion Konstruktor

        #region Datensatz Migration

        /// <summary>
        /// MigrationsR-Funktion
        /// </summary>
        /// <returns></returns>
        public bool MigrationDurchfuehren()
        {
            // Outside write mode this shows a message and returns true, the same value a finished
            // run returns. PruefungDurchfuehern has no such mode check.
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }
            DataGridViewSelectedRowCollection SelektierteZeilen = m_FormHaupt.m_DataGrid.SelectedRows;
            // Exactly one selected row is required because its Name cell names the single data
            // source. Zero or several selected rows lead to the else branch, which shows a message
            // and returns false.
            if (SelektierteZeilen.Count == 1)
            {
                // Spalten ermitteln
                int Index_Name = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Name", true);

                // Index der Zuordnung
                if (Index_Name == -1)
                {
                    // SpaltenIndex returns -1 when the grid has no Name column; the run stops here
                    // before any connection is made.
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte 'Name' nicht finden!"));
                    return false;
                }

                // The cell value is converted with ToString and trimmed, so spaces around the name
                // in the grid don't reach the parameter lookup.
                m_Datenquelle = SelektierteZeilen[0].Cells[Index_Name].Value.ToString().Trim();

                // Datenquelle verbinden
                if (!DatenQuelleVerbinden(m_Datenquelle))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Es konnte keine Verbindung mit der Datenquelle hergestellt werden!" +
                                                             "Datenquelle: {0}", m_Datenquelle));
                    return false;
                }

                // FehlerMeldungAusgeben is set to false on the fresh connection before any step
                // runs. The steps report their failures through m_Log entries.
                m_DB.FehlerMeldungAusgeben = false;

                // The timer starts only after the connection is made, so the logged duration
                // covers building the progress window and the migration steps but not the connect.
                Stopwatch DauerLWLDBMigration = new Stopwatch();
                DauerLWLDBMigration.Start();

                // The progress window is built only after the connection succeeds, so a failed
                // connect leaves no window behind.
                FormFortschrittAufbauen();

                // When a step fails, no duration is logged. The connection and log are closed and
                // the log is shown, because m_fgZeigeLog is set first.
                if (!Migration())
                {
                    m_fgZeigeLog = true;
                    VerbindungenSchliessen();
                    OeffneLog();
                    return false;
                }

                DauerLWLDBMigration.Stop();

                if (m_Log != null)
                {
                    // The milliseconds are divided by 1000.0 and formatted with one decimal in the
                    // current culture. For example, 12345 ms is logged as 12.3 or 12,3 seconds,
                    // depending on the decimal separator.
                    m_Log.Eintrag(Log.Wichtigkeit.info,
                                    string.Format("Dauer: {0:0.0} Sekunden",
                                                    DauerLWLDBMigration.ElapsedMilliseconds / 1000.0));
                }

                // The log is shown after success as well, so the user sees the start and end
                // entries of each step and any fehler entries the steps wrote.
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
            }
            else
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie genau eine Datenquelle!"));
                return false;
            }

            return true;
        }

        #endregion Datensatz Migration

        #region Datenumwandlung

        #region Datenumwandlung IMS->LWLDB

        #region Migration

        /// <summary>
        /// Migration der Daten von der IMS Datenquelle in die LWLDB
        /// </summary>
        /// <returns></returns>
        private bool Migration()
        {
            //
            // Fortschrittsbalken initialisieren
            //
            FortschrittInit(19);

            //
            // Alte Datensätze loeschen
            //
            if (!LoescheTabellen())
            {
                // A failed delete stops the chain before anything is inserted. SQLsAusfuehren has
                // already rolled back the delete transaction, so the target tables keep their
                // rows.
                m_fgZeigeLog = true;
                return false;
            }

            //
            // Pruefung auf doppelte Bezeichnungen bei den Knoten
            //
            if (!NichtEindeutigeKnoten())
            {
                // Each SQL step commits its own transaction, so a stop from here on leaves the
                // target tables emptied by LoescheTabellen. A new run starts again with the
                // delete.
                m_fgZeigeLog = true;
                return false;
            }

            //
            // Knoten einfuegen
            //
            if (!KnotenEinfuegen())
            {
                // Nodes must be inserted before the cable checks, because those checks resolve the
                // VON and NACH names against the T_LWL_KNOTEN rows inserted here.
                m_fgZeigeLog = true;
                return false;
            }

            //
            // Pruefung auf doppelte Bezeichnungen bei den Kabeln
            //
            if (!NichtEindeutigeKabel())
            {
                // The cable checks must come before KabelEinfuegen, which builds its exclusion
                // list from the three lists they fill.
                m_fgZeigeLog = true;
                return false;
            }

            //
            // Kabel einfuegen
            //
            if (!KabelEinfuegen())
            {
                // KabelFasernEinfuegen, which comes next, expands the T_LWL_KABEL rows just
                // inserted into fiber rows, so these two steps cannot swap.
                m_fgZeigeLog = true;
                return false;
            }

            //
            // Kabelfasern einfuegen
            //
            if (!KabelFasernEinfuegen())
            {
                m_fgZeigeLog = true;
                return false;
            }

            //
            // Dienste einfuegen
            //
            if (!DiensteEinfuegen())
            {
                // Regular services are numbered from 1. The multiplex step after them continues
                // from their highest NUMMER, so it has to follow.
                m_fgZeigeLog = true;
                return false;
            }

            //
            // Multiplex-Dienste einfuegen
            //
            if (!DiensteMultiplexEinfuegen())
            {
                // The sub-service step finds each parent by name among the multiplex services
                // inserted just before it.
                m_fgZeigeLog = true;
                return false;
            }

            //
            // Multiplex-Unterdienste einfuegen
            //
            if (!DiensteMultiplexUnterdiensteEinfuegen())
            {
                // Service fibers are derived from every T_LWL_DIENSTE row, so they come after both
                // service steps.
                m_fgZeigeLog = true;
                return false;
            }

            //
            // Dienstfasern einfuegen
            //
            if (!DiensteFasernEinfuegen())
            {
                // Closure fields find their node through T_LWL_KNOTEN.NUMMER, and their slots then
                // take cable fibers from T_LWL_KABEL_FASERN. Both tables were filled by earlier
                // steps.
                m_fgZeigeLog = true;
                return false;
            }

            //
            // Endverschluesse einfuegen
            //
            if (!EndverschluesseEinfuegen())
            {
                m_fgZeigeLog = true;
                return false;
            }

            //
            // Endverschluesse-Steckplaetze einfuegen
            //
            if (!EndverschluesseSteckplaetzeEinfuegen())
            {
                // The slot connections resolve closure slots that the previous step inserted.
                m_fgZeigeLog = true;
                return false;
            }

            //
            // Steckplatzverbindungen einfuegen
            //
            if (!SteckplatzVerbindungenEinfuegen())
            {
                m_fgZeigeLog = true;
                return false;
            }

            //
            // Aktive Geräte einfuegen
            //
            if (!AktiveGeraeteEinfuegen())
            {
                // The active-device slot step finds the 'aktives Gerät' fields inserted by
                // AktiveGeraeteEinfuegen, and the connection step after it finds those slots by
                // their number.
                m_fgZeigeLog = true;
                return false;
            }

            //
            // Aktive Geräte Steckplaetze einfuegen
            //
            if (!AktiveGeraeteSteckplaetzeEinfuegen())
            {
                m_fgZeigeLog = true;
                return false;
            }

            //
            // Aktive Geräte Steckplatzverbindungen einfuegen
            //
            if (!AktiveGeraeteSteckplaetzeVerbindungenEinfuegen())
            {
                m_fgZeigeLog = true;
                return false;
            }

            //
            // Dienstnamen korrigieren
            //
            if (!DienstNamenKorrigieren())
            {
                // Name correction runs last. Every earlier step matches services by comparing the
                // raw IMS DIENST text with T_LWL_DIENSTE.NAME, and replacing '|' earlier would
                // break those matches for names that contain it.
                m_fgZeigeLog = true;
                return false;
            }

            return true;
        }

        #endregion Migration

        #region Tabellen loeschen

        /// <summary>
        /// Empties all ten target tables in one transaction. A failure rolls back every delete and
        /// stops the migration. All rows are deleted, whatever project they belong to.
        /// T_LWL_PROJEKTE is not touched, so the project lookups in the later inserts still
        /// resolve.
        /// </summary>
        private bool LoescheTabellen()
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t---------------------");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  START:\t- TABELLEN LOESCHEN -");
            }

            FortschrittSetzen("Tabellen löschen");

            string SQLAbfrage = GibSQLTabellenLoeschen();

            if (!SQLsAusfuehren(SQLAbfrage))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.fehler,
                                  string.Format("      \t  Tabellen konnten nicht geloescht werden!"));
                }
                return false;
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ENDE: \t- TABELLEN LOESCHEN -");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t---------------------");
            }
            return true;
        }

        #endregion Tabellen loeschen

        #region Knoten

        /// <summary>
        /// Fills m_NichtEindeutigeKnoten from GibSQLNichtEindeutigeKnoten by reading m_DB.Reader
        /// directly, with no transaction. The reader is closed on every path before the method
        /// returns, and a failed query stops the migration.
        /// </summary>
        private bool NichtEindeutigeKnoten()
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t-----------------------------");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  START:\t- DOPPELTE KNOTEN ERMITTELN -");
            }

            FortschrittSetzen("Doppelte Knoten ermitteln");

            string SQLAbfrage = GibSQLNichtEindeutigeKnoten();

            if (!m_DB.SQLAbfrage(SQLAbfrage))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.fehler,
                                   string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", SQLAbfrage));
                }
                if (m_DB.Reader != null
                    && !m_DB.Reader.IsClosed)
                {
                    m_DB.Reader.Close();
                }
                return false;
            }

            // With no duplicates the method returns early, without writing the END log lines, and
            // the list is not assigned.
            if (!m_DB.Reader.HasRows)
            {
                //
                // Es sind keine Doppelten Knoten vorhanden
                //
                if (m_DB.Reader != null
                    && !m_DB.Reader.IsClosed)
                {
                    m_DB.Reader.Close();
                }
                return true;
            }
            else
            {
                // Columns 0 and 1 are the ID and BEZEICHNUNG that the query selects by position.
                // Both are stored as trimmed text, and the ID later goes unquoted into SQL.
                m_NichtEindeutigeKnoten = new List<Knoten>();

                while (m_DB.Reader.Read())
                {
                    Knoten EinKnoten = new Knoten();
                    EinKnoten.m_Id = m_DB.Reader[0].ToString().Trim();
                    EinKnoten.m_Bezeichnung = m_DB.Reader[1].ToString().Trim();

                    m_NichtEindeutigeKnoten.Add(EinKnoten);
                }
            }

            if (m_DB.Reader != null
                && !m_DB.Reader.IsClosed)
            {
                m_DB.Reader.Close();
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ENDE: \t- DOPPELTE KNOTEN ERMITTELN -");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t-----------------------------");
            }
            return true;
        }

        /// <summary>
        /// Inserts the IMS nodes into T_LWL_KNOTEN using the statement from GibSQLKnotenEinfuegen,
        /// which already leaves out the duplicates. A failure rolls back the insert and stops the
        /// migration, so no cable step runs against a partly filled node table.
        /// </summary>
        private bool KnotenEinfuegen()
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t--------------------");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  START:\t- KNOTEN EINFUEGEN -");
            }

            FortschrittSetzen("Knoten einfügen");

            string SQLAbfrage = GibSQLKnotenEinfuegen();

            if (!SQLsAusfuehren(SQLAbfrage))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.fehler,
                                    string.Format("      \t  Knoten konnten nicht eingefuegt werden!"));
                }
                return false;
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ENDE: \t- KNOTEN EINFUEGEN -");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t--------------------");
            }
            return true;
        }

        #endregion Knoten

        #region Kabel

        /// <summary>
        /// Runs three queries in a row on m_DB and fills one list from each. The first finds cable
        /// designations used by several IDs, the second finds cables that the start-node join
        /// returns more than once, and the third does the same for the end node. Each list is
        /// assigned even when empty, and any failed query stops the migration.
        /// </summary>
        private bool NichtEindeutigeKabel()
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t----------------------------");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  START:\t- DOPPELTE KABEL ERMITTELN -");
            }

            FortschrittSetzen("Doppelte Kabel ermitteln");

            string SQLAbfrage = GibSQLNichtEindeutigeKabel();

            if (!m_DB.SQLAbfrage(SQLAbfrage))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.fehler,
                                   string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", SQLAbfrage));
                }
                if (m_DB.Reader != null
                    && !m_DB.Reader.IsClosed)
                {
                    m_DB.Reader.Close();
                }
                return false;
            }

            // The list is created before reading, so it exists, possibly empty, for
            // GibSQLKabelEinfuegen.
            m_NichtEindeutigeKabel = new List<Kabel>();

            if (m_DB.Reader.HasRows)
            {
                while (m_DB.Reader.Read())
                {
                    Kabel EinKabel = new Kabel();
                    EinKabel.m_Id = m_DB.Reader[0].ToString().Trim();
                    EinKabel.m_Bezeichnung = m_DB.Reader[1].ToString().Trim();

                    m_NichtEindeutigeKabel.Add(EinKabel);
                }
            }

            if (m_DB.Reader != null
                && !m_DB.Reader.IsClosed)
            {
                m_DB.Reader.Close();
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ENDE: \t- DOPPELTE KABEL ERMITTELN -");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t----------------------------");
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t---------------------------------");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  START:\t- MEHRERE STARTKNOTEN ERMITTELN -");
            }

            FortschrittSetzen("Mehrere Startkonten ermitteln");

            // false selects the variant that returns only the extra joined rows per cable ID, not
            // the full listing used by the check report.
            SQLAbfrage = GibSQLNichtEindeutigeKabelVon(false);

            if (!m_DB.SQLAbfrage(SQLAbfrage))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.fehler,
                                   string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", SQLAbfrage));
                }
                if (m_DB.Reader != null
                    && !m_DB.Reader.IsClosed)
                {
                    m_DB.Reader.Close();
                }
                return false;
            }

            m_NichtEindeutigeKabelVon = new List<Kabel>();

            if (m_DB.Reader.HasRows)
            {
                while (m_DB.Reader.Read())
                {
                    Kabel EinKabel = new Kabel();
                    EinKabel.m_Id = m_DB.Reader[0].ToString().Trim();
                    EinKabel.m_Bezeichnung = m_DB.Reader[1].ToString().Trim();
                    // Columns 2 and 3 are the resolved start and end node names. Later only m_Id
                    // is used, for exclusion.
                    EinKabel.m_VonKnoten = m_DB.Reader[2].ToString().Trim();
                    EinKabel.m_NachKnoten = m_DB.Reader[3].ToString().Trim();

                    m_NichtEindeutigeKabelVon.Add(EinKabel);
                }
            }

            if (m_DB.Reader != null
                && !m_DB.Reader.IsClosed)
            {
                m_DB.Reader.Close();
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ENDE: \t- MEHRERE STARTKNOTEN ERMITTELN -");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t---------------------------------");
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t-------------------------------");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  START:\t- MEHRERE ENDKNOTEN ERMITTELN -");
            }

            FortschrittSetzen("Mehrere Endkonten ermitteln");

            SQLAbfrage = GibSQLNichtEindeutigeKabelNach(false);

            if (!m_DB.SQLAbfrage(SQLAbfrage))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.fehler,
                                   string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", SQLAbfrage));
                }
                if (m_DB.Reader != null
                    && !m_DB.Reader.IsClosed)
                {
                    m_DB.Reader.Close();
                }
                return false;
            }

            m_NichtEindeutigeKabelNach = new List<Kabel>();

            if (m_DB.Reader.HasRows)
            {
                while (m_DB.Reader.Read())
                {
                    Kabel EinKabel = new Kabel();
                    EinKabel.m_Id = m_DB.Reader[0].ToString().Trim();
                    EinKabel.m_Bezeichnung = m_DB.Reader[1].ToString().Trim();
                    EinKabel.m_VonKnoten = m_DB.Reader[2].ToString().Trim();
                    EinKabel.m_NachKnoten = m_DB.Reader[3].ToString().Trim();

                    m_NichtEindeutigeKabelNach.Add(EinKabel);
                }
            }

            if (m_DB.Reader != null
                && !m_DB.Reader.IsClosed)
            {
                m_DB.Reader.Close();
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ENDE: \t- MEHRERE ENDKNOTEN ERMITTELN -");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t-------------------------------");
            }

            return true;
        }

        /// <summary>
        /// Inserts the cables whose two ends resolve to different target nodes and leaves out every
        /// ID found in the three duplicate lists. Each new cable gets a new GUID and the IMS ID as
        /// NUMMER.
        /// </summary>
        private bool KabelEinfuegen()
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t-------------------");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  START:\t- KABEL EINFUEGEN -");
            }

            FortschrittSetzen("Kabel einfügen");

            string SQLAbfrage = GibSQLKabelEinfuegen();

            if (!SQLsAusfuehren(SQLAbfrage))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.fehler,
                                    string.Format("      \t  Kabel konnten nicht eingefuegt werden!"));
                }
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ENDE: \t- KABEL EINFUEGEN -");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t-------------------");
            }
            return true;
        }

        /// <summary>
        /// Creates the fiber rows for all inserted cables. Because the cable insert fixes
        /// ANZ_FASERN at 2, every cable gets fibers 1 and 2.
        /// </summary>
        private bool KabelFasernEinfuegen()
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t-------------------------");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  START:\t- KABELFASERN EINFUEGEN -");
            }

            FortschrittSetzen("Kabelfasern einfügen");

            string SQLAbfrage = GibSQLKabelFasernEinfuegen();

            if (!SQLsAusfuehren(SQLAbfrage))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.fehler,
                                    string.Format("      \t  Kabelfasern konnten nicht eingefuegt werden!"));
                }
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ENDE: \t- KABELFASERN EINFUEGEN -");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t-------------------------");
            }
            return true;
        }

        #endregion Kabel

        #region Dienste

        /// <summary>
        /// Inserts one service for each distinct IMS DIENST that never shares a port with another
        /// service. Services on shared ports are left to the two multiplex steps.
        /// </summary>
        private bool DiensteEinfuegen()
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t---------------------");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  START:\t- DIENSTE EINFUEGEN -");
            }

            FortschrittSetzen("Dienste einfügen");

            string SQLAbfrage = GibSQLDiensteEinfuegen();

            if (!SQLsAusfuehren(SQLAbfrage))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.fehler,
                                    string.Format("      \t  Dienste konnten nicht eingefuegt werden!"));
                }
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ENDE: \t- DIENSTE EINFUEGEN -");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t---------------------");
            }
            return true;
        }

        /// <summary>
        /// Adds the services whose name starts with 'MUX ' and that sit on shared ports, numbered
        /// after the regular services.
        /// </summary>
        private bool DiensteMultiplexEinfuegen()
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t-------------------------------");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  START:\t- MULTIPLEX DIENSTE EINFUEGEN -");
            }

            FortschrittSetzen("Multiplex-Dienste einfügen");

            string SQLAbfrage = GibSQLDiensteMultiplexEinfuegen();

            if (!SQLsAusfuehren(SQLAbfrage))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.fehler,
                                    string.Format("      \t  Multiplex-Dienste konnten nicht eingefuegt werden!"));
                }
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ENDE: \t- MULTIPLEX DIENSTE EINFUEGEN -");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t-------------------------------");
            }
            return true;
        }

        /// <summary>
        /// Records in T_LWL_DIENSTE_UNTERGEORDNET, for each 'MUX ' service, the other services that
        /// share a port with it.
        /// </summary>
        private bool DiensteMultiplexUnterdiensteEinfuegen()
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t------------------------------------");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  START:\t- MULTIPLEX UNTERDIENSTE EINFUEGEN -");
            }

            FortschrittSetzen("Multiplex-Unterdienste einfügen");

            string SQLAbfrage = GibSQLDiensteMultiplexUnterdiensteEinfuegen();

            if (!SQLsAusfuehren(SQLAbfrage))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.fehler,
                                    string.Format("      \t  Multiplex-Unterdienste konnten nicht eingefuegt werden!"));
                }
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ENDE: \t- MULTIPLEX UNTERDIENSTE EINFUEGEN -");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t------------------------------------");
            }
            return true;
        }

        /// <summary>
        /// Gives each service one or two fiber rows according to ANZAHL_FASERN, using two
        /// statements that run in one transaction.
        /// </summary>
        private bool DiensteFasernEinfuegen()
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t--------------------------");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  START:\t- DIENSTFASERN EINFUEGEN -");
            }

            FortschrittSetzen("Dienstfasern einfügen");

            string SQLAbfrage = GibSQLDiensteFasernEinfuegen();

            if (!SQLsAusfuehren(SQLAbfrage))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.fehler,
                                    string.Format("      \t  Dienstefasern konnten nicht eingefuegt werden!"));
                }
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ENDE: \t- DIENSTFASERN EINFUEGEN -");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t--------------------------");
            }
            return true;
        }

        #endregion Dienste

        #region Endverschluesse

        /// <summary>
        /// Creates one patch field for each pair of closure and node, with the number of slots
        /// taken from the port numbers found for that closure.
        /// </summary>
        private bool EndverschluesseEinfuegen()
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t-----------------------------");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  START:\t- ENDVERSCHLUESSE EINFUEGEN -");
            }

            FortschrittSetzen("Endverschlüsse einfügen");

            string SQLAbfrage = GibSQLEndverschluesseEinfuegen();

            if (!SQLsAusfuehren(SQLAbfrage))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.fehler,
                                    string.Format("      \t  Endverschluesse konnten nicht eingefuegt werden!"));
                }
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ENDE: \t- ENDVERSCHLUESSE EINFUEGEN -");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t-----------------------------");
            }
            return true;
        }

        /// <summary>
        /// Creates the numbered slots of every field in T_LWL_RANGIER_FELDER, which at this point
        /// holds only closure fields, and links slots to cable fibers where a field name matches a
        /// cable.
        /// </summary>
        private bool EndverschluesseSteckplaetzeEinfuegen()
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t------------------------------------------");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  START:\t- ENDVERSCHLUESSE-STECKPLAETZE EINFUEGEN -");
            }

            FortschrittSetzen("Endverschlüsse-Steckplätze einfügen");

            string SQLAbfrage = GibSQLEndverschluesseSteckplaetzeEinfuegen();

            if (!SQLsAusfuehren(SQLAbfrage))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.fehler,
                                    string.Format("      \t  Endverschluesse-Steckplaetze konnten nicht eingefuegt werden!"));
                }
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ENDE: \t- ENDVERSCHLUESSE-STECKPLAETZE EINFUEGEN -");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t------------------------------------------");
            }
            return true;
        }

        /// <summary>
        /// Connects closure slots at the same node that carry the same service strand.
        /// </summary>
        private bool SteckplatzVerbindungenEinfuegen()
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t------------------------------------");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  START:\t- STECKPLATZVERBINDUNGEN EINFUEGEN -");
            }

            FortschrittSetzen("Steckplatzverbindungen einfügen");

            string SQLAbfrage = GibSQLSteckplatzVerbindungenEinfuegen();

            if (!SQLsAusfuehren(SQLAbfrage))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.fehler,
                                    string.Format("      \t  Steckplatzverbindungen konnten nicht eingefuegt werden!"));
                }
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ENDE: \t- STECKPLATZVERBINDUNGEN EINFUEGEN -");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t------------------------------------");
            }
            return true;
        }

        #endregion Endverschluesse

        #region Aktives Geraet

        /// <summary>
        /// Adds one 'aktives Gerät' field of type 8 for each node chosen as a service endpoint by
        /// the selection in GibSQLAktiveGeraeteEinfuegen.
        /// </summary>
        private bool AktiveGeraeteEinfuegen()
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t----------------------------");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  START:\t- AKTIVE GERAETE EINFUEGEN -");
            }

            FortschrittSetzen("Aktive Geräte einfügen");

            string SQLAbfrage = GibSQLAktiveGeraeteEinfuegen();

            if (!SQLsAusfuehren(SQLAbfrage))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.fehler,
                                    string.Format("      \t  Aktive Geraete konnten nicht eingefuegt werden!"));
                }
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ENDE: \t- AKTIVE GERAETE EINFUEGEN -");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t----------------------------");
            }
            return true;
        }

        /// <summary>
        /// Fills the 'aktives Gerät' fields with numbered slots, each pointing at a service fiber.
        /// </summary>
        private bool AktiveGeraeteSteckplaetzeEinfuegen()
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t-----------------------------------------");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  START:\t- AKTIVE GERAETE STECKPLAETZE EINFUEGEN -");
            }

            FortschrittSetzen("Aktive Geräte Steckplätze einfügen");

            string SQLAbfrage = GibSQLAktiveGeraeteSteckplaetzeEinfuegen();

            if (!SQLsAusfuehren(SQLAbfrage))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.fehler,
                                    string.Format("      \t  Aktive Geraete Steckplaetze konnten nicht eingefuegt werden!"));
                }
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ENDE: \t- AKTIVE GERAETE STECKPLAETZE EINFUEGEN -");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t-----------------------------------------");
            }
            return true;
        }

        /// <summary>
        /// Links each active-device slot with the closure slot of the same strand.
        /// </summary>
        private bool AktiveGeraeteSteckplaetzeVerbindungenEinfuegen()
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t---------------------------------------------------");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  START:\t- AKTIVE GERAETE STECKPLATZVERBINDUNGEN EINFUEGEN -");
            }

            FortschrittSetzen("Aktive Geräte Steckplatzverbindungen einfügen");

            string SQLAbfrage = GibSQLAktiveGeraeteSteckplaetzeVerbindungenEinfuegen();

            if (!SQLsAusfuehren(SQLAbfrage))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.fehler,
                                    string.Format("      \t  Aktive Geraete Steckplatzverbindungen konnten nicht eingefuegt werden!"));
                }
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ENDE: \t- AKTIVE GERAETE STECKPLATZVERBINDUNGEN EINFUEGEN -");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t---------------------------------------------------");
            }
            return true;
        }

        #endregion Aktives Geraet

        #region Korrigieren

        /// <summary>
        /// Replaces every '|' with '/' in all service names with a single UPDATE. For example, a
        /// name ending in [1|1] becomes [1/1].
        /// </summary>
        private bool DienstNamenKorrigieren()
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t---------------------------");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  START:\t- DIENSTNAMEN KORRIGIEREN -");
            }

            FortschrittSetzen("Dienstnamen korrigieren");

            string SQLAbfrage = "UPDATE T_LWL_DIENSTE SET NAME = REPLACE(NAME, '|', '/')";

            if (!SQLsAusfuehren(SQLAbfrage))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.fehler,
                                    string.Format("      \t  Dienstnamen konnten nicht korrigiert werden!"));
                }
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ENDE: \t- DIENSTNAMEN KORRIGIEREN -");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.info,
                                "  ------\t---------------------------");
            }
            return true;
        }

        #endregion Korrigieren

        #endregion Datenumwandlung IMS->LWLDB

        #endregion Datenumwandlung

        #region Pruefungen

        /// <summary>
        /// Writes the results of all checks into one report file and opens it in Notepad. A section
        /// appears only when its query returns rows, so an empty file means every check found
        /// nothing. The start and end node checks join T_LWL_KNOTEN, so they reflect the node table
        /// left by the last migration. The other checks read only the IMS tables.
        /// </summary>
        public bool PruefungDurchfuehern()
        {
            DataGridViewSelectedRowCollection SelektierteZeilen = m_FormHaupt.m_DataGrid.SelectedRows;
            if (SelektierteZeilen.Count == 1)
            {
                // Spalten ermitteln
                int Index_Name = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Name", true);

                // Index der Zuordnung
                if (Index_Name == -1)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte 'Name' nicht finden!"));
                    return false;
                }

                m_Datenquelle = SelektierteZeilen[0].Cells[Index_Name].Value.ToString().Trim();

                // Datenquelle verbinden
                if (!DatenQuelleVerbinden(m_Datenquelle))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Es konnte keine Verbindung mit der Datenquelle hergestellt werden!" +
                                                             "Datenquelle: {0}", m_Datenquelle));
                    return false;
                }

                // The report file goes to the temp folder, named from the local time down to the
                // second in the same way as the log.
                string FrmErgebnisName = Path.Combine(Path.GetTempPath(),
                                                      string.Format("IMS_CU_Pruefung_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
                                                                    DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
                                                                    DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));

                // new StreamWriter(path) creates or overwrites the file and writes UTF-8 without a
                // byte order mark.
                StreamWriter FrmErgebnis = new StreamWriter(FrmErgebnisName);

                //
                // Nicht eindeutige Knoten
                //
                string SQLAbfrage = GibSQLNichtEindeutigeKnoten();

                // When a query fails, the unfinished report file is closed and the connection
                // closed. OeffneLog then only closes the log, because this path never sets
                // m_fgZeigeLog.
                if (!m_DB.SQLAbfrage(SQLAbfrage))
                {
                    FrmErgebnis.Close();
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\n{0}", SQLAbfrage));
                    VerbindungenSchliessen();
                    OeffneLog();
                    return false;
                }

                // Only column 1, the designation, is printed. A designation shared by three nodes
                // is listed twice, once for each node ID that is left out.
                if (m_DB.Reader.HasRows)
                {
                    FrmErgebnis.WriteLine("--- NICHT EINDEUTIGE KNOTEN ---");
                    FrmErgebnis.WriteLine("Knotenbezeichnung, die für mehr als einen Knoten verwendet wird\r\n");
                    FrmErgebnis.WriteLine("Bezeichnung");

                    while (m_DB.Reader.Read())
                    {
                        string Bezeichnung = m_DB.Reader[1].ToString().Trim();
                        
                        FrmErgebnis.WriteLine(string.Format("{0}", Bezeichnung));
                    }

                    FrmErgebnis.WriteLine("\r\n");
                }

                //
                // Nicht eindeutige Kabel
                //
                SQLAbfrage = GibSQLNichtEindeutigeKabel();

                if (!m_DB.SQLAbfrage(SQLAbfrage))
                {
                    FrmErgebnis.Close();
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\n{0}", SQLAbfrage));
                    VerbindungenSchliessen();
                    OeffneLog();
                    return false;
                }

                if (m_DB.Reader.HasRows)
                {
                    FrmErgebnis.WriteLine("--- NICHT EINDEUTIGE KABEL ---");
                    FrmErgebnis.WriteLine("Kabelbezeichnung, die für mehr als ein Kabel verwendet wird\r\n");
                    FrmErgebnis.WriteLine("Bezeichnung");

                    while (m_DB.Reader.Read())
                    {
                        string Bezeichnung = m_DB.Reader[1].ToString().Trim();

                        FrmErgebnis.WriteLine(string.Format("{0}", Bezeichnung));
                    }

                    FrmErgebnis.WriteLine("\r\n");
                }

                //
                // Nicht eindeutige Kabel von
                //
                SQLAbfrage = GibSQLNichtEindeutigeKabelVon(true);

                // true asks for the full listing: every cable whose start node resolves, not only
                // the repeated rows, sorted by designation, start name and end name.
                if (!m_DB.SQLAbfrage(SQLAbfrage))
                {
                    FrmErgebnis.Close();
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\n{0}", SQLAbfrage));
                    VerbindungenSchliessen();
                    OeffneLog();
                    return false;
                }

                if (m_DB.Reader.HasRows)
                {
                    FrmErgebnis.WriteLine("--- KABEL MIT NICHT EINDEUTIGEN STARTKNOTEN ---");
                    FrmErgebnis.WriteLine("Kabel, deren Startknoten nicht eindeutig ist\r\n");
                    FrmErgebnis.WriteLine("Bezeichnung\tVon Knoten\tNach Knoten");

                    while (m_DB.Reader.Read())
                    {
                        string Bezeichnung = m_DB.Reader[1].ToString().Trim();
                        string VonKnoten = m_DB.Reader[2].ToString().Trim();
                        string NachKnoten = m_DB.Reader[3].ToString().Trim();

                        FrmErgebnis.WriteLine(string.Format("{0}\t{1}\t{2}", Bezeichnung, VonKnoten, NachKnoten));
                    }

                    FrmErgebnis.WriteLine("\r\n");
                }

                //
                // Nicht eindeutige Kabel nach
                //
                SQLAbfrage = GibSQLNichtEindeutigeKabelNach(true);

                if (!m_DB.SQLAbfrage(SQLAbfrage))
                {
                    FrmErgebnis.Close();
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\n{0}", SQLAbfrage));
                    VerbindungenSchliessen();
                    OeffneLog();
                    return false;
                }

                if (m_DB.Reader.HasRows)
                {
                    FrmErgebnis.WriteLine("--- KABEL MIT NICHT EINDEUTIGEN ENDKNOTEN ---");
                    FrmErgebnis.WriteLine("Kabel, deren Endknoten nicht eindeutig ist\r\n");
                    FrmErgebnis.WriteLine("Bezeichnung\tVon Knoten\tNach Knoten");

                    while (m_DB.Reader.Read())
                    {
                        string Bezeichnung = m_DB.Reader[1].ToString().Trim();
                        string VonKnoten = m_DB.Reader[2].ToString().Trim();
                        string NachKnoten = m_DB.Reader[3].ToString().Trim();

                        FrmErgebnis.WriteLine(string.Format("{0}\t{1}\t{2}", Bezeichnung, VonKnoten, NachKnoten));
                    }

                    FrmErgebnis.WriteLine("\r\n");
                }

                //
                // Verzweigungen
                //
                SQLAbfrage = GibSQLVerzweigungen();

                if (!m_DB.SQLAbfrage(SQLAbfrage))
                {
                    FrmErgebnis.Close();
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\n{0}", SQLAbfrage));
                    VerbindungenSchliessen();
                    OeffneLog();
                    return false;
                }

                if (m_DB.Reader.HasRows)
                {
                    FrmErgebnis.WriteLine("--- DIENST VERZWEIGUNGEN ---");
                    FrmErgebnis.WriteLine("Dienste, die in einem Endverschluss mehr als zweimal auftauchen\r\n");
                    FrmErgebnis.WriteLine("Anzahl\tKnoten\tBezeichnung\tDienst");

                    while (m_DB.Reader.Read())
                    {
                        // These columns are read by name, so the aliases in GibSQLVerzweigungen
                        // must stay ID_KNOTEN, BEZEICHNUNG, DIENST and ANZAHL.
                        string Knoten = m_DB.Reader["ID_KNOTEN"].ToString().Trim();
                        string Bezeichnung = m_DB.Reader["BEZEICHNUNG"].ToString().Trim();
                        string Dienst = m_DB.Reader["DIENST"].ToString().Trim();
                        string Anzahl = m_DB.Reader["ANZAHL"].ToString().Trim();

                        FrmErgebnis.WriteLine(string.Format("{0}\t{1}\t{2}\t{3}", Anzahl, Knoten, Bezeichnung, Dienst));
                    }

                    FrmErgebnis.WriteLine("\r\n");
                }

                //
                // Zweifelhafte Anschluesse
                //
                SQLAbfrage = GibSQLZweifelhafteAnschluesse();

                if (!m_DB.SQLAbfrage(SQLAbfrage))
                {
                    FrmErgebnis.Close();
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\n{0}", SQLAbfrage));
                    VerbindungenSchliessen();
                    OeffneLog();
                    return false;
                }

                if (m_DB.Reader.HasRows)
                {
                    FrmErgebnis.WriteLine("--- ZWEIFELHAFTE ANSCHLUSSNUMMERN ---");
                    FrmErgebnis.WriteLine("Anschlussnummern, die von der Migration nicht interpretiert werden können!\r\n");
                    FrmErgebnis.WriteLine("Knoten\tBezeichnung\tEndverschluss\tAnschlussnummer\tDienst");

                    while (m_DB.Reader.Read())
                    {
                        // These columns are read by name from GibSQLZweifelhafteAnschluesse, so
                        // its select list must keep these aliases.
                        string Knoten = m_DB.Reader["ID_KNOTEN"].ToString().Trim();
                        string Bezeichnung = m_DB.Reader["BEZEICHNUNG"].ToString().Trim();
                        string Endverschluss = m_DB.Reader["ENDVERSCHLUSS"].ToString().Trim();
                        string Anschlussnummer = m_DB.Reader["ANSCHLUSSNR"].ToString().Trim();
                        string Dienst = m_DB.Reader["DIENST"].ToString().Trim();

                        FrmErgebnis.WriteLine(string.Format("{0}\t{1}\t{2}\t{3}\t{4}", Knoten, Bezeichnung, Endverschluss, Anschlussnummer, Dienst));
                    }

                    FrmErgebnis.WriteLine("\r\n");
                }

                //
                // Dienste mit zweifelhafter Fasernanzahl
                //
                SQLAbfrage = GibSQLZweifelhafteDiensteFasernzahl();

                if (!m_DB.SQLAbfrage(SQLAbfrage))
                {
                    FrmErgebnis.Close();
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\n{0}", SQLAbfrage));
                    VerbindungenSchliessen();
                    OeffneLog();
                    return false;
                }

                if (m_DB.Reader.HasRows)
                {
                    FrmErgebnis.WriteLine("--- DIENSTE MIT ZWEIFELHAFTER FASERNANZAHL ---");
                    FrmErgebnis.WriteLine("Dienst");

                    while (m_DB.Reader.Read())
                    {
                        string Dienst = m_DB.Reader["DIENST"].ToString().Trim();

                        FrmErgebnis.WriteLine(string.Format("{0}", Dienst));
                    }
                }

                // The writer is closed before Notepad starts, so the file is flushed and released
                // when it opens.
                FrmErgebnis.Close();

                // Process.Start returns immediately; the method does not wait for Notepad to
                // close.
                Process.Start("notepad.exe", FrmErgebnisName);

                // Connection and log are closed only after the report is written. OeffneLog shows
                // nothing unless an earlier migration on this instance set m_fgZeigeLog.
                VerbindungenSchliessen();
                OeffneLog();
            }
            else
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie genau eine Datenquelle!"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs only the branching query and writes its rows to a separate temp file. With no rows
        /// it shows a message, closes the connection and returns true without creating a file.
        /// </summary>
        public bool VerzweigungenErmitteln()
        {
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }
            DataGridViewSelectedRowCollection SelektierteZeilen = m_FormHaupt.m_DataGrid.SelectedRows;
            if (SelektierteZeilen.Count == 1)
            {
                // Spalten ermitteln
                int Index_Name = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Name", true);

                // Index der Zuordnung
                if (Index_Name == -1)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte 'Name' nicht finden!"));
                    return false;
                }

                m_Datenquelle = SelektierteZeilen[0].Cells[Index_Name].Value.ToString().Trim();

                // Datenquelle verbinden
                if (!DatenQuelleVerbinden(m_Datenquelle))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Es konnte keine Verbindung mit der Datenquelle hergestellt werden!" +
                                                             "Datenquelle: {0}", m_Datenquelle));
                    return false;
                }

                //
                // Verzweigungen
                //
                string SQLAbfrage = GibSQLVerzweigungen();

                if (!m_DB.SQLAbfrage(SQLAbfrage))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\n{0}", SQLAbfrage));
                    VerbindungenSchliessen();
                    OeffneLog();
                    return false;
                }

                if (!m_DB.Reader.HasRows)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Keine Verzweigungen gefunden."));
                    VerbindungenSchliessen();
                    OeffneLog();
                    return true;
                }

                string FrmErgebnisName = Path.Combine(Path.GetTempPath(),
                                                      string.Format("IMSVerzweigungenErmitteln_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
                                                                    DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
                                                                    DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));

                StreamWriter FrmErgebnis = new StreamWriter(FrmErgebnisName);

                FrmErgebnis.WriteLine("Anzahl\tKnoten\tBezeichnung\tDienst");

                while (m_DB.Reader.Read())
                {
                    string Knoten = m_DB.Reader["ID_KNOTEN"].ToString().Trim();
                    string Bezeichnung = m_DB.Reader["BEZEICHNUNG"].ToString().Trim();
                    string Dienst = m_DB.Reader["DIENST"].ToString().Trim();
                    string Anzahl = m_DB.Reader["ANZAHL"].ToString().Trim();

                    FrmErgebnis.WriteLine(string.Format("{0}\t{1}\t{2}\t{3}", Anzahl, Knoten, Bezeichnung, Dienst));
                }

                FrmErgebnis.Close();

                Process.Start("notepad.exe", FrmErgebnisName);

                VerbindungenSchliessen();
                OeffneLog();
            }
            else
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie genau eine Datenquelle!"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Counts the rows of T_IMS_FERNMELDE_KNOTEN_BELEG per node, designation and service, and
        /// keeps counts above 2. For example, service S listed three times at node 10 under one
        /// designation gets ANZAHL 3 and is reported, while two rows are not. The ordinal ORDER BY
        /// sorts by count descending, then by service, designation and node.
        /// </summary>
        private string GibSQLVerzweigungen()
        {
            string SQLAbfrage = string.Format(@"
WITH V_VERZWEIGUNG AS
(
SELECT DISTINCT
ID_KNOTEN,
BEZEICHNUNG,
DIENST,
COUNT(*) ANZAHL
FROM
T_IMS_FERNMELDE_KNOTEN_BELEG
WHERE
DIENST IS NOT NULL
GROUP BY
ID_KNOTEN,
BEZEICHNUNG,
DIENST
)

SELECT
ID_KNOTEN,
BEZEICHNUNG,
DIENST,
ANZAHL
FROM
V_VERZWEIGUNG
WHERE
ANZAHL > 2
ORDER BY
4 DESC,
3,
2,
1
");
            return SQLAbfrage;
        }

        /// <summary>
        /// Same flow as VerzweigungenErmitteln, using the doubtful-port query. Each line of the
        /// file gives node, designation, closure, port and service.
        /// </summary>
        public bool ZweifelhafteAnschluesseErmitteln()
        {
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }
            DataGridViewSelectedRowCollection SelektierteZeilen = m_FormHaupt.m_DataGrid.SelectedRows;
            if (SelektierteZeilen.Count == 1)
            {
                // Spalten ermitteln
                int Index_Name = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Name", true);

                // Index der Zuordnung
                if (Index_Name == -1)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte 'Name' nicht finden!"));
                    return false;
                }

                m_Datenquelle = SelektierteZeilen[0].Cells[Index_Name].Value.ToString().Trim();

                // Datenquelle verbinden
                if (!DatenQuelleVerbinden(m_Datenquelle))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Es konnte keine Verbindung mit der Datenquelle hergestellt werden!" +
                                                             "Datenquelle: {0}", m_Datenquelle));
                    return false;
                }

                //
                // Zweifelhafte Anschluesse
                //
                string SQLAbfrage = GibSQLZweifelhafteAnschluesse();

                if (!m_DB.SQLAbfrage(SQLAbfrage))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\n{0}", SQLAbfrage));
                    VerbindungenSchliessen();
                    OeffneLog();
                    return false;
                }

                if (!m_DB.Reader.HasRows)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Keine zweifelhaften Anschlüsse gefunden."));
                    VerbindungenSchliessen();
                    OeffneLog();
                    return true;
                }

                string FrmErgebnisName = Path.Combine(Path.GetTempPath(),
                                                      string.Format("IMSZweifelhafteAnschluesseErmitteln_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
                                                                    DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
                                                                    DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));

                StreamWriter FrmErgebnis = new StreamWriter(FrmErgebnisName);

                FrmErgebnis.WriteLine("Knoten\tBezeichnung\tEndverschluss\tAnschlussnummer\tDienst");

                while (m_DB.Reader.Read())
                {
                    string Knoten = m_DB.Reader["ID_KNOTEN"].ToString().Trim();
                    string Bezeichnung = m_DB.Reader["BEZEICHNUNG"].ToString().Trim();
                    string Endverschluss = m_DB.Reader["ENDVERSCHLUSS"].ToString().Trim();
                    string Anschlussnummer = m_DB.Reader["ANSCHLUSSNR"].ToString().Trim();
                    string Dienst = m_DB.Reader["DIENST"].ToString().Trim();

                    FrmErgebnis.WriteLine(string.Format("{0}\t{1}\t{2}\t{3}\t{4}", Knoten, Bezeichnung, Endverschluss, Anschlussnummer, Dienst));
                }

                FrmErgebnis.Close();

                Process.Start("notepad.exe", FrmErgebnisName);

                VerbindungenSchliessen();
                OeffneLog();
            }
            else
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie genau eine Datenquelle!"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lists ports whose first run of non-digit characters is anything other than exactly 'a'
        /// or 'b'. For example, '12' has no letters and '12a' passes, while '12c', '12ab' and 'A12'
        /// are listed, because the comparison is case-sensitive. Only the first run counts, so
        /// '1a2c' passes. Rows without a service are ignored.
        /// </summary>
        private string GibSQLZweifelhafteAnschluesse()
        {
            string SQLAbfrage = string.Format(@"
SELECT DISTINCT
ID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
ANSCHLUSSNR,
DIENST
FROM
T_IMS_FERNMELDE_KNOTEN_BELEG
WHERE
DIENST IS NOT NULL
AND REGEXP_SUBSTR( ANSCHLUSSNR, '\D+' ) IS NOT NULL
AND REGEXP_SUBSTR( ANSCHLUSSNR, '\D+' ) NOT IN ('a', 'b')
ORDER BY
ID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
ANSCHLUSSNR,
DIENST
");

            return SQLAbfrage;
        }

        /// <summary>
        /// Same flow for services with mixed fiber counts; the file holds one service name per
        /// line.
        /// </summary>
        public bool ZweifelhafteDiensteFasernzahlErmitteln()
        {
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }
            DataGridViewSelectedRowCollection SelektierteZeilen = m_FormHaupt.m_DataGrid.SelectedRows;
            if (SelektierteZeilen.Count == 1)
            {
                // Spalten ermitteln
                int Index_Name = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Name", true);

                // Index der Zuordnung
                if (Index_Name == -1)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte 'Name' nicht finden!"));
                    return false;
                }

                m_Datenquelle = SelektierteZeilen[0].Cells[Index_Name].Value.ToString().Trim();

                // Datenquelle verbinden
                if (!DatenQuelleVerbinden(m_Datenquelle))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Es konnte keine Verbindung mit der Datenquelle hergestellt werden!" +
                                                             "Datenquelle: {0}", m_Datenquelle));
                    return false;
                }

                //
                // Dienste mit zweifelhafter Fasernanzahl
                //
                string SQLAbfrage = GibSQLZweifelhafteDiensteFasernzahl();

                if (!m_DB.SQLAbfrage(SQLAbfrage))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\n{0}", SQLAbfrage));
                    VerbindungenSchliessen();
                    OeffneLog();
                    return false;
                }

                if (!m_DB.Reader.HasRows)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Keine zweifelhaften Anschlüsse gefunden."));
                    VerbindungenSchliessen();
                    OeffneLog();
                    return true;
                }

                string FrmErgebnisName = Path.Combine(Path.GetTempPath(),
                                                      string.Format("ZweifelhafteDiensteFasernzahlErmitteln_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
                                                                    DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
                                                                    DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));

                StreamWriter FrmErgebnis = new StreamWriter(FrmErgebnisName);

                FrmErgebnis.WriteLine("Dienst");

                while (m_DB.Reader.Read())
                {
                    string Dienst = m_DB.Reader["DIENST"].ToString().Trim();
                    
                    FrmErgebnis.WriteLine(string.Format("{0}", Dienst));
                }

                FrmErgebnis.Close();

                Process.Start("notepad.exe", FrmErgebnisName);

                VerbindungenSchliessen();
                OeffneLog();
            }
            else
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie genau eine Datenquelle!"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Finds services that get 2 fibers on one port with digits only and 1 fiber on another
        /// port that has letters. For example, service S on ports '5' and '6a' yields rows (S,2)
        /// and (S,1). The self-join pairs them and S is listed once. GibSQLDiensteEinfuegen gives
        /// such a service its MAX, which is 2 fibers.
        /// </summary>
        private string GibSQLZweifelhafteDiensteFasernzahl()
        {
            string SQLAbfrage = string.Format(@"
WITH V_ANSCHLUESSE AS
(
SELECT
ID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
LTRIM(ANSCHLUSSNR, '0') AS ANSCHLUSSNR,
CASE WHEN REGEXP_SUBSTR( ANSCHLUSSNR, '\D+' ) IS NULL THEN 2 ELSE 1 END AS ANZAHL_FASERN,
DIENST
FROM
T_IMS_FERNMELDE_KNOTEN_BELEG
WHERE
DIENST IS NOT NULL
),

V_DIENST AS
(
SELECT DISTINCT
DIENST,
ANZAHL_FASERN
FROM
V_ANSCHLUESSE
ORDER BY
1
)


SELECT DISTINCT
v1.DIENST
FROM
V_DIENST v1,
V_DIENST v2
WHERE
v1.DIENST = v2.DIENST
AND v1.ANZAHL_FASERN <> v2.ANZAHL_FASERN
ORDER BY
1

");

            return SQLAbfrage;
        }

        #endregion Pruefungen

        #region SQL

        /// <summary>
        /// The ten DELETEs are separated by '#' for SQLsAusfuehren. Rows that refer to other rows
        /// are deleted first: slot connections before slots, slots before fields, service fibers
        /// before services, cable fibers before cables, and nodes last.
        /// </summary>
        private string GibSQLTabellenLoeschen()
        {
            string SQL = string.Format(@"
DELETE FROM T_LWL_RANGIER_STECKPLATZ_VERB#
DELETE FROM T_LWL_RANGIER_STECKPLAETZE#
DELETE FROM T_LWL_RANGIER_FELDER#
DELETE FROM T_LWL_DIENSTE_UNTERGEORDNET#
DELETE FROM T_LWL_DIENSTE_VERFOLGEN#
DELETE FROM T_LWL_DIENSTE_FASERN#
DELETE FROM T_LWL_DIENSTE#
DELETE FROM T_LWL_KABEL_FASERN#
DELETE FROM T_LWL_KABEL#
DELETE FROM T_LWL_KNOTEN
");
            return SQL;
        }

        /// <summary>
        /// Callers read the two columns by position, ID as 0 and BEZEICHNUNG as 1. A NULL
        /// designation never matches in the self-join, so nodes without a designation are never
        /// reported.
        /// </summary>
        private string GibSQLNichtEindeutigeKnoten()
        {
            // The self-join keeps only names that occur more than once. DENSE_RANK ordered by ID
            // DESC gives the highest ID RN = 1, so that row is kept and every other row with the
            // same name is returned for exclusion. For example, IDs 5, 8 and 11 named "X" return 8
            // and 5.
            string SQL = string.Format(@"
WITH V_KNOTEN_DOPPELT AS
(
SELECT
k1.ID,
k1.BEZEICHNUNG,
DENSE_RANK() OVER (PARTITION BY k1.BEZEICHNUNG ORDER BY k1.ID DESC) AS RN
FROM
T_IMS_LWL_KNOTEN k1,
T_IMS_LWL_KNOTEN k2
WHERE
k1.BEZEICHNUNG = k2.BEZEICHNUNG
AND k1.ID <> k2.ID
ORDER BY
k1.BEZEICHNUNG,
k1.ID DESC
)

SELECT DISTINCT
ID,
BEZEICHNUNG
FROM
V_KNOTEN_DOPPELT
WHERE
RN <> 1
");
            return SQL;
        }

        /// <summary>
        /// Copies IMS nodes into T_LWL_KNOTEN. The IMS ID becomes NUMMER, which later steps use to
        /// find a node from IMS port rows, and SYS_GUID supplies a new 32-hex-digit ID_GUID. Only
        /// nodes whose designation appears in T_IMS_FERNMELDE_KNOTEN_BELEG are copied. ID_PROJEKT
        /// comes from a scalar subquery by project name: no match gives NULL, and more than one
        /// match makes Oracle raise an error.
        /// </summary>
        private string GibSQLKnotenEinfuegen()
        {
            string SQL = string.Format(@"
INSERT INTO T_LWL_KNOTEN (NUMMER, NAME, ID_GUID, ID_PROJEKT)

SELECT
ID,
BEZEICHNUNG,
RAWTOHEX(SYS_GUID()),
(SELECT ID_GUID FROM T_LWL_PROJEKTE WHERE NAME = 'Stadtwerke Mellenor')
FROM
T_IMS_LWL_KNOTEN
WHERE
BEZEICHNUNG IN (SELECT DISTINCT BEZEICHNUNG FROM T_IMS_FERNMELDE_KNOTEN_BELEG)
");
            // With duplicates present, the same statement gets an extra ID NOT IN filter. For
            // example, IDs 8 and 5 give ID NOT IN (8, 5). A single ID gives a list with just that
            // ID.
            if (m_NichtEindeutigeKnoten != null
                && m_NichtEindeutigeKnoten.Count > 0)
            {
                string DoppelteKnotenNummern = m_NichtEindeutigeKnoten[0].m_Id;
                if (m_NichtEindeutigeKnoten.Count > 1)
                {
                    for (int i = 1; i < m_NichtEindeutigeKnoten.Count; i++)
                    {
                        DoppelteKnotenNummern = string.Format("{0}, {1}", DoppelteKnotenNummern, m_NichtEindeutigeKnoten[i].m_Id);
                    }
                }
                SQL = string.Format(@"
INSERT INTO T_LWL_KNOTEN (NUMMER, NAME, ID_GUID, ID_PROJEKT)

SELECT
ID,
BEZEICHNUNG,
RAWTOHEX(SYS_GUID()),
(SELECT ID_GUID FROM T_LWL_PROJEKTE WHERE NAME = 'Stadtwerke Mellenor')
FROM
T_IMS_LWL_KNOTEN
WHERE
BEZEICHNUNG IN (SELECT DISTINCT BEZEICHNUNG FROM T_IMS_FERNMELDE_KNOTEN_BELEG)
AND
ID NOT IN ({0})
",
DoppelteKnotenNummern);
            }

            return SQL;
        }

        /// <summary>
        /// Applies the node-check pattern to T_IMS_LWL_KABEL.LWLKABEL. For every cable designation
        /// used by several IDs, it returns ID and LWLKABEL for all IDs except the highest.
        /// </summary>
        private string GibSQLNichtEindeutigeKabel()
        {
            string SQL = string.Format(@"
WITH V_KABEL_DOPPELT AS
(
SELECT
k1.ID,
k1.LWLKABEL,
DENSE_RANK() OVER (PARTITION BY k1.LWLKABEL ORDER BY k1.ID DESC) AS RN
FROM
T_IMS_LWL_KABEL k1,
T_IMS_LWL_KABEL k2
WHERE
k1.LWLKABEL = k2.LWLKABEL
AND k1.ID <> k2.ID
ORDER BY
k1.LWLKABEL,
k1.ID DESC
)

SELECT DISTINCT
ID,
LWLKABEL
FROM
V_KABEL_DOPPELT
WHERE
RN <> 1
");
            return SQL;
        }

        /// <summary>
        /// Joins each IMS cable to target nodes by name at both ends and keeps cables whose start
        /// node resolves. ROW_NUMBER numbers the joined rows per cable ID, so any repetition,
        /// whether from several nodes sharing the start name or the end name, produces RN 2 and
        /// higher. For example, cable 7 whose end name matches two nodes yields RN 1 and 2. ID 7 is
        /// returned once, and the whole cable is later excluded.
        /// </summary>
        private string GibSQLNichtEindeutigeKabelVon(bool fgGesamt)
        {
            string SQL = string.Format(@"
WITH V_KABEL_VON AS
(
SELECT
k.ID,
k.LWLKABEL,
kn_von.ID_GUID AS ID_VON,
kn_von.NAME AS NAME_VON,
kn_nach.ID_GUID AS ID_NACH,
kn_nach.NAME AS NAME_NACH,
ROW_NUMBER() OVER (PARTITION BY k.ID ORDER BY kn_von.ID_GUID NULLS LAST) AS RN
FROM
T_IMS_LWL_KABEL k
LEFT JOIN T_LWL_KNOTEN kn_von ON kn_von.NAME = k.VON
LEFT JOIN T_LWL_KNOTEN kn_nach ON kn_nach.NAME = k.NACH
WHERE
kn_von.ID_GUID IS NOT NULL
ORDER BY
1
)

SELECT
ID,
LWLKABEL,
NAME_VON,
NAME_NACH
FROM
V_KABEL_VON
WHERE
RN <> 1
");
            // The check report wants every cable with a resolved start node, so this variant drops
            // the RN filter and sorts by designation, start name and end name.
            if (fgGesamt)
            {
                SQL = string.Format(@"
WITH V_KABEL_VON AS
(
SELECT
k.ID,
k.LWLKABEL,
kn_von.ID_GUID AS ID_VON,
kn_von.NAME AS NAME_VON,
kn_nach.ID_GUID AS ID_NACH,
kn_nach.NAME AS NAME_NACH,
ROW_NUMBER() OVER (PARTITION BY k.ID ORDER BY kn_von.ID_GUID NULLS LAST) AS RN
FROM
T_IMS_LWL_KABEL k
LEFT JOIN T_LWL_KNOTEN kn_von ON kn_von.NAME = k.VON
LEFT JOIN T_LWL_KNOTEN kn_nach ON kn_nach.NAME = k.NACH
WHERE
kn_von.ID_GUID IS NOT NULL
ORDER BY
1
)

SELECT
ID,
LWLKABEL,
NAME_VON,
NAME_NACH
FROM
V_KABEL_VON
ORDER BY
2, 3, 4
");
            }
            return SQL;
        }

        /// <summary>
        /// Mirror of GibSQLNichtEindeutigeKabelVon for the end node: it keeps cables whose end
        /// resolves and numbers the rows per cable by the end node GUID.
        /// </summary>
        private string GibSQLNichtEindeutigeKabelNach(bool fgGesamt)
        {
            string SQL = string.Format(@"
WITH V_KABEL_NACH AS
(
SELECT
k.ID,
k.LWLKABEL,
kn_von.ID_GUID AS ID_VON,
kn_von.NAME AS NAME_VON,
kn_nach.ID_GUID AS ID_NACH,
kn_nach.NAME AS NAME_NACH,
ROW_NUMBER() OVER (PARTITION BY k.ID ORDER BY kn_nach.ID_GUID NULLS LAST) AS RN
FROM
T_IMS_LWL_KABEL k
LEFT JOIN T_LWL_KNOTEN kn_von ON kn_von.NAME = k.VON
LEFT JOIN T_LWL_KNOTEN kn_nach ON kn_nach.NAME = k.NACH
WHERE
kn_nach.ID_GUID IS NOT NULL
ORDER BY
1
)

SELECT
ID,
LWLKABEL,
NAME_VON,
NAME_NACH
FROM
V_KABEL_NACH
WHERE
RN <> 1
");
            if (fgGesamt)
            {
                SQL = string.Format(@"
WITH V_KABEL_NACH AS
(
SELECT
k.ID,
k.LWLKABEL,
kn_von.ID_GUID AS ID_VON,
kn_von.NAME AS NAME_VON,
kn_nach.ID_GUID AS ID_NACH,
kn_nach.NAME AS NAME_NACH,
ROW_NUMBER() OVER (PARTITION BY k.ID ORDER BY kn_nach.ID_GUID NULLS LAST) AS RN
FROM
T_IMS_LWL_KABEL k
LEFT JOIN T_LWL_KNOTEN kn_von ON kn_von.NAME = k.VON
LEFT JOIN T_LWL_KNOTEN kn_nach ON kn_nach.NAME = k.NACH
WHERE
kn_nach.ID_GUID IS NOT NULL
ORDER BY
1
)

SELECT
ID,
LWLKABEL,
NAME_VON,
NAME_NACH
FROM
V_KABEL_NACH
ORDER BY
2, 3, 4
");
            }
            return SQL;
        }

        /// <summary>
        /// LÄNGE_M and EIGENTÜMER are source columns stored in the target as LAENGE and
        /// EIGENTUEMER. The cable designation goes into BEMERKUNGEN, which later steps compare with
        /// field names as 'EVS_' plus the designation. A cable is skipped when either end node is
        /// missing or unknown, or when both ends resolve to the same node GUID.
        /// </summary>
        private string GibSQLKabelEinfuegen()
        {
            string SQLEigentlich = string.Format(@"
INSERT INTO T_LWL_KABEL (ID_GUID, NUMMER, BEMERKUNGEN, TYP, ANZ_FASERN, ID_KNOTEN_VON, ID_KNOTEN_NACH, LAENGE, EIGENTUEMER, ID_PROJEKT)

SELECT
RAWTOHEX(SYS_GUID()) AS ID_GUID,
k.ID,
k.LWLKABEL,
k.KABELTYP,
2 AS ANZ_FASERN,
kn_von.ID_GUID AS ID_VON,
kn_nach.ID_GUID AS ID_NACH,
k.LÄNGE_M AS LAENGE,
k.EIGENTÜMER AS EIGENTUEMER,
(SELECT ID_GUID FROM T_LWL_PROJEKTE WHERE NAME = 'Stadtwerke Mellenor') AS ID_PROJEKT
FROM
T_IMS_LWL_KABEL k
LEFT JOIN T_LWL_KNOTEN kn_von ON kn_von.NAME = k.VON
LEFT JOIN T_LWL_KNOTEN kn_nach ON kn_nach.NAME = k.NACH
WHERE
kn_von.ID_GUID IS NOT NULL
AND kn_nach.ID_GUID IS NOT NULL
AND kn_von.ID_GUID <> kn_nach.ID_GUID
ORDER BY
2
");

            // The three lists come from NichtEindeutigeKabel and must not be null.
            List<Kabel> AlleDoppeltenKabel = new List<Kabel>();
            AlleDoppeltenKabel.AddRange(m_NichtEindeutigeKabel);
            AlleDoppeltenKabel.AddRange(m_NichtEindeutigeKabelVon);
            AlleDoppeltenKabel.AddRange(m_NichtEindeutigeKabelNach);

            string SQL = SQLEigentlich;

            // If the merged list is empty, SQLEigentlich is used unchanged, so no empty NOT IN ()
            // is ever built.
            if (AlleDoppeltenKabel.Count > 0)
            {
                string DoppelteKabelNummern = AlleDoppeltenKabel[0].m_Id;
                if (AlleDoppeltenKabel.Count > 1)
                {
                    for (int i = 1; i < AlleDoppeltenKabel.Count; i++)
                    {
                        // IDs are joined unquoted into NOT IN, so they must be numeric. For
                        // example, IDs 7, 9 and 12 give "7, 9, 12". Every 1000 entries a new
                        // NOT IN list is started, since Oracle allows no more in one list.
                        DoppelteKabelNummern = string.Format(i % 1000 == 0 ? "{0}) AND k.ID NOT IN ({1}" : "{0}, {1}", DoppelteKabelNummern, AlleDoppeltenKabel[i].m_Id);
                    }
                }
                // Same statement as SQLEigentlich plus the k.ID NOT IN filter. When the columns
                // change, both copies must be changed together.
                SQL = string.Format(@"
INSERT INTO T_LWL_KABEL (ID_GUID, NUMMER, BEMERKUNGEN, TYP, ANZ_FASERN, ID_KNOTEN_VON, ID_KNOTEN_NACH, LAENGE, EIGENTUEMER, ID_PROJEKT)

SELECT
RAWTOHEX(SYS_GUID()) AS ID_GUID,
k.ID,
k.LWLKABEL,
k.KABELTYP,
2 AS ANZ_FASERN,
kn_von.ID_GUID AS ID_VON,
kn_nach.ID_GUID AS ID_NACH,
k.LÄNGE_M AS LAENGE,
k.EIGENTÜMER AS EIGENTUEMER,
(SELECT ID_GUID FROM T_LWL_PROJEKTE WHERE NAME = 'Stadtwerke Mellenor') AS ID_PROJEKT
FROM
T_IMS_LWL_KABEL k
LEFT JOIN T_LWL_KNOTEN kn_von ON kn_von.NAME = k.VON
LEFT JOIN T_LWL_KNOTEN kn_nach ON kn_nach.NAME = k.NACH
WHERE
kn_von.ID_GUID IS NOT NULL
AND kn_nach.ID_GUID IS NOT NULL
AND kn_von.ID_GUID <> kn_nach.ID_GUID
AND k.ID NOT IN ({0})
ORDER BY
2
",
                                DoppelteKabelNummern);
            }
            
            return SQL;
        }

        /// <summary>
        /// CONNECT BY ROWNUM on DUAL generates the numbers from 1 up to the largest ANZ_FASERN, and
        /// the cross join keeps each number up to the cable's own count. For example, a cable with
        /// 2 fibers gets rows 1 and 2, each with a new GUID and with the cable's GUID as ID_KABEL.
        /// With no cables the cross join yields nothing.
        /// </summary>
        private string GibSQLKabelFasernEinfuegen()
        {
            string SQL = string.Format(@"
INSERT INTO T_LWL_KABEL_FASERN (NUMMER, ID_KABEL, ID_GUID)

WITH V_MAX_FASERN AS
(
SELECT
  ROWNUM AS NUMMER
FROM
  DUAL
CONNECT BY ROWNUM <= (SELECT MAX(ANZ_FASERN) FROM T_LWL_KABEL)
),

V_GESAMT AS
(
SELECT
k.BEMERKUNGEN,
k.ID_GUID,
f.NUMMER
FROM
T_LWL_KABEL k,
V_MAX_FASERN f
WHERE
f.NUMMER <= k.ANZ_FASERN
)



SELECT
NUMMER,
ID_GUID AS ID_KABEL,
RAWTOHEX(SYS_GUID()) AS ID_GUID
FROM
V_GESAMT
ORDER BY
2, 1
");
            return SQL;
        }

        /// <summary>
        /// V_ANSCHLUESSE strips leading zeros and gives 2 fibers to ports with digits only and 1
        /// fiber to ports with letters: '012' becomes '12' with 2 fibers, while '12a' gets 1. A
        /// port listed with more than one service counts as multiplex, and every service on such a
        /// port is left out here. Each remaining service takes its largest fiber count and a NUMMER
        /// from ROWNUM, starting at 1.
        /// </summary>
        private string GibSQLDiensteEinfuegen()
        {
            string SQL = string.Format(@"
INSERT INTO T_LWL_DIENSTE (ID_GUID, NUMMER, NAME, ANZAHL_FASERN, ID_PROJEKT)

WITH V_ANSCHLUESSE AS
(
SELECT
ID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
LTRIM(ANSCHLUSSNR, '0') AS ANSCHLUSSNR,
CASE WHEN REGEXP_SUBSTR( ANSCHLUSSNR, '\D+' ) IS NULL THEN 2 ELSE 1 END AS ANZAHL_FASERN,
DIENST
FROM
T_IMS_FERNMELDE_KNOTEN_BELEG
WHERE
DIENST IS NOT NULL
),

V_ANZAHL_DIENSTE AS
(
SELECT
ID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
ANSCHLUSSNR,
COUNT(*) AS ANZAHL_DIENSTE
FROM
V_ANSCHLUESSE
GROUP BY
ID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
ANSCHLUSSNR
),

V_MULTIPLEX_ANSCHLUESSE AS
(
SELECT
ID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
ANSCHLUSSNR
FROM
V_ANZAHL_DIENSTE
WHERE
ANZAHL_DIENSTE > 1
),

V_MULTIPLEX_DIENSTE AS
(
SELECT
ma.ID_KNOTEN,
ma.BEZEICHNUNG,
ma.ENDVERSCHLUSS,
ma.ANSCHLUSSNR,
a.DIENST
FROM
V_MULTIPLEX_ANSCHLUESSE ma
LEFT JOIN V_ANSCHLUESSE a ON a.ID_KNOTEN = ma.ID_KNOTEN AND a.BEZEICHNUNG = ma.BEZEICHNUNG AND a.ENDVERSCHLUSS = ma.ENDVERSCHLUSS AND a.ANSCHLUSSNR = ma.ANSCHLUSSNR
),

V_DIENST AS
(
SELECT DISTINCT
DIENST,
MAX(ANZAHL_FASERN) AS ANZAHL_FASERN
FROM
V_ANSCHLUESSE
GROUP BY
DIENST
ORDER BY
1
)


SELECT
RAWTOHEX(SYS_GUID()) AS ID_GUID,
ROWNUM AS NUMMER,
DIENST AS NAME,
ANZAHL_FASERN,
(SELECT ID_GUID FROM T_LWL_PROJEKTE WHERE NAME = 'Stadtwerke Mellenor') AS ID_PROJEKT
FROM
V_DIENST
WHERE DIENST NOT IN (SELECT DISTINCT DIENST FROM V_MULTIPLEX_DIENSTE)

");
            return SQL;
        }

        /// <summary>
        /// Keeps the services named 'MUX ' followed by more text that share a port with another
        /// service, each with its largest fiber count on those ports. NUMMER adds ROWNUM to the
        /// current maximum, so after 250 regular services the first MUX row gets 251. If the table
        /// were empty, the maximum and every NUMMER would be NULL. ROWNUM is assigned before ORDER
        /// BY NAME, so the numbers need not follow name order.
        /// </summary>
        private string GibSQLDiensteMultiplexEinfuegen()
        {
            string SQL = string.Format(@"
INSERT INTO T_LWL_DIENSTE (ID_GUID, NUMMER, NAME, ANZAHL_FASERN, ID_PROJEKT)

WITH V_ANSCHLUESSE AS
(
SELECT
ID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
LTRIM(ANSCHLUSSNR, '0') AS ANSCHLUSSNR,
CASE WHEN REGEXP_SUBSTR( ANSCHLUSSNR, '\D+' ) IS NULL THEN 2 ELSE 1 END AS ANZAHL_FASERN,
DIENST
FROM
T_IMS_FERNMELDE_KNOTEN_BELEG
WHERE
DIENST IS NOT NULL
ORDER BY
ID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
TO_NUMBER(REGEXP_SUBSTR( LTRIM(ANSCHLUSSNR, '0'), '\d+' )),
LTRIM(ANSCHLUSSNR, '0'),
DIENST
),

V_ANSCHLUESSE_ANZAHL_FASERN AS
(
SELECT
ID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
ANSCHLUSSNR,
DIENST,
MAX(ANZAHL_FASERN) AS ANZAHL_FASERN
FROM
V_ANSCHLUESSE
GROUP BY
ID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
ANSCHLUSSNR,
DIENST
),

V_ANZAHL_DIENSTE AS
(
SELECT
ID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
ANSCHLUSSNR,
COUNT(*) AS ANZAHL_DIENSTE
FROM
V_ANSCHLUESSE
GROUP BY
ID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
ANSCHLUSSNR
),

V_MULTIPLEX_ANSCHLUESSE AS
(
SELECT
ID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
ANSCHLUSSNR
FROM
V_ANZAHL_DIENSTE
WHERE
ANZAHL_DIENSTE > 1
ORDER BY
ID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
TO_NUMBER(REGEXP_SUBSTR( ANSCHLUSSNR, '\d+' )),
ANSCHLUSSNR
),

V_MUX_DIENSTE AS
(
SELECT
ma.ID_KNOTEN,
ma.BEZEICHNUNG,
ma.ENDVERSCHLUSS,
ma.ANSCHLUSSNR,
a.DIENST,
a.ANZAHL_FASERN
FROM
V_MULTIPLEX_ANSCHLUESSE ma
LEFT JOIN V_ANSCHLUESSE_ANZAHL_FASERN a ON a.ID_KNOTEN = ma.ID_KNOTEN AND a.BEZEICHNUNG = ma.BEZEICHNUNG AND a.ENDVERSCHLUSS = ma.ENDVERSCHLUSS AND a.ANSCHLUSSNR = ma.ANSCHLUSSNR
WHERE
a.DIENST LIKE 'MUX %'
),

V_MUX AS
(
SELECT DISTINCT
DIENST AS NAME,
ANZAHL_FASERN
FROM
V_MUX_DIENSTE
)



SELECT DISTINCT
RAWTOHEX(SYS_GUID()) AS ID_GUID,
(SELECT MAX(NUMMER) FROM T_LWL_DIENSTE) + ROWNUM AS NUMMER,
NAME,
ANZAHL_FASERN,
(SELECT ID_GUID FROM T_LWL_PROJEKTE WHERE NAME = 'Stadtwerke Mellenor') AS ID_PROJEKT
FROM
V_MUX
ORDER BY
NAME

");
            return SQL;
        }

        /// <summary>
        /// On every shared port, each service is paired with each 'MUX ' service on that port other
        /// than itself. Distinct pairs are numbered per MUX service in name order, and the parent
        /// is found by name in T_LWL_DIENSTE. For example, 'MUX X' sharing ports with B and A gives
        /// A number 1 and B number 2. Rows without a MUX partner, including a MUX service alone on
        /// its port, get a NULL parent and are dropped.
        /// </summary>
        private string GibSQLDiensteMultiplexUnterdiensteEinfuegen()
        {
            string SQL = string.Format(@"
INSERT INTO T_LWL_DIENSTE_UNTERGEORDNET (NUMMER, NAME, ID_DIENST, ID_GUID)

WITH V_ANSCHLUESSE AS
(
SELECT
ID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
LTRIM(ANSCHLUSSNR, '0') AS ANSCHLUSSNR,
DIENST
FROM
T_IMS_FERNMELDE_KNOTEN_BELEG
WHERE
DIENST IS NOT NULL
ORDER BY
ID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
TO_NUMBER(REGEXP_SUBSTR( LTRIM(ANSCHLUSSNR, '0'), '\d+' )),
LTRIM(ANSCHLUSSNR, '0'),
DIENST
),

V_ANZAHL_DIENSTE AS
(
SELECT
ID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
ANSCHLUSSNR,
COUNT(*) AS ANZAHL_DIENSTE
FROM
V_ANSCHLUESSE
GROUP BY
ID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
ANSCHLUSSNR
),

V_MULTIPLEX_ANSCHLUESSE AS
(
SELECT
ID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
ANSCHLUSSNR
FROM
V_ANZAHL_DIENSTE
WHERE
ANZAHL_DIENSTE > 1
ORDER BY
ID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
TO_NUMBER(REGEXP_SUBSTR( ANSCHLUSSNR, '\d+' )),
ANSCHLUSSNR
),

V_MULTIPLEX_DIENSTE AS
(
SELECT
ma.ID_KNOTEN,
ma.BEZEICHNUNG,
ma.ENDVERSCHLUSS,
ma.ANSCHLUSSNR,
a.DIENST
FROM
V_MULTIPLEX_ANSCHLUESSE ma
LEFT JOIN V_ANSCHLUESSE a ON a.ID_KNOTEN = ma.ID_KNOTEN AND a.BEZEICHNUNG = ma.BEZEICHNUNG AND a.ENDVERSCHLUSS = ma.ENDVERSCHLUSS AND a.ANSCHLUSSNR = ma.ANSCHLUSSNR
),

V_UEBERGEORDNETE_DIENSTE AS
(
SELECT
ma.ID_KNOTEN,
ma.BEZEICHNUNG,
ma.ENDVERSCHLUSS,
ma.ANSCHLUSSNR,
a.DIENST
FROM
V_MULTIPLEX_ANSCHLUESSE ma
LEFT JOIN V_ANSCHLUESSE a ON a.ID_KNOTEN = ma.ID_KNOTEN AND a.BEZEICHNUNG = ma.BEZEICHNUNG AND a.ENDVERSCHLUSS = ma.ENDVERSCHLUSS AND a.ANSCHLUSSNR = ma.ANSCHLUSSNR
WHERE
a.DIENST LIKE 'MUX %'
),

V_MUX_UNTERGEORDNET_GESAMT AS
(
SELECT
md.ID_KNOTEN,
md.BEZEICHNUNG,
md.ENDVERSCHLUSS,
md.ANSCHLUSSNR,
md.DIENST,
ud.DIENST AS MUX_DIENST
FROM
V_MULTIPLEX_DIENSTE md
LEFT JOIN V_UEBERGEORDNETE_DIENSTE ud ON ud.ID_KNOTEN = md.ID_KNOTEN AND ud.BEZEICHNUNG = md.BEZEICHNUNG AND ud.ENDVERSCHLUSS = md.ENDVERSCHLUSS AND ud.ANSCHLUSSNR = md.ANSCHLUSSNR AND ud.DIENST <> md.DIENST
),

V_UNTERGEORDNET AS
(
SELECT DISTINCT
MUX_DIENST,
DIENST
FROM
V_MUX_UNTERGEORDNET_GESAMT
),

V_GES AS
(
SELECT
u.MUX_DIENST,
RAWTOHEX(SYS_GUID()) AS ID_GUID,
u.DIENST AS NAME,
ROW_NUMBER() OVER (PARTITION BY u.MUX_DIENST ORDER BY u.DIENST) AS NUMMER,
d.ID_GUID AS ID_DIENST
FROM
V_UNTERGEORDNET u
LEFT JOIN T_LWL_DIENSTE d ON d.NAME = u.MUX_DIENST
)



SELECT
NUMMER,
NAME,
ID_DIENST,
ID_GUID
FROM
V_GES
WHERE
ID_DIENST IS NOT NULL
ORDER BY
NAME

");
            return SQL;
        }

        /// <summary>
        /// Two INSERTs separated by '#': fiber 1 for services with at least one fiber, and fiber 2
        /// for services with at least two. A service with ANZAHL_FASERN 2 gets fibers 1 and 2, one
        /// with 1 gets only fiber 1, and a NULL or 0 count gets none.
        /// </summary>
        private string GibSQLDiensteFasernEinfuegen()
        {
            string SQL = string.Format(@"
INSERT INTO T_LWL_DIENSTE_FASERN (NUMMER, ID_DIENST, ID_GUID)

SELECT
1,
ID_GUID,
RAWTOHEX(SYS_GUID())
FROM
T_LWL_DIENSTE
WHERE
ANZAHL_FASERN > 0

#

INSERT INTO T_LWL_DIENSTE_FASERN (NUMMER, ID_DIENST, ID_GUID)

SELECT
2,
ID_GUID,
RAWTOHEX(SYS_GUID())
FROM
T_LWL_DIENSTE
WHERE
ANZAHL_FASERN > 1

");
            return SQL;
        }

        /// <summary>
        /// The cross join with 'a' and 'b' turns each port number into two slots, and DISTINCT
        /// merges ports with the same number. For example, ports '01', '2' and '2b' at one closure
        /// give numbers 1 and 2 and slots 1a, 1b, 2a and 2b, so ANZ_STECKPLAETZE is 4. A port
        /// without digits gives bare 'a' and 'b', because Oracle's || treats NULL as empty.
        /// Closures at nodes not found by NUMMER are dropped.
        /// </summary>
        private string GibSQLEndverschluesseEinfuegen()
        {
            string SQL = string.Format(@"
INSERT INTO T_LWL_RANGIER_FELDER (ID_GUID, ID_KNOTEN, NAME, TYP, ANZ_STECKPLAETZE)

WITH V_DA AS
(
SELECT 'a' AS DA FROM DUAL UNION
SELECT 'b' AS DA FROM DUAL
),

V_GESAMT AS
(
SELECT DISTINCT
b.ID_KNOTEN,
b.ENDVERSCHLUSS,
REGEXP_SUBSTR( LTRIM(b.ANSCHLUSSNR, '0'), '\d+' ) AS ANSCHLUSS,
da.DA
FROM
T_IMS_FERNMELDE_KNOTEN_BELEG b,
V_DA da
WHERE
b.ENDVERSCHLUSS IS NOT NULL
AND b.ID_KNOTEN IS NOT NULL
ORDER BY
b.ID_KNOTEN,
b.ENDVERSCHLUSS,
TO_NUMBER(REGEXP_SUBSTR( LTRIM(b.ANSCHLUSSNR, '0'), '\d+' )),
da.DA
),

V_EVS AS
(
SELECT DISTINCT
ID_KNOTEN,
ENDVERSCHLUSS,
ANSCHLUSS || DA AS ANSCHLUSSNR
FROM
V_GESAMT
),

V_ANSCHLUESSE AS
(
SELECT
ID_KNOTEN,
ENDVERSCHLUSS,
COUNT(*) ANSCHLUESSE
FROM
V_EVS
GROUP BY
ID_KNOTEN,
ENDVERSCHLUSS
ORDER BY
1
)




SELECT
RAWTOHEX(SYS_GUID()) AS ID_GUID,
kn.ID_GUID AS ID_KNOTEN,
a.ENDVERSCHLUSS AS NAME,
'3' AS TYP,
a.ANSCHLUESSE AS ANZ_STECKPLAETZE
FROM
V_ANSCHLUESSE a
LEFT JOIN T_LWL_KNOTEN kn ON kn.NUMMER = a.ID_KNOTEN
WHERE
kn.ID_GUID IS NOT NULL
ORDER BY
3

");
            return SQL;
        }

        /// <summary>
        /// Numbers from 1 up to the largest ANZ_STECKPLAETZE are generated and cut to each field's
        /// own count. A slot takes the fiber with the same number from a cable whose field, named
        /// 'EVS_' plus its BEMERKUNGEN, sits at the cable's end node; otherwise it takes the fiber
        /// from such a field at the start node. Every cable has fibers 1 and 2, so only slots 1 and
        /// 2 can receive a fiber. ID_FASER fills ID_FASER_LINKS by position.
        /// </summary>
        private string GibSQLEndverschluesseSteckplaetzeEinfuegen()
        {
            string SQL = string.Format(@"
INSERT INTO T_LWL_RANGIER_STECKPLAETZE (ID_RANGIER_FELD, NUMMER, ID_GUID, ID_FASER_LINKS)

WITH V_MAX_STECKPLAETZE AS
(
SELECT
  ROWNUM AS NUMMER
FROM
  DUAL
CONNECT BY ROWNUM <= (SELECT MAX(ANZ_STECKPLAETZE) FROM T_LWL_RANGIER_FELDER)
),

V_GESAMT AS
(
SELECT
f.NAME,
f.ID_GUID,
s.NUMMER
FROM
T_LWL_RANGIER_FELDER f,
V_MAX_STECKPLAETZE s
WHERE
s.NUMMER <= f.ANZ_STECKPLAETZE
),

V_FASERN_LINKS AS
(
SELECT DISTINCT
f.ID_GUID AS ID_FASER,
f.NUMMER,
k.BEMERKUNGEN AS KABEL,
rf.NAME AS EVS_NAME,
rf.ID_GUID AS ID_RANGIER_FELD
FROM
T_LWL_KABEL_FASERN f
LEFT JOIN T_LWL_KABEL k ON k.ID_GUID = f.ID_KABEL
LEFT JOIN T_LWL_KNOTEN kn_nach ON kn_nach.ID_GUID = k.ID_KNOTEN_NACH
LEFT JOIN T_LWL_RANGIER_FELDER rf ON rf.ID_KNOTEN = kn_nach.ID_GUID AND rf.NAME = 'EVS_' || k.BEMERKUNGEN
ORDER BY
k.BEMERKUNGEN,
f.NUMMER
),

V_FASERN_RECHTS AS
(
SELECT DISTINCT
f.ID_GUID AS ID_FASER,
f.NUMMER,
k.BEMERKUNGEN AS KABEL,
rf.NAME AS EVS_NAME,
rf.ID_GUID AS ID_RANGIER_FELD
FROM
T_LWL_KABEL_FASERN f
LEFT JOIN T_LWL_KABEL k ON k.ID_GUID = f.ID_KABEL
LEFT JOIN T_LWL_KNOTEN kn_von ON kn_von.ID_GUID = k.ID_KNOTEN_VON
LEFT JOIN T_LWL_RANGIER_FELDER rf ON rf.ID_KNOTEN = kn_von.ID_GUID AND rf.NAME = 'EVS_' || k.BEMERKUNGEN
ORDER BY
k.BEMERKUNGEN,
f.NUMMER
)





SELECT
/* g.NAME, */
g.ID_GUID AS ID_RANGIER_FELD,
g.NUMMER,
RAWTOHEX(SYS_GUID()) AS ID_GUID,
CASE WHEN l.ID_FASER IS NOT NULL THEN l.ID_FASER ELSE r.ID_FASER END AS ID_FASER
FROM
V_GESAMT g
LEFT JOIN V_FASERN_LINKS l ON l.ID_RANGIER_FELD = g.ID_GUID AND l.NUMMER = g.NUMMER
LEFT JOIN V_FASERN_RECHTS r ON r.ID_RANGIER_FELD = g.ID_GUID AND r.NUMMER = g.NUMMER
ORDER BY
/* g.NAME, */
g.ID_GUID,
g.NUMMER

");
            return SQL;
        }

        /// <summary>
        /// Ports with digits only are split into strands 'a' and 'b', and the letter is appended to
        /// both the service and the port. Ports that have letters keep their service and port as
        /// given. Each strand is paired with the same service strand at the same node in another
        /// closure. A slot matches when CU_DoppelAderNummer of its NUMMER, as text, equals the port
        /// text, and a pair is inserted only when both slots are found. Because the self-join
        /// returns both orders, each connection is inserted in both directions.
        /// </summary>
        private string GibSQLSteckplatzVerbindungenEinfuegen()
        {
            string SQL = string.Format(@"
INSERT INTO T_LWL_RANGIER_STECKPLATZ_VERB (ID_RANGIER_STECKPLATZ_VON, ID_RANGIER_STECKPLATZ_NACH, ID_GUID)

WITH V_DA AS
(
SELECT 'a' AS DA FROM DUAL UNION
SELECT 'b' AS DA FROM DUAL
),

/* Doppeladrige Dienste muessen dann in a und b aufgeteilt werden (Dienst und Anschluss) */
V_DOPPEL AS
(
SELECT DISTINCT
b.ID_KNOTEN,
b.BEZEICHNUNG,
b.ENDVERSCHLUSS,
b.DIENST || da.DA AS DIENST,
LTRIM(b.ANSCHLUSSNR, '0') || da.DA AS ANSCHLUSSNR
FROM
T_IMS_FERNMELDE_KNOTEN_BELEG b,
V_DA da
WHERE
b.DIENST IS NOT NULL
AND REGEXP_SUBSTR( ANSCHLUSSNR, '\D+' ) IS NULL
ORDER BY
1,
3,
5
),

/* Einzeladrige Dienste sind in den Ausgangsdaten schon aufgeteilt hier DARF man nichts aendern! */
V_EINZEL AS
(
SELECT DISTINCT
b.ID_KNOTEN,
b.BEZEICHNUNG,
b.ENDVERSCHLUSS,
b.DIENST,
LTRIM(b.ANSCHLUSSNR, '0') AS ANSCHLUSSNR
FROM
T_IMS_FERNMELDE_KNOTEN_BELEG b
WHERE
b.DIENST IS NOT NULL
AND REGEXP_SUBSTR( ANSCHLUSSNR, '\D+' ) IS NOT NULL
ORDER BY
1,
3,
5
),

V_EVS AS
(
SELECT * FROM V_DOPPEL
UNION
SELECT * FROM V_EINZEL
),

V_LINKS AS
(
SELECT
ID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
ANSCHLUSSNR,
DIENST
FROM
V_EVS
),

V_RECHTS AS
(
SELECT
ID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
ANSCHLUSSNR,
DIENST
FROM
V_EVS
),

V_LINKS_RECHTS AS
(
SELECT DISTINCT
l.ID_KNOTEN,
l.BEZEICHNUNG,
l.ENDVERSCHLUSS AS EVS_LINKS,
rf_links.ID_GUID AS ID_EVS_LINKS,
l.ANSCHLUSSNR AS ANSCHLUSS_LINKS,
rs_links.ID_GUID AS ID_ANSCHLUSS_LINKS,
r.ENDVERSCHLUSS AS EVS_RECHTS,
rf_rechts.ID_GUID AS ID_EVS_RECHTS,
r.ANSCHLUSSNR AS ANSCHLUSS_RECHTS,
rs_rechts.ID_GUID AS ID_ANSCHLUSS_RECHTS
FROM
V_LINKS l
LEFT JOIN V_RECHTS r ON r.ID_KNOTEN = l.ID_KNOTEN AND r.DIENST = l.DIENST AND r.ENDVERSCHLUSS <> l.ENDVERSCHLUSS
LEFT JOIN T_LWL_KNOTEN kn ON kn.NUMMER = l.ID_KNOTEN
LEFT JOIN T_LWL_RANGIER_FELDER rf_links ON rf_links.ID_KNOTEN = kn.ID_GUID AND rf_links.NAME = l.ENDVERSCHLUSS
LEFT JOIN T_LWL_RANGIER_STECKPLAETZE rs_links ON rs_links.ID_RANGIER_FELD = rf_links.ID_GUID AND TO_CHAR(CU_DoppelAderNummer(rs_links.NUMMER)) = TO_CHAR(l.ANSCHLUSSNR)
LEFT JOIN T_LWL_RANGIER_FELDER rf_rechts ON rf_rechts.ID_KNOTEN = kn.ID_GUID AND rf_rechts.NAME = r.ENDVERSCHLUSS
LEFT JOIN T_LWL_RANGIER_STECKPLAETZE rs_rechts ON rs_rechts.ID_RANGIER_FELD = rf_rechts.ID_GUID AND TO_CHAR(CU_DoppelAderNummer(rs_rechts.NUMMER)) = TO_CHAR(r.ANSCHLUSSNR)
WHERE
r.ENDVERSCHLUSS IS NOT NULL
ORDER BY
l.ID_KNOTEN,
l.ENDVERSCHLUSS,
TO_NUMBER(REGEXP_SUBSTR( l.ANSCHLUSSNR, '\d+' )),
l.ANSCHLUSSNR,
r.ENDVERSCHLUSS,
TO_NUMBER(REGEXP_SUBSTR( r.ANSCHLUSSNR, '\d+' )),
r.ANSCHLUSSNR
)


SELECT
ID_ANSCHLUSS_LINKS AS ID_RANGIER_STECKPLATZ_VON,
ID_ANSCHLUSS_RECHTS AS ID_RANGIER_STECKPLATZ_NACH,
RAWTOHEX(SYS_GUID()) AS ID_GUID
FROM
V_LINKS_RECHTS
WHERE
ID_ANSCHLUSS_LINKS IS NOT NULL
AND ID_ANSCHLUSS_RECHTS IS NOT NULL

");
            return SQL;
        }

        /// <summary>
        /// V_GESAMT lists each port with digits only twice, as strands a and b, and each port with
        /// letters twice by a union with itself. COUNT(*) / 2 is ordinary division, so ANZAHL_KABEL
        /// is 1 only for exactly two rows: the service sits on one port at that node, unless the
        /// cable join on 'EVS_' plus LWLKABEL repeats rows. Among such nodes, RN 1 picks the lowest
        /// node ID for each service. For example, a service found once at nodes 40 and 15 gets its
        /// device at node 15.
        /// </summary>
        private string GibSQLAktiveGeraeteEinfuegen()
        {
            // The chosen node's distinct strands are joined to the service fibers whose
            // CU_DoppelAderNummer letter equals the strand letter, and the count per node becomes
            // ANZ_STECKPLAETZE. For example, service S on port '3' and service T on port '4a' give
            // strands S a, S b and T a. DISTINCT removes the doubled lettered rows, so with at
            // most one matching fiber per strand the field gets 3 slots. Nodes without a GUID are
            // skipped.
            string SQL = string.Format(@"

INSERT INTO T_LWL_RANGIER_FELDER (NAME, TYP, ANZ_STECKPLAETZE, ID_KNOTEN, ID_GUID)

WITH V_DA AS
(
SELECT 'a' AS DA FROM DUAL UNION
SELECT 'b' AS DA FROM DUAL
),

/* Doppeladrige Dienste muessen dann in a und b aufgeteilt werden (Dienst und Anschluss) */
V_DOPPEL AS
(
SELECT DISTINCT
b.ID_KNOTEN,
b.BEZEICHNUNG,
b.ENDVERSCHLUSS,
b.DIENST,
da.DA,
LTRIM(b.ANSCHLUSSNR, '0') || da.DA AS ANSCHLUSSNR
FROM
T_IMS_FERNMELDE_KNOTEN_BELEG b,
V_DA da
WHERE
b.DIENST IS NOT NULL
AND REGEXP_SUBSTR( ANSCHLUSSNR, '\D+' ) IS NULL
ORDER BY
1,
3,
5
),

/* Einzeladrige Dienste sind in den Ausgangsdaten schon aufgeteilt hier DARF man nichts aendern! */
V_EINZEL AS
(
SELECT DISTINCT
b.ID_KNOTEN,
b.BEZEICHNUNG,
b.ENDVERSCHLUSS,
b.DIENST,
REGEXP_SUBSTR( ANSCHLUSSNR, '\D+' ) AS DA,
LTRIM(b.ANSCHLUSSNR, '0') AS ANSCHLUSSNR
FROM
T_IMS_FERNMELDE_KNOTEN_BELEG b
WHERE
b.DIENST IS NOT NULL
AND REGEXP_SUBSTR( ANSCHLUSSNR, '\D+' ) IS NOT NULL
ORDER BY
1,
3,
5
),

V_GESAMT AS
(
SELECT * FROM V_DOPPEL
UNION ALL
SELECT * FROM V_EINZEL
UNION ALL
SELECT * FROM V_EINZEL
),

V_Strecken_Gesamt AS
(
SELECT
b.DIENST,
b.DA,
b.ID_KNOTEN,
kn.ID_GUID AS ID_GUID_KNOTEN,
b.BEZEICHNUNG,
b.ENDVERSCHLUSS,
rf.ID_GUID AS ID_EVS,
b.ANSCHLUSSNR,
rs.ID_GUID AS ID_ANSCHLUSS,
k.VON,
k.NACH
FROM
V_GESAMT b
LEFT JOIN T_IMS_LWL_KABEL k ON 'EVS_' || k.LWLKABEL = b.ENDVERSCHLUSS
LEFT JOIN T_LWL_KNOTEN kn ON kn.NUMMER = b.ID_KNOTEN
LEFT JOIN T_LWL_RANGIER_FELDER rf ON rf.NAME = b.ENDVERSCHLUSS AND rf.ID_KNOTEN = kn.ID_GUID
LEFT JOIN T_LWL_RANGIER_STECKPLAETZE rs ON rs.ID_RANGIER_FELD = rf.ID_GUID AND TO_CHAR(CU_DoppelAderNummer(rs.NUMMER)) = TO_CHAR(b.ANSCHLUSSNR)
WHERE
1 = 1
/* AND b.DIENST = 'VSA100 - Beispielweg /B100 [1|1]' */
ORDER BY
1, 2, 4, 6
),

V_Strecken_Gesamt_dist AS
(
SELECT DISTINCT
b.DIENST,
b.DA,
b.ID_KNOTEN,
kn.ID_GUID AS ID_GUID_KNOTEN,
b.BEZEICHNUNG,
b.ENDVERSCHLUSS,
rf.ID_GUID AS ID_EVS,
b.ANSCHLUSSNR,
rs.ID_GUID AS ID_ANSCHLUSS,
k.VON,
k.NACH
FROM
V_GESAMT b
LEFT JOIN T_IMS_LWL_KABEL k ON 'EVS_' || k.LWLKABEL = b.ENDVERSCHLUSS
LEFT JOIN T_LWL_KNOTEN kn ON kn.NUMMER = b.ID_KNOTEN
LEFT JOIN T_LWL_RANGIER_FELDER rf ON rf.NAME = b.ENDVERSCHLUSS AND rf.ID_KNOTEN = kn.ID_GUID
LEFT JOIN T_LWL_RANGIER_STECKPLAETZE rs ON rs.ID_RANGIER_FELD = rf.ID_GUID AND TO_CHAR(CU_DoppelAderNummer(rs.NUMMER)) = TO_CHAR(b.ANSCHLUSSNR)
WHERE
1 = 1
/* AND b.DIENST = 'VSA100 - Beispielweg /B100 [1|1]' */
ORDER BY
1, 2, 4, 6
),

V_Anzahl_Knoten AS
(
SELECT
DIENST,
ID_KNOTEN,
COUNT(*) / 2 AS ANZAHL_KABEL
FROM
V_Strecken_Gesamt
WHERE
1 = 1
/* AND ID_KNOTEN = 83320 */
GROUP BY
DIENST,
ID_KNOTEN
),

/* Die Nummerierung ist hier nach Knoten Nummer und daher ohne Analyse von wo nach wo der Dienst eigentlich laufen muesste */
V_Anzahl_Knoten_Nummer AS
(
SELECT
DIENST,
ID_KNOTEN,
ANZAHL_KABEL,
ROW_NUMBER() OVER (PARTITION BY DIENST ORDER BY ID_KNOTEN) AS RN
FROM
V_Anzahl_Knoten
WHERE
ANZAHL_KABEL = 1
),

V_Gesamt_Gesamt AS
(
SELECT
vs.DIENST,
CU_DoppelAderNummer(df.Nummer) AS DIENST_FASER_NUMMER,
df.ID_GUID AS ID_DIENST_FASER,
vs.ID_KNOTEN,
vs.ID_GUID_KNOTEN,
vs.BEZEICHNUNG,
vs.ENDVERSCHLUSS,
vs.ID_EVS,
vs.ANSCHLUSSNR,
vs.ID_ANSCHLUSS,
ROW_NUMBER() OVER (PARTITION BY vs.ID_GUID_KNOTEN ORDER BY vs.ENDVERSCHLUSS, vs.ANSCHLUSSNR)
FROM
V_Anzahl_Knoten_Nummer vk,
V_Strecken_Gesamt_dist vs
LEFT JOIN T_LWL_DIENSTE d ON d.NAME = vs.DIENST
LEFT JOIN T_LWL_DIENSTE_FASERN df ON df.ID_DIENST = d.ID_GUID AND REGEXP_SUBSTR( CU_DoppelAderNummer(df.Nummer), '\D+' ) = vs.DA
WHERE
vk.RN = 1
AND vk.DIENST = vs.DIENST
AND vk.ID_KNOTEN = vs.ID_KNOTEN
/* AND vs.ID_KNOTEN = 83320 */
ORDER BY
vs.ID_KNOTEN,
vs.ENDVERSCHLUSS,
vs.ANSCHLUSSNR
),

V_Anz_Steckplaetze AS
(
SELECT
vs.ID_GUID_KNOTEN,
COUNT(*) AS ANZ_STECKPLAETZE
FROM
V_Gesamt_Gesamt vs
WHERE
1 = 1
/* vs.ID_KNOTEN = 83320 */
GROUP BY
vs.ID_GUID_KNOTEN
)



SELECT
'aktives Gerät' AS NAME,
8 AS TYP,
vs.ANZ_STECKPLAETZE,
vs.ID_GUID_KNOTEN AS ID_KNOTEN,
RawToHex( sys_guid() ) AS ID_GUID
FROM
V_Anz_Steckplaetze vs
WHERE
vs.ID_GUID_KNOTEN IS NOT NULL

");
            return SQL;
        }

        /// <summary>
        /// Repeats the AktiveGeraete selection, keeping the original port text, and splits it.
        /// Ports with digits only match service fibers by strand letter. Ports with letters take
        /// any fiber of a service that has fewer than 2 fibers, and otherwise the fiber with the
        /// same letter. Slots are numbered per node by closure and then by port as text, so '10a'
        /// sorts before '2a', and rows tied on both get numbers in no fixed order.
        /// </summary>
        private string GibSQLAktiveGeraeteSteckplaetzeEinfuegen()
        {
            string SQL = string.Format(@"
INSERT INTO T_LWL_RANGIER_STECKPLAETZE (NUMMER, ID_FASER_LINKS, ID_RANGIER_FELD, ID_GUID)

WITH V_DA AS
(
SELECT 'a' AS DA FROM DUAL UNION
SELECT 'b' AS DA FROM DUAL
),

/* Doppeladrige Dienste muessen dann in a und b aufgeteilt werden (Dienst und Anschluss) */
V_DOPPEL AS
(
SELECT DISTINCT
b.ID_KNOTEN,
b.BEZEICHNUNG,
b.ENDVERSCHLUSS,
b.DIENST,
da.DA,
LTRIM(b.ANSCHLUSSNR, '0') || da.DA AS ANSCHLUSSNR,
LTRIM(b.ANSCHLUSSNR, '0') AS ANSCHL_NR_ORIG
FROM
T_IMS_FERNMELDE_KNOTEN_BELEG b,
V_DA da
WHERE
b.DIENST IS NOT NULL
AND REGEXP_SUBSTR( ANSCHLUSSNR, '\D+' ) IS NULL
ORDER BY
1,
3,
5
),

/* Einzeladrige Dienste sind in den Ausgangsdaten schon aufgeteilt hier DARF man nichts aendern! */
V_EINZEL AS
(
SELECT DISTINCT
b.ID_KNOTEN,
b.BEZEICHNUNG,
b.ENDVERSCHLUSS,
b.DIENST,
REGEXP_SUBSTR( ANSCHLUSSNR, '\D+' ) AS DA,
LTRIM(b.ANSCHLUSSNR, '0') AS ANSCHLUSSNR,
LTRIM(b.ANSCHLUSSNR, '0') AS ANSCHL_NR_ORIG
FROM
T_IMS_FERNMELDE_KNOTEN_BELEG b
WHERE
b.DIENST IS NOT NULL
AND REGEXP_SUBSTR( ANSCHLUSSNR, '\D+' ) IS NOT NULL
ORDER BY
1,
3,
5
),

V_GESAMT AS
(
SELECT * FROM V_DOPPEL
UNION ALL
SELECT * FROM V_EINZEL
UNION ALL
SELECT * FROM V_EINZEL
),

V_Strecken_Gesamt AS
(
SELECT
b.DIENST,
b.DA,
b.ID_KNOTEN,
kn.ID_GUID AS ID_GUID_KNOTEN,
b.BEZEICHNUNG,
b.ENDVERSCHLUSS,
rf.ID_GUID AS ID_EVS,
b.ANSCHLUSSNR,
rs.ID_GUID AS ID_ANSCHLUSS,
k.VON,
k.NACH,
b.ANSCHL_NR_ORIG
FROM
V_GESAMT b
LEFT JOIN T_IMS_LWL_KABEL k ON 'EVS_' || k.LWLKABEL = b.ENDVERSCHLUSS
LEFT JOIN T_LWL_KNOTEN kn ON kn.NUMMER = b.ID_KNOTEN
LEFT JOIN T_LWL_RANGIER_FELDER rf ON rf.NAME = b.ENDVERSCHLUSS AND rf.ID_KNOTEN = kn.ID_GUID
LEFT JOIN T_LWL_RANGIER_STECKPLAETZE rs ON rs.ID_RANGIER_FELD = rf.ID_GUID AND TO_CHAR(CU_DoppelAderNummer(rs.NUMMER)) = TO_CHAR(b.ANSCHLUSSNR)
WHERE
1 = 1
/* AND b.DIENST = 'VSA100 - Beispielweg /B100 [1|1]' */
ORDER BY
1, 2, 4, 6
),

V_Strecken_Gesamt_dist AS
(
SELECT DISTINCT
b.DIENST,
b.DA,
b.ID_KNOTEN,
kn.ID_GUID AS ID_GUID_KNOTEN,
b.BEZEICHNUNG,
b.ENDVERSCHLUSS,
rf.ID_GUID AS ID_EVS,
b.ANSCHLUSSNR,
rs.ID_GUID AS ID_ANSCHLUSS,
k.VON,
k.NACH,
b.ANSCHL_NR_ORIG
FROM
V_GESAMT b
LEFT JOIN T_IMS_LWL_KABEL k ON 'EVS_' || k.LWLKABEL = b.ENDVERSCHLUSS
LEFT JOIN T_LWL_KNOTEN kn ON kn.NUMMER = b.ID_KNOTEN
LEFT JOIN T_LWL_RANGIER_FELDER rf ON rf.NAME = b.ENDVERSCHLUSS AND rf.ID_KNOTEN = kn.ID_GUID
LEFT JOIN T_LWL_RANGIER_STECKPLAETZE rs ON rs.ID_RANGIER_FELD = rf.ID_GUID AND TO_CHAR(CU_DoppelAderNummer(rs.NUMMER)) = TO_CHAR(b.ANSCHLUSSNR)
WHERE
1 = 1
/* AND b.DIENST = 'VSA100 - Beispielweg /B100 [1|1]' */
ORDER BY
1, 2, 4, 6
),

V_Anzahl_Knoten AS
(
SELECT
DIENST,
ID_KNOTEN,
COUNT(*) / 2 AS ANZAHL_KABEL
FROM
V_Strecken_Gesamt
WHERE
1 = 1
/* AND ID_KNOTEN = 83320 */
GROUP BY
DIENST,
ID_KNOTEN
),

/* Die Nummerierung ist hier nach Knoten Nummer und daher ohne Analyse von wo nach wo der Dienst eigentlich laufen muesste */
V_Anzahl_Knoten_Nummer AS
(
SELECT
DIENST,
ID_KNOTEN,
ANZAHL_KABEL,
ROW_NUMBER() OVER (PARTITION BY DIENST ORDER BY ID_KNOTEN) AS RN
FROM
V_Anzahl_Knoten
WHERE
ANZAHL_KABEL = 1
),

V_Gesamt_DOPPEL AS
(
SELECT
vs.DIENST,
rf.ID_GUID AS ID_GUID_AKTIVES_GERAET,
CU_DoppelAderNummer(df.Nummer) AS DIENST_FASER_NUMMER,
df.ID_GUID AS ID_DIENST_FASER,
vs.ID_KNOTEN,
vs.ID_GUID_KNOTEN,
vs.BEZEICHNUNG,
vs.ENDVERSCHLUSS,
vs.ID_EVS,
vs.ANSCHLUSSNR,
vs.ID_ANSCHLUSS,
vs.ANSCHL_NR_ORIG
FROM
V_Anzahl_Knoten_Nummer vk,
V_Strecken_Gesamt_dist vs
LEFT JOIN T_LWL_DIENSTE d ON d.NAME = vs.DIENST
LEFT JOIN T_LWL_DIENSTE_FASERN df ON df.ID_DIENST = d.ID_GUID AND REGEXP_SUBSTR( CU_DoppelAderNummer(df.Nummer), '\D+' ) = vs.DA
LEFT JOIN T_LWL_RANGIER_FELDER rf ON rf.ID_KNOTEN = vs.ID_GUID_KNOTEN AND rf.NAME = 'aktives Gerät'
WHERE
vk.RN = 1
AND vk.DIENST = vs.DIENST
AND vk.ID_KNOTEN = vs.ID_KNOTEN
AND REGEXP_SUBSTR( vs.ANSCHL_NR_ORIG, '\D+' ) IS NULL
/* AND vs.ID_KNOTEN = 83320 */
ORDER BY
vs.ID_KNOTEN,
vs.ENDVERSCHLUSS,
vs.ANSCHLUSSNR
),

V_Gesamt_EINZEL AS
(
SELECT
vs.DIENST,
rf.ID_GUID AS ID_GUID_AKTIVES_GERAET,
CU_DoppelAderNummer(df.Nummer) AS DIENST_FASER_NUMMER,
df.ID_GUID AS ID_DIENST_FASER,
vs.ID_KNOTEN,
vs.ID_GUID_KNOTEN,
vs.BEZEICHNUNG,
vs.ENDVERSCHLUSS,
vs.ID_EVS,
vs.ANSCHLUSSNR,
vs.ID_ANSCHLUSS,
vs.ANSCHL_NR_ORIG
FROM
V_Anzahl_Knoten_Nummer vk,
V_Strecken_Gesamt_dist vs
LEFT JOIN T_LWL_DIENSTE d ON d.NAME = vs.DIENST
LEFT JOIN T_LWL_DIENSTE_FASERN df ON df.ID_DIENST = d.ID_GUID AND (d.ANZAHL_FASERN < 2 OR REGEXP_SUBSTR( CU_DoppelAderNummer(df.Nummer), '\D+' ) = vs.DA)
LEFT JOIN T_LWL_RANGIER_FELDER rf ON rf.ID_KNOTEN = vs.ID_GUID_KNOTEN AND rf.NAME = 'aktives Gerät'
WHERE
vk.RN = 1
AND vk.DIENST = vs.DIENST
AND vk.ID_KNOTEN = vs.ID_KNOTEN
AND REGEXP_SUBSTR( vs.ANSCHL_NR_ORIG, '\D+' ) IS NOT NULL
/* AND vs.ID_KNOTEN = 83320 */
ORDER BY
vs.ID_KNOTEN,
vs.ENDVERSCHLUSS,
vs.ANSCHLUSSNR
),

V_Gesamt_Gesamt AS
(
SELECT * FROM V_Gesamt_EINZEL
UNION
SELECT * FROM V_Gesamt_DOPPEL
),

V_Gesamt_Gesamt_NR AS
(
SELECT
DIENST,
ID_GUID_AKTIVES_GERAET,
ROW_NUMBER() OVER (PARTITION BY ID_GUID_KNOTEN ORDER BY ENDVERSCHLUSS, ANSCHLUSSNR) AS STECKPLATZ_NUMMER,
DIENST_FASER_NUMMER,
ID_DIENST_FASER,
ID_KNOTEN,
ID_GUID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
ID_EVS,
ANSCHLUSSNR,
ID_ANSCHLUSS
FROM
V_Gesamt_Gesamt
ORDER BY
ID_KNOTEN,
ENDVERSCHLUSS,
ANSCHLUSSNR
)





SELECT
vs.STECKPLATZ_NUMMER AS NUMMER,
vs.ID_DIENST_FASER AS ID_FASER_LINKS,
vs.ID_GUID_AKTIVES_GERAET AS ID_RANGIER_FELD,
RAWTOHEX(SYS_GUID()) AS ID_GUID
FROM
V_Gesamt_Gesamt_NR vs
WHERE
vs.ID_GUID_KNOTEN IS NOT NULL

");
            return SQL;
        }

        /// <summary>
        /// Recomputes the slot numbers with the same PARTITION BY node and ORDER BY closure and
        /// port as the slot step, then finds each slot by that number in the node's 'aktives Gerät'
        /// field. The two orderings must stay identical for the links to reach the right slots.
        /// Each slot is linked to the closure slot of its strand when both exist, once in each
        /// direction through the UNION. The new GUIDs keep UNION from merging rows.
        /// </summary>
        private string GibSQLAktiveGeraeteSteckplaetzeVerbindungenEinfuegen()
        {
            string SQL = string.Format(@"
INSERT INTO T_LWL_RANGIER_STECKPLATZ_VERB (ID_GUID, ID_RANGIER_STECKPLATZ_VON, ID_RANGIER_STECKPLATZ_NACH)

WITH V_DA AS
(
SELECT 'a' AS DA FROM DUAL UNION
SELECT 'b' AS DA FROM DUAL
),

/* Doppeladrige Dienste muessen dann in a und b aufgeteilt werden (Dienst und Anschluss) */
V_DOPPEL AS
(
SELECT DISTINCT
b.ID_KNOTEN,
b.BEZEICHNUNG,
b.ENDVERSCHLUSS,
b.DIENST,
da.DA,
LTRIM(b.ANSCHLUSSNR, '0') || da.DA AS ANSCHLUSSNR
FROM
T_IMS_FERNMELDE_KNOTEN_BELEG b,
V_DA da
WHERE
b.DIENST IS NOT NULL
AND REGEXP_SUBSTR( ANSCHLUSSNR, '\D+' ) IS NULL
ORDER BY
1,
3,
5
),

/* Einzeladrige Dienste sind in den Ausgangsdaten schon aufgeteilt hier DARF man nichts aendern! */
V_EINZEL AS
(
SELECT DISTINCT
b.ID_KNOTEN,
b.BEZEICHNUNG,
b.ENDVERSCHLUSS,
b.DIENST,
REGEXP_SUBSTR( ANSCHLUSSNR, '\D+' ) AS DA,
LTRIM(b.ANSCHLUSSNR, '0') AS ANSCHLUSSNR
FROM
T_IMS_FERNMELDE_KNOTEN_BELEG b
WHERE
b.DIENST IS NOT NULL
AND REGEXP_SUBSTR( ANSCHLUSSNR, '\D+' ) IS NOT NULL
ORDER BY
1,
3,
5
),

V_GESAMT AS
(
SELECT * FROM V_DOPPEL
UNION ALL
SELECT * FROM V_EINZEL
UNION ALL
SELECT * FROM V_EINZEL
),

V_Strecken_Gesamt AS
(
SELECT
b.DIENST,
b.DA,
b.ID_KNOTEN,
kn.ID_GUID AS ID_GUID_KNOTEN,
b.BEZEICHNUNG,
b.ENDVERSCHLUSS,
rf.ID_GUID AS ID_EVS,
b.ANSCHLUSSNR,
rs.ID_GUID AS ID_ANSCHLUSS,
k.VON,
k.NACH
FROM
V_GESAMT b
LEFT JOIN T_IMS_LWL_KABEL k ON 'EVS_' || k.LWLKABEL = b.ENDVERSCHLUSS
LEFT JOIN T_LWL_KNOTEN kn ON kn.NUMMER = b.ID_KNOTEN
LEFT JOIN T_LWL_RANGIER_FELDER rf ON rf.NAME = b.ENDVERSCHLUSS AND rf.ID_KNOTEN = kn.ID_GUID
LEFT JOIN T_LWL_RANGIER_STECKPLAETZE rs ON rs.ID_RANGIER_FELD = rf.ID_GUID AND TO_CHAR(CU_DoppelAderNummer(rs.NUMMER)) = TO_CHAR(b.ANSCHLUSSNR)
WHERE
1 = 1
/* AND b.DIENST = 'VSA100 - Beispielweg /B100 [1|1]' */
ORDER BY
1, 2, 4, 6
),

V_Strecken_Gesamt_dist AS
(
SELECT DISTINCT
b.DIENST,
b.DA,
b.ID_KNOTEN,
kn.ID_GUID AS ID_GUID_KNOTEN,
b.BEZEICHNUNG,
b.ENDVERSCHLUSS,
rf.ID_GUID AS ID_EVS,
b.ANSCHLUSSNR,
rs.ID_GUID AS ID_ANSCHLUSS,
k.VON,
k.NACH
FROM
V_GESAMT b
LEFT JOIN T_IMS_LWL_KABEL k ON 'EVS_' || k.LWLKABEL = b.ENDVERSCHLUSS
LEFT JOIN T_LWL_KNOTEN kn ON kn.NUMMER = b.ID_KNOTEN
LEFT JOIN T_LWL_RANGIER_FELDER rf ON rf.NAME = b.ENDVERSCHLUSS AND rf.ID_KNOTEN = kn.ID_GUID
LEFT JOIN T_LWL_RANGIER_STECKPLAETZE rs ON rs.ID_RANGIER_FELD = rf.ID_GUID AND TO_CHAR(CU_DoppelAderNummer(rs.NUMMER)) = TO_CHAR(b.ANSCHLUSSNR)
WHERE
1 = 1
/* AND b.DIENST = 'VSA100 - Beispielweg /B100 [1|1]' */
ORDER BY
1, 2, 4, 6
),

V_Anzahl_Knoten AS
(
SELECT
DIENST,
ID_KNOTEN,
COUNT(*) / 2 AS ANZAHL_KABEL
FROM
V_Strecken_Gesamt
WHERE
1 = 1
/* AND ID_KNOTEN = 83320 */
GROUP BY
DIENST,
ID_KNOTEN
),

/* Die Nummerierung ist hier nach Knoten Nummer und daher ohne Analyse von wo nach wo der Dienst eigentlich laufen muesste */
V_Anzahl_Knoten_Nummer AS
(
SELECT
DIENST,
ID_KNOTEN,
ANZAHL_KABEL,
ROW_NUMBER() OVER (PARTITION BY DIENST ORDER BY ID_KNOTEN) AS RN
FROM
V_Anzahl_Knoten
WHERE
ANZAHL_KABEL = 1
),

V_Gesamt_Gesamt AS
(
SELECT
vs.DIENST,
rf.ID_GUID AS ID_GUID_AKTIVES_GERAET,
ROW_NUMBER() OVER (PARTITION BY vs.ID_GUID_KNOTEN ORDER BY vs.ENDVERSCHLUSS, vs.ANSCHLUSSNR) AS STECKPLATZ_NUMMER,
CU_DoppelAderNummer(df.Nummer) AS DIENST_FASER_NUMMER,
df.ID_GUID AS ID_DIENST_FASER,
vs.ID_KNOTEN,
vs.ID_GUID_KNOTEN,
vs.BEZEICHNUNG,
vs.ENDVERSCHLUSS,
vs.ID_EVS,
vs.ANSCHLUSSNR,
vs.ID_ANSCHLUSS
FROM
V_Anzahl_Knoten_Nummer vk,
V_Strecken_Gesamt_dist vs
LEFT JOIN T_LWL_DIENSTE d ON d.NAME = vs.DIENST
LEFT JOIN T_LWL_DIENSTE_FASERN df ON df.ID_DIENST = d.ID_GUID AND REGEXP_SUBSTR( CU_DoppelAderNummer(df.Nummer), '\D+' ) = vs.DA
LEFT JOIN T_LWL_RANGIER_FELDER rf ON rf.ID_KNOTEN = vs.ID_GUID_KNOTEN AND rf.NAME = 'aktives Gerät'
WHERE
vk.RN = 1
AND vk.DIENST = vs.DIENST
AND vk.ID_KNOTEN = vs.ID_KNOTEN
/* AND vs.ID_KNOTEN = 83320 */
ORDER BY
vs.ID_KNOTEN,
vs.ENDVERSCHLUSS,
vs.ANSCHLUSSNR
),

V_Gesamt_Gesamt_Steckplatz AS
(
SELECT
vs.DIENST,
vs.ID_GUID_AKTIVES_GERAET,
vs.STECKPLATZ_NUMMER,
rs.ID_GUID AS ID_STECKPLATZ,
vs.DIENST_FASER_NUMMER,
vs.ID_DIENST_FASER,
vs.ID_KNOTEN,
vs.ID_GUID_KNOTEN,
vs.BEZEICHNUNG,
vs.ENDVERSCHLUSS,
vs.ID_EVS,
vs.ANSCHLUSSNR,
vs.ID_ANSCHLUSS
FROM
V_Gesamt_Gesamt vs
LEFT JOIN T_LWL_RANGIER_STECKPLAETZE rs ON rs.ID_RANGIER_FELD = vs.ID_GUID_AKTIVES_GERAET AND rs.NUMMER = vs.STECKPLATZ_NUMMER
WHERE
vs.ID_GUID_AKTIVES_GERAET IS NOT NULL
AND vs.ID_EVS IS NOT NULL
ORDER BY
vs.ID_KNOTEN,
vs.ENDVERSCHLUSS,
vs.ANSCHLUSSNR
)




/* Beide Richtungen beruecksichtigen */
SELECT
RAWTOHEX(SYS_GUID()) AS ID_GUID,
ID_STECKPLATZ AS ID_RANGIER_STECKPLATZ_VON,
ID_ANSCHLUSS AS ID_RANGIER_STECKPLATZ_NACH
FROM
V_Gesamt_Gesamt_Steckplatz
WHERE
ID_STECKPLATZ IS NOT NULL
AND ID_ANSCHLUSS IS NOT NULL

UNION

SELECT
RAWTOHEX(SYS_GUID()) AS ID_GUID,
ID_ANSCHLUSS AS ID_RANGIER_STECKPLATZ_VON,
ID_STECKPLATZ AS ID_RANGIER_STECKPLATZ_NACH
FROM
V_Gesamt_Gesamt_Steckplatz
WHERE
ID_STECKPLATZ IS NOT NULL
AND ID_ANSCHLUSS IS NOT NULL

");
            return SQL;
        }

        #endregion SQL

        #region Funktionen

        /// <summary>
        /// Resets the bar to 0 and sets its maximum to the step count. Without a progress window it
        /// does nothing.
        /// </summary>
        private void FortschrittInit(int anzahlSchritte)
        {
            if (m_pbFortschritt != null)
            {
                m_pbFortschritt.Visible = true;
                m_pbFortschritt.Minimum = 0;
                // The maximum must equal the number of FortschrittSetzen calls in the run.
                // Migration passes 19: one per step, with three for the cable checks. A
                // ProgressBar throws ArgumentOutOfRangeException when Value goes past Maximum, so
                // adding a step needs a higher count.
                m_pbFortschritt.Maximum = anzahlSchritte;
                m_pbFortschritt.Value = 0;
            }
        }

        /// <summary>
        /// Shows the name of the step that is starting, lets the window repaint, then advances the
        /// bar, so the bar counts a step when it begins, not when it ends.
        /// </summary>
        private void FortschrittSetzen(string Text)
        {
            if (m_lblFortschritt != null)
            {
                m_lblFortschritt.Text = Text;
            }
            // DoEvents lets the window repaint between the long synchronous SQL steps. It also
            // handles any other UI input that is waiting while the migration runs.
            Application.DoEvents();
            if (m_pbFortschritt != null)
            {
                m_pbFortschritt.Value++;
            }
        }

        /// <summary>
        /// Runs a script separated by '#' as one transaction: every non-blank piece runs in order,
        /// and the commit happens only after all of them succeed. Every '#' splits, so no statement
        /// may contain one anywhere else, for example in a string literal. For the delete script
        /// this gives ten DELETEs.
        /// </summary>
        private bool SQLsAusfuehren(string SQL)
        {
            string[] SQLs = SQL.Split(new char[] { '#' });

            m_DB.TransaktionBeginnen();

            foreach (var Eins in SQLs)
            {
                if (!string.IsNullOrWhiteSpace(Eins)
                    && !m_DB.SQLAktion(Eins))
                {
                    // The transaction is rolled back before logging. Most callers only log and
                    // still return true, so the migration carries on after such a failed step.
                    m_DB.TransaktionAbbrechen();

                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.fehler,
                                       string.Format("Fehler bei SQL:\r\n\r\n{0}\r\n", Eins));
                    }
                    return false;
                }
            }

            // Commits the whole script. Scripts committed by earlier calls are not undone if a
            // later call fails.
            m_DB.TransaktionBeenden();
            return true;
        }

        /// <summary>
        /// Verbindet die Datenquelle mit den Verbindungsdaten aus der Parameterdatenbank
        /// </summary>
        /// <returns></returns>
        private bool DatenQuelleVerbinden(string DatenQuellenName)
        {
            string DBProviderEin = "";
            string VerbindungsStringEin = "";
            string DBMSEin = "";
            string DatenquelleEin = "";
            string AnmeldenameEin = "";
            string KennwortEin = "";
            string SQLNachVerbindungEin = "";

            try
            {
                // Provider, connection string and DBMS come from T_Daten_Provider. The source's
                // server, user, password and follow-up SQL come from T_Daten_Quellen, joined on
                // the provider name. Single quotes in the name are doubled, so a'b becomes a''b
                // inside the literal.
                string SQLAbfrage = string.Format(@"SELECT
                                        p.Provider,
                                        p.VerbindungsString,
                                        p.DBMS,
                                        q.Datenquelle,
                                        q.Anmeldename,
                                        q.Kennwort,
                                        q.SQLNachVerbindung 
                                      FROM
                                        T_Daten_Provider p,
                                        T_Daten_Quellen q
                                      WHERE
                                        p.Name = q.Provider
                                        AND q.Name = '{0}'", DatenQuellenName.Replace("'", "''"));

                if (!m_FormHaupt.m_DBPara.SQLAbfrage(SQLAbfrage))
                {
                    return false;
                }

                // Only the first matching row is read. With no row every value stays empty, and
                // the connect below receives empty strings.
                if (m_FormHaupt.m_DBPara.Reader.Read())
                {
                    DBProviderEin = m_FormHaupt.m_DBPara.Reader["Provider"].ToString();
                    VerbindungsStringEin = m_FormHaupt.m_DBPara.Reader["VerbindungsString"].ToString();
                    DBMSEin = m_FormHaupt.m_DBPara.Reader["DBMS"].ToString();
                    DatenquelleEin = m_FormHaupt.m_DBPara.Reader["DatenQuelle"].ToString();
                    AnmeldenameEin = m_FormHaupt.m_DBPara.Reader["Anmeldename"].ToString();
                    KennwortEin = m_FormHaupt.m_DBPara.Reader["Kennwort"].ToString();
                    SQLNachVerbindungEin = m_FormHaupt.m_DBPara.Reader["SQLNachVerbindung"].ToString();

                    // For providers whose name starts with System.Data.OleDb, compared
                    // case-insensitively, the ^JetProvider placeholder is replaced by the main
                    // form's Jet provider.
                    if (Regex.IsMatch(DBProviderEin, "^System\\.Data\\.OleDb", RegexOptions.IgnoreCase))
                    {
                        VerbindungsStringEin = VerbindungsStringEin.Replace("^JetProvider", m_FormHaupt.m_JetProvider);
                    }
                }
                m_FormHaupt.m_DBPara.Reader.Close();

                // Access
                if ((DBMSEin == "Jet")
                    && (Path.GetDirectoryName(DatenquelleEin) == ""))
                {
                    // A Jet data source given as a bare file name is looked up in the folder of
                    // the parameter database file.
                    DatenquelleEin = Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad) + "\\" + DatenquelleEin;
                }

                // Kennwort
                if (KennwortEin == "")
                {
                    // An empty password is replaced by a fixed default before the placeholders are
                    // substituted.
                    KennwortEin = "Admin";
                }

                // Daten Ersetzung
                VerbindungsStringEin = VerbindungsStringEin.Replace("^Datenquelle", DatenquelleEin);
                // Each placeholder is replaced everywhere it occurs in the stored connection
                // string, as plain text.
                VerbindungsStringEin = VerbindungsStringEin.Replace("^Anmeldename", AnmeldenameEin);
                VerbindungsStringEin = VerbindungsStringEin.Replace("^Kennwort", KennwortEin);

                // For the name CVUDV, in any letter case, the parameter database's own connection
                // string replaces the substituted one. The provider read from the row still
                // applies.
                if (DatenQuellenName.ToUpper() == "CVUDV")
                {
                    VerbindungsStringEin = m_FormHaupt.m_DBPara.VerbindungsString;
                }

                // m_DB is assigned before connecting, so it holds the new DBFactory even when
                // Verbinden fails.
                m_DB = new DBFactory();
                if (!m_DB.Verbinden(DBProviderEin, VerbindungsStringEin))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.fehler,
                                        string.Format("Verbindung mit Datenquelle {0} konnte nicht hergestellt werden",
                                                        DatenQuellenName));
                    }
                    return false;
                }

                // SQLs ausführen
                if (!string.IsNullOrEmpty(SQLNachVerbindungEin.Trim()))
                {
                    // The follow-up SQL is split at lines holding only '#' with optional spaces;
                    // RegexOptions.Multiline makes ^ and $ match at each line. Unlike in
                    // SQLsAusfuehren, the pieces run without a transaction and without skipping
                    // blank ones, and the first failure ends the connect with false.
                    string[] SQLs = Regex.Split(SQLNachVerbindungEin, @"^\s*#\s*$", RegexOptions.Multiline);
                    foreach (string SQLEins in SQLs)
                    {
                        if (!m_DB.SQLAktion(SQLEins))
                        {
                            if (m_Log != null)
                            {
                                m_Log.Eintrag(Log.Wichtigkeit.fehler,
                                              string.Format("Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{0}\r\n", SQLEins));
                            }
                            return false;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // Any exception while reading the parameters or connecting is logged with its full
                // text and turned into false, and the callers then show their own message.
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.fehler,
                                    string.Format("Beim Verbinden mit der Datenquelle {0} ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{1}\r\n",
                                                    DatenQuellenName,
                                                    Ex.ToString()));
                }
                return false;
            }
            return true;
        }

        /// <summary>
        ///  Oeffnet die Logdatei
        /// </summary>
        private void OeffneLog()
        {
            // The log is closed on every call. Notepad opens only when m_fgZeigeLog is set and
            // this instance has not shown the log yet.
            if (m_Log != null)
            {
                m_Log.Schliessen();
            }
            if (m_Log != null
                && m_fgZeigeLog
                && !m_fgLogAngezeigt)
            {
                m_fgLogAngezeigt = true;
                Process.Start("notepad.exe", m_LogDatei);
            }
        }

        /// <summary>
        /// Schließt die Verbindungen
        /// </summary>
        private bool VerbindungenSchliessen()
        {
            // Always returns true. It closes the log first and then the data source connection,
            // skipping either one if it was never created.
            if (m_Log != null)
            {
                m_Log.Schliessen();
            }
            if (m_DB != null)
            {
                m_DB.Schliessen();
            }
            return true;
        }

        #endregion Funktionen

        #region interne Klassen

        /// <summary>
        /// Holds one node row from the duplicate query. m_Id is the IMS ID as trimmed text, which
        /// GibSQLKnotenEinfuegen puts unquoted into SQL.
        /// </summary>
        public class Knoten
        {
            public string m_Id;
            public string m_Bezeichnung;

            public Knoten()
            {
            }
        }

        /// <summary>
        /// Holds one cable row from the cable checks. Only m_Id reaches SQL; m_VonKnoten and
        /// m_NachKnoten are filled only by the start and end node queries.
        /// </summary>
        public class Kabel
        {
            public string m_Id;
            public string m_Bezeichnung;
            public string m_VonKnoten;
            public string m_NachKnoten;

            public Kabel()
            {
            }
        }

        #endregion interne Klassen
    }
}
