/*
 * Holds one inspection record for a protocol: the record's attribute values, the attributes picked
 * for the page header, and its list of recorded conditions, which it turns into table columns
 * ready for output. Datenzuweisen_HaltUndInsp loads the attribute dictionary, shortens long values
 * and copies a fixed set of values into fields. SQLite_Zuweisung_Zustände turns row dictionaries
 * into Zustand objects keyed by ID_GUID. ParasZuweisen_KopfAttribute selects header attributes
 * from the parameter set, and ZuständeVorbereiten then builds each Zustand's Spalten from the
 * column definitions. Zustand also converts the clock positions of a damage into angles for the
 * circumference graphic, and several steps report failure through the inherited _status flag and
 * event lists.
 */
using System;
using System.Collections.Generic;

using System.Text;
using System.Windows.Forms;
using OSGeo.FDO.ClientServices;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Connections.Capabilities;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Filter;
using OSGeo.FDO.Geometry;
using System.Data;
using System.Linq;
using static syvaVio.HaltungsbestandsProtokolle.Haltungsbestandsprotokoll.Ausgabedokument.Seite.Kopf;
using System.Globalization;

namespace syvaVio.HaltungsbestandsProtokolle
{
    /// <summary>
    /// _status starts true in the constructor and is set false by the loading steps that fail, so
    /// callers can check it once loading is done.
    /// </summary>
    public class HaltungUndInspektion : SYVELIO.Protokollierung
    {
        /// <summary>
        /// Conditions keyed by their ID_GUID; SQLite_Zuweisung_Zustände fills it, and
        /// Dictionary.Add throws if an ID_GUID repeats.
        /// </summary>
        private Dictionary<string, Zustand> _zustände;
        private string _haltungsnummer;
        private string _hi101_inspektionsrichtung;
        private string _hi104_inspektionsdatum;
        private string _id_guid_inspektion;
        private string _enum;
        private string _layername;
        private string _su_nummer;
        private string _so_nummer;

        /// <summary>
        /// Subset of _attribute shown in the header; only ParasZuweisen_KopfAttribute adds to it,
        /// taking the entries flagged for output.
        /// </summary>
        private Dictionary<string, Haltungsbestandsprotokoll.Ausgabedokument.Seite.Kopf.KopfAttribut> _attribute_kopf = new Dictionary<string, Haltungsbestandsprotokoll.Ausgabedokument.Seite.Kopf.KopfAttribut>();
        /// <summary>
        /// Every attribute value keyed by field name; Datenzuweisen_HaltUndInsp clears and refills
        /// it, and FelderBelegen reads fixed keys from it.
        /// </summary>
        private Dictionary<string, Haltungsbestandsprotokoll.Ausgabedokument.Seite.Kopf.KopfAttribut> _attribute = new Dictionary<string, Haltungsbestandsprotokoll.Ausgabedokument.Seite.Kopf.KopfAttribut>();

        /// <summary>
        /// The inspection GUID is the only value known at construction; attributes and conditions
        /// are added later through the assignment methods.
        /// </summary>
        public HaltungUndInspektion(string ID_GUID_Inspektion)
        {
            _attribute = new Dictionary<string, Haltungsbestandsprotokoll.Ausgabedokument.Seite.Kopf.KopfAttribut>();
            _attribute_kopf = new Dictionary<string, Haltungsbestandsprotokoll.Ausgabedokument.Seite.Kopf.KopfAttribut>();
            _zustände = new Dictionary<string, Zustand>();
            _id_guid_inspektion = ID_GUID_Inspektion;
            base._status = true;
        }

        #region Eigenschaften

        /// <summary>
        /// Kopfattribute zur Darstellung im HBP-Kopf (nicht Anzahl = Anzahl der Attribute the Tabelle)
        /// </summary>
        public Dictionary<string, KopfAttribut> Attribute_Kopf { get => _attribute_kopf; internal set => _attribute_kopf = value; }
        /// <summary>
        /// alle Attribute aus der Tabelle "Haltung"
        /// </summary>
        public Dictionary<string, KopfAttribut> Attribute { get => _attribute; set => _attribute = value; }
        public Dictionary<string, Zustand> Zustände { get => _zustände; set => _zustände = value; }
        public string HALTUNGSNUMMER
        {
            get { return _haltungsnummer; }
            set { _haltungsnummer = value; }
        }

        public string HI104_INSPEKTIONSDATUM
        {
            get { return _hi104_inspektionsdatum; }
            set { _hi104_inspektionsdatum = value; }
        }

        public string HI101_INSPEKTIONSRICHTUNG
        {
            get { return _hi101_inspektionsrichtung; }
            set { _hi101_inspektionsrichtung = value; }
        }

        public string ID_GUID_INSPEKTION
        {
            get { return _id_guid_inspektion; }
            set { _id_guid_inspektion = value; }
        }

        public string ENUM
        {
            get { return _enum; }
            set { _enum = value; }
        }

        public string LAYERNAME
        {
            get { return _layername; }
            set { _layername = value; }
        }
        #region Porterfolge
        /// <summary>
        /// Shares _haltungsnummer with HALTUNGSNUMMER, so setting either one changes both.
        /// </summary>
        public string NUMMER
        {
            get { return _haltungsnummer; }
            set { _haltungsnummer = value; }
        }
        public string SO_NUMMER
        {
            get { return _so_nummer; }
            set { _so_nummer = value; }
        }
        public string SU_NUMMER
        {
            get { return _su_nummer; }
            set { _su_nummer = value; }
        }
        #endregion
        /// <summary>
        /// Für Testzwecke gesetzt bei Aufruf HTML-Erstellung im Anwendungsfall
        /// </summary>
        public string OptionalTestInfoText { get; set; }
        #endregion Eigenschaften

        #region public Methoden

        /// <summary>
        /// Runs in two passes: it first marks graphic and station columns on the parameter column
        /// definitions, then builds one fresh Spalte per parameter column for every condition,
        /// filled with that condition's values. Always returns true; a parse failure inside
        /// SchadenslageImQuerschnittErmitteln shows up only as the -9999 angles on the condition.
        /// </summary>
        public bool ZuständeVorbereiten(Haltungsbestandsprotokoll.Parametersatz paras)
        {
            #region Spaltenstruktur aufbereiten              
            // These flags and alignments are written onto the shared parameter columns, and the
            // second pass copies them onto each condition's columns.
            foreach (var spalte in paras.SpaltenDict)
            {
                //spalten, die das Bild mit den Positionen am Umfang betreffen
                if (spalte.Value.SPALTE_INHALT1 == "POSITION_VON_BIS_GRAFISCH")
                {
                    spalte.Value.IstGrafikspalte_LageAmUmfang = true; spalte.Value.Ausrichtung = "center";
                }
                //die rein numerische Stationsspalte, muss ggf. numerisch passend formatiert werden
                else if (spalte.Value.SPALTE_INHALT1 + spalte.Value.SPALTE_INHALT2 + spalte.Value.SPALTE_INHALT3 + spalte.Value.SPALTE_INHALT4 + spalte.Value.SPALTE_INHALT5 + spalte.Value.SPALTE_INHALT6 == "HZ001_STATION")
                {
                    // Matches only when the six content names joined together give exactly
                    // HZ001_STATION, for example INHALT1 = HZ001_STATION with the other five empty
                    // or null (null joins as an empty string).
                    spalte.Value.IstReineStationsspalte = true; spalte.Value.Ausrichtung = "right";
                }
            }
            #endregion

            #region Spalteninhalt zuweisen
            foreach (Zustand z in Zustände.Values)//liste der einzelnen Schäden
            {
                z.Spalten.Clear();//kann bei wiederholtem Aufruf im selben Objekt auftreten bei neuem "AllesErstellen"

                CultureInfo Sprache = System.Globalization.CultureInfo.CurrentCulture;

                //für die Errechnung liegen im Text ggf. Punkte statt Kommata
                if (z.HZ006_POSITION_VON.Contains(".") || z.HZ006_POSITION_VON.Contains(",")) { z.HZ006_POSITION_VON = System.Text.RegularExpressions.Regex.Replace(z.HZ006_POSITION_VON, @"(,|\.)", Sprache.NumberFormat.NumberDecimalSeparator); }
                if (z.HZ007_POSITION_NACH.Contains(".") || z.HZ007_POSITION_NACH.Contains(",")) { z.HZ007_POSITION_NACH = System.Text.RegularExpressions.Regex.Replace(z.HZ007_POSITION_NACH, @"(,|\.)", Sprache.NumberFormat.NumberDecimalSeparator); }

                //im aktuellen Zustand die Lage im Querschnitt ermitteln Grafik--> Basis ist die Uhr--> rechts 0 12 is oben
                z.SchadenslageImQuerschnittErmitteln();

                StringBuilder sb = new StringBuilder();
                Spalte spalte = new Spalte();

                // Each condition gets its own Spalte for every parameter column, under the same
                // key as the parameter entry, so rows line up column by column.
                foreach (KeyValuePair<string, Spalte> p in paras.SpaltenDict.ToList())//durch die Parameterspalten durchiterieren
                {
                    spalte = new Spalte();

                    spalte.IstGrafikspalte_LageAmUmfang = p.Value.IstGrafikspalte_LageAmUmfang;
                    spalte.IstReineStationsspalte = p.Value.IstReineStationsspalte;
                    spalte.SPALTE_UEBERSCHRIFT = p.Value.SPALTE_UEBERSCHRIFT;
                    spalte.REIHENFOLGE = p.Value.REIHENFOLGE;

                    //### den Inhalt der Spalten aufbauen &
                    //### die Ausrichtung der Spaltentexte aufbauen (links, rechts, zentriert)
                    if (p.Value.IstGrafikspalte_LageAmUmfang)
                    {   //für grafische Spalten ist der Inhalt zunächst nebensächlich, einzig wichtig ist IstGrafikspalte_LageAmUmfang
                        spalte.Ausrichtung = "center";
                        spalte.Inhalt_Gesamt = "";
                    }
                    else if (p.Value.IstReineStationsspalte)
                    {   //das sind reine Stationsspalte def. Forman für Ausgabe ( bei SQLite wird nur "15" statt "15,154" ausgegeben)
                        string Station = Math.Round(Convert.ToDouble(z.HZ001_STATION), paras.STATION_NACHKOMMASTELLEN).ToString();
                        if (paras.STATION_NACHKOMMASTELLEN > 0 && System.Text.RegularExpressions.Regex.Replace(Station, @"\d", "") == "") { Station += Sprache.NumberFormat.NumberDecimalSeparator; for (int i = 0; i < paras.STATION_NACHKOMMASTELLEN; i++) { Station += "0"; } }
                        spalte.Inhalt_Gesamt = Station;
                    }
                    //jetzt die "normalen Spalten" mit den in der Parametertabelle (SPALTE_INHALT1..6) angegebnen Attributen
                    else
                    {

                        // Builds a template from the six attribute names, which are then replaced
                        // by the condition's values. Example: INHALT1 = HZ999_BEMERKUNG with the
                        // rest empty gives "HZ999_BEMERKUNG, , , , , ".
                        spalte.Inhalt_Gesamt = p.Value.SPALTE_INHALT1 + ", " + p.Value.SPALTE_INHALT2 + ", " + p.Value.SPALTE_INHALT3 + ", " + p.Value.SPALTE_INHALT4 + ", " + p.Value.SPALTE_INHALT5 + ", " + p.Value.SPALTE_INHALT6;
                        spalte.Inhalt_Gesamt = spalte.Inhalt_Gesamt.Replace(p.Value.SPALTE_INHALT1, Convert.ToString(z[p.Value.SPALTE_INHALT1]));
                        // String.Replace throws for a null or empty search string, so these try
                        // blocks skip unused content slots. The Zustand indexer returns "" for a
                        // name that is not a property.
                        try { spalte.Inhalt_Gesamt = spalte.Inhalt_Gesamt.Replace(p.Value.SPALTE_INHALT2, Convert.ToString(z[p.Value.SPALTE_INHALT2])); }
                        catch { }
                        try { spalte.Inhalt_Gesamt = spalte.Inhalt_Gesamt.Replace(p.Value.SPALTE_INHALT3, Convert.ToString(z[p.Value.SPALTE_INHALT3])); }
                        catch { }
                        try { spalte.Inhalt_Gesamt = spalte.Inhalt_Gesamt.Replace(p.Value.SPALTE_INHALT4, Convert.ToString(z[p.Value.SPALTE_INHALT4])); }
                        catch { }
                        try { spalte.Inhalt_Gesamt = spalte.Inhalt_Gesamt.Replace(p.Value.SPALTE_INHALT5, Convert.ToString(z[p.Value.SPALTE_INHALT5])); }
                        catch { }
                        try { spalte.Inhalt_Gesamt = spalte.Inhalt_Gesamt.Replace(p.Value.SPALTE_INHALT6, Convert.ToString(z[p.Value.SPALTE_INHALT6])); }
                        catch { }
                        spalte.Inhalt_Gesamt = System.Text.RegularExpressions.Regex.Replace(spalte.Inhalt_Gesamt, @"(, ){2,5}", ", ");
                        spalte.Inhalt_Gesamt = System.Text.RegularExpressions.Regex.Replace(spalte.Inhalt_Gesamt, @"^, ", "");
                        spalte.Inhalt_Gesamt = System.Text.RegularExpressions.Regex.Replace(spalte.Inhalt_Gesamt, @", $", "");
                        spalte.Inhalt_Gesamt = spalte.Inhalt_Gesamt.Trim();
                    }
                    //#### Ausrichtung der Spaltentexte aufbauen (links, rechts, zentriert)---aus den Attributen LückeNachKomma und LückeVorKommaT1
                    if (p.Value.Ausrichtung == null || p.Value.Ausrichtung == "")
                    {
                        // With no preset alignment, text made only of digits, ',', '.' and '-' is
                        // right-aligned, e.g. "12,5" or "3-4", while "DN 300" or an empty text is
                        // left-aligned.
                        if (System.Text.RegularExpressions.Regex.Replace(spalte.Inhalt_Gesamt, @",|\.|-|\d", "") == "" && spalte.Inhalt_Gesamt != "")
                        {//wenn der Inhalt der Spalte nur aus Zahlen, "-" "," und "." besteht
                            spalte.Ausrichtung = "right";
                        }
                        else { spalte.Ausrichtung = "left"; }
                    }
                    else { spalte.Ausrichtung = p.Value.Ausrichtung; }
                    // p.Key is the parameter column key, so each condition's Spalten holds exactly
                    // one entry per parameter column.
                    z.Spalten.Add(p.Key, spalte);
                    //### Ausrichtung der Spaltentexte aufbauen (links, rechts, zentriert)
                }
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Copies every header definition whose AUSGABE_IN_HBP_JANEIN is 1 into _attribute_kopf and
        /// takes its value from Attribute, so Datenzuweisen_HaltUndInsp must run first. Any
        /// exception, including a FELDNAME already present because _attribute_kopf is not cleared
        /// here, logs an event and sets _status false.
        /// </summary>
        public void ParasZuweisen_KopfAttribute(Haltungsbestandsprotokoll.Parametersatz HBGParameter)
        {

            try
            {
                Haltungsbestandsprotokoll.Ausgabedokument.Seite.Kopf.KopfAttribut kopfattribut = null;
                foreach (KeyValuePair<string, Haltungsbestandsprotokoll.Ausgabedokument.Seite.Kopf.KopfAttribut> p in HBGParameter.KopfattributeDict)
                {
                    if (p.Value.AUSGABE_IN_HBP_JANEIN == 1)
                    {
                        string attributname = p.Value.FELDNAME;
                        // The last constructor argument "" is the value kept when the field is
                        // missing from Attribute.
                        kopfattribut = new Haltungsbestandsprotokoll.Ausgabedokument.Seite.Kopf.KopfAttribut(p.Value.FELDNAME, p.Value.FELDALIAS, p.Value.ID_GUID, p.Value.ID_PARA, p.Value.AUSGABE_IN_HBP_JANEIN, p.Value.REIHENFOLGE, "");
                        try
                        {
                            // Removing "00:00:00" drops the midnight time from date values, e.g.
                            // "01.02.2020 00:00:00" becomes "01.02.2020 " (the space before it
                            // stays). A field missing from Attribute throws here, and the empty
                            // catch keeps the "" value.
                            kopfattribut.WERT = Attribute[p.Value.FELDNAME].WERT.ToString().Replace("00:00:00", "");
                        }
                        catch { }
                        _attribute_kopf.Add(p.Value.FELDNAME, kopfattribut);
                    } 
                }
                // A parameter set that flags no header attribute is treated as an error, not as an
                // empty header.
                if (_attribute_kopf.Count() == 0) { _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Anzahl der Kopfattribute ist 0.", true, true, 1)); _status = false; }
            }
            catch (Exception e)
            {
                _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Werden alle Kopfattribute unter SQLite_Zuweisung_Inspektionen zugewiesen?" + "\r\n" + e,true, true, 1)); _status = false;
            }

        }

        /// <summary>
        /// Any value longer than 50 characters is cut to Länge - 1 characters and gets "..". With
        /// Länge 49, a 60-character value becomes 48 characters plus "..", 50 in total. The
        /// 50-character limit does not depend on Länge.
        /// </summary>
        public void AttributeKürzen(int Länge)
        {
            //vor allem für die Attribute des attribute-Dictionaries im Hauphandler
           foreach (KeyValuePair<string, KopfAttribut> a in _attribute)
            {
                if (a.Value.WERT.Length > 50) { a.Value.WERT = a.Value.WERT.Substring(0, Länge - 1) + ".."; }
            }
        }


        #region zur Behandlung von durch Attribut zugewiesene Eigenschaften
        /// <summary>
        /// Reads or writes a public property by name through reflection, so column parameters can
        /// refer to properties as text. The getter returns "" for an unknown name, because
        /// GetProperty then returns null and the call on it throws.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                try
                {
                    return this.GetType().GetProperty(propertyName).GetValue(this, null);
                }
                catch { return ""; }
            }
            // Unlike the getter, the setter does not catch anything: an unknown name or a value of
            // the wrong type throws to the caller.
            set { this.GetType().GetProperty(propertyName).SetValue(this, value, null); }
        }
        #endregion
        #endregion public 

        #region private Methoden

        /// <summary>
        /// Each outer entry is one row, given as a dictionary from column name to text. A missing
        /// column makes the inner indexer throw KeyNotFoundException, which is not caught here.
        /// Rows converted before a failure stay in Zustände.
        /// </summary>
        internal Boolean SQLite_Zuweisung_Zustände(Dictionary<string, Dictionary<string, string>> sqleicht)
        {
            Zustand z = new Zustand();
            foreach (var abschnitt in sqleicht)
            {
                z = new Zustand();
                z.HAUPTKODE_TEXT = abschnitt.Value["HAUPTKODE_TEXT"];
                #region Zustaende
                // HZ001_STATION is the only column parsed to a number, using the current culture;
                // a value that cannot be parsed stops the whole load, sets _status false and
                // returns false.
                try { z.HZ001_STATION = Convert.ToDouble(abschnitt.Value["HZ001_STATION"]); }
                catch { _status = false;return false; }
                z.HZ003_QUANTIFIZIERUNG1 = abschnitt.Value["HZ003_QUANTIFIZIERUNG1"];
                z.HZ004_QUANTIFIZIERUNG2 = abschnitt.Value["HZ004_QUANTIFIZIERUNG2"];
                z.HZ006_POSITION_VON = abschnitt.Value["HZ006_POSITION_VON"];
                z.HZ007_POSITION_NACH = abschnitt.Value["HZ007_POSITION_NACH"];
                z.TIMECODE = abschnitt.Value["TIMECODE"];
                z.HZ009_BILDNAME = abschnitt.Value["HZ009_BILDNAME"];
                z.HZ011_VERBINDUNG = abschnitt.Value["HZ011_VERBINDUNG"];
                z.HZ012_AUSKLEIDUNG = abschnitt.Value["HZ012_AUSKLEIDUNG"];
                z.HZ016_PUNKTUELLE_REPARATUR = abschnitt.Value["HZ016_PUNKTUELLE_REPARATUR"];
                z.HZ017_STANDARDISIERTEANMERKUNG = abschnitt.Value["HZ017_STANDARDISIERTEANMERKUNG"];
                z.HZ005_STRECKENSCHADEN = abschnitt.Value["HZ005_STRECKENSCHADEN"];
                z.HZ005_STRECKENSCHADEN_SCHL = abschnitt.Value["HZ005_STRECKENSCHADEN_SCHL"];
                z.HZ902_STRECKENSCHADEN_LFDNR = abschnitt.Value["HZ902_STRECKENSCHADEN_LFDNR"];
                z.HZ903_GRUNDABBRUCH = abschnitt.Value["HZ903_GRUNDABBRUCH"];
                z.HZ904_VERFAHRENSANIERUNG = abschnitt.Value["HZ904_VERFAHRENSANIERUNG"];
                z.HZ905_FOTOSPEICHERMEDIUM = abschnitt.Value["HZ905_FOTOSPEICHERMEDIUM"];
                z.HZ906_FOTONUMMER = abschnitt.Value["HZ906_FOTONUMMER"];
                z.HZ908_INSPEKTIONSRICHTUNG = abschnitt.Value["HZ908_INSPEKTIONSRICHTUNG"];
                z.HZ997_PLATZHALTERKAMERASPEZKEN = abschnitt.Value["HZ997_PLATZHALTERKAMERASPEZKEN"];
                z.HZ998_DOKUMENT = abschnitt.Value["HZ998_DOKUMENT"];
                z.HZ999_BEMERKUNG = abschnitt.Value["HZ999_BEMERKUNG"];

                z.ID_GUID = abschnitt.Value["ID_GUID"];
                z.ID_HALTUNGSINSPEKTION = abschnitt.Value["ID_HALTUNGSINSPEKTION"];
                z.KODE_GESAMT = abschnitt.Value["KODE_GESAMT"];
                z.POSITION_VON_BIS = abschnitt.Value["POSITION_VON_BIS"];
                z.CHARAKTERISIERUNG1_TEXT = abschnitt.Value["CHARAKTERISIERUNG1_TEXT"];
                z.CHARAKTERISIERUNG2_TEXT = abschnitt.Value["CHARAKTERISIERUNG2_TEXT"];
                z.HZ900_QUANTIFIZIERUNG1_TEXT = abschnitt.Value["HZ900_QUANTIFIZIERUNG1_TEXT"];
                z.HZ901_QUANTIFIZIERUNG2_TEXT = abschnitt.Value["HZ901_QUANTIFIZIERUNG2_TEXT"];

                z.DWA = abschnitt.Value["DWA"];
                z.ISYBAU = abschnitt.Value["ISYBAU"];
                z.ATV = abschnitt.Value["ATV"];

                // The view's TEXT_FARBE and DARSTELLEN columns fill the display properties read by
                // get_MTextFarbeAnschrieb and get_XBrushFarbePosSymbol.
                z.DARSTELLUNG_TEXTFARBE = abschnitt.Value["TEXT_FARBE"];
                z.DARSTELLUNG_ZUSTAND_ANZEIGEN = abschnitt.Value["DARSTELLEN"];

                #endregion
                // The key is the row's ID_GUID, so two rows with the same ID_GUID make Add throw.
                Zustände.Add(z.ID_GUID, z);
            }
            return true;
        }

        /// <summary>
        /// Copies seven fixed attributes into fields. The first missing key throws, the error text
        /// goes to Meldungsliste and the method returns false; fields assigned before that key keep
        /// their new values.
        /// </summary>
        public Boolean FelderBelegen()
        {
            try
            {
                _haltungsnummer = _attribute["HALTUNGSNUMMER"].WERT;
                _hi101_inspektionsrichtung = _attribute["HI101_INSPEKTIONSRICHTUNG"].WERT;
                _so_nummer = _attribute["SO_NUMMER"].WERT;
                _su_nummer = _attribute["SU_NUMMER"].WERT;
                _hi104_inspektionsdatum = _attribute["HI104_INSPEKTIONSDATUM"].WERT;
                _enum = _attribute["ENUM"].WERT;
                _layername = _attribute["LAYERNAME"].WERT; ;
                return true;
            }
            catch (Exception e) { Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, e.ToString(), true, true, 1)); return false; }

        }
        
        /// <summary>
        /// Replaces all attributes with the given name/value pairs, shortens long values, then
        /// fills the fields through FelderBelegen.
        /// </summary>
        public void Datenzuweisen_HaltUndInsp(Dictionary<string, string> AbfragendictmitEigenschaften, string iD_GUID_INSPEKTION)
        {
            _attribute.Clear();
            Haltungsbestandsprotokoll.Ausgabedokument.Seite.Kopf.KopfAttribut ka = null;
            foreach (KeyValuePair<string, string> p in AbfragendictmitEigenschaften)
            {
                ka = new Haltungsbestandsprotokoll.Ausgabedokument.Seite.Kopf.KopfAttribut();
                ka.FELDNAME = p.Key.ToString();
                ka.WERT = p.Value;

                _attribute.Add(ka.FELDNAME, ka);
            }
            // Shortening runs before FelderBelegen, so HALTUNGSNUMMER and the other fields receive
            // values already cut to at most 50 characters.
            AttributeKürzen(49);

            FelderBelegen();
        }

        #endregion privat
        #region public Klassen

        /// <summary>
        /// One recorded condition: its raw values, the derived angles for the circumference
        /// graphic, display colours, and its output columns keyed like the parameter columns.
        /// </summary>
        public class Zustand
        {
            /// <summary>
            /// Rebuilt by ZuständeVorbereiten on every call; each entry holds this condition's
            /// formatted text for one table column.
            /// </summary>
            private Dictionary<string, Spalte> _spalten = new Dictionary<string, Spalte>();
            public Dictionary<string, Spalte> Spalten { get => _spalten; set => _spalten = value; }
            //attribute, die im SQL-View zusätzlich zu den Attributen der Tabelle "Zustände" berechnet werden
            public string DARSTELLUNG_TEXTFARBE { get; set; }
            public string DARSTELLUNG_ZUSTAND_ANZEIGEN { get; set; }
            public string POSITION_VON_BIS { get; set; }
            public string HAUPTKODE_TEXT { get; set; }
            public string KODE_GESAMT { get; set; }
            public string ID_HALTUNGSINSPEKTION { get; set; }
            public string ID_GUID { get; set; }
            //die folgenden Attribute stammen aus CV_ZUSTAND
            public double HZ001_STATION { get; set; }
            public string HZ002_KODE { get; set; }
            public string HZ003_QUANTIFIZIERUNG1 { get; set; }
            public string HZ004_QUANTIFIZIERUNG2 { get; set; }
            public string HZ005_STRECKENSCHADEN { get; set; }
            public string HZ005_STRECKENSCHADEN_SCHL { get; set; }
            public string HZ006_POSITION_VON { get; set; }
            public string HZ007_POSITION_NACH { get; set; }
            public string TIMECODE { get; set; }
            public string HZ009_BILDNAME { get; set; }
            public string HZ010_LANGTEXT { get; set; }
            public string HZ011_VERBINDUNG { get; set; }
            public string HZ012_AUSKLEIDUNG { get; set; }
            public string HZ014_CHARAKTERISIERUNG1 { get; set; }
            public string HZ015_CHARAKTERISIERUNG2 { get; set; }
            public string CHARAKTERISIERUNG1_TEXT { get; set; }
            public string CHARAKTERISIERUNG2_TEXT { get; set; }
            public string HZ016_PUNKTUELLE_REPARATUR { get; set; }
            public string HZ017_STANDARDISIERTEANMERKUNG { get; set; }
            public string HZ201_MELDUNG { get; set; }
            public string HZ202_DATUM_DER_MELDUNG { get; set; }
            public string HZ203_MELDER { get; set; }
            public string HZ204_DATUMDERKLASSIFIZIERUNG { get; set; }
            public string HZ205_KLASSIFIZIERER { get; set; }
            public string HZ206_ZUSTANDSKLASSEDICHTHEIT { get; set; }
            public string HZ207_ZUSTANDSKLASSESTANDSICH { get; set; }
            public string HZ208_ZUSTANDSKLASSEBETRIEBSSI { get; set; }
            public string HZ900_QUANTIFIZIERUNG1_TEXT { get; set; }
            public string HZ901_QUANTIFIZIERUNG2_TEXT { get; set; }
            public string HZ902_STRECKENSCHADEN_LFDNR { get; set; }
            public string HZ903_GRUNDABBRUCH { get; set; }
            public string HZ904_VERFAHRENSANIERUNG { get; set; }
            public string HZ905_FOTOSPEICHERMEDIUM { get; set; }
            public string HZ906_FOTONUMMER { get; set; }
            public string HZ908_INSPEKTIONSRICHTUNG { get; set; }
            public string HZ997_PLATZHALTERKAMERASPEZKEN { get; set; }
            public string HZ998_DOKUMENT { get; set; }
            public string HZ999_BEMERKUNG { get; set; }
            public string QUANTIFIZIERUNG1_TEXT { get; set; }
            public string QUANTIFIZIERUNG2_TEXT { get; set; }
            public string QUANTIFIZIERUNG1_EINHEIT { get; set; }
            public string QUANTIFIZIERUNG2_EINHEIT { get; set; }
            public string ATV { get; set; }
            public string ISYBAU { get; set; }
            public string DWA { get; set; }
            #region ursprünglich in Zustandsvorlage, kann ggf. bei Bedarf ebenfalls als Attribute im Datanase-View vorbereitet werden, dann hierher zum Rausschaben

            public double LageQuer_Von { get; internal set; }
            public double LageQuer_Nach { get; internal set; }
            public double LageQuer_Winkel { get; internal set; }
            public double MigraZeilenHöhe { get; internal set; }
            public string Schriftgrad { get; internal set; }
            private double _lfd_stationsposition_y;
            /// <summary>
            /// Maps the German colour name in DARSTELLUNG_TEXTFARBE to a MigraDoc colour. Matching
            /// is exact and case-sensitive, and any other value, including null, falls back to dark
            /// grey.
            /// </summary>
            public MigraDoc.DocumentObjectModel.Color get_MTextFarbeAnschrieb
            {
                get
                {
                    switch (this.DARSTELLUNG_TEXTFARBE)
                    {
                        case "schwarz":
                            return MigraDoc.DocumentObjectModel.Colors.Black;
                        case "rot":
                            return MigraDoc.DocumentObjectModel.Colors.Red;
                        case "grün":
                            return MigraDoc.DocumentObjectModel.Colors.Green;
                        case "blau":
                            return MigraDoc.DocumentObjectModel.Colors.DarkBlue;
                        case "braun":
                            return MigraDoc.DocumentObjectModel.Colors.Brown;
                        case "dunkelgrau":
                            return MigraDoc.DocumentObjectModel.Colors.DarkGray;
                        case "orange":
                            return MigraDoc.DocumentObjectModel.Colors.Orange;
                        case "gelb":
                            return MigraDoc.DocumentObjectModel.Colors.Yellow;
                        case "violett":
                            return MigraDoc.DocumentObjectModel.Colors.Violet;
                        case "hellgrau":
                            return MigraDoc.DocumentObjectModel.Colors.LightGray;
                        default:
                            return MigraDoc.DocumentObjectModel.Colors.DarkGray;
                    }
                }
            }
            /// <summary>
            /// Same mapping as get_MTextFarbeAnschrieb but as PdfSharp brushes, so the position
            /// symbol in the graphic matches the text colour.
            /// </summary>
            public PdfSharp.Drawing.XBrush get_XBrushFarbePosSymbol
            {
                get
                {
                    switch (this.DARSTELLUNG_TEXTFARBE)
                    {
                        case "schwarz":
                            return PdfSharp.Drawing.XBrushes.Black;
                        case "rot":
                            return PdfSharp.Drawing.XBrushes.Red;
                        case "grün":
                            return PdfSharp.Drawing.XBrushes.Green;
                        case "blau":
                            return PdfSharp.Drawing.XBrushes.DarkBlue;
                        case "braun":
                            return PdfSharp.Drawing.XBrushes.Brown;
                        case "dunkelgrau":
                            return PdfSharp.Drawing.XBrushes.DarkGray;
                        case "orange":
                            return PdfSharp.Drawing.XBrushes.Orange;
                        case "gelb":
                            return PdfSharp.Drawing.XBrushes.Yellow;
                        case "violett":
                            return PdfSharp.Drawing.XBrushes.Violet;
                        case "hellgrau":
                            return PdfSharp.Drawing.XBrushes.LightGray;
                        default:
                            return PdfSharp.Drawing.XBrushes.DarkGray;
                    }
                }
            }
            /// <summary>
            /// Only code in the same assembly can set this vertical position; the graphic code sets
            /// it while drawing.
            /// </summary>
            public double LaufendeStationsPosition_Y { get => _lfd_stationsposition_y;internal set { _lfd_stationsposition_y = value; } }
            #endregion
            #region zur Behandlung von durch Attribut zugewiesene Eigenschaften
            /// <summary>
            /// Same reflection lookup as the outer class's indexer: the getter returns "" for
            /// unknown names, and the setter throws on them.
            /// </summary>
            public object this[string propertyName]
            {
                get
                {
                    try { return this.GetType().GetProperty(propertyName).GetValue(this, null); } catch (Exception) { return ""; }
                }
                set
                { this.GetType().GetProperty(propertyName).SetValue(this, value, null); }

            }

            #endregion
            #region Methoden-Zustand
            /// <summary>
            /// Turns the clock positions in HZ006_POSITION_VON and HZ007_POSITION_NACH into a start
            /// angle, an end angle and a span in degrees. -99 marks a position that was not given,
            /// and -9999 on both angles marks text that could not be parsed, in which case the
            /// method returns false. Point damages get a fixed span around their centre so they
            /// stay visible.
            /// </summary>
            internal bool SchadenslageImQuerschnittErmitteln()
            {
                //hier wird der Schaden des "Zustands" in den Umfangsgraphen insertiert
                LageQuer_Von = -99; LageQuer_Nach = -99;

                //Standardwert bei puntktuellen Schäden
                double schadenlageimquerschnitt_Winkel = 22;//Grafikelement im Rohr hat diesen Umfang
                // Narrower width used only for positions that map to 0° or 180°.
                double schadenlageimquerschnitt_Winkel_Schelldruck = 12;

                // An empty string leaves the -99 marker in place, and a parse failure stops at
                // once, before the angle conversion.
                if (HZ006_POSITION_VON != "") { try { LageQuer_Von = System.Convert.ToDouble(HZ006_POSITION_VON); } catch (Exception e) { System.Console.WriteLine("Schadenslage im Querschnitt > Position VON ist keine Zahl!" + e); LageQuer_Von = -9999; LageQuer_Nach = -9999; return false; } }
                if (HZ007_POSITION_NACH != "") { try { LageQuer_Nach = System.Convert.ToDouble(HZ007_POSITION_NACH); } catch (Exception e) { System.Console.WriteLine("Schadenslage im Querschnitt > Position NACH ist keine Zahl!" + e); LageQuer_Von = -9999; LageQuer_Nach = -9999; return false; } }

                //Winkel bei der 0 Grad-Position (Grafikanfang ist unten)
                if (LageQuer_Von != -99) { LageQuer_Von = LageQuer_Von * 360 / 12 - 90; LageQuer_Von = LageQuer_Von < 0 ? LageQuer_Von + 360 : LageQuer_Von; }
                // Both positions use hour × 360 / 12 − 90, wrapped into 0..360: 3 o'clock → 0, 6 →
                // 90, 9 → 180, and both 12 and 0 → 270.
                if (LageQuer_Nach != -99) { LageQuer_Nach = LageQuer_Nach * 360 / 12 - 90; LageQuer_Nach = LageQuer_Nach < 0 ? LageQuer_Nach + 360 : LageQuer_Nach; }

                //Grafikanfangswinkel und Endwinkel addieren bzw rumspinnen
                if (LageQuer_Von == LageQuer_Nach && LageQuer_Von != -99)
                {//von und nach is es identisch
                    // 0 and 180 are the 3 and 9 o'clock positions and get the 12° width; both at 3
                    // gives Von -6 and Nach 6. Other positions get 22°; both at 6 gives 79 and
                    // 101.
                    if (LageQuer_Von == 0 || LageQuer_Von == 180)
                    {
                        LageQuer_Von = LageQuer_Von - schadenlageimquerschnitt_Winkel_Schelldruck / 2;
                        LageQuer_Nach = LageQuer_Nach + schadenlageimquerschnitt_Winkel_Schelldruck / 2;
                        LageQuer_Winkel = schadenlageimquerschnitt_Winkel_Schelldruck;
                    }
                    else
                    {
                        LageQuer_Von = LageQuer_Von - schadenlageimquerschnitt_Winkel / 2;
                        LageQuer_Nach = LageQuer_Nach + schadenlageimquerschnitt_Winkel / 2;
                        LageQuer_Winkel = schadenlageimquerschnitt_Winkel;//Winkel ist immer 22 um den Mittelpunkt
                    }
                }
                else if (LageQuer_Nach < LageQuer_Von && LageQuer_Nach != -99)
                {//endet der Schaden am selben Farbstrahl wie er auchh beginnt ist er genauso gross wie  der Schaden
                    // The damage wraps past 0°. If it ends exactly at 0°, the end is moved to 360,
                    // so Von 330 (2 o'clock) to Nach 3 o'clock gives Nach 360 and a span of 30.
                    if (LageQuer_Nach == 0)
                    {
                        LageQuer_Nach = LageQuer_Nach + 360;//man darf im Algorithmus nicht die 0 zweimal verwenden
                        LageQuer_Winkel = LageQuer_Nach - LageQuer_Von;
                    }
                    else
                    {
                        // Span across the 0° mark: Von 330 (2 o'clock) to Nach 30 (4 o'clock)
                        // gives 360 - 330 + 30 = 60, and Nach stays 30.
                        LageQuer_Winkel = 360 - LageQuer_Von + LageQuer_Nach;//bei Umlauf über die Zweiuhrposition
                    }

                }
                else if (LageQuer_Nach == -99 && LageQuer_Von != -99)
                {//der best-case bei punktuellen Schäden
                    // With no end position, the damage is treated like a point with the same start
                    // and end and then widened just as in the case where both are equal.
                    LageQuer_Nach = LageQuer_Von;
                    if (LageQuer_Von == 0 || LageQuer_Von == 180)
                    {
                        LageQuer_Von = LageQuer_Von - schadenlageimquerschnitt_Winkel_Schelldruck / 2;
                        LageQuer_Nach = LageQuer_Nach + schadenlageimquerschnitt_Winkel_Schelldruck / 2;
                        LageQuer_Winkel = schadenlageimquerschnitt_Winkel_Schelldruck;
                    }
                    else
                    {
                        LageQuer_Von = LageQuer_Von - schadenlageimquerschnitt_Winkel / 2;
                        LageQuer_Nach = LageQuer_Nach + schadenlageimquerschnitt_Winkel / 2;
                        LageQuer_Winkel = schadenlageimquerschnitt_Winkel;//Winkel ist immer 22 um den Mittelpunkt
                    }
                }
                else if (LageQuer_Nach != -99 && LageQuer_Von != -99)
                {   //irregulärer best-case - beide Angaben sind enthalten--> Differenz ausrechnen- Mindestwinkel einhalten
                    // Here Nach is greater than Von. Only the span is raised to at least 22°; the
                    // start and end angles keep their values. Von 0 to Nach 15 (3 to 3.5 o'clock)
                    // gives a span of 22, while 0 to 30 keeps 30.
                    LageQuer_Winkel = LageQuer_Nach - LageQuer_Von;
                    if (LageQuer_Winkel < schadenlageimquerschnitt_Winkel) { LageQuer_Winkel = schadenlageimquerschnitt_Winkel; }//der Winkel ist immer mindestens 22 damit es im Grafikelement sichtbar ist
                }
                //Rest wird im grafischen Element mit Test aufgefangen bzw ausprogrammiert

                return true;
            }
            #endregion
        }

        /// <summary>
        /// Layout description of one output table column: which attributes it shows, its order and
        /// heading, its alignment and flags, and length statistics used to size it.
        /// </summary>
        public class Spalte
        {
            private double _länge_median;
            public string SPALTE_UEBERSCHRIFT { get; set; }
            public int REIHENFOLGE { get; set; }
            public string SPALTE_INHALT1 { get; set; }
            public string SPALTE_INHALT2 { get; set; }
            public string SPALTE_INHALT3 { get; set; }
            public string SPALTE_INHALT4 { get; set; }
            public string SPALTE_INHALT5 { get; set; }
            public string SPALTE_INHALT6 { get; set; }
            /// <summary>
            /// Read-only from outside; it changes only through the two SetMedian overloads.
            /// </summary>
            public double Länge_Median { get => _länge_median; }
            public double Länge_Max { get; set; }
            public double Länge_Min { get; set; }
            public bool KürzbarJaNein { get; set; }
            public double Spaltenbreite { get; set; }
            public string Ausrichtung { get; internal set; }
            public bool IstGrafikspalte_LageAmUmfang { get; internal set; }
            public bool IstReineStationsspalte { get; internal set; }
            public string Inhalt_Gesamt { get; set; }
            /// <summary>
            /// Sets a median that has already been computed, with no calculation.
            /// </summary>
            internal void SetMedian(double median)
            {
                _länge_median = median;
            }
            /// <summary>
            /// Sorts the values and takes the middle one for an odd count, or the mean of the two
            /// middle ones for an even count. Example: [4, 1, 3, 2] sorts to 1, 2, 3, 4;
            /// mittelposition is 2, so (3 + 2) / 2 = 2.5. For [5, 1, 3] it takes the element at
            /// index 1, which is 3.
            /// </summary>
            internal void SetMedian(double[] Wertearray)
            {
                // An empty array counts as even, and ElementAt(0) on the empty sequence throws
                // ArgumentOutOfRangeException, so callers must pass at least one value.
                Int32 AnzWerte = Wertearray.Count();
                //berechne einen Median:
                int mittelposition = Wertearray.Count() / 2;//teilergebnisse ohne Rest-> Ganzzahliges Ergebnis- bei sechs Werken ist 6/2=3 
                int mittelpositionminus1 = mittelposition - 1;

                var sorted = Wertearray.OrderBy(n => n);//nenner 0 kleinster ist 2- Array nummejheute ist es nach der Sortierung von klein nach gross

                if (AnzWerte % 2 == 0)//Zahl der Elemente ist gerade
                {
                    var Element3minus1 = sorted.ElementAt(mittelposition);//da 0 eingeführt wird passt die Zählung bereinigt wieder
                    var Element3minus2 = sorted.ElementAt(mittelpositionminus1);//2
                    this._länge_median = ((Element3minus1 + Element3minus2) / 2);
                }
                else
                {
                    var Element3 = sorted.ElementAt(mittelposition);//wenn z.B. 5 Werte drin sind und Arrayposition 3 entspricht...hier müsste ein unsymmetrischer Median festegelegt werden
                    this._länge_median = Element3;
                }
            }
        }
        #endregion public 
    }
}
