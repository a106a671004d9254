/*
 * Copies parcels, selected by their ID, from the ALKIS parcel view into the project's
 * parcel/building table. Each call opens its own mdb and Orcl connections and closes both before
 * returning.
 */
using SYVELIO;
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace PrjDALRARIX
{
    public class Flurstücke
    {
        public bool ErgaenzeFehlendeALKISFlurstuecke(StringBuilder flstIds)
        {
            string ids = "";
            SYVELIO.Datenbankfunktionen.mdb _mdb = new SYVELIO.Datenbankfunktionen.mdb("LORBEVEL");
            SYVELIO.Datenbankfunktionen.Orcl _orcl = new SYVELIO.Datenbankfunktionen.Orcl(_mdb.HoleVerbindungsstring("LORBEVEL_SACHINFO"));

            // The two regexes turn the list into quoted SQL items. For example, "12, 34 ,56,"
            // loses its trailing comma, and the separators become "','", giving "12','34','56".
            // The statement below wraps this as ID IN ('12','34','56').
            ids = Regex.Replace(flstIds.ToString(), ",$", "");
            ids = Regex.Replace(ids, @"\s*,\s*", "','");

            // New IDs continue from the current maximum ID_FLSTOGEB plus ROWNUM, so the rows get
            // max+1, max+2 and so on. Each row is marked as type 'F' with 'ALKIS (' plus SYSDATE
            // as its origin.
            string _statement = 
                @" INSERT INTO LORBEVEL_SACHINFO.T_DALRARIX_HA_FLST_UND_GEBAEUDE (ID_FLSTOGEB, GEMEINDE, GEMARKUNG, FLURSTUECKSNUMMER, DATENSATZHERKUNFT, FLSTOGEB) " +
                @" SELECT 
  (SELECT MAX(ID_FLSTOGEB) FROM T_DALRARIX_HA_FLST_UND_GEBAEUDE) + ROWNUM AS ID_NEU,
  GEMEINDE, GEMARKUNG, FLURSTUECKSNUMMER, 
  'ALKIS ('||SYSDATE||')', 'F' 
  FROM  
  LORBEVEL_SACHINFO.MV_DALRARIX_ALKIS_FLURSTUECKE 
  WHERE  
  ID IN ('" + ids + "')";


            // Both branches show a message and close both connections; the result reports only
            // whether the script ran.
            if (!_orcl.ScriptAusführen(_statement))
            {

                MeldungsFenster.Zeigen("Flurstücke konnten NICHT übernommen werden!");

                _orcl.VerbSchliessen();
                _mdb.VerbSchliessen();
                return false;
            }
            else
            {
                MeldungsFenster.Zeigen("Flurstücke wurden übernommen!");
                _orcl.VerbSchliessen();
                _mdb.VerbSchliessen();
                return true;
            }
        }

        public bool TeileFlurstück(string Oracle_Datenbank, int IDFlurstück)
        {

            SYVELIO.Datenbankfunktionen.mdb _mdb = new SYVELIO.Datenbankfunktionen.mdb("LORBEVEL");
            SYVELIO.Datenbankfunktionen.Orcl _orcl = new SYVELIO.Datenbankfunktionen.Orcl(_mdb.HoleVerbindungsstring("LORBEVEL_SACHINFO"));

            _orcl.VerbSchliessen();
            _mdb.VerbSchliessen();
            return true;
        }

    }

}
