using SYVELIO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace syneVo
{
    /// <summary>
    /// Klasse zum Zusammenfuegen von ZIP Dateien (wird nach MoRE Lauf verwendet um die resultierenden JSON Dateien wieder zusammen zu fuegen).
    /// </summary>
    public class ZipDateien
    {
        /// <summary>
        /// Zu verwendener Ordner.
        /// </summary>
        private string m_Ordner;

        /// <summary>
        /// Output Filewriter.
        /// </summary>
        private Log m_Log;

        /// <summary>
        /// Bool, ob im Ablauf ein Fehler aufgetreten ist.
        /// </summary>
        private bool m_fgFehlerAufgetreten;

        /// <summary>
        /// Fehler auf die in den CallBackLog hingewiesen wird.
        /// </summary>
        private bool m_fgWarnungenAufgetreten;

        /// <summary>
        /// Pfad zur Log Datei.
        /// </summary>
        public string m_LogDatei;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="Ordner"></param>
        public ZipDateien(string Ordner)
        {
            // The seconds-resolution timestamp means two instances created in the same second get
            // the same log path.
            m_LogDatei = Path.Combine(Path.GetTempPath(), string.Format("ZipDateien_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));

            m_Log = new Log(m_LogDatei, Log.Stufe.MEDIUM);
            this.m_Ordner = Ordner;
            m_fgFehlerAufgetreten = false;
            m_fgWarnungenAufgetreten = false;
        }

        /// <summary>
        /// Methode zum starten der ZIP Datei Zusammenfuehrung.
        /// </summary>
        /// <returns></returns>
        public bool Ausfuehren()
        {
            m_Log?.Eintrag(Log.Wichtigkeit.ESSENTIELL, "  ------\t---------------------");
            m_Log?.Eintrag(Log.Wichtigkeit.ESSENTIELL, "  START:\t- ZIP DATEIEN ZUSAMMENFUEGEN -");

            if (!Zusammenfuegen())
            {
                m_fgFehlerAufgetreten = true;
                m_Log?.Eintrag(Log.Wichtigkeit.FEHLER, "      \t  Beim Zusammenfuegen der ZIP Dateien ist ein Fehler aufgetreten!");
            }

            m_Log?.Eintrag(Log.Wichtigkeit.ESSENTIELL, "  ENDE: \t- ZIP DATEIEN ZUSAMMENFUEGEN -");
            m_Log?.Eintrag(Log.Wichtigkeit.ESSENTIELL, "  ------\t---------------------");

            // The log is closed here, so Ausfuehren can only log once per instance.
            m_Log?.Schliessen();

            if (m_fgFehlerAufgetreten) return false;
            return true;
        }

        /// <summary>
        /// Methode, die die einzelnen ZIP Dateien zu einer gemeinsamen Datei zusammenfuegt.
        /// </summary>
        /// <returns></returns>
        private bool Zusammenfuegen()
        {
            // Only *.zip files directly in the folder are read; a joined archive from an
            // earlier run in the same folder is skipped.
            string[] arrZipDateien = Directory.GetFiles(m_Ordner, string.Format("*.zip"), SearchOption.TopDirectoryOnly);

            Dictionary<long, byte[]> dDateien = new Dictionary<long, byte[]>();
            foreach (string sZipDatei in arrZipDateien)
            {
                FileInfo fZipDatei = new FileInfo(sZipDatei);
                if (string.Equals(fZipDatei.Name, "Zusammengefuegt.zip", StringComparison.OrdinalIgnoreCase)) continue;

                long nnPos = 0;
                string[] split = fZipDatei.Name.Split('_');

                if (split.Length > 1)
                {
                    // The part number is the text before the first underscore. A name without an
                    // underscore, or with a non-numeric prefix, keeps position 0.
                    long.TryParse(split[0], out nnPos);
                }

                byte[] bytes = File.ReadAllBytes(sZipDatei);

                // Add throws on a duplicate position, e.g. two files without an underscore would
                // both map to 0.
                dDateien.Add(nnPos, bytes);
            }

            if (dDateien.Count > 0)
            {
                // The part count is the number of parts read, so the parts must be numbered 1..n
                // without gaps. For parts 1_a.zip and 3_b.zip, key 2 is looked up and throws.
                byte[] bInhalt = this.ByteArraysZusammenfuegen(dDateien, dDateien.Count);
                File.WriteAllBytes(Path.Combine(this.m_Ordner, "Zusammengefuegt.zip"), bInhalt);
            }
            else
            {
                return false;
            }
            return true;
        }

        private byte[] ByteArraysZusammenfuegen(Dictionary<long, byte[]> dDateien, long AnzahlTeildateien)
        {
            // Part 1 must exist; the part at position 0 is never copied into the result.
            byte[] bResult = dDateien[1];

            //Zuweisen der weiteren Bytestreams an die vorhergehenden
            for (int i = 2; i <= AnzahlTeildateien; i++)
            {
                // Each pass copies everything joined so far, so the total copying grows with the
                // square of the part count. For three 10 MB parts, 20 MB and then 30 MB are built.
                byte[] bResultNeu = new byte[bResult.Length + dDateien[i].Length];
                System.Buffer.BlockCopy(bResult, 0, bResultNeu, 0, bResult.Length);
                System.Buffer.BlockCopy(dDateien[i], 0, bResultNeu, bResult.Length, dDateien[i].Length);

                bResult = new byte[bResultNeu.Length];
                System.Buffer.BlockCopy(bResultNeu, 0, bResult, 0, bResultNeu.Length);
            }

            return bResult;
        }
    }
}
