/*
 * Runs the import of one import file into the configured tables and provides the file, archive,
 * protocol and database-connection helpers around it. Import first gathers user, password, version
 * and serial data. It then loads the table list, table properties and selection values, and
 * processes each table in turn: it clears and creates a protocol row, reads the objects, imports
 * them by one of three origin variants, moves records to origin projects, runs post-import
 * functions and SQL, and finally updates the protocol row. The protocol methods read
 * m_AktuellerTabellenImport, so it must be set before they are called. The ZIP helpers unpack
 * incoming archives with a path check and pack processed directories.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraReports.UI;
using Ionic.Zip;
using log4net.Repository.Hierarchy;
using Newtonsoft.Json;

namespace syneVo
{
    public partial class AppImport : IDisposable
    {
        #region Funktionen

        // ------------------------------------------------------------------------

        // Importausgangspfad ermitteln
        bool HoleImportAusgangsPfadAusTabelle(ref string ImportAusgangsPfad)
        {
            // Reads every configured import directory; the loop below takes the first one that
            // exists on disk.
            string sSql = string.Format("SELECT Verzeichnis FROM T_Vwg_AppVerzeichnisse_Import");

            // A failed query is the only case that returns false; the ref argument then keeps the
            // value the caller passed in.
            if (!m_DBPara.SQLAbfrage(sSql))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL kann nicht ausgefuehrt werden:\r\n\r\n{0}\r\n", sSql));

                return false;
            }

            // No rows counts as success: the error is only logged, and ImportAusgangsPfad keeps
            // its previous value.
            if (!m_DBPara.Reader.HasRows)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL liefert keine Werte:\r\n\r\n{0}\r\n", sSql));

                return true;
            }

            // Rows are checked in reader order and the first existing directory wins. If none
            // exists, the method still returns true with ImportAusgangsPfad unchanged.
            while (m_DBPara.Reader.Read())
            {
                string stmpPfad = m_DBPara.Reader["Verzeichnis"].ToString().Trim();

                if (Directory.Exists(stmpPfad))
                {
                    ImportAusgangsPfad = stmpPfad;
                    break;
                }
            }

            // Closes the shared reader of m_DBPara after the loop, whether it ended by break or by
            // running out of rows.
            m_DBPara.Reader.Close();

            return true;
        }

        //
        // Import
        //
        bool Import(FileInfo impDat)
        {
            // Only the directory and the name of the file are used here. The directory is passed
            // on to the import variants, and the name appears in the log.
            string msgImportDateiPfad = impDat.DirectoryName;
            string msgImportDateiName = impDat.Name;

            // Cleared before the user lookups, so that if nothing below sets it, the table imports
            // record an empty user rather than one left over from an earlier file.
            m_AppBenutzer = "";

            // A failed user lookup only raises the warning flag; the import continues.
            if (!HoleAlleEingetragenenBenutzer())
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "  BENUTZER:\t  Angemeldeter Benutzer konnte nicht ermittelt werden!");
                m_fgWarnungenAufgetreten = true;           
            }

            // The app and UDV users are loaded and passwords synchronised only when a password
            // change date exists. Failures here set the error flag, but the import still goes on.
            if (PruefePasswortaenderungDatumVorhanden() == true)
            {
                if (!HoleBenutzerApp())
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "BENUTZER:\t  Benutzer der App konnten nicht ermittelt werden!");
                    m_fgFehlerAufgetreten = true;
                }

                if (!HoleBenutzerUDV())
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "BENUTZER:\t  Benutzer der UDV konnten nicht ermittelt werden!");
                    m_fgFehlerAufgetreten = true;
                }

                if (!PasswoerterAbgleichen())
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "PASSWORT:\t  Passwoerter konnten nicht abgeglichen werden!");
                    m_fgFehlerAufgetreten = true;
                }
            }

            // Each of the following metadata lookups (program version, database version, state,
            // area, serial number) only raises the warning flag on failure, never stops the
            // import.
            if (!HoleProgrammversion())
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "  PROGVER: \t  Programmversion konnte nicht ermittelt werden!");
                m_fgWarnungenAufgetreten = true;
            }

            if (!HoleDBversion())
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "  DBVER:   \t  Datenbankversion konnte nicht ermittelt werden!");
                m_fgWarnungenAufgetreten = true;
            }

            if (!HoleDBstand())
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "  DBSTAND: \t  Datenbankstand konnte nicht ermittelt werden!");
                m_fgWarnungenAufgetreten = true;
            }

            if (!HoleDBbereich())
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "  BEREICH: \t  Exportbereich konnte nicht ermittelt werden!");
                m_fgWarnungenAufgetreten = true;
            }

            if (!HoleSeriennummer())
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "  SERIAL:  \t  Serinennummer konnte nicht ermittelt werden!");
                m_fgWarnungenAufgetreten = true;
            }

            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hinweis, "  ------\t----------");
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hinweis, "  START:\t- IMPORT -");
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hinweis, "  ------\t----------");

            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hinweis, string.Format("  DATEI:\t  {0}", msgImportDateiName));

            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hinweis, "  ------\t----------");
            
            // Tabellen Namen einlesen
            if (!HoleTabellenNamen())
            {
                // Failure to load the table list ends this file's import before any table is
                // touched. The two loading steps below abort in the same way.
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t  Tabellen Ids einlesen fehlgeschlagen!");
                m_fgFehlerAufgetreten = true;
                return false;
            }

            // In debug mode the loaded table list is written to the log before processing.
            if (m_fgDebug == true && m_Log != null) TabellenAusgeben();

            // Tabellen Eigenschaften einlesen
            if (!HoleTabellenEigenschaften())
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t  Tabelleneigenschaften einlesen fehlgeschlagen!");
                m_fgFehlerAufgetreten = true;
                return false;
            }

            // Alle Auswahlwerte einlesen und speichern
            if (!HoleAuswahlwerte())
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t  Auswahlwerte einlesen fehlgeschlagen!");
                m_fgFehlerAufgetreten = true;
                return false;
            }

            // Es kann vorkommen, dass nur ein Import der Appliste vorgenommen wurde, der aus einer
            // Änderung des Passwortes besteht. In diesem Fall dürfen nur die Logins abgeglichen werden
            if (m_Tabellen.Count < 1)
            {
                // With a password change pending, an empty table list is a normal result, so the
                // file counts as done.
                if (m_fgPasswortAenderungVorhanden == true)
                    return true;

                // Without a password change, the error is flagged but the method does not return.
                // The loop below then runs zero times and Import still returns true.
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t  Keine Tabellen vorhanden!");
                m_fgFehlerAufgetreten = true;
            }

            // These counters are reset once per file, not per table, so they add up over all
            // tables of this file.
            m_AnzahlNeueDaten = 0;
            m_AnzahlVorhandeneDaten = 0;
            m_AnzahlDokumentEintraege = 0;

            // The existing list is cleared rather than replaced, so any code holding a reference
            // to it sees the emptied list.
            if (m_AnzahlDokumente != null)
            {
                m_AnzahlDokumente.Clear();
            }
            else
            {
                m_AnzahlDokumente = new List<string>();
            }

            //
            // Diese Schleife ist das Herz der Applikation
            //
            foreach (Tabelle tmpTabelle in m_Tabellen)
            {
                // Per-table working state is rebuilt here, so no ids or objects carry over from
                // the previous table.
                m_Ids = new List<string>();

                m_AlleImportObjekte = new List<UDVObjekt>();

                // A fresh protocol record per table. ProtokollLeeren, ProtokollAnlegen and
                // ProtokollUpdate all read this field, so it must be assigned before them.
                m_AktuellerTabellenImport = new TabellenImport(tmpTabelle);
                m_AktuellerTabellenImport.m_Benutzer = m_AppBenutzer;

                // Protokolltabelle leeren
                if (!ProtokollLeeren())
                {
                    // Protocol problems are only warnings; the table is still imported.
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "        \t  Protokolltabelle konnte nicht geleert werden!");
                    m_fgWarnungenAufgetreten = true;
                }

                // Import Protokoll-Zeile anlegen
                if (!ProtokollAnlegen())
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "        \t  Import Protokoll konnte nicht angelegt werden!");
                    m_fgWarnungenAufgetreten = true;
                }

                // Herkuenfte Objekte anlegen
                m_Herkuenfte = new Dictionary<string, ObjektHerkunft>();

                m_fgHerkuenfteVorhanden = false;

                // ObjektHerkunft setzen
                if (!string.IsNullOrWhiteSpace(tmpTabelle.m_HerkunftFeld))
                {
                    m_fgHerkuenfteFeldVorhanden = true;
                }
                else
                {
                    m_fgHerkuenfteFeldVorhanden = false;
                }

                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hinweis, string.Format("  ------\t-------------"));
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hinweis, string.Format("  TAB:  \t  {0}", tmpTabelle.m_TabellenId));
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hinweis, string.Format("  ------\t-------------"));

                // Set again for every table, regardless of the table's settings.
                m_fgDokuImport = true;

                // Mit dem zusätzlichen Parameter IdFeld kann erzwungen werden, eine ID inkrementell mitzuzählen
                // Das gibt es, weil viel auf Alt-Datenbeständen zurückgegriffen wird, in denen keine Id Felder
                // vorhanden sind. Die Zuordnung muss dann anhand des Inkrements erfolgen
                if (tmpTabelle.m_PDFErzeugen && string.IsNullOrWhiteSpace(tmpTabelle.m_IdFeld))
                {
                    // A table that wants PDF reports but has no id field is skipped. The protocol
                    // row is still finished first, so it records the warning status.
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t  Id Feld nicht gesetzt! PDF Berichte koennen nicht erzeugt werden!");

                    m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Warnung, "Id Feld nicht gesetzt! PDF Berichte koennen nicht erzeugt werden!");

                    m_fgFehlerAufgetreten = true;

                    // Import Protokoll-Zeile schreiben
                    if (!ProtokollUpdate())
                    {
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "        \t  Import Protokoll konnte nicht geschrieben werden!");
                        m_fgWarnungenAufgetreten = true;
                    }

                    // continue skips object reading, import, move, post functions and SQL for this
                    // table only. The remaining tables are still processed.
                    continue;
                }

                // Objektdaten einlesen
                if (!HoleObjekte(tmpTabelle))
                {
                    // As with the missing id field, the protocol row is updated with the warning
                    // before the table is skipped.
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t  Objekte einlesen fehlgeschlagen!");

                    m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Warnung, "Objekte einlesen fehlgeschlagen!");

                    m_fgFehlerAufgetreten = true;

                    // Import Protokoll-Zeile schreiben
                    if (!ProtokollUpdate())
                    {
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "        \t  Import Protokoll konnte nicht geschrieben werden!");
                        m_fgWarnungenAufgetreten = true;
                    }

                    continue;
                }

                // Objekte verarbeiten
                if (!m_fgHerkuenfteVorhanden)
                {
                    // Three variants: no origins read, origins read without a fixed table origin
                    // (per-record origins), or a fixed origin set in the table definition. Their
                    // return values are not checked here.
                    OhneHerkuenfteImportieren(tmpTabelle, msgImportDateiPfad);
                }
                else if (string.IsNullOrWhiteSpace(tmpTabelle.m_Herkunft))
                {
                    MitHerkuenftenImportieren(tmpTabelle, msgImportDateiPfad);
                }
                else
                {
                    MitTabellenHerkunftImportieren(tmpTabelle, msgImportDateiPfad);
                }

                // Datensätze verschieben
                if (m_fgHerkuenfteFeldVorhanden)
                {
                    // Herkunft ist im Import Tabellen-Eintrag angegeben
                    if (!string.IsNullOrWhiteSpace(tmpTabelle.m_Herkunft))
                    {
                        // The document database connection is rebuilt for every table that moves
                        // records. If it cannot be opened, the move is skipped and only the status
                        // and error flag record it.
                        if (!DokuDBVerbindungHerstellen())
                        {
                            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t  Verbindung zur Dokumentendatenbank fehlgeschlagen! Datensaetze in Herkunftsprojekte verschieben fehlgeschlagen!");
                            m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Warnung, "Verbindung zur Dokumentendatenbank fehlgeschlagen! Datensaetze in Herkunftsprojekte verschieben fehlgeschlagen!");
                            m_fgFehlerAufgetreten = true;
                        }
                        else if (!InHerkunftVerschieben(tmpTabelle))
                        {
                            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t  Datensaetze in Herkunftsprojekte verschieben fehlgeschlagen!");
                            m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Warnung, "Datensaetze in Herkunftsprojekte verschieben fehlgeschlagen!");
                            m_fgFehlerAufgetreten = true;
                        }
                    }
                    // Herkunft ist NICHT im Tabellen-Eintrag angegeben UND Herkunft-Feld ist vorhanden
                    else
                    {
                        // The table has an origin field but no fixed origin, so nothing can be
                        // moved. This is logged as a warning and counted as an error.
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t  Herkunft nicht gesetzt! Datensaetze koennen nicht in Herkunftsprojekte verschoben werden!");
                        m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Warnung, "Herkunft nicht gesetzt! Datensaetze koennen nicht in Herkunftsprojekte verschoben werden!");
                        m_fgFehlerAufgetreten = true;
                    }
                }

                // Funktionen ausführen:
                FunktionNachImportAusfuehren(tmpTabelle.m_FunktionNachImport);

                // SQLs im SqlNachFunktion-Feld ausfüehren:
                if (!string.IsNullOrWhiteSpace(tmpTabelle.m_SQLnachFunktion))
                {
                    if (m_fgDebug && m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hinweis, string.Format("        \t  SQLs nach Funktion:\r\n\r\n{0}\r\n", tmpTabelle.m_SQLnachFunktion));

                    // Statements are separated by '#'. For example, "UPDATE A SET X=1#DELETE FROM
                    // B" gives two statements. A trailing '#' yields an empty last entry, which is
                    // passed on as well.
                    List<string> tmpSqls = tmpTabelle.m_SQLnachFunktion.Split(new char[] { '#' }).ToList();
                    if (!SQLsNachFunktionAusfuehren(tmpSqls))
                    {
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t  SQLs konnten nicht ausgefuehrt werden!");
                        m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Warnung, "SQLs konnten nicht ausgefuehrt werden!");
                        m_fgFehlerAufgetreten = true;
                    }
                }

                // ProtokollUpdate sets m_Ende again when protocolling is enabled. This assignment
                // therefore matters mainly when m_fgProtokoll is off.
                m_AktuellerTabellenImport.m_Ende = DateTime.Now;

                // Import Protokoll-Zeile schreiben
                if (!ProtokollUpdate())
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "        \t  Import Protokoll konnte nicht geschrieben werden!");
                    m_fgWarnungenAufgetreten = true;
                }
            }

            // Returns true even if individual tables failed. Their outcome is reported only
            // through m_fgFehlerAufgetreten, m_fgWarnungenAufgetreten and the protocol rows.
            return true;
        }
        
        // -------------------------------------------

        // Textwert für SQL maskieren
        static string SqlText(object wert)
        {
            // Doubles single quotes so a value can sit inside a '...' SQL literal; for example,
            // it's becomes it''s. Null becomes an empty string.
            return wert == null ? "" : wert.ToString().Replace("'", "''");
        }

        // Protokoll Daten leeren
        bool ProtokollLeeren()
        {
            // wenn kein Protokoll gewünscht wird, Funktion verlassen
            if (!m_fgProtokoll)
            {
                // A disabled protocol counts as success, so the caller logs nothing.
                return true;
            }

            // Eintrag in der Parameter-DB fehlt, Funktion verlassen
            if (m_ProtokollTage < 1)
            {
                // A retention of zero or fewer days means no cleanup, also treated as success.
                return true;
            }

            // Protocolling is on but the target is incomplete, so this is reported as failure.
            if (string.IsNullOrWhiteSpace(m_ProtokollDatenquelle) || string.IsNullOrWhiteSpace(m_ProtokollTabelle))
            {
                return false;
            }

            try
            {
                // Datenquelle mit Tabelle verbinden
                if (!ProtokollDatenQuelleVerbinden(m_ProtokollDatenquelle))
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("        \t  Verbindung zu Protokoll-Datenquelle nicht moeglich: {0}", m_ProtokollDatenquelle));
                    return false;
                }

                // Stichdatum auswerten (Aktuelles Datum minus Tage in Datenbank-Tabelle T_Vwg_App_Parameter angegeben)
                DateTime dtStichTag = DateTime.Now;
                // The cutoff is today minus the retention days. Only the date part is kept by the
                // format below, so with 30 days every row whose BEGINN lies before midnight of the
                // day 30 days ago is deleted.
                dtStichTag = dtStichTag.AddDays(-1 * m_ProtokollTage);

                string sStichTag = dtStichTag.ToString("dd.MM.yyyy");
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hinweis, string.Format("        \t  Stichdatum fuer Protokoll leeren: {0}", sStichTag));

                // The statement uses TO_DATE with a DD.MM.YYYY pattern, so the protocol data
                // source must accept that function. The table name is inserted from configuration
                // as is.
                string sSql = string.Format("DELETE FROM {0} WHERE BEGINN < TO_DATE('{1}', 'DD.MM.YYYY')", m_ProtokollTabelle, sStichTag);
                if (!ProtokollSQLAusfuehren(sSql))
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("        \t  Protokoll leeren fehlgeschlagen: SQL: {0}", sSql));
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("        \t  Protokoll leeren fehlgeschlagen! Ausnahme aufgetreten!\r\n\r\n{0}\r\n", ex.ToString()));
                return false;
            }

            // Reached only after a successful delete; the current table import is then marked at
            // Hinweis level.
            m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Hinweis);

            return true;
        }

        // Protokoll Daten anlegen
        bool ProtokollAnlegen()
        {
            // wenn kein Protokoll gewünscht wird, Funktion verlassen
            if (!m_fgProtokoll)
            {
                return true;
            }

            if (string.IsNullOrWhiteSpace(m_ProtokollDatenquelle) || string.IsNullOrWhiteSpace(m_ProtokollTabelle))
            {
                return false;
            }

            try
            {
                // Datenquelle mit Tabelle verbinden
                if (!ProtokollDatenQuelleVerbinden(m_ProtokollDatenquelle))
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("        \t  Verbindung zu Protokoll-Datenquelle nicht moeglich: {0}", m_ProtokollDatenquelle));
                    return false;
                }

                // Einfügebefehl:
                string sSql = string.Format("INSERT INTO {0} (ID_GUID,BEGINN,ART,OBJEKT,BEREICH,BENUTZER,STATUS) VALUES('{1}', TO_DATE('{2}', 'DD.MM.YYYY HH24:MI:SS'),'{3}','{4}','{5}','{6}','{7}')",
                    m_ProtokollTabelle,
                    SqlText(m_AktuellerTabellenImport.m_IdGuid),
                    m_AktuellerTabellenImport.m_Start.ToString("dd.MM.yyyy HH:mm:ss"),
                    SqlText(m_AktuellerTabellenImport.m_Art),
                    SqlText(m_AktuellerTabellenImport.m_Objekt),
                    SqlText(m_AktuellerTabellenImport.m_Bereich),
                    SqlText(m_AktuellerTabellenImport.m_Benutzer),
                    SqlText(m_AktuellerTabellenImport.m_Status));

                if (!ProtokollSQLAusfuehren(sSql))
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("        \t  Protokoll anlegen fehlgeschlagen: SQL: {0}", sSql));
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("        \t  Protokoll anlegen fehlgeschlagen! Ausnahme aufgetreten!\r\n\r\n{0}\r\n", ex.ToString()));
                return false;
            }

            m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Hinweis);

            return true;
        }

        // Protokoll-Zeile schreiben
        bool ProtokollUpdate()
        {
            // wenn kein Protokoll gewünscht wird, Funktion verlassen
            if (!m_fgProtokoll)
            {
                return true;
            }

            if (string.IsNullOrWhiteSpace(m_ProtokollDatenquelle) || string.IsNullOrWhiteSpace(m_ProtokollTabelle))
            {
                return false;
            }


            // The end time is stamped only after the early returns, so it is not touched when
            // protocolling is off or the target is incomplete.
            m_AktuellerTabellenImport.m_Ende = DateTime.Now;

            try
            {
                // Datenquelle mit Tabelle verbinden
                if (!ProtokollDatenQuelleVerbinden(m_ProtokollDatenquelle))
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("        \t  Verbindung zu Protokoll-Datenquelle nicht moeglich: {0}", m_ProtokollDatenquelle));
                    return false;
                }

                // Schreibbefehl:
                string sSql = string.Format("UPDATE {0} SET ENDE = TO_DATE('{1}', 'DD.MM.YYYY HH24:MI:SS'), ANZAHL_DATEN = {2}, STATUS = '{3}', PROTOKOLL = '{4}' WHERE ID_GUID = '{5}'",
                    m_ProtokollTabelle,
                    m_AktuellerTabellenImport.m_Ende.ToString("dd.MM.yyyy HH:mm:ss"),
                    m_AktuellerTabellenImport.m_AnzahlDatensaetze.ToString(),
                    SqlText(m_AktuellerTabellenImport.m_Status),
                    SqlText(m_AktuellerTabellenImport.m_Protokoll),
                    SqlText(m_AktuellerTabellenImport.m_IdGuid));

                if (!ProtokollSQLAusfuehren(sSql))
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("        \t  Protokoll schreiben fehlgeschlagen: SQL: {0}", sSql));
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("        \t  Protokoll schreiben fehlgeschlagen! Ausnahme aufgetreten!\r\n\r\n{0}\r\n", ex.ToString()));
                return false;
            }

            return true;
        }

        // --------------------------------------------

        // Importzip-Dateien entpacken
        bool ZipDateienEntpacken()
        {
            // Stays true only if every archive was unpacked (or moved to the error folder) and
            // removed. One bad archive does not stop the others.
            bool liRueckgabe = true;
            
            // Only ZIP files directly in the input folder are handled, not those in subfolders.
            foreach (string ImportZip in Directory.GetFiles(m_EingangImportPfad, "*.zip", SearchOption.TopDirectoryOnly))
            {
                bool fgKopieren = true;

                // Info über Datei-Pfad etc.
                FileInfo fiImportZip = new FileInfo(ImportZip);

                // The archive is unpacked into a folder of its own name beside it; for example,
                // daten.zip goes to m_EingangImportPfad\daten.
                string sImportZipName = fiImportZip.Name.Replace(fiImportZip.Extension, "");
                string sImportZipPfad = Path.Combine(m_EingangImportPfad, sImportZipName);

                //Zip-Datei entpacken
                try
                {
                    using (ZipFile zipFile = ZipFile.Read(ImportZip))
                    {
                        foreach (ZipEntry e in zipFile)
                        {
                            if (!LiegtImVerzeichnis(sImportZipPfad, e.FileName))
                            {
                                throw new InvalidDataException(string.Format("Ungueltiger Pfad in Zip-Datei: {0}", e.FileName));
                            }

                            // Files from an earlier run with the same name are overwritten without
                            // asking.
                            e.Extract(sImportZipPfad, ExtractExistingFileAction.OverwriteSilently);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from reading, checking or extracting lands here. The archive
                    // is then copied to ZipFehler under the output path instead of being unpacked.
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("        \t  Zip-Datei konnte nicht entpackt werden: {0}\r\n\r\nAusnahme:\r\n\r\n{1}\r\n", ImportZip, ex.ToString()));
                    
                    liRueckgabe = false;

                    // Datei nach Fehler-Verzeichnis kopieren
                    fgKopieren = false;

                    // Ziel-Verzeichnis
                    string sTmpVerzeichnisFehler = Path.Combine(m_AusgangImportPfad, "ZipFehler");

                    // Verzeichnis anlegen
                    if (VerzeichnisAnlegen(sTmpVerzeichnisFehler))
                    {

                        // Ziel-Pfad
                        string sTmpKopierPfad = Path.Combine(sTmpVerzeichnisFehler, fiImportZip.Name);

                        try
                        {
                            // Datei kopieren
                            if (DateiKopieren(ImportZip, sTmpKopierPfad))
                            {
                                // Prüfen, ob Datei vorhanden
                                if (File.Exists(sTmpKopierPfad))
                                {
                                    // Fehlerhafte Zip-Datei kopiert
                                    fgKopieren = true;

                                    // Entpack-Verzeichnis löschen, falls vorhanden
                                    if (Directory.Exists(sImportZipPfad))
                                    {
                                        // The partially filled extraction folder is removed only
                                        // after the copy is confirmed on disk, so a failed archive
                                        // leaves no half-extracted data behind.
                                        Directory.Delete(sImportZipPfad, true);
                                    }
                                }
                            }
                            else
                            {
                                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("        \t  Fehlerhafte Zip-Datei konnte nicht kopiert werden!"));
                            }
                        }
                        catch (Exception)
                        {
                            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("        \t  Fehlerhafte Zip-Datei konnte nicht kopiert werden!"));
                        }
                    }
                    else
                    {
                        // Datei nicht kopiert
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("        \t  Fehlerhafte Zip-Datei konnte nicht kopiert werden!"));
                    }
                }

                // Zip-Datei löschen
                if (fgKopieren)
                {
                    // The source archive is deleted after a successful extraction or a confirmed
                    // copy to ZipFehler. A failed delete marks the whole run as failed.
                    try
                    {
                        if (File.Exists(ImportZip))
                        {
                            File.Delete(ImportZip);
                        }
                    }
                    catch (Exception ex)
                    {
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("        \t  Zip-Datei konnte nicht geloescht werden! Datei: {0}\r\n\r\nAusnahme:\r\n\r\n{1}", ImportZip, ex.ToString()));
                        
                        liRueckgabe = false;
                        continue;
                    }
                }
            }

            return liRueckgabe;
        }

        // Prüfen, ob ein Zip-Eintrag innerhalb des Entpack-Verzeichnisses liegt
        static bool LiegtImVerzeichnis(string basis, string eintrag)
        {
            // The base gets exactly one trailing separator, so C:\imp\daten matches
            // C:\imp\daten\a.txt but not a sibling such as C:\imp\datenX\a.txt. The comparison
            // ignores case, as Windows paths do.
            string sBasis = Path.GetFullPath(basis).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string sZiel = Path.GetFullPath(Path.Combine(basis, eintrag));
            return sZiel.StartsWith(sBasis, StringComparison.OrdinalIgnoreCase);
        }

        // Abgearbeitete Import-Dateien zippen
        bool ArchivierteDateienZippen(string Pfad)
        {
            // The archive is created next to the directory; for example, ...\archiv becomes
            // ...\archiv.zip.
            string sZippedPfad = Pfad + ".zip";

            try
            {
                using (ZipFile zipFile = new ZipFile())
                {
                    foreach (string impDateipfad in Directory.GetFiles(Pfad, "*.*", SearchOption.TopDirectoryOnly))
                    {
                        FileInfo impDat = new FileInfo(impDateipfad);

                        // Only files directly in the directory are added, all at the root of the
                        // archive, with no folder structure.
                        zipFile.AddFile(impDateipfad, "");
                    }

                    zipFile.Save(sZippedPfad);
                }
            }
            catch (Exception)
            {
                // On any error while zipping, false is returned and the directory is left
                // untouched.
                return false;
            }

            // The directory is deleted only if the archive file exists. A failed delete returns
            // false even though the archive was written.
            if (File.Exists(sZippedPfad))
                try
                {
                    Directory.Delete(Pfad, true);
                }
                catch (Exception)
                {
                    return false;
                }

            return true;
        }
        
        // Verbindung zur Parameter-DB herstellen
        bool ParaDBVerbindungHerstellen()
        {
            // A new connection object replaces m_DBPara on every call. Error dialogs are turned
            // off so failures only surface through the return value and the log.
            m_DBPara = new SYVELIO.DB();
            m_DBPara.FehlerMeldungAusgeben = false;

            // The connection string is built by Program from the program path and the configured
            // parameter MDB path.
            string sConn = Program.GibVerbindungsStringParameterMdb(Program.ProgPfad, m_MDBParaPfad);

            if (!m_DBPara.Verbinden(sConn))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  Verbindung zur Datenbank fehlgeschlagen!\r\n\r\nPfad: {0}\r\n", m_MDBParaPfad));
                return false;
            }

            return true;
        }

        // Verbindung zur Parameter-DB der Herkunft herstellen
        bool ParaHerkunftDBVerbindungHerstellen(ObjektHerkunft herkunft)
        {
            // The origin's parameter database is expected at <project directory>\cvUDV\cvUDV.mdb.
            m_MDBParaHerkunftPfad = Path.Combine(herkunft.m_ProjektVerzeichnis, "cvUDV", "cvUDV.mdb");

            if (m_MDBParaHerkunftPfad != "")
            {
                // A path counts as absolute if it starts with a backslash or contains a colon.
                // Otherwise it is resolved against the folder of the main parameter MDB; for
                // example, with D:\cfg\para.mdb, projekte\A\cvUDV\cvUDV.mdb becomes
                // D:\cfg\projekte\A\cvUDV\cvUDV.mdb.
                if (!Regex.IsMatch(m_MDBParaHerkunftPfad, "^\\\\|:"))
                    m_MDBParaHerkunftPfad = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_MDBParaHerkunftPfad));
            }
            else
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Pfad zur Herkunft-Parameter-DB ermitteln fehlgeschlagen!"));
                return false;
            }

            // The resolved path stays in m_MDBParaHerkunftPfad, and the connection in
            // m_DBParaHerkunft, for later use.
            m_DBParaHerkunft = new SYVELIO.DB();
            m_DBParaHerkunft.FehlerMeldungAusgeben = false;
            string sConn = Program.GibVerbindungsStringParameterMdb(Program.ProgPfad, m_MDBParaHerkunftPfad);

            if (!m_DBParaHerkunft.Verbinden(sConn))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  Verbindung zur Herkunft-Datenbank fehlgeschlagen!\r\n\r\nPfad: {0}\r\n", m_MDBParaHerkunftPfad));
                return false;
            }

            return true;
        }

        // Verbindung zur Kunden-Datenbank herstellen
        bool ParaKundeDBVerbindungHerstellen()
        {
            // Same pattern as the parameter DB, using the configured customer MDB path.
            m_DBParaKunde = new SYVELIO.DB();
            m_DBParaKunde.FehlerMeldungAusgeben = false;
            string sConn = Program.GibVerbindungsStringParameterMdb(Program.ProgPfad, m_MDBParaKundePfad);

            if (!m_DBParaKunde.Verbinden(sConn))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  Verbindung zur Kunden Datenbank fehlgeschlagen!\r\n\r\nPfad: {0}\r\n", m_MDBParaKundePfad));
                return false;
            }

            return true;
        }

        // Verbindung zur Dokumentendatenbank herstellen
        bool DokuDBVerbindungHerstellen()
        {
            // Pfad zur Dokumenten-DB ermitteln
            if (!GibParAllg("DokuVwg > MdbPfad", ref m_DokuVwgMdb, false))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", "DokuVwg > MdbPfad"));
                return false;
            }

            // Dokumenten Ordner ermitteln
            if (!GibParAllg("DokuVwg > OrdnerDokumente", ref m_DokuVwgOrdner, false))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", "DokuVwg > OrdnerDokumente"));
                return false;
            }

            // Reset on every call, so a data source from an earlier call does not stay in effect
            // when the parameter is now empty or missing.
            m_fgDokuAlternativ = false;
            m_DokuVwgDatenquelle = "";

            // Neue Datenbankverbindung ermitteln:
            GibParAllg("DokuVwg > Datenquelle", ref m_DokuVwgDatenquelle, false);

            // Prüfen, ob Datenquelle vorhanden
            if (!string.IsNullOrWhiteSpace(m_DokuVwgDatenquelle))
            {
                m_fgDokuAlternativ = true;
            }
            
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hinweis, string.Format("        \t  Doku-Datenquelle: " + m_DokuVwgDatenquelle));

            // Pfad absolut?
            if (!Regex.IsMatch(m_DokuVwgOrdner, "^\\\\|:"))
            {
                m_DokuVwgOrdner = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgOrdner));
            }

            // Datenbank verbinden
            if (!m_fgDokuAlternativ)
            {

                if (m_DokuVwgMdb != ""){

                    // Pfad absolut?
                    if (!Regex.IsMatch(m_DokuVwgMdb, "^\\\\|:"))
                    {
                        m_DokuVwgMdb = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgMdb));
                    }
                }
                else
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Pfad zur Dokumenten-DB ermitteln fehlgeschlagen!"));
                    return false;
                }

                // Any connection from an earlier call is closed before it is replaced.
                if (m_DBDoku != null)
                {
                    m_DBDoku.Schliessen();
                }

                m_DBDoku = new SYVELIO.DB();
                m_DBDoku.FehlerMeldungAusgeben = false;

                // First tries to connect without a password. If that fails, it tries again with
                // the password from GibMdbPasswort, and only a second failure is reported.
                string sConn = string.Format("{0};Data Source={1};Persist Security Info=False", m_JetProvider, m_DokuVwgMdb);

                if (!m_DBDoku.Verbinden(sConn))
                {
                    string stmpMdbPasswort = GibMdbPasswort();

                    sConn = string.Format("{0};Data Source={1};Jet OLEDB:Database Password={2}", m_JetProvider, m_DokuVwgMdb, stmpMdbPasswort);

                    if (!m_DBDoku.Verbinden(sConn))
                    {
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Verbindung zur Dokumenten-DB fehlgeschlagen! Pfad: {0}", m_DokuVwgMdb));
                        return false;
                    }
                }
            }
            // Datenbank-Alternative verbinden
            else
            {

                string stmpDatenquelle = "";
                string stmpError = "";

                // With a configured data source, the connection is made through
                // DokuDBAlternativDatenQuelleVerbinden instead of opening the MDB.
                if (!DokuDBAlternativDatenQuelleVerbinden(m_DokuVwgDatenquelle, ref m_DBMSDoku, ref stmpDatenquelle, ref stmpError))
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Verbindung zur Dokumenten-DB fehlgeschlagen! Datenquelle: {0}", m_DokuVwgDatenquelle));
                    return false;
                }

                m_DBDokuAlternativ.FehlerMeldungAusgeben = false;
            }

            // On success, m_fgDokuAlternativ tells which of the two connection paths this call
            // used.
            return true;
        }
        #endregion Funktionen
    }
}
