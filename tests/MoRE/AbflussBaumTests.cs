// MoRE: Abflussbaum und Gesamtfläche der Oberlieger, wie syneVo ("MoRE: Abflussbaum rechnen") sie aufruft.
using System;
using System.Linq;
using Xunit;

namespace Tests.MoRE
{
    /// <summary>
    /// The MoRE collection has parallelization turned off, so these tests run one at a time with
    /// the other MoRE test classes.
    /// </summary>
    [Collection("MoRE")]
    public class AbflussBaumTests
    {
        [Fact]
        public void AbflussbaumUndOberliegerEinesKleinenNetzes()
        {
            // Each test builds a new PostgreSQL database from the MoRE schema script, and the
            // using block disposes it at the end. No test sees rows left by another.
            using (var db = new PgDatenbank("010_MoRE/sql/more_schema.sql"))
            {
                // 1 und 2 fließen in 3, 3 in 4; Fläche (BI_A) je Gebiet 10, 20, 30, 40
                db.Sql(@"INSERT INTO eingangsdaten.t_flaechen (id, bezeichnung, id_unterlieger) VALUES (1,'A',3),(2,'B',3),(3,'C',4),(4,'D',NULL);
                         INSERT INTO metadaten.t_variablen_gesamt (id, name) VALUES (1, 'BI_A');
                         INSERT INTO eingangsdaten.t_variablen_flaeche (id_flaeche, id_var, wert) VALUES (1,1,10),(2,1,20),(3,1,30),(4,1,40);");

                // Provider, connection string and Dolmetscher are set before Rechnen. AusStatus is
                // the assertion message, so a failed calculation shows its status text.
                var ab = new global::MoRE.Rechenkern.AbflussBaum();
                ab.EinDbProvider = "Npgsql";
                ab.EinSQLVerbindungsString = db.Verbindungsstring;
                ab.Dolmetscher = new SYVELIO.Dolmetscher();
                Assert.True(ab.Rechnen(), ab.AusStatus);
                ab.Dispose();

                // Each tree row becomes "von>nach@nschleife". The outlet has no id_nach, so its
                // middle part is empty, as in "4>@3".
                var baum = db.Zeilen("SELECT id_von, id_nach, nschleife FROM ergebnisse.t_abfluss_baum ORDER BY id_von")
                             .Select(z => $"{z[0]}>{z[1]}@{z[2]}").ToArray();
                // nschleife is the pass in which an area is placed. The leaves 1 and 2 are placed
                // in pass 1, area 3 in pass 2 once both its upper areas are done, and the outlet 4
                // in pass 3.
                Assert.Equal(new[] { "1>3@1", "2>3@1", "3>4@2", "4>@3" }, baum);

                // Oberlieger takes no Dolmetscher here. It works from the tree, so it runs only
                // after AbflussBaum.Rechnen has written ergebnisse.t_abfluss_baum.
                var obl = new global::MoRE.Rechenkern.Oberlieger();
                obl.EinDbProvider = "Npgsql";
                obl.EinSQLVerbindungsString = db.Verbindungsstring;
                Assert.True(obl.GesamtflächeRechnen(), obl.AusStatus);
                obl.Dispose();

                // An area's total counts only the areas above it, not its own BI_A. Area 3 gets 10
                // from area 1 plus 20 from area 2, which is 30, without its own 30.
                Assert.Equal(30.0, Convert.ToDouble(db.Wert("SELECT flaeche FROM ergebnisse.t_gesamtflaeche_oberlieger WHERE id_flaeche = 3")));
                // Area 4 gets 30 (its upper area 3) plus 10 and 20 (the areas above 3), which is
                // 60. Its own 40 is left out.
                Assert.Equal(60.0, Convert.ToDouble(db.Wert("SELECT flaeche FROM ergebnisse.t_gesamtflaeche_oberlieger WHERE id_flaeche = 4")));
            }
        }

        /// <summary>
        /// Tables are created in a temporary SQLite file, and each name keeps its schema prefix as
        /// one quoted identifier. The tree is written directly rather than calculated, so only
        /// GesamtflächeRechnen is exercised.
        /// </summary>
        [Fact]
        public void FehlgeschlagenesSchreibenDerOberliegerLaesstDieAltenErgebnisseStehen()
        {
            // SQLite-Datenbank mit den Tabellen, die die Gesamtfläche liest und schreibt; die alte Gesamtfläche 1 von 3 steht schon darin
            string datei = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "more_oberlieger_" + Guid.NewGuid().ToString("N") + ".db3");
            // The setup uses its own DBFactory connection, and every statement must succeed before
            // the calculation runs.
            var db = new SYVELIO.DBFactory();
            Assert.True(db.Verbinden("System.Data.SQLite", "Data Source=" + datei), db.AusStatus);
            // 1 und 2 fließen in 3, 3 in 4; die Gesamtfläche 60 von 4 verletzt die Prüfregel der Ergebnistabelle
            foreach (string sql in new[] {
                "CREATE TABLE \"eingangsdaten.t_variablen_flaeche\" (id_flaeche INTEGER, id_var INTEGER, wert DOUBLE)",
                "CREATE TABLE \"eingangsdaten.t_variablen_flaeche_zeit\" (id_flaeche INTEGER, id_var INTEGER, jahr INTEGER, wert DOUBLE)",
                "CREATE TABLE \"metadaten.t_variablen_gesamt\" (id INTEGER, name TEXT)",
                "CREATE TABLE \"ergebnisse.t_abfluss_baum\" (schritt INTEGER, nschleife INTEGER, id_von INTEGER, id_nach INTEGER, split_modus INTEGER)",
                "CREATE TABLE \"ergebnisse.t_gesamtflaeche_oberlieger\" (id_flaeche INTEGER, flaeche DOUBLE CHECK (flaeche < 50))",
                "INSERT INTO \"metadaten.t_variablen_gesamt\" VALUES (1, 'BI_A')",
                "INSERT INTO \"eingangsdaten.t_variablen_flaeche\" VALUES (1,1,10),(2,1,20),(3,1,30),(4,1,40)",
                "INSERT INTO \"ergebnisse.t_abfluss_baum\" VALUES (1,1,1,3,0),(2,1,2,3,0),(3,2,3,4,0)",
                "INSERT INTO \"ergebnisse.t_gesamtflaeche_oberlieger\" VALUES (3, 1)" })
                Assert.True(db.SQLAktion(sql), db.AusStatus);
            // The setup connection is closed before Oberlieger opens the same file.
            db.Dispose();

            var obl = new global::MoRE.Rechenkern.Oberlieger();
            obl.EinDbProvider = "System.Data.SQLite";
            obl.EinSQLVerbindungsString = "Data Source=" + datei;
            // Writing 60 for area 4 breaks the CHECK rule flaeche < 50, so the calculation must
            // report failure. It is called outside Dialoge.Schliessend.
            Assert.False(obl.GesamtflächeRechnen());
            obl.Dispose();

            // A fresh connection reads back what is now in the result table.
            db = new SYVELIO.DBFactory();
            Assert.True(db.Verbinden("System.Data.SQLite", "Data Source=" + datei), db.AusStatus);
            // SQLite concatenates a REAL 1 as "1.0". The old row (3, 1) therefore comes back as
            // "3:1.0".
            Assert.True(db.SQLAbfrage("SELECT id_flaeche || ':' || flaeche FROM \"ergebnisse.t_gesamtflaeche_oberlieger\""), db.AusStatus);
            var zeilen = new System.Collections.Generic.List<string>();
            while (db.Reader.Read())
                zeilen.Add(Convert.ToString(db.Reader[0]));
            // The reader and the connection are closed before the file is deleted.
            db.Reader.Close();
            db.Dispose();
            // The file is deleted before the assertion, so it is removed even when the assertion
            // fails.
            System.IO.File.Delete(datei);
            // Only the old row may remain. Neither the new 30 for area 3 nor any row for area 4
            // may have been kept.
            Assert.Equal(new[] { "3:1.0" }, zeilen);
        }

        /// <summary>
        /// Areas 1 and 2 drain into each other, and area 3 is an outlet.
        /// </summary>
        [Fact]
        public void ZirkelbezugWirdErkannt()
        {
            using (var db = new PgDatenbank("010_MoRE/sql/more_schema.sql"))
            {
                // 1 und 2 entwässern ineinander
                db.Sql("INSERT INTO eingangsdaten.t_flaechen (id, bezeichnung, id_unterlieger) VALUES (1,'A',2),(2,'B',1),(3,'C',NULL);");
                var ab = new global::MoRE.Rechenkern.AbflussBaum();
                ab.EinDbProvider = "Npgsql";
                ab.EinSQLVerbindungsString = db.Verbindungsstring;
                ab.Dolmetscher = new SYVELIO.Dolmetscher();
                // ok starts as true, so the test passes only when Rechnen really returns false.
                bool ok = true;
                // Dialoge.Schliessend closes any modal window Rechnen opens, so the test cannot
                // hang on a message box.
                Dialoge.Schliessend(() => ok = ab.Rechnen());
                Assert.False(ok);
                // For this two-area loop the expected status text is exactly "Zirkelbezüge
                // vorhanden", with no area ids after it.
                Assert.Equal("Zirkelbezüge vorhanden", ab.AusStatus);
                ab.Dispose();
            }
        }

        /// <summary>
        /// The loop here runs over three areas, and area 4 is a separate outlet.
        /// </summary>
        [Fact]
        public void ZirkelbezugUeberDreiGebieteWirdErkannt()
        {
            using (var db = new PgDatenbank("010_MoRE/sql/more_schema.sql"))
            {
                // 1 entwässert in 2, 2 in 3, 3 zurück in 1; 4 liegt für sich
                db.Sql("INSERT INTO eingangsdaten.t_flaechen (id, bezeichnung, id_unterlieger) VALUES (1,'A',2),(2,'B',3),(3,'C',1),(4,'D',NULL);");
                var ab = new global::MoRE.Rechenkern.AbflussBaum();
                ab.EinDbProvider = "Npgsql";
                ab.EinSQLVerbindungsString = db.Verbindungsstring;
                ab.Dolmetscher = new SYVELIO.Dolmetscher();
                bool ok = true;
                Dialoge.Schliessend(() => ok = ab.Rechnen());
                // The object is disposed before the asserts. AusStatus is still read afterwards.
                ab.Dispose();
                Assert.False(ok);
                // The expected status lists the areas of the loop in ascending order. Area 4 is
                // outside the loop and is not named.
                Assert.Equal("Zirkelbezüge vorhanden: 1, 2, 3", ab.AusStatus);
            }
        }

        /// <summary>
        /// Area 1 drains to area 2 and also to area 3 through id_split. The split factor 0.3 is
        /// stored for the year 2020 in the time-dependent table.
        /// </summary>
        [Fact]
        public void AufgeteilterAbflussTeiltDieFlaeche()
        {
            using (var db = new PgDatenbank("010_MoRE/sql/more_schema.sql"))
            {
                // 1 (BI_A 10) fließt zu 2 und teilt 30 % (RM_FCT_Q_SPLIT 0.3) nach 3 ab
                db.Sql(@"INSERT INTO eingangsdaten.t_flaechen (id, bezeichnung, id_unterlieger, id_split) VALUES (1,'A',2,3),(2,'B',NULL,NULL),(3,'C',NULL,NULL);
                         INSERT INTO metadaten.t_variablen_gesamt (id, name) VALUES (1, 'BI_A'), (2, 'RM_FCT_Q_SPLIT');
                         INSERT INTO eingangsdaten.t_variablen_flaeche (id_flaeche, id_var, wert) VALUES (1,1,10),(2,1,20),(3,1,30);
                         INSERT INTO eingangsdaten.t_variablen_flaeche_zeit (id_flaeche, id_var, jahr, wert) VALUES (1,2,2020,0.3);");

                var ab = new global::MoRE.Rechenkern.AbflussBaum();
                ab.EinDbProvider = "Npgsql";
                ab.EinSQLVerbindungsString = db.Verbindungsstring;
                ab.Dolmetscher = new SYVELIO.Dolmetscher();
                // The tree for a split network must be built before the totals can be calculated.
                Assert.True(ab.Rechnen(), ab.AusStatus);
                ab.Dispose();

                var obl = new global::MoRE.Rechenkern.Oberlieger();
                obl.EinDbProvider = "Npgsql";
                obl.EinSQLVerbindungsString = db.Verbindungsstring;
                Assert.True(obl.GesamtflächeRechnen(), obl.AusStatus);
                obl.Dispose();

                // Area 2 gets the part of area 1 that is not split off: 10 × (1 − 0.3) = 7. The
                // comparison is to 6 decimal places, because 0.3 is not exact in floating point.
                Assert.Equal(7.0, Convert.ToDouble(db.Wert("SELECT flaeche FROM ergebnisse.t_gesamtflaeche_oberlieger WHERE id_flaeche = 2")), 6);
                // Area 3 gets the split-off part: 10 × 0.3 = 3. Areas 2 and 3 together keep area
                // 1's full 10.
                Assert.Equal(3.0, Convert.ToDouble(db.Wert("SELECT flaeche FROM ergebnisse.t_gesamtflaeche_oberlieger WHERE id_flaeche = 3")), 6);
            }
        }
    }
}
