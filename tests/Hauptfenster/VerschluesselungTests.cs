/*
 * Checks the folder encryption special function end to end. A plain file is written to a folder,
 * and the function is run through the main window's special-function button with a preset folder
 * choice. The folder is then decrypted through the form's encryption object and compared byte for
 * byte with the original. The second test encrypts twice before decrypting.
 */
using System.IO;
using Xunit;

namespace Tests.Hauptfenster
{
    /// <summary>
    /// Dateiverschlüsselung: aktiviert über "Dateiverschlüsselung > aktivieren"; die Sonderfunktion "Ordner verschluesseln"
    /// ersetzt jede Datei des gewählten Ordners durch ihre .syvelio-Datei, OrdnerEntschluesseln stellt sie wieder her.
    /// </summary>
    public class VerschluesselungTests : Hauptfenster
    {
        [Fact]
        public void OrdnerVerschluesselnUndEntschluesselnGibtDieDateienZurueck()
        {
            string ablage = Path.Combine(Ordner, "Ablage");
            Directory.CreateDirectory(ablage);
            // A known plaintext whose word "Leitungsplan" can later be searched for in the
            // encrypted file.
            byte[] inhalt = System.Text.Encoding.UTF8.GetBytes("Leitungsplan Flurstück 12/3");
            File.WriteAllBytes(Path.Combine(ablage, "plan.dwg"), inhalt);

            // Turns encryption on and registers the special function for table Orte under a menu
            // path.
            Starten("INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Dateiverschlüsselung > aktivieren', 'JA');\n" +
                    "INSERT INTO T_Vwg_Sonderfunktionen (TabellenId, Pfad, FunktionsId) VALUES ('Orte', 'Dateien > Ordner verschlüsseln', 'Ordner verschluesseln');\n");
            // The flag must already be set from the parameter once the window has started.
            Assert.True(Form.m_DateiVerschluesselung.m_fgVerschluesselungAktiviert);

            // Once the special-function dialog opens, the callback confirms it with OK. The folder
            // answer is set before the button click that starts everything.
            Bei<syneVo.FormSonderfunktion>(f => Privat<System.Windows.Forms.Button>(f, "bnOK").PerformClick());
            Ordnerwahl(ablage);
            Klick("bnSonderfunktionen");

            // Shows that the folder prompt was actually reached.
            Assert.True(OrdnerGewaehlt);
            string verschluesselt = Path.Combine(ablage, "plan.dwg.syvelio");
            // The original is gone: the folder holds only the encrypted file.
            Assert.Equal(new[] { verschluesselt }, Directory.GetFiles(ablage));
            // ISO-8859-1 maps every byte to one character, so any plaintext copy of the word in
            // the file would be found.
            Assert.DoesNotContain("Leitungsplan", File.ReadAllText(verschluesselt, System.Text.Encoding.GetEncoding("ISO-8859-1")));

            // Entschlüsseln mit der Instanz des Hauptfensters (derselbe eingebettete Schlüssel)
            Ordnerwahl(ablage);
            // Decryption is called directly on the form's instance and must report success.
            Assert.True(Form.m_DateiVerschluesselung.OrdnerEntschluesseln(false));

            Assert.Equal(new[] { Path.Combine(ablage, "plan.dwg") }, Directory.GetFiles(ablage));
            // The content must come back byte for byte.
            Assert.Equal(inhalt, File.ReadAllBytes(Path.Combine(ablage, "plan.dwg")));
            Assert.Empty(Meldungen);
        }

        [Fact]
        public void ZweitesVerschluesselnLaesstVerschluesselteDateienStehen()
        {
            string ablage = Path.Combine(Ordner, "Ablage");
            Directory.CreateDirectory(ablage);
            byte[] inhalt = System.Text.Encoding.UTF8.GetBytes("Leitungsplan Flurstück 12/3");
            File.WriteAllBytes(Path.Combine(ablage, "plan.dwg"), inhalt);

            Starten("INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Dateiverschlüsselung > aktivieren', 'JA');\n" +
                    "INSERT INTO T_Vwg_Sonderfunktionen (TabellenId, Pfad, FunktionsId) VALUES ('Orte', 'Dateien > Ordner verschlüsseln', 'Ordner verschluesseln');\n");

            // derselbe Ordner zweimal verschlüsselt: die .syvelio-Datei bleibt, wie sie ist
            for (int i = 0; i < 2; i++)
            {
                // The second pass finds only plan.dwg.syvelio. It must neither encrypt that file
                // again nor add another file.
                Bei<syneVo.FormSonderfunktion>(f => Privat<System.Windows.Forms.Button>(f, "bnOK").PerformClick());
                Ordnerwahl(ablage);
                Klick("bnSonderfunktionen");
            }
            Assert.Equal(new[] { Path.Combine(ablage, "plan.dwg.syvelio") }, Directory.GetFiles(ablage));

            Ordnerwahl(ablage);
            Assert.True(Form.m_DateiVerschluesselung.OrdnerEntschluesseln(false));
            // A single decryption gives back the original, so the file had been encrypted only
            // once.
            Assert.Equal(inhalt, File.ReadAllBytes(Path.Combine(ablage, "plan.dwg")));
            Assert.Empty(Meldungen);
        }
    }
}
