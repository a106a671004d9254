/*
 * Writes a start and an end log entry at level K for the headerless Excel read, and reports
 * success by returning true.
 */
namespace PrjObviro
{
    //###########################################################################
    // Projectname:   PRJ_MoRE
    // Programmname:  Betreuungsliste.cs
    //
    // Kurzbeschreibung: Betreuungsliste - Tabelle
    //###########################################################################
    public partial class Betreuungsliste
    {
    private bool ExcelDatenHolenNoHDR()

    {
      // With m_Log null, both entries are skipped and the method still returns true.
      m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.K, "START:\t-- DATEN AUS EXCEL LESEN NO HDR --");
      m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.K, "ENDE:\t-- DATEN AUS EXCEL LESEN NO HDR --");


      return true;
        }
    }
}
