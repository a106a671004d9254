/*
 * Loads the HahnSchieber and Inbetriebnahmedatum fields for one row of the Inbetriebnahme results,
 * reached through a GewerkGas in the same way as Abrechnung.
 */
using System.Collections.Generic;
using SYVELIO;

namespace PrjDALRARIX
{
    public class Inbetriebnahme
    {
        private Dictionary<string, Feld_DALRARIX> _felder = new Dictionary<string, Feld_DALRARIX>();

        
        public Dictionary<string, Feld_DALRARIX> Felder
        {
            get => _felder;
            set => _felder = value;
        }

        /// <summary>
        /// Uses Dictionary.Add, so it can run only once per instance; the Inbetriebnahme results
        /// must already hold a row keyed by angi as a string.
        /// </summary>
        public void dbHoleInbetriebnahmedaten(string UDVTabId, int angi, GewerkGas gewgas)
        {
            _felder.Add("HahnSchieber", new Feld_DALRARIX("TDSCHIEBER", true, "HahnSchieber", 1));
            _felder.Add("Inbetriebnahmedatum", new Feld_DALRARIX("IBINBETRIEB", false, "DatumFertigstellung", 1));

            foreach (var key in _felder.Keys)
            {
                _felder[key].UDVTabellenId = UDVTabId;
                _felder[key].Wert_original = gewgas.ORCL.AbfragenDict["Inbetriebnahme"][angi.ToString()][_felder[key].OracleFeldname];
            }
        }

    }
}
