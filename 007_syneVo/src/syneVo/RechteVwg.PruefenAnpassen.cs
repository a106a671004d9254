/*
 * Checks and repairs the rights-administration database and serves a few dialogs around it. It
 * reads project links to decide whether projects still have bound data or topics, and it probes
 * the per-project views for ones that no longer run. It rebuilds those views through three
 * procedure-recreation steps and drops views or procedures whose id suffix matches no known
 * project. Batch writes share the m_SQLs list: a generator method fills it, then SQLsAusfuehren
 * runs it. Queries go through a connection's Reader, which callers close after reading so the next
 * query can open one. Further parts build the admin-password dialog, validate and create a rights
 * group, generate parameter INSERTs and open connections to Jet files and to configured data
 * sources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices;
using System.Data;
using Ionic.Zip;
using System.Text.RegularExpressions;
using SYVELIO;

namespace syneVo
{
    public partial class RechteVwg
    {
        /// <summary>
        /// Replaces the batch in m_SQLs with one INSERT per express layer and runs it with
        /// SQLsAusfuehren, returning false only if that run fails. Each value is quoted by doubling
        /// embedded single quotes, so O'Brien is written as 'O''Brien'. An empty list still passes
        /// an empty batch to SQLsAusfuehren.
        /// </summary>
        private bool ImportExpressEbenenAbgleichen(ref List<ExpressEbene> ExpressEbenen)
        {
            // Clearing the reused list first keeps statements from an earlier batch from being
            // executed a second time.
            if (m_SQLs != null)
            {
                m_SQLs.Clear();
            }
            else
            {
                m_SQLs = new List<string>();
            }

            foreach (ExpressEbene x in ExpressEbenen)
            {
                m_SQLs.Add(string.Format("INSERT INTO T_Express_Ebene (ProjektId,EbeneId,EbeneName) VALUES({0},{1},{2})", "'" + x.m_ProjektId.Replace("'", "''") + "'", "'" + x.m_EbeneId.Replace("'", "''") + "'", "'" + x.m_EbeneName.Replace("'", "''") + "'"));
            }

            if (!SQLsAusfuehren())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns a three-way string rather than a bool. "FEHLER" means the links could not be
        /// read. "NEIN" means at least one project has Sachdaten or Themen bound. "JA" means none
        /// has, which includes the case of no projects at all. The Sichten flag is loaded but plays
        /// no part in the answer. For example, with three projects where only the second has Themen
        /// bound, the loop stops at the second and returns "NEIN".
        /// </summary>
        public string PruefeVerknuepfungen()
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Extrem, "  ------\t-------------------------");
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Extrem, "  START:\t- PRUEFE VERKNUEPFUNGEN -");
            }

            // On failure this returns before the closing log lines, so the log shows START without
            // ENDE.
            if (!HoleProjektVerknuepfungen())
            {
                return "FEHLER";
            }

            string rueck = "JA";

            foreach (ProjektVerknuepfung x in m_ProjektVerknuepfungen)
            {
                if (x.m_fgSachdatenEingebunden || x.m_fgThemenEingebunden)
                {
                    rueck = "NEIN";
                    break;
                }
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Extrem, "  ENDE: \t- PRUEFE VERKNUEPFUNGEN -");
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Extrem, "  ------\t-------------------------");
            }

            return rueck;
        }

        /// <summary>
        /// Rebuilds m_ProjektVerknuepfungen from one query that joins every project to the two link
        /// views and to a per-project count of T_Sichten. Returns false only when the query itself
        /// fails. When there are no rows it returns true with an empty list and skips the end log
        /// entry.
        /// </summary>
        private bool HoleProjektVerknuepfungen()
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Extrem, "  START:\t  Hole Projektverknuepfungen");
            }

            if (m_ProjektVerknuepfungen != null)
            {
                m_ProjektVerknuepfungen.Clear();
            }
            else
            {
                m_ProjektVerknuepfungen = new List<ProjektVerknuepfung>();
            }

            // Jet SQL requires the nested parentheses around more than two joins, and IIF is its
            // inline conditional. The LEFT JOINs keep projects that have no links; their link
            // columns come back empty and later read as false. ORDER BY 1 sorts by the first
            // selected column, the project name.
            string SQL = string.Format(@"
SELECT
  p.ProjektName,
  p.ProjektId,

  vs.Eingebunden as SachdatenEingebunden,
  vt.Eingebunden as ThemenEingebunden,
  IIF(s.Anzahl > 0, 'ja', '') as SichtenEingebunden

FROM
  ((T_Projekte p
  LEFT JOIN V_SachdatenTabellenProjekte vs ON vs.ProjektId = p.ProjektId)
  LEFT JOIN V_ThemenProjekte vt ON vt.ProjektId = p.ProjektId)
  LEFT JOIN (SELECT ProjektId, COUNT(*) as Anzahl FROM T_Sichten GROUP BY ProjektId) s ON s.ProjektId = p.ProjektId

ORDER BY
  1
");

            if (!m_DB.SQLAbfrage(SQL))
            {
                return false;
            }

            if (!m_DB.Reader.HasRows)
            {
                m_DB.Reader.Close();
                return true;
            }

            while (m_DB.Reader.Read())
            {
                string ProjektName = m_DB.Reader["ProjektName"].ToString().Trim();
                string ProjektId = m_DB.Reader["ProjektId"].ToString().Trim();

                string SachdatenEingebunden = m_DB.Reader["SachdatenEingebunden"].ToString().Trim();
                string ThemenEingebunden = m_DB.Reader["ThemenEingebunden"].ToString().Trim();
                string SichtenEingebunden = m_DB.Reader["SichtenEingebunden"].ToString().Trim();

                bool fgSachdatenEingebunden = false;
                bool fgThemenEingebunden = false;
                bool fgSichtenEingebunden = false;

                // Accepts "JA", "TRUE" or "1" after upper-casing, so the flag is recognised
                // whether the column delivers text, a boolean (which ToString renders as "True")
                // or a number. Anything else, including an empty value from a missing join
                // partner, stays false. SichtenEingebunden is 'ja' only when the project has at
                // least one T_Sichten row.
                if (SachdatenEingebunden.ToUpper().Trim() == "JA" || SachdatenEingebunden.ToUpper().Trim() == "TRUE" || SachdatenEingebunden.ToUpper().Trim() == "1")
                {
                    fgSachdatenEingebunden = true;
                }

                if (ThemenEingebunden.ToUpper().Trim() == "JA" || ThemenEingebunden.ToUpper().Trim() == "TRUE" || ThemenEingebunden.ToUpper().Trim() == "1")
                {
                    fgThemenEingebunden = true;
                }

                if (SichtenEingebunden.ToUpper().Trim() == "JA" || SichtenEingebunden.ToUpper().Trim() == "TRUE" || SichtenEingebunden.ToUpper().Trim() == "1")
                {
                    fgSichtenEingebunden = true;
                }

                m_ProjektVerknuepfungen.Add(new ProjektVerknuepfung(ProjektName, ProjektId, fgSachdatenEingebunden, fgThemenEingebunden, fgSichtenEingebunden));
            }

            m_DB.Reader.Close();

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Extrem, "  ENDE: \t  Hole Projektverknuepfungen");
            }

            return true;
        }

        /// <summary>
        /// Returns true as soon as one per-project view or procedure fails to run, and false when
        /// all pass. m_DB's error messages are switched off while probing, so a broken object does
        /// not pop up a message. They are switched back on before either return.
        /// </summary>
        public bool FehlerhafteSichtenVorhanden()
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Extrem, "  ------\t------------------------------");
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Extrem, "  START:\t- PRUEFE FEHLERHAFTE SICHTEN -");
            }

            m_DB.FehlerMeldungAusgeben = false;

            foreach (string x1 in DBObjekte())
            {
                // The four Dummy objects are never probed.
                if (x1 == "V_SachdatenTabellen_Dummy" || x1 == "V_SachdatenFeldgruppen_Dummy" || x1 == "V_Themen_Dummy" || x1 == "V_Sichten_Dummy")
                {
                    continue;
                }

                // Contains rather than StartsWith is used, so a prefix anywhere in the name
                // qualifies the object for the check.
                if (!x1.Contains("V_SachdatenTabellen_") && !x1.Contains("V_SachdatenFeldgruppen_") && !x1.Contains("V_Themen_") && !x1.Contains("V_Sichten_"))
                {
                    continue;
                }

                // The condition WHERE 1 = 2 yields no rows, so the query only tests that the
                // object and everything it references can still be resolved, without reading data.
                // The backticks quote names with special characters such as the braces of the id
                // suffix.
                string SQL = string.Format("SELECT * FROM `{0}` WHERE 1 = 2", x1);

                if (!m_DB.SQLAbfrage(SQL))
                {
                    // The reader is closed even after a failed query when one exists, so the next
                    // query on m_DB does not run into an open reader.
                    if (m_DB.Reader != null)
                    {
                        m_DB.Reader.Close();
                    }

                    m_DB.FehlerMeldungAusgeben = true;

                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Extrem, "        \t  Fehlerhafte Sichten vorhanden!");
                    }

                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Extrem, "  ENDE: \t- PRUEFE FEHLERHAFTE SICHTEN -");
                    }

                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Extrem, "  ------\t------------------------------");
                    }

                    return true;
                }
                else
                {
                    if (m_DB.Reader != null)
                    {
                        m_DB.Reader.Close();
                    }
                }
            }

            m_DB.FehlerMeldungAusgeben = true;

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Extrem, "  ENDE: \t- PRUEFE FEHLERHAFTE SICHTEN -");
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Extrem, "  ------\t------------------------------");
            }

            return false;
        }

        /// <summary>
        /// Creates the password dialog in code at a fixed 410 by 250. TextBreite = 410 − 2·20 − 10
        /// = 360, and the label, the password box and both buttons each get (360 − 10) / 2 = 175,
        /// so each side-by-side pair spans 175 + 10 + 175 = 360. RandOben is also used as the left
        /// margin and RandUnten as the top of the description box. The label row therefore sits at
        /// 20 + 100 + 10 = 130. Always returns true.
        /// </summary>
        public bool FormAnpassungenAufbauen()
        {
            int FormBreite = 410;
            int FormHoehe = 250;
            int RandOben = 20;
            int RandUnten = 20;
            int AbstandHorizontal = 10;
            int AbstandVertikal = 10;
            int TextBreite = FormBreite - 2 * RandOben - AbstandHorizontal;
            int TextHoehe = 100;
            int BtnHoehe = 30;

            m_frmAnpassungen = new Form();
            // Starting with Cancel means that closing through the window's own close box reports
            // Cancel. OK and Abort are reported only when set by the button handlers.
            m_frmAnpassungen.DialogResult = DialogResult.Cancel;
            m_frmAnpassungen.TopMost = true;
            m_frmAnpassungen.Name = "FormRechteVwgAnpassungen";
            m_frmAnpassungen.MaximizeBox = false;
            m_frmAnpassungen.MinimizeBox = false;
            m_frmAnpassungen.MaximumSize = new Size(FormBreite, FormHoehe);
            m_frmAnpassungen.MinimumSize = new Size(FormBreite, FormHoehe);
            m_frmAnpassungen.SizeGripStyle = SizeGripStyle.Hide;
            m_frmAnpassungen.Text = "";
            m_frmAnpassungen.StartPosition = FormStartPosition.CenterScreen;
            // The form is shown modelessly here, before its client size, stored position and
            // controls are applied. The position saved by FormPositionLesen is therefore applied
            // to an already visible window.
            m_frmAnpassungen.Show();
            m_frmAnpassungen.ClientSize = new Size(FormBreite, FormHoehe);
            // The closing handler stores the window position whichever way the dialog is closed.
            m_frmAnpassungen.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmAnpassungen_Close);
            DiensteAllgemein.FormPositionLesen(m_frmAnpassungen, m_FormHaupt.m_DBParaKunde);

            m_tbAnpassungenBeschreibung = new TextBox();
            m_tbAnpassungenBeschreibung.Multiline = true;
            m_tbAnpassungenBeschreibung.ReadOnly = true;
            m_tbAnpassungenBeschreibung.Width = TextBreite;
            m_tbAnpassungenBeschreibung.Height = TextHoehe;
            m_tbAnpassungenBeschreibung.Text = "Es wurden Unstimmigkeiten in den Sichten festgestellt. Das System kann diese Unstimmigkeiten bereinigen." +
                                               "\r\n" + "Eine Bereinigung darf allerdings nur vom Rechteverwaltungs-Server aus gestartet werden, ansonsten kann es zu Fehlern im Auskunftssystem kommen!" +
                                               "\r\n" + "Für das weitere Vorgehen muss daher das Administrator Kennwort eingegeben werden.";

            m_lblAnpassungenPasswort = new Label();
            m_lblAnpassungenPasswort.Width = (TextBreite - AbstandHorizontal) / 2;
            m_lblAnpassungenPasswort.Text = "Admin-Kennwort:";

            m_tbAnpassungenPasswort = new TextBox();
            m_tbAnpassungenPasswort.PasswordChar = '*';
            m_tbAnpassungenPasswort.Width = (TextBreite - AbstandHorizontal) / 2;
            m_tbAnpassungenPasswort.Text = "";

            m_AnpassungenOK = new Button();
            m_AnpassungenOK.Text = "OK";
            m_AnpassungenOK.Width = (TextBreite - AbstandHorizontal) / 2;
            m_AnpassungenOK.Height = BtnHoehe;
            m_AnpassungenOK.Click += new System.EventHandler(this.btnAnpassungenOK_Click);

            m_AnpassungenAbbrechen = new Button();
            m_AnpassungenAbbrechen.Text = "Abbrechen";
            m_AnpassungenAbbrechen.Width = m_AnpassungenOK.Width;
            m_AnpassungenAbbrechen.Height = BtnHoehe;
            m_AnpassungenAbbrechen.Click += new System.EventHandler(this.btnAnpassungenAbbrechen_Click);

            m_tbAnpassungenBeschreibung.Location = new System.Drawing.Point(RandOben, RandUnten);
            m_lblAnpassungenPasswort.Location = new System.Drawing.Point(RandOben, m_tbAnpassungenBeschreibung.Location.Y + m_tbAnpassungenBeschreibung.Height + AbstandVertikal);
            m_tbAnpassungenPasswort.Location = new System.Drawing.Point(m_lblAnpassungenPasswort.Location.X + m_lblAnpassungenPasswort.Width + AbstandHorizontal, m_lblAnpassungenPasswort.Location.Y);
            m_AnpassungenOK.Location = new System.Drawing.Point(RandOben, m_tbAnpassungenPasswort.Location.Y + m_tbAnpassungenPasswort.Height + AbstandVertikal);
            m_AnpassungenAbbrechen.Location = new System.Drawing.Point(m_AnpassungenOK.Location.X + m_AnpassungenOK.Width + AbstandHorizontal, m_AnpassungenOK.Location.Y);

            m_frmAnpassungen.Controls.Add(m_tbAnpassungenBeschreibung);
            m_frmAnpassungen.Controls.Add(m_lblAnpassungenPasswort);
            m_frmAnpassungen.Controls.Add(m_tbAnpassungenPasswort);
            m_frmAnpassungen.Controls.Add(m_AnpassungenOK);
            m_frmAnpassungen.Controls.Add(m_AnpassungenAbbrechen);

            // Focus starts in the password box. Enter triggers the OK handler and Esc the
            // Abbrechen handler, because neither button has its own DialogResult set.
            m_frmAnpassungen.ActiveControl = m_tbAnpassungenPasswort;
            m_frmAnpassungen.AcceptButton = m_AnpassungenOK;
            m_frmAnpassungen.CancelButton = m_AnpassungenAbbrechen;

            return true;
        }

        /// <summary>
        /// Closes with DialogResult.OK only when the entered text equals the fixed admin password
        /// exactly, including case. Otherwise it empties the box, shows a message and leaves the
        /// dialog open for another attempt.
        /// </summary>
        private void btnAnpassungenOK_Click(object sender, EventArgs e)
        {
            if (m_tbAnpassungenPasswort.Text == "<ADMIN_KENNWORT>")
            {
                m_frmAnpassungen.DialogResult = DialogResult.OK;
                m_frmAnpassungen.Close();
            }
            else
            {
                m_tbAnpassungenPasswort.Text = "";

                MeldungsFenster.Zeigen("Falsches Passwort!");
            }
        }

        /// <summary>
        /// Abort lets a caller tell an explicit cancel apart from closing the window, which leaves
        /// the initial Cancel in place.
        /// </summary>
        private void btnAnpassungenAbbrechen_Click(object sender, EventArgs e)
        {
            m_frmAnpassungen.DialogResult = DialogResult.Abort;
            m_frmAnpassungen.Close();
        }

        private void frmAnpassungen_Close(object sender, FormClosingEventArgs e)
        {
            FormAnpassungenSpeichern();
        }

        private void FormAnpassungenSpeichern()
        {
            DiensteAllgemein.FormPositionSchreiben(m_frmAnpassungen, m_FormHaupt.m_DBParaKunde);
        }

        /// <summary>
        /// Recreates the Sachdaten table, Sachdaten field group and Themen procedures on m_DB in
        /// that fixed order. It stops at the first failure and returns false without the end log
        /// lines. The overload below runs the same steps on a connection passed in by the caller.
        /// </summary>
        public bool SichtenFehlerBereinigen()
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Extrem, "  ------\t----------------------------------");
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Extrem, "  START:\t- FEHLERHAFTE SICHTEN BEREINIGEN -");
            }

            if (!SachdatenTabellenProzedurNeuErstellen(m_DB))
            {
                return false;
            }

            if (!SachdatenFeldgruppenProzedurNeuErstellen(m_DB))
            {
                return false;
            }

            if (!ThemenProzedurNeuErstellen(m_DB))
            {
                return false;
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Extrem, "  ENDE: \t- FEHLERHAFTE SICHTEN BEREINIGEN -");
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Extrem, "  ------\t----------------------------------");
            }

            return true;
        }

        public bool SichtenFehlerBereinigen(DBFactory DB)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Extrem, "  ------\t----------------------------------");
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Extrem, "  START:\t- FEHLERHAFTE SICHTEN BEREINIGEN -");
            }

            if (!SachdatenTabellenProzedurNeuErstellen(DB))
            {
                return false;
            }

            if (!SachdatenFeldgruppenProzedurNeuErstellen(DB))
            {
                return false;
            }

            if (!ThemenProzedurNeuErstellen(DB))
            {
                return false;
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Extrem, "  ENDE: \t- FEHLERHAFTE SICHTEN BEREINIGEN -");
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Extrem, "  ------\t----------------------------------");
            }

            return true;
        }

        /// <summary>
        /// Drops every prefixed per-project view or procedure whose name matches no current project
        /// id. HoleAlleProjektIds must succeed first, because it fills m_AlleProjektIds. Returns
        /// false only if that lookup fails.
        /// </summary>
        private bool SichtenBereinigen(DBFactory DB)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Extrem, "  START:\t  Sichten bereinigen");
            }

            if (!HoleAlleProjektIds(DB))
            {
                return false;
            }

            foreach (string x1 in DBObjekte())
            {
                if (x1 == "V_SachdatenTabellen_Dummy" || x1 == "V_SachdatenFeldgruppen_Dummy" || x1 == "V_Themen_Dummy" || x1 == "V_Sichten_Dummy")
                {
                    continue;
                }

                if (!x1.Contains("V_SachdatenTabellen_") && !x1.Contains("V_SachdatenFeldgruppen_") && !x1.Contains("V_Themen_") && !x1.Contains("V_Sichten_"))
                {
                    continue;
                }

                bool fgBereinigung = true;

                foreach (string x2 in m_AlleProjektIds)
                {
                    // For each id the expected names are rebuilt with braces stripped, upper-cased
                    // and wrapped again. For example, both "ab12-cd" and "{ab12-cd}" yield
                    // "V_Themen_{AB12-CD}". The string comparison is case-sensitive, so an object
                    // is kept only if its suffix is stored in upper case.
                    if (x1 == string.Format("V_SachdatenTabellen_{0}", "{" + x2.ToUpper().Replace("{", "").Replace("}", "") + "}") || x1 == string.Format("V_SachdatenFeldgruppen_{0}", "{" + x2.ToUpper().Replace("{", "").Replace("}", "") + "}") || x1 == string.Format("V_Themen_{0}", "{" + x2.ToUpper().Replace("{", "").Replace("}", "") + "}") || x1 == string.Format("V_Sichten_{0}", "{" + x2.ToUpper().Replace("{", "").Replace("}", "") + "}"))
                    {
                        fgBereinigung = false;
                        break;
                    }
                }

                if (fgBereinigung)
                {
                    // Both a procedure drop and a view drop are issued for the name, and their
                    // results are ignored. A statement that does not fit the object's kind does
                    // not stop the loop.
                    SQLAusfuehren(DB, string.Format("DROP PROCEDURE `{0}`", x1), false);
                    SQLAusfuehren(DB, string.Format("DROP VIEW `{0}`", x1), false);
                }
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Extrem, "  ENDE: \t  Sichten bereinigen");
            }

            return true;
        }

        /// <summary>
        /// Fills m_Parameter with Id, Wert and Beschreibung from T_Vwg_AllgemeinePara over
        /// m_DBMapGuideAdmin. Unlike the other readers in this class, an empty table returns false,
        /// so callers see "no parameters" as a failure.
        /// </summary>
        private bool HoleParameter()
        {
            if (m_Parameter != null)
            {
                m_Parameter.Clear();
            }
            else
            {
                m_Parameter = new List<AllgemeinerParameter>();
            }

            string SQL = string.Format("SELECT * FROM T_Vwg_AllgemeinePara");

            if (!m_DBMapGuideAdmin.SQLAbfrage(SQL))
            {
                m_DBMapGuideAdmin.Reader.Close();
                return false;
            }

            if (!m_DBMapGuideAdmin.Reader.HasRows)
            {
                m_DBMapGuideAdmin.Reader.Close();
                return false;
            }

            while (m_DBMapGuideAdmin.Reader.Read())
            {
                string Id = m_DBMapGuideAdmin.Reader["Id"].ToString().Trim();
                string Wert = m_DBMapGuideAdmin.Reader["Wert"].ToString().Trim();
                string Beschreibung = m_DBMapGuideAdmin.Reader["Beschreibung"].ToString().Trim();

                m_Parameter.Add(new AllgemeinerParameter(Id, Wert, Beschreibung));
            }

            m_DBMapGuideAdmin.Reader.Close();

            return true;
        }

        /// <summary>
        /// Collects the ParameterIds that already exist, either for the current project or in the
        /// general parameter table, via m_FormHaupt.m_DB. An empty result returns true with an
        /// empty list. A null m_ProjektId is queried as an empty string.
        /// </summary>
        private bool HoleVorhandeneParameter(bool fgProjekt)
        {
            if (m_VorhandeneParameter != null)
            {
                m_VorhandeneParameter.Clear();
            }
            else
            {
                m_VorhandeneParameter = new List<string>();
            }

            string SQL = "";

            if (fgProjekt)
            {
                SQL = string.Format("SELECT ParameterId FROM T_Projekte_Parameter WHERE ProjektId = '{0}'", (m_ProjektId ?? "").Replace("'", "''"));
            }
            else
            {
                SQL = string.Format("SELECT ParameterId FROM T_Vwg_AllgemeinePara");
            }

            if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
            {
                m_FormHaupt.m_DB.Reader.Close();
                return false;
            }

            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                m_FormHaupt.m_DB.Reader.Close();
                return true;
            }

            while (m_FormHaupt.m_DB.Reader.Read())
            {
                m_VorhandeneParameter.Add(m_FormHaupt.m_DB.Reader["ParameterId"].ToString().Trim());
            }

            m_FormHaupt.m_DB.Reader.Close();

            return true;
        }

        /// <summary>
        /// Turns m_Parameter into INSERT statements for either the project table (with m_ProjektId)
        /// or the general table, with every value quote-escaped. Returns false only when
        /// m_Parameter is null. When m_Parameter is empty it returns true before clearing, so
        /// m_SQLs keeps whatever batch it held. Run HoleVorhandeneParameter first so that existing
        /// ids are skipped.
        /// </summary>
        private bool ErzeugeParameterSQLs(bool fgProjektId, bool fgLoeschen)
        {
            if (m_Parameter == null)
            {
                return false;
            }

            if (m_Parameter.Count < 1)
            {
                return true;
            }

            if (m_SQLs != null)
            {
                m_SQLs.Clear();
            }
            else
            {
                m_SQLs = new List<string>();
            }

            foreach (AllgemeinerParameter x in m_Parameter)
            {
                string SQL = "";

                if (fgProjektId)
                {
                    //Parameter für ein Projekt
                    SQL = string.Format("INSERT INTO T_Projekte_Parameter (ParameterId, ProjektId, Wert, Beschreibung) VALUES('{0}', '{1}', '{2}', '{3}')", (x.m_Id ?? "").Replace("'", "''"), (m_ProjektId ?? "").Replace("'", "''"), (x.m_Wert ?? "").Replace("'", "''"), (x.m_Beschreibung ?? "").Replace("'", "''"));
                }
                else
                {
                    //Allgemeiner Parameter
                    SQL = string.Format("INSERT INTO T_Vwg_AllgemeinePara (ParameterId, Wert, Beschreibung) VALUES('{0}', '{1}', '{2}')", (x.m_Id ?? "").Replace("'", "''"), (x.m_Wert ?? "").Replace("'", "''"), (x.m_Beschreibung ?? "").Replace("'", "''"));
                }

                // When fgLoeschen is set, or when there is no list of existing ids, every
                // parameter is inserted. Otherwise only parameters whose trimmed id is not already
                // listed are inserted. For example, with existing ids A and B and parameters A and
                // C, only C is added. The single | evaluates both operands but gives the same
                // result as ||.
                if (m_VorhandeneParameter == null | fgLoeschen)
                {
                    m_SQLs.Add(SQL);
                }
                else
                {
                    bool vg = false;

                    foreach (string y in m_VorhandeneParameter)
                    {
                        if (y.Trim() == x.m_Id.Trim())
                        {
                            vg = true;
                            break;
                        }
                    }

                    if (!vg)
                    {
                        m_SQLs.Add(SQL);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Validates the group name on every keystroke. An empty or whitespace name, ADMINISTRATOR
        /// in any case, or a name found in m_Gruppennamen turns the box red and disables OK.
        /// Otherwise the box turns white and OK is enabled.
        /// </summary>
        private void tbName_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(m_tbName.Text))
            {
                m_btnOK.Enabled = false;
                m_tbName.BackColor = Color.Red;

                return;
            }

            if (m_tbName.Text.Trim().ToUpper() == "ADMINISTRATOR")
            {
                m_btnOK.Enabled = false;
                m_tbName.BackColor = Color.Red;

                return;
            }

            // The lookup uses the trimmed, upper-cased text, so it matches only entries stored in
            // m_Gruppennamen in upper case.
            if (m_Gruppennamen.Contains(m_tbName.Text.Trim().ToUpper()))
            {
                m_btnOK.Enabled = false;
                m_tbName.BackColor = Color.Red;

                return;
            }

            m_btnOK.Enabled = true;
            m_tbName.BackColor = Color.White;
        }

        /// <summary>
        /// Creates the new group in a fixed order: group SQL, read rights, read annotation groups,
        /// rights SQLs, annotation-group SQLs, then execution of the batch. The first failing step
        /// shows its own message and ends the dialog. Beenden runs on every path, but the main
        /// table is reloaded only after full success. m_NeuerName takes the text untrimmed,
        /// although validation compared the trimmed form.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            m_NeuerName = m_tbName.Text;

            if (!ErzeugeGruppenSQL())
            {
                MeldungsFenster.Zeigen("Beim Erzeugen des Rechtegruppen-SQLs ist ein Fehler aufgetreten!");

                Beenden();
                return;
            }

            if (!HoleGruppenrechte())
            {
                MeldungsFenster.Zeigen("Beim Ermitteln der Gruppenrechte ist ein Fehler aufgetreten!");

                Beenden();
                return;
            }

            if (!HoleAnmerkungsgruppen())
            {
                MeldungsFenster.Zeigen("Beim Ermitteln der Anmerkungsgruppen ist ein Fehler aufgetreten!");

                Beenden();
                return;
            }

            if (!ErzeugeRechteSQLs())
            {
                MeldungsFenster.Zeigen("Beim Erzeugen der Rechte-SQLs ist ein Fehler aufgetreten!");

                Beenden();
                return;
            }

            if (!ErzeugeAnmerkungsgruppenSQLs())
            {
                MeldungsFenster.Zeigen("Beim Erzeugen der Anmerkungsgruppen-SQLs ist ein Fehler aufgetreten!");

                Beenden();
                return;
            }

            if (!SQLsAusfuehren())
            {
                MeldungsFenster.Zeigen("Beim Ausfuehren der SQLs ist ein Fehler aufgetreten!");

                Beenden();
                return;
            }

            Beenden();

            m_FormHaupt.cmTabelleNeuLaden(null, null);
        }

        private void btnAbbrechen_Click(object sender, EventArgs e)
        {
            Beenden();
        }

        /// <summary>
        /// Sets the Wert of the T_Allgemeine_Parameter row with the given Name on the m_DBPara
        /// connection, with both values quote-escaped. The result is whatever SQLAusfuehren
        /// reports.
        /// </summary>
        private bool SetzeParameterWert(string ParaName, string ParaWert)
        {
            string SQL = string.Format("UPDATE T_Allgemeine_Parameter SET Wert = '{0}' WHERE Name = '{1}'", (ParaWert ?? "").Replace("'", "''"), (ParaName ?? "").Replace("'", "''"));

            if (!SQLAusfuehren(m_FormHaupt.m_DBPara, SQL))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Answers "JA" when the table (or the current project's part of it) has no rows, and
        /// "NEIN" when it has some. It answers "FEHLER" when project mode has no project id or when
        /// the query fails. The table name is inserted into the SQL as given.
        /// </summary>
        private string PruefeObTabelleLeer(string Tabelle, bool fgProjekt)
        {
            if (fgProjekt)
            {
                if (string.IsNullOrWhiteSpace(m_ProjektId))
                {
                    return "FEHLER";
                }
            }

            string SQL = string.Format("SELECT * FROM {0}", Tabelle);

            if (fgProjekt)
            {
                SQL = string.Format("SELECT * FROM {0} WHERE ProjektId = '{1}'", Tabelle, m_ProjektId.Replace("'", "''"));
            }

            if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
            {
                m_FormHaupt.m_DB.Reader.Close();
                return "FEHLER";
            }

            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                m_FormHaupt.m_DB.Reader.Close();
                return "JA";
            }

            m_FormHaupt.m_DB.Reader.Close();

            return "NEIN";
        }

        /// <summary>
        /// Closes and discards any connection passed in, then opens a new SYVELIO.DB on the Jet
        /// file at Pfad. It first tries without a password and, if that fails, retries with m_Pw.
        /// fgVerschluesselt tells the caller which of the two worked. If both fail it returns
        /// false, and db is left as a new, unconnected object with error messages still off.
        /// </summary>
        private bool MDBVerbinden(string Pfad, ref SYVELIO.DB db, ref bool fgVerschluesselt)
        {
            if (db != null)
            {
                if (db.Verbindung.State != System.Data.ConnectionState.Closed)
                {
                    db.Schliessen();
                }

                db = null;
            }

            db = new SYVELIO.DB();
            db.FehlerMeldungAusgeben = false;

            string ProviderStr = "";
            OleDbDienste.GibJetOleDbProvider(out ProviderStr);

            string VerbindungsString = string.Format("{0};Data Source={1};Persist Security Info=False", ProviderStr, Pfad);

            if (!db.Verbinden(VerbindungsString))
            {
                VerbindungsString = string.Format("{0};Data Source={1};Jet OLEDB:Database Password={2}", ProviderStr, Pfad, m_Pw);

                if (!db.Verbinden(VerbindungsString))
                {
                    return false;
                }
                else
                {
                    fgVerschluesselt = true;
                }
            }
            else
            {
                fgVerschluesselt = false;
            }

            db.FehlerMeldungAusgeben = true;

            return true;
        }

        /// <summary>
        /// Looks up provider, connection-string template, DBMS and credentials for the named data
        /// source in m_DBPara's T_Daten_Provider and T_Daten_Quellen. It always substitutes
        /// DatenQuelleExport as the data source, connects, and runs any post-connection SQL. Every
        /// failure, including an exception, is logged at Mittel level and returns false. On success
        /// db holds the open connection with error messages switched back on.
        /// </summary>
        private bool ExportMDBVerbinden(ref DBFactory db, string DatenQuellenNameRechte, string DatenQuelleExport)
        {
            string Provider = "";
            string VerbindungsString = "";
            string DBMS = "";
            string Datenquelle = "";
            string Anmeldename = "";
            string Kennwort = "";
            string SQLNachVerbindung = "";

            try
            {
                string SQL = string.Format(@"SELECT
                                        p.Provider,
                                        p.VerbindungsString,
                                        p.DBMS,
                                        q.Datenquelle,
                                        q.Anmeldename,
                                        q.Kennwort,
                                        q.SQLNachVerbindung 
                                      FROM
                                        T_Daten_Provider p,
                                        T_Daten_Quellen q
                                      WHERE
                                        p.Name = q.Provider
                                        AND q.Name = '{0}'", (DatenQuellenNameRechte ?? "").Replace("'", "''"));

                if (!m_FormHaupt.m_DBPara.SQLAbfrage(SQL))
                {
                    return false;
                }

                // With no matching row the fields stay empty, and the connection attempt below
                // runs with an empty provider and template.
                if (m_FormHaupt.m_DBPara.Reader.Read())
                {
                    Provider = m_FormHaupt.m_DBPara.Reader["Provider"].ToString();
                    VerbindungsString = m_FormHaupt.m_DBPara.Reader["VerbindungsString"].ToString();
                    DBMS = m_FormHaupt.m_DBPara.Reader["DBMS"].ToString();
                    Datenquelle = DatenQuelleExport;
                    Anmeldename = m_FormHaupt.m_DBPara.Reader["Anmeldename"].ToString();
                    Kennwort = m_FormHaupt.m_DBPara.Reader["Kennwort"].ToString();
                    SQLNachVerbindung = m_FormHaupt.m_DBPara.Reader["SQLNachVerbindung"].ToString();

                    // The ^JetProvider placeholder is replaced only when the provider name starts
                    // with System.Data.OleDb, in any case.
                    Regex RegExDbm = new Regex(@"^System\.Data\.OleDb", RegexOptions.IgnoreCase);

                    if (RegExDbm.IsMatch(Provider))
                    {
                        VerbindungsString = VerbindungsString.Replace("^JetProvider", m_FormHaupt.m_JetProvider);
                    }
                }
                m_FormHaupt.m_DBPara.Reader.Close();

                if (DBMS == "Jet")
                {
                    // For Jet, a bare file name such as export.mdb, which has an empty directory
                    // part, is placed in the folder of the parameter mdb.
                    if (Path.GetDirectoryName(Datenquelle) == "")
                    {
                        Datenquelle = Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad) + "\\" + Datenquelle;
                    }
                }

                // An empty stored password becomes "Admin" before the placeholders are filled.
                if (Kennwort == "")
                {
                    Kennwort = "Admin";
                }

                VerbindungsString = VerbindungsString.Replace("^Datenquelle", Datenquelle);
                VerbindungsString = VerbindungsString.Replace("^Anmeldename", Anmeldename);
                VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);

                // Some data source names override the built string. CVUDV reuses m_DBPara's own
                // connection string. CVUDV_KUNDE, RECHTE and any name containing CYRARIA_PARAMETER
                // get a parameter-mdb connection string, using Datenquelle directly if that file
                // exists and otherwise resolving it against the parameter mdb's folder.
                if (DatenQuellenNameRechte.ToUpper() == "CVUDV")
                {
                    VerbindungsString = m_FormHaupt.m_DBPara.VerbindungsString;
                }
                else if (DatenQuellenNameRechte.ToUpper() == "CVUDV_KUNDE" || DatenQuellenNameRechte.ToUpper() == "RECHTE" || DatenQuellenNameRechte.ToUpper().Contains("CYRARIA_PARAMETER"))
                {
                    if (File.Exists(Datenquelle))
                    {
                        VerbindungsString = Program.GibVerbindungsStringParameterMdb(Program.ProgPfad, Datenquelle);
                    }
                    else
                    {
                        VerbindungsString = Program.GibVerbindungsStringParameterMdb(Program.ProgPfad, Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), Datenquelle));
                    }
                }

                db = new DBFactory();
                db.FehlerMeldungAusgeben = false;

                if (!db.Verbinden(Provider, VerbindungsString))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("Verbindung mit Datenquelle {0} konnte nicht hergestellt werden", DatenQuellenNameRechte));
                    }

                    return false;
                }

                if (!string.IsNullOrEmpty(SQLNachVerbindung.Trim()))
                {
                    // In multiline mode the pattern matches a line that holds only '#' and
                    // whitespace, so "A\n#\nB" splits into two statements run in order. The first
                    // one that fails is logged and makes the method return false, leaving db
                    // connected with error messages still off.
                    foreach (string x in Regex.Split(SQLNachVerbindung, @"^\s*#\s*$", RegexOptions.Multiline))
                    {
                        if (!db.SQLAktion(x))
                        {
                            if (m_Log != null)
                            {
                                m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{0}\r\n", x));
                            }

                            return false;
                        }
                    }
                }

                db.FehlerMeldungAusgeben = true;
            }
            catch (Exception ex)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("Beim Verbinden mit der Datenquelle {0} ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{1}\r\n", DatenQuellenNameRechte, ex.ToString()));
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the encrypted PasswortParameterMdb value from the app settings of the executing
        /// assembly's configuration file and returns it decrypted with TripleDes.
        /// </summary>
        private string GibMdbPasswort()
        {
            string PasswortVerschl = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Reflection.Assembly.GetExecutingAssembly().Location).AppSettings.Settings["PasswortParameterMdb"].Value;

            return StringVerschluesselung.TripleDes.Decrypt(PasswortVerschl);
        }

        /// <summary>
        /// Finds the T_Projekte ID for m_ProjektName on m_DBMapGuideAdmin and returns -1 when it
        /// cannot. That covers no name, no connection object or connection string, a failed
        /// reconnect, a failed query or no matching row. A closed connection is reopened with its
        /// stored connection string before querying. Only the first matching row is used.
        /// </summary>
        private int ProjektIdMapGuideAdmin()
        {
            int ProjektIdMG = -1;

            if (string.IsNullOrEmpty(m_ProjektName))
            {
                return ProjektIdMG;
            }

            if (m_DBMapGuideAdmin == null)
            {
                return ProjektIdMG;
            }

            if (string.IsNullOrEmpty(m_DBMapGuideAdmin.VerbindungsString))
            {
                return ProjektIdMG;
            }

            if (m_DBMapGuideAdmin.Verbindung.State == ConnectionState.Closed)
            {
                if (!m_DBMapGuideAdmin.Verbinden(m_DBMapGuideAdmin.VerbindungsString))
                {
                    return ProjektIdMG;
                }
            }

            string SQL = string.Format("SELECT ID FROM T_Projekte WHERE Name = '{0}'", m_ProjektName.Replace("'", "''"));

            if (!m_DBMapGuideAdmin.SQLAbfrage(SQL))
            {
                m_DBMapGuideAdmin.Reader.Close();
                return ProjektIdMG;
            }

            if (!m_DBMapGuideAdmin.Reader.HasRows)
            {
                m_DBMapGuideAdmin.Reader.Close();
                return ProjektIdMG;
            }

            if (m_DBMapGuideAdmin.Reader.Read())
            {
                ProjektIdMG = IntAusString(m_DBMapGuideAdmin.Reader["ID"].ToString().Trim());
            }
            else
            {
                m_DBMapGuideAdmin.Reader.Close();
                return ProjektIdMG;
            }

            m_DBMapGuideAdmin.Reader.Close();

            return ProjektIdMG;
        }

        /// <summary>
        /// Scans the cached table list m_DBMapGuideAdminTabellen and compares the third column
        /// (index 2) of each row with the given name, trimmed and case-insensitive. The list must
        /// be loaded before this is called. Returns false when no row matches, including when the
        /// list is empty.
        /// </summary>
        private bool PruefeTabelleVorhanden(string Tabelle)
        {
            foreach (DataRow x in m_DBMapGuideAdminTabellen.Rows)
            {
                if (x[2].ToString().Trim().ToUpper() == Tabelle.Trim().ToUpper())
                {
                    return true;
                }
            }

            return false;
        }
    }

}
