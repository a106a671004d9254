using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.Hauptfenster
{
    /// <summary>
    /// Excel-Export des Grids (bnExcel: xlsx im Temp-Ordner, ohne Excel in der eingebauten Tabellenansicht), Excel-Export
    /// des Datensatzes (bnExcelEigFen: ohne Excel eine Meldung), SQLite-Export (bnSQLiteExport → MoRE.db3)
    /// </summary>
    public class ExportTests : Hauptfenster
    {
        [Fact]
        public void ExcelExportDesGridsUndDesDatensatzesOhneExcel()
        {
            Starten();
            Form.m_DataGrid.CurrentCell = Zelle(1, "Name");

            Klick("bnExcel");
            var ansicht = Application.OpenForms.OfType<DevExpressSpreadsheet.SpreadSheetForm>().Single();
            var tabelle = (DataTable)Privat<DataGridView>(ansicht, "_tabelle").DataSource;
            Assert.Equal(new[] { "Nummer", "Name", "Einwohner" }, tabelle.Rows[0].ItemArray.Select(o => o.ToString()));
            Assert.Equal(new[] { "Aachen", "Bonn", "Celle" }, tabelle.Rows.Cast<DataRow>().Skip(1).Select(z => z[1].ToString()));
            Assert.EndsWith("UDV-Export_Orte.xlsx", ansicht.Text);
            ansicht.Close();
            Assert.Empty(Meldungen);

            // Der Datensatz geht nur in ein laufendes Excel; ohne Standardprogramm für xls meldet das Programm das
            Klick("bnExcelEigFen");
            Assert.Equal(new[] { "MS Excel nicht installiert!" }, Meldungen);
        }

        [Fact]
        public void SqliteExportSchreibtMoReDb3NebenDieParameterDatenbank()
        {
            // Die Dokumentenverwaltung, die der Export mit ausspielt, liegt in einem Ordner, den es nicht gibt
            Starten("UPDATE T_Sachdaten_Tabellen SET DALSAREX_SQLiteExport = TRUE WHERE Id = 'Orte';\n" +
                    "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', 'fehlt/doku.mdb');\n");
            string ziel = Path.Combine(Ordner, "Parameter", "MoRE.db3");

            // (schon beim Start gemeldet)
            Meldungen.Clear();
            Klick("bnSQLiteExport");
            Assert.Single(Meldungen);
            Assert.Contains("doku.mdb", Meldungen[0]);
            Assert.False(File.Exists(ziel));

            // ohne die Dokumentenverwaltung: Tabelle "Orte" und die Parameter-Tabellen landen in MoRE.db3
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(ParameterDatei, "DELETE FROM T_Allgemeine_Parameter WHERE Name = 'DokuVwg > MdbPfad';\n");
            Meldungen.Clear();
            Klick("bnSQLiteExport");
            Assert.Single(Meldungen);
            Assert.StartsWith("Datensätze:", Meldungen[0]);
            using (var verbindung = new SQLiteConnection("Data Source=" + ziel))
            {
                verbindung.Open();
                using (var befehl = new SQLiteCommand("SELECT group_concat(Name, ',') FROM (SELECT Name FROM Orte ORDER BY Nummer)", verbindung))
                {
                    Assert.Equal("Aachen,Bonn,Celle", befehl.ExecuteScalar());
                }
                using (var befehl = new SQLiteCommand("SELECT count(*) FROM [_UDV:T_Sachdaten_Tabellen] WHERE Id = 'Orte'", verbindung))
                {
                    Assert.Equal(1L, befehl.ExecuteScalar());
                }
            }
        }
    }
}
