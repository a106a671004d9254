/*
 * Loads four sets of import settings from the database: document templates, column mappings, value
 * replacements and validation checks. Each loader takes a configured SQL text, replaces the
 * ^Zielbenutzer, ^Zieltabelle and ^Importname placeholders with the target user, the target table
 * and the general parameter, and runs it through the shared m_FormHaupt.m_DBPara connection, whose
 * single Reader holds the result. The field names of the first row are checked against a fixed set
 * of required columns. If any are missing, the loader logs them and fails; otherwise each row is
 * parsed into an entry appended to m_DokuVorlagen, m_Spalten, m_Ersetzungen or m_Pruefungen. Every
 * exit after the query closes the shared Reader so the next query can use it, and each loader
 * reports success as a bool.
 */
namespace MelreLix
{
    public partial class ExcelImport
    {
        /// <summary>
        /// Reads the document import templates into m_DokuVorlagen. Returns false for a blank
        /// target table or user, blank SQL, a failing query, or a result that lacks any of the
        /// fifteen required columns. An empty result is not an error: it sets m_fgDokuImport to
        /// false and returns true, so the import goes on without documents. m_ZielTabelle,
        /// m_ZielBenutzer and m_DokuImportSQL must not be null, because Trim is called on them
        /// directly.
        /// </summary>
        private bool HoleDokuImportkonfiguration()
        {
            // Every log call in this file sits behind the same null check, so all log output is
            // skipped when no log is attached, while the loading itself runs the same way.
            if (this.m_Log != null)
            {
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t--------------------------------------------------");
            }
            if (this.m_Log != null)
            {
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  START:\t-- ERMITTELN DER DOKUMENTEN-IMPORTKONFIGURATION --");
            }
            // Target table and target user are both substituted into the SQL below, so either one
            // being empty or whitespace-only stops the method before any query runs.
            if (string.IsNullOrEmpty(this.m_ZielTabelle.Trim()) || string.IsNullOrEmpty(this.m_ZielBenutzer.Trim()))
            {
                if (this.m_Log != null)
                {
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t   Ungueltiger Tabellenname! Dokumenten-Importkonfiguration ermitteln fehlgeschlagen!");
                }
                return false;
            }
            // A blank SQL text means nothing can be queried, so this is treated as a configuration
            // error and reported as failure.
            if (string.IsNullOrEmpty(this.m_DokuImportSQL.Trim()))
            {
                if (this.m_Log != null)
                {
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t   Kein SQL angegeben! Dokumenten-Importkonfiguration ermitteln fehlgeschlagen!");
                }
                return false;
            }

            // The placeholders are replaced by plain text substitution and the result overwrites
            // m_DokuImportSQL, so the substituted text stays in the field after this call. For
            // example, "WHERE tab = '^Zieltabelle'" with m_ZielTabelle "KUNDEN" becomes "WHERE tab
            // = 'KUNDEN'". The values are inserted exactly as they are, without added quoting.
            this.m_DokuImportSQL = this.m_DokuImportSQL.Replace("^Zielbenutzer", this.m_ZielBenutzer);
            this.m_DokuImportSQL = this.m_DokuImportSQL.Replace("^Zieltabelle", this.m_ZielTabelle);
            this.m_DokuImportSQL = this.m_DokuImportSQL.Replace("^Importname", this.m_AllgemeinerParameter);

            // SQLAbfrage runs the query and leaves its result in the shared Reader. A false result
            // means the statement failed, and the full SQL after substitution is logged so the
            // faulty text can be found.
            if (!this.m_FormHaupt.m_DBPara.SQLAbfrage(this.m_DokuImportSQL))
            {
                if (this.m_Log != null)
                {
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t   SQL zum Ermitteln der Dokumenten-Importkonfiguration fehlerhaft! SQL:\r\n\r\n" + this.m_DokuImportSQL + "\r\n");
                }

                // The shared Reader is closed on this and every later exit so that following
                // queries on m_DBPara start from a closed reader.
                this.m_FormHaupt.m_DBPara.Reader.Close();
                return false;
            }
            // A result with no rows means no document templates are configured. Document import is
            // switched off through m_fgDokuImport and the method still reports success, unlike the
            // column loader, which fails on an empty result.
            if (!this.m_FormHaupt.m_DBPara.Reader.HasRows)
            {
                if (this.m_Log != null)
                {
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t   SQL liefert keine Werte zurueck! SQL:\r\n\r\n" + this.m_DokuImportSQL + "\r\n");
                }

                this.m_fgDokuImport = false;

                this.m_FormHaupt.m_DBPara.Reader.Close();
                return true;
            }

            // One flag per required result column. They are set while scanning the field names,
            // and fgColumnsChecked ends that scan once a row has passed the check.
            bool fgCheckUDVTabId = false;
            bool fgCheckUDVBezeichnerPfad = false;
            bool fgCheckImportAktiv = false;
            bool fgCheckExcelspalteDateiname = false;
            bool fgCheckDateiPraefix = false;
            bool fgCheckOrdner = false;
            bool fgCheckBezeichnung = false;
            bool fgCheckErstelltAm = false;
            bool fgCheckErfasstAm = false;
            bool fgCheckErfasstVon = false;
            bool fgCheckBemerkung = false;
            bool fgCheckUDVVerweis = false;
            bool fgCheckUDVSchluesselFeld = false;
            bool fgCheckUDVSchluesselWert = false;
            bool fgCheckObjektBezeichner = false;
            bool fgColumnsChecked = false;

            while (this.m_FormHaupt.m_DBPara.Reader.Read())
            {
                // Field names are the same for every row, so in practice the scan runs only on the
                // first row: either that row passes and the flag stops further scans, or it fails
                // and the method returns. Names must match exactly, including letter case, because
                // plain string equality is used; extra columns are ignored.
                if (!fgColumnsChecked)
                {
                    for (int i = 0; i < this.m_FormHaupt.m_DBPara.Reader.FieldCount; i++)
                    {
                        if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "UDVTabId")
                        {
                            fgCheckUDVTabId = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "UDVBezeichnerPfad")
                        {
                            fgCheckUDVBezeichnerPfad = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "ImportAktiv")
                        {
                            fgCheckImportAktiv = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "ExcelspalteDateiname")
                        {
                            fgCheckExcelspalteDateiname = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "DateiPraefix")
                        {
                            fgCheckDateiPraefix = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "Ordner")
                        {
                            fgCheckOrdner = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "Bezeichnung")
                        {
                            fgCheckBezeichnung = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "ErstelltAm")
                        {
                            fgCheckErstelltAm = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "ErfasstAm")
                        {
                            fgCheckErfasstAm = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "ErfasstVon")
                        {
                            fgCheckErfasstVon = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "Bemerkung")
                        {
                            fgCheckBemerkung = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "UDVVerweis")
                        {
                            fgCheckUDVVerweis = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "UDVSchluesselFeld")
                        {
                            fgCheckUDVSchluesselFeld = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "UDVSchluesselWert")
                        {
                            fgCheckUDVSchluesselWert = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "ObjektBezeichner")
                        {
                            fgCheckObjektBezeichner = true;
                        }
                    }
                }
                // If the first row lacks any required column, the else branch fails the whole
                // load, so a result yields templates from its rows or none at all. Once the first
                // row passes, this test stays true for every remaining row.
                if (fgCheckUDVTabId && fgCheckUDVBezeichnerPfad && fgCheckImportAktiv && fgCheckExcelspalteDateiname && fgCheckDateiPraefix && fgCheckOrdner && fgCheckBezeichnung && fgCheckErstelltAm && fgCheckErfasstAm && fgCheckErfasstVon && fgCheckBemerkung && fgCheckUDVVerweis && fgCheckUDVSchluesselFeld && fgCheckUDVSchluesselWert && fgCheckObjektBezeichner)
                {
                    fgColumnsChecked = true;
                    // Each value goes through ToString and Trim. A database NULL arrives as
                    // DBNull, whose ToString is an empty string, so null fields become empty
                    // strings here instead of causing an error.
                    string sUDVTabId = this.m_FormHaupt.m_DBPara.Reader["UDVTabId"].ToString().Trim();
                    string sUDVBezeichnerPfad = this.m_FormHaupt.m_DBPara.Reader["UDVBezeichnerPfad"].ToString().Trim();
                    string sImportAktiv = this.m_FormHaupt.m_DBPara.Reader["ImportAktiv"].ToString().Trim();
                    string sExcelspalteDateiname = this.m_FormHaupt.m_DBPara.Reader["ExcelspalteDateiname"].ToString().Trim();
                    string sDateiPraefix = this.m_FormHaupt.m_DBPara.Reader["DateiPraefix"].ToString().Trim();
                    string sOrdner = this.m_FormHaupt.m_DBPara.Reader["Ordner"].ToString().Trim();
                    string sBezeichnung = this.m_FormHaupt.m_DBPara.Reader["Bezeichnung"].ToString().Trim();
                    string sErstelltAm = this.m_FormHaupt.m_DBPara.Reader["ErstelltAm"].ToString().Trim();
                    string sErfasstAm = this.m_FormHaupt.m_DBPara.Reader["ErfasstAm"].ToString().Trim();
                    string sErfasstVon = this.m_FormHaupt.m_DBPara.Reader["ErfasstVon"].ToString().Trim();
                    string sBemerkung = this.m_FormHaupt.m_DBPara.Reader["Bemerkung"].ToString().Trim();
                    string sUDVVerweis = this.m_FormHaupt.m_DBPara.Reader["UDVVerweis"].ToString().Trim();
                    string sUDVSchluesselFeld = this.m_FormHaupt.m_DBPara.Reader["UDVSchluesselFeld"].ToString().Trim();
                    string sUDVSchluesselWert = this.m_FormHaupt.m_DBPara.Reader["UDVSchluesselWert"].ToString().Trim();
                    string sObjektBezeichner = this.m_FormHaupt.m_DBPara.Reader["ObjektBezeichner"].ToString().Trim();

                    bool fgImportAktiv = false;
                    // ImportAktiv counts as on only for 1, JA or TRUE in any letter case after
                    // trimming. Anything else, including empty, NEIN or 2, leaves the template
                    // out. For example, " ja " trims to "ja", upper-cases to "JA" and is accepted.
                    if (sImportAktiv.Trim().ToUpper() == "1" || sImportAktiv.Trim().ToUpper() == "JA" || sImportAktiv.Trim().ToUpper() == "TRUE")
                    {
                        fgImportAktiv = true;
                    }

                    if (fgImportAktiv)
                    {
                        // Active templates are appended in row order with no duplicate check, so
                        // repeated rows give repeated entries. The fourteen values other than
                        // ImportAktiv are passed on as trimmed text without further validation
                        // here.
                        this.m_DokuVorlagen.Add(new DokuVorlage(sUDVTabId, sUDVBezeichnerPfad, sExcelspalteDateiname, sDateiPraefix, sOrdner, sBezeichnung, sErstelltAm, sErfasstAm, sErfasstVon, sBemerkung, sUDVVerweis, sUDVSchluesselFeld, sUDVSchluesselWert, sObjektBezeichner));
                    }
                }
                else
                {
                    // Collects every missing column name, one per line, so that a single log entry
                    // names all of them at once.
                    string sFehlendeSpalten = "";
                    if (!fgCheckUDVTabId)
                    {
                        sFehlendeSpalten += "UDVTabId\r\n";
                    }
                    if (!fgCheckUDVBezeichnerPfad)
                    {
                        sFehlendeSpalten += "UDVBezeichnerPfad\r\n";
                    }
                    if (!fgCheckImportAktiv)
                    {
                        sFehlendeSpalten += "ImportAktiv\r\n";
                    }
                    if (!fgCheckExcelspalteDateiname)
                    {
                        sFehlendeSpalten += "ExcelspalteDateiname\r\n";
                    }
                    if (!fgCheckDateiPraefix)
                    {
                        sFehlendeSpalten += "DateiPraefix\r\n";
                    }
                    if (!fgCheckOrdner)
                    {
                        sFehlendeSpalten += "Ordner\r\n";
                    }
                    if (!fgCheckBezeichnung)
                    {
                        sFehlendeSpalten += "Bezeichnung\r\n";
                    }
                    if (!fgCheckErstelltAm)
                    {
                        sFehlendeSpalten += "ErstelltAm\r\n";
                    }
                    if (!fgCheckErfasstAm)
                    {
                        sFehlendeSpalten += "ErfasstAm\r\n";
                    }
                    if (!fgCheckErfasstVon)
                    {
                        sFehlendeSpalten += "ErfasstVon\r\n";
                    }
                    if (!fgCheckBemerkung)
                    {
                        sFehlendeSpalten += "Bemerkung\r\n";
                    }
                    if (!fgCheckUDVVerweis)
                    {
                        sFehlendeSpalten += "UDVVerweis\r\n";
                    }
                    if (!fgCheckUDVSchluesselFeld)
                    {
                        sFehlendeSpalten += "UDVSchluesselFeld\r\n";
                    }
                    if (!fgCheckUDVSchluesselWert)
                    {
                        sFehlendeSpalten += "UDVSchluesselWert\r\n";
                    }
                    if (!fgCheckObjektBezeichner)
                    {
                        sFehlendeSpalten += "ObjektBezeichner\r\n";
                    }

                    if (this.m_Log != null)
                    {
                        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t   Einige Spalten fehlen im SQL! Fehlende Spalten:\r\n\r\n" + sFehlendeSpalten + "\r\n");
                    }

                    this.m_FormHaupt.m_DBPara.Reader.Close();
                    return false;
                }
            }
            // Reached after the last row when every row was processed; the Reader is closed before
            // the end markers are written.
            this.m_FormHaupt.m_DBPara.Reader.Close();

            if (this.m_Log != null)
            {
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ENDE: \t-- ERMITTELN DER DOKUMENTEN-IMPORTKONFIGURATION --");
            }
            if (this.m_Log != null)
            {
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t--------------------------------------------------");
            }

            return true;
        }

        /// <summary>
        /// Reads the mapping from Excel columns to target database columns into m_Spalten. Unlike
        /// the other loaders, it fails when the query returns no rows. It also fails on a row with
        /// an empty Excel column name, a named target column without a type, or an unknown type.
        /// After reading, at least one entry in m_Spalten must name a target column, otherwise the
        /// whole configuration is rejected.
        /// </summary>
        private bool HoleSpaltenkonfiguration()
        {
            // Used only to name the configuration in the log message written when no importable
            // column remains.
            string sKonfigTyp = "Spalten SQL";
            if (this.m_Log != null)
            {
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t----------------------------------------");
            }
            if (this.m_Log != null)
            {
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  START:\t-- ERMITTELN DER SPALTENKONFIGURATION --");
            }
            if (string.IsNullOrEmpty(this.m_ZielTabelle.Trim()) || string.IsNullOrEmpty(this.m_ZielBenutzer.Trim()))
            {
                if (this.m_Log != null)
                {
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t   Ungueltiger Tabellenname! Spaltenkonfiguration ermitteln fehlgeschlagen!");
                }
                return false;
            }
            if (string.IsNullOrEmpty(this.m_SpaltenSQL.Trim()))
            {
                if (this.m_Log != null)
                {
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t   Kein SQL angegeben! Spaltenkonfiguration ermitteln fehlgeschlagen!");
                }
                return false;
            }

            // The same placeholder substitution as in the other loaders, but ^Importname is
            // replaced first here. The order only matters if a substituted value itself contains
            // another placeholder text, which would then also be replaced in this method.
            this.m_SpaltenSQL = this.m_SpaltenSQL.Replace("^Importname", this.m_AllgemeinerParameter);
            this.m_SpaltenSQL = this.m_SpaltenSQL.Replace("^Zielbenutzer", this.m_ZielBenutzer);
            this.m_SpaltenSQL = this.m_SpaltenSQL.Replace("^Zieltabelle", this.m_ZielTabelle);

            if (!this.m_FormHaupt.m_DBPara.SQLAbfrage(this.m_SpaltenSQL))
            {
                if (this.m_Log != null)
                {
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t   SQL zum Ermitteln der Spaltenkonfiguration fehlerhaft! SQL:\r\n\r\n" + this.m_SpaltenSQL + "\r\n");
                }

                this.m_FormHaupt.m_DBPara.Reader.Close();
                return false;
            }
            // Without any column mapping nothing can be imported, so here a result with no rows is
            // an error and not a skip.
            if (!this.m_FormHaupt.m_DBPara.Reader.HasRows)
            {
                if (this.m_Log != null)
                {
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t   SQL liefert keine Werte zurueck! SQL:\r\n\r\n" + this.m_SpaltenSQL + "\r\n");
                }

                this.m_FormHaupt.m_DBPara.Reader.Close();
                return false;
            }

            // Six required result columns, found by exact, case-sensitive name on the first row,
            // as in the document loader.
            bool fgCheckZielspaltenName = false;
            bool fgCheckZielspaltenTyp = false;
            bool fgCheckZielspaltenLaenge = false;
            bool fgCheckExcelspaltenName = false;
            bool fgCheckNichtLeer = false;
            bool fgCheckUpdate = false;
            bool fgColumnsChecked = false;

            while (this.m_FormHaupt.m_DBPara.Reader.Read())
            {
                if (!fgColumnsChecked)
                {
                    for (int i = 0; i < this.m_FormHaupt.m_DBPara.Reader.FieldCount; i++)
                    {
                        if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "Zielspaltenname")
                        {
                            fgCheckZielspaltenName = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "Zielspaltentyp")
                        {
                            fgCheckZielspaltenTyp = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "Zielspaltenlaenge")
                        {
                            fgCheckZielspaltenLaenge = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "Excelspaltenname")
                        {
                            fgCheckExcelspaltenName = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "NichtLeer")
                        {
                            fgCheckNichtLeer = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "Update")
                        {
                            fgCheckUpdate = true;
                        }
                    }
                }
                if (fgCheckZielspaltenName && fgCheckZielspaltenTyp && fgCheckZielspaltenLaenge && fgCheckExcelspaltenName && fgCheckNichtLeer && fgCheckUpdate)
                {
                    fgColumnsChecked = true;
                    string sZielspaltenName = this.m_FormHaupt.m_DBPara.Reader["Zielspaltenname"].ToString().Trim();
                    string sZielspaltenTyp = this.m_FormHaupt.m_DBPara.Reader["Zielspaltentyp"].ToString().Trim();
                    string sZielspaltenLaenge = this.m_FormHaupt.m_DBPara.Reader["Zielspaltenlaenge"].ToString().Trim();
                    string sExcelspaltenName = this.m_FormHaupt.m_DBPara.Reader["Excelspaltenname"].ToString().Trim();
                    string sNichtLeer = this.m_FormHaupt.m_DBPara.Reader["NichtLeer"].ToString().Trim();
                    string sUpdate = this.m_FormHaupt.m_DBPara.Reader["Update"].ToString().Trim();

                    // The Excel column name is where a value is read from and must not be empty. A
                    // single such row aborts the whole load, and any entries already added from
                    // earlier rows stay in m_Spalten.
                    if (string.IsNullOrEmpty(sExcelspaltenName))
                    {
                        if (this.m_Log != null)
                        {
                            this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t   Die Spaltenkonfiguration ist fehlerhaft! Der Spaltenname in Excel kann nicht leer sein! Bitte prüfen Sie die Spalten-Parameter!");
                        }
                        this.m_FormHaupt.m_DBPara.Reader.Close();
                        return false;
                    }
                    // An empty target column name is allowed and only noted. Such an entry is
                    // still added, but it does not count towards the importable columns checked
                    // after the loop.
                    if (string.IsNullOrEmpty(sZielspaltenName))
                    {
                        if (this.m_Log != null)
                        {
                            this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hinweis, string.Format("        \t   Der Spaltenname in der Datenbank ist leer! Wenn dies nicht beabsichtigt ist prüfen Sie die Spalten-Parameter! Excelspaltenname:\t" + sExcelspaltenName, new object[0]));
                        }
                    }
                    // A named target column needs a type; without one the load fails. The case
                    // where both name and type are empty is handled further below.
                    if (string.IsNullOrEmpty(sZielspaltenTyp) && !string.IsNullOrEmpty(sZielspaltenName))
                    {
                        if (this.m_Log != null)
                        {
                            this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t   Die Spaltenkonfiguration ist fehlerhaft! Der Spaltentyp in der Datenbank kann nicht leer sein! Bitte prüfen Sie die Spalten-Parameter! Excelspaltenname:\t" + sExcelspaltenName, new object[0]));
                        }
                        this.m_FormHaupt.m_DBPara.Reader.Close();
                        return false;
                    }
                    ImportSpaltenTyp eZielspaltenTyp;
                    // Type names are compared after upper-casing and trimming, in English or
                    // German: STRING or TEXT, NUMBER or NUMMER, DATE or DATUM, DATETIME or ZEIT.
                    // For example, "Datum" becomes "DATUM" and maps to Date, and "nummer" maps to
                    // Number.
                    if (sZielspaltenTyp.ToUpper().Trim() == "STRING" || sZielspaltenTyp.ToUpper().Trim() == "TEXT")
                    {
                        eZielspaltenTyp = ImportSpaltenTyp.String;
                    }
                    else if (sZielspaltenTyp.ToUpper().Trim() == "NUMBER" || sZielspaltenTyp.ToUpper().Trim() == "NUMMER")
                    {
                        eZielspaltenTyp = ImportSpaltenTyp.Number;
                    }
                    else if (sZielspaltenTyp.ToUpper().Trim() == "DATE" || sZielspaltenTyp.ToUpper().Trim() == "DATUM")
                    {
                        eZielspaltenTyp = ImportSpaltenTyp.Date;
                    }
                    else if (sZielspaltenTyp.ToUpper().Trim() == "DATETIME" || sZielspaltenTyp.ToUpper().Trim() == "ZEIT")
                    {
                        eZielspaltenTyp = ImportSpaltenTyp.Datetime;
                    }
                    else if (string.IsNullOrEmpty(sZielspaltenTyp) && string.IsNullOrEmpty(sZielspaltenName))
                    {
                        if (this.m_Log != null)
                        {
                            this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hinweis, string.Format("        \t   Der Zielspaltentyp wurde nicht gesetzt! Wenn dies nicht beabsichtigt ist prüfen Sie die Spalten-Parameter! Excelspaltenname:\t" + sExcelspaltenName, new object[0]));
                        }
                        eZielspaltenTyp = ImportSpaltenTyp.String;
                    }
                    else
                    {
                        eZielspaltenTyp = ImportSpaltenTyp.String;
                        if (this.m_Log != null)
                        {
                            this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t   Die Spaltenkonfiguration ist fehlerhaft! Der Zielspaltentyp muss den Wert String, Number oder Date entahlten! Bitte prüfen Sie die Spalten-Parameter! Excelspaltenname:\t" + sExcelspaltenName, new object[0]));
                        }
                        this.m_FormHaupt.m_DBPara.Reader.Close();
                        return false;
                    }

                    // A blank length stays 0. Otherwise the trimmed text goes through
                    // IntAusString, and any negative result is raised to 0, so the stored length
                    // is never below zero.
                    int iZielspaltenLaenge = 0;
                    if (!string.IsNullOrEmpty(sZielspaltenLaenge.Trim()))
                    {
                        iZielspaltenLaenge = this.IntAusString(sZielspaltenLaenge.Trim());
                    }
                    if (iZielspaltenLaenge < 0)
                    {
                        iZielspaltenLaenge = 0;
                    }

                    // NichtLeer uses the same rule as the other flags here: a trimmed "1", or JA
                    // or TRUE in any letter case, means true, and everything else, including
                    // empty, means false.
                    bool fgNichtLeer = false;
                    if (sNichtLeer.Trim() == "1" || sNichtLeer.Trim().ToUpper() == "JA" || sNichtLeer.Trim().ToUpper() == "TRUE")
                    {
                        fgNichtLeer = true;
                    }

                    // Update follows exactly the same true/false rule as NichtLeer.
                    bool fgUpdate = false;
                    if (sUpdate.Trim() == "1" || sUpdate.Trim().ToUpper() == "JA" || sUpdate.Trim().ToUpper() == "TRUE")
                    {
                        fgUpdate = true;
                    }

                    // Entries keep the order of the query rows, and duplicate rows are not merged.
                    this.m_Spalten.Add(new ImportSpalte(sExcelspaltenName, sZielspaltenName, eZielspaltenTyp, iZielspaltenLaenge, fgNichtLeer, fgUpdate));
                }
                else
                {
                    string strFehlendeSpalten = "";
                    if (!fgCheckZielspaltenName)
                    {
                        strFehlendeSpalten += "Zielspaltenname\r\n";
                    }
                    if (!fgCheckZielspaltenTyp)
                    {
                        strFehlendeSpalten += "Zielspaltentyp\r\n";
                    }
                    if (!fgCheckZielspaltenLaenge)
                    {
                        strFehlendeSpalten += "Zielspaltenlaenge\r\n";
                    }
                    if (!fgCheckExcelspaltenName)
                    {
                        strFehlendeSpalten += "Excelspaltenname\r\n";
                    }
                    if (!fgCheckNichtLeer)
                    {
                        strFehlendeSpalten += "NichtLeer\r\n";
                    }
                    if (!fgCheckUpdate)
                    {
                        strFehlendeSpalten += "Update\r\n";
                    }

                    if (this.m_Log != null)
                    {
                        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t   Einige Spalten fehlen im SQL! Fehlende Spalten:\r\n\r\n" + strFehlendeSpalten + "\r\n");
                    }

                    // A missing column aborts the load before any entry from this result is added,
                    // because this branch can only be taken on the first row.
                    this.m_FormHaupt.m_DBPara.Reader.Close();
                    return false;
                }
            }
            this.m_FormHaupt.m_DBPara.Reader.Close();

            // Counts the entries whose target column name is not blank. For example, if every row
            // had an empty Zielspaltenname, each was added but the count is 0, so the method
            // returns false even though m_Spalten holds entries.
            int iAnzahlSpalten = 0;
            foreach (ImportSpalte iSpalte in this.m_Spalten)
            {
                if (!string.IsNullOrEmpty(iSpalte.m_DBSpaltenName.Trim()))
                {
                    iAnzahlSpalten++;
                }
            }
            // Note that the Reader is already closed at this point, so this failure path does not
            // close it again.
            if (iAnzahlSpalten < 1)
            {
                if (this.m_Log != null)
                {
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t   Die Spaltenkonfiguration ist fehlerhaft! Es gibt keine zu importierenden Spalten! Bitte prüfen Sie den Spalten-Parameter:\t" + sKonfigTyp, new object[0]));
                }
                return false;
            }
            if (this.m_Log != null)
            {
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ENDE: \t-- ERMITTELN DER SPALTENKONFIGURATION --");
            }
            if (this.m_Log != null)
            {
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t----------------------------------------");
            }
            return true;
        }

        /// <summary>
        /// Reads the value replacement rules into m_Ersetzungen. An empty result is valid and
        /// returns true with no rules. A failing query, blank setup values, missing columns or a
        /// row without a target column name make the method return false.
        /// </summary>
        private bool HoleImportErsetzungen()
        {
            // Used only in the log message for a rule without a target column, together with the
            // general parameter.
            string sKonfigTyp = "Ersetzungen SQL";
            if (this.m_Log != null)
            {
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t-------------------------------------");
            }
            if (this.m_Log != null)
            {
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  START:\t-- ERMITTELN DER IMPORTERSETZUNGEN --");
            }
            if (string.IsNullOrEmpty(this.m_ZielTabelle.Trim()) || string.IsNullOrEmpty(this.m_ZielBenutzer.Trim()))
            {
                if (this.m_Log != null)
                {
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t   Ungueltiger Tabellenname! Importersetzungen ermitteln fehlgeschlagen!");
                }
                return false;
            }
            if (string.IsNullOrEmpty(this.m_ErsetzungenSQL.Trim()))
            {
                if (this.m_Log != null)
                {
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t   Kein SQL angegeben! Importersetzungen ermitteln fehlgeschlagen!");
                }
                return false;
            }

            // Same in-place placeholder substitution as in the document loader.
            this.m_ErsetzungenSQL = this.m_ErsetzungenSQL.Replace("^Zielbenutzer", this.m_ZielBenutzer);
            this.m_ErsetzungenSQL = this.m_ErsetzungenSQL.Replace("^Zieltabelle", this.m_ZielTabelle);
            this.m_ErsetzungenSQL = this.m_ErsetzungenSQL.Replace("^Importname", this.m_AllgemeinerParameter);

            if (!this.m_FormHaupt.m_DBPara.SQLAbfrage(this.m_ErsetzungenSQL))
            {
                if (this.m_Log != null)
                {
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t   SQL zum Ermitteln der Importersetzungen fehlerhaft! SQL:\r\n\r\n" + this.m_ErsetzungenSQL + "\r\n");
                }

                this.m_FormHaupt.m_DBPara.Reader.Close();
                return false;
            }

            // Having no replacement rules is a normal state. It is logged only at Info level, the
            // end markers are written and the method succeeds.
            if (!this.m_FormHaupt.m_DBPara.Reader.HasRows)
            {
                if (this.m_Log != null)
                {
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "        \t   SQL liefert keine Werte zurueck! SQL:\r\n\r\n" + this.m_ErsetzungenSQL + "\r\n");
                }

                if (this.m_Log != null)
                {
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ENDE: \t-- ERMITTELN DER IMPORTERSETZUNGEN --");
                }
                if (this.m_Log != null)
                {
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t-------------------------------------");
                }

                // The Reader is closed here as well, because this early success path skips the
                // close after the loop.
                this.m_FormHaupt.m_DBPara.Reader.Close();
                return true;
            }

            // Four required result columns, checked on the first row by exact, case-sensitive
            // name.
            bool fgCheckZielspaltenName = false;
            bool fgCheckExcelwert = false;
            bool fgCheckZielwert = false;
            bool fgCheckKomplettesFeld = false;
            bool fgColumnsChecked = false;

            while (this.m_FormHaupt.m_DBPara.Reader.Read())
            {
                if (!fgColumnsChecked)
                {
                    for (int i = 0; i < this.m_FormHaupt.m_DBPara.Reader.FieldCount; i++)
                    {
                        if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "Zielspaltenname")
                        {
                            fgCheckZielspaltenName = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "Excelwert")
                        {
                            fgCheckExcelwert = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "Zielwert")
                        {
                            fgCheckZielwert = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "KomplettesFeld")
                        {
                            fgCheckKomplettesFeld = true;
                        }
                    }
                }
                if (fgCheckZielspaltenName && fgCheckExcelwert && fgCheckZielwert && fgCheckKomplettesFeld)
                {
                    fgColumnsChecked = true;
                    // Excelwert and Zielwert may be empty after trimming. Of the four values, only
                    // the target column name is required.
                    string sZielspaltenName = this.m_FormHaupt.m_DBPara.Reader["Zielspaltenname"].ToString().Trim();
                    string sExcelwert = this.m_FormHaupt.m_DBPara.Reader["Excelwert"].ToString().Trim();
                    string sZielwert = this.m_FormHaupt.m_DBPara.Reader["Zielwert"].ToString().Trim();
                    string sKomplettesFeld = this.m_FormHaupt.m_DBPara.Reader["KomplettesFeld"].ToString().Trim();

                    // Two flags come from KomplettesFeld. 1, JA or TRUE set only fgKomplettesFeld,
                    // while 2 sets both fgKomplettesFeld and fgRegex; anything else leaves both
                    // false. For example, "2" gives true and true, "ja" gives true and false, and
                    // "0" gives false and false.
                    bool fgKomplettesFeld = false;
                    if (sKomplettesFeld.Trim().ToUpper() == "1" || sKomplettesFeld.Trim().ToUpper() == "2" || sKomplettesFeld.Trim().ToUpper() == "JA" || sKomplettesFeld.Trim().ToUpper() == "TRUE")
                    {
                        fgKomplettesFeld = true;
                    }

                    bool fgRegex = false;
                    if (sKomplettesFeld.Trim().ToUpper() == "2")
                    {
                        fgRegex = true;
                    }

                    // Every rule must name its target column. One row without it aborts the load,
                    // and the message names the general parameter and the configuration type so
                    // the faulty setting can be found.
                    if (string.IsNullOrEmpty(sZielspaltenName))
                    {
                        if (this.m_Log != null)
                        {
                            this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t   Die Importersetzungen sind fehlerhaft! Der Spaltenname in der Datenbank kann nicht leer sein! Bitte prüfen Sie den allgemeinen Parameter:\t" + this.m_AllgemeinerParameter + " > " + sKonfigTyp, new object[0]));
                        }
                        this.m_FormHaupt.m_DBPara.Reader.Close();
                        return false;
                    }

                    // Rules are appended in row order. Several rules for the same target column
                    // are all kept, in the order the query returned them.
                    this.m_Ersetzungen.Add(new ImportErsetzung(sZielspaltenName, sExcelwert, sZielwert, fgKomplettesFeld, fgRegex));
                }
                else
                {
                    string strFehlendeSpalten = "";
                    if (!fgCheckZielspaltenName)
                    {
                        strFehlendeSpalten += "Zielspaltenname\r\n";
                    }
                    if (!fgCheckExcelwert)
                    {
                        strFehlendeSpalten += "Excelwert\r\n";
                    }
                    if (!fgCheckZielwert)
                    {
                        strFehlendeSpalten += "Zielwert\r\n";
                    }
                    if (!fgCheckKomplettesFeld)
                    {
                        strFehlendeSpalten += "KomplettesFeld\r\n";
                    }

                    if (this.m_Log != null)
                    {
                        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t   Einige Spalten fehlen im SQL! Fehlende Spalten:\r\n\r\n" + strFehlendeSpalten + "\r\n");
                    }

                    // As in the other loaders, a missing column can only be detected on the first
                    // row, so no rule from this result has been added yet.
                    this.m_FormHaupt.m_DBPara.Reader.Close();
                    return false;
                }
            }
            // Closing after the loop covers the normal end of the result set.
            this.m_FormHaupt.m_DBPara.Reader.Close();

            if (this.m_Log != null)
            {
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ENDE: \t-- ERMITTELN DER IMPORTERSETZUNGEN --");
            }
            if (this.m_Log != null)
            {
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t-------------------------------------");
            }
            return true;
        }

        /// <summary>
        /// Reads the validation checks into m_Pruefungen. As with the replacements, an empty result
        /// succeeds with no checks. A failing query, blank setup values or missing columns make it
        /// fail, and inactive checks are read but skipped.
        /// </summary>
        private bool HoleImportPruefungen()
        {
            if (this.m_Log != null)
            {
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t------------------------------");
            }
            if (this.m_Log != null)
            {
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  START:\t-- ERMITTELN DER PRUEFUNGEN --");
            }
            if (string.IsNullOrEmpty(this.m_ZielTabelle.Trim()) || string.IsNullOrEmpty(this.m_ZielBenutzer.Trim()))
            {
                if (this.m_Log != null)
                {
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t   Ungueltiger Tabellenname! Pruefungen ermitteln fehlgeschlagen!");
                }
                return false;
            }
            if (string.IsNullOrEmpty(this.m_PruefungenSQL.Trim()))
            {
                if (this.m_Log != null)
                {
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t   Kein SQL angegeben! Pruefungen ermitteln fehlgeschlagen!");
                }
                return false;
            }

            // Same in-place placeholder substitution as in the other loaders; m_PruefungenSQL
            // keeps the substituted text.
            this.m_PruefungenSQL = this.m_PruefungenSQL.Replace("^Zielbenutzer", this.m_ZielBenutzer);
            this.m_PruefungenSQL = this.m_PruefungenSQL.Replace("^Zieltabelle", this.m_ZielTabelle);
            this.m_PruefungenSQL = this.m_PruefungenSQL.Replace("^Importname", this.m_AllgemeinerParameter);

            if (!this.m_FormHaupt.m_DBPara.SQLAbfrage(this.m_PruefungenSQL))
            {
                if (this.m_Log != null)
                {
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t   SQL zum Ermitteln der Pruefungen fehlerhaft! SQL:\r\n\r\n" + this.m_PruefungenSQL + "\r\n");
                }

                this.m_FormHaupt.m_DBPara.Reader.Close();
                return false;
            }

            // Having no checks is a normal state. It is logged at Info level, the end markers are
            // written, the Reader is closed and the method succeeds.
            if (!this.m_FormHaupt.m_DBPara.Reader.HasRows)
            {
                if (this.m_Log != null)
                {
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "        \t   SQL liefert keine Werte zurueck! SQL:\r\n\r\n" + this.m_PruefungenSQL + "\r\n");
                }

                if (this.m_Log != null)
                {
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ENDE: \t-- ERMITTELN DER PRUEFUNGEN --");
                }
                if (this.m_Log != null)
                {
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t------------------------------");
                }

                this.m_FormHaupt.m_DBPara.Reader.Close();
                return true;
            }

            // Six required result columns, checked on the first row by exact, case-sensitive name.
            bool fgCheckPruefungName = false;
            bool fgCheckPruefungAktiv = false;
            bool fgCheckPruefungSQL = false;
            bool fgCheckPruefungExcelSpalten = false;
            bool fgCheckPruefungFehlerVerhalten = false;
            bool fgCheckPruefungTrim = false;
            bool fgColumnsChecked = false;

            while (this.m_FormHaupt.m_DBPara.Reader.Read())
            {
                if (!fgColumnsChecked)
                {
                    for (int i = 0; i < this.m_FormHaupt.m_DBPara.Reader.FieldCount; i++)
                    {
                        if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "PruefungName")
                        {
                            fgCheckPruefungName = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "PruefungAktiv")
                        {
                            fgCheckPruefungAktiv = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "PruefungSQL")
                        {
                            fgCheckPruefungSQL = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "PruefungExcelSpalten")
                        {
                            fgCheckPruefungExcelSpalten = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "PruefungFehlerVerhalten")
                        {
                            fgCheckPruefungFehlerVerhalten = true;
                        }
                        else if (this.m_FormHaupt.m_DBPara.Reader.GetName(i) == "PruefungTrim")
                        {
                            fgCheckPruefungTrim = true;
                        }
                    }
                }
                if (fgCheckPruefungName && fgCheckPruefungAktiv && fgCheckPruefungSQL && fgCheckPruefungExcelSpalten && fgCheckPruefungFehlerVerhalten && fgCheckPruefungTrim)
                {
                    fgColumnsChecked = true;
                    string sPruefungName = this.m_FormHaupt.m_DBPara.Reader["PruefungName"].ToString().Trim();
                    string sPruefungAktiv = this.m_FormHaupt.m_DBPara.Reader["PruefungAktiv"].ToString().Trim();
                    string sPruefungSQL = this.m_FormHaupt.m_DBPara.Reader["PruefungSQL"].ToString().Trim();
                    string sPruefungExcelSpalten = this.m_FormHaupt.m_DBPara.Reader["PruefungExcelSpalten"].ToString().Trim();
                    string sPruefungFehlerVerhalten = this.m_FormHaupt.m_DBPara.Reader["PruefungFehlerVerhalten"].ToString().Trim();
                    string sPruefungTrim = this.m_FormHaupt.m_DBPara.Reader["PruefungTrim"].ToString().Trim();

                    // The error behaviour defaults to Benutzer. Only a trimmed "0" selects
                    // DatensatzUebernehmen and only "1" selects DatensatzVerwerfen; any other
                    // value, including empty or "2", keeps the default. Upper-casing has no effect
                    // on these digits.
                    PruefungFehlerVerhalten eFehlerVerhalten = PruefungFehlerVerhalten.Benutzer;
                    if (sPruefungFehlerVerhalten.Trim().ToUpper() == "0")
                    {
                        eFehlerVerhalten = PruefungFehlerVerhalten.DatensatzUebernehmen;
                    }
                    else if (sPruefungFehlerVerhalten.Trim().ToUpper() == "1")
                    {
                        eFehlerVerhalten = PruefungFehlerVerhalten.DatensatzVerwerfen;
                    }

                    // PruefungTrim counts as true for 1, JA or TRUE in any letter case after
                    // trimming, and as false for anything else.
                    bool fgPruefungTrim = false;
                    if (sPruefungTrim.Trim().ToUpper() == "1" || sPruefungTrim.Trim().ToUpper() == "JA" || sPruefungTrim.Trim().ToUpper() == "TRUE")
                    {
                        fgPruefungTrim = true;
                    }

                    // PruefungAktiv uses the same rule; it decides whether the check is added at
                    // all.
                    bool fgPruefungAktiv = false;
                    if (sPruefungAktiv.Trim().ToUpper() == "1" || sPruefungAktiv.Trim().ToUpper() == "JA" || sPruefungAktiv.Trim().ToUpper() == "TRUE")
                    {
                        fgPruefungAktiv = true;
                    }

                    // Inactive checks are parsed but not added, so they have no effect on the
                    // import, and their SQL text is not run or validated here.
                    if (fgPruefungAktiv)
                    {
                        // PruefungSQL and PruefungExcelSpalten are stored as trimmed text without
                        // further parsing. Active checks keep the order of the query rows.
                        this.m_Pruefungen.Add(new Pruefung(sPruefungName, sPruefungSQL, sPruefungExcelSpalten, eFehlerVerhalten, fgPruefungTrim));
                    }
                }
                else
                {
                    string strFehlendeSpalten = "";
                    if (!fgCheckPruefungName)
                    {
                        strFehlendeSpalten += "PruefungName\r\n";
                    }
                    if (!fgCheckPruefungAktiv)
                    {
                        strFehlendeSpalten += "PruefungAktiv\r\n";
                    }
                    if (!fgCheckPruefungSQL)
                    {
                        strFehlendeSpalten += "PruefungSQL\r\n";
                    }
                    if (!fgCheckPruefungExcelSpalten)
                    {
                        strFehlendeSpalten += "PruefungExcelSpalten\r\n";
                    }
                    if (!fgCheckPruefungFehlerVerhalten)
                    {
                        strFehlendeSpalten += "PruefungFehlerVerhalten\r\n";
                    }
                    if (!fgCheckPruefungTrim)
                    {
                        strFehlendeSpalten += "PruefungTrim\r\n";
                    }

                    if (this.m_Log != null)
                    {
                        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t   Einige Spalten fehlen im SQL! Fehlende Spalten:\r\n\r\n" + strFehlendeSpalten + "\r\n");
                    }

                    // The load fails before any check from this result is added, because this
                    // branch can only be taken on the first row.
                    this.m_FormHaupt.m_DBPara.Reader.Close();
                    return false;
                }
            }
            // Closing after the loop covers the normal end of the result set before the end
            // markers are logged.
            this.m_FormHaupt.m_DBPara.Reader.Close();

            if (this.m_Log != null)
            {
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ENDE: \t-- ERMITTELN DER PRUEFUNGEN --");
            }
            if (this.m_Log != null)
            {
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t------------------------------");
            }
            return true;
        }
    }
}
