/*
 * Tests the special function that assigns users to a theme, on a theme table holding the single
 * theme T1. Anlegen fills the rights table with anna and bernd and assigns bernd to T1 beforehand.
 * When alleZugeordnet is set, it also assigns anna and Standard. It then opens the themes view in
 * write mode with T1 selected. One test ticks anna in the dialog and expects her to be stored. The
 * other expects a message and no new rows.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "Ausspielung: Benutzer zuordnen (auf Thema)" über den Verteiler der Sonderfunktionen auf einer Thementabelle: der
    /// Dialog bietet die Benutzer aus T_Vwg_Rechte an, die dem gewählten Thema noch nicht zugeordnet sind, und trägt die
    /// angehakten in T_Vwg_Ausspielung_Themen_Benutzer ein; sind schon alle zugeordnet, wird gemeldet und nichts eingetragen.
    /// </summary>
    public class AusspielungTests : QuataNiaTest
    {
        /// <summary>
        /// Set by Anlegen and read by Zugeordnet, so Anlegen must run before any check.
        /// </summary>
        private string _parameter;

        private syneVo.FormHaupt Anlegen(bool alleZugeordnet)
        {
            _parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            ParameterDatenbank(
                "INSERT INTO T_Vwg_Rechte (AnmeldeName, BenutzerKlarname, Bereich) VALUES ('anna', 'Anna A.', 'Nord');\n" +
                "INSERT INTO T_Vwg_Rechte (AnmeldeName, BenutzerKlarname, Bereich) VALUES ('bernd', 'Bernd B.', 'Süd');\n" +
                "CREATE TABLE T_Themen (ID TEXT(255) PRIMARY KEY, Name TEXT(255));\n" +
                "INSERT INTO T_Themen (ID, Name) VALUES ('T1', 'Wasser');\n" +
                "CREATE TABLE T_Vwg_Ausspielung_Themen_Benutzer (ID_GUID TEXT(255) PRIMARY KEY, ID_THEMA TEXT(255), AnmeldeName TEXT(255));\n" +
                "INSERT INTO T_Vwg_Ausspielung_Themen_Benutzer (ID_GUID, ID_THEMA, AnmeldeName) VALUES ('g1', 'T1', 'bernd');\n" +
                (alleZugeordnet ? "INSERT INTO T_Vwg_Ausspielung_Themen_Benutzer (ID_GUID, ID_THEMA, AnmeldeName) VALUES ('g2', 'T1', 'anna');\n" +
                                  "INSERT INTO T_Vwg_Ausspielung_Themen_Benutzer (ID_GUID, ID_THEMA, AnmeldeName) VALUES ('g3', 'T1', 'Standard');\n" : "") +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + _parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Themen', 'Themen', 'Thema', 'Para', 'T_Themen', 'SELECT ID, Name FROM T_Themen', 'ID', 'Name', FALSE, '');\n" +
                Feld("Themen", "ID", "String", 1, "Id") + Feld("Themen", "Name", "String", 2) + Struktur("Themen"));
            var form = Hauptfenster(_parameter, "Themen");
            Schreibmodus(form);
            // Selects the T1 row through its Id column, so the function works on that theme.
            Waehle(form, "Id", "T1");
            return form;
        }

        private string[] Zugeordnet()
        {
            // Returns the login names assigned to T1, in the order the Access query sorts them.
            return AccessZeilen(_parameter, "SELECT AnmeldeName FROM T_Vwg_Ausspielung_Themen_Benutzer WHERE ID_THEMA = 'T1' ORDER BY AnmeldeName").Select(z => z[0]).ToArray();
        }

        [Fact]
        public void AngehakteBenutzerWerdenDemThemaZugeordnet()
        {
            // Filled inside the dialog callback, so the offered list can be checked after the
            // function has returned.
            string[] angeboten = null;
            using (syneVo.FormHaupt form = Anlegen(false))
            {
                DialogBedienen = f =>
                {
                    // The dialog must hold exactly one grid. Column 1 carries the login name and
                    // column 0 the tick box.
                    var benutzer = f.Controls.OfType<DataGridView>().Single();
                    angeboten = benutzer.Rows.Cast<DataGridViewRow>().Select(z => (string)z.Cells[1].Value).ToArray();
                    // Only anna is ticked. Standard is offered but left unticked, so it must not
                    // be stored.
                    benutzer.Rows.Cast<DataGridViewRow>().Single(z => (string)z.Cells[1].Value == "anna").Cells[0].Value = true;
                    f.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                };

                Assert.True(Sonderfunktion(form, "Ausspielung: Benutzer zuordnen (auf Thema)"));

                // If the callback is still set, the dialog never used it, and the collected
                // messages explain why.
                Assert.True(DialogBedienen == null, string.Join(" | ", Meldungen));
                Assert.Empty(Meldungen);
                // bernd is missing because g1 already assigns him. Standard is offered although it
                // is not in the rights table.
                Assert.Equal(new[] { "anna", "Standard" }, angeboten);
                Assert.Equal(new[] { "anna", "bernd" }, Zugeordnet());
                form.Close();
            }
        }

        [Fact]
        public void SindAlleZugeordnetWirdNichtsEingetragen()
        {
            using (syneVo.FormHaupt form = Anlegen(true))
            {
                Assert.True(Sonderfunktion(form, "Ausspielung: Benutzer zuordnen (auf Thema)"));

                // The only effect is this message. The three prepared assignments stay exactly as
                // they were.
                Assert.Equal(new[] { "Es können diesem Thema keine weiteren Benutzer zugewiesen werden." }, Meldungen);
                Assert.Equal(new[] { "anna", "bernd", "Standard" }, Zugeordnet());
                form.Close();
            }
        }
    }
}
