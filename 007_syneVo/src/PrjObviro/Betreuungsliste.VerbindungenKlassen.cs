/*
 * Resolves a named data source through the parameter database into a provider and a connection
 * string, opens a SYVELIO.DBFactory connection with it, and runs any SQL configured to follow the
 * connection. Other helpers close the connections and the log, and can open the log file in
 * Notepad once. The nested classes are plain data holders for import columns, references, records,
 * persons, edits and versions. Several of them give each new instance a fresh ID_GUID built from a
 * new GUID.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using Excel = Microsoft.Office.Interop.Excel;

namespace PrjObviro
{
    public partial class Betreuungsliste
    {
        //----------------------------------------------------------------------
        //  Verbindungen
        //----------------------------------------------------------------------

        private bool DatenQuelleVerbinden( string DatenQuellenName, ref SYVELIO.DBFactory DB, bool fgFehlerMeldungAusgeben )
        {
            // If the provider lookup finds no row, these values stay empty and the connection
            // attempt below still runs with an empty provider and connection string, except that
            // the password becomes "Admin".
            string Provider          = "";
            string VerbindungsString = "";
            string DBMS              = "";
            string DatenQuelle       = "";
            string Anmeldename       = "";
            string Kennwort          = "";
            string SQLNachVerbindung = "";

            try
            {
                string SQL = "";

                // Gibt es eine eigene Datenquelle fuer SYVELIO, wird diese verwendet
                if ( m_fgSYVELIO )
                {
                    // SYVELIO variant is looked up first; if a row named "<name>_SYVELIO" exists, every
                    // later step uses that name instead of the plain one.
                    SQL = string.Format( "SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'",
                                         ( DatenQuellenName + "_SYVELIO" ).Replace( "'", "''" ) );
                    // If the query itself fails, the reader is not touched and the plain name is
                    // kept.
                    if ( m_DBPara.SQLAbfrage( SQL ) )
                    {
                        if ( m_DBPara.Reader.Read() )
                            DatenQuellenName += "_SYVELIO";
                        // The reader is closed whether or not a row was found.
                        m_DBPara.Reader.Close();
                    }
                }

                // Joins the provider table to the source table on the provider name. Single quotes
                // are doubled so that a name like O'Hara becomes O''Hara inside the SQL literal.
                SQL = string.Format( "SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort, q.SQLNachVerbindung " +
                                     "FROM T_Daten_Provider p, T_Daten_Quellen q " +
                                     "WHERE p.Name = q.Provider AND q.Name = '{0}'",
                                     DatenQuellenName.Replace( "'", "''" ) );
                // A failed query returns false without logging here, and DB is left as the caller
                // passed it.
                if ( !m_DBPara.SQLAbfrage( SQL ) )
                    return false;

                // Only the first matching row is used; any further rows are ignored.
                if ( m_DBPara.Reader.Read() )
                {
                    Provider          = m_DBPara.Reader["Provider"].ToString();
                    VerbindungsString = m_DBPara.Reader["VerbindungsString"].ToString();
                    DBMS              = m_DBPara.Reader["DBMS"].ToString();
                    DatenQuelle       = m_DBPara.Reader["DatenQuelle"].ToString();
                    Anmeldename       = m_DBPara.Reader["Anmeldename"].ToString();
                    Kennwort          = m_DBPara.Reader["Kennwort"].ToString();
                    SQLNachVerbindung = m_DBPara.Reader["SQLNachVerbindung"].ToString();

                    // For OleDb providers only, the ^JetProvider placeholder is filled with the
                    // Jet provider configured on the main form.
                    if ( Regex.IsMatch( Provider, "^System\\.Data\\.OleDb", RegexOptions.IgnoreCase ) )
                        VerbindungsString = VerbindungsString.Replace( "^JetProvider", m_FormHaupt.m_JetProvider );
                }
                m_DBPara.Reader.Close();

                // Jet-Datenbanken ohne Pfad liegen neben der Parameterdatenbank
                if ( DBMS == "Jet" && Path.GetDirectoryName( DatenQuelle ) == "" )
                    DatenQuelle = Path.GetDirectoryName( m_FormHaupt.m_MDBParaPfad ) + "\\" + DatenQuelle;

                // An empty password is replaced before the placeholders are filled, so ^Kennwort
                // never becomes an empty string.
                if ( Kennwort == "" )
                    Kennwort = "Admin";

                // Example: the template "Data Source=^Datenquelle;User
                // ID=^Anmeldename;Password=^Kennwort", with source "a.mdb", login "u" and no
                // password, gives "Data Source=a.mdb;User ID=u;Password=Admin".
                VerbindungsString = VerbindungsString.Replace( "^Datenquelle", DatenQuelle );
                VerbindungsString = VerbindungsString.Replace( "^Anmeldename", Anmeldename );
                VerbindungsString = VerbindungsString.Replace( "^Kennwort", Kennwort );

                // The match ignores case, so "cvudv" also counts. For this source the parameter
                // database's own connection string replaces the one built above, but Provider
                // still comes from the table. After the _SYVELIO suffix has been added, the name
                // no longer matches.
                if ( DatenQuellenName.ToUpper() == "CVUDV" )
                    VerbindungsString = m_DBPara.VerbindungsString;

                // The caller's ref variable is replaced before connecting, so it holds the new
                // object even when Verbinden fails afterwards.
                DB = new SYVELIO.DBFactory();
                DB.FehlerMeldungAusgeben = fgFehlerMeldungAusgeben;

                if ( m_Log != null )
                    m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, string.Format( "        \t  Provider: {0}", Provider ) );

                // On failure the error is logged with the resolved name, which may include the
                // _SYVELIO suffix, and the method returns false.
                if ( !DB.Verbinden( Provider, VerbindungsString ) )
                {
                    if ( m_Log != null )
                        m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, string.Format( "Verbindung mit Datenquelle {0} konnte nicht hergestellt werden", DatenQuellenName ) );
                    return false;
                }

                // SQL-Befehle nach dem Verbinden ausfuehren (getrennt durch Zeilen mit '#')
                if ( !string.IsNullOrEmpty( SQLNachVerbindung.Trim() ) )
                {
                    // With Multiline, any line made up only of '#' and whitespace splits the text.
                    // Example: "SET A\n#\nSET B" gives the two commands "SET A\n" and "\nSET B".
                    foreach ( string Befehl in Regex.Split( SQLNachVerbindung, "^\\s*#\\s*$", RegexOptions.Multiline ) )
                    {
                        // The first failing command stops the loop. Commands that ran before it
                        // are not undone, and DB still refers to the connected object when false
                        // is returned.
                        if ( !DB.SQLAktion( Befehl ) )
                        {
                            if ( m_Log != null )
                                m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, string.Format( "Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{0}\r\n", Befehl ) );
                            return false;
                        }
                    }
                }
            }
            catch ( Exception ex )
            {
                // Any exception, including one from the parameter queries, is logged in full with
                // the data source name and turns into a false result instead of reaching the
                // caller.
                if ( m_Log != null )
                    m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, string.Format( "Beim Verbinden mit der Datenquelle {0} ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{1}\r\n", DatenQuellenName, ex.ToString() ) );
                return false;
            }

            return true;
        }

        /// <summary>
        /// Closes every connection that is set and the log, with no condition.
        /// </summary>
        private void VerbindungenSchliessen()
        {
            if ( m_DB != null )
                m_DB.Schliessen();
            if ( m_DBPara != null )
                m_DBPara.Schliessen();
            if ( m_DBDoku != null )
                m_DBDoku.Schliessen();
            if ( m_Log != null )
                m_Log.Schliessen();
        }

        /// <summary>
        /// Unlike VerbindungenSchliessen, the three connections are closed only when m_fgExtern is
        /// set. The log is closed in every case.
        /// </summary>
        private void VerbindungenExternSchliessen()
        {
            if ( m_fgExtern )
            {
                if ( m_DB != null )
                    m_DB.Schliessen();
                if ( m_DBPara != null )
                    m_DBPara.Schliessen();
                if ( m_DBDoku != null )
                    m_DBDoku.Schliessen();
            }
            if ( m_Log != null )
                m_Log.Schliessen();
        }

        /// <summary>
        /// The log is closed on every call. Notepad is started on the log file path only when
        /// showing is enabled and it has not been shown yet. Nothing here resets m_fgLogAngezeigt,
        /// so later calls never open Notepad again.
        /// </summary>
        private void OeffneLog()
        {
            if ( m_Log != null )
            {
                m_Log.Schliessen();
                if ( m_fgZeigeLog && !m_fgLogAngezeigt )
                {
                    m_fgLogAngezeigt = true;
                    Process.Start( "notepad.exe", m_Log.m_LogDateiPfad );
                }
            }
        }

        //----------------------------------------------------------------------
        //  Beginn Klassendeklarationen
        //----------------------------------------------------------------------

        public enum ImportSpaltenTyp { String, Number, Date }

        /// <summary>
        /// Describes one column of an import that maps a source column to a database column. The
        /// first constructor is for UDV group and index columns and sets m_fgOracle. The second
        /// sets the Excel column name and colour and leaves m_fgOracle false, m_UDVIndex 0 and the
        /// UDV group null.
        /// </summary>
        public class ImportSpalte
        {
            public string               m_ExcelSpaltenName;
            public string               m_DBSpaltenName;
            public ImportSpaltenTyp     m_DBSpaltenTyp;
            public int                  m_DBSpaltenLaenge;
            public string               m_UDVGruppe;
            public int                  m_UDVIndex;
            public string               m_Stand;
            public string               m_Bearbeiter;
            public Color                m_Farbe;
            public bool                 m_fgOracle;

            public ImportSpalte( string DBSpaltenName, string UDVGruppe, int UDVIndex )
            {
                m_DBSpaltenName  = DBSpaltenName;
                m_UDVGruppe      = UDVGruppe;
                m_UDVIndex       = UDVIndex;
                m_fgOracle       = true;
            }

            /// <summary>
            /// The length, type, Stand and Bearbeiter fields are set by neither constructor and
            /// keep their defaults: 0, String (the first enum value) and null.
            /// </summary>
            public ImportSpalte( string DBSpaltenName, string ExcelSpaltenName, Color Farbe )
            {
                m_DBSpaltenName  = DBSpaltenName;
                m_ExcelSpaltenName  = ExcelSpaltenName;
                m_Farbe = Farbe;
            }

        };   // End ImportSpalte

        /// <summary>
        /// Pairs a key with a value and an optional colour. The two-argument constructor leaves
        /// m_Farbe as the default Color, which is Color.Empty.
        /// </summary>
        public class Referenz
        {
            public string m_Schluessel;
            public string m_Wert;
            public Color  m_Farbe;

            public Referenz ( string Schluessel, string Wert )
            {
                m_Schluessel  = Schluessel;
                m_Wert = Wert;
            }

            public Referenz ( string Schluessel, string Wert, Color Farbe )
            {
                m_Schluessel  = Schluessel;
                m_Wert = Wert;
                m_Farbe = Farbe;
            }
        };  // End Referenz

        /// <summary>
        /// Holds a building's ID and number as strings; both stay null until assigned.
        /// </summary>
        public class Gebaeude
        {
            public string ID;
            public string GEBAEUDENR;

            public Gebaeude()
            {
            }
        };    //  End Gebaeude

        /// <summary>
        /// One row of the care list. Beyond its generated ID and the empty carer list, every field
        /// is a string that stays null until filled in.
        /// </summary>
        public class Datensatz
        {
            public string ID_GUID;
            public string ID_GEBAEUDE;
            public string LIEGENSCHAFT;
            public string GEBAEUDE;
            public string GEBAEUDETEIL;
            public string HAUPTGEBAEUDETEIL;
            public string GEBAEUDE_BETREUUNGSSCHWERPUNKT;
            public string GEBAEUDE_BETREIBER;
            public string BETRIEB_BEZ;
            public string BETRIEB_BEZ_BEMERKUNG;
            public string BETRIEB_BETREIBER;
            public string BETRIEB_LEITER;
            public string BETRIEB_ING;
            public string SORTIER;
            public string BETRIEB_PLANGRUPPE_IH;
            public string T3_MELDUNG_ANLEGEN;
            public string KOO_HKS;
            public string STATUS;
            public string SM_ETE;
            public string SM_EAP;
            public string SM_EAP_VERTR;
            public string SM_EAA;
            public string SM_EAA_VERTR;
            public string EMR_WERK;
            public string EMSR_FLK;
            public string SAP_GEW;
            public string SM_EA;
            public string ELEKTR_ANLAG_VERANTW;
            public string EBS;
            public string EBH;
            public string EBA_E;
            public string ENERGIERAUM_PATEN;
            public string EUB_W;
            public string ELT_ENG;
            public string KST;
            public string PORTFOLIO_MANAGER;
            public string OBJECT_MANAGER;
            public string SM_SPB;
            public string SAP_KNOTEN;
            public string CLUSTER;
            public string GEBAEUDEART;
            public string KOMMENTAR1;
            public string APP_MAN;
            public string KOMMENTAR2;
            public string BRANDSCHUTZ_ING;
            public string EINTEILUNG_WERK;
            public string T1_RELEVANT;
            public string DOKU_VT_APA;
            public string DOKU_VT_VERTR;
            public string DOKU_VT_ANLAG;
            public string DOKU_ELEKTRO_APA;
            public string DOKU_TGA_APA;
            public string MRE_KOORD;          
            public string VIP_RAEUME;
            
            /// <summary>
            /// Starts as an empty list, never null, so callers can add carers right away.
            /// </summary>
            public List<Betreuungsliste.Betreuer>  m_Betreuer;

            public Datensatz()
            {
                // The default GUID format has hyphens and no braces, so the result is 32 uppercase
                // hex digits, e.g. "3F2504E04F8941D39A0C0305E82C3301".
                ID_GUID = System.Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "").Replace("-", "");
                m_Betreuer = new List<Betreuer>();
            }
        };     // end Datensatz

        /// <summary>
        /// Pairs a care focus text with its display colour; both start at their defaults.
        /// </summary>
        public class Betreuungsschwerpunkt
        {
            public Color m_Farbe;
            public string m_Schwerpunkt;

            public Betreuungsschwerpunkt()
            {
            }
        };   // end Betreuungsschwerpunkt

        /// <summary>
        /// Pairs an affiliation text with its display colour; both start at their defaults.
        /// </summary>
        public class Zugehoerigkeit
        {
            public Color m_Farbe;
            public string m_Zugehoerigkeit;

            public Zugehoerigkeit()
            {
            }
        };   // end Zugehoerigkeit

        /// <summary>
        /// One carer entry. Only ID_GUID is set at construction, and every other field stays null.
        /// </summary>
        public class Betreuer
        {
            public string ID_GUID;
            public string ID_PERSON;
            public string BETREUER;
            public string NAME;
            public string QUALIFIKATION;
            public string ZUGEHOERIGKEIT;
            public string ZUSATZINFO_PRAE;
            public string ZUSATZINFO_POST;

            public Betreuer()
            {
                ID_GUID = System.Guid.NewGuid().ToString().ToUpper().Replace("{","").Replace("}","").Replace("-","");
            }
        };    // End Betreuer

        /// <summary>
        /// A person with one flag per role, stored as strings.
        /// </summary>
        public class Person
        {
            public string ID_GUID;
            public string ANREDE;
            public string TITEL;
            public string VORNAME;
            public string NACHNAME;
            public string BENUTZERKENNUNG;
            public string ID_PERSON_ERSETZUNG;
            public string KEINE_PERSON;
            public string BETRIEB_LEITER;
            public string BETRIEB_ING;
            public string KOO_HKS;
            public string SM_ETE;
            public string SM_EAP;
            public string SM_EAP_VERTR;
            public string SM_EAA;
            public string SM_EAA_VERTR;
            public string EMSR_FLK;
            public string SM_EA;
            public string ELEKTR_ANLAG_VERANTW;
            public string EBS;
            public string EBH;
            public string EBA_E;
            public string ELT_ENG;
            public string PORTFOLIO_MANAGER;
            public string OBJECT_MANAGER;
            public string SM_SPB;
            public string APP_MAN;
            public string BRANDSCHUTZ_ING;
            public string DOKU_VT_APA;
            public string DOKU_VT_VERTR;
            public string DOKU_ELEKTRO_APA;
            public string DOKU_TGA_APA;
            public string MRE_KOORD;
            public string BEARBEITER;
            public string VERSIONIERUNG;

            /// <summary>
            /// The role flags, BEARBEITER and VERSIONIERUNG start as the string "0", not null. The
            /// name fields, ID_PERSON_ERSETZUNG and KEINE_PERSON stay null.
            /// </summary>
            public Person()
            {
                ID_GUID = System.Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "").Replace("-", "");
                BETRIEB_LEITER = "0";
                BETRIEB_ING = "0";
                KOO_HKS = "0";
                SM_ETE = "0";
                SM_EAP = "0";
                SM_EAP_VERTR = "0";
                SM_EAA = "0";
                SM_EAA_VERTR = "0";
                EMSR_FLK = "0";
                SM_EA = "0";
                ELEKTR_ANLAG_VERANTW = "0";
                EBS = "0";
                EBH = "0";
                EBA_E = "0";
                ELT_ENG = "0";
                PORTFOLIO_MANAGER = "0";
                OBJECT_MANAGER = "0";
                SM_SPB = "0";
                APP_MAN = "0";
                BRANDSCHUTZ_ING = "0";
                DOKU_VT_APA = "0";
                DOKU_VT_VERTR = "0";
                DOKU_ELEKTRO_APA = "0";
                DOKU_TGA_APA = "0";
                MRE_KOORD = "0";
                BEARBEITER = "0";
                VERSIONIERUNG = "0";
            }
        }     // End Person

        /// <summary>
        /// Records which column a person edited and when. All of it is text, and only ID_GUID is
        /// filled at construction.
        /// </summary>
        public class Bearbeitung
        {
            public string ID_GUID;
            public string SPALTE;
            public string ID_PERSON;
            public string DATUM;

            public Bearbeitung()
            {
                ID_GUID = System.Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "").Replace("-", "");
            }
        };    // End Bearbeitung

        /// <summary>
        /// One version entry. NUMMER is an int and starts at 0; every other field except ID_GUID
        /// starts null.
        /// </summary>
        public class Version
        {
            public string ID_GUID;
            public int NUMMER;
            public string VERSION;
            public string DATUM;
            public string ID_PERSON_AENDERUNG;
            public string AENDERUNGEN;
            public string ID_PERSON_ABSPRACHE;

            public Version()
            {
                ID_GUID = System.Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "").Replace("-", "");
            }
        };    // End Version

        /// <summary>
        /// Groups the carers of one edited column together with the required qualification.
        /// m_Betreuer starts as an empty list.
        /// </summary>
        public class BearbeitungsSpalte
        {
            public string SPALTE;
            public string QUALIFIKATION;
            public List<Betreuer>  m_Betreuer;

            public BearbeitungsSpalte()
            {
                m_Betreuer = new List<Betreuer>();
            }
        };     // End BearbeitungsSpalte

        /// <summary>
        /// Unlike Betreuer, no ID is generated here, so ID_GUID and every other field stay null
        /// until assigned.
        /// </summary>
        public class BearbeitungsBetreuer
        {
            public string ID_GUID;
            public string BETREUER;
            public string QUALIFIKATION;
            public string NAME;
            public string ZUGEHOERIGKEIT;
            public string ZUSATZINFO_PRAE;
            public string ZUSATZINFO_POST;
            public string BEMERKUNGEN;
            public string SPALTE;
            public string ID_BETREUUNG;

            public BearbeitungsBetreuer()
            {
            }
        };     // End BearbeitungsBetreuer

        /// <summary>
        /// Lists the fields that one editor may change. m_Felder starts empty, so an editor with no
        /// entries has no fields listed.
        /// </summary>
        public class BearbeitungsRecht
        {
            public string m_Bearbeiter;
            public List<string> m_Felder;

            public BearbeitungsRecht()
            {
                m_Felder = new List<string>();
            }
        };   // End BearbeitungsRecht

        //----------------------------------------------------------------------
        //  Ende Klassendeklarationen
        //----------------------------------------------------------------------
    }
}
