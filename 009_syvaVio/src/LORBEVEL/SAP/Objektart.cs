namespace syvaVio.LORBEVEL.SAP
{
    /// <summary>
    /// Holds an object type name with its what/where clauses for archive and for export. The
    /// constructor assigns them without checks.
    /// </summary>
    public class Objektart
    {
        public string Name { get; set; }
        public string WhereklauselArchiv { get; set; }
        public string WhatKlauselArchiv { get; set; }
        public string WhereklauselExport { get; set; }
        public string WhatKlauselExport { get; set; }

        /// <summary>
        ///  Objektklasse 'Objektart'; Properties/Felder für die Abbildung von LORBEVEL-Objektarten, die relevant für
        ///  die SAP-Schnittstelle sind.
        /// </summary>
        /// <param name="_name"></param>
        /// <param name="_whereklauselArchiv"></param>
        /// <param name="_whatKlauselArchiv"></param>
        /// <param name="_whereKlauselExport"></param>
        /// <param name="_whatKlauselExport"></param>
        public Objektart(string _name, string _whereklauselArchiv, string _whatKlauselArchiv, string _whereKlauselExport, string _whatKlauselExport)
        {
            Name = _name;
            WhereklauselArchiv = _whereklauselArchiv;
            WhatKlauselArchiv = _whatKlauselArchiv;
            WhereklauselExport = _whereKlauselExport;
            WhatKlauselExport = _whatKlauselExport;
        }
    }

    /// <summary>
    ///  Objektklasse 'Meldung'; Properties/Felder für die Abbildung von SAP-Schnittstellen-Meldungen
    /// </summary>
    public class Meldung
    {
        /// <summary>
        /// Arguments run ID, text, type, object type, which is not the property order below.
        /// Callers pass the record key first.
        /// </summary>
        public Meldung(string id, string t, string typ, string objektart)
        {
            Text = t;
            Typ = typ;
            ID = id;
            Objektart = objektart;
        }
        public string Text { get; set; }
        public string ID { get; set; }
        /// <summary>
        ///  'E' für Error; 'W' für Warnung; 'S' für Success
        /// </summary>
        public string Typ { get; set; }
        public string Objektart { get; set; }
    }
}
