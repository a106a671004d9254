/*
 * Copies chosen tables from an Access file into the target database held by the DBFactory. Init
 * opens the Access file, asking for it when no path is given. It then loads each named table with
 * its schema and primary key into memory and, for a given Sparte, drops rows of other SPARTE
 * values. Exportieren must follow a successful Init. It writes every row with a delete by key and
 * an insert, all inside one transaction, and drives optional progress bars and labels. Dispose
 * closes the Access connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using QuataNia;
using SYVELIO;

namespace syneVo
{
    /// <summary>
    /// Schreibt Tabellen einer Access-Datenbank in die Datenquelle (z. B. Oracle): je Tabelle aus
    /// ExportTabelle (mehrere durch Komma getrennt) werden die Zeilen gelesen und in die gleichnamige
    /// Tabelle der Datenquelle eingefügt. Zeilen mit gleichem Schlüssel (Primärschlüssel der
    /// Access-Tabelle) werden vorher gelöscht. Mit fgImportDatum erhält jede Zeile das Importdatum in
    /// der Spalte IMPORTDATUM, mit Sparte werden nur die Zeilen dieser Sparte (Spalte SPARTE) geschrieben.
    /// </summary>
    public class OracleExport : IDisposable
    {
        private string m_ParameterPfad;
        private string m_ExportTabelle;
        private Log m_Log;
        private SYVELIO.DBFactory m_DB;
        private string m_MdbPfad;
        private string m_Sparte;
        private bool m_fgImportDatum;

        /// <summary>
        /// Opened by Init and kept open until Dispose. Exportieren works only on the tables already
        /// in memory.
        /// </summary>
        private OleDbConnection m_Mdb;
        /// <summary>
        /// Filled by Init. Each table holds its rows, its column schema and the primary key read
        /// from Access.
        /// </summary>
        private List<DataTable> m_Tabellen = new List<DataTable>();

        public ProgressBar EinProgressBar { get; set; }
        public Label EinTabellenLabel { get; set; }
        public ToolStripProgressBar EinToolStripProgressBar { get; set; }
        public ToolStripLabel EinToolStripLabel { get; set; }

        /// <summary>
        /// Anzahl der geschriebenen Zeilen aller Tabellen.
        /// </summary>
        public int AnzahlZeilenGeschrieben { get; private set; }

        public OracleExport(object Besitzer, string ParameterPfad, string ExportTabelle, Log LogEin, Log.Stufe LogStufe,
            SYVELIO.DBFactory DB, object Reserve1, object Reserve2, string MdbPfad, string Sparte, bool fgImportDatum)
        {
            m_ParameterPfad = ParameterPfad;
            // A null table list is treated as empty, which makes Init fail with "no table".
            m_ExportTabelle = ExportTabelle ?? "";
            m_Log = LogEin;
            m_DB = DB;
            m_MdbPfad = MdbPfad;
            m_Sparte = Sparte;
            m_fgImportDatum = fgImportDatum;
        }

        /// <summary>
        /// Öffnet die Access-Datenbank (ohne Pfad wird sie erfragt) und liest die Tabellen mit ihren
        /// Schlüsselfeldern ein.
        /// </summary>
        public bool Init()
        {
            // With no path, the file dialog starts in the folder of the parameter file. Cancelling
            // ends Init with false.
            if (string.IsNullOrWhiteSpace(m_MdbPfad))
            {
                using (OpenFileDialog dlg = new OpenFileDialog())
                {
                    dlg.Title = "Access-Datenbank für den Export wählen";
                    dlg.Filter = "Access-Datenbank (*.mdb;*.accdb)|*.mdb;*.accdb|Alle Dateien (*.*)|*.*";
                    if (!string.IsNullOrWhiteSpace(m_ParameterPfad))
                        dlg.InitialDirectory = Path.GetDirectoryName(m_ParameterPfad);
                    if (dlg.ShowDialog() != DialogResult.OK)
                        return false;
                    m_MdbPfad = dlg.FileName;
                }
            }
            if (!File.Exists(m_MdbPfad))
            {
                Eintrag(Log.Wichtigkeit.Fehler, string.Format("Access-Datenbank nicht gefunden: {0}", m_MdbPfad));
                return false;
            }

            try
            {
                string JetProvider;
                OleDbDienste.GibJetOleDbProvider(out JetProvider);
                // The provider text from OleDbDienste is combined with the file path into the
                // connection string.
                m_Mdb = new OleDbConnection(string.Format("{0};Data Source={1};Persist Security Info=False", JetProvider, m_MdbPfad));
                m_Mdb.Open();
                // Names may be separated by commas or semicolons. "A, B;C" gives tables A, B and
                // C, with blanks trimmed and empty pieces skipped.
                foreach (string Name in m_ExportTabelle.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    DataTable t = new DataTable(Name.Trim());
                    using (OleDbDataAdapter da = new OleDbDataAdapter(string.Format("SELECT * FROM [{0}]", t.TableName), m_Mdb))
                    {
                        // FillSchema before Fill takes the primary key from the Access table.
                        // Exportieren needs that key for its delete; a table without a key is only
                        // inserted.
                        da.FillSchema(t, SchemaType.Source);
                        da.Fill(t);
                    }
                    if (!string.IsNullOrWhiteSpace(m_Sparte) && t.Columns.Contains("SPARTE"))
                    {
                        // Keeps only rows whose SPARTE equals m_Sparte, so rows with a null SPARTE
                        // go too. Single quotes are doubled for the filter expression. Select
                        // collects the rows first, so removing them does not disturb the loop.
                        // Tables without a SPARTE column stay whole.
                        foreach (DataRow r in t.Select(string.Format("SPARTE <> '{0}' OR SPARTE IS NULL", m_Sparte.Replace("'", "''"))))
                            t.Rows.Remove(r);
                    }
                    m_Tabellen.Add(t);
                    Eintrag(Log.Wichtigkeit.Information, string.Format("{0}: {1} Zeilen, Schlüssel: {2}", t.TableName, t.Rows.Count,
                        string.Join(", ", Array.ConvertAll(t.PrimaryKey, c => c.ColumnName))));
                }
            }
            catch (Exception ex)
            {
                // Any error while opening or reading ends Init with false. Tables read before the
                // error remain in m_Tabellen.
                Eintrag(Log.Wichtigkeit.Fehler, ex.ToString());
                return false;
            }
            // An empty list, or one made only of separators, ends here.
            if (m_Tabellen.Count == 0)
            {
                Eintrag(Log.Wichtigkeit.Fehler, "Keine Tabelle für den Export angegeben!");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Schreibt alle eingelesenen Tabellen in einer Transaktion in die Datenquelle.
        /// </summary>
        public bool Exportieren()
        {
            // The total row count sets the progress maximum, and each row advances the bar by one.
            int Gesamt = 0;
            foreach (DataTable t in m_Tabellen)
                Gesamt += t.Rows.Count;
            FortschrittInit(Gesamt);

            // The SQL dialect follows the provider of the target connection.
            DBMS Dbms = DatenbankZugriff.DbmsAusProvider(m_DB.Provider);

            AnzahlZeilenGeschrieben = 0;
            try
            {
                using (DatenbankZugriff Ziel = new DatenbankZugriff(m_DB.Verbindung, Dbms))
                {
                    // All tables share one transaction, ended only after the last table. An
                    // exception skips TransaktionBeenden and leaves the using block.
                    Ziel.TransaktionBeginnen();
                    foreach (DataTable t in m_Tabellen)
                    {
                        List<string> Spalten = new List<string>();
                        List<string> Platzhalter = new List<string>();
                        foreach (DataColumn c in t.Columns)
                        {
                            // Names are upper-cased for the target and kept in ItemArray order, so
                            // placeholder @pN matches the Nth value of the row.
                            Spalten.Add(c.ColumnName.ToUpper());
                            Platzhalter.Add("@p" + (Platzhalter.Count));
                        }
                        // IMPORTDATUM is appended only when the table lacks it. Three columns give
                        // @p0..@p2, plus @p3 for the date.
                        if (m_fgImportDatum && !t.Columns.Contains("IMPORTDATUM"))
                        {
                            Spalten.Add("IMPORTDATUM");
                            Platzhalter.Add("@p" + (Platzhalter.Count));
                        }
                        string Insert = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", t.TableName.ToUpper(), string.Join(", ", Spalten), string.Join(", ", Platzhalter));

                        List<string> Schluessel = new List<string>();
                        for (int i = 0; i < t.PrimaryKey.Length; i++)
                            Schluessel.Add(string.Format("{0} = @p{1}", t.PrimaryKey[i].ColumnName.ToUpper(), i));
                        string Delete = Schluessel.Count > 0 ? string.Format("DELETE FROM {0} WHERE {1}", t.TableName.ToUpper(), string.Join(" AND ", Schluessel)) : null;

                        // One timestamp per table, so every row of a table gets the same import
                        // date.
                        DateTime Importdatum = DateTime.Now;
                        foreach (DataRow r in t.Rows)
                        {
                            FortschrittSetzen(t.TableName);
                            if (Delete != null)
                                Ziel.Ausfuehren(Delete, Array.ConvertAll(t.PrimaryKey, c => r[c]));

                            List<object> Werte = new List<object>(r.ItemArray);
                            // True only when IMPORTDATUM was appended, since ItemArray has one
                            // value per table column.
                            if (Werte.Count < Spalten.Count)
                                Werte.Add(Importdatum);
                            Ziel.Ausfuehren(Insert, Werte.ToArray());
                            AnzahlZeilenGeschrieben++;
                        }
                        Eintrag(Log.Wichtigkeit.Information, string.Format("{0}: {1} Zeilen geschrieben", t.TableName, t.Rows.Count));
                    }
                    Ziel.TransaktionBeenden();
                }
            }
            catch (Exception ex)
            {
                // Reset so that a failed export reports no written rows.
                AnzahlZeilenGeschrieben = 0;
                Eintrag(Log.Wichtigkeit.Fehler, ex.ToString());
                return false;
            }
            return true;
        }

        private void Eintrag(Log.Wichtigkeit w, string Text)
        {
            if (m_Log != null)
                m_Log.Eintrag(w, Text);
        }

        private void FortschrittInit(int Anzahl)
        {
            if (EinToolStripProgressBar != null)
            {
                EinToolStripProgressBar.Visible = true;
                EinToolStripProgressBar.Minimum = 0;
                // The maximum is at least 1, so an export with no rows still gives a valid bar.
                EinToolStripProgressBar.Maximum = Math.Max(Anzahl, 1);
                EinToolStripProgressBar.Value = 0;
            }
            if (EinProgressBar != null)
            {
                EinProgressBar.Visible = true;
                EinProgressBar.Minimum = 0;
                EinProgressBar.Maximum = Math.Max(Anzahl, 1);
                EinProgressBar.Value = 0;
            }
        }

        private void FortschrittSetzen(string Text)
        {
            if (EinTabellenLabel != null)
                EinTabellenLabel.Text = Text;
            if (EinToolStripLabel != null)
                EinToolStripLabel.Text = Text;
            // The step stops at Maximum, so an extra call does not push Value out of range.
            if (EinToolStripProgressBar != null && EinToolStripProgressBar.Value < EinToolStripProgressBar.Maximum)
                EinToolStripProgressBar.Value++;
            if (EinProgressBar != null && EinProgressBar.Value < EinProgressBar.Maximum)
                EinProgressBar.Value++;
        }

        public void Dispose()
        {
            // May be called more than once, because m_Mdb is null afterwards.
            if (m_Mdb != null)
                m_Mdb.Dispose();
            m_Mdb = null;
        }
    }
}
