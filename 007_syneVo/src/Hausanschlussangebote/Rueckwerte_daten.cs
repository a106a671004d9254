/*
 * Collects the data for one house-connection offer: a project, contacts, remarks, a placeholder
 * dictionary and one Gewerk_Angebotsverwaltung object per trade, all built on the same Orcl and
 * mdb passed to the constructor. The trade objects are exposed through settable properties. The
 * derived properties read their auftragsart values on every access. AnzahlGewerke counts the
 * trades that carry an order type. The two Auftragsart properties combine the trades' order types
 * into German wording for cost and offer texts.
 */
using System;
using System.Collections.Generic;
using static SYVELIO.Datenbankfunktionen;
using System.Text.RegularExpressions;


namespace Hausanschlussangebote
{
    public class rueckwerte_daten
    {
        private Orcl _orcl;
        private mdb _mdb;
        private Projekt _projekt;
        private int _anzahlgewerke;
        private Kontakte _kontakte;

        private Gewerk_Angebotsverwaltung _gas;
        private Gewerk_Angebotsverwaltung _wasser;
        private Gewerk_Angebotsverwaltung _strom;
        private Gewerk_Angebotsverwaltung _fernw;
        private Gewerk_Angebotsverwaltung _mehrsp;
        private Gewerk_Angebotsverwaltung _lwl;
        private Dictionary<string, string> _platzhalter = new Dictionary<string, string>();

        private AlleBemerkungen b = new AlleBemerkungen();

        /// <summary>
        /// Builds all six trade objects up front, so none of the trade properties returns null
        /// after construction. Each trade gets a display name, a path string and a handover-device
        /// label; LWL and Mehrsparten get an empty label.
        /// </summary>
        public rueckwerte_daten(Orcl orcl, mdb mdB)
        {
            this._orcl = orcl;
            this._mdb = mdB;

            _projekt = new Projekt(_orcl);
            _gas = new Gewerk_Angebotsverwaltung("Gas", "Angebote HA > Hausanschlüsse > Gas", "Übergabeschrank", _orcl, _mdb, "ID");
            _strom = new Gewerk_Angebotsverwaltung("Strom", "Angebote HA > Hausanschlüsse > Strom", "Zähleranschlusssäule", _orcl, _mdb, "ID");
            _wasser = new Gewerk_Angebotsverwaltung("Wasser", "Angebote HA > Hausanschlüsse > Wasser", "Übergabeschacht", _orcl, _mdb, "ID");
                // Only the water trade gets a surround label. This must run after _wasser exists.
                _wasser.Uebergabevorrichtung.Umrandung = "Schachtumrandung";
            _fernw = new Gewerk_Angebotsverwaltung("Fernwärme", "Angebote HA > Hausanschlüsse > Fernwärme", "FW Mess-/Regelstrecke EVU", _orcl, _mdb, "ID");
            _lwl = new Gewerk_Angebotsverwaltung("LWL", "Angebote HA > Hausanschlüsse > LWL", "", _orcl, _mdb, "ID");
            _mehrsp = new Gewerk_Angebotsverwaltung("Mehrsparten-Hauseinführung", "Angebote HA > Hausanschlüsse > Mehrsparten-Hauseinführung", "", _orcl, _mdb, "ID");
            _kontakte = new Kontakte(orcl);
        }

        public Orcl Oracl
        {
            get { return _orcl; }
        }

        public mdb MdB
        {
            get { return _mdb; }
        }

        /// <summary>
        /// Export target path and file names are plain auto-properties and stay null until a caller
        /// assigns them.
        /// </summary>
        public string xlsPfad_ziel
        {
            get;
            set;
        }
        public string xlsName
        {
            get;
            set;
        }

        public string xlsName_fw
        {
            get;
            set;
        }

        public Projekt projekt
        {
            get
            {
                return _projekt;
            }
            set
            {
                _projekt = value;
            }
        }

        public Kontakte kontakte
        {
            get
            {
                return _kontakte;
            }
            set
            {
                _kontakte = value;
            }
        }

        /// <summary>
        /// Recomputed on every read from gas, water, power, district heating and LWL; Mehrsparten
        /// is never counted, so the result ranges from 0 to 5.
        /// </summary>
        public int AnzahlGewerke
        {
            get
            {
                // Resetting the backing field is required because it persists between reads;
                // without it, each access would add to the previous count.
                _anzahlgewerke = 0;
                if (_gas.auftragsart != "")
                {
                    _anzahlgewerke += 1;
                }

                if (_wasser.auftragsart != "")
                {
                    _anzahlgewerke += 1;
                }

                if (_strom.auftragsart != "")
                {
                    _anzahlgewerke += 1;
                }


                if (_fernw.auftragsart != "")
                {
                    _anzahlgewerke += 1;
                }

                if (_lwl.auftragsart != "")
                {
                    _anzahlgewerke += 1;
                }

                return _anzahlgewerke;
            }
        }

        public string Auftragsart_Kosten_für
        {
            get
            {
                string lwl_arbeiten = "";
                if(SYVELIO.Allgemein.NVL(lwl.auftragsart, "x") != "x" && Convert.ToDouble(lwl.ges_otb) > 0)
                {
                    // A billed conduit pre-laying becomes "Vorverlegung"; any other LWL type
                    // becomes a marker that forces the new-connection result below.
                    lwl_arbeiten = lwl.auftragsart_text == "Leerrohrverlegung mit Weiterberechnung" ? "Vorverlegung" : "wasanderes";
                }
                // Concatenating null strings yields "" in C#, so trades without an order type
                // simply add nothing.
                string arbeiten = gas.auftragsart + wasser.auftragsart + strom.auftragsart + fernw.auftragsart + lwl_arbeiten;
                // Example: gas and power both "Vorverlegung", others empty gives
                // "VorverlegungVorverlegung", which is empty once every "Vorverlegung" is removed,
                // so the result is "Vorverlegungen". With only gas set to it, the result is
                // "Vorverlegung". Any other text falls through.
                if (Regex.Replace(arbeiten, "Vorverlegung", "") == "" && arbeiten != "") return arbeiten == "Vorverlegung" ? "Vorverlegung" : "Vorverlegungen";
                // An empty combination (no trade has work) yields "" rather than the
                // new-connection wording.
                return (arbeiten == "" ? ""                                                                                            : "Neuanschluss/Veränderung");
            }
        }

        /// <summary>
        /// Uses the same classification as Auftragsart_Kosten_für but returns phrases with article
        /// or preposition. Unlike that property, it returns "von Hausanschlussleitungen" even when
        /// no trade has an order type.
        /// </summary>
        public string Auftragsart_Angebot_für
        {
            get
            {
                string lwl_arbeiten = "";
                if (SYVELIO.Allgemein.NVL(lwl.auftragsart, "x") != "x" && Convert.ToDouble(lwl.ges_otb) > 0)
                {
                    lwl_arbeiten = lwl.auftragsart_text == "Leerrohrverlegung mit Weiterberechnung" ? "Vorverlegung" : "wasanderes";
                }
                string arbeiten = gas.auftragsart + wasser.auftragsart + strom.auftragsart + fernw.auftragsart + lwl_arbeiten;
                if (Regex.Replace(arbeiten, "Vorverlegung", "") == "" && arbeiten != "") return arbeiten == "Vorverlegung" ? "einer Vorverlegung" : "von Vorverlegungen";
                return "von Hausanschlussleitungen";
            }
        }


        /// <summary>
        /// Assigning a new trade object replaces the one built in the constructor, including any
        /// settings made there.
        /// </summary>
        public Gewerk_Angebotsverwaltung gas
        {
            get
            {
                return _gas;
            }
            set
            {
                _gas = value;
            }
        }

        public Gewerk_Angebotsverwaltung fernw
        {
            get
            {
                return _fernw;
            }
            set
            {
                _fernw = value;
            }
        }

        public Gewerk_Angebotsverwaltung wasser
        {
            get
            {
                return _wasser;
            }
            set
            {
                _wasser = value;
            }
        }

        public Gewerk_Angebotsverwaltung strom
        {
            get
            {
                return _strom;
            }
            set
            {
                _strom = value;
            }
        }

        public Gewerk_Angebotsverwaltung mehrsp
        {
            get
            {
                return _mehrsp;
            }
            set
            {
                _mehrsp = value;
            }
        }

        public Gewerk_Angebotsverwaltung lwl
        {
            get
            {
                return _lwl;
            }
            set
            {
                _lwl = value;
            }
        }

        /// <summary>
        /// No dictionary is created here, so this is null until assigned.
        /// </summary>
        public Dictionary<string, string> dct_ueberlangeltg
        {
            get;
            set;
        }

        public AlleBemerkungen Bemerkungen 
        {
            get 
            { 
                return b; 
            }
            set 
            { 
                b = value; 
            }
        }

        /// <summary>
        /// Starts as an empty dictionary; the setter replaces the instance rather than merging
        /// entries.
        /// </summary>
        public Dictionary<string, string> Platzhalter
        {
            get
            {
                return _platzhalter;
            }
            set
            {
                _platzhalter = value;
            }
        }


    }
}
