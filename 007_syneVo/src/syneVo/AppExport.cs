/*
 * Holds the settings, working lists and counters for an export built from a parameter database
 * file, and sets up its logging and derived file paths in the constructors. Each constructor reads
 * the database version, checks two fixed marker file paths to set m_fgSYVELIO, asks OleDbDienste
 * for the Jet OLE DB provider name, opens a Log at Info level, and turns off error-message output
 * on all three database helpers. The customer parameter path and the target .db3 path are both
 * derived from the one input path. Progress controls start as null and can only be attached
 * through the properties after construction.
 */
using SYVELIO;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data.SQLite;
using System.IO;
using System.Windows.Forms;
using Ionic.Zip;
using syvaVio;
using System.Data.Common;

namespace syneVo
{
    public partial class AppExport : IDisposable
    {
        #region Felder
        public string m_LogDatei;
        public bool m_fgExportEintragen;
        Log m_Log;
        public string m_DB3Pfad;
        DBFactory m_DBProtokoll;
        SQLiteConnection m_SQLite;
        string m_TmpDB3Pfad;
        string m_TmpDB3PfadNeu;
        string m_TmpZIPPfad;
        DBMS m_DBMS = DBMS.Oracle;
        bool m_fgBenutzerKunde;
        bool m_fgImportExportKunde;
        string m_DBVersion = "0";
        string m_MDBParaPfad;
        /// <summary>
        /// Empty until the three-argument constructor sets it; the other constructors leave it
        /// empty.
        /// </summary>
        string m_Bereich = "";
        bool m_fgBereichsexport;
        string m_MDBParaKundePfad;
        bool m_fgVerschluesseln;
        /// <summary>
        /// Starts true, while m_fgVerschluesseln starts false, so these two encryption switches
        /// have different defaults.
        /// </summary>
        bool m_fgBenutzerUndParameterVerschluesseln = true;
        string m_Password = "";
        DBFactory m_DB = new DBFactory();
        DB m_DBPara = new DB();
        DB m_DBParaKunde = new DB();
        string m_proj4_wgs84 = "";
        string m_proj4_gk = "";
        string m_proj4_utm = "";
        int m_AnzahlStellenUTMZoneEnthalten = 2;
        /// <summary>
        /// Defaults differ by purpose: a comma here, a semicolon for both hierarchy separators
        /// below.
        /// </summary>
        char m_BereichsTrenner = ',';
        string m_ExportPfad;
        string m_SeriennummernPfad;
        string m_SeriennummernDatei = "";
        bool m_fgSeriennummern;
        bool m_fgDebug;
        bool m_fgFehlerAufgetreten;
        bool m_fgWarnungenAufgetreten;
        List<AppExport.ExportBereich> m_ExportBereiche;
        List<ObjektSQL> m_ObjekteSQLs;
        List<UDVObjekt> m_ObjekteListe;
        List<AppExport.UDVParameter> m_ParameterListe;
        List<string> m_ObjektTypen;
        List<UDVDaten> m_DatenListe;
        List<ExterneDatei> m_ExterneDateien;
        List<AppFeldInfo> m_FeldInfoListe;
        List<AppExport.UDVFeldbedingung> m_Feldbedingungen;
        List<AppExport.UDVAuswahlfeld> m_Auswahlfelder;
        List<AppExport.UDVHierarchie> m_HierarchienGesamt;
        List<AppExport.UDVHierarchie> m_Hierarchien;
        List<AppExport.AppBenutzer> m_Benutzer;
        List<AppExport.AppBenutzer> m_BereichsBenutzer;

        List<string> m_ExterneDateienListe;

        List<UDVObjektHierarchie> m_UDVObjektHierarchien;

        char m_HierarchieTrenner = ';';

        char m_ObjektHierarchieTrenner = ';';

        string m_DatenQuellenName = "";

        AppTabellenInfo m_TabellenInfo;
        string m_JetProvider;
        bool m_fgSYVELIO;
        ToolStripProgressBar m_EinToolStripProgressBar;
        ToolStripLabel m_EinToolStripLabel;
        ProgressBar m_EinProgressBar;
        Label m_EinTabellenLabel;

        int m_UDVFelderId;
        int m_UDVFeldbedingungenId;
        int m_UDVAuswahlfelderId;
        int m_UDVHierarchienId;
        int m_UDVFormulareId;
        int m_UDVDatenId;
        int m_ExterneDateienId;
        int m_UDVObjekteId;
        int m_UDVBenutzerId;
        string m_SubSQLAlias = "";
        bool m_fgZIP;
        TabellenExport m_AktuellerTabellenExport;
        bool m_fgProtokoll;
        string m_ProtokollDatenquelle;
        string m_ProtokollTabelle;
        int m_ProtokollTage;
        int m_ParameterVersion;
        #endregion

        #region Eigenschaften
        /// <summary>
        /// The four progress properties are null after every constructor, so a caller must set them
        /// after creating the object.
        /// </summary>
        public ToolStripProgressBar EinToolStripProgressBar { get => m_EinToolStripProgressBar; set => m_EinToolStripProgressBar = value; }

        public ToolStripLabel EinToolStripLabel { get => m_EinToolStripLabel; set => m_EinToolStripLabel = value; }

        public ProgressBar EinProgressBar { get => m_EinProgressBar; set => m_EinProgressBar = value; }

        public Label EinTabellenLabel { get => m_EinTabellenLabel; set => m_EinTabellenLabel = value; }
        #endregion

        public AppExport(string MDBParaPfad)
        {
            m_DBVersion = UDVAppFunktionenVersion.GibDBVersion();
            m_fgSYVELIO = false;
            // Either marker file is enough to set the flag; when neither exists, it stays false.
            if ((File.Exists("X:\\CyraRia\\_Verwaltung\\[-CyraRia Identifikation SYVELIO-].txt")) || (File.Exists("X:\\SYVELIO Systemhaus\\CyraRia\\Verwaltung\\[-CyraRia Identifikation SYVELIO-].txt")))
            {
                m_fgSYVELIO = true;
            }
            m_EinToolStripProgressBar = null;
            m_EinToolStripLabel = null;
            m_EinProgressBar = null;
            m_EinTabellenLabel = null;

            // The provider name comes back through the out parameter and is stored in
            // m_JetProvider.
            OleDbDienste.GibJetOleDbProvider(out m_JetProvider);
            // Builds a unique name in the temp folder from the year, then two-digit month, day,
            // hour, minute and second, so log names sort by time. Two objects created within the
            // same second get the same file name.
            m_LogDatei = Path.Combine(Path.GetTempPath(), string.Format("AppExportLog_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
            m_Log = new Log(m_LogDatei, Log.Stufe.Info);
            m_fgFehlerAufgetreten = false;
            m_fgWarnungenAufgetreten = false;
            // All three helpers have error-message output switched off here, before any database
            // work happens.
            m_DBPara.FehlerMeldungAusgeben = false;
            m_DBParaKunde.FehlerMeldungAusgeben = false;
            m_DB.FehlerMeldungAusgeben = false;
            m_MDBParaPfad = MDBParaPfad;
            // Inserts "_Kunde" before the extension, in the same folder. For example,
            // C:\Daten\Para.mdb becomes C:\Daten\Para_Kunde.mdb. A bare file name like Para.mdb
            // has an empty directory, so the result is the relative path Para_Kunde.mdb. A null
            // MDBParaPfad makes Path.Combine throw.
            m_MDBParaKundePfad = Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), Path.GetFileNameWithoutExtension(m_MDBParaPfad) + "_Kunde" + Path.GetExtension(m_MDBParaPfad));
            // The .db3 target sits next to the input file and drops the original extension. For
            // example, C:\Daten\Para.mdb becomes C:\Daten\Para_Formular.db3.
            m_DB3Pfad = Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), Path.GetFileNameWithoutExtension(m_MDBParaPfad) + "_Formular.db3");
            m_fgProtokoll = false;
            m_ProtokollDatenquelle = "";
            m_ProtokollTabelle = "";
        }
        /// <summary>
        /// Same setup as the single-argument constructor, except it writes the log to the file the
        /// caller gives instead of creating a time-stamped name in the temp folder.
        /// </summary>
        public AppExport(string MDBParaPfad, string LogDatei)
        {
            m_DBVersion = UDVAppFunktionenVersion.GibDBVersion();
            m_fgSYVELIO = false;
            if ((File.Exists("X:\\CyraRia\\_Verwaltung\\[-CyraRia Identifikation SYVELIO-].txt")) || (File.Exists("X:\\SYVELIO Systemhaus\\CyraRia\\Verwaltung\\[-CyraRia Identifikation SYVELIO-].txt")))
            {
                m_fgSYVELIO = true;
            }
            m_EinToolStripProgressBar = null;
            m_EinToolStripLabel = null;
            m_EinProgressBar = null;
            m_EinTabellenLabel = null;
            OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

            // The given path is passed to Log unchanged, so the caller decides where it lives and
            // whether it already exists.
            m_LogDatei = LogDatei;
            m_Log = new Log(m_LogDatei, Log.Stufe.Info);
            m_fgFehlerAufgetreten = false;
            m_fgWarnungenAufgetreten = false;
            m_DBPara.FehlerMeldungAusgeben = false;
            m_DBParaKunde.FehlerMeldungAusgeben = false;
            m_DB.FehlerMeldungAusgeben = false;
            m_MDBParaPfad = MDBParaPfad;
            m_MDBParaKundePfad = Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), Path.GetFileNameWithoutExtension(m_MDBParaPfad) + "_Kunde" + Path.GetExtension(m_MDBParaPfad));
            m_DB3Pfad = Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), Path.GetFileNameWithoutExtension(m_MDBParaPfad) + "_Formular.db3");
            m_fgProtokoll = false;
            m_ProtokollDatenquelle = "";
            m_ProtokollTabelle = "";
        }

        /// <summary>
        /// Chains to the two-argument constructor so all the shared setup runs first. It only adds
        /// the area value afterwards, which overrides the empty default.
        /// </summary>
        public AppExport(string MDBParaPfad, string LogDatei, string Bereich) : this(MDBParaPfad, LogDatei)
        {
            m_Bereich = Bereich;
        }
    }
}
