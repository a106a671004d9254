/*
 * Collects five billing fields for one row of the Rechnungstellung results. Each entry names its
 * Oracle column and Word text-mark, and it is filled through the Orcl instance held by the
 * GewerkGas that is passed in.
 */
using System.Collections.Generic;
using SYVELIO;

namespace PrjDALRARIX
{
    public class Abrechnung
    {
        private Dictionary<string, Feld_DALRARIX> _felder = new Dictionary<string, Feld_DALRARIX>();
        
        public Dictionary<string, Feld_DALRARIX> Felder
        {
            get => _felder;
            set => _felder = value;
        }

        /// <summary>
        /// Dictionary.Add throws on an existing key, so this can run only once per instance. The
        /// Rechnungstellung results must already hold a row keyed by angi as a string.
        /// </summary>
        public void dbHoleAbrechnungdaten(string UDVTabId, int angi, GewerkGas gewgas)
        {
            _felder.Add("SAP-Nummer DALRARIX", new Feld_DALRARIX("SAP_NUMMER", false, "SAPNummerDALRARIX", 1));
            _felder.Add("SAP-Nummer LORBEVEL", new Feld_DALRARIX("SAP_NUMMER_LORBEVEL", false, "SAPNummerLORBEVEL", 1));
            _felder.Add("Debitorennummer", new Feld_DALRARIX("DEBITORENNUMMER", false, "Debitorennummer", 1));
            _felder.Add("Rechnungsbetrag", new Feld_DALRARIX("RECHNUNGSBETRAG", false, "Rechnungsbetrag", 1));
            _felder.Add("Rechnungsdatum", new Feld_DALRARIX("RECHNUNGDATUM", false, "DatumRechnung", 1));

            foreach (var key in _felder.Keys)
            {
                _felder[key].UDVTabellenId = UDVTabId;
                _felder[key].Wert_original = gewgas.ORCL.AbfragenDict["Rechnungstellung"][angi.ToString()][_felder[key].OracleFeldname];
            }
        }

    }
}
