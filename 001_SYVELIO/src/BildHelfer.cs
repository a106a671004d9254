using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Iptc;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace SYVELIO
{
    /// <summary>
    /// Static helpers that read image metadata; every public method swallows read errors and
    /// returns an empty text or DateTime.MinValue instead of throwing.
    /// </summary>
    public static class BildHelfer
    {
        #region private

        /// <summary>
        /// Gibt ein Metadatum als Text aus. Die Methode ist fehlertolerant
        /// und gibt notfalls einen leeren Text zur√ºck.
        /// </summary>
        /// <param name="datei">Die verwendete Datei</param>
        /// <param name="directory">Das verwendete Verzeichnis</param>
        /// <param name="tag">Der Schl√ºssel des Metadatums. Er muss in Abh√§ngigkeit vom verwendeten Typ des Verzeichnisses gew√§hlt werden.</param>
        /// <returns>Der Wert des Metadatums, wenn es existiert; anderenfalls ein leerer Text</returns>
        private static string GibBildMetadatum(string datei, MetadataExtractor.Directory directory, int tag)
        {
            var wert = string.Empty;

            // Missing, null or non-image files return the empty text before any metadata is read.
            if (!IstDateiEinBild(datei))
            {
                return wert;
            }

            try
            {
                IEnumerable<MetadataExtractor.Directory> directories = ImageMetadataReader.ReadMetadata(datei);
                MetadataExtractor.Directory dir = default;

                // The passed directory instance is used only for its runtime type, to pick which
                // directory to search in the file; its own contents are never read.
                switch (directory)
                {
                    case ExifSubIfdDirectory:
                        dir = directories.OfType<ExifSubIfdDirectory>().FirstOrDefault();
                        break;

                    case IptcDirectory:
                        dir = directories.OfType<IptcDirectory>().FirstOrDefault();
                        break;
                }

                // Any other directory type leaves dir null, and a missing directory or tag also
                // yields the empty text rather than null.
                wert = dir?.GetDescription(tag) ?? string.Empty;
            }
            catch
            {
                // Fehler beim Lesen von Metadaten sind nicht schwerwiegend.
                // Daher wird der Text leer zur√ºckgegeben.
            }

            return wert;
        }

        #endregion

        #region public

        /// <summary>
        /// Pr√ºft ob ein Dateiname der Extension eines unterst√ºtzten Bildformats entspricht.
        /// </summary>
        /// <param name="datei">Name der Datei</param>
        /// <returns>Falls der Name einem unterst√ºtzten Bildformat entspricht, wird <see langword="true"/> andernfalls <see langword="false"/> zur√ºckgegeben.</returns>
        public static bool IstDateiEinBild(string datei)
        {
            // The pattern is unanchored, so any extension merely containing one of these parts
            // matches, e.g. ".jpeg", ".TIFF" or ".tif".
            return !String.IsNullOrEmpty(datei) && File.Exists(datei) &&
                Regex.IsMatch(Path.GetExtension(datei), "jpe?g|tif+|png|bmp", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Liest die IPTC Metadaten eines Bildes aus und gibt sie zur√ºck.
        /// </summary>
        /// <param name="datei">Die zu verwendende Datei</param>
        /// <returns>Die aus den IPTC Metadaten ausgelesene Bemerkung, falls vorhanden und das Bild 
        /// IPTC Metadaten enth√§lt; anderenfalls ein leerer Text</returns>
        public static string GibIptcBemerkung(string datei)
        {
            try
            {
                return GibBildMetadatum(datei, new IptcDirectory(), IptcDirectory.TagCaption);
            }
            catch
            {
                // Fehler beim Lesen von Metadaten sind nicht schwerwiegend.
                // Daher wird der Text leer zur√ºckgegeben.
                return string.Empty;
            }
        }

        /// <summary>
        /// Liest die EXIF-Metadaten eines Bilds aus und gibt das Datum der Aufnahme zur√ºck.
        /// </summary>
        /// <param name="datei">Die zu verwendende Datei</param>
        /// <returns>Das aus den EXIF-Metadaten ausgelesene Datum, falls vorhanden und das Bild 
        /// EXIF-Metadaten enth√§lt; anderenfalls <see cref="DateTime.MinValue"/></returns>
        public static DateTime GibExifDatum(string datei)
        {
            try
            {
                var wert = GibBildMetadatum(datei, new ExifSubIfdDirectory(), ExifDirectoryBase.TagDateTimeOriginal);

                // EXIF dates usually use colons in the date part, e.g. "2021:05:17 14:03:09",
                // which the invariant parse may reject; the regex below then rebuilds it as
                // "2021-05-17 14:03:09".
                if (!DateTime.TryParse(
                    wert, 
                    DateTimeFormatInfo.InvariantInfo, 
                    DateTimeStyles.AllowInnerWhite, 
                    out var datum))
                {
                    // \W accepts any single non-word separator between the fields, and the date
                    // and time must be separated by one whitespace character.
                    var match = Regex.Match(
                        wert,
                        @"(\d{4})\W(\d\d)\W(\d\d)\s(\d\d)\W(\d\d)\W(\d\d)");

                    if (match.Success)
                    {
                        var jahr   = match.Groups[1].Value;
                        var monat  = match.Groups[2].Value;
                        var tag    = match.Groups[3].Value;
                        var stunde = match.Groups[4].Value;
                        var minute = match.Groups[5].Value;
                        var sekunde = match.Groups[6].Value;

                        // If this parse also fails, datum is left as DateTime.MinValue by the out
                        // parameter, which is the documented fallback.
                        DateTime.TryParse(
                            jahr + "-" + monat + "-" + tag + " " + stunde + ":" + minute + ":" + sekunde,
                            DateTimeFormatInfo.InvariantInfo,
                            DateTimeStyles.AllowInnerWhite,
                            out datum);
                    }
                }

                // An empty wert (non-image or no tag) fails both parses, so this returns
                // DateTime.MinValue.
                return datum;
            }
            catch
            {
                // Fehler beim Lesen von Metadaten sind nicht schwerwiegend.
                // Daher wird DateTime.MinValue zur√ºckgegeben.
                return DateTime.MinValue;
            }
        }

        #endregion
    }
}
