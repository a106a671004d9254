/*
 * Transfers one sales case ("Vorgang") from an Oracle source, identified by its GUID, into the
 * offer management database, and writes a protocol file. The constructor opens the mdb, Oracle and
 * document-management connections. From the mdb it loads SQL templates keyed by the record origin
 * ("Herkunft"), and it fixes the list of trades for which update scripts run.
 * ÜbertragungInDieAngebotsverwaltung first calls LeseDaten, which reads the case, the chosen
 * trades, the trade combination key and the connection length into the nested Vorgangsprojekt. It
 * then runs the configured insert, trade update and building-info scripts with their placeholders
 * filled, copies documents, and closes the connections.
 */
using SYVELIO;
using static SYVELIO.Datenbankfunktionen;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Hausanschlussangebote;

namespace TelbeNia
{
    /// <summary>
    /// Collects Ereignis entries in Proto.Meldungsliste throughout a transfer and writes them to
    /// the protocol file with Proto.Schreibe, either at the end of a successful transfer or in the
    /// beenden helpers.
    /// </summary>
    public class Vertriebsvorgang : Protokollierung
    {
        #region Eigenschaften
        /// <summary>
        /// GUID of the case as passed by the caller; LeseDaten filters the source query on it.
        /// </summary>
        string _vorgang_idguid;
        /// <summary>
        /// Value of the id column named by _nameidfeld. It is the row key in
        /// _orcl.AbfragenDict["Vorgang"] and replaces PH_ID_VORGANG in the scripts.
        /// </summary>
        string _vorgang_nummer;
        /// <summary>
        /// Column used as the key field for the "Vorgang" query: "ID" for Hausanschlussportal,
        /// "ID_GUID" for Fernwärmeverdichtung.
        /// </summary>
        string _nameidfeld;
        string _herkunft;
        /// <summary>
        /// Digits-only short id, unique per instance. It names the temporary Oracle view and
        /// replaces PHIDGUIDSUBST in the scripts.
        /// </summary>
        string _kurzidohneleerzeichen;
        SYVELIO.Datenbankfunktionen.mdb _mdb;
        SYVELIO.Datenbankfunktionen.Orcl _orcl;
        SYVELIO.Datenbankfunktionen.DokuVerwg _dokuvwg;
        SYVELIO.Protokollierung Proto;
        Vorgangsprojekt _vorgangsprojekt;
        /// <summary>
        /// Key of the trade combination row chosen in LeseDaten; it replaces PH_SPARTENKOMBI in the
        /// insert script.
        /// </summary>
        string _spartenkombiausvorgang;
        /// <summary>
        /// Trades whose update scripts are run for every transfer of this origin, whether or not
        /// the case selected them. The case's own selection is kept separately in
        /// _vorgangsprojekt.Gewerke.
        /// </summary>
        List<string> _gewerke;
        string Kunde;
        #endregion Eigenschaften

        #region Konstruktoren und Initialisierer

        public Vertriebsvorgang(string DatensatzHerkunft)
        {
            // Fields are initialised first so every string is non-null before the origin-specific
            // setup runs.
            _vorgang_idguid = "";
            _vorgang_nummer = "";
            _nameidfeld = "";
            _herkunft = "";
            Guid g = Guid.NewGuid();
            // Takes characters 1 to 10 of the GUID text and keeps only the digits. For example,
            // "3f2504e0-4f89-..." gives "f2504e0-4f" and then "250404". The result therefore holds
            // zero to nine digits.
            _kurzidohneleerzeichen = Regex.Replace(g.ToString().Substring(1, 10), @"\D", "");
            Kunde = "LORBEVEL";
            _spartenkombiausvorgang = "";
            _gewerke = new List<string>();

            _herkunft = DatensatzHerkunft;
            Proto = new SYVELIO.Protokollierung();

            // The protocol goes to Protokolle\Vertrieb\<Herkunft>\Protokoll_Vorgang.txt under the
            // current working directory.
            string protokdverz = Directory.GetCurrentDirectory() + @"\Protokolle\Vertrieb\" + _herkunft + @"\Protokoll_Vorgang.txt";
            Proto.Protokolldatei = new FileInfo(protokdverz);
            Kunde = "LORBEVEL";
            _mdb = new SYVELIO.Datenbankfunktionen.mdb(Kunde);
            // The Oracle connection string is read from the mdb under the customer name plus
            // "_SACHINFO", so the mdb must be opened first.
            _orcl = new SYVELIO.Datenbankfunktionen.Orcl(_mdb.HoleVerbindungsstring(Kunde + "_SACHINFO"));
            _dokuvwg = new SYVELIO.Datenbankfunktionen.DokuVerwg(Kunde, "");
            // A failed document-management connection does not stop construction; its messages are
            // only copied into the protocol.
            if (!_dokuvwg.Status)
            {
                Proto.Meldungsliste.AddRange(_dokuvwg.Meldungsliste);
            }

            _vorgangsprojekt = new Vorgangsprojekt(_mdb, _orcl, _dokuvwg);

            // The busy cursor stays set across the transfer. In this class, only the beenden
            // helpers set it back to Cursors.Default.
            Cursor.Current = Cursors.AppStarting;
            // Only the two origins handled here load "ScriptVorgang" and fill _nameidfeld and
            // _gewerke. LeseDaten relies on both.
            switch (_herkunft)
            {
                case "Hausanschlussportal":
                    // Loads the row whose "SQL" column holds the base query for the cases.
                    // LeseDaten wraps that query with a GUID filter.
                    _mdb.Abfrage("ScriptVorgang", @"SELECT * FROM T_Sachdaten_Tabellen  WHERE Id = 'Vertrieb > " + Herkunft + @" > Vorgänge' ", "Id");
                    _nameidfeld = "ID";
                    _gewerke.Add("Gas");
                    _gewerke.Add("Wasser");
                    _gewerke.Add("Strom");
                    _gewerke.Add("Fernwärme");
                    _gewerke.Add("LWL");
                    break;

                case "Fernwärmeverdichtung":
                    _mdb.Abfrage("ScriptVorgang", @"SELECT * FROM T_Sachdaten_Tabellen  WHERE Id = 'Vertrieb > Fernwärme > Gebäude' ", "Id");
                    _nameidfeld = "ID_GUID";
                    _gewerke.Add("Fernwärme");
                    _gewerke.Add("LWL");
                    break;
            }
            // Loads every general parameter whose name starts with "Vertrieb > <Herkunft> >
            // Vorgang", keyed by Name. Each "Wert" column holds an SQL template with placeholders,
            // which later code looks up by its full name.
            _mdb.Abfrage("SonstigeScripteVorgang", @"SELECT * FROM T_Allgemeine_Parameter  WHERE Name LIKE 'Vertrieb > " + _herkunft + @" > Vorgang%'", "Name");

            Proto.Meldungsliste.Add(new Ereignis(false, "Datenbankverbindungen (mdb, Oracle, dokuvwg) herstellen beendet", false, true, 1));
        }
        #endregion Konstruktoren und Initialisierer

        /// <summary>
        /// The setter can change the origin after construction. The templates loaded in the
        /// constructor still belong to the original origin, while later lookups build their keys
        /// from the new value.
        /// </summary>
        public string Herkunft
        {
            get { return _herkunft; }
            internal set { _herkunft = value; }
        }

        /// <summary>
        /// Returns false only when LeseDaten fails or the insert script fails. Failures in the
        /// trade updates, building info or documents are logged, and the method still returns true.
        /// </summary>
        public bool ÜbertragungInDieAngebotsverwaltung(string Vorgang_IdGuid)
        {
            _vorgang_idguid = Vorgang_IdGuid;
            // LeseDaten must run first: it sets _vorgang_nummer, _spartenkombiausvorgang, the
            // length and, for Fernwärmeverdichtung, the view the scripts depend on.
            bool rc = LeseDaten();
            if (false == rc)
            {
                return rc;
            }
            Console.WriteLine(_orcl.Status);

            string scrpt = _mdb.AbfragenDict["SonstigeScripteVorgang"]["Vertrieb > " + _herkunft + @" > Vorgang > Übertragung nach Hausanschlussprojekte LORBEVEL > Insert"]["Wert"];
            scrpt = scrpt.Replace("PH_ID_VORGANG", _vorgang_nummer);
            scrpt = scrpt.Replace("PH_SPARTENKOMBI", _spartenkombiausvorgang);
            // Only Fernwärmeverdichtung gets the short id in the insert script, tying it to the
            // view created in LeseDaten.
            if (_herkunft == "Fernwärmeverdichtung")
            {
                scrpt = scrpt.Replace("PHIDGUIDSUBST", _kurzidohneleerzeichen);
            }
            if (_orcl.ScriptAusführen(scrpt))
            {
                Proto.Meldungsliste.Add(new Ereignis(@"Vorgang mit der Id " + _vorgang_nummer + " wurde erfolgreicht übertragen!"));
            }
            else
            {
                // A unique-constraint error from the insert is treated as proof that the case was
                // transferred before. Any other error writes the failed script into the protocol
                // before aborting.
                if (_orcl.Meldungsliste.Last().Meldung_Text.Contains("Unique Constraint"))
                {
                    return beendenmitFehler(@"Fehler!
Der Datensatz wurde schon übertragen und kann kein 2. Mal übertragen werden!");
                }
                else
                {
                    Proto.Meldungsliste.Add(new Ereignis("\r\n---------------------------------\r\n" + scrpt + "\r\n---------------------------------\r\n"));
                    return beendenmitFehler(@"Fehler!
Projekt wurde NICHT übertragen!");
                }
            }

            #region Gewerke ins AngebotsProjekt übernehmen
            Proto.Meldungsliste.Add(new Ereignis("\r\n---------------------------------\r\nUpdates der Gewerke\r\n---------------------------------\r\n"));
            // Commits the inserted row before the per-trade updates run, so later failures do not
            // undo the insert.
            _orcl.ScriptAusführen("commit");
            foreach (string g in _gewerke)
            {
                // Each trade in _gewerke needs its own "Update Gewerk <trade>" parameter. A
                // missing parameter throws a KeyNotFoundException here.
                string scriptnew = _mdb.AbfragenDict["SonstigeScripteVorgang"]["Vertrieb > " + _herkunft + @" > Vorgang > Übertragung nach Hausanschlussprojekte LORBEVEL > Update Gewerk " + g]["Wert"];
                scriptnew = scriptnew.Replace("PH_ID_VORGANG", _vorgang_nummer);
                scriptnew = scriptnew.Replace("PHIDGUIDSUBST", _kurzidohneleerzeichen);
                // The length is formatted with the invariant culture, so the decimal separator
                // is always a point.
                scriptnew = scriptnew.Replace("PH_LAENGE_AUF_GS", _vorgangsprojekt.Laenge_Auf_Grundstueck.ToString(System.Globalization.CultureInfo.InvariantCulture));
                if (_orcl.ScriptAusführen(scriptnew))
                {
                    Proto.Meldungsliste.Add(new Ereignis(@"Befehl

" + scriptnew + @"

wurde erfolgreicht ausgeführt!"));
                }
                else
                {
                    Proto.Meldungsliste.Add(new Ereignis(@"Befehl

" + scriptnew + @"

konnte nicht ausgeführt werden.
" +
_orcl.Meldungsliste.Last()?.ToString()
                    ));
                    // Copies the whole Oracle message list, not just the latest entry, into the
                    // protocol.
                    foreach (Ereignis item in _orcl.Meldungsliste)
                    {
                        Proto.Meldungsliste.Add(new Ereignis(item.Meldung_Text));
                    }

                    #region LWL optional
                    // For LWL only, the update is retried with trigger TR_ANGEBOTE_HA_LWL
                    // disabled. The trigger is re-enabled afterwards whether or not the retry
                    // succeeded.
                    if (g == "LWL")
                    {
                        _orcl.ScriptAusführen("ALTER TRIGGER TR_ANGEBOTE_HA_LWL DISABLE");
                        if (_orcl.ScriptAusführen(scriptnew))
                        {
                            Proto.Meldungsliste.Add(new Ereignis(@"Befehl

" + scriptnew + @"

wurde beim 2. Versuch erfolgreicht ausgeführt!"));
                        }
                        else
                        {
                            MeldungsFenster.Zeigen("Daten zu Gewerk LWL konnten nicht übertragen werden!");
                            Proto.Meldungsliste.Add(new Ereignis(@"Befehl

" + scriptnew + @"

konnte auch im 2. Versuch nicht ausgeführt werden!"));                                
                        }
                        _orcl.ScriptAusführen("ALTER TRIGGER TR_ANGEBOTE_HA_LWL ENABLE");
                    }                            
                    #endregion
                }
            }
            #endregion

            Proto.Meldungsliste.Add(new Ereignis("\r\n---------------------------------\r\nUpdates der Gebäudeinfos\r\n---------------------------------\r\n"));
            // Commits the trade updates before the building-info step.
            _orcl.ScriptAusführen("commit");
            #region Übernahme GebäudeInfo Hausanschlussportal
            // Building info is only updated for Hausanschlussportal. A failure is logged, but the
            // transfer continues.
            if (_herkunft == "Hausanschlussportal")
            {
                string scriptgebinfo = _mdb.AbfragenDict["SonstigeScripteVorgang"]["Vertrieb > " + _herkunft + @" > Vorgang > Übertragung nach Hausanschlussprojekte LORBEVEL > Update Gebäudeinfos"]["Wert"];
                scriptgebinfo = scriptgebinfo.Replace("PH_ID_VORGANG", _vorgang_nummer);
                if (_orcl.ScriptAusführen(scriptgebinfo))
                {
                    Proto.Meldungsliste.Add(new Ereignis(@"Befehl

" + scriptgebinfo + @"

wurde erfolgreicht ausgeführt!"));
                }
                else
                {
                    Proto.Meldungsliste.Add(new Ereignis(@"Befehl

" + scriptgebinfo + @"

konnte nicht ausgeführt werden.
" +
_orcl.Meldungsliste.Last()?.ToString()
                    ));
                    foreach (Ereignis item in _orcl.Meldungsliste)
                    {
                        Proto.Meldungsliste.Add(new Ereignis(item.Meldung_Text));
                    }
                }
            }


            #endregion Übernahme GebäudeInfo Hausanschlussportal

            #region Übernahme Dokumente Fernwärmeverdichtung
            if (_herkunft == "Fernwärmeverdichtung")
            {
                string scriptdokuverdichtung = "";
                // For Fernwärmeverdichtung, the configured query does not move documents itself.
                // It returns, in column SCRIPT_DOKUMENTUEBERTRAGUNG of its first row, a script
                // that does.
                string scrptdokuabfrage = _mdb.AbfragenDict["SonstigeScripteVorgang"]["Vertrieb > " + _herkunft + @" > Vorgang > Übertragung nach Hausanschlussprojekte LORBEVEL > Dokumente"]["Wert"];
                scrptdokuabfrage = scrptdokuabfrage.Replace("PHIDGUIDSUBST", _kurzidohneleerzeichen);
                if (!_orcl.Abfrage("oracleScriptFuerdieDokumentenübertragung", scrptdokuabfrage, "ID"))
                {
                    Proto.Meldungsliste.Add(new Ereignis(true, @"ACHTUNG!--------------------
Die Dokumente zu diesem Vorgang konnten nicht ins Hausanschlussprojekt übernommen werden!

" + _orcl.Meldungsliste.Last().Meldung_Text));
                    MeldungsFenster.Zeigen(@"ACHTUNG!--------------------
Die Dokumente zu diesem Vorgang konnten nicht ins Hausanschlussprojekt übernommen werden!");

                }
                else
                {
                    scriptdokuverdichtung = _orcl.AbfragenDict["oracleScriptFuerdieDokumentenübertragung"].First().Value["SCRIPT_DOKUMENTUEBERTRAGUNG"];
                    Proto.Meldungsliste.Add(new Ereignis("\r\nScript zum Übertragen der Dokumente zu diesem Vorgang erfolgreich eingelesen:"
                        + "\r\n----------------------\r\n" + scriptdokuverdichtung + "\r\n----------------------\r\n"));

   
                    DokuVerwg _dokuvwg_alt;
                    // The generated script runs through a fresh DokuVerwg instance rather than
                    // _dokuvwg.
                    _dokuvwg_alt = new SYVELIO.Datenbankfunktionen.DokuVerwg("LORBEVEL", "");
                    if (!_dokuvwg_alt.AbfrageOhneErgebnis(scriptdokuverdichtung))
                    {
                        Proto.Meldungsliste.Add(new Ereignis(true, @"ACHTUNG!--------------------
Die Dokumente zu diesem Vorgang konnten nicht ins Hausanschlussprojekt übernommen werden!

" + _dokuvwg_alt.Meldungsliste.Last().Meldung_Text));
                        MeldungsFenster.Zeigen(@"FEHLER!--------------------
Die Dokumente zu diesem Vorgang konnten nicht ins Hausanschlussprojekt übernommen werden!");
                    }
                    else
                    {
                            Proto.Meldungsliste.Add(new Ereignis("\r\nDokumente zu diesem Vorgang wurden erfolgreich übertragen."));
                    }
                }
            }
            #endregion Übernahme von Dokumenten bei Fernwärmeverdichtung

            #region Übernahme Dokumente Hausanschlussportal
            else
            if (_herkunft == "Hausanschlussportal")
            {
                // For Hausanschlussportal, the uploaded applicant files are downloaded and
                // registered in document management for the new offer.
                rc = _vorgangsprojekt.Antragstellerdokumente.HerunterladenUndInHAProjektübertragen(_vorgang_idguid, _herkunft);
                if (!rc)
                {
                    Proto.Meldungsliste.Add(new Ereignis(true, @"Die vom Antragsteller zu Vorgangs-Id " + _vorgang_nummer + @" hochgeladenen Dokumente konnten nicht ermittelt werden!"));
                }
            }
            #endregion Übernahme Dokumente Hausanschlussportal

            #region Verbindungen schließen und View löschen

            _orcl.VerbSchliessen();
            _mdb.VerbSchliessen();
            // Drops the per-instance view that LeseDaten created, using the same short id.
            if (_herkunft == "Fernwärmeverdichtung")
            {
                string scriptviewlöschen = @"DROP VIEW V_FW_VERDICHTUNG_" + _kurzidohneleerzeichen;
                if (!_orcl.ScriptAusführen(scriptviewlöschen))
                {
                    Proto.Meldungsliste.Add(new Ereignis(@"ACHTUNG!--------------------
View 'V_FW_VERDICHTUNG_" + _kurzidohneleerzeichen + @" konnte nicht gelöscht werden!"));
                }
            }
            #endregion Verbindungen schließen und View löschen
            // The protocol is written once here on success. The failure paths write it through
            // beendenmitFehler.
            Proto.Schreibe();
            return true;
        }

        /// <summary>
        /// Reads the case and its trade data into the Oracle query cache and _vorgangsprojekt. It
        /// returns false through beendenmitFehler, which has already closed the connections, on a
        /// transfer error, missing fields, no selected trades or a view that cannot be created.
        /// </summary>
        private bool LeseDaten()
        {
            // Wraps the configured base query as a subquery and filters it on the GUID. Single
            // quotes are doubled, so a GUID containing "'" still forms a valid string literal.
            string scrptvorgang = @"SELECT * FROM (" + _mdb.AbfragenDict["ScriptVorgang"].Values.First()["SQL"] + @") WHERE Id_GUID = '" + (_vorgang_idguid ?? "").Replace("'", "''") + "'";
            string scriptgewerke = _mdb.AbfragenDict["SonstigeScripteVorgang"]["Vertrieb > " + _herkunft + @" > Vorgang > Gewerke"]["Wert"];


            _orcl.Abfrage("Vorgang", scrptvorgang, _nameidfeld);
            // Takes the id from the first row of the result, with "-99" as the Allgemein.NVL
            // fallback. All later field lookups use this value as the row key.
            _vorgang_nummer = Allgemein.NVL(_orcl.AbfragenDict["Vorgang"].First().Value[_nameidfeld], "-99");
            // Loads the trade combination rows keyed by SCHLUESSEL. The Spartenkombi step below
            // matches against them.
            _orcl.Abfrage("Gewerke", scriptgewerke, "SCHLUESSEL");
            Proto.Meldungsliste.Add(new Ereignis(false, "Daten einlesen aus Oracle beendet", false, true, 1));

            string ergspartenkomb = "";

            #region Prüfung auf Transfer Error
            // A non-empty TRANSFER_ERROR blocks the transfer and its text is shown to the user. A
            // missing column raises a KeyNotFoundException, which is reported as a missing field.
            if (_herkunft == "Hausanschlussportal")
            {
                try
                {
                    if (Allgemein.NVL(_orcl.AbfragenDict["Vorgang"][_vorgang_nummer]["TRANSFER_ERROR"], "") != "")
                    {
                        return beendenmitFehler(@"Vorgang " + _vorgang_nummer + @" kann aus dem folgenden Grund
nicht übertragen werden:

" + _orcl.AbfragenDict["Vorgang"][_vorgang_nummer]["TRANSFER_ERROR"]);
                    }
                }
                catch (Exception) //wenn das Feld fehlt, wird es hier abgefangen
                {
                    return beendenmitFehler(@"Feld TRANSFER_ERROR fehlt in Tabelle Vertrieb > " + _herkunft + @" > Vorgänge!");
                }
            }
            #endregion Prüfung auf Transfer Error

            #region Gewerke
            if (_herkunft == "Hausanschlussportal")
            {
                //Gewerke aus Oracle-Datenbank ziehen:
                string ergfehlergewerke = ErfasseGewerkeHausanschlussportal();
                if (ergfehlergewerke != "")
                {
                    return beendenmitFehler(ergfehlergewerke);
                }
            } else
            if (_herkunft == "Fernwärmeverdichtung")
            {
                // Fernwärmeverdichtung cases always get LWL as their only selected trade.
                _vorgangsprojekt.Gewerke.Add("LWL");
            }
            #endregion Gewerke

            #region Spartenkombi ermitteln
            // Each trade name is removed from the row's reduced combination string by regex. When
            // nothing is left, that row's key becomes the combination. For example, "GasWasser"
            // with trades Gas and Wasser becomes "Wasser" and then "". A row matches when it names
            // only selected trades, not necessarily all of them. The last matching row in
            // dictionary order wins.
            foreach (Dictionary<string,string> gwrk in _orcl.AbfragenDict["Gewerke"].Values)
            {
                string gwrkkomb = gwrk["GEWERKSKOMBI_REDUZIERT"];
                foreach (string g in _vorgangsprojekt.Gewerke)
                {
                    gwrkkomb = Regex.Replace(gwrkkomb, g, "");
                    if (gwrkkomb == "")
                    {
                        _spartenkombiausvorgang = gwrk["SCHLUESSEL"];
                        ergspartenkomb = ergspartenkomb + "\r\n Spartenkombi: " + _spartenkombiausvorgang;
                    }
                }
            }
            #endregion Spartenkombi ermitteln


            #region Anschlusslänge ermitteln
            string FeldLaenge = "";
            // The length column depends on the origin. Any other origin leaves FeldLaenge empty,
            // so the lookup fails and is caught below.
            if (_herkunft == "Hausanschlussportal")
            {
                FeldLaenge = "CONNECTIONLENGTH";
                
            }
            else if (_herkunft == "Fernwärmeverdichtung")
            {
                FeldLaenge = "GEB_LTG_LAENGE_GEBAEUDE";
            }
            try
            {
                _vorgangsprojekt.Laenge_Auf_Grundstueck = Convert.ToDouble(Allgemein.NVL(_orcl.AbfragenDict["Vorgang"][_vorgang_nummer][FeldLaenge], "0"));
            }
            catch (Exception)
            {
                // A missing or unparseable length is fatal only for Hausanschlussportal. For
                // Fernwärmeverdichtung the length keeps its previous value, 0 on a fresh instance.
                if (_herkunft == "Hausanschlussportal")
                {
                    return beendenmitFehler(@"Feld 'Anschlusslänge' (" + FeldLaenge + @") fehlt in Tabelle Vertrieb > Hausanschlussportal > Vorgänge!");
                }
            }
            #endregion Anschlusslänge ermitteln

            // The view is named with the short id, so concurrent instances get separate views.
            // ÜbertragungInDieAngebotsverwaltung drops it at the end.
            if (_herkunft == "Fernwärmeverdichtung")
            {
                //View für Übernahme der Daten aus der T_FW_VERDICHTUNG erstellen
                string scriptview = @"CREATE OR REPLACE VIEW V_FW_VERDICHTUNG_" + _kurzidohneleerzeichen + @" AS " +
@" SELECT v.* FROM (" + scrptvorgang + @") v ";

                if (!_orcl.ScriptAusführen(scriptview))
                {
                    return beendenmitFehler(@"View 'V_FW_VERDICHTUNG_TEMP' konnte nicht erstellt werden!");
                }

            }
            return true;
        }

        /// <summary>
        /// Returns "" on success, or an error text for the caller to show. The text is built up
        /// step by step, so after an exception it lists the flag columns read so far, which shows
        /// which column was missing.
        /// </summary>
        private string ErfasseGewerkeHausanschlussportal()
        {
            string gewerke = "";
            try
            {
                gewerke += "\r\n GEWERK_GAS ... ";

                // A trade counts as selected only when its flag column is exactly "1". A null flag
                // is read as "" and therefore not selected.
                if (Allgemein.NVL(_orcl.AbfragenDict["Vorgang"][_vorgang_nummer]["GEWERK_GAS"], "") == "1")
                {
                    _vorgangsprojekt.Gewerke.Add("Gas");
                }
                gewerke += "\r\n GEWERK_STROM ... ";

                if (Allgemein.NVL(_orcl.AbfragenDict["Vorgang"][_vorgang_nummer]["GEWERK_STROM"], "") == "1")
                {
                    _vorgangsprojekt.Gewerke.Add("Strom");
                }
                gewerke += "\r\n GEWERK_WASSER ... ";

                if (Allgemein.NVL(_orcl.AbfragenDict["Vorgang"][_vorgang_nummer]["GEWERK_WASSER"], "") == "1")
                {
                    _vorgangsprojekt.Gewerke.Add("Wasser");
                }
                gewerke += "\r\n GEWERK_FERNWAERME ... ";

                if (Allgemein.NVL(_orcl.AbfragenDict["Vorgang"][_vorgang_nummer]["GEWERK_FW"], "") == "1")
                {
                    _vorgangsprojekt.Gewerke.Add("Fernwärme");
                }
                // LWL is added when its own flag is "1", or when Gas, Wasser and Strom are all
                // selected.
                if (Allgemein.NVL(_orcl.AbfragenDict["Vorgang"][_vorgang_nummer]["GEWERK_LWL"], "") == "1") 
                {
                    _vorgangsprojekt.Gewerke.Add("LWL");
                }
                else if (_vorgangsprojekt.Gewerke.Contains("Gas") &&
                    _vorgangsprojekt.Gewerke.Contains("Wasser") &&
                    _vorgangsprojekt.Gewerke.Contains("Strom"))
                {
                    _vorgangsprojekt.Gewerke.Add("LWL");
                }

                // Only a case with no trade selected at all is rejected.
                if (_vorgangsprojekt.Gewerke.Count == 0)
                {
                    return _herkunft + ":\r\nEs wurden keine Gewerke ausgewählt!";
                }
            }
            catch (Exception ex)
            {
                return "Fehler beim Ermitteln der Gewerke!" + gewerke + "\r\n\r\nSystemmeldung:\r\n\r\n" + ex.ToString();
            }

            return "";
        }

        /// <summary>
        /// Logs the message as an error, writes the protocol, closes both connections, shows a
        /// dialog with the protocol path and resets the cursor. It returns false so callers can
        /// write "return beendenmitFehler(...)".
        /// </summary>
        private bool beendenmitFehler(string Fehlermeldung)
        {
            Proto.Meldungsliste.Add(new Ereignis(true, Fehlermeldung, true, true, 1));
            Proto.Schreibe();

            _mdb.VerbSchliessen();
            _orcl.VerbSchliessen();

            // An empty message is still logged, but no dialog is shown for it.
            if (Fehlermeldung != "")
            {
                MeldungsFenster.Zeigen(Fehlermeldung + "\r\n\r\nProtokoll unter\n" + Proto.Protokolldatei.FullName, "Fehler");
            }

            Cursor.Current = Cursors.Default;

            return false;
        }

        /// <summary>
        /// Same as beendenmitFehler but without the dialog.
        /// </summary>
        private bool beendenohneFehlermeldung(string Fehlermeldung)
        {
            Proto.Meldungsliste.Add(new Ereignis(true, Fehlermeldung, true, true, 1));
            Proto.Schreibe();

            _mdb.VerbSchliessen();
            _orcl.VerbSchliessen();

            Cursor.Current = Cursors.Default;

            return false;
        }

        /// <summary>
        /// Closes the connections and shows the message if it is non-empty. Unlike the other
        /// helpers, it writes no protocol and leaves the cursor unchanged.
        /// </summary>
        private bool beendenmitErfolgsmeldung(string Fehlermeldung)
        {
            _mdb.VerbSchliessen();
            _orcl.VerbSchliessen();

            if (Fehlermeldung != "")
            {
                MeldungsFenster.Zeigen(Fehlermeldung);
            }
            return true;
        }

        #region Vorgangsprojekt
        /// <summary>
        /// Holds the results LeseDaten derives for one case: the selected trades, the connection
        /// length on the property, a Projekt on the Oracle connection, and the applicant-document
        /// handler.
        /// </summary>
        public class Vorgangsprojekt : Adresse
        {
            // Komplexe Klasse mit Klassen und Methoden zum Anlegen und Bearbeiten eines Angebotsprojektes

            public string Gemarkung { get; internal set; }
            public string Flurstücksnummer { get; internal set; }
            /// <summary>
            /// Returns the list itself, not a copy. LeseDaten and ErfasseGewerkeHausanschlussportal
            /// add to it directly.
            /// </summary>
            public List<string> Gewerke
            {
                get
                {
                    return _gewerke;
                }
            }
            private List<string> _gewerke = new List<string>();
            public double Laenge_Auf_Grundstueck
            {
                get
                {
                    return _laenge_auf_grundstueck;
                }
                internal set
                {
                    _laenge_auf_grundstueck = value;
                }
            }
            private double _laenge_auf_grundstueck;
            public Projekt Projekt;


            #region Substrukturen / Klassen
            internal UploadDokumente Antragstellerdokumente;
            #endregion Substrukturen / Klassen

            #region Konstruktoren und Initialisierer


            /// <summary>
            /// Shares the connections opened by the owning Vertriebsvorgang instead of opening its
            /// own.
            /// </summary>
            public Vorgangsprojekt(mdb mdb, Orcl orcl, DokuVerwg dokuvwg)
            {
                Projekt = new Projekt(orcl);
                Antragstellerdokumente = new UploadDokumente(mdb, orcl, dokuvwg);
            }

            #endregion Konstruktoren und Initialisierer


            #region UploadDokumente
            /// <summary>
            /// Dokumente, die der Antragsteller hochgeladen hat
            /// </summary>
            public class UploadDokumente
            {
                /// <summary>
                /// References to the owner's connections. Closing them elsewhere also affects this
                /// class.
                /// </summary>
                Orcl _orcl;
                mdb _mdb;
                DokuVerwg _dokuvwg;
                List<FileInfo> _upload_doks { get; set; }

                #region Konstruktoren und Initialisierer
                internal UploadDokumente(SYVELIO.Datenbankfunktionen.mdb mdb, SYVELIO.Datenbankfunktionen.Orcl orcl, SYVELIO.Datenbankfunktionen.DokuVerwg dokuvwg)
                {
                    _upload_doks = new List<FileInfo>();
                    _dokuvwg = dokuvwg;
                    _orcl = orcl;
                    _mdb = mdb;
                }
                #endregion Konstruktoren und Initialisierer

                /// <summary>
                /// Finds the id of the new offer and the list of uploaded documents using
                /// configured scripts with PH_ID_GUID_VORGANG. It downloads each document into the
                /// local document folder and pushes it into document management under that offer.
                /// It returns false only when the document query fails.
                /// </summary>
                public bool HerunterladenUndInHAProjektübertragen(string vorgang_idguid, string _herkunft)
                {
                    List<Ereignis> meldungen = new List<Ereignis>();
                    Dictionary<string, string> downloaddoks = new Dictionary<string, string>();
                    List<FileInfo> _upload_doks = new List<FileInfo>();
                    // Single quotes in the GUID are doubled before it replaces PH_ID_GUID_VORGANG
                    // in both scripts.
                    string idguidsql = (vorgang_idguid ?? "").Replace("'", "''");
                    string angidscript = _mdb.AbfragenDict["SonstigeScripteVorgang"]["Vertrieb > " + _herkunft + @" > Vorgang > IdNeuesAngebot"]["Wert"].Replace("PH_ID_GUID_VORGANG", idguidsql);
                    _orcl.Abfrage("AngebotsIdErmitteln", angidscript, "ID");
                    // The offer id is the key of the first result row, converted to int.
                    int angid = Convert.ToInt32(_orcl.AbfragenDict["AngebotsIdErmitteln"].First().Key);
                    string dokuscript = _mdb.AbfragenDict["SonstigeScripteVorgang"]["Vertrieb > " + _herkunft + @" > Vorgang > Dokumente Antragsteller"]["Wert"].Replace("PH_ID_GUID_VORGANG", idguidsql);
                    if (!_orcl.Abfrage("DokuVwg > Downloaddoks", dokuscript, "ID"))
                    {
                        return false;
                    }
                    foreach (Dictionary<string, string> datensatz in _orcl.AbfragenDict["DokuVwg > Downloaddoks"].Values)
                    {
                        // Keyed by display name, so a later document with the same name is skipped.
                        if (downloaddoks.ContainsKey(datensatz["DISPLAYNAME"]))
                        {
                            meldungen.Add(new Ereignis(true, "Dokument '" + datensatz["DISPLAYNAME"] + "' ist mehrfach vorhanden und wird nur einmal übernommen."));
                            continue;
                        }
                        downloaddoks.Add(datensatz["DISPLAYNAME"], datensatz["URL"]);
                    }


                    string ZwspMit = "..\\Dokumentenverwaltung\\Dokumente\\";
                    // The relative folder is resolved against the current working directory. The
                    // result is the prefix that every target path is checked against.
                    string zwspverz = Path.GetFullPath(ZwspMit);

                    WebClient w = new WebClient();
                    // The document-management parameters are set once for the offer. Only the file
                    // name and title change per document in the loop below.
                    _dokuvwg.SetzeParameter("TEMP", "TEMP", "[Angebot: Id " + angid.ToString() + "]", "Angebote HA > Kontakte",
                        "DokumenteAntragsteller", "", "ID", angid.ToString(), "Angebot: " + angid.ToString());
                    _dokuvwg.parameter.ErstelltAm = Datumsfunktionen.HoleHeutigesDatum2stellig();
                    _dokuvwg.parameter.ErfasstVon = "Hausanschlussportal";
                    _dokuvwg.parameter.Bemerkung = "vom Antragsteller hochgeladen";
                    foreach (var webclnt in downloaddoks)
                    {
                        // Names containing ".." can resolve outside the folder. For example, with
                        // the folder at C:\App\Dokumentenverwaltung\Dokumente\, a name
                        // "..\..\a.pdf" gives C:\App\a.pdf, which fails the prefix check and is
                        // skipped.
                        string zieldatei = Path.GetFullPath(ZwspMit + @"\" + webclnt.Key);
                        if (!zieldatei.StartsWith(zwspverz, StringComparison.OrdinalIgnoreCase))
                        {
                            meldungen.Add(new Ereignis(true, "Dokument '" + webclnt.Key + "' liegt außerhalb des Dokumentenordners und wird nicht übernommen."));
                            continue;
                        }
                        using (WebClient client = w)
                        {
                            // The file must be on disk before
                            // schiebeDokumentInDokumentenverwaltung runs, because the parameters
                            // refer to it only by file name.
                            client.DownloadFile(webclnt.Value, zieldatei);

                            _dokuvwg.parameter.DateiNameInclEndung = webclnt.Key;
                            _dokuvwg.parameter.Bezeichnung = webclnt.Key;
                            _dokuvwg.schiebeDokumentInDokumentenverwaltung();
                        }
                    }


                    return true;
                }
            }
            #endregion UploadDokumente
        }
        #endregion Vorgangsprojekt

    }
}
