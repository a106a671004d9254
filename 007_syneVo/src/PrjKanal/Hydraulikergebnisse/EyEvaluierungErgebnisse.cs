/*
 * Plain records for imported hydraulic calculation results: one record holds general data on the
 * calculation run, the others hold results per shaft and per pipe section. Nullable fields allow a
 * value to be absent instead of defaulting to zero. As records, two instances with equal field
 * values compare equal.
 */
using System;
using syneVo;
using SYVELIO;

namespace PrjKanal.Hydraulikergebnisse
{
    internal record EyFormatAllgemeines
    {
        public DateTime Berechnungsdatum;
        public string Berechnungsmodell;
        public string Ingenieurbuero;
        public string Rechenlaufkennzeichnung;
        public int? ArtBemessungsregen;
        public int? Berechnungsverfahren;
    }

    /// <summary>
    /// Schachtbezeichnung and WasserstandMaximal are not nullable, so a missing maximum water level
    /// reads as 0.
    /// </summary>
    internal record EySchachthydraulik
    {
        public string Schachtbezeichnung;
        public float WasserstandMaximal;
        public int? Auslastungskennziffer;
        public float? Ueberstauhaeufigkeit;
        public string Bemerkungen;
    }

    /// <summary>
    /// Names ending in InM3ProS are flows in m³/s and those ending in InMProS are velocities in
    /// m/s; the other fields carry no unit in the code.
    /// </summary>
    internal record EyHaltungshydraulik
    {
        public string Haltungsbezeichnung;
        public float? Rauhigkeitsbeiwert;
        public float? VollfuellungsleistungInM3ProS;
        public float? VollfuellungsgeschwindigkeitInMProS;
        public float? TrockenwetterabflussInM3ProS;
        public float? TrockenwettergeschwindigkeitInMProS;
        public float? WasserstandTrockenwetterOben;
        public float? WasserstandTrockenwetterUnten;
        public float? BerechneterAbflussMaximalInM3ProS;
        public float? BerechneteGeschwindigkeitMaximalInMProS;
        public float? WasserstandObenMaximal;
        public float? WasserstandUntenMaximal;
        public float? Auslastungsgrad;
        public int? Auslastungskennziffer;
        public int? HaltungsklasseAutomatisch;
        public int? HaltungsklasseManuell;
        public float? RegenUeberstauhaeufigkeit;
        public int? ArtRegenUeberstauhaeufigkeit;
    }
}
