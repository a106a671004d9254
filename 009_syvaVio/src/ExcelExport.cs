using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using SYVELIO;
using Microsoft.Win32;

namespace syvaVio
{
    /// <summary>
    /// Klasse zum  Exportieren von UDV-Sachdaten in eine Excel-Tabelle
    /// </summary>
    public class ExcelExport : IDisposable
    {
        /// <summary>
        /// Provider-neutral connection, opened with the provider name "System.Data.SQLite". It is
        /// disposed in Schliessen.
        /// </summary>
        DBFactory m_DBSQLite = new DBFactory();

        // Eigenschaften ********************************************************
        /// <summary>
        /// Pfad zur SQLite-Datei, aus der die Sachdaten geholt werden sollen
        /// liegt im selben Verzeichnis die Datei syneVo_ExcelImport.db3, werden deren importierte Excel-Daten mit ausgegeben
        /// </summary>
        public string EinSQLitePfad { get; set; }
        /// <summary>
        /// Die UDV-Tabellen-ID, für die Sachdaten exportiert werden sollen
        /// </summary>
        public string EinUDVTabId { get; set; }
        /// <summary>
        /// Pfad zur Excel-Datei, in die die Sachdaten geschrieben werden sollen
        /// </summary>
        public string EinExcelPfad { get; set; }
        /// <summary>
        /// - true:  Standardmäßig werden auch die Stammdatenfelder der UDV-Tabelle exportiert <BR></BR>
        /// - false: Die Stammdatenfelder der UDV-Tabelle werden nicht exportiert              <BR></BR>
        /// </summary>
        public bool EinStammdatenAusgeben { get; set; }

        /// <summary>
        /// - ok:   die Sachdaten wurden in die Excel-Datei exportiert <BR></BR>
        /// - ansonsten Fehlerbeschreibung                             <BR></BR>
        /// </summary>
        public string AusStatus { get; set; }
        /// <summary>
        /// - Anzahl der exportierten Sachdaten-Spalten und -Zeilen
        /// </summary>
        public string AusStatistik { get; set; }

        // Konstruktoren ****************************************************
        public ExcelExport()
        {
            // By default, the master data fields are exported along with the key column.
            EinStammdatenAusgeben = true;
        }

        // Methoden *********************************************************
        /// <summary>
        /// Prüft, ob Excel installiert ist
        /// </summary>
        /// <returns></returns>
        public static bool IstExcelVorhanden()
        {
            // Only checks that Excel is registered under HKEY_CLASSES_ROOT; it does not start
            // Excel.
            if (Registry.ClassesRoot.OpenSubKey(@"Excel.Application\CurVer") == null)
                return false;

            return true;
        }

        /// <summary>
        /// Sachdaten in eine Excel-Tabelle exportieren
        /// </summary>
        /// <param name="RechteGruppeEin">
        /// Name der in der SQLite-Datei existierenden RechteGruppe,
        /// mit der die Sachdaten eingeschränkt werden können
        /// maximal 50 Zeichen
        /// Feldgruppen, die für die RechteGruppe ausgeblendet sind,
        /// werden nicht ausgegeben
        /// </param>
        /// 
        /// <returns>
        /// true:                                                                                                   <BR></BR>
        /// - der Export der Sachdaten in die Excel-Tabelle war erfolgreich                                         <BR></BR>
        /// false:                                                                                                  <BR></BR>
        /// - der Export der Sachdaten in die Excel-Tabelle war nicht erfolgreich (Details in AusStatus)            <BR></BR>
        /// </returns>
        public Boolean Exportieren(String RechteGruppeEin)
        {
            AusStatus = "ok";
            m_DBSQLite.FehlerMeldungAusgeben = false;
            Boolean ok;
            String SQL;

            // Verbindung öffnen ==============================
            String SQLiteConString = String.Format("Data Source={0};Version=3;FailIfMissing=True;Read Only=True", EinSQLitePfad);
            ok = m_DBSQLite.Verbinden("System.Data.SQLite", SQLiteConString);
            if (!ok)
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }

            //zum Zurechtstutzen des BezeichnerFelds in Tabelle, damit nicht der gesamte Pfad exportiert wird!! 
            String nameschlus;
            // The key field name becomes the first export column and the join column for the
            // imported data.
            using (syvaVio.UDVEigenschaften udvEigenschaften = new syvaVio.UDVEigenschaften())
            {
                udvEigenschaften.EinSQLitePfad = EinSQLitePfad;
                nameschlus = udvEigenschaften.TabellenInfoLesen(EinUDVTabId).BezeichnerFeld;
            }

            //Liste mit regulären Ausdrücken für zu maskierende Felder erstellen
            List<String> AlaseAusblenden = new List<String>();
            SQL = String.Format(
                @"SELECT 
                                 fga.FeldGruppenMuster

                                FROM
                                 [_UDV:T_Vwg_AKS_Rechte_Gruppen] rg,
                                 [_UDV:T_Vwg_AKS_Feldgruppen_Ausblenden] fga

                                WHERE
                                 rg.id = fga.id_Rechtegruppe
                                 AND rg.GruppenName = '{0}'
                                 AND fga.TabellenId = '{1}'",
                                (RechteGruppeEin ?? "").Replace("'", "''"), (EinUDVTabId ?? "").Replace("'", "''"));
            ok = m_DBSQLite.SQLAbfrage(SQL);
            if (ok)
            {
                while (m_DBSQLite.Reader.Read())
                {
                    String FeldGruppeMuster = m_DBSQLite.Reader[0].ToString();
                    AlaseAusblenden.Add(FeldGruppeMuster);
                }
                m_DBSQLite.Reader.Close();
            }

            //zur Darstellen der Sachdaten-Tabelle alle Felder der Tabelle ermitteln unter Berücksichtigung des Schlüssels =====
            
            Dictionary<String, Boolean> feldDic = new Dictionary<string, bool>();
            // FelderStr always starts with the key column, so it is never empty, even when all
            // other fields are hidden or master data is switched off.
            String FelderStr = 
                "udv.[" + nameschlus + "]";

            //Labels in der aktuellen Reihenfolge ermitteln "CASE WHEN"
            SQL = String.Format(
                @"SELECT DISTINCT 
CASE 
 WHEN FeldAlias is null OR trim(FeldAlias) = '' THEN FeldName 
 ELSE FeldAlias 
END FeldAlias, 
FeldGruppe, 
sichtbar 
FROM 
[_UDV:T_Sachdaten_Felder] 
WHERE 
 TabellenId = '{0}' 
ORDER BY 
 FeldGruppe, FeldIndex",
                                (EinUDVTabId ?? "").Replace("'", "''"));
            // DISTINCT removes duplicate alias, group and visibility combinations. Rows come
            // ordered by group and index.
            ok = m_DBSQLite.SQLAbfrage(SQL);
            if (!ok)
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }


            //Felder ermitteln 
            while (m_DBSQLite.Reader.Read())
            {
                String strLabel = m_DBSQLite.Reader[0].ToString();
                String strFeldgruppe = m_DBSQLite.Reader[1].ToString();

                bool aliasAusblenden = false;
                foreach (String regulargex in AlaseAusblenden)
                {
                    if (Regex.IsMatch(strFeldgruppe, regulargex, RegexOptions.IgnoreCase))
                    {
                        aliasAusblenden = true;
                        break;
                    }
                }
                if (!aliasAusblenden)
                {
                    // Every label that is not hidden is recorded in lower case, visible or not.
                    // Imported columns with such a name are then never added again from the import
                    // table.
                    feldDic[strLabel.ToLower()] = ok;
                    //Sichtbarkeit des Feldes
                    if (Regex.IsMatch(m_DBSQLite.Reader[2].ToString(), @"^1$|^ja$|^true$", RegexOptions.IgnoreCase))
                    {
                        // A field counts as visible only if sichtbar is exactly 1, ja or true, in
                        // any case. The key is skipped because it is already first. With
                        // EinStammdatenAusgeben false, only the key column comes from the main
                        // table.
                        if (strLabel != nameschlus && EinStammdatenAusgeben)
                        {
                            if (FelderStr != "")
                            {
                                FelderStr += ", ";
                            }
                            FelderStr += "udv.[" + strLabel + "]";
                        }
                    }
                }

            }
            m_DBSQLite.Reader.Close();

            //prüfe ob Excel-Import-DB existiert:
            bool excelimp = false;
            List<DBFeldInfo> excelimpFelderInfo = new List<DBFeldInfo>();

            // Imported Excel data is looked up in syneVo_ExcelImport.db3 in the same folder as
            // EinSQLitePfad.
            String eimpSQLitePfad = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(EinSQLitePfad), "syneVo_ExcelImport.db3");
            if (File.Exists(eimpSQLitePfad))
            {
                using (DBFactory fac = new DBFactory())
                {
                    fac.FehlerMeldungAusgeben = false;

                    ok = fac.Verbinden("System.Data.SQLite", String.Format("Data Source={0};Version=3;FailIfMissing=True;Read Only=True", eimpSQLitePfad));
                    if (ok)
                    {
                        //prüfe ob Tabelle ID (Tab.Name) in ExcelImport-Datenbank exisistiert
                        SQL = String.Format(@"SELECT 1 
FROM sqlite_master 
WHERE type = 'table' AND name = '{0}'", (EinUDVTabId ?? "").Replace("'", "''"));
                        // The table id is checked against sqlite_master. A missing table means
                        // only the main data is exported.
                        ok = fac.SQLAbfrage(SQL);
                        if (!ok)
                        {
                            AusStatus = fac.AusStatus;
                            return false;
                        }
                        if (fac.Reader.Read())
                        {
                            excelimp = true;
                            fac.Reader.Close();
                            // The reader is closed before the column list is read on the same
                            // connection.
                            excelimpFelderInfo = fac.Felder(String.Format("[{0}]", EinUDVTabId));
                        }
                    }
                }
            }

            if (excelimp)
            {
                // An import table without the key column (any case) cannot be joined. It is
                // dropped, and the export continues without imported columns.
                bool ok1 = false;
                foreach (DBFeldInfo info in excelimpFelderInfo)
                {
                    if (String.Equals(info.Name, nameschlus, StringComparison.OrdinalIgnoreCase))
                    {
                        ok1 = true;
                        break;
                    }
                }

                if (!ok1)
                {
                    SQL = String.Format(@"DROP TABLE {0}", SQLiteName(EinUDVTabId));

                    var fac = new DBFactory();
                    fac.FehlerMeldungAusgeben = false;
                    // Opened without Read Only, because the import table is dropped on this
                    // connection.
                    ok = fac.Verbinden("System.Data.SQLite", String.Format("Data Source={0};Version=3;FailIfMissing=True", eimpSQLitePfad));
                    if (!ok)
                    {
                        AusStatus = fac.AusStatus;
                        return false;
                    }

                    ok = fac.SQLAktion(SQL);
                    if (!ok)
                    {
                        AusStatus = fac.AusStatus;
                        return false;
                    }

                    fac.Schliessen();
                    excelimp = false;
                }
            }


            if (excelimp)
            {
                // An attachment left on this connection by an earlier call would block the alias.
                // The result is ignored, because detaching fails when nothing is attached.
                ok = m_DBSQLite.SQLAktion("detach database ExcelImport");

                SQL = String.Format(@"attach database ""{0}"" as ExcelImport", eimpSQLitePfad);
                ok = m_DBSQLite.SQLAktion(SQL);
                if (!ok)
                {
                    AusStatus = m_DBSQLite.AusStatus;
                    return false;
                }
            }

            //Daten ermitteln - wegen Wiederholzeilen nicht die View _UDVSachdaten (rekursiv) verwenden
            if (!excelimp)
            {
                // Without imported data, only the selected columns of the main table are exported,
                // in the order of _UDVSortierIndex.
                SQL = String.Format(
@"SELECT {0} 
FROM 
{1} udv 
ORDER BY 
[_UDVSortierIndex]",
    FelderStr,
    SQLiteName(EinUDVTabId));
            }
            else
            {
                String excelstar = "";
                foreach (DBFeldInfo info in excelimpFelderInfo)
                {
                    // Imported columns whose names already occur among the main table labels are
                    // skipped, compared case-insensitively.
                    if (!feldDic.ContainsKey(info.Name.ToLower()))
                    {
                        if (excelstar != "")
                        {
                            excelstar += ", ";
                        }
                        excelstar += "ei.[" + info.Name + "]";
                    }
                }


                // The separating comma is prepended only when imported columns remain. Example:
                // "udv.[Nr], udv.[Name]" plus ", ei.[Preis]".
                if (excelstar != "")
                {
                    excelstar = ", " + excelstar;
                }


                // The LEFT JOIN keeps every main row. A row without a matching key gets NULL in
                // the imported columns, and several import rows with the same key repeat the main
                // row.
                SQL = String.Format(
@"SELECT {0}{1} 
FROM  {2} udv 
LEFT JOIN ExcelImport.{2} ei 
ON udv.[{3}] = ei.[{3}] 
ORDER BY udv.[_UDVSortierIndex]",
FelderStr,
excelstar,
                                SQLiteName(EinUDVTabId),
                                nameschlus
                                );
            }

            try
            {
                //Übergabe-Objekt anlegen
                ExcelXMLSchreiben daInfo = new ExcelXMLSchreiben();
                // The writer runs the query on this connection, which includes the attached import
                // database.
                daInfo.EinDBFactory = m_DBSQLite;
                daInfo.EinSQL = SQL;
                daInfo.EinTabellenBlattName = this.EinUDVTabId;
                daInfo.EinDateiName = this.EinExcelPfad;
                daInfo.EinExcelStarten = false;                 //false wg. evtl. Zugriffsfehler, daher dann extra vorher Excel aufrufen mit Fehlermeldung  
                daInfo.EinDialogSpeichernUnter = false;         //die Dateispeichern-unter-Abfrage in diesem Zusammenhang nicht nötig

                //....und Excel Export XML aufrufen
                ok = daInfo.ErzeugeExcelXml();
                if (!ok)
                {
                    AusStatus = "Fehler beim Erzeugen der Excel-Datei";
                    return false;
                }

                //temporäre Datei in die vom User ausgewählte Datei umspeichern
                File.Copy(daInfo.AusExcelPfad, EinExcelPfad, true);
            }
            catch (System.Exception ex)
            {
                AusStatus = ex.Message;
                return false;
            }


            return true;
        }


        private static String SQLiteName(String name)
        {
            return "\"" + (name ?? "").Replace("\"", "\"\"") + "\"";
        }

        private void Schliessen()
        {
            try
            {
                if (m_DBSQLite != null)
                    m_DBSQLite.Dispose();
            }
            catch (Exception)
            {
            }
        }
        public void Dispose()
        {
            Schliessen();
        }
        ~ExcelExport()
        {
            Dispose();
        }

    }   //class

}   //namespace
