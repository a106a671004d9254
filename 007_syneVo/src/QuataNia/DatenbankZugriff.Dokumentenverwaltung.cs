/*
 * Connects to the document store in one of two ways: by borrowing the alternative data source's
 * existing connection, which this object never closes, or by opening its own OleDb connection,
 * which Dispose closes.
 */
using System;
using syneVo;

namespace QuataNia
{
    /// <summary>
    /// Zugriff auf die Dokumentenverwaltung des Hauptfensters.
    /// </summary>
    internal partial class DatenbankZugriff
    {
        /// <summary>
        /// Auf der Dokumentenverwaltung des Hauptfensters.
        /// </summary>
        internal DatenbankZugriff(FormHaupt FormHaupt)
        {
            if (FormHaupt.m_fgDokuAlternativ)
            {
                m_Verbindung = FormHaupt.m_DBDokuAlternativ.Verbindung;
                // Only Oracle gets the colon prefix; every other alternative backend uses the at
                // sign and parameter names like @p0.
                m_Praefix = FormHaupt.m_DBMSDoku == DBMS.Oracle ? ":" : "@";
            }
            else
            {
                if (string.IsNullOrWhiteSpace(FormHaupt.m_DokuVwgMdb))
                    throw new InvalidOperationException("Es ist keine Dokumentenverwaltung eingetragen (DokuVwg > MdbPfad)!");
                m_Verbindung = new OleDbConnection(FormHaupt.m_DBDoku.VerbindungsString);
                m_Verbindung.Open();
                m_fgEigeneVerbindung = true;
                m_Praefix = "?";
            }
        }
    }
}
