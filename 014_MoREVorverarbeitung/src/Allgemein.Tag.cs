/*
 * Builds a tag record, a set of name/value pairs with type, level and parent identifiers, and
 * turns it into SQL text for the table vv_daten.t_datenpakete_tags. A tag is filled through its
 * fields, properties or set_NameundWert. get_InsertScriptFuerDatenpaketTags then yields one INSERT
 * statement. get_UpdateScriptFuerDatenpaketTags yields one UPDATE statement built from the
 * column/value pairs in SpaltenUpdateWert, matched by id_guid. Text values are quoted by doubling
 * single quotes, through SqlText or an inline Replace.
 */
using SYVELIO;
using static SYVELIO.Datenbankfunktionen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace MoRE.Vorverarbeitung
{
    /// <summary>
    /// Ziel der Vorverarbeitung von Geodaten im Rahmen des Projektes MoRE.
    /// </summary>
    public static partial class Allgemein
    {
        /// <summary>
        /// Um beliebige Abttttributzuordnungenvornehmen  zu können
        /// </summary>
        public class tag
        {
            public int id;
            public string id_upper;
            public string p1name;
            public string p1wert;
            public string p2name;
            public string p2wert;
            public string p3name;
            public string p3wert;
            /// <summary>
            /// p4name and p4wert start as empty strings, while p1 to p3 start as null, and only
            /// code in the same assembly can set them. The empty p4wert is what selects the
            /// null-p4wert branch of the INSERT builder.
            /// </summary>
            private string _p4name = "";
            private string _p4wert = "";



            public tag() { }

            /// <summary>
            /// Only this constructor creates a fresh GUID. The parameterless one leaves id_guid
            /// null until internal code such as TagErstellen assigns it, and both generated scripts
            /// embed id_guid.
            /// </summary>
            public tag(int Sortierung, string P1Name, string P1Wert)
            {
                sortierung = Sortierung;
                p1name = P1Name;
                p1wert = P1Wert;
                id_guid = Guid.NewGuid().ToString();
            }


            /// <summary>
            /// Identifier zur Übergabe an die datenbank
            /// </summary>
            public string id_guid { get; internal set; }
            public int objekttyp { get; set; }
            public string datentyp { get; set; }
            public int ebene { get; set; }
            public string messgroesse { get; set; }
            public string p4name
            {
                get { return _p4name; }
                internal set { _p4name = value; }
            }
            public string p4wert
            {
                get { return _p4wert; }
                internal set { _p4wert = value; }
            }
            public string einheit { get; set; }
            public string entstehung { get; set; }
            public int sortierung { get; set; }

            /// <summary>
            /// Maps column names to new values. get_UpdateScriptFuerDatenpaketTags writes each key
            /// as a column name, unquoted, and each value as quoted text.
            /// </summary>
            private Dictionary<string, string> _spaltenupdatewert = new Dictionary<string, string>();

            public Dictionary<string, string> SpaltenUpdateWert
            {
                get { return _spaltenupdatewert; }
                internal set { _spaltenupdatewert = value; }
            }

            internal string get_InsertScriptFuerDatenpaketTags()
            {
                // A null or empty p4wert writes SQL null into p4wert. Any other value must consist
                // of digits only.
                if (((this.p4wert == null) || (this.p4wert == "")))
                {                 

                    // In both branches, messgroesse is always written as null, and objekttyp and
                    // ebene are written as quoted text rather than bare numbers.
                    return (@"INSERT INTO vv_daten.t_datenpakete_tags(entstehung, sortierung, id_guid, id_upper, datentyp, objekttyp, 
 p1name, p1wert, p2name, p2wert, p3name, p3wert, p4name, p4wert, ebene, messgroesse, einheit ) 
 VALUES ('" + SqlText(this.entstehung) + @"', " + SYVELIO.Allgemein.NVL(this.sortierung.ToString(), "0") + @", '" + SqlText(this.id_guid) + @"','" +
                    SqlText(this.id_upper) + @"','" + SqlText(this.datentyp) + @"','" + this.objekttyp.ToString() +
                    @"','" + SqlText(this.p1name) + @"','" + SYVELIO.Allgemein.NVL(this.p1wert, "").Replace(@"'", @"''") + @"','" +
                    SqlText(this.p2name) + @"','" + SYVELIO.Allgemein.NVL(this.p2wert, "").Replace(@"'", @"''") + @"','" +
                    SqlText(this.p3name) + @"','" + SYVELIO.Allgemein.NVL(this.p3wert, "").Replace(@"'", @"''") + @"','" +
                     SqlText(this.p4name) + @"', null ,'" + this.ebene.ToString() + @"',null,'" + SqlText(SYVELIO.Allgemein.NVL(einheit, "")) + @"');");
                }
                else
                {
                    // Removes every digit and checks whether anything is left. For example, "42"
                    // becomes "" and passes, while "4.2" leaves "." and fails.
                    if (Regex.Replace(this.p4wert, @"\d", "") != "")
                    {
                        // On failure the method returns this message text instead of SQL, so
                        // callers get a string either way.
                        return ("FEHLER - p4wert ist kein Integer");
                    }
                    return (@"INSERT INTO vv_daten.t_datenpakete_tags(entstehung, sortierung, id_guid, id_upper, datentyp, objekttyp, 
 p1name, p1wert, p2name, p2wert, p3name, p3wert, p4name, p4wert, ebene, messgroesse, einheit ) 
 VALUES ('" + SqlText(this.entstehung) + @"', " + SYVELIO.Allgemein.NVL(this.sortierung.ToString(), "0") + @", '" + SqlText(this.id_guid) + @"','" +
                    SqlText(this.id_upper) + @"','" + SqlText(this.datentyp) + @"','" + this.objekttyp.ToString() +
                    @"','" + SqlText(this.p1name) + @"','" + SYVELIO.Allgemein.NVL(this.p1wert, "").Replace(@"'", @"''") + @"','" +
                    SqlText(this.p2name) + @"','" + SYVELIO.Allgemein.NVL(this.p2wert, "").Replace(@"'", @"''") + @"','" +
                    SqlText(this.p3name) + @"','" + SYVELIO.Allgemein.NVL(this.p3wert, "").Replace(@"'", @"''") + @"','" +
                     SqlText(this.p4name) + @"','" + SYVELIO.Allgemein.NVL(this.p4wert, "").Replace(@"'", @"''") + @"','" + this.ebene.ToString() +
                    @"',null,'" + SqlText(SYVELIO.Allgemein.NVL(einheit, "")) + @"');");
                }
            }

            internal void set_NameundWert(string name, string wert)
            {
                // name and wert are cut to their first 299 characters, and a null argument throws
                // on .Length.
                if (name.Length > 299) this.p1name = name.Substring(0, 299); else this.p1name = name;
                if (wert.ToString().Length > 299) this.p1wert = wert.ToString().Substring(0, 299); else this.p1wert = wert.ToString();
                // NUL characters are stripped after truncation, so the stored value can end up
                // shorter than 299 characters.
                this.p1wert = Regex.Replace(this.p1wert, @"(\0)", "");
            }

            internal string get_UpdateScriptFuerDatenpaketTags()
            {
                StringBuilder sb = new StringBuilder("UPDATE vv_daten.t_datenpakete_tags SET ");
                // Each pair is appended as " key = 'value', ". For example, {einheit: "mm"} gives
                // " einheit = 'mm', ".
                foreach (KeyValuePair<string, string> kvp in _spaltenupdatewert)
                {
                    sb.Append(" " + kvp.Key + " = '" + SqlText(kvp.Value) + "', ");
                }

                // Drops the trailing ", " left by the last pair, so the WHERE clause follows the
                // final value directly.
                string vf = sb.ToString().Substring(0, sb.Length - 2);
                vf = vf + " WHERE id_guid = '" + SqlText(this.id_guid) + "' ";
                return vf;
            }
        }
    }
}
