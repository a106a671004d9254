/*
 * Sorts line sections into due groups by their next flushing date, taken from SQLite maintenance
 * data, and writes the matching features from one SDF file into a new SDF file. Ausführen runs
 * Init, GruppenWerteErmitteln, SDFSchreiben and Schliessen in that order and stops at the first
 * step that returns false, leaving the reason in AusStatus. All SQL steps reuse the query text in
 * m_Par_SQL_Haltung_Faellig and share one SQLite connection and reader. SDFSchreiben reads the
 * groups that GruppenWerteErmitteln put into AusGruppenInfo, so it must run after it.
 */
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
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Policy;
using System.Data.SQLite;
using System.Data.Common;
using System.CodeDom.Compiler;
using Autodesk.Fdo.Fdo.Utilities.BulkCopy;
using System.Reflection.Emit;

namespace syvaVio.RennoLix.Spülung_mobil
{
	/// <summary>
	/// Besides Dispose, the finalizer also calls Schliessen, so Schliessen can run more than once
	/// for one instance.
	/// </summary>
	public class SpülungHaltungenNachFälligkeit : IDisposable
	{
		//Eingabe
		//------
		FdoDienste.FdoProvider m_FdoProvider; //Zielformat
		/// <summary>
		/// The connection string sets FailIfMissing=true, so a wrong path makes Init fail instead
		/// of creating an empty database.
		/// </summary>
		public string EinSQLitePfad { get; set; }
		/// <summary>
		/// Opened read-only as the copy source, and Init requires the file to exist.
		/// </summary>
		public string EinSdfLesen { get; set;}
		/// <summary>
		/// Deleted and created anew on every run of SDFSchreiben.
		/// </summary>
		public string EinSdfErgebnis { get; set;}

		//Ausgabe
		//-------
		public string AusStatus { get; set; }
		/// <summary>
		/// Grows with the envelope of every line feature in the result file, so it spans all copied
		/// lines.
		/// </summary>
		public SYVELIO.PunktMinMax AusFenster { get; set; }

		/// <summary>
		/// One due group: its label text, its row count, and a colour number handed out from 1 in
		/// order of falling count.
		/// </summary>
		public  class GruppenInfo
		{
		  public string GruppenWert = "";
		  public int Anzahl;
		  public int FarbNr;
		}
		/// <summary>
		/// Stays null until GruppenWerteErmitteln has run, and SDFSchreiben loops over it.
		/// </summary>
		public List<GruppenInfo> AusGruppenInfo { get; set; }	

		DBSQLite m_DbSQLite = new DBSQLite();
		/// <summary>
		/// Opens the connection only if it is not open yet, so a second call reuses it; it returns
		/// false with AusStatus set.
		/// </summary>
		bool Init()
		{
			m_DbSQLite.FehlerMeldungAusgeben = false;
			AusStatus = "ok";

			//Datenbankverbindung
			// - - - - - - - - - 
			if (m_DbSQLite.Verbindung.State != System.Data.ConnectionState.Open)
			{
				string conn_s = string.Format("Data Source={0};FailIfMissing=true", EinSQLitePfad);
				m_DbSQLite.FehlerMeldungAusgeben = false;
				if (!m_DbSQLite.Verbinden(conn_s))
				{
					   AusStatus = m_DbSQLite.AusStatus; 
					   return false;
				}
			}

			//SDF-Datei muss existieren
			// - - - - - - - - - - - - 
			m_DbSQLite.FehlerMeldungAusgeben = false;
			// Only the source file is checked here, because the target file is created later.
			if (! File.Exists(EinSdfLesen))
			{
				AusStatus = string.Format("kann '{0}' nicht finden", EinSdfLesen);
				return false;
			}

			return true;
		}

		/// <summary>
		/// UNION merges both maintenance tables and drops duplicate number/date pairs, and the
		/// latest date per section is the base. The next date adds the interval: unit J with value
		/// 2 adds 24 months, unit W with value 3 adds 21 days. An unknown unit gives no next date,
		/// and with a positive interval that counts as overdue. The inner joins drop sections
		/// without an interval entry or without an active graphics row. The first matching WHEN
		/// wins, so exactly 7 days falls into the one-week group.
		/// </summary>
		string m_Par_SQL_Haltung_Faellig = @"
WITH 
V_Halt as
(
 SELECT
  Haltungsnummer, Datum
 FROM
  T_SI_HALTUNG_WARTUNGEN
  
 UNION
 
 SELECT
  Haltungsnummer, Datum
 FROM
  T_SI_HALTUNG_WARTUNGEN_MOBIL
),

V_Spuel_Letzt as
(
SELECT
 HaltungsNummer, max(Datum) as Datum
FROM
 V_Halt
GROUP BY
 Haltungsnummer
),

V_Spuel_Next as
(

SELECT
 sp.Haltungsnummer,
 sp.datum as spuel_letzte,
 CASE
  WHEN INTERVALL_WERT IS NULL OR INTERVALL_WERT = 0 OR INTERVALL_EINHEIT IS NULL OR INTERVALL_EINHEIT = '-' THEN NULL
  WHEN zu.INTERVALL_EINHEIT = 'J' THEN strftime( '%Y-%m-%d %H:%M:%S', sp.datum, '+' || (SELECT 12*zu.intervall_wert) || ' months' )
  WHEN zu.INTERVALL_EINHEIT = 'M' THEN strftime( '%Y-%m-%d %H:%M:%S', sp.datum, '+' || zu.intervall_wert || ' months' ) 
  WHEN zu.INTERVALL_EINHEIT = 'W' THEN strftime( '%Y-%m-%d %H:%M:%S', sp.datum, '+' || (SELECT 7*zu.intervall_wert) || ' days' )
  WHEN zu.INTERVALL_EINHEIT = 'T' THEN strftime( '%Y-%m-%d %H:%M:%S', sp.datum, '+' || zu.intervall_wert || ' days' )
 END spuel_naechste, 

 zu.intervall_wert,
 zu.intervall_einheit,
 zu.wartung_nicht_moeglich,
 
 g.enum
FROM
 V_Spuel_Letzt sp
 
  JOIN T_SI_HALTUNG_WARTUNG_ZUORD zu
   ON zu.Haltungsnummer = sp.Haltungsnummer
   
  JOIN V_GRAFIK_HALTUNGEN_AKTIV g
   ON g.Nummer = sp.Haltungsnummer
   
)


SELECT 
 Haltungsnummer,
 spuel_letzte,
 spuel_naechste,
 
 case
   when wartung_nicht_moeglich = 'J' THEN 'nicht möglich' 
   when spuel_naechste is null AND intervall_wert > 0 AND intervall_einheit <> '-' THEN 'überfällig' 
   when julianday(spuel_naechste) - julianday('now') < 0 THEN 'überfällig' 
   when julianday(spuel_naechste) - julianday('now') BETWEEN 0 AND 7 THEN 'innerhalb einer Woche'
   when julianday(spuel_naechste) - julianday('now') BETWEEN 7 AND 30 THEN 'innerhalb eines Monats'
   when julianday(spuel_naechste) - julianday('now') BETWEEN 30 AND 60 THEN 'innerhalb von zwei Monaten'
   when julianday(spuel_naechste) - julianday('now') BETWEEN 60 AND 365 THEN 'innerhalb eines Jahres'
   when julianday(spuel_naechste) - julianday('now') > 365 THEN 'mehr als ein Jahr'
   else 'unbestimmt'
  end faellig,
 
 intervall_wert,
 intervall_einheit,
 wartung_nicht_moeglich,
 enum
FROM
 V_Spuel_Next sn       
";

		/// <summary>
		/// Filled by GruppenWerteErmitteln, and its emptiness check stops the run when the query
		/// returns no rows.
		/// </summary>
		StringBuilder m_ENumListe = new StringBuilder();
		/// <summary>
		/// Always true here, so the grouped count query always runs.
		/// </summary>
		bool m_fgGruppieren = true; //für einfärben der Zielklassen nach Fälligkeit

		/// <summary>
		/// Runs the due query once to make sure rows exist, then runs it again wrapped in a GROUP
		/// BY to build AusGruppenInfo.
		/// </summary>
		bool GruppenWerteErmitteln()
		{
		  //Datenbankverbindung
		  // - - - - - - - - - 
		  if (!m_DbSQLite.SQLAbfrage(m_Par_SQL_Haltung_Faellig))
		  {
			  AusStatus = m_DbSQLite.AusStatus;  //Fehlermeldung kommt aus der DB-Klasse
			  return false;
		  }

		  // Ausführen der Datenbankabfrage
		  while (m_DbSQLite.Reader.Read())
		  {
			string haltungsnummer = m_DbSQLite.Reader["ENum"].ToString();

			// Puts a separator before every entry except the first.
			if (m_ENumListe.Length > 0) m_ENumListe.Append(", ");
			m_ENumListe.Append("'" + haltungsnummer + "'");
		  }
		  m_DbSQLite.Reader.Close();

		  // With no rows, SDFSchreiben would have nothing to copy, so the run stops here.
		  if (m_ENumListe.Length == 0)
		  {
			AusStatus = "keine Haltung gefunden!";
			return false;
		  }

		  int nColMax = 1;

		  if (m_fgGruppieren)
		  {

			AusGruppenInfo = new List<GruppenInfo>();
			// Groups by the first column and sorts by the count, largest first. With 40 overdue
			// rows and 12 due within a week, the overdue group gets FarbNr 1 and the one-week
			// group gets FarbNr 2.
			string sSQL = string.Format(@"

SELECT
 faellig as GruppenWert,
 count(*) as Anzahl

FROM
 (
   {0}
 )

GROUP BY 1
ORDER BY 2 desc


", m_Par_SQL_Haltung_Faellig);	

			if (!m_DbSQLite.SQLAbfrage(sSQL))
			{
			   AusStatus = m_DbSQLite.AusStatus;
			   return false;
			}

			// Ausführen der Datenbankabfrage
			while (m_DbSQLite.Reader.Read())
			{
			  GruppenInfo dsi = new GruppenInfo();
			  dsi.GruppenWert = m_DbSQLite.Reader["GruppenWert"].ToString().Trim();
			  dsi.Anzahl      = Convert.ToInt32(m_DbSQLite.Reader["Anzahl"]);
			  dsi.FarbNr      = nColMax++;
			  AusGruppenInfo.Add(dsi);		 
			}
			m_DbSQLite.Reader.Close();
		  }

		  return true;
		}

		bool SDFSchreiben()
		{
			//Ausgabedatei muss erstmal gelöscht werden
			// - - - - - - - - - - - - - - - - - - - - 
			try
			{
				// If the old file cannot be deleted, for example because it is locked, the method
				// stops before creating anything.
				if (File.Exists(EinSdfErgebnis))
				   File.Delete(EinSdfErgebnis);
			}
			catch (Exception eErr) 
			{
				AusStatus = string.Format("kann {0} nicht löschen!\n\n{1}",EinSdfErgebnis, eErr.Message);
				return false;
			}

			try
			{
				var connectionManager = FeatureAccessManager.GetConnectionManager();

				//SDF erzeugen
				//------------
				SYVELIO.FdoDienste.FdoDienste  fdo = new SYVELIO.FdoDienste.FdoDienste(m_FdoProvider);
				bool ok = fdo.SDFErzeugen(EinSdfErgebnis);
				if (!ok)
				{
					AusStatus = fdo.AusStatus;
					return false;
				}
				fdo.VerbindungSchliessen();

				//Kopierstruktur anlegen - vereinfacht!!
				//---------------------
				

				var bulkCopy = new Autodesk.Fdo.Fdo.Utilities.BulkCopy.BulkCopy();
				bulkCopy.TransactionSize = 10000;
				bulkCopy.Options = 4;

				//Kopieren
				//--------
				var fdoVerbSrc = connectionManager.CreateConnection(fdo.GibProviderName());
				// Two connections to the same provider: the source is opened read-only and the
				// target writable.
				var fdoVerb    = connectionManager.CreateConnection(fdo.GibProviderName());

				string conn_s = string.Format("File={0};ReadOnly=TRUE", EinSdfLesen);

				fdoVerbSrc.ConnectionString = conn_s;

				try
				{
					fdoVerbSrc.Open();
				}
				catch (Exception eErr)
				{
					AusStatus = eErr.Message + "\n" + eErr.StackTrace + "\n\n" + EinSdfLesen;
					return false;
				}

				conn_s = string.Format("File={0};ReadOnly=FALSE", EinSdfErgebnis);
				fdoVerb.ConnectionString = conn_s;
				try
				{
					fdoVerb.Open();
				}
				catch (Exception eErr)
				{
					AusStatus = eErr.Message + "\n" + eErr.StackTrace + "\n\n" + EinSdfErgebnis;
					return false;
				}

				var capabilities = fdoVerb.ConnectionCapabilities;
				var tc = capabilities.SupportsTransactions();

				bulkCopy.SourceConnection  = fdoVerbSrc;
				bulkCopy.TargetConnection  = fdoVerb;


				// A single schema mapping with the same schema name on both sides, and each group
				// adds its class mappings to it.
				var mappingShemCollection = bulkCopy.MappingSchemas;
				var schemaMapping         = new MappingSchema();

				schemaMapping.SourceSchemaName = fdo.GibSchemaName(); 
				schemaMapping.TargetSchemaName = fdo.GibSchemaName();

				mappingShemCollection.Add(schemaMapping);

				//Besonderheiten
				// - - - - - - -
				Dictionary<string, bool> gefundeneHaltungen= new Dictionary<string, bool>();  //jede Haltung kommt einmal vor

				//für jeden ermittelten Fälligkeitszeitraum werden die Haltungen in das SDF kopiert
				foreach (var dsi in AusGruppenInfo)
				{
					StringBuilder hlist = new StringBuilder();

					//alle Datensätze dieser Gruppe durchlaufen
					string sSQL = string.Format(@"SELECT ENum FROM ( {0} ) WHERE faellig = '{1}'", 
						m_Par_SQL_Haltung_Faellig, dsi.GruppenWert.Replace("'", "''"));


					if (!m_DbSQLite.SQLAbfrage(sSQL))
					{
						AusStatus = m_DbSQLite.AusStatus;
						return false;
					}

					// All values are collected before the reader is closed.
					List<string> enums = new List<string>();
					while (m_DbSQLite.Reader.Read())
					{
						string enum1 = m_DbSQLite.Reader["ENum"].ToString();
						enums.Add(enum1);
					}

					foreach (string enum1 in enums)
					{
						if (gefundeneHaltungen.ContainsKey(enum1)) continue;
						gefundeneHaltungen[enum1] = ok;

						if (hlist.Length > 0) hlist.Append(", ");
						hlist.Append("'" + enum1.Replace("'", "''") + "'");
					}

					m_DbSQLite.Reader.Close();

					// A group whose sections were all copied earlier is skipped, so no bulk copy
					// runs for it.
					if (hlist.Length == 0) continue;

					// This FDO filter selects the copy and also the property updates below, so
					// both touch the same features.
					string filter = string.Format(@"ENum in ( {0} )", hlist.ToString());

					var klassen = schemaMapping.MappingClasses;
					// Polygons and lines are copied with the same filter.
					var polyg_x = new Autodesk.Fdo.Fdo.Utilities.BulkCopy.MappingClass();
					polyg_x.SourceClassName = "Polygon";
					polyg_x.TargetClassName = "Polygon";
					polyg_x.Filter          = Filter.Parse(filter);

					klassen.Add(polyg_x);

					var line_x                 = new Autodesk.Fdo.Fdo.Utilities.BulkCopy.MappingClass();
					line_x.SourceClassName     = "Polylinie";
					line_x.TargetClassName     = "Polylinie";
					line_x.Filter              = Filter.Parse(filter);
					klassen.Add(line_x);

					// Copies only the class mappings currently in the collection, which are this
					// group's, because they are cleared at the end of each pass.
					bulkCopy.Execute();

					//jetzt noch die zusätzlichen Felder mit Inhalt versehen
					string thema = string.Format("Gruppe_{0}", dsi.GruppenWert ); 

					// The update result is ignored. A failure only overwrites AusStatus, and the
					// loop goes on.
					SDFPropertyAktualisieren(fdoVerb, "Polylinie", "Thema", filter, thema);
					SDFPropertyAktualisieren(fdoVerb, "Polygon" , "Thema", filter, thema);

					// This is a verbatim string, so the text holds a backslash followed by n, not
					// a line break.
					string smo = string.Format(@"\n\nSpülung fällig: {0}", dsi.GruppenWert);
					SDFPropertyAktualisieren(fdoVerb, "Polylinie", "TooltipDyn", filter, smo);
					SDFPropertyAktualisieren(fdoVerb, "Polygon" , "TooltipDyn", filter, smo);

					// Clearing the mappings keeps the next group's Execute from copying this
					// group's features again.
					klassen.Clear();
				}

				capabilities.SupportsTransactions();
				fdoVerbSrc.Close();
				fdoVerb.Close();

				//alle Features durchgehen
				AusFenster = new PunktMinMax();

				// The target file is reopened read-only just to compute the extent.
				conn_s = string.Format("File={0};ReadOnly=TRUE", EinSdfErgebnis);
				fdoVerb.ConnectionString = conn_s;
				fdoVerb.Open();

				OSGeo.FDO.Geometry.FgfGeometryFactory geofac  = new OSGeo.FDO.Geometry.FgfGeometryFactory();

				var cmdABF = (ISelect) fdoVerb.CreateCommand(CommandType.CommandType_Select);
				// The class name is qualified with the schema name CyraRia.
				string featName = string.Format("CyraRia:{0}", "Polylinie");
				cmdABF.SetFeatureClassName( featName);

				var fdoreader = cmdABF.Execute();

				if (fdoreader != null)
					while (fdoreader.ReadNext())
					{
						byte[] bytes = fdoreader.GetGeometry("Geometrie");

						var geom = geofac.CreateGeometryFromFgf(bytes);
						// Only the type name ILineStringImp is handled, so other geometry types do
						// not widen AusFenster.
						var geomTyp = geom.GetType().Name;

						var rstr  = fdoreader.GetString("ENum");

						switch (geomTyp)
						{
							case "ILineStringImp":
								var linestring = (OSGeo.FDO.Geometry.ILineString)geom;
								// Adding the lower-left and upper-right corners of each envelope
								// is enough for the overall extent.
								SYVELIO.Komplex p1 = new SYVELIO.Komplex(linestring.Envelope.MinX, linestring.Envelope.MinY);
								AusFenster.NeuerPunkt(p1);

								p1 = new SYVELIO.Komplex(linestring.Envelope.MaxX, linestring.Envelope.MaxY);
								AusFenster.NeuerPunkt(p1);

								break;

						}
					}

				//Datenleser freigeben...
				// ----------------------
				fdoreader?.Close();
				fdoreader?.Dispose();

				fdoVerb.Close();
			}
			catch (Exception eErr)
			{
				 // Catches any FDO or I/O exception from the steps above and puts the stack trace
				 // into AusStatus.
				 AusStatus = eErr.Message + "\n" + eErr.StackTrace; 
				 return false;
			}
			return true;
		}

		/// <summary>
		/// Sets one property on all features of the class that match the filter and returns how
		/// many were changed, or 0 after an exception, with AusStatus set.
		/// </summary>
		private int SDFPropertyAktualisieren(IConnection FdoVerb, string FeatureKlasse, string PropName, string Filter, string WertNeu)
		{
			var pValue = new PropertyValue();

			try
			{
				var fdoCom    = (IUpdate)FdoVerb.CreateCommand(CommandType.CommandType_Update);

				fdoCom.SetFeatureClassName("CyraRia:" + FeatureKlasse);
				fdoCom.SetFilter(Filter);


				var pValColl = fdoCom.PropertyValues;
				var valExpr = new DataValue(WertNeu);

				pValue.SetName(PropName);
				pValue.Value = valExpr;

				pValColl.Add(pValue);

				var rowsDel = fdoCom.Execute();


				return rowsDel;
			}
			catch (Exception eErr)
			{
				AusStatus = eErr.Message + "\n" + eErr.StackTrace;
				return 0;
			}
		}



		/// <summary>
		/// Exceptions from Dispose are swallowed, because this also runs from the finalizer and
		/// from Ausführen.
		/// </summary>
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

		~SpülungHaltungenNachFälligkeit()
		{
			Dispose();
		}

		/// <summary>
		/// The default value 0 is converted to the provider enum.
		/// </summary>
		public SpülungHaltungenNachFälligkeit(FdoDienste.FdoProvider FdoProviderEin = 0)
		{
			m_FdoProvider    = FdoProviderEin;
		}

		/// <summary>
		/// Each step reports failure through its return value and AusStatus. Schliessen runs here
		/// only on success, and on failure the connection is released later by Dispose.
		/// </summary>
		public bool Ausführen()
		{

		  //Initialisierung
		  //---------------
		  if (!Init()) return false;


		  if (!GruppenWerteErmitteln()) return false;

		  if (!SDFSchreiben()) return false;

		  Schliessen();

		  return true;
		}
	}
}
