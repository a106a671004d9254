using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;
using System.DirectoryServices.AccountManagement;

using Ionic.Zip;
using Ionic.Crc;
using Ionic.Zlib;

using SYVELIO;
using Niederspannungsdatenbank;
using Hausanschlussangebote;
using MoRE;
using static Umsetzungstool_Common.JSONFuncs;
using static cvReader.JSONReaderWriter;
using Newtonsoft.Json;
using Unterlagenstruktur;
using static Unterlagenstruktur.GlobaleEinstellungen;
using Einstellungen;
using Umsetzungstool_Common.DevEx;
using DevExpress.XtraEditors;
using ZALDELIABauStro;
using System.Drawing.Printing;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;
using Word = Microsoft.Office.Interop.Word;
using PRJ_Einstellungen;
using Vorlagen;
using static Hausanschlussangebote.mdlHausanschlussAngebot;
using Umsetzungstool_Common;
using static MathNet.Numerics.Euclid;



namespace Hausanschlussangebote
{
    /// <summary>
    /// Return values from building the title sheet, namely the sheet navigation and the combination
    /// of service lines.
    /// </summary>
    public struct rueckwerte_titelblatt
    {
        public xlsNavi xlsnav { get; set; }

        public string SpartenKombi { get; set; }
    }
}
