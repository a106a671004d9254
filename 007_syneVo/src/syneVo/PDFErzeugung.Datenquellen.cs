/*
 * Connects the PDF export to its databases and records each finished PDF. Init() builds the Jet
 * connection string for the parameter MDB from an encrypted app setting and opens m_DBPara.
 * Init(herkunft) then opens, in order, an origin's own parameter MDB when there is one, the
 * documentation database, the main project source (m_DB) and the origin's data source
 * (m_DBHerkunft). Every data source is looked up in T_Daten_Quellen and T_Daten_Provider through
 * m_DBPara, so Init() has to succeed first. After a PDF exists at m_PDFTempPfad, PDFUebertragen
 * replaces its rows in T_Dokumente and copies the file, and PDFErstelltFuellen stamps the date and
 * user into the source row.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;
using System.ComponentModel.Design;
using System.Data.OleDb;
using System.Configuration;
using System.Reflection;

namespace syneVo
{
    public partial class PDFErzeugung
    {
        /// <summary>
        /// Kopiert eine PDF in die DokuHandler Datenbank
        /// </summary>
        private bool PDFUebertragen(string Id, DataGridViewRow zeile, ObjektHerkunft herkunft, bool fgPersonenbezogeneDaten)
        {
            // Any failure logs a warning, sets m_fgZeigeLog so the log is shown, and returns
            // false. Success needs four steps in order: the primary identifier path, the document
            // rows, the database call and the file copy.
            if(m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.TabellenDetails, "  START:\t- UEBERTRAGE PDF -");
            // Bezeichner-Pfad ermitteln
            string BezeichnerPfad = "";
            // The primary identifier path is mandatory, because every row below is keyed by it.
            // Without it the method stops before touching the database or the file system.
            if (!this.BezeichnerPfadErmitteln(zeile,ref BezeichnerPfad))
            {
                if(m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Bezeichner konnte nicht ermittelt werden!"));
                m_fgZeigeLog = true;
                return false;
            }
            // eventl. zusätzliche Bezeichner-Pfad ermitteln
            List<string> ZusaetzlicheBezeichnerPfade = new List<string>();
            // A failure here only warns and goes on. The list may then be empty or partial, and
            // the PDF is still registered under the primary path.
            if (!this.ZusaetzlicheBezeichnerPfadErmitteln(zeile, ref ZusaetzlicheBezeichnerPfade))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Zusaetzliche Bezeichner konnten nicht ermittelt werden!"));
                m_fgZeigeLog = true;
            }
            // Dokuname neu zusammensetzen
            string DokuName =  fgPersonenbezogeneDaten ? string.Format("UDVAppsBericht_{0}_opD.pdf", Id) : string.Format("UDVAppsBericht_{0}.pdf", Id);
            // The target folder depends on whether an origin is being processed. m_PDFDokuPfad is
            // a field, and the path set here is the one File.Copy writes to below.
            if (herkunft == null)
            {
                m_PDFDokuPfad = System.IO.Path.Combine(m_DokuVwgOrdner , DokuName);
            }
            else
            {
                m_PDFDokuPfad = System.IO.Path.Combine(m_DokuVwgHerkunftOrdner, DokuName);
            }
            // The label is resolved in this order: the default text, then optionally extended with
            // the PDF form name (or the general form name when that one is blank), and finally
            // replaced outright by m_PDFName when that is set, which also drops the extension.
            string PDFBezeichnung = "PDF Bericht";
            if (m_TabellenInfo.App_PDFErweiterterName)
            {
                PDFBezeichnung = PDFBezeichnung + " " + (!string.IsNullOrWhiteSpace(m_TabellenInfo.App_FormularName_PDF) ? m_TabellenInfo.App_FormularName_PDF : m_TabellenInfo.App_FormularName);
            }
            if (!string.IsNullOrWhiteSpace(m_PDFName))
            {
                PDFBezeichnung = m_PDFName;
            }
            List<string> SQLListe = new List<string>();
            // Each identifier path gets a DELETE of its matching row followed by an INSERT.
            // Running the export again for the same record therefore replaces the entry instead of
            // adding a second one. Every text value goes through SQLZeichenkette so that embedded
            // quotes don't end the literal.
            SQLListe.Add(string.Format("DELETE FROM T_Dokumente WHERE DateiName = '{0}' AND UDVSchluesselFeld = 'ID_GUID' AND UDVSchluesselWert = '{1}' AND UDVTabId = '{2}' AND UDVBezeichnerPfad = '{3}'", SQLZeichenkette(DokuName), SQLZeichenkette(Id), m_TabellenInfo.Id, SQLZeichenkette(BezeichnerPfad)));
            if (!m_fgDokuAlternativ)
            {
                // {1} appends the personal-data suffix to the label. ErfasstAm is written as SQL
                // NULL while m_ErfasstAm is still DateTime.MinValue, i.e. never set.
                SQLListe.Add(string.Format("INSERT INTO T_Dokumente (Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Ordner,ErstelltAm,ErfasstAm) VALUES ('{0}{1}','{2}','ID_GUID', '{3}','{4}','{5}','{6}',{7},{8})", SQLZeichenkette(PDFBezeichnung), fgPersonenbezogeneDaten ? " " + SQLZeichenkette(m_ErweiterungPersonenbezogen) : "", SQLZeichenkette(DokuName), SQLZeichenkette(Id), m_TabellenInfo.Id , SQLZeichenkette(BezeichnerPfad), SQLZeichenkette(m_Ordner), this.SQLAusDateTime(DateTime.Now), m_ErfasstAm > DateTime.MinValue ? SQLAusDateTime(m_ErfasstAm) : "NULL"));
            }
            else
            {
                // This is the same row for the alternative documentation database, with the
                // verschluesselt column also set explicitly to 0.
                SQLListe.Add(string.Format("INSERT INTO T_Dokumente (Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Ordner,ErstelltAm,ErfasstAm,verschluesselt) VALUES ('{0}{1}','{2}','ID_GUID', '{3}','{4}','{5}','{6}',{7},{8},0)", SQLZeichenkette(PDFBezeichnung), fgPersonenbezogeneDaten ? " " + SQLZeichenkette(m_ErweiterungPersonenbezogen) : "", SQLZeichenkette(DokuName), SQLZeichenkette(Id), m_TabellenInfo.Id, SQLZeichenkette(BezeichnerPfad), SQLZeichenkette(m_Ordner), this.SQLAusDateTime(DateTime.Now), m_ErfasstAm > DateTime.MinValue ? SQLAusDateTime(m_ErfasstAm) : "NULL"));
            }
            // zusätzliche Bezeichner
            if (ZusaetzlicheBezeichnerPfade != null)
            {
                // Each additional path gets the same DELETE/INSERT pair. One PDF file is thus
                // listed once under each identifier path but stored only once on disk.
                foreach (string ZusaetzlicheBezeichner in ZusaetzlicheBezeichnerPfade)
                {
                    SQLListe.Add(string.Format("DELETE FROM T_Dokumente WHERE DateiName = '{0}' AND UDVSchluesselFeld = 'ID_GUID' AND UDVSchluesselWert = '{1}' AND UDVTabId = '{2}' AND UDVBezeichnerPfad = '{3}'", SQLZeichenkette(DokuName), SQLZeichenkette(Id), m_TabellenInfo.Id, SQLZeichenkette(ZusaetzlicheBezeichner)));
                    if (!m_fgDokuAlternativ)
                    {
                        SQLListe.Add(string.Format("INSERT INTO T_Dokumente (Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Ordner,ErstelltAm,ErfasstAm) VALUES ('{0}{1}','{2}','ID_GUID', '{3}','{4}','{5}','{6}',{7},{8})", SQLZeichenkette(PDFBezeichnung), fgPersonenbezogeneDaten ? " " + SQLZeichenkette(m_ErweiterungPersonenbezogen) : "", SQLZeichenkette(DokuName), SQLZeichenkette(Id), m_TabellenInfo.Id, SQLZeichenkette(ZusaetzlicheBezeichner), SQLZeichenkette(m_Ordner), this.SQLAusDateTime(DateTime.Now), m_ErfasstAm > DateTime.MinValue ? SQLAusDateTime(m_ErfasstAm) : "NULL"));
                    }
                    else
                    {
                        SQLListe.Add(string.Format("INSERT INTO T_Dokumente (Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Ordner,ErstelltAm,ErfasstAm,verschluesselt) VALUES ('{0}{1}','{2}','ID_GUID', '{3}','{4}','{5}','{6}',{7},{8},0)", SQLZeichenkette(PDFBezeichnung), fgPersonenbezogeneDaten ? " " + SQLZeichenkette(m_ErweiterungPersonenbezogen) : "", SQLZeichenkette(DokuName), SQLZeichenkette(Id), m_TabellenInfo.Id, SQLZeichenkette(ZusaetzlicheBezeichner), SQLZeichenkette(m_Ordner), this.SQLAusDateTime(DateTime.Now), m_ErfasstAm > DateTime.MinValue ? SQLAusDateTime(m_ErfasstAm) : "NULL"));
                    }
                }
            }
            // The whole list goes in one call, so all rows are written before the file is touched.
            // The copy happens only if this call reports success.
            if (!DokuDBSQLsAusfuehren(SQLListe))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Bericht konnte nicht in DokuVwg eingetragen werden!"));
                m_fgZeigeLog = true;
                return false;
            }
            try
            {
                // Overwrite is true, so a file left by an earlier run under the same name is
                // replaced. Exceptions such as a missing temp file, a locked target or missing
                // rights are caught and turned into false.
                File.Copy(m_PDFTempPfad, m_PDFDokuPfad, true);
            }
            catch (Exception Ex)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Datei konnte nicht in DokuVwg kopiert werden! Ausnahme:\r\n\r\n{0}\r\n", Ex.ToString()));
                m_fgZeigeLog = true;
                return false;
            }
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.TabellenDetails, "  ENDE: \t- UEBERTRAGE PDF -");
            return true;
        }

        /// <summary>
        /// Verdoppelt Hochkommas, damit ein Wert als SQL-Zeichenkette eingesetzt werden kann
        /// </summary>
        private static string SQLZeichenkette(string Wert)
        {
            // Example: "O'Neil" becomes "O''Neil". A null input is passed through as null, which
            // string.Format renders as nothing between the quotes.
            return Wert == null ? null : Wert.Replace("'", "''");
        }

        /// <summary>
        /// Stamps the creation date and/or the user into the record's row, each only when its field
        /// name is configured. Without an origin it updates m_TabellenInfo.Tabelle through m_DB.
        /// With an origin it updates the table and key of m_TabellenInfoHerkunft through
        /// m_DBHerkunft, still using the field names from m_TabellenInfo. Both updates share one
        /// transaction, so a failure in the second aborts the first as well. With neither field
        /// configured, an empty transaction is opened and closed and true is returned.
        /// </summary>
        private bool PDFErstelltFuellen(string Id, ObjektHerkunft herkunft)
        {
            string SQL = "";
            string SQL2 = "";
            if (herkunft == null)
            {
                m_DB.TransaktionBeginnen();
                if (!string.IsNullOrWhiteSpace(m_TabellenInfo.App_PDFErstelltAmFeld))
                {
                    // TO_CHAR followed by TO_DATE with the same day format drops the time part of
                    // SYSDATE, so today is stored at midnight. SYSDATE, TO_CHAR and TO_DATE are
                    // Oracle functions, so this statement expects such a backend.
                    SQL = string.Format("UPDATE {0} SET {1} = TO_DATE(TO_CHAR(SYSDATE, 'DD.MM.YYYY'), 'DD.MM.YYYY') WHERE {2} = '{3}'", m_TabellenInfo.Tabelle, m_TabellenInfo.App_PDFErstelltAmFeld, m_TabellenInfo.SchluesselFeld, SQLZeichenkette(Id));
                    if (!m_DB.SQLAktion(SQL))
                    {
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t  PDF erstellt am konnte nicht gefüllt werden! SQL:\r\n\r\n" + SQL + "\r\n");
                        m_DB.TransaktionAbbrechen();
                        return false;
                    }
                }
                if (!string.IsNullOrWhiteSpace(m_TabellenInfo.App_PDFErstelltVonFeld))
                {
                    // Environment.UserName is the login name of the Windows account running the
                    // program, escaped like any other value.
                    SQL2 = string.Format("UPDATE {0} SET {1} = '{2}' WHERE {3} = '{4}'", m_TabellenInfo.Tabelle, m_TabellenInfo.App_PDFErstelltVonFeld, SQLZeichenkette(Environment.UserName), m_TabellenInfo.SchluesselFeld, SQLZeichenkette(Id));
                    if (!m_DB.SQLAktion(SQL2))
                    {
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t  PDF erstellt von konnte nicht gefüllt werden! SQL:\r\n\r\n" + SQL2 + "\r\n");
                        m_DB.TransaktionAbbrechen();
                        return false;
                    }

                }
                // The commit comes only after both optional updates have succeeded.
                m_DB.TransaktionBeenden();
            }
            else
            {
                m_DBHerkunft.TransaktionBeginnen();
                if (!string.IsNullOrWhiteSpace(m_TabellenInfo.App_PDFErstelltAmFeld))
                {
                    // The field name comes from the main table info, while the table and key field
                    // come from the origin's table info.
                    SQL = string.Format("UPDATE {0} SET {1} = TO_DATE(TO_CHAR(SYSDATE, 'DD.MM.YYYY'), 'DD.MM.YYYY') WHERE {2} = '{3}'", m_TabellenInfoHerkunft.Tabelle, m_TabellenInfo.App_PDFErstelltAmFeld, m_TabellenInfoHerkunft.SchluesselFeld, SQLZeichenkette(Id));
                    if (!m_DBHerkunft.SQLAktion(SQL))
                    {
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t  PDF erstellt am konnte nicht gefüllt werden! SQL:\r\n\r\n" + SQL + "\r\n");
                        m_DBHerkunft.TransaktionAbbrechen();
                        return false;
                    }
                }
                if (!string.IsNullOrWhiteSpace(m_TabellenInfo.App_PDFErstelltVonFeld))
                {
                    SQL2 = string.Format("UPDATE {0} SET {1} = '{2}' WHERE {3} = '{4}'", m_TabellenInfoHerkunft.Tabelle, m_TabellenInfo.App_PDFErstelltVonFeld, SQLZeichenkette(Environment.UserName), m_TabellenInfoHerkunft.SchluesselFeld, SQLZeichenkette(Id));
                    if (!m_DBHerkunft.SQLAktion(SQL2))
                    {
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t  PDF erstellt von konnte nicht gefüllt werden! SQL:\r\n\r\n" + SQL2 + "\r\n");
                        m_DBHerkunft.TransaktionAbbrechen();
                        return false;
                    }
                }
                m_DBHerkunft.TransaktionBeenden();
            }
            return true;
        }
        /// <summary>
        /// Hilfsmethode: initialisiert Verzeichnisse und Verbindungen
        /// </summary>
        private bool Init()
        {
            // Opens m_DBPara, which every later provider and data-source lookup queries, so this
            // must run and succeed before Init(herkunft). On either failure the log is closed
            // before false is returned.
            if(m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.TabellenDetails, "  ------\t--------");
            if(m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.TabellenDetails, "  START:\t- INIT -");
            string VerbindungsString = string.Empty;
            try
            {
                // GibVerbindungsString rethrows when the password setting is missing. Catching the
                // exception here turns it into a false result, and only its message is logged.
                VerbindungsString = GibVerbindungsString(null);
            }
            catch (Exception Ex)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Verbindungsstring konnte nicht ermittelt werden! Ausnahme:\r\n\r\n{0}\r\n", Ex.Message.ToString()));
                if (m_Log != null) m_Log.Schliessen();
                return false;
            }
            // Verbindungen aufbauen
            if (!m_DBPara.Verbinden(VerbindungsString))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Verbindung mit cvUDV.mdb fehlgeschlagen!"));
                if (m_Log != null) m_Log.Schliessen();
                return false;
            }
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.TabellenDetails, "  ENDE: \t- INIT -");
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.TabellenDetails, "  ------\t--------");

            // alles OK
            return true;
        }
        /// <summary>
        /// Bereitet das Programm für die Verarbeitung der gewünschten Herkunft vor
        /// </summary>
        /// <param name="herkunft">Datenherkunft für weitere Auswertungen; 
        /// bei null wird die initiale Datenbank verwendet</param>
        /// <returns>liefert true, wenn die Verarbeitung mit der Herkunft fehlerfrei ausführbar ist</returns>
        private bool Init(ObjektHerkunft herkunft)
        {
            // nur wenn eine Herkunft vorhanden ist:
            // Daten-DB für die Herkunft einstellen
            if (herkunft != null)
            {
                // Only runs with an origin. It opens the origin's own cvUDV.mdb in
                // m_DBParaHerkunft, and GibVerbindungsString also stores that path in
                // m_MDBParaHerkunftPfad.
                string VerbindungsString = string.Empty;
                try
                {
                    VerbindungsString = GibVerbindungsString(herkunft);
                }
                catch (Exception Ex)
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Verbindungsstring konnte nicht ermittelt werden! Ausnahme:\r\n\r\n{0}\r\n", Ex.Message.ToString()));
                    return false;
                }
                // Error output is switched off before connecting, so a failure here surfaces
                // through the return value and the log entry below.
                this.m_DBParaHerkunft.FehlerMeldungAusgeben = false;
                if (!this.m_DBParaHerkunft.Verbinden(VerbindungsString))
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Verbindung mit cvUDV.mdb fehlgeschlagen!"));
                    return false;
                }
            }
            #region Verbindung mit Dokumentations-DB herstellen
            // Verbindung zur Dokumentations-Datenbank herstellen
            if (!DokuDBVerbindungHerstellen(herkunft))
            {
                // Connection order is the documentation DB, then the main project source (m_DB,
                // m_DBMS), then the origin's data source (m_DBHerkunft). The chain stops at the
                // first failure, and connections opened by earlier steps are left as they are.
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Verbindung mit Dokudatenbank fehlgeschlagen!"));
                return false;
            }
            #endregion
            #region Verbindung mit HAUPTDatenquelle aufbauen
            // Verbindung zur Datenbank herstellen
            if (!this.HauptprojektDatenQuelleVerbinden(m_TabellenInfo.DatenQuelle))
            {
                // The main project step receives m_TabellenInfo.DatenQuelle without any origin
                // mapping, so m_DB points to the main project's source whatever the origin.
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Verbindung mit Datenquelle des Hauptprojektes fehlgeschlagen!"));
                return false;
            }
            #endregion
            #region Verbindung aufbauen
            // Datenquellennamen in der Datenbank nachschauen
            if (!this.DatenQuelleVerbinden(m_TabellenInfo.DatenQuelle, herkunft))
            {
                // The same source name is mapped through the origin's assignments first. With no
                // origin both steps resolve the same name, and m_DB and m_DBHerkunft end up as two
                // connections to one source.
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Verbindung mit Datenquelle der aktuellen Herkunft fehlgeschlagen!"));
                return false;
            }
            #endregion

            // alles OK
            return true;
        }

        /// <summary>
        /// Returns the grid index of the first column whose DataPropertyName, or failing that whose
        /// HeaderText, matches SpaltenName. Returns -1 when the name is null or empty or when
        /// nothing matches. The name is used as an unanchored, case-insensitive regular expression,
        /// so containing it is enough: "nr" matches both "Nr" and "ObjektNr". Columns are checked
        /// in grid order and the first hit ends the loop.
        /// </summary>
        private int SpaltenIndex(DataGridView dgv, string SpaltenName)
        {
            if (string.IsNullOrEmpty(SpaltenName)) return -1;
            int index = -1;
            foreach (DataGridViewColumn spalte in dgv.Columns)
            {
                // wir suchen anhand der Spaltennamen:
                if (Regex.IsMatch(spalte.DataPropertyName, SpaltenName + "|" + SpaltenName, RegexOptions.IgnoreCase))
                {
                    index = spalte.Index;
                    break;
                }
                // oder anhand des Ueberschriftstextes:
                if (Regex.IsMatch(spalte.HeaderText, SpaltenName + "|" + SpaltenName, RegexOptions.IgnoreCase))
                {
                    index = spalte.Index;
                    break;
                }
            }
            return index;
        }

        #region Datenbankverbindungsmethoden
        /// <summary>
        /// stellt den Verbindungsstring für die Parameterdatenbank her
        /// </summary>
        /// <param name="herkunft">gibt an bzw. wird auf den Wert gesetzt 
        /// in welche Richtung die Bedienerparameterdatenbank gesetzt werden soll 
        /// null für die Anwenderdatenbank bzw. nicht null für die Herkunft der bestehenden Anwenderdatenbank</param>
        /// <returns>gibt den Verbindungsstring zurück</returns>
        private string GibVerbindungsString(ObjektHerkunft herkunft)
        {
            // The string is built from the Jet provider text m_JetProvider, the MDB path, and the
            // password. The password is read from the PasswortParameterMdb setting in the
            // executing assembly's config file and decrypted with TripleDes.
            try
            {
                string Passwort = StringVerschluesselung.TripleDes.Decrypt(ConfigurationManager.OpenExeConfiguration(System.Reflection.Assembly.GetExecutingAssembly().Location).AppSettings.Settings["PasswortParameterMdb"].Value);
                string VerbindungsString = string.Format("{0};Data Source={1};Persist Security Info=False;Jet OLEDB:Database Password={2}", m_JetProvider, m_MDBParaPfad, Passwort);
                // With an origin, the string is rebuilt for cvUDV\cvUDV.mdb under the origin's
                // project directory, using the same password. Example: project directory "D:\Proj"
                // gives "D:\Proj\cvUDV\cvUDV.mdb".
                if (herkunft != null)
                {
                    m_MDBParaHerkunftPfad = Path.Combine(herkunft.m_ProjektVerzeichnis, "cvUDV", "cvUDV.mdb");
                    VerbindungsString = string.Format("{0};Data Source={1};Persist Security Info=False;Jet OLEDB:Database Password={2}", m_JetProvider, m_MDBParaHerkunftPfad, Passwort);
                }
                return VerbindungsString;
            }
            catch (System.NullReferenceException)
            {
                // A missing setting makes the settings indexer return null, and .Value then
                // throws. The hint is logged and the exception is rethrown for both Init methods
                // to catch.
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  App-Export wird beendet. Gibt es in der app.config einen Eintrag \"PasswortParameterMdb\"?"));
                throw;
            }
        }

        /// <summary>
        /// Stellt die Verbindung von der DB zu den zugehörigen Daten her
        /// </summary>
        /// <param name="herkunft">gibt an bzw. wird auf den Wert gesetzt 
        /// in welche Richtung die Bedienerparameterdatenbank gesetzt werden soll 
        /// null für die Anwenderdatenbank bzw. nicht null für die Herkunft der bestehenden Anwenderdatenbank</param>
        /// <returns>true bei fehlerfreier Ausfuehrung, false bei Fehler</returns>
        private bool DatenQuelleVerbinden(string DatenQuellenName, ObjektHerkunft herkunft)
        {
            // Resolves a data source name to provider, connection template and credentials through
            // m_DBPara, and opens a new m_DBHerkunft. It stores the resolved name in
            // m_DatenQuellenName and the sub-query alias in m_SubSQLAlias for later SQL. Errors
            // are logged and reported as false.
            if (herkunft != null)
            {
                // Herkunftsdatenquelle bestimmen
                foreach (DatenquellenZuordnung DZuordnung in herkunft.m_DatenquellenZuordnungen)
                {
                    // The first matching assignment wins. A name without an assignment stays
                    // unchanged, so the origin then reads the same source as the main project.
                    if (DZuordnung.m_Datenquelle == DatenQuellenName)
                    {
                        DatenQuellenName = DZuordnung.m_DatenquelleHerkunft;
                        break;
                    }
                }
            }
            // In SYVELIO mode, a variant "<name>_SYVELIO" is used when it exists in T_Daten_Quellen;
            // otherwise the plain name is kept.
            if (m_fgSYVELIO)
            {
                // This is only an existence check: any row for "<name>_SYVELIO" switches the name,
                // and a failed query leaves the name unchanged.
                string SQL = string.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", SQLZeichenkette(DatenQuellenName + "_SYVELIO"));
                if (m_DBPara.SQLAbfrage(SQL))
                {
                    if (m_DBPara.Reader.Read())
                    {
                        DatenQuellenName += "_SYVELIO";
                    }
                }
            }
            string Provider = "";
            string VerbindungsString = "";
            string DBMS = "";
            string DatenQuelle = "";
            string AnmeldeName = "";
            string Kennwort = "";
            // DatenQuellenName mit dem passenden Provider und Co. aus der
            // ParameterDB ermitteln
            try
            {
                // Provider and source are joined by provider name. If no row is found, every value
                // below stays an empty string and the following steps run on those empty values.
                string SQL = string.Format("SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'", SQLZeichenkette(DatenQuellenName));
                if (m_DBPara.SQLAbfrage(SQL) == false)
                    return false;
                OleDbDataReader Reader = m_DBPara.Reader;
                if (Reader.Read())
                {
                    // ToString turns a DBNull column into an empty string, so a NULL password
                    // behaves like an empty one and gets the default below.
                    Provider = Reader["Provider"].ToString();
                    VerbindungsString = Reader["VerbindungsString"].ToString();
                    DBMS = Reader["DBMS"].ToString();
                    DatenQuelle = Reader["DatenQuelle"].ToString();
                    AnmeldeName = Reader["Anmeldename"].ToString();
                    Kennwort = Reader["Kennwort"].ToString();
                    // For OLE DB providers, the ^JetProvider placeholder in the stored template is
                    // replaced by the configured Jet provider text.
                    if (Regex.IsMatch(Provider, @"^System\.Data\.OleDb", RegexOptions.IgnoreCase))
                    {
                        VerbindungsString = VerbindungsString.Replace("^JetProvider", m_JetProvider);
                    }
                }
                Reader.Close();

                // Hier wird die Unterabfrage noch auf Access angepasst (getestet mit Jet4.0 mit MDB sowie Ace12.0 mit ACCDB), da in SQLAbfrageOleDB der Subalias eingefuegt wird; damit ist es dann auch noch kompatibel zu bestehenden MDBs
                m_DatenQuellenName = DatenQuellenName;
                // m_DatenQuellenName is set before connecting, so it holds the mapped and possibly
                // suffixed name even if the connection fails. m_SubSQLAlias is reset so that a
                // value from an earlier call doesn't carry over to Jet or other DBMS.
                m_SubSQLAlias = "";
                if (DBMS == "Jet")
                {
                    // Worked example with m_MDBParaPfad "C:\P\cvUDV\cvUDV.mdb". "daten.mdb" has no
                    // directory and becomes "C:\P\cvUDV\daten.mdb". "..\Daten\x.mdb" has neither a
                    // leading backslash nor a colon and becomes "C:\P\Daten\x.mdb". "C:\x.mdb" and
                    // "\\srv\x.mdb" stay unchanged.
                    if (System.IO.Path.GetDirectoryName(DatenQuelle) == "")
                    {
                        // Datei-Pfad (DatenQuelle) ist nicht angegeben, also als relativer Pfad zur Parameter-MDB betrachten
                        DatenQuelle = System.IO.Path.GetDirectoryName(m_MDBParaPfad) + "\\" + DatenQuelle;
                    }
                    else if (!System.Text.RegularExpressions.Regex.IsMatch(DatenQuelle, @"^\\|:"))
                    {
                        // Datei-Pfad (DatenQuelle) ist vermutlich ein relativer Pfad (Anfang ist weder "Laufwerk:" noch "\"), also: relativen Pfad zur Parameter-MDB umwandeln
                        DatenQuelle = System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(m_MDBParaPfad), DatenQuelle));
                    }
                }
                else if (DBMS == "Postgres")
                {
                    // Postgres and SQL Server get the "as" form of the alias. Jet and every other
                    // DBMS name keep the empty alias set above.
                    m_SubSQLAlias = " as SubSQLAlias ";
                }
                else if (DBMS == "SQL Server")
                {
                    m_SubSQLAlias = " as SubSQLAlias ";
                }
                // An empty stored password is replaced by a fixed default before the placeholders
                // are filled in.
                if (Kennwort == "") Kennwort = "Admin";

                // These are plain text substitutions of the placeholders ^Datenquelle,
                // ^Anmeldename and ^Kennwort, so a template that lacks one simply keeps its text.
                VerbindungsString = VerbindungsString.Replace("^Datenquelle", DatenQuelle);
                VerbindungsString = VerbindungsString.Replace("^Anmeldename", AnmeldeName);
                VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);

                // Verbindung aufmachen (im Modul DB.cs)
                m_DBHerkunft = new SYVELIO.DBFactory();
                // Each call replaces any earlier m_DBHerkunft with a new factory. Error output is
                // off, so a failure is reported only through the log entry below.
                this.m_DBHerkunft.FehlerMeldungAusgeben = false;
                if (m_DBHerkunft.Verbinden(Provider, VerbindungsString) == false)
                {
                    // The password is masked in the logged connection string by replacing every
                    // occurrence of its text with asterisks.
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  Verbinden fehlgeschlagen!\r\n\r\nProvider: {0},\r\nVerbindungsstring: {1}\r\n", Provider, VerbindungsString.Replace(Kennwort, "****")));
                    return false;
                }
            }
            catch (Exception Ex)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t  Ausgeloeste Ausnahme:\r\n\r\n" + Ex.ToString() + "\r\n");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stellt die Verbindung von der DB zu den Daten über die eingestellten Provider/Verbindungsstrings her
        /// </summary>
        /// <param name="DatenQuellenName">Dateninformation zur Rückgabe der passenden Provider und Verbindungs-String</param>
        /// <param name="einDBMS">Rückgabe des Typs der DBMS</param>
        /// <param name="SubSQLAlias">In Abhängigkeit der DBMS der alternativen Datenbank zu ergänzendes Schlüsselwort, um den Alias anzugeben</param>
        /// <param name="cvFachschale">gibt die verwendete Fachschale der aktuellen Datenbankkonfiguration an</param>
        /// <returns>true bei fehlerfreier Ausfuehrung, false bei Fehler</returns>
        private bool DokuDBAlternativDatenQuelleVerbinden(string DatenQuellenName, ref DBMS einDBMS, ref string SubSQLAlias, ref string cvFachschale)
        {
            // Resolves the alternative documentation source and opens m_DBDokuAlternativ. The DBMS
            // kind and the alias keyword are returned through ref parameters. Exceptions go to a
            // message window, not to the log.
            if (this.m_fgSYVELIO)
            {
                string SQL = string.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", SQLZeichenkette(DatenQuellenName + "_SYVELIO"));
                if (m_DBPara.SQLAbfrage(SQL))
                {
                    if (m_DBPara.Reader.Read())
                    {
                        DatenQuellenName += "_SYVELIO";
                        m_DBPara.Reader.Close();
                    }
                }
            }
            // The SYVELIO check above may already have turned "X.NET" into "X.NET_SYVELIO", so the
            // second branch also covers names that check suffixed.
            if (!string.IsNullOrWhiteSpace(cvFachschale))
            {
                // With a domain module set, a ".NET" suffix is removed (4 characters). ".NET_SYVELIO"
                // becomes "_SYVELIO" (12 characters removed, then "_SYVELIO" added back); if that source
                // does not exist, it falls back to the name without _SYVELIO. The dot in the pattern
                // matches any character.
                if (System.Text.RegularExpressions.Regex.IsMatch(DatenQuellenName, @".NET$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    // Example: "DOKU.NET" (8 characters) becomes "DOKU".
                    DatenQuellenName = DatenQuellenName.Substring(0, DatenQuellenName.Length - 4);
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(DatenQuellenName, @".NET_SYVELIO$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    // Example: "DOKU.NET_SYVELIO" (16 characters) becomes "DOKU" + "_SYVELIO" =
                    // "DOKU_SYVELIO". If T_Daten_Quellen has no such row, the last 8 characters
                    // are cut, leaving "DOKU".
                    DatenQuellenName = DatenQuellenName.Substring(0, DatenQuellenName.Length - 12) + "_SYVELIO";
                    // Datenquellen im -.NET_SYVELIO-Format: Falls Datenquelle -_SYVELIO nicht exisiert,
                    // dann Datenquelle ohne -_SYVELIO verwenden
                    string SQL = string.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", SQLZeichenkette(DatenQuellenName));
                    if (m_DBPara.SQLAbfrage(SQL) && m_DBPara.Reader.Read())
                    {
                        m_DBPara.Reader.Close();
                    }
                    else
                    {
                        // letzte acht Buchstaben (-_SYVELIO) werden entfernt
                        DatenQuellenName = DatenQuellenName.Substring(0, DatenQuellenName.Length - 8);
                    }
                }
            }

            // Provider usw. aus der Parameterdatei oder der akt. DB auslesen
            string Provider = "";
            string VerbindungsString = "";
            string DBMSName = "";
            string DatenQuelle = "";
            string AnmeldeName = "";
            string Kennwort = "";
            string SQLNachVerbindung = "";
            try
            {
                // Unlike the other lookups, this one also reads SQLNachVerbindung, statements that
                // are run right after connecting.
                string SQL = string.Format("SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort, q.SQLNachVerbindung FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'", SQLZeichenkette(DatenQuellenName));
                if (m_DBPara.SQLAbfrage(SQL) == false)
                    return false;
                OleDbDataReader Reader = m_DBPara.Reader;
                if (Reader.Read())
                {
                    Provider = Reader["Provider"].ToString();
                    VerbindungsString = Reader["VerbindungsString"].ToString();
                    DBMSName = Reader["DBMS"].ToString();
                    DatenQuelle = Reader["DatenQuelle"].ToString();
                    AnmeldeName = Reader["Anmeldename"].ToString();
                    Kennwort = Reader["Kennwort"].ToString();
                    SQLNachVerbindung = Reader["SQLNachVerbindung"].ToString();
                    if (Regex.IsMatch(Provider, @"^System\.Data\.OleDb", RegexOptions.IgnoreCase))
                    {
                        VerbindungsString = VerbindungsString.Replace("^JetProvider", m_JetProvider);
                    }
                }
                Reader.Close();
                // Any name other than Jet, Postgres, SQLite or SQL Server is treated as Oracle,
                // including the empty name left when no row was found. SubSQLAlias is assigned
                // only for Postgres, SQL Server and Oracle. For Jet and SQLite the caller's value
                // stays as it was.
                if (DBMSName == "Jet")
                {
                    einDBMS = DBMS.Jet;
                    // Only a bare file name is prefixed with the parameter MDB folder here; a path
                    // that has a directory part is used as stored.
                    if (System.IO.Path.GetDirectoryName(DatenQuelle) == "")
                    {
                        // Datei-Pfad (DatenQuelle) ist nicht angegeben, also als relativer Pfad zur CVUDV-MDB betrachten
                        DatenQuelle = System.IO.Path.GetDirectoryName(m_MDBParaPfad) + "\\" + DatenQuelle;
                    }
                }
                else if (DBMSName == "Postgres")
                {
                    einDBMS = DBMS.Postgres;
                    SubSQLAlias = " as SubSQLAlias ";
                }
                else if (DBMSName == "SQLite")
                {
                    einDBMS = DBMS.SQLite;
                }
                else if (DBMSName == "SQL Server")
                {
                    einDBMS = DBMS.SQLServer;
                    SubSQLAlias = " as SubSQLAlias ";
                }
                else
                {
                    einDBMS = DBMS.Oracle;
                    // Oracle gets the alias without the "as" keyword.
                    SubSQLAlias = " SubSQLAlias ";
                }
                if (Kennwort == "") Kennwort = "Admin";

                VerbindungsString = VerbindungsString.Replace("^Datenquelle", DatenQuelle);
                VerbindungsString = VerbindungsString.Replace("^Anmeldename", AnmeldeName);
                VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);
                // Fixed names override the composed string, compared in upper case so letter case
                // doesn't matter. CVUDV reuses the string of the open parameter connection. The
                // customer, rights and parameter MDBs get a string from
                // Program.GibVerbindungsStringParameterMdb, using DatenQuelle as given when that
                // file exists and otherwise relative to the parameter MDB folder.
                if (DatenQuellenName.ToUpper() == "CVUDV")
                {
                    VerbindungsString = this.m_DBPara.VerbindungsString;
                }
                else if (DatenQuellenName.ToUpper() == "CVUDV_KUNDE" || DatenQuellenName.ToUpper() == "RECHTE" || DatenQuellenName.ToUpper().Contains("CYRARIA_PARAMETER"))
                {
                    if (System.IO.File.Exists(DatenQuelle))
                    {
                        VerbindungsString = syneVo.Program.GibVerbindungsStringParameterMdb(syneVo.Program.ProgPfad, DatenQuelle);
                    }
                    else
                    {
                        VerbindungsString = syneVo.Program.GibVerbindungsStringParameterMdb(syneVo.Program.ProgPfad, Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), DatenQuelle));
                    }
                }

                // Verbindung aufmachen (im Modul DB.cs)
                m_DBDokuAlternativ = new DBFactory();
                if (m_DBDokuAlternativ.Verbinden(Provider, VerbindungsString) == false)
                {
                    return false;
                }
                if (!String.IsNullOrEmpty(SQLNachVerbindung.Trim()))
                {
                    // SQLNachVerbindung can hold several statements separated by lines that
                    // contain only "#" (spaces allowed). Multiline makes ^ and $ match at every
                    // line. Example: "A\n#\nB" runs A, then B. The first failing section returns
                    // false, and the sections after it are not run.
                    foreach (string SQLEinAbschnitt in System.Text.RegularExpressions.Regex.Split(SQLNachVerbindung, @"^\s*#\s*$", RegexOptions.Multiline))
                    {
                        if (!m_DBDokuAlternativ.SQLAktion(SQLEinAbschnitt)) 
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // Unlike the other connection methods, exceptions here are shown to the user
                // instead of being written to m_Log.
                SYVELIO.MeldungsFenster.Zeigen(Ex);
                return false;
            }
            return true;
        }

        #region Objektdatenbankmethoden

        /// <summary>
        /// Stellt die Verbindung von der DB zu den zugehörigen Daten her
        /// </summary>
        /// <returns>true bei fehlerfreier Ausfuehrung, false bei Fehler</returns>
        private bool ObjektDatenQuelleVerbinden(string DatenQuellenName)
        {
            // Performs the same lookup without origin mapping, writing the DBMS kind to m_DBMS and
            // the connection to m_DBObjekte. m_DBMS is shared with
            // HauptprojektDatenQuelleVerbinden, so whichever of the two runs last sets it.
            if (m_fgSYVELIO)
            {
                string SQL = string.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", SQLZeichenkette(DatenQuellenName + "_SYVELIO"));
                if (m_DBPara.SQLAbfrage(SQL))
                {
                    if (m_DBPara.Reader.Read())
                    {
                        DatenQuellenName += "_SYVELIO";
                    }
                }
            }
            string Provider = "";
            string VerbindungsString = "";
            string DBMSName = "";
            string DatenQuelle = "";
            string AnmeldeName = "";
            string Kennwort = "";
            // DatenQuellenName mit dem passenden Provider und Co. aus der
            // Parameter-Data heraussuchen
            try
            {
                string SQL = string.Format("SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'", SQLZeichenkette(DatenQuellenName));
                if (m_DBPara.SQLAbfrage(SQL) == false)
                    return false;
                OleDbDataReader Reader = m_DBPara.Reader;
                if (Reader.Read())
                {
                    Provider = Reader["Provider"].ToString();
                    VerbindungsString = Reader["VerbindungsString"].ToString();
                    DBMSName = Reader["DBMS"].ToString();
                    DatenQuelle = Reader["DatenQuelle"].ToString();
                    AnmeldeName = Reader["Anmeldename"].ToString();
                    Kennwort = Reader["Kennwort"].ToString();
                }
                Reader.Close();

                // An unknown or empty DBMS name is stored as Oracle.
                if (DBMSName == "Jet")
                {
                    m_DBMS = DBMS.Jet;
                    if (System.IO.Path.GetDirectoryName(DatenQuelle) == "")
                    {
                        // Datei-Pfad (DatenQuelle) ist nicht angegeben, also als relativer Pfad zur Parameter-MDB betrachten
                        DatenQuelle = System.IO.Path.GetDirectoryName(m_MDBParaPfad) + "\\" + DatenQuelle;
                    }
                }
                else if (DBMSName == "Postgres")
                {
                    m_DBMS = DBMS.Postgres;
                }
                else if (DBMSName == "SQLite")
                {
                    m_DBMS = DBMS.SQLite;
                }
                else if (DBMSName == "SQL Server")
                {
                    m_DBMS = DBMS.SQLServer;
                }
                else
                {
                    m_DBMS = DBMS.Oracle;
                }
                if (Kennwort == "") Kennwort = "Admin";

                VerbindungsString = VerbindungsString.Replace("^Datenquelle", DatenQuelle);
                VerbindungsString = VerbindungsString.Replace("^Anmeldename", AnmeldeName);
                VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);

                // Verbindung aufmachen (im Modul DB.cs)
                m_DBObjekte = new SYVELIO.DBFactory();
                // Error output is off, so a failed connection is reported only by the false
                // return, without a log entry.
                this.m_DBObjekte.FehlerMeldungAusgeben = false;
                if (m_DBObjekte.Verbinden(Provider, VerbindungsString) == false)
                {
                    return false;
                }
            }
            catch (Exception Ex)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Ausnahme:\r\n\r\n{0}\r\n", Ex.ToString()));
                return false;
            }
            return true;
        }
        #endregion

        #region Hauptprojektmethoden
        /// <summary>
        /// Stellt die Verbindung von der DB zu den zugehörigen Daten her
        /// </summary>
        /// <returns>true bei fehlerfreier Ausfuehrung, false bei Fehler</returns>
        private bool HauptprojektDatenQuelleVerbinden(string DatenQuellenName)
        {
            // Runs the same steps to open m_DB, the connection PDFErstelltFuellen uses when no
            // origin is given. It also sets m_DBMS, which is shared with the object connection.
            if (m_fgSYVELIO)
            {
                string SQL = string.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", SQLZeichenkette(DatenQuellenName + "_SYVELIO"));
                if (m_DBPara.SQLAbfrage(SQL))
                {
                    if (m_DBPara.Reader.Read())
                    {
                        DatenQuellenName += "_SYVELIO";
                    }
                }
            }
            string Provider = "";
            string VerbindungsString = "";
            string DBMSName = "";
            string DatenQuelle = "";
            string AnmeldeName = "";
            string Kennwort = "";

            try
            {
                string SQL = string.Format("SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'", SQLZeichenkette(DatenQuellenName));
                if (m_DBPara.SQLAbfrage(SQL) == false)
                    return false;
                OleDbDataReader Reader = m_DBPara.Reader;
                if (Reader.Read())
                {
                    Provider = Reader["Provider"].ToString();
                    VerbindungsString = Reader["VerbindungsString"].ToString();
                    DBMSName = Reader["DBMS"].ToString();
                    DatenQuelle = Reader["DatenQuelle"].ToString();
                    AnmeldeName = Reader["Anmeldename"].ToString();
                    Kennwort = Reader["Kennwort"].ToString();
                }
                Reader.Close();

                if (DBMSName == "Jet")
                {
                    m_DBMS = DBMS.Jet;
                    // Only a bare file name is prefixed with the parameter MDB folder; any other
                    // path is used as stored.
                    if (System.IO.Path.GetDirectoryName(DatenQuelle) == "")
                    {
                        // Datei-Pfad (DatenQuelle) ist nicht angegeben, also als relativer Pfad zur Parameter-MDB betrachten
                        DatenQuelle = System.IO.Path.GetDirectoryName(m_MDBParaPfad) + "\\" + DatenQuelle;
                    }
                }
                else if (DBMSName == "Postgres")
                {
                    m_DBMS = DBMS.Postgres;
                }
                else if (DBMSName == "SQLite")
                {
                    m_DBMS = DBMS.SQLite;
                }
                else if (DBMSName == "SQL Server")
                {
                    m_DBMS = DBMS.SQLServer;
                }
                else
                {
                    m_DBMS = DBMS.Oracle;
                }
                if (Kennwort == "") Kennwort = "Admin";

                VerbindungsString = VerbindungsString.Replace("^Datenquelle", DatenQuelle);
                VerbindungsString = VerbindungsString.Replace("^Anmeldename", AnmeldeName);
                VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);

                // Verbindung aufmachen (im Modul DB.cs)
                m_DB = new SYVELIO.DBFactory();
                this.m_DB.FehlerMeldungAusgeben = false;
                // No log entry is written here; Init(herkunft) logs the warning when this returns
                // false.
                if (m_DB.Verbinden(Provider, VerbindungsString) == false)
                {
                    return false;
                }
            }
            catch (Exception Ex)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Ausnahme:\r\n\r\n{0}\r\n", Ex.ToString()));
                return false;
            }
            return true;
        }
        #endregion
        #endregion
    }
}
