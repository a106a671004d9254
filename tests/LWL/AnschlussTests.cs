/*
 * Tests the connect and disconnect functions on slots and terminals as part of LWLTests, using its
 * helpers. Each test builds tables in the test schema with Sql and a parameter database over them,
 * opens the main window and switches it with Ctrl+M. It then selects grid rows by key and runs a
 * Sonderfunktion. Dialog answers are queued in _dialogSchritte, message texts are collected in
 * _meldungen, and the changed rows are read back with Zeilen, where Null prints as empty text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.LWL
{
    /// <summary>Anschlüsse von Kabelfasern/-adern an Steckplätzen und Klemmen (PrjLWL.TKNetz) über die Sonderfunktionen</summary>
    public partial class LWLTests
    {
        [Fact]
        public void KupferaderVonKlemmeRechtsLoesen()
        {
            // Klemmleiste L1 mit drei Klemmen; Klemme 1 und 2 haben rechts eine Ader, Klemme 1 auch links
            Sql("CREATE TABLE T_CU_RANGIER_STECKPLAETZE (ID_RANGIER_FELD VARCHAR2(50), ID_GUID VARCHAR2(50), NUMMER NUMBER, ID_FASER_LINKS VARCHAR2(50), ID_FASER_RECHTS VARCHAR2(50));\n" +
                "INSERT INTO T_CU_RANGIER_STECKPLAETZE VALUES ('L1', 'L1-1', 1, 'A7', 'A1');\n" +
                "INSERT INTO T_CU_RANGIER_STECKPLAETZE VALUES ('L1', 'L1-2', 2, NULL, 'A2');\n" +
                "INSERT INTO T_CU_RANGIER_STECKPLAETZE VALUES ('L1', 'L1-3', 3, NULL, NULL)");
            // Defines the grid table "Klemmen", keyed by ID_GUID. The aliases become column
            // headers, so Waehle searches the header "ID_GUID". Terminal L1-1 holds wires on both
            // sides, L1-2 only on the right, and L1-3 none.
            string parameter = ParameterDatenbankAnlegen("Klemmen", "SELECT ID_GUID, ID_RANGIER_FELD, NUMMER FROM T_CU_RANGIER_STECKPLAETZE ORDER BY ID_GUID", "ID_GUID",
                Feld("Klemmen", "ID_GUID", "String", 1, "ID_GUID") + Feld("Klemmen", "ID_RANGIER_FELD", "String", 2, "ID_RANGIER_FELD") +
                Feld("Klemmen", "NUMMER", "Int64", 3, "Klemme: Nummer"), "");

            using (syneVo.FormHaupt form = Hauptfenster(parameter, "Klemmen"))
            {
                // Ctrl+M switches the main window to write mode; the test of connecting patch
                // panels shows that a function refuses in read mode.
                Taste(form, Keys.Control | Keys.M);

                // Klemme 3 hat rechts keine Ader: gezählt wird nur Klemme 1
                Waehle(form, "ID_GUID", "L1-1", "L1-3");
                // The collected messages serve as the assertion text, so a failure shows what the
                // function reported.
                Assert.True(Sonderfunktion(form, "Kupfer: Anschluss Kabelader von Klemme rechts lösen"), string.Join(" | ", _meldungen));
                Assert.Equal(new[] { "1 Fasern von Steckplätzen gelöst!" }, _meldungen);
                // Trace: L1-1 loses its right wire A1 and keeps the left wire A7, L1-2 was not
                // selected and keeps A2, and L1-3 had nothing to release, so the count is 1.
                Assert.Equal(new[] { "L1-1|A7|", "L1-2||A2", "L1-3||" },
                    Zeilen("SELECT ID_GUID, ID_FASER_LINKS, ID_FASER_RECHTS FROM T_CU_RANGIER_STECKPLAETZE ORDER BY NUMMER"));

                form.Close();
            }
        }

        [Fact]
        public void KabelfasernAnPatchfeldAnschliessen()
        {
            // Kabel 7 (SM) von K1 nach K2 mit vier Fasern; Steckplatz 3 von Patchfeld A hat links schon eine Faser
            string parameter = SteckplaetzeAnlegen("Patchfeld A", "1", "Patchfeld B", "1");
            // Cable C8 runs from K2 to K3 and does not touch knot K1. Only C7 gets fibre rows C7-1
            // to C7-4, and slot F1-3 is taken by the marker ALT.
            Sql("CREATE TABLE T_LWL_KNOTEN (ID_GUID VARCHAR2(50), ID_PROJEKT VARCHAR2(50));\n" +
                "CREATE TABLE T_LWL_KABEL (ID_GUID VARCHAR2(50), NUMMER NUMBER, TYP VARCHAR2(20), ID_KNOTEN_VON VARCHAR2(50), ID_KNOTEN_NACH VARCHAR2(50));\n" +
                "CREATE TABLE T_LWL_KABEL_FASERN (ID_GUID VARCHAR2(50), ID_KABEL VARCHAR2(50), NUMMER NUMBER);\n" +
                "INSERT INTO T_LWL_KNOTEN VALUES ('K1', NULL);\n" +
                "INSERT INTO T_LWL_KABEL VALUES ('C7', 7, 'SM', 'K1', 'K2');\n" +
                "INSERT INTO T_LWL_KABEL VALUES ('C8', 8, 'SM', 'K2', 'K3');\n" +
                string.Join(";\n", Enumerable.Range(1, 4).Select(n => "INSERT INTO T_LWL_KABEL_FASERN VALUES ('C7-" + n + "', 'C7', " + n + ")")) + ";\n" +
                "UPDATE T_LWL_RANGIER_STECKPLAETZE SET ID_FASER_LINKS = 'ALT' WHERE ID_GUID = 'F1-3'");

            using (syneVo.FormHaupt form = Hauptfenster(parameter, "Steckplaetze"))
            {
                Taste(form, Keys.Control | Keys.M);
                Waehle(form, "ID_GUID", "F1-2", "F1-3");

                // nur Kabel 7 beginnt oder endet im Knoten; ab Faser 1 auf Steckplatz 2, ohne "überschreiben"
                var kabel = new List<string>();
                // Runs once the function's modal dialog is open. It records the offered cables and
                // confirms with OK, so the start fibre and the overwrite option keep their
                // defaults.
                _dialogSchritte.Enqueue(d =>
                {
                    // die Steuerelemente dieses Dialogs tragen keine Namen
                    kabel.AddRange(d.Controls.OfType<ComboBox>().Single().Items.Cast<string>());
                    d.Controls.OfType<Button>().Single(k => k.DialogResult == DialogResult.OK).PerformClick();
                });
                Assert.True(Sonderfunktion(form, "LWL: Anschluss Kabel an Rangiereinheit"), string.Join(" | ", _meldungen));

                // Only cable 7 is offered, shown as its number and type.
                Assert.Equal(new[] { "7 - SM" }, kabel);
                Assert.Equal(new[] { "1 Fasern an Rangiereinheit angeschlossen!" }, _meldungen);
                // Trace: the first fibre C7-1 goes to F1-2. F1-3 is occupied and not overwritten,
                // so only one fibre is attached, and F1-1 and F1-4 were not selected.
                Assert.Equal(new[] { "F1-1|", "F1-2|C7-1", "F1-3|ALT", "F1-4|" },
                    Zeilen("SELECT ID_GUID, ID_FASER_LINKS FROM T_LWL_RANGIER_STECKPLAETZE WHERE ID_RANGIER_FELD = 'F1' ORDER BY NUMMER"));

                form.Close();
            }
        }

        [Fact]
        public void AbgelehntesAuflegenLaesstKeineTransaktionOffen()
        {
            // Splitter S1 (1x2) ist in Rangierfeld F1 eingebaut; Steckplatz 1 hat links schon eine Faser
            string parameter = SteckplaetzeAnlegen("Spleißmodul 1", "4", "Patchfeld", "1");
            // Field F1 is a splice module (type 4) holding splitter S1 with two outputs, both
            // still free.
            Sql("CREATE TABLE T_LWL_SPLITTER (ID_GUID VARCHAR2(50), ID_KNOTEN VARCHAR2(50), NAME VARCHAR2(255), ANZ_AUSGAENGE NUMBER);\n" +
                "CREATE TABLE T_LWL_SPLITTER_AUSGAENGE (ID_GUID VARCHAR2(50), ID_SPLITTER VARCHAR2(50), NUMMER NUMBER, ID_UNTERDIENST VARCHAR2(50));\n" +
                "CREATE TABLE T_LWL_DIENSTE (ID_GUID VARCHAR2(50), NAME VARCHAR2(255));\n" +
                "INSERT INTO T_LWL_SPLITTER VALUES ('SP1', 'K1', 'S1', 2);\n" +
                "INSERT INTO T_LWL_SPLITTER_AUSGAENGE VALUES ('A1', 'SP1', 1, NULL);\n" +
                "INSERT INTO T_LWL_SPLITTER_AUSGAENGE VALUES ('A2', 'SP1', 2, NULL);\n" +
                "UPDATE T_LWL_RANGIER_STECKPLAETZE SET ID_SPLITTER = 'SP1' WHERE ID_RANGIER_FELD = 'F1';\n" +
                "UPDATE T_LWL_RANGIER_STECKPLAETZE SET ID_FASER_LINKS = 'ALT' WHERE ID_GUID = 'F1-1'");

            using (syneVo.FormHaupt form = Hauptfenster(parameter, "Steckplaetze"))
            {
                Taste(form, Keys.Control | Keys.M);
                Waehle(form, "ID_GUID", "F1-1");
                // OK with the default settings; the function refuses because the selected slot
                // already has a left connection.
                _dialogSchritte.Enqueue(d => Ok(d));
                Assert.False(Sonderfunktion(form, "LWL: Splitter: Dienst auflegen"));
                Assert.Equal(new[] { "Sie haben 1 Steckplätze gewählt, die bereits einen linken Anschluss besitzen!" }, _meldungen);
                _meldungen.Clear();

                // das Lösen danach ist sofort gespeichert, nicht in einer offen gebliebenen Transaktion
                Waehle(form, "ID_GUID", "F1-1");
                // Zeilen reads through its own connection, so it sees F1-1 cleared only if the
                // release was committed rather than left in a transaction the refused call opened.
                Assert.True(Sonderfunktion(form, "LWL: Anschluss Kabelfaser von Steckplatz lösen"), string.Join(" | ", _meldungen));
                Assert.Equal(new[] { "1 Fasern von Steckplätzen gelöst!" }, _meldungen);
                Assert.Equal(new[] { "F1-1|" }, Zeilen("SELECT ID_GUID, ID_FASER_LINKS FROM T_LWL_RANGIER_STECKPLAETZE WHERE ID_GUID = 'F1-1'"));

                form.Close();
            }
        }
    }
}
