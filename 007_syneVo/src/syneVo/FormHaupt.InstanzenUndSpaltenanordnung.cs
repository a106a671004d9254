/*
 * Extends the main form with grid and window actions. A colour cell's "r,g,b" or HTML text is
 * edited through a ColorDialog, and helpers turn text into int, double, bool or DateTime with
 * fallback values. Right-click and tree-node selections start further program instances, either
 * for a table or record or as linked detail tables. Those linked instances get the port of a
 * lazily created loopback publisher socket, and their process ids are recorded per table. Column
 * layouts are built from a stored layout or from the grid's current columns, written per field
 * inside one database transaction, listed in the layouts menu and applied to the grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SYVELIO;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using NetMQ;
using NetMQ.Sockets;
using Newtonsoft.Json.Linq;
using cvBRIDETEC;
using static System.Environment;
using static System.String;

namespace syneVo
{
    public partial class FormHaupt : Form
    {
        /// <summary>
        /// Round-trips the text of dataGridView1's current cell through a ColorDialog. It expects a
        /// current cell whose value is not null, because Value.ToString() is called directly.
        /// Whatever the input format was, an accepted dialog always stores decimal "R,G,B" text.
        /// </summary>
        private void btnFarbEditor_Click(object sender, EventArgs e)
        {
            // Aktuelle Zelle holen

            // Wert der Zelle abgreifen (Str)
            DataGridViewCell aktuelleZelle = dataGridView1.CurrentCell;
            string zText = aktuelleZelle.Value.ToString();

            // Daraus Color machen
            Color zeichenfarbe = Color.White;
            // Besides trimming, every inner space is removed, so " 10, 20, 30 " becomes
            // "10,20,30". This cleaned text is also what a cancelled dialog writes back.
            zText = zText.Trim().Replace(" ", ""); // Leerzeichen raus wg. Datenmigration

            // Any comma selects the RGB path. Other text goes to ColorTranslator.FromHtml, which
            // reads forms such as "#FF8000" or known colour names and throws on text it cannot
            // read.
            if (zText.Contains(","))
            {
                // RGB 
                string[] rgbText = zText.Split(',');

                // At least three parts are needed. "10,20" gives Transparent, and extra parts
                // beyond the third are ignored.
                int r = IntAusString(rgbText[0]);
                // Split on a string that contains a comma yields at least two parts, so index 1
                // always exists. Only the third part needs a length check.
                int g = IntAusString(rgbText[1]);
                // int.MinValue is the same sentinel IntAusString returns for unreadable parts, so
                // a missing blue part fails the range check below just like a bad one.
                int b = rgbText.Length > 2 ? IntAusString(rgbText[2]) : int.MinValue;

                // A part that cannot be parsed or lies outside 0..255, for example "300,0,0", makes
                // the colour Transparent.
                if (r >= 0 && r <= 255 && g >= 0 && g <= 255 && b >= 0 && b <= 255)
                {
                    // FromArgb with three arguments gives a fully opaque colour. For example,
                    // "255,128,0" becomes alpha 255, red 255, green 128, blue 0.
                    zeichenfarbe = Color.FromArgb(r, g, b);
                }
                else
                {
                    zeichenfarbe = Color.Transparent;
                }
            }
            else
            {
                // Html-HexCode
                zeichenfarbe = ColorTranslator.FromHtml(zText);
            }

            // Color an den ColorDialog übergeben

            ColorDialog myDialog = new ColorDialog();
            // The dialog opens with the parsed colour preselected. After a Transparent result,
            // only its RGB parts can show, since the dialog has no alpha.
            myDialog.Color = zeichenfarbe;

            // Ausgewählte Color wird an den Wert der Zelle zurückgegeben und als RGB ausgegeben

            if (myDialog.ShowDialog() == DialogResult.OK)
            {
                // Only the R, G and B bytes are kept. Choosing pure red stores "255,0,0", even
                // when the cell held "#FF0000" before.
                aktuelleZelle.Value = myDialog.Color.R.ToString() + ","
                                      + myDialog.Color.G.ToString() + ","
                                      + myDialog.Color.B.ToString();
                // Makes the cell's edit display show the new value while the cell is still being
                // edited.
                dataGridView1.RefreshEdit();
            }
            else
            {
                // Wenn Dialog abgebrochen, dann wird der aktuelle Wert herausgeschrieben, um RGB Einträge als solche zu erhalten
                aktuelleZelle.Value = zText;
            }
        }

        /// <summary>
        ///     wandelt einen string in einen int Wert um
        /// </summary>
        /// <param name="s">der auszuwertende string</param>
        /// <returns>der ermittelte int Wert, Int32.MinValue, wenn keiner ermittelt werden kann</returns>
        private int IntAusString(string s)
        {
            // int.MinValue marks "no value", so callers can tell a real 0 apart from a failed
            // parse. s must not be null, since Trim is called on it.
            int i = int.MinValue;
            if (!IsNullOrEmpty(s.Trim()))
            {
                // Int32.TryParse with default styles accepts surrounding white space, so " 42 "
                // gives 42, while "4.2" or "abc" fail.
                if (!Int32.TryParse(s, out i))
                {
                    // On failure TryParse has already set i to 0, so the sentinel has to be set
                    // again. Without this, an unreadable string would return 0.
                    i = int.MinValue;
                }
            }
            return i;
        }

        /// <summary>
        ///     wandelt einen string in einen double Wert um
        /// </summary>
        /// <param name="s">der auszuwertende string</param>
        /// <returns>der ermittelte double Wert, Double.MinValue wenn kein Wert ermittelt werden kann</returns>
        private double DoubleAusString(string s)
        {
            // Same scheme as IntAusString, with double.MinValue as the "no value" marker. Parsing
            // uses the current culture, so under a German culture "1,5" reads as 1.5.
            double d = double.MinValue;
            if (!IsNullOrEmpty(s.Trim()))
            {
                if (!Double.TryParse(s, out d))
                {
                    // Failed TryParse leaves d at 0, so the marker is restored here.
                    d = double.MinValue;
                }
            }
            return d;
        }

        /// <summary>
        ///     wandelt einen string in einen double Wert um
        /// </summary>
        /// <param name="s">der auszuwertende string</param>
        /// <param name="Referenz">bei Umwandlungsfehler und bei leerem String zurückzugebender Wert</param>
        /// <returns>der ermittelte double Wert, Bei leerem String oder nicht nicht erfolgreicher Umwandlung wird Referenz übergeben</returns>
        private double DoubleAusString(string s, double Referenz)
        {
            // The caller picks the fallback. For example, DoubleAusString("", 100) and
            // DoubleAusString("x", 100) both return 100, and "2,5" under a German culture returns
            // 2.5.
            double d = Referenz;
            if (!IsNullOrEmpty(s.Trim()))
            {
                if (!Double.TryParse(s, out d))
                {
                    // Needed because TryParse overwrote d with 0 on failure.
                    d = Referenz;
                }
            }
            return d;
        }

        /// <summary>
        ///     wandelt einen string in einen bool Wert um
        /// </summary>
        /// <param name="s">der auszuwertende string</param>
        /// <returns>der ermittelte bool Wert, false wenn kein bool Wert ermittelt werden konnte</returns>
        private bool BoolAusString(string s)
        {
            // Only text that Boolean.TryParse accepts can give true: "true" in any letter case,
            // optionally padded with white space. "1", "ja" or "yes" all give false.
            bool b = false;
            if (!IsNullOrEmpty(s.Trim()))
            {
                // The return value is ignored on purpose: a failed parse sets b to false, which is
                // already the wanted default.
                Boolean.TryParse(s, out b);
            }
            return b;
        }

        /// <summary>
        ///     wandelt einen string in einen DateTime Wert um
        /// </summary>
        /// <param name="s">der auszuwertende string</param>
        /// <returns>der ermittelte DateTime Wert, DateTime.MinValue wenn kein Wert ermittelt werden konnte</returns>
        private DateTime DateTimeAusString(string s)
        {
            // There is no empty check here. DateTime.TryParse fails on null or empty text and then
            // sets dt to DateTime.MinValue, which is the documented result. Parsing follows the
            // current culture.
            DateTime dt = DateTime.MinValue;
            // Success or failure does not matter: on failure TryParse itself writes
            // DateTime.MinValue.
            DateTime.TryParse(s, out dt);
            return dt;
        }

        /// <summary>
        ///     wandelt einen string in einen DateTime Wert um
        /// </summary>
        /// <param name="s">der auszuwertende string</param>
        /// <param name="Referenz">bei Umwandlungsfehler und bei leerem String zurückzugebender Wert</param>
        /// <returns>der ermittelte DateTime Wert, bei leerem String oder nicht nicht erfolgreicher Umwandlung wird Referenz übergeben</returns>
        private DateTime DateTimeAusString(string s, DateTime Referenz)
        {
            // Like the one-argument overload, but a failed parse returns Referenz. Null or empty s
            // also fail TryParse and so give Referenz.
            DateTime dt = Referenz;
            if (!DateTime.TryParse(s, out dt))
            {
                // Replaces the DateTime.MinValue that a failed TryParse wrote into dt.
                dt = Referenz;
            }
            return dt;
        }

        /// <summary>
        /// Starts a new program instance that opens the table, and optionally the record, named in
        /// the row picked by the last right-click. m_TabellenInfo names the grid fields that hold
        /// these values. Each field is resolved to a grid column by matching the column header
        /// against the field's name or alias. The new process is started without waiting for it.
        /// </summary>
        private void geheZuDatensatzToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The index comes from dataGridView1_MouseDown. It is -1 after a non-right click or a
            // right click outside the data rows, such as on the header row.
            if (m_GewaehlterDatensatzIndex == -1)
            {
                MeldungsFenster.Zeigen(Format(m_Dol.Ueb("UDV", "Index des Datensatzes konnte nicht ermittelt werden!")));
                return;
            }

            if (IsNullOrWhiteSpace(m_TabellenInfo.GeheZuTabelleFeld))
            {
                MeldungsFenster.Zeigen(Format(m_Dol.Ueb("UDV", "Parameter 'GeheZuTabelleFeld' nicht gesetzt!")));
                return;
            }

            // The record field is optional. Without it, only the table is passed to the new
            // instance.
            bool mitDatensatz = !IsNullOrWhiteSpace(m_TabellenInfo.GeheZuDatensatzFeld);

            // m_MapFeldInfo is indexed with the configured field name. An unknown name gives null,
            // and the later message access to finfoTabelle.Name fails.
            FeldInfo finfoTabelle = (FeldInfo) m_MapFeldInfo[m_TabellenInfo.GeheZuTabelleFeld];
            FeldInfo finfoDatensatz = mitDatensatz ? (FeldInfo) m_MapFeldInfo[m_TabellenInfo.GeheZuDatensatzFeld] : null;
            int spalteTabelle = -1;
            int spalteDatensatz = -1;
            // Scanning stops as soon as every needed column is found. When no header matches, the
            // index stays -1 and a message is shown below.
            foreach (DataGridViewColumn spalte in m_DataGrid.Columns)
            {
                if (finfoTabelle != null)
                {
                    if (spalte.HeaderText == finfoTabelle.Name || spalte.HeaderText == finfoTabelle.FeldAlias)
                    {
                        spalteTabelle = spalte.Index;
                    }
                }

                if (finfoDatensatz != null)
                {
                    if (spalte.HeaderText == finfoDatensatz.Name || spalte.HeaderText == finfoDatensatz.FeldAlias)
                    {
                        spalteDatensatz = spalte.Index;
                    }
                }

                if (mitDatensatz)
                {
                    if (spalteTabelle != -1 && spalteDatensatz != -1) break;
                }
                else
                {
                    if (spalteTabelle != -1) break;
                }
            }

            if (spalteTabelle == -1)
            {
                MeldungsFenster.Zeigen(Format(m_Dol.Ueb("UDV", "kann Spalte '{0}' nicht finden!"), m_Dol.Ueb("UDV", finfoTabelle.Name)));
                return;
            }

            if (mitDatensatz)
            {
                if (spalteDatensatz == -1)
                {
                    MeldungsFenster.Zeigen(Format(m_Dol.Ueb("UDV", "kann Spalte '{0}' nicht finden!"), m_Dol.Ueb("UDV", finfoDatensatz.Name)));
                    return;
                }

                // FormattedValue is the text as shown in the grid, trimmed. If either value is
                // blank, nothing is started and no message is shown.
                string tabelle = m_DataGrid.Rows[m_GewaehlterDatensatzIndex].Cells[spalteTabelle].FormattedValue.ToString().Trim();
                string datensatz = m_DataGrid.Rows[m_GewaehlterDatensatzIndex].Cells[spalteDatensatz].FormattedValue.ToString().Trim();

                if (!IsNullOrWhiteSpace(tabelle) && !IsNullOrWhiteSpace(datensatz))
                {
                    // For table "Artikel" and record "42", the existing parameters are followed by
                    // /T "Artikel" /D "42". The quotes keep values that contain spaces together.
                    string args = m_Kommandozeilenparameter + " /T \"" + tabelle + "\" /D \"" + datensatz + "\"";
                    System.Diagnostics.Process.Start(m_ProgrammPfad, args);
                }
            }
            else
            {
                string tabelle = m_DataGrid.Rows[m_GewaehlterDatensatzIndex].Cells[spalteTabelle].FormattedValue.ToString().Trim();

                if (!IsNullOrWhiteSpace(tabelle))
                {
                    string args = m_Kommandozeilenparameter + " /T \"" + tabelle + "\"";
                    System.Diagnostics.Process.Start(m_ProgrammPfad, args);
                }
            }
        }

        /// <summary>
        /// DebuggerStepThrough makes the debugger step over this handler, which runs on every mouse
        /// press over the grid.
        /// </summary>
        [DebuggerStepThrough]
        private void dataGridView1_MouseDown(object sender, MouseEventArgs e)
        {
            // Only a right click records a row, which the context-menu commands then read. Any
            // other button clears the selection to -1, so a stale row is never used.
            if (e.Button == MouseButtons.Right)
            {
                DataGridView.HitTestInfo hitTest =
                    dataGridView1.HitTest(e.X, e.Y);
                if (hitTest != null)
                {
                    // A hit outside any data row reports RowIndex -1, which
                    // geheZuDatensatzToolStripMenuItem_Click rejects.
                    m_GewaehlterDatensatzIndex = hitTest.RowIndex;
                }
                else
                {
                    m_GewaehlterDatensatzIndex = -1;
                }
            }
            else
            {
                m_GewaehlterDatensatzIndex = -1;
            }
        }

        /// <summary>
        /// Shows the dialog for saved linked-table constellations modally and starts the chosen one
        /// only when it closes with OK.
        /// </summary>
        private void LadeGespeicherteKonfigurationen(object sender, EventArgs e)
        {
            FormVerknuepfteUdvInstanzen verknuepfteUdvKonstellationen = new FormVerknuepfteUdvInstanzen(this);

            if (verknuepfteUdvKonstellationen.ShowDialog() == DialogResult.OK)
            {
                StarteVerknuepfteUdvInstanzen(verknuepfteUdvKonstellationen.AusgewaehlteKonfiguration);
            }
        }

        /// <summary>
        /// Starts a saved constellation by its name. The master row supplies the layout name and
        /// this window's position. Each detail row then starts one child instance, ordered by
        /// window x and then y. Each child gets the publisher port, the master table id, its own
        /// table id and its window geometry on the command line. A failed query or an unknown name
        /// returns without showing a message.
        /// </summary>
        private void StarteVerknuepfteUdvInstanzen(string konstellation)
        {
            if (IsNullOrEmpty(konstellation))
            {
                return;
            }

            string sql = $@"
SELECT
  id, 
  id_mastertabelle,
  mastertabelle_spaltenkonfiguration,
  mastertabelle_fenster_x,
  mastertabelle_fenster_y,
  mastertabelle_fenster_breite,
  mastertabelle_fenster_hoehe,
  mastertabelle_fenster_maximiert
FROM
  t_verknuepfte_tabellen_konstellationen
WHERE
  name = '{konstellation.AlsTextFuerSql()}' ";

            if (!m_DBPara.SQLAbfrage(sql))
            {
                return;
            }

            int konstellationId;
            string idTabelleMaster;
            using (DbDataReader rdr = m_DBPara.Reader)
            {
                // Only the first row is used. With no row, the method ends before any window is
                // moved or process started.
                if (!rdr.Read())
                {
                    return;
                }

                konstellationId = rdr.GetInt32(rdr.GetOrdinal("id"));
                idTabelleMaster = rdr.GetString(rdr.GetOrdinal("id_mastertabelle"));
                // A NULL layout column becomes an empty string, so m_AufrufSpaltenkonfig is never
                // null after this.
                m_AufrufSpaltenkonfig = rdr.IsDBNull(rdr.GetOrdinal("mastertabelle_spaltenkonfiguration")) ? Empty : rdr.GetString(rdr.GetOrdinal("mastertabelle_spaltenkonfiguration"));
                int masterX = rdr.GetInt32(rdr.GetOrdinal("mastertabelle_fenster_x"));
                int masterY = rdr.GetInt32(rdr.GetOrdinal("mastertabelle_fenster_y"));
                int masterBreite = rdr.GetInt32(rdr.GetOrdinal("mastertabelle_fenster_breite"));
                int masterHoehe = rdr.GetInt32(rdr.GetOrdinal("mastertabelle_fenster_hoehe"));
                bool masterMaximiert = rdr.GetBoolean(rdr.GetOrdinal("mastertabelle_fenster_maximiert"));

                // UDV-Hauptfenster entsprechend Verknüpfungs-Konfiguration positionieren
                FensterHelfer.SetzeFensterposition(masterX, masterY, masterBreite, masterHoehe, masterMaximiert, 0);
            }

            // The id is an int read from the database and is placed directly into the SQL text.
            sql = $@"
SELECT
  id_detailtabelle,
  detailtabelle_spaltenkonfiguration,
  detailtabelle_fenster_x,
  detailtabelle_fenster_y,
  detailtabelle_fenster_breite,
  detailtabelle_fenster_hoehe,
  detailtabelle_fenster_maximiert
FROM
  t_verknuepfte_tabellen_konstellationen_detailtabellen
WHERE
  id_konstellation = {konstellationId}
ORDER BY
  detailtabelle_fenster_x, 
  detailtabelle_fenster_y ";

            if (!m_DBPara.SQLAbfrage(sql))
            {
                return;
            }

            using (DbDataReader rdr = m_DBPara.Reader)
            {
                try
                {
                    while (rdr.Read())
                    {
                        string idTabelleDetail = rdr.GetString(rdr.GetOrdinal("id_detailtabelle"));
                        string spaltenkonfiguration = rdr.IsDBNull(rdr.GetOrdinal("detailtabelle_spaltenkonfiguration")) ? Empty : rdr.GetString(rdr.GetOrdinal("detailtabelle_spaltenkonfiguration"));
                        if (!IsNullOrEmpty(spaltenkonfiguration))
                        {
                            spaltenkonfiguration = $@" /SK ""{spaltenkonfiguration}""";
                        }

                        int x = rdr.GetInt32(rdr.GetOrdinal("detailtabelle_fenster_x"));
                        int y = rdr.GetInt32(rdr.GetOrdinal("detailtabelle_fenster_y"));
                        int breite = rdr.GetInt32(rdr.GetOrdinal("detailtabelle_fenster_breite"));
                        int hoehe = rdr.GetInt32(rdr.GetOrdinal("detailtabelle_fenster_hoehe"));
                        bool maximiert = rdr.GetBoolean(rdr.GetOrdinal("detailtabelle_fenster_maximiert"));

                        // The socket, KommunikationsPort and both collections are created together
                        // in InitialisiereKommunikationZwischenUdvInstanzen. This check therefore
                        // has to come before _detailTabellen.Add and before the port is used in
                        // the arguments.
                        if (_publisherSocket == null)
                        {
                            InitialisiereKommunikationZwischenUdvInstanzen();
                        }

                        // _detailTabellen is a set, so a table listed twice in the constellation
                        // is stored once.
                        _detailTabellen.Add(idTabelleDetail);

                        // An open wait form is closed and a new one shown for each detail, so the
                        // caption and description always name the table being started.
                        if (SplashScreenManager.IsSplashFormVisible)
                        {
                            SplashScreenManager.CloseWaitForm();
                        }

                        SplashScreenManager.ShowWaitForm();
                        SplashScreenManager.SetWaitFormCaption("Starte verknüpfte UDV-Instanzen");
                        SplashScreenManager.SetWaitFormDescription($@"""{idTabelleDetail}"" wird gestartet...");

                        // Geometry is passed as one comma-separated value. For x=0, y=0, width
                        // 800, height 600 and not maximised it reads "0,0,800,600,False".
                        string args2 = $@"{x},{y},{breite},{hoehe},{maximiert}";
                        // /KP carries the publisher port, /MT the master table id, /T the detail
                        // table and /L the geometry. Quoted values keep ids that contain spaces
                        // intact.
                        string args = $@"{m_Kommandozeilenparameter} /KP {KommunikationsPort} /MT ""{idTabelleMaster}"" /T ""{idTabelleDetail}"" /L ""{args2}""";

                        using (Process p = Process.Start(m_ProgrammPfad, args))
                        {
                            // Waits up to 30 s for the child's idle message loop, so the next child
                            // starts only after the previous one is up and the wait form stays in
                            // order (Mono knows no input idle and returns at once).
                            p.WaitForInputIdle(30000);
                            // Disposing the Process object only releases the handle; the child
                            // keeps running. A detail id that appears twice keeps the process id
                            // of the later start.
                            _abhaengigeUdvInstanzen[idTabelleDetail] = p.Id;
                        }
                    }
                }
                finally
                {
                    // Runs even when reading a row or starting a process throws, so the wait form
                    // never stays open.
                    if (SplashScreenManager.IsSplashFormVisible)
                    {
                        SplashScreenManager.CloseWaitForm();
                    }
                }
            }

            // Falls ein Vorgänger-Instanz der Detailtabelle angezeigt wird, dann den Baum neuaufbauen,
            // um das markieren der Tabelle als Detail im Tabellenbaum zu aktualisieren
            if (m_TabellenInfo.Id != idTabelleMaster)
            {
                BaumTabellenAufbauen(idTabelleMaster);
            }
        }

        private void InitialisiereKommunikationZwischenUdvInstanzen()
        {
            if (_publisherSocket != null)
            {
                return;
            }

            _publisherSocket = new PublisherSocket();
            KommunikationsPort = _publisherSocket.BindRandomPort("tcp://127.0.0.1");
            _detailTabellen = new HashSet<string>();
            _abhaengigeUdvInstanzen = new Dictionary<string, int>();
        }

        /// <summary>
        /// Serves two tree context-menu entries, told apart by the sender's Name. The linked entry
        /// starts a child that knows this instance as master (/KP, /MT) and records it. The other
        /// entry starts an independent instance with only /T.
        /// </summary>
        private void TabelleOeffnenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_GewaehlteTabelle == null)
            {
                return;
            }

            // The node's Tag is expected to hold a BaumKnotenInfo. The selection is cleared right
            // after it is read, so a repeated click without a new selection returns at the null
            // check above.
            BaumKnotenInfo knotenInfo = (BaumKnotenInfo)m_GewaehlteTabelle.Tag;
            m_GewaehlteTabelle = null;
            if (!IsNullOrWhiteSpace(knotenInfo.Tabelle))
            {
                // Bei Verknüpften Tabellen unterstützt Anzeige in derselben Instanz aktuell nicht die
                // Kommunikation zwischen Tabellen von Different Kundenverzeichnissn/UDV-Instanzen
                // und blockiert daher die Anzeige in derselben Instanz
                if (((ToolStripMenuItem)sender).Name == "verknuepfteTabelleOeffnenTsmi")
                {
                    if (_publisherSocket == null)
                    {
                        InitialisiereKommunikationZwischenUdvInstanzen();
                    }

                    // The table is recorded before the process starts, so it is in the set even if
                    // starting fails.
                    _detailTabellen.Add(knotenInfo.Tabelle);

                    // The current table's id becomes the child's master (/MT). Unlike the
                    // constellation path, no window geometry is passed and the code does not wait
                    // for the child to become idle.
                    string args = $@"{m_Kommandozeilenparameter} /KP {KommunikationsPort} /MT ""{m_TabellenInfo.Id}"" /T ""{knotenInfo.Tabelle}""";

                    using (Process p = Process.Start(m_ProgrammPfad, args))
                    {
                        // A table already in the map gets the newer process id.
                        _abhaengigeUdvInstanzen[knotenInfo.Tabelle] = p.Id;
                    }
                }
                else
                {
                    string args = m_Kommandozeilenparameter + " /T \"" + knotenInfo.Tabelle + "\"";
                    System.Diagnostics.Process.Start(m_ProgrammPfad, args);
                }
            }
        }

        /// <summary>
        /// Keeps at most one table-level document window: a new one is created only when none
        /// exists or the existing one reports that it is closed.
        /// </summary>
        private void bnTabellenDokumente_Click(object sender, EventArgs e)
        {
            if (m_FormReferenzDoku == null || !m_FormReferenzDoku.m_fgFormGeoeffnet)
            {
                m_FormReferenzDoku = new FormDokuVwg(this, DokumentenEbene.Tabelle);
                m_FormReferenzDoku.Show();
            }
        }

        /// <summary>
        /// Counts the reference documents stored for the current table and shows the count in the
        /// toolbar button's tooltip and icon. m_fgDokuAlternativ picks which document database is
        /// queried. It returns false only when the query fails. With no main document database
        /// configured and no alternative, nothing is queried and the button shows 0 documents.
        /// </summary>
        private bool TabellenDoksVorhanden()
        {
            // Rows match when the path is exactly "[Tabelle: <id>]" and the file name starts with
            // "Referenzdokument:". For table id "Kunden" the path compared is "[Tabelle: Kunden]".
            string Deskriptoren =
                Format(
                    "SELECT count(*) as Anzahl FROM T_Dokumente WHERE UDVBezeichnerPfad = '[Tabelle: {0}]' AND DateiName LIKE 'Referenzdokument:%'",
                    m_TabellenInfo.Id?.AlsTextFuerSql());
            if (!m_fgDokuAlternativ)
            {
                if (m_DokuVwgMdb != "" && !m_DBDoku.SQLAbfrage(Deskriptoren))
                {
                    return false;
                }
            }
            else if (!m_DBDokuAlternativ.SQLAbfrage(Deskriptoren))
            {
                return false;
            }
            long Anzahl = 0;
            if (!m_fgDokuAlternativ)
            {
                if (m_DokuVwgMdb != "" && m_DBDoku.Reader.Read())
                {
                    // The reader is closed only after a row was read. With no row, Anzahl stays 0.
                    Anzahl = Convert.ToInt32(m_DBDoku.Reader["Anzahl"]);
                    m_DBDoku.Reader.Close();
                }
            }
            else
            {
                if (m_DBDokuAlternativ.Reader.Read())
                {
                    Anzahl = Convert.ToInt32(m_DBDokuAlternativ.Reader["Anzahl"]);
                    m_DBDokuAlternativ.Reader.Close();
                }
            }
            // Exactly 1 gets the singular text. Every other count, including 0, uses the "{0}
            // Dokumente" pattern.
            if (Anzahl == 1)
            {
                bnTabellenDokumente.ToolTipText = m_Dol.Ueb("UDV", "1 Dokument");
            }
            else
            {
                bnTabellenDokumente.ToolTipText = Format(m_Dol.Ueb("UDV", "{0} Dokumente"), Anzahl);
            }
            // The icon depends only on whether the count is zero, so any count from 1 up shows the
            // same icon.
            if (Anzahl == 0)
            {
                bnTabellenDokumente.Image = Properties.Resources.DokusKeine16x16;
            }
            else
            {
                bnTabellenDokumente.Image = Properties.Resources.DokusVorhanden16x16;
            }
            return true;
        }

        private void verwaltenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Managing layouts is handed to Spaltenfunktionen, which gets this form to work on.
            var spf = new QuataNia.Spaltenfunktionen(this);
            spf.SpaltenanordnungenVerwalten();
        }

        /// <summary>
        /// Adds a layout either as a copy of a given one or as a snapshot of dataGridView1's
        /// columns (alias, width, display order, visibility). It then saves the layout for the
        /// current user and rebuilds the layouts menu. Only a snapshot is applied right away.
        /// </summary>
        public void SpaltenanordnungEinfuegenAlt(Spaltenanordnung Anordnung, string NameAnordnung, bool fgStartAnordnung)
        {
            var tmpAnordnung = new Spaltenanordnung();
            tmpAnordnung.m_fgIstStartAnordnung = fgStartAnordnung;
            tmpAnordnung.m_Name = NameAnordnung;
            if (Anordnung != null)
            {
                foreach (Feldkonfig fc in Anordnung.m_Felder)
                {
                    // FeldkonfigKopie gives the new layout its own field entries, so later edits
                    // do not affect the source layout's list.
                    Feldkonfig ffc = FeldkonfigKopie(fc);
                    tmpAnordnung.m_Felder.Add(ffc);
                }
            }
            else
            {
                foreach (DataGridViewColumn SpalteAusgabe in dataGridView1.Columns)
                {
                    var tmpSpalteAusgabe = new Feldkonfig();
                    tmpSpalteAusgabe.m_FeldAlias = SpalteAusgabe.HeaderText;
                    tmpSpalteAusgabe.m_Width = SpalteAusgabe.Width;
                    tmpSpalteAusgabe.m_DisplayIndex = SpalteAusgabe.DisplayIndex;
                    tmpSpalteAusgabe.m_Visible = SpalteAusgabe.Visible;
                    tmpAnordnung.m_Felder.Add(tmpSpalteAusgabe);
                }
            }
            m_Spaltenanordnungen.Add(tmpAnordnung);
            // The field is replaced with a new list sorted by name, so callers holding the old
            // list reference do not see the sort.
            m_Spaltenanordnungen = m_Spaltenanordnungen.OrderBy(o => o.m_Name).ToList();
            // Passing null as user saves for UserName and also maintains the start-layout record.
            SpaltenanordnungSpeichern(tmpAnordnung, null);
            var tmpSADropDowns = new List<ToolStripMenuItem>();
            foreach (ToolStripItem tmpItem in spaltenanordnungenToolStripMenuItem.DropDownItems)
            {
                if (tmpItem.Name != "verwaltenToolStripMenuItem" && tmpItem.Name != "toolStripSeparatorSpalten" &&
                    tmpItem.GetType() == typeof(ToolStripMenuItem))
                {
                    tmpSADropDowns.Add((ToolStripMenuItem)tmpItem);
                }
            }
            var SpaltenanordnungEinsTsmi = new ToolStripMenuItem();
            // The name is numbered after the existing layout items. With three present, the new
            // one is "SpaltenToolStripItem4".
            SpaltenanordnungEinsTsmi.Name = "SpaltenToolStripItem" + (tmpSADropDowns.Count + 1).ToString();
            SpaltenanordnungEinsTsmi.Text = tmpAnordnung.m_Name;
            // The local function captures this menu item and this layout object, so each entry
            // applies exactly the layout it was made for.
            void Tsmi_Click(object o_s, EventArgs e_a)
            {
                if (!AktuelleSpaltenanordnungSetzen(SpaltenanordnungEinsTsmi, tmpAnordnung))
                {
                    MeldungsFenster.Zeigen("Spaltenkonfiguration konnte nich angewendet werden!");
                }
            }
            SpaltenanordnungEinsTsmi.Click += Tsmi_Click;
            tmpSADropDowns.Add(SpaltenanordnungEinsTsmi);
            List<ToolStripMenuItem> liste1 = tmpSADropDowns.OrderBy(o => o.Text).ToList();
            // The menu is rebuilt in a fixed order: the manage entry, the separator, a
            // standard-view entry, then the layout entries sorted by text.
            spaltenanordnungenToolStripMenuItem.DropDownItems.Clear();
            spaltenanordnungenToolStripMenuItem.DropDownItems.Add(verwaltenToolStripMenuItem);
            spaltenanordnungenToolStripMenuItem.DropDownItems.Add(toolStripSeparatorSpalten);
            var StandardSichtTsmi = new ToolStripMenuItem();
            StandardSichtTsmi.Name = "SpaltenToolStripItemStandard";
            StandardSichtTsmi.Text = m_EintragStandardsicht;
            StandardSichtTsmi.Click += (o_s, e_a) => { StandardSichtAnwenden(); };
            spaltenanordnungenToolStripMenuItem.DropDownItems.Add(StandardSichtTsmi);
            foreach (ToolStripMenuItem tmpItem in liste1)
            {
                spaltenanordnungenToolStripMenuItem.DropDownItems.Add(tmpItem);
            }
            // Only a layout taken from the grid becomes current at once, since it already matches
            // what the grid shows.
            if (Anordnung == null)
            {
                AktuelleSpaltenanordnungSetzen(SpaltenanordnungEinsTsmi, tmpAnordnung);
            }
        }

        /// <summary>
        /// Newer way to add a layout. Unlike SpaltenanordnungEinfuegenAlt, it also copies field
        /// groups, reloads the layout list and menu after saving, and keeps the current layout
        /// marked.
        /// </summary>
        public void SpaltenanordnungEinfuegen(Spaltenanordnung Anordnung, string NameAnordnung, bool fgStartAnordnung)
        {
            var tmpAnordnung = new Spaltenanordnung();
            tmpAnordnung.m_fgIstStartAnordnung = fgStartAnordnung;
            tmpAnordnung.m_Name = NameAnordnung;

            if (Anordnung != null)
            {
                foreach (Feldkonfig fc in Anordnung.m_Felder)
                {
                    Feldkonfig ffc = FeldkonfigKopie(fc);
                    tmpAnordnung.m_Felder.Add(ffc);
                }
            }
            else
            {
                foreach (DataGridViewColumn SpalteAusgabe in dataGridView1.Columns)
                {
                    var tmpSpalteAusgabe = new Feldkonfig();
                    tmpSpalteAusgabe.m_FeldAlias = SpalteAusgabe.HeaderText;
                    tmpSpalteAusgabe.m_Width = SpalteAusgabe.Width;
                    tmpSpalteAusgabe.m_DisplayIndex = SpalteAusgabe.DisplayIndex;
                    tmpSpalteAusgabe.m_Visible = SpalteAusgabe.Visible;

                    // The first table field with the same alias supplies the group and group
                    // index. A column with no such field keeps Feldkonfig's defaults for both.
                    foreach (Feldkonfig fc in m_Tabellenfelder)
                    {
                        if (fc.m_FeldAlias == tmpSpalteAusgabe.m_FeldAlias)
                        {
                            tmpSpalteAusgabe.m_FeldGruppe = fc.m_FeldGruppe;
                            tmpSpalteAusgabe.m_GruppenIndex = fc.m_GruppenIndex;
                            break;
                        }
                    }

                    tmpAnordnung.m_Felder.Add(tmpSpalteAusgabe);
                }
            }

            // Saved before HoleSpaltenanordnungen runs, because the lookup by name further down
            // searches the reloaded m_Spaltenanordnungen for the new layout.
            SpaltenanordnungSpeichern(tmpAnordnung, null);

            // Only the copy's name is used afterwards, to find the matching object in the reloaded
            // list.
            Spaltenanordnung aktuelleFilteranordnung = SpaltenanordnungKopie(m_AktuelleSpaltenanordnung);

            HoleSpaltenanordnungen();

            SpaltenanordnungenMenuLaden();

            // SpaltenanordnungKopie Methode steht einer Referenzierung der bereitts geladenen Filteranordnungen entgegen,
            // daher werden Anordnungen aus der erneut geladenen Liste referenziert
            bool anordnungReferenziert = false;
            // With no current layout there is none to find again, so the loop can stop as soon as
            // the new one is found.
            bool aktuelleFilteranordnungReferenziert = aktuelleFilteranordnung == null;
            foreach (Spaltenanordnung anordnung in m_Spaltenanordnungen)
            {
                if (anordnung.m_Name == tmpAnordnung.m_Name)
                {
                    // From here on tmpAnordnung points to the reloaded object, so the menu entry
                    // marked below refers to the same instance as the list.
                    tmpAnordnung = anordnung;
                    anordnungReferenziert = true;
                }

                // Aktuelle Filteranordnung ermitteln
                if (aktuelleFilteranordnung != null && anordnung.m_Name == aktuelleFilteranordnung.m_Name)
                {
                    aktuelleFilteranordnung = anordnung;
                    aktuelleFilteranordnungReferenziert = true;
                }

                if (anordnungReferenziert && aktuelleFilteranordnungReferenziert)
                {
                    break;
                }
            }

            // Neue Spaltenanordnung als Aktuelle anzeigen, wenn UDV-Fenster über Einstellungen aufgerufen wird
            // (dann Anordnung == null)
            if (Anordnung == null)
            {
                // Layout entries are matched by their text, skipping the manage entry, the
                // separator and items of other types.
                foreach (ToolStripItem ts in spaltenanordnungenToolStripMenuItem.DropDownItems)
                {
                    // Nur für Spaltenanordnungen die Einträge markieren
                    if (ts.Name != "verwaltenToolStripMenuItem" && ts.Name != "toolStripSeparatorSpalten" &&
                        ts.GetType() == typeof(ToolStripMenuItem) &&
                        ts.Text == tmpAnordnung.m_Name)
                    {
                        AktuelleSpaltenanordnungSetzen((ToolStripMenuItem)ts, tmpAnordnung);
                        break;
                    }
                }
            }
            // Wenn Spaltenanordnung im Spaltenanordnungsdialog geändert wurde, dann die gewählte Filteranordnung markieren
            else
            {
                if (aktuelleFilteranordnung != null)
                {
                    bool filteranordnungGemerkt = false;
                    foreach (ToolStripItem ts in spaltenanordnungenToolStripMenuItem.DropDownItems)
                    {
                        // Nur für Spaltenanordnungen die Einträge markieren
                        if (ts.Name != "verwaltenToolStripMenuItem" && ts.Name != "toolStripSeparatorSpalten" &&
                            ts.GetType() == typeof(ToolStripMenuItem) &&
                            ts.Text == aktuelleFilteranordnung.m_Name)
                        {
                            AktuelleSpaltenanordnungSetzen((ToolStripMenuItem)ts, aktuelleFilteranordnung);
                            filteranordnungGemerkt = true;
                            break;
                        }
                    }

                    // If the previous current layout no longer has a menu entry, the current
                    // selection is cleared.
                    if (!filteranordnungGemerkt)
                    {
                        AktuelleSpaltenanordnungSetzen((ToolStripMenuItem)null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Applies a layout to dataGridView1. For each column, the first field entry with the same
        /// alias sets width, display position and visibility. Columns with no entry keep their
        /// settings. If a setter throws, that column's remaining settings are skipped and the next
        /// column is handled.
        /// </summary>
        public void SpaltenanordnungAnwenden(Spaltenanordnung Anordnung)
        {
            foreach (DataGridViewColumn SpalteAusgabe in dataGridView1.Columns)
            {
                foreach (Feldkonfig fc in Anordnung.m_Felder)
                {
                    if (SpalteAusgabe.HeaderText == fc.m_FeldAlias)
                    {
                        try
                        {
                            SpalteAusgabe.Width = (int)fc.m_Width;
                            SpalteAusgabe.DisplayIndex = fc.m_DisplayIndex;
                            SpalteAusgabe.Visible = fc.m_Visible;

                            // In the base version, fields flagged UnsichtbarBasisversion stay
                            // hidden whatever the layout says.
                            if (m_fgBasisVersion)
                            {
                                string feldname = "";
                                FeldNameAusAlias(fc.m_FeldAlias, ref feldname);
                                // The alias is first turned into a field name by FeldNameAusAlias.
                                // The "as" cast gives null for an unknown name, and then
                                // visibility stays as set above.
                                FeldInfo finfo = m_MapFeldInfo[feldname] as FeldInfo;
                                if (finfo != null && finfo.UnsichtbarBasisversion)
                                {
                                    SpalteAusgabe.Visible = false;
                                }
                            }

                            break;
                        }
                        catch
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes one row per field inside one transaction, so any failed statement rolls back
        /// every row already inserted and returns false. With Benutzer null the rows belong to
        /// UserName, and the start-layout record is also kept up to date. With an explicit user
        /// only the field rows are written. Error messages are switched off while it runs.
        /// </summary>
        public bool SpaltenanordnungSpeichern(Spaltenanordnung Anordnung, string Benutzer)
        {
            m_DBParaKunde.FehlerMeldungAusgeben = false;
            m_DBParaKunde.TransaktionBeginnen();
            foreach (Feldkonfig fc in Anordnung.m_Felder)
            {
                // Numbers and flags are formatted straight into the text. Width 120, position 3,
                // visible gives "..., 120, 3, True)".
                string SQL = Format(
                    "INSERT INTO T_Vwg_DataGrid_Spaltenanordnungen (AnmeldeName, TabellenId, Spaltenanordnung, FeldAlias, Width, DisplayIndex, Visible) VALUES('{0}', '{1}', '{2}', '{3}', {4}, {5}, {6})",
                    (Benutzer == null ? UserName : Benutzer)?.AlsTextFuerSql(), m_TabellenInfo.Id?.AlsTextFuerSql(), Anordnung.m_Name?.AlsTextFuerSql(), fc.m_FeldAlias?.AlsTextFuerSql(),
                    fc.m_Width, fc.m_DisplayIndex, fc.m_Visible);
                if (!m_DBParaKunde.SQLAktion(SQL))
                {
                    m_DBParaKunde.TransaktionAbbrechen();
                    return false;
                }
            }
            if (Benutzer == null)
            {
                if (Anordnung.m_fgIstStartAnordnung)
                {
                    // In this branch Benutzer is null, so the name written is always UserName. The
                    // old start record is deleted before the new one is inserted, leaving one
                    // record per user and table.
                    string SQL =
                        Format(
                            "DELETE FROM T_Vwg_DataGrid_Tabellenkonfiguration WHERE AnmeldeName = '{0}' AND TabellenId = '{1}'",
                            (Benutzer == null ? UserName : Benutzer)?.AlsTextFuerSql(), m_TabellenInfo.Id?.AlsTextFuerSql());
                    if (!m_DBParaKunde.SQLAktion(SQL))
                    {
                        m_DBParaKunde.TransaktionAbbrechen();
                        return false;
                    }
                    SQL =
                        Format(
                            "INSERT INTO T_Vwg_DataGrid_Tabellenkonfiguration (AnmeldeName, TabellenId, Startanordnung) VALUES('{0}', '{1}', '{2}')",
                            (Benutzer == null ? UserName : Benutzer)?.AlsTextFuerSql(), m_TabellenInfo.Id?.AlsTextFuerSql(), Anordnung.m_Name?.AlsTextFuerSql());
                    if (!m_DBParaKunde.SQLAktion(SQL))
                    {
                        m_DBParaKunde.TransaktionAbbrechen();
                        return false;
                    }
                }
                else
                {
                    // If no layout in m_Spaltenanordnungen is flagged as start, the stored start
                    // record is removed.
                    bool fgStartGesetzt = false;
                    foreach (Spaltenanordnung ts in m_Spaltenanordnungen)
                    {
                        if (ts.m_fgIstStartAnordnung)
                        {
                            fgStartGesetzt = true;
                            break;
                        }
                    }
                    if (!fgStartGesetzt)
                    {
                        string SQL =
                            Format(
                                "DELETE FROM T_Vwg_DataGrid_Tabellenkonfiguration WHERE AnmeldeName = '{0}' AND TabellenId = '{1}'",
                                (Benutzer == null ? UserName : Benutzer)?.AlsTextFuerSql(), m_TabellenInfo.Id?.AlsTextFuerSql());
                        if (!m_DBParaKunde.SQLAktion(SQL))
                        {
                            m_DBParaKunde.TransaktionAbbrechen();
                            return false;
                        }
                    }
                }
            }

            // Commits the transaction and switches error messages back on.
            m_DBParaKunde.TransaktionBeenden();
            m_DBParaKunde.FehlerMeldungAusgeben = true;
            return true;
        }

        /// <summary>
        /// Deletes the field rows of one layout for one user and table. A null user returns false
        /// without touching the database. The start-layout record is left as it is.
        /// </summary>
        public bool SpaltenanordnungLoeschen(string AnordnungName, string Benutzer)
        {
            if (Benutzer == null)
            {
                return false;
            }

            m_DBParaKunde.FehlerMeldungAusgeben = false;
            m_DBParaKunde.TransaktionBeginnen();
            string SQL =
                Format(
                    "DELETE FROM T_Vwg_DataGrid_Spaltenanordnungen WHERE AnmeldeName = '{0}' AND TabellenId = '{1}' AND Spaltenanordnung = '{2}'",
                    Benutzer.AlsTextFuerSql(), m_TabellenInfo.Id?.AlsTextFuerSql(), AnordnungName?.AlsTextFuerSql());
            if (!m_DBParaKunde.SQLAktion(SQL))
            {
                m_DBParaKunde.TransaktionAbbrechen();
                return false;
            }
            m_DBParaKunde.TransaktionBeenden();
            m_DBParaKunde.FehlerMeldungAusgeben = true;
            return true;
        }

        /// <summary>
        /// Renames a layout and, with fgVollstaendig, rewrites its fields, optionally from the
        /// grid's current columns. The start-layout record is always rewritten. All statements are
        /// collected and handed together to SpaltenanordnungenSQLsAusfuehren, and the menu and grid
        /// are updated only if that succeeds.
        /// </summary>
        public bool SpaltenanordnungAktualisieren(Spaltenanordnung Anordnung, string NeuerName, bool fgVollstaendig,
            bool fgAusDatagrid)
        {
            var atSQL = new List<string>();
            string alterName = Anordnung.m_Name;
            // The object takes the new name at once; alterName keeps the old one for the WHERE
            // clauses below.
            Anordnung.m_Name = NeuerName;
            if (fgVollstaendig)
            {
                if (fgAusDatagrid)
                {
                    // A snapshot from the grid replaces every field entry with alias, width,
                    // display position and visibility only, without groups.
                    Anordnung.m_Felder.Clear();
                    foreach (DataGridViewColumn SpalteAusgabe in dataGridView1.Columns)
                    {
                        var tmpSpalteAusgabe = new Feldkonfig();
                        tmpSpalteAusgabe.m_FeldAlias = SpalteAusgabe.HeaderText;
                        tmpSpalteAusgabe.m_Width = SpalteAusgabe.Width;
                        tmpSpalteAusgabe.m_DisplayIndex = SpalteAusgabe.DisplayIndex;
                        tmpSpalteAusgabe.m_Visible = SpalteAusgabe.Visible;
                        Anordnung.m_Felder.Add(tmpSpalteAusgabe);
                    }
                }
                // A full update deletes all rows stored under the old name and inserts new ones
                // under the new name, which handles a rename at the same time.
                atSQL.Add(Format(
                    "DELETE FROM T_Vwg_DataGrid_Spaltenanordnungen WHERE Anmeldename = '{0}' AND TabellenId = '{1}' AND Spaltenanordnung = '{2}'",
                    UserName.AlsTextFuerSql(), m_TabellenInfo.Id?.AlsTextFuerSql(), alterName?.AlsTextFuerSql()));
                foreach (Feldkonfig fc in Anordnung.m_Felder)
                {
                    string SQL = Format(
                        "INSERT INTO T_Vwg_DataGrid_Spaltenanordnungen (AnmeldeName, TabellenId, Spaltenanordnung, FeldAlias, Width, DisplayIndex, Visible) VALUES('{0}', '{1}', '{2}', '{3}', {4}, {5}, {6})",
                        UserName.AlsTextFuerSql(), m_TabellenInfo.Id?.AlsTextFuerSql(), Anordnung.m_Name?.AlsTextFuerSql(), fc.m_FeldAlias?.AlsTextFuerSql(), fc.m_Width, fc.m_DisplayIndex,
                        fc.m_Visible);
                    atSQL.Add(SQL);
                }
            }
            else
            {
                // Without fgVollstaendig only the layout name in the stored rows changes; the
                // fields stay as stored.
                string SQL = Format(
                    "UPDATE T_Vwg_DataGrid_Spaltenanordnungen SET Spaltenanordnung = '{0}' WHERE AnmeldeName = '{1}' AND TabellenId = '{2}' AND Spaltenanordnung = '{3}'",
                    Anordnung.m_Name?.AlsTextFuerSql(), UserName.AlsTextFuerSql(), m_TabellenInfo.Id?.AlsTextFuerSql(), alterName?.AlsTextFuerSql());
                atSQL.Add(SQL);
            }
            // The start record is always deleted and then written again from the in-memory flags.
            string SQLr =
                Format(
                    "DELETE FROM T_Vwg_DataGrid_Tabellenkonfiguration WHERE AnmeldeName = '{0}' AND TabellenId = '{1}'",
                    UserName.AlsTextFuerSql(), m_TabellenInfo.Id?.AlsTextFuerSql());
            atSQL.Add(SQLr);
            foreach (Spaltenanordnung ts in m_Spaltenanordnungen)
            {
                // Only the first layout flagged as start is written. If none is flagged, the
                // record stays deleted.
                if (ts.m_fgIstStartAnordnung)
                {
                    string SQL =
                        Format(
                            "INSERT INTO T_Vwg_DataGrid_Tabellenkonfiguration (AnmeldeName, TabellenId, Startanordnung) VALUES('{0}', '{1}', '{2}')",
                            UserName.AlsTextFuerSql(), m_TabellenInfo.Id?.AlsTextFuerSql(), ts.m_Name?.AlsTextFuerSql());
                    atSQL.Add(SQL);
                    break;
                }
            }
            // On failure the method returns before the menu or grid change.
            if (!SpaltenanordnungenSQLsAusfuehren(atSQL))
            {
                return false;
            }
            // The menu shows layout names, so it is reloaded only when the name changed.
            if (NeuerName != alterName)
            {
                SpaltenanordnungenMenuLaden();
            }
            if (m_AktuelleSpaltenanordnung != null)
            {
                // Reapplies the current layout so that changed field settings show in the grid at
                // once.
                SpaltenanordnungAnwenden(m_AktuelleSpaltenanordnung);
            }
            return true;
        }
    }
}
