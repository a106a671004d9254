/*
 * Static helpers for the offer worksheets: filling the placeholder dictionary of one trade,
 * deriving cell names, setting row heights, writing the ohne/mit Tiefbau heading pair,
 * superscripting, writing the first page's page text and clearing column Z. Most of them act
 * directly on a passed Excel Worksheet. PH_FuelleGewerksattribute only adds to the dictionary it
 * receives and returns that same dictionary.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SYVELIO;
using Microsoft.Office.Interop.Excel;

namespace Hausanschlussangebote
{
    public class AllgMethoden
    {
        public static void ResetAllPageBreaksThread(Worksheet xlws)
        {
            xlws.ResetAllPageBreaks();
        }

        /// <summary>
        /// Adds the placeholder values of one trade to platzhalterWerte, with keys of the form
        /// PH_&lt;Kuerzel&gt;_.... Dictionary.Add throws on a duplicate key, so a trade with the
        /// same Kuerzel must not be passed twice into the same dictionary.
        /// </summary>
        public static Dictionary<string, string> PH_FuelleGewerksattribute(Gewerk gew, Dictionary<string, string> platzhalterWerte, int omTB)
        {
            Console.WriteLine(gew.Name + ", Abtrennung? > " + Allgemein.NVL(gew.abtren_janein, "nein"));

            // Separation costs and texts are added only for Gas, Wasser and Strom, and only when
            // abtren_janein, after Allgemein.NVL, is something other than "nein".
            if (gew.Name == "Gas" || gew.Name == "Wasser" || gew.Name == "Strom")
            {
                if (Allgemein.NVL(gew.abtren_janein, "nein") != "nein")
                {
                    platzhalterWerte.Add("PH_" + gew.Kuerzel + "_K_ABTR_OTB", ExcelText.WandleDoubleZuExcelString(gew.kosten_abtrennung.ges_otb_omwst));
                    platzhalterWerte.Add("PH_" + gew.Kuerzel + "_K_ABTR_MTB", ExcelText.WandleDoubleZuExcelString(gew.kosten_abtrennung.ges_mtb_omwst));
                    // The long text loses only the phrase ", GW im gemeins. Graben". The short
                    // text also drops one character followed by "ndgültige " or "rovisorische", so
                    // "Endgültige Abtrennung" becomes "Abtrennung".
                    platzhalterWerte.Add("PH_" + gew.Kuerzel + "_T_ABTRART_LANG", Regex.Replace(gew.abtrennungsart_text, ", GW im gemeins. Graben", ""));
                    platzhalterWerte.Add("PH_" + gew.Kuerzel + "_T_ABTRART_KURZ", Regex.Replace(gew.abtrennungsart_text, @"(.{1})ndgültige |(.{1})rovisorische", ""));
                }
            }

            platzhalterWerte.Add("PH_" + gew.Kuerzel + "_K_BKZ", ExcelText.WandleDoubleZuExcelString(gew.bkz));
            platzhalterWerte.Add("PH_" + gew.Kuerzel + "_K_PAU_OTB", ExcelText.WandleDoubleZuExcelString(gew.kosten_pauschal_otb));
            platzhalterWerte.Add("PH_" + gew.Kuerzel + "_K_PAU_MTB", ExcelText.WandleDoubleZuExcelString(gew.kosten_pauschal_mtb));
            platzhalterWerte.Add("PH_" + gew.Kuerzel + "_K_GES_OMWST_OTB", ExcelText.WandleDoubleZuExcelString(gew.ges_otb_omwst));
            platzhalterWerte.Add("PH_" + gew.Kuerzel + "_K_GES_OMWST_MTB", ExcelText.WandleDoubleZuExcelString(gew.ges_mtb_omwst));

            platzhalterWerte.Add("PH_" + gew.Kuerzel + "_K_GES_OTB", ExcelText.WandleDoubleZuExcelString(gew.ges_otb));
            platzhalterWerte.Add("PH_" + gew.Kuerzel + "_K_GES_MTB", ExcelText.WandleDoubleZuExcelString(gew.ges_mtb));

            //Neuanschluss-Veraenderungskosten
            string[] re = xlsEinzelkosten.BerechneNeuanschlVeraend(gew);

            // re[0] goes to the _K_NV_OTB key and re[1] to _K_NV_MTB; both are used as the strings
            // BerechneNeuanschlVeraend returned.
            platzhalterWerte.Add("PH_" + gew.Kuerzel + "_K_NV_OTB", re[0]);
            platzhalterWerte.Add("PH_" + gew.Kuerzel + "_K_NV_MTB", re[1]);


            platzhalterWerte.Add("PH_" + gew.Kuerzel + "_K_MWST_OTB", ExcelText.WandleDoubleZuExcelString(gew.mwst_otb));
            platzhalterWerte.Add("PH_" + gew.Kuerzel + "_K_MWST_MTB", ExcelText.WandleDoubleZuExcelString(gew.mwst_mtb));
            platzhalterWerte.Add("PH_" + gew.Kuerzel + "_AA_EINZELN", gew.auftrags_und_abtrennungsart_text);

            //Mehrlaengen
            if (Allgemein.NVL(gew.kosten_ltg_strasse, "0") != "0")
            {
                // The street extra length keys are added only when kosten_ltg_strasse, after
                // Allgemein.NVL, is not "0". Otherwise they are absent from the dictionary.
                platzhalterWerte.Add("PH_" + gew.Kuerzel + "_T_MEHRLSTR",
                    gew.zu_ber_ll_strasse + " m Mehrlänge auf Straße à " +
                    ExcelText.WandleZahlZuExcelEuro(Allgemein.NVL(gew.mpreis_strasse, "0")));
                platzhalterWerte.Add("PH_" + gew.Kuerzel + "_K_MEHRLSTR", ExcelText.WandleDoubleZuExcelString(gew.kosten_ltg_strasse));
            }

            if (Allgemein.NVL(gew.kosten_ll_gs_otb, "0") != "0")
            {
                platzhalterWerte.Add("PH_" + gew.Kuerzel + "_K_MEHRLGS_OTB", ExcelText.WandleDoubleZuExcelString(gew.kosten_ll_gs_otb));
                platzhalterWerte.Add("PH_" + gew.Kuerzel + "_K_MEHRLGS_MTB", ExcelText.WandleDoubleZuExcelString(gew.kosten_ll_gs_mtb));
            }

            // omTB picks the unit price in the property extra length text. A value of 0 uses the
            // OTB surcharge, 1 uses the MTB surcharge, and any other value shows both as
            // "OTB/MTB". Unlike the street keys, this key is added in every case.
            if (omTB == 0)
            {
                platzhalterWerte.Add("PH_" + gew.Kuerzel + "_T_MEHRLGS", gew.zu_ber_ll_gs + " m Mehrlänge auf Grundstück à " + ExcelText.WandleZahlZuExcelEuro(Allgemein.NVL(gew.zuschlag_gs_otb, "0")));
            } else if (omTB == 1)
            {
                platzhalterWerte.Add("PH_" + gew.Kuerzel + "_T_MEHRLGS", gew.zu_ber_ll_gs + " m Mehrlänge auf Grundstück à " + ExcelText.WandleZahlZuExcelEuro(Allgemein.NVL(gew.zuschlag_gs_mtb, "0")));
            } else
            {
                platzhalterWerte.Add("PH_" + gew.Kuerzel + "_T_MEHRLGS", gew.zu_ber_ll_gs + " m Mehrlänge auf Grundstück à " + ExcelText.WandleZahlZuExcelEuro(Allgemein.NVL(gew.zuschlag_gs_otb, "0")) + "/" + ExcelText.WandleZahlZuExcelEuro(Allgemein.NVL(gew.zuschlag_gs_mtb, "0")));
            }

            //Leerrohr fuer How ist hier (und nicht bei den einzelnen Gewerken) zu berechnen!
            if (Allgemein.NVL(gew.kosten_leerrohr, "0") != "0" && Allgemein.NVL(gew.laenge_leerrohr, "0") != "0" && gew.Name != "LWL" && gew.Name != "Mehrsparten-Hauseinführung")
            {
                // The price per metre is derived from cost and length: kosten_leerrohr 150 and
                // laenge_leerrohr 10 give 15 and the text "(10m à 15€)". The number is written
                // with double.ToString, not with the Excel string helpers. LWL and
                // Mehrsparten-Hauseinführung get no conduit keys here.
                double leerrohrmeter = Convert.ToDouble(gew.kosten_leerrohr) / Convert.ToDouble(gew.laenge_leerrohr);

                platzhalterWerte.Add("PH_" + gew.Kuerzel + "_T_LEERROHR", "Kosten Leerrohr-" + gew.art_leerrohr + " (" + gew.laenge_leerrohr + "m à " + leerrohrmeter.ToString() + "€)");
                platzhalterWerte.Add("PH_" + gew.Kuerzel + "_K_LEERROHR", ExcelText.WandleDoubleZuExcelString(gew.kosten_leerrohr));
            }

            if (Allgemein.NVL(gew.pauschkostennlass, "0") != "0")
            {
                platzhalterWerte.Add("PH_" + gew.Kuerzel + "_K_PKNACHLASS", ExcelText.WandleDoubleZuExcelString(gew.pauschkostennlass));
            }

            // kostennlass_betrag is converted directly, so it has to hold a number. The reason and
            // amount keys are added only for a non-zero value.
            if (Convert.ToDouble(gew.kostennlass_betrag) != 0)
            {
                platzhalterWerte.Add("PH_" + gew.Kuerzel + "_T_NACHLOZUSCHL", gew.kostennlass_grund);
                platzhalterWerte.Add("PH_" + gew.Kuerzel + "_K_NACHLOZUSCHL", ExcelText.WandleDoubleZuExcelString(gew.kostennlass_betrag));
            }

            return platzhalterWerte;
        }

        /// <summary>
        /// Wandelt ein übergebenes xlsRange-Objekt um und gibt den Zellennamen als String zurück.
        /// Der Zellenname ist nämlich nicht vorhanden!
        /// </summary>
        /// <param name="xlra"></param>
        /// <returns></returns>
        internal static string xlsHoleZellennameAusExcelRange(Range xlra)
        {
            // Returns the name from GetExcelColumnName followed by the row number of the range's
            // first cell. On an exception it shows a message and returns null, which callers have
            // to handle.
            try
            {
                var xlsnavi = new xlsZellnavi();
                string buchstabe = xlsnavi.GetExcelColumnName(xlra.Column); ;
                int zeile = xlra.Row;

                return buchstabe + zeile;
            }
            catch (Exception e)
            {
                MeldungsFenster.Zeigen("Fehler bei xlsHoleZellennameAusExcelRange:\r\n" + e);
                return null;
            }
        }

        /// <summary>
        /// Sets the height of the entire row that holds the named cell, so every cell in that row
        /// is affected.
        /// </summary>
        public static void xlsSetzeZeilenhoehe(Worksheet xlwsh, string zellenname, double zeilenhoehe)
        {
            xlwsh.Range[zellenname, zellenname].EntireRow.RowHeight = zeilenhoehe;
        }

        /// <summary>
        /// Writes the bold headings "ohne Tiefbau" and "mit Tiefbau" into the two cost columns of
        /// the cursor's row. The final gehexSpaltenweiter(-19) starts from the mit-Tiefbau column,
        /// so the cursor's end position depends on where that column is.
        /// </summary>
        public static void xlsSchreibeInfoZeileMitOhneTB_FETT(xlsNavi szelle, Worksheet xlwsh)
        {
            szelle.geheZuSpaltex(szelle.spalte_kosten_oTB);
            Range rng_ohnMitTB_2 = xlwsh.Range[szelle.Zelle, szelle.Zelle];
            rng_ohnMitTB_2.HorizontalAlignment = XlHAlign.xlHAlignRight;
            rng_ohnMitTB_2.Font.Bold = true;
            rng_ohnMitTB_2.FormulaR1C1 = "ohne Tiefbau";

            szelle.geheZuSpaltex(szelle.spalte_kosten_mTB);
            Range rng_ohnMitTB_2F = xlwsh.Range[szelle.Zelle, szelle.Zelle];
            rng_ohnMitTB_2F.HorizontalAlignment = XlHAlign.xlHAlignRight;
            rng_ohnMitTB_2F.Font.Bold = true;
            rng_ohnMitTB_2F.FormulaR1C1 = "mit Tiefbau";

            szelle.gehexSpaltenweiter(-19);
        }

        /// <summary>
        /// Same as the bold variant, but sets Bold to false explicitly, so an earlier bold format
        /// on those cells is removed.
        /// </summary>
        public static void xlsSchreibeInfoZeileMitOhneTB_NORMAL(xlsNavi szelle, Worksheet xlwsh)
        {
            szelle.geheZuSpaltex(szelle.spalte_kosten_oTB);
            Range rng_ohnMitTB_2 = xlwsh.Range[szelle.Zelle, szelle.Zelle];
            rng_ohnMitTB_2.HorizontalAlignment = XlHAlign.xlHAlignRight;
            rng_ohnMitTB_2.Font.Bold = false;
            rng_ohnMitTB_2.FormulaR1C1 = "ohne Tiefbau";

            szelle.geheZuSpaltex(szelle.spalte_kosten_mTB);
            Range rng_ohnMitTB_2F = xlwsh.Range[szelle.Zelle, szelle.Zelle];
            rng_ohnMitTB_2F.HorizontalAlignment = XlHAlign.xlHAlignRight;
            rng_ohnMitTB_2F.Font.Bold = false;
            rng_ohnMitTB_2F.FormulaR1C1 = "mit Tiefbau";

            szelle.gehexSpaltenweiter(-19);
        }

        /// <summary>
        /// Superscripts one character of the text already in the cell; textle only selects the
        /// position. In "4 x 50 mm2" the "2" is the 10th character, and in "4 x 150 mm2" it is the
        /// 11th. Any other text, or null, gets the 10th.
        /// </summary>
        public static void FormatZeichen_Hochgestellt(Worksheet xlwsh, string Zellenname, string textle)
        {
            Range rng = xlwsh.Range[Zellenname];
            Characters charas = rng.Characters[10, 1];

            if (textle != null)
            {
                if (textle == "4 x 50 mm2")
                {
                    charas = rng.Characters[10, 1];
                } else if (textle == "4 x 150 mm2")
                {
                    charas = rng.Characters[11, 1];
                }
            }

            charas.Font.Superscript = true;
        }

        /// <summary>
        /// Returns the replacement for null, "", "0" and "nein", and the input otherwise. For
        /// example, NVL("0", "-") gives "-" and NVL("3", "-") gives "3". The assignment to zahl
        /// changes only the local parameter.
        /// </summary>
        public static string NVL(string zahl, string WertDerWoDasNichtsErsetzt)
        {
            if (zahl == null || zahl == "0" || zahl == "nein" || zahl == "")
            {
                return zahl = WertDerWoDasNichtsErsetzt;
            }

            return zahl;
        }

        /// <summary>
        /// Schreibt den Seitentext des ersten Blattes (z.B. "Angebot: Seite 1 von 3") fett in Spalte A der
        /// letzten Zeile der ersten Seite und gibt diese Zelle zurück; ein Fußzeilenbild kommt in die
        /// Fußzeile der ersten Seite.
        /// </summary>
        public static string SchreibeSeitenzahlErstesBlatt(Worksheet xlws, Seiten.AlleSeiten seiten, string seitentext, string fusszeilenbild, int schriftgroesse)
        {
            // The last used cell gives the fallback row. The page breaks are refreshed first so
            // that seite[0].endzeile is current, and a value not above zero falls back to the last
            // row. The footer picture is set only for a non-empty path.
            int letzteZeile = xlws.Cells.SpecialCells(XlCellType.xlCellTypeLastCell).Row;
            seiten.FrischeSeitenumbruecheAuf(letzteZeile, "SchreibeSeitenzahlErstesBlatt");
            int zeile = seiten.seite[0].endzeile > 0 ? seiten.seite[0].endzeile : letzteZeile;
            Range rng = xlws.Range["A" + zeile.ToString()];
            rng.FormulaR1C1 = seitentext;
            rng.Font.Bold = true;
            rng.Font.Size = schriftgroesse;
            if (!string.IsNullOrEmpty(fusszeilenbild))
                xlws.PageSetup.FirstPage.LeftFooter.Picture.Filename = fusszeilenbild;
            return "A" + zeile.ToString();
        }

        /// <summary>
        /// Clears the values and borders of the whole column Z; all other formatting of that column
        /// remains.
        /// </summary>
        public static void PutzeSpalteZ(Worksheet xlwsh)
        {
            //Dann die Weiterleitungsinfos löschen
            Range rng = xlwsh.Range["Z1"].EntireColumn;
            rng.ClearContents();
            rng.Borders.LineStyle = XlLineStyle.xlLineStyleNone;
        }
    }
}
