/*
 * Holds the contact addresses and construction firms of one offer and writes the contact and
 * project block of the assembly sheet into an Excel worksheet. Kontakte creates every address and
 * firm object with the same Orcl connection. SchreibeKontakteMontageBlatt then reads the passed
 * Kontakte and Projekt and places each value at a cell taken from an xlsPos or from a passed
 * position, each run through gehexZeilenweiter(offset). Kostenblock turns a dictionary of
 * Kostenblockposten into two newline-separated columns, cost text and amount, whose lines match
 * one to one. Baufirma runs its stored SQL statement through Orcl and copies the first result row
 * into its FirmenFelder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Oracle.ManagedDataAccess.Client;
using Microsoft.Office.Interop.Excel;
using SYVELIO;
using static SYVELIO.Datenbankfunktionen;
using Range = Microsoft.Office.Interop.Excel.Range;

namespace Hausanschlussangebote
{
    public class Kontakte
    {
        /// <summary>
        /// The connection handed to every address and firm object the constructor creates; Oracl
        /// exposes it unchanged.
        /// </summary>
        private Orcl _orcl;

        public Adresse_Angebote_neu Baubeauftragter;
        public Adresse_Angebote_neu Projektverantwortlicher;
        public Adresse_Angebote_neu Architekt;
        public Adresse_Angebote_neu Bauherr;
        public Adresse_Angebote_neu Schriftverkehr;
        public Adresse_Angebote_neu Kostentraeger;

        public Baufirma Firma_Strom;
        public Baufirma Firma_Tiefbau;
        public Baufirma Firma_Rohrbau;

        /// <summary>
        /// Each role gets its own object, all built on the one passed connection. Baufirma keeps
        /// its connection in a static field, so the last of the three firm constructors sets it for
        /// every Baufirma instance.
        /// </summary>
        public Kontakte(Orcl OrcL)
        {
            _orcl = OrcL;

            Baubeauftragter = new Adresse_Angebote_neu(_orcl);
            Projektverantwortlicher = new Adresse_Angebote_neu(_orcl);
            Architekt = new Adresse_Angebote_neu(_orcl);
            Bauherr = new Adresse_Angebote_neu(_orcl);
            Schriftverkehr = new Adresse_Angebote_neu(_orcl);
            Kostentraeger = new Adresse_Angebote_neu(_orcl);

            Firma_Strom = new Baufirma(_orcl);
            Firma_Tiefbau = new Baufirma(_orcl);
            Firma_Rohrbau = new Baufirma(_orcl);
        }

        public Orcl Oracl => _orcl;

        /// <summary>
        /// Reads everything from conny and projekt rather than from this instance. Each cell
        /// address is copied into the xlsNavi cursor and passed through gehexZeilenweiter(offset)
        /// before the Range is fetched, so one offset value moves the whole block.
        /// </summary>
        public void SchreibeKontakteMontageBlatt(Worksheet xlws, Projekt projekt, Kontakte conny,
                         string pos_prjadr_gemeinde, string pos_prjadr_FlstNr, string pos_bauherrtel, string pos_flstnr_mitversorgt, int offset)
        {
            Range rng;

            xlsNavi szelle = new xlsNavi(conny.Bauherr.xlsPos);
            szelle.gehexZeilenweiter(offset);
            rng = xlws.Range[szelle.Zelle];
            rng.FormulaR1C1 = conny.Bauherr.NameAdrIn1Zeile();

            szelle.Zelle = pos_bauherrtel;
            szelle.gehexZeilenweiter(offset);
            rng = xlws.Range[szelle.Zelle];
            rng.HorizontalAlignment = XlHAlign.xlHAlignRight;
            // The mobile number is preferred; Tel1 is written only when Allgemein.NVL returns an
            // empty string for Handy1.
            if (Allgemein.NVL(conny.Bauherr.Handy1) == "")
            {
                rng.FormulaR1C1 = conny.Bauherr.Tel1;
            } else
            {
                rng.FormulaR1C1 = conny.Bauherr.Handy1;
            }

            szelle.Zelle = conny.Schriftverkehr.xlsPos;
            szelle.gehexZeilenweiter(offset);
            rng = xlws.Range[szelle.Zelle];
            // A firm address lists both firm lines; without Firma1 the salutation and the name or
            // firm are built by the address object itself.
            if (conny.Schriftverkehr.Firma1 != "")
            {
                string fuellstr = conny.Schriftverkehr.Firma1 + ", " + conny.Schriftverkehr.Firma2 + ", " +
                                  conny.Schriftverkehr.Strasse + " " + conny.Schriftverkehr.HNr + ", " +
                                  conny.Schriftverkehr.PLZ + " " + conny.Schriftverkehr.Gemeinde;
                // Collapses an empty Firma2. With Firma1 "Muster GmbH" and Firma2 empty, the text
                // "Muster GmbH, , Hauptstr 1, ..." becomes "Muster GmbH, Hauptstr 1, ...". Because
                // (.*) is greedy, the last ", , " in the string is the one replaced.
                rng.FormulaR1C1 = Regex.Replace(fuellstr, @"^(.*), , ", "$1, "); ;
            } else
            {
                rng.FormulaR1C1 = conny.Schriftverkehr.BildeAnredeInAdressfeld() + " " +
                                  conny.Schriftverkehr.BildeNamenOderFirma() + ", " +
                                  conny.Schriftverkehr.Strasse + " " + conny.Schriftverkehr.HNr + ", " +
                                  conny.Schriftverkehr.PLZ + " " + conny.Schriftverkehr.Gemeinde;
            }

            // When the cost bearer is marked as the same as another person ("1"), its cell is left
            // untouched.
            if (conny.Kostentraeger.Person_gleich_andere_Person != "1")
            {
                szelle.Zelle = conny.Kostentraeger.xlsPos;
                szelle.gehexZeilenweiter(offset);
                rng = xlws.Range[szelle.Zelle];
                rng.Select();
                // Trim removes the added leading space together with any whitespace at either end
                // of the one-line address.
                rng.FormulaR1C1 = (" " + conny.Kostentraeger.NameAdrIn1Zeile()).Trim();
            }

            szelle.Zelle = projekt.xlsPos;
            szelle.gehexZeilenweiter(offset);
            rng = xlws.Range[szelle.Zelle];
            rng.Font.Size = 16;
            rng.FormulaR1C1 = projekt.Strasse + " " + projekt.HNr;
            szelle.Zelle = pos_prjadr_gemeinde;
            szelle.gehexZeilenweiter(offset);
            rng = xlws.Range[szelle.Zelle];
            rng.HorizontalAlignment = XlHAlign.xlHAlignRight;
            rng.Font.Size = 16;
            // The Gemarkung is appended with a hyphen only when it differs from the Gemeinde. For
            // example, PLZ 12345, Gemeinde "Nord" and Gemarkung "Süd" give "12345 Nord-Süd".
            if (projekt.Gemeinde == projekt.Gemarkung)
            {
                rng.FormulaR1C1 = projekt.PLZ + " " + projekt.Gemeinde;
            } else
            {
                rng.FormulaR1C1 = projekt.PLZ + " " + projekt.Gemeinde + "-" + projekt.Gemarkung; //abfrage: wenn gemeinde = gemarkung -> kein Bindestrich davon ...
            }

            szelle.Zelle = pos_prjadr_FlstNr;
            szelle.gehexZeilenweiter(offset);
            rng = xlws.Range[szelle.Zelle];
            rng.FormulaR1C1 = "Flst.-Nr. " + projekt.FlstNr;
            // A co-supplied parcel number is written right-aligned. When there is none, the cell
            // at offset + 1 is cleared, one row further than the position used for writing.
            if (projekt.FlstNr_Mitversorgt != "")
            {
                szelle.Zelle = pos_flstnr_mitversorgt;
                szelle.gehexZeilenweiter(offset);
                rng = xlws.Range[szelle.Zelle];
                rng.HorizontalAlignment = XlHAlign.xlHAlignRight;
                rng.FormulaR1C1 = "Flst.-Nr. " + projekt.FlstNr_Mitversorgt;
            }
            else
            {
                szelle.Zelle = pos_flstnr_mitversorgt;
                szelle.gehexZeilenweiter(offset+1);
                rng = xlws.Range[szelle.Zelle];
                rng.ClearContents();
            }

            return;
        }
    }

    /// <summary>
    /// Collects cost items by key and renders the non-zero ones as two text columns for a
    /// worksheet. The getters of Textspalte, Kostenspalte and KostenspalteMitTausendertrennzeichen
    /// each rebuild both cached strings, so the last getter called decides what the fields hold.
    /// </summary>
    public class Kostenblock
    {
        private Dictionary<string, Kostenblockposten> _kostenblock = new Dictionary<string, Kostenblockposten>();

        public Dictionary<string, Kostenblockposten> Kostenposten
        {
            get { return _kostenblock; }
            set { _kostenblock = value; }
        }

        private string _textspalte = "";

        public string Textspalte
        {
            get
            {
                _erstellespalten();
                return _textspalte;
            }
        }

        private string _kostenspalte = "";

        public string Kostenspalte
        {
            get
            {
                _erstellespalten();
                return _kostenspalte;
            }
        }

        /// <summary>
        /// Rebuilds both columns with separators in the amounts. Reading Kostenspalte afterwards
        /// rebuilds again and returns the unformatted amounts.
        /// </summary>
        public string KostenspalteMitTausendertrennzeichen
        {
            get
            {
                _erstellespalten_mitTausendertrennzeichen();
                return _kostenspalte;
            }
        }

        private void _erstellespalten_mitTausendertrennzeichen()
        {
            int index = 0;

            _textspalte = "";
            _kostenspalte = "";
            StringBuilder tSpalteTXT = new StringBuilder(""); //ohne MTB/OTB
            StringBuilder kSpalteTXT = new StringBuilder(""); //ohne MTB/OTB

            string ergebnis = "";

            foreach (Kostenblockposten block in _kostenblock.Values)
            {
                // The comma-decimal value is rewritten with a dot before converting, for example
                // "-12,50" to "-12.50". Items whose value converts to zero are left out and take
                // no line in either column.
                if (Convert.ToDouble(Regex.Replace(Allgemein.NVL(block.Wert, "0"), @"^(-{0,1})(\d+),(\d+)$", "$1$2.$3")) != 0)
                {
                    // The first replace keeps only the integer digits, so "12345,67" gives
                    // "12345"; more than three of them get a separator. The second pattern inserts
                    // one dot before the last three integer digits: "12345,67" becomes "12.345,67"
                    // and "-1234,50" becomes "-1.234,50".
                    if (Regex.Replace(block.Wert, @"^(-{0,1})(\d+),(\d+)", "$2").Length > 3)
                    {
                        ergebnis = Regex.Replace(block.Wert, @"^(-{0,1})(\d+)(\d\d\d),(\d+)", "$1$2.$3,$4");
                    } else
                    {
                        ergebnis = block.Wert;
                    }

                    // The first kept item starts both columns without a line break, and later ones
                    // prepend "\r\n". Line n of the text column therefore belongs to line n of the
                    // amount column.
                    if (index == 0)
                    {
                        tSpalteTXT.Append(block.Kostentext);
                        kSpalteTXT.Append(ergebnis + " " + block.Einheit);
                    } else
                    {
                        tSpalteTXT.Append("\r\n" + block.Kostentext);
                        kSpalteTXT.Append("\r\n" + ergebnis + " " + block.Einheit);
                    }
                    index++;
                }
            }

            _textspalte = tSpalteTXT.ToString();
            _kostenspalte = kSpalteTXT.ToString();
        }

        /// <summary>
        /// Same filtering and line layout as the separator variant, but each amount is written
        /// exactly as Wert returns it.
        /// </summary>
        private void _erstellespalten()
        {
            int index = 0;

            _textspalte = "";
            _kostenspalte = "";
            StringBuilder tSpalteTXT = new StringBuilder(""); //ohne MTB/OTB
            StringBuilder kSpalteTXT = new StringBuilder(""); //ohne MTB/OTB

            foreach (Kostenblockposten block in _kostenblock.Values)
            {
                if (Convert.ToDouble(Regex.Replace(Allgemein.NVL(block.Wert, "0"), @"^(-{0,1})(\d+),(\d+)$", "$1$2.$3")) != 0)
                {
                    if (index == 0)
                    {
                        tSpalteTXT.Append(block.Kostentext);
                        kSpalteTXT.Append(block.Wert + " " + block.Einheit);
                    } else
                    {
                        tSpalteTXT.Append("\r\n" + block.Kostentext);
                        kSpalteTXT.Append("\r\n" + block.Wert + " " + block.Einheit);
                    }
                    index++;
                }
            }

            _textspalte = tSpalteTXT.ToString();
            _kostenspalte = kSpalteTXT.ToString();
        }
    }
    public class Kostenblockposten
    {
        private string _kostentext;
        private string _wert;
        private string _einheit;
        private int _nks;

        public Kostenblockposten(string kostentext, string wert, int NKS, string einheit)
        {
            _kostentext = kostentext;
            _wert = wert;
            _nks = NKS;
            _einheit = einheit;
        }

        public string Kostentext
        {
            get { return _kostentext; }
        }

        /// <summary>
        /// A value without a comma or dot gets ",00" appended, so "12" reads as "12,00". Both
        /// "12,5" and "12.5" are returned unchanged.
        /// </summary>
        public string Wert
        {
            get
            {
                //sollte kein , in der Zahl sein, wird die Zahl neu gebildet
                if (_wert.Contains(",") || _wert.Contains("."))
                {
                    return _wert;
                } else
                {
                    return _wert + ",00";
                }
            }
        }

        public string Einheit
        {
            get { return _einheit; }
        }
    }

    public class Firmenfelder
    {
        public Firmenfelder()
        {
        }
    }

    /// <summary>
    /// Loads the data of one construction firm. SQLbefehl and Name must be set before
    /// dbVerschiebeBaufirma runs, because Name is the key under which Orcl stores the query result.
    /// </summary>
    public class Baufirma
    {
        private string _name = "";
        private string _sqlbefehl;
        /// <summary>
        /// The connection is static, so every Baufirma shares the Orcl passed last. The
        /// constructor with a connection rebuilds FirmenFelder after setting it, so the fields
        /// use the passed connection.
        /// </summary>
        private static Orcl _orcl;

        public string ID { get; set; }
        public string SQLbefehl
        {
            get
            {
                return _sqlbefehl;
            }
            set
            {
                _sqlbefehl = value;
            }
        }

        public Orcl OrcL
        {
            get { return _orcl; }
            set { _orcl = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// The initializer runs before any constructor body, so it uses whatever connection the
        /// static field holds at that moment; the parameterless constructor keeps these fields as
        /// they are.
        /// </summary>
        public Dictionary<string, OracleFeld> FirmenFelder = ErstelleFirmenFelder();

        private static Dictionary<string, OracleFeld> ErstelleFirmenFelder()
        {
            return new Dictionary<string, OracleFeld>()
        {
            { "Id", new OracleFeld("ID", false, _orcl) },
            { "Termin", new OracleFeld("TERMIN", false, _orcl) },
            { "Vereinbarung", new OracleFeld("VEREINBARUNG", false, _orcl) },
            { "Nachname1", new OracleFeld("ANSPRECHP", false, _orcl) },
            { "Firma1", new OracleFeld("FIRMA", false, _orcl) },
            { "Tel1", new OracleFeld("TEL", false, _orcl) },
            
        };
        }

        public Baufirma(Orcl _Orcl)
        {
            _orcl = _Orcl;
            FirmenFelder = ErstelleFirmenFelder();
        }

        public Baufirma()
        {
        }

        /// <summary>
        /// Runs SQLbefehl through Orcl.Abfrage under the key Name, with ID as the key column. Any
        /// exception is shown in a message window and reported as false.
        /// </summary>
        public bool dbVerschiebeBaufirma()
        {
            try
            {
                _orcl.Abfrage(_name, _sqlbefehl, "ID");
            } catch (Exception e)
            {
                MeldungsFenster.Zeigen("Daten zu Firma " + _name + " konnten nicht eingelesen werden!\r\n" + e);
                return false;
            }

            // This takes the first row of the result. When the query returned no rows, the
            // fields are left as they are.
            if (!_orcl.AbfragenDict[Name].Values.Any())
            {
                return true;
            }
            // The first row's ID becomes both the Id field's original value and the ID property,
            // which KeinFehlerWennNichtexistent uses to find the row.
            FirmenFelder["Id"].Wert_original = _orcl.AbfragenDict[Name].Values.First()["ID"];
            ID = FirmenFelder["Id"].Wert_original;

            //sind Werte vorhanden?
            if (_orcl.Abfragen[_name].Rows[0]["ID"].ToString() != "")
            {
                // Runs only when the first row of the table result has a non-empty ID. Each field
                // then takes the column named by its OracleFeldname, the Id field included.
                foreach (string key in FirmenFelder.Keys)
                {
                    FirmenFelder[key].Wert_original = KeinFehlerWennNichtexistent(FirmenFelder[key].OracleFeldname);
                }
            }

            return true;
        }

        /// <summary>
        /// Looks up a column of the loaded row by Name, ID and field name. A missing key, a missing
        /// row or a null ID gives an empty string instead of an exception.
        /// </summary>
        public string KeinFehlerWennNichtexistent(string FeldName)
        {
            try
            {
                return _orcl.AbfragenDict[Name][ID.ToString()][FeldName];
            } catch (Exception)
            {

                return "";
            }
        }
    }
}
