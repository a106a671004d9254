// SYVELIO.Datenbankfunktionen.Tabellenklasse auf einer Access-Datenbank (OleDb-Ersatz auf SQLite).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using SYVELIO;
using Xunit;

namespace Tests.Basis
{
    /// <summary>
    /// Each instance of this class runs one test, so every test gets its own folder and its own
    /// database file.
    /// </summary>
    public class TabellenklasseTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID in the folder name keeps repeated or concurrent runs from sharing a
        /// database file.
        /// </summary>
        private readonly string m_Ordner = Path.Combine(Path.GetTempPath(), "tabellenklasse_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // Failures while deleting are swallowed, so a folder that is locked or was never
            // created does not fail the test run.
            try { Directory.Delete(m_Ordner, true); } catch { }
        }

        [Fact]
        public void FehlerhafterSQLGibtNullZurueck()
        {
            Directory.CreateDirectory(m_Ordner);
            string datei = Path.Combine(m_Ordner, "Daten.mdb");
            // The script creates T_ORTE with two rows, so the first read below must return exactly
            // 2 rows.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(datei,
                "CREATE TABLE T_ORTE (ID INTEGER, NAME TEXT);\nINSERT INTO T_ORTE VALUES (1, 'Nord');\nINSERT INTO T_ORTE VALUES (2, 'Süd');");
            var tabelle = new Datenbankfunktionen.Tabellenklasse("T_ORTE");

            using (var verbindung = new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + datei))
            {
                Assert.Equal(2, tabelle.dbLeseTabelle("SELECT * FROM T_ORTE", verbindung).Rows.Count);

                // Abfrage scheitert: Meldung und null, keine Ausnahme
                DataTable ergebnis = new DataTable();
                // The read runs inside the dialog helper, so its message box is recorded as text
                // instead of blocking. ergebnis starts as a non-null table, so the null assertion
                // proves that dbLeseTabelle itself returned null.
                List<string> meldungen = Tests.Berichte.Dialoge.Bedienen(() => ergebnis = tabelle.dbLeseTabelle("SELECT * FROM T_FEHLT", verbindung), null);
                Assert.Null(ergebnis);
                Assert.Contains("Fehler beim Einlesen der Daten", Assert.Single(meldungen));
            }
        }
    }
}
