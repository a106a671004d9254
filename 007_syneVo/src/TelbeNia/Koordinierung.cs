/*
 * Produces a coordination letter as a PDF and files it in the document management.
 * LeseSchriftstueckparametrierung must run first: it fills _plDokEx with the parameter row for the
 * E/F kind and letter type, and every later step reads paths, names and folders from it.
 * Schreiben_ExterneKoord then loads an SQL script from the local mdb and runs it in Oracle for one
 * coordination id. It turns the first result row into Word placeholders, fills the template and
 * converts it to PDF, then moves older letters for that id to the outdated folder and registers
 * the new file. Both database connections are opened in the constructor and closed by
 * BeendenMitMeldung.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using SYVELIO;
using static SYVELIO.Datenbankfunktionen;

namespace TelbeNia
{
    public class Koordinierung
    {
        #region Variable
        mdb _mdb;
        Orcl _orcl;
        /// <summary>
        /// Collects log events from each step; BeendenMitMeldung writes them to the file set in
        /// LeseSchriftstueckparametrierung.
        /// </summary>
        Protokollierung _prot = new Protokollierung();

        /// <summary>
        /// Holds the parameter row for the letter type, keyed by column name; a later read
        /// overwrites entries that have the same key.
        /// </summary>
        Dictionary<string, string> _plDokEx = new Dictionary<string, string>();

        //Dictionary<spaltenname, spaltenwert> platzhalter;
        Dictionary<string, string> _platzhalterliste = new Dictionary<string, string>();
        #endregion
        #region Konstruktoren
        public Koordinierung()
        {
            //Verbindung zur Datenbank der Anwendung 'cvUDV' herstellen; Anbindungsdateiname entspricht dem aktuellen Schnittstellentyp ('LORBEVEL')
            _mdb = new mdb("LORBEVEL");

            //Treiber für Verbindung zur Oracle-Datenbank der aktuellen Schnittstelle erstellen
            _orcl = new Orcl(_mdb.HoleVerbindungsstring("LORBEVEL_SACHINFO"));
        }
        #endregion
        #region Methoden
        /// <summary>
        /// Returns false at the first failing step. Only the script and Oracle query failures go
        /// through BeendenMitMeldung; the others return directly.
        /// </summary>
        public bool Schreiben_ExterneKoord(string E_Eigen_oder_F_Fremdkoordinierung, string kooid, string Typ)
        {
            if (!LeseSchriftstueckparametrierung(E_Eigen_oder_F_Fremdkoordinierung, kooid, Typ))
            {
                // Without a parameter row, _plDokEx lacks the keys used below, so the run must
                // stop here. Oracle's own messages are copied into the log first.
                _prot.Meldungsliste.AddRange(_orcl.Meldungsliste);
                _prot.Meldungsliste.Add(new Protokollierung.Ereignis(true, "Die Parameter konnten nicht aus Oracle eingelesen werden.", false, true, 1));
                return false;
            }

            #region Script-Abfrage aus der syneVo.mdb
            // The script name comes from the parameter row and is escaped by SqlWert; the result
            // is stored under the key Script.
            string sql_izs = "SELECT * FROM T_Allgemeine_Parameter WHERE NAME = '" + SqlWert(_plDokEx["ALLGEMEINEPARAMETER_SCRIPTNAME"]) + "'";
            if (!_mdb.Abfrage("Script", sql_izs, "Name"))
            {
                _prot.Meldungsliste.AddRange(_mdb.Meldungsliste);
                _prot.Meldungsliste.Add(new Protokollierung.Ereignis(true, "Script zur Datenabfrage konnte nicht aus der cvUDV.mdb gelesen werden.", false, true, 1));
                BeendenMitMeldung(_plDokEx["DOKUVWG_ORDNERBEZEICHNUNG"], false, "Script zur Datenabfrage konnte nicht aus der cvUDV.mdb gelesen werden", "");
                return false;
            }
            #endregion
            #region DATENABFRAGE FÜR WORD-PLATZHALTERERSETZUNG
            // Only the first matching row is used. Its Wert column holds the SQL text, in which
            // every PH_KOO_ID is replaced by the escaped id: an id of 12 gives 12, and a quote
            // inside the id is doubled.
            var kvscript = _mdb.AbfragenDict["Script"].First();
            var ausf_skript = kvscript.Value["Wert"].Replace("PH_KOO_ID", SqlWert(kooid));

            // An empty result also counts as failure, because the placeholders and the document
            // key are all taken from the first row.
            if (!_orcl.Abfrage("Projektundgewerke", ausf_skript, "ID") || _orcl.AbfragenDict["Projektundgewerke"].Keys.Count == 0)
            {
                _prot.Meldungsliste.AddRange(_orcl.Meldungsliste);
                _prot.Meldungsliste.Add(new Protokollierung.Ereignis(true, "Oracle-Datenabfrage konnte nicht ausgeführt werden.", false, true, 1));
                BeendenMitMeldung(_plDokEx["DOKUVWG_ORDNERBEZEICHNUNG"], false, "Oracle-Datenabfrage konnte nicht ausgeführt werden", "");
                return false;
            }
            #endregion
            #region WORDVORLAGE NACH DATENERSETZUNG ERZEUGEN
            var vorlg_1 = new Vorlagenverwaltung();
            vorlg_1.Datei = new FileInfo(_plDokEx["VORLAGENPFAD"] + @"\" + _plDokEx["VORLAGENNAME"]);

            //word-objekt erstellen
            WordText WordStift;
            // Each result column becomes one placeholder named after the column, valued from the
            // first row only.
            foreach (DataColumn spalt in _orcl.Abfragen["Projektundgewerke"].Columns)
            {
                Console.WriteLine("***" + spalt.ColumnName + ": ");
                var kv = _orcl.AbfragenDict["Projektundgewerke"].First();
                Console.WriteLine(kv.Value[spalt.ColumnName]);
                // Add throws for a column name already present in _platzhalterliste; the catch
                // turns that into a plain false with no log entry.
                try
                {
                    kv = _orcl.AbfragenDict["Projektundgewerke"].First();
                    _platzhalterliste.Add(spalt.ColumnName, kv.Value[spalt.ColumnName]);
                }
                catch { return false; }
            }
            // The collected pairs are copied into the Word helper, and the console lines only echo
            // each pair.
            WordStift = new WordText();
            foreach (var item in _platzhalterliste)
            {
                WordStift.Platzhalter.Add(item.Key, item.Value);
                Console.WriteLine("***" + WordStift.Platzhalter.Last().Key + ": " + WordStift.Platzhalter.Last().Value);
            }

            //temp-Verzeichnis ermitteln und ggf. anlegen
            string tempDir = System.IO.Path.GetTempPath().ToString() + @"cvUDV\";
            if (!Directory.Exists(tempDir)) { Directory.CreateDirectory(tempDir); }
            var zufallsgen = new Random();
            // The name pattern is prefix, id and a random number from 1000 to 9998, e.g.
            // P_12_4821.docx, so consecutive runs usually get different names.
            var neudatei_doc = new FileInfo(tempDir + @"\" + _plDokEx["NEUERDATEINAME_PRAEFIX"] + "_" + kooid + "_" + zufallsgen.Next(1000, 9999) + ".docx");

            //in tempordner vorhandene gleichnamige dateien löschen
            var dateien = Directory.GetFiles(neudatei_doc.DirectoryName).ToList();
            // Every temp file whose path contains prefix_id is deleted, which clears older letters
            // for this id. A file that cannot be deleted aborts the run with a message.
            _prot.Meldungsliste.Add(new Protokollierung.Ereignis(false, "----------  Bereinige Temp-Ordner:  ----------", false, true, 1));
            foreach (string f in dateien)
            {
                if (f.Contains(_plDokEx["NEUERDATEINAME_PRAEFIX"] + "_" + kooid))
                {
                    try
                    {
                        File.Delete(f);
                        _prot.Meldungsliste.Add(new Protokollierung.Ereignis(false, "alte Datei gelöscht: " + f, false, true, 1));
                    }
                    catch (Exception e)
                    {
                        _prot.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Fehler; Datei \r\n" + f + "\r\nkann nicht aus dem Temp-Ordner gelöscht werden!\r\n" + e, false, true, 1));
                        MeldungsFenster.Zeigen("Fehler; Datei \r\n" + f + "\r\nkann nicht aus dem Temp-Ordner gelöscht werden!\r\n" + e);
                        return false;
                    }
                }
            }

            //Datenübergabe und Word-Start, Platzhalterersetzung, Speichern und Word wieder schließen
            if (!WordStift.Wd_ErsetzeTextmarken(vorlg_1.Datei, neudatei_doc))
            {
                // Without a filled docx there is nothing to convert to PDF, so the run ends here.
                Cursor.Current = Cursors.Default;
                return false;
            }
            #endregion
            #region PDF-ENTSTEHUNG AUS WORDDATEI
            // An empty string signals that conversion failed. The docx is only an intermediate
            // file and is deleted afterwards; a failed delete is ignored because the PDF already
            // exists.
            string neuedatei_pdf = WordText.SpeichereDocAlsPdf(neudatei_doc);
            if (neuedatei_pdf == "") { return false; }
            try
            {
                if (File.Exists(neudatei_doc.FullName)) { File.Delete(neudatei_doc.FullName); }
            }
            catch (Exception)
            { }
            #endregion
            #region DOKUMENTENVERWALTUNG EINSPRINGEN
            DokuVerwg dokuverwg = new DokuVerwg("LORBEVEL", "");

            //alte Koordinierungsbriefe in den Unterordner 'veraltet' verschieben
            string sql_10 = "UPDATE T_DOKUMENTE SET Ordner = '" + SqlWert(_plDokEx["DOKUVWG_ORDNERBEZEICHNUNG_VERALTETE"]) + "' WHERE UDVTabId = '" + SqlWert(_plDokEx["DOKUVWG_UDVTABID"]) +
                "' AND Ordner = '" + SqlWert(_plDokEx["DOKUVWG_ORDNERBEZEICHNUNG"]) + "' AND DateiName LIKE '" + SqlWert(_plDokEx["NEUERDATEINAME_PRAEFIX"]) + "%pdf' " +
                " AND UDVBEZEICHNERPFAD = '[Fremdkoordinierung: " + SqlWert(kooid) + "]' ";
            // Moves entries for this id in the current folder whose file name starts with the
            // prefix and ends in pdf to the outdated folder. It runs before the new PDF is
            // registered, and a failure is only logged while the run goes on.
            if (!dokuverwg.AbfrageOhneErgebnis(sql_10))
            {
                _prot.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Einträge zu veralteten Dokumenten konnten nicht in den 'veraltet'-Ordner verschoben werden.\r\n" + dokuverwg.Meldungsliste.Last().Meldung_Text, false, true, 1));
            }

            //Parameterübergaben an Doku-Verwaltung
            dokuverwg.SetzeParameter(new FileInfo(neuedatei_pdf).Name,  //Dateiname
                _plDokEx["DOKUVWG_BEZEICHNUNG"],                         //Dateibezeichnung
                "[" + _plDokEx["DOKUVWG_BEZEICHNERPFAD_PRAEFIX"] + ": " + _orcl.AbfragenDict["Projektundgewerke"].First().Value[_plDokEx["DOKUVWG_UDVSCHLUESSELFELD"]] + "]",
                _plDokEx["DOKUVWG_UDVTABID"],                           //UDVTabId
                _plDokEx["DOKUVWG_ORDNERBEZEICHNUNG"],                  //aktueller Ordner
                "",                                                     //veralteter Ordner
                _plDokEx["DOKUVWG_UDVSCHLUESSELFELD"],                  //UDVSchluesselFeld
                kooid,                                                  //UDVSchluesselValue
                _plDokEx["DOKUVWG_BEZEICHNERPFAD_PRAEFIX"] + ": " + _orcl.AbfragenDict["Projektundgewerke"].First().Value["KOO_NR"]);

            // The identifier path passed above is built as [prefix: value], where the value is
            // read from the first result row under the column named by DOKUVWG_UDVSCHLUESSELFELD.
            // The outdated folder is set here, separately from SetzeParameter.
            dokuverwg.Dokumentenordner_veraltete = _plDokEx["DOKUVWG_ORDNERBEZEICHNUNG_VERALTETE"];

            FileInfo fil_pdf = new FileInfo(neuedatei_pdf);
            try
            {
                // With overwrite set to false, an existing file with the same name throws; the
                // error is only shown and the run continues to registration.
                System.IO.File.Copy(fil_pdf.FullName, dokuverwg.Dokumentenordner + fil_pdf.Name, false);
            }
            catch (Exception g)
            {
                MeldungsFenster.Zeigen("Fehler; pdf-Datei \r\n" + fil_pdf.FullName + "\r\nkonnte nicht in den DokuVwg-Ordner \r\n" + dokuverwg.Dokumentenordner + "\r\n kopiert werden!\r\n" + g);
            }

            // Registers the copied file in the document management using the parameters set above.
            dokuverwg.schiebeDokumentInDokumentenverwaltung();
            #endregion
            #region Hinweismeldung bzw. im Syvelio: Öffnen des Koordinierungsbriefs
            // The PDF is opened only inside SYVELIO. A failure here returns false even though the
            // letter is already filed.
            if (Allgemein.SindWirBeiSYVELIO())
            {
                //neu erzeugte Datei anzeigen
                try { System.Diagnostics.Process.Start(dokuverwg.Dokumentenordner + fil_pdf.Name); }
                catch (Exception e)
                {
                    MeldungsFenster.Zeigen("Fehler; pdf-Datei \r\n" + dokuverwg.Dokumentenordner + fil_pdf.Name + "\r\nkann nicht geöffnet werden!\r\n" + e);
                    return false;
                }
            }
            #endregion

            return true;
        }

        /// <summary>
        /// The kind and letter type are escaped into the SQL, and ROWNUM serves as the key column
        /// IDTEMP. The method fills _plDokEx and the log file path that Schreiben_ExterneKoord
        /// relies on.
        /// </summary>
        public bool LeseSchriftstueckparametrierung(string E_Eigen_oder_F_Fremdkoordinierung, string kooid, string Typ)
        {
            //Abfrage der Schriftstueckparametrierung
            string sql_pr = "SELECT p.*, ROWNUM AS IDTEMP FROM T_KOO_U_FREMD_PARA_SCHRIFTSTUE p " +
                "WHERE EIGEN_ODER_FREMD = '" + SqlWert(E_Eigen_oder_F_Fremdkoordinierung) + "' AND SCHRIFTSTUECK_TYP='" + SqlWert(Typ) + "'  ";
            _orcl.Abfrage("Paras", sql_pr, "IDTEMP");
            if (_orcl.Status == false || _orcl.AbfragenDict["Paras"].Keys.Count == 0) { return false; }

            // If no row matches, false is returned before the first row is read.
            foreach (var spkey in _orcl.AbfragenDict["Paras"].Values.First()) { _plDokEx[spkey.Key] = _orcl.AbfragenDict["Paras"].First().Value[spkey.Key]; }
            // The log path is the working directory with PROTOKOLLPFAD appended directly; no
            // separator is added between them.
            _prot.Protokolldatei = new FileInfo(Directory.GetCurrentDirectory() + _plDokEx["PROTOKOLLPFAD"]);
            return true;
        }

        /// <summary>
        /// Closes both connections and writes the log before any message is shown. Only a false
        /// status shows MeldungFehler, titled 'Fehler ' plus the topic.
        /// </summary>
        public void BeendenMitMeldung(string Thema, bool StatusRueck, string MeldungFehler, string MeldungErfolg)
        {
            if (_mdb != null) _mdb.VerbSchliessen();
            if (_orcl != null) _orcl.VerbSchliessen();
            _prot.Schreibe();
            Cursor.Current = Cursors.Default;

            if (StatusRueck == false)
                MeldungsFenster.Zeigen(MeldungFehler, "Fehler " + Thema);
        }

        //Hochkommas für SQL-Zeichenkettenliterale verdoppeln
        private static string SqlWert(string wert)
        {
            // Null becomes an empty string, and a'b becomes a''b.
            return wert == null ? "" : wert.Replace("'", "''");
        }
        #endregion
    }
}
