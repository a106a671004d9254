// Beispiel zu 011_ImpGleisanlagen: legt in einem Arbeitsordner die cvUDV.mdb (Importverzeichnis, Datenquelle
// OBVIRO_SACHINFO) und eine kleine Prüfblatt-Mappe einer Weiche an, richtet das Schema OBVIRO_SACHINFO aus
// sql/Gleisanlagen.sql auf dem Oracle-Ersatz (PostgreSQL, PGHOST/PGPORT/PGUSER) neu ein und importiert die Mappe mit
// ExNOr.Importiere(). Aufruf: ImpGleisanlagen.Beispiel.exe [Arbeitsordner]
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using ClosedXML.Excel;
using Npgsql;
using SYVELIO;

namespace ImpGleisanlagen.Beispiel
{
    /// <summary>
    /// Prepares a working folder, a parameter database, a database schema and one inspection
    /// workbook, then runs ExNOr.Importiere() and prints what ended up in the tables.
    /// </summary>
    internal static class Programm
    {
        /// <summary>
        /// Puts the main thread in a single-threaded COM apartment, which the ADOX catalog created
        /// in ParameterMdbAnlegen runs in.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            // Das Programm läuft auf deutschen Rechnern: Datums- und Zahlentexte der Mappe in deutscher Form
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");

            // The path is made absolute because the current directory is changed later; without an
            // argument a fixed folder under the temp path is used.
            string ordner = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "gleisanlagen_beispiel"));
            // The whole folder, including any earlier protocol, is deleted, so each run starts
            // empty.
            if (Directory.Exists(ordner))
            {
                Directory.Delete(ordner, true);
            }
            string importOrdner = Path.Combine(ordner, "Import");
            // CreateDirectory also creates the Import folder above "Weiche 4711".
            Directory.CreateDirectory(Path.Combine(importOrdner, "Weiche 4711"));

            // The script is read from the program directory, not the working folder. Schema,
            // parameter database and workbook must all exist before Importiere() runs.
            SchemaEinrichten(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Gleisanlagen.sql")));
            // A trailing separator is appended, e.g. "…\Import" becomes "…\Import\", so the stored
            // value names a directory.
            ParameterMdbAnlegen(Path.Combine(ordner, "cvUDV.mdb"), importOrdner + Path.DirectorySeparatorChar);
            // The file name 4711 is numeric, so per the method's description the Zungenprüfungen
            // sheet is read as well.
            PruefblattAnlegen(Path.Combine(importOrdner, "Weiche 4711", "4711.XLS"));

            // ExNOr liest die cvUDV.mdb und schreibt sein Protokoll im Arbeitsverzeichnis
            Environment.CurrentDirectory = ordner;
            ExNOr import = new ExNOr();
            // The result of Importiere() also decides the exit code at the end.
            bool ok = import.Importiere();
            Console.WriteLine();
            Console.WriteLine("Importiere(): " + ok);
            foreach (string meldung in import.Meldungsliste)
            {
                Console.WriteLine("Meldung: " + meldung);
            }

            // These connection values match the data source and provider rows written into
            // cvUDV.mdb.
            Datenbankfunktionen.Orcl orcl = new Datenbankfunktionen.Orcl("Data Source=ORCL;User Id=OBVIRO_SACHINFO;Password=kennwort");
            foreach (string tabelle in new[] { "T_GLEISE_ANLAGEN", "T_GLEISE_MESSUNGEN", "T_GLEISE_MESSPUNKTE", "T_GLEISE_QH", "T_GLEISE_ZUP", "T_GLEISE_AUSWAHLFELDER" })
            {
                // The key column here is ANZAHL, so the count itself is the dictionary's single
                // key, which Keys.First() reads.
                orcl.Abfrage(tabelle, "SELECT COUNT(*) AS ANZAHL FROM " + tabelle, "ANZAHL");
                Console.WriteLine("{0,-24} {1} Zeilen", tabelle, orcl.AbfragenDict[tabelle].Keys.First());
            }
            // The LEFT JOIN keeps measurements whose district key has no entry in the selection
            // table; BEZIRK then stays empty.
            orcl.Abfrage("Messung", "SELECT m.ID, a.NUMMER, a.TYP, b.WERT AS BEZIRK, m.PRUEFBLATTBEZEICHNUNG, TO_CHAR(m.DATUM_UEBERNAHME, 'DD.MM.YYYY HH24:MI:SS') AS DATUM " +
                                    "FROM T_GLEISE_MESSUNGEN m JOIN T_GLEISE_ANLAGEN a ON a.ID = m.ID_ANLAGE " +
                                    "LEFT JOIN T_GLEISE_AUSWAHLFELDER b ON b.THEMA = 'Gleise > Bezirke' AND b.SCHLUESSEL = a.SCHL_BEZIRK", "ID");
            foreach (var zeile in orcl.AbfragenDict["Messung"].Values)
            {
                Console.WriteLine("Messung {0}: Weiche {1} ({2}), {3}, \"{4}\", übergeben {5}", zeile["ID"], zeile["NUMMER"], zeile["TYP"], zeile["BEZIRK"], zeile["PRUEFBLATTBEZEICHNUNG"], zeile["DATUM"]);
            }
            orcl.VerbSchliessen();
            Console.WriteLine("Protokoll: " + Path.Combine(ordner, "Gleise_Einlesen_Protokoll.txt"));
            // Exit code 0 on success, 1 otherwise.
            return ok ? 0 : 1;
        }

        /// <summary>Das Schema OBVIRO_SACHINFO auf dem PostgreSQL-Server des Oracle-Ersatzes neu anlegen.</summary>
        private static void SchemaEinrichten(string skript)
        {
            // Connects to the "postgres" database first, because the target database may not exist
            // yet. Pooling is off, so each close really ends the session.
            var server = new NpgsqlConnectionStringBuilder
            {
                Host = Umgebung("PGHOST", "127.0.0.1"),
                Port = int.Parse(Umgebung("PGPORT", "55432")),
                Username = Umgebung("PGUSER", "postgres"),
                Database = "postgres",
                Pooling = false
            };
            string datenbank = Umgebung("PGDATABASE", "oracle");
            using (var c = new NpgsqlConnection(server.ConnectionString))
            {
                c.Open();
                // The existence check uses a parameter; CREATE DATABASE takes the name only as a
                // quoted identifier, and only when the check finds no row.
                using (var cmd = new NpgsqlCommand("SELECT 1 FROM pg_database WHERE datname = @n", c))
                {
                    cmd.Parameters.AddWithValue("n", datenbank);
                    if (cmd.ExecuteScalar() == null)
                    {
                        new NpgsqlCommand("CREATE DATABASE \"" + datenbank + "\"", c).ExecuteNonQuery();
                    }
                }
            }
            // Reconnects, this time to the target database.
            server.Database = datenbank;
            using (var c = new NpgsqlConnection(server.ConnectionString))
            {
                c.Open();
                // The unquoted OBVIRO_SACHINFO folds to lower case in PostgreSQL, so dropping
                // obviro_sachinfo with CASCADE removes every earlier object of the schema before
                // the script recreates it.
                new NpgsqlCommand("DROP SCHEMA IF EXISTS obviro_sachinfo CASCADE;\n" + skript, c).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// An empty variable counts as unset, so the default is used.
        /// </summary>
        private static string Umgebung(string name, string vorgabe)
        {
            string wert = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(wert) ? vorgabe : wert;
        }

        /// <summary>cvUDV.mdb mit dem Importverzeichnis und der Oracle-Datenquelle OBVIRO_SACHINFO (wie ExNOr sie liest).</summary>
        private static void ParameterMdbAnlegen(string datei, string importOrdner)
        {
            OleDbDienste.GibJetOleDbProvider(out string provider);
            var katalog = new ADOX.CatalogClass();
            katalog.Create(provider + ";Data Source=" + datei + ";Jet OLEDB:Engine Type=5");
            ((ADODB.Connection)katalog.ActiveConnection).Close();
            // The catalog's connection is closed and released before the same file is opened again
            // over OLE DB.
            katalog.ActiveConnection = null;

            using (var c = new OleDbConnection(provider + ";Data Source=" + datei))
            {
                c.Open();
                // The provider row's connection string holds ^-marked fields named like the
                // columns of T_Daten_Quellen; with the row inserted here they resolve to the same
                // values used with Orcl above.
                foreach (string sql in new[]
                {
                    "CREATE TABLE T_ALLGEMEINE_PARAMETER (Name TEXT(255), Wert TEXT(255))",
                    "CREATE TABLE T_Daten_Quellen (Name TEXT(100), Datenquelle TEXT(100), Anmeldename TEXT(100), Kennwort TEXT(100), Provider TEXT(100))",
                    "CREATE TABLE T_Daten_Provider (Name TEXT(100), Verbindungsstring TEXT(255))",
                    "INSERT INTO T_Daten_Quellen (Name, Datenquelle, Anmeldename, Kennwort, Provider) VALUES ('OBVIRO_SACHINFO.NET', 'ORCL', 'OBVIRO_SACHINFO', 'kennwort', 'Oracle ODP.NET')",
                    "INSERT INTO T_Daten_Provider (Name, Verbindungsstring) VALUES ('Oracle ODP.NET', 'Data Source=^Datenquelle;User Id=^Anmeldename;Password=^Kennwort')"
                })
                {
                    new OleDbCommand(sql, c).ExecuteNonQuery();
                }
                // OLE DB binds ? placeholders by position, so the order of AddWithValue calls
                // matters and the names do not.
                var einfuegen = new OleDbCommand("INSERT INTO T_ALLGEMEINE_PARAMETER (Name, Wert) VALUES (?, ?)", c);
                einfuegen.Parameters.AddWithValue("Name", "Gleisanlagen > ExcelImport > Verzeichnis");
                einfuegen.Parameters.AddWithValue("Wert", importOrdner);
                einfuegen.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Prüfblatt einer Weiche mit den vier Blättern, die ExNOr liest (ohne Kopfzeilen-Namen, Spalten F1, F2, …).
        /// Der Dateiname ist eine Zahl, also werden auch die Zungenprüfungen gelesen.
        /// </summary>
        private static void PruefblattAnlegen(string datei)
        {
            using (var mappe = new XLWorkbook())
            {
                var info = mappe.AddWorksheet("Info");
                Zeile(info, 1, "Weichenprüfung");
                Zeile(info, 2, "Weiche", "W 4711", "Typ", "EW 49-300-1:9", "Prüfblatt Weiche W 4711");
                Zeile(info, 3, "Bezirk", "Einfahrgruppe Nord");
                Zeile(info, 5, "Übergabe", "Datum/Uhrzeit", "Prüfer", "Messender", "Messgerät");
                // The date is a German-format string; Zeile stores every string as text.
                Zeile(info, 6, "", "13.12.2010 - 12:12:22", "Meier", "Schulz", "Spurmessgerät SM 1");

                var mp = mappe.AddWorksheet("Messpunkte");
                Zeile(mp, 1, "Messpunkte");
                Zeile(mp, 2, "Bezeichnung", "Sollwert", "Tol1-", "Tol1+", "Tol2-", "Tol2+", "Messwert", "Überschreitung");
                Zeile(mp, 3, "Spurweite MP 1", 1435, -3, 5, -5, 10, 1437, "nein");
                // The values reach the cells as doubles, e.g. 1441.5 keeps its fraction.
                Zeile(mp, 4, "Spurweite MP 2", 1435, -3, 5, -5, 10, 1441.5, "Tol1");
                Zeile(mp, 5, "Rillenweite MP 3", 41, -1, 1, -2, 2, 40.5, "nein");

                var qh = mappe.AddWorksheet("Querhöhe");
                Zeile(qh, 1, "Bezeichnung", "Sollwert", "Tol1-", "Tol1+", "Tol2-", "Tol2+", "Messwert", "Überschreitung", "Bemerkung");
                Zeile(qh, 2, "QH 1", 0, -2, 2, -4, 4, 1, "nein");
                Zeile(qh, 3, "QH 2", 0, -2, 2, -4, 4, -2.5, "Tol1");

                var zup = mappe.AddWorksheet("Zungenprüfungen");
                Zeile(zup, 1, "Bezeichnung", "Kontrollkriterium", "Sollwert", "Tol1", "Tol2", "Info", "Messwert", "Überschreitung");
                Zeile(zup, 2, "Zunge links", "Anlage an Backenschiene", 0, 1, 2, "Spitze", "anliegend", "nein");
                Zeile(zup, 3, "Zunge rechts", "Anlage an Backenschiene", 0, 1, 2, "Spitze", "anliegend", "nein");

                // Inhalt xlsx unter dem Namen .XLS, wie die Mappen des Importordners heißen
                using (var datenstrom = File.Create(datei))
                {
                    mappe.SaveAs(datenstrom);
                }
            }
        }

        /// <summary>
        /// Writes the values from column 1 onward. Strings become text cells; every other value is
        /// converted to double with the invariant culture, so the de-DE thread culture does not
        /// affect it (1435 becomes 1435.0).
        /// </summary>
        private static void Zeile(IXLWorksheet blatt, int zeile, params object[] werte)
        {
            for (int i = 0; i < werte.Length; i++)
            {
                if (werte[i] is string s)
                {
                    // The cell is marked as text before its value is set.
                    blatt.Cell(zeile, i + 1).DataType = XLDataType.Text;
                    blatt.Cell(zeile, i + 1).SetValue(s);
                }
                else
                {
                    blatt.Cell(zeile, i + 1).Value = Convert.ToDouble(werte[i], CultureInfo.InvariantCulture);
                }
            }
        }
    }
}
