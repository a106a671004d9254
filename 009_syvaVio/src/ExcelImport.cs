/*
 * Copies the first sheet of an Excel workbook into a SQLite table named after EinUDVTabId;
 * ExcelExport.Exportieren left-joins such a table on the key column when it finds it in
 * syneVo_ExcelImport.db3. Importieren reads the workbook over an OLE DB provider. From syneVo.db3
 * beside EinSQLitePfad it reads the main table's columns and its key column, and it keeps only the
 * key column plus the Excel columns the main table lacks. It then drops and recreates the target
 * table in EinSQLitePfad and copies all rows through one positional parameter per kept column
 * inside one transaction. m_DBSQLite is opened in Importieren and closed there on success, or else
 * by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.OleDb;
using System.IO;
using System.Data.SQLite;
using System.Windows.Forms;
using System.Data;

using SYVELIO;


namespace syvaVio
{
    //===============================================================================================================
    /// <summary>
    /// Klasse zum Importieren von Excel-Tabelle-Daten in SQLite für die Abfrage in UDV-Sachdaten
    /// </summary>
    public class ExcelImport : IDisposable
    {
        /// <summary>
        /// Connection to the target file EinSQLitePfad; Importieren opens it and Schliessen
        /// disposes it.
        /// </summary>
        DBSQLite m_DBSQLite = new DBSQLite();

        /// <summary>
        /// Template in which "^ExcelPfad" is replaced by the workbook path; Importieren overwrites
        /// it with a string built from the provider it looks up.
        /// </summary>
        String m_ExcelVerbString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=^ExcelPfad;Extended Properties=Excel 12.0;Persist Security Info=False";

        // Eigenschaften ********************************************************
        /// <summary>
        /// Pfad zur SQLite-Datei, in die die Excel-Daten importiert werden sollen
        /// im selben Verzeichnis muss die Sachdaten-Datei syneVo.db3 liegen
        /// </summary>
        public string EinSQLitePfad { get; set; }
        /// <summary>
        /// Pfad zur Excel-Datei, von der Daten angehängt werden sollen
        /// </summary>
        public string EinExcelPfad { get; set; }
        /// <summary>
        /// Die UDV-Tabellen-ID, an die Excel-Daten angehängt werden sollen
        /// </summary>
        public string EinUDVTabId { get; set; }

        /// <summary>
        /// - ok:   Excel-Daten wurden in die SQLite-Datei übertragen <BR></BR>
        /// - ansonsten Fehlerbeschreibung 
        /// </summary>
        public string AusStatus { get; set; }
        /// <summary>
        /// - Anzahl der aufgenommenen Excel-Tabelle-Spalten und -Zeilen - <BR></BR>
        /// </summary>
        public string AusStatistik { get; set; }

        // Methoden *********************************************************

        /// <summary>
        /// Excel-Daten in eine SQLite-Datei importieren                                                                              <BR></BR>
        /// Die Tabelle der Excel-Datei wird in eine separate SQLite-Tabelle mit dem Namen der UDV_Tabellen-ID importiert            <BR></BR>
        /// Diese werden mittels LeftOuterJoin über das Bezeichner-Feld                                                               <BR></BR>
        ///     beim Exportieren der Sachdaten in "Exportieren(RechteGruppeEin)"                                                      <BR></BR>
        ///     angehängt an die UDV-Sachdaten                                                                                        <BR></BR>
        /// </summary>
        /// 
        /// <returns>
        /// true:                                                                                                                     <BR></BR>
        /// - Excel-Daten wurden erfolgreich in die SQLite-Datei übertragen                                                           <BR></BR>
        /// false:                                                                                                                    <BR></BR>
        /// - Excel-Daten konnten nicht in die SQLite-Datei übertragen werden                                                         <BR></BR>
        /// </returns>
        public Boolean Importieren()
        {
            Boolean ok;
            // Excel sheet and column names are wrapped in backticks in the OLE DB queries, for
            // example `Sheet$`, so that names with spaces or special characters still parse.
            String VorQ = "`";        //linkes Anführungszeichen für SQL: '"';


            String SQL;
            String Feld_Typ;
            String ExcelFelderMitKomma;
            String ParameterMitKomma;
            String TabellenName;
            // Counts the inserted rows; it goes into AusStatistik only after a successful import.
            Int32 ZeilenAnzahl = 0;
            // Counts the kept columns; it also decides where a comma separator goes in the CREATE
            // TABLE text.
            Int32 SpaltenAnzahl = 0;

            AusStatus = "ok";


            // Excel-Tabelle mit Hilfe der ACCESS-Engine verbinden ==============================
            String JetProvider = "Provider=Microsoft.Jet.OLEDB.4.0";
            // Because the argument is an out parameter, the callee always assigns JetProvider,
            // replacing the initial text.
            OleDbDienste.GibJetOleDbProvider(out JetProvider);


            DB DBExcel = new DB();

            m_ExcelVerbString = String.Format(
                @"{0};Data Source=^ExcelPfad;Extended Properties=Excel 8.0;Persist Security Info=False",
                JetProvider);
            // The workbook path is inserted as is into the connection string.
            String ExcelVerbString = m_ExcelVerbString.Replace("^ExcelPfad", this.EinExcelPfad);
            DBExcel.FehlerMeldungAusgeben = false;
            ok = DBExcel.Verbinden(ExcelVerbString);
            if (!ok)
            {
                AusStatus = DBExcel.AusStatus;
                return false;
            }



            // Auf Excel-Tabelle zugreifen, Tabellenname feststellen =========================
            if (DBExcel.Tabellen.Count == 0)
            {
                AusStatus = "keine Tabellen in Excel-Tabelle gefunden!";
                DBExcel.Schliessen();
                return false;
            }


            // Only the first table the provider reports is imported; any further sheets are
            // ignored.
            TabellenName = DBExcel.Tabellen[0];          //immer die erste Tabelle
            List<DBFeldInfo> felderInfo = DBExcel.Felder(VorQ + TabellenName + VorQ);
            if (felderInfo == null)
            {
                AusStatus = "keine Felder in Excel-Tabelle gefunden!";
                DBExcel.Schliessen();
                return false;
            }



            // SQLite-Datei öffnen ======================================================
            DBSQLite DBSQLiteSach = new DBSQLite();

            // Table metadata is read from syneVo.db3 in the folder of EinSQLitePfad. Because of
            // FailIfMissing=False, a missing file is created instead of reported.
            String SQLitePfad = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(this.EinSQLitePfad), "syneVo.db3");
            String SQLiteConString = String.Format("Data Source={0};Version=3;FailIfMissing=False", SQLitePfad);

            ok = DBSQLiteSach.Verbinden(SQLiteConString);
            if (!ok)
            {
                AusStatus = DBSQLiteSach.AusStatus;
                DBExcel.Schliessen();
                return false;
            }

            //Haupttab. Sachdaten auf existierende Felder prüfen
            Dictionary<String, Boolean> sachFelderDic = new Dictionary<string, bool>();
            // Column names of the main data table are collected lower-cased, so that an Excel
            // column duplicating a main column can be skipped regardless of case.
            List<DBFeldInfo> sachFelderInfo = DBSQLiteSach.Felder(String.Format("[{0}]", EinUDVTabId));
            foreach (var feld in sachFelderInfo)
            {
                // Only the keys matter; the stored value is whatever ok holds, which is true here
                // because the connection succeeded.
                sachFelderDic[feld.Name.ToLower()] = ok;
            }
            DBSQLiteSach.Schliessen();



            //Haupttab. Sachdaten die den Namensschlüssel enthält 
            String nameschlus;
            using (syvaVio.UDVEigenschaften udvEigenschaften = new syvaVio.UDVEigenschaften())
            {
                udvEigenschaften.EinSQLitePfad = SQLitePfad;
                // The key column name comes from the table metadata in syneVo.db3, not from the
                // target file.
                nameschlus = udvEigenschaften.TabellenInfoLesen(EinUDVTabId).BezeichnerFeld;
            }

            //Prüfen, ob der Namensschlüssel auch in der Excel-Datei vorhanden ist!
            bool vorhanden = false;
            foreach (var feld in felderInfo)
            {
                // This check is case-sensitive, while the column filter further down compares the
                // key name case-insensitively; a sheet whose header differs only in case fails
                // here.
                if (feld.Name == nameschlus)
                {
                    vorhanden = true;
                    break;
                }
            }
            if (!vorhanden)
            {
                AusStatus = String.Format("Feld: {0} nicht in Excel-Tabelle gefunden!", nameschlus);
                DBExcel.Schliessen();
                return false;
            }



            // SQLite-Datei öffnen ======================================================
            m_DBSQLite.FehlerMeldungAusgeben = false;

            // FailIfMissing=False, so a missing target file is created and then filled.
            SQLiteConString = String.Format("Data Source={0};Version=3;FailIfMissing=False", this.EinSQLitePfad);

            ok = m_DBSQLite.Verbinden(SQLiteConString);
            if (!ok)
            {
                AusStatus = m_DBSQLite.AusStatus;
                DBExcel.Schliessen();
                return false;
            }




            //alle Felder, die nicht schon in der Haupttabelle sind, in die Excel-Import-Tabelle aufnehmen ============
            SQLiteCommand cmd = new SQLiteCommand(m_DBSQLite.Verbindung);
            try
            {
                // Any earlier import for this table id is removed, so each import replaces the
                // previous one completely.
                cmd.CommandText = String.Format("DROP TABLE IF EXISTS {0} ", SQLiteName(this.EinUDVTabId));
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();

                StringBuilder builder = new StringBuilder();
                SQL = String.Format("CREATE TABLE {0}\n( ", SQLiteName(this.EinUDVTabId));
                builder.Append(SQL);
                ExcelFelderMitKomma = "";
                ParameterMitKomma = "";

                foreach (DBFeldInfo feldInfo in felderInfo)
                {
                    // A column is kept if it is the key column, or if its name, with '#' read as
                    // '.', is not already a main-table column. For example, with main columns
                    // {name, flaeche}, Excel columns Name, Flaeche and Baujahr keep Name (the key)
                    // and Baujahr.
                    if (feldInfo.Name.ToLower() == nameschlus.ToLower() ||
                        !sachFelderDic.ContainsKey(feldInfo.Name.Replace('#', '.').ToLower()))
                    {
                        SpaltenAnzahl++;
                        // feldInfo.Typ holds a .NET type name; each branch adds exactly one
                        // parameter, so parameter order and count match the column order.
                        if (feldInfo.Typ == "String")       //Text
                        {
                            Feld_Typ = "TEXT";
                            cmd.Parameters.Add(new SQLiteParameter(DbType.String));
                        }
                        else if (feldInfo.Typ == "Double")
                        {
                            Feld_Typ = "REAL";
                            cmd.Parameters.Add(new SQLiteParameter(DbType.Double));
                        }
                        else if (feldInfo.Typ == "DateTime")     //Datum 
                        {
                            // Dates get REAL column affinity, while the parameter is typed
                            // DateTime.
                            Feld_Typ = "REAL";
                            cmd.Parameters.Add(new SQLiteParameter(DbType.DateTime));
                        }
                        else if (feldInfo.Typ == "Decimal")  //Zahl 
                        {
                            Feld_Typ = "NUMERIC";
                            cmd.Parameters.Add(new SQLiteParameter(DbType.Decimal));
                        }
                        else if (feldInfo.Typ == "Int16" || feldInfo.Typ == "Int32" || feldInfo.Typ == "Int64" || feldInfo.Typ == "Byte" || feldInfo.Typ == "Boolean")   //JaNein
                        {
                            // All integer widths and Boolean share INTEGER and an Int32 parameter.
                            Feld_Typ = "INTEGER";
                            cmd.Parameters.Add(new SQLiteParameter(DbType.Int32));
                        }
                        else
                        {
                            Feld_Typ = "TEXT";
                            cmd.Parameters.Add(new SQLiteParameter(DbType.String));
                        }

                        // No separator goes before the first kept column.
                        if (SpaltenAnzahl != 1)
                        {
                            builder.Append(",\n");
                        }
                        // The SQLite column name is wrapped in [ ], so brackets inside it become
                        // parentheses; for example, "Wert [m]" becomes [Wert (m)]. The Excel side
                        // keeps the original name.
                        String FeldName = feldInfo.Name.Replace("[", "(").Replace("]", ")");
                        SQL = String.Format("[{0}]  {1} ", FeldName, Feld_Typ);
                        builder.Append(SQL);

                        if (ExcelFelderMitKomma != "")
                        {
                            ExcelFelderMitKomma += ", ";
                        }
                        // Built in the same order as the columns and parameters, so reader column
                        // x feeds parameter x.
                        ExcelFelderMitKomma += VorQ + feldInfo.Name + VorQ;
                        if (ParameterMitKomma != "")
                        {
                            ParameterMitKomma += ", ";
                        }
                        // One positional "?" per kept column; for three columns the list is "?, ?,
                        // ?".
                        ParameterMitKomma += "?";
                    }
                }

                //Tabelle erstellen
                builder.Append("\n)");
                // DROP and CREATE run outside the transaction below, so the new empty table stays
                // even if copying rows fails.
                cmd.CommandText = builder.ToString();
                cmd.ExecuteNonQuery();

                //Daten in SQLite-Tabelle kopieren
                using (SQLiteTransaction sqtrans = m_DBSQLite.Verbindung.BeginTransaction())
                {
                    // The INSERT has no column list, so it relies on the table's column order
                    // matching the parameter order built above.
                    cmd.CommandText = String.Format("INSERT INTO {0} VALUES( {1} )", SQLiteName(this.EinUDVTabId), ParameterMitKomma);

                    SQL = String.Format("SELECT {0} FROM {1}{2}{1}", ExcelFelderMitKomma, VorQ, TabellenName);
                    ok = DBExcel.SQLAbfrage(SQL);
                    // Returning here leaves the using block, so the transaction is disposed
                    // without Commit and no rows are kept; AusStatus stays "ok".
                    if (!ok)
                        return false;

                    OleDbDataReader Reader = DBExcel.Reader;
                    while (Reader.Read())
                    {
                        for (int x = 0; x < cmd.Parameters.Count; x++)
                        {
                            // The values of the current row are bound by position; cmd and its
                            // typed parameters are reused for every row.
                            cmd.Parameters[x].Value = Reader[x];
                        }
                        cmd.ExecuteNonQuery();
                        ZeilenAnzahl++;
                    }
                    DBExcel.Reader.Close();
                    // Rows are only persisted when the whole sheet was read without an exception.
                    sqtrans.Commit();
                }
            }
            catch (Exception ex)
            {
                AusStatus = ex.Message;
                return false;
            }
            finally
            {
                cmd.Dispose();
                // The workbook connection is closed on every path out of the try block, including
                // the early return.
                DBExcel.Schliessen();
            }

            // The target connection is closed here only on success; on the other paths Dispose
            // closes it.
            m_DBSQLite.Schliessen();
            // For example, 120 rows with 3 kept columns give "120 Zeilen mit 3 Spalten
            // importiert".
            AusStatistik = String.Format("{0} Zeilen mit {1} Spalten importiert", ZeilenAnzahl, SpaltenAnzahl);
            return true;

        }

        private static String SQLiteName(String name)
        {
            // Wraps a name in double quotes and doubles embedded double quotes, so a table id such
            // as a"b becomes "a""b" as a SQLite identifier; null becomes "".
            return "\"" + (name ?? "").Replace("\"", "\"\"") + "\"";
        }

        private void Schliessen()
        {
            try
            {
                // Any exception while disposing is swallowed, so Dispose and the finalizer never
                // throw from here.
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
        ~ExcelImport()
        {
            Dispose();
        }

    }

}
