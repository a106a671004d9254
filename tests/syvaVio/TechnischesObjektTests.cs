/*
 * Sets up a small schema with a stored procedure and an equipment table through a direct Oracle
 * connection, then reads equipments with Equipment.DatenLesen. The setup statements all run in
 * array order on one connection, and that connection is closed before the reader is created. The
 * test expects the read to fail and report the failure in its status and log, rather than
 * returning an empty list.
 */
using System.Collections.Generic;
using syvaVio.LORBEVEL.SAP;
using Xunit;

namespace Tests.syvaVio
{
    /// <summary>SAP-Schnittstelle: Equipments aus der Oracle-Tabelle T_SAP_GUE_EQ lesen (Oracle-Ersatz, Schema des Benutzers LORBEVEL_SACHINFO).</summary>
    public class TechnischesObjektTests
    {
        /// <summary>Der Tabelle fehlt die Spalte GEAENDERT: das Lesen scheitert und meldet das, statt "keine Veränderungen".</summary>
        [Fact]
        public void LesefehlerDerEquipmentsWirdGemeldet()
        {
            // The schema is dropped and recreated first, so each run starts without leftover
            // objects. The procedure returns the select list 'obj.*' and the always-true condition
            // 'WHERE 1 = 1' for equipments, so the filter itself excludes no row.
            string[] sql =
            {
                "DROP SCHEMA IF EXISTS lorbevel_sachinfo CASCADE",
                "CREATE SCHEMA lorbevel_sachinfo",
                // die Prozedur des Servers gibt die Klauseln der Abfrage seit dem letzten Export aus
                "CREATE PROCEDURE P_LORBEVEL_SAP_WS_LETZTEREXPORT(dcoderex varchar, OUT message varchar, OUT fehler varchar, OUT maxnumo integer, " +
                    "OUT whatklauseltp varchar, OUT whereklauseltp varchar, OUT whatklauseltpII varchar, OUT whereklauseltpII varchar, OUT whatklauseleq varchar, OUT whereklauseleq varchar) " +
                    "LANGUAGE plpgsql AS $$ BEGIN message := 'letzter Export 3'; fehler := 'null'; maxnumo := 3; whatklauseleq := 'obj.*'; whereklauseleq := 'WHERE 1 = 1'; END $$",
                "CREATE TABLE T_SAP_GUE_EQ (CV_ID VARCHAR2(40), EQUNR VARCHAR2(18), POSNR VARCHAR2(30), DEVICE_NO VARCHAR2(30), MANUFACTURER VARCHAR2(30), YEAR_OF_MANUFACTURE VARCHAR2(4), " +
                    "NENNGROESSE VARCHAR2(50), TI_NR VARCHAR2(30), EQUNR_TEXT VARCHAR2(40), CHANGE_INDICATOR VARCHAR2(1))",
                "INSERT INTO T_SAP_GUE_EQ VALUES ('GIS-1', '10000001', 'TP-1', 'D-1', 'Hersteller', '2019', 'DN 100', 'TI-1', 'Zähler', 'C')",
            };
            using (var c = new global::Oracle.ManagedDataAccess.Client.OracleConnection("Data Source=ORCL;User Id=LORBEVEL_SACHINFO;Password=kennwort"))
            {
                c.Open();
                // Each statement gets its own command, and ExecuteNonQuery serves both the DDL and
                // the insert because none of them returns rows.
                foreach (string anweisung in sql)
                    using (var cmd = c.CreateCommand())
                    {
                        cmd.CommandText = anweisung;
                        cmd.ExecuteNonQuery();
                    }
            }

            using (var lesen = new Equipment.DatenLesen())
            {
                // The return value false signals the failure, while eqs, maxnum and protokoll
                // still come back through out parameters.
                Assert.False(lesen.EQsLesen("ORCL", out List<Equipment> eqs, out short maxnum, out string protokoll));
                Assert.Equal("Fehler beim Lesen der Equipments.", lesen.AusStatus);
                // The log names the failing method path, EQsLesen > ReaderEQs, which is more
                // detail than the short status text in AusStatus.
                Assert.Contains("Fehler in EQsLesen > ReaderEQs", protokoll);
            }
        }
    }
}
