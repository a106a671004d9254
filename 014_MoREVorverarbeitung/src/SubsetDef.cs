using System.Linq;

namespace MoRE.Vorverarbeitung
{
    /// <summary>
    /// Kennung eines Subsets (Datenbereich, Zeit- oder Kanalbereich, Geobereich, Zufallskennung) als Schlüssel
    /// der Pixellisten; optional mit dem Zeitbereich, dem Geobereich und der Variablen, aus denen es entsteht.
    /// </summary>
    public class SubsetDef
    {
        public SubsetDef(string identifier1, string identifier2, string identifier3, string identifier4)
        {
            Identifier1 = identifier1;
            Identifier2 = identifier2;
            Identifier3 = identifier3;
            Identifier4 = identifier4;
        }

        public SubsetDef(string identifier1, string identifier2, string identifier3, string identifier4,
            Dimensionsbereich zeitdimensionsbereich, GeogrBereich geobereich, Variable variable)
            : this(identifier1, identifier2, identifier3, identifier4)
        {
            Zeitdimensionsbereich = zeitdimensionsbereich;
            Geobereich = geobereich;
            _variable = variable;
        }

        public string Identifier1 { get; private set; }
        public string Identifier2 { get; private set; }
        public string Identifier3 { get; private set; }
        public string Identifier4 { get; private set; }

        public Dimensionsbereich Zeitdimensionsbereich { get; private set; }
        public GeogrBereich Geobereich { get; private set; }
        public Variable _variable;

        /// <summary>
        /// Die belegten Kennungen mit "_" verbunden, ohne Leerzeichen (Name des Datenpakets).
        /// </summary>
        public string IdentketteOhneLeerzeichen
        {
            get
            {
                return string.Join("_", new[] { Identifier1, Identifier2, Identifier3, Identifier4 }
                    .Where(s => !string.IsNullOrEmpty(s))).Replace(" ", "");
            }
        }

        public override string ToString()
        {
            return IdentketteOhneLeerzeichen;
        }
    }
}
