using System;
using System.IO;
using Excel = Microsoft.Office.Interop.Excel;
using System.Data;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Threading;

namespace Hausanschlussangebote
{
    /// <summary>
    /// Holds no state of its own: everything it reads or changes lives in the passed worksheet, the
    /// Gewerk data and the shared xlsNavi cursor, which each writer moves as a side effect.
    /// </summary>
    public class xlsEinzelkosten
    {
        /// <summary>
        /// Chooses print settings from the sheet name: exact names "Angebot" and "Kopie Angebot"
        /// get the offer layout, names containing "Montage" or "Leerrohr" get narrow margins at 85
        /// % zoom, names containing "Checkli" get their own margins, and every sheet gets the
        /// common settings at the end. Name checks are case-sensitive.
        /// </summary>
        public static void FormatiereArbeitsblatt(Excel.Worksheet xlws, SYVELIO.ExcelDatei xlsdat, rueckwerte_daten rdat)
        {
            // The outer catch swallows every exception, so a failing PageSetup call silently
            // leaves all later settings in this method unapplied and the caller is not told.
            try { 
            // The sheet is selected first because the cleanup helper and PageSetup act on this
            // sheet while it is active.
            xlws.Select(System.Type.Missing);
            AllgMethoden.PutzeSpalteZ(xlws);

            // Both offer sheets share the margin block below; the two name checks that follow add
            // only the settings that differ between them.
            if (xlws.Name == "Angebot" || xlws.Name == "Kopie Angebot")
            {
                // InchesToPoints converts to the points PageSetup expects; the values are
                // centimetre lengths expressed in inches (0.3937 inch per cm).
                xlws.PageSetup.TopMargin = xlsdat.Applikation.InchesToPoints(1.2598); //2017-07-11 3,2cm
                xlws.PageSetup.BottomMargin = xlsdat.Applikation.InchesToPoints(1.1811);
                xlws.PageSetup.LeftMargin = xlsdat.Applikation.InchesToPoints(0.7874);
                xlws.PageSetup.RightMargin = xlsdat.Applikation.InchesToPoints(0.1968);

                // A header margin of zero puts any header at the very top edge of the paper.
                xlws.PageSetup.HeaderMargin = xlsdat.Applikation.InchesToPoints(0d);
                xlws.PageSetup.FooterMargin = xlsdat.Applikation.InchesToPoints(0.31496062992126); //0,8cm

                xlws.PageSetup.CenterVertically = false;
                xlws.PageSetup.CenterHorizontally = false;

                if (xlws.Name == "Angebot")
                {
                    xlws.PageSetup.Zoom = 100; //scalieren auf XX%
                }
                // The footer picture path is built as working directory + "\" + rdat.xlsPfad_ziel
                // + file name with no separator added after xlsPfad_ziel, so that value must be
                // relative to the current directory and end in a backslash, and the result depends
                // on the process working directory at call time.
                if (xlws.Name == "Kopie Angebot")
                {
                    // Header texts are blanked on the copy sheet unless the offer is a pure
                    // district-heating offer, in which case the existing headers are kept.
                    if (!rdat.fernw.reines_fw_angebot)
                    {
                        xlws.PageSetup.LeftHeader = "";
                        xlws.PageSetup.CenterHeader = "";
                        xlws.PageSetup.RightHeader = "";
                    }

                    //auch Fusszeile im Angebot auf die neue ändern
                    xlws.PageSetup.LeftFooterPicture.Filename =
                              Directory.GetCurrentDirectory() + @"\" + rdat.xlsPfad_ziel + "Fusszeile_2016_10.jpg";

                    xlws.PageSetup.Zoom = 100; //scalieren auf XX%
                }
            }
            else if (!xlws.Name.Contains("Mehrsp")) //in Summenkosten und Fernw Einzel gibt es "Mehrsparten..."
            {
                //else für alle Einzelnachweisbl. (Wasser, Gas, LWL,...)
                if (xlws.Name.Contains("Montage") || xlws.Name.Contains("Leerrohr"))
                {
                    //Montageauft & LWL
                    xlws.PageSetup.LeftMargin = xlsdat.Applikation.InchesToPoints(0.393700787401575);
                    xlws.PageSetup.RightMargin = xlsdat.Applikation.InchesToPoints(0.393700787401575);
                    // Top and bottom margins are only about 0.2 cm here because the header area,
                    // set through HeaderMargin below, sits above the printed rows.
                    xlws.PageSetup.TopMargin = xlsdat.Applikation.InchesToPoints(0.078740157480315); //ungenutz, da oben header ist
                    xlws.PageSetup.BottomMargin = xlsdat.Applikation.InchesToPoints(0.078740157480315);

                    try
                    { //generiert Fehler "Die PageSetup-Objekteigenschaft kann nicht festgelegt wernden
                        //bei den AUftritten Haus und Haupt "- Ausführungsbeispiele", da dort kein Header angelegt ist
                        xlws.PageSetup.HeaderMargin = xlsdat.Applikation.InchesToPoints(0.511811023622047); //1cm ggf verkleinern für FW Einzel
                        xlws.PageSetup.FooterMargin = xlsdat.Applikation.InchesToPoints(0.07874010); //0,2cm
                    }
                    catch { }


                    // 85 % is the only zoom below 100 in this method, applied to the mounting and
                    // conduit sheets.
                    xlws.PageSetup.Zoom = 85;  //was für KV gilt soll auch für Montageaufträge gelten .. Einheitlich in der Druckversion
                    //ist noch auf 85 Prozent gezoomt, damit alle Spalten inkl. Summe auffem Blatt alles reinpasst
                }
                else if (xlws.Name.Contains("Checkli"))
                {
                    //Auftragsblatt
                    xlws.PageSetup.LeftMargin = xlsdat.Applikation.InchesToPoints(0.393700787401575);
                    xlws.PageSetup.RightMargin = xlsdat.Applikation.InchesToPoints(0.393700787401575);
                    xlws.PageSetup.TopMargin = xlsdat.Applikation.InchesToPoints(0.31496062992126);
                    xlws.PageSetup.BottomMargin = xlsdat.Applikation.InchesToPoints(0.078740157480315);
                    // Sheets whose names contain "Mehrsp", and detail sheets matching none of the
                    // three name tests, skip every margin and zoom setting and get only the common
                    // settings below.
                    xlws.PageSetup.Zoom = 100;  //scalieren auf XX%
                }

            }


            // These three settings run for every sheet that reaches this point, whichever branch
            // ran before.
            xlws.PageSetup.AlignMarginsHeaderFooter = false; //Ränder an Seite oder Papier ausrichten
            xlws.PageSetup.ScaleWithDocHeaderFooter = false;
            xlws.PageSetup.PrintArea = ""; //Ohne ist sie = null, sonst nicht gesetzt ""
            }
            catch
            { }
        }

        /// <summary>
        /// Moves the cursor to the cost-text column (a side effect callers rely on), clears the
        /// cell, and returns it left-aligned, non-bold and in text format "@" so a label such as
        /// "1/2" is kept as typed and not turned into a date or number. Callers chain .FormulaR1C1
        /// onto the returned range.
        /// </summary>
        public static Excel.Range FormatZelle_StandardNormalLinks_Kostentxt(Excel.Worksheet xlwsh, xlsNavi szelle)
        {
            szelle.geheZuSpaltex(szelle.spalte_kostentext);
            // Range with the same address twice gives exactly one cell.
            Excel.Range xlr = xlwsh.Range[szelle.Zelle,
                                        szelle.Zelle];
            xlr.ClearContents();

            xlr.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
            xlr.NumberFormat = "@";
            xlr.Font.Bold = false;
            return xlr;
        }

        /// <summary>
        /// Writes the "Baukostenzuschuss" label and a "BKZ entfällt" note instead of an amount. The
        /// returned array is never filled, so it is {0, 0} in both branches and adds nothing to a
        /// caller's sum.
        /// </summary>
        public static double[] xlsSchreibeBKZentfällt(string Bezeichnung, Gewerk sparte, xlsNavi szelle, Excel.Worksheet xlwsh)
        {
            double[] gesamtBzwSumTB = new double[2];

            // bkz is compared as a string, so only the exact text "0" counts as no BKZ; "0,00" or
            // null still write the rows.
            if (sparte.bkz != "0")
            {
                //otb uns omtb bleibt in der Summe unberücksichtigt (die AnlsKosten und HAKosten werden addiert)
                szelle.geheZuSpaltex(szelle.spalte_kostentext);
                // The helper moves the cursor to the cost-text column itself, so the earlier
                // geheZuSpaltex call has the same target.
                FormatZelle_StandardNormalLinks_Kostentxt(xlwsh, szelle).FormulaR1C1 = "Baukostenzuschuss " + Bezeichnung;

                // The note goes in fixed column P, not in an amount column, so it does not depend
                // on the oTB/mTB column layout.
                szelle.geheZuSpaltex("P");//hier muss eine andere hin wegen der "2)"

                //solange es die Auftragsart Fernwärme Einzelnachweis gibt!?
                if (sparte.Name == "Fernwärme" && sparte.reines_fw_angebot)
                {
                    // For a pure district-heating offer the note begins with "2)", and
                    // StelleZweiZeichenHoch is called on the cell right after writing it.
                    SYVELIO.ExcelText.FormatZelle_StandardNormalLinks(xlwsh, szelle)
                         .FormulaR1C1 = "2) BKZ entfällt gem. Angabe unter Bemerkungen";
                    SYVELIO.ExcelText.StelleZweiZeichenHoch(xlwsh, szelle);
                }
                else
                {

                    SYVELIO.ExcelText.FormatZelle_StandardNormalLinks(xlwsh, szelle)
                         .FormulaR1C1 = "BKZ entfällt gem. Angabe unter Bemerkungen";
                }


                // One row down, but only when something was written; with bkz "0" the cursor stays
                // on the same row.
                szelle.gehexZeilenweiter(1);
            }
            else
            {
                gesamtBzwSumTB[0] = 0;
                gesamtBzwSumTB[1] = 0;
            }

            return gesamtBzwSumTB;
        }

        /// <summary>
        /// Writes the BKZ as a cost line and returns it for the caller's sum. BKZ has a single
        /// amount, so the same value is used in both the oTB and the mTB slot and column.
        /// </summary>
        public static double[] xlsSchreibeBKZ(string Bezeichnung, Gewerk sparte, xlsNavi szelle, Excel.Worksheet xlwsh)
        {
            double[] gesamtBzwSumTB = new double[2];

            // Exact string compare: "0" skips the line and returns {0, 0} without moving the
            // cursor.
            if (sparte.bkz != "0")
            {
                //otb uns omtb bleibt in der Summe unberücksichtigt (die AnlsKosten und HAKosten werden addiert)
                szelle.geheZuSpaltex(szelle.spalte_kostentext);
                FormatZelle_StandardNormalLinks_Kostentxt(xlwsh, szelle).FormulaR1C1 = "Baukostenzuschuss " + Bezeichnung;

                gesamtBzwSumTB[0] = Convert.ToDouble(sparte.bkz);
                gesamtBzwSumTB[1] = Convert.ToDouble(sparte.bkz);

                //wird eh auf Spalte Z formatiert-> Inhalt Spalte Z am Ende wegstzen
                if (szelle.spalte_kosten_oTB != "Z")
                {
                    //schreibe otb in Feld!
                    szelle.geheZuSpaltex(szelle.spalte_kosten_oTB);
                    Excel.Range xlr = xlwsh.Range[szelle.Zelle,
                                                   szelle.Zelle];
                    // FormatZelle_EuroNormalRechts receives the cursor, which was just moved to
                    // the oTB column, so the local range above is not what gets the value.
                    SYVELIO.ExcelText.FormatZelle_EuroNormalRechts(xlwsh, szelle)
                                    .FormulaR1C1 = SYVELIO.ExcelText.WandleZahlZuExcelEuro(
                                                                              gesamtBzwSumTB[0]);
                }

                if (szelle.spalte_kosten_mTB != "Z")
                {
                    //schreibe mTB in Feld!
                    szelle.geheZuSpaltex(szelle.spalte_kosten_mTB);
                    SYVELIO.ExcelText.FormatZelle_EuroNormalRechts(xlwsh, szelle)
                                    .FormulaR1C1 = SYVELIO.ExcelText.WandleZahlZuExcelEuro(
                                                                              gesamtBzwSumTB[1]);
                }

                // Cursor ends one row below the BKZ line, in the last amount column visited.
                szelle.gehexZeilenweiter(1);
            }
            else
            {
                gesamtBzwSumTB[0] = 0;
                gesamtBzwSumTB[1] = 0;
            }

            return gesamtBzwSumTB;
        }


        /// <summary>
        /// Writes the separation-cost line when its oTB total is not the text "0". Both amounts are
        /// rounded to 2 decimals before being written and returned; the xlr parameter is not read.
        /// </summary>
        public static double[] xlsSchreibeAbtrenn(string Bezeichnung, Gewerk sparte, Excel.Range xlr, xlsNavi szelle, Excel.Worksheet xlwsh)
        {
            double[] gesamtAbtrennungsKosten = new double[2];



            // The gate tests only the oTB total; a separation with oTB "0" but a nonzero mTB is
            // neither written nor returned.
            if (sparte.kosten_abtrennung.ges_otb_omwst != "0")
            {
                szelle.geheZuSpaltex(szelle.spalte_kostentext);
                FormatZelle_StandardNormalLinks_Kostentxt(xlwsh, szelle).FormulaR1C1 = Bezeichnung;


                // Math.Round uses banker's rounding by default, so 12.345 becomes 12.34 and 12.355
                // becomes 12.36.
                gesamtAbtrennungsKosten[0] = Math.Round(Convert.ToDouble(sparte.kosten_abtrennung.ges_otb_omwst), 2);
                gesamtAbtrennungsKosten[1] = Math.Round(Convert.ToDouble(sparte.kosten_abtrennung.ges_mtb_omwst), 2);

                //wird eh auf Spalte Z formatiert-> Inhalt Spalte Z am Ende wegstzen
                if (szelle.spalte_kosten_oTB != "Z")
                {
                    //schreibe otb in Feld!
                    szelle.geheZuSpaltex(szelle.spalte_kosten_oTB);
                    SYVELIO.ExcelText.FormatZelle_EuroNormalRechts(xlwsh, szelle)
                                 .FormulaR1C1 = SYVELIO.ExcelText.WandleZahlZuExcelEuro(
                                                                      gesamtAbtrennungsKosten[0]);
                }

                if (szelle.spalte_kosten_mTB != "Z")
                {
                    //schreibe mTB in Feld!
                    szelle.geheZuSpaltex(szelle.spalte_kosten_mTB);
                    SYVELIO.ExcelText.FormatZelle_EuroNormalRechts(xlwsh, szelle)
                                 .FormulaR1C1 = SYVELIO.ExcelText.WandleZahlZuExcelEuro(
                                                                     gesamtAbtrennungsKosten[1]);
                }

                szelle.gehexZeilenweiter(1);
            }
            else
            {
                gesamtAbtrennungsKosten[0] = 0;
                gesamtAbtrennungsKosten[1] = 0;
            }
            return gesamtAbtrennungsKosten;
        }

        /// <summary>
        /// Computes the new-connection-or-change share without touching the sheet: total minus
        /// separation costs minus BKZ, for oTB and mTB. Example: ges_otb 5000, separation 800, bkz
        /// 1200 gives 3000.
        /// </summary>
        public static double[] BerechneNeuanschlVeraendDbl(Gewerk sparte)
        {
            double[] gesamtNeuancVeraen = new double[2];
            // NVL maps a null mTB total to "0", so a missing total yields {0, 0} instead of a
            // parse error; the oTB total is not part of this check.
            if (SYVELIO.Allgemein.NVL(sparte.ges_mtb_omwst, "0") != "0")
            {
                gesamtNeuancVeraen[0] = Convert.ToDouble(sparte.ges_otb_omwst) -
                                        Convert.ToDouble(sparte.kosten_abtrennung.ges_otb_omwst) -
                                        Convert.ToDouble(sparte.bkz);


                gesamtNeuancVeraen[1] = Convert.ToDouble(sparte.ges_mtb_omwst) -
                                        Convert.ToDouble(sparte.kosten_abtrennung.ges_mtb_omwst) -
                                        Convert.ToDouble(sparte.bkz);
            }
            else
            {
                gesamtNeuancVeraen[0] = 0;
                gesamtNeuancVeraen[1] = 0;
            }
            return gesamtNeuancVeraen;
        }

        /// <summary>
        /// Same arithmetic as BerechneNeuanschlVeraendDbl, but each slot is already converted to
        /// Excel euro text by WandleZahlZuExcelEuro.
        /// </summary>
        public static string[] BerechneNeuanschlVeraend(Gewerk sparte)
        {
            string[] gesamtNeuancVeraen = new string[2];
            if (SYVELIO.Allgemein.NVL(sparte.ges_mtb_omwst, "0") != "0")
            {
                gesamtNeuancVeraen[0] = SYVELIO.ExcelText.WandleZahlZuExcelEuro(
                                      Convert.ToDouble(sparte.ges_otb_omwst) -
                                      Convert.ToDouble(sparte.kosten_abtrennung.ges_otb_omwst) -
                                      Convert.ToDouble(sparte.bkz)
                                      );


                gesamtNeuancVeraen[1] = SYVELIO.ExcelText.WandleZahlZuExcelEuro(
                                     Convert.ToDouble(sparte.ges_mtb_omwst) -
                                     Convert.ToDouble(sparte.kosten_abtrennung.ges_mtb_omwst) -
                                     Convert.ToDouble(sparte.bkz)
                                     );
            }
            else
            {
                // Without an mTB total both slots hold the text "loesch" instead of an amount, so
                // a caller must test for it before treating the slots as money.
                gesamtNeuancVeraen[0] = "loesch";
                gesamtNeuancVeraen[1] = "loesch";
            }
            return gesamtNeuancVeraen;
        }
        /// <summary>
        /// Writes the new-connection-or-change line and returns its two amounts. It subtracts the
        /// separation costs always and the BKZ only when the BKZ still applies, so the BKZ and
        /// separation lines written by the other writers are not counted twice in the same
        /// subtotal.
        /// </summary>
        public static double[] xlsSchreibeNeuanschlVeraend(string Bezeichnung, Gewerk sparte, Excel.Range xlr, xlsNavi szelle, Excel.Worksheet xlwsh)
        {
            double[] gesamtNeuancVeraen = new double[2];

            if (sparte.ges_mtb_omwst != "0")
            {
                // Only the exact value "Ja" counts; the default "Nö" just stands in for null. The
                // same two conditions make SchreibeBlockKostenNachlaesse write the BKZ as its own
                // negative line, so the BKZ is left in this amount and not subtracted here.
                if (SYVELIO.Allgemein.NVL(sparte.bkz_entfaellt, "Nö") == "Ja" || SYVELIO.Allgemein.NVL_Double(sparte.kostenn_bkz_entfaellt_2018) < 0)
                {
                    //BKZ entfaellt (oder nicht 2017 beantragt) nicht mehr anrechnen
                    gesamtNeuancVeraen[0] = Convert.ToDouble(sparte.ges_otb_omwst) -
                                            Convert.ToDouble(sparte.kosten_abtrennung.ges_otb_omwst);


                    // Example: ges_mtb 6000, separation mTB 900 gives 5100 with the BKZ kept in.
                    gesamtNeuancVeraen[1] = Convert.ToDouble(sparte.ges_mtb_omwst) -
                                            Convert.ToDouble(sparte.kosten_abtrennung.ges_mtb_omwst);
                }
                else
                {
                    //otb uns omtb bleibt in der Summe unberücksichtigt (die AnlsKosten und HAKosten werden addiert)

                    //wenn keine Sparte gewählt, dann bkz = -1, und es kann kein node Nachlass berechnet werden
                    if (sparte.auftragsart == "")
                    {
                        gesamtNeuancVeraen[0] = 0;
                        gesamtNeuancVeraen[1] = 0;
                        // Early return: nothing is written and the cursor does not move, so the
                        // caller's next row lands where this line would have been.
                        return gesamtNeuancVeraen;
                    }


                    // Example: ges_otb 5000, separation 800, bkz 1200 gives 3000.
                    gesamtNeuancVeraen[0] = Convert.ToDouble(sparte.ges_otb_omwst) -
                                            Convert.ToDouble(sparte.kosten_abtrennung.ges_otb_omwst) -
                                            Convert.ToDouble(sparte.bkz);


                    gesamtNeuancVeraen[1] = Convert.ToDouble(sparte.ges_mtb_omwst) -
                                            Convert.ToDouble(sparte.kosten_abtrennung.ges_mtb_omwst) -
                                            Convert.ToDouble(sparte.bkz);
                }
                // The amounts are computed before the label is written, so the early return above
                // leaves the sheet untouched.
                szelle.geheZuSpaltex(szelle.spalte_kostentext);
                FormatZelle_StandardNormalLinks_Kostentxt(xlwsh, szelle).FormulaR1C1 = Bezeichnung;


                //wird eh auf Spalte Z formatiert-> Inhalt Spalte Z am Ende wegstzen
                if (szelle.spalte_kosten_oTB != "Z")
                {
                    //schreibe otb in Feld!
                    szelle.geheZuSpaltex(szelle.spalte_kosten_oTB);
                    SYVELIO.ExcelText.FormatZelle_EuroNormalRechts(xlwsh, szelle)
                                 .FormulaR1C1 = SYVELIO.ExcelText.WandleZahlZuExcelEuro(
                                                                      gesamtNeuancVeraen[0]);
                }

                if (szelle.spalte_kosten_mTB != "Z")
                {
                    //schreibe mTB in Feld!
                    szelle.geheZuSpaltex(szelle.spalte_kosten_mTB);
                    SYVELIO.ExcelText.FormatZelle_EuroNormalRechts(xlwsh, szelle)
                                 .FormulaR1C1 = SYVELIO.ExcelText.WandleZahlZuExcelEuro(
                                                                     gesamtNeuancVeraen[1]);
                }
                // Cursor ends one row below the written line.
                szelle.gehexZeilenweiter(1);
            }
            else
            {
                gesamtNeuancVeraen[0] = 0;
                gesamtNeuancVeraen[1] = 0;
            }
            return gesamtNeuancVeraen;
        }

        public static double[] xlsSchreibeMWSt_Titelblatt(string Bezeichnung, string Mwst_otb, string Mwst_mtb, Excel.Range xlr, xlsNavi szelle, Excel.Worksheet xlwsh)
        {
            double[] gesamtMWSt = new double[2];

            szelle.geheZuSpaltex(szelle.spalte_kostentext);
            FormatZelle_StandardNormalLinks_Kostentxt(xlwsh, szelle).FormulaR1C1 = Bezeichnung;


            gesamtMWSt[0] = Math.Round(Convert.ToDouble(Mwst_otb), 2);
            gesamtMWSt[1] = Math.Round(Convert.ToDouble(Mwst_mtb), 2);

            //wird eh auf Spalte Z formatiert-> Inhalt Spalte Z am Ende wegstzen
            if (szelle.spalte_kosten_oTB != "Z")
            {
                //schreibe otb in Feld!
                szelle.geheZuSpaltex(szelle.spalte_kosten_oTB);
                SYVELIO.ExcelText.FormatZelle_EuroNormalRechts(xlwsh, szelle)
                             .FormulaR1C1 = SYVELIO.ExcelText.WandleZahlZuExcelEuro(gesamtMWSt[0]);
            }

            if (szelle.spalte_kosten_mTB != "Z")
            {
                //schreibe mTB in Feld!
                szelle.geheZuSpaltex(szelle.spalte_kosten_mTB);
                SYVELIO.ExcelText.FormatZelle_EuroNormalRechts(xlwsh, szelle)
                             .FormulaR1C1 = SYVELIO.ExcelText.WandleZahlZuExcelEuro(gesamtMWSt[1]);
            }

            szelle.gehexZeilenweiter(1);
            return gesamtMWSt;
        }

        /// <summary>
        /// Turns the comma list in projekt.Spartenkombi into heading text. For conduit-only LWL
        /// work the ", LWL" item is removed, then the last ", X" becomes " und X". Example: "Gas,
        /// Wasser, LWL" with Leerrohrverlegung becomes "Gas, Wasser" and then "Gas und Wasser".
        /// </summary>
        public static string FormeSpartenkombiFuerBetreffTitelblattUm(Projekt projekt, Gewerk fernw, Gewerk lwl)
        {
            string fuerBetreffUmformulierte = "";
            try
            {
                fuerBetreffUmformulierte = projekt.Spartenkombi;
                if (lwl.auftragsart == "Leerrohrverlegung")
                {
                    // Removes every ", LWL" in the text, including when it is the start of a
                    // longer item.
                    fuerBetreffUmformulierte = Regex.Replace(fuerBetreffUmformulierte, @"\, LWL", "");
                }
                // Matches only when the last item has no whitespace: in "Gas, Strom Plus" the last
                // item contains a space, so no " und" is inserted and the text stays as it is.
                fuerBetreffUmformulierte = Regex.Replace(fuerBetreffUmformulierte, @"\,\s(\S*)$", " und $1");
            }
            catch (Exception exc)
            {
                // On any exception (for example a null lwl or null Spartenkombi) a message box
                // shows it and whatever text was built so far is returned, possibly "" or null.
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Umwandeln der Bezeichnung der Spartenkombi für Überschrift auf Titelblatt Angebot.\n\n" + exc);
            }
            return fuerBetreffUmformulierte;
        }

        /// <summary>
        /// Writes a bold pair of texts on one row: the left text in the oTB column, the right text
        /// 2 or 4 columns further. Both get superscript handling from FormatZeichen_Hochgestellt,
        /// and the cursor then moves down one row.
        /// </summary>
        public static void xlsSchreibeKastenzeileFett_SU(string links, string rechts, xlsNavi szelle, Excel.Worksheet xlwsh, string DN_janein)
        {
            szelle.geheZuSpaltex(szelle.spalte_kosten_oTB);
            SYVELIO.ExcelText.FormatZelle_StandardFettLinks(xlwsh, szelle)
                         .FormulaR1C1 = links;
            AllgMethoden.FormatZeichen_Hochgestellt(xlwsh, szelle.Zelle, links);


            // Only exact lowercase "ja" picks the 2-column gap; "Ja", null and anything else give
            // 4.
            if (DN_janein == "ja")
            {
                szelle.gehexSpaltenweiter(2);
            }
            else
            {
                szelle.gehexSpaltenweiter(4);
            }

            SYVELIO.ExcelText.FormatZelle_StandardFettLinks(xlwsh, szelle)
                         .FormulaR1C1 = rechts;
            AllgMethoden.FormatZeichen_Hochgestellt(xlwsh, szelle.Zelle, rechts);
            szelle.gehexZeilenweiter(1);


        }

        /// <summary>
        /// Writes a subtotal line: plain label on the left, amounts bold and right-aligned with a
        /// line above them. The amounts arrive as doubles and are formatted by
        /// WandleZahlZuExcelEuro, not parsed from strings.
        /// </summary>
        public static void xlsSchreibeKostenzeileNormal_LinieOben_SU(string Bezeichnung, double otb_kosten, double mtb_kosten, xlsNavi szelle, Excel.Worksheet xlwsh)
        {
            szelle.geheZuSpaltex(szelle.spalte_kostentext);
            FormatZelle_StandardNormalLinks_Kostentxt(xlwsh, szelle).FormulaR1C1 = Bezeichnung;


            //wird eh auf Spalte Z formatiert-> Inhalt Spalte Z am Ende wegstzen
            if (szelle.spalte_kosten_oTB != "Z")
            {
                szelle.geheZuSpaltex(szelle.spalte_kosten_oTB);
                SYVELIO.ExcelText.FormatZelle_EuroFettRechtsObenstrich(xlwsh, szelle)
                             .FormulaR1C1 = SYVELIO.ExcelText.WandleZahlZuExcelEuro(otb_kosten);
            }

            if (szelle.spalte_kosten_mTB != "Z")
            {
                szelle.geheZuSpaltex(szelle.spalte_kosten_mTB);
                SYVELIO.ExcelText.FormatZelle_EuroFettRechtsObenstrich(xlwsh, szelle)
                             .FormulaR1C1 = SYVELIO.ExcelText.WandleZahlZuExcelEuro(mtb_kosten);
            }
            szelle.gehexZeilenweiter(1);
        }


        /// <summary>
        /// Writes the order/separation type text at the current cell, "Daten:" three rows below,
        /// then sizes four rows and draws a medium frame around them. Example with start row r:
        /// text at r, "Daten:" at r+3, frame from the left box column at r+2 to the right box
        /// column at r+5, row heights 6.75, 12.5, 18.5 and 7.5. The cursor ends at r+5 in the right
        /// box column.
        /// </summary>
        public static void xlsSchreibeAuftragsart_MaleSpartenkasten(Excel.Worksheet xlwsh, Gewerk sparte, xlsNavi szelle)
        {
            //Zeilenhöhe und Rahmen um SpartenName ganz unten im Anschlusskasten
            //letzte 3 Zeile, Rand um alle 3 Zeilen (gleich groß?)
            SYVELIO.ExcelText.FormatZelle_StandardFettLinks(xlwsh, szelle)
                         .FormulaR1C1 = sparte.auftrags_und_abtrennungsart_text;

            szelle.gehexZeilenweiter(3); //denn anfangs nulltezeile ++
            SYVELIO.ExcelText.FormatZelle_StandardFettLinks(xlwsh, szelle)
                         .FormulaR1C1 = "Daten:";

            // Stepping back one row makes the frame start one row above "Daten:", so the thin 6.75
            // row pads the top.
            szelle.gehexZeilenweiter(-1);
            szelle.geheZuSpaltex(szelle.spalte_spartenkasten_links);
            string zelle1 = szelle.Zelle;
            // Row height is set on the whole row of that cell, so anything else on rows r+2 to r+5
            // gets these heights too.
            AllgMethoden.xlsSetzeZeilenhoehe(xlwsh, szelle.Zelle, 6.75);
            szelle.geheZuSpaltex(szelle.spalte_spartenkasten_rechts);


            szelle.gehexZeilenweiter(1);
            AllgMethoden.xlsSetzeZeilenhoehe(xlwsh, szelle.Zelle, 12.50);
            szelle.gehexZeilenweiter(1);
            AllgMethoden.xlsSetzeZeilenhoehe(xlwsh, szelle.Zelle, 18.50);
            szelle.gehexZeilenweiter(1);
            string zelle2 = szelle.Zelle;
            AllgMethoden.xlsSetzeZeilenhoehe(xlwsh, szelle.Zelle, 7.50);

            xlwsh.Range[zelle1, zelle2].BorderAround(LineStyle: Excel.XlLineStyle.xlContinuous,
                                                       Weight: Excel.XlBorderWeight.xlMedium,
                                                   ColorIndex: Excel.XlColorIndex.xlColorIndexAutomatic,
                                                      Color: Excel.XlColorIndex.xlColorIndexAutomatic
                                                     );
        }

        /// <summary>
        /// Draws the framed grand-total box: a bold label (split over two rows when longer than 32
        /// characters) with bold summed amounts, and thin spacer rows above and below inside the
        /// frame. Example for a short label at row r: frame from r-1 to r+1 with the label and
        /// amounts on r; for a long label: text on r and r+1, amounts on r+1, frame from r-1 to
        /// r+2.
        /// </summary>
        public static void SchreibeGesamtkostenInKasten(Excel.Worksheet xlwsh, Gewerk sparte, xlsNavi szelle, string zeile1)
        {
            const int a2ZL = 3;
            // The box starts three rows below the incoming cursor row.
            szelle.gehexZeilenweiter(a2ZL);
            szelle.geheZuSpaltex(szelle.spalte_kostentext);
            int zeilenzahlKasten = 3;

            // The split is at the first blank: "Gesamtkosten für den Neuanschluss Wasser" (40
            // chars) becomes "Gesamtkosten" and "für den Neuanschluss Wasser". With no blank,
            // Match fails and Index is 0, so the first row is empty and the whole label goes on
            // the second.
            if (zeile1.Length > 32)
            {
                zeilenzahlKasten = 4;
                int blankPosI = Regex.Match(zeile1, @" ").Index;
                SYVELIO.ExcelText.FormatZelle_StandardFettLinks(xlwsh, szelle)
                                     .FormulaR1C1 = zeile1.Substring(0, blankPosI);
                szelle.gehexZeilenweiter(1);

                SYVELIO.ExcelText.FormatZelle_StandardFettLinks(xlwsh, szelle)
                                     .FormulaR1C1 = zeile1.Substring(blankPosI, zeile1.Length - blankPosI).Trim();
            }
            else
            {
                SYVELIO.ExcelText.FormatZelle_StandardFettLinks(xlwsh, szelle)
                                     .FormulaR1C1 = zeile1;
            }

            //wird eh auf Spalte Z formatiert-> Inhalt Spalte Z am Ende wegstzen
            if (szelle.spalte_kosten_oTB != "Z")
            {
                szelle.geheZuSpaltex(szelle.spalte_kosten_oTB);
                // The amounts go on the current row, which is the last label row, so with a split
                // label they sit beside the second text row.
                SYVELIO.ExcelText.FormatZelle_EuroFettRechtsSummenstrich(xlwsh, szelle)
                             .FormulaR1C1 = SYVELIO.ExcelText.WandleDoubleZuExcelString(sparte.ges_otb);
            }

            if (szelle.spalte_kosten_mTB != "Z")
            {
                szelle.geheZuSpaltex(szelle.spalte_kosten_mTB);
                SYVELIO.ExcelText.FormatZelle_EuroFettRechtsSummenstrich(xlwsh, szelle)
                             .FormulaR1C1 = SYVELIO.ExcelText.WandleDoubleZuExcelString(sparte.ges_mtb);
            }

            // Moves back to one row above the first label row: -1 for a 3-row box, -2 for a 4-row
            // box.
            szelle.gehexZeilenweiter(-zeilenzahlKasten + 2);
            szelle.geheZuSpaltex(szelle.spalte_titelkostenkasten_links);
            string zelle1 = szelle.Zelle;
            AllgMethoden.xlsSetzeZeilenhoehe(xlwsh, zelle1, 6);
            // Moves to one row below the last label row, so the frame spans zeilenzahlKasten rows
            // including both 6-point spacers.
            szelle.gehexZeilenweiter(zeilenzahlKasten - 1);
            szelle.geheZuSpaltex(szelle.spalte_titelkostenkasten_rechts);
            string zelle2 = szelle.Zelle;
            AllgMethoden.xlsSetzeZeilenhoehe(xlwsh, zelle2, 6);

            //BorderAround ist die Methode, die den Rahmen rund ums Ausgewählte zieht !!!
            xlwsh.Range[zelle1, zelle2].BorderAround(LineStyle: Excel.XlLineStyle.xlContinuous,
                                                       Weight: Excel.XlBorderWeight.xlMedium,
                                                   ColorIndex: Excel.XlColorIndex.xlColorIndexAutomatic,
                                                      Color: Excel.XlColorIndex.xlColorIndexAutomatic
                                                     );
            // The cursor ends in column A, two rows below the frame, and that cell is also
            // selected in Excel.
            szelle.geheZuSpaltex("A");
            szelle.gehexZeilenweiter(2);


            xlwsh.Range[szelle.Zelle, Type.Missing].Select(); //Abstand auch unten bei "letzter gesamtkosten-Zeile" einfügen
        }

        /// <summary>
        /// Writes a bold sum row with a line above the amounts. It moves down one row before
        /// writing and does not move afterwards, so the cursor stays on the sum row in the last
        /// amount column visited; the next writer must step down itself.
        /// </summary>
        public static void SchreibeKostensummenZeile(Excel.Worksheet xlwsh, Gewerk sparte, xlsNavi szelle, string Bezeichnung,
                                                       string sparte_otb, string sparte_mtb)
        {
            szelle.gehexZeilenweiter(1);
            szelle.geheZuSpaltex(szelle.spalte_kostentext);
            SYVELIO.ExcelText.FormatZelle_StandardFettLinks(xlwsh, szelle)
                         .FormulaR1C1 = Bezeichnung;

            //wird eh auf Spalte Z formatiert-> Inhalt Spalte Z am Ende wegstzen

            if (szelle.spalte_kosten_oTB != "Z")
            {
                szelle.geheZuSpaltex(szelle.spalte_kosten_oTB);
                SYVELIO.ExcelText.FormatZelle_EuroFettRechtsObenstrich(xlwsh, szelle)
                             .FormulaR1C1 = SYVELIO.ExcelText.WandleDoubleZuExcelString(sparte_otb);
            }

            if (szelle.spalte_kosten_mTB != "Z")
            {
                szelle.geheZuSpaltex(szelle.spalte_kosten_mTB);
                SYVELIO.ExcelText.FormatZelle_EuroFettRechtsObenstrich(xlwsh, szelle)
                                    .FormulaR1C1 = SYVELIO.ExcelText.WandleDoubleZuExcelString(sparte_mtb);
            }
        }



        /// <summary>
        /// Writes one normal cost line, but only when the mTB amount is non-empty after
        /// NVL_Extrascharf; the oTB amount is not checked. It steps down before writing and stays
        /// on the written row afterwards.
        /// </summary>
        public static void SchreibeKostenZeile(Excel.Worksheet xlwsh, Gewerk sparte, xlsNavi szelle, string Bezeichnung,
                                               string sparte_feld_otb, string sparte_feld_mtb)
        {
            if (SYVELIO.Allgemein.NVL_Extrascharf(sparte_feld_mtb) != "")
            {
                // For a pure district-heating offer on a sheet whose name contains "Angebot", a
                // VAT line ("Mehrwertst" in the label) gets one blank row before it.
                if (sparte.Name == "Fernwärme" && sparte.reines_fw_angebot && xlwsh.Name.Contains("Angebot") && Bezeichnung.Contains("Mehrwertst"))
                {
                    szelle.gehexZeilenweiter(2);

                }
                else
                {

                    szelle.gehexZeilenweiter(1);
                }
                // No column move is needed first, because the helper moves the cursor to the
                // cost-text column itself.
                FormatZelle_StandardNormalLinks_Kostentxt(xlwsh, szelle).FormulaR1C1 = Bezeichnung;
                 


                //schreibe otb in Feld!
                if (szelle.spalte_kosten_oTB != "Z")
                {
                    szelle.geheZuSpaltex(szelle.spalte_kosten_oTB);
                    SYVELIO.ExcelText.FormatZelle_EuroNormalRechts(xlwsh, szelle)
                         .FormulaR1C1 = SYVELIO.ExcelText.WandleDoubleZuExcelString(sparte_feld_otb);
                }
                //wird eh auf Spalte Z formatiert-> Inhalt Spalte Z am Ende wegstzen

                if (szelle.spalte_kosten_mTB != "Z")
                {
                    szelle.geheZuSpaltex(szelle.spalte_kosten_mTB);
                    SYVELIO.ExcelText.FormatZelle_EuroNormalRechts(xlwsh, szelle)
                             .FormulaR1C1 = SYVELIO.ExcelText.WandleDoubleZuExcelString(sparte_feld_mtb);
                }
            }
        }



        /// <summary>
        /// Same row layout as SchreibeKostenZeile without the extra VAT spacing. The check is a
        /// plain != "", so a null mTB amount passes and is handed to WandleDoubleZuExcelString.
        /// </summary>
        public static void SchreibeKostenZeileBKZ(Excel.Worksheet xlwsh, Gewerk sparte, xlsNavi szelle, string Bezeichnung,
                                               string sparte_feld_otb, string sparte_feld_mtb)
        {
            if (sparte_feld_mtb != "")
            {
                szelle.gehexZeilenweiter(1);
                FormatZelle_StandardNormalLinks_Kostentxt(xlwsh, szelle).FormulaR1C1 = Bezeichnung;

                //schreibe otb in Feld!
                if (szelle.spalte_kosten_oTB != "Z")
                {
                    szelle.geheZuSpaltex(szelle.spalte_kosten_oTB);
                    SYVELIO.ExcelText.FormatZelle_EuroNormalRechts(xlwsh, szelle)
                                 .FormulaR1C1 = SYVELIO.ExcelText.WandleDoubleZuExcelString(sparte_feld_otb);
                }
                //wird eh auf Spalte Z formatiert-> Inhalt Spalte Z am Ende wegstzen

                if (szelle.spalte_kosten_mTB != "Z")
                {
                    szelle.geheZuSpaltex(szelle.spalte_kosten_mTB);
                    SYVELIO.ExcelText.FormatZelle_EuroNormalRechts(xlwsh, szelle)
                                 .FormulaR1C1 = SYVELIO.ExcelText.WandleDoubleZuExcelString(sparte_feld_mtb);
                }
            }
        }



        /// <summary>
        /// Writes a bold, underlined heading in the section-heading column and moves down one row;
        /// the steps are the same as in SchreibeSpartenKopf.
        /// </summary>
        public static void SchreibeFWEinzel_TitelEinzelnachweis(Excel.Worksheet xlwsh, Gewerk sparte, xlsNavi szelle,
                                                                 string ueberschrift)
        {
            szelle.geheZuSpaltex(szelle.spalte_spartenkopf);
            Excel.Range xlr = SYVELIO.ExcelText.FormatZelle_StandardFettLinks(xlwsh, szelle);
            xlr.Font.Underline = true;
            xlr.FormulaR1C1 = ueberschrift; //"Fernwärme - Einzelnachweis";
            szelle.gehexZeilenweiter(1);
        }


        /// <summary>
        /// Bold, underlined section heading in spalte_spartenkopf; the cursor moves one row down
        /// and stays in that column.
        /// </summary>
        public static void SchreibeSpartenKopf(Excel.Worksheet xlwsh, Gewerk sparte, xlsNavi szelle,
                                                                 string ueberschrift)
        {
            szelle.geheZuSpaltex(szelle.spalte_spartenkopf);
            Excel.Range xlr = SYVELIO.ExcelText.FormatZelle_StandardFettLinks(xlwsh, szelle);
            xlr.Font.Underline = true;
            xlr.FormulaR1C1 = ueberschrift;
            szelle.gehexZeilenweiter(1);
        }


        /// <summary>
        /// Fills a 2×2 grid of bold texts in column F and 11 columns to the right (column Q),
        /// starting two rows above the cursor. Example with cursor row r: F(r-2), Q(r-2), Q(r-1),
        /// F(r-1). The cursor ends at F(r-1).
        /// </summary>
        public static void SchreibeTechnParameterInKasten(Excel.Worksheet xlwsh, Gewerk sparte, xlsNavi szelle, string linksoben,
                                                          string rechtsoben, string rechtsunten, string linksunten = "")
        {
            szelle.geheZuSpaltex("F");
            szelle.gehexZeilenweiter(-2);
            SYVELIO.ExcelText.FormatZelle_StandardFettLinks(xlwsh, szelle).FormulaR1C1 = linksoben;
            szelle.gehexSpaltenweiter(11);
            SYVELIO.ExcelText.FormatZelle_StandardFettLinks(xlwsh, szelle).FormulaR1C1 = rechtsoben;
            szelle.gehexZeilenweiter(1);
            SYVELIO.ExcelText.FormatZelle_StandardFettLinks(xlwsh, szelle).FormulaR1C1 = rechtsunten;
            szelle.gehexSpaltenweiter(-11);
            // With the default "" the lower-left cell is set to empty text, so a value already
            // there is removed.
            SYVELIO.ExcelText.FormatZelle_StandardFettLinks(xlwsh, szelle).FormulaR1C1 = linksunten;
        }

        /// <summary>
        /// Writes an extra-length cost line whose label is built as length + text + unit price + "
        /// €", e.g. "12" + " m Mehrlänge à " + "35,00" gives "12 m Mehrlänge à 35,00 €". Nothing is
        /// written when the mTB amount is empty.
        /// </summary>
        public static void SchreibeMehrKostenStrZeile(Excel.Worksheet xlwsh, Gewerk sparte, xlsNavi szelle, string Bezeichnung,
                                               string sparte_otb, string sparte_mtb, string sparte_mpreis, string sparte_mehrlaenge)
        {
            if (SYVELIO.Allgemein.NVL_Extrascharf(sparte_mtb) != "")
            {
                szelle.geheZuSpaltex(szelle.spalte_kostentext);
                szelle.gehexZeilenweiter(1);
                FormatZelle_StandardNormalLinks_Kostentxt(xlwsh, szelle).FormulaR1C1
                                = sparte_mehrlaenge + Bezeichnung + sparte_mpreis + " €";

                //schreibe otb in Feld!
                if (szelle.spalte_kosten_oTB != "Z")
                {
                    szelle.geheZuSpaltex(szelle.spalte_kosten_oTB);
                    SYVELIO.ExcelText.FormatZelle_EuroNormalRechts(xlwsh, szelle)
                                 .FormulaR1C1 = SYVELIO.ExcelText.WandleDoubleZuExcelString(sparte_otb);
                }
                //wird eh auf Spalte Z formatiert-> Inhalt Spalte Z am Ende wegstzen

                if (szelle.spalte_kosten_mTB != "Z")
                {
                    szelle.geheZuSpaltex(szelle.spalte_kosten_mTB);
                    SYVELIO.ExcelText.FormatZelle_EuroNormalRechts(xlwsh, szelle)
                                 .FormulaR1C1 = SYVELIO.ExcelText.WandleDoubleZuExcelString(sparte_mtb);
                }
            }
        }

        /// <summary>
        /// Like SchreibeMehrKostenStrZeile, but runs when either amount is non-empty, and omTB
        /// chooses which unit price goes in the label: 0 the oTB price, 1 the mTB price, any other
        /// value both.
        /// </summary>
        public static void SchreibeMehrKostenGrundstZeile(Excel.Worksheet xlwsh, Gewerk sparte, int omTB, xlsNavi szelle, string Bezeichnung,
                                            string sparte_otb, string sparte_mtb, string sparte_mpreis_otb, string sparte_mpreis_mtb, string sparte_mehrlaenge)
        {
            if (SYVELIO.Allgemein.NVL_Extrascharf(sparte_mtb) != "" || SYVELIO.Allgemein.NVL_Extrascharf(sparte_otb) != "")
            {
                szelle.geheZuSpaltex(szelle.spalte_kostentext);
                szelle.gehexZeilenweiter(1);

                if (omTB == 0)
                {
                    FormatZelle_StandardNormalLinks_Kostentxt(xlwsh, szelle).FormulaR1C1
                                = sparte_mehrlaenge + Bezeichnung + sparte_mpreis_otb + " €";
                }
                else if (omTB == 1)
                {
                    FormatZelle_StandardNormalLinks_Kostentxt(xlwsh, szelle).FormulaR1C1
                                = sparte_mehrlaenge + Bezeichnung + sparte_mpreis_mtb + " €";
                }
                else
                {
                    // Example for both prices: "8" + " m auf Grundstück à " + "30" + "€/" + "35" +
                    // "€" gives "8 m auf Grundstück à 30€/35€".
                    FormatZelle_StandardNormalLinks_Kostentxt(xlwsh, szelle).FormulaR1C1
                                = sparte_mehrlaenge + Bezeichnung + sparte_mpreis_otb + "€/" + sparte_mpreis_mtb + "€";
                }

                //schreibe otb in Feld!
                if (szelle.spalte_kosten_oTB != "Z")
                {
                    szelle.geheZuSpaltex(szelle.spalte_kosten_oTB);
                    SYVELIO.ExcelText.FormatZelle_EuroNormalRechts(xlwsh, szelle)
                                 .FormulaR1C1 = SYVELIO.ExcelText.WandleDoubleZuExcelString(sparte_otb);
                }
                //wird eh auf Spalte Z formatiert-> Inhalt Spalte Z am Ende wegstzen

                if (szelle.spalte_kosten_mTB != "Z")
                {
                    szelle.geheZuSpaltex(szelle.spalte_kosten_mTB);
                    SYVELIO.ExcelText.FormatZelle_EuroNormalRechts(xlwsh, szelle)
                                 .FormulaR1C1 = SYVELIO.ExcelText.WandleDoubleZuExcelString(sparte_mtb);
                }
            }
        }




        /// <summary>
        /// Writes the "Kosten-Nachlässe" block when there is a flat-cost discount, a negative
        /// discount amount, or the BKZ no longer applies. Each discount is a SchreibeKostenZeile
        /// line under the heading, and a blank row follows the block.
        /// </summary>
        public static void SchreibeBlockKostenNachlaesse(Excel.Worksheet xlwsh, Gewerk sparte, xlsNavi szelle)
        {
            if (SYVELIO.Allgemein.NVL_Extrascharf(sparte.pauschkostennlass) != "" ||
                Convert.ToDouble(sparte.kostennlass_betrag) < 0 ||
                SYVELIO.Allgemein.NVL(sparte.bkz_entfaellt, "Nein") == "Ja" ||
                SYVELIO.Allgemein.NVL_Double(sparte.kostenn_bkz_entfaellt_2018) < 0)
            {
                // Two rows down leaves one blank row between the previous content and the heading.
                szelle.gehexZeilenweiter(2);
                szelle.geheZuSpaltex(szelle.spalte_ueberschrift_kostenblock);
                SYVELIO.ExcelText.FormatZelle_StandardFettLinks(xlwsh, szelle).FormulaR1C1 = "Kosten-Nachlässe";
                szelle.gehexZeilenweiter(1);

                if (SYVELIO.Allgemein.NVL_Extrascharf(sparte.pauschkostennlass) != "")
                {
                    // The same flat amount is written in both columns.
                    SchreibeKostenZeile(xlwsh, sparte, szelle, "Pauschkosten-Nachlass",
                                        sparte.pauschkostennlass, sparte.pauschkostennlass);
                }

                // The same field is negative here and positive in SchreibeBlockKostenAufschlaege,
                // so one amount is either a discount or a surcharge, and zero gives neither block.
                if (Convert.ToDouble(sparte.kostennlass_betrag) < 0)
                {
                    SchreibeKostenZeile(xlwsh, sparte, szelle, sparte.kostennlass_grund,
                                        sparte.kostennlass_betrag, sparte.kostennlass_betrag);
                }

                if (sparte.Name == "Fernwärme" && sparte.reines_fw_angebot)
                {
                    // This fixed -800 line is written for every pure district-heating offer, but
                    // only when one of the block conditions above has already opened the block.
                    SchreibeKostenZeile(xlwsh, sparte, szelle, "1) Nachlass der zusätzlichen Anschlussk.",
                                        "-800", "-800");

                    szelle.geheZuSpaltex(szelle.spalte_kostentext);
                    // After SchreibeKostenZeile the cursor is still on the written row, so the row
                    // height and StelleZweiZeichenHoch apply to that line's label cell.
                    AllgMethoden.xlsSetzeZeilenhoehe(xlwsh, szelle.Zelle, 14.25);
                    SYVELIO.ExcelText.StelleZweiZeichenHoch(xlwsh, szelle);
                }

                if (SYVELIO.Allgemein.NVL(sparte.bkz_entfaellt, "Nein") == "Ja" || SYVELIO.Allgemein.NVL_Double(sparte.kostenn_bkz_entfaellt_2018) < 0)
                {
                    if (sparte.Name == "Fernwärme" && sparte.reines_fw_angebot)
                    {
                        // The BKZ is turned negative by prefixing "-" to its text, so a bkz of
                        // "1200" becomes "-1200".
                        SchreibeKostenZeile(xlwsh, sparte, szelle, "2) BKZ entfällt (siehe Bemerkungen)",
                                            "-" + sparte.bkz, "-" + sparte.bkz);

                        szelle.geheZuSpaltex(szelle.spalte_kostentext);
                        AllgMethoden.xlsSetzeZeilenhoehe(xlwsh, szelle.Zelle, 14.25);
                        SYVELIO.ExcelText.StelleZweiZeichenHoch(xlwsh, szelle);
                    }
                    else
                    {
                        SchreibeKostenZeile(xlwsh, sparte, szelle, "BKZ entfällt gem. Angaben unter Bemerkungen",
                                        "-" + sparte.bkz, "-" + sparte.bkz);
                    }
                }
                // Leaves one blank row after the block.
                szelle.gehexZeilenweiter(1);
            }
        }

        /// <summary>
        /// Writes the "Kosten-Aufschläge" heading and a single surcharge line when
        /// kostennlass_betrag is positive, followed by a blank row.
        /// </summary>
        public static void SchreibeBlockKostenAufschlaege(Excel.Worksheet xlwsh, Gewerk sparte, xlsNavi szelle)
        {
            if (Convert.ToDouble(sparte.kostennlass_betrag) > 0)
            {
                szelle.gehexZeilenweiter(2);
                szelle.geheZuSpaltex(szelle.spalte_ueberschrift_kostenblock);
                SYVELIO.ExcelText.FormatZelle_StandardFettLinks(xlwsh, szelle).FormulaR1C1 = "Kosten-Aufschläge";
                szelle.gehexZeilenweiter(1);

                SchreibeKostenZeile(xlwsh, sparte, szelle, sparte.kostennlass_grund,
                                    sparte.kostennlass_betrag, sparte.kostennlass_betrag);

                szelle.gehexZeilenweiter(1);
            }
        }

        /// <summary>
        /// Writes the separation block whenever abtren_janein is non-empty after NVL_Extrascharf: a
        /// bold heading from abtrennungsart_text, then one cost line with the separation totals.
        /// </summary>
        public static void SchreibeBlockKostenAbtrennung(Excel.Worksheet xlwsh, Gewerk sparte, xlsNavi szelle)
        {
            if (SYVELIO.Allgemein.NVL_Extrascharf(sparte.abtren_janein) != "")
            {
                szelle.gehexZeilenweiter(2);
                szelle.geheZuSpaltex(szelle.spalte_ueberschrift_kostenblock);
                // The heading drops the text ", GW im gemeins. Graben" wherever it appears.
                SYVELIO.ExcelText.FormatZelle_StandardFettLinks(xlwsh, szelle).FormulaR1C1
                              = Regex.Replace(sparte.abtrennungsart_text, ", GW im gemeins. Graben", "");
                szelle.gehexSpaltenweiter(15);

                szelle.gehexZeilenweiter(1);
                // The label removes "endgültige " or "provisorische" with any first letter, so
                // "Endgültige Abtrennung" becomes "Abtrennung". SchreibeKostenZeile steps down one
                // more row first, so one blank row stays between heading and line.
                SchreibeKostenZeile(xlwsh, sparte, szelle,
                                    Regex.Replace(sparte.abtrennungsart_text, ".{1}ndgültige |.{1}rovisorische", ""),
                                    sparte.kosten_abtrennung.ges_otb_omwst, sparte.kosten_abtrennung.ges_mtb_omwst);
                szelle.gehexZeilenweiter(1);
            }
        }



        /// <summary>
        /// Copies whole rows vonZeile to bisZeile through the clipboard and pastes them at row
        /// inZeile of the target sheet. It returns a cursor on the last pasted row, or null on a
        /// copy or paste error after showing a message and making Excel visible. Example: rows 10
        /// to 14 pasted at 30 fill rows 30 to 34; the return value is A34 and A33 is selected.
        /// </summary>
        public static xlsNavi KopiereBlock(Excel.Worksheet Worksheet_von, int vonZeile, int bisZeile, Excel.Worksheet Worksheet_nach,
                                                int inZeile, SYVELIO.ExcelDatei xlsdat, bool SucheEnde)
        {
            int Bereichsbreite = 0;

            try
            {
                //wird nachfolgend gecopied
                Worksheet_von.Select(Type.Missing);

                // Inclusive row count: bisZeile 14 and vonZeile 10 give 5.
                Bereichsbreite = bisZeile - vonZeile + 1;
                Excel.Range xlr = Worksheet_von.Range["A" + vonZeile.ToString(), "A" + bisZeile.ToString()];

                xlr.EntireRow.Select();

                // The font colour is set on the source rows before copying, so the source sheet is
                // changed as well as the pasted copy.
                xlr.EntireRow.Font.Color = System.Drawing.Color.Black;
                xlr.EntireRow.Copy(Type.Missing);
            }

            catch (Exception ex)
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler in KopiereBlock \n"
                                            + "beim Kopieren des Bereichs \n"
                                            + "von Zelle A" + vonZeile.ToString() + "\nbis Z" + bisZeile.ToString()
                                            + "\nvon Arbeitsblatt " + Worksheet_von.Name
                                            + "\n----------------------------------------------\n" + ex);
                xlsdat.Applikation.Visible = true;
                return null;

            }
            Console.WriteLine(" nach " + Worksheet_nach.Name);

            try
            {
                Worksheet_nach.Select(Type.Missing);

                // Pasting into a single cell lets Excel size the target from the clipboard.
                Excel.Range xlr = Worksheet_nach.Range["A" + inZeile.ToString(), Type.Missing];
                //eine Zelle angeben sonst wird Zwischenablageinhalt
                //Zellenweise eingetragen
                xlr.Select();
                xlr.PasteSpecial(Excel.XlPasteType.xlPasteAll, Excel.XlPasteSpecialOperation.xlPasteSpecialOperationNone,
                                  false, false);   //olePaste
            }
            catch (Exception ex)
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Einfügen in\nKopiereBlock \n" + "von Arbeitsblatt " + Worksheet_von.Name
                                            + "\nvon Zeile " + vonZeile.ToString() + "\nbis Zeile " + bisZeile.ToString()
                                            + "\nnach Arbeitsblatt " + Worksheet_nach.Name
                                            + "\nin Bereich A" + inZeile.ToString() + ",Type.Missing"
                                            + "\n\n----------------------------------------------\n" + ex);
                xlsdat.Applikation.Visible = true;
                return null;

            }

            xlsNavi xlsdat_vonZelle = new xlsNavi("A" + inZeile.ToString());

            // Last pasted row: inZeile + count - 1.
            int vorEndZelle = inZeile + Bereichsbreite - 1;

            Worksheet_nach.Range["A" + (vorEndZelle - 1).ToString()
                                           , Type.Missing].Select();
            return new xlsNavi("A" + vorEndZelle.ToString());
        }

        /// <summary>
        /// Copies one template row through the clipboard to row inZeile, then merges columns
        /// BS_vonSpalte to BS_bisSpalte on that row with justified, top-aligned text. It returns a
        /// cursor on the pasted row itself, unlike KopiereBlock, or null when the copy or paste
        /// fails.
        /// </summary>
        internal static xlsNavi KopiereBlocksatz(Excel.Worksheet Worksheet_von, int ausZeile, Excel.Worksheet Worksheet_nach
                                                  , int inZeile, SYVELIO.ExcelDatei xlsdat
                                                  , string BS_vonSpalte, string BS_bisSpalte)
        {
            try
            {
                //wird nachfolgend gecopied
                Worksheet_von.Select(Type.Missing);
                Excel.Range xlr = Worksheet_von.Range["A" + ausZeile.ToString(), Type.Missing];

                xlr.EntireRow.Select();

                xlr.EntireRow.Font.Color = Color.Black;
                xlr.EntireRow.Copy(Type.Missing);
            }

            catch (Exception ex)
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler in KopiereBlocksatz \n" + "beim Kopieren des Bereichs \naus Zeile A" + ausZeile.ToString()
                                        + "\nvon Arbeitsblatt " + Worksheet_von.Name
                                            + "\r\n----------------------------------------------\n" + ex);
                xlsdat.Applikation.Visible = true;
                return null;
            }

            //hier wartet er erst einmal
            System.Threading.Thread.Sleep(100);

            Excel.Range xlr_zielBereich = null;
            try
            {
                Worksheet_nach.Select(Type.Missing);

                xlr_zielBereich = Worksheet_nach.Range["A" + inZeile.ToString(), Type.Missing];
                //eine Zelle angeben sonst wird Zwischenablageinhalt
                //Zellenweise eingetragen
                xlr_zielBereich.Select();
                xlr_zielBereich.PasteSpecial(Excel.XlPasteType.xlPasteAll, Excel.XlPasteSpecialOperation.xlPasteSpecialOperationNone,
                                                false, false);   //olePaste
            }

            catch (Exception ex)
            {
                // After the message, the paste is tried once more with 500 ms pauses around the
                // select; the method returns null whether or not that second paste works.
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Einfügen in\nKopiereBlocksatz \n" + "von Arbeitsblatt " + Worksheet_von.Name
                                            + "\nvon Zeile " + ausZeile.ToString() + "\nnach Arbeitsblatt " + Worksheet_nach.Name
                                            + "\nin Bereich A" + inZeile.ToString() + ",Type.Missing"
                                            + "\n\n----------------------------------------------\n" + ex);

                System.Threading.Thread.Sleep(500);
                xlr_zielBereich.Select();
                System.Threading.Thread.Sleep(500);

                xlr_zielBereich.PasteSpecial(Excel.XlPasteType.xlPasteAll, Excel.XlPasteSpecialOperation.xlPasteSpecialOperationNone,
                                                      false, false);   //olePaste

                xlsdat.Applikation.Visible = true;
                return null;
            }
            //Formatierung Blocksatz
            try
            {
                // Only the target row is merged, from the first to the last given column, so the
                // pasted text spans that width as one justified cell.
                xlr_zielBereich = Worksheet_nach.Range[BS_vonSpalte + inZeile.ToString(),
                                                     BS_bisSpalte + inZeile.ToString()];
                xlr_zielBereich.HorizontalAlignment = Excel.XlHAlign.xlHAlignJustify;
                xlr_zielBereich.VerticalAlignment = Excel.XlVAlign.xlVAlignTop;
                xlr_zielBereich.Select();
                xlr_zielBereich.Merge(Type.Missing);

            }
            catch
            {
                //Alle restlichen Zeilen haben einen Einzug. 
                xlr_zielBereich = Worksheet_nach.Range[BS_vonSpalte + inZeile.ToString(),
                                                     BS_bisSpalte + inZeile.ToString()];
                xlr_zielBereich.HorizontalAlignment = Excel.XlHAlign.xlHAlignJustify;
                xlr_zielBereich.VerticalAlignment = Excel.XlVAlign.xlVAlignTop;
                xlr_zielBereich.Select();
                xlr_zielBereich.Merge(Type.Missing);
                return new xlsNavi("A" + inZeile.ToString());
            }

            // Both successful paths return the same cursor at column A of the pasted row.
            return new xlsNavi("A" + inZeile.ToString());
        }
    }
}
