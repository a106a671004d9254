/*
 * Opens the main window on a UDV table that lists the parameter database's own data sources,
 * selects the extra Oracle source "TK" in write mode, and runs the history installation special
 * function on it. The dialog handler posts its clicks with BeginInvoke and finds controls by their
 * text through the recursive walk in Alle. Tabellen counts the three expected tables in the data
 * source user's schema, and that count decides each test.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "UDV: Historisierung: Installation" über den Verteiler der Sonderfunktionen auf der Liste der Datenquellen: im
    /// Fenster werden die Tabellen für Historie, Archiv und Schnappschüsse im Schema der gewählten Datenquelle
    /// (Oracle-Ersatz auf dem lokalen PostgreSQL) angelegt; ohne Tabellennamen wird gemeldet und nichts angelegt.
    /// </summary>
    public class HistorisierungInstallationTests : QuataNiaTest
    {
        private syneVo.FormHaupt Anlegen()
        {
            // The parameter database is also registered as the Access data source "Para", so its
            // T_Daten_Quellen table can be shown as a UDV table.
            string parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            // A table that exists beforehand but is outside the names counted by Tabellen.
            OracleSql("CREATE TABLE T_VORHANDEN (ID NUMBER(10))");
            ParameterDatenbank(OracleDatenquelle("TK") +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Datenquellen', 'Datenquellen', 'Datenquelle', 'Para', 'T_Daten_Quellen', 'SELECT Name FROM T_Daten_Quellen', 'Name', 'Name', FALSE, '');\n" +
                Feld("Datenquellen", "Name", "String", 1) + Struktur("Datenquellen"));
            var form = Hauptfenster(parameter, "Datenquellen");
            Schreibmodus(form);
            Waehle(form, "Name", "TK");
            return form;
        }

        private static System.Collections.Generic.IEnumerable<Control> Alle(Control c)
        {
            // Walks the control tree depth-first and yields each control before its descendants,
            // so controls inside containers are found as well.
            return c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(Alle(k)));
        }

        private int Tabellen()
        {
            // Schema and table names are compared upper-cased, so the count does not depend on the
            // case the tables were created in. The result ranges from 0 to 3.
            return System.Convert.ToInt32(OracleSql("SELECT COUNT(*) FROM information_schema.tables WHERE upper(table_schema) = '" + OracleBenutzer + "' AND upper(table_name) IN ('T_VWG_HISTORISIERUNG', 'T_VWG_ARCHIVIERUNG', 'T_VWG_SCHNAPPSCHUSS')"));
        }

        [Fact]
        public void TabellenEntstehenImSchemaDerDatenquelle()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // BeginInvoke defers the click until the dialog's message loop runs. The OK button
                // is found by its text anywhere in the control tree.
                DialogBedienen = f => f.BeginInvoke(new System.Action(() => Alle(f).OfType<Button>().Single(b => b.Text == "OK").PerformClick()));

                Assert.True(Sonderfunktion(form, "UDV: Historisierung: Installation"));

                Assert.Equal(new[] { "Tabellen installiert." }, Meldungen);
                Assert.Equal(3, Tabellen());
                // The new history table exists and holds no rows.
                Assert.Equal(0, System.Convert.ToInt32(OracleSql("SELECT COUNT(*) FROM T_VWG_HISTORISIERUNG")));
                form.Close();
            }
        }

        [Fact]
        public void OhneTabellennamenWirdNichtsAngelegt()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                DialogBedienen = f => f.BeginInvoke(new System.Action(() =>
                {
                    // The archive name box is found by its default text and emptied.
                    Alle(f).OfType<TextBox>().First(t => t.Text == "VWG_ARCHIVIERUNG").Text = "";
                    // OK with an empty required field only reports the message and leaves the
                    // window open, so Abbrechen then closes it.
                    Alle(f).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                    Alle(f).OfType<Button>().Single(b => b.Text == "Abbrechen").PerformClick();
                }));

                Assert.True(Sonderfunktion(form, "UDV: Historisierung: Installation"));

                Assert.Equal(new[] { "Bitte füllen Sie die mit * gekennzeichneten Felder!" }, Meldungen);
                // None of the three tables may exist afterwards.
                Assert.Equal(0, Tabellen());
                form.Close();
            }
        }
    }
}
