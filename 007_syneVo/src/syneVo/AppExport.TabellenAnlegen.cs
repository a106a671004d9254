/*
 * Loads the app users and their hidden tables, exports serial numbers to a file, and drops and
 * recreates the tables of the user database. AppBenutzerHolen rebuilds m_Benutzer from
 * T_Vwg_AppBenutzer, reading through either m_DBPara or m_DBParaKunde. For each user it then runs
 * a second query that fills m_AppsAusblenden. SeriennummernExport joins every serial number into
 * one line, writes it to a timestamped file and then copies that file over the target.
 * TabellenAnlegen calls one creator per table, and each creator runs DROP, CREATE and CREATE INDEX
 * through SQLAusfuehren, so calling it again deletes any rows already in those tables.
 */
using SYVELIO;
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.IO;
using System.Windows.Forms;

namespace syneVo
{
    public partial class AppExport : IDisposable
    {
        /// <summary>
        /// Holt alle in der Administration zugeordneten AppBenutzer aus der Datenbank und schreibt sie in die m_Benutzer-Liste
        /// </summary>
        /// <returns></returns>
        private bool AppBenutzerHolen()
        {
            // The list is reused if it already exists, so a second call replaces the users from
            // the first call instead of adding to them.
            if (m_Benutzer != null)
            {
                m_Benutzer.Clear();
            }
            else
            {
                m_Benutzer = new List<AppBenutzer>();
            }

            // Users are kept only if Ablaufdatum is NULL or not yet past NOW, so an account whose
            // expiry has passed is left out. The date also comes back as the text column
            // AblaufdatumText, which is read further down as a string.
            string strSql = $"SELECT *, FORMAT(Ablaufdatum, 'DD.MM.YYYY') AS AblaufdatumText FROM T_Vwg_AppBenutzer WHERE Ablaufdatum IS NULL OR Ablaufdatum >= NOW ORDER BY BenutzerName";   // Sortierung nach Benutzername damit die Benutzer immer in derselben Reihenfolge der Reihe nach abgelegt werden falls keine Durchschlüsselung erfolgt.

            // m_fgBenutzerKunde picks the connection. The two branches are the same except that
            // one reads through m_DBPara and the other through m_DBParaKunde.
            if (!m_fgBenutzerKunde)
            {
                // On a failed query the method logs the SQL and returns false, leaving m_Benutzer
                // cleared or empty.
                if (!m_DBPara.SQLAbfrage(strSql))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  Fehler beim Ausfuehren des SQL:\r\n\r\n{strSql}\r\n");
                    }
                    return false;
                }
                while (m_DBPara.Reader.Read())
                {
                    AppBenutzer ab = new AppBenutzer();
                    // Each text column is turned into a string and trimmed, so surrounding spaces
                    // never reach the AppBenutzer fields.
                    string strBenutzerName = m_DBPara.Reader["BenutzerName"].ToString().Trim();
                    string strPasswort = m_DBPara.Reader["Passwort"].ToString().Trim();
                    string strNachname = m_DBPara.Reader["Nachname"].ToString().Trim();
                    string strVorname = m_DBPara.Reader["Vorname"].ToString().Trim();
                    string strAblaufdatum = m_DBPara.Reader["AblaufdatumText"].ToString().Trim();
                    // Convert.ToBoolean takes the raw column value. A DBNull in SpeichernUndUpload
                    // or AbgleichImHintergrund throws here instead of becoming false.
                    bool fgSpeichernUndUpload = Convert.ToBoolean(m_DBPara.Reader["SpeichernUndUpload"]);
                    bool fgAbgleichImHintergrund = Convert.ToBoolean(m_DBPara.Reader["AbgleichImHintergrund"]);
                    // Bereiche is one delimited column split on m_BereichsTrenner. An empty column
                    // gives an array holding a single empty string, not an empty array.
                    string[] strBereich = m_DBPara.Reader["Bereiche"].ToString().Trim().Split(m_BereichsTrenner);
                    string strPasswortAenderungDatum = m_DBPara.Reader["PasswortAenderungDatum"].ToString().Trim();

                    ab.m_Benutzer = strBenutzerName;
                    ab.m_Passwort = strPasswort;
                    // The separator ", " is only added when both parts are non-blank. For example,
                    // Nachname X and Vorname Y give "X, Y", and Nachname X alone gives "X".
                    ab.m_Textzusatz = strNachname + (!string.IsNullOrWhiteSpace(strNachname) && !string.IsNullOrWhiteSpace(strVorname) ? ", " : "") + strVorname;
                    ab.m_Textzusatz = ab.m_Textzusatz.Trim();   // Hotfix, entfernt hinten dran zum Trenner rangehängte Leerzeichen
                    ab.m_Ablaufdatum = strAblaufdatum;
                    ab.m_SpeichernUndUpload = fgSpeichernUndUpload;
                    ab.m_AbgleichImHintergrund = fgAbgleichImHintergrund;
                    ab.m_Bereiche = strBereich;
                    ab.m_PasswortAenderungDatum = strPasswortAenderungDatum;
                    m_Benutzer.Add(ab);
                }
                // The reader must be closed before the next loop, because the per-user query below
                // reuses the same m_DBPara.Reader.
                m_DBPara.Reader.Close();
                // This runs one query per user, so the number of round trips grows with the size
                // of m_Benutzer.
                foreach (AppBenutzer ab in m_Benutzer) {
                    // Single quotes in the user name are doubled so the name stays inside the SQL
                    // string literal. For example, a name a'b is sent as 'a''b'.
                    string strSqlAppAusblenden = $"SELECT Tabelle FROM T_Vwg_AppBenutzer_AppAusblenden WHERE BenutzerName = '{ab.m_Benutzer.Replace("'", "''")}' AND Tabelle IS NOT NULL";
                    if (m_DBPara.SQLAbfrage(strSqlAppAusblenden))
                    {
                        while (m_DBPara.Reader.Read())
                        {
                            // Hidden tables are joined with ";". Rows T1 and T2 give "T1;T2". A
                            // blank first value is overwritten by the next one rather than leaving
                            // a leading ";".
                            if (string.IsNullOrWhiteSpace(ab.m_AppsAusblenden))
                            {
                                ab.m_AppsAusblenden = m_DBPara.Reader["Tabelle"].ToString().Trim();
                            }
                            else
                            {
                                ab.m_AppsAusblenden += ";" + m_DBPara.Reader["Tabelle"].ToString().Trim();
                            }
                        }
                    }
                    // Close runs whether or not the query succeeded. A failed lookup is skipped
                    // without logging, and that user keeps an empty m_AppsAusblenden.
                    m_DBPara.Reader.Close();
                }
            }
            else
            {
                // This is the same flow as the branch above, but run against m_DBParaKunde.
                if (!m_DBParaKunde.SQLAbfrage(strSql))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  Fehler beim Ausfuehren des SQL:\r\n\r\n{strSql}\r\n");
                    }
                    return false;
                }
                while (m_DBParaKunde.Reader.Read())
                {
                    AppBenutzer ab = new AppBenutzer();
                    string strBenutzerName = m_DBParaKunde.Reader["BenutzerName"].ToString().Trim();
                    string strPasswort = m_DBParaKunde.Reader["Passwort"].ToString().Trim();
                    string strNachname = m_DBParaKunde.Reader["Nachname"].ToString().Trim();
                    string strVorname = m_DBParaKunde.Reader["Vorname"].ToString().Trim();
                    string strAblaufdatum = m_DBParaKunde.Reader["AblaufdatumText"].ToString().Trim();
                    bool fgSpeichernUndUpload = Convert.ToBoolean(m_DBParaKunde.Reader["SpeichernUndUpload"]);
                    bool fgAbgleichImHintergrund = Convert.ToBoolean(m_DBParaKunde.Reader["AbgleichImHintergrund"]);
                    string[] strBereich = m_DBParaKunde.Reader["Bereiche"].ToString().Trim().Split(m_BereichsTrenner);
                    string strPasswortAenderungDatum = m_DBParaKunde.Reader["PasswortAenderungDatum"].ToString().Trim();

                    ab.m_Benutzer = strBenutzerName;
                    ab.m_Passwort = strPasswort;
                    ab.m_Textzusatz = strNachname + (!string.IsNullOrWhiteSpace(strNachname) && !string.IsNullOrWhiteSpace(strVorname) ? ", " : "") + strVorname;
                    ab.m_Textzusatz = ab.m_Textzusatz.Trim();   // Hotfix, entfernt hinten dran zum Trenner rangehängte Leerzeichen
                    ab.m_Ablaufdatum = strAblaufdatum;
                    ab.m_SpeichernUndUpload = fgSpeichernUndUpload;
                    ab.m_AbgleichImHintergrund = fgAbgleichImHintergrund;
                    ab.m_Bereiche = strBereich;
                    ab.m_PasswortAenderungDatum = strPasswortAenderungDatum;
                    m_Benutzer.Add(ab);
                }
                // The reader is closed before the per-user queries reuse m_DBParaKunde.Reader.
                m_DBParaKunde.Reader.Close();
                // This fills m_AppsAusblenden for each user through the customer connection, in
                // the same way as the first branch.
                foreach (AppBenutzer ab in m_Benutzer)
                {
                    string strSqlAppAusblenden = $"SELECT Tabelle FROM T_Vwg_AppBenutzer_AppAusblenden WHERE BenutzerName = '{ab.m_Benutzer.Replace("'", "''")}' AND Tabelle IS NOT NULL";
                    if (m_DBParaKunde.SQLAbfrage(strSqlAppAusblenden))
                    {
                        while (m_DBParaKunde.Reader.Read())
                        {
                            if (string.IsNullOrWhiteSpace(ab.m_AppsAusblenden))
                            {
                                ab.m_AppsAusblenden = m_DBParaKunde.Reader["Tabelle"].ToString().Trim();
                            }
                            else
                            {
                                ab.m_AppsAusblenden += ";" + m_DBParaKunde.Reader["Tabelle"].ToString().Trim();
                            }
                        }
                    }
                    m_DBParaKunde.Reader.Close();
                }
            }
            // The result is true even when no users matched, in which case m_Benutzer is empty.
            return true;
        }

        /// <summary>
        /// Holt die Seriennummern und schreibt diese in die Datei
        /// </summary>
        /// <returns></returns>
        private bool SeriennummernExport()
        {
            // Serial numbers are always read through m_DBPara, whatever m_fgBenutzerKunde says.
            string strSql = $"SELECT Seriennummer FROM T_Vwg_AppBenutzer_Seriennummern";
            if (!m_DBPara.SQLAbfrage(strSql))
            {
                // On failure any open reader is closed before logging, and the method returns
                // false without touching the file.
                if (m_DBPara.Reader != null)
                {
                    m_DBPara.Reader.Close();
                }
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  SQL kann nicht ausgefuehrt werden:\r\n\r\n{strSql}\r\n");
                }
                return false;
            }

            // The rows are collected into one ";"-separated line. For example, rows S1, S2 and S3
            // give "S1;S2;S3".
            string strTextSeriennummern = "";
            // The reader is only closed inside this block, that is, after rows were read.
            if (m_DBPara.Reader.HasRows)
            {
                while (m_DBPara.Reader.Read())
                {
                    // The first value is added without a separator. A blank value is replaced by
                    // the next row instead of producing a leading ";".
                    if (string.IsNullOrWhiteSpace(strTextSeriennummern))
                    {
                        strTextSeriennummern += m_DBPara.Reader["Seriennummer"].ToString().Trim();
                    }
                    else
                    {
                        strTextSeriennummern += ";" + m_DBPara.Reader["Seriennummer"].ToString().Trim();
                    }
                }
                m_DBPara.Reader.Close();
            }

            // Having no serial numbers is not an error. It logs a warning, sets
            // m_fgWarnungenAufgetreten, and the file is still written with a placeholder text.
            if (string.IsNullOrWhiteSpace(strTextSeriennummern))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"        \t  Keine Seriennummern eingetragen!");
                }
                m_fgWarnungenAufgetreten = true;
            }

            // The target file is m_SeriennummernPfad joined with m_SeriennummernDatei. The
            // FileInfo is only used to get the extension back.
            string strDateiDirekt = Path.Combine(m_SeriennummernPfad, m_SeriennummernDatei);
            FileInfo fiDateiDirekt = new FileInfo(strDateiDirekt);
            // The temporary name is the base name plus the local time and the original extension.
            // For example, Seriennummern.txt becomes Seriennummern_YYYY-MM-DD_hh-mm-ss.txt, with a
            // zero-padded month, day and time.
            string strSeriennummernDateiTemp = Path.GetFileNameWithoutExtension(strDateiDirekt) + $"_{DateTime.Now.Year}-{DateTime.Now.Month:00}-{DateTime.Now.Day:00}_{DateTime.Now.Hour:00}-{DateTime.Now.Minute:00}-{DateTime.Now.Second:00}" + fiDateiDirekt.Extension;
            // The temporary file sits in the same folder as the target, so the copy below stays in
            // one directory.
            string strDateiTemp = Path.Combine(m_SeriennummernPfad, strSeriennummernDateiTemp);

            try
            {
                // The placeholder text makes sure the written file is never empty.
                if (string.IsNullOrWhiteSpace(strTextSeriennummern))
                {
                    strTextSeriennummern = "Keine Seriennummern vorhanden";
                }
                // The writer is not wrapped in using. If WriteLine throws, the catch below returns
                // without calling Close.
                StreamWriter stream;
                stream = new StreamWriter(strDateiTemp);
                stream.WriteLine(strTextSeriennummern);
                stream.Flush();
                stream.Close();
            }
            catch (Exception)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  Seriennummern schreiben fehlgeschlagen!"); // Kommt hier eine "unauthorized Access" Exception, wurde die Datei zu diesem Zeitpunkt auf dem Netzlaufwerk gelöscht
                }
                m_fgFehlerAufgetreten = true;
                return false;
            }

            // The target is only replaced once the temporary file has been written in full, so the
            // old target stays in place if writing fails.
            if (File.Exists(strDateiTemp))
            {
                try
                {
                    // Copy runs with overwrite set to true, so the target is replaced. The
                    // temporary file is deleted only if the copy succeeded.
                    File.Copy(strDateiTemp, strDateiDirekt, true);
                    File.Delete(strDateiTemp);
                }
                catch (Exception)
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  Datei mit Seriennummern erzeugen fehlgeschlagen!");
                    }
                    m_fgFehlerAufgetreten = true;
                    return false;
                }
            }

            // true means the target file now holds either the serial numbers or the placeholder
            // text.
            return true;
        }

        /// <summary>
        /// Legt die nachfolgenden Tabellen für die Benutzerdatenbank an bzw erzeugt sie neu falls bereits vorhanden:
        ///  - UDVFelder
        ///  - UDVFeldbedingungen
        ///  - UDVAuswahlfelder
        ///  - UDVHierarchien
        ///  - UDVFormulare
        ///  - UDVFormularWerte
        ///  - UDVFormularWerteUngespeichert
        ///  - UDVFormularErfassteObjekte
        ///  - UDVFreigegebeneUploadDaten
        ///  - UDVObjekte
        ///  - UDVDaten
        ///  - ExterneDateien
        ///  - UDVParameter
        ///  - UDVBenutzer
        ///  - AppGruppenKonfiguration
        ///  - Uploads
        /// </summary>
        /// <returns></returns>
        private bool TabellenAnlegen()
        {
            // The START and ENDE lines frame the log entries written while the tables are being
            // created.
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Info, $"  ------\t--------------------");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Info, $"  START:\t- TABELLEN ANLEGEN -");
            }

            // Each creator drops and rebuilds its table, and its bool result is not checked here.
            // A failure in one table does not stop the ones after it.
            TabelleUDVFelderErzeugen();
            TabelleUDVFeldbedingungenErzeugen();
            TabelleUDVAuswahlfelderErzeugen();
            TabelleUDVHierarchienErzeugen();
            TabelleUDVFormulareErzeugen();
            TabelleUDVFormularWerteErzeugen();
            TabelleUDVFormularWerteUngespeichertErzeugen();
            TabelleUDVFormularErfassteObjekteErzeugen();
            TabelleUDVFreigegebeneUploadDatenErzeugen();
            TabelleUDVObjekteErzeugen();
            TabelleUDVDatenErzeugen();
            TabelleExterneDateienErzeugen();
            TabelleUDVParameterErzeugen();
            TabelleUDVBenutzerErzeugen();
            TabelleAppGruppenKonfigurationErzeugen();
            TabelleUploadsErzeugen();

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Info, $"  ENDE: \t- TABELLEN ANLEGEN -");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Info, $"  ------\t--------------------");
            }
            // This returns true whatever the creators above returned.
            return true;
        }

        /// <summary>
        /// Anlage der Tabelle für die Felder
        /// </summary>
        /// <returns></returns>
        private bool TabelleUDVFelderErzeugen()
        {
            string strSql;

            // Every creator follows the same three steps: DROP TABLE IF EXISTS, CREATE TABLE, then
            // CREATE INDEX on Id. It returns false at the first step that SQLAusfuehren reports as
            // failed.
            string strTabellenName = "UDVFelder";
            // IF EXISTS lets the first run, on an empty database, get through this step without
            // failing.
            strSql = $"DROP TABLE IF EXISTS [{strTabellenName}] ";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            // The column types INT32, TEXT and BOOLEAN are passed as written to the database
            // through SQLAusfuehren. Appearance settings such as sizes, colours and layout are
            // stored as TEXT or INT32 next to the flags.
            strSql = $"\r\nCREATE TABLE [{strTabellenName}]\r\n" +
                     "(\r\n" +
                     "[Id]  INT32 ,\r\n" +
                     "[TabellenId]  TEXT ,\r\n" +
                     "[FeldName]  TEXT ,\r\n" +
                     "[FeldAlias]  TEXT ,\r\n" +
                     "[PlatzhalterText]  TEXT ,\r\n" +
                     "[Standardwert]  TEXT ,\r\n" +
                     "[Gruppenname]  TEXT ,\r\n" +
                     "[Gruppenindex]  INT32 ,\r\n" +
                     "[FeldBeschreibung]  TEXT ,\r\n" +
                     "[FeldTyp]  TEXT ,\r\n" +
                     "[sichtbar]  BOOLEAN ,\r\n" +
                     "[NichtLeer]  BOOLEAN ,\r\n" +
                     "[AutoRefresh]  BOOLEAN ,\r\n" +
                     "[UnsichtbarBasisversion]  BOOLEAN ,\r\n" +
                     "[fixiert]  BOOLEAN ,\r\n" +
                     "[Format]  TEXT ,\r\n" +
                     "[Steuerelement]  TEXT ,\r\n" +
                     "[Anordnung]  TEXT ,\r\n" +
                     "[AutomatischFuellen]  TEXT ,\r\n" +
                     "[Werteliste]  TEXT ,\r\n" +
                     "[ReferenzWerte] TEXT ,\r\n" +
                     "[ValidSQL]  TEXT ,\r\n" +
                     "[ValidMeldung]  TEXT ,\r\n" +
                     "[Suchfeld]  BOOLEAN ,\r\n" +
                     "[Ueberschriftgroesse]  INT32,\r\n" +
                     "[Ueberschriftformat]  TEXT,\r\n" +
                     "[Zeilenumbruchzeichen]  TEXT,\r\n" +
                     "[Zuordnung]  TEXT,\r\n" +
                     "[Barcodescanner]  BOOLEAN,\r\n" +
                     "[DatenEintragen]  BOOLEAN,\r\n" +
                     "[gesperrt]  BOOLEAN,\r\n" +
                     "[Schriftgroesse]  INT32,\r\n" +
                     "[Schriftformat]  TEXT,\r\n" +
                     "[AuswahllisteFarben]  TEXT,\r\n" +
                     "[Ereigniswertung]  TEXT,\r\n" +
                     "[Constraint]  TEXT,\r\n" +
                     "[InInhaltSichtbar]  BOOLEAN,\r\n" +
                     "[NebeneinanderGruppieren]  BOOLEAN,\r\n" +
                     "[NebeneinanderGruppierenVertikalAnordnen]  BOOLEAN,\r\n" +
                     "[NurEinfuegenBeiObjektNummern]  TEXT,\r\n" +
                     "[FeldHoehe]  INT32,\r\n" +
                     "[FeldWeite]  INT32,\r\n" +
                     "[FeldFarbe]  TEXT,\r\n" +
                     "[Einheit]  TEXT,\r\n" +
                     "[EinheitWeite]  TEXT,\r\n" +
                     "[UeberschriftAusblenden]  BOOLEAN,\r\n" +
                     "[UeberschriftWeite]  TEXT,\r\n" +
                     "[PlatzhalterTextAusblenden]  BOOLEAN,\r\n" +
                     "[ButtonfelderHorizontalAnordnen]  BOOLEAN,\r\n" +
                     "[ButtonfelderHorizontalFuellen]  BOOLEAN\r\n" +
                     ")\r\n";

            // If CREATE fails, the table has already been dropped, so it no longer exists after
            // this method returns false.
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            // Index names follow the pattern [(Table)(Column)], so here the name is
            // [(UDVFelder)(Id)]. The brackets let the parentheses be part of the name.
            strSql = $"CREATE INDEX [(UDVFelder)(Id)] ON [UDVFelder] ( [Id] )";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }
            // true means the table exists, has no rows and has its Id index.
            return true;
        }

        /// <summary>
        /// Anlage der Tabelle für die Feldbedingungen (Valide-Anzeigen)
        /// </summary>
        /// <returns></returns>
        private bool TabelleUDVFeldbedingungenErzeugen()
        {
            string strSql;

            // This is the same drop, create and index sequence, here for the condition rows. They
            // link a Zielfeld to a Quellenfeld with a lower and an upper value and a colour.
            string strTabellenName = "UDVFeldbedingungen";
            strSql = $"DROP TABLE IF EXISTS [{strTabellenName}] ";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            // The flags WertUntenEinschliessen and WertObenEinschliessen are declared as TEXT, not
            // BOOLEAN.
            strSql = $"\r\nCREATE TABLE [{strTabellenName}]\r\n" +
                     "( [Id]  INT32 ,\r\n" +
                     "[TabellenId]  TEXT ,\r\n" +
                     "[Zielfeld]  TEXT ,\r\n" +
                     "[Quellenfeld]  TEXT ,\r\n" +
                     "[BedingungArt]  TEXT ,\r\n" +
                     "[SortierIndex] INT32 ,\r\n" +
                     "[WertArt]  TEXT ,\r\n" +
                     "[WertUnten]  TEXT ,\r\n" +
                     "[WertUntenEinschliessen]  TEXT ,\r\n" +
                     "[WertOben]  TEXT ,\r\n" +
                     "[WertObenEinschliessen]  TEXT ,\r\n" +
                     "[Farbe] TEXT)\r\n";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            // The index name is built from strTabellenName, so it always matches the table that
            // was just created.
            strSql = $"CREATE INDEX [({strTabellenName})(Id)] ON [{strTabellenName}] ( [Id] )";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Anlage der Tabelle für die Auswahlfelder
        /// </summary>
        /// <returns></returns>
        private bool TabelleUDVAuswahlfelderErzeugen()
        {
            string strSql;

            // This table holds the choice values per TabellenId and FeldName, each with a
            // Schluessel and a Textzusatz.
            string strTabellenName = "UDVAuswahlfelder";
            strSql = $"DROP TABLE IF EXISTS [{strTabellenName}] ";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            // The table has six columns, all TEXT except Id.
            strSql = $"\r\nCREATE TABLE [{strTabellenName}]\r\n" +
                     "( [Id]  INT32 ,\r\n" +
                     "[TabellenId]  TEXT ,\r\n" +
                     "[FeldName]  TEXT ,\r\n" +
                     "[Wert]  TEXT ,\r\n" +
                     "[Schluessel]  TEXT ,\r\n" +
                     "[Textzusatz]  TEXT)\r\n";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            strSql = $"CREATE INDEX [({strTabellenName})(Id)] ON [{strTabellenName}] ( [Id] )";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Anlage der Tabelle für die Hierarchien
        /// </summary>
        /// <returns></returns>
        private bool TabelleUDVHierarchienErzeugen()
        {
            string strSql;

            // Hierarchy entries store HierarchieFelder and HierarchieWerte as TEXT columns next to
            // OP1 and OP2.
            string strTabellenName = "UDVHierarchien";
            strSql = $"DROP TABLE IF EXISTS [{strTabellenName}] ";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            // The layout is Id, TabellenId and Name, followed by five more TEXT columns.
            strSql = $"\r\nCREATE TABLE [{strTabellenName}]\r\n" +
                     "( [Id]  INT32 ,\r\n" +
                     "[TabellenId]  TEXT ,\r\n" +
                     "[Name]  TEXT ,\r\n" +
                     "[HierarchieFelder]  TEXT ,\r\n" +
                     "[HierarchieWerte]  TEXT ,\r\n" +
                     "[OP1]  TEXT ,\r\n" +
                     "[OP2]  TEXT\r\n" +
                     ")\r\n";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            strSql = $"CREATE INDEX [({strTabellenName})(Id)] ON [{strTabellenName}] ( [Id] )";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Anlage der Tabelle für die Formulare
        /// </summary>
        /// <returns></returns>
        private bool TabelleUDVFormulareErzeugen()
        {
            string strSql;

            // The DROP uses strTabellenName, but the CREATE and the INDEX below spell out
            // UDVFormulare literally. Renaming means changing all three places.
            string strTabellenName = "UDVFormulare";
            strSql = $"DROP TABLE IF EXISTS [{strTabellenName}] ";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            // One row per form holds its object settings, its NFC options and its colour and
            // layout settings. The last column, UeberschriftenDivisor, has no trailing comma.
            strSql = "\r\n" +
                     "CREATE TABLE [UDVFormulare]\r\n" +
                     "( [Id]  INT32 ,\r\n" +
                     "[ImportIndex]  INT32 ,\r\n" +
                     "[GruppenName]  TEXT ,\r\n" +
                     "[FormularName]  TEXT ,\r\n" +
                     "[ObjektBezeichnung]  TEXT ,\r\n" +
                     "[TabellenId]  TEXT ,\r\n" +
                     "[IdFeld]  TEXT ,\r\n" +
                     "[ObjektFeld]  TEXT ,\r\n" +
                     "[ObjektBezeichnungFeld]  TEXT ,\r\n" +
                     "[ObjektStruktur]  TEXT ,\r\n" +
                     "[ObjektTrenner]  TEXT ,\r\n" +
                     "[ObjektTyp]  TEXT ,\r\n" +
                     "[ObjektNeueListeVerwenden]  BOOLEAN,\r\n" +
                     "[ObjekteNachEntfernung]  BOOLEAN,\r\n" +
                     "[BezeichnerPruefen]  BOOLEAN,\r\n" +
                     "[Startfilter]  TEXT,\r\n" +
                     "[Unterformular]  BOOLEAN,\r\n" +
                     "[UnterformularFelder]  TEXT,\r\n" +
                     "[ObjektFeldAlternativ]  TEXT,\r\n" +
                     "[ObjektStrukturEinstieg]  TEXT,\r\n" +
                     "[BeendenImmerAnzeigen]  BOOLEAN,\r\n" +
                     "[Bemerkung]  TEXT,\r\n" +
                     "[GruppierungszahlenEntfernen]  BOOLEAN,\r\n" +
                     "[NFCFunktionenAktivieren]  BOOLEAN,\r\n" +
                     "[NFCIdBenutzen]  BOOLEAN,\r\n" +
                     "[NFCIdFeld]  TEXT,\r\n" +
                     "[FormularHintergrundfarbe]  TEXT,\r\n" +
                     "[FormularFeldFarbeNichtWeiss]  BOOLEAN,\r\n" +
                     "[ButtonsHintergrundfarbe]  TEXT,\r\n" +
                     "[ButtonsSchriftfarbe]  TEXT,\r\n" +
                     "[ButtonsNichtAbrunden]  BOOLEAN,\r\n" +
                     "[GruppenHintergrundfarbe]  TEXT,\r\n" +
                     "[GruppenSchriftfarbe]  TEXT,\r\n" +
                     "[GruppenSchriftformat]  TEXT,\r\n" +
                     "[GruppenSchriftgroesse]  INT32,\r\n" +
                     "[GruppenButtonsSichtbarAmAnfang]  BOOLEAN,\r\n" +
                     "[GruppenButtonsSichtbarAmEnde]  BOOLEAN,\r\n" +
                     "[ButtonfelderHintergrundfarbe]  TEXT,\r\n" +
                     "[ButtonfelderAktiviertfarbe]  TEXT,\r\n" +
                     "[ButtonfelderSchriftfarbe]  TEXT,\r\n" +
                     "[ButtonfelderHoehe]  INT32,\r\n" +
                     "[PlatzhaltertexteAusblenden]  BOOLEAN,\r\n" +
                     "[UeberschriftenDivisor]  INT32\r\n" +
                     ")";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            // The Id index name is a literal string, not built from strTabellenName.
            strSql = "CREATE INDEX [(UDVFormulare)(Id)] ON [UDVFormulare] ( [Id] )";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Anlage der Tabelle für die Formular-Werte
        /// </summary>
        /// <returns></returns>
        private bool TabelleUDVFormularWerteErzeugen()
        {
            string strSql;

            // UDVFormularWerte, UDVFormularWerteUngespeichert and UDVFormularErfassteObjekte are
            // created with the same six columns.
            string strTabellenName = "UDVFormularWerte";
            strSql = $"DROP TABLE IF EXISTS [{strTabellenName}] ";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            // Each value row is keyed by TabellenId, ObjektId and FeldName. DatumUndUhrzeit is
            // stored as TEXT.
            strSql = "\r\n" +
                     "CREATE TABLE [UDVFormularWerte]\r\n" +
                     "(\r\n" +
                     "[Id]  INT32 ,\r\n" +
                     "[TabellenId]  TEXT ,\r\n" +
                     "[ObjektId]  TEXT ,\r\n" +
                     "[FeldName]  TEXT ,\r\n" +
                     "[FeldWert]  TEXT ,\r\n" +
                     "[DatumUndUhrzeit]  TEXT\r\n" +
                     ")";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            strSql = $"CREATE INDEX [(UDVFormularWerte)(Id)] ON [UDVFormularWerte] ( [Id] )";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Anlage der Tabelle für die ungespeicherten Formular-Werte für den Modus "Speichern und Upload" in MoRe mobile
        /// </summary>
        /// <returns></returns>
        private bool TabelleUDVFormularWerteUngespeichertErzeugen()
        {
            string strSql;

            // The layout is the same as UDVFormularWerte, held in a separate table for values that
            // have not been saved.
            string strTabellenName = "UDVFormularWerteUngespeichert";
            strSql = $"DROP TABLE IF EXISTS [{strTabellenName}] ";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            // The table name here is written literally and must match strTabellenName for the DROP
            // above to remove it.
            strSql = "\r\n" +
                     "CREATE TABLE [UDVFormularWerteUngespeichert]\r\n" +
                     "(\r\n" +
                     "[Id]  INT32 ,\r\n" +
                     "[TabellenId]  TEXT ,\r\n" +
                     "[ObjektId]  TEXT ,\r\n" +
                     "[FeldName]  TEXT ,\r\n" +
                     "[FeldWert]  TEXT ,\r\n" +
                     "[DatumUndUhrzeit]  TEXT\r\n" +
                     ")";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            strSql = $"CREATE INDEX [(UDVFormularWerteUngespeichert)(Id)] ON [UDVFormularWerteUngespeichert] ( [Id] )";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Anlage der Tabelle für die Formular-Erfassten-Objekte
        /// </summary>
        /// <returns></returns>
        private bool TabelleUDVFormularErfassteObjekteErzeugen()
        {
            string strSql;

            // This table uses the same six-column layout as the two form value tables.
            string strTabellenName = "UDVFormularErfassteObjekte";
            strSql = $"DROP TABLE IF EXISTS [{strTabellenName}] ";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            // The columns are Id, TabellenId, ObjektId, FeldName, FeldWert and DatumUndUhrzeit.
            strSql = "\r\n" +
                     "CREATE TABLE [UDVFormularErfassteObjekte]\r\n" +
                     "(\r\n" +
                     "[Id]  INT32 ,\r\n" +
                     "[TabellenId]  TEXT ,\r\n" +
                     "[ObjektId]  TEXT ,\r\n" +
                     "[FeldName]  TEXT ,\r\n" +
                     "[FeldWert]  TEXT ,\r\n" +
                     "[DatumUndUhrzeit]  TEXT\r\n" +
                     ")";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            strSql = $"CREATE INDEX [(UDVFormularErfassteObjekte)(Id)] ON [UDVFormularErfassteObjekte] ( [Id] )";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Anlage der Tabelle für freigegebene Upload-Daten
        /// </summary>
        /// <returns></returns>
        private bool TabelleUDVFreigegebeneUploadDatenErzeugen()
        {
            string strSql;

            // This table only holds Id, TabellenId and ObjektId, one row per released object.
            string strTabellenName = "UDVFreigegebeneUploadDaten";
            strSql = $"DROP TABLE IF EXISTS [{strTabellenName}] ";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            // There are no value columns; a row only names a table and an object.
            strSql = "\r\n" +
                     "CREATE TABLE [UDVFreigegebeneUploadDaten]\r\n" +
                     "( [Id]  INT32 ,\r\n" +
                     "[TabellenId]  TEXT ,\r\n" +
                     "[ObjektId]  TEXT\r\n" +
                     ")";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            strSql = $"CREATE INDEX [(UDVFreigegebeneUploadDaten)(Id)] ON [UDVFreigegebeneUploadDaten] ( [Id] )";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Anlage der Tabelle für die ObjektDaten
        /// </summary>
        /// <returns></returns>
        private bool TabelleUDVDatenErzeugen()
        {
            string strSql;

            // Object data is stored as one row per field: ObjektTyp, ObjektId, FeldName and
            // FeldWert.
            string strTabellenName = "UDVDaten";
            strSql = $"DROP TABLE IF EXISTS [{strTabellenName}] ";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            // FeldWert is TEXT, so every value is stored as a string whatever its type.
            strSql = "\r\n" +
                     "CREATE TABLE [UDVDaten]\r\n" +
                     "( [Id]  INT32 ,\r\n" +
                     "[ObjektTyp]  TEXT ,\r\n" +
                     "[ObjektId]  TEXT ,\r\n" +
                     "[FeldName]  TEXT ,\r\n" +
                     "[FeldWert]  TEXT )";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            strSql = $"CREATE INDEX [(UDVDaten)(Id)] ON [UDVDaten] ( [Id] )";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Anlage der Tabelle für die ExterneDateien
        /// </summary>
        /// <returns></returns>
        private bool TabelleExterneDateienErzeugen()
        {
            string strSql;

            // File references use the same keys as UDVDaten, with DateiPfad in place of FeldWert.
            string strTabellenName = "ExterneDateien";
            strSql = $"DROP TABLE IF EXISTS [{strTabellenName}] ";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            // DateiPfad is plain TEXT; the table itself does no check on the path.
            strSql = $"\r\nCREATE TABLE [{strTabellenName}]\r\n" +
                     "( [Id]  INT32 ,\r\n" +
                     "[ObjektTyp]  TEXT ,\r\n" +
                     "[ObjektId]  TEXT ,\r\n" +
                     "[FeldName]  TEXT ,\r\n" +
                     "[DateiPfad]  TEXT )";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            strSql = $"CREATE INDEX [({strTabellenName})(Id)] ON [{strTabellenName}] ( [Id] )";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Anlage der Tabelle für die Objektlisten aller Formulare
        /// </summary>
        /// <returns></returns>
        private bool TabelleUDVObjekteErzeugen()
        {
            string strSql;

            // This table is the shared object list. It has the ObjektName and Benutzer columns,
            // which the per-hierarchy tables below do not have.
            string strTabellenName = "UDVObjekte";
            strSql = $"DROP TABLE IF EXISTS [{strTabellenName}] ";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            // The last column, Farbe, has no trailing comma, which keeps the column list valid.
            strSql = $"\r\nCREATE TABLE [UDVObjekte]\r\n" +
                     "( [Id]  INT32,\r\n" +
                     "[ObjektTyp] TEXT,\r\n" +
                     "[ObjektId]  TEXT,\r\n" +
                     "[ObjektName]  TEXT,\r\n" +
                     "[ObjektNummer]  TEXT,\r\n" +
                     "[Textzusatz]  TEXT,\r\n" +
                     "[ObjektBezeichner]  TEXT,\r\n" +
                     "[Filter]  TEXT,\r\n" +
                     "[NFCId]  TEXT,\r\n" +
                     "[OP1]  TEXT,\r\n" +
                     "[OP2]  TEXT,\r\n" +
                     "[MultiformularIds]  TEXT,\r\n" +
                     "[Benutzer]  TEXT,\r\n" +
                     "[Farbe]  TEXT\r\n" +
                     ")";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            strSql = $"CREATE INDEX [(UDVObjekte)(Id)] ON [UDVObjekte] ( [Id] )";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Anlage einer Tabelle für eine spezielle Objekt-Hierarchie auf Basis von Klasse UDVObjektHierarchie
        /// </summary>
        /// <param name="oh"></param>
        /// <returns></returns>
        private bool TabelleUDVObjektHierarchienErzeugen(UDVObjektHierarchie oh)
        {
            string strSql;

            // The table name comes from oh.m_TabellenName as it stands. An existing table with
            // that name is dropped first.
            strSql = $"DROP TABLE IF EXISTS [{oh.m_TabellenName}] ";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            // Each entry in oh.m_FeldNamen becomes a TEXT column with a trailing comma and line
            // break. For example, ["A","B"] gives "[A]  TEXT,\r\n[B]  TEXT,\r\n".
            string strSpalten = "";
            // An empty m_FeldNamen adds no columns, and the table then has only the fixed columns.
            for (int i = 0; i < oh.m_FeldNamen.Length; i++)
            {
                strSpalten += $"[{oh.m_FeldNamen[i]}]  TEXT,\r\n";
            }

            // The dynamic columns go between ObjektId and ObjektNummer. Their trailing commas are
            // needed because fixed columns always follow them.
            strSql = $"\r\nCREATE TABLE [{oh.m_TabellenName}]\r\n" +
                     "( [Id]  INT32,\r\n" +
                     "[ObjektTyp] TEXT,\r\n" +
                     "[ObjektId]  TEXT,\r\n" +
                     $"{strSpalten}" +
                     "[ObjektNummer]  TEXT,\r\n" +
                     "[Textzusatz]  TEXT,\r\n" +
                     "[ObjektBezeichner]  TEXT,\r\n" +
                     "[Filter]  TEXT,\r\n" +
                     "[NFCId]  TEXT,\r\n" +
                     "[OP1]  TEXT,\r\n" +
                     "[OP2]  TEXT,\r\n" +
                     "[MultiformularIds]  TEXT,\r\n" +
                     "[Farbe]  TEXT\r\n" +
                     ")";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            // The index name is built from the same table name, giving [(Name)(Id)].
            strSql = $"CREATE INDEX [({oh.m_TabellenName})(Id)] ON [{oh.m_TabellenName}] ( [Id] )";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Anlage der Tabelle für die Parameter
        /// </summary>
        /// <returns></returns>
        private bool TabelleUDVParameterErzeugen()
        {
            string strSql;

            // The parameter table has no Id column. It is a name and value store with a
            // description.
            string strTabellenName = "UDVParameter";
            strSql = $"DROP TABLE IF EXISTS [{strTabellenName}] ";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            // This table has three TEXT columns: ParameterName, ParameterWert and
            // ParameterBeschreibung.
            strSql = $"\r\n" +
                    $"CREATE TABLE [UDVParameter]\r\n" +
                    $"(\r\n" +
                    $"[ParameterName] TEXT ,\r\n" +
                    $"[ParameterWert]  TEXT ,\r\n" +
                    $"[ParameterBeschreibung]  TEXT )";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            // The index is on ParameterName instead of Id, because this table has no Id column.
            strSql = $"CREATE INDEX [(UDVParameter)(ParameterName)] ON [UDVParameter] ( [ParameterName] )";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Anlage der Tabelle für die app-Benutzer
        /// </summary>
        /// <returns></returns>
        private bool TabelleUDVBenutzerErzeugen()
        {
            string strSql;

            // The columns match the fields that AppBenutzerHolen fills on each AppBenutzer: name,
            // password, Textzusatz, expiry, the two flags, hidden apps and the date of the last
            // password change.
            string strTabellenName = "UDVBenutzer";
            strSql = $"DROP TABLE IF EXISTS [{strTabellenName}] ";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            // Ablaufdatum and PasswortAenderungDatum are TEXT, in line with the formatted text
            // values read in AppBenutzerHolen.
            strSql = $"\r\n" +
                     $"CREATE TABLE [{strTabellenName}]\r\n" +
                     $"( [Id]  INT32 ,\r\n" +
                     $"[BenutzerName]  TEXT ,\r\n" +
                     $"[Passwort]  TEXT ,\r\n" +
                     $"[Textzusatz]  TEXT,\r\n" +
                     $"[Ablaufdatum]  TEXT,\r\n" +
                     $"[SpeichernUndUpload]  BOOLEAN,\r\n" +
                     $"[AbgleichImHintergrund]  BOOLEAN,\r\n" +
                     $"[AppAusblenden]  TEXT,\r\n" +
                     $"[PasswortAenderungDatum]  TEXT\r\n" +
                     $")\r\n";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            strSql = $"CREATE INDEX [({strTabellenName})(Id)] ON [{strTabellenName}] ( [Id] )";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Anlage der Tabelle für die App-Gruppen-Konfiguration
        /// </summary>
        /// <returns></returns>
        private bool TabelleAppGruppenKonfigurationErzeugen()
        {
            string strSql;

            // This table stores, for each BenutzerName, TabellenId and Gruppenname, whether the
            // group is hidden at start.
            string strTabellenName = "AppGruppenKonfiguration";
            strSql = $"DROP TABLE IF EXISTS [{strTabellenName}] ";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            // BeiStartAusblenden is the only BOOLEAN column and comes last, so it has no trailing
            // comma.
            strSql = $"\r\nCREATE TABLE [{strTabellenName}]\r\n" +
                     "( [Id]  INT32 ,\r\n" +
                     "[BenutzerName]  TEXT ,\r\n" +
                     "[TabellenId]  TEXT ,\r\n" +
                     "[Gruppenname]  TEXT ,\r\n" +
                     "[BeiStartAusblenden]  BOOLEAN\r\n" +
                     ")\r\n";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            strSql = $"CREATE INDEX [({strTabellenName})(Id)] ON [{strTabellenName}] ( [Id] )";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Anlage der Tabelle für Zwischenstand von Uploads
        /// </summary>
        /// <returns></returns>
        private bool TabelleUploadsErzeugen()
        {
            string strSql;

            // Upload progress is kept as one row per file, holding name, path, Status text and
            // Bemerkung.
            string strTabellenName = "Uploads";
            strSql = $"DROP TABLE IF EXISTS [{strTabellenName}] ";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            // Status is free TEXT; the table puts no rule on which values it may hold.
            strSql = $"\r\nCREATE TABLE [Uploads]\r\n" +
                     $"( [Id]  INT32 ,\r\n" +
                     $"[DateiName]  TEXT ,\r\n" +
                     $"[DateiPfad]  TEXT ,\r\n" +
                     $"[Status]  TEXT ,\r\n" +
                     $"[Bemerkung]  TEXT)";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }

            // This is the last creator called by TabellenAnlegen. Its index completes the set of
            // tables.
            strSql = $"CREATE INDEX [(Uploads)(Id)] ON [Uploads] ( [Id] )";
            if (!SQLAusfuehren(strSql))
            {
                return false;
            }
            return true;
        }
    }
}
