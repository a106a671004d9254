namespace StringVerschluesselung
{
    /// <summary>
    /// Verschlüsselung von Dokumenten mit Kennung (Marker). Stand-in: verschlüsselt und entschlüsselt nichts,
    /// sondern gibt die Bytes unverändert zurück.
    /// </summary>
    public static class ByteVerschluesselung
    {
        public static byte[] EncryptMitMarker(this byte[] BytesEin)
        {
            return BytesEin;
        }

        public static byte[] DecryptMitMarker(this byte[] BytesEin)
        {
            return BytesEin;
        }
    }
}
