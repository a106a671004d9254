/*
 * Holds descriptive data for a named variable and classifies unit names. Variable carries a name,
 * formula, GUID, unit strings, a von/bis pair and an Attribute object. Its reader method fills
 * Id_Guid and the fill value (Füllwert) from the already-loaded "Variablen" table of the postgres
 * object, matching rows on Name. Einheit compares its name with fixed strings to tell whether it
 * means month, year, day, metre or unknown.
 */
using System;
using System.Linq;
using System.Data;
using Npgsql;
using static SYVELIO.Datenbankfunktionen;

namespace MoRE.Vorverarbeitung
{
    public class Variable
    {               
        String _name = "";
        public Variable(string DimName) { _name = DimName; }
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        public string Formel { get; internal set; }
        public string Id_Guid { get; set; }
        public string Einheit { get; set; }
        public string Einheit_original { get; set; }
        public string Bezeichner { get; set; }
        public string von { get; internal set; }
        public string bis { get; internal set; }
        /// <summary>
        /// Starts as a new instance so the reader method can set Füllwert without creating the
        /// object first.
        /// </summary>
        Attribute _attribs = new Attribute();
        public Attribute AttributListeAusTags
        {
            get
            {
                return _attribs;
            }
            set
            {
                _attribs = value;
            }
        }       
        /// <summary>
        /// Reads no database here: the rows come from the table cached under "Variablen" in
        /// dbpg.Abfragen, so that query must already be loaded. Returns true when it completes; a
        /// missing variable row or Füllwert row makes First() throw instead of returning false.
        /// </summary>
        internal bool LeseAttributeAusTags_ACHTUNGNICHTMEHRVERWENDETWARUMNICHT(postgres dbpg)
        {
            var variablenZeilen = from n in dbpg.Abfragen["Variablen"].Rows.Cast<DataRow>()
                          select new
                          {
                              variable = n["variable"],
                              p1name = n["p1name"],
                              einheit = n["einheit"],
                              p1wert = n["p1wert"],
                              datentyp=n["datentyp"],
                              id_upper=n["id_upper"],
                          };
            // Matches by ToString(), so the name must be equal exactly, including case.
            var zeilenDerVariable=variablenZeilen.Where(x => x.variable.ToString() == Name);
            var attributeDerVariable=zeilenDerVariable.Select(x=> new {p1name=x.p1name,einheit=x.einheit,p1wert=x.p1wert,datentyp=x.datentyp});
            var fuellwertZeilen=attributeDerVariable.Where(x => x.p1name.ToString() == "Füllwert");
            
            // Each First() re-runs the deferred LINQ query; with several rows for the variable,
            // id_upper comes from the first in table order.
            Id_Guid = zeilenDerVariable.First().id_upper.ToString();
            // p1wert must convert to an Int32: "5" gives 5, while non-numeric text throws a
            // FormatException.
            AttributListeAusTags.Füllwert =Convert.ToInt32( fuellwertZeilen.First().p1wert);

            return true;
        }
    }


    /// <summary>
    /// All checks except IstUnbekannt are case-sensitive: "Tag" counts as a day but "tag" does not.
    /// IstUnbekannt upper-cases first, so "unbekannt" and "Unbekannt" both match.
    /// </summary>
    public class Einheit
    {
        string _name = "";
        public Einheit(string Bezeichner) { _name = Bezeichner; }
        public string Name { get { return _name; } set { _name = value; } }
        /// <summary>
        /// Gibt an ob eine höhere Einheit als Tag --> Monat gemeint ist
        /// </summary>
        /// <returns></returns>
        public bool IstMonat()
        { if (_name == "Monat" || _name=="month") return true; else return false;  }
        /// <summary>
        /// Gibt an ob eine höhere Einheit als Monat --> Jahr gemeint ist
        /// </summary>
        /// <returns></returns>
        public bool IstJahr()
        { if (_name == "Jahr" || _name=="year"|| _name=="a") return true; else return false; }
        /// <summary>
        /// Gibt an ob eine niedrigere Einheit als Monat --> day
        /// </summary>
        /// <returns></returns>
        public bool IstTag()
        { if (_name == "d" || _name == "Tag" || _name=="day") return true; else return false; }
        /// <summary>
        /// Gibt an ob die Einheit Meter ist
        /// </summary>
        /// <returns></returns>
        public bool IstMeter()
        { if (_name == "m" ) return true; else return false; }
        /// <summary>
        /// Gibt an ob die Einheit unbekannt ist
        /// </summary>
        /// <returns></returns>
        public bool IstUnbekannt()
        { if (_name.ToUpper() == "UNBEKANNT" ) return true; else return false; }



    }
}
