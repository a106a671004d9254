/*
 * Gathers all the data a house-connection offer needs for one offer id and puts it into one shared
 * rueckwerte_daten object. It reads SQL templates and template file names from the local parameter
 * table through _mdb, runs the project and contact queries against _orcl, and fills project data,
 * contacts and a growing map of PH_ placeholder texts. Unless the caller only copies contacts, it
 * then reads each selected trade, lets each trade add its own placeholders, and sums the trade
 * costs into offer-wide totals and title-page texts. The outcome is reported through the inherited
 * _status flag and _ereignisliste event list. The same _gelesen object is returned on every path,
 * so callers must check the status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SYVELIO;
using static SYVELIO.Allgemein;

namespace Hausanschlussangebote
{
    /// <summary>
    /// Holds the two database connections and the single rueckwerte_daten instance that
    /// LeseParasUndDaten fills; _status and _ereignisliste are not declared here and come from the
    /// Protokollierung base class.
    /// </summary>
    public class Daten : SYVELIO.Protokollierung
    {
        #region private Variablen
        /// <summary>
        /// Local parameter store; results are read back as AbfragenDict[result name][key
        /// value][column], with the key column given as the third argument of Abfrage.
        /// </summary>
        SYVELIO.Datenbankfunktionen.mdb _mdb;
        /// <summary>
        /// Main data source; each Abfrage call stores its result under the name passed as its first
        /// argument, and later code reads it through AbfragenDict or Abfragen by that name.
        /// </summary>
        SYVELIO.Datenbankfunktionen.Orcl _orcl;
        /// <summary>
        /// Created once in the constructor; every call of LeseParasUndDaten writes into this same
        /// instance instead of creating a fresh one.
        /// </summary>
        rueckwerte_daten _gelesen;
        /// <summary>
        /// Starts empty; LeseParasUndDaten never touches it, and it is only read or replaced
        /// through TemporäreDatenablage.
        /// </summary>
        Dictionary<string, string> _tempdatenablage = new Dictionary<string, string>();
        #endregion

        public Daten(SYVELIO.Datenbankfunktionen.Orcl orcl, SYVELIO.Datenbankfunktionen.mdb mdbe)
        {
            // rueckwerte_daten gets the same two connections, so it works on the same query stores
            // that this class fills.
            _gelesen = new rueckwerte_daten(orcl, mdbe);
            _mdb = mdbe;
            _orcl = orcl;
        }

        /// <summary>
        /// Returns the object being filled, which is the same instance that LeseParasUndDaten
        /// returns.
        /// </summary>
        public rueckwerte_daten Gelesen
        {
            get { return _gelesen; }
        }

        /// <summary>
        /// Flag, ob es sich um ein reines FW-Angebot handelt, da dann die weiteren LWL-Aufträge komplett im FW-Gewerk einfliessen sollen, da keine Weiterberechnung stattfindet&lt;br&gt;
        /// Steht nach dem Aufruf von LeseParasUndDaten zur Verfügung
        /// </summary>
        public bool reines_fw_angebot { get; set; }

        /// <summary>
        /// Füllung erst nach dem Aufruf von LeseParasUndDaten möglich
        /// Enthält temporäre Dateninhalte, wie im Fall des Anlegens eines Angebots in der Funktion xlsBearbeiten.Arbeitsauftraege() das passende Angebotssubtypenkürzel 'LN'/'HA' für die XML-Hausanschlussanbindung
        /// </summary>
        public Dictionary<string, string> TemporäreDatenablage
        {
            get { return _tempdatenablage; }
            // The setter replaces the whole dictionary, so any reference to the previous
            // dictionary held elsewhere no longer sees new entries.
            set { _tempdatenablage = value; }
        }

        #region Parameter und Daten einlesen

        /// <summary>
        /// Alle ungelesenen Infos holen.
        /// </summary>
        public rueckwerte_daten LeseParasUndDaten(int angebotsid, int omTB, string Verwendungszweck)
        {
            // Resets the status at the start so a failure from an earlier call does not carry
            // over. Verwendungszweck steers the run: "Angebotserstellung" turns contact read
            // failures into visible warnings, and "KontakteKopierenZwischenProjekten" stops once
            // the project and contact placeholders are filled.
            _status = true;
            Console.WriteLine("\n------------\n01-Daten");
            // Holds the name of the section currently being configured, so the catch below can say
            // which lookup failed. It is still empty while the template names are read, so a
            // failure there reports an empty name.
            string Datenbankbefehl = "";
            
            // Jahr zweistellig für die Platzhalter
            string heuteJahr = (DateTime.Now.Year - 2000).ToString();
            AllgMethoden alm = new AllgMethoden();
            Zusatzvereinbarung zv = new Zusatzvereinbarung();
            Zusatzvereinbarung zusatzvereinbarung = new Zusatzvereinbarung();

            // The outer try contains nothing but the inner try/catch, so its own catch is reached
            // only when the inner catch handler itself throws.
            try
            {
            // Any exception after the template lookups ends up in the inner catch at the bottom.
            // That catch shows a message and clears the status, then falls through to the final
            // return.
            try
            {
                #region Projekt- Kontakt- und Sonstige Konstante Daten lesen

                // All three lookups read T_Allgemeine_Parameter keyed by NAME. The third pattern
                // also matches the entries of the first two, so the Script_fuer_Adressen result
                // holds every ExcelExport_HA > Angebot > entry, including the address SQL used
                // below.
                _mdb.Abfrage("Projekt", "SELECT NAME, WERT FROM T_Allgemeine_Parameter WHERE NAME = 'ExcelExport_HA > Angebot > SQL Projektinfos'", "Name");
                _mdb.Abfrage("Vorlagen", "SELECT NAME, WERT FROM T_Allgemeine_Parameter WHERE NAME LIKE 'ExcelExport_HA > Angebot > Vorlage%' ", "Name");
                _mdb.Abfrage("Script_fuer_Adressen", "SELECT NAME, WERT FROM T_Allgemeine_Parameter WHERE NAME LIKE 'ExcelExport_HA > Angebot >%' ", "Name");

                try
                {
                    // Each lookup indexes by result name, then parameter name, then column. If a
                    // parameter row is missing and the lookup throws, the catch below logs the
                    // error and returns early.
                    _gelesen.xlsPfad_ziel = _mdb.AbfragenDict["Vorlagen"]["ExcelExport_HA > Angebot > Vorlagenpfad"]["WERT"];
                    _gelesen.xlsName = _mdb.AbfragenDict["Vorlagen"]["ExcelExport_HA > Angebot > Vorlagenname Einzeln"]["WERT"];
                    _gelesen.xlsName_fw = _mdb.AbfragenDict["Vorlagen"]["ExcelExport_HA > Angebot > Vorlagenname Fernwärme"]["WERT"];

                    #region Projektdaten
                    Datenbankbefehl = "Projekt";
                    // A WHERE clause is appended to the stored project SQL here, so the stored
                    // text must not contain one. The address templates below are extended with AND
                    // instead, so they must already end inside a WHERE condition.
                    _gelesen.projekt.SQLbefehl = _mdb.AbfragenDict["Projekt"]["ExcelExport_HA > Angebot > SQL Projektinfos"]["WERT"] + " WHERE kon.ID = " + angebotsid;
                        _orcl.Abfrage("Projekt", _gelesen.projekt.SQLbefehl, "ID");
                    // A failed project query stops the whole read. The connection's own messages
                    // are copied first, so the cause appears before this method's summary entry.
                    if (_orcl.Status == false)
                    {
                        _ereignisliste.AddRange(_orcl.Meldungsliste);
                        _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beim Einlesen der Projektdaten von Projekt mit Id '" + angebotsid + "'", true, true, 1));
                        _status = false;

                        return _gelesen;
                    }
                    #endregion


                    #region Architekt
                    Datenbankbefehl = "Architekt";
                    // Only the SQL texts are built in this block; the contact queries run further
                    // down, after the project data has been moved into _gelesen.
                    _gelesen.kontakte.Architekt.SQLbefehl = _mdb.AbfragenDict["Script_fuer_Adressen"]["ExcelExport_HA > Angebot > SQL Adresse Architekt"]["WERT"] + " AND kon.ID = " + angebotsid;
                    #endregion

                    #region Bauherr
                    Datenbankbefehl = "Bauherr";
                    _gelesen.kontakte.Bauherr.SQLbefehl = _mdb.AbfragenDict["Script_fuer_Adressen"]["ExcelExport_HA > Angebot > SQL Adresse Bauherr"]["WERT"] + " AND kon.ID = " + angebotsid;
                    #endregion

                    #region Schriftverkehr
                    Datenbankbefehl = "Schriftverkehr";
                    _gelesen.kontakte.Schriftverkehr.SQLbefehl = _mdb.AbfragenDict["Script_fuer_Adressen"]["ExcelExport_HA > Angebot > SQL Adresse Schriftwechsel"]["WERT"] + " AND kon.ID = " + angebotsid;
                    #endregion
                    #region Kostentraeger
                    Datenbankbefehl = "Kostentraeger";
                    _gelesen.kontakte.Kostentraeger.SQLbefehl = _mdb.AbfragenDict["Script_fuer_Adressen"]["ExcelExport_HA > Angebot > SQL Adresse Kostenträger"]["WERT"] + " AND kon.ID = " + angebotsid;
                    #endregion


                    #region Projektverantwortlicher
                    Datenbankbefehl = "Projektverantwortlicher";
                    _gelesen.kontakte.Projektverantwortlicher.SQLbefehl = _mdb.AbfragenDict["Script_fuer_Adressen"]["ExcelExport_HA > Angebot > SQL Kontakt Projektverantwortlicher"]["WERT"] + " AND kon.ID = " + angebotsid;
                    #endregion
                    #region Tiefbaufirma                
                    Datenbankbefehl = "Firma_Tiefbau";
                    _gelesen.kontakte.Firma_Tiefbau.SQLbefehl = _mdb.AbfragenDict["Script_fuer_Adressen"]["ExcelExport_HA > Angebot > Firma Tiefbau"]["WERT"] + " AND kon.ID = " + angebotsid;                
                    #endregion
                    #region Rohrbaufirma
                    Datenbankbefehl = "Firma_Rohrbau";
                    _gelesen.kontakte.Firma_Rohrbau.SQLbefehl = _mdb.AbfragenDict["Script_fuer_Adressen"]["ExcelExport_HA > Angebot > Firma Rohrbau"]["WERT"] + " AND kon.ID = " + angebotsid;        
                    #endregion

                    #region Kabelbaufirma
                    Datenbankbefehl = "Firma_Strom";
                    _gelesen.kontakte.Firma_Strom.SQLbefehl = _mdb.AbfragenDict["Script_fuer_Adressen"]["ExcelExport_HA > Angebot > Firma Strom"]["WERT"] + " AND kon.ID = " + angebotsid;
                    #endregion

                    #region Baubeauftragter
                    Datenbankbefehl = "Baubeauftragter";
                    _gelesen.kontakte.Baubeauftragter.SQLbefehl = _mdb.AbfragenDict["Script_fuer_Adressen"]["ExcelExport_HA > Angebot > SQL Kontakt Baubeauftragte"]["WERT"] + " AND kon.ID = " + angebotsid;
                    #endregion

                }
                catch (Exception ex)
                {
                    // Reports the section last assigned to Datenbankbefehl, then returns the
                    // partly filled object with status false.
                    _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beim Einlesen der Kontaktdaten von Person '" + Datenbankbefehl + "'", true, true, 1));
                    _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(true, ex.Message, false, true, 1));
                    _status = false;

                    return _gelesen;
                }
                #endregion
                // Runs before dbVerschiebeProjektdaten, so both the Projekt and the Angebotsnummer
                // results are already present in _orcl when the project fields are filled.
                _orcl.Abfrage("Angebotsnummer", "SELECT ANGEBOTSNUMMER, ID FROM LORBEVEL_SACHINFO.T_ANGEBOTE_HA_GRUNDDATEN WHERE ID = " + angebotsid, "ID");
                _gelesen.projekt.dbVerschiebeProjektdaten();

                // These placeholders take values from project fields, so they must come after
                // dbVerschiebeProjektdaten.
                _gelesen.Platzhalter.Add("PH_DATUM", Datumsfunktionen.HoleHeutigesDatum2stellig());
                _gelesen.Platzhalter.Add("PH_WARTEZEIT", _gelesen.projekt.Wartezeit);
                _gelesen.Platzhalter.Add("PH_TERMINWUNSCH_KUNDE", _gelesen.projekt.Terminwunsch_Kunde);
                _gelesen.Platzhalter.Add("PH_ERSATZTERMINWUNSCH_KUNDE", _gelesen.projekt.Terminwunsch_Kunde_Ersatztermin);
                #region Platzhalter füllen
                #region Projektdaten
                // When Gemeinde and Gemarkung are equal the name is printed once after the PLZ.
                // Otherwise the Gemarkung follows a hyphen, e.g. Gemeinde A and Gemarkung B give
                // "11111 A-B".
                if (_gelesen.projekt.Gemeinde == _gelesen.projekt.Gemarkung)
                {
                    _gelesen.Platzhalter.Add("PH_PROJEKT_PLZGEMEINDE", _gelesen.projekt.PLZ + " " + _gelesen.projekt.Gemeinde);
                }
                else
                {
                    _gelesen.Platzhalter.Add("PH_PROJEKT_PLZGEMEINDE", _gelesen.projekt.PLZ + " " + _gelesen.projekt.Gemeinde + "-" + _gelesen.projekt.Gemarkung);
                }

                string kopfzeilengemeinde = _gelesen.projekt.Kopfzeile;
                string kopfzeileOnStrHNrFlst = "";
                if (kopfzeilengemeinde != "")
                {
                    // Strips a leading " , " that is left when the first part of the header text
                    // is empty.
                    string neueKopfzeile = Regex.Replace(kopfzeilengemeinde, @"^ , ", "");
                    if (neueKopfzeile != "")
                    {
                        // First removes a "Flst. , " fragment, where the dot matches any
                        // character, then a trailing comma followed by five digits and the rest.
                        // For example, "S 5, Flst. , 11111 Ort" becomes "S 5, 11111 Ort" and then
                        // "S 5".
                        kopfzeileOnStrHNrFlst = Regex.Replace(Regex.Replace(neueKopfzeile, @"Flst. , ", ""), @",\s\d{5}\s.+$", "");
                    }
                    else
                    {
                        // Reached only when stripping left nothing, so the placeholder is filled
                        // with an empty text.
                        kopfzeileOnStrHNrFlst = neueKopfzeile;
                    }
                    _gelesen.Platzhalter.Add("PH_PROJEKT_STRASSEHAUSNR_FLST", kopfzeileOnStrHNrFlst);
                }
                else
                {
                    _gelesen.Platzhalter.Add("PH_PROJEKT_STRASSEHAUSNR_FLST", "");
                }
                _gelesen.Platzhalter.Add("PH_PROJEKT_STRASSEHNR", _gelesen.projekt.Strasse + " " + _gelesen.projekt.HNr);
                _gelesen.Platzhalter.Add("PH_PROJEKT_GEMK_GEMD", _gelesen.projekt.Gemarkung + " (Gemeinde " + _gelesen.projekt.Gemeinde + ")");
                // The prefix is always written, so an empty FlstNr still yields "Flst.-Nr. ".
                _gelesen.Platzhalter.Add("PH_PROJEKT_FLST", "Flst.-Nr. " + _gelesen.projekt.FlstNr);
                // A null FlstNr_Mitversorgt passes this test and yields only the prefix; only an
                // empty string clears the placeholder.
                if (_gelesen.projekt.FlstNr_Mitversorgt != "")
                {
                    _gelesen.Platzhalter.Add("PH_PROJEKT_MITVERSORGT", "Flst.-Nr. " + _gelesen.projekt.FlstNr_Mitversorgt);
                }
                else
                {
                    _gelesen.Platzhalter.Add("PH_PROJEKT_MITVERSORGT", "");
                }
                #endregion

                #region Kontaktdaten
                // Schriftverkehr:
                _gelesen.kontakte.Schriftverkehr.Name = "Schriftverkehr";
                // The contact's Name also serves as the key of its query result, so it is set
                // before Abfrage; dbVerschiebePerson is called right after each query.
                _orcl.Abfrage(_gelesen.kontakte.Schriftverkehr.Name, _gelesen.kontakte.Schriftverkehr.SQLbefehl, "Id");
                _gelesen.kontakte.Schriftverkehr.dbVerschiebePerson();



                // Bauherr:
                _gelesen.kontakte.Bauherr.Name = "Bauherr";
                _orcl.Abfrage(_gelesen.kontakte.Bauherr.Name, _gelesen.kontakte.Bauherr.SQLbefehl, "Id");
                _gelesen.kontakte.Bauherr.dbVerschiebePerson();

                // Kostentraeger:
                _gelesen.kontakte.Kostentraeger.Name = "Kostentraeger";
                _orcl.Abfrage(_gelesen.kontakte.Kostentraeger.Name, _gelesen.kontakte.Kostentraeger.SQLbefehl, "Id");
                _gelesen.kontakte.Kostentraeger.dbVerschiebePerson();


                // Formeln Bauherr + Kontaktaufbau
                _gelesen.Platzhalter.Add("PH_BAUHERR1ZEILE", _gelesen.kontakte.Bauherr.NameAdrIn1Zeile());
                // The mobile number wins when present, otherwise Tel1 is used. The regex cuts a
                // name text containing two or more commas at its first comma: "Firma, Name,
                // Zusatz" becomes "Firma", while a text with a single comma stays whole.
                if (NVL(_gelesen.kontakte.Bauherr.Handy1) == "")
                {
                    _gelesen.Platzhalter.Add("PH_BAUHERRTEL", _gelesen.kontakte.Bauherr.Tel1);
                    _gelesen.Platzhalter.Add("PH_BAUHERRINCLTEL_1ZEILE", Regex.Replace(_gelesen.kontakte.Bauherr.BildeNamenOderFirma(), ",.*,.*$", "") + ", Tel.: " + _gelesen.kontakte.Bauherr.Tel1);
                }
                else
                {
                    _gelesen.Platzhalter.Add("PH_BAUHERRTEL", NVL(_gelesen.kontakte.Bauherr.Handy1, ""));
                    _gelesen.Platzhalter.Add("PH_BAUHERRINCLTEL_1ZEILE", Regex.Replace(_gelesen.kontakte.Bauherr.BildeNamenOderFirma(), ",.*,.*$", "") + ", Tel.: " + _gelesen.kontakte.Bauherr.Handy1);
                }
                _gelesen.Platzhalter.Add("PH_SCHRIFTWECHSEL1ZEILE", _gelesen.kontakte.Schriftverkehr.NameAdrIn1Zeile());

                // The flag is compared as the string "1"; any other value, including null, prints
                // the cost bearer's one-line address.
                if (_gelesen.kontakte.Kostentraeger.Person_gleich_andere_Person == "1")
                {
                    // Kostenträger = Bauherr, also Platzhalter leer
                    _gelesen.Platzhalter.Add("PH_KOSTENTRAEGER1ZEILE", "");
                }
                else
                {
                    // Kostenträger anders, also Adresse
                    _gelesen.Platzhalter.Add("PH_KOSTENTRAEGER1ZEILE", _gelesen.kontakte.Kostentraeger.NameAdrIn1Zeile());
                }

                // Project lead and construction representative are read after the builder
                // placeholders; the project lead's data feeds the title page further down.
                _gelesen.kontakte.Projektverantwortlicher.Name = "Projektverantwortlicher";
                _orcl.Abfrage(_gelesen.kontakte.Projektverantwortlicher.Name, _gelesen.kontakte.Projektverantwortlicher.SQLbefehl, "Id");
                _gelesen.kontakte.Projektverantwortlicher.dbVerschiebePerson();
                // A failed read of the project lead only produces a warning, and only for offer
                // creation. The run continues and _status is left unchanged, so the offer is built
                // with whatever fields were filled.
                if (_gelesen.kontakte.Projektverantwortlicher.Status == false && Verwendungszweck == "Angebotserstellung")
                {
                    SYVELIO.MeldungsFenster.Zeigen("Fehler beim Einlesen der Kontaktdaten des Projektverantwortlichen." +
                        "\r\nAngebot wird erstellt, ist aber fehlerhaft!");
                    _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Fehler beim Einlesen der Kontaktdaten des Projektverantwortlichen", false, true, 1));
                }

                _gelesen.kontakte.Baubeauftragter.Name = "Baubeauftragter";
                _orcl.Abfrage(_gelesen.kontakte.Baubeauftragter.Name, _gelesen.kontakte.Baubeauftragter.SQLbefehl, "Id");
                _gelesen.kontakte.Baubeauftragter.dbVerschiebePerson();
                // Same rule as for the project lead: a warning for offer creation only, with no
                // change to the status.
                if (_gelesen.kontakte.Baubeauftragter.Status == false && Verwendungszweck == "Angebotserstellung")
                {
                    MeldungsFenster.Zeigen("Fehler beim Einlesen der Kontaktdaten des Baubeauftragten." +
                        "\r\nAngebot wird erstellt, ist aber fehlerhaft!");
                    _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Fehler beim Einlesen der Kontaktdaten des Baubeauftragten", false, true, 1));
                }
                // Empty first and last names still leave the separating space, so the placeholder
                // is then a single blank.
                _gelesen.Platzhalter.Add("PH_BB_NAME", _gelesen.kontakte.Baubeauftragter.Vorname1 + " " + _gelesen.kontakte.Baubeauftragter.Nachname1);
                _gelesen.Platzhalter.Add("PH_BB2_NAME", _gelesen.kontakte.Baubeauftragter.Vorname2 + " " + _gelesen.kontakte.Baubeauftragter.Nachname2);

                _gelesen.kontakte.Architekt.Name = "Architekt";
                _orcl.Abfrage(_gelesen.kontakte.Architekt.Name, _gelesen.kontakte.Architekt.SQLbefehl, "Id");
                _gelesen.kontakte.Architekt.dbVerschiebePerson();
                // The architect line uses the firm-oriented formatter, unlike the name-oriented
                // one used for the builder and the correspondence contact.
                _gelesen.Platzhalter.Add("PH_ARCHI1ZEILE", _gelesen.kontakte.Architekt.FirmaAdrIn1Zeile());
                _gelesen.Platzhalter.Add("PH_ARCHI_TEL", _gelesen.kontakte.Architekt.Tel1);
                _gelesen.Platzhalter.Add("PH_ARCHI_HANDY", _gelesen.kontakte.Architekt.Handy1);
                _gelesen.Platzhalter.Add("PH_ARCHI_FAX", _gelesen.kontakte.Architekt.Fax1);
                // For the three construction firms only Name is set before dbVerschiebeBaufirma;
                // this method issues no Abfrage with their stored SQL texts.
                _gelesen.kontakte.Firma_Rohrbau.Name = "Firma_Rohrbau";
                _gelesen.kontakte.Firma_Rohrbau.dbVerschiebeBaufirma();

                _gelesen.kontakte.Firma_Tiefbau.Name = "Firma_Tiefbau";
                _gelesen.kontakte.Firma_Tiefbau.dbVerschiebeBaufirma();

                _gelesen.kontakte.Firma_Strom.Name = "Firma_Strom";
                _gelesen.kontakte.Firma_Strom.dbVerschiebeBaufirma();

                #endregion

                // Copying contacts between projects needs only the data above, so trades, costs
                // and title-page placeholders are skipped for that purpose.
                if (Verwendungszweck != "KontakteKopierenZwischenProjekten")
                {
                    // Collects the trades to read in a fixed order: gas, water, power, district
                    // heating, fibre, then multi-service.
                    List<Gewerk_Angebotsverwaltung> xcVorlage_Gewerkeliste = new List<Gewerk_Angebotsverwaltung>();

                    #region Gewerke einlesen und Liste bauen
                    // Spartenkombi.Contains is a case-sensitive substring test, so a value such as
                    // "Gas/Wasser" selects both the gas and the water trade.
                    if (_gelesen.projekt.Spartenkombi.Contains("Gas"))
                    {
                        _gelesen.gas.ueschraenke_text = "Übergabeschrank";
                        _gelesen.gas.Kuerzel = "G";
                        xcVorlage_Gewerkeliste.Add(_gelesen.gas);
                    }
                    if (_gelesen.projekt.Spartenkombi.Contains("Wasser"))
                    {
                        _gelesen.wasser.Kuerzel = "W";
                        xcVorlage_Gewerkeliste.Add(_gelesen.wasser);
                    }
                    if (_gelesen.projekt.Spartenkombi.Contains("Strom"))
                    {
                        _gelesen.strom.Kuerzel = "S";
                        xcVorlage_Gewerkeliste.Add(_gelesen.strom);
                    }
                    // District heating is selected from its own field instead of Spartenkombi.
                    // Null counts as "0", and any other value includes the trade.
                    if ((NVL(_gelesen.projekt.Sparte_Fernwärme, "0")) != "0")
                    {
                        _gelesen.fernw.Kuerzel = "F";
                        xcVorlage_Gewerkeliste.Add(_gelesen.fernw);
                    }
                    if (_gelesen.projekt.Spartenkombi.Contains("LWL"))
                    {
                        _gelesen.lwl.Kuerzel = "L";
                        xcVorlage_Gewerkeliste.Add(_gelesen.lwl);
                    }

                    // The multi-service trade is added unconditionally, so it is always part of
                    // the loop.
                    _gelesen.mehrsp.Kuerzel = "M";
                    xcVorlage_Gewerkeliste.Add(_gelesen.mehrsp);
                    #endregion

                    #region Schleife über alle Gewerke:
                    // 1. Datensätze lesen (.GewerksDaten.Lesen(angebotsid)
                    // 2. Referenzfelder auflösen (.GewerksDaten.Referenzfelder_auflösen)
                    // 3. Atribute verknüpfen (.Gewerk_VerknüpfeAttribute)

                      foreach (Gewerk_Angebotsverwaltung xcGewerk in xcVorlage_Gewerkeliste)
                    {
                        // Each trade goes through reading, reference resolution, attribute
                        // linking, cost split and placeholder merge in that order. The first
                        // failing step copies the messages of the trade and its data into the
                        // event list and returns with status false, so later trades stay unread.
                        _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Gewerksdaten Lesen von " + xcGewerk.Name + " startet...", false, true, 1));
                        // The table id is built from the trade name and must be set before Lesen.
                        xcGewerk.UDVTabellenId = "Angebote HA > Hausanschlüsse > " + xcGewerk.Name;
                            xcGewerk.GewerksDaten.Lesen(angebotsid);
                        if (!xcGewerk.GewerksDaten.Status)
                        {
                            _ereignisliste.AddRange(xcGewerk.Meldungsliste);
                            _ereignisliste.AddRange(xcGewerk.GewerksDaten.Meldungsliste);
                            _status = false;
                            return _gelesen;
                        }
                        
                        // The multi-service trade skips all steps after reading when the Orcl
                        // result "Mehrsparten-Hauseinführung-Daten" is empty, and that result must
                        // exist by this point. Every other trade always continues.
                        if (xcGewerk.Name != "Mehrsparten-Hauseinführung" || _orcl.AbfragenDict["Mehrsparten-Hauseinführung-Daten"].Count != 0)
                        {
                            _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Referenzfelder Gewerk " + xcGewerk.Name + " auflösen startet...", false, true, 1));
                            xcGewerk.GewerksDaten.Referenzfelder_auflösen(angebotsid);
                            if (!xcGewerk.GewerksDaten.Status)
                            {
                                _ereignisliste.AddRange(xcGewerk.Meldungsliste);
                                _ereignisliste.AddRange(xcGewerk.GewerksDaten.Meldungsliste);
                                _status = false;
                                return _gelesen;
                            }
                                // Attribute linking reports through the trade's own Status, not
                                // the status of its data object as in the two steps before.
                                _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Attributverknüpfungen Gewerk " + xcGewerk.Name + " startet...", false, true, 1));
                                xcGewerk.Gewerk_VerknüpfeAttribute();
                                if (!xcGewerk.Status)
                                {
                                    _ereignisliste.AddRange(xcGewerk.Meldungsliste);
                                    _ereignisliste.AddRange(xcGewerk.GewerksDaten.Meldungsliste);
                                    _status = false;
                                    return _gelesen;
                                }

                            _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "BerechneAufgeteilteKostenSummen Gewerk " + xcGewerk.Name + " startet...", false, true, 1));
                            xlsArbeitsauftraege.BerechneAufgeteilteKostenSummen(xcGewerk, Convert.ToDouble(xcGewerk.Mehrwersteuersatz));

                            _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Platzhalter verschieben für " + this.Gelesen.projekt.Angebotsnummer + " startet...", false, true, 1));
                            // Platzhalter receives the current map and returns the map to keep, so
                            // entries build up trade by trade.
                            _gelesen.Platzhalter = xcGewerk.Platzhalter(omTB, Gelesen.projekt.Angebotsnummer, heuteJahr, _gelesen.Platzhalter);

                        }
                        _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Gewerksdaten Lesen von " + xcGewerk.Name + " wurde beendet.", false, true, 1));
                    }
                    #endregion

                    #region Weitere Angebotsspezifische Dinge: Kostenaufbau je Gewerk (Basisgewerke + Weiterberechnung LWL), Spartenkombis zuammenstellen und LWL-Spezialfall mit Strompaket

                    #region LWL+FW mit reinem FW-Angebot 
                    // The flag from the project row is copied both to this class and to the
                    // district-heating trade. Both branches log the fibre settings that go with
                    // the decision.
                    if(_gelesen.projekt.reines_fw_Angebot == 1)
                        {
                        reines_fw_angebot = true;
                        _gelesen.fernw.reines_fw_angebot = true;
                        _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Es handelt sich um ein reines FW-Angebot mit LWL ohne Weiterberechnung:" +
                            "\r\nSparten: " + _gelesen.projekt.Spartenkombi + "\r\nLWL Weiterberechnung: " + _gelesen.lwl.weiterberechnung + "\r\nLWL Max On Buchung: " + _gelesen.lwl.max_on_buchung, false, true, 1));
                    }
                    else
                    {
                        reines_fw_angebot = false;
                        _gelesen.fernw.reines_fw_angebot = false;
                        _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Es handelt sich NICHT um ein Standardangebot, dh Sonderfall \"reines FW-Angebot mit LWL ohne Weiterberechnung\" ist NICHT eingetreten:" +
                            "\r\nSparten: " + _gelesen.projekt.Spartenkombi + "\r\nLWL Weiterberechnung: " + _gelesen.lwl.weiterberechnung + "\r\nLWL Max On Buchung: " + _gelesen.lwl.max_on_buchung, false, true, 1));
                    }

                    #endregion

                    #region SpartenkombiFuerAngebotstext erstellen

                    _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "SpartenkombiFuerAngebotstext wird erstellt... ", false, true, 1));
                        // Runs after the trade loop because it takes the filled project, heating
                        // and fibre objects; its result is used for the title-page wording further
                        // down.
                        _gelesen.projekt.SpartenkombiFuerAngebotstext = xlsEinzelkosten.FormeSpartenkombiFuerBetreffTitelblattUm(_gelesen.projekt, _gelesen.fernw, _gelesen.lwl);

                    #endregion

                    #region Gesamtkostensumme über alle Gewerke
                    _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Baukostenzuschüsse (nur für die Basisgewerke Gas, Wasser, Strom, FW)... ", false, true, 1));
                        double bkz_gesamt = Convert.ToDouble(_gelesen.gas.bkz) +
                            Convert.ToDouble(_gelesen.wasser.bkz) +
                            Convert.ToDouble(_gelesen.strom.bkz) +
                            Convert.ToDouble(_gelesen.fernw.bkz);

                       _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Kosten NUR für Neuanschluss/Veränderung (ohne Abtrennung, ohne BKZ)... ", false, true, 1));
                        _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "... Gas ...", false, true, 2));
                        // Each result array holds the amount without civil works at index 0 and
                        // with civil works at index 1, matching the otb and mtb suffixes of the
                        // totals.
                        double[] gasliste = xlsEinzelkosten.BerechneNeuanschlVeraendDbl(_gelesen.gas);
                        _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "... Strom ...", false, true, 2));
                        double[] stromliste = xlsEinzelkosten.BerechneNeuanschlVeraendDbl(_gelesen.strom);
                        _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "... Wasser ...", false, true, 2));
                        double[] wasserliste = xlsEinzelkosten.BerechneNeuanschlVeraendDbl(_gelesen.wasser);
                        _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "... Fernwärme ...", false, true, 2));
                    double[] fernwliste = xlsEinzelkosten.BerechneNeuanschlVeraendDbl(_gelesen.fernw);

                    double gesamt_kosten_Einnahmen_nv_otb = gasliste[0] + stromliste[0] + wasserliste[0] + fernwliste[0];
                        double gesamt_kosten_Einnahmen_nv_mtb = gasliste[1] + stromliste[1] + wasserliste[1] + fernwliste[1];

                        _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Kosten Spezialfälle LWL und Mehrsp... ", false, true, 1));
                        // Fibre costs count only for these two order types and only when onward
                        // charging is "Ja". For example, "Fertigstellung" with "Nein" leaves fibre
                        // out of both sums.
                        if (_gelesen.lwl.auftragsart == "Leerrohrverlegung und Fertigstellung" || _gelesen.lwl.auftragsart == "Fertigstellung")
                        {
                            if (_gelesen.lwl.weiterberechnung == "Ja")
                            {
                                _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Kosten Spezialfälle LWL und Mehrsp > LWL-Auftragsart ist " + _gelesen.lwl.auftragsart + " und Weiterberechnung = " + _gelesen.lwl.weiterberechnung, false, true, 1));
                                double[] lwlliste = xlsEinzelkosten.BerechneNeuanschlVeraendDbl(_gelesen.lwl);
                                gesamt_kosten_Einnahmen_nv_otb += lwlliste[0];
                                gesamt_kosten_Einnahmen_nv_mtb += lwlliste[1];
                            }
                        }


                        _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Kosten Spezialfälle LWL und Mehrsp > Mehrspartenhausanschluss... ", false, true, 1));
                        // Multi-service costs count only when its net amount is set and is not
                        // exactly the text "0"; a value such as "0.00" still passes.
                        if (_gelesen.mehrsp.ges_otb_omwst != null && _gelesen.mehrsp.ges_otb_omwst != "0")
                        {
                            double[] mehrsp_liste = xlsEinzelkosten.BerechneNeuanschlVeraendDbl(_gelesen.mehrsp);
                            gesamt_kosten_Einnahmen_nv_otb += mehrsp_liste[0];
                            gesamt_kosten_Einnahmen_nv_mtb += mehrsp_liste[1];
                        }
                    #endregion

                    #region Kosten ABTRENNUNG gesamt
                    _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Gesamtkosten Abtrennungen... ", false, true, 1));
                    // Disconnection totals take only gas, water and power; district heating, fibre
                    // and multi-service are not part of them.
                    double gesamt_kosten_abtrennung_otb = Convert.ToDouble(_gelesen.gas.kosten_abtrennung.ges_otb_omwst) +
                        Convert.ToDouble(_gelesen.wasser.kosten_abtrennung.ges_otb_omwst) +
                        Convert.ToDouble(_gelesen.strom.kosten_abtrennung.ges_otb_omwst);
                    double gesamt_kosten_abtrennung_mtb = Convert.ToDouble(_gelesen.gas.kosten_abtrennung.ges_mtb_omwst) +
                        Convert.ToDouble(_gelesen.wasser.kosten_abtrennung.ges_mtb_omwst) +
                        Convert.ToDouble(_gelesen.strom.kosten_abtrennung.ges_mtb_omwst);
                    #endregion

                    #region Basisgewerke inkl. Mehrsparten: Nettosummen

                    _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Gesamtkosten NETTO ohne TB ohne MWSt; bisher nur WSFMSp", false, true, 1));
                    // Unlike the disconnection totals, the net sums always include district
                    // heating and multi-service; fibre is added below under the same condition as
                    // before.
                    double gesamt_kosten_einnahmen_pur_otb = Convert.ToDouble(_gelesen.gas.ges_otb_omwst) + Convert.ToDouble(_gelesen.wasser.ges_otb_omwst) + Convert.ToDouble(_gelesen.strom.ges_otb_omwst) + Convert.ToDouble(_gelesen.fernw.ges_otb_omwst) + Convert.ToDouble(_gelesen.mehrsp.ges_otb_omwst);

                    _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Gesamtkosten NETTO mit TB ohne MWSt; bisher nur WSFMSp", false, true, 1));
                    double gesamt_kosten_einnahmen_pur_inkl_mtb = Convert.ToDouble(_gelesen.gas.ges_mtb_omwst) + Convert.ToDouble(_gelesen.wasser.ges_mtb_omwst) + Convert.ToDouble(_gelesen.strom.ges_mtb_omwst) + Convert.ToDouble(_gelesen.fernw.ges_mtb_omwst) + Convert.ToDouble(_gelesen.mehrsp.ges_mtb_omwst);

                    _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Gesamtkosten NETTO mit TB ohne MWSt; jetzt noch LWL dazu", false, true, 1));

                        if ((_gelesen.lwl.auftragsart == "Leerrohrverlegung und Fertigstellung" || _gelesen.lwl.auftragsart == "Fertigstellung"))
                        {
                            if (_gelesen.lwl.weiterberechnung == "Ja")
                            {
                                gesamt_kosten_einnahmen_pur_otb += Convert.ToDouble(_gelesen.lwl.ges_otb_omwst);
                                gesamt_kosten_einnahmen_pur_inkl_mtb += Convert.ToDouble(_gelesen.lwl.ges_mtb_omwst);
                            }
                        }

                    #endregion

                    #region allgemein MwSt je Gewerk, die dann zu den obigen Summen jeweils dazukommt
                    // Fibre VAT is added under the same condition as the fibre net costs above.
                    // Only the multi-service VAT is guarded against null.
                    bool lwl_in_summe = (_gelesen.lwl.auftragsart == "Leerrohrverlegung und Fertigstellung" || _gelesen.lwl.auftragsart == "Fertigstellung") && _gelesen.lwl.weiterberechnung == "Ja";
                    // These VAT totals are added to the net sums further down to form the gross
                    // placeholders PH_GES_INCLMWST_OTB and _MTB.
                    double gesamt_mwst_otb = Convert.ToDouble(_gelesen.wasser.mwst_otb) + Convert.ToDouble(_gelesen.gas.mwst_otb) + Convert.ToDouble(_gelesen.strom.mwst_otb) + (lwl_in_summe ? Convert.ToDouble(_gelesen.lwl.mwst_otb) : 0) + Convert.ToDouble(_gelesen.fernw.mwst_otb) + Convert.ToDouble(NVL(_gelesen.mehrsp.mwst_otb, "0"));
                    double gesamt_mwst_mtb = Convert.ToDouble(_gelesen.wasser.mwst_mtb) + Convert.ToDouble(_gelesen.gas.mwst_mtb) + Convert.ToDouble(_gelesen.strom.mwst_mtb) + (lwl_in_summe ? Convert.ToDouble(_gelesen.lwl.mwst_mtb) : 0) + Convert.ToDouble(_gelesen.fernw.mwst_mtb) + Convert.ToDouble(NVL(_gelesen.mehrsp.mwst_mtb, "0"));
                    #endregion


                    #region Titelblatt BEGINN
                    _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Platzhalter gewerksübergreifend...", false, true, 1));

                    // Uses the project lead's fields even if reading that contact failed, in which
                    // case the texts may be empty.
                    _gelesen.Platzhalter.Add("PH_TITELBL_SB_NAME", _gelesen.kontakte.Projektverantwortlicher.Vorname1 + " " + _gelesen.kontakte.Projektverantwortlicher.Nachname1);
                    _gelesen.Platzhalter.Add("PH_TITELBL_SB_TEL", _gelesen.kontakte.Projektverantwortlicher.Tel1);
                    if (reines_fw_angebot)
                    {
                        // The mail prefix depends only on the pure district-heating flag set
                        // above.
                        _gelesen.Platzhalter.Add("PH_TITELBL_SB_EMAIL_Z1", "fernwaerme");
                    }
                    else
                    {
                        _gelesen.Platzhalter.Add("PH_TITELBL_SB_EMAIL_Z1", "hausanschluss");
                    }

                    // The leading apostrophe is part of the text; in an Excel cell it marks the
                    // content as text, which keeps the value from being converted.
                    _gelesen.Platzhalter.Add("PH_TITELBL_SB_EMAIL_Z2", "'@versorger.example");
                    _gelesen.Platzhalter.Add("PH_TITELBL_DATUM", "'" + Datumsfunktionen.HoleHeutigesDatum2stellig());

                    //PH_TITELBL_AUFTRAGSART_Z1+PH_Z2
                    if (reines_fw_angebot)
                    {
                        // Only the pure district-heating case fills a second line; in the other
                        // case PH_TITELBL_AUFTRAGSART_Z2 is not added at all.
                        _gelesen.Platzhalter.Add("PH_TITELBL_AUFTRAGSART_Z1", "Angebot für die Herstellung von Hausanschlussleitungen sowie Netzanschlussvertrag für");
                        _gelesen.Platzhalter.Add("PH_TITELBL_AUFTRAGSART_Z2", "Fernwärme und die Mitverlegung von LWL-Leerrohren");
                    }
                    else
                    {
                        // Combines Auftragsart_Angebot_für with the trade combination text built
                        // after the loop.
                        _gelesen.Platzhalter.Add("PH_TITELBL_AUFTRAGSART_Z1", "Angebot für die Herstellung " + _gelesen.Auftragsart_Angebot_für + " für " + _gelesen.projekt.SpartenkombiFuerAngebotstext);
                    }

                    _gelesen.Platzhalter.Add("PH_TITELBL_ABSENDER", "Versorger · Musterweg 1 · 12345 Musterstadt");

                    // Address lines fill numbered slots starting at 1, and empty slots are added
                    // up to 7. For example, four lines give _1 to _4 with text and _5 to _7 empty;
                    // more than seven lines are all added and nothing is padded.
                    List<string> lAnschrift = _gelesen.kontakte.Schriftverkehr.AdrErstelleAnschrift();
                    int m = 1;
                    foreach (string zeile in lAnschrift)
                    {
                        _gelesen.Platzhalter.Add(String.Format("PH_TITELBL_KUNDENANSCHRIFT_{0}", m), zeile);
                        m++;
                    }
                    for (int m2 = m; m2 <= 7; m2++)
                    {
                        _gelesen.Platzhalter.Add(String.Format("PH_TITELBL_KUNDENANSCHRIFT_{0}", m2), "");
                    }


                    // Unlike PH_PROJEKT_STRASSEHAUSNR_FLST above, only the leading separator and
                    // the parcel fragment are removed, so the postal code and town stay in the
                    // text.
                    if (_gelesen.projekt.Kopfzeile != "")
                    {
                        string kopfzeileOnStrHNrFlst2 = Regex.Replace(Regex.Replace(_gelesen.projekt.Kopfzeile, @"^ , ", ""), @"Flst. , ", "");
                        _gelesen.Platzhalter.Add("PH_TITELBL_BAUVORHABEN", kopfzeileOnStrHNrFlst2);
                    }
                    else
                    {
                        _gelesen.Platzhalter.Add("PH_TITELBL_BAUVORHABEN", "");
                    }

                    Console.WriteLine(_gelesen.kontakte.Bauherr.NameAdrIn1Zeile());
                    Console.WriteLine(_gelesen.kontakte.Kostentraeger.NameAdrIn1Zeile());

                    // The cost bearer is left empty when it is flagged as the same person or when
                    // its one-line text equals the builder's; only in the other case is its text
                    // trimmed and printed.
                    if (_gelesen.kontakte.Kostentraeger.Person_gleich_andere_Person == "1" || _gelesen.kontakte.Bauherr.NameAdrIn1Zeile() == _gelesen.kontakte.Kostentraeger.NameAdrIn1Zeile())
                    {
                        _gelesen.Platzhalter.Add("PH_TITELBL_BAUHERR", _gelesen.kontakte.Bauherr.NameAdrIn1Zeile());
                        _gelesen.Platzhalter.Add("PH_TITELBL_KOSTENTRAEGER", "");
                    }
                    else
                    {
                        _gelesen.Platzhalter.Add("PH_TITELBL_BAUHERR", _gelesen.kontakte.Bauherr.NameAdrIn1Zeile());
                        _gelesen.Platzhalter.Add("PH_TITELBL_KOSTENTRAEGER", _gelesen.kontakte.Kostentraeger.NameAdrIn1Zeile().Trim());
                    }


                    // The salutation is taken from the correspondence contact, the same contact
                    // that supplies the address slots above.
                    _gelesen.Platzhalter.Add("PH_ANREDE_FUER_ANSCHREIBEN", _gelesen.kontakte.Schriftverkehr.BildeAnredeFuerAnschreiben());
                    // Anlage eigener Platzhalter für die Einzahl/Mehrzahl der Hausanschlussleitungen bzw. Vorverlegungen:
                    // Angebot für die Herstellung einer Hausanschlussleitung...
                    _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Platzhalter Hausanschlussleitung(en)/Vorverlegung(en) in ^PH_HALtgOderVV_singplu ..." + _gelesen.Auftragsart_Angebot_für, false, true, 1));
                    // The exact text "einer Vorverlegung" gives "Vorverlegung". Without
                    // "Vorverlegung", one trade gives the singular and more give
                    // "Hausanschlussleitungen". With "Vorverlegung" and more than one trade the
                    // result is "Vorverlegungen". Anything else, such as another Vorverlegung text
                    // with one trade, falls back to "Hausanschlussleitung".
                    if (_gelesen.Auftragsart_Angebot_für == "einer Vorverlegung")
                    {
                        _gelesen.Platzhalter.Add("PH_HALtgOderVV_singplu", "Vorverlegung");
                    }
                    else
                        if (!_gelesen.Auftragsart_Angebot_für.Contains("Vorverlegung") && _gelesen.AnzahlGewerke == 1)
                    {
                        _gelesen.Platzhalter.Add("PH_HALtgOderVV_singplu", "Hausanschlussleitung");
                    }
                    else
                        if (!_gelesen.Auftragsart_Angebot_für.Contains("Vorverlegung") && _gelesen.AnzahlGewerke > 1)
                    {
                        _gelesen.Platzhalter.Add("PH_HALtgOderVV_singplu", "Hausanschlussleitungen");
                    }
                    else if (_gelesen.Auftragsart_Angebot_für.Contains("Vorverlegung") && _gelesen.AnzahlGewerke > 1)
                    {
                        _gelesen.Platzhalter.Add("PH_HALtgOderVV_singplu", "Vorverlegungen");
                    }
                    else
                        _gelesen.Platzhalter.Add("PH_HALtgOderVV_singplu", "Hausanschlussleitung");




                    // All totals are formatted by WandleZahlZuExcelEuro. The gross values are the
                    // net sums plus the VAT sums, e.g. a net 1000 with VAT 190 gives 1190.
                    _gelesen.Platzhalter.Add("PH_GES_K_BKZ", SYVELIO.ExcelText.WandleZahlZuExcelEuro(bkz_gesamt));
                    _gelesen.Platzhalter.Add("PH_GES_K_NV_OTB", SYVELIO.ExcelText.WandleZahlZuExcelEuro(gesamt_kosten_Einnahmen_nv_otb));
                    _gelesen.Platzhalter.Add("PH_GES_K_NV_MTB", SYVELIO.ExcelText.WandleZahlZuExcelEuro(gesamt_kosten_Einnahmen_nv_mtb));
                    _gelesen.Platzhalter.Add("PH_GES_K_ABTR_OTB", SYVELIO.ExcelText.WandleZahlZuExcelEuro(gesamt_kosten_abtrennung_otb));
                    _gelesen.Platzhalter.Add("PH_GES_K_ABTR_MTB", SYVELIO.ExcelText.WandleZahlZuExcelEuro(gesamt_kosten_abtrennung_mtb));
                    _gelesen.Platzhalter.Add("PH_GES_K_NET_OTB", SYVELIO.ExcelText.WandleZahlZuExcelEuro(gesamt_kosten_einnahmen_pur_otb));
                    _gelesen.Platzhalter.Add("PH_GES_K_NET_MTB", SYVELIO.ExcelText.WandleZahlZuExcelEuro(gesamt_kosten_einnahmen_pur_inkl_mtb));
                    _gelesen.Platzhalter.Add("PH_GES_INCLMWST_OTB", SYVELIO.ExcelText.WandleZahlZuExcelEuro(gesamt_kosten_einnahmen_pur_otb + gesamt_mwst_otb));
                    _gelesen.Platzhalter.Add("PH_GES_INCLMWST_MTB", SYVELIO.ExcelText.WandleZahlZuExcelEuro(gesamt_kosten_einnahmen_pur_inkl_mtb + gesamt_mwst_mtb));

                    _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "...Platzhalter Hausanschlussleitung(en)/Vorverlegung(en) in ^PH_HALtgOderVV_singplu beendet.", false, true, 1));

                    #endregion

                    #region letzte Sonderregeln
                    // The remark SQL comes from the parameter table, and the offer id is appended
                    // after " alleBem.ID_ANGEBOT IN ", so the stored text must end where that
                    // condition fits.
                    _mdb.Abfrage("mdb_Bemerkungsscript", "SELECT WERT, NAME FROM T_Allgemeine_Parameter WHERE Name = 'ExcelExport_HA > Angebot > Bemerkungen'", "NAME");
                    // Writes a fixed marker text to the log to trace how far the run got.
                    _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "MARKER ZEILE 575", false, true, 1));

                    string Bemerkscript = _mdb.AbfragenDict["mdb_Bemerkungsscript"]["ExcelExport_HA > Angebot > Bemerkungen"]["WERT"] + " alleBem.ID_ANGEBOT IN " + angebotsid;
                    // UDV-Bemerkungen
                    if (_orcl.Abfrage("orcl_Bemerkungen", Bemerkscript, "ID_BEMERKUNG") == false)
                    {
                        // A failed remark query shows a warning and clears the status but does not
                        // return. The following lines still read the orcl_Bemerkungen result, and
                        // any exception there goes to the catch below.
                        MeldungsFenster.Zeigen("Abfrage der Bemerkungen ist fehlgeschlagen!");
                        _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Abfrage orcl_Bemerkungen ist fehlgeschlagen!\n\nVerwendetes Script:\r\n\r\n" + Bemerkscript, false, true, 1));
                        _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "ToDo: Prüfen ob es einen Fehler in den Angebots-IDs gibt!!\n\nVerwende dazu das Script:\r\n\r\nSELECT * FROM T_ANGEBOTE_HA_KONTAKTE order by id desc", false, true, 1));
                        _status = false;

                    }
                    _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Verschieben in Bemerkungsklasse....", false, true, 1));
                    _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Anzahl Bemerkungszeilen: " + _orcl.Abfragen["orcl_Bemerkungen"].Rows.Count, false, true, 2));
                    // The remarks are handed over as the raw result table, after its row count has
                    // been logged.
                    _gelesen.Bemerkungen.Bemerks = _orcl.Abfragen["orcl_Bemerkungen"];

                    _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "MARKER ZEILE 593", false, true, 1));
                    _gelesen.Platzhalter.Add("PH_ANGEBOTSNR", _gelesen.projekt.Angebotsnummer);
                    // The portal case number is printed with its prefix only when it is not empty;
                    // otherwise the placeholder is an empty text.
                    if (NVL(_gelesen.projekt.Hausanschlussportal_Vorgangsnummer, "") != "")
                    {
                        _gelesen.Platzhalter.Add("PH_VORGANGSNR", "Vorgang Nr. " + _gelesen.projekt.Hausanschlussportal_Vorgangsnummer);
                    }
                    else
                    {
                        _gelesen.Platzhalter.Add("PH_VORGANGSNR", "");
                    }

                    #region Einleitung Individualisieren + X.  Hinweise
                    // Area codes 1, 5 and 7 clear the length note, while 9 and 3 or 4 set their
                    // own texts. Any other code adds no PH_MAX_LAENGE_GRUNDSTUECK entry at all.
                    if (_gelesen.projekt.Gebietskennziffer == "1" || _gelesen.projekt.Gebietskennziffer == "5" || _gelesen.projekt.Gebietskennziffer == "7")
                    {
                        _gelesen.Platzhalter.Add("PH_MAX_LAENGE_GRUNDSTUECK", "");
                    }
                    else if (_gelesen.projekt.Gebietskennziffer == "9")
                    {
                        _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "MARKER ZEILE 613", false, true, 1));
                        _gelesen.Platzhalter.Add("PH_MAX_LAENGE_GRUNDSTUECK", "15 m im Grundstück (Gas und LWL) und");
                    }
                    else if (_gelesen.projekt.Gebietskennziffer == "3" || _gelesen.projekt.Gebietskennziffer == "4")
                    {
                        _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "MARKER ZEILE 618", false, true, 1));
                        _gelesen.Platzhalter.Add("PH_MAX_LAENGE_GRUNDSTUECK", "5 m im Grundstück und");
                    }

                    _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "MARKER ZEILE 613", false, true, 1));
                    #endregion
                    #endregion
                    #endregion

                }
                #endregion
            }
            catch (Exception ex)
            {   
                // Shows the full exception text and clears the status, then continues to the final
                // return with the partly filled object.
                MeldungsFenster.Zeigen("Daten aus Oracle konnten nicht gelesen werden.\nAngebot kann nicht erstellt werden!\n\n\r\n" + ex);
                _status = false;

            }
            }
            catch (Exception ex)
            {
                // Reached only if the inner catch handler itself throws; it reports the error and
                // returns the object with status false.
                MeldungsFenster.Zeigen("Fehler beim Einlesen der Daten: \n\n" + ex);
                _status = false;
                return _gelesen;
            }


            // The same object is returned after success and after a handled failure; callers tell
            // these apart by the inherited status and event list.
            return _gelesen;
        }
        #endregion
    }
}
