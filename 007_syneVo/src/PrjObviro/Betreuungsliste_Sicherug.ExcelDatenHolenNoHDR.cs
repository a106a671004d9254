#region Imports

using SYVELIO;
using MelleLor;
using System.Data.OleDb;
using System.Diagnostics.Eventing.Reader;
using System.Security.Policy;

#endregion

namespace PrjObviro
{
    #region Classes
    /// <summary>
    /// Programm Klasse
    /// </summary>
    public partial class Betreuungsliste_Sicherug
    {
        #region Methoden
        #region Private
        #region Methoden | Strukturen | Exceln

        /// <summary>
        /// Ziel: Protokolliert Start und Ende des Lesens der Excel-Daten ohne Headder
        /// </summary>
        /// <returns>Immer true</returns>
     
        private bool ExcelDatenHolenNoHDR()
        {
            
            // m_Log may be null, so each entry is guarded; without a log the method writes nothing
            // and still succeeds.
            if (m_Log    != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "START:\t-- DATEN AUS EXCEL LESEN NO HDR --");
            
            if (m_Log    != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "ENDE:\t-- DATEN AUS EXCEL LESEN NO HDR --");
            
            // No data is read between the two entries, so callers always get true and nothing here
            // can fail.
            return true;
        }

        #endregion
        #endregion
        #endregion

    }
    #endregion

}
