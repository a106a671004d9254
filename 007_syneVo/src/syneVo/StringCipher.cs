using System;
using System.Security.Cryptography;
using System.Text;

namespace syneVo
{
    /// <summary>
    /// Verschlüsselung der Zeichenketten, die syneVo mit den UDV-Apps austauscht (Inhalte der App-Datenbanken, Passwörter
    /// der App-Benutzer): AES-256 (CBC, PKCS7) über UTF-8, Ergebnis als Base64, mit einem für dieses Projekt erzeugten
    /// Schlüssel. Der Initialisierungsvektor ist fest, damit derselbe Text immer denselben Schlüsseltext ergibt: die
    /// Aufrufer suchen Parameter über ihren verschlüsselten Namen.
    /// </summary>
    public static class StringCipher
    {
        private static readonly byte[] Schluessel = Convert.FromBase64String("YumQiihbCQZwBNPfJKkJf72UGqGsuRvKH16P8uw10og=");
        private static readonly byte[] Vektor = Convert.FromBase64String("pUIT/AmJoHnwC8fXkFllOw==");

        public static string Encrypt(string text)
        {
            byte[] daten = Encoding.UTF8.GetBytes(text);
            using (Aes aes = Aes.Create())
            using (ICryptoTransform verschluesseler = aes.CreateEncryptor(Schluessel, Vektor))
            {
                return Convert.ToBase64String(verschluesseler.TransformFinalBlock(daten, 0, daten.Length));
            }
        }

        public static string Decrypt(string text)
        {
            byte[] daten = Convert.FromBase64String(text);
            using (Aes aes = Aes.Create())
            using (ICryptoTransform entschluesseler = aes.CreateDecryptor(Schluessel, Vektor))
            {
                return Encoding.UTF8.GetString(entschluesseler.TransformFinalBlock(daten, 0, daten.Length));
            }
        }
    }
}
