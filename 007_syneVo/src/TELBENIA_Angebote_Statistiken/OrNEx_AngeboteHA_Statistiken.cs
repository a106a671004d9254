/*
 * Builds a monthly Excel statistic of projects in three categories, split by trade. It derives the
 * month's first and last day from Monat, initialises three statistic objects per trade, and loads
 * one project list per category through Projekte. Each project is then sorted into the trade lists
 * according to its Spartenkombi and Sparte_Fernwärme values. Each trade's lists are counted per
 * municipality or per area code into the parallel Gruppen and Werte lists, depending on the
 * grouping set in the trade's offer statistic. Finally the Excel helper creates all sheets from
 * templates, writes the values and pie charts, and makes Excel visible.
 */
using System;
using System.Linq;
using Microsoft.Office.Interop.Excel;

namespace TELBENIA_Angebote_Statistiken
{
    public class OrNEx_AngeboteHA_Statistiken
    {
        /// <summary>
        /// Builds the monthly statistics workbook for offers, orders and completions per branch and
        /// then shows it in Excel. Monat is a month number as text, for example "3" or "03".
        /// Returns false as soon as any of the three project queries fails or the workbook cannot be
        /// created.
        /// </summary>
        public bool ExportiereStatistik(string Monat, string oracle_Datenbank)
        {
            // The wait cursor is set back to the default only at the end of the successful path.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            #region '------------------------------- Datenbankzugriffe initialisieren

            // Documentation database that supplies the Oracle connection string registered under
            // oracle_Datenbank.
            string dokuDatenbank = "LORBEVEL";

            // Fixed client name passed to every statistic's Initalisiere.
            string _auftraggeber = "Stadtwerke Mellenor";

            // A Monat later than the current month is taken from the previous year. For example,
            // Monat "11" while the current month is 5 selects last year, and Monat "3" selects
            // this year. Convert.ToInt16 throws FormatException on non-numeric text.
            DateTime _monatsEnde = DateTime.Now;
            int _jahr = _monatsEnde.Year;
            if (Convert.ToInt16(Monat) > _monatsEnde.Month)
            {
                _jahr = _monatsEnde.Year - 1;
            }
            // _gueltigBis holds the month's first day and _BeDatumVon its last day, both as
            // day.month.year text with Monat copied as given. For Monat "03" they are 01.03.<year>
            // and 31.03.<year>; for "3" the month part is a single digit. DaysInMonth accounts for
            // leap years, so February gives 28 or 29.
            string _gueltigBis = "01." + Monat + "." + _jahr.ToString();
            int _MonatTage = System.DateTime.DaysInMonth(_jahr, Convert.ToInt32(Monat));
            string _BeDatumVon = _MonatTage + "." + Monat + "." + _jahr.ToString();

            // Each caption serves as the title handed to its statistic and as the category
            // selector passed to dbHoleProjekte. Only the instance name for Fertigstellung differs
            // from its caption.
            string _BCaption_Angebote = "Angebote";
            string _Instanz_Angebote = "Angebote";
            string _BCaption_Auftrag = "Aufträge";
            string _Instanz_Auftrag = "Aufträge";
            string _BCaption_Fertigstellung = "Fertigstellung";
            string _Instanz_Fertigst = "Fertigst";

            // The same three cell-anchor objects (A6, B6 and E6) are passed to every statistic of
            // every trade.
            SYVELIO.xlsZellnavi Tabellebeginn_Zelle = new SYVELIO.xlsZellnavi();
            Tabellebeginn_Zelle.Zelle = "A6";

            SYVELIO.xlsZellnavi Datumbeginn_Zelle = new SYVELIO.xlsZellnavi();
            Datumbeginn_Zelle.Zelle = "B6";

            SYVELIO.xlsZellnavi Datum_Zelle = new SYVELIO.xlsZellnavi();
            Datum_Zelle.Zelle = "E6";

            DateTime tmpDateTime = DateTime.Now;
            // This date uses the current year rather than _jahr, which has no effect because only
            // the month abbreviation in the current culture is taken from it.
            tmpDateTime = new DateTime(tmpDateTime.Year, Convert.ToInt32(Monat), 1);
            string _monatsname = tmpDateTime.ToString("MMM", System.Globalization.CultureInfo.CurrentCulture);

            // Gewerksliste must contain the keys Gas, Wasser, Strom and Fernwärme, because the
            // sorting loops below index them directly.
            Gewerke _Gewerke = new Gewerke();

            // Each trade's offer, order and Fertigstellung statistic is initialised with the same
            // anchors, the labels Anzahl and Filterbedingungen, and the chosen year, before any
            // values are added.
            foreach (Gewerk _Gewerk in _Gewerke.Gewerksliste.Values)
            {
                _Gewerk.Statistik_Angebote.Initalisiere(_Instanz_Angebote, _auftraggeber, _BCaption_Angebote, Tabellebeginn_Zelle, Datumbeginn_Zelle, Datum_Zelle, "Anzahl", "Filterbedingungen", _jahr);

                _Gewerk.Statistik_Aufträge.Initalisiere(_Instanz_Auftrag, _auftraggeber, _BCaption_Auftrag, Tabellebeginn_Zelle, Datumbeginn_Zelle, Datum_Zelle, "Anzahl", "Filterbedingungen", _jahr);

                _Gewerk.Statistik_Fertigstellung.Initalisiere(_Instanz_Fertigst, _auftraggeber, _BCaption_Fertigstellung, Tabellebeginn_Zelle, Datumbeginn_Zelle, Datum_Zelle, "Anzahl", "Filterbedingungen", _jahr);
            }

            // The connection string is read by name from the documentation database and used here
            // without a status check.
            SYVELIO.Datenbankfunktionen.mdb udv_conn = new SYVELIO.Datenbankfunktionen.mdb(dokuDatenbank);
            SYVELIO.Datenbankfunktionen.Orcl oracle_conn = new SYVELIO.Datenbankfunktionen.Orcl(udv_conn.HoleVerbindungsstring(oracle_Datenbank));

            // One Projekte instance per category, so each dbHoleProjekte call fills its own
            // Projektliste.
            Projekte _Pr1 = new Projekte(oracle_conn, udv_conn);
            Projekte _Pr2 = new Projekte(oracle_conn, udv_conn);
            Projekte _Pr3 = new Projekte(oracle_conn, udv_conn);

            //Datensätze aus der Datenbank holen.
            // - Angebot
            if (!_Pr1.dbHoleProjekte(_BCaption_Angebote, _gueltigBis, _BeDatumVon)) return false;
            // - Auftrag
            if (!_Pr2.dbHoleProjekte(_BCaption_Auftrag, _gueltigBis, _BeDatumVon)) return false;
            // - Fertigstellung
            if (!_Pr3.dbHoleProjekte(_BCaption_Fertigstellung, _gueltigBis, _BeDatumVon)) return false;

            //Datensätze nach Gewerk aufteilen
            foreach (Hausanschlussangebote.Projekt Pr in _Pr1.Projektliste)
            {
                // A project counts as an offer only if Datum_Angebot is neither null nor the text
                // 0. It is added to every trade whose name appears in Spartenkombi, so a
                // combination naming Gas and Wasser adds it to both lists, and trade totals can
                // exceed the number of projects. Fernwärme is chosen instead by a 1 inside
                // Sparte_Fernwärme.
                if (Pr.Datum_Angebot != null)
                {
                    if (Pr.Datum_Angebot != "0")
                    {
                        if (Pr.Spartenkombi.Contains("Gas"))
                        {
                            _Gewerke.Gewerksliste["Gas"].Projekte_Angebot.Add(Pr);
                        }
                        if (Pr.Spartenkombi.Contains("Wasser"))
                        {
                            _Gewerke.Gewerksliste["Wasser"].Projekte_Angebot.Add(Pr);
                        }
                        if (Pr.Spartenkombi.Contains("Strom"))
                        {
                            _Gewerke.Gewerksliste["Strom"].Projekte_Angebot.Add(Pr);
                        }
                        if (Pr.Sparte_Fernwärme.Contains("1"))
                        {
                            _Gewerke.Gewerksliste["Fernwärme"].Projekte_Angebot.Add(Pr);
                        }
                    }
                }
            }

            // Same sorting for orders, gated on Datum_Auftrag and filling Projekte_Auftrag.
            foreach (Hausanschlussangebote.Projekt Pr in _Pr2.Projektliste)
            {
                if (Pr.Datum_Auftrag != null)
                {
                    if (Pr.Datum_Auftrag != "0")
                    {
                        if (Pr.Spartenkombi.Contains("Gas"))
                        {
                            _Gewerke.Gewerksliste["Gas"].Projekte_Auftrag.Add(Pr);
                        }
                        if (Pr.Spartenkombi.Contains("Wasser"))
                        {
                            _Gewerke.Gewerksliste["Wasser"].Projekte_Auftrag.Add(Pr);
                        }
                        if (Pr.Spartenkombi.Contains("Strom"))
                        {
                            _Gewerke.Gewerksliste["Strom"].Projekte_Auftrag.Add(Pr);
                        }
                        if (Pr.Sparte_Fernwärme.Contains("1"))
                        {
                            _Gewerke.Gewerksliste["Fernwärme"].Projekte_Auftrag.Add(Pr);
                        }
                    }
                }
            }

            // Same sorting for completions, gated on Datum_Fertigstellung and filling
            // Projekte_Fertiggestellt.
            foreach (Hausanschlussangebote.Projekt Pr in _Pr3.Projektliste)
            {
                if (Pr.Datum_Fertigstellung != null)
                {
                    if (Pr.Datum_Fertigstellung != "0")
                    {
                        if (Pr.Spartenkombi.Contains("Gas"))
                        {
                            _Gewerke.Gewerksliste["Gas"].Projekte_Fertiggestellt.Add(Pr);
                        }
                        if (Pr.Spartenkombi.Contains("Wasser"))
                        {
                            _Gewerke.Gewerksliste["Wasser"].Projekte_Fertiggestellt.Add(Pr);
                        }
                        if (Pr.Spartenkombi.Contains("Strom"))
                        {
                            _Gewerke.Gewerksliste["Strom"].Projekte_Fertiggestellt.Add(Pr);
                        }
                        if (Pr.Sparte_Fernwärme.Contains("1"))
                        {
                            _Gewerke.Gewerksliste["Fernwärme"].Projekte_Fertiggestellt.Add(Pr);
                        }
                    }
                }
            }

            //Werte je Gewerk berechnen
            foreach (Gewerk _Gewerk in _Gewerke.Gewerksliste.Values)
            {
                // The grouping is read from the offer statistic only and applied to all three
                // categories of the trade; any value other than Ort or Gebiet adds no groups. The
                // Gewerksliste lookup by _Gewerk.Name relies on each dictionary key equalling its
                // trade's Name.
                if (_Gewerk.Statistik_Angebote.Spaltenüberschrift_Gruppierung == "Ort")
                {
                    // Angebote
                    foreach (var item in _Gewerke.Gewerksliste[_Gewerk.Name].Projekte_Angebot.GroupBy(x => new { x.Gemeinde })
                    .Select(group => new
                    {
                        Gemeinde = group.Key,
                        Anzahl = group.Sum(x => 1)
                    }))
                    {
                        // Gruppen and Werte grow in step, so index i of one matches index i of the
                        // other. Groups come in order of first appearance: offers in A, B, A give
                        // Gruppen A, B and Werte "2", "1". Sum(x => 1) is the group size, and the
                        // anonymous key is unwrapped through .Gemeinde.
                        _Gewerk.Statistik_Angebote.Gruppen.Add(item.Gemeinde.Gemeinde);
                        _Gewerk.Statistik_Angebote.Werte.Add(item.Anzahl.ToString());
                    }

                    //Aufträge
                    foreach (var item in _Gewerke.Gewerksliste[_Gewerk.Name].Projekte_Auftrag.GroupBy(x => new { x.Gemeinde })
                                .Select(group => new
                                {
                                    Gemeinde = group.Key,
                                    Anzahl = group.Sum(x => 1)
                                }))
                    {
                        _Gewerk.Statistik_Aufträge.Gruppen.Add(item.Gemeinde.Gemeinde);
                        _Gewerk.Statistik_Aufträge.Werte.Add(item.Anzahl.ToString());
                    }

                    //fertiggestellte letzter Monat:
                    foreach (var item in _Gewerke.Gewerksliste[_Gewerk.Name].Projekte_Fertiggestellt.GroupBy(x => new { x.Gemeinde })
                                .Select(group => new
                                {
                                    Gemeinde = group.Key,
                                    Anzahl = group.Sum(x => 1)
                                }))
                    {
                        _Gewerk.Statistik_Fertigstellung.Gruppen.Add(item.Gemeinde.Gemeinde);
                        _Gewerk.Statistik_Fertigstellung.Werte.Add(item.Anzahl.ToString());
                    }
                }
                else if (_Gewerk.Statistik_Angebote.Spaltenüberschrift_Gruppierung == "Gebiet")
                {
                    // Angebote
                    foreach (var item in _Gewerke.Gewerksliste[_Gewerk.Name].Projekte_Angebot.GroupBy(x => new { x.Gebietskennziffer })
                    .Select(group => new
                    {
                        Gebietskennziffer = group.Key,
                        Anzahl = group.Sum(x => 1)
                    }))
                    {
                        // Same index pairing by area code; the anonymous key is unwrapped through
                        // .Gebietskennziffer.
                        _Gewerk.Statistik_Angebote.Gruppen.Add(item.Gebietskennziffer.Gebietskennziffer);
                        _Gewerk.Statistik_Angebote.Werte.Add(item.Anzahl.ToString());
                    }

                    //Aufträge
                    foreach (var item in _Gewerke.Gewerksliste[_Gewerk.Name].Projekte_Auftrag.GroupBy(x => new { x.Gebietskennziffer })
                                .Select(group => new
                                {
                                    Gebietskennziffer = group.Key,
                                    Anzahl = group.Sum(x => 1)
                                }))
                    {
                        _Gewerk.Statistik_Aufträge.Gruppen.Add(item.Gebietskennziffer.Gebietskennziffer);
                        _Gewerk.Statistik_Aufträge.Werte.Add(item.Anzahl.ToString());
                    }

                    //fertiggestellte letzter Monat:
                    foreach (var item in _Gewerke.Gewerksliste[_Gewerk.Name].Projekte_Fertiggestellt.GroupBy(x => new { x.Gebietskennziffer })
                                .Select(group => new
                                {
                                    Gebietskennziffer = group.Key,
                                    Anzahl = group.Sum(x => 1)
                                }))
                    {
                        _Gewerk.Statistik_Fertigstellung.Gruppen.Add(item.Gebietskennziffer.Gebietskennziffer);
                        _Gewerk.Statistik_Fertigstellung.Werte.Add(item.Anzahl.ToString());
                    }
                }

            }
            #endregion '------------------------------------------------------------------

            #region ' ---------------------------------------------------Excel
            // The workbook is created in the temp folder as
            // Statistik_Angebote_<Monat>_<year>.xlsx, with Monat inserted exactly as given.
            string neuteDatei = System.IO.Path.GetTempPath() + "Statistik_Angebote_" + Monat + "_" + _jahr.ToString() + ".xlsx";
            Excelzeug _excel = new Excelzeug();
            //erst alle Tabellen (Arbeitsblätter) in der xlsx-Datei anlegen!
            Microsoft.Office.Interop.Excel.Application ExcelApp = _excel.xlsNeueExcelDatei(neuteDatei);
            // A null application means the workbook could not be created.
            if (ExcelApp == null) return false;

            foreach (Gewerk _Gewerk in _Gewerke.Gewerksliste.Values.Reverse())
            {
                //Vorlage ausfüllen
                _excel.ExcelStatVorlage(_Gewerk, _Gewerk.Statistik_Angebote, _monatsname);
                // Sheets for all trades are laid out from templates, in reverse order of
                // Gewerksliste, before any values are written.
                _excel.ExcelStatVorlage(_Gewerk, _Gewerk.Statistik_Aufträge, _monatsname);
                _excel.ExcelStatVorlage(_Gewerk, _Gewerk.Statistik_Fertigstellung, _monatsname);
            }

            //und dann ausfüllen...
            foreach (Gewerk _Gewerk in _Gewerke.Gewerksliste.Values)
            {
                //Excel-Datei aktualisieren
                _excel.ExcelStatWerteSchreiben(_Gewerk, _Gewerk.Statistik_Angebote, _gueltigBis, _BeDatumVon);
                _excel.ExcelStatWerteSchreiben(_Gewerk, _Gewerk.Statistik_Aufträge, _gueltigBis, _BeDatumVon);
                _excel.ExcelStatWerteSchreiben(_Gewerk, _Gewerk.Statistik_Fertigstellung, _gueltigBis, _BeDatumVon);

                // Pie charts are added only after all three value writes for the trade, which also
                // pass the first and last day of the month.
                _excel.ExcelStatTortendiagramm(_Gewerk, _Gewerk.Statistik_Angebote);
                _excel.ExcelStatTortendiagramm(_Gewerk, _Gewerk.Statistik_Aufträge);
                _excel.ExcelStatTortendiagramm(_Gewerk, _Gewerk.Statistik_Fertigstellung);
            }

            // Excel sichtbar machen
            ExcelApp.Visible = true;
            #endregion ---------------------------------------------------Excel

            // The Oracle connection is closed only here, after the workbook has been filled.
            oracle_conn.VerbSchliessen();
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            return true;
        }
    }
}
