// SYVELIO.Datenbankfunktionen.Allg.dbVerbindeMitMdb: Verbindung zu einer Access-Datenbank (OleDb-Ersatz auf SQLite).
using System;
using System.Collections.Generic;
using System.IO;
using SYVELIO;
using Xunit;

namespace Tests.Basis
{
    public class MdbVerbindungTests
    {
        [Fact]
        public void StilleVerbindungZeigtKeineMeldung()
        {
            // wie die Dokumentenverwaltung (still): die Datei fehlt, der Aufrufer bekommt die Ausnahme, ohne Meldungsfenster
            string datei = Path.Combine(Path.GetTempPath(), "fehlt_" + Guid.NewGuid().ToString("N") + ".mdb");
            Exception fehler = null;
            List<string> meldungen = Tests.Berichte.Dialoge.Bedienen(() =>
            {
                try { Datenbankfunktionen.Allg.dbVerbindeMitMdb(datei, "Admin", "", true); }
                catch (Exception ex) { fehler = ex; }
            }, null);
            Assert.NotNull(fehler);
            Assert.Empty(meldungen);
        }
    }
}
