/*
 * Matches each target record to the nearest ALKIS address by straight-line distance and writes
 * that address back to the database through SQL templates taken from the configuration. Every
 * setting is read from the main form's general parameters under one shared prefix. Ausfuehren then
 * runs a fixed chain: read the parameters, load the addresses, load the target records, find the
 * nearest matches, build the update statements, show and write them, and execute them in one
 * transaction. The steps hand their results to each other through instance fields, so each step
 * relies on the one before it having succeeded. Records farther away than the limit distance get a
 * second template with blanked address placeholders, and they are updated only if the user agrees.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.DirectoryServices.AccountManagement;
using System.Globalization;

namespace TelbeNia
{
    /// <summary>
    /// Klasse zum Berechnen und Aendern von Straße, Hausnummer und Zusatz eines Datensatzs
    /// </summary>
    public class AdresseBerechnen
    {
        #region Variablen

        /// <summary>
        /// Ausgabefenster für die Berechnung
        /// </summary>
        private TextBox m_Ausgabe;

        /// <summary>
        /// Log-Object
        /// </summary>
        private SYVELIO.Log m_Log;

        /// <summary>
        /// Streamwriter zum schreiben der Update-Statements
        /// </summary>
        private StreamWriter m_UpdateSQLsSchreiben;

        #region Klasse

        /// <summary>
        /// Rechenkern
        /// </summary>
        private syneVo.FormHaupt m_FormHaupt;

        /// <summary>
        /// Zieldatenbank
        /// </summary>
        private SYVELIO.DBFactory m_ZielDB;

        /// <summary>
        /// Allgemeiner Parameter
        /// </summary>
        private string m_AllgemeinerParameter;

        /// <summary>
        /// Pfad + Name des Logfiles 
        /// </summary>
        private string m_LogDatei;

        /// <summary>
        /// Grenzabstand 
        /// </summary>
        private double m_Grenzabstand;

        /// <summary>
        /// Nachkommastellen 
        /// </summary>
        private int m_Nachkommastellen;

        /// <summary>
        /// Statement für die ALKIS Addressen-Liste
        /// </summary>
        private string m_ALKISAddressenSQL;

        /// <summary>
        /// Statement für die Zieldatensätze
        /// </summary>
        private string m_DatenSQL;

        /// <summary>
        /// Update-Statement
        /// </summary>
        private string m_UpdateSQL;

        /// <summary>
        /// Update-Statement wenn der Grenzabstand überschritten wird 
        /// </summary>
        private string m_UpdateSQLGrenzabstand;

        /// <summary>
        /// Liste aller ALKIS Adressen aus der Datenbasis
        /// </summary>
        private List<ALKISAdresse> m_ALKISAdressen;

        /// <summary>
        /// Liste aller Zieldatensaetze, welche in der Basis angepasst werden sollen
        /// </summary>
        private List<ZielDatensatz> m_ZielDatensaetze;

        /// <summary>
        /// Liste aller Update-SQLs für Datensätze bei denen der Abstand innerhalb des Grenzabstands liegt
        /// </summary>
        private List<string> m_UpdateSQLs;

        /// <summary>
        /// Liste aller Update-SQLs für Datensätze bei denen der Abstand größer ist als der Grenzabstand
        /// </summary>
        private List<string> m_UpdateSQLsGrenzabstand;

        #endregion

        #endregion

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="FormHaupt">Rechenkern</param>
        /// <param name="AllgemeinerParameter">Allgemeine Parameter</param>
        public AdresseBerechnen(syneVo.FormHaupt FormHaupt, string AllgemeinerParameter)
        {
            // Both constructors share this setup, and the second one also takes an output box and
            // an SQL file. If the prefix is blank, a message is shown and the constructor returns
            // with every field at its default, so no log object is created and no file is opened.
            if (string.IsNullOrEmpty(AllgemeinerParameter.Trim()))
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte geben Sie einen Pfad für die Allgemeinen Parameter an (z.B. Parameter > Excel Import)!"));
                return;
            }
            // The prefix is the start of every parameter key. Each key is built as prefix + " > "
            // + parameter name, for example "Prefix > Grenzabstand".
            m_AllgemeinerParameter = AllgemeinerParameter;

            m_FormHaupt = FormHaupt;
            // One database object is used both to read the address and target queries and to run
            // the updates, and its single Reader is shared by both reads. Each read step therefore
            // closes the Reader before the next query starts.
            m_ZielDB = FormHaupt.m_DB;

            m_LogDatei = null;
            string sLogfilePfad = "";
            // The log file name is read first. A missing or blank name gives an empty string,
            // m_Log then stays null, and every later log call is skipped through its null check.
            string sLogfileName = GibParaLogDateiName();
            if (!string.IsNullOrEmpty(sLogfileName))
            {
                // The directory is only looked up when a log name exists, so a run without a log
                // shows no message about the path.
                sLogfilePfad = GibParaLogfilePfad();
                // The current time is added to the configured name, with month, day, hour, minute
                // and second padded to two digits. A name "Adressen" at 9:05:07 on the third of a
                // month therefore ends in "…-03_09-05-07.log", and each run gets its own file down
                // to the second.
                m_LogDatei = Path.Combine(sLogfilePfad, string.Format(sLogfileName + "_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
                                                                                 DateTime.Now.Year,
                                                                                 DateTime.Now.Month,
                                                                                 DateTime.Now.Day,
                                                                                 DateTime.Now.Hour,
                                                                                 DateTime.Now.Minute,
                                                                                 DateTime.Now.Second));

                m_Log = new SYVELIO.Log(m_LogDatei);
            }

            // This constructor has no output box, so the three display methods do nothing.
            m_Ausgabe = null;

            // No SQL file is opened here, so UpdateSQLsSchreiben does nothing and the close calls
            // in Ausfuehren are skipped.
            m_UpdateSQLsSchreiben = null;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="FormHaupt">Rechenkern</param>
        /// <param name="AllgemeinerParameter">Allgemeine Parameter</param>
        /// <param name="Ausgabe">Optionaler Ausgabe-Textbereich</param>
        /// <param name="UpdateSQLs">Datei, in die die Update-Statements geschrieben werden</param>
        public AdresseBerechnen(syneVo.FormHaupt FormHaupt, string AllgemeinerParameter, TextBox Ausgabe, string UpdateSQLs)
        {
            // This does the same check and setup as the first constructor; only the output box and
            // the SQL file differ.
            if (string.IsNullOrEmpty(AllgemeinerParameter.Trim()))
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte geben Sie einen Pfad für die Allgemeinen Parameter an (z.B. Parameter > Excel Import)!"));
                return;
            }
            m_AllgemeinerParameter = AllgemeinerParameter;

            m_FormHaupt = FormHaupt;
            m_ZielDB = FormHaupt.m_DB;

            m_LogDatei = null;
            string sLogfilePfad = "";
            string sLogfileName = GibParaLogDateiName();
            if (!string.IsNullOrEmpty(sLogfileName))
            {
                sLogfilePfad = GibParaLogfilePfad();
                m_LogDatei = Path.Combine(sLogfilePfad, string.Format(sLogfileName + "_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
                                                                                 DateTime.Now.Year,
                                                                                 DateTime.Now.Month,
                                                                                 DateTime.Now.Day,
                                                                                 DateTime.Now.Hour,
                                                                                 DateTime.Now.Minute,
                                                                                 DateTime.Now.Second));

                m_Log = new SYVELIO.Log(m_LogDatei);
            }

            // A null box is allowed. Every method that writes to it checks for null first.
            m_Ausgabe = Ausgabe;
            // The StreamWriter is opened in the constructor and closed when Ausfuehren ends,
            // on success as well as on every early return.
            m_UpdateSQLsSchreiben = new StreamWriter(UpdateSQLs);
        }

        /// <summary>
        /// Pfad zum Speichern des Logifles holen
        /// </summary> 
        /// <returns>Pfad</returns>
        private string GibParaLogfilePfad()
        {
            // Finds the log directory in this order of fallbacks. A missing parameter gives the
            // temp folder with a message, and a blank value gives the temp folder without one.
            // Otherwise the value is tried relative to the parameter file's folder, then exactly
            // as given, and if neither exists the temp folder is used with a message.
            string sParameter = "Logfile Pfad";
            string sPfad = "";
            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > " + sParameter, ref sPfad, false))
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Parameter für Logfilepfad wurde nicht gefunden, das Logfile wird im temporären Ordner {0} gespeichert!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{1}", Path.GetTempPath(), m_AllgemeinerParameter + " > " + sParameter));
                return Path.GetTempPath();
            }
            else
            {
                // A blank entry counts as a deliberate choice of the default folder, so no message
                // is shown.
                if (string.IsNullOrEmpty(sPfad.Trim()))
                {
                    return Path.GetTempPath();
                }
                else
                {
                    //Der Pfad ist nicht immer ein Absolutpfad, bei einem Relativpfad wird er relativ zum Ordner des Parameterfiles gebildet
                    string sPfadRelativ = Path.Combine(System.IO.Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), sPfad);
                    //gebildeten Pfad prüfen
                    if (string.IsNullOrEmpty(sPfad))
                    {
                        return "";
                    }
                    else
                    {
                        // Path.Combine returns its second argument unchanged when that argument is
                        // absolute, so an absolute path is tested here as well. A relative value
                        // such as "Logs" is resolved next to the parameter file.
                        if (Directory.Exists(sPfadRelativ))
                        {
                            return sPfadRelativ;
                        }
                        else
                        {
                            // Here a relative value is resolved against the process's current
                            // working directory.
                            if (Directory.Exists(sPfad))
                            {
                                return sPfad;
                            }
                            else
                            {
                                // The run is not stopped for a missing directory. The log still
                                // goes to the temp folder.
                                SYVELIO.MeldungsFenster.Zeigen(string.Format("Der angegebene Logfilepfad existiert nicht, das Logfile wird im temporären Ordner {0} gespeichert!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{1}", Path.GetTempPath(), m_AllgemeinerParameter + " > " + sParameter));
                                return Path.GetTempPath();
                            }
                       }
                    }
                }
            }
        }

        /// <summary>
        /// Namen des Logfiles holen
        /// </summary> 
        /// <returns>Filename</returns>
        private string GibParaLogDateiName()
        {
            // An empty return value means no log. A missing parameter shows a message, and a blank
            // one is silent, since a blank name is the intended way to turn logging off.
            string sParameter = "Logfile Name";
            string sFilename = "";
            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > " + sParameter, ref sFilename, false))
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Logfilename wurde nicht gefunden, es wird kein Logfile erzeugt!\r\nPrüfen Sie gegebenenfalls den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + sParameter));
                return "";
            }
            else
            {
                if (string.IsNullOrEmpty(sFilename.Trim()))
                {
                    return "";
                }
                else
                {
                    return sFilename;
                }
            }
        }

        /// <summary>
        /// Grenzabstand aus Parametern holen
        /// </summary>
        /// <returns>true wenn erfolgreich, false wenn nicht</returns>
        private bool GibParaGrenzabstand()
        {
            // Only a missing key makes this method fail. A value that cannot be parsed still
            // returns true, and HoleParameter rejects it afterwards through the range check.
            string sParameter = "Grenzabstand";
            string sGrenzabstand = "";

            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > " + sParameter, ref sGrenzabstand, false))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("    \t   Der folgende allgemeinen Parameter existiert nicht:\t" + m_AllgemeinerParameter + " > " + sParameter));
                }
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Der folgende allgemeinen Parameter existiert nicht:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + sParameter));
                return false;
            }
            // An empty text gives double.MinValue and text that cannot be parsed gives 0. Both are
            // at or below zero, so HoleParameter rejects both. "25" gives 25.
            m_Grenzabstand = DoubleAusString(sGrenzabstand);

            return true;
        }

        /// <summary>
        /// Nachkommastellen aus Parametern holen
        /// </summary>
        /// <returns>true wenn erfolgreich, false wenn nicht</returns>
        private bool GibParaNachkommastellen()
        {
            // As with the limit distance, only a missing key counts as a failure here. The value
            // itself is checked by the caller.
            string sParameter = "Nachkommastellen";
            string sNachkommastellen = "";

            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > " + sParameter, ref sNachkommastellen, false))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("    \t   Der folgende allgemeinen Parameter existiert nicht:\t" + m_AllgemeinerParameter + " > " + sParameter));
                }
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Der folgende allgemeinen Parameter existiert nicht:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + sParameter));
                return false;
            }

            // An empty text gives int.MinValue and text that cannot be parsed gives 0.
            // HoleParameter turns both into 0 decimal places.
            m_Nachkommastellen = IntAusString(sNachkommastellen);

            return true;
        }

        /// <summary>
        /// SQL zum Holen der ALKIS Adressen aus Parametern holen
        /// </summary>
        /// <returns>true wenn erfolgreich, false wenn nicht</returns>
        private bool GibParaALKISAdressenSQL()
        {
            // The statement is read straight into the field through the ref argument.
            // HoleParameter checks afterwards whether it is blank.
            string sParameter = "ALKIS Adressen SQL";

            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > " + sParameter, ref m_ALKISAddressenSQL, false))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("    \t   Der folgende allgemeinen Parameter existiert nicht:\t" + m_AllgemeinerParameter + " > " + sParameter));
                }
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Der folgende allgemeinen Parameter existiert nicht:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + sParameter));
                return false;
            }

            return true;
        }

        /// <summary>
        /// SQL zum Holen der Zieldatensätze aus Parametern holen
        /// </summary>
        /// <returns>true wenn erfolgreich, false wenn nicht</returns>
        private bool GibParaDatenSQL()
        {
            // The target query is read straight into m_DatenSQL. It must return the columns
            // SCHLUESSEL, RECHTS and HOCH.
            string sParameter = "Daten SQL";

            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > " + sParameter, ref m_DatenSQL, false))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("    \t   Der folgende allgemeinen Parameter existiert nicht:\t" + m_AllgemeinerParameter + " > " + sParameter));
                }
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Der folgende allgemeinen Parameter existiert nicht:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + sParameter));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Update-Statement aus Parametern holen
        /// </summary>
        /// <returns>true wenn erfolgreich, false wenn nicht</returns>
        private bool GibParaUpdateSQL()
        {
            // The template for records within the limit distance. Its ^ placeholders are filled in
            // by UpdateSQLsErstellen.
            string sParameter = "Update SQL";

            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > " + sParameter, ref m_UpdateSQL, false))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("    \t   Der folgende allgemeinen Parameter existiert nicht:\t" + m_AllgemeinerParameter + " > " + sParameter));
                }
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Der folgende allgemeinen Parameter existiert nicht:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + sParameter));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Update-Statement, wenn der Grenzwert überschritten wird, aus Parametern holen
        /// </summary>
        /// <returns>true wenn erfolgreich, false wenn nicht</returns>
        private bool GibParaUpdateSQLgrosserAbstand()
        {
            // The template for records beyond the limit distance. UpdateSQLsErstellen fills only
            // its key placeholder and clears all the others.
            string sParameter = "Update SQL großer Abstand";

            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > " + sParameter, ref m_UpdateSQLGrenzabstand, false))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("    \t   Der folgende allgemeinen Parameter existiert nicht:\t" + m_AllgemeinerParameter + " > " + sParameter));
                }
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Der folgende allgemeinen Parameter existiert nicht:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + sParameter));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parameter holen
        /// </summary>
        /// <returns>true wenn erfolgreich, false wenn nicht</returns>
        private bool HoleParameter()
        {
            // Reads and checks all six settings in a fixed order and stops at the first one that
            // fails. The caller then ends the whole run before anything is queried.
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Startmeldung, "START:\t-- ALLGEMEINE PARAMETER AUSLESEN --");
            }

            //Werte zuruecksetzen
            m_Grenzabstand = 0;
            m_Nachkommastellen = 0;
            m_ALKISAddressenSQL = "";
            m_DatenSQL = "";
            m_UpdateSQL = "";
            m_UpdateSQLGrenzabstand = "";

            //Grenzabstand
            if (!GibParaGrenzabstand())
            {
                return false;
            }
            // The limit distance must be greater than zero. A value of 0, a negative value, an
            // empty value (double.MinValue) or text that cannot be parsed (0) all stop the run.
            if (m_Grenzabstand <= 0)
            {
                string sParameter = "Grenzabstand";
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("    \t   Der Grenzabstand muss positiv sein! Bitte pruefen Sie den allgemeinen Parameter: " + m_AllgemeinerParameter + " > " + sParameter));
                }
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Der Grenzabstand muss positiv sein! Bitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + sParameter));
                return false;
            }

            //Nachkommastellen
            if (!GibParaNachkommastellen())
            {
                return false;
            }
            // A negative count, including int.MinValue from an empty entry, is set to 0.
            // Berechnung then rounds distances to whole units, since Math.Round only accepts 0 to
            // 15 decimal places.
            if (m_Nachkommastellen < 0)
            {
                m_Nachkommastellen = 0;
            }

            //ALKIS Adressen SQL
            if (!GibParaALKISAdressenSQL())
            {
                return false;
            }
            // A key that exists but holds a blank value is treated as an error, the same as a
            // missing key.
            if (string.IsNullOrEmpty(m_ALKISAddressenSQL.Trim()))
            {
                string sParameter = "ALKIS Addressen SQL";
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("    \t   Kein SQL angegeben! Bitte pruefen Sie den allgemeinen Parameter: " + m_AllgemeinerParameter + " > " + sParameter));
                }
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Kein SQL angegeben! Bitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + sParameter));
                return false;
            }

            //Daten SQL
            if (!GibParaDatenSQL())
            {
                return false;
            }
            // Without a target query there are no records to update, so a blank value stops the
            // run.
            if (string.IsNullOrEmpty(m_DatenSQL.Trim()))
            {
                string sParameter = "Daten SQL";
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("    \t   Kein SQL angegeben! Bitte pruefen Sie den allgemeinen Parameter: " + m_AllgemeinerParameter + " > " + sParameter));
                }
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Kein SQL angegeben! Bitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + sParameter));
                return false;
            }

            //Update SQL
            if (!GibParaUpdateSQL())
            {
                return false;
            }
            // The update template must not be blank, because every matched record within the limit
            // becomes one copy of it.
            if (string.IsNullOrEmpty(m_UpdateSQL.Trim()))
            {
                string sParameter = "Update SQL";
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("    \t   Kein SQL angegeben! Bitte pruefen Sie den allgemeinen Parameter: " + m_AllgemeinerParameter + " > " + sParameter));
                }
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Kein SQL angegeben! Bitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + sParameter));
                return false;
            }

            //Update SQL Grenzabstand
            if (!GibParaUpdateSQLgrosserAbstand())
            {
                return false;
            }
            // The second template is needed even when no record ends up beyond the limit.
            if (string.IsNullOrEmpty(m_UpdateSQLGrenzabstand.Trim()))
            {
                string sParameter = "Update SQL großer Abstand";
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("    \t   Kein SQL angegeben! Bitte pruefen Sie den allgemeinen Parameter: " + m_AllgemeinerParameter + " > " + sParameter));
                }
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Kein SQL angegeben! Bitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + sParameter));
                return false;
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Startmeldung, "ENDE: \t-- ALLGEMEINE PARAMETER AUSLESEN --");
            }

            return true;
        }

        /// <summary>
        /// ALKIS Adressen Liste 
        /// </summary>
        /// <returns>true wenn erfolgreich, false wenn nicht</returns>
        private bool ALKISAdressenHolen()
        {
            // Fills m_ALKISAddressen from the configured query. It fails on a query error, on an
            // empty result or when a required column is missing. On success the list holds at
            // least one address, which Berechnung relies on.
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Startmeldung, "START:\t-- ALKIS ADRESSEN HOLEN --");
            }

            // A new list is built on each call, so a repeated run does not keep addresses from an
            // earlier one.
            if (m_ALKISAdressen != null)
            {
                m_ALKISAdressen = null;
            }
            m_ALKISAdressen = new List<ALKISAdresse>();

            // The Reader is closed on this path as well, so the shared database object can run the
            // next query.
            if (!m_ZielDB.SQLAbfrage(m_ALKISAddressenSQL))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "    \t   SQL zum Ermitteln der ALKIS Addressen fehlerhaft! SQL:\r\n\r\n" + m_ALKISAddressenSQL + "\r\n\r\n");
                }
                m_ZielDB.Reader.Close();
                return false;
            }

            // An empty address list makes the whole run fail here. Berechnung would otherwise have
            // no address to compare against.
            if (!m_ZielDB.Reader.HasRows)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "    \t   SQL liefert keine Werte zurueck! SQL:\r\n\r\n" + m_ALKISAddressenSQL + "\r\n\r\n");
                }
                m_ZielDB.Reader.Close();
                return false;
            }

            // Each flag records whether one required column is present. All seven must be present
            // before any row is taken.
            bool bGemeindeVorhanden = false;
            bool bGemarkungVorhanden = false;
            bool bStrasseVorhanden = false;
            bool bHausnrVorhanden = false;
            bool bHausnrZusatzVorhanden = false;
            bool bRechtsVorhanden = false;
            bool bHochVorhanden = false;
            bool bPruefungErfolgt = false;

            while (m_ZielDB.Reader.Read())
            {
                // The column names are checked only on the first row. Once all columns are found,
                // later rows skip this loop.
                if (!bPruefungErfolgt)
                {
                    for (int i = 0; i < m_ZielDB.Reader.FieldCount; i++)
                    {
                        // The comparison with == is exact and case-sensitive, so the query must
                        // return the names in exactly these upper-case forms.
                        if (m_ZielDB.Reader.GetName(i) == "GEMEINDE")
                        {
                            bGemeindeVorhanden = true;
                        }
                        else if (m_ZielDB.Reader.GetName(i) == "GEMARKUNG")
                        {
                            bGemarkungVorhanden = true;
                        }
                        else if (m_ZielDB.Reader.GetName(i) == "STRASSE")
                        {
                            bStrasseVorhanden = true;
                        }
                        else if (m_ZielDB.Reader.GetName(i) == "HAUSNR")
                        {
                            bHausnrVorhanden = true;
                        }
                        else if (m_ZielDB.Reader.GetName(i) == "HAUSNR_ZUSATZ")
                        {
                            bHausnrZusatzVorhanden = true;
                        }
                        else if (m_ZielDB.Reader.GetName(i) == "RECHTS")
                        {
                            bRechtsVorhanden = true;
                        }
                        else if (m_ZielDB.Reader.GetName(i) == "HOCH")
                        {
                            bHochVorhanden = true;
                        }
                    }
                }

                // With & all seven flags are evaluated, but the result is the same as a logical
                // AND: one missing column sends the first row to the else branch.
                if (bGemeindeVorhanden & bGemarkungVorhanden & bStrasseVorhanden & bHausnrVorhanden & bHausnrZusatzVorhanden & bRechtsVorhanden & bHochVorhanden)
                {
                    bPruefungErfolgt = true;

                    // The text fields are escaped here, when they are read, because
                    // UpdateSQLsErstellen later puts them into the templates unchanged. Only the
                    // key is escaped again at that later step.
                    string s_Gemeinde = SQLStringAusString(m_ZielDB.Reader["GEMEINDE"].ToString().Trim());
                    string s_Ortsteil = SQLStringAusString(m_ZielDB.Reader["GEMARKUNG"].ToString().Trim());
                    string s_Strasse = SQLStringAusString(m_ZielDB.Reader["STRASSE"].ToString().Trim());
                    string s_Hausnummer = SQLStringAusString(m_ZielDB.Reader["HAUSNR"].ToString().Trim());
                    string s_HausnummerZusatz = SQLStringAusString(m_ZielDB.Reader["HAUSNR_ZUSATZ"].ToString().Trim());
                    // Empty coordinates become double.MinValue. Nothing filters them out of the
                    // address list, so they take part in the distance search as extremely distant
                    // points.
                    double d_Rechtswert = DoubleAusString(m_ZielDB.Reader["RECHTS"].ToString().Trim());
                    double d_Hochwert = DoubleAusString(m_ZielDB.Reader["HOCH"].ToString().Trim());

                    m_ALKISAdressen.Add(new ALKISAdresse(s_Gemeinde, s_Ortsteil, s_Strasse, s_Hausnummer, s_HausnummerZusatz, d_Rechtswert, d_Hochwert));
                }
                else
                {
                    // Lists every missing column, one per line, for the log. The loop then stops
                    // on the first row without adding anything, and the method returns false.
                    string s = "";
                    if (!bGemeindeVorhanden)
                    {
                        s += "GEMEINDE\r\n";
                    }
                    if (!bGemarkungVorhanden)
                    {
                        s += "GEMARKUNG\r\n";
                    }
                    if (!bStrasseVorhanden)
                    {
                        s += "STRASSE\r\n";
                    }
                    if (!bHausnrVorhanden)
                    {
                        s += "HAUSNR\r\n";
                    }
                    if (!bHausnrZusatzVorhanden)
                    {
                        s += "HAUSNR_ZUSATZ\r\n";
                    }
                    if (!bRechtsVorhanden)
                    {
                        s += "RECHTS\r\n";
                    }
                    if (!bHochVorhanden)
                    {
                        s += "HOCH\r\n";
                    }
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "    \t   Einige Spalten fehlen im SQL! Fehlende Spalten:\r\n\r\n" + s + "\r\n\r\n");
                    }
                    m_ZielDB.Reader.Close();
                    break;
                }
            }

            m_ZielDB.Reader.Close();

            // Still false only if the very first row failed the column check. Otherwise every row
            // has been added.
            if (!bPruefungErfolgt)
            {
                return false;
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Startmeldung, "ENDE: \t-- ALKIS ADRESSEN HOLEN --");
            }
            return true;
        }


        /// <summary>
        /// Zieldatensätze
        /// </summary>
        /// <returns>true wenn erfolgreich, false wenn nicht</returns>
        private bool ZielDatensaetzeHolen()
        {
            // Loads the records to update, each with only its key and coordinates. The address
            // fields start blank and the distance starts at double.MinValue until Berechnung fills
            // them in.
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Startmeldung, "START:\t-- ZIELDATENSAETZE HOLEN --");
            }

            // A new list is made on each call, the same as for the addresses.
            if (m_ZielDatensaetze != null)
            {
                m_ZielDatensaetze = null;
            }
            m_ZielDatensaetze = new List<ZielDatensatz>();

            if (!m_ZielDB.SQLAbfrage(m_DatenSQL))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "    \t   SQL zum Ermitteln der Zieldatensaetze fehlerhaft! SQL:\r\n\r\n" + m_DatenSQL + "\r\n\r\n");
                }
                m_ZielDB.Reader.Close();
                return false;
            }

            // An empty target result stops the run. In that case no statements are built and no
            // file is written.
            if (!m_ZielDB.Reader.HasRows)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "    \t   SQL liefert keine Werte zurueck! SQL:\r\n\r\n" + m_DatenSQL + "\r\n\r\n");
                }
                m_ZielDB.Reader.Close();
                return false;
            }

            // Only the key and the two coordinates are required from the target query. Other
            // columns are ignored.
            bool bSchlueselwertVorhanden = false;
            bool bRechtsVorhanden = false;
            bool bHochVorhanden = false;
            bool bPruefungErfolgt = false;


            while (m_ZielDB.Reader.Read())
            {
                // As with the addresses, the column names are checked only on the first row read.
                if (!bPruefungErfolgt)
                {
                    for (int i = 0; i < m_ZielDB.Reader.FieldCount; i++)
                    {
                        if (m_ZielDB.Reader.GetName(i) == "SCHLUESSEL")
                        {
                            bSchlueselwertVorhanden = true;
                        }
                        else if (m_ZielDB.Reader.GetName(i) == "RECHTS")
                        {
                            bRechtsVorhanden = true;
                        }
                        else if (m_ZielDB.Reader.GetName(i) == "HOCH")
                        {
                            bHochVorhanden = true;
                        }
                    }
                }

                if (bSchlueselwertVorhanden & bRechtsVorhanden & bHochVorhanden)
                {
                    bPruefungErfolgt = true;

                    // The key is stored unescaped. UpdateSQLsErstellen escapes it when it is put
                    // into a template.
                    string s_SchluesselWert = m_ZielDB.Reader["SCHLUESSEL"].ToString().Trim();
                    double d_Rechtswert = DoubleAusString(m_ZielDB.Reader["RECHTS"].ToString().Trim());
                    double d_Hochwert = DoubleAusString(m_ZielDB.Reader["HOCH"].ToString().Trim());

                    // double.MinValue as the distance marks a record as not matched.
                    // UpdateSQLsErstellen skips every record whose distance still has this value.
                    m_ZielDatensaetze.Add(new ZielDatensatz(s_SchluesselWert, "", "", "", "", "", d_Rechtswert, d_Hochwert, double.MinValue));
                }
                else
                {
                    // When columns are missing, the log gets the list of missing ones and reading
                    // stops on the first row with nothing added. The method still reaches its end
                    // and returns true with an empty list.
                    string s = "";
                    if (!bSchlueselwertVorhanden)
                    {
                        s += "SCHLUESSEL\r\n";
                    }
                    if (!bRechtsVorhanden)
                    {
                        s += "RECHTS\r\n";
                    }
                    if (!bHochVorhanden)
                    {
                        s += "HOCH\r\n";
                    }
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "    \t   Einige Spalten fehlen im SQL! Fehlende Spalten:\r\n\r\n" + s + "\r\n\r\n");
                    }
                    m_ZielDB.Reader.Close();
                    break;
                }
            }

            m_ZielDB.Reader.Close();

            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Startmeldung, "ENDE: \t-- ZIELDATENSAETZE HOLEN --");
            }

            return true;
        }

        /// <summary>
        /// Aus der Liste der ALKIS Adressen alles ausgeben, falls ein Ausgabereiter verfügbar ist
        /// </summary>
        private void ALKISAdressenAusgeben()
        {
            // Writes one tab-separated line per address: municipality, street, house number,
            // suffix, east and north value. The Ortsteil field is not part of the output.
            if (m_Ausgabe != null && m_ALKISAdressen != null)
            {
                foreach (ALKISAdresse a in m_ALKISAdressen)
                {
                    m_Ausgabe.AppendText(a.m_Gemeinde + "\t" + a.m_Strasse + "\t" + a.m_Hausnummer + "\t" + a.m_HausnummerZusatz + "\t" + a.m_Rechtswert.ToString() + "\t" + a.m_Hochwert.ToString() + "\r\n");
                }
            }
        }

        /// <summary>
        /// Aus der Liste der Zieldatensätze alles ausgeben, falls ein Ausgabereiter verfügbar ist
        /// </summary>
        private void ZielDatensaetzeAusgeben()
        {
            // Writes one tab-separated line per target record with its key, coordinates, distance
            // and matched address. Records without a match show double.MinValue as their distance.
            if (m_Ausgabe != null && m_ZielDatensaetze != null)
            {
                foreach (ZielDatensatz z in m_ZielDatensaetze)
                {
                    m_Ausgabe.AppendText(z.m_SchluesselWert + "\t" + z.m_Rechtswert.ToString() + "\t" + z.m_Hochwert.ToString() + "\t" + z.m_Abstand.ToString() + "\t" + z.m_Gemeinde + "\t" + z.m_Strasse + "\t" + z.m_Hausnummer + "\t" + z.m_HausnummerZusatz + "\r\n");
                }
            }
        }

        /// <summary>
        /// Alle Update-Statements ausgeben, falls ein Ausgabereiter verfügbar ist
        /// </summary>
        private void UpdateSQLsAusgeben()
        {
            // Writes the statements within the limit first and then those beyond it, one per line
            // and without a semicolon, in the same order as the file.
            if (m_Ausgabe != null)
            {
                if (m_UpdateSQLs != null)
                {
                    foreach (string u in m_UpdateSQLs)
                    {
                        m_Ausgabe.AppendText(u + "\r\n");
                    }
                }

                if (m_UpdateSQLsGrenzabstand != null)
                {
                    foreach (string u in m_UpdateSQLsGrenzabstand)
                    {
                        m_Ausgabe.AppendText(u + "\r\n");
                    }
                }
            }
        }

        /// <summary>
        /// In eine Datei mit Semikolon als Trennzeichen
        /// </summary>
        private void UpdateSQLsSchreiben()
        {
            // Writes both lists to the file before anything is run, so the file holds the
            // statements for far records even if the user later declines them.
            if (m_UpdateSQLsSchreiben != null)
            {
                if (m_UpdateSQLs != null)
                {
                    foreach (string u in m_UpdateSQLs)
                    {
                        m_UpdateSQLsSchreiben.WriteLine(u + ";");
                        // Flushing after every line keeps everything written so far in the file,
                        // even if a later step ends the run.
                        m_UpdateSQLsSchreiben.Flush();
                    }
                }
                if (m_UpdateSQLsGrenzabstand != null)
                {
                    foreach (string u in m_UpdateSQLsGrenzabstand)
                    {
                        m_UpdateSQLsSchreiben.WriteLine(u + ";");
                        m_UpdateSQLsSchreiben.Flush();
                    }
                }
            }
        }

        /// <summary>
        /// Berechnen
        /// </summary>
        /// <returns>true wenn erfolgreich, false wenn nicht</returns>
        private bool Berechnung()
        {
            // For each target record with coordinates, finds the nearest ALKIS address and copies
            // its address fields and the rounded distance onto the record. Records without
            // coordinates stay unmatched and are only noted in the log.
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Startmeldung, "START:\t-- BERECHNUNG --");
            }

            // Both lists come from earlier steps, so a null here means those steps were not run
            // first.
            if (m_ZielDatensaetze == null)
            {
                return false;
            }

            if (m_ALKISAdressen == null)
            {
                return false;
            }

            for (int i = 0; i < m_ZielDatensaetze.Count; i++)
            {
                // A coordinate that was empty in the query is double.MinValue. Such records keep
                // their initial distance value and get no update statement.
                if (m_ZielDatensaetze[i].m_Rechtswert != double.MinValue && m_ZielDatensaetze[i].m_Hochwert != double.MinValue)
                {
                    // ALKISAdressenHolen only succeeds with at least one address, so index 0
                    // always exists here and serves as the starting best match.
                    ALKISAdresse Adr = m_ALKISAdressen[0];
                    double d_Abstand = Abstand(m_ZielDatensaetze[i].m_Rechtswert, m_ZielDatensaetze[i].m_Hochwert, m_ALKISAdressen[0].m_Rechtswert, m_ALKISAdressen[0].m_Hochwert);

                    // A linear search over all addresses for every record, so the work grows with
                    // records times addresses. The strict < keeps the first of several equally
                    // near addresses.
                    for (int j = 1; j < m_ALKISAdressen.Count; j++)
                    {
                        double dAbstTemp = Abstand(m_ZielDatensaetze[i].m_Rechtswert, m_ZielDatensaetze[i].m_Hochwert, m_ALKISAdressen[j].m_Rechtswert, m_ALKISAdressen[j].m_Hochwert);
                        if (dAbstTemp < d_Abstand)
                        {
                            d_Abstand = dAbstTemp;
                            Adr = m_ALKISAdressen[j];
                        }
                    }

                    // Rounds to the configured number of decimal places. With 2 places, 12.3456
                    // becomes 12.35, and this rounded value is what is later compared with the
                    // limit and written as ^Abstand.
                    m_ZielDatensaetze[i].m_Abstand = Math.Round(d_Abstand, m_Nachkommastellen);
                    // All five address fields come from the same nearest address. They were
                    // already escaped when the addresses were read.
                    m_ZielDatensaetze[i].m_Gemeinde = Adr.m_Gemeinde;
                    m_ZielDatensaetze[i].m_Ortsteil = Adr.m_Ortsteil;
                    m_ZielDatensaetze[i].m_Strasse = Adr.m_Strasse;
                    m_ZielDatensaetze[i].m_Hausnummer = Adr.m_Hausnummer;
                    m_ZielDatensaetze[i].m_HausnummerZusatz = Adr.m_HausnummerZusatz;
                }
                else
                {
                    // Records without coordinates stop nothing. They are noted in the log and left
                    // out of the updates.
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hinweis, m_ZielDatensaetze[i].m_SchluesselWert + ":\t\tKeine gueltigen Koordinaten! Adressenberechnung nicht moeglich!");
                    }
                }
            }


            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Startmeldung, "ENDE: \t-- BERECHNUNG --");
            }
            return true;
        }



        /// <summary>
        /// Update-Statements erstellen
        /// </summary>
        /// <returns>true wenn erfolgreich, false wenn nicht</returns>
        private bool UpdateSQLsErstellen()
        {
            // Turns each matched record into one statement. If its rounded distance is at most the
            // limit, the main template is used; otherwise the template for far records is used.
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Startmeldung, "START:\t-- UPDATE SQLS ERSTELLEN --");
            }

            if (m_ZielDatensaetze == null)
            {
                return false;
            }
            // Both lists are rebuilt on each call, so statements from an earlier run are never run
            // a second time.
            if (m_UpdateSQLs != null)
            {
                m_UpdateSQLs = null;
            }
            m_UpdateSQLs = new List<string>();

            if (m_UpdateSQLsGrenzabstand != null)
            {
                m_UpdateSQLsGrenzabstand = null;
            }
            m_UpdateSQLsGrenzabstand = new List<string>();


            foreach (ZielDatensatz z in m_ZielDatensaetze)
            {
                // Only records that Berechnung matched pass this check. A record with missing
                // coordinates keeps the MinValue distance from when it was loaded.
                if (z.m_Rechtswert != double.MinValue && z.m_Hochwert != double.MinValue && z.m_Abstand != double.MinValue)
                {
                    string s = m_UpdateSQL;
                    string sGrenzabstand = m_UpdateSQLGrenzabstand;
                    // The boundary belongs to the near case: with a limit of 50 and 2 decimal
                    // places, a raw distance of 50.004 rounds to 50.0 and uses the main template.
                    if (z.m_Abstand <= m_Grenzabstand)
                    {
                        // The key goes through the same escaping as the address fields, which were
                        // escaped when they were read.
                        s = s.Replace("^Schluessel", SQLStringAusString(z.m_SchluesselWert));
                        s = s.Replace("^Gemeinde", z.m_Gemeinde);
                        s = s.Replace("^Gemarkung", z.m_Ortsteil);
                        s = s.Replace("^Strasse", z.m_Strasse);
                        // ^HausNrZusatz must be replaced before ^HausNr, because ^HausNr is the
                        // start of it. In the other order, house number "12" would turn
                        // ^HausNrZusatz into "12Zusatz".
                        s = s.Replace("^HausNrZusatz", z.m_HausnummerZusatz);
                        s = s.Replace("^HausNr", z.m_Hausnummer);
                        // The rounded distance is inserted as an SQL number with "." in every
                        // locale, so an unquoted placeholder stays one value.
                        s = s.Replace("^Abstand", SQLAusDouble(z.m_Abstand));

                        m_UpdateSQLs.Add(s);
                    }
                    else
                    {
                        // For far records only the key is filled in. Every address placeholder and
                        // the distance placeholder become empty text, so the template decides what
                        // a far record gets.
                        sGrenzabstand = sGrenzabstand.Replace("^Schluessel", SQLStringAusString(z.m_SchluesselWert));
                        sGrenzabstand = sGrenzabstand.Replace("^Gemeinde", "");
                        sGrenzabstand = sGrenzabstand.Replace("^Gemarkung", "");
                        sGrenzabstand = sGrenzabstand.Replace("^Strasse", "");
                        sGrenzabstand = sGrenzabstand.Replace("^HausNrZusatz", "");
                        sGrenzabstand = sGrenzabstand.Replace("^HausNr", "");
                        sGrenzabstand = sGrenzabstand.Replace("^Abstand", "");

                        m_UpdateSQLsGrenzabstand.Add(sGrenzabstand);
                    }
                }
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Startmeldung, "ENDE: \t-- UPDATE SQLS ERSTELLEN --");
            }

            return true;
        }

        /// <summary>
        /// Update-Statements ausführen
        /// </summary>
        /// <returns>true wenn erfolgreich, false wenn nicht</returns>
        private bool UpdateSQLsAusfuehren()
        {
            // Runs the statements in one transaction and asks the user twice: first whether far
            // records are included, then whether to commit. Cancel in the first dialog returns
            // false before the transaction starts. No in the second dialog rolls back and still
            // returns true.
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Startmeldung, "START:\t-- ADRESSENUPDATE AUSFUEHREN --");
            }

            // UpdateSQLsErstellen always creates this list, so null only happens if it was not
            // called first.
            if (m_UpdateSQLs == null)
            {
                return false;
            }

            // Far records are left out unless the user answers Yes. Without far records no
            // question is asked.
            bool bUpdateGrenzabstand = false;
            if (m_UpdateSQLsGrenzabstand != null)
            {
                if (m_UpdateSQLsGrenzabstand.Count > 0)
                {
                    DialogResult dlgResult = System.Windows.Forms.MessageBox.Show(string.Format("Für {0} Datensätze konnte keine Adresse ermittelt werden, da der Abstand größer als der Grenzabstand ({1}m) ist.\r\nMöchten Die für diese Datensätze dennoch ein Update durchführen?", m_UpdateSQLsGrenzabstand.Count, m_Grenzabstand), "Adressen berechnen", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    if (dlgResult == DialogResult.Yes)
                    {
                        bUpdateGrenzabstand = true;
                    }
                    else if (dlgResult == DialogResult.No)
                    {
                        bUpdateGrenzabstand = false;
                    }
                    else if (dlgResult == DialogResult.Cancel)
                    {
                        // Cancel ends the run before any statement is sent. Ausfuehren then
                        // reports that no data was changed.
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hinweis, "      \t   Abbruch durch Benutzer!");
                        }
                        return false;
                    }
                }
            }

            // All statements share one transaction, so a failed statement rolls back every
            // statement before it.
            m_ZielDB.TransaktionBeginnen();

            foreach (string updateStatement in m_UpdateSQLs)
            {
                // The first failure rolls everything back and stops. The statements after it are
                // not tried.
                if (!m_ZielDB.SQLAktion(updateStatement))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "    \t   Fehler bei Transaktion! SQL: " + updateStatement);
                    }
                    m_ZielDB.TransaktionAbbrechen();
                    return false;
                }
            }

            // Far records are run in the same transaction, after all near ones.
            if (bUpdateGrenzabstand)
            {
                foreach (string updateStatementGrenzabstand in m_UpdateSQLsGrenzabstand)
                {
                    if (!m_ZielDB.SQLAktion(updateStatementGrenzabstand))
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "    \t   Fehler bei Transaktion! SQL: " + updateStatementGrenzabstand);
                        }
                        m_ZielDB.TransaktionAbbrechen();
                        return false;
                    }
                }
            }



            // The count shown to the user includes far records only when they were included. With
            // 40 near and 5 accepted far records the dialog shows 45.
            int i_Statements = m_UpdateSQLs.Count;
            if (bUpdateGrenzabstand)
            {
                i_Statements = i_Statements + m_UpdateSQLsGrenzabstand.Count;
            }

            // The statements have already run but are not yet committed. This answer decides
            // whether they are kept.
            if (System.Windows.Forms.MessageBox.Show(string.Format("Sie beabsichtigen {0} Datensätze zu aktualisieren\r\n\r\nMöchten Sie dies wirklich tun?", i_Statements), "Adressen berechnen", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                m_ZielDB.TransaktionBeenden();
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Startmeldung, "      \t   Aenderungen festgeschrieben!");
                }
                // The main form's grid is reloaded only after a commit, so it shows the changed
                // data.
                m_FormHaupt.DataGridFuellen(string.Empty, true);
            }
            else
            {
                // Declining rolls back every change. The method still returns true, so Ausfuehren
                // treats the run as finished.
                m_ZielDB.TransaktionAbbrechen();
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hinweis, "      \t   Abbruch durch Benutzer!");
                }
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Startmeldung, "      \t   Aenderungen zurueckgesetzt!");
                }
            }


            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Startmeldung, "ENDE: \t-- ADRESSENUPDATE AUSFUEHREN --");
            }
            return true;
        }


        #region Hilfsfunktionen

        /// <summary>
        /// Abstand zwischen zwei Punkten ermitteln
        /// </summary>
        /// <param name="x1">x1</param>
        /// <param name="y1">y1</param>
        /// <param name="x2">x2</param>
        /// <param name="y2">y2</param>
        /// <returns>Der Abstand</returns>
        private double Abstand(double x1, double y1, double x2, double y2)
        {
            // Straight-line distance in the plane. Points 0,0 and 3,4 are 5 apart, in the same
            // units as the coordinates.
            double xAbstand = Math.Abs(x2 - x1);
            double yAbstand = Math.Abs(y2 - y1);
            return Math.Sqrt((xAbstand * xAbstand) + (yAbstand * yAbstand));
        }

        /// <summary>
        /// SQL aus C# String
        /// </summary>
        /// <param name="x">String aus C#</param>
        /// <returns>string</returns>
        private string SQLAusString(string x)
        {
            // Puts non-empty text in single quotes exactly as given. Null or empty text becomes an
            // unquoted NULL.
            if (!string.IsNullOrEmpty(x))
            {
                return "'" + x + "'";
            }
            else
            {
                return "NULL";
            }
        }

        /// <summary>
        /// SQL-Wert aus double
        /// </summary>
        /// <param name="x">double</param>
        /// <returns>string</returns>
        private string SQLAusDouble(double x)
        {
            // double.MinValue, the marker for a missing value, becomes the literal NULL.
            System.Globalization.NumberFormatInfo MyNumberFormatInfo = new System.Globalization.NumberFormatInfo();
            if (x != double.MinValue)
            {
                return Convert.ToString(x, MyNumberFormatInfo).Replace(",", ".");
            }
            else
            {
                return "NULL";
            }
        }

        /// <summary>
        /// Wert aus einem String C#
        /// </summary>
        /// <param name="sVal">String</param>
        /// <returns>den Wert des Strings</returns>
        private double DoubleAusString(string sVal)
        {
            // Empty input gives double.MinValue, the marker used throughout for a missing value.
            // TryParse uses the current culture, so the decimal separator depends on the machine's
            // settings.
            if (string.IsNullOrEmpty(sVal))
            {
                return double.MinValue;
            }
            else
            {
                // When parsing fails, TryParse sets the out value to 0, so the starting MinValue
                // is not kept. "abc" therefore gives 0, not MinValue.
                double x = double.MinValue;
                double.TryParse(sVal, out x);
                return x;
            }
        }

        /// <summary>
        /// Wert aus einem String C#
        /// </summary>
        /// <param name="sVal">String</param>
        /// <returns>den Wert des Strings</returns>
        private int IntAusString(string sVal)
        {
            // Empty input gives int.MinValue. As with doubles, text that cannot be parsed gives 0,
            // because TryParse resets the out value on failure.
            if (string.IsNullOrEmpty(sVal))
            {
                return int.MinValue;
            }
            else
            {
                int x = int.MinValue;
                int.TryParse(sVal, out x);
                return x;
            }
        }

        /// <summary>
        /// SQL-kompatibles C# String
        /// </summary>
        /// <param name="s">String aus C#</param>
        /// <returns>den Wert des Strings für SQL</returns>
        private string SQLStringAusString(string s)
        {
            // Trims the text and doubles every single quote, so O'Brien becomes O''Brien. Each &
            // is replaced by a fragment that closes the literal, joins in a CHR expression with
            // ||, and reopens the literal. This only fits inside a quoted literal in the template.
            return s.Trim().Replace("'", "''").Replace("&", "' || CHR(38) ||'");
        }

        #endregion

        /// <summary>
        /// Adressen berechnen
        /// Ausfuehren-Funktion
        /// </summary>
        /// <returns>true wenn erfolgreich, false wenn nicht</returns>
        public bool Ausfuehren()
        {
            // The only public entry point. It runs the steps in a fixed order, and each step reads
            // the fields the one before it filled. On any failure it logs, shows a message, closes
            // the log and returns false.
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Startmeldung, "START:\t-- ADRESSEN BERECHNEN --");
            }

            //Parameter holen

            if (!HoleParameter())
            {
                // On a parameter error no query has run yet, so nothing in the database is
                // touched.
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("    \t   Fehler beim Holen der Parameter!"));
                }
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Holen der Parameter!"));
                if (m_Log != null)
                {
                    m_Log.Schliessen();
                }
                if (m_UpdateSQLsSchreiben != null) m_UpdateSQLsSchreiben.Close();
                return false;
            }

            //ALKIS Adressenliste holen
            if (!ALKISAdressenHolen())
            {
                // Fails on a query error, an empty result or a missing column. The target records
                // are not read in that case.
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "    \t   Fehler beim Holen der ALKIS Adressen!");
                }
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Holen der ALKIS Adressen! Die Aktualisierung der Adressen wurde abgebrochen. Es wurden keine Daten verändert."));
                if (m_Log != null)
                {
                    m_Log.Schliessen();
                }
                if (m_UpdateSQLsSchreiben != null) m_UpdateSQLsSchreiben.Close();
                return false;
            }

            //Zieldatensaetze holen
            if (!ZielDatensaetzeHolen())
            {
                // No statement has been built at this point, so the update file is still empty
                // when it is closed.
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "    \t   Fehler beim Holen der Zieldaten!");
                }
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Holen der Zieldaten! Die Aktualisierung der Adressen wurde abgebrochen. Es wurden keine Daten verändert."));
                if (m_Log != null)
                {
                    m_Log.Schliessen();
                }
                if (m_UpdateSQLsSchreiben != null) m_UpdateSQLsSchreiben.Close();
                return false;
            }

            //Berechnung durchführen
            if (!Berechnung())
            {
                // Berechnung fails only when a list is missing. Records without coordinates are
                // only logged.
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "    \t   Fehler bei der Berechnung der Adressen!");
                }
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler bei der Berechnung der Adressen! Die Aktualisierung der Adressen wurde abgebrochen. Es wurden keine Daten verändert."));
                if (m_Log != null)
                {
                    m_Log.Schliessen();
                }
                if (m_UpdateSQLsSchreiben != null) m_UpdateSQLsSchreiben.Close();
                return false;
            }

            //Zieldaten ausgeben
            ZielDatensaetzeAusgeben();

            //Update-Statements erstellen
            if (!UpdateSQLsErstellen())
            {
                // Fails only when the target list is missing. Both statement lists are rebuilt on
                // every successful call.
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "    \t   Fehler beim Erstellen der Update-Statements!");
                }
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Erstellen der Update-Statements! Die Aktualisierung der Adressen wurde abgebrochen. Es wurden keine Daten verändert."));
                if (m_Log != null)
                {
                    m_Log.Schliessen();
                }
                if (m_UpdateSQLsSchreiben != null) m_UpdateSQLsSchreiben.Close();
                return false;
            }

            // Display and file output come before execution, so both show every statement built,
            // whether or not the user later confirms.
            UpdateSQLsAusgeben();
            UpdateSQLsSchreiben();


            //Update-Statements ausführen
            if (!UpdateSQLsAusfuehren())
            {
                // This also covers a user's Cancel and a failed statement. In both cases the
                // transaction was never started or was rolled back.
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "    \t   Fehler beim Abgleichen der Daten!");
                }
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Abgleichen der Daten! Die Aktualisierung der Adressen wurde abgebrochen. Es wurden keine Daten verändert."));
                if (m_Log != null)
                {
                    m_Log.Schliessen();
                }
                if (m_UpdateSQLsSchreiben != null) m_UpdateSQLsSchreiben.Close();
                return false;
            }


            // The update file is closed here on the successful path. Every failure return
            // above closes the StreamWriter as well.
            if (m_UpdateSQLsSchreiben != null)
            {
                m_UpdateSQLsSchreiben.Close();
            }

            // The run's end is logged, and the log is closed last.
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Startmeldung, "ENDE: \t-- ADRESSEN BERECHNEN --");
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Startmeldung, "      \t-- FERTIG --");
            }
            if (m_Log != null)
            {
                m_Log.Schliessen();
            }
            return true;
        }


        /// <summary>
        /// Struktur zum speichern einer ALKIS Adresse
        /// </summary>
        public class ALKISAdresse
        {
            /// <summary>
            /// The address fields already hold escaped text, because ALKISAdressenHolen escapes
            /// them when it reads them. They are put into the update templates as they are.
            /// </summary>
            public string m_Gemeinde;
            public string m_Ortsteil;
            public string m_Strasse;
            public string m_Hausnummer;
            public string m_HausnummerZusatz;
            /// <summary>
            /// East and north values in the query's coordinate system. An empty value in the query
            /// is stored as double.MinValue.
            /// </summary>
            public double m_Rechtswert;
            public double m_Hochwert;
            /// <summary>
            /// The default constructor starts with empty text and zero coordinates.
            /// </summary>
            public ALKISAdresse()
            {
                m_Gemeinde = "";
                m_Ortsteil = "";
                m_Strasse = "";
                m_Hausnummer = "";
                m_HausnummerZusatz = "";
                m_Rechtswert = 0.0;
                m_Hochwert = 0.0;
            }
            /// <summary>
            /// Copies the values as given. Escaping and parsing are done by the caller.
            /// </summary>
            public ALKISAdresse(string Gemeinde, string Ortsteil, string Strasse, string Hausnummer, string HausnummerZusatz, double Rechtswert, double Hochwert)
            {
                m_Gemeinde = Gemeinde;
                m_Ortsteil = Ortsteil;
                m_Strasse = Strasse;
                m_Hausnummer = Hausnummer;
                m_HausnummerZusatz = HausnummerZusatz;
                m_Rechtswert = Rechtswert;
                m_Hochwert = Hochwert;
            }
        }

        /// <summary>
        /// Struktur zum speichern einer Zieldatensatzes
        /// </summary>
        public class ZielDatensatz
        {
            /// <summary>
            /// The key is stored unescaped and is escaped only when it is put into a template.
            /// </summary>
            public string m_SchluesselWert;
            public string m_Gemeinde;
            public string m_Ortsteil;
            public string m_Strasse;
            public string m_Hausnummer;
            public string m_HausnummerZusatz;
            public double m_Rechtswert;
            public double m_Hochwert;
            /// <summary>
            /// double.MinValue means no match has been computed yet. Berechnung stores the rounded
            /// distance here.
            /// </summary>
            public double m_Abstand;
            public ZielDatensatz()
            {
                m_SchluesselWert = "";
                m_Gemeinde = "";
                m_Ortsteil = "";
                m_Strasse = "";
                m_Hausnummer = "";
                m_HausnummerZusatz = "";
                m_Rechtswert = 0.0;
                m_Hochwert = 0.0;
                m_Abstand = 0.0;
            }
            /// <summary>
            /// ZielDatensaetzeHolen passes blank address fields and double.MinValue as the
            /// distance. Berechnung then overwrites them for every record that has coordinates.
            /// </summary>
            public ZielDatensatz(string SchluesselWert, string Gemeinde, string Ortsteil, string Strasse, string Hausnummer, string HausnummerZusatz, double Rechtswert, double Hochwert, double Abstand)
            {
                m_SchluesselWert = SchluesselWert;
                m_Gemeinde = Gemeinde;
                m_Ortsteil = Ortsteil;
                m_Strasse = Strasse;
                m_Hausnummer = Hausnummer;
                m_HausnummerZusatz = HausnummerZusatz;
                m_Rechtswert = Rechtswert;
                m_Hochwert = Hochwert;
                m_Abstand = Abstand;
            }
        }
    }
}
