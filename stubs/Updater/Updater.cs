// Ersatz für LanlaNix.Updater.exe, das eigene Programm des Herstellers, das ein heruntergeladenes Update anwendet.
// UpdateChecker.WendeUpdateAn startet es mit der Adresse des UpdateInfoService und dem Pfad der entpackten
// Update-Datenbank (Updates/*.db3); wie der Editor-Ersatz (stubs/Notepad) nimmt es sie an und tut sonst nichts.
namespace LanlaNix.Updater
{
    internal static class Programm
    {
        private static void Main(string[] args)
        {
        }
    }
}
