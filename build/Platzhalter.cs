// Erzeugt .resources-Dateien mit Platzhalterbildern (leer, Schaltflächen mit zwei Buchstaben) für die Ressourcen, deren Originale (.resx, Bilder,
// Symbole) fehlen. Aufruf: mono Platzhalter.exe <Ausgabe.resources> <Liste.txt>
// Liste: je Zeile "Schlüssel<TAB>Typ[<TAB>Anzahl]" mit Typ Image, Icon, ImageListStreamer, Bytes, Bool, Text[<TAB>Inhalt],
// Int<TAB>Wert (Zahl; auch für Aufzählungen aus den Ersatz-Assemblies, der Cast im Designer packt eine Int32 als Aufzählung aus),
// Point<TAB>x, y und Size<TAB>Breite, Höhe (Lage und Größe für ApplyResources), Enum:<Typ>,<Assembly-Pfad>:<Wert> (ohne Pfad
// der Name einer Assembly, die Platzhalter selbst lädt: System.Windows.Forms für Anchor, Dock, TextImageRelation …)
using System;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;

static class Platzhalter
{
    /// <summary>
    /// Builds a one-image 16x16, 32-bit icon file in memory: a 6-byte ICONDIR, a 16-byte directory
    /// entry, then the image at offset 22. The image is a 40-byte BITMAPINFOHEADER, 16*16*4 zero
    /// bytes of colour data and a 16*4-byte AND mask, so groesse is 40 + 1024 + 64 = 1128. The
    /// header height of 32 is twice the icon height, because the ICO format counts colour rows and
    /// mask rows together.
    /// </summary>
    static byte[] LeeresIcon()
    {
        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        // Reserved 0, type 1 for an icon, and a count of one image.
        w.Write((short)0); w.Write((short)1); w.Write((short)1);                 // ICONDIR
        w.Write((byte)16); w.Write((byte)16); w.Write((byte)0); w.Write((byte)0); // ICONDIRENTRY
        // One colour plane, 32 bits per pixel.
        w.Write((short)1); w.Write((short)32);
        int groesse = 40 + 16 * 16 * 4 + 16 * 4;
        // Byte size of the image data, then its offset: the 6 + 16 header bytes come before it.
        w.Write(groesse); w.Write(22);
        w.Write(40); w.Write(16); w.Write(32); w.Write((short)1); w.Write((short)32); // BITMAPINFOHEADER
        // Compression 0 (uncompressed), image size 1024 bytes; resolution and palette counts are
        // left at 0.
        w.Write(0); w.Write(16 * 16 * 4); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
        w.Write(new byte[16 * 16 * 4]);                                           // transparent
        w.Write(new byte[16 * 4]);                                                // AND-Maske
        w.Flush();
        return ms.ToArray();
    }

    // Bilder der Schaltflächen und Menüs: ein helles Kästchen mit zwei Buchstaben aus dem Namen (bnFilterAuswahl.Image → FA,
    // Properties.Resources.Suchen16x16 → Su), damit Werkzeugleisten und Menüs ohne die Originalbilder bedienbar bleiben.
    // Leer bleiben Hintergründe, Bildfelder, Logos und Kopfzeilen.
    static Bitmap Schaltflaechenbild(string schluessel)
    {
        // Keys ending in .Image get lettering unless they start with picture, pb or logo. Other
        // keys get it only if they contain no dot and do not match kopfzeile, logo, hintergrund,
        // Platzhalter, _Sys3 or a trailing version. For example, bnFilterAuswahl.Image gets
        // lettering, pictureBox1.Image stays blank, and Form1.BackgroundImage stays blank because
        // it has a dot but does not end in .Image.
        bool schaltflaeche = schluessel.EndsWith(".Image")
            ? !System.Text.RegularExpressions.Regex.IsMatch(schluessel, "^(picture|pb|logo)", System.Text.RegularExpressions.RegexOptions.IgnoreCase)
            : schluessel.IndexOf('.') < 0 && !System.Text.RegularExpressions.Regex.IsMatch(schluessel, "kopfzeile|logo|hintergrund|Platzhalter|_Sys3|version$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        // A WxH pattern in the key sets the square side from its first number, clamped to 16..48.
        // Suchen16x16 gives 16, a 64x64 name gives 48, and a key without the pattern gives 16.
        var masse = System.Text.RegularExpressions.Regex.Match(schluessel, @"(\d+)x\d+");
        int groesse = masse.Success ? Math.Max(16, Math.Min(48, int.Parse(masse.Groups[1].Value))) : 16;
        var bild = new Bitmap(groesse, groesse);
        // Blank keys get the new bitmap as it is, with all pixels fully transparent.
        if (!schaltflaeche) return bild;
        // Removes the 6-character .Image suffix.
        string name = schluessel.EndsWith(".Image") ? schluessel.Substring(0, schluessel.Length - 6) : schluessel;
        // Prefixes are tried in this order and only the first match is removed, which is why the
        // longer toolStrip forms come before toolStrip. A name that equals a prefix keeps it.
        foreach (string vorsilbe in new[] { "toolStripButton", "toolStripMenuItem", "toolStrip", "tsmi", "tssb", "tsdd", "tsb", "btn", "bn", "mi" })
            if (name.StartsWith(vorsilbe) && name.Length > vorsilbe.Length) { name = name.Substring(vorsilbe.Length); break; }
        // Drops a trailing size or a trailing number with an optional underscore: Suchen16x16
        // becomes Suchen, and FilterAuswahl_2 becomes FilterAuswahl.
        name = System.Text.RegularExpressions.Regex.Replace(name, @"\d+x\d+\d*$|_?\d+$", "");
        string grosse = "";
        foreach (char c in name) if (char.IsUpper(c)) grosse += c;
        // The first two capitals form the text (FilterAuswahl gives FA). With fewer than two
        // capitals, the text is the first letter upper-cased plus the second letter unchanged
        // (Suchen gives Su). A name of one character or none is used as it stands.
        string text = grosse.Length >= 2 ? grosse.Substring(0, 2) : (name.Length >= 2 ? char.ToUpper(name[0]) + name.Substring(1, 1) : name);
        using (var g = Graphics.FromImage(bild))
        using (var schrift = new Font(FontFamily.GenericSansSerif, groesse * 0.4f, FontStyle.Bold, GraphicsUnit.Pixel))
        {
            // Fill and frame stop at groesse - 1, so the right and bottom border lines stay inside
            // the bitmap.
            g.FillRectangle(Brushes.Lavender, 0, 0, groesse - 1, groesse - 1);
            g.DrawRectangle(Pens.SteelBlue, 0, 0, groesse - 1, groesse - 1);
            var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(text, schrift, Brushes.Navy, new RectangleF(0, 0, groesse, groesse), format);
        }
        return bild;
    }

    /// <summary>
    /// An opaque white 16x16 image for image lists; the comment at its use gives the reason.
    /// </summary>
    static Bitmap Weiss()
    {
        var bild = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(bild)) g.Clear(Color.White);
        return bild;
    }

    static int Main(string[] args)
    {
        // args[0] is the output file and args[1] the list; a missing argument throws at once. The
        // resource file is generated when the writer is disposed at the end of the using block,
        // and an exception from any line ends the program instead of returning 0.
        using (var writer = new ResourceWriter(args[0]))
        {
            foreach (string zeile in File.ReadAllLines(args[1]))
            {
                // Blank lines and lines starting with # are skipped. Every other line needs a tab
                // and a type field, or t[1] throws.
                if (zeile.Trim() == "" || zeile.StartsWith("#")) continue;
                string[] t = zeile.Split('\t');
                string schluessel = t[0], typ = t[1];
                switch (typ)
                {
                    case "Image":
                        writer.AddResource(schluessel, Schaltflaechenbild(schluessel));
                        break;
                    case "Icon":
                        writer.AddResource(schluessel, new Icon(new MemoryStream(LeeresIcon())));
                        break;
                    case "ImageListStreamer":
                        var liste = new ImageList { ImageSize = new Size(16, 16), ColorDepth = ColorDepth.Depth32Bit };
                        // The optional third field gives the image count, default 1. Both the
                        // ImageList and the array set below hold that many white images.
                        int anzahl = t.Length > 2 ? int.Parse(t[2]) : 1;
                        // weiß statt durchsichtig: Mono verliert beim Serialisieren den Alphakanal, durchsichtige Bilder erschienen schwarz
                        for (int i = 0; i < anzahl; i++) liste.Images.Add(Weiss());
                        var strom = liste.ImageStream;
                        // Mono füllt Bildgröße und Bilder eines neuen ImageListStreamer erst beim Lesen: hier direkt setzen
                        var bilder = new Image[anzahl];
                        for (int i = 0; i < anzahl; i++) bilder[i] = Weiss();
                        var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                        var feldBilder = typeof(ImageListStreamer).GetField("images", flags);
                        // The non-public fields are set only if this runtime's ImageListStreamer
                        // has an images field. Otherwise the streamer is written as the ImageList
                        // produced it.
                        if (feldBilder != null)
                        {
                            feldBilder.SetValue(strom, bilder);
                            typeof(ImageListStreamer).GetField("image_size", flags).SetValue(strom, new Size(16, 16));
                            typeof(ImageListStreamer).GetField("back_color", flags).SetValue(strom, Color.Transparent);
                        }
                        writer.AddResource(schluessel, strom);
                        break;
                    case "Bytes":
                        // Bytes writes an empty array and Bool writes false; the list line gives
                        // no value for these types.
                        writer.AddResource(schluessel, new byte[0]);
                        break;
                    case "Bool":
                        // The cast selects the AddResource overload for objects, so the bool is
                        // written as a serialized value.
                        writer.AddResource(schluessel, (object)false);
                        break;
                    case "Text":
                        // Text takes the third field, or an empty string if there is none. Only
                        // t[2] is read, so a tab inside the text cuts it off.
                        writer.AddResource(schluessel, t.Length > 2 ? t[2] : "");
                        break;
                    case "Int":
                        writer.AddResource(schluessel, (object)int.Parse(t[2]));
                        break;
                    case "Point":
                        // Point and Size expect "x, y" in the third field; int.Parse accepts the
                        // space after the comma.
                        string[] xy = t[2].Split(',');
                        writer.AddResource(schluessel, new Point(int.Parse(xy[0]), int.Parse(xy[1])));
                        break;
                    case "Size":
                        string[] bh = t[2].Split(',');
                        writer.AddResource(schluessel, new Size(int.Parse(bh[0]), int.Parse(bh[1])));
                        break;
                    default:
                        if (typ.StartsWith("Enum:"))
                        {
                            // Enum:<Typ>,<Assembly-Pfad>:<Wert>
                            string[] e = typ.Substring(5).Split(new[] { ',' }, 2);
                            string[] pw = e[1].Split(':');
                            // An existing file is loaded from disk. Otherwise the name is looked
                            // up among the assemblies already loaded in this process, which
                            // include System.Windows.Forms because this program uses it.
                            var assembly = File.Exists(pw[0]) ? System.Reflection.Assembly.LoadFrom(pw[0])
                                : Array.Find(AppDomain.CurrentDomain.GetAssemblies(), a => a.GetName().Name == pw[0]);
                            // Passing true makes GetType throw for an unknown type instead of
                            // returning null.
                            Type enumTyp = assembly.GetType(e[0], true);
                            // Enum.Parse accepts a member name or a number, so the value can be
                            // given either way.
                            writer.AddResource(schluessel, Enum.Parse(enumTyp, pw[1]));
                            break;
                        }
                        // Any other type name stops the run with an exception.
                        throw new ArgumentException("unbekannter Typ " + typ);
                }
            }
        }
        return 0;
    }
}
