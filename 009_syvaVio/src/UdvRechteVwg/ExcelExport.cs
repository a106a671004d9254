/*
 * Exports one UDV table from a SQLite database into an Excel file, optionally joining extra
 * columns from a separate import database. Exportieren opens m_DBSQLite read-only and gets the
 * table's identifier field. It builds the column list from the field definitions, honouring hidden
 * field groups and visibility, then checks cvUDV_ExcelImport.db3 in the same folder for a table of
 * the same name. A usable import table is attached and left-joined on the identifier; one lacking
 * that column is dropped. The final query goes to ExcelXMLSchreiben on the same connection, and
 * the outcome text lands in AusStatus.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Xml.XPath;
using System.Text.RegularExpressions;
using syvaVio;
using SYVELIO;
using Microsoft.Win32;

namespace syvaVio.UdvRechteVwg
{
    #region Klasse ExcelExport

    /// <summary>
    /// ExcelExport
    /// </summary>
    public class ExcelExport : IDisposable
    {
        
        #region private Membervariablen

        /// <summary>
        /// Main connection: opened in Exportieren and used for the field query, the attach and the
        /// export itself. Disposed only by Schliessen.
        /// </summary>
        private SYVELIO.DBFactory m_DBSQLite = new SYVELIO.DBFactory();           // SQLite-Datenbank

        #endregion private Membervariablen

        #region Klasse Properties


        /// <summary>
        /// kompletter Pfadname zur SQLite-Datei
        /// </summary>
        public string EinSQLitePfad { get; set; }
        
        /// <summary>
        /// UDV TabellenId
        /// </summary>
        public string EinUDVTabId { get; set; }
        
        /// <summary>
        /// Ziel Excel-Dateiname inkl. Pfadname
        /// </summary>
        public string EinExcelPfad { get; set; }
        
        /// <summary>
        /// Stammdaten in die Excel-Tabelle mit ausgeben
        /// </summary>
        public bool EinStammdatenAusgeben { get; set; }
        
        /// <summary>
        /// 
        /// </summary>
        public List<FeldGruppenInfo> Ein_Recht_FeldGruppenAusblenden { get; set; }
        
        /// <summary>
        /// 
        /// </summary>
        public string AusStatus { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public string AusStatistik { get; set; }

        #endregion Klasse Properties

        public static bool IstExcelVorhanden()
        {
            // Excel counts as present when the key Excel.Application\CurVer exists under
            // HKEY_CLASSES_ROOT.
            RegistryKey objExcel = Registry.ClassesRoot.OpenSubKey("Excel.Application\\CurVer");
            if (objExcel != null)
                return true;
            return false;
        }

        #region Exportieren

        /// <summary>
        /// Ausgabe der ausgewählten Tabelle in Excel.
        /// </summary>
        /// <returns>true bei Erfolg ansonsten false</returns>
        public bool Exportieren()
        {
            // Every failure below overwrites this and returns false, so "ok" remains only on
            // success.
            AusStatus = "ok";
            m_DBSQLite.FehlerMeldungAusgeben = false;
            bool ret;

            #region SQLite-Verbindungsaufbau

            // FailIfMissing keeps a wrong path from creating an empty database, and the source is
            // opened read-only.
            string strVerbindungsString = string.Format("Data Source={0};Version=3;FailIfMissing=True;Read Only=True", EinSQLitePfad);
            ret = m_DBSQLite.Verbinden("System.Data.SQLite", strVerbindungsString);
            if (!ret)
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }

            #endregion SQLite-Verbindungsaufbau


            #region    UDV-Bezeichner-Feld bestimmen

            string sBezeichnerFeld;
            using (UDVEigenschaften ue = new UDVEigenschaften())
            {
                ue.EinSQLitePfad = EinSQLitePfad;
                sBezeichnerFeld = ue.TabellenInfoLesen(EinUDVTabId).BezeichnerFeld;
            }

            #endregion UDV-Bezeichner-Feld bestimmen


            #region Sachdatenfelder-Tabelle lesen

            string strSQL;

            Dictionary<string, bool> stammdaten = new Dictionary<string, bool>();
            // The identifier column is always selected first, so sSelectStr is never empty
            // afterwards.
            string sSelectStr = "udv.[" + SqlName(sBezeichnerFeld) + "]";

            // FeldAlias falls back to FeldName when null or blank. Rows come ordered by group and
            // FeldIndex, which sets the column order of the export.
            strSQL = string.Format("SELECT DISTINCT \n CASE \n  WHEN FeldAlias is null OR trim(FeldAlias) = '' THEN FeldName \n  ELSE FeldAlias \n END FeldAlias, \n" +
                                   "FeldGruppe, \n" +
                                   "sichtbar \n" +
                                   "FROM \n[_UDV:T_Sachdaten_Felder] \n" +
                                   "WHERE \n TabellenId = '{0}' \n" +
                                   "ORDER BY \n FeldGruppe, FeldIndex", SqlText(EinUDVTabId));

            ret = m_DBSQLite.SQLAbfrage(strSQL);
            if (!ret)
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }

            while (m_DBSQLite.Reader.Read())
            {
                string FeldAlias = m_DBSQLite.Reader[0].ToString();
                string FeldGruppe = m_DBSQLite.Reader[1].ToString();

                // Fields whose group is hidden for this table are ignored entirely. A null list
                // hides nothing.
                if (Ein_Recht_FeldGruppenAusblenden == null || !Ein_Recht_FeldGruppenAusblenden.Exists(item => item.TabellenId == EinUDVTabId && item.FeldGruppenName == FeldGruppe))
                {
                    // Only the key matters here: the lower-cased alias of every non-hidden field,
                    // visible or not, later keeps duplicate names out of the import columns.
                    stammdaten[FeldAlias.ToLower()] = ret;
                    // A field is exported when it is marked visible (1, ja or true in any case),
                    // is not the identifier already selected, and EinStammdatenAusgeben is set.
                    // With that flag off, only the identifier column comes from the UDV table.
                    if (Regex.IsMatch(m_DBSQLite.Reader[2].ToString(), @"^1$|^ja$|^true$", RegexOptions.IgnoreCase) &&
                        FeldAlias != sBezeichnerFeld && EinStammdatenAusgeben)
                    {
                        if (sSelectStr != "")
                            sSelectStr += ", ";
                        sSelectStr += "udv.[" + SqlName(FeldAlias) + "]";
                    }
                }
            }
            // Closed before the connection runs the attach and the export query.
            m_DBSQLite.Reader.Close();

            #endregion Sachdatenfelder-Tabelle lesen


            #region Prüfung auf Existenz einer ExcelImportDB

           
            bool IstExcelImportTabelleDaNaemlich = false;
            List<SYVELIO.DBFeldInfo> alleFeldInfosExcelImporttabelle = new List<SYVELIO.DBFeldInfo>();

            // The import database is looked for under a fixed name beside the source file.
            string strExcelImportDBDateiKomplett = Path.Combine(Path.GetDirectoryName(EinSQLitePfad), "cvUDV_ExcelImport.db3");
            if (File.Exists(strExcelImportDBDateiKomplett))
            {
                using (SYVELIO.DBFactory dbfExcelImport = new SYVELIO.DBFactory())
                {
                    dbfExcelImport.FehlerMeldungAusgeben = false;
                    ret = dbfExcelImport.Verbinden("System.Data.SQLite", string.Format("Data Source={0};Version=3;FailIfMissing=True;Read Only=True", strExcelImportDBDateiKomplett));

                    // If this connection fails, the import table simply counts as absent. A
                    // failing lookup query, however, aborts the export.
                    if (ret)
                    {
                        strSQL = string.Format("SELECT 1 \nFROM sqlite_master \nWHERE type = 'table' AND name = '{0}'", SqlText(EinUDVTabId));
                        ret = dbfExcelImport.SQLAbfrage(strSQL);                        
                        if (!ret)
                        {
                            AusStatus = dbfExcelImport.AusStatus;
                            return false;
                        }
                        if (dbfExcelImport.Reader.Read())
                        {
                            IstExcelImportTabelleDaNaemlich = true;
                            dbfExcelImport.Reader.Close();
                            // The import table's column list is read only once the table is known
                            // to exist.
                            alleFeldInfosExcelImporttabelle = dbfExcelImport.Felder("[" + SqlName(EinUDVTabId) + "]");
                        }
                    }
                }
            }
            // Prüfung auf Aktualität der Importtabelle
            if (IstExcelImportTabelleDaNaemlich)
            {
                // An import table without the identifier column (matched ignoring case) cannot be
                // joined. It is therefore dropped through a second, writable connection and then
                // treated as absent.
                bool IstBezeichnerFeldDaNaemlich = false;
                foreach (SYVELIO.DBFeldInfo dbfi in alleFeldInfosExcelImporttabelle)
                {
                    if (String.Equals(dbfi.Name, sBezeichnerFeld, StringComparison.OrdinalIgnoreCase))
                    {
                        IstBezeichnerFeldDaNaemlich = true;
                        break;
                    }
                }

                if (!IstBezeichnerFeldDaNaemlich)
                {
                    strSQL = string.Format("DROP TABLE {0}", "[" + SqlName(EinUDVTabId) + "]");
                    
                    SYVELIO.DBFactory dbfExcelImport2 = new SYVELIO.DBFactory();
                    dbfExcelImport2.FehlerMeldungAusgeben = false;
                    ret = dbfExcelImport2.Verbinden("System.Data.SQLite", string.Format("Data Source={0};Version=3;FailIfMissing=True", strExcelImportDBDateiKomplett));
                    if (!ret)
                    {
                        AusStatus = dbfExcelImport2.AusStatus;
                        return false;
                    }
                    ret = dbfExcelImport2.SQLAktion(strSQL);
                    if (!ret)
                    {
                        AusStatus = dbfExcelImport2.AusStatus;
                        return false;
                    }
                    dbfExcelImport2.Schliessen();
                    IstExcelImportTabelleDaNaemlich = false;
                }
            }
            if (IstExcelImportTabelleDaNaemlich)
            {
                // Any earlier attachment is removed first. Its result is not checked, so a failure
                // when nothing is attached does not stop the export.
                ret = m_DBSQLite.SQLAktion("detach database ExcelImport");
                strSQL = string.Format("attach database \"{0}\" as ExcelImport", strExcelImportDBDateiKomplett);
                ret = m_DBSQLite.SQLAktion(strSQL);
                if (!ret)
                {
                    AusStatus = m_DBSQLite.AusStatus;
                    return false;
                }
            }

            #endregion
            #region SQL-Ausgabestring bilden
            // Rows follow _UDVSortierIndex in both forms of the query.
            if (!IstExcelImportTabelleDaNaemlich)
                strSQL = string.Format("SELECT {0} FROM [{1}] udv ORDER BY [_UDVSortierIndex]", sSelectStr, SqlName(EinUDVTabId));
            else
            {
                string sSelectStrErweitert = "";
                // Import columns whose lower-cased name matches a recorded field are skipped, so
                // UDV values take precedence. The remaining columns get the ei prefix.
                foreach (SYVELIO.DBFeldInfo dbfi in alleFeldInfosExcelImporttabelle)
                {
                    if (!stammdaten.ContainsKey(dbfi.Name.ToLower()))
                    {
                        if (sSelectStrErweitert != "")
                            sSelectStrErweitert += ", ";
                        sSelectStrErweitert += "ei.[" + SqlName(dbfi.Name) + "]";
                    }
                }
                if (sSelectStrErweitert != "")
                    sSelectStrErweitert = ", " + sSelectStrErweitert;

                // The LEFT JOIN keeps every UDV row, with NULL import columns where no identifier
                // matches, and repeats a UDV row when several import rows share its identifier.
                // Example: SELECT udv.[Nr], udv.[Name], ei.[Preis] FROM [T1] udv LEFT JOIN
                // ExcelImport.[T1] ei ON udv.[Nr] = ei.[Nr] ORDER BY udv.[_UDVSortierIndex].
                strSQL = string.Format("SELECT {0}{1} \nFROM  [{2}] udv \n" +
                                            "LEFT JOIN ExcelImport.[{2}] ei \n" +
                                            "ON udv.[{3}] = ei.[{3}] \n" +
                                            "ORDER BY udv.[_UDVSortierIndex]", sSelectStr, sSelectStrErweitert, SqlName(EinUDVTabId), SqlName(sBezeichnerFeld));
            }
            #endregion


            #region Datei mit UDV- und ExcelImport-Daten erstellen (unsichtbare Schicht)

            try
            {
                // The writer reads through the shared connection, so the attachment above is still
                // in effect. Excel is not started and no save dialog is shown.
                SYVELIO.ExcelXMLSchreiben er = new SYVELIO.ExcelXMLSchreiben();
      
                er.EinDBFactory = m_DBSQLite;
                er.EinSQL = strSQL;
                er.EinTabellenBlattName = EinUDVTabId;
                er.EinDateiName = EinExcelPfad;
                er.EinExcelStarten = false;
                er.EinDialogSpeichernUnter = false;

                ret = er.ErzeugeExcelXml();
                if (!ret)
                {
                    AusStatus = "Fehler beim Erzeugen der Excel-Datei";
                    return false;
                }

                // The written file is copied over EinExcelPfad, replacing any existing file. Any
                // exception from writing or copying becomes the AusStatus text.
                File.Copy(er.AusExcelPfad, EinExcelPfad, true);
            }
            catch (Exception e)
            {
                AusStatus = e.Message;
                return false;
            }

            #endregion


            return true;
        }

        #endregion Ausgeben

        #region SQL-Hilfsfunktionen

        /// <summary>
        /// Hochkommas für ein SQL-Zeichenkettenliteral maskieren
        /// </summary>
        private static string SqlText(string Wert)
        {
            // Doubles single quotes for use inside '...' literals: a'b becomes a''b. Null stays
            // null.
            return Wert == null ? null : Wert.Replace("'", "''");
        }

        /// <summary>
        /// Schließende eckige Klammern für einen SQL-Bezeichner maskieren
        /// </summary>
        private static string SqlName(string Wert)
        {
            // Doubles ']' for use inside [...] identifiers: a]b becomes [a]]b].
            return Wert == null ? null : Wert.Replace("]", "]]");
        }

        #endregion SQL-Hilfsfunktionen

        #region Schliessen

        /// <summary>
        /// alle offenen Datenbankverbindungen schließen
        /// </summary>
        private void Schliessen()
        {
            // Dispose errors are swallowed. This also runs from the finalizer.
            try
            {
                if(m_DBSQLite != null)
                    m_DBSQLite.Dispose();
            }
            catch (Exception)
            { }
        }

        #endregion Schliessen

        #region IDisposable-Implementierung

        /// <summary>
        /// Alle offenen Dateien schliessen
        /// </summary>
        public void Dispose()
        {
            Schliessen();                   // eigenes Object freigeben
        }

        #endregion IDisposable-Implementierung

        #region Konstruktoren/Destruktoren

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="ExcelExport"/> Klasse.
        /// </summary>
        public ExcelExport()
        {
            // Visible fields are exported by default.
            EinStammdatenAusgeben = true;
        }

        /// <summary>
        /// Destruktor
        /// </summary>
        ~ExcelExport()
        {
            Dispose();                  // eigenes Object freigeben
        }

        #endregion konstruktoren/Destruktoren
    }

    #endregion Klasse ExcelExport
}
