using System.Windows;

using Excel = Microsoft.Office.Interop.Excel;
using Access = Microsoft.Office.Interop.Access;
using Word = Microsoft.Office.Interop.Word;

using PRJ_alle_Methodensammlung_Mitaro;
using PRJ_alle_Methodensammlung_Mitaro.Datenbanken;

using SYVELIO;

namespace PRJ_MoRE_Uebersetzung_Developer
{
    /// <summary>
    /// Holds only one field and no logic.
    /// </summary>
    class Uebersetzung_Importvorlage
    {
        public bool UebersetzeVorlage;
    }
}
