/*
 * Anlegen seeds two app users, anna and bernd, with encrypted passwords and registers
 * T_Vwg_AppBenutzer as the table AppBenutzer. It opens that table in write mode with anna
 * selected. PasswortSetzen drives the non-modal window, and Passwoerter reads the stored passwords
 * in name order, so bernd's value shows that only the selected user changed. Comparing with Geheim
 * works only because Encrypt gives the same text again for the same password.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "UDV Apps: Passwort ändern/zurücksetzen" über den Verteiler der Sonderfunktionen auf einer Tabelle der App-Benutzer
    /// (T_Vwg_AppBenutzer in der Access-Datenbank der Tabelle): das Fenster "Passwort setzen" speichert das neue Passwort,
    /// wenn das alte stimmt; Zurücksetzen leert es nach der Rückfrage; ein falsches altes Passwort ändert nichts. Die
    /// Passwörter stehen verschlüsselt in der Tabelle (StringCipher, wie die App sie bekommt).
    /// </summary>
    public class UDVAppPasswortTests : QuataNiaTest
    {
        /// <summary>
        /// Path of the parameter database, set by Anlegen and read by Passwoerter and the tests.
        /// </summary>
        private string _parameter;

        private syneVo.FormHaupt Anlegen()
        {
            _parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            ParameterDatenbank(
                "INSERT INTO T_Vwg_AppBenutzer (BenutzerName, Passwort) VALUES ('anna', '" + Geheim("altesPasswort") + "');\n" +
                "INSERT INTO T_Vwg_AppBenutzer (BenutzerName, Passwort) VALUES ('bernd', '" + Geheim("berndsPasswort") + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + _parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('AppBenutzer', 'AppBenutzer', 'Benutzer', 'Para', 'T_Vwg_AppBenutzer', 'SELECT BenutzerName FROM T_Vwg_AppBenutzer', 'BenutzerName', 'BenutzerName', FALSE, '');\n" +
                Feld("AppBenutzer", "BenutzerName", "String", 1, "Benutzer") + Struktur("AppBenutzer"));
            var form = Hauptfenster(_parameter, "AppBenutzer");
            Schreibmodus(form);
            Waehle(form, "Benutzer", "anna");
            return form;
        }

        /// <summary>
        /// Gives the stored form of a password for seeding and for comparing.
        /// </summary>
        private static string Geheim(string passwort) => syneVo.StringCipher.Encrypt(passwort);

        private string[] Passwoerter()
        {
            // Sorted by name, index 0 is anna and index 1 is bernd.
            return AccessZeilen(_parameter, "SELECT Passwort FROM T_Vwg_AppBenutzer ORDER BY BenutzerName").Select(z => z[0]).ToArray();
        }

        /// <summary>
        /// Füllt das (nicht modale) Fenster "Passwort setzen" mit altem, neuem und wiederholtem Passwort und drückt OK.
        /// </summary>
        private static void PasswortSetzen(string alt, string neu)
        {
            Form fenster = Application.OpenForms.Cast<Form>().Single(f => f.Name == "FormUDVAppPasswortAendern");
            // Editable boxes ordered by Top are the old password, the new password and its
            // repetition.
            var felder = fenster.Controls.OfType<TextBox>().Where(t => !t.ReadOnly).OrderBy(t => t.Top).ToList();
            felder[0].Text = alt;
            felder[1].Text = neu;
            // The repetition gets the same text, so old password and new password are the only
            // cases under test.
            felder[2].Text = neu;
            fenster.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
        }

        [Fact]
        public void PasswortWirdGeaendertUndZurueckgesetzt()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Assert.True(Sonderfunktion(form, "UDV Apps: Passwort ändern"));
                PasswortSetzen("altesPasswort", "neuesPasswort");

                Assert.Equal(new[] { "Neues Passwort gespeichert." }, Meldungen);
                // After saving, the window is closed.
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Name == "FormUDVAppPasswortAendern");
                Assert.Equal(new[] { Geheim("neuesPasswort"), Geheim("berndsPasswort") }, Passwoerter());
                // The stored value is encrypted, not the plain new password.
                Assert.NotEqual("neuesPasswort", Passwoerter()[0]);
                // Saving also fills PasswortAenderungDatum for anna.
                Assert.NotEmpty(AccessZeilen(_parameter, "SELECT PasswortAenderungDatum FROM T_Vwg_AppBenutzer WHERE BenutzerName = 'anna'").Single()[0]);

                Meldungen.Clear();
                // anna is selected again before the second function runs on her row.
                Waehle(form, "Benutzer", "anna");
                Assert.True(Sonderfunktion(form, "UDV Apps: Passwort zurücksetzen"));

                // The confirmation question and the result both show up as messages, and the reset
                // leaves an empty string as anna's password.
                Assert.Equal(new[] { "Möchten Sie das Passwort für diesen Benutzer wirklich zurücksetzen?", "Passwort zurückgesetzt!" }, Meldungen);
                Assert.Equal(new[] { "", Geheim("berndsPasswort") }, Passwoerter());
                form.Close();
            }
        }

        [Fact]
        public void FalschesAltesPasswortAendertNichts()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Assert.True(Sonderfunktion(form, "UDV Apps: Passwort ändern"));
                // The old password does not match, so neither row changes.
                PasswortSetzen("geraten", "neuesPasswort");

                Assert.Equal(new[] { "Das alte Passwort ist falsch!" }, Meldungen);
                Assert.Equal(new[] { Geheim("altesPasswort"), Geheim("berndsPasswort") }, Passwoerter());
                // After the refusal the window stays open, so the test closes it itself.
                Application.OpenForms.Cast<Form>().Single(f => f.Name == "FormUDVAppPasswortAendern").Close();
                form.Close();
            }
        }
    }
}
