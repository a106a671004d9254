/*
 * Applies database permissions for the parameter database at the given path in two passes: first
 * the automatic assignment, then a manual assignment for every Id read from T_Vwg_DBRechte. The
 * constructor builds a Jet OLE DB connection string and connects once, and the queries here reuse
 * that connection. The optional progress controls may be assigned after construction and before
 * Ausfuehren, and any that stay null are skipped. SetzeParameterZurueck separately writes '0' into
 * one general parameter row inside a transaction.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using System.Windows.Forms;

namespace QuataNia
{
    public class DBRechteAlleSetzen
    {
        #region Felder

        private SYVELIO.DB m_DBPara;
        private string m_MDBParaPfad;
        /// <summary>
        /// Filled by HoleAlleIds, which replaces it with a new list on every call, so it is not
        /// null after that call.
        /// </summary>
        private List<string> m_Ids;

        #endregion

        #region Eigenschaften

        public ToolStripProgressBar EinToolStripProgressBar { get; set; }
        public ToolStripLabel EinToolStripLabel { get; set; }
        public ProgressBar EinProgressBar { get; set; }
        public Label EinTabellenLabel { get; set; }

        #endregion

        #region Variablen

        private string m_JetProvider = "";
        private string m_VerbStr = "";

        #endregion

        /// <summary>
        /// Connects right away, so the path must already point to the database. The progress
        /// properties start null and can be set afterwards.
        /// </summary>
        public DBRechteAlleSetzen(string MDBParaPfad)
        {
            EinToolStripProgressBar = null;
            EinToolStripLabel = null;
            EinProgressBar = null;
            EinTabellenLabel = null;

            m_MDBParaPfad = MDBParaPfad;
            m_DBPara = new SYVELIO.DB();

            SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);
            // Must run after the provider is fetched, because the connection string embeds
            // m_JetProvider.
            m_VerbStr = GibVerbindungsString();
            m_DBPara.Verbinden(m_VerbStr);
        }


        public bool Ausfuehren()
        {
            // Two steps match the two FortschrittSetzen calls below, so the bars go 0, 1, 2 and
            // end at their Maximum.
            int anzahlSchritte = 2;
            FortschrittInit(anzahlSchritte);

            // Automatische Rechtevergabe
            FortschrittSetzen("Automatische Rechtevergabe");
            DBRechteAutomatisch dbCDO = new DBRechteAutomatisch(m_MDBParaPfad);
            // Its result is not checked, so the manual pass runs whatever this step returns.
            dbCDO.Ausfuehren();

            // Manuelle Rechtevergabe
            FortschrittSetzen("Manuelle Rechtevergabe");
            if (!HoleAlleIds()) return false;
            if (m_Ids == null) return false;
            // An empty table gives an empty list, so the manual pass is skipped but true is still
            // returned.
            if (m_Ids.Count > 0)
            {
                DBRechteManuell dbPol = new DBRechteManuell(m_MDBParaPfad, m_Ids);
                dbPol.Ausfuehren();
            }

            if (EinToolStripProgressBar != null) EinToolStripProgressBar.Visible = false;

            return true;
        }

        private bool HoleAlleIds()
        {
            m_Ids = new List<string>();

            string strSQL;
            strSQL = string.Format("SELECT Id FROM T_Vwg_DBRechte");

            // A failed query returns false with m_Ids left empty, and Ausfuehren then stops before
            // the manual pass.
            if (!m_DBPara.SQLAbfrage(strSQL)) return false;
            if (!m_DBPara.Reader.HasRows)
            {
                m_DBPara.Reader.Close();
                return true;
            }


            // Datenstruktur einlesen
            while (m_DBPara.Reader.Read())
            {
                m_Ids.Add(m_DBPara.Reader["Id"].ToString().Trim());
            }

            m_DBPara.Reader.Close();

            return true;
        }


        public bool SetzeParameterZurueck()
        {
            // Parameter UDV Start setzen
            string strSQL;
            strSQL = string.Format("UPDATE T_Allgemeine_Parameter SET Wert = '0' WHERE Name = 'DB Rechte > Ausführen > Bei UDV Start (einmalig)'");

            object run;
            m_DBPara.TransaktionBeginnen();

            // SQLAktion returns an object that is cast to bool. False rolls the transaction back
            // and returns false.
            run = m_DBPara.SQLAktion(strSQL);
            if (!(bool)run)
            {
                m_DBPara.TransaktionAbbrechen();
                return false;
            }

            m_DBPara.TransaktionBeenden();

            return true;
        }


        private string GibVerbindungsString()
        {
            try
            {
                // Reads the PasswortParameterMdb setting from the executing assembly's
                // configuration and decrypts it with TripleDes. If the setting is missing, the
                // NullReferenceException is caught below and an empty string is handed to
                // Verbinden.
                string passwortMdbParameter = StringVerschluesselung.TripleDes.Decrypt(ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location).AppSettings.Settings["PasswortParameterMdb"].Value);
                return string.Format("{0};Data Source={1};Persist Security Info=False;Jet OLEDB:Database Password={2}", m_JetProvider, m_MDBParaPfad, passwortMdbParameter);
            }
            catch (System.NullReferenceException)
            {
                return "";
            }
        }


        /// <summary>
        /// Both bars get the same range, so they advance in step.
        /// </summary>
        private void FortschrittInit(int anzahlSchritte)
        {
            if (EinToolStripProgressBar != null)
            {
                EinToolStripProgressBar.Visible = true;
                EinToolStripProgressBar.Minimum = 0;
                EinToolStripProgressBar.Maximum = anzahlSchritte;
                EinToolStripProgressBar.Value = 0;
            }

            if (EinProgressBar != null)
            {
                EinProgressBar.Visible = true;
                EinProgressBar.Minimum = 0;
                EinProgressBar.Maximum = anzahlSchritte;
                EinProgressBar.Value = 0;
            }
        }


        private void FortschrittSetzen(string TabId)
        {
            if (EinTabellenLabel != null) EinTabellenLabel.Text = TabId;
            if (EinToolStripLabel != null) EinToolStripLabel.Text = TabId;
            // DoEvents lets the new label text paint before the next long step blocks the UI
            // thread.
            System.Windows.Forms.Application.DoEvents();
            // Each call adds one. More calls than anzahlSchritte would push Value past Maximum,
            // which ProgressBar rejects with an exception.
            if (EinToolStripProgressBar != null) EinToolStripProgressBar.Value++;
            if (EinProgressBar != null) EinProgressBar.Value++;
        }
    }
}
