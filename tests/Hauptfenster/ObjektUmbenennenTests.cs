/*
 * Sets up a rename of one Leitung across three stores, declines the confirmation, and then checks
 * that nothing stayed locked. Each instance gets its own database user. The data source row passed
 * to Starten points at that user, and Dispose drops it again. The test fills that schema,
 * Parameter.mdb and cvDokuVwg.mdb. It starts the main window on a SQLite table whose single row
 * matches the Deskriptor row, and runs PrjKanal.ObjektUmbenennen with a prepared dialog answer.
 * Afterwards, separate connections must write to the same Deskriptor row and the same document
 * without waiting.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace Tests.Hauptfenster
{
    /// <summary>
    /// Kanal-Objekt umbenennen (PrjKanal.ObjektUmbenennen) auf einer Leitung des Hauptfensters: Grafik und Sachdaten im
    /// Oracle-Ersatz (eigener Benutzer, Datenquelle "&lt;Kürzel&gt;_RennoLix.NET"), Parameter.mdb und
    /// Dokumentenverwaltung\cvDokuVwg.mdb neben dem Ordner der Parameterdatenbank
    /// </summary>
    public class ObjektUmbenennenTests : Hauptfenster
    {
        /// <summary>
        /// Ten upper-case hex characters of a new GUID after the prefix give an 18-character user
        /// name unique to this instance. The connection string, the T_Daten_Quellen row and the
        /// drop in Dispose all use it.
        /// </summary>
        private readonly string _oracle = "T_KANAL_" + Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant();

        private string Verbindungsstring
        {
            get { return "Data Source=ORCL;User Id=" + _oracle + ";Password=kennwort"; }
        }

        /// <summary>
        /// Opens a fresh connection for each statement and runs it without an explicit transaction.
        /// </summary>
        private void Oracle(string sql)
        {
            using (var verbindung = new OracleConnection(Verbindungsstring))
            {
                verbindung.Open();
                using (var befehl = verbindung.CreateCommand())
                {
                    befehl.CommandText = sql;
                    befehl.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// The schema is dropped only after base.Dispose has run, and CASCADE removes the tables
        /// created in the test along with it.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            Oracle("DROP SCHEMA " + _oracle + " CASCADE");
        }

        [Fact]
        public void AbgelehnteUmbenennungLaesstNichtsOffen()
        {
            // Only T_Deskriptor gets a row: ENum 7 with Leitungsnummer L-1, the same pair as the
            // SQLite row in leitungen.
            foreach (string sql in new[] {
                "CREATE TABLE T_Master (enum_master NUMBER(10), auftragsnr VARCHAR2(20))",
                "CREATE TABLE T_Auftraege (auftragsnr VARCHAR2(20), gelesen_durch VARCHAR2(50))",
                "CREATE TABLE T_Deskriptor (ENum NUMBER(10), Name VARCHAR2(50), Wert VARCHAR2(50))",
                "CREATE TABLE T_Elemente (enum NUMBER(10), Typ VARCHAR2(10), par_t_02 VARCHAR2(50), par_t_05 VARCHAR2(50))",
                "CREATE TABLE T_Relation (enum_master NUMBER(10), enum_detail NUMBER(10))",
                "CREATE TABLE t_si_objekte_umbenenn_log (datum DATE, anwender VARCHAR2(50), ObjektTyp VARCHAR2(50), nummer_alt VARCHAR2(50), nummer_neu VARCHAR2(50), Protokoll VARCHAR2(4000))",
                "INSERT INTO T_Deskriptor (ENum, Name, Wert) VALUES (7, 'Leitungsnummer', 'L-1')" })
                Oracle(sql);
            // KENNUNG 'KK' matches the prefix of the data source name KK_RennoLix.NET below.
            // T_Kanal_Objekte_Umbenennen is created but stays empty.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(Path.Combine(Ordner, "Parameter.mdb"),
                "CREATE TABLE T_AllgemeinePara (Thema TEXT(50), ParameterName TEXT(50), ParameterWert TEXT(255));\n" +
                "INSERT INTO T_AllgemeinePara VALUES ('_KUNDE', 'KENNUNG', 'KK');\n" +
                "CREATE TABLE T_Kanal_Objekte_Umbenennen (ObjektTyp TEXT(50), Oracle_Tabelle TEXT(50), Oracle_Spalte TEXT(50), Bezeichnung TEXT(50), WhereKlauselOptional TEXT(255), Reihenfolge INTEGER);\n");
            // The document database sits in a Dokumentenverwaltung folder below Ordner. Its one
            // document carries the path [Leitung: L-1], which the final check expects to be
            // unchanged.
            string dokuVwg = Path.Combine(Ordner, "Dokumentenverwaltung", "cvDokuVwg.mdb");
            Directory.CreateDirectory(Path.GetDirectoryName(dokuVwg));
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(dokuVwg, SchemaSkript("cvDokuVwg.sql") +
                "INSERT INTO T_Dokumente (Bezeichnung, UDVBezeichnerPfad) VALUES ('Foto', '[Leitung: L-1]');\n");
            // The provider row holds ^Datenquelle, ^Anmeldename and ^Kennwort, and the data source
            // row supplies ORCL, the per-instance user and kennwort, the same values as
            // Verbindungsstring.
            Starten("INSERT INTO T_Daten_Provider (Name, Provider, VerbindungsString, DBMS) VALUES ('Ora', 'Oracle.ManagedDataAccess.Client', 'Data Source=^Datenquelle;User Id=^Anmeldename;Password=^Kennwort', 'Oracle');\n" +
                    "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle, Anmeldename, Kennwort) VALUES ('KK_RennoLix.NET', 'Ora', 'ORCL', '" + _oracle + "', 'kennwort');\n" +
                    "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) VALUES ('Leitungen', 'Leitungen', 'Leitung', 'OrteQuelle', 'leitungen', 'SELECT enum, nummer FROM leitungen', 'enum', 'nummer', FALSE, '');\n" +
                    Feld("Leitungen", "enum", "Int64", 1, "ENum") + Feld("Leitungen", "nummer", "String", 2, "Nummer") +
                    "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.02', 'Leitungen', 'Leitungen');\n",
                    "CREATE TABLE leitungen (enum INTEGER, nummer TEXT); INSERT INTO leitungen VALUES (7, 'L-1');", "Leitungen");
            // Edit mode is switched on and exactly row 0 (enum 7, L-1) is selected, so the rename
            // targets that Leitung.
            Klick("StatusEditModus");
            Form.m_DataGrid.ClearSelection();
            Form.m_DataGrid.Rows[0].Selected = true;

            // neue Nummer L-2; die Rückfrage nach allen Änderungen wird mit Nein beantwortet
            Bei<syneVo.FormPrjKanalUmbenennen>(f =>
            {
                Fenster.Steuerelemente(f).Single(c => c.Name == "tbNummerNeu").Text = "L-2";
                Schaltflaeche(f, "OK");
            });
            // Only the question containing "wirklich tun" is answered No; any other prompt gets
            // None.
            Antwort = text => text.Contains("wirklich tun") ? DialogResult.No : DialogResult.None;
            // Declining makes Ausfuehren return false, yet the message naming the new number has
            // already been shown.
            Assert.False(new PrjKanal.ObjektUmbenennen(Form).Ausfuehren("Leitung"));
            FehlerImDialog();
            Assert.Contains(Meldungen, m => m.Contains("neue Nummer: L-2"));

            // andere Anwender ändern dieselbe Leitung und dasselbe Dokument, ohne auf eine offene Transaktion zu warten
            Oracle("SET lock_timeout = '2s'; UPDATE T_Deskriptor SET Wert = Wert WHERE ENum = 7");
            // With Default Timeout=1, a lock still held on the file fails this update after about
            // a second instead of hanging. The document must be updatable and keep its old path.
            using (var verbindung = new SQLiteConnection("Data Source=" + dokuVwg + ";Default Timeout=1"))
            {
                verbindung.Open();
                using (var befehl = new SQLiteCommand("UPDATE T_Dokumente SET Bemerkung = 'geprüft'", verbindung))
                    Assert.Equal(1, befehl.ExecuteNonQuery());
                using (var befehl = new SQLiteCommand("SELECT UDVBezeichnerPfad FROM T_Dokumente", verbindung))
                    Assert.Equal("[Leitung: L-1]", befehl.ExecuteScalar());
            }
        }
    }
}
