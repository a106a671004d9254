/*
 * Builds a throwaway setup and drives the main window through its special functions. The setup has
 * two Access databases that each hold a T_Dokumente table, a folder for reference documents, and a
 * parameter database that registers the reference-document table and a second table "Orte".
 * Anlegen must run first in each test because it fills the path fields that the assertions later
 * read. The first test chains four steps: storing a file, linking it to a table, restarting the
 * window and reopening the link dialog. Each step relies on the rows the previous one left behind
 * in the databases.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "Referenzdokumente: Neue Version hinterlegen" und "Referenzdokumente: Dokument referenzieren" über den Verteiler
    /// der Sonderfunktionen auf der Tabelle der Referenzdokumente: die gewählte Datei kommt in den Ordner der
    /// Referenz-Dokumentenverwaltung und in deren T_Dokumente; angehakte UDV-Tabellen werden mit ihr verknüpft und
    /// bekommen einen Eintrag in der Dokumentenverwaltung, vorgemerkt für den Abgleich beim nächsten Start, der ihn in die
    /// Dokumentenverwaltung übernimmt (hier in eine, der er fehlt) und die Vormerkung löscht; ohne hinterlegte Datei wird
    /// nichts verknüpft.
    /// </summary>
    public class ReferenzDokumenteTests : QuataNiaTest
    {
        /// <summary>
        /// Id of the UDV table under test. It serves as its T_Sachdaten_Tabellen Id, as the table
        /// the main window opens, and as the expected UDVTabId of the stored version.
        /// </summary>
        private const string Tabelle = "Verwaltung > UDV > Referenzdokumente";
        /// <summary>
        /// Database paths filled by Anlegen. They stay null until it has run, so every query
        /// against them must come after that call.
        /// </summary>
        private string _parameter, _referenz, _dokuVwg;

        /// <summary>
        /// One schema serves both the reference store and the general document store, so both can
        /// be read with the same column names. DokuId is a counter, which is why the first stored
        /// version is expected with id 1.
        /// </summary>
        private static string DokumenteTabelle()
        {
            return "CREATE TABLE T_Dokumente (DokuId COUNTER PRIMARY KEY, Ordner TEXT(255), Bezeichnung TEXT(255), DateiName TEXT(255), ErstelltAm DATETIME, ErfasstAm DATETIME, " +
                   "ErfasstVon TEXT(255), Bemerkung MEMO, DateiPfadOri MEMO, UDVTabId TEXT(255), UDVBezeichnerPfad MEMO, Aufnahmedatum DATETIME);\n";
        }

        /// <summary>
        /// Returns the main window opened on the reference table with the record "Anleitung"
        /// selected. The caller owns the form and disposes it through its using block.
        /// </summary>
        private syneVo.FormHaupt Anlegen()
        {
            _parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            _referenz = Path.Combine(Ordner, "Referenz.mdb");
            _dokuVwg = Path.Combine(Ordner, "DokuVwg.mdb");
            Directory.CreateDirectory(Path.Combine(Ordner, "Referenzdokumente"));
            // The T_Dokumente tables are created before the parameter rows point at these files.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(_referenz, DokumenteTabelle());
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(_dokuVwg, DokumenteTabelle());
            // ReferenzDokuVwg parameters point at the reference store and its folder, and DokuVwg
            // parameters point at the general store with Ordner as its folder. "Orte" reuses
            // T_Referenzen only to offer a second table in the link dialog.
            ParameterDatenbank(
                "CREATE TABLE T_Referenzen (Name TEXT(255) PRIMARY KEY);\n" +
                "INSERT INTO T_Referenzen (Name) VALUES ('Anleitung');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('ReferenzDokuVwg > MdbPfad', '" + _referenz + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('ReferenzDokuVwg > OrdnerDokumente', '" + Path.Combine(Ordner, "Referenzdokumente") + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', '" + _dokuVwg + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > OrdnerDokumente', '" + Ordner + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + _parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('" + Tabelle + "', 'Referenzdokumente', 'Referenzdokument', 'Para', 'T_Referenzen', 'SELECT Name FROM T_Referenzen', 'Name', 'Name', FALSE, '');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Orte', 'Orte', 'Ort', 'Para', 'T_Referenzen', 'SELECT Name FROM T_Referenzen', 'Name', 'Name', FALSE, '');\n" +
                Feld(Tabelle, "Name", "String", 1) + Struktur(Tabelle));
            var form = Hauptfenster(_parameter, Tabelle);
            // The special functions act on this selected record, whose Bezeichner and name give
            // the expected path "[Referenzdokument: Anleitung]".
            Waehle(form, "Name", "Anleitung");
            return form;
        }

        [Fact]
        public void VersionWirdHinterlegtUndMitTabelleVerknuepft()
        {
            // The source file lies outside the Referenzdokumente folder, so reading it back from
            // there later proves it was copied.
            string datei = Path.Combine(Ordner, "anleitung.pdf");
            File.WriteAllText(datei, "Anleitung V1");
            using (syneVo.FormHaupt form = Anlegen())
            {
                DialogBedienen = f =>
                {
                    // Monos Dateiauswahl: Dateiname eintragen und Öffnen drücken
                    const BindingFlags privat = BindingFlags.Instance | BindingFlags.NonPublic;
                    // Reaches the FileDialog through the private owner field of the shown form,
                    // then types the path into its private file name box and presses open. All
                    // three field names are private members of the Windows Forms implementation in
                    // use.
                    var dialog = (FileDialog)f.GetType().GetField("owner", privat).GetValue(f);
                    ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", privat).GetValue(dialog)).Text = datei;
                    ((Button)typeof(FileDialog).GetField("openSaveButton", privat).GetValue(dialog)).PerformClick();
                };
                Assert.True(Sonderfunktion(form, "Referenzdokumente: Neue Version hinterlegen"));

                Assert.Equal(new[] { "Neue Version hinterlegt: anleitung.pdf" }, Meldungen);
                Assert.Equal("Anleitung V1", File.ReadAllText(Path.Combine(Ordner, "Referenzdokumente", "anleitung.pdf")));
                // The first row of the reference store has DokuId 1, the plain file name, this
                // table's Id and the path built from the selected record.
                Assert.Equal(new[] { "1|anleitung.pdf|" + Tabelle + "|[Referenzdokument: Anleitung]" },
                             AccessZeilen(_referenz, "SELECT DokuId, DateiName, UDVTabId, UDVBezeichnerPfad FROM T_Dokumente").Select(z => string.Join("|", z)));

                // im Dialog die Tabelle "Orte" anhaken
                Meldungen.Clear();
                // Ticks "Orte" and presses the form's only button. Single throws if the dialog has
                // no list or more than one, or no button or more than one.
                DialogBedienen = f =>
                {
                    var liste = f.Controls.OfType<CheckedListBox>().Single();
                    liste.SetItemChecked(liste.Items.IndexOf("Orte"), true);
                    f.Controls.OfType<Button>().Single().PerformClick();
                };
                Assert.True(Sonderfunktion(form, "Referenzdokumente: Dokument referenzieren"));

                // A null handler shows the dialog was shown and handled. The collected messages
                // become the failure text if not.
                Assert.True(DialogBedienen == null, string.Join(" | ", Meldungen));
                Assert.Empty(Meldungen);
                // The link is queued in the parameter database with action "Einfügen" and the file
                // name prefixed with "Referenzdokument:". The general store gets the same name
                // with UDVTabId "Orte".
                Assert.Equal(new[] { "Referenzdokument:anleitung.pdf|[Tabelle: Orte]|Einfügen" },
                             AccessZeilen(_parameter, "SELECT DateiName, UDVBezeichnerPfad, Aktion FROM T_Vwg_Referenzdokumente_Verknuepfungen").Select(z => string.Join("|", z)));
                Assert.Equal(new[] { "Referenzdokument:anleitung.pdf|Orte|[Tabelle: Orte]" },
                             AccessZeilen(_dokuVwg, "SELECT DateiName, UDVTabId, UDVBezeichnerPfad FROM T_Dokumente").Select(z => string.Join("|", z)));
                // The window is closed before the restart, so the second window sees only what was
                // written to the databases.
                form.Close();
            }

            // Neustart mit einer Dokumentenverwaltung, der der Eintrag fehlt: der Abgleich trägt ihn ein
            Sql(_dokuVwg, "DELETE FROM T_Dokumente");
            // Opening a new main window is enough to run the reconciliation. No special function
            // is called before the asserts find the row restored and the queue empty.
            using (syneVo.FormHaupt form = Hauptfenster(_parameter, Tabelle))
            {
                Assert.Equal(new[] { "Referenzdokument:anleitung.pdf|[Tabelle: Orte]" },
                             AccessZeilen(_dokuVwg, "SELECT DateiName, UDVBezeichnerPfad FROM T_Dokumente").Select(z => string.Join("|", z)));
                Assert.Empty(AccessZeilen(_parameter, "SELECT DateiName FROM T_Vwg_Referenzdokumente_Verknuepfungen"));

                // der Dialog zeigt "Orte" weiter als verknüpft
                Waehle(form, "Name", "Anleitung");
                // Captured inside the handler because the dialog is already closed when
                // Sonderfunktion returns.
                string[] angehakt = null;
                DialogBedienen = f =>
                {
                    angehakt = f.Controls.OfType<CheckedListBox>().Single().CheckedItems.Cast<string>().ToArray();
                    f.Controls.OfType<Button>().Single().PerformClick();
                };
                Assert.True(Sonderfunktion(form, "Referenzdokumente: Dokument referenzieren"));
                // "Orte" is still ticked after the queue was emptied, so the link is read from
                // somewhere other than the queue.
                Assert.Equal(new[] { "Orte" }, angehakt);
                form.Close();
            }
        }

        [Fact]
        public void OhneHinterlegteDateiWirdNichtsVerknuepft()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // No dialog handler is prepared here and Sonderfunktion yields false. The only
                // output expected is the message below, with the link queue left empty.
                Assert.False(Sonderfunktion(form, "Referenzdokumente: Dokument referenzieren"));

                Assert.Equal(new[] { "Zu diesem Referenzdokument ist noch keine Datei hinterlegt!" }, Meldungen);
                Assert.Empty(AccessZeilen(_parameter, "SELECT DateiName FROM T_Vwg_Referenzdokumente_Verknuepfungen"));
                form.Close();
            }
        }
    }
}
