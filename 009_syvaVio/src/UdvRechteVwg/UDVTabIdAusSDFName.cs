/*
 * Looks up the table ids of elements, given as parallel lists of SDF names and ENums, in one UNION
 * query over [_CyraRia:T_Elemente], then drops ids listed in Ein_Recht_TabellenAusblenden. Results
 * come back as two index-aligned lists, AusTabIds and AusSDFNamen. The connection stays open until
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Xml.XPath;
using SYVELIO;
using System.Text.RegularExpressions;

namespace syvaVio.UdvRechteVwg
{
    /// <summary>
    /// Lesen der TabId zu einem gegeben Objekt.  !!!!!ACHTUNG: IDisposable nur als Schutz gegen Nichtschließen des Objektes
    /// </summary>
    public class UDVTabIdAusSDFName : IDisposable
    {
        #region private Membervariablen

        private SYVELIO.DBSQLite m_DBSQLite = new SYVELIO.DBSQLite();
        #endregion private Membervariablen

        #region Klasse Properties

        /// <summary>
        /// kompletter Pfadname zur SQLite-Datei
        /// </summary>
        public string EinSQLitePfad { get; set; }

        /// <summary>
        /// Auszublendende TabellenIds
        /// </summary>
        public List<syvaVio.TabellenInfo> Ein_Recht_TabellenAusblenden { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public string AusStatus { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public List<string> AusTabIds { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public List<string> AusSDFNamen { get; set; }
        #endregion Klasse Properties

        #region Tabelle Read

        /// <summary>
        /// Eigenschaften mit hilfe der Indentifizier ENum oder SDFName
        /// </summary>
        /// <param name="SDFNamen">String-Liste</param>
        /// <param name="ENums">String-Liste</param>
        /// <returns>true bei Erfolg ansonsten false</returns>
        public bool Ausgeben(List<string> SDFNamen, List<string> ENums)
        {
            // The outputs are replaced on each call. Every failure returns before any row is read,
            // so on failure they stay empty.
            AusStatus = "ok";
            AusSDFNamen = new List<string>();
            AusTabIds = new List<string>();

            string sqlStr;

            #region SQLite-Verbindung aufbauen

            string strConnection = string.Format("Data Source={0};FailIfMissing=true;Read Only=True", EinSQLitePfad);
            m_DBSQLite.FehlerMeldungAusgeben = false;
            if (!m_DBSQLite.Verbinden(strConnection))
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }

            #endregion SQLite-Verbindung aufbauen

            #region abfragen der TabellenIds

            m_DBSQLite.FehlerMeldungAusgeben = false;

            StringBuilder sbUnion = new StringBuilder();
            // Runs over SDFNamen; ENums needs at least as many entries, and extra ones are
            // ignored. With empty lists the query text is only "ORDER BY 1", which is not a valid
            // statement.
            for (int i = 0; i < SDFNamen.Count; i++)
            {
                // Null names count as empty, and quotes are doubled for the '...' literal.
                string strSDFName = (SDFNamen[i] ?? "").Replace("'", "''");
                string strENum = ENums[i];
                // The ENum goes into the SQL unquoted, so it must be a plain decimal number with
                // an optional sign and surrounding spaces. " 42 " and "-3.5" pass; "4e2" or an
                // empty value ends the call with an error status.
                if (!Regex.IsMatch(strENum ?? "", @"^\s*-?\d+(\.\d+)?\s*$"))
                {
                    AusStatus = "ungültige ENum: " + strENum;
                    return false;
                }
                sqlStr = string.Format("SELECT\ndistinct TabId, SDFName\nFROM\n[_CyraRia:T_Elemente]\nWHERE\nSDFName = '{0}'\nAND ENum = {1}", strSDFName, strENum);
                if (sbUnion.Length != 0)
                    sbUnion.AppendLine("\n\nUNION\n\n");

                // UNION removes rows repeated across pairs, and the final ORDER BY 1 sorts the
                // combined result by TabId.
                sbUnion.Append(sqlStr);
            }

            sbUnion.Append("\nORDER BY 1");

            if (!m_DBSQLite.SQLAbfrage(sbUnion.ToString()))
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }

            while (m_DBSQLite.Reader.Read())
            {
                string TabId = m_DBSQLite.Reader[0].ToString();
                string SDFName = m_DBSQLite.Reader[1].ToString();
                // Hidden table ids are skipped for both lists, so the lists stay aligned. A null
                // hiding list keeps all ids.
                if (Ein_Recht_TabellenAusblenden == null || !Ein_Recht_TabellenAusblenden.Exists(item => item.Id == TabId))
                {
                    AusSDFNamen.Add(SDFName);
                    AusTabIds.Add(TabId);

                }
            }
            m_DBSQLite.Reader.Close();

            #endregion abfragen der TabellenIds




            return true;
        }

        #endregion Tabelle Read

        #region Schliessen

        /// <summary>
        /// alle offenen Datenbankverbindungen schließen
        /// </summary>
        private void Schliessen()
        {
            // Dispose errors are swallowed. This also runs from the finalizer.
            try
            {
                if (m_DBSQLite != null)
                {
                    m_DBSQLite.Dispose();
                }
            }
            catch (Exception)
            { }
        }

        #endregion Schliessen

        #region IDisposable-Implementierung

        /// <summary>
        /// 
        /// </summary>
        public void Dispose()
        {
            Schliessen();                   // eigenes Object freigeben
        }

        #endregion IDisposable-Implementierung

        #region Konstruktoren/Destruktoren


        /// <summary>
        /// Destruktor
        /// </summary>
        ~UDVTabIdAusSDFName()
        {
            Dispose();                  // eigenes Object freigeben
        }

        #endregion konstruktoren/Destruktoren
    }
}
