// Störstellenbericht (PrjObviro.StoerstellenPDFErzeugung): Parameter-Datenbank und Dokumentenverwaltung als .mdb,
// Sachdaten in der Datenquelle, die der Parameter "Störstellenbeseitigung > PDF > Datenquelle" nennt (SQLite-Datei).
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Xunit;

namespace Tests.PrjObviro
{
    /// <summary>
    /// Each test instance works in its own temporary folder with a Dokumente subfolder, which
    /// Dispose removes.
    /// </summary>
    public class StoerstellenBerichtTests : IDisposable
    {
        private readonly string _ordner = Path.Combine(Path.GetTempPath(), "syneVoStoerstellen_" + Guid.NewGuid().ToString("N"));

        public StoerstellenBerichtTests()
        {
            Directory.CreateDirectory(Path.Combine(_ordner, "Dokumente"));
        }

        public void Dispose()
        {
            // Deletion is recursive. An IOException, for example from a file that is still open,
            // is swallowed so it cannot fail the test.
            try { Directory.Delete(_ordner, true); } catch (IOException) { }
        }

        [Fact]
        public void InitVerbindetDieDatenquelleAusDemParameter()
        {
            // The SQLite file gets the table that the query after Init reads. That query can only
            // succeed on this file.
            string sachdaten = Path.Combine(_ordner, "sachdaten.db3");
            using (var verbindung = new SQLiteConnection("Data Source=" + sachdaten))
            {
                verbindung.Open();
                using (var befehl = new SQLiteCommand("CREATE TABLE T_STOERSTELLEN (NUMMER TEXT)", verbindung))
                    befehl.ExecuteNonQuery();
            }

            string doku = Path.Combine(_ordner, "dokuvwg.mdb");
            // Creates the document management .mdb with its T_Dokumente table. Its path is stored
            // below under 'DokuVwg > MdbPfad'.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(doku, "CREATE TABLE T_Dokumente (DokuId COUNTER PRIMARY KEY, DateiName TEXT(255));\n");
            string vorlage = Path.Combine(_ordner, "Vorlage.docx");
            // Only the template file itself is set up, with empty content.
            File.WriteAllText(vorlage, "");

            // Die Datenquelle heißt beim Kunden anders als die Vorgabe "Obviro_Sachinfo.NET"
            string parameter = Path.Combine(_ordner, "syneVo.mdb");
            // The data source is registered under the name 'Sachinfo' with provider SQLite. The
            // Datenquelle parameter refers to it by that name.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(parameter, global::Tests.Hauptfenster.Hauptfenster.SchemaSkript() +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Sachinfo', 'SQLite', '" + sachdaten + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', '" + doku + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > OrdnerDokumente', '" + Path.Combine(_ordner, "Dokumente") + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Störstellenbeseitigung > PDF > Vorlage', '" + vorlage + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Störstellenbeseitigung > PDF > Datenquelle', 'Sachinfo');\n");

            // The form is created without running its constructor, so m_MDBParaPfad is the only
            // field set.
            var form = (syneVo.FormHaupt)FormatterServices.GetUninitializedObject(typeof(syneVo.FormHaupt));
            form.m_MDBParaPfad = parameter;
            var pdf = new global::PrjObviro.StoerstellenPDFErzeugung(form, new List<string>());
            Type typ = typeof(global::PrjObviro.StoerstellenPDFErzeugung);
            try
            {
                // Init is non-public and is called via reflection. It must return true for the
                // parameters above.
                Assert.True((bool)typ.GetMethod("Init", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pdf, null));
                // The non-public field m_DB holds the connection Init opened. The query on
                // T_STOERSTELLEN shows it points at the SQLite file.
                var db = (syneVo.DBFactory)typ.GetField("m_DB", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pdf);
                Assert.True(db.SQLAbfrage("SELECT NUMMER FROM T_STOERSTELLEN"));
                // The reader is closed before the connection is closed.
                db.Reader.Close();
                db.Schliessen();
            }
            finally
            {
                // This runs in finally, so the connections are closed even when an assertion above
                // fails.
                typ.GetMethod("VerbindungenSchliessen", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pdf, null);
            }
        }
    }
}
