/*
 * Static helpers for the preprocessing step. They cover an environment check, single-quote
 * escaping for SQL text, an SRID-to-proj4 lookup, moving files between directories, building tags,
 * numeric conversions, a status/message holder, a record that produces INSERT text for
 * vv_daten.t_datenpakete_formate, simple list statistics, and expression evaluation.
 * t_datenpakete_neuerDS_und_t_datenpakete_abfolge_neueVerknüpfung reads SQL templates from the MDB
 * parameter query "AllgParameter" and replaces their placeholders. It runs the resulting scripts
 * on Postgres and returns the connection's Status. Many SQL builders here and in the tag class
 * rely on SqlText to double single quotes inside quoted literals.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace MoRE.Vorverarbeitung
{
    /// <summary>
    /// Klasse mit nützlichen Allgemeinfunktionen rund um MoRE-Vorverarbeitung
    /// </summary>
    public static partial class Allgemein
    {
        /// <summary>
        /// Returns "SYVELIO" when SYVELIO.Allgemein.SindWirBeiSYVELIO() is true and "DALVIVAN" otherwise, and
        /// it asks again on every read.
        /// </summary>
        public static string COSoderDALVIVAN

        {
            get { if (SYVELIO.Allgemein.SindWirBeiSYVELIO()) return "SYVELIO"; else return "DALVIVAN"; }
        }

        /// <summary>
        /// Null becomes an empty string and each single quote is doubled. For example, it's becomes
        /// it''s, which stays one literal inside '...'.
        /// </summary>
        private static string SqlText(string wert)
        {
            return (wert ?? "").Replace("'", "''");
        }

        /// <summary>
        /// A null srid returns false with an empty proj4text and issues no query.
        /// </summary>
        internal static bool proj4_aus_SRID(SYVELIO.Datenbankfunktionen.postgres dbpg, int? srid, out string proj4text)
        {
            proj4text = "";
            if (srid.HasValue == false) return false;
            // The result is stored on dbpg under the key "proj4_aus_SRID" and keyed by the srid
            // column. A false return from Abfrage ends the method with an empty proj4text.
            if (dbpg.Abfrage("proj4_aus_SRID", "SELECT proj4text, srid FROM spatial_ref_sys WHERE srid = " + srid, "srid") == false)
            {
                return false;
            }

            // Takes proj4text from the first row of the keyed result.
            proj4text = dbpg.AbfragenDict["proj4_aus_SRID"].ElementAt(0).Value["proj4text"];
            // Removes the result from both Abfragen and AbfragenDict after reading, so the key
            // holds no stale data.
            dbpg.Abfragen.Remove("proj4_aus_SRID");
            dbpg.AbfragenDict.Remove("proj4_aus_SRID");
            return true;
        }

        /// <summary>
        /// Die Datei namens Dateiname wird von einem Pfad in einen anderen kopiert.
        /// </summary>
        /// <param name="altesVerezichnis"></param>
        /// <param name="neuesVerzeichnis"></param>
        /// <param name="Dateiname"></param>
        /// <param name="Originallöschen"></param>
        /// <returns></returns>
        public static bool DateiUmspeichern(string altesVerezichnis, string neuesVerzeichnis, string Dateiname, out List<SYVELIO.Protokollierung.Ereignis> meldungsliste, bool Originallöschen)
        {

            // Copies a file only when SindWirBeiSYVELIO() is true. Otherwise it shows a message and
            // still returns true, so callers cannot tell a skipped copy from a successful one.
            string Quelle = "";
            // The out list is created before any branch, so callers always get a list, empty or
            // not.
            meldungsliste = new List<SYVELIO.Protokollierung.Ereignis>();

            string Ziel = "";

            if (SYVELIO.Allgemein.SindWirBeiSYVELIO()  == true)
            {
                // Both paths are joined with a backslash, so the directory arguments must not end
                // with one. Otherwise the path contains a double separator.
                Quelle = altesVerezichnis + @"\" + Dateiname;
                Ziel = neuesVerzeichnis + @"\" + Dateiname;

                try
                {
                    // The target is deleted first because File.Copy(source, dest) without an
                    // overwrite flag throws when dest exists. Any delete error is swallowed and
                    // the copy is still attempted.
                    File.Delete(Ziel);
                    meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(@"File.Delete(" + Dateiname + ");"));
                }
                catch
                {

                }

                try
                {
                    // A failed copy returns false immediately, so the source is never deleted in
                    // that case.
                    File.Copy(Quelle, Ziel);
                    meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(@"Ausgeführt: File.Copy(" + Quelle + @"," + Ziel + @");"));
                }
                catch (Exception ex)
                {
                    meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, @"File.Copy(" + Quelle + @"," + Ziel + @"): Fehler beim Umspeichern! Achtung, keine Sonderzeichen bei den Benennungen der Datenimporte verwenden!" + ex));
                    return false;
                }

                // The original is removed only after a successful copy. If that delete fails, an
                // error event is recorded but the method still returns true.
                if (Originallöschen == true)
                {
                    try
                    {
                        File.Delete(Quelle);
                    }
                    catch
                    {
                        meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Datei " + Quelle + " konnte nicht gelöscht werden.."));
                    }
                }

            }
            else
            {
                SYVELIO.MeldungsFenster.Zeigen("Dateipfad für das Kopieren der tiffs ist noch nicht festgelegt oder wurde nicht gefunden.\r\n" +
                    "Zielpfad:\r\n" + Ziel + "\r\nDie Dateien verbleiben auf dem postgres-Server unter\r\n" + Quelle);

                meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Dateipfad für das Kopieren der tiffs ist noch nicht festgelegt.\r\n" +
                    "Die Dateien verbleiben auf dem postgres-Server"));
            }
            return true;
        }

        /// <summary>
        /// Tag zur Erstellung der Tabelle t_datenpakete_tags mit den Parametern ebene, objekttyp, datentyp.
        /// </summary>
        public static tag TagErstellen(int ebene, int objekttyp, string datentyp, string id_guid, string id_upper, string p1name, string p1wert)
        {
            // entstehung is fixed to "1", sortierung keeps its default of 0, p2 and p3 stay null,
            // and p4 stays "".
            tag Qualitaetstag = new tag();
            Qualitaetstag.ebene = ebene;
            Qualitaetstag.objekttyp = objekttyp;
            Qualitaetstag.datentyp = datentyp;
            Qualitaetstag.id_upper = id_upper;
            Qualitaetstag.id_guid = id_guid;
            Qualitaetstag.entstehung = "1";
            // Applies the same 299-character truncation and NUL removal as tag.set_NameundWert.
            // Any exception, such as a null p1name throwing on .Length, is swallowed. In that case
            // p1name and p1wert stay null while the other fields are already set.
            try
            {
                if (p1name.Length > 299) Qualitaetstag.p1name = p1name.Substring(0, 299); else Qualitaetstag.p1name = p1name;
                p1wert = SYVELIO.Allgemein.NVL(p1wert, "");
                if (p1wert.ToString().Length > 299) Qualitaetstag.p1wert = p1wert.Substring(0, 299); else Qualitaetstag.p1wert = p1wert;
                Qualitaetstag.p1wert = Regex.Replace(Qualitaetstag.p1wert, @"(\0)", "");
            }
            catch
            {
            }
            return Qualitaetstag;
        }

        /// <summary>
        /// Widening helpers that return the input value as a double.
        /// </summary>
        internal static class KonvertierungDatentypen
        {
            public static double Int162Double(Int16 intinput)
            {
                return Convert.ToDouble(intinput);
            }
            public static double Int322Double(Int32 intinput)
            {
                return Convert.ToDouble(intinput);
            }
            public static double Single2Double(Single singleinput)
            {
                return Convert.ToDouble(singleinput);
            }

            /// <summary>
            /// Reads field v from the dictionary and turns its dereferenced value into an int. A
            /// missing key or an unparsable value yields 0.
            /// </summary>
            public static int Int32VonEvtlLeeremFeldMitFalschemDezimaltrennzeichen(Dictionary<string, SYVELIO.Datenbankfunktionen.OracleFeld> imp_pak_details, string v)
            {
                try
                {
                    string wert = SYVELIO.Allgemein.NVL(imp_pak_details[v].Wert_dereferenziert.ToString(), "0");
                    // Dots become commas before Double.Parse, which parses with the current
                    // culture. So "12.7" becomes "12,7", which is 12.7 under a comma-decimal
                    // culture. Convert.ToInt32 then rounds that to 13, and halves go to the even
                    // number, so 12.5 gives 12.
                    wert = wert.Replace(".", ",");
                    return Convert.ToInt32 (Double.Parse(wert));
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Ergebnisspeicher für Funktionen in MoRE_Vorverarbeitung.
        /// </summary>
        public class ErfolgUndMeldungen
        {
            /// <summary>
            /// Status starts as true, so a new instance signals success until a caller sets it to
            /// false.
            /// </summary>
            private bool _status = true;
            private List<SYVELIO.Protokollierung.Ereignis> _meldungen = new List<SYVELIO.Protokollierung.Ereignis>();

            public ErfolgUndMeldungen()
            {
                _meldungen = new List<SYVELIO.Protokollierung.Ereignis>();
            }

            /// <summary>
            /// Keeps the caller's list reference rather than a copy, so later additions on either
            /// side show up in both.
            /// </summary>
            public ErfolgUndMeldungen(bool status, List<SYVELIO.Protokollierung.Ereignis> meldungen)
            {
                _status = status;
                _meldungen = meldungen;
            }

            public bool Status
            {
                get { return _status; }
                set { _status = value; }
            }

            public List<SYVELIO.Protokollierung.Ereignis> Meldungen
            {
                get { return _meldungen; }
                set { _meldungen = value; }
            }

        }

        /// <summary>
        /// Speicherung der Informationen aus der Tabelle vv_daten.t_datenpakete_formate
        /// </summary>
        public class Tabelle_oder_Datei
        {
            /// <summary>
            /// Holds one row for vv_daten.t_datenpakete_formate. Every string field starts as "",
            /// so a constructor leaves any value it does not take as an empty string, and an index
            /// it does not take as 0.
            /// </summary>
            private int _index;
            private string _bezeichner = "";
            private string _id_guid = "";
            private string _id_upper = "";
            private string _format = "";


            private string _entstehungsvorgang_kurz = "";
            private string _entstehungsvorgang_lang = "";
            private string _einheit_original = "";
            private string _einheit = "";


            private string _beschreibung = "";
            private string _bemerkung = "";
            private string _datei = "";
            private string _tabelle = "";


            private string _tabellen_sql = "";//hier steht ein sql-Ausdruck drin, der zur Abfrage genutzt werden kann.

            /// <summary>
            /// Für die Tabelle t_datenpakete_formate
            /// </summary>
            /// <param name="iD_Upper"></param>
            /// <param name="Format"></param>
            /// <param name="Datei"></param>
            /// <param name="Tabelle"></param>
            public Tabelle_oder_Datei(string iD_Upper, string Format, string Datei, string Tabelle)
            {
                _id_upper = iD_Upper;
                _format = Format;
                _datei = Datei;
                _tabelle = Tabelle;
             }

            /// <summary>
            /// Zur Weitergabe von Raster-Importdaten an die Tabelle t_datenpakete_formate
            /// </summary>
            /// <param name="Entstehungsvorgang_kurz"></param>
            /// <param name="Entstehungsvorgang_lang"></param>
            /// <param name="iD_Guid"></param>
            /// <param name="iD_Upper"></param>
            /// <param name="Format"></param>
            /// <param name="Datei"></param>
            /// <param name="Tabelle"></param>
            /// <param name="iNdex"></param>
            public Tabelle_oder_Datei(string Entstehungsvorgang_kurz, string Entstehungsvorgang_lang, string iD_Guid, string iD_Upper, string Format, string Datei, string Tabelle, int iNdex)
            {
                _entstehungsvorgang_kurz = Entstehungsvorgang_kurz;
                _entstehungsvorgang_lang = Entstehungsvorgang_lang;
                _id_guid = iD_Guid;
                _id_upper = iD_Upper;
                _format = Format;
                _datei = Datei;
                _tabelle = Tabelle;
                _index = iNdex;
 

            }

            /// <summary>
            /// Zur Weitergabe von Vektor-Importdaten an die Tabelle t_datenpakete_formate
            /// </summary>
            /// <param name="Entstehungsvorgang_kurz"></param>
            /// <param name="Entstehungsvorgang_lang"></param>
            /// <param name="iD_Guid"></param>
            /// <param name="iD_Upper"></param>
            /// <param name="Format"></param>
            /// <param name="Datei"></param>
            /// <param name="Tabelle"></param>
            /// <param name="iNdex"></param>
            /// <param name="Einheit_original"></param>
            /// <param name="Einheit"></param>
            public Tabelle_oder_Datei(string Entstehungsvorgang_kurz, string Entstehungsvorgang_lang, string iD_Guid, string iD_Upper, string Format, string Datei, string Tabelle, int iNdex, string Einheit_original, string Einheit)
            {
                _entstehungsvorgang_kurz = Entstehungsvorgang_kurz;
                _entstehungsvorgang_lang = Entstehungsvorgang_lang;
                _id_guid = iD_Guid;
                _id_upper = iD_Upper;
                _format = Format;
                _datei = Datei;
                _tabelle = Tabelle;
                _index = iNdex;
                _einheit_original = Einheit_original;
                _einheit = Einheit;
                             
            }

            /// <summary>
            /// Eine Nummerierung in der Reihenfolge der Verarbeitung.
            /// Genutzt für Raster
            /// </summary>
            public int Index
            {
                get { return _index; }
                set { _index = value; }
            }


            /// <summary>
            /// Entstehungsvorgang_kurz ist eine Zusammenfassung des Vorgangs. Stakeholderabhängig.
            /// </summary>
            public string entstehungsvorgang_kurz
            {
                get { return _entstehungsvorgang_kurz; }
                set { _entstehungsvorgang_kurz = value; }
            }

            /// <summary>
            /// Entstehungsvorgang_lang ist ein Link zu einem Vorgang, der den Entstehungsvorgang näher beschreibt
            /// </summary>
            public string entstehungsvorgang_lang
            {
                get { return _entstehungsvorgang_lang; }
                set { _entstehungsvorgang_lang = value; }
            }

            /// <summary>
            /// einheit_original ist der Messgröße zugewiesene Einheit aus DALVIVAN
            /// </summary>
            public string einheit_original
            {
                get { return _einheit_original; }
                set { _einheit_original = value; }
            }
            
            /// <summary>
            /// Bezeichnung im portalverbund-Standard
            /// </summary>
            public string einheit
            {
                get { return _einheit; }
                set { _einheit = value; }
            }


            public string bezeichner
            {
                get { return _bezeichner; }
                set { _bezeichner = value; }
            }

            public string id_guid
            {
                get { return _id_guid; }
                set { _id_guid = value; }
            }

            public string id_upper
            {
                get { return _id_upper; }
                set { _id_upper = value; }
            }

            public string format
            {
                get { return _format; }
                set { _format = value; }
            }

            public string beschreibung
            {
                get { return _beschreibung; }
                set { _beschreibung = value; }
            }

            public string bemerkung
            {
                get { return _bemerkung; }
                set { _bemerkung = value; }
            }

            /// <summary>
            /// Schreibt den Wert in die Variable tabellen_sql, lässt sich über get_sql_script abfragen
            /// </summary>
            /// <returns></returns>
            public string set_tabellen_sql()
            {
                // Only three table forms give a query. vv_daten.t_raster_rast and
                // vv_daten.t_raster_tiff are filtered by id_guid, and any table starting with
                // vv_daten.tt_raster_geom_ is selected whole. For example,
                // "vv_daten.tt_raster_geom_5" gives "SELECT * FROM vv_daten.tt_raster_geom_5".
                if (_tabelle == "vv_daten.t_raster_rast")
                {
                    _tabellen_sql = "SELECT * FROM vv_daten.t_raster_rast WHERE id_guid = '" + SqlText(_id_guid) + "'";
                    return _tabellen_sql;
                }
                else if (_tabelle.StartsWith("vv_daten.tt_raster_geom_"))
                {
                    _tabellen_sql = "SELECT * FROM " + _tabelle;
                    return _tabellen_sql;
                }
                else if (_tabelle == "vv_daten.t_raster_tiff")
                {
                    _tabellen_sql = "SELECT * FROM vv_daten.t_raster_tiff WHERE id_guid = '" + SqlText(_id_guid) + "'";
                    return _tabellen_sql;
                }
                // For any other table the method returns "xxx" and leaves _tabellen_sql unchanged,
                // so get_tabellen_sql still returns "" or an earlier query.
                return "xxx";
            }

            public string get_tabellen_sql()
            {
                return _tabellen_sql;
            }

            /// <summary>
            /// Der Tabellenname, zu beginn der Verarbeitungskette hauptsächlich in t_prozesse
            /// </summary>
            public string tabelle
            {
                get { return _tabelle; }
                set { _tabelle = value; }
            }

            public string datei
            {
                get { return _datei; }
                set { _datei = value; }
            }

            /// <summary>
            /// tabelle_sql is filled from _tabellen_sql, so set_tabellen_sql must run first or the
            /// column gets "". erstelldatum and erstelluhrzeit come from the server's now(), and
            /// index is written as a bare number.
            /// </summary>
            public string get_INSERT_Script()
            {
                return @"INSERT INTO vv_daten.t_datenpakete_formate(
            entstehungsvorgang_kurz, entstehungsvorgang_lang, id_guid, index, bezeichner, id_upper, format, beschreibung, bemerkung, erstelldatum, erstelluhrzeit, datei, tabelle_sql, tabelle, einheit, einheit_original)
 VALUES('" +
 SqlText(_entstehungsvorgang_kurz) + @"','" +
 SqlText(_entstehungsvorgang_lang) + @"','" +
 SqlText(_id_guid) + @"', " + _index.ToString() + ", '" +
 SqlText(_bezeichner) + @"','" +
 SqlText(_id_upper) + @"','" +
 SqlText(_format) + @"','" +
 SqlText(_beschreibung) + @"','" +
 SqlText(_bemerkung) + @"', now(), now()::time,'" +
 SqlText(_datei) + @"','" +
 _tabellen_sql.Replace(@"'", @"''") + @"','" +
 SqlText(_tabelle) + @"', '" + SqlText(_einheit) + @"', '" + SqlText(_einheit_original) + "')";
            }

        }

        /// <summary>
        /// Nützliches aus der älteren Version, bei der man Objekte von Grund auf statistisch bewerten musste.
        /// </summary>
        internal static class Berechnung
        {
            /// <summary>
            /// Zur Berechnung des Medians wird eine Liste eingelesen.
            /// </summary>
            /// <param name="Wertearray"></param>
            /// <returns></returns>
            public static double Median(List<double> Wertearray)
            {
                // Sorts ascending and picks the middle element, or averages the two middle ones.
                // For example, [5,1,3,2] sorts to 1,2,3,5 with mrechts 2 and mlinks 1, giving
                // (3+2)/2 = 2.5. [3,1,2] gives the element at index 1, which is 2.
                double Ergebnis = 0;
                int Listenlänge = Wertearray.Count();
                int mrechts = Wertearray.Count() / 2;
                int mlinks = mrechts - 1;
                var wertsortiert = Wertearray.OrderBy(n => n);

                if (Listenlänge % 2 == 0)
                {
                    // wenn das Array gerade ist
                    Ergebnis = (wertsortiert.ElementAt(mrechts) + wertsortiert.ElementAt(mlinks)) / 2;
                }
                else
                {
                    Ergebnis = wertsortiert.ElementAt(mrechts);
                }
                return Ergebnis;
            }


            internal static double AggregiereListenwerte(List<double> t_array_temp, string aggregierungsmethode
                                     , string regel_ungueltige_werte, double ungueltiger_wert)
            {

                // The method name is matched exactly, including case. An unknown name with a
                // single-element list returns that element, and any other unknown case returns
                // -99991.
                switch (aggregierungsmethode)
                {
                    case "Summe":
                        return t_array_temp.Sum();
                    case "Mittelwert":
                        // The mean is the sum divided by the count. For example, [2,4,9] gives
                        // 15/3 = 5.
                        return (t_array_temp.Sum() / t_array_temp.Count);
                    case "Median":
                        return Median(t_array_temp);
                    case "Minimum":
                        return t_array_temp.Min();
                    case "Maximum":
                        return t_array_temp.Max();
                    default:
                        if (t_array_temp.Count() == 1)
                        {
                            return t_array_temp.First();
                        }
                        break;
                }
                return (-99991);
            }




        }
        /// <summary>
        /// For each id_guid, one dataset script is built from a template. For each pair of id_guid
        /// and id_upper, one link script is built. The templates are read from the MDB parameter
        /// query "AllgParameter". For example, 2 GUIDs and 3 parents give 2 + 6 = 8 scripts before
        /// deduplication.
        /// </summary>
        internal static bool t_datenpakete_neuerDS_und_t_datenpakete_abfolge_neueVerknüpfung(string Bezeichner, string rasterodervektor, string srid, string Ausgabepfad, List<String> iD_Guids, List<String> iD_Uppers, SYVELIO.Datenbankfunktionen.mdb MDB, SYVELIO.Datenbankfunktionen.postgres Dbpg, out List<SYVELIO.Protokollierung.Ereignis> meldungen)
        {
            List<string> r = new List<string> ();
            meldungen = new List<SYVELIO.Protokollierung.Ereignis>();
            string s = MDB.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Importdateien > SchreibeInfoszumDatenpaketinDatenpaketetabelle"]["Wert"];
            s = s.Replace("PH_NAME", SqlText(Bezeichner));
            s = s.Replace("PH_RODERV", SqlText(rasterodervektor));
            // PH_USER is filled with the operating-system user name of the current process.
            s = s.Replace("PH_USER", SqlText(Environment.UserName));
            s = s.Replace("PH_AUSGABEPFAD", SqlText(Ausgabepfad));            

            string s2 = s;
            foreach (string id_guid in iD_Guids)
            {
               // Replaces in s, not s2, so each GUID starts from the template that already has the
               // shared placeholders filled.
               s2 = s.Replace("PH_IDGUID", SqlText(id_guid));
               r.Add(s2);
               meldungen.Add(new SYVELIO.Protokollierung.Ereignis("\r\n" +  s2 + "\r\n"));

                // The link template is read again for each GUID, and PH_IDGUID is filled before
                // the inner loop fills PH_IDUPPER for each parent.
                string t = MDB.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Importdateien > VerknüpfeDatenpaketmitVorgänger"]["Wert"];

                t = t.Replace("PH_IDGUID", SqlText(id_guid));

                string t2 = "";

                foreach (String id_upper in iD_Uppers)
                {
                    t2 = "";
                    t2 = t.Replace("PH_IDUPPER", SqlText(id_upper));
                    r.Add(t2);
                }
                // The logged text is the link template with PH_IDUPPER still unreplaced, not the
                // individual link scripts.
                meldungen.Add(new SYVELIO.Protokollierung.Ereignis("\r\n" + t + "\r\n"));
            }

            // Distinct drops repeated scripts, for example from a parent listed twice. Connection
            // messages are copied only when execution reports failure.
            if (Dbpg.ScripteAusführen(r.Distinct().ToList()) == false) meldungen.AddRange(Dbpg.Meldungsliste);

            r.Clear();

            // The result is whatever Status the Postgres connection holds after execution.
            return Dbpg.Status;
        }


        /// <summary>
        /// Formel auswerten, für die Umrechnung von Einheiten
        /// </summary>
        /// <param name="formel"></param>
        /// <param name="formelerfolg"></param>
        /// <param name="formelmeldung"></param>
        /// <returns></returns>
        internal static double? Formelauswerten(string formel, out bool formelerfolg, out string formelmeldung)
        {
            Double num;
            var dt = new DataTable();
            // Commas become dots so that DataTable.Compute reads them as decimal points. For
            // example, "1,5*2" becomes "1.5*2", which gives 3.
            formel = formel.Replace(",", ".");

            try
            {
                // Evaluates the text with DataTable expression syntax. Any exception, from parsing
                // or from converting the result to double, returns null with formelerfolg false
                // and a message.
                var v = dt.Compute(formel, string.Empty);
                num = Convert.ToDouble(v);
                formelmeldung = "";
                formelerfolg = true;
                return num;
            }
            catch
            {
                formelmeldung = "Ausdruck " + formel + " konnte nicht als Formel ausgewertet werden.";
                formelerfolg = false;
                return null;
            }
        }

    }


}
