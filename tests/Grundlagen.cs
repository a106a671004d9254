using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

// SQLite (dllmap, Funktionsregistrierung) verträgt unter Mono keine parallel laufenden Testklassen
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Fenster der Tests</summary>
    internal static class Fenster
    {
        /// <summary>Alle Steuerelemente unter c, in die Tiefe</summary>
        internal static IEnumerable<Control> Steuerelemente(Control c)
        {
            return c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(Steuerelemente(k)));
        }
    }

    /// <summary>
    /// Die Tests laufen aus Schattenkopien der Assemblies: neben deren SYVELIO.dll fände Mono libShlwapiErsatz.so (Ersatz der
    /// Shell-Dateizuordnungen, dllmap in SYVELIO.dll.config) nicht und merkte sich den Fehlschlag. Wie neben dem Programm
    /// wird sie beim Laden der Tests aus dem Ausgabeordner geladen; Mono findet sie danach über ihren Namen.
    /// </summary>
    internal static class NativeErsatzteile
    {
        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string datei, int modus);

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Laden()
        {
            dlopen(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libShlwapiErsatz.so"), 0x102); // RTLD_NOW | RTLD_GLOBAL
        }
    }

    /// <summary>Text eines PDFs, wie pdftotext (poppler-utils) ihn mit -layout liest</summary>
    internal static class Pdf
    {
        internal static string Text(string pdf)
        {
            var start = new ProcessStartInfo("pdftotext", "-layout \"" + pdf + "\" -")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
                StandardOutputEncoding = System.Text.Encoding.UTF8,
            };
            using (var p = Process.Start(start))
            {
                string text = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return text;
            }
        }
    }

    public class Grundlagen
    {
        [Fact]
        public void SQLiteLaeuftUnterMono()
        {
            using (var verbindung = new System.Data.SQLite.SQLiteConnection("Data Source=:memory:"))
            {
                verbindung.Open();
                using (var befehl = verbindung.CreateCommand())
                {
                    befehl.CommandText = "select 40 + 2";
                    Assert.Equal(42L, befehl.ExecuteScalar());
                }
            }
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>Für [ModuleInitializer] unter net48 (das Attribut kennt erst .NET 5)</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
