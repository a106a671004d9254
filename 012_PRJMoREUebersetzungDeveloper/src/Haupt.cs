/*
 * Translates German artefacts of a database setup into English through the SYVELIO Dolmetscher.
 * UebersetzeAlleTabellen hands the database itself to UebersetzungDeveloper.
 * UebersetzeCSVImportVorlagen copies each CSV template under a translated name and rewrites its
 * header row. UebersetzeImportVorlage copies each Excel template, reads its header cells over
 * OleDb, then edits the copy through Excel interop, translating headers, cell comments and sheet
 * names. Ueb is the shared lookup that falls back to the German term when the translator returns
 * an empty string, and VerbExcelDS opens the Jet connection used for reading; failures show a
 * message window and end the method with false.
 */
using SYVELIO;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Data.OleDb;

using Excel = Microsoft.Office.Interop.Excel;

namespace PRJ_MoRE_Uebersetzung_Developer
{
    public class Haupt
    {
        /// <summary>
        /// Derives the English target from Zielpfad and sprache, e.g. Zielpfad C:\out and sprache
        /// Englisch give C:\out\cvUDV_Englisch1.mdb, then lets UebersetzeDeveloper copy and
        /// translate the source into it and returns its result unchanged.
        /// </summary>
        public bool UebersetzeAlleTabellen(FileInfo UDVmdbPfadUndName, string Zielpfad, string sprache, string Kunde)
        {
            bool ok = true;

            // Quelle: Deutsche UDV
            FileInfo MDB_Deutsch = UDVmdbPfadUndName;

            // Ziel: Englische UDV
            FileInfo MDB_Englisch = new FileInfo(Zielpfad + @"\cvUDV_" + sprache + "1.mdb");
            
            UebersetzungDeveloper UD = new UebersetzungDeveloper();
            ok = UD.UebersetzeDeveloper(sprache, Kunde, MDB_Deutsch, MDB_Englisch);
            
            if (!ok) return false;

            

            return ok;
        }






        /// <summary>
        /// Übnersetzt die vorgeladenen CSV-Importvorlagen
        /// </summary>
        /// <param name="UDVmdbPfadUndName"></param>
        /// <param name="QuellPfadCSVDateien"></param>
        /// <param name="sprache"></param>
        /// <param name="csvzielpfad"></param>
        /// <returns></returns>
        public bool UebersetzeCSVImportVorlagen(FileInfo UDVmdbPfadUndName, DirectoryInfo QuellPfadCSVDateien, string sprache, string csvzielpfad)
        {
            #region Dolmetscher vorbereiten
            // One translator serves all files; it is initialised against the given .mdb for
            // English, and each lookup below goes through Ueb so an empty answer keeps the German
            // text.
            Dolmetscher d = new Dolmetscher();
            d.Init(UDVmdbPfadUndName.ToString(), Dolmetscher.Sprache.Englisch);
            #endregion

            string _NeueBezeichnung = "";
            

            List<FileInfo> csvVorlagen = new List<FileInfo>();
            // Only files directly in the given folder are taken, not those in subfolders.
            FileInfo[] Dateien = QuellPfadCSVDateien.GetFiles(@"*.csv");
            string Parameter = "";

            #region SUCHE ALLE CSV-DATEIEN IN VORLADEPFAD UND LAGERT SIE IN COLLECTION EIN
            foreach (FileInfo fi in Dateien)
            {
                csvVorlagen.Add(fi);
            }
            
            #endregion

            foreach (FileInfo fi in csvVorlagen)
            #region SUCHEN UND ERSETZEN DER BEZEICHNUNGEN DER KOPFZEILEN
            {
                // The file name without .csv is translated as a term in context Importdateien,
                // e.g. Messstellen.csv is looked up as Messstellen; with no translation the copy
                // keeps the German name.
                string tempName = Ueb(d, "Importdateien", Regex.Replace(fi.Name, @"\.csv", ""));
                // csvzielpfad is joined without a separator, so it must end with one, e.g.
                // C:\ziel\ plus Stations gives C:\ziel\Stations.csv.
                FileInfo fiZiel = new FileInfo(csvzielpfad + tempName + ".csv");

                try
                {
                    // An existing target is overwritten; if that fails, e.g. because the file is
                    // open, the whole run stops with false and files already done stay written.
                    fi.CopyTo(fiZiel.FullName, true);
                }
                catch (Exception ex)
                {
                    MeldungsFenster.Zeigen("Datei \n" + fiZiel.FullName + "\nkonnte nicht ersetzt werden.\nIst sie evtl geöffnet?\n-----------------\n" + ex);
                    return false;
                }


                // --- Öffnen die Datei ---
                using (StreamReader sr = fiZiel.OpenText())
                {
                    // Only the first line, the header, is read from the copy; on an empty file
                    // ReadLine gives null and ToString throws, which this method does not catch.
                    string s = sr.ReadLine().ToString();
                    // Headers are split on every comma, so a quoted header that contains a comma
                    // becomes two terms.
                    string[] werte = s.Split(new char[] { ',' });
                    StringBuilder sb = new StringBuilder();
                    Console.WriteLine(s + "\r\n wird zerlegt in\r\n");
                    Dictionary<string, string> u = new Dictionary<string, string>();

                    #region KOPFZEILE ÜBERSETZEN
                    for (int i = 0; i < werte.Count(); i++)
                    {
                        Console.WriteLine(i + ": " + werte[i]);
                        d.Ueb("Importdateien", werte[i]);
                        // Each translated header gets a trailing comma, e.g. Name,Abfluss becomes
                        // Name,Discharge, and the next line strips the last one.
                        sb.Append(Ueb(d, "Importdateien", werte[i]) + ",");
                    }
                    // After the reader is disposed, the copy is overwritten with just this line
                    // and no newline, so only the header is kept; the write must follow the using
                    // block because the open reader holds the file.
                    _NeueBezeichnung = Regex.Replace(sb.ToString(), @",$", "");

                    Console.WriteLine("\r\nÜbersetzte Kopfzeile: " + _NeueBezeichnung);

                    #endregion

                    
                }
                // --- Schließen der Datei ---

                // --- Überschreiben der CSV Datei ---
                File.WriteAllText(fiZiel.FullName, _NeueBezeichnung);
                // --- Ende: Überschreiben der CSV Datei
            }
            #endregion


            return true;
        }

        /// <summary>
        /// Bereitet die vorhandenen Excel-Vorlagen sprachlich auf.
        /// </summary>
        /// <param name="UDVmdbPfadUndName"></param>
        /// <param name="ZuÜbersetzendexlsVorlagen"></param>
        /// <param name="sprache"></param>
        /// <returns></returns>
        public bool UebersetzeImportVorlage(FileInfo UDVmdbPfadUndName, List<FileInfo> ZuÜbersetzendexlsVorlagen, string sprache)
        {
            bool ok = true;

            #region Dolmetscher-Instanz erzeugen 
            Dolmetscher d = new Dolmetscher();
            #endregion


            #region Folgende Schleife dient zur Konvertierung und dem bearbeiten der deutschen Importdateneinleseblätter z.B. *.xls, *.xlsx

            // Die Importdateneinleseblätter in deutscher Sprache werden kopiert, geöffnet und ihre Spaltenköpfe, Kommentare und
            // Tabellenblattnamen übersetzt. Die Importdatenblätter sind so komplex aufgebaut, da in diesen Datenblättern auch Kommentare
            // zu bestimmten Spaltenköpfen hinterlegt sein können, wie zum Beispiel bei dem Importdatenblatt [Elbe]. Damit diese Kommentare
            // ebenfalls übersetzt werden, habe ich das ganze so umständlich verschachtelt.
            #region Schleife zum Bearbeiten der deutschen Importdatenvorlagen
            foreach (FileInfo fi in ZuÜbersetzendexlsVorlagen)
            {
                #region Zieldatei festlegen
                // The copy sits beside the source with _sprache before the extension, e.g.
                // C:\v\Elbe.xls and Englisch give C:\v\Elbe_Englisch.xls; the extension is removed
                // by using it as a regex pattern.
                ExcelDatei x = new ExcelDatei(new FileInfo(Regex.Replace(fi.FullName, fi.Extension, "") + "_" + sprache + fi.Extension));
                #endregion

                try
                {
                    // Overwrites an earlier copy; a failure, e.g. an open file, stops the whole
                    // run with false.
                    fi.CopyTo(x.DateiInfo.ToString(), true);
                }
                catch (Exception ex)
                {
                    MeldungsFenster.Zeigen("Datei \n" + x.DateiInfo + "\nkonnte nicht ersetzt werden.\nIst sie evtl geöffnet?\n-----------------\n" + ex);
                    return false;
                }




                x.OeffneXlDateiFormelnDeaktiviertKommaAlsDezimaltrennzeichen();

                #region //Speichere alle Datenblätter
                List<Datenblatt> Datenblätter = new List<Datenblatt>();
                #region foreach-Schleife 

                try
                {
                    // This first pass through Excel only records, per sheet, its name, its width
                    // and a SELECT for the OleDb pass.
                    foreach (Excel.Worksheet ws in x.Arbeitsbuch.Worksheets)
                    {
                        Datenblatt db = new Datenblatt();
                        db.Name = ws.Name;
                        // The width is the column count of the sheet's current region as Excel
                        // reports it; columns beyond it are neither read nor translated.
                        db.Spaltenzahl = ws.Columns.CurrentRegion.Columns.Count;
                        StringBuilder sb = new StringBuilder("");
                        for (int j = 1; j <= db.Spaltenzahl; j++)
                        {
                            sb.Append("`F" + j.ToString() + "`,");
                        }
                        // With HDR=No Jet names columns F1, F2 and so on, so width 3 on sheet
                        // Tabelle1 gives SELECT `F1`,`F2`,`F3` FROM `Tabelle1$`, the regex
                        // dropping the last comma; with width 0 nothing is stripped and the query
                        // fails in the reader below.
                        db.SQL = "SELECT " + Regex.Replace(sb.ToString(), @"^(.+),$", "$1") + @" FROM `" + ws.Name + @"$`";
                        Datenblätter.Add(db);
                    }
                }
                catch (Exception ex)
                {
                    MeldungsFenster.Zeigen("Die Übersetzung kann nicht fortgesetzt werden!\n\n" + ex);
                    return false;
                }
                #endregion

                // The workbook is closed before the same file is read through Jet, and is reopened
                // afterwards for editing.
                x.Arbeitsbuch.Close();
                #endregion

                #region Lies nun Zellwerte
                #region Vorbereitungen
                SYVELIO.xlsZellnavi Point = new xlsZellnavi();
                #endregion

                foreach (Datenblatt blatt in Datenblätter)
                {
                    // Point tracks the header cell address: it is reset to A1 per sheet, its
                    // Spalte plus 1 forms each key, and it moves one column on per header.
                    Point.Zelle = "A1";
                    blatt.Spalten = new Dictionary<string, string>();

                    // HDR=No makes Jet return the header row as the first data row; if the
                    // connection fails, VerbExcelDS returns null, ExecuteReader then throws and
                    // the catch below ends the run with false.
                    using (OleDbConnection connDS = VerbExcelDS(x.DateiInfo, "No"))
                    {
                        OleDbCommand commDS = new OleDbCommand(blatt.SQL, connDS);

                        try
                        {
                            OleDbDataReader DS = commDS.ExecuteReader();
                            int i = 0;
                            while (DS.Read())
                            {
                                #region Kopfzeile
                                // Only the first row, the headers, is stored; later rows are read
                                // through and ignored.
                                if (i == 0)
                                {
                                    for (int j = 0; j < blatt.Spaltenzahl; j++)
                                    {
                                        // Keys are cell addresses such as A1, B1, C1; an empty
                                        // cell's DBNull value becomes an empty string.
                                        blatt.Spalten.Add(Point.Spalte + "1", DS[j].ToString());
                                        Point.gehexSpaltenweiter(1);
                                    }
                                }
                                #endregion

                                i++;
                            }

                        }
                        catch (Exception ex)
                        {
                            MeldungsFenster.Zeigen("Einlesefehler beim Lesen von Datei " + x.DateiInfo.Name + ",\nArbeitsblatt " + blatt.Name + "!\n\n" + blatt.SQL + "\n\n Programmabbruch\n\n" + ex);
                            if (connDS != null)
                            {
                                connDS.Close();
                                connDS.Dispose();
                            }
                            return false;
                        }
                    }
                }


                #endregion

                // The edited copy is reopened and shown, so the translation runs visibly in Excel.
                x.OeffneXlDateiFormelnDeaktiviertKommaAlsDezimaltrennzeichen();
                x.Applikation.Visible = true;

                // Initialised once per template, for English.
                d.Init(UDVmdbPfadUndName.ToString(), Dolmetscher.Sprache.Englisch);

                String KommentarText = "", _NeuerKommentarText = "";
                foreach (Datenblatt blatt in Datenblätter)
                {
                    Console.WriteLine(blatt.Name);
                    // Sheets are found by the German names saved in the first pass, which is why
                    // renaming waits until every cell is done.
                    Excel.Worksheet Blatt = (Excel.Worksheet)x.Applikation.Worksheets[blatt.Name];
                    foreach (string schlüssel in blatt.Spalten.Keys)
                    {
                        string _neuername = Ueb(d, "Importdateien", blatt.Spalten[schlüssel]);
                        Console.WriteLine(new StringBuilder(blatt.Name).Append(": Ersetze ").Append(blatt.Spalten[schlüssel]).Append(" in ").Append(schlüssel).Append(" durch ").Append(_neuername).ToString());
                        Excel.Range neuezelle = Blatt.Range[schlüssel];
                        // The translated header overwrites the German one in the same cell.
                        neuezelle.FormulaR1C1 = _neuername;
                        #region Kommentar übertragen, falls einer drin ist.
                        try
                        {
                                // A cell without a comment throws here when its Comment is
                                // followed, and the empty catch treats that as nothing to
                                // translate; comment texts use the context Importdateien >
                                // Kommentare.
                                KommentarText = Allgemein.NVL(Blatt.Range[schlüssel].Comment.Shape.TextFrame.Characters().Text, "");
                                _NeuerKommentarText = Ueb(d, "Importdateien > Kommentare", KommentarText);
                                if (KommentarText != "")
                                {
                                    #region Alg Kommentarbearbeitung: Vergebe neuen Kommentar
                                    // The old comment is deleted first because Excel refuses
                                    // AddComment on a cell that already has one; the new comment
                                    // is left visible.
                                    neuezelle.Comment.Delete();
                                    neuezelle.AddComment(_NeuerKommentarText);
                                    neuezelle.Comment.Visible = true;
                                    #endregion
                                KommentarText = _NeuerKommentarText = "";
                                }
                            }
                        catch (Exception)
                        {
                            // Übersetzung ist nicht gedacht, keine Aktion nötig
                        } 
                        #endregion
                    }
                }

                #region Umbenennung der Tabellenblätter
            
                foreach (Datenblatt blatt in Datenblätter)
                {
                    Excel.Sheets sheets = x.Arbeitsbuch.Worksheets;
                    // Each sheet is taken by its saved German name and renamed to its translation;
                    // a rename Excel rejects, e.g. a name longer than 31 characters, ends the run
                    // with false before the copy is saved.
                    Excel.Worksheet arbeitsblatt = (Excel.Worksheet)sheets[blatt.Name];
                    try
                    {
                        Console.WriteLine(arbeitsblatt.Name);
                        arbeitsblatt.Name = Ueb(d, "Importdateien", arbeitsblatt.Name);
                    }
                    catch (Exception ex)
                    {

                        MeldungsFenster.Zeigen("Fehler bei Übersetzung von Tabellenblatt! " + arbeitsblatt.Name + "\n\n" + ex);
                        return false;
                    }
                }
                #endregion

                // Saving writes the copy only; the source template is not modified, and a message
                // window reports each saved file.
                x.Arbeitsbuch.Save();
                MeldungsFenster.Zeigen("Vorlage gespeichert unter\n\n" + x.Arbeitsbuch.FullName);
            #endregion
            }


            #endregion

            return ok;
        }


        /// <summary>
        /// The translation of a term; where the translator gives an empty string (its query
        /// failed, e.g. after a failed Init), the German term stays.
        /// </summary>
        internal static string Ueb(Dolmetscher d, string kontext, string begriff)
        {
            string uebersetzung = d.Ueb(kontext, begriff);
            return uebersetzung == "" ? begriff : uebersetzung;
        }

        /// <summary>
        /// Opens a Jet 4.0 connection to an .xls workbook; HDRprop goes into HDR and so is Yes or
        /// No, and IMEX=1 has Jet read mixed-type columns as text. The caller owns and disposes the
        /// open connection; on failure a message is shown and null is returned.
        /// </summary>
        public OleDbConnection VerbExcelDS(FileInfo EinzelDatInf, string HDRprop)
        {
            string ExcelDatei = EinzelDatInf.FullName;
            OleDbConnection conn = new OleDbConnection();  // Verbindung A

            // For C:\v\Elbe_Englisch.xls and No this gives Data Source=C:\v\Elbe_Englisch.xls with
            // Extended Properties "Excel 8.0;HDR=No;IMEX=1"; the Jet 4.0 provider runs only in
            // 32-bit processes.
            conn.ConnectionString = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + ExcelDatei + @";Extended Properties= ""Excel 8.0;HDR=" + HDRprop + @";IMEX=1"";";
            try
            {
                conn.Open();
                return conn;
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen("\nFehler beim Verbinden mit der Excel-Datei \n" + EinzelDatInf.Name + " !!\n" + ex);
                return null;
            }
        }
    }
}
