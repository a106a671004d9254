/*
 * Copies nine fixed attribute columns from one selected conduit row in the main form's grid down
 * to its sub-conduits, running one LeerrohrEigenschaftVererben per attribute against the same Id.
 * Ausfuehren checks write mode, the single selection and the 'Id Guid' column, fills m_Attribute
 * through HoleAttribute, then loops over the attributes. Each worker gets this object's log, so
 * all steps land in one file. Being given a log, each worker commits without asking and leaves the
 * log open, and this class closes it afterwards. If any attribute fails, the log opens in Notepad
 * instead of the success message, and the grid is reloaded in either case.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuataNia
{
    public class AlleLeerrohrEigenschaftVererben
    {
        /// <summary>
        /// Pairs a display name, used in the worker's log lines and messages, with the column name
        /// that the worker puts into its SELECT and UPDATE statements on T_TK_LEERROHRE.
        /// </summary>
        public class LeerrohrAttribut
        {
            public string m_FeldAlias;
            public string m_FeldName;

            public LeerrohrAttribut()
            {
                m_FeldAlias = "";
                m_FeldName = "";
            }
        }


        private syneVo.FormHaupt m_FormHaupt;
        private SYVELIO.Log m_Log;
        private string m_LogDatei;
        /// <summary>
        /// Set only when an attribute run fails; together with m_fgLogAngezeigt it decides whether
        /// OeffneLog starts Notepad.
        /// </summary>
        private bool m_fgZeigeLog;
        private bool m_fgLogAngezeigt;
        private bool m_fgFehlerAufgetreten;

        private string m_IdLeerrohr;

        /// <summary>
        /// Filled by HoleAttribute; the order of this list is the order in which the attributes are
        /// inherited.
        /// </summary>
        private List<LeerrohrAttribut> m_Attribute;

        /// <summary>
        /// Passed unchanged to every worker; when true they follow sub-conduits recursively instead
        /// of stopping at direct children.
        /// </summary>
        private bool m_fgGesamteStruktur;


        public AlleLeerrohrEigenschaftVererben(syneVo.FormHaupt FormHauptEin, bool fgGesamteStruktur)
        {

            m_FormHaupt = FormHauptEin;
            m_fgGesamteStruktur = fgGesamteStruktur;

            // Names the log after the local time to the second with zero-padded fields, so runs in
            // different seconds write to different files in the temp folder.
            m_LogDatei = System.IO.Path.Combine(System.IO.Path.GetTempPath(),
                string.Format("LeerrohrVwg_AllesVererben_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year,
                    DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
            m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Alles);

            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;
            m_fgFehlerAufgetreten = false;

            m_IdLeerrohr = "";
        }


        /// <summary>
        /// Returns false for a missing or ambiguous selection, but returns true both for a finished
        /// run and when the form is not in write mode. A failing attribute does not stop the loop;
        /// it only marks the run as failed.
        /// </summary>
        public bool Ausfuehren()
        {

            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {

                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }

            DataGridViewSelectedRowCollection selRows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (selRows.Count != 1)
            {

                SYVELIO.MeldungsFenster.Zeigen(String.Format("Bitte wählen Sie genau einen Datensatz!"));
                return false;
            }

            int spalteId = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Id Guid", true);
            if (spalteId == -1)
            {

                SYVELIO.MeldungsFenster.Zeigen(String.Format("kann Spalte 'Id Guid' nicht finden!"));
                return false;
            }

            if (!HoleAttribute())
            {

                SYVELIO.MeldungsFenster.Zeigen(String.Format("Die zu vererbenden Attribute konnten nicht ermittelt werden!"));
                return false;
            }


            // Trimmed so a padded Guid cell still matches ID_GUID in the workers' queries; a blank
            // value aborts before anything is logged.
            m_IdLeerrohr = selRows[0].Cells[spalteId].Value.ToString().Trim();
            if (String.IsNullOrWhiteSpace(m_IdLeerrohr))
            {

                SYVELIO.MeldungsFenster.Zeigen(String.Format("Id konnte nicht bestimmt werden!"));
                return false;
            }

            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  ------\t------------------"));
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  START:\t- ALLES VERERBEN -"));
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("        \t  Id Leerrohr: {0}", m_IdLeerrohr));

            foreach (LeerrohrAttribut att in m_Attribute)
            {

                // The constructor that takes a log makes the worker external: it reports errors
                // into this log instead of message boxes, commits without a confirmation dialog
                // and does not reload the grid itself.
                LeerrohrEigenschaftVererben cPropertyPropagate =
                    new LeerrohrEigenschaftVererben(m_FormHaupt, att.m_FeldAlias, att.m_FeldName, m_fgGesamteStruktur, m_Log);
                if (!cPropertyPropagate.Ausfuehren(m_IdLeerrohr))
                {

                    m_fgFehlerAufgetreten = true;
                    m_fgZeigeLog = true;
                }
            }

            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  ENDE: \t- ALLES VERERBEN -"));
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  ------\t------------------"));

            // Closes the shared log after the last worker has finished; OeffneLog calls Schliessen
            // again before possibly showing the file.
            VerbindungenSchliessen();
            OeffneLog();

            if (!m_fgFehlerAufgetreten)
            {

                SYVELIO.MeldungsFenster.Zeigen(String.Format("Attribute vererbt."));
            }
            // The grid is reloaded even after a failure, since attributes whose workers already
            // committed remain changed in the database.
            m_FormHaupt.cmTabelleNeuLaden(null, null);
            return true;
        }


        /// <summary>
        /// Builds the fixed list of nine attribute pairs; the list is recreated on each call so
        /// repeated runs do not duplicate entries.
        /// </summary>
        private bool HoleAttribute()
        {

            m_Attribute = new List<LeerrohrAttribut>();


            LeerrohrAttribut lrAtt1 = new LeerrohrAttribut();
            lrAtt1.m_FeldAlias = "Dimension";
            lrAtt1.m_FeldName = "DIMENSION";
            m_Attribute.Add(lrAtt1);


            LeerrohrAttribut lrAtt2 = new LeerrohrAttribut();
            lrAtt2.m_FeldAlias = "Innendurchmesser";
            lrAtt2.m_FeldName = "INNENDM";
            m_Attribute.Add(lrAtt2);


            LeerrohrAttribut lrAtt3 = new LeerrohrAttribut();
            lrAtt3.m_FeldAlias = "Außendurchmesser";
            lrAtt3.m_FeldName = "AUSSENDM";
            m_Attribute.Add(lrAtt3);


            LeerrohrAttribut lrAtt4 = new LeerrohrAttribut();
            lrAtt4.m_FeldAlias = "Wandstärke";
            lrAtt4.m_FeldName = "WANDSTAERKE";
            m_Attribute.Add(lrAtt4);


            LeerrohrAttribut lrAtt5 = new LeerrohrAttribut();
            lrAtt5.m_FeldAlias = "Material";
            lrAtt5.m_FeldName = "MATERIAL";
            m_Attribute.Add(lrAtt5);


            LeerrohrAttribut lrAtt6 = new LeerrohrAttribut();
            lrAtt6.m_FeldAlias = "Hersteller";
            lrAtt6.m_FeldName = "HERSTELLER";
            m_Attribute.Add(lrAtt6);


            LeerrohrAttribut lrAtt7 = new LeerrohrAttribut();
            lrAtt7.m_FeldAlias = "Baujahr";
            lrAtt7.m_FeldName = "BAUJAHR";
            m_Attribute.Add(lrAtt7);


            LeerrohrAttribut lrAtt8 = new LeerrohrAttribut();
            lrAtt8.m_FeldAlias = "Eigentümer";
            lrAtt8.m_FeldName = "EIGENTUEMER";
            m_Attribute.Add(lrAtt8);


            LeerrohrAttribut lrAtt9 = new LeerrohrAttribut();
            lrAtt9.m_FeldAlias = "Mieter";
            lrAtt9.m_FeldName = "MIETER";
            m_Attribute.Add(lrAtt9);


            return true;
        }


        private void VerbindungenSchliessen()
        {

            if (m_Log != null)
            {

                m_Log.Schliessen();
            }
        }

        /// <summary>
        /// Starts Notepad on the log path at most once per instance, and only after a failed
        /// attribute set m_fgZeigeLog.
        /// </summary>
        private void OeffneLog()
        {

            if (m_Log != null)
            {

                m_Log.Schliessen();

                if (m_fgZeigeLog && !m_fgLogAngezeigt)
                {

                    m_fgLogAngezeigt = true;
                    System.Diagnostics.Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
                }
            }
        }
    }
}
