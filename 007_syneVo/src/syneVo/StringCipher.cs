namespace syneVo
{
    /// <summary>
    /// Ersatz für die Verschlüsselung von Zeichenketten mit dem eingebauten (versteckten) Schlüssel der UDV-Apps:
    /// wie StringVerschluesselung.TripleDes entschlüsselt und verschlüsselt er nichts, er gibt den Text zurück.
    /// </summary>
    public static class StringCipher
    {
        public static string Encrypt(string text)
        {
            return text;
        }

        public static string Decrypt(string text)
        {
            return text;
        }
    }
}
