// Legt die Hilfsdatenbank MoRE.mdb aus Datenbank/MoRE.sql an, über den Access-Ersatz (JetOleDb); läuft beim Bauen.
// Aufruf: mono ErzeugeMdb.exe <Ziel.mdb> <Skript.sql>
using System.IO;

static class ErzeugeMdb
{
    static int Main(string[] args)
    {
        if (File.Exists(args[0])) File.Delete(args[0]);
        JetOleDb.JetDatenbank.SkriptAusfuehren(args[0], File.ReadAllText(args[1]));
        return 0;
    }
}
