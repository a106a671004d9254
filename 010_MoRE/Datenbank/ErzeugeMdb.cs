// Legt die Hilfsdatenbank MoRE.mdb aus Datenbank/MoRE.sql an, über den Access-Ersatz (JetOleDb); läuft beim Bauen.
// Aufruf: mono ErzeugeMdb.exe <Ziel.mdb> <Skript.sql>
using System.IO;
using System.Linq;

static class ErzeugeMdb
{
    static int Main(string[] args)
    {
        if (File.Exists(args[0])) File.Delete(args[0]);
        // Kommentarzeilen (--) kennt Jet-SQL nicht: sie werden vorher entfernt.
        string skript = string.Join("\n", File.ReadAllLines(args[1]).Where(z => !z.TrimStart().StartsWith("--")));
        JetOleDb.JetDatenbank.SkriptAusfuehren(args[0], skript);
        return 0;
    }
}
