using System.IO;
using Xunit;

namespace Tests.Start
{
    /// <summary>
    /// Kommandozeile von syneVo.exe: Parameter-Datenbank und die Schalter, die das Hauptfenster weiteren Instanzen mitgibt.
    /// </summary>
    public class AufrufTests
    {
        [Fact]
        public void SchalterUndParameterDatenbankWerdenGelesen()
        {
            var a = syneVo.Program.LiesAufruf(new[] { "/tmp/daten/syneVo.mdb", "/KP", "5555", "/MT", "Orte", "/T", "Strassen", "/D", "2",
                "/L", "10,20,800,600,False", "/SK", "schmal" });

            Assert.Equal("/tmp/daten/syneVo.mdb", a.ParameterMdb);
            Assert.Equal(5555, a.KommunikationsPort);
            Assert.Equal("Orte", a.MasterTabelle);
            Assert.Equal("Strassen", a.AufrufTabelle);
            Assert.Equal("2", a.AufrufDatensatz);
            Assert.Equal("10,20,800,600,False", a.LageInfo);
            Assert.Equal("schmal", a.Spaltenkonfig);
            // weitere Instanzen bekommen die Parameter-Datenbank, die Schalter setzt das Hauptfenster je Aufruf neu
            Assert.Equal("\"/tmp/daten/syneVo.mdb\"", a.Weitergabe);
        }

        [Fact]
        public void OhneAngabeGiltSyneVoMdbNebenDemProgramm()
        {
            var a = syneVo.Program.LiesAufruf(new string[0]);

            Assert.Equal(Path.Combine(Path.GetDirectoryName(syneVo.Program.ProgPfad), "syneVo.mdb"), a.ParameterMdb);
            Assert.Null(a.KommunikationsPort);
            Assert.Equal("", a.AufrufTabelle);
        }
    }
}
