/*
 * A class with a single public bool field, UebersetzeVorlage, and no methods.
 */
using System.Windows;

using Excel = Microsoft.Office.Interop.Excel;
using Word = Microsoft.Office.Interop.Word;


using SYVELIO;

namespace PRJ_MoRE_Uebersetzung_Developer
{
    class Uebersetzung_Importvorlage
    {
        public bool UebersetzeVorlage;
    }
}
