using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// Das Hauptfenster lädt die Aufruftabelle nach dem Anzeigen über die Nachrichtenschleife: warten, bis sie mit ihren
    /// Zeilen da ist.
    /// </summary>
    internal static class Fenster
    {
        internal static void Geladen(syneVo.FormHaupt form, string tabelle)
        {
            for (int i = 0; i < 750 && (form.m_TabellenInfo == null || form.m_TabellenInfo.Id != tabelle || form.m_DataGrid.Rows.Count == 0); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Application.DoEvents();
            Assert.True(form.m_TabellenInfo != null && form.m_TabellenInfo.Id == tabelle, "Tabelle " + tabelle + " nicht geladen");
        }
    }
}
