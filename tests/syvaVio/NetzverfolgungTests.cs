/*
 * Tests syvaVio network computations that read UDV tables from SQLite and graphics from SDF files
 * and write their results as SQLite and SDF. They cover the optimal fibre path, the water network
 * trace, navigation on one edge, fault location on a telecom cable, switchable district heating
 * fittings and route smoothing. Fixtures create tables with TestOrdner.Sql and features through
 * FdoDienste, where ENum ties each polyline or symbol to its table row. After a run, the tests
 * open the result SDF read-only through the FDO connection manager, select 'CyraRia:Polylinie' or
 * 'CyraRia:Symbol', and compare ENum, Thema or geometry with the expected features.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using OSGeo.FDO.ClientServices;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.Connections;
using SYVELIO;
using SYVELIO.FdoDienste;
using syvaVio.LWL;
using Xunit;
using Netzverfolgung = syvaVio.Netzverfolgung;

namespace Tests.syvaVio
{
    /// <summary>
    /// Optimaler LWL-Pfad: ein kleines Netz aus vier Knoten (UDV-SQLite) und seine Grafik (SDF);
    /// der Weg mit genug freien Fasern wird gefunden und als Ergebnis-SQLite und -SDF geschrieben.
    /// </summary>
    public class NetzverfolgungTests
    {
        /// <summary>
        /// The table names include their brackets because they are spliced directly into the SQL
        /// text.
        /// </summary>
        private const string Knoten = "[Telekomm > Verwaltung > Auskunftssystem > optimale Strecke > LWL > Knoten]";
        private const string Kabel = "[Telekomm > Verwaltung > Auskunftssystem > optimale Strecke > LWL > Kabel]";
        private const string Ergebnisse = "[Telekomm > Verwaltung > Auskunftssystem > optimale Strecke > LWL > Ergebnisse]";

        /// <summary>
        /// Node ids 1 to 4 stand for A to D (ENum 101 to 104), and the cable rows connect these
        /// ids. The Ergebnisse rows carry the cable numbers K-AB to K-CD with ENum 201 to 204, the
        /// same ENums the polylines get. By length the route over C is shorter, 50 + 50 = 100
        /// against 100 + 100 = 200 over B.
        /// </summary>
        private static void NetzAnlegen(TestOrdner ordner, string udv, string sdf)
        {
            // A(101) - B(102) - D(104) mit 20 freien Fasern; A - C(103) nur 5 frei, C - D 20 frei
            TestOrdner.Sql(udv,
                "CREATE TABLE " + Knoten + " (id_knoten TEXT, nummer TEXT, ENum INTEGER, Name TEXT, Typ TEXT)",
                "INSERT INTO " + Knoten + " VALUES ('1','1',101,'A','Muffe'), ('2','2',102,'B','Muffe'), ('3','3',103,'C','Muffe'), ('4','4',104,'D','Verteiler')",
                "CREATE TABLE " + Kabel + " (Id_Knoten_von TEXT, Id_Knoten_nach TEXT, Laenge REAL, ANZ_FASERN_FREI INTEGER)",
                "INSERT INTO " + Kabel + " VALUES ('1','2',100,20), ('2','4',100,20), ('1','3',50,5), ('3','4',50,20)",
                "CREATE TABLE " + Ergebnisse + " ([von Knoten] TEXT, [nach Knoten] TEXT, Kabelnummer TEXT, kabeltyp TEXT, [Kabellänge (m)] REAL, [Fasern frei] INTEGER, [Fasern gesamt] INTEGER, [Fasern belegt] INTEGER, [Fasern defekt] INTEGER, [Fasern verfügbar] INTEGER, enum INTEGER)",
                "INSERT INTO " + Ergebnisse + " VALUES ('1','2','K-AB','A-DQ',100,20,24,4,0,20,201), ('2','4','K-BD','A-DQ',100,20,24,4,0,20,202), ('1','3','K-AC','A-DQ',50,5,12,7,0,5,203), ('3','4','K-CD','A-DQ',50,20,24,4,0,20,204)");

            // Grafik: Kabel als Polylinien, Knoten als Symbole
            using (var fdo = new FdoDienste(FdoDienste.FdoProvider.SDF))
            {
                // The SDF file is created first, and every symbol and polyline written afterwards
                // goes into it through the same FdoDienste instance.
                Assert.True(fdo.SDFErzeugen(sdf), fdo.AusStatus);
                // Graphic positions by node ENum: A (0,0), B (100,0), C (0,50), D (100,50).
                var lage = new Dictionary<int, Punkt> { { 101, new Punkt(0, 0) }, { 102, new Punkt(100, 0) }, { 103, new Punkt(0, 50) }, { 104, new Punkt(100, 50) } };
                foreach (var k in lage)
                    Assert.True(fdo.SchreibeText("Symbol", k.Value, new FdoProp { ENum = k.Key.ToString(), Thema = "Knoten" }), fdo.AusStatus);
                // Each tuple is (cable ENum, start node ENum, end node ENum) and is drawn as a
                // two-point polyline.
                var kabel = new[] { (201, 101, 102), (202, 102, 104), (203, 101, 103), (204, 103, 104) };
                foreach (var (enm, von, nach) in kabel)
                    Assert.True(fdo.SchreibePolylinie("Polylinie", new ArrayList { lage[von], lage[nach] }, new FdoProp { ENum = enm.ToString(), Thema = "Kabel" }), fdo.AusStatus);
            }
        }

        [Fact]
        public void OptimalerPfadNimmtNurKabelMitGenugFreienFasern()
        {
            using (var ordner = new TestOrdner())
            {
                string udv = ordner.Datei("cvUdv.db3"), sdf = ordner.Datei("LWL.sdf");
                NetzAnlegen(ordner, udv, sdf);

                using (var pfad = new OptimalerPfad(FdoDienste.FdoProvider.SDF))
                {
                    pfad.EinUdvDb3Pfad = udv;
                    pfad.EinSDFLesen = sdf;
                    pfad.EinSDFErgebnis = ordner.Datei("Ergebnis.sdf");
                    pfad.EinSQLiteErgebnis = ordner.Datei("Ergebnis.db3");
                    // The call asks for start 101, target '104.1' and at least 10 free fibres. A-C
                    // has only 5, so the shorter route over C is ruled out and the 200 m route
                    // over B remains.
                    Assert.True(pfad.Ausführen("101", "104.1", 10), pfad.AusStatus);

                    // Weg über B, nicht über C (A-C hat nur 5 freie Fasern)
                    Assert.Equal("K-AB,K-BD", TestOrdner.Wert(pfad.EinSQLiteErgebnis,
                        "SELECT group_concat(Kabelnummer, ',') FROM (SELECT Kabelnummer FROM T_Ergebnis_Strecke ORDER BY [lfde.Nr])"));

                    // Ergebnis-SDF: die beiden Kabel mit dem Thema des Ergebnisses, drei Knoten
                    IConnection verb = FeatureAccessManager.GetConnectionManager().CreateConnection("OSGeo.SDF");
                    // ReadOnly=TRUE opens the result file without changing it, and the connection
                    // is closed after both classes have been read.
                    verb.ConnectionString = "File=" + pfad.EinSDFErgebnis + ";ReadOnly=TRUE";
                    verb.Open();
                    var sel = (ISelect)verb.CreateCommand(CommandType.CommandType_Select);
                    sel.SetFeatureClassName("CyraRia:Polylinie");
                    var enums = new List<string>();
                    // Each cable polyline of the path is expected with the result theme
                    // 'LWL-optimaler Pfad' instead of 'Kabel'.
                    using (IFeatureReader r = sel.Execute())
                        while (r.ReadNext())
                        {
                            enums.Add(r.GetString("ENum"));
                            Assert.Equal("LWL-optimaler Pfad", r.GetString("Thema"));
                        }
                    // The list is sorted because the order in which the reader returns features is
                    // not part of the expectation.
                    enums.Sort();
                    Assert.Equal(new[] { "201", "202" }, enums);

                    sel = (ISelect)verb.CreateCommand(CommandType.CommandType_Select);
                    sel.SetFeatureClassName("CyraRia:Symbol");
                    int symbole = 0;
                    using (IFeatureReader r = sel.Execute())
                        while (r.ReadNext())
                            symbole++;
                    // Three node symbols are expected: A, B and D on the chosen path, with C left
                    // out.
                    Assert.Equal(3, symbole);
                    verb.Close();

                    // Fenster umfasst die beiden Kabel von (0,0) bis (100,50)
                    Assert.Equal(100, pfad.AusFenster.PunktRechtsOben.x - pfad.AusFenster.PunktLinksUnten.x, 6);
                }
            }
        }

        [Fact]
        public void OptimalerPfadOhneAusreichendeFasernMeldetKeineVerbindung()
        {
            using (var ordner = new TestOrdner())
            {
                string udv = ordner.Datei("cvUdv.db3"), sdf = ordner.Datei("LWL.sdf");
                NetzAnlegen(ordner, udv, sdf);

                using (var pfad = new OptimalerPfad(FdoDienste.FdoProvider.SDF))
                {
                    pfad.EinUdvDb3Pfad = udv;
                    pfad.EinSDFLesen = sdf;
                    pfad.EinSDFErgebnis = ordner.Datei("Ergebnis.sdf");
                    pfad.EinSQLiteErgebnis = ordner.Datei("Ergebnis.db3");
                    // 21 frei verlangt, kein Kabel hat mehr als 20
                    Assert.False(pfad.Ausführen("101", "104", 21));
                    // The exact status text is checked; even the cables with 20 free fibres fall
                    // short of the 21 demanded.
                    Assert.Equal("keine Verbindung mit gesuchter Faseranzahl gefunden!", pfad.AusStatus);
                }
            }
        }

        [Fact]
        public void OptimalerPfadNimmtKabelMitGenauDerVerlangtenFaseranzahl()
        {
            using (var ordner = new TestOrdner())
            {
                string udv = ordner.Datei("cvUdv.db3"), sdf = ordner.Datei("LWL.sdf");
                NetzAnlegen(ordner, udv, sdf);

                using (var pfad = new OptimalerPfad(FdoDienste.FdoProvider.SDF))
                {
                    pfad.EinUdvDb3Pfad = udv;
                    pfad.EinSDFLesen = sdf;
                    pfad.EinSDFErgebnis = ordner.Datei("Ergebnis.sdf");
                    pfad.EinSQLiteErgebnis = ordner.Datei("Ergebnis.db3");
                    // 20 ist die Mindestanzahl: A-B und B-D mit genau 20 freien Fasern reichen
                    Assert.True(pfad.Ausführen("101", "104", 20), pfad.AusStatus);
                    // The route is the same as with 10 fibres, so a free count equal to the demand
                    // must be accepted, not only one that exceeds it.
                    Assert.Equal("K-AB,K-BD", TestOrdner.Wert(pfad.EinSQLiteErgebnis,
                        "SELECT group_concat(Kabelnummer, ',') FROM (SELECT Kabelnummer FROM T_Ergebnis_Strecke ORDER BY [lfde.Nr])"));
                }
            }
        }

        /// <summary>
        /// Wassernetz (Sparte GW): L101 (Knoten 1-2), L102 (2-3), L104 (2-5), dahinter L103 (3-4) hinter einem
        /// geschlossenen Schieber S201 an Knoten 3; Hydrant S202 an Knoten 5.
        /// </summary>
        private static void WassernetzAnlegen(string udv, string sdf)
        {
            // Lines (Typ LT) carry their line label in D1 and symbols (Typ SY) their block name in
            // T1. LtgDef and LtgTypPara lead HL100 and AL32 to types HL and AL of Gewerk WASSER.
            // T_GW_Relation lists each element's nodes: 101 joins 1-2, 102 joins 2-3, 103 joins
            // 3-4 and 104 joins 2-5, with valve 201 on node 3 and hydrant 202 on node 5.
            // Schieber_zu gets the state 'zu', the feed point table has no rows, and T_Elemente
            // assigns the lines to 05_01 and the fittings to 05_02.
            TestOrdner.Sql(udv,
                "CREATE TABLE [Netzlogik > T_GW_Elemente] (enum INTEGER, Typ TEXT, D1 TEXT, T1 TEXT)",
                "INSERT INTO [Netzlogik > T_GW_Elemente] VALUES (101,'LT','HL100',''), (102,'LT','HL100',''), (103,'LT','HL100',''), (104,'LT','AL32',''), (201,'SY','','Schieber_zu'), (202,'SY','','Hydrant')",
                "CREATE TABLE [Netzlogik > T_GW_LtgDef] (LBZ TEXT, Typ TEXT)",
                "INSERT INTO [Netzlogik > T_GW_LtgDef] VALUES ('HL100','HL'), ('AL32','AL')",
                "CREATE TABLE [Netzlogik > T_GW_LtgTypPara] (Typ TEXT, Gewerk TEXT)",
                "INSERT INTO [Netzlogik > T_GW_LtgTypPara] VALUES ('HL','WASSER'), ('AL','WASSER')",
                "CREATE TABLE [Netzlogik > T_GW_SymbolPara] (BlockName TEXT, Leitungstyp TEXT, TypenGesperrt TEXT, Zustand TEXT, Gewerk TEXT)",
                "INSERT INTO [Netzlogik > T_GW_SymbolPara] VALUES ('Schieber_zu','*','','zu','WASSER'), ('Hydrant','','','','WASSER')",
                "CREATE TABLE [Netzlogik > T_GW_Relation] (master INTEGER, detail INTEGER)",
                "INSERT INTO [Netzlogik > T_GW_Relation] VALUES (101,1), (101,2), (102,2), (102,3), (103,3), (103,4), (104,2), (104,5), (201,3), (202,5)",
                "CREATE TABLE [Netzlogik > T_GW_Einspeisepunkte] (enum INTEGER, name TEXT)",
                "CREATE TABLE [Netzlogik > T_Parameter] (Gewerk TEXT, Name TEXT, Wert TEXT)",
                "INSERT INTO [Netzlogik > T_Parameter] VALUES ('WASSER','Anschlussleitungen','^AL')",
                "CREATE TABLE [_UDV:T_Sachdaten_Tabellen] (Id TEXT, Titel TEXT, Bezeichner_Mz TEXT)",
                "INSERT INTO [_UDV:T_Sachdaten_Tabellen] VALUES ('05_01','Wasserleitungen','Leitungen'), ('05_02','Armaturen','Armaturen')",
                "CREATE TABLE [_CyraRia:T_Elemente] (SDFName TEXT, ENum INTEGER, TabId TEXT, BezeichnerPfad TEXT)",
                "INSERT INTO [_CyraRia:T_Elemente] VALUES ('NETZ_GW',101,'05_01',''), ('NETZ_GW',102,'05_01',''), ('NETZ_GW',103,'05_01',''), ('NETZ_GW',104,'05_01',''), ('NETZ_GW',201,'05_02',''), ('NETZ_GW',202,'05_02','')");

            // Nodes 1 to 4 lie on the x axis at 0, 50, 100 and 150, and node 5 sits at (50,40).
            using (var fdo = new FdoDienste(FdoDienste.FdoProvider.SDF))
            {
                Assert.True(fdo.SDFErzeugen(sdf), fdo.AusStatus);
                var knoten = new Dictionary<int, Punkt> { { 1, new Punkt(0, 0) }, { 2, new Punkt(50, 0) }, { 3, new Punkt(100, 0) }, { 4, new Punkt(150, 0) }, { 5, new Punkt(50, 40) } };
                var leitungen = new[] { (101, 1, 2), (102, 2, 3), (103, 3, 4), (104, 2, 5) };
                foreach (var (enm, von, nach) in leitungen)
                    Assert.True(fdo.SchreibePolylinie("Polylinie", new ArrayList { knoten[von], knoten[nach] }, new FdoProp { ENum = enm.ToString(), Thema = "Wasser" }), fdo.AusStatus);
                Assert.True(fdo.SchreibeText("Symbol", knoten[3], new FdoProp { ENum = "201", Thema = "Schieber" }), fdo.AusStatus);
                Assert.True(fdo.SchreibeText("Symbol", knoten[5], new FdoProp { ENum = "202", Thema = "Hydrant" }), fdo.AusStatus);
            }
        }

        [Fact]
        public void NetzverfolgungEndetAmGeschlossenenSchieber()
        {
            using (var ordner = new TestOrdner())
            {
                string udv = ordner.Datei("cvUdv.db3"), sdf = ordner.Datei("NETZ_GW.sdf");
                WassernetzAnlegen(udv, sdf);

                using (var nv = new Netzverfolgung.Berechnung(FdoDienste.FdoProvider.SDF))
                {
                    nv.EinSQLitePfad = udv;
                    nv.EinSDFLesen = sdf;
                    nv.EinSDFErgebnis = ordner.Datei("Ergebnis.sdf");
                    nv.EinSQLiteErgebnis = ordner.Datei("Ergebnis.db3");
                    Assert.True(nv.Verfolgen("NETZ_GW", "101"), nv.AusStatus);

                    Assert.Equal("101,102,104,201,202", TestOrdner.Wert(nv.EinSQLiteErgebnis,
                        "SELECT group_concat(ENum, ',') FROM (SELECT ENum FROM T_Ergebnis_ENum ORDER BY ENum)"));
                    // The closed valve itself is listed among the reached elements and is also
                    // recorded as the fitting where the trace stopped.
                    Assert.Equal("201", TestOrdner.Wert(nv.EinSQLiteErgebnis, "SELECT group_concat(ENum) FROM T_Ergebnis_Einbauteil_Abbruch").ToString());
                    Assert.Single(nv.AusEinspeiseInfo);
                    // Anzahl 5 counts all reached elements: three lines and two symbols.
                    Assert.Equal(5, nv.AusEinspeiseInfo[0].Anzahl);
                    // ToDictionary throws on a repeated TabId, so this also demands one entry per
                    // table: 3 lines in 05_01 and 2 fittings in 05_02.
                    var tabellen = nv.AusUdvTabInfo.ToDictionary(t => t.TabId, t => t.Anzahl);
                    Assert.Equal(3, tabellen["05_01"]);
                    Assert.Equal(2, tabellen["05_02"]);

                    // Ergebnis-SDF: die drei erreichten Leitungen, eingefärbt nach der Einspeisung
                    IConnection verb = FeatureAccessManager.GetConnectionManager().CreateConnection("OSGeo.SDF");
                    verb.ConnectionString = "File=" + nv.EinSDFErgebnis + ";ReadOnly=TRUE";
                    verb.Open();
                    var sel = (ISelect)verb.CreateCommand(CommandType.CommandType_Select);
                    sel.SetFeatureClassName("CyraRia:Polylinie");
                    var enums = new List<string>();
                    using (IFeatureReader r = sel.Execute())
                        while (r.ReadNext())
                        {
                            enums.Add(r.GetString("ENum"));
                            // Reached lines are recoloured with the theme Einspeisung_1.
                            Assert.Equal("Einspeisung_1", r.GetString("Thema"));
                        }
                    verb.Close();
                    enums.Sort();
                    Assert.Equal(new[] { "101", "102", "104" }, enums);
                    Assert.Equal(100, nv.AusFenster.PunktRechtsOben.x - nv.AusFenster.PunktLinksUnten.x, 6);
                }
            }
        }

        /// <summary>
        /// Navigation: Start und Ziel als Koordinaten auf derselben Kante (Knoten 10 (0,0) über (50,0) nach
        /// Knoten 11 (50,50)); der Weg läuft auf der Kante von einem zum anderen, nicht über ihre Endknoten.
        /// </summary>
        [Theory]
        [InlineData("KoordinateWerk 20 1", "KoordinateWerk 51 30")]
        [InlineData("KoordinateWerk 51 30", "KoordinateWerk 20 1")]
        public void NavigationAufDerselbenKanteBleibtAufDerKante(string von, string nach)
        {
            using (var ordner = new TestOrdner())
            {
                string udv = ordner.Datei("cvUdv.db3");
                // Edge 1 runs from node 10 to node 11 with length 100, and its second point (50,0)
                // is a bend without a node. The parameter table is created without rows.
                TestOrdner.Sql(udv,
                    "CREATE TABLE [Navigation > Verwaltung > Kanten] ([ENum Kante] INTEGER, Netz TEXT, gesperrt TEXT, [in Betriebsfläche] TEXT, [Länge] REAL, Gewicht REAL, [ENum Knoten von] INTEGER, [ENum Knoten nach] INTEGER, einbahnig TEXT, XMIN REAL, XMAX REAL, YMIN REAL, YMAX REAL)",
                    "INSERT INTO [Navigation > Verwaltung > Kanten] VALUES (1, 'PKW', 'nein', 'nein', 100, 1, 10, 11, 'nein', 0, 50, 0, 50)",
                    "CREATE TABLE [Navigation > Verwaltung > Kanten > Punkte] (KANTE_ENUM INTEGER, KNOTEN_ENUM INTEGER, knoten_LfdNr INTEGER, Rechtswert REAL, Hochwert REAL)",
                    "INSERT INTO [Navigation > Verwaltung > Kanten > Punkte] VALUES (1, 10, 1, 0, 0), (1, NULL, 2, 50, 0), (1, 11, 3, 50, 50)",
                    "CREATE TABLE [Verwaltung > Fachschalen > Allgemeines > Parameter] (Thema TEXT, Name TEXT, Wert TEXT)");

                using (var nav = new global::syvaVio.Navigation())
                {
                    nav.EinUdvDb3Pfad = udv;
                    nav.EinKantenNetz = global::syvaVio.Navigation.eKantenNetz.PKW;
                    nav.EinKnotenVon = von;
                    nav.EinKnotenNach = nach;
                    // Start and target are given as coordinates, and the Theory runs the same pair
                    // in both directions. (20,1) to (50,0) is sqrt(30² + 1²) = sqrt(901) and
                    // (50,0) to (51,30) is sqrt(1² + 30²) = sqrt(901), about 60.03 together.
                    Assert.True(nav.Ausfuehren(), nav.AusStatus);
                    // (20,1) - (50,0) - (51,30): zweimal gut 30 m statt 100 m über einen Endknoten
                    Assert.Equal(2 * System.Math.Sqrt(901), nav.AusLaenge, 6);
                }
            }
        }

        /// <summary>
        /// Störstellensuche Fernmelde: ein Kabel (Segment 201) von (0,0) nach (200,0); die Störstelle in
        /// 30 m Entfernung liegt 30 m vom Anfang, nicht bei 30 % der Länge (60 m).
        /// </summary>
        [Fact]
        public void StoerstelleNachEntfernungLiegtInDieserEntfernungVomAnfang()
        {
            using (var ordner = new TestOrdner())
            {
                string udv = ordner.Datei("cvUdv.db3"), sdf = ordner.Datei("TK.sdf");
                // The parameter query returns the single segment ENum 201 that the fault search
                // works on.
                TestOrdner.Sql(udv,
                    "CREATE TABLE [_UDV:T_Allgemeine_Parameter] (Name TEXT, Wert TEXT)",
                    "INSERT INTO [_UDV:T_Allgemeine_Parameter] VALUES ('Störstellensuche > Fernmelde > Leitungssegmente', 'SELECT 201')");
                using (var fdo = new FdoDienste(FdoDienste.FdoProvider.SDF))
                {
                    Assert.True(fdo.SDFErzeugen(sdf), fdo.AusStatus);
                    // The cable runs 200 units along the x axis, so a point at a given distance
                    // from its start has that distance as x.
                    Assert.True(fdo.SchreibePolylinie("Polylinie", new ArrayList { new Punkt(0, 0), new Punkt(200, 0) }, new FdoProp { ENum = "201", Thema = "Fernmelde" }), fdo.AusStatus);
                }

                using (var st = new global::syvaVio.TK_StörstellenSuchen.Berechnung(FdoDienste.FdoProvider.SDF))
                {
                    st.EinSQLitePfad = udv;
                    st.EinSDFLesen = sdf;
                    st.EinSDFErgebnis = ordner.Datei("Ergebnis.sdf");
                    // WertTyp.Entfernung makes the value 30 a distance rather than a percentage.
                    Assert.True(st.Ausfuehren("12", 30, global::syvaVio.TK_StörstellenSuchen.Berechnung.WertTyp.Entfernung), st.AusStatus);

                    IConnection verb = FeatureAccessManager.GetConnectionManager().CreateConnection("OSGeo.SDF");
                    verb.ConnectionString = "File=" + st.EinSDFErgebnis + ";ReadOnly=TRUE";
                    verb.Open();
                    var sel = (ISelect)verb.CreateCommand(CommandType.CommandType_Select);
                    sel.SetFeatureClassName("CyraRia:Symbol");
                    // x stays null if no symbol with this theme is written, and x.Value then
                    // throws, which fails the test.
                    double? x = null;
                    using (IFeatureReader r = sel.Execute())
                        while (r.ReadNext())
                            if (r.GetString("Thema") == "InLaufrichtung_Störstelle_Symbol")
                                x = ((OSGeo.FDO.Geometry.IPoint)new OSGeo.FDO.Geometry.FgfGeometryFactory().CreateGeometryFromFgf(r.GetGeometry("Geometrie"))).Position.X;
                    verb.Close();
                    // 30 m from the start means x = 30, whereas 30 % of 200 would put the symbol
                    // at 60.
                    Assert.Equal(30, x.Value, 6);
                }
            }
        }

        /// <summary>
        /// Varianten: schaltbare Einbauteile der Fernwärme, das Gewerk so geschrieben, wie es die Beschreibung
        /// nennt („fernwaerme“); die FW-Tabellen werden gelesen und die Schieber nach ihrem Zustand eingefärbt.
        /// </summary>
        [Fact]
        public void SchaltbareEinbauteileDerFernwaermeOhneUmlaut()
        {
            using (var ordner = new TestOrdner())
            {
                string udv = ordner.Datei("cvUdv.db3"), sdf = ordner.Datei("ABC_FW.sdf");
                // Data table 07_01 is linked to the file name ABC_FW.SDF, the SDF created below.
                // Element 301 carries Schieber_auf (state 'auf') and 302 carries Schieber_zu
                // (state 'zu'), and the symbol parameters name the Gewerk in upper case as
                // FERNWAERME.
                TestOrdner.Sql(udv,
                    "CREATE TABLE [_UDV:T_Sachdaten_Tabellen] (Id TEXT, DALSAREX_SDFName TEXT)",
                    "INSERT INTO [_UDV:T_Sachdaten_Tabellen] VALUES ('07_01','ABC_FW.SDF')",
                    "CREATE TABLE [Netzlogik > T_FW_Elemente] (enum INTEGER, Typ TEXT, T1 TEXT)",
                    "INSERT INTO [Netzlogik > T_FW_Elemente] VALUES (301,'SY','Schieber_auf'), (302,'SY','Schieber_zu')",
                    "CREATE TABLE [Netzlogik > T_FW_SymbolPara] (BlockName TEXT, Leitungstyp TEXT, Zustand TEXT, Gewerk TEXT)",
                    "INSERT INTO [Netzlogik > T_FW_SymbolPara] VALUES ('Schieber_auf','VL','auf','FERNWAERME'), ('Schieber_zu','VL','zu','FERNWAERME')",
                    "CREATE TABLE [Netzlogik > T_Parameter] (Gewerk TEXT, Name TEXT, Wert TEXT)",
                    "INSERT INTO [Netzlogik > T_Parameter] VALUES ('FERNWAERME','Anschlussleitungen','^HA')");
                using (var fdo = new FdoDienste(FdoDienste.FdoProvider.SDF))
                {
                    Assert.True(fdo.SDFErzeugen(sdf), fdo.AusStatus);
                    // Symbol 301 is placed at (0,0) and symbol 302 at (10,0).
                    Assert.True(fdo.SchreibeText("Symbol", new Punkt(0, 0), new FdoProp { ENum = "301", Thema = "Schieber" }), fdo.AusStatus);
                    Assert.True(fdo.SchreibeText("Symbol", new Punkt(10, 0), new FdoProp { ENum = "302", Thema = "Schieber" }), fdo.AusStatus);
                }

                using (var v = new Netzverfolgung.Varianten(FdoDienste.FdoProvider.SDF))
                {
                    // The Gewerk is passed in lower case as 'fernwaerme' while the tables say
                    // FERNWAERME, so the lookup has to ignore case for this to return true.
                    Assert.True(v.SchaltbareEinbauteileZeichnen(udv, sdf, ordner.Datei("Ergebnis.sdf"), "fernwaerme", "V1", "Anwender"), v.AusStatus);
                    // One theme per state is expected, the open valve flowing and the closed one
                    // not, in this order.
                    Assert.Equal(new[] { "Schaltzustand unverändert > fließt", "Schaltzustand unverändert > fließt nicht" }, v.AusThemen);
                }
            }
        }

        /// <summary>
        /// Trasse glätten: eine fast gerade Trasse nach Osten (die Richtungen zurück liegen bei +-pi) verliert
        /// ihren Zwischenpunkt wie jede andere gerade Trasse.
        /// </summary>
        [Fact]
        public void TrasseNachOstenVerliertGeradenZwischenpunkt()
        {
            using (var nav = new global::syvaVio.Navigation())
            {
                // The middle point lies 0.1 above the straight line from (0,0) to (100,0).
                var punkte = new List<Komplex> { new Komplex(0, 0), new Komplex(50, 0.1), new Komplex(100, 0) };
                // Going back, the direction from (100,0) to (50,0.1) is about +pi - 0.002 and from
                // (50,0.1) to (0,0) about -pi + 0.002. Compared naively they differ by nearly 2
                // pi, although the real turn is only about 0.004 radians.
                Assert.True(nav.TrasseGlaetten(punkte, out var geglaettet));
                // Only x is compared: the end points 0 and 100 remain and the middle point is
                // gone.
                Assert.Equal(new[] { 0.0, 100.0 }, geglaettet.Select(k => k.P.x).ToArray());
            }
        }
    }
}
