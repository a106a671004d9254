// MoRE/KKM: Abflussbaum und Oberlieger im Gewässernetz sowie der KKM-Rechenkern, wie syneVo ("MoRE: KKM: …") sie aufruft.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using global::MoRE.KKM_Rechenkern;
using SYVELIO;
using Xunit;

namespace Tests.MoRE
{
    /// <summary>
    /// In the shared "MoRE" collection, which runs without parallelization.
    /// </summary>
    [Collection("MoRE")]
    public class KKMTests
    {
        // Knoten 1..5; Kanten 10: 1→3, 11: 2→3, 12: 3→4, 13: 4→5
        private const string Netz = @"
INSERT INTO kkm_eingangsdaten.t_knoten (id, name) VALUES (1,'Q1'),(2,'Q2'),(3,'K3'),(4,'K4'),(5,'Mündung');
INSERT INTO kkm_eingangsdaten.t_kanten (id, name, id_knoten_oberlieger, id_knoten_unterlieger)
  VALUES (10,'a',1,3),(11,'b',2,3),(12,'c',3,4),(13,'d',4,5);";

        /// <summary>
        /// Edge steps count position downstream: edges 10 and 11 leave source nodes and get step 1;
        /// edge 12 leaves node 3, which both of them enter, and gets 2; edge 13 follows edge 12 and
        /// gets 3.
        /// </summary>
        [Fact]
        public void AbflussbaumUndOberliegerImGewaessernetz()
        {
            using (var db = new PgDatenbank("010_MoRE/sql/more_schema.sql"))
            {
                db.Sql(Netz);
                // Configured with a provider name and connection string instead of a DBFactory,
                // and disposed right after Rechnen.
                var ab = new KKM_AbflussBaum { EinDbProvider = "Npgsql", EinSQLVerbindungsString = db.Verbindungsstring, EinDol = new Dolmetscher() };
                bool ok = false;
                // Any modal window opened during Rechnen is closed so the test does not block.
                Dialoge.Schliessend(() => ok = ab.Rechnen());
                Assert.True(ok, ab.AusStatus);
                ab.Dispose();
                // Each row becomes "id:step", ordered by edge id, for a single array comparison.
                var schritte = db.Zeilen("SELECT id_kante, schritt FROM kkm_ergebnisse.t_abfluss_baum ORDER BY id_kante")
                                 .Select(z => $"{z[0]}:{z[1]}").ToArray();
                Assert.Equal(new[] { "10:1", "11:1", "12:2", "13:3" }, schritte);

                // Upstream edges of edge 12 are 10 and 11; the expected set also contains edge 12
                // itself.
                var obl = new KKM_OberliegerErmitteln
                {
                    EinDbProvider = "Npgsql",
                    EinSQLVerbindungsString = db.Verbindungsstring,
                    EinObjTyp = KKM_OberliegerErmitteln.ObjektTyp.Kante,
                    EinObjIds = new List<int> { 12 }
                };
                Assert.True(obl.Rechnen(), obl.AusStatus);
                // Results are stored per session, so the query filters on the AusSitzung value of
                // this run.
                var kanten = db.Zeilen($"SELECT id_kante FROM kkm_ergebnisse.t_kanten_abfrage WHERE id_sitzung = '{obl.AusSitzung}' ORDER BY id_kante")
                               .Select(z => Convert.ToInt32(z[0])).ToArray();
                Assert.Equal(new[] { 10, 11, 12 }, kanten);
                obl.Dispose();
            }
        }

        /// <summary>
        /// Hands the DBFactory back through out so the caller can dispose it after the calculation;
        /// DBMS.Postgres matches the Npgsql provider.
        /// </summary>
        private static KKM_Rechenkern NeuerKern(PgDatenbank db, out DBFactory dbf)
        {
            dbf = new DBFactory();
            Assert.True(dbf.Verbinden("Npgsql", db.Verbindungsstring), dbf.AusStatus);
            return new KKM_Rechenkern { m_DBMS = global::MoRE.DBMS.Postgres, EinDB = dbf, EinDol = new Dolmetscher() };
        }

        [Fact]
        public void RechenkernRechnetKantenMitStoffenUndEintraegen()
        {
            using (var db = new PgDatenbank("010_MoRE/sql/more_schema.sql"))
            {
                // Calculation path 1 (substance group Nährstoffe = N, P) computes FRACHT_N and
                // FRACHT_P as EINTRAG × (1 − RETENTION 0.5) from result set 1; path 2 has no
                // substance group and computes SPENDE = ABFLUSS / LAENGE once per year. Each basin
                // row gives set, basin, year, variable id (1 = EINTRAG_N, 2 = EINTRAG_P) and
                // value, and basins 7 and 8 count at 0.5 each for edge 12.
                db.Sql(Netz + @"
INSERT INTO kkm_metadaten.t_modellkonstanten VALUES ('RETENTION', 0.5);
INSERT INTO kkm_metadaten.t_stoffzuordnung VALUES ('Nährstoffe','N'),('Nährstoffe','P');
INSERT INTO kkm_metadaten.t_variablenfamilien VALUES ('EINTRAG','EINTRAG_N','N','_N'),('EINTRAG','EINTRAG_P','P','_P'),
                                                   ('FRACHT','FRACHT_N','N','_N'),('FRACHT','FRACHT_P','P','_P');
INSERT INTO kkm_eingangsdaten.t_variablen_kante VALUES (12,'LAENGE',4);
INSERT INTO kkm_eingangsdaten.t_variablen_kante_zeit VALUES (12,2020,'ABFLUSS',2),(12,2021,'ABFLUSS',3);
-- MoRE-Ergebnissatz 1: Einträge der Analysegebiete 7 und 8, die zu je 50 % an Kante 12 liegen
INSERT INTO metadaten.t_variablen_gesamt (id, name) VALUES (1,'EINTRAG_N'),(2,'EINTRAG_P');
INSERT INTO ergebnisse.t_ergebnissaetze (id, bezeichnung) VALUES (1,'Basis');
INSERT INTO ergebnisse.t_ergebnisse VALUES (1,7,2020,1,100),(1,8,2020,1,60),(1,7,2020,2,10),(1,8,2020,2,6),
                                           (1,7,2021,1,200),(1,8,2021,1,0),(1,7,2021,2,20),(1,8,2021,2,0);
INSERT INTO kkm_eingangsdaten.t_basisgebiete VALUES (12,7,0.5),(12,8,0.5);
INSERT INTO kkm_berechnung.t_rechenstapel_vwg (id, bezeichnung) VALUES (1,'Frachten');
INSERT INTO kkm_berechnung.t_rechenwege (id, thema, variante, stoffgruppe) VALUES (1,'1 Fracht','Basis','Nährstoffe'),(2,'2 Kennzahl','Basis',NULL);
INSERT INTO kkm_berechnung.t_rechenstapel_rechenwege (id, id_rechenstapel, id_rechenweg, schritt) VALUES (1,1,1,'1'),(2,1,2,'2');
INSERT INTO kkm_berechnung.t_formeln VALUES (1,'Fracht','Basis','EINTRAG * (1 - RETENTION)','FRACHT','Jahreswert',true),
                                           (2,'Abflussspende','Basis','ABFLUSS / LAENGE','SPENDE','Jahreswert',false);
INSERT INTO kkm_berechnung.t_rechenschritte (id, id_rechenweg, id_formelinhalt, schritt) VALUES (1,1,1,'1'),(2,2,2,'1');");

                DBFactory dbf;
                KKM_Rechenkern kern = NeuerKern(db, out dbf);
                Assert.True(kern.InitRechenstapel("", "1", 1), kern.AusStatus);
                // The substance group comes from path 1 and its substances from t_stoffzuordnung.
                Assert.Equal(new[] { "Nährstoffe" }, kern.AusStoffGruppen);
                Assert.Equal(new[] { "N", "P" }, kern.AusStoffe);

                // Computes edge 12 for the years 2020 to 2021, takes inputs from result set 1 and
                // enables both substances.
                kern.EinObjektFeld.Add(new KKM_Rechenkern.ObjektInfo(ObjektTyp.Kante, 12));
                kern.EinZeitVon = 2020;
                kern.EinZeitBis = 2021;
                kern.EinEintraegeErgebnisSatz = 1;
                kern.EinStoffFilter["N"] = true;
                kern.EinStoffFilter["P"] = true;
                Assert.True(kern.Rechnen(), kern.AusStatus);
                Assert.Equal("ok", kern.AusStatus);

                // Keys look like "2020 FRACHT_N"; ToDictionary throws on a duplicate key, so this
                // also asserts one value per year and variable.
                var erg = db.Zeilen($"SELECT zeit, var_name, var_wert FROM kkm_ergebnisse.t_rechenlauf_ergebnisse WHERE id_rechenlauf = {kern.AusRechenlaufId} ORDER BY zeit, var_name")
                            .ToDictionary(z => $"{z[0]} {z[1]}", z => Convert.ToDouble(z[2]));
                // (100 + 60) * 0.5 Eintrag, davon die Hälfte zurückgehalten: 40
                Assert.Equal(40.0, erg["2020 FRACHT_N"], 6);
                // P in 2020: (10 + 6) × 0.5 = 8 input, half retained: 4.
                Assert.Equal(4.0, erg["2020 FRACHT_P"], 6);
                // 2020: ABFLUSS 2 / LAENGE 4 = 0.5.
                Assert.Equal(0.5, erg["2020 SPENDE"], 6);
                // N in 2021: (200 + 0) × 0.5 = 100 input, half retained: 50.
                Assert.Equal(50.0, erg["2021 FRACHT_N"], 6);
                // 2021: ABFLUSS 3 / LAENGE 4 = 0.75.
                Assert.Equal(0.75, erg["2021 SPENDE"], 6);
                dbf.Dispose();
            }
        }

        /// <summary>
        /// Edge 13 has an ABFLUSS value but no LAENGE, so SPENDE cannot be evaluated.
        /// </summary>
        [Fact]
        public void FehlendeVariableWirdAlsWarnungProtokolliert()
        {
            using (var db = new PgDatenbank("010_MoRE/sql/more_schema.sql"))
            {
                db.Sql(Netz + @"
INSERT INTO kkm_berechnung.t_rechenstapel_vwg (id, bezeichnung) VALUES (1,'Spende');
INSERT INTO kkm_berechnung.t_rechenwege (id, thema, variante) VALUES (1,'Kennzahl','Basis');
INSERT INTO kkm_berechnung.t_rechenstapel_rechenwege (id, id_rechenstapel, id_rechenweg, schritt) VALUES (1,1,1,'1');
INSERT INTO kkm_berechnung.t_formeln VALUES (1,'Abflussspende','Basis','ABFLUSS / LAENGE','SPENDE','Jahreswert',false);
INSERT INTO kkm_berechnung.t_rechenschritte (id, id_rechenweg, id_formelinhalt, schritt) VALUES (1,1,1,'1');
INSERT INTO kkm_eingangsdaten.t_variablen_kante VALUES (13,'ABFLUSS',2);");

                DBFactory dbf;
                KKM_Rechenkern kern = NeuerKern(db, out dbf);
                Assert.True(kern.InitRechenstapel("Spende", "", 1), kern.AusStatus);
                kern.EinObjektFeld.Add(new KKM_Rechenkern.ObjektInfo(ObjektTyp.Kante, 13));
                kern.EinZeitVon = 2020;
                kern.EinZeitBis = 2020;
                Assert.True(kern.Rechnen(), kern.AusStatus);
                // die fehlende Länge macht das Ergebnis ungültig: ein Fehler, der Rechenlauf läuft durch
                Assert.Equal(1, kern.AusFehler);
                Assert.Contains("Fehler", kern.AusStatus);
                Assert.Contains("LAENGE", Convert.ToString(db.Wert("SELECT status_text FROM kkm_ergebnisse.t_protokoll_details")));
                // The result row is still written, with var_wert NULL, which the query returns as
                // DBNull.Value.
                Assert.Equal(DBNull.Value, db.Wert("SELECT var_wert FROM kkm_ergebnisse.t_rechenlauf_ergebnisse"));
                dbf.Dispose();
            }
        }

        /// <summary>
        /// Opens the dialog on a schema with no stack rows; Schliessend collects any message
        /// windows, and the messages become the failure text.
        /// </summary>
        [Fact]
        public void DialogOhneRechenstapelOeffnet()
        {
            using (var pg = new PgDatenbank("010_MoRE/sql/more_schema.sql"))
            {
                // neue Datenbank: noch kein Rechenstapel in kkm_berechnung.t_rechenstapel_vwg
                var db = new DBFactory();
                Assert.True(db.Verbinden("Npgsql", pg.Verbindungsstring), db.AusStatus);
                var frm = new FormKKM_RechenkernHierarchisch(new Dolmetscher()) { EinDB = db };
                frm.EinObjektFeld.Add(new KKM_Rechenkern.ObjektInfo(ObjektTyp.Kante, 1));
                var meldungen = Dialoge.Schliessend(() => { frm.Show(); Application.DoEvents(); });
                Assert.True(frm.Visible, string.Join(" | ", meldungen));
                frm.Close();
                db.Dispose();
            }
        }

        /// <summary>
        /// Runs the dialog end to end without an earlier run or result set, with LAENGE 4 and
        /// ABFLUSS 2 for 2020 on edge 12.
        /// </summary>
        [Fact]
        public void DialogRechnetOhneVorherigenRechenlauf()
        {
            using (var pg = new PgDatenbank("010_MoRE/sql/more_schema.sql"))
            {
                // ein Rechenstapel, aber noch kein Rechenlauf und kein Ergebnissatz: die Auswahlliste bleibt leer
                pg.Sql(Netz + @"
INSERT INTO kkm_berechnung.t_rechenstapel_vwg (id, bezeichnung) VALUES (1,'Spende');
INSERT INTO kkm_berechnung.t_rechenwege (id, thema, variante) VALUES (1,'Kennzahl','Basis');
INSERT INTO kkm_berechnung.t_rechenstapel_rechenwege (id, id_rechenstapel, id_rechenweg, schritt) VALUES (1,1,1,'1');
INSERT INTO kkm_berechnung.t_formeln VALUES (1,'Abflussspende','Basis','ABFLUSS / LAENGE','SPENDE','Jahreswert',false);
INSERT INTO kkm_berechnung.t_rechenschritte (id, id_rechenweg, id_formelinhalt, schritt) VALUES (1,1,1,'1');
INSERT INTO kkm_eingangsdaten.t_variablen_kante VALUES (12,'LAENGE',4);
INSERT INTO kkm_eingangsdaten.t_variablen_kante_zeit VALUES (12,2020,'ABFLUSS',2);");
                var db = new DBFactory();
                Assert.True(db.Verbinden("Npgsql", pg.Verbindungsstring), db.AusStatus);
                var frm = new FormKKM_RechenkernHierarchisch(new Dolmetscher()) { EinDB = db };
                frm.EinObjektFeld.Add(new KKM_Rechenkern.ObjektInfo(ObjektTyp.Kante, 12));
                var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                // Reads a private field of the form by name; an unknown name makes GetField return
                // null and the cast or call after it fail.
                Func<string, object> feld = n => typeof(FormKKM_RechenkernHierarchisch).GetField(n, flags).GetValue(frm);
                var meldungen = Dialoge.Schliessend(() =>
                {
                    frm.Show();
                    // Keys.Single requires exactly one entry, matching the single row seeded in
                    // t_rechenstapel_vwg; the breadcrumb path joins the root name and that key
                    // with "|".
                    var stapel = (Dictionary<string, int>)feld("m_Rechenstapel");
                    ((DevExpress.XtraEditors.BreadCrumbEdit)feld("bcRechenstapel")).Path = feld("_Rechenstapel") + "|" + stapel.Keys.Single();
                    ((RadioButton)feld("rbJahre")).Checked = true;
                    ((Control)feld("tbZeitVon")).Text = "2020";
                    ((Control)feld("tbZeitBis")).Text = "2020";
                    ((Button)feld("bnStarten")).PerformClick();
                });
                // The DBFactory is disposed after the run; results are read back through
                // PgDatenbank.
                db.Dispose();

                // The run's closing message is captured from the window that Schliessend closed.
                Assert.Contains(meldungen, m => m.Contains("keine Fehler gefunden"));
                // SPENDE = ABFLUSS 2 / LAENGE 4 = 0.5 for 2020.
                Assert.Equal(0.5, Convert.ToDouble(pg.Wert("SELECT var_wert FROM kkm_ergebnisse.t_rechenlauf_ergebnisse WHERE var_name = 'SPENDE'")), 6);
            }
        }
    }
}
