/*
 * Tests the two document-management setup functions against the data source added by
 * OracleDatenquelle. One creates T_Dokumente and T_Parameter_Allgemein there; the other copies the
 * rows of a .mdb document store into it. Anlegen writes that store with two documents, registers
 * the source as "DokuVwg > Datenquelle", and opens the main window on a table listing the data
 * sources, so the row named Doku can be selected later. Creating must run before migrating; the
 * second test shows that migrating alone is refused with a message.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "DokuVwg: Tabellen erzeugen" und "DokuVwg: Daten migrieren" über den Verteiler der Sonderfunktionen: mit der
    /// Dokumentenverwaltung in einer Datenquelle ("DokuVwg > Datenquelle", Oracle-Ersatz auf dem lokalen PostgreSQL)
    /// entstehen dort T_Dokumente (mit verschluesselt, DokuId von der Datenbank vergeben) und T_Parameter_Allgemein mit
    /// der Parameterversion, T_Dokumente nimmt die Einträge der Access-Dokumentenverwaltung auf, ein danach ohne DokuId
    /// eingetragenes Dokument bekommt die nächste Nummer; vor dem Anlegen der Tabelle wird das Übernehmen abgelehnt.
    /// </summary>
    public class DokuVwgTests : QuataNiaTest
    {
        private syneVo.FormHaupt Anlegen()
        {
            // The listed table reads T_Daten_Quellen from this same parameter file through the
            // "Para" source.
            string parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            string dokuVwg = Path.Combine(Ordner, "DokuVwg.mdb");
            // Neither document gives a value for verschluesselt, so both take the default 0, which
            // the migration must carry over.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(dokuVwg,
                "CREATE TABLE T_Dokumente (DokuId COUNTER PRIMARY KEY, Ordner TEXT(255), Bezeichnung TEXT(255), DateiName TEXT(255), ErstelltAm DATETIME, ErfasstAm DATETIME, " +
                "ErfasstVon TEXT(255), Bemerkung MEMO, DateiPfadOri MEMO, UDVTabId TEXT(255), UDVBezeichnerPfad MEMO, Aufnahmedatum DATETIME, verschluesselt BIT DEFAULT 0);\n" +
                "INSERT INTO T_Dokumente (Bezeichnung, DateiName, UDVTabId, UDVBezeichnerPfad) VALUES ('Plan', 'plan.pdf', 'Orte', '[Ort: Aachen]');\n" +
                "INSERT INTO T_Dokumente (Bezeichnung, DateiName, UDVTabId, UDVBezeichnerPfad) VALUES ('Foto', 'foto.jpg', 'Orte', '[Ort: Bonn]');\n");
            // OracleDatenquelle's rows are put in front of the INSERTs, so the whole setup runs as
            // one script.
            ParameterDatenbank(OracleDatenquelle("Doku") +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > Datenquelle', 'Doku');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', '" + dokuVwg + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > OrdnerDokumente', '" + Ordner + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Datenquellen', 'Datenquellen', 'Datenquelle', 'Para', 'T_Daten_Quellen', 'SELECT Name FROM T_Daten_Quellen', 'Name', 'Name', FALSE, '');\n" +
                Feld("Datenquellen", "Name", "String", 1) + Struktur("Datenquellen"));
            return Hauptfenster(parameter, "Datenquellen");
        }

        [Fact]
        public void TabelleEntstehtUndNimmtDieAccessDokumenteAuf()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // Both calls must succeed in this order; migrating without the table first is the
                // refused case in the other test.
                Assert.True(Sonderfunktion(form, "DokuVwg: Tabellen erzeugen"));
                Assert.True(Sonderfunktion(form, "DokuVwg: Daten migrieren"));

                // danach ein Dokument ohne DokuId buchen
                string neu = Path.Combine(Ordner, "neu.pdf");
                // DokuVwg > OrdnerDokumente is this same folder, where neu.pdf already sits, so
                // the booked copy must take the name neu_1.pdf. The base name "neu" becomes the
                // Bezeichnung.
                File.WriteAllText(neu, "neu");
                // Selecting the Doku row gives the booked document the path "[Datenquelle: Doku]".
                Waehle(form, "Name", "Doku");
                DialogBedienen = f =>
                {
                    // Monos Dateiauswahl: Dateiname eintragen und Öffnen drücken
                    const BindingFlags privat = BindingFlags.Instance | BindingFlags.NonPublic;
                    var dialog = (FileDialog)f.GetType().GetField("owner", privat).GetValue(f);
                    ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", privat).GetValue(dialog)).Text = neu;
                    ((Button)typeof(FileDialog).GetField("openSaveButton", privat).GetValue(dialog)).PerformClick();
                };
                Assert.True(Sonderfunktion(form, "Dokumente buchen"));

                Assert.Equal(new[] { "In der Datenquelle '" + form.m_DokuVwgDatenquelle + "' angelegt: T_Dokumente, T_Parameter_Allgemein",
                                     "2 Dokument(e) in die Datenquelle '" + form.m_DokuVwgDatenquelle + "' übernommen.", "1 Dokument(e) gebucht." }, Meldungen);
                // DokuIds 1 and 2 come over unchanged from the .mdb store, and the database
                // assigns 3 to the booked document. Its verschluesselt column is empty, unlike the
                // 0 carried over for the migrated rows.
                Assert.Equal(new[] { "1|Plan|plan.pdf|[Ort: Aachen]|0", "2|Foto|foto.jpg|[Ort: Bonn]|0", "3|neu|neu_1.pdf|[Datenquelle: Doku]|" },
                             OracleZeilen("SELECT DokuId, Bezeichnung, DateiName, UDVBezeichnerPfad, verschluesselt FROM T_Dokumente ORDER BY DokuId").Select(z => string.Join("|", z)));
                // Table creation writes the parameter version, which is expected to be 4.
                Assert.Equal("4", OracleSql("SELECT ParaWert FROM T_Parameter_Allgemein WHERE ParaName = 'Parameter > Version'"));
                form.Close();
            }
        }

        [Fact]
        public void OhneTabelleWirdNichtsUebernommen()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // The call returns true even though nothing was copied; the message asks the user
                // to create the tables first.
                Assert.True(Sonderfunktion(form, "DokuVwg: Daten migrieren"));

                Assert.Equal(new[] { "Die Tabelle T_Dokumente fehlt in der Datenquelle. Bitte zuerst 'DokuVwg: Tabellen erzeugen' ausführen!" }, Meldungen);
                form.Close();
            }
        }
    }
}
