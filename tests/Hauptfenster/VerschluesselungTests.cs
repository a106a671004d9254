using System.IO;
using System.Linq;
using Xunit;

namespace Tests.Hauptfenster
{
    /// <summary>
    /// Dateiverschlüsselung: aktiviert über "Dateiverschlüsselung > aktivieren"; der RSA-Schlüssel ist im ausgelieferten
    /// Code ein Platzhalter, das Laden scheitert und wird wie jeder Fehler der Klasse in ihr Protokoll geschrieben.
    /// Die Sonderfunktion "Ordner verschluesseln" verschlüsselt dann nichts (jede Datei ein Protokolleintrag).
    /// </summary>
    public class VerschluesselungTests : Hauptfenster
    {
        [Fact]
        public void OhneGueltigenSchluesselBleibenDieDateienUnverschluesselt()
        {
            string ablage = Path.Combine(Ordner, "Ablage");
            Directory.CreateDirectory(ablage);
            File.WriteAllText(Path.Combine(ablage, "plan.txt"), "Leitungsplan");
            // Das Protokoll heißt nach der Sekunde, in der die Klasse angelegt wird; ein Hauptfenster eines vorigen Tests in
            // derselben Sekunde hätte dieselbe Datei offen
            System.Threading.Thread.Sleep(1100);

            Starten("INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Dateiverschlüsselung > aktivieren', 'JA');\n" +
                    "INSERT INTO T_Vwg_Sonderfunktionen (TabellenId, Pfad, FunktionsId) VALUES ('Orte', 'Dateien > Ordner verschlüsseln', 'Ordner verschluesseln');\n");

            // Das Hauptfenster lädt weiter (die Verschlüsselung ist angelegt und aktiviert); der Fehler steht im Protokoll
            var verschluesselung = Form.m_DateiVerschluesselung;
            Assert.NotNull(verschluesselung);
            Assert.True(verschluesselung.m_fgVerschluesselungAktiviert);
            Assert.Empty(Meldungen);
            Assert.Contains("Fehler beim Laden des Schluessels", File.ReadAllText(Privat<string>(verschluesselung, "m_LogDatei")));

            Bei<syneVo.FormSonderfunktion>(f => Privat<System.Windows.Forms.Button>(f, "bnOK").PerformClick());
            Ordnerwahl(ablage);
            Klick("bnSonderfunktionen");

            Assert.True(OrdnerGewaehlt);
            Assert.Equal(new[] { "plan.txt" }, Directory.GetFiles(ablage).Select(Path.GetFileName));
            Assert.Equal("Leitungsplan", File.ReadAllText(Path.Combine(ablage, "plan.txt")));
            Assert.Empty(Meldungen);
        }
    }
}
