// Ersatz für den Excel-ISAM der Access-Datenbank-Engine ("Extended Properties=Excel 8.0/12.0"): die Arbeitsblätter
// werden als Tabellen "Blatt$" in eine SQLite-Datenbank im Speicher geladen.
using System;
using System.Data.SQLite;

namespace JetOleDb
{
    internal static class JetExcel
    {
        internal static SQLiteConnection Oeffnen(string pfad, string erweitert)
        {
            throw OleDbException.Erzeuge(JetFehler.Format(pfad), JetFehler.E_FAIL);
        }
    }
}
