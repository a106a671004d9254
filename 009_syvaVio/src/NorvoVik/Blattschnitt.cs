using System;
using System.Data.SQLite;

namespace syvaVio.NorvoVik
{
    //****************************************************************************

    /// <summary>
    /// Berechnungen und Funktionen für den Blattschnitt in Baden-Württemberg
    /// </summary>
    public class Blattschnitt : IDisposable
    {
        //Infos zum Blattschnitt
        public class BlattschnittInfo
        {
            public string Blattnummer;
            public double Laenge;
            public double Hoehe;
            public double X_Mitte;
            public double Y_Mitte;
        }

        private SYVELIO.DBSQLite m_DBSQLite = new SYVELIO.DBSQLite();
        private bool m_SQLiteVerbunden = false;
        private string m_SQLitePfad = "";

        /// <summary>
        /// Status-Ausgabe bei Fehlern
        /// </summary>
        public string AusStatus { get; set; }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public Blattschnitt(string EinSQLitePfad)
        {
            m_SQLitePfad = EinSQLitePfad;
            // Only failures overwrite this; a later successful lookup leaves the previous error
            // text in place.
            AusStatus = "ok";
        }

        /// <summary>
        /// Blatt-Info für einen Blattschnitt-Blattnamen eintragen  z.B. 08026.XXX
        /// </summary>
        public bool GibBlattschnittInfo(string sENumEin, out BlattschnittInfo InfoAus)
        {
            // Assigned before any return, so callers always get an object; on failure its fields
            // keep their defaults (null, 0).
            InfoAus = new BlattschnittInfo();

            // Im Blattnamen nur den ENum verwenden 08026.XXX -> 8026
            int iENum = Convert.ToInt32(System.Text.RegularExpressions.Regex.Split(sENumEin, @"\.")[0]);

            // Connects on the first call only; on failure AusStatus holds the connection error.
            if (!InitSQLite()) return false;

            // iENum is an int, so only digits reach the SQL text, and leading zeros are gone:
            // "08026.XXX" gives 8026, matched as enum = 8026.
            string sSQL = string.Format(@"
SELECT
 Blattnummer,
 [Länge (m)] as Laenge,
 [Höhe (m)] as Hoehe,
 [Ostwert Blattmitte] as X_Mitte,
 [Nordwert Blattmitte] as Y_Mitte
FROM
 [Allgemeines > Blattschnitt > 1:500]


WHERE
 enum = {0}
", iENum);

            if(!m_DBSQLite.SQLAbfrage(sSQL))
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }

            //OK, Blattschnitt gefunden :-) ----------
            if (m_DBSQLite.Reader.Read())
            {
                // Only the first matching row is used; further rows with the same enum are
                // ignored.
                InfoAus.Blattnummer = m_DBSQLite.Reader["Blattnummer"].ToString();
                InfoAus.Laenge = Convert.ToDouble(m_DBSQLite.Reader["Laenge"]);
                InfoAus.Hoehe = Convert.ToDouble(m_DBSQLite.Reader["Hoehe"]);
                InfoAus.X_Mitte = Convert.ToDouble(m_DBSQLite.Reader["X_Mitte"]);
                InfoAus.Y_Mitte = Convert.ToDouble(m_DBSQLite.Reader["Y_Mitte"]);

                m_DBSQLite.Reader.Close();
            }
            //Blattschnitt nicht gefunden ----------------------
            else
            {
                AusStatus = string.Format("Blattschnitt mit ENum: {0} nicht gefunden!", iENum);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Zugriff auf SQLite-Datenbank herstellen und bei Erfolg m_SQLiteVerbunden auf true setzen
        /// </summary>
        private bool InitSQLite()
        {
            if(!m_SQLiteVerbunden)
            {
                //Datenbank verbinden
                string sSQLiteVerbindung = string.Format("Data Source={0};FailIfMissing=true;Read Only=True", m_SQLitePfad);

                // The caller reads the error text from AusStatus instead.
                m_DBSQLite.FehlerMeldungAusgeben = false;   //Fehlermeldung wird separat aus AusStatus ausgelesen
                if (!m_DBSQLite.Verbinden(sSQLiteVerbindung))
                {
                    AusStatus = m_DBSQLite.AusStatus;
                    return false;
                }
            }
            // Set only when Verbinden succeeded or the connection already existed, so later calls
            // skip connecting and a failed attempt is retried on the next call.
            m_SQLiteVerbunden = true;
            return true;
        }

        /// <summary>
        /// DB-Verbindungen schließen
        /// </summary>
        private void Schliessen()
        {
            try
            {
                if (m_DBSQLite != null)
                {
                    m_DBSQLite.Dispose();
                }

                System.GC.Collect();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Aufräumen zum Beenden
        /// </summary>
        public void Dispose()
        {
            Schliessen();
        }

        /// <summary>
        /// Aufräumen wenn diese Instanz verworfen wird
        /// </summary>
        ~Blattschnitt()
        {
            Dispose();
        }
        //----------------------------------------------------------------------------

    }
}
