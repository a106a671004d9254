/*
 * Loads the data for one transformer's accompanying slip by its numeric id and shows a DevExpress
 * print preview of it. The constructor runs two separate queries, each on its own connection.
 * ErzeugeDataSet first fills _dataSet with the transformer's rows from a union of station-mounted
 * and stored transformers, and GibPcbGehalt then reads the PCB content into _pcbGehalt.
 * ErzeugeBegleitschein later uses that value to pick one of two report types and hands the report
 * the DataSet. The NachStation properties must be set before that call, and they only reach the
 * report for 50 ppm or less.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Windows.Forms;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace TELBENIA_TrafoBegleitschein
{
    /// <summary>
    /// Tools für den Trafo-Begleitschein (DevExpress XtraReport)
    /// </summary>
    public class ReportHelfer
    {
        /// <summary>
        /// Used either as an OLE DB connection string or as one for the provider in
        /// _dbProviderFactory; it is assigned to each new connection before that connection is
        /// used.
        /// </summary>
        private string _verbindungsStringDb;
        private Int32 _idTrafo;

        /// <summary>
        /// Filled once in the constructor and passed unchanged to whichever report type
        /// ErzeugeBegleitschein builds.
        /// </summary>
        private DataSet _dataSet;

        /// <summary>
        /// Null when the two-argument constructor is used; both query methods then fall back to the
        /// OleDb connection, parameter and adapter classes.
        /// </summary>
        private DbProviderFactory _dbProviderFactory;

        /// <summary>
        /// PCB content in ppm. It stays 0 when no value is read, and 0 selects the report for 50
        /// ppm or less.
        /// </summary>
        private double _pcbGehalt;

        /// <summary>
        /// Set only by GibPcbGehalt when reading the PCB content throws; ErzeugeBegleitschein then
        /// shows no report at all.
        /// </summary>
        private bool _pcbGehaltFehler;

        /// <summary>
        /// Destination station details, copied into the report only on the path for 50 ppm or less.
        /// </summary>
        public string NachStationName { get; set; }

        public string NachStationStrasse { get; set; }

        public string NachStationNummer { get; set; }

        /// <summary>
        /// Reads the PCB column straight from the transformer table, so it does not depend on the
        /// station or storage join used by _sql.
        /// </summary>
        private const string _sqlPcbGehalt = @"
SELECT 
  ppm_askarel AS pcbgehalt 
FROM 
  t_strom_stat_trafos 
WHERE 
  id = :idTrafo ";


        /// <summary>
        /// The first branch links transformers to stations and left-joins the station, so station
        /// columns are NULL when the station row is missing. The second branch fills the same
        /// positions with storage info or NULL, and column names come from the first branch. UNION
        /// removes exact duplicates, but a transformer matched by both branches gives two differing
        /// rows. Example: storage info "Halle 2" with name "A" gives transportVon "Halle 2 (A)";
        /// without a name it gives "Halle 2".
        /// </summary>
        private const string _sql = @"
SELECT
  *
FROM 
  (
    SELECT      -- normale Trafos
      t.id,
      t.id_lager, 
      t.hersteller AS fabrikat,
      t.trafonummer_hersteller AS fabriknr,
      t.trafonummer_lorbevel AS swpnummer,
      t.ppm_askarel AS pcbgehalt,
      t.nennleistung AS leistung,
      t.baujahr AS baujahr,
      t.oelgewicht AS oelgewicht,
      t.gesamtgewicht AS gesamtgewicht,
      t.typ AS typ,
      st.id_station AS zaehler,
      s.strasse AS vonstrasse, 
      s.hausnummer AS vonstrassehausnummer, 
      s.name AS station, 
      s.nummer AS stationsnrvon, 
      s.strasse || ' ' || s.hausnummer || ' (Station ' || s.name || ')' AS transportVon 
    FROM
      t_strom_stat_trafos t JOIN t_strom_stat_stationen_trafos st 
                            ON        t.ID = st.id_trafo 
                            LEFT JOIN t_strom_stat_stationen s 
                            ON        st.id_station = s.ID
    
    UNION 

    SELECT      -- lagernde Trafos
      t.id,
      t.id_lager, 
      t.hersteller AS fabrikat,
      t.trafonummer_hersteller AS fabriknr,
      t.trafonummer_lorbevel AS swpnummer,
      t.ppm_askarel AS pcbgehalt,
      t.nennleistung AS leistung,
      t.baujahr AS baujahr,
      t.oelgewicht AS oelgewicht,
      t.gesamtgewicht AS gesamtgewicht,
      t.typ AS typ,
      NULL, 
      l.lageinfo, 
      NULL, 
      l.name, 
      NULL, 
      l.lageinfo || CASE 
                      WHEN l.NAME IS NOT NULL 
                      THEN ' (' || l.NAME || ')' 
                      ELSE '' 
                    END AS transportVon 
    FROM 
      t_strom_stat_trafos t JOIN t_strom_stat_trafo_lager l
                            ON   t.id_lager = l.ID 
  )
WHERE 
  id = :idTrafo ";

        /// <summary>
        /// Konstruktor
        /// Verbindungsstring und Id Trafo übergeben
        /// </summary>
        public ReportHelfer(String verbindungsStringDb, Int32 idTrafo)
        {
            _verbindungsStringDb = verbindungsStringDb;
            _idTrafo = idTrafo;
            // The DataSet is loaded before the PCB value is read. Both calls catch their own
            // exceptions and show a message box, so a database error does not stop construction.
            ErzeugeDataSet();

            GibPcbGehalt();
        }
        /// <summary>
        /// Konstruktor für die Verwendung mit Provider
        /// </summary>
        public ReportHelfer(DbProviderFactory factory, String verbindungsString, Int32 idTrafo)
        {
            // Same sequence as the other constructor, but the connection, parameter and adapter
            // come from the given factory.
            _dbProviderFactory = factory;
            _idTrafo = idTrafo;
            _verbindungsStringDb = verbindungsString;
            ErzeugeDataSet();
            GibPcbGehalt();
        }

        /// <summary>
        /// Erzeuge den Report
        /// </summary>
        public void ErzeugeBegleitschein()
        {
            // A failed PCB read ends here without further notice; the user has already seen the
            // message from GibPcbGehalt.
            if (_pcbGehaltFehler)
            {
                return;
            }
            // The check is strictly greater than 50, so exactly 50 ppm uses the standard slip.
            // Example: a stored "51,5" parses to 51.5 and selects the report for more than 50 ppm.
            if (_pcbGehalt > 50)
            {   //PCB > 50ppm
                var tool =
                    new ReportPrintTool(new TrafoBegleitScheinGroesser50ppm(_dataSet), false);
                tool.ShowPreview();
            }
            else
            {   //PCB <= 50ppm
                // Only this report type receives the destination station values set on this
                // helper.
                var tool =
                    new ReportPrintTool(new TrafoBegleitSchein(_dataSet)
                    {
                        NachStationName = NachStationName, NachStationNr = NachStationNummer, NachStationStrasse = NachStationStrasse
                    }, false);
                tool.ShowPreview();
            }
           
        }

        /// <summary>
        /// Runs a scalar query for the PCB column and converts its text to a double, choosing the
        /// decimal separator from the text itself.
        /// </summary>
        private void GibPcbGehalt()
        {
            try
            {
                DbConnection connection = null;
                DbCommand command = null;
                IDbDataParameter parameter = null;
                // Without a factory an OleDbConnection is used. The connection string is set after
                // the command is created but before Open.
                using (connection = (_dbProviderFactory == null ? (DbConnection)new OleDbConnection() : _dbProviderFactory.CreateConnection()))
                {
                    using (command = connection.CreateCommand())
                    {
                        connection.ConnectionString = _verbindungsStringDb;

                        // The parameter object must come from the same provider as the connection,
                        // hence the same factory-or-OleDb choice.
                        parameter = (_dbProviderFactory == null ? (IDbDataParameter)new OleDbParameter() : _dbProviderFactory.CreateParameter());
                        parameter.ParameterName = "idTrafo";
                        parameter.Value = _idTrafo;
                        command.Parameters.Add(parameter);
                        command.CommandText = _sqlPcbGehalt;
                        connection.Open();
                        // With no matching row ExecuteScalar returns null, so the text is null
                        // and the value stays at 0. A NULL column gives
                        // DBNull, whose text is empty, so parsing is skipped.
                        var pcbGehalt = command.ExecuteScalar()?.ToString();
                        if (!String.IsNullOrEmpty(pcbGehalt))
                        {
                            var numberInfo = new System.Globalization.NumberFormatInfo();
                            // A dot takes precedence over a comma. With neither, the new
                            // NumberFormatInfo keeps its default dot, so a whole number such as
                            // "120" parses to 120.
                            if (pcbGehalt.Contains("."))
                            {   //englisch: Punkt
                                numberInfo.NumberDecimalSeparator = ".";
                            }
                            else if (pcbGehalt.Contains(","))
                            {   //deutsch: Komma
                                numberInfo.NumberDecimalSeparator = ",";
                            }

                            // AllowDecimalPoint permits no sign, exponent or group separator. When
                            // parsing fails, TryParse writes 0 into _pcbGehalt; for example
                            // "1.234,5" picks the dot, fails, and leads to the standard report.
                            double.TryParse(pcbGehalt, System.Globalization.NumberStyles.AllowDecimalPoint, numberInfo, out _pcbGehalt);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Only this method sets the flag, so errors in ErzeugeDataSet do not stop the
                // report.
                _pcbGehaltFehler = true;
                MessageBox.Show($@"Fehler beim Lesen des PCB-Gehalts: {exc.Message}");
            }
        }
        /// <summary>
        /// DataSet mit der Anfrage erzeugen
        /// </summary>
        private void ErzeugeDataSet()
        {
            DbConnection connection = null;
            DbCommand command = null;
            IDbDataParameter parameter = null;
            DbDataAdapter adapter = null;
            try
            {
                using (connection = (_dbProviderFactory == null ? (DbConnection)new OleDbConnection() : _dbProviderFactory.CreateConnection()))
                {
                    using (command = connection.CreateCommand())
                    {
                        // The adapter follows the same factory-or-OleDb choice as the connection
                        // and the parameter.
                        using (adapter = (_dbProviderFactory == null ? (DbDataAdapter)new OleDbDataAdapter() : _dbProviderFactory.CreateDataAdapter()))
                        {
                            connection.ConnectionString = _verbindungsStringDb;

                            parameter = (_dbProviderFactory == null ? (IDbDataParameter)new OleDbParameter() : _dbProviderFactory.CreateParameter());
                            parameter.ParameterName = "idTrafo";
                            parameter.Value = _idTrafo;
                            command.Parameters.Add(parameter);
                            command.CommandText = _sql;
                            // A new DataSet is created for each fill. Fill adds a table with the
                            // adapter's default name that holds every row matching the id.
                            _dataSet = new DataSet();
                            adapter.SelectCommand = command;
                            // The connection is never opened beforehand, so Fill opens it itself
                            // and closes it again afterwards.
                            adapter.Fill(_dataSet);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Unlike in GibPcbGehalt, no flag is set here, so ErzeugeBegleitschein still
                // builds a report after this error.
                MessageBox.Show($@"Fehler beim Erzeugen des DataSets: {exc.Message}");
            }
        }
    }
}
