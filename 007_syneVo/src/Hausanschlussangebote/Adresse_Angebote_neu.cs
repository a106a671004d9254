/*
 * Maps one person's record from a named result set held by an Orcl object onto the inherited
 * address fields. dbVerschiebePerson first takes the ID of the first record under the query named
 * by Name. It then pulls each field through KeinFehlerWennNichtexistent, which looks up
 * AbfragenDict[Name][Id][field] and turns any lookup failure into an empty string.
 * IstDerDatensatzLeer is meant to run afterwards to decide whether the loaded person holds any
 * data at all. The Orcl instance must be supplied through the constructor or the Orcl property
 * before loading, and failures are logged in the inherited event list and clear the inherited
 * status flag.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data;


using SYVELIO;
using static SYVELIO.Datenbankfunktionen;
using static SYVELIO.Allgemein;


namespace Hausanschlussangebote {
    public class Adresse_Angebote_neu : Adresse{

        /// <summary>
        /// Marks the object as usable; the parameterless constructor leaves both the Orcl reference
        /// and the status flag untouched.
        /// </summary>
        public Adresse_Angebote_neu(Orcl _Orcl) {
            Orcl = _Orcl;
            _status = true;
        }
        public Adresse_Angebote_neu() {}

        public string Name { get; set; }

        public string Person_gleich_andere_Person { get; set; }

        public string xlsPos { get; set; }

        private Orcl _orcl;
        public Orcl Orcl {
            get { return _orcl; }
            set { _orcl = value; }
        }

        private string _sql_befehl = "";
        public string SQLbefehl {
            get { return _sql_befehl; }
            // A null or empty value only raises a message box naming this person's query and keeps
            // the previous command; the field starts as an empty string.
            set {
                if (value != null && value.Length > 0) {
                    _sql_befehl = value;
                }
                else {
                    MeldungsFenster.Zeigen("SQL-Befehl darf nicht leer sein!\n" + Name);
                    return;
                }
            }
        }

        public bool dbVerschiebePerson() {
            
            _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Verschiebe Personendaten", false, true, 1));
            try {
                // Id must be set before any field is read, because KeinFehlerWennNichtexistent
                // keys its lookup by Id; Values.First() throws when the query entry is missing or
                // empty, which lands in the catch below.
                Id = Convert.ToInt32(_orcl.AbfragenDict[Name].Values.First()["ID"]);
                Anrede1 = KeinFehlerWennNichtexistent("ANREDE1");
                Anrede2 = KeinFehlerWennNichtexistent("ANREDE2");
                // The codes "1" and "0" are translated to "Herr" and "Frau"; any other value,
                // including "", stays as read.
                if (KeinFehlerWennNichtexistent("ANREDE1") == "1") {
                    Anrede1 = "Herr";
                }
                else if (KeinFehlerWennNichtexistent("ANREDE1") == "0"){
                    Anrede1 = "Frau";
                }
                if (KeinFehlerWennNichtexistent("ANREDE2") == "1") {
                    Anrede2 = "Herr";
                } else if (KeinFehlerWennNichtexistent("ANREDE2") == "0") {
                    Anrede2 = "Frau";
                }
                Vorname1 = KeinFehlerWennNichtexistent("VORNAME1");
                Nachname1 = KeinFehlerWennNichtexistent("NACHNAME1");
                Vorname2 = KeinFehlerWennNichtexistent("VORNAME2");
                Nachname2 = KeinFehlerWennNichtexistent("NACHNAME2");
                Tel1 = KeinFehlerWennNichtexistent("TEL1");
                Tel2 = KeinFehlerWennNichtexistent("TEL2");
                Fax1 = KeinFehlerWennNichtexistent("FAX1");
                Kurzzeichen1 = KeinFehlerWennNichtexistent("KURZZEICHEN1");
                Handy1 = KeinFehlerWennNichtexistent("HANDY1");
                EMail1 = KeinFehlerWennNichtexistent("EMAIL1");
                Firma1 = KeinFehlerWennNichtexistent("FIRMA1");
                Firma2 = KeinFehlerWennNichtexistent("FIRMA2");
                Strasse = KeinFehlerWennNichtexistent("STRASSE");
                HNr = KeinFehlerWennNichtexistent("HNR");
                PLZ = KeinFehlerWennNichtexistent("PLZ");
                Gemeinde = KeinFehlerWennNichtexistent("GEMEINDE");
                Person_gleich_andere_Person = KeinFehlerWennNichtexistent("PERSON_GLEICH_ANDERE_PERSON");
                return true;
            }

            catch (Exception e) {
                // Only failures of the ID lookup or conversion reach here, since each field read
                // already swallows its own exceptions; the status flag is set false and two events
                // are logged, the second carrying the exception text.
                _status = false;
                _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Einlesen von Personendaten: " + Name + " kann nicht eingelesen werden;ist das Feld leer?", true, true, 1));
                _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(true, e.Message, false, true, 1));
                return false;
            }


        }

        /// <summary>Prüft, ob die neu eingelesenen Daten für die Person wirklich Werte aufweisen.
        /// </summary>
        /// <returns>True remittieren, wenn der Datensatz leer ist -> dann wir der Datensatz unten nicht hinzugefügt.</returns>
        public bool IstDerDatensatzLeer() {
            //In u.U. vollständig neuen Datensätzen (typische, noch fehlende Datenzeilen: HNR, Firma2) können noch nicht alle Felder eingelesen worden sein, deshalb hier abfragen, ob alle Daten fehlen. Dann erst hinzufügen.
            if (NVL(Vorname1,"") == "" && NVL(Nachname1,"") == "" && NVL(Firma1,"") == "" && NVL(Strasse,"") == "" && NVL(HNr,"") == "" && NVL(PLZ,"") == "" && NVL(Gemeinde,"") == "" && NVL(EMail1,"") == "" && NVL(EMail2,"") == "" && NVL(Tel1, "") == "" && NVL(Tel2, "") == "" && NVL(Handy1, "") == "" && NVL(Handy2, "") == "") {
                // True only when all thirteen checked fields are null or empty; Vorname2,
                // Nachname2, Firma2, Fax1, Kurzzeichen1 and the Anrede fields are not tested, so a
                // record holding only those still counts as empty.
                return true;
            }
            else {
                return false;
            }
        }

        /// <summary>Holt den angefragten Wert zum Feldnamen aus dem AbfragenDict des Orcl-Objektes.
        /// </summary>
        /// <param name="FeldName">Gewünschter Feldname</param>
        /// <returns>gewünschter Wert</returns>
        public string KeinFehlerWennNichtexistent(string FeldName) {
            try {
                // Any failure, such as no entry for Name, no record under the current Id or an
                // unknown field, yields "" instead of an exception, so callers cannot tell a
                // missing field from an empty value.
                return _orcl.AbfragenDict[Name][Id.ToString()][FeldName];
            }
            catch (Exception) {
                return "";
            }

        }

        /// <summary>Vermeidet Ausnahmen beim Zugriff auf die DataRow -> bei einem Fehler wird "" zurückgegeben.
        /// </summary>
        /// <param name="Feldname">Feldname, der überprüft werden soll.</param>
        /// <param name="zeile">DataRow, die die Zeile repräsentiert.</param>
        /// <returns>Dessen Stringwert.</returns>
        public string KuckmalobderWerteingelesenwird(string Feldname,DataRow zeile) {
            try {
                // Returns "" when the column does not exist or the lookup throws; a DBNull value
                // also becomes "" through ToString.
                return zeile[Feldname].ToString();
            }
            catch (Exception ) {
                return "";
            }
        }
    }
}
