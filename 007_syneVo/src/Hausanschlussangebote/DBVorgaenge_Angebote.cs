/*
 * Small Oracle helpers for offers: reading a date column as a day.month.year string and writing an
 * offer date back to the contacts table.
 */
using System;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using SYVELIO;

namespace Hausanschlussangebote
{
    public class DBVorgaenge_Angebote
    {
        /// <summary>
        /// An empty or DBNull field gives "". Otherwise day and month are not zero-padded, so the
        /// 5th of month 3 gives "5.3." followed by the four-digit year.
        /// </summary>
        public static string dbLeseDateTimeAlsString(OracleDataReader _dr, string Feldname)
        {
            string zurueckgegebeneZeit = "";

            if ((Convert.ToString(_dr[Feldname]) != ""))
            {
                DateTime zeitwert = Convert.ToDateTime(_dr[Feldname]);
                zurueckgegebeneZeit = Allgemein.NVL(Convert.ToString(zeitwert.Day.ToString() + "." + zeitwert.Month.ToString() + "." + zeitwert.Year.ToString()), "");
            }

            return zurueckgegebeneZeit;
        }
        /// <summary>
        /// The date is bound as a parameter and parsed by Oracle with 'dd.mm.yy', and a null date
        /// is sent as DBNull. The connection is opened if it is closed and is left open afterwards.
        /// </summary>
        public static void dbSchreibeAngebotsDatumNachOracle(int angebotsid, string datum, OracleConnection conn1)
        {
            string sqlbef = "UPDATE LORBEVEL_SACHINFO.T_ANGEBOTE_HA_KONTAKTE SET DATUM_ANGEBOT = TO_DATE(:datum,'dd.mm.yy')WHERE ID = " + angebotsid.ToString();

            if (conn1.State == ConnectionState.Closed)
            {
                conn1.Open();
            }

            OracleCommand insertCommand = conn1.CreateCommand();

            insertCommand.CommandText = sqlbef;
            insertCommand.Parameters.Add(new OracleParameter("datum", (object)datum ?? DBNull.Value));
            insertCommand.ExecuteReader();

            insertCommand.Dispose();
        }
    }
}
