/*
 * Fills placeholders in the document records with values read by per-object SQL queries. It then
 * turns those records into insert and delete SQL plus a list of source and target files to copy,
 * and queues follow-up SQL and the configured special functions for each table. The error and
 * warning flags these steps set decide the status of the import protocol row, which is built first
 * and written to the parameter database at the end. Placeholder replacement has to run before the
 * doku SQL is built, or the records still carry the raw "^Name$" tokens. The remaining methods
 * write lists to the log, handle files and folders, turn values into SQL literals, read parameters
 * and close connections.
 */
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace syneVo
{
    public partial class AppImport : IDisposable
    {
        /// <summary>
        /// Werte per SQL ersetzen
        /// </summary>
        private bool WertePerSQLErsetzen(Tabelle t)
        {
            // diesmal nicht ständig davon ausgehen, dass die dds einen UDV-Schlüssel enthalten!
            // Auf weitere Schlüssel prüfen!!

            string ObjektId = "";
            // Walks every record in m_DokuDatensaetzeGesamt and replaces each "^Name$" token in
            // thirteen of its text fields with a value from the table's Werte-SQL. ObjektId starts
            // empty and holds the ID of the last queried record, so records with the same ObjektId
            // in a row share one query. If an ID comes back after a different one, it is queried
            // again.
            List<WertErsetzung> wErsetzungen = new List<WertErsetzung>();
            // The records are changed in place. m_DateiName and m_DateiPfadOri are not touched
            // here.
            foreach (DokuDatensatz dds in m_DokuDatensaetzeGesamt)
            {
                // dieselbe Abfrage ("SELECT", besser gesagt die Parameter der LIKE-Bedingung) nur einmal pro GUID ausführen
                // beim ersten Mal und bei einem GUID-Wechsel die Abfrage ausführen
                if (dds.m_ObjektId != ObjektId)
                {
                    // Remember the new ID before querying, so the following records with this ID
                    // reuse the list.
                    ObjektId = dds.m_ObjektId;

                    // SQL ausführen und Ergebnisse in Liste wErsetzungen zwischenspeichern
                    wErsetzungen = WerteErmitteln(dds.m_Id, ObjektId, t);
                }

                // Replacements run in list order, so a later value can also replace a token that
                // an earlier value brought in. Example: a result column "Vorgang" with value
                // "4711" turns "^Vorgang$" into "4711" in every listed field.
                foreach (var we in wErsetzungen)
                {
                    // Platzhalter (zB. ^Vorgang) auch für Pfad und Dateinamen der Doku ersetzen
                    if (dds.m_SpalteDateiname.Contains("^" + we.m_Bezeichnung + "$") || dds.m_Ordner.Contains("^" + we.m_Bezeichnung + "$") || dds.m_Bezeichnung.Contains("^" + we.m_Bezeichnung + "$")
                        || dds.m_ErstelltAm.Contains("^" + we.m_Bezeichnung + "$") || dds.m_ErfasstAm.Contains("^" + we.m_Bezeichnung + "$") || dds.m_ErfasstVon.Contains("^" + we.m_Bezeichnung + "$") || dds.m_Bemerkung.Contains("^" + we.m_Bezeichnung + "$")
                        || dds.m_UDVVerweis.Contains("^" + we.m_Bezeichnung + "$") || dds.m_UDVSchluesselFeld.Contains("^" + we.m_Bezeichnung + "$") || dds.m_UDVSchluesselWert.Contains("^" + we.m_Bezeichnung + "$") ||
                        dds.m_ObjektBezeichner.Contains("^" + we.m_Bezeichnung + "$") || dds.m_UDVTabId.Contains("^" + we.m_Bezeichnung + "$") || dds.m_UDVBezeichnerPfad.Contains("^" + we.m_Bezeichnung + "$"))
                    {
                        // A field is only written back when at least one of the thirteen fields
                        // contains the token. Replace leaves fields without the token as they are.
                        dds.m_SpalteDateiname = dds.m_SpalteDateiname.Replace("^" + we.m_Bezeichnung + "$", we.m_Wert);
                        dds.m_Ordner = dds.m_Ordner.Replace("^" + we.m_Bezeichnung + "$", we.m_Wert);
                        dds.m_Bezeichnung = dds.m_Bezeichnung.Replace("^" + we.m_Bezeichnung + "$", we.m_Wert);
                        dds.m_ErstelltAm = dds.m_ErstelltAm.Replace("^" + we.m_Bezeichnung + "$", we.m_Wert);
                        dds.m_ErfasstAm = dds.m_ErfasstAm.Replace("^" + we.m_Bezeichnung + "$", we.m_Wert);
                        dds.m_ErfasstVon = dds.m_ErfasstVon.Replace("^" + we.m_Bezeichnung + "$", we.m_Wert);
                        dds.m_Bemerkung = dds.m_Bemerkung.Replace("^" + we.m_Bezeichnung + "$", we.m_Wert);
                        dds.m_UDVVerweis = dds.m_UDVVerweis.Replace("^" + we.m_Bezeichnung + "$", we.m_Wert);
                        dds.m_UDVSchluesselFeld = dds.m_UDVSchluesselFeld.Replace("^" + we.m_Bezeichnung + "$", we.m_Wert);
                        dds.m_UDVSchluesselWert = dds.m_UDVSchluesselWert.Replace("^" + we.m_Bezeichnung + "$", we.m_Wert);
                        dds.m_ObjektBezeichner = dds.m_ObjektBezeichner.Replace("^" + we.m_Bezeichnung + "$", we.m_Wert);
                        dds.m_UDVTabId = dds.m_UDVTabId.Replace("^" + we.m_Bezeichnung + "$", we.m_Wert);
                        dds.m_UDVBezeichnerPfad = dds.m_UDVBezeichnerPfad.Replace("^" + we.m_Bezeichnung + "$", we.m_Wert);
                    }
                }
            }
            // Always true. Query errors are only visible through m_fgFehlerAufgetreten, which
            // WerteErmitteln sets.
            return true;
        }

        /// <summary>
        /// Werte per SQL ermitteln
        /// </summary>
        private List<WertErsetzung> WerteErmitteln(string Id, string Obj, Tabelle t)
        {
            // Builds one WertErsetzung per SQL section: the name of the first result column paired
            // with that column's value in the first row. An empty list means no section returned a
            // usable name.
            List<WertErsetzung> wErsetzung = new List<WertErsetzung>();

            // SQL ermitteln
            string sql = t.m_WerteSQL.Replace("^ObjektId", Obj?.Replace("'", "''"));
            // Single quotes in the IDs are doubled before they go into the quoted SQL text. A null
            // ID makes Replace drop the placeholder.
            sql = sql.Replace("^Id", Id?.Replace("'", "''"));

            // SQL-String entlang der Raute zerhacken (für Mehrteilige SQLs, die über T_Doku_Import_Werte_SQL gesetzt werden)
            if (m_fgDebug && m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"        \t  Werte SQL:\r\n\r\n{sql}");
            // The whole text, after the IDs are put in, is split on '#'. Each non-blank section is
            // run as its own query, in order.
            string[] sqlAbschnitt = sql.Split('#');
            foreach (string sqlTemp in sqlAbschnitt)
            {
                // Empty or whitespace-only sections, for example a trailing '#', are skipped and
                // cost no query.
                if (string.IsNullOrWhiteSpace(sqlTemp)) continue;
                // SQLAbfrage opens m_DB.Reader, which is read below and closed at the end of each
                // section, before the next query runs.
                bool ergb = m_DB.SQLAbfrage(sqlTemp);
                if (!ergb)
                {
                    m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, $"      \t  Werte einlesen SQL fehlgeschlagen! SQL:\r\n\r\n{sqlTemp}");
                    m_fgFehlerAufgetreten = true;
                    // On the first failed section the values collected so far are returned and the
                    // later sections never run. The error flag turns the protocol status into
                    // "Fehler".
                    return wErsetzung;
                }
                // der Abfrage-Reader liest die Werte aus -> Tabellen-Array wird erzeugt
                if (m_DB.Reader.HasRows)
                {
                    WertErsetzung wErs = new WertErsetzung();

                    // Felder auslesen (hier nur 1. Feld)
                    if (m_DB.Reader.FieldCount >= 1)
                    {
                        // The column name becomes the placeholder name. A query such as SELECT x
                        // AS Vorgang therefore fills "^Vorgang$".
                        wErs.m_Bezeichnung = m_DB.Reader.GetName(0);
                    }

                    // Werte auslesen (hier nur 1. Datensatz)
                    if (m_DB.Reader.Read())
                    {
                        // Only the first row is read. Any further rows and columns are ignored.
                        wErs.m_Wert = m_DB.Reader[0].ToString();
                    }

                    // Entries with a blank column name are dropped, because they could never match
                    // a "^...$" token.
                    if (!string.IsNullOrWhiteSpace(wErs.m_Bezeichnung)) wErsetzung.Add(wErs);
                }

                // The reader is closed after every section, so the next SQLAbfrage starts clean. A
                // section that returns no rows is closed here as well.
                m_DB.Reader.Close();
            }

            // Holds one entry per section that returned rows with a named first column.
            return wErsetzung;
        }

        /// <summary>
        /// Doku-Import-SQLs erzeugen (Dokumenten-Pfade neuerzeugen)
        /// </summary>
        private bool DokuimportSQLsErzeugen(string DokuVwgOrdner, ref List<DokuDatensatz> DokuDatensaetze, ref List<string> DokuSQLs, ref List<string> DokuLoeschenSQLs, ref List<DokuDatei> DokuDateien, ref List<string> AnzahlDokumente)
        {
            // SQL-INSERTs für Dokumentenimport formulieren
            foreach (DokuDatensatz dds in DokuDatensaetze)
            {
                // For each record, either queues the insert and delete SQL and a file copy (source
                // file and target folder both exist), or logs why not. The ref lists are only
                // appended to, never cleared. It returns false only in the one case below where no
                // target path can be built.
                string DateiNameZiel = "";

                // Quell-Doku-Pfad und Zielpfad-Pfad korrekt
                if (File.Exists(dds.m_DateiPfadOri) && Directory.Exists(DokuVwgOrdner))
                {
                    // Source and target paths are logged at DETAILS level, so each copied document
                    // shows up in the protocol.
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  DOKU: \t  Quelldatei: {dds.m_DateiPfadOri}");

                    // SQL formulieren und übergeben
                    SQLErzeugenDokuimport(dds, ref DokuSQLs, ref DokuLoeschenSQLs);

                    // neuen Datei-Pfad erzeugen, der bei Doku-Import benutzt wird
                    DateiNameZiel = Path.Combine(DokuVwgOrdner, dds.m_DateiName);

                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  DOKU: \t  Zieldatei: {DateiNameZiel}");


                    // The copy itself happens elsewhere. Here the source and target pair is only
                    // recorded in DokuDateien.
                    DokuDateien.Add(new DokuDatei(dds.m_DateiPfadOri, DateiNameZiel));

                    // Anzahl Datensaetze mit doppelten Dokus tracken
                    if (!AnzahlDokumente.Contains(DateiNameZiel)) AnzahlDokumente.Add(DateiNameZiel);
                }

                // es gibt eine Datei-Info, aber eine Datei wird bei doppelten Dokus nicht benötigt, da Doku importierter Datensatz schon vorhanden
                else if (!string.IsNullOrEmpty(dds.m_SpalteDateiname.Trim()))
                {
                    // Fehler 1 - Dokumentenquellpfad unvollständig bzw ungültig
                    // Dokumentenquelle informiert nicht korrekt (keine Datei vorhanden)
                    if (!File.Exists(dds.m_DateiPfadOri))
                    {
                        // A source path that still holds '^' and '$' has a placeholder that no
                        // Werte-SQL value replaced. This case is only a warning, and the record is
                        // skipped without an error.
                        if (dds.m_DateiPfadOri.Contains("^") && dds.m_DateiPfadOri.Contains("$"))
                        {
                            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, $"  DOKU: \t  Folgendes Feld ist nicht in der Datenbank definiert: {dds.m_SpalteDateiname.Replace("^", "").Replace("$", "")}");
                            m_fgWarnungenAufgetreten = true;
                            continue;
                        }

                        // The file name is logged without m_DateiPraefix, so the message shows the
                        // name as it came from the source.
                        m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, $"DOKU: \t  Quelldatei existiert nicht: {dds.m_DateiName.Replace(dds.m_DateiPraefix, "")}");
                        if (!string.IsNullOrEmpty(dds.m_DateiPfadOri.Trim())) m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, $"DOKU: \t   Pfad: {dds.m_DateiPfadOri}");
                        m_fgFehlerAufgetreten = true;
                    }

                    // Fehler 2 - Dokumentenzielpfad unvollständig bzw ungültig
                    // Zielpfad existiert nicht
                    else if (string.IsNullOrEmpty(DateiNameZiel.Trim()))
                    {
                        // DateiNameZiel is only set in the first branch, so it is always empty
                        // here. Reaching this point means the source file exists but DokuVwgOrdner
                        // does not, and the whole generation stops with false. Records with an
                        // empty m_SpalteDateiname and no file pass silently.
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, $"DOKU: \t  Zieldatei konnte nicht ermittelt werden!");
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Ermittelt die nach-Import-SQLs für die Tabellen
        /// </summary>
        private bool SQLnachImportErzeugen(string sql)
        {
            // Splits the after-import SQL on '#' and adds every non-blank section to m_InsertSQLs.
            // Nothing is executed here. Example: "A#  #B" adds "A" and "B".
            if (string.IsNullOrWhiteSpace(sql)) return true; // falls kein SQL existiert, ist das kein Fehler!

            // SQL-String entlang der Raute zerhacken (für Mehrteilige SQLs)
            string[] sqlAbschnitt = sql.Split('#');
            foreach (string sqlTemp in sqlAbschnitt)
            {
                if (string.IsNullOrWhiteSpace(sqlTemp)) continue;
                // Sections are added untrimmed and in their original order, after whatever
                // m_InsertSQLs already holds.
                m_InsertSQLs.Add(sqlTemp);
            }

            return true;
        }

        /// <summary>
        /// Sonderfunktionen für Tabelle ausführen
        /// </summary>
        private bool FunktionNachImportAusfuehren(string funktionen)
        {
            // Runs a comma-separated list of special functions. Each item is either "Name" or
            // "Name|Level", where the level (INFO/INFORMATION or WARN/WARNUNG, in any case)
            // softens a failure. The result is false only if some function failed as an error.
            if (string.IsNullOrWhiteSpace(funktionen)) return true; // falls keine Sonderfunktion existiert, ist das kein Fehler!

            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  START:\t  Sonderfunktionen ausfuehren");

            bool fgOk = true;
            // fgWarnung stays true while no warning has occurred and becomes false on the first
            // WARN failure, so it reads inverted compared to its name.
            bool fgWarnung = true;

            // Item names are used as written between the commas, so a space after a comma stays
            // part of the next name.
            string[] funktionen_split = funktionen.Split(',');

            // FormHaupt nur für m_Ids und m_LogExtern öffnen!
            string AppPfad = Directory.GetCurrentDirectory();
            // The database path depends on whether the working directory already contains
            // "syneVo". If it does, syneVo.mdb is taken from it directly, otherwise from its
            // syneVo subfolder.
            FormHaupt frmHaupt = new FormHaupt(AppPfad.Contains("syneVo") ? System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "syneVo.mdb") : System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "syneVo", "syneVo.mdb"), "Deutsch", null, null);
            // The form gets the import log and ID list, so the special functions write to the same
            // protocol and see the same IDs.
            if (frmHaupt != null)
            {
                if (m_Log != null) frmHaupt.m_LogExtern = m_Log;
                frmHaupt.m_IdsExtern = m_Ids;
            }

            foreach (string funktion in funktionen_split)
            {
                if (funktion.Contains("|"))
                {
                    string[] funktion_split = funktion.Split('|');
                    // Only the name before the '|' is passed to the function. Text after a second
                    // '|' is ignored.
                    Sonderfunktionen sofu_split = new Sonderfunktionen(frmHaupt, funktion_split[0], EinToolStripProgressBar, EinToolStripLabel);

                    if (!sofu_split.Ausfuehren())
                    {
                        // An INFO failure is only logged at DETAILS level and does not touch any
                        // flag or the return value.
                        if (funktion_split[1].ToUpper().Trim() == "INFO" || funktion_split[1].ToUpper().Trim() == "INFORMATION")
                        {
                            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"        \t  Sonderfunktion nicht vollständig durchgeführt! Funktion: {funktion_split[0]}");
                            continue;
                        }
                        else if (funktion_split[1].ToUpper().Trim() == "WARN" || funktion_split[1].ToUpper().Trim() == "WARNUNG")
                        {
                            // A WARN failure sets the global warning flag and marks the table with
                            // a warning, but fgOk stays true.
                            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, $"        \t  Sonderfunktion nicht vollständig durchgeführt! Funktion: {funktion_split[0]}");
                            m_fgWarnungenAufgetreten = true;
                            fgWarnung = false;
                            continue;
                        }

                        // Any other level, including an empty one as in "Name|", counts as an
                        // error.
                        m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, $"      \t  Sonderfunktion fehlgeschlagen! Funktion: {funktion_split[0]}");
                        m_fgFehlerAufgetreten = true;
                        fgOk = false;
                        continue;
                    }
                }
                else
                {
                    // An item without '|' has no level, so every failure is an error.
                    Sonderfunktionen sofu_single = new Sonderfunktionen(frmHaupt, funktion, EinToolStripProgressBar, EinToolStripLabel);
                    if (!sofu_single.Ausfuehren())
                    {
                        m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, $"      \t  Sonderfunktion fehlgeschlagen! Funktion: {funktion}");
                        m_fgFehlerAufgetreten = true;
                        fgOk = false;
                    }
                }
            }

            if (frmHaupt != null)
            {
                // The form's connections are closed one by one before Close. Each is checked for
                // null, since not every one has to be open.
                if (frmHaupt.m_DBPara != null) frmHaupt.m_DBPara.Schliessen();
                if (frmHaupt.m_DB != null) frmHaupt.m_DB.Schliessen();
                if (frmHaupt.m_DBDoku != null) frmHaupt.m_DBDoku.Schliessen();
                if (frmHaupt.m_DBDokuAlternativ != null) frmHaupt.m_DBDokuAlternativ.Schliessen();
                frmHaupt.Close();
            }

            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  ENDE: \t  Sonderfunktionen ausfuehren");

            // Example: "A|WARN,B" with A failing and B succeeding logs a warning, sets the table
            // status to WARNUNG and returns true.
            if (!fgOk)
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, $"      \t  Funktion nach Import fehlgeschlagen!");
                m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.FEHLER, $"Funktion nach Import fehlgeschlagen!");
            }
            else if (fgOk && !fgWarnung)
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, $"        \t  Funktion nach Import konnte nicht vollständig durchgeführt werden!");
                m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.WARNUNG, $"Funktion nach Import konnte nicht vollständig durchgeführt werden!");
            }

            // Warnings do not make the result false, so callers only stop on real errors.
            return fgOk;
        }

        /// <summary>
        /// SQLs nach Funktion in einer Transaktion ausführen
        /// </summary>
        private bool SQLsNachFunktionAusfuehren(List<string> SQLs)
        {
            // All SQL after the functions runs in one transaction on m_DB. On the first failure it
            // is rolled back, so none of these changes stay.
            m_DB.TransaktionBeginnen();

            // SQLsAusfuehren receives the context text "nach Funktion" together with the list.
            if (!SQLsAusfuehren(SQLs, "nach Funktion"))
            {
                m_DB.TransaktionAbbrechen();
                return false;
            }

            m_DB.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// Detail-Dokuimport-SQLs erzeugen
        /// </summary>
        private bool SQLErzeugenDokuimport(DokuDatensatz dds, ref List<string> DokuSQLs, ref List<string> DokuLoeschenSQLs)
        {
            // Fills the insert template and the delete template with the same values from one
            // record. Text values go through SQLAusString and date values through
            // DateTimeAusString and SQLAusDateTime.
            string DokuImportInsertSQL = m_DokuImportInsertSQL; // Platzhalter in SQL-Text ersetzen:
            string DokuImportLoeschenSQL = m_DokuImportLoeschenSQL;
            // Strings become quoted literals with doubled single quotes, or NULL when empty.
            // Example: "it's" becomes 'it''s'.
            DokuImportInsertSQL = DokuImportInsertSQL.Replace("^Ordner", SQLAusString(dds.m_Ordner));
            DokuImportInsertSQL = DokuImportInsertSQL.Replace("^Bezeichnung", SQLAusString(dds.m_Bezeichnung));
            DokuImportInsertSQL = DokuImportInsertSQL.Replace("^DateiName", SQLAusString(dds.m_DateiName));
            // A date that does not parse becomes DateTime.MinValue and is written as NULL. A date
            // that parses becomes CDATE(...) or TO_DATE(...), depending on m_fgDokuAlternativ.
            DokuImportInsertSQL = DokuImportInsertSQL.Replace("^ErstelltAm", SQLAusDateTime(DateTimeAusString(dds.m_ErstelltAm)));
            DokuImportInsertSQL = DokuImportInsertSQL.Replace("^ErfasstAm", SQLAusDateTime(DateTimeAusString(dds.m_ErfasstAm)));
            DokuImportInsertSQL = DokuImportInsertSQL.Replace("^ErfasstVon", SQLAusString(dds.m_ErfasstVon));
            DokuImportInsertSQL = DokuImportInsertSQL.Replace("^Bemerkung", SQLAusString(dds.m_Bemerkung));
            DokuImportInsertSQL = DokuImportInsertSQL.Replace("^DateiPfadOri", SQLAusString(dds.m_DateiPfadOri));
            DokuImportInsertSQL = DokuImportInsertSQL.Replace("^UDVVerweis", SQLAusString(dds.m_UDVVerweis));
            DokuImportInsertSQL = DokuImportInsertSQL.Replace("^UDVSchluesselFeld", SQLAusString(dds.m_UDVSchluesselFeld));
            DokuImportInsertSQL = DokuImportInsertSQL.Replace("^UDVSchluesselWert", SQLAusString(dds.m_UDVSchluesselWert));
            DokuImportInsertSQL = DokuImportInsertSQL.Replace("^ObjektBezeichner", SQLAusString(dds.m_ObjektBezeichner));
            DokuImportInsertSQL = DokuImportInsertSQL.Replace("^UDVTabId", SQLAusString(dds.m_UDVTabId));
            DokuImportInsertSQL = DokuImportInsertSQL.Replace("^UDVBezeichnerPfad", SQLAusString(dds.m_UDVBezeichnerPfad));
            DokuImportInsertSQL = DokuImportInsertSQL.Replace("^Aufnahmedatum", SQLAusDateTime(DateTimeAusString(dds.m_Aufnahmedatum)));

            // The delete template gets the same fifteen placeholders, so it can match the row that
            // the insert would create.
            DokuImportLoeschenSQL = DokuImportLoeschenSQL.Replace("^Ordner", SQLAusString(dds.m_Ordner));
            DokuImportLoeschenSQL = DokuImportLoeschenSQL.Replace("^Bezeichnung", SQLAusString(dds.m_Bezeichnung));
            DokuImportLoeschenSQL = DokuImportLoeschenSQL.Replace("^DateiName", SQLAusString(dds.m_DateiName));
            DokuImportLoeschenSQL = DokuImportLoeschenSQL.Replace("^ErstelltAm", SQLAusDateTime(DateTimeAusString(dds.m_ErstelltAm)));
            DokuImportLoeschenSQL = DokuImportLoeschenSQL.Replace("^ErfasstAm", SQLAusDateTime(DateTimeAusString(dds.m_ErfasstAm)));
            DokuImportLoeschenSQL = DokuImportLoeschenSQL.Replace("^ErfasstVon", SQLAusString(dds.m_ErfasstVon));
            DokuImportLoeschenSQL = DokuImportLoeschenSQL.Replace("^Bemerkung", SQLAusString(dds.m_Bemerkung));
            DokuImportLoeschenSQL = DokuImportLoeschenSQL.Replace("^DateiPfadOri", SQLAusString(dds.m_DateiPfadOri));
            DokuImportLoeschenSQL = DokuImportLoeschenSQL.Replace("^UDVVerweis", SQLAusString(dds.m_UDVVerweis));
            DokuImportLoeschenSQL = DokuImportLoeschenSQL.Replace("^UDVSchluesselFeld", SQLAusString(dds.m_UDVSchluesselFeld));
            DokuImportLoeschenSQL = DokuImportLoeschenSQL.Replace("^UDVSchluesselWert", SQLAusString(dds.m_UDVSchluesselWert));
            DokuImportLoeschenSQL = DokuImportLoeschenSQL.Replace("^ObjektBezeichner", SQLAusString(dds.m_ObjektBezeichner));
            DokuImportLoeschenSQL = DokuImportLoeschenSQL.Replace("^UDVTabId", SQLAusString(dds.m_UDVTabId));
            DokuImportLoeschenSQL = DokuImportLoeschenSQL.Replace("^UDVBezeichnerPfad", SQLAusString(dds.m_UDVBezeichnerPfad));
            DokuImportLoeschenSQL = DokuImportLoeschenSQL.Replace("^Aufnahmedatum", SQLAusDateTime(DateTimeAusString(dds.m_Aufnahmedatum)));

            // The insert is always queued. The delete is only queued when the caller passed a
            // delete list.
            DokuSQLs.Add(DokuImportInsertSQL);
            if (DokuLoeschenSQLs != null)
                DokuLoeschenSQLs.Add(DokuImportLoeschenSQL);

            return true;
        }

        /// <summary>
        /// TABELLEN in Log-Datei protokollieren
        /// </summary>
        private bool TabellenAusgeben()
        {
            // Returns false only when the table list is missing. Without a log it does nothing and
            // still returns true.
            if (m_Tabellen == null) return false;

            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  ------\t---------------------");
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  START:\t- TABELLEN AUSGEBEN -");

            foreach (Tabelle t in m_Tabellen)
            {
                // One tab-separated line per table: ID, data source and target table.
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  TAB:  \t  {t.m_TabellenId}\t{t.m_Datenquelle}\t{t.m_ZielTabelle}");
            }

            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  ENDE: \t- TABELLEN AUSGEBEN -");
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  ------\t---------------------");

            return true;
        }

        /// <summary>
        /// OBJEKTE in Log-Datei protokollieren
        /// </summary>
        private bool ObjekteAusgeben()
        {
            // Same pattern as TabellenAusgeben, with one line per import object ID.
            if (m_ImportObjekte == null) return false;

            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  ------\t--------------------");
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  START:\t- OBJEKTE AUSGEBEN -");

            foreach (UDVObjekt o in m_ImportObjekte)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  OBJ:  \t  {o.m_ObjektId}");
            }

            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  ENDE: \t- OBJEKTE AUSGEBEN -");
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  ------\t--------------------");

            return true;
        }

        /// <summary>
        /// WERTE in Log-Datei protokollieren
        /// </summary>
        private bool WerteAusgeben()
        {
            // Logs each field value with table ID, object ID, name, value and type, tab-separated.
            if (m_Werte == null) return false;

            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  ------\t------------------");
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  START:\t- WERTE AUSGEBEN -");

            foreach (FeldWert fw in m_Werte)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  WERT: \t  {fw.m_TabellenId}\t{fw.m_ObjektId}\t{fw.m_FeldName}\t{fw.m_FeldWert}\t{fw.m_FeldTyp}");
            }

            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  ENDE: \t- WERTE AUSGEBEN -");
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  ------\t------------------");

            return true;
        }

        /// <summary>
        /// SQLs in Log-Datei protokollieren
        /// </summary>
        private bool SQLsAusgeben()
        {
            // Logs every queued SQL in the order insert, doku delete, doku insert. Lists that are
            // null are skipped.
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  ------\t-----------------");
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  START:\t- SQLs AUSGEBEN -");

            if (m_InsertSQLs != null)
                foreach (string InsertSQL in m_InsertSQLs)
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  SQL:  \t  {InsertSQL}");
                }

            if (m_DokuLoeschenSQLs != null)
                foreach (string sql in m_DokuLoeschenSQLs)
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  SQL:  \t  {sql}");
                }

            if (m_DokuSQLs != null)
                foreach (string sql in m_DokuSQLs)
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  SQL:  \t  {sql}");
                }

            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  ENDE: \t- SQLs AUSGEBEN -");
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DETAILS, $"  ------\t-----------------");

            return true;
        }

        /// <summary>
        /// Spaltenheader in SQL (1 Begrenzer bei ACCESS, 2 bei MYSQL)
        /// </summary>
        private string FeldNameMitTrenner(string FeldNameEin)
        {
            // Wraps a column name in the delimiter of the current DBMS: a backtick for Jet and a
            // double quote for every other DBMS. Example: Name becomes `Name` under Jet.
            char trenner = '"'; // für MYSQL
            if (m_DBMS == DBMS.Jet) // für ACCESS
                trenner = '`';
            return (trenner + FeldNameEin + trenner);
        }

        /// <summary>
        /// VERZEICHNIS ANLEGEN (WENN NICHT VORHANDEN)
        /// </summary>
        private bool VerzeichnisAnlegen(string Verzeichnis)
        {
            try
            {
                // CreateDirectory also creates any missing parent folders. An existing folder is
                // left as it is.
                if (!Directory.Exists(Verzeichnis))
                {
                    Directory.CreateDirectory(Verzeichnis);
                }
            }
            catch (Exception ex)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, $"      \t  Verzeichnis konnte nicht erstellt werden!\r\n\r\nVerzeichnis: {Verzeichnis}\r\n\r\nAusnahme:\r\n\r\n{ex}\r\n");
                else
                    if (m_fgDebug) SYVELIO.MeldungsFenster.Zeigen(ex.ToString());
                // Without a log the exception is shown in a message box, and only in debug mode.
                // Otherwise it is dropped, and only the false result remains.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Verzeichnis löschen
        /// </summary>
        private bool VerzeichnisLoeschen(string Verzeichnis)
        {
            try
            {
                if (Directory.Exists(Verzeichnis))
                {
                    // Deletes recursively, including all files and subfolders.
                    Directory.Delete(Verzeichnis, true);
                }
            }
            catch (Exception ex)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, $"        \t  Verzeichnis konnte nicht geloescht werden!\r\n\r\nVerzeichnis: {Verzeichnis}\r\n\r\nAusnahme:\r\n\r\n{ex}\r\n");
                else
                    if (m_fgDebug) SYVELIO.MeldungsFenster.Zeigen(ex.ToString());
                // A failed delete is only a warning and still returns true, so cleanup never stops
                // the import.
                return true;
            }
            return true;
        }

        /// <summary>
        /// Datei-Kopie
        /// </summary>
        private bool DateiKopieren(string Quelldatei, string Zieldatei)
        {
            try
            {
                // An existing target file is overwritten.
                File.Copy(Quelldatei, Zieldatei, true);
            }
            catch (Exception ex)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, $"      \t  Datei konnte nicht kopiert werden!\r\n\r\nQuelldatei: {Quelldatei}\r\nZieldatei: {Zieldatei}\r\n\r\nAusnahme:\r\n\r\n{ex}\r\n");
                else
                    if (m_fgDebug) SYVELIO.MeldungsFenster.Zeigen(ex.ToString());
                // A failed copy returns false and is logged as an error, unlike the delete
                // helpers.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Datei-Löschen
        /// </summary>
        private bool DateiLoeschen(string Quelldatei)
        {
            try
            {
                // A missing file is not an error. A failed delete is logged as a warning and
                // returns true, like VerzeichnisLoeschen.
                if (File.Exists(Quelldatei))
                    File.Delete(Quelldatei);
            }
            catch (Exception ex)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.WARNUNG, $"        \t  Datei konnte nicht geloescht werden!\r\n\r\nQuelldatei: {Quelldatei}\r\n\r\nAusnahme:\r\n\r\n{ex}\r\n");
                else
                    if (m_fgDebug) SYVELIO.MeldungsFenster.Zeigen(ex.ToString());
                return true;
            }
            return true;
        }

        /// <summary>
        /// Import-PROTOKOLL im Datenbankobjekt schreiben
        /// </summary>
        private bool ImportProtokollErzeugen(string Datei)
        {
            // Protokolltext aus Datei einlesen
            string Protokoll = "Protokolldatei nicht vorhanden!";
            // Reads the log file as it is at this moment. Entries written after this call are not
            // part of the stored protocol.
            if (File.Exists(m_LogDatei))
            {
                StreamReader pro = new StreamReader(m_LogDatei);
                Protokoll = pro.ReadToEnd();
                pro.Close();
            }

            // Protokoll-INSERT formulieren zum später Ausführen
            string Art = "Import";
            // Status goes from OK to Warnung to Fehler. The later check wins, so an error outranks
            // a warning.
            string Status = "OK";
            if (m_fgWarnungenAufgetreten)
                Status = "Warnung";
            if (m_fgFehlerAufgetreten) // fgFehlerAufgetreten muss nach Warnung angefragt werden (falls beides zutrifft, ist das ein Fehler)
                Status = "Fehler";

            // The date is written as CDATE of the current short date string. The file name and
            // protocol text have their quotes doubled, so they fit inside the quoted literal.
            string sql = string.Format("INSERT INTO T_Vwg_AppExporteImporte (Datum, Art, Datei, Status, Protokoll) VALUES({0}, {1}, {2}, {3}, {4})",
                "CDATE('" + DateTime.Now.ToShortDateString() + "')", "'" + Art + "'", "'" + Datei?.Replace("'", "''") + "'", "'" + Status + "'", "'" + Protokoll.Replace("'", "''") + "'");

            // Only queued. ImportProtokollSchreiben runs the queued inserts at the end.
            m_SQLsProtokoll.Add(sql);

            return true;
        }

        /// <summary>
        /// Log in Datenbank schreiben - Aufruf nach allem anderen (am Ende)!
        /// </summary>
        private bool ImportProtokollSchreiben()
        {
            // Log kann erst am Ende gesichert werden
            if (!m_fgImportExportKunde)
            {
                // In normal mode the protocol goes to m_DBPara, and in customer mode to
                // m_DBParaKunde. A missing or closed connection returns false, and nothing is
                // written.
                if (m_DBPara == null) return false;
                if (m_DBPara.Verbindung.State != ConnectionState.Open) return false;
                // All protocol inserts share one transaction. One failure rolls back all of them.
                m_DBPara.TransaktionBeginnen();
                foreach (string sql in m_SQLsProtokoll)
                {
                    if (!m_DBPara.SQLAktion(sql))
                    {
                        m_DBPara.TransaktionAbbrechen();
                        return false;
                    }
                }
                m_DBPara.TransaktionBeenden();
            }
            else
            {
                // Same steps as above on the customer parameter database.
                if (m_DBParaKunde == null) return false;
                if (m_DBParaKunde.Verbindung.State != ConnectionState.Open) return false;
                m_DBParaKunde.TransaktionBeginnen();
                foreach (string sql in m_SQLsProtokoll)
                {
                    if (!m_DBParaKunde.SQLAktion(sql))
                    {
                        m_DBParaKunde.TransaktionAbbrechen();
                        return false;
                    }
                }
                m_DBParaKunde.TransaktionBeenden();
            }

            // With no queued inserts, an empty transaction is committed and the result is true.
            return true;
        }

        /// <summary>
        /// Datum-Typ-Zeit-Umwandlungsfunktionen vom Hauptthread kopiert.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private DateTime DateTimeAusString(string s)
        {
            // On failure TryParse also sets the out value to DateTime.MinValue. Empty, null and
            // unreadable text all end as MinValue, which SQLAusDateTime turns into NULL.
            DateTime dt = DateTime.MinValue;
            // Parsing uses the current culture, so the accepted date format depends on the machine
            // settings.
            DateTime.TryParse(s, out dt);
            return dt;
        }

        /// <summary>
        /// Konvertiert einen String in einen SQL-String ("NULL" oder "'mein String'")
        /// </summary>
        private string SQLAusString(string s)
        {
            // Null and empty both give the keyword NULL. A string of only spaces is not empty and
            // is quoted.
            if (!string.IsNullOrEmpty(s))
            {
                return "'" + s.Replace("'", "''") + "'";
            }
            else
            {
                return "NULL";
            }
        }

        /// <summary>
        /// Konvertiert einen Double-Wert in einen SQL-Value-String
        /// </summary>
        private string SQLAusDouble(double d)
        {
            // A new NumberFormatInfo uses culture-independent formatting with '.' as the decimal
            // separator. Double.MinValue is the marker for "no value" and becomes NULL.
            NumberFormatInfo numInfo = new NumberFormatInfo();
            {
                if (d == Double.MinValue)
                    return "NULL";
            }

            // Example: 3.5 gives "3.5". The comma replacement only matters if the formatted text
            // contains a comma.
            return Convert.ToString(d, numInfo).Replace(",", ".");
        }

        /// <summary>
        /// Konvertiert einen DateTime-Wert in einen SQL-Value-String
        /// toString formatiert ein DateTime-Wert nach kundenspezifischen Einstellungen
        /// </summary>
        private string SQLAusDateTime(DateTime dt)
        {
            // MinValue is the "no date" marker. CDATE uses the short date format of the current
            // culture. In alternative-doku mode, TO_DATE gets a fixed day.month.four-digit-year
            // text with a matching format mask.
            if (dt == DateTime.MinValue)
                return "NULL";
            else if (!m_fgDokuAlternativ)
                return "CDATE('" + dt.ToShortDateString() + "')";
            else
                return "TO_DATE('" + dt.ToString("dd.MM.yyyy") + "', 'DD.MM.YYYY')";
        }

        /// <summary>
        /// App-Datenbankverbindungen schliessen, falls sie noch offen sind
        /// </summary>
        private bool VerbindungenSchliessen()
        {
            // Closes all nine connections that are set. Each one is checked for null, so the call
            // can be made at any stage of the import.
            if (m_DBDoku != null)
                m_DBDoku.Schliessen();

            if (m_DBDokuAlternativ != null)
                m_DBDokuAlternativ.Schliessen();

            if (m_DBPara != null)
                m_DBPara.Schliessen();

            if (m_DBParaHerkunft != null)
                m_DBParaHerkunft.Schliessen();

            if (m_DBParaKunde != null)
                m_DBParaKunde.Schliessen();

            if (m_SQLiteDB != null)
                m_SQLiteDB.Schliessen();

            if (m_DB != null)
                m_DB.Schliessen();

            if (m_DBObjekte != null)
                m_DBObjekte.Schliessen();

            if (m_DBProtokoll != null)
                m_DBProtokoll.Schliessen();

            return true;
        }

        /// <summary>
        /// Konvertiert einen String in einen Integer-Wert (0 wenn Fehler auftritt)
        /// </summary>
        private int IntAusString(string s)
        {
            // Returns 0 for whitespace-only text and for text that does not parse, because a
            // failed TryParse also sets i to 0.
            int i = 0;
            if (!string.IsNullOrEmpty(s.Trim()))
            {
                // The default integer parsing allows leading and trailing spaces and a sign, so "
                // 7 " gives 7 and "-3" gives -3.
                Int32.TryParse(s, out i);
            }
            return i;
        }

        /// <summary>
        /// Parameter holen
        /// </summary>
        private bool GibParAllg(string ParaName, ref string ParaWert, bool fgFlrMdg)
        {
            // SYVELIO-Parameter holen
            string ParaValue;

            // In SYVELIO mode, the parameter named Name_SYVELIO is tried first. If it is missing or the
            // query fails, the plain name is used.
            if (m_fgSYVELIO)
            {
                // Example: ParaName "Pfad" in SYVELIO mode looks up 'Pfad_SYVELIO' first, and only
                // then 'Pfad'.
                ParaValue = string.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'",
                    (ParaName + "_SYVELIO").Replace("'", "''"));

                bool fgAbfrageOk = m_DBPara.SQLAbfrage(ParaValue);
                if (fgAbfrageOk && m_DBPara.Reader.Read())
                {
                    // The value is trimmed. ParaWert is left unchanged whenever the method returns
                    // false.
                    ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();
                    m_DBPara.Reader.Close();
                    return true;
                }
                // The reader is only closed when the query opened it, so the plain-name query
                // below can run on the same connection.
                if (fgAbfrageOk) m_DBPara.Reader.Close();
            }

            ParaValue = string.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'",
                ParaName?.Replace("'", "''"));

            // A failed query returns false without a message, even when fgFlrMdg is set.
            if (!m_DBPara.SQLAbfrage(ParaValue))
            {
                return false;
            }

            if (m_DBPara.Reader.Read())
            {
                ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();
                m_DBPara.Reader.Close();
                return true;
            }

            m_DBPara.Reader.Close();
            // The message box appears only when the query ran but found no row and fgFlrMdg is
            // true.
            if (fgFlrMdg) SYVELIO.MeldungsFenster.Zeigen(string.Format("UDV: kann Parameter '{0}' nicht in T_Allgemeine_Parameter finden!", ParaName));
            return false;
        }

        /// <summary>
        /// Parameter holen -> Datenbank Herkunft
        /// </summary>
        private bool GibParAllgHerkunft(string ParaName, ref string ParaWert, bool fgFlrMdg)
        {
            // SYVELIO-Parameter holen
            string ParaValue;

            // Same lookup as GibParAllg, first the _SYVELIO name and then the plain name, but on
            // the source parameter database m_DBParaHerkunft.
            if (m_fgSYVELIO)
            {
                ParaValue = string.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'",
                    (ParaName + "_SYVELIO").Replace("'", "''"));

                bool fgAbfrageOk = m_DBParaHerkunft.SQLAbfrage(ParaValue);
                if (fgAbfrageOk && m_DBParaHerkunft.Reader.Read())
                {
                    ParaWert = m_DBParaHerkunft.Reader["Wert"].ToString().Trim();
                    m_DBParaHerkunft.Reader.Close();
                    return true;
                }
                if (fgAbfrageOk) m_DBParaHerkunft.Reader.Close();
            }

            ParaValue = string.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'",
                ParaName?.Replace("'", "''"));

            if (!m_DBParaHerkunft.SQLAbfrage(ParaValue))
            {
                return false;
            }

            if (m_DBParaHerkunft.Reader.Read())
            {
                ParaWert = m_DBParaHerkunft.Reader["Wert"].ToString().Trim();
                m_DBParaHerkunft.Reader.Close();
                return true;
            }

            m_DBParaHerkunft.Reader.Close();
            if (fgFlrMdg) SYVELIO.MeldungsFenster.Zeigen(string.Format("UDV: kann Parameter '{0}' nicht in T_Allgemeine_Parameter finden!", ParaName));
            return false;
        }

        /// <summary>
        /// mdb-Passwort aus App-Config entschlüsseln
        /// </summary>
        private string GibMdbPasswort()
        {
            var appPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            // Reads the setting PasswortParameterMdb from the config file of the executing
            // assembly and returns it decrypted with TripleDes.
            return StringVerschluesselung.TripleDes.Decrypt(ConfigurationManager.OpenExeConfiguration(appPath).AppSettings.Settings["PasswortParameterMdb"].Value);
        }

        /// <summary>
        /// Einstellungen verschlüsseln
        /// </summary>
        private string Verschluesseln(string s)
        {
            // Null, empty and whitespace-only input all become "". When m_fgVerschluesseln is set,
            // that empty string is encrypted too.
            if (string.IsNullOrWhiteSpace(s)) s = "";
            // Without the flag the text is returned unchanged, so the stored setting is plain
            // text.
            if (m_fgVerschluesseln) s = StringCipher.Encrypt(s);
            return s;
        }
    }
}
