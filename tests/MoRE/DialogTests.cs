// MoRE-Dialoge, wie syneVo sie aus den Sonderfunktionen öffnet (SonderfunktionenMoRE*.cs: Konstruktor, Eingaben, Show);
// ihre .resx fehlt, ohne die Platzhalter-Ressourcen scheitert schon der Konstruktor (MissingManifestResourceException).
using System;
using System.Windows.Forms;
using global::MoRE.KKM_Rechenkern;
using global::MoRE.Rechenkern;
using SYVELIO;
using Xunit;

namespace Tests.MoRE
{
    [Collection("MoRE")]
    public class DialogTests
    {
        [Fact]
        public void DialogeDerSonderfunktionenOeffnen()
        {
            using (var pg = new PgDatenbank("010_MoRE/sql/more_schema.sql"))
            {
                // FormEmissionenBilanzzeitraum wählt beim Laden den ersten Bilanzzeitraum, FormKKM_RechenkernHierarchisch
                // baut den Baum der Rechenstapel aus mindestens einem
                pg.Sql("INSERT INTO metadaten.t_bilanz_zeitraeume VALUES ('BZ', 2020, 2021);" +
                       "INSERT INTO kkm_berechnung.t_rechenstapel_vwg (id, bezeichnung) VALUES (1, 'Frachten')");
                var dol = new Dolmetscher();
                var dialoge = new Func<DBFactory, Form>[]
                {
                    db => new global::MoRE.FormDatenImport { EinDB = db, EinAnwender = "test", EinBereich = "", EinDol = dol },
                    db => { var f = new FormRechenkernHierarchisch(dol) { EinDB = db, Anwender = "test" }; f.EinEzgFeld.Add(1); return f; },
                    db => { var f = new FormFrachtBerechnung { EinDB = db, m_Dol = dol }; f.EinGMSFeld.Add("GM1"); return f; },
                    db => new FormEmissionenBilanzzeitraum { EinDB = db, EinErgebnisSatz = 1, m_Dol = dol },
                    db => new FormErgebnisSatz { EinDB = db, EinRechenlaufId = 1, FuerKkm = false, EinDol = dol },
                    db => { var f = new FormKKM_RechenkernHierarchisch(dol) { EinDB = db }; f.EinObjektFeld.Add(new KKM_Rechenkern.ObjektInfo(ObjektTyp.Kante, 1)); return f; },
                };
                foreach (var dialog in dialoge)
                {
                    // je Dialog eine eigene Verbindung, wie das Hauptfenster sie nach den meisten Dialogen neu aufbaut
                    var db = new DBFactory();
                    Assert.True(db.Verbinden("Npgsql", pg.Verbindungsstring), db.AusStatus);
                    Form f = null;
                    var meldungen = Dialoge.Schliessend(() => { f = dialog(db); f.Show(); Application.DoEvents(); });
                    Assert.True(f.Visible, f.GetType().Name + ": " + string.Join(" | ", meldungen));
                    f.Close();
                    // die Verbindung ist danach frei (das Hauptfenster lädt seine Tabelle über dieselbe)
                    bool frei = false;
                    meldungen = Dialoge.Schliessend(() => frei = db.SQLAktion("SELECT 1"));
                    Assert.True(frei, f.GetType().Name + ": " + string.Join(" | ", meldungen));
                    db.Dispose();
                }
            }
        }
    }
}
