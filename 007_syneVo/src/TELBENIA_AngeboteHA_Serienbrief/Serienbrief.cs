/*
 * Holds a survey record as plain string properties and, in Exportiere, reads the survey rows for a
 * list of integer IDs from an Oracle table. Exportiere first opens the documentation database,
 * asks it for the Oracle connection string stored under a given name, and opens Oracle. It then
 * creates the address and project objects on that connection. A failure at any of these setup
 * steps writes the collected messages to a protocol file, shows them in a message window and
 * returns false. After setup it queries the matching rows and the field metadata under the shared
 * query name Befragungen, and copies each row's builder and project columns into the private
 * Adressat and projekt objects, which stay null until Exportiere has passed connection setup.
 */
using System;
using System.Collections.Generic;

namespace TELBENIA_AngeboteHA_Serienbrief
{
    /// <summary>
    /// Each instance has two separate stores: string values named after the survey columns, and
    /// three private domain objects that Exportiere fills from the database. Setting a property
    /// never changes the domain objects, and filling the domain objects never changes a property.
    /// </summary>
    public class Serienbrief
    {
        /// <summary>
        /// Project object created on the Oracle connection in Exportiere; it receives the PROJEKT_*
        /// location columns of each row read.
        /// </summary>
        private Hausanschlussangebote.Projekt projekt;
        /// <summary>
        /// Address object created in Exportiere on the same Oracle connection as Adressat, before
        /// any rows are read.
        /// </summary>
        private Hausanschlussangebote.Adresse_Angebote_neu Gebäude;
        /// <summary>
        /// Address object for the recipient; it receives the BAUHERR_* columns and both e-mail
        /// columns of each row read.
        /// </summary>
        private Hausanschlussangebote.Adresse_Angebote_neu Adressat;

        #region PROPERTIES

        /// <summary>
        /// Backing fields for the pass-through properties below. All start as null, and the setters
        /// store any value, including null or an empty string, without checks or conversion. Their
        /// names mirror the column names of the survey table, but Exportiere copies row values into
        /// Adressat and projekt rather than into these fields.
        /// </summary>
        private string _an_energieberatung;
        private string _bauherradr_gleich_objektadr;
        private string _bauherr_anrede;
        private string _bauherr_eigenschaft;
        private string _bauherr_firma1;
        private string _bauherr_gemeinde;
        private string _bauherr_hausnummer;
        private string _bauherr_nachname;
        private string _bauherr_plz;
        private string _bauherr_strasse;
        private string _bauherr_tel;
        private string _bauherr_vorname;
        private string _bauherr1_email;
        private string _bauherr2_email;
        private string _befrag_angelegt;
        private string _befrag_name;
        private string _bemerkung;
        private string _beratung_erwuenscht;
        private string _datum_beratung;
        private string _frage_info_zusenden;
        private string _frage_nutzung;
        private string _frage_umstellung_jahr;
        private string _frage_umstellung_vorstellbar;
        private string _frage_umstellung_wann;
        private string _gewerk_gas;
        private string _gewerk_lwl;
        private string _heiz_baujahr;
        private string _heiz_energieart;
        private string _heiz_gasanschluss_aktiv;
        private string _heiz_heizungsart;
        private string _heiz_kesselleistung;
        private string _heiz_kochgas;
        private string _heiz_tankanlage;
        private string _heiz_tankvolumen;
        private string _heiz_verbrauch;
        private string _heiz_versorgungsstand;
        private string _heiz_warmwasser;
        private string _id;
        private string _id_berater;
        private string _interessenstatus;
        private string _kontaktaufnahme_art;
        private string _person_erreicht;
        private string _projekt_flurstuecksnummer;
        private string _projekt_gemarkung;
        private string _projekt_gemeinde;
        private string _projekt_hausnr;
        private string _projekt_infotext;
        private string _projekt_plz;
        private string _projekt_strasse;
        private string _ruecklauf_datum;
        private string _serienschreiben_datum;
        private string _serienschreiben_typ;
        private string _wandstaerke;

        /// <summary>
        /// Each property in this region is a plain get/set over its matching backing field. Values
        /// are always text, so dates, years, flags and quantities such as DATUM_BERATUNG or
        /// HEIZ_TANKVOLUMEN are stored unparsed, and any parsing is left to the code that reads
        /// them.
        /// </summary>
        public string AN_ENERGIEBERATUNG
        {
            set
            {
                _an_energieberatung = value;
            }
            get
            {
                return _an_energieberatung;
            }
        }

        public string BAUHERRADR_GLEICH_OBJEKTADR
        {
            set
            {
                _bauherradr_gleich_objektadr = value;
            }
            get
            {
                return _bauherradr_gleich_objektadr;
            }
        }

        public string BAUHERR_ANREDE
        {
            set
            {
                _bauherr_anrede = value;
            }
            get
            {
                return _bauherr_anrede;
            }
        }

        public string BAUHERR_EIGENSCHAFT
        {
            set
            {
                _bauherr_eigenschaft = value;
            }
            get
            {
                return _bauherr_eigenschaft;
            }
        }

        public string BAUHERR_FIRMA1
        {
            set
            {
                _bauherr_firma1 = value;
            }
            get
            {
                return _bauherr_firma1;
            }
        }

        public string BAUHERR_GEMEINDE
        {
            set
            {
                _bauherr_gemeinde = value;
            }
            get
            {
                return _bauherr_gemeinde;
            }
        }

        public string BAUHERR_HAUSNUMMER
        {
            set
            {
                _bauherr_hausnummer = value;
            }
            get
            {
                return _bauherr_hausnummer;
            }
        }

        public string BAUHERR_NACHNAME
        {
            set
            {
                _bauherr_nachname = value;
            }
            get
            {
                return _bauherr_nachname;
            }
        }

        public string BAUHERR_PLZ
        {
            set
            {
                _bauherr_plz = value;
            }
            get
            {
                return _bauherr_plz;
            }
        }

        public string BAUHERR_STRASSE
        {
            set
            {
                _bauherr_strasse = value;
            }
            get
            {
                return _bauherr_strasse;
            }
        }

        public string BAUHERR_TEL
        {
            set
            {
                _bauherr_tel = value;
            }
            get
            {
                return _bauherr_tel;
            }
        }

        public string BAUHERR_VORNAME
        {
            set
            {
                _bauherr_vorname = value;
            }
            get
            {
                return _bauherr_vorname;
            }
        }

        public string BAUHERR1_EMAIL
        {
            set
            {
                _bauherr1_email = value;
            }
            get
            {
                return _bauherr1_email;
            }
        }

        public string BAUHERR2_EMAIL
        {
            set
            {
                _bauherr2_email = value;
            }
            get
            {
                return _bauherr2_email;
            }
        }

        public string BEFRAG_ANGELEGT
        {
            set
            {
                _befrag_angelegt = value;
            }
            get
            {
                return _befrag_angelegt;
            }
        }

        public string BEFRAG_NAME
        {
            set
            {
                _befrag_name = value;
            }
            get
            {
                return _befrag_name;
            }
        }

        public string BEMERKUNG
        {
            set
            {
                _bemerkung = value;
            }
            get
            {
                return _bemerkung;
            }
        }

        public string BERATUNG_ERWUENSCHT
        {
            set
            {
                _beratung_erwuenscht = value;
            }
            get
            {
                return _beratung_erwuenscht;
            }
        }

        public string DATUM_BERATUNG
        {
            set
            {
                _datum_beratung = value;
            }
            get
            {
                return _datum_beratung;
            }
        }

        public string FRAGE_INFO_ZUSENDEN
        {
            set
            {
                _frage_info_zusenden = value;
            }
            get
            {
                return _frage_info_zusenden;
            }
        }

        public string FRAGE_NUTZUNG
        {
            set
            {
                _frage_nutzung = value;
            }
            get
            {
                return _frage_nutzung;
            }
        }

        public string FRAGE_UMSTELLUNG_JAHR
        {
            set
            {
                _frage_umstellung_jahr = value;
            }
            get
            {
                return _frage_umstellung_jahr;
            }
        }

        public string FRAGE_UMSTELLUNG_VORSTELLBAR
        {
            set
            {
                _frage_umstellung_vorstellbar = value;
            }
            get
            {
                return _frage_umstellung_vorstellbar;
            }
        }

        public string FRAGE_UMSTELLUNG_WANN
        {
            set
            {
                _frage_umstellung_wann = value;
            }
            get
            {
                return _frage_umstellung_wann;
            }
        }

        public string GEWERK_GAS
        {
            set
            {
                _gewerk_gas = value;
            }
            get
            {
                return _gewerk_gas;
            }
        }

        public string GEWERK_LWL
        {
            set
            {
                _gewerk_lwl = value;
            }
            get
            {
                return _gewerk_lwl;
            }
        }

        public string HEIZ_BAUJAHR
        {
            set
            {
                _heiz_baujahr = value;
            }
            get
            {
                return _heiz_baujahr;
            }
        }

        public string HEIZ_ENERGIEART
        {
            set
            {
                _heiz_energieart = value;
            }
            get
            {
                return _heiz_energieart;
            }
        }

        public string HEIZ_GASANSCHLUSS_AKTIV
        {
            set
            {
                _heiz_gasanschluss_aktiv = value;
            }
            get
            {
                return _heiz_gasanschluss_aktiv;
            }
        }

        public string HEIZ_HEIZUNGSART
        {
            set
            {
                _heiz_heizungsart = value;
            }
            get
            {
                return _heiz_heizungsart;
            }
        }

        public string HEIZ_KESSELLEISTUNG
        {
            set
            {
                _heiz_kesselleistung = value;
            }
            get
            {
                return _heiz_kesselleistung;
            }
        }

        public string HEIZ_KOCHGAS
        {
            set
            {
                _heiz_kochgas = value;
            }
            get
            {
                return _heiz_kochgas;
            }
        }

        public string HEIZ_TANKANLAGE
        {
            set
            {
                _heiz_tankanlage = value;
            }
            get
            {
                return _heiz_tankanlage;
            }
        }

        public string HEIZ_TANKVOLUMEN
        {
            set
            {
                _heiz_tankvolumen = value;
            }
            get
            {
                return _heiz_tankvolumen;
            }
        }

        public string HEIZ_VERBRAUCH
        {
            set
            {
                _heiz_verbrauch = value;
            }
            get
            {
                return _heiz_verbrauch;
            }
        }

        public string HEIZ_VERSORGUNGSSTAND
        {
            set
            {
                _heiz_versorgungsstand = value;
            }
            get
            {
                return _heiz_versorgungsstand;
            }
        }

        public string HEIZ_WARMWASSER
        {
            set
            {
                _heiz_warmwasser = value;
            }
            get
            {
                return _heiz_warmwasser;
            }
        }

        /// <summary>
        /// ID holds the record key as text, while Exportiere takes its record keys as a list of
        /// integers.
        /// </summary>
        public string ID
        {
            set
            {
                _id = value;
            }
            get
            {
                return _id;
            }
        }

        public string ID_BERATER
        {
            set
            {
                _id_berater = value;
            }
            get
            {
                return _id_berater;
            }
        }

        public string INTERESSENSTATUS
        {
            set
            {
                _interessenstatus = value;
            }
            get
            {
                return _interessenstatus;
            }
        }

        public string KONTAKTAUFNAHME_ART
        {
            set
            {
                _kontaktaufnahme_art = value;
            }
            get
            {
                return _kontaktaufnahme_art;
            }
        }

        public string PERSON_ERREICHT
        {
            set
            {
                _person_erreicht = value;
            }
            get
            {
                return _person_erreicht;
            }
        }

        public string PROJEKT_FLURSTUECKSNUMMER
        {
            set
            {
                _projekt_flurstuecksnummer = value;
            }
            get
            {
                return _projekt_flurstuecksnummer;
            }
        }

        public string PROJEKT_GEMARKUNG
        {
            set
            {
                _projekt_gemarkung = value;
            }
            get
            {
                return _projekt_gemarkung;
            }
        }

        public string PROJEKT_GEMEINDE
        {
            set
            {
                _projekt_gemeinde = value;
            }
            get
            {
                return _projekt_gemeinde;
            }
        }

        public string PROJEKT_HAUSNR
        {
            set
            {
                _projekt_hausnr = value;
            }
            get
            {
                return _projekt_hausnr;
            }
        }

        public string PROJEKT_INFOTEXT
        {
            set
            {
                _projekt_infotext = value;
            }
            get
            {
                return _projekt_infotext;
            }
        }

        public string PROJEKT_PLZ
        {
            set
            {
                _projekt_plz = value;
            }
            get
            {
                return _projekt_plz;
            }
        }

        public string PROJEKT_STRASSE
        {
            set
            {
                _projekt_strasse = value;
            }
            get
            {
                return _projekt_strasse;
            }
        }

        public string RUECKLAUF_DATUM
        {
            set
            {
                _ruecklauf_datum = value;
            }
            get
            {
                return _ruecklauf_datum;
            }
        }

        public string SERIENSCHREIBEN_DATUM
        {
            set
            {
                _serienschreiben_datum = value;
            }
            get
            {
                return _serienschreiben_datum;
            }
        }

        public string SERIENSCHREIBEN_TYP
        {
            set
            {
                _serienschreiben_typ = value;
            }
            get
            {
                return _serienschreiben_typ;
            }
        }

        public string WANDSTAERKE
        {
            set
            {
                _wandstaerke = value;
            }
            get
            {
                return _wandstaerke;
            }
        }
        #endregion

        /// <summary>
        /// Reads the survey rows whose ID is in befr_ids from the Oracle database registered under
        /// oracle_Datenbank and copies their address and project columns into Adressat and projekt.
        /// Returns false after writing and showing the protocol when the documentation database,
        /// the connection-string lookup or the Oracle connection fails; otherwise it returns true.
        /// NameInDokuVwg is used only to build the protocol file names.
        /// </summary>
        public bool Exportiere(string oracle_Datenbank, List<int> befr_ids, string NameInDokuVwg, string VorlagendateinameDocx)
        {
            #region '------------------------------- Datenbankzugriffe initialisieren
            // Name of the documentation database handed to the mdb connection. That database
            // supplies both the Oracle connection string and the field metadata used below.
            string dokuDatenbank = "LORBEVEL";

            // The protocol collects messages from the connection objects. Nothing reaches the file
            // until Schreibe is called, and in this method that happens only on the failure
            // branches.
            SYVELIO.Protokollierung Protokoll = new SYVELIO.Protokollierung();
            // The protocol file sits in a Protokolle subfolder of the current working directory
            // and is named from NameInDokuVwg and befr_ids. The working directory at call time
            // therefore decides where the file lands.
            string _protokollName = System.IO.Directory.GetCurrentDirectory() + "\\Protokolle\\Protokoll_" + NameInDokuVwg + "_" + befr_ids + ".txt";
            // Removes a protocol file of the same name from the temp folder. The empty catch
            // swallows any exception from the delete, so this clean-up never stops the export.
            try
            {
                System.IO.File.Delete(System.IO.Path.GetTempPath() + "\\Protokoll_" + NameInDokuVwg + "_" + befr_ids + ".txt");
            }
            catch
            {
            }
            // Only points the protocol at its file; the file itself is written later by Schreibe.
            Protokoll.Protokolldatei = new System.IO.FileInfo(_protokollName);

            // The documentation database is opened first because the Oracle connection string is
            // looked up through it. A Status of false means the open failed.
            SYVELIO.Datenbankfunktionen.mdb udv_conn = new SYVELIO.Datenbankfunktionen.mdb(dokuDatenbank);
            if (!udv_conn.Status)
            {
                // The connection's messages are copied into the protocol before Schreibe, so that
                // both the file and the message window show why the step failed. The same three
                // steps close every failure branch below.
                Protokoll.Meldungsliste.AddRange(udv_conn.Meldungsliste);
                Protokoll.Schreibe();
                SYVELIO.MeldungsFenster.Zeigen(Protokoll.AbschlussmeldungenBeiAbbruch());
                return false;
            }

            // Looks up the connection string stored under oracle_Datenbank. An empty string is the
            // failure signal checked next.
            string Oraverbstr_Lesen = udv_conn.HoleVerbindungsstring(oracle_Datenbank);
            if (Oraverbstr_Lesen == "")
            {
                Protokoll.Meldungsliste.AddRange(udv_conn.Meldungsliste);
                Protokoll.Schreibe();
                SYVELIO.MeldungsFenster.Zeigen(Protokoll.AbschlussmeldungenBeiAbbruch());
                return false;
            }
            else
            {
                // On success the lookup messages are still added to the protocol, so any later
                // protocol write includes them.
                Protokoll.Meldungsliste.AddRange(udv_conn.Meldungsliste);
            }

            // The Oracle connection is built from the looked-up string; a Status of false aborts
            // with that connection's own messages.
            SYVELIO.Datenbankfunktionen.Orcl oracle_conn = new SYVELIO.Datenbankfunktionen.Orcl(Oraverbstr_Lesen);
            if (!oracle_conn.Status)
            {
                Protokoll.Meldungsliste.AddRange(oracle_conn.Meldungsliste);
                Protokoll.Schreibe();
                SYVELIO.MeldungsFenster.Zeigen(Protokoll.AbschlussmeldungenBeiAbbruch());
                return false;
            }

            // All three domain objects share this one connection, so they can only be created
            // after its Status check has passed.
            this.Gebäude = new Hausanschlussangebote.Adresse_Angebote_neu(oracle_conn);
            this.Adressat = new Hausanschlussangebote.Adresse_Angebote_neu(oracle_conn);
            this.projekt = new Hausanschlussangebote.Projekt(oracle_conn);
            #endregion '------------------------------------------------------------------


            #region ' -------------------Eigentlichen.Datensatz.abholen------------------
            // The integer IDs are joined with commas: a list holding 12 and 15 gives ID IN
            // (12,15), and an empty list gives IN () with nothing between the brackets.
            string SQLBefragungen = "SELECT * FROM LORBEVEL_SACHINFO.T_ANGEBOTE_HA_AKQUISE WHERE ID IN (" + string.Join(",", befr_ids) + ")";
            // Runs the query and stores the rows under the name Befragungen, the same key used
            // below to read them back from AbfragenDict.
            oracle_conn.Abfrage("Befragungen", SQLBefragungen, "ID");
            // Loads field metadata for the same name Befragungen, filtered by TabellenId, into
            // udv_conn.FeldAbfragen. The loop that follows only prints each Oracle column name
            // with its alias to the console.
            udv_conn.UDVFeldAbfrage("Befragungen", "  TabellenId = 'Angebote HA > Akquise'");
            foreach (SYVELIO.Datenbankfunktionen.OracleFeld item in udv_conn.FeldAbfragen["Befragungen"].Values)
            {
                Console.WriteLine(item.OracleFeldname + " > " + item.FeldAlias);
            }
            // Each row is a dictionary from column name to text. A column missing from a row
            // throws KeyNotFoundException at the indexer.
            foreach (Dictionary<string, string> item in oracle_conn.AbfragenDict["Befragungen"].Values)
            {
                // Every row writes into the same Adressat and projekt instances. With several IDs,
                // each row overwrites the previous one, and only the values of the row enumerated
                // last remain.
                this.Adressat.Anrede1 = item["BAUHERR_ANREDE"].ToString();
                this.Adressat.Firma1 = item["BAUHERR_FIRMA1"].ToString();
                this.Adressat.Gemeinde = item["BAUHERR_GEMEINDE"].ToString();
                this.Adressat.HNr = item["BAUHERR_HAUSNUMMER"].ToString();
                this.Adressat.Nachname1 = item["BAUHERR_NACHNAME"].ToString();
                this.Adressat.PLZ = item["BAUHERR_PLZ"].ToString();
                this.Adressat.Strasse = item["BAUHERR_STRASSE"].ToString();
                this.Adressat.Tel1 = item["BAUHERR_TEL"].ToString();
                this.Adressat.Vorname1 = item["BAUHERR_VORNAME"].ToString();
                this.Adressat.EMail1 = item["BAUHERR1_EMAIL"].ToString();
                this.Adressat.EMail2 = item["BAUHERR2_EMAIL"].ToString();
                // The project object has its own HNr, PLZ, Strasse and Gemeinde, filled from the
                // PROJEKT_* columns, while the recipient's fields of the same names come from the
                // BAUHERR_* columns.
                this.projekt.FlstNr = item["PROJEKT_FLURSTUECKSNUMMER"].ToString();
                this.projekt.Gemarkung = item["PROJEKT_GEMARKUNG"].ToString();
                this.projekt.Gemeinde = item["PROJEKT_GEMEINDE"].ToString();
                this.projekt.HNr = item["PROJEKT_HAUSNR"].ToString();
                this.projekt.PLZ = item["PROJEKT_PLZ"].ToString();
                this.projekt.Strasse = item["PROJEKT_STRASSE"].ToString();
            }
            #endregion '------------------------------------------------------------------

            // This return means every connection opened and the rows were copied; the protocol
            // file is not written on this path.
            return true;
        }

    }
}
