// Legt die Parameter-Datenbank syneVo.mdb aus dem Schema-Skript an, über den Access-Ersatz (JetOleDb); ebenso die
// Dokumentenverwaltung cvDokuVwg.mdb aus cvDokuVwg.sql (T_Dokumente mit den Spalten, die die Dokumentenfunktionen lesen
// und schreiben, und in T_Parameter_Allgemein die Version 4, die das Programm beim Start prüft), die Rechte-Datenbank
// cvMapGuideVwg.mdb aus cvMapGuideVwg.sql.
// syneVo.sql: die Tabellen, die das Hauptfenster beim Laden, im Tabellenbaum, in der Tabelle, bei Filtern, Rechten,
// Farbschemata, Sonderfunktionen und Berichten liest, mit den Zeilen für den Start (Jet-SQL, Anweisungen mit ";" getrennt).
// Anmeldung: syneVo.exe.config setzt "Standardanwender" = Standard (die Zeile in T_Vwg_Rechte).
// Aufruf (beim Bauen): mono ErzeugeMdb.exe <Ziel.mdb> <Skript.sql>
using System.IO;

static class ErzeugeMdb
{
    static int Main(string[] args)
    {
        string ziel = args[0];
        string sql = File.ReadAllText(args[1]);
        if (File.Exists(ziel)) File.Delete(ziel);
        try
        {
            JetOleDb.JetDatenbank.SkriptAusfuehren(ziel, sql);
        }
        catch
        {
            // keine halbe Datenbank zurücklassen (der nächste Build legt sie neu an)
            if (File.Exists(ziel)) File.Delete(ziel);
            throw;
        }
        return 0;
    }
}
