/*
 * Opens a named data source from the parameter database and runs SQL against it, against the
 * document and parameter connections, or against any DBFactory passed in. It also closes
 * connections and stray forms and shows the log and output files. It also declares plain holder
 * classes for tables, objects, documents, descriptors and value replacements. DatenQuelleVerbinden
 * reads a provider row and a source row and fills placeholders in the provider's connection
 * template. It then connects and runs any follow-up SQL. The Ausfuehren helpers wrap their
 * statements in one transaction, roll back on the first failure and log it through m_Log. The
 * methods share the fields m_FormHaupt, m_DBPara, m_DBDoku, m_DB and m_Log.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using ADODB;
using System.Diagnostics;
using System.Data.SQLite;

using SYVELIO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Data.OleDb;
using MelleLor;

namespace QuataNia
{
    #region BezeichnerFunktionen
    /// <summary>
    /// Handling von BG-Bezeichnern
    /// </summary>
    public partial class BezeichnerFunktionen
	{
        /// <summary>
        /// ein Datenquelle aus T_Daten_Quellen verbinden
        /// </summary>

        private bool DatenQuelleVerbinden(string DatenQuellenName, ref DBFactory db)
        {
            // The locals start as empty strings. If the lookup finds no row, the placeholder
            // replacements and the DBMS and Kennwort checks below still run on "" instead of null.
            string ProviderName = "";
            string VerbindungsString = "";
            string DBMS = "";
            string Datenquelle = "";
            string Anmeldename = "";
            string Kennwort = "";
            string SQLNachVerbindung = "";

            // falls es eine Datenquelle "<Name>_SYVELIO" gibt, diese verwenden
            if( this.m_FormHaupt.m_fgSYVELIO )
            {
                // Looks for a sibling source named "<Name>_SYVELIO". Quotes are doubled so a name with
                // an apostrophe stays a valid string literal. If the sibling exists, it replaces
                // the requested name for all later lookups and logging.
                string SQL = string.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", ( DatenQuellenName + "_SYVELIO" ).Replace( "'", "''" ));
                // The sibling check queries this.m_DBPara, while the main lookup below goes
                // through m_FormHaupt.m_DBPara. A rename needs both a successful query and at
                // least one row.
                if( this.m_DBPara.SQLAbfrage( SQL ) && this.m_DBPara.Reader.HasRows )
                    DatenQuellenName += "_SYVELIO" ;
                this.m_DBPara.Reader.Close();
            }

            // Everything from the lookup through the follow-up SQL is inside this try. Any
            // exception is logged with its full text, and the method returns false. The _SYVELIO
            // check above is outside it.
            try
            {
                // Joins T_Daten_Provider to T_Daten_Quellen on the provider name. The provider
                // supplies the connection template and DBMS, and the source supplies file, login,
                // password and follow-up SQL.
                string SQL = string.Format(
                                    "SELECT\r\n" +
                                    "                                        p.Provider,\r\n" +
                                    "                                        p.VerbindungsString,\r\n" +
                                    "                                        p.DBMS,\r\n" +
                                    "                                        q.Datenquelle,\r\n" +
                                    "                                        q.Anmeldename,\r\n" +
                                    "                                        q.Kennwort,\r\n" +
                                    "                                        q.SQLNachVerbindung \r\n" +
                                    "                                      FROM\r\n" +
                                    "                                        T_Daten_Provider p,\r\n" +
                                    "                                        T_Daten_Quellen q\r\n" +
                                    "                                      WHERE\r\n" +
                                    "                                        p.Name = q.Provider\r\n" +
                                    "                                        AND q.Name = '{0}'", DatenQuellenName.Replace( "'", "''" ));

                // A failed query returns false without a log entry, unlike the connect and
                // follow-up failures below.
                if( !this.m_FormHaupt.m_DBPara.SQLAbfrage( SQL ) )
                    return false;

                // Only the first matching row is read. If nothing matches, every value stays "",
                // and the connection below is attempted with an empty provider name.
                if( this.m_FormHaupt.m_DBPara.Reader.Read() )
                {
                    ProviderName = this.m_FormHaupt.m_DBPara.Reader["Provider"].ToString();
                    VerbindungsString = this.m_FormHaupt.m_DBPara.Reader["VerbindungsString"].ToString();
                    DBMS = this.m_FormHaupt.m_DBPara.Reader["DBMS"].ToString();
                    Datenquelle = this.m_FormHaupt.m_DBPara.Reader["DatenQuelle"].ToString();
                    Anmeldename = this.m_FormHaupt.m_DBPara.Reader["Anmeldename"].ToString();
                    Kennwort = this.m_FormHaupt.m_DBPara.Reader["Kennwort"].ToString();
                    SQLNachVerbindung = this.m_FormHaupt.m_DBPara.Reader["SQLNachVerbindung"].ToString();
                    // The case-insensitive match means any provider name starting with
                    // System.Data.OleDb gets the ^JetProvider token filled from
                    // m_FormHaupt.m_JetProvider. Other providers keep their template unchanged.
                    if( System.Text.RegularExpressions.Regex.IsMatch( ProviderName, @"^System\.Data\.OleDb", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                    {
                        VerbindungsString = VerbindungsString.Replace( "^JetProvider", this.m_FormHaupt.m_JetProvider );
                    }
                }

                // The reader is closed before anything else uses m_DBPara.
                this.m_FormHaupt.m_DBPara.Reader.Close();

                // relativen bzw. Dateinamem in Zielstring umwandeln
                //
                if( DBMS == "Jet" && Path.GetDirectoryName( Datenquelle ) == "" )
                    Datenquelle = Path.GetDirectoryName( this.m_FormHaupt.m_MDBParaPfad ) + @"\" + Datenquelle;

                // nachträgliche Parametrierung
                //
                if( Kennwort == "" ) Kennwort = "Admin"; // Zugriff auf Jetdatenbank ohne Kennung

                // Datenquelle is absolute by now. For DBMS "Jet", a bare name such as daten.mdb
                // with m_MDBParaPfad C:\Para\para.mdb became C:\Para\daten.mdb. The Admin default
                // for an empty Kennwort applies to every DBMS, not only Jet.
                VerbindungsString = VerbindungsString.Replace( "^Datenquelle", Datenquelle );
                VerbindungsString = VerbindungsString.Replace( "^Anmeldename", Anmeldename );
                VerbindungsString = VerbindungsString.Replace( "^Kennwort", Kennwort );

                // bei CVUDV-Datenbank die Original-Verbindung verwenden, weil dann alle Zugriffe auf dieselbe Datenbank gehen
                //
                if( DatenQuellenName.ToUpper() == "CVUDV")
                    VerbindungsString = m_FormHaupt.m_DBPara.VerbindungsString;

                // The ref parameter is replaced here, before connecting. After a connect or
                // follow-up failure the caller still holds this new factory, while an early return
                // above leaves db untouched. The CVUDV test upper-cases the name, so "cvudv"
                // matches too, but a name already extended to CVUDV_SYVELIO does not.
                db = new DBFactory();
                if( !db.Verbinden( ProviderName, VerbindungsString ))
                {
                    if( m_Log != null )
                        m_Log.Eintrag(Log.Wichtigkeit.eFehler, string.Format("Verbindung mit Datenquelle {0} konnte nicht hergestellt werden", DatenQuellenName ));
                    return false;
                }

                // SQL to Execute after connection is opened
                if( !String.IsNullOrEmpty( SQLNachVerbindung.Trim() ))
                {
                    // In multiline mode, a line holding only # with optional whitespace separates
                    // statements. For example, "A\n#\nB" splits into "A\n" and "\nB". Every piece,
                    // including an empty one, goes to SQLAktion.
                    string[] SQLs = Regex.Split( SQLNachVerbindung, @"^\s*#\s*$", RegexOptions.Multiline );
                    foreach( string SpaltenSQL in SQLs )
                    {
                        // The first failing statement stops the loop. Statements already run are
                        // not undone here, and db is not closed.
                        if( !db.SQLAktion( SpaltenSQL ))
                        {
                            if( m_Log != null )
                                m_Log.Eintrag(Log.Wichtigkeit.eFehler, string.Format("Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{0}\r\n", SpaltenSQL ));
                            return false;
                        }
                    }
                }
            }
            catch( Exception ex )
            {
                if( m_Log != null )
                    m_Log.Eintrag(Log.Wichtigkeit.eFehler, string.Format("Beim Verbinden mit der Datenquelle {0} ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{1}\r\n", DatenQuellenName, ex.ToString() ));

                return false;
            }

            return true;
        }

        /// <summary>
        /// alle Datenbankverbindungen und Hilfsdateien schließen
        /// </summary>
        
        private void VerbindungenSchliessen()
        {
            // Each connection is closed only if it exists.
            if( m_DB != null ) m_DB.Schliessen();
            // The parameter and document connections are closed just like m_DB. m_Log is closed as
            // well, so entries written after this call go to a closed log object.
            if( m_DBPara != null ) m_DBPara.Schliessen();
            if( m_DBDoku != null ) m_DBDoku.Schliessen();
            if( m_Log != null ) m_Log.Schliessen();

            // ggf. hängende Forms schließen
            if( m_frmBezeichner != null )
            {
                // Each form is set to null after Close, so a second call skips it rather than
                // closing it again.
                m_frmBezeichner.Close();
                m_frmBezeichner = null;
            }
            if( m_frmBezeichnerwert != null )
            {
                m_frmBezeichnerwert.Close();
                m_frmBezeichnerwert = null;
            }

        }

        /// <summary>
        /// m_Log is closed first, and its file is then opened in notepad.exe when m_fgZeigeLog or
        /// m_fgDebug is set. The output file m_BezeichnerAusgabe is shown separately, only if it
        /// exists on disk.
        /// </summary>
        private void OeffneLog()
        {
            if( m_Log != null )
            {
                m_Log.Schliessen();     //wichtig: auch Dateien schließen, die noch nicht benutzt wurden,
                // sonst erfolgt keine Anzeige!

                if( m_fgZeigeLog || m_fgDebug )
                {
                    // m_fgLogAngezeigt is set before the viewer starts. While it stays true, later
                    // calls do not open a second viewer for the log.
                    if( !m_fgLogAngezeigt )
                    {
                        m_fgLogAngezeigt = true;
                        System.Diagnostics.Process.Start( "notepad.exe", m_Log.m_LogDateiPfad );
                    }
                }
            }

            //Ausgabedatei nachträglich anzeigen...
            if( m_BezeichnerAusgabe != null )
            {
                // Truth table: with m_fgZeigeLog false, the output file opens. With m_fgZeigeLog
                // true and m_fgDebug false, only the log opens. With debug on, both open when they
                // exist.
                if( !m_fgZeigeLog || m_fgDebug )
                    if( File.Exists( m_BezeichnerAusgabe ))
                        System.Diagnostics.Process.Start( "notepad.exe", m_BezeichnerAusgabe );
            }

        }

        /// <summary>
        /// einzelnes SQL ausführen
        /// </summary>

        private bool SQLDokuDBAusfuehren(string SQL)
        {
            // The single statement runs in its own transaction. On failure, TransaktionAbbrechen
            // runs, the SQL is logged and false is returned. FehlerMeldungAusgeben is set to false
            // and is not restored afterwards.
            m_DBDoku.FehlerMeldungAusgeben = false;
            m_DBDoku.TransaktionBeginnen();

            if( !m_DBDoku.SQLAktion( SQL ))
            {
                if( m_Log != null )
                    m_Log.Eintrag(Log.Wichtigkeit.eFehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", SQL ));
                m_DBDoku.TransaktionAbbrechen();
                return false;
            }

            m_DBDoku.TransaktionBeenden();
            return true;
        }

        /// <summary>
        /// mehrere SQLs ausführen, falls eins einen Fehler produziert, mit Rollback abbrechen. 
        /// </summary>
        /// <param name="SQLs">die auszuführenden SQLs</param>
        /// <returns>false wenn Fehler, ansonsten true</returns>

        private bool SQLsDokuDBAusfuehren(List<string> SQLs)
        {
            // All statements share one transaction. For example, with three statements where the
            // second fails, the third never runs, the first is rolled back and the failing SQL is
            // logged. An empty list opens and ends an empty transaction and returns true.
            m_DBDoku.FehlerMeldungAusgeben = false;
            m_DBDoku.TransaktionBeginnen();

            foreach( string SQL in SQLs )
            {
                if( !m_DBDoku.SQLAktion( SQL ))
                {
                    if( m_Log != null )
                        m_Log.Eintrag(Log.Wichtigkeit.eFehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", SQL ));
                    m_DBDoku.TransaktionAbbrechen();
                    return false;
                }
            }

            m_DBDoku.TransaktionBeenden();
            return true;
        }

        /// <summary>
        /// mehrere SQLs ausführen, falls eins einen Fehler produziert, mit Rollback abbrechen. 
        /// </summary>
        /// <param name="SQLs">die auszuführenden SQLs</param>
        /// <returns>false wenn Fehler, ansonsten true</returns>

        private bool SQLsAusfuehren(List<string> SQLs, DBFactory db )
        {
            // Same all-or-nothing batch as SQLsDokuDBAusfuehren, but on the connection passed in,
            // such as one opened by DatenQuelleVerbinden. A null db throws NullReferenceException
            // at the first line. FehlerMeldungAusgeben stays false on db afterwards.
            db.FehlerMeldungAusgeben = false;
            db.TransaktionBeginnen();

            foreach( string SQL in SQLs )
            {
                if( !db.SQLAktion( SQL ))
                {
                    if( m_Log != null )
                        m_Log.Eintrag(Log.Wichtigkeit.eFehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", SQL ));
                    db.TransaktionAbbrechen();
                    return false;
                }
            }

            db.TransaktionBeenden();
            return true;
        }

        /// <summary>
        /// einzelnes SQL ausführen
        /// </summary>
        /// <param name="SQL">das auszuführende SQL</param>
        /// <returns>false wenn Fehler, ansonsten true</returns>

        private bool SQLParaDBAusfuehren(string SQL)
        {
            // Single-statement counterpart for the parameter connection m_DBPara, with its own
            // transaction and rollback on failure. It also leaves FehlerMeldungAusgeben set to
            // false.
            m_DBPara.FehlerMeldungAusgeben = false;
            m_DBPara.TransaktionBeginnen();

            if( !m_DBPara.SQLAktion( SQL ))
            {
                if( m_Log != null )
                    m_Log.Eintrag(Log.Wichtigkeit.eFehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", SQL ));
                m_DBPara.TransaktionAbbrechen();
                return false;
            }

            m_DBPara.TransaktionBeenden();
            return true;
        }
        #region BezeichnerFunktionenImUDVFenster
        #region UDVTabelle
        /// <summary>
        /// Holds the settings for one table: source, SQL, parent id and parent-id clause,
        /// identifier fields, key field, descriptor name and collected key values. Every
        /// constructor sets all strings to "" and m_Schluessel to a new empty list. The
        /// parameterless one sets m_fgExport to false, the TabId-based ones set it to true, and the
        /// last one takes it as given.
        /// </summary>
        public class UDVTabelle
        {
            public string m_TabId;
            public string m_Datenquelle;
            public string m_MutterId;
            public string m_SQL;
            public string m_MutterIdFeld;
            public string m_SQLMutterIdKlausel;
            public string m_Bezeichner;
            public string m_BezeichnerFeld;
            public string m_BezeichnerPfadFeld;
            public string m_SchluesselFeld;
            public string m_DeskriptorName;
            public bool m_fgExport;
            /// <summary>
            /// Starts as an empty list in every constructor, so callers can add keys without a null
            /// check.
            /// </summary>
            public List<string> m_Schluessel;

            public UDVTabelle()
            {
                m_TabId = "";
                m_Datenquelle = "";
                m_MutterId = "";
                m_SQL = "";
                m_MutterIdFeld = "";
                m_SQLMutterIdKlausel = "";
                m_Bezeichner = "";
                m_BezeichnerFeld = "";
                m_BezeichnerPfadFeld = "";
                m_SchluesselFeld = "";
                m_DeskriptorName = "";
                m_fgExport = false;
                m_Schluessel = new List<string>();
            }

            public UDVTabelle(string TabId)
            {
                m_TabId = TabId;
                m_Datenquelle = "";
                m_MutterId = "";
                m_SQL = "";
                m_MutterIdFeld = "";
                m_SQLMutterIdKlausel = "";
                m_Bezeichner = "";
                m_BezeichnerFeld = "";
                m_BezeichnerPfadFeld = "";
                m_SchluesselFeld = "";
                m_DeskriptorName = "";
                m_fgExport = true;
                m_Schluessel = new List<string>();
            }

            public UDVTabelle(string TabId, string MutterId)
            {
                m_TabId = TabId;
                m_Datenquelle = "";
                m_MutterId = MutterId;
                m_SQL = "";
                m_MutterIdFeld = "";
                m_SQLMutterIdKlausel = "";
                m_Bezeichner = "";
                m_BezeichnerFeld = "";
                m_BezeichnerPfadFeld = "";
                m_DeskriptorName = "";
                m_SchluesselFeld = "";
                m_fgExport = true;
                m_Schluessel = new List<string>();
            }
            public UDVTabelle(string TabId, string MutterId, string Bezeichner)
            {
                m_TabId = TabId;
                m_Datenquelle = "";
                m_MutterId = MutterId;
                m_SQL = "";
                m_MutterIdFeld = "";
                m_SQLMutterIdKlausel = "";
                m_DeskriptorName = "";
                m_Bezeichner = Bezeichner;
                m_BezeichnerFeld = "";
                m_BezeichnerPfadFeld = "";
                m_SchluesselFeld = "";
                m_fgExport = true;
                m_Schluessel = new List<string>();
            }

            public UDVTabelle(string TabId, bool fgExport)
            {
                m_TabId = TabId;
                m_Datenquelle = "";
                m_MutterId = "";
                m_SQL = "";
                m_MutterIdFeld = "";
                m_SQLMutterIdKlausel = "";
                m_Bezeichner = "";
                m_BezeichnerFeld = "";
                m_BezeichnerPfadFeld = "";
                m_SchluesselFeld = "";
                m_DeskriptorName = "";
                m_fgExport = fgExport;
                m_Schluessel = new List<string>();
            }
        }
		#endregion
		#region UDVObjekt
		/// <summary>
		/// Pairs an object id with its identifier value and path, plus the documents attached to
		/// it. m_Dokumente is always created empty.
		/// </summary>
		public class UDVObjekt
        {
            //---------------------------------
            //UDVObjekt - Properties
            public string m_Id;
            public string m_BezeichnerWert;
            public string m_BezeichnerPfad;

            public List<UDVDokument> m_Dokumente; 


            public UDVObjekt()
            {
                m_Id = "";
                m_BezeichnerWert = "";
                m_BezeichnerPfad = "";
                m_Dokumente = new List<UDVDokument>();

            }
            /// <summary>
            /// Only the path is taken from the argument. The id and value start as "".
            /// </summary>
            public UDVObjekt(string BezeichnerPfad)
            {
                m_Id = "";
                m_BezeichnerWert = "";
                m_BezeichnerPfad = BezeichnerPfad;
                m_Dokumente = new List<UDVDokument>();
            }
        }
        #endregion
        #region UDVDokument
        /// <summary>
        /// Describes one document by id and file name, with its old and new identifier paths. Every
        /// constructor starts m_fgDateiVorhanden as false and m_UDVBezeichnerPfadNeu as "".
        /// </summary>
        public class UDVDokument
        {
            //---------------------------------
            //UDVDokument - Properties
            public string m_DokuId;
            public string m_DateiName;
            public string m_UDVBezeichnerPfad;        // wenn einer oder mehrere Bezeichner bzw. Bezeichner-Werte leer sind, 
            public string m_UDVBezeichnerPfadNeu;     // führe Wert-Ersetzung im Bezeichnerpfad durch; dann aktualisiere den Datensatz, wenn neuer Bezeichnerpfad nicht leer ist
            public bool m_fgDateiVorhanden;           // zB. wegen Clipboard- oder Zugriffebene


            public UDVDokument()
            {
                m_DokuId = "";
                m_DateiName = "";
                m_UDVBezeichnerPfad="";
                m_UDVBezeichnerPfadNeu="";
                m_fgDateiVorhanden = false;
            }
            public UDVDokument(string DokuId, string DateiName)
            {
                m_DokuId = DokuId;
                m_DateiName = DateiName;
                m_UDVBezeichnerPfad="";
                m_UDVBezeichnerPfadNeu="";
                m_fgDateiVorhanden = false;
            }

            /// <summary>
            /// Takes the current path from the caller, and the new path stays "" until a
            /// replacement produces one.
            /// </summary>
            public UDVDokument(string DokuId, string DateiName, string UDVBezeichnerPfad)
            {
                m_DokuId = DokuId;
                m_DateiName = DateiName;
                m_UDVBezeichnerPfad=UDVBezeichnerPfad;
                m_UDVBezeichnerPfadNeu="";
                m_fgDateiVorhanden = false;
            }
        }
        #endregion

        #region UDVDeskriptor
        /// <summary>
        /// Holds a descriptor's ENum, name, current value and new value.
        /// </summary>
        public class UDVDeskriptor
        {
            //---------------------------------
            //UDVDeskriptor - Properties
            public string m_ENum;
            public string m_Name;
            public string m_Wert;
            public string m_WertNeu;

            public UDVDeskriptor()
            {
                m_ENum = "";
                m_Name = "";
                m_Wert="";
                m_WertNeu="";
            }
            /// <summary>
            /// Unlike the parameterless constructor, this one leaves m_Wert and m_WertNeu null.
            /// </summary>
            public UDVDeskriptor(string ENum, string Name)
            {
                m_ENum = ENum;
                m_Name = Name;
            }

            /// <summary>
            /// Sets the current value but leaves m_WertNeu null.
            /// </summary>
            public UDVDeskriptor(string ENum, string Name, string Wert)
            {
                m_ENum = ENum;
                m_Name = Name;
                m_Wert=Wert;
            }
        }
        #endregion
        #region Wertersetzung
        /// <summary>
        /// Pairs an old value with its replacement. The empty constructor leaves both fields null
        /// until a caller assigns them.
        /// </summary>
        public class Wertersetzung
        {
            public string m_WertAlt;
            public string m_WertNeu;

            public Wertersetzung()
            {
            }
        }
		#endregion
		#endregion
	}
	#endregion
}
