using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CarlosAg.ExcelXmlWriter;
using DevExpress.Export.Xl;
using DevExpress.XtraExport.Csv;
using DevExpressSpreadsheet;
using log4net;
using Microsoft.Win32;
using Workbook = CarlosAg.ExcelXmlWriter.Workbook;

namespace SYVELIO
{
    public class ExcelXMLSchreiben
    {

        #region Öffentliche Eigenschaften

        /// <summary>
        /// Source of the query and its reader; Initialisieren demands it (and EinSQL) only when
        /// neither EinDataSet nor DataTable is set. The export methods read EinDBFactory.Reader
        /// after SQLAbfrage succeeds and close it when they finish.
        /// </summary>
        public DBFactory EinDBFactory { get; set; }

        /// <summary>
        /// SQL Statement
        /// </summary>
        public string EinSQL { get; set; }

        /// <summary>
        /// Das oder die Datasets, also quasi die Excel-Sheets
        /// </summary>
        public DataSet EinDataSet { get; set; }

        /// <summary>
        /// Hier kann ein DataTable mitgegeben werden, für den ein Tabellenblatt erzeugt
        /// werden soll. Das SQL-Statement wird dann nicht ausgeführt.
        /// </summary>
        public DataTable DataTable { get; set; }

		/// <summary>
		/// Ob die Metadaten ausgegeben werden
		/// </summary>
		public bool EinMetadatenAusgeben = true;

		/// <summary>
		/// Die Anzahl der Nachkommastellen bei Gleitpunktspalten
		/// </summary>
		private int _anzahlNachkommaStellen = 3;

		/// <summary>
		/// Number of decimals used for the styleFloat number format; it is read when the styles are
		/// built, so it must be set before an export starts. For the default 3 the format becomes
		/// "#0.000".
		/// </summary>
		public int AnzahlNachkommaStellen
		{
			set { _anzahlNachkommaStellen = value; }
			get { return _anzahlNachkommaStellen; }
		}

        /// <summary>
        /// Die Typen (Property Item1) der Spalten des SELECT-Statements des DataTables
        /// und eine Zeichenkette (Property Item2), wie die Spalte formatiert werden soll
        /// Achtung: Der Array-Index muss mit der SELECT-Spaltenreihenfolge übereinstimmen
        /// </summary>
        private List<(Type typ, string formatierung)> _typen;

        /// <summary>
        /// Die Typen (Property Item1) der Spalten des SELECT-Statements des DataTables
        /// und eine Zeichenkette (Property Item2), wie die Spalte formatiert werden soll
        /// Achtung: Der Array-Index muss mit der SELECT-Spaltenreihenfolge übereinstimmen
        /// </summary>
        public List<(Type typ, string formatierung)> Typen
        {
	        // Built lazily: with a DataTable set, one entry per column is created from its
	        // DataType with an empty format and cached. Without a DataTable a fresh empty list is
	        // returned and nothing is cached, so a DataTable assigned later still yields its own
	        // types; once cached, the list stays even if DataTable changes, unless the setter
	        // replaces it.
	        get
	        {
		        if (_typen == null)
		        {
                    if (DataTable == null) 
                        return new List<(Type typ, string formatierung)>();

                    _typen = new List<(Type typ, string formatierung)>();
				    foreach (DataColumn col in DataTable.Columns)
				    {
					    _typen.Add((typ: col.DataType, formatierung:string.Empty));
				    }

                    return _typen;
		        }

				return _typen;
	        }
	        // A list set here is also used by the SQL path of ErzeugeXlsx, but only when its count
	        // equals the reader's FieldCount; the DataTable paths of xlsx and XML read entries by
	        // column index.
	        set { _typen = value; }
        }

		private string _ausExcelPfad;

		/// <summary>
		/// Full path of the file written into the temp folder; set by ErzeugeFileStream (possibly
		/// with a _NN suffix) and given its final extension in DokumentAnzeigenOderSpeichern, which
		/// opens or copies it.
		/// </summary>
		public string AusExcelPfad => _ausExcelPfad;

        public string EinDateiName
        {
            get { return m_DateiName; }
            // Names ending in "csv" are stored as given, because ErzeugeCsv opens m_DateiName
            // directly and needs the full path. Any other value is treated as a bare file name
            // that is later combined with the temp folder: each character listed by
            // Path.GetInvalidFileNameChars becomes '_', so C:\Daten\liste turns into
            // C__Daten_liste.
            set
            {
				// Ausnahme für csv, sonstiges Verhalten gewünscht
				if (value.EndsWith("csv"))
				{
					m_DateiName = value;
					return;
				}

                // Dateiname auf Sonderzeichen prüfen
                List<char> ungueltigeZeichenInDateiname = new List<char>(Path.GetInvalidFileNameChars());
                
                m_DateiName = value;
				// Replace swaps every occurrence of the current character at once, so later
				// positions already hold '_' when the loop reaches them; the length never changes,
				// which keeps the index valid.
				for (int t = 0; t < m_DateiName.Length; t++)
				{
                    if (ungueltigeZeichenInDateiname.Contains(m_DateiName[t]))
                    {
                        m_DateiName = m_DateiName.Replace(m_DateiName[t], '_');
                    }
				}
			}
        }

        public string EinTabellenBlattName { get; set; }

        /// <summary>
        /// Xml-Datei, die das vorhandene Workbook anpasst
        /// </summary>
        public string EinVorlage { get; set; }

        public string EinMetadatumKunde { get; set; }

        public string EinMetadatumThema { get; set; }

        public string EinMetadatumZugehoerigkeit { get; set; }

		/// <summary>
		/// Row of the header line on the XML sheet: 1 by default, set to 5 or 6 by the XML writers
		/// when metadata rows are written (6 when EinMetadatumZugehoerigkeit adds a row).
		/// </summary>
		public int ZeileKopf
	   {
		  get{
                    return m_ZeileKopf;
                }
	   }

		/// <summary>
		/// Die maximale Anzahl Zeilen auf einem Tabellenblatt
		/// Die Default-Einstellung ist die maximale Zeilenzahl von Excel 2007
		///
		/// </summary>
		public int MaxAnzahlZeilen
        {
            // Row limit used by the XML writers only; ExcelPfadSetzen lowers it to 65,536 when the
            // registry reports the ProgID ending in .11, and nothing raises it again for this
            // instance. The xlsx path uses the exporter's document.Options.MaxRowCount instead.
            get { return m_MaxAnzahlZeilen; }
        }

        /// <summary>
        /// Excel-Doc wird direkt geöffnet
        /// </summary>
        public bool EinExcelStarten { get; set; }

        /// <summary>
        /// Statt dem Generieren der Excel-Datei wird der Dialog zum Speichern angezeigt. So kann direkt 
        /// ein Speicherort angegeben werden.
        /// </summary>
        public bool EinDialogSpeichernUnter { get; set; }

		/// <summary>
		/// Die vertikale Ausrichtung der Spalten patzt häufig schlecht
		/// Default = false
		/// </summary>
		public bool SpaltenUeberschriftVertikal { get; set; }

		/// <summary>
		/// Der Zeichensatz, der zum Schreiben der csv-Datei benutzt werden soll
		/// Default ist UTF8 (siehe: https://msdn.microsoft.com/en-us/library/system.text.unicodeencoding_members(v=vs.110).aspx)
		/// </summary>
		public Encoding Encoding
		{
			// Passed to the csv exporter; when its name equals that of Encoding.Unicode (UTF-16),
			// SchreibeCsvInStream also sets WritePreamble so a byte order mark is written.
			get { return _encoding; }
			set { _encoding = value; }
		}

		/// <summary>
		/// Der Zeichensatz für die csv-Datei
		/// </summary>
		private Encoding _encoding = Encoding.UTF8;

		/// <summary>
		/// Der für CSV benutze Trenner
		/// </summary>
		public char CsvTrenner
		{
			// Only a value other than ',' is handed to the exporter, so ',' leaves the exporter's
			// own separator setting in place.
			get { return _csvTrenner; }
			set { _csvTrenner = value; }
		}
		private char _csvTrenner = ',';

		#endregion

		/// <summary>
		/// Der Pfad zur installierten Office-Variante
		/// </summary>
		private string m_ExcelPfad;

        /// <summary>
        /// Version des installierten Office
        /// </summary>
        private string m_ExcelVersion;

        /// <summary>
        /// Der komplette Pfad zur erzeugten Datei
        /// </summary>
        private string m_DateiName;

        /// <summary>
        /// Maximale Anzahl Zeilen auf einem Datenblatt  = maximale Zeilenzahl von Excel 2007
        /// (Default-Wert)
        /// </summary>
        /// <example>Excel97-2003 big endian 65.536 Zeilen, little endian 1.048.576 Zeilen
		/// Excel 2007-2019 little endian  16.384 Spalten 1.048.576 Zeilen
		/// </example>
        private int m_MaxAnzahlZeilen = 1048576;

        /// <summary>
        /// Zeile der Kopfzeile (Metadaten usw.), bezogen auf das erzeugte Tabellenblatt
        /// </summary>
        private int m_ZeileKopf = 1;

        /// <summary>
        /// SqlCommand - aus Sql und Verbindung erstellt
        /// </summary>
        private DbCommand m_EinDBFactoryBefehl;

        /// <summary>
        /// Die Anzahl an Spalten
        /// </summary>
        private int _anzahlSpalten;

        /// <summary>
        /// Excel installiert
        /// </summary>
        private bool _excelInstalliert = false;

		/// <summary>
		/// Default-Konstruktor
		/// </summary>
		public ExcelXMLSchreiben()
        {
            // Defaults: open the result after export, no save dialog, no metadata rows. The
            // metadata assignment overrides the field initializer of EinMetadatenAusgeben, so
            // metadata stays off unless set after construction.
            EinExcelStarten = true;
            EinDialogSpeichernUnter = false;
            EinMetadatenAusgeben = false;
            EinMetadatumKunde = "";
            EinMetadatumThema = "";
            EinMetadatumZugehoerigkeit = "";
            // Configures log4net from the .config file of the executable belonging to the calling
            // assembly, located through ConfigurationManager.OpenExeConfiguration.
            log4net.Config.XmlConfigurator.Configure(new FileInfo(ConfigurationManager.OpenExeConfiguration(Assembly.GetCallingAssembly().Location).FilePath));
        }

        /// <summary>
        /// Entry for the XML Spreadsheet 2003 export: validation and registry probe via
        /// Initialisieren, then ErzeugeExcel2003Xml, which builds, saves and shows the workbook.
        /// Unlike ErzeugeXlsx, an empty EinDateiName is not replaced by a default name here but
        /// ends the export with false.
        /// </summary>
        public bool ErzeugeExcelXml()
        {
            if (_logger.IsDebugEnabled) _logger.Debug("Starte xml-Export");

			if (!Initialisieren())
                return false;

            // Initialisieren has already run ExcelPfadSetzen, so these two fields are cleared
            // after the registry lookup; _excelInstalliert and m_MaxAnzahlZeilen keep the values
            // it set.
            m_ExcelVersion = String.Empty;
            m_ExcelPfad = String.Empty;

            if (String.IsNullOrEmpty(EinDateiName))
                return false;

            return ErzeugeExcel2003Xml();
		}

		/// <summary>
		/// Schreibt das DataTable in den Stream
		/// </summary>
		/// <param name="stream"></param>
		/// <param name="anzahlZeilen"></param>
		/// <returns></returns>
		public bool SchreibeCsvInStream(Stream stream, out int anzahlZeilen)
		{
			// Counts data rows only; the header line is not included. It is set before
			// Initialisieren so the out parameter is assigned on every return path.
			anzahlZeilen = 0;
			if (!Initialisieren())
				return false;

			// The exporter is cast to the csv-specific type to reach its Options, relying on
			// XlExport returning that type for XlDocumentFormat.Csv.
			IXlExporter exporter = XlExport.CreateExporter(XlDocumentFormat.Csv);
			var options = (CsvDataAwareExporter)exporter;

			// ReSharper disable once PossibleNullReferenceException
			options.Options.Encoding = _encoding;

			// in manchen csv-Dateien muss Unicode mit purem Binärtext eingeladen werden
			if (_encoding.EncodingName == Encoding.Unicode.EncodingName)
				options.Options.WritePreamble = true;

			// ? oder anderes Trennzeichen
			if (_csvTrenner != ',')
				options.Options.ValueSeparator = _csvTrenner;

			// The caller keeps ownership of the stream; only the document and the sheet are
			// disposed by these using blocks.
			using (IXlDocument document = exporter.CreateDocument(stream))
			{
				using (IXlSheet sheet = document.CreateSheet())
				{
					bool ok = true;
					// Without a DataTable the query runs now; a failed SQLAbfrage returns false
					// before anything is written.
					if (DataTable == null)
					{
						ok = EinDBFactory.SQLAbfrage(EinSQL);
						if (!ok)
							return ok;

						// Anbindung über den Reader
						for (int t = 0; t < EinDBFactory.Reader.FieldCount; t++)
							sheet.CreateColumn();

						// The using disposes the reader after the last record, so the same reader
						// is not available after this call.
						using (EinDBFactory.Reader)
						{
							// The header line is written inside the loop on the first record, so a
							// query with no rows leaves the csv empty, without a header, and
							// anzahlZeilen stays 0.
							while (EinDBFactory.Reader.Read())
							{
								// Kopfzeile
								if (anzahlZeilen == 0)
								{
									using (IXlRow excelRow = sheet.CreateRow())
									{
										for (int t = 0; t < EinDBFactory.Reader.FieldCount; t++)
										{
											// ReSharper disable once UnusedVariable
											using (var excelCell = excelRow.CreateCell())
											{
												excelCell.Value = EinDBFactory.Reader.GetName(t);
											}
										}
									}
								}

								// endlich eine Zeile
								using (IXlRow excelRow = sheet.CreateRow())
								{
									for (int t = 0; t < EinDBFactory.Reader.FieldCount; t++)
									{
										using (var excelCell = excelRow.CreateCell())
										{
											// A database NULL is written as an empty string, which
											// keeps the number of fields per line equal to
											// FieldCount.
											if (EinDBFactory.Reader.IsDBNull(t))
											{
												excelCell.Value = string.Empty;
											}
											else
											{
												// The reader value is written with its own CLR type,
												// so numbers and dates stay typed in the csv. Any
												// other type is converted to a string.
												switch (Type.GetTypeCode(EinDBFactory.Reader.GetFieldType(t)))
												{
													case TypeCode.Single:
														excelCell.Value = EinDBFactory.Reader.GetFloat(t);
														break;
													case TypeCode.Double:
														excelCell.Value = EinDBFactory.Reader.GetDouble(t);
														break;
													// Decimal values are converted to double before
													// writing, so the cell holds a double with double
													// precision.
													case TypeCode.Decimal:
														excelCell.Value = Convert.ToDouble(EinDBFactory.Reader.GetDecimal(t));
														break;
													case TypeCode.Byte:
														excelCell.Value = EinDBFactory.Reader.GetByte(t);
														break;
													case TypeCode.Char:
														excelCell.Value = EinDBFactory.Reader.GetChar(t);
														break;
													case TypeCode.Int16:
														excelCell.Value = EinDBFactory.Reader.GetInt16(t);
														break;
													case TypeCode.Int32:
														excelCell.Value = EinDBFactory.Reader.GetInt32(t);
														break;
													case TypeCode.Int64:
														excelCell.Value = EinDBFactory.Reader.GetInt64(t);
														break;
													case TypeCode.Boolean:
														excelCell.Value = EinDBFactory.Reader.GetBoolean(t);
														break;
													case TypeCode.DateTime:
														excelCell.Value = EinDBFactory.Reader.GetDateTime(t);
														break;
													default:
														excelCell.Value = Convert.ToString(EinDBFactory.Reader.GetValue(t));
														break;
												}
											}
										}
									}
								}
								// Counted after the row is written; the header line added on the
								// first pass does not increase the count.
								anzahlZeilen++;
							}
						}
					}
					else
					{
						// Anbindung von DataTable
						anzahlZeilen = DataTable.Rows.Count;

						// Sicherstellen, dass Spalten NACH Kopfzeile existieren
						_anzahlSpalten = DataTable.Columns.Count;
						for (int t = 0; t < _anzahlSpalten; t++)
							sheet.CreateColumn();

						// Kopfzeile
						using (IXlRow excelRow = sheet.CreateRow())
						{
							for (int t = 0; t < _anzahlSpalten; t++)
							{
								// ReSharper disable once UnusedVariable ArrangeStaticMemberQualifier
								using (var excelCell = excelRow.CreateCell())
								{
									excelCell.Value = DataTable.Columns[t].ColumnName;
								}
							}
						}

						// endlich die Zeilen
						for (int z = 0; z < anzahlZeilen; z++)
						{
							using (IXlRow excelRow = sheet.CreateRow())
							{
								for (int t = 0; t < _anzahlSpalten; t++)
								{
									// ReSharper disable once UnusedVariable ArrangeStaticMemberQualifier
									using (var excelCell = excelRow.CreateCell())
									{
										// Every value goes through ToString, so unlike the reader
										// path numbers and dates are formatted with the current
										// culture and reach the csv as text; DBNull becomes an
										// empty string.
										excelCell.Value = DataTable.Rows[z][t].ToString();
									}
								}
							}
						}

					}

					return ok;
				}
			}
		}

		/// <summary>
		/// Erzeugt eine csv-Datei für das ermittelte DataTable
		/// </summary>
		/// <param name="mitMeldung">für Serveraufrufe null übergeben</param>
		/// <returns>true = ok, false = alarm</returns>
		public bool ErzeugeCsv(bool mitMeldung = true)
		{
			// Writes the csv straight to m_DateiName, the path set through EinDateiName (kept
			// unchanged by the setter when it ends in "csv"). SchreibeCsvInStream runs
			// Initialisieren itself. No temp copy and no DokumentAnzeigenOderSpeichern follow, so
			// the file is neither opened nor offered in a dialog.
			if (_logger.IsDebugEnabled) _logger.Debug("Starte csv-Export");

			Stopwatch stopWatch = new Stopwatch();
			stopWatch.Start();

			int anzahlZeilen;
			bool esIstOkGelaufen;
			// FileMode.Create overwrites an existing file; the stream is closed before the result
			// is reported, so the file is complete when the message appears.
			using (FileStream stream = new FileStream(m_DateiName, FileMode.Create, FileAccess.ReadWrite))
			{
				esIstOkGelaufen = SchreibeCsvInStream(stream, out anzahlZeilen);
			}

            if (!esIstOkGelaufen)
            {
                return esIstOkGelaufen;
            }

            // The elapsed time includes the query. Example: 12345 rows after 2345 ms give "12,345
            // Ergebnisse in 2.3 Sekunden ..." under an English culture; separators follow the
            // current culture.
            string aussage = $"{anzahlZeilen:N0} Ergebnisse in {stopWatch.ElapsedMilliseconds / 1000.0:F1} Sekunden nach \"{EinDateiName}\" exportiert";
            if (_logger.IsDebugEnabled) _logger.Debug(aussage);

			// Pass false for callers without a user interface, since MessageBox.Show blocks until
			// the user closes it.
			if (mitMeldung)
				MessageBox.Show(aussage);

            return esIstOkGelaufen;
		}

		/// <summary>
		/// Erzeugt eine xlsx-Datei für das ermittelte DataTable/DataSet
		/// </summary>
		/// <returns>true = ok, false = alarm</returns>
		public bool ErzeugeXlsx()
		{
			if (_logger.IsInfoEnabled) _logger.Info("Starte xlsx-Export");

			Stopwatch stopWatch = new Stopwatch();
			// The stopwatch runs only when debug logging is on, matching the only place its value
			// is read.
			if (_logger.IsDebugEnabled) stopWatch.Start();

			if (!Initialisieren())
				return false;

			// Styles are keyed by name; NeuesTabellenblattAnlegen looks them up through
			// GibExcelFormatierung and for metadata and header rows, so every key it asks for must
			// be added by ErzeugeStile.
			Dictionary<string, XlCellFormatting> stile = new Dictionary<string, XlCellFormatting>();
			ErzeugeStile(stile);

			var exporter = XlExport.CreateExporter(XlDocumentFormat.Xlsx);

			// ReSharper disable once NotAccessedVariable
			int index = 0;

			// index is the position in DataTable.Rows and survives across sheets; the catch block
			// logs index + 1 as the failing row. On the SQL path it stays 0.
			try
			{
				// ReSharper disable once NotAccessedVariable
				int anzahlZeilen = 0;
				// anzahlZeilen counts every row written across all sheets, including metadata, the
				// blank spacer and each header line, because the sheet change below is tested with
				// a modulo on this running total.
				using (FileStream stream = ErzeugeFileStream("xlsx"))
				{
					using (IXlDocument document = exporter.CreateDocument(stream))
					{
						// The author property is filled with the customer metadata value.
						document.Properties.Author = EinMetadatumKunde;
						document.Properties.Created = DateTime.Now;

						var ok = true;

						var tabellenBlaetter = new List<IXlSheet>();
						if (DataTable == null)
						{
							ok = EinDBFactory.SQLAbfrage(EinSQL);
							if (!ok)
								return ok;

							// Per-sheet column types: the explicit Typen list is used only when
							// its length equals FieldCount, otherwise the reader's own field
							// types. They decide each column's style and how each value is
							// converted.
							var spaltenTypen = new List<Type>();

							// One pass of this loop per sheet: the inner loop breaks with ok still
							// true when a sheet is full, and the outer loop starts the next sheet;
							// when Read returns false, ok becomes false and both loops end.
							do
							{
								spaltenTypen.Clear();
								if (Typen.Count != EinDBFactory.Reader.FieldCount)
								{
									// Formatierung nicht angegeben, welche benutzen?
									for (int i = 0; i < EinDBFactory.Reader.FieldCount; i++)
										spaltenTypen.Add(EinDBFactory.Reader.GetFieldType(i));
								}
								else
								{
									// ReSharper disable once RedundantEnumerableCastCall
									spaltenTypen.AddRange(Typen.Select(e => e.typ));
								}

								// ReSharper disable once AccessToModifiedClosure
								using (IXlSheet sheet = NeuesTabellenblattAnlegen(stile, ref anzahlZeilen, tabellenBlaetter, document, spaltenTypen))
								{
									// Zeilen im Tabellenblatt sind auf document.Options.MaxRowCount begrenzt

									while (ok = EinDBFactory.Reader.Read())
									{
										// Exactly one row is created per record, and anzahlZeilen
										// is raised inside it so the modulo test after the row
										// sees the new total.
										using (IXlRow excelRow = sheet.CreateRow())
										{
											// Example with a MaxRowCount of 10 and no metadata:
											// the header makes the total 1, nine records bring it
											// to 10 and the sheet is closed; the next sheet's
											// header makes 11 and nine more records reach 20. Each
											// sheet thus holds at most MaxRowCount rows.
											anzahlZeilen++;

											// endlich eine Zeile
											for (int i = 0; i < EinDBFactory.Reader.FieldCount; i++)
											{
												// ReSharper disable once MergeConditionalExpression
												if (EinDBFactory.Reader.IsDBNull(i) || string.IsNullOrEmpty(EinDBFactory.Reader.GetValue(i).ToString()))
												{
													// wir geben aktuell null zurück, also CreateCell weglassen und dafür SkipCells aufrufen
													excelRow.SkipCells(1);
												}
												else
												{
													// When Typen was supplied, the declared type may
													// differ from the reader's actual field type; the
													// value is then converted to the declared type.
													Type spaltenTyp = spaltenTypen[i];
													object val = EinDBFactory.Reader.GetValue(i);

													// ReSharper disable once UnusedVariable
													using (IXlCell excelCell = excelRow.CreateCell())
													{
														// Type names are compared as strings;
														// Allgemein.IstTypGanzZahl and IstTypReelleZahl
														// decide the numeric groups. Spaces are stripped
														// before converting numbers, so the text "1 234" in
														// an integer column becomes 1234; a value that still
														// does not convert throws and ends the export in the
														// catch block.
														if (spaltenTyp.FullName == "System.String")
															excelCell.Value = Convert.ToString(val);
														else if (Allgemein.IstTypGanzZahl(spaltenTyp.FullName))
															excelCell.Value = Convert.ToInt64(val.ToString().Replace(" ",""));
														else if (Allgemein.IstTypReelleZahl(spaltenTyp.FullName))
															excelCell.Value = Convert.ToDouble(val.ToString().Replace(" ", ""));
														else if (spaltenTyp.FullName == "System.DateTime")
															excelCell.Value = Convert.ToDateTime(val);
														else if (spaltenTyp.FullName == "System.Boolean")
															excelCell.Value = Convert.ToBoolean(val);
														else
															excelCell.Value = Convert.ToString(val);
													}
												}
											} // for (int i = 0; i < reader.FieldCount; i++) 
										} // using IXlRow excelRow = sheet.CreateRow())

										// neues Tabellenblatt anlegen
										if (anzahlZeilen % document.Options.MaxRowCount == 0)
											break; // ReSharper disable once RedundantJumpStatement
										else
											continue;

									} // while (reader.Read())
								} // using (IXlSheet sheet = NeuesTabellenblattAnlegen(...))
							} while (ok);
						}
						else
						{
							// Anbindung von DataTable

							// wegen des Neuanlegen von Tabellenblätter ist dieser Loop notwendig
							do
							{
								// Typen is read again for each sheet; with a DataTable set its
								// getter returns one entry per column, cached from the first call.
								var spaltenTypen = Typen.Select(s => s.typ);
								// ReSharper disable once AccessToModifiedClosure
								using (IXlSheet sheet = NeuesTabellenblattAnlegen(stile, ref anzahlZeilen, tabellenBlaetter, document, spaltenTypen))
								{
									// Zeilen im Tabellenblatt sind auf document.Options.MaxRowCount begrenzt
									while (index < DataTable.Rows.Count)
									{
										using (IXlRow excelRow = sheet.CreateRow())
										{
											anzahlZeilen++;

											// endlich die Zeilen
											for (int t = 0; t < _anzahlSpalten; t++)
											{
												Type type = spaltenTypen == null ? DataTable.Columns[t].DataType : spaltenTypen.ElementAt(t);

												// Values are read by position, so the order of Typen
												// and of DataTable.Columns must match.
												object val = DataTable.Rows[index][t];

												// pörper, pörper
												if (val == DBNull.Value || string.IsNullOrEmpty(val.ToString()))
												{
													// wir geben aktuell null zurück, also CreateCell weglassen und dafür SkipCells aufrufen
													excelRow.SkipCells(1);
												}
												else
												{
													using (IXlCell excelCell = excelRow.CreateCell())
													{
														// Strings are cut to 32,767 characters, the longest
														// text an Excel cell holds; a 40,000-character value
														// keeps its first 32,767.
														if (type.FullName == "System.String")
														{
															// für LongText muss der Wert gekürzt werden, sofern er >32.767 ist
															excelCell.Value = Convert.ToString(val).Substring(0, Math.Min(val.ToString().Length, 32767));
														}
														else if (Allgemein.IstTypGanzZahl(type.FullName))
														{
															// beim Umwandeln der Fortschreibungsliste wird 0262000032, gibt es eine 0262000032a, ist das eine Zahl

															long lResult;

															// aktuelle Region prüfen
															if (long.TryParse(Convert.ToString(val), NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowThousands, NumberFormatInfo.CurrentInfo, out lResult))
															{
																// Reached when the current-culture parse succeeded;
																// it allows surrounding spaces, a leading sign and
																// group separators. Example: " 1.234 " under a
																// culture that groups with '.' gives 1234, while
																// "0262000032a" fails both parses and is written as
																// text.
																excelCell.Value = lResult;
															}
															else
															{
																// invariant
																if (long.TryParse(Convert.ToString(val), NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowThousands, NumberFormatInfo.InvariantInfo, out lResult))
																{
																	// Fallback with invariant rules, where ',' is the
																	// group separator: "1,234" becomes 1234 even under a
																	// culture whose ',' is the decimal separator.
																	excelCell.Value = lResult;
																}
																else
																{
																	excelCell.Value = val.ToString();
																}
															}
														}
														else if (Allgemein.IstTypReelleZahl(type.FullName))
														{
															// Real columns are parsed with the current culture's
															// default rules first. If that fails and the text
															// holds '%', the culture's percent symbol and spaces
															// are removed, the rest is parsed with the culture's
															// percent decimal separator and divided by 100.
															// Example with '.' as that separator: "12.5%" → 12.5
															// → 0.125, shown as a percentage by the default P1
															// format.
															double lResult;

															if (!double.TryParse(Convert.ToString(val), out lResult))
															{
																if (val.ToString().Contains("%"))
																{
																	// Prozentwert umwandeln
																	val = (val.ToString()).Replace(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.PercentSymbol, string.Empty).Replace(" ", string.Empty);
																	if (!double.TryParse(val.ToString(), NumberStyles.Number, new NumberFormatInfo() { NumberDecimalSeparator = CultureInfo.CurrentCulture.NumberFormat.PercentDecimalSeparator }, out lResult))
																	{
																		excelCell.Value = val.ToString();
																	}
																	else
																	{
																		// bei Prozentwerten muss der Wert in der Datei /100 gerechnet werden

																		// Excel hält Prozentwert in PercentDecimalSeparator parat, überschreibt also CultureInfo
																		excelCell.Value = lResult / 100;

																		// Standardformat, wenn keine Formatierung angegeben wurde
																		if (Typen.ElementAt(t).formatierung == string.Empty)
																			excelCell.Formatting = new XlCellFormatting { NetFormatString = "P1" };
																		else
																			excelCell.Formatting = new XlCellFormatting { NetFormatString = Typen.ElementAt(t).formatierung };
																	}
																}
																else
																{
																	// auszugeben ist ein String
																	excelCell.Value = val.ToString();
																}
															}
															else
															{
																// die eigentliche Zahl
																excelCell.Value = lResult;

																// nicht überschreiben, falls formatiert

																if (!string.IsNullOrEmpty(Typen.ElementAt(t).formatierung))
																	excelCell.Formatting = XlCellFormatting.FromNetFormat(Typen.ElementAt(t).formatierung, false);
															}

														}
														else if (type.FullName == "System.DateTime")
															excelCell.Value = Convert.ToDateTime(val);
														else if (type.FullName == "System.Boolean")
															excelCell.Value = Convert.ToBoolean(val);
														else
															excelCell.Value = Convert.ToString(val);
													} // using (IXlCell excelCell = excelRow.CreateCell())
												} // if IsDbNull

											} // for (int t = 0; t < _anzahlSpalten; t++) 
										} // using (IXlRow excelRow = sheet.CreateRow())

										// index advances only after the whole row is written, so
										// the catch block's index + 1 names the failing DataTable
										// row, counted from 1. The outer loop tests index too, so
										// after the last row no further sheet is started.
										index++;

										// neues Tabellenblatt anlegen
										if (anzahlZeilen % document.Options.MaxRowCount == 0)
											break; // ReSharper disable once RedundantJumpStatement

									} // while (index < DataTable.Rows.Count)
								} // using (IXlSheet sheet = document.CreateSheet())							
							} while (index < DataTable.Rows.Count);
						} // if (DataTable != null)
					} // using (IXlDocument document = exporter.CreateDocument(stream))
				} // using (FileStream stream = ErzeugeFileStream("xlsx"))

				// Logs the total row count, including metadata and header rows, and the elapsed
				// seconds with one decimal.
				if (_logger.IsDebugEnabled)
				{
					stopWatch.Stop();
					_logger.DebugFormat("{0:N0} Zeilen in {1:F1} Sekunden exportiert", anzahlZeilen, stopWatch.ElapsedMilliseconds / 1000.0);
				}
			}
			catch (Exception ex)
			{
				// Any error during writing is logged with the row number, shown in a message box
				// and turned into false, so nothing is displayed or saved.
				_logger.Error(string.Format("Fehler in ErzeugeXlsx() in Zeile {0}", index + 1), ex);
				MessageBox.Show(ex.Message);
				return false;
			}
			finally
			{
				// liebe Datenbank, der Reader ist schließen-dusselig 
				if (EinDBFactory?.Reader != null)
				{
					// Runs on every exit from the try, including the early return after a failed
					// SQLAbfrage and after exceptions.
					EinDBFactory.Reader.Close();
				}
			}

			// Erzeugte Datei anzeigen oder speichern
			return DokumentAnzeigenOderSpeichern("xlsx");
		}

		/// <summary>
		/// Initiiert diese Klasse
		/// </summary>
		/// <returns></returns>
		private bool Initialisieren()
        {
            // An SQL statement and a DBFactory are required only when no DataTable or DataSet is
            // given; missing ones throw ArgumentNullException instead of returning false.
            if (EinDataSet == null && DataTable == null)
            {
                if (String.IsNullOrEmpty(EinSQL))
                    throw new ArgumentNullException("Sql", "SQL darf nicht leer sein");

				if (EinDBFactory == null)
                    throw new ArgumentNullException("EinDBFactory", "EinDBFactory darf nicht null sein");
            }

            var ok = true;
            if (m_EinDBFactoryBefehl != null)
            {
				m_EinDBFactoryBefehl = EinDBFactory.Verbindung.CreateCommand();
                m_EinDBFactoryBefehl.CommandText = EinSQL;
            }

            // The registry probe runs on every export; besides the returned flag it may set
            // m_ExcelVersion and m_ExcelPfad and lower m_MaxAnzahlZeilen.
            _excelInstalliert = ExcelPfadSetzen();

            if (_logger.IsDebugEnabled)
                _logger.DebugFormat("Wert von _excelInstalliert: {0}", _excelInstalliert);


            return ok;
        }

        /// <summary>
        /// Erstellt die Xml-Datei und zeigt sie an, falls ausgewählt.
        /// </summary>
        /// <returns>True bei Erfolg.</returns>
        private bool ErzeugeExcel2003Xml()
        {
            Stopwatch stopWatch = new Stopwatch();
            if (_logger.IsDebugEnabled)
                stopWatch.Start();

            // ReSharper disable once UseObjectOrCollectionInitializer
            Workbook workbook = new Workbook();

            workbook.Properties.Author = "Beispiel Software GmbH";
            workbook.Properties.Created = DateTime.Now;
            workbook.Properties.Version = m_ExcelVersion;
            workbook.ExcelWorkbook.ProtectWindows = false;
            workbook.ExcelWorkbook.ProtectStructure = false;

            // Styles must exist before the sheets are filled, because every cell refers to a style
            // by name; this overload also adds a styleFloatDynamisch_ style per distinct format
            // found in Typen.
            ErzeugeStile(workbook.Styles);

			// With a DataTable its columns fix the sheet width; otherwise the query runs inside
			// ErzeugeTabellenblatt. A false result has already been shown to the user there.
			if (DataTable != null)
			{
				_anzahlSpalten = DataTable.Columns.Count;
				if (!ErzeugeTabellenblatt(workbook.Worksheets, DataTable))
					return false;
			}
			else
			{
				if (!ErzeugeTabellenblatt(workbook.Worksheets))
					return false;
			}

			try
			{
				// The workbook is built fully in memory and only then saved; ErzeugeFileStream
				// chooses the temp path and stores it in _ausExcelPfad for the display step.
				using (FileStream stream = ErzeugeFileStream("xml"))
				{
					workbook.Save(stream);
				}

				if (_logger.IsDebugEnabled)
				{
					stopWatch.Stop();
					_logger.DebugFormat("Als xml in {0} ms exportiert", stopWatch.ElapsedMilliseconds);
				}

				return DokumentAnzeigenOderSpeichern("xml");
			}
			catch (Exception ex)
			{
				// Errors while saving or displaying are logged, shown with the full exception text
				// and turned into false.
				_logger.Error("Fehler beim Exportieren des DataGridViews", ex);
				MeldungsFenster.Zeigen("Fehler beim Exportieren des DataGridViews: \n" + ex);
				return false;
			}
		}
        #region Neues Tabellenblatt anlegen
		/// <summary>
		/// Legt ein neues Tabellenblatt mit Kopfzeile an
		/// </summary>
		/// <param name="stile"></param>
		/// <param name="anzahlZeilen"></param>
		/// <param name="tabellenBlaetter">die anderen Tabellenblätter</param>
		/// <param name="document"></param>
		/// <param name="spaltenTypen">Die .NET-Datentyps; falls null, wird DataColumn.DataType benutzt</param>
		/// <returns></returns>
		private IXlSheet NeuesTabellenblattAnlegen(Dictionary<string, XlCellFormatting> stile, ref int anzahlZeilen, List<IXlSheet> tabellenBlaetter, IXlDocument document, IEnumerable<Type> spaltenTypen)
        {
            // Called once per sheet with the running row total by reference, so the metadata,
            // spacer and header rows written here count toward the limit the caller checks.
            if (_logger.IsInfoEnabled) _logger.Info("Lege neues Tabellenblatt an");

            // Tabellenblatt anlegen
            IXlSheet sheet = document.CreateSheet();
            // The list serves to count sheets: its size decides the name suffix and whether
            // metadata rows are written (first sheet only).
            tabellenBlaetter.Add(sheet);

            // Sheet names are capped at 31 characters, the Excel limit; when no name is given the
            // property is set to the default, which then names later sheets.
            if (String.IsNullOrEmpty(EinTabellenBlattName))
                EinTabellenBlattName = "cvUDV-Export";
            else
                sheet.Name = EinTabellenBlattName.Length <= 31 ? EinTabellenBlattName : EinTabellenBlattName.Substring(0, 31);

            // Mehrere Blätter anlegen
            if (tabellenBlaetter.Count > 1)
            {
                // Sheets after the first get a two-digit suffix with their number; the base is cut
                // to 28 characters so base, '_' and two digits fit in 31. Example: base "Bericht"
                // and a third sheet give "Bericht_03".
                if (sheet.Name.Length <= 28)
                    sheet.Name = $"{sheet.Name}_{tabellenBlaetter.Count:D2}";
                else
                    sheet.Name = $"{sheet.Name.Substring(0, 28)}_{tabellenBlaetter.Count:D2}";
            }

            _anzahlSpalten = spaltenTypen == null ? DataTable.Columns.Count : spaltenTypen.Count();   // _anzahlSpalten ist global und der Kopf muss immer genauso groß sein, unabhängig davon, ob _anzahlSpalten in mehr als einem Tabellenblatt vorkommt


            // die oberen Zeilen des Tabellenblatts
            int offsetMetadaten = 1;
            // Header row position counted from 1: normally 1; on the first sheet with metadata,
            // customer, topic, date and a blank row come first, making 5, or 6 when Zugehörigkeit
            // adds a row.
            if (EinMetadatenAusgeben)
            {
                if (tabellenBlaetter.Count == 1)
                {
	                offsetMetadaten = 5;
					if (!String.IsNullOrEmpty(EinMetadatumZugehoerigkeit))
						offsetMetadaten++;
                }
            }

            // The split freezes the rows above it, which with this offset are the metadata rows
            // plus the header; the modulo keeps the value below MaxRowCount.
            sheet.SplitPosition = new XlCellPosition(0, offsetMetadaten % document.Options.MaxRowCount); // 1 =Kopfzeile


			// Spaltenform bestimmt sich nach .NET-Datentyp

			for (int t = 0; t < _anzahlSpalten; t++)
			{
				// Each column gets the style for its .NET type through GibExcelFormatierung:
				// integer and real types as judged by Allgemein, DateTime → styleDatum, Boolean →
				// styleDefault, any other type → styleText.
				using (IXlColumn column = sheet.CreateColumn())
				{
					Type spaltenTyp = spaltenTypen == null ? DataTable.Columns[t].DataType : spaltenTypen.ElementAt(t);
					column.Formatting = stile[GibExcelFormatierung(spaltenTyp)];
				}
			}

            // Metadaten
            if (EinMetadatenAusgeben)
            {
                // Metadata is written only on the first sheet; each row created here raises
                // anzahlZeilen so the caller's modulo test stays aligned.
                if (tabellenBlaetter.Count == 1)
                {
                    using (IXlRow excelRow = sheet.CreateRow())
                    {
                        anzahlZeilen++;
                        using (IXlCell excelCell = excelRow.CreateCell())
                        {
                            excelCell.Value = EinMetadatumKunde;
                            excelCell.Formatting = stile["styleMetadatumKunde"];
                        }
                    }
                    using (IXlRow excelRow = sheet.CreateRow())
                    {
                        anzahlZeilen++;
						using (IXlCell excelCell = excelRow.CreateCell())
                        {
                            excelCell.Value = "Thema: " + EinMetadatumThema;
                            excelCell.Formatting = stile["styleMetadatumThema"];
                        }
                    }

					if (!string.IsNullOrEmpty(EinMetadatumZugehoerigkeit))
					{
						using (IXlRow excelRow = sheet.CreateRow())
						{
                            anzahlZeilen++;
                            using (IXlCell excelCell = excelRow.CreateCell())
							{
								excelCell.Value = "Zugehörigkeit: " + EinMetadatumZugehoerigkeit;
								excelCell.Formatting = stile["styleMetadatumZugehoerigkeit"];
							}
						}
					}

					using (IXlRow excelRow = sheet.CreateRow())
                    {
                        anzahlZeilen++;
                        using (IXlCell excelCell = excelRow.CreateCell())
                        {
                            excelCell.Value = "Datum: " + $"{DateTime.Now.ToShortDateString()} {DateTime.Now.ToShortTimeString()}";
                            excelCell.Formatting = stile["styleText"];
                        }
                    }

                    // SkipRows leaves the blank spacer row uncreated, yet it is counted, which
                    // keeps anzahlZeilen equal to the sheet's row position.
                    sheet.SkipRows(1);
                    anzahlZeilen++;
                }
            }

            // In jedem Tabellenblatt Kopfzeile einfügen
            using (IXlRow excelRow = sheet.CreateRow())
            {
                // This bold white Arial font is applied to each header cell after the row format
                // styleKopfzeile, on top of it.
                XlFont font = XlFont.CustomFont("Arial", 12);
                font.Bold = true;
                font.Color = XlColor.FromArgb(255, 255, 255);   // Farbe fett weiß
                excelRow.ApplyFormatting(stile["styleKopfzeile"]);
                anzahlZeilen++;


                for (int t = 0; t < _anzahlSpalten; t++)
                {
	                // ReSharper disable once UnusedVariable ArrangeStaticMemberQualifier
	                using (var excelCell = excelRow.CreateCell())
                    {
                        // When no DataTable is given, the names come from the open reader. The reader
                        // must still be open while further sheets are created.
                        excelCell.Value = DataTable != null ? DataTable.Columns[t].Caption : EinDBFactory.Reader.GetName(t);

                        // Vertical headings are rotated 90° and each run of whitespace becomes a
                        // line break, so "Anzahl Zeilen" is shown on two lines.
                        if (SpaltenUeberschriftVertikal)
                        {
                            excelCell.ApplyFormatting(new XlCellFormatting { Alignment = new XlCellAlignment { HorizontalAlignment = XlHorizontalAlignment.Center, VerticalAlignment = XlVerticalAlignment.Bottom, TextRotation = 90 } });

                            excelCell.Value = Regex.Replace(excelCell.Value.TextValue, @"\s+", Environment.NewLine);
                        }
                        excelCell.ApplyFormatting(font);
                    }
                }
            }

            // The sheet is returned undisposed; the caller's using block disposes it after the
            // data rows.
            return sheet;
        }
		#endregion

		/// <summary>
		/// Die erzeugte Datei wird in Excel oder unter angegebenen Namen gespeichert
		/// </summary>
		/// <param name="dateiErweiterung"></param>
		/// <returns></returns>
		private bool DokumentAnzeigenOderSpeichern(string dateiErweiterung)
		{
            // _ausExcelPfad already points at the saved temp file; the extension is forced to the
            // given one so the opened or copied file matches the format written.
            _ausExcelPfad = Path.ChangeExtension( _ausExcelPfad, dateiErweiterung);

			// Branches: open in Excel via COM when the registry probe found Excel; otherwise use
			// the default program or, lacking one, SpreadSheetForm; without EinExcelStarten,
			// optionally a save dialog; with neither flag the file stays in the temp folder and
			// true is returned.
			if (EinExcelStarten)
			{
				if (_excelInstalliert)
				{
					// ReSharper disable once SuspiciousTypeConversion.Global
					Microsoft.Office.Interop.Excel.Application excelApp = new Microsoft.Office.Interop.Excel.Application();
					excelApp.Visible = true;
					// Opens the temp file in a visible Excel instance, which is left running for
					// the user.
					excelApp.Workbooks.Open(_ausExcelPfad, 0, false, 5, string.Empty, string.Empty, false, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, string.Empty, true, false, 0, true, false, false);

					int anzahlTabellenblaetter = 0;
					foreach (Microsoft.Office.Interop.Excel.Worksheet blatt in excelApp.Sheets)
					{
						anzahlTabellenblaetter++;

						// offsetMetadatum mirrors offsetMetadaten in NeuesTabellenblattAnlegen and
						// m_ZeileKopf in the XML writers: the header row, 5 or 6 on the first
						// sheet with metadata, otherwise 1.
						int offsetMetadatum = 1;
						if (EinMetadatenAusgeben)
						{
							if (anzahlTabellenblaetter == 1)
							{
								offsetMetadatum = 5;
								if (!string.IsNullOrEmpty(EinMetadatumZugehoerigkeit))
									offsetMetadatum ++;
							}
						}

                        // The range covers the header row and the row below over _anzahlSpalten
                        // columns, the width of the last export; AutoFit sizes the columns from
                        // those cells and wrapping lets multi-line headings show fully.
                        Microsoft.Office.Interop.Excel.Range spalten = blatt.Range[
                                Excel.ZellenName(offsetMetadatum, 1), //offsetMetadatum = Kopfzeile
                                Excel.ZellenName(offsetMetadatum + 1, _anzahlSpalten)
                            ];
                        spalten.Columns.AutoFit();

                        // Momentan zeigen das Excel 2007 und Excel2010 dieselben Eigenschaften an:
                        // https://msdn.microsoft.com/en-us/library/bb226783(v=office.12).aspx
                        // https://msdn.microsoft.com/en-us/library/office/ff839168.aspx
                        spalten.WrapText = true;
                    }
				}
				else
				{
					// gibt es ein Standardprogramm zum Lesen der Datei
					string standardProgramm = Datei.GibStandardProgramm(dateiErweiterung, false, false);
					if (_logger.IsDebugEnabled)
						_logger.DebugFormat("Ermitteltes Standardprogramm für \"{0}\" ist \"{1}\"", dateiErweiterung, standardProgramm);

					// Windows answers with OpenWith.exe when no program is associated; that case
					// and an empty answer fall back to the built-in SpreadSheetForm, which
					// receives the file path.
					if (standardProgramm.EndsWith("OpenWith.exe", StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(standardProgramm))
					{
						// Datei in SpreadsheetForm anzeigen
						// ReSharper disable once AccessToDisposedClosure (übergebener Wert ist nur der Name, der DataSource)
						SpreadSheetForm spreadSheetForm = new SpreadSheetForm(_ausExcelPfad);
						spreadSheetForm.Show();

						return true;
					}
					else
					{
						// Datei mit Programm anzeigen

						// ReSharper disable once UseObjectOrCollectionInitializer
						using (Process chart = new Process())
						{
							try
							{
								// Only the program's name without folder or extension is passed,
								// leaving its lookup to Process.Start; the file path is quoted so
								// spaces survive as one argument.
								chart.StartInfo.FileName = Path.GetFileNameWithoutExtension(standardProgramm);
								chart.StartInfo.Arguments = string.Format("\"{0}\"", Path.ChangeExtension( AusExcelPfad, dateiErweiterung));
								chart.Start();
							}
							catch (Exception ex)
							{
								// A start failure is logged and reported as false; no message box
								// is shown here.
								_logger.Error("Fehler beim Anzeigen oder Speichern der Exceldatei", ex);
								return false;
							}
						}
					}
				}
			}
			else if (EinDialogSpeichernUnter)
			{
				// Reached only when EinExcelStarten is false; the dialog outcome is not reported,
				// so true is returned whether or not the user saved.
				DateiSpeichern(dateiErweiterung);
			}

			return true;
		}

		/// <summary>
		/// Diese Methode wird entweder direkt bei der xlsx-Ausgabe oder indirekt bei der xml-Ausgabe ausgeführt
		/// </summary>
		/// <param name="dateiErweiterung"></param>
		private void DateiSpeichern(string dateiErweiterung)
		{
			// ReSharper disable once UseObjectOrCollectionInitializer
			using (SaveFileDialog chart = new SaveFileDialog())
			{
				// The file chosen in the dialog receives a copy of the temp file at AusExcelPfad,
				// overwriting an existing one; the temp file stays. The proposed name is
				// EinDateiName.
				chart.RestoreDirectory = true;
				chart.FileName = EinDateiName;

				// Allgemeinen Filter der Schaltfläche hinzufügen
				string alleDateien = "Alle Dateien (*.*)|*.*";

				// und Dialogbox ggf. passend konfigurieren
				switch (dateiErweiterung)
				{
					// Known extensions put their own filter first in the list; "xml" and others
					// fall through, leaving only the all-files filter.
					case "xls":
						alleDateien = "Excel xls (*.xls)|*.xls|" + alleDateien;
						break;
					case "xlsx":
						alleDateien = "Excel xlsx (*.xlsx)|*.xlsx|" + alleDateien;
						break;
					case "csv":
						alleDateien = "Comma Separated Values (*.csv)|*.csv|" + alleDateien;
						break;
				}
				chart.Filter = alleDateien;

				// Cancel leaves without copying.
				if (chart.ShowDialog() != DialogResult.OK)
					return;

				File.Copy(AusExcelPfad, chart.FileName, true);
			}
		}

		#region Formatierung
		/// <summary>
		/// Builds the named DevExpress formats of the xlsx path: default, header, date, integer,
		/// float, text and three metadata styles. The names must match those requested by
		/// NeuesTabellenblattAnlegen and GibExcelFormatierung; Dictionary.Add throws on a duplicate
		/// key, so the dictionary must arrive empty.
		/// </summary>
		private void ErzeugeStile(Dictionary<string, XlCellFormatting> stile)
		{
			XlCellFormatting boxForeFormat = new XlCellFormatting
			{
				Font = new XlFont
				{
					Name = "Calibri",
					Size = 11,
					Color = XlColor.FromArgb(0, 0, 0)
				},
				Alignment = XlCellAlignment.FromHV(XlHorizontalAlignment.General, XlVerticalAlignment.Bottom)
			};

			stile.Add("styleDefault", boxForeFormat);

			XlCellFormatting headerFormat = new XlCellFormatting
			{
				Font = new XlFont
				{
					Name = "Arial",
					Size = 12,
					Bold = true,
					Color = XlColor.FromArgb(255, 255, 255)
				},
				Fill = XlFill.SolidFill(XlColor.FromArgb(51, 102, 255)),
				Alignment = XlCellAlignment.FromHV(XlHorizontalAlignment.Center, XlVerticalAlignment.Bottom),
				Border = XlBorder.OutlineBorders(XlColor.Auto, XlBorderLineStyle.Thin),
				NumberFormat = XlNumberFormat.Text
			};
			
			// Header format: bold white Arial on a blue fill, thin outline and text number format;
			// the other overload defines the same look for the XML path.
			stile.Add("styleKopfzeile", headerFormat);

			XlCellFormatting dateFormat = new XlCellFormatting
			{
				Font = new XlFont
				{
					Name = "Calibri",
					Size = 11,
					Color = XlColor.FromArgb(0, 0, 0)
				},
				Alignment = XlCellAlignment.FromHV(XlHorizontalAlignment.General, XlVerticalAlignment.Bottom),
				NumberFormat = XlNumberFormat.ShortDate
			};
			

			stile.Add("styleDatum", dateFormat);

			XlCellFormatting intFormat = new XlCellFormatting
			{
				Font = new XlFont
				{
					Name = "Calibri",
					Size = 11,
					Color = XlColor.FromArgb(0, 0, 0)
				},
				Alignment = XlCellAlignment.FromHV(XlHorizontalAlignment.General, XlVerticalAlignment.Bottom),
				NumberFormat = XlNumberFormat.Number
			};
			

			stile.Add("styleInteger", intFormat);

			XlCellFormatting floatFormat = new XlCellFormatting
			{
				Font = new XlFont
				{
					Name = "Calibri",
					Size = 11,
					Color = XlColor.FromArgb(0, 0, 0)
				},
				Alignment = XlCellAlignment.FromHV(XlHorizontalAlignment.General, XlVerticalAlignment.Bottom),
				NumberFormat = string.Format("#0.{0}",new string('0', _anzahlNachkommaStellen))
			};
			
			// The float pattern repeats '0' once per decimal: with the default 3 the format is
			// "#0.000", so 2.5 displays as 2.500.
			stile.Add("styleFloat", floatFormat);

            // keine Änderungen
		    XlCellFormatting textFormat = new XlCellFormatting
		    {
                Font = new XlFont
		        {
		            Name = "Calibri",
                    Size = 11,
                    Color = XlColor.FromArgb(0, 0, 0)

		        },
                Alignment = XlCellAlignment.FromHV(XlHorizontalAlignment.General, XlVerticalAlignment.Bottom),
                NumberFormat = XlNumberFormat.Text
		    };
			
            stile.Add("styleText", textFormat);			

			XlCellFormatting metadatumKundenFormat = new XlCellFormatting
			{
				Font = new XlFont
				{
					Name = "Calibri",
					Bold = true,
					Size = 30
				},
				Alignment = XlCellAlignment.FromHV(XlHorizontalAlignment.General, XlVerticalAlignment.Bottom),
				NumberFormat = XlNumberFormat.Text
			};

			stile.Add("styleMetadatumKunde", metadatumKundenFormat);

			XlCellFormatting metadatumThemaFormat = new XlCellFormatting
			{
				Font = new XlFont
				{
					Name = "Calibri",
					Bold = true,
					Size = 16,
					Color = XlColor.FromArgb(0, 0, 0)
				},
				Alignment = XlCellAlignment.FromHV(XlHorizontalAlignment.General, XlVerticalAlignment.Bottom),
				NumberFormat = XlNumberFormat.Text
			};


			stile.Add("styleMetadatumThema", metadatumThemaFormat);

			XlCellFormatting metadatumZugehoerigkeitFormat = new XlCellFormatting
			{
				Font = new XlFont
				{
					Name = "Calibri",
                    Size = 16,
					Color = XlColor.FromArgb(0, 0, 0)
				},
				Alignment = XlCellAlignment.FromHV(XlHorizontalAlignment.General, XlVerticalAlignment.Bottom),
				NumberFormat = XlNumberFormat.Text
			};


			stile.Add("styleMetadatumZugehoerigkeit", metadatumZugehoerigkeitFormat);
		}

		/// <summary>
		/// XML-path counterpart of the style set, registered on the workbook under string IDs;
		/// cells created by GibWorkSheetCell and the sheet builders refer to these IDs by name.
		/// </summary>
		private void ErzeugeStile(WorksheetStyleCollection styles)
        {
			//--------------
			// Default-Style wird benutzt und überschrieben
			var defaultStyleExcelFormat = styles.Add("styleDefault");
            defaultStyleExcelFormat.Name = "Normal";
            defaultStyleExcelFormat.Font.FontName = "Calibri";
            defaultStyleExcelFormat.Font.Size = 11;
            defaultStyleExcelFormat.Font.Color = "#000000";
            defaultStyleExcelFormat.Alignment.Vertical = StyleVerticalAlignment.Bottom;

			//--------------

			// Stil für die Kopfzeile


			var headerStyleExcelFormat = styles.Add("styleKopfzeile");
            headerStyleExcelFormat.Font.Bold = true;
            headerStyleExcelFormat.Font.FontName = "Arial";
            headerStyleExcelFormat.Font.Size = 12;
            headerStyleExcelFormat.Font.Color = "#FFFFFF";          // Schrift weiß
            headerStyleExcelFormat.Interior.Color = "#3366FF";      // Hinterlegung blau
            headerStyleExcelFormat.Interior.Pattern = StyleInteriorPattern.Solid;
            headerStyleExcelFormat.Alignment.Horizontal = StyleHorizontalAlignment.Center;
            headerStyleExcelFormat.Alignment.Vertical = StyleVerticalAlignment.Bottom;
            // Rotation is set on the shared header style, so it applies to every header cell; the
            // sheet builders replace whitespace in the headings by line breaks separately.
            if (SpaltenUeberschriftVertikal)
                headerStyleExcelFormat.Alignment.Rotate = 90;
            headerStyleExcelFormat.Borders.Add(StylePosition.Bottom, LineStyleOption.Continuous, 1);
            headerStyleExcelFormat.Borders.Add(StylePosition.Left, LineStyleOption.Continuous, 1);
            headerStyleExcelFormat.Borders.Add(StylePosition.Right, LineStyleOption.Continuous, 1);
            headerStyleExcelFormat.Borders.Add(StylePosition.Top, LineStyleOption.Continuous, 1);
            // '@' is Excel's text format, so headings are kept as text.
            headerStyleExcelFormat.NumberFormat = "@";

			//--------------

			// Stil für Datum
			var dateStyleExcelFormat = styles.Add("styleDatum");
            dateStyleExcelFormat.Font.FontName = "Calibri";
            dateStyleExcelFormat.Font.Size = 11;
            dateStyleExcelFormat.Font.Color = "#000000";
            dateStyleExcelFormat.Alignment.Vertical = StyleVerticalAlignment.Bottom;
            dateStyleExcelFormat.NumberFormat = "Short Date";

			//--------------

			// Stil für Ganzzahl
			var intStyleExcelFormat = styles.Add("styleInteger");
            intStyleExcelFormat.Font.FontName = "Calibri";
            intStyleExcelFormat.Font.Size = 11;
            intStyleExcelFormat.Font.Color = "#000000";
            intStyleExcelFormat.Alignment.Vertical = StyleVerticalAlignment.Bottom;

            // "0" shows integers without decimals or group separators.
            intStyleExcelFormat.NumberFormat = "0";

			//--------------

			// Stil für Gleitpunktzahl
			var floatStyleExcelFormat = styles.Add("styleFloat");
            floatStyleExcelFormat.Font.FontName = "Calibri";
            floatStyleExcelFormat.Font.Size = 11;
            floatStyleExcelFormat.Font.Color = "#000000";
            floatStyleExcelFormat.Alignment.Vertical = StyleVerticalAlignment.Bottom;

            floatStyleExcelFormat.NumberFormat = $"#0.{new string('0', _anzahlNachkommaStellen)}";

			//--------------

			// Stil für Text
			var formatierText = styles.Add("styleText");
            formatierText.Font.FontName = "Calibri";
            formatierText.Font.Size = 11;
            formatierText.Font.Color = "#000000";
            formatierText.Alignment.Vertical = StyleVerticalAlignment.Bottom;
            formatierText.NumberFormat = "@";

			//--------------

			// Stil für Metadatum Kunde
			var metadatumKunde = styles.Add("styleMetadatumKunde");
            metadatumKunde.Font.Bold = true;
			metadatumKunde.Font.FontName = "Calibri";
            metadatumKunde.Font.Size = 30;
            metadatumKunde.Alignment.Vertical = StyleVerticalAlignment.Bottom;
            metadatumKunde.NumberFormat = "@";

            //--------------

            // Stil für Metadatum Thema
            var metadatumThema = styles.Add("styleMetadatumThema");
            metadatumThema.Font.FontName="Calibri";
            metadatumThema.Font.Bold = true;
            metadatumThema.Font.Size = 16;
            metadatumThema.Font.Color = "#000000";
            metadatumThema.Alignment.Vertical = StyleVerticalAlignment.Bottom;
            metadatumThema.NumberFormat = "@";

            //--------------

            // Stil für Metadatum Zugehörigkeit
			var metadatumZugehoerigkeit = styles.Add("styleMetadatumZugehoerigkeit");
			metadatumZugehoerigkeit.Font.FontName = "Calibri";
			metadatumZugehoerigkeit.Font.Size = 16;
			metadatumZugehoerigkeit.Font.Color = "#000000";
			metadatumZugehoerigkeit.Alignment.Vertical = StyleVerticalAlignment.Bottom;
			metadatumZugehoerigkeit.NumberFormat = "@";

			//--------------

            // Eine Formatierung pro dynamischen Wert sonst ist für Prozentwert ein "P geschrieben
            foreach (var formatierung in Typen.Where(e => Allgemein.IstTypReelleZahl(e.typ.FullName) && e.formatierung != string.Empty).Select(e => e.formatierung).Distinct())
            {
                // ReSharper disable once HeuristicUnreachableCode
                string styleNamePrefix = "styleFloatDynamisch_" + formatierung;
                // One style per distinct non-empty format string of a real-number column in Typen,
                // named styleFloatDynamisch_ plus the format, the same name GibWorkSheetCell
                // builds. The first digit run sets the decimals: "N2" → "#0.00", "P0" → "#0"; a
                // format without digits, such as "P", leaves the number format unset.
                var floatDynamischStyleExcelFormat = styles.Add(styleNamePrefix);
                floatDynamischStyleExcelFormat.Font.FontName = "Calibri";
                floatDynamischStyleExcelFormat.Font.Size = 11;
                floatDynamischStyleExcelFormat.Font.Color = "#000000";
                floatDynamischStyleExcelFormat.Alignment.Vertical = StyleVerticalAlignment.Bottom;

				if (System.Text.RegularExpressions.Regex.IsMatch(formatierung, @"\d+"))
				{
					int iAnzahlNachkommastellen;
					// The match is all digits, so TryParse fails only on a run too long for int;
					// the count then stays 0 and "#0" is used.
					int.TryParse(System.Text.RegularExpressions.Regex.Match(formatierung, @"\d+").Value, out iAnzahlNachkommastellen);

					if (iAnzahlNachkommastellen == 0)
						floatDynamischStyleExcelFormat.NumberFormat = "#0";
					else
                        floatDynamischStyleExcelFormat.NumberFormat = $"#0.{new string('0', iAnzahlNachkommastellen)}";
				}
			}
		}

		/// <summary>
		/// Liefert den Namen des Stils für diese Spalte
		/// </summary>
		/// <param name="typ"></param>
		/// <returns></returns>
		private string GibExcelFormatierung(Type typ)
        {
			// Stil der zu verwendeten Zellen-Schriftart je nach Datentyp

			// Ganzzahl
			if (Allgemein.IstTypGanzZahl(typ.FullName))
			    return "styleInteger";

			// Gleitpunktzahl
	        if (Allgemein.IstTypReelleZahl(typ.FullName))
		        return "styleFloat";

			// Datum
			if (typ.FullName == "System.DateTime")
			    return "styleDatum";

			// Boolean columns use styleDefault, which has no number format; every type not matched
			// above falls back to styleText.
			if (typ.FullName == "System.Boolean")
				return "styleDefault";
		    
			// Standard
            return "styleText";		
        }

		/// <summary>
		/// The DataType that SHOULD be associated with a Types
		/// </summary>
		/// <param name="wert">Der Wert als String</param>
		/// <param name="typ">den Datentyp in der Zelle</param>
		/// <returns>Die formatierte Zelle für die xml-Datei</returns>
        private WorksheetCell GibWorkSheetCell(string wert, (Type typ, string formatierung) typ)
        {
            // Chooses the XML cell's data type and style from the column's type name; a value that
            // does not parse is written as a text cell with styleText instead of raising an error.
            switch (typ.typ.FullName)
            {
                case "System.Int16":
                case "System.Int32":
                case "System.Int64":
                case "System.UInt16":
                case "System.UInt32":
                case "System.UInt64":
                    // NumberStyles.Any with the current culture allows group separators, currency
                    // symbols, parentheses and exponents; the parsed long is written back with
                    // ToString. Example: "1,234" under an English culture becomes the number 1234,
                    // while "12a" stays text; UInt64 values above long.MaxValue do not fit and
                    // stay text as well.
                    if (!String.IsNullOrEmpty(wert) && long.TryParse(wert, NumberStyles.Any, NumberFormatInfo.CurrentInfo, out long ganzZahl))
						return new WorksheetCell(ganzZahl.ToString(), DataType.Number, "styleInteger");
                    else
                        return new WorksheetCell(wert, DataType.String, "styleText");
                case "System.Single":
                case "System.Double":
                case "System.Decimal":
                    // For a percent format the '%' and spaces are removed before parsing; the
                    // value itself is not scaled here.
                    if (typ.formatierung.Contains("P"))
						wert = wert.Replace("%", string.Empty).Replace(" ",string.Empty).Trim();

					double lResult;
					// Parsed with the current culture, then rewritten with invariant formatting
					// because SpreadsheetML number cells use '.' as decimal separator: "3,5" under
					// a culture with ',' decimals becomes "3.5".
					if (!double.TryParse(wert,
							NumberStyles.AllowLeadingWhite |
							NumberStyles.AllowTrailingWhite |
							NumberStyles.AllowLeadingSign |
							NumberStyles.AllowTrailingSign |
							NumberStyles.AllowDecimalPoint |
							NumberStyles.AllowThousands |
							NumberStyles.AllowExponent,
                            NumberFormatInfo.CurrentInfo, out lResult))
					{
						return new WorksheetCell(wert, DataType.String, "styleText");
					}

					wert = string.Format(CultureInfo.InvariantCulture.NumberFormat, "{0}", lResult);

					// A column with its own format uses the matching dynamic style created in
					// ErzeugeStile; both places build the name the same way.
					if (typ.formatierung != string.Empty)
                        return new WorksheetCell(wert, DataType.Number, "styleFloatDynamisch_" + typ.formatierung);

                    return new WorksheetCell(wert, DataType.Number, "styleFloat");
                case "System.DateTime":
                    DateTime lDateTime;
                    // Dates are parsed with the current culture and stored in the sortable "s"
                    // pattern yyyy-MM-ddTHH:mm:ss used by the DateTime cell type; text that does
                    // not parse stays a string.
                    if (!DateTime.TryParse(wert, out lDateTime))
                    {
                        return new WorksheetCell(wert, DataType.String, "styleText");                        
                    }

                    wert = string.Format(CultureInfo.InvariantCulture.DateTimeFormat, "{0:s}", lDateTime);
                    return new WorksheetCell(wert, DataType.DateTime, "styleDatum");
                case "System.Boolean":
                    if (String.IsNullOrEmpty(wert))
                        return new WorksheetCell(wert, DataType.String, "styleText");
                    
                    // Only "true", compared case-insensitively via ToLower, maps to 1; every other
                    // non-empty text maps to 0.
                    return new WorksheetCell(wert.ToLower() == "true" ? "1" : "0", DataType.Boolean, "styleDefault");
                default:
                    return new WorksheetCell(wert, DataType.String, "styleText");
            }
        }
		#endregion

        /// <summary>
        /// Adds a sheet named blattName, or else the configured name cut to 31 characters (the
        /// default name when both are empty), with one auto-fit column per data column and frozen
        /// panes below the first row.
        /// </summary>
        private Worksheet GibTabellenBlatt(WorksheetCollection sheets, string blattName, int anzahlSpalten)
        {
            if (String.IsNullOrEmpty(EinTabellenBlattName) && String.IsNullOrEmpty(blattName))
                EinTabellenBlattName = "cvUDV-Export";

            Worksheet sheet;
            if (!String.IsNullOrEmpty(blattName))
                sheet = sheets.Add(blattName);
            else
                sheet = sheets.Add(EinTabellenBlattName.Length <= 31 ? EinTabellenBlattName : EinTabellenBlattName.Substring(0, 31));

            for (int i = 0; i < anzahlSpalten; i++)
                sheet.Table.Columns.Add(new WorksheetColumn {AutoFitWidth = true});

            // Hier kann man sich bequem Inhalte von Zeile oder Spalte fixieren
            sheet.Options.Selected = true;
            // A horizontal split after one row with the lower pane active keeps the first row
            // visible while scrolling.
            sheet.Options.FreezePanes = true;
            sheet.Options.SplitHorizontal = 1;
            sheet.Options.TopRowBottomPane = 1;
            sheet.Options.ActivePane = 2;

            return sheet;
        }

        /// <summary>
        /// Diese Methode erzeugt das benutzerdefinierte Excel-Tabellenblatt
        /// </summary>
        /// <returns>True bei Erfolg.</returns>
        private bool ErzeugeTabellenblatt(WorksheetCollection sheets)
        {
            // Reader-based XML sheet builder: runs the query, writes optional metadata and the
            // header, then one row per record, starting a "Folgeblatt N" sheet when the counter
            // reaches MaxAnzahlZeilen. Errors are shown to the user and turn into false; the
            // finally block closes the reader in every case.
            var ok = true;
        
            // ReSharper disable once NotAccessedVariable
            uint anzahlZeilen = 1;
			uint blattzahl = 0;
            try
            {
                ok = EinDBFactory.SQLAbfrage(EinSQL);
				if (!ok)
					return ok;

                _anzahlSpalten = EinDBFactory.Reader.FieldCount;
			    Worksheet sheet = GibTabellenBlatt(sheets, String.Empty, _anzahlSpalten);

                if (EinMetadatenAusgeben)
                {
                    sheet.Table.Rows.Add().Cells.Add(new WorksheetCell(EinMetadatumKunde, "styleMetadatumKunde"));
                    sheet.Table.Rows.Add().Cells.Add(new WorksheetCell("Thema: " + EinMetadatumThema, "styleMetadatumThema"));
                    if (!string.IsNullOrEmpty(EinMetadatumZugehoerigkeit))
                    {
                        sheet.Table.Rows.Add().Cells.Add(new WorksheetCell("Zugehörigkeit: " + EinMetadatumZugehoerigkeit, "styleMetadatumZugehoerigkeit"));
                        // m_ZeileKopf records the header row for the ZeileKopf property; without
                        // metadata it keeps its previous value.
                        m_ZeileKopf = 6;
                    }
                    else
                        m_ZeileKopf = 5;

                    sheet.Table.Rows.Add().Cells.Add(new WorksheetCell("Datum: " + $"{DateTime.Now.ToShortDateString()} {DateTime.Now.ToShortTimeString()}", "styleText"));
                    // der Leerzeile
                    sheet.Table.Rows.Add();
                }

                // In jedem Tabellenblatt Kopfzeile!
                WorksheetRow headerRow = sheet.Table.Rows.Add();
                for (int i = 0; i < EinDBFactory.Reader.FieldCount; i++)
                {
                    string spaltenName = EinDBFactory.Reader.GetName(i);
                    if (SpaltenUeberschriftVertikal)
                    {
                        // ReSharper disable once RedundantStringFormatCall
                        spaltenName = Regex.Replace(spaltenName, @"\s+", Environment.NewLine);
                    }

                    // This header row object is reused for later sheets.
                    headerRow.Cells.Add(new WorksheetCell(spaltenName, "styleKopfzeile"));
                }
                anzahlZeilen = 1;

                // The counter starts at 1 for the header and rises before each record is placed;
                // metadata rows are not counted. Example with max 65,536: records 1 to 65,534 land
                // on the first sheet, record 65,535 opens "Folgeblatt 1", where the header is
                // added again and counting restarts at 1.
                long max = MaxAnzahlZeilen;

                while (EinDBFactory.Reader.Read())
                {
                    anzahlZeilen++;

                    if (anzahlZeilen == max)
                    {
                        sheet = GibTabellenBlatt(sheets, $"Folgeblatt {++blattzahl}", _anzahlSpalten);

						// ReSharper disable once AssignNullToNotNullAttribute
						sheet.Table.Rows.Add(headerRow);
                        // The header row object built for the first sheet is added to the new
                        // sheet, so later sheets repeat the headings without metadata.
                        anzahlZeilen = 1;
                    }

                    WorksheetRow wsRow = sheet.Table.Rows.Add();

                    for (int i = 0; i < _anzahlSpalten; i++)
                    {
                        // The field type's full name is resolved back with Type.GetType and each
                        // value is passed as its ToString text, so GibWorkSheetCell parses it
                        // again with the current culture; the format part is always empty, so this
                        // path uses no dynamic styles.
                        string spaltenTyp = EinDBFactory.Reader.GetFieldType(i).ToString();
                        string dataText = EinDBFactory.Reader[i].ToString();

						// Es existiert kein DataType um auf ein CLR-Datum zu schließen, daher muss hier getestet werden
						wsRow.Cells.Add(GibWorkSheetCell(dataText, (typ: Type.GetType(spaltenTyp), formatierung: string.Empty)));
                    } // for (int i = 0; i < spaltenAnzahl; i++)
                } // while loop
                EinDBFactory.Reader.Close();
            }
            catch (OutOfMemoryException)
            {
				// Estimated number of records handled when memory ran out: finished sheets times
				// MaxAnzahlZeilen plus the current counter; one finished sheet at 65,536 and a
				// counter of 100 give 65,636.
				var datensaetzeBearbeitet = blattzahl*MaxAnzahlZeilen + anzahlZeilen;
				MeldungsFenster.Zeigen($"Nicht genügend Arbeitsspeicher zur Verfügung, bitte exportieren Sie weniger Datensätze ({datensaetzeBearbeitet:N0} Datensätze bearbeitet)");
				ok = false;
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen(ex);
                ok = false;
            }
            finally
            {
				// liebe Datenbank, der Reader ist schließen-dusselig 
				if (EinDBFactory?.Reader != null)
                {
                    EinDBFactory.Reader.Close();
                }
             }

            return ok;
        }

        /// <summary>
        /// Diese Methode erzeugt das benutzerdefinierte Excel-Tabellenblatt
        /// </summary>
        /// <returns>True bei Erfolg.</returns>
        private bool ErzeugeTabellenblatt(WorksheetCollection sheets, DataTable dataTable)
        {
            // DataTable counterpart with the same layout and sheet-spill rule; each cell's type
            // and format come from Typen by column index, so Typen needs at least as many entries
            // as the table has columns, or ElementAt throws and the catch reports it.
            var ok = true;
            try
            {
                int anzahlSpalten = dataTable.Columns.Count;
                Worksheet sheet = GibTabellenBlatt(sheets, String.Empty, anzahlSpalten);

                if (EinMetadatenAusgeben)
                {
                    sheet.Table.Rows.Add().Cells.Add(new WorksheetCell(EinMetadatumKunde, "styleMetadatumKunde"));
                    sheet.Table.Rows.Add().Cells.Add(new WorksheetCell("Thema: " + EinMetadatumThema, "styleMetadatumThema"));
					if (!string.IsNullOrEmpty(EinMetadatumZugehoerigkeit))
					{
                        // Metadatum einfügen (damit die letzte Zelle nicht formatiert sich)
						sheet.Table.Rows.Add().Cells.Add(new WorksheetCell("Zugehörigkeit: " + EinMetadatumZugehoerigkeit, "styleMetadatumZugehoerigkeit"));
						m_ZeileKopf = 6;
                    }
					else
	                    m_ZeileKopf = 5;
										
					sheet.Table.Rows.Add().Cells.Add(new WorksheetCell("Datum: " + $"{DateTime.Now.ToShortDateString()} {DateTime.Now.ToShortTimeString()}", "styleText"));
					// der Leerzeile
					sheet.Table.Rows.Add();
                }

                // In jedem Tabellenblatt Kopfzeile!
                WorksheetRow headerRow = sheet.Table.Rows.Add();
                for (int t = 0; t < anzahlSpalten; t++)
                {
                    // Caption supplies the headings; DataColumn.Caption returns the column name
                    // when no caption was set.
                    string spaltenName = dataTable.Columns[t].Caption;
                    if (SpaltenUeberschriftVertikal)
                    {
                        spaltenName = Regex.Replace(spaltenName, @"\s+", Environment.NewLine);
                    }

                    headerRow.Cells.Add(new WorksheetCell(spaltenName, "styleKopfzeile"));
                }
                uint anzahlZeilen = 1;
	            uint blattZahl = 0;

	            for (int z = 0; z < dataTable.Rows.Count; z++)
                {
                    anzahlZeilen++;
                    // Same rule as the reader path: the counter includes the header, so with
                    // MaxAnzahlZeilen = 65,536 the first sheet takes the table's first 65,534
                    // rows.
                    if (anzahlZeilen == MaxAnzahlZeilen)
                    {
                        sheet = GibTabellenBlatt(sheets, $"Folgeblatt {++blattZahl}", anzahlSpalten);
                        sheet.Table.Rows.Add(headerRow);
                        anzahlZeilen = 1;
                    }

                    WorksheetRow wsRow = sheet.Table.Rows.Add();

                    for (int t = 0; t < anzahlSpalten; t++)
                    {
                        (Type typ, string formatierung) spaltenTyp = Typen.ElementAt(t);
                       
                        // DBNull.ToString yields an empty string, which GibWorkSheetCell writes as
                        // a text cell; other values are formatted with the current culture and
                        // parsed back there.
                        string dataText = dataTable.Rows[z][t].ToString();

                        wsRow.Cells.Add(GibWorkSheetCell(dataText, spaltenTyp));
                    } // for (int i = 0; i < spaltenAnzahl; i++)
                }
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen(ex);
                ok = false;
            }

            return ok;
        }

		/// <summary>
		/// Detects an installed Excel through the registry and returns true only when every lookup
		/// succeeds: the CurVer default value under HKEY_CLASSES_ROOT\Excel.Application gives the
		/// ProgID, and its CLSID leads to the LocalServer32 command line. Access errors return
		/// false silently; other errors are shown in a message box and also return false.
		/// </summary>
		private bool ExcelPfadSetzen()
        {
            try
            {
                RegistryKey rkVersion = Registry.ClassesRoot.OpenSubKey(@"Excel.Application\CurVer", false);

                if (rkVersion == null)
                    return false;

                if (rkVersion.GetValue("") == null)
                    return false;

                // Only the listed ProgIDs count as installed; any other value returns false before
                // the path lookup. Only the .11 ProgID lowers the row limit to 65,536; the others
                // keep the field's current value.
                switch (rkVersion.GetValue("").ToString())
                {
                    case "Excel.Application.11":
                        m_ExcelVersion = "2003";
                        m_MaxAnzahlZeilen = 65536;
                        break;
                    case "Excel.Application.12":
                        m_ExcelVersion = "2007";
                        break;
                    case "Excel.Application.14":
                        m_ExcelVersion = "2010";
                        break;
                    case "Excel.Application.15":
                        m_ExcelVersion = "2014";
                        break;
                    case "Excel.Application.16":
                        m_ExcelVersion = "2016";
                        break;
                    default:
                        return false;
                }

                // The CLSID is read from HKEY_LOCAL_MACHINE\Software\Classes and used to find the
                // server executable.
                RegistryKey rkKeys = Registry.LocalMachine.OpenSubKey(@"Software\Classes\Excel.Application\CLSID", false);
                if (rkKeys == null)
                    return false;

                if (rkKeys.GetValue("") == null)
                    return false;

                RegistryKey rkPath = Registry.LocalMachine.OpenSubKey($@"Software\Classes\CLSID\{rkKeys.GetValue("")}\LocalServer32", false);
                if (rkPath == null)
                    return false;

                if (rkPath.GetValue("") == null)
                    return false;

                m_ExcelPfad = rkPath.GetValue("").ToString();
                // The LocalServer32 value is a command line; removing the "/automation" switch
                // leaves the executable path in m_ExcelPfad.
                m_ExcelPfad = m_ExcelPfad.Replace(@"/automation", "");
            }
            catch (System.Security.SecurityException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen(ex.Message, $"Suche nach Excel-Pfad: {ex.GetType()}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Erstellt einen FileStream für die erzeugte Datei
        /// </summary>
        /// <param name="dateiErweiterung">Die Dateierweiterung ohne '.', z.B. "xlsx"</param>
        /// <returns></returns>
        private FileStream ErzeugeFileStream(string dateiErweiterung)
        {
            try
            {
                // Output always goes to a cvUDV folder in the user's temp path, created if
                // missing; with no EinDateiName a default of UDV-Export_ plus the machine name is
                // set.
                DirectoryInfo tempDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cvUDV"));
	            if (string.IsNullOrEmpty(EinDateiName))
		            EinDateiName = $"UDV-Export_{Environment.MachineName}.{dateiErweiterung}";

				// The extension is forced, so "Liste.txt" with "xlsx" becomes "Liste.xlsx".
				_ausExcelPfad = Path.ChangeExtension(Path.Combine(tempDir.FullName, EinDateiName), dateiErweiterung);
				if (File.Exists(_ausExcelPfad))
				{
					// An existing file is deleted first. If that raises IOException, for example
					// because Excel still has it open, the counter rises and the file is copied
					// under a numbered name that is then overwritten: "Liste.xlsx" becomes
					// "Liste_01.xlsx", or "Liste_02.xlsx" if that copy fails too.
					var gefunden = false;
					var zaehlerDublette = 0;
					while (!gefunden)
					{
						try
						{
							if (zaehlerDublette == 0)
							{
								File.Delete(_ausExcelPfad);
								gefunden = true;
							}
							else
							{
                                // der Dateiname ohne Extension, ohne Pfad
                                var name4PfadKopie = $"{Path.GetFileNameWithoutExtension(_ausExcelPfad)}_{zaehlerDublette:d2}{Path.GetExtension(_ausExcelPfad)}";
                                // die Datei im TEMP-Verzeichnis
                                var pfadKopie = Path.Combine(Path.GetDirectoryName(_ausExcelPfad), name4PfadKopie);
                                File.Copy(_ausExcelPfad, pfadKopie, true);
								_ausExcelPfad = pfadKopie;
								gefunden = true;
							}
						}
						catch (IOException)
						{
							// Ignor für Dateizugriffsfehler
							zaehlerDublette++;
						}
						catch (Exception ex)
						{
							// Any other error is rethrown with a German message and caught by the
							// outer handler, which shows a message and returns null.
							throw new Exception(string.Format("Fehler beim Anlegen der Excel-Datei:\n{0}", ex.Message));
						}
					}
				}

				if (_logger.IsDebugEnabled)
					_logger.DebugFormat("_ausExcelPfad: \"{0}\"", _ausExcelPfad);

				// FileMode.Create truncates a file left by the copy step; the caller owns and
				// disposes the stream.
				return new FileStream(_ausExcelPfad, FileMode.Create, FileAccess.ReadWrite);
			}
			catch (Exception)
            {
                MeldungsFenster.Zeigen("Konnte Datei zu Excel-Export nicht anlegen");
                // Callers receive null on failure; the message box has already informed the user.
                return null;
            }
        }

        /// <summary>
        /// One log4net logger shared by all instances, named after this class.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ExcelXMLSchreiben));
    }
}
