/*
 * Loads the data of one trade for an offer and resolves its reference fields. Lesen reads the
 * query description of the trade from the mdb source, fills the offer id into the stored SQL and
 * runs it on Oracle. It then loads the trade's field definitions. Referenzfelder_auflösen must run
 * after a successful Lesen, because it reads those field definitions and the Oracle row stored
 * under the offer id. Both methods report problems through the inherited _status flag and
 * _ereignisliste instead of throwing. The second method overwrites values in the Oracle result
 * dictionary in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using static SYVELIO.Protokollierung;

namespace Hausanschlussangebote
{
    /// <summary>
    /// All three references are set in the constructor and can be replaced through the properties
    /// between calls.
    /// </summary>
    public class Gewerksdaten : SYVELIO.Protokollierung
    {
        private SYVELIO.Datenbankfunktionen.Orcl _orcl;
        private SYVELIO.Datenbankfunktionen.mdb _mdb;
        private Gewerk _gew;

        public SYVELIO.Datenbankfunktionen.Orcl ORCL
        {
            get { return _orcl; }
            set { _orcl = value; }
        }
        public SYVELIO.Datenbankfunktionen.mdb MDB
        {
            get { return _mdb; }
            set { _mdb = value; }
        }
        public Gewerk Gewerki
        {
            get { return _gew; }
            set { _gew = value; }
        }


        //Konstruktor
        public Gewerksdaten(SYVELIO.Datenbankfunktionen.Orcl orcl,
            SYVELIO.Datenbankfunktionen.mdb mdbe,
            Gewerk gew)
        {
            _orcl = orcl;
            _mdb = mdbe;
            _gew = gew;
        }


        public bool Lesen(int angebotsid)
        {
            // Reset so that a failure from an earlier call does not carry over.
            _status = true;

            // Stored as text because the result dictionaries are keyed by strings.
            // Referenzfelder_auflösen uses this id to find the data row.
            _gew.id = "" + angebotsid;


            // Liste der Gewerkefelder einlesen (UDV)
            _mdb.Abfrage("Script " + _gew.Name, _gew.mdbSQLbefehl, "ID");

            if (!_mdb.Status)
            {
                // The source's messages are copied before the method's own message, so the log
                // keeps the cause.
                _ereignisliste.AddRange(_mdb.Meldungsliste);
                _ereignisliste.Add(new Ereignis(true, "Fehler beim Einlesen der Daten von Gewerk " + _gew.Name, true, true, 1));
                _status = false;
                return _status;
            }


            // Anbringen des Zusatzschlüssel im SQLbefehl aus mdb-Befehlsnamen, hier nach ^MutterIdKlausel
            String mutterIdklausel = "";
            try
            {
                // The stored row for the trade's table id holds an SQL text and a clause.
                // ^MutterId in the clause becomes the offer id, and the filled clause then
                // replaces ^MutterIdKlausel in the SQL. Example: with offer id 4711, the clause "X
                // = ^MutterId" becomes "X = 4711".
                mutterIdklausel = _mdb.AbfragenDict["Script " + _gew.Name][_gew.UDVTabellenId.ToString()]["SQL_MutterIdKlausel"]
                                    .Replace("^MutterId", angebotsid.ToString());
                _gew.SQLbefehl = _mdb.AbfragenDict["Script " + _gew.Name][_gew.UDVTabellenId.ToString()]["SQL"]
                                .Replace("^MutterIdKlausel", mutterIdklausel);
            }
            catch (Exception e)
            {
                // If the clause entry is missing, the unfilled SQL is kept but Lesen still reports
                // failure. A missing SQL entry throws here and leaves Lesen.
                _gew.SQLbefehl = _mdb.AbfragenDict["Script " + _gew.Name][_gew.UDVTabellenId.ToString()]["SQL"];
                _ereignisliste.Add(new Ereignis(true, "Fehler beim Einlesen der Daten von Gewerk " + _gew.Name, true, true, 1));
                _ereignisliste.Add(new Ereignis(true, e.Message, false, true, 1));
                _status = false;
                return _status;
            }

            //Ora-SQL-Befehl ausführen
            _orcl.Abfrage(_gew.Name + "-Daten", _gew.SQLbefehl, _gew.OracleNamePrimärschlüsselspalte);

            // The result is stored as "<trade name>-Daten", with rows keyed by the primary-key
            // column. Referenzfelder_auflösen reads it back under that name.
            if (!_orcl.Status)
            {
                _ereignisliste.AddRange(_orcl.Meldungsliste);
                _ereignisliste.Add(new Ereignis(true, "Fehler beim Einlesen der Daten von Gewerk " + _gew.Name, true, true, 1));
                _status = false;
                return _status;
            }

            // Field definitions are selected by the trade's table id and stored as "Felder zum
            // Gewerk <name>".
            _mdb.UDVFeldAbfrage("Felder zum Gewerk " + _gew.Name, " TabellenId = '" + _gew.UDVTabellenId + "'");
            if (!_mdb.Status)
            {
                _ereignisliste.AddRange(_mdb.Meldungsliste);
                _ereignisliste.Add(new Ereignis(true, "Fehler beim Einlesen der Daten von Gewerk " + _gew.Name, true, true, 1));
                _status = false;
                return _status;
            }

            // Reached only when all three queries succeeded, so _status is still true.
            return true;
        }

        //Referenzfelder auf Ebene der OracleFelder
        public void Referenzfelder_auflösen(int angebotsid)
        {
            // Returns nothing, so callers learn of a failure only through _status and the event
            // list.
            _status = true;

            String tabellenId = _gew.UDVTabellenId;
            Dictionary<string, string> Feldhilfe = new Dictionary<string, string>();
            String Referenz = "";
            String Referenzfeld = "";

            try
            {
                // Dict Feld Wert
                foreach (SYVELIO.Datenbankfunktionen.OracleFeld of in _mdb.FeldAbfragen["Felder zum Gewerk " + _gew.Name].Values)
                {
                    _ereignisliste.Add(new Ereignis(false, "Prüfe auf Referenzfeld:" +
                        of.OracleFeldname, false, true, 2));

                    // NVL turns a null value into an empty string, so an empty field counts as
                    // having nothing to resolve.
                    Referenzfeld = SYVELIO.Allgemein.NVL(_orcl.AbfragenDict[_gew.Name + "-Daten"][_gew.id.ToString()]
                        [of.OracleFeldname], "");

                    // Only fields that have a reference query and a non-empty value are resolved.
                    // All other fields go into Feldhilfe unchanged.
                    if (SYVELIO.Allgemein.NVL(of.Referenz.SQL, "") != "" && Referenzfeld != "")
                    {
                        // Anbringen des Zusatzschlüssel im Referenzfeldwertbefehl
                        if (of.Referenz.SQL.Contains("MutterId"))
                        {
                            // Writes into the field definition object itself, replacing each
                            // ^MutterId with the offer id.
                            of.Referenz.SQL = Regex.Replace(of.Referenz.SQL, @"\^MutterId", angebotsid.ToString());
                        }

                        _orcl.Abfrage("SchlüsselWert zu Gewerk " + _gew.Name + " > " + of.OracleFeldname, of.Referenz.SQL, "SCHLUESSEL");
                        // A failed query only sets _status to false, and the code goes on to the
                        // key lookup below.
                        if (!_orcl.Status)
                        {
                            _ereignisliste.AddRange(_orcl.Meldungsliste);
                            _status = false;
                        }

                        _ereignisliste.Add(new Ereignis(false, "Schlüssel: " + Referenzfeld, false, true, 3));

                        // The reference result is keyed by column SCHLUESSEL. The row whose key
                        // equals the field's current value supplies the replacement from column
                        // WERT. Example: a field value "2" is replaced by the WERT of the row with
                        // SCHLUESSEL "2".
                        Referenz = _orcl.AbfragenDict["SchlüsselWert zu Gewerk " + _gew.Name + " > "
                            + of.OracleFeldname][Referenzfeld]["WERT"];

                        _ereignisliste.Add(new Ereignis(false, "Referenz-WERT:" + Referenz, false, true, 3));

                        // überschreibne des eigenen Wertes im Dict mit dem WERt aus der Liste
                        _orcl.AbfragenDict[_gew.Name + "-Daten"][_gew.id.ToString()]
                            [of.OracleFeldname] = Referenz;
                        // Add throws on a duplicate field name, which ends the loop in the catch
                        // block.
                        Feldhilfe.Add(of.OracleFeldname, Referenz);
                        _ereignisliste.Add(new Ereignis(false, "Referenzfeld zur Liste hinzugefügt.", false, true, 3));
                    }
                    else
                    {
                        Feldhilfe.Add(of.OracleFeldname, Referenzfeld);
                    }
                }


                //Zusatzfelder bilden
                // ggf. gewerkspezifische Zusatzfelder bestimmen. müssen ins MDB-UDV_Datenfelder aufgenommen werden
                if (_gew.Name == "Gas" || _gew.Name == "Wasser")
                {
                    // A column name that is missing from Feldhilfe throws KeyNotFoundException and
                    // ends in the catch block. Gas and Wasser share these four fields, and each
                    // then sets nennweite from its own column.
                    _gew.auftragsart = Feldhilfe["AUFTRAGSART"];
                    _gew.abtren_janein = Feldhilfe["ABTRENNUNG"];
                    _gew.zaehlergroesse = Feldhilfe["ZAEHLERGROESSE"];
                    _gew.art_leerrohr = Feldhilfe["ART_LEERROHR"];
                }

                if (_gew.Name == "Gas")
                {
                    _gew.gebietstyp = Feldhilfe["GEBIETSTYP"];
                    _gew.nennweite = Feldhilfe["LEITUNGSGROESSE"];
                }

                if (_gew.Name == "Wasser")
                {
                    _gew.nennweite = Feldhilfe["NENNWEITE"];
                }

                if (_gew.Name == "Strom")
                {
                    _gew.auftragsart = Feldhilfe["AUFTRAGSART"];
                    _gew.abtren_janein = Feldhilfe["ABTRENNUNG"];
                    _gew.absicherung = Feldhilfe["ABSICHERUNG"];
                    _gew.kabeltyp = Feldhilfe["KABELTYP"];
                    _gew.kabelhausanschluss = Feldhilfe["KABELHAUSANSCHLUSS"];
                    _gew.art_leerrohr = Feldhilfe["ART_LEERROHR"];
                }

                if (_gew.Name == "Fernwärme")
                {
                    // Without fw_leist, only auftragsart is set to empty, and the other trade
                    // fields keep their previous values.
                    if (_gew.fw_leist == null)
                    {
                        _gew.auftragsart = "";
                    }
                    else
                    {
                        _gew.auftragsart = Feldhilfe["AUFTRAGSART"];
                        _gew.abtren_janein = Feldhilfe["ABTRENNUNG"];
                        _gew.nennweite = Feldhilfe["LEITUNGSGROESSE"];
                        _gew.art_leerrohr = Feldhilfe["ART_LEERROHR"];
                    }
                }

                if (_gew.Name == "LWL")
                {
                    _gew.auftragsart = Feldhilfe["AUFTRAGSART"];
                }
            }
            catch (Exception)
            {
                // Any exception here, including a missing key, is logged with the trade name only;
                // the exception text itself is not added.
                _ereignisliste.Add(new Ereignis(true, "Fehler beim Auflösen der Referenzfelder " +
                    "von Gewerk " + _gew.Name, true, true, 1));
                _status = false;
            }
        }
    }
}
