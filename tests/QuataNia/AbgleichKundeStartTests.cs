/*
 * Checks that opening the main window runs only the customer reconciliation entries whose theme is
 * listed in the themes parameter. Starten writes two Access files into the working directory: a
 * main one holding only Ada and an empty places table, and a customer one that adds Bert and one
 * place. It then builds a parameter database with two active entries, Kontakte and Orte, plus a
 * view over those entries. The constructor refuses to run if either file already exists, and
 * Dispose deletes both, so each test starts from nothing.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "Abgleich Kunde" beim Start des Hauptfensters (FormHaupt ruft AbgleichKunde.AutomatischAusfuehren, solange
    /// "Abgleich Kunde > Aktiv" nicht abgeschaltet ist): aktive Abgleiche ohne Thema oder mit einem der Themen aus
    /// "Abgleich Kunde > Themen" laufen, ein Abgleich eines anderen Themas nicht. Die Dateien cvUDV.mdb und
    /// cvUDV_Kunde.mdb liegen wie in AbgleichKundeTests im Arbeitsordner des Programms.
    /// </summary>
    public class AbgleichKundeStartTests : QuataNiaTest
    {
        /// <summary>
        /// Both paths sit in the current directory rather than the test folder, which is why the
        /// constructor checks them and Dispose removes them.
        /// </summary>
        private readonly string _udv = Path.Combine(System.Environment.CurrentDirectory, "cvUDV.mdb");
        private readonly string _kunde = Path.Combine(System.Environment.CurrentDirectory, "cvUDV_Kunde.mdb");

        public AbgleichKundeStartTests()
        {
            // Fails before any setup when files are left over, because old copies would hide
            // whether the reconciliation really copied rows.
            Assert.False(File.Exists(_udv) || File.Exists(_kunde), "cvUDV.mdb im Arbeitsordner vorhanden");
        }

        public override void Dispose()
        {
            // File.Delete does nothing for a missing file, so cleanup also works when setup
            // stopped early.
            File.Delete(_udv);
            File.Delete(_kunde);
            base.Dispose();
        }

        private string Starten(string themen)
        {
            const string Tabellen = "CREATE TABLE T_KONTAKTE (NR LONG PRIMARY KEY, NAME TEXT(50));\nINSERT INTO T_KONTAKTE VALUES (1, 'Ada');\n" +
                                    "CREATE TABLE T_ORTE (NR LONG PRIMARY KEY, NAME TEXT(50));\n";
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(_udv, Tabellen);
            // The customer file gets the same schema plus row 2 and one place, so the main file
            // afterwards shows exactly which tables were copied.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(_kunde, Tabellen + "INSERT INTO T_KONTAKTE VALUES (2, 'Bert');\nINSERT INTO T_ORTE VALUES (1, 'Aachen');\n");
            // The themes string is pasted into the SQL unquoted, so test values must not contain a
            // single quote.
            string parameter = ParameterDatenbank(
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Abgleich Kunde > Themen', '" + themen + "');\n" +
                "INSERT INTO T_Vwg_Abgleich_Kunde (ID_GUID, THEMA, TABELLE, FELDER, RICHTUNG, VOLLSTAENDIG, AKTIV) VALUES ('{A1}', 'Kontakte', 'T_KONTAKTE', 'NR', 'Kunde->SYVELIO', FALSE, TRUE);\n" +
                "INSERT INTO T_Vwg_Abgleich_Kunde (ID_GUID, THEMA, TABELLE, FELDER, RICHTUNG, VOLLSTAENDIG, AKTIV) VALUES ('{A2}', 'Orte', 'T_ORTE', 'NR', 'Kunde->SYVELIO', FALSE, TRUE);\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + Path.Combine(Ordner, "Parameter", "syneVo.mdb") + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Abgleiche', 'Abgleiche', 'Abgleich', 'Para', 'T_Vwg_Abgleich_Kunde', 'SELECT ID_GUID, TABELLE, STATUS FROM T_Vwg_Abgleich_Kunde', 'ID_GUID', 'TABELLE', FALSE, '');\n" +
                Feld("Abgleiche", "ID_GUID", "String", 1, "Id") + Feld("Abgleiche", "TABELLE", "String", 2, "Tabelle") + Feld("Abgleiche", "STATUS", "String", 3, "Stand") + Struktur("Abgleiche"));
            return parameter;
        }

        [Fact]
        public void AbgleicheDerThemenLaufenBeimStart()
        {
            string parameter = Starten("Kontakte");
            // Opening the window is the only trigger; the checks follow directly with no further
            // action.
            using (syneVo.FormHaupt form = Hauptfenster(parameter, "Abgleiche"))
            {
                // Only the Kontakte entry matches the theme, so Bert lands next to Ada while
                // T_ORTE stays empty.
                Assert.Equal(new[] { "Ada", "Bert" }, AccessZeilen(_udv, "SELECT NAME FROM T_KONTAKTE ORDER BY NR").Select(z => z[0]));
                Assert.Empty(AccessZeilen(_udv, "SELECT NAME FROM T_ORTE"));
                // Rows are joined as ID|STATUS. {A1} records OK, while {A2} keeps an empty status
                // because it did not run.
                Assert.Equal(new[] { "{A1}|OK", "{A2}|" }, AccessZeilen(parameter, "SELECT ID_GUID, STATUS FROM T_Vwg_Abgleich_Kunde ORDER BY ID_GUID").Select(z => string.Join("|", z)));
                form.Close();
            }
        }
    }
}
