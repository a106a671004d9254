using System;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace ruevBericht
{
    /// <summary>
    /// Holds one report photo with its position title, kind title and capture date; the path handed
    /// out is always that of a scaled copy, never the source file.
    /// </summary>
    public class Bild
    {
        private string _bildPfad;
        private DateTime? _aufnahmeDatum;

        public string BildPfad
        {
            get
            {
                // Every read can scale and write a file, so read this once per use rather than in
                // a loop.
                return ResizeImage(_bildPfad);
            }
            set { _bildPfad = value; }
        }
        public string TitelLage { get; set; }
        public string TitelArt { get; set; }

        public DateTime? AufnahmeDatum
        {
            // A capture date of DateTime.MinValue is treated as "no date" and comes back as null,
            // as does a null stored through the setter.
            get { return (_aufnahmeDatum == DateTime.MinValue) ? null : _aufnahmeDatum; }
            set { _aufnahmeDatum = value; }
        }

        public Bild(string bildPfad, string titelLage, string titelArt, DateTime aufnahmeDatum)
        {
            _bildPfad = bildPfad;
            TitelLage = titelLage;
            TitelArt = titelArt;
            _aufnahmeDatum = aufnahmeDatum;
        }

        /// <summary>
        /// Skaliert das Bild auf höchstens 800x600 und legt es im Temp-Verzeichnis ab.
        /// </summary>
        /// <returns>Pfad des skalierten Bildes oder ein leerer String</returns>
        private string ResizeImage(string pfad)
        {
            if (string.IsNullOrEmpty(pfad))
            {
                return string.Empty;
            }

            // The temp copy name carries a key derived from the full source path, so sources with
            // the same name in different folders get separate temp files.
            string tempPath = Path.Combine(Path.GetTempPath(), PfadKennung(pfad) + "_" + Path.GetFileName(pfad));
            //check if image exists in temp
            if (File.Exists(tempPath))
            {
                //check if date of the file hasnt been changed in source
                FileInfo tmpFile = new FileInfo(tempPath);
                FileInfo File = new FileInfo(pfad);

                // The cached copy is reused only while the source is not newer; a changed source
                // gets scaled again.
                if (File.LastWriteTime <= tmpFile.LastWriteTime)
                {
                    return tempPath;
                }
            }

            // A missing source yields an empty string rather than an exception, same as an empty
            // path.
            if (!System.IO.File.Exists(pfad))
            {
                return string.Empty;
            }

            try
            {

                using (Image _srcImage = Image.FromFile(pfad))
                {
                    Size newImgSize = new Size(800, 600);
                    int originalWidth = _srcImage.Width;
                    int originalHeight = _srcImage.Height;
                    float percentWidth = 0;
                    float percentHeight = 0;

                    // calculate the image ratios
                    percentWidth = (float)newImgSize.Width / (float)originalWidth;
                    percentHeight = (float)newImgSize.Height / (float)originalHeight;
                    // The smaller of the two factors wins so the picture fits in 800x600 with its
                    // aspect ratio kept, e.g. 4000x3000 gives factors 0.2 and 0.2 and a 800x600
                    // result, 1000x3000 gives 0.8 and 0.2 and a 200x600 result.
                    if (percentHeight < percentWidth)
                    {
                        percentWidth = percentHeight;
                    }
                    else
                    {
                        percentHeight = percentWidth;
                    }
                    //gets the new size
                    int newWidth = (int)(originalWidth * percentWidth);
                    // Smaller images are scaled up too, since the factor can exceed 1; an extreme
                    // ratio can truncate a side to 0 and make the Bitmap constructor throw.
                    int newHeight = (int)(originalHeight * percentHeight);

                    using (Bitmap newImage = new Bitmap(newWidth, newHeight))
                    {
                        //do the actual resizing of the image and draw it
                        using (Graphics g = Graphics.FromImage(newImage))
                        {
                            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;

                            g.DrawImage(_srcImage, 0, 0, newWidth, newHeight);

                            //save it
                            newImage.Save(tempPath);
                            return tempPath;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show($"Fehler beim Skalieren der Bilder für die Überwachungsliste:\n{e.Message}");
                // The error is shown to the user and still rethrown, so callers must handle it as
                // well.
                throw;
            }
        }

        private static string PfadKennung(string pfad)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(pfad));
                return BitConverter.ToString(hash, 0, 8).Replace("-", "");
            }
        }
      
    }
}
