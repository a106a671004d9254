// MoRE: Rechenkern (Rechenlauf für Analysegebiete und Jahre), wie FormRechenkernHierarchisch ("MoRE: Rechenkern ausführen")
// ihn startet: Formeln des Rechenstapels aus der Datenbank, SQL-Texte aus MoRE.mdb, Ergebnisse nach ergebnisse.*.
using System;
using System.Linq;
using System.Windows.Forms;
using global::MoRE.Rechenkern;
using SYVELIO;
using Xunit;

namespace Tests.MoRE
{
    /// <summary>
    /// Tests in the same xUnit collection run one after another, not in parallel.
    /// </summary>
    [Collection("MoRE")]
    public class RechenkernTests
    {
        /// <summary>
        /// Two areas and four variables: A is input per area and year, K is a constant of 2, C is
        /// an intermediate with ergebnis_schreiben false, and B is the end result. Stack "Test" has
        /// one calculation path whose steps compute C = A * K first and then B = C + 1. The 2021
        /// row for area 1 lies outside the years these tests request.
        /// </summary>
        private const string Stapel = @"
INSERT INTO eingangsdaten.t_flaechen (id, bezeichnung) VALUES (1, 'Oben'), (2, 'Unten');
INSERT INTO metadaten.t_variablen_gesamt (id, name, art, kategorie, einheit, ergebnis_schreiben) VALUES
  (1, 'A', 3, 'Eingang', 'ha', NULL), (2, 'K', 1, 'Konstante', '-', NULL), (3, 'B', 3, 'Endergebnis', 'kg', NULL), (4, 'C', 3, 'Zwischenergebnis', 'kg', false);
INSERT INTO eingangsdaten.t_variablen_flaeche_zeit (id_flaeche, id_var, jahr, wert) VALUES (1, 1, 2020, 3), (2, 1, 2020, 5), (1, 1, 2021, 4);
INSERT INTO eingangsdaten.t_modellkonstanten (id_var, wert) VALUES (2, 2);
INSERT INTO berechnung.t_rechenstapel_vwg (id, bezeichnung) VALUES (1, 'Test');
INSERT INTO berechnung.t_rechenwege (id, thema, variante) VALUES (10, '1 Fracht', 'Basis');
INSERT INTO berechnung.t_rechenstapel_rechenwege (id, id_rechenstapel, id_rechenweg, schritt) VALUES (1, 1, 10, '1');
INSERT INTO berechnung.t_formeln (id, titel, variante, formel, ergebnis_variable) VALUES (100, 'C', 'Basis', 'A * K', 'C'), (101, 'B', 'Basis', 'C + 1', 'B');
INSERT INTO berechnung.t_rechenschritte (id, id_rechenweg, id_formelinhalt, schritt) VALUES (1, 10, 100, '1'), (2, 10, 101, '2');";

        /// <summary>
        /// Builds a kernel for PostgreSQL on the given connection with the helper objects Rechnen
        /// uses. The stack name "Test" must match bezeichnung in t_rechenstapel_vwg.
        /// </summary>
        private static Rechenkern Kern(DBFactory db)
        {
            DatenImportTests.HilfsdatenbankNebenMoRE();
            var kern = new Rechenkern();
            kern.m_DBMS = global::MoRE.DBMS.PostgreSQL;
            kern.EinDatenbank = db;
            kern.EinDol = new Dolmetscher();
            kern.AusAbbruch = new AbbruchKlasse();
            kern.EinProgressBar = new ProgressBar();
            kern.Anwender = "test";
            kern.EinRechenstapel = "Test";
            return kern;
        }

        [Fact]
        public void RechenlaufRechnetFormelnJeGebietUndJahr()
        {
            // The schema file is loaded before the stack rows that reference its tables, and the
            // whole database is dropped when the block ends.
            using (var pg = new PgDatenbank("010_MoRE/sql/more_schema.sql"))
            {
                pg.Sql(Stapel);
                var db = new DBFactory();
                // Verbinden reports failure through its return value, and AusStatus supplies the
                // reason shown by the assertion.
                Assert.True(db.Verbinden("Npgsql", pg.Verbindungsstring), db.AusStatus);
                Rechenkern kern = Kern(db);
                // Areas 1 and 2 are selected for 2020 only, so each area has exactly one value for
                // A.
                kern.EinEinzugsgebiete.Add(1);
                kern.EinEinzugsgebiete.Add(2);
                kern.EinBerechnungsjahre.Add(2020);
                bool ok = false;
                // Rechnen runs through Dialoge.Schliessend, and its result reaches the test only
                // through the captured ok.
                Dialoge.Schliessend(() => ok = kern.Rechnen());
                Assert.True(ok, kern.AusStatus);
                Assert.Equal("ok", kern.AusStatus);
                db.Dispose();

                // nur die Endergebnisse werden geschrieben: B = A * K + 1
                var erg = pg.Zeilen("SELECT flaechen_id, jahr, var_name, var_wert FROM ergebnisse.t_rechenlauf_ergebnisse ORDER BY flaechen_id")
                            .Select(z => $"{z[0]}/{z[1]}/{z[2]}={Convert.ToDouble(z[3])}").ToArray();
                // Area 1 has A = 3, so C = 6 and B = 7; area 2 has A = 5, so C = 10 and B = 11.
                Assert.Equal(new[] { "1/2020/B=7", "2/2020/B=11" }, erg);
                // The run header row records the stack name that Kern set.
                Assert.Equal("Test", pg.Wert("SELECT rechenstapel FROM ergebnisse.t_rechenlaeufe"));
            }
        }

        /// <summary>
        /// Formula 100 is switched to KX, which t_variablen_gesamt does not define. The run must
        /// fail, name the variable in quotes in AusStatus and write no results.
        /// </summary>
        [Fact]
        public void UndefinierteVariableInFormelWirdGemeldet()
        {
            using (var pg = new PgDatenbank("010_MoRE/sql/more_schema.sql"))
            {
                pg.Sql(Stapel + "UPDATE berechnung.t_formeln SET formel = 'A * KX' WHERE id = 100;");
                var db = new DBFactory();
                Assert.True(db.Verbinden("Npgsql", pg.Verbindungsstring), db.AusStatus);
                Rechenkern kern = Kern(db);
                kern.EinEinzugsgebiete.Add(1);
                kern.EinBerechnungsjahre.Add(2020);
                // ok starts as true, so Assert.False proves that Rechnen really returned false.
                bool ok = true;
                Dialoge.Schliessend(() => ok = kern.Rechnen());
                Assert.False(ok);
                Assert.Contains("\"KX\"", kern.AusStatus);
                db.Dispose();
                // count(*) is bigint in PostgreSQL, so the value comes back as a long and must be
                // compared with 0L to be equal as objects.
                Assert.Equal(0L, pg.Wert("SELECT count(*) FROM ergebnisse.t_rechenlauf_ergebnisse"));
            }
        }
    }
}

namespace Tests.MoRE
{
    [Collection("MoRE")]
    public class BilanzzeitraumTests
    {
        [Fact]
        public void RechenlaufUeberBilanzzeitraumMitteltJahresergebnisse()
        {
            // Stack 2 takes stack 1 as its first step through id_rechenstapel_als_schritt instead
            // of a calculation path. Its second step, path 21, applies more_bpmean to B over the
            // years of the row in t_bilanz_zeitraeume.
            using (var pg = new PgDatenbank("010_MoRE/sql/more_schema.sql"))
            {
                // Jahresstapel wie oben; der Bilanzzeitraum-Stapel rechnet ihn für 2020 und 2021 und mittelt B
                pg.Sql(@"
INSERT INTO eingangsdaten.t_flaechen (id, bezeichnung) VALUES (1, 'Oben');
INSERT INTO metadaten.t_variablen_gesamt (id, name, art, kategorie, ergebnis_schreiben) VALUES
  (1, 'A', 3, 'Eingang', NULL), (2, 'K', 1, 'Konstante', NULL), (3, 'B', 3, 'Endergebnis', NULL), (5, 'M', 3, 'Endergebnis', NULL);
INSERT INTO eingangsdaten.t_variablen_flaeche_zeit (id_flaeche, id_var, jahr, wert) VALUES (1, 1, 2020, 3), (1, 1, 2021, 4);
INSERT INTO eingangsdaten.t_modellkonstanten (id_var, wert) VALUES (2, 2);
INSERT INTO metadaten.t_bilanz_zeitraeume VALUES ('P1', 2020, 2021);
INSERT INTO berechnung.t_rechenstapel_vwg (id, bezeichnung, bilanz_zeitraum) VALUES (1, 'Jahr', false), (2, 'Periode', true);
INSERT INTO berechnung.t_rechenwege (id, thema) VALUES (10, '1'), (21, '2');
INSERT INTO berechnung.t_rechenstapel_rechenwege (id, id_rechenstapel, id_rechenweg, id_rechenstapel_als_schritt, schritt) VALUES (1, 1, 10, NULL, '1'), (2, 2, NULL, 1, '1'), (3, 2, 21, NULL, '2');
INSERT INTO berechnung.t_formeln (id, formel, ergebnis_variable) VALUES (100, 'A * K + 1', 'B'), (200, 'more_bpmean(B) * 10', 'M');
INSERT INTO berechnung.t_rechenschritte (id, id_rechenweg, id_formelinhalt, schritt) VALUES (1, 10, 100, '1'), (2, 21, 200, '1');");
                DatenImportTests.HilfsdatenbankNebenMoRE();
                var db = new DBFactory();
                Assert.True(db.Verbinden("Npgsql", pg.Verbindungsstring), db.AusStatus);

                // wie syneVo ("MoRE: Rechenkern Bilanzzeitraum ausführen"): Formular mit den gewählten Analysegebieten
                var frm = new FormBilanzzeitraum { EinDB = db, m_Dol = new Dolmetscher() };
                // Only area 1 is selected, matching the single row in t_flaechen.
                frm.EinEzgFeld.Add(1);
                // The form is shown and started inside Dialoge.Schliessend, whose returned texts
                // are then searched for the success message.
                var meldungen = Dialoge.Schliessend(() =>
                {
                    frm.Show();
                    // The controls are private fields of the form and are read by reflection, so
                    // renaming them in the form breaks this lookup.
                    var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                    var zeitraeume = (CheckedListBox)typeof(FormBilanzzeitraum).GetField("clbBilanzZeitraum", flags).GetValue(frm);
                    var stapel = (ComboBox)typeof(FormBilanzzeitraum).GetField("cbRechenstapel", flags).GetValue(frm);
                    // After Show, the stack box must already hold 'Periode', the only stack
                    // flagged bilanz_zeitraum true.
                    Assert.Equal("Periode", stapel.Text);
                    // Ticks P1 by its text. If P1 is not listed, IndexOf gives -1 and
                    // SetItemChecked throws.
                    zeitraeume.SetItemChecked(zeitraeume.Items.IndexOf("P1"), true);
                    ((Button)typeof(FormBilanzzeitraum).GetField("bnStarten", flags).GetValue(frm)).PerformClick();
                });
                db.Dispose();

                // B: 7 (2020) und 9 (2021), gemittelt 8, M = 80
                Assert.Contains(meldungen, m => m.Contains("keine Fehler gefunden"));
                // The value is compared to six decimal places; the row is picked by variable M and
                // period P1.
                Assert.Equal(80.0, Convert.ToDouble(pg.Wert("SELECT var_wert FROM ergebnisse.t_rechenlauf_ergebnisse WHERE var_name = 'M' AND bilanz_zeitraum = 'P1'")), 6);
            }
        }
    }
}
