// Ersatz für cvAusspielung.exe, das eigene Ausspielungsprogramm des Herstellers. QuataNia.Ausspielung.AusspielungStarten
// startet es neben syneVo.exe, mit dem Namen der Konfiguration als Argument ("Ausspielung: Konfiguration") oder ohne
// ("Ausspielung"), und wartet auf sein Ende; wie der Updater-Ersatz (stubs/Updater) nimmt es das an und tut sonst nichts.
namespace cvAusspielung
{
    internal static class Programm
    {
        private static void Main(string[] args)
        {
        }
    }
}
