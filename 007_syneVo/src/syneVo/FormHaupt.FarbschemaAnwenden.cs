/*
 * Colours the rows and cells of the form's data grid from colour schemas stored in the parameter
 * database, and builds the toolbar drop-downs for the archive and colour-schema functions.
 * SchemaAnwenden walks the applied schema assignments and loads each schema's rules through
 * HoleFarbschema. HoleFarbschema fills the shared field m_Schema and keeps one list per schema id
 * in m_SchemaCache; SchemaAnwenden then finds the grid column whose header matches the schema's
 * field alias. Shading schemas cycle colours over all rows whenever a value changes, while rule
 * schemas test date, number or text ranges on the displayed rows only, which is why the resize and
 * row-height handlers run it again. Queries go through m_DBPara or m_DBHist, whose Reader each
 * method closes before it returns, and text values pass through SqlTextMaskieren before they are
 * placed in SQL. The menu builders need toolStripDataGrid to be filled already, because they
 * insert at fixed positions or after a named separator.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SQLite;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SYVELIO;
using static SYVELIO.Allgemein;
using ClosedXML.Excel;
using Microsoft.Office.Interop.Word;
using Application = Microsoft.Office.Interop.Word.Application;
using DataTable = System.Data.DataTable;

namespace syneVo
{
    public partial class FormHaupt : Form
    {
        /// <summary>
        /// Rule-based schemas colour only the rows currently displayed, so a change of row height
        /// changes which rows need colour. The recolouring runs only when the grid holds more rows
        /// than m_FarbschemaZeilenGrenzwert. DebuggerStepThrough makes the debugger step over this
        /// frequently raised handler.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void dataGridView1_RowHeightChanged(object sender, DataGridViewRowEventArgs e)
        {
            //Bei Veränderung der Zeilenhöhe wird das Farbschema ggfs. neu angewandt
            if (m_DataGrid != null && m_DataGrid.RowCount > m_FarbschemaZeilenGrenzwert)
            {
                // The bool result is ignored here, because SchemaAnwenden swallows its own errors
                // and the handler has nothing to report.
                SchemaAnwenden();
            }
        }
        /// <summary>
        /// Resizing the form changes how many rows are displayed, and therefore the row range
        /// SchemaAnwenden colours. The same null check and row threshold as the row-height handler
        /// apply.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void FormHaupt_SizeChanged(object sender, EventArgs e)
        {
            //Bei Veränderung der Zeilenhöhe wird das Farbschema ggfs. neu angewandt
            if (m_DataGrid != null && m_DataGrid.RowCount > m_FarbschemaZeilenGrenzwert)
            {
                SchemaAnwenden();
            }
        }

        /// <summary>
        /// Makes a value usable inside a single-quoted SQL literal by doubling each single quote,
        /// so O'Neil becomes O''Neil. Callers still wrap the result in quotes themselves, and table
        /// names passed elsewhere are not run through this method.
        /// </summary>
        private static string SqlTextMaskieren(object Wert)
        {
            // Convert.ToString turns a null object into an empty string, so a null value yields an
            // empty literal '' rather than an exception.
            string Text = Convert.ToString(Wert);
            return Text?.Replace("'", "''");
        }

        /// <summary>
        /// Creates four image-only archive buttons and groups them under one drop-down button in
        /// the grid toolbar. All of them start disabled, so they stay inert until other code
        /// enables them.
        /// </summary>
        private void ArchivMenuErstellen()
        {
            // Menüpunkte initialisieren
            this.bnArchivGeloescht = new System.Windows.Forms.ToolStripButton();
            this.bnArchivGeloescht.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            // Disabled at creation; the drop-down parent toolStripArchiv is disabled as well, so
            // neither it nor its items respond until enabled.
            this.bnArchivGeloescht.Enabled = false; 
            this.bnArchivGeloescht.Image = global::syneVo.Properties.Resources.ArchivGeloescht25x25;
            // ImageScaling None keeps the 25x25 resource at its native size inside the 25x25
            // button.
            this.bnArchivGeloescht.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            // Magenta pixels in the icon are drawn as transparent.
            this.bnArchivGeloescht.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnArchivGeloescht.Name = "bnArchivGeloescht";
            this.bnArchivGeloescht.Size = new System.Drawing.Size(25, 25); 
            this.bnArchivGeloescht.ToolTipText = "Gelöschte Datensätze anzeigen";
            // Each archive button follows the same pattern, differing only in image, name, tooltip
            // and click handler.
            this.bnArchivGeloescht.Click += new System.EventHandler(this.bnArchivGeloescht_Click);

            this.bnArchivAenderungen = new System.Windows.Forms.ToolStripButton();
            this.bnArchivAenderungen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnArchivAenderungen.Enabled = false; 
            this.bnArchivAenderungen.Image = global::syneVo.Properties.Resources.ArchivAenderungen25x25;
            this.bnArchivAenderungen.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.bnArchivAenderungen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnArchivAenderungen.Name = "bnArchivAenderungen";
            this.bnArchivAenderungen.Size = new System.Drawing.Size(25, 25); 
            this.bnArchivAenderungen.ToolTipText = "Feldänderungen anzeigen";
            this.bnArchivAenderungen.Click += new System.EventHandler(this.bnArchivAenderungen_Click);

            this.bnArchivGesamt = new System.Windows.Forms.ToolStripButton();
            this.bnArchivGesamt.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnArchivGesamt.Enabled = false; 
            this.bnArchivGesamt.Image = global::syneVo.Properties.Resources.ArchivGesamt25x25;
            this.bnArchivGesamt.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.bnArchivGesamt.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnArchivGesamt.Name = "bnArchivGesamt";
            this.bnArchivGesamt.Size = new System.Drawing.Size(25, 25); 
            this.bnArchivGesamt.ToolTipText = "Gesamte Historie anzeigen";
            this.bnArchivGesamt.Click += new System.EventHandler(this.bnArchivGesamt_Click);

            this.bnArchivSchnappschuesse = new System.Windows.Forms.ToolStripButton();
            this.bnArchivSchnappschuesse.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnArchivSchnappschuesse.Enabled = false; 
            this.bnArchivSchnappschuesse.Image = global::syneVo.Properties.Resources.ArchivSchnappschüsse25x25;
            this.bnArchivSchnappschuesse.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.bnArchivSchnappschuesse.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnArchivSchnappschuesse.Name = "bnArchivSchnappschuesse";
            this.bnArchivSchnappschuesse.Size = new System.Drawing.Size(25, 25); 
            this.bnArchivSchnappschuesse.ToolTipText = "Schnappschüsse anzeigen";
            this.bnArchivSchnappschuesse.Click += new System.EventHandler(this.bnArchivSchnappschuesse_Click);

            // Übergeordnetes Archiv-Menü erstellen
            this.toolStripArchiv = new ToolStripMenuButton();
            // The parent button shows only its icon; its image is the 48x48 resource scaled down
            // by SizeToFit to the toolbar height.
            this.toolStripArchiv.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripArchiv.Enabled = false; 
            this.toolStripArchiv.Image = global::syneVo.Properties.Resources.Archiv48x48;
            this.toolStripArchiv.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
            this.toolStripArchiv.ToolTipText = "Archivfunktionen";
            // The four buttons become items of the drop-down's own menu, not of toolStripDataGrid,
            // so they appear only when the menu opens.
            this.toolStripArchiv.Menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { 
                this.bnArchivGeloescht, 
                this.bnArchivAenderungen, 
                this.bnArchivGesamt, 
                this.bnArchivSchnappschuesse
            });

            // Inserts at the fixed positions 13 and 14, so toolStripDataGrid must already hold at
            // least 13 items or Insert throws; the separator follows the archive menu directly.
            this.toolStripDataGrid.Items.Insert(13, toolStripArchiv);
            this.toolStripDataGrid.Items.Insert(14, new System.Windows.Forms.ToolStripSeparator());
        }

        /// <summary>
        /// Each archive click creates a new Historisierung object bound to this form and shows an
        /// error message when its display method returns false.
        /// </summary>
        private void bnArchivGeloescht_Click(object sender, EventArgs e)
        {
            // A fresh object per click; no state is kept between clicks in this class.
            QuataNia.Historisierung Anzeige = new QuataNia.Historisierung(this);

            // A false result, and only that, produces the message box; on success the display is
            // left to the called method.
            if (!Anzeige.ZeigeArchiv())
            {
                MeldungsFenster.Zeigen("Gelöschte Datensätze können nicht angezeigt werden!");
            }
        }

        /// <summary>
        /// Same pattern as the deleted-records button, but for field changes via ZeigeHistorie.
        /// </summary>
        private void bnArchivAenderungen_Click(object sender, EventArgs e)
        {
            QuataNia.Historisierung Anzeige = new QuataNia.Historisierung(this);

            if (!Anzeige.ZeigeHistorie())
            {
                MeldungsFenster.Zeigen("Feldänderungen können nicht angezeigt werden!");
            }
        }

        /// <summary>
        /// Same pattern, showing the complete history through ZeigeAlleAenderungen.
        /// </summary>
        private void bnArchivGesamt_Click(object sender, EventArgs e)
        {
            QuataNia.Historisierung Anzeige = new QuataNia.Historisierung(this);

            if (!Anzeige.ZeigeAlleAenderungen())
            {
                MeldungsFenster.Zeigen("Gesamte Historie kann nicht angezeigt werden!");
            }
        }
        /// <summary>
        /// Same pattern, showing snapshots through ZeigeSchnappschuesse.
        /// </summary>
        private void bnArchivSchnappschuesse_Click(object sender, EventArgs e)
        {
            QuataNia.Historisierung Anzeige = new QuataNia.Historisierung(this);

            if (!Anzeige.ZeigeSchnappschuesse())
            {
                MeldungsFenster.Zeigen("Schnappschüsse können nicht angezeigt werden!");
            }
        }

        /// <summary>
        /// Ermittelt anhand der Tabelle "Schnappschuss", ob schon Schnappschüsse zu TabellenId in den historisierten Tabellen vorhanden sind.
        /// </summary>
        /// <returns>True, falls ja. False falls nein oder Fehler</returns>
        public bool SchnappschuesseVorhanden()
        {
            // Without a configured snapshot table name there is nothing to query, so the answer is
            // false without touching the database.
            if (string.IsNullOrWhiteSpace(m_TabellenInfo.Tabelle_Schnappschuss))
            {
                return false;
            }

            // The table name goes straight into FROM, while the data source and table id are
            // quoted by SqlTextMaskieren. Backticks are used as a neutral identifier quote and
            // adjusted per DBMS below.
            string SQL = string.Format
            
            ("\r\n" +
             "SELECT DISTINCT\r\n" +
             "  `DATENQUELLE`,\r\n" +
             "  `ID_UDV_TABELLE`\r\n" +
             "FROM\r\n" +
             "  {0}\r\n" +
             "WHERE\r\n" +
             "  `DATENQUELLE` = '{1}'\r\n" +
             "  AND `ID_UDV_TABELLE` = '{2}'",
             m_TabellenInfo.Tabelle_Schnappschuss, 
             SqlTextMaskieren(m_TabellenInfo.DatenQuelle), 
             SqlTextMaskieren(m_TabellenInfo.Id));

            // Access, Postgres and SQLite all get double-quoted identifiers; any other m_DBMSHist
            // value keeps the backticks unchanged.
            switch (m_DBMSHist)
            {
                case DBMS.MSAccess:
                    SQL = SQL.Replace("`", "\"");
                    break;
                case DBMS.Postgres:
                    SQL = SQL.Replace("`", "\"");
                    break;
                case DBMS.SQLite:
                    SQL = SQL.Replace("`", "\"");
                    break;
            }

            // A failed query counts as "no snapshots"; the reader is closed first so the
            // connection can run its next query.
            if (!m_DBHist.SQLAbfrage(SQL))
            {
                if ((m_DBHist.Reader != null) && (!m_DBHist.Reader.IsClosed))
                {
                    m_DBHist.Reader.Close();
                }
                return false;
            }
            // Only the existence of a row matters, so no row is read; every return path closes the
            // reader.
            if (m_DBHist.Reader.HasRows)
            {
                if ((m_DBHist.Reader != null) && (!m_DBHist.Reader.IsClosed))
                {
                    m_DBHist.Reader.Close();
                }
                return true; // Gefunden
            }

            if ((m_DBHist.Reader != null) && (!m_DBHist.Reader.IsClosed))
            {
                m_DBHist.Reader.Close();
            }
            return false;   // Nicht gefunden
        }
        /// <summary>
        /// Builds the colour-schema drop-down with three image buttons (apply, delete schemas,
        /// legend) and places it in the grid toolbar. All items start disabled; SchemaAnwenden
        /// enables the delete and legend buttons once it runs past its null checks.
        /// </summary>
        private void FarbschemaMenuErstellen()
        {
            // Menüpunkte initialisieren
            this.toolStripFarbschema = new ToolStripMenuButton();
            this.bnFarbschema = new System.Windows.Forms.ToolStripButton();
            this.bnFarbschemataLoeschen = new System.Windows.Forms.ToolStripButton();
            this.bnFarbschemaLegende = new System.Windows.Forms.ToolStripButton();

            this.bnFarbschema.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnFarbschema.Enabled = false;
            this.bnFarbschema.Image = global::syneVo.Properties.Resources.Farbschema;
            this.bnFarbschema.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
            this.bnFarbschema.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnFarbschema.Name = "bnFarbschema";
            this.bnFarbschema.Size = new System.Drawing.Size(23, 22);
            this.bnFarbschema.Text = "Farbschema";
            this.bnFarbschema.Click += new System.EventHandler(this.bnFarbschema_Click);

            this.bnFarbschemataLoeschen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnFarbschemataLoeschen.Enabled = false;
            this.bnFarbschemataLoeschen.Image = global::syneVo.Properties.Resources.FarbschemaLoeschen;
            this.bnFarbschemataLoeschen.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
            this.bnFarbschemataLoeschen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnFarbschemataLoeschen.Name = "bnFarbschemataLoeschen";
            this.bnFarbschemataLoeschen.Size = new System.Drawing.Size(23, 22);
            this.bnFarbschemataLoeschen.Text = "Farbschemata löschen";
            this.bnFarbschemataLoeschen.Click += new System.EventHandler(this.bnFarbschemataLoeschen_Click);

            this.bnFarbschemaLegende.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnFarbschemaLegende.Enabled = false;
            this.bnFarbschemaLegende.Image = global::syneVo.Properties.Resources.FarbschemaLegende;
            this.bnFarbschemaLegende.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
            this.bnFarbschemaLegende.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnFarbschemaLegende.Name = "bnFarbschemaLegende";
            this.bnFarbschemaLegende.Size = new System.Drawing.Size(23, 22);
            this.bnFarbschemaLegende.Text = "Farbschema Legende";
            this.bnFarbschemaLegende.Click += new System.EventHandler(this.bnFarbschemaLegende_Click);

            // Übergeordnetes Farbschema-Menü erstellen
            this.toolStripFarbschema.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripFarbschema.Enabled = false;
            this.toolStripFarbschema.Image = global::syneVo.Properties.Resources.Farbschema;
            this.toolStripFarbschema.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
            this.toolStripFarbschema.ToolTipText = "Farbschemafunktionen";
            this.toolStripFarbschema.Menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
            {
                this.bnFarbschema,
                this.bnFarbschemataLoeschen,
                this.bnFarbschemaLegende
            });

            // Einfügen in die ToolStrip nach "toolStripSeparatorTags"
            int index = 0;
            // Searches for the separator named "toolStripSeparatorTags"; when found, index holds
            // its position and the loop stops there.
            for (; index < this.toolStripDataGrid.Items.Count; index++)
            {
                if (this.toolStripDataGrid.Items[index].Name == "toolStripSeparatorTags")
                {
                    break;
                }
            }

            // The menu goes directly after the tags separator and is followed by a new separator
            // named "toolStripSeparatorFarbschema". With the separator at position 5, for example,
            // the menu lands at 6 and the new separator at 7.
            this.toolStripDataGrid.Items.Insert(index + 1, toolStripFarbschema);
            this.toolStripDataGrid.Items.Insert(index + 2, new ToolStripSeparator() { Name = "toolStripSeparatorFarbschema" });
        }
        /// <summary>
        /// Reports whether the table TabId has any colour schema: either its own row in
        /// T_Sachdaten_Tabellen has StandardFarbschema set, or at least one of its fields appears
        /// in T_Vwg_Farbschemata_Zuordnung.
        /// </summary>
        private bool FarbschemaVorhanden(string TabId)
        {
            // The UNION joins the two sources; either half returning a row is enough, and the same
            // escaped id fills both {0} placeholders.
            string SQL = 
                string.Format
            (
                "\r\n" +
                "SELECT DISTINCT\r\n" +
                "    Id\r\n" +
                "    FROM\r\n" +
                "    T_Sachdaten_Tabellen\r\n" +
                "WHERE\r\n" +
                "    StandardFarbschema = true\r\n" +
                "    AND Id = '{0}'\r\n" +
                "\r\n" +
                "UNION\r\n" +
                "\r\n" +
                "SELECT DISTINCT\r\n" +
                "    f.TabellenId\r\n" +
                "    FROM\r\n" +
                "    T_Vwg_Farbschemata_Zuordnung z\r\n" +
                "    LEFT JOIN T_Sachdaten_Felder f ON f.Id = z.FeldId\r\n" +
                "WHERE\r\n" +
                "    f.TabellenId = '{0}'\r\n    " +
                ""
                ,
                SqlTextMaskieren(TabId)
            );

            // A failed query is treated like "no schema"; the reader is closed before returning so
            // m_DBPara stays usable.
            if (!m_DBPara.SQLAbfrage(SQL))
            {
                if ((m_DBPara.Reader != null) && (!m_DBPara.Reader.IsClosed))
                {
                    m_DBPara.Reader.Close();
                }
                return false;
            }
            // No rows from either half means no schema. No column is read, and every path closes
            // the reader.
            if (!m_DBPara.Reader.HasRows)
            {
                if ((m_DBPara.Reader != null) && (!m_DBPara.Reader.IsClosed))
                {
                    m_DBPara.Reader.Close();
                }
                return false;
            }

            if ((m_DBPara.Reader != null) && (!m_DBPara.Reader.IsClosed))
            {
                m_DBPara.Reader.Close();
            }
            return true;
        }

        /// <summary>
        /// Loads the colour rules of one schema into the shared field m_Schema and returns true
        /// when rules exist. It uses the cache first, then the schema's own rules in
        /// T_Vwg_Farbschema, then the standard colours in T_Vwg_Farbschema_Standard. SchemaAnwenden
        /// reads m_Schema right after this call, so the field always refers to the list of the last
        /// loaded schema.
        /// </summary>
        public bool HoleFarbschema(FarbschemaInfo Schema)
        {
            // The cache is created lazily, on the first call.
            if (m_SchemaCache == null)
            {
                m_SchemaCache = new Dictionary<string, List<FarbschemaEintrag>>();
            }

            // On a hit, TryGetValue points m_Schema at the cached list itself. SchemaAnwenden
            // reads that list without changing it, so the cached rules stay intact.
            if (m_SchemaCache.TryGetValue(Schema.m_SchemaId, out m_Schema))
            {
                return true;
            }

            // On a miss, TryGetValue sets m_Schema to null, so this check decides whether a list
            // already exists before the database is read.
            if (m_Schema != null)
            {
                m_Schema.Clear();
            }
            else
            {
                m_Schema = new List<FarbschemaEintrag>();
            }
            
            // Rows are ordered by SortierIndex, then WertArt, WertUnten and WertOben. The order
            // matters because SchemaAnwenden stops at the first matching entry, and shading
            // schemas cycle through the colours in this order.
            string SQL =
                string.Format
                    (
                        "\r\n" +
                        "SELECT\r\n" +
                        "    SortierIndex,\r\n" +
                        "    WertArt,\r\n" +
                        "    WertUnten,\r\n" +
                        "    WertUntenEinschliessen,\r\n" +
                        "    WertOben,\r\n" +
                        "    WertObenEinschliessen,\r\n" +
                        "    Farbe\r\n" +
                        "FROM\r\n" +
                        "    T_Vwg_Farbschema\r\n" +
                        "WHERE\r\n" +
                        "    SchemaId = '{0}'\r\n" +
                        "ORDER BY\r\n" +
                        "    1, 2, 3, 5\r\n    " +
                        ""
                        ,
                        SqlTextMaskieren(Schema.m_SchemaId)
                    );

            // A failed query returns false without caching anything, so the next call tries the
            // database again.
            if (!m_DBPara.SQLAbfrage(SQL))
            {
                if ((m_DBPara.Reader != null) && (!m_DBPara.Reader.IsClosed))
                {
                    m_DBPara.Reader.Close();
                }
                return false;
            }
            // When the schema has no rules of its own, the standard table is queried with the same
            // SchemaId.
            if (!m_DBPara.Reader.HasRows)
            {
                if ((m_DBPara.Reader != null) && (!m_DBPara.Reader.IsClosed))
                {
                    m_DBPara.Reader.Close();
                }

                // Wenn kein eigenes Farbschema vorhanden ist, Standard-Farbschema abfragen
                SQL =
                    string.Format
                    (
                        "\r\n" +
                        "SELECT\r\n" +
                        "    SortierIndex,\r\n" +
                        "    'Text' AS WertArt,\r\n" +
                        "    '' AS WertUnten,\r\n" +
                        "    -1 AS WertUntenEinschliessen,\r\n" +
                        "    '' AS WertOben,\r\n" +
                        "    -1 AS WertObenEinschliessen,\r\n" +
                        "    Farbe\r\n" +
                        "FROM\r\n" +
                        "    T_Vwg_Farbschema_Standard\r\n" +
                        "WHERE\r\n" +
                        "    SchemaId = '{0}'\r\n" +
                        "ORDER BY\r\n" +
                        "    1, 2, 3, 5\r\n    " +
                        ""
                        ,
                        SqlTextMaskieren(Schema.m_SchemaId)
                    );

                // The standard query supplies only colours. WertArt is fixed to 'Text', both
                // bounds are empty, and both include flags are -1, which the reading loop turns
                // into true.
                if (!m_DBPara.SQLAbfrage(SQL))
                {
                    if ((m_DBPara.Reader != null) && (!m_DBPara.Reader.IsClosed))
                    {
                        m_DBPara.Reader.Close();
                    }
                    return false;
                }
                if (!m_DBPara.Reader.HasRows)
                {
                    if ((m_DBPara.Reader != null) && (!m_DBPara.Reader.IsClosed))
                    {
                        m_DBPara.Reader.Close();
                    }
                    // When neither table has rows, false is returned and nothing is cached for
                    // this id.
                    return false;
                }
            }

            // The using block disposes m_DBPara.Reader after the loop. Whichever query succeeded
            // last provides the rows here.
            using (OleDbDataReader DReader = m_DBPara.Reader)
            {
                while (DReader.Read())
                {
                    FarbschemaEintrag Eintrag = new FarbschemaEintrag();

                    // All values are read as trimmed strings, so a database NULL becomes an empty
                    // string, which the range tests treat as an open bound.
                    Eintrag.m_WertArt   = DReader["WertArt"].ToString().Trim();

                    Eintrag.m_WertOben  = DReader["WertOben"].ToString().Trim();
                    string WertObenEinschliessen = DReader["WertObenEinschliessen"].ToString().Trim();

                    // The value -1 (how a true flag is stored, and what the standard query
                    // returns) counts as true; any other text goes to BoolAusString.
                    if (WertObenEinschliessen == "-1")
                    {
                        Eintrag.m_WertObenEinschliessen = true;
                    }
                    else
                    {
                        Eintrag.m_WertObenEinschliessen = BoolAusString(WertObenEinschliessen);
                    }

                    Eintrag.m_WertUnten  = DReader["WertUnten"].ToString().Trim();
                    string WertUntenEinschliessen = DReader["WertUntenEinschliessen"].ToString().Trim(); 

                    if (WertUntenEinschliessen == "-1")
                    {
                        Eintrag.m_WertUntenEinschliessen = true;
                    }
                    else
                    {
                        Eintrag.m_WertUntenEinschliessen = BoolAusString(WertUntenEinschliessen);
                    }

                    // Spaces are removed before parsing, so "255, 128, 0" and "255,128,0" give the
                    // same colour.
                    string Farbwert = DReader["Farbe"].ToString().Trim().Replace(" ", "");

                    // A comma marks an R,G,B triple; anything else is handed to
                    // ColorTranslator.FromHtml, which accepts forms such as "#FF8000" or a colour
                    // name.
                    if (Farbwert.Contains(','))
                    {
                        // RGB-Werte
                        string[] Werte = Farbwert.Split(',');
                        // With fewer than three parts the colour becomes Transparent.
                        int Rot = IntAusString(Werte[0]);
                        int Gruen = IntAusString(Werte[1]);
                        int Blau = Werte.Length > 2 ? IntAusString(Werte[2]) : int.MinValue;

                        // IntAusString signals an unreadable number with int.MinValue; such a
                        // number or one outside 0..255 makes the colour Transparent.
                        if ((Rot >= 0 && Rot <= 255) && (Gruen >= 0 && Gruen <= 255) && (Blau >= 0 && Blau <= 255))
                        {
                            // With "255,128,0" all three parts are in 0..255, so the colour is
                            // opaque orange; "300,0,0" fails the range test and gives Transparent.
                            Eintrag.m_Farbe = Color.FromArgb(Rot, Gruen, Blau);
                        }
                        else
                        {
                            Eintrag.m_Farbe = Color.Transparent;
                        }
                    }
                    else
                    {
                        // Enum-Farbe
                        try
                        {
                            // An unparsable colour text makes FromHtml throw, and the catch turns
                            // that into Transparent, so one bad row does not stop loading the
                            // others.
                            Eintrag.m_Farbe = ColorTranslator.FromHtml(Farbwert);
                        }
                        catch (Exception)
                        {
                            Eintrag.m_Farbe = Color.Transparent;
                        }                        
                    }
                    
                    m_Schema.Add(Eintrag);
                }

                // The filled list is stored under the schema id. Add cannot meet a duplicate here
                // because this code is reached only after a cache miss.
                m_SchemaCache.Add(Schema.m_SchemaId, m_Schema);
            }

            return true;
        }

        #region Farbschema anwenden
        /// <summary>
        /// Colours the grid according to every applied schema and returns false only when
        /// m_AngewandteSchemata or m_AlleSchemata is null. Any exception inside is swallowed and
        /// the method still returns true. The rule-based part touches only displayed rows, so it
        /// must run again after scrolling, resizing or row-height changes.
        /// </summary>
        public bool SchemaAnwenden()
        {
            try
            {
                // With no displayed cell there is no visible row range to colour, so the method
                // succeeds without doing anything.
                if (dataGridView1.FirstDisplayedCell == null)
                {
                    return true; // Keine Zeile sichtbar; Nichts zu tun
                }

                if (m_AngewandteSchemata == null)
                {
                    return false;
                }

                if (m_AlleSchemata == null)
                {
                    return false;
                }

                // The delete and legend buttons become usable once both schema lists are
                // available, even if no column matches later.
                this.bnFarbschemataLoeschen.Enabled = true;
                this.bnFarbschemaLegende.Enabled = true;

                // The visible range includes a partly shown last row. With row 40 first displayed
                // and 25 rows counted, rows 40 to 64 are coloured.
                int ZeilenzahlSichtbar = dataGridView1.DisplayedRowCount(includePartialRow: true);
                int ErsteZeile = dataGridView1.FirstDisplayedCell.RowIndex;
                int LetzteZeile = ErsteZeile + ZeilenzahlSichtbar - 1;

                // m_SchemaIndices collects the grid column indices that have received a schema in
                // this pass; it is emptied at each call.
                if (m_SchemaIndices != null)
                {
                    m_SchemaIndices.Clear();
                }
                else
                {
                    m_SchemaIndices = new List<int>();
                }

                // This flag is reset here and set only when a row-wide ("Zeile") rule actually
                // colours a row, so afterwards it tells whether any visible row got a row colour.
                m_fgZeilenSchemaVorhanden = false;

                // Angewandte Schemata durchlaufen
                foreach (FarbschemaBaumInfo Zuweisung in m_AngewandteSchemata)
                {
                    // Mehrere Schemata für selben Knoten je T_Vwg_Farbschema_Felder möglich
                    foreach (FarbschemaInfo Schema in m_AlleSchemata.Where(fs => fs.m_Pfad == Zuweisung.m_Pfad))
                    {
                        // -1 means no column has been matched yet; it stays -1 when no header
                        // equals the field alias.
                        int Spaltenindex = -1;

                        // Hole Farbregeln des Schemas
                        if (!HoleFarbschema(Schema))
                        {
                            continue;
                        }

                        // Columns are matched by header text against the schema's field alias,
                        // trimmed and compared in upper case, so "Status " matches "status"; the
                        // first matching column wins.
                        for(int i = 0; i < dataGridView1.Columns.Count; i++)
                        {
                            // Wo im anzuwendenden Schema steht die aktuell vom Datagrid behandelte Spalte?
                            if (dataGridView1.Columns[i].HeaderText.Trim().ToUpper() == Schema.m_FeldAlias.Trim().ToUpper())
                            {
                                Spaltenindex = i;

                                // The index is added to m_SchemaIndices only the first time;
                                // either way the search stops at this column.
                                if (m_SchemaIndices.Contains(Spaltenindex))
                                {
                                    // Spalte kann nur eine Zuweisung enthalten. Verhindere, dass weitere Farbzuweisungen der Spalte zugeordnet werden.
                                    break;
                                }
                                else
                                {
                                    m_SchemaIndices.Add(Spaltenindex);
                                }

                                break;
                            }
                        }

                        // A schema whose field is not shown in the grid is skipped.
                        if (Spaltenindex == -1)
                        {
                            continue; // Spalte nicht im DataGrid
                        }

                        // An empty rule list gives no colours, so nothing is changed for this
                        // column.
                        if ((m_Schema != null) && (m_Schema.Count != 0))
                        {
                            // Schema durchlaufen und Farbe zuweisen
                            if (Schema.m_Art == "Schattierung")
                            {
                                // "Schattierung" colours whole rows across all rows of the grid,
                                // not only the visible ones. It moves to the next colour whenever
                                // the raw cell value differs from the row above. With two colours
                                // and values A, A, B, C, C the rows get colour 0, 0, 1, 0, 0,
                                // because the counter wraps back to 0.
                                string Referenzwert = string.Empty;
                                int SchemaZaehler = 0;

                                for (int i = 0; i < dataGridView1.Rows.Count; i++)
                                {
                                    try
                                    {
                                        var Zeile = dataGridView1.Rows[i];
                                        string ZeilenWert = Zeile.Cells[Spaltenindex].Value?.ToString();

                                        // The first row always takes the first colour; the
                                        // comparison starts with the second row.
                                        if (i == 0)
                                        {
                                            if (SchemaZaehler < m_Schema.Count)
                                            {
                                                // In der 1. Zeile wird die erste Farbe gesetzt
                                                Zeile.DefaultCellStyle.BackColor = m_Schema[SchemaZaehler].m_Farbe;
                                            }
                                        }
                                        else
                                        {
                                            // The comparison uses the raw Value as a string, so a
                                            // null cell compares unequal to a non-empty neighbour
                                            // and starts a new colour band.
                                            if (ZeilenWert != Referenzwert)
                                            {
                                                SchemaZaehler++;

                                                // Schattierungszähler zurücksetzen falls nicht mehr genug Schattierungen vorhanden sind
                                                if (SchemaZaehler >= m_Schema.Count)
                                                {
                                                    SchemaZaehler = 0;
                                                }
                                            }

                                            if (SchemaZaehler < m_Schema.Count)
                                            {
                                                // In allen folgenden Zeilen wird beim Subelement ggfs. die BackColor angepasst
                                                Zeile.DefaultCellStyle.BackColor = m_Schema[SchemaZaehler].m_Farbe;
                                            }

                                        }

                                        // The current value becomes the reference for the next
                                        // row. When a row throws, this line is skipped, so that
                                        // row's value is not used as the reference.
                                        Referenzwert = ZeilenWert;
                                    }
                                    catch (Exception)
                                    {
                                        // An exception on one row leaves that row uncoloured and
                                        // moves on to the next row.
                                        continue;
                                    }
                                }
                            }
                            else if (Schema.m_Art == "Spaltenschattierung")
                            {
                                // "Spaltenschattierung" uses the same banding as "Schattierung"
                                // but colours only the schema's column cell, and compares the
                                // trimmed formatted (displayed) text instead of the raw value.
                                int SchemaZaehler = 0;

                                for (int i = 0; i < dataGridView1.Rows.Count; i++)
                                {
                                    try
                                    {
                                        // Using FormattedValue means values that look the same in
                                        // the grid, such as two dates shown with the same format,
                                        // stay in one band.
                                        string ZeilenWert = dataGridView1.Rows[i].Cells[Spaltenindex].FormattedValue?.ToString().Trim();

                                        if (i == 0)
                                        {
                                            if (SchemaZaehler < m_Schema.Count)
                                            {
                                                // In der 1. Zeile wird die erste Farbe gesetzt
                                                dataGridView1.Rows[i].Cells[Spaltenindex].Style.BackColor = m_Schema[SchemaZaehler].m_Farbe;
                                            }
                                        }
                                        else
                                        {
                                            // The reference is read directly from the row above on
                                            // every step instead of being carried along in a
                                            // variable.
                                            string Referenzwert = dataGridView1.Rows[i - 1].Cells[Spaltenindex].FormattedValue.ToString().Trim();

                                            if (ZeilenWert != Referenzwert)
                                            {
                                                SchemaZaehler++;

                                                // Schattierungszähler zurücksetzen falls nicht mehr genug Schattierungen vorhanden sind
                                                if (SchemaZaehler >= m_Schema.Count)
                                                {
                                                    SchemaZaehler = 0;
                                                }
                                            }

                                            if (SchemaZaehler < m_Schema.Count)
                                            {
                                                // In allen folgenden Zeilen wird beim Subelement ggfs. die BackColor angepasst
                                                dataGridView1.Rows[i].Cells[Spaltenindex].Style.BackColor = m_Schema[SchemaZaehler].m_Farbe;
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        // A failing row is skipped; the counter keeps its value,
                                        // so banding continues with the next row.
                                        continue;
                                    }
                                }
                            }
                            else
                            {
                                // Nur sichtbare Zeilen

                                for (int i = ErsteZeile; i <= LetzteZeile; i++)
                                {

                                    // Entries are tested in the order loaded by HoleFarbschema,
                                    // and each branch stops at the first match, so an earlier
                                    // entry wins over a later overlapping one.
                                    foreach (FarbschemaEintrag FarbEintrag in m_Schema)
                                    {
                                        // Date rules parse the cell's displayed text;
                                        // DateTime.MinValue from DateTimeAusString is treated as
                                        // unreadable, and such cells are not coloured by this
                                        // entry.
                                        if (FarbEintrag.m_WertArt == "Datum")
                                        {
                                            try
                                            {
                                                DateTime DR = DateTimeAusString(dataGridView1.Rows[i].Cells[Spaltenindex].FormattedValue.ToString().Trim());

                                                if (DR != DateTime.MinValue)
                                                {
                                                    string Oben = FarbEintrag.m_WertOben.Trim();
                                                    // An empty upper bound becomes DateTime.MaxValue and
                                                    // an empty lower bound DateTime.MinValue, which
                                                    // leaves the range open on that side.
                                                    DateTime Ende = string.IsNullOrWhiteSpace(Oben) ? DateTime.MaxValue : DateTimeAusString(Oben, DateTime.MaxValue);

                                                    string Unten = FarbEintrag.m_WertUnten.Trim();
                                                    DateTime Anfang = string.IsNullOrWhiteSpace(Unten) ? DateTime.MinValue : DateTimeAusString(Unten, DateTime.MinValue);

                                                    // A value matches when it lies strictly between the
                                                    // bounds, or equals a bound whose include flag is
                                                    // set. With bounds 2024-01-01 and 2024-12-31 and
                                                    // only the lower one included, 2024-01-01 matches
                                                    // and 2024-12-31 does not.
                                                    if (((FarbEintrag.m_WertObenEinschliessen) && (DR == Ende)) 
                                                    ||  ((FarbEintrag.m_WertUntenEinschliessen) && (DR == Anfang)) 
                                                    || ((DR < Ende) && (DR > Anfang)))
                                                    {
                                                        // Schema type "Zeile" colours the whole row and
                                                        // raises m_fgZeilenSchemaVorhanden; every other type
                                                        // colours only the cell of the matched column.
                                                        if (Schema.m_Art == "Zeile")
                                                        {
                                                            dataGridView1.Rows[i].DefaultCellStyle.BackColor = FarbEintrag.m_Farbe;
                                                            m_fgZeilenSchemaVorhanden = true;
                                                        }
                                                        else
                                                        {
                                                            dataGridView1.Rows[i].Cells[Spaltenindex].Style.BackColor = FarbEintrag.m_Farbe;
                                                        }                                                        

                                                        break;
                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                continue;
                                            }
                                        }
                                        else if (FarbEintrag.m_WertArt == "Zahl")
                                        {
                                            try
                                            {
                                                // Number rules parse the displayed text;
                                                // double.MinValue is treated as unreadable, and the
                                                // cell is then left alone by this entry.
                                                double Wert = DoubleAusString(dataGridView1.Rows[i].Cells[Spaltenindex].FormattedValue.ToString().Trim());

                                                if (Wert != double.MinValue)
                                                {
                                                    string Oben = FarbEintrag.m_WertOben.Trim();
                                                    double Ende = string.IsNullOrWhiteSpace(Oben) ? double.MaxValue : DoubleAusString(Oben, double.MaxValue);

                                                    string Unten = FarbEintrag.m_WertUnten.Trim();
                                                    double Anfang = string.IsNullOrWhiteSpace(Unten) ? double.MinValue : DoubleAusString(Unten, double.MinValue);

                                                    // Same test as for dates. With WertUnten "10"
                                                    // included and WertOben "20" excluded, 10 and 15
                                                    // match, while 20 and 9.5 do not.
                                                    if (((FarbEintrag.m_WertObenEinschliessen) && (Wert == Ende)) 
                                                    || ((FarbEintrag.m_WertUntenEinschliessen) && (Wert == Anfang)) 
                                                    || ((Wert < Ende) && (Wert > Anfang)))
                                                    {
                                                        if (Schema.m_Art == "Zeile")
                                                        {
                                                            dataGridView1.Rows[i].DefaultCellStyle.BackColor = FarbEintrag.m_Farbe;
                                                            m_fgZeilenSchemaVorhanden = true;
                                                        }
                                                        else
                                                        {
                                                            dataGridView1.Rows[i].Cells[Spaltenindex].Style.BackColor = FarbEintrag.m_Farbe;
                                                        }                                                        

                                                        break;
                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            try
                                            {
                                                // Text rules: WertUnten is the search text, and its
                                                // include flag chooses between a substring test
                                                // (true) and an exact comparison (false); both
                                                // ignore case.
                                                string Wert = dataGridView1.Rows[i].Cells[Spaltenindex].FormattedValue.ToString().Trim();
                                                string Suchtext = FarbEintrag.m_WertUnten.Trim();
                                                bool fgLike = FarbEintrag.m_WertUntenEinschliessen;

                                                // Only when WertUnten is blank does WertOben, with
                                                // its own flag, serve as the search text. Entries
                                                // from the standard table have both bounds blank and
                                                // flags true, so their search text is empty and the
                                                // substring test matches every cell.
                                                if (string.IsNullOrWhiteSpace(Suchtext))
                                                {
                                                    // Zweite Vergleichsmöglichkeit in Oben
                                                    Suchtext = FarbEintrag.m_WertOben.Trim();
                                                    fgLike = FarbEintrag.m_WertObenEinschliessen;
                                                }

                                                if (fgLike)
                                                {
                                                    // Substring test in upper case: search text "ab"
                                                    // matches "Xabc" and "AB-1".
                                                    if (Wert.ToUpper().Contains(Suchtext.ToUpper()))
                                                    {
                                                        if (Schema.m_Art == "Zeile")
                                                        {
                                                            dataGridView1.Rows[i].DefaultCellStyle.BackColor = FarbEintrag.m_Farbe;
                                                            m_fgZeilenSchemaVorhanden = true;
                                                        }
                                                        else
                                                        {
                                                            dataGridView1.Rows[i].Cells[Spaltenindex].Style.BackColor = FarbEintrag.m_Farbe;
                                                        }                                                        

                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    // Exact test in upper case after trimming: search
                                                    // text "ok" matches "OK" but not "OK!".
                                                    if (Wert.ToUpper() == Suchtext.ToUpper())
                                                    {
                                                        if (Schema.m_Art == "Zeile")
                                                        {
                                                            dataGridView1.Rows[i].DefaultCellStyle.BackColor = FarbEintrag.m_Farbe;
                                                            m_fgZeilenSchemaVorhanden = true;
                                                        }
                                                        else
                                                        {
                                                            dataGridView1.Rows[i].Cells[Spaltenindex].Style.BackColor = FarbEintrag.m_Farbe;
                                                        }                                                        

                                                        break;
                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                // An exception while testing one entry moves on to
                                                // the next entry for the same cell.
                                                continue;
                                            }

                                        }
                                    }
                                }
                            }
                            
                        }
                    }
                }

                // Runs only when the loops above finished without an exception reaching the outer
                // catch.
                SetzeButtonTooltips();                   
            }
            catch (Exception)
            {
            }

            // Reached both after success and after a swallowed exception, so callers cannot tell
            // the two apart from the result.
            return true;
        }
        #endregion
    }
}
