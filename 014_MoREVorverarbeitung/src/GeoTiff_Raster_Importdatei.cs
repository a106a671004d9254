/*
 * Imports a GeoTIFF raster through GDAL into the preprocessing database in two phases. Öffnen
 * opens the file and turns axis sizes, origins, resolutions, band statistics and metadata into
 * tags. It returns them as a list of SQL statements together with the axis channel values and
 * spatial reference scripts. SubsetsErzeugen later loads the stored import package and lets
 * gtiff_LeseDaten turn its index ranges into a geographic window and reopen the file. It then
 * hands each band-named variable to SubsetsDatenfestschreiben, which chains GDAL crop, resample
 * and optional reprojection into numbered TIFF files, registers them and, for small rasters,
 * pushes the pixels through PostGIS point, raster and TIFF tables. The GDAL handle in _dataset is
 * shared by these methods.
 */
using SYVELIO;
using OSGeo.GDAL;
using OSGeo.OGR;
using OSGeo.OSR;
using PostgreSQLCopyHelper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using static MoRE.Vorverarbeitung.VV;
using static MoRE.Vorverarbeitung.VV.Raster_Importdatei;
using static MoRE.Vorverarbeitung.VariablenbereichRaster;

namespace MoRE.Vorverarbeitung
{
	/// <summary>
	/// Raster import for one GeoTIFF file. The members not declared here, such as Tagliste, Dbpg,
	/// MDB, ImportPaket, Geobereich, Dimensionen and Prot, carry the state that the methods below
	/// read and fill.
	/// </summary>
	public class GeoTiff_Raster_Importdatei : Raster_Importdatei
	{
		/// <summary>
		/// GDAL handle of the opened file, set by Öffnen and again by gtiff_LeseDaten.
		/// SubsetsDatenfestschreiben receives it as a parameter of the same name, which hides this
		/// property inside that method.
		/// </summary>
		private Dataset _dataset { get; set; }

		/// <summary>
		/// Starts with an empty tag list and builds the Importpaket_Raster with this instance
		/// passed to it, so the package is tied to this file.
		/// </summary>
		public GeoTiff_Raster_Importdatei(string bezeichner, FileInfo importdatei, SYVELIO.Datenbankfunktionen.postgres dbpg, SYVELIO.Datenbankfunktionen.mdb mDB) : base(bezeichner, importdatei)
		{
			Bezeichner = bezeichner;
			Datei = importdatei;
			Tagliste = new List<Allgemein.tag>();
			Dbpg = dbpg;
			MDB = mDB;
			ImportPaket = new Importpaket_Raster(dbpg, mDB, this);
		}

		/// <summary>
		/// Returns null when GDAL cannot be registered or the file cannot be opened. Otherwise it
		/// returns SQL text in this order: one t_kanaele insert per X column, one per Y row, up to
		/// three spatial reference scripts, then one insert per collected tag. Tagliste is cleared
		/// first, so a second call does not duplicate tags.
		/// </summary>
		public List<string> Öffnen()
		{
			Tagliste.Clear();
			Allgemein.tag t;
			List<string> l2 = new List<string>();

			// Register GDAL
			try
			{
				// Registration has to come before GetDriverByName and Open; a failure here shows
				// the message and ends the method with null.
				Gdal.AllRegister();
			}
			catch (Exception ex)
			{
				SYVELIO.MeldungsFenster.Zeigen("Gdal-Funktionen konnten nicht registriert werden.\r\n - Gdal-Funktionen sind nur im 64-bit-Modus verfügbar!\r\n - wurde die Pfadvariable korrekt gesetzt bzw existiert der angegebene Pfad?" + ex);
				return null;
			}
			// A missing GTiff driver is only written to the console; opening is still attempted,
			// since Gdal.Open chooses a driver by itself.
			OSGeo.GDAL.Driver driver = Gdal.GetDriverByName("GTiff");
			if (driver == null)
			{
				Console.WriteLine("Can't get driver.");
			}
			// open
			try
			{
				_dataset = Gdal.Open(Datei.FullName, Access.GA_ReadOnly);
			}
			catch (Exception ex)
			{
				SYVELIO.MeldungsFenster.Zeigen("GeoTiff-Datei " + Datei.FullName + "\r\nkonnte nicht geöffnet werden\r\n\r\n" + ex);
				return null;
			}
			// Gdal.Open can return null without throwing, so this check is needed next to the
			// catch.
			if (_dataset == null)
			{
				Console.WriteLine($"Can't open \r\n{Datei.FullName}");
				return null;
			}
			Dictionary<string, string> metadatenDct = new Dictionary<string, string>();
			// fetch srs and geotransform
			metadatenDct.Add("Projection", _dataset.GetProjectionRef());
			// Axis sizes come from band 1 only; all bands of a GDAL dataset share the same width
			// and height.
			Band band = _dataset.GetRasterBand(1);
			string X_guid = "";
			string Y_guid = "";
			// X and Y each get a parent tag under ID_Guid. Their child tags point to the parent's
			// GUID, so size, start, resolution and the Raum flag hang below the axis they
			// describe.
			X_guid = System.Guid.NewGuid().ToString();
			Tagliste.Add(Allgemein.TagErstellen(2, 1, "", X_guid, ID_Guid, "X", ""));
			Tagliste.Add(Allgemein.TagErstellen(3, 7, "int", System.Guid.NewGuid().ToString(), X_guid, "Arraygröße", band.XSize.ToString()));
			Y_guid = System.Guid.NewGuid().ToString();
			Tagliste.Add(Allgemein.TagErstellen(2, 1, "", Y_guid, ID_Guid, "Y", ""));
			Tagliste.Add(Allgemein.TagErstellen(3, 7, "int", System.Guid.NewGuid().ToString(), Y_guid, "Arraygröße", band.YSize.ToString()));

			double[] geoTransform = new double[6];

			// GDAL geotransform layout: [0] x of the upper-left corner, [1] pixel width, [2] row
			// rotation, [3] y of the upper-left corner, [4] column rotation, [5] pixel height,
			// negative for north-up files.
			_dataset.GetGeoTransform(geoTransform);
			int xsize;
			int ysize;
			xsize = _dataset.GetRasterBand(1).XSize;
			ysize = _dataset.GetRasterBand(1).YSize;
			double dDatasetMinX;
			double dDatasetMaxY;
			double xx;
			double yy;
			double drehungx;
			double drehungy;
			double maxx;
			double maxy;

			dDatasetMinX = geoTransform[0];
			dDatasetMaxY = geoTransform[3];
			xx = geoTransform[1];
			yy = geoTransform[5];
			drehungx = geoTransform[2];
			drehungy = geoTransform[4];
			// Computes the far corner with the affine formula x = GT0 + col·GT1 + row·GT2, y = GT3
			// + col·GT4 + row·GT5 at col = xsize, row = ysize. Example: GT = (500000, 10, 0,
			// 6000000, 0, -10) with 100 × 50 pixels gives maxx 501000 and maxy 5999500.
			maxx = xx * xsize + drehungx * ysize + dDatasetMinX;
			maxy = drehungy * xsize + yy * ysize + dDatasetMaxY;
			Dictionary<string, string> dataset;

			dataset = new Dictionary<string, string>();
			dataset.Add("Dataset decription ", _dataset.GetDescription());
			dataset.Add("Anzahl Pixel X", xsize.ToString());
			dataset.Add("Anzahl Pixel Y", ysize.ToString());
			// Startwert and Auflösung are the raw geotransform values. For a north-up file the Y
			// start is therefore the top edge and the Y resolution is negative.
			Tagliste.Add(Allgemein.TagErstellen(3, 7, "double", System.Guid.NewGuid().ToString(), Y_guid, "Startwert", dDatasetMaxY.ToString()));
			Tagliste.Add(Allgemein.TagErstellen(3, 7, "double", System.Guid.NewGuid().ToString(), Y_guid, "Auflösung", yy.ToString()));
			Tagliste.Add(Allgemein.TagErstellen(3, 7, "", System.Guid.NewGuid().ToString(), Y_guid, "RaumOderZeit", "Raum"));
			Tagliste.Add(Allgemein.TagErstellen(3, 7, "double", System.Guid.NewGuid().ToString(), X_guid, "Startwert", dDatasetMinX.ToString()));
			Tagliste.Add(Allgemein.TagErstellen(3, 7, "double", System.Guid.NewGuid().ToString(), X_guid, "Auflösung", xx.ToString()));
			Tagliste.Add(Allgemein.TagErstellen(3, 7, "", System.Guid.NewGuid().ToString(), X_guid, "RaumOderZeit", "Raum"));
			dataset.Add("Links Oben X/Y", dDatasetMinX.ToString() + " / " + dDatasetMaxY.ToString());
			dataset.Add("Rechts Unten X/Y", maxx.ToString() + " / " + maxy.ToString());
			dataset.Add("Datentyp Raster", _dataset.GetRasterBand(1).DataType.ToString());

			double rechtswert = 0.0;
			double hochwert = 0.0;
			int columnone = 0;
			rechtswert = 0;
			hochwert = 0;
			columnone = 0;
			int index;
			int row;
			// The loop variable named row walks the columns while the row stays 0. Each value is
			// the left edge of a pixel column: with the example above 500000, 500010, … 500990,
			// stored with index 0 to xsize−1.
			for (row = 0; row < xsize; ++row)
			{
				rechtswert = xx * row + drehungx * columnone + dDatasetMinX;
				hochwert = drehungy * row + yy * columnone + dDatasetMaxY;
				Console.WriteLine("x/y[" + row.ToString() + "][" + columnone.ToString() + "] = " +
					rechtswert.ToString() + "   /    " +
					hochwert.ToString());
				// ToString follows the current culture, so a decimal comma is replaced by a dot to
				// keep the SQL numeric literal valid.
				l2.Add("INSERT INTO vv_daten.t_kanaele (id_guid, id_upper, wert, index) VALUES ('" +
					System.Guid.NewGuid().ToString() + "','" + X_guid + "'," +
					rechtswert.ToString().Replace(',', '.') + "," + row.ToString() + ");");
			}
			rechtswert = 0;
			hochwert = 0;
			row = 0;
			// Both branches give larger indexes to larger northings. With a negative pixel height
			// the values fall from the top edge, so the index counts down from ysize to 1;
			// otherwise, including a height of 0, it counts up from 0. Example: top 6000000,
			// height −10, 50 rows gives 6000000 at index 50 and 5999510 at index 1.
			if (yy < 0)
			{
				index = ysize;
				for (int columnmulti = 0; columnmulti < ysize; ++columnmulti)
				{
					rechtswert = xx * row + drehungx * columnmulti + dDatasetMinX;
					hochwert = drehungy * row + yy * columnmulti + dDatasetMaxY;
					Console.WriteLine("x/y[" + row.ToString() + "][" + columnmulti.ToString() + "] = " +
						rechtswert.ToString() + "   /    " +
						hochwert.ToString());
					l2.Add("INSERT INTO vv_daten.t_kanaele (id_guid, id_upper, wert, index) VALUES ('" +
						System.Guid.NewGuid().ToString() + "','" + Y_guid + "'," +
						hochwert.ToString().Replace(',', '.') + "," + index.ToString() + ");");
					index -= 1;
				}
				yy = -yy;
			}
			else
			{
				index = 0;
				for (int columnmulti = 0; columnmulti < ysize; ++columnmulti)
				{
					rechtswert = xx * row + drehungx * columnmulti + dDatasetMinX;
					hochwert = drehungy * row + yy * columnmulti + dDatasetMaxY;
					Console.WriteLine("x/y[" + row.ToString() + "][" + columnmulti.ToString() + "] = " +
						rechtswert.ToString() + "   /    " +
						hochwert.ToString());
					l2.Add("INSERT INTO vv_daten.t_kanaele (id_guid, id_upper, wert, index) VALUES ('" +
						System.Guid.NewGuid().ToString() + "','" + Y_guid + "'," +
						hochwert.ToString().Replace(',', '.') + "," + index.ToString() + ");");
					index += 1;
				}
			}

			dataset.Clear();

			string bandname = "";
			double datasetmin = 0.0;
			double datasetmax = 0.0;
			double meanele = 0.0;
			double stddev = 0.0;

			// GDAL numbers bands from 1, hence i + 1. Each band gets its own parent tag with a
			// fresh GUID, and its scale, offset, minimum and mean tags point to that GUID.
			for (int i = 0; i < _dataset.RasterCount; ++i)
			{
				band = _dataset.GetRasterBand(i + 1);
				bandname = System.Guid.NewGuid().ToString();
				Tagliste.Add(Allgemein.TagErstellen(2, 2, "", bandname, ID_Guid, "Band " + (i + 1).ToString(), ""));

				string[] namenArray = band.GetCategoryNames();

				double max = -9999;
				int hasMaxVal = -1;

				// GDAL sets the flag to 1 only when the band stores the value, and the helper
				// skips the tag otherwise. max and hasMaxVal are reused for all three queries.
				band.GetScale(out max, out hasMaxVal);
				TagHinzufügenWennRückgabewertVorhanden(max, hasMaxVal, "Skalierung", bandname);

				band.GetOffset(out max, out hasMaxVal);
				TagHinzufügenWennRückgabewertVorhanden(max, hasMaxVal, "Startwert", bandname);

				band.GetMinimum(out max, out hasMaxVal);
				TagHinzufügenWennRückgabewertVorhanden(max, hasMaxVal, "Minimum", bandname);

				CPLErr computeStatistics;

				// approx_ok = 1 allows statistics from a subsample, and force = 0 does not scan
				// the pixels when none are stored. The mean is tagged with a fixed flag of 1, so
				// its tag is added whatever computeStatistics reports.
				computeStatistics = band.GetStatistics(1, 0, out datasetmin, out datasetmax, out meanele, out stddev);
				TagHinzufügenWennRückgabewertVorhanden(meanele, 1, "Mittelwert", bandname);

				dataset.Clear();
				dataset.Add("min Wert", datasetmin.ToString());
				dataset.Add("max Wert", datasetmax.ToString());
				dataset.Add("mean Wert", meanele.ToString());

				// The domain names come from the band, while the entries are read from the dataset
				// for each of those domains.
				var metaData = band.GetMetadataDomainList();
				string temp = "";
				for (int md = 0; md < metaData.Count(); md++)
				{
					var metaDataString = _dataset.GetMetadata(metaData[md]);
					for (int comments = 0; comments < metaDataString.Count(); comments++)
					{
						temp = metaDataString[comments];
						// The lazy (.+?) stops at the first '=', so 'AREA_OR_POINT=Area' splits
						// into key AREA_OR_POINT and value Area, and a value may itself contain
						// '='. An entry without '=' does not match and is kept whole as both key
						// and value.
						string inhalt = Regex.Replace(temp, @"^(.+?)=(.+)$", "$1");
						string value = Regex.Replace(temp, @"^(.+?)=(.+)$", "$2");
						t = Allgemein.TagErstellen(2, 3, "", System.Guid.NewGuid().ToString(), ID_Guid, inhalt, value);
						Tagliste.Add(t);
					}
				}
			}

			// This path-like text is a parameter name looked up in the AllgParameter query of the
			// MDB. Its Wert column holds an SQL template with the placeholders PHIdGuid and
			// PHProjectionText.
			string fremdcode_spraechlich = "Vorverarbeitung > Scripte > Importdateien > KooSysBeschrAlsText > ErstelleGgfNeuesKoosrid";
			string id_guid = ID_Guid;
			string proj4 = _dataset.GetProjection();
			string ergänzungsquellcode = MDB.AbfragenDict["AllgParameter"][fremdcode_spraechlich]["Wert"];
			ergänzungsquellcode = Regex.Replace(ergänzungsquellcode, "PHIdGuid", id_guid.ToString());
			// The projection text is put in through Regex.Replace. Single quotes are doubled for
			// the SQL string literal, and each $ is doubled because $ starts a substitution in a
			// replacement pattern. A null projection becomes an empty string.
			ergänzungsquellcode = Regex.Replace(ergänzungsquellcode, "PHProjectionText", (proj4 ?? "").Replace("'", "''").Replace("$", "$$"));

			// When the query succeeds, only its first result row is used, and its three script
			// columns are appended in the order shown.
			if (Dbpg.Abfrage("SRIDScripte", ergänzungsquellcode, "ID"))
			{
				l2.Add(Dbpg.AbfragenDict["SRIDScripte"].First().Value["insert_into_spatial_ref_sys"]);
				l2.Add(Dbpg.AbfragenDict["SRIDScripte"].First().Value["insert_into_syvelio_spatial_ref_sys"]);
				l2.Add(Dbpg.AbfragenDict["SRIDScripte"].First().Value["updateimpdatei"]);
			}
			// List.Remove drops only the first empty string, not every one.
			l2.Remove("");
			// Get global metadata
			var metaDataGlobeList = _dataset.GetMetadataDomainList();
			string temp3 = "";
			l2.Remove("");
			// Applies the same key=value split to every entry of every dataset metadata domain;
			// these tags also hang directly under ID_Guid.
			for (int md = 0; md < metaDataGlobeList.Count(); md++)
			{
				var metaDataGlobeString = _dataset.GetMetadata(metaDataGlobeList[md]);
				for (int comments = 0; comments < metaDataGlobeString.Count(); comments++)
				{
					temp3 = metaDataGlobeString[comments];
					string inhalt = Regex.Replace(temp3, @"^(.+?)=(.+)$", "$1");
					string value = Regex.Replace(temp3, @"^(.+?)=(.+)$", "$2");
					t = Allgemein.TagErstellen(2, 3, "", System.Guid.NewGuid().ToString(), ID_Guid, inhalt, value);
					Tagliste.Add(t);
				}
			}

			// Tags become insert scripts only here, after all of them, band and metadata tags
			// included, have been collected.
			foreach (Allgemein.tag tag in this.Tagliste)
				l2.Add(tag.get_InsertScriptFuerDatenpaketTags());

			return l2;
		}

		/// <summary>
		/// Adds one string-typed child tag under id_upper when the flag equals 1, for example
		/// Skalierung = 1 under a band GUID. Any other flag value, including GDAL's 0 for "not
		/// set", adds nothing and returns false.
		/// </summary>
		private bool TagHinzufügenWennRückgabewertVorhanden(double rückgabewert, int hatRückgabewert, string p1name, string id_upper)
		{
			if (hatRückgabewert == 1)
			{
				Tagliste.Add(Allgemein.TagErstellen(3, 7, "string", System.Guid.NewGuid().ToString(), id_upper, p1name, rückgabewert.ToString()));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Processes the stored import package with the given GUID. Returns false at the first
		/// failing read, data load or band, and true once each variable of the package has been
		/// written. Messages go to Prot.Meldungsliste, with the database messages copied over where
		/// a step fails.
		/// </summary>
		internal bool SubsetsErzeugen(string id_guid_exportpaket)
		{
			Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Ü1", $"Geotiff: SubsetsErzeugen(\"{id_guid_exportpaket}\")"));

			#region funktion

			// Loading the package first provides the axis names, resolutions, range indexes and
			// settings that all later steps read.
			if (!ImportPaket.Lesen(id_guid_exportpaket, Dbpg, MDB))
			{
				Prot.Meldungsliste.AddRange(ImportPaket.Dbpg.Meldungsliste);
				return false;
			}
			// A failed delete of derived data packages is logged as an error but does not stop the
			// run; its messages are appended in both cases.
			if (!ImportPaket.LöscheAbgeleiteteDatenpakete(out List<SYVELIO.Protokollierung.Ereignis> abgeleiteteDatenpaketeMeldungen))
			{
				Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, $"Unterstruktur zu Importpaket {ImportPaket.id_guid_importpaket} konnte nicht gelöscht werden"));
			}
			Prot.Meldungsliste.AddRange(abgeleiteteDatenpaketeMeldungen);
			#endregion

			#region Variablen zu ug mittels Rasterimportpaket füllen
			Console.WriteLine(ImportPaket.ungueltiger_wert);
			// Sets the invalid value to -9999, replacing the value the package read (printed just
			// before), and this is the value passed on to gtiff_LeseDaten.
			ImportPaket.ungueltiger_wert = -9999;
			// The variable range is read before its range variables, and only the second call's
			// result is checked.
			ImportPaket.Variablenbereich_Raster.LesenVariablenbereichRaster(ImportPaket.id_guid_variablenbereich);
			if (!ImportPaket.Variablenbereich_Raster.LeseBereichsvariablenRasterImportpaket(ImportPaket.id_guid_variablenbereich))
			{
				Prot.Meldungsliste.AddRange(ImportPaket.Dbpg.Meldungsliste);
				return false;
			}

			#endregion

			Console.WriteLine("Laden der Daten über den geographischen Bereich und die Variablen");

			int layerindex = 0;
			SubsetDef wand = null;
			#region DatenLesen

			// gtiff_LeseDaten fills Geobereich and reopens _dataset, both of which the loop below
			// uses. Its success is judged through Prot.Status rather than through its bool return
			// value.
			gtiff_LeseDaten("alleBänder", ImportPaket.rechtsachsename, ImportPaket.hochachsename, ImportPaket.ungueltiger_wert);

			if (!Prot.Status)
			{
				Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "gtif_LeseDaten nicht erfolgreich! (3679)", false, true, 1));
				return false;
			}
			Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "gtif_LeseDaten wurde erfolgreich ausgeführt!", false, true, 1));
			#endregion

			foreach (Variable variableTemp in ImportPaket.Variablenbereich_Raster.VariablenDesBereichs.Values)
			{
				//Subsetindices Attribute Tabellarisch übergeben
				Allgemein.ErfolgUndMeldungen suche = new Allgemein.ErfolgUndMeldungen();
				// The SubsetDef built from the geographic area, the variable and the package name
				// supplies IdentketteOhneLeerzeichen, which becomes the data package name in
				// SubsetsDatenfestschreiben.
				wand = new SubsetDef(this.Geobereich.Name, variableTemp.Name, ImportPaket.bezeichner, "");

				Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis($"{variableTemp.Name} > {variableTemp.Name} > {ImportPaket.rechtsachsename} > {ImportPaket.hochachsename} > {ImportPaket.zeitachsenname}"));
				Console.WriteLine($"{variableTemp.Einheit_original} > {variableTemp.Einheit}");

				try
				{
					// Strips all non-digits and parses the rest as the band number: 'Band 3' gives
					// 3 and 'Band 12' gives 12. A name without digits leaves an empty string,
					// which Convert.ToInt32 rejects, so the catch reports the naming rule and
					// stops.
					layerindex = Convert.ToInt32(Regex.Replace(variableTemp.Name, @"\D", ""));
				}
				catch
				{
					string m = "Die Nummer des einzulesenden Bands konnte nicht aus dem Namen der Variable ermittelt werden (Variablen von Geotifs sollten benannt werden mit \"Band 1\",\"Band 2\" etc.";
					Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, m));
					return false;
				}
				// Passes the shared _dataset in; the first failing variable ends the loop, and the
				// variables processed before it keep what was written for them.
				if (!SubsetsDatenfestschreiben(_dataset, layerindex, variableTemp, wand.IdentketteOhneLeerzeichen, ImportPaket.rechtsachsename, ImportPaket.hochachsename, this.TiffExportPfad_pgServer, out suche))
				{
					Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);

					Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler bei SubsetsDatenfestschreiben"));
					return false;
				}
			}

			Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("\r\nGeotif/SubsetsErzeugen beendet\r\n"));
			return true;
		}

		/// <summary>
		/// Writes one band as a data package through numbered stages: crop to the Geobereich
		/// window, resample with -outsize, optional reprojection, registration, and for rasters of
		/// at most 200000 pixels a transfer through point, raster and TIFF tables with an optional
		/// formula recomputation. NummerImStapel grows per stage, so each stage gets its own file
		/// name and Datenformate key. Returns false at the first failing stage.
		/// </summary>
		private bool SubsetsDatenfestschreiben(Dataset _dataset, int layerindex, Variable variable, string IdentketteOhneLeerzeichen, string RDimName, string HDimName, string tiffExportPfad_pgServer, out Allgemein.ErfolgUndMeldungen erfolgUndMeldungen)
		{

			#region Vorbereitungen
			string snipnetvariableaufgerufen = "Raster-Import " + IdentketteOhneLeerzeichen;
			erfolgUndMeldungen = new Allgemein.ErfolgUndMeldungen();
			Allgemein.tag tag;
			Raster_Datenpaket raster_dp;
			SubsetDef wand = new SubsetDef(this.Geobereich.Name, "Band 1", "", "");
			string t = "";
			#endregion

			// No file or table is created when Dbpg already reports a failed state.
			if (!Dbpg.Status)
			{
				Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, $"Dbpg.Status = false!! Layer {layerindex} kann nicht bearbeitet werden!", true, true, 1));
				return false;
			}

			try
			{
				//  die Bezeichnung im Tabellennamen unterscheidet nicht zwischen ursprünglichem r0d1t2 und einem Datenpaket aus der Nachverarbeitung mit r0d1t3
				raster_dp = new Raster_Datenpaket(IdentketteOhneLeerzeichen, null, ImportPaket.id_guid_importpaket, this.Dbpg, this.MDB, ImportPaket.srid_quelle, true);
				// t is the package name converted to a file name and is part of every file name
				// below; the package was created with the source SRID.
				t = SYVELIO.Wandeln.StringZuDateiname(raster_dp.Bezeichner);
			}
			catch (Exception fa)
			{
				Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beim Erstellen der pg-Rastertabelle mit geom-Spalte\r\n" + fa, true, true, 1));
				return false;
			}

			#region dateiexport pg-Tabelle gdal <translate>
			// datacap joins layer and stack number: layer 2 at stack 0 gives '_2_0' and the file
			// 'VV_<t>_2_0.tiff' in TiffExportPfad_pgServer.
			string datacap = "_" + layerindex.ToString() + "_" + raster_dp.NummerImStapel.ToString();
			FileInfo exportFile;
			FileInfo[] tiffdatei_erzeugtmitgyy;
			exportFile = new FileInfo(TiffExportPfad_pgServer + @"VV_" + t + datacap + ".tiff");

			// The returned pair is used this way: element 0's name and element 1's folder go to
			// Allgemein.DateiUmspeichern, and element 1's full path is what Datenformate records.
			tiffdatei_erzeugtmitgyy = erzeugetiffdateipfad(t, datacap, exportFile);

			// -projwin takes upper-left x, upper-left y, lower-right x and lower-right y in
			// georeferenced units, so h_von has to be the top edge; gtiff_LeseDaten fills these
			// four values.
			List<string> translateoptions = new List<string>() { "-projwin", Convert.ToString(Geobereich.r_von), Convert.ToString(Geobereich.h_von), Convert.ToString(Geobereich.r_bis), Convert.ToString(Geobereich.h_bis) };

			string[] average_options = translateoptions.ToArray();

			GDALTranslateOptions work_options = new GDALTranslateOptions(average_options);
			Dataset dataset = null;

			try
			{
				// GDALTranslate returns the written dataset; disposing it closes the output so
				// GDAL finishes writing it before the file is handled further.
				dataset = Gdal.wrapper_GDALTranslate(exportFile.FullName, _dataset, work_options, null, null);
				dataset.Dispose();
			}
			catch (Exception exc)
			{
				SYVELIO.MeldungsFenster.Zeigen(exc);
				Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, exc.ToString(), true, true, 1));
				return false;
			}

			Allgemein.DateiUmspeichern(exportFile.DirectoryName, tiffdatei_erzeugtmitgyy[1].DirectoryName, tiffdatei_erzeugtmitgyy[0].Name, out List<SYVELIO.Protokollierung.Ereignis> umspeichernMeldungen, false);
			raster_dp.Datenformate.Add("TiffDatei" + datacap, new Allgemein.Tabelle_oder_Datei("Direktimport, Zuschnitt", "Export nach Tiffdatei", System.Guid.NewGuid().ToString(), raster_dp.Id_Guid, "Tiffdatei", tiffdatei_erzeugtmitgyy[1].FullName, "", raster_dp.NummerImStapel, raster_dp.Einheit_original, raster_dp.Einheit));
			#endregion

			#region gdal_Resampling

			// Incrementing before the next name is built keeps the crop and resample files and
			// their Datenformate keys apart.
			raster_dp.NummerImStapel += 1;
			datacap = "_" + layerindex.ToString() + "_" + raster_dp.NummerImStapel.ToString();
			exportFile = new FileInfo(TiffExportPfad_pgServer + @"VV_" + t + datacap + ".tiff");
			FileInfo[] tiffdatei_transformiert;
			tiffdatei_transformiert = erzeugetiffdateipfad(t, datacap, exportFile);


			string resamplingAlg = "";
			switch (ImportPaket.raum_resampling_methode)
			{
				case "Cubic":
					resamplingAlg = "cubic";
					break;
				case "CubicSpline":
					resamplingAlg = "cubicspline";
					break;
				case "NearestNeighbour":
					resamplingAlg = "nearest";
					break;
				case "NearestNeighbor":
					resamplingAlg = "nearest";
					break;
				case "Bilinear":
					resamplingAlg = "bilinear";
					break;
				default:
					resamplingAlg = "nearest";
					break;
			}

			Console.WriteLine($"-outsize von {tiffdatei_erzeugtmitgyy[0].FullName}");
			Console.WriteLine($" Methode: ");
			Console.WriteLine($"raum_resampling_methode {ImportPaket.raum_resampling_methode}");
			Console.WriteLine($"raum_rescale_x {ImportPaket.raum_rescale_x}");

			// Percentage = target cell size / source resolution × 100: raum_rescale_x 25 with
			// aufloesung_rechts 100 gives '25%'. Abs keeps the height positive when the stored y
			// resolution is negative, and both values are rounded to four decimals.
			double boxheight = (Math.Abs(Convert.ToDouble(ImportPaket.raum_rescale_y) / Convert.ToDouble(ImportPaket.aufloesung_hoch))) * 100;
			double boxwidth = (Convert.ToDouble(ImportPaket.raum_rescale_x) / Convert.ToDouble(ImportPaket.aufloesung_rechts)) * 100;
			string boxwidthprozent = Math.Round(boxwidth, 4) + "%";
			string boxheightprozent = Math.Round(boxheight, 4) + "%";
			// "-outsize", "410%", "390%"
			List<string> datacapparameter = new List<string>() { "-outsize", boxwidthprozent, boxheightprozent };

			// The -outsize pair is appended to the -projwin options. The resample therefore reads
			// the original _dataset again and crops and scales it in one call instead of reading
			// the cropped file.
			translateoptions.AddRange(datacapparameter);
			string[] datacapoptions = translateoptions.ToArray();

			// The inner catch handles a failing translate call; the outer one handles failures
			// while building the options and reports the computed percentages so they can be
			// checked.
			try
			{
				GDALTranslateOptions work_options3 = new GDALTranslateOptions(datacapoptions);
				Dataset dataset3 = null;

				try
				{

					dataset3 = Gdal.wrapper_GDALTranslate(tiffdatei_transformiert[0].FullName, _dataset, work_options3, null, null);
					dataset3.Dispose();
				}
				catch (Exception exc)
				{
					SYVELIO.MeldungsFenster.Zeigen(exc);
					Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, exc.ToString(), true, true, 1));
					return false;
				}
			}
			catch (Exception fehler)
			{
				string meldungsstring = "Resampling konnte nicht durchgeführt werden!\r\n" +
								  "Berechnete Prozentsätze beim Rescaling sind:\r\n" +
								  "Rechts: " + boxwidthprozent + "\r\n" +
								  "bzw\r\n" +
								  "Hoch: " + boxheightprozent + "\r\n" +
								  "Sind diese Werte korrekt?\r\n" + fehler;
				SYVELIO.MeldungsFenster.Zeigen(meldungsstring);
				Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, meldungsstring, true, true, 1));
				return false;
			}
			Allgemein.DateiUmspeichern(exportFile.DirectoryName, tiffdatei_transformiert[1].DirectoryName, tiffdatei_transformiert[0].Name, out umspeichernMeldungen, false);
			raster_dp.Datenformate.Add("TiffDatei" + datacap, new Allgemein.Tabelle_oder_Datei("Resampling", "Export nach Tiffdatei", System.Guid.NewGuid().ToString(), raster_dp.Id_Guid, "Tiffdatei", tiffdatei_transformiert[1].FullName, "", raster_dp.NummerImStapel, raster_dp.Einheit_original, raster_dp.Einheit));
			#endregion

			#region gdalwarp transformation, projektionswechsel


			raster_dp.NummerImStapel += 1;
			datacap = "_" + layerindex.ToString() + "_" + raster_dp.NummerImStapel.ToString();
			exportFile = new FileInfo(TiffExportPfad_pgServer + @"VV_" + t + datacap + ".tiff");
			FileInfo[] gdalwarp_transformiert;
			gdalwarp_transformiert = erzeugetiffdateipfad(t, datacap, exportFile);

			// The source SRS comes from the original file's WKT and is converted to a proj4 string
			// for the -s_srs option.
			string woher = _dataset.GetProjectionRef();
			SpatialReference srs = new SpatialReference(woher);
			string pp = "";
			srs.ExportToProj4(out pp);

			// Without a transformation, the resampled file is copied under the warp stage's name,
			// overwriting any earlier file. The steps after this find a file at the same path
			// either way.
			if (ImportPaket.get_Transformation_ja_oder_nein() == true)
			{
				Console.WriteLine(ImportPaket.srid_ziel);
				string nach = "";
				if (!Allgemein.proj4_aus_SRID(Dbpg, ImportPaket.srid_ziel, out nach))
					Console.WriteLine("Zielsystem konnte nicht ermittelt werden (proj4-Text)");
				else
					Console.WriteLine("Zielsystem (proj4-Text): " + nach);

				string[] warpoptions = new string[] { "-s_srs", pp, "-t_srs", nach };
				// GdalWarp reads element 1 of the resampled pair and writes element 0 of the warp
				// pair; a false result ends the method.
				if (!VV.GdalWarp(tiffdatei_transformiert[1].FullName, gdalwarp_transformiert[0].FullName, warpoptions, null))
					return false;

			}
			else File.Copy(tiffdatei_transformiert[1].FullName, gdalwarp_transformiert[0].FullName, true);
			Allgemein.DateiUmspeichern(gdalwarp_transformiert[0].DirectoryName, gdalwarp_transformiert[1].DirectoryName, gdalwarp_transformiert[0].Name, out umspeichernMeldungen, false);
			raster_dp.Datenformate.Add("TiffDatei" + datacap, new Allgemein.Tabelle_oder_Datei("Transformation", "Export nach Tiffdatei", System.Guid.NewGuid().ToString(), raster_dp.Id_Guid, "Tiffdatei", gdalwarp_transformiert[1].FullName, "", raster_dp.NummerImStapel, raster_dp.Einheit_original, raster_dp.Einheit));
			#endregion

			#region dataset wird in t_dp_ferstgeschrieben

			// Creates the data package record with type 'r', the final SRID and the output path,
			// linked to the import package. This happens before the formats recorded so far are
			// inserted.
			if (!Allgemein.t_datenpakete_neuerDS_und_t_datenpakete_abfolge_neueVerknüpfung(ImportPaket.bezeichner, "r", ImportPaket.get_SRID_final().ToString(), Ausgabepfad, new List<string> { raster_dp.Id_Guid }, new List<string> { ImportPaket.id_guid_importpaket }, MDB, Dbpg, out List<SYVELIO.Protokollierung.Ereignis> erstelleDSundNeuenAbfolgeEintrag))
			{
				Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "3998 - Fehler bei t_datenpakete_neuerDS_und_t_datenpakete_abfolge_neueVerknüpfung/Layer " + layerindex));
				Prot.Meldungsliste.AddRange(erstelleDSundNeuenAbfolgeEintrag);
				return false;
			}

			List<string> allcollectedscripts = new List<string>();
			// The TIFF entries collected so far are logged and inserted in one ScripteAusführen
			// call; the last script is quoted in the error message.
			foreach (KeyValuePair<string, Allgemein.Tabelle_oder_Datei> kvp in raster_dp.Datenformate)
			{
				Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, kvp.Key + "\r\n  " + kvp.Value.get_INSERT_Script()));
				kvp.Value.set_tabellen_sql();
				allcollectedscripts.Add(kvp.Value.get_INSERT_Script());
			}
			if (!Dbpg.ScripteAusführen(allcollectedscripts))
			{
				Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "3915 - Fehler Ausführen von Scripte (zB " + allcollectedscripts.Last() + "/Layer " + layerindex));
				Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
				return false;
			}

			#endregion dataset werden in t_dp_ferstgeschrieben

			#region transformaton r auf pg-tabelle umlegen

			// Only rasters of at most 200000 pixels, such as 500 × 400, go through the per-pixel
			// database transfer below. Larger ones skip it, and the method still returns true.
			long maximale_pixelzahl_des_originaldatensatzes = 200000;
			// The '_check' suffix keeps this file's name apart from the warp stage file with the
			// same stack number.
			datacap = "_" + layerindex.ToString() + "_" + raster_dp.NummerImStapel.ToString() + "_check";
			exportFile = new FileInfo(TiffExportPfad_pgServer + @"VV_" + t + datacap + ".tiff");
			FileInfo[] transformationsdatei;
			transformationsdatei = erzeugetiffdateipfad(t, datacap, exportFile);


			#region geodatenset_file
			try
			{
				Gdal.AllRegister();
			}
			catch (Exception ex)
			{
				SYVELIO.MeldungsFenster.Zeigen("Gdal-Funktionen konnten nicht registriert werden.\r\n - Gdal-Funktionen sind nur im 64-bit-Modus verfügbar!\r\n - wurde die Pfadvariable korrekt gesetzt bzw existiert der angegebene Pfad?" + ex);
				return false;
			}
			OSGeo.GDAL.Driver driver = Gdal.GetDriverByName("GTiff");
			if (driver == null)
			{
				Console.WriteLine("Can't get driver.");
			}
			// open
			Dataset geodatenset_file = Gdal.Open(gdalwarp_transformiert[0].FullName, Access.GA_ReadOnly);
			if (geodatenset_file == null)
			{
				Console.WriteLine($"Can't open \r\n{Datei.FullName}");
				Environment.Exit(-1);
			}
			Dictionary<string, string> metadatenDct = new Dictionary<string, string>();
			// fetch srs and geotransform
			metadatenDct.Add("Projection", _dataset.GetProjectionRef());

			#endregion

			#region test tiff Data double Werte auslesen
			// GDAL translate and warp keep the band order of the source, so layerindex selects the
			// same band here.
			Band band1 = geodatenset_file.GetRasterBand(layerindex);

			int xsizeGetRasterBand = geodatenset_file.RasterXSize;
			int ysizeGetRasterBand = geodatenset_file.RasterYSize;

			if ((geodatenset_file.RasterXSize * geodatenset_file.RasterYSize) <= maximale_pixelzahl_des_originaldatensatzes)
			{
				// The buffer holds the band row by row, one float per pixel. Passing 0 as pixel
				// and line spacing to ReadRaster lets GDAL use the packed default layout.
				float[] buf = new float[xsizeGetRasterBand * ysizeGetRasterBand];

				Dictionary<string, string> test;
				test = new Dictionary<string, string>();
				test.Add("Projection", geodatenset_file.GetProjectionRef());
				foreach (KeyValuePair<string, string> zeile in test)
				{
					Console.WriteLine("Para = " + zeile.Key + " Wert = " + zeile.Value);
				}

				#region Verändert den Einlesealgorithmus
				double[] geoTransform = new double[6];
				geodatenset_file.GetGeoTransform(geoTransform);

				// final_dp gets its own GUID and the target SRID. Its corner, size and scale come
				// from the warped file's geotransform; the rotation terms [2] and [4] are not
				// used.
				Raster_Datenpaket final_dp = new Raster_Datenpaket("final", System.Guid.NewGuid().ToString(), ImportPaket.id_guid_importpaket, Dbpg, MDB, ImportPaket.srid_ziel, true);
				final_dp.UpperLeftXY.Rechts = geoTransform[0];
				final_dp.UpperLeftXY.Hoch = geoTransform[3];
				final_dp.WidthHeight.Rechts = geodatenset_file.GetRasterBand(1).XSize;
				final_dp.WidthHeight.Hoch = geodatenset_file.GetRasterBand(1).YSize;
				final_dp.ScaleXY.Rechts = geoTransform[1];
				final_dp.ScaleXY.Hoch = geoTransform[5];

				band1.ReadRaster(0, 0, xsizeGetRasterBand, ysizeGetRasterBand, buf, xsizeGetRasterBand, ysizeGetRasterBand, 0, 0);

				List<Raster_Datenpaket.Triple> gesamt = new List<Raster_Datenpaket.Triple>();
				Raster_Datenpaket.Triple pixel_mit_wert_rechts_hoch_wert = null;
				int rechtswert = 0;
				for (int hoch = 0; hoch < ysizeGetRasterBand; ++hoch)
				{
					for (rechtswert = 0; rechtswert < xsizeGetRasterBand; ++rechtswert)
					{
						// Each pixel becomes an (x, y, value) triple at its upper-left corner.
						// With corner (500000, 6000000), scale (10, −10) and width 100, the pixel
						// in row 2, column 3 lies at (500030, 5999980) and reads buf[203].
						pixel_mit_wert_rechts_hoch_wert = new Raster_Datenpaket.Triple(final_dp.UpperLeftXY.Rechts + (rechtswert * final_dp.ScaleXY.Rechts), final_dp.UpperLeftXY.Hoch + (hoch * final_dp.ScaleXY.Hoch), buf[(hoch * xsizeGetRasterBand) + rechtswert]);
						gesamt.Add(pixel_mit_wert_rechts_hoch_wert);
					}
				}
				// The triples are also kept in Koowert_tripleliste under a SubsetDef key made of
				// the Geobereich name, 'final' and 'band1'.
				Koowert_tripleliste.Add(new SubsetDef(this.Geobereich.Name, "final", "band1", ""), gesamt);

				#endregion

				#region copyHelper
				Console.WriteLine($"-----------> Rasterimport2geom: importiere in geom-Spalte von _pggeometrietabelle.IdGuid: {final_dp.PGGeometrieTabelle.NameKomplett} / Name: {final_dp.PGGeometrieTabelle.NameTabelle}\r\n bzw Namekomplett = {final_dp.PGGeometrieTabelle.NameKomplett}");
				Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "foreach (var tri in _koowert_tripleliste) ... \r\n", false, true, 1));

				int i = 0;
				string script = "";
				List<string> Scripts = new List<string>();
				foreach (Raster_Datenpaket.Triple tri in gesamt)
				{
					// One INSERT per pixel writes a POINT in the target SRID into final_dp's
					// geometry table, with dots forced as decimal separators. The first statement
					// is logged, and all of them run in one ScripteAusführen call.
					script = "INSERT INTO " + final_dp.PGGeometrieTabelle.NameKomplett +
						 " (wert,geom,id_guid) VALUES(" + tri.DWert.ToString().Replace(',', '.') + ",ST_GeomFromText('POINT(" +
						 tri.Rechts.ToString().Replace(',', '.') + " " + tri.Hoch.ToString().Replace(',', '.') + ")'," +
						 ImportPaket.srid_ziel + "),'" + final_dp.PGGeometrieTabelle.IdGuid + "')";
					if (i == 0 || i == Koowert_tripleliste.Count - 1)
						Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, script, false, true, 2));
					i += 1;
					Scripts.Add(script);
				}
				if (!Dbpg.ScripteAusführen(Scripts))
				{
					Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, $"5194 - Fehler beim Festschreiben der Geotiff-Rasterpixel in geom-Tabelle {final_dp.PGGeometrieTabelle?.ToString()}"));
					Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
					return false;
				}

				// Datenformate is cleared before each registration batch so that only the new
				// entries are inserted; the TIFF entries inserted earlier are not sent again.
				raster_dp.Datenformate.Clear();
				Scripts.Clear();
				raster_dp.Datenformate.Add("GeomTabelleTransformiert", new Allgemein.Tabelle_oder_Datei("Transformation", snipnetvariableaufgerufen, final_dp.PGGeometrieTabelle.IdGuid, raster_dp.Id_Guid, "pg_geomTabelle_transformiert", "", final_dp.PGGeometrieTabelle.NameKomplett, raster_dp.NummerImStapel, raster_dp.Einheit_original, raster_dp.Einheit));
				foreach (KeyValuePair<string, Allgemein.Tabelle_oder_Datei> kvp in raster_dp.Datenformate)
				{
					Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, kvp.Key + "\r\n  " + kvp.Value.get_INSERT_Script()));
					kvp.Value.set_tabellen_sql();
					Scripts.Add(kvp.Value.get_INSERT_Script());
				}
				if (!Dbpg.ScripteAusführen(Scripts))
				{
					Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "5200 - Fehler Ausführen von Scripte (zB " + Scripts.Last() + "/Layer " + layerindex));
					Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
					return false;
				}
				// Fills final_dp's raster table from the point table; its messages are kept
				// whether or not it succeeds.
				erfolgUndMeldungen = final_dp.PGRasterTabelle.Schreibe_geom_nach_r(MDB, final_dp.PGGeometrieTabelle, final_dp);
				Prot.Meldungsliste.AddRange(erfolgUndMeldungen.Meldungen);
				if (!erfolgUndMeldungen.Status)
				{
					return false;
				}
				#endregion

				raster_dp.Datenformate.Clear();
				Scripts.Clear();
				raster_dp.Datenformate.Add("RasterTabelle" + datacap, new Allgemein.Tabelle_oder_Datei("Transformation", "Datenübertragung aus pggeom-Tabelle", final_dp.PGRasterTabelle.IdGuid, raster_dp.Id_Guid, "pg_Raster_Tabelle", "", final_dp.PGRasterTabelle.NameKomplett, raster_dp.NummerImStapel, raster_dp.Einheit_original, raster_dp.Einheit));

				#region r auf tiffexport
				FileInfo[] temp;
				temp = transformationsdatei;
				// Exports the raster table to the '_check' path; on failure only its messages are
				// logged before returning.
				erfolgUndMeldungen = final_dp.PGTiffTabelle.Schreibe_r_nach_tiff_und_tiffdatei(final_dp.PGRasterTabelle, temp[0]);
				if (!erfolgUndMeldungen.Status)
				{
					Prot.Meldungsliste.AddRange(erfolgUndMeldungen.Meldungen);
					return false;
				}

				// This call passes true as the last argument, unlike the earlier stage files, and
				// the TIFF path recorded afterwards is element 1.
				Allgemein.DateiUmspeichern(transformationsdatei[0].DirectoryName, transformationsdatei[1].DirectoryName, transformationsdatei[0].Name, out umspeichernMeldungen, true);
				final_dp.TiffDatei.NameDatei = transformationsdatei[1].FullName;
				raster_dp.Datenformate.Add("TiffDatei" + datacap, new Allgemein.Tabelle_oder_Datei("Transformation", "Export nach Tiffdatei", final_dp.TiffDatei.IdGuid, raster_dp.Id_Guid, "Tiffdatei", final_dp.TiffDatei.NameDatei, "", raster_dp.NummerImStapel, raster_dp.Einheit_original, raster_dp.Einheit));

				raster_dp.Datenformate.Add("TiffTabelle" + datacap, new Allgemein.Tabelle_oder_Datei("Transformation", "Datenübertragung aus Rastertabelle", final_dp.PGTiffTabelle.IdGuid, raster_dp.Id_Guid, "pg_Tiff_Tabelle", "", final_dp.PGTiffTabelle.NameKomplett, raster_dp.NummerImStapel, raster_dp.Einheit_original, raster_dp.Einheit));

				foreach (KeyValuePair<string, Allgemein.Tabelle_oder_Datei> kvp in raster_dp.Datenformate)
				{
					Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, kvp.Key + "\r\n  " + kvp.Value.get_INSERT_Script()));
					kvp.Value.set_tabellen_sql();
					Scripts.Add(kvp.Value.get_INSERT_Script());
				}
				if (!Dbpg.ScripteAusführen(Scripts))
				{
					Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "5236 - Fehler Ausführen von Scripte (zB " + Scripts.Last() + "/Layer " + layerindex));
					Prot.Meldungsliste.AddRange(Dbpg.Meldungsliste);
					return false;
				}
				#endregion

				#region rechnen mit neuberechnung aus pg_geom_Tabelle
				// Another stack number and the '_trans_ber' suffix name the file for the formula
				// result.
				raster_dp.NummerImStapel++;
				Raster_Datenpaket rasterDP_neu = null;
				datacap = "_" + layerindex.ToString() + "_" + raster_dp.NummerImStapel.ToString() + "_trans_ber";
				exportFile = new FileInfo(TiffExportPfad_pgServer + @"VV_" + t + datacap + ".tiff");
				FileInfo[] rechnung_transformiert;
				rechnung_transformiert = erzeugetiffdateipfad(t, datacap, exportFile);

				// An empty or missing Formel only logs that no recalculation takes place.
				// Otherwise a new package named from the import package, '_formel_' and datacap is
				// created under raster_dp, and Raster_Rechner_1_Raster computes it from final_dp.
				if (SYVELIO.Allgemein.NVL(variable.Formel, "") == "")
				{
					Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Für die Variable " + variable.Name + " wurde keine Formel angegeben.\r\nDie Daten werden also nicht neu berechnet.\r\nEs wird keine Transformation ausgeführt.", true, true, 1));
				}
				else
				{
					Console.WriteLine(ImportPaket.id_guid_importpaket);
					rasterDP_neu = new Raster_Datenpaket(ImportPaket.bezeichner + "_formel_" + datacap, null, raster_dp.Id_Guid, Dbpg, MDB, ImportPaket.srid_ziel, true);
					rasterDP_neu.Index = raster_dp.NummerImStapel;
					rasterDP_neu.Einheit = raster_dp.Einheit;
					rasterDP_neu.Einheit_original = raster_dp.Einheit_original;
					if (!final_dp.Raster_Rechner_1_Raster(raster_dp.Id_Guid, rasterDP_neu, ImportPaket.bezeichner + "_formel_" + datacap, variable.Formel, this.Prot.Meldungsliste, out List<SYVELIO.Protokollierung.Ereignis> funktionsergebnisse, rechnung_transformiert))
					{
						//  hier wird die neue Tabelle aus Daten aus der vorhandenen erstellt.
						Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler bei Funktion Raster_1_Raster_neuberechnen"));
						Prot.Meldungsliste.AddRange(funktionsergebnisse);
						return false;
					}
				}
				// The 'Methode' tag carries the formula as its second parameter. It is written for
				// every variable that reaches this point, also when no formula was given.
				tag = Allgemein.TagErstellen(1, 10, "", System.Guid.NewGuid().ToString(), raster_dp.Id_Guid, "Methode", "Neuberechnung aus 1 Raster");
				tag.sortierung = 22;
				tag.p2name = "Formel";
				tag.p2wert = variable.Formel;
				tag.get_InsertScriptFuerDatenpaketTags();
				this.Dbpg.ScriptAusführen(tag.get_InsertScriptFuerDatenpaketTags());

				// Statistics are refreshed before metadata; each step's messages are kept, and a
				// failure ends the method.
				Allgemein.ErfolgUndMeldungen statistikundmetadaten_Meldungen = final_dp.PGRasterTabelle.Aktualisiere_RasterStatistik(MDB);
				Prot.Meldungsliste.AddRange(statistikundmetadaten_Meldungen.Meldungen);
				if (!statistikundmetadaten_Meldungen.Status)
					return false;

				Console.WriteLine(Dbpg.Status);
				statistikundmetadaten_Meldungen = final_dp.PGRasterTabelle.Aktualisiere_RasterMetadaten(MDB);
				Prot.Meldungsliste.AddRange(statistikundmetadaten_Meldungen.Meldungen);
				if (!statistikundmetadaten_Meldungen.Status)
					return false;
				#endregion
			}
			#endregion

			#endregion

			return true;
		}

		/// <summary>
		/// Turns the package's index ranges on the rechts and hoch axes into the geographic window
		/// in Geobereich, then reopens the file into _dataset. Returns false only when GDAL
		/// registration fails.
		/// </summary>
		private bool gtiff_LeseDaten(string Datenvariablenname, string RDimName, string HDimName, double ungültigerwert)
		{

			// The lookups further down expect Dimensionen to hold entries named RDimName and
			// HDimName after this call.
			UDV_LeseDimensionen(true, true);

			#region bereiche ermitteln von rechtsachse
			foreach (KeyValuePair<string, Dimension> dimEntry in Dimensionen)
			{
				Console.WriteLine(dimEntry.Key);
				// Every dimension's ranges are replaced, so only the two spatial axes end up with
				// a range. The rechts axis range is stored under key 'Y' and the hoch axis under
				// 'X'; later code reads them through First(), not by key.
				dimEntry.Value.Bereiche = new Dictionary<string, Dimensionsbereich>();
				if ((dimEntry.Key == RDimName) || (dimEntry.Key == HDimName))
				{
					if (dimEntry.Key == RDimName)
					{
						Console.WriteLine(dimEntry.Key + " ist Rechtswert");
						dimEntry.Value.Bereiche.Add("Y", new Dimensionsbereich());
						dimEntry.Value.Bereiche.First().Value.regel_ungueltige_werte = ImportPaket.raum_regel_ungueltige_werte;
						dimEntry.Value.Bereiche.First().Value.nametemp = ImportPaket.raumbereich;
						dimEntry.Value.Bereiche.First().Value.von_index = ImportPaket.von_rechts_index;
						dimEntry.Value.Bereiche.First().Value.bis_index = ImportPaket.bis_rechts_index;
					}
					else if (dimEntry.Key == HDimName)
					{
						Console.WriteLine(dimEntry.Key + " ist Hochwert");
						dimEntry.Value.Bereiche.Add("X", new Dimensionsbereich());
						dimEntry.Value.Bereiche.First().Value.regel_ungueltige_werte = ImportPaket.raum_regel_ungueltige_werte;
						dimEntry.Value.Bereiche.First().Value.nametemp = ImportPaket.raumbereich;
						dimEntry.Value.Bereiche.First().Value.von_index = ImportPaket.von_hoch_index;
						dimEntry.Value.Bereiche.First().Value.bis_index = ImportPaket.bis_hoch_index;
					}
				}
				// Copies the last two messages of each dimension's database connection to the
				// protocol; this needs at least two messages there.
				Prot.Meldungsliste.Add(dimEntry.Value.Dbpg.Meldungsliste[dimEntry.Value.Dbpg.Meldungsliste.Count - 2]);
				Prot.Meldungsliste.Add(dimEntry.Value.Dbpg.Meldungsliste[dimEntry.Value.Dbpg.Meldungsliste.Count - 1]);
			}
			foreach (KeyValuePair<string, Dimension> dimension in Dimensionen)
			{
				Console.WriteLine(dimension.Key);
				foreach (KeyValuePair<string, Dimensionsbereich> bereich in dimension.Value.Bereiche)
				{
					Console.WriteLine(bereich.Key + " > " + bereich.Value.nametemp + " > Start bei Index " + bereich.Value.von_index + " (Name: " + bereich.Value.von_name + ") bis Index " +
						bereich.Value.bis_index + " (Name: " + bereich.Value.bis_name);
				}
			}

			Geobereich.r_von_index = Dimensionen[RDimName].Bereiche.First().Value.von_index;  //Rechtswert
			Geobereich.r_bis_index = Dimensionen[RDimName].Bereiche.First().Value.bis_index;
			Geobereich.h_von_index = Dimensionen[HDimName].Bereiche.First().Value.von_index;  //Hochwert
			Geobereich.h_bis_index = Dimensionen[HDimName].Bereiche.First().Value.bis_index;
			// The character class removes spaces, '|', '°' and '-' before lowercasing: 'Nord West'
			// and 'Bereich-1' give 'nordwest_bereich1'.
			Geobereich.Name = Regex.Replace(ImportPaket.geobereich_kurzname + "_" + ImportPaket.raumbereich, @"[ |°|-]", "").ToLower();
			Geobereich.r_pixelwidth = ImportPaket.aufloesung_rechts;
			Geobereich.h_pixelheight = ImportPaket.aufloesung_hoch;
			#endregion

			int i_korrekturindex_rechtswert = 0;
			int i_korrekturindex_hochwert = 0;

			// Channel indexes may start above 0 while Kanäle is read by zero-based position, so
			// the first channel's index is subtracted. If the channels carry 1 to 50, index 10
			// maps to Kanäle[9].
			if (Dimensionen[RDimName].Kanäle[0].Index > 0)
			{
				i_korrekturindex_rechtswert = -Dimensionen[RDimName].Kanäle[0].Index;
			}
			if (Dimensionen[HDimName].Kanäle[0].Index > 0)
			{
				i_korrekturindex_hochwert = -Dimensionen[HDimName].Kanäle[0].Index;
			}
			Geobereich.r_von = Convert.ToDouble(Dimensionen[RDimName].Kanäle[Geobereich.r_von_index + i_korrekturindex_rechtswert].Wert);
			Geobereich.r_bis = Convert.ToDouble(Dimensionen[RDimName].Kanäle[Geobereich.r_bis_index + i_korrekturindex_rechtswert].Wert);
			// The hoch bounds are read crosswise: h_von comes from h_bis_index and h_bis from
			// h_von_index. When channel values rise with their position, h_von is then the larger
			// northing, which -projwin needs as the upper-left y.
			Geobereich.h_von = Convert.ToDouble(Dimensionen[HDimName].Kanäle[Geobereich.h_bis_index + i_korrekturindex_hochwert].Wert);
			Geobereich.h_bis = Convert.ToDouble(Dimensionen[HDimName].Kanäle[Geobereich.h_von_index + i_korrekturindex_hochwert].Wert);
			Geobereich.raum_einheit = Dimensionen[RDimName].Attributes.Auflösung_Einheit.Name;

			// _dataset is replaced with a fresh read-only handle of the same file, which
			// SubsetsErzeugen passes on for each band. A failure to open ends the process through
			// Environment.Exit.
			try
			{
				Gdal.AllRegister();
			}
			catch (Exception ex)
			{
				SYVELIO.MeldungsFenster.Zeigen("Gdal-Funktionen konnten nicht registriert werden.\r\n - Gdal-Funktionen sind nur im 64-bit-Modus verfügbar!\r\n - wurde die Pfadvariable korrekt gesetzt bzw existiert der angegebene Pfad?" + ex);
				return false;
			}
			OSGeo.GDAL.Driver driver = Gdal.GetDriverByName("GTiff");
			if (driver == null)
			{
				Console.WriteLine("Can't get driver.");
			}
			// open
			_dataset = Gdal.Open(Datei.FullName, Access.GA_ReadOnly);
			if (_dataset == null)
			{
				Console.WriteLine($"Can't open \r\n{Datei.FullName}");
				Environment.Exit(-1);
			}
			Dictionary<string, string> metadatenDct = new Dictionary<string, string>();
			// fetch srs and geotransform
			metadatenDct.Add("Projection", _dataset.GetProjectionRef());

			return true;
		}
	}
}
