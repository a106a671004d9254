using System;

namespace SYVELIO
{
    /// <summary>
    /// Flags, so several database error kinds can be combined in one value. Each new value needs
    /// its own power of two.
    /// </summary>
    [Flags]
    public enum FehlerArten : int
    {
        None = 0,
        TabelleVorhanden = 1,
        TabelleNichtVorhanden = 2,
        IndexVorhanden = 4,
        IndexNichtVorhanden = 8,
        UniqueConstraintVerletzt = 16,
        DatensatzGeloescht = 32,
        SpalteBereitsVorhanden = 64,
        ConstraintBereitsVorhanden = 128,
        KannTabelleWegenReferenzNichtLoeschen = 256,
    }
}
