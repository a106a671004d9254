/*
 * Builds mailing output for one survey record in one of three forms: a merged PDF of per-addressee
 * letters with a return form and a privacy page, an Excel sheet with one questionnaire block per
 * addressee, or an Excel list with one row per addressee. Exportiere is the entry point. It opens
 * the mdb parameter store and the Oracle connection whose connection string comes from that store,
 * then loads the survey row into SBriefT and the addressee rows into AdressatenT through the
 * nested Oracle class. It then calls the builder chosen by typ and closes both connections. The
 * builders share those tables, the date in dt, the worksheet in xlws and the write cursor
 * schreibzelle, so they only work after Exportiere has filled the tables.
 */
namespace PrjDALRARIX
{
    using Seiten;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows.Forms;
    using Excel = Microsoft.Office.Interop.Excel;
    using SYVELIO;
    using System.Data;
    using System.Data.OleDb;
    using System.IO;

    /// <summary>
    /// One instance serves one export run; Exportiere and each builder overwrite the shared fields
    /// below.
    /// </summary>
    public class OrNEx_Serienbriefe
    {


        /// <summary>
        /// Scratch range that is reassigned before every cell write, so it always holds the cell
        /// written last.
        /// </summary>
        private Excel.Range xlra;

        /// <summary>
        /// Source block when template rows are duplicated; the builders set it to whole rows before
        /// copying.
        /// </summary>
        private Excel.Range range_von;

        /// <summary>
        /// Target of each block copy; it is recomputed for every addressee.
        /// </summary>
        private Excel.Range range_nach;

        /// <summary>
        /// Addressee rows loaded by dbHoleAdressaten and keyed by ID_PERSON.
        /// STRASSE/HNR/PLZ/GEMEINDE hold the contact address, and the Geb_* and Flst* columns hold
        /// the building or parcel the survey is about.
        /// </summary>
        private DataTable AdressatenT;

        /// <summary>
        /// Survey data from dbHoleBefragung; only Rows[0] is read, since the query filters on a
        /// single ID_SERIENBRIEF.
        /// </summary>
        private DataTable SBriefT;

        /// <summary>
        /// Captured once when the instance is created, so every date printed during one run is the
        /// same.
        /// </summary>
        private DateTime dt = DateTime.Now;

        private Excel.Worksheet xlws;

        private SYVELIO.Datenbankfunktionen.mdb _mdb;

        private SYVELIO.Datenbankfunktionen.Orcl _orcl;

        /// <summary>
        /// Shared write cursor; each builder sets a start cell before using it, because a previous
        /// builder may have left it anywhere.
        /// </summary>
        private SYVELIO.xlsZellnavi schreibzelle = new SYVELIO.xlsZellnavi();

        /// <summary>
        /// A relative path, so FileInfo resolves it against the current working directory; the
        /// trailing backslash lets file names be appended directly.
        /// </summary>
        private string Vorlagenpfad = "..\\..\\..\\Projekte\\LORBEVEL\\cvUDV\\Vorlagen\\DALRARIX_Waermeatlas\\DALRARIX_Befragungen\\";
        /// <summary>
        /// Signature images are looked up here as the clerk's name without spaces plus ".tif".
        /// </summary>
        private string Unterschriftenpfad = "..\\..\\..\\Projekte\\LORBEVEL\\cvUDV\\Vorlagen\\DALRARIX_Waermeatlas\\Unterschriften\\";

        /// <summary>
        /// typ 1 builds the letter PDF, 2 the questionnaire sheet, 3 the survey list. The method
        /// returns false after a validation or load failure, otherwise the builder's result. Any
        /// other typ loads the data and returns true without producing output.
        /// </summary>
        public bool Exportiere(string oracle_Datenbank, int typ, int serienbrief_id)
        {
            Cursor.Current = Cursors.WaitCursor;

            bool result = true;

            string parAllgSchluessel = "LORBEVEL";

            OrNEx_Serienbriefe.Oracle oracle = new OrNEx_Serienbriefe.Oracle();

            try
            {

                // Removes a leftover text file from an earlier run; any error, such as a locked
                // file, is swallowed so the export still proceeds.
                System.IO.File.Delete(System.IO.Path.GetTempPath() + "\\DALRARIX_Serienbriefe.txt");
            }

            catch { }

            // The mdb store must exist first because the Oracle connection string is looked up in
            // it by the database name passed in.
            this._mdb = new SYVELIO.Datenbankfunktionen.mdb(parAllgSchluessel);
            this._orcl = new SYVELIO.Datenbankfunktionen.Orcl(this._mdb.HoleVerbindungsstring(oracle_Datenbank));

            Hausanschlussangebote.Adresse_Angebote_neu adressenSchreiber = new Hausanschlussangebote.Adresse_Angebote_neu();

            try
            {

                // These two queries cache the SQL text that dbHoleBefragung and dbHoleAdressaten
                // later read from _mdb.AbfragenDict under the keys "Tabellen" and "Adressen", so
                // they must run before those calls.
                this._mdb.Abfrage("Tabellen", "SELECT * FROM T_Sachdaten_Tabellen WHERE Id LIKE 'Gas > DALRARIX > Befragungen%'", "Id");
                this._mdb.Abfrage("Adressen", "SELECT * FROM T_Allgemeine_Parameter WHERE NAME = 'DALRARIX > Angebote HA > Befragungen > Adressen'", "NAME");

                this.SBriefT = oracle.dbHoleBefragung(serienbrief_id, this._orcl, this._mdb);

                List<string> Pflichtfelder_leer = new List<string>();

                // Only the letter needs these fields. Each empty one adds a line to the message;
                // for example, empty BEARBEITER and VORLAGE produce a message listing two items.
                if (typ == 1)
                {

                    if (SYVELIO.Allgemein.NVL(this.SBriefT.Rows[0]["RUECKMELDEFRIST"].ToString()) == "") Pflichtfelder_leer.Add("\r\n - Rückmeldefrist");
                    if (SYVELIO.Allgemein.NVL(this.SBriefT.Rows[0]["BEARBEITER"].ToString()) == "") Pflichtfelder_leer.Add("\r\n - Bearbeiter");
                    if (SYVELIO.Allgemein.NVL(this.SBriefT.Rows[0]["SERIENBRIEF_ART"].ToString()) == "") Pflichtfelder_leer.Add("\r\n - Art der Befragung");
                    if (SYVELIO.Allgemein.NVL(this.SBriefT.Rows[0]["GEBIETSTYP"].ToString()) == "") Pflichtfelder_leer.Add("\r\n - Gebietstyp");
                    if (SYVELIO.Allgemein.NVL(this.SBriefT.Rows[0]["STRASSE_BAUPROJEKT"].ToString()) == "") Pflichtfelder_leer.Add("\r\n - Projekt-Straßenname");
                    if (SYVELIO.Allgemein.NVL(this.SBriefT.Rows[0]["VORLAGE"].ToString()) == "") Pflichtfelder_leer.Add("\r\n - Word-Vorlage");

                }

                // Any missing field stops the run before the addressees are loaded, and both
                // connections are closed.
                if (Pflichtfelder_leer.Count > 0)
                {
                    StringBuilder NochFelderLeer = new StringBuilder("Für das Erstellen der Briefe fehlen die folgenden Angaben: ");

                    foreach (string Feld in Pflichtfelder_leer)
                    {
                        NochFelderLeer.Append(Feld);
                    }
                    SYVELIO.MeldungsFenster.Zeigen(NochFelderLeer.ToString());
                    this._orcl.VerbSchliessen();
                    this._mdb.VerbSchliessen();
                    return false;
                }

                this.AdressatenT = oracle.dbHoleAdressaten(serienbrief_id, this._orcl, this._mdb);

                // With no addressees none of the three builders has anything to write, so every
                // typ stops here.
                if (this.AdressatenT.Rows.Count == 0)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Es konnten keine Adressen gefunden werden!\nBitte wählen Sie für jedes Flurstück oder Gebäude dieser Befragung\neine Kontaktadresse aus und\nstarten Sie die Funktion danach neu!");
                    this._mdb.connUDV.Close();
                    this._mdb.connUDV.Dispose();
                    this._orcl.connOra.Close();
                    this._orcl.connOra.Dispose();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Failures while loading, including an exception raised by the Rows[0] access
                // above when the survey row is missing, end here; the message carries the full
                // exception text.
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Lesen der Adressen oder beim Verbinden mit Oracle:\n\n" + ex);
                this._mdb.connUDV.Close();
                this._mdb.connUDV.Dispose();
                return false;
            }



            // The builders work only on SBriefT and AdressatenT, which are already loaded, so the
            // connections are closed only after the builder returns.
            if (typ == 1)
            {
                result = Serienbrief_erstellen();
            }
            else if (typ == 2)
            {
                result = Befragungsbögen_erstellen();
            }
            else if (typ == 3)
            {
                result = Befragungsliste_erstellen();
            }


            this._orcl.connOra.Close();
            this._orcl.connOra.Dispose();
            this._mdb.connUDV.Close();
            this._mdb.connUDV.Dispose();
            Cursor.Current = Cursors.Default;
            return result;



        }

        /// <summary>
        /// Duplicates the 56-row questionnaire block of the template once per addressee, then
        /// writes each addressee's data into its block at fixed row offsets. The workbook is left
        /// open and visible for the user.
        /// </summary>
        public bool Befragungsbögen_erstellen()
        {
            Application.UseWaitCursor = true;
            Vorlagenverwaltung vorlagenverwaltung = new Vorlagenverwaltung
            {
                Datei = new FileInfo(this.Vorlagenpfad + "Vorlage_Fragebogen.xlsx"),
            };

            SYVELIO.ExcelDatei vorlagenkopie = vorlagenverwaltung.datErstelleKopieUeberschreibeAlteDatei("DALRARIX_Befragungsbögen");
            if (!vorlagenkopie.Status)
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Erstellen der Vorlagenkopie für die Vor-Ort-Fragebögen\n");
                Application.UseWaitCursor = false;
                return false;
            }

            SYVELIO.ExcelDatei xlsxApp = new SYVELIO.ExcelDatei(vorlagenkopie.DateiInfo);

            if (!xlsxApp.OeffneXlDateiFormelnDeaktiviertKommaAlsDezimaltrennzeichen())
            {
                SYVELIO.MeldungsFenster.Zeigen("Öffnen von " + xlsxApp.DateiInfo.FullName + "nicht erfolgreich\nProgrammabbruch");
                Application.UseWaitCursor = false;
                return false;
            }

            // The template copy must contain a sheet named "Tabelle1".
            this.xlws = xlsxApp.Applikation.Worksheets["Tabelle1"];

            xlws.PageSetup.PaperSize = Excel.XlPaperSize.xlPaperA4;
            xlws.PageSetup.Zoom = 100;

            // Margins are in points: 42.52 is 1.5 cm, 28.35 is 1 cm, 14.17 is 0.5 cm and 36.85 is
            // 1.3 cm.
            xlws.PageSetup.LeftMargin = 42.51968d;
            xlws.PageSetup.RightMargin = 28.3464d;
            xlws.PageSetup.TopMargin = 14.17322d;
            xlws.PageSetup.BottomMargin = 14.17322d;
            xlws.PageSetup.HeaderMargin = 36.85039d;
            xlws.PageSetup.FooterMargin = 36.85039d;

            SYVELIO.xlsZellnavi zelle1 = new SYVELIO.xlsZellnavi();

            schreibzelle.Zelle = zelle1.Zelle;

            // Height of one questionnaire block; every row offset written below is added to ialle
            // * 56.
            int Zeilenabstand = 56;

            SYVELIO.AdresseT vpa = new SYVELIO.AdresseT();

            int ialle = 0;

            int zeile_von = 1;

            int zelle_neu = 0;

            SYVELIO.xlsZellnavi zelle21 = new SYVELIO.xlsZellnavi("A1");
            SYVELIO.xlsZellnavi zelle22 = new SYVELIO.xlsZellnavi("A" + Zeilenabstand);

            // The source is the entire rows 1 to 56, so formatting and every column of the block
            // are copied.
            this.range_von = xlws.Range[zelle21.Zelle, zelle22.Zelle];
            this.range_von = range_von.EntireRow;

            this.range_von.Select();

            // Addressee n (counted from 0) gets the block at row 1 + n * 56, i.e. rows 1, 57, 113
            // and so on. The first copy pastes the block onto itself, so the template becomes the
            // first questionnaire.
            foreach (DataRow item in AdressatenT.Rows)
            {
                zeile_von = (1 + (ialle * Zeilenabstand));
                SYVELIO.xlsZellnavi zelle31 = new SYVELIO.xlsZellnavi("A" + zeile_von);
                this.range_nach = xlws.Range[zelle31.Zelle];


                this.range_von.Copy(range_nach);

                ialle++;
            }





            ialle = 0;

            // Second pass over the same row order, so each addressee lands in the block copied for
            // it above. For the third addressee (ialle 2) the offset is 112, so the name goes to
            // B116 and the phone number to row 123.
            foreach (DataRow item in AdressatenT.Rows)
            {
                zelle_neu = (ialle * Zeilenabstand);

                vpa.Adressat = item;

                schreibzelle.Zelle = "B4";
                schreibzelle.gehexZeilenweiter(ialle * Zeilenabstand);
                SchreibeDasDahin(schreibzelle.Zelle, vpa.BildeNamenOderFirma());

                // A Geb_Strasse containing "Flst." means the object has only a parcel designation,
                // so that text goes to row 9 alone. Otherwise the street goes to row 6 and the
                // parcel line to row 9, with blank padding where the parcel number or Gemarkung is
                // missing so the form keeps room to write by hand.
                if (!vpa.Adressat["Geb_Strasse"].ToString().Contains("Flst."))
                {
                    schreibzelle.geheZuZeilex(6 + zelle_neu);
                    SchreibeDasDahin(schreibzelle.Zelle, vpa.Adressat["Geb_Strasse"] + " " + vpa.Adressat["Geb_HNr"] + "," + vpa.Adressat["Geb_Gemeinde"]);

                    schreibzelle.geheZuZeilex(9 + zelle_neu);
                    SchreibeDasDahin(schreibzelle.Zelle, "Flst. " + SYVELIO.Allgemein.NVL(vpa.Adressat["FLSTNR_ZU_GEBAEUDE"].ToString(), "          ") + ", Gemarkung " + SYVELIO.Allgemein.NVL(vpa.Adressat["FLSTGEMARKUNG_ZU_GEBAEUDE"].ToString(), "                             ") + ", " + vpa.Adressat["FLSTGEMEINDE_ZU_GEBAEUDE"]);

                }
                else
                {
                    schreibzelle.geheZuZeilex(9 + zelle_neu);
                    SchreibeDasDahin(schreibzelle.Zelle, vpa.Adressat["Geb_Strasse"] + " " + vpa.Adressat["Geb_HNr"] + "," + vpa.Adressat["Geb_Gemeinde"]);

                }

                schreibzelle.geheZuZeilex(11 + zelle_neu);
                // The leading apostrophe makes Excel store the value as text, so phone numbers
                // keep leading zeros and are not turned into numbers; the same applies to area and
                // year values below.
                SchreibeDasDahin(schreibzelle.Zelle, "'" + vpa.Adressat["TEL1"]);

                schreibzelle.geheZuZeilex(13 + zelle_neu);
                SchreibeDasDahin(schreibzelle.Zelle, vpa.Adressat["EMAIL1"].ToString());

                schreibzelle.geheZuZeilex(17 + zelle_neu);
                SchreibeDasDahin(schreibzelle.Zelle, vpa.Adressat["HEIZ_HEIZUNGSART"].ToString());

                schreibzelle.geheZuZeilex(19 + zelle_neu);

                // "1" puts the X in the current column and "0" puts it in column E; any other
                // value, empty included, leaves both boxes blank.
                switch (vpa.Adressat["GEB_KELLER"].ToString())
                {
                    case "1"://ja
                        SchreibeDasDahin(schreibzelle.Zelle, "X");
                        break;
                    case "0"://nein
                        schreibzelle.geheZuSpaltex("E");
                        SchreibeDasDahin(schreibzelle.Zelle, "X");
                        break;
                }

                // The cursor is reset to a full cell address rather than only a row, because the
                // "0" basement case leaves it in column E.
                schreibzelle.Zelle = "B21";
                schreibzelle.gehexZeilenweiter(zelle_neu);
                SchreibeDasDahin(schreibzelle.Zelle, "'" + vpa.Adressat["GEB_FLAECHE"]);

                schreibzelle.geheZuZeilex(27 + zelle_neu);
                SchreibeDasDahin(schreibzelle.Zelle, vpa.Adressat["STRASSE"] + " " + vpa.Adressat["HNR"] + "," + vpa.Adressat["PLZ"] + " " + vpa.Adressat["GEMEINDE"]);

                schreibzelle.geheZuZeilex(32 + zelle_neu);
                SchreibeDasDahin(schreibzelle.Zelle, "'" + vpa.Adressat["GEB_BAUJAHR"]);

                schreibzelle.geheZuZeilex(34 + zelle_neu);
                SchreibeDasDahin(schreibzelle.Zelle, "'" + vpa.Adressat["HEIZ_BAUJAHR"]);

                schreibzelle.geheZuZeilex(36 + zelle_neu);
                SchreibeDasDahin(schreibzelle.Zelle, vpa.Adressat["HEIZ_ENERGIEART"].ToString());

                schreibzelle.geheZuZeilex(38 + zelle_neu);
                SchreibeDasDahin(schreibzelle.Zelle, vpa.Adressat["HEIZ_VERBRAUCH"].ToString());

                schreibzelle.geheZuZeilex(42 + zelle_neu);

                // "1" writes "ja" and "0" writes "nein"; any other value leaves the cell empty.
                switch (vpa.Adressat["EEWAERMEG_BW_ERFUELLT"].ToString())
                {
                    case "1"://ja
                        SchreibeDasDahin(schreibzelle.Zelle, "ja");
                        break;
                    case "0"://nein
                        SchreibeDasDahin(schreibzelle.Zelle, "nein");
                        break;

                }

                ialle++;
            }
            Application.UseWaitCursor = false;
            // Nothing is saved here; the user sees the filled copy of the template.
            xlsxApp.Applikation.Visible = true;

            return true;
        }





        /// <summary>
        /// Fills a list template with one row per addressee starting at row 8, plus a date on row 3
        /// and a municipality line on row 6. The workbook is left open and visible.
        /// </summary>
        public bool Befragungsliste_erstellen()
        {
            Application.UseWaitCursor = true;
            Vorlagenverwaltung vorlagenverwaltung = new Vorlagenverwaltung
            {
                Datei = new FileInfo(this.Vorlagenpfad + "Vorlage_Befragungsliste.xlsx"),
            };

            SYVELIO.ExcelDatei vorlagenkopie = vorlagenverwaltung.datErstelleKopieUeberschreibeAlteDatei("DALRARIX_Befragungsliste");
            if (!vorlagenkopie.Status)
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Erstellen der Vorlagenkopie\n");
                Application.UseWaitCursor = false;
                return false;
            }

            SYVELIO.ExcelDatei xlsxApp = new SYVELIO.ExcelDatei(vorlagenkopie.DateiInfo);

            if (!xlsxApp.OeffneXlDateiFormelnDeaktiviertKommaAlsDezimaltrennzeichen())
            {
                SYVELIO.MeldungsFenster.Zeigen("Öffnen von " + xlsxApp.DateiInfo.FullName + "nicht erfolgreich\nProgrammabbruch");

                // The workbook is closed when opening fails, before the method gives up.
                xlsxApp.Arbeitsbuch.Close();
                Application.UseWaitCursor = false;
                return false;
            }



            this.xlws = xlsxApp.Applikation.Worksheets["Tabelle1"];

            xlws.PageSetup.PaperSize = Excel.XlPaperSize.xlPaperA4;
            xlws.PageSetup.Zoom = 100;


            SYVELIO.xlsZellnavi zelle1 = new SYVELIO.xlsZellnavi("A8");

            schreibzelle.Zelle = zelle1.Zelle;

            SYVELIO.AdresseT vpa = new SYVELIO.AdresseT();

            string Adresse = "";

            SYVELIO.Allgemein.SindWirBeiSYVELIO();

            SYVELIO.xlsZellnavi zelle31 = new SYVELIO.xlsZellnavi("A8");
            SYVELIO.xlsZellnavi zelle32 = new SYVELIO.xlsZellnavi("A9");

            int ialle;

            // Copies template row 8 into rows 9, 10 and so on. Starting at 1 yields Count - 1
            // copies, so together with row 8 there is one formatted row per addressee; four
            // addressees give copies in rows 9, 10 and 11, and a single addressee gives none.
            for (ialle = 1; ialle < AdressatenT.Rows.Count; ialle++)
            {
                this.xlra = xlws.Range[schreibzelle.Zelle];
                this.range_nach = xlws.Range[zelle32.Zelle];
                this.range_von = xlws.Range[zelle31.Zelle];

                this.range_von = range_von.EntireRow;

                this.range_von.Select();
                this.range_von.Copy(range_nach);


                this.range_nach.Select();

                zelle32.gehexZeilenweiter(1);

            }


            //erstelle Überschrift
            schreibzelle.Zelle = "A3";
            this.xlra = xlws.Range[schreibzelle.Zelle];
            // Day and month are written without leading zeros, in day.month.year order.
            xlra.FormulaR1C1 = "Datum: " + dt.Day + "." + dt.Month + "." + dt.Year;


            schreibzelle.Zelle = "A6";


            // Collects the distinct, non-empty Gemarkung names from both the building's parcel
            // column and the parcel column, in first-seen order, for the comma-separated header.
            List<string> list_GKFlst = new List<string> { };

            foreach (DataRow item in AdressatenT.Rows)
            {
                if (!list_GKFlst.Contains(item["FLSTGEMARKUNG_ZU_GEBAEUDE"].ToString()) && (item["FLSTGEMARKUNG_ZU_GEBAEUDE"].ToString() != ""))
                {
                    list_GKFlst.Add(item["FLSTGEMARKUNG_ZU_GEBAEUDE"].ToString());
                }
                if (!list_GKFlst.Contains(item["FLST_GEMK"].ToString()) && (item["FLST_GEMK"].ToString() != ""))
                {
                    list_GKFlst.Add(item["FLST_GEMK"].ToString());
                }
            }




            this.xlra = xlws.Range[schreibzelle.Zelle];
            // The municipality comes from the first addressee only, and "fehlt" is written when it
            // is empty.
            xlra.FormulaR1C1 = "Gemeinde " + SYVELIO.Allgemein.NVL(AdressatenT.Rows[0]["GEB_GEMEINDE"].ToString(), "fehlt") + ", Gemarkung(en) " + string.Join(",", list_GKFlst);


            schreibzelle.Zelle = zelle1.Zelle;



            // Every addressee gets name, street and house number in the first three columns. The
            // cursor then jumps six columns on for energy type, followed by boiler output and
            // phone in the next two columns.
            foreach (DataRow item in AdressatenT.Rows)
            {
                vpa.Adressat = item;


                //1. Spalte Adresse
                Adresse = vpa.BildeNamenOderFirma();

                this.xlra = xlws.Range[schreibzelle.Zelle];
                xlra.FormulaR1C1 = Adresse;
                schreibzelle.gehexSpaltenweiter(1);

                //2. Spalte Straße
                this.xlra = xlws.Range[schreibzelle.Zelle];
                xlra.FormulaR1C1 = vpa.Adressat["GEB_STRASSE"];
                schreibzelle.gehexSpaltenweiter(1);

                //3. Hausnummer
                this.xlra = xlws.Range[schreibzelle.Zelle];
                xlra.FormulaR1C1 = vpa.Adressat["GEB_HNR"];
                schreibzelle.gehexSpaltenweiter(6);

                this.xlra = xlws.Range[schreibzelle.Zelle];
                xlra.FormulaR1C1 = vpa.Adressat["HEIZ_ENERGIEART"];
                schreibzelle.gehexSpaltenweiter(1);

                this.xlra = xlws.Range[schreibzelle.Zelle];
                xlra.FormulaR1C1 = vpa.Adressat["HEIZ_KESSELLEISTUNG"];
                schreibzelle.gehexSpaltenweiter(1);

                this.xlra = xlws.Range[schreibzelle.Zelle];
                xlra.FormulaR1C1 = vpa.Adressat["TEL1"];

                string Interesse = vpa.Adressat["INTERESSE"].ToString();

                // INTERESSE is taken as a column letter and an X is marked there. When NVL yields
                // the default Z, or the value itself is Z, nothing is marked.
                if (SYVELIO.Allgemein.NVL(Interesse, "Z") != "Z")
                {
                    schreibzelle.geheZuSpaltex(Interesse);
                    this.xlra = xlws.Range[schreibzelle.Zelle];
                    xlra.FormulaR1C1 = "X";
                }



                // Moves to the next list row and back to column A for the next addressee.
                schreibzelle.gehexZeilenweiter(1);
                schreibzelle.geheZuSpaltex("A");

            }

            Application.UseWaitCursor = false;
            xlsxApp.Applikation.Visible = true;

            return true;
        }


        /// <summary>
        /// For each addressee, fills the Word letter template and the return form from
        /// placeholders, converts both to PDF and adds a private copy of the privacy PDF. It then
        /// merges all parts into DALRARIX_Serienbrief.pdf in the temp folder and deletes the parts.
        /// It returns false if the template is missing or any placeholder replacement fails.
        /// </summary>
        public bool Serienbrief_erstellen()
        {

            string iNeu = "DALRARIX_Serienbrief.pdf";


            Application.UseWaitCursor = true;
            Dictionary<string, FileInfo> ErstellteWordDokus = new Dictionary<string, FileInfo>();


            string AnlageKundenDSE = "Seiten2und3";

            string DSE_file = "Datenschutzerklärung_BEFRAGUNG_Seite 3.pdf";

            string Rueckmeldebogen_file = "Rücksendebogen_BEFRAGUNG_Seite 2.docx";

            // VORLAGE holds the Word template file name. The folder here is relative to the
            // working directory rather than Vorlagenpfad, and the return form and privacy page are
            // read from the Seiten2und3 subfolder next to it.
            FileInfo vorlagedoc = new FileInfo("Vorlagen\\DALRARIX_Waermeatlas\\DALRARIX_Serienbriefe\\" + SBriefT.Rows[0]["VORLAGE"]);
            if (!File.Exists(vorlagedoc.FullName))
            {
                SYVELIO.MeldungsFenster.Zeigen("Vorlagendatei\r\n" + vorlagedoc.FullName + "\r\nexistiert nicht!\r\nSerienbrief kann nicht erstellt werden!");
                Application.UseWaitCursor = false;
                return false;
            }

            // One placeholder map per addressee, keyed by ID_PERSON; Dictionary.Add throws on a
            // duplicate key, so every addressee key must be distinct.
            Dictionary<string, Dictionary<string, string>> listPHAdressaten = new Dictionary<string, Dictionary<string, string>>();

            string BE = "";

            // Decremented before each use, so the first row without a contact address gets
            // ID_PERSON -2, the next -3, and so on.
            short ohneKontaktadresse = -1;

            foreach (DataRow adressat in AdressatenT.Rows)
            {

                Dictionary<string, string> PHalle = new Dictionary<string, string>();

                BE = SYVELIO.Allgemein.NVL(this.SBriefT.Rows[0]["BEARBEITER"].ToString(), "___");

                // Turns "Lastname, Firstname" into "Firstname Lastname". The first group is
                // greedy, so "A, B, C" becomes "C A, B"; a value without ", " stays unchanged, and
                // an empty one becomes "___".
                BE = System.Text.RegularExpressions.Regex.Replace(SYVELIO.Allgemein.NVL(this.SBriefT.Rows[0]["BEARBEITER"].ToString(), "___"), @"^(.+), (.+)", "$2 $1");

                // Numbered pairs such as ...1 and ...2 receive the same value; each name fills its
                // own place in the template.
                PHalle.Add("SachbBearbeiterIn1", BE);
                PHalle.Add("SachbBearbeiterIn2", BE);
                PHalle.Add("PHRückmeldefrist", SYVELIO.Allgemein.NVL(this.SBriefT.Rows[0]["RUECKMELDEFRIST"].ToString(), "___"));
                PHalle.Add("AnschrDatum", DateTime.Now.ToShortDateString());
                PHalle.Add("StrasseBauprojekt1", "\"" + SYVELIO.Allgemein.NVL(this.SBriefT.Rows[0]["STRASSE_BAUPROJEKT"].ToString() + "\"", "___"));
                PHalle.Add("StrasseBauprojekt2", "\"" + SYVELIO.Allgemein.NVL(this.SBriefT.Rows[0]["STRASSE_BAUPROJEKT"].ToString() + "\"", "___"));
                PHalle.Add("GemeindeGemarkung1", SYVELIO.Allgemein.NVL(this.SBriefT.Rows[0]["GEMEINDE"].ToString(), "___"));
                PHalle.Add("GemeindeGemarkung2", SYVELIO.Allgemein.NVL(this.SBriefT.Rows[0]["GEMEINDE"].ToString(), "___"));
                PHalle.Add("IDSerienbrief", SYVELIO.Allgemein.NVL(this.SBriefT.Rows[0]["ID_SERIENBRIEF"].ToString(), "___"));

                SYVELIO.AdresseT vpa = new SYVELIO.AdresseT();
                vpa.Adressat = adressat;

                // If any of the four contact address parts is empty, the building's location
                // becomes the postal address. When the building has no house number, the Gemarkung
                // stands in for the street and the parcel number for the house number, and the row
                // gets a distinct negative ID_PERSON.
                if (SYVELIO.Allgemein.NVL(vpa.Adressat["STRASSE"].ToString()) == "" ||
                    SYVELIO.Allgemein.NVL(vpa.Adressat["HNR"].ToString()) == "" ||
                    SYVELIO.Allgemein.NVL(vpa.Adressat["PLZ"].ToString()) == "" ||
                    SYVELIO.Allgemein.NVL(vpa.Adressat["GEMEINDE"].ToString()) == "")
                {
                    //Kontaktadresse nicht gesetzt
                    ohneKontaktadresse--;

                    if (SYVELIO.Allgemein.NVL(vpa.Adressat["Geb_HNr"].ToString(), "") == "")
                    {
                        vpa.Adressat["GEMEINDE"] = vpa.Adressat["Geb_Gemeinde"];
                        vpa.Adressat["STRASSE"] = vpa.Adressat["Flst_Gemk"];
                        vpa.Adressat["HNR"] = vpa.Adressat["FlstNr"];
                        vpa.Adressat["ID_PERSON"] = ohneKontaktadresse;

                        Console.WriteLine(vpa.Adressat["GEMEINDE"] + " | " + vpa.Adressat["STRASSE"] + " | " + vpa.Adressat["HNR"]);
                    }
                    else
                    {
                        vpa.Adressat["GEMEINDE"] = vpa.Adressat["Geb_Gemeinde"];
                        vpa.Adressat["STRASSE"] = vpa.Adressat["Geb_Strasse"];
                        vpa.Adressat["HNR"] = vpa.Adressat["Geb_HNr"];
                        vpa.Adressat["ID_PERSON"] = ohneKontaktadresse;

                        Console.WriteLine(vpa.Adressat["GEMEINDE"] + " | " + vpa.Adressat["STRASSE"] + " | " + vpa.Adressat["HNR"]);
                    }



                }

                PHalle.Add("Kundenname", vpa.BildeNamenOderFirma());


                StringBuilder VP_AnschreibenAdressfeld = new StringBuilder();


                // Each line of the composed postal address becomes one line of the address field
                // placeholder.
                foreach (string item in vpa.AdrErstelleAnschrift())
                {

                    VP_AnschreibenAdressfeld.AppendLine(item);

                }

                PHalle.Add("VP_AnschreibenAdressfeld", VP_AnschreibenAdressfeld.ToString());

                // Parcel-only objects read "Gemeinde/Flurstück n, Gemarkung g"; objects with a
                // house number read "Gemeinde/Street No".
                if (SYVELIO.Allgemein.NVL(vpa.Adressat["Geb_HNr"].ToString(), "") == "")
                {
                    PHalle.Add("AnschreibenAdresseKundenanlage", vpa.Adressat["Geb_Gemeinde"] + "/" + "Flurstück " + vpa.Adressat["FlstNr"] + ", Gemarkung " + vpa.Adressat["Flst_Gemk"]);
                }
                else
                {
                    PHalle.Add("AnschreibenAdresseKundenanlage", vpa.Adressat["Geb_Gemeinde"] + "/" + vpa.Adressat["Geb_Strasse"] + " " + vpa.Adressat["Geb_HNr"]);
                }

                PHalle.Add("VP_AnschreibenAnrede", vpa.BildeAnredeFuerAnschreiben());

                listPHAdressaten.Add(adressat["ID_PERSON"].ToString(), PHalle);


            }


            FileInfo FA_file = new FileInfo(vorlagedoc.DirectoryName + "\\" + AnlageKundenDSE + "\\" + Rueckmeldebogen_file);


            foreach (var platzhalter in listPHAdressaten)
            {

                // Each addressee gets a private copy of the privacy PDF named with its key, e.g.
                // key -2 gives Datenschutzerklärung-2.pdf. Delete and copy errors are swallowed.
                string DSE_kundennr = System.IO.Path.GetTempPath() + "Datenschutzerklärung" + platzhalter.Key + ".pdf";

                try
                {
                    System.IO.File.Delete(DSE_kundennr);
                    System.IO.File.Copy((vorlagedoc.DirectoryName + "\\" + AnlageKundenDSE + "\\" + DSE_file), DSE_kundennr);

                }
                catch { }

                // Only the letter receives the clerk's name, so only it gets a signature; the form
                // passes null. The temp files are named Anschreiben_<key>.docx and
                // Fragebogen_<key>.docx.
                FileInfo FwdAnschreiben = FuegePlatzhalterhinzu_ErsetzeTextmarken(vorlagedoc, platzhalter.Value, BE, "Anschreiben", platzhalter.Key);
                FileInfo FwdFA = FuegePlatzhalterhinzu_ErsetzeTextmarken(FA_file, platzhalter.Value, null, "Fragebogen", platzhalter.Key);

                // One failed replacement aborts the whole run; PDFs already produced for earlier
                // addressees stay in the temp folder.
                if (FwdAnschreiben == null || FwdFA == null)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Textmarken konnten nicht ersetzt werden!\r\nSerienbrief kann nicht erstellt werden!");
                    Application.UseWaitCursor = false;
                    return false;
                }

                FileInfo FADSE = new FileInfo(DSE_kundennr);

                FileInfo pdfinfoAnschreiben = new FileInfo(WordText.SpeichereDocAlsPdf(FwdAnschreiben));

                FileInfo pdfinfoFwdFA = new FileInfo(WordText.SpeichereDocAlsPdf(FwdFA));

                // Keyed by file name, which includes the addressee key, so names do not collide
                // between addressees. Per addressee the parts are added as letter, form, privacy
                // page.
                ErstellteWordDokus.Add(pdfinfoAnschreiben.Name, pdfinfoAnschreiben);
               
                ErstellteWordDokus.Add(pdfinfoFwdFA.Name, pdfinfoFwdFA);
                ErstellteWordDokus.Add(FADSE.Name, FADSE);

                try
                {

                    // The intermediate .docx files are removed once their PDFs exist; errors are
                    // ignored.
                    System.IO.File.Delete(FwdAnschreiben.FullName);
                    System.IO.File.Delete(FwdFA.FullName);

                }
                catch { }



            }


            foreach (var item in ErstellteWordDokus.Keys)
            {
                Console.WriteLine(item);
            }

            SYVELIO.PdfDokumente mergeWordDokus = new SYVELIO.PdfDokumente(ErstellteWordDokus);
            // The merged result goes to the temp folder under the fixed name in iNeu.
            mergeWordDokus.pdfDateienZusammenfügen(new FileInfo(System.IO.Path.GetTempPath() + iNeu));

            foreach (var item in ErstellteWordDokus.Values)
            {
                // Every part PDF, privacy copies included, is deleted after merging; errors here
                // are not caught.
                System.IO.File.Delete(item.FullName);
            }


            Application.UseWaitCursor = false;
            return true;

        }




        /// <summary>
        /// Copies the placeholders into a WordText, writes the filled template to
        /// &lt;namensteil1&gt;_&lt;namensteil2&gt;.docx in the temp folder and returns that file.
        /// It returns null when bookmark replacement fails. When a clerk name is given, the image
        /// named "unterschrift" is replaced by the clerk's signature file.
        /// </summary>
        private FileInfo FuegePlatzhalterhinzu_ErsetzeTextmarken(FileInfo wordvorlage, Dictionary<string, string> platzhalter_allgemein, string Bearbeiter, string namensteil1, string namensteil2)
        {
            SYVELIO.WordText wordTextvorlage = new SYVELIO.WordText();



            foreach (KeyValuePair<string, string> kvp in platzhalter_allgemein)
            {
                wordTextvorlage.Platzhalter.Add(kvp.Key, kvp.Value);


            }

            FileInfo temp = new FileInfo(Path.GetTempPath() + namensteil1 + "_" + namensteil2 + ".docx");

            if (!wordTextvorlage.Wd_ErsetzeTextmarken(wordvorlage, temp))
            {
                Cursor.Current = Cursors.Default;
                return null;
            }

            // A null or empty Bearbeiter skips the signature step, which is how the return form is
            // produced.
            if (SYVELIO.Allgemein.NVL(Bearbeiter, "") != "")
            {
                // Spaces are removed, so "Firstname Lastname" looks for FirstnameLastname.tif.
                string BearbNeu = System.Text.RegularExpressions.Regex.Replace(Bearbeiter, " ", "");

                FileInfo file = new FileInfo(this.Unterschriftenpfad + BearbNeu + ".tif");

                SYVELIO.WordBild bild = new SYVELIO.WordBild(file);
                try
                {
                    bild.WdErsetzeBildDurchBild(temp, "unterschrift", 1);



                }
                catch (Exception ex)
                {

                    // A missing or unusable signature image is only logged, and the document is
                    // still returned without it.
                    Console.WriteLine("Fehler beim Einsetzen der Unterschrift\r\n" + ex);
                }

            }

            return temp;
        }

        /// <summary>
        /// Excel variant of the letter. It duplicates the 131-row page block A1:V131 once per
        /// addressee below the template and fills each copy. It then deletes the template block and
        /// adds page breaks.
        /// </summary>
        public bool Serienbrief_erstellen_alt()
        {
            Application.UseWaitCursor = true;
            SYVELIO.ExcelDatei xlsxApp = ErstelleExcelVorlagenkopie(this.SBriefT.Rows[0], this.Vorlagenpfad, this.dt);


            xlsxApp.Applikation.Application.StandardFontSize = 11;
            xlsxApp.Applikation.Application.StandardFont = "Tahoma";

            // From here on Excel reports measurements in centimetres; the margins below are still
            // converted from inches to points.
            xlsxApp.Applikation.MeasurementUnit = (int)Excel.XlMeasurementUnits.xlCentimeters;

            this.xlws = xlsxApp.Applikation.Worksheets["Serienbrief"];

            xlws.PageSetup.PaperSize = Excel.XlPaperSize.xlPaperA4;
            xlws.PageSetup.Zoom = 100;

            // The inch values equal 2 cm, 0.5 cm, 1.5 cm, 0.8 cm, 1.3 cm and 0.5 cm.
            xlws.PageSetup.LeftMargin = xlsxApp.Applikation.InchesToPoints(0.787401574803150);
            xlws.PageSetup.RightMargin = xlsxApp.Applikation.InchesToPoints(0.196850393700787);
            xlws.PageSetup.TopMargin = xlsxApp.Applikation.InchesToPoints(0.590551181102362);
            xlws.PageSetup.BottomMargin = xlsxApp.Applikation.InchesToPoints(0.314960629921260);
            xlws.PageSetup.HeaderMargin = xlsxApp.Applikation.InchesToPoints(0.511811023622047);
            xlws.PageSetup.FooterMargin = xlsxApp.Applikation.InchesToPoints(0.196850393700787);

            SYVELIO.Allgemein.SindWirBeiSYVELIO();


            int Zeilenabstand = 131;





            // zelle1 and zelle21 mark the corners A1 and V131 of the template page; zelle13 and
            // zelle14 start one page lower and are moved to each target page below.
            SYVELIO.xlsZellnavi zelle1 = new SYVELIO.xlsZellnavi("A1");
            SYVELIO.xlsZellnavi zelle21 = new SYVELIO.xlsZellnavi(zelle1.Zelle);
            zelle21.geheZuSpaltex("V");
            zelle21.gehexZeilenweiter(Zeilenabstand - 1); //Kopie geht bis Zeile

            SYVELIO.xlsZellnavi zelle13 = new SYVELIO.xlsZellnavi(zelle1.Zelle);
            zelle13.gehexZeilenweiter(Zeilenabstand); //erste Kopie hier starten

            SYVELIO.xlsZellnavi zelle14 = new SYVELIO.xlsZellnavi(zelle21.Zelle);
            zelle14.gehexZeilenweiter(Zeilenabstand); //Kopie geht bis Zeile

            this.range_von = xlws.Range[zelle1.Zelle, zelle21.Zelle];


            // One page more than there are addressees, because page 0 is the template itself.
            AlleSeiten.Seite[] Seite = new AlleSeiten(this.xlws).LegeSeitenAn(AdressatenT.Rows.Count + 1); //+ 1 wegen der Vorlagenseite





            schreibzelle.Zelle = "A1";


            SYVELIO.AdresseT vpa = new SYVELIO.AdresseT();

            int ialle = 0;

            foreach (DataRow item in AdressatenT.Rows)
            {

                int i_each_anfzeile = 0;
                foreach (AlleSeiten.Seite Seiteneinzeln in Seite)
                {
                    // The start row of page i is i * 131 + 1, giving 1, 132, 263 and so on.
                    Seiteneinzeln.anfzeile = (i_each_anfzeile * Zeilenabstand) + 1;

                    i_each_anfzeile++;
                }

                // Addressee n is copied into page n + 1, so the template page stays untouched
                // until all copies exist.
                zelle13.geheZuZeilex(Seite[ialle + 1].anfzeile);
                zelle14.geheZuZeilex(Zeilenabstand + Seite[ialle + 1].anfzeile);

                this.range_nach = xlws.Range[zelle13.Zelle, zelle14.Zelle];

                this.range_von = range_von.EntireRow;

                this.range_von.Select();

                this.range_von.Copy(range_nach);
                this.range_nach.Select();

                Thread.Sleep(100);

                schreibzelle.Zelle = "A1";

                ialle++;
            }









            Hausanschlussangebote.AllgMethoden.PutzeSpalteZ(xlws);


            ialle = 0;



            // Offsets relative to a page's start row. For the second addressee (page 2, start 263)
            // the address begins at row 271, the date at 277 and the salutation at 284.
            int Seite_Betreff_Zeile = 21;
            int Seite_Datum_Zeile = 14;
            int Seite__Zelle_A = 16;

            int Seite_vpa_Adressfeld_zeile = 8;

            int Seite_erst_Text_Zeile = 18;
            int Seite_zweit_Text_Zeile = 23;
            int Seite_drit_Text_Zeile = 39;

            int Seite_Bearbeiter_Zeile = 119;

            schreibzelle.Zelle = "A1";

            foreach (DataRow item in AdressatenT.Rows)
            {

                vpa.Adressat = item;

                schreibzelle.geheZuZeilex(Seite[ialle + 1].anfzeile + Seite_vpa_Adressfeld_zeile);

                List<string> vpa_Anschreiben_AdrFeldZeilen = new List<string> { };


                // Writes one cell per address line, moving down one row each time.
                foreach (string s in vpa.AdrErstelleAnschrift())
                {
                    this.xlra = xlws.Range[schreibzelle.Zelle];
                    xlra.FormulaR1C1 = s;
                    schreibzelle.gehexZeilenweiter(1);

                }



                schreibzelle.geheZuZeilex(Seite[ialle + 1].anfzeile + Seite_Datum_Zeile);
                schreibzelle.gehexSpaltenweiter(Seite__Zelle_A);
                this.xlra = xlws.Range[schreibzelle.Zelle];

                xlra.FormulaR1C1 = "Datum: " + dt.Day + "." + dt.Month + "." + dt.Year;
                Console.WriteLine("Schreibe Versanddatum in Zelle " + schreibzelle.Zelle + " ... " + dt.Day + "." + dt.Month + "." + dt.Year);
                schreibzelle.geheZuSpaltex("A");



                schreibzelle.geheZuZeilex(Seite[ialle + 1].anfzeile + Seite_erst_Text_Zeile);

                this.xlra = xlws.Range[schreibzelle.Zelle];

                // Parcel-only objects get a two-line subject; the cursor then goes back one row.
                if (SYVELIO.Allgemein.NVL(vpa.Adressat["Geb_HNr"].ToString(), "") == "")
                {
                    xlra.FormulaR1C1 = "ERDGAS - Versorgung für Ihr Objekt in " + vpa.Adressat["Geb_Gemeinde"];
                    schreibzelle.gehexZeilenweiter(1);
                    xlra = xlws.Range[schreibzelle.Zelle];
                    xlra.FormulaR1C1 = "Flurstück " + vpa.Adressat["FlstNr"] + ", Gemarkung " + vpa.Adressat["Flst_Gemk"];
                    schreibzelle.gehexZeilenweiter(-1);
                }
                else
                {
                    xlra.FormulaR1C1 = "ERDGAS - Versorgung für Ihr Objekt in " + vpa.Adressat["Geb_Gemeinde"] + "/" + vpa.Adressat["Geb_Strasse"] + " " + vpa.Adressat["Geb_HNr"];
                }






                schreibzelle.geheZuZeilex(Seite[ialle + 1].anfzeile + Seite_zweit_Text_Zeile);

                this.xlra = xlws.Range[schreibzelle.Zelle];

                xlra.FormulaR1C1 = "die Gemeinde wird in diesem Jahr den Straßenbelag in der " + SBriefT.Rows[0]["STRASSE_BAUPROJEKT"] + " erneuern.";


                schreibzelle.geheZuZeilex(Seite[ialle + 1].anfzeile + Seite_drit_Text_Zeile);

                this.xlra = xlws.Range[schreibzelle.Zelle];

                xlra.FormulaR1C1 = SYVELIO.Allgemein.NVL(SBriefT.Rows[0]["RUECKMELDEFRIST"].ToString(), "________________") + " oder gehen Sie online unter www.versorger-portal.example.";





                schreibzelle.geheZuZeilex(Seite[ialle + 1].anfzeile + Seite_Betreff_Zeile);

                this.xlra = xlws.Range[schreibzelle.Zelle];
                xlra.FormulaR1C1 = vpa.BildeAnredeFuerAnschreiben();



                // Block near the foot of the page in column R: campaign, object location,
                // municipality, then one blank row, name and date.
                schreibzelle.geheZuZeilex(Seite[ialle + 1].anfzeile + Seite_Bearbeiter_Zeile);

                schreibzelle.geheZuSpaltex("R");
                this.xlra = xlws.Range[schreibzelle.Zelle];

                // ID_KAMPAGNE already holds the display text that dbHoleBefragung looked up.
                xlra.FormulaR1C1 = SBriefT.Rows[0]["ID_KAMPAGNE"];


                schreibzelle.gehexZeilenweiter(1);
                this.xlra = xlws.Range[schreibzelle.Zelle];

                if (SYVELIO.Allgemein.NVL(vpa.Adressat["Geb_HNr"].ToString(), "") == "")
                {
                    xlra.FormulaR1C1 = "Flst. " + vpa.Adressat["FlstNr"] + ", Gemarkung " + vpa.Adressat["Flst_Gemk"];
                }
                else
                {
                    xlra.FormulaR1C1 = vpa.Adressat["Geb_Strasse"] + " " + vpa.Adressat["Geb_HNr"];
                }

                schreibzelle.gehexZeilenweiter(1);
                this.xlra = xlws.Range[schreibzelle.Zelle];

                xlra.FormulaR1C1 = vpa.Adressat["Geb_Gemeinde"];


                schreibzelle.gehexZeilenweiter(2);
                this.xlra = xlws.Range[schreibzelle.Zelle];

                xlra.FormulaR1C1 = vpa.BildeNamenOderFirma();

                schreibzelle.gehexZeilenweiter(1);
                this.xlra = xlws.Range[schreibzelle.Zelle];
                xlra.FormulaR1C1 = dt.Day + "." + dt.Month + "." + dt.Year;

                schreibzelle.geheZuSpaltex("A");

                ialle++;
            }


            // Deletes the template block. Cells below in columns A to V move up by 131 rows, so
            // page n now starts at the former start row of page n - 1.
            xlra = xlws.Range[zelle1.Zelle, zelle21.Zelle];
            xlra.Select();
            xlra.Delete(Excel.XlDeleteShiftDirection.xlShiftUp);

            SYVELIO.xlsZellnavi zelle3 = new SYVELIO.xlsZellnavi("A1");

            ialle = 1;
            int reihe = 0;
            // Adds a page break at the 63rd row of each page, e.g. rows 63 and 194 for the first
            // two addressees.
            foreach (DataRow item in AdressatenT.Rows)
            {
                zelle13.geheZuZeilex(Seite[ialle - 1].anfzeile);
                zelle14.geheZuZeilex(Zeilenabstand + Seite[ialle - 1].anfzeile);

                for (int i = zelle13.Zeile; i < zelle14.Zeile; i++)
                {

                    reihe = i - ((ialle - 1) * Zeilenabstand);



                    zelle3.geheZuZeilex(i);
                    this.xlra = xlws.Range[zelle3.Zelle];

                    if (reihe == 63)
                    {
                        xlra.Select();
                        xlws.HPageBreaks.Add(xlra);
                    }

                    if (reihe == 132)
                    {
                        xlra.Select();
                        xlws.HPageBreaks.Add(xlra);
                    }


                    zelle3.gehexZeilenweiter(1);

                }
                ialle++;

            }




            Application.UseWaitCursor = false;
            xlsxApp.Applikation.Visible = true;

            return true;
        }

        /// <summary>
        /// Writes Inhalt as the formula text of the cell schreibzelle currently points to; every
        /// caller passes schreibzelle.Zelle, so both agree. Text starting with "=" would be read as
        /// an R1C1 formula.
        /// </summary>
        public void SchreibeDasDahin(string Zelle, string Inhalt)
        {



            this.xlra = xlws.Range[schreibzelle.Zelle];
            xlra.FormulaR1C1 = Inhalt;





        }

        /// <summary>
        /// Chooses the letter template by area type and returns the opened copy, or null when
        /// copying or opening fails. The comparison is against the display text that
        /// dbHoleBefragung put into GEBIETSTYP. DataRow column lookup ignores case, so "Gebietstyp"
        /// finds it.
        /// </summary>
        public static SYVELIO.ExcelDatei ErstelleExcelVorlagenkopie(DataRow SBrief, string Vorlagenpfad, DateTime dt)
        {
            SYVELIO.Vorlagenverwaltung vorlagenverwaltung = new SYVELIO.Vorlagenverwaltung();
            if (SBrief["Gebietstyp"].ToString() == "Verdichtungsgebiet")
            {
                vorlagenverwaltung.Datei = new FileInfo(Vorlagenpfad + "Vorlage_Serienbrief_Verdichtung_DALRARIX.xlsx");
            }
            else
            {
                vorlagenverwaltung.Datei = new FileInfo(Vorlagenpfad + "Vorlage_Serienbrief_Verdichtung_incl_FB_DALRARIX.xlsx");
            }

            SYVELIO.ExcelDatei vorlagenkopie = vorlagenverwaltung.datErstelleKopieUeberschreibeAlteDatei("DALRARIX_Serienbrief");

            if (!vorlagenkopie.Status)
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Erstellen der Vorlagenkopie\n");
                vorlagenkopie.Arbeitsbuch.Close();
                return null;
            }

            SYVELIO.ExcelDatei xlsxVorlagenkopie = new SYVELIO.ExcelDatei(vorlagenkopie.DateiInfo);


            if (!xlsxVorlagenkopie.OeffneXlDateiFormelnDeaktiviertKommaAlsDezimaltrennzeichen())
            {
                SYVELIO.MeldungsFenster.Zeigen("Öffnen von " + xlsxVorlagenkopie.DateiInfo.FullName + "nicht erfolgreich\nProgrammabbruch");

                return null;
            }


            return xlsxVorlagenkopie;



        }


        /// <summary>
        /// Loaders for the survey row and its addressees. Both read SQL text that Exportiere cached
        /// in the mdb store beforehand.
        /// </summary>
        public class Oracle
        {

            /// <summary>
            /// Returns the survey table with the campaign, area type and clerk keys replaced by
            /// their display values, or null after showing an error.
            /// </summary>
            public DataTable dbHoleBefragung(int serienbrief_id, SYVELIO.Datenbankfunktionen.Orcl _orcl, SYVELIO.Datenbankfunktionen.mdb _mdb)
            {

                try
                {
                    // The stored SQL is wrapped as a subquery and filtered by the integer id. The
                    // rows are keyed by ID_SERIENBRIEF, so AbfragenDict["Befragungen"] is indexed
                    // by the id as a string below.
                    _orcl.Abfrage("Befragungen", "SELECT * FROM \n" + "(\n" + _mdb.AbfragenDict["Tabellen"]["Gas > DALRARIX > Befragungen"]["SQL"] + ") \n" + " WHERE ID_SERIENBRIEF = " + serienbrief_id, "ID_SERIENBRIEF");

                    // Loads the field definitions of the survey table; each field with reference
                    // SQL gets a lookup loaded under "Befragungen > RefFeldSchlüsselWerte >
                    // <field>", keyed by SCHLUESSEL.
                    _mdb.UDVFeldAbfrage("Befragungen", "  TabellenId = 'Gas > DALRARIX > Befragungen'");
                    foreach (SYVELIO.Datenbankfunktionen.OracleFeld item in _mdb.FeldAbfragen["Befragungen"].Values)
                    {
                        if (SYVELIO.Allgemein.NVL(item.Referenz.SQL, "") != "")
                        {
                            _orcl.Abfrage("Befragungen > RefFeldSchlüsselWerte > " + item.OracleFeldname, item.Referenz.SQL, "SCHLUESSEL");
                        }
                    }

                    //ID_KAMPAGNE
                    _orcl.AbfragenDict["Befragungen"][serienbrief_id.ToString()]["ID_KAMPAGNE"] = _orcl.AbfragenDict["Befragungen > RefFeldSchlüsselWerte > ID_KAMPAGNE"][_orcl.AbfragenDict["Befragungen"][serienbrief_id.ToString()]["ID_KAMPAGNE"]]["WERT"];

                    _orcl.Abfragen["Befragungen"].Rows[0]["ID_KAMPAGNE"] = _orcl.AbfragenDict["Befragungen"][serienbrief_id.ToString()]["ID_KAMPAGNE"];

                    //GEBIETSTYP
                    _orcl.AbfragenDict["Befragungen"][serienbrief_id.ToString()]["GEBIETSTYP"] = _orcl.AbfragenDict["Befragungen > RefFeldSchlüsselWerte > GEBIETSTYP"][_orcl.AbfragenDict["Befragungen"][serienbrief_id.ToString()]["GEBIETSTYP"]]["WERT"];

                    _orcl.Abfragen["Befragungen"].Rows[0]["GEBIETSTYP"] = _orcl.AbfragenDict["Befragungen"][serienbrief_id.ToString()]["GEBIETSTYP"];

                    //BEARBEITER
                    _orcl.AbfragenDict["Befragungen"][serienbrief_id.ToString()]["BEARBEITER"] = _orcl.AbfragenDict["Befragungen > RefFeldSchlüsselWerte > BEARBEITER"][_orcl.AbfragenDict["Befragungen"][serienbrief_id.ToString()]["BEARBEITER"]]["WERT"];

                    _orcl.Abfragen["Befragungen"].Rows[0]["BEARBEITER"] = _orcl.AbfragenDict["Befragungen"][serienbrief_id.ToString()]["BEARBEITER"];



                }
                catch (Exception ex)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Fehler beim Lesen der Befragungen\r\n" + ex);

                    return null;
                }


                return _orcl.Abfragen["Befragungen"];



            }

            /// <summary>
            /// Returns the addressee rows for the survey, keyed by ID_PERSON, or null after showing
            /// an error.
            /// </summary>
            public DataTable dbHoleAdressaten(int serienbrief_id, SYVELIO.Datenbankfunktionen.Orcl _orcl, SYVELIO.Datenbankfunktionen.mdb _mdb)
            {
                try
                {
                    // The stored SQL must already contain a WHERE clause for the appended AND to
                    // be valid. Sorting is by street, then by the digits of the house number, then
                    // by the full number, so "3", "3a" and "12" come out in that order.
                    _orcl.Abfrage("Adressen", _mdb.AbfragenDict["Adressen"]["DALRARIX > Angebote HA > Befragungen > Adressen"]["Wert"] + " AND GEB_SE.ID_SERIENBRIEF =  " + serienbrief_id + "\n ORDER BY GEB_STRASSE, TO_NUMBER(REGEXP_REPLACE(GEB_HNR,'\\D','')), GEB_HNR", "ID_PERSON");
                }
                catch (Exception ex)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Fehler beim Lesen der Befragungen\r\n" + ex);

                    return null;
                }



                return _orcl.Abfragen["Adressen"];
            }
        }




    }
}
