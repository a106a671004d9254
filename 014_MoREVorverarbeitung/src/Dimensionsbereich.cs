/*
 * Describes one range along a dimension of a Scientific DataSet variable, from a start entry (von)
 * to an end entry (bis), together with an aggregation method. BeginneBereich sets the start index
 * and name and BeendeBereich sets the end; both look the name up through the Dimension's channel
 * index. ErstelleNameAusVariableMonatUndJahr then stores a display name in nametemp, which
 * Bezeichner prefers over a name built from the range ends. LeseWertearrayGesamtAusNC loads the
 * whole variable as doubles, and the two Plotte methods turn variable and DataSet details into
 * HTML tables.
 */
using System;
using System.Collections.Generic;
using Microsoft.Research.Science.Data;
using Microsoft.Research.Science.Data.Imperative;
using System.Linq;
using SYVELIO;
using System.Text;

namespace MoRE.Vorverarbeitung
{
    public class Dimensionsbereich
    {
        /// <summary>
        /// Starts at 0, so until aggregierungsmethode is set its getter returns the error text
        /// rather than a method name.
        /// </summary>
        private int _aggregierungsmethodeSchlüssel = 0;

        public Dimension DimEigenschaften { get; set; }
        public Microsoft.Research.Science.Data.Variable ScDatVariable { get; set; }
        public double[] Wertarray_gesamt { get; set; }

        public int von_index { get; internal set; }
        public string von_name { get; internal set; }
        public int bis_index { get; internal set; }
        public string bis_name { get; internal set; }
        /// <summary>
        /// Parsed again from von_name on each access, so it depends on BeginneBereich having set
        /// von_name; either a bare four-digit year or a date string is accepted.
        /// </summary>
        public int jahr { get { return Convert.ToInt32(jahrvonjahroderdatum(von_name)); } }
        public int monat { get { return Convert.ToDateTime(von_name).Month; } }
        public string regel_ungueltige_werte { get; internal set; }
        public string aggregierungsmethode { get
            {
                switch (_aggregierungsmethodeSchlüssel)
                {
                    case 1: return "Summe";
                    case 2: return "Mittelwert";
                    case 3: return "Median";
                    case 4: return "Minimum";
                    case 5: return "Maximum";
                    default: return "FEHLER UNBEKANNTE AGGREGIERUNGSMETHODE";
                }
            }
            internal set
            {
                // The text is converted to the numeric key, e.g. a value that comes through as "2"
                // makes the getter return Mittelwert, and any number outside 1 to 5 yields the
                // error text; non-numeric text makes Convert.ToInt32 throw.
                _aggregierungsmethodeSchlüssel = Convert.ToInt32(SYVELIO.Allgemein.NVL(value, "0"));
            }
        }
        public int index { get; internal set; }
        public string nametemp { get; set; }
        public string Bezeichner
        {
            get
            {
                // A set, non-empty nametemp always wins; otherwise the name is built from
                // von_name and bis_name.
                if (!string.IsNullOrEmpty(nametemp))
                {
                    return nametemp;               
                }
                else
                {
                    string temp = "";
                    // Example: von_name "01.01.2000", bis_name "31.12.2000" and key 2 give
                    // "01.01.2000_bis_31.12.2000_Mittelwert"; a single-entry range gives just
                    // von_name.
                    if (bis_name != von_name)
                    {
                        if (aggregierungsmethode != "") temp = von_name + "_bis_" + bis_name + "_" + aggregierungsmethode; 
                        else temp = von_name + "_bis_" + bis_name;
                    }
                    else temp = von_name;
                    return temp;
                }
            }
        }

        public void LeseWertearrayGesamtAusNC(DataSet nc)
        {
            Console.WriteLine("Variablenname :" + ScDatVariable.Name);
            
            // The element type is taken from the variable of that name in the passed DataSet, not
            // from ScDatVariable itself, so nc must contain a variable with this name.
            Type tod = nc.Variables[ScDatVariable.Name].TypeOfData;
            Type tod_array = tod.MakeArrayType();
            Console.WriteLine("Datentyp :" + tod_array);
            
            // Only a placeholder; the Int16 case replaces it with the read array.
            short[] wertearray_temp_short = new short[1];
            // Dispatches on the array type's short name, e.g. a float variable yields "Single[]";
            // every branch reads the full variable and widens each element to double.
            switch (tod_array.Name)
            {
                case "Double[]":
                    Wertarray_gesamt = nc.GetData<double[]>(ScDatVariable.Name);
                    // Double, float, short, int, byte, sbyte and long variables are read; any other
                    // type leaves Wertarray_gesamt unchanged, so on a first read it stays null and
                    // the count below throws.
                    break;
                case "Single[]":
                    float[] wertearray_temp_single = nc.GetData<float[]>(ScDatVariable.Name);
                    Wertarray_gesamt = Array.ConvertAll(wertearray_temp_single, new Converter<float, double>(Allgemein.KonvertierungDatentypen.Single2Double));
                    break;
                case "Int16[]":
                    wertearray_temp_short = nc.GetData<short[]>(ScDatVariable.Name);
                    Wertarray_gesamt = Array.ConvertAll(wertearray_temp_short, new Converter<short, double>(Allgemein.KonvertierungDatentypen.Int162Double));
                    break;
                case "Int32[]":
                    int[] wertearray_temp_int = nc.GetData<int[]>(ScDatVariable.Name);
                    Wertarray_gesamt = Array.ConvertAll(wertearray_temp_int, new Converter<int, double>(Allgemein.KonvertierungDatentypen.Int322Double));
                    break;
                case "Byte[]":
                    Wertarray_gesamt = Array.ConvertAll(nc.GetData<byte[]>(ScDatVariable.Name), new Converter<byte, double>(Convert.ToDouble));
                    break;
                case "SByte[]":
                    Wertarray_gesamt = Array.ConvertAll(nc.GetData<sbyte[]>(ScDatVariable.Name), new Converter<sbyte, double>(Convert.ToDouble));
                    break;
                case "Int64[]":
                    Wertarray_gesamt = Array.ConvertAll(nc.GetData<long[]>(ScDatVariable.Name), new Converter<long, double>(Convert.ToDouble));
                    break;
                default:
                    break;
            }
            Console.WriteLine("Anzahl der Werte in " + ScDatVariable.Name + ":  " + Wertarray_gesamt.Count().ToString());
        }

        /// <summary>
        /// Dictionary.Add throws if a metadata key repeats one of the added row keys such as
        /// "Datentyp" or "Id".
        /// </summary>
        public StringBuilder PlotteInfos(string bezeichner, string datenverz)
        {
            var dic_table_content = new Dictionary<string, string>();

            dic_table_content.Add("-- Metadaten ----", "-----");
            foreach (var kvp in ScDatVariable.Metadata)
            {
                dic_table_content.Add(kvp.Key, kvp.Value.ToString());
            }
            dic_table_content.Add("-- Eigenschaften ----", "-----");
            dic_table_content.Add("Datentyp", ScDatVariable.TypeOfData.ToString());
            dic_table_content.Add("Id", ScDatVariable.ID.ToString());

            return HtmlProtokollierung.Erstelle_Tabelle("Datenvariable " + ScDatVariable.Name, dic_table_content, datenverz);
        }

        public StringBuilder PlotteDatenvariablenInfos(string bezeichner, string datenverz)
        {
            var dic_table_content = new Dictionary<string, string>();
            dic_table_content.Add("-- DataSet ----", "Id -----TypeOfData ----- Dimensions");

            // Lists every variable of the DataSet that owns ScDatVariable; a null type or
            // dimension list shows as empty text through the null-conditional calls.
            foreach (Microsoft.Research.Science.Data.Variable kvp in ScDatVariable.DataSet)
            {
                dic_table_content.Add(kvp.Name, kvp.ID.ToString() + " | " + kvp.TypeOfData?.ToString() + " | " + kvp.Dimensions?.ToString());
            }

            return HtmlProtokollierung.Erstelle_Tabelle("Datenvariablen " + bezeichner, dic_table_content, datenverz);
        }

        internal void BeendeBereich(string EnddatumAlsString, Dimension d)
        {
            // Closes the range: the end index is the channel index of the given name in dimension
            // d.
            this.bis_index = d.Kanäle_HoleIndexZuName(EnddatumAlsString);
            this.bis_name = EnddatumAlsString;
        }

        internal int BeginneBereich(DateTime startDatumNächstesIntervall, Dimension d)
        {
            var df = new Datumsfunktionen();
            // The start date is converted by Datumsfunktionen to the string form used for the
            // channel lookup, and that same string becomes von_name.
            string datum_ext = df.DatumsString_DDMMYYYY_hhmmss_nach_String_DDMMYYYY(startDatumNächstesIntervall.ToString());
            int index = d.Kanäle_HoleIndexZuName(datum_ext);
            this.von_index = index;
            this.von_name = datum_ext;
            // Reads jahr from the von_name just set, so an unparsable name fails here rather than
            // later.
            Console.WriteLine(this.jahr);
            return index;
        }

        public void ErstelleNameAusVariableMonatUndJahr(Dictionary<string, Dictionary<string, string>> dictionary, Einheit zeiteinheit_neu, string bezeichnungsmuster)
        {
            // Only warns; naming continues with year 0.
            if(this.jahr == 0)
            {
                MeldungsFenster.Zeigen("Name des Bereichs kann nicht (korrekt) erstellt werden!\r\nDas Jahr ist nicht bekannt");
            }
            
            if (zeiteinheit_neu.IstMonat())
            {
                // Month numbers key the outer dictionary as strings, e.g. month 3 reads
                // dictionary["3"]["wert"]; a missing key throws KeyNotFoundException.
                int monat_von = Convert.ToDateTime(von_name).Month;
                if (bis_name != von_name) 
                {
                    int monat_bis = Convert.ToDateTime(bis_name).Month; 
                    // Both ends use the year of von_name, e.g. a range from March to May 2000
                    // becomes "<March text>_2000-<May text>_2000" followed by the method.
                    this.nametemp = dictionary[monat_von.ToString()]["wert"] + "_" + this.jahr.ToString() + "-" + dictionary[monat_bis.ToString()]["wert"] + "_" + this.jahr.ToString();
                    if (aggregierungsmethode != "") this.nametemp = nametemp + "_" + aggregierungsmethode;
                }
                else
                this.nametemp = dictionary[monat_von.ToString()]["wert"] + "_" + this.jahr.ToString();
            }
            else if (zeiteinheit_neu.IstJahr())
            {
                string jahr_von = jahrvonjahroderdatum(von_name);
                string jahr_bis = jahrvonjahroderdatum(bis_name);
                switch (bezeichnungsmuster)
                {
                    case "2000, 2001, ...":
                        break;
                    case "99, 00, 01...":
                        // Keeps the last two digits: "1999" becomes "99" and "2001" becomes "01".
                        jahr_von = jahr_von.Substring(2, 2);
                        jahr_bis = jahr_bis.Substring(2, 2);
                        break;
                    default:
                        break;
                }
                Console.WriteLine(Bezeichner + "... " + jahr_von + "...." + jahr_bis);
                this.nametemp = jahr_von;
                // Example: von "1999", bis "2001", key 1 and the two-digit pattern give
                // "99-01_Summe"; equal years give e.g. "00_Summe".
                if (jahr_bis != jahr_von)
                {
                    this.nametemp = jahr_von + "-" + jahr_bis;
                    if (aggregierungsmethode != "") this.nametemp = nametemp + "_" + aggregierungsmethode;
                }
                else if (aggregierungsmethode != "") this.nametemp = nametemp + "_" + aggregierungsmethode;
            }
            else 
            {
                MeldungsFenster.Zeigen("Fehler! Einheit neu von Zeitdimension ist undefiniert (weder Monat noch Jahr)");
            }
        }

        private string jahrvonjahroderdatum(string jahroderdatum)
        {
            // A four-digit string is taken as the year itself; anything else must parse as a date,
            // or Convert.ToDateTime throws.
            if(System.Text.RegularExpressions.Regex.IsMatch(jahroderdatum, @"^\d{4}$"))
            {
                return jahroderdatum;
            }
            else
            return Convert.ToDateTime(jahroderdatum).Year.ToString();
        }
    }
}
