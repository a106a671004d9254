/*
 * Holds the data of one utility trade within a connection offer: its identifiers, many cost and
 * technical values kept as strings, and cost items for disconnection, the handover device and
 * separate sheets. The constructor ties the trade to a database connection, an mdb object and a
 * Gewerksdaten helper that receives this instance, so that helper can work on the fields.
 * Gewerk_FormeAuftragsartUm turns the raw order type and disconnection choice into the phrases
 * used in offer texts. HoleMehrwersteuerberechnungsfälle picks the VAT case from the trade's own
 * VAT amount and that of the disconnection cost item. mdbSQLbefehl builds the lookup for this
 * trade's table definition from the table id passed in.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SYVELIO;
using static SYVELIO.Datenbankfunktionen;
using static SYVELIO.Allgemein;

namespace Hausanschlussangebote {
    public class Gewerk : Protokollierung {
        public Gewerk(string Gewerksname, string UDVTabellenid, string Name_Übergabevorrichtung, Orcl orcl, mdb mdbe, string OracleNamePrimärSchlüsselSpalte) {
            Name = Gewerksname;
            _status = true;
            // Uebergabevorrichtung is created by its field initializer, which runs before this
            // constructor body, so its Name can be set here.
            Uebergabevorrichtung.Name = Name_Übergabevorrichtung;
            _orcl = orcl;
            _mdb = mdbe;
            // Gewerksdaten is built after _orcl and _mdb are assigned, so it receives the
            // connection objects passed to this constructor rather than nulls.
            _gewerksdaten = new Gewerksdaten(_orcl,_mdb , this);
            _udvtabellenid = UDVTabellenid;
            _oraclenameprimärschlüsselspalte = OracleNamePrimärSchlüsselSpalte;
        }

        private Orcl _orcl;
        public Orcl ORCL {
            get { return _orcl; }
            set { _orcl = value; }
        }

        private string _oraclenameprimärschlüsselspalte;
        public string OracleNamePrimärschlüsselspalte {
            get { return _oraclenameprimärschlüsselspalte; }
            set { _oraclenameprimärschlüsselspalte = value; }
        }

        private mdb _mdb;
        public mdb MDB {
            get { return _mdb; }
            set { _mdb = value; }
        }

        private string _udvtabellenid;
        public string UDVTabellenId {
            get { return _udvtabellenid; }
            set { _udvtabellenid = value; }
        }

        public Dictionary<string, string> Lesekontrolle;

        public string xlsPos { get; set; }
        public string[] Inhalt { get; set; }
        public string Name { get; set; }
        public string Kuerzel { get; set; }

        public string id { get; set; }
        public string id_sparte { get; set; }
        public bool reines_fw_angebot { get; set; }

        private Gewerksdaten _gewerksdaten;
        public Gewerksdaten GewerksDaten {
            get { return _gewerksdaten; }
            set { _gewerksdaten = value; }
        }

        private string _sql_befehl;
        public string SQLbefehl {
            get { return _sql_befehl; }
            // Rejects null or empty commands with a message box naming the trade and leaves the
            // previous value, which starts as null.
            set {
                if (value != null && value.Length > 0) {
                    _sql_befehl = value;
                } else {
                    MeldungsFenster.Zeigen("SQL-Befehl darf nicht leer sein!\n" + Name);
                    return;
                }
            }
        }
        /// <summary>
        /// Selects the stored SQL text, ID and SQL_MutterIdKlausel of the row whose Titel equals
        /// the table id, with single quotes doubled inside the literal, so O'X is written as
        /// 'O''X'; a null table id gives an empty title.
        /// </summary>
        public string mdbSQLbefehl {
            get { return @"SELECT [SQL], ID, SQL_MutterIdKlausel FROM T_Sachdaten_Tabellen WHERE Titel = '" + (_udvtabellenid ?? "").Replace("'", "''") + "'";}
        }

        public string kosten_absicherung { get; set; }

        /// <summary>
        /// Starts at -99 until a rate is assigned; the rate is used as a fraction, so the text
        /// methods below multiply it by 100.
        /// </summary>
        private double _mehrwersteuersatz = -99;
        public double Mehrwersteuersatz {
            get {
                return _mehrwersteuersatz;
            }
            set {
                _mehrwersteuersatz = value;
            }
        }
        public string kosten_pauschal_otb { get; set; }
        public string kosten_pauschal_mtb { get; set; }
        public string bkz { get; set; }
        public string pauschkostennlass { get; set; }
        public string kostennlass_grund { get; set; }
        public string kostennlass_betrag { get; set; }
        public string kosten_leerrohr { get; set; }
        public string zuschlag_gs_otb { get; set; }
        public string zuschlag_gs_mtb { get; set; }
        public string kosten_ll_gs_otb { get; set; }
        public string kosten_ll_gs_mtb { get; set; }
        public string mpreis_strasse { get; set; }
        public string kosten_ltg_strasse { get; set; }
        public string kosten_vorverleg { get; set; }
        public string kosten_baustromwasser { get; set; }
        public string ges_otb_omwst { get; set; }
        public string ges_mtb_omwst { get; set; }
        public string mwst_otb { get; set; }
        public string mwst_mtb { get; set; }
        public string ges_otb { get; set; }
        public string ges_mtb { get; set; }
        public string kosten_uebstation { get; set; }
        public string kosten_uebstation_abzgl_bauseits { get; set; }
        public string kostennlass_station_bauseits { get; set; }
        public string bkz_entfaellt { get; set; }
        public string kostenn_bkz_entfaellt_2018 { get; set; }
        public string kosten_durchbruch { get; set; }
        public string auftragsart { get; set; }
        public string typenblattbezeichnung { get;set; }
        public string abtren_janein { get; set; }
        public string leist_vor_abtrennung { get; set; }
        public string dauerauftragsnummer { get; set; }
        public string dauerauftragsnummer_abtr { get; set; }
        public string ll_strasse { get; set; }
        public string ll_gs { get; set; }
        public string zu_ber_ll_strasse { get; set; }
        public string zu_ber_ll_gs { get; set; }
        public string laenge_leerrohr { get; set; }
        public string art_leerrohr { get; set; }
        public string spannungsebene { get; set; }
        public string absicherung { get; set; }
        public string abs_absi { get; set; }
        public string abs_leist { get; set; }

        private string _kabeltyp;
        public string kabeltyp {
            get { return _kabeltyp; }
            set {
                _kabeltyp = value;
            }
        }

        public string kabelhausanschluss { get; set; }
        public string fw_leist { get; set; }
        public string ll_kl { get; set; }
        public string zu_ber_ll_kl { get; set; }
        public string verst_stromanschluss { get; set; }
        public string name_hakasten { get; set; }

        public string auftragsart_text { get; set; }

        public string abtrennungsart_text { get; set; }
        public string ueschraenke_text { get; set; }
        public string auftrags_und_abtrennungsart_text { get; set; }
        public string nennweite { get; set; }
        public string gebietstyp { get; set; }
        public string zaehlergroesse { get; set; }
        public string druckstufe { get; set; }
        public string leistung { get; set; }
        public string mindest_unterschr { get; set; }
        public string umsteller { get; set; }
        public string mitversorgt { get; set; }
        public string zuschlag_kl { get; set; }
        public string kosten_ll_kl { get; set; }
        public string kosten_pauschal_kl { get; set; }
        public string msp { get; set; }
        public string msp_bohrung { get; set; }
        public string hauseinfuehrungstyp { get; set; }
        public string farbcode_mikrorohr { get; set; }
        public string weiterberechnung { get; set; }
        public string max_on_buchung { get; set; }

        /// <summary>
        /// Created together with the object so the constructor can set its Name; Umrandung stays
        /// null until set elsewhere.
        /// </summary>
        public Übergabevorrichtung Uebergabevorrichtung = new Übergabevorrichtung();

        /// <summary>
        /// Each cost item starts as an empty Kostenposten, so these getters return a usable object
        /// unless a caller assigns null.
        /// </summary>
        private Kostenposten _kosten_abtrennung = new Kostenposten();
        public Kostenposten kosten_abtrennung {
            get { return _kosten_abtrennung; }
            set { _kosten_abtrennung = value; }
        }

        private Kostenposten _kosten_uebergabevorrichtung = new Kostenposten();
        public Kostenposten kosten_uebergabevorrichtung {
            get { return _kosten_uebergabevorrichtung; }
            set { _kosten_uebergabevorrichtung = value; }
        }


        private Kostenposten _kosten_uebergabevorrichtung_umrandung = new Kostenposten();
        public Kostenposten kosten_uebergabevorrichtung_umrandung {
            get { return _kosten_uebergabevorrichtung_umrandung; }
            set { _kosten_uebergabevorrichtung_umrandung = value; }
        }

        private Kostenposten _kosten_hakasten = new Kostenposten();
        public Kostenposten kosten_hakasten {
            get { return _kosten_hakasten; }
            set { _kosten_hakasten = value; }
        }

        private Kostenposten _kosten_nur_separateArbeitsblaetter = new Kostenposten();
        public Kostenposten kosten_nur_separateArbeitsblaetter {
            get { return _kosten_nur_separateArbeitsblaetter; }
            set { _kosten_nur_separateArbeitsblaetter= value; }
        }

        private Kostenposten _kosten_abzuegl_separateArbeitsblaetter = new Kostenposten();
        public Kostenposten kosten_abzuegl_separateArbeitsblaetter {
            get { return _kosten_abzuegl_separateArbeitsblaetter; }
            set { _kosten_abzuegl_separateArbeitsblaetter= value; }
        }

        #region Klassendeklarationen
        /// <summary>Klasse für die einzelnen Kostenpositionen
        /// <para>bkz</para>
        /// </summary>
        public class Kosten {
            public double BKZ { get; set; }
        }
        /// <summary>Klasse für die Übergabevorrichtung
        /// <para>Name</para>
        /// <para>Umrandung</para>
        /// </summary>
        public class Übergabevorrichtung {

            private string _uevnname;
            /// <summary>Name der Übergabevorrichtung
            /// </summary>
            public string Name {
                get { return _uevnname; }
                set { _uevnname = value; }
            }

            private string _umrandung;
            /// <summary>Art der Umrandung: verkehrsfest, nicht verkehrsfest
            /// </summary>
            public string Umrandung {
                get { return _umrandung; }
                set { _umrandung = value; }
            }
        }
        #endregion 

        /// <summary>
        /// Fills auftragsart_text, abtrennungsart_text and auftrags_und_abtrennungsart_text from
        /// auftragsart, abtren_janein and Name, and may reset abtren_janein to "", so it must run
        /// after those are loaded and before the texts are used. Example with Name "Gas":
        /// auftragsart "Umlegung" and abtren_janein "endgültig" first give "Umlegung und endgültige
        /// Abtrennung", which the second stage turns into "Umlegung und endg. Abtrennung einer
        /// Gashausanschlussleitung".
        /// </summary>
        public void Gewerk_FormeAuftragsartUm() {
            auftragsart_text = auftragsart;
            abtrennungsart_text = abtren_janein;

            // With no order type the text is only the disconnection, capitalised because it starts
            // the sentence; a null abtren_janein is treated as empty.
            if (auftragsart == null || auftragsart == "") {
                // A value of "nein" passes through unchanged here, unlike the branch below where
                // it is cleared.
                abtrennungsart_text = Regex.Replace(Regex.Replace(NVL(abtrennungsart_text, ""), "provisorisch", "Provisorische Abtrennung"), "endgültig", "Endgültige Abtrennung");
                auftrags_und_abtrennungsart_text = abtrennungsart_text;
           } else {
                // A null value counts as "nein"; then abtren_janein itself is cleared to "" so
                // later readers see no disconnection, and the combined text is the order type
                // alone.
                if (NVL(abtren_janein, "nein") == "nein") {
                    abtren_janein = "";
                    abtrennungsart_text = abtren_janein;
                    auftrags_und_abtrennungsart_text = auftragsart_text;

                } else {
                    // Lower case because the phrase follows the order type after " und ".
                    abtrennungsart_text = Regex.Replace(Regex.Replace(abtrennungsart_text, "provisorisch", "provisorische Abtrennung"), "endgültig", "endgültige Abtrennung");
                    auftrags_und_abtrennungsart_text = auftragsart_text + " und " + abtrennungsart_text;
                }
            }

            // Name is joined directly to the word, e.g. Name "Wasser" gives "einer
            // Wasserhausanschlussleitung".
            string hausanschlussleitung_als_hilfsvariable = "einer " + Name + "hausanschlussleitung";

            if (auftragsart != null && auftragsart != "") {
                // Steps run in order: drop "GW im gemeins. Graben", drop "mit" followed by two
                // spaces, append the line phrase after a final "Abtrennung", replace a trailing ",
                // " or " mit " with the phrase plus the GW note, append the phrase when the whole
                // text is one of five bare verbs, then shorten endgültige and provisorische.
                // Removing the GW note first exposes the trailing " mit ", so with Name "Gas" the
                // text "Neuerstellung mit GW im gemeins. Graben" ends as "Neuerstellung einer
                // Gashausanschlussleitung, GW im gemeins. Graben".
                string auftrags_und_abtrennungsart_text_hilfsvariable = Regex.Replace(Regex.Replace(Regex.Replace(Regex.Replace(Regex.Replace(Regex.Replace(Regex.Replace(auftrags_und_abtrennungsart_text, @"GW im gemeins. Graben", ""), @"mit  ", ""), @"Abtrennung$", "Abtrennung " + hausanschlussleitung_als_hilfsvariable), "(, $| mit $)", " " + hausanschlussleitung_als_hilfsvariable + ", GW im gemeins. Graben"), "^(Neuerstellung|Vorverlegung|Verlängerung|Umlegung|Änderung)$", "$1 " + hausanschlussleitung_als_hilfsvariable), "endgültige", "endg."), "provisorische", "prov.");
                auftrags_und_abtrennungsart_text = auftrags_und_abtrennungsart_text_hilfsvariable;
            } else {
                // Same chain without the verb rule and without abbreviation, so the words stay
                // written out; e.g. "Endgültige Abtrennung" with Name "Gas" becomes "Endgültige
                // Abtrennung einer Gashausanschlussleitung".
                string auftrags_und_abtrennungsart_text_hilfsvariable = Regex.Replace(Regex.Replace(Regex.Replace(Regex.Replace(abtrennungsart_text, @"GW im gemeins. Graben", ""), @"mit  ", ""), @"Abtrennung$", "Abtrennung " + hausanschlussleitung_als_hilfsvariable), "(, $| mit $)", " " + hausanschlussleitung_als_hilfsvariable + ", GW im gemeins. Graben");
                auftrags_und_abtrennungsart_text = auftrags_und_abtrennungsart_text_hilfsvariable;
            }

        }

        /// <summary>
        /// With a rate of 0.19 this gives "19% Mehrwertsteuer".
        /// </summary>
        public string MWSt_xProzentMehrwertsteuer() {
            return ((_mehrwersteuersatz * 100).ToString() + "% Mehrwertsteuer");
        }

        public string MWSt_xProzentMWSt() {
            return ((_mehrwersteuersatz * 100).ToString() + "% MWSt.");
        }

        /// <summary>
        /// Classifies the VAT situation from the trade's own mwst_otb and the disconnection item's
        /// mwst_otb, each counted as absent when null or "0"; reading the item's mwst_otb or
        /// mwst_satz shows a message box if its rate is empty.
        /// </summary>
        internal string HoleMehrwersteuerberechnungsfälle() {
            if (NVL(mwst_otb, "0") != "0") {
                if (NVL(_kosten_abtrennung.mwst_otb, "0") != "0") {
                    // The rates are compared as text, so the item's stored rate string must match
                    // this trade's rate exactly as double.ToString() formats it in the current
                    // culture, otherwise the "unterschiedlicher" case is reported.
                    if (NVL(_kosten_abtrennung.mwst_satz, "0") == NVL(_mehrwersteuersatz.ToString(), "0")) {
                        return "Auftragsart mit Abtrennung, gleicher MWSt-Satz";
                    } else {
                        return "Auftragsart mit Abtrennung, unterschiedlicher MWSt-Satz";
                    }
                } else {
                    return "Auftragsart ohne Abtrennung";
                }
            } else if (NVL(_kosten_abtrennung.mwst_otb, "0") != "0") {
                // Reached when the trade itself carries no VAT amount but the disconnection does;
                // "" means neither has one.
                return "nur Abtrennung";
            } else {
                return "";
            }
        }
        
    }

}
