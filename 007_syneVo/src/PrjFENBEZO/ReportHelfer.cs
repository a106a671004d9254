/*
 * Loads tree master data with its inspections, findings and care measures into one DataSet and
 * feeds it to the tree condition report, either as a ribbon preview for several trees or as one
 * PDF per tree. Both public methods first call ErzeugeDataSet, which replaces the shared _dataSet
 * with freshly queried data, so each report reflects the database at call time. The connection
 * comes in through the constructor, and the PDF export also needs ExportVerzeichnis to be set
 * beforehand.
 */
using DevExpress.XtraReports.UI;
using System;
using System.Data;
using System.Data.Common;
using System.IO;

namespace PrjFENBEZO
{
    public class ReportHelfer
    {
        /// <summary>
        /// The WHERE clause narrows the LEFT JOIN to rows that have an inspection, so a tree with
        /// no inspection is left out and a tree with three inspections yields three rows;
        /// begutachtung_id must be unique across these rows because it is the parent key of both
        /// relations.
        /// </summary>
        private const string _sqlBaumStammdaten =
        @"
SELECT
  sd.baumnummer,
  sd.baumart,
  sd.stadtteil,
  sd.anlage,
  sd.standort,
  sd.hausnummer,
  sd.lageinfo,
  sd.stammdurchmesser,
  sd.kronendurchmesser,
  sd.hoehe,
  sd.anzahl_staemme,
  sd.pflanzjahr,
  sd.faelljahr,
  sd.alter_baum,
  sd.untersuchungstakt,
  /* Begehung */
  bg.begehung,
  bg.datum,
  bg.begutachter,
  bg.vitalitaet,
  bg.gefahrbaum,
  bg.schadbaum,
  bg.weitereuntersuchung_notwendig,
  bg.gutachten_notwendig,
  bg.bemerkungen,
  bg.baum_id,
  bg.begutachtung_id
--  COALESCE(bg.begutachtung_id, '-9999999') AS begutachtung_id
FROM
  v_bericht_baumzustand_stammdat sd LEFT JOIN v_bericht_baumzustand_begehung bg
                                    ON        sd.baum_id = bg.baum_id 
WHERE 
  bg.begutachtung_id IS NOT NULL ";


        /// <summary>
        /// Findings and care rows are loaded unfiltered and are tied to inspections only through
        /// begutachtung_id in the DataSet relations.
        /// </summary>
        private const string _sqlBaumBefunde =
        @"
SELECT
  zone,
  befund_kommentar,
  intensitaet,
  begutachtung_id
FROM
  v_bericht_baumzustand_befunde ";

        private const string _sqlBaumPflege =
        @"
SELECT
  zone,
  art,
  prioritaet,
  erledigt_am,
  bemerkungen,
  begutachtung_id
FROM
  v_bericht_baumzustand_pflege ";

        private readonly string _verbindungsStringDb;
        private DbProviderFactory _dbProviderFactory;
        private string _exportVerzeichnis;
        private DataSet _dataSet;

        public string ExportVerzeichnis
        {
            get { return _exportVerzeichnis; }
            set { _exportVerzeichnis = value; }
        }

        /// <summary>
        /// The factory is checked before the connection string, so with both missing the exception
        /// names factory; an empty string is rejected like null.
        /// </summary>
        public ReportHelfer(DbProviderFactory factory, string verbindungsStringDb)
        {
            if(factory == null)
            {
                throw new ArgumentNullException(nameof(factory), "DbProviderFactory darf nicht leer sein");
            }

            _dbProviderFactory = factory;

            if(string.IsNullOrEmpty(verbindungsStringDb))
            {
                throw new ArgumentNullException(nameof(verbindungsStringDb), "Verbindungsstring darf nicht leer sein");
            }

            _verbindungsStringDb = verbindungsStringDb;
        }

        /// <summary>
        /// Without ExportVerzeichnis set, Directory.CreateDirectory receives null and throws. Each
        /// id gets its own report instance filtered to that id alone, so id 4711 is written to
        /// Baum-Zustandsbericht_4711.pdf and a repeated id overwrites its earlier file.
        /// </summary>
        public void ExportiereGewaehlteBaeumeAlsPdf(string[] baumIds)
        {
            ErzeugeDataSet();

            if(!Directory.Exists(_exportVerzeichnis))
            {
                Directory.CreateDirectory(_exportVerzeichnis);
            }

            for(int i = 0; i < baumIds.Length; i++)
            {
                using(Berichte.BaumZustandsbericht bericht =  new Berichte.BaumZustandsbericht(_dataSet))
                {                    
                    bericht.Filter = baumIds[i];
                    bericht.ExportToPdf(Path.Combine(_exportVerzeichnis, $"Baum-Zustandsbericht_{baumIds[i]}.pdf"));
                }

                GC.Collect();
            }
        }

        public void ErzeugeBaumZustandsbericht(string[] baumIds)
        {
            ErzeugeDataSet();

            // All ids go into a single report through one comma-joined filter, unlike the PDF
            // export.
            var report = new ReportPrintTool(new Berichte.BaumZustandsbericht(_dataSet)
            {
                Filter = SplitteBaumIds(baumIds)
            }, false);

            report.ShowRibbonPreview();
        }

        /// <summary>
        /// Joins rather than splits: {"12","15"} becomes "12,15" with no spaces, and an empty array
        /// becomes an empty string.
        /// </summary>
        private string SplitteBaumIds(string[] ids)
        {
            return string.Join(",", ids);
        }

        private void ErzeugeDataSet()
        {
            try
            {
                using(var connection = _dbProviderFactory.CreateConnection())
                {
                    using(var command = connection.CreateCommand())
                    {
                        using(var adapter = _dbProviderFactory.CreateDataAdapter())
                        {
                            // A fresh DataSet per call keeps the relation names below from being
                            // added twice to the same set.
                            _dataSet = new DataSet();
                            connection.ConnectionString = _verbindungsStringDb;
                            connection.Open();
                            // One command and adapter serve all three queries; each Fill creates
                            // the named table from whatever CommandText is current.
                            command.CommandText = _sqlBaumStammdaten;
                            adapter.SelectCommand = command;
                            adapter.Fill(_dataSet, "v_bericht_baumzustand_stammdat");
                            command.CommandText = _sqlBaumBefunde;
                            adapter.SelectCommand = command;
                            adapter.Fill(_dataSet, "v_bericht_baumzustand_befunde");
                            command.CommandText = _sqlBaumPflege;
                            adapter.SelectCommand = command;
                            adapter.Fill(_dataSet, "v_bericht_baumzustand_pflege");

                            // With default constraints, Add requires begutachtung_id to be unique
                            // in the master table and every child value to exist there, otherwise
                            // it throws into the catch below.
                            DataRelation relation = new DataRelation("begehung_befunde_relation",
                                                                     _dataSet.Tables["v_bericht_baumzustand_stammdat"].Columns["begutachtung_id"],
                                                                     _dataSet.Tables["v_bericht_baumzustand_befunde"].Columns["begutachtung_id"]);
                            _dataSet.Relations.Add(relation);

                            relation = new DataRelation("begehung_pflege_relation",
                                                        _dataSet.Tables["v_bericht_baumzustand_stammdat"].Columns["begutachtung_id"],
                                                        _dataSet.Tables["v_bericht_baumzustand_pflege"].Columns["begutachtung_id"]);
                            _dataSet.Relations.Add(relation);
                        }
                    }
                }
            }
            catch(Exception e)
            {
                // The exception is rethrown after the message, so callers still stop before
                // building a report.
                System.Windows.Forms.MessageBox.Show($"Fehler beim Erzeugen des DataSets: {e.Message}");
                throw;
            }
        }
    }
}
