/*
 * Imports changes recorded on a mobile client back into the server databases, together with any
 * documents captured on the device. Ausfuehren lets the user pick a zip export and extracts the
 * client SQLite database, a document Access database and the document files into temporary
 * folders. It refuses an order that has already been imported, according to the Ausspielungen MDB.
 * It then replays each logged INSERT, UPDATE or DELETE that has not yet been applied against the
 * data source mapped to its table, rewriting table names and date literals and writing one log row
 * per statement into T_Import_Letzter. Each data source is opened on first use by
 * DatenQuelleVerbinden and keeps an open transaction, and so does the document database. All of
 * these are committed only if there were no errors and the user confirms; otherwise all are rolled
 * back.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SYVELIO;
using Ionic.Zip;
using StringVerschluesselung;
using syneVo;
using DBFactory = syneVo.DBFactory;

namespace UdvMobil
{
    /// <summary>
    /// Owns the data source connections cached in m_DatenQuellenMap and the temporary document
    /// folder created by Init, and Dispose releases both.
    /// </summary>
    public class ClientImport : IDisposable
    {
        #region private class TabInfo
        /// <summary>
        /// One row of T_Mobil_Themen_Tabs_Db: maps an uppercased client table name to the server
        /// table name and to the name of the data source that holds it.
        /// </summary>
        private class TabInfo
        {
            public string SQLite_TabellenName;
            public string DB_TabellenName;
            public string UdvDatenquelle;
        } /* private class TabInfo */
        #endregion
        #region private class Protokoll
        /// <summary>
        /// One log entry for a replayed client statement, written by
        /// ProtokollLetzterImportSchreiben. The row counts default to "0" because they are inserted
        /// into the SQL without quotes; text fields default to "-".
        /// </summary>
        private class Protokoll
        {
            public string Protokoll_id;
            public string SQL_id;
            public string Auftragsnummer;
            public string Datum;
            public string Client_SQL;
            public string Server_SQL;
            public string Client_Zeilen;
            public string Server_Zeilen;
            public string Status;
            public string Fehlermeldung;
            public Protokoll() { Init(); }
            private void Init()
            {
                Protokoll_id = "-";
                SQL_id = "-";
                Auftragsnummer = "-";
                // Ausfuehren overwrites this default with a year-month-day string.
                Datum = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString();
                Client_SQL = "-";
                Client_Zeilen = "0";
                Server_SQL = "-";
                Server_Zeilen = "0";
                Status = "-";
                Fehlermeldung = "-";
            }
        } /* private class Protokoll */
        #endregion

        #region Felder
        /// <summary>
        /// Host form that supplies parameter lookup, the parameter and document databases, the
        /// document folder and the path of the parameter MDB.
        /// </summary>
        public FormHaupt EinFormHaupt { get; set; }
        /// <summary>
        /// Connection chosen by the last successful DatenQuelleVerbinden call; the replay loop runs
        /// each server statement on it, so it is only valid directly after that call.
        /// </summary>
        private DBFactory m_DB;
        /// <summary>
        /// Regex patterns that Init reads from the general parameters; they stay empty until Init
        /// has run.
        /// </summary>
        string m_ParRegexSQLiteTabelle = string.Empty;
        string m_ParRegexDatum = string.Empty;

        /// <summary>
        /// Keys are uppercased client table names, and when a table name appears twice the first
        /// row wins.
        /// </summary>
        private Dictionary<string, TabInfo> m_TabInfoMap = new Dictionary<string, TabInfo>();
        /// <summary>
        /// Keys are data source names, possibly with the "_SYVELIO" suffix. Each connection holds
        /// an open transaction until Ausfuehren commits or rolls back all of them.
        /// </summary>
        private Dictionary<string, DBFactory> m_DatenQuellenMap = new Dictionary<string, DBFactory>();

        /// <summary>
        /// Decrypted password for the Ausspielungen MDB, used in the Jet connection string when the
        /// import is committed; it stays null if reading it failed.
        /// </summary>
        private string m_datenbankPasswort;

        /// <summary>
        /// Die Transaktion der Dokumentenverwaltung ist offen und wird mit dem Import festgeschrieben oder verworfen
        /// </summary>
        private bool m_dokuTransaktionOffen;

        /// <summary>
        /// In diesem Pfad werden die App-Dokumente extrahiert
        /// </summary>
        private string m_tempPfadDokumente;
        #endregion

        #region Konstruktion und Destruktion
        /// <summary>
        /// Reads the MDB password right away; a failure only shows a message and the object is
        /// still created.
        /// </summary>
        public ClientImport(FormHaupt frmHauptEin)
        {
            EinFormHaupt = frmHauptEin;
            SetzeDatenbankPasswort();
        }

        private void SetzeDatenbankPasswort()
        {
            try
            {
                // Die DLL MUSS eine .config-Datei haben, damit auf 
                //	den Appsettings-Bereich über ConfigurationManager zugegriffen werden kann
                string location = Assembly.GetExecutingAssembly().Location;
                // A missing key makes the indexer return null, so reading Value throws the
                // NullReferenceException that is handled below with a specific hint.
                string encryptedPW = ConfigurationManager
                                     .OpenExeConfiguration(location)
                                     .AppSettings
                                     .Settings["PasswortParameterMdb"].Value;
                // The stored value is encrypted; only the decrypted text is kept.
                m_datenbankPasswort = TripleDes.Decrypt(encryptedPW);
            }
            catch (NullReferenceException)
            {
                MeldungsFenster.Zeigen("Konnte Passwort der Parameter-MDB nicht ermitteln.\r\n" +
                                       "Existiert der Eintrag \"PasswortParameterMdb\"?");
            }
            catch (Exception)
            {
                MeldungsFenster.Zeigen("Unbekannter Fehler beim Ermitteln des Passwortes der Parameter-Datenbank");
            }
        }
        #endregion

        #region Import der Dokumente aus der Exportdatei
        /// <summary>
        /// Importiert die Dokumente in das Dokumentenverzeichnis der Datensenke
        /// </summary>
        /// <param name="importDokumentenVerwaltung">Pfad der Dokumentenverwaltung der Datensenke</param>
        /// <param name="sqliteDb">Datenbankverbindung mit den Informationen der Dokumente</param>
        /// <returns>true == Fehlerfrei oder keine Dokumente, false == Ein Fehler ist aufgetreten</returns>
        private bool ImportiereDokumente(DBSQLite sqliteDb, string importDokumentenVerwaltung)
        {
            // Prüfe, ob Dokumente enthalten sind
            if (!Directory.Exists(Path.Combine(m_tempPfadDokumente, "Dokumente")))
                return true; //Keine Fehler, aber keine Dokumente

            // An existing but empty Dokumente folder also counts as success;
            // m_dokuTransaktionOffen then stays false, so Ausfuehren does not touch the document
            // database transaction.
            if (!Directory.EnumerateFiles(Path.Combine(m_tempPfadDokumente, "Dokumente")).Any())
                return true; //Keine Fehler, aber keine Dokumente

            // Destination folder for the copied document files.
            string dokuZiel = EinFormHaupt.m_DokuVwgOrdner;

            // Ermittle die letzte vergebene DokumentenId
            string sqlCmd =
@"
SELECT 
  wert 
FROM 
  t_vwg_info 
WHERE 
  name = 'letzte DokumentenId' ";
            // The counter is read from the client SQLite database passed in. Only document rows
            // with a higher dokuid count as new: with a value of 120, rows 121 and 122 are copied
            // and row 120 is not.
            if (!sqliteDb.SQLAbfrage(sqlCmd))
            {
                MeldungsFenster.Zeigen("Konnte letzte vergebene DokumentenId nicht ermitteln");
                return false;
            }

            int letzteVergebeneID = 0;
            // If no counter row exists, letzteVergebeneID stays 0 and every row with a positive
            // dokuid is copied.
            if (sqliteDb.Reader.Read())
            {
                if (!int.TryParse(sqliteDb.Reader["wert"].ToString(), out letzteVergebeneID))
                {
                    MeldungsFenster.Zeigen("Konnte letzte vergebene DokumentenId nicht ermitteln");
                    return false;
                }
            }
            // Closes the reader before the document database is used, so the client connection is
            // free again.
            sqliteDb.Reader.Close();

            // The Jet IN clause reads straight from the extracted MDB file, with single quotes in
            // its path doubled. dokuid is not in the column list, so the copied rows do not bring
            // their client ids along.
            sqlCmd =
$@"
INSERT INTO t_dokumente 
( 
  ordner, 
  bezeichnung, 
  dateiname, 
  erstelltam, 
  erfasstam, 
  erfasstvon, 
  bemerkung, 
  dateipfadori, 
  udvverweis, 
  udvschluesselwert, 
  objektbezeichner, 
  udvtabid, 
  udvbezeichnerpfad, 
  aufnahmedatum 
) 
SELECT 
  ordner, 
  bezeichnung, 
  dateiname, 
  erstelltam, 
  erfasstam, 
  erfasstvon, 
  bemerkung, 
  dateipfadori, 
  udvverweis, 
  udvschluesselwert, 
  objektbezeichner, 
  udvtabid, 
  udvbezeichnerpfad, 
  aufnahmedatum 
FROM 
  t_dokumente IN '{importDokumentenVerwaltung.Replace("'", "''")}' 
WHERE 
  dokuid > {letzteVergebeneID} ";

            // On success this transaction stays open; Ausfuehren later commits or rolls it back,
            // depending on m_dokuTransaktionOffen.
            EinFormHaupt.m_DBDoku.TransaktionBeginnen();
            if (!EinFormHaupt.m_DBDoku.SQLAktion(sqlCmd))
            {
                MeldungsFenster.Zeigen("Konnte Einträge der Dokumentenverwaltung nicht in Server-Dokumentenverwaltung kopieren.");
                EinFormHaupt.m_DBDoku.TransaktionAbbrechen();
                return false;
            }

            // Kopiere die Dokumente
            foreach (var fileName in Directory.EnumerateFiles(Path.Combine(m_tempPfadDokumente, "Dokumente")))
            {
                try
                {
                    // Files keep their names and overwrite files of the same name in the
                    // destination folder.
                    File.Copy(
                        fileName,
                        Path.Combine(dokuZiel, Path.GetFileName(fileName)),
                        true);
                }
                catch (Exception e)
                {
                    // A copy failure rolls back the inserted document rows and reports the import
                    // as failed.
                    MeldungsFenster.Zeigen(e.Message, "Fehler beim Kopieren der Dokumente");
                    EinFormHaupt.m_DBDoku.TransaktionAbbrechen();
                    return false;
                }
            }
            // Tells Ausfuehren that the document transaction is still open and must be finished.
            m_dokuTransaktionOffen = true;
            return true;
        }
        #endregion

        #region Ausführung des Imports
        /// <summary>
        /// The workflow runs in order: project number, file selection, Init, extraction, order
        /// check, replay loop, document import, then commit or rollback. Each early return before
        /// the commit leaves the server transactions open until the cached connections are
        /// disposed.
        /// </summary>
        public void Ausfuehren()
        {
            string sqlCmd;
            string zipPfad_import;
            string szipPfad_temp;
            string projektNummer = string.Empty;

            // The parameter holds a project path, and only its last backslash-separated part is
            // used as the project number. For example, "D:\Projekte\4711" gives "4711", which the
            // file filter then uses.
            if (!EinFormHaupt.GibParAllg("mobile UDV > Auskunftssystem > ProjektPfad", ref projektNummer, true))
                return;
            string[] dirNames = Regex.Split( projektNummer, @"\\");
            projektNummer = dirNames[dirNames.Length - 1];

            // The parameter database is also used to query the Ausspielungen MDB through a Jet IN
            // clause.
            DB dbFac = EinFormHaupt.m_DBPara;

            // The Ausspielungen MDB is expected in the same folder as the parameter MDB.
            string mdb_ausspielungen = Path.Combine( Path.GetDirectoryName( EinFormHaupt.m_MDBParaPfad )
                                                   , "cvUDV_Mobil_Ausspielungen.mdb" );

            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Title = "Wählen Sie das Zip-Archiv, aus dem die Daten zu importieren sind";
            // The first filter entry narrows the dialog to export archives named after the project
            // number; the second shows all files.
            ofd.Filter =
                $@"Zip-Archive(*.zip)|({projektNummer})_MobileUdv_Client-Export_[Auftrag_*].zip|Alle Dateien (*.*)|*.*";

            if ( ofd.ShowDialog() == DialogResult.OK )
                zipPfad_import = ofd.FileName;
            else
                return;

            // The client database and the document MDB are extracted directly into the system temp
            // folder and overwrite earlier extractions with the same names.
            szipPfad_temp = Path.GetTempPath();

            using ( var warteTemp = new WarteMausZeiger( EinFormHaupt ) )
            {
                // Initialisieren:
                if ( !Init() )
                    return;

                //Entpacke die zip-Datei
                using ( ZipFile zip = ZipFile.Read( zipPfad_import ) )
                {
                    try
                    {
                        // Only three kinds of entries are extracted and all others are ignored.
                        // Entries below Dokumente keep their relative path, so the files end up in
                        // m_tempPfadDokumente\Dokumente, which is the folder ImportiereDokumente
                        // reads.
                        foreach ( var zipEntry in zip.Entries )
                        {
                            // Whole entry names are compared without regard to case, so a file of
                            // the same name inside a subfolder does not match.
                            if ( zipEntry.FileName.Equals( "cvUdv_Mobil.db3", StringComparison.OrdinalIgnoreCase ) )
                                zipEntry.Extract( szipPfad_temp, ExtractExistingFileAction.OverwriteSilently );
                            else  if ( zipEntry.FileName.Equals( "cvDokuVwg.mdb", StringComparison.OrdinalIgnoreCase ) )
                                zipEntry.Extract( szipPfad_temp, ExtractExistingFileAction.OverwriteSilently );
                            else if (zipEntry.FileName.StartsWith("Dokumente", StringComparison.OrdinalIgnoreCase))
                                zipEntry.Extract(m_tempPfadDokumente, ExtractExistingFileAction.OverwriteSilently);
                        }
                    }
                    catch ( Exception e )
                    {
                        // An extraction error aborts the import before any database has been
                        // opened or changed.
                        MeldungsFenster.Zeigen( e );
                        return;
                    }
                }

                // Ermittle aus dem entpackten $Auftrag.zip den Pfad der benötigten .db3
                string pfad = Path.Combine( szipPfad_temp, "cvUdv_Mobil.db3" );
                // This management database holds T_Import_Letzter and T_SQL_Ausgefuehrt and lies
                // next to the parameter MDB.
                string szipPfad_vwg = Path.Combine( Path.GetDirectoryName( EinFormHaupt.m_MDBParaPfad )
                                                  , "cvUdv_Mobil_Vwg.db3" );
                // ... und verbinde zu der Datenbank:
                using ( DBSQLite dbSQLite_im = new DBSQLite() )
                using ( DBSQLite dbSQLite_ex = new DBSQLite() )
                {
                    // The client database is opened read-only, and FailIfMissing makes the
                    // connection fail if extraction produced no file.
                    string connectionString = $"Data Source={pfad};FailIfMissing=true;Read Only=True";
                    if ( !dbSQLite_im.Verbinden( connectionString ) )
                        return;

                    connectionString = $"Data Source={szipPfad_vwg};FailIfMissing=true";
                    if ( !dbSQLite_ex.Verbinden( connectionString ) )
                        return;

                // Temptabelle zur Aufnahme von Protokolleinträgen leeren
                    dbSQLite_ex.TransaktionBeginnen();
                    // Emptied inside a transaction, so that after this run the table holds only
                    // this run's entries; the commit path copies them into T_SQL_Ausgefuehrt.
                    dbSQLite_ex.SQLAktion( "DELETE FROM T_Import_Letzter" );

                    // Order number of the export. It is read from the client database and used to
                    // check registration and to write every log row.
                    string Auftragsnummer = string.Empty;
                //Ermittle die Auftragsnummer aus der cvUdv_Mobil.db3
                    sqlCmd = @"SELECT Wert FROM T_Vwg_Info WHERE Name = 'Auftragsnummer'";
                    if ( !dbSQLite_im.SQLAbfrage( sqlCmd ) )
                        return;
                    if ( dbSQLite_im.Reader.Read() )
                    {
                        // Only the first column is used, which is Wert from the query above.
                        Auftragsnummer = dbSQLite_im.Reader[ 0 ].ToString();
                        dbSQLite_im.Reader.Close();
                    }
                    else
                    {
                        MeldungsFenster.Zeigen( "kann Auftragsnummer nicht aus cvUdv_Mobil.db3 ermitteln!" );
                        return;
                    }

                    // The order number must parse as a long because it is placed into SQL without
                    // quotes here, in the registration update and in every log insert.
                    if ( !long.TryParse( Auftragsnummer, out _ ) )
                    {
                        MeldungsFenster.Zeigen( "ungültige Auftragsnummer in cvUdv_Mobil.db3!" );
                        return;
                    }

                    // Looks up the order's registration record in the Ausspielungen MDB through
                    // the parameter connection.
                    sqlCmd = $"SELECT * FROM T_Mobil_Ausspielungen IN '{mdb_ausspielungen.Replace( "'", "''" )}' WHERE Id = {Auftragsnummer}";
                    if ( !dbFac.SQLAbfrage( sqlCmd ) )
                        return;
                    if ( dbFac.Reader.Read() )
                    {
                        // A non-empty return date means this order was imported before, so the
                        // import stops; this is the value the commit path writes.
                        string ausgespielt_am = dbFac.Reader[ "zurückgespielt_am" ].ToString();
                        string ausgespielt_durch = dbFac.Reader[ "zurückgespielt_durch" ].ToString();
                        if ( !string.IsNullOrEmpty( ausgespielt_am ) )
                        {
                            MeldungsFenster.Zeigen(
                                $"Auftrag {Auftragsnummer} bereits am {ausgespielt_am} von {ausgespielt_durch} importiert!" );
                            return;
                        }
                    }
                    else
                    {
                        MeldungsFenster.Zeigen( $"Auftrag {Auftragsnummer} nicht in T_Mobil_Ausspielungen registriert!" );
                        return;
                    }

                // Ermittle den Pfad der Verwaltungsdatenbank
                    string mdb_pfad = Path.Combine( Path.GetDirectoryName( EinFormHaupt.m_MDBParaPfad )
                                                  , "cvUdv_Mobil_Vwg.db3" );

                    // This is the same file as the management database already connected above; it
                    // must exist to be attached.
                    if ( !File.Exists( mdb_pfad ) )
                    {
                        MeldungsFenster.Zeigen( $"kann '{mdb_pfad}' nicht finden!" );
                        return;
                    }

                // ... und attache die Datenbank für den gemeinsamen Zugriff:
                    sqlCmd = $"attach database \"{mdb_pfad}\" as vwg";
                    // Attaching it as vwg lets the next query compare the client log with the
                    // applied statements in a single SQL statement.
                    if ( !dbSQLite_im.SQLAktion( sqlCmd ) )
                        return;

                    // Selects client log rows whose id_guid is not yet in T_SQL_Ausgefuehrt, in Id
                    // order, so that statements replay in the order they were recorded. For
                    // example, with ids 1 to 5 and the guids of 1 and 2 already applied, only 3, 4
                    // and 5 are read.
                    sqlCmd =
$@"SELECT * 
FROM T_Vwg_Protokoll p 
WHERE NOT EXISTS 
( 
  SELECT 1 FROM vwg.T_SQL_Ausgefuehrt WHERE SQL_id = p.id_guid 
) 
ORDER BY Id";

                // lese alle SQLs, die noch nicht eingespielt worden sind:
                    if ( !dbSQLite_im.SQLAbfrage( sqlCmd ) )
                        return;
                // Regex SQLite-Tabellenname (Client):
                    Regex rexTabNam =
                        new Regex( m_ParRegexSQLiteTabelle,
                                   RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline );

                // Regex SQLite-Datum (Client):
                    Regex rexDatum = new Regex( m_ParRegexDatum, RegexOptions.IgnoreCase | RegexOptions.Compiled );

                // MatchEvaluator siehe weiter unten
                    MatchEvaluator meDaDe = DatumErsetzen;
                    // Errors decide later whether committing is offered; the changed-row total is
                    // only shown in the confirmation message.
                    int anzahl_Fehler = 0;
                    int anzahl_Zeilen_geaendert = 0;
                    // Every branch below except the skipped statements writes exactly one log row,
                    // and errors never stop the loop.
                    while ( dbSQLite_im.Reader.Read() )
                    {
                        Protokoll protokoll = new Protokoll { Auftragsnummer = Auftragsnummer };
                        // Zero-padded year-month-day, replacing the constructor's date-and-time
                        // text.
                        protokoll.Datum = $"{DateTime.Now.Year}-{DateTime.Now.Month:00}-{DateTime.Now.Day:00}";
                        protokoll.Protokoll_id = dbSQLite_im.Reader[ "Id" ].ToString();
                        protokoll.SQL_id = dbSQLite_im.Reader[ "id_guid" ].ToString();
                        protokoll.Client_SQL = dbSQLite_im.Reader[ "SQL" ].ToString();
                        // Only statements starting with INSERT INTO, UPDATE or DELETE FROM are
                        // replayed, and statements that mention TEMP_KAN_HALT_WART or
                        // TEMP_KAN_SCHACHT_US are left out; skipped statements get no log row and
                        // are therefore selected again on the next import.
                        protokoll.Client_Zeilen = dbSQLite_im.Reader[ "datensaetze_betroffen" ].ToString();

                        //Nur UPDATE, DELETE und INSERT INTO
                        if ( Regex.IsMatch( protokoll.Client_SQL, @"^\s*(INSERT\s+INTO|UPDATE|DELETE\s+FROM)",
                                            RegexOptions.IgnoreCase ) && !Regex.IsMatch( protokoll.Client_SQL, "TEMP_KAN_HALT_WART|TEMP_KAN_SCHACHT_US",
                                                 RegexOptions.IgnoreCase ) )
                        {
                        // Ermittle die Tabelle
                            string sqlite_tabname = string.Empty;
                            // The first match of the table regex, uppercased, is the key into
                            // m_TabInfoMap, because Init stored the keys in upper case.
                            Match m = rexTabNam.Match( protokoll.Client_SQL );
                            if ( m.Success )
                                sqlite_tabname = m.Value.ToUpper();
                            else
                            {
                                // Without a table name the statement cannot be routed, so it is
                                // logged as an error and the loop moves on.
                                protokoll.Fehlermeldung =
                                    $"Protokoll-Nr {protokoll.Protokoll_id}: kann Tabellenname nicht aus SQL ermitteln";
                                ++anzahl_Fehler;

                                ProtokollLetzterImportSchreiben( dbSQLite_ex, protokoll );
                                continue;
                            }

                            // The table exists on the client but has no mapping row, so it is
                            // counted as an error.
                            if ( !m_TabInfoMap.ContainsKey( sqlite_tabname ) )
                            {
                                protokoll.Fehlermeldung =
                                    $"kann SQLite-Tabellenname {sqlite_tabname} nicht in T_Mobil_Themen_Tabs_Db finden";
                                ++anzahl_Fehler;

                                ProtokollLetzterImportSchreiben( dbSQLite_ex, protokoll );
                            }
                            else
                            {
                                TabInfo tabInfo = m_TabInfoMap[ sqlite_tabname ];
                                // On success m_DB points to this table's data source, opened with
                                // a transaction on first use.
                                if ( !DatenQuelleVerbinden( tabInfo.UdvDatenquelle ) )
                                {
                                    protokoll.Fehlermeldung =
                                        $"kann Datenquelle '{tabInfo.UdvDatenquelle}' nicht verbinden";
                                    ++anzahl_Fehler;

                                    ProtokollLetzterImportSchreiben( dbSQLite_ex, protokoll );
                                }
                                else
                                {
                                // Ersetze die in der T_Mobil_Themen_Tabs_Db hinterlegte udv Tabellennamen
                                    string sql_temp = rexTabNam.Replace( protokoll.Client_SQL, tabInfo.DB_TabellenName );
                                // Ersetze SQLite-Datum 2015-01-02 durch UDV-Datum
                                    protokoll.Server_SQL = rexDatum.Replace( sql_temp, meDaDe );
                                    // Every match of the table regex is replaced by the server
                                    // table name, and every date-regex match is rewritten by
                                    // DatumErsetzen. The statement runs inside the source's open
                                    // transaction, so nothing is permanent yet.
                                    if ( !m_DB.SQLAktion( protokoll.Server_SQL ) )
                                    {
                                        // Connections are created with FehlerMeldungAusgeben off,
                                        // so the error text is taken from AusStatus instead of
                                        // being shown in a message box.
                                        protokoll.Fehlermeldung = m_DB.AusStatus;
                                        ++anzahl_Fehler;

                                        ProtokollLetzterImportSchreiben( dbSQLite_ex, protokoll );
                                    }
                                    else
                                    {
                                        protokoll.Status = "ok";
                                        protokoll.Server_Zeilen = m_DB.DatensaetzeBetroffen.ToString();
                                        // Sums the row counts reported by the server, not the
                                        // client counts, for the confirmation message.
                                        anzahl_Zeilen_geaendert += m_DB.DatensaetzeBetroffen;

                                        ProtokollLetzterImportSchreiben( dbSQLite_ex, protokoll );
                                    }
                                }
                            }
                        }
                    }
                // Reader's and transaction's scope ends here
                    dbSQLite_im.Reader.Close();
                    // Finishes the log transaction now, so the rows in T_Import_Letzter remain
                    // even if the import is later rolled back; the abort message points the user
                    // to them.
                    dbSQLite_ex.TransaktionBeenden();
                    string dokuMdbPfad = Path.Combine( szipPfad_temp, "cvDokuVwg.mdb" );
                    // Uses the client connection to read the document id counter and the extracted
                    // MDB as the source; a failure counts as a single error.
                    if (!ImportiereDokumente(dbSQLite_im, dokuMdbPfad))
                        ++anzahl_Fehler;

                    // Commit needs both zero errors and an explicit Yes; the dialog's default
                    // button is No.
                    bool importDbSchreiben = false;
                    if ( anzahl_Fehler == 0 )
                    {
                        if ( MessageBox.Show(
                                $"{Path.GetFileName( zipPfad_import )} erfogreich importiert!\n\n{anzahl_Zeilen_geaendert} " +
                                $"Datensätze wurden verändert\n\n" + $"Möchten Sie diese Änderungen festschreiben?",
                                "Import aus mobiler UDV",
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question,
                                MessageBoxDefaultButton.Button2 ) == DialogResult.Yes )
                            importDbSchreiben = true;
                    }

                    // Commits each data source transaction and then the document transaction, if
                    // ImportiereDokumente left one open.
                    if ( importDbSchreiben )
                    {
                    // Import committen
                        foreach ( var ds in m_DatenQuellenMap )
                            ds.Value.TransaktionBeenden();
                        if ( m_dokuTransaktionOffen )
                            EinFormHaupt.m_DBDoku.TransaktionBeenden();
                        m_dokuTransaktionOffen = false;

                    // Protokoll in die Verwaltungsdatenbank übernehmen
                        using ( DBSQLite src = new DBSQLite() )
                        {
                            // Records this run's statements as applied, so the not-exists filter
                            // above skips them on the next import.
                            connectionString = $"Data Source={szipPfad_vwg};FailIfMissing=true";
                            if ( src.Verbinden( connectionString ) )
                            {
                                sqlCmd =
$@"INSERT INTO T_SQL_Ausgefuehrt 
(SQL_id, Auftragsnummer, Datum, Client_SQL, Client_Zeilen, Server_SQL, Server_Zeilen, Status, Fehlermeldung ) 
SELECT SQL_id, Auftragsnummer, Datum, Client_SQL, Client_Zeilen, Server_SQL, Server_Zeilen, Status, Fehlermeldung 
FROM T_Import_Letzter";
                                src.SQLAktion( sqlCmd );
                            }
                        }

                    // Datenbankverbindung
                        connectionString =
                            $"Provider=Microsoft.Jet.OLEDB.4.0;Data Source={mdb_ausspielungen};Persist Security Info=False;Jet OLEDB:Database Password={m_datenbankPasswort}";

                        // Jet connection to the Ausspielungen MDB, using the password decrypted in
                        // the constructor.
                        DB dbMDB = new DB();
                        if ( !dbMDB.Verbinden( connectionString ) )
                            return;

                        // Stores the return date and the Windows user; the check at the start of
                        // Ausfuehren reads these to refuse a second import of this order.
                        sqlCmd =
$@"UPDATE T_Mobil_Ausspielungen 
SET `zurückgespielt_am` = CDATE( '{DateTime.Now.ToShortDateString()}' ), 
`zurückgespielt_durch` = '{Environment.UserName.AlsTextFuerSql()}' 
WHERE `Id` = {Auftragsnummer}";
                        dbMDB.SQLAktion( sqlCmd );

                        // Rebuilds the host form's table tree for the current table, so the
                        // imported changes become visible.
                        EinFormHaupt.BaumTabellenAufbauen( EinFormHaupt.m_TabellenInfo.Id );
                        return;
                    }

                // Einspielung nicht wollen, Abbruch!
                    foreach ( var ds in m_DatenQuellenMap )
                        ds.Value.TransaktionAbbrechen();
                    // Reached when there were errors or the user declined: every data source
                    // transaction and an open document transaction are rolled back, and the log
                    // rows in T_Import_Letzter are kept.
                    if ( m_dokuTransaktionOffen )
                        EinFormHaupt.m_DBDoku.TransaktionAbbrechen();
                    m_dokuTransaktionOffen = false;

                    // The message reports the error count; if the user only declined the commit,
                    // the count is 0.
                    MeldungsFenster.Zeigen(
                        $"{anzahl_Fehler} Fehler gefunden!\nImport wurde nicht übernommen!\n\nSiehe 'mobile UDV > Einspielungen > letzter Import'" );
                    return;
                }
            }
        }

        // Initialisieren:
        private bool Init()
        {
            // Loads both regex patterns. A false return makes Ausfuehren stop before the zip file
            // is opened.
            if ( !EinFormHaupt.GibParAllg( "mobile UDV > Regex > SQLite-Tabellenname", ref m_ParRegexSQLiteTabelle, true ) )
                return false;

            if ( !EinFormHaupt.GibParAllg( "mobile UDV > Regex > Datum", ref m_ParRegexDatum, true ) )
                return false;

            // Fills the table map from the parameter database; rows already in the map from an
            // earlier call are kept.
            string sqlCmd = @"SELECT SQLIte_TabellenName, UdvDatenquelle, DB_TabellenName 
FROM T_Mobil_Themen_Tabs_Db";
            if ( !EinFormHaupt.m_DBPara.SQLAbfrage( sqlCmd ) )
                return false;
            while ( EinFormHaupt.m_DBPara.Reader.Read() )
            {
                TabInfo tmp = new TabInfo();
                tmp.SQLite_TabellenName = EinFormHaupt.m_DBPara.Reader[ 0 ].ToString().ToUpper();
                tmp.UdvDatenquelle = EinFormHaupt.m_DBPara.Reader[ 1 ].ToString();
                tmp.DB_TabellenName = EinFormHaupt.m_DBPara.Reader[ 2 ].ToString();
                // With duplicate client table names the first row read wins.
                if ( !m_TabInfoMap.ContainsKey( tmp.SQLite_TabellenName ) )
                    m_TabInfoMap[ tmp.SQLite_TabellenName ] = tmp;
            }
            EinFormHaupt.m_DBPara.Reader.Close();

            // Creates a new uniquely named folder (a GUID in "N" format, 32 hex digits) on every
            // call; zip entries below Dokumente are extracted into it, and Dispose deletes it.
            m_tempPfadDokumente = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            
            return true;
        }

        /// <summary>
        /// Builds one INSERT for T_Import_Letzter. SQL_id, Client_SQL, Server_SQL and Fehlermeldung
        /// have single quotes doubled; Protokoll_id, Auftragsnummer and both row counts go in
        /// without quotes, so they must hold numeric text. Returns whether the insert succeeded.
        /// </summary>
        private bool ProtokollLetzterImportSchreiben( DBSQLite oDBVwg, Protokoll ProtEin )
        {
            string sql = $"INSERT INTO T_Import_Letzter " +
                         $"(Protokoll_id, SQL_id, Auftragsnummer, Datum, Client_SQL, Client_Zeilen, Server_SQL, Server_Zeilen, Status, Fehlermeldung ) " +
                         $"VALUES( {ProtEin.Protokoll_id}, " +
                         $"'{ProtEin.SQL_id.Replace( "'", "''" )}', " + $"{ProtEin.Auftragsnummer}, " +
                $"'{ProtEin.Datum}', " + $"'{ProtEin.Client_SQL.Replace( "'", "''" )}', " + $"{ProtEin.Client_Zeilen}, " +
                         $"'{ProtEin.Server_SQL.Replace( "'", "''" )}', " + $"{ProtEin.Server_Zeilen}, " +
                $"'{ProtEin.Status}', " + $"'{ProtEin.Fehlermeldung.Replace( "'", "''" )}' )";
            return oDBVwg.SQLAktion( sql );
        }
        #endregion

        #region Spezifisches für Normbenutzer
        
        /// <summary>
        /// Called for each date-regex match. It tries three forms in turn, and the first that
        /// matches wins: a quoted date with time, a year-month-day date and a day.month.year date.
        /// The whole match is replaced by the returned TO_DATE call, so any text in the match
        /// beyond the date is dropped, for example quotes around a year-month-day value, which are
        /// written again as part of the new call. A match of none of the forms is returned
        /// unchanged.
        /// </summary>
        private string DatumErsetzen( Match m )
        {
            string strEin = m.Value;
            // 2015-01-18 14:12:34 -> to_date(...)
            Match m2 = Regex.Match( strEin, @"'\d{4}(-\d{2}){2} \d{2}(:\d{2}){2}'", RegexOptions.Compiled );
            // The inner match already includes its quotes, so it is inserted as the first argument
            // as it stands.
            if ( m2.Success )
                return $"TO_DATE({m2.Value}, 'YYYY-MM-DD HH24:MI:SS')";
            // 2015-01-18 -> to_date(...)
            m2 = Regex.Match( strEin, @"\d{4}-\d{2}-\d{2}", RegexOptions.Compiled );
            if ( m2.Success )
                return $"to_date( '{m2.Value}', 'YYYY-MM-DD' )";
            // 18.02.2015 -> to_date(...)
            m2 = Regex.Match( strEin, @"(\d{2}\.){2}\d{4}", RegexOptions.Compiled );
            // A day.month.year date keeps its order and gets a matching format mask.
            if ( m2.Success )
                return $"TO_DATE('{m2.Value}', 'DD.MM.YYYY')";
            return m.Value;
        }
        #endregion

        #region DatenbankVerbinden
        /// <summary>
        /// Resolves a data source name, reuses a cached connection if one exists, and otherwise
        /// builds one from the parameter tables and opens a transaction on it. On success m_DB is
        /// the connection to use.
        /// </summary>
        private bool DatenQuelleVerbinden( string DatenQuellenName )
        {
            string sqlCmd;
            // Verbinden zu einer Datenquelle:
            // CMS: Hier Namen anpassen:
            if ( EinFormHaupt.m_fgSYVELIO )
            {
                // In SYVELIO mode a source named "<name>_SYVELIO" is preferred if T_Daten_Quellen
                // contains one; for a source X, "X_SYVELIO" is used if that row exists, otherwise
                // X.
                sqlCmd = $"SELECT * FROM T_Daten_Quellen WHERE Name = '{DatenQuellenName.Replace( "'", "''" )}_SYVELIO'";
                if ( EinFormHaupt.m_DBPara.SQLAbfrage( sqlCmd ) )
                {
                    if ( EinFormHaupt.m_DBPara.Reader.Read() )
                        DatenQuellenName += "_SYVELIO";
                }
            }

            //Ist die Datenquelle schon vorhanden:
            if ( m_DatenQuellenMap.ContainsKey( DatenQuellenName ) )
            {
                // A cached connection already has its transaction open from the first use, so only
                // m_DB is switched.
                m_DB = m_DatenQuellenMap[ DatenQuellenName ];
                return true;
            }

            // Datenquelle ist noch nicht vorhanden

            DB dbPara = EinFormHaupt.m_DBPara;

            string dbmsProvider = string.Empty;
            string connectionString = string.Empty;
            string dbmsName = string.Empty;
            string datenQuelle = string.Empty;
            string Anmeldename = string.Empty;
            string Kennwort = string.Empty;
            try
            {
                // Hole Informationen aus den Parameter-DB
                sqlCmd =
                    $@"SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{DatenQuellenName.Replace( "'", "''" )}'";
                if ( !dbPara.SQLAbfrage( sqlCmd ) )
                    return false;
                // If no matching row exists, all settings stay empty strings and the connection is
                // attempted with them.
                if ( dbPara.Reader.Read() )
                {
                    dbmsProvider = dbPara.Reader[ "Provider" ].ToString();
                    connectionString = dbPara.Reader[ "VerbindungsString" ].ToString();
                    dbmsName = dbPara.Reader[ "DBMS" ].ToString();
                    datenQuelle = dbPara.Reader[ "DatenQuelle" ].ToString();
                    Anmeldename = dbPara.Reader[ "Anmeldename" ].ToString();
                    Kennwort = dbPara.Reader[ "Kennwort" ].ToString();
                }
                dbPara.Reader.Close();

            // Access:
                if ( dbmsName == "Jet" && Path.GetDirectoryName( datenQuelle ) == string.Empty )
                    datenQuelle = Path.GetDirectoryName( EinFormHaupt.m_MDBParaPfad ) + "\\" + datenQuelle;

            // wenn in T_Daten_Quellen kein Kennwort hinterlegt ist,
            // soll "Admin" verwendet werden (nicht der allgemeine Verbindungsstring!)
                if ( Kennwort == string.Empty )
                    Kennwort = "Admin";

            // Verbindunsstring
                connectionString = connectionString.Replace( "^Datenquelle", datenQuelle );
                connectionString = connectionString.Replace( "^Anmeldename", Anmeldename );
                connectionString = connectionString.Replace( "^Kennwort", Kennwort );

            // bei Fehlern wird keine Meldung angezeigt:
                m_DB = new DBFactory();
                // The provider's connection string template uses the placeholders ^Datenquelle,
                // ^Anmeldename and ^Kennwort, which are replaced by the values above. A Jet source
                // given as a bare file name such as daten.mdb is first placed in the parameter
                // MDB's folder. After connecting, a transaction is begun and the connection is
                // cached under the resolved name; a failed connection is not cached, so the next
                // statement for that source tries again.
                m_DB.FehlerMeldungAusgeben = false;

            // verbinden:
                if ( !m_DB.Verbinden( dbmsProvider, connectionString ) )
                    return false;

            // den Import starten, in eine Transaktion werden alle Tabellen in allen Datenquellen geschrieben
                m_DB.TransaktionBeginnen();

            // Liste mit allen Datenquellen füllen:
                m_DatenQuellenMap[ DatenQuellenName ] = m_DB;
            }
            catch ( Exception ex )
            {
                // An exception shows a message; the connection being built is not cached.
                MeldungsFenster.Zeigen( ex );
                return false;
            }

            return true;
        }
        #endregion
        #region destruktion
        /// <summary>
        /// Disposes every cached connection and deletes the temporary document folder. Errors while
        /// deleting are ignored, for example when Init never ran and the path is still null.
        /// </summary>
        public void Dispose()
        {
            foreach ( var pair in m_DatenQuellenMap )
            {
                pair.Value.Dispose();
            }
            try
            {
                Directory.Delete(m_tempPfadDokumente, true);
            }
            catch
            {}
        }
        /// <summary>
        /// Runs the same cleanup if the object is finalized.
        /// </summary>
        ~ClientImport()
        {
            Dispose();
        }
        #endregion
    } /* public class ClientImport : IDisposable */
} /* namespace UdvMobil */
