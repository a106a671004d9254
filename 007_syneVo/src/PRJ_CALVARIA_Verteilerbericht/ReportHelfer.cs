/*
 * Loads the Verteiler rows and their Abgaenge rows from two database views into one DataSet and
 * passes it to the DevExpress VerteilerBericht report. The report is either written as one PDF per
 * id or shown once as a preview. Both public entry points call ErzeugeDataSet first, so every call
 * reads the data again from the database. ExportVerzeichnis has to be set before a PDF export,
 * because every file is written there.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using PRJ_CALVARIA_Verteilerbericht.Berichte;

namespace PRJ_CALVARIA_Verteilerbericht
{

    public class ReportHelfer
    {
        /// <summary>
        /// Parent rows; their id column is the key that the relation in ErzeugeDataSet uses.
        /// </summary>
        private const string _sqlVerteiler = @"
SELECT 
  id, 
  nummer, 
  standort, 
  hersteller, 
  groesse, 
  innenbeleuchtung, 
  baustromeinfuehrung, 
  anzahl_abgaenge_belegt, 
  anzahl_abgaenge_reserve, 
  anzahl_abgaenge_leer, 
  bearbeitungsstand, 
  bearbeiter 
FROM 
  v_verteiler_bericht 
ORDER BY 
  sortierfeld ";

        /// <summary>
        /// Child rows, sorted by nummer and then unternummer; id_verteiler holds the id of the
        /// parent row.
        /// </summary>
        private const string _sqlVerteilerAbgaenge = @"
SELECT 
  nummer_bericht, 
  ziel, 
  ziel_sonstiges_bemerkung, 
  sicherungsgroesse, 
  ausloesewert, 
  kabel, 
  strecke_1, 
  strecke_2, 
  id_verteiler 
FROM 
  v_verteiler_abgaenge_bericht 
ORDER BY
  nummer, 
  unternummer ";


        private readonly string _verbindungsStringDb;

        private DbProviderFactory _dbProviderFactory;
        private DataSet _dataSet;
        private string _exportVerzeichnis;

        public string ExportVerzeichnis
        {
            get
            {
                return _exportVerzeichnis;
            }
            set
            {
                _exportVerzeichnis = value;
            }
        }


        /// <summary>
        /// Throws for a null factory or for a null or empty connection string, so both fields are
        /// always set.
        /// </summary>
        public ReportHelfer(DbProviderFactory factory, string verbindungsStringDb)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory", "DbProviderFactory darf nicht leer sein");
            }
            else
            {
                _dbProviderFactory = factory;
            }

            if (string.IsNullOrEmpty(verbindungsStringDb))
            {
                throw new ArgumentNullException("verbindungsStringDb", "Verbindungsstring darf nicht leer sein");
            }
            else
            {
                _verbindungsStringDb = verbindungsStringDb;
            }
        }


        /// <summary>
        /// Builds a separate report for each id, filtered to that id, and saves it as
        /// Verteiler_&lt;id&gt;.pdf. For the ids {"4","9"} this writes Verteiler_4.pdf and
        /// Verteiler_9.pdf. An empty array still reloads the DataSet but writes no file.
        /// </summary>
        public void ExportiereGewaehlteVerteilerAlsPdf(string[] verteilerIds)
        {
            ErzeugeDataSet();

            for (var i = 0; i < verteilerIds.Length; i++)
            {

                using (var report = new PRJ_CALVARIA_Verteilerbericht.Berichte.VerteilerBericht(_dataSet))
                {    
                    report.Filter = verteilerIds[i];
                    report.ExportToPdf(Path.Combine(_exportVerzeichnis, string.Format("Verteiler_{0}.pdf", verteilerIds[i])));
                }

                // Forces a garbage collection after each report has been disposed, once per id.
                GC.Collect();
            }
        }

        public void ErzeugeVerteilerBericht(string[] verteilerIds)
        {
            ErzeugeDataSet();

            var report = new VerteilerBericht(_dataSet)
            {
                Filter = SplitteVerteilerIds(verteilerIds)
            }; 

            var tool = new ReportPrintTool(report, false);

            tool.ShowPreview();
        }

        /// <summary>
        /// Joins the ids with commas, so {"3","7"} becomes "3,7" for the preview report's Filter.
        /// </summary>
        private string SplitteVerteilerIds(string[] ids)
        {
            return string.Join(",", ids);
        }

        private void ErzeugeDataSet()
        {
            try
            {
                using (var conn = _dbProviderFactory.CreateConnection())
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        using (var adapter = _dbProviderFactory.CreateDataAdapter())
                        {
                            // A new DataSet replaces the old one, so the tables and the relation
                            // are never added twice.
                            _dataSet = new DataSet();

                            conn.ConnectionString = _verbindungsStringDb;

                            conn.Open();
                            
                            cmd.CommandText = _sqlVerteiler;
                            adapter.SelectCommand = cmd;
                            adapter.Fill(_dataSet, "v_verteiler_bericht");

                            cmd.CommandText = _sqlVerteilerAbgaenge;
                            adapter.SelectCommand = cmd;
                            adapter.Fill(_dataSet, "v_verteiler_abgaenge");

                            // The relation creates constraints by default, so adding it throws if
                            // a child row points to an id that the parent table lacks, or if a
                            // parent id repeats.
                            var relation = new DataRelation("verteiler_abgaenge_relation", _dataSet.Tables["v_verteiler_bericht"].Columns["id"], _dataSet.Tables["v_verteiler_abgaenge"].Columns["id_verteiler"]);

                            _dataSet.Relations.Add(relation);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Shows the error and then rethrows it, so the caller still sees the failure.
                MessageBox.Show(string.Format("Fehler beim Erzeugen des DataSets: {0}", ex.Message));
                throw;
            }
        }


    }


}
