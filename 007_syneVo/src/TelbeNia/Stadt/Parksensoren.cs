/*
 * Imports parking sensor points from a dBASE file into t_stadt_parksensoren, replacing the table's
 * content. Ausfuehren first calls Init, which reads two Proj4 definitions from the form's general
 * parameters and prepares a parameterized insert; after the user picks a file it truncates the
 * table inside a transaction, reads each sensor, reprojects its coordinates from WGS84 to UTM and
 * inserts it. Any failure aborts the transaction and returns false, while success commits and
 * refreshes the main form's grid.
 */
using SYVELIO;
using syneVo;
using DotSpatial.Projections;
using System;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;

namespace TelbeNia.Stadt
{
	public class Parksensoren
	{
		private FormHaupt m_FormHaupt;

		private syneVo.DBFactory m_DbOra;

		/// <summary>
		/// Both Proj4 strings are filled by Init and stay empty until their parameters are found.
		/// </summary>
		private string m_Par_Proj4_WGS84 = "";

		private string m_Par_Proj4_UTM = "";

		private DbCommand m_CmdInsert = null;

		public Parksensoren(FormHaupt FormHauptEin)
		{
			m_FormHaupt = FormHauptEin;
			m_DbOra = m_FormHaupt.m_DB;
		}

		/// <summary>
		/// Returns false without creating a command if either Proj4 parameter is missing, and the
		/// second lookup is skipped when the first fails. Each call builds a new insert command on
		/// the form's connection whose parameter names match the colon placeholders, so values can
		/// later be set by name.
		/// </summary>
		private bool Init()
		{
			if (m_FormHaupt.GibParAllg("UDV Apps > Proj4 > WGS84", ref m_Par_Proj4_WGS84, fgFlrMdg: false) && m_FormHaupt.GibParAllg("UDV Apps > Proj4 > UTM", ref m_Par_Proj4_UTM, fgFlrMdg: false))
			{
				m_CmdInsert = m_DbOra.Verbindung.CreateCommand();
				DbCommand cmdInsert = m_CmdInsert;
				cmdInsert.CommandText = "\r\nINSERT INTO t_stadt_parksensoren (\r\n    id,\r\n    anbieter,\r\n    wgs84_laenge,\r\n    wgs84_breite,\r\n    utm_ost,\r\n    utm_nord\r\n) VALUES (\r\n    :id,\r\n    :anbieter,\r\n    :wgs84_laenge,\r\n    :wgs84_breite,\r\n    :utm_ost,\r\n    :utm_nord\r\n)\r\n ";
				DbParameter dbParameter = cmdInsert.CreateParameter();
				dbParameter.ParameterName = "id";
				dbParameter.DbType = DbType.String;
				cmdInsert.Parameters.Add(dbParameter);
				DbParameter dbParameter2 = cmdInsert.CreateParameter();
				dbParameter2.ParameterName = "anbieter";
				dbParameter2.DbType = DbType.String;
				cmdInsert.Parameters.Add(dbParameter2);
				DbParameter dbParameter3 = cmdInsert.CreateParameter();
				dbParameter3.ParameterName = "wgs84_laenge";
				dbParameter3.DbType = DbType.Double;
				cmdInsert.Parameters.Add(dbParameter3);
				DbParameter dbParameter4 = cmdInsert.CreateParameter();
				dbParameter4.ParameterName = "wgs84_breite";
				dbParameter4.DbType = DbType.Double;
				cmdInsert.Parameters.Add(dbParameter4);
				DbParameter dbParameter5 = cmdInsert.CreateParameter();
				dbParameter5.ParameterName = "utm_ost";
				dbParameter5.DbType = DbType.Double;
				cmdInsert.Parameters.Add(dbParameter5);
				DbParameter dbParameter6 = cmdInsert.CreateParameter();
				dbParameter6.ParameterName = "utm_nord";
				dbParameter6.DbType = DbType.Double;
				cmdInsert.Parameters.Add(dbParameter6);
				return true;
			}
			return false;
		}

		public bool Ausfuehren()
		{
			if (!Init())
			{
				return false;
			}
			string fileName;
			OpenFileDialog openFileDialog = new OpenFileDialog
			{
				AddExtension = true,
				CheckFileExists = true,
				DefaultExt = "dbf",
				Filter = "DBF-Dateien (*.dbf)|*.dbf",
				Multiselect = false,
				RestoreDirectory = true
			};
			// Cancelling the dialog ends the import before anything is truncated.
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				fileName = openFileDialog.FileName;
			}
			else
			{
				return false;
			}
			using (WarteMausZeiger warteMausZeiger = new WarteMausZeiger(m_FormHaupt))
			{
				syneVo.DBFactory m_DB = m_FormHaupt.m_DB;
				m_DB.TransaktionBeginnen();
				// The table is emptied first, so afterwards it holds only the rows of the chosen
				// file.
				if (!m_DB.SQLAktion("TRUNCATE TABLE t_stadt_parksensoren"))
				{
					m_DB.TransaktionAbbrechen();
					return false;
				}
				ProjectionInfo proj = ProjectionInfo.FromProj4String(m_Par_Proj4_WGS84);
				ProjectionInfo proj2 = ProjectionInfo.FromProj4String(m_Par_Proj4_UTM);
				string JetOleDb;
				OleDbDienste.GibJetOleDbProvider(out JetOleDb);
				// Only the folder of the chosen file enters the connection string; the query below
				// always reads the table Parksensoren from that folder.
				string sQLString = JetOleDb + ";Extended Properties=dBASE IV;Persist Security Info=False;Data Source=" + System.IO.Path.GetDirectoryName(fileName) + ";User Id=admin";
				SYVELIO.DBFactory dBFactory = new SYVELIO.DBFactory();
				if (!dBFactory.Verbinden("System.Data.OleDb", sQLString))
				{
					MeldungsFenster.Zeigen("kann '" + fileName + "' nicht öffnen");
					m_DB.TransaktionAbbrechen();
					return false;
				}
				string sQLString2 = "\r\n\tSELECT\r\n\t Id, Anbieter, x, y\r\n\tFROM\r\n\t Parksensoren\r\n\t";
				if (!dBFactory.SQLAbfrage(sQLString2))
				{
					m_DB.TransaktionAbbrechen();
					return false;
				}
				while (dBFactory.Reader.Read())
				{
					ParksenorenInfo parksenorenInfo = new ParksenorenInfo();
					parksenorenInfo.Id = dBFactory.Reader[0].ToString();
					parksenorenInfo.Anbieter = dBFactory.Reader[1].ToString();
					parksenorenInfo.WGS84_Breite = Convert.ToDouble(dBFactory.Reader[2]);
					parksenorenInfo.WGS84_Laenge = Convert.ToDouble(dBFactory.Reader[3]);
					// One point per row: punkte holds interleaved (laenge, breite) pairs and
					// hoehen holds zeros, the layout ReprojectPoints expects, and it overwrites
					// punkte in place with the UTM coordinates.
					double[] laengen = new double[1]
					{
						parksenorenInfo.WGS84_Laenge
					};
					double[] breiten = new double[1]
					{
						parksenorenInfo.WGS84_Breite
					};
					double[] hoehen = new double[laengen.Length];
					double[] punkte = new double[2 * laengen.Length];
					int num = 0;
					for (int i = 0; i <= laengen.Length - 1; i++)
					{
						punkte[num] = laengen[i];
						punkte[num + 1] = breiten[i];
						hoehen[i] = 0.0;
						num += 2;
					}
					Reproject.ReprojectPoints(punkte, hoehen, proj, proj2, 0, laengen.Length);
					// The easting gets 32000000.0 added, so a reprojected easting of 567890.5 is
					// stored as 32567890.5, while the northing is stored unchanged.
					parksenorenInfo.UTM_Ost = 32000000.0 + punkte[0];
					parksenorenInfo.UTM_Nord = punkte[1];
					try
					{
						m_CmdInsert.Parameters["id"].Value = parksenorenInfo.Id;
						m_CmdInsert.Parameters["anbieter"].Value = parksenorenInfo.Anbieter;
						m_CmdInsert.Parameters["wgs84_laenge"].Value = parksenorenInfo.WGS84_Laenge;
						m_CmdInsert.Parameters["wgs84_breite"].Value = parksenorenInfo.WGS84_Breite;
						m_CmdInsert.Parameters["utm_ost"].Value = parksenorenInfo.UTM_Ost;
						m_CmdInsert.Parameters["utm_nord"].Value = parksenorenInfo.UTM_Nord;
						m_CmdInsert.ExecuteNonQuery();
					}
					catch (Exception ex)
					{
						// The first failed insert aborts the transaction and ends the import.
						MeldungsFenster.Zeigen(ex);
						m_DB.TransaktionAbbrechen();
						return false;
					}
				}
				dBFactory.Reader.Close();
				// Commits only after every row was inserted, then refills the grid to show the new
				// content.
				m_DB.TransaktionBeenden();
				m_FormHaupt.DataGridFuellen("", true);
			}
			return true;
		}
	}
}
