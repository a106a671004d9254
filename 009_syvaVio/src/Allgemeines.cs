/*
 * Reads a customer prefix from a SQLite file: it opens the file read-only, takes the most frequent
 * dalsarex_sdfname in [_UDV:T_Sachdaten_Tabellen], and returns the text before its first
 * underscore. Any failure returns an empty string, with the reason in AusStatus.
 */
using System;
using System.Data.SQLite;
using System.Text.RegularExpressions;

namespace syvaVio {
public class Allgemeines : IDisposable {

    public string AusStatus { get; private set; }

    private SYVELIO.DBSQLite   m_DbCvUdv = new SYVELIO.DBSQLite();
    private bool _disposed;

    public Allgemeines () {
    }

    public string KundenKuerzelErmittel (string EinUdvPfad) {
        /// liefert das Kundenkürzel
        ///
        string mStrg;
        string mSQL;
        string[] mArr;

        // FailIfMissing=true makes a wrong path fail the connection instead of creating an empty
        // database file.
        mStrg = string.Format("Data Source={0};FailIfMissing=true;Read Only=True", EinUdvPfad);
        // Errors are not shown by the connection object; they are copied into AusStatus below
        // instead.
        m_DbCvUdv.FehlerMeldungAusgeben = false;
        if (m_DbCvUdv.Verbinden(mStrg) == false) {
            this.AusStatus = m_DbCvUdv.AusStatus;
            return "";
        }
        // Grouping by name and sorting by count descending puts the most frequent name in the
        // first row, which is the only row read.
        mSQL = @"SELECT dalsarex_sdfname, count(*)
FROM [_UDV:T_Sachdaten_Tabellen]
WHERE dalsarex_sdfname is not null
GROUP BY 1
ORDER BY 2 desc";
        if (m_DbCvUdv.SQLAbfrage(mSQL) == false) {
            this.AusStatus = m_DbCvUdv.AusStatus;
            return "";
        }
        if (m_DbCvUdv.Reader.Read()) {
            // Example: "ABC_Leitungen" splits into "ABC" and "Leitungen", so "ABC" is returned; a
            // name without an underscore is returned whole.
            mArr = Regex.Split(m_DbCvUdv.Reader["DALSAREX_SDFNAME"].ToString(), "_");
            m_DbCvUdv.Reader.Close();
        } else {
            this.AusStatus = "kann Kundenkürzel nicht ermitteln";
            return "";
        }
        return mArr[0];
    }

    /// <summary>
    /// The _disposed flag makes repeated calls do nothing, and the connection is released only on
    /// the explicit Dispose path.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
        if (!_disposed) {
            if (disposing) {
                m_DbCvUdv?.Dispose();
            }
            _disposed = true;
        }
    }

    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}

}
