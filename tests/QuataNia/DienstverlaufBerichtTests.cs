/*
 * Checks the fibre-service route report. For the selected service, a .docx file is written to the
 * temp folder with header data and one table row per traced cable fibre; with no selection, only a
 * message appears. Anlegen builds a small SQLite network of nodes, cables, cable fibres, one
 * service fibre and its trace steps, then opens the main window on the services. Because reports
 * land in the shared temp folder, Berichte picks out this test's files by write time and by the
 * unique service name in the document text, and Dispose deletes exactly those files.
 */
using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "LWL-Infrastruktur: Dienstverlaufbericht" über den Verteiler der Sonderfunktionen (die Kupfer- und "(Neu)"-Fälle
    /// rufen denselben Bericht mit anderem Tabellenpräfix): für den gewählten Dienst entsteht ein Word-Dokument mit seinen
    /// Kopfdaten und den verfolgten Kabelfasern je Schritt (Knoten in Verlaufsrichtung); ohne gewählten Dienst wird gemeldet.
    /// </summary>
    public class DienstverlaufBerichtTests : QuataNiaTest
    {
        /// <summary>
        /// The unique service name marks this test's reports among other files in the temp folder.
        /// </summary>
        private readonly string _dienst = "Dienst" + Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Set one second before construction, so a report written in the same second, or recorded
        /// with coarse file-time resolution, still passes the &gt;= filter in Berichte.
        /// </summary>
        private readonly DateTime _beginn = DateTime.Now.AddSeconds(-1);

        private syneVo.FormHaupt Anlegen()
        {
            string netz = Path.Combine(Ordner, "lwl.db3");
            // Service fibre df1 runs at step 1 over fibre 3 of cable 11, Zentrale to Verteiler, in
            // cable direction. At step 2 it uses fibre 5 of cable 12, which is stored from Kunde
            // to Verteiler, so it runs against cable direction, and IST_ENDE is set. The report
            // must swap ends at step 2. Service d2 exists so that the selection matters.
            Sql(netz,
                "CREATE TABLE T_LWL_DIENSTE (ID_GUID TEXT, NUMMER TEXT, NAME TEXT, BETREIBER TEXT, NUMMER_BETREIBER TEXT, VERTRAG_BEGINN TEXT, VERTRAG_ENDE TEXT, ANZAHL_FASERN INTEGER); " +
                "CREATE TABLE T_LWL_DIENSTE_FASERN (ID_GUID TEXT, ID_DIENST TEXT, NUMMER INTEGER); " +
                "CREATE TABLE T_LWL_DIENSTE_VERFOLGEN (ID_DIENST_FASER TEXT, ID_KABEL_FASER TEXT, SCHRITT INTEGER, VERLAUF_IN_KABELRICHTUNG INTEGER, IST_ENDE INTEGER); " +
                "CREATE TABLE T_LWL_KABEL_FASERN (ID_GUID TEXT, ID_KABEL TEXT, NUMMER INTEGER); " +
                // Kabel wie die LWL-Einrichtung sie anlegt: mit Nummer, ohne Namen
                "CREATE TABLE T_LWL_KABEL (ID_GUID TEXT, NUMMER INTEGER, ID_KNOTEN_VON TEXT, ID_KNOTEN_NACH TEXT); " +
                "CREATE TABLE T_LWL_KNOTEN (ID_GUID TEXT, NAME TEXT); " +
                "INSERT INTO T_LWL_DIENSTE VALUES ('d1', 'D-1', '" + _dienst + "', 'Stadtwerke', 'SW-7', NULL, NULL, 1), ('d2', 'D-2', 'Andere', '', '', NULL, NULL, 1); " +
                "INSERT INTO T_LWL_DIENSTE_FASERN VALUES ('df1', 'd1', 1); " +
                "INSERT INTO T_LWL_KNOTEN VALUES ('a', 'Zentrale'), ('b', 'Verteiler'), ('c', 'Kunde'); " +
                "INSERT INTO T_LWL_KABEL VALUES ('k1', 11, 'a', 'b'), ('k2', 12, 'c', 'b'); " +
                "INSERT INTO T_LWL_KABEL_FASERN VALUES ('kf1', 'k1', 3), ('kf2', 'k2', 5); " +
                "INSERT INTO T_LWL_DIENSTE_VERFOLGEN VALUES ('df1', 'kf1', 1, 1, 0), ('df1', 'kf2', 2, 0, 1);");
            // The grid query shows only ID_GUID, NUMMER and NAME, yet the report must still
            // contain the operator data from the other columns.
            string parameter = ParameterDatenbank(
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Netz', 'SQLite', '" + netz + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Dienste', 'Dienste', 'Dienst', 'Netz', 'T_LWL_DIENSTE', 'SELECT ID_GUID, NUMMER, NAME FROM T_LWL_DIENSTE', 'ID_GUID', 'NAME', FALSE, '');\n" +
                Feld("Dienste", "ID_GUID", "String", 1) + Feld("Dienste", "NUMMER", "String", 2) + Feld("Dienste", "NAME", "String", 3) + Struktur("Dienste"));
            return Hauptfenster(parameter, "Dienste");
        }

        /// <summary>
        /// Die neuen Berichte dieses Tests (am Namen des Dienstes erkannt) im Temp-Ordner.
        /// </summary>
        private string[] Berichte()
        {
            // Filters by file pattern and write time first, then opens each remaining candidate
            // read-only and keeps only those whose body text contains this test's service name.
            return Directory.GetFiles(Path.GetTempPath(), "Dienstverlauf_LWL_*.docx").Where(f => File.GetLastWriteTime(f) >= _beginn).Where(f =>
            {
                using (var dok = WordprocessingDocument.Open(f, false))
                    return dok.MainDocumentPart.Document.Body.InnerText.Contains(_dienst);
            }).ToArray();
        }

        public override void Dispose()
        {
            // Deletes only this test's reports and leaves every other file in the temp folder
            // alone.
            foreach (string datei in Berichte())
                File.Delete(datei);
            base.Dispose();
        }

        [Fact]
        public void BerichtZeigtDenVerlaufDesDienstes()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // Selects d1, not the second service, "Andere".
                Waehle(form, "NAME", _dienst);

                Assert.True(Sonderfunktion(form, "LWL-Infrastruktur: Dienstverlaufbericht"));

                // ohne Programm für .docx meldet der Bericht nur, wo er liegt
                Assert.All(Meldungen, m => Assert.StartsWith("Der Dienstverlaufbericht wurde erstellt:", m));
                // Single fails if no report, or more than one, was written for this service.
                using (var dok = WordprocessingDocument.Open(Berichte().Single(), false))
                {
                    var body = dok.MainDocumentPart.Document.Body;
                    Assert.Contains("Dienst D-1: " + _dienst, body.InnerText);
                    Assert.Contains("Betreiber: Stadtwerke SW-7", body.InnerText);
                    // Skip(1) drops the header row. Each remaining row is flattened to its cell
                    // texts joined by "|".
                    var zeilen = body.Descendants<DocumentFormat.OpenXml.Wordprocessing.TableRow>().Skip(1)
                        .Select(z => string.Join("|", z.Descendants<DocumentFormat.OpenXml.Wordprocessing.TableCell>().Select(c => c.InnerText))).ToArray();
                    // Row 1: service fibre 1, step 1, cable 11, fibre 3, Zentrale to Verteiler,
                    // "mit", and no end mark. Row 2: step 2, cable 12, fibre 5, Verteiler to Kunde
                    // after the stored direction is reversed, "gegen", and "x" marking the end.
                    Assert.Equal(new[] { "1|1|11|3|Zentrale|Verteiler|mit|", "1|2|12|5|Verteiler|Kunde|gegen|x" }, zeilen);
                }
                form.Close();
            }
        }

        [Fact]
        public void OhneDienstWirdGemeldet()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // Clears the grid selection so the report has no service to work on.
                form.m_DataGrid.ClearSelection();

                Assert.True(Sonderfunktion(form, "LWL-Infrastruktur: Dienstverlaufbericht"));

                Assert.Equal(new[] { "Bitte wählen Sie mindestens einen Dienst!" }, Meldungen);
                // No report containing this service's name was written.
                Assert.Empty(Berichte());
                form.Close();
            }
        }
    }
}
