using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

using System.Globalization;
using System.IO.Compression;

using System.Diagnostics;
using System.Drawing;
using System.Net.Mail;
using System.Net.NetworkInformation;

using Oracle.ManagedDataAccess.Client;

using log4net;
using log4net.Appender;

using Point = System.Drawing.Point;
using System.Data.OleDb;
using System.Data.SQLite;

namespace SYVELIO
{
    public class Allgemein
    {
        #region [Konstanten/statische Eigenschaften]
            /// <summary>
            /// Hält alle Ganzzahl-Datentypen, inklusive char. Enthaltene Werte: [char], [byte],[short], [uint16], [int], [uint], [uint32], [long], [ulong]
            /// </summary>
            public static HashSet<string> GanzZahlen { get { return _ganzZahlen; } }
            private static HashSet<string> _ganzZahlen = new HashSet<string> { 
                System.TypeCode.SByte.ToString(), System.TypeCode.Byte.ToString(), // [byte] entsprechen einander 
                System.TypeCode.Char.ToString(), // entspricht einem Unicode Character (impliziter Ganzzahldatentyp)
                System.TypeCode.Int16.ToString(),System.TypeCode.UInt16.ToString(), // [short], [uint16] entsprechen einander 
                System.TypeCode.Int32.ToString(), System.TypeCode.UInt32.ToString(), // [int], [uint], [uint32] entsprechen einander
                System.TypeCode.Int64.ToString(), System.TypeCode.UInt64.ToString() // [long], [ulong] entsprechen einander
            };
            /// <summary>
            /// Hält alle reelle Zahlen-Datentypen. Enthaltene Werte: [float], [double], [decimal]
            /// </summary>
            public static HashSet<string> ReelleZahlen { get { return _reelleZahlen; } }
            private static HashSet<string> _reelleZahlen = new HashSet<string> {
                System.TypeCode.Single.ToString(), System.TypeCode.Double.ToString(), System.TypeCode.Decimal.ToString()
            };
        #endregion

        /// <summary>
        /// Returns the id of the process that created the window.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        /// <summary>
        /// Formatiert einen Echtzeitwert.
        /// </summary>
        /// <param name="dauerInMs">Die zu formatierende zeit als Echtzeitwert.</param>
        /// <param name="einheitenAlsKuerzel">(optional) Zeitangaben als Kuerzel.</param>
        /// <param name="millisekundenAlsSekunde">(optional) Millisekunden als volle Sekunde.</param>
        /// <returns></returns>
        public static string FormatiereDauer( long dauerInMs, bool einheitenAlsKuerzel = false, bool millisekundenAlsSekunde = false )
        {
            return FormatiereDauerIntern( "DE", dauerInMs, einheitenAlsKuerzel, millisekundenAlsSekunde );
        }
        /// <summary>
        /// Formatiert einen Echtzeitwert.
        /// </summary>
        /// <param name="dauerInMs">Die zu formatierende zeit als Echtzeitwert.</param>
        /// <param name="einheitenAlsKuerzel">(optional) Zeitangaben als Kuerzel.</param>
        /// <param name="millisekundenAlsSekunde">(optional) Millisekunden als volle Sekunde.</param>
        /// <returns></returns>
        public static string FormatiereDauer_englisch( long dauerInMs, bool einheitenAlsKuerzel = false, bool millisekundenAlsSekunde = false )
        {
            return FormatiereDauerIntern( "EN", dauerInMs, einheitenAlsKuerzel, millisekundenAlsSekunde );
        }
        /// <summary>
        /// Formatiert einen Echtzeitwert.
        /// </summary>
        /// <param name="sprachkuerzel">"DE" oder "EN".</param>
        /// <param name="dauerInMs">Die zu formatierende zeit als Echtzeitwert.</param>
        /// <param name="einheitenAlsKuerzel">(optional) Zeitangaben als Kuerzel.</param>
        /// <param name="millisekundenAlsSekunde">(optional) Millisekunden als volle Sekunde.</param>
        /// <returns></returns>
        private static string FormatiereDauerIntern( string sprachkuerzel, long dauerInMs, bool einheitenAlsKuerzel = false, bool millisekundenAlsSekunde = false )
        {
            // Only "DE" and "EN" are accepted; any other code, including a lowercase one, throws
            // before any formatting happens.
            if ( sprachkuerzel.NichtIn( new [] { "DE", "EN" } ) )
                throw new ArgumentException( message: "Kürzel für Sprache muss \"DE\" oder \"EN\" sein.", paramName: "sprachkuerzel" );

            string ms = einheitenAlsKuerzel ? "ms" : sprachkuerzel == "DE" ? "Millisekunde" : "millisecond";
            string sek = einheitenAlsKuerzel ? "s" : sprachkuerzel == "DE" ? "Sekunde" : "second";
            string min = einheitenAlsKuerzel ? "min" : sprachkuerzel == "DE" ? "Minute" : "minute";
            string std = einheitenAlsKuerzel ? "h" : sprachkuerzel == "DE" ? "Stunde" : "hour";
            // German plurals take an "n" suffix and English ones an "s"; abbreviated units never
            // get a suffix.
            string s = sprachkuerzel == "DE" ? "n" : "s"; // Anpassung an Genitiv

            // unter 1 Sekunde
            if ( dauerInMs < 1000 && !millisekundenAlsSekunde )
            {
                // Millisekunden
                return String.Format( "{0} {1}{2}", dauerInMs, ms, ( dauerInMs == 1 | einheitenAlsKuerzel ? "" : s ) );
            }
            // unter 1 Minute
            if ( dauerInMs < 60000 )
            {
                // F1 rounds to one decimal using the current culture, so 59990 ms prints as "60.0
                // s" rather than rolling over to a minute.
                return String.Format( "{0:F1} {1}{2}", ( dauerInMs / 1000d ), sek, ( einheitenAlsKuerzel ? "" : s ) );
            }
            // unter 1 Stunde
            else if ( dauerInMs < 3600000 )
            {
                // Whole minutes only, e.g. 125400 ms gives 2 minutes with 5400 ms left over.
                double min_d = Math.Floor( dauerInMs / 1000d / 60 );
                // The remainder is always below 60000, so the recursive call lands in the seconds
                // or milliseconds branch and never recurses again.
                long ms_rest = dauerInMs - ( (int)min_d * 60 * 1000 );

                return String.Format(
                    "{0} {1}{2} {3}",
                    min_d, min, ( min_d == 1 | einheitenAlsKuerzel ? "" : s ),
                    FormatiereDauerIntern( sprachkuerzel, ms_rest, einheitenAlsKuerzel, ms_rest < 1000 )
                );
            }
            else
            {
                // One millisecond is 10000 ticks; very large inputs can overflow this
                // multiplication.
                TimeSpan zeitdauer = new TimeSpan( 10000 * dauerInMs );

                // TotalHours is truncated rather than taking Hours, so durations over a day still
                // show as hours, e.g. 90000000 ms gives 25 hours.
                int std_d = (int)zeitdauer.TotalHours;
                int min_d = zeitdauer.Minutes;
                int sek_d = zeitdauer.Seconds;
                int ms_d = zeitdauer.Milliseconds;

                return String.Format(
                    "{0} {1}{2} {3} {4}{5} {6:F1} {7}{8}",
                    std_d, std, ( std_d == 1 | einheitenAlsKuerzel ? "" : s ),
                    min_d, min, ( min_d == 1 | einheitenAlsKuerzel ? "" : s ),
                    sek_d + ( ( ms_d / 1000d ) ), sek, ( einheitenAlsKuerzel ? "" : s )
                );
            }
        }


        /// <summary>
        /// Returns false both when the column is missing and when any error occurs, so callers
        /// cannot tell the two apart.
        /// </summary>
        public static bool ExistiertDbSpalte( DbConnection verbindung, string tabelle, string spalte, bool fehlerUnterdruecken = false )
        {
            try
            {
                // Opens the connection if it is not open yet and leaves it open afterwards.
                if (verbindung.State != ConnectionState.Open)
                    verbindung.Open();

                // Table and column names go straight into a DataTable filter expression, so a name
                // containing a quote breaks the filter and lands in the catch.
                return verbindung.GetSchema( "COLUMNS" ).Select( "TABLE_NAME='" + tabelle + "' AND COLUMN_NAME='" + spalte + "'" ).Any();
            }
            catch ( Exception ex )
            {
                // Errors are shown in a message window unless the caller asks for them to be
                // suppressed.
                if ( !fehlerUnterdruecken )
                    MeldungsFenster.Zeigen( ex );

                return false;
            }
        }
        /// <summary>
        /// spaltenDefinition must start with the column name followed by a space, e.g. "Menge
        /// INTEGER"; that first word is what the existence check uses.
        /// </summary>
        public static void FuegeSpalteZuTabelleHinzu( DbConnection verbindung, string tabelle, string spaltenDefinition )
        {
            try
            {
                // If the column already exists the method returns without changing anything, so it
                // can be called again and again.
                if ( ExistiertDbSpalte( verbindung, tabelle, spaltenDefinition.Split( new char[] { ' ' } ).FirstOrDefault() ) )
                    return;

                if (verbindung.State != ConnectionState.Open)
                    verbindung.Open();

                using ( var cmd = verbindung.CreateCommand() )
                {
                    // The ADD statement is written without the COLUMN keyword on Oracle
                    // connections, detected by the provider type name, and with it for everything
                    // else.
                    string spalteBzw = verbindung.GetType().FullName.Contains( "Oracle" ) ? string.Empty : "COLUMN";

                    cmd.CommandText = @"
ALTER TABLE " + tabelle + @" 
ADD " + spalteBzw + " " + spaltenDefinition + " ";

                    cmd.ExecuteNonQuery();
                }
            }
            catch ( Exception ex )
            {
                // Failures are only shown to the user and never passed on, so the caller cannot
                // see whether the column was added.
                MeldungsFenster.Zeigen( ex );
            }
        }

        private static string BereinigeTypText( string typ )
        {
            // Lowercases the name and strips "system." so both "System.Int32" and "int32" hit the
            // same switch cases.
            return typ.ToLower().Replace( "system.", string.Empty );
        }

        /// <summary>
        /// Progress callback for BackupDatabase; returning true means the backup carries on.
        /// </summary>
        private static bool ZeigeSQLiteBackupFortschrittAn( SQLiteConnection source, string sourceName, SQLiteConnection destination, string destinationName, int pages, int remainingPages, int totalPages, bool retry )
        {
            return true;
        }
        public static void ComObjektFreigeben( object obj )
        {
            try
            {
                Marshal.ReleaseComObject( obj );
                obj = null;
            }
            catch
            {
                obj = null;
            }
            finally
            {
                // Forces a full garbage collection after every release, which costs time on each
                // call.
                GC.Collect();
            }
        }
        /// <summary>
        /// Returns false on any failure and gives no detail about why.
        /// </summary>
        public static bool ErzeugeSQLiteBackup( SQLiteConnection quelle, string zielPfadKomplett )
        {
            try
            {
                if ( quelle.State != ConnectionState.Open )
                    quelle.Open();

                // An existing file at the target path is deleted first, so the backup starts from
                // an empty database.
                if ( System.IO.File.Exists( zielPfadKomplett ) )
                    System.IO.File.Delete( zielPfadKomplett );

                using ( SQLiteConnection ziel = new SQLiteConnection( $"Data Source={ zielPfadKomplett }" ) )
                {
                    ziel.Open();

                    // -1 copies all pages in one step; the 100 is the retry delay in milliseconds.
                    quelle.BackupDatabase( ziel, "main", "main", -1, (SQLiteBackupCallback)ZeigeSQLiteBackupFortschrittAn, 100 );
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
        
        /// <summary>
        /// Gives FarbenAnzahl colours, starting exactly at FarbeAnfang; the step is (start - end) /
        /// count, so the last colour stops one step short of FarbeEnde. For example black to 100
        /// grey in 4 steps gives channel values 0, 25, 50 and 75.
        /// </summary>
        public static Color[] Farbverlauf(Color FarbeAnfang, Color FarbeEnde, int FarbenAnzahl)
        {
           
            // A count of 0 returns an empty array, and a negative count throws.
            Color[] C = new Color[FarbenAnzahl];
            
            float[] CR = new float[FarbenAnzahl];
            float[] CG = new float[FarbenAnzahl];
            float[] CB = new float[FarbenAnzahl];
            
            float RA = (float)FarbeAnfang.R;
            float GA = (float)FarbeAnfang.G;
            float BA = (float)FarbeAnfang.B;
            
            float RE = (float)FarbeEnde.R;
            float GE = (float)FarbeEnde.G;
            float BE = (float)FarbeEnde.B;

            float RD = (RA - RE) / FarbenAnzahl;
            float GD = (GA - GE) / FarbenAnzahl;
            float BD = (BA - BE) / FarbenAnzahl;
            
            for (int i = 0; i < FarbenAnzahl; i++)
            {
                CR[i] = RA;
                CG[i] = GA;
                CB[i] = BA;
                
                // The cast truncates, so fractional channel values are rounded down and the alpha
                // is always 255.
                C[i] = Color.FromArgb((int)CR[i], (int)CG[i], (int)CB[i]);
                
                RA = RA - RD;
                GA = GA - GD;
                BA = BA - BD;
            }

            return C;
        }

        public static string FormatDouble(double dWertEin, int nNachkommaStellen)
        {
            string sWertAus;
            if (nNachkommaStellen == 0)
            {
                // With zero decimal places, formatting goes through the sprintf helper instead of
                // String.Format.
                sWertAus = Format.sprintf("%.0lf", dWertEin);
            }
            else
            {
                // Builds a pattern such as "{0:0.00}" for 2 places, formatted in the current
                // culture.
                string Formatierung = "{0:0.";
                for (int i = 0; i < nNachkommaStellen; i++)
                {
                    Formatierung = Formatierung + "0";
                }

                sWertAus = String.Format(Formatierung + "}", dWertEin);
            }
            return sWertAus;
        }

        /// <summary>
        ///     Gibt zurück, ob die Methode per Invoke gestartet wurde.
        /// </summary>
        /// <returns>true, wenn im Aufrufstapel ein Invoke enthalten ist.</returns>
        public static bool GestartetPerInvoke()
        {
            StackTrace st = new StackTrace();
            bool perInvoke = false;
            // Starts at 1 to skip this method's own frame, then checks every frame above it. Any
            // method named Invoke counts, not just Control.Invoke.
            for (int i = 1; i <= st.FrameCount - 1; i++)
            {
                if (st.GetFrame(i).GetMethod().Name.ToUpper() == "INVOKE")
                    perInvoke = true;
            }

            return perInvoke;
        }

        public static bool IstTypGanzZahl(string typ)
        {
            // Replace removes every "System." in the string, not only the leading one.
            if (typ.StartsWith("System."))
                typ = typ.Replace("System.", string.Empty);

            // The sets hold TypeCode names, so "Int32" matches but C# keywords like "int" or
            // lowercase names do not.
            return _ganzZahlen.Contains(typ);
        }
        public static bool IstTypReelleZahl(string typ)
        {
            if (typ.StartsWith("System."))
                typ = typ.Replace("System.", string.Empty);

            return _reelleZahlen.Contains(typ);
        }
        public static bool IstTypZahl(string typ)
        {
            return IstTypGanzZahl(typ) || IstTypReelleZahl(typ);
        }


        /// <summary>
        /// Gibt die minimale Anzahl von erforderlichen Nachkommastellen im Double-Wert an,
        /// mit denen der Wert noch exakt im Rahmen der gewünschten signifikanten Ziffern bleibt.
        /// </summary>
        /// <param name="dWertEin">Der einzugebende Double-Wert.</param>
        /// <param name="nSignifikanteStellen">Ziffern, die im Wert enthalten sein sollen.</param>
        /// <returns>Die erforderlichen Nachkommastellen für den Wert und aussagekraeftigen Ziffern.</returns>
        public static int NachkommaStellenErforderlich(double dWertEin, int nSignifikanteStellen)
        {
            // Splits the invariant-culture text at the point. Values in exponent form, such as
            // 1E-05, have no point to split and so give wrong digit counts.
            string[] sTeile = Regex.Split(Convert.ToString(dWertEin,CultureInfo.InvariantCulture), @"\.");
            string sVorkomma = sTeile[0].TrimStart('-');
            string sNachkomma = string.Empty;
            if (sTeile.Length > 1)
            {
                sNachkomma = sTeile[1];
            }

            // A whole-number part already long enough needs no decimal places, e.g. 12345 with 3
            // digits gives 0.
            if (sVorkomma != "0" && sVorkomma.Length >= nSignifikanteStellen)
            {
                return 0;     
            }
            int nVorkommaZiffern = 0;
            if (sVorkomma == "0")
            {
                nVorkommaZiffern = 0;    
            }
            else
            {
                nVorkommaZiffern = sVorkomma.Length;
            }
            // May be zero or negative when the integer part alone comes close to the wanted digit
            // count.
            int nAbzuziehendeNachkommaZiffern = nSignifikanteStellen - nVorkommaZiffern;
            int nErsteSignifikanteZifferImNachkommaTeil = -1;
            for (int i = 0; i < sNachkomma.Length; i++)
            {
                if (sNachkomma[i] != '0')
                {
                    nErsteSignifikanteZifferImNachkommaTeil = i;
                    break;
                }
            }
            if (nErsteSignifikanteZifferImNachkommaTeil == -1)
            {
                return nAbzuziehendeNachkommaZiffern;
            }
            // Leading zeros after the point are added to the digits still needed, e.g. 0.0012 with
            // 2 digits gives 2 + 2 = 4.
            return nErsteSignifikanteZifferImNachkommaTeil + nAbzuziehendeNachkommaZiffern;
        }

        /// <summary>
        /// Wandelt einen RGB-Wert in einen Hex-Wert mit AlphaChannel um.
        /// </summary>
        /// <param name="r">Rotanteil.</param>
        /// <param name="g">Gruenanteil.</param>
        /// <param name="b">Blauanteil.</param>
        /// <returns></returns>
        public static string RGBZuHex( int r, int g, int b )
        {
            // Any channel outside 0 to 255 gives an empty string instead of throwing.
            if (
                r < 0 || r > 255 ||
                g < 0 || g > 255 ||
                b < 0 || b > 255
            )
                return string.Empty;

            // The alpha is fixed at FF, giving AARRGGBB in upper case, e.g. 255,0,16 becomes
            // "FFFF0010".
            return string.Format( "FF{0:x2}{1:x2}{2:x2}", r, g, b ).ToUpper();
        }

        /// <summary>
        /// TypAus receives a column type for the target table that matches the DbType set on the
        /// parameter.
        /// </summary>
        public static void SetzeOleDbParameterTyp( OleDbParameter ParameterEin, string TypEin, ref string TypAus )
        {
            TypEin = BereinigeTypText( TypEin );

            switch ( TypEin )
            {
                case "object":
                    ParameterEin.DbType = DbType.Object;
                    TypAus = "MEMO";
                    break;

                case "string":
                case "char":
                    ParameterEin.DbType = DbType.String;
                    TypAus = "TEXT(255)";
                    break;

                case "single":
                case "float":
                    ParameterEin.DbType = DbType.Single;
                    TypAus = "SINGLE";
                    break;

                case "double":
                    ParameterEin.DbType = DbType.Double;
                    TypAus = "DOUBLE";
                    break;

                case "bool":
                case "boolean":
                    ParameterEin.DbType = DbType.Boolean;
                    TypAus = "BIT";
                    break;

                // Byte maps to a BIT column, the same as bool.
                case "byte":
                    ParameterEin.DbType = DbType.Byte;
                    TypAus = "BIT";
                    break;

                case "short":
                case "int16":
                    ParameterEin.DbType = DbType.Int16;
                    TypAus = "INTEGER";
                    break;

                case "int32":
                case "int":
                    ParameterEin.DbType = DbType.Int32;
                    TypAus = "INTEGER";
                    break;

                case "long":
                case "int64":
                    ParameterEin.DbType = DbType.Int64;
                    TypAus = "INTEGER";
                    break;

                case "ushort":
                case "uint16":
                    ParameterEin.DbType = DbType.UInt16;
                    TypAus = "INTEGER";
                    break;

                case "uint32":
                case "uint":
                    ParameterEin.DbType = DbType.UInt32;
                    TypAus = "INTEGER";
                    break;

                case "uint64":
                case "ulong":
                    ParameterEin.DbType = DbType.UInt64;
                    TypAus = "INTEGER";
                    break;

                // Decimal gets a DOUBLE column, so values stored there lose decimal precision.
                case "decimal":
                    ParameterEin.DbType = DbType.Decimal;
                    TypAus = "DOUBLE";
                    break;

                case "datetime":
                    ParameterEin.DbType = DbType.DateTime;
                    TypAus = "DATETIME";
                    break;

                case "guid":
                    ParameterEin.DbType = DbType.Guid;
                    TypAus = "TEXT(255)";
                    break;

                // Unknown type names fall back to string / TEXT(255) instead of throwing.
                default:
                    ParameterEin.DbType = DbType.String;
                    TypAus = "TEXT(255)";
                    break;
            }
        }
        public static void SetzeSQLiteParameterTyp( SQLiteParameter parameter, string typ )
        {
            typ = BereinigeTypText( typ );

            switch ( typ )
            {
                case "object":
                    parameter.DbType = DbType.Object;
                    break;

                case "string":
                case "char":
                    parameter.DbType = DbType.String;
                    break;

                case "double":
                    parameter.DbType = DbType.Double;
                    break;

                case "single":
                case "float":
                    parameter.DbType = DbType.Single;
                    break;

                case "bool":
                case "boolean":
                    parameter.DbType = DbType.Boolean;
                    break;

                case "byte":
                    parameter.DbType = DbType.Byte;
                    break;

                case "short":
                case "int16":
                    parameter.DbType = DbType.Int16;
                    break;

                case "int32":
                case "int":
                    parameter.DbType = DbType.Int32;
                    break;

                case "long":
                case "int64":
                    parameter.DbType = DbType.Int64;
                    break;

                case "ushort":
                case "uint16":
                    parameter.DbType = DbType.UInt16;
                    break;

                case "uint32":
                case "uint":
                    parameter.DbType = DbType.UInt32;
                    break;

                case "uint64":
                case "ulong":
                    parameter.DbType = DbType.UInt64;
                    break;

                case "decimal":
                    parameter.DbType = DbType.Decimal;
                    break;

                case "date":
                    parameter.DbType = DbType.Date;
                    break;

                case "datetime":
                    parameter.DbType = DbType.DateTime;
                    break;

                // Guids are passed to SQLite as strings.
                case "guid":
                    parameter.DbType = DbType.String;
                    break;

                default:
                    parameter.DbType = DbType.String;
                    break;
            }
        }

        /// <summary>
        /// Sindwir bei SYVELIO oder sonst irgendwo.
        /// </summary>
        /// <returns></returns>
        public static bool SindWirBeiSYVELIO()
        {
            // The result depends only on whether one of two fixed marker files exists on drive X.
            if (System.IO.File.Exists("X:\\CyraRia\\_Verwaltung\\[-CyraRia Identifikation SYVELIO-].txt")||
                System.IO.File.Exists("X:\\SYVELIO Systemhaus\\CyraRia\\Verwaltung\\[-CyraRia Identifikation SYVELIO-].txt"))
            {
                return true;
            }
            return false;
        }

        public static string SQLGuidListe(string StringListe)
        {
            if (StringListe is null)
            {
                return null;
            }
            string sqlGuid = string.Empty;
            // An empty input gives a single "{}", which the check below turns into an empty
            // string.
            foreach (var guid in StringListe.Split(','))
            {
                // Braces are stripped and then added back, so "a", "{a}" and " {a} " all end up as
                // "{a}". The values are never checked to be valid Guids.
                var guidMitHoch = "{" + guid.Replace("{", string.Empty).Replace("}", string.Empty).Trim() + "}";
                //in die Liste mit hoch übernehmen
                if (sqlGuid != string.Empty)
                    sqlGuid += ", ";

                sqlGuid += guidMitHoch;
            }
            // Only the single-empty-entry case is cleared; empty entries inside a longer list stay
            // as "{}".
            if(sqlGuid == "{}")
                sqlGuid= string.Empty;

            return sqlGuid;
        }

        /// <summary>
        /// Wandelt eine einzeilige Liste und gibt als String mit abgegrenzten SingleQuotes zurück (für Select-Abfragen), wobei die Liste mit Kommata
        /// getrennt wird.
        /// </summary>
        /// <param name="StringListe">Liste mit Kommata.</param>
        /// <returns></returns>
        public static string SQLStringListe( string StringListe )
        {
            if ( String.IsNullOrEmpty( StringListe ) )
                return String.Empty;

            // Items are split on commas without trimming, so spaces around values end up inside
            // the quotes.
            return SYVELIO.Allgemein.SQLStringListe( StringListe.Split( new char[] { ',' } ) );
        }

        /// <summary>
        /// Wandelt eine normale Feldreihe und gibt sie als String mit abgegrenzten SingleQuotes zurück (für Select-Abfragen).
        /// </summary>
        /// <param name="StrFeld">Feld mit Werten.</param>
        /// <returns></returns>
        public static string SQLStringListe( IEnumerable<string> StrFeld )
        {
            if ( StrFeld == null || StrFeld.Count() == 0 )
                return string.Empty;

            // Single quotes inside a value are doubled for SQL. A null element gives an empty ''
            // item.
            return string.Join( ",", StrFeld.Select( s => "'" + ( s == null ? s : s.Replace( "'", "''" ) ) + "'" ) );
        }

        public static string String_KnipseDasLetzteKommaAb(string AufzählungMitKommaAmEnde)
        {
            // Removes only one trailing comma after trimming, and throws on null.
            return System.Text.RegularExpressions.Regex.Replace(AufzählungMitKommaAmEnde.ToString().Trim(), @",$", "");
        }

        /// <summary>
        /// Prüft, ob ein Text auf Kopf steht.
        /// </summary>
        /// <param name="RiWi">Der Winkel in 360-Grad-Notation.</param>
        /// <returns>true, wenn der Text auf Kopf steht</returns>
        public static bool TextAufKopf(double RiWi)
        {
            // Brings the angle into 0 to 2π with a single correction; angles more than one full
            // turn out of range are not fully normalised.
            if (RiWi < 0)
            {
                RiWi = RiWi + 2 * System.Math.PI;
            }

            if (RiWi > 2 * System.Math.PI)
            {
                RiWi = RiWi - 2 * System.Math.PI;
            }

            // Angles between 90° and 270°, shown here in radians, count as upside down; the
            // boundaries themselves do not.
            if (RiWi > System.Math.PI / 2 && RiWi < 270 * System.Math.PI / 180)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// hWnd is taken as an int, which can truncate a window handle on a 64-bit process.
        /// </summary>
        public static bool TryKillProcessByMainWindowHwnd(int hWnd)
        {
            uint processID;
            GetWindowThreadProcessId(new IntPtr(hWnd), out processID);
            // A process id of 0 means the handle did not resolve to a window.
            if (processID == 0)
            {
                return false;
            }
            try
            {
                // Kill only sends the request; this method does not wait for the process to end.
                // Exceptions other than the three caught below still reach the caller.
                Process.GetProcessById((int)processID).Kill();
            }
            // process was already killed (e.g. by user)
            catch (ArgumentException)
            {
                return false;
            }
            // process cannot be killed (e.g. not enough privilegies)
            catch (NotSupportedException)
            {
                return false;
            }
            // process may not be running
            catch (InvalidOperationException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// NULL (oder leer) Value Evaluation Tool. Wenn der zu prüfende Wert NULL (oder leer) ist,
        /// liefert die Funktion "" (Leerstring) zurück, anderenfalls den Wert zugewiesen.
        /// </summary>
        /// <param name="zahl">Ein string, welcher auf NULL (oder leer) geprüft wird.</param>
        /// <returns></returns>
        public static string NVL(string zahl)
        {
            // Returns an empty string for both null and empty input, so callers never get null
            // back.
            if (zahl == null || zahl == "")
            { return zahl = ""; }
            else { return zahl; }
        }

        /// <summary>
        /// NULL (oder leer, oder 0, oder nein) Value Evaluation Tool. Wenn der zu prüfende Wert NULL (oder leer, oder 0, oder nein) ist,
        /// liefert die Funktion "" (Leerstring) zurück, anderenfalls den Wert zugewiesen.
        /// </summary>
        /// <param name="null_oder_leer_oder_0_oder_nein">Ein string, welcher auf NULL (oder leer, oder 0, oder nein) geprüft wird.</param>
        /// <returns></returns>
        public static string NVL_Extrascharf(string null_oder_leer_oder_0_oder_nein)
        {
            // This overload compares "nein" in any letter case, while the two-argument overload
            // below matches only lowercase.
            if (null_oder_leer_oder_0_oder_nein == null || null_oder_leer_oder_0_oder_nein == "" || null_oder_leer_oder_0_oder_nein == "0" || null_oder_leer_oder_0_oder_nein.ToUpper() == "NEIN")
            {
                return null_oder_leer_oder_0_oder_nein = "";
            }
            else
            { 
                return null_oder_leer_oder_0_oder_nein; 
            }
        }



        /// <summary>
        /// NULL (oder leer) Value Evaluation Tool. Wenn der zu prüfende Wert NULL (oder leer) ist,
        /// liefert die Funktion [WertDerWoDasNichtsErsetzt] (string) zurück, anderenfalls den Wert zugewiesen.
        /// </summary>
        /// <param name="wert">Ein string, welcher auf NULL (oder leer) geprüft wird.</param>
        /// <returns></returns>
        public static string NVL(string wert, string WertDerWoDasNichtsErsetzt)
        {
            if (wert == null || wert == "")
            {
                return wert = WertDerWoDasNichtsErsetzt;
            }
            else { return wert; }
        }


        /// <summary>
        /// NULL (oder leer) Value Evaluation Tool mit Rückgabe eines Wertes ( double 0 )
        /// </summary>
        /// <param name="wert">Ein string, welcher auf NULL (oder leer) geprüft wird.</param>
        /// <returns></returns>
        public static Double NVL_Double(string wert)
        {
            // Empty input becomes 0. Other text is parsed using the current culture and throws if
            // it is not a number.
            return Convert.ToDouble(NVL(wert, "0"));
        }

        /// <summary>
        /// NULL (oder leer, oder 0, oder nein) Value Evaluation Tool. Wenn der zu prüfende Wert NULL (oder leer, oder 0, oder nein) ist,
        /// liefert die Funktion [WertDerWoDasNichtsErsetzt] (string) zurück, anderenfalls den Wert zugewiesen.
        /// </summary>
        /// <param name="null_oder_leer_oder_0_oder_nein">Ein string, welcher auf NULL (oder leer) geprüft wird.</param>
        /// <returns></returns>
        public static string NVL_Extrascharf(string null_oder_leer_oder_0_oder_nein, string WertDerWoDasNichtsErsetzt)
        {
            if (null_oder_leer_oder_0_oder_nein == null || null_oder_leer_oder_0_oder_nein == "" || null_oder_leer_oder_0_oder_nein == "0" || null_oder_leer_oder_0_oder_nein == "nein")
            {
                return null_oder_leer_oder_0_oder_nein = WertDerWoDasNichtsErsetzt;
            }
            else { return null_oder_leer_oder_0_oder_nein; }
        }

        //synchrone Ordneranlegenfunktion mit aktuellemdatum hinzugezogen
        public static string Ordneranlegen_mit_aktuellemDatum_und_Verfallsdatum(string aktuellerOrdner, string Tempordnername, string guidfuerordnernamen, int? TageBisZumVerfall)
        {

            // Makes sure there is a trailing backslash so the folder name is joined as a child
            // folder.
            if (!aktuellerOrdner.EndsWith(@"\"))
                aktuellerOrdner = aktuellerOrdner + @"\";


            //Tempordner festlegen
            string Temppfad = aktuellerOrdner + Tempordnername;

            //falls Ordner noch nicht existiert
            if (!Directory.Exists(Temppfad))
                Directory.CreateDirectory(Temppfad);


            // The dated folder has the form yyyy_mm_dd, with "__" plus the day count added when an
            // expiry is given.
            Datumsfunktionen Funktionensammlung = new Datumsfunktionen();
            string benötigterTempordnerunterordner;

            //wenn ich künftig ein Verfallsdatum mit angeben will
            if (TageBisZumVerfall == null)
            {
                //Unterordner festlegen (soll das heutige Datum enthalten, wenn Tempordner noch nicht existiert ,nur neuen Ordner anlegen mit unterordner und guid
                benötigterTempordnerunterordner = Temppfad + @"\" + Funktionensammlung.HoleHeutigesDatum_YYYY_MM_DD();
            }
            else
            {
                //ansonsten wird zusätzlich mit einem Suffix das Verfallsdatum festgelegt und dem Datum mit angegeben.
                benötigterTempordnerunterordner = Temppfad + @"\" + Funktionensammlung.HoleHeutigesDatum_YYYY_MM_DD() + "__" + TageBisZumVerfall.ToString();
            }

            //jetzt den Unterordner, falls nicht vorhanden anlegen
            if (!Directory.Exists(benötigterTempordnerunterordner))
            {
                // Only a failure here returns an empty string; a failure creating the top folder
                // or the guid folder throws instead.
                try
                {
                    //Ordner anlegen
                    Directory.CreateDirectory(benötigterTempordnerunterordner);
                }
                catch
                {
                    //leeren string ausgeben, da sonst der Rückgabeordner nicht aktuell angepasst wird
                    return "";
                }
            }

            //den eigentlichen Ordner gleich festlegen und anlegen(nicht benötigterTempordnerundeineguid sondern benötigterTempordnerunterordner !!!)
            benötigterTempordnerunterordner = benötigterTempordnerunterordner + @"\" + guidfuerordnernamen;
            // Returns the full path root\Tempordnername\date[__days]\guid, creating any part that
            // is missing.
            if (!Directory.Exists(benötigterTempordnerunterordner))
            {
                Directory.CreateDirectory(benötigterTempordnerunterordner);
            }



            //benötigten tempordner zurückerstatten
            return benötigterTempordnerunterordner;
        }

        /// <summary>
        /// Zippt Dateien aus der übergebenen List FileInfo und speichert sie unter FileInfo zipdatei je nachdem ob die Zieldateien
        /// vorher überschrieben werden oder ob das Zippen übersprungen werden soll
        /// </summary>
        /// <param name="zwischenspeicherdateien">List FileInfo der zu zippenden Dateien</param>
        /// <param name="zipdatei">FileInfo der Zieldatei</param>
        /// <param name="vorhandene_ueberschreiben">True -> Zieldatei löschen, False -> Zippen der List FileInfo einfach überspringen</param>
        /// <returns></returns>
        public static bool ZippeDateien(List<System.IO.FileInfo> zwischenspeicherdateien, System.IO.FileInfo zipdatei,bool vorhandene_ueberschreiben, out List<SYVELIO.Protokollierung.Ereignis> meldungsliste)
        {
            // Messages are collected in the out list in every case, so callers should read it even
            // when the result is true.
            meldungsliste = new List<Protokollierung.Ereignis>();
            meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "\r\n--------------------------------------------------", false, true, 1));
            meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Bereich Dokumente zippen beginnt ...", false, true, 2));
            meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "--------------------------------------------------", false, true, 1));

            //temporären Unterordner festlegen
            string tempunterorder;
            // This Guid is never used in the path; the staging folder is always called
            // "originale".
            Guid guidtempordner = Guid.NewGuid();
            string tempguid = guidtempordner.ToString();

            //prüfen, ob die Zieldatei bereits existiert
            if (System.IO.File.Exists(zipdatei.FullName))
            {
                //Zieldatei vorhanden

                //Zieldatei wird überschrieben

                if (vorhandene_ueberschreiben == true)
                {
                    //vorher wird aber die Zieldatei gelöscht

                    try
                    {
                        //versuch, die Datei zu löschen
                        zipdatei.Delete();
                    }
                    catch (Exception loeschfehler)
                    {
                        meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Datei " + zipdatei.FullName + " kann nicht gelöscht werden!" + "\r\n" + "-------------" + "\r\n" + loeschfehler));
                        return false;
                    }
                }
                else
                {
                    //wenn die Datei nicht gelöscht werden soll
                    meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Datei " + zipdatei.FullName + " existiert bereits, muss nicht mehr erstellt werden."));
                    //nichts machen
                    return true;
                }

            }

            //bevor etwas unternommen wird, einmal prüfen, ob alle Dateien in der List FileInfo exitieren
            foreach (System.IO.FileInfo prüfung in zwischenspeicherdateien)
            {
                //falls nur 1 Datei im List FileInfo FileInfo nicht exisitiert
                if (!prüfung.Exists)
                {
                    //false zurückgeben (abbruch)
                    meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Dateien können nicht gezippt werden, da Datei "  + "\r\n" + prüfung + "\r\nnicht existiert!",true, true,1));
                    return false;
                }
            }
            

            //Dateiname des zippfiles prüfen, bevor Dateien verschoben werden
            if(zipdatei.FullName.Contains("ZIP_PH1"))
            {
                meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Der Dateiname für die Zipdatei" + "\r\n" + "\r\n" + zipdatei + "\r\n" + "\r\n" + "enthält noch Platzhalter." + "\r\n" + "Diese müssen aber ersetzt werden!" + "\r\n" + "\r\n" + "Wurden dazu im Aufgaben-SQL die Felder ZIP_PH1 und ZIP_PH2 erzeugt/abgefragt?"));
                return false;
            }

            // The staging folder sits beside the zip target. Anything already in it also goes into
            // the archive.
            tempunterorder = zipdatei.DirectoryName + @"\originale";
         

            //Ordner anlegen falls nicht vorhanden
            if (!System.IO.Directory.Exists(tempunterorder)) 
            {
                try
                {
                    //Ordner anlegen
                    System.IO.Directory.CreateDirectory(tempunterorder);
                }
                catch (Exception e)
                {
                    meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beim Zippen der Dateien und beim Erstellen des Ordners " + "\r\n " + tempunterorder + "\r\n**************************\r\n\r\n" + e ));
                    return false;
                }
            }

            //auch die Dateien im List FileInfo müssen direkt woanders hingesichert werden
            try
            {
                // The source files are moved, not copied. If a file with the same name is already
                // staged, it is skipped and stays where it is.
                foreach(System.IO.FileInfo zwischenspeichera in zwischenspeicherdateien)
                {
                    if (!System.IO.File.Exists(tempunterorder + @"\" + zwischenspeichera.Name))
                    {
                        //an diese Stelle verschieben
                        System.IO.File.Move(zwischenspeichera.FullName, tempunterorder + @"\" + zwischenspeichera.Name);
                    }
                    
                }
            } catch (Exception e)
            {
                meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beim Zippen der Dateien bzw. beim Verschieben der Dateien in den Ordner "  + "\r\n " + tempunterorder + "\r\n**************************\r\n\r\n" + e));
                return false;
            }

            

            // Errors from here on are not caught and reach the caller.
            System.IO.Compression.ZipFile.CreateFromDirectory(tempunterorder, zipdatei.FullName);

            //Infodump
            meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "ZipFile.CreateFromDirectory(" + tempunterorder + "," + "\r\n" + zipdatei.FullName + ");"));


            //Ergebnis der gezippten Datei im Anhang-Ordner soll wieder weg sein, nur der gezippte Anhang darf noch vorhanden bleiben
            System.IO.Directory.Delete(tempunterorder, true);
            meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Directory.Delete((" + tempunterorder + ", true); war erfolgreich"));
            
            
            return true;
        }
    }
}
