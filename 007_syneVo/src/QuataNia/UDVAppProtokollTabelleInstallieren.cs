/*
 * Creates a log table in the schema of a data source picked in the main window, then registers
 * that table in the application's metadata so it can be browsed there. Ausfuehren runs the steps
 * in order: it checks for write mode, reads the Name of the one selected row, looks up the
 * source's login name as schema owner, opens a separate connection to the source, runs the DDL and
 * then the metadata inserts. The DDL goes through m_DB, the connection opened here, while the
 * metadata inserts go through the main window's m_DBPara. m_Datenquelle, m_DBBenutzer, m_DB and
 * m_SQLs are filled in that order and read by later steps, so the private helpers depend on
 * Ausfuehren having run the earlier ones first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.IO;

namespace QuataNia
{
    // Datenmodell
    public class UDVAppProtokollTabelleInstallieren
    {
        #region Membervariablen

        // UDV-Hauptfenster
        private syneVo.FormHaupt m_FormHaupt;

        // Log
        private SYVELIO.Log m_Log;
        private string  m_LogDatei;
        private bool    m_fgZeigeLog;
        private bool    m_fgLogAngezeigt;

        // Datenbankverbindung
        private SYVELIO.DBFactory  m_DB;
        /// <summary>
        /// Trimmed Name of the selected data source, used both for the login-name lookup and for
        /// opening the connection.
        /// </summary>
        private string         m_Datenquelle;

        // SQLs
        private List<string> m_SQLs;

        // DB Benutzer
        private string m_DBBenutzer;

        #endregion

        #region Konstruktor

        /// <summary>
        /// Only keeps the window; nothing is read or connected until Ausfuehren is called.
        /// </summary>
        public UDVAppProtokollTabelleInstallieren( syneVo.FormHaupt FormHauptEin )
        {
            m_FormHaupt = FormHauptEin;
        }

        #endregion

        #region Datenmodellmanagement

        public bool Ausfuehren()
        {
            if ( m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben )
            {
                SYVELIO.MeldungsFenster.Zeigen( "Funktion ist nur im Schreibmodus ausführbar!" );

                // Outside write mode the caller gets true although nothing was created; every
                // later early exit returns false.
                return true;
            }

            DataGridViewSelectedRowCollection Datenquellen = m_FormHaupt.m_DataGrid.SelectedRows;

            // Zero or several selected rows both stop here, because the name must come from
            // exactly one row.
            if ( Datenquellen.Count != 1 )
            {
                SYVELIO.MeldungsFenster.Zeigen( String.Format( "Bitte wählen Sie genau eine Datenquelle!" ) );
                
                return false;
            }

            // A result of -1 means the column was not found, as the check below treats it.
            int iNameStelle = syneVo.Sonderfunktionen.SpaltenIndex( m_FormHaupt, "Name", true );

            if ( iNameStelle == -1 )
            {
                SYVELIO.MeldungsFenster.Zeigen( String.Format( "kann Spalte 'Name' nicht finden!" ) );

                return false;
            }

            // This name is the key for both HoleDBBenutzer and DatenQuelleVerbinden, so it must be
            // set before either runs.
            m_Datenquelle = Datenquellen[0].Cells[iNameStelle].Value.ToString().Trim();

            // Fills m_DBBenutzer, the schema prefix used in every DDL statement and in the stored
            // SELECT.
            if ( !HoleDBBenutzer() )
            {
                if ( m_Log != null )
                {
                    m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, String.Format( "" ) );
                }

                SYVELIO.MeldungsFenster.Zeigen( String.Format( "Der DB Benutzer konnte nicht ermittelt werden!" ) );

                return false;
            }

            // Opens m_DB, which LegeORATabellenAn needs; the metadata steps use m_DBPara instead.
            if ( !DatenQuelleVerbinden( m_Datenquelle ) )
            {
                SYVELIO.MeldungsFenster.Zeigen( String.Format( "Es konnte keine Verbindung mit der Datenquelle hergestellt werden!Datenquelle: {0}", m_Datenquelle ) );

                return false;
            }

            // Tabelle in ORACLE anlegen
            if ( !LegeORATabellenAn() )
            {
                // The Oracle table is created before the metadata rows; if the next step fails,
                // the table created here stays, as nothing below drops it.
                SYVELIO.MeldungsFenster.Zeigen( String.Format("Die ORACLE Tabelle konnte nicht angelegt werden!" ) );

                return false;
            }

            // UDV-Tabelle anlegen
            if ( !LegeUDVTabelleAn() )
            {
                SYVELIO.MeldungsFenster.Zeigen( String.Format( "Die UDV Tabelle konnte nicht angelegt werden!" ) );

                return false;
            }
            else
            {
                // The success message appears only after both the table and its metadata were
                // created.
                SYVELIO.MeldungsFenster.Zeigen( String.Format( "Protokolltabelle angelegt." ) );
            }
            
            return true;
        }

        /// <summary>
        /// Runs four statements one after another, each through SQLAusfuehren with its own
        /// transaction, and stops at the first failure, so statements that already ran stay in
        /// effect.
        /// </summary>
        private bool LegeORATabellenAn()
        {
            if ( m_Log != null )
            {
                m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Hinweis, String.Format( "- ORACLE-Tabelle anlegen -" ) );
            }

            // {0} is m_DBBenutzer, so the table lands in the schema named by the source's login
            // name, e.g. APP becomes APP.T_UDV_APPS_PROTOKOLL.
            string sSQL = String.Format (
            @"
CREATE TABLE {0}.T_UDV_APPS_PROTOKOLL 
  (
    ID_GUID VARCHAR2(50 BYTE), 
    BEGINN DATE, 
    ENDE DATE, 
    ART VARCHAR2(255 BYTE), 
    OBJEKT VARCHAR2(510 BYTE), 
    BEREICH VARCHAR2(510 BYTE), 
    STATUS VARCHAR2(255 BYTE), 
    BENUTZER VARCHAR2(510 BYTE), 
    ANZAHL_DATEN NUMBER, 
    PROTOKOLL VARCHAR2(4000 BYTE)
   )
", m_DBBenutzer
            );

            if ( !SQLAusfuehren ( sSQL ) )
            {
                return false;
            }

            // Index anlegen
            string sIndexSQL = String.Format ( 
            @"
CREATE UNIQUE INDEX {0}.PK_UDV_APPS_PROTOKOLL ON {0}.T_UDV_APPS_PROTOKOLL (ID_GUID)
", m_DBBenutzer
            );

            // The unique index on ID_GUID is built before the constraint so that the later ADD
            // CONSTRAINT ... USING INDEX can rely on an index already present on that column.
            if ( !SQLAusfuehren( sIndexSQL ) )
            {
                return false;
            }

            // Primärschlüssel anlegen
            string sPSSQL = String.Format (
            @"
ALTER TABLE {0}.T_UDV_APPS_PROTOKOLL MODIFY (ID_GUID NOT NULL ENABLE)
", m_DBBenutzer
            );

            if ( !SQLAusfuehren( sPSSQL ) )
            {
                return false;
            }

            // The constraint takes the same name as the index created above,
            // PK_UDV_APPS_PROTOKOLL.
            string sIndSQL = String.Format (
            @"
ALTER TABLE {0}.T_UDV_APPS_PROTOKOLL ADD CONSTRAINT PK_UDV_APPS_PROTOKOLL PRIMARY KEY (ID_GUID) USING INDEX ENABLE
", m_DBBenutzer
            );

            if ( !SQLAusfuehren( sIndSQL ) )
            {
                return false;
            }


            if ( m_Log != null )
            {
                m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Hinweis, String.Format( "- ORACLE-Tabelle erfolgreich angelegt." ) );
            }
            
            return true;
        }

        private bool LegeUDVTabelleAn()
        {
            if ( m_Log != null )
            {
                m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Hinweis, String.Format( "- UDV-Tabelle anlegen -" ) );
            }

            // A fresh list on each call, so a repeated run does not carry statements over; the
            // order is table row, then field rows, then structure row.
            m_SQLs = new List<string>();

            // GIBT UDV Tabelle Verwaltung SQL
            m_SQLs.AddRange( GibUDVTabelleSQL() );

            // UDV Tabelle Felder
            m_SQLs.AddRange( GibUDVFelder() );

            // UDV Struktur 
            m_SQLs.AddRange( GibUDVStruktur() );

            // All collected statements run in one transaction on m_DBPara, so a failing insert
            // leaves none of the metadata rows behind.
            if ( !UDVSQLsAusfuehren() )
            {
                if ( m_Log != null )
                {
                    m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, String.Format( "Fehler beim Ausführen der SQLs!" ) );
                }

                return false;
            }

            if ( m_Log != null )
            {
                m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Hinweis, String.Format( "- UDV-Tabelle erfolgreich angelegt." ) );
            }
           
            return true;
        }

        /// <summary>
        /// Registers the table in the metadata via m_DBPara, not the Oracle connection. Id, the
        /// field rows' tabellenid and the structure row's tabelle must all be the same string,
        /// 'Verwaltung &gt; UDV &gt; App Protokoll'. The stored SELECT doubles its inner quotes
        /// because it sits inside a string literal. BEGINN_TEXT and ENDE_TEXT are display strings,
        /// and the raw BEGINN and ENDE are kept for sorting. The trailing flags follow the column
        /// list by position: NurLesen=1, DALSAREX_SQLiteExport=0, TempTabelleErzeugen=0,
        /// alsUnterTabelleLoeschen=1, DokuAnhaengen=1, DALSAREX_Navigierbar=0, DALSAREX_Analysierbar=0.
        /// </summary>
        private List<string> GibUDVTabelleSQL()
        {
            // Liefert das SQL für die Tabelle

            List<string> SQLs = new List<string>
            {
                String.Format (
@"

INSERT INTO `T_Sachdaten_Tabellen`
(
`Id`,
`Titel`,
`Bezeichner`,
`Bezeichner_Mz`,
`Datenquelle`,
`Tabelle`,
`SQL`,
`SchlüsselFeld`,
`BezeichnerFeld`,
`NurLesen`,
`DALSAREX_SQLiteExport`,
`TempTabelleErzeugen`,
`alsUnterTabelleLoeschen`,
`DokuAnhaengen`,
`DALSAREX_Navigierbar`,
`DALSAREX_Analysierbar`,
`SQLVorLadenDerTabelle`,
`StartFarbschema`,
`FunktionNachDatensatzNeu`)
VALUES
(
'Verwaltung > UDV > App Protokoll',
'Verwaltung > UDV > App Protokoll',
'Protokoll',
'Protokolle',
'{0}.NET',
'T_UDV_APPS_PROTOKOLL',
'SELECT DISTINCT
  TO_CHAR(BEGINN, ''DD.MM.YYYY HH24:MI:SS'') AS BEGINN_TEXT,
  TO_CHAR(ENDE, ''DD.MM.YYYY HH24:MI:SS'') AS ENDE_TEXT,
  ART,
  OBJEKT,
  BEREICH,
  STATUS,
  BENUTZER,
  ANZAHL_DATEN,
  PROTOKOLL,
  BEGINN,
  ENDE,
  ID_GUID
FROM
  {0}.T_UDV_APPS_PROTOKOLL
ORDER BY 
  BEGINN DESC,
  ENDE DESC',
'ID_GUID',
'BEGINN_TEXT',
1,
0,
0,
1,
1,
0,
0,
NULL,
NULL,
NULL)
", m_DBBenutzer
                )
           };

            // {0} appears twice: in the Datenquelle column as the login name followed by '.NET',
            // and as schema in the FROM of the stored SELECT.
            return SQLs;
        }

        /// <summary>
        /// Returns twelve field rows, one for each column of the stored SELECT, and each feldname
        /// must match a column alias there. The nine visible fields are ordered by feldindex 10 to
        /// 90. BEGINN, ENDE and ID_GUID sit in group '99-Unsichtbar' with sichtbar false and index
        /// 0. Only PROTOKOLL is editable and uses the multi-line control. These literals take no
        /// format argument, so the table id is written exactly as in GibUDVTabelleSQL.
        /// </summary>
        private List<string> GibUDVFelder()
        {
            // Liefert die SQLs für die Felder

            List<string> SQLStrukturElement = new List<string>
            {
@"
INSERT INTO t_sachdaten_felder ( tabellenid, feldname, feldbeschreibung, feldtyp, feldgruppe, feldindex, feldalias, sichtbar, editierbar, nichtLeer, steuerelement) 
                         VALUES( 'Verwaltung > UDV > App Protokoll', 'BEGINN_TEXT', 'Startzeitpunkt des Imports bzw. Exports', 'String', '01-Protokoll', 10, 'Start', true, false, false, 'Eingabefeld_einzeilig') ",
@"
INSERT INTO t_sachdaten_felder ( tabellenid, feldname, feldbeschreibung, feldtyp, feldgruppe, feldindex, feldalias, sichtbar, editierbar, nichtLeer, steuerelement) 
                         VALUES( 'Verwaltung > UDV > App Protokoll', 'ENDE_TEXT', 'Endzeitpunkt des Imports bzw. Exports', 'String', '01-Protokoll', 20, 'Ende', true, false, false, 'Eingabefeld_einzeilig') ",
@"
INSERT INTO t_sachdaten_felder ( tabellenid, feldname, feldbeschreibung, feldtyp, feldgruppe, feldindex, feldalias, sichtbar, editierbar, nichtLeer, steuerelement) 
                         VALUES( 'Verwaltung > UDV > App Protokoll', 'ART', 'Import oder Export', 'String', '01-Protokoll', 30, 'Art', true, false, false, 'Eingabefeld_einzeilig') ",
@"
INSERT INTO t_sachdaten_felder ( tabellenid, feldname, feldbeschreibung, feldtyp, feldgruppe, feldindex, feldalias, sichtbar, editierbar, nichtLeer, steuerelement) 
                         VALUES( 'Verwaltung > UDV > App Protokoll', 'OBJEKT', 'Objektart der erfassten Daten', 'String', '01-Protokoll', 40, 'Objektart', true, false, false, 'Eingabefeld_einzeilig') ",
@"
INSERT INTO t_sachdaten_felder ( tabellenid, feldname, feldbeschreibung, feldtyp, feldgruppe, feldindex, feldalias, sichtbar, editierbar, nichtLeer, steuerelement) 
                         VALUES( 'Verwaltung > UDV > App Protokoll', 'BEREICH', 'Formularlistenname beim Export und Formularname beim Import', 'String', '01-Protokoll', 50, 'Bereich', true, false, false, 'Eingabefeld_einzeilig') ",
@"
INSERT INTO t_sachdaten_felder ( tabellenid, feldname, feldbeschreibung, feldtyp, feldgruppe, feldindex, feldalias, sichtbar, editierbar, nichtLeer, steuerelement) 
                         VALUES( 'Verwaltung > UDV > App Protokoll', 'STATUS', 'Status des Imports bzw. Exports', 'String', '01-Protokoll', 60, 'Status', true, false, false, 'Eingabefeld_einzeilig') ",
@"
INSERT INTO t_sachdaten_felder ( tabellenid, feldname, feldbeschreibung, feldtyp, feldgruppe, feldindex, feldalias, sichtbar, editierbar, nichtLeer, steuerelement) 
                         VALUES( 'Verwaltung > UDV > App Protokoll', 'BENUTZER', 'An der App angemeldeter Benutzer, der die Daten erfasst hat', 'String', '01-Protokoll', 70, 'Benutzer', true, false, false, 'Eingabefeld_einzeilig') ",
@"
INSERT INTO t_sachdaten_felder ( tabellenid, feldname, feldbeschreibung, feldtyp, feldgruppe, feldindex, feldalias, sichtbar, editierbar, nichtLeer, steuerelement) 
                         VALUES( 'Verwaltung > UDV > App Protokoll', 'ANZAHL_DATEN', 'Anzahl der erfassten Datensätze', 'Decimal', '01-Protokoll', 80, 'Datensätze', true, false, false, 'Eingabefeld_einzeilig') ",
@"
INSERT INTO t_sachdaten_felder ( tabellenid, feldname, feldbeschreibung, feldtyp, feldgruppe, feldindex, feldalias, sichtbar, editierbar, nichtLeer, steuerelement) 
                         VALUES( 'Verwaltung > UDV > App Protokoll', 'PROTOKOLL', 'Protokoll des Imports bzw. Exports', 'String', '01-Protokoll', 90, 'Protokoll', true, true, false, 'Eingabefeld_mehrzeilig') ",
@"
INSERT INTO t_sachdaten_felder ( tabellenid, feldname, feldbeschreibung, feldtyp, feldgruppe, feldindex, feldalias, sichtbar, editierbar, nichtLeer, steuerelement) 
                         VALUES( 'Verwaltung > UDV > App Protokoll', 'BEGINN', '', 'DateTime', '99-Unsichtbar', 0, 'Start (Datum)', false, false, false, 'Eingabefeld_einzeilig') ",
@"
INSERT INTO t_sachdaten_felder ( tabellenid, feldname, feldbeschreibung, feldtyp, feldgruppe, feldindex, feldalias, sichtbar, editierbar, nichtLeer, steuerelement) 
                         VALUES( 'Verwaltung > UDV > App Protokoll', 'ENDE', '', 'DateTime', '99-Unsichtbar', 0, 'Ende (Datum)', false, false, false, 'Eingabefeld_einzeilig') ",
@"
INSERT INTO t_sachdaten_felder ( tabellenid, feldname, feldbeschreibung, feldtyp, feldgruppe, feldindex, feldalias, sichtbar, editierbar, nichtLeer, steuerelement) 
                         VALUES( 'Verwaltung > UDV > App Protokoll', 'ID_GUID', '', 'String', '99-Unsichtbar', 0, 'Id', false, false, false, 'Eingabefeld_einzeilig') "
            };

            // The list is returned in field order, and UDVSQLsAusfuehren runs it in that order.
            return SQLStrukturElement;
        }

        /// <summary>
        /// One row hangs the table into the structure under a fixed key with title 'Protokoll' and
        /// ausblenden 0. String.Format has no arguments here, so the text passes through unchanged.
        /// </summary>
        private List<string> GibUDVStruktur()
        {
            // Liefert SQL Struktur

            List<string> SQLStrukturElement = new List<string>
            {
                String.Format (
@"
INSERT INTO t_tabellen_struktur 
( struktur, titel, tabelle, ausblenden) 
VALUES 
('10.900.115.105', 'Protokoll', 'Verwaltung > UDV > App Protokoll', 0) "         
             )
            };

            return SQLStrukturElement;
        }

        /// <summary>
        /// Reads Anmeldename for m_Datenquelle from T_Daten_Quellen on m_DBPara and returns false
        /// when the query fails or finds no row.
        /// </summary>
        private bool HoleDBBenutzer()
        {
            // Single quotes in the name are doubled so that a name such as O'Neil stays inside the
            // SQL string literal.
            String sSQL = String.Format ( "SELECT Anmeldename FROM T_Daten_Quellen WHERE Name = '{0}'", m_Datenquelle.Replace( "'", "''" ) );

            if ( !m_FormHaupt.m_DBPara.SQLAbfrage( sSQL ) )
            {
                 m_FormHaupt.m_DBPara.Reader.Close();

                 return false;
            }

            if ( !m_FormHaupt.m_DBPara.Reader.HasRows )
            {
                m_FormHaupt.m_DBPara.Reader.Close();

                return false;
            }

            // Only the first matching row is used; if several sources share the name, the others
            // are ignored.
            if ( m_FormHaupt.m_DBPara.Reader.Read() )
            {
                // Datensatz vorhanden, DB Benutzer liefern
                m_DBBenutzer = m_FormHaupt.m_DBPara.Reader["Anmeldename"].ToString().Trim();
            }

            // The reader is closed on every path, so m_DBPara can run the next query.
            m_FormHaupt.m_DBPara.Reader.Close();

            // True only says a row existed; the value read from it is trimmed but not checked for
            // content.
            return true;
        }

        // Führt das SQL aus
        private bool SQLAusfuehren( string sql )
        {
            // The connection's own error messages are switched off for the call and switched back
            // on afterwards; a failure is written to the log instead.
            m_DB.FehlerMeldungAusgeben = false;

            bool fgOK = true;

            // A blank statement counts as success and never reaches the database.
            if ( !String.IsNullOrWhiteSpace( sql ) )
            {
                m_DB.TransaktionBeginnen();

                fgOK = m_DB.SQLAktion( sql );

                // The transaction is ended whether or not SQLAktion succeeded; the outcome is
                // reported only through fgOK.
                m_DB.TransaktionBeenden();
            }

            m_DB.FehlerMeldungAusgeben = true;

            if ( !fgOK && m_Log != null )
            {
                // The full failing statement is logged, so a DDL error can be traced to one of the
                // four steps.
                m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, String.Format( "Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{0}\r\n", sql ) );
            }

            return fgOK;
        }

        // Führt die SQLs aus
        private bool SQLsAusfuehren()
        {
            m_DB.FehlerMeldungAusgeben = false;

            m_DB.TransaktionBeginnen();

            foreach ( string sSQL in m_SQLs )
            {
                if ( !String.IsNullOrWhiteSpace( sSQL ) )
                {
                    m_DB.SQLAktion( sSQL );
                }
               
            }

            m_DB.TransaktionBeenden();

            m_DB.FehlerMeldungAusgeben = true;

            return true;
        }

        // Führt die SQLs im UDV-Datenmodell aus
        private bool UDVSQLsAusfuehren()
        {
            // Runs m_SQLs on the metadata connection in one transaction, which is committed only
            // after every statement has succeeded.
            m_FormHaupt.m_DBPara.TransaktionBeginnen();

            foreach ( string sSQL in m_SQLs )
            {
                // The && check skips blank entries before they reach SQLAktion; any other failing
                // statement ends the loop.
                if ( !String.IsNullOrWhiteSpace(sSQL ) && !m_FormHaupt.m_DBPara.SQLAktion( sSQL ) )
                {
                    // Aborts the transaction, so earlier inserts from this run are not kept.
                    m_FormHaupt.m_DBPara.TransaktionAbbrechen();

                    if ( m_Log != null )
                    {
                        m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, String.Format 
                            (
                                @"SQL konnte nicht ausgeführt werden!

SQL:

{0}", sSQL )
                        );
                    }

                    return false;
                }
            }

            // Reached only when no statement failed; ending the transaction here keeps all rows
            // together.
            m_FormHaupt.m_DBPara.TransaktionBeenden();
            
            return true;
        }

        private int IntAusString( String s )
        {
            int iWert = Int32.MinValue;

            if ( !String.IsNullOrEmpty(s.Trim() ) )
            {
                int.TryParse( s, out iWert );
            }

            return iWert;
        }

        /// <summary>
        /// Builds a connection string from a template in T_Daten_Provider and the source's row in
        /// T_Daten_Quellen, opens m_DB with it, then runs the source's post-connection SQL.
        /// Placeholders are replaced literally: with the template 'Data Source=^Datenquelle;User
        /// Id=^Anmeldename', Datenquelle ORCL and Anmeldename APP, the result is 'Data
        /// Source=ORCL;User Id=APP'.
        /// </summary>
        private bool DatenQuelleVerbinden ( string DatenQuellenName )
        {
            // All parameters start empty; if no row matches, they stay empty and the connection
            // attempt below runs with them.
            string Provider            = "";
            string VerbindungsString   = "";
            string DBMS                = "";
            string Datenquelle         = "";
            string Anmeldename         = "";
            string Kennwort            = "";
            string SQLNachVerbindung   = "";

            try
            {
                // Suche verbindungsstring
                string sSQL = String.Format
                (
                     @"SELECT
                                        p.Provider,
                                        p.VerbindungsString,
                                        p.DBMS,
                                        q.Datenquelle,
                                        q.Anmeldename,
                                        q.Kennwort,
                                        q.SQLNachVerbindung 
                                      FROM
                                        T_Daten_Provider p,
                                        T_Daten_Quellen q
                                      WHERE
                                        p.Name = q.Provider
                                        AND q.Name = '{0}'", DatenQuellenName.Replace( "'", "''" )
                );

                // The name is escaped the same way as in HoleDBBenutzer, with quotes doubled.
                if ( !m_FormHaupt.m_DBPara.SQLAbfrage( sSQL ) )
                {
                    return false;
                }

                if ( m_FormHaupt.m_DBPara.Reader.Read() )
                {
                    // Datensatz vorhanden, Verbindungsparameter holen
                    Provider                       = m_FormHaupt.m_DBPara.Reader["Provider"].ToString();
                    VerbindungsString              = m_FormHaupt.m_DBPara.Reader["VerbindungsString"].ToString();
                    DBMS                           = m_FormHaupt.m_DBPara.Reader["DBMS"].ToString();
                    Datenquelle                    = m_FormHaupt.m_DBPara.Reader["DatenQuelle"].ToString();
                    Anmeldename                    = m_FormHaupt.m_DBPara.Reader["Anmeldename"].ToString();
                    Kennwort                       = m_FormHaupt.m_DBPara.Reader["Kennwort"].ToString();
                    SQLNachVerbindung              = m_FormHaupt.m_DBPara.Reader["SQLNachVerbindung"].ToString();

                    // Ersetzung Verbindungsstrings
                    if ( Regex.IsMatch( Provider, @"^System\.Data\.OleDb", RegexOptions.IgnoreCase ) )
                    {
                        // ^JetProvider is replaced only when the provider name starts with
                        // System.Data.OleDb, ignoring case.
                        VerbindungsString = VerbindungsString.Replace( "^JetProvider", m_FormHaupt.m_JetProvider );
                    }
                }

                // The reader is closed before the path handling below. For a Jet source, a bare
                // file name such as daten.mdb has an empty directory part and is then prefixed
                // with the folder of m_MDBParaPfad.
                m_FormHaupt.m_DBPara.Reader.Close();

                // ist es eine Jet - Datenbank?
                if ( DBMS == "Jet" )
                {
                    // relativer Pfad?
                    if ( Path.GetDirectoryName( Datenquelle ) == "" )
                    {
                        // Pfad in Datenbank absolut machen
                        Datenquelle = Path.GetDirectoryName( m_FormHaupt.m_MDBParaPfad ) + "\\" + Datenquelle;
                    }
                }

                // An empty password is replaced by a fixed default before the placeholders are
                // filled.
                if ( String.IsNullOrEmpty( Kennwort ) )
                {
                    Kennwort = "Admin";
                }

                // String.Replace is case-sensitive, so only the exact spellings ^Datenquelle,
                // ^Anmeldename and ^Kennwort are filled in.
                VerbindungsString = VerbindungsString.Replace( "^Datenquelle", Datenquelle );
                VerbindungsString = VerbindungsString.Replace( "^Anmeldename", Anmeldename );
                VerbindungsString = VerbindungsString.Replace( "^Kennwort", Kennwort );

                // Ausnahme: Verbindung zur cvUDV - Arbeitsdatenbank
                if ( DatenQuellenName.ToUpper() == "CVUDV" )
                {
                    // For CVUDV, in any letter case, the main connection string replaces the one
                    // just built, but the Provider read from the table is still used for the new
                    // connection.
                    VerbindungsString = m_FormHaupt.m_DBPara.VerbindungsString;
                }

                // neue Datenbankverbindung
                m_DB = new SYVELIO.DBFactory();

                // m_DB is replaced on every call, so the DDL always runs on the connection opened
                // here.
                if ( !m_DB.Verbinden( Provider, VerbindungsString ) )
                {
                    if ( m_Log != null )
                    {
                        m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, String.Format( "Verbindung mit Datenquelle {0} konnte nicht hergestellt werden", DatenQuellenName ) );
                    }

                    return false;
                }

                // SQLs nach Verbindung ausführen ?
                if ( !String.IsNullOrEmpty( SQLNachVerbindung.Trim() ) )
                {
                    // SQLs nach Gittertrennzeichen zu Block aufsplitten
                    foreach ( string SQL in Regex.Split( SQLNachVerbindung, @"^\s*#\s*$", RegexOptions.Multiline ) )
                    {
                        // SQL ausführen
                        if ( !m_DB.SQLAktion( SQL ) )
                        {
                            // SQLNachVerbindung is split at lines that contain only '#', with
                            // optional whitespace, and the blocks run in order without a
                            // transaction. For example, two statements separated by such a line
                            // give two blocks. The first failing block is logged and makes the
                            // method return false, although m_DB stays connected.
                            if ( m_Log != null )
                            {
                                m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, String.Format( "Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{0}\r\n", SQL ) );
                            }

                            return false;
                        }
                    }
                }
            }
            catch ( Exception Ausnahme )
            {
                if ( m_Log != null )
                {
                    // Any exception from the lookup, the path handling or the connection is logged
                    // with its full text and reported as false rather than passed to the caller.
                    m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, String.Format( "Beim Verbinden mit der Datenquelle {0} ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{1}\r\n", DatenQuellenName, Ausnahme.ToString() ) );
                }

                return false;
            }

            // True means m_DB is connected and every post-connection block has run.
            return true;
        }
        #endregion

    }
}
