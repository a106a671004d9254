/*
 * Calls the stored procedure P_LORBEVEL_SAP_WS_LETZTEREXPORT for one export mode and keeps its
 * outputs: a message, an error text, a number and three WHAT/WHERE pairs of SQL fragments for TP,
 * the second TP set and EQ. Callers such as TechnischerPlatz.DatenLesen.TPsLesen run Lesen on an
 * already connected DBFactory and then splice the fragments into their own SELECT statements.
 * Protokoll pairs a target file with the text buffer that SAPTPsNachOracle fills.
 */
using System;
using System.Text;
using System.Data;
using System.Data.Common;
using System.IO;

using SYVELIO;
using Oracle.ManagedDataAccess.Client;

namespace syvaVio.LORBEVEL.SAP
{
    #region LetzterExport

    /// <summary>
    /// Holds the results of one Lesen call; the strings stay null and Nummer stays 0 until Lesen
    /// runs, and each further call overwrites all of them.
    /// </summary>
    public class LetzterExport : IDisposable
    {
        #region Properties

        public short Nummer { get; set; }
        public string Meldung { get; set; }
        public string Fehler { get; set; }
        /// <summary>
        /// What and Where are raw SQL fragments: TPsLesen puts the What text after SELECT and the
        /// Where text directly after the alias obj, so the Where text has to carry its own WHERE
        /// keyword or be empty.
        /// </summary>
        public string What_Klausel_TP { get; set; }
        public string Where_Klausel_TPII { get; set; }
        public string What_Klausel_TPII { get; set; }
        public string Where_Klausel_TP { get; set; }
        public string What_Klausel_EQ { get; set; }
        public string Where_Klausel_EQ { get; set; }

        #endregion Properties

        /// <summary>
        ///  Datenbankobjekt lesen Stored Proc PROCEDURE P_LORBEVEL_SAP_WS_LETZTEREXPORT
        ///  selectiert, welche Objekte gelesen/geprüft werden sollen 
        /// </summary>
        /// <param name="DbOra"></param>
        /// <param name="ParKennwort"></param>
        /// <param name="PruefeAufZulässigkeit_DC_oder_Export"></param>
        /// <returns></returns>
        public bool Lesen(DBFactory DbOra, string ParKennwort, string PruefeAufZulässigkeit_DC_oder_Export)
        {
            string sql = "P_LORBEVEL_SAP_WS_LETZTEREXPORT";
            // The command is created on DbOra's existing connection, so Verbinden must have
            // succeeded before Lesen; disposing the command leaves that connection usable for the
            // caller's queries.
            using (DbCommand dbCommand = DbOra.Verbindung.CreateCommand())
            {
                dbCommand.CommandType = CommandType.StoredProcedure;
                dbCommand.CommandText = sql;
                OracleParameter parameterDCoderEX =
                    new OracleParameter("dcoderex", OracleDbType.Varchar2, 5, null, ParameterDirection.Input);
                parameterDCoderEX.Value = PruefeAufZulässigkeit_DC_oder_Export;

                OracleParameter parameterMsg =
                    new OracleParameter("message", OracleDbType.Varchar2, 4000, null, ParameterDirection.Output);
                OracleParameter parameterMErr =
                    new OracleParameter("fehler", OracleDbType.Varchar2, 250, null, ParameterDirection.Output);
                OracleParameter parameterMaxNumO =
                    new OracleParameter("maxnumo", OracleDbType.Int16, 10, null, ParameterDirection.Output);

                OracleParameter parameterWhatKlauselTP =
                    new OracleParameter("whatklauseltp", OracleDbType.Varchar2, 500, null, ParameterDirection.Output);
                OracleParameter parameterWhereKlauselTP =
                    new OracleParameter("whereklauseltp", OracleDbType.Varchar2, 500, null, ParameterDirection.Output);
                OracleParameter parameterWhatKlauselTPII =
                    new OracleParameter("whatklauseltpII", OracleDbType.Varchar2, 500, null, ParameterDirection.Output);
                OracleParameter parameterWhereKlauselTPII =
                    new OracleParameter("whereklauseltpII", OracleDbType.Varchar2, 500, null, ParameterDirection.Output);
                OracleParameter parameterWhatKlauselEQ =
                   new OracleParameter("whatklauseleq", OracleDbType.Varchar2, 500, null, ParameterDirection.Output);
                OracleParameter parameterWhereKlauselEQ =
                    new OracleParameter("whereklauseleq", OracleDbType.Varchar2, 500, null, ParameterDirection.Output);

                // ODP.NET binds parameters by position by default, so this add order has to match
                // the procedure's parameter order, not just its names.
                dbCommand.Parameters.Add(parameterDCoderEX);
                dbCommand.Parameters.Add(parameterMsg);
                dbCommand.Parameters.Add(parameterMErr);
                dbCommand.Parameters.Add(parameterMaxNumO);
                dbCommand.Parameters.Add(parameterWhatKlauselTP);
                dbCommand.Parameters.Add(parameterWhereKlauselTP);
                dbCommand.Parameters.Add(parameterWhatKlauselTPII);
                dbCommand.Parameters.Add(parameterWhereKlauselTPII);
                dbCommand.Parameters.Add(parameterWhatKlauselEQ);
                dbCommand.Parameters.Add(parameterWhereKlauselEQ);

                dbCommand.ExecuteNonQuery();

                #region Felder befüllen
                Meldung = parameterMsg.Value.ToString();
                Fehler = parameterMErr.Value.ToString();
                // Nummer is parsed from the string form with Convert.ToInt16, so the procedure has
                // to return a value that fits a short; TPsLesen hands it on as maxnum.
                Nummer = Convert.ToInt16(parameterMaxNumO.Value.ToString());
                What_Klausel_TP = parameterWhatKlauselTP.Value.ToString();
                Where_Klausel_TP = parameterWhereKlauselTP.Value.ToString();
                What_Klausel_TPII = parameterWhatKlauselTPII.Value.ToString();
                Where_Klausel_TPII = parameterWhereKlauselTPII.Value.ToString();
                What_Klausel_EQ = parameterWhatKlauselEQ.Value.ToString();
                Where_Klausel_EQ = parameterWhereKlauselEQ.Value.ToString();
                #endregion Felder befüllen
                // Success is signalled only by the literal text "null" in the fehler output; an
                // empty string or any other text makes Lesen return false, and TPsLesen then
                // writes Fehler into its protocol.
                if (Fehler == "null") return true; else return false;
            }
        }
        public void Dispose() { }
        ~LetzterExport() { Dispose(); }
    }
    #endregion Class 

    #region Protokoll
    /// <summary>
    /// SAPTPsNachOracle appends to SB while it works and at the end writes SB to Datei with
    /// File.WriteAllText.
    /// </summary>
    public class Protokoll
    {
        public FileInfo Datei { get; set; }
        public StringBuilder SB { get; set; }
    }
    #endregion Protokoll
}
