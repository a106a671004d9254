/*
 * Builds a parameter database whose own table list "Tabellen" is the opened table, selects its
 * "Pumpwerke" row and runs the function through Sonderfunktion. Both tests then read
 * T_Sachdaten_Tabellen and T_Sachdaten_Felder back from the same Access file with AccessZeilen.
 * The _parameter field carries that file path from Anlegen to the reads, so Anlegen must run first
 * in each test.
 */
using System.Linq;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "Instandhaltung: Objektstruktur" über den Verteiler der Sonderfunktionen auf der UDV-Tabelle der Tabellen
    /// (Parameter-Datenbank im Access-Ersatz): für die gewählte Objekttabelle werden die Instandhaltungsgliederung mit
    /// anstehenden und durchgeführten Arbeiten und die Instandhaltungszeiten als Untertabellen angelegt; ein
    /// zweiter Lauf legt schon vorhandene Untertabellen nicht noch einmal an.
    /// </summary>
    public class InstandhaltungObjektstrukturTests : QuataNiaTest
    {
        /// <summary>
        /// Path of the parameter database. It is set by Anlegen and read by Tabellen and by the
        /// field queries, so it is only valid after Anlegen.
        /// </summary>
        private string _parameter;

        private syneVo.FormHaupt Anlegen()
        {
            // The parameter database registers itself as data source 'Para' so the table list can
            // be shown from it. 'Pumpwerke' is only a row in that list with data source
            // QN_SACHINFO.NET, which the created child tables take over. Only 'Tabellen' gets
            // fields and a tree entry.
            _parameter = ParameterDatenbank(
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + System.IO.Path.Combine(Ordner, "Parameter", "syneVo.mdb") + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Tabellen', 'Tabellen', 'Tabelle', 'Para', 'T_Sachdaten_Tabellen', 'SELECT Id, Datenquelle FROM T_Sachdaten_Tabellen', 'Id', 'Id', FALSE, '');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Pumpwerke', 'Pumpwerke', 'Pumpwerk', 'QN_SACHINFO.NET', 'T_PUMPWERKE', 'SELECT ID, NAME FROM T_PUMPWERKE', 'ID', 'NAME', FALSE, '');\n" +
                Feld("Tabellen", "Id", "String", 1) + Feld("Tabellen", "Datenquelle", "String", 2) + Struktur("Tabellen"));
            var form = Hauptfenster(_parameter, "Tabellen");
            // Feld without an alias uses the field name as header, so the column is found by "Id".
            Waehle(form, "Id", "Pumpwerke");
            Schreibmodus(form);
            return form;
        }

        private string[] Tabellen()
        {
            // The LIKE keeps only the created child tables, not 'Tabellen' or 'Pumpwerke'
            // themselves. Ordering by Id makes the comparison with Angelegt independent of insert
            // order, and each row is joined as Id|MutterId|Datenquelle.
            return AccessZeilen(_parameter, "SELECT Id, MutterId, Datenquelle FROM T_Sachdaten_Tabellen WHERE Id LIKE 'Pumpwerke >%' ORDER BY Id").Select(z => string.Join("|", z)).ToArray();
        }

        /// <summary>
        /// Expected rows in Id order. Both work lists and also the times table hang under the
        /// structure table, not directly under Pumpwerke.
        /// </summary>
        private static readonly string[] Angelegt =
        {
            "Pumpwerke > Instandhaltungsgliederungen|Pumpwerke|QN_SACHINFO.NET",
            "Pumpwerke > Instandhaltungsgliederungen > anstehende Arbeiten|Pumpwerke > Instandhaltungsgliederungen|QN_SACHINFO.NET",
            "Pumpwerke > Instandhaltungsgliederungen > durchgeführte Arbeiten|Pumpwerke > Instandhaltungsgliederungen|QN_SACHINFO.NET",
            "Pumpwerke > Instandhaltungszeiten|Pumpwerke > Instandhaltungsgliederungen|QN_SACHINFO.NET"
        };

        [Fact]
        public void GliederungUndZeitenWerdenAngelegt()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Assert.True(Sonderfunktion(form, "Instandhaltung: Objektstruktur"));

                // Any message box would have been caught by the timer in QuataNiaTest and its text
                // added here.
                Assert.Empty(Meldungen);
                Assert.Equal(Angelegt, Tabellen());
                // Four fields sorted by name; only BEZEICHNER gets an alias. A null or empty alias
                // both read as nothing after the bar, since AccessZeilen turns DBNull into an
                // empty string.
                Assert.Equal(new[] { "BEZEICHNER|Gliederung", "GLIEDERUNGS_ID|", "OBJEKT_ID|", "ORDNUNG|" },
                             AccessZeilen(_parameter, "SELECT FeldName, FeldAlias FROM T_Sachdaten_Felder WHERE TabellenId = 'Pumpwerke > Instandhaltungsgliederungen' ORDER BY FeldName").Select(z => string.Join("|", z)));
                form.Close();
            }
        }

        [Fact]
        public void VorhandeneUntertabellenBleibenEinfach()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Assert.True(Sonderfunktion(form, "Instandhaltung: Objektstruktur"));
                // Second run on the same selection must still return true.
                Assert.True(Sonderfunktion(form, "Instandhaltung: Objektstruktur"));

                Assert.Empty(Meldungen);
                Assert.Equal(Angelegt, Tabellen());
                // Still four fields after two runs; adding them again would give eight.
                Assert.Equal(4, AccessZeilen(_parameter, "SELECT FeldName FROM T_Sachdaten_Felder WHERE TabellenId = 'Pumpwerke > Instandhaltungsgliederungen'").Count);
                form.Close();
            }
        }
    }
}
