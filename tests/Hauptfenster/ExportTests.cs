/*
 * Three exports of the main window are driven by clicks: the grid to an xlsx shown in a built-in
 * spreadsheet window, the shown record to a new workbook, and the table plus parameter tables to
 * MoRE.db3. Results are read back from the spreadsheet window's private table, with ClosedXML, and
 * over SQLite. A separate test waits for the extended export, which runs in its own task, to close
 * its window.
 */
using System;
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
    /// des Datensatzes (bnExcelEigFen: die Shell nennt für xls den Excel-Ersatz, der Office-Ersatz legt die Mappe beim
    /// Sichtbarmachen im Temp-Ordner ab), SQLite-Export (bnSQLiteExport → MoRE.db3)
    /// </summary>
    public class ExportTests : Hauptfenster
    {
        [Fact]
        public void ExcelExportDesGridsUndDesDatensatzes()
        {
            Starten();
            // Row 1 is Bonn; the current cell decides which record the record export writes later.
            Form.m_DataGrid.CurrentCell = Zelle(1, "Name");

            Klick("bnExcel");
            var ansicht = Application.OpenForms.OfType<DevExpressSpreadsheet.SpreadSheetForm>().Single();
            // Row 0 of the window's table holds the column headers (the field aliases), the data
            // rows follow from row 1, with the name in column 1.
            var tabelle = (DataTable)Privat<DataGridView>(ansicht, "_tabelle").DataSource;
            Assert.Equal(new[] { "Nummer", "Name", "Einwohner" }, tabelle.Rows[0].ItemArray.Select(o => o.ToString()));
            Assert.Equal(new[] { "Aachen", "Bonn", "Celle" }, tabelle.Rows.Cast<DataRow>().Skip(1).Select(z => z[1].ToString()));
            Assert.EndsWith("UDV-Export_Orte.xlsx", ansicht.Text);
            ansicht.Close();
            Assert.Empty(Meldungen);

            // der gezeigte Datensatz (Bonn) in eine neue Mappe: Überschrift, Feldgruppe, je Feld Name und Wert
            string mappe = Path.Combine(Path.GetTempPath(), "Excel-Ersatz", "Mappe1.xlsx");
            // Removing the workbook first ensures the file read below comes from this click and
            // not an earlier run.
            File.Delete(mappe);
            Klick("bnExcelEigFen");
            Assert.Empty(Meldungen);
            using (var xl = new ClosedXML.Excel.XLWorkbook(mappe))
            {
                var blatt = xl.Worksheets.Single();
                // Title in A1, field group in A4, then one row per field from row 5: rows 5 to 7
                // carry name in column 1 and value in column 2.
                Assert.Equal(new[] { "Ort: Bonn", "01-Allgemein" }, new[] { blatt.Cell(1, 1).GetString(), blatt.Cell(4, 1).GetString() });
                Assert.Equal(new[] { "Nummer|2", "Name|Bonn", "Einwohner|330000" },
                    Enumerable.Range(5, 3).Select(z => blatt.Cell(z, 1).GetString() + "|" + blatt.Cell(z, 2).GetString()));
            }
        }

        [Fact]
        public void ErweiterterExcelExportSchliesstSeinFensterNachDemExport()
        {
            Starten("INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Erweiterter Excel-Export > Aktivieren', '1');\n");
            Form.m_DataGrid.Rows[1].Selected = true;
            Klick("bnExcel");
            // The export window has no own class, so it is found by its Name.
            Form export = Application.OpenForms.Cast<Form>().Single(f => f.Name == "frmErweiterterExcelExport");

            // der Export läuft in einer eigenen Aufgabe und schließt am Ende sein Fenster
            Schaltflaeche(export, "Export");
            // Messages are pumped for at most 20 seconds, as the export finishes in its own task;
            // the loop ends early once the window is disposed.
            for (DateTime bis = DateTime.Now.AddSeconds(20); !export.IsDisposed && DateTime.Now < bis;) Application.DoEvents();
            Assert.True(export.IsDisposed);
            // After the export the main window's export counter is back to 0.
            Assert.Equal(0, Form.m_AnzahlExcelExports);
            Assert.Empty(Meldungen);
        }

        [Fact]
        public void SqliteExportSchreibtMoReDb3NebenDieParameterDatenbank()
        {
            // Die Dokumentenverwaltung, die der Export mit ausspielt, liegt in einem Ordner, den es nicht gibt
            Starten("UPDATE T_Sachdaten_Tabellen SET DALSAREX_SQLiteExport = TRUE WHERE Id = 'Orte';\n" +
                    "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', 'fehlt/doku.mdb');\n");
            // The export file is expected in the Parameter folder, next to syneVo.mdb.
            string ziel = Path.Combine(Ordner, "Parameter", "MoRE.db3");

            // (schon beim Start gemeldet)
            Meldungen.Clear();
            Klick("bnSQLiteExport");
            // Exactly one message naming doku.mdb, and no file written.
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
                // The export names the table after its Id and the columns after the field aliases,
                // which is why Orte and Nummer work here.
                using (var befehl = new SQLiteCommand("SELECT group_concat(Name, ',') FROM (SELECT Name FROM Orte ORDER BY Nummer)", verbindung))
                {
                    Assert.Equal("Aachen,Bonn,Celle", befehl.ExecuteScalar());
                }
                // The parameter tables appear with the "_UDV:" prefix; the brackets are needed
                // because of the colon.
                using (var befehl = new SQLiteCommand("SELECT count(*) FROM [_UDV:T_Sachdaten_Tabellen] WHERE Id = 'Orte'", verbindung))
                {
                    Assert.Equal(1L, befehl.ExecuteScalar());
                }
            }
        }

        [Fact]
        public void SqliteExportMitMemoryDbSchreibtMoReDb3()
        {
            Starten("UPDATE T_Sachdaten_Tabellen SET DALSAREX_SQLiteExport = TRUE WHERE Id = 'Orte';\n" +
                    "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('SQLite-Export mit Memory-DB', 'Ja');\n");
            string ziel = Path.Combine(Ordner, "Parameter", "MoRE.db3");

            Meldungen.Clear();
            Klick("bnSQLiteExport");
            Assert.Single(Meldungen);
            Assert.StartsWith("Datensätze:", Meldungen[0]);
            // FailIfMissing=True makes Open throw if the export wrote no file, instead of SQLite
            // creating an empty one.
            using (var verbindung = new SQLiteConnection("Data Source=" + ziel + ";FailIfMissing=True"))
            {
                verbindung.Open();
                using (var befehl = new SQLiteCommand("SELECT group_concat(Name, ',') FROM (SELECT Name FROM Orte ORDER BY Nummer)", verbindung))
                {
                    Assert.Equal("Aachen,Bonn,Celle", befehl.ExecuteScalar());
                }
            }
        }
    }
}
