/*
 * Extends the person record with the project site and offer data of one connection offer.
 * dbVerschiebeProjektdaten copies fields from two named result sets of its own Orcl object, the
 * project set and the offer-number set, both keyed by the same Id. Kopfzeile formats the stored
 * address into a header line. The result-set names default to "Projekt" and "Angebotsnummer" and
 * can be changed through their properties before loading.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

using SYVELIO;
using static SYVELIO.Datenbankfunktionen;


namespace Hausanschlussangebote {
    public class Projekt : Adresse_Angebote_neu {
        public Projekt(Orcl orcl) {
            // Sets only this class's own _orcl, which Oracl and dbVerschiebeProjektdaten read; the
            // base class's Orcl property is not set by this constructor.
            _orcl = orcl;
        }

        Orcl _orcl;

        string _projektabfragenname = "Projekt";
        public string ProjektAbfragenname {
            get { return _projektabfragenname; }
            set { _projektabfragenname = value; }
        }

        string _angebotsnummerabfragenname = "Angebotsnummer";
        public string AngebotsnummerAbfragenname {
            get { return _angebotsnummerabfragenname; }
            set { _angebotsnummerabfragenname = value; }
        }

        public Orcl Oracl {
            get { return _orcl; }
        }

        public string Angebotsnummer { get; set; }
        public string Hausanschlussportal_Vorgangsnummer { get; set; }
        public string Spartenkombi { get; set; }
        public string Sparte_Fernwärme { get; set; }
        public int reines_fw_Angebot { get; set; }
        public string SpartenkombiFuerAngebotstext { get; set; }
        public string FlstNr { get; set; }
        public string TiefbauAuftrag { get; set; }
        public string Gebietskennziffer { get; set; }
        public string FlstNr_Mitversorgt { get; set; }
        public string Gemarkung { get; set; }
        public string Gartengrundstück { get; set; }
        public string Terminwunsch_Kunde { get; set; }
        public string Wartezeit { get; set; }
        public string Terminwunsch_Kunde_Ersatztermin { get; set; }
        public string Rohrleitungsbauprojekt { get; set; }
        public string Datum_Angebot { get; set; }
        public string Gueltigkeit_Angebot { get; internal set; }
        public string Datum_Auftrag { get; set; }
        public string Datum_Fertigstellung { get; set; }

        public string Kopfzeile {
            get {
                // Concatenates street, number, parcel and place, then strips a leading " , " left
                // when street and number are both empty: with parcel 7, postcode 12345 and place X
                // the raw " , Flst. 7, 12345 X" becomes "Flst. 7, 12345 X".
                string kopfzeile = Regex.Replace(Strasse + " " + HNr + ", Flst. " + FlstNr + ", " + PLZ + " " + Gemeinde, "^ , ", "");
                if (kopfzeile != "") {
                    // Removes the parcel part when the parcel number is empty, e.g. "Weg 5, Flst.
                    // , 12345 X" becomes "Weg 5, 12345 X"; the dot in the pattern matches any
                    // character.
                    kopfzeile = Regex.Replace(kopfzeile, "Flst. , ", "");
                }
                return kopfzeile;
            }
        }

        public void dbVerschiebeProjektdaten() {
            // With zero or one record in the project set the Id comes from its first record, and
            // zero records make First() throw; with several, the caller must set Id beforehand to
            // choose the project.
            if (_orcl.AbfragenDict[_projektabfragenname].Keys.Count <= 1) {
                Id = Convert.ToInt32(_orcl.AbfragenDict[_projektabfragenname].Values.First()["ID"]);
            }
            // No exceptions are caught here: a missing query, record or field throws to the
            // caller, unlike the base class's person loading, which returns "" for missing fields.
            Angebotsnummer = _orcl.AbfragenDict[_angebotsnummerabfragenname][Id.ToString()]["ANGEBOTSNUMMER"];
            Hausanschlussportal_Vorgangsnummer = _orcl.AbfragenDict[_projektabfragenname][Id.ToString()]["HAPORT_VORGANG_ID"];
            Spartenkombi = _orcl.AbfragenDict[_projektabfragenname][Id.ToString()]["SPARTENKOMBI"];
            Sparte_Fernwärme = _orcl.AbfragenDict[_projektabfragenname][Id.ToString()]["SPARTE_FERNWAERME"];
            // A null flag defaults to 0 before conversion to a 16-bit integer.
            reines_fw_Angebot = Convert.ToInt16(Allgemein.NVL(_orcl.AbfragenDict[_projektabfragenname][Id.ToString()]["REINES_FW_ANGEBOT"], "0"));
            Strasse = _orcl.AbfragenDict[_projektabfragenname][Id.ToString()]["PROJEKT_STRASSE"];
            HNr = _orcl.AbfragenDict[_projektabfragenname][Id.ToString()]["PROJEKT_HAUSNR"];
            FlstNr = _orcl.AbfragenDict[_projektabfragenname][Id.ToString()]["FLSTNR"];
            PLZ = _orcl.AbfragenDict[_projektabfragenname][Id.ToString()]["PROJEKT_PLZ"];
            Gemeinde = _orcl.AbfragenDict[_projektabfragenname][Id.ToString()]["PROJEKT_FLST_GEMEINDE"];
            Gebietskennziffer = _orcl.AbfragenDict[_projektabfragenname][Id.ToString()]["ID_GEBIET"];
            FlstNr_Mitversorgt = _orcl.AbfragenDict[_projektabfragenname][Id.ToString()]["MITVERSORGT_FLURSTUECKSNUMMER"];
            Gemarkung = _orcl.AbfragenDict[_projektabfragenname][Id.ToString()]["PROJEKT_GEMARKUNG"];
            Gartengrundstück = _orcl.AbfragenDict[_projektabfragenname][Id.ToString()]["GARTENGRUNDSTUECK"];
            Terminwunsch_Kunde = _orcl.AbfragenDict[_projektabfragenname][Id.ToString()]["TERMINWUNSCH_KUNDE"];
            Terminwunsch_Kunde_Ersatztermin = _orcl.AbfragenDict[_projektabfragenname][Id.ToString()]["TERMINWUNSCH_KUNDE_ERSATZTERMI"];
            Rohrleitungsbauprojekt = _orcl.AbfragenDict[_projektabfragenname][Id.ToString()]["MITHLBAU"];
            TiefbauAuftrag = _orcl.AbfragenDict[_projektabfragenname][Id.ToString()]["TIEFBAU_AUFTRAG"];
            Datum_Angebot = _orcl.AbfragenDict[_projektabfragenname][Id.ToString()]["DATUM_ANGEBOT"];
            Gueltigkeit_Angebot = _orcl.AbfragenDict[_projektabfragenname][Id.ToString()]["GUELTIGKEIT_ANGEBOT"];
            Datum_Auftrag = _orcl.AbfragenDict[_projektabfragenname][Id.ToString()]["DATUM_AUFTRAG"];
            Datum_Fertigstellung = _orcl.AbfragenDict[_projektabfragenname][Id.ToString()]["FERTIGSTELLUNG"];
        }

    }
}
