/*
 * Builds a zip archive for a mobile server deployment from a list of theme names. It reads the
 * tables and SDF files tied to those themes from the parameter database, copies that database to a
 * temp folder and writes a 'UDV-Mobil' rights row into the copy. It then exports the theme tables
 * and selected parameter tables to an SQLite file and zips that file with the running assembly,
 * its config, language and platform folders, DLLs, the documentation MDB, SDF files and the web
 * application folder. Ausfuehren drives the whole run and calls DatenQuelleVerbinden to point m_DB
 * at each table's source. After the archive is saved, it records the run and its themes in the
 * history MDB. Folders in the temp path starting with cvUdv_Mobil are deleted when saving
 * completes and again on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Configuration;
using System.Reflection;
using System.Text.RegularExpressions;

using Ionic.Zip;

namespace UdvMobil
{
	public class ServerExport : IDisposable
	{
		#region Private Felder

		/// <summary>
		/// Source connection for the table export. DatenQuelleVerbinden closes it and replaces it
		/// with a new instance whenever the source name changes, and Dispose(true) disposes
		/// whichever instance is current.
		/// </summary>
		private syneVo.DBFactory m_DB = new syneVo.DBFactory();

		/// <summary>
		/// Theme names passed to the constructor. They are quoted into several SQL IN lists and
		/// iterated again when the history rows are written.
		/// </summary>
		private List<string> m_ThemenListe;

		/// <summary>
		/// Name of the source m_DB is connected to. It is null until the first connection, so the
		/// first comparison in DatenQuelleVerbinden never matches and a connection is always
		/// opened.
		/// </summary>
		private string m_DatenQuellenName;
		/// <summary>
		/// Per-run folder made unique with a Guid. Its cvUdv_Mobil prefix is what
		/// TempVerzeichnisseLoeschen searches for.
		/// </summary>
		private string m_TmpPfad;
		/// <summary>
		/// Decrypted password of the history MDB. It stays null if reading it fails, and
		/// string.Format then inserts an empty password into the connection string.
		/// </summary>
		private string m_datenbankPasswort;
		private bool _disposed;
		#endregion

		#region Objektform

		public ServerExport(syneVo.FormHaupt frmHauptEin, List<string> ThemenListe)
		{
			EinFormHaupt = frmHauptEin;
			m_ThemenListe = ThemenListe;
			// The password is read at construction. A failure only shows a message and does not
			// throw, so the object is still created.
			SetzeDatenbankPasswort();
		}

		public syneVo.FormHaupt EinFormHaupt { get; set; }

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Work is done only when disposing is true, and _disposed is set only on that path. A
		/// finalizer call therefore changes nothing, and a later Dispose() still cleans up.
		/// </summary>
		public void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing)
				{
					// Deletes every cvUdv_Mobil folder in the temp path, not just this run's
					// folder.
					TempVerzeichnisseLoeschen();
					if (m_DB != null)
					{
						m_DB.Dispose();
						m_DB = null;
					}
					_disposed = true;
				}
			}
		}

		~ServerExport()
		{
			Dispose(false);
		}

		private void SetzeDatenbankPasswort()
		{
			try
			{
				// Reads the config file of the executing assembly. A missing key makes the indexer
				// yield null, so .Value throws the NullReferenceException handled by the first
				// catch.
				string encryptedPassword = ConfigurationManager.
					OpenExeConfiguration(Assembly.GetExecutingAssembly().Location).AppSettings.Settings["PasswortParameterMdb"].Value;
				m_datenbankPasswort = StringVerschluesselung.TripleDes.Decrypt(encryptedPassword);
			}
			catch (NullReferenceException)
			{
				SYVELIO.MeldungsFenster.Zeigen("Konnte Passwort der Parameter-MDB nicht ermitteln.\r\nExistiert der Eintrag \"PasswortParameterMdb\"?");
			}
			catch(Exception)
			{
				SYVELIO.MeldungsFenster.Zeigen("Unbekannter Fehler beim Ermitteln des Passwortes der Parameter-Datenbank");
			}

		}
		#endregion

		#region Ausführungsroutine

		/// <summary>
		/// Runs the export end to end. Each failed step returns at once, usually after the helper
		/// or a message box has reported it, and nothing is written to the history. Files already
		/// placed in m_TmpPfad stay there until a later save completes or the object is disposed.
		/// </summary>
		public void Ausfuehren()
		{
			SYVELIO.DB DB = new SYVELIO.DB();
			string SQL, Value, SaveFilePfadName;

			//  DB für die Parameter-Tabelle der cvUDV-Anwendung ermitteln
			//
			SYVELIO.DB DB_para = EinFormHaupt.m_DBPara;

			bool fg_SdfExportieren = true;
			string SdfOrdnerPfad = string.Empty;
			// fg_SdfExportieren stays true whatever the lookup returns, so the existence check
			// below runs every time and an empty path ends the run with a message.
			if (EinFormHaupt.GibParAllg(
				"mobile UDV > Auskunftssystem > ProjektPfad",
				ref SdfOrdnerPfad, false))
			{
				fg_SdfExportieren = true;
			}

			if (fg_SdfExportieren)
			{ 
				if (!Directory.Exists(SdfOrdnerPfad))
				{
					SYVELIO.MeldungsFenster.Zeigen(string.Format("Ordner: '{0}' nicht gefunden!", SdfOrdnerPfad));
					return;
				}
			}

			string ConfigProjektPfad = string.Empty;
			string ProjektPfad = string.Empty;
			if (!EinFormHaupt.GibParAllg(
				"mobile UDV > Auskunftssystem > ProjektPfad", 
				ref ProjektPfad, true))
			{
				// Nix im UDV eingestellt-> Wird TMP verwendet aber dann kann das HBG UDV nicht ausgespielt werden kein SdfOrdnerPfad
				return;
			}
			
			// Takes the last path segment as the project label. For example, "D:\Projekte\Nord"
			// gives "Nord", while a trailing backslash gives an empty label.
			string[] pfade = Regex.Split(ProjektPfad, @"\\");
			ConfigProjektPfad = pfade[pfade.Length - 1];

			// Nächste Id der Ausspielung ermitteln
			//
			string AusspielungenMdb = Path.Combine(Path.GetDirectoryName(EinFormHaupt.m_MDBParaPfad), "cvUDV_Mobil_Ausspielungen.mdb");
			int AusspielungId = 1;
			// The IN clause reads the table from the separate history MDB over the parameter
			// connection. With a highest id of 41 the result is 42; on an empty table MAX is null,
			// ToString yields an empty string, and the id stays 1.
			SQL = string.Format("SELECT MAX(ID)+1 as MaxId FROM T_Mobil_Ausspielungen IN '{0}'", SqlMaskieren(AusspielungenMdb));
			if (!DB_para.SQLAbfrage(SQL))
				return;
			if (DB_para.Reader.Read())
			{
				Value = DB_para.Reader[0].ToString();
				if (!String.IsNullOrEmpty(Value))
				{
					AusspielungId = System.Convert.ToInt32(Value);
				}
				else
				{
					AusspielungId = 1;
				}
				DB_para.Reader.Close();
			}

			SaveFileDialog saveFileDialog1 = new SaveFileDialog();

			// Select target archive
			saveFileDialog1.OverwritePrompt = true;
			saveFileDialog1.RestoreDirectory = true;
			// With label Nord and id 42 this proposes
			// "(Nord)_MobileUdv_Server-Export_[Auftrag_42]". The filter lists only earlier exports
			// of the same project.
			saveFileDialog1.FileName = string.
				Format("({0})_MobileUdv_Server-Export_[Auftrag_{1}]", ConfigProjektPfad, AusspielungId);
			saveFileDialog1.Title = "Wählen Sie das Zip-Archiv, in das die Daten zu exportieren sind";
			saveFileDialog1.Filter = string.Format("Zip-Archive (*.zip)|({0})_MobileUdv_Server-Export*.zip|Alle Dateien (*.*)|*.*", ConfigProjektPfad);
			if (saveFileDialog1.ShowDialog() == DialogResult.OK)
				SaveFilePfadName = saveFileDialog1.FileName;
			else
				return;

			string SaveFileOrdner = Path.GetDirectoryName(SaveFilePfadName);

			// The wait cursor is reset when this block ends, including on every early return
			// inside it.
			using (new SYVELIO.WarteMausZeiger(EinFormHaupt))
			{
				// Exportiere die Tabellen des Konfigurationsthemas, *nachdem* die Nutzerrechte eingeschränkt sind,
				// also setze zunächst die Anwenderrechte:

				string ThemenNamenListe = string.Empty;
				// Builds a quoted list for IN clauses. For example, themes A and O'Brien give 'A',
				// 'O''Brien'.
				foreach (string themenName in this.m_ThemenListe)
				{
					if (ThemenNamenListe != string.Empty) ThemenNamenListe += ", ";
					ThemenNamenListe += "'" + SqlMaskieren(themenName) + "'";
				}

				string TabellenListe = string.Empty;

				// Collects the UDV table ids of the themes plus the SQLite names of their rows of
				// type UDV-Tabellendefinition. Joined with commas and no spaces, they become the
				// TabellenEinblenden value of the UDV-Mobil user.
				SQL =
				string.Format("SELECT DISTINCT UdvTabId \n" +
				"FROM \n" +
				" T_Mobil_Themen_Tabs_Udv tv, \n" +
				" T_Mobil_Themen th \n" +
				"WHERE \n" +
				" tv.id_thema = th.id \n" +
				" AND th.name in ( {0} ) \n" +
				"UNION \n" +
				"SELECT DISTINCT SQLite_TabellenName \n" +
				"FROM \n" +
				" T_Mobil_Themen_Tabs_Db tv, \n" +
				" T_Mobil_Themen th \n" +
				"WHERE \n" +
				" tv.id_thema = th.id \n" +
				" AND th.name in ( {0} ) \n" +
				" AND Art_Tabelle = 'UDV-Tabellendefinition' \n" +
				"ORDER BY 1", ThemenNamenListe);

				if (!DB_para.SQLAbfrage(SQL))
					return;

				while (DB_para.Reader.Read())
				{
					string tabName = DB_para.Reader[0].ToString();
					if (TabellenListe != string.Empty)
						TabellenListe += ",";
					TabellenListe += tabName;
				}
				DB_para.Reader.Close();

				// TabInfo-Plural, aber TabName-Singular
				List<TabInfo> TabInfos = new List<TabInfo>();
				// Keeps only the first row for each SQLite table name. A later row with the same
				// target name is dropped, even if it comes from another source.
				HashSet<string> z_SQLite_TabellenName = new HashSet<string>();
				SQL =
					string.Format("SELECT  \n" +
					"   db.UdvDatenquelle, \n" +
					"   db.Art_Tabelle, \n" +
					"   db.DB_TabellenName, \n" +
					"   db.SQLite_TabellenName, \n" +
					"   db.Bemerkungen \n" +
					"FROM \n" +
					" T_Mobil_Themen th, \n" +
					" T_Mobil_Themen_Tabs_db db \n" +
					"WHERE \n" +
					" db.id_thema = th.id \n" +
					" AND th.Name in ( {0} )", ThemenNamenListe);

				if (!DB_para.SQLAbfrage(SQL))
					return;

				while (DB_para.Reader.Read())
				{
					TabInfo tinfo = new TabInfo();
					tinfo.UdvDatenquelle = DB_para.Reader[0].ToString();
					tinfo.Art_Tabelle = DB_para.Reader[1].ToString();
					tinfo.DB_TabellenName = DB_para.Reader[2].ToString();
					tinfo.SQLite_TabellenName = DB_para.Reader[3].ToString();
					if (!z_SQLite_TabellenName.Contains(tinfo.SQLite_TabellenName))
					{
						z_SQLite_TabellenName.Add(tinfo.SQLite_TabellenName);
						TabInfos.Add(tinfo);
					}
				}
				DB_para.Reader.Close();

				#region Sdf-Dateien für HBGs ermitteln
				string SdfDateienDieExportiertWerden = string.Empty;
				if (fg_SdfExportieren)
				{
					// Each non-empty SDF_Dateien value is treated as a regular expression, and the
					// values are joined with "|" into one alternation. For example, "^a\.sdf$" and
					// "^b" give "^a\.sdf$|^b". Empty values are skipped because an empty
					// alternative would match every file name.
					SQL =
						string.Format("SELECT SDF_Dateien FROM T_Mobil_Themen WHERE `Name` in ( {0} ) ", ThemenNamenListe);

					if (!DB_para.SQLAbfrage(SQL))
						return;

					while (DB_para.Reader.Read())
					{
						string sdfEintrag = DB_para.Reader[0].ToString();
						if (sdfEintrag == string.Empty)
							continue;

						if (SdfDateienDieExportiertWerden != string.Empty)
							SdfDateienDieExportiertWerden += "|";

						SdfDateienDieExportiertWerden += sdfEintrag;
					}
					DB_para.Reader.Close();
				}
				#endregion

				// Vorbereitung
				//
				m_TmpPfad = Path.GetTempPath() + "cvUdv_Mobil_" + Guid.NewGuid().ToString();
				try
				{
					Directory.CreateDirectory(m_TmpPfad);
				}
				catch (System.Exception ex)
				{
					SYVELIO.MeldungsFenster.Zeigen(ex);
					return;
				}

				// MDB-Datei in TMP-Ordner kopieren
				//
				string TmpMdb = Path.Combine(m_TmpPfad, "cvUdv.mdb");
				try
				{
					// The export works on this copy, so the rights changes below never reach the
					// original parameter MDB. File.Copy would throw on an existing target, which
					// the fresh Guid folder rules out.
					File.Copy(EinFormHaupt.m_MDBParaPfad, TmpMdb);
				}
				catch (System.Exception ex)
				{
					SYVELIO.MeldungsFenster.Zeigen(ex);
					return;
				}

				#region Auf die Kopie der MDB den Anwender 'UDV-Mobil' setzen
				using (SYVELIO.DB DB2 = new SYVELIO.DB())
				{
					string PAPErgaenzung = "Provider=Microsoft.Jet.OLEDB.4.0";
					// The provider part of the connection string comes from this out parameter.
					SYVELIO.OleDbDienste.GibJetOleDbProvider(out PAPErgaenzung);
					string PS = string.Format("{0};Data Source={1};Persist Security Info=False", PAPErgaenzung, TmpMdb);
					if (!DB2.Verbinden(PS))
						return;

					// UDV-Anwender-Datensatz 'UDV-Mobil' löschen, falls ein solcher Datensatz schon vorhanden ist 
					//
					SQL = "DELETE FROM T_Vwg_Rechte WHERE AnmeldeName = 'UDV-Mobil'";
					// Removing any existing UDV-Mobil row first leaves exactly one such row after
					// the insert.
					if (!DB2.SQLAktion(SQL)) return;

					// Anwender 'UDV-Mobil'
					//
					SQL = string.Format(
				  "INSERT INTO T_Vwg_Rechte( " +
					"Anmeldename, " +
					"TabellenEinblenden, " +
					"TabellenSchreiben, " +
					"DokuVwgSchreiben " +
				  ")\n" +
				  "VALUES( " +
					"'UDV-Mobil', " +
					"'{0}', " +
					"'%', " +
					"'%' " +
				  ")", SqlMaskieren(TabellenListe));
					// Both write columns get '%'. TabellenListe is escaped because its table names
					// come from database rows.
					if (!DB2.SQLAktion(SQL)) return;
				}
				#endregion

				string TmpDB3Pfad;
				using (syneVo.SQLiteExport SQExp = new syneVo.SQLiteExport())
				{
					SQExp.InternaAusspielen = false;
					SQExp.EinParaPfad = EinFormHaupt.m_MDBParaPfad;
					// Must succeed before any table is exported. The run id is passed as a string.
					if (!SQExp.UdvMobilInit(AusspielungId.ToString()))
						return;

					// Tables are exported in query order. Consecutive tables from the same source
					// reuse the open connection, because DatenQuelleVerbinden returns early when
					// the name is unchanged.
					foreach (TabInfo tinfo in TabInfos)
					{
						// Datenbankverbindung herstellen zur Export-Tabelle
						if (!DatenQuelleVerbinden(tinfo.UdvDatenquelle))
							return;

						if (!SQExp.UdvMobilTabelleExportieren(m_DB,
							tinfo.DB_TabellenName,
							tinfo.Art_Tabelle,
							tinfo.SQLite_TabellenName))
							return;

					}

					m_DB.Schliessen();

					#region "^T_Allgemeine_Parameter|^T_Sachdaten_Tabellen|^T_Mobil", "_UDV:", "`");
					// These tables come from the main parameter connection, not from the edited
					// copy. T_Vwg_Rechte matches none of the patterns, so the UDV-Mobil rights row
					// travels only in the copied MDB added to the zip.
					SQExp.TabellenExportieren(EinFormHaupt.m_DBPara,
						// Dieser Ausdruck wird auf den Namen der zu exportierenden Tabelle angewand.
						@"^T_Allgemeine_Parameter" +
						@"|^T_Sachdaten_Tabellen" +
						// Tabellen die mit "T_Mobil" anfangen. z.B.:"T_Mobil_*"
						@"|^T_Mobil",
						// Diese Teilzeichenkette wird der ausgespielten Tabelle vorangestellt
						"_UDV:",
						// Spalten, die mit dieser Zeichenkette beginnen, werden nicht ausgespielt.
						"`");
					#endregion
					SQExp.SQLite_Analysieren();
					// Schließe die Datenbank, denn andernfalls scheitert der Kopiervorgang
					// unter .NET 2.0, weil offenbar die Datenbankdatei noch flock'ed ist.
					TmpDB3Pfad = SQExp.m_TmpDB3Pfad;
				}

				// db3 ins tmp-Verzeichnis verschieben und so umbenennen, dass die Zielanwendung den DateiName
				// findet:
				//
				try
				{
					// File.Move fails while the SQLite file is still open, which is why it follows
					// the end of the SQExp block.
					File.Move(TmpDB3Pfad, Path.Combine(m_TmpPfad, "cvUdv_Mobil.db3"));
				}
				catch (System.Exception ex)
				{
					SYVELIO.MeldungsFenster.Zeigen(ex);
					return;
				}

				// CREATE ZIP ENTRIES
				//
				using (ZipFile zip = new ZipFile())
				{
					try
					{
						// * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * 
						// W I C H T I G !!!! 
						// ModemZip : Dateien größer mehrere Gigabyte kommen sonst nicht im Zip Archiv an.
						zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
						// * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * *
						zip.AddFile(Path.Combine(m_TmpPfad, "cvUdv_Mobil.db3"), string.Empty);

						string AssemblyPfad = Assembly.GetExecutingAssembly().Location;
						// An empty directory name puts the entry at the root of the archive. This
						// applies to every AddFile call below that passes string.Empty.
						zip.AddFile(AssemblyPfad, string.Empty);

						string ConfigPfad = AssemblyPfad + ".config";
						if (File.Exists(ConfigPfad))
							zip.AddFile(ConfigPfad, string.Empty);

						string ExeOrdner = Path.GetDirectoryName(AssemblyPfad);

						// Optional language and platform subfolders are added under their own
						// names, and only if they exist next to the assembly.
						if (Directory.Exists(Path.Combine(ExeOrdner, "de")))
							zip.AddDirectory(Path.Combine(ExeOrdner, "de"), "de");

						if (Directory.Exists(Path.Combine(ExeOrdner, "x86")))
							zip.AddDirectory(Path.Combine(ExeOrdner, "x86"), "x86");

						if (Directory.Exists(Path.Combine(ExeOrdner, "x64")))
							zip.AddDirectory(Path.Combine(ExeOrdner, "x64"), "x64");

						string DoKuVerwaltungMdb = EinFormHaupt.m_DokuVwgMdb;
						// The documentation MDB goes into a Dokumentenverwaltung folder inside the
						// archive.
						if (File.Exists(DoKuVerwaltungMdb))
							zip.AddFile(DoKuVerwaltungMdb, "Dokumentenverwaltung");

						string DLLNichtExportieren = string.Empty;
						// The parameter value is used as a case-insensitive regular expression
						// over DLL file names. For example, "^Test|Debug" excludes Test.dll and
						// MyDebug.dll, while an empty value matches every name, so no DLL is
						// added. If the lookup fails, the run ends without saving.
						if (!EinFormHaupt.GibParAllg(
							"mobile UDV > Export Server > DLLs nicht exportieren",
							ref DLLNichtExportieren, true))
							return;

						foreach (string dllPfad in Directory.GetFiles(ExeOrdner, "*.dll"))
						{
							if (!Regex.IsMatch(Path.GetFileName(dllPfad), DLLNichtExportieren, RegexOptions.IgnoreCase))
								zip.AddFile(dllPfad, string.Empty);
						}

						// Adds the copy that carries the UDV-Mobil rights row, not the original
						// parameter MDB.
						zip.AddFile(TmpMdb, string.Empty);

						#region Sdf zu HBG ins Zip packen
						if (fg_SdfExportieren && SdfDateienDieExportiertWerden != string.Empty)
						{
							// Directory.GetFiles returns full paths, and Path.Combine returns its
							// rooted second argument unchanged, so the entry path is SdfPfad
							// itself.
							string SdfOrtner = SdfOrdnerPfad + @"\sdf";
							//
							foreach (string SdfPfad in Directory.GetFiles(SdfOrtner))
							{
								if (Regex.IsMatch(Path.GetFileName(SdfPfad), SdfDateienDieExportiertWerden, RegexOptions.IgnoreCase))
								{
									zip.AddFile(Path.Combine(SdfOrtner, SdfPfad), string.Empty);
								}
							}
						}
						#endregion

						#region _www-Ordner(UDV-Version) packen
						// From the mdb subfolder, only cvMapGuide.mdb, cvUdv.db3 and files
						// starting with HBG_EXPO. are taken. This step does not depend on the SDF
						// setting.
						string HBG_MDB_Pfad = SdfOrdnerPfad + @"\mdb";
						foreach (string PfadMdb in Directory.GetFiles(HBG_MDB_Pfad))
						{
							if (Regex.IsMatch(Path.GetFileName(PfadMdb), "^cvMapGuide\\.mdb$|^cvUdv\\.db3$|^HBG_EXPO\\.", RegexOptions.IgnoreCase))
							{
								zip.AddFile(Path.Combine(HBG_MDB_Pfad, PfadMdb), string.Empty);
							}
						}
						// Goes two levels above SdfOrdnerPfad. For example, "D:\P\Nord\HBG" leads
						// to "D:\P\_www\_anwendungsdateien", which is added recursively, App_Data
						// included.
						string www_Pfad = Path.Combine(SdfOrdnerPfad, @"..\..\_www\_anwendungsdateien");
						zip.AddDirectory(www_Pfad, "_anwendungsdateien");


						string Pfad_cvMapGuideAdmin = Path.Combine(Path.Combine(SdfOrdnerPfad, @"..\..\_www\_anwendungsdateien\App_Data"), "cvMapGuideAdmin.mdb");
						string TmpPfad_cvMapGuideAdmin = Path.Combine(m_TmpPfad, "cvMapGuideAdmin.mdb");

						try
						{
							// The admin MDB is edited as a temp copy so that the web application's
							// own file is left unchanged.
							File.Copy(Pfad_cvMapGuideAdmin, TmpPfad_cvMapGuideAdmin);
						}
						catch (Exception ex)
						{
							SYVELIO.MeldungsFenster.Zeigen(ex.Message);
							return;
						}
						List<string> cvMapGuideSqlListe = new List<string>();
						SYVELIO.DB dbTmp = new SYVELIO.DB();
						string PAPErgaenzung = "Provider=Microsoft.Jet.OLEDB.4.0";
						SYVELIO.OleDbDienste.GibJetOleDbProvider(out PAPErgaenzung);
						string PS = string.Format("{0};Data Source={1};Persist Security Info=False", PAPErgaenzung, TmpPfad_cvMapGuideAdmin);
						if (!dbTmp.Verbinden(PS))
							return;
						// For each row with an id like "Lokal>Server", the prefix is stripped and
						// the row's value is written to the row "Server". All updates are
						// collected first and run only after the reader is closed.
						SQL = "SELECT * FROM T_Vwg_AllgemeinePara WHERE Id LIKE 'Lokal>%'";
						if (!dbTmp.SQLAbfrage(SQL))
							return;
						while (dbTmp.Reader.Read())
						{
							string parameterId = Regex.Replace(dbTmp.Reader["Id"].ToString(), "^LOKAL>", string.Empty, RegexOptions.IgnoreCase);
							string parameterWert = dbTmp.Reader["Wert"].ToString();

							SQL = string.Format("UPDATE T_Vwg_AllgemeinePara SET Wert = '{0}' WHERE Id = '{1}'", SqlMaskieren(parameterWert), SqlMaskieren(parameterId));
							cvMapGuideSqlListe.Add(SQL);

						}
						dbTmp.Reader.Close();
						foreach (string sqlText in cvMapGuideSqlListe)
						{
							dbTmp.SQLAktion(sqlText);
						}
						dbTmp.Schliessen();
						// Replaces the admin MDB entry that AddDirectory brought in with the
						// edited temp copy.
						zip.RemoveEntry(@"\_anwendungsdateien\App_Data\cvMapGuideAdmin.mdb");
						zip.AddFile(TmpPfad_cvMapGuideAdmin, @"\_anwendungsdateien\App_Data");

						#endregion

						// Records the creation date, machine name and user name in the archive
						// comment.
						zip.Comment = string.Format(
"\r\nDieses Zip-Archiv wurde am {0} auf Computer '{1}' von '{2}' erstellt",
							DateTime.Now.ToShortDateString(), Environment.MachineName, Environment.UserName);

						// Nach dem Speichern: TempVerzeichnisse löschen
						zip.SaveProgress += new EventHandler<SaveProgressEventArgs>(this.ZipSaveProgress);

						// SaveProgress reports Saving_Completed only after every entry has been
						// read. The temp folders holding the db3 and MDB copies are then deleted
						// by ZipSaveProgress.
						zip.Save(SaveFilePfadName);
					}
					catch (System.Exception ex)
					{
						SYVELIO.MeldungsFenster.Zeigen(ex);
						return;
					}
				}

			}


			#region Datenbankverbindung herstellen zur Ausspielungs-Historie

			// Reached only if the whole zip block above finished. An early return there leaves no
			// history entry.
			string PAP = "Provider=Microsoft.Jet.OLEDB.4.0";
			SYVELIO.OleDbDienste.GibJetOleDbProvider(out PAP);

			string connectString = "{0};Data Source={1};Persist Security Info=False;" +
				"Jet OLEDB:Database Password={2}";
			connectString = string.Format(connectString, PAP, AusspielungenMdb, m_datenbankPasswort);

			SYVELIO.DB DB4Ausspuelungshistorie = new SYVELIO.DB();
			if (!DB4Ausspuelungshistorie.Verbinden(connectString))
				return;

			// The date is formatted in the current culture and parsed by CDATE. Only the day is
			// stored, with no time.
			SQL = string.Format(
				"INSERT INTO T_Mobil_Ausspielungen \n" +
				"( Id, ausgespielt_am, ausgespielt_durch ) \n" +
				"VALUES( {0}, CDATE('{1}'), '{2}' )",
				AusspielungId,
				DateTime.Now.ToShortDateString(),
				SqlMaskieren(Environment.UserName));
			if (!DB4Ausspuelungshistorie.SQLAktion(SQL)) return;


			// Tabelle T_Mobil_Ausspielungen_Themen


			int IdNext = 1;
			// Uses the same MAX+1 scheme as the run id, falling back to 1 on an empty table.
			SQL = "SELECT MAX(ID)+1 as IdNext FROM T_Mobil_Ausspielungen_Themen";
			if (!DB4Ausspuelungshistorie.SQLAbfrage(SQL)) return;
			if (DB4Ausspuelungshistorie.Reader.Read())
			{
				string str_Next = DB4Ausspuelungshistorie.Reader[0].ToString();

				if (!String.IsNullOrEmpty(str_Next))
				{
					IdNext = System.Convert.ToInt32(str_Next);
				}
				else
				{
					IdNext = 1;
				}
				DB4Ausspuelungshistorie.Reader.Close();
			}
			// Each theme is inserted by selecting its id from the parameter MDB by name. IdNext
			// advances per theme even when the name matches no row, so three themes take ids 7, 8
			// and 9 after 6.
			foreach (String ThemenName in m_ThemenListe)
			{
				SQL =
				string.Format("INSERT INTO T_Mobil_Ausspielungen_Themen \n" +
				"( Id, Id_Ausspielung, Id_Thema ) \n" +
				"SELECT {0}, {1}, id \n" +
				"FROM T_Mobil_Themen IN '{2}'\n" +
				"WHERE `Name` = '{3}'",
				IdNext++, AusspielungId, SqlMaskieren(EinFormHaupt.m_MDBParaPfad), SqlMaskieren(ThemenName));

				if (!DB4Ausspuelungshistorie.SQLAktion(SQL)) return;
			}
			#endregion

			// Refreshes the main form's table tree for the currently shown table.
			EinFormHaupt.BaumTabellenAufbauen(EinFormHaupt.m_TabellenInfo.Id);

			MessageBox.Show(string.Format("\"{0}\" erfolgreich exportiert", SaveFilePfadName), "Mitteilung", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Cleans up only on the final completion event and ignores the per-entry progress events.
		/// </summary>
		private void ZipSaveProgress(object sender, SaveProgressEventArgs e)
		{
			if (e.EventType == ZipProgressEventType.Saving_Completed)
			{
				TempVerzeichnisseLoeschen();
			}
		}

		/// <summary>
		/// Static and not limited to this instance, so it also removes folders left by other runs.
		/// Any deletion error, such as a locked file, is swallowed so cleanup never throws.
		/// </summary>
		private static void TempVerzeichnisseLoeschen()
		{

			string[] dirs = Directory.GetDirectories(Path.GetTempPath(), "cvUdv_Mobil*");
			foreach (string dir in dirs)
			{
				try
				{
					Directory.Delete(dir, true);
				}
				catch (Exception)
				{ }
			}
		}
		#endregion

		/// <summary>
		/// Escapes a value for a single-quoted Jet string literal. For example, O'Neil becomes
		/// O''Neil, and null becomes an empty string.
		/// </summary>
		private static string SqlMaskieren(string wert)
		{
			return wert == null ? string.Empty : wert.Replace("'", "''");
		}

		/// <summary>
		/// Points m_DB at the named source. It returns true at once if that source (compared
		/// case-insensitively) is already connected. Otherwise it closes m_DB, reads the provider
		/// and source rows and fills the placeholders of the provider's connection template. It
		/// returns false if the query, the connection or any step throws.
		/// </summary>
		private bool DatenQuelleVerbinden(string DatenQuellenName)
		{
			// Providerstring
			string SQL;

			SYVELIO.DB DB_para = EinFormHaupt.m_DBPara;

			// In SYVELIO mode a source named with the "_SYVELIO" suffix is preferred when one exists.
			if (EinFormHaupt.m_fgSYVELIO)
			{
				SQL = string.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'",
					SqlMaskieren(DatenQuellenName + "_SYVELIO"));
				if (EinFormHaupt.m_DBPara.SQLAbfrage(SQL) &&
					EinFormHaupt.m_DBPara.Reader.Read())
				{
					DatenQuellenName += "_SYVELIO";
				}
			}

			if (string.Compare(m_DatenQuellenName, DatenQuellenName, true) == 0)
				return true;

			m_DB.Schliessen();

			string Provider = string.Empty;
			string Providerstring = string.Empty;
			string DBMS = string.Empty;
			string Datenquelle = string.Empty;
			string Anmeldename = string.Empty;
			string Kennwort = string.Empty;

			try
			{
				SQL =
					string.Format("SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort " +
					"FROM T_Daten_Provider p, T_Daten_Quellen q " +
					"WHERE p.Name = q.Provider " +
					"AND q.Name = '{0}'", SqlMaskieren(DatenQuellenName));

				// Verbindungsdaten aus der Parameterdatenbank holen
				if (!DB_para.SQLAbfrage(SQL))
					return false;
				// If no row matches, all six fields stay empty and are passed on as they are.
				// m_DatenQuellenName is still set to the new name.
				if (DB_para.Reader.Read())
				{
					Provider = DB_para.Reader["Provider"].ToString();
					Providerstring = DB_para.Reader["VerbindungsString"].ToString();
					DBMS = DB_para.Reader["DBMS"].ToString();
					Datenquelle = DB_para.Reader["DatenQuelle"].ToString(); ;
					Anmeldename = DB_para.Reader["Anmeldename"].ToString();
					Kennwort = DB_para.Reader["Kennwort"].ToString();
				}
				DB_para.Reader.Close();

				// Verbindungsdaten in Klasse speichern für späteren Gebrauch
				m_DatenQuellenName = DatenQuellenName;

				// Relativer Pfad, z.B. bei Datenquelle 'anlagen.mdb' zum 'Datendirectory'
				if (DBMS == "Jet" && Path.GetDirectoryName(Datenquelle) == string.Empty)
					Datenquelle = Path.GetDirectoryName(EinFormHaupt.m_MDBParaPfad) +
						"\\" + Datenquelle;

				// Before this, a Jet file name without a folder was made absolute. An empty
				// password is replaced by 'Admin'.
				if (Kennwort == string.Empty)
					Kennwort = "Admin";

				// Verbindung aufbauen
				Providerstring = Providerstring.Replace("^Datenquelle", Datenquelle);
				// Placeholders in the provider template are replaced in order. For example, "Data
				// Source=^Datenquelle" with source anlagen.mdb gives "Data Source=" followed by
				// the absolute path built above.
				Providerstring = Providerstring.Replace("^Anmeldename", Anmeldename);
				Providerstring = Providerstring.Replace("^Kennwort", Kennwort);

				// Datenverbindung auf den QUELL-Bestand aufbauen
				m_DB = new syneVo.DBFactory();
				if (!m_DB.Verbinden(Provider, Providerstring))
					return false;
			}
			catch (Exception ex)
			{
				SYVELIO.MeldungsFenster.Zeigen(ex);
				return false;
			}

			return true;
		}

		#region Hilfsklassen
		/// <summary>
		/// Holds one row of T_Mobil_Themen_Tabs_db: which source and table to read, the table type,
		/// and the SQLite table to write.
		/// </summary>
		private class TabInfo
		{
			public string UdvDatenquelle;
			public string Art_Tabelle;
			public string DB_TabellenName;
			public string SQLite_TabellenName;
		}
		#endregion
	}
}
