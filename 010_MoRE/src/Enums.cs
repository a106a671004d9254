namespace MoRE
{
    /// <summary>
    /// Die unterstützten Datenbanktypen
    /// </summary>
    public enum DBMS
    {
        /// <summary>
        /// Das aktuelle PostGreSQL / PostGIS
        /// </summary>
        Postgres = 0,
        
        /// <summary>
        /// Das alte SQLITE / SPATIALITE
        /// </summary>
        SQLite = 1
    }
    
    /// <summary>
    /// Variablenarten
    /// </summary>
    public enum VariablenArt
    {
        /// <summary>
        /// Nichts spezifiziert
        /// </summary>
        Keine = 0,

        /// <summary>
        /// Modellkonstante
        /// Entspricht Gewässermodul: <see cref="ModellkonstanteGewaessermodul"/>
        /// </summary>
        Modellkonstante = 1,
        
        /// <summary>
        /// Values 2 to 5 keep their gaps to the Gewässermodul range starting at 11; the numbers are
        /// likely stored, so existing values must not be renumbered.
        /// </summary>
        Raumbezogen = 2,

        /// <summary>
        /// Time-based kinds sit one above their spatial counterpart, for example Raumbezogen 2 and
        /// RaumZeitbezogen 3, Kantenbezogen 12 and KantenZeitbezogen 13.
        /// </summary>
        RaumZeitbezogen = 3,

        Punktbezogen = 4,

        PunktZeitbezogen = 5,

        /// <summary>
        /// Modellkonstante (Gewässermodul)
        /// </summary>
        ModellkonstanteGewaessermodul = 11,

        /// <summary>
        /// Kantenbezogen
        /// </summary>
        Kantenbezogen = 12,

        /// <summary>
        /// KantenZeitbezogen
        /// </summary>
        KantenZeitbezogen = 13,

        /// <summary>
        /// Knotenbezogen
        /// </summary>
        Knotenbezogen = 14,

        /// <summary>
        /// KnotenZeitbezogen
        /// </summary>
        KnotenZeitbezogen = 15
        }
}
