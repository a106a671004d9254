/*
 * Tests the path-rebooking special function, run from the list of rebookings in
 * T_Vwg_Bezeichnerpfade. Anlegen creates a SQLite table whose query exposes the columns as
 * BEZEICHNERPFAD_ALT and BEZEICHNERPFAD_NEU. It also creates a document database with three
 * documents, and one rebooking u1 that points at that Orte table. It then opens the rebooking list
 * in write mode. Each test selects u1 or clears the selection, runs the function, and compares the
 * stored paths, the messages and the log row with its undo statements.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "UDV: Bezeichnerpfade umbuchen" über den Verteiler der Sonderfunktionen auf der Liste der Umbuchungen
    /// (T_Vwg_Bezeichnerpfade): die UDV-Tabelle der gewählten Umbuchung liefert alte und neue Bezeichnerpfade, nach der
    /// Rückfrage bekommen die Dokumente unter dem alten Pfad (auch darunter) den neuen, und die Umbuchung wird mit ihren
    /// Rücknahme-Anweisungen protokolliert; ohne gewählte Umbuchung wird gemeldet und nichts umgebucht.
    /// </summary>
    public class BezeichnerpfadeUmbuchenTests : QuataNiaTest
    {
        /// <summary>
        /// Set by Anlegen. _dokuVwg is read for the paths, and _parameter for the log table.
        /// </summary>
        private string _parameter, _dokuVwg;

        private syneVo.FormHaupt Anlegen()
        {
            _parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            _dokuVwg = Path.Combine(Ordner, "DokuVwg.mdb");
            string orte = Path.Combine(Ordner, "orte.db3");
            // Row 1 moves [Ort: Aachen] to [Stadt: Aachen]. Row 2 maps Bonn to itself, so only the
            // Aachen documents have anything to change.
            Sql(orte, "CREATE TABLE orte (id INTEGER PRIMARY KEY, pfad_alt TEXT, pfad_neu TEXT); " +
                      "INSERT INTO orte VALUES (1, '[Ort: Aachen]', '[Stadt: Aachen]'), (2, '[Ort: Bonn]', '[Ort: Bonn]');");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(_dokuVwg,
                "CREATE TABLE T_Dokumente (DokuId COUNTER PRIMARY KEY, Ordner TEXT(255), Bezeichnung TEXT(255), DateiName TEXT(255), ErstelltAm DATETIME, ErfasstAm DATETIME, " +
                "ErfasstVon TEXT(255), Bemerkung MEMO, DateiPfadOri MEMO, UDVTabId TEXT(255), UDVBezeichnerPfad MEMO, Aufnahmedatum DATETIME);\n" +
                "INSERT INTO T_Dokumente (DateiName, UDVBezeichnerPfad) VALUES ('karte.pdf', '[Ort: Aachen]');\n" +
                "INSERT INTO T_Dokumente (DateiName, UDVBezeichnerPfad) VALUES ('plan.pdf', '[Ort: Aachen] > [Straße: Ring]');\n" +
                "INSERT INTO T_Dokumente (DateiName, UDVBezeichnerPfad) VALUES ('foto.jpg', '[Ort: Bonn]');\n");
            // u1 names the UDV table Orte, whose row data supplies the old and new paths for this
            // rebooking.
            ParameterDatenbank(
                "INSERT INTO T_Vwg_Bezeichnerpfade (IdGuid, UDVTabelle) VALUES ('u1', 'Orte');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', '" + _dokuVwg + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > OrdnerDokumente', '" + Ordner + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('OrteQuelle', 'SQLite', '" + orte + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + _parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Orte', 'Orte', 'Ort', 'OrteQuelle', 'orte', 'SELECT id, pfad_alt AS BEZEICHNERPFAD_ALT, pfad_neu AS BEZEICHNERPFAD_NEU FROM orte', 'id', 'id', FALSE, '');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Umbuchungen', 'Umbuchungen', 'Umbuchung', 'Para', 'T_Vwg_Bezeichnerpfade', 'SELECT IdGuid, UDVTabelle FROM T_Vwg_Bezeichnerpfade', 'IdGuid', 'IdGuid', FALSE, '');\n" +
                Feld("Umbuchungen", "IdGuid", "String", 1) + Feld("Umbuchungen", "UDVTabelle", "String", 2) + Struktur("Umbuchungen"));
            var form = Hauptfenster(_parameter, "Umbuchungen");
            Schreibmodus(form);
            return form;
        }

        [Fact]
        public void DokumenteBekommenDenNeuenPfad()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Waehle(form, "IdGuid", "u1");

                Assert.True(Sonderfunktion(form, "UDV: Bezeichnerpfade umbuchen"));

                // The confirmation counts 2 documents, karte.pdf and plan.pdf under the Aachen
                // path. The paths below show it was accepted.
                Assert.Equal(new[] { "Es werden 2 Dokumente umgebucht.\r\n\r\nWollen Sie dies wirklich tun?", "Umbuchungen durchgeführt." }, Meldungen);
                // The prefix match also rewrites plan.pdf's longer path and keeps its [Straße:
                // Ring] tail, while Bonn is unchanged.
                Assert.Equal(new[] { "[Stadt: Aachen]", "[Stadt: Aachen] > [Straße: Ring]", "[Ort: Bonn]" }, Bezeichnerpfade(_dokuVwg));
                // Exactly one log row is expected: number 1 for rebooking u1, followed by its undo
                // statements.
                string[] protokoll = AccessZeilen(_parameter, "SELECT IdUmbuchung, Nummer, RollbackSQLs FROM T_Vwg_Bezeichnerpfade_Umbuchungen").Single();
                Assert.Equal(new[] { "u1", "1" }, protokoll.Take(2));
                // The undo text restores each document's full old path. DokuId 2 is plan.pdf,
                // because COUNTER numbers the three inserts 1, 2, 3.
                Assert.Contains("UPDATE T_Dokumente SET UDVBezeichnerPfad = '[Ort: Aachen] > [Straße: Ring]' WHERE DokuId = 2", protokoll[2]);
                form.Close();
            }
        }

        [Fact]
        public void AnderesLeerzeichenImAltenPfad()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // Changes the SQLite data after the window is open. The old path has no spaces
                // around >, yet the stored path with spaces is still matched.
                Sql(Path.Combine(Ordner, "orte.db3"), "UPDATE orte SET pfad_alt = '[Ort: Aachen]>[Straße: Ring]', pfad_neu = '[Ort: Aachen] > [Straße: Damm]' WHERE id = 1");
                Waehle(form, "IdGuid", "u1");

                Assert.True(Sonderfunktion(form, "UDV: Bezeichnerpfade umbuchen"));

                Assert.Equal("Umbuchungen durchgeführt.", Meldungen.Last());
                // Only plan.pdf changes, to the Damm path; karte.pdf no longer matches the now
                // longer old path.
                Assert.Equal(new[] { "[Ort: Aachen]", "[Ort: Aachen] > [Straße: Damm]", "[Ort: Bonn]" }, Bezeichnerpfade(_dokuVwg));
                form.Close();
            }
        }

        [Fact]
        public void OhneGewaehlteUmbuchungWirdNichtsUmgebucht()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // Clears the selection so no record is chosen; the function then rejects the call
                // before touching any document.
                form.m_DataGrid.ClearSelection();

                Assert.True(Sonderfunktion(form, "UDV: Bezeichnerpfade umbuchen"));

                Assert.Equal(new[] { "Bitte wählen Sie genau einen Datensatz!" }, Meldungen);
                Assert.Equal(new[] { "[Ort: Aachen]", "[Ort: Aachen] > [Straße: Ring]", "[Ort: Bonn]" }, Bezeichnerpfade(_dokuVwg));
                form.Close();
            }
        }
    }
}
