/*
 * Runs the "Abgleich Kunde" special function from start to finish against two Access files kept in
 * the process working directory. Anlegen creates both files and registers a single reconciliation
 * row in the parameter database. It then opens the main window on that table in write mode and
 * selects the row. Each test runs the function and checks the messages, the rows now in cvUDV.mdb
 * and the STATUS written back to the reconciliation. Anlegen also stores the parameter path in
 * _parameter, which Stand reads, so the read helpers only work after Anlegen.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "Abgleich Kunde" über den Verteiler der Sonderfunktionen (gewählter Abgleich aus T_Vwg_Abgleich_Kunde): die in
    /// cvUDV.mdb fehlenden Zeilen der Kunden-Datenbank cvUDV_Kunde.mdb werden übernommen und der Stand wird eingetragen;
    /// ein nicht aktiver Abgleich ändert nichts und wird als Warnung vermerkt. Beide Dateien sucht der Abgleich im
    /// Arbeitsordner des Programms (den SYVELIO.DBFactory beim ersten Verbinden festhält); der Test legt sie dort an
    /// und räumt sie wieder weg.
    /// </summary>
    public class AbgleichKundeTests : QuataNiaTest
    {
        /// <summary>
        /// Both paths point into the working directory because the function looks for the two
        /// databases there. A test in this class therefore cannot run while such files are already
        /// present.
        /// </summary>
        private readonly string _udv = Path.Combine(System.Environment.CurrentDirectory, "cvUDV.mdb");
        private readonly string _kunde = Path.Combine(System.Environment.CurrentDirectory, "cvUDV_Kunde.mdb");
        /// <summary>
        /// Set by Anlegen. It stays null until then, so Stand must not be called first.
        /// </summary>
        private string _parameter;

        public AbgleichKundeTests()
        {
            // Stops before any setup when a file is left over. Otherwise Dispose would delete a
            // file this test did not create, and the results would depend on stale contents.
            Assert.False(File.Exists(_udv) || File.Exists(_kunde), "cvUDV.mdb im Arbeitsordner vorhanden");
        }

        public override void Dispose()
        {
            // File.Delete does not throw when the file is missing, so this cleanup also works when
            // Anlegen never ran.
            File.Delete(_udv);
            File.Delete(_kunde);
            base.Dispose();
        }

        /// <summary>
        /// cvUDV.mdb mit Kontakt 1, cvUDV_Kunde.mdb mit den Kontakten 1 und 2; ein Abgleich Kunde → SYVELIO über NR (Thema
        /// "Test", damit ihn der Start nicht von selbst ausführt). Hauptfenster auf der Tabelle der Abgleiche im
        /// Schreibmodus, der Abgleich gewählt.
        /// </summary>
        private syneVo.FormHaupt Anlegen(bool aktiv)
        {
            // Both files get the same schema and the row for Ada. The customer file also gets
            // Bert, so NR 2 is the only row missing from cvUDV.mdb. The DOUBLE column with 1.5
            // gives the culture test a value that has a decimal separator.
            const string Kontakte = "CREATE TABLE T_KONTAKTE (NR LONG PRIMARY KEY, NAME TEXT(50), GUTHABEN DOUBLE);\nINSERT INTO T_KONTAKTE VALUES (1, 'Ada', 1.5);\n";
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(_udv, Kontakte);
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(_kunde, Kontakte + "INSERT INTO T_KONTAKTE VALUES (2, 'Bert', 2.5);\n");

            // The same file is registered as data source 'Para'. The grid therefore reads the
            // reconciliation table from the very file where the function writes STATUS.
            _parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            // Only AKTIV changes with the argument. The captions "Id", "Tabelle" and "Stand" come
            // from Feld, and Waehle and the selection test later find the key column by the
            // caption "Id".
            ParameterDatenbank(
                "INSERT INTO T_Vwg_Abgleich_Kunde (ID_GUID, THEMA, TABELLE, FELDER, RICHTUNG, VOLLSTAENDIG, AKTIV) VALUES ('{4E1D0C3A}', 'Test', 'T_KONTAKTE', 'NR', 'Kunde->SYVELIO', FALSE, " + (aktiv ? "TRUE" : "FALSE") + ");\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + _parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Abgleiche', 'Abgleiche', 'Abgleich', 'Para', 'T_Vwg_Abgleich_Kunde', 'SELECT ID_GUID, TABELLE, STATUS FROM T_Vwg_Abgleich_Kunde', 'ID_GUID', 'TABELLE', FALSE, '');\n" +
                Feld("Abgleiche", "ID_GUID", "String", 1, "Id") + Feld("Abgleiche", "TABELLE", "String", 2, "Tabelle") + Feld("Abgleiche", "STATUS", "String", 3, "Stand") + Struktur("Abgleiche"));
            var form = Hauptfenster(_parameter, "Abgleiche");
            // Write mode is entered before selecting, and the selected grid row decides which
            // reconciliation runs.
            Schreibmodus(form);
            Waehle(form, "Id", "{4E1D0C3A}");
            return form;
        }

        private string[] Kontakte()
        {
            // Ordering by NR makes the expected arrays read in key order, for example { "Ada",
            // "Bert" } for NR 1 and 2.
            return AccessZeilen(_udv, "SELECT NAME FROM T_KONTAKTE ORDER BY NR").Select(z => z[0]).ToArray();
        }

        private string Stand()
        {
            // Single() fails as soon as the table has more or fewer than one row. For that reason
            // the two-reconciliation test does not use this helper.
            return AccessZeilen(_parameter, "SELECT STATUS FROM T_Vwg_Abgleich_Kunde").Single()[0];
        }

        [Fact]
        public void FehlendeZeilenDerKundenDatenbankWerdenUebernommen()
        {
            using (syneVo.FormHaupt form = Anlegen(true))
            {
                Assert.True(Sonderfunktion(form, "Abgleich Kunde"));

                // Exactly one message is expected; any extra warning or error makes the test fail.
                Assert.Equal(new[] { "Tabellenabgleich durchgeführt." }, Meldungen);
                Assert.Equal(new[] { "Ada", "Bert" }, Kontakte());
                Assert.Equal("OK", Stand());
                form.Close();
            }
        }

        [Fact]
        public void ZahlMitDezimalkommaWirdUebernommen()
        {
            var kultur = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as the decimal separator. The transferred values must still come
            // out as 1.5 and 2.5 rather than being changed through culture-dependent text
            // conversion.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                using (syneVo.FormHaupt form = Anlegen(true))
                {
                    Assert.True(Sonderfunktion(form, "Abgleich Kunde"));

                    // Each row is joined as NAME|GUTHABEN, so a value altered by the culture shows
                    // up in the string, for example "Bert|25".
                    Assert.Equal(new[] { "Ada|1.5", "Bert|2.5" }, AccessZeilen(_udv, "SELECT NAME, GUTHABEN FROM T_KONTAKTE ORDER BY NR").Select(z => string.Join("|", z)));
                    Assert.Equal("OK", Stand());
                    form.Close();
                }
            }
            finally
            {
                // The culture is restored in finally, so later tests on this thread run with the
                // original culture even when an assertion fails.
                System.Threading.Thread.CurrentThread.CurrentCulture = kultur;
            }
        }

        [Fact]
        public void NichtAktiverAbgleichAendertNichts()
        {
            using (syneVo.FormHaupt form = Anlegen(false))
            {
                // The dispatcher still reports success for an inactive reconciliation. The refusal
                // shows only as the Warnung status and the unchanged data.
                Assert.True(Sonderfunktion(form, "Abgleich Kunde"));

                Assert.Equal(new[] { "Ada" }, Kontakte());
                Assert.Equal("Warnung", Stand());
                form.Close();
            }
        }

        [Fact]
        public void NachEinemNichtAktivenAbgleichBekommtDerNaechsteSeinenEigenenStand()
        {
            using (syneVo.FormHaupt form = Anlegen(true))
            {
                // ein zweiter, nicht aktiver Abgleich; beide gewählt, der zuletzt gewählte (nicht aktive) läuft zuerst
                global::JetOleDb.JetDatenbank.SkriptAusfuehren(_parameter, "INSERT INTO T_Vwg_Abgleich_Kunde (ID_GUID, THEMA, TABELLE, FELDER, RICHTUNG, VOLLSTAENDIG, AKTIV) VALUES ('{5F2E1D4B}', 'Test', 'T_KONTAKTE', 'NR', 'Kunde->SYVELIO', FALSE, FALSE);\n");
                // The grid is reloaded so that it shows the second row, which was inserted
                // directly into the file.
                form.cmTabelleNeuLaden(null, null);
                int index = form.m_DataGrid.Columns.Cast<System.Windows.Forms.DataGridViewColumn>().First(c => c.HeaderText == "Id").Index;
                // The selection is cleared first so that exactly the two listed rows are selected.
                // {5F2E1D4B} is selected last.
                form.m_DataGrid.ClearSelection();
                foreach (string id in new[] { "{4E1D0C3A}", "{5F2E1D4B}" })
                    form.m_DataGrid.Rows.Cast<System.Windows.Forms.DataGridViewRow>().First(z => !z.IsNewRow && System.Convert.ToString(z.Cells[index].Value) == id).Selected = true;

                Assert.True(Sonderfunktion(form, "Abgleich Kunde"));

                Assert.Equal(new[] { "Ada", "Bert" }, Kontakte());
                // Ordered by ID_GUID, each reconciliation must carry its own status. The active
                // one gets OK even though the inactive one ran first and produced Warnung.
                Assert.Equal(new[] { "{4E1D0C3A}|OK", "{5F2E1D4B}|Warnung" }, AccessZeilen(_parameter, "SELECT ID_GUID, STATUS FROM T_Vwg_Abgleich_Kunde ORDER BY ID_GUID").Select(z => string.Join("|", z)));
                form.Close();
            }
        }

        [Fact]
        public void GewaehlterAbgleichOhneZeileAendertNichts()
        {
            using (syneVo.FormHaupt form = Anlegen(true))
            {
                // die gewählte Zeile ist inzwischen unter einer anderen Id gespeichert
                global::JetOleDb.JetDatenbank.SkriptAusfuehren(_parameter, "UPDATE T_Vwg_Abgleich_Kunde SET ID_GUID = '{5F2E1D4B}';\n");

                // The grid still holds the old Id, but no row in the file has it anymore, so the
                // function finds nothing to run.
                Assert.True(Sonderfunktion(form, "Abgleich Kunde"));

                Assert.Equal(new[] { "Ada" }, Kontakte());
                // STATUS stays empty because no reconciliation row was found and none was updated.
                Assert.Equal("", Stand());
                form.Close();
            }
        }
    }
}
