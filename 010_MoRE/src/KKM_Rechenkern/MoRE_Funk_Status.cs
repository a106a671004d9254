namespace MoRE.KKM_Rechenkern
{
    /// <summary>
    /// Reihenfolge im Statusfeld MoRE_Funk
    /// </summary>
    public enum MoRE_Funk_Status
    {
        /// <summary>
        /// -> MoRE_Funk(0) 0
        /// </summary>
        keine_MoRE_Funktion,
        /// <summary>
        /// -> MoRE_Funk(1) Erfolg
        /// -> gefuellt in MoRE_Funk.aktualisieren_EnumStatus()
        /// </summary>
        Erfolg,
        /// <summary>
        /// -> MoRE_Funk(2) Fehler
        /// -> gefuellt in MoRE_Funk.aktualisieren_EnumStatus()
        /// </summary>
        Fehler,
        /// <summary>
        /// -> MoRE_Funk(3) Warnung
        /// -> gefuellt trotz Erfolg
        /// </summary>
        Warnung,
        /// <summary>
        /// -> MoRE_Funk(4) Variable nicht gefunden
        /// -> gefuellt trotz Erfolg
        /// </summary>
        VariableNichtGefunden
    }
}
