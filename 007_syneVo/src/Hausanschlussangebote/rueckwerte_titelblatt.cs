/*
 * Pairs an xlsNavi value with a SpartenKombi string in one struct that has no logic of its own.
 */
using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;
using System.DirectoryServices.AccountManagement;

using Ionic.Zip;
using Ionic.Crc;
using Ionic.Zlib;

using SYVELIO;
using Hausanschlussangebote;
using MoRE;
using Newtonsoft.Json;
using DevExpress.XtraEditors;
using System.Drawing.Printing;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;
using Word = Microsoft.Office.Interop.Word;
using static MathNet.Numerics.Euclid;



namespace Hausanschlussangebote
{
    /// <summary>
    /// As a struct it is copied on assignment, so changing a copy's properties leaves the original
    /// unchanged.
    /// </summary>
    public struct rueckwerte_titelblatt
    {
        public xlsNavi xlsnav { get; set; }

        public string SpartenKombi { get; set; }
    }
}
