/*
 * Loads the gas data of one project from Oracle and turns it into display-ready values.
 * dbHoleGewerk takes the table SQL from the mdb definitions and wraps it in a filter on
 * ID_PROJEKT. It runs one lookup query per reference field, then rebuilds the Gewerksdaten_Gas
 * list and fills each field's raw and dereferenced values. A second phase rewrites texts, formats
 * totals as Euro amounts and assembles the cost block. Failures show a message box and make the
 * method return false. The Orcl and mdb instances given to the constructor are exposed so
 * Abrechnung and Inbetriebnahme can read their own result sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SYVELIO;
using static SYVELIO.Datenbankfunktionen;
using Hausanschlussangebote;

namespace PrjDALRARIX
{
    public class GewerkGas
    {
        /// <summary>
        /// Both are references handed in by the caller; this class only runs queries on them and
        /// reads their result dictionaries.
        /// </summary>
        private mdb _mdb;
        private Orcl _orcl;
        /// <summary>
        /// Created once per GewerkGas; dbHoleGewerk clears and refills its field list on every call
        /// instead of replacing the object.
        /// </summary>
        private Gewerksdaten_Gas _datengas = new Gewerksdaten_Gas();


        public GewerkGas(Orcl _Orcl, mdb _MdB)
        {
            this._orcl = _Orcl;
            this._mdb = _MdB;
        }

        public Gewerksdaten_Gas GewerksdatenGas
        {
            get => _datengas;
            set => _datengas = value;
        }

        /// <summary>
        /// Exposed so Abrechnung and Inbetriebnahme can read their query results through the same
        /// Orcl and mdb instances.
        /// </summary>
        public mdb MDB => _mdb;

        public Orcl ORCL => _orcl;

        /// <summary>
        /// Returns true only when both phases finish. An AngebotOderArbeitsauftrag of 1 enables the
        /// Lagebestimmung rewrite. Mit1Ohne0Tiefbau is compared with the exact string "ja", so any
        /// other value, including "1", yields the "ohne Tiefbau" text.
        /// </summary>
        public bool dbHoleGewerk(string UDVTabId, int angebotsid, int AngebotOderArbeitsauftrag, string Mit1Ohne0Tiefbau)
        {
            // Holds the Oracle column being read so the catch block can name the field that
            // failed; it stays empty if the failure happens before the value loop.
            var c_feld_tmp = "";
            try
            {
                // Single quotes are stripped from UDVTabId only for the dictionary lookup, so
                // "'17'" becomes "17". The stored SELECT becomes a subquery filtered on the
                // project id, and its rows are keyed by ID_PROJEKT, which the reads below address
                // as angebotsid.ToString().
                _orcl.Abfrage("Gas",
                    $"SELECT * FROM\n (\n{_mdb.AbfragenDict["Tabellen"][Regex.Replace(UDVTabId, "'", "")]["SQL"]}\n)\n WHERE ID_PROJEKT = {angebotsid}",
                    "ID_PROJEKT");

                // A failed query copies the Orcl messages into the gas data's message list and
                // stops before any field is touched.
                if (!_orcl.Status)
                {
                    GewerksdatenGas.Meldungsliste.AddRange(_orcl.Meldungsliste);
                    return false;
                }

                // Schlüsselspaltenfelder
                _mdb.UDVFeldAbfrage("Felder > Gas", $"  TabellenId = {UDVTabId}");
                // The field definitions are loaded with the unstripped UDVTabId in their filter.
                // Every definition with reference SQL gets its own query, keyed by SCHLUESSEL and
                // named with the Oracle column. The dereferencing step below rebuilds that same
                // name, so the prefix text must match exactly in both places.
                foreach (var abfrage
                         in _mdb.FeldAbfragen["Felder > Gas"])
                    if (Allgemein.NVL(abfrage.Value.Referenz.SQL, "") != "")
                        _orcl.Abfrage($"Felder Gas > RefFeldSchlüsselWerte > {abfrage.Value.OracleFeldname}",
                            abfrage.Value.Referenz.SQL, "SCHLUESSEL");

                var _mehrwertsteuer = _orcl.AbfragenDict["Gas"][angebotsid.ToString()]["MWST_AUSWAHL"];

                // Rebuilds the field list from scratch, so values from an earlier call are
                // discarded before the new ones are read.
                _datengas.InstanziiereListe(Mit1Ohne0Tiefbau);

                _datengas.Gewerksdatenliste.Keys.ToList().ForEach(key =>
                {
                    _datengas.Gewerksdatenliste[key].UDVTabellenId = UDVTabId;
                });

                foreach (var geriet
                         in _datengas.Gewerksdatenliste.Values)
                {
                    c_feld_tmp = geriet.OracleFeldname;

                    // Fields without an Oracle column, such as the cost-block and label fields,
                    // are skipped so the fixed texts set in InstanziiereListe survive.
                    if (Allgemein.NVL(geriet.OracleFeldname, "") != "")
                    {
                        geriet.Wert_original =
                            _orcl.AbfragenDict["Gas"][angebotsid.ToString()][geriet.OracleFeldname];

                        // Plain fields keep the raw value as their display value. Reference fields
                        // replace it with the WERT column of the lookup row whose SCHLUESSEL
                        // equals the raw value.
                        geriet.Wert_dereferenziert = geriet.Wert_original;

                        if (geriet.ReferenzFeldJaNein)
                            geriet.Wert_dereferenziert = _orcl.AbfragenDict["Felder Gas > RefFeldSchlüsselWerte > " + geriet.OracleFeldname][geriet.Wert_original]["WERT"];
                    }
                }
            }
            catch (Exception fehler)
            {
                // Turns the two ID column names into readable field names for the message; any
                // other column is shown under its Oracle name.
                switch (c_feld_tmp)
                {
                    case "ID_VERTRAGSPARTNER":
                        c_feld_tmp = "Vertragspartner";
                        break;
                    case "ID_SCHRIFTVERKEHR":
                        c_feld_tmp = "Schriftverkehr";
                        break;
                }

                MeldungsFenster.Zeigen("Fehler beim Einlesen/Zuweisen der technischen Daten:\r\n" +
                                       "Fehler beim Erfassen des Feldwerts von Feld " +
                                       "\r\n\r\n    " +
                                       c_feld_tmp +
                                       "\r\n\r\nIst das Feld evtl. leer?\r\n\r\n" +
                                       fehler);
                // Besides the message box, three events are logged: a summary, the full exception
                // text, and the hint naming the field.
                GewerksdatenGas.Meldungsliste.Add(new Protokollierung.Ereignis(true,
                    "Fehler beim Einlesen/Zuweisen der technischen Daten " , true, true,1));
                GewerksdatenGas.Meldungsliste.Add(new Protokollierung.Ereignis(true,
                    fehler.ToString()));
                GewerksdatenGas.Meldungsliste.Add(new Protokollierung.Ereignis(true,
                    "Fehler beim Erfassen des Feldwerts von Feld " + c_feld_tmp +
                    "\r\nIst das Feld evtl. leer?"));
                return false;
            }

            #region Nachbearbeitung Gas

            try
            {
                // Weiterberechnung is required. An empty value stops post-processing with a
                // message, resets the wait cursor, and makes the method return false even though
                // the data was read.
                if (Allgemein.NVL(
                        _datengas.Gewerksdatenliste["Weiterberechnung"].Wert_original,
                        "") == "")
                {
                    MeldungsFenster.Zeigen(
                        "Feld 'Weiterberechnung' beim Projekt ist nicht ausgefüllt!\nBitte ausfüllen und Neustart der Sonderfunktion.");
                    Cursor.Current = Cursors.Default;
                    return false;
                }

                // Only when AngebotOderArbeitsauftrag is 1, the two known lookup texts are
                // replaced by full sentences. The display value is then set to Wert_original in
                // every case, so any other lookup result is replaced by the raw stored value.
                if (AngebotOderArbeitsauftrag == 1)
                {
                    switch (_datengas.Gewerksdatenliste["Lagebestimmung"].Wert_dereferenziert)
                    {
                        case "Planskizze":
                            _datengas.Gewerksdatenliste["Lagebestimmung"].Wert_original =
                                "Die Lage des Hausanschlusses wurde mit dem Anschlussnehmer abgestimmt und in der beigefügten Planskizze dokumentiert.";
                            break;
                        case "vor Ort":
                            _datengas.Gewerksdatenliste["Lagebestimmung"].Wert_original =
                                "Die Lage des Hausanschlusses wird vor Ort festgelegt.";
                            break;
                    }

                    _datengas.Gewerksdatenliste["Lagebestimmung"].Wert_dereferenziert =
                        _datengas.Gewerksdatenliste["Lagebestimmung"].Wert_original;
                }

                // Builds the flat-rate label from two choices. For example, an Auftragsart other
                // than Verkopfversorgung plus Mit1Ohne0Tiefbau "ja" gives "Anschlusskosten
                // pauschal bis 10 m ab Straßenmitte bis Hauswand mit Tiefbau".
                if (_datengas.Gewerksdatenliste["Auftragsart"]
                        .Wert_dereferenziert == "Verkopfversorgung")
                    _datengas.Gewerksdatenliste["Pauschalkosten_Kostentext"].Wert_original =
                        "Verkopfanschluss pauschal bis 10 m ab Straßenmitte bis Hauswand";
                else
                    _datengas.Gewerksdatenliste["Pauschalkosten_Kostentext"].Wert_original =
                        "Anschlusskosten pauschal bis 10 m ab Straßenmitte bis Hauswand";

                if (Mit1Ohne0Tiefbau == "ja")
                    _datengas.Gewerksdatenliste["Pauschalkosten_Kostentext"].Wert_original +=
                        " mit Tiefbau";
                else
                    _datengas.Gewerksdatenliste["Pauschalkosten_Kostentext"].Wert_original +=
                        " ohne Tiefbau";


                // The bonus is shown as a deduction by prefixing a minus sign to its text, so a
                // stored 150 becomes -150. The prefix is added whatever the stored text is.
                _datengas.Gewerksdatenliste["BonusImZugeHLBau"].Wert_original =
                    "-" + _datengas.Gewerksdatenliste["BonusImZugeHLBau"].Wert_original;

                // Both helpers read the quantity and price fields, so they must run after the
                // value loop has filled those fields.
                _datengas.Gewerksdatenliste["Mehrkosten_Länge_Grundstück_Text"].Wert_original =
                    GewerksdatenGas.AKMehrlängenkostenText(AngebotOderArbeitsauftrag);
                _datengas.Gewerksdatenliste["Mehrkosten_Leistung_Text"].Wert_original =
                    GewerksdatenGas.AKMehrleistungkostenText(AngebotOderArbeitsauftrag);


                // Two decimal places for every item passed to the cost block, including
                // ZuschlagOderNachlass, whose field definition has 0.
                var _NKS = 2;
                // Only the display values of the five totals are formatted; Wert_original keeps
                // the unformatted number.
                _datengas.Gewerksdatenliste["Gesamtkosten_oMWSt"].Wert_dereferenziert =
                    fügeEuroAnUndNKSMitTausendertrennzeichen(_datengas.Gewerksdatenliste["Gesamtkosten_oMWSt"].Wert_original);
                _datengas.Gewerksdatenliste["Mehrwertsteuer_auf_Gesamtkosten1"]
                    .Wert_dereferenziert = fügeEuroAnUndNKSMitTausendertrennzeichen(_datengas.Gewerksdatenliste["Mehrwertsteuer_auf_Gesamtkosten1"]
                    .Wert_original);
                _datengas.Gewerksdatenliste["Gesamtkosten_inclMWSt1"]
                    .Wert_dereferenziert = fügeEuroAnUndNKSMitTausendertrennzeichen(_datengas.Gewerksdatenliste["Gesamtkosten_inclMWSt1"]
                    .Wert_original);
                _datengas.Gewerksdatenliste["Mehrwertsteuer_auf_Gesamtkosten2"]
                    .Wert_dereferenziert = fügeEuroAnUndNKSMitTausendertrennzeichen(_datengas.Gewerksdatenliste["Mehrwertsteuer_auf_Gesamtkosten2"]
                    .Wert_original);
                _datengas.Gewerksdatenliste["Gesamtkosten_inclMWSt2"]
                    .Wert_dereferenziert = fügeEuroAnUndNKSMitTausendertrennzeichen(_datengas.Gewerksdatenliste["Gesamtkosten_inclMWSt2"]
                    .Wert_original);

                // Nine items are added under distinct keys, each pairing a label field with its
                // amount field. The block's text column and its amount column with thousands
                // separators are then stored in the two fields that have no Oracle column.
                var Kostenblock = new Kostenblock();

                Kostenblock.Kostenposten.Add("Pauschalkosten",
                    new Kostenblockposten(_datengas.Gewerksdatenliste["Pauschalkosten_Kostentext"].Wert_original,
                        _datengas.Gewerksdatenliste["Pauschalkosten"].Wert_original, _NKS, "€"));
                Kostenblock.Kostenposten.Add("Kostennachlass bezahlte VV",
                    new Kostenblockposten(_datengas.Gewerksdatenliste["Kostennachlass_bezahlte_VV_Text"].Wert_original,
                        _datengas.Gewerksdatenliste["Kostennachlass_bezahlte_VV"].Wert_original, _NKS, "€"));
                Kostenblock.Kostenposten.Add("BKZ",
                    new Kostenblockposten(_datengas.Gewerksdatenliste["BKZ_Kostentext"].Wert_original,
                        _datengas.Gewerksdatenliste["BKZ"].Wert_original, _NKS, "€"));
                Kostenblock.Kostenposten.Add("Mehrkosten_Leistung",
                    new Kostenblockposten(_datengas.Gewerksdatenliste["Mehrkosten_Leistung_Text"].Wert_original,
                        _datengas.Gewerksdatenliste["Mehrkosten_Leistung"].Wert_original, _NKS, "€"));
                Kostenblock.Kostenposten.Add("Mehrkosten_Länge_Grundstück",
                    new Kostenblockposten(_datengas.Gewerksdatenliste["Mehrkosten_Länge_Grundstück_Text"].Wert_original,
                        _datengas.Gewerksdatenliste["Mehrkosten_Länge_Grundstück"].Wert_original, _NKS, "€"));
                Kostenblock.Kostenposten.Add("BonusImZugeHLBau",
                    new Kostenblockposten(
                        _datengas.Gewerksdatenliste["BonusImZugeHLBau_Kostentext"].Wert_original,
                        _datengas.Gewerksdatenliste["BonusImZugeHLBau"]
                            .Wert_original, _NKS, "€"));
                Kostenblock.Kostenposten.Add("ZuschlagOderNachlass",
                    new Kostenblockposten(_datengas.Gewerksdatenliste["ZuschlagOderNachlass_Text"].Wert_original,
                        _datengas.Gewerksdatenliste["ZuschlagOderNachlass"].Wert_original, _NKS, "€"));
                Kostenblock.Kostenposten.Add("Übergabestation",
                    new Kostenblockposten(_datengas.Gewerksdatenliste["Übergabestation_Text"].Wert_original,
                        _datengas.Gewerksdatenliste["Übergabestation"].Wert_original, _NKS, "€"));
                Kostenblock.Kostenposten.Add("Rammschutz",
                    new Kostenblockposten(_datengas.Gewerksdatenliste["Rammschutz_Text"].Wert_original,
                        _datengas.Gewerksdatenliste["Rammschutz"].Wert_original,
                        _NKS, "€"));
                
                _datengas.Gewerksdatenliste["Kostenblocktext"].Wert_original =
                    Kostenblock.Textspalte;
                _datengas.Gewerksdatenliste["Kostenblock"].Wert_original =
                    Kostenblock.KostenspalteMitTausendertrennzeichen;

                // Writes every field of the two cost groups to the console; it changes no data.
                foreach (var felder
                         in _datengas.Gewerksdatenliste)
                {
                    if (felder.Value.Gruppe == "Gesamtkosten" ||
                        felder.Value.Gruppe == "Einzelkosten")
                        Console.WriteLine(felder.Value.Gruppe + " > " + felder.Key + " " +
                                          felder.Value.Wert_original);
                }
            }
            catch (Exception fehler)
            {
                // Unlike the first phase, a failure here is only shown in a message box and is not
                // added to the message list.
                MeldungsFenster.Zeigen(
                    "Fehler bei der Nachbearbeitung der technischen Daten\r\n " +
                    fehler);
                return false;
            }

            #endregion

            return true;
        }

        /// <summary>
        /// "1234,5" reduces to "1234" for the length test, which is longer than 3, so a point goes
        /// before the last three integer digits: "1.234,5", then "1.234,5 €". Only one point is
        /// inserted, and the second pattern needs a comma, so "1234" stays as it is and becomes
        /// "1234,00 €"; "950" becomes "950,00 €". An empty value comes back unchanged, and an
        /// exception shows a message and returns XXX.
        /// </summary>
        private string fügeEuroAnUndNKSMitTausendertrennzeichen(string wert_original)
        {
            try
            {
                if (Allgemein.NVL(wert_original) != "")
                {
                    // Tausendertrennzeichen einfügen
                    if (Regex.Replace(wert_original, "^(\\d+),(\\d+)", "$1").Length > 3)
                        wert_original = Regex.Replace(wert_original, "^(\\d+)(\\d\\d\\d),(\\d+)",
                            "$1.$2,$3");

                    // Supercheat entsprechend hinzufügen
                    if (wert_original.Contains(".") || wert_original.Contains(","))
                        return wert_original + " €";
                    return wert_original + ",00 €";
                }

                return wert_original;
            }
            catch (Exception Fehler)
            {
                MeldungsFenster.Zeigen(
                    "Es gibt keine berechneten Kosten zu diesem Angebot/Auftrag.\nBitte zuerst die zur Kostenberechnung notwendigen Felder ausfüllen.\n\n----------------\n" +
                    Fehler);
                return "XXX";
            }
        }

        /// <summary>
        /// Applies the same Euro suffix rule as the method above, without the thousands separator.
        /// A value containing a point or comma gets " €"; any other non-empty value gets ",00 €".
        /// </summary>
        private string fügeEuroAnUndNKS(string wert_original)
        {
            try
            {
                if (Allgemein.NVL(wert_original) != "")
                {
                    // Supercheat entsprechend hinzufügen
                    if (wert_original.Contains(".") || wert_original.Contains(","))
                        return wert_original + " €";
                    return wert_original + ",00 €";
                }

                return wert_original;
            }
            catch (Exception Fehler)
            {
                MeldungsFenster.Zeigen(
                    "Es gibt keine berechneten Kosten zu diesem Angebot/Auftrag.\nBitte zuerst die zur Kostenberechnung notwendigen Felder ausfüllen.\n\n----------------\n" +
                    Fehler);
                return "XXX";
            }
        }
    }
}
