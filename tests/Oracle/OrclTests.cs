// Tests des Oracle-Ersatzes (stubs/Oracle) über SYVELIO.Datenbankfunktionen.Orcl, wie das Programm ihn nutzt, gegen
// den lokalen PostgreSQL-Server (build/pg-start.sh; PGHOST/PGPORT/PGUSER). Jeder Test arbeitet in einem eigenen
// Oracle-Benutzer (= PostgreSQL-Schema), das er am Ende wieder löscht.
using System;
using System.Collections.Generic;
using System.Linq;
using Oracle.ManagedDataAccess.Client;
using SYVELIO;
using Xunit;

namespace Tests.Oracle
{
    public class OrclTests : IDisposable
    {
        /// <summary>
        /// Guid format "N" gives 32 hex digits without hyphens, so the user name is "T_ORCL_" plus
        /// the first 10 of them in upper case, 17 characters in all, and a new one for each test
        /// instance.
        /// </summary>
        private readonly string _benutzer = "T_ORCL_" + Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant();

        private string Verbindungsstring
        {
            get { return "Data Source=ORCL;User Id=" + _benutzer + ";Password=kennwort"; }
        }

        /// <summary>
        /// Each test that calls this gets a fresh table in its own schema. It fails at once if the
        /// connection could not be opened, and the joined messages from Meldungsliste become the
        /// assertion text.
        /// </summary>
        private Datenbankfunktionen.Orcl NeueOrcl()
        {
            Datenbankfunktionen.Orcl orcl = new Datenbankfunktionen.Orcl(Verbindungsstring) { StilleAbfrage = true };
            Assert.True(orcl.Status, string.Join("\n", orcl.Meldungsliste.Select(e => e.Meldung_Text)));
            Assert.True(orcl.ScriptAusführen(
                "CREATE TABLE T_EMAIL_CLIENT (ID NUMBER(10) PRIMARY KEY, NAME VARCHAR2(50 CHAR), POSTFACH VARCHAR2(100 BYTE), ANGELEGT DATE DEFAULT SYSDATE)"));
            return orcl;
        }

        /// <summary>
        /// xUnit calls this after each test. CASCADE removes the schema together with everything
        /// the test created in it, both tables and the procedure from
        /// MVsAktualisierenRuftProzedurAuf.
        /// </summary>
        public void Dispose()
        {
            using (OracleConnection c = new OracleConnection(Verbindungsstring))
            {
                c.Open();
                OracleCommand cmd = c.CreateCommand();
                cmd.CommandText = "DROP SCHEMA " + _benutzer + " CASCADE";
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Checks NVL, DECODE, TO_CHAR on dates, SYSDATE arithmetic, ROWNUM and a schema-qualified
        /// table name in a single query.
        /// </summary>
        [Fact]
        public void AbfrageMitOracleFormen()
        {
            Datenbankfunktionen.Orcl orcl = NeueOrcl();
            Assert.True(orcl.ScriptAusführen("INSERT INTO T_EMAIL_CLIENT (ID, NAME) VALUES (1, 'Eingang')"));
            // Written with the schema prefix, unlike the row above, so both forms must reach the
            // same table for the two keys below to show up.
            Assert.True(orcl.ScriptAusführen("INSERT INTO " + _benutzer + ".T_EMAIL_CLIENT (ID, NAME, POSTFACH) VALUES (2, 'Ausgang', 'aus@example.org')"));

            // ANGELEGT falls back to its SYSDATE default, so both rows satisfy ANGELEGT > SYSDATE
            // - 1. The last argument names the column whose value becomes the outer dictionary
            // key.
            bool ok = orcl.Abfrage("Clients",
                "SELECT ID AS SCHLUESSEL, NVL(POSTFACH, '-') AS WERT, DECODE(NAME, 'Eingang', 'E', 'A') AS ART, " +
                "TO_CHAR(ANGELEGT, 'DD.MM.YYYY') AS TAG FROM " + _benutzer + ".T_EMAIL_CLIENT " +
                "WHERE ANGELEGT > SYSDATE - 1 AND ROWNUM <= 10", "SCHLUESSEL");

            Assert.True(ok, string.Join("\n", orcl.Meldungsliste.Select(e => e.Meldung_Text)));
            Dictionary<string, Dictionary<string, string>> zeilen = orcl.AbfragenDict["Clients"];
            // Keys are strings, and they are sorted so the check does not depend on the order the
            // server returns rows in.
            Assert.Equal(new[] { "1", "2" }, zeilen.Keys.OrderBy(k => k));
            // Row 1 was inserted without POSTFACH, so NVL replaces the NULL with "-". Row 2 keeps
            // its address.
            Assert.Equal("-", zeilen["1"]["WERT"]);
            Assert.Equal("aus@example.org", zeilen["2"]["WERT"]);
            // DECODE maps 'Eingang' to 'E' and every other name to the default 'A'.
            Assert.Equal("E", zeilen["1"]["ART"]);
            Assert.Equal("A", zeilen["2"]["ART"]);
            Assert.Matches(@"^\d\d\.\d\d\.\d{4}$", zeilen["1"]["TAG"]);
        }

        [Fact]
        public void EinfuegenMitParametern()
        {
            Datenbankfunktionen.Orcl orcl = NeueOrcl();
            // Uses the open connection of Orcl directly, so the insert runs outside the Orcl
            // helper methods.
            OracleCommand cmd = orcl.connOra.CreateCommand();
            // The parameters are added in a different order than the placeholders appear in the
            // SQL, starting with :angelegt. The test therefore depends on binding by name, not by
            // position.
            cmd.BindByName = true;
            cmd.CommandText = "INSERT INTO T_EMAIL_CLIENT (ID, NAME, POSTFACH, ANGELEGT) VALUES (:id, :name, :postfach, :angelegt)";
            cmd.Parameters.Add(":angelegt", OracleDbType.Date).Value = new DateTime(2026, 3, 1, 8, 30, 0);
            cmd.Parameters.Add(":id", OracleDbType.Int32).Value = 7;
            // Umlauts and single quotes go through the parameter unescaped and must come back
            // unchanged.
            cmd.Parameters.Add(":name", OracleDbType.Varchar2).Value = "Zählerwechsel 'Süd'";
            // Oracle speichert einen leeren Text als NULL
            cmd.Parameters.Add(":postfach", OracleDbType.Varchar2).Value = "";

            Assert.Equal(1, cmd.ExecuteNonQuery());

            Assert.True(orcl.Abfrage("Neu",
                "SELECT ID AS SCHLUESSEL, NAME, TO_CHAR(ANGELEGT, 'DD.MM.YYYY HH24:MI') AS ANGELEGT, NVL(POSTFACH, 'leer') AS POSTFACH FROM T_EMAIL_CLIENT",
                "SCHLUESSEL"));
            Dictionary<string, string> zeile = orcl.AbfragenDict["Neu"]["7"];
            Assert.Equal("Zählerwechsel 'Süd'", zeile["NAME"]);
            // The HH24:MI format shows that the time of day survived the insert along with the
            // date.
            Assert.Equal("01.03.2026 08:30", zeile["ANGELEGT"]);
            Assert.Equal("leer", zeile["POSTFACH"]);
        }

        [Fact]
        public void TransaktionWirdBeiFehlerZurueckgenommen()
        {
            Datenbankfunktionen.Orcl orcl = NeueOrcl();

            // The second statement refers to a table that does not exist. The insert of ID 1
            // before it must therefore be rolled back together with it.
            bool ok = orcl.ScripteAusführen(new List<string>
            {
                "INSERT INTO T_EMAIL_CLIENT (ID, NAME) VALUES (1, 'Eingang')",
                "INSERT INTO T_EMAIL_FEHLT (ID) VALUES (1)"
            });

            // So meldet Orcl den Fehler: Rollback und die Meldung des Servers mit der Oracle-Fehlernummer
            Assert.False(ok);
            List<string> meldungen = orcl.Meldungsliste.Select(e => e.Meldung_Text).ToList();
            Assert.Contains(meldungen, m => m.StartsWith("Ausführung eines Oracle-Scripts gescheitert!"));
            Assert.Contains(meldungen, m => m.StartsWith("ORA-00942:"));

            Assert.True(orcl.ScripteAusführen(new List<string>
            {
                "INSERT INTO T_EMAIL_CLIENT (ID, NAME) VALUES (2, 'Ausgang')",
                "UPDATE T_EMAIL_CLIENT SET POSTFACH = NAME || '@example.org' WHERE ID = 2"
            }));
            Assert.True(orcl.Abfrage("Alle", "SELECT ID AS SCHLUESSEL, POSTFACH FROM T_EMAIL_CLIENT", "SCHLUESSEL"));
            // Only key "2" is present, which proves the insert of ID 1 from the failed batch did
            // not persist.
            Assert.Equal(new[] { "2" }, orcl.AbfragenDict["Alle"].Keys);
            Assert.Equal("Ausgang@example.org", orcl.AbfragenDict["Alle"]["2"]["POSTFACH"]);
        }

        [Fact]
        public void DBFactoryMitOracleProvider()
        {
            // The using block disposes the factory at the end. With FehlerMeldungAusgeben false,
            // errors are only reported through the return value and AusStatus.
            using (DBFactory db = new DBFactory { FehlerMeldungAusgeben = false })
            {
                // The provider is chosen by its invariant name, and AusStatus supplies the
                // assertion text if connecting fails.
                Assert.True(db.Verbinden("Oracle.ManagedDataAccess.Client", Verbindungsstring), db.AusStatus);
                Assert.True(db.SQLAktion("CREATE TABLE T_AUFTRAG (ID NUMBER(10), TEXT VARCHAR2(20))"));
                // ORA-00955 zählt als "Tabelle vorhanden" und wird übergangen, ORA-00942 wird gemeldet
                Assert.True(db.SQLAktion("CREATE TABLE T_AUFTRAG (ID NUMBER(10), TEXT VARCHAR2(20))", FehlerArten.TabelleVorhanden));
                Assert.False(db.SQLAktion("INSERT INTO T_AUFTRAG_FEHLT (ID) VALUES (1)"));
                // AusStatus carries the server message, including its error number, behind a fixed
                // prefix.
                Assert.StartsWith("Fehler bei SQL-Aktion: ORA-00942:", db.AusStatus);

                // The first transaction is aborted and the second committed, so only the row with
                // ID 2 may remain.
                Assert.True(db.TransaktionBeginnen());
                Assert.True(db.SQLAktion("INSERT INTO T_AUFTRAG (ID, TEXT) SELECT 1, 'verworfen' FROM DUAL"));
                Assert.True(db.TransaktionAbbrechen());
                Assert.True(db.TransaktionBeginnen());
                Assert.True(db.SQLAktion("INSERT INTO T_AUFTRAG (ID, TEXT) SELECT 2, 'behalten' FROM DUAL"));
                Assert.True(db.TransaktionBeenden());

                Assert.True(db.SQLAbfrage("SELECT ID, TEXT FROM T_AUFTRAG"));
                Assert.True(db.Reader.Read());
                // NUMBER(10) comes back as a boxed decimal. Equality with the literal 2m holds
                // only for that type, not for int.
                Assert.Equal(2m, db.Reader["ID"]);
                Assert.Equal("behalten", db.Reader["TEXT"]);
                // A second Read must fail, because the aborted insert left no row behind.
                Assert.False(db.Reader.Read());
            }
        }

        [Fact]
        public void DistinctNachAusdruckDerAuswahlGeordnet()
        {
            Datenbankfunktionen.Orcl orcl = NeueOrcl();
            // The names give the distinct values "10" and "9" from three rows.
            Assert.True(orcl.ScripteAusführen(new List<string>
            {
                "INSERT INTO T_EMAIL_CLIENT (ID, NAME) VALUES (1, 'Fach 10')",
                "INSERT INTO T_EMAIL_CLIENT (ID, NAME) VALUES (2, 'Fach 9')",
                "INSERT INTO T_EMAIL_CLIENT (ID, NAME) VALUES (3, 'Fach 10')"
            }));

            // Oracle ordnet eine DISTINCT-Abfrage auch nach einem Ausdruck, der aus einem Ausdruck der Auswahl gebildet ist
            OracleCommand cmd = orcl.connOra.CreateCommand();
            // Ordered as text the result would be "10" before "9"; TO_NUMBER orders them
            // numerically as 9, 10.
            cmd.CommandText = @"SELECT DISTINCT REGEXP_SUBSTR(NAME, '\d+') AS FACH FROM T_EMAIL_CLIENT ORDER BY TO_NUMBER(REGEXP_SUBSTR(NAME, '\d+'))";
            List<string> faecher = new List<string>();
            using (OracleDataReader r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    faecher.Add(r.GetString(0));
                }
            }
            Assert.Equal(new[] { "9", "10" }, faecher);
        }

        /// <summary>Einzelwert und Referenzfeld fragen unter festem Namen ab: ein zweiter Aufruf liefert seinen eigenen Wert.</summary>
        [Fact]
        public void EinzelwertUndReferenzfeldZweimal()
        {
            Datenbankfunktionen.Orcl orcl = NeueOrcl();
            Assert.True(orcl.ScripteAusführen(new List<string>
            {
                "INSERT INTO T_EMAIL_CLIENT (ID, NAME) VALUES (1, 'Eingang')",
                "INSERT INTO T_EMAIL_CLIENT (ID, NAME) VALUES (2, 'Ausgang')"
            }));

            Datenbankfunktionen.OracleFeld feld = new Datenbankfunktionen.OracleFeld("NAME", false, orcl);
            // No row has ID 3, so the result is the empty string rather than an exception.
            Assert.Equal("", feld.dbHoleGenau1FeldwertAusOracle("SELECT NAME FROM T_EMAIL_CLIENT WHERE ID = 3"));
            Assert.Equal("Eingang", feld.dbHoleGenau1FeldwertAusOracle("SELECT NAME FROM T_EMAIL_CLIENT WHERE ID = 1"));
            Assert.Equal("Ausgang", feld.dbHoleGenau1FeldwertAusOracle("SELECT NAME FROM T_EMAIL_CLIENT WHERE ID = 2"));

            // The query maps SCHLUESSEL to WERT, so key "1" resolves to 'Eingang' and key "2" to
            // 'Ausgang'.
            string refSql = "SELECT ID AS SCHLUESSEL, NAME AS WERT FROM T_EMAIL_CLIENT";
            Assert.Equal("Eingang", orcl.dbLöseReferenzFeldAuf("Clients", refSql, "ART", "1", orcl, null, null));
            Assert.Equal("Ausgang", orcl.dbLöseReferenzFeldAuf("Clients", refSql, "ART", "2", orcl, null, null));
        }

        /// <summary>Zugangsdaten des Mailausgangs beim Kunden aus T_EMAIL_CLIENT: der SMTP-Client meldet sich über SSL an.</summary>
        [Fact]
        public void MailausgangBeimKundenMitSsl()
        {
            // NeueOrcl is not used here, because this test needs a T_EMAIL_CLIENT with different
            // columns.
            Datenbankfunktionen.Orcl orcl = new Datenbankfunktionen.Orcl(Verbindungsstring) { StilleAbfrage = true };
            Assert.True(orcl.ScripteAusführen(new List<string>
            {
                "CREATE TABLE T_EMAIL_CLIENT (EINAUS VARCHAR2(3), ORT VARCHAR2(20), HOST VARCHAR2(50), PORT NUMBER(5), ANMELDENAME VARCHAR2(50), " +
                "PWD VARCHAR2(50), EIN_PROTOKOLL VARCHAR2(10), ABSENDER VARCHAR2(50), TATS_VERSCHICKEN VARCHAR2(4), TESTMODUS VARCHAR2(4))",
                "INSERT INTO T_EMAIL_CLIENT VALUES ('AUS', 'Kunde', 'smtp.example.org', 587, 'versand', 'kennwort', NULL, 'versand@example.org', 'JA', 'NEIN')"
            }));

            // The row with EINAUS 'AUS' holds the outgoing host, port 587, login and sender
            // address, while EIN_PROTOKOLL stays NULL.
            E_Mail.VersandClientDaten versand = new E_Mail.VersandClientDaten(null, orcl, _benutzer);

            // The status flag of the data object must be set before its SmtpClient is inspected.
            Assert.True(versand.status);
            Assert.Equal("smtp.example.org", versand.SmtpClient.Host);
            Assert.True(versand.SmtpClient.EnableSsl);
        }

        [Fact]
        public void MVsAktualisierenRuftProzedurAuf()
        {
            Datenbankfunktionen.Orcl orcl = NeueOrcl();
            // Die Prozedur auf dem Server (hier als PostgreSQL-Prozedur mit denselben Parametern)
            Assert.True(orcl.ScriptAusführen(
                "CREATE PROCEDURE P_MVS_AKTUALISIEREN(stringliste varchar, OUT message varchar, OUT fehler varchar) LANGUAGE plpgsql AS " +
                "$$ BEGIN message := 'aktualisiert: ' || stringliste; END $$"));

            string meldungen;
            // The list is passed as one comma-separated string. The procedure's message output
            // comes back through the out parameter.
            bool ok = orcl.MVs_aktualisieren("MV_A,MV_B", "P_MVS_AKTUALISIEREN", out meldungen);

            Assert.True(ok);
            // The procedure never sets its fehler output, and the call still reports success.
            Assert.Equal("aktualisiert: MV_A,MV_B", meldungen);
        }
    }
}
