/*
 * Plain data classes and enums used by ExcelImport, plus private helpers that turn cell text into
 * values and values into SQL literal text. The helpers work in pairs: the parsers return a
 * MinValue sentinel for blank input, and the matching SQL formatters turn that sentinel into NULL.
 * SQLsSchreiben writes the collected statement lists to the class's writer in a fixed order.
 * DBFelderAusgeben lists field metadata into the output control.
 */
using System;
using System.Windows.Forms;
using SYVELIO;

namespace MelreLix
{
    public partial class ExcelImport
    {
        /// <summary>
        /// Record of one document to import; every field is a string, and the parameterless
        /// constructor sets all of them to "" so none starts out null.
        /// </summary>
        public class DokuDatensatz
        {
            public string m_ExcelspalteDateiname;
            public string m_Ordner;
            public string m_Bezeichnung;
            public string m_DateiPraefix;
            public string m_DateiName;
            public string m_ErstelltAm;
            public string m_ErfasstAm;
            public string m_ErfasstVon;
            public string m_Bemerkung;
            public string m_DateiPfadOri;
            public string m_UDVVerweis;
            public string m_UDVSchluesselFeld;
            public string m_UDVSchluesselWert;
            public string m_ObjektBezeichner;
            public string m_UDVTabId;
            public string m_UDVBezeichnerPfad;
            public string m_Aufnahmedatum;
            public DokuDatensatz()
            {
                m_ExcelspalteDateiname = "";
                m_Ordner = "";
                m_Bezeichnung = "";
                m_DateiPraefix = "";
                m_DateiName = "";
                m_ErstelltAm = "";
                m_ErfasstAm = "";
                m_ErfasstVon = "";
                m_Bemerkung = "";
                m_DateiPfadOri = "";
                m_UDVVerweis = "";
                m_UDVSchluesselFeld = "";
                m_UDVSchluesselWert = "";
                m_ObjektBezeichner = "";
                m_UDVTabId = "";
                m_UDVBezeichnerPfad = "";
                m_Aufnahmedatum = "";
            }
            /// <summary>
            /// Copies each argument into the field of the same name; callers must keep this long
            /// positional order.
            /// </summary>
            public DokuDatensatz(string ExcelspalteDateiname, string Ordner, string Bezeichnung, string DateiPraefix, string DateiName, string ErstelltAm, string ErfasstAm, string ErfasstVon, string Bemerkung, string DateiPfadOri, string UDVVerweis, string UDVSchluesselFeld, string UDVSchluesselWert, string ObjektBezeichner, string UDVTabId, string UDVBezeichnerPfad, string Aufnahmedatum)
            {
                m_ExcelspalteDateiname = ExcelspalteDateiname;
                m_Ordner = Ordner;
                m_Bezeichnung = Bezeichnung;
                m_DateiPraefix = DateiPraefix;
                m_DateiName = DateiName;
                m_ErstelltAm = ErstelltAm;
                m_ErfasstAm = ErfasstAm;
                m_ErfasstVon = ErfasstVon;
                m_Bemerkung = Bemerkung;
                m_DateiPfadOri = DateiPfadOri;
                m_UDVVerweis = UDVVerweis;
                m_UDVSchluesselFeld = UDVSchluesselFeld;
                m_UDVSchluesselWert = UDVSchluesselWert;
                m_ObjektBezeichner = ObjektBezeichner;
                m_UDVTabId = UDVTabId;
                m_UDVBezeichnerPfad = UDVBezeichnerPfad;
                m_Aufnahmedatum = Aufnahmedatum;
            }
        }
        /// <summary>
        /// Per-table template for document records with the same descriptive fields as
        /// DokuDatensatz, except file name, original path and Aufnahmedatum.
        /// </summary>
        public class DokuVorlage
        {
            public string m_UDVTabId;
            public string m_UDVBezeichnerPfad;
            public string m_ExcelspalteDateiname;
            public string m_DateiPraefix;
            public string m_Ordner;
            public string m_Bezeichnung;
            public string m_ErstelltAm;
            public string m_ErfasstAm;
            public string m_ErfasstVon;
            public string m_Bemerkung;
            public string m_UDVVerweis;
            public string m_UDVSchluesselFeld;
            public string m_UDVSchluesselWert;
            public string m_ObjektBezeichner;
            /// <summary>
            /// Only table id and path are given; every other field starts as "".
            /// </summary>
            public DokuVorlage(string UDVTabId, string UDVBezeichnerPfad)
            {
                m_UDVTabId = UDVTabId;
                m_UDVBezeichnerPfad = UDVBezeichnerPfad;
                m_ExcelspalteDateiname = "";
                m_DateiPraefix = "";
                m_Ordner = "";
                m_Bezeichnung = "";
                m_ErstelltAm = "";
                m_ErfasstAm = "";
                m_ErfasstVon = "";
                m_Bemerkung = "";
                m_UDVVerweis = "";
                m_UDVSchluesselFeld = "";
                m_UDVSchluesselWert = "";
                m_ObjektBezeichner = "";
            }
            public DokuVorlage(string UDVTabId, string UDVBezeichnerPfad, string ExcelspalteDateiname, string DateiPraefix, string Ordner, string Bezeichnung, string ErstelltAm, string ErfasstAm, string ErfasstVon, string Bemerkung, string UDVVerweis, string UDVSchluesselFeld, string UDVSchluesselWert, string ObjektBezeichner)
            {
                m_UDVTabId = UDVTabId;
                m_UDVBezeichnerPfad = UDVBezeichnerPfad;
                m_ExcelspalteDateiname = ExcelspalteDateiname;
                m_DateiPraefix = DateiPraefix;
                m_Ordner = Ordner;
                m_Bezeichnung = Bezeichnung;
                m_ErstelltAm = ErstelltAm;
                m_ErfasstAm = ErfasstAm;
                m_ErfasstVon = ErfasstVon;
                m_Bemerkung = Bemerkung;
                m_UDVVerweis = UDVVerweis;
                m_UDVSchluesselFeld = UDVSchluesselFeld;
                m_UDVSchluesselWert = UDVSchluesselWert;
                m_ObjektBezeichner = ObjektBezeichner;
            }
        }
        /// <summary>
        /// Pairs a source path with a target path for one document file.
        /// </summary>
        public class DokuDatei
        {
            public string m_QuellPfad;
            public string m_ZielPfad;
            public DokuDatei(string QuellPfad, string ZielPfad)
            {
                m_QuellPfad = QuellPfad;
                m_ZielPfad = ZielPfad;
            }
        }
        /// <summary>
        /// Associates a name with an Excel row number.
        /// </summary>
        public class VorhandenerDS
        {
            public string m_Bezeichnung;
            public int m_ExcelZeile;
            public VorhandenerDS(string Bezeichnung, int ExcelZeile)
            {
                m_Bezeichnung = Bezeichnung;
                m_ExcelZeile = ExcelZeile;
            }
        }
        /// <summary>
        /// Datentypen für die Datenbankspalten
        /// </summary>
        public enum ImportSpaltenTyp
        {
            String, /* String/varchar2 */
            Number,
            Date,
            Datetime,
            Autowert
        }
        public enum IDSpaltenTyp
        {
            String, /* String/varchar2 */
            Guid, /* GUID */
            Number
        }
        /// <summary>
        /// Maps one Excel column to a database column, with its type, length and the not-empty and
        /// update flags.
        /// </summary>
        public class ImportSpalte
        {
            public string m_ExcelSpaltenName;
            public string m_DBSpaltenName;
            public ExcelImport.ImportSpaltenTyp m_DBSpaltenTyp;
            public int m_DBSpaltenLaenge;
            public bool m_fgNichtLeer;
            public bool m_fgUpdate;
            public string m_DBSpaltenWert;
            public string m_Spaltenwert;
            public bool m_fgSpalteGefunden;
            public ImportSpalte(string ExcelSpaltenName, string DBSpaltenName, ExcelImport.ImportSpaltenTyp DBSpaltenTyp, int DBSpaltenLaenge, bool fgNichtLeer, bool fgUpdate)
            {
                m_ExcelSpaltenName = ExcelSpaltenName;
                m_DBSpaltenName = DBSpaltenName;
                m_DBSpaltenTyp = DBSpaltenTyp;
                m_DBSpaltenLaenge = DBSpaltenLaenge;
                m_fgNichtLeer = fgNichtLeer;
                m_fgUpdate = fgUpdate;
                // Starts as not found with an empty value; m_DBSpaltenWert is not assigned and
                // stays null.
                m_fgSpalteGefunden = false;
                m_Spaltenwert = "";
            }
        }
        /// <summary>
        /// Daten für Inhalt des Ersetzungsbereichs.
        /// Schreibt festgelegte Werte in Datenbankfelder, wenn Excelwert vorhanden. Anstelle von Import-Excel-Feld.
        /// </summary>
        public class ImportErsetzung
        {
            public string m_DBSpaltenName;
            public string m_ExcelWert;
            public string m_DBWert;
            public bool m_KomplettesFeld;
            public bool m_SchreibweiseIgnorieren;
            /// <summary>
            /// This constructor leaves m_SchreibweiseIgnorieren at its default, false.
            /// </summary>
            public ImportErsetzung(string DBSpaltenName, string ExcelWert, string DBWert, bool KomplettesFeld)
            {
                m_DBSpaltenName = DBSpaltenName;
                m_ExcelWert = ExcelWert;
                m_DBWert = DBWert;
                m_KomplettesFeld = KomplettesFeld;
            }
            public ImportErsetzung(string DBSpaltenName, string ExcelWert, string DBWert, bool KomplettesFeld, bool SchreibweiseIgnorieren)
            {
                m_DBSpaltenName = DBSpaltenName;
                m_ExcelWert = ExcelWert;
                m_DBWert = DBWert;
                m_KomplettesFeld = KomplettesFeld;
                m_SchreibweiseIgnorieren = SchreibweiseIgnorieren;
            }
        }
        public class DokuErsetzung
        {
            public string m_ExcelSpalte;
            public string m_ExcelWertEin;
            public string m_ExcelWertAus;
            public bool m_KomplettesFeld;
            public DokuErsetzung(string ExcelSpalte, string ExcelWertEin, string ExcelWertAus, bool KomplettesFeld)
            {
                m_ExcelSpalte = ExcelSpalte;
                m_ExcelWertEin = ExcelWertEin;
                m_ExcelWertAus = ExcelWertAus;
                m_KomplettesFeld = KomplettesFeld;
            }
        }
        /// <summary>
        /// Verhalten bei Prüfungsfehlschlag.
        /// </summary>
        public enum PruefungFehlerVerhalten
        {
            DatensatzUebernehmen,
            DatensatzVerwerfen,
            Benutzer
        }
        /// <summary>
        /// A named SQL check with its own failure behaviour and an optional trim flag.
        /// </summary>
        public class Pruefung
        {
            public string m_Name;
            public string m_SQL;
            public string m_ExcelSpaltenVorlage;
            public ExcelImport.PruefungFehlerVerhalten m_FehlerVerhalten;
            public bool m_fgTrim;
            public System.Collections.Generic.List<string> m_SQLErgebnisse;
            public string m_ExcelSpalten;
            public bool m_fgFehlgeschlagen;
            public bool m_fgFehlgeschlagenAktuell;
            public Pruefung(string Name, string SQL, string ExcelSpaltenVorlage, ExcelImport.PruefungFehlerVerhalten FehlerVerhalten, bool fgTrim)
            {
                m_Name = Name;
                m_SQL = SQL;
                m_ExcelSpaltenVorlage = ExcelSpaltenVorlage;
                m_FehlerVerhalten = FehlerVerhalten;
                m_fgTrim = fgTrim;
                m_SQLErgebnisse = new System.Collections.Generic.List<string>();
                // The working column string starts equal to the template string, while
                // m_ExcelSpaltenVorlage itself is kept separately.
                m_ExcelSpalten = m_ExcelSpaltenVorlage;
                m_fgFehlgeschlagen = false;
                // Starts true, while m_fgFehlgeschlagen starts false; the result list starts
                // empty.
                m_fgFehlgeschlagenAktuell = true;
            }
        }
        #region Funktionen
        /// <summary>
        /// Builds an OLE DB connection string for an Excel workbook from the provider name supplied
        /// by OleDbDienste. In the extended properties, Excel 8.0 selects the .xls format and
        /// HDR=NO makes the first row data rather than column names. IMEX=1 with
        /// ImportMixedTypes=Text lets mixed-value columns be read as text.
        /// </summary>
        private string VerbindungsStringHolen(string ExcelPfad)
        {
            string text = "";
            SYVELIO.OleDbDienste.GibJetOleDbProvider(out text);
            // The extended properties are quoted because their value itself contains semicolons.
            return string.Format("{0};Data Source={1};Extended Properties=\"Excel 8.0;IMEX=1;HDR=NO;TypeGuessRows=0;ImportMixedTypes=Text\"", text, ExcelPfad);
        }
        /// <summary>
        /// Returns false without writing when there is no writer, or when both m_SQLs and
        /// m_DokuSQLs are null; m_DokuLoeschenSQLs alone does not count. Otherwise it returns true,
        /// even if every list is empty.
        /// </summary>
        private bool SQLsSchreiben()
        {
            if (m_SQLSchreiben == null)
            {
                return false;
            }
            if (m_SQLs == null && m_DokuSQLs == null)
            {
                return false;
            }
            // The order is fixed: m_SQLs, then m_DokuLoeschenSQLs, then m_DokuSQLs. Each statement
            // gets a trailing semicolon, and the writer is flushed after every line, so output cut
            // off midway still holds every line already written.
            if (m_SQLs != null && m_SQLs.Count > 0)
            {
                foreach (string sQL in m_SQLs)
                {
                    m_SQLSchreiben.WriteLine(sQL + ";");
                    m_SQLSchreiben.Flush();
                }
            }
            if (m_DokuLoeschenSQLs != null && m_DokuLoeschenSQLs.Count > 0)
            {
                foreach (string sQL2 in m_DokuLoeschenSQLs)
                {
                    m_SQLSchreiben.WriteLine(sQL2 + ";");
                    m_SQLSchreiben.Flush();
                }
            }
            if (m_DokuSQLs != null && m_DokuSQLs.Count > 0)
            {
                foreach (string sQL3 in m_DokuSQLs)
                {
                    m_SQLSchreiben.WriteLine(sQL3 + ";");
                    m_SQLSchreiben.Flush();
                }
            }
            return true;
        }
        /// <summary>
        /// Writes a blank line, then one tab-separated line per field with name, type, numeric
        /// scale and precision. Returns true only when both m_Ausgabe and m_Felder are set, also
        /// for an empty field list.
        /// </summary>
        private bool DBFelderAusgeben()
        {
            if (m_Ausgabe != null)
            {
                if (m_Felder != null)
                {
                    m_Ausgabe.AppendText("\r\n");
                    foreach (SYVELIO.DBFeldInfo current in m_Felder)
                    {
                        m_Ausgabe.AppendText(string.Concat(new object[]
                        {
                            "Name: ",
                            current.Name,
                            "\tTyp: ",
                            current.Typ,
                            "\tNumeric Scale: ",
                            current.NumericScale,
                            "\tNumeric Precision: ",
                            current.NumericPrecision,
                            "\r\n"
                        }));
                    }
                    return true;
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// Normalises a label for comparison, and s must not be null. It uppercases first, so only
        /// uppercase umlauts need replacing, then strips separators. For example "Ölwert-Nr. 3"
        /// becomes "ÖLWERT-NR. 3", then "OELWERT-NR. 3", and ends as "OELWERTNR3" once "-", space
        /// and "." are removed.
        /// </summary>
        private string StringBereinigen(string s)
        {
            string text = s.ToUpper();
            text = text.Replace("Ä", "AE");
            text = text.Replace("Ö", "OE");
            text = text.Replace("Ü", "UE");
            // ToUpper leaves ß as it is, because it has no single uppercase character, so it is
            // still present at this point.
            text = text.Replace("ß", "SS");
            text = text.Replace("-", "");
            text = text.Replace(" ", "");
            text = text.Replace("(", "");
            text = text.Replace(")", "");
            text = text.Replace(".", "");
            text = text.Replace("/", "");
            text = text.Replace("[", "");
            return text.Replace("]", "");
        }
        /// <summary>
        /// Trims, doubles single quotes and splits each &amp; out as CHR(38), because Oracle tools
        /// such as SQL*Plus read a bare &amp; in script text as a substitution variable. The result
        /// is meant to sit between single quotes: A&amp;B's gives A' || CHR(38) ||'B''s, which as
        /// 'A' || CHR(38) ||'B''s' evaluates to A&amp;B's.
        /// </summary>
        private string SQLStringAusString(string s)
        {
            return s.Trim().Replace("'", "''").Replace("&", "' || CHR(38) ||'");
        }
        /// <summary>
        /// Returns double.MinValue for blank input as the no-value marker that SQLAusDouble turns
        /// into NULL. Non-blank text that fails to parse yields 0, because TryParse sets its out
        /// value to 0 on failure. Parsing follows the current culture, and null input throws at
        /// Trim.
        /// </summary>
        private double DoubleAusString(string s)
        {
            double result = double.MinValue;
            if (!string.IsNullOrEmpty(s.Trim()))
            {
                double.TryParse(s, out result);
            }
            return result;
        }
        /// <summary>
        /// Same rule for int: int.MinValue for blank input, 0 for unparseable text, and null
        /// throws.
        /// </summary>
        private int IntAusString(string s)
        {
            int result = int.MinValue;
            if (!string.IsNullOrEmpty(s.Trim()))
            {
                int.TryParse(s, out result);
            }
            return result;
        }
        /// <summary>
        /// There is no trim or blank check: empty, null or unparseable input all give
        /// DateTime.MinValue, which the date formatters below turn into NULL.
        /// </summary>
        private DateTime DateTimeAusString(string s)
        {
            DateTime result = DateTime.MinValue;
            DateTime.TryParse(s, out result);
            return result;
        }
        /// <summary>
        /// Wraps s in single quotes without escaping, so any quotes in s must already be doubled,
        /// as SQLStringAusString does; null or empty gives NULL.
        /// </summary>
        private string SQLAusString(string s)
        {
            string result = "";
            if (!string.IsNullOrEmpty(s))
            {
                result = "'" + s + "'";
            }
            else
            {
                result = "NULL";
            }
            return result;
        }
        /// <summary>
        /// A new NumberFormatInfo is culture-independent and uses "." as decimal separator, so
        /// 1234.5 is written as 1234.5 under any system culture. The replace maps any comma left to
        /// a point. double.MinValue gives NULL.
        /// </summary>
        private string SQLAusDouble(double d)
        {
            System.Globalization.NumberFormatInfo provider = new System.Globalization.NumberFormatInfo();
            string result = "";
            if (d != double.MinValue)
            {
                result = System.Convert.ToString(d, provider).Replace(",", ".");
            }
            else
            {
                result = "NULL";
            }
            return result;
        }
        /// <summary>
        /// Emits an Oracle TO_DATE call whose text and format mask both use day.month.year, so the
        /// time of day is dropped; DateTime.MinValue gives NULL.
        /// </summary>
        private string OracleSQLAusDate(System.DateTime dt)
        {
            string result = "";
            if (!(dt == DateTime.MinValue))
            {
                result = "TO_DATE('" + dt.ToString("dd.MM.yyyy") + "', 'dd.mm.yyyy')";
            }
            else
            {
                result = "NULL";
            }
            return result;
        }
        private string OracleSQLAusDateTime(System.DateTime dt)
        {
            string result = "";
            if (!(dt == DateTime.MinValue))
            {
                // HH:mm:ss on the .NET side matches HH24:MI:SS in Oracle, so hours are written on
                // the 24-hour clock.
                result = "TO_DATE('" + dt.ToString("dd.MM.yyyy HH:mm:ss") + "', 'dd.mm.yyyy HH24:MI:SS')";
            }
            else
            {
                result = "NULL";
            }
            return result;
        }
        /// <summary>
        /// Access form of the date literal: CDATE on day.month.year text, writing only the date
        /// part; DateTime.MinValue gives NULL.
        /// </summary>
        private string AccessSQLAusDateTime(System.DateTime dt)
        {
            string result = "";
            if (!(dt == DateTime.MinValue))
            {
                result = "CDATE('" + dt.ToString("dd.MM.yyyy") + "')";
            }
            else
            {
                result = "NULL";
            }
            return result;
        }
        #endregion
    }
}
