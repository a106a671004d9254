/*
 * Seeds a navigation tree and selection lists, and gathers scheduling data about works and objects
 * over two database handles: m_DBPara for the parameter database and m_DB for the data source.
 * LegeUDVStrukturAn and FuegeAuswahlfelderEin each rebuild the shared m_SQLs list from a block of
 * INSERT text. They then hand that list to an executor, one for the parameter side and one for the
 * data-source side. IntervalleSetzen runs Init, HoleArbeiten, HoleObjekte and ErmittleIntervalle
 * in that order and stops at the first failure. Init opens both connections, HoleArbeiten fills
 * m_Arbeiten, and HoleObjekte adds each Arbeit's objects, their latest execution date and an
 * individual-times ID.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;

using log4net;

using ADOX;
using ADODB;

namespace QuataNia
{
    public partial class Instandhaltung
    {
        #region METHODEN

        //============
        // PRIVATE

        private bool LegeUDVStrukturAn()
        {
            // Writes the section's navigation entries into T_Tabellen_Struktur through
            // SQLsAufParaAusfuehren and returns false when that executor reports failure. m_Log
            // stays null until something assigns it, such as Init, so every log entry here is
            // guarded.
            if ( m_Log != null )
            {
                m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, string.Format( "- UDV-Struktur anlegen -" ) );
            }

            //----------
            m_SQLs = new List<string>();

            // Struktur codes form a dotted path under m_StrukturCode, so '{4}.900.800.100' sits
            // below '{4}.900.800', which sits below '{4}.900'. Rows with Tabelle NULL are group
            // nodes, and the others name a table built from m_UDVTabellenPraefix. Example: with
            // code 'IH' and prefix 'V_', the second row gets Struktur 'IH.100' and Tabelle
            // 'V_anstehende Arbeiten'.
            string s = string.Format(
@"
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{4}','Instandhaltung',NULL,0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{4}.100','anstehende Arbeiten','{3}anstehende Arbeiten',0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{4}.700','Übersichten',NULL,0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{4}.800','Statistiken',NULL,0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{4}.800.100','geleisteter Aufwand','{3}Statistiken > Aufwand > geleistet',0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{4}.800.200','offener Aufwand','{3}Statistiken > Aufwand > offen',0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{4}.900','Verwaltung',NULL,0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{4}.900.600','Durchführung','{3}Verwaltung > Durchführung',0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{4}.900.700','Auswahlfelder','{3}Verwaltung > Auswahlfelder',0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{4}.900.800','Übersichten',NULL,0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{4}.900.800.100','Objekte','{3}Verwaltung > Übersichten > Objekte',0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{4}.900.800.200','Objektdefinitionen','{3}Verwaltung > Übersichten > Objektdefinitionen',0);
INSERT INTO `T_Tabellen_Struktur` (`Struktur`,`Titel`,`Tabelle`,`Ausblenden`) VALUES ('{4}.900.800.300','Arbeitsdefinitionen','{3}Verwaltung > Übersichten > Arbeitsdefinitionen',0);

", m_DBBenutzer, m_DBTabellenPraefix, m_DBBenutzerVirtuell, m_UDVTabellenPraefix, m_StrukturCode );

            // Splitting on ';' yields one statement per INSERT only because no literal in the text
            // contains a semicolon; a value holding ';' would be cut in two.
            string[] saSQLs = s.Split( ';' );

            foreach ( string sz in saSQLs )
            {
                // The piece after the last ';' is only line breaks and is dropped here; Trim
                // strips the line breaks around each remaining statement.
                if ( !string.IsNullOrWhiteSpace( sz ) )
                {
                    // m_SQLs was replaced with a new list above, so statements from an earlier
                    // call are not run again.
                    m_SQLs.Add( sz.Trim() );
                }
            }

            //----------
            if ( !SQLsAufParaAusfuehren() )
            {
                if ( m_Log != null )
                {
                    m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, string.Format( "Fehler beim Ausführen der SQLs!" ) );
                }

                // The executor's result is passed on unchanged; this method does not retry or undo
                // anything.
                return false;
            }
            else
            {
                if ( m_Log != null )
                {
                    m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, string.Format( "- UDV-Struktur erfolgreich angelegt." ) );
                }
            }

            return true;
        }

        /// <summary>
        /// Inserts fixed selection-list rows through SQLsAufDBAusfuehren, so they go to the
        /// data-source side, unlike LegeUDVStrukturAn. The table name joins schema m_DBBenutzer and
        /// prefix m_DBTabellenPraefix; for example, user 'U' and prefix '_X' give
        /// U.T_XAUSWAHLFELDER.
        /// </summary>
        private bool FuegeAuswahlfelderEin()
        {
            if ( m_Log != null )
            {
                m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, string.Format( "- Auswahlfelder einfuegen -" ) );
            }

            //----------
            m_SQLs = new List<string>();

            // IDs 1 to 28 are literals, so a second run issues the same IDs again. THEMA groups
            // rows into lists. Within 'Zyklus', SCHLUESSEL is a count plus the unit letter of the
            // matching rows (T on täglich, W on wöchentlich, M on monatlich, J on jährlich) and
            // gives the spacing between executions. For example, '4x jährlich' is '3M' because 12
            // / 4 = 3 months. 'ohne' and 'manuell' both have count 0 and differ only in the
            // letter, and row 3 carries only the THEMA.
            string s = string.Format(
@"
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > JaNein','ja','1',null,1);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > JaNein','nein','0',null,2);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Arbeiten > Zyklus',null,null,null,3);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Arbeiten > Zyklus','ohne','0T',null,4);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Arbeiten > Zyklus','manuell','0M',null,5);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Arbeiten > Zyklus','täglich','1T',null,6);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Arbeiten > Zyklus','3x wöchentlich','2T',null,7);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Arbeiten > Zyklus','2x wöchentlich','3T',null,8);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Arbeiten > Zyklus','wöchentlich','1W',null,9);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Arbeiten > Zyklus','2x monatlich','2W',null,10);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Arbeiten > Zyklus','monatlich','1M',null,11);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Arbeiten > Zyklus','4x jährlich','3M',null,12);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Arbeiten > Zyklus','3x jährlich','4M',null,13);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Arbeiten > Zyklus','2x jährlich','6M',null,14);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Arbeiten > Zyklus','alle 9 Monate','9M',null,15);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Arbeiten > Zyklus','jährlich','1J',null,16);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Arbeiten > Zyklus','alle 18 Monate','18M',null,17);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Arbeiten > Zyklus','alle 2 Jahre','2J',null,18);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Arbeiten > Zyklus','alle 3 Jahre','3J',null,19);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Arbeiten > Zyklus','alle 4 Jahre','4J',null,20);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Arbeiten > Zyklus','alle 6 Jahre','6J',null,21);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Arbeiten > Zyklus','alle 8 Jahre','8J',null,22);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Arbeiten > Zyklus','alle 12 Jahre','12J',null,23);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Beurteilung','Entfällt','E',null,24);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Beurteilung','Bedingte Mängel','BM',null,25);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Beurteilung','Dringender Handlungsbedarf','DH',null,26);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Beurteilung','In Ordnung','OK',null,27);
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,WERT,SCHLUESSEL,BEMERKUNG,ID) values ('Instandhaltung > Beurteilung','Nicht in Ordnung','NOK',null,28);
", m_DBBenutzer, m_DBTabellenPraefix );

            // Uses the same split as LegeUDVStrukturAn; it holds because no THEMA or WERT here
            // contains ';'.
            string[] saSQLs = s.Split( ';' );

            foreach ( string sz in saSQLs )
            {
                if ( !string.IsNullOrWhiteSpace( sz ) )
                {
                    m_SQLs.Add( sz.Trim() );
                }
            }

            //----------
            if ( !SQLsAufDBAusfuehren() )
            {
                if ( m_Log != null )
                {
                    m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, string.Format( "Fehler beim Ausführen der SQLs!" ) );
                }

                // Only the overall failure is logged; the statements list stays in m_SQLs until
                // the next rebuild.
                return false;
            }
            else
            {
                if ( m_Log != null )
                {
                    m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, string.Format( "- Auswahlfelder erfolgreich eingefuegt." ) );
                }
            }

            return true;
        }

        private void FuegeVirtuelleSymboleEin()
        {
        }

        //============
        // PUBLIC

        public bool IntervalleSetzen()
        {
            // Initialisiere benoetigte Objekte
            if ( !Init() )
            {
                // Each failure branch closes the connections and calls OeffneLog before returning
                // false, so no later step runs. Message boxes appear only when m_FormHaupt is set,
                // so a run without a main form shows none.
                VerbindungenSchliessen();
                OeffneLog();

                if ( m_FormHaupt != null )
                {
                    SYVELIO.MeldungsFenster.Zeigen( "Fehler beim Initialisieren der Datenbankverbindungen!" );
                }

                return false;
            }

            // IH_ARBEITEN_INTERVALL holen
            if ( !HoleArbeiten() )
            {
                // HoleArbeiten returns true with an empty m_Arbeiten when its query has no rows,
                // so only a query error ends the run here.
                VerbindungenSchliessen();
                OeffneLog();

                if ( m_FormHaupt != null )
                {
                    SYVELIO.MeldungsFenster.Zeigen( "Fehler beim Holen der Arbeiten!" );
                }

                return false;
            }

            // IH_OBJEKTE holen
            if ( !HoleObjekte() )
            {
                // HoleObjekte walks the m_Arbeiten list built by the previous step, so it must
                // come after HoleArbeiten.
                VerbindungenSchliessen();
                OeffneLog();

                if ( m_FormHaupt != null )
                {
                    SYVELIO.MeldungsFenster.Zeigen( "Fehler beim Holen der Objekte!" );
                }

                return false;
            }

            // Intervalle ermitteln
            if ( !ErmittleIntervalle() )
            {
                // ErmittleIntervalle is reached only after initialisation and both reads have
                // succeeded.
                VerbindungenSchliessen();
                OeffneLog();

                if ( m_FormHaupt != null )
                {
                    SYVELIO.MeldungsFenster.Zeigen( "Fehler beim Ermitteln der Intervalle!" );
                }

                return false;
            }

            if ( m_FormHaupt != null )
            {
                // The success message is shown only when every step returned true.
                SYVELIO.MeldungsFenster.Zeigen( "Intervalle setzen durchgeführt." );
            }

            return true;
        }

        //============
        // PRIVATE

        private bool Init()
        {
            // Prepares the log, both database handles and their connections in a fixed order. Each
            // failure sets m_fgZeigeLog and returns false without closing anything, so cleanup is
            // left to the caller, as IntervalleSetzen does through VerbindungenSchliessen.
            if ( m_Log != null )
            {
                m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, "  ------\t--------" );
            }

            if ( m_Log != null )
            {
                m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, "  START:\t- INIT -" );
            }

            // m_fgSYVELIO is true if either of the two marker files exists, and false otherwise.
            if ( System.IO.File.Exists( @"X:\CyraRia\_Verwaltung\[-CyraRia Identifikation Musterfirma-].txt" ) ||
                System.IO.File.Exists( @"X:\Musterfirma\CyraRia\Verwaltung\[-CyraRia Identifikation Musterfirma-].txt" ) )
            {
                m_fgSYVELIO = true;
            }
            else
            {
                m_fgSYVELIO = false;
            }

            // Jet-Provider ermitteln
            m_JetProvider = "Provider=Microsoft.Jet.OLEDB.4.0";
            SYVELIO.OleDbDienste.GibJetOleDbProvider( out m_JetProvider );

            // Log
            m_LogDatei = System.IO.Path.Combine( System.IO.Path.GetTempPath(), string.Format( "IH_IntervalleErmitteln_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}-{6:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond ) );
            // The file name built above lives in the temp folder and follows
            // IH_IntervalleErmitteln_YYYY-MM-DD_HH-MM-SS-mmm.log. Month through second are padded
            // to two digits and milliseconds to at least two, so 7 ms gives '07' and 123 ms gives
            // '123'. Each run therefore writes to its own file.
            m_Log = new SYVELIO.Log( m_LogDatei, SYVELIO.Log.Stufe.Info );
            // Both flags start false on every Init; m_fgZeigeLog is raised by each failure branch
            // below.
            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;

            // cvUDVPara
            m_DBPara = new SYVELIO.DB();
            // FehlerMeldungAusgeben is set to false on both handles; this method reports failures
            // through its own log entries and its return value.
            m_DBPara.FehlerMeldungAusgeben = false;

            // Sachinfo
            m_DB = new SYVELIO.DBFactory();
            m_DB.FehlerMeldungAusgeben = false;

            // Verbindungsstrings
            m_VerbStrPara = string.Empty;

            // GibVerbindungsString can throw, so the exception is caught and its message logged;
            // m_VerbStrPara stays empty in that case.
            try
            {
                m_VerbStrPara = GibVerbindungsString( m_MDBParaPfad );
            }
            catch ( Exception e )
            {
                if ( m_Log != null )
                {
                    m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, string.Format( "      \t  Verbindungsstring konnte nicht ermittelt werden! Ausnahme:\r\n\r\n{0}\r\n", e.Message.ToString() ) );
                }

                m_fgZeigeLog = true;

                return false;
            }

            // The parameter database is connected first because the customer code needed for the
            // second connection is read from it.
            if ( !m_DBPara.Verbinden( m_VerbStrPara ) )
            {
                if ( m_Log != null )
                {
                    m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, string.Format( "      \t  Verbindung mit cvUDV.mdb fehlgeschlagen!" ) );
                }

                m_fgZeigeLog = true;

                return false;
            }

            // Reads the 'Kunde > Kürzel' parameter over m_DBPara into m_KundenKuerzel; on failure
            // Init stops before the data-source connection is tried.
            if ( !GibParAllg( "Kunde > Kürzel", ref m_KundenKuerzel, false ) )
            {
                if ( m_Log != null )
                {
                    m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, string.Format( "      \t  Kundenkürzel holen fehlgeschlagen!" ) );
                }

                m_fgZeigeLog = true;

                return false;
            }

            // The data-source name is built from that code, so 'ABC' gives 'ABC_SACHINFO.NET'.
            // m_DB is passed by ref, so DatenQuelleVerbinden may replace the handle created above.
            if ( !DatenQuelleVerbinden( string.Format( "{0}_SACHINFO.NET", m_KundenKuerzel ), ref m_DB, false ) )
            {
                if ( m_Log != null )
                {
                    m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, string.Format( "      \t  Verbindung mit {0}_SACHINFO.NET fehlgeschlagen!", m_KundenKuerzel ) );
                }

                m_fgZeigeLog = true;

                return false;
            }

            if ( m_Log != null )
            {
                m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, "  ENDE: \t- INIT -" );
            }

            if ( m_Log != null )
            {
                m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, "  ------\t--------" );
            }

            return true;
        }

        /// <summary>
        /// Runs m_SQLArbeiten on m_DB and turns its rows into m_Arbeiten: one Arbeit per run of
        /// consecutive rows sharing IH_OBJEKT and IH_ARBEIT, with each row adding one Intervall.
        /// The list is rebuilt on every call, and the reader is closed on every exit path before
        /// returning.
        /// </summary>
        private bool HoleArbeiten()
        {
            if ( m_Log != null )
            {
                m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, "  ------\t-----------------" );
            }

            if ( m_Log != null )
            {
                m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, "  START:\t- HOLE ARBEITEN -" );
            }

            // Init Liste
            m_Arbeiten = new List<Arbeit>();

            // SQL ausfuehren
            if ( !m_DB.SQLAbfrage( m_SQLArbeiten ) )
            {
                if ( m_Log != null )
                {
                    m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, string.Format( "      \t  Arbeiten einlesen fehlgeschlagen! SQL: " + m_SQLArbeiten ) );
                }

                if ( m_DB.Reader != null )
                {
                    m_DB.Reader.Close();
                }

                // A failed query returns false with m_Arbeiten left empty, and IntervalleSetzen
                // then ends the run.
                return false;
            }

            // Sind zu bearbeitende Datensaetze vorhanden?
            if ( !m_DB.Reader.HasRows )
            {
                // No rows is not an error: the method returns true with m_Arbeiten empty, so
                // HoleObjekte has nothing to walk.
                if ( m_Log != null )
                {
                    m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, string.Format( "        \t  Keine Arbeiten vorhanden." ) );
                }

                if ( m_DB.Reader != null )
                {
                    m_DB.Reader.Close();
                }

                return true;
            }


            // Arbeiten einlesen
            string sIhObjektart_alt = "";
            // The _alt values hold the previous row's key. Only adjacent rows are merged, so the
            // query must return equal pairs next to each other; otherwise one pair yields several
            // Arbeit entries.
            string sIhArbeit_alt = "";

            Arbeit oArbeit = new Arbeit();

            while ( m_DB.Reader.Read() )
            {
                string sIhObjektart = m_DB.Reader[ "IH_OBJEKT" ].ToString().Trim();
                string sIhArbeit    = m_DB.Reader[ "IH_ARBEIT" ].ToString().Trim();

                // Keys are compared after Trim, so trailing blanks do not start a new group.
                // Example: rows (P,W1), (P,W1), (P,W2) give two Arbeit entries, the first with two
                // intervals and the second with one.
                if ( sIhObjektart != sIhObjektart_alt || sIhArbeit != sIhArbeit_alt )
                {
                    // A new Arbeit is created only once a previous key exists, so the object made
                    // before the loop serves the first group.
                    if ( !string.IsNullOrWhiteSpace( sIhObjektart_alt ) )
                    {
                        oArbeit = new Arbeit();
                    }

                    sIhObjektart_alt = sIhObjektart;
                    sIhArbeit_alt = sIhArbeit;

                    oArbeit.m_IhObjektart = sIhObjektart_alt;
                    oArbeit.m_IhArbeit = sIhArbeit_alt;

                    // The Arbeit joins the list when its group starts; later rows of the same
                    // group still add intervals to it through oArbeit.
                    m_Arbeiten.Add( oArbeit );
                }

                Intervall iv = new Intervall();

                // Dates are kept as trimmed strings as the provider's ToString renders them; a
                // NULL column becomes an empty string because DBNull.ToString returns one.
                iv.m_VonDatum = m_DB.Reader[ "VON_DATUM" ].ToString().Trim();
                iv.m_BisDatum = m_DB.Reader[ "BIS_DATUM" ].ToString().Trim();

                oArbeit.m_Intervalle.Add( iv );
            }

            if ( m_DB.Reader != null )
            {
                m_DB.Reader.Close();
            }

            if ( m_Log != null )
            {
                m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, "  ENDE: \t- HOLE ARBEITEN -" );
            }

            if ( m_Log != null )
            {
                m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, "  ------\t-----------------" );
            }

            return true;
        }

        /// <summary>
        /// For each Arbeit, runs three rounds of queries on m_DB: first its objects, then each
        /// object's latest execution date, then each object's individual-times ID. The first query
        /// error returns false at once and leaves m_Arbeiten partly filled. An empty result only
        /// skips that step for the current Arbeit or object.
        /// </summary>
        private bool HoleObjekte()
        {
            if ( m_Log != null )
            {
                m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, "  ------\t----------------" );
            }

            if ( m_Log != null )
            {
                m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, "  START:\t- HOLE OBJEKTE -" );
            }

            // Ueber alle Arbeiten
            foreach ( Arbeit oArbeit in m_Arbeiten )
            {
                // SQL
                string sSql = string.Format(
@"
SELECT DISTINCT
  UDV_OBJEKTTABELLE,
  UDV_OBJEKTNAME,
  UDV_OBJEKTID
FROM
  MV_IH_OBJEKTE
WHERE
  IH_OBJEKTART = '{0}'
ORDER BY
  1,2
", SqlText( oArbeit.m_IhObjektart ) );

                // SQL ausfuehren
                if ( !m_DB.SQLAbfrage( sSql ) )
                {
                    if ( m_Log != null )
                    {
                        m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, string.Format( "      \t  Objekte einlesen fehlgeschlagen! SQL: " + sSql ) );
                    }

                    if ( m_DB.Reader != null )
                    {
                        m_DB.Reader.Close();
                    }

                    return false;
                }

                // Sind zu bearbeitende Datensaetze vorhanden?
                if ( !m_DB.Reader.HasRows )
                {
                    if ( m_Log != null )
                    {
                        m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, string.Format( "        \t  Keine Objekte vorhanden." ) );
                    }

                    if ( m_DB.Reader != null )
                    {
                        m_DB.Reader.Close();
                    }

                    // An Arbeit without objects keeps an empty m_Objekte, so both per-object loops
                    // below do nothing for it.
                    continue;
                }


                // Objekte einlesen
                while ( m_DB.Reader.Read() )
                {
                    // UDV-Tabelle
                    if ( string.IsNullOrWhiteSpace( oArbeit.m_UDVTabelle ) )
                    {
                        // Only the first row's table is kept. Rows are ordered by
                        // UDV_OBJEKTTABELLE first, so when there are several tables the one
                        // sorting first wins, and the individual-times query later uses it for
                        // every object of this Arbeit.
                        oArbeit.m_UDVTabelle = m_DB.Reader[ "UDV_OBJEKTTABELLE" ].ToString().Trim();
                    }

                    Objekt oObj = new Objekt();

                    // The execution query below matches objects by name, while the
                    // individual-times query matches them by table and Id.
                    oObj.m_Id = m_DB.Reader[ "UDV_OBJEKTID" ].ToString().Trim();
                    oObj.m_Name = m_DB.Reader[ "UDV_OBJEKTNAME" ].ToString().Trim();

                    oArbeit.m_Objekte.Add( oObj );
                }

                if ( m_DB.Reader != null )
                {
                    m_DB.Reader.Close();
                }

                // Ueber alle Objekte
                foreach ( Objekt oObj in oArbeit.m_Objekte )
                {
                    // SQL
                    sSql = string.Format(
@"
SELECT DISTINCT
  TO_CHAR(IH_LETZTE_DURCHFUEHRUNG, 'DD.MM.YYYY') AS IH_LETZTE_DURCHFUEHRUNG,
  TRUNC(IH_LETZTE_DURCHFUEHRUNG) AS IH_LETZTE_DURCHFUEHRUNG_TAG
FROM
  V_IH_ARBEITEN
WHERE
  IH_ARBEITART = '{0}'
  AND UDV_OBJEKTNAME = '{1}'
ORDER BY
  2 DESC NULLS LAST
", SqlText( oArbeit.m_IhArbeit ), SqlText( oObj.m_Name ) );

                    // SQL ausfuehren
                    if ( !m_DB.SQLAbfrage( sSql ) )
                    {
                        if ( m_Log != null )
                        {
                            m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, string.Format( "      \t  Durchfuehrungen einlesen fehlgeschlagen! SQL: " + sSql ) );
                        }

                        if ( m_DB.Reader != null )
                        {
                            m_DB.Reader.Close();
                        }

                        return false;
                    }

                    // Sind zu bearbeitende Datensaetze vorhanden?
                    if ( !m_DB.Reader.HasRows )
                    {
                        if ( m_Log != null )
                        {
                            m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, string.Format( "        \t  Keine Durchfuehrungen vorhanden." ) );
                        }

                        if ( m_DB.Reader != null )
                        {
                            m_DB.Reader.Close();
                        }

                        // An object without executions keeps the m_LetzteDurchfuehrung value it
                        // was created with.
                        continue;
                    }


                    // Letzte Durchfuehrungen einlesen
                    if ( m_DB.Reader.Read() )
                    {
                        // TRUNC drops the time so rows sort by day, and DESC NULLS LAST puts the
                        // newest dated row first. Only that row is read, so the field holds the
                        // latest day as 'DD.MM.YYYY', or an empty string when the only rows have
                        // no date.
                        oObj.m_LetzteDurchfuehrung = m_DB.Reader[ "IH_LETZTE_DURCHFUEHRUNG" ].ToString().Trim();
                    }

                    if ( m_DB.Reader != null )
                    {
                        m_DB.Reader.Close();
                    }
                }

                // Ueber alle Objekte
                foreach ( Objekt oObj in oArbeit.m_Objekte )
                {
                    // SQL
                    sSql = string.Format(
@"
SELECT DISTINCT
  ID_GUID
FROM
  T_IH_ZEITEN_INDIVIDUELL
WHERE
  IH_ARBEITART = '{0}'
  AND UDV_OBJEKTTABELLE = '{1}'
  AND UDV_OBJEKTID = '{2}'
", SqlText( oArbeit.m_IhArbeit ), SqlText( oArbeit.m_UDVTabelle ), SqlText( oObj.m_Id ) );

                    // SQL ausfuehren
                    if ( !m_DB.SQLAbfrage( sSql ) )
                    {
                        if ( m_Log != null )
                        {
                            m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, string.Format( "      \t  Individuelle Zeiten einlesen fehlgeschlagen! SQL: " + sSql ) );
                        }

                        if ( m_DB.Reader != null )
                        {
                            m_DB.Reader.Close();
                        }

                        return false;
                    }

                    // Sind zu bearbeitende Datensaetze vorhanden?
                    if ( !m_DB.Reader.HasRows )
                    {
                        if ( m_Log != null )
                        {
                            m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, string.Format( "        \t  Keine individuellen Zeiten vorhanden." ) );
                        }

                        if ( m_DB.Reader != null )
                        {
                            m_DB.Reader.Close();
                        }

                        // An object without a matching row keeps m_IdZeitIndividuell as created.
                        continue;
                    }


                    if ( m_DB.Reader.Read() )
                    {
                        // Only the first ID_GUID is kept; with several matches, DISTINCT without
                        // ORDER BY leaves it to the database which one comes first.
                        oObj.m_IdZeitIndividuell = m_DB.Reader[ "ID_GUID" ].ToString().Trim();
                    }

                    if ( m_DB.Reader != null )
                    {
                        m_DB.Reader.Close();
                    }
                }
            }

            // Reaching this point means every query succeeded for every Arbeit and object, even if
            // some returned no rows.
            if ( m_Log != null )
            {
                m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, "  ENDE: \t- HOLE OBJEKTE -" );
            }

            if ( m_Log != null )
            {
                m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, "  ------\t----------------" );
            }

            return true;
        }

        // Maskiert Hochkommas fuer SQL-Textliterale
        private static string SqlText( string sWert )
        {
            // Doubling each single quote keeps a value inside its '...' literal: Kessel 'A'
            // becomes Kessel ''A''. A null stays null, and string.Format writes it as empty text,
            // so the literal becomes ''.
            return sWert == null ? null : sWert.Replace( "'", "''" );
        }

        //============
        #endregion METHODEN
    }
}
