/*
 * Builds the accompanying slip for a substation transformer that is identified by a GUID string,
 * reading from the substation tables. The constructor first fills _dataSet from a union of
 * transformers located at a substation and transformers in substation storage. It then queries the
 * PCB content separately into _pcbGehalt. ErzeugeBegleitschein picks the report type from that
 * content and shows a print preview; the destination properties only reach the report for 50 ppm
 * or less. Database exceptions become message boxes, and only a failed PCB read suppresses the
 * report.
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
    public class ReportHelferUW
    {
        private string _verbindungsStringDb;
        /// <summary>
        /// The transformer's GUID as text, compared against ID_GUID in both queries.
        /// </summary>
        private string _idTrafo;

        private DataSet _dataSet;

        /// <summary>
        /// Null with the two-argument constructor, which makes every query use the OleDb classes.
        /// </summary>
        private DbProviderFactory _dbProviderFactory;

        /// <summary>
        /// PCB content in ppm. It stays 0 when nothing is read, which leads to the standard slip.
        /// </summary>
        private double _pcbGehalt;

        /// <summary>
        /// Set only when the PCB query throws; it blocks ErzeugeBegleitschein.
        /// </summary>
        private bool _pcbGehaltFehler;

        /// <summary>
        /// Destination values, used only by the report for 50 ppm or less.
        /// </summary>
        public string NachStationName { get; set; }

        public string NachStationStrasse { get; set; }

        public string NachStationNummer { get; set; }

        /// <summary>
        /// Reads TRAFO_APPM by ID_GUID directly, independent of the location joins in _sql.
        /// </summary>
        private const string _sqlPcbGehalt = @"
SELECT 
  TRAFO_APPM AS pcbgehalt 
FROM 
  T_STROM_WERK_TRAFOS 
WHERE 
  ID_GUID = :idTrafo";


        /// <summary>
        /// Both branches join the transformer to its location through ID_ORT, once against
        /// substations and once against storage. The outer WHERE keeps rows whose id equals the
        /// parameter. Weights come back as text: a trimmed OEL_GEW of "4" becomes "4*1000", and a
        /// NULL trimmed value gives NULL. transportVon is always NULL. vonstrasse carries storage
        /// info only in the storage branch, and stationsnrvon is filled only in the substation
        /// branch.
        /// </summary>
        private const string _sql = @"
SELECT
  *
FROM 
  (
    SELECT      -- Umspannwerke Trafos normal
      t.ID_GUID as id,
      t.ID_ORT as id_lager, 
      t.hersteller AS fabrikat,
      t.FAB_NUMMER AS fabriknr,
      t.LORBEVEL_SV_NR AS swpnummer,
      t.TRAFO_APPM AS pcbgehalt,
      t.KVA_NENN AS leistung,
      t.BAUJAHR AS baujahr,
      CASE WHEN TRIM(t.OEL_GEW) IS NOT NULL THEN TRIM(t.OEL_GEW) || '*1000' ELSE NULL END AS oelgewicht,
      CASE WHEN TRIM(t.GESAMT_GEW) IS NOT NULL THEN TRIM(t.GESAMT_GEW) || '*1000' ELSE NULL END AS gesamtgewicht,
      t.TYP AS typ,
      NULL AS zaehler,
      NULL AS vonstrasse, 
      NULL AS vonstrassehausnummer, 
      ort.name AS station, 
      ort.NUMMER AS stationsnrvon, 
      NULL AS transportVon 
    FROM
      T_STROM_WERK_TRAFOS t
      JOIN T_STROM_WERK_UMSPANNWERKE ort ON ort.ID_GUID = t.ID_ORT
    
    UNION
    
    SELECT      -- Umspannwerke Trafos lagernd
      t.ID_GUID as id,
      t.ID_ORT as id_lager, 
      t.hersteller AS fabrikat,
      t.FAB_NUMMER AS fabriknr,
      t.LORBEVEL_SV_NR AS swpnummer,
      t.TRAFO_APPM AS pcbgehalt,
      t.KVA_NENN AS leistung,
      t.BAUJAHR AS baujahr,
      CASE WHEN TRIM(t.OEL_GEW) IS NOT NULL THEN TRIM(t.OEL_GEW) || '*1000' ELSE NULL END AS oelgewicht,
      CASE WHEN TRIM(t.GESAMT_GEW) IS NOT NULL THEN TRIM(t.GESAMT_GEW) || '*1000' ELSE NULL END AS gesamtgewicht,
      t.TYP AS typ,
      NULL AS zaehler,
      ort.LAGEINFO AS vonstrasse, 
      NULL AS vonstrassehausnummer, 
      ort.name AS station, 
      NULL AS stationsnrvon, 
      NULL AS transportVon 
    FROM
      T_STROM_WERK_TRAFOS t
      JOIN T_STROM_WERK_LAGER ort ON ort.ID_GUID = t.ID_ORT
  )

WHERE 
  id = :idTrafo";

        /// <summary>
        /// Konstruktor
        /// Verbindungsstring und Id Trafo übergeben
        /// </summary>
        public ReportHelferUW(String verbindungsStringDb, string idTrafo)
        {
            _verbindungsStringDb = verbindungsStringDb;
            _idTrafo = idTrafo;
            // The DataSet is filled before the PCB value is read. Each call uses its own
            // connection and turns failures into a message box.
            ErzeugeDataSet();

            GibPcbGehalt();
        }
        /// <summary>
        /// Konstruktor für die Verwendung mit Provider
        /// </summary>
        public ReportHelferUW(DbProviderFactory factory, String verbindungsString, string idTrafo)
        {
            // Same order as the other constructor, with the provider objects created by the given
            // factory.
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
            // Stops silently after a failed PCB read, because GibPcbGehalt has already shown the
            // error.
            if (_pcbGehaltFehler)
            {
                return;
            }
            // Example: "50" parses to 50, which is not greater than 50, so the standard slip is
            // shown.
            if (_pcbGehalt > 50)
            {   //PCB > 50ppm
                var tool =
                    new ReportPrintTool(new TrafoBegleitScheinGroesser50ppm(_dataSet), false);
                tool.ShowPreview();
            }
            else
            {   //PCB <= 50ppm
                // Only this report type takes the destination station values.
                var tool =
                    new ReportPrintTool(new TrafoBegleitSchein(_dataSet)
                    {
                        NachStationName = NachStationName, NachStationNr = NachStationNummer, NachStationStrasse = NachStationStrasse
                    }, false);
                tool.ShowPreview();
            }
           
        }

        /// <summary>
        /// Fetches the PCB value as a scalar, turns it into text and parses it with a separator
        /// taken from the text.
        /// </summary>
        private void GibPcbGehalt()
        {
            try
            {
                DbConnection connection = null;
                DbCommand command = null;
                IDbDataParameter parameter = null;
                // The connection comes from the factory when one was given and otherwise is an
                // OleDbConnection; it is opened only after the command and parameter are prepared.
                using (connection = (_dbProviderFactory == null ? (DbConnection)new OleDbConnection() : _dbProviderFactory.CreateConnection()))
                {
                    using (command = connection.CreateCommand())
                    {
                        connection.ConnectionString = _verbindungsStringDb;

                        parameter = (_dbProviderFactory == null ? (IDbDataParameter)new OleDbParameter() : _dbProviderFactory.CreateParameter());
                        parameter.ParameterName = "idTrafo";
                        parameter.Value = _idTrafo;
                        command.Parameters.Add(parameter);
                        command.CommandText = _sqlPcbGehalt;
                        connection.Open();
                        // With no matching row ExecuteScalar returns null, whose text is empty,
                        // so the value stays 0. A NULL column gives
                        // DBNull, whose text is empty, so parsing is skipped.
                        var pcbGehalt = Convert.ToString(command.ExecuteScalar());
                        if (!String.IsNullOrEmpty(pcbGehalt))
                        {
                            var numberInfo = new System.Globalization.NumberFormatInfo();
                            // Example: "0,8" has no dot but has a comma, so the comma becomes the
                            // separator and the value is 0.8.
                            if (pcbGehalt.Contains("."))
                            {   //englisch: Punkt
                                numberInfo.NumberDecimalSeparator = ".";
                            }
                            else if (pcbGehalt.Contains(","))
                            {   //deutsch: Komma
                                numberInfo.NumberDecimalSeparator = ",";
                            }

                            // Only decimal points are allowed, with no sign or group separators.
                            // If parsing fails, TryParse leaves 0 in _pcbGehalt.
                            double.TryParse(pcbGehalt, System.Globalization.NumberStyles.AllowDecimalPoint, numberInfo, out _pcbGehalt);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Only this method sets the flag; errors while building the DataSet do not block
                // the report.
                _pcbGehaltFehler = true;
                MessageBox.Show($@"Fehler beim Ermitteln des PCB-Gehalts: {exc.Message}");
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
                        // The adapter must come from the same provider as the connection.
                        using (adapter = (_dbProviderFactory == null ? (DbDataAdapter)new OleDbDataAdapter() : _dbProviderFactory.CreateDataAdapter()))
                        {
                            connection.ConnectionString = _verbindungsStringDb;

                            parameter = (_dbProviderFactory == null ? (IDbDataParameter)new OleDbParameter() : _dbProviderFactory.CreateParameter());
                            parameter.ParameterName = "idTrafo";
                            // A null id is sent as DBNull.Value; comparing id with NULL matches no
                            // row, so the table stays empty.
                            parameter.Value = (object)_idTrafo ?? DBNull.Value;
                            command.Parameters.Add(parameter);
                            command.CommandText = _sql;
                            // Each fill gets a new DataSet, which receives one table of the
                            // matching rows.
                            _dataSet = new DataSet();
                            adapter.SelectCommand = command;
                            // The connection is closed at this point, so Fill opens and closes it
                            // on its own.
                            adapter.Fill(_dataSet);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // No flag is set here, so ErzeugeBegleitschein still runs after this error.
                MessageBox.Show($@"Fehler beim Erzeugen des DataSets: {exc.Message}");
            }
        }
    }
}
