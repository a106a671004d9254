using System;
using System.Security.Cryptography;

namespace SYVELIO
{
    /// <summary>
    /// Gesalzener Hash eines Kennworts zum Ablegen in der Benutzerverwaltung (Base64 des Ergebnisses):
    /// PBKDF2 mit HMAC-SHA1, 1000 Runden, 16 Byte Salz, 32 Byte Schlüssel; Aufbau 0x00 | Salz | Schlüssel
    /// (das Format von ASP.NET Identity, Version 2).
    /// </summary>
    public class PasswortHash
    {
        private const int SalzLaenge = 16;
        private const int SchluesselLaenge = 32;
        private const int Runden = 1000;

        private readonly byte[] _hash;

        public PasswortHash(string passwort)
        {
            if (passwort == null)
            {
                throw new ArgumentNullException(nameof(passwort));
            }
            using (var pbkdf2 = new Rfc2898DeriveBytes(passwort, SalzLaenge, Runden))
            {
                byte[] salz = pbkdf2.Salt;
                byte[] schluessel = pbkdf2.GetBytes(SchluesselLaenge);
                _hash = new byte[1 + SalzLaenge + SchluesselLaenge];
                Buffer.BlockCopy(salz, 0, _hash, 1, SalzLaenge);
                Buffer.BlockCopy(schluessel, 0, _hash, 1 + SalzLaenge, SchluesselLaenge);
            }
        }

        public byte[] ToArray()
        {
            return (byte[])_hash.Clone();
        }
    }
}
