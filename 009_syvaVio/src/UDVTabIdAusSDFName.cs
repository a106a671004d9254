/*
 * For each SDF name and the ENum at the same position, looks up the distinct TabIds in
 * [_CyraRia:T_Elemente]. All lookups run as one UNION query sorted by TabId. Only rows whose TabId
 * matches EinUDVTabIdMusterRecht are kept, and they fill AusTabIds and AusSDFNamen as parallel
 * lists.
 */
using System;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;

namespace syvaVio {
public class UDVTabIdAusSDFName : IDisposable {
    SYVELIO.DBSQLite m_DBSQLite = new SYVELIO.DBSQLite();

    public string EinSQLitePfad {get; set;}
    public string EinUDVTabIdMusterRecht {get; set;}
    public string AusStatus {get; set;}
    public List <string> AusTabIds {get; set;}
    public List <string> AusSDFNamen {get; set;}

    public bool Ausgeben (List <string> SDFNamen, List <string> ENums) {
        // Outputs are reset on each call, so they never hold results from an earlier call.
        AusStatus = "ok";
        AusSDFNamen = new List<string>();
        AusTabIds = new List<string>();
        string mStrg;
        mStrg = string.Format ("Data Source={0};FailIfMissing=true;Read Only=True", EinSQLitePfad);
        m_DBSQLite.FehlerMeldungAusgeben = false;
        if (m_DBSQLite.Verbinden(mStrg) == false) {
            this.AusStatus = m_DBSQLite.AusStatus;
            return false;
        }
        m_DBSQLite.FehlerMeldungAusgeben = false;
        StringBuilder sb = new StringBuilder();
        string mSQL;
        for (int k = 0; k < SDFNamen.Count; k++) {
            // Doubling single quotes keeps the name inside its SQL string literal, and null
            // becomes an empty name.
            string mSdfNameStrg = (SDFNamen[k] ?? "").Replace("'", "''");
            string mENumStrg = ENums[k] ?? "";
            // Only an optionally signed integer or decimal, with surrounding spaces, is used as
            // is. Anything else becomes NULL, and "ENum = NULL" matches no rows, e.g. "12" is kept
            // and "12a" is not.
            if (Regex.IsMatch(mENumStrg, @"^\s*-?\d+(\.\d+)?\s*$") == false) {
                mENumStrg = "NULL";
            }
            mSQL = string.Format(@"SELECT
distinct TabId, SDFName
FROM
[_CyraRia:T_Elemente]
WHERE
SDFName = '{0}'
AND ENum = {1}", mSdfNameStrg, mENumStrg);
            if (sb.Length != 0) {
                // UNION also removes duplicate TabId/SDFName pairs between the blocks.
                sb.AppendLine("\n\nUNION\n\n");
            }
            sb.Append(mSQL);
        }
        sb.Append("\nORDER BY 1");
        if (m_DBSQLite.SQLAbfrage(sb.ToString()) == false) {
            this.AusStatus = m_DBSQLite.AusStatus;
            return false;
        }
        while(m_DBSQLite.Reader.Read()) {
            string mTabId = m_DBSQLite.Reader[0].ToString();
            string mSDFName = m_DBSQLite.Reader[1].ToString();
            // The pattern is matched case-insensitively anywhere in the TabId, not against the
            // whole value.
            if (Regex.IsMatch(mTabId, EinUDVTabIdMusterRecht, RegexOptions.IgnoreCase) == true) {
                AusSDFNamen.Add(mSDFName);
                AusTabIds.Add(mTabId);
            }
        }
        m_DBSQLite.Reader.Close();
        return true;
    }

    private void Schliessen() {
        try {
            if (m_DBSQLite != null) {
                m_DBSQLite.Dispose();
            }
        } catch (Exception) {
        }
    }

    public void Dispose () {
        Schliessen();
    }

    ~UDVTabIdAusSDFName () {
        Dispose();
    }

}

}
