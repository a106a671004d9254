/*
 * Configures the fields of one UDV table from the UDVGRP_ columns of its query and reads the
 * result back from T_Sachdaten_Felder. Anlegen creates a SQLite table orte and registers it as
 * table Orte with five fields. It lists it under a table 'Tabellen' that shows
 * T_Sachdaten_Tabellen itself and opens that list in write mode. Each test selects rows in the
 * grid, answers the confirmation dialog with OK where needed and compares the field rows.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "UDV Felder: Konfiguration" über den Verteiler der Sonderfunktionen auf der Liste der UDV-Tabellen: für die gewählte
    /// Tabelle bekommen ihre Felder aus den UDVGRP_-Spalten ihrer Abfrage Gruppe und Nummer, Bemerkungsfelder ein
    /// mehrzeiliges Eingabefeld, die Gruppenspalten werden unsichtbar; mit zwei gewählten Tabellen geschieht nichts.
    /// </summary>
    public class UDVFelderKonfigTests : QuataNiaTest
    {
        private string _parameter;

        /// <summary>
        /// The query decides the grouping, and each UDVGRP_ alias names a group. The default places
        /// each group column after the fields it belongs to, and the second test passes a query
        /// with the group columns first.
        /// </summary>
        private syneVo.FormHaupt Anlegen(string sql = "SELECT name, bemerkung, kreis AS UDVGRP_Allgemein, einwohner, 1 AS UDVGRP_Statistik FROM orte")
        {
            _parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            string orte = Path.Combine(Ordner, "orte.db3");
            // Only the table is created; no rows are inserted.
            Sql(orte, "CREATE TABLE orte (name TEXT, bemerkung TEXT, kreis TEXT, einwohner INTEGER);");
            ParameterDatenbank(
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('OrteQuelle', 'SQLite', '" + orte + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + _parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Tabellen', 'Tabellen', 'Tabelle', 'Para', 'T_Sachdaten_Tabellen', 'SELECT Id, Titel FROM T_Sachdaten_Tabellen', 'Id', 'Id', FALSE, '');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Orte', 'Orte', 'Ort', 'OrteQuelle', 'orte', '" + sql + "', 'name', 'name', FALSE, '');\n" +
                Feld("Tabellen", "Id", "String", 1) + Feld("Tabellen", "Titel", "String", 2) +
                Feld("Orte", "name", "String", 1) + Feld("Orte", "bemerkung", "String", 2) + Feld("Orte", "UDVGRP_Allgemein", "String", 3) +
                Feld("Orte", "einwohner", "Int64", 4) + Feld("Orte", "UDVGRP_Statistik", "Int64", 5) + Struktur("Tabellen"));
            var form = Hauptfenster(_parameter, "Tabellen");
            Schreibmodus(form);
            return form;
        }

        /// <summary>
        /// One string per field in Id order, which is insert order, holding name, group, index,
        /// control, sichtbar and App_sichtbar joined by '|'.
        /// </summary>
        private string[] Felder()
        {
            return AccessZeilen(_parameter, "SELECT FeldName, FeldGruppe, FeldIndex, Steuerelement, sichtbar, App_sichtbar FROM T_Sachdaten_Felder WHERE TabellenId = 'Orte' ORDER BY Id")
                .Select(z => string.Join("|", z)).ToArray();
        }

        [Fact]
        public void FelderBekommenGruppeUndNummerAusDerAbfrage()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Waehle(form, "Id", "Orte");
                // Answers the confirmation dialog by pressing its OK button.
                DialogBedienen = f => f.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();

                Assert.True(Sonderfunktion(form, "UDV Felder: Konfiguration"));

                // A null DialogBedienen after the call shows the dialog was opened and answered.
                // If it is not null, the recorded messages become the failure text.
                Assert.True(DialogBedienen == null, string.Join(" | ", Meldungen));
                Assert.Empty(Meldungen);
                // Numbers go 10, 20 within each group, so name is 10 and bemerkung 20 in
                // Allgemein, and einwohner is 10 in Statistik. Only bemerkung becomes multiline.
                // The UDVGRP_ columns move to '99-Unsichtbar' with index 0 and both visibility
                // flags False.
                Assert.Equal(new[]
                {
                    "name|Allgemein|10|Eingabefeld_einzeilig|True|True",
                    "bemerkung|Allgemein|20|Eingabefeld_mehrzeilig|True|True",
                    "UDVGRP_Allgemein|99-Unsichtbar|0|Eingabefeld_einzeilig|False|False",
                    "einwohner|Statistik|10|Eingabefeld_einzeilig|True|True",
                    "UDVGRP_Statistik|99-Unsichtbar|0|Eingabefeld_einzeilig|False|False"
                }, Felder());
                form.Close();
            }
        }

        [Fact]
        public void GruppennameVorDenFeldernGiltBisZurNaechstenGruppe()
        {
            // kreis AS UDVGRP_Allgemein comes before name and bemerkung, and 1 AS UDVGRP_Statistik
            // before einwohner. The expected rows are the same as with the group columns after
            // their fields.
            using (syneVo.FormHaupt form = Anlegen("SELECT kreis AS UDVGRP_Allgemein, name, bemerkung, 1 AS UDVGRP_Statistik, einwohner FROM orte"))
            {
                Waehle(form, "Id", "Orte");
                DialogBedienen = f => f.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();

                Assert.True(Sonderfunktion(form, "UDV Felder: Konfiguration"));

                Assert.Empty(Meldungen);
                Assert.Equal(new[]
                {
                    "name|Allgemein|10|Eingabefeld_einzeilig|True|True",
                    "bemerkung|Allgemein|20|Eingabefeld_mehrzeilig|True|True",
                    "UDVGRP_Allgemein|99-Unsichtbar|0|Eingabefeld_einzeilig|False|False",
                    "einwohner|Statistik|10|Eingabefeld_einzeilig|True|True",
                    "UDVGRP_Statistik|99-Unsichtbar|0|Eingabefeld_einzeilig|False|False"
                }, Felder());
                form.Close();
            }
        }

        [Fact]
        public void ZweiTabellenWerdenNichtKonfiguriert()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // Snapshot of the rows that Feld wrote in Anlegen, used to show that nothing
                // changed.
                string[] vorher = Felder();
                // Selects both rows of the table list, Tabellen and Orte, which must trigger the
                // rule of exactly one row.
                form.m_DataGrid.SelectAll();

                Assert.True(Sonderfunktion(form, "UDV Felder: Konfiguration"));

                Assert.Equal(new[] { "Bitte wählen Sie genau einen Datensatz!" }, Meldungen);
                Assert.Equal(vorher, Felder());
                form.Close();
            }
        }
    }
}
