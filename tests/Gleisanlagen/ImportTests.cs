// ImpGleisanlagen.ExNOr.Importiere(): Prüfblatt-Mappen aus den Unterordnern des Importverzeichnisses (cvUDV.mdb)
// über den Excel-Teil des Jet-Ersatzes lesen und über die Prozeduren EINFUEGE_* in das Schema OBVIRO_SACHINFO des
// Oracle-Ersatzes schreiben (011_ImpGleisanlagen/sql/Gleisanlagen.sql auf dem lokalen PostgreSQL, PGHOST/PGPORT/PGUSER).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using ImpGleisanlagen;
using Npgsql;
using Xunit;

namespace Tests.Gleisanlagen
{
    public class ImportTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body. The working folder is therefore
        /// already the current directory when cvUDV.mdb is created, which is where `ExNOr` later
        /// opens it.
        /// </summary>
        private readonly Arbeitsordner _ordner = new Arbeitsordner();

        /// <summary>
        /// Builds the connection string from PGHOST, PGPORT and PGUSER, with local defaults.
        /// `Pooling=false` ends the server session when a connection is closed, so no idle session
        /// is left open around the schema drops.
        /// </summary>
        private static string Server(string datenbank)
        {
            return "Host=" + (Environment.GetEnvironmentVariable("PGHOST") ?? "127.0.0.1") +
                   ";Port=" + (Environment.GetEnvironmentVariable("PGPORT") ?? "55432") +
                   ";Username=" + (Environment.GetEnvironmentVariable("PGUSER") ?? "postgres") + ";Pooling=false;Database=" + datenbank;
        }

        /// <summary>Die Datenbank, die der Oracle-Ersatz öffnet.</summary>
        private static string Oracle => Server(Environment.GetEnvironmentVariable("PGDATABASE") ?? "oracle");

        /// <summary>
        /// Creates the database "oracle" only if it is missing and PGDATABASE is not set. With
        /// PGDATABASE set, that database is assumed to exist.
        /// </summary>
        public ImportTests()
        {
            using (var c = new NpgsqlConnection(Server("postgres")))
            {
                c.Open();
                if (new NpgsqlCommand("SELECT 1 FROM pg_database WHERE datname = 'oracle'", c).ExecuteScalar() == null && Environment.GetEnvironmentVariable("PGDATABASE") == null)
                    new NpgsqlCommand("CREATE DATABASE oracle", c).ExecuteNonQuery();
            }
            // Walks up from the binaries' folder until a parent contains 011_ImpGleisanlagen, then
            // reads its SQL script.
            var wurzel = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(wurzel.FullName, "011_ImpGleisanlagen")))
                wurzel = wurzel.Parent;
            string skript = File.ReadAllText(Path.Combine(wurzel.FullName, "011_ImpGleisanlagen", "sql", "Gleisanlagen.sql"));
            // Drop and script run as one command, so every test starts with a fresh schema and
            // fresh sequences. The asserted ids, such as 2 for the first measurement and 3 for the
            // second, rely on this.
            Sql("DROP SCHEMA IF EXISTS obviro_sachinfo CASCADE;\n" + skript);

            // `Pruefblatt` writes the workbooks into the subfolder "Weiche 4711" below this import
            // folder.
            string import = Path.Combine(_ordner.Pfad, "Import");
            Directory.CreateDirectory(Path.Combine(import, "Weiche 4711"));
            // The directory parameter ends with "/". The data source OBVIRO_SACHINFO.NET uses
            // provider ODP, whose template gets its ^-placeholders from that row.
            Arbeitsordner.MdbAnlegen(Path.Combine(_ordner.Pfad, "cvUDV.mdb"), new[]
            {
                "CREATE TABLE T_ALLGEMEINE_PARAMETER (Name TEXT(255), Wert TEXT(255))",
                "CREATE TABLE T_Daten_Quellen (Name TEXT(100), Datenquelle TEXT(100), Anmeldename TEXT(100), Kennwort TEXT(100), Provider TEXT(100))",
                "CREATE TABLE T_Daten_Provider (Name TEXT(100), Verbindungsstring TEXT(255))",
                "INSERT INTO T_ALLGEMEINE_PARAMETER (Name, Wert) VALUES ('Gleisanlagen > ExcelImport > Verzeichnis', '" + import + "/')",
                "INSERT INTO T_Daten_Quellen (Name, Datenquelle, Anmeldename, Kennwort, Provider) VALUES ('OBVIRO_SACHINFO.NET', 'ORCL', 'OBVIRO_SACHINFO', 'kennwort', 'ODP')",
                "INSERT INTO T_Daten_Provider (Name, Verbindungsstring) VALUES ('ODP', 'Data Source=^Datenquelle;User Id=^Anmeldename;Password=^Kennwort')"
            });
        }

        /// <summary>
        /// First restores the previous working directory and culture and deletes the folder, then
        /// drops the schema the test wrote into.
        /// </summary>
        public void Dispose()
        {
            _ordner.Dispose();
            Sql("DROP SCHEMA IF EXISTS obviro_sachinfo CASCADE");
        }

        private static void Sql(string sql)
        {
            using (var c = new NpgsqlConnection(Oracle))
            {
                c.Open();
                new NpgsqlCommand(sql, c).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Each row becomes an array of its column values in order. PostgreSQL numeric columns come
        /// back as decimal, which is why the assertions use values such as 2m.
        /// </summary>
        private static List<object[]> Zeilen(string sql)
        {
            var zeilen = new List<object[]>();
            using (var c = new NpgsqlConnection(Oracle))
            {
                c.Open();
                using (var r = new NpgsqlCommand(sql, c).ExecuteReader())
                    while (r.Read())
                    {
                        var z = new object[r.FieldCount];
                        r.GetValues(z);
                        zeilen.Add(z);
                    }
            }
            return zeilen;
        }

        /// <summary>Prüfblatt einer Weiche (xlsx-Inhalt unter dem Namen, den die Mappen im Importordner haben).</summary>
        private void Pruefblatt(string dateiname, bool mitMesspunkten = true, Action<XLWorkbook> aendern = null)
        {
            // Builds the sheets Info, Messpunkte (optional), Querhöhe and Zungenprüfungen. It then
            // lets `aendern` overwrite cells and saves the workbook as xlsx under the given name,
            // even when that name ends in ".XLS" or ".xls".
            using (var mappe = new XLWorkbook())
            {
                var info = mappe.AddWorksheet("Info");
                Zeile(info, 1, "Weichenprüfung");
                // Row 2 holds the switch number, the type and the sheet title. Row 6 holds the
                // handover timestamp in the form "dd.MM.yyyy - HH:mm:ss", followed by the checker,
                // the person measuring and the device.
                Zeile(info, 2, "Weiche", "W 4711", "Typ", "EW 49-300-1:9", "Prüfblatt Weiche W 4711");
                Zeile(info, 3, "Bezirk", "Rangierbahnhof Mainzer Straße");
                Zeile(info, 5, "Übergabe", "Datum/Uhrzeit", "Prüfer", "Messender", "Messgerät");
                Zeile(info, 6, "", "13.12.2010 - 12:12:22", "Meier", "Schulz", "SM 1");
                if (mitMesspunkten)
                {
                    // Three points with set value, four tolerance bounds, measured value and
                    // exceedance. MP 2 deviates from 1435 by 6.5 and is marked "Tol1".
                    var mp = mappe.AddWorksheet("Messpunkte");
                    Zeile(mp, 1, "Messpunkte");
                    Zeile(mp, 2, "Bezeichnung", "Sollwert", "Tol1-", "Tol1+", "Tol2-", "Tol2+", "Messwert", "Überschreitung");
                    Zeile(mp, 3, "MP 1", 1435, -3, 5, -5, 10, 1437, "nein");
                    Zeile(mp, 4, "MP 2", 1435, -3, 5, -5, 10, 1441.5, "Tol1");
                    Zeile(mp, 5, "MP 3", 41, -1, 1, -2, 2, 40.5, "nein");
                }
                var qh = mappe.AddWorksheet("Querhöhe");
                Zeile(qh, 1, "Bezeichnung", "Sollwert", "Tol1-", "Tol1+", "Tol2-", "Tol2+", "Messwert", "Überschreitung", "Bemerkung");
                Zeile(qh, 2, "QH 1", 0, -2, 2, -4, 4, -2.5, "Tol1");
                var zup = mappe.AddWorksheet("Zungenprüfungen");
                Zeile(zup, 1, "Bezeichnung", "Kontrollkriterium", "Sollwert", "Tol1", "Tol2", "Info", "Messwert", "Überschreitung");
                Zeile(zup, 2, "Zunge links", "Anlage", 0, 1, 2, "Spitze", "anliegend", "nein");
                aendern?.Invoke(mappe);
                using (var datenstrom = File.Create(Path.Combine(_ordner.Pfad, "Import", "Weiche 4711", dateiname)))
                    mappe.SaveAs(datenstrom);
            }
        }

        /// <summary>
        /// Strings are stored as text cells, so that values like the timestamp or "n. g." are not
        /// converted. All other values become doubles, converted with the invariant culture.
        /// Columns are 1-based, hence i + 1.
        /// </summary>
        private static void Zeile(IXLWorksheet blatt, int zeile, params object[] werte)
        {
            for (int i = 0; i < werte.Length; i++)
            {
                if (werte[i] is string s)
                {
                    blatt.Cell(zeile, i + 1).DataType = XLDataType.Text;
                    blatt.Cell(zeile, i + 1).SetValue(s);
                }
                else
                    blatt.Cell(zeile, i + 1).Value = Convert.ToDouble(werte[i], CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Uses a new `ExNOr` for each call. `ok` is captured by the lambda and set when
        /// `Importiere` returns, while the modal messages are closed and collected.
        /// </summary>
        private (bool ok, ExNOr import, List<string> meldungen) Importieren()
        {
            var import = new ExNOr();
            bool ok = false;
            var meldungen = Arbeitsordner.MeldungenSchliessend(() => ok = import.Importiere());
            return (ok, import, meldungen);
        }

        [Fact]
        public void PruefblattWirdNachOracleGeschrieben()
        {
            Pruefblatt("4711.XLS");

            var (ok, import, meldungen) = Importieren();

            Assert.True(ok, string.Join("\n", meldungen));
            Assert.Empty(meldungen);
            Assert.Empty(import.Meldungsliste);
            // Joins the measurement to its facility and to three selection-field lookups, for
            // district, checker and device. `Single` also asserts that exactly one measurement
            // exists.
            var messung = Zeilen("SELECT m.id, a.nummer, a.typ, b.wert, m.pruefblattbezeichnung, m.datum_uebernahme, p.wert, g.wert " +
                                 "FROM obviro_sachinfo.t_gleise_messungen m JOIN obviro_sachinfo.t_gleise_anlagen a ON a.id = m.id_anlage " +
                                 "JOIN obviro_sachinfo.t_gleise_auswahlfelder b ON b.thema = 'Gleise > Bezirke' AND b.schluessel = a.schl_bezirk " +
                                 "JOIN obviro_sachinfo.t_gleise_auswahlfelder p ON p.thema = 'Gleise > Pruefer' AND p.schluessel = m.pruefender " +
                                 "JOIN obviro_sachinfo.t_gleise_auswahlfelder g ON g.thema = 'Gleise > Messgerät' AND g.schluessel = m.messgeraet").Single();
            // The district is stored as "Mainzer Straße" without the leading word from the sheet,
            // and the sheet title loses its leading word too. The timestamp "13.12.2010 -
            // 12:12:22" becomes a `DateTime`.
            Assert.Equal(new object[] { 2m, "W 4711", "EW 49-300-1:9", "Mainzer Straße", "Weiche W 4711", new DateTime(2010, 12, 13, 12, 12, 22), "Meier", "SM 1" }, messung);
            var punkte = Zeilen("SELECT bezeichnung, soll, gw1m, gw2p, messwert, ueberschreitung, delta_vorige FROM obviro_sachinfo.t_gleise_messpunkte WHERE id_mess = 2 ORDER BY id");
            Assert.Equal(new[] { "MP 1", "MP 2", "MP 3" }, punkte.Select(z => z[0]));
            // The row for MP 2 shows the set value, the lower Tol1 bound, the upper Tol2 bound,
            // the measured value and the exceedance. No jump is stored, because the file name is a
            // plain number.
            Assert.Equal(new object[] { "MP 2", 1435m, -3m, 10m, 1441.5m, "Tol1", DBNull.Value }, punkte[1]);
            Assert.Equal(new object[] { "QH 1", -2.5m, "Tol1" }, Zeilen("SELECT bezeichnung, messwert, ueberschreitung FROM obviro_sachinfo.t_gleise_qh WHERE id_mess = 2").Single());
            // Der Dateiname ist eine Zahl: die Zungenprüfungen werden gelesen
            Assert.Equal(new object[] { "Zunge links", "Anlage", 2m, "anliegend" }, Zeilen("SELECT bezeichnung, relation, gw2, messwert FROM obviro_sachinfo.t_gleise_zup WHERE id_mess = 2").Single());
        }

        [Fact]
        public void BuchstabeImDateinamenBerechnetSprungUndUebergehtZungenpruefung()
        {
            // The letter in "4711a" switches the import to computing jumps and skipping the tongue
            // checks.
            Pruefblatt("4711a.XLS");

            var (ok, import, meldungen) = Importieren();

            Assert.True(ok, string.Join("\n", meldungen));
            // Abweichung Soll - Messwert: -2, -6,5, +0,5: nur beim Vorzeichenwechsel die Summe der Beträge
            var deltas = Zeilen("SELECT delta_vorige FROM obviro_sachinfo.t_gleise_messpunkte ORDER BY id").Select(z => z[0]).ToList();
            // With deviations of −2, −6.5 and +0.5, the first point has no predecessor and the
            // second keeps the same sign, so both stay null. The third changes sign, giving 6.5 +
            // 0.5 = 7.
            Assert.Equal(new object[] { DBNull.Value, DBNull.Value, 7m }, deltas);
            Assert.Empty(Zeilen("SELECT id FROM obviro_sachinfo.t_gleise_zup"));
        }

        [Fact]
        public void MappeOhneBlattMesspunkteWirdGemeldet()
        {
            // Without the Messpunkte sheet, only Info, Querhöhe and Zungenprüfungen exist.
            Pruefblatt("4711.XLS", mitMesspunkten: false);

            var (ok, import, meldungen) = Importieren();

            // Das fehlende Blatt wird gemeldet, die übrigen Daten der Mappe werden geschrieben
            Assert.True(ok, string.Join("\n", meldungen));
            // The missing sheet shows up in `Meldungsliste`, not as a modal message, and the
            // import still returns true.
            Assert.Contains(import.Meldungsliste, m => m.StartsWith("Tabelle 'Messpunkte' von 4711.XLS ist leer oder nicht lesbar."));
            Assert.Empty(Zeilen("SELECT id FROM obviro_sachinfo.t_gleise_messpunkte"));
            Assert.Single(Zeilen("SELECT id FROM obviro_sachinfo.t_gleise_messungen"));
            Assert.Single(Zeilen("SELECT id FROM obviro_sachinfo.t_gleise_qh"));
        }

        [Fact]
        public void KleingeschriebeneEndungLiestZungenpruefungOhneSprung()
        {
            // The lowercase extension checks that the name is judged as a number regardless of the
            // extension's case.
            Pruefblatt("4711.xls");

            var (ok, import, meldungen) = Importieren();

            Assert.True(ok, string.Join("\n", meldungen));
            // Auch mit ".xls" ist der Dateiname eine Zahl: Zungenprüfung gelesen, keine Sprünge berechnet
            Assert.Single(Zeilen("SELECT id FROM obviro_sachinfo.t_gleise_zup"));
            Assert.Equal(new object[] { DBNull.Value, DBNull.Value, DBNull.Value }, Zeilen("SELECT delta_vorige FROM obviro_sachinfo.t_gleise_messpunkte ORDER BY id").Select(z => z[0]));
        }

        [Fact]
        public void ErneuterImportSchreibtPunkteZurNeuenMessung()
        {
            Pruefblatt("4711.XLS");
            // The first run creates measurement 2. The second run below must create measurement 3
            // for the same handover.
            Assert.True(Importieren().ok);

            var (ok, import, meldungen) = Importieren();

            Assert.True(ok, string.Join("\n", meldungen));
            // Zwei Messungen derselben Übergabe, jede mit ihren eigenen Punkten
            Assert.Equal(new object[] { 2m, 3m }, Zeilen("SELECT id FROM obviro_sachinfo.t_gleise_messungen ORDER BY id").Select(z => z[0]));
            // Each measurement gets its own three points: 2, 2, 2 for the first and 3, 3, 3 for
            // the second.
            Assert.Equal(new object[] { 2m, 2m, 2m, 3m, 3m, 3m }, Zeilen("SELECT id_mess FROM obviro_sachinfo.t_gleise_messpunkte ORDER BY id").Select(z => z[0]));
            Assert.Equal(new object[] { 3m }, Zeilen("SELECT id_mess FROM obviro_sachinfo.t_gleise_zup WHERE id_mess = 3").Select(z => z[0]));
        }

        [Fact]
        public void PrueferIstAuchMessender()
        {
            // Rewrites row 6 so that the checker and the person measuring are the same name.
            Pruefblatt("4711.XLS", aendern: m => Zeile(m.Worksheet("Info"), 6, "", "13.12.2010 - 12:12:22", "Meier", "Meier", "SM 1"));

            var (ok, import, meldungen) = Importieren();

            Assert.True(ok, string.Join("\n", meldungen));
            Assert.Empty(meldungen);
            // Both lookups, for checker and for person measuring, must resolve to the same name,
            // without any dialog.
            Assert.Equal(new object[] { "Meier", "Meier" }, Zeilen("SELECT p.wert, s.wert FROM obviro_sachinfo.t_gleise_messungen m " +
                                                                   "JOIN obviro_sachinfo.t_gleise_auswahlfelder p ON p.thema = 'Gleise > Pruefer' AND p.schluessel = m.pruefender " +
                                                                   "JOIN obviro_sachinfo.t_gleise_auswahlfelder s ON s.thema = 'Gleise > Messender' AND s.schluessel = m.messender").Single());
        }

        [Fact]
        public void InfoblattMitMehrAlsZehnZeilen()
        {
            Pruefblatt("4711.XLS", aendern: m => Zeile(m.Worksheet("Info"), 12, "Bemerkung", "Zunge links nachgestellt"));

            var (ok, import, meldungen) = Importieren();

            Assert.True(ok, string.Join("\n", meldungen));
            Assert.Equal(new object[] { "W 4711" }, Zeilen("SELECT a.nummer FROM obviro_sachinfo.t_gleise_messungen m JOIN obviro_sachinfo.t_gleise_anlagen a ON a.id = m.id_anlage").Single());
        }

        [Fact]
        public void AbbruchStehtImProtokoll()
        {
            // Replaces the set value of the tongue check with the text "n. g.". The import then
            // finds no usable tongue-check points and aborts.
            Pruefblatt("4711.XLS", aendern: m => Zeile(m.Worksheet("Zungenprüfungen"), 2, "Zunge links", "Anlage", "n. g.", 1, 2, "Spitze", "anliegend", "nein"));

            var (ok, import, meldungen) = Importieren();

            Assert.False(ok);
            Assert.Contains(meldungen, m => m.Contains("gibt es keine Zungenprüfungspunkte."));
            // The abort is also written to the log file in the working folder, which the import
            // creates there.
            Assert.Contains("FEHLERMELDUNG - PROGRAMM-ABBRUCH!", File.ReadAllText(Path.Combine(_ordner.Pfad, "Gleise_Einlesen_Protokoll.txt")));
        }
    }
}
