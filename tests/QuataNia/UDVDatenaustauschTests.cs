/*
 * Builds an app upload with a changed password in the input folder and fills the parameter
 * database so automatic data exchange is active. It then opens the main window, and the data
 * exchange dialog comes up while the window is being built. The DialogBedienen callback presses
 * both buttons and keeps the dialog's title, status text and result in fields. After Hauptfenster
 * returns, the tests check those fields along with the password, archive, log row and parameters.
 * Starten takes the value of the import Aktiv flag, so one test runs the full exchange and the
 * other meets an import that is already running.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// Automatischer Datenaustausch der UDV Apps beim Aufbau des Tabellenbaums (FormHaupt → QuataNia.UDVDatenaustausch):
    /// hat der Anwender den Datenaustausch aktiv und liegt ein Upload einer App im Eingangspfad, öffnet der Dialog;
    /// "Datenaustausch durchführen" importiert den Upload (hier eine Passwortänderung eines App-Benutzers), archiviert
    /// ihn im Ausgangspfad, exportiert die Formulare und merkt sich die Durchführung. Läuft schon ein Import, wird das
    /// gemeldet und nichts getan.
    /// </summary>
    public class UDVDatenaustauschTests : QuataNiaTest
    {
        private string Parameter => Path.Combine(Ordner, "Parameter", "syneVo.mdb");
        /// <summary>
        /// One device subfolder inside the input path. A successful import removes it and archives
        /// it as Geraet1.zip under Ausgang\Archiv.
        /// </summary>
        private string Upload => Path.Combine(Ordner, "Eingang", "Geraet1");

        /// <summary>
        /// Filled only inside the dialog callback. They stay null or default if the dialog never
        /// opens, and the assertions then fail.
        /// </summary>
        private string _titel, _status;
        private DialogResult _ergebnis;

        /// <summary>
        /// Upload der App (nur Parameter und Benutzer verschlüsselt, ohne Formularwerte, App-Benutzer "monteur" mit neuem Passwort) und Hauptfenster;
        /// der Dialog wird mit "Datenaustausch durchführen" und "Schliessen" bedient.
        /// </summary>
        private syneVo.FormHaupt Starten(string importAktiv)
        {
            string ausgang = Path.Combine(Ordner, "Ausgang");
            Directory.CreateDirectory(Upload);
            Directory.CreateDirectory(ausgang);
            // The app database. Parameter values, the user name and the change date are encrypted
            // with App, while the password 'neu' is stored as it is. The form tables are created
            // without rows.
            Sql(Path.Combine(Upload, "app.db3"),
                "CREATE TABLE UDVParameter (ParameterName TEXT, ParameterWert TEXT); INSERT INTO UDVParameter VALUES ('" + App("UDV Apps > Allgemein > DB verschlüsseln") + "', '" + App("0") + "'); " +
                "CREATE TABLE UDVBenutzer (BenutzerName TEXT, Passwort TEXT, PasswortAenderungDatum TEXT); INSERT INTO UDVBenutzer VALUES ('" + App("monteur") + "', 'neu', '" + App("13.12.2026 10:00:00") + "'); " +
                "CREATE TABLE UDVFormulare (TabellenId TEXT, ImportIndex INTEGER, ObjektFeld TEXT, IdFeld TEXT, ObjektTyp TEXT, ObjektBezeichnungFeld TEXT); " +
                "CREATE TABLE UDVFormularWerte (TabellenId TEXT, ObjektId TEXT, FeldName TEXT, FeldWert TEXT); " +
                "CREATE TABLE UDVAuswahlfelder (Id INTEGER, TabellenId TEXT, FeldName TEXT, Wert TEXT, Schluessel TEXT);");
            // Pairs of name and value, each inserted with the prefix 'UDV Apps > '. Exchange is
            // active with interval 1 and an empty last run, and the output path doubles as archive
            // and export path.
            string[,] werte =
            {
                { "Automatischer Datenaustausch > Aktiv", "1" }, { "Automatischer Datenaustausch > Intervall", "1" },
                { "Automatischer Datenaustausch > Letzte Durchführung", "" }, { "Import > Aktiv", importAktiv }, { "Export > Aktiv", "0" },
                { "Import > Rechte setzen", "0" }, { "Export > Rechte setzen", "0" }, { "Import > Eingangspfad", Path.Combine(Ordner, "Eingang") },
                { "Import > Ausgangspfad", ausgang }, { "Export > Pfad", ausgang },
            };
            // Grants App_Datenaustausch_aktiv to the rights rows. The app user monteur starts with
            // password 'alt' and a change date earlier than the one in the upload.
            ParameterDatenbank(
                "UPDATE T_Vwg_Rechte SET App_Datenaustausch_aktiv = TRUE;\n" +
                string.Concat(Enumerable.Range(0, werte.GetLength(0)).Select(i => "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('UDV Apps > " + werte[i, 0] + "', '" + werte[i, 1] + "');\n")) +
                "INSERT INTO T_Vwg_AppBenutzer (BenutzerName, Passwort, PasswortAenderungDatum) VALUES ('monteur', 'alt', '01.12.2026 10:00:00');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + Parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Datenquellen', 'Datenquellen', 'Datenquelle', 'Para', 'T_Daten_Quellen', 'SELECT Name, Provider FROM T_Daten_Quellen', 'Name', 'Name', FALSE, '');\n" +
                Feld("Datenquellen", "Name", "String", 1) + Feld("Datenquellen", "Provider", "String", 2) + Struktur("Datenquellen"));
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(Path.Combine(Ordner, "Parameter", "syneVo_Kunde.mdb"), "CREATE TABLE T_Allgemeine_Parameter (Name TEXT(255) PRIMARY KEY, Wert MEMO);\n");
            DialogBedienen = f =>
            {
                _titel = f.Text;
                // The status is read after the exchange button and before closing. The last
                // TextBox of the dialog holds the status log.
                f.Controls.OfType<Button>().Single(b => b.Text == "Datenaustausch durchführen").PerformClick();
                _status = f.Controls.OfType<TextBox>().Last().Text;
                f.Controls.OfType<Button>().Single(b => b.Text == "Schliessen").PerformClick();
                _ergebnis = f.DialogResult;
            };
            // The dialog opens while the main window is built, so the callback has already run
            // when this returns.
            return Hauptfenster(Parameter, "Datenquellen");
        }

        /// <summary>Wie die App Parameter und Benutzer in ihrer Datenbank ablegt: verschlüsselt</summary>
        private static string App(string text) => syneVo.StringCipher.Encrypt(text);

        /// <summary>
        /// Reads one parameter below 'UDV Apps &gt; '; Single expects exactly one row.
        /// </summary>
        private string Wert(string name)
        {
            return AccessZeilen(Parameter, "SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = 'UDV Apps > " + name + "'").Single()[0];
        }

        private string Passwort()
        {
            return AccessZeilen(Parameter, "SELECT Passwort FROM T_Vwg_AppBenutzer WHERE BenutzerName = 'monteur'").Single()[0];
        }

        [Fact]
        public void UploadWirdBeimStartImportiertUndArchiviert()
        {
            using (syneVo.FormHaupt form = Starten("0"))
            {
                Assert.Equal("UDV Apps Datenaustausch", _titel);
                Assert.Equal(DialogResult.OK, _ergebnis);
                // The status is split on CRLF, and lines starting with 'Dauer' carry timings and
                // are dropped. The remaining four step messages must come in exactly this order,
                // import before export.
                Assert.Equal(new[] { "Starte Import. Dies kann einige Minuten dauern...", "Import durchgeführt.", "Starte Export. Dies kann einige Minuten dauern...", "Export durchgeführt." },
                    _status.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Where(z => !z.StartsWith("Dauer")));
                Assert.Empty(Meldungen);
                // The password 'neu' from the upload has replaced 'alt'.
                Assert.Equal("neu", Passwort());
                Assert.False(Directory.Exists(Upload));
                Assert.True(File.Exists(Path.Combine(Ordner, "Ausgang", "Archiv", "Geraet1.zip")));
                // Exactly one log row: the import of app.db3 with status OK.
                Assert.Equal(new[] { "Import", "app.db3", "OK" }, AccessZeilen(Parameter, "SELECT Art, Datei, Status FROM T_Vwg_AppExporteImporte").Single());
                // Both Aktiv flags are back at 0 after the exchange.
                Assert.Equal("0", Wert("Import > Aktiv"));
                Assert.Equal("0", Wert("Export > Aktiv"));
                // The last run is recorded starting with today's date in dd.MM.yyyy.
                Assert.StartsWith(DateTime.Now.ToString("dd.MM.yyyy"), Wert("Automatischer Datenaustausch > Letzte Durchführung"));
                form.Close();
            }
        }

        [Fact]
        public void LaufenderImportWirdNichtGestoert()
        {
            using (syneVo.FormHaupt form = Starten("1"))
            {
                Assert.Equal(DialogResult.OK, _ergebnis);
                // The refusal appears in the dialog's status text rather than as a separate
                // message, and the dialog still closes with OK.
                Assert.StartsWith("Es wird momentan schon ein Import ausgeführt!", _status);
                Assert.Equal("alt", Passwort());
                // The upload stays in place, the flag stays 1 and no last run is recorded.
                Assert.True(File.Exists(Path.Combine(Upload, "app.db3")));
                Assert.Equal("1", Wert("Import > Aktiv"));
                Assert.Equal("", Wert("Automatischer Datenaustausch > Letzte Durchführung"));
                form.Close();
            }
        }
    }
}
