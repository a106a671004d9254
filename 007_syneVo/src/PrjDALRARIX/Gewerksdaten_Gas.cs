/*
 * Defines the complete set of gas fields that GewerkGas fills, keyed by a readable name. Each
 * entry names its Oracle column, whether its value is resolved through a lookup, and its Word
 * text-mark and mark count. Cost fields also carry their decimal places and their group,
 * Einzelkosten or Gesamtkosten. Entries without a column either carry fixed labels or are filled
 * later from computed texts. Two helpers build the surcharge lines from quantity and price fields,
 * and the message list that GewerkGas writes to comes from the Protokollierung base class.
 */
#region Includes

using System;
using System.Collections.Generic;
using SYVELIO;

#endregion

namespace PrjDALRARIX
{
    #region Klasse  Gewerksdaten_Gas

    public class Gewerksdaten_Gas : Protokollierung
    {
        /// <summary>
        /// Keys are the names GewerkGas uses to read and write fields. Renaming a key here breaks
        /// those lookups, and the Dictionary indexer then throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, Feld_DALRARIX> _gewerksdatenliste = new Dictionary<string, Feld_DALRARIX>();

        public Dictionary<string, Feld_DALRARIX> Gewerksdatenliste
        {
            get => _gewerksdatenliste;
            set => _gewerksdatenliste = value;
        }

        /// <summary>
        /// Must run before values are read. Clearing first lets repeated calls rebuild the list
        /// without Add throwing on keys that already exist.
        /// </summary>
        public void InstanziiereListe(string Mit1Ohne0Tiefbau)
        {
            // NachIDschlüssel and NachNKS are passed as the mark count: 1 for fields with a
            // text-mark, 0 for fields with an empty mark name. AnzahlNachkommastellenKosten is the
            // decimal count given to the base class for amounts, while label fields get 0.
            int NachIDschlüssel = 1;
            int NachNKS = 0;
            int AnzahlNachkommastellenKosten = 2;
            string gruppeGesamtkosten = "Gesamtkosten";
            string gruppeEinzelkosten = "Einzelkosten";

            _gewerksdatenliste.Clear();

            // Auftragsart is a reference field with a mark count of 4; GewerkGas compares its
            // dereferenced text with Verkopfversorgung.
            _gewerksdatenliste.Add("Auftragsart",
                new Feld_DALRARIX("AUFTRAGSART", true, "Auftragsart", 4));
            _gewerksdatenliste.Add("Gebietsname",
                new Feld_DALRARIX("GEBIET", false, "AnschreibenGebietName", NachIDschlüssel));
            _gewerksdatenliste.Add("Gebietstyp",
                new Feld_DALRARIX("GEBIETSTYP", true, "", NachNKS));
            _gewerksdatenliste.Add("TiefbauJaNein",
                new Feld_DALRARIX("KTIEFBAU", true, "TiefbauJaNein", NachIDschlüssel));
            _gewerksdatenliste.Add("MSHJaNein",
                new Feld_DALRARIX("MEHRSPARTENHA", true, "MSHJaNein", NachIDschlüssel));
            _gewerksdatenliste.Add("Landkreis",
                new Feld_DALRARIX("LANDKREIS", false, "Landkreis", NachIDschlüssel));
            _gewerksdatenliste.Add("Strassenklassifizierung",
                new Feld_DALRARIX("STRASSENKLASSIFIZIERUNG", false, "Strassenklass",
                    NachIDschlüssel));
            _gewerksdatenliste.Add("Projektnummer",
                new Feld_DALRARIX("PROJEKTNUMMER", false, "VertragNr", NachIDschlüssel));
            _gewerksdatenliste.Add("Koo-Projektnummer",
                new Feld_DALRARIX("KOO_PROJEKT_NR", false, "KooProjektNr", NachIDschlüssel));
            _gewerksdatenliste.Add("Auftragseingangsdatum",
                new Feld_DALRARIX("VERTRAGSDATUM", false, "Auftragseingangsdatum",
                    NachIDschlüssel));
            _gewerksdatenliste.Add("ZusageGVPNBBTP",
                new Feld_DALRARIX("STEBPL", false, "ZusageGVPNBBTP", NachIDschlüssel));
            _gewerksdatenliste.Add("BaufreiheitAb",
                new Feld_DALRARIX("STBAUFREIHEIT", false, "Baufreiheit_seit", NachIDschlüssel));
            _gewerksdatenliste.Add("BSMemo",
                new Feld_DALRARIX("BSMEMO", false, "BSMemo", NachIDschlüssel));

            _gewerksdatenliste.Add("Firma_Tiefbau",
                new Feld_DALRARIX("TIEFBAUER", true, "FirmaTiefbau", NachIDschlüssel));
            _gewerksdatenliste.Add("Firma_Rohrbau",
                new Feld_DALRARIX("ROHRBAUER", true, "FirmaRohrbau", NachIDschlüssel));
            // These two ID fields are the ones GewerkGas renames in its error message, as
            // Vertragspartner and Schriftverkehr.
            _gewerksdatenliste.Add("Vertragspartner",
                new Feld_DALRARIX("ID_VERTRAGSPARTNER", true, "", NachNKS));
            _gewerksdatenliste.Add("Schriftverkehr",
                new Feld_DALRARIX("ID_SCHRIFTVERKEHR", true, "", NachNKS));
            _gewerksdatenliste.Add("Hausanschlussplaner",
                new Feld_DALRARIX("BEARBEITER1", true, "", NachNKS));
            // Mark count 2 here, as for the next field.
            _gewerksdatenliste.Add("Baubeauftragter",
                new Feld_DALRARIX("BAUBEAUFTRAGTER1", true, "Baubeauftragter", 2));
            _gewerksdatenliste.Add("Ansprechpartner für Kunde",
                new Feld_DALRARIX("KONTAKTPERSON_FUER_KUNDE", true, "Ansprechpartner für Kunde", 2));
            _gewerksdatenliste.Add("Mehrwertsteuerinfo_im_Anschreiben",
                new Feld_DALRARIX("PHMEHRWERTSTEUERINFOIMANSCHRBN", false,
                    "PHMehrwertsteuerinfoImAnschr", NachIDschlüssel));

            _gewerksdatenliste.Add("Wandstärke",
                new Feld_DALRARIX("TDWANDSTAERKE", false, "TDWandstärke", NachIDschlüssel));
            _gewerksdatenliste.Add("Nennweite",
                new Feld_DALRARIX("DN", false, "TDDimension", NachIDschlüssel));
            _gewerksdatenliste.Add("ImZugeHLBau",
                new Feld_DALRARIX("MITHLBAU", true, "imZugeHLBau", NachIDschlüssel));
            _gewerksdatenliste.Add("Hauseinführungtyp",
                new Feld_DALRARIX("HAUSEINFUEHRUNG_TYP", false, "EinfTyp", NachIDschlüssel));
            _gewerksdatenliste.Add("AnschlussFlexibelGerade",
                new Feld_DALRARIX("ANSCHLUSS_FLEXIBEL_GERADE", true, "flexibelger", NachIDschlüssel));
            _gewerksdatenliste.Add("VorhandenerBau",
                new Feld_DALRARIX("NEUBAU", true, "vorhandener_Bau", NachIDschlüssel));
            // A reference field whose dereferenced text, Planskizze or vor Ort, GewerkGas replaces
            // with a sentence when AngebotOderArbeitsauftrag is 1.
            _gewerksdatenliste.Add("Lagebestimmung",
                new Feld_DALRARIX("LAGEBESTIMMUNG", true, "LageHausanschluss", NachIDschlüssel));
            _gewerksdatenliste.Add("Leistung",
                new Feld_DALRARIX("TDLEISTUNG", false, "TDLeistung", NachIDschlüssel));
            _gewerksdatenliste.Add("Druckstufe",
                new Feld_DALRARIX("DRUCKSTUFE", true, "Druckstufe", NachIDschlüssel));
            _gewerksdatenliste.Add("MaximalerDruck",
                new Feld_DALRARIX("TDMAXDRUCK", false, "TDMa", NachIDschlüssel));
            _gewerksdatenliste.Add("Schieber",
                new Feld_DALRARIX("SCHIEBER_GEPLANT", true, "SchieberJaNein", NachIDschlüssel));
            _gewerksdatenliste.Add("LeitungslängeGrundstück",
                new Feld_DALRARIX("TDLAENGE", false, "TDLänge", NachIDschlüssel));
            // Quantities with no mark of their own; AKMehrlängenkostenText and
            // AKMehrleistungkostenText read them together with the two price fields below.
            _gewerksdatenliste.Add("MehrlängeGrundstück_m",
                new Feld_DALRARIX("MEHRLAENGE", false, "", NachNKS));
            _gewerksdatenliste.Add("Mehrleistung_kW",
                new Feld_DALRARIX("MEHRLEISTUNG", false, "", NachNKS));

            // Has no text-mark but is checked by GewerkGas: an empty value aborts post-processing.
            _gewerksdatenliste.Add("Weiterberechnung",
                new Feld_DALRARIX("WEITERBERECHNUNG", true, "", NachNKS));
            // Cost fields use the six-argument constructor, so they carry 2 decimals and a group.
            // GewerkGas prints every Einzelkosten and Gesamtkosten field to the console after
            // processing.
            _gewerksdatenliste.Add("Pauschalkosten",
                new Feld_DALRARIX("ANSCHLPAUSCHALE", false, "AKPauschale", NachIDschlüssel,
                    AnzahlNachkommastellenKosten, gruppeEinzelkosten));
            _gewerksdatenliste.Add("Kostennachlass_bezahlte_VV",
                new Feld_DALRARIX("KOSTENNACHLASS_VV_BEZAHLT", false, "VVbezahlt", NachIDschlüssel,
                    AnzahlNachkommastellenKosten, gruppeEinzelkosten));
            _gewerksdatenliste.Add("BKZ",
                new Feld_DALRARIX("BKZ", false, "AKBKZ", NachIDschlüssel, AnzahlNachkommastellenKosten,
                    gruppeEinzelkosten));
            _gewerksdatenliste.Add("Meterpreis_Mehrlänge_Grundstück",
                new Feld_DALRARIX("ZUSCHLAG_GS", false, "", NachNKS));
            _gewerksdatenliste.Add("kWPreis_Mehrleistung",
                new Feld_DALRARIX("ZUSCHLAG_LEISTUNG", false, "", NachNKS));
            _gewerksdatenliste.Add("Mehrkosten_Leistung",
                new Feld_DALRARIX("MEHRKOSTEN_LEISTUNG", false, "AKMehrleistung", NachIDschlüssel,
                    AnzahlNachkommastellenKosten, gruppeEinzelkosten));
            _gewerksdatenliste.Add("Mehrkosten_Länge_Grundstück",
                new Feld_DALRARIX("MEHRKOSTEN_GS", false, "AKMehrlängen", NachIDschlüssel,
                    AnzahlNachkommastellenKosten, gruppeEinzelkosten));
            // GewerkGas prefixes its raw value with a minus sign before it enters the cost block.
            _gewerksdatenliste.Add("BonusImZugeHLBau",
                new Feld_DALRARIX("THAUPTLEITUNG_BONUS", false, "AKBonusImZugeHLBau", NachIDschlüssel,
                    AnzahlNachkommastellenKosten, gruppeEinzelkosten));
            _gewerksdatenliste.Add("ZuschlagOderNachlass",
                new Feld_DALRARIX("KOSTENNACHLASS_BETRAG", false, "", NachIDschlüssel,
                    0, gruppeEinzelkosten));
            _gewerksdatenliste.Add("Übergabestation",
                new Feld_DALRARIX("GAS_UEBERGABESCHRANK", false, "", NachIDschlüssel,
                    AnzahlNachkommastellenKosten, gruppeEinzelkosten));
            _gewerksdatenliste.Add("Rammschutz",
                new Feld_DALRARIX("RAMMSCHUTZ", false, "", NachIDschlüssel,
                    AnzahlNachkommastellenKosten, gruppeEinzelkosten));
            // GewerkGas formats the display values of these five totals as Euro amounts; the raw
            // values stay as read.
            _gewerksdatenliste.Add("Gesamtkosten_oMWSt",
                new Feld_DALRARIX("GESAMTKOSTEN_OHNE_MWST", false, "AKGesamtOMWSt", NachIDschlüssel,
                    AnzahlNachkommastellenKosten, gruppeGesamtkosten));
            _gewerksdatenliste.Add("Mehrwertsteuer_auf_Gesamtkosten1",
                new Feld_DALRARIX("MEHRWERTSTEUER_SP1", false, "AKGesamtMWSt1", NachIDschlüssel,
                    AnzahlNachkommastellenKosten, gruppeGesamtkosten));
            _gewerksdatenliste.Add("Gesamtkosten_inclMWSt1",
                new Feld_DALRARIX("GESAMTKOSTEN_SP1", false, "AKGesamtInclMWSt1", NachIDschlüssel,
                    AnzahlNachkommastellenKosten, gruppeGesamtkosten));

            _gewerksdatenliste.Add("Mehrwertsteuer_auf_Gesamtkosten2",
                new Feld_DALRARIX("MEHRWERTSTEUER_SP2", false, "AKGesamtMWSt2", NachIDschlüssel,
                    AnzahlNachkommastellenKosten, gruppeGesamtkosten));
            _gewerksdatenliste.Add("Gesamtkosten_inclMWSt2",
                new Feld_DALRARIX("GESAMTKOSTEN_SP2", false, "AKGesamtInclMWSt2", NachIDschlüssel,
                    AnzahlNachkommastellenKosten, gruppeGesamtkosten));

            // Empty Oracle name, so the loading loop skips these two; GewerkGas fills them from
            // the assembled cost block.
            _gewerksdatenliste.Add("Kostenblocktext",
                new Feld_DALRARIX("", false, "AKKostenBlockText", NachIDschlüssel,
                    AnzahlNachkommastellenKosten, gruppeEinzelkosten));
            _gewerksdatenliste.Add("Kostenblock", new Feld_DALRARIX("", false, "AKKostenBlock",
                NachIDschlüssel, AnzahlNachkommastellenKosten, gruppeEinzelkosten));
            _gewerksdatenliste.Add("BKZ_Kostentext",
                new Feld_DALRARIX("", false, "AKBKZText", NachIDschlüssel, 0, gruppeEinzelkosten));
            // Fixed labels are set right after Add. Because their column is empty, loading never
            // overwrites them, and the same holds for each label set this way below.
            Gewerksdatenliste["BKZ_Kostentext"].Wert_original = "Baukostenzuschuss";
            _gewerksdatenliste.Add("Mehrkosten_Länge_Grundstück_Text",
                new Feld_DALRARIX("", false, "AKMehrlängenkostenText", NachIDschlüssel, 0,
                    gruppeEinzelkosten));
            // Built with the four-argument constructor, so unlike its neighbours it gets no
            // decimal count or group from this call; GewerkGas fills it from
            // AKMehrleistungkostenText.
            _gewerksdatenliste.Add("Mehrkosten_Leistung_Text",
                new Feld_DALRARIX("", false, "AKMehrleistungkostenText", NachIDschlüssel));
            // Filled by GewerkGas from Auftragsart and the Tiefbau choice.
            _gewerksdatenliste.Add("Pauschalkosten_Kostentext",
                new Feld_DALRARIX("", false, "AKPauschaleText", NachIDschlüssel, 0, gruppeEinzelkosten));
            _gewerksdatenliste.Add("Kostennachlass_bezahlte_VV_Text",
                new Feld_DALRARIX("", false, "VVbezahltText", NachIDschlüssel, 0, gruppeEinzelkosten));
            Gewerksdatenliste["Kostennachlass_bezahlte_VV_Text"].Wert_original =
                "Vorverlegung bezahlt";
            _gewerksdatenliste.Add("BonusImZugeHLBau_Kostentext",
                new Feld_DALRARIX("", false, "AKBonusImZugeHLBauText", NachIDschlüssel, 0,
                    gruppeEinzelkosten));
            Gewerksdatenliste["BonusImZugeHLBau_Kostentext"].Wert_original =
                "Bonus (im Zuge HL-Bau)";
            // Unlike the other label fields, this one has an Oracle column, so its text comes from
            // the database.
            _gewerksdatenliste.Add("ZuschlagOderNachlass_Text",
                new Feld_DALRARIX("KOSTENNACHLASS_GRUND", false, "AKZuschlagOderNachlass_Text",
                    NachIDschlüssel, 0, gruppeEinzelkosten));
            _gewerksdatenliste.Add("Übergabestation_Text",
                new Feld_DALRARIX("", false, "Übergabestation", NachIDschlüssel, 0,
                    gruppeEinzelkosten));
            Gewerksdatenliste["Übergabestation_Text"].Wert_original = "Übergabestation";
            _gewerksdatenliste.Add("Rammschutz_Text",
                new Feld_DALRARIX("", false, "Rammschutz", NachIDschlüssel, 0, gruppeEinzelkosten));
            Gewerksdatenliste["Rammschutz_Text"].Wert_original = "Rammschutz";
            _gewerksdatenliste.Add("Gesamtkosten_oMWSt_Kostentext",
                new Feld_DALRARIX("", false, "AKGesamtOMWStText", NachIDschlüssel, 0,
                    gruppeGesamtkosten));
            Gewerksdatenliste["Gesamtkosten_oMWSt_Kostentext"].Wert_original =
                "Gesamtkostenbeitrag, netto";

            // The tax-rate fields and the tax label are read from columns, while the net and gross
            // labels around them are fixed texts.
            _gewerksdatenliste.Add("Mehrwertsteuersatz_Text",
                new Feld_DALRARIX("MWST_SATZ_TEXT", false, "AKMWStSatzText", NachIDschlüssel, 0,
                    gruppeGesamtkosten));
            _gewerksdatenliste.Add("Mehrwertsteuersatz_1",
                new Feld_DALRARIX("MWST_SATZ1", false, "MWStSatz1", NachIDschlüssel, 0,
                    gruppeGesamtkosten));
            _gewerksdatenliste.Add("Mehrwertsteuersatz_2",
                new Feld_DALRARIX("MWST_SATZ2", false, "MWStSatz2", NachIDschlüssel, 0,
                    gruppeGesamtkosten));
            _gewerksdatenliste.Add("Mehrwertsteuer_auf_Gesamtkosten_Kostentext",
                new Feld_DALRARIX("MEHRWERTSTEUER_KOSTENTEXT", false, "AKGesamtMWStText", NachIDschlüssel,
                    0, gruppeGesamtkosten));
            _gewerksdatenliste.Add("Gesamtkosten_inclMWSt_Kostentext",
                new Feld_DALRARIX("", false, "AKGesamtInclMWStText", NachIDschlüssel, 0,
                    gruppeGesamtkosten));
            Gewerksdatenliste["Gesamtkosten_inclMWSt_Kostentext"].Wert_original =
                "Gesamtkostenbeitrag inkl. Umsatzsteuer";
        }

        #region Hilfsfunktionen

        /// <summary>
        /// Returns "" unless the quantity parses to more than 0. Both numbers are parsed with the
        /// current culture, and the meter price is rounded to a whole number by Math.Round, which
        /// rounds halves to even. For example, quantity 5 and price "12,6" under a German culture
        /// give "Mehrlänge: 5 m à 13 €". The price has no fallback, so an empty or non-numeric
        /// price throws, and GewerkGas catches that in its post-processing.
        /// </summary>
        public string AKMehrlängenkostenText(int DokumentenTyp)
        {
            if (Convert.ToDouble(Allgemein.NVL(_gewerksdatenliste["MehrlängeGrundstück_m"]
                .Wert_original, "0")) > 0)
                return "Mehrlänge: " +
                       _gewerksdatenliste["MehrlängeGrundstück_m"].Wert_original + " m à " +
                       Math.Round(Convert.ToDouble(_gewerksdatenliste["Meterpreis_Mehrlänge_Grundstück"]
                           .Wert_original)) + " €";
            return "";
        }

        /// <summary>
        /// Follows the same rule for the power surcharge, but the price keeps two decimals with
        /// group separators from the "#,#.00" format. For example, 1234.5 under a German culture
        /// gives "Mehrleistung: 20 kW à 1.234,50 €" for 20 kW.
        /// </summary>
        public string AKMehrleistungkostenText(int DokumentenTyp)
        {
            if (Convert.ToDouble(Allgemein.NVL(_gewerksdatenliste["Mehrleistung_kW"].Wert_original,
                    "0")) > 0)
                return "Mehrleistung: " + _gewerksdatenliste["Mehrleistung_kW"].Wert_original +
                       " kW à " +
                       string.Format("{0:#,#.00}",
                           Convert.ToDouble(_gewerksdatenliste["kWPreis_Mehrleistung"]
                               .Wert_original)) + " €";
            return "";
        }

        #endregion
    }

    #endregion
}
