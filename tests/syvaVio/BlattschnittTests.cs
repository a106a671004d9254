/*
 * The first two tests write a sheet frame "A4 hoch" into an Access file and create an empty UDV
 * database beside it. BlattSchnitteBerechnen then cuts a 200 m by 100 m rectangle at scale 1:500,
 * and Berechnen returns false with a status text when the area exceeds the maximum extent given to
 * the constructor. The third test builds the portal and master-data tables in schema
 * stammdaten_user on one connection. It runs DatenTransferInStammdaten for registration GR-17
 * through a factory that makes Oracle connections, then checks that both its status and the
 * protocol table report the failure.
 */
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
            // All rows are linked through id_ebene 1 and element number 7 on layer
            // 'Ansichtsfenster': the outer ring spans 0..210 by 0..297 mm, and inner ring 1 spans
            // 10..200 by 10..287 mm, that is 190 by 277 mm.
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

        /// <summary>
        /// maxAusdehnung is the largest allowed query extent in metres, as the status text of the
        /// rejection test shows.
        /// </summary>
        private static BlattSchnitteBerechnen Berechnung(TestOrdner ordner, double maxAusdehnung)
        {
            string udv = ordner.Datei("cvUdv.db3"), mdb = ordner.Datei("Blattrahmen.mdb");
            UdvDb.Anlegen(udv);
            BlattrahmenAnlegen(mdb);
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
                // The status text is passed as the assertion message, so a failed calculation
                // shows its reason.
                Assert.True(bs.Berechnen(bereich, BlattSchnitteBerechnen.GeometrieTyp.Polygon, "A4 hoch", 500,
                    out List<BlattSchnitteBerechnen.CBlattSchnittInfo> blaetter, out BlattSchnitteBerechnen.CBlattRahmenInfo rahmen), bs.AusStatus);

                // The sheet size is the inner ring less the 5 mm overlap on each side: 190 − 2·5 =
                // 180 and 277 − 2·5 = 267 mm, which at 1:500 cover 90 m by 133.5 m.
                Assert.Equal(180, rahmen.RahmenBlattSchnitt.BlattbreiteInMillimeter);
                Assert.Equal(267, rahmen.RahmenBlattSchnitt.BlatthoeheInMillimeter);
                // The 200 m width needs three 90 m sheets and the 100 m height fits into one 133.5
                // m sheet, so the result is a single row of three.
                Assert.Equal(new[] { "1.1", "1.2", "1.3" }, blaetter.Select(b => b.Nummer).ToArray());
                // 3 Blätter = 270 m für 200 m Ausdehnung: das Raster beginnt 35 m links vom Bereich
                Assert.Equal(965, blaetter[0].P_UntenLinks.x, 6);
                // The middle sheet's centre, 965 + 90 + 45 = 1100, coincides with the area's
                // centre in x, so the grid is centred horizontally.
                Assert.Equal(1100, blaetter[1].P_Mitte.x, 6);
                // The single sheet is centred vertically as well: 2050 is the middle of
                // 2000..2100, so with half a height of 66.75 m the sheet spans 1983.25 to 2116.75.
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
                // The 200 m extent exceeds the 150 m limit, so Berechnen returns false, yet both
                // out parameters are still assigned.
                Assert.False(bs.Berechnen(bereich, BlattSchnitteBerechnen.GeometrieTyp.Polygon, "A4 hoch", 500, out var blaetter, out var rahmen));
                Assert.Equal("maximale Abfragegröße von 150m überschritten", bs.AusStatus);
                // The sheet list comes back empty rather than null.
                Assert.Empty(blaetter);
            }
        }

        /// <summary>Die Oracle-Fabrik des Ersatzes mit dem Verbindungsstring-Bauer, den DatenTransferInStammdaten nimmt.</summary>
        private class OracleFabrik : System.Data.Common.DbProviderFactory
        {
            public override System.Data.Common.DbConnection CreateConnection() => new global::Oracle.ManagedDataAccess.Client.OracleConnection();
            public override System.Data.Common.DbConnectionStringBuilder CreateConnectionStringBuilder() => new global::Oracle.ManagedDataAccess.Client.OracleConnectionStringBuilder("");
        }

        /// <summary>
        /// Installateurportal: eine schon übernommene Anlage (Einspeisung E1) wird erneut übertragen, der Kunde
        /// steht aber zweimal in den Rohdaten; die Übernahme scheitert und meldet das, statt "ok".
        /// </summary>
        [Fact]
        public void GescheiterteUebernahmeEinerVorhandenenAnlageMeldetDenFehler()
        {
            // The schema is dropped first so that a rerun starts from scratch. Registration 17
            // with guid GR-17 is already linked to installation E1 through id_installateurportal
            // 17, which makes this a repeated transfer. The customer view holds two identical rows
            // for GR-17, and this duplicate is what makes the transfer fail.
            string[] sql =
            {
                "DROP SCHEMA IF EXISTS stammdaten_user CASCADE",
                "CREATE SCHEMA stammdaten_user",
                "CREATE TABLE t_installateurportal_gridregistration (id NUMBER, id_guid VARCHAR2(50), version NUMBER, state VARCHAR2(50), gridregistrationtype VARCHAR2(50), powergenerationsource VARCHAR2(50), " +
                    "datum_uebernahme_in_stammdaten DATE, mastrnumber VARCHAR2(50), placeinservice DATE, feedinmanagementinfo VARCHAR2(100), kommentar VARCHAR2(255), id_meteringconcept VARCHAR2(50), id_storageconcept VARCHAR2(50))",
                "INSERT INTO t_installateurportal_gridregistration (id, id_guid, version, state, gridregistrationtype, powergenerationsource) VALUES (17, 'GR-17', 2, 'Approved', 'Feeder', 'PhotoVoltaic')",
                "CREATE TABLE t_strom_einspeisungen_komplett (einspeisungs_id VARCHAR2(20), id_guid VARCHAR2(50), id_gridregistration VARCHAR2(50), id_installateurportal NUMBER, energieart VARCHAR2(50), " +
                    "lorbevel_adress_id VARCHAR2(50), adress_zusatzinfo VARCHAR2(255), plz VARCHAR2(10), gebaeudetyp VARCHAR2(50), gebaeudenutzung VARCHAR2(50), anzahl_wohnungen NUMBER, kunde_firma VARCHAR2(100), " +
                    "kunde_anrede VARCHAR2(20), kunde_vorname VARCHAR2(50), kunde_nachname VARCHAR2(50), kunde_kontakt_email VARCHAR2(100), kunde_kontakt_mobilfunk VARCHAR2(50), kunde_kontakt_festnetz VARCHAR2(50), " +
                    "kunde_plz VARCHAR2(10), kunde_gemeinde VARCHAR2(50), kunde_strasse VARCHAR2(100), kunde_hausnummer_mit_zusatz VARCHAR2(20), messkonzept VARCHAR2(100), speicherkonzept VARCHAR2(100), " +
                    "mastr_nummer VARCHAR2(50), datum_inbetriebnahme DATE, status_aus_installateurportal VARCHAR2(50), em_regelung70 VARCHAR2(1), fre_lorbevel_nr VARCHAR2(100), bemerkung VARCHAR2(255), " +
                    "herkunft VARCHAR2(100), entstehungsdatum_datensatz DATE)",
                "INSERT INTO t_strom_einspeisungen_komplett (einspeisungs_id, id_guid, id_installateurportal) VALUES ('E1', 'ANL-1', 17)",
                "CREATE TABLE t_strom_einspeisungen_erzeugungseinheiten (id_anlage VARCHAR2(50))",
                "CREATE TABLE t_strom_einspeisungen_pvmodule (id_anlage VARCHAR2(50))",
                "CREATE TABLE t_strom_einspeisungen_anlagen_speicher (id_anlage VARCHAR2(50), id_speicher VARCHAR2(50))",
                "CREATE TABLE v_installateurportal_anschlussobjekt (id_gridregistration VARCHAR2(50), energieart VARCHAR2(50), lorbevel_adress_id VARCHAR2(50), plz VARCHAR2(10), gemeinde VARCHAR2(50), " +
                    "strasse VARCHAR2(100), hausnummer VARCHAR2(10), hausnummerzusatz VARCHAR2(10), flurstuecksnummer VARCHAR2(50), gebaeudetyp VARCHAR2(50), gebaeudenutzung VARCHAR2(50), anzahl_wohnungen NUMBER, " +
                    "gridregistrationtype VARCHAR2(50), datum_uebernahme_in_stammdaten DATE)",
                "INSERT INTO v_installateurportal_anschlussobjekt (id_gridregistration, energieart, lorbevel_adress_id, plz, gridregistrationtype) VALUES ('GR-17', 'Solar', 'A-1', '12345', 'Feeder')",
                "CREATE TABLE v_installateurportal_kunde (id_gridregistration VARCHAR2(50), kunde_firma VARCHAR2(100), kunde_anrede VARCHAR2(20), kunde_vorname VARCHAR2(50), kunde_nachname VARCHAR2(50), " +
                    "kunde_kontakt_email VARCHAR2(100), kunde_kontakt_mobilfunk VARCHAR2(50), kunde_kontakt_festnetz VARCHAR2(50), kunde_plz VARCHAR2(10), kunde_gemeinde VARCHAR2(50), kunde_strasse VARCHAR2(100), " +
                    "kunde_hausnummer VARCHAR2(10), kunde_hausnummerzusatz VARCHAR2(10))",
                "INSERT INTO v_installateurportal_kunde (id_gridregistration, kunde_nachname) VALUES ('GR-17', 'Muster')",
                "INSERT INTO v_installateurportal_kunde (id_gridregistration, kunde_nachname) VALUES ('GR-17', 'Muster')",
                "CREATE TABLE t_installateurportal_meteringconcept (id_guid VARCHAR2(50), name VARCHAR2(100), id_imagedocument VARCHAR2(50))",
                "CREATE TABLE t_installateurportal_document (id_guid VARCHAR2(50))",
                "CREATE TABLE t_installateurportal_uebernahmeprotokoll (status VARCHAR2(4000), id_gridregistration VARCHAR2(50), id_anlage VARCHAR2(50))",
            };
            using (var c = new global::Oracle.ManagedDataAccess.Client.OracleConnection("Data Source=ORCL;User Id=stammdaten_user;Password=kennwort"))
            {
                c.Open();
                // Each statement runs as its own command, in array order, since the later tables
                // and inserts rely on the schema created before them.
                foreach (string anweisung in sql)
                    using (var cmd = c.CreateCommand())
                    {
                        cmd.CommandText = anweisung;
                        cmd.ExecuteNonQuery();
                    }

                // The transfer obtains its connections from OracleFabrik, and the using block
                // disposes of it before the protocol table is read.
                using (var transfer = new global::syvaVio.LORBEVEL.InstallateurPortal.DatenTransferInStammdaten { Factory = new OracleFabrik() })
                {
                    transfer.UebertrageRohdatenInStammdaten("GR-17");
                    // AusStatus is checked right after the call, while the transfer object is
                    // still alive.
                    Assert.StartsWith("Fehler beim Übertragen in die Stammdaten", transfer.AusStatus);
                }
                using (var cmd = c.CreateCommand())
                {
                    // The same error text must also have been written to the protocol table, and
                    // ExecuteScalar reads the status of its first row.
                    cmd.CommandText = "SELECT status FROM t_installateurportal_uebernahmeprotokoll";
                    Assert.StartsWith("Fehler beim Übertragen in die Stammdaten", cmd.ExecuteScalar().ToString());
                }
            }
        }
    }
}
