/*
 * Copies node, cable, service and termination data from the T_IMS_FERNMELDE_* tables of a data
 * source chosen in the main form's grid into the T_CU_* tables of the same source. It also writes
 * text reports on source rows that the copy cannot map to a single target. Each public entry point
 * checks the grid selection and connects through DatenQuelleVerbinden. Once connected, it ends by
 * calling VerbindungenSchliessen and then OeffneLog. MigrationDurchfuehren drives a fixed chain of
 * steps in Migration: the duplicate lookups fill the m_NichtEindeutige* lists, which the node and
 * cable insert builders turn into NOT IN filters, and most later steps read target rows written by
 * earlier ones. Data-changing SQL goes through SQLsAusfuehren, which splits it on '#' and runs the
 * parts in one transaction; queries use m_DB.SQLAbfrage and read the shared m_DB.Reader.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;

namespace QuataNia
{
    /// <summary>
    /// All run state lives in instance fields shared by the entry points, so m_Datenquelle and m_DB
    /// always refer to the data source of the most recent call on the instance.
    /// </summary>
    public class IMS_CU_MigrationsFunktionen
    {
        /// <summary>
        /// Main form that supplies the permission flag, the current mode, the grid listing the data
        /// sources, the parameter database, and the Jet provider and parameter path used by
        /// DatenQuelleVerbinden.
        /// </summary>
        private syneVo.FormHaupt m_FormHaupt;

        /// <summary>
        /// Written by every step and closed by both VerbindungenSchliessen and OeffneLog, so the
        /// file named by m_LogDatei is complete before it is shown.
        /// </summary>
        private SYVELIO.Log m_Log;
        /// <summary>
        /// Path in the user's temp folder, stamped with the construction time down to the second;
        /// OeffneLog passes it to notepad.exe.
        /// </summary>
        private string m_LogDatei;
        /// <summary>
        /// Only MigrationDurchfuehren sets this. On a fresh instance the report entry points call
        /// OeffneLog with it still false, so they close the log without showing it.
        /// </summary>
        private bool m_fgZeigeLog;
        /// <summary>
        /// Makes OeffneLog show the log at most once per instance, even when several entry points
        /// run on it.
        /// </summary>
        private bool m_fgLogAngezeigt;

        /// <summary>
        /// Connection to the selected data source, replaced by each DatenQuelleVerbinden call. Its
        /// Reader holds the result of the last SQLAbfrage, which is why the duplicate lookups close
        /// it before the next query.
        /// </summary>
        private SYVELIO.DBFactory m_DB;
        /// <summary>
        /// Trimmed Name cell of the selected grid row; used as the key in T_Daten_Quellen and in
        /// the user messages.
        /// </summary>
        private string m_Datenquelle;

        /// <summary>
        /// The progress window and its three controls exist only after FormFortschrittAufbauen,
        /// which only MigrationDurchfuehren calls; the progress helpers check the bar and label for
        /// null before use.
        /// </summary>
        private Form m_frmFortschritt;
        private Label m_lblFortschritt;
        private ProgressBar m_pbFortschritt;
        private PictureBox m_picFortschritt;

        /// <summary>
        /// Node rows to leave out of T_CU_KNOTEN, one for each extra ID of a repeated name. It is
        /// assigned only when the duplicate query returns rows, so after a run without duplicates
        /// it may be null; GibSQLKnotenEinfuegen handles both null and empty.
        /// </summary>
        private List<Knoten> m_NichtEindeutigeKnoten;
        /// <summary>
        /// Cables that share their name with a higher ID. NichtEindeutigeKabel assigns this list
        /// and the two below even when their queries return nothing, because GibSQLKabelEinfuegen
        /// passes all three to AddRange, which throws on null.
        /// </summary>
        private List<Kabel> m_NichtEindeutigeKabel;

        /// <summary>
        /// Extra rows of the start-node lookup (RN &lt;&gt; 1), so a cable appears once for each
        /// joined row beyond its first.
        /// </summary>
        private List<Kabel> m_NichtEindeutigeKabelVon;
        /// <summary>
        /// Extra rows of the end-node lookup, built the same way as the start-node list.
        /// </summary>
        private List<Kabel> m_NichtEindeutigeKabelNach;

        public ToolStripProgressBar EinToolStripProgressBar { get; set; }
        public ToolStripLabel EinToolStripLabel { get; set; }

        /// <summary>
        /// Text copy of one row of the duplicate-node query; only m_Id is used later, as an
        /// unquoted literal inside a NOT IN list.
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
        /// Text copy of one row of the duplicate-cable queries. m_VonKnoten and m_NachKnoten are
        /// filled only by the start and end node lookups, and only m_Id reaches SQL.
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

        /// <summary>
        /// Without SYVELIO permission the method returns before the log is created. Later calls then
        /// run without a log file, since each log call skips a null m_Log.
        /// </summary>
        public IMS_CU_MigrationsFunktionen(syneVo.FormHaupt FormHauptEin)
        {
            // Stored before the permission check, so the main form is known even on an instance
            // without a log.
            m_FormHaupt = FormHauptEin;
            if (!m_FormHaupt.m_fgSYVELIO)
            {
                SYVELIO.MeldungsFenster.Zeigen("Sie haben keine Berechtigung diese Funktion auszuführen.");
                return;
            }

            // The name is built from the year, then zero-padded month, day, hour, minute and
            // second, so instances made in different seconds write separate files.
            m_LogDatei = System.IO.Path.Combine(System.IO.Path.GetTempPath(),
                                                string.Format("IMS_CU_MigrationsFunktionen_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
                                                              DateTime.Now.Year,
                                                              DateTime.Now.Month,
                                                              DateTime.Now.Day,
                                                              DateTime.Now.Hour,
                                                              DateTime.Now.Minute,
                                                              DateTime.Now.Second));
            // Created only after the permission check. The two flags below start false, so a later
            // OeffneLog neither shows the log nor counts it as shown until a migration asks for
            // it.
            m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.DEBUG);
            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;
        }

        /// <summary>
        /// Builds the progress window in code: a label, a bar below it that stretches with the
        /// window width, and a picture kept at the bottom right corner. The window is shown
        /// modeless, so MigrationDurchfuehren continues at once. It only repaints when
        /// FortschrittSetzen calls Application.DoEvents.
        /// </summary>
        private void FormFortschrittAufbauen()
        {
            // Fixed window size and control bounds in pixels. The bar spans x 10 to 325 of the 350
            // wide window, and the picture sits near the lower right corner.
            int Breite = 350;
            int Hoehe = 273;

            Int32 lblLeft = 7;
            Int32 lblTop = 54;

            Int32 pbLeft = 10;
            Int32 pbTop = 73;
            Int32 pbWidth = 315;
            int pbHeight = 36;

            int picLeft = 267;
            int picTop = 138;
            int picWidth = 67;
            int picHeight = 73;

            m_frmFortschritt = new Form();
            m_frmFortschritt.Name = "frmFortschritt";
            m_frmFortschritt.MaximizeBox = false;
            m_frmFortschritt.MinimizeBox = false;
            m_frmFortschritt.Text = "Fortschritt";
            m_frmFortschritt.AutoScaleMode = AutoScaleMode.Font;
            // Show returns immediately because the window is modeless; the migration then runs on
            // the same thread as this window.
            m_frmFortschritt.Show();
            m_frmFortschritt.Size = new Size(Breite, Hoehe);

            m_lblFortschritt = new Label();
            m_lblFortschritt.AutoSize = true;
            m_lblFortschritt.Location = new Point(lblLeft, lblTop);
            m_frmFortschritt.Controls.Add(m_lblFortschritt);

            m_pbFortschritt = new ProgressBar();
            // Anchored left and right, so the bar keeps both side margins and grows or shrinks
            // with the window width.
            m_pbFortschritt.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_pbFortschritt.Location = new Point(pbLeft, pbTop);
            m_pbFortschritt.Size = new Size(pbWidth, pbHeight);
            m_frmFortschritt.Controls.Add(m_pbFortschritt);

            m_picFortschritt = new PictureBox();
            // Anchored bottom and right, so the picture keeps its distance to that corner when the
            // window is resized.
            m_picFortschritt.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_picFortschritt.Location = new Point(picLeft, picTop);
            m_picFortschritt.Size = new Size(picWidth, picHeight);
            m_picFortschritt.SizeMode = PictureBoxSizeMode.CenterImage;
            m_picFortschritt.Image = syneVo.Properties.Resources.Cosl_Sys3;
            m_frmFortschritt.Controls.Add(m_picFortschritt);
        }

        /// <summary>
        /// Runs the full migration for the one data source selected in the grid. The checks run in
        /// this order: write mode, exactly one selected row, a Name column, then a working
        /// connection. Each failing check shows a message and stops before any table is touched.
        /// Once connected, both success and failure end with VerbindungenSchliessen and then
        /// OeffneLog, which shows the log. Returns false for selection, connection or step
        /// failures.
        /// </summary>
        public bool MigrationDurchfuehren()
        {
            // Outside write mode only the message is shown; the return value here is true.
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }

            DataGridViewSelectedRowCollection DGVRow = m_FormHaupt.m_DataGrid.SelectedRows;
            // Zero or several selected rows are refused, since m_Datenquelle holds a single name.
            if (DGVRow.Count != 1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie genau eine Datenquelle!"));
                return false;
            }

            // A result of -1 means the grid has no column called Name.
            int intID = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Name", true);
            if (intID == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte 'Name' nicht finden!"));
                return false;
            }
            // The trimmed name becomes m_Datenquelle and is the key DatenQuelleVerbinden looks up
            // in T_Daten_Quellen.
            m_Datenquelle = DGVRow[0].Cells[intID].Value.ToString().Trim();

            // Creates a new m_DB for this source; a connection left from an earlier call on this
            // instance is replaced by the new object.
            if (!DatenQuelleVerbinden(m_Datenquelle))
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Es konnte keine Verbindung mit der Datenquelle hergestellt werden!" +
                                                         "Datenquelle: {0}",
                                                         m_Datenquelle));
                return false;
            }

            // Fehlermeldung ausschalten
            m_DB.FehlerMeldungAusgeben = false;

            // The stopwatch covers only the progress window and the migration steps, not the
            // checks and connection above. Its time is logged only on success.
            System.Diagnostics.Stopwatch StopWatch = new System.Diagnostics.Stopwatch();
            StopWatch.Start();

            // Must run before Migration, whose FortschrittInit and FortschrittSetzen update these
            // controls; without it those helpers skip every update.
            FormFortschrittAufbauen();

            // On failure the log is closed and shown just as on success, but without the duration
            // entry.
            if (!Migration())
            {
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }

            StopWatch.Stop();
            // Dividing by 1000.0 keeps the fraction: 12345 ms gives 12.345, which is written with
            // one decimal as 12.3, using the separator of the current culture.
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, string.Format("Dauer: {0:0.0} Sekunden", (StopWatch.ElapsedMilliseconds / 1000.0)));

            // Set before the close so that the OeffneLog call after it opens the log file in
            // notepad.exe.
            m_fgZeigeLog = true;
            VerbindungenSchliessen();
            OeffneLog();
            return true;
        }

        /// <summary>
        /// Runs the migration steps in a fixed order, because most steps read target rows written
        /// by earlier ones. Returns false at the first step that reports failure. Each failure
        /// branch sets m_fgZeigeLog, so the caller's OeffneLog shows the log.
        /// </summary>
        private bool Migration()
        {
            // 19 is the number of FortschrittSetzen calls along the full chain: one in each step
            // method and three in NichtEindeutigeKabel. If a step is added without raising this
            // number, Value++ passes Maximum, and ProgressBar throws ArgumentOutOfRangeException.
            FortschrittInit(19);

            // Deleting the tables and inserting the nodes stop the chain when their SQL fails.
            // Every later insert step returns true even then; the failure is only logged as a
            // warning, and later steps run against partly filled tables.
            if (!LoescheTabellen())
            {
                m_fgZeigeLog = true;
                return false;
            }

            // Fills m_NichtEindeutigeKnoten, which KnotenEinfuegen reads through
            // GibSQLKnotenEinfuegen, so it has to run first.
            if (!NichtEindeutigeKnoten())
            {
                m_fgZeigeLog = true;
                return false;
            }

            // Nodes must be in T_CU_KNOTEN before the cable lookups and the cable insert, which
            // join cables to nodes by name.
            if (!KnotenEinfuegen())
            {
                m_fgZeigeLog = true;
                return false;
            }

            /* Muessen vor dem Kabel ermittelt und dann vor Einfuegen vom Kabel uebergeben werden */
            if (!NichtEindeutigeKabel())
            {
                m_fgZeigeLog = true;
                return false;
            }

            // Fills T_CU_KABEL, whose ANZ_FASERN drives the fibre generation in the next step.
            if (!KabelEinfuegen())
            {
                m_fgZeigeLog = true;
                return false;
            }

            if (!KabelFasernEinfuegen())
            {
                m_fgZeigeLog = true;
                return false;
            }

            // Non-multiplex services go in first, because the multiplex step numbers its rows
            // after MAX(NUMMER) of T_CU_DIENSTE, and the sub-service step looks up its parent
            // services there by name.
            if (!DiensteEinfuegen())
            {
                m_fgZeigeLog = true;
                return false;
            }

            if (!DiensteMultiplexEinfuegen())
            {
                m_fgZeigeLog = true;
                return false;
            }

            if (!DiensteMultiplexUnterdiensteEinfuegen())
            {
                m_fgZeigeLog = true;
                return false;
            }

            // Both service inserts must be finished here, because fibres are created from every
            // T_CU_DIENSTE row whose ANZAHL_FASERN is above 0.
            if (!DiensteFasernEinfuegen())
            {
                m_fgZeigeLog = true;
                return false;
            }

            // Terminations come before their slots; slot creation reads ANZ_STECKPLAETZE from
            // T_CU_RANGIER_FELDER and the cable fibres inserted above.
            if (!EndverschluesseEinfuegen())
            {
                m_fgZeigeLog = true;
                return false;
            }

            if (!EndverschluesseSteckplaetzeEinfuegen())
            {
                m_fgZeigeLog = true;
                return false;
            }

            // Cross-connections between termination slots need those slots to exist, so this
            // follows the slot step.
            if (!SteckplatzVerbindungenEinfuegen())
            {
                m_fgZeigeLog = true;
                return false;
            }


            // The three device steps look up termination slots, service fibres and the 'aktives
            // Gerät' fields created here, so they follow all termination steps and keep this order
            // among themselves.
            if (!AktiveGeraeteEinfuegen())
            {
                m_fgZeigeLog = true;
                return false;
            }

            if (!AktiveGeraeteSteckplaetzeEinfuegen())
            {
                m_fgZeigeLog = true;
                return false;
            }

            if (!AktiveGeraeteSteckplaetzeVerbindungenEinfuegen())
            {
                m_fgZeigeLog = true;
                return false;
            }


            // Runs last because several earlier steps match T_CU_DIENSTE.NAME against the
            // unchanged DIENST values of the source rows. Replacing '|' any earlier would break
            // those matches for names that contain it.
            if (!DienstNamenKorrigieren())
            {
                m_fgZeigeLog = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Empties all target tables so the migration can be repeated. A failed delete is logged
        /// and stops the migration.
        /// </summary>
        private bool LoescheTabellen()
        {
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t---------------------");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  START:\t- TABELLEN LOESCHEN -");

            FortschrittSetzen("Tabellen löschen");

            // One DELETE for each target table, all run in one transaction by SQLsAusfuehren.
            string SQL = GibSQLTabellenLoeschen();
            if (!SQLsAusfuehren(SQL))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, string.Format("      \t  Tabellen konnten nicht geloescht werden!"));
                return false;
            }

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ENDE: \t- TABELLEN LOESCHEN -");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t---------------------");

            return true;
        }

        /// <summary>
        /// Reads the IDs of nodes whose name is also used by a higher ID into
        /// m_NichtEindeutigeKnoten. Returns false only when the query itself fails. An empty result
        /// is logged at DEBUG level and returns true without assigning the list.
        /// </summary>
        private bool NichtEindeutigeKnoten()
        {
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t-----------------------------");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  START:\t- DOPPELTE KNOTEN ERMITTELN -");

            FortschrittSetzen("Doppelte Knoten ermitteln");

            string SQL = GibSQLNichtEindeutigeKnoten();
            if (!m_DB.SQLAbfrage(SQL))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", SQL));
                // The reader is closed on every exit path, because m_DB.Reader is replaced by the
                // next query on the same connection.
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                    m_DB.Reader.Close();
                return false;
            }
            if (!m_DB.Reader.HasRows)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DEBUG, string.Format("        \t  SQL liefert keine Werte:\r\n\r\n{0}\r\n", SQL));
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                    m_DB.Reader.Close();
                return true;
            }

            m_NichtEindeutigeKnoten = new List<Knoten>();
            while (m_DB.Reader.Read())
            {
                Knoten knoten = new Knoten();
                // Column 0 is the ID and column 1 the name, in the SELECT order of
                // GibSQLNichtEindeutigeKnoten; both are read as trimmed text.
                knoten.m_Id = m_DB.Reader[0].ToString().Trim();
                knoten.m_Bezeichnung = m_DB.Reader[1].ToString().Trim();

                m_NichtEindeutigeKnoten.Add(knoten);
            }

            if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                m_DB.Reader.Close();


            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ENDE: \t- DOPPELTE KNOTEN ERMITTELN -");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t-----------------------------");

            return true;
        }

        /// <summary>
        /// Inserts the nodes in one transaction, leaving out the IDs in m_NichtEindeutigeKnoten.
        /// </summary>
        private bool KnotenEinfuegen()
        {
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t--------------------");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  START:\t- KNOTEN EINFUEGEN -");

            FortschrittSetzen("Knoten einfügen");

            string SQL = GibSQLKnotenEinfuegen();
            if (!SQLsAusfuehren(SQL))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, string.Format("      \t  Knoten konnten nicht eingefuegt werden!"));
                return false;
            }

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ENDE: \t- KNOTEN EINFUEGEN -");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t--------------------");

            return true;
        }

        /// <summary>
        /// Runs three lookups in turn and fills one list from each: cables with a repeated name,
        /// cables with extra start-node rows and cables with extra end-node rows. Any failing query
        /// returns false at once. Passing false to the start and end builders selects the variants
        /// that return only the rows to exclude.
        /// </summary>
        private bool NichtEindeutigeKabel()
        {
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t----------------------------");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  START:\t- DOPPELTE KABEL ERMITTELN -");

            FortschrittSetzen("Doppelte Kabel ermitteln");

            string SQL = GibSQLNichtEindeutigeKabel();
            if (!m_DB.SQLAbfrage(SQL))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", SQL));
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                    m_DB.Reader.Close();
                return false;
            }

            // Created before the HasRows check, so the list is empty rather than null when no
            // cable name repeats.
            m_NichtEindeutigeKabel = new List<Kabel>();
            if (m_DB.Reader.HasRows)
            {
                while (m_DB.Reader.Read())
                {
                    Kabel kabel = new Kabel();
                    kabel.m_Id = m_DB.Reader[0].ToString().Trim();
                    kabel.m_Bezeichnung = m_DB.Reader[1].ToString().Trim();

                    m_NichtEindeutigeKabel.Add(kabel);
                }
            }

            if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                m_DB.Reader.Close();

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ENDE: \t- DOPPELTE KABEL ERMITTELN -");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t----------------------------");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t---------------------------------");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  START:\t- MEHRERE STARTKNOTEN ERMITTELN -");

            FortschrittSetzen("Mehrere Startkonten ermitteln");

            // false returns only the rows with RN <> 1, that is the extra rows per cable;
            // PruefungDurchfuehern passes true to list every matched cable instead.
            SQL = GibSQLNichtEindeutigeKabelVon(false);
            if (!m_DB.SQLAbfrage(SQL))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", SQL));
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                    m_DB.Reader.Close();
                return false;
            }

            m_NichtEindeutigeKabelVon = new List<Kabel>();
            if (m_DB.Reader.HasRows)
            {
                while (m_DB.Reader.Read())
                {
                    Kabel kabel = new Kabel();
                    kabel.m_Id = m_DB.Reader[0].ToString().Trim();
                    kabel.m_Bezeichnung = m_DB.Reader[1].ToString().Trim();
                    // Columns 2 and 3 hold the matched start and end node names; they are kept
                    // with the row, but only m_Id reaches the cable insert.
                    kabel.m_VonKnoten = m_DB.Reader[2].ToString().Trim();
                    kabel.m_NachKnoten = m_DB.Reader[3].ToString().Trim();

                    m_NichtEindeutigeKabelVon.Add(kabel);
                }
            }

            if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                m_DB.Reader.Close();

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ENDE: \t- MEHRERE STARTKNOTEN ERMITTELN -");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t---------------------------------");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t-------------------------------");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  START:\t- MEHRERE ENDKNOTEN ERMITTELN -");

            FortschrittSetzen("Mehrere Endkonten ermitteln");

            SQL = GibSQLNichtEindeutigeKabelNach(false);
            if (!m_DB.SQLAbfrage(SQL))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", SQL));
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                    m_DB.Reader.Close();
                return false;
            }

            m_NichtEindeutigeKabelNach = new List<Kabel>();
            if (m_DB.Reader.HasRows)
            {
                while (m_DB.Reader.Read())
                {
                    Kabel kabel = new Kabel();
                    kabel.m_Id = m_DB.Reader[0].ToString().Trim();
                    kabel.m_Bezeichnung = m_DB.Reader[1].ToString().Trim();
                    kabel.m_VonKnoten = m_DB.Reader[2].ToString().Trim();
                    kabel.m_NachKnoten = m_DB.Reader[3].ToString().Trim();

                    m_NichtEindeutigeKabelNach.Add(kabel);
                }
            }

            if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                m_DB.Reader.Close();

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ENDE: \t- MEHRERE ENDKNOTEN ERMITTELN -");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t-------------------------------");

            return true;
        }

        /// <summary>
        /// Inserts the cables, leaving out every ID collected in the three lists by
        /// NichtEindeutigeKabel.
        /// </summary>
        private bool KabelEinfuegen()
        {
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t-------------------");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  START:\t- KABEL EINFUEGEN -");

            FortschrittSetzen("Kabel einfügen");

            string SQL = GibSQLKabelEinfuegen();
            if (!SQLsAusfuehren(SQL))
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, string.Format("      \t  Kabel konnten nicht eingefuegt werden!"));

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ENDE: \t- KABEL EINFUEGEN -");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t-------------------");

            return true;
        }

        /// <summary>
        /// Creates numbered fibre rows for every cable now in T_CU_KABEL.
        /// </summary>
        private bool KabelFasernEinfuegen()
        {
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t-------------------------");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  START:\t- KABELFASERN EINFUEGEN -");

            FortschrittSetzen("Kabelfasern einfügen");

            string SQL = GibSQLKabelFasernEinfuegen();
            if (!SQLsAusfuehren(SQL))
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, string.Format("      \t  Kabelfasern konnten nicht eingefuegt werden!"));

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ENDE: \t- KABELFASERN EINFUEGEN -");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t-------------------------");

            return true;
        }

        /// <summary>
        /// Inserts the services that never share a port with another row; each gets its fibre count
        /// from the ports it uses.
        /// </summary>
        private bool DiensteEinfuegen()
        {
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t---------------------");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  START:\t- DIENSTE EINFUEGEN -");

            FortschrittSetzen("Dienste einfügen");

            string SQL = GibSQLDiensteEinfuegen();
            if (!SQLsAusfuehren(SQL))
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, string.Format("      \t  Dienste konnten nicht eingefuegt werden!"));

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ENDE: \t- DIENSTE EINFUEGEN -");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t---------------------");

            return true;
        }

        /// <summary>
        /// Inserts the services named 'MUX ...' that sit on shared ports, numbered after the
        /// services from the previous step.
        /// </summary>
        private bool DiensteMultiplexEinfuegen()
        {
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t-------------------------------");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  START:\t- MULTIPLEX DIENSTE EINFUEGEN -");

            FortschrittSetzen("Multiplex-Dienste einfügen");

            string SQL = GibSQLDiensteMultiplexEinfuegen();
            if (!SQLsAusfuehren(SQL))
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, string.Format("      \t  Multiplex-Dienste konnten nicht eingefuegt werden!"));

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ENDE: \t- MULTIPLEX DIENSTE EINFUEGEN -");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t-------------------------------");

            return true;
        }

        /// <summary>
        /// Links the other services on shared ports to the MUX service on that port as
        /// sub-services.
        /// </summary>
        private bool DiensteMultiplexUnterdiensteEinfuegen()
        {
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t------------------------------------");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  START:\t- MULTIPLEX UNTERDIENSTE EINFUEGEN -");

            FortschrittSetzen("Multiplex-Unterdienste einfügen");

            string SQL = GibSQLDiensteMultiplexUnterdiensteEinfuegen();
            if (!SQLsAusfuehren(SQL))
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, string.Format("      \t  Multiplex-Unterdienste konnten nicht eingefuegt werden!"));

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ENDE: \t- MULTIPLEX UNTERDIENSTE EINFUEGEN -");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t------------------------------------");

            return true;
        }

        /// <summary>
        /// Runs the two inserts of GibSQLDiensteFasernEinfuegen in one transaction, creating fibre
        /// 1 and, where needed, fibre 2 per service.
        /// </summary>
        private bool DiensteFasernEinfuegen()
        {
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t--------------------------");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  START:\t- DIENSTFASERN EINFUEGEN -");

            FortschrittSetzen("Dienstfasern einfügen");

            string SQL = GibSQLDiensteFasernEinfuegen();
            if (!SQLsAusfuehren(SQL))
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, string.Format("      \t  Dienstefasern konnten nicht eingefuegt werden!"));

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ENDE: \t- DIENSTFASERN EINFUEGEN -");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t--------------------------");

            return true;
        }

        /// <summary>
        /// Creates one termination field per node and termination name found in the occupancy rows.
        /// </summary>
        private bool EndverschluesseEinfuegen()
        {
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t-----------------------------");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  START:\t- ENDVERSCHLUESSE EINFUEGEN -");

            FortschrittSetzen("Endverschlüsse einfügen");

            string SQL = GibSQLEndverschluesseEinfuegen();
            if (!SQLsAusfuehren(SQL))
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, string.Format("      \t  Endverschluesse konnten nicht eingefuegt werden!"));

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ENDE: \t- ENDVERSCHLUESSE EINFUEGEN -");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t-----------------------------");

            return true;
        }

        /// <summary>
        /// Creates the numbered slots of every termination field and attaches cable fibres to them
        /// by number.
        /// </summary>
        private bool EndverschluesseSteckplaetzeEinfuegen()
        {
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t------------------------------------------");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  START:\t- ENDVERSCHLUESSE-STECKPLAETZE EINFUEGEN -");

            FortschrittSetzen("Endverschlüsse-Steckplätze einfügen");

            string SQL = GibSQLEndverschluesseSteckplaetzeEinfuegen();
            if (!SQLsAusfuehren(SQL))
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, string.Format("      \t  Endverschluesse-Steckplaetze konnten nicht eingefuegt werden!"));

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ENDE: \t- ENDVERSCHLUESSE-STECKPLAETZE EINFUEGEN -");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t------------------------------------------");

            return true;
        }

        /// <summary>
        /// Connects termination slots on one node that carry the same service on different
        /// terminations.
        /// </summary>
        private bool SteckplatzVerbindungenEinfuegen()
        {
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t------------------------------------");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  START:\t- STECKPLATZVERBINDUNGEN EINFUEGEN -");

            FortschrittSetzen("Steckplatzverbindungen einfügen");

            string SQL = GibSQLSteckplatzVerbindungenEinfuegen();
            if (!SQLsAusfuehren(SQL))
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, string.Format("      \t  Steckplatzverbindungen konnten nicht eingefuegt werden!"));

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ENDE: \t- STECKPLATZVERBINDUNGEN EINFUEGEN -");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t------------------------------------");

            return true;
        }

        /// <summary>
        /// Adds the 'aktives Gerät' field to each node chosen as the end point of a service.
        /// </summary>
        private bool AktiveGeraeteEinfuegen()
        {
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t----------------------------");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  START:\t- AKTIVE GERAETE EINFUEGEN -");

            FortschrittSetzen("Aktive Geräte einfügen");

            string SQL = GibSQLAktiveGeraeteEinfuegen();
            if (!SQLsAusfuehren(SQL))
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, string.Format("      \t  Aktive Geraete konnten nicht eingefuegt werden!"));

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ENDE: \t- AKTIVE GERAETE EINFUEGEN -");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t----------------------------");

            return true;
        }

        /// <summary>
        /// Fills the device fields with slots that carry the service fibres.
        /// </summary>
        private bool AktiveGeraeteSteckplaetzeEinfuegen()
        {
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t-----------------------------------------");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  START:\t- AKTIVE GERAETE STECKPLAETZE EINFUEGEN -");

            FortschrittSetzen("Aktive Geräte Steckplätze einfügen");

            string SQL = GibSQLAktiveGeraeteSteckplaetzeEinfuegen();
            if (!SQLsAusfuehren(SQL))
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, string.Format("      \t  Aktive Geraete Steckplaetze konnten nicht eingefuegt werden!"));

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ENDE: \t- AKTIVE GERAETE STECKPLAETZE EINFUEGEN -");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t-----------------------------------------");

            return true;
        }

        /// <summary>
        /// Links each device slot with the termination slot of the same port, in both directions.
        /// </summary>
        private bool AktiveGeraeteSteckplaetzeVerbindungenEinfuegen()
        {
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t---------------------------------------------------");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  START:\t- AKTIVE GERAETE STECKPLATZVERBINDUNGEN EINFUEGEN -");

            FortschrittSetzen("Aktive Geräte Steckplatzverbindungen einfügen");

            string SQL = GibSQLAktiveGeraeteSteckplaetzeVerbindungenEinfuegen();
            if (!SQLsAusfuehren(SQL))
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, string.Format("      \t  Aktive Geraete Steckplatzverbindungen konnten nicht eingefuegt werden!"));

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ENDE: \t- AKTIVE GERAETE STECKPLATZVERBINDUNGEN EINFUEGEN -");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t---------------------------------------------------");

            return true;
        }

        /// <summary>
        /// Replaces '|' in service names after all name-based matching is done.
        /// </summary>
        private bool DienstNamenKorrigieren()
        {
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t---------------------------");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  START:\t- DIENSTNAMEN KORRIGIEREN -");

            FortschrittSetzen("Dienstnamen korrigieren");

            // REPLACE changes every '|' in every service name, so 'A|B' becomes 'A/B', while names
            // without '|' stay as they are. Sub-service names in T_CU_DIENSTE_UNTERGEORDNET are
            // not touched by this statement.
            string SQL = "UPDATE T_CU_DIENSTE SET NAME = REPLACE(NAME, '|', '/')";
            if (!SQLsAusfuehren(SQL))
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, string.Format("      \t  Dienstnamen konnten nicht korrigiert werden!"));

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ENDE: \t- DIENSTNAMEN KORRIGIEREN -");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t---------------------------");

            return true;
        }


        /// <summary>
        /// Writes a plain text report of all checks into one temp file and opens it with
        /// notepad.exe. Unlike the other entry points it has no write-mode check and builds no
        /// progress window. A section is written only when its query returns rows. A failing query
        /// closes the file, shows the SQL and ends with false. The start and end node sections join
        /// the migrated T_CU_KNOTEN, so their content depends on the last migration of this source.
        /// </summary>
        public bool PruefungDurchfuehern()
        {
            DataGridViewSelectedRowCollection DGVRow = m_FormHaupt.m_DataGrid.SelectedRows;
            if (DGVRow.Count != 1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie genau eine Datenquelle!"));
                return false;
            }

            int intID = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Name", true);
            if (intID == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte 'Name' nicht finden!"));
                return false;
            }
            m_Datenquelle = DGVRow[0].Cells[intID].Value.ToString().Trim();

            if (!DatenQuelleVerbinden(m_Datenquelle))
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Es konnte keine Verbindung mit der Datenquelle hergestellt werden!" +
                                                         "Datenquelle: {0}",
                                                         m_Datenquelle));
                return false;
            }

            string ProtokollDatei = System.IO.Path.Combine(System.IO.Path.GetTempPath(),
                                                string.Format("IMS_CU_Pruefung_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
                                                              DateTime.Now.Year,
                                                              DateTime.Now.Month,
                                                              DateTime.Now.Day,
                                                              DateTime.Now.Hour,
                                                              DateTime.Now.Minute,
                                                              DateTime.Now.Second));
            // The StreamWriter creates the file, or overwrites a file of the same name made in the
            // same second.
            System.IO.StreamWriter sw = new System.IO.StreamWriter(ProtokollDatei);

            string SQL = GibSQLNichtEindeutigeKnoten();
            if (!m_DB.SQLAbfrage(SQL))
            {
                sw.Close();
                SYVELIO.MeldungsFenster.Zeigen(string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\n{0}", SQL));
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }
            if (m_DB.Reader.HasRows)
            {
                sw.WriteLine("--- NICHT EINDEUTIGE KNOTEN ---");
                sw.WriteLine("Knotenbezeichnung, die für mehr als einen Knoten verwendet wird\r\n");
                sw.WriteLine("Bezeichnung");
                while (m_DB.Reader.Read())
                {
                    // Only the name from column 1 goes into the report; the ID in column 0 is not
                    // written.
                    string Bezeichnung = m_DB.Reader[1].ToString().Trim();
                    sw.WriteLine(string.Format("{0}", Bezeichnung));
                }
                sw.WriteLine("\r\n");
            }

            SQL = GibSQLNichtEindeutigeKabel();
            if (!m_DB.SQLAbfrage(SQL))
            {
                sw.Close();
                SYVELIO.MeldungsFenster.Zeigen(string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\n{0}", SQL));
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }
            if (m_DB.Reader.HasRows)
            {
                sw.WriteLine("--- NICHT EINDEUTIGE KABEL ---");
                sw.WriteLine("Kabelbezeichnung, die für mehr als ein Kabel verwendet wird\r\n");
                sw.WriteLine("Bezeichnung");
                while (m_DB.Reader.Read())
                {
                    string Bezeichnung = m_DB.Reader[1].ToString().Trim();
                    sw.WriteLine(string.Format("{0}", Bezeichnung));
                }
                sw.WriteLine("\r\n");
            }

            // true selects the full listing, sorted by cable, start and end name, rather than only
            // the rows that would be excluded.
            SQL = GibSQLNichtEindeutigeKabelVon(true);
            if (!m_DB.SQLAbfrage(SQL))
            {
                sw.Close();
                SYVELIO.MeldungsFenster.Zeigen(string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\n{0}", SQL));
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }
            if (m_DB.Reader.HasRows)
            {
                sw.WriteLine("--- KABEL MIT NICHT EINDEUTIGEN STARTKNOTEN ---");
                sw.WriteLine("Kabel, deren Startknoten nicht eindeutig ist\r\n");
                // Tab-separated header; the loop below writes the cable name and the matched start
                // and end node names in the same order.
                sw.WriteLine("Bezeichnung\tVon Knoten\tNach Knoten");
                while (m_DB.Reader.Read())
                {
                    string Bezeichnung = m_DB.Reader[1].ToString().Trim();
                    string VonKnoten = m_DB.Reader[2].ToString().Trim();
                    string NachKnoten = m_DB.Reader[3].ToString().Trim();
                    sw.WriteLine(string.Format("{0}\t{1}\t{2}", Bezeichnung, VonKnoten, NachKnoten));
                }
                sw.WriteLine("\r\n");
            }

            SQL = GibSQLNichtEindeutigeKabelNach(true);
            if (!m_DB.SQLAbfrage(SQL))
            {
                sw.Close();
                SYVELIO.MeldungsFenster.Zeigen(string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\n{0}", SQL));
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }
            if (m_DB.Reader.HasRows)
            {
                sw.WriteLine("--- KABEL MIT NICHT EINDEUTIGEN ENDKNOTEN ---");
                sw.WriteLine("Kabel, deren Endknoten nicht eindeutig ist\r\n");
                sw.WriteLine("Bezeichnung\tVon Knoten\tNach Knoten");
                while (m_DB.Reader.Read())
                {
                    string Bezeichnung = m_DB.Reader[1].ToString().Trim();
                    string VonKnoten = m_DB.Reader[2].ToString().Trim();
                    string NachKnoten = m_DB.Reader[3].ToString().Trim();
                    sw.WriteLine(string.Format("{0}\t{1}\t{2}", Bezeichnung, VonKnoten, NachKnoten));
                }
                sw.WriteLine("\r\n");
            }

            SQL = GibSQLVerzweigungen();
            if (!m_DB.SQLAbfrage(SQL))
            {
                sw.Close();
                SYVELIO.MeldungsFenster.Zeigen(string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\n{0}", SQL));
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }
            if (m_DB.Reader.HasRows)
            {
                sw.WriteLine("--- DIENST VERZWEIGUNGEN ---");
                sw.WriteLine("Dienste, die in einem Endverschluss mehr als zweimal auftauchen\r\n");
                sw.WriteLine("Anzahl\tKnoten\tBezeichnung\tDienst");
                while (m_DB.Reader.Read())
                {
                    // Columns are read by name here, matching the aliases of GibSQLVerzweigungen
                    // and GibSQLZweifelhafteAnschluesse.
                    string ID_Knoten = m_DB.Reader["ID_KNOTEN"].ToString().Trim();
                    string Bezeichnung = m_DB.Reader["BEZEICHNUNG"].ToString().Trim();
                    string Dienst = m_DB.Reader["DIENST"].ToString().Trim();
                    string Anzahl = m_DB.Reader["ANZAHL"].ToString().Trim();
                    sw.WriteLine(string.Format("{0}\t{1}\t{2}\t{3}", Anzahl, ID_Knoten, Bezeichnung, Dienst));
                }
                sw.WriteLine("\r\n");
            }

            SQL = GibSQLZweifelhafteAnschluesse();
            if (!m_DB.SQLAbfrage(SQL))
            {
                sw.Close();
                SYVELIO.MeldungsFenster.Zeigen(string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\n{0}", SQL));
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }
            if (m_DB.Reader.HasRows)
            {
                sw.WriteLine("--- ZWEIFELHAFTE ANSCHLUSSNUMMERN ---");
                sw.WriteLine("Anschlussnummern, die von der Migration nicht interpretiert werden können!\r\n");
                sw.WriteLine("Knoten\tBezeichnung\tEndverschluss\tAnschlussnummer\tDienst");
                while (m_DB.Reader.Read())
                {
                    string ID_Knoten = m_DB.Reader["ID_KNOTEN"].ToString().Trim();
                    string Bezeichnung = m_DB.Reader["BEZEICHNUNG"].ToString().Trim();
                    string Endverschluss = m_DB.Reader["ENDVERSCHLUSS"].ToString().Trim();
                    string Anschlussnummer = m_DB.Reader["ANSCHLUSSNR"].ToString().Trim();
                    string Dienst = m_DB.Reader["DIENST"].ToString().Trim();
                    sw.WriteLine(string.Format("{0}\t{1}\t{2}\t{3}\t{4}", ID_Knoten, Bezeichnung, Endverschluss, Anschlussnummer, Dienst));
                }
                sw.WriteLine("\r\n");
            }

            SQL = GibSQLZweifelhafteDiensteFasernzahl();
            if (!m_DB.SQLAbfrage(SQL))
            {
                sw.Close();
                SYVELIO.MeldungsFenster.Zeigen(string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\n{0}", SQL));
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }
            if (m_DB.Reader.HasRows)
            {
                // The last section ends the file, so no blank lines follow its rows.
                sw.WriteLine("--- DIENSTE MIT ZWEIFELHAFTER FASERNANZAHL ---");
                sw.WriteLine("Dienst");
                while (m_DB.Reader.Read())
                {
                    string Dienst = m_DB.Reader["DIENST"].ToString().Trim();
                    sw.WriteLine(string.Format("{0}", Dienst));
                }
            }

            // The writer is closed before notepad.exe starts, so every buffered line is in the
            // file when it opens.
            sw.Close();
            System.Diagnostics.Process.Start("notepad.exe", ProtokollDatei);

            VerbindungenSchliessen();
            OeffneLog();
            return true;
        }



        /// <summary>
        /// Lists services that occur more than twice for one node and BEZEICHNUNG, written as
        /// tab-separated lines to a temp file that is opened with notepad.exe.
        /// </summary>
        public bool VerzweigungenErmitteln()
        {
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }

            DataGridViewSelectedRowCollection DGVRow = m_FormHaupt.m_DataGrid.SelectedRows;
            if (DGVRow.Count != 1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie genau eine Datenquelle!"));
                return false;
            }

            int intID = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Name", true);
            if (intID == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte 'Name' nicht finden!"));
                return false;
            }
            m_Datenquelle = DGVRow[0].Cells[intID].Value.ToString().Trim();

            if (!DatenQuelleVerbinden(m_Datenquelle))
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Es konnte keine Verbindung mit der Datenquelle hergestellt werden!" +
                                                         "Datenquelle: {0}",
                                                         m_Datenquelle));
                return false;
            }


            string SQL = GibSQLVerzweigungen();
            if (!m_DB.SQLAbfrage(SQL))
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\n{0}", SQL));
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }

            // HasRows is checked before the file is created, so an empty result leaves no file
            // behind and only shows a message.
            if (!m_DB.Reader.HasRows)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Keine Verzweigungen gefunden."));
                VerbindungenSchliessen();
                OeffneLog();
                return true;
            }


            string ProtokollDatei = System.IO.Path.Combine(System.IO.Path.GetTempPath(),
                                                string.Format("IMSVerzweigungenErmitteln_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
                                                              DateTime.Now.Year,
                                                              DateTime.Now.Month,
                                                              DateTime.Now.Day,
                                                              DateTime.Now.Hour,
                                                              DateTime.Now.Minute,
                                                              DateTime.Now.Second));
            System.IO.StreamWriter sw = new System.IO.StreamWriter(ProtokollDatei);
            // The header order is count, node ID, BEZEICHNUNG and service, the same order the loop
            // writes.
            sw.WriteLine("Anzahl\tKnoten\tBezeichnung\tDienst");
            while (m_DB.Reader.Read())
            {
                string ID_Knoten = m_DB.Reader["ID_KNOTEN"].ToString().Trim();
                string Bezeichnung = m_DB.Reader["BEZEICHNUNG"].ToString().Trim();
                string Dienst = m_DB.Reader["DIENST"].ToString().Trim();
                string Anzahl = m_DB.Reader["ANZAHL"].ToString().Trim();
                sw.WriteLine(string.Format("{0}\t{1}\t{2}\t{3}", Anzahl, ID_Knoten, Bezeichnung, Dienst));
            }
            sw.Close();
            System.Diagnostics.Process.Start("notepad.exe", ProtokollDatei);

            VerbindungenSchliessen();
            OeffneLog();
            return true;
        }

        /// <summary>
        /// Builds the branch query shared by VerzweigungenErmitteln and PruefungDurchfuehern.
        /// </summary>
        private string GibSQLVerzweigungen()
        {
            // Counts source rows per ID_KNOTEN, BEZEICHNUNG and DIENST and keeps groups above 2: a
            // service on three rows of one group is listed with ANZAHL 3, and one on two rows is
            // not. The output is sorted by count descending, then by service, BEZEICHNUNG and
            // node. string.Format gets no arguments, so adding a brace to the text would make it
            // throw FormatException.
            return string.Format(@"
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
        }

        /// <summary>
        /// Lists occupancy rows whose port number carries a non-digit part other than 'a' or 'b',
        /// using the same temp file and notepad.exe pattern as VerzweigungenErmitteln.
        /// </summary>
        public bool ZweifelhafteAnschluesseErmitteln()
        {
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }

            DataGridViewSelectedRowCollection DGVRow = m_FormHaupt.m_DataGrid.SelectedRows;
            if (DGVRow.Count != 1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie genau eine Datenquelle!"));
                return false;
            }

            int intID = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Name", true);
            if (intID == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte 'Name' nicht finden!"));
                return false;
            }
            m_Datenquelle = DGVRow[0].Cells[intID].Value.ToString().Trim();

            if (!DatenQuelleVerbinden(m_Datenquelle))
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Es konnte keine Verbindung mit der Datenquelle hergestellt werden!" +
                                                         "Datenquelle: {0}",
                                                         m_Datenquelle));
                return false;
            }


            string SQL = GibSQLZweifelhafteAnschluesse();
            if (!m_DB.SQLAbfrage(SQL))
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\n{0}", SQL));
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


            string ProtokollDatei = System.IO.Path.Combine(System.IO.Path.GetTempPath(),
                                                string.Format("IMSZweifelhafteAnschluesseErmitteln_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
                                                              DateTime.Now.Year,
                                                              DateTime.Now.Month,
                                                              DateTime.Now.Day,
                                                              DateTime.Now.Hour,
                                                              DateTime.Now.Minute,
                                                              DateTime.Now.Second));
            System.IO.StreamWriter sw = new System.IO.StreamWriter(ProtokollDatei);
            sw.WriteLine("Knoten\tBezeichnung\tEndverschluss\tAnschlussnummer\tDienst");
            while (m_DB.Reader.Read())
            {
                string ID_Knoten = m_DB.Reader["ID_KNOTEN"].ToString().Trim();
                string Bezeichnung = m_DB.Reader["BEZEICHNUNG"].ToString().Trim();
                string Endverschluss = m_DB.Reader["ENDVERSCHLUSS"].ToString().Trim();
                string Anschlussnummer = m_DB.Reader["ANSCHLUSSNR"].ToString().Trim();
                string Dienst = m_DB.Reader["DIENST"].ToString().Trim();
                sw.WriteLine(string.Format("{0}\t{1}\t{2}\t{3}\t{4}", ID_Knoten, Bezeichnung, Endverschluss, Anschlussnummer, Dienst));
            }
            sw.Close();
            System.Diagnostics.Process.Start("notepad.exe", ProtokollDatei);

            VerbindungenSchliessen();
            OeffneLog();
            return true;
        }

        private string GibSQLZweifelhafteAnschluesse()
        {
            // REGEXP_SUBSTR(ANSCHLUSSNR, '\D+') returns the first run of non-digits, or NULL. A
            // row is listed when that run exists and is neither 'a' nor 'b': '12' and '12a' are
            // skipped, while '12c' and '12-a' are listed. Only the first run counts, so '12a3c' is
            // skipped. The verbatim string passes the backslash through unchanged.
            return string.Format(@"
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
        }

        /// <summary>
        /// Reports services whose ports imply different fibre counts, using the rule by which the
        /// service insert decides between one and two fibres.
        /// </summary>
        public bool ZweifelhafteDiensteFasernzahlErmitteln()
        {
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }

            DataGridViewSelectedRowCollection DGVRow = m_FormHaupt.m_DataGrid.SelectedRows;
            if (DGVRow.Count != 1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie genau eine Datenquelle!"));
                return false;
            }

            int intID = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Name", true);
            if (intID == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte 'Name' nicht finden!"));
                return false;
            }
            m_Datenquelle = DGVRow[0].Cells[intID].Value.ToString().Trim();

            if (!DatenQuelleVerbinden(m_Datenquelle))
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Es konnte keine Verbindung mit der Datenquelle hergestellt werden!" +
                                                         "Datenquelle: {0}",
                                                         m_Datenquelle));
                return false;
            }

            string SQL = GibSQLZweifelhafteDiensteFasernzahl();
            if (!m_DB.SQLAbfrage(SQL))
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\n{0}", SQL));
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


            string ProtokollDatei = System.IO.Path.Combine(System.IO.Path.GetTempPath(),
                                                string.Format("ZweifelhafteDiensteFasernzahlErmitteln_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
                                                              DateTime.Now.Year,
                                                              DateTime.Now.Month,
                                                              DateTime.Now.Day,
                                                              DateTime.Now.Hour,
                                                              DateTime.Now.Minute,
                                                              DateTime.Now.Second));
            System.IO.StreamWriter sw = new System.IO.StreamWriter(ProtokollDatei);
            sw.WriteLine("Dienst");
            while (m_DB.Reader.Read())
            {
                string Dienst = m_DB.Reader["DIENST"].ToString().Trim();
                sw.WriteLine(string.Format("{0}", Dienst));
            }
            sw.Close();
            System.Diagnostics.Process.Start("notepad.exe", ProtokollDatei);

            VerbindungenSchliessen();
            OeffneLog();
            return true;
        }

        private string GibSQLZweifelhafteDiensteFasernzahl()
        {
            // Each row gets 2 fibres when ANSCHLUSSNR has no non-digit and 1 otherwise; a NULL
            // port also counts as 2, because REGEXP_SUBSTR then yields NULL. V_DIENST keeps the
            // distinct pairs of service and count, and the self-join reports services that have
            // both values. For example, a service on port '5' and port '7a' gives (S,2) and (S,1).
            // GibSQLDiensteEinfuegen takes the MAX, so such a service gets 2 fibres.
            return string.Format(@"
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
        }


        private string GibSQLTabellenLoeschen()
        {
            // Child tables come before the tables they refer to, with slot connections first and
            // nodes last, which matters where foreign keys link them. Each '#' ends a statement
            // for SQLsAusfuehren.
            return string.Format(@"
DELETE FROM T_CU_RANGIER_STECKPLATZ_VERB#
DELETE FROM T_CU_RANGIER_STECKPLAETZE#
DELETE FROM T_CU_RANGIER_FELDER#
DELETE FROM T_CU_DIENSTE_UNTERGEORDNET#
DELETE FROM T_CU_DIENSTE_VERFOLGEN#
DELETE FROM T_CU_DIENSTE_FASERN#
DELETE FROM T_CU_DIENSTE#
DELETE FROM T_CU_KABEL_FASERN#
DELETE FROM T_CU_KABEL#
DELETE FROM T_CU_KNOTEN
");
        }

        /// <summary>
        /// The self-join keeps only names used by more than one ID. DENSE_RANK by descending ID
        /// makes the highest ID rank 1, which is kept. For example, IDs 5, 7 and 9 with the same
        /// name return 5 and 7 for exclusion.
        /// </summary>
        private string GibSQLNichtEindeutigeKnoten()
        {
            // The self-join repeats each k1 row once per other ID with the same name (IDs 5, 7 and
            // 9 give each row twice). DENSE_RANK gives those copies the same rank, and SELECT
            // DISTINCT reduces them to one row per ID.
            return string.Format(@"
WITH V_KNOTEN_DOPPELT AS
(
SELECT
k1.ID,
k1.BEZEICHNUNG,
DENSE_RANK() OVER (PARTITION BY k1.BEZEICHNUNG ORDER BY k1.ID DESC) AS RN
FROM
T_IMS_FERNMELDE_KNOTEN k1,
T_IMS_FERNMELDE_KNOTEN k2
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

        }

        /// <summary>
        /// Builds the node insert: every source node whose BEZEICHNUNG occurs in
        /// T_IMS_FERNMELDE_KNOTEN_BELEG becomes a row with the source ID as NUMMER, the name as
        /// NAME and a new GUID as hex text.
        /// </summary>
        private string GibSQLKnotenEinfuegen()
        {
            // Later steps find these nodes by NAME for the cable ends and by NUMMER for ID_KNOTEN
            // of the occupancy rows, so both columns carry source values.
            string SQL = string.Format(@"
INSERT INTO T_CU_KNOTEN (NUMMER, NAME, ID_GUID)

SELECT
ID,
BEZEICHNUNG,
RAWTOHEX(SYS_GUID())
FROM
T_IMS_FERNMELDE_KNOTEN
WHERE
BEZEICHNUNG IN (SELECT DISTINCT BEZEICHNUNG FROM T_IMS_FERNMELDE_KNOTEN_BELEG)
");

            // With a null or empty list, the plain insert above is returned unchanged.
            if (m_NichtEindeutigeKnoten != null && m_NichtEindeutigeKnoten.Count > 0)
            {
                // IDs are joined with ', ' and placed unquoted inside NOT IN, so they must be
                // numeric text: IDs 5 and 7 give ID NOT IN (5, 7).
                string NichtEindeutigeID = m_NichtEindeutigeKnoten[0].m_Id;
                if (m_NichtEindeutigeKnoten.Count > 1)
                    for (int i = 1; i < m_NichtEindeutigeKnoten.Count; i++)
                        NichtEindeutigeID += ", " + m_NichtEindeutigeKnoten[i].m_Id;

                SQL = string.Format(@"
INSERT INTO T_CU_KNOTEN (NUMMER, NAME, ID_GUID)

SELECT
ID,
BEZEICHNUNG,
RAWTOHEX(SYS_GUID())
FROM
T_IMS_FERNMELDE_KNOTEN
WHERE
BEZEICHNUNG IN (SELECT DISTINCT BEZEICHNUNG FROM T_IMS_FERNMELDE_KNOTEN_BELEG)
AND
ID NOT IN ({0})
", NichtEindeutigeID);
            }

            return SQL;
        }

        private string GibSQLNichtEindeutigeKabel()
        {
            // Same ranking as for nodes, applied to FERNMELDEKABEL: every ID of a repeated cable
            // name except the highest is returned, so IDs 3 and 8 with the same name return 3.
            return string.Format(@"
WITH V_KABEL_DOPPELT AS
(
SELECT
k1.ID,
k1.FERNMELDEKABEL,
DENSE_RANK() OVER (PARTITION BY k1.FERNMELDEKABEL ORDER BY k1.ID DESC) AS RN
FROM
T_IMS_FERNMELDE_KABEL k1,
T_IMS_FERNMELDE_KABEL k2
WHERE
k1.FERNMELDEKABEL = k2.FERNMELDEKABEL
AND k1.ID <> k2.ID
ORDER BY
k1.FERNMELDEKABEL,
k1.ID DESC
)

SELECT DISTINCT
ID,
FERNMELDEKABEL
FROM
V_KABEL_DOPPELT
WHERE
RN <> 1
");

        }

        private string GibSQLNichtEindeutigeKabelVon(bool fgGesamt)
        {
            // Joins each source cable to T_CU_KNOTEN by its VON and NACH names, keeps cables whose
            // start matched, and numbers the joined rows per cable ID. More than one row arises
            // when either name matches several nodes: a cable whose NACH matches two nodes gives
            // RN 1 and 2, and the RN 2 row is returned. The lookup depends on the nodes inserted
            // by KnotenEinfuegen.
            string SQL = string.Format(@"
WITH V_KABEL_VON AS
(
SELECT
k.ID,
k.FERNMELDEKABEL,
kn_von.ID_GUID AS ID_VON,
kn_von.NAME AS NAME_VON,
kn_nach.ID_GUID AS ID_NACH,
kn_nach.NAME AS NAME_NACH,
ROW_NUMBER() OVER (PARTITION BY k.ID ORDER BY kn_von.ID_GUID NULLS LAST) AS RN
FROM
T_IMS_FERNMELDE_KABEL k
LEFT JOIN T_CU_KNOTEN kn_von ON kn_von.NAME = k.VON
LEFT JOIN T_CU_KNOTEN kn_nach ON kn_nach.NAME = k.NACH
WHERE
kn_von.ID_GUID IS NOT NULL
ORDER BY
1
)

SELECT
ID,
FERNMELDEKABEL,
NAME_VON,
NAME_NACH
FROM
V_KABEL_VON
WHERE
RN <> 1
");
            // fgGesamt replaces the RN filter with a sort on cable, start and end name, so every
            // cable whose start matched a node is returned for the report.
            if (fgGesamt)
                SQL = string.Format(@"
WITH V_KABEL_VON AS
(
SELECT
k.ID,
k.FERNMELDEKABEL,
kn_von.ID_GUID AS ID_VON,
kn_von.NAME AS NAME_VON,
kn_nach.ID_GUID AS ID_NACH,
kn_nach.NAME AS NAME_NACH,
ROW_NUMBER() OVER (PARTITION BY k.ID ORDER BY kn_von.ID_GUID NULLS LAST) AS RN
FROM
T_IMS_FERNMELDE_KABEL k
LEFT JOIN T_CU_KNOTEN kn_von ON kn_von.NAME = k.VON
LEFT JOIN T_CU_KNOTEN kn_nach ON kn_nach.NAME = k.NACH
WHERE
kn_von.ID_GUID IS NOT NULL
ORDER BY
1
)

SELECT
ID,
FERNMELDEKABEL,
NAME_VON,
NAME_NACH
FROM
V_KABEL_VON
ORDER BY
2, 3, 4
");

            return SQL;
        }

        private string GibSQLNichtEindeutigeKabelNach(bool fgGesamt)
        {
            // Mirror of the start-node query: a cable must match an end node, and its rows are
            // numbered by the end node GUID.
            string SQL = string.Format(@"
WITH V_KABEL_NACH AS
(
SELECT
k.ID,
k.FERNMELDEKABEL,
kn_von.ID_GUID AS ID_VON,
kn_von.NAME AS NAME_VON,
kn_nach.ID_GUID AS ID_NACH,
kn_nach.NAME AS NAME_NACH,
ROW_NUMBER() OVER (PARTITION BY k.ID ORDER BY kn_nach.ID_GUID NULLS LAST) AS RN
FROM
T_IMS_FERNMELDE_KABEL k
LEFT JOIN T_CU_KNOTEN kn_von ON kn_von.NAME = k.VON
LEFT JOIN T_CU_KNOTEN kn_nach ON kn_nach.NAME = k.NACH
WHERE
kn_nach.ID_GUID IS NOT NULL
ORDER BY
1
)

SELECT
ID,
FERNMELDEKABEL,
NAME_VON,
NAME_NACH
FROM
V_KABEL_NACH
WHERE
RN <> 1
");
            // As for the start nodes, true drops the RN filter and returns every cable with a
            // matched end node, sorted for the report.
            if (fgGesamt)
                SQL = string.Format(@"
WITH V_KABEL_NACH AS
(
SELECT
k.ID,
k.FERNMELDEKABEL,
kn_von.ID_GUID AS ID_VON,
kn_von.NAME AS NAME_VON,
kn_nach.ID_GUID AS ID_NACH,
kn_nach.NAME AS NAME_NACH,
ROW_NUMBER() OVER (PARTITION BY k.ID ORDER BY kn_nach.ID_GUID NULLS LAST) AS RN
FROM
T_IMS_FERNMELDE_KABEL k
LEFT JOIN T_CU_KNOTEN kn_von ON kn_von.NAME = k.VON
LEFT JOIN T_CU_KNOTEN kn_nach ON kn_nach.NAME = k.NACH
WHERE
kn_nach.ID_GUID IS NOT NULL
ORDER BY
1
)

SELECT
ID,
FERNMELDEKABEL,
NAME_VON,
NAME_NACH
FROM
V_KABEL_NACH
ORDER BY
2, 3, 4
");

            return SQL;
        }

        private string GibSQLKabelEinfuegen()
        {
            // Inserts source cables whose VON and NACH names both match a node and whose two ends
            // are different nodes, so a cable from a node back to itself is skipped. ANZ_FASERN is
            // twice ANZAHL_DA, so 12 gives 24 fibres. The source columns LÄNGE_M and EIGENTÜMER
            // contain umlauts, so this file's encoding must keep those characters intact.
            string SQL = string.Format(@"
INSERT INTO T_CU_KABEL (ID_GUID, NUMMER, NAME, TYP, ANZ_FASERN, ID_KNOTEN_VON, ID_KNOTEN_NACH, LAENGE, EIGENTUEMER)

SELECT
RAWTOHEX(SYS_GUID()) AS ID_GUID,
k.ID,
k.FERNMELDEKABEL,
k.KABELTYP,
2 * k.ANZAHL_DA AS ANZ_FASERN,
kn_von.ID_GUID AS ID_VON,
kn_nach.ID_GUID AS ID_NACH,
k.LÄNGE_M AS LAENGE,
k.EIGENTÜMER AS EIGENTUEMER
FROM
T_IMS_FERNMELDE_KABEL k
LEFT JOIN T_CU_KNOTEN kn_von ON kn_von.NAME = k.VON
LEFT JOIN T_CU_KNOTEN kn_nach ON kn_nach.NAME = k.NACH
WHERE
kn_von.ID_GUID IS NOT NULL
AND kn_nach.ID_GUID IS NOT NULL
AND kn_von.ID_GUID <> kn_nach.ID_GUID
ORDER BY
2
");

            List<Kabel> alleFehlerhaftenKabel = new List<Kabel>();
            // The three lists can hold the same ID more than once; repeated values in a NOT IN
            // list do not change its result.
            alleFehlerhaftenKabel.AddRange(m_NichtEindeutigeKabel);
            alleFehlerhaftenKabel.AddRange(m_NichtEindeutigeKabelVon);
            alleFehlerhaftenKabel.AddRange(m_NichtEindeutigeKabelNach);

            if (alleFehlerhaftenKabel.Count > 0)
            {
                // A new ') AND k.ID NOT IN (' starts at every 1000th entry, so no IN list holds
                // more than 1000 IDs. With 2500 IDs the breaks fall at indexes 1000 and 2000,
                // giving lists of 1000, 1000 and 500. The {0} placeholder below supplies the
                // opening of the first list and the closing of the last.
                string NichtEindeutigeID = alleFehlerhaftenKabel[0].m_Id;
                if (alleFehlerhaftenKabel.Count > 1)
                    for (int i = 1; i < alleFehlerhaftenKabel.Count; i++)
                        NichtEindeutigeID += (i % 1000 == 0 ? ") AND k.ID NOT IN (" : ", ") + alleFehlerhaftenKabel[i].m_Id;

                SQL = string.Format(@"
INSERT INTO T_CU_KABEL (ID_GUID, NUMMER, NAME, TYP, ANZ_FASERN, ID_KNOTEN_VON, ID_KNOTEN_NACH, LAENGE, EIGENTUEMER)

SELECT
RAWTOHEX(SYS_GUID()) AS ID_GUID,
k.ID,
k.FERNMELDEKABEL,
k.KABELTYP,
2 * k.ANZAHL_DA AS ANZ_FASERN,
kn_von.ID_GUID AS ID_VON,
kn_nach.ID_GUID AS ID_NACH,
k.LÄNGE_M AS LAENGE,
k.EIGENTÜMER AS EIGENTUEMER
FROM
T_IMS_FERNMELDE_KABEL k
LEFT JOIN T_CU_KNOTEN kn_von ON kn_von.NAME = k.VON
LEFT JOIN T_CU_KNOTEN kn_nach ON kn_nach.NAME = k.NACH
WHERE
kn_von.ID_GUID IS NOT NULL
AND kn_nach.ID_GUID IS NOT NULL
AND kn_von.ID_GUID <> kn_nach.ID_GUID
AND k.ID NOT IN ({0})
ORDER BY
2
", NichtEindeutigeID);
            }
            return SQL;
        }

        private string GibSQLKabelFasernEinfuegen()
        {
            // CONNECT BY ROWNUM on DUAL generates the numbers 1 up to the largest ANZ_FASERN of
            // any cable. Joining them with f.NUMMER <= k.ANZ_FASERN gives each cable fibres 1 to
            // ANZ_FASERN, so a 24-fibre cable gets NUMMER 1 to 24. A cable with NULL ANZ_FASERN
            // fails the comparison and gets no fibres.
            return string.Format(@"
INSERT INTO T_CU_KABEL_FASERN (NUMMER, ID_KABEL, ID_GUID)

WITH V_MAX_FASERN AS
(
SELECT
  ROWNUM AS NUMMER
FROM
  DUAL
CONNECT BY ROWNUM <= (SELECT MAX(ANZ_FASERN) FROM T_CU_KABEL)
),

V_GESAMT AS
(
SELECT
k.NAME,
k.ID_GUID,
f.NUMMER
FROM
T_CU_KABEL k,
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
        }

        private string GibSQLDiensteEinfuegen()
        {
            // V_ANSCHLUESSE strips leading zeros from the port ('007a' becomes '7a') and assigns 2
            // fibres to purely numeric ports and 1 to the rest. A port (node, BEZEICHNUNG,
            // termination, port) with more than one row counts as multiplex. Every service on such
            // a port is left out here, even if it also appears alone elsewhere. Each remaining
            // service is inserted once with the largest fibre count of its rows, and NUMMER comes
            // from ROWNUM starting at 1.
            return string.Format(@"
INSERT INTO T_CU_DIENSTE (ID_GUID, NUMMER, NAME, ANZAHL_FASERN)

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
ANZAHL_FASERN
FROM
V_DIENST
WHERE DIENST NOT IN (SELECT DISTINCT DIENST FROM V_MULTIPLEX_DIENSTE)
");

        }

        private string GibSQLDiensteMultiplexEinfuegen()
        {
            // Inserts only services whose name starts with 'MUX ' and that sit on a multiplex
            // port; the other services on such ports become sub-services in the next step. The
            // fibre count is the largest of the service's rows at each port. NUMMER continues
            // after the current maximum in T_CU_DIENSTE, so with 120 services present the
            // numbering resumes at 121. If the previous step inserted nothing, MAX is NULL, and so
            // is every NUMMER.
            return string.Format(@"
INSERT INTO T_CU_DIENSTE (ID_GUID, NUMMER, NAME, ANZAHL_FASERN)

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
(SELECT MAX(NUMMER) FROM T_CU_DIENSTE) + ROWNUM AS NUMMER,
NAME,
ANZAHL_FASERN
FROM
V_MUX
ORDER BY
NAME
");

        }

        private string GibSQLDiensteMultiplexUnterdiensteEinfuegen()
        {
            // On each multiplex port, every service is paired with each 'MUX ' service on that
            // port other than itself, and the distinct pairs become sub-service rows of that MUX
            // service. For example, a port with 'MUX A', S1 and S2 yields (MUX A, S1) and (MUX A,
            // S2), numbered 1 and 2 by name. Parents are looked up in T_CU_DIENSTE by name, and
            // pairs without a parent there are dropped.
            return string.Format(@"
INSERT INTO T_CU_DIENSTE_UNTERGEORDNET (NUMMER, NAME, ID_DIENST, ID_GUID)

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
LEFT JOIN T_CU_DIENSTE d ON d.NAME = u.MUX_DIENST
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

        }

        private string GibSQLDiensteFasernEinfuegen()
        {
            // Two inserts separated by '#' and run in one transaction: fibre 1 for every service
            // with ANZAHL_FASERN above 0, and fibre 2 for those above 1. A 2-fibre service gets
            // fibres 1 and 2, a 1-fibre service only fibre 1, and a service with 0 or NULL gets
            // none.
            return string.Format(@"
INSERT INTO T_CU_DIENSTE_FASERN (NUMMER, ID_DIENST, ID_GUID)

SELECT
1,
ID_GUID,
RAWTOHEX(SYS_GUID())
FROM
T_CU_DIENSTE
WHERE
ANZAHL_FASERN > 0

#

INSERT INTO T_CU_DIENSTE_FASERN (NUMMER, ID_DIENST, ID_GUID)

SELECT
2,
ID_GUID,
RAWTOHEX(SYS_GUID())
FROM
T_CU_DIENSTE
WHERE
ANZAHL_FASERN > 1
");

        }

        private string GibSQLEndverschluesseEinfuegen()
        {
            // Creates one field of TYP '3' per node and termination in the occupancy rows,
            // including rows without DIENST. The slot count is the number of distinct port numbers
            // times the letters 'a' and 'b': ports '1', '2a' and '02b' give numbers 1 and 2, hence
            // 1a, 1b, 2a and 2b, or 4 slots. Nodes are found by NUMMER = ID_KNOTEN, and
            // terminations on nodes absent from T_CU_KNOTEN are skipped.
            return string.Format(@"
INSERT INTO T_CU_RANGIER_FELDER (ID_GUID, ID_KNOTEN, NAME, TYP, ANZ_STECKPLAETZE, BEGINN_NUM_STECKPLATZ)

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
a.ANSCHLUESSE AS ANZ_STECKPLAETZE,
1 AS BEGINN_NUM_STECKPLATZ
FROM
V_ANSCHLUESSE a
LEFT JOIN T_CU_KNOTEN kn ON kn.NUMMER = a.ID_KNOTEN
WHERE
kn.ID_GUID IS NOT NULL
ORDER BY
3
");
        }

        private string GibSQLEndverschluesseSteckplaetzeEinfuegen()
        {
            // Generates slots 1 to ANZ_STECKPLAETZE for every field, using the same DUAL number
            // series as the cable fibres; only termination fields exist at this point. Slot n
            // takes fibre n of the cable whose name with the prefix 'EVS_' equals the field name.
            // The match at the cable's end node (V_FASERN_LINKS) is tried first, then the one at
            // its start node. For example, field EVS_K1 at the end node of cable K1 puts fibre 3
            // in slot 3. Other slots keep ID_FASER_LINKS NULL.
            return string.Format(@"
INSERT INTO T_CU_RANGIER_STECKPLAETZE (ID_RANGIER_FELD, NUMMER, ID_GUID, ID_FASER_LINKS)

WITH V_MAX_STECKPLAETZE AS
(
SELECT
  ROWNUM AS NUMMER
FROM
  DUAL
CONNECT BY ROWNUM <= (SELECT MAX(ANZ_STECKPLAETZE) FROM T_CU_RANGIER_FELDER)
),

V_GESAMT AS
(
SELECT
f.NAME,
f.ID_GUID,
s.NUMMER
FROM
T_CU_RANGIER_FELDER f,
V_MAX_STECKPLAETZE s
WHERE
s.NUMMER <= f.ANZ_STECKPLAETZE
),

V_FASERN_LINKS AS
(
SELECT DISTINCT
f.ID_GUID AS ID_FASER,
f.NUMMER,
k.NAME AS KABEL,
rf.NAME AS EVS_NAME,
rf.ID_GUID AS ID_RANGIER_FELD
FROM
T_CU_KABEL_FASERN f
LEFT JOIN T_CU_KABEL k ON k.ID_GUID = f.ID_KABEL
LEFT JOIN T_CU_KNOTEN kn_nach ON kn_nach.ID_GUID = k.ID_KNOTEN_NACH
LEFT JOIN T_CU_RANGIER_FELDER rf ON rf.ID_KNOTEN = kn_nach.ID_GUID AND rf.NAME = 'EVS_' || k.NAME
ORDER BY
k.NAME,
f.NUMMER
),

V_FASERN_RECHTS AS
(
SELECT DISTINCT
f.ID_GUID AS ID_FASER,
f.NUMMER,
k.NAME AS KABEL,
rf.NAME AS EVS_NAME,
rf.ID_GUID AS ID_RANGIER_FELD
FROM
T_CU_KABEL_FASERN f
LEFT JOIN T_CU_KABEL k ON k.ID_GUID = f.ID_KABEL
LEFT JOIN T_CU_KNOTEN kn_von ON kn_von.ID_GUID = k.ID_KNOTEN_VON
LEFT JOIN T_CU_RANGIER_FELDER rf ON rf.ID_KNOTEN = kn_von.ID_GUID AND rf.NAME = 'EVS_' || k.NAME
ORDER BY
k.NAME,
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
        }

        /// <summary>
        /// Connects slots of different terminations on the same node that carry the same service,
        /// so a service passing through a node is patched from one termination to the other.
        /// </summary>
        private string GibSQLSteckplatzVerbindungenEinfuegen()
        {
            // Numeric ports are split into 'a' and 'b' rows, with the letter appended to both port
            // and service; ports that already have a letter keep both unchanged. Service S on port
            // 3 of A and port 8 of B gives 3a-8a and 3b-8b, but S on port 3 and port 8a do not
            // pair. Each pair is found from both sides, so every link is inserted in both
            // directions. Slots are matched as text through CU_DoppelAderNummer(NUMMER).
            return string.Format(@"
INSERT INTO T_CU_RANGIER_STECKPLATZ_VERB (ID_RANGIER_STECKPLATZ_VON, ID_RANGIER_STECKPLATZ_NACH, ID_GUID)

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
LEFT JOIN T_CU_KNOTEN kn ON kn.NUMMER = l.ID_KNOTEN
LEFT JOIN T_CU_RANGIER_FELDER rf_links ON rf_links.ID_KNOTEN = kn.ID_GUID AND rf_links.NAME = l.ENDVERSCHLUSS
LEFT JOIN T_CU_RANGIER_STECKPLAETZE rs_links ON rs_links.ID_RANGIER_FELD = rf_links.ID_GUID AND TO_CHAR(CU_DoppelAderNummer(rs_links.NUMMER)) = TO_CHAR(l.ANSCHLUSSNR)
LEFT JOIN T_CU_RANGIER_FELDER rf_rechts ON rf_rechts.ID_KNOTEN = kn.ID_GUID AND rf_rechts.NAME = r.ENDVERSCHLUSS
LEFT JOIN T_CU_RANGIER_STECKPLAETZE rs_rechts ON rs_rechts.ID_RANGIER_FELD = rf_rechts.ID_GUID AND TO_CHAR(CU_DoppelAderNummer(rs_rechts.NUMMER)) = TO_CHAR(r.ANSCHLUSSNR)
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
        }

        /// <summary>
        /// Adds one field named 'aktives Gerät' with TYP 8 to each node that is the chosen end
        /// point of at least one service. Its slot count is the number of rows such services have
        /// at that node.
        /// </summary>
        private string GibSQLAktiveGeraeteEinfuegen()
        {
            // V_GESAMT gives each port two rows: numeric ports as their 'a' and 'b' rows, and
            // letter ports by taking V_EINZEL twice with UNION ALL. COUNT(*)/2 per service and
            // node therefore counts ports: one port gives 2 rows and the value 1, and ports on two
            // terminations give 4 rows and the value 2. Of the nodes where the value is 1, the
            // lowest ID_KNOTEN (RN = 1) is the end point, and nodes absent from T_CU_KNOTEN are
            // left out.
            return string.Format(@"

INSERT INTO T_CU_RANGIER_FELDER (NAME, TYP, ANZ_STECKPLAETZE, ID_KNOTEN, ID_GUID, BEGINN_NUM_STECKPLATZ, LEISTEN_TYP)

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
LEFT JOIN T_IMS_FERNMELDE_KABEL k ON 'EVS_' || k.FERNMELDEKABEL = b.ENDVERSCHLUSS
LEFT JOIN T_CU_KNOTEN kn ON kn.NUMMER = b.ID_KNOTEN
LEFT JOIN T_CU_RANGIER_FELDER rf ON rf.NAME = b.ENDVERSCHLUSS AND rf.ID_KNOTEN = kn.ID_GUID
LEFT JOIN T_CU_RANGIER_STECKPLAETZE rs ON rs.ID_RANGIER_FELD = rf.ID_GUID AND TO_CHAR(CU_DoppelAderNummer(rs.NUMMER)) = TO_CHAR(b.ANSCHLUSSNR)
WHERE
1 = 1
/* AND b.DIENST = 'DIENST01 - Beispielweg /B000 [1|1]' */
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
LEFT JOIN T_IMS_FERNMELDE_KABEL k ON 'EVS_' || k.FERNMELDEKABEL = b.ENDVERSCHLUSS
LEFT JOIN T_CU_KNOTEN kn ON kn.NUMMER = b.ID_KNOTEN
LEFT JOIN T_CU_RANGIER_FELDER rf ON rf.NAME = b.ENDVERSCHLUSS AND rf.ID_KNOTEN = kn.ID_GUID
LEFT JOIN T_CU_RANGIER_STECKPLAETZE rs ON rs.ID_RANGIER_FELD = rf.ID_GUID AND TO_CHAR(CU_DoppelAderNummer(rs.NUMMER)) = TO_CHAR(b.ANSCHLUSSNR)
WHERE
1 = 1
/* AND b.DIENST = 'DIENST01 - Beispielweg /B000 [1|1]' */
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
LEFT JOIN T_CU_DIENSTE d ON d.NAME = vs.DIENST
LEFT JOIN T_CU_DIENSTE_FASERN df ON df.ID_DIENST = d.ID_GUID AND REGEXP_SUBSTR( CU_DoppelAderNummer(df.Nummer), '\D+' ) = vs.DA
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
RawToHex( sys_guid() ) AS ID_GUID,
1 AS BEGINN_NUM_STECKPLATZ,
'1' AS LEISTEN_TYP
FROM
V_Anz_Steckplaetze vs
WHERE
vs.ID_GUID_KNOTEN IS NOT NULL

");
        }

        /// <summary>
        /// Creates the device slots. They are numbered per node in the order termination, then
        /// port, and that order must match the one used in
        /// GibSQLAktiveGeraeteSteckplaetzeVerbindungenEinfuegen, because the connection step finds
        /// slots by this number. For numeric ports, the service fibre is chosen by its a or b
        /// suffix. For single-wire ports of a two-fibre service the fibre is chosen the same way,
        /// so each port produces one row.
        /// </summary>
        private string GibSQLAktiveGeraeteSteckplaetzeEinfuegen()
        {
            // Picks the same end points as GibSQLAktiveGeraeteEinfuegen and attaches each slot to
            // that node's 'aktives Gerät' field. ANSCHL_NR_ORIG keeps the port before the letter
            // split, so numeric and letter ports take separate fibre joins before UNION merges
            // them. For a one-fibre service the letter test is skipped, and its only fibre, number
            // 1, matches. Ports sort as text within a termination, so '10a' comes before '2a'.
            return string.Format(@"
INSERT INTO T_CU_RANGIER_STECKPLAETZE (NUMMER, ID_FASER_LINKS, ID_RANGIER_FELD, ID_GUID)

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
LEFT JOIN T_IMS_FERNMELDE_KABEL k ON 'EVS_' || k.FERNMELDEKABEL = b.ENDVERSCHLUSS
LEFT JOIN T_CU_KNOTEN kn ON kn.NUMMER = b.ID_KNOTEN
LEFT JOIN T_CU_RANGIER_FELDER rf ON rf.NAME = b.ENDVERSCHLUSS AND rf.ID_KNOTEN = kn.ID_GUID
LEFT JOIN T_CU_RANGIER_STECKPLAETZE rs ON rs.ID_RANGIER_FELD = rf.ID_GUID AND TO_CHAR(CU_DoppelAderNummer(rs.NUMMER)) = TO_CHAR(b.ANSCHLUSSNR)
WHERE
1 = 1
/* AND b.DIENST = 'DIENST01 - Beispielweg /B000 [1|1]' */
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
LEFT JOIN T_IMS_FERNMELDE_KABEL k ON 'EVS_' || k.FERNMELDEKABEL = b.ENDVERSCHLUSS
LEFT JOIN T_CU_KNOTEN kn ON kn.NUMMER = b.ID_KNOTEN
LEFT JOIN T_CU_RANGIER_FELDER rf ON rf.NAME = b.ENDVERSCHLUSS AND rf.ID_KNOTEN = kn.ID_GUID
LEFT JOIN T_CU_RANGIER_STECKPLAETZE rs ON rs.ID_RANGIER_FELD = rf.ID_GUID AND TO_CHAR(CU_DoppelAderNummer(rs.NUMMER)) = TO_CHAR(b.ANSCHLUSSNR)
WHERE
1 = 1
/* AND b.DIENST = 'DIENST01 - Beispielweg /B000 [1|1]' */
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
LEFT JOIN T_CU_DIENSTE d ON d.NAME = vs.DIENST
LEFT JOIN T_CU_DIENSTE_FASERN df ON df.ID_DIENST = d.ID_GUID AND REGEXP_SUBSTR( CU_DoppelAderNummer(df.Nummer), '\D+' ) = vs.DA
LEFT JOIN T_CU_RANGIER_FELDER rf ON rf.ID_KNOTEN = vs.ID_GUID_KNOTEN AND rf.NAME = 'aktives Gerät'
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
LEFT JOIN T_CU_DIENSTE d ON d.NAME = vs.DIENST
LEFT JOIN T_CU_DIENSTE_FASERN df ON df.ID_DIENST = d.ID_GUID AND (d.ANZAHL_FASERN < 2 OR REGEXP_SUBSTR( CU_DoppelAderNummer(df.Nummer), '\D+' ) = vs.DA)
LEFT JOIN T_CU_RANGIER_FELDER rf ON rf.ID_KNOTEN = vs.ID_GUID_KNOTEN AND rf.NAME = 'aktives Gerät'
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

        }

        /// <summary>
        /// Links each device slot to the termination slot of the same port, so the device is
        /// patched into the termination where the service ends.
        /// </summary>
        private string GibSQLAktiveGeraeteSteckplaetzeVerbindungenEinfuegen()
        {
            // Rows are numbered per node by termination and port, the order used by the slot step,
            // and the device slot is found by field GUID and STECKPLATZ_NUMMER. The termination
            // slot comes from ID_ANSCHLUSS. Rows lacking the device field, the termination field
            // or either slot are dropped. The UNION writes each link once per direction: device
            // slot 2 and termination slot 3b give (2, 3b) and (3b, 2).
            return string.Format(@"
INSERT INTO T_CU_RANGIER_STECKPLATZ_VERB (ID_GUID, ID_RANGIER_STECKPLATZ_VON, ID_RANGIER_STECKPLATZ_NACH)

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
LEFT JOIN T_IMS_FERNMELDE_KABEL k ON 'EVS_' || k.FERNMELDEKABEL = b.ENDVERSCHLUSS
LEFT JOIN T_CU_KNOTEN kn ON kn.NUMMER = b.ID_KNOTEN
LEFT JOIN T_CU_RANGIER_FELDER rf ON rf.NAME = b.ENDVERSCHLUSS AND rf.ID_KNOTEN = kn.ID_GUID
LEFT JOIN T_CU_RANGIER_STECKPLAETZE rs ON rs.ID_RANGIER_FELD = rf.ID_GUID AND TO_CHAR(CU_DoppelAderNummer(rs.NUMMER)) = TO_CHAR(b.ANSCHLUSSNR)
WHERE
1 = 1
/* AND b.DIENST = 'DIENST01 - Beispielweg /B000 [1|1]' */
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
LEFT JOIN T_IMS_FERNMELDE_KABEL k ON 'EVS_' || k.FERNMELDEKABEL = b.ENDVERSCHLUSS
LEFT JOIN T_CU_KNOTEN kn ON kn.NUMMER = b.ID_KNOTEN
LEFT JOIN T_CU_RANGIER_FELDER rf ON rf.NAME = b.ENDVERSCHLUSS AND rf.ID_KNOTEN = kn.ID_GUID
LEFT JOIN T_CU_RANGIER_STECKPLAETZE rs ON rs.ID_RANGIER_FELD = rf.ID_GUID AND TO_CHAR(CU_DoppelAderNummer(rs.NUMMER)) = TO_CHAR(b.ANSCHLUSSNR)
WHERE
1 = 1
/* AND b.DIENST = 'DIENST01 - Beispielweg /B000 [1|1]' */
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
LEFT JOIN T_CU_DIENSTE d ON d.NAME = vs.DIENST
LEFT JOIN T_CU_DIENSTE_FASERN df ON df.ID_DIENST = d.ID_GUID AND REGEXP_SUBSTR( CU_DoppelAderNummer(df.Nummer), '\D+' ) = vs.DA
LEFT JOIN T_CU_RANGIER_FELDER rf ON rf.ID_KNOTEN = vs.ID_GUID_KNOTEN AND rf.NAME = 'aktives Gerät'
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
LEFT JOIN T_CU_RANGIER_STECKPLAETZE rs ON rs.ID_RANGIER_FELD = vs.ID_GUID_AKTIVES_GERAET AND rs.NUMMER = vs.STECKPLATZ_NUMMER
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
        }

        /// <summary>
        /// Resets the bar to 0 and sets Maximum to the step count; without the progress window this
        /// does nothing.
        /// </summary>
        private void FortschrittInit(int anzahlSchritte)
        {
            if (m_pbFortschritt != null)
            {
                m_pbFortschritt.Visible = true;
                m_pbFortschritt.Minimum = 0;
                m_pbFortschritt.Maximum = anzahlSchritte;
                m_pbFortschritt.Value = 0;
            }
        }

        /// <summary>
        /// Shows the step text, then lets pending window messages run through Application.DoEvents
        /// so the modeless window repaints during the long SQL steps, and then advances the bar by
        /// one. DoEvents also dispatches other queued input on this thread, such as clicks on the
        /// main form, between steps.
        /// </summary>
        private void FortschrittSetzen(string Text)
        {
            if (m_lblFortschritt != null)
            {
                m_lblFortschritt.Text = Text;
            }
            Application.DoEvents();
            if (m_pbFortschritt != null)
            {
                m_pbFortschritt.Value++;
            }
        }

        /// <summary>
        /// Runs SQL text separated by '#' as one transaction. Parts are run in order. The first
        /// failing part aborts the transaction, is logged with its text and returns false, and the
        /// parts after it are not run. If every part succeeds, the transaction is ended and true is
        /// returned. Empty input ends an empty transaction and returns true.
        /// </summary>
        private bool SQLsAusfuehren(string SQL)
        {
            // The split ignores quotes, so a '#' inside a literal or identifier would also cut the
            // statement. 'A#B#' gives 'A', 'B' and an empty part, which the blank check below
            // skips.
            string[] arrSQL = SQL.Split('#');

            m_DB.TransaktionBeginnen();

            foreach (string ezSQL in arrSQL)
            {
                if (!string.IsNullOrWhiteSpace(ezSQL))
                {
                    if (!m_DB.SQLAktion(ezSQL))
                    {
                        m_DB.TransaktionAbbrechen();
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, string.Format("Fehler bei SQL:\r\n\r\n{0}\r\n", ezSQL));
                        return false;
                    }
                }
            }

            m_DB.TransaktionBeenden();
            return true;
        }

        // Aus Sonderfunktionen abgeleitet
        private bool DatenQuelleVerbinden(string DatenQuellenName)
        {
            // Looks up the provider and data source settings by name in the parameter database,
            // fills the placeholders of the stored connection string, opens a new m_DB and runs
            // any SQL stored to follow the connection. Returns false when the lookup query, the
            // connection or a follow-up statement fails, and also when any exception is thrown.
            string Provider = "";
            string Verbindungsstring = "";
            string DBMS = "";
            string Datenquelle = "";
            string Benutzername = "";
            string Passwort = "";
            string SQLNachVerbindung = "";

            try
            {
                // Single quotes in the name are doubled before it goes into the literal, so the
                // name a'b is searched as 'a''b'.
                string SQL = string.Format(@"SELECT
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

                if (!m_FormHaupt.m_DBPara.SQLAbfrage(SQL))
                    return false;

                // Only the first matching row is read. With no match, every setting stays empty,
                // and the connection is attempted with those empty values.
                if (m_FormHaupt.m_DBPara.Reader.Read())
                {
                    Provider = m_FormHaupt.m_DBPara.Reader["Provider"].ToString();
                    Verbindungsstring = m_FormHaupt.m_DBPara.Reader["VerbindungsString"].ToString();
                    DBMS = m_FormHaupt.m_DBPara.Reader["DBMS"].ToString();
                    Datenquelle = m_FormHaupt.m_DBPara.Reader["DatenQuelle"].ToString();
                    Benutzername = m_FormHaupt.m_DBPara.Reader["Anmeldename"].ToString();
                    Passwort = m_FormHaupt.m_DBPara.Reader["Kennwort"].ToString();
                    SQLNachVerbindung = m_FormHaupt.m_DBPara.Reader["SQLNachVerbindung"].ToString();
                    //Provider abhängig von ini-Datei einlesen
                    if (Regex.IsMatch(Provider, @"^System\.Data\.OleDb", RegexOptions.IgnoreCase))
                    {
                        // The ^JetProvider placeholder is replaced only for OleDb providers, using
                        // the provider name held by the main form.
                        Verbindungsstring = Verbindungsstring.Replace("^JetProvider", m_FormHaupt.m_JetProvider);
                    }
                }
                // The parameter reader is closed before the new connection is opened.
                m_FormHaupt.m_DBPara.Reader.Close();

                // A Jet file given without a directory is resolved against the directory of
                // m_MDBParaPfad, so a bare x.mdb becomes that directory, a backslash and x.mdb.
                if (DBMS == "Jet" && System.IO.Path.GetDirectoryName(Datenquelle) == "")
                    Datenquelle = System.IO.Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad) + @"\" + Datenquelle;

                // An empty password is replaced by a fixed default before the placeholders are
                // filled.
                if (Passwort == "")
                    Passwort = "Admin";

                // Each placeholder is replaced wherever it occurs in the stored string.
                Verbindungsstring = Verbindungsstring.Replace("^Datenquelle", Datenquelle);
                Verbindungsstring = Verbindungsstring.Replace("^Anmeldename", Benutzername);
                Verbindungsstring = Verbindungsstring.Replace("^Kennwort", Passwort);
                // For the data source named CVUDV, in any letter case, the parameter database's
                // own connection string is used and the one just built is discarded.
                if (DatenQuellenName.ToUpper() == "CVUDV")
                    Verbindungsstring = m_FormHaupt.m_DBPara.VerbindungsString;

                // Datenbank verbinden
                m_DB = new SYVELIO.DBFactory();
                if (!m_DB.Verbinden(Provider, Verbindungsstring))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, string.Format("Verbindung mit Datenquelle {0} konnte nicht hergestellt werden", DatenQuellenName));
                    return false;
                }

                // muss etwas nach der Verbindung ausgeführt werden?
                if (!string.IsNullOrEmpty(SQLNachVerbindung.Trim()))
                {
                    // Follow-up statements are split on lines holding only '#' with optional
                    // spaces. Each part runs on its own, outside any transaction, and the first
                    // failure is logged and returns false.
                    string[] para = Regex.Split(SQLNachVerbindung, @"^\s*#\s*$", RegexOptions.Multiline);
                    foreach (string p in para)
                    {
                        if (!m_DB.SQLAktion(p))
                        {
                            if (m_Log != null)
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, string.Format("Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{0}\r\n", p));
                            return false;
                        }
                    }
                }

            }
            catch (Exception NE) //bei Abbruch der Verbindung liegt NullException vor
            {
                // Any exception during lookup or connection is logged with its full text and
                // turned into false.
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, string.Format("Beim Verbinden mit der Datenquelle {0} ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{1}\r\n", DatenQuellenName, NE.ToString()));
                return false;
            }
            return true; //nach allen Befehlen oder nach erfolgreicher Verknüpfung
        }

        /// <summary>
        /// Closes the log, then opens it in notepad.exe only when a log exists, m_fgZeigeLog is set
        /// and it has not been shown on this instance. The close comes first so the file is
        /// complete before notepad.exe reads it.
        /// </summary>
        private void OeffneLog()
        {
            if (m_Log != null)
                m_Log.Schliessen();
            if (m_Log != null && m_fgZeigeLog && !m_fgLogAngezeigt)
            {
                // Set before Process.Start, so a later call on this instance does not open a
                // second window.
                m_fgLogAngezeigt = true;
                System.Diagnostics.Process.Start("notepad.exe", m_LogDatei);
            }
        }

        /// <summary>
        /// Closes the log and the data source connection. m_Log is null when the constructor
        /// stopped at the permission check, hence the null checks. Always returns true.
        /// </summary>
        private bool VerbindungenSchliessen()
        {
            if (m_Log != null)
                m_Log.Schliessen();

            if (m_DB != null)
                m_DB.Schliessen();
            return true;
        }
    }
}
