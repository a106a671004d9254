/*
 * These tests drive the maintenance setup and interval special functions through the main window,
 * then check the results in the Oracle schema and in the Access parameter databases. Datenquellen
 * seeds the parameter database with a table listing data sources, opens the main window on it,
 * selects QN_SACHINFO.NET and switches to write mode. Every test starts from that window.
 * Einrichten runs the setup function; while its dialog is open it writes out and executes the "ORA
 * Tabellen" script, then passes the dialog to a test-specific lambda. Anlegen builds on this by
 * adding one work item with an interval start, which the interval tests check through Zeiten and
 * the reported messages.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Tests.Fenster;

namespace Tests.QuataNia
{
    /// <summary>
    /// "Instandhaltung: Einrichtung" legt auf der gewählten Oracle-Datenquelle &lt;Kürzel&gt;_SACHINFO.NET (Oracle-Ersatz auf
    /// dem lokalen PostgreSQL) über das Einrichtungsfenster die Tabellen, Sichten und Auswahlfelder, in der
    /// Parameter-Datenbank die UDV-Tabellen mit Feldern und die Struktur unter dem Strukturcode an; zuvor legt das Skript
    /// "ORA Tabellen" des Fensters die Tabellen des virtuellen Benutzers an. Ohne virtuellen Benutzer (Pflichtfeld) bleibt
    /// das Fenster offen und es wird nichts angelegt. Aus dem Einrichtungsfenster kommt die Sparte VIRTUELL in die
    /// Parameter.mdb des Auskunftssystems. "Instandhaltung: Intervalle (mit Meldung)" über den Verteiler der
    /// Sonderfunktionen auf dem Eingerichteten: für ein Objekt ohne Durchführung wird der nächste Intervallbeginn als
    /// individueller Zeitpunkt eingetragen; ein Intervallbeginn, der kein Tag und Monat "TT.MM." ist, wird gemeldet und es
    /// wird nichts eingetragen.
    /// </summary>
    public class InstandhaltungTests : QuataNiaTest
    {
        /// <summary>
        /// Eingerichtete Instandhaltung mit einer Arbeit samt Intervallbeginn vonDatum für die Objektart der eingerichteten
        /// Objekte; objekt ist deren UDV-Tabelle und Id.
        /// </summary>
        private syneVo.FormHaupt Anlegen(string vonDatum, out string objekt)
        {
            // parameter is only needed as an out target here; Anlegen's callers check the Oracle
            // side, not the Access rows.
            string parameter;
            syneVo.FormHaupt form = Datenquellen(out parameter);
            Einrichten(form, f =>
            {
                // Single requires exactly one empty text box in the dialog. The "30" entered there
                // reappears as the structure prefix that InstandhaltungWirdEingerichtet checks.
                Steuerelemente(f).OfType<TextBox>().Single(t => t.Text == "").Text = "30";
                Klicken(f, "OK");
            });
            // Single requires exactly one distinct combination of object kind, table and id after
            // setup; a second object would fail the test here.
            string[] o = OracleZeilen("SELECT DISTINCT IH_OBJEKTART, UDV_OBJEKTTABELLE, UDV_OBJEKTID FROM MV_IH_OBJEKTE").Single();
            // o[0] ties the work to the set-up object kind, and 'D1' is the key that the interval
            // row below refers to.
            OracleSql("INSERT INTO T_IH_ARBEITEN_DURCHFUEHRUNG (ID_GUID, NAME, IH_OBJEKT, IH_ARBEIT, ZEITRAHMEN, ZYKLISCH) VALUES ('D1', 'Wartung', '" + o[0] + "', 'Wartung', '1J', 1)");
            // vonDatum is stored as text unchanged, so callers can pass both a well-formed
            // "01.01." and a malformed "1.1.".
            OracleSql("INSERT INTO T_IH_ARBEITEN_INTERVALLE (ID_DURCHFUEHRUNG, VON_DATUM) VALUES ('D1', '" + vonDatum + "')");
            // The result has the form "table|id", which matches the first two columns that Zeiten
            // joins.
            objekt = o[1] + "|" + o[2];
            return form;
        }

        private string[] Zeiten()
        {
            // Each row becomes "table|id|work kind|date", with the date formatted DD.MM.YYYY by
            // TO_CHAR so it can be compared as a plain string.
            return OracleZeilen("SELECT UDV_OBJEKTTABELLE, UDV_OBJEKTID, IH_ARBEITART, TO_CHAR(ZEITPUNKT_INDIVIDUELL, 'DD.MM.YYYY') FROM T_IH_ZEITEN_INDIVIDUELL").Select(z => string.Join("|", z)).ToArray();
        }

        [Fact]
        public void NaechsterIntervallbeginnWirdEingetragen()
        {
            string objekt;
            using (syneVo.FormHaupt form = Anlegen("01.01.", out objekt))
            {
                Assert.True(Sonderfunktion(form, "Instandhaltung: Intervalle (mit Meldung)"));

                Assert.Equal(new[] { "Intervalle setzen durchgeführt." }, Meldungen);
                // With interval start 01.01. and no execution, the expected date is 1 January of
                // the following year: in year Y the row ends in "01.01." followed by Y+1.
                Assert.Equal(new[] { objekt + "|Wartung|01.01." + (DateTime.Now.Year + 1) }, Zeiten());
                form.Close();
            }
        }

        [Fact]
        public void IntervallbeginnOhneTagUndMonatWirdGemeldet()
        {
            // "1.1." lacks the two-digit day and month, so the interval function takes its error
            // path.
            using (syneVo.FormHaupt form = Anlegen("1.1.", out _))
            {
                Assert.True(Sonderfunktion(form, "Instandhaltung: Intervalle (mit Meldung)"));

                Assert.Equal(new[] { "Fehler beim Ermitteln der Intervalle!" }, Meldungen);
                // An empty result shows that no row was written before the error was reported.
                Assert.Empty(Zeiten());
                form.Close();
            }
        }

        /// <summary>
        /// Hauptfenster auf der UDV-Tabelle der Datenquellen, die Oracle-Datenquelle "QN_SACHINFO.NET" (Kundenkürzel QN) gewählt.
        /// </summary>
        private syneVo.FormHaupt Datenquellen(out string parameter)
        {
            // The same Access file is passed to Hauptfenster and registered as data source 'Para',
            // so the Datenquellen table reads the T_Daten_Quellen rows inserted here.
            parameter = System.IO.Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            // Besides the Oracle data source entry, the script sets customer code QN and defines a
            // table "Datenquellen" keyed and labelled by Name, with its fields and structure entry
            // from Feld and Struktur.
            ParameterDatenbank(OracleDatenquelle("QN_SACHINFO.NET") +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Kunde > Kürzel', 'QN');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Datenquellen', 'Datenquellen', 'Datenquelle', 'Para', 'T_Daten_Quellen', 'SELECT Name, Anmeldename FROM T_Daten_Quellen', 'Name', 'Name', FALSE, '');\n" +
                Feld("Datenquellen", "Name", "String", 1) + Feld("Datenquellen", "Anmeldename", "String", 2) + Struktur("Datenquellen"));
            var form = Hauptfenster(parameter, "Datenquellen");
            // The selected row names the data source that the setup and interval functions then
            // act on.
            Waehle(form, "Name", "QN_SACHINFO.NET");
            Schreibmodus(form);
            return form;
        }

        private string[] OracleObjekte()
        {
            // The catalog lists names in lowercase, so the schema name is lowercased and callers
            // compare against lowercase table names.
            return OracleZeilen("SELECT table_name FROM information_schema.tables WHERE table_schema = '" + OracleBenutzer.ToLowerInvariant() + "' ORDER BY 1").Select(z => z[0]).ToArray();
        }

        /// <summary>
        /// "Instandhaltung: Einrichtung" auf der gewählten Datenquelle; sobald das Einrichtungsfenster modal offen ist
        /// (ausgeführt nach dem Takt des Fensterfängers, damit Meldungen dabei mitgelesen werden), wird sein Skript
        /// "ORA Tabellen" (Deskriptoren, Elemente der Grafik usw., auf die die Sichten verweisen) Anweisung für Anweisung im
        /// Schema des virtuellen Benutzers (hier derselbe) ausgeführt, wie der Benutzer es aus dem Editor tut; dann bekommt
        /// bedienen das Fenster.
        /// </summary>
        private void Einrichten(syneVo.FormHaupt form, System.Action<Form> bedienen)
        {
            // Captured by the dialog callback so that a script failure inside it surfaces as an
            // assertion after Sonderfunktion returns.
            Exception skriptFehler = null;
            // BeginInvoke queues the work on the dialog's thread instead of running it directly
            // inside the callback.
            DialogBedienen = f => f.BeginInvoke((Action)(() =>
            {
                // A snapshot of the existing .txt files lets the file written by the script button
                // be told apart afterwards.
                string[] vorher = Directory.GetFiles(Path.GetTempPath(), "*.txt");
                Label skript = Steuerelemente(f).OfType<Label>().Single(l => l.Text == "ORA Tabellen");
                // The script's button is found in the label's container at the same Top as the
                // label.
                skript.Parent.Controls.OfType<Button>().Single(b => b.Top == skript.Top).PerformClick();
                // Exactly one of the new .txt files must contain the T_DESKRIPTOR definition; any
                // other count makes Single throw.
                string datei = Directory.GetFiles(Path.GetTempPath(), "*.txt").Except(vorher).Single(d => File.ReadAllText(d).Contains("CREATE TABLE T_DESKRIPTOR"));
                try
                {
                    // Splitting on ';' and dropping blank pieces runs each statement separately;
                    // for example, "A; B;" yields A and B.
                    foreach (string sql in File.ReadAllText(datei).Split(';').Where(a => !string.IsNullOrWhiteSpace(a)))
                        OracleSql(sql);
                }
                catch (Exception ex)
                {
                    // On failure the dialog is cancelled so that Sonderfunktion can return;
                    // bedienen is skipped, and the stored exception fails the assertion below.
                    skriptFehler = ex;
                    Klicken(f, "Abbrechen");
                    return;
                }
                finally
                {
                    // The temporary file is removed on both the success and the failure path.
                    File.Delete(datei);
                }
                bedienen(f);
            }));
            Assert.True(Sonderfunktion(form, "Instandhaltung: Einrichtung"));
            Assert.Null(skriptFehler);
        }

        private static void Klicken(Form f, string text)
        {
            // Exactly one button must carry the caption; Single throws on none or several.
            Steuerelemente(f).OfType<Button>().Single(b => b.Text == text).PerformClick();
        }

        [Fact]
        public void InstandhaltungWirdEingerichtet()
        {
            string parameter;
            using (syneVo.FormHaupt form = Datenquellen(out parameter))
            {
                Einrichten(form, f =>
                {
                    Steuerelemente(f).OfType<TextBox>().Single(t => t.Text == "").Text = "30";
                    Klicken(f, "OK");
                });

                Assert.Empty(Meldungen);
                // After OK, the setup dialog must no longer be among the open forms.
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Text == "Instandhaltung einrichten");
                // Only names containing "_ih" are compared, in the sorted order of OracleObjekte,
                // so other tables in the schema do not affect the result.
                Assert.Equal(new[] { "t_ih_arbeiten_durchfuehrung", "t_ih_arbeiten_intervalle", "t_ih_auswahlfelder", "t_ih_handbuecher", "t_ih_zeiten_individuell",
                                     "v_ih_arbeiten", "v_ih_arbeiten_dummy", "v_ih_aufwand_dummy", "v_ih_aufwand_gesamt", "v_ih_aufwand_zutun", "v_ih_gesamt", "v_ih_gesamt_dummy",
                                     "v_ih_objekte", "v_iha_dummy", "v_iho_dummy" }, OracleObjekte().Where(t => t.Contains("_ih")));
                // The count returned by OracleSql is converted so the test can require at least
                // one selection field.
                Assert.True(System.Convert.ToInt32(OracleSql("SELECT COUNT(*) FROM T_IH_AUSWAHLFELDER")) > 0);
                Assert.Equal(9, AccessZeilen(parameter, "SELECT Id FROM T_Sachdaten_Tabellen WHERE Id LIKE 'Instandhaltung > %'").Count);
                Assert.True(AccessZeilen(parameter, "SELECT FeldName FROM T_Sachdaten_Felder WHERE TabellenId = 'Instandhaltung > anstehende Arbeiten'").Count > 0);
                // Take(2) checks only the first two ordered rows: node "30" without a table and
                // "30.100" pointing to the upcoming-work table.
                Assert.Equal(new[] { "30|Instandhaltung|", "30.100|anstehende Arbeiten|Instandhaltung > anstehende Arbeiten" },
                             AccessZeilen(parameter, "SELECT Struktur, Titel, Tabelle FROM T_Tabellen_Struktur WHERE Struktur LIKE '30%' ORDER BY Struktur").Take(2).Select(z => string.Join("|", z)));
                form.Close();
            }
        }

        [Fact]
        public void AnstehendeArbeitenHabenJedesFeldEinmal()
        {
            string parameter;
            using (syneVo.FormHaupt form = Datenquellen(out parameter))
            {
                Einrichten(form, f =>
                {
                    Steuerelemente(f).OfType<TextBox>().Single(t => t.Text == "").Text = "30";
                    Klicken(f, "OK");
                });

                // das Hauptfenster liest die Felder einer Tabelle nach ihrem Namen ein
                Assert.Empty(AccessZeilen(parameter, "SELECT FeldName FROM T_Sachdaten_Felder WHERE TabellenId = 'Instandhaltung > anstehende Arbeiten' GROUP BY FeldName HAVING COUNT(*) > 1"));
                // Reading the field info for that table must succeed and produce no message.
                Assert.True(form.FeldInfoLesen("Instandhaltung > anstehende Arbeiten"));
                Assert.Empty(Meldungen);
                form.Close();
            }
        }

        [Fact]
        public void AusspielungLiegtUnterDemSkripteKnopf()
        {
            string parameter;
            Button skripte = null, ausspielung = null;
            using (syneVo.FormHaupt form = Datenquellen(out parameter))
            {
                DialogBedienen = f => f.BeginInvoke((Action)(() =>
                {
                    // Both buttons are located by caption prefix and the dialog is cancelled, so
                    // nothing is set up.
                    skripte = Steuerelemente(f).OfType<Button>().Single(b => b.Text.StartsWith("Skripte:"));
                    ausspielung = Steuerelemente(f).OfType<Button>().Single(b => b.Text.StartsWith("Ausspielung:"));
                    Klicken(f, "Abbrechen");
                }));
                Assert.True(Sonderfunktion(form, "Instandhaltung: Einrichtung"));

                // The Ausspielung button must start at or below the bottom edge of the Skripte
                // button.
                Assert.True(ausspielung.Top >= skripte.Bottom);
                form.Close();
            }
        }

        [Fact]
        public void OhneVirtuellenBenutzerWirdNichtsEingerichtet()
        {
            string parameter;
            bool offenGeblieben = false;
            using (syneVo.FormHaupt form = Datenquellen(out parameter))
            {
                Einrichten(form, f =>
                {
                    // The virtual-user box is the editable one in the "Parameter" group holding
                    // OracleBenutzer; a single space is treated as empty, which is why the
                    // mandatory-field message is expected.
                    Steuerelemente(f).OfType<TextBox>().Single(t => t.Text == OracleBenutzer && !t.ReadOnly && t.Parent.Text == "Parameter").Text = " ";
                    Klicken(f, "OK");
                    // Visible is read right after OK to show the dialog stayed open; Abbrechen
                    // then closes it.
                    offenGeblieben = f.Visible;
                    Klicken(f, "Abbrechen");
                });

                Assert.True(offenGeblieben);
                Assert.Equal(new[] { "Bitte füllen Sie die mit * gekennzeichneten Felder!" }, Meldungen);
                // Neither maintenance tables in the schema nor structure tables in the parameter
                // database may exist.
                Assert.Empty(OracleObjekte().Where(t => t.Contains("_ih")));
                Assert.Empty(AccessZeilen(parameter, "SELECT Id FROM T_Sachdaten_Tabellen WHERE Id LIKE 'Instandhaltung > %'"));
                form.Close();
            }
        }

        [Fact]
        public void SparteVirtuellKommtInDieParameterMdb()
        {
            // Parameter.mdb des Auskunftssystems liegt einen Ordner über der Parameter-Datenbank
            string auskunft = System.IO.Path.Combine(Ordner, "Parameter.mdb");
            // The table is created first because the test then expects the Sparte rows to appear
            // in it.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(auskunft, "CREATE TABLE T_AllgemeinePara (THEMA TEXT(255), PARAMETERNAME TEXT(255), PARAMETERWERT TEXT(255), BEMERKUNG TEXT(255), Id LONG, Gefroren BIT, Plotten BIT);\n");
            string parameter;
            using (syneVo.FormHaupt form = Datenquellen(out parameter))
            {
                Einrichten(form, f =>
                {
                    Klicken(f, "Parameter: Sparte VIRTUELL einfügen");
                    Klicken(f, "Abbrechen");
                });

                Assert.Empty(Meldungen);
                // The expected password value equals OracleBenutzer, just like the user value.
                Assert.Equal(new[] { "~SDF-VERZEICHNIS|", "~SDF-VERZEICHNIS_SYVELIO|", "ORACLE-BENUTZER|" + OracleBenutzer, "ORACLE-PASSWORT|" + OracleBenutzer,
                                     "ORACLE-VERBINDUNGSSTRING|Provider=OraOLEDB.Oracle.1;Persist Security Info=False;Data Source=cyraria" },
                             AccessZeilen(auskunft, "SELECT PARAMETERNAME, PARAMETERWERT FROM T_AllgemeinePara WHERE THEMA = 'SPARTE_VIRTUELL'").Select(z => string.Join("|", z)));
                // Only the Sparte button was clicked before cancelling, so no t_ih tables may
                // exist; the Sparte entry is written without setting up any tables.
                Assert.Empty(OracleObjekte().Where(t => t.StartsWith("t_ih")));
                form.Close();
            }
        }
    }
}
