using SYVELIO;
using SYVELIO.FdoDienste;
using NetTopologySuite.Geometries;
using Newtonsoft.Json.Bson;
using OSGeo.FDO;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.ClientServices;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Connections.Capabilities;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Filter;
using OSGeo.FDO.Geometry;
using System;
using System.Security.Policy;
using System.Data.SQLite;
using System.Data.Common;
using System.CodeDom.Compiler;
using Autodesk.Fdo.Fdo.Utilities.BulkCopy;
using System.Reflection.Emit;

namespace syvaVio.RennoLix.Spülung_mobil
{
  public class SpülungMobilÜbertragen : IDisposable
  { 
		public string AusStatus { get; set; }

		public SpülungMobilÜbertragen()
		{
			AusStatus = "ok";
		}

		private DBSQLite m_DbSQLite;

		void Schliessen()
		{
			try
			{
				if (m_DbSQLite != null)
					m_DbSQLite.Dispose();
			}
			catch (Exception)
			{ }
		}

		public void Dispose()
		{
			Schliessen();
		}

		~SpülungMobilÜbertragen()
		{
			Dispose();
		}

		/// <summary>
		/// Returns false with AusStatus set if the connection or either statement fails.
		/// </summary>
		public bool Ausführen(string Db3PfadEin)
		{
			//Verbindung zu diese DB
			string conn_s = string.Format("Data Source={0};FailIfMissing=true", Db3PfadEin);

			m_DbSQLite = new DBSQLite();
			m_DbSQLite.FehlerMeldungAusgeben = false;
			if (!m_DbSQLite.Verbinden(conn_s))
			{
				AusStatus = m_DbSQLite.AusStatus;
				return false;
			}


			// Copies mobile records into the main table. Records whose section, type and date
			// already exist there are skipped. Among mobile records sharing that key, only the one
			// with the smallest id_guid is inserted, so two identical field entries yield one row.
			string sql_i = @"
INSERT INTO T_SI_HALTUNG_WARTUNGEN
( HaltungsNummer, Art, Datum, Durchfuehrung_Erfolg, Durchfuehrung_von, Beschreibung, Bemerkungen, Id_guid )
SELECT
 HaltungsNummer, Art, Datum, Durchfuehrung_Erfolg, Durchfuehrung_von, Beschreibung, Bemerkungen, Id_guid
FROM 
 T_SI_HALTUNG_WARTUNGEN_MOBIL wm
WHERE
 NOT EXISTS
 (
   SELECT
    1
   FROM
    T_SI_HALTUNG_WARTUNGEN w
   WHERE
    w.HaltungsNummer =  wm.HaltungsNummer
    AND
    w.Art = wm.Art
    AND
    w.Datum = wm.Datum  
 ) 
 AND NOT EXISTS
 (
   SELECT
    1
   FROM
    T_SI_HALTUNG_WARTUNGEN_MOBIL
   WHERE
    HaltungsNummer =  wm.HaltungsNummer
    AND
    Art = wm.Art
    AND
    Datum = wm.Datum
    AND
    id_guid < wm.id_guid  
 ) 
";
			if (!m_DbSQLite.SQLAktion(sql_i))
			{
				AusStatus = m_DbSQLite.AusStatus;
				return false;
			}

			// Runs only after the insert succeeded. It empties the whole mobile table, including
			// the skipped duplicates.
			sql_i = string.Format(@"DELETE FROM T_SI_HALTUNG_WARTUNGEN_MOBIL");
			if (!m_DbSQLite.SQLAktion(sql_i))
			{
				AusStatus = m_DbSQLite.AusStatus;
				return false;
			}

			m_DbSQLite.Schliessen();

			return true;
		}
  }
}
