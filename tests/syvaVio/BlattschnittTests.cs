using System.Collections.Generic;
using System.Linq;
using SYVELIO;
using syvaVio.LORBEVEL.Online_Planauskunft;
using Xunit;

namespace Tests.syvaVio
{
    /// <summary>Blattschnitte der Online-Planauskunft: Abfragebereich in Blätter eines Blattrahmens (Access-Datei) schneiden.</summary>
    public class BlattschnittTests
    {
        /// <summary>Blattrahmen "A4 hoch": außen 210 x 297 mm, Darstellung 10 mm eingerückt, 5 mm Überlappung.</summary>
        private static void BlattrahmenAnlegen(string mdb)
        {
            // The sheet area is the inner ring from 10 to 200 by 10 to 287, which is 190 x 277 mm.
            // Subtracting the 5 mm overlap on each side leaves 180 x 267 mm per sheet.
            TestOrdner.Sql(mdb,
                "CREATE TABLE T_Ebenen (id INTEGER, Name TEXT)",
                "INSERT INTO T_Ebenen VALUES (1, 'A4 hoch')",
                "CREATE TABLE [T__Online-Planauskunft_Blattrahmen] (id_ebene INTEGER, Format TEXT, Ausrichtung TEXT, [Überlappung] INTEGER, aktiv INTEGER)",
                "INSERT INTO [T__Online-Planauskunft_Blattrahmen] VALUES (1, 'A4', 'hoch', 5, 1)",
                "CREATE TABLE T_Elemente (enum INTEGER, id_ebene INTEGER, Layer TEXT, Objekttyp TEXT)",
                "INSERT INTO T_Elemente VALUES (7, 1, 'Ansichtsfenster', 'Polygon')",
                "CREATE TABLE T_Punkte (enum INTEGER, Rechts REAL, Hoch REAL)",
                "INSERT INTO T_Punkte VALUES (7, 0, 0), (7, 210, 0), (7, 210, 297), (7, 0, 297)",
                "CREATE TABLE T_Punkte_Innenliegende_Flaechen (enum INTEGER, UmringNr INTEGER, Rechts REAL, Hoch REAL)",
                "INSERT INTO T_Punkte_Innenliegende_Flaechen VALUES (7, 1, 10, 10), (7, 1, 200, 10), (7, 1, 200, 287), (7, 1, 10, 287)");
        }

        private static BlattSchnitteBerechnen Berechnung(TestOrdner ordner, double maxAusdehnung)
        {
            string udv = ordner.Datei("cvUdv.db3"), mdb = ordner.Datei("Blattrahmen.mdb");
            UdvDb.Anlegen(udv);
            BlattrahmenAnlegen(mdb);
            // maxAusdehnung is the largest allowed extent of the query area in metres.
            return new BlattSchnitteBerechnen(udv, mdb, ordner.Pfad, 10, maxAusdehnung);
        }

        [Fact]
        public void PolygonWirdInMittigeBlaetterGeschnitten()
        {
            using (var ordner = new TestOrdner())
            using (var bs = Berechnung(ordner, 1000))
            {
                // 200 m x 100 m; ein Blatt im Maßstab 1:500 deckt 90 m x 133,5 m ab (180 x 267 mm)
                var bereich = new List<Punkt> { new Punkt(1000, 2000), new Punkt(1200, 2000), new Punkt(1200, 2100), new Punkt(1000, 2100) };
                Assert.True(bs.Berechnen(bereich, BlattSchnitteBerechnen.GeometrieTyp.Polygon, "A4 hoch", 500,
                    out List<BlattSchnitteBerechnen.CBlattSchnittInfo> blaetter, out BlattSchnitteBerechnen.CBlattRahmenInfo rahmen), bs.AusStatus);

                // At 1:500, 180 mm covers 90 m and 267 mm covers 133.5 m. The 200 m width
                // therefore needs three sheets and the 100 m height needs one.
                Assert.Equal(180, rahmen.RahmenBlattSchnitt.BlattbreiteInMillimeter);
                Assert.Equal(267, rahmen.RahmenBlattSchnitt.BlatthoeheInMillimeter);
                Assert.Equal(new[] { "1.1", "1.2", "1.3" }, blaetter.Select(b => b.Nummer).ToArray());
                // 3 Blätter = 270 m für 200 m Ausdehnung: das Raster beginnt 35 m links vom Bereich
                Assert.Equal(965, blaetter[0].P_UntenLinks.x, 6);
                // The middle sheet is centred on the area: x = (1000 + 1200) / 2 and y = (2000 +
                // 2100) / 2.
                Assert.Equal(1100, blaetter[1].P_Mitte.x, 6);
                Assert.Equal(2050, blaetter[1].P_Mitte.y, 6);
                Assert.StartsWith("POLYGON", bs.AusAbfragebereichWKT);
            }
        }

        [Fact]
        public void ZuGrosserAbfragebereichWirdAbgewiesen()
        {
            using (var ordner = new TestOrdner())
            using (var bs = Berechnung(ordner, 150))
            {
                var bereich = new List<Punkt> { new Punkt(1000, 2000), new Punkt(1200, 2000), new Punkt(1200, 2100), new Punkt(1000, 2100) };
                // The 200 m extent exceeds the limit of 150. The rejection names the limit and
                // returns an empty sheet list rather than none.
                Assert.False(bs.Berechnen(bereich, BlattSchnitteBerechnen.GeometrieTyp.Polygon, "A4 hoch", 500, out var blaetter, out var rahmen));
                Assert.Equal("maximale Abfragegröße von 150m überschritten", bs.AusStatus);
                Assert.Empty(blaetter);
            }
        }
    }
}
