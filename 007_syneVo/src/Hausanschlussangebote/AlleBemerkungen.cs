/*
 * Holds the remark rows of an offer in a DataTable, fills their gap placeholders and writes single
 * remark lines into a worksheet. FuelleLueckentexte edits the columns BEM_ZEILE1 to BEM_ZEILE4 in
 * place, so it has to run on Bemerks before those lines are written with SchreibeBemZeileXls.
 */
using System;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Text.RegularExpressions;
using SYVELIO;
using Microsoft.Office.Interop.Excel;
using DataTable = System.Data.DataTable;
using Range = Microsoft.Office.Interop.Excel.Range;
using Worksheet = Microsoft.Office.Interop.Excel.Worksheet;

namespace Hausanschlussangebote
{
    public class AlleBemerkungen
    {
        public int AnzahlZeilen { get; set; }
        private DataTable _bemerks = new DataTable();

        public string Script { get; set; }

        public DataTable Bemerks
        {
            get { return _bemerks; }
            set { _bemerks = value; }
        }

        /// <summary>
        /// Formats the cell at the cursor even when the text is empty, but writes the text and
        /// moves the cursor one row only for non-empty text, so empty remark lines leave no gap.
        /// Fettanteil holds a 1-based start in characters 0 to 2 and a length in characters 4 to 6:
        /// "005;010" bolds ten characters starting at the fifth.
        /// </summary>
        public xlsZellnavi SchreibeBemZeileXls(xlsZellnavi nav, Worksheet xlws, string Zeileninhalt, string Fettanteil)
        {
            Range rng;
            rng = xlws.Range[nav.Zelle];
            
            ExcelText.FormatZelle_StandardNormalLinks(xlws, nav);

            if (Zeileninhalt != "")
            {
                rng.FormulaR1C1 = Zeileninhalt;

                if (Allgemein.NVL(Fettanteil, "") != "")
                {
                    //Alle Ausgaben als Fett formatieren, die genannt werden.
                    Console.WriteLine(Fettanteil.Substring(0,3));
                    Console.WriteLine(Fettanteil.Substring(4,3));
                    rng.Characters[Convert.ToInt32(Fettanteil.Substring(0, 3)), Convert.ToInt32(Fettanteil.Substring(4, 3))].Font.Bold = true;
                }

                nav.gehexZeilenweiter(1);
            }

            return nav;
        }

        /// <summary>
        /// A gap is a run of anzpunkte dots, and the gap words come from LUECKENTEXT, separated by
        /// whitespace. With anzpunkte 5, the lines "Länge ..... m" and "Tiefe ..... m" and the text
        /// "12 3" put "12" into the first gap and "3" into the second.
        /// </summary>
        public void FuelleLueckentexte(int anzpunkte)
        {
            string ltext = "";
            int anzLuecken;
            int anzLtexte;
            string zeilenliste = "";

            foreach (DataRow row in _bemerks.Rows)
            {
                ltext = row["LUECKENTEXT"].ToString();

                //Zeilenliste festlegen
                zeilenliste = row["BEM_ZEILE1"]?.ToString() + ";" + row["BEM_ZEILE2"]?.ToString() + ";" +
                              row["BEM_ZEILE3"]?.ToString() + ";" + row["BEM_ZEILE4"]?.ToString();

                // Matches do not overlap, so with anzpunkte 5 a run of ten dots counts as two
                // gaps.
                anzLuecken = Regex.Matches(zeilenliste, @"\.{" + anzpunkte.ToString() + "}").Count;

                if (ltext != "")
                {
                    // Words are counted as whitespace characters plus one, so "12 3" gives two
                    // texts; an empty text gives none.
                    anzLtexte = Regex.Matches(ltext, @"\s").Count + 1;
                } else
                {
                    anzLtexte = 0;
                }

                // On a mismatch only a message is shown, and the lines are written back exactly as
                // they were read.
                if (anzLuecken != anzLtexte)
                {
                    MeldungsFenster.Zeigen("Fehler beim Ersetzen der Lückentexte in den Bemerkungen: Die Anzahl der Lücken (" + anzLuecken.ToString() +
                        ") stimmt nicht mit der Anzahl der Lückentexte (" + anzLtexte.ToString() + ") überein!\r\n" + zeilenliste + "\r\nLückentext(e):\r\n" + ltext);
                } else
                {
                    switch (anzLtexte)
                    {
                        case 0:
                            break;

                        case 1:
                            zeilenliste = Regex.Replace(zeilenliste,
                                @"(.*)(\.{" + anzpunkte.ToString() + "})(.*)", "$1 " + ltext.Split(' ')[0] + "$3");
                            break;

                        // Because each leading (.*) is greedy, every pattern fills its last gap.
                        // This pattern puts the second word into the second gap and keeps the
                        // first gap's dots; the one-gap pattern then puts the first word into the
                        // remaining gap.
                        case 2:
                            zeilenliste = Regex.Replace(zeilenliste, @"(.*)(\.{" + anzpunkte.ToString() + @"})(.*)(\.{" + anzpunkte.ToString() + "})(.*)",
                                "$1 $2 ${3}" + ltext.Split(' ')[1] + "$5");
                            zeilenliste = Regex.Replace(zeilenliste,
                                @"(.*)(\.{" + anzpunkte.ToString() + "})(.*)", "$1 " + ltext.Split(' ')[0] + "$3");
                            break;

                        case 3:
                            zeilenliste = Regex.Replace(zeilenliste, @"(.*)(\.{" + anzpunkte.ToString() + @"})(.*)(\.{" + anzpunkte.ToString() + @"})(.*)(\.{" + anzpunkte.ToString() + "})(.*)",
                                "$1 $2 $3 $4 ${5}" + ltext.Split(' ')[2] + "$7");
                            zeilenliste = Regex.Replace(zeilenliste, @"(.*)(\.{" + anzpunkte.ToString() + @"})(.*)(\.{" + anzpunkte.ToString() + "})(.*)",
                                "$1 $2 ${3}" + ltext.Split(' ')[1] + "$5");
                            zeilenliste = Regex.Replace(zeilenliste,
                                @"(.*)(\.{" + anzpunkte.ToString() + "})(.*)", "$1 " + ltext.Split(' ')[0] + "$3");

                            break;
                    }

                    if (anzLtexte != 0)
                    {
                        // The replacements add spaces around the gaps, so each pair of whitespace
                        // characters is reduced to one space.
                        zeilenliste = Regex.Replace(zeilenliste,@"\s{2}", " ");
                    }
                }

                // The ";" joined the four columns, so splitting restores them in their order; an
                // empty column stays an empty string.
                string[] eachZeile = zeilenliste.Split(';');
                row["BEM_ZEILE1"] = eachZeile[0];
                row["BEM_ZEILE2"] = eachZeile[1];
                row["BEM_ZEILE3"] = eachZeile[2];
                row["BEM_ZEILE4"] = eachZeile[3];
            }
        }
    }
}
