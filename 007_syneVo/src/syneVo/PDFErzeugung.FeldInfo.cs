/*
 * Loads the field definitions of one table from T_Sachdaten_Felder, together with any matching
 * rows of T_Sachdaten_Felder_Hierarchie, into AppFeldInfo objects for PDF generation.
 * FeldInfoLesen chooses one of two database connections depending on whether a herkunft object is
 * passed, runs the same query on it, and copies each result row into a new AppFeldInfo. Each
 * object goes both into the caller's Hashtable, keyed by FeldName, and into the field
 * m_FeldInfoListe, which keeps the query's group-then-index order. Optional columns are detected
 * from the result schema first, so rows from tables that lack them still load. A second pass
 * copies each level-one hierarchy reference SQL to the deeper levels of the same hierarchy, and
 * the parent-id field's type is written back into m_TabellenInfo.
 */
#region Using-Direktiven
using System;

using System.Collections.Generic;

using System.Collections;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using DevExpress.XtraPrinting;
using DevExpress.Drawing;

using syvaVio;
#endregion

namespace syneVo
{
    public partial class PDFErzeugung
    {
        #region Private Methoden


        /// <summary>
        /// Infos zu Feldinfo aus Datenbank holen
        /// </summary>
        private bool FeldInfoLesen(string TabId, ref Hashtable MapFeldInfo, ObjektHerkunft herkunft)
        {
            // Returns true once the chosen query has been read to the end, and false when the
            // query fails or any row cannot be mapped; on false the collections keep whatever was
            // added before the failure. Only the nullness of herkunft matters: null reads through
            // m_DBPara, anything else through m_DBParaHerkunft. m_TabellenInfo is dereferenced for
            // every row, so it must be assigned before the call or the first row ends the read
            // with false.
            if (m_Log != null)
            {
                // The separator and START line open this step in the log; the matching ENDE lines
                // are written only on the successful path, so an early false return leaves the
                // block without an end marker.
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ------\t------------------");
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  START:\t- FELDINFO LESEN -");
            }

            // Holds the query text; each branch builds its own copy, although both branches send
            // identical SQL.
            string strSQL;

            // Maps a hierarchy name to the SQL_Referenz of its level-one field; filled while rows
            // are read and used afterwards to hand that reference to the deeper levels of the same
            // hierarchy.
            Dictionary<string, string> hierSQLRef = new Dictionary<string, string>();

            // Both collections are emptied before the query runs, so an early false return leaves
            // the caller with empty or partly filled collections rather than the fields of a
            // previously loaded table. MapFeldInfo is cleared and filled in place; the reference
            // passed in is never reassigned.
            MapFeldInfo.Clear();
            // m_FeldInfoListe is a field of the class, so its contents outlive this call; it holds
            // the same objects as MapFeldInfo but keeps the row order, which a Hashtable does not.
            m_FeldInfoListe.Clear();

            // Single quotes are doubled before the id is placed inside the quoted SQL literal, so
            // an id such as A'B becomes A''B and its quote cannot end the string early. A null
            // TabId becomes an empty string instead of throwing at Replace.
            string tabIdSql = (TabId ?? "").Replace("'", "''");

            // The two branches differ only in the connection object they read from and in the set
            // of optional PDF columns they look for; a change to the row mapping usually has to be
            // made in both.
            if (herkunft == null)
            {
                //für MoRE
                try
                {
                    // GruppeNeu takes App_FeldGruppe when it is not null and otherwise FeldGruppe;
                    // IndexNeu takes App_FeldIndex only when it is not null and greater than zero.
                    // Example: FeldIndex 5 with App_FeldIndex null or 0 gives 5, with
                    // App_FeldIndex 3 gives 3. ORDER BY 1, 2 sorts on these two computed columns,
                    // which fixes the order objects enter m_FeldInfoListe. The LEFT JOIN keeps
                    // fields without a hierarchy row, whose Hier columns then come back null.
                    strSQL = string.Format(@"SELECT
                                        IIF(IsNull(App_FeldGruppe), FeldGruppe, App_FeldGruppe) AS GruppeNeu,
                                        IIF(IsNull(App_FeldIndex), FeldIndex, IIF(App_FeldIndex > 0, App_FeldIndex, FeldIndex)) AS IndexNeu,
                                        T_Sachdaten_Felder.*, 
                                        T_Sachdaten_Felder_Hierarchie.Name AS HierName, 
                                        T_Sachdaten_Felder_Hierarchie.Stufe AS HierStufe, 
                                        T_Sachdaten_Felder_Hierarchie.SQL_Auswahl AS HierSQL, 
                                        T_Sachdaten_Felder_Hierarchie.SQL_Referenz AS HierSQLRef 
                                      FROM 
                                        T_Sachdaten_Felder
                                        LEFT JOIN T_Sachdaten_Felder_Hierarchie ON (T_Sachdaten_Felder.TabellenId = T_Sachdaten_Felder_Hierarchie.TabellenId 
                                                                               AND  T_Sachdaten_Felder.FeldName = T_Sachdaten_Felder_Hierarchie.FeldName) 
                                      WHERE 
                                        T_Sachdaten_Felder.TabellenId = '{0}'
                                      ORDER BY
                                        1, 2", tabIdSql);

                    // On success SQLAbfrage leaves the result readable through m_DBPara.Reader,
                    // which everything below reads; on failure the method returns false before any
                    // row is mapped.
                    if (!m_DBPara.SQLAbfrage(strSQL))
                    {
                        return false;
                    }

                    #region /************** Potenzielle neue Werte prüfen *****************/
                    // One flag per optional column; each starts false and is set only if the
                    // result set really contains that column, so the row loop never asks the
                    // reader for a column the table lacks.
                    bool b_App_UeberschriftGroessePDF = false;
                    bool b_App_UeberschriftFarbePDF = false;
                    bool b_App_LeerzeichenPDF = false;
                    bool b_App_PDF_sichtbar = false;
                    bool b_App_PDF_ausblenden = false;
                    bool b_App_PDF_NichtLeer = false;
                    bool b_PersonenbezogeneDaten = false;
                    bool b_App_Ereigniswertung = false;
                    bool b_App_InInhaltSichtbar = false;
                    bool b_App_NebeneinanderGruppieren = false;
                    bool b_App_NebeneinanderGruppierenVertikalAnordnen = false;
                    bool b_App_NurEinfuegenBeiObjektNummern = false;
                    bool b_App_FeldHoehe = false;
                    bool b_App_FeldWeite = false;
                    bool b_App_FeldFarbe = false;
                    bool b_App_Einheit = false;
                    bool b_App_EinheitWeite = false;
                    bool b_App_UeberschriftAusblenden = false;
                    bool b_App_UeberschriftWeite = false;
                    bool b_App_PlatzhalterTextAusblenden = false;
                    bool b_App_ButtonfelderHorizontalAnordnen = false;
                    bool b_App_ButtonfelderHorizontalFuellen = false;
                    bool b_App_Constraint = false;
                    bool b_App_AuswahllisteFarben = false;
                    bool b_App_FeldSchriftformat = false;
                    //für MoRE
                    for (int fi = 0; fi < m_DBPara.Reader.FieldCount; fi++)
                    {
                        // Names are compared in upper case, so the check ignores the casing the
                        // database reports. Every test runs for every column, so their order does
                        // not matter, and a column matching none of them is simply ignored.
                        if (m_DBPara.Reader.GetName(fi).ToUpper() == "App_UeberschriftGroessePDF".ToUpper())
                        {
                            b_App_UeberschriftGroessePDF = true;
                        }
                        if (m_DBPara.Reader.GetName(fi).ToUpper() == "App_UeberschriftFarbePDF".ToUpper())
                        {
                            b_App_UeberschriftFarbePDF = true;
                        }
                        if (m_DBPara.Reader.GetName(fi).ToUpper() == "App_LeerzeichenPDF".ToUpper())
                        {
                            b_App_LeerzeichenPDF = true;
                        }
                        if (m_DBPara.Reader.GetName(fi).ToUpper() == "App_PDF_sichtbar".ToUpper())
                        {
                            b_App_PDF_sichtbar = true;
                        }
                        if (m_DBPara.Reader.GetName(fi).ToUpper() == "App_PDF_ausblenden".ToUpper())
                        {
                            b_App_PDF_ausblenden = true;
                        }
                        if (m_DBPara.Reader.GetName(fi).ToUpper() == "App_PDF_NichtLeer".ToUpper())
                        {
                            b_App_PDF_NichtLeer = true;
                        }
                        // PersonenbezogeneDaten has no App_ prefix but is detected and read like
                        // the other optional columns.
                        if (m_DBPara.Reader.GetName(fi).ToUpper() == "PersonenbezogeneDaten".ToUpper())
                        {
                            b_PersonenbezogeneDaten = true;
                        }
                        if (m_DBPara.Reader.GetName(fi).ToUpper() == "App_Ereigniswertung".ToUpper())
                        {
                            b_App_Ereigniswertung = true;
                        }
                        if (m_DBPara.Reader.GetName(fi).ToUpper() == "App_InInhaltSichtbar".ToUpper())
                        {
                            b_App_InInhaltSichtbar = true;
                        }
                        if (m_DBPara.Reader.GetName(fi).ToUpper() == "App_NebeneinanderGruppieren".ToUpper())
                        {
                            b_App_NebeneinanderGruppieren = true;
                        }
                        if (m_DBPara.Reader.GetName(fi).ToUpper() == "App_NebeneinanderGruppierenVertikalAnordnen".ToUpper())
                        {
                            b_App_NebeneinanderGruppierenVertikalAnordnen = true;
                        }
                        if (m_DBPara.Reader.GetName(fi).ToUpper() == "App_NurEinfuegenBeiObjektNummern".ToUpper())
                        {
                            b_App_NurEinfuegenBeiObjektNummern = true;
                        }
                        if (m_DBPara.Reader.GetName(fi).ToUpper() == "App_FeldHoehe".ToUpper())
                        {
                            b_App_FeldHoehe = true;
                        }
                        if (m_DBPara.Reader.GetName(fi).ToUpper() == "App_FeldWeite".ToUpper())
                        {
                            b_App_FeldWeite = true;
                        }
                        if (m_DBPara.Reader.GetName(fi).ToUpper() == "App_FeldFarbe".ToUpper())
                        {
                            b_App_FeldFarbe = true;
                        }
                        if (m_DBPara.Reader.GetName(fi).ToUpper() == "App_Einheit".ToUpper())
                        {
                            b_App_Einheit = true;
                        }
                        if (m_DBPara.Reader.GetName(fi).ToUpper() == "App_EinheitWeite".ToUpper())
                        {
                            b_App_EinheitWeite = true;
                        }
                        if (m_DBPara.Reader.GetName(fi).ToUpper() == "App_UeberschriftAusblenden".ToUpper())
                        {
                            b_App_UeberschriftAusblenden = true;
                        }
                        if (m_DBPara.Reader.GetName(fi).ToUpper() == "App_UeberschriftWeite".ToUpper())
                        {
                            b_App_UeberschriftWeite = true;
                        }
                        if (m_DBPara.Reader.GetName(fi).ToUpper() == "App_PlatzhalterTextAusblenden".ToUpper())
                        {
                            b_App_PlatzhalterTextAusblenden = true;
                        }
                        if (m_DBPara.Reader.GetName(fi).ToUpper() == "App_ButtonfelderHorizontalAnordnen".ToUpper())
                        {
                            b_App_ButtonfelderHorizontalAnordnen = true;
                        }
                        if (m_DBPara.Reader.GetName(fi).ToUpper() == "App_ButtonfelderHorizontalFuellen".ToUpper())
                        {
                            b_App_ButtonfelderHorizontalFuellen = true;
                        }
                        if (m_DBPara.Reader.GetName(fi).ToUpper() == "App_Constraint".ToUpper())
                        {
                            b_App_Constraint = true;
                        }
                        if (m_DBPara.Reader.GetName(fi).ToUpper() == "App_AuswahllisteFarben".ToUpper())
                        {
                            b_App_AuswahllisteFarben = true;
                        }
                        if (m_DBPara.Reader.GetName(fi).ToUpper() == "App_FeldSchriftformat".ToUpper())
                        {
                            b_App_FeldSchriftformat = true;
                        }
                    }
                    #endregion

                    // Each row yields exactly one AppFeldInfo; the same instance is added to both
                    // collections at the end of the loop body.
                    while (m_DBPara.Reader.Read())
                    {
                        AppFeldInfo info = new AppFeldInfo();

                        // DBNull.ToString() returns an empty string, so a null text column becomes
                        // an empty string after Trim rather than throwing.
                        info.FeldName = m_DBPara.Reader["FeldName"].ToString().Trim();
                        info.FeldAlias = m_DBPara.Reader["FeldAlias"].ToString().Trim();
                        info.FeldGruppe = m_DBPara.Reader["FeldGruppe"].ToString().Trim();
                        // FeldIndex goes through its string form; an empty or non-numeric value
                        // makes Convert.ToInt32 throw FormatException, which the outer catch turns
                        // into a message and a false result for the whole table.
                        info.FeldIndex = System.Convert.ToInt32(m_DBPara.Reader["FeldIndex"].ToString().Trim());
                        info.FeldTyp = m_DBPara.Reader["FeldTyp"].ToString().Trim();
                        info.FeldBeschreibung = m_DBPara.Reader["FeldBeschreibung"].ToString().Trim();
                        // Convert.ToBoolean throws on DBNull, so these flag columns must hold a
                        // value in every row or the whole read fails.
                        info.sichtbar = System.Convert.ToBoolean(m_DBPara.Reader["sichtbar"]);
                        info.editierbar = System.Convert.ToBoolean(m_DBPara.Reader["editierbar"]);
                        info.nichtLeer = System.Convert.ToBoolean(m_DBPara.Reader["NichtLeer"]);
                        info.AutoRefresh = System.Convert.ToBoolean(m_DBPara.Reader["AutoRefresh"]);
                        info.UnsichtbarBasisversion = System.Convert.ToBoolean(m_DBPara.Reader["UnsichtbarBasisversion"]);
                        info.fixiert = System.Convert.ToBoolean(m_DBPara.Reader["fixiert"]);
                        info.Format = m_DBPara.Reader["Format"].ToString().Trim();
                        info.Steuerelement = m_DBPara.Reader["Steuerelement"].ToString().Trim();
                        info.Referenz_SQL = m_DBPara.Reader["Referenz_SQL"].ToString().Trim();
                        info.Auswahl_SQL = m_DBPara.Reader["Auswahl_SQL"].ToString().Trim();
                        info.Valid_SQL = m_DBPara.Reader["Valid_SQL"].ToString().Trim();
                        info.Valid_SQL_Alternativ = m_DBPara.Reader["Valid_SQL_Alternativ"].ToString().Trim();
                        info.Valid_Meldung = m_DBPara.Reader["Valid_Meldung"].ToString().Trim();

                        // für MoRE seit 03.11.2023
                        //PersonenbezogeneDaten
                        if (b_PersonenbezogeneDaten)
                        {//für MoRE
                            // When the column is absent the property is not assigned at all and
                            // keeps the value a newly constructed AppFeldInfo has.
                            info.PersonenbezogeneDaten = System.Convert.ToBoolean(m_DBPara.Reader["PersonenbezogeneDaten"]);
                        }

                        // Only trailing whitespace is removed from App_FeldAlias, unlike the other
                        // text columns, so leading spaces in the alias are kept.
                        info.App_FeldAlias = m_DBPara.Reader["App_FeldAlias"].ToString().TrimEnd();
                        info.App_PlatzhalterText = m_DBPara.Reader["App_PlatzhalterText"].ToString().Trim();
                        info.App_Standardwert = m_DBPara.Reader["App_Standardwert"].ToString().Trim();
                        info.App_FeldGruppe = m_DBPara.Reader["App_FeldGruppe"].ToString().Trim();
                        // A null or blank App_FeldIndex maps to 0, the same value the query treats
                        // as "fall back to FeldIndex" when it computes IndexNeu; a non-blank value
                        // that is not an integer still throws and ends the read.
                        if (string.IsNullOrWhiteSpace(m_DBPara.Reader["App_FeldIndex"].ToString()))
                        {
                            info.App_FeldIndex = 0;
                        }
                        else
                        {
                            info.App_FeldIndex = System.Convert.ToInt32(m_DBPara.Reader["App_FeldIndex"].ToString().Trim());
                        }
                        // App_sichtbar, App_NichtLeer, App_Suchfeld and App_Barcodescanner are
                        // read without a presence check, so these columns must exist and be
                        // non-null in every row.
                        info.App_sichtbar = System.Convert.ToBoolean(m_DBPara.Reader["App_sichtbar"]);
                        info.App_NichtLeer = System.Convert.ToBoolean(m_DBPara.Reader["App_NichtLeer"]);

                        info.App_Steuerelement = m_DBPara.Reader["App_Steuerelement"].ToString().Trim();
                        info.App_Anordnung = m_DBPara.Reader["App_Anordnung"].ToString().Trim();
                        info.App_AutomatischFuellen = m_DBPara.Reader["App_AutomatischFuellen"].ToString().Trim();
                        info.App_Suchfeld = System.Convert.ToBoolean(m_DBPara.Reader["App_Suchfeld"]);
                        // Same blank-to-zero rule as App_FeldIndex: a null or whitespace-only
                        // value becomes 0 before Convert.ToInt32 could fail on it.
                        if (string.IsNullOrWhiteSpace(m_DBPara.Reader["App_UeberschriftGroesse"].ToString()))
                        {
                            info.App_UeberschriftGroesse = 0;
                        }
                        else
                        {
                            info.App_UeberschriftGroesse = System.Convert.ToInt32(m_DBPara.Reader["App_UeberschriftGroesse"].ToString().Trim());
                        }

                        // für MoRE seit 03.11.2023
                        info.App_Ereigniswertung = "";
                        // Each optional text column is first reset to an empty string, so an
                        // absent column gives a defined value instead of whatever the object
                        // started with.
                        if (b_App_Ereigniswertung)
                        {
                            info.App_Ereigniswertung = m_DBPara.Reader["App_Ereigniswertung"].ToString().Trim();
                        }
                        // für MoRE seit 03.11.2023
                        info.App_Constraint = "";
                        if (b_App_Constraint)
                        {
                            info.App_Constraint = m_DBPara.Reader["App_Constraint"].ToString().Trim();
                        }
                        // für MoRE seit 03.11.2023
                        info.App_AuswahllisteFarben = "";
                        if (b_App_AuswahllisteFarben)
                        {
                            info.App_AuswahllisteFarben = m_DBPara.Reader["App_AuswahllisteFarben"].ToString().Trim();
                        }
                        // für MoRE seit 03.11.2023
                        info.App_FeldSchriftformat = "";
                        if (b_App_FeldSchriftformat)
                        {
                            info.App_FeldSchriftformat = m_DBPara.Reader["App_FeldSchriftformat"].ToString().Trim();
                        }

                        // für MoRE seit 03.11.2023
                        info.App_InInhaltSichtbar = false;
                        // Optional boolean columns follow the same pattern with false as the
                        // fallback; a column that exists but holds null still makes
                        // Convert.ToBoolean throw.
                        if (b_App_InInhaltSichtbar)
                        {
                            info.App_InInhaltSichtbar = System.Convert.ToBoolean(m_DBPara.Reader["App_InInhaltSichtbar"]);
                        }
                        // für MoRE seit 03.11.2023
                        info.App_NebeneinanderGruppieren = false;
                        if (b_App_NebeneinanderGruppieren)
                        {
                            info.App_NebeneinanderGruppieren = System.Convert.ToBoolean(m_DBPara.Reader["App_NebeneinanderGruppieren"]);
                        }
                        // für MoRE seit 03.11.2023
                        info.App_NebeneinanderGruppierenVertikalAnordnen = false;
                        if (b_App_NebeneinanderGruppierenVertikalAnordnen)
                        {
                            info.App_NebeneinanderGruppierenVertikalAnordnen = System.Convert.ToBoolean(m_DBPara.Reader["App_NebeneinanderGruppierenVertikalAnordnen"]);
                        }
                        // für MoRE seit 03.11.2023
                        info.App_NurEinfuegenBeiObjektNummern = "";
                        // Stored as trimmed raw text; no parsing happens here.
                        if (b_App_NurEinfuegenBeiObjektNummern)
                        {
                            info.App_NurEinfuegenBeiObjektNummern = m_DBPara.Reader["App_NurEinfuegenBeiObjektNummern"].ToString().Trim();
                        }

                        // für MoRE seit 03.11.2023
                        info.App_FeldHoehe = 0;
                        // The optional integer layout columns each have their own try/catch: a
                        // blank or unparseable value such as "12.5" or "abc" becomes 0 instead of
                        // aborting the whole table, unlike FeldIndex above. A 0 therefore means
                        // both "not set" and "invalid".
                        if (b_App_FeldHoehe)
                        {
                            try
                            {
                                info.App_FeldHoehe = System.Convert.ToInt32(m_DBPara.Reader["App_FeldHoehe"].ToString().Trim());
                            }
                            catch (Exception)
                            {
                                info.App_FeldHoehe = 0;
                            }
                        }

                        // für MoRE seit 03.11.2023
                        info.App_FeldWeite = 0;
                        // Same zero fallback as App_FeldHoehe, for an absent, blank or non-integer
                        // value.
                        if (b_App_FeldWeite)
                        {
                            try
                            {
                                info.App_FeldWeite = System.Convert.ToInt32(m_DBPara.Reader["App_FeldWeite"].ToString().Trim());
                            }
                            catch (Exception)
                            {
                                info.App_FeldWeite = 0;
                            }
                        }

                        // für MoRE seit 03.11.2023
                        info.App_FeldFarbe = "";
                        if (b_App_FeldFarbe)
                        {
                            info.App_FeldFarbe = m_DBPara.Reader["App_FeldFarbe"].ToString().Trim();
                        }

                        // für MoRE seit 03.11.2023
                        info.App_Einheit = "";
                        // Reset and read like the other optional text columns.
                        if (b_App_Einheit)
                        {
                            info.App_Einheit = m_DBPara.Reader["App_Einheit"].ToString().Trim();
                        }

                        // für MoRE seit 03.11.2023
                        info.App_EinheitWeite = 0;
                        // The unit width follows the identical rule: absent or unparseable gives
                        // 0.
                        if (b_App_EinheitWeite)
                        {
                            try
                            {
                                info.App_EinheitWeite = System.Convert.ToInt32(m_DBPara.Reader["App_EinheitWeite"].ToString().Trim());
                            }
                            catch (Exception)
                            {
                                info.App_EinheitWeite = 0;
                            }
                        }

                        // für MoRE seit 03.11.2023
                        info.App_UeberschriftAusblenden = false;
                        if (b_App_UeberschriftAusblenden)
                        {
                            info.App_UeberschriftAusblenden = System.Convert.ToBoolean(m_DBPara.Reader["App_UeberschriftAusblenden"]);
                        }

                        // für MoRE seit 03.11.2023
                        info.App_UeberschriftWeite = 0;
                        // Same zero fallback for the heading width.
                        if (b_App_UeberschriftWeite)
                        {
                            try
                            {
                                info.App_UeberschriftWeite = System.Convert.ToInt32(m_DBPara.Reader["App_UeberschriftWeite"].ToString().Trim());
                            }
                            catch (Exception)
                            {
                                info.App_UeberschriftWeite = 0;
                            }
                        }

                        // für MoRE seit 03.11.2023
                        info.App_PlatzhalterTextAusblenden = false;
                        if (b_App_PlatzhalterTextAusblenden)
                        {
                            info.App_PlatzhalterTextAusblenden = System.Convert.ToBoolean(m_DBPara.Reader["App_PlatzhalterTextAusblenden"]);
                        }

                        // für MoRE seit 03.11.2023
                        info.App_ButtonfelderHorizontalAnordnen = false;
                        // Both button layout flags default to false and are read only when their
                        // column exists.
                        if (b_App_ButtonfelderHorizontalAnordnen)
                        {
                            info.App_ButtonfelderHorizontalAnordnen = System.Convert.ToBoolean(m_DBPara.Reader["App_ButtonfelderHorizontalAnordnen"]);
                        }

                        // für MoRE seit 03.11.2023
                        info.App_ButtonfelderHorizontalFuellen = false;
                        if (b_App_ButtonfelderHorizontalFuellen)
                        {
                            info.App_ButtonfelderHorizontalFuellen = System.Convert.ToBoolean(m_DBPara.Reader["App_ButtonfelderHorizontalFuellen"]);
                        }

                        // These four columns are read without a presence check and must exist in
                        // the result set.
                        info.App_UeberschriftFormat = m_DBPara.Reader["App_UeberschriftFormat"].ToString().Trim();
                        info.App_ZeilenumbruchZeichen = m_DBPara.Reader["App_ZeilenumbruchZeichen"].ToString().Trim();
                        info.App_Zuordnung = m_DBPara.Reader["App_Zuordnung"].ToString().Trim();
                        info.App_Barcodescanner = System.Convert.ToBoolean(m_DBPara.Reader["App_Barcodescanner"]);

                        // für MoRE seit 07.10.2024
                        info.App_UeberschriftGroessePDF = 0;
                        // Unlike the layout columns above, a non-blank value that is not an
                        // integer is not caught here and ends the whole read with false; only
                        // blank values are turned into 0.
                        if (b_App_UeberschriftGroessePDF)
                        {
                            if (!string.IsNullOrWhiteSpace(m_DBPara.Reader["App_UeberschriftGroessePDF"].ToString()))
                            {
                                info.App_UeberschriftGroessePDF = System.Convert.ToInt32(m_DBPara.Reader["App_UeberschriftGroessePDF"].ToString().Trim());
                            }
                        }
                        // für MoRE seit 07.10.2024
                        info.App_LeerzeichenPDF = 0;
                        // App_LeerzeichenPDF is looked for only on this path; the herkunft branch
                        // never reads it.
                        if (b_App_LeerzeichenPDF)
                        {
                            if (!string.IsNullOrWhiteSpace(m_DBPara.Reader["App_LeerzeichenPDF"].ToString()))
                            {
                                info.App_LeerzeichenPDF = System.Convert.ToInt32(m_DBPara.Reader["App_LeerzeichenPDF"].ToString().Trim());
                            }
                        }
                        // für MoRE seit 07.10.2024
                        info.App_UeberschriftFarbePDF = "";
                        // An empty string is the fallback when the column is absent.
                        if (b_App_UeberschriftFarbePDF)
                        {
                            info.App_UeberschriftFarbePDF = m_DBPara.Reader["App_UeberschriftFarbePDF"].ToString().Trim();
                        }
                        // für MoRE seit 07.10.2024
                        if (b_App_PDF_sichtbar)
                        {
                            // The three App_PDF_ flags are not reset beforehand, so when their
                            // column is missing they keep the initial value of a new AppFeldInfo
                            // rather than an explicit false.
                            info.App_PDF_sichtbar = System.Convert.ToBoolean(m_DBPara.Reader["App_PDF_sichtbar"]);
                        }
                        // für MoRE seit 07.10.2024
                        if (b_App_PDF_ausblenden)
                        {
                            info.App_PDF_ausblenden = System.Convert.ToBoolean(m_DBPara.Reader["App_PDF_ausblenden"]);
                        }
                        // für MoRE seit 07.10.2024
                        if (b_App_PDF_NichtLeer)
                        {
                            info.App_PDF_NichtLeer = System.Convert.ToBoolean(m_DBPara.Reader["App_PDF_NichtLeer"]);
                        }

                        // HierName is empty for fields without a matching hierarchy row, because
                        // the LEFT JOIN returns null and DBNull.ToString() is empty; in that case
                        // HierStufe, HierSQL and HierSQLRef are left unassigned.
                        info.HierName = m_DBPara.Reader["HierName"].ToString().Trim();
                        if (info.HierName != "")
                        {
                            // Convert.ToInt16 throws on a null Stufe, so each hierarchy row needs
                            // a level value.
                            info.HierStufe = System.Convert.ToInt16(m_DBPara.Reader["HierStufe"]);
                            info.HierSQL = m_DBPara.Reader["HierSQL"].ToString().Trim();
                            info.HierSQLRef = m_DBPara.Reader["HierSQLRef"].ToString().Trim();
                            // Only a level-one field with a non-empty reference registers its SQL.
                            // The indexer overwrites instead of throwing, so if two level-one
                            // fields of one hierarchy both carry a reference, the later row in
                            // query order wins. Example: hierarchy X with level-one field A
                            // (reference R) and level-two field B gives hierSQLRef[X] = R.
                            if (info.HierStufe == 1 && info.HierSQLRef != "")
                            {
                                hierSQLRef[info.HierName] = info.HierSQLRef;
                            }
                        }

                        // The comparison is ordinal and case-sensitive after trimming; on a match
                        // the parent-id field's type is stored in m_TabellenInfo, and when no
                        // field matches MutterIdFeld_Typ keeps its earlier value.
                        if (info.FeldName == m_TabellenInfo.MutterIdFeld)
                        {
                            m_TabellenInfo.MutterIdFeld_Typ = info.FeldTyp;
                        }

                        // Hashtable.Add throws ArgumentException on a second row with the same
                        // FeldName; the catch then reports it and returns false, with the first
                        // row present in both collections and the duplicate in neither, since the
                        // list is filled after the Hashtable.
                        MapFeldInfo.Add(info.FeldName, info);
                        // The list receives the same instance as the Hashtable, so later changes
                        // through either one, such as the HierSQLRef update below, show in both.
                        m_FeldInfoListe.Add(info);
                    }
                    // Once all rows are consumed the reader is closed; the hierarchy pass below
                    // works only on the objects already in memory.
                    m_DBPara.Reader.Close();
                }
                catch (Exception e)
                {
                    // Any exception from the row mapping, whether a conversion error, a missing
                    // unconditional column or a duplicate field name, is shown to the user and
                    // turned into a false return.
                    SYVELIO.MeldungsFenster.Zeigen(e);
                    return false;
                }

                //IDs und Namen ergänzen (wegen TreeView in Kopfdaten)
                foreach (KeyValuePair<string, string> keyValuePair in hierSQLRef)
                {
                    // This pass must come after all rows are read, because the query orders by
                    // group and index, not by hierarchy level, so a deeper level can be read
                    // before its level-one row. Each field of hierarchy key whose level is not 1
                    // receives the level-one reference and loses any reference it had of its own;
                    // in the example, B at level 2 of X receives R from A.
                    string key = keyValuePair.Key;

                    // The Hashtable's values are scanned in full once per hierarchy name, so the
                    // cost is hierarchies times fields; fields without a hierarchy have an empty
                    // HierName and never match, since only non-empty names are registered.
                    IEnumerator enuInfo = MapFeldInfo.Values.GetEnumerator();

                    while (enuInfo.MoveNext())
                    {
                        AppFeldInfo info = (AppFeldInfo)enuInfo.Current;

                        // The level-one field itself is skipped by the HierStufe test and keeps
                        // its own reference.
                        if (info.HierName == key && info.HierStufe != 1)
                        {
                            // This changes the shared AppFeldInfo instance, so m_FeldInfoListe
                            // sees the new reference as well.
                            info.HierSQLRef = keyValuePair.Value;
                        }

                    }
                }
            }
            else
            {
                //für UDV
                try
                {
                    // The same query text as in the other branch, sent over the herkunft
                    // connection; GruppeNeu, IndexNeu and the ordering behave identically.
                    strSQL = string.Format(@"SELECT
                                        IIF(IsNull(App_FeldGruppe), FeldGruppe, App_FeldGruppe) AS GruppeNeu,
                                        IIF(IsNull(App_FeldIndex), FeldIndex, IIF(App_FeldIndex > 0, App_FeldIndex, FeldIndex)) AS IndexNeu,
                                        T_Sachdaten_Felder.*, 
                                        T_Sachdaten_Felder_Hierarchie.Name AS HierName, 
                                        T_Sachdaten_Felder_Hierarchie.Stufe AS HierStufe, 
                                        T_Sachdaten_Felder_Hierarchie.SQL_Auswahl AS HierSQL, 
                                        T_Sachdaten_Felder_Hierarchie.SQL_Referenz AS HierSQLRef 
                                      FROM 
                                        T_Sachdaten_Felder
                                        LEFT JOIN T_Sachdaten_Felder_Hierarchie ON (T_Sachdaten_Felder.TabellenId = T_Sachdaten_Felder_Hierarchie.TabellenId 
                                                                               AND  T_Sachdaten_Felder.FeldName = T_Sachdaten_Felder_Hierarchie.FeldName) 
                                      WHERE 
                                        T_Sachdaten_Felder.TabellenId = '{0}'
                                      ORDER BY
                                        1, 2", tabIdSql);

                    // Here the result is read from m_DBParaHerkunft.Reader; m_DBPara is not
                    // touched on this path.
                    if (!m_DBParaHerkunft.SQLAbfrage(strSQL))
                    {
                        return false;
                    }

                    #region /************** Potenzielle neue Werte prüfen *****************/
                    // This flag set lacks App_LeerzeichenPDF and App_UeberschriftFarbePDF, so on
                    // this path those two properties are never read from the database and keep the
                    // initial value of a new AppFeldInfo.
                    bool b_App_UeberschriftGroessePDF = false;
                    bool b_App_PDF_sichtbar = false;
                    bool b_App_PDF_ausblenden = false;
                    bool b_App_PDF_NichtLeer = false;
                    bool b_PersonenbezogeneDaten = false;
                    bool b_App_Ereigniswertung = false;
                    bool b_App_InInhaltSichtbar = false;
                    bool b_App_NebeneinanderGruppieren = false;
                    bool b_App_NebeneinanderGruppierenVertikalAnordnen = false;
                    bool b_App_NurEinfuegenBeiObjektNummern = false;
                    bool b_App_FeldHoehe = false;
                    bool b_App_FeldWeite = false;
                    bool b_App_FeldFarbe = false;
                    bool b_App_Einheit = false;
                    bool b_App_EinheitWeite = false;
                    bool b_App_UeberschriftAusblenden = false;
                    bool b_App_UeberschriftWeite = false;
                    bool b_App_PlatzhalterTextAusblenden = false;
                    bool b_App_ButtonfelderHorizontalAnordnen = false;
                    bool b_App_ButtonfelderHorizontalFuellen = false;
                    bool b_App_Constraint = false;
                    bool b_App_AuswahllisteFarben = false;
                    bool b_App_FeldSchriftformat = false;
                    //für UDV
                    for (int fi = 0; fi < m_DBParaHerkunft.Reader.FieldCount; fi++)
                    {
                        // Same case-insensitive name matching as in the other branch; unknown
                        // columns are ignored.
                        if (m_DBParaHerkunft.Reader.GetName(fi).ToUpper() == "App_UeberschriftGroessePDF".ToUpper())
                        {
                            b_App_UeberschriftGroessePDF = true;
                        }
                        if (m_DBParaHerkunft.Reader.GetName(fi).ToUpper() == "App_PDF_sichtbar".ToUpper())
                        {
                            b_App_PDF_sichtbar = true;
                        }
                        if (m_DBParaHerkunft.Reader.GetName(fi).ToUpper() == "App_PDF_ausblenden".ToUpper())
                        {
                            b_App_PDF_ausblenden = true;
                        }
                        if (m_DBParaHerkunft.Reader.GetName(fi).ToUpper() == "App_PDF_NichtLeer".ToUpper())
                        {
                            b_App_PDF_NichtLeer = true;
                        }
                        if (m_DBParaHerkunft.Reader.GetName(fi).ToUpper() == "PersonenbezogeneDaten".ToUpper())
                        {
                            b_PersonenbezogeneDaten = true;
                        }
                        if (m_DBParaHerkunft.Reader.GetName(fi).ToUpper() == "App_Ereigniswertung".ToUpper())
                        {
                            b_App_Ereigniswertung = true;
                        }
                        if (m_DBParaHerkunft.Reader.GetName(fi).ToUpper() == "App_InInhaltSichtbar".ToUpper())
                        {
                            b_App_InInhaltSichtbar = true;
                        }
                        if (m_DBParaHerkunft.Reader.GetName(fi).ToUpper() == "App_NebeneinanderGruppieren".ToUpper())
                        {
                            b_App_NebeneinanderGruppieren = true;
                        }
                        if (m_DBParaHerkunft.Reader.GetName(fi).ToUpper() == "App_NebeneinanderGruppierenVertikalAnordnen".ToUpper())
                        {
                            b_App_NebeneinanderGruppierenVertikalAnordnen = true;
                        }
                        if (m_DBParaHerkunft.Reader.GetName(fi).ToUpper() == "App_NurEinfuegenBeiObjektNummern".ToUpper())
                        {
                            b_App_NurEinfuegenBeiObjektNummern = true;
                        }
                        if (m_DBParaHerkunft.Reader.GetName(fi).ToUpper() == "App_FeldHoehe".ToUpper())
                        {
                            b_App_FeldHoehe = true;
                        }
                        if (m_DBParaHerkunft.Reader.GetName(fi).ToUpper() == "App_FeldWeite".ToUpper())
                        {
                            b_App_FeldWeite = true;
                        }
                        if (m_DBParaHerkunft.Reader.GetName(fi).ToUpper() == "App_FeldFarbe".ToUpper())
                        {
                            b_App_FeldFarbe = true;
                        }
                        if (m_DBParaHerkunft.Reader.GetName(fi).ToUpper() == "App_Einheit".ToUpper())
                        {
                            b_App_Einheit = true;
                        }
                        if (m_DBParaHerkunft.Reader.GetName(fi).ToUpper() == "App_EinheitWeite".ToUpper())
                        {
                            b_App_EinheitWeite = true;
                        }
                        if (m_DBParaHerkunft.Reader.GetName(fi).ToUpper() == "App_UeberschriftAusblenden".ToUpper())
                        {
                            b_App_UeberschriftAusblenden = true;
                        }
                        if (m_DBParaHerkunft.Reader.GetName(fi).ToUpper() == "App_UeberschriftWeite".ToUpper())
                        {
                            b_App_UeberschriftWeite = true;
                        }
                        if (m_DBParaHerkunft.Reader.GetName(fi).ToUpper() == "App_PlatzhalterTextAusblenden".ToUpper())
                        {
                            b_App_PlatzhalterTextAusblenden = true;
                        }
                        if (m_DBParaHerkunft.Reader.GetName(fi).ToUpper() == "App_ButtonfelderHorizontalAnordnen".ToUpper())
                        {
                            b_App_ButtonfelderHorizontalAnordnen = true;
                        }
                        if (m_DBParaHerkunft.Reader.GetName(fi).ToUpper() == "App_ButtonfelderHorizontalFuellen".ToUpper())
                        {
                            b_App_ButtonfelderHorizontalFuellen = true;
                        }
                        if (m_DBParaHerkunft.Reader.GetName(fi).ToUpper() == "App_Constraint".ToUpper())
                        {
                            b_App_Constraint = true;
                        }
                        if (m_DBParaHerkunft.Reader.GetName(fi).ToUpper() == "App_AuswahllisteFarben".ToUpper())
                        {
                            b_App_AuswahllisteFarben = true;
                        }
                        if (m_DBParaHerkunft.Reader.GetName(fi).ToUpper() == "App_FeldSchriftformat".ToUpper())
                        {
                            b_App_FeldSchriftformat = true;
                        }
                    }
                    #endregion

                    // The row mapping mirrors the first branch field for field, apart from the two
                    // PDF columns noted above.
                    while (m_DBParaHerkunft.Reader.Read())
                    {
                        AppFeldInfo info = new AppFeldInfo();

                        info.FeldName = m_DBParaHerkunft.Reader["FeldName"].ToString().Trim();
                        info.FeldAlias = m_DBParaHerkunft.Reader["FeldAlias"].ToString().Trim();
                        info.FeldGruppe = m_DBParaHerkunft.Reader["FeldGruppe"].ToString().Trim();
                        // As in the other branch, a blank or non-numeric FeldIndex aborts the
                        // whole read with false.
                        info.FeldIndex = System.Convert.ToInt32(m_DBParaHerkunft.Reader["FeldIndex"].ToString().Trim());
                        info.FeldTyp = m_DBParaHerkunft.Reader["FeldTyp"].ToString().Trim();
                        info.FeldBeschreibung = m_DBParaHerkunft.Reader["FeldBeschreibung"].ToString().Trim();
                        // These flag columns must again be non-null, since Convert.ToBoolean
                        // throws on DBNull.
                        info.sichtbar = System.Convert.ToBoolean(m_DBParaHerkunft.Reader["sichtbar"]);
                        info.editierbar = System.Convert.ToBoolean(m_DBParaHerkunft.Reader["editierbar"]);
                        info.nichtLeer = System.Convert.ToBoolean(m_DBParaHerkunft.Reader["NichtLeer"]);
                        info.AutoRefresh = System.Convert.ToBoolean(m_DBParaHerkunft.Reader["AutoRefresh"]);
                        info.UnsichtbarBasisversion = System.Convert.ToBoolean(m_DBParaHerkunft.Reader["UnsichtbarBasisversion"]);
                        info.fixiert = System.Convert.ToBoolean(m_DBParaHerkunft.Reader["fixiert"]);
                        info.Format = m_DBParaHerkunft.Reader["Format"].ToString().Trim();
                        info.Steuerelement = m_DBParaHerkunft.Reader["Steuerelement"].ToString().Trim();
                        info.Referenz_SQL = m_DBParaHerkunft.Reader["Referenz_SQL"].ToString().Trim();
                        info.Auswahl_SQL = m_DBParaHerkunft.Reader["Auswahl_SQL"].ToString().Trim();
                        info.Valid_SQL = m_DBParaHerkunft.Reader["Valid_SQL"].ToString().Trim();
                        info.Valid_SQL_Alternativ = m_DBParaHerkunft.Reader["Valid_SQL_Alternativ"].ToString().Trim();
                        info.Valid_Meldung = m_DBParaHerkunft.Reader["Valid_Meldung"].ToString().Trim();

                        // für MoRE seit 03.11.2023
                        //PersonenbezogeneDaten
                        if (b_PersonenbezogeneDaten)
                        {
                            info.PersonenbezogeneDaten = System.Convert.ToBoolean(m_DBParaHerkunft.Reader["PersonenbezogeneDaten"]);
                        }

                        // TrimEnd again keeps leading spaces in the alias.
                        info.App_FeldAlias = m_DBParaHerkunft.Reader["App_FeldAlias"].ToString().TrimEnd();
                        info.App_PlatzhalterText = m_DBParaHerkunft.Reader["App_PlatzhalterText"].ToString().Trim();
                        info.App_Standardwert = m_DBParaHerkunft.Reader["App_Standardwert"].ToString().Trim();
                        info.App_FeldGruppe = m_DBParaHerkunft.Reader["App_FeldGruppe"].ToString().Trim();
                        // Blank App_FeldIndex becomes 0, matching the query's fallback to
                        // FeldIndex.
                        if (string.IsNullOrWhiteSpace(m_DBParaHerkunft.Reader["App_FeldIndex"].ToString()))
                        {
                            info.App_FeldIndex = 0;
                        }
                        else
                        {
                            info.App_FeldIndex = System.Convert.ToInt32(m_DBParaHerkunft.Reader["App_FeldIndex"].ToString().Trim());
                        }
                        info.App_sichtbar = System.Convert.ToBoolean(m_DBParaHerkunft.Reader["App_sichtbar"]);
                        info.App_NichtLeer = System.Convert.ToBoolean(m_DBParaHerkunft.Reader["App_NichtLeer"]);

                        info.App_Steuerelement = m_DBParaHerkunft.Reader["App_Steuerelement"].ToString().Trim();
                        info.App_Anordnung = m_DBParaHerkunft.Reader["App_Anordnung"].ToString().Trim();
                        info.App_AutomatischFuellen = m_DBParaHerkunft.Reader["App_AutomatischFuellen"].ToString().Trim();
                        // Read without a presence check, so the column must exist on this
                        // connection too.
                        info.App_Suchfeld = System.Convert.ToBoolean(m_DBParaHerkunft.Reader["App_Suchfeld"]);
                        if (string.IsNullOrWhiteSpace(m_DBParaHerkunft.Reader["App_UeberschriftGroesse"].ToString()))
                        {
                            info.App_UeberschriftGroesse = 0;
                        }
                        else
                        {
                            info.App_UeberschriftGroesse = System.Convert.ToInt32(m_DBParaHerkunft.Reader["App_UeberschriftGroesse"].ToString().Trim());
                        }

                        // für MoRE seit 03.11.2023
                        info.App_Ereigniswertung = "";
                        // Optional text columns are reset to empty and read only when present, as
                        // before.
                        if (b_App_Ereigniswertung)
                        {
                            info.App_Ereigniswertung = m_DBParaHerkunft.Reader["App_Ereigniswertung"].ToString().Trim();
                        }
                        // für MoRE seit 03.11.2023
                        info.App_Constraint = "";
                        if (b_App_Constraint)
                        {
                            info.App_Constraint = m_DBParaHerkunft.Reader["App_Constraint"].ToString().Trim();
                        }
                        // für MoRE seit 03.11.2023
                        info.App_AuswahllisteFarben = "";
                        if (b_App_AuswahllisteFarben)
                        {
                            info.App_AuswahllisteFarben = m_DBParaHerkunft.Reader["App_AuswahllisteFarben"].ToString().Trim();
                        }
                        // für MoRE seit 03.11.2023
                        info.App_FeldSchriftformat = "";
                        if (b_App_FeldSchriftformat)
                        {
                            info.App_FeldSchriftformat = m_DBParaHerkunft.Reader["App_FeldSchriftformat"].ToString().Trim();
                        }

                        // für MoRE seit 03.11.2023
                        info.App_InInhaltSichtbar = false;
                        // Optional booleans default to false; a present but null value still
                        // throws.
                        if (b_App_InInhaltSichtbar)
                        {
                            info.App_InInhaltSichtbar = System.Convert.ToBoolean(m_DBParaHerkunft.Reader["App_InInhaltSichtbar"]);
                        }
                        // für MoRE seit 03.11.2023
                        info.App_NebeneinanderGruppieren = false;
                        if (b_App_NebeneinanderGruppieren)
                        {
                            info.App_NebeneinanderGruppieren = System.Convert.ToBoolean(m_DBParaHerkunft.Reader["App_NebeneinanderGruppieren"]);
                        }
                        // für MoRE seit 03.11.2023
                        info.App_NebeneinanderGruppierenVertikalAnordnen = false;
                        if (b_App_NebeneinanderGruppierenVertikalAnordnen)
                        {
                            info.App_NebeneinanderGruppierenVertikalAnordnen = System.Convert.ToBoolean(m_DBParaHerkunft.Reader["App_NebeneinanderGruppierenVertikalAnordnen"]);
                        }
                        // für MoRE seit 03.11.2023
                        info.App_NurEinfuegenBeiObjektNummern = "";
                        if (b_App_NurEinfuegenBeiObjektNummern)
                        {
                            info.App_NurEinfuegenBeiObjektNummern = m_DBParaHerkunft.Reader["App_NurEinfuegenBeiObjektNummern"].ToString().Trim();
                        }

                        // für MoRE seit 03.11.2023
                        info.App_FeldHoehe = 0;
                        // Invalid or blank layout numbers fall back to 0 here as well, without
                        // aborting the table.
                        if (b_App_FeldHoehe)
                        {
                            try
                            {
                                info.App_FeldHoehe = System.Convert.ToInt32(m_DBParaHerkunft.Reader["App_FeldHoehe"].ToString().Trim());
                            }
                            catch (Exception)
                            {
                                info.App_FeldHoehe = 0;
                            }
                        }

                        // für MoRE seit 03.11.2023
                        info.App_FeldWeite = 0;
                        if (b_App_FeldWeite)
                        {
                            try
                            {
                                info.App_FeldWeite = System.Convert.ToInt32(m_DBParaHerkunft.Reader["App_FeldWeite"].ToString().Trim());
                            }
                            catch (Exception)
                            {
                                info.App_FeldWeite = 0;
                            }
                        }

                        // für MoRE seit 03.11.2023
                        info.App_FeldFarbe = "";
                        if (b_App_FeldFarbe)
                        {
                            info.App_FeldFarbe = m_DBParaHerkunft.Reader["App_FeldFarbe"].ToString().Trim();
                        }

                        // für MoRE seit 03.11.2023
                        info.App_Einheit = "";
                        if (b_App_Einheit)
                        {
                            info.App_Einheit = m_DBParaHerkunft.Reader["App_Einheit"].ToString().Trim();
                        }

                        // für MoRE seit 03.11.2023
                        info.App_EinheitWeite = 0;
                        if (b_App_EinheitWeite)
                        {
                            try
                            {
                                info.App_EinheitWeite = System.Convert.ToInt32(m_DBParaHerkunft.Reader["App_EinheitWeite"].ToString().Trim());
                            }
                            catch (Exception)
                            {
                                info.App_EinheitWeite = 0;
                            }
                        }

                        // für MoRE seit 03.11.2023
                        info.App_UeberschriftAusblenden = false;
                        if (b_App_UeberschriftAusblenden)
                        {
                            info.App_UeberschriftAusblenden = System.Convert.ToBoolean(m_DBParaHerkunft.Reader["App_UeberschriftAusblenden"]);
                        }

                        // für MoRE seit 03.11.2023
                        info.App_UeberschriftWeite = 0;
                        if (b_App_UeberschriftWeite)
                        {
                            try
                            {
                                info.App_UeberschriftWeite = System.Convert.ToInt32(m_DBParaHerkunft.Reader["App_UeberschriftWeite"].ToString().Trim());
                            }
                            catch (Exception)
                            {
                                info.App_UeberschriftWeite = 0;
                            }
                        }

                        // für MoRE seit 03.11.2023
                        info.App_PlatzhalterTextAusblenden = false;
                        if (b_App_PlatzhalterTextAusblenden)
                        {
                            info.App_PlatzhalterTextAusblenden = System.Convert.ToBoolean(m_DBParaHerkunft.Reader["App_PlatzhalterTextAusblenden"]);
                        }

                        // für MoRE seit 03.11.2023
                        info.App_ButtonfelderHorizontalAnordnen = false;
                        if (b_App_ButtonfelderHorizontalAnordnen)
                        {
                            info.App_ButtonfelderHorizontalAnordnen = System.Convert.ToBoolean(m_DBParaHerkunft.Reader["App_ButtonfelderHorizontalAnordnen"]);
                        }

                        // für MoRE seit 03.11.2023
                        info.App_ButtonfelderHorizontalFuellen = false;
                        if (b_App_ButtonfelderHorizontalFuellen)
                        {
                            info.App_ButtonfelderHorizontalFuellen = System.Convert.ToBoolean(m_DBParaHerkunft.Reader["App_ButtonfelderHorizontalFuellen"]);
                        }

                        // These columns are read unconditionally and must exist in the herkunft
                        // table.
                        info.App_UeberschriftFormat = m_DBParaHerkunft.Reader["App_UeberschriftFormat"].ToString().Trim();
                        info.App_ZeilenumbruchZeichen = m_DBParaHerkunft.Reader["App_ZeilenumbruchZeichen"].ToString().Trim();
                        info.App_Zuordnung = m_DBParaHerkunft.Reader["App_Zuordnung"].ToString().Trim();
                        info.App_Barcodescanner = System.Convert.ToBoolean(m_DBParaHerkunft.Reader["App_Barcodescanner"]);

                        // für MoRE seit 07.10.2024
                        info.App_UeberschriftGroessePDF = 0;
                        // A non-blank value that is not an integer is not caught and aborts the
                        // read; blank stays 0.
                        if (b_App_UeberschriftGroessePDF)
                        {
                            if (!string.IsNullOrWhiteSpace(m_DBParaHerkunft.Reader["App_UeberschriftGroessePDF"].ToString()))
                            {
                                info.App_UeberschriftGroessePDF = System.Convert.ToInt32(m_DBParaHerkunft.Reader["App_UeberschriftGroessePDF"].ToString().Trim());
                            }
                        }
                        // für MoRE seit 07.10.2024
                        if (b_App_PDF_sichtbar)
                        {
                            // Not reset when the column is absent, as in the first branch.
                            info.App_PDF_sichtbar = System.Convert.ToBoolean(m_DBParaHerkunft.Reader["App_PDF_sichtbar"]);
                        }
                        // für MoRE seit 07.10.2024
                        if (b_App_PDF_ausblenden)
                        {
                            info.App_PDF_ausblenden = System.Convert.ToBoolean(m_DBParaHerkunft.Reader["App_PDF_ausblenden"]);
                        }
                        // für MoRE seit 07.10.2024
                        if (b_App_PDF_NichtLeer)
                        {
                            info.App_PDF_NichtLeer = System.Convert.ToBoolean(m_DBParaHerkunft.Reader["App_PDF_NichtLeer"]);
                        }

                        // Hierarchy columns are handled exactly as in the first branch, including
                        // the empty-name case for fields without a hierarchy row.
                        info.HierName = m_DBParaHerkunft.Reader["HierName"].ToString().Trim();
                        if (info.HierName != "")
                        {
                            info.HierStufe = System.Convert.ToInt16(m_DBParaHerkunft.Reader["HierStufe"]);
                            info.HierSQL = m_DBParaHerkunft.Reader["HierSQL"].ToString().Trim();
                            info.HierSQLRef = m_DBParaHerkunft.Reader["HierSQLRef"].ToString().Trim();
                            if (info.HierStufe == 1 && info.HierSQLRef != "")
                            {
                                // Registers the level-one reference for the post-pass; a later
                                // level-one row of the same hierarchy overwrites it.
                                hierSQLRef[info.HierName] = info.HierSQLRef;
                            }
                        }

                        // This branch also writes the parent-id field's type into m_TabellenInfo,
                        // so after either path MutterIdFeld_Typ reflects the table just loaded
                        // when that field is among its rows.
                        if (info.FeldName == m_TabellenInfo.MutterIdFeld)
                        {
                            m_TabellenInfo.MutterIdFeld_Typ = info.FeldTyp;
                        }

                        // A duplicate FeldName throws here too and ends the read with false.
                        MapFeldInfo.Add(info.FeldName, info);
                        m_FeldInfoListe.Add(info);
                    }
                    // Closed after the last row; the following pass uses only in-memory objects.
                    m_DBParaHerkunft.Reader.Close();
                }
                catch (Exception e)
                {
                    // Errors are reported the same way as in the first branch and end the method
                    // with false.
                    SYVELIO.MeldungsFenster.Zeigen(e);
                    return false;
                }

                //IDs und Namen ergänzen (wegen TreeView in Kopfdaten)
                foreach (KeyValuePair<string, string> keyValuePair in hierSQLRef)
                {
                    // The same post-pass as in the first branch; it relies on hierSQLRef having
                    // been filled from this connection's rows.
                    string key = keyValuePair.Key;

                    IEnumerator enuInfo = MapFeldInfo.Values.GetEnumerator();

                    while (enuInfo.MoveNext())
                    {
                        AppFeldInfo info = (AppFeldInfo)enuInfo.Current;

                        // Level-one fields are skipped and keep their own reference; deeper levels
                        // take the registered one.
                        if (info.HierName == key && info.HierStufe != 1)
                        {
                            info.HierSQLRef = keyValuePair.Value;
                        }

                    }
                }
            }

            // Reached only when the chosen branch completed; the END lines, like the START lines,
            // are written only when m_Log is set.
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ENDE: \t- FELDINFO LESEN -");
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ------\t------------------");
            }

            // True means the fields were loaded, even when the query returned no rows: then both
            // collections are empty, hierSQLRef stays empty and m_TabellenInfo is unchanged.
            return true;
        }
        

        #endregion
    }
}
