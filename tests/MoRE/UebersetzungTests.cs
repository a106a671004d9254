// MoRE: Sprachumstellung der PostgreSQL-Daten (013), wie syneVo ("MoRE: Übersetzung ins Englische", "Fehlerprüfung vor …")
// MoRE_UebersetzungDaten.Haupt aufruft: Arbeitsverzeichnis eines Kunden mit cvUDV.mdb, Datenbank aus den ausgelieferten Schemas.
using System;
using System.IO;
using System.Linq;
using PRJ_MoRE_UebersetzungDaten;
using Xunit;

namespace Tests.MoRE
{
    /// <summary>
    /// The serial collection matters here, because Umstellen changes Environment.CurrentDirectory
    /// for the whole process.
    /// </summary>
    [Collection("MoRE")]
    public class UebersetzungTests
    {
        /// <summary>
        /// A folder with a unique name is created in the temp directory, with the subfolder UBAENGL
        /// inside it. The tests later delete that unique parent folder.
        /// </summary>
        private static string Kundenordner(PgDatenbank pg)
        {
            string ordner = Path.Combine(Path.GetTempPath(), "more_ueb_" + Guid.NewGuid().ToString("N"), "UBAENGL");
            Directory.CreateDirectory(ordner);
            // Host, port and user come from the usual PostgreSQL environment variables, with fixed
            // defaults when these are not set.
            string pgHost = Environment.GetEnvironmentVariable("PGHOST") ?? "127.0.0.1";
            string pgPort = Environment.GetEnvironmentVariable("PGPORT") ?? "55432";
            string pgUser = Environment.GetEnvironmentVariable("PGUSER") ?? "postgres";
            // Lines starting with "--" are dropped from the parameter script before it is appended
            // to the Jet script.
            string parameter = string.Join("\n", File.ReadAllLines(PgDatenbank.Pfad("013_PRJMoREUebersetzungDaten/sql/uebersetzung_parameter.sql"))
                                                   .Where(z => !z.StartsWith("--")));
            // cvUDV.mdb gets one data source "postgres" for the test database, with an empty
            // password. Its provider string uses ^Datenquelle and ^Anmeldename, the names of the
            // columns that carry the database name and user, and turns pooling off.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(Path.Combine(ordner, "cvUDV.mdb"), $@"
CREATE TABLE T_Daten_Quellen (Name TEXT(255), Datenquelle TEXT(255), Anmeldename TEXT(255), Kennwort TEXT(255), Provider TEXT(255));
CREATE TABLE T_Daten_Provider (Name TEXT(255), Verbindungsstring MEMO);
CREATE TABLE T_Allgemeine_Parameter (Name TEXT(255), Wert MEMO);
INSERT INTO T_Daten_Quellen VALUES ('postgres', '{pg.Name}', '{pgUser}', '', 'Npgsql');
INSERT INTO T_Daten_Provider VALUES ('Npgsql', 'Host={pgHost};Port={pgPort};Database=^Datenquelle;Username=^Anmeldename;Pooling=false');
" + parameter);
            return ordner;
        }

        private static PgDatenbank Datenbank()
        {
            // The database is built from the MoRE, preprocessing and translation schemas, in that
            // order.
            return new PgDatenbank("010_MoRE/sql/more_schema.sql", "014_MoREVorverarbeitung/sql/vv_schema.sql", "013_PRJMoREUebersetzungDaten/sql/uebersetzung_schema.sql");
        }

        // geaendert zählt, wie oft der Trigger lief
        private const string Werte = @"
ALTER TABLE metadaten.t_auswahlfelder ADD COLUMN geaendert int DEFAULT 0;
INSERT INTO metadaten.t_auswahlfelder VALUES ('Probenart','S','Stichprobe',0),('Probenart','M','Mischprobe',0);";

        /// <summary>
        /// Daten adds a BEFORE UPDATE trigger that raises geaendert by one for every row it
        /// updates. Werte alone has no trigger.
        /// </summary>
        private const string Daten = Werte + @"
CREATE FUNCTION metadaten.merke() RETURNS trigger LANGUAGE plpgsql AS $$ BEGIN NEW.geaendert := NEW.geaendert + 1; RETURN NEW; END $$;
CREATE TRIGGER tr_auswahlfelder BEFORE UPDATE ON metadaten.t_auswahlfelder FOR EACH ROW EXECUTE FUNCTION metadaten.merke();";

        /// <summary>
        /// Haupt runs in the customer folder, where cvUDV.mdb lies and where the test with no
        /// trigger later reads the protocol file.
        /// </summary>
        private static bool Umstellen(string ordner, string sprache, int scharf)
        {
            string vorher = Environment.CurrentDirectory;
            bool ok = false;
            try
            {
                Environment.CurrentDirectory = ordner;
                // Any window Haupt opens is closed automatically. scharf is passed through
                // unchanged.
                Dialoge.Schliessend(() => ok = MoRE_UebersetzungDaten.Haupt(sprache, scharf));
            }
            finally
            {
                // The old working directory is restored in finally, even when Haupt throws.
                // Otherwise later tests would run in a deleted folder.
                Environment.CurrentDirectory = vorher;
            }
            return ok;
        }

        [Fact]
        public void DatenWerdenInsEnglischeUebersetzt()
        {
            using (var pg = Datenbank())
            {
                pg.Sql(Daten + @"
INSERT INTO uebersetzung.t_uebersetzungen (tabelle, spalte, ars, sprache_de, sprache_eng) VALUES
  ('metadaten.t_auswahlfelder','wert','Auswahlfeld','Stichprobe','grab sample'),
  ('metadaten.t_auswahlfelder','wert','Auswahlfeld','Mischprobe','composite sample');");
                string ordner = Kundenordner(pg);

                // Switching to "_eng" with scharf 1 must report success.
                Assert.True(Umstellen(ordner, "_eng", 1));

                Assert.Equal("_eng", pg.Wert("SELECT aktuelle_sprache FROM uebersetzung.t_aktuelle_sprache"));
                Assert.Equal("grab sample", pg.Wert("SELECT wert FROM metadaten.t_auswahlfelder WHERE schluessel = 'S'"));
                Assert.Equal("composite sample", pg.Wert("SELECT wert FROM metadaten.t_auswahlfelder WHERE schluessel = 'M'"));
                // die Trigger waren während der Übersetzung abgeschaltet und sind danach wieder an
                Assert.Equal(0, pg.Wert("SELECT max(geaendert) FROM metadaten.t_auswahlfelder"));
                // In pg_trigger, tgenabled "O" means the trigger is enabled again in normal mode.
                Assert.Equal("O", pg.Wert("SELECT tgenabled::text FROM pg_trigger WHERE tgname = 'tr_auswahlfelder'"));
                Directory.Delete(Path.GetDirectoryName(ordner), true);
            }
        }

        /// <summary>
        /// "grab sample" has 11 characters and fits into varchar(12), but "composite sample" has 16
        /// and does not. The S row must still read "Stichprobe", so a failed run leaves no partial
        /// translation.
        /// </summary>
        [Fact]
        public void GescheiterteUebersetzungSchaltetTriggerWiederAn()
        {
            using (var pg = Datenbank())
            {
                // "composite sample" passt nicht in die Spalte: das Übersetzungsscript scheitert
                pg.Sql(Daten + @"
ALTER TABLE metadaten.t_auswahlfelder ALTER COLUMN wert TYPE varchar(12);
INSERT INTO uebersetzung.t_uebersetzungen (tabelle, spalte, ars, sprache_de, sprache_eng) VALUES
  ('metadaten.t_auswahlfelder','wert','Auswahlfeld','Stichprobe','grab sample'),
  ('metadaten.t_auswahlfelder','wert','Auswahlfeld','Mischprobe','composite sample');");
                string ordner = Kundenordner(pg);

                // The return value is not checked; the test looks only at the state left in the
                // database.
                Umstellen(ordner, "_eng", 1);

                Assert.Equal("_de", pg.Wert("SELECT aktuelle_sprache FROM uebersetzung.t_aktuelle_sprache"));
                Assert.Equal("Stichprobe", pg.Wert("SELECT wert FROM metadaten.t_auswahlfelder WHERE schluessel = 'S'"));
                Assert.Equal("O", pg.Wert("SELECT tgenabled::text FROM pg_trigger WHERE tgname = 'tr_auswahlfelder'"));
                Directory.Delete(Path.GetDirectoryName(ordner), true);
            }
        }

        /// <summary>
        /// A NULL English text for "Mischprobe" must stop the whole switch. The row that does have
        /// a translation stays German too.
        /// </summary>
        [Fact]
        public void FehlendeUebersetzungVerhindertUmstellung()
        {
            using (var pg = Datenbank())
            {
                pg.Sql(Daten + @"
INSERT INTO uebersetzung.t_uebersetzungen (tabelle, spalte, ars, sprache_de, sprache_eng) VALUES
  ('metadaten.t_auswahlfelder','wert','Auswahlfeld','Stichprobe','grab sample'),
  ('metadaten.t_auswahlfelder','wert','Auswahlfeld','Mischprobe',NULL);");
                string ordner = Kundenordner(pg);

                Umstellen(ordner, "_eng", 1);

                Assert.Equal("_de", pg.Wert("SELECT aktuelle_sprache FROM uebersetzung.t_aktuelle_sprache"));
                Assert.Equal("Stichprobe", pg.Wert("SELECT wert FROM metadaten.t_auswahlfelder WHERE schluessel = 'S'"));
                Directory.Delete(Path.GetDirectoryName(ordner), true);
            }
        }

        /// <summary>
        /// Only Werte is loaded here, so metadaten.t_auswahlfelder has no trigger.
        /// </summary>
        [Fact]
        public void OhneTriggerBrichtUebersetzungAbUndSchreibtProtokoll()
        {
            using (var pg = Datenbank())
            {
                pg.Sql(Werte + @"
INSERT INTO uebersetzung.t_uebersetzungen (tabelle, spalte, ars, sprache_de, sprache_eng) VALUES
  ('metadaten.t_auswahlfelder','wert','Auswahlfeld','Stichprobe','grab sample');");
                string ordner = Kundenordner(pg);

                // The run must end with the language unchanged and an entry in the protocol file.
                Umstellen(ordner, "_eng", 1);

                Assert.Equal("_de", pg.Wert("SELECT aktuelle_sprache FROM uebersetzung.t_aktuelle_sprache"));
                // die Meldung verweist auf den letzten Eintrag der Protokolldatei im Arbeitsverzeichnis
                string protokoll = File.ReadAllText(Path.Combine(ordner, "MoRE_ÜbersetzungDaten.txt"));
                // The protocol must name the query "Triggerattribute" as returning no data.
                Assert.Contains("postgres-Abfrage 'Triggerattribute' liefert keine Daten zurück!", protokoll);
                Directory.Delete(Path.GetDirectoryName(ordner), true);
            }
        }
    }
}
