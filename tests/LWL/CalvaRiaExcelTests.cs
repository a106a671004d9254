/*
 * Drives the three CalvaRia Excel exports through the main window and reads the written workbooks
 * back as pipe-joined lines. Each test creates the field and slot tables with Sql, builds a
 * parameter database whose Rangierfelder grid lists ID_GUID and NAME, and adds the export query
 * and output path as general parameters. The first three tests run the export once with no
 * selection, expecting only a message and no file, then once with one field selected. They check
 * the file name, row count and chosen rows. The last test leaves the path empty and exports two
 * modules to the desktop.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.LWL
{
    /// <summary>
    /// Excel-Exporte von PrjCalvaRia über die Sonderfunktionen "CalvaRia Patchfeld/Spleißmodul/Klemmleiste Excel Export":
    /// die Mappe schreibt der Office-Ersatz, der Test liest sie mit ClosedXML zurück.
    /// </summary>
    public partial class LWLTests
    {
        /// <summary>Liest die Zellen der benutzten Zeilen des ersten Blattes einer geschriebenen Mappe (ClosedXML)</summary>
        private static List<string> MappeLesen(string datei)
        {
            // Every row is padded to the sheet's last used column, so empty cells still give empty
            // pipe slots and rows compare as whole strings. RowsUsed skips rows without content,
            // so list indexes count only used rows.
            using (var strom = File.OpenRead(datei))
            using (var mappe = new ClosedXML.Excel.XLWorkbook(strom))
            {
                var blatt = mappe.Worksheet(1);
                return blatt.RowsUsed().Select(z => string.Join("|", Enumerable.Range(1, blatt.LastColumnUsed().ColumnNumber())
                    .Select(i => z.Cell(i).GetString()))).ToList();
            }
        }

        /// <summary>Rangierfelder des Knotens K1 in einem Raster (Spalte ID_GUID, wie die Exporte sie suchen)</summary>
        private string RangierfelderAnlegen(string sqlParameter, string weitere, string tabelle = "T_LWL_RANGIER_FELDER")
        {
            // The grid query sorts by ID_GUID, which is also the key field. The tabelle argument
            // defaults to the fibre table, and the terminal strip test passes T_CU_RANGIER_FELDER.
            // The parameter SQL and any further setup are appended as one script.
            return ParameterDatenbankAnlegen("Rangierfelder", "SELECT ID_GUID, NAME FROM " + tabelle + " ORDER BY ID_GUID", "ID_GUID",
                Feld("Rangierfelder", "ID_GUID", "String", 1, "ID_GUID") + Feld("Rangierfelder", "NAME", "String", 2, "Name"),
                sqlParameter + weitere);
        }

        private static string Parameter(string name, string wert)
        {
            // Only the value has its single quotes doubled, because the export queries contain
            // literals: 'SC' becomes ''SC'' inside the VALUES string. The name is inserted as it
            // is.
            return "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('" + name + "', '" + wert.Replace("'", "''") + "');\n";
        }

        [Fact]
        public void PatchfeldExcelExport()
        {
            // Creates the Export folder, so GetFiles sees only what the export writes.
            string ausgabe = Path.Combine(_ordner, "Export");
            Directory.CreateDirectory(ausgabe);
            // Creates two fields, F1 and F2, with four slots each; the joined inserts have no
            // separator after the last one.
            Sql("CREATE TABLE T_LWL_RANGIER_FELDER (ID_GUID VARCHAR2(50), NAME VARCHAR2(255));\n" +
                "CREATE TABLE T_LWL_RANGIER_STECKPLAETZE (ID_RANGIER_FELD VARCHAR2(50), NUMMER NUMBER, NAME VARCHAR2(255));\n" +
                "INSERT INTO T_LWL_RANGIER_FELDER VALUES ('F1', 'Patchfeld A');\n" +
                "INSERT INTO T_LWL_RANGIER_FELDER VALUES ('F2', 'Patchfeld B');\n" +
                string.Join(";\n", new[] { "F1", "F2" }.SelectMany(f => Enumerable.Range(1, 4).Select(n =>
                    "INSERT INTO T_LWL_RANGIER_STECKPLAETZE VALUES ('" + f + "', " + n + ", 'P" + n + "')"))));
            // ^MutterId in the query ties the slots to the selected field. Slots 1 and 2 get
            // Buendel rot and slots 3 and 4 get grün. Knoten 'POP Nord' and the field name appear
            // in the file name.
            string parameter = RangierfelderAnlegen(
                Parameter("Excel-Export > Patchfelder > SQL",
                    "SELECT s.NAME AS Anschluss, 'SC' AS Typ, 7 AS Kabel, CASE WHEN s.NUMMER < 3 THEN 'rot' ELSE 'grün' END AS Buendel, s.NUMMER AS Faser, 'blau' AS Faserfarbe, " +
                    "'ja' AS Pigtail, s.NUMMER AS Verbindung, 'Kunde Ost' AS Dienst, 'POP Nord' AS Knoten, 'Hamm' AS Ort, f.NAME AS Feld " +
                    "FROM T_LWL_RANGIER_STECKPLAETZE s JOIN T_LWL_RANGIER_FELDER f ON f.ID_GUID = s.ID_RANGIER_FELD WHERE s.ID_RANGIER_FELD = ^MutterId ORDER BY s.NUMMER") +
                Parameter("Excel-Export > Patchfelder > Pfad", ausgabe), "");

            using (syneVo.FormHaupt form = Hauptfenster(parameter, "Rangierfelder"))
            {
                // ohne gewählten Datensatz: Meldung, keine Datei
                form.m_DataGrid.ClearSelection();
                // With no row selected, the export returns false, shows one message and writes
                // nothing. Clearing the messages afterwards keeps the next check independent.
                Assert.False(Sonderfunktion(form, "CalvaRia Patchfeld Excel Export"));
                Assert.Equal(new[] { "Bitte wählen Sie mindestens einen Datensatz!" }, _meldungen);
                Assert.Empty(Directory.GetFiles(ausgabe));
                _meldungen.Clear();

                // Only F1 is selected, so one file is written with its four slots P1 to P4.
                Waehle(form, "ID_GUID", "F1");
                Assert.True(Sonderfunktion(form, "CalvaRia Patchfeld Excel Export"), string.Join(" | ", _meldungen));
                Assert.Equal(new[] { "Patchübersichten erstellt." }, _meldungen);

                // Name aus Knoten und Feld; Titel mit dem Knoten, zwei Kopfzeilen, die Knotenspalten sind gelöscht
                string datei = Directory.GetFiles(ausgabe).Single();
                Assert.EndsWith("_(UDV_Export)_(Patchfeld)_(POP Nord)_(Patchfeld A).xls", datei);
                List<string> zeilen = MappeLesen(datei);
                // Ten used rows: the title, the Knoten line and two header rows come before index
                // 6, then P1 to P4 sit at indexes 6 to 9.
                Assert.True(zeilen.Count == 10, string.Join("\n", zeilen));
                Assert.StartsWith("Übersicht Patchfeld|", zeilen[0]);
                Assert.StartsWith("Knoten:|POP Nord|", zeilen[1]);
                Assert.StartsWith("Anschluss|", zeilen[4]);
                // Slot 1 is below 3, hence rot. The line ends at Dienst, so the Knoten, Ort and
                // Feld columns are gone and no wider column is in use.
                Assert.Equal("P1|SC|7|rot|1|blau|ja|1|Kunde Ost", zeilen[6]);
                Assert.StartsWith("P4|", zeilen[9]);

                form.Close();
            }
        }

        [Fact]
        public void KlemmleisteExcelExport()
        {
            string ausgabe = Path.Combine(_ordner, "Export");
            Directory.CreateDirectory(ausgabe);
            // Creates copper terminal strips L1 and L2 with three slots each; the slot table here
            // has no NAME column.
            Sql("CREATE TABLE T_CU_RANGIER_FELDER (ID_GUID VARCHAR2(50), NAME VARCHAR2(255));\n" +
                "CREATE TABLE T_CU_RANGIER_STECKPLAETZE (ID_RANGIER_FELD VARCHAR2(50), NUMMER NUMBER);\n" +
                "INSERT INTO T_CU_RANGIER_FELDER VALUES ('L1', 'Leiste 1');\n" +
                "INSERT INTO T_CU_RANGIER_FELDER VALUES ('L2', 'Leiste 2');\n" +
                string.Join(";\n", new[] { "L1", "L2" }.SelectMany(f => Enumerable.Range(1, 3).Select(n =>
                    "INSERT INTO T_CU_RANGIER_STECKPLAETZE VALUES ('" + f + "', " + n + ")"))));
            // Anschluss is A followed by the number, Verbindung is the number plus 10, and
            // Verbindung_Klemme is the number plus 20. Brueckenargument is the constant X, which
            // must not appear in the file.
            string parameter = RangierfelderAnlegen(
                Parameter("Excel-Export > Klemmleisten > SQL",
                    "SELECT 'A' || s.NUMMER AS Anschluss, 'L0' AS Von_Leiste, s.NUMMER AS Von_Klemme, 'Kabel 5' AS Kabel, s.NUMMER AS Ader, 'Tel' AS Dienst, " +
                    "'B' AS Bruecke, 'X' AS Brueckenargument, s.NUMMER + 10 AS Verbindung, 'L9' AS Verbindung_Leiste, s.NUMMER + 20 AS Verbindung_Klemme, " +
                    "'KVz 12' AS Knoten_Nr, 'Hamm' AS Ort, 'Nord' AS Knoten_Name, 'K5' AS Kabelname, 'O' AS Oste " +
                    "FROM T_CU_RANGIER_STECKPLAETZE s WHERE s.ID_RANGIER_FELD = ^MutterId ORDER BY s.NUMMER") +
                Parameter("Excel-Export > Klemmleisten > Pfad", ausgabe), "", "T_CU_RANGIER_FELDER");

            using (syneVo.FormHaupt form = Hauptfenster(parameter, "Rangierfelder"))
            {
                // ohne gewählten Datensatz: Meldung, keine Datei
                form.m_DataGrid.ClearSelection();
                Assert.False(Sonderfunktion(form, "CalvaRia Klemmleiste Excel Export"));
                Assert.Equal(new[] { "Bitte wählen Sie mindestens einen Datensatz!" }, _meldungen);
                Assert.Empty(Directory.GetFiles(ausgabe));
                _meldungen.Clear();

                Waehle(form, "ID_GUID", "L1");
                Assert.True(Sonderfunktion(form, "CalvaRia Klemmleiste Excel Export"), string.Join(" | ", _meldungen));
                Assert.Equal(new[] { "Klemmleistenübersichten erstellt." }, _meldungen);

                // Name aus Knotennummer und -name; Knotenspalten und Brückenargument (keine Doppelader) gelöscht
                string datei = Directory.GetFiles(ausgabe).Single();
                // Contains instead of EndsWith: only the part built from Knoten_Nr and Knoten_Name
                // is fixed.
                Assert.Contains("_(UDV_Export)_(Klemmleiste)_(KVz 12)_(Nord)", datei);
                List<string> zeilen = MappeLesen(datei);
                // Ten used rows with A1 at index 7 and A3 at index 9, so the block above the data
                // takes seven rows here.
                Assert.True(zeilen.Count == 10, string.Join("\n", zeilen));
                Assert.StartsWith("Übersicht Klemmleiste|", zeilen[0]);
                Assert.StartsWith("Knoten:|KVz 12|", zeilen[1]);
                // Slot 1 traced: A1, Von_Klemme 1, Ader 1, 1 + 10 = 11, and 1 + 20 = 21. The row
                // has ten columns, with no Brueckenargument and no node columns.
                Assert.Equal("A1|L0|1|Kabel 5|1|Tel|B|11|L9|21", zeilen[7]);
                Assert.StartsWith("A3|", zeilen[9]);
                // No cell in any used row may be exactly X.
                Assert.DoesNotContain(zeilen, z => z.Split('|').Contains("X"));

                form.Close();
            }
        }

        [Fact]
        public void SpleissmodulExcelExport()
        {
            string ausgabe = Path.Combine(_ordner, "Export");
            Directory.CreateDirectory(ausgabe);
            // Creates one splice module, S1, with four slots.
            Sql("CREATE TABLE T_LWL_RANGIER_FELDER (ID_GUID VARCHAR2(50), NAME VARCHAR2(255));\n" +
                "CREATE TABLE T_LWL_RANGIER_STECKPLAETZE (ID_RANGIER_FELD VARCHAR2(50), NUMMER NUMBER);\n" +
                "INSERT INTO T_LWL_RANGIER_FELDER VALUES ('S1', 'Spleißmodul 1');\n" +
                string.Join(";\n", Enumerable.Range(1, 4).Select(n => "INSERT INTO T_LWL_RANGIER_STECKPLAETZE VALUES ('S1', " + n + ")")));
            // Faser_rechts is the number plus 12. Knoten 'M 17', Ort Hamm and Name 'Muffe Nord'
            // feed the lines above the table, and Knoten and Ort also appear in the file name.
            string parameter = RangierfelderAnlegen(
                Parameter("Excel-Export > Spleißmodule > SQL",
                    "SELECT 'POP' AS Ziel, 3 AS Kabel, 1 AS Buendel, 'rot' AS Buendelfarbe, s.NUMMER AS Faser, 1 AS Kassette, s.NUMMER AS Kassettenfaser, 'S' || s.NUMMER AS Spleiss, " +
                    "s.NUMMER + 12 AS Faser_rechts, 2 AS Buendel_rechts, 'grün' AS Buendelfarbe_rechts, 4 AS Kabel_rechts, 'Verteiler' AS Ziel_rechts, 'Kunde Ost' AS Dienst, " +
                    "'M 17' AS Knoten, 'Hamm' AS Ort, 'Muffe Nord' AS Name " +
                    "FROM T_LWL_RANGIER_STECKPLAETZE s WHERE s.ID_RANGIER_FELD = ^MutterId ORDER BY s.NUMMER") +
                Parameter("Excel-Export > Spleißmodule > Pfad", ausgabe), "");

            using (syneVo.FormHaupt form = Hauptfenster(parameter, "Rangierfelder"))
            {
                // ohne gewählten Datensatz: Meldung, keine Datei
                form.m_DataGrid.ClearSelection();
                Assert.False(Sonderfunktion(form, "CalvaRia Spleißmodul Excel Export"));
                Assert.Equal(new[] { "Bitte wählen Sie mindestens einen Datensatz!" }, _meldungen);
                Assert.Empty(Directory.GetFiles(ausgabe));
                _meldungen.Clear();

                Waehle(form, "ID_GUID", "S1");
                Assert.True(Sonderfunktion(form, "CalvaRia Spleißmodul Excel Export"), string.Join(" | ", _meldungen));
                Assert.Equal(new[] { "Spleißübersichten erstellt." }, _meldungen);

                // Name aus Knoten und Ort; die Knotenspalten sind gelöscht
                string datei = Directory.GetFiles(ausgabe).Single();
                Assert.Contains("_(UDV_Export)_(Spleißkassette)_(M 17)_(Hamm)", datei);
                List<string> zeilen = MappeLesen(datei);
                // Eleven used rows: the title, the Knoten, Ort and Name lines and the header come
                // first, then S1 to S4 sit at indexes 7 to 10.
                Assert.True(zeilen.Count == 11, string.Join("\n", zeilen));
                Assert.StartsWith("Übersicht Spleißkassetten|", zeilen[0]);
                Assert.StartsWith("Knoten:|M 17|", zeilen[1]);
                // Knoten, Ort und Name in der Reihenfolge der Abfrage aus LWLInfrastrukturEinrichten
                Assert.StartsWith("Ort:|Hamm|", zeilen[2]);
                Assert.StartsWith("Name:|Muffe Nord|", zeilen[3]);
                // Slot 1 traced: Spleiss S1 and 1 + 12 = 13 on the right side. The row has 14
                // columns and ends at Dienst.
                Assert.Equal("POP|3|1|rot|1|1|1|S1|13|2|grün|4|Verteiler|Kunde Ost", zeilen[7]);
                // Slot 4 traced: S4 and 4 + 12 = 16.
                Assert.Contains("|S4|16|", zeilen[10]);

                form.Close();
            }
        }

        [Fact]
        public void SpleissmodulExcelExportOhneExportpfadAufDenDesktop()
        {
            // Pfad-Parameter leer, keine Dokumentenverwaltung, zwei Spleißmodule gewählt: wie ohne Parameter Meldung und Desktop
            string desktop = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            // The desktop folder is created if absent and listed beforehand, so only the files
            // this test adds are compared and deleted.
            Directory.CreateDirectory(desktop);
            string[] vorher = Directory.GetFiles(desktop);
            // Creates two modules with one slot each.
            Sql("CREATE TABLE T_LWL_RANGIER_FELDER (ID_GUID VARCHAR2(50), NAME VARCHAR2(255));\n" +
                "CREATE TABLE T_LWL_RANGIER_STECKPLAETZE (ID_RANGIER_FELD VARCHAR2(50), NUMMER NUMBER);\n" +
                "INSERT INTO T_LWL_RANGIER_FELDER VALUES ('S1', 'Spleißmodul 1');\n" +
                "INSERT INTO T_LWL_RANGIER_FELDER VALUES ('S2', 'Spleißmodul 2');\n" +
                "INSERT INTO T_LWL_RANGIER_STECKPLAETZE VALUES ('S1', 1);\n" +
                "INSERT INTO T_LWL_RANGIER_STECKPLAETZE VALUES ('S2', 1)");
            // Knoten comes from ID_RANGIER_FELD, so each module gets its own file name. The path
            // parameter is an empty string.
            string parameter = RangierfelderAnlegen(
                Parameter("Excel-Export > Spleißmodule > SQL",
                    "SELECT 'POP' AS Ziel, 3 AS Kabel, 1 AS Buendel, 'rot' AS Buendelfarbe, s.NUMMER AS Faser, 1 AS Kassette, s.NUMMER AS Kassettenfaser, 'S' || s.NUMMER AS Spleiss, " +
                    "s.NUMMER + 12 AS Faser_rechts, 2 AS Buendel_rechts, 'grün' AS Buendelfarbe_rechts, 4 AS Kabel_rechts, 'Verteiler' AS Ziel_rechts, 'Kunde Ost' AS Dienst, " +
                    "s.ID_RANGIER_FELD AS Knoten, 'Desktoptest' AS Ort, 'Muffe Nord' AS Name " +
                    "FROM T_LWL_RANGIER_STECKPLAETZE s WHERE s.ID_RANGIER_FELD = ^MutterId ORDER BY s.NUMMER") +
                Parameter("Excel-Export > Spleißmodule > Pfad", ""), "");

            using (syneVo.FormHaupt form = Hauptfenster(parameter, "Rangierfelder"))
            {
                try
                {
                    // Both modules are selected. The expected messages are one warning about the
                    // path and one success message, not one pair per module.
                    Waehle(form, "ID_GUID", "S1", "S2");
                    Assert.True(Sonderfunktion(form, "CalvaRia Spleißmodul Excel Export"), string.Join(" | ", _meldungen));
                    Assert.Equal(new[] { "Der Exportpfad existiert nicht, der Export wird auf dem Desktop gespeichert!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\nExcel-Export > Spleißmodule > Pfad",
                        "Spleißübersichten erstellt." }, _meldungen);
                    // "_(Spleißkassette)_" has 18 characters, so the substring keeps what follows
                    // it, for example (S1)_(Desktoptest).xls. Sorting makes the comparison
                    // independent of file order.
                    Assert.Equal(new[] { "(S1)_(Desktoptest).xls", "(S2)_(Desktoptest).xls" },
                        Directory.GetFiles(desktop).Except(vorher).Select(d => d.Substring(d.IndexOf("_(Spleißkassette)_") + 18)).OrderBy(d => d));
                }
                finally
                {
                    // Runs even when an assertion fails and deletes only new files marked
                    // _(Desktoptest).
                    foreach (string datei in Directory.GetFiles(desktop).Except(vorher).Where(d => d.Contains("_(Desktoptest)")))
                        File.Delete(datei);
                }

                form.Close();
            }
        }
    }
}
