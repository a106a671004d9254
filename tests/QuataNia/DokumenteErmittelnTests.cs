/*
 * Drives four document functions through the main form against a SQLite places table and an Access
 * document store, then checks the result files they leave in the system temp folder. Anlegen
 * builds the places database, a T_Dokumente table with three entries and the parameter database,
 * then opens the main window on the table it is given. The entries are one under this run's place,
 * one under a path that no place row produces, and one nested below the place in another table.
 * The fields fix a random place name, a random file name and the set of temp .log files that
 * existed when the test instance was created. NeueDateien uses these to pick out output that is
 * new and mentions this run's place, and Dispose deletes those files again.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "Bezeichner: Ermitteln", "Dokumente: Ermitteln" und "Dokumente: Nicht referenzierte Dokumente ermitteln" über den
    /// Verteiler der Sonderfunktionen für die in der Tabellenverwaltung gewählte Tabelle: die Bezeichnerpfade ihrer
    /// Datensätze (aus ihrem BezeichnerPfadFeld), ihre Dokumente bzw. die Dokumente, deren Bezeichnerpfad zu keinem
    /// Datensatz mehr gehört, stehen danach in einer neuen Ausgabedatei im Temp-Ordner (die Meldung ohne gewählte Tabelle
    /// prüft DokumenteTests). "Dokumente: Struktur ermitteln" auf einem Ort gibt seinen Pfad und die Pfade seiner
    /// Dokumente darunter aus (die Rückfrage zu den Dokumenten wird geschlossen: weder speichern noch löschen).
    /// </summary>
    public class DokumenteErmittelnTests : QuataNiaTest
    {
        // Eigene Namen, damit Ausgaben anderer gleichzeitiger Läufe im gemeinsamen Temp-Ordner nicht mitzählen.
        private readonly string _ort = "Ort" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Random file name for the entry whose path matches no record; the unreferenced-documents
        /// output is later located by this name, because that output must not contain _ort.
        /// </summary>
        private readonly string _datei = "alt_" + System.Guid.NewGuid().ToString("N").Substring(0, 8) + ".pdf";
        /// <summary>
        /// Snapshot of every .log in the temp folder at construction; xUnit creates a fresh
        /// instance for each test, so each test compares against the files present just before it
        /// ran.
        /// </summary>
        private readonly HashSet<string> _alteAusgaben = new HashSet<string>(Directory.GetFiles(Path.GetTempPath(), "*.log"));

        /// <summary>
        /// anzeige is both the table the main window opens on and the argument to Struktur:
        /// "Tabellen" shows the list of table definitions, "Orte" shows the places themselves.
        /// </summary>
        private syneVo.FormHaupt Anlegen(string anzeige = "Tabellen")
        {
            string orte = Path.Combine(Ordner, "orte.db3");
            // Two places, this run's name with id 1 and Bonn with id 2; the Bezeichnerpfade test
            // expects their paths in this row order.
            Sql(orte, "CREATE TABLE orte (id INTEGER PRIMARY KEY, name TEXT); INSERT INTO orte VALUES (1, '" + _ort + "'), (2, 'Bonn');");
            string dokuVwg = Path.Combine(Ordner, "Parameter", "DokuVwg.mdb");
            // Entries get DokuIds 1, 2 and 3 in insertion order: plan.pdf under this place, _datei
            // under [Ort: Köln], which no orte row produces, and ring.pdf, whose path nests a
            // street below this place in table Strassen.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(dokuVwg,
                "CREATE TABLE T_Dokumente (DokuId COUNTER PRIMARY KEY, Ordner TEXT(255), Bezeichnung TEXT(255), DateiName TEXT(255), ErstelltAm DATETIME, ErfasstAm DATETIME, " +
                "ErfasstVon TEXT(255), Bemerkung MEMO, DateiPfadOri MEMO, UDVVerweis TEXT(255), UDVSchluesselFeld TEXT(255), UDVSchluesselWert TEXT(255), ObjektBezeichner TEXT(255), " +
                "UDVTabId TEXT(255), UDVBezeichnerPfad MEMO, Aufnahmedatum DATETIME);\n" +
                "INSERT INTO T_Dokumente (Bezeichnung, DateiName, UDVTabId, UDVBezeichnerPfad) VALUES ('Plan', 'plan.pdf', 'Orte', '[Ort: " + _ort + "]');\n" +
                "INSERT INTO T_Dokumente (Bezeichnung, DateiName, UDVTabId, UDVBezeichnerPfad) VALUES ('Alt', '" + _datei + "', 'Orte', '[Ort: Köln]');\n" +
                "INSERT INTO T_Dokumente (Bezeichnung, DateiName, UDVTabId, UDVBezeichnerPfad) VALUES ('Ring', 'ring.pdf', 'Strassen', '[Ort: " + _ort + "] > [Straße: Ring]');\n");
            string parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            // Orte derives its BezeichnerPfadFeld pfad in SQL (quotes doubled inside the literal),
            // so name Bonn gives [Ort: Bonn], the same form as the stored UDVBezeichnerPfad
            // values; Tabellen lists T_Sachdaten_Tabellen itself so a table can be picked by its
            // Id.
            ParameterDatenbank(
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', '" + dokuVwg + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > OrdnerDokumente', '" + Ordner + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('OrteQuelle', 'SQLite', '" + orte + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, BezeichnerPfadFeld, NurLesen, MutterId) " +
                "VALUES ('Orte', 'Orte', 'Ort', 'OrteQuelle', 'orte', 'SELECT id, name, ''[Ort: '' || name || '']'' AS pfad FROM orte', 'id', 'name', 'pfad', FALSE, '');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Tabellen', 'Tabellen', 'Tabelle', 'Para', 'T_Sachdaten_Tabellen', 'SELECT Id, Titel FROM T_Sachdaten_Tabellen', 'Id', 'Titel', TRUE, '');\n" +
                Feld("Orte", "id", "String", 1) + Feld("Orte", "name", "String", 2) + Feld("Orte", "pfad", "String", 3) + Feld("Tabellen", "Id", "String", 1) + Feld("Tabellen", "Titel", "String", 2) +
                Struktur(anzeige));
            return Hauptfenster(parameter, anzeige);
        }

        private IEnumerable<string> NeueDateien(string name)
        {
            // A file counts only if it matches name_*.log, was absent from the snapshot and its
            // text contains _ort; each candidate is read in full to check this.
            return Directory.GetFiles(Path.GetTempPath(), name + "_*.log").Where(f => !_alteAusgaben.Contains(f) && File.ReadAllText(f).Contains(_ort));
        }

        public override void Dispose()
        {
            // ToList finishes every content check across all three kinds before the first file is
            // deleted; NichtReferenzierteDokumente output is not collected here because the first
            // test removes it itself.
            foreach (string datei in NeueDateien("Bezeichnerpfade").Concat(NeueDateien("Dokumente")).Concat(NeueDateien("BezeichnerAusgabe")).ToList())
                File.Delete(datei);
            base.Dispose();
        }

        [Fact]
        public void BezeichnerpfadeDokumenteUndNichtReferenzierte()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // The functions act on the table chosen in the table list, so the Orte row must be
                // selected before each call.
                Waehle(form, "Id", "Orte");
                Assert.True(Sonderfunktion(form, "Bezeichner: Ermitteln"));

                Assert.Empty(Meldungen);
                // Single fails on zero or several new files; the non-empty lines must be the pfad
                // values of both orte rows.
                string pfade = File.ReadAllText(Assert.Single(NeueDateien("Bezeichnerpfade")));
                Assert.Equal(new[] { "[Ort: " + _ort + "]", "[Ort: Bonn]" }, pfade.Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries));

                Assert.True(Sonderfunktion(form, "Dokumente: Ermitteln"));

                Assert.Empty(Meldungen);
                // Each line is path, DokuId and file name separated by tabs; only the two Orte
                // entries appear, with ids 1 and 2, and ring.pdf of table Strassen is left out.
                // Blank lines are dropped before comparing.
                Assert.Equal(new[] { "[Ort: " + _ort + "]\t1\tplan.pdf", "[Ort: Köln]\t2\t" + _datei },
                             File.ReadAllLines(Assert.Single(NeueDateien("Dokumente"))).Where(z => z != ""));

                Assert.True(Sonderfunktion(form, "Dokumente: Nicht referenzierte Dokumente ermitteln"));

                Assert.Empty(Meldungen);
                // Located by _datei instead of NeueDateien, since this output must not mention
                // _ort; Single fails on zero or several matches, and the file is deleted here
                // because Dispose does not search for this kind.
                string datei = Directory.GetFiles(Path.GetTempPath(), "NichtReferenzierteDokumente_*.log").Single(f => !_alteAusgaben.Contains(f) && File.ReadAllText(f).Contains(_datei));
                string ausgabe = File.ReadAllText(datei);
                File.Delete(datei);
                // Only the Köln entry has no matching record; the entries under this run's place,
                // including the nested ring.pdf path, must not appear.
                Assert.StartsWith("[Ort: Köln]\t", ausgabe);
                Assert.DoesNotContain(_ort, ausgabe);
                form.Close();
            }
        }

        [Fact]
        public void StrukturEinesOrtes()
        {
            // Opens directly on Orte so a place row can be selected by its name column.
            using (syneVo.FormHaupt form = Anlegen("Orte"))
            {
                Waehle(form, "name", _ort);

                Assert.True(Sonderfunktion(form, "Dokumente: Struktur ermitteln"));

                // The message is matched by its prefix only and must occur exactly once.
                Assert.Single(Meldungen, m => m.StartsWith("Es befinden sich Dokumente in der Struktur!"));
                // The output holds the place's own path and the nested street path below it; the
                // Köln entry is not under this place.
                Assert.Equal(new[] { "[Ort: " + _ort + "]", "[Ort: " + _ort + "] > [Straße: Ring]" },
                             File.ReadAllLines(Assert.Single(NeueDateien("BezeichnerAusgabe"))).Where(z => z != ""));
                // All three T_Dokumente rows must remain afterwards, so answering the question
                // removed no entry.
                Assert.Equal(3, AccessZeilen(System.IO.Path.Combine(Ordner, "Parameter", "DokuVwg.mdb"), "SELECT DokuId FROM T_Dokumente").Count);
                form.Close();
            }
        }
    }
}
