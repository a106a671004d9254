/*
 * Copies one trade's offer data from preloaded Oracle query results into the inherited fields,
 * then turns those fields into placeholder entries for a Word template. Gewerk_VerknüpfeAttribute
 * has to run first. It chooses one of three branches by Name: Mehrsparten-Hauseinführung, LWL, or
 * a shared path for every other name with extra blocks for Gas, Wasser, Strom and Fernwärme. Each
 * branch reads the columns of one row in ORCL.AbfragenDict and stores them mostly as strings.
 * Platzhalter later reads those same fields, along with the offer number and short year, and adds
 * trade-prefixed keys to a dictionary the caller shares across trades. The two methods pass
 * nothing to each other except the inherited fields, so a load that fails partway leaves a mix of
 * new and earlier values for Platzhalter to print.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using static SYVELIO.Datenbankfunktionen;
using syvaVio;
using PRJ_MoRE_Vorverarbeitung;
using System.Text.RegularExpressions;
using PRJ_MoRE_UebersetzungDaten;
using System.Diagnostics.Eventing.Reader;

namespace Hausanschlussangebote
{
    /// <summary>
    /// Declares no fields of its own; every value loaded and printed lives in the Gewerk base, and
    /// the Name passed in picks which branches of both methods ever run.
    /// </summary>
    public class Gewerk_Angebotsverwaltung : Gewerk
    {
        /// <summary>
        /// Passes every argument to the base constructor and then assigns the same values again to
        /// the inherited members, so they hold these arguments whatever the base constructor did
        /// with them.
        /// </summary>
        public Gewerk_Angebotsverwaltung(string Gewerksname, string UDVTabellenid, string Name_Übergabevorrichtung, Orcl orcl, mdb mdbe, string OracleNamePrimärSchlüsselSpalte)
        : base(Gewerksname, UDVTabellenid, Name_Übergabevorrichtung, orcl, mdbe, OracleNamePrimärSchlüsselSpalte)
        {
            Name = Gewerksname;
            // Dereferences Uebergabevorrichtung, so that object must already exist once the base
            // constructor returns, or construction fails with a NullReferenceException.
            Uebergabevorrichtung.Name = Name_Übergabevorrichtung;
            ORCL = orcl;
            MDB = mdbe;
            // ORCL and MDB are assigned just above, so Gewerksdaten gets the new connections. It
            // also gets this before UDVTabellenId and the primary-key column name are set on the
            // next two lines.
            GewerksDaten = new Gewerksdaten(ORCL, MDB, this);
            UDVTabellenId = UDVTabellenid;
            OracleNamePrimärschlüsselspalte = OracleNamePrimärSchlüsselSpalte;
        }

        /// <summary>
        /// Werte aus der Abfrage-Tabelle auslesen
        /// </summary>
        public bool Gewerk_VerknüpfeAttribute()
        {
            // Any missing dictionary key or unparsable number in the lookups below jumps to the
            // catch block. Fields assigned before the failing line keep their new values, and the
            // rest keep whatever they held before.
            try
            {
                // Every lookup uses ORCL.AbfragenDict[Name + "-Daten"][id.ToString()][column], so
                // the query results for this trade must already be loaded and must contain a row
                // keyed by the current id.
                if (Name == "Mehrsparten-Hauseinführung")
                {
                    // Each value goes through NVL with a per-column fallback; this branch uses ""
                    // even for amounts, while the LWL branch and the else branch use "0" for most
                    // amounts and lengths.
                    msp = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["MEHRSPARTEN_HAUSEINFUEHRUNG"], "");
                    msp_bohrung = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["MEHRKOSTEN_BOHRUNG"], "");
                    Mehrwersteuersatz = Convert.ToDouble(SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["MWST_SATZ"], "0"));
                    ges_otb_omwst = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["GESAMTKOSTEN_OHNE_MWST"], "");
                    // The _otb and _mtb fields of each pair are read from the same column, so this
                    // trade prints identical figures for both variants.
                    ges_mtb_omwst = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["GESAMTKOSTEN_OHNE_MWST"], "");
                    mwst_otb = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["MEHRWERTSTEUER"], "");
                    mwst_mtb = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["MEHRWERTSTEUER"], "");
                    ges_otb = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["GESAMTKOSTEN"], "");
                    ges_mtb = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["GESAMTKOSTEN"], "");
                    // id is overwritten only after every lookup in this branch, so all reads above
                    // use the key the method was called with.
                    id = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["ID"], "");
                }
                else if (Name == "LWL")
                {
                    // Here id is overwritten first, so every following lookup uses the row's ID
                    // column as the key. The value in that column must therefore equal the key the
                    // row is stored under, or the next line throws KeyNotFoundException.
                    id = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["ID"], "");
                    id_sparte = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["ID_SPARTE"], "");
                    auftragsart = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["AUFTRAGSART"], "");
                    dauerauftragsnummer = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["DAUERAUFTRAGSNUMMER"], "");
                    hauseinfuehrungstyp = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["HAUSEINFUEHRUNG"], "");
                    farbcode_mikrorohr = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["FARBCODE"], "");
                    weiterberechnung = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["WEITERBERECHNUNG"], "");
                    max_on_buchung = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["MAX_ON_BUCHUNG"], "Nein");


                    // Only the exact value "Ja" selects "mit"; an empty or any other value gives
                    // "ohne". For example, auftragsart "Fertigstellung" with weiterberechnung
                    // "Nein" becomes "Fertigstellung ohne Weiterberechnung".
                    auftragsart_text = auftragsart;
                    if (weiterberechnung == "Ja")
                    {
                        auftragsart_text = auftragsart_text + " mit Weiterberechnung";
                    }
                    else
                    {
                        auftragsart_text = auftragsart_text + " ohne Weiterberechnung";
                    }

                    // Cleared because the fields persist on the object; Platzhalter's LWL block
                    // does not print them, but a stale value would otherwise survive into later
                    // use.
                    abtrennungsart_text = "";
                    ueschraenke_text = "";

                    kosten_pauschal_otb = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTEN_PAUSCHAL"], "0");// Kosten Pauschal -> Druckt Spalte KOSTEN_PAUSCHAL
                    // LWL has only one flat-rate column, so both variants get the same amount.
                    kosten_pauschal_mtb = kosten_pauschal_otb;

                    Mehrwersteuersatz = Convert.ToDouble(SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["MWST_SATZ"], "0"));
                    ges_otb_omwst = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["GESAMTKOSTEN_OHNE_TB_OHNE_MWST"], "0");   //Summe: Kostenaufstellung aller Positionen (A+B+C+D) -> Druckt Spalte GESAMTKOSTEN_OHNE_TB_OHNE_MWST
                    ges_mtb_omwst = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["GESAMTKOSTEN_MIT_TB_OHNE_MWST"], "0");   //Summe mit TB
                    mwst_otb = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["MEHRWERTSTEUER_OHNE_TB"], "0");   
                    mwst_mtb = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["MEHRWERTSTEUER_MIT_TB"], "0");   
                    ges_otb = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["GESAMTKOSTEN_OHNE_TB"], "0");     
                    ges_mtb = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["GESAMTKOSTEN_MIT_TB"], "0");


                    ll_strasse = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["LAENGE_AUF_STRASSE"], "0");                                                              //Strecke LWL Strasse
                    ll_gs = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["LAENGE_AUF_GRUNDSTUECK"], "0");
                    bkz = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["BAUKOSTENZUSCHUSS"], "0");

                    zuschlag_gs_otb = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["ZUSCHLAG_GS_OHNE_TIEFBAU"], "0");                                                 //Zuschlag auf GS
                    zuschlag_gs_otb = Convert.ToDouble(zuschlag_gs_otb).ToString("N2", CultureInfo.CreateSpecificCulture("de-DE"));
                    zuschlag_gs_mtb = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["ZUSCHLAG_GS_MIT_TIEFBAU"], "0");
                    zuschlag_gs_mtb = Convert.ToDouble(zuschlag_gs_mtb).ToString("N2", CultureInfo.CreateSpecificCulture("de-DE"));

                    kosten_ll_gs_otb = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTEN_ZU_BER_LL_GRDSTCK_O_TB"], "0");                                        //Kosten LWL auf GS zu berechnende Strecke
                    kosten_ll_gs_mtb = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTEN_ZU_BER_LL_GRDSTCK_M_TB"], "0");

                    mpreis_strasse = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["MPREIS_UEBERLAENGE_LEITUNG_STR"], "0");                                             //Kosten LWL Strasse pro Meter 
                    // Same German two-decimal formatting as the surcharges, so a metre price of 45
                    // becomes "45,00".
                    mpreis_strasse = Convert.ToDouble(mpreis_strasse).ToString("N2", CultureInfo.CreateSpecificCulture("de-DE"));
                    kosten_ltg_strasse = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTEN_UEBERLAENGE_LEITUNG_STR"], "0");                                      //Gesamtkosten LWL auf Strasse + Bau
                    zu_ber_ll_strasse = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["ZU_BERECHNENDE_LL_STRASSE"], "0");                                           //zu berechnende Strecke LWL Strasse

                    zu_ber_ll_gs = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["ZU_BERECHNENDE_LL_GRUNDSTUECK"], "0");
                } else //Gas, Wasser, Strom, Fernwärme
                {
                    // Handles every Name other than the two above. Blocks that test for a specific
                    // trade further down only add fields; the common columns here are read for all
                    // of these trades.
                    auftragsart = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["AUFTRAGSART"], "");
                    abtren_janein = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["ABTRENNUNG"], "0");
                    dauerauftragsnummer = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["DAUERAUFTRAGSNUMMER"], "");
                    pauschkostennlass = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["PAUSCHKOSTENNACHLASS"], "");
                    kostennlass_grund = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTENNACHLASS_GRUND"], "");
                    kostennlass_betrag = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTENNACHLASS_BETRAG"], "");
                    ll_strasse = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["LAENGE_AUF_STRASSE"], "0");                                   //Strecke AL Strasse
                    ll_gs = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["LAENGE_AUF_GRUNDSTUECK"], "0");
                    bkz = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["BAUKOSTENZUSCHUSS"], "0");
                    laenge_leerrohr = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["LAENGE_LEERROHR"], "0");
                    art_leerrohr = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["ART_LEERROHR"], "");
                    kosten_leerrohr = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTEN_LEERROHR"], "0");
                    
                    zuschlag_gs_otb = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["ZUSCHLAG_GS_OHNE_TIEFBAU"], "0");                              //Zuschlag auf GS
                    zuschlag_gs_otb = Convert.ToDouble(zuschlag_gs_otb).ToString("N2", CultureInfo.CreateSpecificCulture("de-DE"));
                    zuschlag_gs_mtb = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["ZUSCHLAG_GS_MIT_TIEFBAU"], "0");
                    zuschlag_gs_mtb = Convert.ToDouble(zuschlag_gs_mtb).ToString("N2", CultureInfo.CreateSpecificCulture("de-DE"));

                    kosten_ll_gs_otb = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTEN_ZU_BER_LL_GRDSTCK_O_TB"], "0");                     //Kosten AL/FW auf GS zu berechnende Strecke
                    kosten_ll_gs_mtb = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTEN_ZU_BER_LL_GRDSTCK_M_TB"], "0");

                    mpreis_strasse = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["MPREIS_UEBERLAENGE_LEITUNG_STR"], "0");                        //Kosten AL/FW Strasse pro Meter 
                    mpreis_strasse = Convert.ToDouble(mpreis_strasse).ToString("N2", CultureInfo.CreateSpecificCulture("de-DE"));
                    kosten_ltg_strasse = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTEN_UEBERLAENGE_LEITUNG_STR"], "0");                 //Gesamtkosten AL/FW auf Strasse + Bau
                    zu_ber_ll_strasse = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["ZU_BERECHNENDE_LL_STRASSE"], "0");                      //zu berechnende Strecke AL/FW Strasse

                    zu_ber_ll_gs = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["ZU_BERECHNENDE_LL_GRUNDSTUECK"], "0");

                    kosten_vorverleg = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTEN_VORVERLEGUNG"], "0");

                    Mehrwersteuersatz = Convert.ToDouble(SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["MWST_SATZ"], "0"));
                    ges_otb_omwst = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["GESAMTKOSTEN_OHNE_TB_OHNE_MWST"], "0");        //Summe: Kostenaufstellung aller Positionen (A+B+C+D) -> Druckt Spalte GESAMTKOSTEN_OHNE_TB_OHNE_MWST
                    ges_mtb_omwst = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["GESAMTKOSTEN_MIT_TB_OHNE_MWST"], "0");        //Summe mit TB
                    mwst_otb = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["MEHRWERTSTEUER_OHNE_TB"], "0");
                    mwst_mtb = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["MEHRWERTSTEUER_MIT_TB"], "0");
                    kosten_abtrennung.mwst_satz = Mehrwersteuersatz.ToString();
                    ges_otb = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["GESAMTKOSTEN_OHNE_TB"], "0");                    //Gesamtkosten: Gesamtsumme (A+B+C+D+Mehrwertst.) -> Druckt Spalte GESAMTKOSTEN_OHNE_TB
                    ges_mtb = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["GESAMTKOSTEN_MIT_TB"], "0");                      //Gesamtkosten Summe mit TB

                    // id is overwritten partway through this branch. Every lookup from here on,
                    // including all trade-specific blocks, uses the row's ID column as key, so
                    // that column must match the row's key.
                    id = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["ID"], "");
                    // ID_SPARTE, the flat-rate columns and the separation costs are read only for
                    // these three trades; Fernwärme sets its flat rates in its own block below.
                    if (Name == "Gas" || Name == "Wasser" || Name == "Strom")
                    {
                        dauerauftragsnummer_abtr = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["DAUERAUFTRAGSNUMMER_ABTR"], "");
                        typenblattbezeichnung = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["TYPENBLATT_BEZEICHNUNG"], "");
                        kosten_pauschal_otb = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTEN_PAUSCHAL_OHNE_TB"], "0");
                        kosten_pauschal_mtb = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTEN_PAUSCHAL_MIT_TB"], "0");
                        abtrennungsart_text = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["ABTRENNUNG"], "");
                        kosten_abtrennung.ges_mtb_omwst = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTEN_ABTRENNUNG_MIT_TB"], "0");               //Kosten Abtrennung mit TB
                        kosten_abtrennung.ges_otb_omwst = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTEN_ABTRENNUNG_OHNE_TB"], "0");   //Kosten Abtrennung ohne TB
                        id_sparte = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["ID_SPARTE"], "");
                    }
                    if (Name == "Gas")
                    {
                        kosten_uebergabevorrichtung.ges_otb_omwst = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["GAS_UEBERGABESCHRANK"], "0");         //Gas Übergabeschrank -> Druckt Spalte GAS_UEBERGABESCHRANK
                        // The handover cabinet price is the same in both variants, so the _otb
                        // value is copied to _mtb.
                        kosten_uebergabevorrichtung.ges_mtb_omwst = kosten_uebergabevorrichtung.ges_otb_omwst;

                        gebietstyp = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["GEBIETSTYP"], "");
                        leist_vor_abtrennung = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["ZAEHLERGROESSE_VOR_ABTRENNUNG"], "");         //Leistung vor Abtrennung (in m3/h) -> Druckt Spalte ZAEHLERGROESSE_VOR_ABTRENNUNG
                        zaehlergroesse = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["ZAEHLERGROESSE"], "");                            //Leistung (in m3/h) -> Druckt Spalte ZAEHLERGROESSE
                        druckstufe = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["DRUCKSTUFE"], "0");                                   
                        nennweite = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["LEITUNGSGROESSE"], "");                                //Nennweite DN -> Druckt Spalte LEITUNGSGROESSE
                        leistung = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["LEISTUNG"], "");                                        //Leistung -> Druckt Spalte LEISTUNG

                        if (SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["ABTRENNUNG"], "") != "") //Nur wenn Abtrennung auch stattfindet
                        {
                            kosten_abtrennung.mwst_satz = Convert.ToDouble(SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["MWST_SATZ_ABTR"], "0")).ToString();
                        }
                    }
                    if (Name == "Fernwärme")
                    {
                        fw_leist = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["LEISTUNG"], "");                                        //FW Anschlusswert (in kW) -> Druckt Spalte LEISTUNG
                        nennweite = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["LEITUNGSGROESSE"], "");                              //Nennweite DN -> Druckt Spalte LEITUNGSGROESSE

                        kosten_uebstation = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTEN_UEBERGABESTATION"], "0");            //Kosten UeSt -> Druckt Spalte KOSTEN_UEBERGABESTATION   
                        zu_ber_ll_kl = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["ZU_BERECHNENDE_LL_KELLER"], "0");                
                        ll_kl = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["LAENGE_KELLERLEITUNG"], "0");            
                        umsteller = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["UMSTELLER"], "");           
                        bkz_entfaellt = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["BKZ_ENTFAELLT"], "");
                        mitversorgt = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["MITVERSORGT"], "");
                        kosten_pauschal_otb = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTEN_PAUSCHAL"], "0");  
                        kosten_pauschal_mtb = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTEN_PAUSCHAL"], "0");
                        zuschlag_kl = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["MPREIS_UEBERLAENGE_LEITUNG_KL"], "0");
                        kosten_pauschal_kl = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["PAUSCH_KL_2B10"], "0");
                        kosten_ll_kl = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTEN_UEBERLAENGE_LEITUNG_KL"], "0");
                        kostennlass_station_bauseits = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTENNACHLASS_STATIO_BAUSEITS"], "0");
                        kostenn_bkz_entfaellt_2018 = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTENNACHLASS_BKZ_ENTF_2018"], "0");
                        // The on-site discount is added, not subtracted, so it lowers the price
                        // only if the column holds a negative amount: 12000 and -3000 give "9000".
                        // The sum is formatted with the current culture.
                        kosten_uebstation_abzgl_bauseits = (Convert.ToDouble(kosten_uebstation) + Convert.ToDouble(kostennlass_station_bauseits)).ToString();

                        auftragsart_text = auftragsart;
                        // Only the exact text "Neuerstellung" gets the suffix. A missing umsteller
                        // counts as "Nein", so "Neuerstellung" becomes "Neuerstellung (Neubau)",
                        // and "Ja" gives "Neuerstellung (Umsteller)". Any other umsteller text is
                        // inserted unchanged.
                        if (auftragsart_text == "Neuerstellung")
                        {   // Ja/Nein für Umsteller in Umsteller/Neubau umsetzen
                            umsteller = SYVELIO.Allgemein.NVL(umsteller, "Nein");       //falls nicht definiert auf Nein setzen
                            auftragsart_text = auftragsart_text + " (" + Regex.Replace(Regex.Replace(umsteller, "Ja", "Umsteller"), "Nein", "Neubau") + ")";
                        }

                        // Fernwärme keeps the same text in both fields, because this trade has no
                        // separation text to combine with it.
                        auftrags_und_abtrennungsart_text = auftragsart_text;
                    }
                    if (Name == "Wasser")
                    {
                        nennweite = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["NENNWEITE"], "");
                        zaehlergroesse = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["ZAEHLERGROESSE"], "");
                        // kosten_baustromwasser is shared: Wasser stores the construction-water
                        // cost here, and Strom stores the construction-power cost in the same
                        // field.
                        kosten_baustromwasser = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTEN_BAUWASSER"], "0");                   //Kosten Bauwasser (nur Entnahme) -> Druckt Spalte KOSTEN_BAUWASSER
                        kosten_uebergabevorrichtung.ges_otb_omwst = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["WASSERUEBERGABESCHACHT"], "0");   //Wasser Uebergabeschacht -> Druckt Spalte WASSERUEBERGABESCHACHT
                        kosten_uebergabevorrichtung.ges_mtb_omwst = kosten_uebergabevorrichtung.ges_otb_omwst;

                        // The shaft surround cost is the same in both variants, just like the
                        // shaft itself.
                        kosten_uebergabevorrichtung_umrandung.ges_otb_omwst = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["SCHACHTUMRANDUNG"], "0");   //Schachtumrandung Wasser
                        kosten_uebergabevorrichtung_umrandung.ges_mtb_omwst = kosten_uebergabevorrichtung_umrandung.ges_otb_omwst;

                        mindest_unterschr = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["MINDESTABD_UNTERSCHRITTEN"], "");                         //Wasser - Minimalabstand unterschritten -> Druckt Spalte MINDESTABD_UNTERSCHRITTEN
                    }
                    if (Name == "Strom")                                                            
                    {
                        absicherung = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["ABSICHERUNG"], "");                                         //Absicherung und Leistung -> Druckt Spalte ABSICHERUNG
                        abs_absi = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["ABSICHERUNG_GR_100_ABSI"], "");
                        abs_leist = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["ABSICHERUNG_GR_100_LEIST"], "");
                        kabeltyp = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KABELTYP"], "");                                                //Kabeltyp LQS/HAK -> Druckt Spalte KABELTYP                  
                        if (kabeltyp != null)
                        {
                            // Adds the unit to the cable type, so "4x50" becomes "4x50 mm2"; an
                            // empty type becomes " mm2".
                            kabeltyp = kabeltyp + " mm2";
                        }
                        kabelhausanschluss = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KABELHAUSANSCHLUSS"], "");                                   //Kabelart HAK -> Druckt Spalte KABELHAUSANSCHLUSS
                        kosten_baustromwasser = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTEN_BAUSTROM"], "0");                                    //Kosten Baustrom -> Druckt Spalte KOSTEN_BAUSTROM
                        kosten_absicherung = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTEN_ERHOEHTE_ABSICHERUNG"], "0");                           //Kosten erhöhte Absicherung -> Druckt Spalte KOSTEN_ERHOEHTE_ABSICHERUNG
                        kosten_hakasten.ges_otb_omwst = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTEN_HAUSANSCHLUSSKASTEN"], "0");               //Kosten Hausanschlusskasten -> Druckt Spalte KOSTEN_HAUSANSCHLUSSKASTEN
                        if (kosten_hakasten.ges_otb_omwst != null)
                        {
                            // The column holds text such as "450 € für Kasten X". The first regex
                            // removes the leading amount and "€ für", leaving "Kasten X" as the
                            // box name. The second keeps only the leading digits, "450", as the
                            // cost. With "450,50 € für Kasten X" the prefix pattern does not
                            // match, so the name stays the full text and the cost is "450". Text
                            // with no leading digits gives an empty cost.
                            name_hakasten = Regex.Replace(kosten_hakasten.ges_otb_omwst, @"^\d+\s+€\s+für\s+", "");
                            kosten_hakasten.ges_otb_omwst = Regex.Match(kosten_hakasten.ges_otb_omwst, @"^\d+").ToString();
                            kosten_hakasten.ges_mtb_omwst = kosten_hakasten.ges_otb_omwst;
                        }

                        kosten_hakasten.ges_mtb_omwst = kosten_hakasten.ges_otb_omwst;
                        kosten_uebergabevorrichtung.ges_otb_omwst = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTEN_ZAEHLERANSCHLUSSSAEULE"], "0");     //Kosten ZAS -> Druckt Spalte KOSTEN_ZAEHLERANSCHLUSSSAEULE
                        kosten_uebergabevorrichtung.ges_mtb_omwst = kosten_uebergabevorrichtung.ges_otb_omwst;
                        kosten_durchbruch = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["KOSTEN_DURCHBRUCH"], "0");                                 //Kosten Durchbruch -> Druckt Spalte KOSTEN_DURCHBRUCH
                        leist_vor_abtrennung = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["LEISTUNG_VOR_ABTRENNUNG"], "");                          //Leistung vor Abtrennung -> Druckt Spalte LEISTUNG_VOR_ABTRENNUNG
                        spannungsebene = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["SPANNUNGSEBENE"], "");
                        verst_stromanschluss = SYVELIO.Allgemein.NVL(ORCL.AbfragenDict[Name + "-Daten"][id.ToString()]["VERSTAERKTER_STROMANSCHLUSS"], "");                      //verstärkter Stromanschluss
                    }

                    if (Name == "Mehrsparten-Hauseinführung")
                    {
                        bkz = "0";
                        auftragsart = "";
                        if (SYVELIO.Allgemein.NVL(ges_mtb, "0") == "0")
                        {
                            auftragsart = "";
                        }
                    }
                    // Called after every column of these three trades has been read, so it works
                    // on the final field values of this load.
                    if (Name == "Gas" || Name == "Wasser" || Name == "Strom")
                    {
                        Gewerk_FormeAuftragsartUm();
                    }
                }

                Console.WriteLine(Name + " > Mehrwersteuersatz: " + Mehrwersteuersatz.ToString());

                // Applies to all three branches: the five cost objects listed here get the general
                // VAT rate as text, so 19 becomes "19". kosten_abtrennung is not included, because
                // it was handled in the else branch.
                kosten_uebergabevorrichtung.mwst_satz = Mehrwersteuersatz.ToString();
                kosten_uebergabevorrichtung_umrandung.mwst_satz = Mehrwersteuersatz.ToString();
                kosten_hakasten.mwst_satz = Mehrwersteuersatz.ToString();
                kosten_nur_separateArbeitsblaetter.mwst_satz = Mehrwersteuersatz.ToString();
                kosten_abzuegl_separateArbeitsblaetter.mwst_satz = Mehrwersteuersatz.ToString();
            }
            catch (Exception ex)
            {
                // Two entries are logged: a fixed message naming the trade, then the exception
                // text. The method then returns false and leaves the fields partly loaded.
                _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beim Verschieben der " + Name + "-Daten", true, false, 1));
                _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(true, ex.Message, true, false, 1));
                _status = false;
                return _status;
            }
            // Reached only when every lookup and conversion in the chosen branch succeeded.
            return true;
        }

        /// <summary>
        /// Platzhalter für WordVorlage
        /// </summary>
        public Dictionary<string, string> Platzhalter(int omTB, string angebotsnummer, string Jahrkurz, Dictionary<string, string> PHGesamt)
        {
            // Each trade block adds its keys only when its condition holds. A Name that matches no
            // block, or a block whose condition fails, returns the dictionary unchanged.
            // Dictionary.Add throws on a duplicate key, so filling the same dictionary twice for
            // one trade fails.
            if (Name == "Gas")
            {
                // An offer with only a separation and no order type still prints, because either
                // text being non-empty is enough.
                if (auftragsart != "" || abtrennungsart_text != "")
                {
                    // The helper's return value replaces the parameter, so callers have to use the
                    // dictionary this method returns. omTB is only passed through to this helper.
                    PHGesamt = AllgMethoden.PH_FuelleGewerksattribute(this, PHGesamt, omTB);
                    // The separation order uses suffix "/03" and the other orders use "/01", so
                    // offer number "4711" gives "Arbeitsauftrag Nr. 4711/03" and "Arbeitsauftrag
                    // Nr. 4711/01".
                    PHGesamt.Add("PH_GAS_ARBAUFTRNR_ABTRENN", "Arbeitsauftrag Nr. " + angebotsnummer + "/03");
                    PHGesamt.Add("PH_GAS_ARBAUFTRNR_UESCHRANK", "Arbeitsauftrag Nr. " + angebotsnummer + "/01");
                    PHGesamt.Add("PH_GAS_ARBAUFTRNR", "Arbeitsauftrag Nr. " + angebotsnummer + "/01");
                    // Every "XX" in the standing order number is replaced by the short year, so "1
                    // XX 842/100" with Jahrkurz "24" becomes "1 24 842/100".
                    PHGesamt.Add("PH_GAS_DANR_ABTRENN", Regex.Replace(SYVELIO.Allgemein.NVL(dauerauftragsnummer_abtr, ""), "XX", Jahrkurz));
                    PHGesamt.Add("PH_GAS_DANR_UESCHRANK", "1 " + Jahrkurz + " 842/901");
                    PHGesamt.Add("PH_GAS_DANR", Regex.Replace(SYVELIO.Allgemein.NVL(dauerauftragsnummer, ""), "XX", Jahrkurz));
                    PHGesamt.Add("PH_GAS_LSTG", leistung + " kW");
                    // Removes everything from the first comma that has at least one character
                    // after it, so "G4, 6 m³/h" becomes "G4"; a value without a comma is left
                    // unchanged.
                    PHGesamt.Add("PH_GAS_BEMESS", Regex.Replace(SYVELIO.Allgemein.NVL(zaehlergroesse, ""), @",.+$", ""));
                    PHGesamt.Add("PH_GAS_DN", nennweite);
                    PHGesamt.Add("PH_GAS_LL_GS", ll_gs + " m");
                    PHGesamt.Add("PH_GAS_LL_BER", zu_ber_ll_gs + " m");
                    // Only the exact string "0" counts as no contribution; a stored "0,00" or
                    // "0.0" selects the other text.
                    if (bkz == "0")
                    {
                        PHGesamt.Add("PH_G_T_BKZ", "Baukostenzuschuss nach § 11 NDAV entfällt");
                    }
                    else
                    {
                        PHGesamt.Add("PH_G_T_BKZ", "Baukostenzuschuss nach § 11 NDAV");
                    }
                    PHGesamt.Add("PH_GAS_AUFTRAGSART_ABTRENN", "Gas: " + abtrennungsart_text);
                    PHGesamt.Add("PH_GAS_AUFTRAGSART_UESCHRANK", "Gas: " + ueschraenke_text);
                    PHGesamt.Add("PH_GAS_AUFTRAGSART", "Gas: " + auftragsart_text);
                    PHGesamt.Add("PH_GAS_TYPBLATTBEZ", typenblattbezeichnung);
                }
            }
            if (Name == "Wasser")
            {
                if (auftragsart != "" || abtrennungsart_text != "")
                {
                    PHGesamt = AllgMethoden.PH_FuelleGewerksattribute(this, PHGesamt, omTB);
                    PHGesamt.Add("PH_WASSER_ARBAUFTRNR_ABTRENN", "Arbeitsauftrag Nr. " + angebotsnummer + "/03");
                    PHGesamt.Add("PH_WASSER_ARBAUFTRNR_UESCHACHT", "Arbeitsauftrag Nr. " + angebotsnummer + "/01");
                    PHGesamt.Add("PH_WASSER_ARBAUFTRNR", "Arbeitsauftrag Nr. " + angebotsnummer + "/01");
                    // Writes the field itself, so the cabinet text stays "Übergabeschacht" on the
                    // object after this call.
                    ueschraenke_text = "Übergabeschacht";
                    PHGesamt.Add("PH_WASSER_AUFTRAGSART_UESCHACHT", "Wasser: " + ueschraenke_text);
                    PHGesamt.Add("PH_WASSER_AUFTRAGSART_ABTRENN", "Wasser: " + abtrennungsart_text);
                    PHGesamt.Add("PH_WASSER_AUFTRAGSART", "Wasser: " + auftragsart_text);
                    PHGesamt.Add("PH_WASSER_LL_GS", ll_gs + " m");
                    PHGesamt.Add("PH_WASSER_LL_BER", zu_ber_ll_gs + " m");
                    // The meter size holds two parts separated by " | ". This greedy pattern keeps
                    // only the text after the last "| ", so "A | B" prints "B".
                    PHGesamt.Add("PH_WASSER_LEISTG", Regex.Replace(zaehlergroesse.ToString(), @"^.*\|\s", ""));
                    // Keeps only the text before the first " |", so "A | B" prints "A"; without a
                    // separator both placeholders get the whole value.
                    PHGesamt.Add("PH_WASSER_ZG", Regex.Replace(zaehlergroesse.ToString(), @"\s\|.+$", ""));
                    PHGesamt.Add("PH_WASSER_DN", nennweite);
                    PHGesamt.Add("PH_WASSER_TYPBLATTBEZ", typenblattbezeichnung);
                }
            }
            if (Name == "Strom")
            {
                if (auftragsart != "" || abtrennungsart_text != "")
                {
                PHGesamt = AllgMethoden.PH_FuelleGewerksattribute(this, PHGesamt, omTB);
                PHGesamt.Add("PH_STROM_LL_GS", ll_gs + " m");
                PHGesamt.Add("PH_STROM_LL_BER", zu_ber_ll_gs + " m");
                PHGesamt.Add("PH_STROM_LQS", kabeltyp);
                PHGesamt.Add("PH_STROM_HAK", kabelhausanschluss);
                // The greedy pattern keeps only the text after the last ", ", so "30 kW, 50 A"
                // prints "50 A"; text without ", " is printed unchanged.
                PHGesamt.Add("PH_STROM_HASS", Regex.Replace(absicherung, @"^.+, ", ""));
                PHGesamt.Add("PH_STROM_TYPENBLATT", typenblattbezeichnung);
                ueschraenke_text = "Zähleranschlusssäule";
                PHGesamt.Add("PH_STROM_AUFTRAGSART_ZSAEULE", "Strom: " + ueschraenke_text);
                PHGesamt.Add("PH_STROM_AUFTRAGSART_ABTRENN", "Strom: " + abtrennungsart_text);
                PHGesamt.Add("PH_STROM_AUFTRAGSART_HAKASTEN", "Strom: " + name_hakasten);
                PHGesamt.Add("PH_STROM_AUFTRAGSART", "Strom: " + auftragsart_text);
                PHGesamt.Add("PH_STROM_ARBAUFTRNR_ABTRENN", "Arbeitsauftrag Nr. " + angebotsnummer + "/03");
                PHGesamt.Add("PH_STROM_ARBAUFTRNR_ZSAEULE", "Arbeitsauftrag Nr. " + angebotsnummer + "/01");
                PHGesamt.Add("PH_STROM_ARBAUFTRNR_HAKASTEN", "Arbeitsauftrag Nr. " + angebotsnummer + "/01");
                PHGesamt.Add("PH_STROM_ARBAUFTRNR", "Arbeitsauftrag Nr. " + angebotsnummer + "/01");
                // The order of the checks matters: a contribution of "0" wins even for the order
                // types tested below. After that, the exact type "Neuerstellung nach Abtrennung"
                // is tested before the substring checks for Umlegung, Verlängerung and Änderung.
                if (bkz == "0")
                {
                    PHGesamt.Add("PH_S_T_BKZ", "Baukostenzuschuss nach §11 NAV entfällt");
                }
                else if (auftragsart == "Neuerstellung nach Abtrennung")
                {
                    PHGesamt.Add("PH_S_T_BKZ", "BKZ: Leistungserhöhung nach erf. Abtrennung");
                }
                else if (auftragsart.Contains("Umlegung") || auftragsart.Contains("Verlängerung") || auftragsart.Contains("Änderung"))
                {
                    PHGesamt.Add("PH_S_T_BKZ", "BKZ: Leistungserhöhung");
                }
                else
                {
                    PHGesamt.Add("PH_S_T_BKZ", "Baukostenzuschuss nach §11 NAV");
                }
                }
            }
            // Unlike Gas, Wasser and Strom, Fernwärme needs a non-empty order type; a separation
            // text alone does not print it.
            if (Name == "Fernwärme" && auftragsart != "")
            {
                PHGesamt = AllgMethoden.PH_FuelleGewerksattribute(this, PHGesamt, omTB);
                PHGesamt.Add("PH_FW_ARBAUFTRNR", "Arbeitsauftrag Nr. " + angebotsnummer + "/01");
                PHGesamt.Add("PH_FW_AUFTRAGSART", "Fernwärme: " + auftragsart_text);
                PHGesamt.Add("PH_FW_LL_S", ll_strasse + " m");
                PHGesamt.Add("PH_FW_LL_GS", ll_gs + " m");
                PHGesamt.Add("PH_FW_LL_K", zu_ber_ll_kl + " m");
                // The total uses the chargeable cellar length zu_ber_ll_kl, not ll_kl, just like
                // PH_FW_LL_K. For example, street 12, plot 8 and cellar 3 give "23 m". The sum is
                // formatted with the current culture, and a non-numeric length throws
                // FormatException.
                PHGesamt.Add("PH_FW_LL_GESAMT", (Convert.ToDouble(SYVELIO.Allgemein.NVL(ll_strasse, "0")) + Convert.ToDouble(SYVELIO.Allgemein.NVL(ll_gs, "0")) + Convert.ToDouble(SYVELIO.Allgemein.NVL(zu_ber_ll_kl, "0"))).ToString() + " m");
                PHGesamt.Add("PH_FW_ANSCHLWERT", fw_leist.ToString() + " kW");
                // Removes the "DN " prefix, so "DN 32" prints as "32".
                PHGesamt.Add("PH_FW_DN", Regex.Replace(nennweite, @"DN ", ""));
            }
            // Only null and the exact string "0" are excluded, so an empty total (the fallback in
            // the load) or "0,00" still prints this block.
            if (Name == "Mehrsparten-Hauseinführung" && ges_otb_omwst != null && ges_otb_omwst != "0")
            {
                PHGesamt = AllgMethoden.PH_FuelleGewerksattribute(this, PHGesamt, omTB);
                PHGesamt.Add("PH_MSP_ARBAUFTRNR", "Arbeitsauftrag Nr. " + angebotsnummer + "/01");
                PHGesamt.Add("PH_MSP_AUFTRAGSART", "Mehrsparteneinführung");
            }
            if (Name == "LWL" && auftragsart != "")
            {
                PHGesamt = AllgMethoden.PH_FuelleGewerksattribute(this, PHGesamt, omTB);
                PHGesamt.Add("PH_LWL_FARBCODE", farbcode_mikrorohr);
                PHGesamt.Add("PH_LWL_ARBAUFTRNR", "Arbeitsauftrag Nr. " + angebotsnummer + "/01");
                // For this exact order type the leading "Leerrohrverlegung und " is removed from
                // the text, so "Leerrohrverlegung und Fertigstellung ohne Weiterberechnung" prints
                // as "LWL: Fertigstellung ohne Weiterberechnung".
                if (auftragsart == "Leerrohrverlegung und Fertigstellung")
                {
                    PHGesamt.Add("PH_LWL_AUFTRAGSART", "LWL: " + Regex.Replace(auftragsart_text, "Leerrohrverlegung und ", ""));
                }
                else
                {
                    PHGesamt.Add("PH_LWL_AUFTRAGSART", "LWL: " + auftragsart_text);
                }
            }

            // Returns the dictionary the helper returned, or the one passed in if no block ran.
            return PHGesamt;
        }
    }
}
