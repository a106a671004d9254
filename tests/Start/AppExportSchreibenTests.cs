/*
 * Drives the private writing steps of syneVo.AppExport through reflection against a real SQLite
 * app database in a temporary folder. The first test opens app.db3 and injects that connection. It
 * then creates four tables, fills the private input fields with one record each, runs the four
 * writing steps in order and reads every table back as text. The second test points the export at
 * a small Jet database and checks which object types are collected when no area is given. Each
 * test instance has its own folder, which Dispose removes.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using Xunit;

namespace Tests.Start
{
    /// <summary>
    /// Schreibschritte des App-Exports (AppExport.Schreiben.cs) in die App-Datenbank: Formular der Tabelle, Auswahlwerte,
    /// Objektdaten und externe Dateien landen in den Tabellen, die AppExport.TabellenAnlegen.cs anlegt.
    /// </summary>
    public class AppExportSchreibenTests : IDisposable
    {
        /// <summary>
        /// The folder gets a new GUID per test instance (xUnit creates one instance per test), so
        /// tests never share database files.
        /// </summary>
        private readonly string _ordner = Path.Combine(Path.GetTempPath(), "syneVoAppExport_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Every field and method reached by reflection here is a private instance member.
        /// </summary>
        private const BindingFlags Privat = BindingFlags.Instance | BindingFlags.NonPublic;

        public AppExportSchreibenTests()
        {
            Directory.CreateDirectory(_ordner);
        }

        public void Dispose()
        {
            // Pooled SQLite connections can keep app.db3 open, so the pools are cleared before the
            // folder is deleted. A failed delete is ignored so that cleanup does not fail the
            // test.
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(_ordner, true); } catch (IOException) { }
        }

        /// <summary>
        /// Calls a private method with no parameters and returns its boxed result. Callers cast
        /// that result to bool. A misspelled name makes GetMethod return null, and the call then
        /// throws.
        /// </summary>
        private static object Rufe(object export, string methode)
        {
            return typeof(syneVo.AppExport).GetMethod(methode, Privat).Invoke(export, null);
        }

        /// <summary>
        /// Replaces a private field of the export, so a step can run without the code that normally
        /// fills it.
        /// </summary>
        private static void Setze(object export, string feld, object wert)
        {
            typeof(syneVo.AppExport).GetField(feld, Privat).SetValue(export, wert);
        }

        /// <summary>
        /// Reads every row of the query into one string, with "|" between columns and " / " between
        /// rows. For example, one row (1, Orte, art) gives "1|Orte|art". An empty result gives "".
        /// Convert.ToString turns a boolean into "True" and DBNull into "".
        /// </summary>
        private static string Zeile(SQLiteConnection verbindung, string sql)
        {
            using (var befehl = new SQLiteCommand(sql, verbindung))
            using (var r = befehl.ExecuteReader())
            {
                var werte = new List<string>();
                while (r.Read())
                {
                    var zeile = new List<string>();
                    for (int i = 0; i < r.FieldCount; i++) zeile.Add(Convert.ToString(r.GetValue(i)));
                    werte.Add(string.Join("|", zeile));
                }
                return string.Join(" / ", werte);
            }
        }

        [Fact]
        public void FormularAuswahlwerteDatenUndExterneDateienWerdenGeschrieben()
        {
            string datei = Path.Combine(_ordner, "plan.pdf");
            File.WriteAllText(datei, "PDF");

            // This test never creates the .mdb path; every input the steps need is injected into
            // private fields below.
            var export = new syneVo.AppExport(Path.Combine(_ordner, "syneVo.mdb"), Path.Combine(_ordner, "export.log"));
            using (var app = new SQLiteConnection("Data Source=" + Path.Combine(_ordner, "app.db3")))
            {
                app.Open();
                // The tables are later read through this same connection, so the creating and
                // writing steps must use the injected m_SQLite field.
                Setze(export, "m_SQLite", app);
                // The table name is the assert message, so a failing creation step names its
                // table.
                foreach (string tabelle in new[] { "UDVFormulare", "UDVAuswahlfelder", "UDVDaten", "ExterneDateien" })
                    Assert.True((bool)Rufe(export, "Tabelle" + tabelle + "Erzeugen"), tabelle);

                // The expected UDVFormulare row takes its TabellenId from Id "Orte" and shows
                // Unterformular as "True". The remark keeps its apostrophe unchanged, so the value
                // survives quoting in SQL.
                Setze(export, "m_TabellenInfo", new syneVo.AppTabellenInfo
                {
                    Id = "Orte", App_ImportIndex = 3, App_GruppenName = "Stamm", App_FormularName = "Ort erfassen", App_ObjektTyp = "Ort",
                    App_Unterformular = true, App_GruppenSchriftgroesse = 12, App_Bemerkungen = "Peter's Liste"
                });
                Setze(export, "m_Auswahlfelder", new List<syneVo.AppExport.UDVAuswahlfeld>
                {
                    new syneVo.AppExport.UDVAuswahlfeld { m_TabellenId = "Orte", m_FeldName = "art", m_Wert = "Stadt", m_Schluessel = "1", m_Textzusatz = "" }
                });
                Setze(export, "m_DatenListe", new List<syneVo.UDVDaten>
                {
                    new syneVo.UDVDaten { m_ObjektTyp = "Ort", m_ObjektId = "7", m_FeldName = "name", m_FeldWert = "Bonn" }
                });
                Setze(export, "m_ExterneDateien", new List<syneVo.ExterneDatei>
                {
                    new syneVo.ExterneDatei { m_ObjektTyp = "Ort", m_ObjektId = "7", m_FeldName = "plan", m_DateiPfad = datei }
                });
                // The list is kept here so the test can check what the external file step adds to
                // the export package.
                var paket = new List<string>();
                Setze(export, "m_ExterneDateienListe", paket);

                // Each writing step returns bool. They run in the same order in which their tables
                // were created.
                foreach (string schritt in new[] { "SchreibeUDVFormulare", "SchreibeUDVAuswahlfelder", "SchreibeUDVDaten", "SchreibeExterneDateien" })
                    Assert.True((bool)Rufe(export, schritt), schritt);

                // The Id column starts at 1 for the first written row.
                Assert.Equal("1|3|Stamm|Ort erfassen|Orte|Ort|True|12|Peter's Liste",
                    Zeile(app, "SELECT Id, ImportIndex, GruppenName, FormularName, TabellenId, ObjektTyp, Unterformular, GruppenSchriftgroesse, Bemerkung FROM UDVFormulare"));
                Assert.Equal("1|Orte|art|Stadt|1", Zeile(app, "SELECT Id, TabellenId, FeldName, Wert, Schluessel FROM UDVAuswahlfelder"));
                Assert.Equal("1|Ort|7|name|Bonn", Zeile(app, "SELECT Id, ObjektTyp, ObjektId, FeldName, FeldWert FROM UDVDaten"));
                // In der App-Datenbank steht nur der Dateiname, die Datei selbst geht ins Exportpaket
                Assert.Equal("1|Ort|7|plan|plan.pdf", Zeile(app, "SELECT Id, ObjektTyp, ObjektId, FeldName, DateiPfad FROM ExterneDateien"));
                // The package list receives exactly one entry: the full path given in m_DateiPfad.
                Assert.Equal(new[] { datei }, paket);
            }
        }

        [Fact]
        public void OhneBereichKommenNurExportierteObjekttypen()
        {
            string mdb = Path.Combine(_ordner, "syneVo.mdb");
            // 'Orte' is marked for export with no area. 'Wege' is not marked for export but does
            // carry the area 'Nord,'. With an empty area only Orte's object type "Ort" may come
            // back.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(mdb,
                "CREATE TABLE T_Sachdaten_Tabellen (Id TEXT(255) PRIMARY KEY, App_Export YESNO, App_ExportBereiche TEXT(255), App_ObjektTyp TEXT(255));\n" +
                "INSERT INTO T_Sachdaten_Tabellen VALUES ('Orte', True, NULL, 'Ort');\n" +
                "INSERT INTO T_Sachdaten_Tabellen VALUES ('Wege', False, 'Nord,', 'Weg');\n");
            var export = new syneVo.AppExport(mdb, Path.Combine(_ordner, "export.log"));
            var para = new SYVELIO.DB { FehlerMeldungAusgeben = false };
            // If the connection fails, the status text becomes the assert message.
            Assert.True(para.Verbinden("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + mdb), para.AusStatus);
            // HoleObjekttypen reads through m_DBPara, so the open Jet connection is injected
            // first.
            Setze(export, "m_DBPara", para);

            // The single string argument is the area. The empty string stands for no area.
            Assert.True((bool)typeof(syneVo.AppExport).GetMethod("HoleObjekttypen", Privat).Invoke(export, new object[] { "" }));

            Assert.Equal(new[] { "Ort" }, (List<string>)typeof(syneVo.AppExport).GetField("m_ObjektTypen", Privat).GetValue(export));
            para.Dispose();
        }
    }
}
