/*
 * Loads the configuration and object lists that an import run works on, from four connections.
 * m_DBPara holds the table, object and document import configuration, and m_DBObjekte serves each
 * object definition's own data source. m_DB is the target database for existing ids, and
 * m_SQLiteDB holds captured form values and choice values, encrypted when m_fgVerschluesseln is
 * set. Each method clears or creates its result list or fills shared fields of AppImport, writes
 * START and ENDE markers to m_Log when one is set, and signals a failed query by returning false.
 * HoleTabellenEigenschaften fills m_ZielTabelle, which HoleVorhandeneIds then queries.
 * ObjekteEinlesen and AlleObjekteEinlesen both append to m_AlleImportObjekte, and the second skips
 * ids already collected, so reads per origin belong before the read of the remaining objects.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Principal;
using DevExpress;
using DevExpress.Export;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;

namespace syneVo
{
    public partial class AppImport : IDisposable
    {
        // ############################################
        // Import aus UDV-Schnittstellen-Datenbank
        // ############################################

        // ---------------------------
        // Fkt. HoleObjekte (Holt eine Objektliste aus der Anwendungsumgebung)
        // ---------------------------

        private bool HoleObjekte(Tabelle t)
        {
            // Log
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  START:\t- OBJEKTE HOLEN -");

            // The result list is reused across calls: it is cleared when it exists and created
            // otherwise, so after a successful run it holds only objects for table t. The work
            // runs in four stages, each reader closed before the next query: the table's object
            // types, the object definitions of those types, each definition's extra data SQLs,
            // then the objects themselves from each definition's own data source.
            if (m_ObjektlisteGesamt != null)
                m_ObjektlisteGesamt.Clear();
            else
                m_ObjektlisteGesamt = new List<UDVObjekt>();

            // Objekttypen der Tabellenkonfiguration holen
            List<string> ObjektTypen = new List<string>();
            // Single quotes in the table id are doubled so the id stays inside the SQL string
            // literal, and a null id becomes an empty string. The IN list holds this one id, and
            // DISTINCT with ORDER BY 1 yields each configured object type once, sorted.
            string sql = string.Format("SELECT DISTINCT App_ObjektTyp FROM T_Sachdaten_Tabellen WHERE Id IN ('{0}') ORDER BY 1", (t.m_TabellenId ?? "").Replace("'", "''"));

            if (!m_DBPara.SQLAbfrage(sql))
            {
                // A failed type query is logged with its SQL and ends the load with false before
                // any object definitions are read.
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Abfrage fehlgeschlagen! SQL:\r\n\r\n{0}\r\n", sql));
                return false;
            }
            else
            {
                if (!m_DBPara.Reader.HasRows)
                {
                    // A table without any configured object type also fails, since no object
                    // definition could be matched to it.
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Abfrage liefert keine Werte! SQL:\r\n\r\n{0}\r\n", sql));
                    return false;
                }
                else
                {
                    while (m_DBPara.Reader.Read())
                    {
                        // Types are trimmed so they compare equal to the trimmed ObjektTyp values
                        // of definitions and object rows below.
                        ObjektTypen.Add(m_DBPara.Reader["App_ObjektTyp"].ToString().Trim());
                    }
                }
            }
            m_DBPara.Reader.Close();

            // Objekt-SQLs einlesen
            List<ObjektSQL> ObjektSQLs = new List<ObjektSQL>();
            // Every object definition is read; narrowing to the table's types happens row by row
            // below.
            sql = string.Format("SELECT * FROM T_Vwg_AppObjekte", new object[] { });

            if (!m_DBPara.SQLAbfrage(sql))
            {
                if (m_DBPara.Reader != null) m_DBPara.Reader.Close();
                return false;
            }

            // DatenSQL vorhanden
            bool fgExterneDateienSQLVorhanden = false;
            // ExterneDateienSQL is an optional column, detected once by case-insensitive name
            // before any row is read, so configurations without it still load and
            // m_ExterneDateienSQL keeps the ObjektSQL default.
            for (int x = 0; x < m_DBPara.Reader.FieldCount; x++)
            {
                if (m_DBPara.Reader.GetName(x).ToUpper() == "ExterneDateienSQL".ToUpper())
                    fgExterneDateienSQLVorhanden = true;
            }

            while (m_DBPara.Reader.Read())
            {
                // One ObjektSQL is built per definition row, even when the type filter below then
                // discards it.
                ObjektSQL li = new ObjektSQL();
                li.m_Typ = m_DBPara.Reader["ObjektTyp"].ToString().Trim();
                li.m_SQL = m_DBPara.Reader["SQL"].ToString().Trim();

                if (fgExterneDateienSQLVorhanden)
                    li.m_ExterneDateienSQL = m_DBPara.Reader["ExterneDateienSQL"].ToString().Trim();

                li.m_Datenquelle = m_DBPara.Reader["Datenquelle"].ToString().Trim();
                // ObjektHierarchie goes through Convert.ToBoolean, so a bit value read as true or
                // a string such as "True" both give true.
                li.m_ObjektHierarchie = Convert.ToBoolean(m_DBPara.Reader["ObjektHierarchie"]);
                // SQL1 der DatenSQL-Sammlung hinzufügen
                DatenSQL dat = new DatenSQL();
                dat.m_Typ = li.m_Typ;
                dat.m_SQL = m_DBPara.Reader["DatenSQL"].ToString().Trim();
                dat.m_Datenquelle = li.m_Datenquelle;
                // The DatenSQL column of the definition row becomes the first entry of
                // m_DatenSQLs, carrying the definition's type and data source; entries from
                // T_Vwg_AppObjekte_Daten are appended after it later.
                li.m_DatenSQLs.Add(dat);

                // A definition is kept only when its trimmed ObjektTyp is one of the table's
                // types; with types {"A"}, a definition of type "B" is read and dropped.
                foreach (string ObjTyp in ObjektTypen)
                {
                    if (m_DBPara.Reader["ObjektTyp"].ToString().Trim() == ObjTyp)
                        ObjektSQLs.Add(li);
                }
            }
            if (m_DBPara.Reader != null) m_DBPara.Reader.Close();

            // Objekte einlesen
            // Gesamt-Objektliste auffüllen
            try
            {
                // Any exception in this block is logged with its message only and ends the load
                // with false, for example one raised while reading a column the object query
                // lacks. Like the early returns inside, this leaves m_ObjektlisteGesamt holding
                // whatever was added so far.
                foreach (ObjektSQL obj in ObjektSQLs)
                {
                    // Objekte einlesen
                    bool fgObjektTypVorhanden = false;
                    // Presence flags for the optional object columns are reset for every
                    // definition, because each definition runs its own SQL with its own column
                    // set.
                    bool fgObjektNummerVorhanden = false;
                    bool fgNFCIdVorhanden = false;
                    bool fgMultiformularIdsVorhanden = false;
                    bool fgBenutzerVorhanden = false;
                    bool fgFarbeVorhanden = false;

                    // DatenSQL einlesen
                    sql = string.Format("SELECT * FROM T_Vwg_AppObjekte_Daten WHERE ObjektTyp = '{0}' ORDER BY Thema", (obj.m_Typ ?? "").Replace("'", "''"));
                    // Extra data SQLs for the type are appended in Thema order after the first
                    // entry taken from the definition row. If this query fails it is skipped
                    // without a log entry, and the definition is still processed.
                    if (m_DBPara.SQLAbfrage(sql))
                    {
                        while (m_DBPara.Reader.Read())
                        {
                            DatenSQL dat = new DatenSQL();
                            dat.m_Typ = obj.m_Typ;
                            dat.m_SQL = m_DBPara.Reader["SQL"].ToString().Trim();
                            dat.m_Datenquelle = m_DBPara.Reader["Datenquelle"].ToString().Trim();
                            obj.m_DatenSQLs.Add(dat);
                        }
                    }
                    if (m_DBPara.Reader != null) m_DBPara.Reader.Close();

                    // Datenbank abfragen
                    if (!ObjektDatenQuelleVerbinden(obj.m_Datenquelle))
                    {
                        // Each definition names its own data source, and m_DBObjekte is queried
                        // only after ObjektDatenQuelleVerbinden returns true for it. A false
                        // result aborts the whole load instead of skipping only this definition.
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Verbinden mit der Datenbank! Datenquelle: {0}", obj.m_Datenquelle));
                        return false;
                    }
                    // The definition's m_SQL runs exactly as stored, with no table id inserted; on
                    // failure any open reader is closed and false is returned without a log entry.
                    if (!m_DBObjekte.SQLAbfrage(obj.m_SQL))
                    {
                        if (m_DBObjekte.Reader != null) m_DBObjekte.Reader.Close();
                        return false;
                    }
                    // Vorhandene Spalten ermitteln
                    for (int x = 0; x < m_DBObjekte.Reader.FieldCount; x++)
                    {
                        // Names are upper-cased before comparison, so "ObjektNummer",
                        // "OBJEKTNUMMER" and "objektnummer" all count as present.
                        if (m_DBObjekte.Reader.GetName(x).ToUpper() == "OBJEKTTYP")
                            fgObjektTypVorhanden = true;
                        if (m_DBObjekte.Reader.GetName(x).ToUpper() == "OBJEKTNUMMER")
                            fgObjektNummerVorhanden = true;
                        if (m_DBObjekte.Reader.GetName(x).ToUpper() == "NFCID")
                            fgNFCIdVorhanden = true;
                        if (m_DBObjekte.Reader.GetName(x).ToUpper() == "MULTIFORMULARIDS")
                            fgMultiformularIdsVorhanden = true;
                        if (m_DBObjekte.Reader.GetName(x).ToUpper() == "BENUTZER")
                            fgBenutzerVorhanden = true;
                        if (m_DBObjekte.Reader.GetName(x).ToUpper() == "FARBE")
                            fgFarbeVorhanden = true;
                    }

                    // ObjektHerkunft vorhanden?
                    bool fgObjektHerkuenfteVorhanden = false;
                    // m_fgHerkuenfteVorhanden is shared state. It is set as soon as any
                    // definition's query has an ObjektHerkunft column and is not reset in this
                    // method, not even by the Clear at the start of a later call.
                    for (int x = 0; x < m_DBObjekte.Reader.FieldCount; x++)
                    {
                        if (m_DBObjekte.Reader.GetName(x).ToUpper() == "OBJEKTHERKUNFT")
                        {
                            fgObjektHerkuenfteVorhanden = true;
                            m_fgHerkuenfteVorhanden = true;
                        }
                    }

                    while (m_DBObjekte.Reader.Read())
                    {
                        UDVObjekt Obj = new UDVObjekt();
                        // Without an ObjektTyp column, every row takes its definition's type; with
                        // one, a single query may return rows of several types, which the filter
                        // at the end of the loop sorts out.
                        if (fgObjektTypVorhanden)
                            Obj.m_ObjektTyp = m_DBObjekte.Reader["ObjektTyp"].ToString().Trim();
                        else
                            Obj.m_ObjektTyp = obj.m_Typ;

                        // ObjektHerkunft
                        if (fgObjektHerkuenfteVorhanden)
                            Obj.m_ObjektHerkunft = m_DBObjekte.Reader["ObjektHerkunft"].ToString().Trim();
                        else
                            Obj.m_ObjektHerkunft = "";

                        // Sammlung der Objektherkünfte erstellen
                        if (!string.IsNullOrWhiteSpace(Obj.m_ObjektHerkunft))
                        {
                            // m_Herkuenfte gets one entry per distinct non-blank origin name
                            // across all definitions. The key check keeps a name seen again from
                            // being added twice, and blank origins are never registered.
                            if (!m_Herkuenfte.ContainsKey(Obj.m_ObjektHerkunft))
                                m_Herkuenfte.Add(Obj.m_ObjektHerkunft, new ObjektHerkunft(Obj.m_ObjektHerkunft));
                        }

                        // ObjektId, ObjektName, Textzusatz and ObjektBezeichner are read without a
                        // presence check, so every object SQL has to return them; the other fields
                        // are set only when their column exists.
                        Obj.m_ObjektId = m_DBObjekte.Reader["ObjektId"].ToString().Trim();
                        Obj.m_ObjektName = m_DBObjekte.Reader["ObjektName"].ToString().Trim();
                        Obj.m_Textzusatz = m_DBObjekte.Reader["Textzusatz"].ToString().Trim();
                        Obj.m_ObjektBezeichner = m_DBObjekte.Reader["ObjektBezeichner"].ToString().Trim();
                        if (fgObjektNummerVorhanden)
                            Obj.m_ObjektNummer = m_DBObjekte.Reader["ObjektNummer"].ToString().Trim();
                        if (fgNFCIdVorhanden)
                            Obj.m_NFCId = m_DBObjekte.Reader["NFCId"].ToString().Trim();
                        if (fgMultiformularIdsVorhanden)
                            Obj.m_MultiformularIds = m_DBObjekte.Reader["MultiformularIds"].ToString().Trim();
                        if (fgBenutzerVorhanden)
                            Obj.m_Benutzer = m_DBObjekte.Reader["Benutzer"].ToString().Trim();
                        if (fgFarbeVorhanden)
                            Obj.m_Farbe = m_DBObjekte.Reader["Farbe"].ToString().Trim();

                        // Keine ObjektNummer vorhanden
                        if (string.IsNullOrWhiteSpace(Obj.m_ObjektNummer))
                            Obj.m_ObjektNummer = Obj.m_ObjektName;

                        // Each row is checked against the table's types again, because the row's
                        // own ObjektTyp can differ from the definition's type. The break stops at
                        // the first match, so a row is added at most once.
                        foreach (string ObjTyp in ObjektTypen)
                        {
                            if (Obj.m_ObjektTyp == ObjTyp)
                            {
                                m_ObjektlisteGesamt.Add(Obj);
                                break;
                            }
                        }
                    }
                    // The reader is closed after each definition, before the next one selects its
                    // data source.
                    if (m_DBObjekte.Reader != null) m_DBObjekte.Reader.Close();
                }
            }
            catch (Exception e)
            {
                // Only the exception message is logged, not its type or stack trace.
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Lesen der UDVObjekte! Ausnahme:\r\n\r\n{0}\r\n", e.Message.ToString()));
                return false;
            }

            // Log
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ENDE: \t- OBJEKTE HOLEN -");

            // Also true when no row matched, which leaves m_ObjektlisteGesamt empty.
            return true;
        }

        // ---------------------------
        // Fkt. HoleTabellenEigenschaften (Holt alle Tabelleneigenschaften zur einer Anwendungstabelle)
        // ---------------------------

        private bool HoleTabellenEigenschaften()
        {
            // Log
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  START:\t- TABELLENEIGENSCHAFTEN HOLEN -");

            // Without a table list there is nothing to fill and the call fails; an empty list
            // returns true with nothing read.
            if (m_Tabellen == null) return false;

            // Each table in m_Tabellen is completed in place from its own row in
            // T_Sachdaten_Tabellen, with quotes in the id doubled as in HoleObjekte.
            foreach (var item in m_Tabellen)
            {
                string sql = string.Format(@"SELECT
                                               *
                                             FROM
                                               T_Sachdaten_Tabellen
                                             WHERE
                                               Id = '{0}'", (item.m_TabellenId ?? "").Replace("'", "''"));

                if (!m_DBPara.SQLAbfrage(sql))
                {
                    // A failed query stops the loop. Tables already handled keep their new values,
                    // and later ones keep what they had.
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Tabelleneigenschaften einlesen fehlgeschlagen! Id: {0}", item.m_TabellenId));
                    return false;
                }

                bool fgAppPDFErzeugenVorhanden = false;
                bool fgAppFunktionNachImportVorhanden = false;
                bool fgAppHerkunftVorhanden = false;
                bool fgAppHerkunftFeldVorhanden = false;
                bool fgAppWerteSQLVorhanden = false;
                bool fgAppSQLnachFunktionVorhanden = false;

                // Six App_ columns are optional and matched case-insensitively. Absent ones get
                // defaults below: false for App_PDFErzeugen and an empty string for the other
                // five.
                for (int x = 0; x < m_DBPara.Reader.FieldCount; x++)
                {
                    // App_PDFErzeugen
                    if (m_DBPara.Reader.GetName(x).ToUpper() == "App_PDFErzeugen".ToUpper())
                    {
                        fgAppPDFErzeugenVorhanden = true; ;
                    }
                    // App_FunktionNachImport
                    if (m_DBPara.Reader.GetName(x).ToUpper() == "App_FunktionNachImport".ToUpper())
                    {
                        fgAppFunktionNachImportVorhanden = true; ;
                    }
                    // App_Herkunft
                    if (m_DBPara.Reader.GetName(x).ToUpper() == "App_Herkunft".ToUpper())
                    {
                        fgAppHerkunftVorhanden = true; ;
                    }
                    // App_HerkunftFeld
                    if (m_DBPara.Reader.GetName(x).ToUpper() == "App_HerkunftFeld".ToUpper())
                    {
                        fgAppHerkunftFeldVorhanden = true; ;
                    }
                    // App_WerteSQL
                    if (m_DBPara.Reader.GetName(x).ToUpper() == "App_WerteSQL".ToUpper())
                    {
                        fgAppWerteSQLVorhanden = true; ;
                    }
                    // App_SQLnachFunktion
                    if (m_DBPara.Reader.GetName(x).ToUpper() == "App_SQLnachFunktion".ToUpper())
                    {
                        fgAppSQLnachFunktionVorhanden = true; ;
                    }
                }

                // Tabelleneigenschaften übertragen
                if (m_DBPara.Reader.HasRows && m_DBPara.Reader.Read())
                {
                    // Only the first row is used. When the id has no row, the table's properties
                    // stay unchanged and the method still returns true. The eight columns read
                    // here without a check must exist in the configuration table.
                    item.m_Datenquelle = m_DBPara.Reader["Datenquelle"].ToString().Trim();
                    item.m_ZielTabelle = m_DBPara.Reader["Tabelle"].ToString().Trim();
                    item.m_GruppenName = m_DBPara.Reader["App_GruppenName"].ToString().Trim();
                    item.m_ObjektBezeichnung = m_DBPara.Reader["App_ObjektBezeichnung"].ToString().Trim();
                    item.m_FormularName = m_DBPara.Reader["App_FormularName"].ToString().Trim();
                    item.m_ObjektTyp = m_DBPara.Reader["App_ObjektTyp"].ToString().Trim();
                    item.m_SQLnachImport = m_DBPara.Reader["App_SQLnachImport"].ToString().Trim();
                    item.m_BezeichnerSQL = m_DBPara.Reader["App_BezeichnerSQL"].ToString().Trim();
                    // m_PDFErzeugen is reset first, so a configuration lacking the column never
                    // leaves a value from an earlier run on the table.
                    item.m_PDFErzeugen = false;
                    if (fgAppPDFErzeugenVorhanden)
                        item.m_PDFErzeugen = Convert.ToBoolean(m_DBPara.Reader["App_PDFErzeugen"]);
                    if (fgAppFunktionNachImportVorhanden)
                        item.m_FunktionNachImport = m_DBPara.Reader["App_FunktionNachImport"].ToString().Trim();
                    else
                        item.m_FunktionNachImport = "";
                    if (fgAppHerkunftVorhanden)
                        item.m_Herkunft = m_DBPara.Reader["App_Herkunft"].ToString().Trim();
                    else
                        item.m_Herkunft = "";
                    if (fgAppHerkunftFeldVorhanden)
                        item.m_HerkunftFeld = m_DBPara.Reader["App_HerkunftFeld"].ToString().Trim();
                    else
                        item.m_HerkunftFeld = "";
                    if (fgAppWerteSQLVorhanden)
                        item.m_WerteSQL = m_DBPara.Reader["App_WerteSQL"].ToString().Trim();
                    else
                        item.m_WerteSQL = "";
                    if (fgAppSQLnachFunktionVorhanden)
                        item.m_SQLnachFunktion = m_DBPara.Reader["App_SQLnachFunktion"].ToString().Trim();
                    else
                        item.m_SQLnachFunktion = "";
                }
                // The reader is closed after every table, whether or not a row was found.
                m_DBPara.Reader.Close();
            }

            // Log
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ENDE: \t- TABELLENEIGENSCHAFTEN HOLEN -");

            return true;
        }

        // ---------------------------
        // Fkt. HoleDokuImportkonfiguration (Liest die Dokumenten-Importkonfiguration aus)
        // ---------------------------

        private bool HoleDokuImportkonfiguration(Tabelle Tab)
        {
            // Log
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ------\t------------------------------------------------");
            // m_DokuVorlagen is rebuilt on each call. Afterwards it holds one DokuVorlage per row
            // of T_Vwg_AppDokuImport for this table whose ImportAktiv value marks it active.
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  START:\t- ERMITTELN DER DOKUMENTEN-IMPORTKONFIGURATION -");

            // Importvorlagen-Liste vorbereiten
            if (m_DokuVorlagen != null)
                m_DokuVorlagen.Clear();
            else
                m_DokuVorlagen = new List<DokuVorlage>();

            // Datenbankabfrage vorbereiten
            string sql = string.Format("SELECT * FROM T_Vwg_AppDokuImport WHERE TabellenId = '{0}'", (Tab.m_TabellenId ?? "").Replace("'", "''"));

            // SQL ausführen
            if (!m_DBPara.SQLAbfrage(sql))
            {
                // Log
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t   SQL zum Ermitteln der Dokumenten-Importkonfiguration fehlerhaft! SQL:\r\n\r\n" + sql + "\r\n");
                m_DBPara.Reader.Close();
                return false;
            }

            // Abfrage lieferte keine Werte zurück
            if (!m_DBPara.Reader.HasRows)
            {
                // Having no configuration rows is not an error: document import is switched off
                // through m_fgDokuImport and the call succeeds. This method never sets that flag
                // to true.
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hinweis, "        \t  SQL liefert keine Werte zurueck! SQL:\r\n\r\n" + sql + "\r\n");
                m_fgDokuImport = false;
                m_DBPara.Reader.Close();
                return true;
            }

            // Spaltennamen ermittelt werden
            string fehlende_Spalten = "";

            // Presence flags for the fifteen required columns. Names are compared exactly, so
            // unlike the other methods here, a column spelled "udvtabid" is not recognised.
            bool fgUDVTabIdVorhanden = false;
            bool fgUDVBezeichnerPfadVorhanden = false;
            bool fgImportAktivVorhanden = false;
            bool fgSpaltennameVorhanden = false;
            bool fgDateiPraefixVorhanden = false;
            bool fgOrdnerVorhanden = false;
            bool fgBezeichnungVorhanden = false;
            bool fgErstelltAmVorhanden = false;
            bool fgErfasstAmVorhanden = false;
            bool fgErfasstVonVorhanden = false;
            bool fgBemerkungVorhanden = false;
            bool fgUDVVerweisVorhanden = false;
            bool fgUDVSchluesselFeldVorhanden = false;
            bool fgUDVSchluesselWertVorhanden = false;
            bool fgObjektBezeichnerVorhanden = false;
            // fgFristende becomes true once every required column has been found, and from then on
            // it skips the column scan, since all rows of one reader share the same columns.
            bool fgFristende = false;

            while (m_DBPara.Reader.Read())
            {
                // Spaltennamen ermitteln
                if (!fgFristende)
                {
                    // The scan runs on the first row. If a column is missing, the else branch
                    // below logs the list and returns false before a second row is read, so
                    // templates are only ever added when the full column set is present.
                    for (int x = 0; x < m_DBPara.Reader.FieldCount; x++)
                    {
                        // Spaltennamen
                        if (m_DBPara.Reader.GetName(x) == "UDVTabId")
                            fgUDVTabIdVorhanden = true;
                        else if (m_DBPara.Reader.GetName(x) == "UDVBezeichnerPfad")
                            fgUDVBezeichnerPfadVorhanden = true;
                        else if (m_DBPara.Reader.GetName(x) == "ImportAktiv")
                            fgImportAktivVorhanden = true;
                        else if (m_DBPara.Reader.GetName(x) == "Spaltenname")
                            fgSpaltennameVorhanden = true;
                        else if (m_DBPara.Reader.GetName(x) == "DateiPraefix")
                            fgDateiPraefixVorhanden = true;
                        else if (m_DBPara.Reader.GetName(x) == "Ordner")
                            fgOrdnerVorhanden = true;
                        else if (m_DBPara.Reader.GetName(x) == "Bezeichnung")
                            fgBezeichnungVorhanden = true;
                        else if (m_DBPara.Reader.GetName(x) == "ErstelltAm")
                            fgErstelltAmVorhanden = true;
                        else if (m_DBPara.Reader.GetName(x) == "ErfasstAm")
                            fgErfasstAmVorhanden = true;
                        else if (m_DBPara.Reader.GetName(x) == "ErfasstVon")
                            fgErfasstVonVorhanden = true;
                        else if (m_DBPara.Reader.GetName(x) == "Bemerkung")
                            fgBemerkungVorhanden = true;
                        else if (m_DBPara.Reader.GetName(x) == "UDVVerweis")
                            fgUDVVerweisVorhanden = true;
                        else if (m_DBPara.Reader.GetName(x) == "UDVSchluesselFeld")
                            fgUDVSchluesselFeldVorhanden = true;
                        else if (m_DBPara.Reader.GetName(x) == "UDVSchluesselWert")
                            fgUDVSchluesselWertVorhanden = true;
                        else if (m_DBPara.Reader.GetName(x) == "ObjektBezeichner")
                            fgObjektBezeichnerVorhanden = true;
                    }
                }

                // Prüfen, ob alle Spalten vorhanden sind
                if (fgUDVTabIdVorhanden && fgUDVBezeichnerPfadVorhanden && fgImportAktivVorhanden && fgSpaltennameVorhanden &&
                    fgDateiPraefixVorhanden && fgOrdnerVorhanden && fgBezeichnungVorhanden && fgErstelltAmVorhanden &&
                    fgErfasstAmVorhanden && fgErfasstVonVorhanden && fgBemerkungVorhanden && fgUDVVerweisVorhanden &&
                    fgUDVSchluesselFeldVorhanden && fgUDVSchluesselWertVorhanden && fgObjektBezeichnerVorhanden)
                {
                    fgFristende = true;

                    // Parameter holen
                    string UDVTabId = m_DBPara.Reader["UDVTabId"].ToString().Trim();
                    string BezeichnerPfad = m_DBPara.Reader["UDVBezeichnerPfad"].ToString().Trim();
                    string ImportAktiv = m_DBPara.Reader["ImportAktiv"].ToString().Trim();
                    string Spaltenname = m_DBPara.Reader["Spaltenname"].ToString().Trim();
                    string DateiPraefix = m_DBPara.Reader["DateiPraefix"].ToString().Trim();
                    string Ordner = m_DBPara.Reader["Ordner"].ToString().Trim();
                    string Bezeichnung = m_DBPara.Reader["Bezeichnung"].ToString().Trim();
                    string ErstelltAm = m_DBPara.Reader["ErstelltAm"].ToString().Trim();
                    string ErfasstAm = m_DBPara.Reader["ErfasstAm"].ToString().Trim();
                    string ErfasstVon = m_DBPara.Reader["ErfasstVon"].ToString().Trim();
                    string Bemerkung = m_DBPara.Reader["Bemerkung"].ToString().Trim();
                    string UDVVerweis = m_DBPara.Reader["UDVVerweis"].ToString().Trim();
                    string UDVSchluesselFeld = m_DBPara.Reader["UDVSchluesselFeld"].ToString().Trim();
                    string UDVSchluesselWert = m_DBPara.Reader["UDVSchluesselWert"].ToString().Trim();
                    string ObjektBezeichner = m_DBPara.Reader["ObjektBezeichner"].ToString().Trim();

                    // Prüfen, ob Parameter importiert werden sollen
                    bool fgImportVorgabe = false;
                    // ImportAktiv counts as active for "1", "JA" or "TRUE" in any letter case, for
                    // example "ja" or "True". Any other value, such as "0" or an empty string,
                    // skips the row without a log entry. ImportAktiv itself is not passed on; the
                    // other fourteen values go to DokuVorlage in the order read.
                    if (ImportAktiv.Trim().ToUpper() == "1" || ImportAktiv.Trim().ToUpper() == "JA" || ImportAktiv.Trim().ToUpper() == "TRUE")
                        fgImportVorgabe = true;

                    // Parameter übertragen
                    if (fgImportVorgabe)
                        m_DokuVorlagen.Add(new DokuVorlage(UDVTabId, BezeichnerPfad, Spaltenname, DateiPraefix, Ordner, Bezeichnung, ErstelltAm, ErfasstAm, ErfasstVon, Bemerkung, UDVVerweis, UDVSchluesselFeld, UDVSchluesselWert, ObjektBezeichner));
                }
                else
                {
                    // Fehlende Spalten ermitteln
                    if (!fgUDVTabIdVorhanden)
                    {
                        // fehlende_Spalten collects one missing column name per line, so all gaps
                        // are reported in a single error entry; for example, absent Ordner and
                        // Bemerkung give two lines.
                        fehlende_Spalten += "UDVTabId" + "\r\n";
                    }
                    if (!fgUDVBezeichnerPfadVorhanden)
                    {
                        fehlende_Spalten += "UDVBezeichnerPfad" + "\r\n";
                    }
                    if (!fgImportAktivVorhanden)
                    {
                        fehlende_Spalten += "ImportAktiv" + "\r\n";
                    }
                    if (!fgSpaltennameVorhanden)
                    {
                        fehlende_Spalten += "Spaltenname" + "\r\n";
                    }
                    if (!fgDateiPraefixVorhanden)
                    {
                        fehlende_Spalten += "DateiPraefix" + "\r\n";
                    }
                    if (!fgOrdnerVorhanden)
                    {
                        fehlende_Spalten += "Ordner" + "\r\n";
                    }
                    if (!fgBezeichnungVorhanden)
                    {
                        fehlende_Spalten += "Bezeichnung" + "\r\n";
                    }
                    if (!fgErstelltAmVorhanden)
                    {
                        fehlende_Spalten += "ErstelltAm" + "\r\n";
                    }
                    if (!fgErfasstAmVorhanden)
                    {
                        fehlende_Spalten += "ErfasstAm" + "\r\n";
                    }
                    if (!fgErfasstVonVorhanden)
                    {
                        fehlende_Spalten += "ErfasstVon" + "\r\n";
                    }
                    if (!fgBemerkungVorhanden)
                    {
                        fehlende_Spalten += "Bemerkung" + "\r\n";
                    }
                    if (!fgUDVVerweisVorhanden)
                    {
                        fehlende_Spalten += "UDVVerweis" + "\r\n";
                    }
                    if (!fgUDVSchluesselFeldVorhanden)
                    {
                        fehlende_Spalten += "UDVSchluesselFeld" + "\r\n";
                    }
                    if (!fgUDVSchluesselWertVorhanden)
                    {
                        fehlende_Spalten += "UDVSchluesselWert" + "\r\n";
                    }
                    if (!fgObjektBezeichnerVorhanden)
                    {
                        fehlende_Spalten += "ObjektBezeichner" + "\r\n";
                    }
                    // Log
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t   Einige Spalten fehlen im SQL! Fehlende Spalten:\r\n\r\n" + fehlende_Spalten + "\r\n");
                    // A missing column fails the whole configuration, and since the check fails on
                    // the first row, m_DokuVorlagen is still empty at this point.
                    m_DBPara.Reader.Close();
                    return false;
                }
            }

            m_DBPara.Reader.Close();

            // Log
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ENDE: \t- ERMITTELN DER DOKUMENTEN-IMPORTKONFIGURATION -");

            // Log
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ------\t------------------------------------------------");

            // Also true when every row was inactive; m_DokuVorlagen is then empty and
            // m_fgDokuImport keeps its previous value.
            return true;
        }
        // ---------------------------
        // Fkt. HoleVorhandeneIds (Holt alle vorhandenen IDs in der Ziel-Tabelle)
        // ---------------------------
        private bool HoleVorhandeneIds(Tabelle Tab)
        {
            // Log
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  START:\t- VORHANDENE IDs ERMITTELN -");

            // The id list is rebuilt on each call from the target database m_DB, not from the
            // configuration database.
            if (m_VorhandeneIds != null)
                m_VorhandeneIds.Clear();
            else
                m_VorhandeneIds = new List<string>();

            // Datenbankabfrage vorbereiten
            string sql = string.Format(@"
                    SELECT DISTINCT
                      {0}
                    FROM
                      {1}", Tab.m_IdFeld, Tab.m_ZielTabelle);

            // The id field and target table go in as raw identifiers: m_IdFeld "ObjektId" and
            // m_ZielTabelle "T_Bsp" give SELECT DISTINCT ObjektId FROM T_Bsp. m_ZielTabelle is the
            // value HoleTabellenEigenschaften reads from column Tabelle. Because the reader looks
            // the value up by the same m_IdFeld name, m_IdFeld must be a plain column name.
            if (!m_DB.SQLAbfrage(sql))
            {
                // A failed query is logged with the full SQL, which shows the identifiers that
                // were inserted.
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Abfrage fehlgeschlagen! SQL:\r\n\r\n{0}\r\n", sql));
                return false;
            }

            // Abfrage liefert Werte
            if (m_DB.Reader.HasRows)
            {
                // An empty target table is not an error: the list stays empty and the call returns
                // true.
                while (m_DB.Reader.Read())
                {
                    // Ids are stored as trimmed text, so an integer id 42 becomes "42".
                    string Id = m_DB.Reader[Tab.m_IdFeld].ToString().Trim();
                    m_VorhandeneIds.Add(Id);
                }
            }

            m_DB.Reader.Close();

            // Log
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ENDE: \t- VORHANDENE IDs ERMITTELN -");

            return true;
        }
        // ---------------------------
        // Fkt. HoleAuswahlwerte (Holt die Auswahlwerte)
        // ---------------------------

        private bool HoleAuswahlwerte()
        {
            // Log
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  START:\t- AUSWAHLWERTE HOLEN -");

            // Every choice value in UDVAuswahlfelder of m_SQLiteDB is loaded, whatever its table,
            // into m_Auswahlwerte, which is cleared first. The entries use the UDVAuswahlfeld type
            // of AppExport.
            if (m_Auswahlwerte != null)
                m_Auswahlwerte.Clear();
            else
                m_Auswahlwerte = new List<AppExport.UDVAuswahlfeld>();

            // Datenbankabfrage vorbereiten
            string sql = string.Format(@"
                    SELECT
                      Id,
                      TabellenId,
                      FeldName,
                      Wert,
                      Schluessel
                    FROM
                      UDVAuswahlfelder
                    ORDER BY
                      1");

            // ORDER BY 1 sorts by the selected Id column, which is not kept in the entries.
            if (!m_SQLiteDB.SQLAbfrage(sql))
            {
                // Log
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Abfrage fehlgeschlagen! SQL:\r\n\r\n{0}\r\n", sql));
                return false;
            }

            // Abfrage liefert Werte
            if (m_SQLiteDB.Reader.HasRows)
            {
                while (m_SQLiteDB.Reader.Read())
                {
                    string TabellenId = m_SQLiteDB.Reader["TabellenId"].ToString().Trim();
                    string FeldName = m_SQLiteDB.Reader["FeldName"].ToString().Trim();
                    string Wert = m_SQLiteDB.Reader["Wert"].ToString().Trim();
                    string Schluessel = m_SQLiteDB.Reader["Schluessel"].ToString().Trim();

                    // Entschlüsseln
                    if (m_fgVerschluesseln) TabellenId = Entschluesseln(TabellenId);
                    // With m_fgVerschluesseln set, the four text values are decrypted one by one
                    // after trimming, so the trim acts on the stored form and not on the plain
                    // text.
                    if (m_fgVerschluesseln) FeldName = Entschluesseln(FeldName);
                    if (m_fgVerschluesseln) Wert = Entschluesseln(Wert);
                    if (m_fgVerschluesseln) Schluessel = Entschluesseln(Schluessel);

                    AppExport.UDVAuswahlfeld Aw = new AppExport.UDVAuswahlfeld();
                    Aw.m_TabellenId = TabellenId;
                    Aw.m_FeldName = FeldName;
                    Aw.m_Wert = Wert;
                    Aw.m_Schluessel = Schluessel;
                    m_Auswahlwerte.Add(Aw);
                }
            }

            m_SQLiteDB.Reader.Close();

            // Log
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ENDE: \t- AUSWAHLWERTE HOLEN -");

            return true;
        }

        // ---------------------------
        // Fkt. ObjekteEinlesen (Liest die Objekte der Änderungsdatei ein)
        // ---------------------------

        private bool ObjekteEinlesen(Tabelle Tab, ObjektHerkunft herkunft)
        {
            // Log
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  START:\t- OBJEKTE EINLESEN -");

            // m_ImportObjekte is cleared and refilled with the objects that have form values for
            // Tab, optionally narrowed to one origin. The same objects are appended to
            // m_AlleImportObjekte, which this method never clears, so that list grows over
            // successive calls.
            if (m_ImportObjekte != null)
                m_ImportObjekte.Clear();
            else
                m_ImportObjekte = new List<UDVObjekt>();

            // TabellenId
            string TabId = Tab.m_TabellenId;

            // Verschlüsseln
            if (m_fgVerschluesseln) TabId = Verschluesseln(TabId);

            // Datenbankabfrage vorbereiten
            string sql = string.Format(@"
                    SELECT DISTINCT
                      w.ObjektId,
                      f.ObjektTyp,
                      o.ObjektName
                    FROM
                      UDVFormularWerte w
                      LEFT JOIN UDVFormulare f ON f.TabellenId = w.TabellenId
                      LEFT JOIN UDVObjekte o ON o.ObjektTyp = f.ObjektTyp AND o.ObjektId = w.ObjektId
                    WHERE
                      w.TabellenId = '{0}'
                    ORDER BY
                      1", (TabId ?? "").Replace("'", "''"));

            // The query lists each object with at least one row in UDVFormularWerte for the table.
            // The LEFT JOINs add the table's ObjektTyp from UDVFormulare and the ObjektName from
            // UDVObjekte, and when no match exists the value is DBNull, which ToString turns into
            // an empty string. With encryption on, the WHERE clause compares against the encrypted
            // table id, and ORDER BY 1 orders by the stored ObjektId.
            if (!m_SQLiteDB.SQLAbfrage(sql))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Abfrage fehlgeschlagen! SQL:\r\n\r\n{0}\r\n", sql));
                return false;
            }

            // Abfrage liefert Werte
            if (m_SQLiteDB.Reader.HasRows)
            {
                while (m_SQLiteDB.Reader.Read())
                {
                    UDVObjekt Obj = new UDVObjekt();
                    // Unlike in HoleObjekte, these values are not trimmed.
                    Obj.m_ObjektId = m_SQLiteDB.Reader["ObjektId"].ToString();
                    Obj.m_ObjektName = m_SQLiteDB.Reader["ObjektName"].ToString();
                    Obj.m_ObjektTyp = m_SQLiteDB.Reader["ObjektTyp"].ToString();

                    // Entschlüsseln
                    if (m_fgVerschluesseln) Obj.m_ObjektId = Entschluesseln(Obj.m_ObjektId);
                    if (m_fgVerschluesseln) Obj.m_ObjektName = Entschluesseln(Obj.m_ObjektName);
                    if (m_fgVerschluesseln) Obj.m_ObjektTyp = Entschluesseln(Obj.m_ObjektTyp);

                    // With an origin, an object is kept only when herkunft.m_Objektliste holds an
                    // entry with the same type and id, and it is then tagged with the origin name;
                    // id "7" of type "A" is kept only if ("A", "7") is in that list. Without an
                    // origin, every object is kept and m_ObjektHerkunft is left as created.
                    if (herkunft != null)
                    {
                        foreach (var item in herkunft.m_Objektliste)
                        {
                            if (item.m_ObjektTyp == Obj.m_ObjektTyp && item.m_ObjektId == Obj.m_ObjektId)
                            {
                                Obj.m_ObjektHerkunft = herkunft.m_Name;
                                m_ImportObjekte.Add(Obj);
                                break;
                            }
                        }
                    }
                    else
                        m_ImportObjekte.Add(Obj);
                }
            }

            m_SQLiteDB.Reader.Close();

            // m_AlleImportObjekte is not created here and must already exist. AlleObjekteEinlesen
            // relies on its contents to skip objects read earlier for an origin.
            m_AlleImportObjekte.AddRange(m_ImportObjekte);


            // Log
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ENDE: \t- OBJEKTE EINLESEN -");

            return true;
        }
        // ---------------------------
        // Fkt. AlleObjekteEinlesen (Liest die Objekte der Änderungsdatei ein)
        // ---------------------------

        private bool AlleObjekteEinlesen(Tabelle Tab)
        {
            // Log
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  START:\t- ALLE OBJEKTE EINLESEN -");

            // Runs the same query as ObjekteEinlesen, but instead of an origin filter it skips
            // objects whose id is already in m_AlleImportObjekte. After the reads per origin, this
            // picks up the table's remaining objects, and m_ImportObjekte then holds only the
            // newly found ones.
            if (m_ImportObjekte != null)
                m_ImportObjekte.Clear();
            else
                m_ImportObjekte = new List<UDVObjekt>();

            // TabellenId
            string TabId = Tab.m_TabellenId;

            // Verschlüsseln
            if (m_fgVerschluesseln) TabId = Verschluesseln(TabId);

            // Datenbankabfrage vorbereiten
            string sql = string.Format(@"
                    SELECT DISTINCT
                      w.ObjektId,
                      f.ObjektTyp,
                      o.ObjektName
                    FROM
                      UDVFormularWerte w
                      LEFT JOIN UDVFormulare f ON f.TabellenId = w.TabellenId
                      LEFT JOIN UDVObjekte o ON o.ObjektTyp = f.ObjektTyp AND o.ObjektId = w.ObjektId
                    WHERE
                      w.TabellenId = '{0}'
                    ORDER BY
                      1", (TabId ?? "").Replace("'", "''"));

            if (!m_SQLiteDB.SQLAbfrage(sql))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Abfrage fehlgeschlagen! SQL:\r\n\r\n{0}\r\n", sql));
                return false;
            }

            // Abfrage liefert Werte
            if (m_SQLiteDB.Reader.HasRows)
            {
                while (m_SQLiteDB.Reader.Read())
                {
                    UDVObjekt Obj = new UDVObjekt();
                    Obj.m_ObjektId = m_SQLiteDB.Reader["ObjektId"].ToString();
                    Obj.m_ObjektName = m_SQLiteDB.Reader["ObjektName"].ToString();
                    Obj.m_ObjektTyp = m_SQLiteDB.Reader["ObjektTyp"].ToString();

                    // Entschlüsseln
                    if (m_fgVerschluesseln) Obj.m_ObjektId = Entschluesseln(Obj.m_ObjektId);
                    if (m_fgVerschluesseln) Obj.m_ObjektName = Entschluesseln(Obj.m_ObjektName);
                    if (m_fgVerschluesseln) Obj.m_ObjektTyp = Entschluesseln(Obj.m_ObjektTyp);

                    // Nachsehen, ob das Objekt nicht schon vorhanden ist
                    bool fgGefunden = false;
                    // The duplicate check compares decrypted ids only, not types. If id "7" was
                    // read earlier for an origin, a row with id "7" is skipped here even when its
                    // type differs. The check scans every collected object once per row.
                    foreach (var item in m_AlleImportObjekte)
                    {
                        if (item.m_ObjektId == Obj.m_ObjektId)
                        {
                            fgGefunden = true; // Ja, es ist vorhanden
                        }
                    }
                    if (!fgGefunden)
                        m_ImportObjekte.Add(Obj);
                }
            }

            m_SQLiteDB.Reader.Close();

            // The new objects join m_AlleImportObjekte, so a second call for the same table finds
            // all of them present and adds none.
            m_AlleImportObjekte.AddRange(m_ImportObjekte);


            // Log
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ENDE: \t- ALLE OBJEKTE EINLESEN -");

            return true;
        }
    }
}
