/*
 * Represents one cost item whose net amounts, with and without civil works, and VAT rate are held
 * as strings. VAT and gross amounts are not stored but computed on every read from the net amount
 * and the rate. The string getters round to two decimals, while the _double getters return the
 * unrounded product. Whenever the rate is null or empty, the rate-dependent getters show a warning
 * message box and return zero instead of computing.
 */
using System;

using SYVELIO;
using static SYVELIO.Allgemein;

namespace Hausanschlussangebote {

    public class Kostenposten {
        private string _name;
        public string name {
            get { return _name; }
            set { _name = value; }

        }

        private string _mwst_satz;
        public string mwst_satz {
            get {
                // An empty rate is reported with the item's name in the message and read as "0";
                // the stored value stays empty, so each later read warns again.
                if (Ist_MWStSatzLeer(_name)) {
                    return "0";
                }
                return _mwst_satz;
            }
            set {
                        _mwst_satz = value;
            }

        }

        private string _ges_otb_omwst;
        public string ges_otb_omwst {
            // A null net amount reads as "0".
            get { return NVL(_ges_otb_omwst, "0"); }
            set {
                _ges_otb_omwst = value;
            }
        }

        private string _ges_mtb_omwst;
        public string ges_mtb_omwst {
            get { return NVL(_ges_mtb_omwst,"0"); }
            set {
                _ges_mtb_omwst = value;
            }
        }

        public string mwst_otb {
            get {
                if (Ist_MWStSatzLeer("ohne Tiefbau")) {
                    return "0";
                }
                // Example: net 100 and rate 0.19 give 19 here and 119 in ges_otb; Math.Round uses
                // banker's rounding for exact midpoints.
                return (Math.Round(Convert.ToDouble(NVL(_ges_otb_omwst, "0")) * Convert.ToDouble(_mwst_satz), 2).ToString());
            }
        }
        public string mwst_mtb {
            get {
                if (Ist_MWStSatzLeer("mit Tiefbau")) {
                    return "0";
                }
                return (Math.Round(Convert.ToDouble(NVL(_ges_mtb_omwst, "0")) * Convert.ToDouble(_mwst_satz), 2).ToString());
            }
        }
        public string ges_otb {
            get {
                if (Ist_MWStSatzLeer("ohne Tiefbau")) {
                    return "0";
                }
                return (Math.Round(Convert.ToDouble(NVL(_ges_otb_omwst, "0")) * (1 + Convert.ToDouble(_mwst_satz)), 2).ToString());
            }
        }
        public string ges_mtb {
            get {
                if (Ist_MWStSatzLeer("mit Tiefbau")) {
                    return "0";
                }
                return (Math.Round(Convert.ToDouble(NVL(_ges_mtb_omwst, "0")) * (1 + Convert.ToDouble(_mwst_satz)), 2).ToString());
            }
        }

        public double mwst_satz_double {
            get {
                // Passes an empty type, so the warning names no VAT kind.
                if (Ist_MWStSatzLeer("")) {
                    return 0;
                }
                return DoubleAusStringGenullt(_mwst_satz);
            }
        }
        public double ges_otb_omwst_double {
            get {
                return DoubleAusStringGenullt(_ges_otb_omwst);
            }
        }
        public double ges_mtb_omwst_double {
            get {
                return DoubleAusStringGenullt(_ges_mtb_omwst);
            }
        }
        public double mwst_otb_double {
            get {
                if (Ist_MWStSatzLeer("ohne Tiefbau")) {
                    return 0;
                }
                // Unlike mwst_otb the product is not rounded, so sums built from these can differ
                // by cents from sums of the rounded strings.
                return (Convert.ToDouble(NVL(_ges_otb_omwst, "0")) * Convert.ToDouble(_mwst_satz));
            }
        }
        public double mwst_mtb_double {
            get {
                if (Ist_MWStSatzLeer("mit Tiefbau")) {
                    return 0;
                }
                return (Convert.ToDouble(NVL(_ges_mtb_omwst, "0")) * Convert.ToDouble(_mwst_satz));
            }
        }
        public double ges_otb_double {
            get {
                if (Ist_MWStSatzLeer("ohne Tiefbau")) {
                    return 0;
                }
                return (Convert.ToDouble(NVL(_ges_otb_omwst, "0")) * (1 + Convert.ToDouble(_mwst_satz)));
            }
        }
        public double ges_mtb_double {
            get {
                if (Ist_MWStSatzLeer("mit Tiefbau")) {
                    return 0;
                }
                return (Convert.ToDouble(NVL(_ges_mtb_omwst, "0")) * (1 + Convert.ToDouble(_mwst_satz)));
            }
        }

        /// <summary>
        /// Opens a message box on every call with an empty rate, so each read of a dependent getter
        /// can show one.
        /// </summary>
        private bool Ist_MWStSatzLeer(string MWStTyp) {
            if ((_mwst_satz == null) || (_mwst_satz == "")) {
                MeldungsFenster.Zeigen("Achtung, der Wert für den Mehrwertsteuersatz ist leer!!\nMehrwertsteuer " + MWStTyp + " kann nicht berechnet werden.\nEs wird der Wert 0 zurückgegeben!!");
                return true;
            }
            return false;
        }

        public string MWSt_xProzentMehrwertsteuer() {
            return ((Convert.ToDouble(_mwst_satz) * 100).ToString() + "% Mehrwertsteuer");
        }

        public string MWSt_xProzentMWSt() {
            return ((Convert.ToDouble(_mwst_satz) * 100).ToString() + "% MWSt.");
        }

        private Double DoubleAusStringGenullt(string zahlalsstring) {
            return Convert.ToDouble(NVL(zahlalsstring, "0"));
        }
    }
}
