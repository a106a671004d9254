/*
 * Provides a throwaway test folder and two small SQLite helpers, and uses them to build a small
 * database of the kind syvaVio reads. TestOrdner creates a uniquely named folder under the system
 * temp path when it is constructed and deletes it on Dispose. The static Sql and Wert helpers each
 * open their own connection to the given file for the length of one call, so callers hold no
 * connection between calls. UdvDb.Anlegen runs a fixed series of statements through Sql to create
 * the metadata tables and two linked data tables with sample rows.
 */
using System;
using System.Data.SQLite;
using System.IO;

namespace Tests.syvaVio
{
    /// <summary>Temporärer Ordner und kleine SQLite-Helfer für die syvaVio-Tests.</summary>
    public class TestOrdner : IDisposable
    {
        public string Pfad { get; }

        public TestOrdner()
        {
            // The "N" format writes the Guid as 32 hex digits without hyphens, so each instance
            // gets its own folder and tests running side by side do not share files.
            Pfad = Path.Combine(Path.GetTempPath(), "syvaVioTest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Pfad);
        }

        public string Datei(string name) => Path.Combine(Pfad, name);

        public void Dispose()
        {
            // Forcing a collection and waiting for finalizers lets objects that still hold the
            // database files release them before the folder is deleted.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // Any failure while deleting is swallowed so that cleanup never fails a test; the
            // folder may then stay behind in the temp path.
            try { Directory.Delete(Pfad, true); } catch (Exception) { }
        }

        /// <summary>Führt SQL-Anweisungen (durch ';' + Zeilenende getrennt) in einer SQLite-Datei aus.</summary>
        public static void Sql(string datei, params string[] anweisungen)
        {
            // Each call opens a new connection, which also creates the file if it does not exist
            // yet. Each argument then runs as one command, in the order given.
            using (var verb = new SQLiteConnection("Data Source=" + datei))
            {
                verb.Open();
                foreach (string a in anweisungen)
                    using (var cmd = new SQLiteCommand(a, verb))
                        cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// ExecuteScalar returns the first column of the first row, or null if the query returns no
        /// rows.
        /// </summary>
        public static object Wert(string datei, string sql)
        {
            using (var verb = new SQLiteConnection("Data Source=" + datei))
            {
                verb.Open();
                using (var cmd = new SQLiteCommand(sql, verb))
                    return cmd.ExecuteScalar();
            }
        }
    }
}

namespace Tests.syvaVio
{
    /// <summary>
    /// Kleine UDV-Datenbank (SQLite) wie sie syvaVio liest: Haltungen (03_01) mit Schäden (03_02) als Untertabelle.
    /// </summary>
    public static class UdvDb
    {
        /// <summary>
        /// Both data tables are named by their table Id, and their columns use each field's
        /// FeldAlias rather than its FeldName (HAL_NR becomes Haltung, LAENGE becomes Länge). Each
        /// data table also gets an extra _UDVSortierindex column.
        /// </summary>
        public static void Anlegen(string datei)
        {
            // 03_02 names 03_01 as its MutterId and links through HAL_ID. Its rows are out of sort
            // order: row 11 has index 1 and row 10 has index 2. Haltungen 2 and 4 have no Schäden.
            // Rights group 1 hides, in 03_02, any field group matching ^Kosten$, which here
            // matches only KOSTEN. T_Untertabellen_Referenzen is created but stays empty.
            TestOrdner.Sql(datei,
                @"CREATE TABLE [_UDV:T_Sachdaten_Tabellen] (Id TEXT, DatenQuelle TEXT, MutterId TEXT, MutterIdFeld TEXT, [SchlüsselFeld] TEXT,
                  Tabelle TEXT, SQL TEXT, SQL_MutterIdKlausel TEXT, SQL_Neu TEXT, Titel TEXT, Bezeichner TEXT, Bezeichner_Mz TEXT,
                  BezeichnerFeld TEXT, BezeichnerLangFeld TEXT, BezeichnerPfadFeld TEXT, DeskriptorFeld TEXT, NurLesen INTEGER, StartFilter TEXT,
                  DALSAREX_ENumFeld TEXT, DALSAREX_ENum2Feld TEXT, DALSAREX_RechtswertFeld TEXT, DALSAREX_HochwertFeld TEXT, DALSAREX_SQLiteExport INTEGER)",
                @"INSERT INTO [_UDV:T_Sachdaten_Tabellen] VALUES
                  ('03_01','Kanal','','','HAL_ID','T_HALTUNG','','','','Haltungen','Haltung','Haltungen','HAL_NR','','','','1','','','','','',1),
                  ('03_02','Kanal','03_01','HAL_ID','SCH_ID','T_SCHADEN','','','','Schäden','Schaden','Schäden','SCH_KZ','','','','1','','','','','',1)",
                "CREATE TABLE [_UDV:T_Sachdaten_Felder] (TabellenId TEXT, FeldName TEXT, FeldAlias TEXT, FeldTyp TEXT, FeldGruppe TEXT, FeldIndex INTEGER, sichtbar INTEGER)",
                @"INSERT INTO [_UDV:T_Sachdaten_Felder] VALUES
                  ('03_01','HAL_ID','Id','Int32','Allgemein',1,0),
                  ('03_01','HAL_NR','Haltung','String','Allgemein',2,1),
                  ('03_01','MATERIAL','Material','String','Allgemein',3,1),
                  ('03_01','BAUJAHR','Baujahr','Int32','Allgemein',4,1),
                  ('03_01','LAENGE','Länge','Double','Allgemein',5,1),
                  ('03_02','SCH_ID','Schaden-Id','Int32','Allgemein',1,0),
                  ('03_02','HAL_ID','Haltung-Id','Int32','Allgemein',2,1),
                  ('03_02','SCH_KZ','Kürzel','String','Allgemein',3,1),
                  ('03_02','STATION','Station','Double','Allgemein',4,1),
                  ('03_02','KOSTEN','Kosten','Double','Kosten',5,1)",
                "CREATE TABLE [03_01] (Id INTEGER, Haltung TEXT, Material TEXT, Baujahr INTEGER, [Länge] REAL, _UDVSortierindex INTEGER)",
                @"INSERT INTO [03_01] VALUES (1,'H-100','PVC',1975,40.5,1), (2,'H-101','PE',1998,35.0,2), (3,'H-102','PVC',2005,60.0,3), (4,'H-103','Steinzeug',1960,22.0,4)",
                "CREATE TABLE [03_02] ([Schaden-Id] INTEGER, [Haltung-Id] INTEGER, [Kürzel] TEXT, Station REAL, Kosten REAL, _UDVSortierindex INTEGER)",
                @"INSERT INTO [03_02] VALUES (10,1,'BAB',12.5,800,2), (11,1,'BCA',3.0,150,1), (12,3,'BDE',40.0,1200,3)",
                "CREATE TABLE [_UDV:T_Untertabellen_Referenzen] (Id_Untertabelle TEXT, Id_Muttertabelle TEXT)",
                "CREATE TABLE [_UDV:T_Vwg_AKS_Rechte_Gruppen] (id INTEGER, GruppenName TEXT)",
                "INSERT INTO [_UDV:T_Vwg_AKS_Rechte_Gruppen] VALUES (1,'Extern'), (2,'Intern')",
                "CREATE TABLE [_UDV:T_Vwg_AKS_Feldgruppen_Ausblenden] (id_Rechtegruppe INTEGER, TabellenId TEXT, FeldGruppenMuster TEXT)",
                "INSERT INTO [_UDV:T_Vwg_AKS_Feldgruppen_Ausblenden] VALUES (1,'03_02','^Kosten$')");
        }
    }
}
