/*
 * Reads the import's configuration and checks the state of the target table for the Excel import,
 * using two database connections. The parameter connection on the main form supplies the value
 * replacements and the history settings, while m_ZielDB answers questions about existing IDs and
 * records. The two configuration readers fill instance fields (the m_DokuErsetzungen list and the
 * m_Hist columns) and report success as bool. Each method that sends a query closes that
 * connection's Reader on every return path after the query. HoleMaximaleID returns -1 for a failed
 * query instead.
 */
using System;
using SYVELIO;
using syneVo;
using DevExpress.XtraEditors;

namespace MelreLix {
    /// <summary>
    /// Klasse ermöglicht das Importieren von Daten aus einer Exceldatei.
    ///
    /// Einsatzzweck: Diese Klasse ermöglicht das Importieren von Daten aus einer Exceldatei.
    /// Sie bietet Methoden für den Import der Daten des gesamten Arbeitsblatts der betreffenden Excel-Datei.
    /// Die Daten können in eine angegebene Zieltabelle der angegebenen Datenbank importiert werden.
    /// </summary>
    public partial class ExcelImport {

        /// <summary>
        /// Funktion ermittelt die Dokumentationsersetzung aus der angegebenen Datenbank und speichert die Dokumentationsersetzung in der entsprechenden Variablen (OHNE die allgemeinen Platzhalter (wie ^Datumformat...) zu ersetzen).
        /// </summary>
        private bool HoleDokuErsetzungen() {
            // Label used only in the error message for an empty column name, to point the user at
            // the general parameter entry that holds the faulty replacement SQL.
            string SQLNameDokuErsetzungen = "Doku Ersetzungen SQL";
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "  ------\t-------------------------------------");
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "  START:\t-- ERMITTELN DER DOKUERSETZUNGEN --");

            // Target table and user are required because their values are substituted into the SQL
            // below. Names made only of spaces count as missing.
            if (string.IsNullOrEmpty(m_ZielTabelle.Trim()) || string.IsNullOrEmpty(m_ZielBenutzer.Trim())) {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, "      \t   Ungueltiger Tabellenname! Dokuersetzungen ermitteln fehlgeschlagen!");
                return false;
            }

            if (string.IsNullOrEmpty(m_DokuErsetzungenSQL.Trim())) {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, "      \t   Kein SQL angegeben! Dokuersetzungen ermitteln fehlgeschlagen!");
                return false;
            }

            // Placeholders are replaced in the field itself, so afterwards m_DokuErsetzungenSQL
            // holds the resolved query, and the logged SQL shows exactly what was sent.
            // string.Replace is case-sensitive, so "^zieltabelle" would stay untouched. Example:
            // "WHERE Import = '^Importname'" with m_AllgemeinerParameter "Kunden" becomes "WHERE
            // Import = 'Kunden'".
            m_DokuErsetzungenSQL = m_DokuErsetzungenSQL.Replace("^Zielbenutzer", m_ZielBenutzer);
            m_DokuErsetzungenSQL = m_DokuErsetzungenSQL.Replace("^Zieltabelle", m_ZielTabelle);
            m_DokuErsetzungenSQL = m_DokuErsetzungenSQL.Replace("^Importname", m_AllgemeinerParameter);
            // The query runs on the parameter database (m_FormHaupt.m_DBPara), not on m_ZielDB,
            // and leaves its Reader open for the loop below.
            if (!m_FormHaupt.m_DBPara.SQLAbfrage(m_DokuErsetzungenSQL)) {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, "      \t   SQL zum Ermitteln der Dokuersetzungen fehlerhaft! SQL:\r\n\r\n" + m_DokuErsetzungenSQL + "\r\n");
                m_FormHaupt.m_DBPara.Reader.Close();
                return false;
            }

            // An empty result is not an error here: no replacements apply, m_DokuErsetzungen stays
            // as it is, and the method returns true.
            if (!m_FormHaupt.m_DBPara.Reader.HasRows) {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "        \t   SQL liefert keine Werte zurueck! SQL:\r\n\r\n" + m_DokuErsetzungenSQL + "\r\n");
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "  ENDE: \t-- ERMITTELN DER DOKUERSETZUNGEN --");
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "  ------\t-------------------------------------");

                m_FormHaupt.m_DBPara.Reader.Close();
                return true;
            }

            // These flags record which required columns the result carries. They are set from the
            // column names while reading the first row, and once all four are found the name scan
            // is skipped for later rows.
            bool SpalteExcelSpalte = false;
            bool SpalteExcelWertEin = false;
            bool SpalteExcelWertAus = false;
            bool SpalteKomplettesFeld = false;
            bool SpaltenNamenVollstaendigAngegeben = false;
            while (m_FormHaupt.m_DBPara.Reader.Read()) {
                if (SpaltenNamenVollstaendigAngegeben == false) {
                    for (int j = 0; j < m_FormHaupt.m_DBPara.Reader.FieldCount; j++) {
                        if (m_FormHaupt.m_DBPara.Reader.GetName(j) == "ExcelSpalte") {
                            SpalteExcelSpalte = true;
                        } else if (m_FormHaupt.m_DBPara.Reader.GetName(j) == "ExcelWertEin") {
                            SpalteExcelWertEin = true;
                        } else if (m_FormHaupt.m_DBPara.Reader.GetName(j) == "ExcelWertAus") {
                            SpalteExcelWertAus = true;
                        } else if (m_FormHaupt.m_DBPara.Reader.GetName(j) == "KomplettesFeld") {
                            SpalteKomplettesFeld = true;
                        }
                    }
                }

                // All rows of one result share the same columns, so if the first row lacks a
                // required column, no later row can supply it and the else branch fails at once.
                // Example: a result with only ExcelSpalte and ExcelWertEin logs ExcelWertAus and
                // KomplettesFeld as missing.
                if (SpalteExcelSpalte && SpalteExcelWertEin && SpalteExcelWertAus && SpalteKomplettesFeld) {
                    SpaltenNamenVollstaendigAngegeben = true;

                    string ExcelSpalte = m_FormHaupt.m_DBPara.Reader["ExcelSpalte"].ToString().Trim();
                    string ExcelWertEin = m_FormHaupt.m_DBPara.Reader["ExcelWertEin"].ToString().Trim();
                    string ExcelWertAus = m_FormHaupt.m_DBPara.Reader["ExcelWertAus"].ToString().Trim();
                    string KomplettesFeld = m_FormHaupt.m_DBPara.Reader["KomplettesFeld"].ToString().Trim();

                    bool KomplettesFeldBool = false;
                    // The comparison ignores case and surrounding spaces: "1", "ja" and "True"
                    // give true, while empty, "0", "nein" or any other text give false.
                    if (KomplettesFeld.Trim().ToUpper() == "1" || KomplettesFeld.Trim().ToUpper() == "JA" || KomplettesFeld.Trim().ToUpper() == "TRUE") {
                        KomplettesFeldBool = true;
                    }

                    // Only the Excel column name is mandatory; empty ExcelWertEin or ExcelWertAus
                    // values are accepted as they are. A bad row ends the method, but entries
                    // added from earlier rows remain in m_DokuErsetzungen.
                    if (string.IsNullOrEmpty(ExcelSpalte)) {
                        m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t   Die Dokuersetzungen sind fehlerhaft! Der Excel Spaltenname kann nicht leer sein! Bitte prüfen Sie den allgemeinen Parameter:\t" + m_AllgemeinerParameter + " > " + SQLNameDokuErsetzungen));
                        m_FormHaupt.m_DBPara.Reader.Close();
                        return false;
                    }

                    DokuErsetzung neueDokuErsetzung = new DokuErsetzung(ExcelSpalte, ExcelWertEin, ExcelWertAus, KomplettesFeldBool);
                    // Rows are appended in result order without a duplicate check, and entries
                    // already in the list are kept.
                    this.m_DokuErsetzungen.Add(neueDokuErsetzung);
                } else {
                    string fehlend = "";
                    if (!SpalteExcelSpalte) {
                        fehlend += "ExcelSpalte\r\n";
                    }
                    if (!SpalteExcelWertEin) {
                        fehlend += "ExcelWertEin\r\n";
                    }
                    if (!SpalteExcelWertAus) {
                        fehlend += "ExcelWertAus\r\n";
                    }
                    if (!SpalteKomplettesFeld) {
                        fehlend += "KomplettesFeld\r\n";
                    }
                    m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, "      \t   Einige Spalten fehlen im SQL! Fehlende Spalten:\r\n\r\n" + fehlend + "\r\n");
                    m_FormHaupt.m_DBPara.Reader.Close();
                    return false;
                }
                ;
            }
            m_FormHaupt.m_DBPara.Reader.Close();

            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "  ENDE: \t-- ERMITTELN DER DOKUERSETZUNGEN --");
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "  ------\t-------------------------------------");

            return true;
        }


        /// <summary>
        /// Funktion ermittelt die Historisierungskonfiguration aus der angegebenen Datenbank und speichert die Konfiguration in der entsprechenden Variablen.
        /// </summary>
        private bool HoleHistoriekonfiguration() {
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "  ------\t------------------------------------------------");
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "  START:\t-- ERMITTELN DER HISTORISIERUNGSKONFIGURATION --");

            // History is optional. If the history table, user or SQL is blank, the method returns
            // true without a query and leaves the m_Hist columns untouched.
            if (string.IsNullOrEmpty(m_HistorieTabelle.Trim()) || string.IsNullOrEmpty(m_HistorieBenutzer.Trim()) || string.IsNullOrEmpty(m_HistorieSQL.Trim())) {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "        \t   Keine Historisierung angegeben.");
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "  ENDE: \t-- ERMITTELN DER HISTORISIERUNGSKONFIGURATION --");
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "  ------\t------------------------------------------------");
                return true;
            }

            if (string.IsNullOrEmpty(m_HistorieSQL.Trim())) {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, "      \t   Kein SQL angegeben! Historisierungskonfiguration ermitteln fehlgeschlagen!");
                return false;
            }

            // Only ^Importname is substituted in this query, again in the field itself.
            m_HistorieSQL = m_HistorieSQL.Replace("^Importname", m_AllgemeinerParameter);
            if (!m_FormHaupt.m_DBPara.SQLAbfrage(m_HistorieSQL)) {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, "      \t   SQL zum Ermitteln der Historisierungskonfiguration fehlerhaft! SQL:\r\n\r\n" + m_HistorieSQL + "\r\n");
                m_FormHaupt.m_DBPara.Reader.Close();
                return false;
            }

            // Unlike the replacement query, an empty result counts as a failure here, since the
            // required history columns could not be configured.
            if (!m_FormHaupt.m_DBPara.Reader.HasRows) {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, "      \t   SQL liefert keine Werte zurueck! SQL:\r\n\r\n" + m_HistorieSQL + "\r\n");
                m_FormHaupt.m_DBPara.Reader.Close();
                return false;
            }

            // Column detection works as in HoleDokuErsetzungen, with Historiespaltenname,
            // Historiespaltentyp, Historiespaltenlaenge and Feld as the required columns.
            bool SpalteHiPaName = false;
            bool SpalteHiPaTyp = false;
            bool SpalteHiPaLaenge = false;
            bool SpalteFeld = false;
            bool SpaltenNamenVollstaendigAngegeben = false;
            // Each row configures one history role. The first row that fails a check ends the
            // method, and m_Hist fields set by earlier rows stay assigned.
            while (m_FormHaupt.m_DBPara.Reader.Read()) {
                if (SpaltenNamenVollstaendigAngegeben == false) {
                    for (int j = 0; j < m_FormHaupt.m_DBPara.Reader.FieldCount; j++) {
                        if (m_FormHaupt.m_DBPara.Reader.GetName(j) == "Historiespaltenname") {
                            SpalteHiPaName = true;
                        } else if (m_FormHaupt.m_DBPara.Reader.GetName(j) == "Historiespaltentyp") {
                            SpalteHiPaTyp = true;
                        } else if (m_FormHaupt.m_DBPara.Reader.GetName(j) == "Historiespaltenlaenge") {
                            SpalteHiPaLaenge = true;
                        } else if (m_FormHaupt.m_DBPara.Reader.GetName(j) == "Feld") {
                            SpalteFeld = true;
                        }
                    }
                }

                if (SpalteHiPaName && SpalteHiPaTyp && SpalteHiPaLaenge && SpalteFeld) {
                    SpaltenNamenVollstaendigAngegeben = true;

                    string Historiespaltenname = m_FormHaupt.m_DBPara.Reader["Historiespaltenname"].ToString().Trim();
                    string Historiespaltentyp = m_FormHaupt.m_DBPara.Reader["Historiespaltentyp"].ToString().Trim();
                    string Historiespaltenlaenge = m_FormHaupt.m_DBPara.Reader["Historiespaltenlaenge"].ToString().Trim();
                    string Feld = m_FormHaupt.m_DBPara.Reader["Feld"].ToString().Trim();

                    // The checks run in the order Feld, column name, column type, so a row missing
                    // several values reports only the first of them.
                    if (string.IsNullOrEmpty(Feld)) {
                        m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t   Die Historisierungskonfiguration ist fehlerhaft! Der Feldname kann nicht leer sein! Bitte pruefen Sie die Historisierungskonfiguration!"));
                        m_FormHaupt.m_DBPara.Reader.Close();
                        return false;
                    }
                    if (string.IsNullOrEmpty(Historiespaltenname)) {
                        m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, string.Format("        \t   Die Historisierungskonfiguration ist fehlerhaft! Der Spaltenname kann nicht leer sein! Bitte pruefen Sie die Historisierungskonfiguration!"));
                        m_FormHaupt.m_DBPara.Reader.Close();
                        return false;
                    }
                    if (string.IsNullOrEmpty(Historiespaltentyp)) {
                        m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t   Die Historisierungskonfiguration ist fehlerhaft! Der Spaltentyp kann nicht leer sein! Bitte pruefen Sie die Historisierungskonfiguration!"));
                        m_FormHaupt.m_DBPara.Reader.Close();
                        return false;
                    }

                    // German and English keywords are both accepted after trimming and
                    // upper-casing. For example, " datum " maps to Date and "Zeit" maps to
                    // Datetime. Any other keyword fails the whole configuration.
                    ImportSpaltenTyp SpaltenTyp;
                    if (Historiespaltentyp.ToUpper().Trim() == "STRING" || Historiespaltentyp.ToUpper().Trim() == "TEXT") {
                        SpaltenTyp = ImportSpaltenTyp.String;
                    } else if (Historiespaltentyp.ToUpper().Trim() == "NUMBER" || Historiespaltentyp.ToUpper().Trim() == "NUMMER") {
                        SpaltenTyp = ImportSpaltenTyp.Number;
                    } else if (Historiespaltentyp.ToUpper().Trim() == "DATE" || Historiespaltentyp.ToUpper().Trim() == "DATUM") {
                        SpaltenTyp = ImportSpaltenTyp.Date;
                    } else if (Historiespaltentyp.ToUpper().Trim() == "DATETIME" || Historiespaltentyp.ToUpper().Trim() == "ZEIT") {
                        SpaltenTyp = ImportSpaltenTyp.Datetime;
                    } else {
                        SpaltenTyp = ImportSpaltenTyp.String;
                        m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t   Die Historisierungskonfiguration ist fehlerhaft! Der Zielspaltentyp muss den Wert String, Number oder Date entahlten! Bitte pruefen Sie die Historisierungskonfiguration!"));
                        m_FormHaupt.m_DBPara.Reader.Close();
                        return false;
                    }

                    // A blank length stays 0, and any negative result from IntAusString, including
                    // int.MinValue, is clamped to 0, so SpaltenLaenge is never negative. Example:
                    // a value that parses to -5 becomes 0, while "40" gives 40.
                    int SpaltenLaenge = 0;
                    if (!string.IsNullOrEmpty(Historiespaltenlaenge.Trim())) {
                        SpaltenLaenge = IntAusString(Historiespaltenlaenge.Trim());
                    }
                    if (SpaltenLaenge < 0) {
                        SpaltenLaenge = 0;
                    }

                    // Feld selects the role, and several aliases map to each role, for example
                    // "DATEI", "DATEINAME" and "EXCELDATEI". A later row with the same role
                    // overwrites the earlier column, and Feld values outside these lists are
                    // ignored without an error. Each role column is built with both trailing flags
                    // false.
                    if (Feld.ToUpper().Trim() == "ID" || Feld.ToUpper().Trim() == "ID_GUID" || Feld.ToUpper().Trim() == "IDGUID") {
                        this.m_HistId = new ImportSpalte(Feld, Historiespaltenname, SpaltenTyp, SpaltenLaenge, false, false);
                    } else if (Feld.ToUpper().Trim() == "IMPORT" || Feld.ToUpper().Trim() == "NAME" || Feld.ToUpper().Trim() == "IMPORTNAME") {
                        this.m_HistImport = new ImportSpalte(Feld, Historiespaltenname, SpaltenTyp, SpaltenLaenge, false, false);
                    } else if (Feld.ToUpper().Trim() == "DATEI" || Feld.ToUpper().Trim() == "DATEINAME" || Feld.ToUpper().Trim() == "EXCELDATEI") {
                        this.m_HistDatei = new ImportSpalte(Feld, Historiespaltenname, SpaltenTyp, SpaltenLaenge, false, false);
                    } else if (Feld.ToUpper().Trim() == "BENUTZER") {
                        this.m_HistBenutzer = new ImportSpalte(Feld, Historiespaltenname, SpaltenTyp, SpaltenLaenge, false, false);
                    } else if (Feld.ToUpper().Trim() == "TABELLE") {
                        this.m_HistTabelle = new ImportSpalte(Feld, Historiespaltenname, SpaltenTyp, SpaltenLaenge, false, false);
                    } else if (Feld.ToUpper().Trim() == "DATUM" || Feld.ToUpper().Trim() == "IMPORTDATUM") {
                        this.m_HistDatum = new ImportSpalte(Feld, Historiespaltenname, SpaltenTyp, SpaltenLaenge, false, false);
                    } else if (Feld.ToUpper().Trim() == "DURCHGEFUEHRT") {
                        this.m_HistDurchgefuehrt = new ImportSpalte(Feld, Historiespaltenname, SpaltenTyp, SpaltenLaenge, false, false);
                    } else if (Feld.ToUpper().Trim() == "STATUS") {
                        this.m_HistStatus = new ImportSpalte(Feld, Historiespaltenname, SpaltenTyp, SpaltenLaenge, false, false);
                    } else if (Feld.ToUpper().Trim() == "PROTOKOLL" || Feld.ToUpper().Trim() == "BEMERKUNG" || Feld.ToUpper().Trim() == "BEMERKUNGEN") {
                        this.m_HistProtokoll = new ImportSpalte(Feld, Historiespaltenname, SpaltenTyp, SpaltenLaenge, false, false);
                    }
                } else {
                    string fehlend = "";
                    if (!SpalteHiPaName) {
                        fehlend += "Historiespaltenname\r\n";
                    }
                    if (!SpalteHiPaTyp) {
                        fehlend += "Historiespaltentyp\r\n";
                    }
                    if (!SpalteHiPaLaenge) {
                        fehlend += "Historiespaltenlaenge\r\n";
                    }
                    if (!SpalteFeld) {
                        fehlend += "Feld\r\n";
                    }
                    m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, "      \t   Einige Spalten fehlen im SQL! Fehlende Spalten:\r\n\r\n" + fehlend + "\r\n");
                    m_FormHaupt.m_DBPara.Reader.Close();
                    return false;
                }
                ;
            }
            m_FormHaupt.m_DBPara.Reader.Close();


            // Eight roles are mandatory. The ID role is not part of this check, so the method can
            // return true while m_HistId is null.
            if (this.m_HistImport == null || this.m_HistDatei == null || this.m_HistBenutzer == null || this.m_HistTabelle == null || this.m_HistDatum == null
                || this.m_HistDurchgefuehrt == null || this.m_HistStatus == null || this.m_HistProtokoll == null) {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t   Die Historisierungskonfiguration ist fehlerhaft! Es wurden nicht alle benoetigten Spalten angegeben! Bitte pruefen Sie die Historisierungskonfiguration!"));
                return false;
            } ;

            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "  ENDE: \t-- ERMITTELN DER HISTORISIERUNGSKONFIGURATION --");
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "  ------\t------------------------------------------------");

            return true;
        }


        /// <summary>
        /// Funktion ermittelt die Maximale Wert der ID-Spalte in der angegebenen Zieltabelle.
        /// Der Wert -1 signalisiert einen Fehler beim Ausführen der Abfrage.
        /// </summary>
        private int HoleMaximaleID() {
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "  ------\t---------------------------");
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "  START:\t-- MAXIMALE ID ERMITTELN --");

            int MaxID = 0;

            // The maximum is read from the target database. User and table are double-quoted, so
            // they are matched as exact quoted identifiers, while m_IDSpalte is inserted without
            // quotes.
            string qMaxID = string.Format("SELECT MAX({0}) AS MAX_ID FROM \"{1}\".\"{2}\"", m_IDSpalte, m_ZielBenutzer, m_ZielTabelle);
            // -1 is used only for a failed query, so callers can tell it apart from the regular
            // results, which are 0 or the column's maximum.
            if (!m_ZielDB.SQLAbfrage(qMaxID)) {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, "      \t   Maximale ID ermitteln fehlgeschlagen! Neue Datensaetze koennen daher nicht eingefuegt werden! SQL:\r\n\r\n" + qMaxID + "\r\n");
                m_ZielDB.Reader.Close();
                return -1;
            }

            // The code maps a parse result of int.MinValue to 0, and if the reader returns no row,
            // MaxID keeps its start value 0. Example: IDs 3, 7 and 12 give 12.
            if (m_ZielDB.Reader.HasRows) {
                m_ZielDB.Reader.Read();
                MaxID = IntAusString(m_ZielDB.Reader["MAX_ID"].ToString());
                if (MaxID == int.MinValue) {
                    MaxID = 0;
                }
            }
            m_ZielDB.Reader.Close();

            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "  ENDE: \t-- MAXIMALE ID ERMITTELN --");
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Niedrig, "  ------\t---------------------------");

            return MaxID;

        }


        /// <summary>
        /// Funktion prüft, ob eine ID-Spalte in der Zieltabelle durch diese Schnittstelle erzeugt werden soll.
        /// Es wird true zurückgegeben, wenn eine neue Spalte erzeugt werden soll.
        /// </summary>
        private bool PruefeIDerzeugen() {
            // The ID column counts as supplied when any mapped column's trimmed database name
            // equals m_IDSpalte exactly, including case. An empty column list therefore yields
            // true. Example: with m_IDSpalte "ID", a column named "ID " gives false, while a
            // column named "id" gives true.
            foreach (ImportSpalte importSpalte in this.m_Spalten) {
                if (importSpalte.m_DBSpaltenName.Trim() == m_IDSpalte) {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Funktion prüft, ob ein angegebener datensatz schon in die angegebene Zieltabelle importiert wurde.
        /// Wird ein Datensatz gefunden, der den gleichen Wert in der Spalte der Bezeichnung hat wie der angegebene Wert, so wird true zurückgegeben.
        /// </summary>
        private bool DatensatzImZielVorhanden(string Bezeichnung) {
            // Single quotes are doubled so the value stays inside the SQL string literal, for
            // example a'b becomes a''b. A null Bezeichnung is searched as an empty string.
            string BezeichnungMaskiert = (Bezeichnung ?? "").Replace("'", "''");
            // TRIM on both sides ignores leading and trailing spaces in the stored value and in
            // the search value, so " Abc " matches "Abc". Beyond that, the database's own string
            // comparison decides.
            string strSQL = string.Format("SELECT 1 FROM \"{0}\".\"{1}\" WHERE TRIM(\"{0}\".\"{1}\".\"{2}\") = TRIM('{3}')", m_ZielBenutzer, m_ZielTabelle, m_BezeichnungSpalte, BezeichnungMaskiert);
            // A failed query is logged and reported as "present", so the caller skips the record
            // rather than importing a possible duplicate.
            if (!m_ZielDB.SQLAbfrage(strSQL)) {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, "      \t   Pruefen auf vorhandenen Datensatz fehlgeschlagen! SQL:\r\n\r\n" + strSQL + "\r\n");
                m_ZielDB.Reader.Close();
                return true;
            }
            // Any returned row means the value exists. Rows are not counted, so duplicates already
            // in the target change nothing.
            if (m_ZielDB.Reader.HasRows) {
                m_ZielDB.Reader.Close();
                return true;
            }

            m_ZielDB.Reader.Close();
            return false;
        }



    }

}
