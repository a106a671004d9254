/*
 * Exports chosen buildings into a zip archive. The main and document databases are copied into the
 * folder of the chosen zip path. The main copy is cut down to the chosen Gebaeude and their
 * Liegenschaften. The document files that belong to them and are not marked as present are zipped
 * with both copies. Whether a document counts as present comes from a list file or from the
 * document database, depending on an identification file beside the source database. With that
 * file, DokumenteKennzeichnen also runs on the document copy, and each exported building is
 * recorded in the live database.
 */
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PrjRÜV
{

    /// <summary>
    /// Ausfuehren is the only entry point; the fields below hold state shared across its steps.
    /// </summary>
    public class DatenExport : DatenAustausch
    {
        /// <summary>
        /// Path of the copied main database beside the zip; it is added to the archive and deleted
        /// afterwards.
        /// </summary>
        private string m_ZielMdbPfad;
        /// <summary>
        /// Connection to that copy, used for the building dialog and the deletes, and closed before
        /// zipping.
        /// </summary>
        SYVELIO.DB m_DBZiel = new SYVELIO.DB();
        /// <summary>
        /// Recomputed on every run from the identification file before it is first read, so the
        /// initial true never takes effect.
        /// </summary>
        bool m_fgZentraleDatenbank = true;
        /// <summary>
        /// Upper-case names of documents to leave out of the archive; only the presence of a key is
        /// checked. Nothing here clears it, so entries accumulate across runs on the same instance.
        /// </summary>
        private Dictionary<string, bool> m_DokuVorhandenMap = new Dictionary<string, bool>(20000);


        
        public DatenExport(syneVo.FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, e.g. Haus 'A'
        /// becomes Haus ''A''; null gives an empty string.
        /// </summary>
        private static string SqlText(object wert)
        {
            return Convert.ToString(wert).Replace("'", "''");
        }

        /// <summary>
        /// Each failing step returns at once, so the success message at the end appears only after
        /// the archive was saved.
        /// </summary>
        public void Ausfuehren()
        {
            bool fgTest;
            string sSql;
            string sSaveFilePath;
            string sZielDokuMdbPfad;
            string sZielDokuOrdner;            


            SYVELIO.DB dbQuelleDoku = new SYVELIO.DB();

            SaveFileDialog zipSaveFileDialog = new SaveFileDialog();
            zipSaveFileDialog.OverwritePrompt = true;
            zipSaveFileDialog.RestoreDirectory = true;

            // The default name carries the current date as yyyy-MM-dd, the host name and the user
            // name, each in square brackets; the filter lists only zips starting with
            // RÜVDIG-Export.
            zipSaveFileDialog.FileName = string.Format("RÜVDIG-Export_[{0:yyyy-MM-dd}]_[{1}]_[{2}]", DateTime.Now, Dns.GetHostName(), Environment.UserName);
            zipSaveFileDialog.Title = "Wählen Sie das Zip-Archiv, in das die Daten zu exportieren sind";
            zipSaveFileDialog.Filter = @"Zip-Archive (*.zip)|RÜVDIG-Export*.zip|Alle Dateien (*.*)|*.*";
            if (zipSaveFileDialog.ShowDialog() == DialogResult.OK)
            {
                sSaveFilePath = zipSaveFileDialog.FileName;
            }
            else
            {
                return;
            }
            sZielDokuOrdner = Path.GetDirectoryName(sSaveFilePath);

            string sQuellMdbPfad = "";
            // For Provider=...;Data Source=C:\Daten\x.mdb;Persist Security Info=False the match is
            // C:\Daten\x.mdb; the path must be followed by a semicolon, otherwise nothing matches
            // and the export stops.
            Match myMatch = Regex.Match(m_FormHaupt.m_DB.VerbindungsString, @"(?<=Data Source\w*=\w*).+?(?=;)", RegexOptions.IgnoreCase);
            if (myMatch.Success)
            {
                sQuellMdbPfad = myMatch.Value;
            }
            else
            {
                SYVELIO.MeldungsFenster.Zeigen("kann Quellpfad nicht ermitteln!");
                return;
            }


            m_ZielMdbPfad = Path.Combine(sZielDokuOrdner, Path.GetFileName(sQuellMdbPfad));
            //datenbanken die von der zentrao ausgecheckt werden erhalten immer die Datei
            //[-RÜVDIG Identifikation Server-].txt
            //deshalb wird mit dieser Datei geprüft ob die Datenbank ausgecheckt ist
            string pfadIdent = Path.Combine(Path.GetDirectoryName(sQuellMdbPfad), "[-RÜVDIG Identifikation Server-].txt");
            if (File.Exists(pfadIdent))
            {
                m_fgZentraleDatenbank = true;
            }
            else
            {
                m_fgZentraleDatenbank = false;
            }

            using (SYVELIO.WarteMausZeiger warteMausZeiger = new SYVELIO.WarteMausZeiger(m_FormHaupt))
            {

                try
                {
                    // Both copies overwrite files of the same name in the target folder; if either
                    // copy fails, the error is shown and the export ends.
                    File.Copy(sQuellMdbPfad, m_ZielMdbPfad, true);

                    sZielDokuMdbPfad = Path.Combine(sZielDokuOrdner, Path.GetFileName(m_FormHaupt.m_DokuVwgMdb));
                    File.Copy(m_FormHaupt.m_DokuVwgMdb, sZielDokuMdbPfad, true);
                }
                catch (Exception ex)
                {
                    SYVELIO.MeldungsFenster.Zeigen(ex);
                    return;
                }



                // From here on the copy is edited, not the live database, so the deletes below
                // leave the source untouched.
                string sCon = string.Format("{0};Data Source={1};Persist Security Info=False", m_FormHaupt.m_JetProvider, m_ZielMdbPfad);
                fgTest = m_DBZiel.Verbinden(sCon);
                if (!fgTest)
                {
                    return;
                }


                // The dialog works on the copy and is told whether the database is central; the
                // chosen buildings, partner and list path are read back from it below.
                syneVo.FormPrjRÜVImport fPrjRuevImport = new syneVo.FormPrjRÜVImport();
                fPrjRuevImport.m_FormHaupt = m_FormHaupt;
                fPrjRuevImport.m_DBQuelle = m_DBZiel;
                fPrjRuevImport.EinTitel = "Wählen Sie die zu exportierenden Gebäude";
                fPrjRuevImport.m_Modus = syneVo.FormPrjRÜVImport.Modus.Export;
                fPrjRuevImport.m_fgZentraleDatenbank = m_fgZentraleDatenbank;

                // Cancel or an empty selection ends the export here, leaving the two copies in the
                // target folder.
                if (fPrjRuevImport.ShowDialog() != DialogResult.OK || fPrjRuevImport.AusGebaeudeIdFeld.Count == 0)
                {
                    return;
                }

                if (m_fgZentraleDatenbank)
                {
                    if (File.Exists(fPrjRuevImport.AusDokuListePfad))
                    {
                        using (StreamReader zBlattReader = new StreamReader(fPrjRuevImport.AusDokuListePfad, Encoding.Default))
                        {
                            while (!zBlattReader.EndOfStream)
                            {
                                string dokuname = zBlattReader.ReadLine().ToUpper();
                                // fgTest is still true from connecting to the copy, so every
                                // listed name maps to true; names are upper-cased to match the
                                // upper-case lookup.
                                this.m_DokuVorhandenMap[dokuname] = fgTest; // sonst ist wert bei der nächsten datei false
                            }
                        }
                    }
                }
                else
                {
                    sCon = string.Format("{0};Data Source={1};Persist Security Info=False", m_FormHaupt.m_JetProvider, sZielDokuMdbPfad);
                    fgTest = dbQuelleDoku.Verbinden(sCon);
                    if (!fgTest)
                    {
                        return;
                    }

                    // Without the identification file, the document database copy supplies the
                    // names flagged as present on the server side; that connection is closed again
                    // before the same object is reused.
                    sSql = @"SELECT DateiName FROM T_Dokumente WHERE SERVERSEITIG_VORHANDEN=true";

                    fgTest = dbQuelleDoku.SQLAbfrage(sSql);
                    if (!fgTest) return;
                    while (dbQuelleDoku.Reader.Read())
                    {
                        string dokuname = dbQuelleDoku.Reader[0].ToString().ToUpper();
                        this.m_DokuVorhandenMap[dokuname] = fgTest; // sonst ist wert bei der nächsten datei false
                    }

                    dbQuelleDoku.Reader.Close();
                    dbQuelleDoku.Schliessen();
                }

                // Builds a comma-separated id list, e.g. ids a and b give a,b, which SQLGuidListe
                // turns into the text used inside IN ( ).
                string sGebaeude = "";
                foreach (GebaeudeInfo gebaeudeInfo in fPrjRuevImport.AusGebaeudeIdFeld)
                {
                    if (sGebaeude != string.Empty)
                    {
                        sGebaeude += ",";
                    }
                    sGebaeude += gebaeudeInfo.GebaeudeId;
                }
                sGebaeude = SYVELIO.Allgemein.SQLGuidListe(sGebaeude);

                // Removes every Liegenschaft that owns none of the chosen buildings; the next
                // statement removes every unchosen building, so the copy keeps only the selection
                // and its Liegenschaften.
                sSql = string.Format(@"DELETE FROM T_Liegenschaften WHERE id_guid not in (
     SELECT 
     l.id_guid 
     FROM 
     T_Liegenschaften l,
     T_Gebaeude g
     WHERE 
     l.id_guid = g.id_liegenschaft 
     AND g.id_guid in ( {0} ))", sGebaeude);
                fgTest = m_DBZiel.SQLAktion(sSql);
                if (!fgTest)
                {
                    return;
                }

                sSql = string.Format(@"DELETE FROM T_Gebaeude WHERE id_guid not in ( {0} )", sGebaeude);
                fgTest = m_DBZiel.SQLAktion(sSql);
                if (!fgTest)
                {
                    return;
                }

                // The copy is closed before it is added to the archive.
                m_DBZiel.Schliessen();


                // Reconnects to the document database copy; in the non-central case the earlier
                // connection to it was already closed.
                sCon = string.Format("{0};Data Source={1};Persist Security Info=False", m_FormHaupt.m_JetProvider, sZielDokuMdbPfad);
                fgTest = dbQuelleDoku.Verbinden(sCon);
                if (!fgTest)
                {
                    return;
                }

                List<string> dateiListe = new List<string>();
                foreach (GebaeudeInfo gebaeudeInfo in fPrjRuevImport.AusGebaeudeIdFeld)
                {
                    // Each _ matches any single character, here the literal brackets. For Nr 12
                    // and building 3, LIKE also admits [Gebäude: 30]..., so every row is rechecked
                    // by the regular expression below.
                    sSql = string.Format(@"SELECT DateiName, UDVBezeichnerPfad
FROM T_Dokumente
WHERE
 UDVBezeichnerPfad = '[Liegenschaft: {0}]'
  OR
 UDVBezeichnerPfad LIKE '_Liegenschaft: {0}_ > _Gebäude: {1}_%'
", SqlText(gebaeudeInfo.LiegenschaftNr), SqlText(gebaeudeInfo.GebaeudeNr));

                    fgTest = dbQuelleDoku.SQLAbfrage(sSql);
                    if (!fgTest)
                    {
                        return;
                    }
                    while (dbQuelleDoku.Reader.Read())
                    {
                        string sDokuName = dbQuelleDoku.Reader[0].ToString().Trim();
                        string bezeichnerPfad = dbQuelleDoku.Reader[1].ToString().Trim();
                        // For 12 and 3 this accepts exactly [Liegenschaft: 12] or anything
                        // starting with [Liegenschaft: 12] > [Gebäude: 3], but not [Gebäude: 30].
                        string bezeichnerPattern = string.Format(@"^\[Liegenschaft: {0}\]$|^\[Liegenschaft: {0}\] > \[Gebäude: {1}\]", gebaeudeInfo.LiegenschaftNr, gebaeudeInfo.GebaeudeNr);

                        if (Regex.IsMatch(bezeichnerPfad, bezeichnerPattern, RegexOptions.IgnoreCase))
                        {

                            // Only documents not in the present-map are collected, as full paths
                            // in the document folder; the comparison ignores case.
                            if (!m_DokuVorhandenMap.ContainsKey(sDokuName.ToUpper()))
                            {
                                string sZielPfad = Path.Combine(m_FormHaupt.m_DokuVwgOrdner, sDokuName);
                                dateiListe.Add(sZielPfad);
                            }
                        }
                    }

                    dbQuelleDoku.Reader.Close();
                }

                if (m_fgZentraleDatenbank)
                {
                    // DokumenteKennzeichnen gets the connection string of the document database
                    // copy, so its changes go into the archive; a false result ends the export
                    // before zipping.
                    fgTest = this.DokumenteKennzeichnen(dbQuelleDoku.Verbindung.ConnectionString, m_FormHaupt.m_DokuVwgOrdner);
                    if (fgTest)
                    {
                       //nichts 
                    }
                    else
                    {
                        return;
                    }
                }

                dbQuelleDoku.Schliessen();

                using (ZipFile zip = new ZipFile())
                {
                    using (new SYVELIO.WarteMausZeiger(m_FormHaupt))
                    {
                        try
                        {
                            // Zip64 is used only when size or file count needs it; an empty
                            // directory name puts every file at the archive root.
                            zip.UseZip64WhenSaving = Zip64Option.AsNecessary;

                            zip.AddFile(m_ZielMdbPfad, "");
                            zip.AddFile(sZielDokuMdbPfad, "");
                            foreach (string dokuDatei in dateiListe)
                            {
                                // Documents missing on disk are skipped, and one that cannot be
                                // added is ignored; a failure with the databases or Save shows the
                                // error and ends the export.
                                if (File.Exists(dokuDatei))
                                {
                                    try
                                    {
                                        zip.AddFile(dokuDatei, "");
                                    }
                                    catch (Exception ex)
                                    {
                                        string aa = ex.Message;
                                    }
                                }
                            }

                            zip.Comment = "Dieses Zip-Archiv wurde auf Computer '" + Dns.GetHostName() + "' erstellt";
                            zip.Save(sSaveFilePath);

                        }
                        catch (Exception ex)
                        {
                            SYVELIO.MeldungsFenster.Zeigen(ex);
                            return;
                        }
                    }
                }

                try
                {
                    // The copies are only needed inside the archive; failures deleting them are
                    // ignored.
                    System.IO.File.Delete(sZielDokuMdbPfad);
                    System.IO.File.Delete(m_ZielMdbPfad);
                }
                catch (Exception)
                {
                }

                //------- Gebäude im Bestand auf exportiert setzen
                if (m_fgZentraleDatenbank)
                {
                    // Only for central databases: each chosen building gets a row in the live
                    // database with partner and today's short date; buildings flagged
                    // IstAusgecheckt get the warning text, others NULL. A failed insert ends the
                    // loop, and the success message still follows.
                    string sBemerkungen = "'!!VORSICHT, Gebäude mehrfach ausgecheckt!!'";
                    foreach (GebaeudeInfo gebaeudeInfo in fPrjRuevImport.AusGebaeudeIdFeld)
                    {
                        sSql = string.Format(@"
INSERT INTO T_VERWALTUNG_DATENAUSTAUSCH 
( ProjektPartner, id_gebaeude, ausgecheckt_am, bemerkungen ) 
VALUES( '{0}', {1}, CDATE( '{2}' ), {3} )",
                        SqlText(fPrjRuevImport.AusProjektPartner),
                        SYVELIO.Allgemein.SQLGuidListe(gebaeudeInfo.GebaeudeId),
                        DateTime.Now.ToShortDateString(),
                        gebaeudeInfo.IstAusgecheckt ? sBemerkungen : "NULL");

                        fgTest = m_FormHaupt.m_DB.SQLAktion(sSql);
                        if (!fgTest)
                        {
                            break;
                        }

                    }
                }
                //------- 
            } // using (SYVELIO.WarteMausZeiger warteMausZeiger = new SYVELIO.WarteMausZeiger(m_FormHaupt))

            MessageBox.Show(string.Format("\"{0}\" erfolgreich exportiert", sSaveFilePath), "Mitteilung", MessageBoxButtons.OK, MessageBoxIcon.Information);

        }

    }
}
