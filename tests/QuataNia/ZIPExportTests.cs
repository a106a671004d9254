using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// ZIP-Export, wie die Sonderfunktion "UDV: ZIP erstellen" ihn für die gewählten Exporte aufruft
    /// (new ZIPExport(Parameter-Datenbank, Ids).Ausfuehren()): die Dateien eines Musters aus dem Quellverzeichnis
    /// landen im Zielordner des Archivs; fehlt das Verzeichnis des Archivs, entsteht keins.
    /// </summary>
    public class ZIPExportTests : QuataNiaTest
    {
        public ZIPExportTests()
        {
            Directory.CreateDirectory(Path.Combine(Ordner, "Quelle"));
            Directory.CreateDirectory(Path.Combine(Ordner, "Export"));
            File.WriteAllText(Path.Combine(Ordner, "Quelle", "plan1.pdf"), "Plan 1");
            File.WriteAllText(Path.Combine(Ordner, "Quelle", "plan2.pdf"), "Plan 2");
            File.WriteAllText(Path.Combine(Ordner, "Quelle", "notiz.txt"), "nicht exportieren");
        }

        /// <summary>
        /// Parameter-Datenbank (und die Kunden-Datenbank daneben) mit einem Export "Pläne" und seinen Dateien.
        /// </summary>
        private string Anlegen(string verzeichnis)
        {
            string parameter = ParameterDatenbank(
                "CREATE TABLE T_Vwg_ZIPExporte (ID_GUID TEXT(50) PRIMARY KEY, Bezeichnung TEXT(255), DateiName TEXT(255), Verzeichnis MEMO, VerzeichnisSYVELIO MEMO);\n" +
                "CREATE TABLE T_Vwg_ZIPExporte_Dateien (ID_GUID TEXT(50) PRIMARY KEY, ID_EXPORT TEXT(50), Dateien TEXT(255), Quellverzeichnis MEMO, QuellverzeichnisSYVELIO MEMO, Zielverzeichnis TEXT(255));\n" +
                "INSERT INTO T_Vwg_ZIPExporte VALUES ('E1', 'Pläne', 'plaene.zip', '" + verzeichnis + "', '');\n" +
                "INSERT INTO T_Vwg_ZIPExporte_Dateien VALUES ('D1', 'E1', '*.pdf', '" + Path.Combine(Ordner, "Quelle") + "', '', 'Pläne');\n");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(Path.Combine(Ordner, "Parameter", "syneVo_Kunde.mdb"), "CREATE TABLE T_Allgemeine_Parameter (Name TEXT(255) PRIMARY KEY, Wert MEMO);\n");
            return parameter;
        }

        [Fact]
        public void ArchivEnthaeltDieDateienDesMusters()
        {
            string parameter = Anlegen(Path.Combine(Ordner, "Export"));

            Assert.True(new global::QuataNia.ZIPExport(parameter, new List<string> { "E1" }).Ausfuehren());

            using (var zip = Ionic.Zip.ZipFile.Read(Path.Combine(Ordner, "Export", "plaene.zip")))
            {
                Assert.Equal(new[] { "Pläne/plan1.pdf", "Pläne/plan2.pdf" }, zip.Entries.Where(e => !e.IsDirectory).Select(e => e.FileName).OrderBy(n => n));
            }
        }

        [Fact]
        public void OhneVerzeichnisDesArchivsEntstehtKeins()
        {
            string fehlt = Path.Combine(Ordner, "gibtsnicht");
            string parameter = Anlegen(fehlt);

            Assert.False(new global::QuataNia.ZIPExport(parameter, new List<string> { "E1" }).Ausfuehren());

            Assert.False(File.Exists(Path.Combine(fehlt, "plaene.zip")));
            Assert.Empty(Directory.GetFiles(Ordner, "*.zip", SearchOption.AllDirectories));
        }
    }
}
