// Rückbau-Export (PrjRückbau.DatenExport) mit der Gebäudeauswahl des Hauptprogramms (FormPrjRückbauImport): Hauptdaten
// in Oracle (Ersatz über den lokalen PostgreSQL-Server, eigenes Schema je Test), Dokumentenverwaltung als .mdb.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace Tests.Berichte
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every fact gets its own temporary folder and
    /// its own database user and schema, and `Dispose` removes both.
    /// </summary>
    public class RueckbauExportTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without dashes, so the folder name is unique per
        /// instance.
        /// </summary>
        private readonly string _ordner = Path.Combine(Path.GetTempPath(), "syneVoRueckbau_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Prefix plus the first 10 hex digits in upper case. The same name is the login for every
        /// connection and the schema dropped in `Dispose`.
        /// </summary>
        private readonly string _benutzer = "T_RUECK_" + Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant();

        /// <summary>
        /// The data-source row written into the parameter database uses the same data source, user
        /// and password, so the program under test reaches the same schema as this helper.
        /// </summary>
        private string Verbindungsstring
        {
            get { return "Data Source=ORCL;User Id=" + _benutzer + ";Password=kennwort"; }
        }

        public RueckbauExportTests()
        {
            // Created up front because the test writes the document files into this folder before
            // the export runs.
            Directory.CreateDirectory(Path.Combine(_ordner, "Dokumente"));
        }

        /// <summary>
        /// Drops the test user's schema with everything in it, then deletes the folder. An
        /// `IOException`, e.g. from a file still locked, is ignored so that cleanup does not fail
        /// the test.
        /// </summary>
        public void Dispose()
        {
            using (OracleConnection c = new OracleConnection(Verbindungsstring))
            {
                c.Open();
                OracleCommand cmd = c.CreateCommand();
                cmd.CommandText = "DROP SCHEMA " + _benutzer + " CASCADE";
                cmd.ExecuteNonQuery();
            }
            try { Directory.Delete(_ordner, true); } catch (IOException) { }
        }

        /// <summary>
        /// Runs the statements in the given order over one connection, each as a separate non-query
        /// command.
        /// </summary>
        private void Oracle(params string[] anweisungen)
        {
            using (OracleConnection c = new OracleConnection(Verbindungsstring))
            {
                c.Open();
                foreach (string sql in anweisungen)
                {
                    OracleCommand cmd = c.CreateCommand();
                    cmd.CommandText = sql;
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Searches upward from the test binaries' folder to the root and returns the first
        /// syneVo.sql found. If none exists, it throws `FileNotFoundException`.
        /// </summary>
        private static string SchemaSkript()
        {
            for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
            {
                string pfad = Path.Combine(d.FullName, "007_syneVo", "Datenbank", "syneVo.sql");
                if (File.Exists(pfad)) return File.ReadAllText(pfad);
            }
            throw new FileNotFoundException("007_syneVo/Datenbank/syneVo.sql");
        }

        [Fact]
        public void ExportPacktDieDokumenteDesGewaehltenGebaeudes()
        {
            // Sets up the selection field for project partners, the exchange table, and one
            // property with two buildings. The SAP numbers G1 and G2 are what `Dialoge` matches in
            // the building tree.
            Oracle("CREATE TABLE TVWG_AUSWAHLFELDER (THEMA VARCHAR2(255), WERT VARCHAR2(255))",
                   "INSERT INTO TVWG_AUSWAHLFELDER VALUES ('Verwaltung > Projektpartner', 'Partner A')",
                   "CREATE TABLE T_VWG_DATENAUSTAUSCH (ID_GEBAEUDE VARCHAR2(38), PROJEKTPARTNER VARCHAR2(255), AUSGECHECKT_AM DATE, EINGECHECKT_AM DATE, BEMERKUNGEN VARCHAR2(255))",
                   "CREATE TABLE T_LIEGENSCHAFTEN (ID_GUID VARCHAR2(38), BEZEICHNUNG VARCHAR2(255), PIN VARCHAR2(50))",
                   "CREATE TABLE T_GEBAEUDE (ID_GUID VARCHAR2(38), ID_LIEGENSCHAFT VARCHAR2(38), NUMMER VARCHAR2(20), BEZEICHNUNG VARCHAR2(255), SAP_NUMMER VARCHAR2(50))",
                   "INSERT INTO T_LIEGENSCHAFTEN VALUES ('L-1', 'Südkaserne', 'L1')",
                   "INSERT INTO T_GEBAEUDE VALUES ('G-1', 'L-1', '1', 'Wache', 'G1')",
                   "INSERT INTO T_GEBAEUDE VALUES ('G-2', 'L-1', '10', 'Halle', 'G2')");

            // Document management with three documents keyed by their path: one under building G1,
            // one on property level only, and one under building G2.
            string doku = Path.Combine(_ordner, "cvDokuVwg.mdb");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(doku,
                "CREATE TABLE T_Parameter_Allgemein (ParaName TEXT(255), ParaWert TEXT(255), Bemerkung TEXT(255));\n" +
                "INSERT INTO T_Parameter_Allgemein VALUES ('Parameter > Version', '4', '');\n" +
                "CREATE TABLE T_Dokumente (DokuId COUNTER PRIMARY KEY, DateiName TEXT(255), UDVBezeichnerPfad MEMO, SERVERSEITIG_VORHANDEN YESNO);\n" +
                "INSERT INTO T_Dokumente (DateiName, UDVBezeichnerPfad, SERVERSEITIG_VORHANDEN) VALUES ('wache.jpg', '[Liegenschaft: L1] > [Gebäude: G1] > [Foto: 1]', FALSE);\n" +
                "INSERT INTO T_Dokumente (DateiName, UDVBezeichnerPfad, SERVERSEITIG_VORHANDEN) VALUES ('plan.pdf', '[Liegenschaft: L1]', FALSE);\n" +
                "INSERT INTO T_Dokumente (DateiName, UDVBezeichnerPfad, SERVERSEITIG_VORHANDEN) VALUES ('halle.jpg', '[Liegenschaft: L1] > [Gebäude: G2] > [Foto: 1]', FALSE);\n");
            // Each file's content is its own name, so the files exist for the export to pack.
            foreach (string datei in new[] { "wache.jpg", "plan.pdf", "halle.jpg" })
                File.WriteAllText(Path.Combine(_ordner, "Dokumente", datei), datei);

            // Parameter database: the schema script plus the document paths, an Oracle provider
            // whose ^-placeholders are filled from the data-source row, the table "Rückbau >
            // Gebäude" on that source, and the structure entries 01 and 01.01 that list it.
            string parameter = Path.Combine(_ordner, "syneVo.mdb");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(parameter, SchemaSkript() +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', '" + doku + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > OrdnerDokumente', '" + Path.Combine(_ordner, "Dokumente") + "');\n" +
                "INSERT INTO T_Daten_Provider (Name, Provider, VerbindungsString, DBMS) VALUES ('Oracle', 'Oracle.ManagedDataAccess.Client', 'Data Source=^Datenquelle;User Id=^Anmeldename;Password=^Kennwort', 'Oracle');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle, Anmeldename, Kennwort) VALUES ('RueckbauQuelle', 'Oracle', 'ORCL', '" + _benutzer + "', 'kennwort');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) VALUES ('Rückbau > Gebäude', 'Gebäude', 'Gebäude', 'RueckbauQuelle', 'T_GEBAEUDE', 'SELECT id_guid, nummer, bezeichnung, sap_nummer FROM t_gebaeude', 'id_guid', 'bezeichnung', TRUE, '');\n" +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01', 'Rückbau', '');\n" +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.01', 'Gebäude', 'Rückbau > Gebäude');\n");

            // The target folder must exist before the save dialog is given a path inside it.
            string zip = Path.Combine(_ordner, "Export", "RückbauDIG-Export.zip");
            Directory.CreateDirectory(Path.GetDirectoryName(zip));
            List<string> meldungen;
            syneVo.FormHaupt form = null;
            // Opens the main window on the building table. No file dialog is expected, so the path
            // is null; startup messages are closed and their texts are discarded.
            Dialoge.Bedienen(() =>
            {
                form = syneVo.Program.ErzeugeHauptfenster(parameter, "Deutsch", null, null, "Rückbau > Gebäude", "", "", "", "\"" + parameter + "\"");
                form.Show();
                Application.DoEvents();
            }, null);
            // The `using` disposes the main window even if the export or the dialog handling
            // throws.
            using (form)
            {
                // The zip path is typed into the save dialog, and "G1" selects the first building
                // in the building dialog.
                meldungen = Dialoge.Bedienen(() => new PrjRückbau.DatenExport(form).Ausfuehren(), zip, "G1");
                form.Close();
            }

            // On failure, the collected dialog texts become the assertion message.
            Assert.True(File.Exists(zip), string.Join(" | ", meldungen));
            Assert.Contains(meldungen, m => m.Contains("erfolgreich exportiert"));
            using (ZipArchive archiv = new ZipArchive(File.OpenRead(zip)))
            {
                // Expects the document database plus plan.pdf, stored under the property only, and
                // wache.jpg for G1. halle.jpg belongs to the unselected G2 and is absent. Names
                // are compared in ordinal order.
                Assert.Equal(new[] { "cvDokuVwg.mdb", "plan.pdf", "wache.jpg" }, archiv.Entries.Select(e => e.FullName).OrderBy(n => n, StringComparer.Ordinal));
            }
            // die Kopie der Dokumentenverwaltung neben dem Archiv ist wieder gelöscht
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(zip), "cvDokuVwg.mdb")));
        }
    }
}
