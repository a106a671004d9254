/*
 * Declares the Stationspruefung record as 640 public string fields and nothing else, nested in
 * StromStationenUpdate. Nothing in the declaration validates, parses or computes anything, so
 * values are set and read only by direct field access from other code. The fields are grouped by
 * name prefix: test and station header data, 26 numbered TRAFO slots, one MSA block with ten
 * F-slots, two NSA blocks, 26 LS slots, and seven MAENGEL groups. Repeated groups are spelled out
 * as numbered fields rather than arrays, so each slot must be addressed by its exact name.
 */
using System.Windows.Forms;

namespace WelteVio
{
    public partial class StromStationenUpdate
    {
        public partial class Stationspruefung
        {
            /// <summary>
            /// Held as a string, not a System.Guid, so no format is enforced. Comparing two values
            /// with == is ordinal and case-sensitive: a value with upper-case hex digits and the
            /// same value with lower-case digits compare unequal. Like every field here, it reads
            /// as null until something assigns it, not as an empty string.
            /// </summary>
            public string ID_GUID;
            /// <summary>
            /// Plain string value; the record holds no reference to any station object, only this
            /// value.
            /// </summary>
            public string ID_STATION;
            /// <summary>
            /// The three PRUEFUNG fields come first after the two identifiers and are the only
            /// fields with that prefix.
            /// </summary>
            public string PRUEFUNG_PRUEFER;
            /// <summary>
            /// Stored as text, not DateTime, so the record neither checks nor normalises the date
            /// format; whatever string the assigning code supplies is kept as is, and sorting these
            /// strings orders them by characters, not by date.
            /// </summary>
            public string PRUEFUNG_DATUM;
            public string PRUEFUNG_ART;
            /// <summary>
            /// Start of the STATION fields, which describe the station as a whole and are not
            /// numbered.
            /// </summary>
            public string STATION_ART;
            public string STATION_TYP;
            /// <summary>
            /// Each field ending in _SONST sits directly after the field that shares its stem (here
            /// STATION_TYP), the same layout used for STATION_ZUGANG, the ISOLIERMED fields and
            /// MSA_01_LSSCHALTER.
            /// </summary>
            public string STATION_TYP_SONST;
            public string STATION_HERSTELLNR;
            public string STATION_KOMPENSATION;
            /// <summary>
            /// Held as a string like every other field here, so the record fixes no representation
            /// for yes/no answers; the assigning code decides what text is stored.
            /// </summary>
            public string STATION_TETRAFUNK;
            public string STATION_BATTERIEANLAGE;
            public string STATION_ZUGANG;
            public string STATION_ZUGANG_SONST;
            /// <summary>
            /// First of 26 TRAFO slots, numbered 01 to 26 with two-digit padding, each with the
            /// same nine suffixes in the same order, 234 fields in all. A slot field's name can be
            /// built from its number: "TRAFO_" + n.ToString("00") + "_NR" with n = 7 gives
            /// "TRAFO_07_NR". Type.GetProperties returns none of these members because they are
            /// fields, so reflection-based access needs GetField or GetFields.
            /// </summary>
            public string TRAFO_01_NR;
            public string TRAFO_01_HERSTELLER;
            /// <summary>
            /// Year kept as text; no range or digit count is checked, so "" and null are both
            /// possible for a slot that was never filled.
            /// </summary>
            public string TRAFO_01_BAUJAHR;
            public string TRAFO_01_SERIENNR;
            /// <summary>
            /// Numeric-looking but stored as a string, so any conversion to a number must choose a
            /// culture: double.Parse("4,5", CultureInfo.InvariantCulture) yields 45, because the
            /// invariant culture treats the comma as a group separator, while a de-DE culture
            /// yields 4.5.
            /// </summary>
            public string TRAFO_01_UK_PROZENT;
            /// <summary>
            /// Same text storage as UK_PROZENT; the field itself carries no unit conversion or
            /// range check.
            /// </summary>
            public string TRAFO_01_LEISTUNG_KVA;
            public string TRAFO_01_ISOLIERMED;
            /// <summary>
            /// Paired with TRAFO_01_ISOLIERMED above it, following the _SONST layout; the record
            /// does not tie the two together, so either can be set without the other.
            /// </summary>
            public string TRAFO_01_ISOLIERMED_SONST;
            /// <summary>
            /// Last of the nine fields in each TRAFO slot; the next line starts slot 02 with NR
            /// again.
            /// </summary>
            public string TRAFO_01_OELAUFFANGWANNE;
            /// <summary>
            /// Slot 02 repeats slot 01's suffixes exactly; a change to the set of slot fields has
            /// to be repeated in all 26 slots to keep name-built access working for every number.
            /// </summary>
            public string TRAFO_02_NR;
            public string TRAFO_02_HERSTELLER;
            public string TRAFO_02_BAUJAHR;
            public string TRAFO_02_SERIENNR;
            public string TRAFO_02_UK_PROZENT;
            public string TRAFO_02_LEISTUNG_KVA;
            public string TRAFO_02_ISOLIERMED;
            public string TRAFO_02_ISOLIERMED_SONST;
            public string TRAFO_02_OELAUFFANGWANNE;
            public string TRAFO_03_NR;
            public string TRAFO_03_HERSTELLER;
            public string TRAFO_03_BAUJAHR;
            public string TRAFO_03_SERIENNR;
            public string TRAFO_03_UK_PROZENT;
            public string TRAFO_03_LEISTUNG_KVA;
            public string TRAFO_03_ISOLIERMED;
            public string TRAFO_03_ISOLIERMED_SONST;
            public string TRAFO_03_OELAUFFANGWANNE;
            public string TRAFO_04_NR;
            public string TRAFO_04_HERSTELLER;
            public string TRAFO_04_BAUJAHR;
            public string TRAFO_04_SERIENNR;
            public string TRAFO_04_UK_PROZENT;
            public string TRAFO_04_LEISTUNG_KVA;
            public string TRAFO_04_ISOLIERMED;
            public string TRAFO_04_ISOLIERMED_SONST;
            public string TRAFO_04_OELAUFFANGWANNE;
            public string TRAFO_05_NR;
            public string TRAFO_05_HERSTELLER;
            public string TRAFO_05_BAUJAHR;
            public string TRAFO_05_SERIENNR;
            public string TRAFO_05_UK_PROZENT;
            public string TRAFO_05_LEISTUNG_KVA;
            public string TRAFO_05_ISOLIERMED;
            public string TRAFO_05_ISOLIERMED_SONST;
            public string TRAFO_05_OELAUFFANGWANNE;
            public string TRAFO_06_NR;
            public string TRAFO_06_HERSTELLER;
            public string TRAFO_06_BAUJAHR;
            public string TRAFO_06_SERIENNR;
            public string TRAFO_06_UK_PROZENT;
            public string TRAFO_06_LEISTUNG_KVA;
            public string TRAFO_06_ISOLIERMED;
            public string TRAFO_06_ISOLIERMED_SONST;
            public string TRAFO_06_OELAUFFANGWANNE;
            public string TRAFO_07_NR;
            public string TRAFO_07_HERSTELLER;
            public string TRAFO_07_BAUJAHR;
            public string TRAFO_07_SERIENNR;
            public string TRAFO_07_UK_PROZENT;
            public string TRAFO_07_LEISTUNG_KVA;
            public string TRAFO_07_ISOLIERMED;
            public string TRAFO_07_ISOLIERMED_SONST;
            public string TRAFO_07_OELAUFFANGWANNE;
            public string TRAFO_08_NR;
            public string TRAFO_08_HERSTELLER;
            public string TRAFO_08_BAUJAHR;
            public string TRAFO_08_SERIENNR;
            public string TRAFO_08_UK_PROZENT;
            public string TRAFO_08_LEISTUNG_KVA;
            public string TRAFO_08_ISOLIERMED;
            public string TRAFO_08_ISOLIERMED_SONST;
            public string TRAFO_08_OELAUFFANGWANNE;
            public string TRAFO_09_NR;
            public string TRAFO_09_HERSTELLER;
            public string TRAFO_09_BAUJAHR;
            public string TRAFO_09_SERIENNR;
            public string TRAFO_09_UK_PROZENT;
            public string TRAFO_09_LEISTUNG_KVA;
            public string TRAFO_09_ISOLIERMED;
            public string TRAFO_09_ISOLIERMED_SONST;
            public string TRAFO_09_OELAUFFANGWANNE;
            public string TRAFO_10_NR;
            public string TRAFO_10_HERSTELLER;
            public string TRAFO_10_BAUJAHR;
            public string TRAFO_10_SERIENNR;
            public string TRAFO_10_UK_PROZENT;
            public string TRAFO_10_LEISTUNG_KVA;
            public string TRAFO_10_ISOLIERMED;
            public string TRAFO_10_ISOLIERMED_SONST;
            public string TRAFO_10_OELAUFFANGWANNE;
            public string TRAFO_11_NR;
            public string TRAFO_11_HERSTELLER;
            public string TRAFO_11_BAUJAHR;
            public string TRAFO_11_SERIENNR;
            public string TRAFO_11_UK_PROZENT;
            public string TRAFO_11_LEISTUNG_KVA;
            public string TRAFO_11_ISOLIERMED;
            public string TRAFO_11_ISOLIERMED_SONST;
            public string TRAFO_11_OELAUFFANGWANNE;
            public string TRAFO_12_NR;
            public string TRAFO_12_HERSTELLER;
            public string TRAFO_12_BAUJAHR;
            public string TRAFO_12_SERIENNR;
            public string TRAFO_12_UK_PROZENT;
            public string TRAFO_12_LEISTUNG_KVA;
            public string TRAFO_12_ISOLIERMED;
            public string TRAFO_12_ISOLIERMED_SONST;
            public string TRAFO_12_OELAUFFANGWANNE;
            /// <summary>
            /// Slot 13 sits midway through the TRAFO block; numbering has no gaps between 01 and
            /// 26.
            /// </summary>
            public string TRAFO_13_NR;
            public string TRAFO_13_HERSTELLER;
            public string TRAFO_13_BAUJAHR;
            public string TRAFO_13_SERIENNR;
            public string TRAFO_13_UK_PROZENT;
            public string TRAFO_13_LEISTUNG_KVA;
            public string TRAFO_13_ISOLIERMED;
            public string TRAFO_13_ISOLIERMED_SONST;
            public string TRAFO_13_OELAUFFANGWANNE;
            public string TRAFO_14_NR;
            public string TRAFO_14_HERSTELLER;
            public string TRAFO_14_BAUJAHR;
            public string TRAFO_14_SERIENNR;
            public string TRAFO_14_UK_PROZENT;
            public string TRAFO_14_LEISTUNG_KVA;
            public string TRAFO_14_ISOLIERMED;
            public string TRAFO_14_ISOLIERMED_SONST;
            public string TRAFO_14_OELAUFFANGWANNE;
            public string TRAFO_15_NR;
            public string TRAFO_15_HERSTELLER;
            public string TRAFO_15_BAUJAHR;
            public string TRAFO_15_SERIENNR;
            public string TRAFO_15_UK_PROZENT;
            public string TRAFO_15_LEISTUNG_KVA;
            public string TRAFO_15_ISOLIERMED;
            public string TRAFO_15_ISOLIERMED_SONST;
            public string TRAFO_15_OELAUFFANGWANNE;
            public string TRAFO_16_NR;
            public string TRAFO_16_HERSTELLER;
            public string TRAFO_16_BAUJAHR;
            public string TRAFO_16_SERIENNR;
            public string TRAFO_16_UK_PROZENT;
            public string TRAFO_16_LEISTUNG_KVA;
            public string TRAFO_16_ISOLIERMED;
            public string TRAFO_16_ISOLIERMED_SONST;
            public string TRAFO_16_OELAUFFANGWANNE;
            public string TRAFO_17_NR;
            public string TRAFO_17_HERSTELLER;
            public string TRAFO_17_BAUJAHR;
            public string TRAFO_17_SERIENNR;
            public string TRAFO_17_UK_PROZENT;
            public string TRAFO_17_LEISTUNG_KVA;
            public string TRAFO_17_ISOLIERMED;
            public string TRAFO_17_ISOLIERMED_SONST;
            public string TRAFO_17_OELAUFFANGWANNE;
            public string TRAFO_18_NR;
            public string TRAFO_18_HERSTELLER;
            public string TRAFO_18_BAUJAHR;
            public string TRAFO_18_SERIENNR;
            public string TRAFO_18_UK_PROZENT;
            public string TRAFO_18_LEISTUNG_KVA;
            public string TRAFO_18_ISOLIERMED;
            public string TRAFO_18_ISOLIERMED_SONST;
            public string TRAFO_18_OELAUFFANGWANNE;
            public string TRAFO_19_NR;
            public string TRAFO_19_HERSTELLER;
            public string TRAFO_19_BAUJAHR;
            public string TRAFO_19_SERIENNR;
            public string TRAFO_19_UK_PROZENT;
            public string TRAFO_19_LEISTUNG_KVA;
            public string TRAFO_19_ISOLIERMED;
            public string TRAFO_19_ISOLIERMED_SONST;
            public string TRAFO_19_OELAUFFANGWANNE;
            public string TRAFO_20_NR;
            public string TRAFO_20_HERSTELLER;
            public string TRAFO_20_BAUJAHR;
            public string TRAFO_20_SERIENNR;
            public string TRAFO_20_UK_PROZENT;
            public string TRAFO_20_LEISTUNG_KVA;
            public string TRAFO_20_ISOLIERMED;
            public string TRAFO_20_ISOLIERMED_SONST;
            public string TRAFO_20_OELAUFFANGWANNE;
            public string TRAFO_21_NR;
            public string TRAFO_21_HERSTELLER;
            public string TRAFO_21_BAUJAHR;
            public string TRAFO_21_SERIENNR;
            public string TRAFO_21_UK_PROZENT;
            public string TRAFO_21_LEISTUNG_KVA;
            public string TRAFO_21_ISOLIERMED;
            public string TRAFO_21_ISOLIERMED_SONST;
            public string TRAFO_21_OELAUFFANGWANNE;
            public string TRAFO_22_NR;
            public string TRAFO_22_HERSTELLER;
            public string TRAFO_22_BAUJAHR;
            public string TRAFO_22_SERIENNR;
            public string TRAFO_22_UK_PROZENT;
            public string TRAFO_22_LEISTUNG_KVA;
            public string TRAFO_22_ISOLIERMED;
            public string TRAFO_22_ISOLIERMED_SONST;
            public string TRAFO_22_OELAUFFANGWANNE;
            public string TRAFO_23_NR;
            public string TRAFO_23_HERSTELLER;
            public string TRAFO_23_BAUJAHR;
            public string TRAFO_23_SERIENNR;
            public string TRAFO_23_UK_PROZENT;
            public string TRAFO_23_LEISTUNG_KVA;
            public string TRAFO_23_ISOLIERMED;
            public string TRAFO_23_ISOLIERMED_SONST;
            public string TRAFO_23_OELAUFFANGWANNE;
            public string TRAFO_24_NR;
            public string TRAFO_24_HERSTELLER;
            public string TRAFO_24_BAUJAHR;
            public string TRAFO_24_SERIENNR;
            public string TRAFO_24_UK_PROZENT;
            public string TRAFO_24_LEISTUNG_KVA;
            public string TRAFO_24_ISOLIERMED;
            public string TRAFO_24_ISOLIERMED_SONST;
            public string TRAFO_24_OELAUFFANGWANNE;
            public string TRAFO_25_NR;
            public string TRAFO_25_HERSTELLER;
            public string TRAFO_25_BAUJAHR;
            public string TRAFO_25_SERIENNR;
            public string TRAFO_25_UK_PROZENT;
            public string TRAFO_25_LEISTUNG_KVA;
            public string TRAFO_25_ISOLIERMED;
            public string TRAFO_25_ISOLIERMED_SONST;
            public string TRAFO_25_OELAUFFANGWANNE;
            /// <summary>
            /// Slot 26 is the highest TRAFO number; a name built for slot 27 matches no field, so
            /// GetField returns null for it.
            /// </summary>
            public string TRAFO_26_NR;
            public string TRAFO_26_HERSTELLER;
            public string TRAFO_26_BAUJAHR;
            public string TRAFO_26_SERIENNR;
            public string TRAFO_26_UK_PROZENT;
            public string TRAFO_26_LEISTUNG_KVA;
            public string TRAFO_26_ISOLIERMED;
            public string TRAFO_26_ISOLIERMED_SONST;
            public string TRAFO_26_OELAUFFANGWANNE;
            /// <summary>
            /// Only one MSA block exists (MSA_01). Its first seven fields describe the block as a
            /// whole; the numbered F-slots follow.
            /// </summary>
            public string MSA_01_HERSTELLER;
            public string MSA_01_BAUJAHR;
            public string MSA_01_SERIENNR;
            public string MSA_01_ISOLIERMED;
            public string MSA_01_ISOLIERMED_SONST;
            /// <summary>
            /// Paired with MSA_01_LSSCHALTER_SONST on the next line, the only _SONST pair inside
            /// the MSA block.
            /// </summary>
            public string MSA_01_LSSCHALTER;
            public string MSA_01_LSSCHALTER_SONST;
            /// <summary>
            /// First of ten F-slots, F01 to F10, each with the same eight suffixes in the same
            /// order, 80 fields in all. The slot number sits between the block prefix and the
            /// suffix: "MSA_01_F" + n.ToString("00") + "_MESSFELD" with n = 3 gives
            /// "MSA_01_F03_MESSFELD".
            /// </summary>
            public string MSA_01_F01_SCHALTER_ART;
            public string MSA_01_F01_SCHALTER_BZUSTAND;
            public string MSA_01_F01_ERDUNGSSCHALTER;
            /// <summary>
            /// Text, not a number or flag, like every field in the F-slots.
            /// </summary>
            public string MSA_01_F01_KURZSCHL_ANZ;
            public string MSA_01_F01_FERNUEBERTRAGEN;
            public string MSA_01_F01_SPANNUNGSANZ;
            public string MSA_01_F01_MESSFELD;
            /// <summary>
            /// BEZEICHNUNG closes each F-slot; the following line starts the next slot with
            /// SCHALTER_ART.
            /// </summary>
            public string MSA_01_F01_BEZEICHNUNG;
            public string MSA_01_F02_SCHALTER_ART;
            public string MSA_01_F02_SCHALTER_BZUSTAND;
            public string MSA_01_F02_ERDUNGSSCHALTER;
            public string MSA_01_F02_KURZSCHL_ANZ;
            public string MSA_01_F02_FERNUEBERTRAGEN;
            public string MSA_01_F02_SPANNUNGSANZ;
            public string MSA_01_F02_MESSFELD;
            public string MSA_01_F02_BEZEICHNUNG;
            public string MSA_01_F03_SCHALTER_ART;
            public string MSA_01_F03_SCHALTER_BZUSTAND;
            public string MSA_01_F03_ERDUNGSSCHALTER;
            public string MSA_01_F03_KURZSCHL_ANZ;
            public string MSA_01_F03_FERNUEBERTRAGEN;
            public string MSA_01_F03_SPANNUNGSANZ;
            public string MSA_01_F03_MESSFELD;
            public string MSA_01_F03_BEZEICHNUNG;
            public string MSA_01_F04_SCHALTER_ART;
            public string MSA_01_F04_SCHALTER_BZUSTAND;
            public string MSA_01_F04_ERDUNGSSCHALTER;
            public string MSA_01_F04_KURZSCHL_ANZ;
            public string MSA_01_F04_FERNUEBERTRAGEN;
            public string MSA_01_F04_SPANNUNGSANZ;
            public string MSA_01_F04_MESSFELD;
            public string MSA_01_F04_BEZEICHNUNG;
            public string MSA_01_F05_SCHALTER_ART;
            public string MSA_01_F05_SCHALTER_BZUSTAND;
            public string MSA_01_F05_ERDUNGSSCHALTER;
            public string MSA_01_F05_KURZSCHL_ANZ;
            public string MSA_01_F05_FERNUEBERTRAGEN;
            public string MSA_01_F05_SPANNUNGSANZ;
            public string MSA_01_F05_MESSFELD;
            public string MSA_01_F05_BEZEICHNUNG;
            public string MSA_01_F06_SCHALTER_ART;
            public string MSA_01_F06_SCHALTER_BZUSTAND;
            public string MSA_01_F06_ERDUNGSSCHALTER;
            public string MSA_01_F06_KURZSCHL_ANZ;
            public string MSA_01_F06_FERNUEBERTRAGEN;
            public string MSA_01_F06_SPANNUNGSANZ;
            public string MSA_01_F06_MESSFELD;
            public string MSA_01_F06_BEZEICHNUNG;
            public string MSA_01_F07_SCHALTER_ART;
            public string MSA_01_F07_SCHALTER_BZUSTAND;
            public string MSA_01_F07_ERDUNGSSCHALTER;
            public string MSA_01_F07_KURZSCHL_ANZ;
            public string MSA_01_F07_FERNUEBERTRAGEN;
            public string MSA_01_F07_SPANNUNGSANZ;
            public string MSA_01_F07_MESSFELD;
            public string MSA_01_F07_BEZEICHNUNG;
            public string MSA_01_F08_SCHALTER_ART;
            public string MSA_01_F08_SCHALTER_BZUSTAND;
            public string MSA_01_F08_ERDUNGSSCHALTER;
            public string MSA_01_F08_KURZSCHL_ANZ;
            public string MSA_01_F08_FERNUEBERTRAGEN;
            public string MSA_01_F08_SPANNUNGSANZ;
            public string MSA_01_F08_MESSFELD;
            public string MSA_01_F08_BEZEICHNUNG;
            public string MSA_01_F09_SCHALTER_ART;
            public string MSA_01_F09_SCHALTER_BZUSTAND;
            public string MSA_01_F09_ERDUNGSSCHALTER;
            public string MSA_01_F09_KURZSCHL_ANZ;
            public string MSA_01_F09_FERNUEBERTRAGEN;
            public string MSA_01_F09_SPANNUNGSANZ;
            public string MSA_01_F09_MESSFELD;
            public string MSA_01_F09_BEZEICHNUNG;
            /// <summary>
            /// F10 is the last F-slot; no F11 field exists, so a loop building names must stop at
            /// 10.
            /// </summary>
            public string MSA_01_F10_SCHALTER_ART;
            public string MSA_01_F10_SCHALTER_BZUSTAND;
            public string MSA_01_F10_ERDUNGSSCHALTER;
            public string MSA_01_F10_KURZSCHL_ANZ;
            public string MSA_01_F10_FERNUEBERTRAGEN;
            public string MSA_01_F10_SPANNUNGSANZ;
            public string MSA_01_F10_MESSFELD;
            public string MSA_01_F10_BEZEICHNUNG;
            /// <summary>
            /// NSA_01 has eight fields; NSA_02 below repeats only the first six suffixes in the
            /// same order.
            /// </summary>
            public string NSA_01_TYP;
            public string NSA_01_HERSTELLER;
            public string NSA_01_BAUJAHR;
            public string NSA_01_SERIENNR;
            public string NSA_01_ABGAENGE;
            public string NSA_01_KUPPLUNGSFELD;
            /// <summary>
            /// The two SAMMELSCHIENE fields exist only for NSA_01; code that treats both NSA blocks
            /// through one loop over suffixes has to skip these two for NSA_02.
            /// </summary>
            public string NSA_01_SAMMELSCHIENE;
            public string NSA_01_SAMMELSCHIENE_ABGAENGE;
            /// <summary>
            /// NSA_02 runs from TYP to KUPPLUNGSFELD, six fields, and ends without the
            /// SAMMELSCHIENE pair.
            /// </summary>
            public string NSA_02_TYP;
            public string NSA_02_HERSTELLER;
            public string NSA_02_BAUJAHR;
            public string NSA_02_SERIENNR;
            public string NSA_02_ABGAENGE;
            public string NSA_02_KUPPLUNGSFELD;
            /// <summary>
            /// First of 26 LS slots, numbered 01 to 26 like the TRAFO slots, each with four fields
            /// in the order VORHANDEN, HERSTELLER, TYP, EINSTELLWERT, 104 fields in all. Nothing in
            /// the record links VORHANDEN to the other three, so they can be filled whatever
            /// VORHANDEN holds.
            /// </summary>
            public string LS_01_VORHANDEN;
            public string LS_01_HERSTELLER;
            public string LS_01_TYP;
            /// <summary>
            /// Setting value stored as text; like the TRAFO numbers, any numeric use depends on the
            /// culture chosen for parsing.
            /// </summary>
            public string LS_01_EINSTELLWERT;
            public string LS_02_VORHANDEN;
            public string LS_02_HERSTELLER;
            public string LS_02_TYP;
            public string LS_02_EINSTELLWERT;
            public string LS_03_VORHANDEN;
            public string LS_03_HERSTELLER;
            public string LS_03_TYP;
            public string LS_03_EINSTELLWERT;
            public string LS_04_VORHANDEN;
            public string LS_04_HERSTELLER;
            public string LS_04_TYP;
            public string LS_04_EINSTELLWERT;
            public string LS_05_VORHANDEN;
            public string LS_05_HERSTELLER;
            public string LS_05_TYP;
            public string LS_05_EINSTELLWERT;
            public string LS_06_VORHANDEN;
            public string LS_06_HERSTELLER;
            public string LS_06_TYP;
            public string LS_06_EINSTELLWERT;
            public string LS_07_VORHANDEN;
            public string LS_07_HERSTELLER;
            public string LS_07_TYP;
            public string LS_07_EINSTELLWERT;
            public string LS_08_VORHANDEN;
            public string LS_08_HERSTELLER;
            public string LS_08_TYP;
            public string LS_08_EINSTELLWERT;
            public string LS_09_VORHANDEN;
            public string LS_09_HERSTELLER;
            public string LS_09_TYP;
            public string LS_09_EINSTELLWERT;
            public string LS_10_VORHANDEN;
            public string LS_10_HERSTELLER;
            public string LS_10_TYP;
            public string LS_10_EINSTELLWERT;
            public string LS_11_VORHANDEN;
            public string LS_11_HERSTELLER;
            public string LS_11_TYP;
            public string LS_11_EINSTELLWERT;
            public string LS_12_VORHANDEN;
            public string LS_12_HERSTELLER;
            public string LS_12_TYP;
            public string LS_12_EINSTELLWERT;
            public string LS_13_VORHANDEN;
            public string LS_13_HERSTELLER;
            public string LS_13_TYP;
            public string LS_13_EINSTELLWERT;
            /// <summary>
            /// Slot 14 follows the same four-field pattern; every LS slot from 01 to 26 has all
            /// four suffixes.
            /// </summary>
            public string LS_14_VORHANDEN;
            public string LS_14_HERSTELLER;
            public string LS_14_TYP;
            public string LS_14_EINSTELLWERT;
            public string LS_15_VORHANDEN;
            public string LS_15_HERSTELLER;
            public string LS_15_TYP;
            public string LS_15_EINSTELLWERT;
            public string LS_16_VORHANDEN;
            public string LS_16_HERSTELLER;
            public string LS_16_TYP;
            public string LS_16_EINSTELLWERT;
            public string LS_17_VORHANDEN;
            public string LS_17_HERSTELLER;
            public string LS_17_TYP;
            public string LS_17_EINSTELLWERT;
            public string LS_18_VORHANDEN;
            public string LS_18_HERSTELLER;
            public string LS_18_TYP;
            public string LS_18_EINSTELLWERT;
            public string LS_19_VORHANDEN;
            public string LS_19_HERSTELLER;
            public string LS_19_TYP;
            public string LS_19_EINSTELLWERT;
            public string LS_20_VORHANDEN;
            public string LS_20_HERSTELLER;
            public string LS_20_TYP;
            public string LS_20_EINSTELLWERT;
            public string LS_21_VORHANDEN;
            public string LS_21_HERSTELLER;
            public string LS_21_TYP;
            public string LS_21_EINSTELLWERT;
            public string LS_22_VORHANDEN;
            public string LS_22_HERSTELLER;
            public string LS_22_TYP;
            public string LS_22_EINSTELLWERT;
            public string LS_23_VORHANDEN;
            public string LS_23_HERSTELLER;
            public string LS_23_TYP;
            public string LS_23_EINSTELLWERT;
            public string LS_24_VORHANDEN;
            public string LS_24_HERSTELLER;
            public string LS_24_TYP;
            public string LS_24_EINSTELLWERT;
            public string LS_25_VORHANDEN;
            public string LS_25_HERSTELLER;
            public string LS_25_TYP;
            public string LS_25_EINSTELLWERT;
            /// <summary>
            /// LS_26 is the last LS slot; the MAENGEL fields follow.
            /// </summary>
            public string LS_26_VORHANDEN;
            public string LS_26_HERSTELLER;
            public string LS_26_TYP;
            public string LS_26_EINSTELLWERT;
            /// <summary>
            /// Start of seven MAENGEL groups: TUEREN with 13 entries, GEB 9, MS 14, TRAFO 8, NS 8,
            /// DOKU 4 and TEST 4. Each entry is a triple of the entry field, _BEHEBUNG_VON and
            /// _BEHEBUNG_BIS, and each group ends with a single unnumbered _BEMERKUNGEN field.
            /// </summary>
            public string MAENGEL_TUEREN_01;
            /// <summary>
            /// VON and BIS are independent strings; the record does not check that both are set or
            /// that one comes before the other.
            /// </summary>
            public string MAENGEL_TUEREN_01_BEHEBUNG_VON;
            public string MAENGEL_TUEREN_01_BEHEBUNG_BIS;
            public string MAENGEL_TUEREN_02;
            public string MAENGEL_TUEREN_02_BEHEBUNG_VON;
            public string MAENGEL_TUEREN_02_BEHEBUNG_BIS;
            public string MAENGEL_TUEREN_03;
            public string MAENGEL_TUEREN_03_BEHEBUNG_VON;
            public string MAENGEL_TUEREN_03_BEHEBUNG_BIS;
            public string MAENGEL_TUEREN_04;
            public string MAENGEL_TUEREN_04_BEHEBUNG_VON;
            public string MAENGEL_TUEREN_04_BEHEBUNG_BIS;
            public string MAENGEL_TUEREN_05;
            public string MAENGEL_TUEREN_05_BEHEBUNG_VON;
            public string MAENGEL_TUEREN_05_BEHEBUNG_BIS;
            public string MAENGEL_TUEREN_06;
            public string MAENGEL_TUEREN_06_BEHEBUNG_VON;
            public string MAENGEL_TUEREN_06_BEHEBUNG_BIS;
            public string MAENGEL_TUEREN_07;
            public string MAENGEL_TUEREN_07_BEHEBUNG_VON;
            public string MAENGEL_TUEREN_07_BEHEBUNG_BIS;
            public string MAENGEL_TUEREN_08;
            public string MAENGEL_TUEREN_08_BEHEBUNG_VON;
            public string MAENGEL_TUEREN_08_BEHEBUNG_BIS;
            public string MAENGEL_TUEREN_09;
            public string MAENGEL_TUEREN_09_BEHEBUNG_VON;
            public string MAENGEL_TUEREN_09_BEHEBUNG_BIS;
            public string MAENGEL_TUEREN_10;
            public string MAENGEL_TUEREN_10_BEHEBUNG_VON;
            public string MAENGEL_TUEREN_10_BEHEBUNG_BIS;
            public string MAENGEL_TUEREN_11;
            public string MAENGEL_TUEREN_11_BEHEBUNG_VON;
            public string MAENGEL_TUEREN_11_BEHEBUNG_BIS;
            public string MAENGEL_TUEREN_12;
            public string MAENGEL_TUEREN_12_BEHEBUNG_VON;
            public string MAENGEL_TUEREN_12_BEHEBUNG_BIS;
            public string MAENGEL_TUEREN_13;
            public string MAENGEL_TUEREN_13_BEHEBUNG_VON;
            public string MAENGEL_TUEREN_13_BEHEBUNG_BIS;
            /// <summary>
            /// One BEMERKUNGEN field per group, placed after that group's last numbered triple.
            /// </summary>
            public string MAENGEL_TUEREN_BEMERKUNGEN;
            /// <summary>
            /// GEB entries run 01 to 09, three fields each, 27 fields before GEB_BEMERKUNGEN.
            /// </summary>
            public string MAENGEL_GEB_01;
            public string MAENGEL_GEB_01_BEHEBUNG_VON;
            public string MAENGEL_GEB_01_BEHEBUNG_BIS;
            public string MAENGEL_GEB_02;
            public string MAENGEL_GEB_02_BEHEBUNG_VON;
            public string MAENGEL_GEB_02_BEHEBUNG_BIS;
            public string MAENGEL_GEB_03;
            public string MAENGEL_GEB_03_BEHEBUNG_VON;
            public string MAENGEL_GEB_03_BEHEBUNG_BIS;
            public string MAENGEL_GEB_04;
            public string MAENGEL_GEB_04_BEHEBUNG_VON;
            public string MAENGEL_GEB_04_BEHEBUNG_BIS;
            public string MAENGEL_GEB_05;
            public string MAENGEL_GEB_05_BEHEBUNG_VON;
            public string MAENGEL_GEB_05_BEHEBUNG_BIS;
            public string MAENGEL_GEB_06;
            public string MAENGEL_GEB_06_BEHEBUNG_VON;
            public string MAENGEL_GEB_06_BEHEBUNG_BIS;
            public string MAENGEL_GEB_07;
            public string MAENGEL_GEB_07_BEHEBUNG_VON;
            public string MAENGEL_GEB_07_BEHEBUNG_BIS;
            public string MAENGEL_GEB_08;
            public string MAENGEL_GEB_08_BEHEBUNG_VON;
            public string MAENGEL_GEB_08_BEHEBUNG_BIS;
            public string MAENGEL_GEB_09;
            public string MAENGEL_GEB_09_BEHEBUNG_VON;
            public string MAENGEL_GEB_09_BEHEBUNG_BIS;
            public string MAENGEL_GEB_BEMERKUNGEN;
            /// <summary>
            /// MS is the largest group with 14 entries, 42 fields before MS_BEMERKUNGEN.
            /// </summary>
            public string MAENGEL_MS_01;
            public string MAENGEL_MS_01_BEHEBUNG_VON;
            public string MAENGEL_MS_01_BEHEBUNG_BIS;
            public string MAENGEL_MS_02;
            public string MAENGEL_MS_02_BEHEBUNG_VON;
            public string MAENGEL_MS_02_BEHEBUNG_BIS;
            public string MAENGEL_MS_03;
            public string MAENGEL_MS_03_BEHEBUNG_VON;
            public string MAENGEL_MS_03_BEHEBUNG_BIS;
            public string MAENGEL_MS_04;
            public string MAENGEL_MS_04_BEHEBUNG_VON;
            public string MAENGEL_MS_04_BEHEBUNG_BIS;
            public string MAENGEL_MS_05;
            public string MAENGEL_MS_05_BEHEBUNG_VON;
            public string MAENGEL_MS_05_BEHEBUNG_BIS;
            public string MAENGEL_MS_06;
            public string MAENGEL_MS_06_BEHEBUNG_VON;
            public string MAENGEL_MS_06_BEHEBUNG_BIS;
            public string MAENGEL_MS_07;
            public string MAENGEL_MS_07_BEHEBUNG_VON;
            public string MAENGEL_MS_07_BEHEBUNG_BIS;
            public string MAENGEL_MS_08;
            public string MAENGEL_MS_08_BEHEBUNG_VON;
            public string MAENGEL_MS_08_BEHEBUNG_BIS;
            public string MAENGEL_MS_09;
            public string MAENGEL_MS_09_BEHEBUNG_VON;
            public string MAENGEL_MS_09_BEHEBUNG_BIS;
            public string MAENGEL_MS_10;
            public string MAENGEL_MS_10_BEHEBUNG_VON;
            public string MAENGEL_MS_10_BEHEBUNG_BIS;
            public string MAENGEL_MS_11;
            public string MAENGEL_MS_11_BEHEBUNG_VON;
            public string MAENGEL_MS_11_BEHEBUNG_BIS;
            public string MAENGEL_MS_12;
            public string MAENGEL_MS_12_BEHEBUNG_VON;
            public string MAENGEL_MS_12_BEHEBUNG_BIS;
            public string MAENGEL_MS_13;
            public string MAENGEL_MS_13_BEHEBUNG_VON;
            public string MAENGEL_MS_13_BEHEBUNG_BIS;
            public string MAENGEL_MS_14;
            public string MAENGEL_MS_14_BEHEBUNG_VON;
            public string MAENGEL_MS_14_BEHEBUNG_BIS;
            public string MAENGEL_MS_BEMERKUNGEN;
            /// <summary>
            /// MAENGEL_TRAFO entries 01 to 08 are a separate numbering from the TRAFO_01 to
            /// TRAFO_26 slots; a search for "TRAFO_08" finds both TRAFO_08_* and MAENGEL_TRAFO_08*.
            /// </summary>
            public string MAENGEL_TRAFO_01;
            public string MAENGEL_TRAFO_01_BEHEBUNG_VON;
            public string MAENGEL_TRAFO_01_BEHEBUNG_BIS;
            public string MAENGEL_TRAFO_02;
            public string MAENGEL_TRAFO_02_BEHEBUNG_VON;
            public string MAENGEL_TRAFO_02_BEHEBUNG_BIS;
            public string MAENGEL_TRAFO_03;
            public string MAENGEL_TRAFO_03_BEHEBUNG_VON;
            public string MAENGEL_TRAFO_03_BEHEBUNG_BIS;
            public string MAENGEL_TRAFO_04;
            public string MAENGEL_TRAFO_04_BEHEBUNG_VON;
            public string MAENGEL_TRAFO_04_BEHEBUNG_BIS;
            public string MAENGEL_TRAFO_05;
            public string MAENGEL_TRAFO_05_BEHEBUNG_VON;
            public string MAENGEL_TRAFO_05_BEHEBUNG_BIS;
            public string MAENGEL_TRAFO_06;
            public string MAENGEL_TRAFO_06_BEHEBUNG_VON;
            public string MAENGEL_TRAFO_06_BEHEBUNG_BIS;
            public string MAENGEL_TRAFO_07;
            public string MAENGEL_TRAFO_07_BEHEBUNG_VON;
            public string MAENGEL_TRAFO_07_BEHEBUNG_BIS;
            public string MAENGEL_TRAFO_08;
            public string MAENGEL_TRAFO_08_BEHEBUNG_VON;
            public string MAENGEL_TRAFO_08_BEHEBUNG_BIS;
            public string MAENGEL_TRAFO_BEMERKUNGEN;
            /// <summary>
            /// NS entries run 01 to 08 with the same triple layout.
            /// </summary>
            public string MAENGEL_NS_01;
            public string MAENGEL_NS_01_BEHEBUNG_VON;
            public string MAENGEL_NS_01_BEHEBUNG_BIS;
            public string MAENGEL_NS_02;
            public string MAENGEL_NS_02_BEHEBUNG_VON;
            public string MAENGEL_NS_02_BEHEBUNG_BIS;
            public string MAENGEL_NS_03;
            public string MAENGEL_NS_03_BEHEBUNG_VON;
            public string MAENGEL_NS_03_BEHEBUNG_BIS;
            public string MAENGEL_NS_04;
            public string MAENGEL_NS_04_BEHEBUNG_VON;
            public string MAENGEL_NS_04_BEHEBUNG_BIS;
            public string MAENGEL_NS_05;
            public string MAENGEL_NS_05_BEHEBUNG_VON;
            public string MAENGEL_NS_05_BEHEBUNG_BIS;
            public string MAENGEL_NS_06;
            public string MAENGEL_NS_06_BEHEBUNG_VON;
            public string MAENGEL_NS_06_BEHEBUNG_BIS;
            public string MAENGEL_NS_07;
            public string MAENGEL_NS_07_BEHEBUNG_VON;
            public string MAENGEL_NS_07_BEHEBUNG_BIS;
            public string MAENGEL_NS_08;
            public string MAENGEL_NS_08_BEHEBUNG_VON;
            public string MAENGEL_NS_08_BEHEBUNG_BIS;
            public string MAENGEL_NS_BEMERKUNGEN;
            /// <summary>
            /// DOKU has four entries, 12 fields before DOKU_BEMERKUNGEN.
            /// </summary>
            public string MAENGEL_DOKU_01;
            public string MAENGEL_DOKU_01_BEHEBUNG_VON;
            public string MAENGEL_DOKU_01_BEHEBUNG_BIS;
            public string MAENGEL_DOKU_02;
            public string MAENGEL_DOKU_02_BEHEBUNG_VON;
            public string MAENGEL_DOKU_02_BEHEBUNG_BIS;
            public string MAENGEL_DOKU_03;
            public string MAENGEL_DOKU_03_BEHEBUNG_VON;
            public string MAENGEL_DOKU_03_BEHEBUNG_BIS;
            public string MAENGEL_DOKU_04;
            public string MAENGEL_DOKU_04_BEHEBUNG_VON;
            public string MAENGEL_DOKU_04_BEHEBUNG_BIS;
            public string MAENGEL_DOKU_BEMERKUNGEN;
            /// <summary>
            /// TEST has four entries like DOKU, using the same triple layout.
            /// </summary>
            public string MAENGEL_TEST_01;
            public string MAENGEL_TEST_01_BEHEBUNG_VON;
            public string MAENGEL_TEST_01_BEHEBUNG_BIS;
            public string MAENGEL_TEST_02;
            public string MAENGEL_TEST_02_BEHEBUNG_VON;
            public string MAENGEL_TEST_02_BEHEBUNG_BIS;
            public string MAENGEL_TEST_03;
            public string MAENGEL_TEST_03_BEHEBUNG_VON;
            public string MAENGEL_TEST_03_BEHEBUNG_BIS;
            public string MAENGEL_TEST_04;
            public string MAENGEL_TEST_04_BEHEBUNG_VON;
            public string MAENGEL_TEST_04_BEHEBUNG_BIS;
            /// <summary>
            /// Last field of the record; it closes the TEST group, as each BEMERKUNGEN field closes
            /// its group.
            /// </summary>
            public string MAENGEL_TEST_BEMERKUNGEN;
        }
    }
}
