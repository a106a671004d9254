/*
 * Defines one district-heating station: a dictionary maps logical field keys to Feld_FWStat
 * entries, each holding an Oracle column name, a reference flag, an Excel cell and a worksheet
 * name. A caller first runs InstanziiereListe to build the entries, then fills Wert_original from
 * the query results and resolves the reference fields. Only after that does it call
 * NachbearbeitungStationsdaten, which derives the display values: the contact line, the year
 * digits in the order number, the headings, the kW suffixes and the address lines. The fields are
 * read through the dictionary indexer, so any key missing when they are read throws
 * KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using SYVELIO;
using static SYVELIO.Datenbankfunktionen;
using NetMQ;
using NetMQ.Sockets;
using System.Windows.Forms;

namespace TELBENIA_AngeboteHA_FW_Stationsdatenblatt
{
    public class Station_FW
    {
        /// <summary>
        /// Only handed out through the Orcl property; no method here reads it.
        /// </summary>
        private SYVELIO.Datenbankfunktionen.Orcl _orcl;
        private string _udvtabellenid;

        // Datenstruktur der Stationsdaten
        private Stationsdaten_FW _datenfw = new Stationsdaten_FW();

        // SQL-Befehl
        private string _sql_befehl = "";


        /// <summary>
        /// Keys are logical names chosen here and are unique per Dictionary; several keys may share
        /// one Oracle column so that the same value can land in different cells or sheets.
        /// </summary>
        public class Stationsdaten_FW {

            // List aller Gewerksdaten eines FW-Stations-Objekt mit Oraclefeldname, Bool ist das Feld ein Referenzfeld, Zellenname in Excel und Arbeitsblatt wo sich die Zelle befindet

            private Dictionary<string, Feld_FWStat> _gewerksdatenliste = new Dictionary<string, Feld_FWStat>();
            /// <summary>
            /// The setter replaces the whole dictionary, so entries built earlier by
            /// InstanziiereListe are lost unless the new dictionary has the same keys.
            /// </summary>
            public Dictionary<string, Feld_FWStat> Gewerksdatenliste
            {
                get { return _gewerksdatenliste; }
                set { _gewerksdatenliste = value; }
            }


            /// <summary>
            /// Clear runs first, so calling this again drops the earlier entries and the added
            /// KT_Zeile rows instead of hitting duplicate-key exceptions. An empty cell name means
            /// the value is loaded but never written to a sheet. An empty Oracle name means it is
            /// not read from the query and must be derived later.
            /// </summary>
            public void InstanziiereListe()
            {
                // Leeren der Liste
                _gewerksdatenliste.Clear();

                // falls im Oracle ein Feld nicht den Namen C ersetzen - ansonsten Feld löschen, falls wert nicht verwendet wird
                // Tabellenbezeichnung für Feld im Arbeitsblatt_Name

                // Daten für Tabellenblatt StationsdatenFW

                string FW_Tabellenname = "FW-Station";

                // Arguments are Oracle column, reference flag (true means the stored raw value is
                // later replaced by the result of a reference lookup), Excel cell and worksheet.
                _gewerksdatenliste.Add("Dauerauftragsnummer", new Feld_FWStat("DAUERAUFTRAGSNUMMER", false, "C1",FW_Tabellenname));
                // No cell of its own; the resolved nominal diameter feeds the heading in L1 and
                // the choice of sketch file.
                _gewerksdatenliste.Add("DN_Übergabestation", new Feld_FWStat("DN_STATION", true, "",FW_Tabellenname));
                _gewerksdatenliste.Add("Planer", new Feld_FWStat("HAUSANSCHLUSSPLANER", true, "B2", FW_Tabellenname));
                _gewerksdatenliste.Add("Meister", new Feld_FWStat("MEISTER", false, "F2",FW_Tabellenname));
                _gewerksdatenliste.Add("Eigentümer", new Feld_FWStat("EIGENTUEMER_KURZ", false, "B3",FW_Tabellenname));
                _gewerksdatenliste.Add("Ansprechpartnername", new Feld_FWStat("ANSPRECHPARTNER", false,"",FW_Tabellenname));
                _gewerksdatenliste.Add("Telefonnummer_des_Ansprechpartners", new Feld_FWStat("TELEPHON_ANSP", false, "",FW_Tabellenname));
                _gewerksdatenliste.Add("StrasseUndHausnummer", new Feld_FWStat("STRASSE", false, "B5",FW_Tabellenname));
                _gewerksdatenliste.Add("Anschlußwert_kW", new Feld_FWStat("ANSCHLUSSWERT", false, "B6",FW_Tabellenname));
                _gewerksdatenliste.Add("Wärmehöchstlast_kW", new Feld_FWStat("WAERMEHOECHSTLAST", false, "E6", FW_Tabellenname));
                _gewerksdatenliste.Add("Temperaturdifferenz_C", new Feld_FWStat("TEMP_DIFF", false, "I6",FW_Tabellenname));
                _gewerksdatenliste.Add("Volumenstrom_gesamt_lh", new Feld_FWStat("BEGRENZUNG", false, "O6",FW_Tabellenname));
                _gewerksdatenliste.Add("KVS_gesamt_m3h", new Feld_FWStat("KVS", false, "O3",FW_Tabellenname));
                _gewerksdatenliste.Add("KompaktOderÜbergabestation", new Feld_FWStat("KOMPAKTSTATION_JA_NEIN", true, "",FW_Tabellenname));
                _gewerksdatenliste.Add("Zähler_Heizung_Qn", new Feld_FWStat("ZAEHLER_HZG", false, "O5",FW_Tabellenname));
                _gewerksdatenliste.Add("Reglergröße_Heizung", new Feld_FWStat("HZG_REGLERGROESSE", true, "M4",FW_Tabellenname));
                _gewerksdatenliste.Add("Warmwasser_ja_nein", new Feld_FWStat("WARMWASSER", true, "B7",FW_Tabellenname));
                _gewerksdatenliste.Add("Anschlußwert_WW_kW", new Feld_FWStat("ANSCHLUSSWERT_BWW", false, "E7",FW_Tabellenname));
                _gewerksdatenliste.Add("Vorrangschaltung_ja_nein", new Feld_FWStat("VORRANGSCHALTUNG", true, "O7",FW_Tabellenname));

                // Daten für Tabellenblatt Einbauzählerschein 
                string FW_Tabellenname_Zaehlerschein = "Einbauzählerschein";

                _gewerksdatenliste.Add("GemarkungUndFlurstücksnummer", new Feld_FWStat("GEMFLURSTNR", false, "J7", FW_Tabellenname_Zaehlerschein));
                // Reuses the Oracle columns of the FW-Station entries under new keys, because each
                // Dictionary key can hold only one target cell.
                _gewerksdatenliste.Add("EigentümerFürEinbauzählerschein", new Feld_FWStat("EIGENTUEMER_KURZ", false, "C14", FW_Tabellenname_Zaehlerschein));
                _gewerksdatenliste.Add("StrasseUndHausnummerFürEinbauzählerschein", new Feld_FWStat("STRASSE", false, "C15", FW_Tabellenname_Zaehlerschein));
                _gewerksdatenliste.Add("Anschlußwert_kWFürEinbauzählerschein", new Feld_FWStat("ANSCHLUSSWERT", false, "C21", FW_Tabellenname_Zaehlerschein));
                // These two values get " kW" appended in NachbearbeitungStationsdaten; the
                // FW-Station entries of the same columns stay unchanged.
                _gewerksdatenliste.Add("Wärmehöchstlast_kWFürEinbauzählerschein", new Feld_FWStat("WAERMEHOECHSTLAST", false, "C20", FW_Tabellenname_Zaehlerschein));

                // Kostentraeger-Name - Rechtschrieb-Fehler auf Oracle - deshalb ReferenzfeldJaNein = false
                _gewerksdatenliste.Add("KT_Vorname", new Feld_FWStat("KOSTENTRAEGER_VORNAME", false,"", FW_Tabellenname_Zaehlerschein));
                // The cost-bearer parts have no cell; they only feed the assembled address written
                // to the KT_Zeile rows.
                _gewerksdatenliste.Add("KT_Nachname", new Feld_FWStat("KOSTENTRAEGER_NACHNAME", false,"", FW_Tabellenname_Zaehlerschein));
                _gewerksdatenliste.Add("KT_Strasse", new Feld_FWStat("KOSTENTRAEGER_STRASSE", false,"",FW_Tabellenname_Zaehlerschein));
                _gewerksdatenliste.Add("KT_Hausnummer", new Feld_FWStat("KOSTENTRAEGER_HAUSNUMMER", false,"",FW_Tabellenname_Zaehlerschein));
                _gewerksdatenliste.Add("KT_PLZ", new Feld_FWStat("KOSTENTRAEGER_PLZ", false, "",FW_Tabellenname_Zaehlerschein));
                _gewerksdatenliste.Add("KT_Ort", new Feld_FWStat("KOSTENTRAEGER_GEMEINDE", false, "",FW_Tabellenname_Zaehlerschein));

                // Felder für das Erstellvormerkungsblatt und UDV-Dokumentenverwaltung
                _gewerksdatenliste.Add("Bezeichner", new Feld_FWStat("BEZEICHNER", false, "", ""));
                // The worksheet name is empty, so no sheet writes it; the export reads these two
                // values when it registers the document in the document management.
                _gewerksdatenliste.Add("UDVBezeichnerpfad", new Feld_FWStat("UDVBEZEICHNERPFAD", false, "", ""));

                // Felder vor Ort, in StationsdatenFW
                _gewerksdatenliste.Add("AnsprechpartnerVorOrt", new Feld_FWStat("", false, "B4", FW_Tabellenname));
                _gewerksdatenliste.Add("ÜberschriftStationUndDN", new Feld_FWStat("", false, "L1",FW_Tabellenname));

                // Felder auf dem Einbauzählerschein
                _gewerksdatenliste.Add("Zählerüberschrift", new Feld_FWStat("", false, "F12", FW_Tabellenname_Zaehlerschein));
            }

        }

        public Stationsdaten_FW StationsdatenFW
        {
            get { return _datenfw; }
            set { _datenfw = value; }
        }

        // Eigenschaften des Objekts, um Informationen über Metadaten im Programm zur Verfügung zu stellen

        public string Name { get; set; }

        public SYVELIO.Datenbankfunktionen.Orcl Orcl
        {
            get { return _orcl; }
            set { _orcl = value; }
        }

        public string UDVTabellenId
        {
            get { return _udvtabellenid; }
            set { _udvtabellenid = value; }
        }

        public string SQLbefehl
        {
            get { return _sql_befehl; }
            set
            {
                // Null or empty input only shows a message naming the station and returns, so the
                // previous command is kept; this starts as "".
                if (value == null || value.Length == 0) { MeldungsFenster.Zeigen("SQL-Befehl darf nicht leer sein!" + "\n" + this.Name); return; }
                _sql_befehl = value;
            }
        }

        // Nachbearbeitung Einzelattribute
        public void NachbearbeitungStationsdaten()
        {
            // Für Ausgabe in Excel
            _datenfw.Gewerksdatenliste["AnsprechpartnerVorOrt"].Wert_original = _datenfw.Gewerksdatenliste["Ansprechpartnername"].Wert_original + ", " + _datenfw.Gewerksdatenliste["Telefonnummer_des_Ansprechpartners"].Wert_original;

            // Für Daueraufttagsnummer letzte beiden Ziffern für Jahreszahl anpassen. z.B. 016KP-XX-XXX-XXXX
            _datenfw.Gewerksdatenliste["Dauerauftragsnummer"].Wert_original = System.Text.RegularExpressions.Regex.Replace(_datenfw.Gewerksdatenliste["Dauerauftragsnummer"].Wert_original, "XX", System.DateTime.Now.Year.ToString().Substring(2,2));

            // falls Es sich um eine Kompaktstation handelt, wird Überschrift anders vergeben
            if (_datenfw.Gewerksdatenliste["KompaktOderÜbergabestation"].Wert_original == "Ja")
            {
                // Only the exact string "Ja" selects this branch; with "DN 40" the heading becomes
                // "FW - Kompaktstation DN 40".
                _datenfw.Gewerksdatenliste["ÜberschriftStationUndDN"].Wert_original = "FW - Kompaktstation " + _datenfw.Gewerksdatenliste["DN_Übergabestation"].Wert_original;
                _datenfw.Gewerksdatenliste["Zählerüberschrift"].Wert_original = "Kompaktwärmezähler";
            }
            else {
                // Taken for every other value, including "Nein", null or a different
                // capitalisation such as "ja".
                _datenfw.Gewerksdatenliste["ÜberschriftStationUndDN"].Wert_original = "FW - Übergabestation " + _datenfw.Gewerksdatenliste["DN_Übergabestation"].Wert_original;
                _datenfw.Gewerksdatenliste["Zählerüberschrift"].Wert_original = "Zähler Übergabestation";
            }

            // Appended without a check, so an empty value becomes " kW", which is no longer empty
            // when the export writes it.
            _datenfw.Gewerksdatenliste["Anschlußwert_kWFürEinbauzählerschein"].Wert_original = _datenfw.Gewerksdatenliste["Anschlußwert_kWFürEinbauzählerschein"].Wert_original + " kW";
            _datenfw.Gewerksdatenliste["Wärmehöchstlast_kWFürEinbauzählerschein"].Wert_original = _datenfw.Gewerksdatenliste["Wärmehöchstlast_kWFürEinbauzählerschein"].Wert_original + " kW";
            
            // Kostenträger anschrift-Splitten in einzelne Zellen und anschlißen an Struktur
            Hausanschlussangebote.Adresse_Angebote_neu meineKostentraegerAdresse = new Hausanschlussangebote.Adresse_Angebote_neu();

            // Klasse mit Daten belegen
            meineKostentraegerAdresse.Vorname1 = _datenfw.Gewerksdatenliste["KT_Vorname"].Wert_original;
            // Adresse_Angebote_neu receives the separate name and address parts; its
            // AdrErstelleAnschrift returns the address lines that the loop below adds to the
            // dictionary.
            meineKostentraegerAdresse.Nachname1 = _datenfw.Gewerksdatenliste["KT_Nachname"].Wert_original;

            meineKostentraegerAdresse.Strasse = _datenfw.Gewerksdatenliste["KT_Strasse"].Wert_original;
            meineKostentraegerAdresse.HNr = _datenfw.Gewerksdatenliste["KT_Hausnummer"].Wert_original;
            meineKostentraegerAdresse.PLZ = _datenfw.Gewerksdatenliste["KT_PLZ"].Wert_original;
            meineKostentraegerAdresse.Gemeinde = _datenfw.Gewerksdatenliste["KT_Ort"].Wert_original;

            // Einfügen der Daten ersetzen in die Klasse
            int zeilenzaehler = 0;
            // One new dictionary entry is created per returned address line, in the order the
            // lines come back.
            foreach (string oFeld in meineKostentraegerAdresse.AdrErstelleAnschrift())
            {
                // The first line gets key "KT_Zeile 0" and cell H14, the next "KT_Zeile 1" and
                // H15, and so on. A second run without InstanziiereListe makes Add throw on the
                // existing keys.
                _datenfw.Gewerksdatenliste.Add("KT_Zeile " + zeilenzaehler.ToString(), new Feld_FWStat("", false, "H" + (14 +zeilenzaehler).ToString(), "Einbauzählerschein"));
                // These entries have an empty Oracle name and are added only after the query loop,
                // so their value comes only from this assignment.
                _datenfw.Gewerksdatenliste["KT_Zeile " + zeilenzaehler.ToString()].Wert_original = oFeld;

                zeilenzaehler += 1;

            }
        }
    }

    /// <summary>
    /// An OracleFeld that also records where its value goes in the workbook; the cell and sheet
    /// properties it sets come from the base type.
    /// </summary>
    public class Feld_FWStat : SYVELIO.Datenbankfunktionen.OracleFeld
    {
        /// <summary>
        /// Fernwärmestation-Felder
        ///
        /// </summary>
        public Feld_FWStat(string oraclefeldname, bool referenzfeldjanein, string zellennameinexcel, string arbeitsblattnameinexcel) : base(oraclefeldname, referenzfeldjanein) {

            //Spezifische Ergänzungen für den spezifischen Fall
            ZellennameInExcel = zellennameinexcel;
            // An empty sheet name matches neither worksheet, so the export never writes such a
            // field.
            ArbeitsblattnameInExcel = arbeitsblattnameinexcel;
        }
    }




}
