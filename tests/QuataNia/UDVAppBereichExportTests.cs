/*
 * Anlegen builds the whole setting for these tests. It creates an SQLite orte database with two
 * places and an Access document database. It fills the parameter database with areas Nord and Süd,
 * user anna assigned to Nord, one field condition, and export and import parameters that point at
 * the folders Ausgang and Eingang. It registers Orte as exported to "Nord,Ost" and opens the main
 * window on the area list in write mode. Tests then select an area, or none, run a special
 * function, and check the messages, the files in Ausgang, the contents of the db3 through Zeilen,
 * and the parameter database through AccessZeilen. The round-trip tests move the exported file
 * into Eingang, add encrypted form values and import them.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "UDV Apps: Bereiche exportieren" über den Verteiler der Sonderfunktionen auf der Liste der App-Bereiche: für den
    /// gewählten Bereich entsteht im Exportpfad die Formular-Datenbank cvUDV_Formular&lt;Bereich&gt;.db3 mit dem Formular
    /// der Tabelle, die für den Bereich ausgespielt wird, und der Parameter "UDV Apps > Export > Aktiv" ist danach
    /// wieder frei; ohne gewählten Bereich wird gemeldet und nichts exportiert. "UDV Apps: Formulare exportieren" legt die
    /// Formular-Datenbanken aller Bereiche der Tabellen an und trägt neue Bereiche in T_Vwg_AppBereiche ein. Rundreise: in
    /// der App erfasste Formularwerte (UDVFormularWerte) kommen mit der Formular-Datenbank in den Eingangsordner, "UDV Apps:
    /// Formulare importieren" schreibt sie als neuen Datensatz in die Tabelle des Formulars, legt die Datei ab und
    /// protokolliert den Import (den laufenden Import als Fehlerfall prüft UDVAppTests). Benutzer und Parameter der
    /// Formular-Datenbank sind immer verschlüsselt, mit "DB verschlüsseln" auch das Übrige; "UDV Apps: Datenbank
    /// entschlüsseln" liest sie wieder im Klartext.
    /// </summary>
    public class UDVAppBereichExportTests : QuataNiaTest
    {
        /// <summary>
        /// Paths set by Anlegen and read by the tests: parameter database, output folder, input
        /// folder, orte SQLite file and document database.
        /// </summary>
        private string _parameter, _ausgang, _eingang, _orte, _dokuVwg;

        /// <summary>
        /// dbVerschluesseln becomes the value of "DB verschlüsseln". With "1" the rest of the form
        /// database is encrypted as well; the import tests use this setting.
        /// </summary>
        private syneVo.FormHaupt Anlegen(string dbVerschluesseln = "0")
        {
            _parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            _ausgang = Path.Combine(Ordner, "Ausgang");
            Directory.CreateDirectory(_ausgang);
            _eingang = Path.Combine(Ordner, "Eingang");
            Directory.CreateDirectory(_eingang);
            // orte starts with ids 1 and 2. The import tests add id 7.
            string orte = _orte = Path.Combine(Ordner, "orte.db3");
            Sql(orte, "CREATE TABLE orte (id INTEGER PRIMARY KEY, name TEXT, einwohner INTEGER); INSERT INTO orte VALUES (1, 'Aachen', 250000), (2, 'Bonn', 330000);");
            _dokuVwg = Path.Combine(Ordner, "DokuVwg.mdb");
            // T_Dokumente is created in the file that the parameter "DokuVwg > MdbPfad" names
            // below.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(_dokuVwg,
                "CREATE TABLE T_Dokumente (DokuId COUNTER PRIMARY KEY, Ordner TEXT(255), Bezeichnung TEXT(255), DateiName TEXT(255), ErstelltAm DATETIME, ErfasstAm DATETIME, " +
                "ErfasstVon TEXT(255), Bemerkung MEMO, DateiPfadOri MEMO, UDVTabId TEXT(255), UDVBezeichnerPfad MEMO, Aufnahmedatum DATETIME);\n");
            // App_ExportBereiche lists Nord and Ost, but only Nord and Süd exist in
            // T_Vwg_AppBereiche. The full export adds Ost, and Süd gets no file because no table
            // is exported to it. anna's password is stored encrypted; after decryption it reads
            // "geheim".
            ParameterDatenbank(
                "INSERT INTO T_Vwg_App_Feldbedingungen (BedingungId, SortierIndex, WertArt, WertUnten) VALUES ('Großstadt', 1, 'Zahl', '100000');\n" +
                // Feld 3 (einwohner) blendet Feld 2 (name) ein: die Felder der Orte werden als erste angelegt
                "INSERT INTO T_Vwg_App_Feldbedingungen_Zuordnung (FeldId, ZielFeldId, BedingungId, Art) VALUES (3, 2, 'Großstadt', 'Einblenden');\n" +
                "INSERT INTO T_Vwg_AppBereiche (Bereich) VALUES ('Nord');\n" +
                "INSERT INTO T_Vwg_AppBereiche (Bereich) VALUES ('Süd');\n" +
                "INSERT INTO T_Vwg_AppBenutzer (BenutzerName, Passwort, Nachname, Vorname, Bereiche) VALUES ('anna', '" + syneVo.StringCipher.Encrypt("geheim") + "', 'A.', 'Anna', 'Nord');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('UDV Apps > Allgemein > DB verschlüsseln', '" + dbVerschluesseln + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('UDV Apps > Export > Aktiv', '0');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('UDV Apps > Export > Rechte setzen', '0');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('UDV Apps > Export > Pfad', '" + _ausgang + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('UDV Apps > Import > Aktiv', '0');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('UDV Apps > Import > Rechte setzen', '0');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('UDV Apps > Import > Eingangspfad', '" + _eingang + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('UDV Apps > Import > Ausgangspfad', '" + _ausgang + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', '" + _dokuVwg + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > OrdnerDokumente', '" + Ordner + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('OrteQuelle', 'SQLite', '" + orte + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + _parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId, App_Export, App_ExportBereiche, App_FormularName, App_GruppenName, App_IdFeld) " +
                "VALUES ('Orte', 'Orte', 'Ort', 'OrteQuelle', 'orte', 'SELECT id, name, einwohner FROM orte', 'id', 'name', FALSE, '', TRUE, 'Nord,Ost', 'Ortsformular', 'Orte', 'id');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Bereiche', 'Bereiche', 'Bereich', 'Para', 'T_Vwg_AppBereiche', 'SELECT Bereich FROM T_Vwg_AppBereiche', 'Bereich', 'Bereich', FALSE, '');\n" +
                Feld("Orte", "id", "Int64", 1) + Feld("Orte", "name", "String", 2) + Feld("Orte", "einwohner", "Int64", 3) +
                Feld("Bereiche", "Bereich", "String", 1) + Struktur("Bereiche"));
            // A second Access file is created next to the parameter database, holding only an
            // empty parameter table.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(Path.Combine(Ordner, "Parameter", "syneVo_Kunde.mdb"), "CREATE TABLE T_Allgemeine_Parameter (Name TEXT(255) PRIMARY KEY, Wert MEMO);\n");
            // The window opens on the area list, so Waehle can select an area by the column
            // "Bereich".
            var form = Hauptfenster(_parameter, "Bereiche");
            Schreibmodus(form);
            return form;
        }

        [Fact]
        public void FormularDatenbankDesBereichsEntsteht()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // Only Nord is selected, so exactly one file, cvUDV_FormularNord.db3, is expected.
                Waehle(form, "Bereich", "Nord");

                // If the call fails, the collected messages become the assertion text.
                Assert.True(Sonderfunktion(form, "UDV Apps: Bereiche exportieren"), string.Join(" | ", Meldungen));

                Assert.Equal(new[] { "Bereiche exportiert." }, Meldungen);
                Assert.Equal("0", AccessZeilen(_parameter, "SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = 'UDV Apps > Export > Aktiv'").Single()[0]);
                Assert.Equal(new[] { "cvUDV_FormularNord.db3" }, Directory.GetFiles(_ausgang).Select(Path.GetFileName));
                string db3 = Path.Combine(_ausgang, "cvUDV_FormularNord.db3");
                // The UDVFormulare row is taken from the App_ columns of Orte: form name, group
                // name and id field.
                Assert.Equal(new[] { "Orte|Ortsformular|Orte|id" }, Zeilen(db3, "SELECT TabellenId, FormularName, GruppenName, IdFeld FROM UDVFormulare").Select(z => string.Join("|", z)));
                // The fields keep the order of their creation: id, name, einwohner.
                Assert.Equal(new[] { "id", "name", "einwohner" }, Zeilen(db3, "SELECT FeldName FROM UDVFelder WHERE TabellenId = 'Orte' ORDER BY Id").Select(z => z[0]));
                // The condition row maps FeldId 3 and ZielFeldId 2 to names: einwohner becomes the
                // Quellenfeld and name the Zielfeld, with kind, value type and lower value taken
                // from "Großstadt".
                Assert.Equal(new[] { "name|einwohner|Einblenden|Zahl|100000" }, Zeilen(db3, "SELECT Zielfeld, Quellenfeld, BedingungArt, WertArt, WertUnten FROM UDVFeldbedingungen").Select(z => string.Join("|", z)));
                form.Close();
            }
        }

        [Fact]
        public void VerschluesselteFormularDatenbankWirdEntschluesselt()
        {
            using (syneVo.FormHaupt form = Anlegen("1"))
            {
                Waehle(form, "Bereich", "Nord");
                Assert.True(Sonderfunktion(form, "UDV Apps: Bereiche exportieren"), string.Join(" | ", Meldungen));
                string db3 = Path.Combine(_ausgang, "cvUDV_FormularNord.db3");
                // With encryption on, no plain text is stored: the user name is not "anna", no
                // parameter row is found under the plain name "Exportbereich", and the table id is
                // not "Orte".
                Assert.NotEqual("anna", Zeilen(db3, "SELECT BenutzerName FROM UDVBenutzer").Single()[0]);
                Assert.Empty(Zeilen(db3, "SELECT ParameterWert FROM UDVParameter WHERE ParameterName = 'Exportbereich'"));
                Assert.NotEqual("Orte", Zeilen(db3, "SELECT TabellenId FROM UDVFormulare").Single()[0]);

                // dem Hersteller vorbehalten; Monos Dateiauswahl: Pfad eintragen und Öffnen drücken
                form.m_fgSYVELIO = true;
                // Earlier export messages are cleared, so only the decryption message is checked.
                Meldungen.Clear();
                const BindingFlags privat = BindingFlags.Instance | BindingFlags.NonPublic;
                // The callback reaches the dialog through the private "owner" field, then its
                // private file name box and open button. If any of these field names does not
                // exist, GetField returns null and the call throws.
                DialogBedienen = f =>
                {
                    var dialog = (FileDialog)f.GetType().GetField("owner", privat).GetValue(f);
                    ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", privat).GetValue(dialog)).Text = db3;
                    ((Button)typeof(FileDialog).GetField("openSaveButton", privat).GetValue(dialog)).PerformClick();
                };
                // The file dialog is answered with the path of the exported db3.
                Assert.True(Sonderfunktion(form, "UDV Apps: Datenbank entschlüsseln"));

                Assert.Equal(new[] { "Entschlüsseln erfolgreich." }, Meldungen);
                // Decryption writes plain copies into tables ending in _UV, where anna and her
                // password "geheim" appear in clear text.
                Assert.Equal(new[] { "anna|geheim" }, Zeilen(db3, "SELECT BenutzerName, Passwort FROM UDVBenutzer_UV").Select(z => string.Join("|", z)));
                Assert.Equal("Nord", Zeilen(db3, "SELECT ParameterWert FROM UDVParameter_UV WHERE ParameterName = 'Exportbereich'").Single()[0]);
                form.Close();
            }
        }

        [Fact]
        public void OhneBereichWirdNichtsExportiert()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // No row remains selected, which is the case under test.
                form.m_DataGrid.ClearSelection();

                // The function returns false, the flag stays "0", and Ausgang stays empty.
                Assert.False(Sonderfunktion(form, "UDV Apps: Bereiche exportieren"));

                Assert.Equal(new[] { "Bitte wählen Sie mindestens einen Bereich!" }, Meldungen);
                Assert.Equal("0", AccessZeilen(_parameter, "SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = 'UDV Apps > Export > Aktiv'").Single()[0]);
                Assert.Empty(Directory.GetFiles(_ausgang));
                form.Close();
            }
        }

        [Fact]
        public void AlleBereicheWerdenExportiertUndEingetragen()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // No area is selected; this function exports every area named by the tables.
                Assert.True(Sonderfunktion(form, "UDV Apps: Formulare exportieren"), string.Join(" | ", Meldungen));

                Assert.Equal(2, Meldungen.Count);
                Assert.StartsWith("Dauer: ", Meldungen[0]);
                Assert.StartsWith("Export durchgeführt. Build: ", Meldungen[1]);
                // GetFiles gives no fixed order, so the names are sorted before comparing. Nord
                // and Ost come from "Nord,Ost" in App_ExportBereiche.
                Assert.Equal(new[] { "cvUDV_FormularNord.db3", "cvUDV_FormularOst.db3" }, Directory.GetFiles(_ausgang).Select(Path.GetFileName).OrderBy(n => n));
                // Ost is entered as a new area next to the existing Nord and Süd.
                Assert.Equal(new[] { "Nord", "Ost", "Süd" }, AccessZeilen(_parameter, "SELECT Bereich FROM T_Vwg_AppBereiche ORDER BY Bereich").Select(z => z[0]));
                Assert.Equal("0", AccessZeilen(_parameter, "SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = 'UDV Apps > Export > Aktiv'").Single()[0]);
                form.Close();
            }
        }

        [Fact]
        public void ErfassteWerteKommenInDieTabelle()
        {
            // Encryption is on here, so the form values below must be encrypted too.
            using (syneVo.FormHaupt form = Anlegen("1"))
            {
                Waehle(form, "Bereich", "Nord");
                Assert.True(Sonderfunktion(form, "UDV Apps: Bereiche exportieren"), string.Join(" | ", Meldungen));
                // The exported file is moved into the input folder, which the import reads from.
                string db3 = Path.Combine(_eingang, "cvUDV_FormularNord.db3");
                File.Move(Path.Combine(_ausgang, "cvUDV_FormularNord.db3"), db3);
                // die App verschlüsselt ihre Werte wie die Formular-Datenbank
                string W(string feld, string wert) => string.Format("('{0}', '{1}', '{2}', '{3}', '2024-05-01 10:00:00')",
                    syneVo.StringCipher.Encrypt("Orte"), syneVo.StringCipher.Encrypt("7"), syneVo.StringCipher.Encrypt(feld), syneVo.StringCipher.Encrypt(wert));
                // W encrypts table id, object id, field name and value, and leaves only the
                // timestamp in clear text. Three values for object 7 give one new row: 7, Celle,
                // 70000.
                Sql(db3, "INSERT INTO UDVFormularWerte (TabellenId, ObjektId, FeldName, FeldWert, DatumUndUhrzeit) VALUES " +
                         W("id", "7") + ", " + W("name", "Celle") + ", " + W("einwohner", "70000"));
                // Export messages are cleared, so the two import messages are counted alone.
                Meldungen.Clear();

                Assert.True(Sonderfunktion(form, "UDV Apps: Formulare importieren"), string.Join(" | ", Meldungen));

                Assert.Equal(2, Meldungen.Count);
                Assert.StartsWith("Dauer: ", Meldungen[0]);
                Assert.StartsWith("Import durchgeführt. Build: ", Meldungen[1]);
                Assert.Equal(new[] { "1|Aachen|250000", "2|Bonn|330000", "7|Celle|70000" }, Zeilen(_orte, "SELECT id, name, einwohner FROM orte ORDER BY id").Select(z => string.Join("|", z)));
                // The imported file has left Eingang. An archive Eingang.zip appears under Archiv
                // in the import output path, which Anlegen sets to Ausgang.
                Assert.False(File.Exists(db3));
                Assert.True(File.Exists(Path.Combine(_ausgang, "Archiv", "Eingang.zip")));
                // The import is recorded by file name in T_Vwg_AppExporteImporte.
                Assert.Contains(AccessZeilen(_parameter, "SELECT Datei FROM T_Vwg_AppExporteImporte"), z => z[0] == "cvUDV_FormularNord.db3");
                form.Close();
            }
        }

        /// <summary>
        /// Ein in der App leer gelassenes Zahlenfeld kommt als NULL in die Tabelle.
        /// </summary>
        [Theory]
        [InlineData("Double")]
        [InlineData("Int64")]
        public void LeeresZahlenfeldWirdNull(string feldTyp)
        {
            using (syneVo.FormHaupt form = Anlegen("1"))
            {
                Waehle(form, "Bereich", "Nord");
                Assert.True(Sonderfunktion(form, "UDV Apps: Bereiche exportieren"), string.Join(" | ", Meldungen));
                string db3 = Path.Combine(_eingang, "cvUDV_FormularNord.db3");
                File.Move(Path.Combine(_ausgang, "cvUDV_FormularNord.db3"), db3);
                string G(string s) => syneVo.StringCipher.Encrypt(s);
                // The field type is changed inside the encrypted db3. The WHERE matches only
                // because the stored field name equals a fresh encryption of "einwohner".
                Sql(db3, string.Format("UPDATE UDVFelder SET FeldTyp = '{0}' WHERE FeldName = '{1}'", G(feldTyp), G("einwohner")));
                string W(string feld, string wert) => string.Format("('{0}', '{1}', '{2}', '{3}', '2024-05-01 10:00:00')", G("Orte"), G("7"), G(feld), G(wert));
                // einwohner is sent as an encrypted empty string.
                Sql(db3, "INSERT INTO UDVFormularWerte (TabellenId, ObjektId, FeldName, FeldWert, DatumUndUhrzeit) VALUES " +
                         W("id", "7") + ", " + W("name", "Celle") + ", " + W("einwohner", ""));
                Meldungen.Clear();

                Assert.True(Sonderfunktion(form, "UDV Apps: Formulare importieren"), string.Join(" | ", Meldungen));

                // For both Double and Int64 the new row has no einwohner value, which shows up as
                // an empty last part after the join.
                Assert.Equal(new[] { "1|Aachen|250000", "2|Bonn|330000", "7|Celle|" }, Zeilen(_orte, "SELECT id, name, einwohner FROM orte ORDER BY id").Select(z => string.Join("|", z)));
                form.Close();
            }
        }
    }
}
