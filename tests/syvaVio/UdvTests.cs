/*
 * Exercises the SQLite-based object-data viewer. Each test builds a fresh database with
 * UdvDb.Anlegen inside its own TestOrdner and may alter the metadata tables
 * [_UDV:T_Sachdaten_Tabellen] and [_UDV:T_Sachdaten_Felder] or the data tables through
 * TestOrdner.Sql. It then drives one component by setting its Ein… properties and calling a single
 * method. AusStatus is passed as the assertion message, so a failure shows the component's own
 * error text. SQL produced by FilterDefinition is checked by running it as a WHERE condition
 * through Ids.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using syvaVio;
using Xunit;

namespace Tests.syvaVio
{
    /// <summary>Sachdaten-Viewer (UDV) auf einer SQLite-Datenbank: Filterdefinitionen und Sachdaten einer Untertabelle.</summary>
    public class UdvTests
    {
        /// <summary>
        /// Runs a generated condition against the parent table [03_01], aliased udv, and returns
        /// the matching Ids in ascending order so they can be compared with a fixed array. The
        /// condition is inserted verbatim, so it must be a complete boolean SQL expression.
        /// </summary>
        private static List<long> Ids(string db, string where)
        {
            var ids = new List<long>();
            using (var verb = new System.Data.SQLite.SQLiteConnection("Data Source=" + db))
            {
                verb.Open();
                using (var cmd = new System.Data.SQLite.SQLiteCommand("SELECT Id FROM [03_01] udv WHERE " + where + " ORDER BY Id", verb))
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                        ids.Add(r.GetInt64(0));
            }
            return ids;
        }

        [Fact]
        public void FilterDefinitionVerknuepftGruppenMitOderUndTypgerecht()
        {
            using (var ordner = new TestOrdner())
            {
                string db = ordner.Datei("cvUdv.db3");
                UdvDb.Anlegen(db);

                using (var fd = new FilterDefinition())
                {
                    fd.EinSQLitePfad = db;
                    fd.EinTabellenId = "03_01";
                    // (Material beginnt mit "pv" UND Baujahr > 1980) ODER (Länge größer gleich "35,0")
                    fd.EinFilterBedingungen = new List<FilterBedingung>
                    {
                        new FilterBedingung("03_01", "Material", "beginnt mit", "pv"),
                        new FilterBedingung("03_01", "Baujahr", "größer", "1980"),
                        new FilterBedingung("", "", "vereinigen", ""),
                        new FilterBedingung("03_01", "Länge", "größer gleich", "40,5"),
                    };
                    // The "vereinigen" entry, with empty table, field and value, splits the list
                    // into groups. Conditions inside a group are joined with AND and the groups
                    // with OR. Baujahr must be compared as a number and "40,5" read with a decimal
                    // comma for the result to be exactly Ids 1 and 3.
                    string sql = fd.GibSQL();
                    // An empty string means GibSQL failed, and AusStatus then carries the reason.
                    Assert.False(string.IsNullOrEmpty(sql), fd.AusStatus);
                    // H-102 (PVC, 2005) aus der ersten Gruppe, H-100 (40,5 m) und H-102 (60 m) aus der zweiten
                    Assert.Equal(new long[] { 1, 3 }, Ids(db, sql));
                }

                // Bedingung auf der Untertabelle: Haltungen mit einem Schaden "BDE"
                using (var fd = new FilterDefinition())
                {
                    fd.EinSQLitePfad = db;
                    fd.EinTabellenId = "03_01";
                    // A condition whose table id ("03_02") differs from EinTabellenId ("03_01")
                    // filters parents through their child rows. "enthalten in" takes a
                    // comma-separated list, and a parent matches if a damage carries any listed
                    // code.
                    fd.EinFilterBedingungen = new List<FilterBedingung> { new FilterBedingung("03_02", "Kürzel", "enthalten in", "BDE, XYZ") };
                    string sql = fd.GibSQL();
                    Assert.Equal(new long[] { 3 }, Ids(db, sql));
                }
            }
        }

        /// <summary>
        /// The child-table condition must restrict only its own group. If it were applied to the
        /// whole filter, Id 2 (PE, without damage) would drop out of the OR.
        /// </summary>
        [Fact]
        public void FilterDefinitionNimmtUntertabellenbedingungNurInIhreGruppe()
        {
            using (var ordner = new TestOrdner())
            {
                string db = ordner.Datei("cvUdv.db3");
                UdvDb.Anlegen(db);

                using (var fd = new FilterDefinition())
                {
                    fd.EinSQLitePfad = db;
                    fd.EinTabellenId = "03_01";
                    // (Haltungen mit einem Schaden "BDE") ODER (Material "PE")
                    fd.EinFilterBedingungen = new List<FilterBedingung>
                    {
                        new FilterBedingung("03_02", "Kürzel", "enthalten in", "BDE"),
                        new FilterBedingung("", "", "vereinigen", ""),
                        new FilterBedingung("03_01", "Material", "gleich", "PE"),
                    };
                    // H-102 (Schaden BDE) aus der ersten Gruppe, H-101 (PE, ohne Schaden) aus der zweiten
                    Assert.Equal(new long[] { 2, 3 }, Ids(db, fd.GibSQL()));
                }
            }
        }

        [Fact]
        public void FilterDefinitionNimmtDatumOhneFuehrendeNullenUndListeMitLeerzeichen()
        {
            using (var ordner = new TestOrdner())
            {
                string db = ordner.Datei("cvUdv.db3");
                UdvDb.Anlegen(db);
                // Adds a DateTime field Inspektion to the metadata and fills it with text
                // timestamps. Any Id other than 1 to 3 gets 2018-01-02, which neither condition
                // covers.
                TestOrdner.Sql(db,
                    "INSERT INTO [_UDV:T_Sachdaten_Felder] VALUES ('03_01','INSPEKTION','Inspektion','DateTime','Allgemein',6,1)",
                    "ALTER TABLE [03_01] ADD COLUMN Inspektion TEXT",
                    "UPDATE [03_01] SET Inspektion = CASE Id WHEN 1 THEN '2020-02-01 00:00:00' WHEN 2 THEN '2021-03-05 00:00:00' WHEN 3 THEN '2019-12-24 00:00:00' ELSE '2018-01-02 00:00:00' END");

                using (var fd = new FilterDefinition())
                {
                    fd.EinSQLitePfad = db;
                    fd.EinTabellenId = "03_01";
                    // (Inspektion gleich 1.2.2020) ODER (Inspektion enthalten in 05.03.2021, 24.12.2019)
                    fd.EinFilterBedingungen = new List<FilterBedingung>
                    {
                        new FilterBedingung("03_01", "Inspektion", "gleich", "1.2.2020"),
                        new FilterBedingung("", "", "vereinigen", ""),
                        new FilterBedingung("03_01", "Inspektion", "enthalten in", "05.03.2021, 24.12.2019"),
                    };
                    // "1.2.2020" without leading zeros must match the stored 2020-02-01 of Id 1.
                    // The list "05.03.2021, 24.12.2019", with a space after the comma, must match
                    // Ids 2 and 3.
                    Assert.Equal(new long[] { 1, 2, 3 }, Ids(db, fd.GibSQL()));
                }
            }
        }

        [Fact]
        public void WertelisteDerEnkeltabelleMitFilterDerAnalysetabelle()
        {
            using (var ordner = new TestOrdner())
            {
                string db = ordner.Datei("cvUdv.db3");
                UdvDb.Anlegen(db);
                // Fotos (03_03) der Schäden (03_02); Schaden 13 gehört zur Haltung H-101 aus PE
                TestOrdner.Sql(db,
                    @"INSERT INTO [_UDV:T_Sachdaten_Tabellen] (Id, DatenQuelle, MutterId, MutterIdFeld, [SchlüsselFeld], Tabelle, DALSAREX_SQLiteExport)
                      VALUES ('03_03','Kanal','03_02','SCH_ID','FOTO_ID','T_FOTO',1)",
                    @"INSERT INTO [_UDV:T_Sachdaten_Felder] VALUES ('03_03','FOTO_ID','Foto-Id','Int32','Allgemein',1,0),
                      ('03_03','SCH_ID','Schaden-Id','Int32','Allgemein',2,1), ('03_03','DATEI','Datei','String','Allgemein',3,1)",
                    "INSERT INTO [03_02] VALUES (13,2,'BAB',5.0,300,4)",
                    "CREATE TABLE [03_03] ([Foto-Id] INTEGER, [Schaden-Id] INTEGER, Datei TEXT)",
                    "INSERT INTO [03_03] VALUES (100,10,'a.jpg'), (101,12,'a.jpg'), (102,13,'b.jpg')");

                // Table 03_03 is linked to 03_02 through MutterId and MutterIdFeld SCH_ID. Photos
                // 100 and 101 hang on damages 10 and 12, photo 102 on the new damage 13 of Haltung
                // 2.
                using (var filter = new UDVFilter())
                {
                    filter.EinSQLitePfad = db;
                    // Lists the values of Datei in the grandchild table 03_03, filtered by a
                    // condition on 03_01. Photos reach 03_01 through damage and Haltung, so b.jpg
                    // on the PE Haltung is excluded and a.jpg is counted twice.
                    var werte = filter.WerteListeAusgeben("03_01", "03_03", "Datei", new List<FilterBedingung> { new FilterBedingung("03_01", "Material", "gleich", "PVC") });
                    // A null list means failure, with the reason in AusStatus.
                    Assert.True(werte != null, filter.AusStatus);
                    // nur die Fotos der Schäden an PVC-Haltungen
                    Assert.Equal(new[] { "a.jpg:2" }, werte.Select(w => w.Wert + ":" + w.Anzahl).ToArray());
                }
            }
        }

        [Fact]
        public void SachdatenDerUntertabelleOhneAusgeblendeteFeldgruppe()
        {
            using (var ordner = new TestOrdner())
            {
                string db = ordner.Datei("cvUdv.db3");
                UdvDb.Anlegen(db);

                using (var sd = new UDVSachdaten())
                {
                    sd.EinSQLitePfad = db;
                    sd.EinUDVTabId = "03_02";
                    // Selects the rows of 03_02 whose parent is Haltung 1.
                    sd.EinUDVMutterIdWert = "1";
                    // The argument selects which field groups are shown; with "Extern" the group
                    // holding Kosten is left out.
                    Assert.True(sd.Ausgeben("Extern"), sd.AusStatus);

                    DataTable t = sd.AusDataTable;
                    // zwei Schäden der Haltung 1, nach Sortierindex; die Kosten sind für "Extern" ausgeblendet
                    Assert.Equal(new[] { "BCA", "BAB" }, t.Rows.Cast<DataRow>().Select(r => r["Kürzel"].ToString()).ToArray());
                    Assert.False(t.Columns.Contains("Kosten"));
                    Assert.False(t.Columns.Contains("Schaden-Id"));
                }

                using (var sd = new UDVSachdaten())
                {
                    sd.EinSQLitePfad = db;
                    sd.EinUDVTabId = "03_02";
                    sd.EinUDVMutterIdWert = "1";
                    Assert.True(sd.Ausgeben("Intern"), sd.AusStatus);
                    // With "Intern" Kosten is present and holds doubles, since the cast would
                    // throw otherwise. The two damages, 150 + 800, give 950.
                    Assert.Equal(950d, sd.AusDataTable.Rows.Cast<DataRow>().Sum(r => (double)r["Kosten"]));
                }
            }
        }

        [Fact]
        public void ZweiteSucheFindetNurDenNeuenBegriff()
        {
            using (var ordner = new TestOrdner())
            {
                string db = ordner.Datei("cvUdv.db3");
                UdvDb.Anlegen(db);
                // The ALTER must come before the INSERT, because the inserted field rows carry
                // eight values, including NULL for SuchIndex. SuchIndex = 1 marks HAL_NR for
                // searching, and RW and HW give each Haltung coordinates of 3500000 + Id and
                // 5700000 + Id.
                TestOrdner.Sql(db,
                    "ALTER TABLE [_UDV:T_Sachdaten_Felder] ADD COLUMN SuchIndex INTEGER",
                    "UPDATE [_UDV:T_Sachdaten_Felder] SET SuchIndex = 1 WHERE TabellenId = '03_01' AND FeldName = 'HAL_NR'",
                    "INSERT INTO [_UDV:T_Sachdaten_Felder] VALUES ('03_01','RW','Rechtswert','Double','Lage',6,1,NULL), ('03_01','HW','Hochwert','Double','Lage',7,1,NULL)",
                    "UPDATE [_UDV:T_Sachdaten_Tabellen] SET DALSAREX_RechtswertFeld = 'RW', DALSAREX_HochwertFeld = 'HW' WHERE Id = '03_01'",
                    "ALTER TABLE [03_01] ADD COLUMN Rechtswert REAL",
                    "ALTER TABLE [03_01] ADD COLUMN Hochwert REAL",
                    "UPDATE [03_01] SET Rechtswert = 3500000 + Id, Hochwert = 5700000 + Id");

                using (var nav = new UDVNavigation())
                {
                    nav.EinSQLitePfad = db;
                    Assert.True(nav.Suchen("03_01", "H-100"), nav.AusStatus);
                    Assert.Equal(new[] { "H-100" }, nav.AusNavInfo.Select(n => n.ObjektKennung).ToArray());
                    // dieselbe Instanz, neuer Begriff: nur noch H-101
                    Assert.True(nav.Suchen("03_01", "H-101"), nav.AusStatus);
                    // If the second search kept the first hit, the list would be H-100, H-101. The
                    // same instance must therefore replace AusNavInfo on each call.
                    Assert.Equal(new[] { "H-101" }, nav.AusNavInfo.Select(n => n.ObjektKennung).ToArray());
                }
            }
        }

        [Fact]
        public void StatistikDerUntertabelleZuEinerHaltung()
        {
            using (var ordner = new TestOrdner())
            {
                string db = ordner.Datei("cvUdv.db3");
                UdvDb.Anlegen(db);
                // The column must exist before the UPDATE. 'sum' on KOSTEN makes the statistics
                // add a column named after the function and the display name, sum(Kosten).
                TestOrdner.Sql(db,
                    "ALTER TABLE [_UDV:T_Sachdaten_Felder] ADD COLUMN AggregatFunktion TEXT",
                    "UPDATE [_UDV:T_Sachdaten_Felder] SET AggregatFunktion = 'sum' WHERE TabellenId = '03_02' AND FeldName = 'KOSTEN'");

                using (var st = new UDVStatistiken())
                {
                    st.EinSQLitePfad = db;
                    // Schäden der Haltung 1 nach Kürzel; die Mutter-Id-Spalte HAL_ID heißt in der Tabelle "Haltung-Id"
                    DataTable t = st.StatistikRechnen("03_02", "1", new List<string> { "Kürzel" });
                    Assert.True(t != null, st.AusStatus);
                    // Grouping by Kürzel yields BAB before BCA, unlike the sort-index order BCA,
                    // BAB in the viewer test. Each group holds one damage, with costs 800 and 150,
                    // matching the total of 950 checked there.
                    Assert.Equal(new[] { "BAB:1:800", "BCA:1:150" },
                        t.Rows.Cast<DataRow>().Select(r => r["Kürzel"] + ":" + r["Anzahl"] + ":" + r["sum(Kosten)"]).ToArray());
                }
            }
        }
    }
}
