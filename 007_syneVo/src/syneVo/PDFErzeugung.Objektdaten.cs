/*
 * Loads the inputs a print run needs: document import templates from T_Vwg_AppDokuImport, the
 * selected records for the grid, and the header and field data of one object. The import templates
 * go into m_UDVObjekt.m_DokuVorlagen for the current table, or into a list the caller supplies for
 * any table id. DataGridFuellen binds m_Grid to the rows whose keys are in a PDFDatensaetze id
 * list and builds typed columns from the field info maps. ObjektHolen and BezeichnerErmitteln fill
 * m_UDVObjekt with name, texts, identifier and FeldName/FeldWert pairs. Queries run through
 * m_DBPara, m_DBHerkunft and m_DBObjekte, each read through its Reader after SQLAbfrage. Failures
 * are logged through m_Log when it is set and reported by returning false or an empty string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SYVELIO;

namespace syneVo
{
    /// <summary>
    /// Klasse dient als Zusammensammlungsklasse für alle notwendigen Eingabewerte für die Druckausgabe.
    /// </summary>
    public partial class PDFErzeugung
    {
        #region Daten holen

        /// <summary>
        /// Holen der Importkonfiguration für UDVDokumente.
        /// </summary>
        /// <returns>true-Abfrage erfolgreich durchgeführt; false-Fehler in der Abfrage</returns>
        private bool HoleDokuImportkonfiguration()
        {
            // Every log call in this file is guarded by a null check on m_Log, so all methods also
            // run without a log.
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t------------------------------------------------");
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Info, "  START:\t- ERMITTELN DER DOKUMENTEN-IMPORTKONFIGURATION -");

            // The table id goes through SqlWert before it is placed between the quotes. An id such
            // as A'B becomes 'A''B' and cannot end the literal early.
            string strSQL = string.Format("SELECT * FROM T_Vwg_AppDokuImport WHERE TabellenId = '{0}'", SqlWert(m_TabellenInfo.Id));

            // If the query fails, the reader is closed and false is returned, so the caller can
            // stop before any template is added.
            if (!m_DBPara.SQLAbfrage(strSQL))
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t   SQL zum Ermitteln der Dokumenten-Importkonfiguration fehlerhaft! SQL:\r\n\r\n" + strSQL + "\r\n");
                m_DBPara.Reader.Close();
                return false;
            }
            else
            {
                // An empty result is not treated as an error. A warning is logged and true is
                // returned with m_DokuVorlagen left as it was.
                if (!m_DBPara.Reader.HasRows)
                {
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, "        \t  SQL liefert keine Werte zurueck! SQL:\r\n\r\n" + strSQL + "\r\n");
                    m_DBPara.Reader.Close();
                    return true;
                }
            }

            // There is one flag per required column. They are set from the reader's column names,
            // and fgParamsChecked makes that scan run only until all columns have been found once.
            bool fgUDVTabId = false;
            bool fgUDVBezeichnerPfad = false;
            bool fgImportAktiv = false;
            bool fgSpaltenname = false;
            bool fgDateiPraefix = false;
            bool fgOrdner = false;
            bool fgBezeichnung = false;
            bool fgErstelltAm = false;
            bool fgErfasstAm = false;
            bool fgErfasstVon = false;
            bool fgBemerkung = false;
            bool fgUDVVerweis = false;
            bool fgUDVSchluesselFeld = false;
            bool fgUDVSchluesselWert = false;
            bool fgObjektBezeichner = false;
            bool fgParamsChecked = false;

            // On the first row the column check runs before any value is read, so a result that
            // lacks a column fails before any template is created.
            while (m_DBPara.Reader.Read())
            {
                if (!fgParamsChecked)
                {
                    // Column names are compared with an exact, case-sensitive switch, so a column
                    // returned as "importaktiv" does not satisfy the "ImportAktiv" check.
                    for (int i = 0; i < m_DBPara.Reader.FieldCount; i++)
                    {
                        switch (m_DBPara.Reader.GetName(i))
                        {
                            case "UDVTabId":
                                fgUDVTabId = true;
                                break;
                            case "UDVBezeichnerPfad":
                                fgUDVBezeichnerPfad = true;
                                break;
                            case "ImportAktiv":
                                fgImportAktiv = true;
                                break;
                            case "Spaltenname":
                                fgSpaltenname = true;
                                break;
                            case "DateiPraefix":
                                fgDateiPraefix = true;
                                break;
                            case "Ordner":
                                fgOrdner = true;
                                break;
                            case "Bezeichnung":
                                fgBezeichnung = true;
                                break;
                            case "ErstelltAm":
                                fgErstelltAm = true;
                                break;
                            case "ErfasstAm":
                                fgErfasstAm = true;
                                break;
                            case "ErfasstVon":
                                fgErfasstVon = true;
                                break;
                            case "Bemerkung":
                                fgBemerkung = true;
                                break;
                            case "UDVVerweis":
                                fgUDVVerweis = true;
                                break;
                            case "UDVSchluesselFeld":
                                fgUDVSchluesselFeld = true;
                                break;
                            case "UDVSchluesselWert":
                                fgUDVSchluesselWert = true;
                                break;
                            case "ObjektBezeichner":
                                fgObjektBezeichner = true;
                                break;
                        }
                    }
                }

                // All 15 columns must be present. Because the flags do not change after the first
                // row, either every row takes this branch or the first row already leads to the
                // error branch.
                if (fgUDVTabId && fgUDVBezeichnerPfad && fgImportAktiv && fgSpaltenname && fgDateiPraefix && fgOrdner && fgBezeichnung && fgErstelltAm && fgErfasstAm && fgErfasstVon && fgBemerkung && fgUDVVerweis && fgUDVSchluesselFeld && fgUDVSchluesselWert && fgObjektBezeichner)
                {
                    // Setting this skips the name scan for the remaining rows; the flags stay
                    // true, so later rows come straight here.
                    fgParamsChecked = true;

                    // Each value is turned into a string and trimmed. A database NULL becomes an
                    // empty string through DBNull.ToString, so no column value here is ever null.
                    string strUDVTabId = m_DBPara.Reader["UDVTabId"].ToString().Trim();
                    string strUDVBezeichnerPfad = m_DBPara.Reader["UDVBezeichnerPfad"].ToString().Trim();
                    string strImportAktiv = m_DBPara.Reader["ImportAktiv"].ToString().Trim();
                    string strSpaltenname = m_DBPara.Reader["Spaltenname"].ToString().Trim();
                    string strDateiPraefix = m_DBPara.Reader["DateiPraefix"].ToString().Trim();
                    string strOrdner = m_DBPara.Reader["Ordner"].ToString().Trim();
                    string strBezeichnung = m_DBPara.Reader["Bezeichnung"].ToString().Trim();
                    string strErstelltAm = m_DBPara.Reader["ErstelltAm"].ToString().Trim();
                    string strErfasstAm = m_DBPara.Reader["ErfasstAm"].ToString().Trim();
                    string strErfasstVon = m_DBPara.Reader["ErfasstVon"].ToString().Trim();
                    string strBemerkung = m_DBPara.Reader["Bemerkung"].ToString().Trim();
                    string strUDVVerweis = m_DBPara.Reader["UDVVerweis"].ToString().Trim();
                    string strUDVSchluesselFeld = m_DBPara.Reader["UDVSchluesselFeld"].ToString().Trim();
                    string strUDVSchluesselWert = m_DBPara.Reader["UDVSchluesselWert"].ToString().Trim();
                    string strObjektBezeichner = m_DBPara.Reader["ObjektBezeichner"].ToString().Trim();

                    bool fgImportAktivBool = false;
                    // A row counts as active only if the trimmed, upper-cased text is "1", "JA" or
                    // "TRUE". For example " ja " and a boolean True (text "True") are active,
                    // while "0", "Nein" and an empty value are not.
                    if (strImportAktiv.Trim().ToUpper() == "1" || strImportAktiv.Trim().ToUpper() == "JA" || strImportAktiv.Trim().ToUpper() == "TRUE")
                    {
                        fgImportAktivBool = true;
                    }

                    if (fgImportAktivBool)
                    {
                        // Only active rows become a DokuVorlage; inactive rows are skipped without
                        // a log entry. ImportAktiv itself is not handed to the constructor.
                        m_UDVObjekt.m_DokuVorlagen.Add(new DokuVorlage(strUDVTabId, strUDVBezeichnerPfad, strSpaltenname, strDateiPraefix, strOrdner, strBezeichnung, strErstelltAm, strErfasstAm, strErfasstVon, strBemerkung, strUDVVerweis, strUDVSchluesselFeld, strUDVSchluesselWert, strObjektBezeichner));
                    }
                }
                else
                {
                    // This collects every missing column name, each followed by CRLF, for the log.
                    // If only Ordner and Bemerkung are missing, the text is
                    // "Ordner\r\nBemerkung\r\n".
                    string strFehlende = "";
                    if (!fgUDVTabId) strFehlende += "UDVTabId\r\n";
                    if (!fgUDVBezeichnerPfad) strFehlende += "UDVBezeichnerPfad\r\n";
                    if (!fgImportAktiv) strFehlende += "ImportAktiv\r\n";
                    if (!fgSpaltenname) strFehlende += "Spaltenname\r\n";
                    if (!fgDateiPraefix) strFehlende += "DateiPraefix\r\n";
                    if (!fgOrdner) strFehlende += "Ordner\r\n";
                    if (!fgBezeichnung) strFehlende += "Bezeichnung\r\n";
                    if (!fgErstelltAm) strFehlende += "ErstelltAm\r\n";
                    if (!fgErfasstAm) strFehlende += "ErfasstAm\r\n";
                    if (!fgErfasstVon) strFehlende += "ErfasstVon\r\n";
                    if (!fgBemerkung) strFehlende += "Bemerkung\r\n";
                    if (!fgUDVVerweis) strFehlende += "UDVVerweis\r\n";
                    if (!fgUDVSchluesselFeld) strFehlende += "UDVSchluesselFeld\r\n";
                    if (!fgUDVSchluesselWert) strFehlende += "UDVSchluesselWert\r\n";
                    if (!fgObjektBezeichner) strFehlende += "ObjektBezeichner\r\n";

                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t   Einige Spalten fehlen im SQL! Fehlende Spalten:\r\n\r\n" + strFehlende + "\r\n");
                    // The reader is closed before returning false. Since this branch is reached on
                    // the first row, no template from this query has been added yet.
                    m_DBPara.Reader.Close();
                    return false;
                }
            }
            // The reader is closed after the last row so m_DBPara can run its next query.
            m_DBPara.Reader.Close();

            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Info, "  ENDE: \t- ERMITTELN DER DOKUMENTEN-IMPORTKONFIGURATION -");
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t------------------------------------------------");

            // True is also returned when rows exist but none of them is active, leaving
            // m_DokuVorlagen unchanged.
            return true;
        }

        /// <summary>
        /// This works like HoleDokuImportkonfiguration, but for the given TabellenId and into the
        /// caller's list instead of m_UDVObjekt.m_DokuVorlagen. On return the list holds only
        /// templates from this call. It is empty whenever false is returned or no row matches,
        /// because the column check fails on the first row before anything is added.
        /// </summary>
        private bool HoleExterneDokuImportkonfiguration(ref List<DokuVorlage> DokuVorlagen, string TabellenId)
        {
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t---------------------------------------------------------");
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Info, "  START:\t- ERMITTELN DER EXTERNEN DOKUMENTEN-IMPORTKONFIGURATION -");

            // An existing list is cleared in place, so other references to that same list also see
            // it emptied. A null reference gets a new list, which the ref parameter hands back to
            // the caller.
            if (DokuVorlagen != null)
            {
                DokuVorlagen.Clear();
            }
            else
            {
                DokuVorlagen = new List<DokuVorlage>();
            }

            // The filter uses the TabellenId parameter, not m_TabellenInfo.Id, so configurations
            // of other tables can be read.
            string strSQL = string.Format("SELECT * FROM T_Vwg_AppDokuImport WHERE TabellenId = '{0}'", SqlWert(TabellenId));

            if (!m_DBPara.SQLAbfrage(strSQL))
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t   SQL zum Ermitteln der Dokumenten-Importkonfiguration fehlerhaft! SQL:\r\n\r\n" + strSQL + "\r\n");
                m_DBPara.Reader.Close();
                return false;
            }
            else
            {
                // No rows means success with an empty list.
                if (!m_DBPara.Reader.HasRows)
                {
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, "        \t  SQL liefert keine Werte zurueck! SQL:\r\n\r\n" + strSQL + "\r\n");
                    m_DBPara.Reader.Close();
                    return true;
                }
            }

            // These are the same required-column flags and one-time scan as in
            // HoleDokuImportkonfiguration.
            bool fgUDVTabId = false;
            bool fgUDVBezeichnerPfad = false;
            bool fgImportAktiv = false;
            bool fgSpaltenname = false;
            bool fgDateiPraefix = false;
            bool fgOrdner = false;
            bool fgBezeichnung = false;
            bool fgErstelltAm = false;
            bool fgErfasstAm = false;
            bool fgErfasstVon = false;
            bool fgBemerkung = false;
            bool fgUDVVerweis = false;
            bool fgUDVSchluesselFeld = false;
            bool fgUDVSchluesselWert = false;
            bool fgObjektBezeichner = false;
            bool fgParamsChecked = false;

            while (m_DBPara.Reader.Read())
            {
                if (!fgParamsChecked)
                {
                    for (int i = 0; i < m_DBPara.Reader.FieldCount; i++)
                    {
                        switch (m_DBPara.Reader.GetName(i))
                        {
                            case "UDVTabId":
                                fgUDVTabId = true;
                                break;
                            case "UDVBezeichnerPfad":
                                fgUDVBezeichnerPfad = true;
                                break;
                            case "ImportAktiv":
                                fgImportAktiv = true;
                                break;
                            case "Spaltenname":
                                fgSpaltenname = true;
                                break;
                            case "DateiPraefix":
                                fgDateiPraefix = true;
                                break;
                            case "Ordner":
                                fgOrdner = true;
                                break;
                            case "Bezeichnung":
                                fgBezeichnung = true;
                                break;
                            case "ErstelltAm":
                                fgErstelltAm = true;
                                break;
                            case "ErfasstAm":
                                fgErfasstAm = true;
                                break;
                            case "ErfasstVon":
                                fgErfasstVon = true;
                                break;
                            case "Bemerkung":
                                fgBemerkung = true;
                                break;
                            case "UDVVerweis":
                                fgUDVVerweis = true;
                                break;
                            case "UDVSchluesselFeld":
                                fgUDVSchluesselFeld = true;
                                break;
                            case "UDVSchluesselWert":
                                fgUDVSchluesselWert = true;
                                break;
                            case "ObjektBezeichner":
                                fgObjektBezeichner = true;
                                break;
                        }
                    }
                }

                // All 15 columns must exist, with the same all-or-nothing behaviour as above.
                if (fgUDVTabId && fgUDVBezeichnerPfad && fgImportAktiv && fgSpaltenname && fgDateiPraefix && fgOrdner && fgBezeichnung && fgErstelltAm && fgErfasstAm && fgErfasstVon && fgBemerkung && fgUDVVerweis && fgUDVSchluesselFeld && fgUDVSchluesselWert && fgObjektBezeichner)
                {
                    fgParamsChecked = true;

                    string strUDVTabId = m_DBPara.Reader["UDVTabId"].ToString().Trim();
                    string strUDVBezeichnerPfad = m_DBPara.Reader["UDVBezeichnerPfad"].ToString().Trim();
                    string strImportAktiv = m_DBPara.Reader["ImportAktiv"].ToString().Trim();
                    string strSpaltenname = m_DBPara.Reader["Spaltenname"].ToString().Trim();
                    string strDateiPraefix = m_DBPara.Reader["DateiPraefix"].ToString().Trim();
                    string strOrdner = m_DBPara.Reader["Ordner"].ToString().Trim();
                    string strBezeichnung = m_DBPara.Reader["Bezeichnung"].ToString().Trim();
                    string strErstelltAm = m_DBPara.Reader["ErstelltAm"].ToString().Trim();
                    string strErfasstAm = m_DBPara.Reader["ErfasstAm"].ToString().Trim();
                    string strErfasstVon = m_DBPara.Reader["ErfasstVon"].ToString().Trim();
                    string strBemerkung = m_DBPara.Reader["Bemerkung"].ToString().Trim();
                    string strUDVVerweis = m_DBPara.Reader["UDVVerweis"].ToString().Trim();
                    string strUDVSchluesselFeld = m_DBPara.Reader["UDVSchluesselFeld"].ToString().Trim();
                    string strUDVSchluesselWert = m_DBPara.Reader["UDVSchluesselWert"].ToString().Trim();
                    string strObjektBezeichner = m_DBPara.Reader["ObjektBezeichner"].ToString().Trim();

                    bool fgImportAktivBool = false;
                    // The same activity rule applies: the trimmed, upper-cased value must be "1",
                    // "JA" or "TRUE".
                    if (strImportAktiv.Trim().ToUpper() == "1" || strImportAktiv.Trim().ToUpper() == "JA" || strImportAktiv.Trim().ToUpper() == "TRUE")
                    {
                        fgImportAktivBool = true;
                    }

                    if (fgImportAktivBool)
                    {
                        // Templates are added to the caller's list only; m_UDVObjekt is not
                        // touched by this method.
                        DokuVorlagen.Add(new DokuVorlage(strUDVTabId, strUDVBezeichnerPfad, strSpaltenname, strDateiPraefix, strOrdner, strBezeichnung, strErstelltAm, strErfasstAm, strErfasstVon, strBemerkung, strUDVVerweis, strUDVSchluesselFeld, strUDVSchluesselWert, strObjektBezeichner));
                    }
                }
                else
                {
                    // The missing columns are listed one per line for the error log entry.
                    string strFehlende = "";
                    if (!fgUDVTabId) strFehlende += "UDVTabId\r\n";
                    if (!fgUDVBezeichnerPfad) strFehlende += "UDVBezeichnerPfad\r\n";
                    if (!fgImportAktiv) strFehlende += "ImportAktiv\r\n";
                    if (!fgSpaltenname) strFehlende += "Spaltenname\r\n";
                    if (!fgDateiPraefix) strFehlende += "DateiPraefix\r\n";
                    if (!fgOrdner) strFehlende += "Ordner\r\n";
                    if (!fgBezeichnung) strFehlende += "Bezeichnung\r\n";
                    if (!fgErstelltAm) strFehlende += "ErstelltAm\r\n";
                    if (!fgErfasstAm) strFehlende += "ErfasstAm\r\n";
                    if (!fgErfasstVon) strFehlende += "ErfasstVon\r\n";
                    if (!fgBemerkung) strFehlende += "Bemerkung\r\n";
                    if (!fgUDVVerweis) strFehlende += "UDVVerweis\r\n";
                    if (!fgUDVSchluesselFeld) strFehlende += "UDVSchluesselFeld\r\n";
                    if (!fgUDVSchluesselWert) strFehlende += "UDVSchluesselWert\r\n";
                    if (!fgObjektBezeichner) strFehlende += "ObjektBezeichner\r\n";

                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t   Einige Spalten fehlen im SQL! Fehlende Spalten:\r\n\r\n" + strFehlende + "\r\n");
                    // The reader is closed before failing; the caller's list is still empty at
                    // this point.
                    m_DBPara.Reader.Close();
                    return false;
                }
            }
            m_DBPara.Reader.Close();

            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Info, "  ENDE: \t- ERMITTELN DER EXTERNEN DOKUMENTEN-IMPORTKONFIGURATION -");
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t---------------------------------------------------------");

            // True means the list was rebuilt from this query, possibly with zero entries.
            return true;
        }

        #endregion

        #region Hilfsmethode

        /// <summary>
        /// Bereitet einen Wert fuer die Verwendung in einem SQL-Textliteral auf (Hochkommas werden verdoppelt).
        /// </summary>
        /// <param name="wert">Einzusetzender Wert.</param>
        /// <returns>Aufbereiteter Wert; leer bei null</returns>
        private static string SqlWert(object wert)
        {
            // A null value yields an empty string, so a quoted placeholder becomes '' in the SQL
            // text.
            if (wert == null) return "";
            // Single quotes are doubled so the value stays inside a single-quoted SQL literal;
            // O'Brien becomes O''Brien. Nothing else is changed, so the result fits only between
            // quotes.
            return wert.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Datagrid wird mit den Datensaetzen der uebergebenen Ids gefuellt.
        /// </summary>
        /// <param name="pdf">PDFDatensaetze Klasse</param>
        /// <returns>true-Datagrid erfolgreich gefuellt; false-Fehler bei der Datagrid-Generierung</returns>
        private bool DataGridFuellen(PDFDatensaetze pdf)
        {
            // The caller must supply at least one id, because the first element of pdf.m_Ids is
            // read without a check.
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Info, "  START:\t- DATAGRID FUELLEN -");

            // This builds a quoted, comma-separated list for the IN clause. Ids 7, 9 and 12 give
            // '7','9','12', each escaped through SqlWert.
            string strIdWhere = "'" + SqlWert(pdf.m_Ids[0]) + "'";
            if (pdf.m_Ids.Count > 1)
            {
                for (int i = 1; i < pdf.m_Ids.Count; i++)
                {
                    strIdWhere += ",'" + SqlWert(pdf.m_Ids[i]) + "'";
                }
            }

            // Informationen über die Felder einlesen
            if (!FeldInfoLesen(m_TabellenInfo.Id, ref m_MapFeldInfo, null)) return false;
            // Field info is read for both the main table and the origin table. Which map is used
            // later depends on whether pdf.m_Herkunft is null, and a failure in either call aborts
            // before the grid is reset.
            if (!FeldInfoLesen(m_TabellenInfoHerkunft.Id, ref m_MapFeldInfoHerkunft, pdf.m_Herkunft)) return false;

            // Datagrid zurücksetzen
            m_Grid.DataSource = null;

            // Datagrid füllen
            string strSQL = string.Empty;
            try
            {
                // The table's base SQL is wrapped as a subquery under alias m_SubSQLAlias and
                // filtered by its key field. Without m_Herkunft the main table's SQL and key are
                // used, otherwise those of the origin table. The ^MutterIdKlausel placeholder is
                // removed, so no parent filter applies. For example "SELECT * FROM T
                // ^MutterIdKlausel" with alias X, key Id and ids 7 and 9 gives SELECT * FROM (
                // SELECT * FROM T ) X WHERE Id IN ('7','9').
                strSQL = string.Format(@"
SELECT 
  * 
FROM 
  ( {0} ) {1} 
WHERE 
  {2} IN ({3}) ", pdf.m_Herkunft == null ? m_TabellenInfo.SQL.Replace("^MutterIdKlausel", "") : m_TabellenInfoHerkunft.SQL.Replace("^MutterIdKlausel", ""), m_SubSQLAlias, pdf.m_Herkunft == null ? m_TabellenInfo.SchluesselFeld : m_TabellenInfoHerkunft.SchluesselFeld, strIdWhere);

                // The complete SQL is logged only when debug mode is on and a log exists.
                if (m_fgDebug && m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Datagrid SQL:\r\n\r\n{0}\r\n", strSQL));

                // Adapter and command come from m_DBHerkunft's provider factory and run on its
                // connection, so the grid data always comes from the origin database whichever
                // table info was chosen.
                var da = m_DBHerkunft.m_DbFactory.CreateDataAdapter();
                da.SelectCommand = m_DBHerkunft.m_DbFactory.CreateCommand();
                da.SelectCommand.CommandText = strSQL;
                da.SelectCommand.Connection = m_DBHerkunft.Verbindung;

                DataSet ds = new DataSet();
                try
                {
                    // The result is stored as table "SachdatenTabelle" and the grid is bound to
                    // its default view. On failure both the exception and the SQL are logged, and
                    // the grid keeps the null DataSource set just before.
                    da.Fill(ds, "SachdatenTabelle");
                    m_Grid.DataSource = ds.Tables["SachdatenTabelle"].DefaultView;
                }
                catch (Exception ex)
                {
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Laden des Datagrid fehlgeschlagen! Ausnahme:\r\n\r\n{0}\r\n", ex.ToString()));
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Laden des Datagrid fehlgeschlagen! SQL:\r\n\r\n{0}\r\n", strSQL));
                    return false;
                }

                // Auto-generation is turned off and existing columns are removed. Only result
                // columns with field info and a handled type get a visible grid column; the other
                // data stays in the bound table without a column.
                m_Grid.AutoGenerateColumns = false;
                m_Grid.Columns.Clear();

                string strColumnname = string.Empty;
                AppFeldInfo FeldInfo;
                Hashtable mapFeldInfo;
                AppTabellenInfo TabellenInfo;
                // The field map and table info are chosen from the same source as the query, so
                // column names are looked up in the matching map.
                if (pdf.m_Herkunft == null)
                {
                    mapFeldInfo = m_MapFeldInfo;
                    TabellenInfo = m_TabellenInfo;
                }
                else
                {
                    mapFeldInfo = m_MapFeldInfoHerkunft;
                    TabellenInfo = m_TabellenInfoHerkunft;
                }

                // Tables[0] is the data table, because it was filled first. The lookup tables
                // added to ds inside this loop come after it and do not disturb the iteration over
                // its columns.
                foreach (DataColumn col in ds.Tables[0].Columns)
                {
                    strColumnname = col.ColumnName;

                    // Lookup is by the exact column name as key in the Hashtable, so a difference
                    // in case means no column is created.
                    if (mapFeldInfo.ContainsKey(strColumnname))
                    {
                        FeldInfo = (AppFeldInfo)mapFeldInfo[strColumnname];

                        // A non-empty Referenz_SQL takes precedence over the field type: such a
                        // field always becomes a combo box column, whatever FeldTyp says.
                        if (FeldInfo.Referenz_SQL != "")
                        {
                            #region COMBOBOX

                            string sSql = FeldInfo.Referenz_SQL;
                            da = m_DBHerkunft.m_DbFactory.CreateDataAdapter();
                            da.SelectCommand = m_DBHerkunft.m_DbFactory.CreateCommand();

                            string strMutterfilter = "";
                            // The parent clause's ^MutterId placeholder is filled according to
                            // MutterIdFeld_Typ. Text types are quoted and escaped, Guid types go
                            // through Allgemein.SQLGuidListe, and any other type is inserted as it
                            // is. Without a parent value the placeholder becomes NULL. For example
                            // "MutterId = ^MutterId" with type Int32 and value 42 gives "MutterId
                            // = 42", and with type String and value A'B gives "MutterId = 'A''B'".
                            if (!string.IsNullOrEmpty(FeldInfo.Referenz_MutterIdKlausel))
                            {
                                strMutterfilter = FeldInfo.Referenz_MutterIdKlausel;

                                if (!string.IsNullOrEmpty(TabellenInfo.MutterIdWert))
                                {
                                    if (Regex.IsMatch(TabellenInfo.MutterIdFeld_Typ, "String|Object", RegexOptions.IgnoreCase))
                                        strMutterfilter = strMutterfilter.Replace("^MutterId", "'" + SqlWert(TabellenInfo.MutterIdWert) + "'");
                                    else if (Regex.IsMatch(TabellenInfo.MutterIdFeld_Typ, "Guid", RegexOptions.IgnoreCase))
                                        strMutterfilter = strMutterfilter.Replace("^MutterId", Allgemein.SQLGuidListe(TabellenInfo.MutterIdWert));
                                    else
                                        strMutterfilter = strMutterfilter.Replace("^MutterId", TabellenInfo.MutterIdWert);
                                }
                                else
                                    strMutterfilter = strMutterfilter.Replace("^MutterId", "NULL");
                            }
                            // ^MutterIdKlausel in the lookup SQL is replaced by the prepared
                            // filter, or by nothing when no clause is configured. ^IdKlausel is
                            // always removed, so the lookup returns all key/value pairs, not just
                            // those in the grid.
                            sSql = sSql.Replace("^MutterIdKlausel", strMutterfilter);
                            sSql = sSql.Replace("^IdKlausel", string.Empty);

                            da.SelectCommand.CommandText = sSql;
                            da.SelectCommand.Connection = m_DBHerkunft.Verbindung;
                            // Lookup rows are added to the same DataSet under a table named after
                            // the field. The query must return columns Schluessel and Wert, which
                            // serve as ValueMember and DisplayMember below.
                            da.Fill(ds, FeldInfo.FeldName);

                            var ColComboBox = new DataGridViewComboBoxColumn();
                            // The value type is resolved as "System." plus FeldTyp. This works for
                            // core names such as Int32, String, Guid or DateTime; for any other
                            // name Type.GetType returns null and the type is left unset.
                            ColComboBox.ValueType = System.Type.GetType("System." + FeldInfo.FeldTyp);
                            ColComboBox.HeaderText = FeldInfo.Name;
                            ColComboBox.ToolTipText = FeldInfo.FeldBeschreibung;
                            ColComboBox.DataPropertyName = FeldInfo.FeldName;
                            ColComboBox.ValueMember = "Schluessel";
                            ColComboBox.DisplayMember = "Wert";
                            ColComboBox.DataSource = ds.Tables[FeldInfo.FeldName];
                            // With display style Nothing, used only for the current cell, cells
                            // show plain text and the drop-down button appears only in the cell
                            // being edited.
                            ColComboBox.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
                            ColComboBox.DisplayStyleForCurrentCellOnly = true;
                            ColComboBox.SortMode = DataGridViewColumnSortMode.Automatic;

                            m_Grid.Columns.Add(ColComboBox);

                            #endregion
                        }
                        else
                            if (Regex.IsMatch(FeldInfo.FeldTyp, "String|Object", RegexOptions.IgnoreCase))
                        {
                            #region TEXTFELD

                            // Text columns are bound by field name and keep the type named in
                            // FeldTyp. Because IsMatch looks for the pattern anywhere in the text,
                            // any type name containing "String" or "Object" ends up here before
                            // the Guid and number checks.
                            var ColTextBox = new DataGridViewTextBoxColumn();
                            ColTextBox.ValueType = System.Type.GetType("System." + FeldInfo.FeldTyp);
                            ColTextBox.HeaderText = FeldInfo.Name;
                            ColTextBox.ToolTipText = FeldInfo.FeldBeschreibung;
                            ColTextBox.DataPropertyName = FeldInfo.FeldName;
                            m_Grid.Columns.Add(ColTextBox);

                            #endregion
                        }
                        else
                                if (Regex.IsMatch(FeldInfo.FeldTyp, "Guid", RegexOptions.IgnoreCase))
                        {
                            #region IDFELD

                            // Guid fields are bound but hidden and read-only, so their values stay
                            // available in the row without being shown or edited.
                            var ColTextBox = new DataGridViewTextBoxColumn();
                            ColTextBox.ValueType = System.Type.GetType("System." + FeldInfo.FeldTyp);
                            ColTextBox.HeaderText = FeldInfo.Name;
                            ColTextBox.ToolTipText = FeldInfo.FeldBeschreibung;
                            ColTextBox.DataPropertyName = FeldInfo.FeldName;
                            ColTextBox.ReadOnly = true;
                            ColTextBox.Visible = false;
                            m_Grid.Columns.Add(ColTextBox);

                            #endregion
                        }
                        else
                                    if (Allgemein.IstTypZahl(FeldInfo.FeldTyp))
                        {
                            #region ZAHLENFELD

                            // Fields that Allgemein.IstTypZahl accepts as numeric get a text
                            // column whose cells and header are right-aligned.
                            var ColTextBox = new DataGridViewTextBoxColumn();
                            ColTextBox.ValueType = System.Type.GetType("System." + FeldInfo.FeldTyp);
                            ColTextBox.HeaderText = FeldInfo.Name;
                            ColTextBox.ToolTipText = FeldInfo.FeldBeschreibung;
                            ColTextBox.DataPropertyName = FeldInfo.FeldName;

                            m_Grid.Columns.Add(ColTextBox);
                            // Columns.Count - 1 addresses the column added on the line before.
                            m_Grid.Columns[m_Grid.Columns.Count - 1].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                            m_Grid.Columns[m_Grid.Columns.Count - 1].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                            #endregion
                        }
                        else
                                        if (FeldInfo.FeldTyp == "Boolean")
                        {
                            #region CHECKED

                            // The type is compared exactly and case-sensitively here, unlike the
                            // regex checks above, so "boolean" would fall through to the warning.
                            var ColCheckBox = new DataGridViewCheckBoxColumn();
                            ColCheckBox.ValueType = System.Type.GetType("System." + FeldInfo.FeldTyp);
                            ColCheckBox.HeaderText = FeldInfo.Name;
                            ColCheckBox.ToolTipText = FeldInfo.FeldBeschreibung;
                            ColCheckBox.DataPropertyName = FeldInfo.FeldName;
                            ColCheckBox.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                            ColCheckBox.SortMode = DataGridViewColumnSortMode.Automatic;
                            m_Grid.Columns.Add(ColCheckBox);

                            #endregion
                        }
                        else
                                            if (FeldInfo.FeldTyp == "DateTime")
                        {
                            #region DATETIME

                            // Date fields are shown as centred text columns; no date picker is
                            // created.
                            var ColDateTimePic = new DataGridViewTextBoxColumn();
                            ColDateTimePic.ValueType = System.Type.GetType("System." + FeldInfo.FeldTyp);
                            ColDateTimePic.HeaderText = FeldInfo.Name;
                            ColDateTimePic.ToolTipText = FeldInfo.FeldBeschreibung;
                            ColDateTimePic.DataPropertyName = FeldInfo.FeldName;
                            ColDateTimePic.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                            m_Grid.Columns.Add(ColDateTimePic);

                            #endregion
                        }
                        else
                        {
                            // Any other type only produces a warning and gets no grid column.
                            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("        \t  Feldtyp: {0} nicht definiert", FeldInfo.FeldTyp));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from a lookup query, is logged and false is
                // returned. The grid may then already be bound with only some of its columns
                // built.
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Laden des Datagrid fehlgeschlagen! Ausnahme:\r\n\r\n{0}\r\n", ex.ToString()));
                return false;
            }

            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Info, "  ENDE: \t- DATAGRID FUELLEN -");

            // True means the grid is bound and a column exists for every field with a known type.
            return true;
        }

        /// <summary>
        /// Holen der Objektangaben und der Objektdaten zum gegebenen Objekt.
        /// </summary>
        /// <param name="ObjektId">Id des zu lesenden Objektes.</param>
        /// <param name="herkunft">Herkunft der Daten.</param>
        /// <returns>True: Lesen der Objekte erfolgreich; False: Fehler beim Lesen der Objekte</returns>
        private bool ObjektHolen(string ObjektId, ObjektHerkunft herkunft)
        {
            // This collects the object's main SQL, its data source and the list of data queries
            // whose rows supply field name/value pairs.
            ObjektSQL Objekt = new ObjektSQL();

            // The object type comes from the current table info and is escaped before it is placed
            // in the literal.
            string strSQL = string.Format("SELECT * FROM T_Vwg_AppObjekte WHERE ObjektTyp = '{0}'", SqlWert(m_TabellenInfo.App_ObjektTyp));
            if (!m_DBPara.SQLAbfrage(strSQL))
            {
                // The reader is closed only if one exists, then the method fails without a log
                // entry.
                if (m_DBPara.Reader != null) m_DBPara.Reader.Close();
                return false;
            }

            bool fgExterneDatei = false;
            // The column ExterneDateienSQL is optional and is matched case-insensitively by
            // upper-casing both names. It is read below only when it exists, so configurations
            // without it still load.
            for (int i = 0; i < m_DBPara.Reader.FieldCount; i++)
            {
                if (m_DBPara.Reader.GetName(i).ToUpper() == "ExterneDateienSQL".ToUpper())
                {
                    fgExterneDatei = true;
                }
            }

            // Only the first row for this object type is used.
            if (m_DBPara.Reader.Read())
            {
                Objekt.m_Typ = m_DBPara.Reader["ObjektTyp"].ToString().Trim();
                Objekt.m_SQL = m_DBPara.Reader["SQL"].ToString().Trim();
                if (fgExterneDatei)
                {
                    Objekt.m_ExterneDateienSQL = m_DBPara.Reader["ExterneDateienSQL"].ToString().Trim();
                }
                Objekt.m_Datenquelle = m_DBPara.Reader["Datenquelle"].ToString().Trim();
                Objekt.m_ObjektHierarchie = Convert.ToBoolean(m_DBPara.Reader["ObjektHierarchie"]);

                // The object's own DatenSQL becomes the first data query and uses the object's
                // data source.
                DatenSQL tmpDatenSQL = new DatenSQL();
                tmpDatenSQL.m_Typ = Objekt.m_Typ;
                tmpDatenSQL.m_SQL = m_DBPara.Reader["DatenSQL"].ToString().Trim();
                tmpDatenSQL.m_Datenquelle = Objekt.m_Datenquelle;

                Objekt.m_DatenSQLs.Add(tmpDatenSQL);
            }
            if (m_DBPara.Reader != null) m_DBPara.Reader.Close();

            // Further data queries from T_Vwg_AppObjekte_Daten are appended in Thema order. If
            // this query fails, no error is raised and the method goes on with the queries
            // collected so far.
            string strSQL2 = string.Format("SELECT * FROM T_Vwg_AppObjekte_Daten WHERE ObjektTyp = '{0}' ORDER BY Thema", SqlWert(Objekt.m_Typ));
            if (m_DBPara.SQLAbfrage(strSQL2))
            {
                while (m_DBPara.Reader.Read())
                {
                    DatenSQL tmpDatenSQL = new DatenSQL();
                    tmpDatenSQL.m_Typ = Objekt.m_Typ;
                    tmpDatenSQL.m_SQL = m_DBPara.Reader["SQL"].ToString().Trim();
                    tmpDatenSQL.m_Datenquelle = m_DBPara.Reader["Datenquelle"].ToString().Trim();

                    Objekt.m_DatenSQLs.Add(tmpDatenSQL);
                }
            }
            if (m_DBPara.Reader != null) m_DBPara.Reader.Close();

            try
            {
                // Each data query first connects m_DBObjekte to its own data source, because the
                // sources may differ from query to query. Queries that are blank after whitespace
                // are skipped after connecting.
                foreach (DatenSQL d in Objekt.m_DatenSQLs)
                {
                    // Verbindung mit der Datenquelle herstellen
                    if (!ObjektDatenQuelleVerbinden(d.m_Datenquelle))
                    {
                        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Verbinden mit der Datenbank! Datenquelle: {0}", d.m_Datenquelle));
                        return false;
                    }

                    if (!string.IsNullOrWhiteSpace(d.m_SQL))
                    {
                        // Lesen der Daten
                        if (m_DBObjekte.SQLAbfrage(d.m_SQL))
                        {
                            // Every row returned is read and filtered here by comparing the
                            // trimmed ObjektId with the parameter as an exact, case-sensitive
                            // match. So the query may return data for many objects.
                            while (m_DBObjekte.Reader.Read())
                            {
                                if (m_DBObjekte.Reader["ObjektId"].ToString().Trim() == ObjektId)
                                {
                                    UDVDaten tmpUDVDaten = new UDVDaten();
                                    tmpUDVDaten.m_ObjektTyp = m_UDVObjekt.m_ObjektTyp;
                                    tmpUDVDaten.m_ObjektId = m_UDVObjekt.m_ObjektId;
                                    // Each matching row adds one FeldName/FeldWert pair, trimmed,
                                    // to m_UDVObjekt.m_Daten. Rows with the same field name are
                                    // all kept, in reader order.
                                    tmpUDVDaten.m_FeldName = m_DBObjekte.Reader["FeldName"].ToString().Trim();
                                    tmpUDVDaten.m_FeldWert = m_DBObjekte.Reader["FeldWert"].ToString().Trim();
                                    m_UDVObjekt.m_Daten.Add(tmpUDVDaten);
                                }
                            }
                            m_DBObjekte.Reader.Close();
                        }
                        else
                        {
                            // A failing data query stops the method with false. Pairs already
                            // added by earlier queries remain in m_UDVObjekt.m_Daten.
                            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausfuehren des SQL:\r\n\r\n{0}\r\n", d.m_SQL));
                            return false;
                        }
                    }
                }

                // Verbindung mit der Datenquelle herstellen
                if (!ObjektDatenQuelleVerbinden(Objekt.m_Datenquelle))
                {
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Verbinden mit der Datenbank! Datenquelle: {0}", Objekt.m_Datenquelle));
                    return false;
                }

                // Lesen der Daten
                if (m_DBObjekte.SQLAbfrage(Objekt.m_SQL))
                {
                    // After reconnecting to the object's main data source, rows are scanned until
                    // the first one whose trimmed ObjektId equals the parameter. If none matches,
                    // the header fields of m_UDVObjekt stay unchanged and the method still returns
                    // true.
                    while (m_DBObjekte.Reader.Read())
                    {
                        if (m_DBObjekte.Reader["ObjektId"].ToString().Trim() == ObjektId)
                        {
                            m_UDVObjekt.m_ObjektId = ObjektId;
                            m_UDVObjekt.m_ObjektTyp = m_TabellenInfo.App_ObjektTyp;
                            m_UDVObjekt.m_ObjektName = m_DBObjekte.Reader["ObjektName"].ToString().Trim();
                            m_UDVObjekt.m_Textzusatz = m_DBObjekte.Reader["Textzusatz"].ToString().Trim();
                            m_UDVObjekt.m_ObjektBezeichner = m_DBObjekte.Reader["ObjektBezeichner"].ToString().Trim();
                            // The identifier is looked up while the m_DBObjekte reader is still
                            // open; that lookup uses m_DBHerkunft, and the reader is closed after
                            // the break.
                            m_UDVObjekt.m_Bezeichner = BezeichnerErmitteln(ObjektId, herkunft);
                            break;
                        }
                    }
                    m_DBObjekte.Reader.Close();
                }
                else
                {
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausfuehren des SQL:\r\n\r\n{0}\r\n", Objekt.m_SQL));
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged here, not the stack trace that the grid
                // method logs.
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Lesen der UDVObjekte! Ausnahme:\r\n\r\n{0}\r\n", ex.Message.ToString()));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Ermittelt für das gegebene Sachdatenobjekt den Bezeichner.
        /// </summary>
        /// <param name="ObjektId">Objektid des Sachdatenobjektes.</param>
        /// <param name="herkunft">Herkunft der Daten.</param>
        /// <returns>string leer-wenn die Abfrage ins leere läuft; ansonsten der String des Bezeichners</returns>
        private string BezeichnerErmitteln(string ObjektId, ObjektHerkunft herkunft)
        {
            string strBezeichner = "";

            // ^ObjektId in App_BezeichnerSQL is replaced by the escaped id without adding quotes,
            // so the template must contain them itself if the key is text. For example "WHERE Id =
            // '^ObjektId'" with id 7 gives "WHERE Id = '7'".
            string strSQL = m_TabellenInfo.App_BezeichnerSQL.Replace("^ObjektId", SqlWert(ObjektId));

            // Verbindung mit der Datenquelle herstellen
            if (!DatenQuelleVerbinden(m_TabellenInfo.DatenQuelle, herkunft))
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Verbinden mit der Datenbank! Datenquelle: {0}", m_TabellenInfo.DatenQuelle));
                return "";
            }

            // A failed query returns the empty string without a log entry, just like an empty
            // result.
            if (!m_DBHerkunft.SQLAbfrage(strSQL))
            {
                return strBezeichner;
            }

            // Only the Bezeichner column of the first row is used; further rows are ignored.
            if (m_DBHerkunft.Reader.HasRows)
            {
                if (m_DBHerkunft.Reader.Read())
                {
                    strBezeichner = m_DBHerkunft.Reader["Bezeichner"].ToString().Trim();
                }
            }
            // The reader is closed so m_DBHerkunft can be used by the next query.
            m_DBHerkunft.Reader.Close();

            return strBezeichner;
        }
        #endregion
    }
}
