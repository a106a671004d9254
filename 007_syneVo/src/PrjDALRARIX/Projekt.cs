/*
 * Holds an offer project's data on top of the inherited address fields Strasse, HNr, PLZ and
 * Gemeinde. dbHoleProjektDaten fills them by looking up SQL templates in mdb's "Tabellen"
 * dictionary through the ID_*_in_UDV properties. Those templates load the project row, its
 * reference key/value lists, its buildings and its parcels via Orcl. ProjektKopfzeile then formats
 * a heading from the filled values. The ID properties must therefore be set before loading, and
 * loading must run before the heading is built. FlstOderGebäude switches the heading between
 * building-based and parcel-based text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using SYVELIO;
using Oracle.ManagedDataAccess.Client;
using static SYVELIO.Datenbankfunktionen;
using Hausanschlussangebote;
using static SYVELIO.Allgemein;

namespace PrjDALRARIX
{
    public class Projekt : Adresse_Angebote_neu
    {
        private mdb _mdb;
        private Orcl _orcl;
        public Projekt(Orcl _Orcl, mdb _MdB)
        {

            _orcl = _Orcl;

            _mdb = _MdB;
        }
        /// <summary>
        /// These IDs are used raw as SQL literals in the field query, so they may carry quotes; the
        /// quotes are stripped whenever an ID serves as a dictionary key.
        /// </summary>
        public string ID_Projekttabelle_in_UDV { get; set; }
        public string ID_Kontaktpersonentabelle_in_UDV { get; set; }
        public string ID_Kontaktaufnahmetabelle_in_UDV { get; set; }
        public string ID_DALRARIXMitarbeitertabelle_in_UDV { get; set; }
        public string ID_Hausanschlussplanertabelle_in_UDV { get; set; }
        public string ID_Baubeauftragtentabelle_in_UDV { get; set; }
        public string ID_Ansprechpartner_fuer_Kunde_Tabelle_in_UDV { get; set; }
        public string ID_Gebäudetabelle_in_UDV { get; set; }
        public string ID_Flurstückstabelle_in_UDV { get; set; }
        public string ID_Bemerkungstabelle_frei_in_UDV { get; set; }
        public string ID_Bemerkungstabelle_optional_in_UDV { get; set; }
        public string ID_Bemerkungstabelle_obligatorisch_in_UDV { get; set; }
     
        public string AngebotsId { get; set; }
     
        public List<string> Flurstücksliste { get; set; }
        public string Flurstücke_kommagetrennt { get; set; }
        /// <summary>
        /// The backing fields start as "" so that the comparisons in ProjektKopfzeile see empty
        /// strings, not null, before loading.
        /// </summary>
        private string _gemarkung = "";
        public string Gemarkung_Flst { get => _gemarkung; set => _gemarkung = value; }
        private string _gemeinde_flst = "";
        public string Gemeinde_Flst { get => _gemeinde_flst; set => _gemeinde_flst = value; }
        private string _gemeinde_adresszusatz_fuer_flst = "";
        public string Gemeinde_Adresszusatz_für_Flst { get => _gemeinde_adresszusatz_fuer_flst; set => _gemeinde_adresszusatz_fuer_flst = value; }
        public string TiefbauJaNein { get; set; }
        public string MSHJaNein { get; set; }
        public string WartezeitInWochen { get; set; }
        public string Gueltigkeit_Angebot { get; internal set; }
        private string _einzelodersammelprojekt = "";
        public string EinzelOderSammelprojekt {get => _einzelodersammelprojekt; set => _einzelodersammelprojekt = value; }
        private string _flstodergebäude = "";
        public string FlstOderGebäude { get => _flstodergebäude; set => _flstodergebäude = value; }

        public string Bezeichner { get; set; }
        public string Bezeichnerpfad { get; set; }
        /// <summary>
        /// Gebietsname replaces an empty Strasse. For example, type "F" with parcels "12,13",
        /// Gemarkung "Nord" and Gemeinde_Flst "A" gives "Flurstücksnummer 12,13, Gemarkung Nord
        /// (A)". Any type other than "G" or "F" yields only the address.
        /// </summary>
        public string ProjektKopfzeile(string Gebietsname)
        {
          
            string _Kopfstring = "Flurstücksnummer " + Flurstücke_kommagetrennt + ", Gemarkung " + Gemarkung_Flst + " (" + _gemeinde_flst + ")";

      
            NVL(base.HNr, "");

            StringBuilder Kopfstring = new StringBuilder("");

            if (_flstodergebäude == "G")
            {
                Kopfstring.Append(NVL(base.Strasse, Gebietsname) + " " + base.HNr + ", " + base.PLZ + " " + base.Gemeinde);
                //to be able to compare if Gemeinde and Strasse correspond to the Gebäude (and not to the following Flst) we have to add the Gemeinde... in the correct order:
              
                if (NVL(Flurstücke_kommagetrennt, "") != "")
                {
                    // When the parcels lie in the building's Gemeinde, only number and Gemarkung
                    // are added. Otherwise the full parcel text, including its Gemeinde in
                    // parentheses, follows the address.
                    if (_gemeinde_flst == base.Gemeinde)
                    {
                        Kopfstring.Append(", Flurstücksnummer " + Flurstücke_kommagetrennt + ", Gemarkung " + Gemarkung_Flst);
                    }
                    else
                    {
                        Kopfstring.Append(", " + _Kopfstring);
                    }
                }
            }
            else
            {
                if (_flstodergebäude == "F")
                {
                    Kopfstring.Append(_Kopfstring);

                    //100365; Straße soll bei Flst nicht immer mit ausgegeben werden
                    if (NVL(_gemeinde_adresszusatz_fuer_flst, "") != "")
                    {
                        // Because the enclosing check already ensures the address suffix is
                        // non-empty, this compares the suffix itself with the parcel Gemeinde.
                        // When they differ, the suffix is appended to the street after a slash.
                        if (NVL(_gemeinde_adresszusatz_fuer_flst, _gemeinde_flst) == _gemeinde_flst)
                        {
                            Kopfstring.Append("; " + Strasse);
                        }
                        else
                        {
                            Kopfstring.Append("; " + Strasse + "/" + _gemeinde_adresszusatz_fuer_flst);
                        }

                    }
                }
                else
                {
                    Kopfstring.Append(NVL(base.Strasse, Gebietsname) + " " + base.HNr + ", " + base.PLZ + " " + base.Gemeinde);
                }
            }

            return Kopfstring.ToString();
        }

        /// <summary>
        /// Returns false only if the project row or its reference lookups fail. Failures in the
        /// building and parcel queries are swallowed, and loading continues with whatever those
        /// queries produced.
        /// </summary>
        public bool dbHoleProjektDaten(int angebotsid, int dokumententyp)
        {
            /****
             * Adresse, Flurstücke und Gebäude bzw.Projektdaten
             * *****/
            _mdb.Abfrage("Tabellen", @"SELECT * FROM T_Sachdaten_Tabellen WHERE Id LIKE 'Gas > DALRARIX%' AND ID NOT LIKE '%Verwaltung%'", "Id");
            // Loads the field definitions of the project table; the reference SQL of these fields
            // is used in the loop further down.
            _mdb.UDVFeldAbfrage(@"Felder > Projekt", @"  TabellenId = " + ID_Projekttabelle_in_UDV);

            // Defaults to parcel mode; the mode changes to "G" only when the building query
            // returns rows.
            FlstOderGebäude = "F";
            var Script = "";
            try
            {
                // The project row is keyed by ID_PROJEKT, so every later lookup into
                // "Projekt_diverse" uses angebotsid.ToString() as the row key.
                _orcl.Abfrage("Projekt_diverse", @"SELECT * FROM
 (
" + _mdb.AbfragenDict["Tabellen"][Regex.Replace(ID_Projekttabelle_in_UDV, "'", "")]["SQL"] + @"
)
 WHERE ID_PROJEKT = " + angebotsid.ToString(), "ID_PROJEKT");



                // For each field with reference SQL, a key-to-value list is loaded, keyed by
                // SCHLUESSEL and named after the Oracle field name. The two lookups below
                // translate the project's stored key into WERT. For example, if KTIEFBAU is "1",
                // TiefbauJaNein is read from row "1" of the KTIEFBAU list. A missing list or key
                // throws and leads to false.
                foreach (OracleFeld _of in _mdb.FeldAbfragen[@"Felder > Projekt"].Values)
                {
                    if (NVL(_of.Referenz.SQL, "") != "")
                    {
                        _orcl.Abfrage(@"Projekt > diverse > RefFeldSchlüsselWerte > " + _of.OracleFeldname, _of.Referenz.SQL, "SCHLUESSEL");
                    }
                }

                //Tiefbauordnungsfall
                TiefbauJaNein = _orcl.AbfragenDict["Projekt > diverse > RefFeldSchlüsselWerte > KTIEFBAU"][_orcl.AbfragenDict["Projekt_diverse"][angebotsid.ToString()]["KTIEFBAU"]]["WERT"];

                MSHJaNein = _orcl.AbfragenDict["Projekt > diverse > RefFeldSchlüsselWerte > MEHRSPARTENHA"][_orcl.AbfragenDict["Projekt_diverse"][angebotsid.ToString()]["MEHRSPARTENHA"]]["WERT"];

            }
            catch
            {
                return false;
            }



            /***
             * Projekt-Gebäude
           ***/

            Script = _mdb.AbfragenDict["Tabellen"][Regex.Replace(ID_Gebäudetabelle_in_UDV, "'", "")]["SQL"];
            // As a regex, "\^MutterIdKlausel" matches the literal text "^MutterIdKlausel". Here
            // the building template gets the project filter, compared via TO_CHAR.
            Script = Regex.Replace(Script,
                                "\\^MutterIdKlausel", " AND TO_CHAR(GEB_PRO.ID_PROJEKT) = " + angebotsid.ToString());
            try
            {
                _orcl.Abfrage("Gebäude", Script, "ID_FLSTOGEB");
            }
            catch
            {

            }

            /***
             * Projekt-Flurstücke
           ***/

            Script = _mdb.AbfragenDict["Tabellen"][Regex.Replace(ID_Flurstückstabelle_in_UDV, "'", "")]["SQL"];

            Script = Regex.Replace(Script,
                                "\\^MutterIdKlausel", " AND FLST_PRO.ID_PROJEKT = " + angebotsid.ToString()); try
            {
                _orcl.Abfrage("Flurstücke", Script, "ID_FLSTOGEB");
            }
            catch
            {

            }

            if (_orcl.AbfragenDict["Gebäude"].Count > 0)
            {
                FlstOderGebäude = "G";
            }

            // These reads run outside any try, so a missing column throws to the caller instead of
            // returning false.
            WartezeitInWochen = _orcl.AbfragenDict["Projekt_diverse"][angebotsid.ToString()]["WARTEZEIT_WOCHEN"];

            Gueltigkeit_Angebot = _orcl.AbfragenDict["Projekt_diverse"][angebotsid.ToString()]["GUELTIGKEIT_ANGEBOT"];
            // Only a message is shown; Gueltigkeit_Angebot itself stays "".
            if (Gueltigkeit_Angebot == "")
            {
                MeldungsFenster.Zeigen("Achtung, es wurde keine Angebots-Gültigkeit angegeben!\r\nErsatzweise wird eine Gültigkeit von 6 Monaten eingetragen.");
            }

            Bezeichner = _orcl.AbfragenDict["Projekt_diverse"][angebotsid.ToString()]["BEZEICHNER"];
            Bezeichnerpfad = _orcl.AbfragenDict["Projekt_diverse"][angebotsid.ToString()]["BEZEICHNERPFAD"];

            try
            {

                try
                {
                    DataTable dtStrGmde = _orcl.Abfragen["Gebäude"];
                    // PLZ takes the first building's value only, and First throws on an empty
                    // table. That throw is caught, which also skips Gemeinde, Strasse and HNr. The
                    // other three fields are distinct values joined by commas; for example, house
                    // numbers 3 and 5 give "3,5".
                    PLZ = string.Join(",",
                        dtStrGmde.AsEnumerable().Select(r => r.Field<string>("PLZ")
                        ).First<string>());

                    Gemeinde = string.Join(",", dtStrGmde.AsEnumerable().Select(r => r.Field<string>("GEMEINDE")).Distinct().ToArray());
                    Strasse = string.Join(",", dtStrGmde.AsEnumerable().Select(r => r.Field<string>("STRASSE")).Distinct().ToArray());
                    HNr = string.Join(",", dtStrGmde.AsEnumerable().Select(r => r.Field<string>("HNR")).Distinct().ToArray());
                }
                catch
                {

                }

                try
                {
                    DataTable dtStrGmde = _orcl.Abfragen["Flurstücke"];

                    // Gemeinde and Strasse from the parcels are used only when the building block
                    // left both empty, for example when there are no buildings.
                    if (NVL(Gemeinde + Strasse, "") == "")
                    {
                        Gemeinde = string.Join(",", dtStrGmde.AsEnumerable().Select(r => r.Field<string>("GEMEINDE")).Distinct().ToArray());
                        Strasse = string.Join(",", dtStrGmde.AsEnumerable().Select(r => r.Field<string>("STRASSE")).Distinct().ToArray());
                    }

                    // The parcel fields are always taken from the parcel table, whatever the
                    // building result was.
                    Gemeinde_Flst = string.Join(",", dtStrGmde.AsEnumerable().Select(r => r.Field<string>("GEMEINDE")).Distinct().ToArray());
                    Gemarkung_Flst = string.Join(",", dtStrGmde.AsEnumerable().Select(r => r.Field<string>("GEMARKUNG")).Distinct().ToArray());
                    Flurstücke_kommagetrennt = string.Join(",", dtStrGmde.AsEnumerable().Select(r => r.Field<string>("FLURSTUECKSNUMMER")).Distinct().ToArray());
                    Gemeinde_Adresszusatz_für_Flst = string.Join(",", dtStrGmde.AsEnumerable().Select(r => r.Field<string>("GEMEINDE_ADRESSZUSATZ_FLST")).Distinct().ToArray());


                }
                catch
                {

                }

            }
            catch
            {
                MeldungsFenster.Zeigen("Gebäude und/oder Flurstück zum Projekt konnten nicht ermittelt werden!");
                return false;
            }

            return true;
        }

    }

}
