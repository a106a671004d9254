// MoRE: Frachtberechnung (Immissionsmodul) für eine Gütemessstelle mit einem Abflusspegel, wie FormFrachtBerechnung
// ("MoRE: Frachtberechnung ausführen") sie startet.
using System;
using System.Linq;
using global::MoRE.Rechenkern;
using SYVELIO;
using Xunit;

namespace Tests.MoRE
{
    /// <summary>
    /// In the shared "MoRE" collection, which runs without parallelization.
    /// </summary>
    [Collection("MoRE")]
    public class FrachtBerechnungTests
    {
        /// <summary>
        /// Shared fixture: selection entries mapping code 'S' to 'Stichprobe' and code 'R' to
        /// 'Routine', station GM1 linked to gauge P1, substance 1 'Nges', and two Nges measurements
        /// of 1 and 3 mg/l on 1 and 3 March 2020. Each test appends its own discharge rows for P1.
        /// </summary>
        private const string Messstelle = @"
INSERT INTO metadaten.t_auswahlfelder VALUES ('Immissionsmodul > Gütemessungen > Probenart','S','Stichprobe'),
                                           ('Immissionsmodul > Gütemessungen > Beprobungsart','R','Routine');
INSERT INTO immissionsmodul.t_guetemessstellen_abflusspegel VALUES ('GM1','P1',1.0);
INSERT INTO immissionsmodul.t_guetemessungen_stoffe VALUES (1,'Nges');
INSERT INTO immissionsmodul.t_guetemessungen (lawa_nr_guetemessstelle, id_stoff, datum, messwert, probenart, beprobungsart, einheit)
  VALUES ('GM1',1,'2020-03-01',1,'S','R','mg/l'),('GM1',1,'2020-03-03',3,'S','R','mg/l');";

        /// <summary>
        /// Selects station GM1, year 2020 and Nges, and picks sampling kinds by their display texts
        /// 'Routine' and 'Stichprobe', which match the selection entries seeded in Messstelle
        /// rather than the codes.
        /// </summary>
        private static FrachtBerechnung Berechnung(DBFactory db)
        {
            // Uses the MoRE.mdb helper from DatenImportTests, since the calculation runs from the
            // same assembly directory.
            DatenImportTests.HilfsdatenbankNebenMoRE();
            var b = new FrachtBerechnung();
            b.AusAbbruch = new AbbruchKlasse();
            b.EinDol = new Dolmetscher();
            b.EinGMSFeld.Add("GM1");
            b.EinJahreFeld.Add(2020);
            b.EinStoffeFeld.Add("Nges");
            b.EinBeprobungsarten.Add("Routine");
            b.EinProbenarten.Add("Stichprobe");
            b.EinDB = db;
            return b;
        }

        /// <summary>
        /// Expected load: 4 m³/s × 2.5 mg/l = 10 g/s; × 0.0864 gives t per day (86 400 s, g to t);
        /// × 365.25 days gives 315.576 t per year.
        /// </summary>
        [Fact]
        public void JahresfrachtAusGuteUndAbfluss()
        {
            using (var pg = new PgDatenbank("010_MoRE/sql/more_schema.sql"))
            {
                // Abfluss 2, 4, 6 m³/s: Jahresmittel 4; abflussgewichtete Konzentration (1*2 + 3*6) / 8 = 2.5 mg/l
                pg.Sql(Messstelle + "INSERT INTO immissionsmodul.t_abflussmessungen VALUES ('P1','2020-03-01',2),('P1','2020-03-02',4),('P1','2020-03-03',6);");
                var db = new DBFactory();
                Assert.True(db.Verbinden("Npgsql", pg.Verbindungsstring), db.AusStatus);
                var b = Berechnung(db);
                Assert.True(b.Rechnen(), b.AusStatus);
                Assert.Equal("ok", b.AusStatus);
                db.Dispose();

                // Single asserts exactly one result row for the one station, year and substance.
                var erg = pg.Zeilen("SELECT jahr, stoff, anzahl_messungen, mq_jahr, fracht FROM immissionsmodul.t_rechenlauf_ergebnisse").Single();
                Assert.Equal(2020, erg[0]);
                Assert.Equal("Nges", erg[1]);
                // anzahl_messungen counts the two quality measurements, not the three discharge
                // days.
                Assert.Equal(2, erg[2]);
                Assert.Equal(4.0, Convert.ToDouble(erg[3]), 6);
                Assert.Equal(4 * 2.5 * 0.0864 * 365.25, Convert.ToDouble(erg[4]), 6);
            }
        }

        /// <summary>
        /// A missing discharge value makes Rechnen still return true: the run writes no result and
        /// records the gap as a message.
        /// </summary>
        [Fact]
        public void FehlendeAbflussmessungWirdGemeldet()
        {
            using (var pg = new PgDatenbank("010_MoRE/sql/more_schema.sql"))
            {
                // am 3. März fehlt der Abfluss
                pg.Sql(Messstelle + "INSERT INTO immissionsmodul.t_abflussmessungen VALUES ('P1','2020-03-01',2),('P1','2020-03-02',4);");
                var db = new DBFactory();
                Assert.True(db.Verbinden("Npgsql", pg.Verbindungsstring), db.AusStatus);
                var b = Berechnung(db);
                Assert.True(b.Rechnen(), b.AusStatus);
                db.Dispose();

                Assert.Equal(0L, pg.Wert("SELECT count(*) FROM immissionsmodul.t_rechenlauf_ergebnisse"));
                // Convert.ToString turns a null or DBNull value into an empty string, so a missing
                // message fails in Contains rather than throwing.
                Assert.Contains("P1: fehlende Messung", Convert.ToString(pg.Wert("SELECT meldung FROM immissionsmodul.t_rechenlauf_meldungen")));
            }
        }

        /// <summary>
        /// Drives FormFrachtBerechnung through its private controls; two substances, Nges and P,
        /// each with one measurement, give the run a point between substances at which to check for
        /// the abort.
        /// </summary>
        [Fact]
        public void AbbruchWaehrendDesRechenlaufsHaeltIhnAn()
        {
            using (var pg = new PgDatenbank("010_MoRE/sql/more_schema.sql"))
            {
                // zwei Stoffe: nach dem ersten fragt die Berechnung den Abbruch ab
                pg.Sql(@"
INSERT INTO metadaten.t_auswahlfelder VALUES ('Immissionsmodul > Gütemessungen > Probenart','1','Stichprobe'),
                                           ('Immissionsmodul > Gütemessungen > Beprobungsart','R','Routine');
INSERT INTO immissionsmodul.t_guetemessstellen_abflusspegel VALUES ('GM1','P1',1.0);
INSERT INTO immissionsmodul.t_guetemessungen_stoffe VALUES (1,'Nges'), (2,'P');
INSERT INTO immissionsmodul.t_guetemessungen (lawa_nr_guetemessstelle, id_stoff, datum, messwert, probenart, beprobungsart, einheit)
  VALUES ('GM1',1,'2020-03-01',1,'1','R','mg/l'),('GM1',2,'2020-03-01',1,'1','R','mg/l');
INSERT INTO immissionsmodul.t_abflussmessungen VALUES ('P1','2020-03-01',2);");
                // Called directly because this test builds the form itself instead of using
                // Berechnung.
                DatenImportTests.HilfsdatenbankNebenMoRE();
                var db = new DBFactory();
                Assert.True(db.Verbinden("Npgsql", pg.Verbindungsstring), db.AusStatus);

                // wie syneVo ("MoRE: Frachtberechnung ausführen"): Auswahl anhaken, starten; während des Laufs
                // klickt der Anwender erneut und bestätigt die Rückfrage
                var frm = new FormFrachtBerechnung { EinDB = db, m_Dol = new Dolmetscher() };
                frm.EinGMSFeld.Add("GM1");
                // The form's controls are private fields, read here through reflection; renaming
                // any of them makes GetField return null and the test fail.
                var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                var meldungen = Dialoge.Schliessend(() =>
                {
                    frm.Show();
                    // CheckAll selects every entry in the four selection boxes, so the run covers
                    // both substances.
                    foreach (string feld in new[] { "cbStoffe", "cbJahre", "cbBeprobungsarten", "cbProbenarten" })
                        ((DevExpress.XtraEditors.CheckedComboBoxEdit)typeof(FormFrachtBerechnung).GetField(feld, flags).GetValue(frm)).CheckAll();
                    var starten = (System.Windows.Forms.Button)typeof(FormFrachtBerechnung).GetField("bnStarten", flags).GetValue(frm);
                    // The queued click can run only once messages are processed, after the direct
                    // click below has started the run; it is the repeated click. The callback
                    // passed to Schliessend answers every modal window, including the
                    // confirmation, with Yes.
                    frm.BeginInvoke(new Action(starten.PerformClick));
                    starten.PerformClick();
                }, f => f.DialogResult = System.Windows.Forms.DialogResult.Yes);
                db.Dispose();

                // The abort message is collected from a message window that Schliessend closed.
                Assert.Contains(meldungen, m => m.Contains("Berechnung durch Anwender abgebrochen!"));
                // No result rows remain after the abort.
                Assert.Equal(0L, pg.Wert("SELECT count(*) FROM immissionsmodul.t_rechenlauf_ergebnisse"));
            }
        }
    }
}
