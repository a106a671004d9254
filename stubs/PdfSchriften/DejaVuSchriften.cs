// Gemeinsamer Schriftlöser der Ersatzteile (DevExpress, Office, MigraDoc): PDFsharp findet unter Linux ohne eigenen
// FontResolver keine Schrift; hier bekommt jede angefragte Schrift eine DejaVu-Schrift des Systems.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Fonts;

namespace PdfSchriften
{
    /// <summary>Gibt PDFsharp die DejaVu-Schriften (Sans, Serif, Mono) für jeden angefragten Schriftnamen.</summary>
    public class DejaVuSchriften : IFontResolver
    {
        private static readonly string[] Verzeichnisse = { "/usr/share/fonts/truetype/dejavu", "/usr/share/fonts/dejavu", "/usr/share/fonts" };
        private static readonly Dictionary<string, byte[]> Geladen = new Dictionary<string, byte[]>();
        private static readonly object Sperre = new object();

        /// <summary>Setzt den Schriftlöser, wenn noch keiner gesetzt ist.</summary>
        public static void Einrichten()
        {
            lock (Sperre)
            {
                if (GlobalFontSettings.FontResolver == null)
                    GlobalFontSettings.FontResolver = new DejaVuSchriften();
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            string name = (familyName ?? string.Empty).ToLowerInvariant();
            string familie;
            if (name.Contains("courier") || name.Contains("mono") || name.Contains("consolas"))
                familie = "DejaVuSansMono";
            else if (name.Contains("times") || name.Contains("serif") && !name.Contains("sans") || name.Contains("georgia") || name.Contains("cambria") || name.Contains("garamond"))
                familie = "DejaVuSerif";
            else
                familie = "DejaVuSansCondensed";   // in der Breite nahe an Arial/Helvetica
            string schnitt;
            if (familie == "DejaVuSerif")
                schnitt = isBold && isItalic ? "-BoldItalic" : isBold ? "-Bold" : isItalic ? "-Italic" : string.Empty;
            else
                schnitt = isBold && isItalic ? "-BoldOblique" : isBold ? "-Bold" : isItalic ? "-Oblique" : string.Empty;
            return new FontResolverInfo(familie + schnitt);
        }

        public byte[] GetFont(string faceName)
        {
            lock (Sperre)
            {
                byte[] daten;
                if (Geladen.TryGetValue(faceName, out daten))
                    return daten;
                string datei = faceName + ".ttf";
                foreach (var verzeichnis in Verzeichnisse)
                {
                    if (!Directory.Exists(verzeichnis))
                        continue;
                    var pfad = Directory.EnumerateFiles(verzeichnis, datei, SearchOption.AllDirectories).FirstOrDefault();
                    if (pfad != null)
                    {
                        daten = File.ReadAllBytes(pfad);
                        Geladen[faceName] = daten;
                        return daten;
                    }
                }
                throw new FileNotFoundException("Schrift " + datei + " nicht gefunden (Paket fonts-dejavu-core)", datei);
            }
        }
    }
}
