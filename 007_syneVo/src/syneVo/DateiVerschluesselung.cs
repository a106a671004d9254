/*
 * Encrypts and decrypts files with a hybrid scheme. Each file gets a fresh 256-bit Rijndael key
 * and IV, using 256-bit blocks in CBC mode. That key is wrapped with the RSA key loaded in the
 * constructor and stored in a plain header in front of the ciphertext. EncryptFile writes that
 * header, while DecryptFile and DecryptStream read the same layout back, so all three must keep it
 * in step. The single-file and folder wrappers call them and delete the source once the output
 * exists, and the name helpers map between a plain name and that name plus Endung. Failures are
 * written to a per-instance log in the temp folder and reported as null or false.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using SYVELIO;

namespace syneVo
{
    /// <summary>
    /// Holds one RSA key per instance, and every encrypt and decrypt call on that instance uses it,
    /// so a file can only be decrypted with the same XML key it was encrypted with.
    /// </summary>
    public class DateiVerschluesselung
    {
        #region(Klassenvariablen)
            
        /// <summary>
        /// Set only by the FormHaupt constructor; the parameterless constructor leaves it null.
        /// </summary>
        private FormHaupt m_FormHaupt;
        /// <summary>
        /// Every method checks this for null before writing an entry, so logging never throws a
        /// NullReferenceException here.
        /// </summary>
        private SYVELIO.Log m_Log;
        /// <summary>
        /// Full path of the log file, built once per instance from the creation time.
        /// </summary>
        private string m_LogDatei;
        private bool m_fgZeigeLog;
        private bool m_fgLogAngezeigt;

        /// <summary>
        /// Public so callers can read whether the configuration switched encryption on. The methods
        /// in this class do not consult it, and still encrypt and decrypt when it is false.
        /// </summary>
        public bool m_fgVerschluesselungAktiviert;

        /// <summary>
        /// Names the CSP key container the RSA provider is bound to.
        /// </summary>
        private CspParameters cspp;
        /// <summary>
        /// Created in either constructor before any other method can run. EncryptFile uses it to
        /// wrap the Rijndael key, and DecryptFile and DecryptStream use it to unwrap it.
        /// </summary>
        private RSACryptoServiceProvider rsa;
        /// <summary>
        /// RSA key in the .NET XML key format. Besides Modulus and Exponent it carries the private
        /// fields, and rsa.Decrypt in the decrypt methods needs those.
        /// </summary>
        private string FullKey = "<RSAKeyValue><Modulus>r7TcSO+qiGzf2BcFrsbRqMk7L7djmRj8qF6XIQ6jZbKPYiWlPUgGQn41F0xjphFySFa/B1FicQk2wXvf72/X0PTIiV/sdjR9PTdBuzssNLsFuGaw5Xy+cyHgmEG1pI8eY2WcIuqdUC467VEjq7ZsiXtwzM2aAj2twc2dAlqlZURMZ5GaBpJE31mi7UhmpXnlRFgsUM0a5qbxut0PhUHaOhv0r5AJLOnwETq0J8iJNwjDuglo500OlQyDkvJGn6FPAkCJMGWiVmoRbWuLwDNEcEsjGblUUcxMNcmYbMpQGJanDqnCmPw0ZRc2hxBKpof0tUymZS8McXV1w9ulKP96tw==</Modulus><Exponent>AQAB</Exponent><P>xis7n25hxj2fP7p6J0moo3H8yHLr5DBebrKsYwkKrk7dBPVUlmCKvDA4eIgYS3I+OuQ0xypesuZh5BJZnSMijCg9IVMUKc5hyfQJFaMJquJHE9UggrwXf/Gty/eu7J/Gv18VShT0rDJh//NyEev89GisFwN5gI6mOTWq5/naACE=</P><Q>4vuCz7HXpCCNME9iMt/4/hNiz3ZvtqqlljsUhFgwSFsn+1JQfbswOWaUf0fszfQwTcio5wzTfAiknk7Etea5/AFdXx7aMVNWNRB0oY3K4VPsa3ovUphtAXLNBtShiGFAPAml6bLVwQ+OsBwk84XhX2LVLFJvIjLOJeh8hnW5f9c=</Q><DP>PSTHv7hyKJWI1kP2PrsGcm/QPBThXcXizSsJ74Cxr/ibT1VW5RMim1ARjHcJb/Xu54LUGgOjtnVJDPLwfYCCv1YHDoowtXl9SK+oQenNKNGqdp8S6eOZKJvsMPvaGB5wV0nCKtpuZ9cfz7ZQouD6ansFZhBnY9gfx5Uch3ja36E=</DP><DQ>d8E87fmljTmDZFatt6vFgb+WpWCWZii4fn+jPoQMzVAS0x1FzGBDfDVr6Y94F91a0t8oheaVed5RhBiI3nPh8lyB99qeQeH3HL4W2tmljaaqmLX5W7mB4X7BP3ZV10+ABW0NtTQeZOKhZLcko7siAiJx2BWR/tgRPZzgfkyEVzc=</DQ><InverseQ>XpStA2+2sFQZEzczdRNH3E17Y4AVIywvfZhfToGzdUTc7/O+c0LpPOadRltB8y8H4pwwm+N66eVGKU8H6QEUQpHVXBQ2UN4Nk4y1LYnAkNSKovhNB1cWO94ydukiMG/BCHHzqVlR1hlXT1yiT501z6Smf01s4kLnJPby5X2SzeU=</InverseQ><D>V8QfxM7yf/LiXS4iyIrHb2gVCGCyf2bbzb5x/zEwrTvkI0Jqp5GyjsQ8AMdHf0x3qWqrQRyF77CKiVs3IILdaqLbCMPBecn+RPW0/7EvA6fn05R4CCmneBsT9PndobVbmIrI0ygeLE7rYF+HUd5tmL7wOVz58OSeRpBOPT7KHyqKIXdZlnYLrzrEkJUIJ1R/goTonEM1kppvboUCB/zo7rCIpN/YSh0NQNpPmgclcy2XEZ0mQ5Eo5eVZ82nL4qPIL6+/7mPmTYwlZgRmiLbnjxz/07uekyWpSaPvU5mKttotA1WGQTh8IDK+OC97QjL5Dc9qS9cAM8pXZa3/J9+oAQ==</D></RSAKeyValue>";

        /// <summary>
        /// Suffix appended to the full file name, so "bericht.pdf" becomes "bericht.pdf.syvelio";
        /// the name helpers and the folder search all depend on it.
        /// </summary>
        public string Endung = ".syvelio";
        #endregion

        #region(Konstruktoren)
        
        /// <summary>
        /// Builds a working instance without configuration access; encryption is flagged off and
        /// m_FormHaupt stays null.
        /// </summary>
        public DateiVerschluesselung()
        {
            m_fgVerschluesselungAktiviert = false;

            // Log name carries the creation time as year-month-day_hour-minute-second with
            // two-digit fields, so instances created in different seconds write to different
            // files.
            m_LogDatei = System.IO.Path.Combine( System.IO.Path.GetTempPath(), string.Format( "DateiVerschluesselung_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log"
                                                                                             , DateTime.Now.Year
                                                                                             , DateTime.Now.Month
                                                                                             , DateTime.Now.Day
                                                                                             , DateTime.Now.Hour
                                                                                             , DateTime.Now.Minute
                                                                                             , DateTime.Now.Second));

            // Opens the log at the standard level; entries below are all written with high
            // importance.
            m_Log = new SYVELIO.Log( m_LogDatei
                               , SYVELIO.Log.Stufe.Standard );

            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;

            //Schluessel laden
            cspp = new CspParameters();
            cspp.KeyContainerName = "Key01";
            // Binding to a named container means the key lives in the machine's CSP store under
            // "Key01" rather than only in memory.
            rsa = new RSACryptoServiceProvider(cspp);

            // Overwrites whatever key the container held with the XML key, so every instance ends
            // up with the same key regardless of earlier container contents.
            rsa.FromXmlString( FullKey );

            // Keeps the imported key in the named container after this provider is disposed.
            rsa.PersistKeyInCsp = true;
        }

        /// <summary>
        /// Same setup as the parameterless constructor, plus reading the activation switch from the
        /// main form's configuration.
        /// </summary>
        public DateiVerschluesselung( FormHaupt FormHauptEin )
        {
            m_FormHaupt = FormHauptEin;

            // Default value handed to GibParAllg by ref, so "0" (switched off) stays if the
            // setting is not supplied.
            string SyvelioNachricht = "0";
            m_FormHaupt.GibParAllg( "Dateiverschlüsselung > aktivieren", ref SyvelioNachricht, false );
            // Trim and ToUpper make the check case-insensitive and tolerant of spaces: " ja ",
            // "True" and "1" switch it on, while anything else, such as "0", "nein" or "yes",
            // leaves it off.
            if( SyvelioNachricht.ToUpper().Trim() == "1" || SyvelioNachricht.ToUpper().Trim() == "JA" || SyvelioNachricht.ToUpper().Trim() == "TRUE" )
            {
                m_fgVerschluesselungAktiviert = true;
            }
            else
            {
                m_fgVerschluesselungAktiviert = false;
            }

            // Same time-stamped log name scheme as the parameterless constructor.
            m_LogDatei = System.IO.Path.Combine( System.IO.Path.GetTempPath(), string.Format( "DateiVerschluesselung_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log"
                                                                                             , DateTime.Now.Year
                                                                                             , DateTime.Now.Month
                                                                                             , DateTime.Now.Day
                                                                                             , DateTime.Now.Hour
                                                                                             , DateTime.Now.Minute
                                                                                             , DateTime.Now.Second));

            m_Log = new SYVELIO.Log( m_LogDatei
                               , SYVELIO.Log.Stufe.Standard );

            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;

            //Schluessel laden
            cspp = new CspParameters();
            cspp.KeyContainerName = "Key01";
            rsa = new RSACryptoServiceProvider( cspp );

            // Same key import as the parameterless constructor; both constructors must load the
            // identical key, or files written by one kind of instance could not be read by the
            // other.
            rsa.FromXmlString( FullKey );

            rsa.PersistKeyInCsp = true;
        }
        #endregion

        #region(Methoden zur Dateiverschlüsselung)
        /// <summary>
        ///  Verschlüsselung der Datei und Speicherung der verschlüsselten Datei im Verzeichnis der Eingabedatei; Dateiname ist Eingabedatei + .syvelio
        /// </summary>
        /// <returns>
        ///  Pfad der verschlüsselten Datei oder null bei einem Fehler
        /// </returns>
        public string EncryptFile(string einDateipfad)
        {
            // Any exception, from the RSA call to the file I/O, ends up in the catch below and
            // turns into a null return.
            try
            {
                // A new RijndaelManaged generates its own random key and IV, so every encrypted
                // file gets a different content key. The rmc.Key and rmc.IV read below are the
                // same values CreateEncryptor uses, because nothing changes them in between.
                RijndaelManaged rmc = new RijndaelManaged();
                //durch diese Eigenschaften wird der Prozess der Verschlüsselung gesteuert
                rmc.KeySize = 256;
                //Länge des privaten Schlüssels in Bits

                rmc.BlockSize = 256;
                //Blockgröße!!!

                rmc.Mode = CipherMode.CBC;
                //Betriebsmod
                //Electronic Codebook (ECB), Cipher Blockchaining (CBC), Cipher-Feedback-Modus (CFB) oder einen Pufferüberlaufmodus (PFB).

                ICryptoTransform ict_Encryptor = rmc.CreateEncryptor();
                //die Methode CreateEncryptor() liefert einen CryptoTransform für die Verschlüsselung

                // encrypt private keys (Rijndael key) with public key
                byte[] RijndaelKey = rsa.Encrypt(rmc.Key, false);


                //keySize -IV ==> Länge in Bytes
                byte[] LängeRijndaelKeyVec = new byte[4];
                byte[] LängeRijndaelIV = new byte[4];

                // With PKCS#1 v1.5 padding (the false argument), the wrapped key is as long as the
                // RSA modulus in bytes. It is stored rather than assumed, so the reader can size
                // its buffer from the header.
                int RijndaelKeySize = RijndaelKey.Length;
                // BitConverter uses the machine's byte order, and the readers decode with
                // BitConverter too, so both sides agree on the same platform.
                LängeRijndaelKeyVec = BitConverter.GetBytes(RijndaelKeySize);

                // BlockSize 256 bits gives a 32-byte IV, so the second header field is 32.
                int RijndaelIVSize = rmc.IV.Length;
                LängeRijndaelIV = BitConverter.GetBytes(RijndaelIVSize);


                FileInfo fi = new FileInfo( einDateipfad );
                // Output goes next to the input with Endung appended; FileMode.Create below
                // overwrites an existing encrypted file of that name.
                string DateipfadVerschluesselt = System.IO.Path.Combine( fi.DirectoryName, fi.Name + Endung );

                // The header layout written here is fixed: key length (4 bytes), IV length (4
                // bytes), wrapped key, IV, then ciphertext. DecryptFile and DecryptStream seek by
                // exactly these offsets.
                using (System.IO.FileStream fsOut = new FileStream( DateipfadVerschluesselt, FileMode.Create ))
                {
                    //Reihenfolge:
                    //   RijndaelKeySize  RijndaelKeyVectorSize  encytedRijndaelKey     RijndaelIV    encryptedData

                    // write RijndaelKeySize-bytes
                    fsOut.Write( LängeRijndaelKeyVec, 0, 4 );

                    // write RijndaelIV-bytes
                    fsOut.Write( LängeRijndaelIV, 0, 4 );

                    // write rsa encrypted Rijndael key
                    fsOut.Write( RijndaelKey, 0, RijndaelKeySize );

                    //Initialization Vector in die verschlüsselte Datei rausschreiben unverschlüsselt
                    fsOut.Write( rmc.IV, 0, RijndaelIVSize );


                    // The CryptoStream is wrapped around fsOut only after the header is written,
                    // so the header stays plain and the ciphertext starts at 8 + key length + IV
                    // length.
                    using (CryptoStream cs = new CryptoStream( fsOut, ict_Encryptor, CryptoStreamMode.Write ))
                    {
                        int data; //Puffervariable
                        // 256 / 8 = 32 bytes per read. CryptoStream buffers internally, so a short
                        // read from the file needs no block alignment here.
                        int mx = rmc.BlockSize / 8; //Bitweite ausgelesen Länge 256Bit -> ausgelesen 32;

                        // One 32-byte buffer is reused for every read.
                        byte[] bin = new byte[mx]; //Datenarray für Puffer

                        // The source is opened with FileMode.Open, so a missing input throws
                        // FileNotFoundException, which the outer catch turns into null.
                        using (System.IO.FileStream fsIn = new FileStream( einDateipfad, FileMode.Open ))
                        {
                            // do-while so the loop runs at least once; for an empty file the
                            // single read returns 0 and only padding is produced.
                            do
                            {
                                data = fsIn.Read(bin, 0, mx);
                                // Writes only the count actually read. The final pass writes 0
                                // bytes, which adds nothing, and then the condition ends the loop.
                                cs.Write(bin, 0, data);
                            } while (data > 0);   //Ende wenn Buffer Empty
                            fsIn.Close();
                        }
                        // Applies the padding and writes the last block; without it the final
                        // partial block would be missing. With the default PKCS7 padding, a
                        // 100-byte file yields 128 bytes of ciphertext, a 64-byte file 96 bytes,
                        // and an empty file 32 bytes.
                        cs.FlushFinalBlock();
                        // Closing the CryptoStream also closes fsOut beneath it, which completes
                        // the file before the existence check below.
                        cs.Close();
                    }
                    fsOut.Close();
                }

                //Log::::::
                if( !File.Exists( DateipfadVerschluesselt ) )
                {
                    // Reached only if the stream calls returned without throwing but the file is
                    // not there.
                    if( m_Log != null )
                        m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Hoch, string.Format( "      \t  Fehler beim Verschluesseln der Datei: {0}", DateipfadVerschluesselt ) );

                    return null;
                }

                // Success returns the full path of the new encrypted file; the input file is left
                // in place here, and deleting it is up to the caller.
                return DateipfadVerschluesselt;
            }
            catch (System.Exception ex)
            {
                // The exception text, including its stack trace, goes to the log; the caller only
                // sees null.
                if( m_Log != null )
                    m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Hoch, string.Format( "      \t  Fehler beim Verschluesseln!\r\nAusnahme:\r\n\r\n{0}\r\n", ex.ToString() ) );

                return null;
            }
        }

        /// <summary>
        /// Entschlüsselung der Datei und Speicherung der entschlüsselten Datei im Verzeichnis der Eingabedatei; die Endung .syvelio wird aus dem Dateinamen entfernt!
        /// </summary>
        /// <returns>
        /// Pfad der entschlüsselten Datei oder null bei einem Fehler
        /// </returns>
        public string DecryptFile(string einDateipfad)
        {
            // Mirrors EncryptFile; any failure, including a wrong key or corrupt data, ends in the
            // catch and returns null.
            try
            {
                // Only the algorithm settings of this instance are used. Its own random key and IV
                // are ignored, because the decryptor is built from the values in the file header.
                RijndaelManaged rmc = new RijndaelManaged();
                //durch diese Eigenschaften wird der Prozess der Verschlüsselung gesteuert
                rmc.KeySize = 256;
                //Länge des privaten Schlüssels in Bits

                rmc.BlockSize = 256;
                //Blockgröße!!!

                rmc.Mode = CipherMode.CBC;
                //Betriebsmod
                //Electronic Codebook (ECB), Cipher Blockchaining (CBC), Cipher-Feedback-Modus (CFB) oder einen Pufferüberlaufmodus (PFB).

                //keySize -IV ==> Länge in Bytes
                byte[] LengthRijndaelKeySize = new byte[4];
                byte[] LengthRijndaelIVSize = new byte[4];

                FileInfo fi = new FileInfo( einDateipfad );
                // Replace removes every occurrence of Endung in the name, not only the trailing
                // one. For example "a.syvelio.b.syvelio" becomes "a.b".
                string DateipfadEntschluesselt = System.IO.Path.Combine( fi.DirectoryName, fi.Name.Replace( Endung, "" ) );

                // The same open stream is used for the header and the ciphertext, positioned with
                // explicit seeks to the offsets EncryptFile wrote.
                using (System.IO.FileStream fsIn = new FileStream( einDateipfad, FileMode.Open ))
                {
                    //Lesen der der verschlüsselten Datei

                    fsIn.Seek( 0, SeekOrigin.Begin );
                    fsIn.Seek( 0, SeekOrigin.Begin );
                    fsIn.Read( LengthRijndaelKeySize, 0, 3 );

                    fsIn.Seek( 4, SeekOrigin.Begin );
                    fsIn.Read( LengthRijndaelIVSize, 0, 3 );

                    // Decodes the 4-byte length fields with BitConverter, matching how EncryptFile
                    // encoded them.
                    int RijndaelKeySize = BitConverter.ToInt32( LengthRijndaelKeySize, 0 );
                    int RijndaelIVSize = BitConverter.ToInt32( LengthRijndaelIVSize, 0 );

                    // Offset of the ciphertext: 8 header bytes plus the wrapped key plus the IV.
                    // For example, a 256-byte wrapped key and a 32-byte IV put the data at 296.
                    int startPos = RijndaelKeySize + RijndaelIVSize + 8;
                    // Rejects headers with a length of zero or less, or lengths that point past
                    // the end of the file. The thrown CryptographicException is caught below and
                    // yields null.
                    if( RijndaelKeySize <= 0 || RijndaelIVSize <= 0 || startPos > fsIn.Length )
                    {
                        throw new CryptographicException( "Ungueltiger Dateikopf der verschluesselten Datei." );
                    }
                    // der private Schlüssel von Rijndael verschlüsselt mit öffentlichen Key 
                    byte[] RijndaelKey = new byte[RijndaelKeySize];
                    // der private Ini-Vektor von Rijndael verschlüsselt unverschlüsselt
                    byte[] RijndaelIV = new byte[RijndaelIVSize];

                    //startPos 8 nach Beginn
                    fsIn.Seek( 8, SeekOrigin.Begin ); //lesen 
                    // The wrapped key sits directly after the two 4-byte length fields.
                    fsIn.Read( RijndaelKey, 0, RijndaelKeySize );
                    //Lesen der Dateikopf
                    //Reihenfolge:
                    //   RijndaelKeySize  RijndaelKeyVectorSize  encytedRijndaelKey     RijndaelIV    encryptedData

                    //startPos  4+RijndaelKeySize+8   neuer Start von zwischen der Datein gemerkter Rijndael-IV
                    fsIn.Seek( 8+RijndaelKeySize, SeekOrigin.Begin ); //lesen 
                    // The IV follows the wrapped key and was stored unencrypted.
                    fsIn.Read( RijndaelIV, 0, RijndaelIVSize );

                    // Rijdael Vector und Kex zugeordnet

                    //Entschlüsselung Rijndal RIV und Key in zwei variablen

                    byte[] DekodeteRijndaelKey = rsa.Decrypt( RijndaelKey, false );

                    // Building the decryptor from the unwrapped key and the stored IV is what
                    // makes the matching EncryptFile output readable. A key from a different RSA
                    // key pair makes rsa.Decrypt throw before this point.
                    ICryptoTransform ict_Decryptorjetzt = rmc.CreateDecryptor( DekodeteRijndaelKey, RijndaelIV );

                    //Schreiben  der  entschlüsselten Datei in das Ausgabeverzeichnis
                    using (System.IO.FileStream fsOut = new FileStream( DateipfadEntschluesselt, FileMode.Create ))
                    {
                        // Same 32-byte copy loop as in EncryptFile, now feeding ciphertext into a
                        // decrypting stream.
                        int data;

                        //buffer
                        int mx = rmc.BlockSize / 8; //32
                        byte[] bin = new byte[mx];

                        // start Datenbereich
                        fsIn.Seek( startPos, SeekOrigin.Begin ); //lesen vom geziehlt

                        // Plaintext is written straight into the output file through the
                        // CryptoStream.
                        using (CryptoStream cs_decrypt = new CryptoStream( fsOut, ict_Decryptorjetzt, CryptoStreamMode.Write ))
                        {
                            do
                            {
                                data = fsIn.Read( bin , 0 , mx );  //Anzahl der gelesen Bytes
                                // Writes only the bytes actually read; the last pass writes 0 and
                                // ends the loop.
                                cs_decrypt.Write(bin, 0, data);
                            } while (data > 0);
                        //reinschreiben letzte rest
                            cs_decrypt.FlushFinalBlock();
                            // After FlushFinalBlock has stripped the padding, closing here also
                            // closes fsOut, so the file is complete before the existence check.
                            cs_decrypt.Close();
                        }
                        fsOut.Close();
                    }
                    fsIn.Close();
                }

                //Log::::::
                if( !File.Exists( DateipfadEntschluesselt ) )
                {
                    // Reached when the streams completed without throwing but the output file is
                    // missing.
                    if( m_Log != null )
                        m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Hoch, string.Format( "      \t  Fehler beim Entschluesseln der Datei: {0}", DateipfadEntschluesselt ) );

                    return null;
                }

                // Returns the path of the plaintext file; the encrypted input stays on disk.
                return DateipfadEntschluesselt;
            }
            catch (System.Exception ex )
            {
                if( m_Log != null )
                    m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Hoch, string.Format( "      \t  Fehler beim Verschluesseln!\r\nAusnahme:\r\n\r\n{0}\r\n", ex.ToString() ) );

                return null;
            }
        }

        /// <summary>
        /// Reads the same header and ciphertext as DecryptFile, but returns the plaintext in memory
        /// instead of writing a file. It returns null on any failure.
        /// </summary>
        public MemoryStream DecryptStream( string einDateipfad )
        {
            try
            {
                // As in DecryptFile, only the settings are used; the key and IV come from the file
                // header.
                RijndaelManaged rmc = new RijndaelManaged();
                //durch diese Eigenschaften wird der Prozess der Verschlüsselung gesteuert
                rmc.KeySize = 256;
                //Länge des privaten Schlüssels in Bits

                rmc.BlockSize = 256;
                //Blockgröße!!!

                rmc.Mode = CipherMode.CBC;
                //Betriebsmod
                //Electronic Codebook (ECB), Cipher Blockchaining (CBC), Cipher-Feedback-Modus (CFB) oder einen Pufferüberlaufmodus (PFB).

                //keySize -IV ==> Länge in Bytes
                byte[] LengthRijndaelKeySize = new byte[4];
                byte[] LengthRijndaelIVSize = new byte[4];

                //Memorystream
                MemoryStream msEntschluesselt = new MemoryStream();


                // Header parsing below follows the same offsets and validity check as DecryptFile.
                using (FileStream fsIn = new FileStream( einDateipfad , FileMode.Open ))
                {
                    //Lesen der der verschlüsselten Datei

                    fsIn.Seek( 0, SeekOrigin.Begin );
                    fsIn.Seek( 0, SeekOrigin.Begin );
                    fsIn.Read( LengthRijndaelKeySize, 0, 3 );

                    fsIn.Seek( 4, SeekOrigin.Begin );
                    fsIn.Read( LengthRijndaelIVSize, 0, 3 );

                    int RijndaelKeySize = BitConverter.ToInt32( LengthRijndaelKeySize, 0 );
                    int RijndaelIVSize = BitConverter.ToInt32( LengthRijndaelIVSize, 0 );

                    // Same layout arithmetic as DecryptFile, for example 256 + 32 + 8 = 296.
                    int startPos = RijndaelKeySize + RijndaelIVSize + 8;
                    // The same header check as DecryptFile. The exception is caught below, logged,
                    // and the method returns null.
                    if( RijndaelKeySize <= 0 || RijndaelIVSize <= 0 || startPos > fsIn.Length )
                    {
                        throw new CryptographicException( "Ungueltiger Dateikopf der verschluesselten Datei." );
                    }
                    // der private Schlüssel von Rijndael verschlüsselt mit öffentlichen Key 
                    byte[] RijndaelKey = new byte[RijndaelKeySize];
                    // der private Ini-Vektor von Rijndael verschlüsselt unverschlüsselt
                    byte[] RijndaelIV = new byte[RijndaelIVSize];

                    //startPos 8 nach Beginn
                    fsIn.Seek( 8, SeekOrigin.Begin ); //lesen 
                    fsIn.Read( RijndaelKey, 0, RijndaelKeySize );
                    //Lesen der Dateikopf
                    //Reihenfolge:
                    //   RijndaelKeySize  RijndaelKeyVectorSize  encytedRijndaelKey     RijndaelIV    encryptedData

                    //startPos  4+RijndaelKeySize+8   neuer Start von zwischen der Datein gemerkter Rijndael-IV
                    fsIn.Seek( 8 + RijndaelKeySize, SeekOrigin.Begin ); //lesen 
                    fsIn.Read( RijndaelIV, 0, RijndaelIVSize );

                    // Rijdael Vector und Kex zugeordnet

                    //Entschlüsselung Rijndal RIV und Key in zwei variablen

                    byte[] DekodeteRijndaelKey = rsa.Decrypt( RijndaelKey, false );

                    // The key unwrapped with the RSA private key and the stored IV together build
                    // the decryptor.
                    ICryptoTransform ict_Decryptorjetzt = rmc.CreateDecryptor( DekodeteRijndaelKey, RijndaelIV );

                    //Schreiben  der  entschlüsselten Daten in den Speicher
                    using (MemoryStream msIn = new MemoryStream())
                    {
                        int data;

                        //buffer
                        int mx = rmc.BlockSize / 8; //32
                        byte[] bin = new byte[mx];

                        // start Datenbereich
                        fsIn.Seek( startPos, SeekOrigin.Begin ); //lesen vom geziehlt

                        // Decrypts into the temporary msIn; the plaintext is then copied into
                        // msEntschluesselt, the stream that is returned.
                        using (CryptoStream cs_decrypt = new CryptoStream( msIn, ict_Decryptorjetzt, CryptoStreamMode.Write ))
                        {
                            do
                            {
                                data = fsIn.Read( bin, 0, mx );  //Anzahl der gelesen Bytes
                                // Writes only the bytes actually read, ending when a read returns
                                // 0.
                                cs_decrypt.Write(bin, 0, data);
                            } while (data > 0);
                            //reinschreiben letzte rest
                            cs_decrypt.FlushFinalBlock();
                            // msIn must hold the final, unpadded block before it is rewound and
                            // copied.
                            msIn.Flush();

                            // Rewinding is needed because writing left msIn positioned at its end,
                            // and CopyTo reads from the current position.
                            msIn.Seek(0, SeekOrigin.Begin);
                            // CopyTo leaves msEntschluesselt positioned at its end. A caller must
                            // seek it to 0 before reading the plaintext.
                            msIn.CopyTo(msEntschluesselt);

                            cs_decrypt.Close();
                        }
                        msIn.Close();
                    }
                    fsIn.Close();
                }

                // The caller owns the returned stream and is responsible for disposing it.
                return msEntschluesselt;
            }
            catch (System.Exception ex)
            {
                if( m_Log != null )
                    m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Hoch, string.Format( "      \t  Fehler beim Entschluesseln des Streams!\r\nAusnahme:\r\n\r\n{0}\r\n", ex.ToString() ) );

                return null;
            }
        }




        #region(sonstige Methoden einer Verschlüsselung)
        /// <summary>
        /// Checks for the encrypted sibling, which is the name plus Endung. A path that already
        /// ends in Endung is checked as "x.syvelio.syvelio".
        /// </summary>
        public bool VerschluesselteDateiVorhanden( string einDateipfad )
        {
            // Only the name is checked. A file already ending in Endung is looked for with Endung
            // appended once more.
            FileInfo fi = new FileInfo( einDateipfad );

            // Existenz der verschlüsselten Datei prüfen
            if (System.IO.File.Exists( System.IO.Path.Combine( fi.DirectoryName , fi.Name + Endung ) ) )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks the name with every Endung removed. A path without Endung therefore checks for
        /// the file itself.
        /// </summary>
        public bool EntschluesselteDateiVorhanden( string einDateipfad )
        {
            FileInfo fi = new FileInfo( einDateipfad );

            // Existenz der entschlüsselten Datei prüfen
            if (System.IO.File.Exists( System.IO.Path.Combine( fi.DirectoryName , fi.Name.Replace( Endung, "" ) ) ) )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the path unchanged if its last extension is exactly Endung; otherwise it appends
        /// Endung, so "a.pdf" becomes "a.pdf.syvelio".
        /// </summary>
        public string GibVerschluesseltenDateinamen( string einDateipfad )
        {
            FileInfo fi = new FileInfo( einDateipfad );

            // The extension comparison is case-sensitive, so "x.SYVELIO" does not count as encrypted
            // and gets Endung appended.
            if( fi.Extension == Endung )
            {
                return einDateipfad;
            }
            else
            {
                return System.IO.Path.Combine( fi.DirectoryName, fi.Name + Endung );
            }
        }

        /// <summary>
        /// Inverse of GibVerschluesseltenDateinamen: "a.pdf.syvelio" becomes "a.pdf", while "a.pdf"
        /// comes back unchanged.
        /// </summary>
        public string GibEntschluesseltenDateinamen( string einDateipfad )
        {
            FileInfo fi = new FileInfo( einDateipfad );

            // Only names whose last extension is exactly Endung are changed; the comparison is
            // case-sensitive, as in GibVerschluesseltenDateinamen.
            if( fi.Extension != Endung )
            {
                return einDateipfad;
            }
            else
            {
                return System.IO.Path.Combine( fi.DirectoryName, fi.Name.Replace( Endung, "" ) );
            }
        }

        /// <summary>
        /// True if the path itself has Endung as its extension, or if a sibling with Endung
        /// appended exists on disk.
        /// </summary>
        public bool GibtEsVerschluesselteDatei( string einDateipfad )
        {
            FileInfo fi = new FileInfo( einDateipfad );

            if( fi.Extension == Endung )
            {
                return true;
            }
            else
            {
                if (VerschluesselteDateiVorhanden( einDateipfad ) )
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Decides by name alone, without opening the file. A renamed plain file with Endung counts
        /// as encrypted, and an encrypted file renamed without it does not.
        /// </summary>
        public bool IstVerschluesselt( string einDateipfad )
        {
            FileInfo fi = new FileInfo( einDateipfad );

            if( fi.Extension == Endung )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gives the extension the file has without Endung. For example "bericht.pdf.syvelio" gives
        /// ".pdf", and a name with no further extension gives "".
        /// </summary>
        public string GibDateiEndung( string einDateipfad )
        {
            // The path need not exist, because FileInfo only parses the name here.
            FileInfo fi = new FileInfo( einDateipfad );

            // Replace removes every occurrence of Endung before the extension is read, the same as
            // in DecryptFile.
            FileInfo fiDecodiert = new FileInfo(System.IO.Path.Combine(fi.DirectoryName, fi.Name.Replace(Endung, "")) );

            return fiDecodiert.Extension;
        }
        #endregion(sonstige Methoden einer Verschlüsselung)

        #endregion(Methoden zur Dateiverschlüsselung)

        #region(Methoden zum Verschlüsseln/Entschlüssen von einzelnen Dateien)
        /// <summary>
        /// Encrypts one file and deletes the original only after the encrypted copy exists. The
        /// result is true in every case, including a null path and a failed encryption, so failures
        /// show only in the log.
        /// </summary>
        public bool DateiVerschluesseln( string einDateipfad )
        {
            if( einDateipfad != null )
            {
                // A null result from EncryptFile means nothing was written or an exception
                // occurred, and the original is then kept.
                string DateipfadVerschluesselt = EncryptFile(einDateipfad);
                if (!string.IsNullOrWhiteSpace(DateipfadVerschluesselt))
                {
                    // Löschen der Original-Datei
                    if (System.IO.File.Exists(DateipfadVerschluesselt))
                    {
                        // The delete runs only after the encrypted file was confirmed, so the data
                        // is never left without a copy on disk. An exception here is not caught in
                        // this method.
                        File.Delete(einDateipfad);
                    }
                }
                else
                {
                    // The original file stays untouched when encryption fails.
                    if( m_Log != null )
                        m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Hoch, string.Format( "      \t  Fehler beim Erzeugen der verschluesselten Datei! Eingangsdatei {0}", einDateipfad ) );
                }
            }

            return true;
        }

        /// <summary>
        /// Decrypts one file and deletes the encrypted input once the plaintext file exists. Like
        /// DateiVerschluesseln, it returns true in every case.
        /// </summary>
        public bool DateiEntschluesseln( string einDateipfad )
        {
            if( einDateipfad != null )
            {
                // A null result from DecryptFile means decryption failed, and the encrypted file
                // is then kept.
                string DateipfadEntschluesselt = DecryptFile(einDateipfad);
                if (!string.IsNullOrWhiteSpace(DateipfadEntschluesselt))
                {
                    // Löschen der Original-Datei
                    if (System.IO.File.Exists(DateipfadEntschluesselt))
                    {
                        // Removes the encrypted file, which is the input here, only after the
                        // plaintext file was found.
                        File.Delete(einDateipfad);
                    }
                }
                else
                {
                    if( m_Log != null )
                        m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Hoch, string.Format( "      \t  Fehler beim Erzeugen der entschluesselten Datei! Eingangsdatei {0}", einDateipfad ) );
                }
            }

            return true;
        }
        #endregion(Methoden zum Verschlüsseln/Entschlüssen von einzelnen Dateien)

        #region(Methoden zum Verschlüsseln/Entschlüssen für ganzen Ordner)
        
        //Ordnerverschlüsselung:
        public bool OrdnerVerschluesseln(Boolean fgUnterordner)
        {
            // FolderBrowserDialog is a Windows Forms dialog, so this method has to be called on a
            // UI thread.
            FolderBrowserDialog ou = new FolderBrowserDialog();

            try
            {
                // Cancelling the dialog skips all work and still returns true.
                if (ou.ShowDialog() == DialogResult.OK )
                {
                    if( ou.SelectedPath != null )
                    {
                        DirectoryInfo di = new DirectoryInfo( ou.SelectedPath );
                        // "*.*" also matches files that already end in Endung; those are
                        // skipped in the loop below and stay as they are.
                        // One exception stops the whole run and returns false, and files done
                        // before it stay converted.
                        FileInfo[] fsi = di.GetFiles("*.*", fgUnterordner ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);

                        // Files are handled one at a time: each is encrypted, and its original is
                        // deleted only once its encrypted copy exists.
                        foreach (FileInfo ff in fsi)
                        {
                            if (IstVerschluesselt(ff.FullName))
                                continue;
                            // A file that fails to encrypt returns null, is skipped, and keeps its
                            // original; the loop continues with the next file.
                            string DateipfadVerschluesselt = EncryptFile(ff.FullName);
                            if (!string.IsNullOrWhiteSpace(DateipfadVerschluesselt))
                            {
                                if (System.IO.File.Exists(DateipfadVerschluesselt))
                                {
                                    // Runs only after the encrypted sibling was confirmed on disk.
                                    File.Delete(ff.FullName);
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex )
            {
                // Logs the selected folder, or an empty string if none, together with the
                // exception text.
                if( m_Log != null )
                    m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Hoch, string.Format( "      \t  Fehler beim Verschluesseln des Ordners '{0}'!\r\nAusnahme:\r\n\r\n{1}\r\n", (ou.SelectedPath != null ? ou.SelectedPath : ""), ex.ToString() ) );

                // False only when an exception escaped the loop; failures for single files inside
                // EncryptFile do not change the result.
                return false;
            }

            return true;
        }

        //Ordnerentschlüsselung
        public bool OrdnerEntschluesseln(bool fgUnterordner)
        {
            // Same flow as OrdnerVerschluesseln, in the decrypt direction.
            FolderBrowserDialog ou = new FolderBrowserDialog();

            try
            {
                if (ou.ShowDialog() == DialogResult.OK)
                {
                    if( ou.SelectedPath != null )
                    {
                        DirectoryInfo di = new DirectoryInfo( ou.SelectedPath );
                        // Searches only for names ending in Endung, optionally including
                        // subfolders, so plain files are never passed to DecryptFile.
                        FileInfo[] fsi = di.GetFiles( string.Format( "*{0}", Endung ), fgUnterordner ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly );

                        foreach (FileInfo ff in fsi)
                        {
                            // A file that fails to decrypt yields null, is skipped and stays
                            // encrypted, and the loop moves on.
                            string DateipfadEntschluesselt = DecryptFile(ff.FullName);
                            if (!string.IsNullOrWhiteSpace(DateipfadEntschluesselt))
                            {
                                if (System.IO.File.Exists(DateipfadEntschluesselt))
                                {
                                    // The encrypted file is removed only after its plaintext file
                                    // is confirmed.
                                    File.Delete(ff.FullName);
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex )
            {
                // Like the encrypt folder method, logs the folder and the exception, then reports
                // false.
                if( m_Log != null )
                    m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Hoch, string.Format( "      \t  Fehler beim Entschluesseln des Ordners '{0}'!\r\nAusnahme:\r\n\r\n{1}\r\n", (ou.SelectedPath != null ? ou.SelectedPath : ""), ex.ToString() ) );

                return false;
            }

            // True also when the dialog was cancelled or single files failed inside DecryptFile.
            return true;
        }
        #endregion(Methoden zum Verschlüsseln/Entschlüssen für ganzen Ordner)
    }
}
