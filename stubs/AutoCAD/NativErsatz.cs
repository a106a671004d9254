// Teil des AutoCAD-Ersatzes: lädt libAcadErsatz.so (Ersatz der nativen Einsprünge acutWcMatchEx, acedTrans,
// SetFocus/SetForegroundWindow) von dort, wo AutoCAD.dll liegt, auch wenn die Assemblies schattenkopiert laufen;
// danach findet Mono die Bibliothek über ihren Namen (dllmap in CyraRia.dll.config).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Autodesk.AutoCAD
{
    internal static class NativErsatz
    {
        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string datei, int modus);

        private static bool s_Geladen;

        internal static void Laden()
        {
            if (s_Geladen || Environment.OSVersion.Platform != PlatformID.Unix)
                return;
            s_Geladen = true;
            string ort = Path.GetDirectoryName(new Uri(typeof(NativErsatz).Assembly.CodeBase).LocalPath);
            string pfad = Path.Combine(ort, "libAcadErsatz.so");
            if (File.Exists(pfad))
                dlopen(pfad, 0x102); // RTLD_NOW | RTLD_GLOBAL
        }
    }
}
