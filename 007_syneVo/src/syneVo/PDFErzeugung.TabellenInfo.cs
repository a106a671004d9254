/*
 * Loads the configuration row of one data table from T_Sachdaten_Tabellen into an AppTabellenInfo
 * passed by reference. It then completes that record with the database system of the table's data
 * source, and with the types of its key field and parent-id field taken from T_Sachdaten_Felder.
 * Whether herkunft is null picks the connection: null uses m_DBPara, anything else uses
 * m_DBParaHerkunft, and both branches run the same queries in the same order. Text values are
 * placed into the SQL as quoted literals after SQLWertMaskieren doubles their single quotes. The
 * method returns false when a query fails, when the table row is missing or when any exception is
 * thrown.
 */
using SYVELIO;
using System;

namespace syneVo
{
    public partial class PDFErzeugung
    {
        // Text für SQL-Literal maskieren
        // ------------------------------
        private static string SQLWertMaskieren(string wert)
        {
            // A null value yields an empty literal instead of an exception. Each single quote is
            // doubled so the value stays inside the '...' literal the callers build; for example
            // Tab'1 becomes Tab''1, and the query text reads Id = 'Tab''1'.
            return wert == null ? "" : wert.Replace("'", "''");
        }

        // Sachdatentabelleninfo lesen
        // ---------------------------
        private bool TabellenInfoLesen(string TabId, ref AppTabellenInfo TabInfo, ObjektHerkunft herkunft)
        {
            // START and ENDE debug lines bracket the whole read. Every early return false skips
            // the ENDE line, so a START with no matching ENDE in the log marks a failed or aborted
            // read.
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.DEBUG, "  ------\t----------------------");
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.DEBUG, "  START:\t- TABELLENINFO LESEN -");

            // Only the nullness of herkunft is tested; its contents are never read here. It
            // selects which connection object runs all of the queries below.
            if (herkunft == null)
            {

                // Any exception inside this block, such as a missing mandatory column or an
                // unconvertible value, is logged and turned into false. Fields assigned before the
                // failure stay in TabInfo, because it is written in place through ref.
                try
                {
                    // T_Sachdaten_Tabellen lesen
                    // --------------------------
                    string strSQL = (
                        "SELECT * " +
                        "FROM T_Sachdaten_Tabellen " +
                        "WHERE Id = '" + SQLWertMaskieren(TabId) + "'"
                        );

                    // If the query fails, the method returns false at once. Nothing is logged at
                    // this point, and TabInfo is still unchanged.
                    if (!m_DBPara.SQLAbfrage(strSQL)) return false;

                    // Vorhandene Felder prüfen
                    //------------------------
                    bool bEnthaeltFormularNamePDF = false;
                    bool bEnthaeltPDFErzeugen = false;
                    bool bEnthaeltKopfdatenAusblenden = false;
                    bool bEnthaeltApp_SQLnachFunktion = false;
                    bool bEnthaeltPDFErweiterterName = false;
                    bool bEnthaeltPDFErstelltAmFeld = false;
                    bool bEnthaeltPDFErstelltVonFeld = false;
                    bool bEnthaeltPDFBoolDarstellung = false;
                    bool bEnthaeltPDFFeldbedingungenAktiv = false;

                    // Column names are inspected before the first Read, so the optional columns
                    // can be detected up front. Both sides are upper-cased, which makes the match
                    // case-insensitive; for example, a column named app_pdferzeugen sets
                    // bEnthaeltPDFErzeugen. Each flag stays false when its column does not occur
                    // in the result.
                    for (int z = 0; z < m_DBPara.Reader.FieldCount; ++z)
                    {
                        if (m_DBPara.Reader.GetName(z).ToUpper() == "App_FormularName_PDF".ToUpper()) bEnthaeltFormularNamePDF = true;
                        if (m_DBPara.Reader.GetName(z).ToUpper() == "App_PDFErzeugen".ToUpper()) bEnthaeltPDFErzeugen = true;
                        if (m_DBPara.Reader.GetName(z).ToUpper() == "App_PDFKopfdatenAusblenden".ToUpper()) bEnthaeltKopfdatenAusblenden = true;
                        if (m_DBPara.Reader.GetName(z).ToUpper() == "App_SQLnachFunktion".ToUpper()) bEnthaeltApp_SQLnachFunktion = true;
                        if (m_DBPara.Reader.GetName(z).ToUpper() == "App_PDFErweiterterName".ToUpper()) bEnthaeltPDFErweiterterName = true;
                        if (m_DBPara.Reader.GetName(z).ToUpper() == "App_PDFErstelltAmFeld".ToUpper()) bEnthaeltPDFErstelltAmFeld = true;
                        if (m_DBPara.Reader.GetName(z).ToUpper() == "App_PDFErstelltVonFeld".ToUpper()) bEnthaeltPDFErstelltVonFeld = true;
                        if (m_DBPara.Reader.GetName(z).ToUpper() == "App_PDFBoolDarstellung".ToUpper()) bEnthaeltPDFBoolDarstellung = true;
                        if (m_DBPara.Reader.GetName(z).ToUpper() == "App_PDFFeldbedingungenAktiv".ToUpper()) bEnthaeltPDFFeldbedingungenAktiv = true;
                    }

                    // Datensatz von T_Sachdaten_Tabellen lesen
                    // ----------------------------------------
                    if (m_DBPara.Reader.Read())
                    {
                        // These columns are read unconditionally, so a schema without one of them
                        // throws and ends in the catch with false. A database NULL becomes an
                        // empty string through DBNull.ToString, and Trim removes surrounding
                        // blanks, so " Orte " is stored as "Orte".
                        TabInfo.Id = m_DBPara.Reader["Id"].ToString().Trim();
                        TabInfo.DatenQuelle = m_DBPara.Reader["DatenQuelle"].ToString().Trim();
                        TabInfo.MutterId = m_DBPara.Reader["MutterId"].ToString().Trim();
                        TabInfo.MutterIdFeld = m_DBPara.Reader["MutterIdFeld"].ToString().Trim();
                        TabInfo.SchluesselFeld = m_DBPara.Reader["SchlüsselFeld"].ToString().Trim();
                        TabInfo.Tabelle = m_DBPara.Reader["Tabelle"].ToString().Trim();
                        TabInfo.SQL = m_DBPara.Reader["SQL"].ToString().Trim();
                        TabInfo.SQL_MutterIdKlausel = m_DBPara.Reader["SQL_MutterIdKlausel"].ToString().Trim();
                        TabInfo.SQL_Neu = m_DBPara.Reader["SQL_Neu"].ToString().Trim();
                        TabInfo.Titel = m_DBPara.Reader["Titel"].ToString().Trim();
                        // SQLiteTabellenName is the one text value in this block stored without
                        // Trim, so any leading or trailing blanks are kept.
                        TabInfo.SQLiteTabellenName = m_DBPara.Reader["SQLiteTabellenName"].ToString();
                        TabInfo.Bezeichner = m_DBPara.Reader["Bezeichner"].ToString().Trim();
                        TabInfo.BezeichnerFeld = m_DBPara.Reader["BezeichnerFeld"].ToString().Trim();
                        TabInfo.BezeichnerPfadFeld = m_DBPara.Reader["BezeichnerPfadFeld"].ToString().Trim();
                        TabInfo.DeskriptorFeld = m_DBPara.Reader["DeskriptorFeld"].ToString().Trim();
                        TabInfo.DALSAREX_ENumFeld = m_DBPara.Reader["DALSAREX_ENumFeld"].ToString().Trim();
                        TabInfo.DALSAREX_ENum2Feld = m_DBPara.Reader["DALSAREX_ENum2Feld"].ToString().Trim();
                        TabInfo.DALSAREX_SDFName = m_DBPara.Reader["DALSAREX_SDFName"].ToString().Trim();
                        TabInfo.DALSAREX_LabelFeld = m_DBPara.Reader["DALSAREX_LabelFeld"].ToString().Trim();
                        TabInfo.DALSAREX_ToolTipFeld = m_DBPara.Reader["DALSAREX_ToolTipFeld"].ToString().Trim();
                        TabInfo.DALSAREX_RechtswertFeld = m_DBPara.Reader["DALSAREX_RechtswertFeld"].ToString().Trim();
                        TabInfo.DALSAREX_HochwertFeld = m_DBPara.Reader["DALSAREX_HochwertFeld"].ToString().Trim();
                        TabInfo.DALSAREX_LayernameFeld = m_DBPara.Reader["DALSAREX_LayernameFeld"].ToString().Trim();
                        TabInfo.App_GruppenName = m_DBPara.Reader["App_GruppenName"].ToString().Trim();
                        TabInfo.App_ObjektBezeichnung = m_DBPara.Reader["App_ObjektBezeichnung"].ToString().Trim();
                        TabInfo.App_FormularName = m_DBPara.Reader["App_FormularName"].ToString().Trim();
                        TabInfo.App_IdFeld = m_DBPara.Reader["App_IdFeld"].ToString().Trim();
                        TabInfo.App_ObjektFeld = m_DBPara.Reader["App_ObjektFeld"].ToString().Trim();
                        TabInfo.App_ObjektBezeichnungFeld = m_DBPara.Reader["App_ObjektBezeichnungFeld"].ToString().Trim();
                        TabInfo.App_ObjektTyp = m_DBPara.Reader["App_ObjektTyp"].ToString().Trim();
                        TabInfo.App_ObjektStruktur = m_DBPara.Reader["App_ObjektStruktur"].ToString().Trim();
                        TabInfo.App_ObjektTrenner = m_DBPara.Reader["App_ObjektTrenner"].ToString().Trim();
                        TabInfo.App_SQLnachImport = m_DBPara.Reader["App_SQLnachImport"].ToString().Trim();
                        TabInfo.App_BezeichnerSQL = m_DBPara.Reader["App_BezeichnerSQL"].ToString().Trim();

                        // The index is passed through IntAusString as trimmed text rather than
                        // through Convert. A NULL column therefore arrives there as an empty
                        // string and not as DBNull.
                        TabInfo.App_ImportIndex = IntAusString((m_DBPara.Reader["App_ImportIndex"].ToString().Trim()));


                        // The optional PDF settings are assigned only when their column exists.
                        // Otherwise the field keeps whatever value TabInfo carried into the call.
                        // Convert.ToBoolean accepts bool or numeric values, such as 1 giving true
                        // and 0 giving false, but a NULL in an existing column throws and aborts
                        // the read.
                        if (bEnthaeltFormularNamePDF) TabInfo.App_FormularName_PDF = m_DBPara.Reader["App_FormularName_PDF"].ToString().Trim();
                        if (bEnthaeltPDFErzeugen) TabInfo.App_PDFErzeugen = Convert.ToBoolean(m_DBPara.Reader["App_PDFErzeugen"]);
                        if (bEnthaeltKopfdatenAusblenden) TabInfo.App_PDFKopfdatenAusblenden = Convert.ToBoolean(m_DBPara.Reader["App_PDFKopfdatenAusblenden"]);
                        if (bEnthaeltPDFErweiterterName) TabInfo.App_PDFErweiterterName = Convert.ToBoolean(m_DBPara.Reader["App_PDFErweiterterName"]);
                        if (bEnthaeltPDFErstelltAmFeld) TabInfo.App_PDFErstelltAmFeld = m_DBPara.Reader["App_PDFErstelltAmFeld"].ToString().Trim();
                        if (bEnthaeltPDFErstelltVonFeld) TabInfo.App_PDFErstelltVonFeld = m_DBPara.Reader["App_PDFErstelltVonFeld"].ToString().Trim();
                        if (bEnthaeltPDFBoolDarstellung) TabInfo.App_PDFBoolDarstellung = m_DBPara.Reader["App_PDFBoolDarstellung"].ToString().Trim();
                        if (bEnthaeltPDFFeldbedingungenAktiv) TabInfo.App_PDFFeldbedingungenAktiv = Convert.ToBoolean(m_DBPara.Reader["App_PDFFeldbedingungenAktiv"]);
                        // NurLesen is mandatory and has no fallback, so a missing column or a NULL
                        // value makes the whole method return false.
                        TabInfo.NurLesen = Convert.ToBoolean(m_DBPara.Reader["NurLesen"]);
                        TabInfo.StartFilter = m_DBPara.Reader["StartFilter"].ToString().Trim();

                        // Unlike the PDF settings, App_SQLnachFunktion is reset to an empty string
                        // when its column is absent. No value from an earlier call can carry over.
                        if (bEnthaeltApp_SQLnachFunktion) TabInfo.App_SQLnachFunktion = m_DBPara.Reader["App_SQLnachFunktion"].ToString().Trim(); else TabInfo.App_SQLnachFunktion = "";

                        // Each of these columns has its own try block, so a missing column or an
                        // unconvertible value falls back to a default instead of aborting the
                        // read. For example, a NULL in App_UeberschriftenDivisor yields 0, and a
                        // missing App_ObjekteNachEntfernung column yields false.
                        try { TabInfo.App_BezeichnerPruefen = Convert.ToBoolean(m_DBPara.Reader["App_BezeichnerPruefen"]); }
                        catch (Exception) { TabInfo.App_BezeichnerPruefen = false; }

                        try { TabInfo.App_ObjektNeueListeVerwenden = Convert.ToBoolean(m_DBPara.Reader["App_ObjektNeueListeVerwenden"]); }
                        catch (Exception) { TabInfo.App_ObjektNeueListeVerwenden = false; }

                        try { TabInfo.App_UeberschriftenDivisor = Convert.ToInt32(m_DBPara.Reader["App_UeberschriftenDivisor"]); }
                        catch (Exception) { TabInfo.App_UeberschriftenDivisor = 0; }

                        try { TabInfo.App_ObjekteNachEntfernung = Convert.ToBoolean(m_DBPara.Reader["App_ObjekteNachEntfernung"]); }
                        catch (Exception) { TabInfo.App_ObjekteNachEntfernung = false; }

                        // App_Startfilter is a separate setting from StartFilter, which was read
                        // above without a fallback. A missing App_Startfilter column gives an
                        // empty string here.
                        try { TabInfo.App_Startfilter = m_DBPara.Reader["App_Startfilter"].ToString().Trim(); }
                        catch (Exception) { TabInfo.App_Startfilter = ""; }
                    }
                    else
                    {
                        // When no row exists for TabId, the reader is closed and false is returned
                        // without an error log entry. The DBMS and field-type lookups do not run.
                        m_DBPara.Reader.Close();
                        return false;
                    }

                    // The table reader is closed before the same m_DBPara object is used for the
                    // DBMS query.
                    m_DBPara.Reader.Close();

                    // DBMS lesen
                    // ----------
                    string sDBMS = "";
                    // Provider and data source are joined by name. The data source name comes from
                    // the DatenQuelle value just read from the table row.
                    strSQL = (
                        "SELECT " +
                        "  DBMS " +
                        "FROM " +
                        "  T_Daten_Provider p, " +
                        "  T_Daten_Quellen q " +
                        "WHERE " +
                        "  p.Name = q.Provider " +
                        "  AND q.Name = '" + SQLWertMaskieren(TabInfo.DatenQuelle) + "'"
                    );

                    if (!m_DBPara.SQLAbfrage(strSQL)) return false;

                    // If no provider matches the data source, sDBMS stays empty and falls through
                    // to the last branch below.
                    if (m_DBPara.Reader.Read())
                    {
                        sDBMS = m_DBPara.Reader["DBMS"].ToString();
                    }

                    m_DBPara.Reader.Close();

                    // The comparisons are exact and case-sensitive. Any other text, including an
                    // empty value or "postgres" in lower case, selects DBMS.Oracle.
                    if (sDBMS == "Jet") TabInfo.dbms = DBMS.Jet;
                    else if (sDBMS == "Postgres") TabInfo.dbms = DBMS.Postgres;
                    else if (sDBMS == "SQLite") TabInfo.dbms = DBMS.SQLite;
                    else if (sDBMS == "SQL Server") TabInfo.dbms = DBMS.SQLServer;
                    else TabInfo.dbms = DBMS.Oracle;

                    // The identifier quote character depends on the detected system: backtick for
                    // Jet and a double quote for all others. For example, Tabelle Orte gives
                    // `Orte` under Jet and "Orte" under Postgres, SQLite, SQL Server or Oracle.
                    char SQlquote = '"';
                    if (TabInfo.dbms == DBMS.Jet) SQlquote = '`';

                    TabInfo.TabelleMitTrenner = SQlquote + TabInfo.Tabelle + SQlquote;
                    TabInfo.SchluesselFeldMitTrenner = SQlquote + TabInfo.SchluesselFeld + SQlquote;

                    // Schlüsselfeldtypen von T_Sachdaten_Felder lesen
                    // -----------------------------------------------
                    strSQL = (
                        "SELECT " +
                        "  FeldTyp " +
                        "FROM " +
                        "  `T_Sachdaten_Felder` " +
                        "WHERE " +
                        "  TabellenId = '" + SQLWertMaskieren(TabInfo.Id) + "'" +
                        "  AND FeldName = '" + SQLWertMaskieren(TabInfo.SchluesselFeld) + "'"
                        );

                    // The key field's type is looked up by table Id and field name in the field
                    // catalog on the same connection.
                    if (!m_DBPara.SQLAbfrage(strSQL)) return false;
                    // When no catalog row matches, SchluesselFeld_Typ keeps its previous value and
                    // the method still carries on.
                    if (m_DBPara.Reader.Read())
                    {
                        TabInfo.SchluesselFeld_Typ = m_DBPara.Reader["FeldTyp"].ToString();
                        m_DBPara.Reader.Close();
                    }

                    // Typ des MutterId-Feldes von T_Sachdaten_Felder lesen
                    // ----------------------------------------------------
                    if (TabInfo.MutterId != "")
                    {
                        // The parent-id field's type is only looked up for tables with a non-empty
                        // MutterId. For top-level tables, MutterIdFeld_Typ is left untouched.
                        strSQL = (
                        "SELECT " +
                        "  FeldTyp " +
                        "FROM " +
                        "  `T_Sachdaten_Felder` " +
                        "WHERE " +
                        "  TabellenId = '" + SQLWertMaskieren(TabInfo.Id) + "'" +
                        "  AND FeldName = '" + SQLWertMaskieren(TabInfo.MutterIdFeld) + "'"
                        );

                        if (!m_DBPara.SQLAbfrage(strSQL)) return false;
                        // When no catalog row matches, MutterIdFeld_Typ keeps its previous value.
                        if (m_DBPara.Reader.Read())
                        {
                            TabInfo.MutterIdFeld_Typ = m_DBPara.Reader["FeldTyp"].ToString();
                            m_DBPara.Reader.Close();
                        }
                    }

                }
                catch (Exception e)
                {
                    // Only the exception message is logged, at FEHLER level, and only when a log
                    // object exists. The caller receives nothing but false.
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FEHLER, "      \t  Fehler beim Lesen der Tabelleninfo! Ausnahme:\r\n\r\n" + e.Message.ToString() + "\r\n");

                    return false;
                }

            }

            else
            {

                // This branch repeats the steps above step for step. The only difference is that
                // every query and reader goes through m_DBParaHerkunft instead of m_DBPara.
                try
                {
                    // T_Sachdaten_Tabellen lesen
                    // --------------------------
                    string strSQL = (
                        "SELECT * " +
                        "FROM T_Sachdaten_Tabellen " +
                        "WHERE Id = '" + SQLWertMaskieren(TabId) + "'"
                        );

                    // A failed query returns false without logging, just as in the first branch.
                    if (!m_DBParaHerkunft.SQLAbfrage(strSQL)) return false;

                    // Vorhandene Felder prüfen
                    //------------------------
                    bool bEnthaeltFormularNamePDF = false;
                    bool bEnthaeltPDFErzeugen = false;
                    bool bEnthaeltKopfdatenAusblenden = false;
                    bool bEnthaeltApp_SQLnachFunktion = false;
                    bool bEnthaeltPDFErweiterterName = false;
                    bool bEnthaeltPDFErstelltAmFeld = false;
                    bool bEnthaeltPDFErstelltVonFeld = false;
                    bool bEnthaeltPDFBoolDarstellung = false;
                    bool bEnthaeltPDFFeldbedingungenAktiv = false;

                    // The optional columns are detected on the m_DBParaHerkunft reader in the same
                    // case-insensitive way, before its first Read.
                    for (int z = 0; z < m_DBParaHerkunft.Reader.FieldCount; ++z)
                    {
                        if (m_DBParaHerkunft.Reader.GetName(z).ToUpper() == "App_FormularName_PDF".ToUpper()) bEnthaeltFormularNamePDF = true;
                        if (m_DBParaHerkunft.Reader.GetName(z).ToUpper() == "App_PDFErzeugen".ToUpper()) bEnthaeltPDFErzeugen = true;
                        if (m_DBParaHerkunft.Reader.GetName(z).ToUpper() == "App_PDFKopfdatenAusblenden".ToUpper()) bEnthaeltKopfdatenAusblenden = true;
                        if (m_DBParaHerkunft.Reader.GetName(z).ToUpper() == "App_SQLnachFunktion".ToUpper()) bEnthaeltApp_SQLnachFunktion = true;
                        if (m_DBParaHerkunft.Reader.GetName(z).ToUpper() == "App_PDFErweiterterName".ToUpper()) bEnthaeltPDFErweiterterName = true;
                        if (m_DBParaHerkunft.Reader.GetName(z).ToUpper() == "App_PDFErstelltAmFeld".ToUpper()) bEnthaeltPDFErstelltAmFeld = true;
                        if (m_DBParaHerkunft.Reader.GetName(z).ToUpper() == "App_PDFErstelltVonFeld".ToUpper()) bEnthaeltPDFErstelltVonFeld = true;
                        if (m_DBParaHerkunft.Reader.GetName(z).ToUpper() == "App_PDFBoolDarstellung".ToUpper()) bEnthaeltPDFBoolDarstellung = true;
                        if (m_DBParaHerkunft.Reader.GetName(z).ToUpper() == "App_PDFFeldbedingungenAktiv".ToUpper()) bEnthaeltPDFFeldbedingungenAktiv = true;
                    }

                    // Datensatz von T_Sachdaten_Tabellen lesen
                    // ----------------------------------------
                    if (m_DBParaHerkunft.Reader.Read())
                    {
                        // A missing mandatory column here also throws and ends in the catch with
                        // false. NULL values become empty strings.
                        TabInfo.Id = m_DBParaHerkunft.Reader["Id"].ToString().Trim();
                        TabInfo.DatenQuelle = m_DBParaHerkunft.Reader["DatenQuelle"].ToString().Trim();
                        TabInfo.MutterId = m_DBParaHerkunft.Reader["MutterId"].ToString().Trim();
                        TabInfo.MutterIdFeld = m_DBParaHerkunft.Reader["MutterIdFeld"].ToString().Trim();
                        TabInfo.SchluesselFeld = m_DBParaHerkunft.Reader["SchlüsselFeld"].ToString().Trim();
                        TabInfo.Tabelle = m_DBParaHerkunft.Reader["Tabelle"].ToString().Trim();
                        TabInfo.SQL = m_DBParaHerkunft.Reader["SQL"].ToString().Trim();
                        TabInfo.SQL_MutterIdKlausel = m_DBParaHerkunft.Reader["SQL_MutterIdKlausel"].ToString().Trim();
                        TabInfo.SQL_Neu = m_DBParaHerkunft.Reader["SQL_Neu"].ToString().Trim();
                        TabInfo.Titel = m_DBParaHerkunft.Reader["Titel"].ToString().Trim();
                        TabInfo.SQLiteTabellenName = m_DBParaHerkunft.Reader["SQLiteTabellenName"].ToString();
                        TabInfo.Bezeichner = m_DBParaHerkunft.Reader["Bezeichner"].ToString().Trim();
                        TabInfo.BezeichnerFeld = m_DBParaHerkunft.Reader["BezeichnerFeld"].ToString().Trim();
                        TabInfo.BezeichnerPfadFeld = m_DBParaHerkunft.Reader["BezeichnerPfadFeld"].ToString().Trim();
                        TabInfo.DeskriptorFeld = m_DBParaHerkunft.Reader["DeskriptorFeld"].ToString().Trim();
                        TabInfo.DALSAREX_ENumFeld = m_DBParaHerkunft.Reader["DALSAREX_ENumFeld"].ToString().Trim();
                        TabInfo.DALSAREX_ENum2Feld = m_DBParaHerkunft.Reader["DALSAREX_ENum2Feld"].ToString().Trim();
                        TabInfo.DALSAREX_SDFName = m_DBParaHerkunft.Reader["DALSAREX_SDFName"].ToString().Trim();
                        TabInfo.DALSAREX_LabelFeld = m_DBParaHerkunft.Reader["DALSAREX_LabelFeld"].ToString().Trim();
                        TabInfo.DALSAREX_ToolTipFeld = m_DBParaHerkunft.Reader["DALSAREX_ToolTipFeld"].ToString().Trim();
                        TabInfo.DALSAREX_RechtswertFeld = m_DBParaHerkunft.Reader["DALSAREX_RechtswertFeld"].ToString().Trim();
                        TabInfo.DALSAREX_HochwertFeld = m_DBParaHerkunft.Reader["DALSAREX_HochwertFeld"].ToString().Trim();
                        TabInfo.DALSAREX_LayernameFeld = m_DBParaHerkunft.Reader["DALSAREX_LayernameFeld"].ToString().Trim();
                        TabInfo.App_GruppenName = m_DBParaHerkunft.Reader["App_GruppenName"].ToString().Trim();
                        TabInfo.App_ObjektBezeichnung = m_DBParaHerkunft.Reader["App_ObjektBezeichnung"].ToString().Trim();
                        TabInfo.App_FormularName = m_DBParaHerkunft.Reader["App_FormularName"].ToString().Trim();
                        TabInfo.App_IdFeld = m_DBParaHerkunft.Reader["App_IdFeld"].ToString().Trim();
                        TabInfo.App_ObjektFeld = m_DBParaHerkunft.Reader["App_ObjektFeld"].ToString().Trim();
                        TabInfo.App_ObjektBezeichnungFeld = m_DBParaHerkunft.Reader["App_ObjektBezeichnungFeld"].ToString().Trim();
                        TabInfo.App_ObjektTyp = m_DBParaHerkunft.Reader["App_ObjektTyp"].ToString().Trim();
                        TabInfo.App_ObjektStruktur = m_DBParaHerkunft.Reader["App_ObjektStruktur"].ToString().Trim();
                        TabInfo.App_ObjektTrenner = m_DBParaHerkunft.Reader["App_ObjektTrenner"].ToString().Trim();
                        TabInfo.App_SQLnachImport = m_DBParaHerkunft.Reader["App_SQLnachImport"].ToString().Trim();
                        TabInfo.App_BezeichnerSQL = m_DBParaHerkunft.Reader["App_BezeichnerSQL"].ToString().Trim();

                        // The import index is converted through IntAusString from its trimmed
                        // text, as in the first branch.
                        TabInfo.App_ImportIndex = IntAusString((m_DBParaHerkunft.Reader["App_ImportIndex"].ToString().Trim()));


                        // Absent optional PDF columns leave the incoming TabInfo values unchanged.
                        // A NULL in an existing boolean column throws and aborts the read.
                        if (bEnthaeltFormularNamePDF) TabInfo.App_FormularName_PDF = m_DBParaHerkunft.Reader["App_FormularName_PDF"].ToString().Trim();
                        if (bEnthaeltPDFErzeugen) TabInfo.App_PDFErzeugen = Convert.ToBoolean(m_DBParaHerkunft.Reader["App_PDFErzeugen"]);
                        if (bEnthaeltKopfdatenAusblenden) TabInfo.App_PDFKopfdatenAusblenden = Convert.ToBoolean(m_DBParaHerkunft.Reader["App_PDFKopfdatenAusblenden"]);
                        if (bEnthaeltPDFErweiterterName) TabInfo.App_PDFErweiterterName = Convert.ToBoolean(m_DBParaHerkunft.Reader["App_PDFErweiterterName"]);
                        if (bEnthaeltPDFErstelltAmFeld) TabInfo.App_PDFErstelltAmFeld = m_DBParaHerkunft.Reader["App_PDFErstelltAmFeld"].ToString().Trim();
                        if (bEnthaeltPDFErstelltVonFeld) TabInfo.App_PDFErstelltVonFeld = m_DBParaHerkunft.Reader["App_PDFErstelltVonFeld"].ToString().Trim();
                        if (bEnthaeltPDFBoolDarstellung) TabInfo.App_PDFBoolDarstellung = m_DBParaHerkunft.Reader["App_PDFBoolDarstellung"].ToString().Trim();
                        if (bEnthaeltPDFFeldbedingungenAktiv) TabInfo.App_PDFFeldbedingungenAktiv = Convert.ToBoolean(m_DBParaHerkunft.Reader["App_PDFFeldbedingungenAktiv"]);
                        // NurLesen has no fallback, so a missing column or a NULL value ends the
                        // read with false.
                        TabInfo.NurLesen = Convert.ToBoolean(m_DBParaHerkunft.Reader["NurLesen"]);
                        TabInfo.StartFilter = m_DBParaHerkunft.Reader["StartFilter"].ToString().Trim();

                        if (bEnthaeltApp_SQLnachFunktion) TabInfo.App_SQLnachFunktion = m_DBParaHerkunft.Reader["App_SQLnachFunktion"].ToString().Trim(); else TabInfo.App_SQLnachFunktion = "";

                        try { TabInfo.App_BezeichnerPruefen = Convert.ToBoolean(m_DBParaHerkunft.Reader["App_BezeichnerPruefen"]); }
                        catch (Exception) { TabInfo.App_BezeichnerPruefen = false; }

                        try { TabInfo.App_ObjektNeueListeVerwenden = Convert.ToBoolean(m_DBParaHerkunft.Reader["App_ObjektNeueListeVerwenden"]); }
                        catch (Exception) { TabInfo.App_ObjektNeueListeVerwenden = false; }

                        try { TabInfo.App_UeberschriftenDivisor = Convert.ToInt32(m_DBParaHerkunft.Reader["App_UeberschriftenDivisor"]); }
                        catch (Exception) { TabInfo.App_UeberschriftenDivisor = 0; }

                        try { TabInfo.App_ObjekteNachEntfernung = Convert.ToBoolean(m_DBParaHerkunft.Reader["App_ObjekteNachEntfernung"]); }
                        catch (Exception) { TabInfo.App_ObjekteNachEntfernung = false; }

                        try { TabInfo.App_Startfilter = m_DBParaHerkunft.Reader["App_Startfilter"].ToString().Trim(); }
                        catch (Exception) { TabInfo.App_Startfilter = ""; }
                    }
                    else
                    {
                        // With no matching row, the reader is closed and false is returned before
                        // the DBMS and field-type lookups.
                        m_DBParaHerkunft.Reader.Close();
                        return false;
                    }

                    m_DBParaHerkunft.Reader.Close();

                    // DBMS lesen
                    // ----------
                    string sDBMS = "";
                    // The data source is resolved to its provider's DBMS on the m_DBParaHerkunft
                    // connection, using the DatenQuelle value read above.
                    strSQL = (
                        "SELECT " +
                        "  DBMS " +
                        "FROM " +
                        "  T_Daten_Provider p, " +
                        "  T_Daten_Quellen q " +
                        "WHERE " +
                        "  p.Name = q.Provider " +
                        "  AND q.Name = '" + SQLWertMaskieren(TabInfo.DatenQuelle) + "'"
                    );

                    if (!m_DBParaHerkunft.SQLAbfrage(strSQL)) return false;

                    if (m_DBParaHerkunft.Reader.Read())
                    {
                        sDBMS = m_DBParaHerkunft.Reader["DBMS"].ToString();
                    }

                    m_DBParaHerkunft.Reader.Close();

                    // The same exact-match mapping applies here: any unmatched or empty text
                    // selects DBMS.Oracle.
                    if (sDBMS == "Jet") TabInfo.dbms = DBMS.Jet;
                    else if (sDBMS == "Postgres") TabInfo.dbms = DBMS.Postgres;
                    else if (sDBMS == "SQLite") TabInfo.dbms = DBMS.SQLite;
                    else if (sDBMS == "SQL Server") TabInfo.dbms = DBMS.SQLServer;
                    else TabInfo.dbms = DBMS.Oracle;

                    // Jet uses a backtick to wrap identifiers and every other system uses a double
                    // quote. This matches the handling of TabelleMitTrenner in the first branch.
                    char SQlquote = '"';
                    if (TabInfo.dbms == DBMS.Jet) SQlquote = '`';

                    TabInfo.TabelleMitTrenner = SQlquote + TabInfo.Tabelle + SQlquote;
                    TabInfo.SchluesselFeldMitTrenner = SQlquote + TabInfo.SchluesselFeld + SQlquote;

                    // Schlüsselfeldtypen von T_Sachdaten_Felder lesen
                    // -----------------------------------------------
                    strSQL = (
                        "SELECT " +
                        "  FeldTyp " +
                        "FROM " +
                        "  `T_Sachdaten_Felder` " +
                        "WHERE " +
                        "  TabellenId = '" + SQLWertMaskieren(TabInfo.Id) + "'" +
                        "  AND FeldName = '" + SQLWertMaskieren(TabInfo.SchluesselFeld) + "'"
                        );

                    // Without a matching catalog row, SchluesselFeld_Typ keeps its previous value.
                    if (!m_DBParaHerkunft.SQLAbfrage(strSQL)) return false;
                    if (m_DBParaHerkunft.Reader.Read())
                    {
                        TabInfo.SchluesselFeld_Typ = m_DBParaHerkunft.Reader["FeldTyp"].ToString();
                        m_DBParaHerkunft.Reader.Close();
                    }

                    // Typ des MutterId-Feldes von T_Sachdaten_Felder lesen
                    // ----------------------------------------------------
                    if (TabInfo.MutterId != "")
                    {
                        // The parent-id field type is queried only when MutterId is non-empty.
                        strSQL = (
                        "SELECT " +
                        "  FeldTyp " +
                        "FROM " +
                        "  `T_Sachdaten_Felder` " +
                        "WHERE " +
                        "  TabellenId = '" + SQLWertMaskieren(TabInfo.Id) + "'" +
                        "  AND FeldName = '" + SQLWertMaskieren(TabInfo.MutterIdFeld) + "'"
                        );

                        if (!m_DBParaHerkunft.SQLAbfrage(strSQL)) return false;
                        if (m_DBParaHerkunft.Reader.Read())
                        {
                            TabInfo.MutterIdFeld_Typ = m_DBParaHerkunft.Reader["FeldTyp"].ToString();
                            m_DBParaHerkunft.Reader.Close();
                        }
                    }

                }
                catch (Exception e)
                {
                    // The exception message is logged at FEHLER level when a log exists, and the
                    // caller receives false.
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FEHLER, "      \t  Fehler beim Lesen der Tabelleninfo! Ausnahme:\r\n\r\n" + e.Message.ToString() + "\r\n");

                    return false;
                }
            }


            // These lines are reached only after one of the two branches has completed all of its
            // steps without returning early.
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.DEBUG, "  ENDE: \t- TABELLENINFO LESEN -");
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.DEBUG, "  ------\t----------------------");

            // True means the table row and its mandatory columns were read and dbms was set. The
            // key and parent-id types may still hold their earlier values if the catalog had no
            // matching rows.
            return true;
        }


    }
}
