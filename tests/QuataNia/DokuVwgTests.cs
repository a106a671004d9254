using System.IO;
using System.Linq;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "DokuVwg: Tabellen erzeugen" und "DokuVwg: Daten migrieren" über den Verteiler der Sonderfunktionen: mit der
    /// Dokumentenverwaltung in einer Datenquelle ("DokuVwg > Datenquelle", Oracle-Ersatz auf dem lokalen PostgreSQL)
    /// entsteht dort T_Dokumente und nimmt die Einträge der Access-Dokumentenverwaltung auf; vor dem Anlegen der
    /// Tabelle wird das Übernehmen abgelehnt.
    /// </summary>
    public class DokuVwgTests : QuataNiaTest
    {
        private syneVo.FormHaupt Anlegen()
        {
            string parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            string dokuVwg = Path.Combine(Ordner, "DokuVwg.mdb");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(dokuVwg,
                "CREATE TABLE T_Dokumente (DokuId COUNTER PRIMARY KEY, Ordner TEXT(255), Bezeichnung TEXT(255), DateiName TEXT(255), ErstelltAm DATETIME, ErfasstAm DATETIME, " +
                "ErfasstVon TEXT(255), Bemerkung MEMO, DateiPfadOri MEMO, UDVTabId TEXT(255), UDVBezeichnerPfad MEMO, Aufnahmedatum DATETIME);\n" +
                "INSERT INTO T_Dokumente (Bezeichnung, DateiName, UDVTabId, UDVBezeichnerPfad) VALUES ('Plan', 'plan.pdf', 'Orte', '[Ort: Aachen]');\n" +
                "INSERT INTO T_Dokumente (Bezeichnung, DateiName, UDVTabId, UDVBezeichnerPfad) VALUES ('Foto', 'foto.jpg', 'Orte', '[Ort: Bonn]');\n");
            ParameterDatenbank(OracleDatenquelle("Doku") +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > Datenquelle', 'Doku');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', '" + dokuVwg + "');\n" +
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
                Assert.True(Sonderfunktion(form, "DokuVwg: Tabellen erzeugen"));
                Assert.True(Sonderfunktion(form, "DokuVwg: Daten migrieren"));

                Assert.Equal(new[] { "Die Tabelle T_Dokumente wurde in der Datenquelle '" + form.m_DokuVwgDatenquelle + "' angelegt.",
                                     "2 Dokument(e) in die Datenquelle '" + form.m_DokuVwgDatenquelle + "' übernommen." }, Meldungen);
                Assert.Equal(new[] { "1|Plan|plan.pdf|[Ort: Aachen]", "2|Foto|foto.jpg|[Ort: Bonn]" },
                             OracleZeilen("SELECT DokuId, Bezeichnung, DateiName, UDVBezeichnerPfad FROM T_Dokumente ORDER BY DokuId").Select(z => string.Join("|", z)));
                form.Close();
            }
        }

        [Fact]
        public void OhneTabelleWirdNichtsUebernommen()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Assert.True(Sonderfunktion(form, "DokuVwg: Daten migrieren"));

                Assert.Equal(new[] { "Die Tabelle T_Dokumente fehlt in der Datenquelle. Bitte zuerst 'DokuVwg: Tabellen erzeugen' ausführen!" }, Meldungen);
                form.Close();
            }
        }
    }
}
