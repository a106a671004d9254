/*
 * Moves a transformer station either to a new site or into a storage location and records the move
 * in its history. Load reads the station's label, its current location and its move count, and
 * fills the storage list. When the dialog closes with OK and the user confirms, a transaction
 * updates the station row, closes the open history entry with the old location and inserts a new
 * open entry dated today. m_FormHaupt and EinStationId must be set before the form is shown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using SYVELIO;

namespace syneVo
{
    public partial class FormTelbeNiaStationUmzug : Form
    {
        /// <summary>
        /// Supplies the database, the stored form position and the grid refresh. Load and
        /// FormClosing use it without a null check.
        /// </summary>
        public FormHaupt m_FormHaupt;
        DBFactory m_DB;
        string m_StationBez;
        /// <summary>
        /// Current location text from Load: the storage name if one is set, otherwise municipality,
        /// street and house number joined by semicolons. It is written into the history entry being
        /// closed.
        /// </summary>
        string m_OrtAlt;
        int m_nUmzuege;
        /// <summary>
        /// Station key as text. StationIdLesen parses it, and it is passed unchanged to the main
        /// form's grid refresh.
        /// </summary>
        public string EinStationId { get; set; }
        Dictionary<string, string> m_MapSchluessel = new Dictionary<string, string>();
        public FormTelbeNiaStationUmzug()
        {
            InitializeComponent();
        }

        private void FormTelbeNiaStationUmzug_Load(object sender, EventArgs e)
        {
            DiensteAllgemein.FormPositionLesen(this, m_FormHaupt.m_DBParaKunde);

            m_DB = m_FormHaupt.m_DB;

            // Setting Checked raises rbOrt_CheckedChanged, which also fills the combo box. m_DB is
            // assigned before this line.
            rbOrt.Checked = true;
            cbOrt.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            cbOrt.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            cbOrt.Properties.LookAndFeel.UseWindowsXPTheme = true;
            cbOrt.Properties.DropDownRows = 30;

            long nStationId;
            bool bIdGueltig = StationIdLesen(out nStationId);

            string strSql = string.Format(
@"SELECT 
s.Nummer || ' - ' || s.Name, 
CASE  
 WHEN ID_Lager is not null THEN lag.name  
 ELSE s.GEMEINDE || ';' || s.STRASSE || ';' ||  s.HAUSNUMMER  
 END Ort_Alt, 
( SELECT count(*) FROM t_strom_stat_umzuege WHERE Id_Station = s.id ) as Umzuege 
FROM T_STROM_STAT_STATIONEN s 
LEFT JOIN T_STROM_STAT_TRAFO_LAGER Lag ON Lag.id = s.id_lager 
WHERE s.Id = {0}", nStationId);
            // If the key cannot be parsed or no row is found, the label and old location stay null
            // and the title gets no suffix.
            if (bIdGueltig && m_DB.SQLAbfrage(strSql))
            {
                if (m_DB.Reader.Read())
                {
                    m_StationBez = m_DB.Reader[0].ToString();
                    m_OrtAlt = m_DB.Reader[1].ToString();
                    m_nUmzuege = Convert.ToInt32(m_DB.Reader[2]);
                    m_DB.Reader.Close();

                    Text += m_StationBez;
                }
            }

            ComboBoxFuellen();
        }

        private void FormTelbeNiaStationUmzug_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancel leaves without saving the window position or changing any data.
            if (this.DialogResult == DialogResult.Cancel)
            {
                return;
            }

            DiensteAllgemein.FormPositionSchreiben(this, m_FormHaupt.m_DBParaKunde);

            string strMsgCaption = string.Format("Möchten Sie Umspannstation: '{0}' wirklich umziehen?", m_StationBez);
            // Button2 makes "No" the default, so pressing Enter does not start a move.
            DialogResult dlgRes = MessageBox.Show(strMsgCaption, "Umzug Umspannstation", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (dlgRes != DialogResult.Yes)
            {
                return;
            }

            string strSql = string.Empty;
            bool bLKT;
            List<string> ListeSql = new List<string>();

            long nStationId;
            if (!StationIdLesen(out nStationId))
            {
                return;
            }

            m_DB.TransaktionBeginnen();

            // Next history key is the highest key plus one: with max 41 this gives 42, and
            // coalesce gives 1 on an empty table.
            strSql = string.Format("SELECT coalesce( max(id) + 1, 1 ) FROM T_Strom_Stat_Umzuege");
            bLKT = m_DB.SQLAbfrage(strSql);
            if (!bLKT)
            {
                return;
            }
            m_DB.Reader.Read();
            int nId = Convert.ToInt32(m_DB.Reader[0]);
            m_DB.Reader.Close();

            strSql = string.Format(
@"UPDATE T_STROM_STAT_STATIONEN 
SET STRASSE = NULL, 
HAUSNUMMER = NULL, 
FLURSTUECKSNUMMER = NULL, 
NETZBEZIRK = NULL, 
ID_LAGER = NULL 
WHERE Id = {0}",
                nStationId);
            // Address fields and storage link are cleared only for a move into storage.
            if (rbLager.Checked)
            {
                ListeSql.Add(strSql);
            }

            // Standort / Ort aktualisieren
            if (rbOrt.Checked)
            {
                strSql = string.Format(
@"UPDATE T_STROM_STAT_STATIONEN 
SET Id_Lager = NULL 
WHERE Id = {0}",
                    nStationId);
                ListeSql.Add(strSql);
            }
            else if (rbLager.Checked)
            {
                // The storage is looked up by the name shown in the combo box, not by a stored
                // key.
                strSql = string.Format(
@"UPDATE T_STROM_STAT_STATIONEN 
SET Id_Lager = ( SELECT ID FROM T_STROM_STAT_TRAFO_LAGER WHERE Name = '{1}') 
WHERE Id = {0}",
                    nStationId, cbOrt.Text.AlsTextFuerSql());
                ListeSql.Add(strSql);
            }

            // Closes the open history entry before the insert below. In the other order, the new
            // row would also match BIS is null and be closed at once. The date comes from the
            // current culture's short date format and is parsed as DD.MM.YYYY.
            strSql = string.Format(
@"UPDATE T_STROM_STAT_UMZUEGE 
SET BIS = to_date( '{1}', 'DD.MM.YYYY'), 
ORT = '{2}' 
WHERE 
ID_Station = {0}
AND BIS is null
",
                nStationId, DateTime.Now.ToShortDateString(), (m_OrtAlt ?? string.Empty).AlsTextFuerSql());
            ListeSql.Add(strSql);

            // Umzug speichern
            strSql = string.Format(
       @"INSERT INTO T_STROM_STAT_UMZUEGE 
( ID, ID_STATION, VON ) 
VALUES( {0}, {1}, to_date( '{2}', 'DD.MM.YYYY') )",
                nId, nStationId, DateTime.Now.ToShortDateString());
            ListeSql.Add(strSql);

            bLKT = true;
            // Statements run in list order, and the loop stops at the first one that fails.
            foreach (string strSqlTemp in ListeSql)
            {
                bLKT = m_DB.SQLAktion(strSqlTemp);
                if (!bLKT)
                {
                    break;
                }
            }
            if (bLKT)
            {
                strMsgCaption = "Station erfolgreich umgezogen!";
                if (rbOrt.Checked)
                {
                    strMsgCaption += "\n\nBitte aktualisieren Sie jetzt die Ortsangaben: " +
                            "\nGemeinde, Straße, Hausnummer, Flurstücksnummer, Netzbezirk";
                }
                MessageBox.Show(strMsgCaption, "Mitteilung", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Commit happens only after every statement has succeeded; the main grid is then
                // reloaded for this station.
                m_DB.TransaktionBeenden();
                m_FormHaupt.DataGridFuellen(EinStationId, true);
            }
            else
            {
                m_DB.TransaktionAbbrechen();
                return;
            }
        }

        private bool StationIdLesen(out long nStationId)
        {
            // Trims the key, and treats null as empty so it fails to parse. Parsing uses the
            // invariant culture, so " 17 " gives 17 and "abc" gives false.
            return long.TryParse((EinStationId ?? string.Empty).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out nStationId);
        }

        /// <summary>
        /// Rebuilds the list for the selected radio button. "Neuer Ort" disables the box and leaves
        /// it empty; "Lager" loads every storage name sorted by name and selects the first. The
        /// name-to-key map is cleared at the same time.
        /// </summary>
        private void ComboBoxFuellen()
        {
            string strSql = "";
            cbOrt.Properties.Items.Clear();
            m_MapSchluessel.Clear();

            if (rbOrt.Checked)
            {
                cbOrt.Enabled = false;
                cbOrt.Properties.Items.Clear();
            }
            else if (rbLager.Checked)
            {
                cbOrt.Enabled = true;
                strSql = string.Format(
@"SELECT
 NAME as Bez, id
FROM
 T_STROM_STAT_Trafo_LAGER
ORDER BY
1");
            }

            if (cbOrt.Enabled)
            {
                bool bLKT = m_DB.SQLAbfrage(strSql);
                if (!bLKT)
                {
                    return;
                }

                while (m_DB.Reader.Read())
                {
                    string strBez = m_DB.Reader["Bez"].ToString();
                    string strNetzSchl = m_DB.Reader["Id"].ToString();
                    // A repeated name keeps the key of its last row but is added to the list
                    // again.
                    m_MapSchluessel[strBez] = strNetzSchl;
                    cbOrt.Properties.Items.Add(strBez);
                }
                m_DB.Reader.Close();

                if (cbOrt.Properties.Items.Count > 0)
                {
                    cbOrt.SelectedIndex = 0;
                }
            }
        }

        private void rbOrt_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged also fires on the button that is being unchecked, so filtering on
            // Checked refills the list only once per switch.
            if ((sender as RadioButton).Checked)
            {
                ComboBoxFuellen();
            }
        }

        private void rbLager_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked)
            {
                ComboBoxFuellen();
            }
        }

    }
}
