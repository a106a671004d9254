/*
 * Reads the data for a mobile app export from databases into this class's shared lists.
 * ObjekteSQLsHolen loads the per-type query definitions (object, data, external-file and filter
 * SQLs) from the parameter database m_DBPara into m_ObjekteSQLs. UDVObjekteLesen calls it, then
 * runs each object SQL against that definition's own data source through m_DB to fill
 * m_ObjekteListe with coordinates and filter tags. UDVDatenLesen and ExterneDateienLesen walk the
 * same m_ObjekteSQLs, so they need UDVObjekteLesen to have run first; they fill m_DatenListe and
 * m_ExterneDateien. UDVParameterLesen builds m_ParameterListe from fixed entries, the export
 * area's parameters and the general parameter table, and the reading methods signal failure by
 * returning false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.DirectoryServices.AccountManagement;

using System.Data.OleDb;
using System.Data.SQLite;
using Oracle.ManagedDataAccess.Client;
using System.Data.SqlClient;

using ClosedXML.Excel;

using Microsoft.Win32;

using SYVELIO;
using PRJ_MoRE_Vorverarbeitung;
using StringVerschluesselung;
using PRJ_MoRE_UebersetzungDaten;
using System.IO;
using Path = System.IO.Path;

namespace syneVo
{
    //--------------------------------------------------------
    public partial class AppExport : IDisposable
    {
        //--------------------------------------------------------
        private bool UDVObjekteLesen(string Bereich)
        {
            // Returns true only if every object definition of the area was connected, queried,
            // transformed and filtered without error. Any failure stops the whole read at once,
            // and objects added before that point stay in m_ObjekteListe.
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t-----------------");
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  START:\t- OBJEKTE LESEN -");

            // The list is reused rather than replaced, and it is emptied so that a second run for
            // another area does not keep objects from the previous one.
            if (m_ObjekteListe != null)
                m_ObjekteListe.Clear();
            else
                m_ObjekteListe = new List<UDVObjekt>();

            // SQLs zum Abruf der Objekttypen holen
            if (ObjekteSQLsHolen(Bereich) == false) return false;

            // Objekte einlesen
            try
            {
                // Each definition carries its own data source, so m_DB is reconnected on every
                // pass. The filter SQLs further down run on that same connection before the next
                // definition switches it.
                foreach (ObjektSQL objSQL in m_ObjekteSQLs)
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  {objSQL.m_Typ}");

                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info,$"        \t  Verbinden mit Datenquelle " + objSQL.m_Datenquelle);

                    if (UDVDatenQuelleVerbinden(objSQL.m_Datenquelle) == false)  
                    {
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Fehler beim Verbinden mit der Datenbank! Datenquelle: {objSQL.m_Datenquelle}");
                        return false;
                    }
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Objekt SQL ausfuehren.");
                    if (m_DB.SQLAbfrage(objSQL.m_SQL) == false)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Fehler beim Ausfuehren des Objekt SQL! SQL:\r\n\r\n{objSQL.m_SQL}\r\n");
                        return false;
                    }
                    // These columns are optional in an object query. They are detected by
                    // upper-casing both names, so a query that returns "objekttyp" or "NFCID"
                    // still sets the flag, and the row indexer is only used for columns that
                    // exist.
                    bool fgObjektTyp = false;
                    bool fgObjektNummer = false;
                    bool fgNFCId = false;
                    bool fgMultiformularIds = false;
                    bool fgBenutzer = false;
                    bool fgFarbe = false;
                    for (int i = 0; i < m_DB.Reader.FieldCount; i++)
                    {
                        if (m_DB.Reader.GetName(i).ToUpper() == "ObjektTyp".ToUpper()) fgObjektTyp = true;
                        if (m_DB.Reader.GetName(i).ToUpper() == "ObjektNummer".ToUpper()) fgObjektNummer = true;
                        if (m_DB.Reader.GetName(i).ToUpper() == "NFCId".ToUpper()) fgNFCId = true;
                        if (m_DB.Reader.GetName(i).ToUpper() == "MultiformularIds".ToUpper()) fgMultiformularIds = true;
                        if (m_DB.Reader.GetName(i).ToUpper() == "Benutzer".ToUpper()) fgBenutzer = true;
                        if (m_DB.Reader.GetName(i).ToUpper() == "Farbe".ToUpper()) fgFarbe = true;
                    }

                    // GeoTrans is handed the live reader, so each BestimmeLaengeBreite call below
                    // works on whatever row Read() has just advanced to. The projection strings
                    // and UTM zone digit setting are copied from this class before the loop
                    // starts.
                    GeoTrans geoT = new GeoTrans(m_DB.Reader, m_Log);
                    geoT.m_proj4_gk = m_proj4_gk;
                    geoT.m_proj4_utm = m_proj4_utm;
                    geoT.m_proj4_wgs84 = m_proj4_wgs84;
                    geoT.m_AnzahlStellenUTMZoneEnthalten = m_AnzahlStellenUTMZoneEnthalten;

                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Objekte durchlaufen.");

                    // ObjektId, ObjektName, Textzusatz and ObjektBezeichner are required columns.
                    // If one is missing, the indexer throws, the catch below logs the message, and
                    // the method returns false.
                    while (m_DB.Reader.Read())
                    {
                        UDVObjekt objekt = new UDVObjekt();

                        // When the query supplies an ObjektTyp column, a single SQL can deliver
                        // several types. Otherwise every row takes the definition's own type.
                        if (fgObjektTyp)
                            objekt.m_ObjektTyp = m_DB.Reader["ObjektTyp"].ToString().Trim();
                        else
                            objekt.m_ObjektTyp = objSQL.m_Typ;

                        objekt.m_ObjektId = m_DB.Reader["ObjektId"].ToString().Trim();
                        objekt.m_ObjektName = m_DB.Reader["ObjektName"].ToString().Trim();
                        objekt.m_Textzusatz = m_DB.Reader["Textzusatz"].ToString().Trim();
                        objekt.m_ObjektBezeichner = m_DB.Reader["ObjektBezeichner"].ToString().Trim();

                        if (fgObjektNummer)
                            objekt.m_ObjektNummer = m_DB.Reader["ObjektNummer"].ToString().Trim();
                        if (fgNFCId)
                            objekt.m_NFCId = m_DB.Reader["NFCId"].ToString().Trim();
                        if (fgMultiformularIds)
                            objekt.m_MultiformularIds = m_DB.Reader["MultiformularIds"].ToString().Trim();
                        if (fgBenutzer)
                            objekt.m_Benutzer = m_DB.Reader["Benutzer"].ToString().Trim();
                        if (fgFarbe) 
                            objekt.m_Farbe = m_DB.Reader["Farbe"].ToString().Trim();

                        // An empty or blank number falls back to the name. For example, a row with
                        // ObjektName "H12" and no ObjektNummer column exports number "H12".
                        if (String.IsNullOrWhiteSpace(objekt.m_ObjektNummer))
                            objekt.m_ObjektNummer = objekt.m_ObjektName;

                        /* Transformation */
                        double geoLA = 0.0;
                        double geoLO = 0.0;
                        // A single row whose coordinates cannot be determined aborts the entire
                        // object read, not just that object.
                        if (geoT.BestimmeLaengeBreite(ref geoLA, ref geoLO) == false)
                        {
                            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Fehler beim Bestimmen der Koordinaten!");
                            return false;
                        }
                        // The two values from BestimmeLaengeBreite are stored as text with
                        // double.ToString(), which follows the current culture. Under a German
                        // culture, 8.5 becomes "8,5".
                        objekt.m_Laengengrad = geoLA.ToString();
                        objekt.m_Breitengrad = geoLO.ToString();


                        // Only objects whose type exactly matches, case-sensitively, an entry of
                        // m_ObjektTypen are kept. Rows of other types are still read and
                        // transformed, then dropped.
                        foreach (string type in m_ObjektTypen)
                        {
                            if (objekt.m_ObjektTyp == type)
                            {
                                m_ObjekteListe.Add(objekt);
                                break;
                            }
                        }
                    }
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Filter SQLs ausfuehren.");
                    // A filter query that fails is not treated as an error. It leaves
                    // filterObjekteId empty, so that filter tags no objects.
                    foreach (Appfilter fil in objSQL.m_FilterSQLs)
                    {
                        List<string> filterObjekteId = new List<string>();
                        if (m_DB.SQLAbfrage(fil.m_SQL) == true)
                        {
                            while (m_DB.Reader.Read())
                            {
                                filterObjekteId.Add(m_DB.Reader["ObjektId"].ToString().Trim());
                            }
                        }

                        // The scan covers the whole m_ObjekteListe, including objects from earlier
                        // definitions, but only those whose type equals this definition's m_Typ.
                        // An object whose row-level ObjektTyp differs from m_Typ is never tagged
                        // by these filters.
                        foreach (UDVObjekt obj in m_ObjekteListe)
                        {
                            if (objSQL.m_Typ == obj.m_ObjektTyp)
                            {
                                foreach (string id in filterObjekteId)
                                {
                                    if (id == obj.m_ObjektId)
                                    {
                                        // m_Filter holds "Tabelle;Name" entries joined by "|".
                                        // Filters T1/A then T2/B give "T1;A|T2;B". The break stops
                                        // at the first matching id, so an id listed twice in a
                                        // filter result adds that filter only once.
                                        if (string.IsNullOrWhiteSpace(obj.m_Filter))
                                        {
                                            obj.m_Filter = fil.m_Tabelle + ";" + fil.m_Name;
                                            break;
                                        }
                                        else
                                        {
                                            obj.m_Filter += "|" + fil.m_Tabelle + ";" + fil.m_Name;
                                            break;
                                        }
                                    }                                    
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // This catch covers missing columns, reader errors and exceptions from the
                // coordinate transformation. Only the exception message is logged.
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Fehler beim Lesen der UDVObjekte! Ausnahme:\r\n\r\n{ex.Message.ToString()}\r\n");
                return false;
            }

            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ENDE: \t- OBJEKTE LESEN -");
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t-----------------");

            return true;
        }

        //--------------------------------------------------------
        private bool UDVDatenLesen()
        {
            // Reads field/value rows for every object definition and appends each row to
            // m_DatenListe as is. The list is neither created nor cleared here, and DatenVorhanden
            // is not consulted, so the caller must have prepared the list.
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t---------------");
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  START:\t- DATEN LESEN -");

            // Daten einlesen
            foreach (ObjektSQL objSQLs in m_ObjekteSQLs)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Typ: {objSQLs.m_Typ}");
                // The first entry is the DatenSQL taken from the T_Vwg_AppObjekte row. Any entries
                // from T_Vwg_AppObjekte_Daten follow in Thema order, each with its own data
                // source.
                foreach(DatenSQL datSQL in objSQLs.m_DatenSQLs)
                {
                    // Entries without SQL text are skipped silently. An example is a type whose
                    // DatenSQL column is empty when it only has extra data SQLs.
                    if (String.IsNullOrWhiteSpace(datSQL.m_SQL) == false)
                    {
                        try
                        {
                            if (UDVDatenQuelleVerbinden(datSQL.m_Datenquelle) == false)
                            {
                                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Fehler beim Verbinden mit der Datenbank! Datenquelle: {datSQL.m_Datenquelle}");
                                return false;
                            }
                            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Daten SQL ausfuehren...");
                            // A failing data query ends the whole read with false, and this method
                            // writes no log entry of its own for it.
                            if (m_DB.SQLAbfrage(datSQL.m_SQL) == false)
                                return false;
                            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Daten SQL ausfuehren...beendet.");

                            bool fgObjektTyp = false;
                            for (int i = 0; i < m_DB.Reader.FieldCount; i++)
                            {
                                if (m_DB.Reader.GetName(i).ToUpper() == "ObjektTyp".ToUpper()) fgObjektTyp = true;
                            }

                            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Daten einlesen...");

                            // Each row is one field of one object, so an object with five exported
                            // fields contributes five UDVDaten entries. Each row needs the
                            // ObjektId, FeldName and FeldWert columns.
                            while (m_DB.Reader.Read())
                            {
                                UDVDaten daten = new UDVDaten();
                                if (fgObjektTyp)
                                    daten.m_ObjektTyp = m_DB.Reader["ObjektTyp"].ToString().Trim();
                                else
                                    daten.m_ObjektTyp = objSQLs.m_Typ;

                                daten.m_ObjektId = m_DB.Reader["ObjektId"].ToString().Trim();
                                daten.m_FeldName = m_DB.Reader["FeldName"].ToString().Trim();
                                daten.m_FeldWert = m_DB.Reader["FeldWert"].ToString().Trim();

                                m_DatenListe.Add(daten);

                            }
                            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Daten einlesen...beendet.");
                        }
                        catch (Exception ex)
                        {
                            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Fehler beim Lesen der UDVDaten! Ausnahme:\r\n\r\n{ex.Message.ToString()}\r\n");
                            return false;
                        }
                    }
                }
            }

            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ENDE: \t- DATEN LESEN -");
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t---------------");

            return true;
        }
        //--------------------------------------------------------
        private bool ExterneDateienLesen()
        {
            // Runs each definition's optional external-files SQL against the definition's own data
            // source. Missing files produce warnings, while connection, query or column errors
            // return false.
            foreach (ObjektSQL objSQLs in m_ObjekteSQLs)
            {
                // Externe Dateien einlesen
                if (String.IsNullOrWhiteSpace(objSQLs.m_ExterneDateienSQL) == false)
                {
                    try
                    {
                        if (UDVDatenQuelleVerbinden(objSQLs.m_Datenquelle) == false)  
                        {
                            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Fehler beim Verbinden mit der Datenbank! Datenquelle: {objSQLs.m_Datenquelle}");
                            return false;
                        }
                        if (m_DB.SQLAbfrage(objSQLs.m_ExterneDateienSQL) == false)
                            return false;

                        bool fgObjektTyp = false;
                        for (int i = 0; i < m_DB.Reader.FieldCount; i++)
                        {
                            if (m_DB.Reader.GetName(i).ToUpper() == "ObjektTyp".ToUpper()) fgObjektTyp = true;
                        }

                        while (m_DB.Reader.Read())
                        {
                            ExterneDatei extDatei = new ExterneDatei();

                            if (fgObjektTyp)
                                extDatei.m_ObjektTyp = m_DB.Reader["ObjektTyp"].ToString().Trim();
                            else
                                extDatei.m_ObjektTyp = objSQLs.m_Typ;

                            extDatei.m_ObjektId = m_DB.Reader["ObjektId"].ToString().Trim();
                            extDatei.m_FeldName = m_DB.Reader["FeldName"].ToString().Trim();
                            extDatei.m_DateiPfad = m_DB.Reader["DateiPfad"].ToString().Trim();
                            // The existence check runs on the machine doing the export. A missing
                            // file only sets m_fgWarnungenAufgetreten and is skipped, and reading
                            // goes on with the next row.
                            if (System.IO.File.Exists(extDatei.m_DateiPfad) == true)
                            {
                                // Entries are deduplicated by type, object id and field name, so
                                // the first path wins. A later row for the same object and field
                                // with a different path is dropped.
                                if (ExterneDateienVorhanden(extDatei) == false)
                                    m_ExterneDateien.Add(extDatei);
                            }
                            else
                            {
                                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, $"        \t  Datei '{extDatei.m_DateiPfad}' nicht vorhanden!");
                                m_fgWarnungenAufgetreten = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Fehler beim Lesen der externen Dateien! Ausnahme:\r\n\r\n{ex.Message.ToString()}\r\n");
                        return false;
                    }
                }
            }
            return true;
        }

        //--------------------------------------------------------
        private bool ExterneDateienVorhanden(ExterneDatei EXT)
        {
            // Linear scan over the collected files, comparing type, object id and field name with
            // exact string equality. The file path is not part of the key.
            foreach (ExterneDatei extList in m_ExterneDateien)
            {
                if (extList.m_ObjektTyp == EXT.m_ObjektTyp &&
                    extList.m_ObjektId == EXT.m_ObjektId &&
                    extList.m_FeldName == EXT.m_FeldName)
                {
                    return true;
                }
            }
            return false;
        }

        //--------------------------------------------------------
        private bool DatenVorhanden(UDVDaten DAT)
        {
            // Same lookup as ExterneDateienVorhanden, run over m_DatenListe. Two entries count as
            // equal when type, object id and field name match exactly, whatever their values.
            foreach (UDVDaten datList in m_DatenListe)
            {
                if (datList.m_ObjektTyp == DAT.m_ObjektTyp &&
                    datList.m_ObjektId == DAT.m_ObjektId &&
                    datList.m_FeldName == DAT.m_FeldName)
                {
                    return true;
                }
            }
            return false;
        }

        //--------------------------------------------------------
        private bool UDVParameterLesen(ExportBereich Bereich)
        {
            // Resulting order is: area, date, database version, customer abbreviation, login flag,
            // the three server addresses, the two server flags, then the remaining general "UDV
            // Apps" parameters. The date uses the dd.MM.yyyy format.
            if (m_ParameterListe != null)
                m_ParameterListe.Clear();
            else
                m_ParameterListe = new List<UDVParameter>();

            // Bereich
            m_ParameterListe.Add(new UDVParameter("Exportbereich", Bereich.m_Name, "Exportbereich"));
            // Datum
            m_ParameterListe.Add(new UDVParameter("Exportdatum", DateTime.Now.ToString("dd.MM.yyyy"), "Datenbankstand"));
            // Datenbankversion
            m_ParameterListe.Add(new UDVParameter("Datenbankversion", m_DBVersion, "Datenbankversion"));

            // Auslesen des Kundenkürzels
            string kundenname = "";
            string kuerzel = "";
            // The customer name is compared trimmed and case-insensitive against a fixed list of
            // names, each with its own abbreviation. If nothing matches, including an empty name,
            // the stored parameter "Kunde > Kürzel" is used instead.
            GibParBereich("Kunde > Name", ref kundenname, false, Bereich);
            if (kundenname.ToUpper().Trim() == "Versorgungsbetrieb Alpha".ToUpper().Trim()) kuerzel = "VBA";
            else if (kundenname.ToUpper().Trim() == "Versorgungsbetrieb Beta".ToUpper().Trim()) kuerzel = "VBB";
            else if (kundenname.ToUpper().Trim() == "Versorgungsbetrieb Gamma".ToUpper().Trim()) kuerzel = "VBG";
            else if (kundenname.ToUpper().Trim() == "Chemiewerk Delta".ToUpper().Trim()) kuerzel = "CWD";
            else if (kundenname.ToUpper().Trim() == "Versorgungsbetrieb Epsilon".ToUpper().Trim()) kuerzel = "VBE";
            else if (kundenname.ToUpper().Trim() == "Kommune Zeta".ToUpper().Trim()) kuerzel = "KZ";
            else if (kundenname.ToUpper().Trim() == "Kommune Eta".ToUpper().Trim()) kuerzel = "KE";
            if (String.IsNullOrWhiteSpace(kuerzel))
            {
                GibParBereich("Kunde > Kürzel", ref kuerzel, false, Bereich);
            }
            m_ParameterListe.Add(new UDVParameter("Kundenkürzel", kuerzel, "Kundenkürzel"));

            // Login Hash im Exportcontainer hinzufügen
            string hashLoginName = "UDV Apps > Allgemein > Benutzerlogin";
            string valueLoginHash = "";
            GibParBereich(hashLoginName, ref valueLoginHash, false, Bereich);
            // Only a stored value of exactly "0" selects the fixed value below. Any other value,
            // including empty, "1" or " 0", is exported as "1".
            if (valueLoginHash == "0")
            {
                // UDV Login ohne Passwortschutz
                valueLoginHash = "45924654786546788109";
            }
            else    // alles auf 1 oder nicht eindeutig gesetzt.
            {
                valueLoginHash = "1";
            }
            m_ParameterListe.Add(new UDVParameter(hashLoginName, valueLoginHash, "Gibt an ob sich der Benutzer mit Name und Passwort anmelden muss."));


            // Formularlisten Link auslesen
            string linkFormularListeHashName = "UDV Apps > Serveradresse > Formularlisten";
            string linkFormularlisteHashValue = "";
            GibParBereich(linkFormularListeHashName, ref linkFormularlisteHashValue, false, Bereich);

            // Download Ticket auslesen
            string linkDownloadHashName = "UDV Apps > Serveradresse > Download";
            string linkDownloadHashValue = "";
            GibParBereich(linkDownloadHashName, ref linkDownloadHashValue, false, Bereich);

            // OrdnerID für Upload Ticket auslesen
            string linkUploadHashName = "UDV Apps > Serveradresse > Upload";
            string linkUploadHashValue = "";
            GibParBereich(linkUploadHashName, ref linkUploadHashValue, false, Bereich);


            // Einstellung des Up- und Downloads vom SYVELIO Server lesen
            string bSYVELIOUsageForDownloadHashName = "UDV Apps > Allgemein > SYVELIO Serverparameter benutzen";
            string bSYVELIOUsageForDownloadHashValue = "";
            GibParBereich(bSYVELIOUsageForDownloadHashName, ref bSYVELIOUsageForDownloadHashValue, false, Bereich);

            // Einstellung, ob Downloadticket Standard vom Kundenserver verwendet werden soll
            string bUseStandardDownloadSettings = "UDV Apps > Allgemein > Standard Serverparameter benutzen";
            // Defaults to "1". It is switched to "0" only when m_fgSYVELIO is set.
            string bUseStandardDownloadSettingsValue = "1";

            // Kunde kann auf SYVELIO Serverparameter umstellen
            if (m_fgSYVELIO == true)
            {
                bUseStandardDownloadSettingsValue = "0";

                // Wenn SYVELIO Parameter möglich sind, dann neu lesen
                string COSlinkFormularListeHashName = "UDV Apps > Serveradresse > Formularlisten SYVELIO";
                string COSlinkFormularlisteHashtValue = "";
                GibParBereich(COSlinkFormularListeHashName, ref COSlinkFormularlisteHashtValue, false, Bereich);

                string COSlinkDownloadHashName = "UDV Apps > Serveradresse > Download SYVELIO";
                string COSlinkDownloadHashValue = "";
                GibParBereich(COSlinkDownloadHashName, ref COSlinkDownloadHashValue, false, Bereich);

                string COSlinkUploadHashName = "UDV Apps > Serveradresse > Upload SYVELIO";
                string COSlinkUploadHashValue = "";
                GibParBereich(COSlinkUploadHashName, ref COSlinkUploadHashValue, false, Bereich);

                // Each non-empty SYVELIO address replaces the matching standard address, and any
                // empty one forces the SYVELIO usage flag to "1". If only the SYVELIO download
                // address is empty, the form list and upload addresses are replaced, the standard
                // download address stays, and the flag becomes "1".
                if (!String.IsNullOrWhiteSpace(COSlinkFormularlisteHashtValue))
                    linkFormularlisteHashValue = COSlinkFormularlisteHashtValue;
                else
                    bSYVELIOUsageForDownloadHashValue = "1";

                if (!String.IsNullOrWhiteSpace(COSlinkDownloadHashValue))
                    linkDownloadHashValue = COSlinkDownloadHashValue;
                else
                    bSYVELIOUsageForDownloadHashValue = "1";

                if (!String.IsNullOrWhiteSpace(COSlinkUploadHashValue))
                    linkUploadHashValue = COSlinkUploadHashValue;
                else
                    bSYVELIOUsageForDownloadHashValue = "1";
            }

            // These five entries get fixed descriptions here, not the table's Bemerkungen. They
            // are also the names excluded from the query below.
            m_ParameterListe.Add(new UDVParameter(linkFormularListeHashName, linkFormularlisteHashValue, "Serveradresse für die Ermittlung der Formularlisten."));
            m_ParameterListe.Add(new UDVParameter(linkDownloadHashName, linkDownloadHashValue, "Serveradresse für den Download der aktuellsten Apps auf das mobile Gerät."));
            m_ParameterListe.Add(new UDVParameter(linkUploadHashName, linkUploadHashValue, "Serveradresse für den Upload der Daten aus der App auf den Importserver."));
            m_ParameterListe.Add(new UDVParameter(bSYVELIOUsageForDownloadHashName, bSYVELIOUsageForDownloadHashValue, "Gibt an ob zum Up- und Download die Parameter für den SYVELIO Server benutzt werden sollen."));
            m_ParameterListe.Add(new UDVParameter(bUseStandardDownloadSettings, bUseStandardDownloadSettingsValue, "Gibt an ob zum Up- und Download gegebenenfalls die Standard Parameter des Kundenservers benutzt werden sollen."));

            // Parameters written explicitly above are excluded so they do not appear twice; the
            // names are built from constants, with the " SYVELIO" variants matching the names read in
            // the m_fgSYVELIO branch.
            string sqlallgemeineparameter = $@"
SELECT
  Name,
  Wert,
  Bemerkungen
FROM
  T_Allgemeine_Parameter
WHERE
  Name LIKE 'UDV Apps%'
  AND Name <> '{hashLoginName}'
  AND Name <> '{bSYVELIOUsageForDownloadHashName}'
  AND Name <> '{bUseStandardDownloadSettings}'

  AND Name <> '{linkUploadHashName}'
  AND Name <> '{linkDownloadHashName}'
  AND Name <> '{linkFormularListeHashName}'

  AND Name <> '{linkUploadHashName + " SYVELIO"}'
  AND Name <> '{linkDownloadHashName + " SYVELIO"}'
  AND Name <> '{linkFormularListeHashName + " SYVELIO"}'
";
            // m_DBPara is shared with other queries, so on failure its reader is closed before
            // returning. That keeps the next SQLAbfrage call on a clean reader.
            if (m_DBPara.SQLAbfrage(sqlallgemeineparameter) == false)
            {
                if (m_DBPara.Reader != null)
                    m_DBPara.Reader.Close();

                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Fehler beim Lesen der UDV Parameter! SQL:\r\n\r\n{sqlallgemeineparameter}\r\n");
                return false;
            }
            while (m_DBPara.Reader.Read())
            {
                string name = m_DBPara.Reader["Name"].ToString().Trim();
                string wert = m_DBPara.Reader["Wert"].ToString().Trim();
                string beschreibung = m_DBPara.Reader["Bemerkungen"].ToString().Trim();

                // An export-area parameter with the same name overrides both value and description
                // from the table. An area parameter whose name is not in the table's result is not
                // added at all.
                foreach (UDVParameter par in Bereich.m_Parameter)
                {
                    if (par.m_ParameterName == name)
                    {
                        wert = par.m_ParameterWert;
                        beschreibung = par.m_ParameterBeschreibung;
                        break;
                    }
                }

                m_ParameterListe.Add(new UDVParameter(name, wert, beschreibung));
            }

            // Closing the reader frees m_DBPara for the next query, which ObjekteSQLsHolen and
            // other callers need.
            if (m_DBPara.Reader != null)
                m_DBPara.Reader.Close();


            return true;
        }

        //--------------------------------------------------------
        private bool ObjekteSQLsHolen(string Bereich)
        {
            // Fills m_ObjekteSQLs with one ObjektSQL per type kept for the area, then attaches its
            // data and filter SQLs. HoleObjekttypen runs first, and the type check below compares
            // against m_ObjektTypen.
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t---------------------");
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  START:\t- OBJEKT SQLS HOLEN -");

            if (m_ObjekteSQLs != null)
                m_ObjekteSQLs.Clear();
            else
                m_ObjekteSQLs = new List<ObjektSQL>();

            // Alle Objekttypen holen
            if (HoleObjekttypen(Bereich) == false)
                return false;

            // ObjektSQLs holen
            string sqlObjekte = string.Format("SELECT * FROM T_Vwg_AppObjekte");
            if (m_DBPara.SQLAbfrage(sqlObjekte) == false)
            {
                if (m_DBPara.Reader != null)
                    m_DBPara.Reader.Close();
                return false;
            }

            // ExterneDateienSQL is an optional column of T_Vwg_AppObjekte. When it is absent,
            // m_ExterneDateienSQL keeps its default and ExterneDateienLesen has nothing to run for
            // that type.
            bool fgExterneDateienSQL = false;
            for (int i = 0; i < m_DBPara.Reader.FieldCount; i++)
            {
                if (m_DBPara.Reader.GetName(i).ToUpper() == "ExterneDateienSQL".ToUpper()) fgExterneDateienSQL = true;
            }

            while (m_DBPara.Reader.Read())
            {
                ObjektSQL objSQL = new ObjektSQL();

                objSQL.m_Typ = m_DBPara.Reader["ObjektTyp"].ToString().Trim();
                objSQL.m_SQL = m_DBPara.Reader["SQL"].ToString().Trim();
                if (fgExterneDateienSQL)
                    objSQL.m_ExterneDateienSQL = m_DBPara.Reader["ExterneDateienSQL"].ToString().Trim();

                objSQL.m_Datenquelle = m_DBPara.Reader["Datenquelle"].ToString().Trim();
                // The value must be convertible to bool. This method has no catch of its own.
                objSQL.m_ObjektHierarchie = Convert.ToBoolean(m_DBPara.Reader["ObjektHierarchie"]);

                // Daten SQL des Objekts direkt hier mit übernehmen
                DatenSQL datSQL = new DatenSQL();
                // The definition's own DatenSQL inherits its type and data source, so
                // UDVDatenLesen runs it on the same source as the object SQL.
                datSQL.m_Typ = objSQL.m_Typ;
                datSQL.m_SQL = m_DBPara.Reader["DatenSQL"].ToString().Trim();
                datSQL.m_Datenquelle = objSQL.m_Datenquelle;
                objSQL.m_DatenSQLs.Add(datSQL);

                // A definition is added once for each entry of m_ObjektTypen equal to its trimmed
                // type. Types the area does not list are read but never added.
                foreach (string type in m_ObjektTypen)
                {
                    if (m_DBPara.Reader["ObjektTyp"].ToString().Trim() == type)
                    {
                        m_ObjekteSQLs.Add(objSQL);
                    }
                }
            }
            // The reader must be closed before the per-type loop reuses m_DBPara for its data and
            // filter queries.
            if (m_DBPara.Reader != null)
                m_DBPara.Reader.Close();

            // Daten SQL holen
            foreach (ObjektSQL obj in m_ObjekteSQLs)
            {
                // Single quotes in the type are doubled so the name stays one SQL literal. For
                // example, O'Brien becomes 'O''Brien'.
                string sqlDaten = string.Format("SELECT * FROM T_Vwg_AppObjekte_Daten WHERE ObjektTyp = '{0}' ORDER BY Thema", obj.m_Typ.Replace("'", "''"));
                // A failed data query leaves only the DatenSQL from T_Vwg_AppObjekte for this type
                // and is not treated as an error.
                if (m_DBPara.SQLAbfrage(sqlDaten) == true)
                {                   
                    while (m_DBPara.Reader.Read())
                    {
                        DatenSQL datSQL = new DatenSQL();

                        datSQL.m_Typ = obj.m_Typ;
                        datSQL.m_SQL = m_DBPara.Reader["SQL"].ToString().Trim();
                        datSQL.m_Datenquelle = m_DBPara.Reader["Datenquelle"].ToString().Trim();

                        obj.m_DatenSQLs.Add(datSQL);
                    }
                }
                if (m_DBPara.Reader != null)
                    m_DBPara.Reader.Close();


                // Filter SQL holen
                obj.m_FilterSQLs = new List<Appfilter>();
                // The filters are ordered by name, and that order decides the order of the entries
                // later joined into each object's m_Filter.
                string sqlFilter = string.Format("SELECT * FROM T_Vwg_AppObjekte_Filter WHERE ObjektTyp = '{0}' ORDER BY Filter", obj.m_Typ.Replace("'", "''"));
                if (m_DBPara.SQLAbfrage(sqlFilter) == true)
                {
                    bool fgTabellenId = false;
                    for (int i = 0; i < m_DBPara.Reader.FieldCount; i++)
                    {
                        if (m_DBPara.Reader.GetName(i).ToUpper() == "TabellenId".ToUpper()) fgTabellenId = true;
                    }
                    while (m_DBPara.Reader.Read())
                    {
                        Appfilter fil = new Appfilter();
                        // When the filter table has no TabellenId column, every filter gets the
                        // fixed text as its table part. That text then appears in m_Filter as
                        // "Keine Tabelle vorhanden;Name".
                        if (fgTabellenId)
                            fil.m_Tabelle = m_DBPara.Reader["TabellenId"].ToString().Trim();
                        else
                            fil.m_Tabelle = "Keine Tabelle vorhanden";
                        fil.m_Name = m_DBPara.Reader["Filter"].ToString().Trim();
                        fil.m_SQL = m_DBPara.Reader["SQL"].ToString().Trim();

                        obj.m_FilterSQLs.Add(fil);
                    }
                }
                if (m_DBPara.Reader != null)
                    m_DBPara.Reader.Close();

            }

            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ENDE: \t- OBJEKT SQLS HOLEN -");
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t---------------------");

            return true;
        }

    }
}
