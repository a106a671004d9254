/*
 * Provides two static helpers for a mobile maintenance tool, both of which locate it from a path
 * that contains a "SylaTo" directory. ObjektWaehlen writes a one-line navigation file naming a
 * feature file and an ENum. HaltungWartungenEintragen finds pipes linked to the given ENums in the
 * project's mobile database and adds today's maintenance record for each one not yet recorded
 * today. Each insert is also logged in a protocol table. Both return "ok" text on success and an
 * error message otherwise, and do not throw.
 */
using SYVELIO;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace syvaVio
{
    public class UdvMobil
    {

        /// <summary>
        /// Returns "ok" or an error message; it does not throw when the file cannot be written.
        /// </summary>
        public static string ObjektWaehlen( string cvAuskunftPfadEin, string SDFNameEin, string ENumEin )
        {

            // bei Aktionen ist die enum mit Punkt erweitert ...
            ENumEin = Regex.Split( ENumEin, @"\." )[0];

            Match mtStamm;

            // The greedy match takes the path up to the last "SylaTo", case-sensitive. For
            // example, @"D:\SylaTo\Projekte\A" gives @"D:\SylaTo".
            mtStamm = Regex.Match( cvAuskunftPfadEin, "^.+SylaTo" );
            if ( !mtStamm.Success ) { return string.Format( "kann Stammverzeichnis 'SylaTo' nicht aus '{0}' ermitteln", cvAuskunftPfadEin ); }

            // immer zur Zalvaren-Installation navigieren ...
            string hilfeDatei = @"\cvUdv\bin";
            // The file is always placed in the bin directory under the root, whichever project the
            // given path points to.
            string cvUdvMobilNavigationTxtfile = Path.Combine( mtStamm.Value + hilfeDatei, "cvUdvMobil_Navigation.txt" );

            try
            {
                // Passing false overwrites the file, so it only ever holds the latest selection,
                // as "SDFName;ENum".
                using ( var sw = new StreamWriter( cvUdvMobilNavigationTxtfile, false, Encoding.Default ) )
                {
                    sw.WriteLine( "{0};{1}", SDFNameEin, ENumEin );
                }
            }
            catch ( Exception ex )
            {
                return string.Format( "kann nicht in '{0}' schreiben!\n\n{1}", cvUdvMobilNavigationTxtfile, ex.Message );
            }

            return "ok";

        }

        /// <summary>
        /// Takes a comma-separated list of ENums, returns a count message or an error text, and
        /// writes directly to the project's mobile database.
        /// </summary>
        public static string HaltungWartungenEintragen( string cvAuskunftProjektPfadEin, string ENumListeEin )
        {

            Match mtStamm = Regex.Match( cvAuskunftProjektPfadEin, "^.+SylaTo" );
            if ( !mtStamm.Success ) { return string.Format( "kann Stammverzeichnis 'SylaTo' nicht aus '{0}' ermitteln", cvAuskunftProjektPfadEin ); }
            string strTeilpfad = mtStamm.Value;

            // The project name is the last backslash segment; a path ending in a backslash yields
            // an empty name.
            string strProjektName = Regex.Split( cvAuskunftProjektPfadEin, @"\\" ).Last();

            string strMobilDBPfad = strTeilpfad + @"\cvUDV\" + strProjektName + @"\cvUdv_Mobil.db3";

            string strVerbindung = string.Format( "Data Source={0};FailIfMissing=true",
                strMobilDBPfad );

            var DBSQLiteMobil = new DBSQLite();
            DBSQLiteMobil.FehlerMeldungAusgeben = false;

            if ( !DBSQLiteMobil.Verbinden( strVerbindung ) ) { return DBSQLiteMobil.AusStatus; }

            // ENums ohne Punkt-Erweiterung sammeln
            string ENumSQLStrListe = "";
            // Example: "12.3, 45,abc" yields "12,45". Dot suffixes are cut off and anything that
            // is not purely digits is skipped.
            foreach ( string Einum in Regex.Split( ENumListeEin, "," ) )
            {
                string[] strFelder = Regex.Split( Einum, @"\." );
                string strENum = strFelder[ 0 ].Trim();
                if ( !Regex.IsMatch( strENum, @"^\d+$" ) ) { continue; }
                if ( ENumSQLStrListe != "" ) { ENumSQLStrListe += ","; }
                ENumSQLStrListe += strENum;
            }

            // Today's date is formatted as yyyy-MM-dd, independent of the current culture.
            // Pipes that already have a record dated today are left out.
            string strSQL = string.Format( @"SELECT DISTINCT h.HALT_NUM, w2.WART_ART 
FROM [Kanal > Haltungen] h 
 JOIN [OBVIRO_KANAL:T_PROKIS_W2] w2 
  ON w2.Halt_Num = h.Halt_Num 
WHERE ( ENum_Achse in ( {0} ) OR ENum_Flaeche in ( {0} ) ) 
AND h.Halt_Num NOT IN 
(  
  SELECT HALT_NUM  
  FROM [OBVIRO_KANAL:T_KAN_HALT_WART]  
  WHERE substr(WART_DAT, 1, 10 ) = '{1}' 
)", ENumSQLStrListe, DateTime.Now.ToString( "yyyy-MM-dd", CultureInfo.InvariantCulture ) );

            if ( !DBSQLiteMobil.SQLAbfrage( strSQL ) ) return DBSQLiteMobil.AusStatus;

            // A pipe may appear with several maintenance kinds; only the first one read is kept
            // for each pipe.
            Dictionary<string, string> HaltNR__WartArt = new Dictionary<string, string>();

            while ( DBSQLiteMobil.Reader.Read() )
            {

                string strHaltNr = DBSQLiteMobil.Reader[ 0 ].ToString();
                string strWartArt = DBSQLiteMobil.Reader[ 1 ].ToString();
                if ( !HaltNR__WartArt.ContainsKey( strHaltNr ) ) { HaltNR__WartArt[ strHaltNr ] = strWartArt; }

            }

            DBSQLiteMobil.Reader.Close();

            int iWarte = 0;
            foreach ( var kvpHAltWart in HaltNR__WartArt )
            {

                // Quotes are doubled in the values placed in the SQL text. The GUID is new for
                // each pipe, and the date is the same invariant date used for the exclusion in the
                // query.
                strSQL = string.Format( @"INSERT INTO ""OBVIRO_KANAL:T_KAN_HALT_WART"" 
(ID_GUID, WART_DAT, HALT_NUM, WART_ART, FIRMA ) 
VALUES( '{0}', date( '{1}', 'localtime' ), '{2}', '{3}', '{4}' ) 
", Guid.NewGuid().ToString(), DateTime.Now.ToString( "yyyy-MM-dd", CultureInfo.InvariantCulture ),
kvpHAltWart.Key.Replace( "'", "''" ), kvpHAltWart.Value.Replace( "'", "''" ), "Musterfirma" );

                if ( !DBSQLiteMobil.SQLAktion( strSQL ) ) { return DBSQLiteMobil.AusStatus; }

                // Each insert is logged with its own SQL text, with quotes doubled, and a fixed
                // count of one affected row.
                string strProtokoll = string.Format( @"INSERT INTO T_Vwg_Protokoll 
( id_guid, zeit, sql, datensaetze_betroffen ) 
SELECT '{0}', datetime( 'now' ), '{1}', '{2}'", Guid.NewGuid().ToString(), strSQL.Replace( "'", "''" ), 1 );

                if ( !DBSQLiteMobil.SQLAktion( strProtokoll ) ) { return DBSQLiteMobil.AusStatus; }

                iWarte++;
            }

            DBSQLiteMobil.Schliessen();

            // The count is the number of pipes inserted; it is zero when every matching pipe
            // already had a record today.
            return string.Format( "ok: {0} Wartungen eingetragen", iWarte );

        }

    }

}
