/*
 * Computes SHA-1 hashes of files, streams and byte arrays as 40-character uppercase hex strings
 * without hyphens, and checks data against an expected hash. The stream overloads buffer the data
 * into memory and hand it to the byte-array overloads. Missing input gives an empty string or
 * false rather than an exception, and file equality is decided by comparing the two SHA-1 digests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace SYVELIO
{
    public static class HashHelfer
    {
        #region Datei

        public static string GibSha1Hash(string datei)
        {
            if (!File.Exists(datei))
            {
                return String.Empty;
            }

            using (var sha1 = SHA1.Create())
            using (var stream = new FileStream(datei, FileMode.Open, FileAccess.Read))
            {
                // BitConverter renders the digest as "AB-CD-..."; removing the hyphens leaves
                // plain hex.
                return BitConverter.ToString(sha1.ComputeHash(stream)).Replace("-", String.Empty);
            }
        }

        #endregion

        #region Stream

        /// <summary>
        /// Copies from the stream's current position to its end, so the stream is consumed and is
        /// not rewound or disposed here.
        /// </summary>
        public static string GibSha1Hash(Stream stream)
        {
            if (stream == null)
            {
                return string.Empty;
            }

            using (MemoryStream ms = new())
            {
                stream.CopyTo(ms);
                return GibSha1Hash(ms.ToArray());
            }
        }

        #endregion

        #region byte[]

        public static string GibSha1Hash(Byte[] bytes)
        {
            if (bytes == null)
            {
                return String.Empty;
            }

            using (var sha1 = SHA1.Create())
            {
                return BitConverter.ToString(sha1.ComputeHash(bytes)).Replace("-", String.Empty);
            }
        }

        /// <summary>
        /// Returns false for a null stream or an empty expectation before reading anything;
        /// otherwise the remaining data is buffered and checked by the byte-array overload.
        /// </summary>
        public static bool PruefeSha1Hash(Stream stream, string hashErwartet)
        {
            if (stream == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(hashErwartet))
            {
                return false;
            }

            using (MemoryStream ms = new())
            {
                stream.CopyTo(ms);
                return PruefeSha1Hash(ms.ToArray(), hashErwartet);
            }
        }

        public static bool PruefeSha1Hash(Byte[] bytes, string hashErwartet)
        {
            if (bytes == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(hashErwartet))
            {
                return false;
            }

            using (var sha1 = SHA1.Create())
            {
                var hashBerechnet = BitConverter.ToString(sha1.ComputeHash(bytes)).Replace("-", String.Empty);
                // The expected hash may carry hyphens and any letter case, so "ab-cd..." matches
                // the computed "ABCD...".
                return hashErwartet.Replace("-", string.Empty).Equals(hashBerechnet, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Hashes the file directly from disk without buffering it in memory.
        /// </summary>
        public static bool PruefeSha1Hash(string datei, string hashErwartet)
        {
            if (!File.Exists(datei))
            {
                return false;
            }

            if (string.IsNullOrEmpty(hashErwartet))
            {
                return false;
            }

            using (var sha1 = SHA1.Create())
            using (var stream = new FileStream(datei, FileMode.Open, FileAccess.Read))
            {
                var hashBerechnet = BitConverter.ToString(sha1.ComputeHash(stream)).Replace("-", String.Empty);
                return hashErwartet.Replace("-", string.Empty).Equals(hashBerechnet, StringComparison.OrdinalIgnoreCase);
            }
        }

        #endregion

        #region Vergleich von Dateien

        /// <summary>
        /// Two missing files are reported as unequal rather than equal.
        /// </summary>
        public static bool PruefeAufDateigleichheit(string datei1, string datei2)
        {
            if (!File.Exists(datei1) || !File.Exists(datei2))
            {
                return false;
            }

            using (var sha1 = SHA1.Create())
            using (var stream1 = new FileStream(datei1, FileMode.Open, FileAccess.Read))
            using (var stream2 = new FileStream(datei2, FileMode.Open, FileAccess.Read))
            {
                // One SHA1 instance serves both files because ComputeHash starts a fresh hash on
                // each call; the digests are compared byte by byte.
                return sha1.ComputeHash(stream1).SequenceEqual(sha1.ComputeHash(stream2));
            }
        }

        public static bool PruefeAufDateigleichheit(byte[] datei1, byte[] datei2)
        {
            // A null on either side gives false, even when both are null.
            if (datei1 == null)
            {
                return false;
            }

            if (datei2 == null)
            {
                return false;
            }

            using (var sha1 = SHA1.Create())
            {
                return sha1.ComputeHash(datei1).SequenceEqual(sha1.ComputeHash(datei2));
            }
        }

        #endregion
    }
}
