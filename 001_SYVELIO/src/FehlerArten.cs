/*
 * Declares nine single-bit error kinds that combine with OR, plus many alias names that map to
 * zero, to one of those bits, or to 511, the sum of all nine bits.
 */
using System;

namespace SYVELIO
{
    /// <summary>
    /// With [Flags], ToString lists the names of the bits set in a combined value.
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
        // Weitere Schreibweisen der Aufrufer: keine zu übergehenden Fehler ...
        Keine = None, keine_ = None, Nichts = None, Ok = None, Vorgabe = None, Meldung = None, KeineMeldung = None,
        Protokoll = None, NichtProtokollieren = None, ohneProtokoll = None, AlleProtokolliert = None, Anfrage = None,
        ProzessKritisch = None, Abbruch = None, Fehler = None, Warnung = None, Technisch = None, Laufzeit = None,
        Vollstaendig = None, Sgn = None, FA_Import = None, UPDATE = None,
        // ... oder die Fehler, die zur jeweiligen Anweisung gehören ...
        CREATE_TABLE = TabelleVorhanden, Tabellennamenverletzung = TabelleVorhanden, CREATE_INDEX = IndexVorhanden,
        Index_vorhanden = IndexVorhanden, DELETE_INDEX = IndexNichtVorhanden, INSERT = UniqueConstraintVerletzt,
        DELETE = DatensatzGeloescht, keine_Zeilen_betroffen = DatensatzGeloescht, _1InReferenz = KannTabelleWegenReferenzNichtLoeschen,
        // ... oder alle
        Ignorieren = 511, Alle = 511,
    }
}
